namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Insertion point of a model definition.
	/// </summary>
	[Guid("2E7C5A93-8F1D-4C6B-B3E9-7D2A5F8C1E36"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeInvoegPunt : IDhGe0DElement
	{
	} // IDhGeInvoegPunt
} // IDhGeometrie
