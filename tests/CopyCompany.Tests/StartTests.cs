/*
 * Tests the start-up parts of the application. The rules of License.LicenseData are checked
 * through well-formed but invalid activation codes built by Data. Form1's private SaveLicense and
 * ReadLicense are run against a temporary file named in Settings. CheckForUpdates is run against
 * notices written to a local file. Form1's RestoreFormState is checked against saved window
 * values. Tests that change Settings.Default reload it in finally, which discards the changed
 * values so the next test does not see them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CopyCompany.Properties;
using Xunit;
using static CopyCompany.Tests.Wizard;

namespace CopyCompany.Tests
{
    /// <summary>
    /// Licence rules, the licence file, Check for Updates and the window state.
    /// No valid activation code is made: the rules are reached through invalid codes.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// An activation code that is well formed (product, serial, expiry, unlocking code) but not valid.
        /// </summary>
        private static License.LicenseData Data(DateTime expiry)
        {
            // The expiry is the third dash-separated part, written as yyyyMMdd, which is where
            // DateExpired is read from. The last part has the shape of an unlocking code but does
            // not unlock, so Activated stays false.
            return new License.LicenseData
            {
                Licensee = "Sample Client Pty Ltd",
                LicenseKey = "100002-123456-" + expiry.ToString("yyyyMMdd") + "-" + new string('7', 32)
            };
        }

        [Fact]
        public void LicenseDataRules()
        {
            DateTime today = DateTime.Today;

            // A LicenseData with no key is not activated either.
            Assert.False(new License.LicenseData().Activated());
            License.LicenseData data = Data(today.AddDays(10));
            Assert.False(data.Activated());
            Assert.False(data.ActiveOldMethod);
            Assert.Equal("100002-123456-" + today.AddDays(10).ToString("yyyyMMdd") + "-" + new string('7', 32), data.FormattedLicenseKey);
            Assert.Equal(today.AddDays(10), data.DateExpired);
            // With only two of the four parts, FormattedLicenseKey is expected to be empty.
            data.LicenseKey = "100002-123456";
            Assert.Equal(string.Empty, data.FormattedLicenseKey);

            // Without grace days: expired only after the expiry date.
            Assert.False(Data(today).Expired(0));
            Assert.True(Data(today.AddDays(-1)).Expired(0));
            // With grace days: expiring within them counts as expired, with the days left.
            int days = -1;
            // Expiry in 10 days with 30 grace days: 10 is within 30, so this counts as expired and
            // days becomes 10. With 31 days left, the code is not expired, yet days is still set
            // to 31. An expiry 5 days past gives 0 days, not -5.
            Assert.True(Data(today.AddDays(10)).Expired(30, ref days));
            Assert.Equal(10, days);
            Assert.False(Data(today.AddDays(31)).Expired(30, ref days));
            Assert.Equal(31, days);
            Assert.True(Data(today.AddDays(-5)).Expired(30, ref days));
            Assert.Equal(0, days);
        }

        [Fact]
        public void LicenseFileRoundTrip()
        {
            // A new GUID in the name keeps each run's file apart. LICENSE_FILE points the form's
            // save and read at this file.
            string path = Path.Combine(Path.GetTempPath(), "CopyCompany.Tests-" + Guid.NewGuid().ToString("N") + ".lic");
            Settings.Default["LICENSE_FILE"] = path;
            try
            {
                // The form is never shown; only its private licence methods are called.
                using (Form1 form = new Form1())
                {
                    License.LicenseData data = Data(DateTime.Today.AddDays(100));
                    Set(form, "_licenseData", data);
                    Assert.True((bool)Call(form, "SaveLicense"));
                    Assert.Contains("<LicenseKey>" + data.LicenseKey + "</LicenseKey>", File.ReadAllText(path));

                    // Reading back must give the same licensee and the same formatted key that
                    // were saved.
                    License.LicenseData read = (License.LicenseData)Call(form, "ReadLicense");
                    Assert.Equal(data.Licensee, read.Licensee);
                    Assert.Equal(data.FormattedLicenseKey, read.FormattedLicenseKey);

                    // An unreadable file reads as no licence.
                    File.WriteAllText(path, "not a licence");
                    read = (License.LicenseData)Call(form, "ReadLicense");
                    Assert.Equal(string.Empty, read.LicenseKey);
                }
                // The common application data folder for this company and product is expected to
                // exist by now.
                Assert.True(Directory.Exists(new CommonApplicationData(Application.CompanyName, Application.ProductName).ApplicationFolderPath));
            }
            finally
            {
                File.Delete(path);
                Settings.Default.Reload();
            }
        }

        [Fact]
        public void CheckForUpdatesComparesTheReleaseDateWithTheBuildDate()
        {
            // The build time is 10:00. A release dated the next day is newer, so an update is
            // reported. A release dated the build's own day is read as midnight, ten hours before
            // the build, so the build counts as current.
            DateTime build = new DateTime(2025, 6, 30, 10, 0, 0);
            string path = Path.Combine(Path.GetTempPath(), "CopyCompany.Tests-" + Guid.NewGuid().ToString("N") + ".xml");
            // A file URI lets CheckAddress fetch the notice from the local file.
            string address = new Uri(path).AbsoluteUri;
            // A null notice leaves the file as it is, so the case of a missing file can be tested.
            Func<string, string> check = notice =>
            {
                if (notice != null)
                {
                    File.WriteAllText(path, notice);
                }
                using (CheckForUpdates dialog = new CheckForUpdates(build))
                {
                    dialog.CheckAddress(address);
                    return Get<Label>(dialog, "lblMessage").Text;
                }
            };
            // Both failure cases pass an empty detail and compare with StartsWith, so whatever
            // error text the dialog adds is not compared.
            string format = Resources.ResourceManager.GetString("MSG_UPDATE_CHECK_FAILED");
            try
            {
                DateTime release = new DateTime(2025, 7, 1);
                Assert.Equal(string.Format(Resources.ResourceManager.GetString("MSG_UPDATE_AVAILABLE"), Helper.AssemblyProduct, "1.0.9313.0", release, build),
                             check("<LatestRelease><Version>1.0.9313.0</Version><ReleaseDate>2025-07-01</ReleaseDate></LatestRelease>"));
                release = new DateTime(2025, 6, 30);
                Assert.Equal(string.Format(Resources.ResourceManager.GetString("MSG_UPDATE_CURRENT"), Helper.AssemblyProduct, "1.0.9312.0", release, build),
                             check("<LatestRelease><Version>1.0.9312.0</Version><ReleaseDate>2025-06-30</ReleaseDate></LatestRelease>"));
                // A document without the LatestRelease elements is expected to give the failure
                // message, as is a missing file.
                Assert.StartsWith(string.Format(format, address, string.Empty), check("<html>not a notice</html>"));
                File.Delete(path);
                Assert.StartsWith(string.Format(format, address, string.Empty), check(null));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void WindowStateRestoreRules()
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Sets the saved values, then runs the private RestoreFormState on a new form that is
            // not shown.
            Func<Point, Size, string, Form1> restore = (location, size, state) =>
            {
                Settings.Default.Location = location;
                Settings.Default.Size = size;
                Settings.Default.WindowState = state;
                Form1 form = new Form1();
                Call(form, "RestoreFormState");
                return form;
            };
            try
            {
                Size designed;
                using (Form1 form = new Form1())
                {
                    designed = form.Size;
                }
                // Nothing saved yet: the designer size is kept.
                using (Form1 form = restore(new Point(5, 5), Size.Empty, ""))
                {
                    Assert.Equal(designed, form.Size);
                }
                // This size is 10 pixels wider and taller than the designer size and still fits
                // the working area.
                Size fits = new Size(designed.Width + 10, designed.Height + 10);
                using (Form1 form = restore(new Point(5, 6), fits, "Normal"))
                {
                    Assert.Equal(new Point(5, 6), form.Location);
                    Assert.Equal(fits, form.Size);
                    Assert.Equal(FormWindowState.Normal, form.WindowState);
                }
                // Off the working area: moved to (0,0). Larger than the working area: size kept.
                using (Form1 form = restore(new Point(-20, 5), fits, "Normal"))
                {
                    Assert.Equal(Point.Empty, form.Location);
                }
                // This size is 50 pixels wider than the working area. The designer size is used
                // instead, and the location is reset to (0,0).
                using (Form1 form = restore(new Point(5, 5), new Size(area.Width + 50, area.Height), "Normal"))
                {
                    Assert.Equal(designed, form.Size);
                    Assert.Equal(Point.Empty, form.Location);
                }
                using (Form1 form = restore(new Point(5, 5), fits, "Maximized"))
                {
                    Assert.Equal(FormWindowState.Maximized, form.WindowState);
                }
            }
            finally
            {
                // Reload drops the Location, Size and WindowState set by the tests.
                Settings.Default.Reload();
            }
        }
    }
}
