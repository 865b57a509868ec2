using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

using LansaTra.AccpacAPI;

using CopyCompany.Properties;

namespace CopyCompany
{
	/// <summary>
	/// License Dialog Class
	/// </summary>
	public partial class License : Form
	{
		/// <summary>
		/// The product code for this software.
		/// </summary>
		private const string PRODUCT_CODE = "100002";

		/// <summary>
		/// Date format used in the license key.
		/// </summary>
		private const string ACCPAC_DATE_FORMAT = "yyyyMMdd";

		/// <summary>
		/// License information shown and edited by this dialog.
		/// </summary>
		internal LicenseData _LicenseData;

		/// <summary>
		/// Class constructor
		/// </summary>
		public License()
		{
			// Designer-only path that leaves _LicenseData null; btnOK_Click dereferences it, so
			// only the other constructor supports OK.
			InitializeComponent();
		}

		public License(LicenseData licenseData)
		{
			InitializeComponent();

			// Display product and version
			groProduct.Text = Helper.AssemblyProduct;
			lblBuildNumber.Text = Helper.BuildNumber;
			linkLatestFeatures.Text = @"The Latest " + Helper.AssemblyTitle + @" Features";
			lblCopyright.Text = Helper.AssemblyCopyright;

			// Supporting information
			var accpac = AccpacConfig.GetInstance();
			// When AccpacConfig reports no install, these fields stay empty and License_Shown
			// closes the dialog.
			if (accpac.IsInstalled)
			{
				txtSystemManagerVersion.Text = accpac.GetVersionString("ENG");
				txtClientID.Text = accpac.ClientID;
				txtCompany.Text = accpac.ClientName;
			}

			// License Data
			_LicenseData = licenseData;

			txtLicensee.Text = _LicenseData.Licensee;
			// A key bound to this client's ID and company name ignores the stored licensee, so the
			// field shows the company and is locked.
			if (_LicenseData.ActiveNewMethod)
			{
				// New Method licensed on this client with this serial #
				// Set the licensee to be the company
				txtLicensee.Text = txtCompany.Text;
				txtLicensee.ReadOnly = true;
				txtLicensee.BackColor = txtClientID.BackColor;
				txtLicensee.TabStop = false;
				if (txtLicensee.Enabled)
				{
					txtLicensee.Focus();
				}
			}
			else if (String.IsNullOrEmpty(txtLicensee.Text))
			{
				// Otherwise a blank licensee defaults to the company name.
				txtLicensee.Text = txtCompany.Text;
			}

			txtActivationCode.Text = _LicenseData.FormattedLicenseKey;
			dateExpiry.Value = _LicenseData.DateExpired;
		}

		/// <summary>
		/// Handle OK button clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Kept so that a rejected key leaves the caller's LicenseData as it was.
			var sOldLicensee = _LicenseData.Licensee;
			var sOldLicenseKey = _LicenseData.LicenseKey;

			// New activation code activation
			_LicenseData.Licensee = txtLicensee.Text;
			_LicenseData.LicenseKey = txtActivationCode.Text;
			if (!_LicenseData.Activated())
			{
				// Check for possible cross license activation attempt
				var licenseToCheck = new LicenseData
				{
					Licensee = _LicenseData.Licensee,
					LicenseKey = _LicenseData.LicenseKey
				};
				// The fresh instance also accepts the key's own product code; if it then
				// validates, the key is genuine but for a different product.
				licenseToCheck.AddProductCode(_LicenseData.ProductCode);
				var sMessage = licenseToCheck.Activated() ? 
										String.Format(Resources.MSG_LICENSE_KEY_FOR_ANOTHER_PRODUCT, Application.ProductName) : 
										String.Format(Resources.MSG_INVALID_LICENSE_KEY, Application.ProductName);
				MessageBox.Show(sMessage, Resources.MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				_LicenseData.Licensee = sOldLicensee;
				_LicenseData.LicenseKey = sOldLicenseKey;
			}
			else if (_LicenseData.Expired(0))
			{
				// No grace period here, so the expiry day itself is still accepted.
				MessageBox.Show(String.Format(Resources.MSG_LICENSE_KEY_EXPIRED, Application.ProductName), Resources.MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				_LicenseData.Licensee = sOldLicensee;
				_LicenseData.LicenseKey = sOldLicenseKey;
			}
			else	//	New activation
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Handle Cancel button clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Handle purchase button clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnPurchase_Click(object sender, EventArgs e)
		{
			Process.Start(Settings.Default.URLPurchase);
		}

		/// <summary>
		/// Initiate form text
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void License_Load(object sender, EventArgs e)
		{
			Text = String.Format(Resources.TITLE_LICENSE_FORM, Helper.AssemblyProduct);
		}

		private void txtActivationCode_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Previews the expiry while typing by reading the 8 characters after the product
				// code and serial. A key that is too short or has no valid yyyyMMdd date lands in
				// the catch and shows today.
				string sDate = txtActivationCode.Text.Replace("-", "").Substring(LicenseData.EXPIRY_DATE_OFFSET, LicenseData.EXPIRY_DATE_LENGTH);
				dateExpiry.Value = DateTime.ParseExact(sDate, ACCPAC_DATE_FORMAT, CultureInfo.InvariantCulture);
			}
			catch
			{
				dateExpiry.Value = DateTime.Now;
			}
		}

