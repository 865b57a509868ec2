// Stand-in for the host's COM API (AccpacCOMAPI): where its data lives. View definitions are XML
// files Programs/<PgmID><PgmVer>/<ViewID>.xml; a company's records are text files
// SharedData/COMPANY/<ORGID>/<ViewID>.txt (a line of field names, then one record a line,
// values separated by |, with \| \\ \n escapes); company settings are company.txt beside them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using LansaTra.AccpacAPI;

namespace AccpacCOMAPI
{
    internal static class Host
    {
        internal static string ProgramsPath { get { return AccpacConfig.GetInstance().ProgramsPath; } }
        internal static string SharedDataPath { get { return AccpacConfig.GetInstance().SharedDataPath; } }
        internal static string CompanyDir(string orgId)
        {
            return SharedDataPath == null ? null : Path.Combine(SharedDataPath, "COMPANY", orgId.Trim().ToUpperInvariant());
        }
    }

    internal class FieldDef
    {
        internal string Name;
        internal tagFieldTypeEnum Type;
        internal int Size;
        internal string[] List;
        internal string Default;
        internal bool Enabled = true, Editable = true, Calculated, Required, Key;
    }

    /// <summary>A reference checked on insert and update: when the condition holds, the values of
    /// Fields must be the primary key of a record of View in the same company.</summary>
    internal class RefDef
    {
        internal string View;
        internal string[] Fields;
        internal Func<object[], bool> When;
    }

    internal class ViewDef
    {
        private static readonly Dictionary<string, ViewDef> Cache = new Dictionary<string, ViewDef>();

        internal string Id, Description, Header;
        internal bool ImportOnly, ReadAlways;
        internal readonly List<FieldDef> Fields = new List<FieldDef>();
        internal readonly Dictionary<string, int> Index = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<int[]> Keys = new List<int[]>();
        internal readonly List<string> Details = new List<string>();
        internal readonly List<RefDef> Refs = new List<RefDef>();
        internal Func<object[], bool> Inactive;

        internal static ViewDef Load(string file)
        {
            ViewDef def;
            if (Cache.TryGetValue(file, out def)) return def;
            var doc = new XmlDocument();
            doc.Load(file);
            var root = doc.DocumentElement;
            def = new ViewDef { Id = root.GetAttribute("id").ToUpperInvariant(), Description = root.GetAttribute("description"),
                                ImportOnly = root.GetAttribute("access") == "import", ReadAlways = root.GetAttribute("readalways") == "1" };
            foreach (XmlElement e in root.SelectNodes("field"))
            {
                var f = new FieldDef
                {
                    Name = e.GetAttribute("name").ToUpperInvariant(),
                    Type = (tagFieldTypeEnum)Enum.Parse(typeof(tagFieldTypeEnum), "FLD_" + e.GetAttribute("type")),
                    Size = e.HasAttribute("size") ? int.Parse(e.GetAttribute("size")) : 0,
                    List = e.HasAttribute("list") ? e.GetAttribute("list").Split('|') : null,
                    Default = e.HasAttribute("default") ? e.GetAttribute("default") : null,
                    Enabled = e.GetAttribute("enabled") != "0",
                    Calculated = e.GetAttribute("calculated") == "1",
                    Required = e.GetAttribute("required") == "1"
                };
                f.Editable = e.GetAttribute("editable") != "0" && !f.Calculated;
                def.Index.Add(f.Name, def.Fields.Count);
                def.Fields.Add(f);
            }
            foreach (XmlElement e in root.SelectNodes("key"))
                def.Keys.Add(Names(e.GetAttribute("fields")).Select(n => def.Index[n]).ToArray());
            if (def.Keys.Count == 0) def.Keys.Add(new int[0]);
            foreach (var i in def.Keys[0]) def.Fields[i].Key = true;
            foreach (XmlElement e in root.SelectNodes("header")) def.Header = e.GetAttribute("view").ToUpperInvariant();
            foreach (XmlElement e in root.SelectNodes("detail")) def.Details.Add(e.GetAttribute("view").ToUpperInvariant());
            foreach (XmlElement e in root.SelectNodes("ref"))
                def.Refs.Add(new RefDef { View = e.GetAttribute("view").ToUpperInvariant(), Fields = Names(e.GetAttribute("fields")),
                                          When = ViewFilter.Parse(e.GetAttribute("when"), def) });
            def.Inactive = ViewFilter.Parse(root.GetAttribute("inactive"), def);
            Cache[file] = def;
            return def;
        }

