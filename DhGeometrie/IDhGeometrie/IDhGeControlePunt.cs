namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Point that is checked when a model definition is placed.
	/// </summary>
	[Guid("9D4A2F17-5E8C-4B3D-A6F2-1C8E4B7D3A95"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeControlePunt : IDhGe0DElement
	{
	} // IDhGeControlePunt
} // IDhGeometrie
