/*
 * Composes a target geometry variable from a list of part geometry variables, as one recipe
 * operation, and stores its settings in binary, XML and line-based text form. Each
 * DhReSnedeMappings entry names one part and holds, per section type, an order expression and a
 * flag to use the section's view instead. At run time VoerUit checks the target variable, picks or
 * creates a DhGeGeometrie or DhAlfaGeometrieContainer as result, and evaluates each non-empty
 * expression into VolgNummer. It then hands off to StelSamenGeometrie or StelSamenAlfa.
 * StelSamenGeometrie sorts parts per section by descending VolgNummer, groups equal numbers and
 * stacks each group onto what the section already holds, so lower groups end up behind higher
 * ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using DhAlfaGeometrie;
using LorsaLin;
using DhGeometrie;
using IFenteNia;

namespace FenteNia
{
    /// <summary>
    /// Operatie voor het samenstellen van geometrie uit andere geometrie
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieGeometrieSamenstellen : DhReOperatie, IDhReOperatieGeometrieSamenstellen
    {
        /// <summary>
        /// Used as the XML element name that XmlWrite creates and XmlRead expects, and passed to
        /// the DhXml read helpers as the context name for their errors.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieGeometrieSamenstellen";

        /// <summary>
        /// Geometrie veld
        /// </summary>
        private string mSamengesteldeGeometrie;

        /// <summary>
        /// Geometrie veld
        /// </summary>
        private List<DhReSnedeMappings> mSnedeMappings;

        /// <summary>
        /// Standaard constructor
        /// </summary>
        public DhReOperatieGeometrieSamenstellen()
        {
            // Every constructor gives both fields a value, so the other methods use mSnedeMappings
            // without a null check.
            mSamengesteldeGeometrie = "";
            mSnedeMappings = new List<DhReSnedeMappings>();
        }

        /// <summary>
        /// Constructor met een bestaande OnderdeelId
        /// </summary>
        public DhReOperatieGeometrieSamenstellen(Guid ObjectId)
            : base(ObjectId)
        {
            // Same empty start as the default constructor; only the object id comes from the
            // caller through the base constructor.
            mSamengesteldeGeometrie = "";
            mSnedeMappings = new List<DhReSnedeMappings>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public DhReOperatieGeometrieSamenstellen(DhReOperatieGeometrieSamenstellen Object)
            : base(Object)
        {
            // The target is only a variable name, so taking over the string is enough; the mapping
            // entries are handled below.
            mSamengesteldeGeometrie = Object.mSamengesteldeGeometrie;
            // Each DhReSnedeMappings object is copied, so the mappings are not shared with the
            // original operation.
            mSnedeMappings = new List<DhReSnedeMappings>(Object.mSnedeMappings.Count);
            foreach (DhReSnedeMappings Mapping in Object.mSnedeMappings)
            {
                mSnedeMappings.Add(Mapping.Copy() as DhReSnedeMappings);
            }
        }

        /// <summary>
        /// Constructie voor omzetten van elementaire naar derivatie operatie
        /// </summary>
        /// <param name="Operatie"></param>
        private DhReOperatieGeometrieSamenstellen(DhReOperatie Operatie)
        {
            // The id is taken over first, so the converted operation keeps the identity of the
            // operation it replaces.
            ObjectId = Operatie.ObjectId;
            // The base ContextReplace is called on purpose rather than the override in this class,
            // because that override throws for any object that is not a
            // DhReOperatieGeometrieSamenstellen, and Operatie is only known to be a DhReOperatie.
            base.ContextReplace(Operatie);

            // Starts empty; ContextCopy fills both fields right after this constructor returns,
            // through its object initializer.
            mSamengesteldeGeometrie = "";
            mSnedeMappings = new List<DhReSnedeMappings>();
        }

        /// <summary>
        /// Constructor voor inlezen operatieregels uit tekst lezer
        /// </summary>
        public DhReOperatieGeometrieSamenstellen(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            // Drops the first 26 characters of the first comment line, changing the caller's list
            // in place, before all lines are joined into the target variable name.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(26);
            // The joined text becomes the target variable name; the mapping lists are added later,
            // one line at a time, by ReadText.
            mSamengesteldeGeometrie = Lezer.MaakVolledigeString(VoorCommentaar);
            mSnedeMappings = new List<DhReSnedeMappings>();
        }

        /// <summary>
        /// Informatieve naam van de operatie. Kun je niet zelf invullen, is al ingevuld
        /// </summary>
        public override string Naam
        {
            // Fixed name, also used as the label of the stack trace entry that VoerUit pushes.
            get { return "Geometrie Samenstellen"; }
            // The name is fixed for this operation type, so any attempt to set it fails with a
            // DhException.
            set { throw new DhException("Operatie naam kun je niet veranderen"); }
        }

        /// <summary>
        /// inhoudelijke toelichting op wat de operatie doet
        /// </summary>
        public override string HelpTekst
        {
            get
            {
                // Describes the rules that StelSamenGeometrie puts into code: higher numbers end
                // up in front, and negative numbers switch a section to plain appending without
                // cutting.
                return "Stelt geometrie samen op basis van een lijst van deelgeometrieën. Per deelgeometrie kan per snede aangegeven worden in welke volgorde deze opgenomen moet worden in de samenstellende snede. Hoe" +
					   " groter dat getal, des te meer naar voren de deelgeometrie in die snede ligt. Als dat getal -1 is wordt de deelgeometrie er keihard ingezet. Dit is performance-technisch ook te prefereren. " +
					   "Ook kan aangegeven worden of in plaats van de snede het bijbehorende aanzicht gebruikt moet worden." +
					   " De samengestelde geometrie wordt niet eerst leeg gemaakt, er wordt dus alleen aan toegevoegd.";
            }
        }

        /// <summary>
        /// Samen te stellen geometrie variabele naam
        /// </summary>
        /// <returns></returns>
        public string SamengesteldeGeometrie
        {
            get { return mSamengesteldeGeometrie; }
            set { mSamengesteldeGeometrie = value; }
        }

        /// <summary>
        /// Alle regels van de snede mappings
        /// </summary>
        /// <returns></returns>
        public List<DhReSnedeMappings> GeometrieRegels
        {
            // The list is handed out and replaced by reference, so a caller editing it edits this
            // operation's mappings directly.
            get { return mSnedeMappings; }
            set { mSnedeMappings = value; }
        }

        /// <summary>
        /// Test of een object gelijk is aan dit object
        /// </summary>
        /// <param name="obj">te testen object</param>
        /// <returns>success / failure</returns>
        public override bool Equals(IDhBasisObject obj)
        {
            // Only when obj is of this type are the target name and the mappings compared; for any
            // other type the result rests on base.Equals alone.
            if (obj is DhReOperatieGeometrieSamenstellen)
            {
                DhReOperatieGeometrieSamenstellen vrg = obj as DhReOperatieGeometrieSamenstellen;

                if (!vrg.mSamengesteldeGeometrie.Equals(mSamengesteldeGeometrie)) return false;

                // Mappings are compared pairwise by position, so the same parts in another order
                // make the two operations unequal.
                if (mSnedeMappings.Count != vrg.mSnedeMappings.Count) return false;

                for (int i = 0; i < mSnedeMappings.Count; i++)
                {
                    if (!mSnedeMappings[i].Equals(vrg.mSnedeMappings[i])) return false;
                }
            }
            // Reached only when every own field matched, or when obj is of another type.
            return base.Equals(obj);
        }

        /// <summary>
        /// Maakt een object kopie van zichzelf
        /// </summary>
        /// <returns>object kopie</returns>
        public override IDhBasisObject Copy()
        {
            // Goes through the copy constructor, so each mapping entry is copied rather than
            // shared.
            return new DhReOperatieGeometrieSamenstellen(this);
        }

        /// <summary>
        /// Tests of ze beiden dezelfde context hebben ( inhoudelijk gelijk )
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Only the target name is compared here; ReceptEquals adds the comparison of the
            // mappings.
            if (Obj is DhReOperatieGeometrieSamenstellen)
            {
                DhReOperatieGeometrieSamenstellen vrg = Obj as DhReOperatieGeometrieSamenstellen;

                if (mSamengesteldeGeometrie != vrg.mSamengesteldeGeometrie) return false;

                return base.ContextEquals(Obj);
            }
            // Any other type throws, so callers must only compare with operations of this type.
            throw new DhException("Illegale aanroep van DhReOperatieGeometrieSamenstellen.ContextEqualsTabel");
        }
        
        /// <summary>
        /// Maakt een kopie van het object met dezelfde context
        /// </summary>
        /// <returns></returns>
        public override IDhBasisObject ContextCopy()
        {
            // The initializer runs after the private constructor and overwrites its empty values;
            // the mapping list is assigned, not copied, so the copy and this object share one list
            // and its entries.
            return new DhReOperatieGeometrieSamenstellen(base.ContextCopy() as DhReOperatie)
                {
                    mSamengesteldeGeometrie = this.mSamengesteldeGeometrie,
                    mSnedeMappings = this.mSnedeMappings
                };
        }

        /// <summary>
        /// Vervangt het object met de context ( object is uit de blackboard )
        /// </summary>
        /// <param name="Obj"></param>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatieGeometrieSamenstellen)
            {
                DhReOperatieGeometrieSamenstellen advrg = Obj as DhReOperatieGeometrieSamenstellen;

                mSamengesteldeGeometrie = advrg.mSamengesteldeGeometrie;
                // Like ContextCopy, the list reference is taken over, so after this call both
                // objects work on the same mapping list.
                mSnedeMappings = advrg.mSnedeMappings;

                // The base part is replaced after the own fields; the base receives the same
                // object.
                base.ContextReplace(Obj);
                return;
            }
            throw new DhException("Illegale aanroep van DhReOperatieGeometrieSamenstellen.ContextReplace");
        }

        /// <summary>
        /// Wegschrijven van het object
        /// </summary>
        /// <param name="Bestand">  </param>
        public override void Write(BinaryWriter Bestand)
        {
            // The version number goes first; Read accepts only this value, so a change of layout
            // needs Write and Read changed together.
            const int versie = 1;

            Bestand.Write(versie);

            Bestand.Write(mSamengesteldeGeometrie);

            // The count goes before the entries so Read knows how many entries to read back.
            Bestand.Write(mSnedeMappings.Count);
            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                mSnedeMappings[i].Write(Bestand);
            }

            // The base part comes last in the stream, so Read must also read it last.
            base.Write(Bestand);
        }

        /// <summary>
        /// Inlezen van het object
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();

            // Any version other than 1 is rejected before anything else is read.
            if (versie < 1 || versie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieGeometrieSamenstellen");
            }

            // Always true after the check above; it holds the layout read for version 1.
            if (versie >= 1)
            {
                mSamengesteldeGeometrie = Bestand.ReadString();
                
                int count = Bestand.ReadInt32();
                // A new list replaces the existing mappings instead of adding to them.
                mSnedeMappings = new List<DhReSnedeMappings>(count);
                for (int i=0; i< count; i++ )
                {
                    // Each entry starts empty and is filled by its own Read, in the same order in
                    // which Write wrote them.
                    DhReSnedeMappings Mapping = new DhReSnedeMappings();
                    Mapping.Read(Bestand);
                    mSnedeMappings.Add(Mapping); 
                }

                base.Read(Bestand);
            }
        }

        /// <summary>
        /// wegschrijven in xml formaat naar de string
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The element is named after the class, and the version is written onto it before
            // anything else.
            XmlElement myNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(myNode, 1);

            // The base output is written first, which is why XmlRead reads the base from the first
            // child node.
            base.XmlWrite(myNode);

            DhXml.XmlWriteAttribute(myNode, "Samenstelling", mSamengesteldeGeometrie);

            // The Mappings element carries the count, and each entry gets its own child element
            // named Map0, Map1 and so on.
            XmlElement MainMapping = DhXml.XmlCreateElement(myNode, "Mappings");
            DhXml.XmlWriteAttribute(MainMapping, "Aantal", mSnedeMappings.Count);
            for(int i=0; i<mSnedeMappings.Count; i++)
            {
                // For three mappings this gives Map0, Map1 and Map2 under Mappings, with Aantal
                // set to 3.
                XmlElement mapping = DhXml.XmlCreateElement(MainMapping, "Map" + i.ToString());
                mSnedeMappings[i].XmlWrite(mapping);
            }

        }

        /// <summary>
        /// inlezen in xmlformaat uit de string
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement myNode = DhXml.XmlGetElement(Node);
            // The version is read with 1 as the expected value and the class name as the context
            // for errors.
            int versie = DhXml.XmlReadVersion(myNode, 1, mKlasseNaam);

            if (versie >= 1)
            {
                // The base part is read from the first child, which matches the order in XmlWrite.
                base.XmlRead(myNode.ChildNodes[0]);

                mSamengesteldeGeometrie = DhXml.XmlReadString(myNode, "Samenstelling", mKlasseNaam);

                // Mappings is asked for at position 1, behind the base output that XmlWrite puts
                // first.
                XmlElement MainMapping = DhXml.XmlGetElement(myNode, 1, "Mappings", mKlasseNaam);

                int count = DhXml.XmlReadInt(MainMapping, "Aantal", mKlasseNaam);
                // As in Read, the existing mappings are replaced rather than extended.
                mSnedeMappings = new List<DhReSnedeMappings>(count);

                for (int i = 0; i < count; i++)
                {
                    // Each Map element is looked up by its position and by its name, built the
                    // same way as in XmlWrite.
                    XmlElement mapping = DhXml.XmlGetElement(MainMapping, i, "Map" + i.ToString(), mKlasseNaam);
                    DhReSnedeMappings Mapping = new DhReSnedeMappings();
                    // The first child of each Map element is handed to the mapping entry to read
                    // from.
                    Mapping.XmlRead(mapping.ChildNodes[0]);
                    mSnedeMappings.Add(Mapping);
                }
            }
        }

        /// <summary>
        /// Dump naar de console
        /// </summary>
        public override void Dump()
        {
            // Prints the own fields first, then each mapping with its index, then the base part.
            Console.Write("Object: "); Console.WriteLine("DhReOperatieGeometrieSamenstellen");
            Console.Write("Samengestelde geometrie: "); Console.WriteLine(mSamengesteldeGeometrie);

            Console.Write("Snede mappings: ");
            Console.Write("Aantal: "); Console.WriteLine(mSnedeMappings.Count);
            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                Console.Write(i); Console.Write(" :");
                mSnedeMappings[i].Dump();
            }

            base.Dump();
        }

        /// <summary>
        /// Write algemene middelen van operatie regel
        /// </summary>
        /// <param name="Schrijver"></param>
        /// <param name="Nivo"></param>
        public override void Write(TextWriter Schrijver, int Nivo)
        {
            // Writes the own line, built from ToString, at the given indent level, then each
            // mapping list one level deeper.
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo, false);
            Schrijver.Write(ToString());
            WriteEnd(Schrijver);
            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                mSnedeMappings[i].Write(Schrijver, Nivo + 1);
            }
        }

        /// <summary>
        /// Inlezen van de operatie uit een tekstlezer
        /// </summary>
        /// <param name="Lezer"></param>
        public override DhResultaat ReadText(DhReTekstOperatieLezer Lezer)
        {
            // Handles one text line per call; the result starts as a new DhResultaat and is only
            // changed on an error or by the boolean check.
            DhResultaat res = new DhResultaat();

            List<string> Regel = new List<string>();
            Lezer.SplitsRegel(Regel);

            List<string> RegelOnderdelen = new List<string>();
            // The number of parts after splitting on "; " decides the kind of line.
            Lezer.SplitsStringLijst(Regel, "; ", RegelOnderdelen);

            // A one-part line starts a new mapping list for the named part geometry.
            if (RegelOnderdelen.Count == 1)
            {
                // The last two characters of the part are dropped to get the variable name; a part
                // shorter than two characters makes Substring throw.
                string GeoName = RegelOnderdelen[0].Substring(0, RegelOnderdelen[0].Length - 2);
                DhReSnedeMappings NieuweLijst = new DhReSnedeMappings();
                NieuweLijst.GeometrieVariabele = GeoName;
                mSnedeMappings.Add(NieuweLijst);
            }
            else if (RegelOnderdelen.Count == 4)
            {
                // A four-part line fills an entry of the most recently added list, so a one-part
                // line must come first; with no list yet, index -1 throws.
                DhReSnedeMappings LaatsteLijst = mSnedeMappings[mSnedeMappings.Count - 1];
                // A section name that is not recognised comes back as OnbekendeSnede and is
                // rejected here.
                SnedeType CurrentSD = DhGe2DModel.StringNaarSnede(RegelOnderdelen[0]);
                if (CurrentSD == SnedeType.OnbekendeSnede)
                {
                    res.Resultaat = false;
                    res.Melding = "Illegaal snedetype in Geometrie samenstellen operatie";
                    return res;
                }

                // The indexer gives the entry for this section, which is changed in place inside
                // the last list.
                DhReSnedeMapping Mapping = LaatsteLijst[CurrentSD];
                Mapping.Expressie = RegelOnderdelen[1];
                // The third part must parse as a boolean; on success res keeps the result of this
                // check, and that is what the method returns. The fourth part is not read.
                res = DhWaarde.Check(eItemWaardeType.DhBool, RegelOnderdelen[2]);
                if (!res.Resultaat)
                {
                    return res;
                }

                Mapping.GebruikAanzicht = (bool)DhWaarde.WaardeFromString(eItemWaardeType.DhBool, RegelOnderdelen[2]);
            }
            else
            {
                // Any other number of parts rejects the line.
                res.Resultaat = false;
                res.Melding = "Illegale regel in Geometrie samenstellen operatie";
                return res;
            }

            return res;
        }

        /// <summary>
        /// Informatieve toString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Also used as the message of the search and replace results.
            return "Geometrie samenstellen in " + mSamengesteldeGeometrie;
        }

        /// <summary>
        /// Test of ze beiden dezelfde inhoud hebben
        /// </summary>
        public override bool ReceptEquals(DhReOperatie Operatie)
        {
            // ContextEquals throws unless Operatie is of this type, so o below is never null; the
            // mappings are then compared by position with their own ContextEquals.
            if (!ContextEquals(Operatie as IDhBasisObject))
            {
                return false;
            }

            DhReOperatieGeometrieSamenstellen o = Operatie as DhReOperatieGeometrieSamenstellen;

            if (mSnedeMappings.Count != o.mSnedeMappings.Count)
            {
                return false;
            }

            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                if (!mSnedeMappings[i].ContextEquals(o.mSnedeMappings[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Index van het object met Id opzoeken. Geeft -1 als het niet gevonden wordt
        /// </summary>
        public int IndexOf(Guid ObjectId)
        {
            // Linear search by object id; the first match wins, and -1 means no mapping has that
            // id.
            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                if (mSnedeMappings[i].ObjectId == ObjectId)
                {
                    return i;
                }
            }
            return -1;
        }

        #region RunTime Methodes

        /// <summary>
        /// Uitvoeren van de operatie lijst; Het resultaat wordt in elk onderdeel zelf bijgehouden
        /// Parameters die in Ontwerp gezet zijn kunnen tijdens de uitvoer van deze methode ( of in een
        /// daaraan voorafgaande methode) veranderd worden.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // Every return path below pops this entry again, either with the failure result or
            // before handing off to a composing method.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, SamengesteldeGeometrie, null);

            // A null from the indexer means the variable does not exist at all; a variable that
            // exists but holds no value is handled below.
            if (RuntimeData.Variabelen[mSamengesteldeGeometrie] == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mSamengesteldeGeometrie + " variabele bestaat niet bij Geometrie Samenstellen operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }


            // The current value decides which kind of result is built; a null value means the
            // variable exists but holds nothing yet.
            Object obValue = RuntimeData.Variabelen.GeefWaarde(mSamengesteldeGeometrie);

            DhGeGeometrie GeoResultaat = null;
            DhAlfaGeometrieContainer AlfaResultaat = null;

            // When the target variable exists but has no value yet, its type is taken from the
            // first part. An alfa container is then used as the target itself, so it is extended
            // in place; otherwise a new 3D geometry is created and stored in the variable.
            if (obValue == null)
            {
                // Kijk of er 2d geometrie in zit
                if (mSnedeMappings.Count > 0)
                {
                    // Only the first mapping's variable decides between the two result types.
                    obValue = RuntimeData.Variabelen.GeefWaarde(mSnedeMappings[0].GeometrieVariabele);
                    if (obValue is DhAlfaGeometrieContainer)
                    {
                        AlfaResultaat = obValue as DhAlfaGeometrieContainer;
                    }
                }

                // Without an alfa container the result is a new DhGeGeometrie, stored in the
                // target variable so the composition is visible through it.
                if (AlfaResultaat == null)
                {
                    // en anders igen DhGeGeometrie
                    GeoResultaat = new DhGeGeometrie();
                    RuntimeData.Variabelen[mSamengesteldeGeometrie].Waarde = GeoResultaat;
                }
            }
            else
            {
                // An existing value of either type is used as is and only added to, never cleared.
                if (obValue is DhGeGeometrie)
                {
                    GeoResultaat = obValue as DhGeGeometrie;
                }
                else if (obValue is DhAlfaGeometrieContainer)
                {
                    AlfaResultaat = obValue as DhAlfaGeometrieContainer;
                }
                else
                {
                    // A value of any other type stops the operation with an error.
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mSamengesteldeGeometrie + " variabele van verkeerd type bij Geometrie Samenstellen operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }

            // en vul de volgnummer evalueert in per snede
            DhReEval ExpressionEvaluator = new DhReEval();
            // One evaluator is reused; its expression and variables are set again before each run.
            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                DhReSnedeMappings DSND = mSnedeMappings[i];
                for (int j = 0; j < DSND.Count; j++)
                {
                    // VolgNummer is reset first so a value from an earlier run never survives; 0
                    // means the section is not used, in both composing methods.
                    DSND[j].VolgNummer = 0;
                    if (DSND[j].Expressie != "")
                    {
                        ExpressionEvaluator.Expressie = DSND[j].Expressie;
                        ExpressionEvaluator.Variabelen = RuntimeData.Variabelen;

                        if (!ExpressionEvaluator.VoerUit())
                        {
                            RuntimeData.Resultaat = ExpressionEvaluator.Resultaat;
                            RuntimeData.Resultaat.Melding += " bij expressie in Geometrie Samenstellen operatie";
                            RuntimeData.Resultaat.Object = this;
                            DhStackTrace.Pop(RuntimeData.Resultaat);

                            return false;
                        }
                        // Only numeric outcomes are allowed; a text outcome stops the operation.
                        if (ExpressionEvaluator.Uitkomst is String)
                        {
                            RuntimeData.Resultaat = ExpressionEvaluator.Resultaat;
                            RuntimeData.Resultaat.Melding = "tekst expressies zijn niet toegestaan in Geometrie Samenstellen operatie";
                            RuntimeData.Resultaat.Object = this;
                            DhStackTrace.Pop(RuntimeData.Resultaat);
                            return false;
                        }

                        Boolean omzetting;
                        // An outcome that does not convert to an int leaves VolgNummer at 0, so
                        // that part is silently skipped for this section.
                        int waarde = DhWaarde.ObjectToInt(ExpressionEvaluator.Uitkomst, out omzetting);
                        if (omzetting)
                        {
                            DSND[j].VolgNummer = waarde;
                        }
                    }
                }
            }



            // The trace entry is popped before handing off, so failures inside the composing
            // methods are reported only through RuntimeData.Resultaat.
            if (GeoResultaat != null)
            {
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return StelSamenGeometrie(GeoResultaat, RuntimeData);
            }
            if (AlfaResultaat != null)
            {
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return StelSamenAlfa(AlfaResultaat, RuntimeData);
            }

            DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }

        /// <summary>
        /// Test opdracht is uitgevoerd. LoopDefinitie controleert operaties.
        /// </summary> 
        /// <param name="Resultaten">invullen met fouten en waarschuwingen</param>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Errors are added to Resultaten rather than stopping at the first, so one check
            // reports all problems found.
            if (!Variabelen.Controleer(mSamengesteldeGeometrie))
            {
                DhResultaat res = new DhResultaat();
                res.Resultaat = false;
                res.Melding = "Samen te stellen variabele " + mSamengesteldeGeometrie + " van Geometrie samenstellen operatie bestaat niet";
                res.Object = this;
                Resultaten.Add(res);
            }

            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                DhReSnedeMappings DSND = mSnedeMappings[i];
                for (int j = 0; j < DSND.Count; j++)
                {
                    if (!Variabelen.Controleer(mSnedeMappings[i].GeometrieVariabele))
                    {
                        DhResultaat res = new DhResultaat();
                        res.Resultaat = false;
                        res.Melding = "Deelgeometrie variabele " + mSnedeMappings[i].GeometrieVariabele + " van Geometrie samenstellen operatie bestaat niet";
                        res.Object = this;
                        Resultaten.Add(res);
                    }

                    if (DSND[j].Expressie != "")
                    {
                        // Each expression gets a new evaluator and is only checked against the
                        // declared variables, not run.
                        DhReEval ExpressionEvaluator = new DhReEval();
                        ExpressionEvaluator.Expressie = DSND[j].Expressie;
                        ExpressionEvaluator.Variabelen = Variabelen;

                        if (!ExpressionEvaluator.Controleer())
                        {
                            DhResultaat ER = ExpressionEvaluator.Resultaat;
                            ER.Melding += " in Geometrie Samenstellen";
                            ER.Object = this;
                            Resultaten.Add(ER);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// bij zoeken en vervangen operaties de onderliggende operaties aanroepen. De initiele Zoek/vervang opdracht komt van buiten
        /// en moet alle voorkomens afhandelen. In de operaties zelf hoeft alleen aanroepen teruggezet te worden naar de
        /// dhrezoekenvervangen en activiteit of objectvervangen in de derivaten.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            // The search stops at the first hit, in the target name, a part name or an expression,
            // and adds at most one result for this operation.
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                string VariabeleNaam = (string)ZoekenVervangenInfo.ZoekObject;
                bool bGevonden = DhBasisVariabelen.Compare(VariabeleNaam, mSamengesteldeGeometrie) == 0;

                int i = 0;
                DhReEval ExpressionEvaluator = new DhReEval();
                // The part name is tested first; the expressions of that part are searched only
                // while nothing has been found.
                while (i < mSnedeMappings.Count && !bGevonden)
                {
                    DhReSnedeMappings DSND = mSnedeMappings[i];
                    bGevonden = DhBasisVariabelen.Compare(VariabeleNaam, DSND.GeometrieVariabele) == 0;
                    i++;

                    for (int j = 0; j < DSND.Count && !bGevonden; j++)
                    {
                        ExpressionEvaluator.Expressie = DSND[j].Expressie;
                        bGevonden = ExpressionEvaluator.ZoekVariabele(VariabeleNaam);
                    }
                }

                if (bGevonden)
                {
                    DhResultaat DR = new DhResultaat();
                    DR.Object = this;
                    DR.Melding = ToString();
                    Resultaten.Add(DR);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                // Replacing changes every occurrence, in the target name, the part names and the
                // expressions, but adds one result at most.
                string VariabeleNaam = (string)ZoekenVervangenInfo.ZoekObject;
                string NieuweVariabeleNaam = (string)ZoekenVervangenInfo.VervangObject;

                bool bVervangen = false;

                if (DhBasisVariabelen.Compare(VariabeleNaam, mSamengesteldeGeometrie) == 0)
                {
                    mSamengesteldeGeometrie = NieuweVariabeleNaam;
                    bVervangen = true;
                }

                DhReEval ExpressionEvaluator = new DhReEval();
                for (int i = 0; i < mSnedeMappings.Count; i++)
                {
                    DhReSnedeMappings DSND = mSnedeMappings[i];

                    if (DhBasisVariabelen.Compare(VariabeleNaam, DSND.GeometrieVariabele) == 0)
                    {
                        DSND.GeometrieVariabele = NieuweVariabeleNaam;
                        bVervangen = true;
                    }

                    for (int j = 0; j < DSND.Count; j++)
                    {
                        ExpressionEvaluator.Expressie = DSND[j].Expressie;
                        // VervangVariabele reports whether it changed anything; the new text is
                        // then read back from the evaluator into the entry.
                        if (ExpressionEvaluator.VervangVariabele(VariabeleNaam, NieuweVariabeleNaam))
                        {
                            DSND[j].Expressie = ExpressionEvaluator.Expressie;
                            bVervangen = true;
                        }
                    }
                }

                if (bVervangen)
                {
                    DhResultaat DR = new DhResultaat();
                    DR.Object = this;
                    DR.Melding = ToString();
                    Resultaten.Add(DR);
                }

            }

            // The base is called after both actions, and also for any other action.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }

        /// <summary>
        /// Runs in two passes: first whole-model merging for parts flagged on their OnbekendeSnede
        /// entry, then ordered stacking per section. Before copying, dependent elements are removed
        /// from each part's own models and sections, so the part variables are changed too. Returns
        /// false at the first missing or wrongly typed part; what was already added stays in the
        /// result.
        /// </summary>
        private bool StelSamenGeometrie(DhGeGeometrie GeoResultaat, DhReRuntimeRecept RuntimeData)
        {
            // voeg eerst elke element in de mappings toe die geen gebruik van een DhGe2DModel willen maken, op volgorde van toevoeging
            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                // The Empty section's VolgNummer acts as a flag: when it is non-zero, the whole
                // 2.5D and 3D models of this part are merged in mapping order, ahead of any
                // section processing. A new mapping list holds no Empty entry, so then no part
                // is merged this way.
                if (mSnedeMappings[i].IndexOf(SnedeType.OnbekendeSnede) >= 0 && mSnedeMappings[i][SnedeType.OnbekendeSnede].VolgNummer != 0)
                {

                    // A missing part variable stops the method; parts merged in earlier iterations
                    // stay in the result.
                    if (RuntimeData.Variabelen[mSnedeMappings[i].GeometrieVariabele] == null)
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mSnedeMappings[i].GeometrieVariabele + " variabele bestaat niet bij Geometrie Samenstellen operatie";
                        RuntimeData.Resultaat.Object = this;
                        return false;
                    }

                    Object obValue = RuntimeData.Variabelen.GeefWaarde(mSnedeMappings[i].GeometrieVariabele);

                    DhGeGeometrie ThisGeo = null;

                    // Only a DhGeGeometrie part is accepted here; an alfa container or any other
                    // value stops the method.
                    if (obValue is DhGeGeometrie)
                    {
                        ThisGeo = obValue as DhGeGeometrie;
                    }
                    else
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = mSnedeMappings[i].GeometrieVariabele + " variabele van verkeerd type bij Geometrie Samenstellen operatie";
                        RuntimeData.Resultaat.Object = this;
                        return false;
                    }

                    GeoResultaat.MergeDefinities(ThisGeo);

                    // Dependent elements are removed from the part's own 2.5D model before it is
                    // copied; the copy keeps the source's Parent and is appended to the result.
                    ThisGeo.Model2D5.VerwijderAfhankelijkeElementen();
                    DhGe3DModel CopiedModel = ThisGeo.Model2D5.Copy() as DhGe3DModel;
                    CopiedModel.Parent = ThisGeo.Model2D5.Parent;
                    GeoResultaat.Model2D5.AddRange(CopiedModel);

                    // The same removal, copy and append is repeated for the 3D model.
                    ThisGeo.Model3D.VerwijderAfhankelijkeElementen();
                    CopiedModel = ThisGeo.Model3D.Copy() as DhGe3DModel;
                    CopiedModel.Parent = ThisGeo.Model3D.Parent;
                    GeoResultaat.Model3D.AddRange(CopiedModel);

                }
            }

            // vul de resterende secties op volgorde van het bestaan van een mapping met volgnummer ongelijk 0
            foreach (SnedeType CurrentSD in Enum.GetValues(typeof(SnedeType)))
            {
                // OnbekendeSnede is skipped here, since its entry serves as the whole-model flag
                // in the first pass.
                if (CurrentSD != SnedeType.OnbekendeSnede && CurrentSD != SnedeType.OnbekendeSnede)
                {
                    // Holds the indices of the mappings that use this section, sorted by
                    // descending VolgNummer.
                    List<int> SnedesOpVolgorde = new List<int>();
                    for (int i = 0; i < mSnedeMappings.Count; i++)
                    {
                        int Volgnr = mSnedeMappings[i][CurrentSD].VolgNummer;
                        if (Volgnr != 0)
                        {
                            int j = 0;
                            bool Doorgaan = true;
                            // Inserts i before the first entry whose number is not greater, so the
                            // list stays descending and, for equal numbers, a later mapping comes
                            // before an earlier one. Example: numbers 2, 5, 2 for mappings 0, 1, 2
                            // give the order 1, 2, 0.
                            while (j < SnedesOpVolgorde.Count & Doorgaan)
                            {
                                Doorgaan = Volgnr < mSnedeMappings[SnedesOpVolgorde[j]][CurrentSD].VolgNummer;
                                if (!Doorgaan)
                                {
                                    SnedesOpVolgorde.Insert(j, i);
                                }
                                else
                                {
                                    j++;
                                }
                            }

                            // No entry with a smaller or equal number was found, so i goes to the
                            // end.
                            if (Doorgaan)
                            {
                                SnedesOpVolgorde.Add(i);
                            }
                        }
                    }

                    // The first index has the highest number; if even that is negative, every
                    // number is negative and the section is built by plain appending, without
                    // placing and filtering dependent elements.
                    bool InsertionBehaviour = true;
                    // The section the target already has, or null when the target has none of this
                    // type yet.
                    DhGe2DModel NewMappedModel = GeoResultaat.Snedes[CurrentSD];
                    if (SnedesOpVolgorde.Count > 0)
                    {
                        if (mSnedeMappings[SnedesOpVolgorde[0]][CurrentSD].VolgNummer < 0)
                        {
                            InsertionBehaviour = false;
                        }

                        // An existing target section is prepared once, before any group is added
                        // to it.
                        if (NewMappedModel != null)
                        {
                            if (InsertionBehaviour)
                            {
                                NewMappedModel.PlaatsAfhankelijkeElementen();
                                NewMappedModel.Filter2DElementen();
                            }
                            else
                            {
                                NewMappedModel.VerwijderAfhankelijkeElementen();
                            }
                        }
                    }


                    // Collects the copied sections of one group of equal VolgNummer and is reset
                    // to null after each flush.
                    DhGe2DModel NieuweSectie = null;
                    for (int j = 0; j < SnedesOpVolgorde.Count; j++)
                    {
                        int i = SnedesOpVolgorde[j];

                        // Same checks as in the first pass; an error here leaves groups and
                        // sections already added in the result.
                        if (RuntimeData.Variabelen[mSnedeMappings[i].GeometrieVariabele] == null)
                        {
                            RuntimeData.Resultaat = new DhResultaat();
                            RuntimeData.Resultaat.Resultaat = false;
                            RuntimeData.Resultaat.Melding = mSnedeMappings[i].GeometrieVariabele + " variabele bestaat niet bij Geometrie Samenstellen operatie";
                            RuntimeData.Resultaat.Object = this;
                            return false;
                        }

                        Object obValue = RuntimeData.Variabelen.GeefWaarde(mSnedeMappings[i].GeometrieVariabele);

                        DhGeGeometrie ThisGeo = null;

                        if (obValue is DhGeGeometrie)
                        {
                            ThisGeo = obValue as DhGeGeometrie;
                            // Definitions are merged for every part in the order, also when the
                            // part turns out to lack the source section.
                            GeoResultaat.MergeDefinities(ThisGeo);
                        }
                        else
                        {
                            RuntimeData.Resultaat = new DhResultaat();
                            RuntimeData.Resultaat.Resultaat = false;
                            RuntimeData.Resultaat.Melding = mSnedeMappings[i].GeometrieVariabele + " variabele van verkeerd type bij Geometrie Samenstellen operatie";
                            RuntimeData.Resultaat.Object = this;
                            return false;
                        }

                        SnedeType BronSnede = CurrentSD;
                        // With GebruikAanzicht set, the section's view is used as the source
                        // instead of the section itself.
                        if (mSnedeMappings[i][CurrentSD].GebruikAanzicht)
                        {
                            BronSnede = DhGe2DModel.SnedeNaarAanzicht(CurrentSD);
                        }

                        DhGe2DModel BronSectie = ThisGeo.Snedes[BronSnede];
                        if (BronSectie != null)
                        {
                            // The part's own source section loses its dependent elements before it
                            // is copied, and the copy is parented to the target's section list.
                            BronSectie.VerwijderAfhankelijkeElementen();
                            DhGe2DModel CopiedModel = BronSectie.Copy() as DhGe2DModel;
                            CopiedModel.Parent = GeoResultaat.Snedes;
                            // The first copy of a group becomes the group's model; only this copy
                            // is renamed when it comes from a view, later copies only add their
                            // elements.
                            if (NieuweSectie == null)
                            {
                                if (BronSnede != CurrentSD)
                                {
                                    // A copy taken from a view gets the target section's base
                                    // plane, and the source section's text in its name and code is
                                    // replaced by the target section's text.
                                    CopiedModel.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(CurrentSD);
                                    CopiedModel.SnedeNaam = CopiedModel.SnedeNaam.Replace(DhGe2DModel.SnedeNaarString(BronSnede), DhGe2DModel.SnedeNaarString(CurrentSD));
                                    if (CopiedModel is IDhGeModelDefinitie)
                                    {
                                        string NewCode = (CopiedModel as IDhGeModelDefinitie).Code.Replace(DhGe2DModel.SnedeNaarString(BronSnede), DhGe2DModel.SnedeNaarString(CurrentSD));
                                        (CopiedModel as IDhGeModelDefinitie).Code = NewCode;
                                    }
                                }
                                NieuweSectie = CopiedModel;
                            }
                            else
                            {
                                NieuweSectie.AddRange(CopiedModel);
                            }
                        }

                        // A group is flushed at the last index or when the next index has a
                        // different number. Example: numbers 5, 5, 2 flush once after the second
                        // index, as one group, and again after the third.
                        bool ToevoegenInCurrent = false;

                        if (j == SnedesOpVolgorde.Count - 1)
                        {
                            ToevoegenInCurrent = true;
                        }
                        else
                        {
                            if (mSnedeMappings[SnedesOpVolgorde[j]][CurrentSD].VolgNummer != mSnedeMappings[SnedesOpVolgorde[j + 1]][CurrentSD].VolgNummer)
                            {
                                ToevoegenInCurrent = true;
                            }
                        }

                        // NieuweSectie stays null when no part in the group had the source
                        // section; then nothing is added for that group.
                        if (ToevoegenInCurrent && NieuweSectie != null)
                        {
                            if (InsertionBehaviour)
                            {
                                NieuweSectie.PlaatsAfhankelijkeElementen();
                                NieuweSectie.Filter2DElementen();
                            }

                            // With no target section yet, the first group is added as is, and Last
                            // is taken so later groups stack onto it.
                            if (NewMappedModel == null)
                            {
                                GeoResultaat.Snedes.Add(NieuweSectie);
                                NewMappedModel = GeoResultaat.Snedes.Last;
                            }
                            else
                            {
                                // A negative group is appended without cutting; i is the group's
                                // last index, whose number equals the group's.
                                if (mSnedeMappings[i][CurrentSD].VolgNummer < 0)
                                {
                                    NewMappedModel.AddRange(NieuweSectie);
                                }
                                else
                                {
                                    // kijk het model is al gezet, kijk objecten die unchanged zijn na boolean toevoegen.  
                                    DhBasisGuidLijst AlGrensObjecten = new DhBasisGuidLijst();
                                    // AlGrensObjecten holds the placements seen so far in this
                                    // group; when an element belonging to one of them is cut, that
                                    // placement moves to GewijzigdeGrensObjecten. The lookup only
                                    // finds placements that came earlier in NieuweSectie.
                                    DhBasisGuidLijst GewijzigdeGrensObjecten = new DhBasisGuidLijst();

                                    // Gathers the group's elements after cutting, so the target
                                    // section gets them in one append at the end.
                                    DhGe2DModel Stackedmodel = new DhGe2DModel();
                                    Stackedmodel.Parent = NewMappedModel.Parent;

                                    for (int k = 0; k < NieuweSectie.Count; k++)
                                    {
                                        // Placements are taken over without cutting and recorded
                                        // as unchanged for now.
                                        if (NieuweSectie[k] is DhGeModelPlaatsing)
                                        {
                                            AlGrensObjecten.Add(NieuweSectie[k].ObjectId.Id);
                                            Stackedmodel.Add(NieuweSectie[k]);
                                        }
                                        else if (NieuweSectie[k].BoundingBox.Overlapt(NewMappedModel.BoundingBox))
                                        {
                                            // Overlapping elements are split against the target
                                            // section and only the part not covered remains, so
                                            // the target stays in front. Example: with a group
                                            // numbered 3 already in place, a group numbered 1 is
                                            // cut and ends up behind it.
                                            NieuweSectie[k].SnijEnSplits(NewMappedModel);
                                            DhGeElementen Resultaat = NieuweSectie[k].GeefVerschil(NewMappedModel);
                                            // Only an element that did not stay whole marks its
                                            // placement as changed.
                                            if (!IsHeelGebleven(NieuweSectie[k], Resultaat))
                                            {
                                                if (NieuweSectie[k].ModelPlaatsingId.Id != Guid.Empty)
                                                {
                                                    int index = AlGrensObjecten.IndexOf(NieuweSectie[k].ModelPlaatsingId.Id);
                                                    if (index >= 0)
                                                    {
                                                        AlGrensObjecten.RemoveAt(index);
                                                        GewijzigdeGrensObjecten.Add(NieuweSectie[k].ModelPlaatsingId.Id);
                                                    }
                                                }
                                            }
                                            // The remaining pieces are added even when the element
                                            // stayed whole.
                                            Stackedmodel.AddRange(Resultaat);
                                        }
                                        else
                                        {
                                            Stackedmodel.Add(NieuweSectie[k]);
                                        }
                                    }

                                    // Each changed placement is removed from the stacked model,
                                    // and its elements are made independent, so they no longer
                                    // follow that placement.
                                    for (int k = 0; k < GewijzigdeGrensObjecten.Count; k++)
                                    {
                                        DhGeObjectId ObjectId = new DhGeObjectId(GewijzigdeGrensObjecten[k]);
                                        Stackedmodel.Remove(ObjectId);
                                        Stackedmodel.MaakElementenOnafhankelijk(ObjectId);
                                    }

                                    NewMappedModel.AddRange(Stackedmodel);
                                }

                            }

                            // Resetting here lets the next group start a new collection.
                            NieuweSectie = null;
                        }
                    }
                }
            }




            return true;
        }



        /// <summary>
        /// Adds parts in mapping order; VolgNummer is only tested against 0, so its size and sign
        /// play no role here. Each used section is handed to the container's StelSamen with the
        /// target section and the source section. Returns false at the first missing or wrongly
        /// typed part.
        /// </summary>
        private bool StelSamenAlfa(DhAlfaGeometrieContainer GeoResultaat, DhReRuntimeRecept RuntimeData)
        {
            for (int i = 0; i < mSnedeMappings.Count; i++)
            {
                if (RuntimeData.Variabelen[mSnedeMappings[i].GeometrieVariabele] == null)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mSnedeMappings[i].GeometrieVariabele + " variabele bestaat niet bij Geometrie Samenstellen operatie";
                    RuntimeData.Resultaat.Object = this;
                    return false;
                }

                Object obValue = RuntimeData.Variabelen.GeefWaarde(mSnedeMappings[i].GeometrieVariabele);

                DhAlfaGeometrieContainer ThisGeo = null;

                // Only an alfa container part is accepted; any other value stops the method.
                if (obValue is DhAlfaGeometrieContainer)
                {
                    ThisGeo = obValue as DhAlfaGeometrieContainer;
                }
                else
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mSnedeMappings[i].GeometrieVariabele + " variabele van verkeerd type bij Geometrie Samenstellen operatie";
                    RuntimeData.Resultaat.Object = this;
                    return false;
                }

                // vul de resterende secties op volgorde van het bestaan van een mapping ongelijk 0
                foreach (DhGeometrie.SnedeType CurrentSD in Enum.GetValues(typeof(DhGeometrie.SnedeType)))
                {
                    // Every section except OnbekendeSnede with a non-zero number is composed, one
                    // part at a time.
                    if (CurrentSD != DhGeometrie.SnedeType.OnbekendeSnede && mSnedeMappings[i][CurrentSD].VolgNummer != 0)
                    {
                        DhGeometrie.SnedeType BronSnede = CurrentSD;
                        if (mSnedeMappings[i][CurrentSD].GebruikAanzicht)
                        {
                            BronSnede = DhGe2DModel.SnedeNaarAanzicht(CurrentSD);
                        }

                        // BronSnede is the section's view when GebruikAanzicht is set, otherwise
                        // the section itself.
                        GeoResultaat.StelSamen(CurrentSD, ThisGeo, BronSnede);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Test of een element heel gebleven is bij een sectie aanpassing
        /// </summary>
        private bool IsHeelGebleven(DhGeElement Oud, DhGeElementen Nieuw)
        {
            // Whole means the cut gave back exactly one element of about the same size; two or
            // more pieces, or none, count as changed.
            if (Nieuw.Count != 1)
            {
                return false;
            }

            DhGeElement Resultaat = Nieuw[0];
            if (Resultaat is DhGe1DElement)
            {
                DhGe1DElement OudSoort = Oud as DhGe1DElement;
                DhGe1DElement ResSoort = Resultaat as DhGe1DElement;
                // For 1D elements the polyline lengths are compared within
                // DhGePunt.PuntTolerantie. Example: a line of length 10 cut down to 6 is not
                // whole.
                if (Math.Abs(OudSoort.Polylijn.Lengte() - ResSoort.Polylijn.Lengte()) < DhGePunt.PuntTolerantie)
                {
                    return true;
                }
            }
            else if (Resultaat is DhGe2DElement)
            {
                DhGe2DElement OudSoort = Oud as DhGe2DElement;
                DhGe2DElement ResSoort = Resultaat as DhGe2DElement;
                // For 2D elements the area difference is compared with
                // DhGeRichting.HoekTolerantie.
                if (Math.Abs(OudSoort.Oppervlak.Oppervlakte() - ResSoort.Oppervlak.Oppervlakte()) < DhGeRichting.HoekTolerantie)
                {
                    return true;
                }
            }
            else
            {
                // Any other element type counts as whole, so its placement is not marked as
                // changed.
                return true; // bij 3d geen overschrijven
            }

            return false;
        }
        #endregion

    }
}
