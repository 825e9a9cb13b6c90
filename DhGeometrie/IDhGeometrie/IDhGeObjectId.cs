/*
 * Declares a dual COM identifier that pairs a read-write Guid with an Empty flag and an equality
 * test against any object.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	
	[Guid("439518F1-B563-4C87-86DE-813894E8D5BA"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeObjectId
	{
		bool Empty {get;}

		Guid Id {get; set;}

		bool Equals(object ObjectId);
	} // IDhGeObjectId
} // IDhGeometrie
