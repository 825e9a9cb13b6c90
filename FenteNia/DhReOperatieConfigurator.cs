using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Basis van de configurator-operaties die DhReOperatieExpressie start wanneer een
	/// configurator-variabele een tekst met hun sleutelwoord krijgt. De invoer staat in
	/// receptvariabelen met vaste namen; het stramien (of een andere bibliotheek) dat de
	/// geometrie maakt, hangt een handler aan het event van de afgeleide klasse.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public abstract class DhReOperatieConfigurator : DhReOperatie
	{
		/// <summary>
		/// Een handler krijgt het hele runtime recept, leest zijn invoer en schrijft zijn resultaat
		/// daar zelf; de terugkeerwaarde wordt het resultaat van VoerUit.
		/// </summary>
		public delegate bool VoerUitStramien(DhReRuntimeRecept RuntimeData);

		protected DhReOperatieConfigurator() : base() { }
		protected DhReOperatieConfigurator(Guid ObjectId) : base(ObjectId) { }
		protected DhReOperatieConfigurator(DhReOperatieConfigurator Object) : base(Object) { }

		/// <summary>Het sleutelwoord van de operatie in receptexpressies.</summary>
		protected abstract string Sleutelwoord { get; }

		/// <summary>De namen van de receptvariabelen die de operatie leest en schrijft.</summary>
		protected abstract string[] VariabeleNamen { get; }

		/// <summary>De handler van het event van de afgeleide klasse.</summary>
		protected virtual VoerUitStramien Handler { get { return null; } }

		public override string Naam
		{
			get { return Sleutelwoord + "Configurator"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}

		public override string HelpTekst
		{
			get { return GetType().Name + " maakt geometrie uit de variabelen " + string.Join(", ", VariabeleNamen) + "."; }
		}

		public override string ToString()
		{
			return Sleutelwoord + " (" + string.Join(", ", VariabeleNamen) + ")";
		}

		/// <summary>
		/// Zoals bij de indelingsconfigurator zet de operatie een regel op de stack trace die de
		/// handler weer afsluit; zonder handler is het een fout.
		/// </summary>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, VariabeleNamen[0], null);
			VoerUitStramien Uitvoerder = Handler;
			if (Uitvoerder == null)
				throw new DhException(GetType().Name + " mist StramienEvent handler.");
			return Uitvoerder(RuntimeData);
		}

		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			foreach (string VarNaam in VariabeleNamen)
			{
				if (!Variabelen.Controleer(VarNaam))
					Resultaten.Add(new DhResultaat { Resultaat = false, Melding = VarNaam + " variabele bestaat niet bij " + Naam + " operatie", Object = this });
			}
		}
	}
}
