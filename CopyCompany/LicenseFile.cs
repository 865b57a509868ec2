using System.Reflection;
using System.Xml.Serialization;

namespace CopyCompany
{
	/// <summary>
	/// License file class
	/// </summary>
	[XmlRoot(ElementName = "LicenseFile")]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class LicenseFile
	{
		#region Properties

		[XmlElement("Licensee")]
		public string Licensee { get; set; }

		[XmlElement("LicenseKey")]
		public string LicenseKey
		{
			get
			{
				return _licenseKey;
			}
			set
			{
				// Stored without dashes; null stays null instead of throwing.
				_licenseKey = (value != null) ? value.Replace("-", string.Empty) : null;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Parameterless constructor for serialization
		/// </summary>
		public LicenseFile()
		{
			// Empty strings rather than null, so a new instance serializes both elements.
			Licensee = string.Empty;
			LicenseKey = string.Empty;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Activation code without the dashes
		/// </summary>
		private string _licenseKey;

		#endregion
	}
}
