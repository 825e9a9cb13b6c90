namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;
	
	/// <summary>
	/// Represents a dimension line with an automatic or user-defined label.
	/// </summary>
	[Guid("E14C9F94-5BD4-40BE-9DD5-23E33501F7FF"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeMaatElement : IDhGeTekstOndersteunendElement, IDhGeElement
	{
		/// <summary>
		/// Dimension line direction.
		/// </summary>
		DhGeRichting MaatRichting {get; set;}

		/// <summary>
		/// Normal direction of the dimension line's support plane.
		/// </summary>
		DhGeRichting Normaal{get; set;}

		/// <summary>
		/// Number of defining points.
		/// </summary>
		int Count {get;} 
	
		/// <summary>
		/// Dimension line drawing style.
		/// </summary>
		DhGeLijnStijl MaatlijnStijl {get; set;}

		/// <summary>
		/// Label prefix, e.g. "Diam.".
		/// </summary>
		string Prefix {get; set;}

		/// <summary>
		/// Label suffix, e.g. "cm".
		/// </summary>
		string Postfix {get; set;}

		/// <summary>
		/// Dimension line depicted perpendicular into an object (aanhaallijn) drawing style.
		/// </summary>
		DhGeLijnStijl AanhaalStijl {get; set;} 

		/// <summary>
		/// Defining points of the element.
		/// </summary>
		DhGeMaatPunt this[int Index] {get; set;} 

		/// <summary>
		/// Add an additional point to the dimension line.
		/// </summary>
		int Add(DhGeMaatPunt MaatPunt); 

		/// <summary>
		/// Start point of the dimension line.
		/// </summary>
		DhGePunt GeefStartPunt();

		/// <summary>
		/// End point of the dimension line.
		/// </summary>
		DhGePunt GeefEindPunt(); 

		/// <summary>
		/// Apply a transformation to the dimension line.
		/// </summary>
		void Transformeer(DhGeTransformatie Trans);

		/// <summary>
		/// Symbol type as an integer code; its meaning is set by the implementation, so keep getter
		/// and setter in step.
		/// </summary>
		int GeefSymboolType();

		/// <summary>
		/// Set the symbol type code read back by GeefSymboolType.
		/// </summary>
		void ZetSymboolType(int Type);

	} // IDhGeMaatElement
} // IDhGeometrie
