/*
 * Describes one option of an application as an XmlSerializer element: name, description, licence
 * and a WinForms check state.
 */
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CopyCompany
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot("option")]
    public class ApplicationOption
    {
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "license")]
        public string License { get; set; }

        /// <summary>
        /// Read and written as a CheckState member name such as Checked, Unchecked or
        /// Indeterminate.
        /// </summary>
        [XmlElement(ElementName = "checked")]
        public CheckState Checked { get; set; }
    }
}
