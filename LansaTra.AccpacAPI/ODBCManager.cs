using System;
using Microsoft.Win32;

namespace LansaTra.AccpacAPI
{
    /// <summary>
    /// One system data source name as the ODBC administrator stores it in the registry.
    /// </summary>
    public class ODBCDSN
    {
        public string Name { get; private set; }

        public string ServerName { get; private set; }

        public ODBCDSN(string name, string serverName)
        {
            this.Name = name;
            this.ServerName = serverName;
        }
    }

    /// <summary>
    /// Reads system DSNs from HKEY_LOCAL_MACHINE\SOFTWARE\ODBC\ODBC.INI.
    /// </summary>
    public static class ODBCManager
    {
        private const string ODBC_INI_KEY = @"SOFTWARE\ODBC\ODBC.INI";

        /// <summary>
        /// Returns null when no system DSN of that name exists. A DSN without a Server value gets
        /// an empty server name.
        /// </summary>
        public static ODBCDSN GetSystemDSN(string dsnName)
        {
            if (String.IsNullOrEmpty(dsnName)) return null;
            try
            {
                using (RegistryKey rkDSN = Registry.LocalMachine.OpenSubKey(ODBC_INI_KEY + @"\" + dsnName))
                {
                    if (rkDSN == null) return null;
                    object oServer = rkDSN.GetValue("Server");
                    return new ODBCDSN(dsnName, (oServer == null) ? String.Empty : oServer.ToString());
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