		private void txtActivationCode_Validating(object sender, CancelEventArgs e)
		{
			// LicenseKey strips only dashes, so surrounding spaces must be removed here.
			txtActivationCode.Text = txtActivationCode.Text.Trim();
		}

		/// <summary>
		/// Application current date without time.
		/// </summary>
		/// <returns>Date object.</returns>
		private static DateTime CurrentDateTime()
		{
			// Midnight today, so date differences count whole days.
			return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
		}

		private void License_Shown(object sender, EventArgs e)
		{
			var accpac = AccpacConfig.GetInstance();
			if (!accpac.IsInstalled)
			{
				MessageBox.Show(String.Format(Resources.MSG_ACCPAC_NOT_INSTALLED, Application.ProductName), Resources.MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				Close();
			}
		}

		private void linkLatestFeatures_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(Settings.Default.URLLatestFeatures);
		}

		private void linkCompany_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(Settings.Default.URLLansaTra);
		}

		#region Class LicenseData

		/// <summary>
		/// Store license information as well as exposing convenience methods for checking the validity of that information.
		/// </summary>
		public class LicenseData
		{
			/// <summary>
			/// The product codes accepted by this license.
			/// </summary>
			private readonly Dictionary<string, string> _dProductCodes = new Dictionary<string, string>();

			public LicenseData()
			{
				// Fixed at construction; an instance kept past midnight still compares against
				// this date.
				_today = CurrentDateTime();
				_sActivationCode = string.Empty;
				// The product's own code is always accepted.
				_dProductCodes.Add(PRODUCT_CODE, PRODUCT_CODE);
			}

			public bool Crippled { get; set; }

			public void AddProductCode(string sProductCode)
			{
				// Blank codes and duplicates are ignored.
				if (String.IsNullOrWhiteSpace(sProductCode))
				{
					return;
				}
				if (!_dProductCodes.ContainsKey(sProductCode))
				{
					_dProductCodes.Add(sProductCode, sProductCode);
				}
			}

			/// <summary>
			/// Check with New License manager for this client
			/// </summary>
			public bool ActiveNewMethod
			{
				get
				{
					var accpac = AccpacConfig.GetInstance();
					// Key parts are null when the key is shorter than their offset plus length.
					if (String.IsNullOrEmpty(accpac.ClientID) ||
						String.IsNullOrEmpty(accpac.ClientName) ||
						ProductCode == null ||
						SerialNumber == null ||
						ExpiryDate == null ||
						UnlockingCode == null)
					{
						return false;
					}
					if (LicenseKey.Length == 0)
					{
						return false;
					}
					if (!_dProductCodes.ContainsKey(ProductCode))
					{
						return false;
					}
					// Binds the key to this client's ID plus name instead of the licensee text.
					var sUnlockingCode = DeSalinate(HashItLong(accpac.ClientID + accpac.ClientName, ProductCode, SerialNumber, ExpiryDate));
					var sKey = DeSalinate(UnlockingCode);
					return sUnlockingCode.Equals(sKey);
				}
			}

			/// <summary>
			/// Original License manager
			/// </summary>
			public bool ActiveOldMethod
			{
				get
				{
					if (Licensee == null || ProductCode == null || SerialNumber == null || ExpiryDate == null || UnlockingCode == null)
					{
						return false;
					}
					if (Licensee.Length == 0 || LicenseKey.Length == 0)
					{
						return false;
					}
					if (!_dProductCodes.ContainsKey(ProductCode))
					{
						return false;
					}
					// Same check as ActiveNewMethod but keyed on the licensee name.
					var sUnlockingCode = DeSalinate(HashItLong(Licensee, ProductCode, SerialNumber, ExpiryDate));
					var sKey = DeSalinate(UnlockingCode);
					return sUnlockingCode.Equals(sKey);
				}
			}

