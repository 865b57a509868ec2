/*
 * Holds the selector entries of an applications XML root, kept in file order, and looks one up by
 * its selector text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace CopyCompany
{
    /// <summary>
    /// Applications.xml: the applications that can be copied, in the order they are offered.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot("applications")]
    public class ApplicationList
    {
        public ApplicationList()
        {
            Selectors = new List<ApplicationSelector>();
        }

        [XmlElement(ElementName = "selectors")]
        public List<ApplicationSelector> Selectors { get; set; }

        /// <summary>
        /// Scans in list order, ignoring case under the current culture; with duplicate selectors
        /// the first wins, and null means no match.
        /// </summary>
        public ApplicationSelector Get(string selector)
        {
            foreach (ApplicationSelector item in Selectors)
                if (item.Selector.Equals(selector, StringComparison.CurrentCultureIgnoreCase))
                    return item;
            return null;
        }
    }
}
