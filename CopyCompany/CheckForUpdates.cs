using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

using CopyCompany.Properties;

namespace CopyCompany
{
	/// <summary>
	/// Check for Updates dialog: reads the latest release (version and date) from the address in
	/// settings and compares its date with the build date of this program.
	/// </summary>
	public partial class CheckForUpdates : Form
	{
		/// <summary>
		/// Date format of the release date in the latest release notice.
		/// </summary>
		private const string RELEASE_DATE_FORMAT = "yyyy-MM-dd";

		/// <summary>
		/// Milliseconds to wait for the address to answer.
		/// </summary>
		private const int READ_TIMEOUT = 15000;

		/// <summary>
		/// Build date of this program.
		/// </summary>
		private readonly DateTime _buildDate;

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="buildDate">Build date of this program</param>
		public CheckForUpdates(DateTime buildDate)
		{
			this.InitializeComponent();

			this._buildDate = buildDate;
			this.linkLatestFeatures.Text = "The Latest " + Helper.AssemblyTitle + " Features";
			this.linkLatestFeatures.Visible = false;
		}

		/// <summary>
		/// Reads the latest release notice from the address and shows the result. The notice is
		/// XML: &lt;LatestRelease&gt;&lt;Version&gt;..&lt;/Version&gt;&lt;ReleaseDate&gt;yyyy-MM-dd&lt;/ReleaseDate&gt;&lt;/LatestRelease&gt;.
		/// </summary>
		/// <param name="address">Address of the notice (http, https or file URL)</param>
		internal void CheckAddress(string address)
		{
			this.linkLatestFeatures.Visible = false;
			try
			{
				var request = WebRequest.Create(address);
				request.Timeout = READ_TIMEOUT;
				var document = new XmlDocument();
				using (var response = request.GetResponse())
				using (var stream = response.GetResponseStream())
				{
					document.Load(stream);
				}

				var version = document.SelectSingleNode("/LatestRelease/Version");
				var releaseDate = document.SelectSingleNode("/LatestRelease/ReleaseDate");
				if (version == null || releaseDate == null)
				{
					throw new FormatException(String.Format(Resources.MSG_UPDATE_NOTICE_INVALID, address));
				}
				var dateRelease = DateTime.ParseExact(releaseDate.InnerText.Trim(), RELEASE_DATE_FORMAT, CultureInfo.InvariantCulture);

				if (dateRelease.Date > this._buildDate.Date)
				{
					this.lblMessage.Text = String.Format(Resources.MSG_UPDATE_AVAILABLE, Helper.AssemblyProduct, version.InnerText.Trim(), dateRelease, this._buildDate);
					this.linkLatestFeatures.Visible = true;
				}
				else
				{
					this.lblMessage.Text = String.Format(Resources.MSG_UPDATE_CURRENT, Helper.AssemblyProduct, version.InnerText.Trim(), dateRelease, this._buildDate);
				}
			}
			catch (Exception ex) when (ex is WebException || ex is IOException || ex is UnauthorizedAccessException ||
									   ex is NotSupportedException || ex is XmlException || ex is FormatException)
			{
				// Unreachable address, unknown scheme, or a notice that is not the expected XML
				this.lblMessage.Text = String.Format(Resources.MSG_UPDATE_CHECK_FAILED, address, ex.Message);
			}
		}

		/// <summary>
		/// The check runs once the dialog shows, so the dialog is visible while the address is read.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CheckForUpdates_Shown(object sender, EventArgs e)
		{
			this.Refresh();
			this.Cursor = Cursors.WaitCursor;
			try
			{
				this.CheckAddress(Settings.Default.URLCheckForUpdates);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void linkLatestFeatures_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(Settings.Default.URLLatestFeatures);
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				ViewHelper.DisplayError(String.Format(Resources.MSG_CANNOT_LAUNCH_WEB_PAGE, Settings.Default.URLLatestFeatures, ex.Message));
			}
			catch (Exception exception)
			{
				ViewHelper.DisplayException(exception);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
