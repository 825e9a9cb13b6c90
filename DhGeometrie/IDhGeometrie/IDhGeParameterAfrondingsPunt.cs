namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// Represents a parameter point to which a special function rule is applied to locate it.
	/// </summary>
	/// <example>
	/// f(x) = sqrt(x), f(x) = 0.5x^3 + 10sin(x), etc.
	/// </example>
	[Guid("9F91C492-831D-42FD-92A8-C070CC794096"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeParameterAfrondingsPunt : IDhGeParameterPunt
	{
		/// <summary>
		/// The rule used to locate the point, e.g. "3.0*x^2".
		/// </summary>
		string Formule {get; set;}

		/// <summary>
		/// Normal direction of a right-turning rotation around the point (turn direction pointing to viewer).
		/// </summary>
		DhGeRichting Normaal {get; set;} 

		/// <summary>
		/// Apply transformation to the point.
		/// </summary>
		/// <remarks>
		/// The formula will not be transformed.
		/// </remarks>
		void Transformeer(DhGeTransformatie Trans);
	
	} // IDhGeParameterAfrondingsPunt
} // IDhGeometrie
