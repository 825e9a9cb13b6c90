/*
 * Recipe operation that converts a whole number to its text in a chosen base. The text-reader
 * constructor splits "n-tallig (number, base)" into two expression fields. VoerUit evaluates both
 * fields at run time, requires whole numbers and a base within the digit range, and then stores
 * the result of NaarNTallig in the result variable through ZetResultaat.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die een geheel getal omzet naar een tekst in een n-tallig stelsel (grondtal 2 tot en
	/// met 36, cijfers 0-9 en daarna A-Z): T := n-tallig (255, 16) geeft "FF".
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieConverteerNTallig : DhReOperatieMetVelden
	{
		/// <summary>
		/// The digit value is the index into this string, so its length of 36 is the highest
		/// allowed base.
		/// </summary>
		private const string mCijfers = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		private static readonly string[] mVeldNamen = { "Getal", "Grondtal", "VarResultaat" };

		/// <summary>
		/// The three field slots match the three names in mVeldNamen.
		/// </summary>
		public DhReOperatieConverteerNTallig() : base(3) { }
		public DhReOperatieConverteerNTallig(Guid ObjectId) : base(3, ObjectId) { }
		public DhReOperatieConverteerNTallig(DhReOperatieConverteerNTallig Object) : base(Object) { }

		/// <summary>
		/// Constructie vanuit de tekstlezer: "n-tallig (getal, grondtal)".
		/// </summary>
		public DhReOperatieConverteerNTallig(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar) : base(3)
		{
			VarResultaat = VarNaam;
			// Strips the keyword and opening parenthesis, so the first token must start with
			// exactly that text.
			VoorCommentaar[0] = VoorCommentaar[0].Substring("n-tallig (".Length);
			int KommaPos = Lezer.ZoekKeyword(VoorCommentaar, ",");
			List<string> Rest = new List<string>();
			List<string> Deel = new List<string>();
			if (KommaPos >= 0)
			{
				Lezer.SplitsOpKeyword(VoorCommentaar, KommaPos, ",", Deel, Rest);
				Getal = Lezer.MaakVolledigeString(Deel);
			}
			int SluitPos = Lezer.ZoekKeyword(Rest, ")");
			// Without a comma, Rest stays empty, so this reports an error and leaves Getal and
			// Grondtal unset.
			if (KommaPos < 0 || SluitPos < 0)
			{
				Lezer.MaakFoutmelding("Illegale n-tallig operatie");
				return;
			}
			Deel = new List<string>();
			// Anything after the closing parenthesis goes into a throwaway list.
			Lezer.SplitsOpKeyword(Rest, SluitPos, ")", Deel, new List<string>());
			Grondtal = Lezer.MaakVolledigeString(Deel);
		}

		public override string Naam
		{
			get { return "Converteer n-tallig"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}

		public override string HelpTekst
		{
			get { return "Zet een geheel getal om naar een tekst in een n-tallig stelsel (grondtal 2 tot en met 36)."; }
		}

		/// <summary>Expressie van het om te zetten getal.</summary>
		public string Getal { get { return mVelden[0]; } set { mVelden[0] = value; } }

		/// <summary>Expressie van het grondtal.</summary>
		public string Grondtal { get { return mVelden[1]; } set { mVelden[1] = value; } }

		protected override string[] VeldNamen { get { return mVeldNamen; } }
		protected override string KlasseNaam { get { return "FenteNia.DhReOperatieConverteerNTallig"; } }
		protected override DhReOperatieMetVelden MaakLeeg() { return new DhReOperatieConverteerNTallig(); }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieConverteerNTallig(this);
		}

		/// <summary>
		/// Het getal in het stelsel met het gegeven grondtal; een negatief getal krijgt een "-".
		/// </summary>
		public static string NaarNTallig(long Getal, int Grondtal)
		{
			if (Grondtal < 2 || Grondtal > mCijfers.Length)
				throw new DhException("Grondtal " + Grondtal + " ligt niet tussen 2 en " + mCijfers.Length);
			string Tekst = "";
			// Negating Getal + 1 avoids overflow for long.MinValue, whose magnitude 2^63 fits only
			// in a ulong. For -255 this gives 254 + 1 = 255.
			ulong Rest = Getal < 0 ? (ulong)(-(Getal + 1)) + 1 : (ulong)Getal;
			do
			{
				// Digits are prepended from least significant upward: 255 in base 16 gives 255 %
				// 16 = 15, so "F", then 15, so "FF". The do-while makes 0 produce "0".
				Tekst = mCijfers[(int)(Rest % (ulong)Grondtal)] + Tekst;
				Rest /= (ulong)Grondtal;
			} while (Rest > 0);
			return Getal < 0 ? "-" + Tekst : Tekst;
		}

		public override string ToString()
		{
			return VarResultaat + " := n-tallig (" + Getal + ", " + Grondtal + ")";
		}

		/// <summary>
		/// Getal en grondtal moeten gehele getallen zijn; het grondtal ligt tussen 2 en 36.
		/// </summary>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Getal);
			long[] Waarden = new long[2];
			// Only fields 0 and 1, the number and the base, are evaluated. A failed evaluation
			// returns false at once.
			for (int i = 0; i < 2; i++)
			{
				object Uitkomst;
				if (!Bereken(RuntimeData, i, out Uitkomst))
					return false;
				bool Gelukt;
				double Waarde = DhWaarde.ObjectToDouble(Uitkomst, out Gelukt);
				// A value such as 2.5 fails the Floor comparison and becomes a recipe error.
				if (!Gelukt || Waarde != Math.Floor(Waarde))
					return Fout(RuntimeData, null, mVelden[i] + " is geen geheel getal bij n-tallig operatie");
				Waarden[i] = (long)Waarde;
			}
			// The base is checked here so that a bad base gives a recipe error rather than the
			// exception from NaarNTallig.
			if (Waarden[1] < 2 || Waarden[1] > mCijfers.Length)
				return Fout(RuntimeData, null, "Grondtal " + Waarden[1] + " ligt niet tussen 2 en " + mCijfers.Length + " bij n-tallig operatie");
			return ZetResultaat(RuntimeData, NaarNTallig(Waarden[0], (int)Waarden[1]));
		}
	}
}
