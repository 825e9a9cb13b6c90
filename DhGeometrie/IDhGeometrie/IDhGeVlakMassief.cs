/*
 * Declares a solid area style that extends IDhGeSchaalVlakStijl with a colour, a property name,
 * and two integer settings: WeerschijnFactor and KleurTransparantie.
 */
namespace IDhGeometrie
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using LorsaLin;

	[Guid("AE291A01-2418-4983-A6A1-2ECC2D5DCDB5"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeVlakMassief : IDhGeSchaalVlakStijl
	{

		Color Kleur {get; set;}

		string EigenschapNaam {get; set;}		

		int WeerschijnFactor {get; set;}
		
		int KleurTransparantie {get; set;}

	} // IDhGeVlakMassief

} // IDhGeometrie
