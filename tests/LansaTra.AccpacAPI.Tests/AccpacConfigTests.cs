/*
 * Checks what AccpacConfig.GetInstance reports for a prepared host laid out beside the registry
 * folder named by MONO_REGISTRY_PATH: install paths, file version, edition, product update, site
 * details and the version string in two languages. Every expected path derives from HostRoot. The
 * not-installed case needs a new AppDomain, where GetInstance reads again, with the variable
 * pointed at an empty folder. The variable is restored and the folder removed afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace LansaTra.AccpacAPI.Tests
{
    /// <summary>
    /// Runs against the working stand-in host that tools/prepare-host.sh writes beside the
    /// registry folder named by MONO_REGISTRY_PATH.
    /// </summary>
    public class AccpacConfigTests
    {
        private static string HostRoot
        {
            get
            {
                string registry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
                // An unset variable fails the test here with a message rather than giving wrong
                // paths.
                Assert.False(String.IsNullOrEmpty(registry), "MONO_REGISTRY_PATH is not set");
                // TrimEnd drops a trailing slash so that GetDirectoryName yields the registry's
                // parent. For example, "/x/registry/" becomes "/x/registry", whose parent "/x"
                // gives "/x/host".
                return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(registry).TrimEnd('/')), "host");
            }
        }

        [Fact]
        public void DetectsTheInstallationAndItsPaths()
        {
            AccpacConfig config = AccpacConfig.GetInstance();
            Assert.True(config.IsInstalled);
            Assert.Equal(Path.Combine(HostRoot, "Programs"), config.ProgramsPath);
            Assert.Equal(Path.Combine(HostRoot, "Programs", "Runtime"), config.RuntimePath);
            Assert.Equal(Path.Combine(HostRoot, "SharedData"), config.SharedDataPath);
            Assert.Equal(Path.Combine(HostRoot, "SharedData", "SITE"), config.SitePath);
            Assert.Equal(Path.Combine(HostRoot, "SharedData", "COMPANY"), config.CompanyPath);
            Assert.True(config.CanAccessSharedDataDirectory);
        }

        [Fact]
        public void ReadsVersionEditionProductUpdateAndPasswordComplexity()
        {
            AccpacConfig config = AccpacConfig.GetInstance();
            // accpac.exe carries file version 6.9.0.102, A4W.INI ProductUpdate=10 (a number, above "2"), Edition is 3.
            Assert.Equal(6, config.VersionMajor);
            Assert.Equal(9, config.VersionMinor);
            Assert.Equal(0, config.VersionRevision);
            Assert.Equal(102, config.VersionBuild);
            Assert.Equal(3, config.ProductEdition);
            // ProductUpdate is kept as a string and compared as "10".
            Assert.Equal("10", config.ProductUpdate);
            Assert.True(config.SupportsIncreasedPasswordComplexity);
        }

        [Fact]
        public void ReadsTheSiteConfiguration()
        {
            AccpacConfig config = AccpacConfig.GetInstance();
            Assert.Equal("LT-000123", config.ClientID);
            Assert.Equal("Sample Client Pty Ltd", config.ClientName);
            Assert.Equal("Sample Dealer Inc.", config.DealerName);
            Assert.Equal("Jane Consultant", config.ConsultantName);
            Assert.Equal("John Contact", config.ContactName);
            Assert.True(config.OptIn);
        }

        [Fact]
        public void BuildsTheVersionStringFromTheDesktopStrings()
        {
            AccpacConfig config = AccpacConfig.GetInstance();
            // The string joins the version (6 and 9 shown as "6.9A"), the edition name, the build
            // and the product update. The language code picks the words, here English and French.
            Assert.Equal("(6.9A) (Advanced) (Build 102) (Product Update 10)", config.GetVersionString("ENG"));
            Assert.Equal("(6.9A) (Avancée) (Version 102) (Mise à jour du produit 10)", config.GetVersionString("FRA"));
        }

        [Fact]
        public void NotInstalledWhenTheRegistryKeyIsAbsent()
        {
            // AccpacConfig is a singleton, so a fresh AppDomain reads the configuration again, here
            // from an empty registry.
            string emptyRegistry = Path.Combine(Path.GetTempPath(), "accpac-empty-registry-" + Guid.NewGuid().ToString("N"));
            // Kept so the variable can be put back.
            string registry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            Directory.CreateDirectory(emptyRegistry);
            // The domain is created with the current setup information so that it can load this
            // test assembly.
            AppDomain domain = AppDomain.CreateDomain("NotInstalled", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Environment variables belong to the process, so the new domain sees the empty
                // folder too. This is also why finally must restore the variable for the tests
                // that follow.
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", emptyRegistry);
                // Probe derives from MarshalByRefObject, so this returns a proxy and Run executes
                // in the new domain.
                Probe probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                // Expected: not installed, GetOrgs returning null, and an empty version string.
                Assert.Equal("False|True|", probe.Run());
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
                // The domain is unloaded before its registry folder is deleted.
                AppDomain.Unload(domain);
                Directory.Delete(emptyRegistry, true);
            }
        }

        /// <summary>
        /// Runs inside the other AppDomain: installed?, GetOrgs gives null?, version string.
        /// </summary>
        public class Probe : MarshalByRefObject
        {
            public string Run()
            {
                AccpacConfig config = AccpacConfig.GetInstance();
                // Booleans print as "True" or "False" in the joined text.
                return config.IsInstalled + "|" + (AccpacOrgs.GetOrgs() == null) + "|" + config.GetVersionString("ENG");
            }
        }
    }
}
