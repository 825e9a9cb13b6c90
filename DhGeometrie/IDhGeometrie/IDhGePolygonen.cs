namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;
	
	/// <summary>
	/// Represents a collection of polylines.
	/// </summary>
	[Guid("3CCFF9FA-6470-412C-AB40-CE996B3563A8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGePolygonen : IDhGePolylijnen
	{		
		/// <summary>
		/// Add a polygon to the collection.
		/// </summary>
		void Add(DhGePolygoon Polygoon);

		/// <summary>
		/// Make a copy of the collection.
		/// </summary>
		new object Copy();

		/// <summary>
		/// Make polygons holes.
		/// </summary>
		/// <remarks>
		/// A bigger polygon is selected, then all the other polygons that
		/// fall inside this polygon are holes.
		/// </remarks>
		DhGeOppervlakken MaakGaten();
		 
	} // IDhGePolygonen 
} // IDhGeometrie
