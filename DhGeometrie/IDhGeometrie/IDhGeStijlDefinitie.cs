namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Stored definition that carries a set of display information.
	/// </summary>
	[Guid("7F2B4C96-3D8E-4A1F-B5C7-9E3A6D2F1B84"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeStijlDefinitie
	{
	} // IDhGeStijlDefinitie
} // IDhGeometrie
