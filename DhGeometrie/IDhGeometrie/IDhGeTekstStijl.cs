/*
 * Declares a dual COM text style with colour, font name, height, line spacing, three boolean
 * display flags and get/set access to a FontBronnen source.
 */
namespace IDhGeometrie
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	[Guid("4FA66635-510F-4619-8CEC-0403269BE9CB"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeTekstStijl : IDhGeObject
	{
		Color Kleur {get; set;}

		string FontNaam {get; set;}

		double HoogteInMm { get; set; }

		/// <summary>
		/// Marked obsolete, so each use compiles with a warning that points to HoogteInMm, yet it
		/// still takes its place in the COM interface.
		/// </summary>
		[Obsolete("Gebruik property HoogteInMm.")]
		double HoogteInPt { get; set; }

		[Obsolete("Gebruik property RegelAfstand.")]
		double RegelHoogte { get; set; }

		double RegelAfstand { get; set; }

		bool AchtergrondWissen {get; set;}

		bool OnderstebovenMag {get; set;}

		bool HoogteAbsoluut {get; set;}

		FontBronnen GeefFontBron();

		void ZetFontBron(FontBronnen Bron); 
	}
}
