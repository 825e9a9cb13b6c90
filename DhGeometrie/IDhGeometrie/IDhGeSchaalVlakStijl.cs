/*
 * Declares the dual COM base for area styles, extended by IDhGeVlakArcering, IDhGeVlakMassief and
 * IDhGeVlakTexture, holding their DhGeSchaalSet.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("67D6D2CF-9B96-4844-BDB6-7A2966DB40F9"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeSchaalVlakStijl : IDhGeObject
	{
		DhGeSchaalSet SchaalSet {get; set;}

	} // IDhGeSchaalVlakStijl
} // IDhGeometrie
