// Stand-in for the host's COM API (AccpacCOMAPI): the fields and keys of a view. A field reads and
// writes the view's current record. Setting Value puts with verification (the field must be enabled
// and editable, the value of the field's type, in its list and within its size);
// PutWithoutVerification only converts the value to the field's type.
using System;
using System.Linq;

namespace AccpacCOMAPI
{
    public class AccpacViewFields
    {
        private readonly AccpacView _view;

        internal AccpacViewFields(AccpacView view)
        {
            _view = view;
        }

        public int Count { get { return _view.Def.Fields.Count; } }

        public AccpacViewField get_FieldByIndex(int index)
        {
            return new AccpacViewField(_view, index);
        }

        public AccpacViewField this[string name]
        {
            get
            {
                int i;
                if (name == null || !_view.Def.Index.TryGetValue(name.Trim(), out i))
                    throw _view.Error(AccpacView.RC_INVALID, string.Format("Field {0} does not exist.", name));
                return new AccpacViewField(_view, i);
            }
        }
    }

    public class AccpacViewField
    {
        private readonly AccpacView _view;
        private readonly int _index;

        internal AccpacViewField(AccpacView view, int index)
        {
            _view = view;
            _index = index;
        }

        private FieldDef Def { get { return _view.Def.Fields[_index]; } }

        public string Name { get { return Def.Name; } }

        public tagFieldTypeEnum Type { get { return Def.Type; } }

        public tagFieldAttributeEnum Attributes
        {
            get
            {
                var f = Def;
                return (f.Enabled ? tagFieldAttributeEnum.FLD_ENABLED : 0) | (f.Editable ? tagFieldAttributeEnum.FLD_EDITABLE : 0)
                       | (f.Key ? tagFieldAttributeEnum.FLD_KEY : 0) | (f.Calculated ? tagFieldAttributeEnum.FLD_CALCULATE : 0)
                       | (f.List != null ? tagFieldAttributeEnum.FLD_PRESENTATION : 0) | (f.Required ? tagFieldAttributeEnum.FLD_REQUIRED : 0);
            }
        }

        public tagFieldPresentationTypeEnum PresentationType
        {
            get { return Def.List != null ? tagFieldPresentationTypeEnum.FLD_PRESENTS_LIST : tagFieldPresentationTypeEnum.FLD_PRESENTS_NONE; }
        }

        /// <summary>The values a list field accepts.</summary>
        public AccpacPresentationStrings PresentationStrings { get { return new AccpacPresentationStrings(Def.List ?? new string[0]); } }

        /// <summary>The value in the current record; setting it puts with verification.</summary>
        public dynamic Value
        {
            get { return _view.Record[_index]; }
            set { Put(value, true); }
        }

        public void PutWithoutVerification(ref object value)
        {
            Put(value, false);
        }

        /// <summary>Without ref. Generic, because Mono's runtime binder finds (object) and
        /// (ref object) ambiguous when the argument is dynamic (e.g. another field's Value).</summary>
        public void PutWithoutVerification<T>(T value)
        {
            // The real AccpacCOMAPI is a COM interop assembly, and COM methods cannot be generic,
            // so this overload exists only in this stub; a call that binds to it here will not
            // bind to the same method against the real assembly.
            Put(value, false);
        }

        public void SetToMin()
        {
            _view.Record[_index] = AccpacCOMAPI.Value.Min(Def);
        }

        private void Put(object value, bool verify)
        {
            var f = Def;
            object v;
            try
            {
                v = AccpacCOMAPI.Value.To(f, value);
            }
            catch (Exception)
            {
                throw _view.Error(AccpacView.RC_INVALID, string.Format("\"{0}\" is not a valid value for {1}.", value, f.Name));
            }
            var text = v as string;
            if (verify)
            {
                if (!f.Enabled || !f.Editable) throw _view.Error(AccpacView.RC_INVALID, string.Format("{0} cannot be changed.", f.Name));
                if (f.List != null && !f.List.Any(x => AccpacCOMAPI.Value.Compare(AccpacCOMAPI.Value.To(f, x), v) == 0))
                    throw _view.Error(AccpacView.RC_INVALID, string.Format("\"{0}\" is not one of the values of {1}.", value, f.Name));
                if (text != null && f.Size > 0 && text.Length > f.Size)
                    throw _view.Error(AccpacView.RC_INVALID, string.Format("{0} takes at most {1} characters.", f.Name, f.Size));
            }
            else if (text != null && f.Size > 0 && text.Length > f.Size) v = text.Substring(0, f.Size);
            if (AccpacCOMAPI.Value.Compare(_view.Record[_index], v) == 0) return;
            _view.Record[_index] = v;
            _view.Changed = true;
        }
    }

    public class AccpacPresentationStrings
    {
        private readonly string[] _values;

        internal AccpacPresentationStrings(string[] values)
        {
            _values = values;
        }

        public int Count { get { return _values.Length; } }

        public object this[int index] { get { return _values[index]; } }
    }

    public class AccpacViewKeys
    {
        private readonly AccpacView _view;

        internal AccpacViewKeys(AccpacView view)
        {
            _view = view;
        }

        public AccpacViewKey Item(int index)
        {
            if (index < 0 || index >= _view.Def.Keys.Count) throw _view.Error(AccpacView.RC_INVALID, string.Format("Key {0} does not exist.", index));
            return new AccpacViewKey(_view, _view.Def.Keys[index]);
        }
    }

    public class AccpacViewKey
    {
        private readonly AccpacView _view;
        private readonly int[] _fields;

        internal AccpacViewKey(AccpacView view, int[] fields)
        {
            _view = view;
            _fields = fields;
        }

        public int FieldCount { get { return _fields.Length; } }

        public AccpacViewField this[int index] { get { return new AccpacViewField(_view, _fields[index]); } }
    }
}
