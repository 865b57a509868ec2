/*
 * Locates a desktop accounting installation and collects its settings once per process behind a
 * lazily created singleton. The private constructor runs GetConfig, which must call GetPaths
 * first: it reads the Programs and SharedData folders from a LocalMachine registry key and checks
 * that the runtime folder, its two files and the SITE folder exist. Every later step reads the
 * paths it sets. If any check fails, GetConfig returns false before the other steps run, so
 * IsInstalled is false and the version fields keep their defaults. Otherwise the edition, file
 * version, product update, shared-folder write access and the site record from the native
 * a4wapi.dll are read in turn into read-only properties.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace LansaTra.AccpacAPI
{
    public class AccpacConfig
    {
        // Singleton Pattern.
        static volatile AccpacConfig instance;
        static object syncRoot = new Object();

        /// <summary>
        /// Fixed field widths for SITECNFGREC; each must equal the width of the native record's
        /// field, because the record size handed to sitecnfgGet is computed from the struct.
        /// </summary>
        private const int SIZEOF_ORGID = 6;
        private const int SIZEOF_CLIENTID = 60;
        private const int SIZEOF_CLIENTNAME = 60;
        private const int SIZEOF_CLIENTCONTACT = 35;
        private const int SIZEOF_DEALERNAME = 35;
        private const int SIZEOF_CONSULTANTNAME = 35;
        private const int SIZEOF_DBDATE = 5;

        private bool GetConfig()
        {
            // The later steps build paths from RuntimePath and SharedDataPath, so nothing else
            // runs when they are missing.
            if (!this.GetPaths()) return false;

            try
            {
                // The runtime folder becomes the process current directory before any a4wapi.dll
                // call is made; a failure is only logged and does not stop the rest.
                Directory.SetCurrentDirectory(this.RuntimePath);
            }
            catch
            {
                Logger.LogError("Error setting current directory to the Sage 300 runtime folder.");
            }

            this.GetEdition();
            this.GetVersion();
            this.GetProductUpdate();
            // Password complexity holds from version 6.9 with product update "2" or later, or any
            // major version above 6.
            this.SupportsIncreasedPasswordComplexity =
                ((this.VersionMajor == 6 && this.VersionMinor == 9 && int.TryParse(this.ProductUpdate, out int productUpdate) && productUpdate >= 2) || this.VersionMajor > 6);
            // Worked case for the line above: version 6.9 with ProductUpdate "" fails TryParse and
            // gives false, "3" gives true, and 7.0 gives true whatever the update is.
            this.CanAccessSharedDataDirectory = this.UserCanAccessSharedDataDirectory();
            this.GetSiteConfig();

            return true;
        }

        private bool GetPaths()
        {
            try
            {
                // OpenSubKey returns null when the key is absent; the GetValue call in
                // AccpacRegistryFolder then throws, and the catch turns that into false.
                RegistryKey rkAccpac = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ACCPAC International, Inc.\ACCPAC\Configuration");
                this.ProgramsPath = AccpacRegistryFolder(rkAccpac, "Programs");
                if (this.ProgramsPath == null) return false;

                this.RuntimePath = Path.Combine(this.ProgramsPath, "Runtime");
                if (!Directory.Exists(this.RuntimePath)) return false;

                string fileAPI = Path.Combine(this.RuntimePath, "a4wapi.dll");
                string fileEXE = Path.Combine(this.RuntimePath, "accpac.exe");
                if (!File.Exists(fileAPI) || !File.Exists(fileEXE)) return false;

                this.SharedDataPath = AccpacRegistryFolder(rkAccpac, "SharedData");
                if (this.SharedDataPath == null) return false;
                
                this.SitePath = Path.Combine(this.SharedDataPath, "SITE");
                if (!Directory.Exists(this.SitePath)) return false;

                this.CompanyPath = Path.Combine(this.SharedDataPath, "COMPANY");
                this.UserPath = Path.Combine(this.SharedDataPath, "USER");

                return true;
            }
            catch
            {
                return false;
            }
        }

        private string AccpacRegistryFolder(RegistryKey rkAccpac, string sFolder)
        {
            object oAccpacFolder = rkAccpac.GetValue(sFolder);
            // Yields null for a missing value, which GetPaths treats as "not installed".
            return (oAccpacFolder == null) ? null : oAccpacFolder.ToString();
        }

        private bool UserCanAccessSharedDataDirectory()
        {
            // Make sure the SharedData folder is writable
            if (!this.IsDirectoryWritable(this.SharedDataPath)) return false;

            // Now let's test whether the COMPANY and SITE subfolders are writable
            // (This will typically give us a better indication of whether we might have a problem writing to them. 
            // For instance, if SharedData is on a network share there could be differences in permissions here.)
            try
            {
                // SITE already exists, because GetPaths checks it, but COMPANY is only a built
                // path, so CreateDirectory makes it if absent and is a no-op otherwise.
                Directory.CreateDirectory(this.CompanyPath);
                if (!this.IsDirectoryWritable(this.CompanyPath)) return false;
            }
            catch
            {
                return false;
            }

            try
            {
                Directory.CreateDirectory(this.SitePath);
                if (!this.IsDirectoryWritable(this.SitePath)) return false;
            }
            catch
            {
                return false;
            }

            // If we get to this point, then we have failed to find any problems accessing the SharedData directory
            return true;
        }

        private bool IsDirectoryWritable(string dir)
        {
            try
            {
                // Buffer size 1 and DeleteOnClose remove the probe file as soon as the using block
                // disposes the stream, so a successful test leaves nothing behind; any exception,
                // such as access denied, counts as not writable.
                using (FileStream fs = File.Create(Path.Combine(dir, "xyz_zyx.txt"),
                    1, (FileOptions.DeleteOnClose)))
                {
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void GetEdition()
        {
            try
            {
                RegistryKey rkAccpac = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ACCPAC International, Inc.\ACCPAC\Configuration");
                // GetValue returns 1 when the Edition value is absent; a value Convert.ToInt32
                // cannot parse throws and also ends at 1.
                object objEdition = rkAccpac.GetValue("Edition", 1);
                this.ProductEdition = Convert.ToInt32(objEdition);
            }
            catch
            {
                this.ProductEdition = 1;    // default to Bookkeeper
            }            
        }


        private void GetVersion()
        {
            try
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Path.Combine(this.RuntimePath, "accpac.exe"));
                this.VersionMajor = fvi.FileMajorPart;
                this.VersionMinor = fvi.FileMinorPart;
                this.VersionBuild = fvi.FilePrivatePart;
                this.VersionRevision = fvi.FileBuildPart;       // 0=A, 1=B, 2=C and so on
            }
            catch
            {
                // try to maintain safe defaults
            }
        }

        private void GetProductUpdate()
        {
            try
            {
                IniFile inifile = new IniFile(Path.Combine(this.RuntimePath, "A4W.INI"));
                this.ProductUpdate = inifile.IniReadValue("General", "ProductUpdate");
            }
            catch
            {
                // An empty ProductUpdate makes GetVersionString drop its product-update part and
                // fails the password-complexity parse.
                this.ProductUpdate = String.Empty;
            }
        }

        /// <summary>
        /// Any language other than FRA or ESN keeps the English captions, and any exception,
        /// including one from DesktopResources, yields an empty string.
        /// </summary>
        public string GetVersionString(String language = "ENG")
        {
            try
            {
                if (!this.IsInstalled) return String.Empty;

                string sBuildCaption = "Build";
                string sProductUpdateCaption = "Product Update";
                string sVersionString;
                switch (language)
                {
                    case "FRA":
                        sBuildCaption = "Version";
                        sProductUpdateCaption = "Mise à jour du produit";
                        break;
                    case "ESN":
                        sBuildCaption = "Build";
                        sProductUpdateCaption = "Actualización del Producto";
                        break;
                }

                DesktopResources resources = new DesktopResources(language);
                // The revision becomes a letter by offsetting from 'A', so 6.9 with revision 2
                // gives "6.9C".
                sVersionString = this.VersionMajor.ToString() + "." + this.VersionMinor.ToString() + (char)('A' + this.VersionRevision);
                // The resource id starts at 3510 for edition 1, so edition 3 reads id 3512.
                string edition = resources.GetResString((uint)(3510 + this.ProductEdition - 1));
                if (!String.IsNullOrEmpty(this.ProductUpdate))
                {
                    // Example for ENG, version 6.9A, build 100, update "2": "(6.9A) (<edition>)
                    // (Build 100) (Product Update 2)".
                    return String.Format("({0}) ({1}) ({2} {3}) ({4} {5})",
                        sVersionString, edition, sBuildCaption, this.VersionBuild, sProductUpdateCaption, this.ProductUpdate);
                }
                return String.Format("({0}) ({1}) ({2} {3})",
                    sVersionString, edition, sBuildCaption, this.VersionBuild);
            }
            catch
            {
                return String.Empty;
            }
        }

        private AccpacConfig()
        {
            // Runs once per process, from GetInstance.
            this.IsInstalled = this.GetConfig();
        }

        public static AccpacConfig GetInstance()
        {
            // Double-checked locking: the lock is taken only while no instance exists, and the
            // inner test stops two threads that both passed the outer test from each building one.
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new AccpacConfig();
                    }
                }
            }
            return instance;
        }

        private bool GetSiteConfig()
        {
            bool isOpened = false;
            int siteConfigHandle = 0;
            try
            {
                // The native calls signal success with 0; any other code, from Open or Get, falls
                // through to the logged error with that code.
                int c = AccpacConfig.sitecnfgOpen(ref siteConfigHandle, this.SharedDataPath);
                if (c == 0)
                {
                    isOpened = true;
                    AccpacConfig.SITECNFGREC sitecnfgrec = new AccpacConfig.SITECNFGREC
                    {
                        bOrgID = new string(' ', SIZEOF_ORGID)
                    };
                    int recordSize = Marshal.SizeOf(typeof(AccpacConfig.SITECNFGREC));
                    c = AccpacConfig.sitecnfgGet(siteConfigHandle, ref sitecnfgrec, recordSize);
                    if (c == 0)
                    {
                        this.ClientID = sitecnfgrec.bClientID.TrimEnd();
                        // Only the client name is also trimmed at the start.
                        this.ClientName = sitecnfgrec.bClientName.TrimEnd().TrimStart();
                        this.DealerName = sitecnfgrec.bDealerName.TrimEnd();
                        this.ConsultantName = sitecnfgrec.bConsultantName.TrimEnd();
                        this.ContactName = sitecnfgrec.bClientContact.TrimEnd();
                        this.OptIn = sitecnfgrec.wOptIn != 0;
                        return true;
                    }
                }
                Logger.LogError(string.Format("Error reading Sage 300 configuration settings. Error code = {0}.", c));
                return false;
            }
            catch (Exception ex)
            {
                Logger.LogError("Unable to read Sage 300 configuration settings." + Environment.NewLine + "   Exception: " + ex.Message);
                return false;
            }
            finally
            {
                // Close is called only when Open returned 0, so a failed open never passes its
                // unset handle of 0 to sitecnfgClose.
                if (isOpened)
                {
                    AccpacConfig.sitecnfgClose(siteConfigHandle);
                }
            }
        }

        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]
        private static extern int sitecnfgOpen(ref int handle, string shareddatadirectory);

        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]
        private static extern int sitecnfgClose(int handle);

        [DllImport("a4wapi.dll", CharSet = CharSet.Ansi)]
        private static extern int sitecnfgGet(int handle, ref AccpacConfig.SITECNFGREC rec, int recsize);

        /// <summary>
        /// True only when GetPaths found every required folder and file.
        /// </summary>
        public bool IsInstalled { get; private set; }

        public bool CanAccessSharedDataDirectory { get; private set; }

        public string ProgramsPath { get; private set; }

        public string RuntimePath { get; private set; }

        public string SharedDataPath { get; private set; }

        public string SitePath { get; private set; }

        public string CompanyPath { get; private set; }

        public string UserPath { get; private set; }

        public int ProductEdition { get; private set; }

        public int VersionMajor { get; private set; }

        public int VersionMinor { get; private set; }

        /// <summary>
        /// Letter offset shown after the version in GetVersionString, where 0 is shown as A.
        /// </summary>
        public int VersionRevision { get; private set; }

        public int VersionBuild { get; private set; }

        public string ProductUpdate { get; private set; }

        public bool SupportsIncreasedPasswordComplexity { get; private set; }

        public string ClientID { get; private set; }

        public string ClientName { get; private set; }

        public bool OptIn { get; private set; }

        public string DealerName { get; private set; }

        public string ConsultantName { get; private set; }

        public string ContactName { get; private set; }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct SITECNFGREC
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SIZEOF_ORGID)]
            private char[] arrOrgID;
            /// <summary>
            /// Wraps the char array so callers can set it from a string; the setter copies the
            /// string's characters as they are, so its length sets the array length.
            /// </summary>
            public String bOrgID
            {
                get
                {
                    return new string(arrOrgID);
                }
                set
                {
                    this.arrOrgID = value.ToCharArray();
                }
            }

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SIZEOF_CLIENTID)]
            public string bClientID;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SIZEOF_CLIENTNAME)]
            public string bClientName;

            public ushort wOptIn;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SIZEOF_DBDATE)]
            public byte[] bDateToCallHome;

            public ushort wCallHomeFailures;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SIZEOF_DBDATE)]
            public byte[] bLastCallHome;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SIZEOF_DEALERNAME)]
            public string bDealerName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SIZEOF_CONSULTANTNAME)]
            public string bConsultantName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SIZEOF_CLIENTCONTACT)]
            public string bClientContact;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] bFiller;
        }
    }
}
