/*
 * Defines a recipe operation that adds a file value to a collection variable, either at the end or
 * at a position given by an index expression. The operation is built either empty, from an object
 * id, as a copy, or by parsing recipe text with a text reader. It stores three strings: the
 * collection variable name, the optional index expression and the file expression. VoerUit
 * evaluates these against the runtime variables and changes the collection, while Controleer,
 * GeefGebruikteBestanden and ZoekenVervangen inspect or rewrite the same strings without running
 * them. Binary and XML persistence write the three strings next to the base operation's data, and
 * reading must follow the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using LorsaLin;

namespace FenteNia
{
    /// <summary>
	/// Class FenteNia.DhReOperatieBestandToevoegen
	/// File DhReOperatieBestandToevoegen.cs
	/// CreatieDatum 14-06-2011
	/// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhReOperatieBestandToevoegen : DhReOperatie
    {
        /// <summary>
        /// Used as the XML element name and as the context name in XML read error reports.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieBestandToevoegen";
        /// <summary>
        /// Name of the runtime variable that holds the collection, compared as a whole name and
        /// never evaluated as an expression.
        /// </summary>
        private string mVerzameling;
        /// <summary>
        /// Position expression; an empty string means append at the end, and every method tests it
        /// against "" rather than null.
        /// </summary>
        private string mIndexExpressie;
        /// <summary>
        /// Expression that evaluates to the file being added; VoerUit rejects it when null or
        /// empty.
        /// </summary>
        private string mVarBestand;

        #region Constructor / destructor

		public DhReOperatieBestandToevoegen()
        {
            mVerzameling = "";
            mIndexExpressie = "";
            mVarBestand = "";
        }

        public DhReOperatieBestandToevoegen(Guid ObjectId) : base(ObjectId)
        {
            mVerzameling = "";
            mIndexExpressie = "";
            mVarBestand = "";
        }

        /// <summary>
        /// Copy constructor; String.Copy gives the new object its own string instances for the
        /// three fields.
        /// </summary>
        public DhReOperatieBestandToevoegen(DhReOperatieBestandToevoegen Object) : base(Object)
        {
            mVerzameling = String.Copy(Object.mVerzameling);
            mIndexExpressie = String.Copy(Object.mIndexExpressie);
            mVarBestand = String.Copy(Object.mVarBestand);
        }

        /// <summary>
        /// Used only by ContextCopy: it takes the object id and base context from an already copied
        /// base operation and leaves this type's fields empty for the caller to fill.
        /// </summary>
        private DhReOperatieBestandToevoegen(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie as LorsaLin.IDhBasisObject);
            mVerzameling = "";
            mIndexExpressie = "";
            mVarBestand = "";
        }

        public DhReOperatieBestandToevoegen(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            mVerzameling = "";
            mIndexExpressie = "";
            mVarBestand = "";
            // Drops the first 13 characters of the first text line before keyword searching, so
            // that line must be at least that long or Substring throws.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(13);
            // Without " toe aan " no collection can be found, so an error is reported and all
            // three fields stay empty.
            int y = Lezer.ZoekKeyword(VoorCommentaar, " toe aan ");
            if (y < 0)
            {
                Lezer.MaakFoutmelding("BestandToevoegen operatie zonder verzameling");
                return;
            }
            List<string> oMet = new List<string>();
            List<string> nZonder = new List<string>();
            // The part before the keyword becomes the file expression and the rest is searched
            // further; ToString builds the same "toe aan ... voor plaats ..." layout that is split
            // apart here.
            Lezer.SplitsOpKeyword(VoorCommentaar, y, " toe aan ", oMet, nZonder);
            VoorCommentaar = nZonder;
            mVarBestand = Lezer.MaakVolledigeString(oMet);
            int q = Lezer.ZoekKeyword(VoorCommentaar, " voor plaats ");
            // With no " voor plaats " keyword, the whole remainder is the collection name and the
            // index stays empty, which means append. For example, "x toe aan lijst voor plaats 3"
            // gives file "x", collection "lijst" and index "3".
            if (q < 0)
            {
                mVerzameling = Lezer.MaakVolledigeString(VoorCommentaar);
                return;
            }
            List<string> oMet2 = new List<string>();
            List<string> nZonder2 = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, q, " voor plaats ", oMet2, nZonder2);
            mVerzameling = Lezer.MaakVolledigeString(oMet2);
            mIndexExpressie = Lezer.MaakVolledigeString(nZonder2);
        }

        #endregion

        #region Eigenschappen

        public override string Naam
        {
            get { return "Bestand aan verzameling toevoegen"; }
            // The display name is fixed, so any attempt to set it throws.
            set { throw new DhException("Operatie naam kun je niet veranderen"); }
        }

        public override string HelpTekst
        {
            get { return "Voegt een bestand toe aan een verzameling.\r\nEen lege plaats betekent dat achteraan wordt toegevoegd."; }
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

        public string VarBestand
        {
            get { return mVarBestand; }
            set { mVarBestand = value; }
        }

        #endregion

        #region Functies

        /// <summary>
        /// Two operations are equal only when both this type's fields and the base data match.
        /// Other types are passed straight to the base, because ContextEquals would throw for them.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            if (obj is DhReOperatieBestandToevoegen)
            {
                DhReOperatieBestandToevoegen Object = obj as DhReOperatieBestandToevoegen;
                if (!ContextEquals(Object)) return false;
                if (!base.Equals(obj)) return false;
                return true;
            }

            return base.Equals(obj);
        }

        public override IDhBasisObject Copy()
        {
            DhReOperatieBestandToevoegen Object = new DhReOperatieBestandToevoegen(this);
            return Object;
        }

        /// <summary>
        /// Compares only the three strings here and leaves the rest to the base; callers must pass
        /// this type, or it throws.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieBestandToevoegen)
            {
                DhReOperatieBestandToevoegen Object = Obj as DhReOperatieBestandToevoegen;
                if (mIndexExpressie != Object.mIndexExpressie) return false;
                if (mVarBestand != Object.mVarBestand) return false;
                if (mVerzameling != Object.mVerzameling) return false;
                return base.ContextEquals(Obj);
            }

            throw new DhException("Illegale aanroep van DhReOperatieBestandToevoegen.ContextEquals");
        }

        /// <summary>
        /// Builds the copy from the base's ContextCopy result through the private constructor, then
        /// copies this type's three fields on top.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhReOperatieBestandToevoegen Object = new DhReOperatieBestandToevoegen(base.ContextCopy() as DhReOperatie);
            Object.mIndexExpressie = mIndexExpressie;
            Object.mVarBestand = mVarBestand;
            Object.mVerzameling = mVerzameling;
            return Object;
        }

        /// <summary>
        /// Overwrites this type's fields and the base context from another object of the same type;
        /// any other type throws.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieBestandToevoegen)
            {
                DhReOperatieBestandToevoegen Object = Obj as DhReOperatieBestandToevoegen;
                mIndexExpressie = Object.mIndexExpressie;
                mVarBestand = Object.mVarBestand;
                mVerzameling = Object.mVerzameling;
                base.ContextReplace(Obj);
                return;
            }

            throw new DhException("Illegale aanroep van DhReOperatieBestandToevoegen.ContextReplace");
        }

        /// <summary>
        /// Layout: version number, collection, index expression, file expression, then the base
        /// data; Read depends on exactly this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int VersieNr = 1;
            // Versienummer
            Bestand.Write(VersieNr);
            Bestand.Write(mVerzameling);
            Bestand.Write(mIndexExpressie);
            Bestand.Write(mVarBestand);
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int VersieNr;
            VersieNr = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number throws before the base data is read.
            if (VersieNr >= 1 && VersieNr <= 1)
            {
                if (VersieNr >= 1)
                {
                    mVerzameling = Bestand.ReadString();
                    mIndexExpressie = Bestand.ReadString();
                    mVarBestand = Bestand.ReadString();
                }
            }
            else
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieBestandToevoegen");
            base.Read(Bestand);
        }

        /// <summary>
        /// The base writes its data as a child element before the attributes are added, which is
        /// why XmlRead finds it at ChildNodes[0].
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement SubNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(SubNode, 1);
            base.XmlWrite(SubNode);
            DhXml.XmlWriteAttribute(SubNode, "Verzameling", mVerzameling);
            DhXml.XmlWriteAttribute(SubNode, "IndexExpressie", mIndexExpressie);
            DhXml.XmlWriteAttribute(SubNode, "VarBestand", mVarBestand);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement SubNode = DhXml.XmlGetElement(Node);
            int VersieNr = DhXml.XmlReadVersion(SubNode, 1, mKlasseNaam);
            if (VersieNr >= 1)
            {
                // Assumes the base data is the first child node, as XmlWrite produces it.
                base.XmlRead(SubNode.ChildNodes[0]);
                mVerzameling = DhXml.XmlReadString(SubNode, "Verzameling", mKlasseNaam);
                mIndexExpressie = DhXml.XmlReadString(SubNode, "IndexExpressie", mKlasseNaam);
                mVarBestand = DhXml.XmlReadString(SubNode, "VarBestand", mKlasseNaam);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieBestandToevoegen");
            Console.Write("Verzameling: ");
            Console.WriteLine(mVerzameling);
            Console.Write("Index expressie: ");
            Console.WriteLine(mIndexExpressie);
            Console.Write("Toe te voegen bestand: ");
            Console.WriteLine(mVarBestand);
            base.Dump();
        }

        public override string ToString()
        {
            string s;
            s = "Voeg bestand " + mVarBestand + " toe aan " + mVerzameling;
            if (mIndexExpressie != "") s += " voor plaats " + mIndexExpressie;
            return s;
        }

        /// <summary>
        /// Every exit path pops the stack trace entry pushed here, so a new early return must also
        /// call Pop.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mVerzameling);
            object Verz = RuntimeData.Variabelen.GeefWaarde(mVerzameling);
            // A collection variable with no value yet gets a new empty collection of its declared
            // value type, which is stored in the variable before use.
            if (Verz == null)
            {
                DhReVariabele ReVar = RuntimeData.Variabelen[mVerzameling];
                ReVar.Waarde = DhReVerzameling.MaakVerzameling(ReVar.WaardeType);
                Verz = ReVar.Waarde;
            }
            if (!DhReVerzameling.IsVerzameling(Verz))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type bij bestand toevoegen aan verzameling";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // Wraps the raw collection object so the Add, Insert and file checks below work on it.
            DhReVerzameling Verzameling = new DhReVerzameling(Verz);
            if (string.IsNullOrEmpty(mVarBestand))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Bestandexpressie zonder waarde bij bestand toevoegen aan verzameling";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            object toeTeVoegenBestand = null;
            DhReEval BestandEval = new DhReEval();
            BestandEval.Expressie = mVarBestand;
            BestandEval.Variabelen = RuntimeData.Variabelen;
            if (!BestandEval.VoerUit())
            {
                // The evaluator's own result is reused and its message is extended with this
                // operation's context.
                RuntimeData.Resultaat = BestandEval.Resultaat;
                RuntimeData.Resultaat.Melding += " bij bestand toevoegen aan verzameling";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // The evaluated file must be accepted by the target collection, otherwise nothing is
            // added.
            if (!Verzameling.IsGeldigBestand(BestandEval.Uitkomst))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVarBestand + " is geen geldig bestand bij bestand toevoegen aan verzameling";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            toeTeVoegenBestand = BestandEval.Uitkomst;

            // A fresh evaluator is used for the index; when the index is empty it is never run and
            // its result is not read.
            BestandEval = new DhReEval();
            if (mIndexExpressie != "")
            {
                BestandEval.Expressie = mIndexExpressie;
                BestandEval.Variabelen = RuntimeData.Variabelen;
                if (!BestandEval.VoerUit())
                {
                    RuntimeData.Resultaat = BestandEval.Resultaat;
                    RuntimeData.Resultaat.Melding += " bij bestand toevoegen aan verzameling";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            if (mIndexExpressie == "") Verzameling.Add(toeTeVoegenBestand);
            else
            {
                bool bIsPosNummer;
                // A value that converts to a number inserts at that position. Otherwise a string
                // value is passed to the name-based Insert overload, and any other value type is
                // an error.
                int index = DhWaarde.ObjectToInt(BestandEval.Uitkomst, out bIsPosNummer);
                if (bIsPosNummer)
                {
                    Verzameling.Insert(index, toeTeVoegenBestand);
                }
                else if (BestandEval.Uitkomst is string)
                {
                    string BestandsNaam = BestandEval.Uitkomst as string;
                    Verzameling.Insert(BestandsNaam, toeTeVoegenBestand);
                }
                else
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Illegaal waardetype van index expressie bij bestand toevoegen aan verzameling";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }

        /// <summary>
        /// Collects every problem found instead of stopping at the first, and changes nothing at
        /// runtime; the index expression is checked only when present.
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            if (!Variabelen.Controleer(mVerzameling))
            {
                DhResultaat R = new DhResultaat();
                R.Resultaat = false;
                R.Melding = mVerzameling + " variabele van bestand toevoegen aan verzameling bestaat niet";
                R.Object = this;
                Resultaten.Add(R);
            }
            DhReEval Evaluator;
            Evaluator = new DhReEval();
            Evaluator.Expressie = mVarBestand;
            Evaluator.Variabelen = Variabelen;
            if (!Evaluator.Controleer())
            {
                DhResultaat R = Evaluator.Resultaat;
                R.Melding += " in bestand toevoegen aan verzameling operatie";
                R.Object = this;
                Resultaten.Add(R);
            }
            if (mIndexExpressie != "")
            {
                Evaluator.Expressie = mIndexExpressie;
                Evaluator.Variabelen = Variabelen;
                if (!Evaluator.Controleer())
                {
                    DhResultaat R = Evaluator.Resultaat;
                    R.Melding += " in bestand toevoegen aan verzameling operatie";
                    R.Object = this;
                    Resultaten.Add(R);
                }
            }
            return;
        }

        /// <summary>
        /// Builds a file name pattern from the file expression without evaluating it. Quoted
        /// literal parts are kept, and parts that hold a "+" or equal a variable name are replaced
        /// by "*". For example, "\"C:\data\" + naam + \".txt\"" splits into c:\data\, " + naam + "
        /// and .txt, which gives c:\data\*.txt.
        /// </summary>
        public override void GeefGebruikteBestanden(List<string> Bestanden, DhReVariabelen Variabelen, bool FilterDubbele)
        {
            string bestand = mVarBestand.ToLower();
            // Everything from the first chr(13) concatenation onward is dropped, with or without a
            // space after the plus sign.
            int beginpos = bestand.IndexOf("+chr(13)");
            if (beginpos < 0) beginpos = bestand.IndexOf("+ chr(13)");
            string bestandMetVars;
            if (beginpos < 0) bestandMetVars = bestand;
            else
            {
                bestandMetVars = bestand.Substring(0, beginpos);
                // TrimEnd with an empty character array removes trailing whitespace.
                bestandMetVars = bestandMetVars.TrimEnd(new char[] {});
            }
            char[] quotes = "\"".ToCharArray();
            // Splitting on the double quote with empty entries removed alternates between literal
            // text and the expression code between literals.
            string[] SubBestandsNaam = bestandMetVars.Split(quotes, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < SubBestandsNaam.Length; ++i)
            {
                // Variable names are matched case-insensitively against the whole piece, so a
                // piece with surrounding spaces only matches through the "+" test.
                if (SubBestandsNaam[i].Contains("+") || Variabelen.Cast<DhReVariabele>().Any(v => v.Naam.ToLower() == SubBestandsNaam[i].ToLower()))
                {
                    SubBestandsNaam[i] = "*";
                }
            }

            string RuwBestand = "";
            for (int i = 0; i < SubBestandsNaam.Length; ++i) RuwBestand += SubBestandsNaam[i];

            // With FilterDubbele, an identical pattern already in the list is skipped; the match
            // is exact, and the text was already lowercased.
            if (FilterDubbele && Bestanden.IndexOf(RuwBestand) >= 0) return;
            Bestanden.Add(RuwBestand);
        }

        /// <summary>
        /// Both branches report this operation at most once, and the base operation always gets its
        /// own search or replace afterwards.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                string variabelenaam = (string)ZoekenVervangenInfo.ZoekObject;
                DhReEval bestEval = new DhReEval();
                // The file expression and the collection name match only when the whole string
                // equals the variable name. Only the index expression is searched inside as an
                // expression.
                bool resultaat = DhBasisVariabelen.Compare(variabelenaam, mVarBestand) == 0;
                if (!resultaat) resultaat = DhBasisVariabelen.Compare(variabelenaam, mVerzameling) == 0;
                if (!resultaat)
                {
                    bestEval.Expressie = mIndexExpressie;
                    resultaat = bestEval.ZoekVariabele(variabelenaam);
                }
                if (resultaat)
                {
                    var R = new DhResultaat();
                    R.Object = this;
                    R.Melding = this.ToString();
                    Resultaten.Add(R);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                string oudeVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                string nieuwVariabele = (string)ZoekenVervangenInfo.VervangObject;
                bool verv = false;
                // The file expression is replaced as a whole only when it is exactly the old name,
                // so a variable inside a longer file expression is not renamed here.
                if (DhBasisVariabelen.Compare(oudeVariabele, mVarBestand) == 0)
                {
                    mVarBestand = nieuwVariabele;
                    verv = true;
                }
                if (DhBasisVariabelen.Compare(oudeVariabele, mVerzameling) == 0)
                {
                    mVerzameling = nieuwVariabele;
                    verv = true;
                }

                DhReEval bestEval = new DhReEval();
                bestEval.Expressie = mIndexExpressie;
                // The evaluator rewrites the index expression and reports whether anything
                // changed; only then is the rewritten text stored back.
                if (bestEval.VervangVariabele(oudeVariabele, nieuwVariabele))
                {
                    mIndexExpressie = bestEval.Expressie;
                    verv = true;
                }
                if (verv)
                {
                    var R = new DhResultaat();
                    R.Object = this;
                    R.Melding = this.ToString();
                    Resultaten.Add(R);
                }
            }
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }

        #endregion
    }
}
