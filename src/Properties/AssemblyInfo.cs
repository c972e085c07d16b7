using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("VelneLio Windows Client")]
[assembly: AssemblyDescription("Zips files and folders and uploads them to VelneLio.")]
[assembly: AssemblyCompany("VelneLio")]
[assembly: AssemblyProduct("VelneLio")]
[assembly: AssemblyCopyright("Copyright © VelneLio")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("VelneLio.WindowsClient.Tests")]
