/*
 * Describes one field of a view or command for XmlSerializer, with constructors that set the name,
 * validate flag and value in code.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace CopyCompany
{
    /// <summary>
    /// Serialized as a field element of a view or command.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlRoot("field")]
    public class CopyField
    {
        public CopyField()
        {
            // Name starts empty rather than null when the serializer builds an instance.
            Name = "";
        }

        /// <summary>
        /// Value stays null with this constructor.
        /// </summary>
        public CopyField(string name, bool validate)
        {
            Name = name;
            Validate = validate;
        }

        public CopyField(string name, bool validate, string value)
        {
            Name = name;
            Validate = validate;
            Value = value;
        }

        [XmlElement(ElementName = "name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "validate")]
        public bool Validate { get; set; }

        [XmlElement(ElementName = "value")]
        public string Value { get; set; }

        /// <summary>
        /// Not read from or written to the XML; only code sets it, so it is false after
        /// deserialization.
        /// </summary>
        [XmlIgnore]
        public bool Dynamic { get; set; }

        [XmlElement(ElementName = "option")]
        public string Option { get; set; }

        [XmlElement(ElementName = "license")]
        public string License { get; set; }

        [XmlElement(ElementName = "alternatefield")]
        public string AlternateField { get; set; }
    }
}
