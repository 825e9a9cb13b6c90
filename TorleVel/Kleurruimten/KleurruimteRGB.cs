namespace TorleVel.Kleurruimten {

  using System;
  using System.Drawing;

  ///<summary>Kleurruimte RGB met bijbehorende methodes<para/>
  ///Belangrijk: Deze kleurruimte werkt niet met Alpha-kanalen, alleen RGB.
  ///Wanneer gebruik wordt gemaakt van .NET Kleur, gaat de Alpha-kanaal verloren<para/>
  ///</summary>
  public class KleurruimteRGB : Kleurruimte {

    #region Constantes

    private const byte cMin = 0;
    private const byte cMax = 255;
    protected const string cRuimtenaam = "RGB";

    #endregion

    #region Private properties
    ///<summary>Rood van RGB, als byte. zie <see cref="ZetKanaal"/> voor meer informatie</summary>
    private byte mRed;
    ///<summary>Groen van RGB, als byte. zie <see cref="ZetKanaal"/> voor meer informatie</summary>
    private byte mGreen;
    ///<summary>Blauw van RGB, als byte. zie <see cref="ZetKanaal"/> voor meer informatie</summary>
    private byte mBlue;

    #endregion

    #region Publieke eigenschappen

    public static byte Min {
      get {
        return cMin;
      }
    }
    public static byte Max {
      get {
        return cMax;
      }
    }

    ///<summary>Rode kanaal van RGB. Waarde tussen <see cref="Min"/> en <see cref="Max"/></summary>
    public byte Red {
      get {
        return mRed;
      }
      set {
        //Probeer de RGB-kanaal te corrigeren
        ZetKanaal(value, ref mRed);
      }
    }
    ///<summary>Groene kanaal van RGB. Waarde tussen <see cref="Min"/> en <see cref="Max"/></summary>
    public byte Green {
      get {
        return mGreen;
      }
      set {
        //Probeer de RGB-kanaal te corrigeren
        ZetKanaal(value, ref mGreen);
      }
    }
    ///<summary>Blauwe kanaal van RGB. Waarde tussen <see cref="Min"/> en <see cref="Max"/></summary>
    public byte Blue {
      get {
        return mBlue;
      }
      set {
        //Probeer de RGB-kanaal te corrigeren
        ZetKanaal(value, ref mBlue);
      }
    }
    public override String Naam {
      get {
        // D3 pads each channel to three digits, e.g. 5 becomes "005", so VanNaam can read it back.
        return String.Format("{0} ({1}, {2}, {3})", cRuimtenaam, mRed.ToString("D3"), mGreen.ToString("D3"), mBlue.ToString("D3"));
      }
    }
    ///<summary>Hex-naam van kleur</summary>
    public virtual String HexNaam {
      get {
        // X2 gives two uppercase hex digits per channel, e.g. 10 becomes "0A".
        return String.Format("{0} #{1}{2}{3}", cRuimtenaam, mRed.ToString("X2"), mGreen.ToString("X2"), mBlue.ToString("X2"));
      }
    }

    #endregion

    #region Publieke methodes

    ///<summary>We willen een kleur van de RGB-schaal. Geef de kanaalwaardes door.</summary>
    public KleurruimteRGB(byte Red, byte Green, byte Blue) {
      this.Red = Red;
      this.Green = Green;
      this.Blue = Blue;
    }

    ///<summary>Maak een RGB-kleur van een bestaande Kleur</summary>
    public KleurruimteRGB(Color Kleur)
      : this(Kleur.R, Kleur.G, Kleur.B) {
    }

    ///<summary>Klonen van een bestaande RGB-kleur</summary>
    public KleurruimteRGB(KleurruimteRGB Kleur)
      : this(Kleur.Red, Kleur.Green, Kleur.Blue) {
    }

    ///<summary>Initieer op zwart</summary>
    public KleurruimteRGB()
      : this(0, 0, 0) {
    }

    #endregion

    #region Publieke methodes - statisch

    ///<summary>
    ///Ontvang een <see cref="Color"/> met twee hexadecimale karakters per component
    ///</summary>
    ///<param name="Red">Het rode kanaal, tussen <see cref="Min"/> en <see cref="Max"/></param>
    ///<param name="Green">Het groene kanaal, tussen <see cref="Min"/> en <see cref="Max"/></param>
    ///<param name="Blue">Het blauwe kanaal, tussen <see cref="Min"/> en <see cref="Max"/></param>
    ///<returns>Een <see cref="Color"/> met de kanaalwaardes uit <paramref name="Red"/>, <paramref name="Green"/> en <paramref name="Blue"/></returns>
    public static Color NaarColor(byte Red, byte Green, byte Blue) {
      return Color.FromArgb(Red, Green, Blue);
    }
    ///<summary>Maak een 'normale' kleur van een <see cref="KleurruimteRGB"/></summary>
    public static Color NaarColor(KleurruimteRGB Kleur) {
      return NaarColor(Kleur.Red, Kleur.Green, Kleur.Blue);
    }

    ///<summary>Maak een RGB-kleur van een bestaande kleur</summary>
    public static KleurruimteRGB VanColor(byte Red, byte Green, byte Blue) {
      return new KleurruimteRGB(Red, Green, Blue);
    }
    ///<summary>Maak een RGB-kleur van een bestaande kleur</summary>
    public static KleurruimteRGB VanColor(Color Kleur) {
      return VanColor(Kleur.R, Kleur.G, Kleur.B);
    }
    ///<summary>Ontvang de <see cref="KleurruimteRGB"/> vanuit de naam</summary>
    public static KleurruimteRGB VanNaam(String Naam) {
      // Null or empty input returns null rather than throwing; callers must check the result.
      if (String.IsNullOrEmpty(Naam)) {
        return null;
      }
      //Verwijder de 'onzichtbare' delen, spaties, haakjes, komma's
      String[] lDelen = Naam.Split(new char[] { ' ', '(', ')', ',' }, StringSplitOptions.RemoveEmptyEntries);
      //We verwachten precies 4 delen: de naam, rood, groen en blauw
      if (lDelen.Length != 4) {
        return null;
      }
      //Controleer of eerste deel overeenkomt met RuimtenNaam
      if (lDelen[0] != cRuimtenaam) {
        return null;
      }
      //Probeer de laatste 3 te parsen (rood, groen en blauw)
      Byte[] lKleuren = new Byte[3];
      for (int i = 0; i < 3; i++) {
        // Leading zeros from the D3 format parse fine ("010" gives 10). Values above 255,
        // negatives or non-digits make the whole parse return null instead of being clamped.
        if (!Byte.TryParse(lDelen[i + 1], out lKleuren[i])) {
          return null;
        }
      }

      //Bouw de kleur
      return new KleurruimteRGB(lKleuren[0], lKleuren[1], lKleuren[2]);
    }

    ///<summary>Bouw de complementaire kleur van de opgegeven <see cref="KleurruimteRGB"/></summary>
    public static KleurruimteRGB Complementair(KleurruimteRGB Kleur) {
      // Kleur must not be null; its Color property is read directly.
      return new KleurruimteRGB(Complementair(Kleur.Color));
    }
    ///<summary>
    ///Bouw de complementaire kleur van de opgegeven <see cref="Color"/>. 
    ///Alle kanalen worden omgedraaid
    ///</summary>
    public static Color Complementair(Color Kleur) {
      //Keer kanalen om: 11111111 wordt 00000000, enzovoorts
      Byte Red = (Byte)(Kleur.R ^ 0xFF);
      Byte Green = (Byte)(Kleur.G ^ 0xFF);
      Byte Blue = (Byte)(Kleur.B ^ 0xFF);

      return Color.FromArgb(Red, Green, Blue);
    }

    ///<summary>
    ///Bouw de contrasterende kleur van de opgegeven <see cref="KleurruimteRGB"/>. 
    ///Als de kanalen achter de 50% zitten, wordt de kleur donkerder
    ///</summary>
    public static KleurruimteRGB Contrasterend(KleurruimteRGB Kleur) {
      return new KleurruimteRGB(Contrasterend(Kleur.Color));
    }
    ///<summary>
    ///Bouw de contrasterende kleur van de opgegeven <see cref="Color"/>. 
    ///Als de kanalen achter de 50% zitten, wordt de kleur donkerder
    ///</summary>
    public static Color Contrasterend(Color Kleur) {
      //Bepaal de halve waarde
      Int32 n128 = 128;
      //Verschil op kanalen
      Int32 dR = (Kleur.R - n128);
      Int32 dG = (Kleur.G - n128);
      Int32 dB = (Kleur.B - n128);

      //Als de kanaalwaarde in zijn geheel boven de 50% zit, wordt de kleur donkerder, anders lichter
      return ((dR + dG + dB) > 0) ? Color.Black : Color.White;
    }

    #endregion

    #region Private methodes

    ///<summary>Zet een kanaal, houdt rekening met constanten. Corrigeert automatisch buiten waardes</summary>
    protected virtual void ZetKanaal(byte Waarde, ref byte Kanaalwaarde) {
      //Corrigeer waarde naar maximaal kanaalwaarde
      byte lKleur = Math.Max(Waarde, Min); //Min = 0
      //Op dit moment hoeft Max niet gebruikt te worden, de range ligt tussen 0 en 255
      //En we verwachten dat Max 255 is (max byte)
      lKleur = Math.Min(lKleur, Max); //Max = 255
      //Pas kleurkanaal toe
      Kanaalwaarde = lKleur;
      // Color is rebuilt from all three fields on every channel change, so it always matches them.
      // While the constructor runs, channels not yet set are still 0 in Color. The three-argument
      // FromArgb makes it fully opaque.
      Color = Color.FromArgb((int)mRed, (int)mGreen, (int)mBlue);
    }

    #endregion

    #region Overschreven methodes 

    /// <summary>
    /// Goes through the constructor, so the copy's Color is rebuilt from its channels.
    /// </summary>
    public KleurruimteRGB Copy() {
      return new KleurruimteRGB(this);
    }

    public override String ToString() {
      return String.Format("{0} = {1}", Naam, HexNaam);
    }

    #endregion


  }//class
}//namespace
