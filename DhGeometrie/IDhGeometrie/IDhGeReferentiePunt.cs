namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Reference point of a model definition.
	/// </summary>
	[Guid("C3F8B162-4A7E-4D9C-9E25-6B1D3F7A8C42"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeReferentiePunt : IDhGe0DElement
	{
	} // IDhGeReferentiePunt
} // IDhGeometrie
