namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// Represents support elements to indicate text in the drawing, like a dimensionline.
	/// </summary>
	[Guid("2F797E78-8182-4218-BF28-5BEDFD6BC23F"), InterfaceType(ComInterfaceType.InterfaceIsDual)]

	public interface IDhGeTekstOndersteunendElement 
	{
		/// <summary>
		/// The drawing style of the texts.
		/// </summary>
		DhGeTekstStijl TekstStijl {get; set;}

		/// <summary>
		/// The number of text parts the element contains.
		/// </summary>
		/// <remarks>
		/// A dimension line for instance has a dimension for every start and end point, as well for the whole length.
		/// </remarks>
		int AantalTekstDelen {get;}
		/// <summary>
		/// The horizontal position of the text steered by its starting point.
		/// </summary>
		DhGeHorizontaleUitlijning HorizontaleUitlijning {get;set;}
		/// <summary>
		/// The vertical position of the text steered by its starting point.
		/// </summary>
		DhGeVerticaleUitlijning VerticaleUitlijning {get;set;}
		/// <summary>
		/// Retrieve a text part indicated by a number.
		/// </summary>
		string GeefTekstDeel(int TekstDeelNummer);
		/// <summary>
		/// Retrieve the enveloping outer borders of a text part indicated by a number.
		/// </summary>
		DhGeOppervlak GeefTekstDeelOmtrek(int TekstDeelNummer, int Schaal);
		/// <summary>
		/// Retrieve the enveloping smallest rectangle of a text part indicated by a number.
		/// </summary>
		DhGeBoundingBox GeefTekstDeelBox(int TekstDeelNummer, int Schaal);
	}
}
