/*
 * Declares a direction that reuses the x, y and z of IDhGePunt and adds a typed equality test, a
 * zero test and a parallel test.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;
	
	[Guid("1EE09843-E0DE-4473-A46F-8FE7877D39FD"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeRichting : IDhGePunt
	{
		bool Equals(DhGeRichting Richting); 

		new object Copy( );

		bool IsNul(); 
		bool IsParallel(DhGeRichting R); 

	} // IDhGeRichting
} // IDhGeometrie
