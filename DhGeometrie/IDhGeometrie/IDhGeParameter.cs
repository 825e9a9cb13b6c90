/*
 * Declares a dual COM parameter with a name, an untyped object value, and an eItemWaardeType tag
 * stored next to that value.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	
	[Guid("5A4AC9A6-A21E-4902-9264-E1AFDE2BE4A3"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameter 
	{
		string Naam {get; set;}

		object Waarde {get; set;}

		eItemWaardeType WaardeType {get; set;}
	} // IDhGeParameter
} // IDhGeometrie
