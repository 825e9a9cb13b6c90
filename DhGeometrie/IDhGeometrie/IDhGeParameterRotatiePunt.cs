/*
 * Declares a parameter point that adds a formula string, a normal direction, a bounding box named
 * RotatieBox, and a Transformeer method taking a DhGeTransformatie.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("81FB9EA5-1058-460C-AB94-78D7B9ECA367"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameterRotatiePunt : IDhGeParameterPunt
	{
		string Formule {get; set;}

		DhGeRichting Normaal {get; set;} 

		DhGeBoundingBox RotatieBox {get; set;}

		void Transformeer(DhGeTransformatie Trans);
	
	} // IDhGeParameterRotatiePunt
} // IDhGeometrie