			/// <summary>
			/// Check for both methods
			/// </summary>
			/// <returns></returns>
			public bool Activated()
			{
				return (ActiveNewMethod || ActiveOldMethod);
			}

			/// <summary>
			/// Check if license is expired
			/// </summary>
			/// <param name="iDays">Allow grace period</param>
			/// <returns>True = expired</returns>
			public bool Expired(int iDays)
			{
				// yyyyMMdd digit strings compare in date order. With a positive grace the expiry
				// day counts as expired; with zero or less it is still valid. A null ExpiryDate
				// compares below any string, so it reads as expired.
				return (iDays > 0) ? (_today.AddDays(iDays).ToString(ACCPAC_DATE_FORMAT).CompareTo(ExpiryDate) >= 0) : 
									 (_today.AddDays(iDays).ToString(ACCPAC_DATE_FORMAT).CompareTo(ExpiryDate) > 0);
			}

			/// <summary>
			/// Check if license is expired
			/// </summary>
			/// <param name="iDays">Allow grace period</param>
			/// <param name="iDaysToExpire">Days to expiry</param>
			/// <returns>True = expired, false = not expired</returns>
			public bool Expired(int iDays, ref int iDaysToExpire)
			{
				var ts = DateExpired - _today;
				// An expiry in the past reports 0 days, never a negative count; the result still
				// comes from Expired(iDays).
				iDaysToExpire = (ts.Days > 0) ? ts.Days : 0;
				return Expired(iDays);
			}

