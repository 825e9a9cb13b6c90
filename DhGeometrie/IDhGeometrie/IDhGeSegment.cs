/*
 * Declares the dual COM segment type returned by the polyline indexer; its only own member applies
 * a DhGeTransformatie.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	[Guid("D8F54E3A-5B22-4AA7-8F29-6DA605C13175"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeSegment : IDhGeObject
	{
		void Transformeer(DhGeTransformatie Trans);

	} // IDhGeSegment
} // IDhGeometrie
