using System.Reflection;

[assembly: AssemblyTitle("Chinese.Droid")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("Chinese.Droid")]
[assembly: AssemblyCopyright("Jordan Sample")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("1.0.44.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
