namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// Represents a parameter point to which rectangular-coordinate functions are applied to locate it.
	/// </summary>
	[Guid("8FCDA1DA-2069-40D8-A0EF-A95F094C1CBC"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameterRekPunt : IDhGeParameterPunt
	{
		/// <summary>
		/// Function for the global x-coordinate of the point, e.g. "2x^5 - 3x^2".
		/// </summary>
		string XFormule {get; set;}

		/// <summary>
		/// Function for the global y-coordinate of the point.
		/// </summary>
		string YFormule {get; set;}

		/// <summary>
		/// Function for the global z-coordinate of the point.
		/// </summary>
		string ZFormule {get; set;}

		/// <summary>
		/// Number of occurences for the "x"-variable in the x-function.
		/// </summary>
		double XBereik {get; set;}  

		/// <summary>
		/// Number of occurences for the "x"-variable in the y-function.
		/// </summary>
		double YBereik {get; set;}  

		/// <summary>
		/// Number of occurences for the "x"-variable in the z-function.
		/// </summary>
		double ZBereik {get; set;} 



		/// <summary>
		/// Apply a transformation to the point.
		/// </summary>
		/// <remarks>
		/// The functions will not be transformed.
		/// </remarks>
		void Transformeer(DhGeTransformatie Trans);
	
	} // IDhGeParameterRekPunt
} // IDhGeometrie
