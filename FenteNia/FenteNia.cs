using IFenteNia;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;

namespace FenteNia
{		
	#region klassen

	#region DhReCancelDelegate

	/// <summary>
	/// Virtuele klasse van types CancelFunctie maken
	/// </summary>
	public delegate bool DhReCancelDelegate();

	#endregion

	#region eZoekenVervangenAktie

	/// <summary>
	/// Geeft aan welke zoek- of vervangaktie het betreft
	/// </summary>
	public enum eZoekenVervangenAktie : int
	{
		/// <summary>
		/// The values are explicit ints, so renumbering them would change the meaning of any value
		/// that was stored or passed as a number.
		/// </summary>
		ZoekenVariabele = 0,
		VervangenVariabele = 1,
		ZoekenOperatie = 2,
		ZoekenInMemo = 3,
		Geen = 4
	}

	#endregion

	#region DhReDebugStepType

	/// <summary>
	/// Geaft aan wat je met de debugger wilt doen
	/// </summary>
	public enum DhReDebugStepType : int
	{
		/// <summary>
		/// Explicit ints keep each step type tied to a fixed number for callers that pass it as an
		/// integer.
		/// </summary>
		StepOver = 0,
		StepIn = 1,
		StepOut = 2,
		Continue = 3
	}

	#endregion

	#region IDhRePlugin

	/// <summary>
	/// Interface van een plugin
	/// </summary>
	public interface IFenteNiaPlugin
	{
		/// <summary>
		/// Takes no arguments and returns nothing, so a plugin has to get any context it needs by
		/// its own means.
		/// </summary>
		void VoerPluginUit();
	}

	#endregion

	#endregion
}
