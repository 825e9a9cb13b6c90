/*
 * Holds a named colour with an optional alias, a gamma name and an optional RGBA value, which
 * decides whether the colour can be shown. Setters are internal: Naam and Gamma reject blank input
 * and trim it, and Alias turns null into empty. Equality and hashing use all four fields. The
 * formatted ToString builds text from short format codes, but defers first to a custom formatter
 * from the provider.
 */
using System;
using System.Collections.Generic;

using System.Drawing;

namespace TorleVel
{
   [Serializable]
   public sealed class DhKleur: IFormattable
   {
      private String mNaam = String.Empty;
      private String mAlias = String.Empty;
      private String mGamma = String.Empty;
      /// <summary>
      /// Null means no displayable colour, and IsAfbeeldbaar reports exactly this.
      /// </summary>
      private Color? mRGBA = null;


      public String Naam
      {
         get { return mNaam; }

         internal set
         {
            // Blank or null names throw before trimming, so a constructed colour always has a
            // non-blank, trimmed name.
            if( String.IsNullOrWhiteSpace(value) ) {
               throw new Exception(Properties.Resources.excStringNullOrEmpty);
            }
            mNaam = value.Trim();
         }
      }

      public String Alias
      {
         get { return mAlias; }

         internal set
         {
            // Null becomes empty, so the String.Empty checks in ToString and the hash here never
            // see null.
            mAlias = value != null ? value.Trim() : String.Empty;
         }
      }

      public String Gamma
      {
         get { return mGamma; }

         internal set
         {
            if( String.IsNullOrWhiteSpace(value) ) {
               throw new Exception(Properties.Resources.excStringNullOrEmpty);
            }
            mGamma = value.Trim();
         }
      }

      public Boolean IsAfbeeldbaar
      {
         get { return mRGBA.HasValue; }
      }

      public Color? RGBA
      {
         get { return mRGBA; }

         internal set
         {
            mRGBA = value;
         }
      }


      internal DhKleur(String Naam, String Gamma, Color? RGBA)
      {
         // Naam is set first, so a blank Naam throws before Gamma is checked.
         this.Naam = Naam;
         this.Gamma = Gamma;
         this.RGBA = RGBA;
      }

      internal DhKleur(String Naam, String Alias, String Gamma, Color? RGBA)
         : this(Naam, Gamma, RGBA)
      {
         this.Alias = Alias;
      }

      public override bool Equals(object obj)
      {
         if( obj == null ) { return false; }
         if( ((Object) this) == obj ) { return true; }
         if( this.GetType() != obj.GetType() ) { return false; }

         DhKleur neob = obj as DhKleur;

         if( mNaam == neob.mNaam && mAlias == neob.mAlias && mGamma == neob.mGamma ) {
            Color? self = mRGBA;
            Color? slindaf = neob.mRGBA;

            // Two null RGBA values count as equal, but one null and one set do not.
            if( self.HasValue != slindaf.HasValue ) { return false; }
            if( self.HasValue == false ) { return true; }

            return self.GetValueOrDefault() == slindaf.GetValueOrDefault();
         }
         return false;
      }

      public override int GetHashCode()
      {
         // This hash is built from the same fields that Equals compares, so equal colours hash
         // alike.
         unchecked {
            int h = mNaam.GetHashCode();
            h = h * 31 + mAlias.GetHashCode();
            h = h * 31 + mGamma.GetHashCode();
            // A null RGBA hashes as Nullable's zero, which matches Equals treating two nulls as
            // equal.
            h = h * 31 + mRGBA.GetHashCode();
            return h;
         }
      }

      internal DhKleur Copy()
      {
         return new DhKleur(this.Naam, this.Alias, this.Gamma, this.RGBA);
      }

      public override String ToString()
      {
         return Naam;
      }

      public String ToString(String format, IFormatProvider formatProvider)
      {
         if( formatProvider != null ) {
            // A provider-supplied ICustomFormatter for this type takes over all formatting,
            // including the codes below.
            ICustomFormatter cf = formatProvider.GetFormat(GetType()) as ICustomFormatter;
            if( cf != null ) {
               return cf.Format(format, this, formatProvider);
            }
         }

         String retr = String.Empty;

         switch( format ) {
            case "n":
               return Naam;
            case "a":
               return Alias;
            case "g":
               return Gamma;
            case "na":
               // Example: Naam "Rood" with Alias "Vuur" gives Rood "Vuur"; with an empty Alias it
               // gives only Rood.
               retr = "{0}";
               if( Alias != String.Empty ) {
                  retr += " \"{1}\"";
               }
               return String.Format(retr, Naam, Alias);
            case "ng":
               retr = "{0} ({1})";
               return String.Format(retr, Naam, Gamma);
            case "nag":
               retr = "{0}";
               if( Alias != String.Empty ) {
                  retr += " \"{1}\"";
               }
               // Gamma is placeholder {2}, so it still lands in place when the alias part is left
               // out and {1} goes unused.
               retr += " ({2})";
               return String.Format(retr, Naam, Alias, Gamma);
            case "nagk":
               String kleur;
               if( RGBA.HasValue ) {
                  // Example: opaque red gives "255, 0, 0, 255", in R, G, B, A order.
                  kleur = String.Format("{0}, {1}, {2}, {3}", RGBA.Value.R, RGBA.Value.G, RGBA.Value.B, RGBA.Value.A);
               }
               else {
                  kleur = "-";
               }

               retr = "{0}";
               if( Alias != String.Empty ) {
                  retr += " \"{1}\"";
               }
               retr += " ({2}) RGBA[{3}]";
               return String.Format(retr, Naam, Alias, Gamma, kleur);
            case "G":
            // Null, "G" or any unknown code falls back to the plain name.
            default:
               return ToString();
         }
      }
   }
}
