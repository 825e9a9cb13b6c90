/*
 * Defines a recipe operation that sets the CAD code of a geometry variable, optionally on one
 * section ("snede") of it, to the result of an expression. It can be built from its text form, the
 * same form that ToString produces, or restored from binary or XML, where each reader mirrors the
 * order of its writer. At run time VoerUit looks up the variable, picks the section if one is
 * given, evaluates the CAD code expression to a string, and applies it in a way that depends on
 * the runtime type of the value. Controleer checks the variable and both expressions beforehand.
 * ZoekenVervangen finds or renames variables in the three stored strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhAlfaGeometrie;

namespace FenteNia
{
    /// <summary>
    /// Zet de CadCode voor een geometrie.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieZetCadCode : DhReOperatie
    {
        /// <summary>
        /// Used as the XML element name and passed to the XML read helpers, so renaming it changes
        /// the XML format.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieZetCadCode";

        /// <summary>
        /// Name of the recipe variable whose value gets the new CAD code; matched against
        /// RuntimeData.Variabelen at run time.
        /// </summary>
        private string mGeometrie;
        /// <summary>
        /// Expression text that selects a section of the variable; an empty string means the whole
        /// value is used.
        /// </summary>
        private string mSnedeExpressie;
        /// <summary>
        /// Expression text, not a literal code: it is evaluated in VoerUit and must yield a string.
        /// </summary>
        private string mCadCode;

        #region Constructor

        /// <summary>
        /// Bouwt een DhReOperatieZetCadCode.
        /// </summary>
        public DhReOperatieZetCadCode() : base()
        {
            // Every constructor starts all three fields as empty strings, so Equals, ToString and
            // the empty-snede checks never dereference null.
            mGeometrie = string.Empty;
            mSnedeExpressie = string.Empty;
            mCadCode = string.Empty;
        }

        /// <summary>
        /// Bouwt een DhReOperatieZetCadCode.
        /// </summary>
        /// <param name="ObjectId">ObjectId van deze DhReObject.</param>
        public DhReOperatieZetCadCode(Guid ObjectId) : base(ObjectId)
        {
            mGeometrie = string.Empty;
            mSnedeExpressie = string.Empty;
            mCadCode = string.Empty;
        }

        /// <summary>
        /// Bouwt een DhReOperatieZetCadCode.
        /// </summary>
        /// <param name="Object">Het object dat wordt gekopieerd.</param>
        public DhReOperatieZetCadCode(DhReOperatieZetCadCode Object) : base(Object)
        {
            // Strings are immutable, so sharing the references with the source object is enough
            // for an independent copy.
            mGeometrie = Object.mGeometrie;
            mSnedeExpressie = Object.mSnedeExpressie;
            mCadCode = Object.mCadCode;
        }

        /// <summary>
        /// Bouwt een DhReOperatieZetCadCode.
        /// </summary>
        /// <param name="Operatie">De operatie waarvan de ObjectId wordt gebruikt.</param>
        private DhReOperatieZetCadCode(DhReOperatie Operatie)
        {
            // Used only by ContextCopy: it takes the identity and context from the base-level
            // copy, while the fields are filled in afterwards by the caller.
            ObjectId = Operatie.ObjectId;
            // Calls the base implementation directly because the override in this class throws for
            // anything that is not a DhReOperatieZetCadCode, and Operatie is only known as a
            // DhReOperatie.
            base.ContextReplace(Operatie);

            mGeometrie = string.Empty;
            mSnedeExpressie = string.Empty;
            mCadCode = string.Empty;
        }
        
        /// <summary>
        /// Bouwt een DhReOperatieZetCadCode.
        /// </summary>
        /// <param name="Lezer">De lezer van de tekstoperaties.</param>
        /// <param name="VoorCommentaar">De tekstregels van deze operatie.</param>
        public DhReOperatieZetCadCode(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            // Fields are set to empty first, so an operation that fails to parse stays in a
            // consistent empty state after the early return.
            mGeometrie = string.Empty;
            mSnedeExpressie = string.Empty;
            mCadCode = string.Empty;

            // The 22 characters are exactly the prefix ToString writes, so parsing reverses
            // ToString. This modifies the caller's list in place.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(22); // Eraf "Cadcode aanpassen van "
            // Returns a negative index when the separator is absent, which is treated as malformed
            // text below.
            int IndexNaar = Lezer.ZoekKeyword(VoorCommentaar, " naar ");

            if (IndexNaar < 0)
            {
                // The error is reported through the reader rather than thrown, so the object is
                // still constructed, with all fields empty.
                Lezer.MaakFoutmelding("Illegale Zet CadCode operatie");
                return;
            }

            List<string> GeometrieTekst = new List<string>();
            List<string> NaarTekst = new List<string>();
            // The text before " naar " holds the variable and optional section; the text after it
            // holds the CAD code expression.
            Lezer.SplitsOpKeyword(VoorCommentaar, IndexNaar, " naar ", GeometrieTekst, NaarTekst);

            string OutGeometrie;
            string OutSnedeExpressie;
            // The left part may carry " snede " plus an expression (see ToString); the reader
            // separates it into name and section expression.
            Lezer.LeesGeometrieEnSnede(GeometrieTekst, out OutGeometrie, out OutSnedeExpressie);
            mGeometrie = OutGeometrie;
            mSnedeExpressie = OutSnedeExpressie;
            // The right-hand lines are joined back into one expression string for later
            // evaluation.
            mCadCode = Lezer.MaakVolledigeString(NaarTekst);
        }

        #endregion Constructor

        #region Access

        /// <summary>
        /// De naam van de operatie.
        /// </summary>
        public override string Naam
        {
            // Fixed display name; the setter throws so the name cannot drift from the prefix used
            // in ToString and in parsing.
            get { return "Cadcode aanpassen"; }
            set { throw new DhException("Operatie naam kun je niet veranderen"); }
        }

        /// <summary>
        /// De helptekst voor deze operatie.
        /// </summary>
        public override string HelpTekst { get { return "Past de Cadcode van geometrie aan. Er kan optioneel aangegeven worden welke snede bekeken moet worden, en er moet een Cadcode aangeleverd worden."; } }

        /// <summary>
        /// De naam van een geometrievariabele waarvan de Cadcode wordt aangepast.
        /// </summary>
        public string Geometrie
        {
            get { return mGeometrie; }
            set { mGeometrie = value; }
        }

        /// <summary>
        /// De snede van de geometrievariabele die wordt bekeken.
        /// </summary>
        public string SnedeExpressie
        {
            get { return mSnedeExpressie; }
            set { mSnedeExpressie = value; }
        }

        /// <summary>
        /// De cadcode die wordt aangeleverd.
        /// </summary>
        public string CadCode
        {
            get { return mCadCode; }
            set { mCadCode = value; }
        }

        #endregion Access

        #region WritableObject

        /// <summary>
        /// Vergelijk met ander DhReOperatieZetCadCode object.
        /// </summary>
        /// <param name="obj">De DhReOperatieZetCadCode waarmee wordt vergeleken.</param>
        /// <returns>true als de twee vergeleken objecten gelijk zijn.</returns>
        public override bool Equals(IDhBasisObject obj)
        {
            // When obj is some other type, the result is decided by base.Equals alone; for this
            // type all three strings must match exactly (case-sensitive) before the base
            // comparison runs.
            if (obj is DhReOperatieZetCadCode)
            {
                DhReOperatieZetCadCode Operatie;

                Operatie = obj as DhReOperatieZetCadCode;
                if (!Operatie.mGeometrie.Equals(mGeometrie)) return false;
                if (!Operatie.mSnedeExpressie.Equals(mSnedeExpressie)) return false;
                if (!Operatie.mCadCode.Equals(mCadCode)) return false;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Maak een exacte kopie.
        /// </summary>
        /// <returns>Een kopie.</returns>
        public override IDhBasisObject Copy()
        {
            return new DhReOperatieZetCadCode(this);
        }

        #endregion WritableObject

        #region DhBasisObject

        /// <summary>
        /// Vergelijk met ander object uit de object context.
        /// </summary>
        /// <param name="Obj">Ander object.</param>
        /// <returns>True als gelijk.</returns>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Unlike Equals, this throws for any other type instead of deferring to the base.
            if (Obj is DhReOperatieZetCadCode)
            {
                DhReOperatieZetCadCode CastObj = Obj as DhReOperatieZetCadCode;

                if (!CastObj.mGeometrie.Equals(mGeometrie)) return false;
                if (!CastObj.mSnedeExpressie.Equals(mSnedeExpressie)) return false;
                if (!CastObj.mCadCode.Equals(mCadCode)) return false;
                return base.ContextEquals(Obj);
            }
            throw new DhException("Illegale aanroep van DhReOperatieZetCadCode.ContextEqualsTabel");
        }

        /// <summary>
        /// Maak een kopie van dit object en zijn context.
        /// </summary>
        /// <returns>Het nieuwe object.</returns>
        public override IDhBasisObject ContextCopy()
        {
            // Copies the base context first through the private constructor, then the three
            // fields, since that constructor leaves them empty.
            DhReOperatieZetCadCode Kopie = new DhReOperatieZetCadCode(base.ContextCopy() as DhReOperatie);

            Kopie.mGeometrie = mGeometrie;
            Kopie.mSnedeExpressie = mSnedeExpressie;
            Kopie.mCadCode = mCadCode;

            return Kopie;
        }

        /// <summary>
        /// Neem een kopie van de context van een ander object over.
        /// </summary>
        /// <param name="Obj">Het andere object.</param>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            // Fields are taken over before the base context, and any other type throws instead of
            // being ignored.
            if (Obj is DhReOperatieZetCadCode)
            {
                DhReOperatieZetCadCode CastObj = Obj as DhReOperatieZetCadCode;

                mGeometrie = CastObj.mGeometrie;
                mSnedeExpressie = CastObj.mSnedeExpressie;
                mCadCode = CastObj.mCadCode;
                base.ContextReplace(Obj);
                return;
            }
            throw new DhException("Illegale aanroep van DhReOperatieZetCadCode.ContextReplace");
        }

        /// <summary>
        /// This methods permits a DhReOperatieZetCadCode to write itself to an external stream (usually an external file).
        /// The method WriteObject of DhBasisObjectSchrijver and DhBasisObjectLezer will be used to write multiple objects to
        /// the external stream.
        /// </summary>
        /// <param name="Bestand">A DhReOperatieZetCadCode opens the BinaryWriter and opens an object which the method WriteObject
        /// of DhBasisObjectSchrijver and DhBasisObjectLezer can write to the external stream.</param>
        public override void Write(BinaryWriter Bestand)
        {
            // Layout is version, the three strings in field order, then the base data; Read must
            // consume them in this same order.
            int Versie = 1;
            Bestand.Write(Versie);
            Bestand.Write(mGeometrie);
            Bestand.Write(mSnedeExpressie);
            Bestand.Write(mCadCode);
            base.Write(Bestand);
        }

        /// <summary>
        /// Method for loading a DhReOperatieZetCadCode from a BinaryReader.
        /// </summary>
        /// <param name="Bestand">The Binary Reader.</param>
        public override void Read(BinaryReader Bestand)
        {
            // Only version 1 is accepted; any other number throws before any field is read.
            int Versie = Bestand.ReadInt32();

            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieZetCadCode");
            }

            if (Versie >= 1)
            {
                // Order must match Write: Geometrie, SnedeExpressie, CadCode, then the base part.
                mGeometrie = Bestand.ReadString();
                mSnedeExpressie = Bestand.ReadString();
                mCadCode = Bestand.ReadString();
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// Write the contents of this object to Node.
        /// </summary>
        /// <param name="ParentNode">De node waaraan in de XML tree wordt toegevoegd.</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // In XML the base part is written first as a child element and the fields as
            // attributes, unlike the binary layout where base data comes last.
            int Versie = 1;

            XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Element, Versie);
            base.XmlWrite(Element);
            DhXml.XmlWriteAttribute(Element, "Geometrie", mGeometrie);
            DhXml.XmlWriteAttribute(Element, "SnedeExpressie", mSnedeExpressie);
            DhXml.XmlWriteAttribute(Element, "CadCode", mCadCode);
        }

        /// <summary>
        /// Read the contents of this object from Node.
        /// </summary>
        /// <param name="Node">De node in de XML tree waaruit name wordt gelezen.</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            // The read helper is given 1 as the version, together with the class name for error
            // messages.
            int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

            if (Versie >= 1)
            {
                // Relies on the base data being the first child node, as XmlWrite creates it
                // before any other content.
                base.XmlRead(Element.ChildNodes[0]);
                mGeometrie = DhXml.XmlReadString(Element, "Geometrie", mKlasseNaam);
                mSnedeExpressie = DhXml.XmlReadString(Element, "SnedeExpressie", mKlasseNaam);
                mCadCode = DhXml.XmlReadString(Element, "CadCode", mKlasseNaam);
            }
        } 

        /// <summary>
        /// Debuginformatie tonen in Console
        /// </summary>
        public override void Dump()
        {
            // Prints the type and each field on its own line, then lets the base class append its
            // own data.
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieZetCadCode");
            Console.Write("Geometrie: ");
            Console.WriteLine(mGeometrie);
            Console.Write("Snede Expressie: ");
            Console.WriteLine(mSnedeExpressie);
            Console.Write("Cadcode: ");
            Console.WriteLine(mCadCode);
            base.Dump();
        }

        #endregion DhBasisObject

        #region DhReOperatie

        /// <summary>
        /// Maak een string, waarmee deze operatie is aan te duiden.
        /// </summary>
        /// <returns>De naam van deze operatie.</returns>
        public override string ToString()
        {
            // Example: Geometrie "G", SnedeExpressie "1", CadCode "X" gives "Cadcode aanpassen van
            // G snede 1 naar X"; with an empty section the " snede " part is left out. The text
            // constructor parses this form back.
            string GeefString;

            GeefString = "Cadcode aanpassen van " + mGeometrie;
            if (mSnedeExpressie != "") GeefString += " snede " + mSnedeExpressie;
            GeefString += " naar " + mCadCode;

            return GeefString;
        }

        /// <summary>
        /// Voer de operatie uit.
        /// </summary>
        /// <param name="RuntimeData">De bij deze operatie behorende RuntimeData.</param>
        /// <returns>ok</returns>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // Logs the unevaluated CAD code expression. Every return path below pops this entry,
            // so any new early return must also call Pop.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, CadCode);

            // A missing variable fails the operation with a message naming the variable; nothing
            // is changed.
            if (RuntimeData.Variabelen[mGeometrie] == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mGeometrie + " variabele bestaat niet bij Cadcode-aanpassen operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);

                return false;
            }

            // Waarde starts as the whole variable value and may be narrowed to one section below
            // before the type dispatch.
            object Waarde = RuntimeData.Variabelen.GeefWaarde(mGeometrie);

            if (!DhReVariabele.IsGeometrieWaarde(Waarde))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mGeometrie + " variabele van verkeerd type bij Cadcode-aanpassen operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);

                return false;
            }

            // One evaluator is reused: first for the section expression, then reassigned for the
            // CAD code expression.
            DhReEval Eval = new DhReEval();

            // De snede verwerken
            if (mSnedeExpressie != string.Empty)
            {
                // The section expression is evaluated against the same runtime variables as the
                // rest of the recipe.
                Eval.Expressie = mSnedeExpressie;
                Eval.Variabelen = RuntimeData.Variabelen;
                if (!Eval.VoerUit())
                {
                    // The evaluator's own result is reused with context appended, so its original
                    // message is kept at the front.
                    RuntimeData.Resultaat = Eval.Resultaat;
                    RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij expressie in Cadcode-aanpassen operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);

                    return false;
                }

                // Selecting a section requires the value to be a collection; without a section any
                // geometry value passes on.
                if (!DhReVerzameling.IsVerzameling(Waarde))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mGeometrie + " variabele van verkeerd type bij Cadcode-aanpassen operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);

                    return false;
                }

                DhReVerzameling Verzameling = new DhReVerzameling(Waarde);
                object SnedeVariabele = null;
                bool SnedeOk;
                // An integer result selects by position and a string selects by name, e.g.
                // Verzameling[2] or Verzameling["naam"]; a result that is neither leaves
                // SnedeVariabele null.
                int SnedeIndex = DhWaarde.ObjectToInt(Eval.Uitkomst, out SnedeOk);
                if (SnedeOk) SnedeVariabele = Verzameling[SnedeIndex];
                else if (Eval.Uitkomst is string)
                {
                    string SnedeNaam = Eval.Uitkomst as string;
                    SnedeVariabele = Verzameling[SnedeNaam];
                }
                // From here on the selected section, possibly null, replaces the whole value; a
                // null matches none of the type branches below, so nothing is changed and the
                // method still returns true.
                Waarde = SnedeVariabele;
            }


            /* De Cadcode verwerken */
            Eval.Expressie = mCadCode;
            // Variables are assigned again even if already set by the section step, because that
            // step is skipped when no section is given.
            Eval.Variabelen = RuntimeData.Variabelen;
            if (!Eval.VoerUit())
            {
                RuntimeData.Resultaat = Eval.Resultaat;
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij expressie in Cadcode-aanpassen operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);

                return false;
            }
            string CadCodeWaarde = null;
            // Only a string result is accepted; a number or other object fails the operation, with
            // the expression text in the message.
            if (Eval.Uitkomst != null && Eval.Uitkomst is string)
            {
                CadCodeWaarde = Eval.Uitkomst as string;
            }
            else
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mCadCode + " als Cadcode is geen geldige invoer bij Cadcode-aanpassen operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);

                return false;
            }

            // The parent is needed only for the model definition case, which renames through the
            // owning geometry instead of on the definition itself.
            DhGeObject Parent = null;
            if (Waarde is DhGeObject) Parent = (Waarde as DhGeObject).Parent;
            // Branches are tested in this order and at most one applies; a value of any type not
            // listed here is left unchanged without an error.
            if (Waarde is DhGeModelPlaatsing)
            {
                (Waarde as DhGeModelPlaatsing).Code = CadCodeWaarde;
            }
            else if (Waarde is IDhGeModelDefinitie && Parent is DhGeModelDefinities)
            {
                // A definition counts only when it sits directly in a DhGeModelDefinities
                // collection whose parent is a DhGeGeometrie; otherwise nothing is renamed.
                IDhGeModelDefinitie ModelDefinitie = Waarde as IDhGeModelDefinitie;
                DhGeGeometrie Geometrie = Parent.Parent as DhGeGeometrie;
                // Renames from the definition's current code to the new one via the geometry, not
                // by setting the definition's code directly.
                if (Geometrie != null) Geometrie.HernoemModelDefinitie(ModelDefinitie.Code, CadCodeWaarde);
            }
            else if (Waarde is DhGeElementen)
            {
                // Elements get the code through the generic info setter below.
                ZetCadCode(Waarde as DhGeElementen, CadCodeWaarde);
            }
            else if (Waarde is DhGeGeometrie)
            {
                (Waarde as DhGeGeometrie).ZetProjectieVormTypeCodes(CadCodeWaarde);
            }
            else if (Waarde is DhAlfaGeometrieContainer)
            {
                // Alfa geometry containers are rejected explicitly with a clear message rather
                // than being ignored.
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mGeometrie + " is een AlfaGeometrie en geen bruikbare invoer bij Cadcode-aanpassen operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);

                return false;
            }


            // On success this method sets no result of its own; the pop receives whatever
            // RuntimeData.Resultaat already holds.
            DhStackTrace.Pop(RuntimeData.Resultaat);

            return true;
        }

        /// <summary>
        /// Controleer de operatie.
        /// </summary>
        /// <param name="Resultaten">Controlelijst.</param>
        /// <param name="Variabelen">Variabelen.</param>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Problems are collected into Resultaten rather than stopping, so a single check
            // reports every problem in this operation.
            if (!Variabelen.Controleer(mGeometrie))
            {
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Variabele " + mGeometrie + " van Cadcode-aanpassen operatie bestaat niet";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }

            DhReEval Eval = new DhReEval();

            // The section expression is checked only when present, just as VoerUit evaluates it
            // only when present.
            if (mSnedeExpressie != string.Empty)
            {
                Eval.Expressie = mSnedeExpressie;
                Eval.Variabelen = Variabelen;
                if (!Eval.Controleer())
                {
                    DhResultaat Resultaat = Eval.Resultaat;

                    Resultaat.Melding += " in Cadcode-aanpassen operatie";
                    Resultaat.Object = this;
                    Resultaten.Add(Resultaat);
                }
            }
            // A fresh evaluator makes sure the CAD code check starts with no state left over from
            // the section check.
            Eval = new DhReEval();
            Eval.Expressie = mCadCode;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                DhResultaat Resultaat = Eval.Resultaat;

                Resultaat.Melding += " in Cadcode-aanpassen operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }
        }

        #endregion DhReOperatie

        /// <summary>
        /// Search mode adds at most one hit per operation; replace mode rewrites every matching
        /// string. The base class always gets its turn afterwards, whatever the action.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                String VariabeleNaam = (String)ZoekenVervangenInfo.ZoekObject;

                DhReEval Eval = new DhReEval();

                bool Gevonden = false;
                // The variable name is compared through the variables' own comparison, not
                // string.Equals, and is tested before the expressions; later tests are skipped
                // once a match is found.
                if (DhBasisVariabelen.Compare(VariabeleNaam, mGeometrie) == 0) Gevonden = true;
                if (!Gevonden)
                {
                    // Searching works on the expression text with the evaluator, so a variable
                    // used inside the section or CAD code counts as found.
                    Eval.Expressie = mSnedeExpressie;
                    Gevonden = Eval.ZoekVariabele(VariabeleNaam);
                }
                if (!Gevonden)
                {
                    Eval.Expressie = mCadCode;
                    Gevonden = Eval.ZoekVariabele(VariabeleNaam);
                }

                if (Gevonden)
                {
                    DhResultaat OperatieGevonden = new DhResultaat();
                    OperatieGevonden.Object = this;
                    OperatieGevonden.Melding = ToString();
                    Resultaten.Add(OperatieGevonden);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                String VariabeleNaam = (String)ZoekenVervangenInfo.ZoekObject;
                String NieuweVariabeleNaam = (String)ZoekenVervangenInfo.VervangObject;

                bool StringGewijzigd = false;
                // All three strings are processed even after an earlier match, so every occurrence
                // is renamed in one pass.
                if (DhBasisVariabelen.Compare(VariabeleNaam, mGeometrie) == 0)
                {
                    StringGewijzigd = true;
                    mGeometrie = NieuweVariabeleNaam;
                }

                DhReEval Eval = new DhReEval();

                Eval.Expressie = mSnedeExpressie;
                // The evaluator rewrites its own expression; the new text is copied back only when
                // it reports a change.
                if (Eval.VervangVariabele(VariabeleNaam, NieuweVariabeleNaam))
                {
                    mSnedeExpressie = Eval.Expressie;
                    StringGewijzigd = true;
                }

                Eval.Expressie = mCadCode;
                if (Eval.VervangVariabele(VariabeleNaam, NieuweVariabeleNaam))
                {
                    mCadCode = Eval.Expressie;
                    StringGewijzigd = true;
                }

                // Only one result is reported per operation, however many of the three strings
                // changed, and its text reflects the renamed state.
                if (StringGewijzigd)
                {
                    DhResultaat Gewijzigd = new DhResultaat();
                    Gewijzigd.Object = this;
                    Gewijzigd.Melding = ToString();
                    Resultaten.Add(Gewijzigd);
                }
            }

            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }

        /// <summary>
        /// Wijzig de CadCode van alle geometrieelementen (niet alle objecten worden aangepast).
        /// </summary>
        /// <param name="Elementen">De elementen.</param>
        /// <param name="NieuweCadCode">De nieuwe cadcode.</param>
        private void ZetCadCode(DhGeElementen Elementen, string NieuweCadCode)
        {
            // Stores the code under the "CadCode" info key of the element collection; how that
            // reaches each element is decided by DhGeElementen.
            Elementen.ZetInfo("CadCode", NieuweCadCode);
        }
    }
}
