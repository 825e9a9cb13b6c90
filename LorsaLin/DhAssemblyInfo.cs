using System;
using System.Reflection;
using System.Runtime.InteropServices;

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[ assembly: AssemblyTitle("Basis")]
[ assembly: AssemblyDescription("Basis DHB")]
[ assembly: AssemblyConfiguration("Release")]
[ assembly: AssemblyCompany("Voorbeeldbedrijf B.V.")]
[ assembly: AssemblyProduct("DHB")]
[ assembly: AssemblyCopyright("Copyright ©  Voorbeeldbedrijf B.V.")]
[ assembly: AssemblyTrademark("")]
[ assembly: AssemblyCulture("")]

//
// Version information for an assembly consists of the following four values:
//
//	  Major Version
//	  Minor Version 
//	  Build Number
//	  Revision
//
[ assembly: AssemblyVersion("2024.2.0.2")]

[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyName("")]

namespace LorsaLin
{
	[ComVisible (false )]
	public class DhAssemblyInfo
	{
		public const string Configuration = "Release";
		public const string BouwDatum = "2024-03-20 07-11";
		public const string Company = "Voorbeeldbedrijf";
		public const string Product = "Het SyveNex";
		public const string Copyright = "Copyright © 2024 Voorbeeldbedrijf BV";
		public const string Trademark = @"";
		public const string Culture = @"";
		public const string Version = @"2024.2.0.2";
	}
}
