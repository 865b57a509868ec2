using System;
using System.IO;

namespace CopyCompany
{
	/// <summary>
	/// Folder of this program under the common application data folder
	/// (&lt;common application data&gt;\company\product), shared by every user of the machine.
	/// </summary>
	internal class CommonApplicationData
	{
		#region Constructors

		/// <summary>
		/// Names the folder and creates it when it is missing.
		/// </summary>
		/// <param name="companyFolder">Company name, the first folder level</param>
		/// <param name="applicationFolder">Product name, the second folder level</param>
		public CommonApplicationData(string companyFolder, string applicationFolder)
		{
			this._companyFolder = companyFolder;
			this._applicationFolder = applicationFolder;
			this.CreateFolders();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Full path of the program's folder.
		/// </summary>
		public string ApplicationFolderPath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), this._companyFolder, this._applicationFolder);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates the folders when missing. A folder that cannot be created is left missing: the
		/// file written into it then fails and reports the error where it is written.
		/// </summary>
		private void CreateFolders()
		{
			try
			{
				if (!Directory.Exists(this.ApplicationFolderPath))
				{
					Directory.CreateDirectory(this.ApplicationFolderPath);
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		#endregion

		#region Fields

		private readonly string _companyFolder;
		private readonly string _applicationFolder;

		#endregion
	}
}
