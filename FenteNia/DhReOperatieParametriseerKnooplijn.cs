using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die een knooplijn van een gevel parametriseert; het resultaat komt in de variabele DhgUit.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieParametriseerKnooplijn : DhReOperatieConfigurator
	{
		public static event VoerUitStramien VoerUitStramienEvent;

		/// <summary>De variabele met de instantie van de knooplijn.</summary>
		public static string KnoopInstantie = "KnoopInstantie";

		/// <summary>De variabele waarin het resultaat komt.</summary>
		public static string DhgUit = "DhgUit";

		public DhReOperatieParametriseerKnooplijn() : base() { }
		public DhReOperatieParametriseerKnooplijn(Guid ObjectId) : base(ObjectId) { }
		public DhReOperatieParametriseerKnooplijn(DhReOperatieParametriseerKnooplijn Object) : base(Object) { }

		/// <summary>Het sleutelwoord van deze operatie in receptexpressies.</summary>
		public static string ReceptExpressieKeyword { get { return "Knooplijn"; } }

		protected override string Sleutelwoord { get { return ReceptExpressieKeyword; } }
		protected override string[] VariabeleNamen { get { return new[] { KnoopInstantie, DhgUit }; } }
		protected override VoerUitStramien Handler { get { return VoerUitStramienEvent; } }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieParametriseerKnooplijn(this);
		}
	}
}