        private static string[] Names(string list)
        {
            return list.ToUpperInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal FieldDef Field(string name)
        {
            int i;
            return Index.TryGetValue(name ?? "", out i) ? Fields[i] : null;
        }

        internal object[] NewRecord(bool defaults)
        {
            return Fields.Select(f => defaults && f.Default != null ? Value.To(f, f.Default) : Value.Blank(f)).ToArray();
        }

        /// <summary>The primary key of a record as one string, for lookups.</summary>
        internal string RowId(object[] row)
        {
            return string.Join("\u0001", Keys[0].Select(i => Value.Format(row[i])));
        }
    }

    /// <summary>The records of one view of one company, shared by every view opened on it; read
    /// again when its file changed on disk, written back by the database link.</summary>
    internal class Table
    {
        private static readonly Dictionary<string, Table> Cache = new Dictionary<string, Table>();
        private readonly string _file;
        private readonly ViewDef _def;
        private List<object[]> _rows;
        private DateTime _stamp;
        private long _length = -1;

        private Table(string file, ViewDef def)
        {
            _file = file;
            _def = def;
        }

        internal static Table Get(string companyDir, ViewDef def)
        {
            var file = Path.Combine(companyDir, def.Id + ".txt");
            Table t;
            if (!Cache.TryGetValue(file, out t)) Cache[file] = t = new Table(file, def);
            return t;
        }

        internal List<object[]> Rows
        {
            get
            {
                var info = new FileInfo(_file);
                if (_rows == null || (info.Exists ? info.Length != _length || info.LastWriteTimeUtc != _stamp : _length != -1)) Reload();
                return _rows;
            }
        }

        internal object[] Find(string id)
        {
            return Rows.FirstOrDefault(r => _def.RowId(r) == id);
        }

        internal void Put(object[] row)
        {
            var id = _def.RowId(row);
            var i = Rows.FindIndex(r => _def.RowId(r) == id);
            if (i < 0) _rows.Add(row); else _rows[i] = row;
        }

        internal void Remove(string id)
        {
            Rows.RemoveAll(r => _def.RowId(r) == id);
        }

        /// <summary>Drops what was not saved and reads the file again.</summary>
        internal void Reload()
        {
            _rows = new List<object[]>();
            var info = new FileInfo(_file);
            _length = info.Exists ? info.Length : -1;
            _stamp = info.Exists ? info.LastWriteTimeUtc : default(DateTime);
            if (!info.Exists) return;
            int[] columns = null;
            foreach (var line in File.ReadAllLines(_file, Encoding.UTF8))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                var values = Split(line);
                if (columns == null)
                {
                    columns = values.Select(n => _def.Index.ContainsKey(n.Trim()) ? _def.Index[n.Trim()] : -1).ToArray();
                    continue;
                }
                var row = _def.NewRecord(true);
                for (int c = 0; c < columns.Length && c < values.Count; c++)
                    if (columns[c] >= 0) row[columns[c]] = Value.To(_def.Fields[columns[c]], values[c]);
                _rows.Add(row);
            }
        }

        /// <summary>
        /// Here a write rewrites the company's whole text file at once, while the real API stores
        /// records in the company database.
        /// </summary>
        internal void Save()
        {
            var sb = new StringBuilder();
            sb.Append("# Stand-in host records: ").Append(_def.Id).Append(' ').Append(_def.Description).Append('\n');
            sb.Append(string.Join("|", _def.Fields.Select(f => f.Name))).Append('\n');
            foreach (var row in Rows.OrderBy(r => r, new RowOrder(_def.Keys[0], null)))
                sb.Append(string.Join("|", row.Select(v => Escape(Value.Format(v))))).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, sb.ToString(), new UTF8Encoding(false));
            var info = new FileInfo(_file);
            _length = info.Length;
            _stamp = info.LastWriteTimeUtc;
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("|", "\\|").Replace("\n", "\\n").Replace("\r", "");
        }

