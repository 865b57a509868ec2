/*
 * Captures the current record of a CopyView as strings: its inactive field, plus each field of the
 * view's first key. Key joins those key values into one string.
 */
using AccpacCOMAPI;
using System.Collections.Generic;
using System.Text;

namespace CopyCompany
{
    public class InactiveRecord
    {
        public InactiveRecord(CopyView view)
        {
            Name = view.Name;
            // The name and Validate flag come from the view's InactiveField definition, while the
            // value is read from the current record through xHandle.
            InactiveField = new CopyField(view.InactiveField.Name, view.InactiveField.Validate, view.xHandle.Fields[view.InactiveField.Name].Value.ToString());
            _fields = new List<CopyField>();
            // Key index 0 decides which fields are captured, and its segment order sets their
            // order in Fields.
            AccpacViewKey k = view.Handle.Keys.Item(0);
            for (int i = 0; i < k.FieldCount; i++)
            {
                var name = k[i].Name;
                // Key fields are always created with Validate false.
                var field = new CopyField(k[i].Name, false, view.xHandle.Fields[name].Value.ToString());
                _fields.Add(field);
            }
        }

        public string Name { get; set; }
        public CopyField InactiveField { get; set; }
        private List<CopyField> _fields;
        public List<CopyField> Fields
        {
            get => _fields;
            set => _fields = value;
        }

        public string Key
        {
            get
            {
                StringBuilder result = new StringBuilder();
                // Non-null values are appended in key order with no separator, so values "A" and
                // "10" give "A10".
                foreach (CopyField field in Fields)
                {
                    if (field.Value != null)
                    {
                        result.Append(field.Value);
                    }
                }
                return result.ToString();
            }
        }
    }
}
