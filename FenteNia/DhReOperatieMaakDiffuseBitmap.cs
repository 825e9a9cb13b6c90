using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Operatie die van elke afbeelding een diffuse (vervaagde) bitmap maakt: elke pixel wordt het
	/// gemiddelde van het vierkant met de gegeven straal om hem heen, binnen de afbeelding.
	/// V := Maak diffuse bitmap van Afbeeldingen met straal R; V krijgt de lijst met de nieuwe bitmaps.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieMaakDiffuseBitmap : DhReOperatieMetVelden
	{
		private static readonly string[] mVeldNamen = { "Afbeeldingen", "Straal", "VarResultaat" };

		public DhReOperatieMaakDiffuseBitmap() : base(3) { }
		public DhReOperatieMaakDiffuseBitmap(Guid ObjectId) : base(3, ObjectId) { }
		public DhReOperatieMaakDiffuseBitmap(DhReOperatieMaakDiffuseBitmap Object) : base(Object) { }

		public override string Naam
		{
			get { return "Maak diffuse bitmap"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}

		public override string HelpTekst
		{
			get { return "Maakt een diffuse bitmap: elke pixel het gemiddelde van zijn omgeving binnen de straal (in pixels)."; }
		}

		/// <summary>Expressie met de afbeeldingen (een lijst met externe referenties).</summary>
		public string Afbeeldingen { get { return mVelden[0]; } set { mVelden[0] = value; } }

		/// <summary>Expressie met de straal in pixels.</summary>
		public string Straal { get { return mVelden[1]; } set { mVelden[1] = value; } }

		protected override string[] VeldNamen { get { return mVeldNamen; } }
		protected override string KlasseNaam { get { return "FenteNia.DhReOperatieMaakDiffuseBitmap"; } }
		protected override DhReOperatieMetVelden MaakLeeg() { return new DhReOperatieMaakDiffuseBitmap(); }

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieMaakDiffuseBitmap(this);
		}

		public override string ToString()
		{
			return VarResultaat + " := Maak diffuse bitmap van " + Afbeeldingen + " met straal " + Straal;
		}

		/// <summary>De vervaagde kopie van Bron.</summary>
		public static Bitmap Vervaag(Bitmap Bron, int Straal)
		{
			Bitmap Resultaat = new Bitmap(Bron.Width, Bron.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			for (int y = 0; y < Bron.Height; y++)
				for (int x = 0; x < Bron.Width; x++)
				{
					int A = 0, R = 0, G = 0, B = 0, N = 0;
					for (int j = Math.Max(0, y - Straal); j <= Math.Min(Bron.Height - 1, y + Straal); j++)
						for (int i = Math.Max(0, x - Straal); i <= Math.Min(Bron.Width - 1, x + Straal); i++)
						{
							Color C = Bron.GetPixel(i, j);
							A += C.A; R += C.R; G += C.G; B += C.B; N++;
						}
					Resultaat.SetPixel(x, y, Color.FromArgb(A / N, R / N, G / N, B / N));
				}
			return Resultaat;
		}

		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, this.Afbeeldingen);
			object Afbeeldingen, StraalWaarde;
			if (!Bereken(RuntimeData, 0, out Afbeeldingen) || !Bereken(RuntimeData, 1, out StraalWaarde))
				return false;
			bool Gelukt;
			double Straal = DhWaarde.ObjectToDouble(StraalWaarde, out Gelukt);
			if (!Gelukt || Straal < 0)
				return Fout(RuntimeData, null, this.Straal + " is geen straal bij Maak diffuse bitmap operatie");
			List<string> Namen = new List<string>();
			foreach (string Naam in DhReBitmap.GeefAfbeeldingen(Afbeeldingen))
				using (Bitmap Bron = DhReBitmap.LaadBitmap(Naam))
				using (Bitmap Diffuus = Vervaag(Bron, (int)Math.Round(Straal)))
					Namen.Add(DhReBitmap.BewaarTijdelijk(Diffuus));
			return ZetResultaat(RuntimeData, DhReBitmap.MaakReferenties(Namen));
		}
	}
}
