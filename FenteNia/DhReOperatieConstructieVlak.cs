using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die een constructievlak (constructiedeel) van een gevel of indeling maakt; het resultaat komt in de variabele DhgUit.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieConstructieVlak : DhReOperatieConfigurator
	{
		public static event VoerUitStramien VoerUitStramienEvent;

		/// <summary>De variabele met de instantie van het constructiedeel.</summary>
		public static string Instantie = "Instantie";

		/// <summary>De variabele waarin het resultaat komt.</summary>
		public static string DhgUit = "DhgUit";

		public DhReOperatieConstructieVlak() : base() { }
		public DhReOperatieConstructieVlak(Guid ObjectId) : base(ObjectId) { }
		public DhReOperatieConstructieVlak(DhReOperatieConstructieVlak Object) : base(Object) { }

		/// <summary>Het sleutelwoord van deze operatie in receptexpressies.</summary>
		public static string ReceptExpressieKeyword { get { return "ConstructieVlak"; } }

		protected override string Sleutelwoord { get { return ReceptExpressieKeyword; } }
		protected override string[] VariabeleNamen { get { return new[] { Instantie, DhgUit }; } }
		protected override VoerUitStramien Handler { get { return VoerUitStramienEvent; } }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieConstructieVlak(this);
		}
	}
}
