using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ValsaTo")]
[assembly: AssemblyProduct("ValsaTo")]
[assembly: AssemblyCompany("WelreVan, Inc")]
[assembly: AssemblyCopyright("Copyright © WelreVan, Inc")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("4.7.0.134")]
[assembly: AssemblyFileVersion("4.7.0.134")]
