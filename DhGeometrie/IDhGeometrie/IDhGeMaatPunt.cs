namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;
	
	/// <summary>
	/// Represents a measuring point in a dimension line, including the dimension at that place.
	/// </summary>
	[Guid("A7DC0A0D-EB7D-489E-AC51-E4F8C34EA82F"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeMaatPunt : IDhGeObject
	{
		/// <summary>
		/// Start point.
		/// </summary>
		DhGePunt Punt {get; set;} 
		
		/// <summary>
		/// Show a projection line "aanhaallijn" when showing
		/// a start or end point of a dimension line
		/// </summary>
		bool AanhaalLijn {get; set;} 

		/// <summary>
		/// Label.
		/// </summary>
		string Tekst {get; set;} 
	} // IDhGeMaatPunt
} // IDhGeometrie
