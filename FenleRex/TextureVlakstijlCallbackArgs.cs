using System;
using System.Drawing;
using DhDocument;

namespace FenleRex
{
	/// <summary>
	/// Definieert de gebeurtenisdata voor het verwerken van een texturebestand waarnaar een vlakstijl verwijst.
	/// </summary>
	public class TextureVlakstijlCallbackArgs
	{
		/// <summary>
		/// Bestandsnaam zoals aangetroffen in de tekening.
		/// </summary>
		private readonly string mAangetroffenBestandsnaam;
		/// <summary>
		/// Nieuwe bestandsnaam voor de texture.
		/// </summary>
		private string mNieuweBestandsnaam;
		/// <summary>
		/// Geeft aan of het verwerken van de texture is geannuleerd.
		/// </summary>
		private bool mCancel;
		/// <summary>
		/// Nullable.<br />
		/// Afmetingen van de bitmap die via <see cref="LeesBitmap"/> is gelezen.
		/// </summary>
		private Size? mAfmetingenCache;
		/// <summary>
		/// Bestandsnaam zoals aangetroffen in de tekening.
		/// </summary>
		public string AangetroffenBestandsnaam
		{
			get { return mAangetroffenBestandsnaam; }
		}
		/// <summary>
		/// Nieuwe bestandsnaam voor de texture.
		/// </summary>
		public string NieuweBestandsnaam
		{
			get { return mNieuweBestandsnaam; }
			set { mNieuweBestandsnaam = value; }
		}
		/// <summary>
		/// Geeft aan of het verwerken van de texture is geannuleerd.
		/// </summary>
		public bool Cancel
		{
			get { return mCancel; }
			set { mCancel = value; }
		}
		/// <summary>
		/// Nullable.<br />
		/// Afmetingen van de bitmap die via <see cref="LeesBitmap"/> is gelezen; null zolang er nog niets is gelezen.
		/// </summary>
		public Size? AfmetingenCache
		{
			get { return mAfmetingenCache; }
		}

		///	<summary>Initialiseert een nieuwe instantie van de klasse <see cref="TextureVlakstijlCallbackArgs"/> op basis van het opgegeven argument.</summary>
		/// <param name="AangetroffenBestandsnaam">Bestandsnaam zoals aangetroffen in de tekening.</param>
		public TextureVlakstijlCallbackArgs(string AangetroffenBestandsnaam)
		{
			mAangetroffenBestandsnaam = AangetroffenBestandsnaam;
		}

		/// <summary>
		/// Kopieert de bitmap naar de opgegeven bestandsnaam.
		/// </summary>
		/// <param name="NieuweAbsoluteBestandsnaam">Absolute bestandsnaam waar de bitmap naartoe moet worden gekopieerd.</param>
		/// <remarks>
		/// Een bestaand bestand met dezelfde naam wordt overschreven.
		/// </remarks>
		public void KopieerBitmap(string NieuweAbsoluteBestandsnaam)
		{
			// Copies from the file name as found in the drawing, not from NieuweBestandsnaam; the
			// true argument allows an existing target to be overwritten.
			DhBestandsSysteem.KopieerBestand(mAangetroffenBestandsnaam, NieuweAbsoluteBestandsnaam, true);
		}

		/// <summary>
		/// Leest een bitmap direct in vanaf de bitmap locatie, dus niet door kopiëren.
		/// </summary>
		/// <returns>Gelezen bitmap.</returns>
		/// <remarks>
		/// <para>De afmetingen van de gelezen bitmap worden bewaard in <see cref="AfmetingenCache"/>.</para>
		/// <para>Dispose van object verantwoordelijkheid van aanroepende object.</para>
		/// </remarks>
		public Image LeesBitmap()
		{
			// Each call reads the file again and replaces the cached size; AfmetingenCache stays
			// null until a read has succeeded.
			Image bitmap = DhBestandsSysteem.LeesBitmap(mAangetroffenBestandsnaam);
			// The size is taken before returning, so the cache stays valid after the caller
			// disposes the image.
			mAfmetingenCache = bitmap.Size;
			return bitmap;
		}
	}
}
