using LorsaLin;
using System;
using System.Runtime.InteropServices;

namespace DhBerichtenService
{
/// <summary>
/// These numeric values identify senders and receivers on both sides of the message exchange.
/// Changing or reusing a number breaks messages exchanged with applications built against the old
/// values.
/// </summary>
[Guid("6979CB19-83EA-4636-9A2F-4E8691B0B465")]
public enum ePostAdres
{
	DhOnbekend = 0,
	DhDBB = 1,
	DhKnaakBaak = 2,
	DhWoordPoort = 3,
	DhACAD = 4,
	DhALFA = 5,
	DhSOLRADEX = 6,
	DhRevit = 7,
	// the CAD packages and object browsers that 003 (CYMELIA) places into and measures in
	Architect, Mercurius, HnsCadWerktekening, ArchiCad, VisioCAD, PakketMet3delenV2, PakketMet3delenV3, PakketMet20delen, PakketMet40delen,
	Powerbuilder, MicroStation, apDHObjectBrowserMetCAD, apDHObjectBrowserMetKAD, apDHObjectBrowserMetProduct, apDHObjectBrowserMetWarehouse,
	Revit = DhRevit, dhaRevit = DhRevit, CAD = DhRevit,
	// the senders and receivers that 118's conversion and measuring name
	CADCoordinator = 30, AutocadAddInApplicatie, STABU_Assemblage, _PpsPostAdres, dpLabelBijKoppelVlak
}
/// <summary>
/// Sequential layout with pointer-sized dwData and lpData mirrors the native COPYDATASTRUCT. cbData
/// gives the byte length of the block at lpData.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
struct COPYDATASTRUCT
{
	
	public IntPtr dwData;
	public Int32 cbData;
	public IntPtr lpData;
}

}
