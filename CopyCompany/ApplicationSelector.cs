/*
 * One selectable application entry read by XmlSerializer: its selector key, display name, default
 * check state and the strings listed under requires.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CopyCompany
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot("selector")]
    public class ApplicationSelector
    {
        public ApplicationSelector()
        {
            Requires = new List<string>();
        }

        [XmlElement(ElementName = "selector")]
        public string Selector { get; set; }

        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "checked")]
        public CheckState Checked { get; set; }

        /// <summary>
        /// Each repeated requires element adds one string; the list the constructor creates stays
        /// empty when the element is absent.
        /// </summary>
        [XmlElement(ElementName = "requires")]
        public List<string> Requires { get; set; }
    }
}
