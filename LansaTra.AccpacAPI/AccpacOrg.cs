using System;

namespace LansaTra.AccpacAPI
{
    /// <summary>
    /// Plain data holder for one organization's settings, filled in by other code. Its only logic
    /// is ServerType, which turns DriverID into a display name.
    /// </summary>
    public class AccpacOrg
    {
        public String OrgID;
        public String Description;
        public AccpacOrgType OrgType;
        public ushort DriverID;
        public String SystemOrgID;
        public String ServerName;
        public String DSN;
        public String DatabaseName;
        public ushort SecLevel;
        public String SignonID;
        public byte[] SignonPW;
        public bool IsSecurityEnabled;
        public ushort Status;

        public String ServerType
        {
            get
            {
                // Only DriverID 0 and 2 have names; any other value reads as "Unknown".
                switch (this.DriverID)
                {
                    case 0: return "Pervasive.SQL";
                    case 2: return "Microsoft SQL Server";
                    default: return "Unknown";
                }
            } 
        }
        public AccpacOrg()
        {
            // default contructor
        }
    }
}
