// Stand-in for the host's COM API (AccpacCOMAPI): the company database link, its active
// applications and currency settings (SharedData/COMPANY/<ORGID>/company.txt: HomeCurrency=,
// Multicurrency=0|1, App=selector|program ID|version|data level lines) and its transactions:
// writes are saved at once, or at the outermost commit; a rollback reads the files back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AccpacCOMAPI
{
    public class AccpacDBLink : IAccpacDBLink
    {
        private readonly AccpacSession _session;
        private readonly bool _readOnly;
        private readonly HashSet<Table> _touched = new HashSet<Table>();
        private readonly List<AccpacApplication> _apps = new List<AccpacApplication>();
        private readonly AccpacCompany _company = new AccpacCompany();
        private int _level;
        private bool _closed;

        internal AccpacDBLink(AccpacSession session, string companyDir, tagDBLinkFlagsEnum flags)
        {
            _session = session;
            _readOnly = flags == tagDBLinkFlagsEnum.DBLINK_FLG_READONLY;
            CompanyDir = companyDir;
            // This stub reads the company settings and active applications from company.txt; the
            // host reads them from the company database.
            foreach (var line in File.ReadAllLines(Path.Combine(companyDir, "company.txt")))
            {
                var eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq < 0) continue;
                var name = line.Substring(0, eq).Trim();
                var value = line.Substring(eq + 1).Trim();
                if (name == "HomeCurrency") _company.HomeCurrency = value;
                else if (name == "Multicurrency") _company.Multicurrency = value == "1";
                else if (name == "App")
                {
                    var p = value.Split('|').Select(x => x.Trim()).ToArray();
                    _apps.Add(new AccpacApplication(p[0], p[1], p[2], short.Parse(p[3])));
                }
            }
        }

        internal string CompanyDir { get; private set; }

        public AccpacSession Session { get { return _session; } }

        public int OpenView(string ViewID, out AccpacView ppView)
        {
            if (_closed) throw _session.Fail("The database link is closed.");
            var def = FindView(ViewID);
            if (def == null) throw _session.Fail(string.Format("View {0} is not available: no active application of the company holds it.", ViewID));
            ppView = new AccpacView(this, def, Table.Get(CompanyDir, def));
            return 0;
        }

        /// <summary>A view is found in the program folder of an application active in the company.</summary>
        internal ViewDef FindView(string viewId)
        {
            if (Host.ProgramsPath == null || string.IsNullOrWhiteSpace(viewId)) return null;
            foreach (var app in _apps)
            {
                // This stub loads a view from an XML definition file; the host opens the view
                // program of the application that owns the view ID.
                var file = Path.Combine(Host.ProgramsPath, app.PgmID + app.PgmVer, viewId.Trim().ToUpperInvariant() + ".xml");
                if (File.Exists(file)) return ViewDef.Load(file);
            }
            return null;
        }

        public int TransactionBegin(out int pTransLevel)
        {
            pTransLevel = ++_level;
            return 0;
        }

        public int TransactionCommit(out int pTransLevel)
        {
            if (_level > 0 && --_level == 0)
            {
                foreach (var t in _touched) t.Save();
                _touched.Clear();
            }
            pTransLevel = _level;
            return 0;
        }

        /// <summary>Discards every write since the outermost TransactionBegin.</summary>
        public int TransactionRollback(out int pTransLevel)
        {
            foreach (var t in _touched) t.Reload();
            _touched.Clear();
            pTransLevel = _level = 0;
            return 0;
        }

        public AccpacActiveApp GetActiveApp()
        {
            return new AccpacActiveApp(_apps);
        }

        public AccpacCompany GetCompany()
        {
            return _company;
        }

        public void Close()
        {
            int level;
            if (_level > 0) TransactionRollback(out level);
            _closed = true;
        }

        internal void CheckWritable()
        {
            if (_readOnly || _closed) throw _session.Fail("The database link is read-only or closed.");
        }

        internal void Written(Table table)
        {
            if (_level > 0) _touched.Add(table);
            else table.Save();
        }
    }

    public class AccpacActiveApp
    {
        private readonly List<AccpacApplication> _apps;

        internal AccpacActiveApp(List<AccpacApplication> apps)
        {
            _apps = apps;
        }

        public int Count { get { return _apps.Count; } }

        public AccpacApplication Item(int index)
        {
            return _apps[index];
        }
    }

    public class AccpacApplication : IAccpacApplication
    {
        internal AccpacApplication(string selector, string pgmId, string pgmVer, short dataLevel)
        {
            Selector = selector;
            PgmID = pgmId;
            PgmVer = pgmVer;
            DataLevel = dataLevel;
        }

        public string PgmID { get; private set; }

        public short DataLevel { get; private set; }

        public string PgmVer { get; private set; }

        public string Selector { get; private set; }

        /// <summary>Installed when the host has a program folder of this application in any version
        /// (Programs/PgmID + three characters); the folder of this very version may still be missing.</summary>
        public bool IsInstalled
        {
            get
            {
                var programs = Host.ProgramsPath;
                return programs != null && Directory.Exists(programs) &&
                       Directory.GetDirectories(programs, PgmID + "???").Any(d => Path.GetFileName(d).Length == PgmID.Length + 3);
            }
        }
    }

    public class AccpacCompany
    {
        internal AccpacCompany()
        {
            HomeCurrency = "";
        }

        public string HomeCurrency { get; internal set; }

        public bool Multicurrency { get; internal set; }
    }
}
