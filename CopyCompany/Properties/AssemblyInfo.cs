using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Copy Company")]
[assembly: AssemblyDescription("Copies the set-up records of accounting applications from one company into another.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Contoso Software Inc.")]
[assembly: AssemblyProduct("Copy Company")]
[assembly: AssemblyCopyright("Copyright © Contoso Software Inc.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.
[assembly: ComVisible(false)]

// The build and revision numbers are generated at compile time: build is the number of days
// since 1 January 2000 and revision half the number of seconds since midnight (local time).
// Helper.BuildDate reads the build date back from them.
[assembly: AssemblyVersion("1.0.*")]

[assembly: InternalsVisibleTo("CopyCompany.Tests")]
