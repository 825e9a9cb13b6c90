/*
 * Describes a material by name and colour, optionally tied to a named display style, and renders a
 * small icon for it as either a GDI+ Bitmap or a WPF ImageSource. Both public icon methods go
 * through the generic GenereerIcoon<T>, passing in factories for their own image format. That
 * method uses the style file and the flags to choose between a texture image, a plain colour, or a
 * colour blended over a normal map. The WPF blend lightens or darkens each colour channel per
 * pixel with an overlay formula. Properties raise PropertyChanged when their value changes.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LorsaLin;
using DhDocument;
using DhGeometrie;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using Color = System.Drawing.Color;

#pragma warning disable 1573

namespace WoningGenerator
{
	[DebuggerDisplay("{Naam}")]
	public class Materiaal : INotifyPropertyChanged
	{
		public Materiaal()
		{
		}

		public Materiaal(string naam, Color kleur)
		{
			Naam = naam;
			Kleur = kleur;
		}

		#region Variabelen
		private string mNaam;
		public string Naam
		{
			get { return mNaam; }
			set { if (mNaam != value) { mNaam = value; OnPropertyChanged("Naam"); } }
		}

		/// <summary>
		/// New materials start red until a colour is assigned.
		/// </summary>
		private Color mKleur = Color.Red;
		public Color Kleur
		{
			get { return mKleur; }
			set { if (mKleur != value) { mKleur = value; OnPropertyChanged("Kleur"); } }
		}


		private bool mHeeftAfbeeldstijl;
		public bool HeeftAfbeeldstijl
		{
			get { return mHeeftAfbeeldstijl; }
			set { if (mHeeftAfbeeldstijl != value) { mHeeftAfbeeldstijl = value; OnPropertyChanged("HeeftAfbeeldstijl"); } }
		}

		private bool mKleurOverschrijven;
		public bool KleurOverschrijven
		{
			get { return mKleurOverschrijven; }
			set { if (mKleurOverschrijven != value) { mKleurOverschrijven = value; OnPropertyChanged("KleurOverschrijven"); } }
		}

		private string mAfbeeldstijl;
		public string Afbeeldstijl
		{
			get { return mAfbeeldstijl; }
			set { if (mAfbeeldstijl != value) { mAfbeeldstijl = value; OnPropertyChanged("Afbeeldstijl"); } }
		}
		#endregion

		/// <summary>
		/// The Bitmap factories fill a 10 by 10 square with the colour, and the mixed case does the
		/// same, so a loaded normal map does not change the result.
		/// </summary>
		public Bitmap GenereerIcoon()
		{
			return GenereerIcoon<Bitmap>(
				geenNormalMap: false,
				icoonVanUri: path => new Bitmap(path),
				icoonVanKleur: kleur =>
				{
					var bitmap = new Bitmap(10, 10);
					using (var g = Graphics.FromImage(bitmap))
					{
						g.FillRectangle(new SolidBrush(kleur), new Rectangle(0, 0, 10, 10));
					}
					return bitmap;
				},
				mixKleurEnNormalmap: (kleur, normal) =>
				{
					var bitmap = new Bitmap(10, 10);
					using (var g = Graphics.FromImage(bitmap))
					{
						g.FillRectangle(new SolidBrush(kleur), new Rectangle(0, 0, 10, 10));
					}
					return bitmap;
				});
		}

		/// <summary>
		/// With geenNormalMap set, a textured style with an overridden colour skips the normal-map
		/// blend and yields the plain colour.
		/// </summary>
		public ImageSource GenereerIcoonWPF(bool geenNormalMap = false)
		{
			return GenereerIcoon<ImageSource>(
				geenNormalMap: geenNormalMap,
				icoonVanUri: path => new BitmapImage(new Uri(path, UriKind.Absolute)),
				icoonVanKleur: kleur => new DrawingImage(new GeometryDrawing(new SolidColorBrush(System.Windows.Media.Color.FromArgb(kleur.A, kleur.R, kleur.G, kleur.B)), new System.Windows.Media.Pen(), new RectangleGeometry(new System.Windows.Rect(0, 0, 10, 10)))),
				mixKleurEnNormalmap: (kleur, normal) =>
				{
					// Only a Bgr32 normal map is blended; any other format yields a solid image of
					// the colour. The output is always Bgr32 at the source's size and DPI, with 4
					// bytes per pixel.
					var width = (int)normal.Width;
					var height = (int)normal.Height;
					var format = (normal as BitmapImage).Format;
					var byteCount = 4;

					var data = new byte[width * height * byteCount];
					if (format == PixelFormats.Bgr32)
					{
						(normal as BitmapImage).CopyPixels(data, width * byteCount, 0);

						for (var i = 0; i < data.Length; i += byteCount)
						{
							var b = data[i + 2];
							var g = data[i + 1];
							var r = data[i];

							// Reduces the pixel to one grey level using weights .21, .71 and .07,
							// which then drives the overlay of each colour channel. The results
							// are written back in the B, G, R byte order of Bgr32.
							var d = (byte)((.21 * b / 255.0 + .71 * g / 255.0 + .07 * r / 255.0) * 255);
							var R = Overlay(d, kleur.R);
							var G = Overlay(d, kleur.G);
							var B = Overlay(d, kleur.B);

							data[i + 2] = R;
							data[i + 1] = G;
							data[i] = B;
						}
					}
					else
					{
						for (var i = 0; i < data.Length; i += byteCount)
						{
							// Fills each pixel with the colour; the fourth byte is set to 255.
							data[i + 3] = 255;
							data[i + 2] = kleur.R;
							data[i + 1] = kleur.G;
							data[i] = kleur.B;
						}
					}

					return BitmapSource.Create(width, height, (normal as BitmapImage).DpiX, (normal as BitmapImage).DpiY, PixelFormats.Bgr32, null, data, width * 4);
				});
		}

		/// <summary>
		/// Overlay blend of a grey level over one colour channel. A dark channel scales blend into
		/// 0 to 2·below, and a light one maps blend into 2·below−255 to 255. For example, blend 200
		/// over 100 gives 200 × 0.784, which becomes 156; over 200 it gives 200 × 0.431 + 145,
		/// which becomes 231. At below 255 the result is 255 for any blend, so the byte cast stays
		/// in range.
		/// </summary>
		byte Overlay(byte blend, byte below)
		{
			if (below < 128)
			{
				var m = below / 127.5;
				return (byte)(blend * m);
			}
			else
			{
				var m = (255 - below) / 127.5;
				var c = (byte)(2 * below - 255);
				return (byte)(blend * m + c);
			}
		}

		/// <summary>
		/// Returns null when a style is set but yields no content, no texture or solid fill, or a
		/// texture file that does not exist.
		/// </summary>
		private T GenereerIcoon<T>(bool geenNormalMap, Func<string, T> icoonVanUri, Func<Color, T> icoonVanKleur, Func<Color, T, T> mixKleurEnNormalmap)
			where T : class
		{
			if (HeeftAfbeeldstijl)
			{
				// The style is looked up by name as a .dha file under Data\Afbeeldstijlen.
				string pathAfbeeldStijl = @"Data\Afbeeldstijlen\" + Afbeeldstijl + ".dha";
				var afbeeldstijlRef = new DhBasisDocumentReferentie { Document = new DhAfbeeldstijl.DhAfbeeldstijlDocument() };
				afbeeldstijlRef.Document.BestandsNaam = pathAfbeeldStijl;
				var inhoud = afbeeldstijlRef.Document.Inhoud as DhGeInhoud;
				if (inhoud != null && inhoud.Container.AfbeeldDefinities.Count > 0)
				{
					// Only the first display definition's draw style is used, and a texture fill
					// takes precedence over a solid one.
					var tekenstijl = ((inhoud.Container.AfbeeldDefinities.Cast<DhGeDefinitie>().First() as DhGeTekenStijlDefinitie).TekenStijl);
					var texture = tekenstijl.VlakStijl.OfType<DhGeVlakTexture>().FirstOrDefault();
					var massief = tekenstijl.VlakStijl.OfType<DhGeVlakMassief>().FirstOrDefault();
					if (texture != null)
					{
						// With KleurOverschrijven set, the texture's normal map shades the
						// material colour; without it, the texture image itself is shown.
						if (KleurOverschrijven)
						{
							var kleur = Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, Kleur.B);
							var normalPath = DhBestandsSysteem.GeefVolledigPad("Data\\Texturen\\" + texture.NormalMap);
							if (File.Exists(normalPath) && !geenNormalMap)
							{
								return mixKleurEnNormalmap.Invoke(kleur, icoonVanUri.Invoke(normalPath));
							}
							else
							{
								return icoonVanKleur.Invoke(kleur);
							}
						}
						else
						{
							var path = DhBestandsSysteem.GeefVolledigPad("Data\\Texturen\\" + texture.BestandsNaam);
							if (File.Exists(path))
							{
								return icoonVanUri.Invoke(path);
							}
						}
					}
					else if (massief != null)
					{
						// A solid fill uses the material colour when KleurOverschrijven is set,
						// otherwise the fill's own colour.
						Color kleur = KleurOverschrijven ?
							Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, Kleur.B) :
							Color.FromArgb(massief.Kleur.A, massief.Kleur.R, massief.Kleur.G, massief.Kleur.B);

						var normalPath = texture != null ? DhBestandsSysteem.GeefVolledigPad("Data\\Texturen\\" + texture.NormalMap) : null;
						if (File.Exists(normalPath))
						{
							return mixKleurEnNormalmap.Invoke(kleur, icoonVanUri.Invoke(normalPath));
						}
						else
						{
							return icoonVanKleur.Invoke(kleur);
						}
					}
				}
				return null;
			}
			else
			{
				// Without a display style the icon is just the material colour.
				var kleur = System.Drawing.Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, Kleur.B);
				return icoonVanKleur.Invoke(kleur);
			}
		}

		/// <summary>
		/// Copies through the backing fields so the new object raises no change events while being
		/// filled.
		/// </summary>
		public Materiaal Copy()
		{
			return new Materiaal
			{
				mNaam = Naam,
				mKleur = Kleur,
				mHeeftAfbeeldstijl = HeeftAfbeeldstijl,
				mAfbeeldstijl = Afbeeldstijl,
				mKleurOverschrijven = KleurOverschrijven
			};
		}


		#region Notify
		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
