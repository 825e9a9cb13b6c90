namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	/// <summary>
	/// Represents a collection of area drawing styles from which one is selected dependent on the drawing scale.
	/// </summary>
	/// <remarks>All possible 
	/// drawing scales are covered.
	/// </remarks>
	[Guid("261A261C-1E04-44FD-AF0F-7081B4650020"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeVlakStijl : IDhGeObjecten
	{
		/// <summary>
		/// Each added style covers the scales in its own SchaalSet; together they cover every
		/// scale.
		/// </summary>
		void Add(DhGeSchaalVlakStijl VlakStijl); 
		/// <summary>
		/// Typed indexer that hides the DhGeObject indexer of IDhGeObjecten.
		/// </summary>
		new DhGeSchaalVlakStijl this[int Index] {get; set;}
		new int Count {get;}
	} // IDhGeVlakStijl
} // IDhGeometrie
