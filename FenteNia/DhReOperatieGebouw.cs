using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die de geometrie van een gebouw (stramien) maakt; het resultaat komt in de variabele DhgUit.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieGebouw : DhReOperatieConfigurator
	{
		public static event VoerUitStramien VoerUitStramienEvent;

		/// <summary>De variabele met de instantie van het gebouw.</summary>
		public static string Instantie = "Instantie";

		/// <summary>De variabele waarin het resultaat komt; ook de schoorsteen en de trap schrijven hierin.</summary>
		public static string DhgUit = "DhgUit";

		public DhReOperatieGebouw() : base() { }
		public DhReOperatieGebouw(Guid ObjectId) : base(ObjectId) { }
		public DhReOperatieGebouw(DhReOperatieGebouw Object) : base(Object) { }

		/// <summary>Het sleutelwoord van deze operatie in receptexpressies.</summary>
		public static string ReceptExpressieKeyword { get { return "Gebouw"; } }

		protected override string Sleutelwoord { get { return ReceptExpressieKeyword; } }
		protected override string[] VariabeleNamen { get { return new[] { Instantie, DhgUit }; } }
		protected override VoerUitStramien Handler { get { return VoerUitStramienEvent; } }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieGebouw(this);
		}
	}
}
