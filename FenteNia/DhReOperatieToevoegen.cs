/*
 * Adds the value of one recipe variable to a collection held in another variable, optionally
 * before a position computed from an index expression. Three strings drive everything: the
 * collection variable name, the index expression and the element variable name. They are set by
 * the constructors, parsed from text such as "Voeg x toe aan lijst voor plaats 2", or read from
 * binary or XML, and ToString writes them back in that same text form. VoerUit looks both
 * variables up in the runtime data and inserts either at the end, at a numeric position or under a
 * string key. Controleer runs the same lookups statically without changing anything, and most
 * overrides handle the three fields before delegating to the base operation.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieToevoegen : DhReOperatie
    {

        #region Eigenschappen

        /// <summary>
        /// Used as the XML element name in XmlWrite and passed to the XML read helpers along with
        /// the version and attribute reads.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieToevoegen";
        /// <summary>
        /// Name of the variable whose value must be a collection; if it has no value at run time,
        /// VoerUit creates an empty collection for it.
        /// </summary>
        private string mVerzameling;
        /// <summary>
        /// Index expression text; an empty string means append at the end, both in VoerUit and in
        /// ToString, which then leaves out the " voor plaats " part.
        /// </summary>
        private string mIndexExpressie;
        /// <summary>
        /// Name of the variable whose value is added to the collection.
        /// </summary>
        private string mVarElement;

        #endregion

        #region Constructors

        public DhReOperatieToevoegen() : base()
        {
            mVerzameling = "";
            mIndexExpressie = "";
            mVarElement = "";
        }

        public DhReOperatieToevoegen(Guid ObjectId) : base(ObjectId)
        {
            mVerzameling = "";
            mIndexExpressie = "";
            mVarElement = "";
        }

        /// <summary>
        /// Copy constructor used by Copy; the base copies the common operation state and
        /// string.Copy gives this object its own string instances for the three fields.
        /// </summary>
        public DhReOperatieToevoegen(DhReOperatieToevoegen Object) : base(Object)
        {
            mVerzameling = string.Copy(Object.mVerzameling);
            mIndexExpressie = string.Copy(Object.mIndexExpressie);
            mVarElement = string.Copy(Object.mVarElement);
        }

        /// <summary>
        /// Used only by ContextCopy: takes the ObjectId and context of an operation copied by the
        /// base class and leaves the three fields empty for the caller to fill in.
        /// </summary>
        private DhReOperatieToevoegen(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            // Calls the base version on purpose, because this class's own ContextReplace would
            // throw for an argument that is a plain DhReOperatie rather than a
            // DhReOperatieToevoegen.
            base.ContextReplace(Operatie);
            mVerzameling = "";
            mIndexExpressie = "";
            mVarElement = "";
        }

        /// <summary>
        /// Parses the text form written by ToString; parse errors are reported through Lezer and
        /// leave the unparsed fields as empty strings, so a partly built operation is still
        /// returned.
        /// </summary>
        public DhReOperatieToevoegen(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            mVerzameling = "";
            mIndexExpressie = "";
            mVarElement = "";
            // Drops the first five characters of the first line, the length of the "Voeg " prefix
            // that ToString writes. This changes the caller's list in place.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(5);
            int Index = Lezer.ZoekKeyword(VoorCommentaar, " toe aan ");
            // Without " toe aan " there is no collection name, so all three fields stay empty.
            if (Index < 0)
            {
                Lezer.MaakFoutmelding("Toevoegen operatie zonder verzameling");
                return;
            }
            List<string> VoorKeyword = new List<string>();
            List<string> NaKeyword = new List<string>();
            // The text before the keyword becomes the element name; only the text after it is
            // searched further, so a " voor plaats " inside the element part is never seen.
            Lezer.SplitsOpKeyword(VoorCommentaar, Index, " toe aan ", VoorKeyword, NaKeyword);
            VoorCommentaar = NaKeyword;
            mVarElement = Lezer.MaakVolledigeString(VoorKeyword);

            Index = Lezer.ZoekKeyword(VoorCommentaar, " voor plaats ");
            // No " voor plaats " means the whole remainder is the collection name and the index
            // expression stays empty, which VoerUit treats as append.
            if (Index < 0)
            {
                // geen index dan achteraan toevoegen
                mVerzameling = Lezer.MaakVolledigeString(VoorCommentaar);
                return;
            }
            List<string> VoorKeyword1 = new List<string>();
            List<string> NaKeyword1 = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, Index, " voor plaats ", VoorKeyword1, NaKeyword1);
            // For "x toe aan lijst voor plaats i+1" the collection comes from "lijst" and the
            // index expression from "i+1".
            mVerzameling = Lezer.MaakVolledigeString(VoorKeyword1);
            mIndexExpressie = Lezer.MaakVolledigeString(NaKeyword1);
        }

        #endregion

        #region Eigenschappen van operatie

        /// <summary>
        /// The name is fixed for this operation type; the setter throws so no caller can rename it.
        /// </summary>
        public override string Naam
        {
            get { return "Aan verzameling toevoegen"; }
            set { throw new LorsaLin.DhException("Operatie naam kun je niet veranderen"); }
        }

        public override string HelpTekst
        {
            get
            {
                return "Voegt een element toe aan een verzameling.\r\n" +
                        "Een lege plaats betekent dat achteraan wordt toegevoegd. Indien het element " +
                        "met \"element van verzameling\" eigenlijk een verwijzing is wordt er op dit " +
                        "moment een kopie gemaakt en vervolgens toegevoegd aan de verzameling.\r\n" +
                        "Het is ook te gebruiken om getallen of teksten aan een reeks toe te voegen.";
            }
        }
        
        public string Verzameling
        {
            get { return mVerzameling; }
            set { mVerzameling = value; }
        }

        public string IndexExpressie
        {
            get { return mIndexExpressie; }
            set { mIndexExpressie = value; }
        }

        public string VarElement
        {
            get { return mVarElement; }
            set { mVarElement = value; }
        }

        #endregion

        #region Methoden van LorsaLin.IDhBasisObject

        /// <summary>
        /// Two operations of this type are equal only when both their context fields
        /// (ContextEquals) and the base state match; any other type is left to the base comparison.
        /// </summary>
        public override bool Equals(LorsaLin.IDhBasisObject obj)
        {
            if (obj is DhReOperatieToevoegen)
            {
                DhReOperatieToevoegen Object = obj as DhReOperatieToevoegen;
                if (!ContextEquals(Object)) return false;
                if (!base.Equals(obj)) return false;
                return true;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override LorsaLin.IDhBasisObject Copy()
        {
            return new DhReOperatieToevoegen(this);
        }

        #endregion

        #region Methoden van LorsaLin.IDhBasisVariabelen

        /// <summary>
        /// Compares the three strings ordinally and then the base context; unlike Equals, it throws
        /// when given any other type.
        /// </summary>
        public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieToevoegen)
            {
                DhReOperatieToevoegen Object = Obj as DhReOperatieToevoegen;
                if (mIndexExpressie != Object.mIndexExpressie) return false;
                if (mVarElement != Object.mVarElement) return false;
                if (mVerzameling != Object.mVerzameling) return false;
                return base.ContextEquals(Obj);
            }
            else
            {
                throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieToevoegen.ContextEquals");
            }
        }

        /// <summary>
        /// The base builds the context copy as a DhReOperatie, the private constructor turns it
        /// into this type with the same ObjectId, and the three strings are copied after that.
        /// </summary>
        public override LorsaLin.IDhBasisObject ContextCopy()
        {

            DhReOperatieToevoegen vdOper = new DhReOperatieToevoegen(base.ContextCopy() as DhReOperatie);
            vdOper.mIndexExpressie = mIndexExpressie;
            vdOper.mVarElement = mVarElement;
            vdOper.mVerzameling = mVerzameling;
            return vdOper;
        }

        /// <summary>
        /// Takes the three strings from Repl and then lets the base replace the shared context; an
        /// argument of another type throws.
        /// </summary>
        public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieToevoegen)
            {
                DhReOperatieToevoegen Repl = Obj as DhReOperatieToevoegen;
                mIndexExpressie = Repl.mIndexExpressie;
                mVarElement = Repl.mVarElement;
                mVerzameling = Repl.mVerzameling;
                base.ContextReplace(Obj);
            }
            else
            {
                throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieToevoegen.ContextReplace");
            }
        }

        #endregion

        #region Methoden van DhUtil.IDhUtilObject (Lees en schrijf operaties)

        /// <summary>
        /// Layout is version 1, then collection, index expression and element, then the base data;
        /// Read must consume the fields in exactly this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int mVersieNummer = 1;
            Bestand.Write(mVersieNummer);
            Bestand.Write(mVerzameling);
            Bestand.Write(mIndexExpressie);
            Bestand.Write(mVarElement);
            base.Write(Bestand);
        }

        /// <summary>
        /// Only version 1 is accepted, so the version test below always passes once this check is
        /// done.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int mVersieNummer = Bestand.ReadInt32();
            if (mVersieNummer < 1 || mVersieNummer > 1)
            {
                throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhReOperatieToevoegen");
            }
            if (mVersieNummer >= 1)
            {
                mVerzameling = Bestand.ReadString();
                mIndexExpressie = Bestand.ReadString();
                mVarElement = Bestand.ReadString();
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// Base data is written as a child element of this one, and the three fields are written as
        /// attributes of the same element.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement me = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(me, 1);
            base.XmlWrite(me);
            LorsaLin.DhXml.XmlWriteAttribute(me, "Verzameling", mVerzameling);
            LorsaLin.DhXml.XmlWriteAttribute(me, "IndexExpressie", mIndexExpressie);
            LorsaLin.DhXml.XmlWriteAttribute(me, "VarElement", mVarElement);
        }

        /// <summary>
        /// The base data is read from the first child node, which is where XmlWrite put it, and the
        /// three fields are read back from the attributes.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement me = LorsaLin.DhXml.XmlGetElement(Node);
            int mVersieNummer = LorsaLin.DhXml.XmlReadVersion(me, 1, mKlasseNaam);
            if (mVersieNummer >= 1)
            {
                base.XmlRead(me.ChildNodes[0]);
                mVerzameling = LorsaLin.DhXml.XmlReadString(me, "Verzameling", mKlasseNaam);
                mIndexExpressie = LorsaLin.DhXml.XmlReadString(me, "IndexExpressie", mKlasseNaam);
                mVarElement = LorsaLin.DhXml.XmlReadString(me, "VarElement", mKlasseNaam);
            }
        }

        #endregion

        #region Overige methoden

        /// <summary>
        /// Prints this operation's fields to the console and then the base state.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieToevoegen");
            Console.Write("Verzameling: ");
            Console.WriteLine(mVerzameling);
            Console.Write("Index expressie: ");
            Console.WriteLine(mIndexExpressie);
            Console.Write("Toe te voegen element: ");
            Console.WriteLine(mVarElement);
            base.Dump();
        }

        /// <summary>
        /// Example: element "x", collection "lijst", index "2" gives "Voeg x toe aan lijst voor
        /// plaats 2"; with an empty index it gives "Voeg x toe aan lijst".
        /// </summary>
        public override string ToString()
        {
            string res = "Voeg " + mVarElement + " toe aan " + mVerzameling;
            if (mIndexExpressie != "")
            {
                res += " voor plaats " + mIndexExpressie;
            }
            return res;
        }

        #endregion

        #region Methoden die door DhReOperatie zijn overschreven

        /// <summary>
        /// Every exit path pops the stack trace entry pushed at the start. Each failure stores a
        /// DhResultaat with Resultaat false and this operation as Object, then returns false.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            LorsaLin.DhStackTrace.Push(LorsaLin.DhStackTrace.LogFilter.Alles, Naam, Verzameling);
            object Waarde = RuntimeData.Variabelen.GeefWaarde(mVerzameling);
            // A collection variable without a value gets a new empty collection of its declared
            // WaardeType, which is stored in the variable before the element is added.
            if (Waarde == null)
            {
                DhReVariabele voover = RuntimeData.Variabelen[mVerzameling];
                voover.Waarde = DhReVerzameling.MaakVerzameling(voover.WaardeType);
                Waarde = voover.Waarde;
            }
            if (!DhReVerzameling.IsVerzameling(Waarde))
            {
                RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type bij element toevoegen aan verzameling";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // Add and Insert below work through this wrapper around the collection value.
            DhReVerzameling Voover = new DhReVerzameling(Waarde);

            // The element value must exist and must be an element type this collection accepts.
            Waarde = RuntimeData.Variabelen.GeefWaarde(mVarElement);
            if (Waarde == null)
            {
                RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVarElement + " variabele zonder waarde bij element toevoegen aan verzameling";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            if (!Voover.IsGeldigElement(Waarde))
            {
                RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type bij element toevoegen aan verzameling";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            object TeKopiren = Waarde;

            // The evaluator is always created but only runs when there is an index expression; its
            // Uitkomst is read further down.
            DhReEval Expressie = new DhReEval();
            if (mIndexExpressie != "")
            {
                Expressie.Expressie = mIndexExpressie;
                Expressie.Variabelen = RuntimeData.Variabelen;
                if (!Expressie.VoerUit())
                {
                    // Reuses the evaluator's failure result and appends where the failure
                    // happened.
                    RuntimeData.Resultaat = Expressie.Resultaat;
                    RuntimeData.Resultaat.Melding += " bij element toevoegen aan verzameling";
                    RuntimeData.Resultaat.Object = this;
                    LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            if (mIndexExpressie == "")
            {
                Voover.Add(TeKopiren);
            }
            else
            {
                bool IsGetal;
                // When ObjectToInt reports a number, that integer is the insert position;
                // otherwise a string result is used as a key, and any other result type fails.
                int Index = LorsaLin.DhWaarde.ObjectToInt(Expressie.Uitkomst, out IsGetal);
                if (IsGetal)
                {
                    Voover.Insert(Index, TeKopiren);
                }
                else if (Expressie.Uitkomst is string)
                {
                    string Sleutel = Expressie.Uitkomst as string;
                    Voover.Insert(Sleutel, TeKopiren);
                }
                else
                {
                    RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Illegaal waardetype van index expressie bij element toevoegen aan verzameling";
                    RuntimeData.Resultaat.Object = this;
                    LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            // On success this pops with whatever Resultaat the runtime data already holds, since
            // this method set no result on this path.
            LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }

        /// <summary>
        /// Each problem found adds its own entry to Resultaten and the checks go on, so one call
        /// can report a missing collection variable, a missing element variable and a bad index
        /// expression together.
        /// </summary>
        public override void Controleer(LorsaLin.DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // controleer bestaan van de variabele
            if (!Variabelen.Controleer(mVerzameling))
            {
                LorsaLin.DhResultaat Resultaat = new LorsaLin.DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = mVerzameling + " variabele van element toevoegen aan verzameling bestaat niet";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }
            if (!Variabelen.Controleer(mVarElement))
            {
                LorsaLin.DhResultaat Resultaat = new LorsaLin.DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = mVarElement + " variabele van element toevoegen aan verzameling bestaat niet";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }
            if (mIndexExpressie != "")
            {
                DhReEval Expressie = new DhReEval();
                Expressie.Expressie = mIndexExpressie;
                Expressie.Variabelen = Variabelen;
                if (!Expressie.Controleer())
                {
                    LorsaLin.DhResultaat Resultaat = Expressie.Resultaat;
                    Resultaat.Melding += " in element toevoegen aan verzameling operatie";
                    Resultaat.Object = this;
                    Resultaten.Add(Resultaat);
                }
            }
        }

        /// <summary>
        /// Search adds at most one result, because it stops at the first of element, collection or
        /// index expression that matches. Replace checks all three independently and also adds at
        /// most one result. The base always runs afterwards, for every action.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, LorsaLin.DhResultaten Resultaten)
        {
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                // zoekvariabele kan zijn: (1) Element, (2) Verzameling, (3) Variabele in expressie
                string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                // The evaluator is used only for check (3), which runs only when neither variable
                // name matched.
                DhReEval Expressie = new DhReEval();
                // controleer (1)
                bool Resultaat = LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVarElement) == 0;
                // controleer (2)
                if (!Resultaat)
                {
                    Resultaat = LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0;
                }
                // controleer (3)
                if (!Resultaat)
                {
                    Expressie.Expressie = mIndexExpressie;
                    Resultaat = Expressie.ZoekVariabele(ZoekVariabele);
                }
                if (Resultaat)
                {
                    LorsaLin.DhResultaat ResultaatObject = new LorsaLin.DhResultaat();
                    ResultaatObject.Object = this;
                    ResultaatObject.Melding = ToString();
                    Resultaten.Add(ResultaatObject);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                string VervangVariabele = (string)ZoekenVervangenInfo.VervangObject;
                bool VervangenIsGedaan = false;
                // vervang (1)
                if (LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVarElement) == 0)
                {
                    mVarElement = VervangVariabele;
                    VervangenIsGedaan = true;
                }
                // vervang (2)
                if (LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0)
                {
                    mVerzameling = VervangVariabele;
                    VervangenIsGedaan = true;
                }
                // vervang (3)
                DhReEval Expressie = new DhReEval();
                // The expression evaluator rewrites variable references inside the index text; the
                // rewritten text is stored only when it reports a change.
                Expressie.Expressie = mIndexExpressie;
                if (Expressie.VervangVariabele(ZoekVariabele, VervangVariabele))
                {
                    mIndexExpressie = Expressie.Expressie;
                    VervangenIsGedaan = true;
                }
                // zowel (1) (2) (3)
                if (VervangenIsGedaan)
                {
                    LorsaLin.DhResultaat Resultaat = new LorsaLin.DhResultaat();
                    Resultaat.Object = this;
                    Resultaat.Melding = ToString();
                    Resultaten.Add(Resultaat);
                }
            }
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }

        #endregion

    }
}
