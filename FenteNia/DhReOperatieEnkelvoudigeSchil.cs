/*
 * Defines a recipe operation that, when run, evaluates stored expressions and builds a
 * DhGeEnkelvoudigeSchil from them. The expressions give a raw material's cad code and id, a
 * thickness, a Wuid, an optional stamp material object and an optional layer, and the shell's
 * result goes into an existing recipe variable. Besides the expression text the settings hold two
 * plain values, IsWand and the placement type, and the same nine fields pass through copying,
 * equality, binary and XML storage, a text form and search/replace. The text that
 * Write(TextWriter) produces is what the parsing constructor reads back, so the two must change
 * together. Controleer checks the expressions and the output variable without evaluating, while
 * VoerUit evaluates them, stops at the first failure and reports it through RuntimeData.Resultaat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhObject;
using System.Xml;

namespace FenteNia
{
    ///<summary>
    ///In deze klasse wordt een Enkelvoudige schil operatie gemaakt. Deze maakt een 
    ///enkelvoudige schil aan, gemaakt van een grondstof met een dikte.
    ///</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieEnkelvoudigeSchil : DhReOperatie
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite and passed to every DhXml read call in XmlRead,
        /// so writing and reading use the same name.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieEnkelvoudigeSchil";
        /// <summary>
        /// The string fields hold expression text, not final values, and VoerUit evaluates them
        /// against the runtime variables. An empty GrondstofId, StempelMateriaalObject or
        /// PlaatsLaag means "not given" and is skipped in VoerUit and Controleer, while
        /// CadCodeGrondstof, Dikte and Wuid are always evaluated.
        /// </summary>
        private string mCadCodeGrondstof;
        private string mGrondstofId;
        /// <summary>
        /// Expression for the thickness; at run time it must give an int or a double above 0, e.g.
        /// "0" fails with the thickness message while "2" gives 2.0.
        /// </summary>
        private string mDikte;
        private string mWuid;
        private string mStempelMateriaalObject;
        /// <summary>
        /// Stored as a plain value, not an expression, and handed straight to the shell in VoerUit.
        /// </summary>
        private bool mIsWand;
        /// <summary>
        /// Also a plain value; it is written as an int in binary and XML storage but as its member
        /// name in the text form.
        /// </summary>
        private DhGeEnkelvoudigeSchil.OffsetTypeEnum mPlaatsingPuntType;
        private string mPlaatsLaag;
        /// <summary>
        /// Name of a recipe variable, not an expression: VoerUit writes the built shell's DhgUit
        /// into it, and search/replace compares it as a whole name.
        /// </summary>
        private string mDhgUit;

        /// <summary>
        /// Maakt een lege DhReOperatieEnkelvoudigeSchil Object
        /// </summary>
        public DhReOperatieEnkelvoudigeSchil()
        {
            // Every field starts as an empty string, false or AchterOfBoven rather than null. That
            // gives usable values to the != "" tests, the string comparisons and
            // BinaryWriter.Write, which throws on a null string.
            CadCodeGrondstof = "";
            GrondstofId = "";
            Dikte = "";
            Wuid = "";
            StempelMateriaalObject = "";
            IsWand = false;
            PlaatsingPuntType = DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven;
            PlaatsLaag = "";
            DhgUit = "";
        }
        /// <summary>
        /// Overloaded class constructor om het ObjectId in te stellen
        /// </summary>
        /// <param name="ObjectId">1e deel van de identifier van een DhObject, wat eigenlijk uitsluitend wordt bepaald door 
        /// de klasse waar het een instantie van is. 2e deel van de uniciteit van de DhObjectIdentifier moet gezocht worden 
        /// in het ObjectId. DhObject.Identifier wordt berekend uit beide Id's</param>
        public DhReOperatieEnkelvoudigeSchil(Guid ObjectId) : base(ObjectId)
        {
            // Same defaults as the parameterless constructor; only the ObjectId comes from the
            // argument, through the base constructor.
            CadCodeGrondstof = "";
            GrondstofId = "";
            Dikte = "";
            Wuid = "";
            StempelMateriaalObject = "";
            IsWand = false;
            PlaatsingPuntType = DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven;
            PlaatsLaag = "";
            DhgUit = "";
        }
        /// <summary>
        /// Overloaded class constructor om de operatie te initaliseren
        /// </summary>
        /// <param name="Object">De DhReOperatieEnkelvoudigeSchil waaraan je de data kunt ontlenen</param>
        public DhReOperatieEnkelvoudigeSchil(DhReOperatieEnkelvoudigeSchil Object) : base(Object)
        {
            // Used by Copy: the base constructor copies the base data, then each field is copied
            // through its property; strings are immutable, so sharing them ties the two objects to
            // nothing.
            CadCodeGrondstof = Object.CadCodeGrondstof;
            GrondstofId = Object.GrondstofId;
            Dikte = Object.Dikte;
            Wuid = Object.Wuid;
            StempelMateriaalObject = Object.StempelMateriaalObject;
            IsWand = Object.IsWand;
            PlaatsingPuntType = Object.PlaatsingPuntType;
            PlaatsLaag = Object.PlaatsLaag;
            DhgUit = Object.DhgUit;
        }
        /// <summary>
        /// Private overloaded class constructor 
        /// </summary>
        private DhReOperatieEnkelvoudigeSchil(DhReOperatie Operatie)
        {
            // Used only by ContextCopy. It takes the ObjectId and base context from an already
            // copied operation and sets defaults. The object initializer in ContextCopy then
            // overwrites those defaults, because an initializer runs after the constructor body.
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            CadCodeGrondstof = "";
            GrondstofId = "";
            Dikte = "";
            Wuid = "";
            StempelMateriaalObject = "";
            IsWand = false;
            PlaatsingPuntType = DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven;
            PlaatsLaag = "";
            DhgUit = "";
        }
        /// <summary>
        /// Overloaded class constructor die een DhReOperatieEnkelvoudigeSchil aanmaakt
        /// uit een DhReTekstOperatieLezer object.
        /// </summary>
        /// <param name="Lezer">Het DhReTekstOperatieLezer object</param>
        /// <param name="VarNaam">De variabelen naam</param>
        /// <param name="VoorCommentaar">Het commentaar vooraf in een lijst = alle velden die vooraf gaan het laatste commentaar</param>
        public DhReOperatieEnkelvoudigeSchil(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
        {
            CadCodeGrondstof = "";
            GrondstofId = "";
            Dikte = "";
            Wuid = "";
            StempelMateriaalObject = "";
            IsWand = false;
            PlaatsingPuntType = DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven;
            PlaatsLaag = "";
            // DhgUit comes from the caller's variable name, so it is set even when the parse below
            // fails and returns early.
            DhgUit = VarNaam;
            // Drops the first 29 characters of the first entry, and the parse below expects what
            // remains to start with the thickness; the entry is changed in place in the caller's
            // list.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(29);
            // The text is taken apart from left to right, one keyword at a time. Each part before
            // a keyword ends up in nLijst1 and is stored, and nLijst2 is searched for the next
            // keyword. The order is thickness, " van ", grondstof id, " en ", cad code, then the
            // labelled Wuid, StempelMateriaalObject, IsWand, PlaatsingsPuntType and PlaatsLaag,
            // the order Write(TextWriter) emits.
            int splits = Lezer.ZoekKeyword(VoorCommentaar, " van ");

            // A missing keyword reports an error through the reader and stops; fields already
            // parsed keep their values and the rest keep the defaults set above.
            if (splits < 0)
            {
                Lezer.MaakFoutmelding("Illegale enkelvoudige schil operatie");
                return;
            }
            List<String> nLijst1 = new List<string>();
            List<String> nLijst2 = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, splits, " van ", nLijst1, nLijst2);
            // For example, with the text "2.5 van g en c; Wuid: ..." this stores what precedes "
            // van " (the "2.5" part) as the Dikte expression, and the rest goes on to the next
            // split.
            mDikte = Lezer.MaakVolledigeString(nLijst1);

            splits = Lezer.ZoekKeyword(nLijst2, " en ");
            if (splits < 0)
            {
                Lezer.MaakFoutmelding("Illegale enkelvoudige schil operatie");
                return;
            }
            // nRest keeps the list that is about to be split, because nLijst1 and nLijst2 get
            // fresh lists to receive its two parts.
            List<String> nRest = nLijst2;
            nLijst1 = new List<string>();
            nLijst2 = new List<string>();
            Lezer.SplitsOpKeyword(nRest, splits, " en ", nLijst1, nLijst2);
            mGrondstofId = Lezer.MaakVolledigeString(nLijst1);

            splits = Lezer.ZoekKeyword(nLijst2, "; Wuid: ");
            if (splits < 0)
            {
                Lezer.MaakFoutmelding("Illegale enkelvoudige schil operatie");
                return;
            }
            nRest = nLijst2;
            nLijst1 = new List<string>();
            nLijst2 = new List<string>();
            Lezer.SplitsOpKeyword(nRest, splits, "; Wuid: ", nLijst1, nLijst2);
            // Each field is stored one split after its own start is found: the cad code is
            // whatever lies between " en " and "; Wuid: ".
            mCadCodeGrondstof = Lezer.MaakVolledigeString(nLijst1);

            splits = Lezer.ZoekKeyword(nLijst2, "; StempelMateriaalObject: ");
            if (splits < 0)
            {
                Lezer.MaakFoutmelding("Illegale enkelvoudige schil operatie");
                return;
            }
            nRest = nLijst2;
            nLijst1 = new List<string>();
            nLijst2 = new List<string>();
            Lezer.SplitsOpKeyword(nRest, splits, "; StempelMateriaalObject: ", nLijst1, nLijst2);
            mWuid = Lezer.MaakVolledigeString(nLijst1);

            splits = Lezer.ZoekKeyword(nLijst2, "; IsWand: ");
            if (splits < 0)
            {
                Lezer.MaakFoutmelding("Illegale enkelvoudige schil operatie");
                return;
            }
            nRest = nLijst2;
            nLijst1 = new List<string>();
            nLijst2 = new List<string>();
            Lezer.SplitsOpKeyword(nRest, splits, "; IsWand: ", nLijst1, nLijst2);
            mStempelMateriaalObject = Lezer.MaakVolledigeString(nLijst1);

            // This label is spelled "PlaatsingsPuntType", with an extra s, because that is the
            // label Write(TextWriter) writes; the two must stay identical or written text no
            // longer parses.
            splits = Lezer.ZoekKeyword(nLijst2, "; PlaatsingsPuntType: ");
            if (splits < 0)
            {
                Lezer.MaakFoutmelding("Illegale enkelvoudige schil operatie");
                return;
            }
            nRest = nLijst2;
            nLijst1 = new List<string>();
            nLijst2 = new List<string>();
            Lezer.SplitsOpKeyword(nRest, splits, "; PlaatsingsPuntType: ", nLijst1, nLijst2);
            string istr1 = Lezer.MaakVolledigeString(nLijst1);
            // IsWand and the placement type are the only fields turned into values while parsing;
            // the other fields stay expression text. This bool comes from the text between its
            // label and "; PlaatsingsPuntType: ".
            bool nIsWand = (bool)DhWaarde.WaardeFromString(eItemWaardeType.DhBool, istr1);
            mIsWand = nIsWand;

            splits = Lezer.ZoekKeyword(nLijst2, "; PlaatsLaag: ");
            if (splits < 0)
            {
                Lezer.MaakFoutmelding("Illegale enkelvoudige schil operatie");
                return;
            }
            nRest = nLijst2;
            nLijst1 = new List<string>();
            nLijst2 = new List<string>();
            Lezer.SplitsOpKeyword(nRest, splits, "; PlaatsLaag: ", nLijst1, nLijst2);
            string str1 = Lezer.MaakVolledigeString(nLijst1);
            // Enum.Parse needs a member name as the enum's ToString writes it, e.g.
            // "AchterOfBoven"; text that names no member makes Enum.Parse throw instead of going
            // through MaakFoutmelding.
            DhGeEnkelvoudigeSchil.OffsetTypeEnum nPlaatsingPuntType = (DhGeEnkelvoudigeSchil.OffsetTypeEnum) Enum.Parse(typeof (DhGeEnkelvoudigeSchil.OffsetTypeEnum), str1);
            mPlaatsingPuntType = nPlaatsingPuntType;
            // Everything left after "; PlaatsLaag: " becomes the layer expression; it is the last
            // field, so it needs no closing label.
            string str2 = Lezer.MaakVolledigeString(nLijst2);
            mPlaatsLaag = str2;
        }

        /// <summary>
        /// Geeft de naam van de operatie waarmee later in de recept de operatie te herkennen is
        /// </summary>
        public override string Naam
        {
            get
            {
                // The same string is pushed on the stack trace in VoerUit; assigning any value
                // throws a DhException, so the name is fixed.
                return "EnkelvoudigeSchil";
            }
            set
            {
                throw (new DhException("Operatie naam kun je niet veranderen"));
            }
        }

        ///<summary>
        ///CAD CODE van de grondstof
        ///</summary>
        public string CadCodeGrondstof
        { 
            get
            {
                return mCadCodeGrondstof;
            }
            set
            {
                mCadCodeGrondstof = value;
            }
        }

        ///<summary>
        ///Object ID van de grondstof in de database (optioneel)
        ///</summary>
        public string GrondstofId
        { 
            get
            {
                return mGrondstofId;
            }
            set
            {
                mGrondstofId = value;
            }
        }

        ///<summary>
        ///Dikte van de schil
        ///</summary>
        public string Dikte
        { 
            get
            {
                return mDikte;
            }
            set
            {
                mDikte = value;
            }
        }

        ///<summary>
        ///WUID van de enkelvoudige schil
        ///</summary>
        public string Wuid
        { 
            get
            {
                return mWuid;
            }
            set
            {
                mWuid = value;
            }
        }

        ///<summary>
        ///StempelMateriaalObject van de enkelvoudige schil
        ///</summary>
        public string StempelMateriaalObject
        { 
            get
            {
                return mStempelMateriaalObject;
            }
            set
            {
                mStempelMateriaalObject = value;
            }
        }

        ///<summary>
        ///Wordt de schil op de wand van het aangeschoten object geplaatst of niet?
        ///</summary>
        public bool IsWand
        { 
            get
            {
                return mIsWand;
            }
            set
            {
                mIsWand = value;
            }
        }

        ///<summary>
        ///In welk punt van het aangeschoten object moet de schil komen
        ///</summary>
        public DhGeEnkelvoudigeSchil.OffsetTypeEnum PlaatsingPuntType
        { 
            get
            {
                return mPlaatsingPuntType;
            }
            set
            {
                mPlaatsingPuntType = value;
            }
        }

        ///<summary>
        ///Wordt de enkelvoudige schil in een laag geplaatst, zo ja in welke laag.
        ///</summary>
        public string PlaatsLaag
        { 
            get
            {
                return mPlaatsLaag;
            }
            set
            {
                mPlaatsLaag = value;
            }
        }

        /// <summary>
        /// Variabele waarin de achter de operatie ontstane DhObject gezet moet worden.
        /// Deze variabele moet bestaan.
        /// </summary>
        public string DhgUit
        { 
            get
            {
                return mDhgUit;
            }
            set
            {
                mDhgUit = value;
            }
        }

        /// <summary>
        /// Geeft de helptekst voor dit object terug
        /// </summary>
        public override string HelpTekst
        {
          get
          {
            return
              @"DhReOperatieEnkelvoudigeSchil maakt een enkelvoudige schil aan, gemaakt van een grondstof met een dikte.";
          }
        }

        /// <summary>
        /// Vergelijkt met ander Enkelvoudige schil operatie object
        /// </summary>
        /// <param name="obj">Ander DhReOperatieEnkelvoudigeSchil object</param>
        /// <returns>Is het Recept object gelijk aan een ander Recept object</returns>
        public override bool Equals(IDhBasisObject obj)
        {
            // Another DhReOperatieEnkelvoudigeSchil is equal only when the base part and all nine
            // fields match. The strings are compared exactly and case-sensitively, so expressions
            // with the same value written differently, such as "2" and "2.0", count as different.
            // Any other type is left to base.Equals.
            if (obj is DhReOperatieEnkelvoudigeSchil)
            {
                if (!base.Equals(obj))
                {
                    return false;
                }
                DhReOperatieEnkelvoudigeSchil v = obj as DhReOperatieEnkelvoudigeSchil;
                if (v.mCadCodeGrondstof != mCadCodeGrondstof)
                {
                    return false;
                }
                if (v.mGrondstofId != mGrondstofId)
                {
                    return false;
                }
                if (v.mDikte != mDikte)
                {
                    return false;
                }
                if (v.mWuid != mWuid)
                {
                    return false;
                }
                if (v.mStempelMateriaalObject != mStempelMateriaalObject)
                {
                    return false;
                }
                if (v.mIsWand != mIsWand)
                {
                    return false;
                }
                if (v.mPlaatsingPuntType != mPlaatsingPuntType)
                {
                    return false;
                }
                if (v.mPlaatsLaag != mPlaatsLaag)
                {
                    return false;
                }
                if (v.mDhgUit != mDhgUit)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// Full copy through the copy constructor, base data included; ContextCopy builds its copy
        /// from base.ContextCopy instead.
        /// </summary>
        public override IDhBasisObject Copy()
        {
            return new DhReOperatieEnkelvoudigeSchil(this);
        }

        /// <summary>
        /// Compares the same nine fields as Equals but then defers to base.ContextEquals; unlike
        /// Equals, any other type throws a DhException instead of returning false.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            //  Globalere context opsplitsen
            if (Obj is DhReOperatieEnkelvoudigeSchil)
            {
                DhReOperatieEnkelvoudigeSchil nObject = Obj as DhReOperatieEnkelvoudigeSchil;
                //  klasse specifieke vergelijking
                if (nObject.mCadCodeGrondstof != mCadCodeGrondstof)
                {
                    return false;
                }
                if (nObject.mGrondstofId != mGrondstofId)
                {
                    return false;
                }
                if (nObject.mDikte != mDikte)
                {
                    return false;
                }
                if (nObject.mWuid != mWuid)
                {
                    return false;
                }
                if (nObject.mStempelMateriaalObject != mStempelMateriaalObject)
                {
                    return false;
                }
                if (nObject.mIsWand != mIsWand)
                {
                    return false;
                }
                if (nObject.mPlaatsingPuntType != mPlaatsingPuntType)
                {
                    return false;
                }
                if (nObject.mPlaatsLaag != mPlaatsLaag)
                {
                    return false;
                }
                if (nObject.mDhgUit != mDhgUit)
                {
                    return false;
                }
                // The own fields are checked first, so base.ContextEquals only runs once they all
                // match.
                return base.ContextEquals(Obj);
            }
            //  Lokalere context behandelen
            else
            {
                throw (new DhException("Illegale aanroep van DhReOperatieEnkelvoudigeSchil.ContextEquals"));
            }
        }

        /// <summary>
        /// base.ContextCopy gives a base-level copy, and the private constructor takes its ObjectId
        /// and context. The initializer then sets the private fields directly, replacing the
        /// constructor's defaults.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            return new DhReOperatieEnkelvoudigeSchil(base.ContextCopy() as DhReOperatie)
            {
              mCadCodeGrondstof = mCadCodeGrondstof,
              mGrondstofId = mGrondstofId,
              mDikte = mDikte,
              mWuid = mWuid,
              mStempelMateriaalObject = mStempelMateriaalObject,
              mIsWand = mIsWand,
              mPlaatsingPuntType = mPlaatsingPuntType,
              mPlaatsLaag = mPlaatsLaag,
              mDhgUit = mDhgUit
            };
        }

        /// <summary>
        /// Takes over all nine fields and then the base context from another
        /// DhReOperatieEnkelvoudigeSchil; any other type throws before anything changes, so a
        /// failed call leaves this object as it was.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            //  Globalere context opsplitsen
            if (Obj is DhReOperatieEnkelvoudigeSchil)
            {
                DhReOperatieEnkelvoudigeSchil nObject = Obj as DhReOperatieEnkelvoudigeSchil;
                mCadCodeGrondstof = nObject.mCadCodeGrondstof;
                mGrondstofId = nObject.mGrondstofId;
                mDikte = nObject.mDikte;
                mWuid = nObject.mWuid;
                mStempelMateriaalObject = nObject.mStempelMateriaalObject;
                mIsWand = nObject.mIsWand;
                mPlaatsingPuntType = nObject.mPlaatsingPuntType;
                mPlaatsLaag = nObject.mPlaatsLaag;
                mDhgUit = nObject.mDhgUit;
                base.ContextReplace(Obj);
            }
            else
            {
                throw (new DhException("Illegale aanroep van DhReOperatieEnkelvoudigeSchil.ContextReplace"));
            }
        }

        #region binaryReader-writer

        /// <summary>
        /// Binary layout: version 1, the five expression strings, IsWand, the placement type as an
        /// int, PlaatsLaag, DhgUit, then the base data. Read takes the values in this exact order,
        /// so any change to the order or to the set of fields must be made in both methods.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int nVersie = 1;
            Bestand.Write(nVersie);
            Bestand.Write(mCadCodeGrondstof);
            Bestand.Write(mGrondstofId);
            Bestand.Write(mDikte);
            Bestand.Write(mWuid);
            Bestand.Write(mStempelMateriaalObject);
            Bestand.Write(mIsWand);
            // Stored as its int value, so renumbering the enum's members would change what stored
            // data reads back as.
            Bestand.Write((int) mPlaatsingPuntType);
            Bestand.Write(mPlaatsLaag);
            Bestand.Write(mDhgUit);

            //  Ouder object schrijven
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int nVersie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number throws before a field is read.
            if (( nVersie < 1) || ( nVersie > 1))
            {
                throw (new DhException("Illegaal versienummer bij lezen van DhReOperatieEnkelvoudigeSchil"));
            }
            if (nVersie >= 1)
            {
                mCadCodeGrondstof = Bestand.ReadString();
                mGrondstofId = Bestand.ReadString();
                mDikte = Bestand.ReadString();
                mWuid = Bestand.ReadString();
                mStempelMateriaalObject = Bestand.ReadString();
                mIsWand = Bestand.ReadBoolean();
                mPlaatsingPuntType = (DhGeEnkelvoudigeSchil.OffsetTypeEnum) Bestand.ReadInt32();
                mPlaatsLaag = Bestand.ReadString();
                mDhgUit = Bestand.ReadString();
            }
            //  Ouder object lezen
            base.Read(Bestand);
        }
        #endregion

        #region Xml Serialisatie

        public override void XmlWrite(XmlNode ParentNode)
        {
            // Creates an element named after mKlasseNaam under ParentNode and writes the version.
            // The base class then writes its data inside that element before the attributes are
            // set, and XmlRead reads that base data back from the element's first child node.
            XmlElement nNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(nNode, 1);
            //  Ouder object schrijven
            base.XmlWrite(nNode);
            DhXml.XmlWriteAttribute(nNode, "CadCodeGrondstof", mCadCodeGrondstof);
            DhXml.XmlWriteAttribute(nNode, "GrondstofId", mGrondstofId);
            DhXml.XmlWriteAttribute(nNode, "Dikte", mDikte);
            DhXml.XmlWriteAttribute(nNode, "Wuid", mWuid);
            DhXml.XmlWriteAttribute(nNode, "StempelMateriaalObject", mStempelMateriaalObject);
            DhXml.XmlWriteAttribute(nNode, "IsWand", mIsWand);
            // The placement type is stored as its int value and IsWand through the bool overload,
            // matching XmlReadInt and XmlReadBool in XmlRead.
            DhXml.XmlWriteAttribute(nNode, "PlaatsingPuntType", (int) mPlaatsingPuntType);
            DhXml.XmlWriteAttribute(nNode, "PlaatsLaag", mPlaatsLaag);
            DhXml.XmlWriteAttribute(nNode, "DhgUit", mDhgUit);
        }

        public override void XmlRead(XmlNode Node)
        {
            // Base data comes from the first child node and the fields from attributes of the same
            // element; because each attribute is looked up by name, the order here does not have
            // to match XmlWrite as it does in Read.
            XmlElement nNode = DhXml.XmlGetElement(Node);
            int nVersie = DhXml.XmlReadVersion(nNode, 1, mKlasseNaam);
            if (nVersie >= 1)
            {
                //  Ouder object lezen
                base.XmlRead(nNode.ChildNodes[0]);
                mCadCodeGrondstof = DhXml.XmlReadString(nNode, "CadCodeGrondstof", mKlasseNaam);
                mGrondstofId = DhXml.XmlReadString(nNode, "GrondstofId", mKlasseNaam);
                mDikte = DhXml.XmlReadString(nNode, "Dikte", mKlasseNaam);
                mWuid = DhXml.XmlReadString(nNode, "Wuid", mKlasseNaam);
                mStempelMateriaalObject = DhXml.XmlReadString(nNode, "StempelMateriaalObject", mKlasseNaam);
                mIsWand = DhXml.XmlReadBool(nNode, "IsWand", mKlasseNaam);
                mPlaatsingPuntType = (DhGeEnkelvoudigeSchil.OffsetTypeEnum) DhXml.XmlReadInt(nNode, "PlaatsingPuntType", mKlasseNaam);
                mPlaatsLaag = DhXml.XmlReadString(nNode, "PlaatsLaag", mKlasseNaam);
                mDhgUit = DhXml.XmlReadString(nNode, "DhgUit", mKlasseNaam);
            }
        }

        #endregion

        /// <summary>
        /// Prints each field on its own labelled console line, then the base data; expression
        /// fields are printed as text, not evaluated.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieEnkelvoudigeSchil");
            Console.Write("CadCodeGrondstof: ");
            Console.WriteLine(mCadCodeGrondstof);
            Console.Write("GrondstofId: ");
            Console.WriteLine(mGrondstofId);
            Console.Write("Dikte: ");
            Console.WriteLine(mDikte);
            Console.Write("Wuid: ");
            Console.WriteLine(mWuid);
            Console.Write("StempelMateriaalObject: ");
            Console.WriteLine(mStempelMateriaalObject);
            Console.Write("IsWand: ");
            Console.WriteLine(mIsWand);
            Console.Write("PlaatsingPuntType: ");
            Console.WriteLine(mPlaatsingPuntType);
            Console.Write("PlaatsLaag: ");
            Console.WriteLine(mPlaatsLaag);
            Console.Write("DhgUit: ");
            Console.WriteLine(mDhgUit);
            base.Dump();
        }

		#region Overrides

		/// <summary>
		/// Writes one recipe line: the ToString part followed by the remaining fields with their
		/// labels. The parsing constructor reads these labels back in this exact order, so a label
		/// or order change here must be matched there.
		/// </summary>
		public override void Write(TextWriter Schrijver, int Nivo)
		{
			WriteBegin(Schrijver);
			Schrijver.WriteTabs(Nivo);
			Schrijver.Write(ToString());
			// IsWand prints as "True" or "False" and PlaatsingPuntType as its member name; these
			// are the forms the parsing constructor hands to DhWaarde.WaardeFromString and
			// Enum.Parse.
			Schrijver.Write($"; Wuid: {Wuid}; StempelMateriaalObject: {StempelMateriaalObject}; IsWand: {IsWand}; PlaatsingsPuntType: {PlaatsingPuntType}; PlaatsLaag: {PlaatsLaag}");
            WriteEnd(Schrijver);
		}

		/// <summary>
		/// Returns a string representation for the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
        {
            // Gives the readable first part of a recipe line: with DhgUit "x", Dikte "2",
            // GrondstofId "g" and CadCodeGrondstof "c" it returns "x := Enkelvoudige schil met
            // dikte 2 van g en c". It is also the message of search and replace results.
            return $"{DhgUit} := Enkelvoudige schil met dikte {Dikte} van {GrondstofId} en {CadCodeGrondstof}";
        }

        /// <summary>
        /// Voert de operatie uit
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // Pushed here and popped on every return path below, with the failure result or, at
            // the end, the current RuntimeData.Resultaat, so each new exit needs its own Pop.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mCadCodeGrondstof);
            //  Cadcodegrondstof
            string nCadCode = "";
            // Each expression is evaluated in turn against the runtime variables. The first
            // failure takes the evaluator's result, appends which field failed, marks this
            // operation as the source and returns false, so later fields are not evaluated.
            DhReEval nValue = new DhReEval();
            nValue.Expressie = mCadCodeGrondstof;
            nValue.Variabelen = RuntimeData.Variabelen;
            if (!nValue.VoerUit())
            {
                RuntimeData.Resultaat = nValue.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + @" bij cadcode grondstof in Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            // The cad code must evaluate to a string; a null result also fails here, since null is
            // not a string.
            if (!(nValue.Uitkomst is string))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mCadCodeGrondstof + @"  van verkeerd type bij Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            nCadCode = (string) nValue.Uitkomst;
            //  GrondstofID
            Guid nGrondstofID = Guid.Empty;
            // GrondstofId is optional: an empty expression skips evaluation and keeps Guid.Empty.
            // The same evaluator object is reused with a new expression here, while the later
            // fields each get a new DhReEval.
            if (mGrondstofId != "")
            {
                nValue.Expressie = mGrondstofId;
                nValue.Variabelen = RuntimeData.Variabelen;
                if (!nValue.VoerUit())
                {
                    RuntimeData.Resultaat = nValue.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + @" bij grondstof id in Enkelvoudige schil operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                // Unlike the cad code, a null result is allowed here and, like an empty string,
                // leaves Guid.Empty.
                if ((nValue.Uitkomst != null) && !(nValue.Uitkomst is string))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mGrondstofId + @" van verkeerd type bij Enkelvoudige schil operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                string nWaarde = (string) nValue.Uitkomst;
                if (!string.IsNullOrEmpty(nWaarde))
                {
                    try
                    {
                        // The Guid constructor throws on text that is not in a GUID format; that
                        // exception is caught and turned into a failure result.
                        nGrondstofID = new Guid(nWaarde);
                    }
                    catch
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mGrondstofId + @" representeert geen GUID bij Enkelvoudige schil operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat, null);
                        return false;
                    }
                }
            }
            //  Dikte
            double nDikte = 0.0;
            nValue = new DhReEval();
            nValue.Expressie = mDikte;
            nValue.Variabelen = RuntimeData.Variabelen;
            if (!nValue.VoerUit())
            {
                RuntimeData.Resultaat = nValue.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + @" bij dikte in Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            // Both int and double results are accepted, e.g. an int 3 becomes 3.0 below; any other
            // type, null included, fails.
            if (!(nValue.Uitkomst is double) && !(nValue.Uitkomst is int))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mDikte + @" expressie van verkeerd type bij Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            bool nConverteerFout;
            nDikte = DhWaarde.ObjectToDouble(nValue.Uitkomst, out nConverteerFout);
            // A thickness of 0 or below fails, e.g. "0" or "-1"; only values above 0.0 reach the
            // shell.
            if (nDikte <= 0.0)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = @"Dikte van schil moet groter dan 0 zijn bij Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            //  Wuid
            string nWuid = "";
            nValue = new DhReEval();
            nValue.Expressie = mWuid;
            nValue.Variabelen = RuntimeData.Variabelen;
            if (!nValue.VoerUit())
            {
                RuntimeData.Resultaat = nValue.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + @" bij WUID in Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            // Wuid is required and must be a string; an empty string passes, since only the type
            // is checked.
            if (!(nValue.Uitkomst is string))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mWuid + @"  van verkeerd type bij Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            nWuid = (string)nValue.Uitkomst;
            //  StempelMateriaalObject
            DhDbObject nMatObj = null;
            // The stamp material is optional: an empty expression skips it and leaves nMatObj
            // null, and a null result is also accepted, but any other result must be a DhDbObject.
            if (mStempelMateriaalObject != "")
            {
                nValue = new DhReEval();
                nValue.Expressie = mStempelMateriaalObject;
                nValue.Variabelen = RuntimeData.Variabelen;
                if (!nValue.VoerUit())
                {
                    RuntimeData.Resultaat = nValue.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + @" bij stempel materiaal in Enkelvoudige schil operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                if ((nValue.Uitkomst != null) && !(nValue.Uitkomst is DhDbObject))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mStempelMateriaalObject + @"  van verkeerd type bij Enkelvoudige schil operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                nMatObj = nValue.Uitkomst as DhDbObject;
            }
            //  PlaatsLaag
            string nPlaatsLaag = "";
            // PlaatsLaag is optional; when the expression is empty or gives null, nPlaatsLaag
            // stays "" and the shell gets an empty layer.
            if (mPlaatsLaag != "")
            {
                nValue = new DhReEval();
                nValue.Expressie = mPlaatsLaag;
                nValue.Variabelen = RuntimeData.Variabelen;
                if (!nValue.VoerUit())
                {
                    RuntimeData.Resultaat = nValue.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + @" bij PlaatsLaag in Enkelvoudige schil operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                if(nValue.Uitkomst != null)
                {
                    if (!(nValue.Uitkomst is string))
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mPlaatsLaag + @"  van verkeerd type bij Enkelvoudige schil operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat, null);
                        return false;
                    }
                    nPlaatsLaag = (string) nValue.Uitkomst;
                }
            }

            //  dhgOut
            if (RuntimeData.Variabelen[mDhgUit] == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mDhgUit + @" variabele bestaat niet bij Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            // The evaluated values go into a new shell, while IsWand and the placement type are
            // passed as stored, without evaluation.
            DhGeEnkelvoudigeSchil sch = new DhGeEnkelvoudigeSchil();
            sch.CadCode_Grondstof = nCadCode;
            sch.Dikte = nDikte;
            sch.GrondstofId = nGrondstofID;
            sch.IsWand = mIsWand;
            sch.OffsetType = mPlaatsingPuntType;
            sch.PlaatsLaag = nPlaatsLaag;
            sch.Wuid = nWuid;
            // The display definition with stamp is set only when a material object was given. It
            // is built from that object and the grondstof id, which is Guid.Empty when none was
            // given.
            if(nMatObj != null)
            {
              sch.AfbeeldDefinitieMetStempel = DhMethodeGeometrie.VanObjectNaarAfbeeldstijlDefinitie(nGrondstofID, nMatObj);
            }

            // Any exception from MaakSchil becomes a failure result carrying its message, so shell
            // errors make VoerUit return false instead of throwing.
            try
            {
                sch.MaakSchil();
            }
            catch (Exception e)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = e.Message + @" in Enkelvoudige schil operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }


            // On success RuntimeData.Resultaat is not given a new value, so the Pop receives
            // whatever result it already held.
            RuntimeData.Variabelen[mDhgUit].Waarde = sch.DhgUit;
            DhStackTrace.Pop(RuntimeData.Resultaat, null);
            return true;
        }
        /// <summary>
        /// Controleert het syntax 
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Checks each expression only as far as DhReEval.Controleer does against the declared
            // variables, without evaluating. Unlike VoerUit it does not stop at the first problem:
            // each failing field adds its own result, so one call can report several errors.
            DhReEval nValue = new DhReEval();
            nValue.Expressie = mCadCodeGrondstof;
            nValue.Variabelen = Variabelen;
            if (!nValue.Controleer())
            {
                DhResultaat nLocResultaat = nValue.Resultaat;
                nLocResultaat.Melding = nLocResultaat.Melding + @" in CadCodeGrondstof uit EnkelvoudigeSchil operatie";
                nLocResultaat.Object = this;
                Resultaten.Add(nLocResultaat);
            }
            // Optional fields are checked only when not empty, the same rule VoerUit uses to skip
            // them.
            if (mGrondstofId != "")
            {
                nValue.Expressie = mGrondstofId;
                nValue.Variabelen = Variabelen;
                if (!nValue.Controleer())
                {
                    DhResultaat nLocResultaat = nValue.Resultaat;
                    nLocResultaat.Melding = nLocResultaat.Melding + @" in GrondstofId uit EnkelvoudigeSchil operatie";
                    nLocResultaat.Object = this;
                    Resultaten.Add(nLocResultaat);
                }
            }
            nValue.Expressie = mDikte;
            nValue.Variabelen = Variabelen;
            if (!nValue.Controleer())
            {
                DhResultaat nLocResultaat = nValue.Resultaat;
                nLocResultaat.Melding = nLocResultaat.Melding + @" in Dikte uit EnkelvoudigeSchil operatie";
                nLocResultaat.Object = this;
                Resultaten.Add(nLocResultaat);
            }
            nValue.Expressie = mWuid;
            nValue.Variabelen = Variabelen;
            if (!nValue.Controleer())
            {
                DhResultaat nLocResultaat = nValue.Resultaat;
                nLocResultaat.Melding = nLocResultaat.Melding + @" in Wuid uit EnkelvoudigeSchil operatie";
                nLocResultaat.Object = this;
                Resultaten.Add(nLocResultaat);
            }
            if (mStempelMateriaalObject != "")
            {
              nValue.Expressie = mStempelMateriaalObject;
              nValue.Variabelen = Variabelen;
              if (!nValue.Controleer())
              {
                  DhResultaat nLocResultaat = nValue.Resultaat;
                  nLocResultaat.Melding = nLocResultaat.Melding + @" in StempelMateriaalObject uit EnkelvoudigeSchil operatie";
                  nLocResultaat.Object = this;
                  Resultaten.Add(nLocResultaat);
              }
            }
            if (mPlaatsLaag != "")
            {
                nValue.Expressie = mPlaatsLaag;
                nValue.Variabelen = Variabelen;
                if(!nValue.Controleer())
                {
                    DhResultaat nLocResultaat = nValue.Resultaat;
                    nLocResultaat.Melding = nLocResultaat.Melding + @" in PlaatsLaag uit EnkelvoudigeSchil operatie";
                    nLocResultaat.Object = this;
                    Resultaten.Add(nLocResultaat);
                }
            }
            // DhgUit is a variable name rather than an expression, so it is checked for existence
            // instead of syntax.
            if (!Variabelen.Controleer(mDhgUit))
            {
                DhResultaat nLocResultaat = new DhResultaat();
                nLocResultaat.Resultaat = false;
                nLocResultaat.Melding = mDhgUit + @" variabele bestaat niet bij EnkelvoudigeSchil operatie";
                nLocResultaat.Object = this;
                Resultaten.Add(nLocResultaat);
            } 
        }

        /// <summary>
        /// Handles variable search and variable replace for this operation's own fields, then
        /// passes the same request to the base class whatever the action.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                // Search stops at the first field that mentions the variable, from the cad code
                // down to DhgUit, and adds at most one result even when several fields use it.
                string nZoekObject = ((string) ZoekenVervangenInfo.ZoekObject);
                DhReEval nValue = new DhReEval();
                nValue.Expressie = mCadCodeGrondstof;
                bool nBool = nValue.ZoekVariabele(nZoekObject);
                if (!nBool)
                {
                    nValue.Expressie = mGrondstofId;
                    nBool = nValue.ZoekVariabele(nZoekObject);
                }
                if (!nBool)
                {
                    nValue.Expressie = mDikte;
                    nBool = nValue.ZoekVariabele(nZoekObject);
                }
                if (!nBool)
                {
                    nValue.Expressie = mWuid;
                    nBool = nValue.ZoekVariabele(nZoekObject);
                }
                if (!nBool)
                {
                    nValue.Expressie = mStempelMateriaalObject;
                    nBool = nValue.ZoekVariabele(nZoekObject);
                }
                if (!nBool)
                {
                    nValue.Expressie = mPlaatsLaag;
                    nBool = nValue.ZoekVariabele(nZoekObject);
                }
                if (!nBool)
                {
                    // DhgUit is compared as a whole name with DhBasisVariabelen.Compare rather
                    // than searched inside an expression.
                    nBool = DhBasisVariabelen.Compare(nZoekObject, mDhgUit) == 0;
                }
                if (nBool)
                {
                    DhResultaat nResultaat = new DhResultaat();
                    nResultaat.Object = this;
                    nResultaat.Melding = @"" + ToString() + @"";
                    Resultaten.Add(nResultaat);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                // Replace, unlike search, goes over every field, so all occurrences in this
                // operation change in one call; the single evaluator is reused by setting a new
                // expression before each attempt.
                string nZoekStr = ((string) ZoekenVervangenInfo.ZoekObject);
                string nVervangStr = ((string) ZoekenVervangenInfo.VervangObject);
                bool nWijzig = false;

                DhReEval nValue = new DhReEval();
                nValue.Expressie = mCadCodeGrondstof;
                // A field is written back only when VervangVariabele reports a change, and
                // nValue.Expressie then holds the rewritten text.
                if (nValue.VervangVariabele(nZoekStr, nVervangStr))
                {
                    mCadCodeGrondstof = nValue.Expressie;
                    nWijzig = true;
                }
                nValue.Expressie = mGrondstofId;
                if (nValue.VervangVariabele(nZoekStr, nVervangStr))
                {
                    mGrondstofId = nValue.Expressie;
                    nWijzig = true;
                }
                nValue.Expressie = mDikte;
                if (nValue.VervangVariabele(nZoekStr, nVervangStr))
                {
                    mDikte = nValue.Expressie;
                    nWijzig = true;
                }
                nValue.Expressie = mWuid;
                if (nValue.VervangVariabele(nZoekStr, nVervangStr))
                {
                    mWuid = nValue.Expressie;
                    nWijzig = true;
                }
                nValue.Expressie = mStempelMateriaalObject;
                if (nValue.VervangVariabele(nZoekStr, nVervangStr))
                {
                    mStempelMateriaalObject = nValue.Expressie;
                    nWijzig = true;
                }
                nValue.Expressie = mPlaatsLaag;
                if (nValue.VervangVariabele(nZoekStr, nVervangStr))
                {
                    mPlaatsLaag = nValue.Expressie;
                    nWijzig = true;
                }
                // DhgUit is replaced whole when its name matches, e.g. searching "a" with
                // replacement "b" turns DhgUit "a" into "b".
                if (DhBasisVariabelen.Compare(nZoekStr, mDhgUit) == 0)
                {
                    mDhgUit = nVervangStr;
                    nWijzig = true;
                }

                // At most one result per operation, however many fields changed, and its message
                // shows the text after replacement.
                if (nWijzig)
                {
                    DhResultaat nResultaat = new DhResultaat();
                    nResultaat.Object = this;
                    nResultaat.Melding = ToString();
                    Resultaten.Add(nResultaat);
                }
               
            }
            // Runs for every action, including ones this method does not handle itself.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }
        #endregion
    }
}
