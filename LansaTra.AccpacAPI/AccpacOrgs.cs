/*
 * Wraps the native organisation functions of a4wapi.dll. An instance opens a handle, and then Get,
 * GetGE, GetNext, Insert, Update and Delete each fill one shared packed OrgStruct buffer, call the
 * native function with it, and convert between that buffer and an AccpacOrg. Open must succeed
 * first, or those calls throw; Close or the finalizer releases the handle. Text fields are
 * space-padded fixed byte arrays, while the database field packs server, DSN and database name
 * into one null-padded string whose layout depends on the driver ID. The static GetOrgs walks the
 * records and collects the SQL Server ones by OrgID.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LansaTra.AccpacAPI
{
  public class AccpacOrgs
  {
    #region Interop
    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgOpen(int reserved, out IntPtr handle);

    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgClose(IntPtr handle);

    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgGet(IntPtr handle, ref OrgStruct org);

    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgGetGE(IntPtr handle, ref OrgStruct org);

    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgGetNext(IntPtr handle, ref OrgStruct org);

    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgInsert(IntPtr handle, ref OrgStruct org);

    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgUpdate(IntPtr handle, ref OrgStruct org);

    [DllImport("a4wapi.dll", CharSet=CharSet.Ansi)]
    private static extern int orgDelete(IntPtr handle, ref OrgStruct org);

    /// <summary>
    /// Pack=1 lays the fields out with no gaps, so Marshal.SizeOf gives
    /// 2+6+60+2+6+2+260+2+128+64+2+2 = 536 bytes. That size goes into wSizeOrg before each native
    /// call. The struct is unsafe because of its fixed byte buffers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    internal unsafe struct OrgStruct
    {
      public ushort              wSizeOrg;
      public fixed byte          bOrgID[AccpacOrgs.SIZEOF_ORGID];
      public fixed byte          bDesc[AccpacOrgs.SIZEOF_ORGDESC];
      public ushort              wOrgType;
      public fixed byte          bSystemOrgID[AccpacOrgs.SIZEOF_ORGID];
      public ushort              wDriverID;
      public fixed byte          bDatabase[AccpacOrgs.SIZEOF_DB];
      public ushort              wSecLevel;
      public fixed byte          bSignonID[AccpacOrgs.SIZEOF_DBUSER];
      public fixed byte          bSignonPW[AccpacOrgs.SIZEOF_DBPWD];
      public ushort              fSecEnabled;
      public ushort              wStatus;
    }
    #endregion Interop

    #region Constants
    /// <summary>
    /// Byte widths of the fixed buffers in OrgStruct. The setters pad strings to these widths, and
    /// each Marshal.Copy on a buffer moves exactly this many bytes.
    /// </summary>
    public const ushort SIZEOF_ORGID   =     6;
    public const ushort SIZEOF_ORGDESC =    60;
    private const ushort SIZEOF_DB     =   260;
    private const ushort SIZEOF_DBUSER =   128;
    private const ushort SIZEOF_DBPWD  =    64;

    /// <summary>
    /// Codes stored in wOrgType. GetOrgData and SetOrgData map exactly these three to AccpacOrgType
    /// and reject any other value.
    /// </summary>
    public const ushort ORG_TYPE_SYSTEM  = 0;
    public const ushort ORG_TYPE_COMPANY = 1;
    public const ushort ORG_TYPE_COMBINED = 2;

    /// <summary>
    /// Driver codes that pick the layout of the packed database string. UnpackDatabase and
    /// PackDatabase fail on any other code.
    /// </summary>
    public const ushort ORG_DRIVERID_PSQL = 0;
    public const ushort ORG_DRIVERID_SQLS = 2;

    public const ushort   ORG_SECLVL_NONE = 0;      // no security
    public const ushort   ORG_SECLVL_DB   = 1;      // database level
    public const ushort   ORG_SECLVL_USER = 2;      // user level

    public const ushort ORG_STATUS_ACTIVE   = 0;
    public const ushort ORG_STATUS_INACTIVE = 1;
    #endregion Constants

    #region Constructor/Destructor
    public AccpacOrgs()
    {
      orgStruct = new OrgStruct();
      _IsOpen   = false;
      handleOrg = IntPtr.Zero;
    }

    /// <summary>
    /// The finalizer releases a handle that was never closed, using the same steps as Close.
    /// </summary>
    ~AccpacOrgs()
    {
      if (_IsOpen)
      {
        orgClose(handleOrg);
        handleOrg = IntPtr.Zero;
        _IsOpen   = false;
      }
    }
    #endregion Constructor/Destructor
    
    #region Public Methods
    /// <summary>
    /// Returns -1 without calling the native library when AccpacConfig reports it is not installed,
    /// and throws if the instance is already open. Otherwise it returns the native result code and
    /// marks the instance open only when that code is 0.
    /// </summary>
    public int Open()
    {
      if (!AccpacConfig.GetInstance().IsInstalled)
      {
        return (-1);
      }
      if (_IsOpen) 
        throw new Exception("orgs is already open");

      int rc =  orgOpen(0, out handleOrg);
      if (rc==0)
        _IsOpen   = true;
      return rc;
    }

    public void Close()
    {
      if (_IsOpen)
      {
        orgClose(handleOrg);
        handleOrg = IntPtr.Zero;
        _IsOpen   = false;
      }
    }

    /// <summary>
    /// On result 0 the buffer is converted to a new AccpacOrg. If conversion fails, the code
    /// becomes BAD_DATA and org keeps whatever the caller passed in, just as it does on any native
    /// error.
    /// </summary>
    public int Get(string sOrgID, ref AccpacOrg org)
    {
      int rc;

      if (!_IsOpen) 
        throw new Exception("orgs is not open");

      // Set before each native call so that the reused buffer always carries its own length (536).
      orgStruct.wSizeOrg = (ushort)Marshal.SizeOf(typeof(OrgStruct));

      SetOrgID(sOrgID);

      rc = orgGet(handleOrg, ref orgStruct);
      if (rc==0) 
      {
        org = GetOrgData();
        if (org==null) 
        {
          rc = Ecodes.BAD_DATA;
        }
      }

      return rc;
    }

    /// <summary>
    /// Same flow as Get, but through orgGetGE. GetOrgs calls this with an empty key to start its
    /// scan.
    /// </summary>
    public int GetGE(string sOrgID, ref AccpacOrg org)
    {
      int rc;

      if (!_IsOpen) 
        throw new Exception("orgs is not open");

      orgStruct.wSizeOrg = (ushort)Marshal.SizeOf(typeof(OrgStruct));

      SetOrgID(sOrgID);

      rc = orgGetGE(handleOrg, ref orgStruct);
      if (rc==0) 
      {
        org = GetOrgData();
        if (org==null) 
        {
          rc = Ecodes.BAD_DATA;
        }
      }

      return rc;
    }

    /// <summary>
    /// No key is set here, so orgGetNext receives the buffer exactly as the previous Get, GetGE or
    /// GetNext on this instance left it.
    /// </summary>
    public int GetNext(ref AccpacOrg org)
    {
      int rc;

      if (!_IsOpen) 
        throw new Exception("orgs is not open");

      orgStruct.wSizeOrg = (ushort)Marshal.SizeOf(typeof(OrgStruct));

      rc = orgGetNext(handleOrg, ref orgStruct);
      if (rc==0) 
      {
        org = GetOrgData();
        if (org==null) 
        {
          rc = Ecodes.BAD_DATA;
        }
      }

      return rc;
    }

    /// <summary>
    /// SetOrgData writes fields in order and may stop partway. On false, the native insert is
    /// skipped and BAD_DATA is returned, leaving a partly overwritten buffer.
    /// </summary>
    public int Insert(AccpacOrg org)
    {
      if (!_IsOpen) 
        throw new Exception("orgs is not open");

      orgStruct.wSizeOrg = (ushort)Marshal.SizeOf(typeof(OrgStruct));

      if (!SetOrgData(org))
        return Ecodes.BAD_DATA;

      return orgInsert(handleOrg, ref orgStruct);
    }

    public int Update(AccpacOrg org)
    {
      if (!_IsOpen) 
        throw new Exception("orgs is not open");

      orgStruct.wSizeOrg = (ushort)Marshal.SizeOf(typeof(OrgStruct));

      if (!SetOrgData(org))
        return Ecodes.BAD_DATA;

      return orgUpdate(handleOrg, ref orgStruct);
    }

    /// <summary>
    /// Only the ID field is rewritten; the other fields still hold whatever the last call left in
    /// the buffer.
    /// </summary>
    public int Delete(AccpacOrg org)
    {
      if (!_IsOpen) 
        throw new Exception("orgs is not open");

      orgStruct.wSizeOrg = (ushort)Marshal.SizeOf(typeof(OrgStruct));

      SetOrgID(org.OrgID);

      return orgDelete(handleOrg, ref orgStruct);
    }
    #endregion Public Methods
  
    #region Private Data
    /// <summary>
    /// The one buffer shared by every native call and helper. The Get helpers read from it and the
    /// Set helpers write into it.
    /// </summary>
    private OrgStruct orgStruct;
    private bool _IsOpen;
    private IntPtr handleOrg; 
    #endregion Private Data
  
    #region Helper Methods
    /// <summary>
    /// Returns null when the type code or the database string cannot be mapped. Callers turn that
    /// into result BAD_DATA.
    /// </summary>
    private AccpacOrg GetOrgData()
    {
      AccpacOrg org = new AccpacOrg();

      org.OrgID = GetOrgID();
      org.Description = GetDescription();
      switch (GetOrgType()) 
      {
        case ORG_TYPE_SYSTEM:
          org.OrgType = AccpacOrgType.System;
          break;
        case ORG_TYPE_COMPANY:
          org.OrgType = AccpacOrgType.Company;
          break;
        case ORG_TYPE_COMBINED:
          org.OrgType = AccpacOrgType.Combined;
          break;
        default:
          return null;
      }
      org.SystemOrgID = GetSystemOrgID();
      // DriverID must be assigned before UnpackDatabase, because that method switches on
      // org.DriverID to choose the string layout.
      org.DriverID = GetDriverID();
      if (!UnpackDatabase(ref org))
      {
        return null;
      }
      org.SecLevel = GetSecurityLevel();
      org.SignonID = GetSignonID();
      org.SignonPW = GetPassword();
      // Any non-zero flag reads as true.
      org.IsSecurityEnabled = GetSecEnabled()!=0;
      org.Status = GetStatus();

      return org;
    }

    /// <summary>
    /// Mirror of GetOrgData: returns false for an unmapped OrgType or for a DriverID that
    /// PackDatabase cannot format. SecLevel and Status are copied without range checks.
    /// </summary>
    private bool SetOrgData(AccpacOrg org)
    {
      SetOrgID(org.OrgID);
      SetDescription(org.Description);
      switch (org.OrgType) 
      {
        case AccpacOrgType.System:
          SetOrgType(ORG_TYPE_SYSTEM);
          break;
        case AccpacOrgType.Company:
          SetOrgType(ORG_TYPE_COMPANY);
          break;
        case AccpacOrgType.Combined:
          SetOrgType(ORG_TYPE_COMBINED);
          break;
        default:
          return false;
      }
      SetSystemOrgID(org.SystemOrgID);
      SetDriverID(org.DriverID);
      if (!PackDatabase(org))
      {
        return false;
      }
      SetSecurityLevel(org.SecLevel);
      SetSignonID(org.SignonID);
      SetPassword(org.SignonPW);
      SetSecEnabled((ushort)(org.IsSecurityEnabled?1:0));
      SetStatus(org.Status);

      return true;
    }

    private unsafe string GetOrgID()
    {
      byte[] b = new byte[SIZEOF_ORGID];
      fixed (byte* p = orgStruct.bOrgID)
      {
        Marshal.Copy(new IntPtr(p), b, 0, SIZEOF_ORGID);
      }
      // Only trailing spaces are trimmed, which undoes the padding added by SetOrgID.
      return Encode.MultiByteToString(b).TrimEnd(' ');
    }

    private unsafe void SetOrgID(string value)
    {
      // Pads with spaces to six characters, so "AB" becomes "AB    ". A null value, or one longer
      // than six characters, throws before anything is copied.
      value += new string(' ', SIZEOF_ORGID-value.Length);
      byte[] b = Encode.StringToMultiByte(value);
      fixed (byte* p = orgStruct.bOrgID)
      {
        Marshal.Copy(b, 0, new IntPtr(p), SIZEOF_ORGID);
      }
    }

    private unsafe string GetDescription()
    {
      byte[] b = new byte[SIZEOF_ORGDESC];
      fixed (byte* p = orgStruct.bDesc)
      {
        Marshal.Copy(new IntPtr(p), b, 0, SIZEOF_ORGDESC);
      }
      return Encode.MultiByteToString(b).TrimEnd(' ');
    }

    private unsafe void SetDescription(string value)
    {
      // Same padding to 60 characters; a null or longer description throws.
      value += new string(' ', SIZEOF_ORGDESC-value.Length);
      byte[] b = Encode.StringToMultiByte(value);
      fixed (byte* p = orgStruct.bDesc)
      {
        Marshal.Copy(b, 0, new IntPtr(p), SIZEOF_ORGDESC);
      }
    }

    private ushort GetOrgType()
    {
      return orgStruct.wOrgType;
    }

    private void SetOrgType(ushort value)
    {
      orgStruct.wOrgType = value;
    }

    private unsafe string GetSystemOrgID()
    {
      byte[] b = new byte[SIZEOF_ORGID];
      fixed (byte* p = orgStruct.bSystemOrgID)
      {
        Marshal.Copy(new IntPtr(p), b, 0, SIZEOF_ORGID);
      }
      return Encode.MultiByteToString(b).TrimEnd(' ');
    }

    private unsafe void SetSystemOrgID(string value)
    {
      value += new string(' ', SIZEOF_ORGID-value.Length);
      byte[] b = Encode.StringToMultiByte(value);
      fixed (byte* p = orgStruct.bSystemOrgID)
      {
        Marshal.Copy(b, 0, new IntPtr(p), SIZEOF_ORGID);
      }
    }

    private ushort GetDriverID()
    {
      return orgStruct.wDriverID;
    }

    private void SetDriverID(ushort value)
    {
      orgStruct.wDriverID = value;
    }

    /// <summary>
    /// Fills ServerName, DSN and DatabaseName from the database field. They start as empty strings
    /// so that parts a layout does not use stay empty.
    /// </summary>
    private unsafe bool UnpackDatabase(ref AccpacOrg org)
    {
      org.ServerName   = string.Empty;
      org.DSN          = string.Empty;
      org.DatabaseName = string.Empty;

      byte[] b = new byte[SIZEOF_DB];
      fixed (byte* p = orgStruct.bDatabase)
      {
        Marshal.Copy(new IntPtr(p), b, 0, SIZEOF_DB);
      }
      string sDatabase = Encode.MultiByteToString(b);
      // Everything from the first null character on is padding and is cut off.
      int i = sDatabase.IndexOf('\0');
      if (i>-1) 
      {
        sDatabase = sDatabase.Substring(0, i);
      }

      string[] arrDatabase;

      switch (org.DriverID) 
      {
        // Layout server.dsn: "SRV.DATA" gives ServerName SRV, and DSN and DatabaseName are both
        // DATA. Any other number of dots fails.
        case ORG_DRIVERID_PSQL:
          arrDatabase = sDatabase.Split('.');
          if (arrDatabase.Length!=2) 
          {
            return false;
          }
          org.ServerName   = arrDatabase[0];
          org.DSN          = arrDatabase[1];
          org.DatabaseName = org.DSN;
          return true;
        case ORG_DRIVERID_SQLS:
          // Layout server..database: "SRV..DB" splits on the literal double dot into SRV and DB,
          // and DSN stays empty. Three or more parts fail.
          if (sDatabase.Contains("..")) 
          {
            arrDatabase = System.Text.RegularExpressions.Regex.Split(sDatabase, System.Text.RegularExpressions.Regex.Escape(".."));
            if (arrDatabase.Length!=2) 
            {
              return false;
            }
            org.ServerName    = arrDatabase[0];
            org.DatabaseName  = arrDatabase[1];
          }
          else 
          {
            // Layout .dsn.database: ".MYDSN.DB" splits into "", MYDSN and DB. The first part is
            // ignored, and the server name is looked up from the system ODBC DSN instead.
            arrDatabase = sDatabase.Split('.');
            if (arrDatabase.Length!=3)
            {
              return false;
            }
            org.DSN           = arrDatabase[1];
            org.ServerName    = GetServerName(org);
            org.DatabaseName  = arrDatabase[2];
          }
          return true;
        default:
          return false;
      }
    }

    private unsafe bool PackDatabase(AccpacOrg org)
    {
      string sDatabase;

      switch (org.DriverID) 
      {
        case ORG_DRIVERID_PSQL:
          // Builds the inverse of UnpackDatabase's layouts and pads with null characters to 260. A
          // string longer than 260 characters makes the padding count negative and throws.
          sDatabase = string.Format("{0}.{1}", org.ServerName, org.DSN);
          sDatabase += new string('\0', SIZEOF_DB - sDatabase.Length);
          break;
        case ORG_DRIVERID_SQLS:
          // A non-empty DSN selects the .dsn.database form, so ServerName is not stored; otherwise
          // server..database is written.
          if (org.DSN.Length>0) 
          {
            sDatabase = string.Format(".{0}.{1}", org.DSN, org.DatabaseName);
          }
          else 
          {
            sDatabase = string.Format("{0}..{1}", org.ServerName, org.DatabaseName);
          }
          sDatabase += new string('\0', SIZEOF_DB - sDatabase.Length);
          break;
        default:
          return false;
      }

      byte[] b = Encode.StringToMultiByte(sDatabase);
      fixed (byte* p = orgStruct.bDatabase)
      {
        Marshal.Copy(b, 0, new IntPtr(p), SIZEOF_DB);
      }
      return true;
    }

    /// <summary>
    /// Returns an empty string when DSN is empty or when ODBCManager finds no system DSN of that
    /// name.
    /// </summary>
    private string GetServerName(AccpacOrg org)
    {
      if (org.DSN.Length>0) 
      {
        ODBCDSN dsn = ODBCManager.GetSystemDSN(org.DSN);
        if (dsn!=null) 
        {
          return dsn.ServerName;
        }
      }
      return string.Empty;
    }

    private ushort GetSecurityLevel()
    {
      return orgStruct.wSecLevel;
    }

    private void SetSecurityLevel(ushort value)
    {
      orgStruct.wSecLevel = value;
    }

    private unsafe string GetSignonID()
    {
      byte[] b = new byte[SIZEOF_DBUSER];
      fixed (byte* p = orgStruct.bSignonID)
      {
        Marshal.Copy(new IntPtr(p), b, 0, SIZEOF_DBUSER);
      }
      return Encode.MultiByteToString(b).TrimEnd(' ');
    }

    private unsafe void SetSignonID(string value)
    {
      value += new string(' ', SIZEOF_DBUSER-value.Length);
      byte[] b = Encode.StringToMultiByte(value);
      fixed (byte* p = orgStruct.bSignonID)
      {
        Marshal.Copy(b, 0, new IntPtr(p), SIZEOF_DBUSER);
      }
    }

    /// <summary>
    /// Returns all 64 raw bytes, without trimming or decoding.
    /// </summary>
    private unsafe byte[] GetPassword()
    {
      byte[] b = new byte[SIZEOF_DBPWD];
      fixed (byte* p = orgStruct.bSignonPW)
      {
        Marshal.Copy(new IntPtr(p), b, 0, SIZEOF_DBPWD);
      }
      return b;
    }

    /// <summary>
    /// Marshal.Copy reads 64 bytes from value, so an array shorter than 64 throws.
    /// </summary>
    private unsafe void SetPassword(byte[] value)
    {
      fixed (byte* p = orgStruct.bSignonPW)
      {
        Marshal.Copy(value, 0, new IntPtr(p), SIZEOF_DBPWD);
      }
    }

    private ushort GetSecEnabled()
    {
      return orgStruct.fSecEnabled;
    }

    private void SetSecEnabled(ushort value)
    {
      orgStruct.fSecEnabled = value;
    }

    private ushort GetStatus()
    {
      return orgStruct.wStatus;
    }

    private void SetStatus(ushort value)
    {
      orgStruct.wStatus = value;
    }
    #endregion Helper Methods

    #region Static Method to Return Accpac Organisations
    /// <summary>
    /// Returns null when the library is not installed or when anything throws, including
    /// Dictionary.Add on a repeated OrgID. If Open fails, it returns an empty dictionary.
    /// </summary>
    public static Dictionary<string, AccpacOrg> GetOrgs()
    {
      if (!AccpacConfig.GetInstance().IsInstalled)
      {
        return (null);
      }

      Dictionary<string, AccpacOrg> dAccpacOrgs = new Dictionary<string, AccpacOrg>();
      AccpacOrgs accpacOrgs   = new AccpacOrgs();
      try 
      {
        int rc;
        rc = accpacOrgs.Open();
        if (rc == 0) 
        {
          AccpacOrg accpacOrg   = new AccpacOrg();
          // An empty key with GetGE positions the cursor at the first record. A record that
          // cannot be read as an organisation (BAD_DATA) is passed over; the loop stops on any
          // other non-zero code.
          rc = accpacOrgs.GetGE(string.Empty, ref accpacOrg); 
          while (rc==0 || rc==Ecodes.BAD_DATA) 
          {
            if (rc==0 && accpacOrg.DriverID == ORG_DRIVERID_SQLS) 
            {
              // Only get SQL Server organisations.
              dAccpacOrgs.Add(accpacOrg.OrgID, accpacOrg);
            }
            rc = accpacOrgs.GetNext(ref accpacOrg);
          }
          if (rc == Ecodes.EOF) 
          {
            // Indicate OK.
            rc = 0;
          }
          // Close acts only while the instance is open, so the second call in finally does nothing
          // after this one.
          accpacOrgs.Close();
        }
      } 
      catch 
      { 
        return (null); 
      }
      finally 
      { 
        accpacOrgs.Close(); 
      }
      return dAccpacOrgs;
    }
    #endregion Static Method to Return Accpac Organisations
  }
}
