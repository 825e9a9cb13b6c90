/*
 * Declares a dual COM collection of DhGeParameter items with an int-returning Add, a Count and a
 * read-write integer indexer; it does not extend IDhGeObjecten.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	[Guid("6E725915-533D-47F0-9297-48EF4A80BFE1"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameters 

	{
		int Add(DhGeParameter Parameter); 

		int Count {get;}

		DhGeParameter this[int Index] {get; set;}

	} // IDhGeParameters
} // IDhGeometrie
