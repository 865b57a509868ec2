/*
 * Holds an XML-configured description of a view and its nested detail views, and opens that view
 * on a source link and a target link so the same fields can be moved between them. Open on the
 * root opens the source handle (xHandle) and the target handle (Handle), may add fields both sides
 * share, drops configured fields the target does not define, then opens each child with this
 * view's handles as its header and composes the whole tree. Children are composed only through the
 * root's Compose, so the two-argument Open must be called on the root. Close releases children
 * first, and the finalizer also calls Close.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using AccpacCOMAPI;

namespace CopyCompany
{
    [XmlRoot("view")]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CopyView
    {
        private string _name;
        private string _rotoid;

        /// <summary>
        /// Target-side handle, opened from the destination link; _xHandle is the matching
        /// source-side handle.
        /// </summary>
        private AccpacView _handle = null;
        private AccpacView _xHandle = null;
        /// <summary>
        /// Parent view handles passed in by the four-argument Open; they stay null for a root view.
        /// </summary>
        private AccpacView _header = null;
        private AccpacView _xHeader = null;
        /// <summary>
        /// Arrays built by ViewHelper and passed by ref to each handle's Compose.
        /// </summary>
        private object _composites = null;
        private object _xComposites = null;

        public CopyView()
        {
            Name = String.Empty;
            ROTOID = String.Empty;
            License = null;
            Option = null;
            InactiveField = null;
            Transactioned = false;
            Filter = null;
            AppActive = null;
            DynamicFields = false;
            Fields = new List<CopyField>();
            Views = new List<CopyView>();
            _handle = null;
            _xHandle = null;
            _header = null;
            _xHeader = null;
            _composites = null;
            _xComposites = null;
            Exists = false;
        }

        /// <summary>
        /// Each name in fields becomes a non-dynamic CopyField; a null array leaves Fields empty.
        /// </summary>
        public CopyView(string name, string rotoid, string[] fields)
        {
            Name = name;
            ROTOID = rotoid;
            License = null;
            Option = null;
            InactiveField = null;
            AppActive = null;
            Transactioned = false;
            Filter = null;
            DynamicFields = false;
            Fields = new List<CopyField>();
            Views = new List<CopyView>();
            _handle = null;
            _xHandle = null;
            _header = null;
            _xHeader = null;
            _composites = null;
            _xComposites = null;
            Exists = false;

            if (fields == null) return;
            foreach (var field in fields) AddField(new CopyField(field, false));
        }

        [XmlElement("name")]
        public string Name
        {
            get { return _name; }
            // Stored trimmed and upper-cased; GetView ignores case, so lookups match whatever
            // casing the caller uses.
            set { _name = value.Trim().ToUpper(); }
        }

        [XmlElement("rotoid")]
        public string ROTOID
        {
            get { return _rotoid; }
            // Trimmed, but its case is kept as given.
            set { _rotoid = value.Trim(); }
        }

        [XmlElement("deletedetails")]
        public bool DeleteDetails { get; set; }

        [XmlElement("license")]
        public string License { get; set; }

        [XmlElement("appactive")]
        public string AppActive { get; set; }

        [XmlElement("option")]
        public string Option { get; set; }

        [XmlElement("post")]
        public bool Post { get; set; }

        [XmlElement("inactivefield")]
        public CopyField InactiveField { get; set; }

        [XmlElement("transactioned")]
        public bool Transactioned { get; set; }

        [XmlElement("filter")]
        public string Filter { get; set; }

        [XmlElement("dynamicfields")]
        public bool DynamicFields { get; set; }

        [XmlElement("fields")]
        public List<CopyField> Fields { get; set; }

        [XmlElement("views")]
        public List<CopyView> Views { get; set; }

        public void AddField(CopyField field)
        {
            Fields.Add(field);
        }

        public void AddView(CopyView view)
        {
            Views.Add(view);
        }

        public AccpacView Handle
        {
            get { return _handle; }
        }

        public AccpacView xHandle
        {
            get { return _xHandle; }
        }

        public void Open(AccpacDBLink dbLinkFrom, AccpacDBLink dbLinkTo)
        {
            _header = null;
            _xHeader = null;
            // A handle is opened only when it is still null, so a second Open reuses the handles
            // already open.
            if (_xHandle == null) dbLinkFrom.OpenView(ROTOID, out _xHandle);
            if (_handle == null) dbLinkTo.OpenView(ROTOID, out _handle);

            // Dynamic fields are added before the filter below, and since they come only from
            // names the target enables, they always pass it.
            if (DynamicFields) AddDynamicFields();

            // Configured fields the target view does not define are dropped and the rest keep
            // their order, e.g. Fields A, B, X against a target defining A and B leaves A, B.
            var definedFields = GetDefinedFields(_handle);
            var newFields = new List<CopyField>();

            foreach (var field in Fields)
                if (definedFields.ContainsKey(field.Name)) newFields.Add(field);

            Fields = newFields;

            // Each child gets this view's target and source handles as its header and opens its
            // own children the same way.
            foreach (var view in Views)
                view.Open(dbLinkFrom, dbLinkTo, _handle, _xHandle);

            // Runs once the whole tree is open, because Compose recurses into every child and
            // needs all their handles.
            Compose();
        }

        /// <summary>
        /// Child overload: it records the header handles but does not compose, leaving that to the
        /// root's Compose.
        /// </summary>
        public void Open(AccpacDBLink dbLinkFrom, AccpacDBLink dbLinkTo, AccpacView header, AccpacView xHeader)
        {
            _header = header;
            _xHeader = xHeader;
            if (_xHandle == null) dbLinkFrom.OpenView(ROTOID, out _xHandle);
            if (_handle == null) dbLinkTo.OpenView(ROTOID, out _handle);

            if (DynamicFields) AddDynamicFields();

            var definedFields = GetDefinedFields(_handle);
            var newFields = new List<CopyField>();

            foreach (var field in Fields)
                if (definedFields.ContainsKey(field.Name)) newFields.Add(field);

            Fields = newFields;

            foreach (var view in Views)
                view.Open(dbLinkFrom, dbLinkTo, _handle, _xHandle);
        }

        /// <summary>
        /// Keys are field names; the result feeds the choice of dynamic fields.
        /// </summary>
        private Dictionary<string, AccpacViewField> GetFields(AccpacView handle)
        {
            var fields = new Dictionary<string, AccpacViewField>();

            var iter = 0;
            while (iter < handle.Fields.Count)
            {
                var field = handle.Fields.get_FieldByIndex(iter);
                // A field is kept only when it is enabled and not calculated.
                if ((field.Attributes & tagFieldAttributeEnum.FLD_ENABLED) != 0 && (field.Attributes & tagFieldAttributeEnum.FLD_CALCULATE) == 0) fields.Add(field.Name, field);
                iter = iter + 1;
            }

            return fields;
        }

        /// <summary>
        /// Returns every field whatever its attributes, so filtering keeps configured fields even
        /// if disabled or calculated.
        /// </summary>
        private Dictionary<string, AccpacViewField> GetDefinedFields(AccpacView handle)
        {
            var fields = new Dictionary<string, AccpacViewField>();

            var iter = 0;
            while (iter < handle.Fields.Count)
            {
                var field = handle.Fields.get_FieldByIndex(iter);
                fields.Add(field.Name, field);
                iter = iter + 1;
            }

            return fields;
        }

        /// <summary>
        /// Adds fields that both views enable and do not calculate and that are not yet configured,
        /// e.g. source A, B, C, target B, C, D and Fields C adds only B.
        /// </summary>
        private void AddDynamicFields()
        {
            var defined = new Dictionary<string, CopyField>();
            var source = GetFields(_xHandle);
            var target = GetFields(_handle);

            // Configured names are collected first so no name is added twice and a repeated Open
            // adds nothing new.
            foreach (var field in Fields)
                if (!defined.ContainsKey(field.Name)) defined.Add(field.Name, field);

            foreach (var name in source.Keys)
            {
                if (!defined.ContainsKey(name) && target.ContainsKey(name))
                {
                    var fld = source[name];
                    // Validate is set on each added field, and Dynamic marks it as not coming from
                    // the configuration.
                    var copyField = new CopyField {Name = fld.Name, Validate = true, Dynamic = true};
                    Fields.Add(copyField);
                }
            }
        }

        public void Close()
        {
            // Returns at once when never opened or already closed.
            if (_handle == null) return;

            // Children close first, while the handles they use as header are still open.
            foreach (var view in Views) view.Close();

            try
            {
                _handle.Close();
                // FinalReleaseComObject drops every runtime reference so the COM view is freed now
                // rather than at garbage collection.
                if (Marshal.IsComObject(_handle)) Marshal.FinalReleaseComObject(_handle);
                _handle = null;
                _xHandle.Close();
                if (Marshal.IsComObject(_xHandle)) Marshal.FinalReleaseComObject(_xHandle);
                _xHandle = null;
                // The header handles are the parent view's own, released by its Close.
                _header = null;
                _xHeader = null;
            }
            catch (Exception)
            {
                // On any failure every reference is cleared so a later Close, including the
                // finalizer's, returns at once.
                _handle = null;
                _xHandle = null;
                _header = null;
                _xHeader = null;
            }
        }

        private void Compose()
        {
            // Each side is composed with its own header and child list, then each child composes
            // its own level.
            _composites = ViewHelper.Composites(Handle, _header, Views);
            if (_composites != null) Handle.Compose(ref _composites);

            _xComposites = ViewHelper.xComposites(xHandle, _xHeader, Views);
            if (_xComposites != null) xHandle.Compose(ref _xComposites);

            foreach (var view in Views) view.Compose();
        }

        public CopyView GetView(string name)
        {
            // Linear search returning the first child whose name matches ignoring case, or null
            // when none does; only direct children are searched.
            foreach (var view in Views)
                if (view.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    return view;
            return null;
        }

        /// <summary>
        /// Not serialized, so it keeps its default after XML loading until code sets it.
        /// </summary>
        [XmlIgnore]
        public bool Exists { get; set; }

        ~CopyView()
        {
            // Runs Close during garbage collection if it was not called explicitly.
            Close();
        }
    }
}
