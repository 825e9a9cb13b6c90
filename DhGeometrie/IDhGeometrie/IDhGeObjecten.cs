namespace IDhGeometrie 
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// Represents a list of drawing objects.
	/// </summary>
	[Guid("5923A4BF-1406-41C7-AEC9-BE086FE3DFE1"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeObjecten : IDhGeObject
	{
		/// <summary>
		/// Number of items in the collection.
		/// </summary>
		int Count {get;} 

		/// <summary>
		/// Drawing object at index position Index.
		/// </summary>
		DhGeObject this[int Index] {get; set;} 

		/// <summary>
		/// Remove the last item in the collection.
		/// </summary>
		void RemoveLast(); 

		/// <summary>
		/// Remove the drawing object at index position Index.
		/// </summary>
		void RemoveAt(int Index); 
	
	} // IDhGeObjecten
} // IDhGeometrie
