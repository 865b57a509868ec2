using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LansaTra.AccpacAPI;
using Xunit;

namespace CopyCompany.Tests
{
    /// <summary>
    /// The target company of the copy tests (TGTLTD of the working stand-in host) and what its
    /// record files hold.
    /// </summary>
    internal static class Target
    {
        internal const string Source = "SAMLTD", Id = "TGTLTD";

        private static string Dir
        {
            get { return Path.Combine(AccpacConfig.GetInstance().SharedDataPath, "COMPANY", Id); }
        }

        /// <summary>
        /// Puts the target company back as the stand-in host ships it, so every copy test starts
        /// from the same target and leaves a usable one.
        /// </summary>
        internal static void Reset()
        {
            string dir = Path.GetDirectoryName(typeof(Target).Assembly.Location);
            while (!Directory.Exists(Path.Combine(dir, "stubs", "host"))) dir = Path.GetDirectoryName(dir);
            string shipped = Path.Combine(dir, "stubs", "host", "SharedData", "COMPANY", Id);

            Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            foreach (string file in Directory.GetFiles(shipped)) System.IO.File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
        }

        internal static string File(string view)
        {
            return Path.Combine(Dir, view + ".txt");
        }

        /// <summary>
        /// The records of a view: a line of field names, then one record a line.
        /// </summary>
        internal static List<Dictionary<string, string>> Rows(string view)
        {
            var rows = new List<Dictionary<string, string>>();
            if (!System.IO.File.Exists(File(view))) return rows;
            string[] names = null;
            foreach (string line in System.IO.File.ReadAllLines(File(view)).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] values = line.Split('|');
                if (names == null) names = values;
                else rows.Add(names.Select((n, i) => new { n, v = values[i] }).ToDictionary(p => p.n, p => p.v));
            }
            return rows;
        }

        /// <summary>
        /// A field of the record whose leading (key) values are key, e.g. "C001|K002" (the first
        /// record for ""); null when there is no such record.
        /// </summary>
        internal static string Value(string view, string key, string field)
        {
            string[] keys = key.Length == 0 ? new string[0] : key.Split('|');
            var row = Rows(view).FirstOrDefault(r => r.Values.Take(keys.Length).SequenceEqual(keys));
            return row == null ? null : row[field];
        }
    }

    /// <summary>
    /// The wizard (Form1) shown without its start checks, signed on and with its company lists
    /// loaded, and the dialogs it shows answered; the private members of it and of other forms.
    /// </summary>
    internal static class Wizard
    {
        internal const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        internal static Form1 Open(string from, string to, string password = "ADMIN")
        {
            var form = new Form1();
            // The licence check and sign-on dialog stay out: their results are set below.
            form.Shown -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, typeof(Form1).GetMethod("Form1_Shown", Private));
            form.Show();
            Set(form, "_licenseData", new License.LicenseData());
            Signon.SignonData signon = Get<Signon.SignonData>(form, "_signonData");
            signon.UserId = "ADMIN";
            signon.Password = password;
            signon.SignedOn = true;
            Set(form, "_applicationList", ViewHelper.LoadApplicationList());
            Assert.True((bool)Call(form, "LoadOrgs"));
            Call(form, "LoadCompanyComboBoxes");

            var ids = Get<Dictionary<int, string>>(form, "_orgIdsList");
            Get<ComboBox>(form, "cboOrgFrom").SelectedIndex = ids.First(p => p.Value == from).Key;
            Get<ComboBox>(form, "cboOrgTo").SelectedIndex = ids.First(p => p.Value == to).Key;
            return form;
        }

        internal static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Private).Invoke(target, args);
        }

        internal static void Click(Form form, string handler)
        {
            Call(form, handler, form, EventArgs.Empty);
        }

        internal static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Private).GetValue(target);
        }

        internal static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Private).SetValue(target, value);
        }

        /// <summary>
        /// Runs the action and gives every message box it shows the answer (any other dialog, such
        /// as the error report, is closed); returns the texts of the dialogs shown.
        /// </summary>
        internal static List<string> Answer(DialogResult answer, Action action)
        {
            var shown = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (dialog == null) return;
                    // Mono's message box keeps its text in this field.
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", Private);
                    shown.Add(text != null ? (string)text.GetValue(dialog) : dialog.Text);
                    if (text != null) dialog.DialogResult = answer;
                    else dialog.Close();
                };
                timer.Start();
                action();
            }
            return shown;
        }
    }
}
