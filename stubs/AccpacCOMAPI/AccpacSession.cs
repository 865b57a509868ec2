// Stand-in for the host's COM API (AccpacCOMAPI): the session. Open signs on against the users
// file of the stand-in site (SharedData/SITE/users.txt: USERID|PASSWORD lines) and a company
// folder SharedData/COMPANY/<ORGID> holding company.txt. Failures are put in Errors and thrown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace AccpacCOMAPI
{
    public class AccpacSession
    {
        private bool _initialised;
        private string _companyDir;

        public AccpacSession()
        {
            Errors = new AccpacErrors();
        }

        public AccpacErrors Errors { get; private set; }

        internal bool IsOpened { get; private set; }

        /// <summary>
        /// This stub ignores all four arguments and only records that Init ran; the host's session
        /// uses them to identify the calling program.
        /// </summary>
        public void Init(string objectHandle, string appID, string programName, string appVersion)
        {
            _initialised = true;
        }

        public void Open(string userID, string password, string companyID, DateTime sessionDate, int flags, string reserved)
        {
            if (!_initialised) throw Fail("The session has not been initialised.");
            if (Host.SharedDataPath == null) throw Fail("The host's shared data folder cannot be found.");
            userID = (userID ?? "").Trim().ToUpperInvariant();
            var users = Path.Combine(Host.SharedDataPath, "SITE", "users.txt");
            var known = File.Exists(users) && File.ReadAllLines(users)
                .Where(l => !l.StartsWith("#") && l.Contains("|"))
                .Any(l => l.Split('|')[0].Trim().ToUpperInvariant() == userID && l.Substring(l.IndexOf('|') + 1).Trim() == (password ?? ""));
            if (!known) throw Fail("Invalid user ID or password.");
            var dir = Host.CompanyDir(companyID ?? "");
            if (string.IsNullOrWhiteSpace(companyID) || !File.Exists(Path.Combine(dir, "company.txt")))
                throw Fail(string.Format("Company {0} does not exist.", companyID));
            _companyDir = dir;
            IsOpened = true;
        }

        public AccpacDBLink OpenDBLink(tagDBLinkTypeEnum linkType, tagDBLinkFlagsEnum flags)
        {
            if (!IsOpened) throw Fail("The session is not open.");
            return new AccpacDBLink(this, _companyDir, flags);
        }

        /// <summary>The licence service of the host: nothing is licensed here.</summary>
        public tagLicenseStatus LicenseStatus(string applicationID, string version)
        {
            // Always LICENSE_NOTFOUND in this stub, whatever the application and version, unlike
            // the host, which checks installed licences.
            return tagLicenseStatus.LICENSE_NOTFOUND;
        }

        public void Close()
        {
            IsOpened = false;
        }

        internal Exception Fail(string message)
        {
            Errors.Put(message, tagErrorPriority.ERRPRI_ERROR);
            return new COMException(message);
        }
    }

    public class AccpacErrors
    {
        private readonly List<AccpacError> _errors = new List<AccpacError>();

        public int Count { get { return _errors.Count; } }

        public AccpacError Item(int index)
        {
            return _errors[index];
        }

        internal void Put(string message, tagErrorPriority priority)
        {
            _errors.Add(new AccpacError(message, priority));
        }

        public void Clear()
        {
            _errors.Clear();
        }
    }

    public class AccpacError
    {
        internal AccpacError(string message, tagErrorPriority priority)
        {
            Message = message;
            Priority = priority;
        }

        public string Message { get; private set; }

        public tagErrorPriority Priority { get; private set; }
    }
}
