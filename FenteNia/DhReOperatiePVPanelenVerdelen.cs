/*
 * Reads the mounting-activity instance from the Instantie variable, builds DhZonnePanelen from it
 * and stores that object's Geometrie in the variable named by DhReOperatieGebouw.DhgUit. It
 * supplies no Handler and does the work in its own VoerUit. Every exit after the push pops the
 * stack trace with the result it has just set.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using DhObject;
using DhDaken;

namespace FenteNia
{
	/// <summary>
	/// Operatie die zonnepanelen over het vlak van een montage-activiteit verdeelt (DhZonnePanelen);
	/// de geometrie van de panelen komt in de variabele DhgUit van de gebouwoperatie.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatiePVPanelenVerdelen : DhReOperatieConfigurator
	{
		/// <summary>De variabele met de instantie van de montage-activiteit.</summary>
		public static string Instantie = "Instantie";

		public DhReOperatiePVPanelenVerdelen() : base() { }
		public DhReOperatiePVPanelenVerdelen(Guid ObjectId) : base(ObjectId) { }
		public DhReOperatiePVPanelenVerdelen(DhReOperatiePVPanelenVerdelen Object) : base(Object) { }

		/// <summary>Het sleutelwoord van deze operatie in receptexpressies.</summary>
		public static string ReceptExpressieKeyword { get { return "PVPanelen"; } }

		protected override string Sleutelwoord { get { return ReceptExpressieKeyword; } }
		/// <summary>
		/// Reuses the building operation's DhgUit name, so both operations write to a variable
		/// named "DhgUit".
		/// </summary>
		protected override string[] VariabeleNamen { get { return new[] { Instantie, DhReOperatieGebouw.DhgUit }; } }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatiePVPanelenVerdelen(this);
		}

		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Instantie, null);
			// The as cast gives null for a value that is not a DhInstantie, and that case is then
			// reported the same as a missing variable.
			DhInstantie Activiteit = RuntimeData.Variabelen.GeefWaarde(Instantie) as DhInstantie;
			DhReVariabele Uit = RuntimeData.Variabelen[DhReOperatieGebouw.DhgUit];
			if (Activiteit == null || Uit == null)
			{
				RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Object = this,
					Melding = (Activiteit == null ? Instantie : DhReOperatieGebouw.DhgUit) + " variabele bestaat niet of heeft geen waarde bij " + Naam + " operatie" };
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// The panels are computed only after both checks pass. A value that the variable
			// refuses becomes a failure rather than an exception.
			if (!Uit.ControleerEnZetWaarde(new DhZonnePanelen(Activiteit).Geometrie))
			{
				RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Object = this, Melding = "Variabele " + Uit.Naam + " krijgt een niet-compatibele waarde" };
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// A new default DhResultaat marks success and replaces any earlier result.
			RuntimeData.Resultaat = new DhResultaat();
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}
	}
}
