/*
 * Declares a dual COM interface, extended by many geometry interfaces in this document, whose
 * three members each take a file name.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	
	[Guid("C48B042B-8174-4299-BE2E-2260304F74EA"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeObject
	{
		void Write(string FileNaam);
		void Read(string FileNaam);
		void Dump(string FileNaam);
	} // IDhGeObject
} // IDhGeometrie
