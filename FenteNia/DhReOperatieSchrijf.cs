/*
 * Saves a geometry held in a recipe variable to a .dhg file under Data\__TESTRECEPTEN\, and
 * handles that step's text form, copying, equality, binary and XML storage, checking and variable
 * search-and-replace. The parsing constructor reads the same sentence that ToString writes, so the
 * two must stay in step. VoerUit does nothing during a normal run; the file is written only from
 * Ontkever, and only once the debug info reports the begin point as found. Two string fields are
 * used by every member: mVerzameling names the variable, and mTeSchrijven is an expression that is
 * evaluated to get the file name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieSchrijf : DhReOperatie
    {
        /// <summary>
        /// Element name for XML storage, also passed to the XML read helpers in their error
        /// context.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieSchrijf";
        /// <summary>
        /// Holds expression text, not a literal file name; Ontkever evaluates it against the recipe
        /// variables.
        /// </summary>
        private string mTeSchrijven;
        /// <summary>
        /// Name of the recipe variable whose value is written out.
        /// </summary>
        private string mVerzameling;
        //---------------------------------------------------------construktie/destruktie-----------------------------
        public DhReOperatieSchrijf()
        {
            mTeSchrijven = "";
            mVerzameling = "";
        }
        public DhReOperatieSchrijf(Guid ObjectId)
            : base(ObjectId)
        {
            mTeSchrijven = "";
            mVerzameling = "";
        }
        /// <summary>
        /// Used by Copy; the base constructor copies the base part, and the two strings are copied
        /// here.
        /// </summary>
        public DhReOperatieSchrijf(DhReOperatieSchrijf Object)
            : base(Object)
        {
            mTeSchrijven = Object.mTeSchrijven;
            mVerzameling = Object.mVerzameling;
        }
        /// <summary>
        /// Used only by ContextCopy: takes the object id and, through the base ContextReplace, the
        /// base context of the given operation, and leaves the own fields empty for the caller to
        /// fill.
        /// </summary>
        private DhReOperatieSchrijf(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            mTeSchrijven = "";
            mVerzameling = "";
        }
        /// <summary>
        /// Parses the text form that ToString produces. For example, the first line 'Schrijf Geo
        /// weg als Naam in Data\__TESTRECEPTEN\' loses its 'Schrijf ' prefix and is split on ' weg
        /// als ' into 'Geo' (the variable) and 'Naam in Data\__TESTRECEPTEN\'. The folder suffix is
        /// then cut off, leaving 'Naam' as the file name expression.
        /// </summary>
        public DhReOperatieSchrijf(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            // Drops the leading keyword by its length, so the first line must begin with 'Schrijf
            // '.
            VoorCommentaar[0] = VoorCommentaar[0].Substring("Schrijf ".Length);
 
            int index;
            index = Lezer.ZoekKeyword(VoorCommentaar, " weg als ");
 
            List<string> DeelLinks = new List<string>();
            List<string> DeelRechts = new List<string>();
            Lezer.SplitsOpKeyword(VoorCommentaar, index, " weg als ", DeelLinks, DeelRechts);
 
            mVerzameling = Lezer.MaakVolledigeString(DeelLinks);
            String MaakVolledigeString = Lezer.MaakVolledigeString(DeelRechts);

            // verwijder " in " en alles wat er achter komt Data\__TESTRECEPTEN\

            MaakVolledigeString = MaakVolledigeString.Substring(0, MaakVolledigeString.Length - " in Data\\__TESTRECEPTEN\\".Length);

            mTeSchrijven = MaakVolledigeString;
        }
        public override string Naam
        {
            get { return "Schrijf"; }
        }
        public override string HelpTekst
        {
            get
            {
                return "Schrijf een geometrie weg. Werkt ALLEEN wanneer Receptdebug actief is.\r\n" +
                    "Wordt weggeschreven in Data\\__TESTRECEPTEN\\.\r\n" +
                    "Eventueel bestaande bestanden worden overschreven";
            }
        }
        public string TeSchrijven
        {
            get { return mTeSchrijven; }
            set { mTeSchrijven = value; }
        }
        public string Verzameling
        {
            get { return mVerzameling; }
            set { mVerzameling = value; }
        }
        //------------------------------------------------------DhBasisObject members--------------------------------
        public override bool Equals(LorsaLin.IDhBasisObject obj)
        {
            // Base state is compared first, then both strings. If the object is of another type,
            // the base comparison alone decides.
            if (obj is DhReOperatieSchrijf)
            {
                if (!base.Equals(obj))	// class base
                    return false;
                DhReOperatieSchrijf Schrijf = obj as DhReOperatieSchrijf;
                if (!Schrijf.mTeSchrijven.Equals(mTeSchrijven))
                    return false;
                if (Schrijf.mVerzameling != mVerzameling)
                    return false;
                return true;
            }
            else
                return base.Equals(obj);
        }
        /// <summary>
        /// Deep copy through the copy constructor, including the base part.
        /// </summary>
        public override LorsaLin.IDhBasisObject Copy()
        {
            return new DhReOperatieSchrijf(this);
        }
        /// <summary>
        /// Compares the two own strings before the base context. Passing any type other than
        /// DhReOperatieSchrijf raises a DhException.
        /// </summary>
        public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieSchrijf)
            {
                DhReOperatieSchrijf Schrijf = Obj as DhReOperatieSchrijf;
                if (!Schrijf.mTeSchrijven.Equals(mTeSchrijven))
                    return false;
                if (Schrijf.mVerzameling != mVerzameling)
                    return false;
                return base.ContextEquals(Obj);
            }
            throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieSchrijf.ContextEquals");
        }
        public override LorsaLin.IDhBasisObject ContextCopy()
        {
            // Builds the copy from the base context copy through the private constructor, so the
            // object id and base context come from the base; the own fields are set afterwards.
            DhReOperatieSchrijf Cp = new DhReOperatieSchrijf(base.ContextCopy() as DhReOperatie);
            Cp.mTeSchrijven = mTeSchrijven;
            Cp.mVerzameling = mVerzameling;
            return Cp;
        }
        public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
        {
            // Takes over both strings and then the base context. Any other type raises a
            // DhException.
            if (Obj is DhReOperatieSchrijf)
            {
                DhReOperatieSchrijf Schrijf = Obj as DhReOperatieSchrijf;
                mTeSchrijven = Schrijf.mTeSchrijven;
                mVerzameling = Schrijf.mVerzameling;
                base.ContextReplace(Obj);
                return;
            }
            else
                throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieSchrijf.ContextReplace");
        }
        public override void Write(BinaryWriter Bestand)
        {
            // Binary layout: version number 1, the file name expression, the variable name, then
            // the base data. Read expects exactly this order.
            int Index = 1;
            Bestand.Write(Index);
            Bestand.Write(mTeSchrijven);
            Bestand.Write(mVerzameling);
            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            int Index = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number raises a DhException before anything
            // else is read.
            if (Index < 1 || Index > 1)
                throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhReOperatieSchrijf");
            if (Index == 1)
            {
                mTeSchrijven = Bestand.ReadString();
                mVerzameling = Bestand.ReadString();
            }
            base.Read(Bestand);
        }
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement Element = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(Element, 1);
            // The base data is written into this element before the own attributes, and XmlRead
            // reads it back from the first child node.
            base.XmlWrite(Element);
            LorsaLin.DhXml.XmlWriteAttribute(Element, "TeSchrijven", mTeSchrijven);
            LorsaLin.DhXml.XmlWriteAttribute(Element, "Verzameling", mVerzameling);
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
                mTeSchrijven = LorsaLin.DhXml.XmlReadString(Element, "TeSchrijven", mKlasseNaam);
                mVerzameling = LorsaLin.DhXml.XmlReadString(Element, "Verzameling", mKlasseNaam);
            }
        }
        //-------------------------------------------------------DhBasisObject members-----------------------------
        public override void Dump()
        {
            // Prints the class name and both fields to the console, then the base data.
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieSchrijf");
            Console.Write("TeSchrijven:");
            Console.Write(mTeSchrijven);
            Console.Write("Verzameling: ");
            Console.WriteLine(mVerzameling);
            base.Dump();
        }
        //----------------------------------------------------------eigen functies--------------------------------
        public override string ToString()
        {
            // Builds the sentence that the parsing constructor reads back. For example,
            // Verzameling 'Geo' and TeSchrijven 'Naam' give 'Schrijf Geo weg als Naam in
            // Data\__TESTRECEPTEN\'. A null or empty expression is written as nothing.
            string TeSchrijven = "";
            if (!string.IsNullOrEmpty(mTeSchrijven))
                TeSchrijven = mTeSchrijven;
            return "Schrijf " + mVerzameling + " weg als " + TeSchrijven + " in Data\\__TESTRECEPTEN\\";
        }

        //-------------------------------------------------------recept aanroepen-----------------------------------
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            //doet niets
            return true;
        }
        //-------------------------------------------------------Ontkevering-----------------------------------
        public override bool Ontkever(DhReDebug DebugInfo)
        {
            // Outside the debug section that starts once the begin point is found, the step does
            // nothing and reports success. Inside it, the variable must exist, and the file name
            // expression must be non-empty and evaluate without error. Each failure fills
            // RuntimeData.Resultaat with a message and this operation, pops the stack trace and
            // returns false.
            if (DebugInfo.BeginGevonden)
            {
                // The runtime data on top of the debug call stack is used, so the variable name is
                // resolved in the recipe that is currently running.
                DhReRuntimeRecept RuntimeData = DebugInfo.CallStack.Last.RuntimeData;


                DhReVariabele Var = RuntimeData.Variabelen[mVerzameling];
                if (Var == null)
                {
                    RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mVerzameling + " variabele bestaat niet bij Schrijf operatie";
                    RuntimeData.Resultaat.Object = this;
                    LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                if (string.IsNullOrEmpty(mTeSchrijven))
                {
                    RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Kan bestand zonder naam niet wegschrijven";
                    RuntimeData.Resultaat.Object = this;
                    LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                // The file name is evaluated as an expression against the current variables.
                DhReEval Eval = new DhReEval();
                Eval.Expressie = mTeSchrijven;
                Eval.Variabelen = RuntimeData.Variabelen;
                if (!Eval.VoerUit())
                {
                    RuntimeData.Resultaat = Eval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij Schrijfoperatie";
                    RuntimeData.Resultaat.Object = this;
                    LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }

                // The result is cast straight to string, so the expression must evaluate to text.
                // For example, 'Test' becomes 'Test.dhg', while 'Test.dhg' stays as it is.
                String Naam = (string)Eval.Uitkomst;
                if (!Naam.EndsWith(".dhg"))
                    Naam += ".dhg";

                DhDocument.DhBasisDocument Doc = new DhGeometrie.DhGeDocument();
                // The document's file name is a relative path under the test recipe folder.
                Doc.BestandsNaam = "Data\\__TESTRECEPTEN\\" + Naam;

                DhGeometrie.DhGeInhoud Inh = new DhGeometrie.DhGeInhoud();
                // The as-cast gives null when the variable's value is not a DhGeGeometrie.
                Inh.Container = Var.Waarde as DhGeometrie.DhGeGeometrie;
                Doc.Inhoud = Inh;

                Doc.Opslaan();

                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);

                // After the save, the base class decides the debug result.
                return base.Ontkever(DebugInfo);
            }
            else
                return true  ;
        }
        //-----------------------------------------------------recept controleren----------------------------------
        public override void Controleer(LorsaLin.DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Adds one entry to Resultaten for each problem found and does not stop at the first,
            // so an empty file name and an unknown variable give two entries.
            if (string.IsNullOrEmpty(mTeSchrijven))
            {
                LorsaLin.DhResultaat Fout = new LorsaLin.DhResultaat();
                Fout.Resultaat = false;
                Fout.Melding = "Bestandsnaam kan niet leeg zijn";
                Fout.Object = this;
                Resultaten.Add(Fout);
            }

            if (!(Variabelen.Controleer(mVerzameling)))
            {
                LorsaLin.DhResultaat ResVar = new LorsaLin.DhResultaat();
                ResVar.Resultaat = false;
                ResVar.Melding = mVerzameling + " variabele van schrijven bestaat niet";
                ResVar.Object = this;
                Resultaten.Add(ResVar);
            }
        }

        //-----------------------------------------------------Zoeken_Vervangen------------------------------------
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, LorsaLin.DhResultaten Resultaten)
        {
            // Searching reports this operation once if the name matches the variable or occurs in
            // the file name expression. Replacing may update either or both, and still reports the
            // operation only once. In both cases control then passes to the base class.
            switch (ZoekenVervangenInfo.Aktie)
            {
                case eZoekenVervangenAktie.ZoekenVariabele:
                    {
                        string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
                        DhReEval TestEval = new DhReEval();
                        bool Gevonden;
                        // Variable names are compared through DhBasisVariabelen.Compare. The
                        // expression is searched only when the names differ.
                        if (LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0)
                            Gevonden = true;
                        else
                        {
                            TestEval.Expressie = mTeSchrijven;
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

                        // The variable and the expression are handled independently, so a name
                        // used in both places is replaced in each.
                        if (LorsaLin.DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0)
                        {
                            mVerzameling = VervangVariabele;
                            Vervangen = true;
                        }
                        DhReEval Naam = new DhReEval();
                        Naam.Expressie = mTeSchrijven;
                        // The rewritten expression is taken from the evaluator only when it
                        // reports a replacement.
                        if (Naam.VervangVariabele(ZoekVariabele, VervangVariabele))
                        {
                            mTeSchrijven = Naam.Expressie;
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