			/// <summary>
			/// Expired date object
			/// </summary>
			public DateTime DateExpired
			{
				get
				{
					try
					{
						return DateTime.ParseExact(ExpiryDate, ACCPAC_DATE_FORMAT, CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						// A missing or unparsable expiry shows as today.
						return _today;
					}
				}
			}

			public string Licensee { get; set; }

			public string ProductCode
			{
				get
				{
					try
					{
						// Layout without dashes: product 6 characters at 0, serial 6 at 6, expiry
						// 8 at 12, unlocking code 32 at 20, 52 in all. A part beyond the key's end
						// returns null.
						return LicenseKey.Substring(PRODUCT_CODE_OFFSET, PRODUCT_CODE_LENGTH);
					}
					catch (Exception)
					{
						return null;
					}
				}
			}

			public string SerialNumber
			{
				get
				{
					try
					{
						return LicenseKey.Substring(SERIAL_NUMBER_OFFSET, SERIAL_NUMBER_LENGTH);
					}
					catch (Exception)
					{
						return null;
					}
				}
			}

			private string ExpiryDate
			{
				get
				{
					try
					{
						return LicenseKey.Substring(EXPIRY_DATE_OFFSET, EXPIRY_DATE_LENGTH);
					}
					catch (Exception)
					{
						return null;
					}
				}
			}

			private string UnlockingCode
			{
				get
				{
					try
					{
						return LicenseKey.Substring(UNLOCKING_CODE_OFFSET, UNLOCKING_CODE_LENGTH);
					}
					catch (Exception)
					{
						return null;
					}
				}
			}

			public string LicenseKey
			{
				get
				{
					return _sActivationCode;
				}
				set
				{
					// The value must not be null. Dashes are dropped so the offsets apply to the
					// bare key.
					_sActivationCode = value.Replace("-", "");
				}
			}

			public string FormattedLicenseKey
			{
				get
				{
					// Keys shorter than 52 characters show as empty; characters past 52 are not
					// shown.
					return (LicenseKey.Length >= LICENSE_KEY_LENGTH) ? 
							String.Format("{0}-{1}-{2}-{3}", ProductCode, SerialNumber, ExpiryDate, UnlockingCode) :
							string.Empty;
				}
			}

			/// <summary>
			/// Calculate Hash String
			/// </summary>
			/// <param name="s">String to hash</param>
			/// <returns>Hash string</returns>
			private static string GetHash(string s)
			{
				// Each character multiplies the hash by 8 and adds its code. Subtracting 10^15
				// until below 10^16 keeps the hash at exactly 16 digits, and 8×10^16 plus a char
				// code still fits in a long.
				const long iSixteen = 1678540739916801;
				long hash = iSixteen;
				foreach (char c in s.ToCharArray())
				{
					var value = (long)c;
					hash <<= 3;
					hash += value;
					while (hash >= TEN_TO_16)
					{
						hash -= TEN_TO_15;
					}
				}

				// Return long hash as string
				return Convert.ToString(hash);
			}

			/// <summary>
			/// Salt string
			/// </summary>
			/// <returns>Salt string</returns>
			private static string GetSalt()
			{
				// Ticks mod 10^8 times 9369319 stays below 9.4×10^14, so adding the initial value
				// always gives 16 digits, the same length as the hash.
				const long INITIAL_VALUE = 1678540739916801;
				const long SEVEN = 9369319;

				// Return long hash as string
				return Convert.ToString(((DateTime.Now.Ticks % TEN_TO_8) * SEVEN) + INITIAL_VALUE);
			}

			/// <summary>
			/// Remove every second character from a string.
			/// </summary>
			/// <param name="s">The input string.</param>
			/// <returns>The output string with every second character removed.</returns>
			private static string DeSalinate(string s)
			{
				char[] charArray = s.ToCharArray();
				var sOutput = string.Empty;
				// Keeps indexes 0, 2, 4 and so on; a 32-character interleaved string yields its 16
				// hash digits.
				for (var i = 0; i < charArray.Length; i += 2)
				{
					char c = charArray[i];
					sOutput += c.ToString(CultureInfo.InvariantCulture);
				}
				return sOutput;
			}

			/// <summary>
			/// Salt and hash string
			/// </summary>
			/// <param name="sName">Licensee name</param>
			/// <param name="sItem">Product code</param>
			/// <param name="sSerial">Serial number</param>
			/// <param name="sExpiry">Expiry date string 'yyyyMMdd'</param>
			/// <returns>Salt-hashed string</returns>
			private static string HashItLong(string sName, string sItem, string sSerial, string sExpiry)
			{
				// Output alternates hash and salt digits, 32 characters with the hash at even
				// indexes. DeSalinate drops the salt, so the time-based salt never affects a
				// comparison.
				char[] hashCharArray = GetHash(String.Format("{0}{1}{2}{3}", sName, sItem, sSerial, sExpiry)).ToCharArray();
				char[] saltCharArray = GetSalt().ToCharArray();
				var sOutput = string.Empty;
				for (var i = 0; i < hashCharArray.Length; i++)
				{
					char c = hashCharArray[i];
					sOutput += c.ToString(CultureInfo.InvariantCulture);

					// Safe to index because the salt is 16 digits, as long as the hash.
					c = saltCharArray[i];
					sOutput += c.ToString(CultureInfo.InvariantCulture);
				}
				return sOutput;
			}

			/// <summary>
			/// Product code offset in license key
			/// </summary>
			public const int PRODUCT_CODE_OFFSET = 0;
			public const int PRODUCT_CODE_LENGTH = 6;

			/// <summary>
			/// Serial number offset in license key
			/// </summary>
			public const int SERIAL_NUMBER_OFFSET = PRODUCT_CODE_OFFSET + PRODUCT_CODE_LENGTH;
			public const int SERIAL_NUMBER_LENGTH = 6;

			/// <summary>
			/// Expiry date offset in license key
			/// </summary>
			public const int EXPIRY_DATE_OFFSET = SERIAL_NUMBER_OFFSET + SERIAL_NUMBER_LENGTH;
			public const int EXPIRY_DATE_LENGTH = 8;

			/// <summary>
			/// Unlocking code offset in license key
			/// </summary>
			public const int UNLOCKING_CODE_OFFSET = EXPIRY_DATE_OFFSET + EXPIRY_DATE_LENGTH;
			public const int UNLOCKING_CODE_LENGTH = 32;

			private const long TEN_TO_16 = 10000000000000000; // 10 to the power of 16, big number for hashing
			private const long TEN_TO_15 = 1000000000000000; // 10 to the power of 15, big number for hashing
			private const long TEN_TO_8 = 100000000; // 10 to the power of 8,

			private const long SEVEN = 9369319;
			private const long SIXTEEN = 1678540739916801;

			/// <summary>
			/// 6 + 6 + 8 + 32 = 52.
			/// </summary>
			private const int LICENSE_KEY_LENGTH = PRODUCT_CODE_LENGTH + SERIAL_NUMBER_LENGTH + EXPIRY_DATE_LENGTH + UNLOCKING_CODE_LENGTH;

			/// <summary>
			/// License key without dashes.
			/// </summary>
			private string _sActivationCode;

			/// <summary>
			/// Application current date without time.
			/// </summary>
			private DateTime _today;
		}
		#endregion
	}
}
