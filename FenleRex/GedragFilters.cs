using System;

namespace FenleRex
{
	/// <summary>
	/// Filters om verschillende gedragingen van het systeem aan te passen.
	/// </summary>
	/// <seealso cref="CadControl.Gedrag"/>
	[Flags]
	public enum GedragFilters
	{
		/// <summary>
		/// Standaardgedrag.
		/// </summary>
		Standaard = 0,
		/// <summary>
		/// Lijndikten worden verschaald.
		/// </summary>
		LijndikteVerschalend = 1,
		/// <summary>
		/// Lijndikten vervallen.
		/// </summary>
		LijndikteVervallend = 2,
	}
}
