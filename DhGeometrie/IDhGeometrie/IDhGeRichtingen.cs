namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	/// <summary>
	/// Represents a collection of directions.
	/// </summary>
	[Guid("6B1DA4FA-3A9A-4911-813E-D5A6599988EF"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeRichtingen : IDhGeObjecten
	{
		/// <summary>
		/// Direction at index position Index.
		/// </summary>
		DhGeRichting this[int Index] {get; set;} 
		
		/// <summary>
		/// Add a direction to the collection.
		/// </summary>
		void Add(DhGeRichting Punt); 

		/// <summary>
		/// Number of items in the collection.
		/// </summary>
		int Count {get;} 

	} // IDhGeRichtingen
} // IDhGeometrie
