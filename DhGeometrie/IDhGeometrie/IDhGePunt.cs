/*
 * Declares a dual COM point with read-write x, y and z coordinates, an equality test typed to
 * DhGePunt, and a Copy returning object.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;
	
	[Guid("243A742D-C0AF-4B48-B8CB-B99A0E718D25"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGePunt : IDhGeObject
	{
		double x{get; set;}

		double y{get; set;}

		double z{get; set;}

		bool Equals(DhGePunt P); 

		object Copy( );

	} // IDhGePunt
} // IDhGeometrie
