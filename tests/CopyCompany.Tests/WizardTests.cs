/*
 * Drives Form1 through its button handlers, called by name, and checks its private fields, the
 * dialogs it raises and the target company's data afterwards. Each test opens a form for a source
 * and a target company. Next moves to page 1 and fills the application tree, Finish checks the
 * selection and copies, and Previous returns to page 0 and clears the session's link to the
 * target. Tests that stay on page 1 therefore click Previous before the form is disposed. Answer
 * supplies the reply to the dialogs a click raises and returns their texts for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CopyCompany.Properties;
using Xunit;
using static CopyCompany.Tests.Wizard;

namespace CopyCompany.Tests
{
    /// <summary>
    /// The wizard's own steps, as its buttons run them, on the stand-in host: the company list,
    /// Next, the application tree, Finish and Cancel.
    /// </summary>
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// Leaves the target company as shipped for the tests that follow.
        /// </summary>
        public void Dispose()
        {
            // xUnit builds a new instance for each test and disposes it afterwards, so the target
            // is restored after every test, whether it passed or failed.
            Target.Reset();
        }

        private static string[] Names(TreeNodeCollection nodes)
        {
            // Compares node keys, the application or option codes, rather than the display text,
            // which is checked on its own.
            return nodes.Cast<TreeNode>().Select(n => n.Name).ToArray();
        }

        private static IEnumerable<TreeNode> AllNodes(Form1 form)
        {
            TreeNodeCollection nodes = Get<TreeView>(form, "treeApplicationList").Nodes;
            // Covers two levels only: the applications and their direct options.
            return nodes.Cast<TreeNode>().Concat(nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()));
        }

        [Fact]
        public void CompanyListHoldsTheCompaniesSortedByDescription()
        {
            // Target.Source and Target.Id are the source and target company IDs that every default
            // test uses.
            using (Form1 form = Open(Target.Source, Target.Id))
            {
                // No system database, no Pervasive company; a repeated description gets its ID.
                Assert.Equal(new[]
                {
                    "Audit Logger Company", "Canadian Company", "Company With Transactions", "Multicurrency Company",
                    "No Common Services Co.", "Not Installed Co.", "Other Data Level Co.", "Sample Company Ltd.",
                    "SAMLTD - Sample Company Ltd.", "Target Company Ltd."
                }, Get<ComboBox>(form, "cboOrgFrom").Items.Cast<string>());
                // The From and To lists hold the same companies in the same order.
                Assert.Equal(Get<ComboBox>(form, "cboOrgFrom").Items.Cast<string>(), Get<ComboBox>(form, "cboOrgTo").Items.Cast<string>());
                // _orgIdsList maps a list position to its company ID. Position 7 is the plain
                // "Sample Company Ltd." entry, which belongs to DUPLTD, while the other company
                // with that description sits at position 8 with its ID in front.
                Assert.Equal("DUPLTD", Get<Dictionary<int, string>>(form, "_orgIdsList")[7]);
            }
        }

        [Fact]
        public void NextLogsInAndOffersTheApplicationsBothCompaniesShare()
        {
            using (Form1 form = Open(Target.Source, Target.Id))
            {
                Click(form, "btnNext_Click");

                // Page 1 is the application page; the company page is 0.
                Assert.Equal(1, Get<int>(form, "_panelIndex"));
                TreeNodeCollection tree = Get<TreeView>(form, "treeApplicationList").Nodes;
                // The codes come in this fixed order, not sorted.
                Assert.Equal(new[] { "CS", "GL", "AR", "IC", "UP" }, Names(tree));
                // The node text joins the application's description with its version in brackets.
                Assert.Equal("Common Services (69A)", tree[0].Text);
                // Checked as Applications.xml says: U.S. Payroll is not.
                Assert.Equal(new[] { true, true, true, true, false }, tree.Cast<TreeNode>().Select(n => n.Checked));
                // The contact list option needs a licence that the host does not grant.
                Assert.Equal(new[] { "CONTACTS", "CREDIT" }, Names(tree["AR"].Nodes));
                // Going back closes the session's link to the target before the form is disposed.
                Click(form, "btnPrevious_Click");
            }
            // Inventory Control 6.8A is active in both, but that version is not installed.
            using (Form1 form = Open("DUPLTD", "NOINST"))
            {
                Click(form, "btnNext_Click");
                // Only CS and GL remain, because the shared Inventory Control version is passed
                // over.
                Assert.Equal(new[] { "CS", "GL" }, Names(Get<TreeView>(form, "treeApplicationList").Nodes));
                Click(form, "btnPrevious_Click");
            }
        }

        [Fact]
        public void NextRefusesCompaniesThatCannotBeCopied()
        {
            // Each row gives the target company, the login password, the reply to the dialog and
            // the one message expected. The messages show the source's list entry as "SAMLTD -
            // Sample Company Ltd.". A wrong password expects only the text "Error", and the
            // currency question is answered No so that it refuses.
            var refusals = new[]
            {
                new { To = Target.Source, Password = "ADMIN", Answer = DialogResult.OK, Message = Resources.MSG_SOURCE_AND_TARGET_SAME },
                new { To = Target.Id, Password = "wrong", Answer = DialogResult.OK, Message = "Error" },
                new { To = "NOCSLT", Password = "ADMIN", Answer = DialogResult.OK, Message = string.Format(Resources.MSG_NO_APPLICATIONS_ACTIVE, "No Common Services Co.") },
                new { To = "AUDLTD", Password = "ADMIN", Answer = DialogResult.OK, Message = string.Format(Resources.MSG_AUDIT_LOGGER_ACTIVE, "Audit Logger Company") },
                new { To = "MCDIFF", Password = "ADMIN", Answer = DialogResult.OK, Message = string.Format(Resources.MSG_MC_MISMATCH, "SAMLTD - Sample Company Ltd.", "Multicurrency Company") },
                new { To = "CADLTD", Password = "ADMIN", Answer = DialogResult.No, Message = string.Format(Resources.MSG_CURRENCY_DOES_NOT_MATCH, "USD", "SAMLTD - Sample Company Ltd.", "CAD", "Canadian Company") },
            };
            foreach (var refusal in refusals)
            {
                using (Form1 form = Open(Target.Source, refusal.To, refusal.Password))
                {
                    List<string> shown = Answer(refusal.Answer, () => Click(form, "btnNext_Click"));

                    // Single fails unless exactly one dialog appeared, so each refusal must stop
                    // at its first message.
                    Assert.Equal(refusal.Message, shown.Single());
                    Assert.Equal(0, Get<int>(form, "_panelIndex"));
                    // A refusal may come before the session exists or after it, but in either case
                    // no link to the target is left open.
                    Assert.True(Get<CopySession>(form, "_copySession") == null || Get<CopySession>(form, "_copySession").DBLinkTo == null);
                }
            }
            // Another home currency may still be copied when the user says so.
            using (Form1 form = Open(Target.Source, "CADLTD"))
            {
                // Answering Yes to the currency question lets Next go on to page 1.
                Answer(DialogResult.Yes, () => Click(form, "btnNext_Click"));
                Assert.Equal(1, Get<int>(form, "_panelIndex"));
                Click(form, "btnPrevious_Click");
            }
        }

        [Fact]
        public void SelectAllAndNoneTickEveryApplicationAndOption()
        {
            using (Form1 form = Open(Target.Source, Target.Id))
            {
                Click(form, "btnNext_Click");

                Click(form, "btnSelectAll_Click");
                // Select All reaches the option nodes as well as the applications.
                Assert.All(AllNodes(form), n => Assert.True(n.Checked));
                Click(form, "btnSelectNone_Click");
                Assert.All(AllNodes(form), n => Assert.False(n.Checked));

                Click(form, "btnPrevious_Click");
                Assert.Equal(0, Get<int>(form, "_panelIndex"));
                // The session object survives Previous, since it is read here without a null
                // check; only its target link is cleared.
                Assert.Null(Get<CopySession>(form, "_copySession").DBLinkTo);
            }
        }

        [Fact]
        public void FinishChecksTheSelectionAndTheTarget()
        {
            // Each check: target company, what to tick, the answer, the message, the page after.
            var checks = new[]
            {
                new { To = Target.Id, Tick = "", Answer = DialogResult.OK, Message = Resources.MSG_NOTHING_TO_COPY, Page = 1 },
                new { To = "DLVLTD", Tick = "CS GL", Answer = DialogResult.OK, Message = Resources.ERROR_DATA_LEVELS_MATCH.Substring(0, 20), Page = 1 },
                new { To = Target.Id, Tick = "GL", Answer = DialogResult.No, Message = Resources.MSG_PROCEED, Page = 1 },
                new { To = "TRXLTD", Tick = "CS GL", Answer = DialogResult.No, Message = Resources.MSG_TRANSACTIONS_EXIST.Substring(0, 20), Page = 0 },
                new { To = Target.Id, Tick = "CS GL", Answer = DialogResult.No, Message = Resources.MSG_MUST_PASS_DIC, Page = 0 },
            };
            // Reset first, so the final check that the profile still has the target's own name
            // does not depend on earlier tests.
            Target.Reset();
            // Rows that cut a message to its first 20 characters compare only its opening, and
            // Contains lets the shown text hold more. Page 0 means the wizard went back to the
            // company page after that reply.
            foreach (var check in checks)
            {
                using (Form1 form = Open(Target.Source, check.To))
                {
                    Click(form, "btnNext_Click");
                    // Ticks top-level applications only. "CS GL" splits into CS and GL, while ""
                    // splits into one empty entry that matches no name, so nothing is ticked.
                    foreach (TreeNode node in Get<TreeView>(form, "treeApplicationList").Nodes) node.Checked = check.Tick.Split(' ').Contains(node.Name);

                    // Each check expects one dialog; in the last row Finish stops at the DIC
                    // prompt answered No.
                    List<string> shown = Answer(check.Answer, () => Click(form, "btnFinish_Click"));

                    Assert.Contains(check.Message, shown.Single());
                    Assert.Equal(check.Page, Get<int>(form, "_panelIndex"));
                    // A check that leaves page 1 open goes back, so the target link is closed
                    // before disposal.
                    if (check.Page == 1) Click(form, "btnPrevious_Click");
                }
            }
            // Nothing was copied.
            Assert.Equal("Target Company Ltd.", Target.Value("CS0001", "", "CONAME"));
        }

        [Fact]
        public void FinishCopiesEveryChosenApplication()
        {
            // Reset so the copy starts from the target's shipped data.
            Target.Reset();
            using (Form1 form = Open(Target.Source, Target.Id))
            {
                Click(form, "btnNext_Click");
                // Select All also ticks U.S. Payroll, which starts unchecked.
                Click(form, "btnSelectAll_Click");

                // The same Yes answers the DIC prompt and every later dialog.
                List<string> shown = Answer(DialogResult.Yes, () => Click(form, "btnFinish_Click"));

                // Exactly two dialogs appear: the DIC prompt, then the completion message with the
                // product name.
                Assert.Equal(new[] { Resources.MSG_MUST_PASS_DIC, string.Format(Resources.MSG_COPY_APPLICATION_COMPLETE, Application.ProductName) }, shown);
                Assert.Equal(0, Get<int>(form, "_panelIndex"));
                // After a finished copy the wizard is back on page 0 with the target link closed.
                Assert.Null(Get<CopySession>(form, "_copySession").DBLinkTo);
            }

            // Common Services: the profile is updated, optional fields come with their values.
            Assert.Equal("Sample Company Ltd.", Target.Value("CS0001", "", "CONAME"));
            // Target.Value takes a table, a key whose segments are joined by "|" (with "" for the
            // profile), and a field name.
            Assert.Equal("Western Region", Target.Value("CS0012", "REGION|WEST", "VDESC"));
            // General Ledger: an account active in the target and one new account end inactive.
            Assert.Equal("Old Petty Cash|0", Target.Value("GL0001", "1100", "ACCTDESC") + "|" + Target.Value("GL0001", "1100", "ACTIVESW"));
            Assert.Equal("0", Target.Value("GL0001", "3200", "ACTIVESW"));
            Assert.Equal("3100", Target.Value("GL0005", "EQUITY", "REACCT"));
            // Accounts Receivable: the target's customer is updated and keeps its own contact; the
            // e-mail settings are left out for a contact without an e-mail address.
            Assert.Equal("Bolt Brothers", Target.Value("AR0024", "C002", "NAMECUST"));
            Assert.Equal("1", Target.Value("AR0024", "C003", "INACTIVE"));
            // K001 is copied while K009, the target's own contact, is kept beside it under C002.
            Assert.Equal("Owner", Target.Value("AR0400", "C002|K001", "CONTROLE"));
            Assert.Equal("Old contact", Target.Value("AR0400", "C002|K009", "CONTROLE"));
            Assert.Equal("1", Target.Value("AR0400", "C001|K001", "EMAILINV"));
            // Two fields are joined with "|" so that one assertion shows both; here K002's
            // EMAILINV is "0".
            Assert.Equal("Purchasing|0", Target.Value("AR0400", "C001|K002", "CONTROLE") + "|" + Target.Value("AR0400", "C001|K002", "EMAILINV"));
            // Inventory Control: the bill of material keeps its line that names another one.
            Assert.Equal("1", Target.Value("IC0310", "X999", "INACTIVE"));
            Assert.Equal("B300|STD", Target.Value("IC0190", "A100|STD|2", "COMPONENT") + "|" + Target.Value("IC0190", "A100|STD|2", "COMPBOMNO"));
            // U.S. Payroll: the read-only category, the repayment line, codes and tax settings.
            Assert.Equal("3", Target.Value("UP0007", "HEALTH", "CATEGORY"));
            Assert.Equal("HEALTH", Target.Value("UP0015", "HEALTH|1", "OWNERID"));
            Assert.Equal("ADV", Target.Value("UP0008", "1001|LOANRP", "REPAYID"));
            Assert.Equal("1.75", Target.Value("UP0022", "SHOP", "RATE"));
            Assert.Equal("MARRIED", Target.Value("UP0029", "FED", "FILINGSTAT"));
        }

        [Fact]
        public void ClosingTheWindowWhileCopyingCancelsTheCopy()
        {
            Target.Reset();
            using (Form1 form = Open(Target.Source, Target.Id))
            {
                Click(form, "btnNext_Click");
                Click(form, "btnSelectAll_Click");
                // Cancel starts false, so a true value afterwards shows that the closing handler
                // refused to close.
                var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                List<string> shown;
                // A Windows Forms timer ticks on the UI thread, and only while messages are
                // processed, so its ticks land where the copy started by Finish lets messages
                // through.
                using (var timer = new Timer { Interval = 1 })
                {
                    // Once the first application is being copied, the user closes the window.
                    timer.Tick += delegate
                    {
                        // Waits until the Cancel button shows and the progress label names an
                        // application, that is, until copying has begun. Earlier ticks return and
                        // leave the timer running.
                        if (!Get<Button>(form, "btnCancel").Visible || Get<Label>(form, "lblProgressApplication").Text.Length == 0) return;
                        // The timer is stopped before the call so that the closing handler runs
                        // once.
                        timer.Stop();
                        // Calls the closing handler directly with the prepared arguments instead
                        // of closing the form.
                        Call(form, "Form1_FormClosing", form, closing);
                    };
                    timer.Start();
                    shown = Answer(DialogResult.Yes, () => Click(form, "btnFinish_Click"));
                }

                Assert.True(closing.Cancel);
                // Last, because the DIC prompt answered Yes comes before it.
                Assert.Equal(string.Format(Resources.MSG_COPY_APPLICATION_CANCELED, Application.ProductName), shown.Last());
                Assert.Equal(0, Get<int>(form, "_panelIndex"));
            }
            // Nothing after Common Services was copied.
            Assert.Equal("Petty Cash", Target.Value("GL0001", "1100", "ACCTDESC"));
            // Inventory Control and U.S. Payroll rows are still absent from the target.
            Assert.Empty(Target.Rows("IC0310"));
            Assert.Empty(Target.Rows("UP0007"));
        }
    }
}
