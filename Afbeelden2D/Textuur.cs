/*
 * Provides a pooled texture brush read from an image file and optionally blended with a colour.
 * Vul builds a colour matrix when MengKleur is set and passes it, with tiling, to the bitmap
 * loader. Any exception is reported and leaves the tool empty, so Etui does not pool it. Match
 * compares file name and blend colour.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DhDocument;
using EvviFen;

namespace Afbeelden2D
{
	[System.Diagnostics.DebuggerDisplay("Textuur, Bestandsnaam={mAttributen.Value.Bestandsnaam}, MengKleur={mAttributen.Value.MengKleur}, Teller={Teller}")]
	internal class Textuur : Tekengerei<Textuur.Attributen>
	{
		public struct Attributen
		{
			public string Bestandsnaam;
			public Color? MengKleur;

			public Attributen(string Bestandsnaam, Color? MengKleur)
			{
				this.Bestandsnaam = Bestandsnaam;
				this.MengKleur = MengKleur;
			}
			public Attributen(string Bestandsnaam) : this(Bestandsnaam, null) { }
		}

		#region Members

		private TextureBrush mGDIBrush;
		public TextureBrush GDIBrush { get { return mGDIBrush; } }

		#endregion

		#region Constructors and Destructors

		public Textuur() { }

		#endregion

		#region Tekengerei Members

		public override void Dispose()
		{
			if (mGDIBrush != null)
			{
				mGDIBrush.Dispose();
				mGDIBrush = null;
			}
		}

		public override void Vul(Textuur.Attributen Attributen)
		{
			TextureBrush lTextureBrush;

			try
			{
				if (Attributen.MengKleur.HasValue)
				{
					Color lKleur = Attributen.MengKleur.Value;
					float lAlphaN = lKleur.A / 255.0F;
					float lAlpha1MinAlphaN = 1.0F - lAlphaN;

					// Each RGB channel becomes (1 − a)·c + a·k for blend alpha a and blend channel
					// k; pixel alpha is kept. Example: red with alpha 128 turns a white pixel into
					// about (255, 127, 127).
					float[][] lMatrixItems =
					{
						new float[] {lAlpha1MinAlphaN,	0,				0,					0,		0},
						new float[] {0,					lAlpha1MinAlphaN,0,					0,		0},
						new float[] {0,					0,				lAlpha1MinAlphaN,	0,		0},
						new float[] {0,					0,				0,					1,		0},
						new float[] {lAlphaN*lKleur.R/255f, lAlphaN *lKleur.G/255f, lAlphaN*lKleur.B/255f,	0,		1}
					};
					ColorMatrix lColorMatrix = new ColorMatrix(lMatrixItems);

					ImageAttributes lImgAttribs = new ImageAttributes();
					lImgAttribs.SetColorMatrix(lColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
					lImgAttribs.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);

					lTextureBrush = DhBestandsSysteem.LeesBitmapInTextureBrush(Attributen.Bestandsnaam, lImgAttribs);
				}
				else
					lTextureBrush = DhBestandsSysteem.LeesBitmapInTextureBrush(Attributen.Bestandsnaam);
			}
			catch (Exception ex)
			{
				FenleRex.Debug.Fail(string.Format("Fout bij laden van textuurbestand \"{0}\".", Attributen.Bestandsnaam), ex.Message);
				return;
			}
			mGDIBrush = lTextureBrush;
			mAttributen = Attributen;
		}

		public override bool Match(Textuur.Attributen Attributen)
		{
			if (mAttributen.HasValue)
			{
				Textuur.Attributen lAttributen = mAttributen.Value;
				// Ordinal string equality, so different spellings of the same path load separate
				// textures.
				if (lAttributen.Bestandsnaam == Attributen.Bestandsnaam)
				{
					Color? lMengKleur1 = lAttributen.MengKleur;
					Color? lMengKleur2 = Attributen.MengKleur;
					if (lMengKleur1.HasValue != lMengKleur2.HasValue) return false;
					if (!lMengKleur1.HasValue) return true;
					// Color equality also compares named state, so Color.Red and an equal FromArgb
					// colour count as different here, unlike the ARGB comparison in Kwast.
					return lMengKleur1.Value == lMengKleur2.Value;
				}
				else
					return false;
			}
			else
				return false;
		}

		#endregion
	}
}
