/*
 * Reads a delimited table file and stores one cell, chosen by column header and row id, in a
 * recipe variable. The parsing constructor splits recipe text on the keywords " rij ", " uit " and
 * " Scheidingsteken: " into three expression strings and a separator, with the target variable
 * name given separately. VoerUit evaluates the expressions against the runtime variables, loads
 * the table through DhReTabelDocument and passes it to GeefTabelWaarde for the lookup. The five
 * string fields form the operation's context and are compared, copied, replaced, written to binary
 * and XML, and renamed together. A new field therefore has to be added to each of those members.
 * Controleer runs the same expression checks without opening the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DhObject;
using DhDocument;
using System.Linq;

namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieTabelWaarde : DhReOperatie
    {
        /// <summary>
        /// Element name under which XmlWrite stores this operation; XmlRead also passes it to
        /// DhXml, so changing it changes the stored XML format.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieTabelWaarde";
        /// <summary>
        /// Expression that evaluates to the table file name; it can be a quoted literal or can
        /// combine literals and variables.
        /// </summary>
        private string mTeLezen;
        /// <summary>
        /// Column separator given to DhReTabelDocument; every constructor except the copy
        /// constructor starts it as a tab.
        /// </summary>
        private string mScheidingsTeken;
        /// <summary>
        /// Expression that evaluates to the column header to look up.
        /// </summary>
        private string mKolomKop;
        /// <summary>
        /// Expression that evaluates to the row id to look up.
        /// </summary>
        private string mTeZoeken;
        /// <summary>
        /// Name of the variable that receives the cell value; unlike the three fields above it is a
        /// plain name, not an expression.
        /// </summary>
        private string mTabelWaarde;

        public DhReOperatieTabelWaarde()
        {
            mTeLezen = string.Empty;
            mKolomKop = "";
            mScheidingsTeken = "\t";
            mTabelWaarde = "";
            mTeZoeken = "";
        }

        public DhReOperatieTabelWaarde(System.Guid ObjectId) : base(ObjectId)
        {
            mTeLezen = string.Empty;
            mKolomKop = "";
            mScheidingsTeken = "\t";
            mTabelWaarde = "";
            mTeZoeken = "";
        }

        /// <summary>
        /// Used by Copy; copies the five context fields and leaves the rest to the base copy
        /// constructor.
        /// </summary>
        public DhReOperatieTabelWaarde(DhReOperatieTabelWaarde Object) : base(Object)
        {
            mTeLezen = Object.mTeLezen;
            mKolomKop = Object.mKolomKop;
            mScheidingsTeken = Object.mScheidingsTeken;
            mTabelWaarde = Object.mTabelWaarde;
            mTeZoeken = Object.mTeZoeken;
        }

        /// <summary>
        /// Used only by ContextCopy: it takes over the ObjectId and base context of a base-class
        /// context copy and starts with default fields, which ContextCopy then overwrites.
        /// </summary>
        private DhReOperatieTabelWaarde(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            mTeLezen = string.Empty;
            mKolomKop = "";
            mScheidingsTeken = "\t";
            mTabelWaarde = "";
            mTeZoeken = "";
        }

        /// <summary>
        /// Parses the remaining text by splitting on ' rij ', then ' uit ' in the remainder, then '
        /// Scheidingsteken: ' in what is left. For example 'K rij R uit B Scheidingsteken: T' gives
        /// mKolomKop 'K', mTeZoeken 'R', mTeLezen 'B' and the separator converted from 'T'. When a
        /// keyword is missing, MaakFoutmelding is called and parsing stops: fields parsed so far
        /// keep their values and the rest keep their defaults.
        /// </summary>
        public DhReOperatieTabelWaarde(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
        {
            mTeLezen = string.Empty;
            mKolomKop = "";
            mScheidingsTeken = "\t";
            mTeZoeken = "";

            // The list is changed in place, so the caller's first entry is shortened as well.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(18);
            mTabelWaarde = VarNaam;

            // ZoekKeyword returns a negative index when the keyword is absent; each of the three
            // checks ends parsing at that point.
            int ZoekIndex = Lezer.ZoekKeyword(VoorCommentaar, " rij ");
            if (ZoekIndex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Tabelwaarde operatie");
                return;
            }
            List<string> Eerste = new List<string>();
            List<string> Tweede = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, ZoekIndex, " rij ", Eerste, Tweede);
            mKolomKop = Lezer.MaakVolledigeString(Eerste);
            ZoekIndex = Lezer.ZoekKeyword(Tweede, " uit ");
            if (ZoekIndex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Tabelwaarde operatie");
                return;
            }
            List<string> Eerste2 = new List<string>();
            List<string> Tweede2 = new List<string>();
            Lezer.SplitsOpKeyword(Tweede, ZoekIndex, " uit ", Eerste2, Tweede2);
            mTeZoeken = Lezer.MaakVolledigeString(Eerste2);
            ZoekIndex = Lezer.ZoekKeyword(Tweede2, " Scheidingsteken: ");
            if (ZoekIndex < 0)
            {
                Lezer.MaakFoutmelding("Illegale Tabelwaarde operatie");
                return;
            }
            List<string> Eerste3 = new List<string>();
            List<string> Tweede3 = new List<string>();
            Lezer.SplitsOpKeyword(Tweede2, ZoekIndex, " Scheidingsteken: ", Eerste3, Tweede3);
            mTeLezen = Lezer.MaakVolledigeString(Eerste3);
            // StringToScheidingsTeken turns the separator text into the separator itself;
            // Write(TextWriter, int) uses ScheidingsTekenToString for the reverse direction.
            mScheidingsTeken = StringToScheidingsTeken(Lezer.MaakVolledigeString(Tweede3));

        }

        /// <summary>
        /// Also used as the stack-trace label pushed at the start of VoerUit.
        /// </summary>
        public override string Naam
        {
            get { return "Tabel waarde"; }
        }

        public override string HelpTekst
        {
            get
            {
                return "Leest een tabelbestand in en geeft een celwaarde terug";
            }
        }

        
        public string TeLezen 
        { 
            get 
            {     
                return mTeLezen; 
            } 
            set 
            {     
                mTeLezen = value; 
            } 
        }
        
        public string ScheidingsTeken 
        { 
            get 
            {     
                return mScheidingsTeken; 
            } 
            set 
            {     
                mScheidingsTeken = value; 
            } 
        }
        
        public string KolomKop 
        { 
            get 
            {     
                return mKolomKop; 
            } 
            set 
            {     
                mKolomKop = value; 
            } 
        }
        
        public string TeZoeken 
        { 
            get 
            {     
                return mTeZoeken; 
            } 
            set 
            {     
                mTeZoeken = value; 
            } 
        }
        
        public string TabelWaarde 
        { 
            get 
            {     
                return mTabelWaarde; 
            } 
            set 
            {     
                mTabelWaarde = value; 
            } 
        }
        
        /// <summary>
        /// The five context fields are compared only when obj is of this type; for any other type
        /// the result rests on base.Equals alone.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            if (obj is DhReOperatieTabelWaarde)
            {
                DhReOperatieTabelWaarde Obj = obj as DhReOperatieTabelWaarde;
                if (!ContextEquals(Obj))
                    return false;
            }
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Full copy including base data through the copy constructor; ContextCopy builds from
        /// base.ContextCopy() instead.
        /// </summary>
        public override IDhBasisObject Copy()
        {
            return new DhReOperatieTabelWaarde(this);
        }
        
        /// <summary>
        /// Compares the fields as case-sensitive strings, then the base context. Any other type
        /// throws DhException instead of returning false, so callers must only compare like with
        /// like.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieTabelWaarde Object)
            {
                if (Object.mTeLezen != mTeLezen)
                    return false;
                
                if (Object.mScheidingsTeken != mScheidingsTeken)
                    return false;
                
                if (Object.mKolomKop != mKolomKop)
                    return false;
                
                if (Object.mTeZoeken != mTeZoeken)
                    return false;
                
                if (Object.mTabelWaarde != mTabelWaarde)
                    return false;
                
                return base.ContextEquals(Obj);
            }
            else
                throw new DhException("Illegale aanroep van DhReOperatieTabelWaarde.ContextEquals");
        }
        
        /// <summary>
        /// Wraps base.ContextCopy(), cast to DhReOperatie, in the private constructor and then
        /// fills in this class's five fields.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhReOperatieTabelWaarde Obj = new DhReOperatieTabelWaarde(base.ContextCopy() as DhReOperatie);
            Obj.mTeLezen = mTeLezen;
            Obj.mKolomKop = mKolomKop;
            Obj.mScheidingsTeken = mScheidingsTeken;
            Obj.mTabelWaarde = mTabelWaarde;
            Obj.mTeZoeken = mTeZoeken;

            return Obj;
        }
        
        /// <summary>
        /// Takes over the five fields and then the base context; like ContextEquals it throws for
        /// any other type.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieTabelWaarde Object)
            {
                mTeLezen = Object.mTeLezen;
                mKolomKop = Object.mKolomKop;
                mScheidingsTeken = Object.mScheidingsTeken;
                mTabelWaarde = Object.mTabelWaarde;
                mTeZoeken = Object.mTeZoeken;
                
                base.ContextReplace(Obj);
            }
            else
                throw new DhException("Illegale aanroep van DhReOperatieTabelWaarde.ContextReplace");
        }
        
        /// <summary>
        /// Binary layout: version int 1, then TeLezen, KolomKop, ScheidingsTeken, TabelWaarde and
        /// TeZoeken as length-prefixed strings, then the base data. Read consumes the same order,
        /// so the two must change together.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int mVersie = 1;
            Bestand.Write(mVersie);
            Bestand.Write(mTeLezen);
            Bestand.Write(mKolomKop);
            Bestand.Write(mScheidingsTeken);
            Bestand.Write(mTabelWaarde);
            Bestand.Write(mTeZoeken);
            base.Write(Bestand);
        }
        
        public override void Read(BinaryReader Bestand)
        {
            // Only version 1 is accepted; any other value throws before a field is read.
            int mVersie = Bestand.ReadInt32();
            if (mVersie < 1 || mVersie > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieTabelWaarde");
            
            if (mVersie >= 1)
            {
                mTeLezen = Bestand.ReadString();
                mKolomKop = Bestand.ReadString();
                mScheidingsTeken = Bestand.ReadString();
                mTabelWaarde = Bestand.ReadString();
                mTeZoeken = Bestand.ReadString();
            }

            base.Read(Bestand);
        }
        
        /// <summary>
        /// Fields are stored as attributes of this element, and the base data is written beneath
        /// it.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement XmlObject = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(XmlObject, 1);
            base.XmlWrite(XmlObject);
            DhXml.XmlWriteAttribute(XmlObject, "TeLezen", mTeLezen);
            DhXml.XmlWriteAttribute(XmlObject, "KolomKop", mKolomKop);
            DhXml.XmlWriteAttribute(XmlObject, "Scheidingsteken", mScheidingsTeken);
            DhXml.XmlWriteAttribute(XmlObject, "TabelWaarde", mTabelWaarde);
            DhXml.XmlWriteAttribute(XmlObject, "TeZoeken", mTeZoeken);
        }
        
        public override void XmlRead(XmlNode Node)
        {
            XmlElement XmlObject = DhXml.XmlGetElement(Node);
            int mVersie = DhXml.XmlReadVersion(XmlObject, 1, mKlasseNaam);
            if (mVersie >= 1)
            {
                // The base object is read from the first child node, which is where base.XmlWrite
                // placed it.
                base.XmlRead(XmlObject.ChildNodes[0]);
                mTeLezen = DhXml.XmlReadString(XmlObject, "TeLezen", mKlasseNaam);
                mKolomKop = DhXml.XmlReadString(XmlObject, "KolomKop", mKlasseNaam);
                mScheidingsTeken = DhXml.XmlReadString(XmlObject, "Scheidingsteken", mKlasseNaam);
                mTabelWaarde = DhXml.XmlReadString(XmlObject, "TabelWaarde", mKlasseNaam);
                mTeZoeken = DhXml.XmlReadString(XmlObject, "TeZoeken", mKlasseNaam);
            }
        }
        
        /// <summary>
        /// Prints the fields to the console and then the base data.
        /// </summary>
        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhReOperatieTabelWaarde");
            
            System.Console.Write("Bestand:");
            System.Console.Write(mTeLezen);
            
            System.Console.Write("KolomKop: ");
            System.Console.WriteLine(mKolomKop);
            
            System.Console.Write("Scheidingsteken: ");
            System.Console.WriteLine(mScheidingsTeken);
            
            System.Console.Write("TabelWaarde: ");
            System.Console.WriteLine(mTabelWaarde);

            System.Console.Write("TeZoeken");
            System.Console.WriteLine(mTeZoeken);
            
            base.Dump();
        }
        
        /// <summary>
        /// Writes the operation as one indented recipe line: ToString() followed by the separator
        /// in text form. This is the same keyword layout that the parsing constructor reads back.
        /// </summary>
        public override void Write(TextWriter Schrijver, int Nivo)
        {
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo, false);
            Schrijver.Write(ToString());
            Schrijver.Write(" Scheidingsteken: " + ScheidingsTekenToString(mScheidingsTeken));
            WriteEnd(Schrijver);
        }

        /// <summary>
        /// Example: mTabelWaarde 'x', mKolomKop 'K', mTeZoeken 'R', mTeLezen 'B' give 'x :=
        /// Tabelwaarde kolom K rij R uit B'.
        /// </summary>
        public override string ToString()
        {
            return mTabelWaarde + " := Tabelwaarde kolom " + mKolomKop + " rij " + mTeZoeken + " uit " + mTeLezen;
        }


        /// <summary>
        /// Checks the target variable and the file expression, evaluates the column, row and file
        /// expressions in that order, reads the table and converts the cell to the target
        /// variable's type. Every exit pops DhStackTrace once for each push made so far: once
        /// before the file frame is pushed, twice after. On failure RuntimeData.Resultaat holds the
        /// message, points at this operation and false is returned.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // This frame carries the unevaluated file expression; the resolved name gets its own
            // frame further on.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, TeLezen);
            // A null result means no variable of that name exists in this run.
            DhReVariabele WaarVar = RuntimeData.Variabelen[mTabelWaarde];
            if (WaarVar == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mTabelWaarde + " variabele bestaat niet bij Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            if (string.IsNullOrEmpty(mTeLezen))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Kan bestand niet vinden in Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            
            // One evaluator is reused for all three expressions; each VoerUit leaves its value in
            // Uitkomst, which is read before the next expression is set.
            DhReEval Evaluator = new DhReEval();
            Evaluator.Variabelen = RuntimeData.Variabelen;
            Evaluator.Expressie = mKolomKop;
            // On an evaluation error the evaluator's own result is kept and only extended with the
            // location, so its message text comes first.
            if (!Evaluator.VoerUit())
            {
                RuntimeData.Resultaat = Evaluator.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " in kolom-expressie bij Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // Each expression must produce a string; any other value type is rejected here.
            if (!(Evaluator.Uitkomst is string))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mKolomKop + " van verkeerd type bij Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            string Kolom = Evaluator.Uitkomst as string;
            Evaluator.Expressie = mTeZoeken;
            if (!Evaluator.VoerUit())
            {
                RuntimeData.Resultaat = Evaluator.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " in zoek-expressie bij Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            if (!(Evaluator.Uitkomst is string))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mTeZoeken + " van verkeerd type bij Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            string Id = Evaluator.Uitkomst as string;
            Evaluator.Expressie = mTeLezen;
            if (!Evaluator.VoerUit())
            {
                RuntimeData.Resultaat = Evaluator.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " in bestandsnaam bij Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            if (!(Evaluator.Uitkomst is string))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mTeLezen + " van verkeerd type bij Tabelwaarde operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            string BestandsNaam = Evaluator.Uitkomst as string;
            // Second stack-trace frame, for the resolved file; every exit from here on pops twice.
            DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, "bestand", BestandsNaam);

            // Separator and file name are set before VerversVoorScheidingsTeken is called. The
            // table is then taken from Inhoud, and a null or non-table Inhoud leaves HetResultaat
            // null for the Check below.
            DhReTabelDocument TabelDoc = new DhReTabelDocument();
            TabelDoc.ScheidingsTeken = mScheidingsTeken;
            TabelDoc.BestandsNaam = BestandsNaam;
            TabelDoc.VerversVoorScheidingsTeken();
            DhReTabel Tabel = TabelDoc.Inhoud as DhReTabel;
            string HetResultaat = null;
            if (Tabel != null)
            {
                // A missing column or row comes back as DhWaarde.NullString, not as an error; see
                // GeefTabelWaarde.
                RuntimeData.Resultaat = GeefTabelWaarde(Tabel, Kolom, Id, out HetResultaat);
                if (!RuntimeData.Resultaat.Resultaat)
                {
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij Tabelwaarde operatie";
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            // The cell text is checked against the target variable's type and converted only if
            // the check passes; otherwise null goes to ControleerEnZetWaarde. If that rejects the
            // value, the Check result is replaced by a compatibility error.
            RuntimeData.Resultaat = DhWaarde.Check(WaarVar.WaardeType, HetResultaat);
            object HetResultaatEigenlijk = null;
            if (RuntimeData.Resultaat.Resultaat)
                HetResultaatEigenlijk = DhWaarde.WaardeFromString(WaarVar.WaardeType, HetResultaat);
            if (!WaarVar.ControleerEnZetWaarde(HetResultaatEigenlijk))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Variabele " + WaarVar.Naam + " krijgt een niet-compatibele waarde";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // Success: the two frames pushed above are popped with the Check result.
            DhStackTrace.Pop(RuntimeData.Resultaat);
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }


        /// <summary>
        /// Static check that does not read the file: it validates the file, row and column
        /// expressions against the declared variables and checks that the target variable exists.
        /// It adds one DhResultaat per problem to Resultaten and does not stop at the first
        /// problem.
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            DhReEval Evaluator = new DhReEval();
            Evaluator.Expressie = mTeLezen;
            Evaluator.Variabelen = Variabelen;
            if (!Evaluator.Controleer())
            {
                DhResultaat R = Evaluator.Resultaat;
                R.Melding = R.Melding + " in lees operatie";
                R.Object = this;
                Resultaten.Add(R);
            }
            if (string.IsNullOrEmpty(mTeLezen))
            {
                DhResultaat R2 = new DhResultaat();
                R2.Resultaat = false;
                R2.Melding = "Kan bestand niet vinden in lees operatie";
                R2.Object = this;
                Resultaten.Add(R2);
            }
            
            // Applies only to a literal name with exactly one pair of surrounding quotes. Example:
            // '"t.txt"' has length 7 and its next quote is at 6, so 't.txt' is checked, while
            // '"a"+x' has its next quote at 2 and is skipped. If GeefRelatiefPad returns the full
            // path unchanged, the file is reported as lying outside the known directories.
            if (mTeLezen.StartsWith("\"") && (mTeLezen.IndexOf("\"", 1) == (mTeLezen.Length - 1)))
            {
                string subString = mTeLezen.Substring(1, mTeLezen.Length - 2);
                string volledigPad = DhBestandsSysteem.GeefVolledigPad(subString);
                if (volledigPad == DhBestandsSysteem.GeefRelatiefPad(volledigPad))
                {
                    DhResultaat RR = new DhResultaat();
                    RR.Resultaat = false;
                    RR.Melding = subString + " staat niet onder de SyveNex, Buro of Project directory";
                    RR.Object = this;
                    Resultaten.Add(RR);
                }
            }
            
            // The target is a plain variable name, so it is looked up directly rather than
            // evaluated.
            if (!Variabelen.Controleer(mTabelWaarde))
            {
                DhResultaat R = new DhResultaat();
                R.Resultaat = false;
                R.Melding = mTabelWaarde + " variabele van Tabel waarde operatie bestaat niet";
                R.Object = this;
                Resultaten.Add(R);
            }
            Evaluator.Expressie = mTeZoeken;
            if (!Evaluator.Controleer())
            {
                DhResultaat R = Evaluator.Resultaat;
                R.Melding = R.Melding + " bij Zoek-expressie in Tabel waarde operatie";
                R.Object = this;
                Resultaten.Add(R);
            }
            Evaluator.Expressie = mKolomKop;
            if (!Evaluator.Controleer())
            {
                DhResultaat R = Evaluator.Resultaat;
                R.Melding = R.Melding + " bij kolom-expressie in Tabel waarde operatie";
                R.Object = this;
                Resultaten.Add(R);
            }
        }
        
        /// <summary>
        /// Adds this operation's file expression, lowercased, to Bestanden. The text is split on
        /// double quotes with empty pieces dropped, each piece that contains '+' or equals a
        /// variable name (ignoring case) becomes '*', and the pieces are joined again. Example:
        /// '"a" + pad' splits into 'a' and ' + pad' and gives 'a*'; a bare variable name gives '*'.
        /// </summary>
        public override void GeefGebruikteBestanden(List<string> Bestanden, DhReVariabelen Variabelen, bool FilterDubbele)
        {
            char[] PathDelimiter = "\"".ToCharArray();
            string[] doppelKomma = mTeLezen.ToLower().Split(PathDelimiter, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < doppelKomma.Length; i++)
            {
                if (doppelKomma[i].Contains("+") || Variabelen.Cast<DhReVariabele>().Any(v => v.Naam.ToLower() == doppelKomma[i].ToLower()))
                {
                    doppelKomma[i] = "*";
                }
            }
            string result = "";
            for (int i = 0; i < doppelKomma.Length; ++i)
            {
                result = result + doppelKomma[i];
            }
            // Duplicates are matched exactly, but both sides are already lowercased, so names that
            // differ only in case count as the same.
            if (FilterDubbele && Bestanden.IndexOf(result) >= 0)
                return;
            Bestanden.Add(result);
        }

        /// <summary>
        /// Searching reports this operation once if the name equals the target variable or occurs
        /// in the file, column or row expression, checked in that order and stopping at the first
        /// hit. Replacing renames the target when the names compare equal and rewrites each
        /// expression that the evaluator reports as changed, then reports the operation once if
        /// anything changed. The base class is called afterwards for every action.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            if(ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                string ZoekString = (string)ZoekenVervangenInfo.ZoekObject;
                bool BijGevonden = false;                
                DhReEval Evaluator = new DhReEval();
                
                // Compare returning 0 counts as a match on the target variable name.
                BijGevonden = DhBasisVariabelen.Compare(ZoekString, mTabelWaarde) == 0;
                if (!BijGevonden)
                {
                    Evaluator.Expressie = mTeLezen;
                    BijGevonden = Evaluator.ZoekVariabele(ZoekString);
                }
                if (!BijGevonden)
                {
                    Evaluator.Expressie = mKolomKop;
                    BijGevonden = Evaluator.ZoekVariabele(ZoekString);
                }
                if (!BijGevonden)
                {
                    Evaluator.Expressie = mTeZoeken;
                    BijGevonden = Evaluator.ZoekVariabele(ZoekString);
                }
                
                if (BijGevonden)
                {
                    DhResultaat R = new DhResultaat();
                    R.Object = this;
                    R.Melding = this.ToString();
                    Resultaten.Add(R);
                }          
            }
            else if(ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                string VariableNaam = (string)ZoekenVervangenInfo.ZoekObject;
                string NieuweNaam = (string)ZoekenVervangenInfo.VervangObject;
                bool BijVervangen = false;
                
                if (DhBasisVariabelen.Compare(VariableNaam, mTabelWaarde) == 0)
                {
                    mTabelWaarde = NieuweNaam;
                    BijVervangen = true;
                }
                
                DhReEval Evaluator = new DhReEval();
                Evaluator.Expressie = mTeLezen;
                if (Evaluator.VervangVariabele(VariableNaam, NieuweNaam))
                {
                    mTeLezen = Evaluator.Expressie;
                    BijVervangen = true;
                }
                Evaluator.Expressie = mKolomKop;
                if (Evaluator.VervangVariabele(VariableNaam, NieuweNaam))
                {
                    mKolomKop = Evaluator.Expressie;
                    BijVervangen = true;
                }
                Evaluator.Expressie = mTeZoeken;
                if (Evaluator.VervangVariabele(VariableNaam, NieuweNaam))
                {
                    mTeZoeken = Evaluator.Expressie;
                    BijVervangen = true;
                }
                
                if (BijVervangen)
                {
                    DhResultaat R = new DhResultaat();
                    R.Object = this;
                    // ToString() is taken after renaming, so the entry shows the new text.
                    R.Melding = this.ToString();
                    Resultaten.Add(R);
                }                
            }

            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }
 
        /// <summary>
        /// Finds the column by header and the row by Id, both ignoring case and taking the first
        /// match, then returns the cell at the column's Nummer. A missing column or row gives
        /// DhWaarde.NullString, while a row with too few cells gives an empty string, so the two
        /// cases stay distinct. R is returned as created on every path. Example: header 'prijs'
        /// matches 'Prijs' with Nummer 2, and row cells ['A1','x','12'] give '12'; with only two
        /// cells the result is ''.
        /// </summary>
        private DhResultaat GeefTabelWaarde(DhReTabel Tabel, string Kop, string Id, out string Waarde)
        {
            DhResultaat R = new DhResultaat();
            Waarde = "";
            DhTabelKolom k = Tabel.Kolommen.Where(c => c.KolomKop.ToLower() == Kop.ToLower()).FirstOrDefault();
            if (k == null)
            {
                Waarde = DhWaarde.NullString;
                return R;
            }
                
            // Nummer is used directly as the index into CelWaarden, so it has to match the cell
            // positions in each row.
            int KolomIndex = k.Nummer;
            DhTabelRij r = Tabel.Rijen.Where(rij => rij.Id.ToLower() == Id.ToLower()).FirstOrDefault();
            if (r == null)
            {
                Waarde = DhWaarde.NullString;
                return R;
            }

            if (r.CelWaarden.Count <= KolomIndex)
            {
                Waarde = "";
                return R;
            }
            Waarde = r.CelWaarden[KolomIndex];
            return R;
        }
    }
}
