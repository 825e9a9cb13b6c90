namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	/// <summary>
	/// Represents a collection of points.
	/// </summary>
	[Guid("813FE155-E94B-46CD-8BE6-D25E8E2F47A4"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGePunten : IDhGeObjecten
	{
		/// <summary>
		/// Point at index position Index.
		/// </summary>
		DhGePunt this[int Index] {get; set;} 
		
		/// <summary>
		/// Add a point.
		/// </summary>
		void Add(DhGePunt Punt); 

		/// <summary>
		/// Number of items in the collection.
		/// </summary>
		int Count {get;} 

	} // IDhGePunten
} // IDhGeometrie
