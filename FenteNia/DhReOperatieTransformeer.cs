/*
 * Defines a recipe operation that mirrors, rotates and then moves the value of one named recipe
 * variable. Every setting is kept as a string: the variable name, a mirror-plane code, an axis
 * letter, and angle and translation expressions. DhReEval evaluates those expressions against the
 * recipe variables only when VoerUit runs. Controleer applies the same rules ahead of time and
 * collects every problem rather than stopping at the first. The operation round-trips through
 * binary, XML and a line-based text form, and each writer has a matching reader whose field order
 * and version must stay in step with it.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using LorsaLin;
using DhGeometrie;
using DhDaken;
using DhObject;
using DhDocument;
using DhAfbeeldstijl;
using TorleVel;
using DhAlfaGeometrie;
using IFenteNia;

namespace FenteNia
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM clients reach
    /// this object only through the interfaces it implements, such as IDhReOperatieTransformeer.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieTransformeer:DhReOperatie, IDhReOperatieTransformeer
    {
        /// <summary>
        /// XmlWrite uses this as the element name, and XmlRead passes it as context to each DhXml
        /// read call, so both sides must keep using the same value.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieTransformeer";

        // Attributen van een DhReOperatieTransformeer
        private string mTeTransformeren;
        /// <summary>
        /// Mirror-plane code; VoerUit and Controleer accept only "X", "XZ", "Y", "YZ" or "XY", and
        /// the empty string means no mirroring.
        /// </summary>
        private string mSpiegelVlak;
        /// <summary>
        /// Angle expression, evaluated at run time and then passed through
        /// DhGeRichting.GradNaarRad; it must be set together with mRotatieAs, since one without the
        /// other fails both VoerUit and Controleer.
        /// </summary>
        private string mRotatieHoek;
        /// <summary>
        /// Axis letter "X", "Y" or "Z" (case-sensitive), or empty for no rotation.
        /// </summary>
        private string mRotatieAs;
        /// <summary>
        /// The three translation fields each hold an expression for one axis; an empty one leaves
        /// that coordinate as a new DhGePunt has it.
        /// </summary>
        private string mXVerplaatsing;
        private string mYVerplaatsing;
        private string mZVerplaatsing;

        #region IDhReOperatieTransformeer Members

        /// <summary>
        /// Maakt een willekeurige DhReOperatieTransformeer aan
        /// </summary>
        public DhReOperatieTransformeer() 
        {
            // Every field starts as the empty string because all methods treat "" as not set:
            // VoerUit, Controleer and the text Write skip a part only when its field equals "",
            // and a null would count as set.
            mTeTransformeren = "";
            mSpiegelVlak = "";
            mRotatieHoek = "";
            mRotatieAs = "";
            mXVerplaatsing = "";
            mYVerplaatsing = "";
            mZVerplaatsing = "";
        }

        /// <summary>
        /// Maakt een willekeurige DhReOperatieTransformeer aan
        /// </summary>
        public DhReOperatieTransformeer(Guid ObjectId) :
            base(ObjectId) 
        {
            // Same empty defaults as the parameterless constructor; only the object id goes to the
            // base.
            mTeTransformeren = "";
            mSpiegelVlak = "";
            mRotatieHoek = "";
            mRotatieAs = "";
            mXVerplaatsing = "";
            mYVerplaatsing = "";
            mZVerplaatsing = "";
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="Object"></param>
        public DhReOperatieTransformeer(DhReOperatieTransformeer Object)
            : base(Object)
        {
            // Copies the seven strings after base(Object) has copied the base part; strings are
            // immutable, so the two objects share no mutable state through these fields.
            mTeTransformeren = Object.mTeTransformeren;
            mSpiegelVlak = Object.mSpiegelVlak;
            mRotatieHoek = Object.mRotatieHoek;
            mRotatieAs = Object.mRotatieAs;
            mXVerplaatsing = Object.mXVerplaatsing;
            mYVerplaatsing = Object.mYVerplaatsing;
            mZVerplaatsing = Object.mZVerplaatsing;
        }

        /// <summary>
        /// Within this class only ContextCopy calls this constructor. It uses base.ContextReplace
        /// explicitly because this class's own ContextReplace throws for any argument that is not a
        /// DhReOperatieTransformeer.
        /// </summary>
        private DhReOperatieTransformeer(DhReOperatie Operatie)
        {
            // ObjectId is set by hand because this constructor chains to the parameterless base
            // constructor, not to one that takes an id.
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            mTeTransformeren = "";
            mSpiegelVlak = "";
            mRotatieHoek = "";
            mRotatieAs = "";
            mXVerplaatsing = "";
            mYVerplaatsing = "";
            mZVerplaatsing = "";
        }

        public DhReOperatieTransformeer(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar):
            base()
        {
            mSpiegelVlak = "";
            mRotatieHoek = "";
            mRotatieAs = "";
            mXVerplaatsing = "";
            mYVerplaatsing = "";
            mZVerplaatsing = "";
            // Drops the first 13 characters, the length of "Transformeer " (12 letters plus a
            // space) that ToString puts in front of the name, so "Transformeer Kozijn" leaves
            // "Kozijn". The list element is changed in place, so the caller sees the stripped
            // line, and a first line shorter than 13 characters makes Substring throw.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(13);
            // The variable name comes from Lezer.MaakVolledigeString over the stripped list; the
            // other six settings stay empty here and are set from text only by ReadText.
            mTeTransformeren = Lezer.MaakVolledigeString(VoorCommentaar);
        }

        #endregion

        #region IDhReOperatie Members
        
        /// <summary>
        /// Operatienaam
        /// </summary>
        public override String Naam
        {
            // The name is fixed text; as an override the property keeps a setter, but that setter
            // always throws DhException.
            get { return "Transformeer"; }
            set { throw new DhException("Operatie naam kun je niet veranderen"); }
        }

        /// <summary>
        /// Omschrijving van de werking van deze operatie
        /// </summary>
        public override String HelpTekst
        {
            get
            {
                return
@"Voert een transformatie uit: Alle elementen worden getransformeerd als geheel.
Het object wordt eerst gespiegeld, dan geroteerd en vervolgens verplaatst.
Ook rekpunten e.d. worden meeverplaatst dus later parametriseren is geen probleem. Nogmaals transformeren kan ook.";
            }
        }

        #endregion

        #region IDhReOperatieTransformeer Members

        /// <summary>
        /// De variabele die getransformeerd moet worden
        /// </summary>
        public string TeTransformeren
        {
            get { return mTeTransformeren; }
            set { mTeTransformeren = value; }
        }

        /// <summary>
        /// O of de operatie al dan niet een spiegeling uitvoert en er tegengelegt vlak wordt gebruikt.
        /// </summary>
        public string SpiegelVlak
        {
            get { return mSpiegelVlak; }
            set { mSpiegelVlak = value; }
        }

        /// <summary>
        /// De as om te roteren X, Y of Z
        /// </summary>
        public string RotatieAs
        {
            get { return mRotatieAs; }
            set { mRotatieAs = value; }
        }

        /// <summary>
        /// De hoek van de rotatie-as
        /// </summary>
        public string RotatieHoek
        {
            get { return mRotatieHoek; }
            set { mRotatieHoek = value; }
        }

        /// <summary>
        /// De verplaatsing langs de X-as
        /// </summary>
        public string XVerplaatsing
        {
            get { return mXVerplaatsing; }
            set { mXVerplaatsing = value; }
        }

        /// <summary>
        /// De verplaatsing langs de Y-as
        /// </summary>
        public string YVerplaatsing
        {
            get { return mYVerplaatsing; }
            set { mYVerplaatsing = value; }
        }

        /// <summary>
        /// De verplaatsing langs de Z-as
        /// </summary>
        public string ZVerplaatsing
        {
            get { return mZVerplaatsing; }
            set { mZVerplaatsing = value; }
        }
        #endregion

        /// <summary>
        /// For another DhReOperatieTransformeer, the seven settings and base context must first
        /// match through ContextEquals; for any other type, base.Equals alone decides. The type
        /// test is needed because ContextEquals throws for other types.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            if (obj is DhReOperatieTransformeer)
            {
                if (!ContextEquals(obj))
                    return false;
            }
            return base.Equals(obj);
        }

        public override IDhBasisObject Copy()
        {
            // Goes through the copy constructor, which copies the base part through base(Object)
            // and then the seven settings.
            return new DhReOperatieTransformeer(this);
        }

        /// <summary>
        /// Maakt een kopie met alleen echte objectgegevens en geen pointers
        /// </summary>
        /// <returns></returns>
        public override IDhBasisObject ContextCopy()
        {
            // base.ContextCopy() is cast with as to DhReOperatie and handed to the private
            // constructor, which takes over its ObjectId and base context; the seven settings are
            // then copied field by field.
            DhReOperatieTransformeer cop = new DhReOperatieTransformeer(base.ContextCopy() as DhReOperatie);
            cop.mTeTransformeren = mTeTransformeren;
            cop.mSpiegelVlak = mSpiegelVlak;
            cop.mRotatieHoek = mRotatieHoek;
            cop.mRotatieAs = mRotatieAs;
            cop.mXVerplaatsing = mXVerplaatsing;
            cop.mYVerplaatsing = mYVerplaatsing;
            cop.mZVerplaatsing = mZVerplaatsing;
            return cop;
        }

        /// <summary>
        ///  Gelijkheid alleen van objectgegevens
        /// </summary>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Compares the seven settings with ordinary string equality, which is ordinal and
            // case-sensitive, so "x" and "X" differ. It returns false at the first difference and
            // consults the base context only when all seven match; any other argument type throws
            // instead of returning false.
            if (Obj is DhReOperatieTransformeer) 
            {
                DhReOperatieTransformeer teVergelijken = Obj as DhReOperatieTransformeer;
                if (mTeTransformeren != teVergelijken.mTeTransformeren)
                    return false;

                if (mSpiegelVlak != teVergelijken.mSpiegelVlak)
                    return false;

                if (mRotatieHoek != teVergelijken.mRotatieHoek)
                    return false;

                if (mRotatieAs != teVergelijken.mRotatieAs)
                    return false;

                if (mXVerplaatsing != teVergelijken.mXVerplaatsing)
                    return false;

                if (mYVerplaatsing != teVergelijken.mYVerplaatsing)
                    return false;

                if (mZVerplaatsing != teVergelijken.mZVerplaatsing)
                    return false;
                return base.ContextEquals(Obj);
            }
            throw new DhException("Illegale aanroep van DhReOperatieTransformeer.ContextEquals");
        }

        /// <summary>
        /// Maakt alleen de object gegevens gelijk aan het andere object
        /// </summary>
        /// <param name="Obj"></param>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            // The type test comes before any assignment, so a wrong argument type throws without
            // changing anything; otherwise the settings are copied first and the base context
            // after them.
            if (Obj is DhReOperatieTransformeer)
            {
                DhReOperatieTransformeer teKopiren = Obj as DhReOperatieTransformeer;
                mTeTransformeren = teKopiren.mTeTransformeren;
                mSpiegelVlak = teKopiren.mSpiegelVlak;
                mRotatieHoek = teKopiren.mRotatieHoek;
                mRotatieAs = teKopiren.mRotatieAs;
                mXVerplaatsing = teKopiren.mXVerplaatsing;
                mYVerplaatsing = teKopiren.mYVerplaatsing;
                mZVerplaatsing = teKopiren.mZVerplaatsing;
                base.ContextReplace(Obj);
            }
            else
                throw new DhException("Illegale aanroep van DhReOperatieTransformeer.ContextReplace");
        }

        /// <summary>
        /// Binair schrijven
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Write(BinaryWriter Bestand)
        {
            // Binary layout is an Int32 version 1, then the seven strings in this order
            // (RotatieHoek before RotatieAs), then the base data. Read consumes them in exactly
            // this order, so a new field has to be added in the same place in both methods along
            // with a version change.
            Int32 versie = 1;
            Bestand.Write(versie);
            Bestand.Write(mTeTransformeren);
            Bestand.Write(mSpiegelVlak);
            Bestand.Write(mRotatieHoek);
            Bestand.Write(mRotatieAs);
            Bestand.Write(mXVerplaatsing);
            Bestand.Write(mYVerplaatsing);
            Bestand.Write(mZVerplaatsing);
            base.Write(Bestand);
        }

        /// <summary>
        /// Binair laden
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            Int32 versie = Bestand.ReadInt32();
            // Only version 1 is accepted; 0, 2 or any other value throws before any string is
            // read.
            if (versie < 1 || versie > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieTransformeer");
            // Once the check above has passed, versie is 1, so this block always runs.
            if (versie >= 1)
            {
                mTeTransformeren = Bestand.ReadString();
                mSpiegelVlak = Bestand.ReadString();
                mRotatieHoek = Bestand.ReadString();
                mRotatieAs = Bestand.ReadString();
                mXVerplaatsing = Bestand.ReadString();
                mYVerplaatsing = Bestand.ReadString();
                mZVerplaatsing = Bestand.ReadString();
            }

            // The base data follows the seven strings, matching Write, so it is read last.
            base.Read(Bestand);
        }

        /// <summary>
        /// XML schrijven
        /// </summary>
        /// <param name="ParentNode"></param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The base is written inside this element before the attributes are set; XmlRead reads
            // the base from this element's first child node, so nothing may be added as a child
            // ahead of it.
            XmlElement node = DhXml.XmlCreateElement(ParentNode, DhReOperatieTransformeer.mKlasseNaam);
            DhXml.XmlWriteVersion(node, 1);
            base.XmlWrite(node);
            // Attributes are looked up by name when read, so their order here, with RotatieAs
            // before RotatieHoek unlike the binary form, does not matter.
            DhXml.XmlWriteAttribute(node, "TeTransformeren", mTeTransformeren);
            DhXml.XmlWriteAttribute(node, "SpiegelVlak", mSpiegelVlak);
            DhXml.XmlWriteAttribute(node, "RotatieAs", mRotatieAs);
            DhXml.XmlWriteAttribute(node, "RotatieHoek", mRotatieHoek);
            DhXml.XmlWriteAttribute(node, "XVerplaatsing", mXVerplaatsing);
            DhXml.XmlWriteAttribute(node, "YVerplaatsing", mYVerplaatsing);
            DhXml.XmlWriteAttribute(node, "ZVerplaatsing", mZVerplaatsing);
        }

        /// <summary>
        /// XML lezen
        /// </summary>
        /// <param name="Node"></param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node = DhXml.XmlGetElement(Node);
            UInt32 versie = (UInt32)DhXml.XmlReadVersion(node, 1, DhReOperatieTransformeer.mKlasseNaam);

            // Nothing is read, not even the base, when versie is below 1.
            if (versie >= 1)
            {
                // Counterpart of base.XmlWrite(node) in XmlWrite, which produced the element's
                // first child node.
                base.XmlRead(node.ChildNodes[0]);
                // Each attribute is read by name, with the class name passed along as context for
                // DhXml.
                mTeTransformeren = DhXml.XmlReadString(node, "TeTransformeren", DhReOperatieTransformeer.mKlasseNaam);
                mSpiegelVlak = DhXml.XmlReadString(node, "SpiegelVlak", DhReOperatieTransformeer.mKlasseNaam);
                mRotatieAs = DhXml.XmlReadString(node, "RotatieAs", DhReOperatieTransformeer.mKlasseNaam);
                mRotatieHoek = DhXml.XmlReadString(node, "RotatieHoek", DhReOperatieTransformeer.mKlasseNaam);
                mXVerplaatsing = DhXml.XmlReadString(node, "XVerplaatsing", DhReOperatieTransformeer.mKlasseNaam);
                mYVerplaatsing = DhXml.XmlReadString(node, "YVerplaatsing", DhReOperatieTransformeer.mKlasseNaam);
                mZVerplaatsing = DhXml.XmlReadString(node, "ZVerplaatsing", DhReOperatieTransformeer.mKlasseNaam);
            }
        }

        /// <summary>
        /// Debug informatie naar scherm schrijven
        /// </summary>
        public override void Dump()
        {
            // Console output only: each label is written and followed directly by its value, and
            // then the base dumps its own part.
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieTransformeer");

            Console.Write("Naam van te transformeren variabele");
            Console.WriteLine(mTeTransformeren);

            Console.Write("Spiegelvlak indicatie");
            Console.WriteLine(mSpiegelVlak);

            Console.Write("Rotatie-As indicatie");
            Console.WriteLine(mRotatieAs);

            Console.Write("Rotatie hoek expressie");
            Console.WriteLine(mRotatieHoek);

            Console.Write("X verplaatsing expressie");
            Console.WriteLine(mXVerplaatsing);

            Console.Write("Y verplaatsing expressie");
            Console.WriteLine(mYVerplaatsing);

            Console.Write("Z verplaatsing expressie");
            Console.WriteLine(mZVerplaatsing);

            base.Dump();
        }

        public override void Write(TextWriter Schrijver, Int32 Nivo)
        {
            // Writes the header line, the ToString text, between WriteBegin and WriteEnd, then one
            // line indented one level deeper for each non-empty setting.
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo);
            Schrijver.Write(this.ToString());
            WriteEnd(Schrijver);
            // Each label written here matches a prefix tested in ReadText, and ReadText cuts
            // exactly that many characters, so changing a label means changing its length there
            // too. Empty settings write no line and therefore read back as empty.
            if (mSpiegelVlak != "")
            {
                Schrijver.WriteTabs(Nivo + 1, true);
                Schrijver.WriteLine("Spiegelvlak: " + mSpiegelVlak);
            }
            if (mRotatieHoek != "")
            {
                Schrijver.WriteTabs(Nivo + 1, true);
                Schrijver.Write("Rotatiehoek: ");
                Schrijver.WriteLine(mRotatieHoek);
            }
            if (mRotatieAs != "")
            {
                Schrijver.WriteTabs(Nivo + 1, true);
                Schrijver.WriteLine("Rotatie-as: " + mRotatieAs);
            }
            if (mXVerplaatsing != "")
            {
                Schrijver.WriteTabs(Nivo + 1, true);
                Schrijver.Write("Verplaatsing X: ");
                Schrijver.WriteLine(mXVerplaatsing);
            }
            if (mYVerplaatsing != "")
            {
                Schrijver.WriteTabs(Nivo + 1, true);
                Schrijver.Write("Verplaatsing Y: ");
                Schrijver.WriteLine(mYVerplaatsing);
            }
            if (mZVerplaatsing != "")
            {
                Schrijver.WriteTabs(Nivo + 1, true);
                Schrijver.Write("Verplaatsing Z: ");
                Schrijver.WriteLine(mZVerplaatsing);
            }
        }

        public override DhResultaat ReadText(DhReTekstOperatieLezer Lezer)
        {
            // Handles one text line per call: the first matching prefix sets one field to the rest
            // of the line, so "Rotatiehoek: 45" gives "45". A line with no known prefix changes
            // nothing, and every path returns this same DhResultaat without changing it.
            DhResultaat resultaat = new DhResultaat();
            if (Lezer.Regel.StartsWith("Spiegelvlak: "))
            {
                // 13 is the length of "Spiegelvlak: " (11 letters, a colon and a space);
                // "Rotatiehoek: " below has the same length.
                mSpiegelVlak = Lezer.Regel.Substring(13);
                return resultaat;
            }
            if (Lezer.Regel.StartsWith("Rotatiehoek: "))
            {
                mRotatieHoek = Lezer.Regel.Substring(13);
                return resultaat;
            }
            if (Lezer.Regel.StartsWith("Rotatie-as: "))
            {
                // 12 is the length of "Rotatie-as: ", one less than the angle prefix, so the two
                // cut counts differ.
                mRotatieAs = Lezer.Regel.Substring(12);
                return resultaat;
            }
            if (Lezer.Regel.StartsWith("Verplaatsing X: "))
            {
                // 16 is the length of "Verplaatsing" (12) plus " X" plus ": "; the Y and Z lines
                // have the same length.
                mXVerplaatsing = Lezer.Regel.Substring(16);
                return resultaat;
            }
            if (Lezer.Regel.StartsWith("Verplaatsing Y: "))
            {
                mYVerplaatsing = Lezer.Regel.Substring(16);
                return resultaat;
            }
            if (Lezer.Regel.StartsWith("Verplaatsing Z: "))
            {
                mZVerplaatsing = Lezer.Regel.Substring(16);
                return resultaat;
            }
            return resultaat;
        }

        public override string ToString()
        {
            // Used as the text header and as the message of search results; the text-reading
            // constructor strips exactly the 13-character "Transformeer " prefix, so the two must
            // change together.
            return "Transformeer " + mTeTransformeren;
        }

        /// <summary>
        /// Uitvoeren van de operatie.
        /// </summary>
        /// <returns>Het resultaat.</returns>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // Pushes a trace entry. Every return below, on success or failure, first pops it with
            // the current RuntimeData.Resultaat, so any new exit path must call DhStackTrace.Pop
            // as well.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten,Naam, string.Format("as: {0}, hoek: {1}, spiegelvlak: {2}",
                RotatieAs, RotatieHoek, SpiegelVlak));
            // Two separate failures: a name the variables do not know is caught here when the
            // indexer gives null, and a known variable without a value is caught below when
            // GeefWaarde gives null.
            if (RuntimeData.Variabelen[mTeTransformeren] == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mTeTransformeren + " variabele bestaat niet bij transformatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            object te = RuntimeData.Variabelen.GeefWaarde(mTeTransformeren);
            if (te == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mTeTransformeren + " variabele zonder waarde bij Transformeer operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // Accepted values are those that DhReVariabele.IsGeometrieWaarde accepts, single
            // DhGePunt points, and collections; a collection's elements are checked only later,
            // one point at a time.
            if (!DhReVariabele.IsGeometrieWaarde(te) && !(te is DhGePunt) && !DhReVerzameling.IsVerzameling(te))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mTeTransformeren + " variabele van verkeerd type bij Transformeer operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // Is ok
            object teTransformeren = te; // Het te transformeren object.

            // Transformatie opbouwen
            DhGeTransformatie transformatie = new DhGeTransformatie();
            // Steps are added to the transformation in order: mirror, then rotation, then
            // translation. An empty mirror code adds no step.
            if (mSpiegelVlak != "")
            {
                // Mirror codes are mapped as coded: "X" and "XZ" call SpiegelZ(0.0), "Y" and "YZ"
                // call SpiegelY(0.0), and "XY" calls SpiegelX(0.0). Any other non-empty code fails
                // before the rotation is looked at.
                if (mSpiegelVlak == "X" || mSpiegelVlak == "XZ")
                    transformatie.SpiegelZ(0.0);
                else 
                    if (mSpiegelVlak == "Y" || mSpiegelVlak == "YZ")
                        transformatie.SpiegelY(0.0);
                else
                    if (mSpiegelVlak == "XY")
                        transformatie.SpiegelX(0.0);
                else
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Illegale spiegeling bij Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            // Angle and axis must be given together; either one alone fails here, with a message
            // naming the missing one, before any expression is evaluated.
            if (RotatieHoek == "" && mRotatieAs != "")
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Rotatiehoek vergeten bij Transformeer operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            if (RotatieHoek != "" && mRotatieAs == "")
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Rotatie as vergeten bij Transformeer operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // hoek stays 0 when no angle is given; the pair checks above mean the axis is then
            // empty too, so this 0 never reaches a rotation.
            double hoek = 0;
            if (mRotatieHoek != "")
            {
                // The angle is evaluated against the live recipe variables, so an expression such
                // as "a + 45" can use other variables.
                DhReEval eval = new DhReEval();
                eval.Expressie = mRotatieHoek;
                eval.Variabelen = RuntimeData.Variabelen;
                if (!eval.VoerUit())
                {
                    // On an evaluation failure the evaluator's own result object is reused and a
                    // suffix naming the angle is added, so the original error text stays in front.
                    RuntimeData.Resultaat = eval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij rotatiehoek van Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                bool ok;
                // ok tells whether ObjectToDouble could turn the evaluation outcome into a number;
                // a non-numeric outcome fails here.
                hoek = DhWaarde.ObjectToDouble(eval.Uitkomst, out ok);
                if (!ok)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Rotatie as heeft verkeerde type bij Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                // The evaluated number is passed through GradNaarRad before RoteerX, RoteerY or
                // RoteerZ; for example, "45 + 45" evaluates to 90, and that 90 is what gets
                // converted.
                hoek = DhGeRichting.GradNaarRad(hoek);
            }
            if (mRotatieAs != "")
            {
                // An axis other than "X", "Y" or "Z" stops the operation, and lowercase "x" fails
                // too; the mirror step already built exists only in the local transformatie, so
                // nothing has been applied yet.
                if (mRotatieAs == "X")
                    transformatie.RoteerX(hoek);
                else
                    if (mRotatieAs == "Y")
                        transformatie.RoteerY(hoek);
                else
                    if (mRotatieAs == "Z")
                        transformatie.RoteerZ(hoek);
                else
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Illegale rotatie as bij Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }

            // Each translation component is evaluated like the angle but without unit conversion.
            // An empty expression leaves that coordinate as the new DhGePunt has it, and Verplaats
            // is still added when all three are empty.
            DhGePunt verplaatsing = new DhGePunt();
            if (mXVerplaatsing != "")
            {
                DhReEval eval = new DhReEval();
                eval.Expressie = mXVerplaatsing;
                eval.Variabelen = RuntimeData.Variabelen;
                if (!eval.VoerUit())
                {
                    RuntimeData.Resultaat = eval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij X verplaatsing van Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                bool ok;
                verplaatsing.x = DhWaarde.ObjectToDouble(eval.Uitkomst, out ok);
                if (!ok)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "X Verplaatsing heeft verkeerde type bij Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            if (mYVerplaatsing != "")
            {
                DhReEval eval = new DhReEval();
                eval.Expressie = mYVerplaatsing;
                eval.Variabelen = RuntimeData.Variabelen;
                if (!eval.VoerUit())
                {
                    RuntimeData.Resultaat = eval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij Y verplaatsing van Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                bool ok;
                verplaatsing.y = DhWaarde.ObjectToDouble(eval.Uitkomst, out ok);
                if (!ok)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Y Verplaatsing heeft verkeerde type bij Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            if (mZVerplaatsing != "")
            {
                DhReEval eval = new DhReEval();
                eval.Expressie = mZVerplaatsing;
                eval.Variabelen = RuntimeData.Variabelen;
                if (!eval.VoerUit())
                {
                    RuntimeData.Resultaat = eval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij Z verplaatsing van Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                bool ok;
                verplaatsing.z = DhWaarde.ObjectToDouble(eval.Uitkomst, out ok);
                if (!ok)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Z Verplaatsing heeft verkeerde type bij Transformeer operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            // Only after every setting has been parsed and evaluated is the target touched, so any
            // failure above leaves the variable's value as it was.
            transformatie.Verplaats(verplaatsing); // De laatste transformatie

            // Nu is de transformatie-operatie klaar en wordt nu het object transformeren.
            if (teTransformeren is DhGeElement)
                (teTransformeren as DhGeElement).Transformeer(transformatie);
            else if (teTransformeren is DhGeElementen)
                (teTransformeren as DhGeElementen).Transformeer(transformatie);
            else if (teTransformeren is DhGeGeometrie)
                (teTransformeren as DhGeGeometrie).Transformeer(transformatie);
            else if (teTransformeren is DhAlfaGeometrieContainer)
                (teTransformeren as DhAlfaGeometrieContainer).Transformeer(transformatie);
            else if (teTransformeren is DhGePunt)
            {
                // A single point is passed to transformatie.Transformeer rather than having a
                // method of its own called.
                DhGePunt punt = teTransformeren as DhGePunt;
                transformatie.Transformeer(punt);
            }
            else
            {
                // Any value still left passed IsVerzameling above; it is wrapped and walked from
                // StartIndex up to and including EindIndex.
                DhReVerzameling verzameling = new DhReVerzameling(teTransformeren);
                for (Int32 i = verzameling.StartIndex; i <= verzameling.EindIndex; i++)
                {
                    DhGePunt punt = verzameling[i] as DhGePunt;
                    // A non-point element stops the loop with an error, but elements before it
                    // have already been passed to transformatie.Transformeer, so the collection
                    // can end up only partly transformed.
                    if (punt == null)
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mTeTransformeren + " variabele van verkeerd type bij Transformeer operatie";
                        RuntimeData.Resultaat.Object = this;
                        DhStackTrace.Pop(RuntimeData.Resultaat);
                        return false;
                    }
                    transformatie.Transformeer(punt);
                }
            }
            // The success path pops with whatever RuntimeData.Resultaat already holds; this method
            // sets no result of its own on success.
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }

        /// <summary>
        /// Controleert de geldigheid van deze operatie
        /// </summary>
        /// <param name="Resultaten"></param>
        /// <param name="Variabelen"></param>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Controleer never returns early: each rule adds its own DhResultaat to Resultaten, so
            // one operation can report several problems at once. It only checks that the variable
            // name is known; the type and presence of its value are checked by VoerUit at run
            // time.
            if (!Variabelen.Controleer(mTeTransformeren))
            {
                DhResultaat resultaat = new DhResultaat();
                resultaat.Resultaat = false;
                resultaat.Melding = mTeTransformeren + " variabele bestaat niet bij transformatie";
                resultaat.Object = this;
                Resultaten.Add(resultaat);
            }

            // Controleer de spiegeling
            if (mSpiegelVlak != "" && mSpiegelVlak != "X" && mSpiegelVlak != "XZ" && mSpiegelVlak != "Y" &&
                mSpiegelVlak != "YZ" && mSpiegelVlak != "XY")
            {
                // The condition accepts the same five codes that VoerUit maps to a mirror, so a
                // code added in one place must be added in the other.
                DhResultaat resultaat = new DhResultaat();
                resultaat.Resultaat = false;
                resultaat.Melding = "Illegale spiegeling bij Transformeer operatie";
                resultaat.Object = this;
                Resultaten.Add(resultaat);
            }

            // Controleer de rotatie-hoek
            if (RotatieHoek == "" && mRotatieAs != "")
            {
                // Same pairing rule as in VoerUit: angle and axis are both empty or both set.
                DhResultaat resultaat = new DhResultaat();
                resultaat.Resultaat = false;
                resultaat.Melding = "Rotatiehoek vergeten bij Transformeer operatie";
                resultaat.Object = this;
                Resultaten.Add(resultaat);
            }
            if (RotatieHoek != "" && mRotatieAs == "")
            {
                DhResultaat resultaat = new DhResultaat();
                resultaat.Resultaat = false;
                resultaat.Melding = "Rotatie as vergeten bij Transformeer operatie";
                resultaat.Object = this;
                Resultaten.Add(resultaat);
            }
            if (mRotatieHoek != "")
            {
                DhReEval eval = new DhReEval();
                eval.Expressie = mRotatieHoek;
                eval.Variabelen = Variabelen;
                // Uses eval.Controleer, not eval.VoerUit; on failure the evaluator's result gets a
                // suffix naming the angle and is added to Resultaten.
                if (!eval.Controleer())
                {
                    DhResultaat resultaat = eval.Resultaat;
                    resultaat.Melding = resultaat.Melding + " in rotatiehoek van Transformeer operatie";
                    resultaat.Object = this;
                    Resultaten.Add(resultaat);
                }
            }

            // Controleer de rotatie-as
            if (mRotatieAs != "" && mRotatieAs != "X" && mRotatieAs != "Y" && mRotatieAs != "Z")
            {
                // Axis letters are compared case-sensitively here, as in VoerUit.
                DhResultaat resultaat = new DhResultaat();
                resultaat.Resultaat = false;
                resultaat.Melding = "Illegale rotatie-as bij Transformeer operatie";
                resultaat.Object = this;
                Resultaten.Add(resultaat);
            }

            // Controleer de verplaatsing
            if (mXVerplaatsing != "")
            {
                // The translation expressions are checked one by one like the angle, and each
                // failure adds its own result.
                DhReEval eval = new DhReEval();
                eval.Expressie = mXVerplaatsing;
                eval.Variabelen = Variabelen;
                if (!eval.Controleer())
                {
                    DhResultaat resultaat = eval.Resultaat;
                    resultaat.Melding = resultaat.Melding + " bij X Verplaatsing van Transformeer operatie";
                    resultaat.Object = this;
                    Resultaten.Add(resultaat);
                }
            }
            if (mYVerplaatsing != "")
            {
                DhReEval eval = new DhReEval();
                eval.Expressie = mYVerplaatsing;
                eval.Variabelen = Variabelen;
                if (!eval.Controleer())
                {
                    DhResultaat resultaat = eval.Resultaat;
                    resultaat.Melding = resultaat.Melding + " bij Y Verplaatsing van Transformeer operatie";
                    resultaat.Object = this;
                    Resultaten.Add(resultaat);
                }
            }
            if (mZVerplaatsing != "")
            {
                DhReEval eval = new DhReEval();
                eval.Expressie = mZVerplaatsing;
                eval.Variabelen = Variabelen;
                if (!eval.Controleer())
                {
                    DhResultaat resultaat = eval.Resultaat;
                    resultaat.Melding = resultaat.Melding + " bij Z Verplaatsing van Transformeer operatie";
                    resultaat.Object = this;
                    Resultaten.Add(resultaat);
                }
            }
        }

        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            // Search matches either on the variable name, through DhBasisVariabelen.Compare, or
            // inside one of the four expressions, and stops at the first hit, adding one result
            // for this operation. The mirror code and axis letter are not searched.
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                string zoek = (string)ZoekenVervangenInfo.ZoekObject;
                DhReEval eval = new DhReEval();
                // A Compare result of 0 counts as the same name; its exact comparison rules belong
                // to DhBasisVariabelen.
                bool gevonden = (DhBasisVariabelen.Compare(zoek, mTeTransformeren) == 0);
                if (!gevonden)
                {
                    eval.Expressie = mRotatieHoek;
                    gevonden = eval.ZoekVariabele(zoek);
                }
                if (!gevonden)
                {
                    eval.Expressie = mXVerplaatsing;
                    gevonden = eval.ZoekVariabele(zoek);
                }
                if (!gevonden)
                {
                    eval.Expressie = mYVerplaatsing;
                    gevonden = eval.ZoekVariabele(zoek);
                }
                if (!gevonden)
                {
                    eval.Expressie = mZVerplaatsing;
                    gevonden = eval.ZoekVariabele(zoek);
                }
                if (gevonden)
                {
                    DhResultaat resultaat = new DhResultaat();
                    resultaat.Object = this;
                    resultaat.Melding = this.ToString();
                    Resultaten.Add(resultaat);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                // Unlike the search, replace visits every place, so all occurrences are replaced,
                // yet only one result is added when anything changed.
                string zoek = (string)ZoekenVervangenInfo.ZoekObject;
                string vervang = (string)ZoekenVervangenInfo.VervangObject;
                bool gevonden = false;
                if (DhBasisVariabelen.Compare(zoek, mTeTransformeren) == 0)
                {
                    mTeTransformeren = vervang;
                    gevonden = true;
                }
                // One evaluator is reused: Expressie is set before each VervangVariabele call and
                // read back only when that call reports a change, so fields without the name keep
                // their text.
                DhReEval eval = new DhReEval();
                eval.Expressie = mRotatieHoek;
                if (eval.VervangVariabele(zoek, vervang))
                {
                    mRotatieHoek = eval.Expressie;
                    gevonden = true;
                }
                eval.Expressie = mXVerplaatsing;
                if (eval.VervangVariabele(zoek, vervang))
                {
                    mXVerplaatsing = eval.Expressie;
                    gevonden = true;
                }
                eval.Expressie = mYVerplaatsing;
                if (eval.VervangVariabele(zoek, vervang))
                {
                    mYVerplaatsing = eval.Expressie;
                    gevonden = true;
                }
                eval.Expressie = mZVerplaatsing;
                if (eval.VervangVariabele(zoek, vervang))
                {
                    mZVerplaatsing = eval.Expressie;
                    gevonden = true;
                }

                if (gevonden)
                {
                    DhResultaat resultaat = new DhResultaat();
                    resultaat.Object = this;
                    resultaat.Melding = this.ToString();
                    Resultaten.Add(resultaat);
                }
            }
            // The base class gets the same request afterwards, whether for search, for replace, or
            // for any other action that this override does not handle.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }
    }
}
