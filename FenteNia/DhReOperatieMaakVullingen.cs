using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die vullingen (voor Maak Patroon) stanst uit grote bitmaps:
	/// V := Maak vullingen uit Groot met Stansen. Elke stansbitmap wordt rij na rij over elke grote
	/// bitmap gelegd; elk stuk is een vulling zo groot als de stans, die alleen houdt waar de stans
	/// dekt (donker en niet doorzichtig). V krijgt de lijst met de vullingen.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieMaakVullingen : DhReOperatieMetVelden
	{
		private static readonly string[] mVeldNamen = { "Afbeeldingen", "Stansen", "VarResultaat" };

		public DhReOperatieMaakVullingen() : base(3) { }
		public DhReOperatieMaakVullingen(Guid ObjectId) : base(3, ObjectId) { }
		public DhReOperatieMaakVullingen(DhReOperatieMaakVullingen Object) : base(Object) { }

		/// <summary>
		/// Constructie vanuit de tekstlezer: "Maak vullingen uit afbeeldingen met stansen".
		/// </summary>
		public DhReOperatieMaakVullingen(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar) : base(3)
		{
			VarResultaat = VarNaam;
			VoorCommentaar[0] = VoorCommentaar[0].Substring("Maak vullingen uit ".Length);
			int Pos = Lezer.ZoekKeyword(VoorCommentaar, " met ");
			if (Pos < 0)
			{
				Lezer.MaakFoutmelding("Illegale Maak vullingen operatie");
				return;
			}
			List<string> Groot = new List<string>();
			List<string> Stansen = new List<string>();
			Lezer.SplitsOpKeyword(VoorCommentaar, Pos, " met ", Groot, Stansen);
			Afbeeldingen = Lezer.MaakVolledigeString(Groot);
			this.Stansen = Lezer.MaakVolledigeString(Stansen);
		}

		public override string Naam
		{
			get { return "Maak vullingen"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}

		public override string HelpTekst
		{
			get { return "Maakt vullingen uit grote bitmaps op basis van meegegeven stans bitmaps."; }
		}

		/// <summary>Expressie met de grote bitmaps (een lijst met externe referenties).</summary>
		public string Afbeeldingen { get { return mVelden[0]; } set { mVelden[0] = value; } }

		/// <summary>Expressie met de stansbitmaps (een lijst met externe referenties).</summary>
		public string Stansen { get { return mVelden[1]; } set { mVelden[1] = value; } }

		protected override string[] VeldNamen { get { return mVeldNamen; } }
		protected override string KlasseNaam { get { return "FenteNia.DhReOperatieMaakVullingen"; } }
		protected override DhReOperatieMetVelden MaakLeeg() { return new DhReOperatieMaakVullingen(); }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieMaakVullingen(this);
		}

		public override string ToString()
		{
			return VarResultaat + " := Maak vullingen uit " + Afbeeldingen + " met " + Stansen;
		}

		/// <summary>
		/// Het stuk van Groot op (X, Y) ter grootte van de stans; de dekking van een stanspixel is
		/// zijn ondoorzichtigheid maal zijn donkerte.
		/// </summary>
		public static Bitmap Stans(Bitmap Groot, Bitmap Stans, int X, int Y)
		{
			Bitmap Vulling = new Bitmap(Stans.Width, Stans.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			for (int j = 0; j < Stans.Height; j++)
				for (int i = 0; i < Stans.Width; i++)
				{
					Color S = Stans.GetPixel(i, j);
					Color G = Groot.GetPixel(X + i, Y + j);
					int Dekking = S.A * (255 - (S.R + S.G + S.B) / 3) / 255;
					Vulling.SetPixel(i, j, Color.FromArgb(G.A * Dekking / 255, G));
				}
			return Vulling;
		}

		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Afbeeldingen);
			object Groot, Stansen;
			if (!Bereken(RuntimeData, 0, out Groot) || !Bereken(RuntimeData, 1, out Stansen))
				return false;
			List<string> GrootNamen = DhReBitmap.GeefAfbeeldingen(Groot);
			List<string> StansNamen = DhReBitmap.GeefAfbeeldingen(Stansen);
			if (GrootNamen.Count == 0 || StansNamen.Count == 0)
				return Fout(RuntimeData, null, (GrootNamen.Count == 0 ? Afbeeldingen : this.Stansen) + " bevat geen afbeeldingen bij Maak vullingen operatie");
			List<string> Vullingen = new List<string>();
			foreach (string StansNaam in StansNamen)
				using (Bitmap StansBitmap = DhReBitmap.LaadBitmap(StansNaam))
					foreach (string GrootNaam in GrootNamen)
						using (Bitmap GrootBitmap = DhReBitmap.LaadBitmap(GrootNaam))
							for (int Y = 0; Y + StansBitmap.Height <= GrootBitmap.Height; Y += StansBitmap.Height)
								for (int X = 0; X + StansBitmap.Width <= GrootBitmap.Width; X += StansBitmap.Width)
									using (Bitmap Vulling = Stans(GrootBitmap, StansBitmap, X, Y))
										Vullingen.Add(DhReBitmap.BewaarTijdelijk(Vulling));
			return ZetResultaat(RuntimeData, DhReBitmap.MaakReferenties(Vullingen));
		}
	}
}
