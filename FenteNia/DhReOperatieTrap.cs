using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die de geometrie van een trap maakt; het resultaat komt in de variabele DhgUit van de gebouwoperatie.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieTrap : DhReOperatieConfigurator
	{
		public static event VoerUitStramien VoerUitStramienEvent;

		/// <summary>De variabele met de instantie van de trap.</summary>
		public static string Instantie = "Instantie";

		public DhReOperatieTrap() : base() { }
		public DhReOperatieTrap(Guid ObjectId) : base(ObjectId) { }
		public DhReOperatieTrap(DhReOperatieTrap Object) : base(Object) { }

		/// <summary>Het sleutelwoord van deze operatie in receptexpressies.</summary>
		public static string ReceptExpressieKeyword { get { return "Trap"; } }

		protected override string Sleutelwoord { get { return ReceptExpressieKeyword; } }
		protected override string[] VariabeleNamen { get { return new[] { Instantie, DhReOperatieGebouw.DhgUit }; } }
		protected override VoerUitStramien Handler { get { return VoerUitStramienEvent; } }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieTrap(this);
		}
	}
}