        private static List<string> Split(string line)
        {
            var values = new List<string>();
            var sb = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\' && i + 1 < line.Length) sb.Append(line[++i] == 'n' ? '\n' : line[i]);
                else if (line[i] == '|') { values.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(line[i]);
            }
            values.Add(sb.ToString());
            return values;
        }
    }

    /// <summary>Orders records by the fields of a key, then by the primary key.</summary>
    internal class RowOrder : IComparer<object[]>
    {
        private readonly int[] _fields;

        internal RowOrder(int[] key, int[] primary)
        {
            _fields = primary == null ? key : key.Concat(primary).ToArray();
        }

        public int Compare(object[] a, object[] b)
        {
            foreach (var i in _fields)
            {
                var c = Value.Compare(a[i], b[i]);
                if (c != 0) return c;
            }
            return 0;
        }
    }

    /// <summary>Field values: CHAR string, BYTE byte, INT short, LONG int, BOOL bool, DECIMAL
    /// decimal, REAL double, DATE and TIME DateTime.</summary>
    internal static class Value
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static object Blank(FieldDef f)
        {
            return To(f, "");
        }

        internal static object Min(FieldDef f)
        {
            switch (f.Type)
            {
                case tagFieldTypeEnum.FLD_INT: return short.MinValue;
                case tagFieldTypeEnum.FLD_LONG: return int.MinValue;
                case tagFieldTypeEnum.FLD_DECIMAL: return decimal.MinValue;
                case tagFieldTypeEnum.FLD_REAL: return double.MinValue;
                default: return Blank(f);
            }
        }

        internal static object To(FieldDef f, object v)
        {
            if (v == null || v is DBNull) v = "";
            var s = v as string;
            switch (f.Type)
            {
                case tagFieldTypeEnum.FLD_CHAR:
                    return (v is DateTime ? ((DateTime)v).ToString(Inv) : Convert.ToString(v, Inv)).TrimEnd();
                case tagFieldTypeEnum.FLD_BOOL:
                    return Number(v, s) != 0;
                case tagFieldTypeEnum.FLD_BYTE:
                    return (byte)Number(v, s);
                case tagFieldTypeEnum.FLD_INT:
                    return (short)Number(v, s);
                case tagFieldTypeEnum.FLD_LONG:
                    return (int)Number(v, s);
                case tagFieldTypeEnum.FLD_DECIMAL:
                    return Number(v, s);
                case tagFieldTypeEnum.FLD_REAL:
                    return (double)Number(v, s);
                default:
                    if (v is DateTime) return v;
                    if (s == null) throw new FormatException();
                    DateTime d;
                    if (s.Trim().Length == 0) return DateTime.MinValue;
                    if (DateTime.TryParseExact(s.Trim(), new[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "HH:mm:ss" }, Inv, DateTimeStyles.None, out d)) return d;
                    return DateTime.Parse(s, CultureInfo.CurrentCulture);
            }
        }

        private static decimal Number(object v, string s)
        {
            if (v is bool) return (bool)v ? 1 : 0;
            if (s == null) return Convert.ToDecimal(v, Inv);
            s = s.Trim();
            bool b;
            decimal d;
            if (s.Length == 0) return 0;
            if (bool.TryParse(s, out b)) return b ? 1 : 0;
            if (decimal.TryParse(s, NumberStyles.Float, Inv, out d)) return d;
            return decimal.Parse(s, NumberStyles.Float, CultureInfo.CurrentCulture);
        }

        /// <summary>The text of a value in a record file (dates yyyy-MM-dd, empty when blank).</summary>
        internal static string Format(object v)
        {
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is DateTime)
            {
                var d = (DateTime)v;
                return d == DateTime.MinValue ? "" : d.ToString(d.TimeOfDay.Ticks == 0 ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", Inv);
            }
            return Convert.ToString(v, Inv);
        }

        internal static int Compare(object a, object b)
        {
            if (a is string) return string.CompareOrdinal((string)a, (string)b);
            return ((IComparable)a).CompareTo(b);
        }
    }

    /// <summary>Browse filters and reference conditions: NAME = "x", (TYPE = 1), ID != "y",
    /// comparisons = == != &lt;&gt; &lt; &lt;= &gt; &gt;=, joined by AND and OR, with parentheses.
    /// Quotes inside a quoted value are doubled.</summary>
    internal class ViewFilter
    {
        private readonly string _s;
        private readonly ViewDef _def;
        private int _i;

        private ViewFilter(string s, ViewDef def)
        {
            _s = s;
            _def = def;
        }

        internal static Func<object[], bool> Parse(string text, ViewDef def)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var p = new ViewFilter(text, def);
            var f = p.Or();
            if (p.Peek() != '\0') throw p.Error();
            return f;
        }

        private FormatException Error()
        {
            return new FormatException(string.Format("Invalid filter \"{0}\" at position {1}.", _s, _i + 1));
        }

        private char Peek()
        {
            while (_i < _s.Length && char.IsWhiteSpace(_s[_i])) _i++;
            return _i < _s.Length ? _s[_i] : '\0';
        }

        private bool Word(string w)
        {
            Peek();
            if (string.Compare(_s, _i, w, 0, w.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            var end = _i + w.Length;
            if (end < _s.Length && (char.IsLetterOrDigit(_s[end]) || _s[end] == '_')) return false;
            _i = end;
            return true;
        }

        private Func<object[], bool> Or()
        {
            var left = And();
            while (Word("OR")) { var l = left; var r = And(); left = row => l(row) || r(row); }
            return left;
        }

        private Func<object[], bool> And()
        {
            var left = Atom();
            while (Word("AND")) { var l = left; var r = Atom(); left = row => l(row) && r(row); }
            return left;
        }

        private Func<object[], bool> Atom()
        {
            if (Peek() == '(')
            {
                _i++;
                var inner = Or();
                if (Peek() != ')') throw Error();
                _i++;
                return inner;
            }
            int start = _i;
            while (_i < _s.Length && (char.IsLetterOrDigit(_s[_i]) || _s[_i] == '_')) _i++;
            var field = _def.Field(_s.Substring(start, _i - start));
            if (field == null) { _i = start; throw Error(); }
            Peek();
            var op = new[] { "==", "!=", "<>", "<=", ">=", "=", "<", ">" }.FirstOrDefault(o => string.CompareOrdinal(_s, _i, o, 0, o.Length) == 0);
            if (op == null) throw Error();
            _i += op.Length;
            var value = Value.To(field, Literal());
            var index = _def.Index[field.Name];
            return row =>
            {
                var c = Value.Compare(row[index], value);
                switch (op)
                {
                    case "!=": case "<>": return c != 0;
                    case "<": return c < 0;
                    case "<=": return c <= 0;
                    case ">": return c > 0;
                    case ">=": return c >= 0;
                    default: return c == 0;
                }
            };
        }

        private string Literal()
        {
            var sb = new StringBuilder();
            if (Peek() == '"')
            {
                for (_i++; ; _i++)
                {
                    if (_i >= _s.Length) throw Error();
                    if (_s[_i] == '"' && (_i + 1 >= _s.Length || _s[_i + 1] != '"')) { _i++; return sb.ToString(); }
                    if (_s[_i] == '"') _i++;
                    sb.Append(_s[_i]);
                }
            }
            while (_i < _s.Length && !char.IsWhiteSpace(_s[_i]) && _s[_i] != ')') sb.Append(_s[_i++]);
            if (sb.Length == 0) throw Error();
            return sb.ToString();
        }
    }
}
