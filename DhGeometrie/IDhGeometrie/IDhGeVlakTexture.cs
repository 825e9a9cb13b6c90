namespace IDhGeometrie
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Represents a rastered area.
	/// </summary>
	[Guid("BA1848AD-540E-4F45-8AF0-EF3B08D6236E"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeVlakTexture : IDhGeSchaalVlakStijl
	{
		/// <summary>
		/// File in bitmap-format with the image pattern.
		/// </summary>
		string BestandsNaam {get; set;}

		/// <summary>
		/// File with additional bitmap with the normal map.
		/// </summary>
		string NormalMap {get; set;}

		/// <summary>
		/// The scalingfactor of the image pattern in x-direction.
		/// </summary>
		double SchaalFactorX {get; set;}

		/// <summary>
		/// The scalingfactor of the image pattern in y-direction.
		/// </summary>
		double SchaalFactorY {get; set;}

		/// <summary>
		/// A rotationangle for the image pattern.
		/// </summary>
		double Hoek {get; set;}

		/// <summary>
		/// Extra weighting for light effects.
		/// </summary>
		int WeerschijnFactor {get; set;}

		/// <summary>
		/// Percentage of color in the image that can be transparent.
		/// </summary>
		int MengKleurTransparantie {get; set;}

		/// <summary>
		/// Image (out of imagemodule) property which is bitmap-file (for instance: ZLight\bitmaps\mergel.bmp).
		/// </summary>
		string EigenschapBestand {get; set;}

		/// <summary>
		/// Image (out of imagemodule) property which is normal map (for instance: ZLight\bitmaps\mergel_normal.bmp).
		/// </summary>
		string EigenschapNormalMap {get; set;}

		/// <summary>
		/// Image (out of imagemodule) property which is scalingsfactorX (for instance: 0.5).
		/// </summary>
		string EigenschapSchaalX {get; set;}

		/// <summary>
		/// Image (out of imagemodule) property which is scalingsfactorY (for instance: 0.5).
		/// </summary>
		string EigenschapSchaalY {get; set;}

		/// <summary>
		/// Image (out of imagemodule) property which is weighting of color (for instance: 0).
		/// </summary>
		string EigenschapMengKleur {get; set;}

		/// <summary>
		/// Image (out of imagemodule) property which is weighting of color of a bitmap(for instance: 50).
		/// </summary>
		string EigenschapMengKleurTransparantie {get; set;}
	}
}
