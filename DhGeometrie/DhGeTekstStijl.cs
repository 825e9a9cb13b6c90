using System;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;


namespace DhGeometrie
{
    /// <summary>
    /// Beschrijving van een tekststijl.
    /// </summary>
    [Guid("34E6B472-5116-42C7-8FAE-4613E4C4FDCB")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeTekstStijl : DhGeObject, IDhGeTekstStijl, IDhGeObject
    {
        /// <summary>
        /// Kleur.
        /// Met deze kleur wordt de tekst afgedrukt.
        /// </summary>
        private Color mKleur;

        /// <summary>
        /// Font-naam.
        /// Met deze font wordt de tekst afgedrukt.
        /// </summary>
        private string mFontNaam;


        /// <summary>
        /// Font-bron.
        /// </summary>
        private FontBronnen mFontBron;


        /// <summary>
        /// Set when the font could not be created from mFontNaam. While it is set, GeefFontFamily
        /// returns the generic sans-serif family. Only the FontNaam setter clears it.
        /// </summary>
        private bool mFontBlijktNietGeinstalleerd;


        /// <summary>
        /// Hoogte van de tekstregel in millimeters.
        /// </summary>
        private double mHoogteInMm;

        /// <summary>
        /// Afstand tot de volgende tekstregel in verhouding tot mHoogteInMm.
        /// </summary>
        private double mRegelAfstand;

        /// <summary>
        /// Font-stijl.
        /// Dit is de.NET FontStyle.
        /// </summary>
        private FontStyle mTekstType;


        /// <summary>
        /// When true, heights and offsets are multiplied by the scale factor of the given scale.
        /// </summary>
        private bool mHoogteAbsoluut;

        private bool mAchtergrondWissen;


        private bool mOnderstebovenMag;


        /// <summary>
        /// Cache.
        /// Factor van hoogte in 'Applicatie Font Metric'-ruimte naar hoogte in 'World Font Métric'-ruimte.
        /// De bijbehorende schaalfactor is niet inbegrepen.
        /// </summary>
        private double? mHoogteFactorAFMNaarWFM;

        /// <summary>
        /// Cache.
        /// Verplaatsingen in  omhoog- en omlaag in 'AFM'-ruimte, relatief o.o.v. bovenkant 'emheight'.
        /// </summary>
        private double[] mRelatieveYOffsetAFMNaarWFM;


        // ------ Public members ------

        /// <summary>
        /// Standaard-constructor.
        /// </summary>
        public DhGeTekstStijl()
        {
            mKleur = Color.Black;

            FontNaam = "Courier New";

            mFontBron = FontBronnen.TrueType;

            mHoogteInMm = 10.0;

            mRegelAfstand = 2.0;

            mTekstType = FontStyle.Regular;

            mAchtergrondWissen = false;

            mOnderstebovenMag = true;

            mHoogteAbsoluut = false;

            mHoogteFactorAFMNaarWFM = null;
            mRelatieveYOffsetAFMNaarWFM = null;
        }



        /// <summary>
        /// Kopieer-constructor.
        /// </summary>
        /// <param name="Object">Het object dat gekopieerd moet worden.</param>
        public DhGeTekstStijl(DhGeTekstStijl Object) : base(Object)
        {
            mKleur = Object.mKleur;

            // Goes through the property, so the copy starts with the not-installed flag cleared
            // and its caches reset. The cached values are copied right after that.
            FontNaam = string.Copy(Object.mFontNaam);

            mFontBron = Object.mFontBron;

            mHoogteInMm = Object.mHoogteInMm;

            mRegelAfstand = Object.mRegelAfstand;

            mTekstType = Object.mTekstType;

            mAchtergrondWissen = Object.mAchtergrondWissen;

            mOnderstebovenMag = Object.mOnderstebovenMag;

            mHoogteAbsoluut = Object.mHoogteAbsoluut;

            mHoogteFactorAFMNaarWFM = Object.mHoogteFactorAFMNaarWFM;

            // The offset array is cloned so that clearing or recomputing one copy cannot affect
            // the other.
            mRelatieveYOffsetAFMNaarWFM =
                Object.mRelatieveYOffsetAFMNaarWFM != null ? (double[])Object.mRelatieveYOffsetAFMNaarWFM.Clone() : null;
        }



        /// <summary>
        /// Type-naam van Tekststijl.
        /// </summary>
        /// <value>Tekststijl</value>
        public override string TypeNaam
        {
            get
            {
                return "Tekststijl";
            }
        }


        #region Properties

        /// <summary>
        /// Kleur.
        /// Met deze kleur wordt de tekst getekend.
        /// </summary>
        /// <value>Kleur</value>
        /// <remarks>
        /// De default-waarde is Color.Black.
        /// </remarks>
        public Color Kleur
        {
            get
            {
                return mKleur;
            }

            set
            {
                mKleur = value;
            }
        }

        /// <summary>
        /// Font naam.
        /// </summary>
        /// <value>Naam van font</value>
        /// <remarks>
        /// De default-waarde is "Courier New".
        /// </remarks>
        public string FontNaam
        {
            get
            {
                return mFontNaam;
            }

            set
            {
                // A new name invalidates both the font fallback and the cached metric factors.
                mFontNaam = value;
                mFontBlijktNietGeinstalleerd = false;
                ClearCurrency();
            }
        }

        /// <summary>
        /// Hoogte van de tekstletters.
        /// </summary>
        /// <value>Hoogte in millimeters LO</value>
        /// <remarks>
        /// De default-waarde is 10.0.
        /// </remarks>
        public double HoogteInMm
        {
            get
            {
                return mHoogteInMm;
            }

            set
            {
                // Zero and negative heights are rejected. The factor and offset calculations scale
                // with this value.
                if (value <= 0.0)
                {
                    throw new DhException("Hoogte van tekstregel moet groter dan nul zijn");
                }
                else
                {
                    mHoogteInMm = value;
                }
            }
        }


        /// <summary>
        /// Hoogte van de tekstletters.
        /// </summary>
        /// <value>Hoogte in typografische punten</value>
        /// <remarks>
        /// De default-waarde is 10.0. 
        /// </remarks>
        [Obsolete("Gebruik property HoogteInMm.")]
        public double HoogteInPt
        {
            get
            {
                return mHoogteInMm * 2.834645669291339;
            }

            set
            {
                // The setter converts points to millimetres (1 pt = 0.3528 mm). It skips the
                // positive check in HoogteInMm.
                mHoogteInMm = value * 0.35277777777777775;
            }
        }


        /// <summary>
        /// RegelHoogte.
        /// </summary>
        /// <value>RegelHoogte LO</value>
        [Obsolete("Gebruik property RegelAfstand.")]
        public double RegelHoogte
        {
            get
            {
                return RegelAfstand;
            }

            set
            {
                RegelAfstand = value;
            }

        }

        /// <summary>
        /// Afstand tussen de tekstregels in verhouding tot de hoogte van de tekstletters.
        /// </summary>
        /// <value>De afstand tussen de tekstregels</value>
        /// <remarks>
        /// De default-waarde is 2.0. 
        /// </remarks>
        public double RegelAfstand
        {
            get
            {
                return mRegelAfstand;
            }

            set
            {
                // Zero would make line distances collapse, and a negative value would reverse the
                // line order.
                if (value <= 0.0)
                {
                    throw new DhException("Regelafstand van tekst moet groter dan nul zijn");
                }
                else
                {
                    mRegelAfstand = value;
                }
            }

        }

        /// <summary>
        /// Type van de tekst.
        /// </summary>
        /// <value>Type</value>
        /// <remarks>
        /// De default-waarde is FontStyle.Regular (normale breedte, niet cursief).
        /// </remarks>
        public FontStyle TekstType
        {
            get
            {
                return mTekstType;
            }

            set
            {
                mTekstType = value;
            }
        }


        /// <summary>
        /// Achtergrond wissen
        /// Aangeven of de achtergrond van de tekst gewist moet worden.
        /// <remarks>
        /// De default-waarde is false.
        /// </remarks>
        /// </summary>
        /// <value>Achtergrond wissen</value>
        public bool AchtergrondWissen
        {
            get
            {
                return mAchtergrondWissen;
            }

            set
            {
                mAchtergrondWissen = value;
            }
        }

        /// <summary>
        /// OnderstebovenMag.
        /// Aangeven of de tekst ondersteboven getoond mag worden.
        /// </summary>
        /// <value>OndersteboveMag</value>
        /// <remarks>
        /// De default-waarde is true.
        /// </remarks>
        public bool OnderstebovenMag
        {
            get
            {
                return mOnderstebovenMag;
            }

            set
            {
                mOnderstebovenMag = value;
            }
        }


        /// <summary>
        /// Aangeven of de hoogte absoluut is.
        /// </summary>
        /// <value>HoogteAbsoluut</value>
        /// <remarks>
        /// De default-waarde is false.
        /// </remarks>
        public bool HoogteAbsoluut
        {
            get
            {
                return mHoogteAbsoluut;
            }

            set
            {
                mHoogteAbsoluut = value;
            }
        }
        #endregion Properties


        /// <summary>
        /// Specifiek gedeelte van kopiëren object naar nieuw object.
        /// </summary>
        /// <returns>Pointer naar het gemaakte object</returns>
        public override object Copy()
        {
            return new DhGeTekstStijl(this);
        }


        /// <summary>
        /// Bepaal of het object gelijk is met dit object.
        /// Alleen algoritme wordt gebruikt. Naam en user-informatie worden niet gebruikt.
        /// </summary>
        /// <param name="GeometrieObject">Het object waarmee het algoritme-gedeelte vergeleken moet worden</param>
        /// <param name="Verschillen">Lijst met verschillen</param>
        /// <returns>Waar indien gelijk</returns>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            {
                if (!(GeometrieObject is DhGeTekstStijl))
                    return DoVerschilGevondenFunctie(new DhResultaat("Stijltype", this), Verschillen);
                else
                {
                    var tekstStijl = GeometrieObject as DhGeTekstStijl;
                    // Colours are compared by their ARGB value, so a named colour equals an
                    // unnamed one with the same components. When a difference is found,
                    // DoVerschilGevondenFunctie decides whether to continue, and comparison stops
                    // only when it returns false.
                    if ((mKleur.ToArgb() != tekstStijl.mKleur.ToArgb()) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Kleur", this), Verschillen))
                        return false;
                    // Throws if mFontNaam is null.
                    if ((!mFontNaam.Equals(tekstStijl.mFontNaam)) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Font naam", this), Verschillen))
                        return false;
                    if ((mHoogteInMm != tekstStijl.mHoogteInMm) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Hoogte in mm", this), Verschillen))
                        return false;
                    if ((mRegelAfstand != tekstStijl.mRegelAfstand) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Regelafstand", this), Verschillen))
                        return false;
                    if ((mTekstType != tekstStijl.mTekstType) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Teksttype", this), Verschillen))
                        return false;
                    if ((mAchtergrondWissen != tekstStijl.mAchtergrondWissen) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Achtergrond wissen", this), Verschillen))
                        return false;
                    if ((mOnderstebovenMag != tekstStijl.mOnderstebovenMag) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Ondersteboven mag", this), Verschillen))
                        return false;
                    if ((mHoogteAbsoluut != tekstStijl.mHoogteAbsoluut) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("Hoogte absoluut", this), Verschillen))
                        return false;
                    if ((mFontBron != tekstStijl.mFontBron) &&
                        !DoVerschilGevondenFunctie(new DhResultaat("font bron", this), Verschillen))
                        return false;

                }

                return true;
            }
        }


        /// <summary>
        /// Schrijf de inhoud van het object naar een binair bestand.
        /// </summary>
        /// <param name="Bestand">Het bestand waar de inhoud naar toe wordt geschreven</param>
        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Object heeft versienummer
            int versieNummer = 5;
            // Any change to the field order or types below needs a new version number and a
            // matching branch in Read.
            Bestand.Write(versieNummer);

            // en nu alle relevante data
            Bestand.Write(mKleur.ToArgb());
            // BinaryWriter.Write(string) throws on null, so mFontNaam must be set before writing.
            Bestand.Write(mFontNaam);
            Bestand.Write(mHoogteInMm);
            Bestand.Write(mRegelAfstand);
            int tmp = (int)mTekstType;
            Bestand.Write(tmp);
            Bestand.Write(mAchtergrondWissen);
            Bestand.Write(mOnderstebovenMag);
            Bestand.Write(mHoogteAbsoluut);

            tmp = (int)mFontBron;
            Bestand.Write(tmp);
        }


        /// <summary>
        /// Lees de inhoud van het object uit een binair bestand.
        /// </summary>
        /// <param name="Bestand">Het bestand waaruit de inhoud wordt gelezen</param>
        public override void Read(BinaryReader Bestand)
        {
            // Versienummer van het object
            int versieNummer = Bestand.ReadInt32();
            // Only versions 1 to 5 are understood. This must stay in step with the number that
            // Write produces, and the fields must be read in the same order as Write writes them.
            if (versieNummer < 1 || versieNummer > 5)
            {
                throw new DhException("Versienummer bij lezen van DhGeTekstStijl onjuist");
            }

            // en nu alle relevante data
            if (versieNummer >= 1)
            {
                mKleur = Color.FromArgb(Bestand.ReadInt32());
                FontNaam = Bestand.ReadString();
            }

            if (versieNummer >= 2)
            {
                mHoogteInMm = Bestand.ReadDouble();
            }
            else
            {
                // Version 1 stored the height as a whole number of points. It is taken over as is,
                // without conversion to millimetres.
                var tmp = Bestand.ReadInt32(); // Waren punten
                mHoogteInMm = tmp;
            }

            // Versions 2 and 3 stored the line distance as an absolute length. Dividing by the
            // height just read turns it into the relative distance used from version 4 on, so
            // mHoogteInMm must already be read here. Version 1 had no such field and gets 1.25.
            if (versieNummer >= 2 && versieNummer <= 3)
                mRegelAfstand = Bestand.ReadDouble() / mHoogteInMm;
            else if (versieNummer >= 4)
                mRegelAfstand = Bestand.ReadDouble();
            else
                mRegelAfstand = 1.25;

            if (versieNummer >= 1)
            {
                mTekstType = (FontStyle)Bestand.ReadInt32();
            }

            if (versieNummer >= 3)
            {
                mAchtergrondWissen = Bestand.ReadBoolean();
                mOnderstebovenMag = Bestand.ReadBoolean();
            }
            else
            {
                mAchtergrondWissen = false;
                mOnderstebovenMag = true;
            }

            // Version 3 stored this flag inverted, so it is negated on reading. Versions before 3
            // did not store it and count as absolute.
            if (versieNummer == 3)
            {
                // In versie 3 was het omgedraaid
                mHoogteAbsoluut = !Bestand.ReadBoolean();
            }
            else if (versieNummer >= 4)
                mHoogteAbsoluut = Bestand.ReadBoolean();
            else
                mHoogteAbsoluut = true;

            // Before version 5 the font source was not stored. Reserved names starting with
            // "standaard" encoded the source, so they are mapped to a source plus a real font name
            // here. Any other name keeps the TrueType source.
            if (versieNummer >= 5)
            {
                mFontBron = (FontBronnen)Bestand.ReadInt32();
            }
            else
            {
                mFontBron = FontBronnen.TrueType;

                // Setting FontNaam also resets the not-installed flag and clears the caches. That
                // is why the property is used here instead of the field.
                if (mFontNaam.StartsWith("standaard"))
                {
                    if (mFontNaam.Equals("standaard"))
                    {
                        mFontBron = FontBronnen.SOLRADEXStandaard;
                        FontNaam = "Courier New";
                    }
                    else if (mFontNaam.Equals("standaardA"))
                    {
                        mFontBron = FontBronnen.SOLRADEXStandaardA;
                        FontNaam = "Tahoma";
                    }
                    else if (mFontNaam.Equals("standaardB"))
                    {
                        mFontBron = FontBronnen.SOLRADEXStandaardB;
                        FontNaam = "Bradley Hand ITC";
                    }
                }
            }
        }



        /// <summary>
        /// Dump de inhoud van het object naar het scherm.
        /// Deze methode wordt voornamelijk voor debugging doeleinden gebruikt.
        /// </summary>
        public override void Dump()
        {
            // Eigen gegevens
            Console.Write("Object: ");
            Console.WriteLine("DhGeTekstStijl");

            Console.Write("Kleur: ");
            Console.WriteLine(mKleur);

            Console.Write("Font-naam: ");
            Console.WriteLine(mFontNaam);

            Console.Write("Font-bron: ");
            Console.WriteLine(mFontBron);

            Console.Write("Hoogte in mm: ");
            Console.WriteLine(mHoogteInMm);

            Console.Write("Regelafstand: ");
            Console.WriteLine(mRegelAfstand);

            Console.Write("Tekst type: ");
            Console.WriteLine(mTekstType);

            Console.Write("Achtergrond wissen: ");
            Console.WriteLine(mAchtergrondWissen);

            Console.Write("Ondersteboven mag: ");
            Console.WriteLine(mOnderstebovenMag);

            Console.Write("Hoogte is absoluut: ");
            Console.WriteLine(mHoogteAbsoluut);

            // Oudst
            base.Dump();
        }

        /// <summary>
        /// In geval van FontNaam of TekstType volstaat het niet om alleen de cache van deze tekststijl te wissen.
        /// Ook de caches van Font en FontFamily moeten worden gewist.
        /// In vrijwel alle gevallen volstaat het om alleen de caches van anderen te wissen.
        /// Omdat geen onderscheid te ontdekken is, wordt alles gewist.
        /// 
        /// In alle gevallen moet worden geburgd dat de cache op de juiste tijd wordt verwijderd.
        /// Dit kan niet in alle gevallen door DhEngine worden gedaan.
        /// In geval van het document van DhEngine kan weliswaar standaard een event worden aangemaakt als er een tekstewijzing optreedt,
        /// maar omdat niet alle objecten binnen het documentbeheer vallen, kan ook dit niet gebruikt worden.
        /// In het geval van een aanroep als x.TekstStijl.TekstType = xxx, volstaat het om het event voor X aan te roepen, maar
        /// omdat TekstStijl vaak een object is van bijvoorbeeld een DieptePunt-, Tekst- of Info-object (die een gedeelde tekststijl hebben),
        /// is het nodig dat het event van al die objecten ook wordt aangeroepen.
        /// De meest zekere en eenvoudige oplossing is de Clear-methode van DhGeClearCacheSet aan te roepen.
        /// </summary>
        public override void ClearCurrency()
        {
            // Both caches are cleared together. GeefYOffset and the height methods rely on them
            // being filled or empty at the same time.
            mHoogteFactorAFMNaarWFM = null;
            mRelatieveYOffsetAFMNaarWFM = null;

            base.ClearCurrency();
        }


        #region Public methoden 
        /// <summary>
        /// Font bron in gebruik
        /// </summary>
        /// <returns>Font bron</returns>
        public FontBronnen GeefFontBron()
        {
            return mFontBron;
        }

        /// <summary>
        /// Font bron zetten
        /// </summary>
        /// <param name="Bron">FontBronnen</param>
        public void ZetFontBron(FontBronnen Bron)
        {
            // Unlike FontNaam, changing the source does not clear the caches.
            mFontBron = Bron;
        }

        /// <summary>
        /// Geef de hoogte van de tekstletters in mm.
        /// </summary>
        /// <param name="Schaal">Oorspronkelijke schaal</param>
        /// <returns>Hoogte in millimeters in WO</returns>
        /// <remarks>
        /// Het is belangrijk er voor te zorgen met dat deze methode niet vaak wordt aangeroepen,
        /// par.ex. vanuit Tekst.Teken, omdat deze methode berekeningen uitvoert
        /// die bestaat uit de bepaling van AFM, incl. factoren van de font, een conversie naar 
        /// WO en schaalfactoren.
        /// </remarks>
        public double GeefHoogteInMm(int Schaal)
        {
            if (!mHoogteFactorAFMNaarWFM.HasValue)
                BerekenConversieAFMNaarWFM();

            // The cached factor is computed lazily on first use. It is reset by ClearCurrency, for
            // example when FontNaam changes.
            double hoogteInMm = mHoogteInMm * mHoogteFactorAFMNaarWFM.Value;

            // We vermenigvuldigen met de WO-schaal omdat de hoogte in mm altijd naar AFM wordt geconverteerd (zie BerekenConversie)
            if (mHoogteAbsoluut)
                hoogteInMm *= DhGeSchaalSet.GeefSchaal(Schaal);

            return hoogteInMm;
        }


        /// <summary>
        /// Geef de regelafstand in mm.
        /// </summary>
        /// <returns>Afstand in millimeters in WO</returns>
        public double GeefRegelAfstand()
        {
            if (!mHoogteFactorAFMNaarWFM.HasValue)
                BerekenConversieAFMNaarWFM();
                
            // The relative line distance is divided by the factor, whereas the height is
            // multiplied by it. The result does not depend on the scale.
            double regelAfstand = mRegelAfstand / mHoogteFactorAFMNaarWFM.Value;

            return regelAfstand;
        }


        /// <summary>
        /// Geef de Y-offset, afhankelijk van de gewenste verticale uitlijning en de opgegeven schaal.
        /// </summary>
        /// <param name="VerticaleUitlijning">Verticale uitlijning</param>
        /// <param name="Schaal">Schaal(optioneel)</param>
        /// <returns>Offset in mm in AO</returns>
        internal double GeefYOffset(DhGeVerticaleUitlijning VerticaleUitlijning, int Schaal)
        {
            // The table and the factor are always filled together, so testing only the table is
            // enough here.
            if (mRelatieveYOffsetAFMNaarWFM == null)
                BerekenConversieAFMNaarWFM();

            // The enum value is used directly as an index, so it must lie between 0 and 3.
            double offsetInMm = mHoogteInMm * mRelatieveYOffsetAFMNaarWFM[(int)VerticaleUitlijning];

            // We vermenigvuldigen met de WO-schaal omdat de hoogte in mm altijd naar AFM wordt geconverteerd (zie BerekenConversie)
            if (mHoogteAbsoluut)
                offsetInMm *= DhGeSchaalSet.GeefSchaal(Schaal);

            return offsetInMm;
        }



        /// <summary>
        /// Geef de fontgrootte in World Font Metric-ruimte.
        /// </summary>
        /// <param name="Schaal">Schaalfactor(optioneel)</param>
        /// <returns>Grootte van de font</returns>
        /// <remarks>
        /// Het is belangrijk er voor te zorgen met dat deze methode niet vaak wordt aangeroepen,
        /// par.ex. vanuit Tekst.Teken, omdat deze methode callstack-afhankelijke berekeningen uitvoert
        /// die bestaat uit de bepaling van AFM, incl. factoren van de font, een conversie naar 
        /// WO en schaalfactoren.
        /// </remarks>
        public float GeefFontGrootte(int Schaal)
        {
            int apparentAscent;
            int apparentDescent;
            int apparentEmHeight;
            // These cell metrics are read only to size the font. They are not taken from the
            // cached factor, because that factor also involves the line spacing.
            using (var fontFamily = GeefFontFamily())
            {
                // apparentAscent + apparentDescent != apparentLineSpacing !!!
                apparentAscent = fontFamily.GetCellAscent(mTekstType);

                // The font height recommended externalLeading is not used. Ignore it.
                apparentDescent = fontFamily.GetCellDescent(mTekstType);

                // Omrekenfactor van design space naar font eenheden
                // Meestal worden de Emheight syntheties opgeschaald naar 1000, maar dat is afhankelijk van de font!!!!
                apparentEmHeight = fontFamily.GetEmHeight(mTekstType);
            }
            // Converts the height in millimetres to points (1 mm ≈ 2.8346 pt). It then scales by
            // em height / (ascent + descent), so that the visible cell height matches the
            // requested height. Example: 10 mm ≈ 28.35 pt; with em 2048 and cell 2288 that gives
            // about 25.4 pt.
            return (float)(
                               2.834645669291339 *
                               // nu van mm naar points
                               this.GeefHoogteInMm(Schaal) *
                               // nu naar pseudo-fontgrootte, 
                               // gebaseerd op het gedeelte boven de baseline
                               apparentEmHeight /
                               (apparentAscent +
                                apparentDescent)
                               // inclusief het gedeelte onder de baseline
                               // o.b.v. dezelfde factor als Ascent
                           );
        }


        /// <summary>
        /// Geef de font.
        /// </summary>
        /// <param name="Schaal">Schaalfactor(optioneel)</param>
        /// <returns>De Font</returns>
        /// <remarks>
        /// Het is belangrijk er voor te zorgen met dat deze methode niet vaak wordt aangeroepen,
        /// par.ex. vanuit Tekst.Teken, omdat deze methode callstack-afhankelijke berekeningen uitvoert
        /// die bestaat uit de bepaling van AFM, incl. factoren van de font, een conversie naar 
        /// WO en schaalfactoren.</remarks>
        public Font GeefFont(int Schaal)
        {
            // The font family is disposed after use. The Font built from it is returned and must
            // be disposed by the caller.
            using (var fontFamily = this.GeefFontFamily())
            {
                float fontGrootte = this.GeefFontGrootte(Schaal);

                return new Font(fontFamily, fontGrootte, mTekstType);
            }
        }


        /// <summary>
        /// Geef de font.
        /// </summary>
        /// <returns>De Font</returns>
        public Font GeefFont()
        {
            using (var fontFamily = this.GeefFontFamily())
            {
                // This overload has a fixed size of 12 and ignores height and scale.
                return new Font(fontFamily, 12.0f, mTekstType);
            }
        }


        /// <summary>
        /// Geef de FontFamily.
        /// </summary>
        /// <returns>De FontFamily</returns>
        public FontFamily GeefFontFamily()
        {
            FontFamily fontFamily;
            // Once a font name has failed to load, later calls go straight to the generic
            // sans-serif family instead of retrying. The FontNaam setter resets this flag.
            if (mFontBlijktNietGeinstalleerd)
            {
                fontFamily = FontFamily.GenericSansSerif;
            }
            else
            {
                try
                {
                    fontFamily = new FontFamily(mFontNaam);
                }
                catch
                {
                    mFontBlijktNietGeinstalleerd = true;
                    fontFamily = FontFamily.GenericSansSerif;
                }
            }
            return fontFamily;
        }



        /// <summary>
        /// Bereken de conversiefactor in 'Applicatie Font Metric'-ruimte naar hoogte in 'World Font Métric'-ruimte.
        /// </summary>
        private void BerekenConversieAFMNaarWFM()
        {
            double apparentAscent;
            double apparentDescent;
            double apparentLineSpacing;
            double apparentEmHeight;
            using (var fontFamily = GeefFontFamily())
            {
                // apparentAscent + apparentDescent != apparentLineSpacing !!!
                apparentAscent = fontFamily.GetCellAscent(mTekstType);

                // The font height recommended externalLeading is not used. Ignore it.
                apparentDescent = fontFamily.GetCellDescent(mTekstType);

                apparentLineSpacing = fontFamily.GetLineSpacing(mTekstType);

                // Omrekenfactor van design space naar font eenheden
                // Meestal worden de Emheight syntheties opgeschaald naar 1000, maar dat is afhankelijk van de font!!!!
                apparentEmHeight = fontFamily.GetEmHeight(mTekstType);
            }

            // Cached factor from application-metric height to world-metric height, without any
            // scale. Example: ascent 1854, descent 434, line spacing 2355 and em height 2048 give
            // 2355/2048 * (1 + 434/1854) ≈ 1.150 * 1.234 ≈ 1.419. It assumes a nonzero ascent and
            // em height. The offset table below reuses this value, so it must be computed first.
            mHoogteFactorAFMNaarWFM = apparentLineSpacing / apparentEmHeight * (1.0 + apparentDescent / apparentAscent);

            // Offset table indexed by the integer value of DhGeVerticaleUitlijning, so the order
            // of the four entries must match that enum. Each entry is a fraction of mHoogteInMm
            // that GeefYOffset multiplies. With ascent 1854, descent 434 and factor 1.419, the
            // first entry is about -1.419 * 0.190 ≈ -0.269.
            mRelatieveYOffsetAFMNaarWFM = new double[]
                                             {
                                                 -mHoogteFactorAFMNaarWFM.Value * (apparentDescent / (apparentAscent + apparentDescent)),
                                                 0.5 * (-1.0 + mHoogteFactorAFMNaarWFM.Value * (apparentAscent - apparentDescent) / (apparentAscent + apparentDescent)),
                                                 -1.0 + mHoogteFactorAFMNaarWFM.Value * apparentAscent / (apparentAscent + apparentDescent),
                                                 1.0 / 3.0 - mHoogteFactorAFMNaarWFM.Value * (apparentDescent / (apparentAscent + apparentDescent))
                                             };

        }

        /// <summary>
        /// Geef extra info ten behoeve van de diepte boom viewer
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                var stringbuilder = new StringBuilder();

                stringbuilder.Append("Kleur (R,G,B,A): (");
                stringbuilder.Append(this.mKleur.R);
                stringbuilder.Append(",");
                stringbuilder.Append(this.mKleur.G);
                stringbuilder.Append(",");
                stringbuilder.Append(this.mKleur.B);
                stringbuilder.Append(",");
                stringbuilder.Append(this.mKleur.A);
                stringbuilder.Append(")");

                stringbuilder.Append("; Font: ");
                stringbuilder.Append(this.mFontNaam);
                stringbuilder.Append(" ");
                stringbuilder.Append(this.mTekstType);

                stringbuilder.Append("; Font-bron: ");
                stringbuilder.Append(this.mFontBron);

                stringbuilder.Append("; Hoogte in mm: ");
                stringbuilder.Append(this.mHoogteInMm);

                stringbuilder.Append("; Regelafstand: ");
                stringbuilder.Append(this.mRegelAfstand);

                stringbuilder.Append("; Hoogte absoluut: ");
                stringbuilder.Append(this.mHoogteAbsoluut);

                stringbuilder.Append("; Achtergrond wissen: ");
                stringbuilder.Append(this.mAchtergrondWissen);

                stringbuilder.Append("; Ondersteboven mag: ");
                stringbuilder.Append(this.mOnderstebovenMag);

                return stringbuilder.ToString();
            }
        }

        #endregion Public methoden 

    }
}
