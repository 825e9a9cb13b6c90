/*
 * Declares a dual COM set exposed as a read-write boolean flag for each integer index.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;


	[Guid("20FC0442-68E1-471E-8828-7877F52C1053"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeSet : IDhGeObject
	{
		new bool this[int Index] {get; set;}
	} // IDhGeSet
} // IDhGeometrie
