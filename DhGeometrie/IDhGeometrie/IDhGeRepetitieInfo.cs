/*
 * Declares a dual COM settings object holding two displacement directions and two boolean flags,
 * PositieRelatief and CorrigerenTegenRand.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;
	
	[Guid("2FDBEC01-FFC9-404C-B4B1-557FFC0E4288"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeRepetitieInfo
	{
		DhGeRichting Verplaatsing1 {get; set;} 
		DhGeRichting Verplaatsing2 {get; set;}
		bool PositieRelatief {get; set;} 
		bool CorrigerenTegenRand {get; set;}
	} // IDhGeRepetitieInfo
} // IDhGeometrie
