/*
 * Runs one assignment step of a recipe: it evaluates an expression text against the runtime
 * variables and stores the outcome in a named target variable. An instance is built by the parser
 * from a target name and text lines, by a full copy, or by a context copy that takes its id and
 * context from the base class before the two strings are filled in. Binary and XML persistence
 * write a version number, the two strings and the base data, and the read methods follow the same
 * order. At run time VoerUit evaluates, checks the target, stores copies of geometry, rule and
 * range results, and for string values given to a variable whose expression name contains
 * "configurator" starts a configurator operation chosen by keyword. Controleer and ZoekenVervangen
 * use the same evaluator for static checks and for finding or renaming variables.
 */
using DhAfbeeldstijl;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenteNia
{
    /// <summary>
    /// The operation's own state is the target variable name and the expression text; every other
    /// behaviour comes from the base class DhReOperatie.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieExpressie : DhReOperatie, IFenteNia.IDhReOperatieExpressie
    {
        /// <summary>
        /// Used as the element name in XmlWrite and passed with each XML read call, so XmlWrite and
        /// XmlRead must keep using the same text.
        /// </summary>
        const string mKlasseNaam = "FenteNia.DhReOperatieExpressie";

        /// <summary>
        /// Name of the variable that receives the result; search and replace compares it with
        /// DhBasisVariabelen.Compare rather than with plain string equality.
        /// </summary>
        string mVarResultaat;
        /// <summary>
        /// Expression text handed to a new DhReEval for execution, checking, searching and variable
        /// replacement.
        /// </summary>
        string mExpressie;
        /// <summary>
        /// The default and id constructors start both strings empty; only the parser constructor
        /// and the setters can store another value.
        /// </summary>
        public DhReOperatieExpressie()
        {
            mVarResultaat = "";
            mExpressie = "";
        }
        public DhReOperatieExpressie(Guid ObjectId)
            : base(ObjectId)
        {
            mVarResultaat = "";
            mExpressie = "";
        }
        public DhReOperatieExpressie(DhReOperatieExpressie Object)
            : base(Object)
        {
            // string.Copy gives the new operation its own string instances, while the base
            // constructor copies the inherited data.
            mVarResultaat = string.Copy(Object.mVarResultaat);
            mExpressie = string.Copy(Object.mExpressie);
        }
        /// <summary>
        /// Used only by ContextCopy; the expression and target are filled in afterwards by the
        /// caller.
        /// </summary>
        private DhReOperatieExpressie(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);

            mVarResultaat = "";
            mExpressie = "";
        }
        /// <summary>
        /// Parser constructor: VarNaam is the assignment target and the given text lines are joined
        /// into the expression.
        /// </summary>
        public DhReOperatieExpressie(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
        {
            mVarResultaat = VarNaam;
            mExpressie = Lezer.MaakVolledigeString(VoorCommentaar);
        }
        public override string Naam
        {
            get { return "Expressie"; }
            // The name is fixed, so any attempt to set it throws.
            set { throw new LorsaLin.DhException("Operatie naam kun je niet veranderen"); }
        }
        public override string HelpTekst
        {
            get { return "Voert een expressie uit.\r\nHint: Om een variabele leeg te maken gebruik de operatie kopieer en gebruik een lege bronvariabele."; }
        }
        /// <summary>
        /// The setters store the value as given, without checking that the variable exists;
        /// Controleer and VoerUit report a missing target.
        /// </summary>
        public string VarResultaat
        {
            get { return mVarResultaat; }
            set { mVarResultaat = value; }
        }
        public string Expressie
        {
            get { return mExpressie; }
            set { mExpressie = value; }
        }

        public override bool Equals(LorsaLin.IDhBasisObject obj)
        {
            // Two expression operations are equal only when the base data and both strings match;
            // Expr.Expressie reads the same field as mExpressie through the property.
            if (obj is DhReOperatieExpressie)
            {
                if (!base.Equals(obj)) return false;

                DhReOperatieExpressie Expr = obj as DhReOperatieExpressie;
                // Equals compares through the base first; ContextEquals compares fields first and
                // throws on another type instead of returning false.
                if (Expr.mVarResultaat != mVarResultaat) return false;
                if (Expr.Expressie != mExpressie) return false;
                return true;
            }
            else
            {
                // For any other type the answer comes from base.Equals alone.
                return base.Equals(obj);
            }
        }
        public override LorsaLin.IDhBasisObject Copy()
        {
            return new DhReOperatieExpressie(this);
        }
        public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieExpressie)
            {
                DhReOperatieExpressie Operatie = Obj as DhReOperatieExpressie;
                if (mExpressie != Operatie.mExpressie) return false;
                if (mVarResultaat != Operatie.mVarResultaat) return false;
                // The base context is compared only after both strings have matched.
                return base.ContextEquals(Obj);
            }
            else
            {
                throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieExpressie.ContextEquals");
            }
        }
        public override LorsaLin.IDhBasisObject ContextCopy()
        {
            // The private constructor takes the id and context from the base copy, and the two
            // strings are set on the new object directly afterwards.
            DhReOperatieExpressie Operatie = new DhReOperatieExpressie(base.ContextCopy() as DhReOperatie);
            Operatie.mExpressie = mExpressie;
            Operatie.mVarResultaat = mVarResultaat;
            return Operatie;
        }
        public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
        {
            // The two strings are replaced before the base context; passing any other type throws
            // instead of replacing only part of the state.
            if (Obj is DhReOperatieExpressie)
            {
                DhReOperatieExpressie Operatie = Obj as DhReOperatieExpressie;
                mExpressie = Operatie.mExpressie;
                mVarResultaat = Operatie.mVarResultaat;
                base.ContextReplace(Obj);
            }
            else
            {
                throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieExpressie.ContextReplace");
            }
        }
        /// <summary>
        /// Field order must match Read: version, target name, expression, then base data.
        /// </summary>
        public override void Write(System.IO.BinaryWriter Bestand)
        {
            int Versie = 1;

            Bestand.Write(Versie);
            Bestand.Write(mVarResultaat);           // Versie 1
            Bestand.Write(mExpressie);              // Versie 1
            base.Write(Bestand);
        }
        public override void Read(System.IO.BinaryReader Bestand)
        {
            // Read consumes fields in the same order that Write produces them: version, target
            // name, expression text, then base data.
            int versie = Bestand.ReadInt32();
            // Only version 1 is accepted, so the version block below always runs once this check
            // has passed, and it marks which fields belong to version 1.
            if (versie < 1 || versie > 1)
            {
                throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhReOperatieExpressie");
            }
            if (versie >= 1)
            {
                mVarResultaat = Bestand.ReadString();
                mExpressie = Bestand.ReadString();
            }
            base.Read(Bestand);
        }
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Creates a child element named after the class under ParentNode and records version 1
            // on it before the base data is written inside it.
            XmlElement Node = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
            // Written after the base child element, as attributes on this element, so XmlRead can
            // find the base data at ChildNodes[0].
            LorsaLin.DhXml.XmlWriteAttribute(Node, "Expressie", mExpressie);
            LorsaLin.DhXml.XmlWriteAttribute(Node, "VarResultaat", mVarResultaat);
        }
        public override void XmlRead(XmlNode Node)
        {
            XmlElement XNode = LorsaLin.DhXml.XmlGetElement(Node);
            int Versie = LorsaLin.DhXml.XmlReadVersion(XNode, 1, mKlasseNaam);
            // The base data is read from the first child, and the two attributes are then read
            // from this element.
            if (Versie >= 1)
            {
                base.XmlRead(XNode.ChildNodes[0]);
                mExpressie = LorsaLin.DhXml.XmlReadString(XNode, "Expressie", mKlasseNaam);
                mVarResultaat = LorsaLin.DhXml.XmlReadString(XNode, "VarResultaat", mKlasseNaam);
            }
        }
        public override void Dump()
        {
            // Each label is printed with Write and its value with WriteLine, so each label and
            // value share one console line.
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieExpressie");
            Console.Write("Naam van resultaat variabele");
            Console.WriteLine(mVarResultaat);
            Console.Write("Expressie");
            Console.WriteLine(mExpressie);
            base.Dump();
        }
        public override string ToString()
        {
            // Builds the assignment form: target "x" and expression "a + 1" give "x := a + 1";
            // search and replace also use this text as their result message.
            return mVarResultaat + " := " + mExpressie;
        }
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // The trace entry opened here is closed by a Pop on every return path, whether it
            // fails or succeeds.
            LorsaLin.DhStackTrace.Push(LorsaLin.DhStackTrace.LogFilter.Recepten, Naam, Expressie);
            // A new evaluator is used on each run and is bound to the live runtime variables, so
            // the expression reads their current values.
            DhReEval Eval = new DhReEval();

            Eval.Expressie = mExpressie;
            Eval.Variabelen = RuntimeData.Variabelen;

            // The expression is evaluated before the target is checked, so a bad expression is
            // reported even when the variable does not exist.
            if (!Eval.VoerUit())
            {
                // On failure the evaluator's own result object becomes the step result, with " bij
                // expressie" appended to its message.
                RuntimeData.Resultaat = Eval.Resultaat;
                RuntimeData.Resultaat.Melding += " bij expressie";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            // A missing target variable fails the step instead of creating a new variable.
            if (RuntimeData.Variabelen[mVarResultaat] == null)
            {
                RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVarResultaat + " variabele bestaat niet bij expressie";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            // Var is the same object that is indexed again below, so the copies stored later end
            // up in this variable.
            DhReVariabele Var = RuntimeData.Variabelen[mVarResultaat];
            // The value is type-checked and set first; the branches below then replace it with a
            // copy of mutable results so the variable does not share an object with the evaluator.
            if (!Var.ControleerEnZetWaarde(Eval.Uitkomst))
            {
                RuntimeData.Resultaat = new LorsaLin.DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Variabele " + Var.Naam + " krijgt een niet-compatibele waarde";
                RuntimeData.Resultaat.Object = this;
                LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            // IsGeometrieWaarde covers both geometry kinds; an outcome that matches neither tested
            // class keeps the value already set by ControleerEnZetWaarde.
            if (DhReVariabele.IsGeometrieWaarde(Eval.Uitkomst))         // Geometrie of AlfaGeometrie
            {
                if (Eval.Uitkomst is DhGeometrie.DhGeObject)
                {
                    DhGeometrie.DhGeObject Geometrie = Eval.Uitkomst as DhGeometrie.DhGeObject;
                    RuntimeData.Variabelen[mVarResultaat].Waarde = Geometrie.Copy();
                }
                else if (Eval.Uitkomst is DhAlfaGeometrie.DhAlfaGeometrieContainer)
                {
                    DhAlfaGeometrie.DhAlfaGeometrieContainer AlfaGeometrie = Eval.Uitkomst as DhAlfaGeometrie.DhAlfaGeometrieContainer;
                    RuntimeData.Variabelen[mVarResultaat].Waarde = AlfaGeometrie.Copy();
                }
            }
            else if (Eval.Uitkomst is BelroRia.DhBestekRegels)
            {
                BelroRia.DhBestekRegels BestekRegels = Eval.Uitkomst as BelroRia.DhBestekRegels;
                RuntimeData.Variabelen[mVarResultaat].Waarde = BestekRegels.Copy();
            }
            else if (Eval.Uitkomst is LorsaLin.DhBereik)
            {
                LorsaLin.DhBereik Bereik = Eval.Uitkomst as LorsaLin.DhBereik;
                // The category is changed on the evaluator's own object before copying, so the
                // stored range is always treated as a string range.
                Bereik.Kategorie = LorsaLin.eBereikKategorie.DhAbsoluut;
                RuntimeData.Variabelen[mVarResultaat].Waarde = Bereik.Copy();
            }
            else if (Eval.Uitkomst is LorsaLin.DhBereikRegel)
            {
                LorsaLin.DhBereikRegel Bereik = Eval.Uitkomst as LorsaLin.DhBereikRegel;
                RuntimeData.Variabelen[mVarResultaat].Waarde = Bereik.Copy();
            }
            else if (Eval.Uitkomst is string && Var.NaamInExpressie.ToLower().Contains("configurator"))
            {
                // The test on NaamInExpressie ignores letter case. Keywords are tested in the
                // order below and the first match picks the operation; a string that contains none
                // of them simply stays as the variable's value.
                string Configurator = Eval.Uitkomst as string;
                if (Configurator.ToLower().Contains(DhReOperatieConfiguratorIndeling.ReceptExpressieKeyword.ToLower()))
                {
                    // Each started operation is built with this step's ObjectId.
                    DhReOperatieConfiguratorIndeling Operatie = new DhReOperatieConfiguratorIndeling(ObjectId);
                    // The return value of the started configurator is ignored; this step still
                    // reports success and the configurator's result stays in
                    // RuntimeData.Resultaat.
                    Operatie.VoerUit(RuntimeData);
                }
                else if (Configurator.ToLower().Contains(DhReOperatieParametriseerKozijn.ReceptExpressieKeyword.ToLower()))
                {
                    DhReOperatieParametriseerKozijn Operatie = new DhReOperatieParametriseerKozijn(ObjectId);
                    Operatie.VoerUit(RuntimeData);
                }
                else if (Configurator.ToLower().Contains(DhReOperatieParametriseerKnooplijn.ReceptExpressieKeyword.ToLower()))
                {
                    DhReOperatieParametriseerKnooplijn Operatie = new DhReOperatieParametriseerKnooplijn(ObjectId);
                    Operatie.VoerUit(RuntimeData);
                }
                else if (Configurator.ToLower().Contains(DhReOperatieConstructieVlak.ReceptExpressieKeyword.ToLower()))
                {
                    // The construction-plane keyword starts a DhReOperatieConfiguratorIndeling,
                    // the same operation as the first branch.
                    DhReOperatieConfiguratorIndeling Operatie = new DhReOperatieConfiguratorIndeling(ObjectId);
                    Operatie.VoerUit(RuntimeData);
                }
                else if (Configurator.ToLower().Contains(DhReOperatieGebouw.ReceptExpressieKeyword.ToLower()))
                {
                    DhReOperatieGebouw Operatie = new DhReOperatieGebouw(ObjectId);
                    Operatie.VoerUit(RuntimeData);
                }
                else if (Configurator.ToLower().Contains(DhReOperatieSchoorsteen.ReceptExpressieKeyword.ToLower()))
                {
                    DhReOperatieSchoorsteen Operatie = new DhReOperatieSchoorsteen(ObjectId);
                    Operatie.VoerUit(RuntimeData);
                }
                else if (Configurator.ToLower().Contains(DhReOperatiePVPanelenVerdelen.ReceptExpressieKeyword.ToLower()))
                {
                    DhReOperatiePVPanelenVerdelen Operatie = new DhReOperatiePVPanelenVerdelen(ObjectId);
                    Operatie.VoerUit(RuntimeData);
                }
                else if (Configurator.ToLower().Contains(DhReOperatieTrap.ReceptExpressieKeyword.ToLower()))
                {
                    DhReOperatieTrap Operatie = new DhReOperatieTrap(ObjectId);
                    Operatie.VoerUit(RuntimeData);
                }
            }
            // The trace shows the final value of the target variable, including any copy stored
            // above.
            LorsaLin.DhStackTrace.Pop(RuntimeData.Resultaat, " = " + LorsaLin.DhWaarde.WaardeToString(Var.WaardeType, Var.Waarde));
            return true;
        }
        public override void Controleer(LorsaLin.DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Both checks always run, so an unknown target and a faulty expression are reported
            // together.
            if (!Variabelen.Controleer(mVarResultaat))
            {
                LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat();
                Res.Resultaat = false;
                Res.Melding = mVarResultaat + " variabele van expressie bestaat niet";
                Res.Object = this;
                Resultaten.Add(Res);
            }

            // The expression is checked against the variable set passed in, and a failure reuses
            // the evaluator's result with " bij expressie" appended.
            DhReEval Eval = new DhReEval();
            Eval.Expressie = mExpressie;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                LorsaLin.DhResultaat Res = Eval.Resultaat;
                Res.Melding += " bij expressie";
                Res.Object = this;
                Resultaten.Add(Res);
            }
        }
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, LorsaLin.DhResultaten Resultaten)
        {
            // Searching adds at most one result line for this operation: the expression is scanned
            // only when the target name did not match.
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                // ZoekObject is cast to string, so both actions expect a variable name there and
                // any other type throws at the cast.
                string ZoekVar = (string)ZoekenVervangenInfo.ZoekObject;
                DhReEval Eval = new DhReEval();

                // Names are compared with the variable-name comparer, so matching follows its
                // rules, not plain string equality.
                bool Gevonden = LorsaLin.DhBasisVariabelen.Compare(ZoekVar, mVarResultaat) == 0;
                if (!Gevonden)
                {
                    Eval.Expressie = mExpressie;
                    Gevonden = Eval.ZoekVariabele(ZoekVar);
                }
                if (Gevonden)
                {
                    LorsaLin.DhResultaat Resultaat = new LorsaLin.DhResultaat();
                    Resultaat.Object = this;
                    Resultaat.Melding = ToString();
                    Resultaten.Add(Resultaat);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                string ZoekVar = (string)ZoekenVervangenInfo.ZoekObject;
                string VervangVar = (string)ZoekenVervangenInfo.VervangObject;
                bool Gewijzigd = false;

                if (LorsaLin.DhBasisVariabelen.Compare(ZoekVar, mVarResultaat) == 0)
                {
                    // The target takes the replacement name exactly as given, while the match
                    // itself follows the comparer.
                    mVarResultaat = VervangVar;
                    Gewijzigd = true;
                }

                DhReEval Eval = new DhReEval();
                Eval.Expressie = mExpressie;
                // The target and the expression are replaced independently; one result line is
                // added when either changed.
                if (Eval.VervangVariabele(ZoekVar, VervangVar))
                {
                    // The rewritten expression is taken back from the evaluator only when
                    // VervangVariabele reports a change, so an expression without the variable
                    // stays unchanged.
                    mExpressie = Eval.Expressie;
                    Gewijzigd = true;
                }

                if (Gewijzigd)
                {
                    LorsaLin.DhResultaat Resultaat = new LorsaLin.DhResultaat();
                    Resultaat.Object = this;
                    Resultaat.Melding = ToString();
                    Resultaten.Add(Resultaat);
                }
            }
            // The base class is always called afterwards, for both actions, so its own data is
            // also searched or replaced.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }
    }
}
