using System;
using System.Drawing;
using System.Xml;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    /// Omschrijft een massieve kleurvlakstijl.
    /// </summary>
    /// <remarks>Om de stijl toe te passen, moet een DhGeVlakStijl-object aan een DhGeGroep of een
    /// DhGeVormgeving worden toegevoegd.</remarks>
    [Guid("6972B2D5-CEE7-4229-8193-5C5672CE6B54")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeVlakMassief : DhGeSchaalVlakStijl, IDhGeVlakMassief
    {
        private Color mKleur;
        private int mKleurTransparantie;
        private string mEigenschapNaam;
        private string mEigenschapKleurTransparantie;
        private int mWeerschijnFactor;

        // PBR parameters: Metalness
        private int mMetalness;
        private const string mKlasseNaam = "DhGeometrie.DhGeVlakMassief";
        private string mEigenschapMetalness;

        // PBR parameters: Emission
        private Color? mEmission;
        private string mEigenschapEmission;

        /// <summary>
        /// Maakt een nieuw object.
        /// </summary>
        public DhGeVlakMassief()
            : base()
        {
            mKleur = Color.Black;
            mKleurTransparantie = 0;
            mEigenschapNaam = "";
            mEigenschapKleurTransparantie = "";
            mWeerschijnFactor = 50;
            InitializePBRVariables();
        }

        /// <summary>
        /// Maakt een nieuw object.
        /// </summary>
        /// <param name="Object">Omschrijving van het object.</param>
        public DhGeVlakMassief(DhGeVlakMassief Object)
            : base(Object)
        {
            mKleur = Object.mKleur;
            mKleurTransparantie = Object.mKleurTransparantie;
            mEigenschapNaam = Object.mEigenschapNaam;
            mEigenschapKleurTransparantie = Object.mEigenschapKleurTransparantie;
            mWeerschijnFactor = Object.mWeerschijnFactor;
            mMetalness = Object.mMetalness;
            mEigenschapMetalness = Object.mEigenschapMetalness;
            mEmission = Object.mEmission;
            mEigenschapEmission = Object.mEigenschapEmission;
        }

        /// <summary>
        /// Geeft een nieuw object met de opgegeven kleur.
        /// </summary>
        /// <param name="MassieveKleurMetAlpha">De massieve kleur inclusief alpha.</param>
        public DhGeVlakMassief(Color MassieveKleurMetAlpha)
            : this()
        {
            this.KleurMetAlpha = MassieveKleurMetAlpha;
        }

        /// <summary>
        /// Maakt een nieuw object.
        /// </summary>
        /// <param name="Set">De set van de stijl.</param>
        public DhGeVlakMassief(DhGeSchaalSet Set)
            : this()
        {
            // The set is copied, so later changes to the caller's set do not reach this style.
            SchaalSet = (DhGeSchaalSet)Set.Copy();
        }

        /// <summary>
        /// Maakt een nieuw object met de opgegeven kleur.
        /// </summary>
        /// <param name="MassieveKleurMetAlpha">De massieve kleur inclusief alpha.</param>
        /// <param name="Set">De set van de stijl.</param>
        public DhGeVlakMassief(Color MassieveKleurMetAlpha, DhGeSchaalSet Set)
            : this()
        {
            this.KleurMetAlpha = MassieveKleurMetAlpha;
            SchaalSet = (DhGeSchaalSet)Set.Copy();
        }

        /// <summary>
        /// Maakt een nieuwe vlakstijl gebaseerd op het aangeleverde stempel.
        /// </summary>
        /// <param name="Stempel">Het stempel</param>
        public DhGeVlakMassief(DhGeAfbeeldStempel3D Stempel)
            : this()
        {
            // The stamp result is discarded; a new style only takes over whatever the stamp
            // supplies, on top of the defaults set by this().
            this.Stempel(Stempel, out _);
        }

        #region overige implementaties

        /// <summary>
        /// Geeft de naam van het type object.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Massieve vlakstijl"; }
        }

        /// <summary>
        /// De kleur van het vlak.
        /// </summary>
        public Color Kleur
        {
            get
            {
                return mKleur;
            }
            set
            {
                // Alpha is forced to 255; transparency lives only in mKleurTransparantie, so the
                // stored colour is always opaque.
                mKleur = Color.FromArgb(255, value);
            }
        }

        /// <summary>
	    /// De alphawaarde van de kleur als percentage "transparantie" (0=ondoorzichtig tot 100=doorzichtig)
	    /// </summary>
	    public int KleurTransparantie
        {
            get
            {
                return mKleurTransparantie;
            }
            set
            {
                // Values are clamped to 0..100, so -5 becomes 0 and 130 becomes 100.
                value = Math.Max(value, 0);
                value = Math.Min(value, 100);
                mKleurTransparantie = value;
            }
        }

        /// <summary>
        /// De kleur van het vlak inclusief alpha.
        /// </summary>
        public Color KleurMetAlpha
        {
            get
            {
                // Transparency maps to alpha as 255 * (1 - t/100), rounded away from zero. For t =
                // 50 that gives 127.5, rounded to 128; t = 0 gives 255 and t = 100 gives 0.
                return Color.FromArgb((int)(Math.Round(255d * (1d - (mKleurTransparantie / 100d)), MidpointRounding.AwayFromZero)), mKleur);
            }
            set
            {
                // The alpha of the value sets the transparency, and the stored colour becomes
                // opaque.
                mKleur = Color.FromArgb(255, value);
                // Alpha maps back as 100 * (1 - A/255). For A = 128 that gives 49.8, rounded to
                // 50; A = 255 gives 0.
                mKleurTransparantie = (int)(Math.Round(100d * (1d - (value.A / 255d)), MidpointRounding.AwayFromZero));
            }
        }


        /// <summary>
        /// De naam van een eigenschap van het vlak.
        /// </summary>
        public string EigenschapNaam
        {
            get
            {
                return mEigenschapNaam;
            }
            set
            {
                mEigenschapNaam = value;
            }
        }
        /// <summary>
	    /// De naam van een eigenschap voor de transparantie van het vlak.
	    /// </summary>
	    public string EigenschapKleurTransparantie
        {
            get
            {
                return mEigenschapKleurTransparantie;
            }

            set
            {
                mEigenschapKleurTransparantie = value;
            }
        }

        /// <summary>
        /// De weerschijnsterkte over het vlak in percentage.
        /// </summary>
        public int WeerschijnFactor
        {
            get
            {
                return mWeerschijnFactor;
            }
            set
            {
                // Clamped to 0..100 like the transparency.
                mWeerschijnFactor = Math.Max(value, 0);
                mWeerschijnFactor = Math.Min(mWeerschijnFactor, 100);
            }
        }
        #endregion

        #region implementaties (PBR)

        /// <summary>
        /// De metalness van het oppervlak (percentage: 0 - 100).
        /// </summary>
        public int Metalness { 
            get => mMetalness;
            set {
                // Clamped to 0..100, so out-of-range input never reaches the stored value.
                mMetalness = Math.Max(value, 0);
                mMetalness = Math.Min(mMetalness, 100);
            }
        }

        /// <summary>
        /// Naam van een eigenschap voor de metalness.
        /// </summary>
        public string EigenschapMetalness { 
            get => mEigenschapMetalness; 
            set => mEigenschapMetalness = value; 
        }

        /// <summary>
        /// De kleur die via een lichtbron wordt uitgestraald aan het oppervlak.
        /// </summary>
        public Color? Emission { 
            get => mEmission;
            set {
                mEmission = value;
            }
        }

        /// <summary>
        /// Naam van een eigenschap voor de emission.
        /// </summary>
        public string EigenschapEmission { 
            get => mEigenschapEmission;
            set => mEigenschapEmission = value;
        }

        /// <summary>
        /// Controleert of het object voor alle PBR-parameters gelijk is aan het opgegeven object.
        /// </summary>
        /// <param name="obj">Het vergelijkingsobject</param>
        /// <returns>Retourneert een logische waarde die aangeeft of het object voor alle PBR-parameters gelijk is aan het opgegeven object.</returns>
        public override bool Equals(object obj)
        {
            // Colours are compared by ARGB value, so two colours with the same channels are equal
            // even when only one of them is named. Every field is checked before the base
            // comparison.
            if (obj is DhGeVlakMassief obj_)
            {
                // Kleur
                if (obj_.mKleur.ToArgb() != mKleur.ToArgb()) { return false; }

                // Kleurtransparantie
                if (obj_.mKleurTransparantie != mKleurTransparantie) { return false; }

                // Eigenschap naam
                if (obj_.mEigenschapNaam != mEigenschapNaam) { return false; }

                // Eigenschap kleurtransparantie
                if (obj_.mEigenschapKleurTransparantie != mEigenschapKleurTransparantie) { return false; }

                // Weerschijnfactor
                if (obj_.mWeerschijnFactor != mWeerschijnFactor) { return false; }

                // Metalness
                if (obj_.mMetalness != mMetalness) { return false; }

                // Eigenschap metalness
                if (obj_.mEigenschapMetalness != mEigenschapMetalness) { return false; }

                // Emission
                if (!obj_.mEmission.Equals(mEmission)) { return false; }

                // Eigenschap emission
                if (obj_.mEigenschapEmission != mEigenschapEmission) { return false; }


                return base.Equals(obj);
            }

            return false;
        }

        /// <summary>
        /// Geeft een hashwaarde die het object omschrijft.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes only from the base class; objects that are equal here share base
            // state, so they hash the same.
            return base.GetHashCode();
        }

        /// <summary>
        /// Geeft een waarde die aangeeft of het object identiek is aan het opgegeven object.
        /// </summary>
        /// <param name="GeometrieObject">Het te vergelijken object.</param>
        /// <param name="Verschillen">De lijst met verschillen.</param>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // The type mismatch is reported through the callback, and its return value decides the
            // result.
            if (!(GeometrieObject is DhGeVlakMassief))
            {
                return DoVerschilGevondenFunctie(new DhResultaat("Stijltype", this), Verschillen);
            }

            DhGeVlakMassief obj_ = (DhGeVlakMassief)GeometrieObject;
            if (mKleur.ToArgb() != obj_.mKleur.ToArgb())
            {
                // Each difference goes to DoVerschilGevondenFunctie. A false return stops the
                // comparison early; otherwise comparing continues so all differences get
                // collected.
                if (!DoVerschilGevondenFunctie(new DhResultaat("Kleur", this), Verschillen))
                    return false;
            }
            if (mKleurTransparantie != obj_.mKleurTransparantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Kleurtransparantie", this), Verschillen))
                    return false;
            }
            if (mEigenschapNaam != obj_.mEigenschapNaam)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam kleur", this), Verschillen))
                    return false;
            }
            if (mEigenschapKleurTransparantie != obj_.mEigenschapKleurTransparantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam kleurtransparantie", this), Verschillen))
                    return false;
            }
            if (mWeerschijnFactor != obj_.mWeerschijnFactor)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Weerschijnfactor", this), Verschillen))
                    return false;
            }
            if (mMetalness != obj_.mMetalness)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Metalness", this), Verschillen))
                    return false;
            }
            if (mEigenschapMetalness != obj_.mEigenschapMetalness)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam metalness", this), Verschillen))
                    return false;
            }
            if (!mEmission.Equals(obj_.mEmission))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Emission", this), Verschillen))
                    return false;
            }
            if (mEigenschapEmission != obj_.mEigenschapEmission)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam emission", this), Verschillen))
                    return false;
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Geeft een kopie van het object.
        /// </summary>
        public override object Copy()
        {
            return new DhGeVlakMassief(this);
        }

        /// <summary>
        /// Schrijft het object naar het opgegeven bestand.
        /// </summary>
        /// <param name="Bestand">Het bestand.</param>
        public override void Write(BinaryWriter Bestand)
        {
            // This field order and version number must match Read exactly. A new field means a new
            // version and a new branch in Read.
            int versie = 5;
            Bestand.Write(versie);
            Bestand.Write(mKleur.ToArgb());
            Bestand.Write(mEigenschapNaam);
            Bestand.Write(mWeerschijnFactor);
            Bestand.Write(mKleurTransparantie);
            Bestand.Write(mEigenschapKleurTransparantie);
            Bestand.Write(mMetalness);
            Bestand.Write(mEigenschapMetalness);

            // Emission requires some messing around because the property is nullable
            bool bestandBevatEmissionKleurOpties = mEmission.HasValue;
            // A flag written ahead of the colour tells Read whether a colour value follows, since
            // Emission may be null.
            Bestand.Write(bestandBevatEmissionKleurOpties);
            if (bestandBevatEmissionKleurOpties)
            {
                Bestand.Write(ColorUintConverter.ColorToUint((Color)mEmission));
            }
            Bestand.Write(mEigenschapEmission);

            // Base data comes after this class's fields, and Read consumes it in the same
            // position.
            base.Write(Bestand);
        }

        /// <summary>
        /// Leest het object uit het opgegeven bestand.
        /// </summary>
        /// <param name="Bestand">Het bestand.</param>
        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // Unknown versions are rejected before anything else is read, so the stream position
            // is never left halfway through a record.
            if (versie < 1 || versie > 5)
            {
                throw new DhException("Versienummer bij lezen van DhGeVlakMassief onjuist");
            }

            // versie 1
            if (versie >= 1)
            {
                int kleur = Bestand.ReadInt32();
                mKleur = Color.FromArgb(kleur);
            }

            // versie 2
            if (versie >= 2)
            {
                mEigenschapNaam = Bestand.ReadString();
            }
            else
            {
                // Fields missing from older versions get the same defaults as the parameterless
                // constructor.
                mEigenschapNaam = "";
            }

            // versie 3
            if (versie >= 3)
            {
                mWeerschijnFactor = Bestand.ReadInt32();
            }
            else
            {
                mWeerschijnFactor = 50;
            }

            // versie 4
            if (versie >= 4)
            {
                mKleurTransparantie = Bestand.ReadInt32();
                mEigenschapKleurTransparantie = Bestand.ReadString();
            }
            else
            {
                // Before version 4 the transparency lived in the alpha of the stored colour. This
                // setter moves it into mKleurTransparantie and makes the colour opaque.
                KleurMetAlpha = mKleur;
                mEigenschapKleurTransparantie = "";
            }

            // versie 5: PBR
            if (versie >= 5)
            {
                mMetalness = Bestand.ReadInt32();
                mEigenschapMetalness = Bestand.ReadString();

                // Reset first, so a false flag leaves no emission from an earlier state.
                mEmission = null;
                bool bestandBevatEmissionKleurOpties = Bestand.ReadBoolean();
                if (bestandBevatEmissionKleurOpties)
                {
                    uint emissionKleurAgbAsUint = Bestand.ReadUInt32();
                    mEmission = ColorUintConverter.ColorFromUint(emissionKleurAgbAsUint);
                }
                EigenschapEmission = Bestand.ReadString();
            }
            else
            {
                // Older streams carry no PBR data, so the defaults are restored.
                InitializePBRVariables();
            }
            // Read after this class's fields, in the same place Write puts them.
            base.Read(Bestand);
        }

        /// <summary>
        /// Schrijft het object naar het opgegeven xml-bestand.
        /// </summary>
        /// <param name="ParentNode">De xml-node van het object waaronder het object geplaatst moet worden.</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(elem, 5);
            // Unlike the binary format, the base is written first, as a child element. XmlRead
            // depends on that and reads it from ChildNodes[0].
            base.XmlWrite(elem);
            DhXml.XmlWriteAttribute(elem, "Kleur", mKleur.ToArgb());
            DhXml.XmlWriteAttribute(elem, "KleurTransparantie", mKleurTransparantie);
            DhXml.XmlWriteAttribute(elem, "Naam", mEigenschapNaam);
            DhXml.XmlWriteAttribute(elem, "EigenschapKleurTransparantie", mEigenschapKleurTransparantie);
            DhXml.XmlWriteAttribute(elem, "WeerschijnFactor", mWeerschijnFactor);

            // Write PBR parameters ONLY if they exist
            if (mMetalness != 0)
            {
                DhXml.XmlWriteAttribute(elem, "Metalness", mMetalness);
            }
            WriteXmlAttributeIfNotBlank(elem, "EigenschapMetalness", mEigenschapMetalness);

            if (mEmission != null)
            {
                // The colour is written as an unsigned integer through a double. A double holds
                // every 32-bit unsigned value exactly, so nothing is lost.
                DhXml.XmlWriteAttribute(elem, "Emission", (double)ColorUintConverter.ColorToUint((Color)mEmission)); // be careful here: XmlWriteAttribute internally uses Double.
            }
            WriteXmlAttributeIfNotBlank(elem, "EigenschapEmission", mEigenschapEmission);
        }

        /// <summary>
        /// Leest het object uit het opgegeven xml-bestand.
        /// </summary>
        /// <param name="Node">De te lezen node.</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement elem = DhXml.XmlGetElement(Node);
            int versie = DhXml.XmlReadVersion(elem, 5, mKlasseNaam);
            if (versie >= 1)
            {
                base.XmlRead(elem.ChildNodes[0]);
                mKleur = Color.FromArgb(DhXml.XmlReadInt(elem, "Kleur", mKlasseNaam));
            }

            if (versie >= 2)
            {
                mEigenschapNaam = DhXml.XmlReadString(elem, "Naam", mKlasseNaam);
            }
            else
            {
                mEigenschapNaam = "";
            }

            if (versie >= 3)
            {
                mWeerschijnFactor = DhXml.XmlReadInt(elem, "WeerschijnFactor", mKlasseNaam);
            }
            else
            {
                mWeerschijnFactor = 50;
            }

            if (versie >= 4)
            {
                mKleurTransparantie = DhXml.XmlReadInt(elem, "KleurTransparantie", mKlasseNaam);
                mEigenschapKleurTransparantie = DhXml.XmlReadString(elem, "EigenschapKleurTransparantie", mKlasseNaam);
            }
            else
            {
                // Same conversion from alpha to transparency as in the binary Read for versions
                // before 4.
                KleurMetAlpha = mKleur;
                mEigenschapKleurTransparantie = "";
            }

            // Reset before reading, because every PBR attribute is optional, even in version 5.
            InitializePBRVariables();

            if (versie >= 5)
            {
                if (DhXml.XmlExistsAttribute(elem, "Metalness"))
                {
                    mMetalness = DhXml.XmlReadInt(elem, "Metalness", mKlasseNaam);
                }
                ReadXmlAttributeIfExists(elem, "EigenschapMetalness", ref mEigenschapMetalness, mKlasseNaam);

                if (DhXml.XmlExistsAttribute(elem, "Emission"))
                {
                    mEmission = ColorUintConverter.ColorFromUint(DhXml.XmlReadUInt(elem, "Emission", mKlasseNaam)); // be careful here: XmlReadAttribute internally uses Double.
                }
                ReadXmlAttributeIfExists(elem, "EigenschapEmission", ref mEigenschapEmission, mKlasseNaam);
            }
        }

        /// <summary>
        /// Schrijft het object naar de console.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeVlakMassief");
            Console.Write("Kleur: ");
            Console.WriteLine(mKleur);
            Console.Write("Kleurtransparantie: ");
            Console.WriteLine(mKleurTransparantie);
            Console.Write("Eigenschap kleur: ");
            Console.WriteLine(mEigenschapNaam);
            Console.Write("Eigenschap kleurtransparantie: ");
            Console.WriteLine(mEigenschapKleurTransparantie);
            Console.Write("Weerschijnfactor: ");
            Console.WriteLine(mWeerschijnFactor);
            Console.WriteLine($"Metalness: {mMetalness}");
            Console.WriteLine("Eigenschap metalness: " + mEigenschapMetalness);
            Console.WriteLine("Emission: " + (mEmission != null ? mEmission.ToString() : DhWaarde.NullString)); // emission is an obj that has some toString defined.
            Console.WriteLine("Eigenschap emission: " + mEigenschapEmission);
            base.Dump();
        }
        #endregion

        /// <summary>
        /// De stijl omschreven als string.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Massief kleurvlak: ");
                sb.Append(base.BoomViewerInfo);
                sb.Append("; Kleur (R,G,B,A): (");
                sb.Append(mKleur.R);
                sb.Append(",");
                sb.Append(mKleur.G);
                sb.Append(",");
                sb.Append(mKleur.B);
                sb.Append(",");
                sb.Append(mKleur.A);
                sb.Append(")");
                sb.Append("; Kleurtransparantie: ");
                sb.Append(mKleurTransparantie);
                sb.Append("; Eigenschap kleur: ");
                sb.Append(mEigenschapNaam);
                sb.Append("; Eigenschap kleurtransparantie: ");
                sb.Append(mEigenschapKleurTransparantie);
                sb.Append("; Weerschijnfactor: ");
                sb.Append(mWeerschijnFactor);
                sb.Append($"; Metalness: {mMetalness}");
                sb.Append("; Eigenschap metalness: " + mEigenschapMetalness);
                sb.Append("; Emission: " + (mEmission != null ? mEmission.ToString() : DhWaarde.NullString)); // emission is an obj that has some toString defined.
                sb.Append("; Eigenschap emission: " + mEigenschapEmission);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Stempel van de opgegeven PinStijlSyncStempel overnemen
        /// </summary>
        /// <param name="Stempel">Het stempel.</param>
        /// <param name="ErBlijftIetsOver">Geeft aan of de stijl na het stempelen behouden blijft.</param>
        public override bool Stempel(DhGeAfbeeldStempel3D Stempel, out bool ErBlijftIetsOver)
        {
            bool result = false;
            // Only a change in RGB counts as a colour change; alpha is ignored because the stored
            // colour is opaque. Adopting the stamp colour clears the colour property binding.
            if (Stempel.Kleur != null && (mKleur.R != ((Color)Stempel.Kleur).R || mKleur.G != ((Color)Stempel.Kleur).G || mKleur.B != ((Color)Stempel.Kleur).B))
            {
                result = true;
                mKleur = Color.FromArgb(255, (Color)Stempel.Kleur);
                mEigenschapNaam = "";
            }
            if (Stempel.KleurTransparantie != null)
            {
                // Stamp values are taken as given and are not clamped to 0..100 the way the
                // property setters do.
                if (mKleurTransparantie != (int)Stempel.KleurTransparantie)
                {
                    result = true;
                    mKleurTransparantie = (int)Stempel.KleurTransparantie;
                    mEigenschapKleurTransparantie = "";
                }
            }
            if (Stempel.WeerschijnFactorKleur != null)
            {
                if (mWeerschijnFactor != (int)Stempel.WeerschijnFactorKleur)
                {
                    result = true;
                    mWeerschijnFactor = (int)Stempel.WeerschijnFactorKleur;
                }
            }

            if (Stempel.MetalnessSld.HasValue)
            {
                if (mMetalness != Stempel.MetalnessSld.Value)
                {
                    result = true;
                    mMetalness = Stempel.MetalnessSld.Value;
                    mEigenschapMetalness = "";
                }
            }

            if (Stempel.EmissionSld.HasValue)
            {
                // Nullable comparison: a null mEmission always differs from a set stamp value.
                if (mEmission != Stempel.EmissionSld.Value)
                {
                    result = true;
                    mEmission = Stempel.EmissionSld.Value;
                    mEigenschapEmission = "";
                }
            }

            // A solid fill style always survives stamping, so the list never removes it.
            ErBlijftIetsOver = true;
            return result;

        }

        /// <summary>
        /// Defaults shared by the constructor, binary Read and XmlRead: no metalness, no emission,
        /// no bindings.
        /// </summary>
        private void InitializePBRVariables()
        {
            mMetalness = 0;
            mEigenschapMetalness = "";
            mEmission = null;
            mEigenschapEmission = "";
        }
    }
}
