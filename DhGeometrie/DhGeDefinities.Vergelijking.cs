using System;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhGeometrie
{
	/// <summary>
	/// nog niet in gebruik
	/// </summary>
	[Guid("647CC372-9768-4997-9F7E-2168A072355C")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeDefinities : IDhGeometrie.IDhGeDefinities
	{	// de hier opgenomen definities worden gebruikt bij het vergelijken
		/// <summary>
		/// Used when comparing geometry; no value is set here, so every field starts at zero or its
		/// enum default.
		/// </summary>
		public double CoincideerAfstand;
		public double AfrondDecimalen;
		public DhGeHoekEenheid HoekEenheid;

		public DhGeDefinities() {}
	}
}
