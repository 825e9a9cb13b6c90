namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Array of dimension points.
	/// </summary>
	[Guid("4A9D7E25-1B3C-4E8F-A7D6-2C5E9B1F4D73"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeMaatPunten : IDhGeObjecten
	{
	} // IDhGeMaatPunten
} // IDhGeometrie
