namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	/// <summary>
	/// Represents a polygon with holes, lying in a plane
	/// </summary>
	[Guid("51AF2FFB-BF6A-4E62-87CF-5AA192B5B5C7"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeOppervlak : IDhGeObject
	{
		/// <summary>
		/// The outer boundary of the polygon.
		/// </summary>
		DhGePolygoon Buitenkant {get; set;} //kan alleen bij construeren worden gewijzigd

		/// <summary>
		/// Holes in the polygon.
		/// </summary>
		DhGePolygonen Gaten {get; set;}  //kan alleen bij construeren worden gewijzigd

		/// <summary>
		/// Describes where the polygon lies in 3D space.
		/// </summary>
		DhGeBasisVlak BasisVlak {get; set;} //kan alleen bij construeren worden gewijzigd

		/// <summary>
		/// Minimum rectangle containing the polygon.
		/// </summary>
		DhGeBoundingBox BoundingBox { get; }

		/// <summary>
		/// Add a hole to the polygon
		/// </summary>
		void PlaatsGaten(DhGePolygonen KandidaatGaten); 
	} // IDhGeOppervlak
} // IDhGeometrie
