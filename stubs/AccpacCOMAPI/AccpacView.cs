// Stand-in for the host's COM API (AccpacCOMAPI): a view over one table of a company. It holds a
// current record; Read finds it by the key of the current Order, Browse and Fetch walk the records
// in key order within a filter. A detail composed with its header sees only that header's lines
// (the detail's fields named as the header's primary key fields are bound to the header) and keeps
// its inserts, updates and deletes unposted until the header is inserted, updated or posted. A
// record that the view's inactive condition marks inactive can be changed only to make it active.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AccpacCOMAPI
{
    public class AccpacView
    {
        internal const int RC_NOT_FOUND = 1, RC_END = 2, RC_DUPLICATE = 3, RC_INVALID = 4, RC_DENIED = 5, RC_NO_REFERENCE = 6;

        private readonly AccpacDBLink _link;
        private readonly Table _table;
        private readonly List<AccpacView> _details = new List<AccpacView>();
        private readonly Dictionary<string, object[]> _pending = new Dictionary<string, object[]>();
        private AccpacView _header;
        private Func<object[], bool> _filter;
        private bool _ascending = true;
        private object[] _start, _last;

        internal AccpacView(AccpacDBLink link, ViewDef def, Table table)
        {
            _link = link;
            _table = table;
            Def = def;
            Record = def.NewRecord(true);
            Fields = new AccpacViewFields(this);
            Keys = new AccpacViewKeys(this);
            SystemAccess = tagSystemAccessEnum.VIEW_SYSACCS_NORMAL;
        }

        internal ViewDef Def { get; private set; }

        internal object[] Record { get; private set; }

        internal bool Changed { get; set; }

        public string ViewID { get { return Def.Id; } }

        public string Description { get { return Def.Description; } }

        public AccpacSession Session { get { return _link.Session; } }

        public AccpacViewFields Fields { get; private set; }

        public AccpacViewKeys Keys { get; private set; }

        public int Order { get; set; }

        public int LastReturnCode { get; private set; }

        public tagSystemAccessEnum SystemAccess { get; set; }

        public bool Dirty { get { return Changed; } }

        /// <summary>Whether a record with the primary key of the current record exists.</summary>
        public bool Exists { get { return Find(Def.RowId(Bound(Record))) != null; } }

        /// <summary>Inserts, updates or deletes of this detail that its header has not saved yet.</summary>
        public bool UnpostedRevisions { get { return _pending.Count > 0; } }

        public AccpacViewCompositeNames CompositeNames
        {
            get
            {
                var names = new List<string>();
                if (Def.Header != null) names.Add(Def.Header);
                names.AddRange(Def.Details);
                return new AccpacViewCompositeNames(names);
            }
        }

        /// <summary>Takes an array of views in the order of CompositeNames (null where not open).</summary>
        public void Compose(ref object composites)
        {
            foreach (var view in ((object[])composites).OfType<AccpacView>())
            {
                if (view.ViewID == Def.Header)
                {
                    _header = view;
                    if (!view._details.Contains(this)) view._details.Add(this);
                }
                else if (Def.Details.Contains(view.ViewID))
                {
                    if (!_details.Contains(view)) _details.Add(view);
                    view._header = this;
                }
            }
        }

        public void Init()
        {
            Load(Bound(Def.NewRecord(true)));
        }

        public void RecordClear()
        {
            Load(Bound(Def.NewRecord(false)));
        }

        /// <summary>A new record with default values that keeps the current key; when the last
        /// primary key field is a number it gets the next free number (e.g. the next line).</summary>
        public void RecordGenerate(bool insert)
        {
            var record = Def.NewRecord(true);
            var key = Def.Keys[0];
            foreach (var i in key) record[i] = Record[i];
            Bound(record);
            if (key.Length > 0 && IsNumber(Def.Fields[key.Last()].Type))
            {
                var last = key.Last();
                var lines = Visible().Where(r => key.Take(key.Length - 1).All(i => Value.Compare(r[i], record[i]) == 0)).ToList();
                var next = lines.Count == 0 ? 1 : lines.Max(r => Convert.ToDecimal(r[last])) + 1;
                record[last] = Value.To(Def.Fields[last], next);
            }
            Load(record);
            if (insert) Insert();
        }

        public bool Read()
        {
            var key = Def.Keys[Math.Min(Order, Def.Keys.Count - 1)];
            var current = Bound(Record);
            var found = Sorted().FirstOrDefault(r => key.All(i => Value.Compare(r[i], current[i]) == 0));
            if (found == null && Def.ReadAlways)
            {
                found = Def.NewRecord(true);
                foreach (var i in key) found[i] = current[i];
            }
            if (found == null) return Fail(RC_NOT_FOUND);
            Load((object[])found.Clone());
            return Succeed();
        }

        public void Browse(string filter, bool ascending)
        {
            try
            {
                _filter = ViewFilter.Parse(filter, Def);
            }
            catch (FormatException ex)
            {
                LastReturnCode = RC_INVALID;
                throw Session.Fail(ex.Message);
            }
            _ascending = ascending;
            var key = Def.Keys[Math.Min(Order, Def.Keys.Count - 1)];
            var current = Bound(Record);
            _start = key.Select(i => current[i]).ToArray();
            _last = null;
            LastReturnCode = 0;
        }

        public bool Fetch()
        {
            var order = OrderKey();
            var rows = Sorted();
            if (!_ascending) rows.Reverse();
            foreach (var row in rows)
            {
                var sort = order.Select(i => row[i]).ToArray();
                if (_last != null && Compare(sort, _last, sort.Length) * (_ascending ? 1 : -1) <= 0) continue;
                if (_last == null && _start != null && _ascending && Compare(sort, _start, _start.Length) < 0) continue;
                if (_filter != null && !_filter(row)) continue;
                _last = sort;
                Load((object[])row.Clone());
                return Succeed();
            }
            return Fail(RC_END);
        }

        public void Insert()
        {
            Write(false);
        }

        public void Update()
        {
            Write(true);
        }

        /// <summary>Saves the current record (inserted when new) with its unposted details.</summary>
        public void Post()
        {
            Write(Exists);
        }

        public void Delete()
        {
            CheckWritable();
            var id = Def.RowId(Bound(Record));
            if (Find(id) == null) throw Error(RC_NOT_FOUND, "The record to delete does not exist.");
            if (_header != null) _pending[id] = null;
            else
            {
                _table.Remove(id);
                _link.Written(_table);
            }
            Succeed();
        }

        public void Close()
        {
            _pending.Clear();
            if (_header != null) _header._details.Remove(this);
            foreach (var d in _details) d._header = null;
            _details.Clear();
            _header = null;
        }

        private void Write(bool update)
        {
            CheckWritable();
            var row = (object[])Bound(Record).Clone();
            var id = Def.RowId(row);
            var stored = Find(id);
            if (update && stored == null) throw Error(RC_NOT_FOUND, "The record to update does not exist.");
            if (update && Def.Inactive != null && Def.Inactive(stored) && Def.Inactive(row) && !stored.SequenceEqual(row))
                throw Error(RC_DENIED, "The record is inactive and cannot be changed.");
            if (!update && stored != null) throw Error(RC_DUPLICATE, "The record already exists.");
            foreach (var f in Def.Fields.Where(f => f.Required && Value.Compare(row[Def.Index[f.Name]], Value.Blank(f)) == 0))
                throw Error(RC_INVALID, string.Format("{0} is required.", f.Name));
            CheckReferences(row);
            if (_header != null) _pending[id] = row;
            else
            {
                _table.Put(row);
                _link.Written(_table);
            }
            foreach (var detail in _details) detail.PostPending();
            Changed = false;
            Succeed();
        }

        private void PostPending()
        {
            if (_pending.Count == 0) return;
            foreach (var p in _pending)
                if (p.Value == null) _table.Remove(p.Key); else _table.Put(p.Value);
            _pending.Clear();
            _link.Written(_table);
        }

        private void CheckReferences(object[] row)
        {
            foreach (var r in Def.Refs.Where(r => r.When == null || r.When(row)))
            {
                var target = _link.FindView(r.View);
                if (target == null) continue;
                var probe = target.NewRecord(false);
                for (int k = 0; k < r.Fields.Length && k < target.Keys[0].Length; k++)
                {
                    var i = target.Keys[0][k];
                    probe[i] = Value.To(target.Fields[i], row[Def.Index[r.Fields[k]]]);
                }
                if (Table.Get(_link.CompanyDir, target).Find(target.RowId(probe)) == null)
                    throw Error(RC_NO_REFERENCE, string.Format("{0} \"{1}\" does not exist in {2} ({3}).", string.Join(", ", r.Fields),
                        string.Join("-", r.Fields.Select(n => Value.Format(row[Def.Index[n]]))), target.Description, target.Id));
            }
        }

        private void CheckWritable()
        {
            _link.CheckWritable();
            if (Def.ImportOnly && SystemAccess != tagSystemAccessEnum.VIEW_SYSACCS_IMPORT)
                throw Error(RC_DENIED, string.Format("{0} ({1}) can be written only with import access.", Description, ViewID));
        }

        internal Exception Error(int code, string message)
        {
            LastReturnCode = code;
            return Session.Fail(string.Format("{0}: {1}", Description, message));
        }

        /// <summary>Sets the current record; a header moved to another record drops what its details
        /// had not posted.</summary>
        private void Load(object[] record)
        {
            Record = record;
            Changed = false;
            foreach (var d in _details) d._pending.Clear();
        }

        /// <summary>Puts the header's primary key values in the fields of the same names.</summary>
        private object[] Bound(object[] record)
        {
            if (_header == null) return record;
            foreach (var hk in _header.Def.Keys[0])
            {
                int i;
                if (Def.Index.TryGetValue(_header.Def.Fields[hk].Name, out i)) record[i] = Value.To(Def.Fields[i], _header.Record[hk]);
            }
            return record;
        }

        private object[] Find(string id)
        {
            object[] row;
            if (_pending.TryGetValue(id, out row)) return row;
            return _table.Find(id);
        }

        /// <summary>The records this view sees: its header's lines only, with unposted changes.</summary>
        private IEnumerable<object[]> Visible()
        {
            var map = new Dictionary<string, object[]>();
            var header = Bound(Def.NewRecord(false));
            var bound = _header == null ? new int[0] : Def.Fields.Select((f, i) => i)
                .Where(i => _header.Def.Keys[0].Any(hk => _header.Def.Fields[hk].Name == Def.Fields[i].Name)).ToArray();
            foreach (var row in _table.Rows)
                if (bound.All(i => Value.Compare(row[i], header[i]) == 0)) map[Def.RowId(row)] = row;
            foreach (var p in _pending)
                if (p.Value == null) map.Remove(p.Key); else map[p.Key] = p.Value;
            return map.Values;
        }

        private List<object[]> Sorted()
        {
            var rows = Visible().ToList();
            rows.Sort(new RowOrder(Def.Keys[Math.Min(Order, Def.Keys.Count - 1)], Def.Keys[0]));
            return rows;
        }

        private int[] OrderKey()
        {
            return Def.Keys[Math.Min(Order, Def.Keys.Count - 1)].Concat(Def.Keys[0]).ToArray();
        }

        private static int Compare(object[] a, object[] b, int count)
        {
            for (int i = 0; i < count; i++)
            {
                var c = Value.Compare(a[i], b[i]);
                if (c != 0) return c;
            }
            return 0;
        }

        private static bool IsNumber(tagFieldTypeEnum type)
        {
            return type == tagFieldTypeEnum.FLD_INT || type == tagFieldTypeEnum.FLD_LONG || type == tagFieldTypeEnum.FLD_DECIMAL;
        }

        private bool Succeed()
        {
            LastReturnCode = 0;
            return true;
        }

        private bool Fail(int code)
        {
            LastReturnCode = code;
            return false;
        }
    }

    public class AccpacViewCompositeNames
    {
        private readonly List<string> _names;

        internal AccpacViewCompositeNames(List<string> names)
        {
            _names = names;
        }

        public int Count { get { return _names.Count; } }

        public string Item(int index)
        {
            return _names[index];
        }
    }
}
