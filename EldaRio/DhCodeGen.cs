using System;
using System.Windows.Forms;

// Hierin is de code definitief opgenomen die de visual designers vereisen.

namespace EldaRio
{
	/// <summary>
	/// Delegate van DhCommando Click events
	/// </summary>
	public delegate void DhClickHandler(DhCommando Commando);

	/// <summary>
	/// Delegate van DhCommando Update events
	/// </summary>
	public delegate void DhUpdateHandler(DhCommando Commando);

	/// <summary>
	/// Stijl van toegevoegde commando's.
	/// </summary>
	public enum CommandoStijl{
		/// <summary>
		/// normale stijl
		/// </summary>
		Normaal,
		/// <summary>
		/// commando gebruikt status aan/uit in plaats van verkeerde weergave
		/// </summary>
		AanUit};
}
