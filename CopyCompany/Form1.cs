/*
 * Runs a three-step wizard that copies selected application data from one company database to
 * another. Form1_Shown checks the installation and the license, signs the user on and fills both
 * company lists. Next shows the second panel, whose VisibleChanged handler opens a CopySession on
 * the two companies, checks the target and builds the application tree. Finish turns the checked
 * nodes into CopyApplication objects and runs a chain of checks. It then shows the progress panel
 * and copies each application, followed by a second pass that marks records inactive. Panel
 * visibility drives the button states and the session logout, so _panelIndex and the
 * hide-then-show order in DisplayPanel tie the steps together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using AccpacCOMAPI;
using LansaTra.AccpacAPI;

namespace CopyCompany
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Window in days passed to LicenseData.Expired by LicenseAboutToExpire; when Expired
        /// reports true for it, the user is warned about the coming expiry.
        /// </summary>
        private const int LICENSE_GRACE_PERIOD = 30;

        /// <summary>
        /// Holds the ID, description and type read from each AccpacOrg in LoadOrgs; only entries of
        /// type Company reach the combo boxes.
        /// </summary>
        private struct OrgData
        {
            public string OrgId;
            public string Description;
            public AccpacOrgType OrgType;
        }

        /// <summary>
        /// All orgs keyed by OrgID. LoadOrgs fills it, and SortOrgsByDescription replaces it with a
        /// copy built in description order.
        /// </summary>
        private Dictionary<string, OrgData> _orgList;
        /// <summary>
        /// Maps an item index in cboOrgFrom to its OrgID. Because cboOrgTo receives the same items
        /// in the same order, the same map also resolves indexes from cboOrgTo.
        /// </summary>
        private readonly Dictionary<int, string> _orgIdsList;
        /// <summary>
        /// Filled by the Signon dialog; its UserId and Password are reused for every CopySession
        /// login.
        /// </summary>
        private readonly Signon.SignonData _signonData;
        /// <summary>
        /// Known application selectors with names and Requires lists. It is loaded in Form1_Shown
        /// and consulted for the tree, the dependency check and the progress labels.
        /// </summary>
        private ApplicationList _applicationList;
        /// <summary>
        /// Open session on both companies. A new one is created each time the second panel is
        /// shown, and it is logged out on failed checks, whenever the first panel changes
        /// visibility, and after Finish unless a check leaves the user on the tree.
        /// </summary>
        private CopySession _copySession;
        /// <summary>
        /// Wizard steps in order: company selection, application tree, progress. _panelIndex
        /// indexes this array.
        /// </summary>
        private readonly Panel[] _panels;
        private int _panelIndex;
        /// <summary>
        /// Target-company application objects keyed by selector. It holds only applications that
        /// got a tree node, so BuildApplicationCopyList can look them up by node Name.
        /// </summary>
        private Dictionary<string, AccpacApplication> _accpacApplications;
        private List<CopyApplication> _applicationsToCopy;
        /// <summary>
        /// Sum of Commands.Count over the applications to copy; it sizes the overall progress bar.
        /// </summary>
        private int _copyCommandsToExecute;
        /// <summary>
        /// Set by Cancel, or by closing the form during a copy, and reset at the start of
        /// CopyTheApplications. It is read through Canceled, which is also handed to CopySession.
        /// </summary>
        private bool _bCanceled;
        private License.LicenseData _licenseData;

        // ReSharper disable InconsistentNaming
        public Form1()
        {
            // InitializeComponent must run first, because _panels captures the panel instances it
            // creates.
            this.InitializeComponent();

            _orgList = new Dictionary<string, OrgData>();
            this._orgIdsList = new Dictionary<int, string>();
            this._signonData = new Signon.SignonData();
            this._panels = new[] { this.panel1, this.panel2, this.panel3 };
            _panelIndex = 0;
            // Shows the company selection step and hides the other steps before the form first
            // appears.
            DisplayPanel();
        }

        /// <summary>
        /// Applies the saved bounds and window state from user settings. A zero width or height or
        /// an empty state string means nothing was saved, so the designer layout is kept. Any
        /// exception is swallowed, leaving whatever had already been applied.
        /// </summary>
        private void RestoreFormState()
        {
            try
            {
                Point pt = CopyCompany.Properties.Settings.Default.Location;
                Size size = CopyCompany.Properties.Settings.Default.Size;
                string strWState = CopyCompany.Properties.Settings.Default.WindowState;

                if (size.Width == 0 || size.Height == 0 || string.IsNullOrWhiteSpace(strWState))
                    return;

                // Any stored text other than "Maximized" restores as Normal.
                FormWindowState wState = strWState.Equals("Maximized") ? FormWindowState.Maximized : FormWindowState.Normal;
                switch (wState)
                {
                    case FormWindowState.Normal:
                        {
                            // The saved location is kept only if the whole window fits inside the
                            // primary screen's working area. For example, a left edge of 1500 with
                            // a width of 800 on a 1920-wide area reaches 2300, so the window moves
                            // to (0, 0).
                            bool bLoc = true;
                            if (pt.X < 0 || pt.Y < 0)
                            {
                                bLoc = false;
                            }
                            else if ((pt.X + size.Width) > Screen.PrimaryScreen.WorkingArea.Width)
                            {
                                bLoc = false;
                            }
                            else if ((pt.Y + size.Height) > Screen.PrimaryScreen.WorkingArea.Height)
                            {
                                bLoc = false;
                            }

                            // The saved size is applied only when it is positive and no larger
                            // than the working area; otherwise the designer size stays.
                            bool bSize = true;
                            if (size.Height > Screen.PrimaryScreen.WorkingArea.Height || size.Height <= 0
                                || size.Width > Screen.PrimaryScreen.WorkingArea.Width || size.Width <= 0)
                            {
                                bSize = false;
                            }

                            WindowState = FormWindowState.Normal;
                            // Manual start position is required, or Windows Forms places the
                            // window itself and ignores the Location set here.
                            StartPosition = FormStartPosition.Manual;

                            if (bSize)
                                Size = size;

                            Location = bLoc ? pt : new Point(0, 0);
                            break;
                        }

                    // Location and Size are set before switching to Maximized, so they become the
                    // bounds the window returns to when restored.
                    case FormWindowState.Maximized:
                        {
                            StartPosition = FormStartPosition.Manual;
                            Location = pt;
                            Size = size;
                            WindowState = FormWindowState.Maximized;
                            break;
                        }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the unmaximized bounds: DesktopBounds when Normal, otherwise RestoreBounds, so a
        /// maximized or minimized window stores the size it returns to. A minimized form is written
        /// as "Normal".
        /// </summary>
        private void SaveFormState()
        {
            Rectangle rect = WindowState == FormWindowState.Normal ? DesktopBounds : RestoreBounds;

            CopyCompany.Properties.Settings.Default.WindowState = WindowState == FormWindowState.Maximized ? "Maximized" : "Normal";
            CopyCompany.Properties.Settings.Default.Location = rect.Location;
            CopyCompany.Properties.Settings.Default.Size = rect.Size;
            CopyCompany.Properties.Settings.Default.Save();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The size at load, before the saved bounds are applied, becomes the smallest size the
            // user can shrink the window to.
            MinimumSize = Size;

            // Settings.Upgrade runs only while UpgradeRequired is true. The flag is then cleared
            // and saved, so later starts skip it.
            if (CopyCompany.Properties.Settings.Default.UpgradeRequired)
            {
                CopyCompany.Properties.Settings.Default.Upgrade();
                CopyCompany.Properties.Settings.Default.UpgradeRequired = false;
                CopyCompany.Properties.Settings.Default.Save();
            }
            RestoreFormState(); // Restore the last size and location of the form, if available
            // The window title comes from the assembly's product attribute and replaces the
            // designer text.
            this.Text = AssemblyProduct;
        }

        /// <summary>
        /// Hides every other panel before showing the current one. Each panel's VisibleChanged
        /// handler adjusts buttons and session state, so this order makes the incoming panel's
        /// handler run last, and its settings win. DoEvents lets those changes paint before any
        /// long work that follows.
        /// </summary>
        private void DisplayPanel()
        {
            for (int iPanelIndex = 0; iPanelIndex < this._panels.Length; ++iPanelIndex)
            {

                if (iPanelIndex != this._panelIndex)
                    this._panels[iPanelIndex].Visible = false;
            }
            _panels[this._panelIndex].Visible = true;
            Application.DoEvents();
        }

        /// <summary>
        /// Copies the pairs to a list and sorts them by Description with string.CompareTo. It then
        /// rebuilds the dictionary by inserting the pairs in that order, which is the order
        /// LoadCompanyComboBoxes walks them in.
        /// </summary>
        private void SortOrgsByDescription()
        {
            List<KeyValuePair<string, OrgData>> myList = new List<KeyValuePair<string, OrgData>>(_orgList);
            myList.Sort(delegate(KeyValuePair<string, OrgData> firstPair,
                KeyValuePair<string, OrgData> secondPair) { return firstPair.Value.Description.CompareTo(secondPair.Value.Description); });

            Dictionary<string, OrgData> sortedOrgList = new Dictionary<string, OrgData>();
            foreach (KeyValuePair<string, OrgData> orgValuePair in myList)
                sortedOrgList.Add(orgValuePair.Key, orgValuePair.Value);
            _orgList = sortedOrgList;
        }

        /// <summary>
        /// Fills both combos with Company orgs only, in description order, and records each item's
        /// OrgID under its index in cboOrgFrom.
        /// </summary>
        private void LoadCompanyComboBoxes()
        {
            cboOrgFrom.Items.Clear();
            cboOrgTo.Items.Clear();

            SortOrgsByDescription();

            foreach (string strOrgId in this._orgList.Keys)
            {
                OrgData org = this._orgList[strOrgId];

                if (org.OrgType == AccpacOrgType.Company)
                {
                    string strOrg = org.Description;

                    // Keeps display text unique. If two companies are both named "Main", the first
                    // shows as "Main" and the second as "<OrgId> - Main", so setting Text selects
                    // exactly one item.
                    if (cboOrgFrom.FindStringExact(strOrg) >= 0) // test if there is already a string with the same name.
                        strOrg = string.Format("{0} - {1}", org.OrgId, org.Description);

                    int iOrgFromIndex = cboOrgFrom.Items.Add(strOrg);
                    // Add returns the new item's index. cboOrgTo receives the same string right
                    // after, so the indexes in both lists stay aligned.
                    this._orgIdsList.Add(iOrgFromIndex, org.OrgId);
                    cboOrgTo.Items.Add(strOrg);
                }
            }
        }

        private bool LoadOrgs()
        {
            // Returns false only when GetOrgs returns null. An empty dictionary still succeeds;
            // Form1_Shown catches that case later with its empty-combo check.
            Dictionary<string, AccpacOrg> orgs = AccpacOrgs.GetOrgs();
            if (orgs == null)
            {
                return false;
            }

            foreach (AccpacOrg org in orgs.Values)
            {
                OrgData orgData = new OrgData
                {
                    OrgId = org.OrgID,
                    Description = org.Description,
                    OrgType = org.OrgType
                };
                // Dictionary.Add throws if the same OrgID appears twice, so IDs must be unique in
                // the source.
                this._orgList.Add(orgData.OrgId, orgData);
            }
            return true;
        }

        /// <summary>
        /// Compares the two companies' currency settings through the session links. A difference in
        /// Multicurrency is a hard error. A different home currency only asks the user, with No as
        /// the default button, and the copy continues only on Yes.
        /// </summary>
        private bool CurrencyMatches()
        {
            AccpacCompany from;
            try // getting the currency info for the "copy from" company
            {
                from = this._copySession.DBLinkFrom.GetCompany();
            }
            catch (Exception ex)
            {
                ViewHelper.DisplayError(String.Format(Properties.Resources.MSG_CONNECT_FAILED, this.cboOrgFrom.Text,
                                                      ex.Message)); // this should never happen
                return false;
            }

            AccpacCompany to;
            try // getting the currency info for the "copy to" company
            {
                to = this._copySession.DBLinkTo.GetCompany();
            }
            catch (Exception ex)
            {
                ViewHelper.DisplayError(String.Format(Properties.Resources.MSG_CONNECT_FAILED, this.cboOrgTo.Text,
                                                      ex.Message)); // this should never happen

                return false;
            }
            if (from.Multicurrency != to.Multicurrency)
            {
                ViewHelper.DisplayError(String.Format(Properties.Resources.MSG_MC_MISMATCH, this.cboOrgFrom.Text,
                                                      this.cboOrgTo.Text));
                return false;
            }
            if (!from.HomeCurrency.Equals(to.HomeCurrency))
            {
                return (
                           MessageBox.Show(String.Format(Properties.Resources.MSG_CURRENCY_DOES_NOT_MATCH,
                                                           from.HomeCurrency,
                                                           this.cboOrgFrom.Text, to.HomeCurrency, this.cboOrgTo.Text),
                                           Properties.Resources.MSG_TITLE_WARNING,
                                           MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                           MessageBoxDefaultButton.Button2) ==
                           DialogResult.Yes); // warn that something funny is going on      
            }

            return true; // everything is okay
        }

        private void BuildApplicationCopyList()
        {
            // Rebuilds the copy list from the checked top-level tree nodes. Each node's Name is a
            // selector key into _accpacApplications, and the application is loaded fresh through
            // ViewHelper.LoadApplication. Unchecked parents are skipped even when some of their
            // children are checked, and a null load silently drops the application.
            this._applicationsToCopy = new List<CopyApplication>();
            this._copyCommandsToExecute = 0;

            //check to see what was selected
            foreach (TreeNode selector in this.treeApplicationList.Nodes)
            {
                if (selector.Checked)
                {
                    var app = ViewHelper.LoadApplication(this._accpacApplications[selector.Name]);

                    if (app != null)
                    {
                        foreach (TreeNode option in selector.Nodes) // processing of selected options of the application
                        {
                            if (option.Checked)
                            {
                                // Each checked child becomes an option identified by the node's
                                // Name, with its Text as the label.
                                app.AddOption(option.Name, option.Text);
                            }
                        }

                        this._applicationsToCopy.Add(app);
                        // For example, two applications with 12 and 8 commands give 20, which
                        // CopyTheApplications adds to the application count to size the overall
                        // bar.
                        this._copyCommandsToExecute += app.Commands.Count; // adding up the number of commands that will be run;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a selector-to-data-level map for each company, counting only active entries whose
        /// PgmID equals their Selector. An application missing on one side gets -1, so it fails
        /// when active on only one side but matches when absent on both. Levels 3 and 3 pass, 3 and
        /// 4 fail, and the first mismatch shows an error and stops.
        /// </summary>
        private bool DataLevelsMatch()
        {
            Dictionary<string, short> fromActiveApps = new Dictionary<string, short>();
            Dictionary<string, short> toActiveApps = new Dictionary<string, short>();

            var apps = this._copySession.DBLinkFrom.GetActiveApp();
            for (int index = 0; index < apps.Count; index++)
            {
                if (apps.Item(index).PgmID == apps.Item(index).Selector)
                {
                    // Add throws if the same PgmID appears twice in one company's list.
                    fromActiveApps.Add(apps.Item(index).PgmID, apps.Item(index).DataLevel);
                }
            }

            var activeApps = this._copySession.DBLinkTo.GetActiveApp();
            for (int index = 0; index < activeApps.Count; index++)
            {
                if (activeApps.Item(index).PgmID == activeApps.Item(index).Selector)
                {
                    toActiveApps.Add(activeApps.Item(index).PgmID, activeApps.Item(index).DataLevel);
                }
            }

            // Releases both COM collections once the maps are built; the maps hold only copied
            // strings and shorts, so the loop below no longer needs them.
            if (Marshal.IsComObject(apps)) Marshal.FinalReleaseComObject(apps);
            if (Marshal.IsComObject(activeApps)) Marshal.FinalReleaseComObject(activeApps);

            foreach (var app in this._applicationsToCopy)
            {
                short iFromDataLevel = -1;
                short iToDataLevel = -1;

                if (fromActiveApps.ContainsKey(app.Selector))
                    iFromDataLevel = fromActiveApps[app.Selector];

                if (toActiveApps.ContainsKey(app.Selector))
                    iToDataLevel = toActiveApps[app.Selector];

                if (iFromDataLevel != iToDataLevel)
                {
                    MessageBox.Show(
                        string.Format(Properties.Resources.ERROR_DATA_LEVELS_MATCH, app.Name, this.lblCopyFrom.Text,
                                      this.cboOrgFrom.Text, this.lblCopyTo.Text, this.cboOrgTo.Text),
                        Properties.Resources.MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks that every selector in each application's Requires list is also being copied.
        /// Missing selectors are shown by display name when the application list knows them, and
        /// otherwise as raw selectors. All gaps go into one warning, and the copy continues only on
        /// Yes, with No as the default.
        /// </summary>
        private bool CheckApplicationDependencies()
        {
            Dictionary<string, CopyApplication> selectorLookUp = new Dictionary<string, CopyApplication>();
            foreach (CopyApplication app in this._applicationsToCopy)
            {
                // Selectors are unique here, because BuildSelectionList adds each selector to the
                // tree only once, so Add cannot meet a duplicate.
                selectorLookUp.Add(app.Selector, app);
            }

            StringBuilder sbMsg = new StringBuilder();
            foreach (CopyApplication copyApp in this._applicationsToCopy)
            {
                // Every copied selector came from _applicationList.Selectors in
                // BuildSelectionList, so Get finds it here.
                ApplicationSelector selector = this._applicationList.Get(copyApp.Selector);
                List<string> iCantFind = new List<string>();
                foreach (string iRequired in selector.Requires)
                {
                    if (!selectorLookUp.ContainsKey(iRequired))
                        iCantFind.Add(iRequired);
                }

                // For example, if A requires B and C and only A and B are checked, the line for A
                // names only C.
                if (iCantFind.Count > 0) // selection in missing some required applications, find out which ones are missing.
                {
                    StringBuilder iRequires = new StringBuilder();
                    foreach (string required in iCantFind)
                    {
                        if (iRequires.Length > 0)
                            iRequires.Append(", ");
                        iRequires.Append(this._applicationList.Get(required) != null ? this._applicationList.Get(required).Name : required);
                    }

                    if (sbMsg.Length > 0) 
                        sbMsg.Append("\n\r\n\r");

                    sbMsg.Append(string.Format(Properties.Resources.MSG_REQUIRES, copyApp.Name, iRequires));
                }
            }

            if (sbMsg.Length > 0)
            {

                sbMsg.Append("\n\r\n\r");
                sbMsg.Append(Properties.Resources.MSG_PROCEED);

                return (MessageBox.Show(sbMsg.ToString(), Properties.Resources.MSG_TITLE_WARNING, MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes);
            }

            return true;
        }

        /// <summary>
        /// Returns true, after showing an error, when no application made it into the copy list.
        /// </summary>
        private bool NothingSelected()
        {
            if (this._applicationsToCopy.Count == 0)
            {
                ViewHelper.DisplayError(Properties.Resources.MSG_NOTHING_TO_COPY);
                return true;
            }

            return false;
        }

        // makes sure the target co doesn't have data already 
        // and warns the user that if they continue, the info will be deleted
        private bool TargetHasTransactions()
        {
            // Scans each selected application's transaction views and stops at the first one that
            // already has data in the target. The return value means abort. Yes to the prompt
            // returns false and the copy continues; No or Cancel returns true. Any exception from
            // the check is shown and also aborts, and at most one prompt appears.
            for (int iApp = 0; iApp < this._applicationsToCopy.Count; iApp++)
            {
                CopyApplication copyingApp = this._applicationsToCopy[iApp];

                foreach (CopyView copyingView in copyingApp.TransactionViews)
                {
                    try
                    {
                        if (ViewHelper.HasTransactions(copyingView, this._copySession))
                        {
                            DialogResult result = MessageBox.Show(string.Format(Properties.Resources.MSG_TRANSACTIONS_EXIST, this.cboOrgFrom.Text, this.cboOrgTo.Text), Properties.Resources.MSG_TITLE_WARNING, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            return (result != DialogResult.Yes);
                        }
                    }
                    catch (Exception exception)
                    {
                        ViewHelper.DisplayException(exception);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs in two passes on the UI thread. The first pass copies each application through
        /// ViewHelper.Copy. The second pass passes each application to
        /// ViewHelper.SetInactiveRecords. Either pass stops before the next application once Cancel
        /// is requested. A failure clears the labels, reports the error and returns, and
        /// btnFinish_Click's finally block then logs out and goes back to the first panel.
        /// </summary>
        private void CopyTheApplications()
        {
            this._bCanceled = false;

            this.progressBarOverall.Minimum = 0;
            // For example, three applications with 10, 5 and 5 commands give 23 steps: one per
            // command plus one per application.
            this.progressBarOverall.Maximum = this._copyCommandsToExecute + this._applicationsToCopy.Count; // need to run all these steps and a step for each application
            this.progressBarOverall.Value = this.progressBarOverall.Minimum;

            for (int iApp = 0; iApp < this._applicationsToCopy.Count; iApp++)
            {
                if (this.Canceled())
                    break;

                CopyApplication thisApp = this._applicationsToCopy[iApp];
                // InactiveViews is emptied before the copy, so anything present in the second pass
                // was gathered after this point.
                thisApp.ClearInactiveRecords();

                ApplicationSelector selector = this._applicationList.Get(thisApp.Selector);

                this.lblProgressApplication.Text = string.Format("{0} {1}", Properties.Resources.MSG_COPYING, selector.Name);

                if (!ViewHelper.Copy(thisApp, this._copySession))
                {
                    this.lblProgressApplication.Text = string.Empty;
                    this.lblProgressViews.Text = string.Empty;
                    ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_COPY_APPLICATION_FAILED, Application.ProductName, selector.Name));
                    return;
                }
            }

            for (int iApp = 0; iApp < this._applicationsToCopy.Count; iApp++) // called after all the regular copying is done since it is easier to simply make all the records inactive afterwards
            {
                if (this.Canceled())
                    break;

                CopyApplication thisApp = this._applicationsToCopy[iApp];

                ApplicationSelector selector = this._applicationList.Get(thisApp.Selector);

                this.lblProgressApplication.Text = String.Format(Properties.Resources.MSG_SETTNG_RECORDS_INACTIVE, selector.Name);

                this.progressBarApplication.Minimum = 0;
                // The application bar's range is the total record count across the inactive views;
                // views with 4 and 6 records give 10.
                this.progressBarApplication.Maximum = 0;
                foreach (string iView in thisApp.InactiveViews.Keys)
                {
                    this.progressBarApplication.Maximum += thisApp.InactiveViews[iView].Count;
                }
                this.progressBarApplication.Value = this.progressBarApplication.Minimum;


                if (ViewHelper.SetInactiveRecords(thisApp, this._copySession))
                {
                    thisApp.ClearInactiveRecords();
                }
                else
                {
                    this.lblProgressApplication.Text = "";
                    this.lblProgressViews.Text = "";
                    ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_COPY_APPLICATION_FAILED, Application.ProductName, selector.Name));
                    return;
                }
            }

            // Reached after both passes finish, or after a cancel. Going back to the first panel
            // runs its handler, which logs the session out and restores the wizard buttons before
            // the result message.
            this._panelIndex = 0;
            DisplayPanel();
            this._copySession.ClearErrors();
            // Reports a cancel whenever the flag is set, even if it was set after the last
            // application had finished.
            ViewHelper.DisplayMessage(this.Canceled() ? string.Format(Properties.Resources.MSG_COPY_APPLICATION_CANCELED, Application.ProductName) : string.Format(Properties.Resources.MSG_COPY_APPLICATION_COMPLETE, Application.ProductName));
        }

        // helper functions to get data from entry assembly

        #region Assembly Attribute Accessors

        // ReSharper disable InconsistentNaming
        private static string AssemblyProduct
        {
            get
            {
                // Reads the attribute from the executing assembly; with no attribute the title
                // becomes an empty string.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                return attributes.Length == 0 ? "" : ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }
        #endregion

        #region licensing

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, including the early closes from Form1_Shown.
            SaveFormState();
        }

        private static string LicenseFilePath
        {
            get
            {
                // The path joins the common application data folder for the company and product
                // names with the file name held in settings.
                CommonApplicationData iCommonAppData = new CommonApplicationData(Application.CompanyName, Application.ProductName);
                return ViewHelper.AppendPath(new[] {iCommonAppData.ApplicationFolderPath, Properties.Settings.Default.LICENSE_FILE});
            }
        }

        /// <summary>
        /// Returns an empty LicenseData when the file is missing, cannot be deserialized, or
        /// deserializes to null. Otherwise it copies only Licensee and LicenseKey from the XML.
        /// </summary>
        private License.LicenseData ReadLicense()
        {
            License.LicenseData data = new License.LicenseData();
            if (File.Exists(LicenseFilePath))
            {
                LicenseFile license = new LicenseFile();
                using (StreamReader sr = new StreamReader(LicenseFilePath))
                {
                    try
                    {
                        XmlSerializer xmlLicFile = new XmlSerializer(license.GetType());
                        license = (LicenseFile)xmlLicFile.Deserialize(sr);
                        if (license != null)
                        {
                            data.Licensee = license.Licensee;
                            data.LicenseKey = license.LicenseKey;
                        }
                    }
                    catch (Exception)
                    {
                        data = new License.LicenseData();
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Serializes the current licensee and key to the license file as XML, replacing its
        /// contents. Any I/O or serialization error is shown and yields false.
        /// </summary>
        private bool SaveLicense()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(LicenseFilePath))
                {
                    LicenseFile license = new LicenseFile();
                    XmlSerializer xmlLicFile = new XmlSerializer(license.GetType());
                    license.Licensee = _licenseData.Licensee;
                    license.LicenseKey = _licenseData.LicenseKey;
                    xmlLicFile.Serialize(sw, license);
                    return true; // spin down the license instance data in an xml file to the folders created above
                }
            }
            catch (Exception ex)
            {
                ViewHelper.DisplayError(String.Format(Properties.Resources.MSG_LICENSE_SAVE_FAILED, Application.ProductName, ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Asks whether to enter a new license after expiry. No returns No, a canceled license
        /// dialog also returns No, and any other dialog result returns Yes. Nothing is saved here.
        /// </summary>
        private DialogResult ExpiredLicensePrompt()
        {
            DialogResult promptResult = MessageBox.Show(string.Format(Properties.Resources.MSG_LICENSE_EXPIRED, Application.ProductName), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (promptResult == DialogResult.No)
            {
                return promptResult;
            }

            License licenseForm = new License(this._licenseData);
            if (licenseForm.ShowDialog(this.Owner) == DialogResult.Cancel)
            {
                return DialogResult.No;
            }

            return DialogResult.Yes;
        }

        /// <summary>
        /// Same flow as ExpiredLicensePrompt, but the message depends on the days left: 0 gives the
        /// expires-today text, 1 the one-day text, and anything else the general text with the
        /// count.
        /// </summary>
        private DialogResult ExpiringLicensePrompt(int iDaysToExpire)
        {
            string strLicenceMsg = "";
            switch (iDaysToExpire)
            {
                case 0: strLicenceMsg = String.Format(Properties.Resources.MSG_LICENSE_EXPIRES_TODAY, Application.ProductName);
                    break;
                case 1: strLicenceMsg = String.Format(Properties.Resources.MSG_LICENSE_EXPIRES_IN_ONE_DAY, Application.ProductName, iDaysToExpire);
                    break;
                default: strLicenceMsg = String.Format(Properties.Resources.MSG_LICENSE_ABOUT_TO_EXPIRE, Application.ProductName, iDaysToExpire);
                    break;

            }
            DialogResult promptResult = MessageBox.Show(strLicenceMsg, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (promptResult == DialogResult.No)
            {
                return promptResult;
            }
            License licenseForm = new License(this._licenseData);
            if (licenseForm.ShowDialog(this.Owner) == DialogResult.Cancel)
            {
                return DialogResult.No;
            }
            return DialogResult.Yes;
        }

        /// <summary>
        /// Shows the license dialog on the current data. OK saves it, and a failed save turns the
        /// result into Cancel. Any other result, such as Cancel or Ignore, is returned unchanged
        /// for Form1_Shown to act on.
        /// </summary>
        private DialogResult GetLicense()
        {
            License licenseForm = new License(this._licenseData);
            DialogResult result = licenseForm.ShowDialog(this.Owner);
            if (result == DialogResult.OK)
            {
                if (!this.SaveLicense())
                {
                    return DialogResult.Cancel;
                }
            }
            return result;
        }

        private DialogResult ProductLicensed()
        {
            // An activated license needs no dialog; otherwise the user goes through the license
            // dialog.
            if (_licenseData.Activated())
            {
                // license is OK
                return DialogResult.OK;
            }

            return this.GetLicense();
        }

        /// <summary>
        /// Handles a license that has already expired. Yes reopens the license dialog. No offers
        /// demo mode, where Yes returns Ignore and No returns Cancel. A license that has not
        /// expired yields OK.
        /// </summary>
        private DialogResult LicenseExpired()
        {
            if (_licenseData.Expired(0))
            {
                DialogResult result = MessageBox.Show(string.Format(Properties.Resources.MSG_LICENSE_EXPIRED, Application.ProductName), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    return this.GetLicense();
                }

                result = MessageBox.Show(string.Format(Properties.Resources.MSG_DEMO_MODE,
                                                       Application.ProductName), Application.ProductName,
                                         MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    return DialogResult.Ignore; // Demo mode process
                }
                else
                {
                    return DialogResult.Cancel;
                }
            }
            return DialogResult.OK;
        }

        private DialogResult LicenseAboutToExpire()
        {
            int iDaysToExpire = 0;

            // Expired fills iDaysToExpire. When it reports false for the 30-day window, OK is
            // returned with no prompt.
            if (!_licenseData.Expired(LICENSE_GRACE_PERIOD, ref iDaysToExpire)) // Grace period of 30 days is hard coded
                return DialogResult.OK;

            // A negative day count is handed to the expired-license flow.
            if (iDaysToExpire < 0)
                return this.LicenseExpired();

            string promptMsg;

            // For example, 12 days left selects the general message with 12 in it; 0 and 1 have
            // their own wording.
            switch (iDaysToExpire)
            {
                case 0:
                    promptMsg = string.Format(Properties.Resources.MSG_LICENSE_EXPIRES_TODAY, Application.ProductName);
                    break;
                case 1:
                    promptMsg = string.Format(Properties.Resources.MSG_LICENSE_EXPIRES_IN_ONE_DAY, Application.ProductName, iDaysToExpire);
                    break;
                default:
                    promptMsg = string.Format(Properties.Resources.MSG_LICENSE_ABOUT_TO_EXPIRE, Application.ProductName, iDaysToExpire);
                    break;
            }

            DialogResult promptResult = MessageBox.Show(promptMsg, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (promptResult == DialogResult.Yes)
                return this.GetLicense();

            // Declining returns Cancel, which Form1_Shown tolerates unless the license has already
            // expired.
            return DialogResult.Cancel;
        }
        #endregion

        /// <summary>
        /// Startup sequence after the form appears: the installation and shared folder checks, then
        /// the license, sign-on, company lists and application list. Each failed step closes the
        /// form and returns, so later steps run only after earlier ones have passed.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            AccpacConfig conf = AccpacConfig.GetInstance();
            if (!conf.IsInstalled)
            {
                ViewHelper.DisplayError(Properties.Resources.MSG_ACCPAC_NOT_INSTALLED);
                this.Close();
                return;
            }

            if (!conf.CanAccessSharedDataDirectory)
            {
                ViewHelper.DisplayError("You do not have access to the Sage 300 shared data folder.");
                this.Close();
                return;
            }

            this._licenseData = ReadLicense();

            DialogResult licensed = ProductLicensed();

            // OK means licensed, and the license is then tested for coming expiry. Ignore from the
            // license dialog means demo mode, flagged by Crippled, which limits the tree to Common
            // Services. Any other result closes the form.
            switch (licensed)
            {
                case DialogResult.OK:
                    switch (LicenseAboutToExpire())
                    {
                        case DialogResult.OK:
                            break; // continue on with the program
                        case DialogResult.Ignore: // Demo mode process
                            this._licenseData.Crippled = true;
                            break;
                        case DialogResult.Cancel:
                            // A Cancel from the expiry prompt closes the program only when the
                            // license has really expired; a license still inside the window keeps
                            // working.
                            if (_licenseData.Expired(0))
                            {
                                this.Close();
                                return;
                            }
                            // this is last time and do not expire yet.  Will try again to register next time product is loaded.
                            break;
                        default:
                            this.Close();
                            return;
                    }
                    break;
                case DialogResult.Ignore: // in demo mode
                    this._licenseData.Crippled = true;
                    break;
                default:
                    this.Close();
                    return;
            }

            // show signon
            Signon signon = new Signon(this._signonData);
            // The dialog is modal, and the outcome is read from _signonData.SignedOn rather than
            // from the dialog result.
            signon.ShowDialog(this.Owner);

            if (this._signonData.SignedOn)
            {
                if (!this.LoadOrgs()) // read list of orgs, if failed, exit
                {
                    ViewHelper.DisplayError(Properties.Resources.MSG_ORGS_TABLE_ERROR);
                    this.Close();
                    return;
                }
                this.LoadCompanyComboBoxes(); // populate Company selections
                // Orgs can exist with none of type Company, which leaves the lists empty.
                if (cboOrgFrom.Items.Count < 1)
                {
                    ViewHelper.DisplayError(Properties.Resources.MSG_NO_ORGS_TO_COPY);
                    this.Close();
                    return;
                }

                // set default "copy from/to" since "copy from/to" is required, only one company is in the system, then don't allow
                this.cboOrgFrom.Text = this.cboOrgFrom.Items[0].ToString();
                // With a single company both combos start on the same item, and Next then refuses
                // to advance because source and target match.
                this.cboOrgTo.Text = this.cboOrgFrom.Items.Count > 1 ? this.cboOrgFrom.Items[1].ToString() : this.cboOrgFrom.Items[0].ToString();

                this.cboOrgFrom.Focus();

                this._applicationList = ViewHelper.LoadApplicationList();
                // Without any known application selector there is nothing to offer, so the form
                // closes.
                if (this._applicationList.Selectors.Count < 1) // this should never happen
                {
                    ViewHelper.DisplayError(Properties.Resources.MSG_NO_APPLICATIONS);
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs both when the first panel is shown and when it is hidden, so leaving or returning
        /// to it logs out any open session. It then sets up company selection: Next and Close are
        /// usable, and Enter triggers Next.
        /// </summary>
        private void panel1_VisibleChanged(object sender, EventArgs e) // logoff session, clean up stuff
        {
            if (this._copySession != null) // first time triggering this will be null
                this._copySession.Logout();

            this.ShowButtons(true);
            this.btnPrevious.Enabled = false;
            this.btnNext.Enabled = true;
            this.btnFinish.Enabled = false;
            this.btnClose.Enabled = true;
            this.btnSelectAll.Visible = false;
            this.btnSelectNone.Visible = false;

            this.AcceptButton = this.btnNext;
            this.menuStrip1.Enabled = true;
        }

        private string GetFromOrgId()
        {
            // Looks up the OrgID by the combo's selected index. A selection is required, since -1
            // is not a key in _orgIdsList.
            return this._orgIdsList[this.cboOrgFrom.SelectedIndex];
        }

        private string GetToOrgId()
        {
            // Uses the map built for cboOrgFrom, which holds here because both combos hold
            // identical item lists.
            return this._orgIdsList[this.cboOrgTo.SelectedIndex];
        }

        /// <summary>
        /// Cancel is visible exactly when the wizard buttons are hidden, and it sits where Close
        /// sits. FormClosing uses Cancel's visibility to tell that a copy is running.
        /// </summary>
        private void ShowButtons(bool bVisible)
        {
            this.btnPrevious.Visible = bVisible;
            this.btnNext.Visible = bVisible;
            this.btnFinish.Visible = bVisible;
            this.btnClose.Visible = bVisible;
            this.btnCancel.Visible = !bVisible;
        }

        /// <summary>
        /// Runs on show and on hide. All buttons are disabled and the wait cursor set first, so the
        /// user cannot act during login and tree loading. When the panel is shown, a new session
        /// logs in to both companies. The target is then checked in order: Common Services active,
        /// Common Services supported, audit logging off, currencies compatible. Any failure returns
        /// to the first panel, logging out first except after a failed login.
        /// </summary>
        private void panel2_VisibleChanged(object sender, EventArgs e)
        {
            this.ShowButtons(true);
            this.btnPrevious.Enabled = false;
            this.btnNext.Enabled = false;
            this.btnFinish.Enabled = false;
            this.btnClose.Enabled = false;
            this.btnSelectAll.Enabled = false;
            this.btnSelectNone.Enabled = false;

            this.btnSelectAll.Visible = true;
            this.btnSelectNone.Visible = true;

            Application.DoEvents();
            Cursor.Current = Cursors.WaitCursor;

            if (this.panel2.Visible)
            {
                // The progress bars, the view label and the Canceled delegate are handed to the
                // session here; the copy later reports progress and checks for cancel through
                // them.
                this._copySession = new CopySession(this.progressBarOverall, this.progressBarApplication, this.lblProgressViews, this.Canceled);
                if (!this._copySession.Login(this.GetFromOrgId(), this.GetToOrgId(), this._signonData.UserId, this._signonData.Password))
                {
                    Cursor.Current = Cursors.Default;
                    this._panelIndex = 0;
                    this.DisplayPanel();
                    return;
                }

                if (!this.CommonServicesActive())
                {
                    this._copySession.Logout();
                    Cursor.Current = Cursors.Default;
                    ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_NO_APPLICATIONS_ACTIVE, this.cboOrgTo.Text));
                    this._panelIndex = 0;
                    this.DisplayPanel();
                    return;
                }

                if (!this.CommonServicesSupported())
                {
                    this._copySession.Logout();
                    Cursor.Current = Cursors.Default;
                    ViewHelper.DisplayError(Properties.Resources.MSG_VERSION_NOT_SUPPORTED);
                    this._panelIndex = 0;
                    this.DisplayPanel();
                    return;
                }

                // Demo mode only informs the user here; the restriction itself is applied while
                // building the tree.
                if (this._licenseData.Crippled) // already over 30 days, demo mode
                {
                    MessageBox.Show(string.Format(Properties.Resources.MSG_DEMO_MODE_CS_ONLY, Application.ProductName), Properties.Resources.MSG_TITLE_INFORMATION, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                if (this.AuditLoggerActive())
                {
                    this._copySession.Logout();
                    Cursor.Current = Cursors.Default;
                    ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_AUDIT_LOGGER_ACTIVE, this.cboOrgTo.Text));
                    this._panelIndex = 0;
                    this.DisplayPanel();
                    return;
                }

                if (!this.CurrencyMatches())
                {
                    this._copySession.Logout();
                    Cursor.Current = Cursors.Default;
                    this._panelIndex = 0;
                    this.DisplayPanel();
                    return;
                }

                this.BuildSelectionList();

                this.treeApplicationList.Visible = true;
                this.btnPrevious.Enabled = true;
                this.btnNext.Enabled = false;
                this.btnFinish.Enabled = true;
                this.btnClose.Enabled = true;
                this.btnSelectAll.Enabled = true;
                this.btnSelectNone.Enabled = true;

                // Once the tree is filled, Enter triggers Finish instead of Next.
                this.AcceptButton = this.btnFinish;
                this.menuStrip1.Enabled = true;
            }
            else
            {
                // The tree is hidden with the panel and becomes visible again only after
                // BuildSelectionList refills it.
                this.treeApplicationList.Visible = false;
            }
            Cursor.Current = Cursors.Default;
        }

        private bool CommonServicesActive()
        {
            // Common Services counts as active when GetApp finds selector "CS" on the target.
            return GetApp(this._copySession.DBLinkTo, "CS") != null;
        }

        private bool CommonServicesSupported()
        {
            AccpacApplication cs = GetApp(this._copySession.DBLinkTo, "CS");
            // Besides being active, the target's CS needs an application XML definition that
            // ViewHelper can find.
            return cs != null && ViewHelper.ApplicationXMLExists(cs);
        }

        private bool AuditLoggerActive()
        {
            // An active "AU" application on the target blocks the copy; the caller reports it.
            return GetApp(this._copySession.DBLinkTo, "AU") != null;
        }

        /// <summary>
        /// Runs on show and on hide. It resets the progress display, hides the wizard buttons,
        /// shows Cancel and disables the menu. When the form later returns to the first panel,
        /// panel1's handler runs after this one and restores the buttons and menu.
        /// </summary>
        private void panel3_VisibleChanged(object sender, EventArgs e)
        {
            this.lblProgressApplication.Text = string.Empty;
            this.progressBarOverall.Value = 0;
            this.lblProgressViews.Text = string.Empty;
            this.progressBarApplication.Value = 0;
            this.btnSelectAll.Visible = false;
            this.btnSelectNone.Visible = false;

            this.ShowButtons(false);
            this.menuStrip1.Enabled = false;
        }

        // open a given application database, then look for a certain selector within that application database
        private static AccpacApplication GetApp(IAccpacDBLink dbLink, string selector)
        {
            // Walks one company's active application list and returns the first entry that is
            // installed, has a non-empty version, and whose Selector and PgmID both equal the
            // requested selector, ignoring case. Returns null when no entry matches.
            for (int index = 0; index < dbLink.GetActiveApp().Count; index++)
            {
                AccpacApplication curAppl = dbLink.GetActiveApp().Item(index);
                if (curAppl != null && !string.IsNullOrEmpty(curAppl.Selector) && !string.IsNullOrEmpty(curAppl.PgmID) &&
                    !string.IsNullOrEmpty(curAppl.PgmVer) && curAppl.IsInstalled &&
                    curAppl.Selector.Equals(selector, StringComparison.CurrentCultureIgnoreCase) &&
                    curAppl.PgmID.Equals(selector, StringComparison.CurrentCultureIgnoreCase))

                {
                    return curAppl;
                }
            }
            return null;
        }

        /// <summary>
        /// Offers an application only when it exists in both companies with the same selector,
        /// program ID and version, has an XML definition, loads through ViewHelper and is installed
        /// on the target; in demo mode only CS passes. Each application's options appear as child
        /// nodes, and default check states come from the application list and the option
        /// definitions.
        /// </summary>
        private void BuildSelectionList()
        {
            this.treeApplicationList.Nodes.Clear(); // clear out anything that was done at a previous time since the items shown are based on the selected login information.
            Application.DoEvents();

            this._accpacApplications = new Dictionary<string, AccpacApplication>();
            foreach (ApplicationSelector selector in this._applicationList.Selectors)
            {
                AccpacApplication appFrom = GetApp(this._copySession.DBLinkFrom, selector.Selector);
                if (appFrom != null)
                {
                    AccpacApplication appTo = GetApp(this._copySession.DBLinkTo, selector.Selector);
                    if (appTo != null)
                    {
                        // For example, the same selector on both sides with versions that differ
                        // is skipped entirely; the ContainsKey test keeps any selector from being
                        // added twice.
                        if (appFrom.Selector.Equals(appTo.Selector) && appFrom.PgmID.Equals(appTo.PgmID) && appFrom.PgmVer.Equals(appTo.PgmVer) && !this._accpacApplications.ContainsKey(selector.Selector) && ViewHelper.ApplicationXMLExists(appTo))
                        {
                            if (_licenseData.Crippled && !appTo.Selector.Equals("CS")) // demo mode only offers Common Services
                                continue; // skip this app


                            CopyApplication app = ViewHelper.LoadApplication(appTo);
                            if (app != null)
                            {
                                if (ViewHelper.ApplicationInstalled(appTo))
                                {
                                    this._accpacApplications.Add(selector.Selector, appTo);
                                    TreeNode parent = new TreeNode
                                                          {
                                                              Name = selector.Selector,
                                                              Text = $"{app.Name} ({appTo.PgmVer})",
                                                              Checked = (selector.Checked == CheckState.Checked)
                                                          };

                                    this.treeApplicationList.Nodes.Add(parent);

                                    foreach (ApplicationOption option in app.Options)
                                    {
                                        bool bAddOption;
                                        if (!string.IsNullOrEmpty(option.License))
                                        {
                                            // An option tied to a license appears only if the
                                            // target session reports LICENSE_OK for it; options
                                            // without a license are always listed.
                                            bAddOption = this._copySession.DBLinkTo.Session.LicenseStatus(option.License, "") == tagLicenseStatus.LICENSE_OK;
                                        }
                                        else
                                        {
                                            bAddOption = true;
                                        }
                                        if (bAddOption)
                                        {
                                            TreeNode child = new TreeNode
                                                                 {
                                                                     Name = option.Name,
                                                                     Text = option.Description,
                                                                     Checked = (option.Checked == CheckState.Checked)
                                                                 };

                                            parent.Nodes.Add(child);
                                        }
                                    }

                                    // DoEvents after each application lets the tree repaint while
                                    // the rest of the list is still loading.
                                    Application.DoEvents();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Only the first panel enables Next. Advancing is refused while the same company is
            // chosen on both sides, comparing OrgIDs rather than display text.
            if (this._panelIndex >= _panels.Length)
                return;

            if (this.GetFromOrgId().Equals(this.GetToOrgId()))
            {
                ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_SOURCE_AND_TARGET_SAME, this.lblCopyFrom.Text, this.lblCopyTo.Text));
                return;
            }

            this._panelIndex++;
            this.DisplayPanel();
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            if (this._panelIndex <= 0)
                return;

            // Moving back from the tree shows the first panel, whose handler logs the session out.
            this._panelIndex--;
            this.DisplayPanel();
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            // Builds the copy list and runs the checks in order. The first three failures keep the
            // session and stay on the tree, so the user can change the selection. Declining the
            // transactions prompt or the final warning, any exception, and the end of the copy all
            // log out and return to the first panel through the finally block.
            bool bCloseSession = true;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.BuildApplicationCopyList();

                if (this.NothingSelected())
                {
                    bCloseSession = false;
                    return;
                }

                if (!this.DataLevelsMatch())
                {
                    bCloseSession = false;
                    return;
                }

                if (!this.CheckApplicationDependencies())
                {
                    bCloseSession = false;
                    return;
                }

                if (this.TargetHasTransactions())
                    return;

                if (!WarnAboutPassingDIC())
                    return;

                // Shows the progress panel before copying, so its handler swaps in Cancel and
                // disables the menu for the run.
                this._panelIndex++;
                this.DisplayPanel();
                this.CopyTheApplications();
            }
            catch (Exception exception)
            {
                ViewHelper.DisplayException(exception);
            }
            finally
            {
                if (bCloseSession)
                {
                    this._copySession.Logout();
                    this._panelIndex = 0;
                    this.DisplayPanel();
                }
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only sets a flag, which the copy loops and the session see through Canceled. Because
            // the copy runs on the UI thread, this click is handled only when the message loop
            // gets to run during the copy.
            this._bCanceled = true;
        }

        private bool Canceled()
        {
            return this._bCanceled;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.btnClose_Click(sender, e);
        }

        private void licenseInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Edits the current license data; only an OK result writes the file.
            License licenseForm = new License(this._licenseData);
            if (licenseForm.ShowDialog(this.Owner) == DialogResult.OK)
                SaveLicense();
        }

        private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the guide from a path relative to the startup folder, using the shell's
            // default handler. A Win32Exception from the launch gets its own message naming the
            // menu text, and a missing file is reported with its full path.
            string iUserGuideLocation = Path.Combine(Application.StartupPath, Properties.Settings.Default.PathUserGuide);
            if (File.Exists(iUserGuideLocation))
            {
                try
                {
                    System.Diagnostics.Process.Start(iUserGuideLocation);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_ADOBE_ACROBAT_NOT_INSTALLED, this.userGuideToolStripMenuItem.Text));
                }
                catch (Exception exception)
                {
                    ViewHelper.DisplayException(exception);
                }
            }
            else
            {
                ViewHelper.DisplayError(String.Format(Properties.Resources.MSG_FILE_DOES_NOT_EXIST, iUserGuideLocation));
            }

        }

        private void lansaTraSoftwareIncHomePageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the address held in settings through the shell; a launch failure reports
                // the address and the error text.
                System.Diagnostics.Process.Start(Properties.Settings.Default.URLLansaTra);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_CANNOT_LAUNCH_WEB_PAGE, Properties.Settings.Default.URLLansaTra, ex.Message));
            }
            catch (Exception exception)
            {
                ViewHelper.DisplayException(exception);
            }
        }

        /// <summary>
        /// Sets both tree levels: each application node and its option nodes.
        /// </summary>
        private void SetNodeCheckBoxes(bool bChecked)
        {
            foreach (TreeNode iComponent in this.treeApplicationList.Nodes)
            {
                iComponent.Checked = bChecked;
                foreach (TreeNode iOption in iComponent.Nodes)
                {
                    iOption.Checked = bChecked;
                }
            }
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            this.SetNodeCheckBoxes(true);
        }

        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            this.SetNodeCheckBoxes(false);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While a copy runs, closing is refused and turned into a cancel request; the user can
            // close once the copy stops.
            if (this.btnCancel.Visible) // stop from closing.  Cancel the running operation before closing the program out
            {
                this._bCanceled = true;
                e.Cancel = true;
            }
        }

        private static bool WarnAboutPassingDIC()
        {
            // The copy goes ahead only on Yes; No and Cancel both stop it.
            return MessageBox.Show(Properties.Resources.MSG_MUST_PASS_DIC, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The update dialog receives the build date from Helper.
            CheckForUpdates upd = new CheckForUpdates(Helper.BuildDate);
            upd.ShowDialog();
        }
    }
}
