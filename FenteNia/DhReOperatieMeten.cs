/*
 * Defines the recipe operation "Meten". It reads one input variable holding geometry, evaluates up
 * to three expressions (cad code, marking and a nesting flag) and passes them to
 * MarkeringImplementatie.ZoekMarkeringen. The five parts of the result (directions, start points,
 * other points, segment types and mirrorings) go into output variables named by the remaining
 * fields. All nine settings are plain strings: some are variable names and some are expression
 * texts. The parsing constructor reads the same text layout that Write(TextWriter) produces, so
 * the text form round-trips. Binary and XML storage are versioned up to 3, and older data without
 * the later fields loads with those fields empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.IO;
using System.Xml;

using DhGeometrie;

using LorsaLin;

namespace FenteNia
{
    /// <summary>
    /// With ClassInterfaceType.None, COM interop generates no class interface for this type, so COM
    /// callers reach it only through the interfaces it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieMeten : DhReOperatie
    {
        #region private constanten

        /// <summary>
        /// Used as the XML element name in XmlWrite and passed to every DhXml read helper in
        /// XmlRead, so renaming it changes the stored XML format.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieMeten";

        #endregion

        #region private velden

        /// <summary>
        /// Name of the variable that holds the input. VoerUit requires that variable to exist and
        /// to hold a DhGeGeometrie or DhGeElementen; otherwise the run fails.
        /// </summary>
        private string mDhgIn;
        /// <summary>
        /// Expression text, not a value. When non-empty it is evaluated at run time and must yield
        /// a String. When empty, ZoekMarkeringen receives an empty cad code.
        /// </summary>
        private string mCadCode;
        /// <summary>
        /// Expression text for the marking, written after "met markering" in the text form. It is
        /// evaluated like the cad code and must also yield a String.
        /// </summary>
        private string mMarkering;
        /// <summary>
        /// Expression text that must evaluate to a Boolean. When empty, the nesting flag passed to
        /// ZoekMarkeringen is false.
        /// </summary>
        private string mKijkOokInNesting;
        /// <summary>
        /// Name of the output variable for the directions part of the result. VoerUit writes it
        /// only when the name resolves to an existing variable.
        /// </summary>
        private string mRichtingen;
        /// <summary>
        /// Name of the output variable for the start points. It appears as "StartPunten" (capital
        /// P) in the text form.
        /// </summary>
        private string mStartpunten;
        /// <summary>
        /// Name of the output variable for the other points found by the measurement.
        /// </summary>
        private string mOverigePunten;
        /// <summary>
        /// Output variable name introduced with storage version 2. Older binary or XML data, and
        /// older text without "; SegmentTypes: ", leave it empty.
        /// </summary>
        private string mSegmentTypes;
        /// <summary>
        /// Output variable name introduced with storage version 3. Data written with version 1 or 2
        /// loads with this field set to "".
        /// </summary>
        private string mSpiegelingen;

        #endregion

        #region construeren, kopieren en destrueren


        /// <summary>
        /// Starts every field as "" rather than null, so the string comparisons, the
        /// BinaryWriter.Write calls and the expression handling never meet a null field.
        /// </summary>
        public DhReOperatieMeten()
        {
            DhgIn = "";
            CadCode = "";
            Markering = "";
            KijkOokInNesting = "";
            Richtingen = "";
            Startpunten = "";
            OverigePunten = "";
            SegmentTypes = "";
            Spiegelingen = "";
        }

        /// <summary>
        /// Same empty defaults as the parameterless constructor, with the given ObjectId passed to
        /// the base.
        /// </summary>
        public DhReOperatieMeten(Guid ObjectId) : base(ObjectId)
        {
            DhgIn = "";
            CadCode = "";
            Markering = "";
            KijkOokInNesting = "";
            Richtingen = "";
            Startpunten = "";
            OverigePunten = "";
            SegmentTypes = "";
            Spiegelingen = "";
        }

        /// <summary>
        /// Copies all nine settings from another Meten operation. The strings are immutable, so
        /// sharing the references between the two objects is harmless.
        /// </summary>
        public DhReOperatieMeten(DhReOperatieMeten Object) : base(Object)
        {
            DhgIn = Object.DhgIn;
            CadCode = Object.CadCode;
            Markering = Object.Markering;
            KijkOokInNesting = Object.KijkOokInNesting;
            Richtingen = Object.Richtingen;
            Startpunten = Object.Startpunten;
            OverigePunten = Object.OverigePunten;
            SegmentTypes = Object.SegmentTypes;
            Spiegelingen = Object.Spiegelingen;
        }

        /// <summary>
        /// Used only by ContextCopy. It takes the ObjectId and base context from a base-level copy
        /// and resets the Meten fields, which ContextCopy then overwrites.
        /// </summary>
        private DhReOperatieMeten(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            DhgIn = "";
            CadCode = "";
            Markering = "";
            KijkOokInNesting = "";
            Richtingen = "";
            Startpunten = "";
            OverigePunten = "";
            SegmentTypes = "";
            Spiegelingen = "";
        }

        /// <summary>
        /// Parses the text form "Meet &lt;cad&gt; [met markering &lt;mark&gt;] in &lt;var&gt;;
        /// KijkOokInNesting: ..; Richtingen: ..; StartPunten: ..; OverigePunten: ..[; SegmentTypes:
        /// ..[; Spiegelingen: ..]]". Each keyword is searched only in the remainder after the
        /// previous one, so the order is fixed. The fields are set to "" first, so an early return
        /// on a malformed line leaves the fields parsed so far filled and the rest empty.
        /// </summary>
        public DhReOperatieMeten(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            DhgIn = "";
            CadCode = "";
            Markering = "";
            KijkOokInNesting = "";
            Richtingen = "";
            Startpunten = "";
            OverigePunten = "";
            SegmentTypes = "";
            Spiegelingen = "";

            // Drops the first five characters of the first line, the length of the "Meet " prefix
            // that ToString writes. Any text that reaches this constructor must therefore start
            // with that prefix.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(5);
            // " in " separates the measured part (cad code and optional marking) from the input
            // variable and the settings that follow it. Without it the line is rejected through
            // MaakFoutmelding.
            int aInindex = Lezer.ZoekKeyword(VoorCommentaar, " in ");
            if (aInindex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Meten operatie");
                return;
            }
            List<string> aEerstestuk = new List<string>();
            List<string> aTweedestuk = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, aInindex, " in ", aEerstestuk, aTweedestuk);
            // The marking clause is optional. Without " met markering ", the whole first part
            // becomes the cad code expression and the marking stays "".
            int aMetIndex = Lezer.ZoekKeyword(aEerstestuk, " met markering ");
            if (aMetIndex < 0)
            {
                mCadCode = Lezer.MaakVolledigeString(aEerstestuk);
            }
            else
            {
                List<string> aLinks = new List<string>();
                List<string> aRechts = new List<string>();
                Lezer.SplitsOpKeyword(aEerstestuk, aMetIndex, " met markering ", aLinks, aRechts);
                mCadCode = Lezer.MaakVolledigeString(aLinks);
                mMarkering = Lezer.MaakVolledigeString(aRechts);
            }

            // The nesting keyword is required. Everything before it in the second part is the
            // input variable name.
            int aNestingIndex = Lezer.ZoekKeyword(aTweedestuk, "; KijkOokInNesting: ");
            if (aNestingIndex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Meten operatie");
                return;
            }

            List<string> aLinks2 = new List<string>();
            List<string> aRechts2 = new List<string>();
            Lezer.SplitsOpKeyword(aTweedestuk, aNestingIndex, "; KijkOokInNesting: ", aLinks2, aRechts2);
            mDhgIn = Lezer.MaakVolledigeString(aLinks2);

            // Each mandatory split stores the text to the left of the new keyword in the field
            // named by the previous keyword. Here the left part becomes KijkOokInNesting, and the
            // right part carries the remaining settings.
            int aRichtingenIndex = Lezer.ZoekKeyword(aRechts2, "; Richtingen: ");
            if (aRichtingenIndex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Meten operatie");
                return;
            }

            List<string> aLinks3 = new List<string>();
            List<string> aRechts3 = new List<string>();
            Lezer.SplitsOpKeyword(aRechts2, aRichtingenIndex, "; Richtingen: ", aLinks3, aRechts3);
            mKijkOokInNesting = Lezer.MaakVolledigeString(aLinks3);

            // Same pattern for the next keyword: the text before "; StartPunten: " is the
            // Richtingen variable name.
            int aStartpuntenIndex = Lezer.ZoekKeyword(aRechts3, "; StartPunten: ");
            if (aStartpuntenIndex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Meten operatie");
                return;
            }

            List<string> aLinks4 = new List<string>();
            List<string> aRechts4 = new List<string>();
            Lezer.SplitsOpKeyword(aRechts3, aStartpuntenIndex, "; StartPunten: ", aLinks4, aRechts4);
            mRichtingen = Lezer.MaakVolledigeString(aLinks4);

            // "; OverigePunten: " is the last mandatory keyword. The text before it is the start
            // points variable.
            int aOverigeIndex = Lezer.ZoekKeyword(aRechts4, "; OverigePunten: ");
            if (aOverigeIndex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Meten operatie");
                return;
            }

            List<string> aLinks5 = new List<string>();
            List<string> aRechts5 = new List<string>();
            Lezer.SplitsOpKeyword(aRechts4, aOverigeIndex, "; OverigePunten: ", aLinks5, aRechts5);
            mStartpunten = Lezer.MaakVolledigeString(aLinks5);

            // From here on the keywords are optional, so text written before segment types or
            // mirrorings existed still parses.
            int aSegmentTypesIndex = Lezer.ZoekKeyword(aRechts5, "; SegmentTypes: ");
            List<string> aLinks6 = new List<string>();
            List<string> aRechts6 = new List<string>();
            // Without SegmentTypes, all remaining text is the OverigePunten name. aRechts6 is left
            // as an empty list, and the Spiegelingen step below then runs on that empty list.
            if (aSegmentTypesIndex < 0)
            {
                // backwards compatible
                mOverigePunten = Lezer.MaakVolledigeString(aRechts5);
                mSegmentTypes = "";
                mSpiegelingen = "";
            }
            else
            {
                Lezer.SplitsOpKeyword(aRechts5, aSegmentTypesIndex, "; SegmentTypes: ", aLinks6, aRechts6);
                mOverigePunten = Lezer.MaakVolledigeString(aLinks6);
            }

            // Splits off the optional mirrorings. When the keyword is missing, whatever remains
            // after SegmentTypes becomes the segment types variable name.
            int aSpiegelingenIndex = Lezer.ZoekKeyword(aRechts6, "; Spiegelingen: ");
            if (aSpiegelingenIndex < 0)
            {
                // backwards compatible (only segment types or neither)
                mSegmentTypes = Lezer.MaakVolledigeString(aRechts6);
                mSpiegelingen = "";
            }
            else
            {
                List<string> aLinks7 = new List<string>();
                List<string> aRechts7 = new List<string>();
                Lezer.SplitsOpKeyword(aRechts6, aSpiegelingenIndex, "; Spiegelingen: ", aLinks7, aRechts7);
                mSegmentTypes = Lezer.MaakVolledigeString(aLinks7);
                mSpiegelingen = Lezer.MaakVolledigeString(aRechts7);
            }
        }

        #endregion


        #region public eigenschappen

        /// <summary>
        /// The fixed name also serves as the label pushed onto DhStackTrace in VoerUit. Setting it
        /// always throws a DhException.
        /// </summary>
        public override string Naam
        {
            get { return "Meten"; }
            set
            {
                throw new DhException("Operatie naam kun je niet veranderen");
            }
        }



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




        public string Markering
        {
            get
            {
                return mMarkering;
            }
            set
            {
                mMarkering = value;
            }
        }




        public string KijkOokInNesting
        {
            get
            {
                return mKijkOokInNesting;
            }
            set
            {
                mKijkOokInNesting = value;
            }
        }




        public string Richtingen
        {
            get
            {
                return mRichtingen;
            }
            set
            {
                mRichtingen = value;
            }
        }




        public string Startpunten
        {
            get
            {
                return mStartpunten;
            }
            set
            {
                mStartpunten = value;
            }
        }




        public string OverigePunten
        {
            get
            {
                return mOverigePunten;
            }
            set
            {
                mOverigePunten = value;
            }
        }




        public string SegmentTypes
        {
            get
            {
                return mSegmentTypes;
            }
            set
            {
                mSegmentTypes = value;
            }
        }




        public string Spiegelingen
        {
            get
            {
                return mSpiegelingen;
            }
            set
            {
                mSpiegelingen = value;
            }
        }




        public override string HelpTekst
        {
            get
            {
                return "DhReOperatieMeten meet de richting en punten van een geometrisch element.";
            }
        }

        #endregion


        #region public operaties

        /// <summary>
        /// For another Meten operation, returns true only if base.Equals holds and all nine fields
        /// match under string ==, which is ordinal and case-sensitive. For any other type, the
        /// decision is left to base.Equals.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            if (obj is DhReOperatieMeten)
            {
                if (!base.Equals(obj))
                    return false;
                else
                {
                    DhReOperatieMeten aObject = obj as DhReOperatieMeten;
                    if (aObject.mDhgIn != mDhgIn)
                        return false;
                    if (aObject.mCadCode != mCadCode)
                        return false;
                    if (aObject.mMarkering != mMarkering)
                        return false;
                    if (aObject.mKijkOokInNesting != mKijkOokInNesting)
                        return false;
                    if (aObject.mRichtingen != mRichtingen)
                        return false;
                    if (aObject.mStartpunten != mStartpunten)
                        return false;
                    if (aObject.mOverigePunten != mOverigePunten)
                        return false;
                    if (aObject.mSegmentTypes != mSegmentTypes)
                        return false;
                    if (aObject.mSpiegelingen != mSpiegelingen)
                        return false;

                    return true;
                }
            }
            else
                return base.Equals(obj);
        }

        /// <summary>
        /// Full copy through the copy constructor, including the base part that constructor
        /// receives.
        /// </summary>
        public override IDhBasisObject Copy()
        {
            return new DhReOperatieMeten(this);
        }

        /// <summary>
        /// Compares the nine fields first and only then asks the base. Unlike Equals, it throws a
        /// DhException when given an object that is not a DhReOperatieMeten, so callers must only
        /// compare like with like.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieMeten)
            {
                DhReOperatieMeten aObject = Obj as DhReOperatieMeten;
                if (aObject.mDhgIn != mDhgIn)
                    return false;
                if (aObject.mCadCode != mCadCode)
                    return false;
                if (aObject.mMarkering != mMarkering)
                    return false;
                if (aObject.mKijkOokInNesting != mKijkOokInNesting)
                    return false;
                if (aObject.mRichtingen != mRichtingen)
                    return false;
                if (aObject.mStartpunten != mStartpunten)
                    return false;
                if (aObject.mOverigePunten != mOverigePunten)
                    return false;
                if (aObject.mSegmentTypes != mSegmentTypes)
                    return false;
                if (aObject.mSpiegelingen != mSpiegelingen)
                    return false;

                return base.ContextEquals(Obj);
            }
            else
                throw new DhException("Illegale aanroep van DhReOperatieMeten.ContextEquals");
        }

        /// <summary>
        /// Requires base.ContextCopy to return a DhReOperatie, because the private constructor
        /// reads its ObjectId directly. The Meten fields are then copied on top of the empty
        /// defaults that constructor sets.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhReOperatieMeten aResult = new DhReOperatieMeten(base.ContextCopy() as DhReOperatie);
            aResult.mDhgIn = mDhgIn;
            aResult.mCadCode = mCadCode;
            aResult.mMarkering = mMarkering;
            aResult.mKijkOokInNesting = mKijkOokInNesting;
            aResult.mRichtingen = mRichtingen;
            aResult.mStartpunten = mStartpunten;
            aResult.mOverigePunten = mOverigePunten;
            aResult.mSegmentTypes = mSegmentTypes;
            aResult.mSpiegelingen = mSpiegelingen;
            return aResult;
        }

        /// <summary>
        /// Takes all nine fields from the other object before passing it to the base. Like
        /// ContextEquals, it throws for any other type.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieMeten)
            {
                DhReOperatieMeten aObject = Obj as DhReOperatieMeten;
                mDhgIn = aObject.mDhgIn;
                mCadCode = aObject.mCadCode;
                mMarkering = aObject.mMarkering;
                mKijkOokInNesting = aObject.mKijkOokInNesting;
                mRichtingen = aObject.mRichtingen;
                mStartpunten = aObject.mStartpunten;
                mOverigePunten = aObject.mOverigePunten;
                mSegmentTypes = aObject.mSegmentTypes;
                mSpiegelingen = aObject.mSpiegelingen;
                base.ContextReplace(Obj);
            }
            else
                throw new DhException("Illegale aanroep van DhReOperatieMeten.ContextReplace");
        }

        /// <summary>
        /// The version number comes first, then the nine strings in fixed order, then the base
        /// part. Read relies on exactly this order, so a new field must be appended after
        /// mSpiegelingen and the version raised.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int aVersie = 3;
            Bestand.Write(aVersie);
            Bestand.Write(mDhgIn);
            Bestand.Write(mCadCode);
            Bestand.Write(mMarkering);
            Bestand.Write(mKijkOokInNesting);
            Bestand.Write(mRichtingen);
            Bestand.Write(mStartpunten);
            Bestand.Write(mOverigePunten);
            Bestand.Write(mSegmentTypes);
            Bestand.Write(mSpiegelingen);

            base.Write(Bestand);
        }

        /// <summary>
        /// Accepts versions 1 to 3. A version 1 stream holds seven strings and a version 2 stream
        /// eight; the missing fields become "". For example, a version 2 stream reads eight
        /// strings, sets mSpiegelingen to "" and then reads the base part.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int aVersie = Bestand.ReadInt32();
            if (aVersie < 1 || aVersie > 3)
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieMeten");
            // Always true once the range check above has passed; the seven original fields exist
            // in every version.
            if (aVersie >= 1)
            {
                mDhgIn = Bestand.ReadString();
                mCadCode = Bestand.ReadString();
                mMarkering = Bestand.ReadString();
                mKijkOokInNesting = Bestand.ReadString();
                mRichtingen = Bestand.ReadString();
                mStartpunten = Bestand.ReadString();
                mOverigePunten = Bestand.ReadString();
            }
            if (aVersie >= 2)
            {
                mSegmentTypes = Bestand.ReadString();
            }
            else
            {
                mSegmentTypes = "";
            }
            if (aVersie >= 3)
            { 
                mSpiegelingen = Bestand.ReadString();
            }
            else
            {
                mSpiegelingen = "";
            }

            // The base part is read last because Write stores it after the Meten fields.
            base.Read(Bestand);
        }

        /// <summary>
        /// Writes the base first as a child of the new element, then stores all nine fields as
        /// attributes under version 3.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement aElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(aElement, 3);
            base.XmlWrite(aElement);
            DhXml.XmlWriteAttribute(aElement, "DhgIn", mDhgIn);
            DhXml.XmlWriteAttribute(aElement, "CadCode", mCadCode);
            DhXml.XmlWriteAttribute(aElement, "Markering", mMarkering);
            DhXml.XmlWriteAttribute(aElement, "KijkOokInNesting", mKijkOokInNesting);
            DhXml.XmlWriteAttribute(aElement, "Richtingen", mRichtingen);
            DhXml.XmlWriteAttribute(aElement, "Startpunten", mStartpunten);
            DhXml.XmlWriteAttribute(aElement, "OverigePunten", mOverigePunten);
            DhXml.XmlWriteAttribute(aElement, "SegmentTypes", mSegmentTypes);
            DhXml.XmlWriteAttribute(aElement, "Spiegelingen", mSpiegelingen);
        }

        /// <summary>
        /// XmlRead reads the base from the first child node, which depends on XmlWrite adding the
        /// base node before any other child. Attributes are not child nodes, so they do not shift
        /// that index.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement aElement = DhXml.XmlGetElement(Node);
            int aVersie = DhXml.XmlReadVersion(aElement, 3, mKlasseNaam);
            if (aVersie >= 1)
            {
                // ChildNodes[0] is the node that base.XmlWrite created inside this element.
                base.XmlRead(aElement.ChildNodes[0]);
                mDhgIn = DhXml.XmlReadString(aElement, "DhgIn", mKlasseNaam);
                mCadCode = DhXml.XmlReadString(aElement, "CadCode", mKlasseNaam);
                mMarkering = DhXml.XmlReadString(aElement, "Markering", mKlasseNaam);
                mKijkOokInNesting = DhXml.XmlReadString(aElement, "KijkOokInNesting", mKlasseNaam);
                mRichtingen = DhXml.XmlReadString(aElement, "Richtingen", mKlasseNaam);
                mStartpunten = DhXml.XmlReadString(aElement, "Startpunten", mKlasseNaam);
                mOverigePunten = DhXml.XmlReadString(aElement, "OverigePunten", mKlasseNaam);
            }
            // Versions 1 and 2 lack later attributes. Setting the missing fields to "" keeps them
            // non-null when the operation runs or is written again.
            if (aVersie >= 2)
            {
                mSegmentTypes = DhXml.XmlReadString(aElement, "SegmentTypes", mKlasseNaam);
            }
            else
            {
                mSegmentTypes = "";
            }
            if (aVersie >= 3)
            {
                mSpiegelingen = DhXml.XmlReadString(aElement, "Spiegelingen", mKlasseNaam);
            }
            else
            {
                mSpiegelingen = "";
            }
        }

        /// <summary>
        /// Console debug output: the class name, then every field as a label and value, then the
        /// base dump.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieMeten");
            Console.Write("DhgIn: ");
            Console.WriteLine(mDhgIn);
            Console.Write("CadCode: ");
            Console.WriteLine(mCadCode);
            Console.Write("Markering: ");
            Console.WriteLine(mMarkering);
            Console.Write("KijkOokInNesting: ");
            Console.WriteLine(mKijkOokInNesting);
            Console.Write("Richtingen: ");
            Console.WriteLine(mRichtingen);
            Console.Write("Startpunten: ");
            Console.WriteLine(mStartpunten);
            Console.Write("OverigePunten: ");
            Console.WriteLine(mOverigePunten);
            Console.Write("SegmentTypes: ");
            Console.WriteLine(mSegmentTypes);
            Console.Write("Spiegelingen: ");
            Console.WriteLine(mSpiegelingen);
            base.Dump();
        }

        /// <summary>
        /// Writes the ToString text followed by the settings, using exactly the "; Keyword: "
        /// separators and order that the parsing constructor searches for. Changing any of these
        /// spellings breaks reading the text back.
        /// </summary>
        public override void Write(TextWriter Schrijver, int Nivo)
        {
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo, false);
            Schrijver.Write(ToString());
            Schrijver.Write($@"; KijkOokInNesting: {KijkOokInNesting}; Richtingen: {Richtingen}; StartPunten: {Startpunten}; OverigePunten: {OverigePunten}; SegmentTypes: {SegmentTypes}; Spiegelingen: {Spiegelingen}");
            WriteEnd(Schrijver);
        }

        public override string ToString()
        {
            // The marking clause is written only when a marking is set. For example, CadCode X, no
            // marking and DhgIn g give "Meet X   in g", while marking m gives "Meet X met
            // markering m  in g". Both contain " in ", which the parser needs.
            return $@"Meet {CadCode} {(Markering == "" ? " " : "met markering " + Markering + " ")} in {DhgIn}";
        }

        /// <summary>
        /// Every return path pops the DhStackTrace entry pushed here, so a new exit must do the
        /// same. On failure, RuntimeData.Resultaat holds a message and this object, and the method
        /// returns false.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mDhgIn);
            // The indexer returns null for an unknown name, so a missing input variable is
            // reported here before its value is read.
            if (RuntimeData.Variabelen[mDhgIn] == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mDhgIn + " variabele bestaat niet bij Meten operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            object aDhgIn = RuntimeData.Variabelen.GeefWaarde(mDhgIn);
            // Only geometry or element collections can be measured; any other value type stops the
            // run.
            if (!(aDhgIn is DhGeGeometrie) && !(aDhgIn is DhGeElementen))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mDhgIn + " variabele van verkeerd type bij Meten operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }
            string aCadCodeString = "";
            // Cad code, marking and nesting are each evaluated only when their text is non-empty,
            // against the current run-time variables. A failing evaluation reuses the evaluator's
            // own result and appends context to its message.
            if (mCadCode != "")
            {
                DhReEval aCadCodeEval = new DhReEval();
                aCadCodeEval.Expressie = mCadCode;
                aCadCodeEval.Variabelen = RuntimeData.Variabelen;
                if (!aCadCodeEval.VoerUit())
                {
                    RuntimeData.Resultaat = aCadCodeEval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij zetten cadcode in Meten operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                // The evaluation can succeed and still yield a non-string, which is reported as a
                // type error.
                if (!(aCadCodeEval.Uitkomst is String))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mCadCode + " expressie van verkeerd type bij Meten operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                aCadCodeString = (String)aCadCodeEval.Uitkomst;
            }
            string aMarkering = "";
            if (mMarkering != "")
            {
                DhReEval aMarkeringEval = new DhReEval();
                aMarkeringEval.Expressie = mMarkering;
                aMarkeringEval.Variabelen = RuntimeData.Variabelen;
                if (!aMarkeringEval.VoerUit())
                {
                    RuntimeData.Resultaat = aMarkeringEval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij zetten markering in Meten operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                if (!(aMarkeringEval.Uitkomst is String))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mMarkering + " expressie van verkeerd type bij Meten operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                aMarkering = (String)aMarkeringEval.Uitkomst;
            }
            // The nesting flag defaults to false when no expression is given; otherwise the
            // expression must evaluate to a Boolean.
            bool aKijkOokInNesting = false;
            if (mKijkOokInNesting != "")
            {
                DhReEval aNestingEval = new DhReEval();
                aNestingEval.Expressie = mKijkOokInNesting;
                aNestingEval.Variabelen = RuntimeData.Variabelen;
                if (!aNestingEval.VoerUit())
                {
                    RuntimeData.Resultaat = aNestingEval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij nesting bepalen in Meten operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                if (!(aNestingEval.Uitkomst is Boolean))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mKijkOokInNesting + " expressie van verkeerd type bij Meten operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                aKijkOokInNesting = (Boolean)aNestingEval.Uitkomst;
            }
            // All inputs are passed as evaluated values: cad code and marking as strings (possibly
            // empty), the input as the object read from the variable.
            MetenResultaat aMetenResultaat = MarkeringImplementatie.ZoekMarkeringen(aCadCodeString, aMarkering, aDhgIn, aKijkOokInNesting);
            DhReVariabele aVariabele;
            // Each output is written only when its name resolves to a variable; unresolved outputs
            // are skipped without error. ControleerEnZetWaarde refuses a value of an incompatible
            // type.
            aVariabele = RuntimeData.Variabelen[mRichtingen];
            if (aVariabele != null)
            {
                if (!aVariabele.ControleerEnZetWaarde(aMetenResultaat.Richtingen))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Variabele " + aVariabele.Naam + " krijgt een niet-compatibele waarde";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            // Outputs are written one after another, so a failure at a later output leaves the
            // earlier variables already changed.
            aVariabele = RuntimeData.Variabelen[mStartpunten];
            if (aVariabele != null)
            {
                if (!aVariabele.ControleerEnZetWaarde(aMetenResultaat.StartPunten))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Variabele " + aVariabele.Naam + " krijgt een niet-compatibele waarde";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            aVariabele = RuntimeData.Variabelen[mOverigePunten];
            if (aVariabele != null)
            {
                if (!aVariabele.ControleerEnZetWaarde(aMetenResultaat.OverigePunten))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Variabele " + aVariabele.Naam + " krijgt een niet-compatibele waarde";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            aVariabele = RuntimeData.Variabelen[mSegmentTypes];
            if (aVariabele != null)
            {
                if (!aVariabele.ControleerEnZetWaarde(aMetenResultaat.SegmentTypes))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Variabele " + aVariabele.Naam + " krijgt een niet-compatibele waarde";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            aVariabele = RuntimeData.Variabelen[mSpiegelingen];
            if (aVariabele != null)
            {
                if (!aVariabele.ControleerEnZetWaarde(aMetenResultaat.Spiegelingen))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Variabele " + aVariabele.Naam + " krijgt een niet-compatibele waarde";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            // On success RuntimeData.Resultaat is passed on unchanged; this method does not set
            // it.
            DhStackTrace.Pop(RuntimeData.Resultaat, null);

            return true;
        }

        /// <summary>
        /// Static check before running: every problem found is added to Resultaten instead of
        /// stopping at the first one. The expressions are only checked through the evaluator; their
        /// result types are verified in VoerUit.
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // A single evaluator is reused by resetting Expressie and Variabelen before each
            // check.
            DhReEval aEvaluator = new DhReEval();
            // The input variable is checked unconditionally. The output names are checked only
            // when non-empty, so an empty output setting is accepted here.
            if (!Variabelen.Controleer(mDhgIn))
            {
                DhResultaat aResultaat = new DhResultaat();
                aResultaat.Resultaat = false;
                aResultaat.Melding = mDhgIn + " variabele bestaat niet bij Meten operatie";
                aResultaat.Object = this;
                Resultaten.Add(aResultaat);
            }
            // Each expression setting is checked only when present. A failing check reuses the
            // evaluator's result and appends where the problem was found.
            if (mCadCode != "")
            {
                aEvaluator.Expressie = mCadCode;
                aEvaluator.Variabelen = Variabelen;
                if (!aEvaluator.Controleer())
                {
                    DhResultaat aResultaat = aEvaluator.Resultaat;
                    aResultaat.Melding = aResultaat.Melding + " in element uit Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
            }
            if (mMarkering != "")
            {
                aEvaluator.Expressie = mMarkering;
                aEvaluator.Variabelen = Variabelen;
                if (!aEvaluator.Controleer())
                {
                    DhResultaat aResultaat = aEvaluator.Resultaat;
                    aResultaat.Melding = aResultaat.Melding + " in element uit Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
            }
            if (mKijkOokInNesting != "")
            {
                aEvaluator.Expressie = mKijkOokInNesting;
                aEvaluator.Variabelen = Variabelen;
                if (!aEvaluator.Controleer())
                {
                    DhResultaat aResultaat = aEvaluator.Resultaat;
                    aResultaat.Melding = aResultaat.Melding + " in element uit Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
            }
            // Output names must refer to declared variables; unlike the input, an empty name is
            // not checked.
            if (mRichtingen != "")
                if (!Variabelen.Controleer(mRichtingen))
                {
                    DhResultaat aResultaat = new DhResultaat();
                    aResultaat.Resultaat = false;
                    aResultaat.Melding = mRichtingen + " variabele bestaat niet bij Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
            if (mStartpunten != "")
                if (!Variabelen.Controleer(mStartpunten))
                {
                    DhResultaat aResultaat = new DhResultaat();
                    aResultaat.Resultaat = false;
                    aResultaat.Melding = mStartpunten + " variabele bestaat niet bij Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
            if (mOverigePunten != "")
                if (!Variabelen.Controleer(mOverigePunten))
                {
                    DhResultaat aResultaat = new DhResultaat();
                    aResultaat.Resultaat = false;
                    aResultaat.Melding = mOverigePunten + " variabele bestaat niet bij Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
            if (mSegmentTypes != "")
                if (!Variabelen.Controleer(mSegmentTypes))
                {
                    DhResultaat aResultaat = new DhResultaat();
                    aResultaat.Resultaat = false;
                    aResultaat.Melding = mSegmentTypes + " variabele bestaat niet bij Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
            if (mSpiegelingen != "")
                if (!Variabelen.Controleer(mSpiegelingen))
                {
                    DhResultaat aResultaat = new DhResultaat();
                    aResultaat.Resultaat = false;
                    aResultaat.Melding = mSpiegelingen + " variabele bestaat niet bij Meten operatie";
                    aResultaat.Object = this;
                    Resultaten.Add(aResultaat);
                }
        }

        /// <summary>
        /// Searches for or renames a variable across this operation's settings, then always hands
        /// the request to the base. Plain name fields are matched with DhBasisVariabelen.Compare,
        /// where 0 means a match; expression fields are searched inside the expression by the
        /// evaluator.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                // ZoekObject must be a String here; the cast throws otherwise.
                String aString = (String)ZoekenVervangenInfo.ZoekObject;
                DhReEval aEval = new DhReEval();
                // The checks stop at the first match, and the operation is reported at most once,
                // with its ToString text as the message.
                bool aRes = (DhBasisVariabelen.Compare(aString, mDhgIn) == 0);
                if (!aRes)
                {
                    aEval.Expressie = mCadCode;
                    aRes = aEval.ZoekVariabele(aString);
                }
                if (!aRes)
                {
                    aEval.Expressie = mMarkering;
                    aRes = aEval.ZoekVariabele(aString);
                }
                if (!aRes)
                {
                    aEval.Expressie = mKijkOokInNesting;
                    aRes = aEval.ZoekVariabele(aString);
                }
                if (!aRes)
                    aRes = (DhBasisVariabelen.Compare(aString, mRichtingen) == 0);
                if (!aRes)
                    aRes = (DhBasisVariabelen.Compare(aString, mStartpunten) == 0);
                if (!aRes)
                    aRes = (DhBasisVariabelen.Compare(aString, mOverigePunten) == 0);
                if (!aRes)
                    aRes = DhBasisVariabelen.Compare(aString, mSegmentTypes) == 0;
                if (!aRes)
                    aRes = DhBasisVariabelen.Compare(aString, mSpiegelingen) == 0;
                if (aRes)
                {
                    DhResultaat aResultaat = new DhResultaat();
                    aResultaat.Object = this;
                    aResultaat.Melding = ToString();
                    Resultaten.Add(aResultaat);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                // Unlike searching, replacement visits every field, so one variable used in
                // several places is renamed everywhere. The search and replacement objects must
                // both be Strings.
                String aZoekstring = (String)ZoekenVervangenInfo.ZoekObject;
                String aVervangstring = (String)ZoekenVervangenInfo.VervangObject;
                bool aChanged = false;
                DhReEval aEval = new DhReEval();
                if (DhBasisVariabelen.Compare(aZoekstring, mDhgIn) == 0)
                {
                    mDhgIn = aVervangstring;
                    aChanged = true;
                }
                // For expressions, the evaluator performs the rename inside the expression text,
                // and the rewritten text is stored back only when it reports a change.
                aEval.Expressie = mCadCode;
                if (aEval.VervangVariabele(aZoekstring, aVervangstring))
                {
                    mCadCode = aEval.Expressie;
                    aChanged = true;
                }
                aEval.Expressie = mMarkering;
                if (aEval.VervangVariabele(aZoekstring, aVervangstring))
                {
                    mMarkering = aEval.Expressie;
                    aChanged = true;
                }
                aEval.Expressie = mKijkOokInNesting;
                if (aEval.VervangVariabele(aZoekstring, aVervangstring))
                {
                    mKijkOokInNesting = aEval.Expressie;
                    aChanged = true;
                }
                if (DhBasisVariabelen.Compare(aZoekstring, mRichtingen) == 0)
                {
                    mRichtingen = aVervangstring;
                    aChanged = true;
                }
                if (DhBasisVariabelen.Compare(aZoekstring, mStartpunten) == 0)
                {
                    mStartpunten = aVervangstring;
                    aChanged = true;
                }
                if (DhBasisVariabelen.Compare(aZoekstring, mOverigePunten) == 0)
                {
                    mOverigePunten = aVervangstring;
                    aChanged = true;
                }
                if (DhBasisVariabelen.Compare(aZoekstring, mSegmentTypes) == 0)
                {
                    mSegmentTypes = aVervangstring;
                    aChanged = true;
                }
                if (DhBasisVariabelen.Compare(aZoekstring, mSpiegelingen) == 0)
                {
                    mSpiegelingen = aVervangstring;
                    aChanged = true;
                }
                // The operation is reported once if any field changed. Its message is built after
                // the replacement, so it shows the new names.
                if (aChanged)
                {
                    DhResultaat aResultaat = new DhResultaat();
                    aResultaat.Object = this;
                    aResultaat.Melding = ToString();
                    Resultaten.Add(aResultaat);
                }
            }
            // Runs for every action, including ones handled above, so base settings are searched
            // or renamed as well.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }

        #endregion

    }

}
