namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Point that can be clicked on when a model definition is placed.
	/// </summary>
	[Guid("6B1E3D84-2C9A-4F7E-8D15-3A7C9E2B5F41"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeAanklikPunt : IDhGe0DElement
	{
	} // IDhGeAanklikPunt
} // IDhGeometrie
