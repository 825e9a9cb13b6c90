namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// Represents a collection of polygons with holes, lying in a plane
	/// </summary>
	[Guid("AE384D43-40F3-44FF-9F2E-7F08A65AEAF8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeOppervlakken : IDhGeObjecten
	{
		/// <summary>
		/// Polygon with hole at index position Index.
		/// </summary>
		DhGeOppervlak this[int Index] {get; set;}
		
		/// <summary>
		/// Add a polygon with hole to the collection.
		/// </summary>
		void Add(DhGeOppervlak Oppervlak); 

		/// <summary>
		/// Number of polygons with hole in the collection.
		/// </summary>
		int Count {get;}  

	} // IDhGeOppervlakken
} // IDhGeometrie
