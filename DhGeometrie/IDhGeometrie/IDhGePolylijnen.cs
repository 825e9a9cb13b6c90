/*
 * Declares a COM-visible dual interface that adds no members to those it inherits from
 * IDhGeObjecten.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// COM clients find the interface by this fixed Guid, so changing it breaks their binding.
	/// </summary>
	[Guid("7C2E9A14-5D3B-4F8A-B6E1-2A9D4C7F3E58"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGePolylijnen : IDhGeObjecten
	{
	} // IDhGePolylijnen
} // IDhGeometrie
