namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// Parameter point located by scaling functions per axis, like the rectangular-coordinate kind.
	/// </summary>
	[Guid("E06E4F25-45D6-448C-A6CA-35C6CC43C7A1"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameterSchaalPunt : IDhGeParameterPunt
	{
		string XFormule {get; set;}
		string YFormule {get; set;}
		string ZFormule {get; set;}
		/// <summary>
		/// The Bereik values are doubles although the count they hold is whole; each applies to the
		/// formula on the same axis.
		/// </summary>
		double XBereik {get; set;}  //Aantal keren dat geheelgetal wordt geincrementeerd
		double YBereik {get; set;}  //Aantal keren dat geheelgetal wordt geincrementeerd
		double ZBereik {get; set;}  //Aantal keren dat geheelgetal wordt geincrementeerd


		/// <summary>
		/// Transforms the point only; the formula strings stay as they are.
		/// </summary>
		void Transformeer(DhGeTransformatie Trans);
	
	} // IDhGeParameterSchaalPunt
} // IDhGeometrie
