using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AccpacCOMAPI;
using CopyCompany.Properties;
using Xunit;

namespace CopyCompany.Tests
{
    /// <summary>
    /// The rules the copy rests on, each through ViewHelper with a session from the sample company
    /// into a fresh target and the application's own descriptor.
    /// </summary>
    public class CopyRuleTests : IDisposable
    {
        private readonly List<string> _progress = new List<string>();
        private readonly CopySession _session;

        public CopyRuleTests()
        {
            Target.Reset();
            var label = new Label();
            label.TextChanged += delegate { _progress.Add(label.Text); };
            _session = new CopySession(new ProgressBar(), new ProgressBar(), label, () => false);
            Assert.True(_session.Login(Target.Source, Target.Id, "ADMIN", "ADMIN"));
        }

        public void Dispose()
        {
            _session.Logout();
            Target.Reset();
        }

        /// <summary>
        /// The descriptor of the application with these options chosen in the tree.
        /// </summary>
        private CopyApplication Load(string selector, params string[] options)
        {
            AccpacActiveApp apps = _session.DBLinkTo.GetActiveApp();
            CopyApplication appl = ViewHelper.LoadApplication(Enumerable.Range(0, apps.Count).Select(apps.Item).First(a => a.Selector == selector));
            foreach (string option in options) appl.AddOption(option, option);
            return appl;
        }

        private CopyCommand Command(CopyApplication appl, string name)
        {
            return appl.Commands.First(c => c.Name == name);
        }

        /// <summary>
        /// The keys of the records of a view in the order the copy took them up.
        /// </summary>
        private IEnumerable<string> Copied(string description)
        {
            string prefix = Resources.MSG_COPYING + " " + description + " ";
            return _progress.Where(p => p.StartsWith(prefix)).Select(p => p.Substring(prefix.Length).TrimEnd('.'));
        }

        [Fact]
        public void OptionsAndLicencesLeaveOutWhatTheyGuard()
        {
            // Contacts and credit limits not chosen; the contact list chosen, but not licensed.
            Assert.True(ViewHelper.Copy(Load("AR", "CRM"), _session));

            // NAMECUST is listed after CREDITLMT, whose option is not chosen, and is still copied.
            Assert.Equal("Acme Corporation", Target.Value("AR0024", "C001", "NAMECUST"));
            Assert.Equal("0", Target.Value("AR0024", "C001", "CREDITLMT"));
            Assert.Null(Target.Value("AR0400", "C001|K001", "CONTROLE"));
            Assert.Empty(Target.Rows("MT0100"));
            Assert.Equal("", Target.Value("AR0024", "C001", "DATESTART"));
        }

        [Fact]
        public void FilteredRecordsAreLeftOutAndDetailsReplaced()
        {
            CopyApplication cs = Load("CS", "CURRENCY");
            Assert.True(ViewHelper.Copy(cs, _session));
            File.AppendAllText(Target.File("CS0012"), "REGION|NORTH|Northern Region\n");

            Assert.True(ViewHelper.Copy(cs, _session));

            Assert.Equal(new[] { "CAD", "USD" }, Target.Rows("CS0003").Select(r => r["CURID"]));
            Assert.Equal(new[] { "EAST", "WEST" }, Target.Rows("CS0012").Select(r => r["VALUE"]));
        }

        [Fact]
        public void AccountGroupsTakeOnlyValidAccountsAndStructures()
        {
            Assert.True(ViewHelper.Copy(Load("CS"), _session));
            Assert.True(ViewHelper.Copy(Load("GL", "OPTFIELDS"), _session));

            // Retained earnings: an active R account, not an I account, not an inactive one.
            Assert.Equal("3100", Target.Value("GL0005", "EQUITY", "REACCT"));
            Assert.Equal("", Target.Value("GL0005", "REVENUE", "REACCT"));
            Assert.Equal("", Target.Value("GL0005", "OLDEQ", "REACCT"));
            // Default structure: only one the target has.
            Assert.Equal("DEPT", Target.Value("GL0005", "REVENUE", "ABRKDFLT"));
            Assert.Equal("", Target.Value("GL0005", "OLDEQ", "ABRKDFLT"));
            // An optional field's default value only when it is set.
            Assert.Equal("EAST", Target.Value("GL0400", "REGION", "DEFVAL"));
            Assert.Equal("", Target.Value("GL0400", "PROJECT", "DEFVAL"));
        }

        [Fact]
        public void InactiveRecordsAreSetInactiveInASecondPass()
        {
            CopyApplication ic = Load("IC");
            Assert.True(ViewHelper.Copy(ic, _session));
            Assert.Equal("0", Target.Value("IC0310", "X999", "INACTIVE"));
            Assert.Equal("X999", ic.InactiveViews["ICITEM"].Single().Key);

            Assert.True(ViewHelper.SetInactiveRecords(ic, _session));
            Assert.Equal("1", Target.Value("IC0310", "X999", "INACTIVE"));

            // Copied again, the inactive target record is made active first so it can be written.
            ic.ClearInactiveRecords();
            Assert.True(ViewHelper.Copy(ic, _session));
            Assert.Equal("0", Target.Value("IC0310", "X999", "INACTIVE"));
            Assert.True(ViewHelper.SetInactiveRecords(ic, _session));
            Assert.Equal("1", Target.Value("IC0310", "X999", "INACTIVE"));
        }

