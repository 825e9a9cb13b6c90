using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using DhObject;
using DhGeometrie;

namespace FenteNia
{
	/// <summary>
	/// Operatie die een kozijninstantie op breedte en hoogte brengt en er de geometrie van maakt.
	/// Het kozijnprogramma dat dat kan, hangt zich aan InstantieParametriseerKozijn.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieParametriseerKozijn : DhReOperatieConfigurator
	{
		/// <summary>
		/// Maakt de geometrie van het kozijn (uitgaande van Geometrie) met de gegeven breedte en
		/// hoogte; EigenschappenTerug krijgt eigenschappen die naar de receptvariabelen met die
		/// naam gaan.
		/// </summary>
		public delegate DhGeGeometrie ParametriseerKozijn(DhInstantie Kozijn, DhGeGeometrie Geometrie, object Breedte, object Hoogte, ref List<Tuple<string, object>> EigenschappenTerug);
		public static event ParametriseerKozijn InstantieParametriseerKozijn;

		public static string Instantie = "Instantie";
		public static string DhgIn = "DhgIn";
		public static string Breedte = "Breedte";
		public static string Hoogte = "Hoogte";
		public static string DhgUit = "DhgUit";

		public DhReOperatieParametriseerKozijn() : base() { }
		public DhReOperatieParametriseerKozijn(Guid ObjectId) : base(ObjectId) { }
		public DhReOperatieParametriseerKozijn(DhReOperatieParametriseerKozijn Object) : base(Object) { }

		/// <summary>Het sleutelwoord van deze operatie in receptexpressies.</summary>
		public static string ReceptExpressieKeyword { get { return "Kozijn"; } }

		protected override string Sleutelwoord { get { return ReceptExpressieKeyword; } }
		protected override string[] VariabeleNamen { get { return new[] { Instantie, DhgUit }; } }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieParametriseerKozijn(this);
		}

		/// <summary>
		/// De geometrie, breedte en hoogte zijn optioneel (een ontbrekende variabele geeft null);
		/// zonder kozijnprogramma is het een fout.
		/// </summary>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Instantie, null);
			if (InstantieParametriseerKozijn == null)
				throw new DhException("DhReOperatieParametriseerKozijn mist InstantieParametriseerKozijn handler.");
			DhReVariabele Uit = RuntimeData.Variabelen[DhgUit];
			if (Uit == null)
			{
				RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Object = this, Melding = DhgUit + " variabele bestaat niet bij " + Naam + " operatie" };
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			List<Tuple<string, object>> Eigenschappen = new List<Tuple<string, object>>();
			DhGeGeometrie Geometrie = InstantieParametriseerKozijn(RuntimeData.Variabelen.GeefWaarde(Instantie) as DhInstantie,
				RuntimeData.Variabelen.GeefWaarde(DhgIn) as DhGeGeometrie, RuntimeData.Variabelen.GeefWaarde(Breedte), RuntimeData.Variabelen.GeefWaarde(Hoogte), ref Eigenschappen);
			if (!Uit.ControleerEnZetWaarde(Geometrie))
			{
				RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Object = this, Melding = "Variabele " + Uit.Naam + " krijgt een niet-compatibele waarde" };
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			foreach (Tuple<string, object> Eigenschap in Eigenschappen)
				RuntimeData.Variabelen[Eigenschap.Item1]?.ControleerEnZetWaarde(Eigenschap.Item2);
			RuntimeData.Resultaat = new DhResultaat();
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}
	}
}
