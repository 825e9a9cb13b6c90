/*
 * Declares an area style that extends IDhGeSchaalVlakStijl with an angle, two repeat distances, a
 * start position, two absolute-mode flags and a line style.
 */
namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;
	
	[Guid("24C511DF-6BCF-4FB9-9DAC-A1F9F3A45ECF"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeVlakArcering : IDhGeSchaalVlakStijl
	{
		double Hoek {get; set;}
		bool AssenstelselAbsoluut {get; set;}
		double RepeteerParallel {get; set;}
		double RepeteerLoodrecht {get; set;}
		double StartX {get; set;}
		double StartY {get; set;}
		bool AfstandAbsoluut {get; set;}
		/// <summary>
		/// There is no setter, so this interface cannot replace the line style object.
		/// </summary>
		DhGeLijnStijl LijnStijl {get;}
	} // IDhGeVlakArcering
} // IDhGeometrie
