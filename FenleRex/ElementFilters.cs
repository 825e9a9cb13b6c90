using System;

namespace FenleRex
{
	/// <summary>
	/// De elementfilters dienen om selectiefilters te gebruiken bij CadControl.Pick en CadControl.HuidigePickResolutiegebied.
	/// </summary>
	/// <seealso cref="CadControl.HuidigePickResolutiegebied"/>
	/// <seealso cref="CadControl.Pick"/>
	[Flags]
	public enum ElementFilters
	{
		/// <summary>
		/// Geen elementen.
		/// </summary>
		Geen = 0,
		/// <summary>
		/// Nuldimensionale elementen.
		/// </summary>
		Elementen0D = 1,
		/// <summary>
		/// Eendimensionale elementen.
		/// </summary>
		Elementen1D = 2,
		/// <summary>
		/// Tweedimensionale elementen.
		/// </summary>
		Elementen2D = 4,
		/// <summary>
		/// Driedimensionale elementen.
		/// </summary>
		Elementen3D = 8,
		/// <summary>
		/// Maatelementen.
		/// </summary>
		Maatelementen = 16,
		/// <summary>
		/// Tekstelementen.
		/// </summary>
		Tekstelementen = 32,
		/// <summary>
		/// Elementen met een meshstructuur.
		/// </summary>
		ElementenMesh = 64,
		/// <summary>
		/// Alle elementtypen.
		/// </summary>
		Alle = 127,
		/// <summary>
		/// De geometrische elementen (1D, 2D, 3D).
		/// </summary>
		Geometrisch = 14,
	}
}
