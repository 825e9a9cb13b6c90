/*
 * Holds the context of one wizard run; the bundle's loader builds one per Execute call from the
 * wizard name, arguments and building controller, and clears it from WizardCommunicatie when the
 * run ends.
 */
using System;
using System.Collections.Generic;

using DhBerichtenService;

namespace CYMELIA
{
	public class DhWzCommunicatie
	{
		private readonly string mWizardNaam;
		private readonly Dictionary<string, object> mWizardArgs;
		private readonly Gebouw.DhGebouwController mGebouwCntrllr;

		public string WizardNaam
		{ get { return mWizardNaam; } }

		public Dictionary<string, object> WizardArgs
		{ get { return mWizardArgs; } }

		public Gebouw.DhGebouwController GebouwController
		{ get { return mGebouwCntrllr; } }

		
		/// <summary>
		/// These public fields stay null until something assigns them, so invoke them only after a
		/// null check.
		/// </summary>
		public Action BreekWizardAf;
		public Action<DhBerichtMeetResultaatNaarDBB> VerwerkBerichtMetMeting;

		
		internal DhWzCommunicatie(string WizardNaam, Dictionary<string, object> WizardArgs, Gebouw.DhGebouwController GebouwCntrllr)
		{
			mWizardNaam = WizardNaam;
			mWizardArgs = WizardArgs;
			mGebouwCntrllr = GebouwCntrllr;
		}

	}
}
