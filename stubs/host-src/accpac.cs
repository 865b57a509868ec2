// Stand-in for the host's desktop executable, accpac.exe. Only its file version is read: major.minor
// is the host version, the build part the revision letter (0 = A) and the private part the build
// number. tools/prepare-host.sh compiles it into the working host's Programs/Runtime folder.
using System;
using System.Reflection;

[assembly: AssemblyTitle("Accounting host desktop (stand-in)")]
[assembly: AssemblyVersion("6.9.0.102")]
[assembly: AssemblyFileVersion("6.9.0.102")]

namespace AccpacStandIn
{
    public static class Program
    {
        public static int Main()
        {
            Console.WriteLine("Stand-in of the accounting host desktop; nothing to run.");
            return 0;
        }
    }
}
