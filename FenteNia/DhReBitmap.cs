using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using DhDocument;
using DhObject;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Hulpfuncties voor de bitmaps van de patroon- en vullingoperaties.
	/// </summary>
	public static class DhReBitmap
	{
		private static readonly string[] mAfbeeldingExtensies = { ".bmp", ".png", ".jpg", ".jpeg", ".gif", ".tif", ".tiff" };

		/// <summary>
		/// Een bestaand bestand met de extensie van een afbeelding.
		/// </summary>
		public static bool IsGeldigeAfbeelding(string BestandsNaam)
		{
			if (string.IsNullOrEmpty(BestandsNaam))
				return false;
			if (Array.IndexOf(mAfbeeldingExtensies, Path.GetExtension(BestandsNaam).ToLower()) < 0)
				return false;
			return DhBestandsSysteem.BestandBestaat(DhBestandsSysteem.GeefVolledigPad(BestandsNaam));
		}

		/// <summary>
		/// Laadt de afbeelding als 32-bits bitmap; het bestand blijft niet vergrendeld.
		/// </summary>
		public static Bitmap LaadBitmap(string BestandsNaam)
		{
			using (Image Afbeelding = DhBestandsSysteem.LeesBitmap(DhBestandsSysteem.GeefVolledigPad(BestandsNaam)))
			{
				Bitmap Resultaat = new Bitmap(Afbeelding.Width, Afbeelding.Height, PixelFormat.Format32bppArgb);
				using (Graphics Gr = Graphics.FromImage(Resultaat))
					Gr.DrawImage(Afbeelding, 0, 0, Afbeelding.Width, Afbeelding.Height);
				return Resultaat;
			}
		}

		/// <summary>
		/// Geeft een nieuwe bitmap met de gedraaide afbeelding; de nieuwe bitmap is zo groot als de
		/// omhullende rechthoek van de gedraaide afbeelding, de rest is transparant.
		/// </summary>
		public static Bitmap RoteerBitmap(Bitmap Bron, float Graden)
		{
			double Hoek = Graden * Math.PI / 180.0;
			double Cos = Math.Abs(Math.Cos(Hoek));
			double Sin = Math.Abs(Math.Sin(Hoek));
			int Breedte = (int)Math.Ceiling(Bron.Width * Cos + Bron.Height * Sin);
			int Hoogte = (int)Math.Ceiling(Bron.Width * Sin + Bron.Height * Cos);
			Bitmap Resultaat = new Bitmap(Math.Max(1, Breedte), Math.Max(1, Hoogte), PixelFormat.Format32bppArgb);
			using (Graphics Gr = Graphics.FromImage(Resultaat))
			{
				Gr.Clear(Color.Transparent);
				Gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
				Gr.TranslateTransform(Resultaat.Width / 2f, Resultaat.Height / 2f);
				Gr.RotateTransform(Graden);
				Gr.DrawImage(Bron, -Bron.Width / 2f, -Bron.Height / 2f, Bron.Width, Bron.Height);
			}
			return Resultaat;
		}

		/// <summary>
		/// Tekent de schaduw van Schaduw (zijn vorm in zwart, met Sterkte maal zijn doorzichtigheid)
		/// op Doel, met de linkerbovenhoek in Punt.
		/// </summary>
		public static void DrawBitmapSchaduw(Bitmap Doel, Bitmap Schaduw, Point Punt, double Sterkte)
		{
			ColorMatrix Matrix = new ColorMatrix();
			Matrix.Matrix00 = 0f;
			Matrix.Matrix11 = 0f;
			Matrix.Matrix22 = 0f;
			Matrix.Matrix33 = (float)Sterkte;
			using (ImageAttributes Attributen = new ImageAttributes())
			using (Graphics Gr = Graphics.FromImage(Doel))
			{
				Attributen.SetColorMatrix(Matrix);
				Gr.DrawImage(Schaduw, new Rectangle(Punt.X, Punt.Y, Schaduw.Width, Schaduw.Height), 0, 0, Schaduw.Width, Schaduw.Height, GraphicsUnit.Pixel, Attributen);
			}
		}
		/// <summary>
		/// De afbeeldingen in een lijst met externe referenties (zoals Lees en Maak Patroon die geven).
		/// </summary>
		public static List<string> GeefAfbeeldingen(object Waarde)
		{
			List<string> Namen = new List<string>();
			DhExterneReferentieLijst Lijst = Waarde as DhExterneReferentieLijst;
			if (Lijst != null)
				for (int i = 0; i < Lijst.Count; i++)
					if (Lijst[i].Document != null && IsGeldigeAfbeelding(Lijst[i].Document.BestandsNaam))
						Namen.Add(Lijst[i].Document.BestandsNaam);
			return Namen;
		}

		/// <summary>
		/// Bewaart de bitmap als png in de tijdelijke map van de programmasessie, die het bestand
		/// weer opruimt; geeft de volledige naam.
		/// </summary>
		public static string BewaarTijdelijk(Bitmap Afbeelding)
		{
			DhProgrammaSessie Sessie = DhProgrammaSessies.HuidigeProgrammaSessie;
			string Naam = Path.Combine(Sessie.TijdelijkeMapNaam, Path.GetRandomFileName() + ".png");
			Afbeelding.Save(Naam, ImageFormat.Png);
			Sessie.RegistreerTijdelijkBestand(Naam);
			return Naam;
		}

		/// <summary>Een lijst met externe referenties naar de bestanden.</summary>
		public static DhExterneReferentieLijst MaakReferenties(IEnumerable<string> BestandsNamen)
		{
			DhExterneReferentieLijst Lijst = new DhExterneReferentieLijst();
			foreach (string Naam in BestandsNamen)
			{
				DhExterneReferentie Referentie = new DhExterneReferentie();
				Referentie.Document = new DhBasisDocument();
				Referentie.Document.BestandsNaam = Naam;
				Lijst.Add(Referentie);
			}
			return Lijst;
		}
	}
}
