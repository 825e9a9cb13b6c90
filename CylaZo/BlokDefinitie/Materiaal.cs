/*
 * A material with a name, identifiers, a colour and an optional drawing style file, able to render
 * a preview icon either as a GDI+ Bitmap or as a WPF ImageSource. The generic GenereerIcoon<T>
 * chooses what to show (the style's texture, its normal map tinted with the material colour, a
 * solid colour, or nothing) and leaves the drawing to three callbacks that the two public entry
 * points supply for their image type. Property setters raise PropertyChanged only on a real
 * change. Copy and IsGelijkAan work field by field over the same seven values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DhAfbeeldstijl;
using DhDocument;
using DhGeometrie;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using DrawingBrush = System.Windows.Media.Brush;
using Image = System.Windows.Controls.Image;

namespace CylaZo.BlokDefinitie
{
  [DebuggerDisplay("{Naam}")]
  public class Materiaal : INotifyPropertyChanged
  {
    private string mNaam;

    private int mId;

    private Guid mPersistenceId;

    /// <summary>
    /// New materials start red until a colour is assigned.
    /// </summary>
    private Color mKleur = Color.Red;

    private bool mHeeftAfbeeldstijl;

    private bool mKleurOverschrijven;

    private string mAfbeeldstijl;

    public string Naam
    {
      get => mNaam;
      set
      {
        string naam = Naam;
        mNaam = value;
        if (naam != Naam)
        {
          OnPropertyChanged("Naam");
        }
      }
    }

    public int Id
    {
      get => mId;
      set
      {
        int id = Id;
        mId = value;
        if (id != Id)
        {
          OnPropertyChanged("Id");
        }
      }
    }

    public Guid PersistenceId
    {
      get => mPersistenceId;
      set
      {
        Guid persistenceId = PersistenceId;
        mPersistenceId = value;
        if (persistenceId != PersistenceId)
        {
          OnPropertyChanged("PersistenceId");
        }
      }
    }

    public Color Kleur
    {
      get => mKleur;
      set
      {
        Color kleur = Kleur;
        mKleur = value;
        if (kleur != Kleur)
        {
          OnPropertyChanged("Kleur");
        }
      }
    }

    public bool HeeftAfbeeldstijl
    {
      get => mHeeftAfbeeldstijl;
      set
      {
        bool heeftAfbeeldstijl = HeeftAfbeeldstijl;
        mHeeftAfbeeldstijl = value;
        if (heeftAfbeeldstijl != HeeftAfbeeldstijl)
        {
          OnPropertyChanged("HeeftAfbeeldstijl");
        }
      }
    }

    public bool KleurOverschrijven
    {
      get => mKleurOverschrijven;
      set
      {
        bool kleurOverschrijven = KleurOverschrijven;
        mKleurOverschrijven = value;
        if (kleurOverschrijven != KleurOverschrijven)
        {
          OnPropertyChanged("KleurOverschrijven");
        }
      }
    }

    public string Afbeeldstijl
    {
      get => mAfbeeldstijl;
      set
      {
        string afbeeldstijl = Afbeeldstijl;
        mAfbeeldstijl = value;
        if (afbeeldstijl != Afbeeldstijl)
        {
          OnPropertyChanged("Afbeeldstijl");
        }
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public Materiaal()
    {
    }

    public Materiaal(string naam, Color kleur)
    {
      Naam = naam;
      Kleur = kleur;
    }

    public Bitmap GenereerIcoon()
    {
      // GDI+ variant: the normal-map callback ignores the normal map and draws a plain 10x10
      // colour square, so only the colour shows in that case.
      return GenereerIcoon(geenNormalMap: false, delegate (string path, double aspectRatio, double hoek)
      {
        Bitmap bitmap = new Bitmap(path);
        // Stretches the width by aspectRatio and keeps the height, e.g. a 100x100 texture with
        // ratio 2 becomes 200x100.
        Bitmap scaledBitmap = new Bitmap(bitmap, new System.Drawing.Size((int)((double)bitmap.Width * aspectRatio), bitmap.Height));
        // hoek is in radians and is converted to degrees, e.g. π/2 gives 90.
        return RotateImage(scaledBitmap, bitmap, (float)(hoek * 180.0 / Math.PI));
      }, delegate (Color kleur)
      {
        Bitmap bitmap = new Bitmap(10, 10);
        Graphics.FromImage(bitmap).FillRectangle(new SolidBrush(kleur), new Rectangle(0, 0, 10, 10));
        return bitmap;
      }, delegate (Color kleur, Bitmap normal)
      {
        Bitmap bitmap = new Bitmap(10, 10);
        Graphics.FromImage(bitmap).FillRectangle(new SolidBrush(kleur), new Rectangle(0, 0, 10, 10));
        return bitmap;
      });
    }

    private Bitmap RotateImage(Bitmap scaledBitmap, Bitmap unscaledBitmap, float angle)
    {
      // The result keeps the size of the unscaled texture, while the scaled one is tiled inside
      // it.
      Bitmap image = new Bitmap(unscaledBitmap.Width, unscaledBitmap.Height);
      TextureBrush textureBrush;
      using (textureBrush = new TextureBrush(scaledBitmap, WrapMode.Tile))
      {
        using (Graphics graphics = Graphics.FromImage(image))
        {
          // Rotates about the centre of the output by moving the origin there and back; the last
          // translation centres the scaled tile on that point.
          graphics.TranslateTransform((float)unscaledBitmap.Width / 2f, (float)unscaledBitmap.Height / 2f);
          graphics.RotateTransform(angle);
          graphics.TranslateTransform((float)(-unscaledBitmap.Width) / 2f, (float)(-unscaledBitmap.Height) / 2f);
          graphics.TranslateTransform(((float)unscaledBitmap.Width - (float)scaledBitmap.Width) / 2f, ((float)unscaledBitmap.Height - (float)scaledBitmap.Height) / 2f);
          // Fills an area three times the image size, starting one image size up and to the left,
          // so the rotated tiling still covers every corner of the output.
          graphics.FillRectangle(textureBrush, new Rectangle(-image.Width, -image.Height, image.Width * 3, image.Height * 3));
        }
      }
      return image;
    }

    public ImageSource GenereerIcoonWPF(bool geenNormalMap = false)
    {
      return GenereerIcoon(geenNormalMap, delegate (string path, double aspectRatio, double hoek)
      {
        // UriKind.Absolute needs a full path, which the caller builds with GeefVolledigPad.
        BitmapImage bitmapImage = new BitmapImage(new Uri(path, UriKind.Absolute));
        TransformedBitmap scaledBitmap = new TransformedBitmap(bitmapImage, new ScaleTransform(aspectRatio, 1.0));
        return RotateImageWPF(scaledBitmap, bitmapImage, (float)(hoek * 180.0 / Math.PI));
      }, (System.Drawing.Color kleur) => new DrawingImage(new GeometryDrawing(new SolidColorBrush(System.Windows.Media.Color.FromArgb(kleur.A, kleur.R, kleur.G, kleur.B)), new System.Windows.Media.Pen(), new RectangleGeometry(new Rect(0.0, 0.0, 10.0, 10.0)))), delegate (System.Drawing.Color kleur, ImageSource normal)
      {
        // The pixel buffer is sized from the source's Width, Height and bits per pixel.
        int pixelWidth = (int)normal.Width;
        int pixelHeight = (int)normal.Height;
        System.Windows.Media.PixelFormat format = (normal as BitmapSource).Format;
        int bytesPerPixel = format.BitsPerPixel / 8;
        byte[] pixels = new byte[pixelWidth * pixelHeight * bytesPerPixel];
        // In this WPF path the normal comes from RotateImageWPF, which renders Pbgra32, so this
        // branch tints it; any other format is filled with the plain colour at full opacity.
        if (format == PixelFormats.Bgr32 || format == PixelFormats.Pbgra32)
        {
          (normal as BitmapSource).CopyPixels(pixels, pixelWidth * bytesPerPixel, 0);
          for (int i = 0; i < pixels.Length; i += bytesPerPixel)
          {
            byte red = pixels[i + 2];
            byte green = pixels[i + 1];
            byte blue = pixels[i];
            // Grey value from weighted channels, e.g. pure white gives 0.99 * 255, which truncates
            // to 252.
            byte below = (byte)((0.21 * (double)(int)red / 255.0 + 0.71 * (double)(int)green / 255.0 + 0.07 * (double)(int)blue / 255.0) * 255.0);
            // Each output channel is Overlay of the grey value and the matching colour channel, so
            // the shading of the normal map shows through the colour.
            byte blendRed = Overlay(below, kleur.R);
            byte blendGreen = Overlay(below, kleur.G);
            byte blendBlue = Overlay(below, kleur.B);
            pixels[i + 2] = blendRed;
            pixels[i + 1] = blendGreen;
            pixels[i] = blendBlue;
          }
        }
        else
        {
          for (int j = 0; j < pixels.Length; j += bytesPerPixel)
          {
            pixels[j + 3] = byte.MaxValue;
            pixels[j + 2] = kleur.R;
            pixels[j + 1] = kleur.G;
            pixels[j] = kleur.B;
          }
        }
        // Output is always Bgr32 with a four-byte-per-pixel stride, so no alpha is kept.
        return BitmapSource.Create(pixelWidth, pixelHeight, (normal as BitmapSource).DpiX, (normal as BitmapSource).DpiY, PixelFormats.Bgr32, null, pixels, pixelWidth * 4);
      });
    }

    private BitmapSource RotateImageWPF(BitmapSource scaledBitmap, BitmapSource unscaledBitmap, float hoek)
    {
      TransformGroup transformGroup = new TransformGroup();
      // Rotates around the centre of the scaled texture; as a brush transform it turns the tiled
      // content, not the canvas.
      transformGroup.Children.Add(new RotateTransform(hoek, (double)scaledBitmap.PixelWidth / 2.0, (double)scaledBitmap.PixelHeight / 2.0));
      ImageBrush imageBrush = new ImageBrush(scaledBitmap);
      imageBrush.TileMode = System.Windows.Media.TileMode.Tile;
      // The viewport is relative to the canvas, so one tile spans the scaled-to-unscaled size
      // ratio, e.g. 2 wide and 1 high for a texture stretched to double width.
      imageBrush.Viewport = new Rect(0.0, 0.0, scaledBitmap.Width / unscaledBitmap.Width, scaledBitmap.Height / unscaledBitmap.Height);
      imageBrush.Stretch = Stretch.Uniform;
      imageBrush.Transform = transformGroup;
      Canvas canvas = new Canvas();
      canvas.Width = unscaledBitmap.PixelWidth;
      canvas.Height = unscaledBitmap.PixelHeight;
      canvas.Background = imageBrush;
      // Measure and Arrange lay out the off-screen canvas so RenderTargetBitmap has a sized
      // element to render.
      canvas.Measure(new System.Windows.Size(canvas.Width, canvas.Height));
      canvas.Arrange(new Rect(new System.Windows.Size(canvas.Width, canvas.Height)));
      RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(unscaledBitmap.PixelWidth, unscaledBitmap.PixelHeight, unscaledBitmap.DpiX, unscaledBitmap.DpiY, System.Windows.Media.PixelFormats.Pbgra32);
      renderTargetBitmap.Render(canvas);
      return renderTargetBitmap;
    }

    /// <summary>
    /// Overlay blend: when below is 128 or more the result runs linearly from 2*below-255 at blend
    /// 0 up to 255 at blend 255, e.g. below 200, blend 100 gives 100 * 55 / 127.5 + 145 ≈ 188;
    /// below 128 it is blend scaled by below/127.5, e.g. below 64, blend 100 gives 50.
    /// </summary>
    private byte Overlay(byte blend, byte below)
    {
      if (below >= 128)
      {
        double num = (255.0 - (double)(int)below) / 127.5;
        byte b = (byte)(2 * below - 255);
        return (byte)((double)(int)blend * num + (double)(int)b);
      }
      double num2 = (double)(int)below / 127.5;
      return (byte)((double)(int)blend * num2);
    }

    /// <summary>
    /// Returns null when the style file gives no usable definition or the texture image it names
    /// does not exist.
    /// </summary>
    private T GenereerIcoon<T>(bool geenNormalMap, Func<string, double, double, T> icoonVanUri, Func<Color, T> icoonVanKleur, Func<Color, T, T> mixKleurEnNormalmap) where T : class
    {
      if (HeeftAfbeeldstijl)
      {
        // The style file is looked up under a relative path named after Afbeeldstijl.
        string path = "Data\\Afbeeldstijlen\\" + Afbeeldstijl + ".dha";
        DhBasisDocumentReferentie dhBasisDocumentReferentie = new DhBasisDocumentReferentie();
        dhBasisDocumentReferentie.Document = new DhAfbeeldstijlDocument();
        dhBasisDocumentReferentie.Document.BestandsNaam = path;
        if (dhBasisDocumentReferentie.Document.Inhoud is DhGeInhoud dhGeInhoud && dhGeInhoud.Container.AfbeeldDefinities.Count > 0)
        {
          // Only the first definition's drawing style is used, and a texture fill takes precedence
          // over a solid fill.
          DhGeTekenStijl tekenStijl = (dhGeInhoud.Container.AfbeeldDefinities.Cast<DhGeDefinitie>().First() as DhGeTekenStijlDefinitie).TekenStijl;
          DhGeVlakTexture dhGeVlakTexture = tekenStijl.VlakStijl.OfType<DhGeVlakTexture>().FirstOrDefault();
          DhGeVlakMassief dhGeVlakMassief = tekenStijl.VlakStijl.OfType<DhGeVlakMassief>().FirstOrDefault();
          if (dhGeVlakTexture != null)
          {
            // The texture's scale factors give the width-to-height stretch passed to the image
            // callback.
            double aspectRatio = dhGeVlakTexture.SchaalFactorX / dhGeVlakTexture.SchaalFactorY;
            if (KleurOverschrijven)
            {
              Color arg = Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, Kleur.B);
              string path2 = DhBestandsSysteem.GeefVolledigPad("Data\\Texturen\\" + dhGeVlakTexture.NormalMap);
              // With the colour override, the tinted normal map is used when its file exists and
              // geenNormalMap is false; otherwise the icon is a plain square of the material
              // colour.
              if (File.Exists(path2) && !geenNormalMap)
              {
                return mixKleurEnNormalmap(arg, icoonVanUri(path2, aspectRatio, dhGeVlakTexture.Hoek));
              }
              return icoonVanKleur(arg);
            }
            string path3 = DhBestandsSysteem.GeefVolledigPad("Data\\Texturen\\" + dhGeVlakTexture.BestandsNaam);
            // Without the override the texture image itself is shown; a missing file leads to
            // null.
            if (File.Exists(path3))
            {
              return icoonVanUri(path3, aspectRatio, dhGeVlakTexture.Hoek);
            }
          }
          else if (dhGeVlakMassief != null)
          {
            // Solid fill: the material colour replaces the style colour only when
            // KleurOverschrijven is set.
            Color arg2 = (KleurOverschrijven ? Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, Kleur.B) : dhGeVlakMassief.KleurMetAlpha);
            string path4 = dhGeVlakTexture != null ? DhBestandsSysteem.GeefVolledigPad("Data\\Texturen\\" + dhGeVlakTexture.NormalMap) : null;
            if (File.Exists(path4))
            {
              double aspectRatio2 = dhGeVlakTexture.SchaalFactorX / dhGeVlakTexture.SchaalFactorY;
              return mixKleurEnNormalmap(arg2, icoonVanUri(path4, aspectRatio2, dhGeVlakTexture.Hoek));
            }
            return icoonVanKleur(arg2);
          }
        }
        return null;
      }
      // Without a drawing style the icon is just the material colour.
      Color arg3 = Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, Kleur.B);
      return icoonVanKleur(arg3);
    }

    public Materiaal Copy()
    {
      // Copies the backing fields directly, so the new instance raises no events and starts
      // without subscribers.
      return new Materiaal
      {
        mNaam = Naam,
        mId = Id,
        mPersistenceId = PersistenceId,
        mKleur = Kleur,
        mHeeftAfbeeldstijl = HeeftAfbeeldstijl,
        mAfbeeldstijl = Afbeeldstijl,
        mKleurOverschrijven = KleurOverschrijven
      };
    }

    public bool IsGelijkAan(Materiaal materiaal)
    {
      // All seven fields must match; names, colours and style names go through ZijnGelijk.
      if (ZijnGelijk(Naam, materiaal.Naam) && Id == materiaal.Id && PersistenceId == materiaal.PersistenceId && ZijnGelijk(Kleur, materiaal.Kleur) && HeeftAfbeeldstijl == materiaal.HeeftAfbeeldstijl && KleurOverschrijven == materiaal.KleurOverschrijven)
      {
        return ZijnGelijk(Afbeeldstijl, materiaal.Afbeeldstijl);
      }
      return false;
    }

    private bool ZijnGelijk(object o1, object o2)
    {
      // Null-tolerant equality: two nulls are equal, one null against a value is not.
      if (o1 != null)
      {
        return o1.Equals(o2);
      }
      return o2 == null;
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
