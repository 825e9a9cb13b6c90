/*
 * Declares a boolean-indexed set with a count, combining IDhGeSet and IDhGeObject in one dual COM
 * interface.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("30CC5A00-BCF3-4A4B-BEA9-1F5AA290503A"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeSchaalSet : IDhGeSet, IDhGeObject
	{
		new int Count {get;}
		new bool this[int Index] {get; set;}

	} // IDhGeSchaalSet
} // IDhGeometrie
