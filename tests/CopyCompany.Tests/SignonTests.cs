/*
 * Tests the sign-on dialog without showing it: the private text boxes are filled through
 * Wizard.Get and the button handlers are invoked directly through Wizard.Click. Each test then
 * checks the SignonData given to the constructor, which the dialog writes into, and the dialog's
 * DialogResult.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
using static CopyCompany.Tests.Wizard;

namespace CopyCompany.Tests
{
    /// <summary>
    /// The sign-on dialog, driven through its own controls and button handlers.
    /// </summary>
    public class SignonTests
    {
        [Fact]
        public void OkFillsTheDataAndSignsOn()
        {
            // Each test builds its own SignonData, so the asserts see only what this dialog's
            // handlers stored in it.
            Signon.SignonData data = new Signon.SignonData();
            using (Signon signon = new Signon(data))
            {
                Get<TextBox>(signon, "txtUserId").Text = "ADMIN";
                Get<TextBox>(signon, "txtPassword").Text = "secret";

                // Click calls the private handler with the dialog as sender and EventArgs.Empty,
                // as a button press would.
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
                // A user id of spaces only is expected to be refused just like an empty one.
                Get<TextBox>(signon, "txtUserId").Text = "  ";
                Get<TextBox>(signon, "txtPassword").Text = "secret";

                // Answer closes the message box the refusal shows, which would otherwise block the
                // test, and records its text; exactly one dialog is expected.
                List<string> shown = Answer(DialogResult.OK, () => Click(signon, "btnOK_Click"));

                Assert.Single(shown);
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
                Get<TextBox>(signon, "txtUserId").Text = "ADMIN";

                // Cancel is expected to leave SignedOn false even with a user id typed.
                Click(signon, "btnCancel_Click");

                Assert.False(data.SignedOn);
                Assert.Equal(DialogResult.Cancel, signon.DialogResult);
            }
        }
    }
}
