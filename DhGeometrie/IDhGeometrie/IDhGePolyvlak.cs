/*
 * Declares a dual COM object whose only own member is a read-write collection of surfaces,
 * DhGeOppervlakken.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("A3B06F87-BF58-4A6F-B5B1-9CF5F76F00F3"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGePolyvlak : IDhGeObject
	{
		DhGeOppervlakken Oppervlakken {get; set;}

	} // IDhGePolyvlak
} // IDhGeometrie