        [Fact]
        public void BillsOfMaterialAreCopiedInTwoPasses()
        {
            CopyApplication ic = Load("IC", "BOM");
            Assert.True(ViewHelper.CopyRecords(ic, _session, Command(ic, "ICITEM")));

            // The first pass leaves out A100's line that names bill B300/STD, not yet in the target.
            MethodInfo pass = typeof(ViewHelper).GetMethod("CopyICBOMH", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.True((bool)pass.Invoke(null, new object[] { ic, _session, Command(ic, "ICBOMH"), true }));
            Assert.Equal("P200", Target.Value("IC0190", "A100|STD|1", "COMPONENT"));
            Assert.Null(Target.Value("IC0190", "A100|STD|2", "COMPONENT"));
            Assert.Equal("P210", Target.Value("IC0190", "B300|STD|1", "COMPONENT"));

            Assert.True(ViewHelper.CopyRecords(ic, _session, Command(ic, "ICBOMH")));
            Assert.Equal("B300", Target.Value("IC0190", "A100|STD|2", "COMPONENT"));
        }

        [Fact]
        public void DeductionsWaitForTheEarningsTheyNameAndRepaymentsComeLast()
        {
            CopyApplication up = Load("UP", "EMPLOYEES");

            Assert.True(ViewHelper.CopyRecords(up, _session, Command(up, "UPEARNDED")));
            // BONUS waits for SAL (LINKEARN), 401K for its owner SAL; HEALTH owns itself, so its own
            // owner line is copied once HEALTH is there.
            Assert.Equal(new[] { "ADV", "GARN", "HEALTH", "LOANRP", "SAL", "401K", "BONUS", "HEALTH" }, Copied("Earnings/Deductions"));
            Assert.Equal("HEALTH", Target.Value("UP0015", "HEALTH|1", "OWNERID"));
            // A withholding method the target's list does not have is not copied.
            Assert.Equal("FLAT", Target.Value("UP0007", "GARN", "WHMETHTTW"));

            Assert.True(ViewHelper.CopyRecords(up, _session, Command(up, "UPEMPL")));
            Assert.Equal(new[] { "1001-HEALTH", "1001-SAL", "1001-LOANRP", "1002-SAL" }, Copied("Employee Earnings/Deductions"));
            Assert.Equal("ADV", Target.Value("UP0008", "1001|LOANRP", "REPAYID"));
        }

        [Fact]
        public void TransactionedDetailsKeepWhatTheyWrite()
        {
            // Each customer and each of its contact lines in a transaction. Contact K000 of
            // customer C001 is not in the contact list: its line is left out.
            CopyApplication ar = Load("AR", "CONTACTS");
            ar.GetView("ARCUS").Transactioned = true;
            ar.GetView("ARCUS").GetView("ARCUSMT").Transactioned = true;
            Assert.Empty(Wizard.Answer(DialogResult.OK, () => Assert.True(ViewHelper.Copy(ar, _session))));
            Assert.Null(Target.Value("AR0400", "C001|K000", "CONTROLE"));
            Assert.Equal("Purchasing", Target.Value("AR0400", "C001|K002", "CONTROLE"));
            Assert.Equal("Owner", Target.Value("AR0400", "C002|K001", "CONTROLE"));

            // Each employee in a transaction and each of its lines in one of its own inside it,
            // the repayment line last.
            CopyApplication up = Load("UP", "EMPLOYEES");
            up.GetView("UPEMPL").GetView("UPEMPD").Transactioned = true;
            Assert.True(ViewHelper.CopyRecords(up, _session, Command(up, "UPEARNDED")));
            Assert.Empty(Wizard.Answer(DialogResult.OK, () => Assert.True(ViewHelper.CopyRecords(up, _session, Command(up, "UPEMPL")))));
            Assert.Equal(2, Target.Rows("UP0014").Count);
            Assert.Equal("ADV", Target.Value("UP0008", "1001|LOANRP", "REPAYID"));
        }

        [Fact]
        public void AFailedEmployeeIsRolledBackWithItsTransaction()
        {
            CopyApplication up = Load("UP", "EMPLOYEES");
            Assert.True(ViewHelper.CopyRecords(up, _session, Command(up, "UPEARNDED")));
            // Without the deduction LOANRP, employee 1001's repayment line cannot be written.
            AccpacView earnings;
            _session.DBLinkTo.OpenView("UP0007", out earnings);
            earnings.Fields["EARNDED"].PutWithoutVerification("LOANRP");
            Assert.True(earnings.Read());
            earnings.Delete();
            earnings.Close();

            // The same with each line in a transaction of its own inside the employee's.
            foreach (bool linesTransactioned in new[] { false, true })
            {
                up.GetView("UPEMPL").GetView("UPEMPD").Transactioned = linesTransactioned;
                List<string> shown = Wizard.Answer(DialogResult.OK, () => Assert.False(ViewHelper.CopyRecords(up, _session, Command(up, "UPEMPL"))));

                Assert.Equal(new[] { "Error" }, shown);
                // The employee and its lines written before the repayment line are gone again.
                Assert.Empty(Target.Rows("UP0014"));
                Assert.Empty(Target.Rows("UP0008"));
            }
        }
    }
}
