using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die de geometrie van een schoorsteen maakt; het resultaat komt in de variabele DhgUit van de gebouwoperatie.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieSchoorsteen : DhReOperatieConfigurator
	{
		public static event VoerUitStramien VoerUitStramienEvent;

		/// <summary>De variabele met de instantie van de schoorsteen.</summary>
		public static string Instantie = "Instantie";

		public DhReOperatieSchoorsteen() : base() { }
		public DhReOperatieSchoorsteen(Guid ObjectId) : base(ObjectId) { }
		public DhReOperatieSchoorsteen(DhReOperatieSchoorsteen Object) : base(Object) { }

		/// <summary>Het sleutelwoord van deze operatie in receptexpressies.</summary>
		public static string ReceptExpressieKeyword { get { return "Schoorsteen"; } }

		protected override string Sleutelwoord { get { return ReceptExpressieKeyword; } }
		protected override string[] VariabeleNamen { get { return new[] { Instantie, DhReOperatieGebouw.DhgUit }; } }
		protected override VoerUitStramien Handler { get { return VoerUitStramienEvent; } }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieSchoorsteen(this);
		}
	}
}
