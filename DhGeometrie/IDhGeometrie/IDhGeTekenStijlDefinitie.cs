/*
 * Declares a definition that wraps one DhGeTekenStijl together with a Guid object identifier,
 * combining two definition base interfaces.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("FF136A4D-E4EA-4CDD-BBF7-477E74737474"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeTekenStijlDefinitie : IDhGeStijlDefinitie, IDhGeDefinitie
	{
		DhGeTekenStijl TekenStijl {get; set;}
		Guid ObjectId {get; set;}
	} // IDhGeTekenStijlDefinitie
} // IDhGeometrie
