/*
 * Describes one copy command that can be written to and read from XML under the root element
 * "command". It holds a command kind, a name, an optional option string, and ordered lists of
 * views and fields. Both constructors start with empty lists and a null option. The Add methods
 * append to those lists, so the serialized order follows the order of the calls.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml;

namespace CopyCompany
{
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    [XmlRoot("command")]
    public class CopyCommand
    {
        private List<CopyView> _views;
        private List<CopyField> _fields;

        public enum TagCommand { CopyOptions, CopyRecords };

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public CopyCommand()
        {
            Name = "";
            Option = null;
            Command = TagCommand.CopyOptions;
            _views = new List<CopyView>();
            _fields = new List<CopyField>();
        }

        public CopyCommand(string name, TagCommand command)
        {
            Name = name;
            Option = null;
            Command = command;
            _views = new List<CopyView>();
            _fields = new List<CopyField>();
        }

        [XmlElement(ElementName = "command")]
        public TagCommand Command { get; set; }

        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "option")]
        public string Option { get; set; }

        /// <summary>
        /// Because XmlElement is placed on a list, each view is written as its own repeated "views"
        /// element, with no wrapping container element.
        /// </summary>
        [XmlElement(ElementName = "views")]
        public List<CopyView> Views { get { return _views; }
                                      set { _views = value; }
        }

        [XmlElement(ElementName = "fields")]
        public List<CopyField> Fields { get { return _fields; }
                                        set { _fields = value; }
        }

        /// <summary>
        /// Duplicates are not checked, so adding the same field twice stores it twice.
        /// </summary>
        public void AddField(CopyField field)
        {
            // ADD TO END OF THE LIST.
            _fields.Add(field);
        }

        public void AddView(CopyView view)
        {
            // ADD TO END OF THE LIST.
            _views.Add(view);
        }
    }
}
