using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CopyCompany.Tests
{
    /// <summary>
    /// Job 3: the sign-on dialog, driven through its own controls and button handlers.
    /// </summary>
    public class SignonTests
    {
        private static T Member<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Closes every message box shown while the action runs and returns how many were shown.
        /// </summary>
        private static int CloseMessageBoxes(Form owner, Action action)
        {
            int shown = 0;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form != owner && form.Modal)
                        {
                            shown++;
                            form.Close();
                            break;
                        }
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return shown;
        }

        [Fact]
        public void OkFillsTheDataAndSignsOn()
        {
            Signon.SignonData data = new Signon.SignonData();
            using (Signon signon = new Signon(data))
            {
                Member<TextBox>(signon, "txtUserId").Text = "ADMIN";
                Member<TextBox>(signon, "txtPassword").Text = "secret";

                Click(signon, "btnOK_Click");

                Assert.True(data.SignedOn);
                Assert.Equal("ADMIN", data.UserId);
                Assert.Equal("secret", data.Password);
                Assert.Equal(DialogResult.OK, signon.DialogResult);
            }
        }

        [Fact]
        public void EmptyUserIdIsRefusedAndTheDialogStays()
        {
            Signon.SignonData data = new Signon.SignonData();
            using (Signon signon = new Signon(data))
            {
                Member<TextBox>(signon, "txtUserId").Text = "  ";
                Member<TextBox>(signon, "txtPassword").Text = "secret";

                int shown = CloseMessageBoxes(signon, () => Click(signon, "btnOK_Click"));

                Assert.Equal(1, shown);
                Assert.False(data.SignedOn);
                Assert.Null(data.UserId);
                Assert.NotEqual(DialogResult.OK, signon.DialogResult);
            }
        }

        [Fact]
        public void CancelLeavesSignedOnFalse()
        {
            Signon.SignonData data = new Signon.SignonData();
            using (Signon signon = new Signon(data))
            {
                Member<TextBox>(signon, "txtUserId").Text = "ADMIN";

                Click(signon, "btnCancel_Click");

                Assert.False(data.SignedOn);
                Assert.Equal(DialogResult.Cancel, signon.DialogResult);
            }
        }
    }
}
