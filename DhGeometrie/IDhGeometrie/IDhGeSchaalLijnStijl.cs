namespace IDhGeometrie 
{
	using System;
	using System.Runtime.InteropServices;
	using System.Drawing;
	using DhGeometrie;
	
	/// <summary>
	/// Represents a scaled line drawing style.
	/// </summary>
	[Guid("ECE0AB8B-73A6-4D49-8F22-7A98314830CA"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeSchaalLijnStijl : IDhGeObject
	{
		/// <summary>
		/// The set of drawing scales to which the drawing style applies.
		/// </summary>
		DhGeSchaalSet SchaalSet {get; set;} 
	
		/// <summary>
		/// Line color.
		/// </summary>
		/// <remarks>This is always an opaque color. It never contains transparancy.</remarks>
		Color Kleur {get; set;} 
	
		/// <summary>
		/// Line thickness in mm.
		/// </summary>
		double Dikte {get; set;} 
	
		/// <summary>
		/// Pattern of distances between the individual marks of the dashed line.
		/// </summary>
		double[] LijnPatroon {get; set;} 
	
		/// <summary>
		/// Are absolute distances used?
		/// </summary>
		/// <remarks>
		/// If absolute distances are not used the dash of a defined dashed line shrinks as the viewing scale gets smaller.
		/// </remarks>
		bool AfstandAbsoluut {get; set;} 
			
		//Oblero 3.0
		/// <summary>
		/// Defined dashed line, if scale 100 is selected.
		/// </summary>
		/// <remarks>
		/// Method to retrieve special defined dashed line processed in previous <br/> 
		/// Oblero versions. If no special dashed line is saved null is returned.
		/// </remarks>
		double[] GeefLijnPatroonVoorOblero();

		//Oblero 3.0
		/// <summary>
		/// Saves defined dashed lines created in previous Oblero versions.
		/// </summary>
		/// <remarks>
		/// Used to save defined dashed lines created in previous Oblero versions in Oblero <br/> 
		/// version 3.0. This method enables Oblero3.0 users to view their dashed lines created <br/> 
		/// in earlier versions.
		/// </remarks>
		/// <param name="ObleroLijnPatroon">Oblero dashed line (9 elements)</param>
		void ZetLijnPatroonVanOblero(double[] ObleroLijnPatroon);
	} // IDhGeSchaalLijnStijl
} // IDhGeometrie
