/*
 * Fills a collection variable from one piece of text: an expression is evaluated to a string, the
 * string is split on a separator, and each part is checked and converted to a chosen value type
 * before being added. The parsing constructor reads the sentence 'Maak <type> verzameling
 * <variable> uit <expression> met scheiding <separator>', which ToString writes, one keyword at a
 * time. Four fields hold the variable name, value type, fill expression and separator, and
 * copying, equality, binary and XML storage, checking and search-and-replace all work on those
 * same four. VoerUit does the work at runtime, while Controleer reports problems before the recipe
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieVerzamelingMaken : DhReOperatie
    {
        /// <summary>
        /// Element name for XML storage, also passed to the XML read helpers.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieVerzamelingMaken";
        /// <summary>
        /// Name of the variable that receives the parts.
        /// </summary>
        private string mVerzameling;
        /// <summary>
        /// Type that every part is checked against and converted to; the constructors set it to
        /// DhString.
        /// </summary>
        private LorsaLin.eItemWaardeType mWaardeType ;
        /// <summary>
        /// Expression that must evaluate to a string containing all parts.
        /// </summary>
        private string mVullingExpressie;
        /// <summary>
        /// Separator between parts, ';' by default. It may be longer than one character, because
        /// the split uses a string separator.
        /// </summary>
        private string mScheidingsTeken;
        //---------------------------------------------------------construktie/destruktie-----------------------------
        public DhReOperatieVerzamelingMaken()
        {
            mVerzameling = "";
            mWaardeType = LorsaLin.eItemWaardeType.DhString;
            mVullingExpressie = "";
            mScheidingsTeken = ";";
        }
        public DhReOperatieVerzamelingMaken(Guid ObjectId)
            : base(ObjectId)
        {
            mVerzameling = "";
            mWaardeType = LorsaLin.eItemWaardeType.DhString;
            mVullingExpressie = "";
            mScheidingsTeken = ";";
        }
        /// <summary>
        /// Used by Copy; the base constructor copies the base part, and all four own fields are
        /// copied here.
        /// </summary>
        public DhReOperatieVerzamelingMaken(DhReOperatieVerzamelingMaken Object)
            : base(Object)
        {
            mVerzameling = Object.mVerzameling;
            mVullingExpressie = Object.mVullingExpressie;
            mWaardeType = Object.mWaardeType;
            mScheidingsTeken = Object.mScheidingsTeken;
        }
        /// <summary>
        /// Used only by ContextCopy: takes the object id and base context of the given operation
        /// and sets the own fields to their defaults for the caller to overwrite.
        /// </summary>
        private DhReOperatieVerzamelingMaken(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            mVerzameling = "";
            mWaardeType = LorsaLin.eItemWaardeType.DhString;
            mVullingExpressie = "";
            mScheidingsTeken = ";";
        }
        /// <summary>
        /// Parses in three steps, each on the text to the right of the previous keyword. The part
        /// left of ' verzameling ' is the value type, the part left of ' uit ' is the variable, and
        /// the parts on either side of ' met scheiding ' are the fill expression and the separator.
        /// If a keyword is missing or the type name is rejected, an error is reported through the
        /// reader and the constructor returns early.
        /// </summary>
        public DhReOperatieVerzamelingMaken(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            // Defaults are set first, so after an early return every field not yet parsed still
            // has its default value.
            mVerzameling = "";
            mWaardeType = LorsaLin.eItemWaardeType.DhString;
            mVullingExpressie = "";
            mScheidingsTeken = ";";
            // Drops the leading keyword by its length, so the first line must begin with 'Maak '.
            VoorCommentaar[0] = VoorCommentaar[0].Substring("Maak ".Length);


            int index;
            // Waardetype is eerste keyword
            index = Lezer.ZoekKeyword(VoorCommentaar, " verzameling ");
            if (index < 0)
            {
                Lezer.MaakFoutmelding("Verzameling maken operatie zonder waardetype");
                return;
            }
            List<string> DeelLinks = new List<string>();
            List<string> DeelRechts = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, index, " verzameling ", DeelLinks, DeelRechts);
            // Later keywords are searched for only in the part to the right of this one.
            VoorCommentaar = DeelRechts;

            string DeelString = Lezer.MaakVolledigeString(DeelLinks);
            try
            {
                // TypeFromString signals an unknown type name with a DhException, whose message
                // becomes the parse error.
                mWaardeType = LorsaLin.DhWaarde.TypeFromString(DeelString);
            }
            catch (LorsaLin.DhException Fout)
            {
                Lezer.MaakFoutmelding(Fout.Message);
                return;
            }

            index = Lezer.ZoekKeyword(VoorCommentaar, " uit ");
            if (index < 0)
            {
                Lezer.MaakFoutmelding("Verzameling maken operatie zonder verzameling");
                return;
            }
            DeelLinks = new List<string>();
            DeelRechts = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, index, " uit ", DeelLinks, DeelRechts);
            VoorCommentaar = DeelRechts;

            string LinksVolledig = Lezer.MaakVolledigeString(DeelLinks);
            // For example, 'Lijst uit Tekst met scheiding ...' leaves 'Lijst' here and continues
            // with 'Tekst met scheiding ...'.
            mVerzameling = LinksVolledig;

            index = Lezer.ZoekKeyword(VoorCommentaar, " met scheiding ");
            if (index < 0)
            {
                Lezer.MaakFoutmelding("Verzameling maken operatie zonder scheiding");
                return;
            }
            DeelLinks = new List<string>();
            DeelRechts = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, index, " met scheiding ", DeelLinks, DeelRechts);


            LinksVolledig = Lezer.MaakVolledigeString(DeelLinks);
            mVullingExpressie = LinksVolledig;

            LinksVolledig = Lezer.MaakVolledigeString(DeelRechts);
            // The separator text goes through StringToScheidingsTeken, the counterpart of the
            // ScheidingsTekenToString call in ToString.
            mScheidingsTeken = StringToScheidingsTeken(LinksVolledig);
        }
        public override string Naam
        {
            get { return "Verzameling maken"; }
            // The name is fixed; setting it raises a DhException.
            set { throw new LorsaLin.DhException("Operatie naam kun je niet veranderen"); }
        }
        public override string HelpTekst
        {
            get
            {
                return "Maakt een nieuwe verzameling op basis van een vullingstekst. " +
                    "Het gewenste waardetype en het scheidingsteken zijn in te stellen.";
            }
        }
        public string Verzameling
        {
            get { return mVerzameling; }
            set { mVerzameling = value; }
        }
        public string VullingExpressie
        {
            get { return mVullingExpressie; }
            set { mVullingExpressie = value; }
        }
        public LorsaLin.eItemWaardeType WaardeType
        {
            get { return mWaardeType; }
            set { mWaardeType = value; }
        }
        public string ScheidingsTeken
        {
            get { return mScheidingsTeken; }
            set { mScheidingsTeken = value; }
        }
        //------------------------------------------------------DhBasisObject members--------------------------------
        public override bool Equals(LorsaLin.IDhBasisObject obj)
        {
            // The own fields are compared through ContextEquals, then the base. If the object is
            // of another type, the base comparison alone decides.
            if (obj is DhReOperatieVerzamelingMaken)
            {
                DhReOperatieVerzamelingMaken Operatie = obj as DhReOperatieVerzamelingMaken;
                if (!this.ContextEquals(Operatie))
                    return false;
                if (!base.Equals(obj))	// class base
                    return false;
                return true;
            }
            else
                return base.Equals(obj);
        }
        public override LorsaLin.IDhBasisObject Copy()
        {
            // Deep copy through the copy constructor, including the base part.
            return new DhReOperatieVerzamelingMaken(this);
        }
        /// <summary>
        /// Compares all four fields before the base context. Passing any other type raises a
        /// DhException.
        /// </summary>
        public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieVerzamelingMaken)
            {
                DhReOperatieVerzamelingMaken Operatie = Obj as DhReOperatieVerzamelingMaken;
                if (mVullingExpressie != Operatie.mVullingExpressie)
                    return false;
                if (mWaardeType != Operatie.mWaardeType)
                    return false;
                if (mVerzameling != Operatie.mVerzameling)
                    return false;
                if (mScheidingsTeken != Operatie.mScheidingsTeken)
                    return false;
                return base.ContextEquals(Obj);
            }
            throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieVerzamelingMaken.ContextEquals");
        }
        public override LorsaLin.IDhBasisObject ContextCopy()
        {
            // Builds the copy from the base context copy through the private constructor, then
            // sets all four own fields.
            DhReOperatieVerzamelingMaken Cp = new DhReOperatieVerzamelingMaken(base.ContextCopy() as DhReOperatie);
            Cp.mVullingExpressie = mVullingExpressie;
            Cp.mWaardeType = mWaardeType;
            Cp.mVerzameling = mVerzameling;
            Cp.mScheidingsTeken = mScheidingsTeken;
            return Cp;
        }
        public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
        {
            // Takes over all four fields and then the base context. Any other type raises a
            // DhException.
            if (Obj is DhReOperatieVerzamelingMaken)
            {
                DhReOperatieVerzamelingMaken Operatie = Obj as DhReOperatieVerzamelingMaken;
                mVullingExpressie = Operatie.mVullingExpressie;
                mWaardeType = Operatie.mWaardeType;
                mVerzameling = Operatie.mVerzameling;
                mScheidingsTeken = Operatie.mScheidingsTeken;
                base.ContextReplace(Obj);
                return;
            }
            else
                throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieVerzamelingMaken.ContextReplace");
        }
        public override void Write(BinaryWriter Bestand)
        {
            // Binary layout: version 1, variable name, value type as an int, fill expression,
            // separator, then the base data. Read depends on this exact order.
            int Index = 1;
            Bestand.Write(Index);
            Bestand.Write(mVerzameling);
            // The enum is stored by its number, so changing the numbering of eItemWaardeType would
            // change what stored values read back as.
            Index = (int)mWaardeType;
            Bestand.Write(Index);
            Bestand.Write(mVullingExpressie);
            Bestand.Write(mScheidingsTeken);
            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            int Index = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number raises a DhException before anything
            // else is read.
            if (Index < 1 || Index > 1)
                throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhReOperatieVerzamelingMaken");
            if (Index >= 1)
            {
                mVerzameling = Bestand.ReadString();
                Index = Bestand.ReadInt32();
                mWaardeType = (LorsaLin.eItemWaardeType)Index;
                mVullingExpressie = Bestand.ReadString();
                mScheidingsTeken = Bestand.ReadString();
            }
            base.Read(Bestand);
        }
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement Element = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(Element, 1);
            // The base data goes into the element before the own attributes. The value type is
            // written as its int value, and XmlRead casts it back.
            base.XmlWrite(Element);
            LorsaLin.DhXml.XmlWriteAttribute(Element, "Verzameling", mVerzameling);
            int Tp = (int)WaardeType;
            LorsaLin.DhXml.XmlWriteAttribute(Element, "WaardeType", Tp);
            LorsaLin.DhXml.XmlWriteAttribute(Element, "Vulling", mVullingExpressie);
            LorsaLin.DhXml.XmlWriteAttribute(Element, "Scheiding", mScheidingsTeken);
        }
        public override void XmlRead(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement Element = LorsaLin.DhXml.XmlGetElement(Node);

            int Versie = LorsaLin.DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
            if (Versie >= 1)
            {
                // Relies on the base data being the first child node, which is where XmlWrite puts
                // it.
                base.XmlRead(Element.ChildNodes[0]);
                mVerzameling = LorsaLin.DhXml.XmlReadString(Element, "Verzameling", mKlasseNaam);
                int Tp = LorsaLin.DhXml.XmlReadInt(Element, "WaardeType", mKlasseNaam);
                WaardeType = (LorsaLin.eItemWaardeType)Tp;
                mVullingExpressie = LorsaLin.DhXml.XmlReadString(Element, "Vulling", mKlasseNaam);
                mScheidingsTeken = LorsaLin.DhXml.XmlReadString(Element, "Scheiding", mKlasseNaam);
            }
        }
        //-------------------------------------------------------DhBasisObject members-----------------------------
        public override void Dump()
        {
            // Prints the class name and all four fields to the console, then the base data.
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieVerzamelingMaken");
            Console.Write("Verzameling: ");
            Console.WriteLine(mVerzameling);
            Console.Write("WaardeType: ");
            Console.WriteLine(mWaardeType.ToString());
            Console.Write("Vulling expressie: ");
            Console.WriteLine(mVullingExpressie);
            Console.Write("Scheidingsteken: ");
            Console.WriteLine(mScheidingsTeken);
            base.Dump();
        }
        //----------------------------------------------------------eigen functies--------------------------------
        public override string ToString()
        {
            // Builds the sentence that the parsing constructor reads back. The type and separator
            // go through their string conversions, so they round-trip with TypeFromString and
            // StringToScheidingsTeken.
            return "Maak " + LorsaLin.DhWaarde.TypeToString(mWaardeType) + " verzameling " + mVerzameling + " uit " +
                mVullingExpressie + " met scheiding " + ScheidingsTekenToString(mScheidingsTeken);
        }

        //-------------------------------------------------------recept aanroepen-----------------------------------
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // Pushes a stack trace entry with the fill expression. Every return path below pops it
            // again with the current result.
            LorsaLin.DhStackTrace.Push(LorsaLin.DhStackTrace.LogFilter.Recepten, Naam, VullingExpressie);

            object VerzamelingObject;
            // A null value means the variable holds nothing yet. An empty collection is then
            // created and stored in the variable.
            VerzamelingObject = RuntimeData.Variabelen.GeefWaarde(mVerzameling);
            if (VerzamelingObject == null)
            {
                // Als de variabele nog niet bestaat, dan maken
                DhReVariabele Var = RuntimeData.Variabelen[mVerzameling];
                // The collection is created from the variable's own WaardeType, not from
                // mWaardeType.
                Var.Waarde = DhReVerzameling.MaakVerzameling(Var.WaardeType);
                VerzamelingObject = Var.Waarde;
            }
            // A value that is not a collection fails the step with a message naming the variable.
            if (!DhReVerzameling.IsVerzameling(VerzamelingObject))
            {
                RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type bij maken van verzameling";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // Wraps the collection value so that the parts can be added to it below.
            DhReVerzameling Verzameling = new DhReVerzameling(VerzamelingObject);

            DhReEval Vulling = new DhReEval();
            Vulling.Expressie = mVullingExpressie;
            Vulling.Variabelen = RuntimeData.Variabelen;
            if (!Vulling.VoerUit())
            {
                // The evaluator's own result is reused, with the context of this step appended to
                // its message.
                RuntimeData.Resultaat = Vulling.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij maken van verzameling";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            // Only a string result can be split, so any other type fails the step.
            if (!(Vulling.Uitkomst is string))
            {
                RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "vulling expressie is geen tekst bij maken van verzameling";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            string TeSplitsen = Vulling.Uitkomst as string;
            // One trailing separator is dropped so that it does not produce an empty last part.
            // For example, '1;2;3;' with ';' becomes '1;2;3' and splits into three parts instead
            // of four. Only one separator is removed, so '1;2;;' still ends with an empty part.
            if (TeSplitsen.Length > 0 && mScheidingsTeken.Length > 0)
            {
                // Zorg dat het laatste scheidings teken gelijk is aan de rest
                if (TeSplitsen.EndsWith(mScheidingsTeken))
                    TeSplitsen = TeSplitsen.Substring(0, TeSplitsen.Length - mScheidingsTeken.Length);
            }


            // StringSplitOptions.None keeps empty parts, so an empty string yields one empty part,
            // which is then checked like any other.
            string[] Deel = TeSplitsen.Split(new String[] { mScheidingsTeken }, StringSplitOptions.None);
            for (int i = 0; i < Deel.Length; i++)
            {
                LorsaLin.DhResultaat Res;
                // Each part is checked before it is converted. On failure, the message gives the
                // 1-based part number, so a bad Deel[1] reports ' in vullingdeel 2'. The parts
                // before it have already been added by then.
                Res = LorsaLin.DhWaarde.Check(mWaardeType, Deel[i]);
                if (!Res.Resultaat)
                {
                    RuntimeData.Resultaat = Res;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " in vullingdeel " + (i + 1).ToString() + " bij maken van verzameling";
                    RuntimeData.Resultaat.Object = this;
                    LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                // Converted values are added in the order they appear in the text.
                Verzameling.Add(LorsaLin.DhWaarde.WaardeFromString(mWaardeType, Deel[i]));
            }
            // On success, the stack trace entry is popped with the current runtime result.
            LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }
        //-----------------------------------------------------recept controleren----------------------------------
        public override void Controleer(LorsaLin.DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Collects every problem in Resultaten instead of stopping at the first: an unknown
            // variable, a fill expression that fails the evaluator's check, and an empty separator
            // each give their own entry.
            if (!Variabelen.Controleer(mVerzameling))
            {
                LorsaLin.DhResultaat ResVar = new LorsaLin.DhResultaat();
                ResVar.Resultaat = false;
                ResVar.Melding = mVerzameling + " variabele van maken van verzameling bestaat niet";
                ResVar.Object = this;
                Resultaten.Add(ResVar);
            }
            DhReEval Eval = new DhReEval();
            Eval.Expressie = mVullingExpressie;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                // The evaluator's result object is reused, with the context of this operation
                // added to its message.
                LorsaLin.DhResultaat Res = Eval.Resultaat;
                Res.Melding = Res.Melding + " in vulling van maken van verzameling operatie";
                Res.Object = this;
                Resultaten.Add(Res);
            }
            // Only an empty separator is flagged here. VoerUit skips its trailing-separator
            // trimming in that case.
            if (mScheidingsTeken == "")
            {
                LorsaLin.DhResultaat ScheidingsTekenErr = new LorsaLin.DhResultaat();
                ScheidingsTekenErr.Resultaat = false;
                ScheidingsTekenErr.Melding = "Geen scheidingsteken bij maken van verzameling operatie";
                ScheidingsTekenErr.Object = this;
                Resultaten.Add(ScheidingsTekenErr);
            }
        }

        //-----------------------------------------------------Zoeken_Vervangen------------------------------------
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, LorsaLin.DhResultaten Resultaten)
        {
            // Searching reports this operation once if the name matches the variable or occurs in
            // the fill expression. Replacing may update either or both, and still reports the
            // operation only once. In both cases control then passes to the base class.
            switch (ZoekenVervangenInfo.Aktie)
            {
                case eZoekenVervangenAktie.ZoekenVariabele:
                    {
                        string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                        DhReEval TestEval = new DhReEval();
                        bool Gevonden;
                        // Variable names are compared through DhBasisVariabelen.Compare. The fill
                        // expression is searched only when the names differ.
                        if (LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0)
                            Gevonden = true;
                        else
                        {
                            TestEval.Expressie = mVullingExpressie;
                            Gevonden = TestEval.ZoekVariabele(ZoekVariabele);
                        }
                        if (Gevonden)
                        {
                            LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat();
                            Res.Object = this;
                            Res.Melding = ToString();
                            Resultaten.Add(Res);
                        }
                    }
                    break;
                case eZoekenVervangenAktie.VervangenVariabele:
                    {
                        bool Vervangen = false;
                        string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                        string VervangVariabele = (string)ZoekenVervangenInfo.VervangObject;

                        // The variable and the fill expression are handled independently, so a
                        // name used in both places is replaced in each.
                        if (LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0)
                        {
                            mVerzameling = VervangVariabele;
                            Vervangen = true;
                        }
                        DhReEval Vulling = new DhReEval();
                        Vulling.Expressie = mVullingExpressie;
                        // The rewritten expression is taken from the evaluator only when it
                        // reports a replacement.
                        if (Vulling.VervangVariabele(ZoekVariabele, VervangVariabele))
                        {
                            mVullingExpressie = Vulling.Expressie;
                            Vervangen = true;
                        }
                        if (Vervangen)
                        {
                            LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat();
                            Res.Object = this;
                            Res.Melding = ToString();
                            Resultaten.Add(Res);
                        }
                    }
                    break;
            }
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }
    }
}
