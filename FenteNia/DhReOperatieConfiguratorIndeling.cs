/*
 * A recipe operation that keeps, as strings, the names of the variables it reads (layout,
 * entrance, stair, landing, width, height, depth, doors, spaces, shells) and the variable it
 * writes, and hands its actual execution to a static event handler supplied from outside. Only the
 * output name is copied, compared and serialized. The other name strings start from their field
 * initializers and change only through variable renames in ZoekenVervangen. Controleer validates
 * the input names against a variable set before running, and VoerUit raises VoerUitStramienEvent.
 * The copy, compare, context, binary and XML overrides handle the output name and then defer to
 * DhReOperatie.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using System.Runtime.InteropServices;

namespace FenteNia
{
	/// <summary>
	/// Summary description for DhReOperatieConfiguratorIndeling.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieConfiguratorIndeling : DhReOperatie
	{
        /// <summary>
        /// Signature of the external executor: it receives the runtime recipe data and returns the
        /// success value that VoerUit passes back.
        /// </summary>
        public delegate bool VoerUitStramien(DhReRuntimeRecept RuntimeData);
        /// <summary>
        /// Static, so one subscription list is shared by every instance; with several handlers
        /// subscribed, invoking the delegate returns only the last handler's result.
        /// </summary>
        public static event VoerUitStramien VoerUitStramienEvent;

        /// <summary>
        /// Public static default text for the output name, separate from mDhgUitVarNaam; that field
        /// has its own literal initializer, so changing this one does not alter the name held by
        /// existing or new instances.
        /// </summary>
        public static string DhgUitVarNaam = "DhgUit";
        /// <summary>
        /// Element name written by XmlWrite, and the class name passed to the version and string
        /// reads in XmlRead.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieConfiguratorIndeling";
        /// <summary>
        /// Input variable names, held as plain instance fields. ZoekenVervangen rewrites several of
        /// them on rename, while copy, compare and serialization ignore them, so a copy gets these
        /// initial texts back and reading does not restore renamed values.
        /// </summary>
        private string cDhgIndelingVarNaam = "DhgIndeling";
        private string cDhgEntreeVarNaam  = "DhgEntree";
        private string cDhgTrapVarNaam = "DhgTrap";
        private string cDhgOverloopVarNaam = "DhgOverloop";
        private string cBreedteVarNaam = "Breedte";
        private string cHoogteVarNaam = "Hoogte";
        private string cDiepteVarNaam = "Diepte";
        private string cDeurenVarNaam = "DhgDeuren";
        private string cSchillenVarNaam = "DhgSchillen";
        private string cRuimtesVarNaam = "DhgRuimtes";
        /// <summary>
        /// Output variable name; the only per-instance state this class copies, compares and
        /// serializes.
        /// </summary>
        private string mDhgUitVarNaam = "DhgUit";


        public DhReOperatieConfiguratorIndeling()
            : base()	// onderliggende DhReOperatie wordt automatisch constructed
        {
        }

        public DhReOperatieConfiguratorIndeling(Guid ObjectId)
            : base(ObjectId)
        {
        }

        /// <summary>
        /// Copy constructie
        /// </summary>
        /// <param name="Object">Object</param>
        public DhReOperatieConfiguratorIndeling(DhReOperatieConfiguratorIndeling Object)
            : base(Object)		// eerste regel altijd onderliggende constructor
        {
            // Only the output name is taken over; the input name fields keep their initializer
            // values in the copy.
            mDhgUitVarNaam = Object.mDhgUitVarNaam;
        }

        /// <summary>
        /// Used by ContextCopy to wrap the plain DhReOperatie returned by the base copy.
        /// base.ContextReplace is called explicitly because this class's own override throws for
        /// any argument that is not a DhReOperatieConfiguratorIndeling.
        /// </summary>
        private DhReOperatieConfiguratorIndeling(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
        }

        /// <summary>
        /// Constructie vanuit reken operatie text lezer
        /// </summary>
        /// <param name="Lezer">De te gebruiken text operatie lezer.</param>
        /// <param name="VarNaam">De naam van de variabele waarin het resultaat wordt geplaatst.</param>
        /// <param name="VoorCommentaar">Commentarie dat voorafgaande aan de operatie formule stond.</param>
        public DhReOperatieConfiguratorIndeling(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
        {
            throw new DhException("Lezer-constructor nog niet geimplementeerd");
        }

        /// <summary>
        /// Fixed name, also pushed to the stack trace in VoerUit; assigning it throws.
        /// </summary>
        public override string Naam
        {
            get
            {
                return "IndelingConfigurator";
            }
            set
            {
                throw new DhException("Operatie naam kun je niet veranderen");
            }
        }

        /// <summary>
        /// Static keyword for this operation; the text writer emits the same word after the output
        /// assignment.
        /// </summary>
        public static string ReceptExpressieKeyword
        {
            get
            {
                return "Indeling";
            }
        }

        public string DhgUit
        {
            set
            {
                mDhgUitVarNaam = value;
            }
            get
            {
                return mDhgUitVarNaam;
            }
        }

        public override string HelpTekst
        {
            get
            {
                return "DhReOperatieConfiguratorIndeling vervangt gaten en vlakken met kozijn geometrieen in een gevel sjabloon.";
            }
        }

        /// <summary>
        /// A same-type comparison requires both base equality and equal output names; for any other
        /// type the base comparison decides alone. The input name fields play no part.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            if (obj is DhReOperatieConfiguratorIndeling)
            {
                if (!base.Equals(obj))
                    return false;

                DhReOperatieConfiguratorIndeling Object = obj as DhReOperatieConfiguratorIndeling;

                if (Object.mDhgUitVarNaam != mDhgUitVarNaam)
                    return false;

                return true;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override IDhBasisObject Copy()
        {
            return new DhReOperatieConfiguratorIndeling(this);
        }

        /// <summary>
        /// Unlike Equals, any argument that is not this type throws instead of returning false.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieConfiguratorIndeling)
            {
                DhReOperatieConfiguratorIndeling Object = Obj as DhReOperatieConfiguratorIndeling;

                if (Object.mDhgUitVarNaam != mDhgUitVarNaam)
                    return false;

                return base.ContextEquals(Obj);

            }
            else
            {
                throw new DhException("Illegale aanroep van DhReOperatieConfiguratorIndeling.ContextEquals");
            }
        }

        /// <summary>
        /// The base copy is cast with as, and the private constructor expects a non-null
        /// DhReOperatie from it; the output name is then copied over separately.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhReOperatieConfiguratorIndeling Op = new DhReOperatieConfiguratorIndeling(base.ContextCopy() as DhReOperatie);

            Op.mDhgUitVarNaam = mDhgUitVarNaam;

            return Op;
        }

        /// <summary>
        /// The output name is taken before the base part is replaced; arguments of any other type
        /// throw.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieConfiguratorIndeling)
            {
                DhReOperatieConfiguratorIndeling Op = Obj as DhReOperatieConfiguratorIndeling;

                mDhgUitVarNaam = Op.mDhgUitVarNaam;


                // haal bij de broer op
                base.ContextReplace(Obj);
            }
            else
            {
                throw new DhException("Illegale aanroep van DhReOperatieConfiguratorIndeling.ContextReplace");
            }

        }

        /// <summary>
        /// Layout: an Int32 version 1, the output name as a length-prefixed string, then the base
        /// data. Read must consume the fields in exactly this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int VersieNr = 1;
            Bestand.Write(VersieNr);

            // NIP pas op met invoegen
            Bestand.Write(mDhgUitVarNaam); 

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int VersieNr = Bestand.ReadInt32();

            // Versions 1 and 2 are both accepted and read the same way; anything else throws
            // before any further bytes are consumed.
            if ((VersieNr < 1) || (VersieNr > 2))
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieConfiguratorIndeling");

            // NIP pas op met invoegen
            if (VersieNr >= 1)
            {
                mDhgUitVarNaam = Bestand.ReadString();
            }


            // Base data follows the name, matching the order in Write.
            base.Read(Bestand);
        }

        /// <summary>
        /// Creates an element named after mKlasseNaam, stamps it with version 1, and writes the
        /// base nodes beneath it.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Element, 1);

            base.XmlWrite(Element);

        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            int VersieNr = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

            if (VersieNr >= 1)
            {
                // The base data is expected as the first child node of the element. The output
                // name is then read from the same element under the key "DhgUit".
                base.XmlRead(Element.ChildNodes[0]);

                mDhgUitVarNaam = DhXml.XmlReadString(Element, "DhgUit", mKlasseNaam);
            }
        }

        /// <summary>
        /// Prints each variable name to the console with a label, then the base dump.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieConfiguratorIndeling");

            Console.Write("DhgIndeling: ");
            Console.WriteLine(cDhgIndelingVarNaam);

            Console.Write("DhgEntree: ");
            Console.WriteLine(cDhgEntreeVarNaam);

            Console.Write("DhgOverloop: ");
            Console.WriteLine(cDhgOverloopVarNaam);

            Console.Write("DhgTrap: ");
            Console.WriteLine(cDhgTrapVarNaam);

            Console.Write("breedte: ");
            Console.WriteLine(cBreedteVarNaam);

            Console.Write("hoogte: ");
            Console.WriteLine(cHoogteVarNaam);
            
            Console.Write("diepte: ");
            Console.WriteLine(cDiepteVarNaam);
            
            Console.Write("DhgDeuren: ");
            Console.WriteLine(cDeurenVarNaam);

            Console.Write("DhgRuimtes: ");
            Console.WriteLine(cRuimtesVarNaam);

            Console.Write("DhgSchillen: ");
            Console.WriteLine(cSchillenVarNaam);


            Console.Write("DhgUit: ");
            Console.WriteLine(mDhgUitVarNaam);

            base.Dump();
        }

        /// <summary>
        /// Emits the ToString text followed by "; Indeling &lt;output name&gt;;" between WriteBegin
        /// and WriteEnd, indented by Nivo tabs.
        /// </summary>
        public override void Write(TextWriter Schrijver, int Nivo)
        {
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo, false);

            Schrijver.Write(ToString());
            Schrijver.Write($"; Indeling {DhgUit};");
            WriteEnd(Schrijver);
        }

        public override string ToString()
        {
            // Doubled braces are escaped, so with output name "DhgUit" the result is "{6} :=
            // Indeling DhgUit".
            return string.Format("{{6}} := Indeling {0}", DhgUit);
        }

        /// <summary>
        /// Logs entry with the operation name and the layout variable name, then raises the static
        /// event. The handler does the work, and its boolean is the return value. With no
        /// subscriber this throws, so a handler must be registered before any recipe runs this
        /// operation.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, cDhgIndelingVarNaam, null);


            if (VoerUitStramienEvent != null)
                return (VoerUitStramienEvent(RuntimeData));
            else
                throw new DhException("DhReOperatieConfiguratorIndeling mist StramienEvent handler.");

        }

        /// <summary>
        /// Looks up a numeric value in a fixed order. A runtime variable with a non-null value
        /// wins, then the named parameter of the given geometry; otherwise defaultWaarde is
        /// returned unchanged. Example: with no runtime variable "Breedte" and a geometry parameter
        /// of 3.5, the result is 3.5 whatever the default. Both sources are unboxed with a direct
        /// double cast.
        /// </summary>
        private double geefParamWaardeVan(DhReRuntimeRecept RuntimeData , DhGeGeometrie GeoWaardeNaar ,string paramNaam , double defaultWaarde)
        {

            // kijk in runtime data of variale bekend is en pak dan de runtime value
            // anders defaultwaarde
            DhReVariabele var = RuntimeData.Variabelen[paramNaam];
            if (var != null && var.Waarde != null)
            {
                defaultWaarde = (double)var.Waarde;

            }
            else
            {
                // kijk in originele parameter groep waarde en zet waarde op daar
                DhGeParameter param = GeoWaardeNaar.Parameters[paramNaam];
                if( param != null)
                {
                    defaultWaarde = (double)param.Waarde;
                }
            }
            return defaultWaarde;
        }
        /// <summary>
        /// Appends one failure result per problem and keeps going, so a single call can report
        /// several. The layout and output names only need to exist in Variabelen. Width, height,
        /// doors, spaces and shells are evaluated as expressions, which also checks the variables
        /// they use. The depth, entrance, stair and landing names are not checked here.
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // One evaluator is reused for every check; Expressie and Variabelen are reset before
            // each one.
            DhReEval Eval = new DhReEval();

            if (!Variabelen.Controleer(cDhgIndelingVarNaam))
            {
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = $"{cDhgIndelingVarNaam} variabele bestaat niet bij IndelingMaterialisatie operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }
            
            Eval.Expressie = cBreedteVarNaam;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                // The evaluator's own result object is reused, and its message gets a suffix
                // naming the field.
                DhResultaat Resultaat = Eval.Resultaat;
                Resultaat.Melding = Resultaat.Melding + " in breedte uit IndelingMaterialisatie operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }

            Eval.Expressie = cHoogteVarNaam;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                DhResultaat Resultaat = Eval.Resultaat;
                Resultaat.Melding = Resultaat.Melding + " in hoogte uit IndelingMaterialisatie operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }

            Eval.Expressie = cDeurenVarNaam;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                DhResultaat Resultaat = Eval.Resultaat;
                Resultaat.Melding = Resultaat.Melding + " in DhgDeuren uit IndelingMaterialisatie operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }

            Eval.Expressie = cRuimtesVarNaam;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                DhResultaat Resultaat = Eval.Resultaat;
                Resultaat.Melding = Resultaat.Melding + " in DhgRuimtes uit IndelingMaterialisatie operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }

            Eval.Expressie = cSchillenVarNaam;
            Eval.Variabelen = Variabelen;
            if (!Eval.Controleer())
            {
                DhResultaat Resultaat = Eval.Resultaat;
                Resultaat.Melding = Resultaat.Melding + " in DhgSchillen uit IndelingMaterialisatie operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }

            if (!Variabelen.Controleer(mDhgUitVarNaam))
            {
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Resultaat = false;
                Resultaat.Melding = $"{mDhgUitVarNaam} variabele bestaat niet bij IndelingMaterialisatie operatie";
                Resultaat.Object = this;
                Resultaten.Add(Resultaat);
            }
        }


        /// <summary>
        /// Search adds at most one result, the ToString text, when the name occurs in any input or
        /// the output; the checks stop at the first hit. Replace rewrites the layout, width,
        /// height, depth, doors, spaces, shells and output names, and reports once if any changed.
        /// Base handling runs afterwards for every action.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                String Naam = (String)ZoekenVervangenInfo.ZoekObject;

                // Zoeken
                DhReEval eval = new DhReEval();
                
                // Compare returning 0 means the same name. The layout and output names are
                // compared as whole names; the others are searched as expressions.
                bool VariabeleGevonden = (DhBasisVariabelen.Compare(Naam, cDhgIndelingVarNaam) == 0);

                if (!VariabeleGevonden)
                {
                    eval.Expressie = cBreedteVarNaam;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }

                if (!VariabeleGevonden)
                {
                    eval.Expressie = cHoogteVarNaam;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }
                if (!VariabeleGevonden)
                {
                    eval.Expressie = cDiepteVarNaam;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }
                if (!VariabeleGevonden)
                {
                    eval.Expressie = cDhgEntreeVarNaam;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }
                
                if (!VariabeleGevonden)
                {
                    eval.Expressie = cDhgOverloopVarNaam;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }
                if (!VariabeleGevonden)
                {
                    eval.Expressie = cDhgTrapVarNaam;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }
                if (!VariabeleGevonden)
                {
                    eval.Expressie = cDeurenVarNaam;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }
                if (!VariabeleGevonden)
                {
                    eval.Expressie = cRuimtesVarNaam; ;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }
                if (!VariabeleGevonden)
                {
                    eval.Expressie = cSchillenVarNaam; ;
                    VariabeleGevonden = eval.ZoekVariabele(Naam);
                }

                if (!VariabeleGevonden)
                {
                    VariabeleGevonden = (DhBasisVariabelen.Compare(Naam, mDhgUitVarNaam) == 0);
                }

                if (VariabeleGevonden)
                {

                    DhResultaat Resultaat = new DhResultaat();
                    Resultaat.Object = this;
                    Resultaat.Melding = ToString();
                    Resultaten.Add(Resultaat);
                }

            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                String OudeNaam = (String)ZoekenVervangenInfo.ZoekObject;
                String NieuweNaam = (String)ZoekenVervangenInfo.VervangObject;

                bool VariabeleVervangen = false;
                DhReEval eval = new DhReEval();
                
                // Whole-name match on the layout name; the same field is also passed through the
                // evaluator further down.
                if (DhBasisVariabelen.Compare(OudeNaam, cDhgIndelingVarNaam) == 0)
                {
                    cDhgIndelingVarNaam = NieuweNaam;
                    VariabeleVervangen = true;
                }

                // Each replacement runs independently, without short-circuiting, so every field
                // that contains the old name is updated. A field is only overwritten when
                // VervangVariabele reports a change.
                eval.Expressie = cBreedteVarNaam;
                if (eval.VervangVariabele(OudeNaam, NieuweNaam))
                {
                    cBreedteVarNaam = eval.Expressie;
                    VariabeleVervangen = true;
                }
                
                eval.Expressie = cHoogteVarNaam;
                if (eval.VervangVariabele(OudeNaam, NieuweNaam))
                {
                    cHoogteVarNaam = eval.Expressie;
                    VariabeleVervangen = true;
                }

                eval.Expressie = cDiepteVarNaam;
                if (eval.VervangVariabele(OudeNaam, NieuweNaam))
                {
                    cDiepteVarNaam = eval.Expressie;
                    VariabeleVervangen = true;
                }
               
                eval.Expressie = cDhgIndelingVarNaam;
                if (eval.VervangVariabele(OudeNaam, NieuweNaam))
                {
                    cDhgIndelingVarNaam = eval.Expressie;
                    VariabeleVervangen = true;
                }

                eval.Expressie = cDeurenVarNaam;
                if (eval.VervangVariabele(OudeNaam, NieuweNaam))
                {
                    cDeurenVarNaam = eval.Expressie;
                    VariabeleVervangen = true;
                }
                eval.Expressie = cRuimtesVarNaam;
                if (eval.VervangVariabele(OudeNaam, NieuweNaam))
                {
                    cRuimtesVarNaam = eval.Expressie;
                    VariabeleVervangen = true;
                }
                eval.Expressie = cSchillenVarNaam;
                if (eval.VervangVariabele(OudeNaam, NieuweNaam))
                {
                    cSchillenVarNaam = eval.Expressie;
                    VariabeleVervangen = true;
                }

                // Resultaat
                if (DhBasisVariabelen.Compare(OudeNaam, mDhgUitVarNaam) == 0)
                {
                    // The output name is renamed only on an exact whole-name match.
                    mDhgUitVarNaam = NieuweNaam;
                    VariabeleVervangen = true;
                }

                // rapporteren
                if (VariabeleVervangen)
                {
                    DhResultaat Resultaat = new DhResultaat();
                    Resultaat.Object = this;
                    Resultaat.Melding = ToString();
                    Resultaten.Add(Resultaat);
                }

            }

            // Runs for search, replace and any other action, after this class's own fields have
            // been handled.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }
    }
}
