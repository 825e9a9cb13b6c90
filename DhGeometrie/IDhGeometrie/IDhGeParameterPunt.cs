/*
 * Declares a dual COM zero-dimensional element carrying one read-write point, with a Copy that
 * returns an untyped object.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("9CF8B543-2E3F-46EE-B838-2E806169DB4D"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameterPunt  : IDhGe0DElement
	{
		DhGePunt Punt {get; set;}

		object Copy();

	}	// IDhGeParameterPunt
} // IDhGeometrie
