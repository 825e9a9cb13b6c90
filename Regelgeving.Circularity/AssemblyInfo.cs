using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#if RELEASE
[assembly: AssemblyTitle("Regelgeving.Circularity")]
#else
[assembly: AssemblyTitle("Regelgeving.Circularity (" + GitFriendlyVersion.Number.Branch + "+" + GitFriendlyVersion.Number.SHA + ")")]
#endif
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Software")]
[assembly: AssemblyProduct("Regelgeving.Circularity")]
[assembly: AssemblyCopyright("Copyright (C) Example Software 2019")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: Guid("21a3fcb9-3ad8-4048-99f4-5acd27aa26bf")]
[assembly: AssemblyVersion("2024.2.0.2")]
[assembly: NeutralResourcesLanguage("en-001")]
