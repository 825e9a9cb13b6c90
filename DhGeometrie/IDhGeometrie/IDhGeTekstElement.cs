namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;
	
	/// <summary>
	/// Represents an element of text that has all properties of text.
	/// </summary>
	[Guid("81820D35-691F-4189-B440-4F3F766883C6"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeTekstElement : IDhGeTekstOndersteunendElement, IDhGeElement
	{
		/// <summary>
		/// The text itself.
		/// </summary>
		string Tekst {get; set;} 
		/// <summary>
		/// Insertion point of the text.
		/// </summary>
		DhGePunt Lokatie {get; set;} 
		/// <summary>
		/// The direction of the text.
		/// </summary>
		DhGeRichting Richting {get; set;} 
		/// <summary>
		/// A polyline along which the text is written.
		/// </summary>
		DhGePolylijn AnnotatieLijn {get; set;} 
		/// <summary>
		/// The drawing style of the annotationline.
		/// </summary>
		DhGeLijnStijl AnnotatieLijnStijl {get; set;} 
		/// <summary>
		/// Transform the text.
		/// </summary>
		void Transformeer(DhGeTransformatie Trans);
		/// <summary>
		/// Text is always printed horizontal without regarding its own direction.
		/// </summary>
		bool AltijdHorizontaal {get; set;}
		/// <summary>
		/// Internal method, after a Init the text will no longer compile.
		/// </summary>
		void Dump();
	} // IDhGeTekstElement
} // IDhGeometrie
