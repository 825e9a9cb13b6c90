/*
 * Declares a typed collection of parameter points over IDhGeObjecten, with an int-returning Add
 * and its own Count and integer indexer.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("1BA37919-13D9-40B6-8E53-86CE1CEB64F4"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameterPunten : IDhGeObjecten
	
	{
		int Add(DhGeParameterPunt Punt); 

		int Count {get;}

		DhGeParameterPunt this[int Index] {get; set;}

	}	// IDhGeParameterPunten
} // IDhGeometrie
