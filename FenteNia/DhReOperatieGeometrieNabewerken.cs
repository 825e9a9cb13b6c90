/*
 * Represents one recipe step that post-processes geometry: it holds the names of an input geometry
 * variable, an abstract geometry variable and an output variable, plus four expression texts for
 * CadCode, ObjectNaam, VerzamelbladMaken and Fixeren. A text constructor parses the line that
 * Write(TextWriter) produces, and the binary and XML writers and readers store the same seven
 * strings in a fixed order around the base-class data. Controleer checks variable names and
 * expression syntax ahead of a run, and ZoekenVervangen searches for or renames a variable across
 * all seven fields. VoerUit resolves the geometries, evaluates the expressions, fills defaults for
 * missing values, hands everything to DhGeNabewerking and stores its output in the DhgUit
 * variable.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using BelroRia;


namespace FenteNia
{
    /// <summary>
    /// With ClassInterfaceType.None no COM class interface is generated, so COM clients reach this
    /// class only through the interfaces it implements.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class DhReOperatieGeometrieNabewerken : DhReOperatie
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite and handed to the DhXml read helpers in
        /// XmlRead, so a change here affects both writing and reading of the XML form.
        /// </summary>
        const string mKlasseNaam = "FenteNia.DhReOperatieGeometrieNabewerken";

        /// <summary>
        /// Name of the variable that holds the input geometry. The empty string means no input
        /// geometry, and VoerUit then passes null on.
        /// </summary>
        private string mDhgIn;
        /// <summary>
        /// Name of the variable that holds the abstract geometry, with the same empty-string rule
        /// as mDhgIn.
        /// </summary>
        private string mDhgAbstract;
        /// <summary>
        /// Expression text, not a value. VoerUit evaluates it and requires a string result, and an
        /// empty text gives an empty CadCode.
        /// </summary>
        private string mCadCode;
        /// <summary>
        /// Expression text that must evaluate to a string or null. A null result or an empty text
        /// lets VoerUit take the name from the first section of a geometry.
        /// </summary>
        private string mObjectNaam;
        /// <summary>
        /// Expression text that must evaluate to a bool or null. Without a value, VoerUit derives
        /// the flag from the Verzamelblad sections of the geometries.
        /// </summary>
        private string mVerzamelbladMaken;
        /// <summary>
        /// Expression text that must evaluate to a bool or null. Without a value, VoerUit uses
        /// true.
        /// </summary>
        private string mFixeren;
        /// <summary>
        /// Name of the variable that receives the processed geometry. Unlike the two input names it
        /// is never treated as optional, and VoerUit fails if it does not exist.
        /// </summary>
        private string mDhgUit;

        #region constructors
        /// <summary>
        /// Every field starts as the empty string rather than null. The != "" tests in VoerUit and
        /// Controleer rely on this, and so does Write(BinaryWriter), because
        /// BinaryWriter.Write(string) throws on null.
        /// </summary>
        public DhReOperatieGeometrieNabewerken() : base()
        {
            DhgIn = "";
            DhgAbstract = "";
            CadCode = "";
            ObjectNaam = "";
            VerzamelbladMaken = "";
            Fixeren = "";
            DhgUit = "";
        }
        /// <summary>
        /// Same empty defaults as the parameterless constructor, with the given ObjectId handed to
        /// the base class.
        /// </summary>
        public DhReOperatieGeometrieNabewerken(Guid ObjectId) : base(ObjectId)
        {
            DhgIn = "";
            DhgAbstract = "";
            CadCode = "";
            ObjectNaam = "";
            VerzamelbladMaken = "";
            Fixeren = "";
            DhgUit = "";
        }
        /// <summary>
        /// Copy uses this constructor. The base part comes from base(Object), and the seven strings
        /// are shared, which is harmless because strings are immutable.
        /// </summary>
        public DhReOperatieGeometrieNabewerken(DhReOperatieGeometrieNabewerken Object)
                                                                 : base(Object)
        {
            DhgIn = Object.DhgIn;
            DhgAbstract = Object.DhgAbstract;
            CadCode = Object.CadCode;
            ObjectNaam = Object.ObjectNaam;
            VerzamelbladMaken = Object.VerzamelbladMaken;
            Fixeren = Object.Fixeren;
            DhgUit = Object.DhgUit;
        }
        /// <summary>
        /// Builds an empty instance that takes the ObjectId and base context of a plain
        /// DhReOperatie. ContextCopy uses it and then fills the own fields through the object
        /// initializer.
        /// </summary>
        private DhReOperatieGeometrieNabewerken(DhReOperatie Operatie) : base()
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            DhgIn = "";
            DhgAbstract = "";
            CadCode = "";
            ObjectNaam = "";
            VerzamelbladMaken = "";
            Fixeren = "";
            DhgUit = "";
        }
        /// <summary>
        /// Rebuilds the operation from its text form. The output name arrives separately as
        /// VarNaam, and VoorCommentaar holds the text to parse. The fields are cut off one after
        /// another: the text before each keyword becomes a field, and the text after it is searched
        /// for the next keyword. The keyword order is " en ", " na; CadCode: ", "; ObjectNaam: ",
        /// "; VerzamelbladMaken: " and "; Fixeren: ", which must match what Write(TextWriter)
        /// emits.
        /// </summary>
        public DhReOperatieGeometrieNabewerken(DhReTekstOperatieLezer Lezer, string VarNaam, List<string>  VoorCommentaar)
                            : base()
        {
            DhgIn = "";
            DhgAbstract = "";
            CadCode = "";
            ObjectNaam = "";
            VerzamelbladMaken = "";
            Fixeren = "";
            // The 17 characters removed next match the length of "Bewerk geometrie ", the text
            // that ToString writes in front of DhgIn.
            DhgUit = VarNaam;
            
            // Strips the 17-character prefix that precedes the input geometry name, so parsing
            // starts at DhgIn. The prefix length has to match the fixed text this reader is
            // handed; a change to that text needs this number changed with it. An entry shorter
            // than 17 characters throws here.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(17);

            // DhgIn
            int i = Lezer.ZoekKeyword(VoorCommentaar, " en ");
            // A negative index from ZoekKeyword means the keyword is absent, and only then is the
            // text rejected.
            if (i < 0)
            {
                // On a missing keyword the error is reported and the constructor returns early.
                // The fields not yet parsed keep their empty defaults, and DhgUit already holds
                // VarNaam.
                Lezer.MaakFoutmelding("Illegale geometrie nabewerken operatie");
                return;
            }
            // V1 receives the text before the keyword and A1 the text after it. Only A1 is
            // searched further.
            List<string> V1 = new List<string>();   List<string> A1 = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, i, " en ", V1, A1);
            mDhgIn = Lezer.MaakVolledigeString(V1);

            // DhgAbstract
            int j = Lezer.ZoekKeyword(A1, " na; CadCode: ");
            // The abstract name ends at " na; CadCode: ". This keyword joins the closing "na"
            // written by ToString to the first keyword appended by Write(TextWriter), so a change
            // to either of those texts has to be made here too.
            if (j < 0)
            {
                Lezer.MaakFoutmelding("Illegale geometrie nabewerken operatie");
                return;
            }
            List<string> V2 = new List<string>();   List<string> A2 = new List<string>();
            Lezer.SplitsOpKeyword(A1, j, " na; CadCode: ", V2, A2);
            // Worked example: for "G1 en GA na; CadCode: K; ObjectNaam: N; VerzamelbladMaken:
            // true; Fixeren: false", the steps so far give DhgIn G1 and DhgAbstract GA. The
            // remaining splits give CadCode K, ObjectNaam N and VerzamelbladMaken true, with
            // "false" left over for Fixeren.
            mDhgAbstract = Lezer.MaakVolledigeString(V2);

            // CadCode
            int k = Lezer.ZoekKeyword(A2, "; ObjectNaam: ");
            if (k < 0)
            {
                Lezer.MaakFoutmelding("Illegale geometrie nabewerken operatie");
                return;
            }
            List<string> V3 = new List<string>();   List<string> A3 = new List<string>();
            Lezer.SplitsOpKeyword(A2, k, "; ObjectNaam: ", V3, A3);
            // The four expression fields are kept as raw text. They are not evaluated or checked
            // here; that happens in Controleer and VoerUit.
            mCadCode = Lezer.MaakVolledigeString(V3);

            // ObjectNaam
            int l = Lezer.ZoekKeyword(A3, "; VerzamelbladMaken: ");
            if (l < 0)
            {
                Lezer.MaakFoutmelding("Illegale geometrie nabewerken operatie");
                return;
            }
            List<string> V4 = new List<string>();   List<string> A4 = new List<string>();
            Lezer.SplitsOpKeyword(A3, l, "; VerzamelbladMaken: ", V4, A4);
            mObjectNaam = Lezer.MaakVolledigeString(V4);

            // VerzamelbladMaken
            int m = Lezer.ZoekKeyword(A4, "; Fixeren: ");
            if (m < 0)
            {
                Lezer.MaakFoutmelding("Illegale geometrie nabewerken operatie");
                return;
            }
            List<string> V5 = new List<string>();   List<string> A5 = new List<string>();
            Lezer.SplitsOpKeyword(A4, m, "; Fixeren: ", V5, A5);
            // Fixeren is the last field and has no closing keyword, so all the text left after ";
            // Fixeren: " becomes its expression.
            mVerzamelbladMaken = Lezer.MaakVolledigeString(V5);

            // Fixeren
            mFixeren = Lezer.MaakVolledigeString(A5);
        }
        #endregion

        #region standaardinterface
        /// <summary>
        /// The name is fixed for this class and is pushed onto DhStackTrace by VoerUit. Assigning
        /// it throws.
        /// </summary>
        public override string Naam
        {
            get
            {
                return ("GeometrieNabewerken");
            }
            set
            {
                throw new DhException("Operatie naam kun je niet veranderen");
            }
        }
        #endregion

	    #region public members
        /// <summary>
        /// The properties store and return the fields without any checks. The rest of the class
        /// uses the empty string, not null, for an unset value.
        /// </summary>
        public string DhgIn
        {
            get
            {
                return mDhgIn;
            }
            set
            {
                mDhgIn = value;
            }
        }
        public string DhgAbstract
        {
            get
            {
                return mDhgAbstract;
            }
            set
            {
                mDhgAbstract = value;
            }
        }
        public string CadCode
        {
            get
            {
                return mCadCode;
            }
            set
            {
                mCadCode = value;
            }
        }
        public string ObjectNaam
        {
            get
            {
                return mObjectNaam;
            }
            set
            {
                mObjectNaam = value;
            }
        }
        public string VerzamelbladMaken
        {
            get
            {
                return mVerzamelbladMaken;
            }
            set
            {
                mVerzamelbladMaken = value;
            }
        }
        public string Fixeren
        {
            get
            {
                return mFixeren;
            }
            set
            {
                mFixeren = value;
            }
        }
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
        #endregion

        #region Help tekst
        /// <summary>
        /// Returns a fixed Dutch text that does not depend on any field.
        /// </summary>
        public override string HelpTekst
        {
            get
            {
                return ("Deze operatie doet een nabewerking op de geometrie. Het is een vervanger van het roemruchte alle_objecten recept.");
            }
        }
        #endregion

        #region IDhBasisObject members

        /// <summary>
        /// Compares the base part first and then every own field. For an object of another type the
        /// comparison goes to the base class alone.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            if (obj is DhReOperatieGeometrieNabewerken)
            {
                // Test eerst de onderliggende klasse
                if (base.Equals(obj) == false)
                {
                    return false;
                }
                DhReOperatieGeometrieNabewerken GeNo = (DhReOperatieGeometrieNabewerken)obj;
                // Fields are compared with != on strings, an ordinal comparison.
                // DhBasisVariabelen.Compare, which ZoekenVervangen uses, is not applied here, so
                // Equals does not follow whatever rules Compare uses for variable names.
                if (GeNo.mDhgIn != mDhgIn )
                {
                    return false;
                }
                if (GeNo.mDhgAbstract != mDhgAbstract )
                {
                    return false;
                }
                if (GeNo.mCadCode != mCadCode )
                {
                    return false;
                }
                if (GeNo.mObjectNaam != mObjectNaam )
                {
                    return false;
                }
                if (GeNo.mVerzamelbladMaken != mVerzamelbladMaken )
                {
                    return false;
                }
                if (GeNo.mFixeren != mFixeren )
                {
                    return false;
                }
                if (GeNo.mDhgUit != mDhgUit )
                {
                    return false;
                }
                return (true);
            }
            return (base.Equals(obj));
        }

        /// <summary>
        /// Copy goes through the copy constructor and so takes the base part as well, while
        /// ContextCopy below takes only the context part.
        /// </summary>
        public override IDhBasisObject Copy()
        {
            return (new DhReOperatieGeometrieNabewerken(this));
        }

        /// <summary>
        /// Test of twee operaties met evenveel variabelen aan elkaar gelijk
        /// zijn
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Own fields are compared first and the base context last. Unlike Equals, an object of
            // another type is not passed to the base class; it causes an exception.
            if (Obj is DhReOperatieGeometrieNabewerken)
            {
                DhReOperatieGeometrieNabewerken Operatie = (DhReOperatieGeometrieNabewerken)Obj;
                if (Operatie.mDhgIn != mDhgIn)
                {
                    return (false);
                }
                if (Operatie.mDhgAbstract != mDhgAbstract)
                {
                    return (false);
                }
                if (Operatie.mCadCode != mCadCode)
                {
                    return (false);
                }
                if (Operatie.mObjectNaam != mObjectNaam)
                {
                    return (false);
                }
                if (Operatie.mVerzamelbladMaken != mVerzamelbladMaken)
                {
                    return (false);
                }
                if (Operatie.mFixeren != mFixeren)
                {
                    return (false);
                }
                if (Operatie.mDhgUit != mDhgUit)
                {
                    return (false);
                }
                return (base.ContextEquals(Obj));
            }
            throw new DhException("Illegale aanroep van DhReOperatieGeometrieNabewerken.ContextEquals");
        }
        /// <summary>
        /// Copieer alleen de context
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            // base.ContextCopy supplies a DhReOperatie whose ObjectId and context the private
            // constructor takes over. The object initializer runs after that constructor, so the
            // seven values copied here replace its empty defaults. Private fields can be set this
            // way because the initializer is inside the class.
            return (new DhReOperatieGeometrieNabewerken(base.ContextCopy() as DhReOperatie)
            {
                mDhgIn = mDhgIn,
                mDhgAbstract = mDhgAbstract,
                mCadCode = mCadCode,
                mObjectNaam = mObjectNaam,
                mVerzamelbladMaken = mVerzamelbladMaken,
                mFixeren = mFixeren,
                mDhgUit = mDhgUit
            });
        }
        /// <summary>
        /// Vervang de context
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            // The own fields are copied before the base context is replaced. Any other type
            // throws.
            if (Obj is DhReOperatieGeometrieNabewerken)
            {
                DhReOperatieGeometrieNabewerken Operatie = (DhReOperatieGeometrieNabewerken)Obj;
                // All seven fields are taken over, so after this call the own fields of both
                // objects pass ContextEquals.
                mDhgIn = Operatie.mDhgIn;
                mDhgAbstract = Operatie.mDhgAbstract;
                mCadCode = Operatie.mCadCode;
                mObjectNaam = Operatie.mObjectNaam;
                mVerzamelbladMaken = Operatie.mVerzamelbladMaken;
                mFixeren = Operatie.mFixeren;
                mDhgUit = Operatie.mDhgUit;
                base.ContextReplace(Obj);
                return;
            }
            throw new DhException("Illegale aanroep van DhReOperatieGeometrieNabewerken.ContextReplace");
        }
        
        public override void Write(BinaryWriter Bestand)
        {
            // Layout: version, the seven strings in field order, then the base data. Read must
            // follow exactly the same order.
            int HuidigeVersie = 1;
            // The version comes first so that Read can reject an unknown layout before it reads
            // any string. BinaryWriter writes each string with a length prefix.
            Bestand.Write(HuidigeVersie);
            Bestand.Write(mDhgIn);
            Bestand.Write(mDhgAbstract);
            Bestand.Write(mCadCode);
            Bestand.Write(mObjectNaam);
            Bestand.Write(mVerzamelbladMaken);
            Bestand.Write(mFixeren);
            Bestand.Write(mDhgUit);
            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            // Reads must follow Write exactly: version, the seven strings, then the base data. One
            // string too many or too few shifts every later read.
            int Versie = Bestand.ReadInt32();
            // Only version 1 is accepted. A new version needs this bound raised together with a
            // branch that reads the added fields.
            if ((Versie < 1) || (Versie > 1))
            {
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieGeometrieNabewerken");
            }
            if (Versie >= 1)
            {
                mDhgIn = Bestand.ReadString();
                mDhgAbstract = Bestand.ReadString();
                mCadCode = Bestand.ReadString();
                mObjectNaam = Bestand.ReadString();
                mVerzamelbladMaken = Bestand.ReadString();
                mFixeren = Bestand.ReadString();
                mDhgUit = Bestand.ReadString();
            }
            // Base data comes last, mirroring base.Write at the end of Write.
            base.Read(Bestand);
        }
        
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // HuidigeVersie here and MaxVersie in XmlRead are both 1. XmlRead passes MaxVersie to
            // XmlReadVersion as the highest version it accepts.
            const int HuidigeVersie = 1;
            System.Xml.XmlElement ThisNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(ThisNode, HuidigeVersie);
            // In the XML form the base element is written first as a child node. XmlRead relies on
            // that and reads the base from ChildNodes[0].
            base.XmlWrite(ThisNode);
            // The seven values go into attributes of this element, which XmlRead reads back by
            // name. Their order here does not matter, but the attribute names must match the ones
            // XmlRead asks for.
            DhXml.XmlWriteAttribute(ThisNode, "DhgIn", mDhgIn);
            DhXml.XmlWriteAttribute(ThisNode, "DhgAbstract", mDhgAbstract);
            DhXml.XmlWriteAttribute(ThisNode, "CadCode", mCadCode);
            DhXml.XmlWriteAttribute(ThisNode, "ObjectNaam", mObjectNaam);
            DhXml.XmlWriteAttribute(ThisNode, "VerzamelbladMaken", mVerzamelbladMaken);
            DhXml.XmlWriteAttribute(ThisNode, "Fixeren", mFixeren);
            DhXml.XmlWriteAttribute(ThisNode, "DhgUit", mDhgUit);
        }
        public override void XmlRead(System.Xml.XmlNode Node)
        {
            const int MaxVersie = 1;
            System.Xml.XmlElement ThisNode = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(ThisNode, MaxVersie, mKlasseNaam);
            // With a version below 1 nothing is read, neither the base nor the own fields, and the
            // fields keep their current values.
            if (Versie >= 1)
            {
                base.XmlRead(ThisNode.ChildNodes[0]);
                // Each attribute is looked up by name, and mKlasseNaam is passed along to the
                // helper with each lookup.
                mDhgIn = DhXml.XmlReadString(ThisNode, "DhgIn", mKlasseNaam);
                mDhgAbstract = DhXml.XmlReadString(ThisNode, "DhgAbstract", mKlasseNaam);
                mCadCode = DhXml.XmlReadString(ThisNode, "CadCode", mKlasseNaam);
                mObjectNaam = DhXml.XmlReadString(ThisNode, "ObjectNaam", mKlasseNaam);
                mVerzamelbladMaken = DhXml.XmlReadString(ThisNode, "VerzamelbladMaken", mKlasseNaam);
                mFixeren = DhXml.XmlReadString(ThisNode, "Fixeren", mKlasseNaam);
                mDhgUit = DhXml.XmlReadString(ThisNode, "DhgUit", mKlasseNaam);
            }
        }
        #endregion

        #region public override void Dump() 
        /// <summary>
        /// Dump eigen members
        ///</summary>
        public override void Dump()
        {
            // Own fields come first, then base.Dump, with one label and one value per line on the
            // console.
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhReOperatieGeometrieNabewerken");
            System.Console.Write("DhgIn: ");
            System.Console.WriteLine(mDhgIn);
            System.Console.Write("DhgAbstract: ");
            System.Console.WriteLine(mDhgAbstract);
            System.Console.Write("CadCode: ");
            System.Console.WriteLine(mCadCode);
            System.Console.Write("ObjectNaam: ");
            System.Console.WriteLine(mObjectNaam);
            System.Console.Write("VerzamelbladMaken: ");
            System.Console.WriteLine(mVerzamelbladMaken);
            System.Console.Write("Fixeren: ");
            System.Console.WriteLine(mFixeren);
            System.Console.Write("DhgUit: ");
            System.Console.WriteLine(mDhgUit);
            base.Dump();
        }
        #endregion

        #region DhReTextWriter
        /// <summary>
        /// Schrijf naar tekst bestand in normaliseerde vorm
        /// </summary>
        /// <param name="Schrijver">De TextWriter waarheen geschreven wordt.</param>
        /// <param name="Nivo">Het aantal tabs waarmee de regel begint.</param>
        public override void Write(TextWriter Schrijver, int Nivo)
        {
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo, false);
            // Worked example: for DhgUit G2, DhgIn G1, DhgAbstract GA, CadCode K and the other
            // expressions empty, the line becomes "G2 := Bewerk geometrie G1 en GA na; CadCode: K;
            // ObjectNaam: ; VerzamelbladMaken: ; Fixeren: ".
            Schrijver.Write(ToString());
            // Appends the fields that ToString leaves out. This keyword text must stay identical
            // to the keywords the reading constructor searches for.
            Schrijver.Write($"; CadCode: {CadCode}; ObjectNaam: {ObjectNaam}; VerzamelbladMaken: {VerzamelbladMaken}; Fixeren: {Fixeren}");
            WriteEnd(Schrijver);
        }
        #endregion

        #region public override string ToString()
        /// <summary>
        /// Geef de string die deze expressie weergeeft.
        /// </summary>
        public override string ToString()
        {
            // Only the output variable and the two geometries appear here. Search results also use
            // this string as their message.
            return ($"{ DhgUit } := Bewerk geometrie { DhgIn } en { DhgAbstract } na");
        }
        #endregion

        #region Uitvoeren
        /// <summary>
        /// Voer operatie uit en maak resultaatstring
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // Every exit path below must Pop this entry with the result; the success path does so
            // as well.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mDhgIn);
            // These locals hide the DhgIn and DhgAbstract properties inside this method. Here
            // DhgIn is the resolved geometry, while mDhgIn is the variable name. Both locals stay
            // null when the name is empty or the variable holds null.
            DhGeGeometrie DhgIn = null;
            DhGeGeometrie DhgAbstract = null;

            // DhgIn
            if (mDhgIn != "")
            {
                // A null from the indexer means the variable is unknown. This is checked before
                // the value, so an unknown name and a wrong type give different messages.
                if (RuntimeData.Variabelen[mDhgIn] == null)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mDhgIn + " variabele bestaat niet bij Geometrie nabewerking operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return (false);
                }
                // A variable that exists but holds null is accepted and leaves the geometry null,
                // so DhGeNabewerking can receive null for either input.
                Object Var = RuntimeData.Variabelen.GeefWaarde(mDhgIn);
                if (Var != null)
                {
                    // The as operator yields null for any value that is not a DhGeGeometrie, which
                    // leads to the wrong-type failure below.
                    DhgIn = Var as DhGeGeometrie;
                    if (DhgIn == null)
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mDhgIn + " variabele van verkeerd type bij Geometrie nabewerking operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat);
                        return (false);
                    }
                }
            }

            // DhgAbstract
            if (mDhgAbstract != "")
            {
                // The abstract geometry goes through the same existence and type checks as DhgIn,
                // with its own messages.
                if (RuntimeData.Variabelen[mDhgAbstract] == null)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mDhgAbstract + " variabele bestaat niet bij Geometrie nabewerking operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return (false);
                }
                Object Var = RuntimeData.Variabelen.GeefWaarde(mDhgAbstract);
                if (Var != null)
                {
                    DhgAbstract = Var as DhGeGeometrie;
                    if (DhgAbstract == null)
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mDhgAbstract + " variabele van verkeerd type bij Geometrie nabewerking operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat);
                        return (false);
                    }
                }
            }


            // CadCode
            string CadCode = "";
            // One evaluator is reused for CadCode, ObjectNaam, VerzamelbladMaken and Fixeren.
            // Expressie and Variabelen are set again before each evaluation.
            DhReEval Uitdrukking = new DhReEval();
            // With an empty expression, CadCode stays "" and the evaluator is not used for it.
            if (mCadCode!= "")
            {
                Uitdrukking.Expressie = mCadCode;
                Uitdrukking.Variabelen = RuntimeData.Variabelen;
                if (Uitdrukking.VoerUit() == false)
                {
                    // On an evaluation failure the evaluator's own Resultaat becomes the run
                    // result, and only its message and Object are changed.
                    RuntimeData.Resultaat = Uitdrukking.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij cadcode in Geometrie nabewerken operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                // A null result fails here as well, because the type test is false for null.
                // ObjectNaam and the flags treat null instead as "not given".
                if ((Uitdrukking.Uitkomst is string) == false)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mCadCode + "  van verkeerd type bij Geometrie nabewerken operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return (false);
                }
                CadCode = (string)Uitdrukking.Uitkomst;
            }

            // ObjectNaam
            bool HeeftObjectNaam = false;
            string ObjectNaam = "";
            // Works like CadCode, but HeeftObjectNaam records whether a usable value came out.
            // That flag decides whether the default is looked up after all the expressions are
            // done.
            if (mObjectNaam != "")
            {
                Uitdrukking.Expressie = mObjectNaam;
                Uitdrukking.Variabelen = RuntimeData.Variabelen;
                if (Uitdrukking.VoerUit() == false)
                {
                    RuntimeData.Resultaat = Uitdrukking.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij objectnaam in Geometrie nabewerken operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                // A null outcome counts as not filled in, so the default from the geometry below
                // applies.
                if (Uitdrukking.Uitkomst != null)
                {
                    if ((Uitdrukking.Uitkomst is string) == false)
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mObjectNaam + "  van verkeerd type bij Geometrie nabewerken operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat);
                        return (false);
                    }
                    HeeftObjectNaam = true;
                    ObjectNaam = (string)Uitdrukking.Uitkomst;
                }
            }

            // VerzamelbladMaken
            bool HeeftVerzamelbladMaken = false;
            // The true starting value is overwritten later anyway. Without an explicit value, any
            // formwork section (Bekisting) found in either geometry makes this false; otherwise it
            // becomes true.
            bool VerzamelbladMaken = true;
            if (mVerzamelbladMaken != "")
            {
                // A value is required to be a bool. An expression that gives, for example, a
                // string fails the run instead of falling back to the default.
                Uitdrukking.Expressie = mVerzamelbladMaken;
                Uitdrukking.Variabelen = RuntimeData.Variabelen;
                if (Uitdrukking.VoerUit() == false)
                {
                    RuntimeData.Resultaat = Uitdrukking.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij verzamelblad maken in Geometrie nabewerken operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                if (Uitdrukking.Uitkomst != null)
                {
                    if ((Uitdrukking.Uitkomst is bool) == false)
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mVerzamelbladMaken + " expressie van verkeerd type bij Geometrie nabewerken operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat);
                        return (false);
                    }
                    HeeftVerzamelbladMaken = true;
                    VerzamelbladMaken = (bool)Uitdrukking.Uitkomst;
                }
            }

            // Fixeren
            bool HeeftFixeren = false;
            // Without a usable expression value, Fixeren is always true.
            bool Fixeren = true;
            if (mFixeren != "")
            {
                // The same rules as for VerzamelbladMaken apply: a non-null result must be a bool,
                // or the run fails.
                Uitdrukking.Expressie = mFixeren;
                Uitdrukking.Variabelen = RuntimeData.Variabelen;
                if (Uitdrukking.VoerUit() == false)
                {
                    RuntimeData.Resultaat = Uitdrukking.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij fixeren in Geometrie nabewerken operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                if (Uitdrukking.Uitkomst != null)
                {
                    if ((Uitdrukking.Uitkomst is bool) == false)
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mFixeren + " expressie van verkeerd type bij Geometrie nabewerken operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat);
                        return (false);
                    }
                    HeeftFixeren = true;
                    Fixeren = (bool)Uitdrukking.Uitkomst;
                }
            }


            // DhgUit
            if (RuntimeData.Variabelen[mDhgUit] == null)
            {
                // The output variable is checked only after all the expressions are evaluated, so
                // expression errors are reported first. Its value is not read; the variable only
                // has to exist so that it can be assigned at the end.
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mDhgUit + " variabele bestaat niet bij Geometrie nabewerken operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return (false);
            }

            // Afhandeling niet ingevulde parameters
            if (HeeftObjectNaam == false)
            {
                // The default object name is the "ObjectOmschrijving" info of the first section of
                // DhgIn, or else of DhgAbstract. If both have no sections, the name stays empty.
                if ((DhgIn != null) && (DhgIn.Snedes.Count > 0))
                {
                    // The value from GeefInfo is used as returned. Setting HeeftObjectNaam keeps
                    // the DhgAbstract lookup below from replacing it.
                    ObjectNaam = DhgIn.Snedes[0].GeefInfo("ObjectOmschrijving");
                    HeeftObjectNaam = true;
                }

                // HeeftObjectNaam is still false here only when DhgIn is null or has no sections.
                if ((HeeftObjectNaam == false) && (DhgAbstract != null) && (DhgAbstract.Snedes.Count > 0))
                {
                    ObjectNaam = DhgAbstract.Snedes[0].GeefInfo("ObjectOmschrijving");
                    HeeftObjectNaam = true;
                }
            }

            if (HeeftVerzamelbladMaken == false)
            {
                // Either geometry having a Bekisting section is enough to switch the summary sheet
                // off. The check on DhgAbstract can override an earlier result, but it only ever
                // sets false.
                if ((DhgIn != null) && (DhgIn.Snedes[SnedeType.Verzamelblad] != null))
                {
                    // Setting HeeftVerzamelbladMaken here stops the fallback below from turning
                    // the flag back to true.
                    HeeftVerzamelbladMaken = true;
                    VerzamelbladMaken = false;
                }

                if ((DhgAbstract != null) && (DhgAbstract.Snedes[SnedeType.Verzamelblad] != null))
                {
                    HeeftVerzamelbladMaken = true;
                    VerzamelbladMaken = false;
                }
            }

            // Worked cases without an expression value: if neither geometry has a Verzamelblad
            // section, the flag becomes true. If DhgIn has one and DhgAbstract is null, it stays
            // false. An expression value of true or false skips all of this and is used unchanged.
            if (HeeftVerzamelbladMaken == false)
            {
                VerzamelbladMaken = true;
            }

            if (HeeftFixeren == false)
            {
                Fixeren = true;
            }


            // DhGeNabewerking receives only resolved values: the two geometries, either of which
            // may be null, a CadCode string, an ObjectNaam that may be empty, and two bools.
            DhGeNabewerking NaBew = new DhGeNabewerking();
            NaBew.DhgIn = DhgIn;
            NaBew.DhgAbstract = DhgAbstract;
            NaBew.CadCode = CadCode;
            NaBew.ObjectNaam = ObjectNaam;
            NaBew.VerzamelbladMaken = VerzamelbladMaken;
            NaBew.Fixeren = Fixeren;
            // The result of DoeHet becomes the run result directly. On failure its message gets
            // context added, and DhgUit is not changed.
            RuntimeData.Resultaat = NaBew.DoeHet();
            // The result object from DoeHet is adopted directly. Its message is extended only on
            // failure.
            if (RuntimeData.Resultaat.Resultaat == false)
            {
                RuntimeData.Resultaat.Melding += " in geometrie nabewerken operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return (false);
            }

            // The output is stored only after success, by setting the Waarde of the existing
            // DhgUit variable to NaBew.DhgUit.
            RuntimeData.Variabelen[mDhgUit].Waarde = NaBew.DhgUit;
            // The success path pops with DoeHet's result, which stays in RuntimeData.Resultaat.
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return (true);
        }
        #endregion

        #region public override void Controleer(DhResultaten,DhReVariabelen)
        /// <summary>
        /// Controleer de operatie en noteer eventuele fouten.
        /// </summary>
        /// <param name="Resultaten">De lijst met resultaten waaraan
        /// resultaat toegevoegd wordt.</param>
        /// <param name="Variabelen">De variabelenlijst waarna gezocht wordt
        /// om te controleren of alle gebruikte variabelen bestaan.</param>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Nothing here throws or returns early. Each check adds its own DhResultaat to
            // Resultaten, so one call can report several problems. One evaluator is reused, with
            // Expressie and Variabelen set before each check.
            DhReEval Uitdrukking = new DhReEval();

            // DhgIn - nog eens controleren of variabele wel bestaat.
            if ((mDhgIn != "") && (Variabelen.Controleer(mDhgIn) == false))
            {
                // DhgIn is checked only when a name is given, so an empty name is allowed,
                // matching VoerUit.
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = mDhgIn + " variabele bestaat niet bij GeometrieNabewerken operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }

            // DhgAbstract - nog eens controleren of variabele wel bestaat.
            if ((mDhgAbstract != "") && (Variabelen.Controleer(mDhgAbstract) == false))
            {
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = mDhgAbstract + " variabele bestaat niet bij GeometrieNabewerken operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }


            // CadCode
            if (mCadCode != "")
            {
                Uitdrukking.Expressie = mCadCode;
                Uitdrukking.Variabelen = Variabelen;
                // Only syntax and variable use are checked here. The result type (string or bool)
                // is checked at run time in VoerUit.
                if (Uitdrukking.Controleer() == false)
                {
                    DhResultaat Resultaat = Uitdrukking.Resultaat;
                    Resultaat.Melding = Resultaat.Melding + " in CadCode uit GeometrieNabewerken operatie";
                    Resultaat.Object = this;
                    Resultaten.Add(Resultaat);
                }
            }
            
            // ObjectNaam
            if (mObjectNaam != "")
            {
                Uitdrukking.Expressie = mObjectNaam;
                Uitdrukking.Variabelen = Variabelen;
                if (Uitdrukking.Controleer() == false)
                {
                    DhResultaat Resultaat = Uitdrukking.Resultaat;
                    Resultaat.Melding = Resultaat.Melding + " in ObjectNaam uit GeometrieNabewerken operatie";
                    Resultaat.Object = this;
                    Resultaten.Add(Resultaat);
                }
            }
            
            // VerzamelbladMaken
            if (mVerzamelbladMaken != "")
            {
                Uitdrukking.Expressie = mVerzamelbladMaken;
                Uitdrukking.Variabelen = Variabelen;
                if (Uitdrukking.Controleer() == false)
                {
                    DhResultaat Resultaat = Uitdrukking.Resultaat;
                    Resultaat.Melding = Resultaat.Melding + " in VerzamelbladMaken uit GeometrieNabewerken operatie";
                    Resultaat.Object = this;
                    Resultaten.Add(Resultaat);
                }
            }
            
            // Fixeren
            if (mFixeren != "")
            {
                Uitdrukking.Expressie = mFixeren;
                Uitdrukking.Variabelen = Variabelen;
                if (Uitdrukking.Controleer() == false)
                {
                    DhResultaat Resultaat = Uitdrukking.Resultaat;
                    Resultaat.Melding = Resultaat.Melding + " in Fixeren uit GeometrieNabewerken operatie";
                    Resultaat.Object = this;
                    Resultaten.Add(Resultaat);
                }
            }


            // DhgUit - nog eens controleren of variabele wel bestaat.
            if (Variabelen.Controleer(mDhgUit) == false)
            {
                // Unlike the two inputs, DhgUit is checked even when it is empty, matching
                // VoerUit, which always looks up the output variable.
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = mDhgUit + " variabele bestaat niet bij GeometrieNabewerken operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }
        }
        #endregion

        #region public override void ZoekenVervangen(DhReZoekenVervangen)
        /// <summary>
        /// Doe het zoeken of het vervangen
        /// </summary>
        /// <param name="ZoekenVervangenInfo">De informatie voor zoeken-vervangen.</param>
        /// <param name="Resultaten">De zoekresultaten</param>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            // Search stops at the first field that matches. Each match yields a single result per
            // operation, with ToString as its message.
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                // ZoekObject is cast directly to string, so a search object of another type throws
                // InvalidCastException here.
                string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                DhReEval Uitdrukking = new DhReEval();
                // The three plain names are compared as variable names. The four expressions are
                // searched through the evaluator, because a variable can appear anywhere inside an
                // expression text.
                bool Gevonden = (DhBasisVariabelen.Compare(ZoekVariabele, mDhgIn) == 0);
                if (Gevonden == false)
                {
                    Gevonden = (DhBasisVariabelen.Compare(ZoekVariabele, mDhgAbstract) == 0);
                }
                if (Gevonden == false)
                {
                    Uitdrukking.Expressie = mCadCode;
                    Gevonden = Uitdrukking.ZoekVariabele(ZoekVariabele);
                }
                if (Gevonden == false)
                {
                    Uitdrukking.Expressie = mObjectNaam;
                    Gevonden = Uitdrukking.ZoekVariabele(ZoekVariabele);
                }
                if (Gevonden == false)
                {
                    Uitdrukking.Expressie = mVerzamelbladMaken;
                    Gevonden = Uitdrukking.ZoekVariabele(ZoekVariabele);
                }
                if (Gevonden == false)
                {
                    Uitdrukking.Expressie = mFixeren;
                    Gevonden = Uitdrukking.ZoekVariabele(ZoekVariabele);
                }
                if (Gevonden == false)
                {
                    Gevonden = (DhBasisVariabelen.Compare(ZoekVariabele, mDhgUit) == 0);
                }

                // Example: a variable used in both CadCode and DhgUit still produces one result,
                // because the search stops at CadCode.
                if (Gevonden == true)
                {
                    DhResultaat resultaat = new DhResultaat();
                    resultaat.Object = this;
                    resultaat.Melding = ToString();
                    Resultaten.Add(resultaat);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                // Both the search object and the replacement object are cast to string, as in the
                // search branch.
                string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                string VervangVariabele = (string)ZoekenVervangenInfo.VervangObject;
                bool Gevonden = false;
                DhReEval Uitdrukking = new DhReEval();

                // Replacing checks every field on its own, so one variable can be renamed in
                // several fields in one pass. Names are compared with DhBasisVariabelen.Compare,
                // not plain string equality.
                if (DhBasisVariabelen.Compare(ZoekVariabele, mDhgIn) == 0)
                {
                    mDhgIn = VervangVariabele;
                    Gevonden = true;
                }
                if (DhBasisVariabelen.Compare(ZoekVariabele, mDhgAbstract) == 0)
                {
                    mDhgAbstract = VervangVariabele;
                    Gevonden = true;
                }

                // The evaluator is pointed at each expression in turn. When VervangVariabele
                // reports a change, the rewritten text is read back from Expressie and stored in
                // the field.
                Uitdrukking.Expressie = mCadCode;
                if (Uitdrukking.VervangVariabele(ZoekVariabele, VervangVariabele) == true)
                {
                    mCadCode = Uitdrukking.Expressie;
                    Gevonden = true;
                }

                Uitdrukking.Expressie = mObjectNaam;
                if (Uitdrukking.VervangVariabele(ZoekVariabele, VervangVariabele) == true)
                {
                    mObjectNaam = Uitdrukking.Expressie;
                    Gevonden = true;
                }

                Uitdrukking.Expressie = mVerzamelbladMaken;
                if (Uitdrukking.VervangVariabele(ZoekVariabele, VervangVariabele) == true)
                {
                    mVerzamelbladMaken = Uitdrukking.Expressie;
                    Gevonden = true;
                }

                Uitdrukking.Expressie = mFixeren;
                if (Uitdrukking.VervangVariabele(ZoekVariabele, VervangVariabele) == true)
                {
                    mFixeren = Uitdrukking.Expressie;
                    Gevonden = true;
                }

                if (DhBasisVariabelen.Compare(ZoekVariabele, mDhgUit) == 0)
                {
                    mDhgUit = VervangVariabele;
                    Gevonden = true;
                }

                // Example: renaming G1 when DhgIn is G1 and CadCode mentions G1 changes both
                // fields but adds one result. Its message is built after the renames, so ToString
                // already shows the new name for DhgIn.
                if (Gevonden == true)
                {
                    DhResultaat resultaat = new DhResultaat();
                    resultaat.Object = this;
                    resultaat.Melding = ToString();
                    Resultaten.Add(resultaat);
                }
            }

            // The base class always gets its turn, for both searching and replacing.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }
        #endregion
    }
}
