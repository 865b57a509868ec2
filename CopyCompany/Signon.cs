using System;
using System.Windows.Forms;

using CopyCompany.Properties;

namespace CopyCompany
{
    /// <summary>
    /// Sign-on dialog: the host user ID and password used to open both companies.
    /// </summary>
    public partial class Signon : Form
    {
        /// <summary>
        /// What the dialog hands back. SignedOn stays false unless OK was accepted.
        /// </summary>
        public class SignonData
        {
            public bool SignedOn { get; set; }
            public string UserId { get; set; }
            public string Password { get; set; }
        }

        private readonly SignonData _signonData;

        public Signon(SignonData signonData)
        {
            this.InitializeComponent();

            this._signonData = signonData;
            this._signonData.SignedOn = false;

            this.txtUserId.Text = this._signonData.UserId;
            this.txtPassword.Text = this._signonData.Password;
        }

        /// <summary>
        /// An empty user ID is refused and the dialog stays open; otherwise the data is filled in
        /// and the dialog closes with OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string userId = this.txtUserId.Text.Trim();
            if (string.IsNullOrEmpty(userId))
            {
                MessageBox.Show(String.Format(Resources.MSG_SIGNON_FAILED, this.lblUserId.Text), Resources.MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.txtUserId.Focus();
                return;
            }

            this._signonData.UserId = userId;
            this._signonData.Password = this.txtPassword.Text;
            this._signonData.SignedOn = true;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this._signonData.SignedOn = false;

            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
