/*
 * Fills a two-column list with every error in the session's Errors collection, message first and
 * priority as text, as the form is built; OK only sets the dialog result and closes.
 */
using System;
using System.Windows.Forms;
using AccpacCOMAPI;

namespace CopyCompany
{
    /// <summary>
    /// Lists the errors the host session gathered (message and priority) after a failure.
    /// </summary>
    public partial class frmErrorReport : Form
    {
        public frmErrorReport(AccpacSession session)
        {
            this.InitializeComponent();

            this.Text = Properties.Resources.MSG_TITLE_ERROR;

            // The errors are read and not cleared, so the session still holds them after the form
            // is shown.
            for (int i = 0; i < session.Errors.Count; i++)
            {
                AccpacError error = session.Errors.Item(i);
                ListViewItem item = new ListViewItem(error.Message);
                item.SubItems.Add(error.Priority.ToString());
                this.lvErrors.Items.Add(item);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
