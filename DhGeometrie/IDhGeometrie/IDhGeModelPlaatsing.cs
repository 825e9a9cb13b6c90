namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;
	
	/// <summary>
	/// Represents the placement of a model in the drawing. Allows to set/get
	/// parameter-values defined in the model.
	/// </summary>
	[Guid("F6FBE669-A311-4E9F-9736-94C5E8FE3521")]
	public interface IDhGeModelPlaatsing
	{
		/// <summary>
		/// Code of the model definition.
		/// </summary>
		/// <remarks>
		/// When this property is set the model definition corresponding to the code 
		/// will be retrieved from the document. 
		/// Note: if while setting this property the correct definition was not found,
		/// the placement will <b>not</b> be updated.
		/// </remarks>
		string Code {get; set;}

		/// <summary>
		/// Retrieve the definition corresponding to this placement.
		/// </summary>
		IDhGeModelDefinitie ZoekModelDefinitie();

		/// <summary>
		/// Place the elements linked to the parameters defined in the model.
		/// </summary>
		void PlaatsAfhankelijkeElementen();
		/// <summary>
		/// Overload taking an explicit element collection as the model, instead of the one found
		/// through Code.
		/// </summary>
		void PlaatsAfhankelijkeElementen(DhGeElementen Model);

		/// <summary>
		/// Split the elements in coherent parts.
		/// </summary>
		DhGeElementen Splits();

		/// <summary>
		/// Document viewing information.
		/// </summary>
		/// <remarks>
		/// This information is needed to ensure that the elements linked 
		/// to parameters are correctly scaled.
		/// </remarks>
		DhGeAfbeeldInfo AfbeeldInfo {get; set;}

		/// <summary>
		/// Get text-value of the parameter defined in the model.
		/// </summary>
		/// <remarks>
		/// Empty if the parameter is not defined in the model.
		/// </remarks>
		string GeefTekstWaarde(string Code);

		/// <summary>
		/// Set text-value of the parameter defined in the model.
		/// </summary>
		void ZetTekstWaarde(string Code, string TekstWaarde); 

		/// <summary>
		/// Normal direction of the placement plane.
		/// </summary>
		DhGeRichting Normaal {get;}

		/// <summary>
		/// Is the placement plane right-turning?
		/// </summary>
		bool IsRechtsDraaiend {get;}

		/// <summary>
		/// Direction of the actual placement.
		/// </summary>
		DhGeRichting PlaatsRichting {get;} 

	} // IDhGeModelPlaatsing
} // IDhGeometrie
