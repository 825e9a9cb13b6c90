namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Document that holds one geometry container.
	/// </summary>
	[Guid("1D6E9A38-7C2B-4F5D-8A14-3B9F6E2C7D51"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeDocument
	{
	} // IDhGeDocument
} // IDhGeometrie
