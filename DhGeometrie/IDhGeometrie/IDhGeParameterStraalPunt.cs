/*
 * Declares a parameter point with the same formula, normal and Transformeer members as the
 * rotation point, but with no bounding box.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("ED2190D8-B26C-4FD7-BBAC-44D737173291"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameterStraalPunt : IDhGeParameterPunt
	{
		string Formule {get; set;}

		DhGeRichting Normaal {get; set;} 

		void Transformeer(DhGeTransformatie Trans);
	
	} // IDhGeParameterStraalPunt
} // IDhGeometrie
