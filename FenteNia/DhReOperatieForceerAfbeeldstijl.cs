/*
 * Forces new drawing-style parameter values onto a geometry already held in a recipe variable, as
 * one operation of a recipe. Each parameter value comes either from a parameter/variable mapping,
 * whose target expressions are evaluated at run time, or from a pair of collection variables of
 * equal length that hold names and values. VoerUit validates its inputs, has VoerUitAfbeeldstijl
 * add parametrised copies of the affected style definitions, swaps the style ids inside the
 * geometry, and then renames the affected model definition codes. The rest of the class keeps the
 * three names and the mapping in step across copying, comparison, binary, XML and text storage,
 * checking and search/replace.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenteNia
{
    /// <summary>
    /// Forceer Afbeeldstijl operatie
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieForceerAfbeeldstijl : DhReOperatie
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite and as the class context passed to the XML
        /// readers.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatieForceerAfbeeldstijl";
        /// <summary>
        /// Name of the runtime variable that must hold the DhGeGeometrie to change; it is looked up
        /// by name only in VoerUit.
        /// </summary>
        private string mVarGeometrie;
        /// <summary>
        /// Pairs whose Bron is the parameter name and whose Doel is an expression giving its value;
        /// it is used only when WerkenWeMetVerzamelingen is false.
        /// </summary>
        private DhReVariabelenMapping mVarMapping;
        /// <summary>
        /// Name of the variable holding the collection of parameter names; an empty string means
        /// none is set.
        /// </summary>
        private string mParameterVerzameling;
        /// <summary>
        /// Name of the variable holding the collection of values that belong to the parameter names
        /// by position; an empty string means none is set.
        /// </summary>
        private string mWaardeVerzameling;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhReOperatieForceerAfbeeldstijl()
        {
            // Every constructor starts the three names as empty strings rather than null, because
            // the comparisons, the binary write and the WerkenWeMetVerzamelingen test work on
            // these strings directly.
            mVarGeometrie = "";
            mVarMapping = new DhReVariabelenMapping();
            mParameterVerzameling = "";
            mWaardeVerzameling = "";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ObjectId">ObjectId</param>
        public DhReOperatieForceerAfbeeldstijl(Guid ObjectId) : base(ObjectId)
        {
            mVarGeometrie = "";
            mVarMapping = new DhReVariabelenMapping();
            mParameterVerzameling = "";
            mWaardeVerzameling = "";
        }

        /// <summary>
        /// Kopie Constructor
        /// </summary>
        /// <param name="Object">Instantie van waaruit gekopieerd moet worden</param>
        public DhReOperatieForceerAfbeeldstijl(DhReOperatieForceerAfbeeldstijl Object) : base(Object)
        {
            // The strings are shared, but the mapping is copied through its copy constructor, so
            // the two operations do not hold the same mapping object.
            mVarGeometrie = Object.mVarGeometrie;
            mVarMapping = new DhReVariabelenMapping(Object.mVarMapping);
            mParameterVerzameling = Object.mParameterVerzameling;
            mWaardeVerzameling = Object.mWaardeVerzameling;
        }


        /// <summary>
        /// Constructor naar Forceer afbeeldstijl Operatie
        /// </summary>
        /// <param name="Operatie">Forceer Afbeeldstijl </param>
        private DhReOperatieForceerAfbeeldstijl(DhReOperatie Operatie)
        {
            // Only used by ContextCopy: it takes the object id and then the base context from the
            // given base-class copy.
            ObjectId = Operatie.ObjectId;
            // This calls the base version on purpose, because this class's ContextReplace override
            // throws for any object that is not a DhReOperatieForceerAfbeeldstijl.
            base.ContextReplace(Operatie);

            mVarGeometrie = "";
            mVarMapping = new DhReVariabelenMapping();
            mParameterVerzameling = "";
            mWaardeVerzameling = "";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Lezer">DhReTekstOperatieLezer</param>
        /// <param name="VoorCommentaar">verzameling teksten</param>
        public DhReOperatieForceerAfbeeldstijl(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            // Drops the first 25 characters of the first line and joins what remains of all lines
            // into the geometry variable name; a list with no lines, or a first line shorter than
            // that, throws.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(25);

            mVarGeometrie = Lezer.MaakVolledigeString(VoorCommentaar);
            mVarMapping = new DhReVariabelenMapping();
            mParameterVerzameling = "";
            mWaardeVerzameling = "";
        }

        /// <summary>
        /// Naam van de Functie
        /// </summary>
        public override string Naam
        {
            get
            {
                // This text is used in ToString and in the run-time error messages.
                return "Forceer afbeeldstijl";
            }
        }

        /// <summary>
        /// Context Help
        /// </summary>
        public override string HelpTekst
        {
            get
            {
                return "Forceert de afbeeldstijl van een reeds gemateriaaliseerde geometrie. " +
                       "Alleen de tekenstijlen waarin meegegeven parameters voorkomen wordt veranderd. " +
                       "Betrokken modeldefinitiecodes worden uitgebreid met [parameternaam]=waarde " +
                       "voor elke meegegeven parameter. Als alternatief voor het lijstje met parameters en " +
                       "waarden kan ook een parameter verzameling en een waarden verzameling meegegeven worden.";
            }
        }

        /// <summary>
        /// Naam van geometrie variabele
        /// </summary>
        public string VarGeometrie
        {
            get
            {
                return mVarGeometrie;
            }
            set
            {
                mVarGeometrie = value;
            }
        }

        /// <summary>
        /// Parameters waarden paren 
        /// Ofwel het mapping object
        /// </summary>
        public override DhReVariabelenMapping VarMapping
        {
            get
            {
                return mVarMapping;
            }
            set
            {
                mVarMapping = value;
            }
        }

        /// <summary>
        /// Parameter verzameling
        /// </summary>
        public string ParameterVerzameling
        {
            get
            {
                return mParameterVerzameling;
            }
            set
            {
                mParameterVerzameling = value;
            }
        }

        /// <summary>
        /// Waarde verzameling
        /// </summary>
        public string WaardeVerzameling
        {
            get
            {
                return mWaardeVerzameling;
            }
            set
            {
                mWaardeVerzameling = value;
            }
        }


        /// <summary>
        /// Is dit object gelijk aan het opgegeven object
        /// </summary>
        /// <param name="obj">Het opgegeven object</param>
        /// <returns>Is dit object gelijk aan het opgegeven object</returns>
        public override bool Equals(IDhBasisObject obj)
        {
            // Two of these operations are equal only when the base parts, the geometry name, both
            // collection names and the mapping all match, checked in that order; any other type is
            // left to the base comparison.
            if (obj is DhReOperatieForceerAfbeeldstijl)
            {
                DhReOperatieForceerAfbeeldstijl vOpIn = obj as DhReOperatieForceerAfbeeldstijl;
                if (!base.Equals(obj))
                {
                    return false;
                }

                if (vOpIn.VarGeometrie != mVarGeometrie)
                {
                    return false;
                }

                if (vOpIn.mParameterVerzameling != mParameterVerzameling)
                {
                    return false;
                }

                if (vOpIn.mWaardeVerzameling != mWaardeVerzameling)
                {
                    return false;
                }

                return vOpIn.VarMapping.Equals(mVarMapping);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Maak een kopie van deze operatie
        /// </summary>
        /// <returns>gekopieerde operatie</returns>
        public override IDhBasisObject Copy()
        {
            return new DhReOperatieForceerAfbeeldstijl(this);
        }

        /// <summary>
        /// Is dit Operatie context gelijk aan de opgegeven Operatie context
        /// </summary>
        /// <param name="Obj">de opgegeven recept operatie</param>
        /// <returns>Is dit Operatie context gelijk aan de opgegeven Operatie context</returns>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Unlike Equals, this leaves out the mapping, and it throws instead of returning false
            // when given another operation type.
            if (Obj is DhReOperatieForceerAfbeeldstijl)
            {
                DhReOperatieForceerAfbeeldstijl OpIn = Obj as DhReOperatieForceerAfbeeldstijl;

                if (mVarGeometrie != OpIn.mVarGeometrie)
                {
                    return false;
                }

                if (OpIn.mParameterVerzameling != mParameterVerzameling)
                {
                    return false;
                }

                if (OpIn.mWaardeVerzameling != mWaardeVerzameling)
                {
                    return false;
                }

                return base.ContextEquals(Obj);
            }

            throw new DhException("Illegale aanroep van DhReOperatieForceerAfbeeldstijl.ContextEquals");
        }

        /// <summary>
        /// Maak een kopie van deze operatie context
        /// </summary>
        /// <returns>gekopieerde operatie</returns>
        public override IDhBasisObject ContextCopy()
        {
            // The new copy takes its base context from base.ContextCopy and gets the three names
            // from the object initializer; its mapping is the empty one made by the private
            // constructor.
            return new DhReOperatieForceerAfbeeldstijl(base.ContextCopy() as DhReOperatie)
            {
                mVarGeometrie = this.mVarGeometrie,
                mParameterVerzameling = this.mParameterVerzameling,
                mWaardeVerzameling = this.mWaardeVerzameling,
            };
        }


        /// <summary>
        /// Vervang het meegegeven Object door dit Object
        /// </summary>
        /// <param name="Obj">het opgegeven object</param>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            // Overwrites this operation's three names and base context with those of Obj; the
            // mapping is left as it is.
            if (Obj is DhReOperatieForceerAfbeeldstijl)
            {
                DhReOperatieForceerAfbeeldstijl OpIn = Obj as DhReOperatieForceerAfbeeldstijl;

                mVarGeometrie = OpIn.mVarGeometrie;
                mParameterVerzameling = OpIn.mParameterVerzameling;
                mWaardeVerzameling = OpIn.mWaardeVerzameling;

                base.ContextReplace(Obj);

                return;
            }

            throw new DhException("Illegale aanroep van DhReOperatieForceerAfbeeldstijl.ContextReplace");
        }


        /// <summary>
        /// Schrijf deze operatie naar het opgegeven Binair Bestand
        /// </summary>
        /// <param name="Bestand">het opgegeven Binair bestand</param>
        public override void Write(BinaryWriter Bestand)
        {
            // Layout: an Int32 version, then the geometry name, the mapping, both collection
            // names, and last the base-class data; Read must read in exactly this order.
            Int32 Versie = 1;
            Bestand.Write(Versie);

            // Class write
            Bestand.Write(mVarGeometrie);
            mVarMapping.Write(Bestand);
            Bestand.Write(mParameterVerzameling);
            Bestand.Write(mWaardeVerzameling);

            // Base class write
            base.Write(Bestand);
        }


        /// <summary>
        /// Lees deze operatie van het opgegeven Binair bestand
        /// </summary>
        /// <param name="Bestand">het opgegeven Binair bestand</param>
        public override void Read(BinaryReader Bestand)
        {
            Int32 Versie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number throws before any field is changed.
            if (Versie > 1 || Versie < 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieForceerAfbeeldstijl");
            }

            // Class read
            if (Versie >= 1)
            {
                mVarGeometrie = Bestand.ReadString();
                mVarMapping.Read(Bestand);
                mParameterVerzameling = Bestand.ReadString();
                mWaardeVerzameling = Bestand.ReadString();
            }

            // Base class read
            base.Read(Bestand);
        }


        /// <summary>
        /// Schrijf deze operatie naar de opgegeven Xml knoop
        /// </summary>
        /// <param name="ParentNode">de opgegeven Xml knoop</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The base class is written inside the new element before the attributes and the
            // VarMapping child, so the base element becomes the first child, which is where
            // XmlRead expects it.
            XmlElement vNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(vNode, 1);

            // Base class write
            base.XmlWrite(vNode);

            // Class write
            DhXml.XmlWriteAttribute(vNode, "VarGeometrie", mVarGeometrie);
            DhXml.XmlWriteAttribute(vNode, "ParameterVerzameling", mParameterVerzameling);
            DhXml.XmlWriteAttribute(vNode, "WaardeVerzameling", mWaardeVerzameling);
            XmlElement vMapping = DhXml.XmlCreateElement(vNode, "VarMapping");
            mVarMapping.XmlWrite(vMapping);
        }


        /// <summary>
        /// Lees deze operatie van de opgegeven Xml knoop
        /// </summary>
        /// <param name="Node">de opgegeven Xml knoop</param>
        public override void XmlRead(XmlNode Node)
        {
            // The base data is read from the first child node, and the mapping from the VarMapping
            // element written after it.
            XmlElement vNode = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(vNode, 1, mKlasseNaam);
            if (Versie >= 1)
            {
                // Base class read
                base.XmlRead(vNode.ChildNodes[0]);

                // Class read
                mVarGeometrie = DhXml.XmlReadString(vNode, "VarGeometrie", mKlasseNaam);
                XmlElement vMapping = DhXml.XmlGetElement(vNode, 1, "VarMapping", mKlasseNaam);
                mVarMapping.XmlRead(vMapping.ChildNodes[0]);
                mParameterVerzameling = DhXml.XmlReadString(vNode, "ParameterVerzameling", mKlasseNaam);
                mWaardeVerzameling = DhXml.XmlReadString(vNode, "WaardeVerzameling", mKlasseNaam);
            }
        }


        /// <summary>
        /// Dump instantie van dit object op de Dump klasse.
        /// </summary>
        public override void Dump()
        {
            // Prints the fields to the console, and then the mapping and the base part, for
            // debugging.
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieForceerAfbeeldstijl");
            Console.Write("Naam van geometrie variabele");
            Console.WriteLine(mVarGeometrie);
            Console.Write("Parameter Verzameling: ");
            Console.WriteLine(mParameterVerzameling);
            Console.Write("Waarde Verzameling: ");
            Console.WriteLine(mWaardeVerzameling);
            Console.Write("Parameter - Variabele mapping: ");
            mVarMapping.Dump();
            base.Dump();
        }


        /// <summary>
        /// Schrijf de tekst voor de operatie
        /// </summary>
        /// <param name="Schrijver">de opgegeven TextWriter</param>
        /// <param name="Nivo">het schrijf nivo</param>
        public override void Write(TextWriter Schrijver, int Nivo)
        {
            // The header line holds ToString(), for example "Forceer afbeeldstijl van Geo1",
            // framed by WriteBegin and WriteEnd.
            WriteBegin(Schrijver);

            Schrijver.WriteTabs(Nivo, false);
            Schrijver.Write(ToString());

            WriteEnd(Schrijver);

            // The "Verzameling: P = W" line is written only when both collection names are set,
            // and ReadText parses this same line back.
            if (WerkenWeMetVerzamelingen)
            {
                Schrijver.WriteTabs(Nivo + 1, true);
                Schrijver.WriteLine("Verzameling: " + mParameterVerzameling + " = " + mWaardeVerzameling);
            }

            // Each mapping pair is written one level deeper, after the optional collection line.
            mVarMapping.Write(Schrijver, Nivo + 1);
        }


        /// <summary>
        /// Lees een operatie uit de opgegeven tekst
        /// </summary>
        /// <param name="Lezer">De opgegeven tekst lezer</param>
        /// <returns>Resultaat</returns>
        public override DhResultaat ReadText(DhReTekstOperatieLezer Lezer)
        {
            // Handles one line under the header: a line with nothing after ": " is passed on as a
            // mapping line, and otherwise the line must be a "Verzameling" line.
            List<string> vResultaat = new List<string>();
            List<string> vResultament = new List<string>();
            Lezer.SplitsRegel(vResultaat, vResultament, ": ");

            if (vResultament.Count == 0)
            {
                return Lezer.LeesVarMappingRegel(this);
            }

            DhResultaat vReturn = new DhResultaat();

            // Any other keyword in front of ": " is rejected with a failed result, and nothing is
            // changed.
            if (vResultaat[0] != "Verzameling")
            {
                vReturn.Resultaat = false;
                vReturn.Melding = "Verzameling: ontbreekt bij verzamelingsregel van " + "de Forceer afbeeldstijl operatie";
                return vReturn;
            }

            // For example "Verzameling: Params = Waarden" sets mParameterVerzameling to "Params"
            // and mWaardeVerzameling to "Waarden".
            int Pos = Lezer.ZoekKeyword(vResultament, " = ");
            if (Pos < 0)
            {
                vReturn.Resultaat = false;
                vReturn.Melding = " = ontbreekt bij verzamelingsregel van " + "de Forceer afbeeldstijl operatie";
                return vReturn;
            }

            List<string> vParam = new List<string>();
            List<string> vWaarde = new List<string>();
            Lezer.SplitsOpKeyword(vResultament, Pos, " = ", vParam, vWaarde);
            mParameterVerzameling = Lezer.MaakVolledigeString(vParam);
            mWaardeVerzameling = Lezer.MaakVolledigeString(vWaarde);

            // On success the new DhResultaat is returned as it was made.
            return vReturn;
        }


        /// <summary>
        /// Geef naam van dit object als een string
        /// </summary>
        /// <returns>Naam van dit object</returns>
        public override string ToString()
        {
            // The text header and the search results both show this string.
            return Naam + " van " + mVarGeometrie;
        }


        /// <summary>
        /// Is dit recept operatie context gelijk aan het opgegeven recept operatie context
        /// </summary>
        /// <param name="Operatie">de opgegeven recept operatie</param>
        /// <returns>Is dit ForceerAfbeeldstijl recept operatie context gelijk aan de opgegeven recept operatie context</returns>
        public override bool ReceptEquals(DhReOperatie Operatie)
        {
            // Adds to ContextEquals a pairwise check of the mappings in order; ContextEquals has
            // already thrown for other types, so the cast below cannot give null.
            if (!ContextEquals(Operatie))
            {
                return false;
            }

            DhReOperatieForceerAfbeeldstijl vOpIn = Operatie as DhReOperatieForceerAfbeeldstijl;

            // Mappings of different lengths, or with the same pairs in a different order, count as
            // different.
            if (mVarMapping.Count != vOpIn.mVarMapping.Count)
            {
                return false;
            }

            for (int i = 0; i < mVarMapping.Count; ++i)
            {
                if (!mVarMapping[i].ContextEquals(vOpIn.mVarMapping[i]))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Voer de operatie uit
        /// </summary>
        /// <param name="RuntimeData">De runtime variabelen</param>
        /// <returns>Uitgevoerd</returns>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            // Every return path below calls DhStackTrace.Pop, so each Push is matched by one Pop.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, VarGeometrie, null);

            // The geometry is found by variable name; a missing value and a value of the wrong
            // type each give their own failed result that points to this operation.
            object vObject = RuntimeData.Variabelen.GeefWaarde(mVarGeometrie);
            if (vObject == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVarGeometrie + " variabele zonder waarde bij Forceer afbeeldstijl operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            if (!(vObject is DhGeGeometrie))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVarGeometrie + " variabele van verkeerd type bij Forceer afbeeldstijl operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            DhReVerzameling ParameterCollectie;
            DhReVerzameling WaardeCollectie;
            // This replaces RuntimeData.Resultaat with a new result, so the later checks on
            // RuntimeData.Resultaat.Resultaat in VoerUitAfbeeldstijl start from this state.
            RuntimeData.Resultaat = InitialiseerCollecties(RuntimeData, out ParameterCollectie, out WaardeCollectie);
            if (!RuntimeData.Resultaat.Resultaat)
            {
                RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij Forceer afbeeldstijl operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            // VoerUitAfbeeldstijl fills this map with old style ids as keys and the ids of their
            // parametrised copies as values.
            Dictionary<Guid, Guid> TekenstijlMappings = new Dictionary<Guid, Guid>();
            DhGeGeometrie vDefinities = vObject as DhGeGeometrie;
            // On failure the message already set in RuntimeData.Resultaat gets the operation name
            // added to it, and no style ids or codes are changed.
            bool Resultaat = VoerUitAfbeeldstijl(vDefinities, RuntimeData, ParameterCollectie, WaardeCollectie, TekenstijlMappings);
            if (!Resultaat)
            {
                RuntimeData.Resultaat.Object = this;
                RuntimeData.Resultaat.Melding += " bij forceer afbeeldstijl operatie";
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return Resultaat;
            }

            Dictionary<string, List<string>> VorigeParameterCodes = new Dictionary<string, List<string>>();
            List<string> PasAan = new List<string>();
            // The geometry replaces the old style ids with the new ones from the map and fills
            // PasAan with the definition codes to adjust, plus the codes it had before for each
            // changed style in VorigeParameterCodes.
            vDefinities.VervangStijlObjectIds(Guid.Empty, TekenstijlMappings, PasAan, VorigeParameterCodes);

            // This builds the "[name=value]" parts from the collections or from the mapping, as
            // chosen by WerkenWeMetVerzamelingen.
            List<string> ParameterCode = BepaalParameterCode(RuntimeData, ParameterCollectie, WaardeCollectie, mVarMapping);
            Dictionary<string, string> NieuweParameterCodes = new Dictionary<string, string>();
            // Only the codes that VervangParameterCodes actually changes get an entry, so
            // unchanged codes are not renamed.
            for (int i = 0; i < PasAan.Count; i++)
            {
                string NieuweParameterCode = DhGeModelPlaatsing.VervangParameterCodes(PasAan[i], ParameterCode);
                if (NieuweParameterCode != PasAan[i])
                {
                    NieuweParameterCodes.Add(PasAan[i], NieuweParameterCode);
                }
            }

            // de parameter codes ook van alle gewijzigde tekenstijlen aanpassen
            for (int i = 0; i < PasAan.Count; i++)
            {
                // PasAan grows inside this loop and Count is read again on each pass, so the codes
                // added here are also looked up in VorigeParameterCodes, following chains of
                // earlier codes.
                if (VorigeParameterCodes.TryGetValue(PasAan[i], out List<string> VorigeCodes))
                {
                    for (int j = 0; j < VorigeCodes.Count; j++)
                    {
                        // Codes that already have a new name are skipped, so a code is added to
                        // the rename map only once.
                        if (!NieuweParameterCodes.ContainsKey(VorigeCodes[j]))
                        {
                            PasAan.Add(VorigeCodes[j]);
                            string NieuweParameterCode = DhGeModelPlaatsing.VervangParameterCodes(VorigeCodes[j], ParameterCode);
                            NieuweParameterCodes.Add(VorigeCodes[j], NieuweParameterCode);
                        }
                    }
                }
            }

            // All renames are applied in one call, after the full map has been built.
            vDefinities.HernoemModelDefinities(NieuweParameterCodes);

            DhStackTrace.Pop(RuntimeData.Resultaat, null);
            return Resultaat;
        }

        /// <summary>
        /// Controleer dit object
        /// </summary>
        /// <param name="Resultaten">De controle resultaten worden hier aan toegevoegd</param>
        /// <param name="Variabelen">De variabelen te controleren</param>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            // Every problem is added to Resultaten instead of stopping at the first one, so one
            // check reports all missing variables and bad expressions.
            if (!Variabelen.Controleer(mVarGeometrie))
            {
                DhResultaat vResultaat = new DhResultaat();
                vResultaat.Resultaat = false;
                vResultaat.Melding = "Geometrie variabele van Forceer afbeeldstijl operatie bestaat niet";
                vResultaat.Object = this;
                Resultaten.Add(vResultaat);
            }

            // The collection names are optional, so an empty name is not looked up.
            if (mParameterVerzameling != "" && !Variabelen.Controleer(mParameterVerzameling))
            {
                DhResultaat vResultaat = new DhResultaat();
                vResultaat.Resultaat = false;
                vResultaat.Melding = "Parameter verzameling variabele van Forceer afbeeldstijl operatie bestaat niet";
                vResultaat.Object = this;
                Resultaten.Add(vResultaat);
            }

            if (mWaardeVerzameling != "" && !Variabelen.Controleer(mWaardeVerzameling))
            {
                DhResultaat vResultaat = new DhResultaat();
                vResultaat.Resultaat = false;
                vResultaat.Melding = "Waarde verzameling variabele van Forceer afbeeldstijl operatie bestaat niet";
                vResultaat.Object = this;
                Resultaten.Add(vResultaat);
            }

            // Only the Doel expression of each pair is checked against the variables; the Bron
            // parameter name is not.
            for (int i = 0; i < mVarMapping.Count; i++)
            {
                string Bron = mVarMapping[i].Doel;

                DhReEval vEval = new DhReEval();
                vEval.Expressie = Bron;
                vEval.Variabelen = Variabelen;

                if (!vEval.Controleer())
                {
                    DhResultaat vEvalResultaat = vEval.Resultaat;
                    vEvalResultaat.Melding = vEvalResultaat.Melding + " in Forceer afbeeldstijl operatie";
                    vEvalResultaat.Object = this;
                    Resultaten.Add(vEvalResultaat);
                }
            }
        }


        /// <summary>
        /// Zoeken en vervangen object 
        /// </summary>
        /// <param name="ZoekenVervangenInfo">Zoeken/Vervangen aktie</param>
        /// <param name="Resultaten">De resultaten van de zoek/vervang aktie</param>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            // zoeken naar een Variabele naam
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                // The search stops at the first field or mapping expression that names the
                // variable, and adds at most one result for this operation.
                string VariabeleNaam = (string)ZoekenVervangenInfo.ZoekObject;
                DhReEval Eval = new DhReEval();

                bool Gevonden = (DhBasisVariabelen.Compare(VariabeleNaam, mVarGeometrie) == 0);
                if (!Gevonden)
                {
                    Gevonden = (DhBasisVariabelen.Compare(VariabeleNaam, mParameterVerzameling) == 0);
                }
                if (!Gevonden)
                {
                    Gevonden = (DhBasisVariabelen.Compare(VariabeleNaam, mWaardeVerzameling) == 0);
                }

                // Zoek in de parameters
                for (int i = 0; i < mVarMapping.Count && !Gevonden; i++)
                {
                    DhReVariabeleMapping vMapping = mVarMapping[i];
                    Eval.Expressie = vMapping.Doel;
                    Gevonden = Eval.ZoekVariabele(VariabeleNaam);
                }

                // Geef eventueel resultaat terug
                if (Gevonden)
                {
                    DhResultaat vResultaat = new DhResultaat();
                    vResultaat.Object = this;
                    vResultaat.Melding = ToString();
                    Resultaten.Add(vResultaat);
                }
            }
            // vervangen van een Variabele naam door een andere naam
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                string VariabeleNaam = (string)ZoekenVervangenInfo.ZoekObject;
                string NieuweNaam = (string)ZoekenVervangenInfo.VervangObject;
                bool Gewijzigd = false;

                // Unlike the search, the replace changes every matching field and every mapping
                // expression, and it still adds only one result for this operation.
                if (DhBasisVariabelen.Compare(VariabeleNaam, mVarGeometrie) == 0)
                {
                    mVarGeometrie = NieuweNaam;
                    Gewijzigd = true;
                }
                if (DhBasisVariabelen.Compare(VariabeleNaam, mParameterVerzameling) == 0)
                {
                    mParameterVerzameling = NieuweNaam;
                    Gewijzigd = true;
                }
                if (DhBasisVariabelen.Compare(VariabeleNaam, mWaardeVerzameling) == 0)
                {
                    mWaardeVerzameling = NieuweNaam;
                    Gewijzigd = true;
                }

                // Vervang in de parameters
                DhReEval vEval = new DhReEval();
                for (int i = 0; i < mVarMapping.Count; i++)
                {
                    DhReVariabeleMapping vMapping = mVarMapping[i];
                    vEval.Expressie = vMapping.Doel;
                    // Doel is written back only when the evaluator reports a replacement, so
                    // expressions without the variable stay as they are.
                    if (vEval.VervangVariabele(VariabeleNaam, NieuweNaam))
                    {
                        vMapping.Doel = vEval.Expressie;
                        Gewijzigd = true;
                    }
                }

                // Geef eventueel resultaat terug
                if (Gewijzigd)
                {
                    DhResultaat vResultaat = new DhResultaat();
                    vResultaat.Object = this;
                    vResultaat.Melding = ToString();
                    Resultaten.Add(vResultaat);
                }
            }

            // The base class gets the same search or replace in both cases, after this class's own
            // fields.
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }


        /// <summary>
        /// Voer Forceer Afbeeldstijl uit op geometrie
        /// </summary>
        /// <param name="Def">Geometrie definities</param>
        /// <param name="RuntimeData">De uit te voeren runtime recept</param>
        /// <param name="ParameterCollectie">Collectie met parameters</param>
        /// <param name="WaardeCollectie">Collectie met waarden</param>
        /// <param name="TekenstijlMappings">Mapping van oude naar nieuwe stijl object ids</param>
        /// <returns>uitgevoerd</returns>
        private bool VoerUitAfbeeldstijl
        (
            DhGeGeometrie Def,
            DhReRuntimeRecept RuntimeData,
            DhReVerzameling ParameterCollectie,
            DhReVerzameling WaardeCollectie,
            Dictionary<Guid, Guid> TekenstijlMappings
        )
        {
            // New definitions are gathered here and added only after the walk, so the collection
            // is not changed while it is being enumerated.
            List<DhGeDefinitie> AfbeeldDefs = new List<DhGeDefinitie>();

            foreach (DhGeDefinitie AfbeeldDef in (DhBasisObjecten)Def.AfbeeldDefinities)
            {
                if (AfbeeldDef is DhGeTekenStijl)
                {
                    // The original style is never changed: a copy is parametrised and added next
                    // to it, and TekenstijlMappings records the original id against the copy's id.
                    DhGeTekenStijl vTekenStijl = new DhGeTekenStijl(AfbeeldDef as DhGeTekenStijl);
                    DhReAfbeeldstijlParametriseerder Parametriseerder = new DhReAfbeeldstijlParametriseerder();
                    Parametriseerder.Parameters = vTekenStijl.GeefParameters();
                    Parametriseerder.RuntimeData = RuntimeData;
                    Parametriseerder.ParameterCollectie = ParameterCollectie;
                    Parametriseerder.WaardeCollectie = WaardeCollectie;
                    Parametriseerder.VarMapping = mVarMapping;

                    // A parameter that fails is reported only through RuntimeData.Resultaat, so it
                    // has to be checked right after each call.
                    Parametriseerder.Parametriseer();
                    if (!RuntimeData.Resultaat.Resultaat)
                        return false;

                    bool IsplusKader;
                    // A copy is kept only if the parametriser changed a value and the style
                    // accepts the new parameters; otherwise it is dropped.
                    if (Parametriseerder.IsGewijzigd && vTekenStijl.Parametriseer(Parametriseerder.Parameters, out IsplusKader))
                    {
                        AfbeeldDefs.Add(vTekenStijl);
                        TekenstijlMappings.Add(AfbeeldDef.ObjectId, vTekenStijl.ObjectId);
                    }
                }
                else if (AfbeeldDef is DhGeAfbeeldstijlDefinitie)
                {
                    // Style definitions of this kind follow the same copy-and-map path, but they
                    // are kept whenever the parametriser reports a change, without any check of
                    // what Parametriseer(true) returns.
                    DhGeAfbeeldstijlDefinitie vMateriaalIdStijl = new DhGeAfbeeldstijlDefinitie(AfbeeldDef as DhGeAfbeeldstijlDefinitie);
                    DhReAfbeeldstijlParametriseerder Parametriseerder = new DhReAfbeeldstijlParametriseerder()
                    {
                        Parameters = vMateriaalIdStijl.Parameters,
                        RuntimeData = RuntimeData,
                        ParameterCollectie = ParameterCollectie,
                        WaardeCollectie = WaardeCollectie,
                        VarMapping = mVarMapping
                    };

                    Parametriseerder.Parametriseer();
                    if (!RuntimeData.Resultaat.Resultaat)
                        return false;

                    if (Parametriseerder.IsGewijzigd)
                    {
                        vMateriaalIdStijl.Parametriseer(true);
                        AfbeeldDefs.Add(vMateriaalIdStijl);
                        TekenstijlMappings.Add(AfbeeldDef.ObjectId, vMateriaalIdStijl.ObjectId);
                    }
                }
            }
            // Appends the new copies, in the order they were made, after all existing definitions.
            for (int i = 0; i < AfbeeldDefs.Count; ++i)
            {
                Def.AfbeeldDefinities.Add(AfbeeldDefs[i]);
            }

            // A parameter that fails stops the walk above with false; its result stays in the
            // runtime data.
            return true;
        }

        /// <summary>
        /// Initialiseer de collecties
        /// </summary>
        /// <param name="RuntimeData">De runtime data</param>
        /// <param name="ParameterCollectie">Out collectie met parameters</param>
        /// <param name="WaardeCollectie">Out collectie met waarden</param>
        /// <returns>OK</returns>
        private DhResultaat InitialiseerCollecties(DhReRuntimeRecept RuntimeData, out DhReVerzameling ParameterCollectie, out DhReVerzameling WaardeCollectie)
        {
            // When collections are not used, both outputs stay null and the new result is returned
            // as it was made.
            ParameterCollectie = null;
            WaardeCollectie = null;
            DhResultaat Resultaat = new DhResultaat();

            if (WerkenWeMetVerzamelingen)
            {
                // Checks in order: the parameter variable exists and holds a collection, the value
                // variable exists and holds a collection, the lengths are equal, and every
                // parameter item is a string; the first failure returns.
                DhReVariabele ParameterVariabele = RuntimeData.Variabelen[mParameterVerzameling];
                if (ParameterVariabele == null)
                {
                    Resultaat.Resultaat = false;
                    Resultaat.Melding = "Parameterverzameling niet gevonden";
                    return Resultaat;
                }

                if (!DhReVerzameling.IsVerzameling(ParameterVariabele.Waarde))
                {
                    Resultaat.Resultaat = false;
                    Resultaat.Melding = "Parameterverzameling is geen verzameling";
                    return Resultaat;
                }

                ParameterCollectie = new DhReVerzameling(ParameterVariabele.Waarde);

                DhReVariabele WaardeVariabele = RuntimeData.Variabelen[mWaardeVerzameling];
                if (WaardeVariabele == null)
                {
                    Resultaat.Resultaat = false;
                    Resultaat.Melding = "Waardeverzameling niet gevonden";
                    return Resultaat;
                }

                if (!DhReVerzameling.IsVerzameling(WaardeVariabele.Waarde))
                {
                    Resultaat.Resultaat = false;
                    Resultaat.Melding = "Waardeverzameling is geen verzameling";
                    return Resultaat;
                }

                WaardeCollectie = new DhReVerzameling(WaardeVariabele.Waarde);

                // Names and values are paired by position, so for example three names with two
                // values is rejected here.
                if (ParameterCollectie.Count != WaardeCollectie.Count)
                {
                    Resultaat.Resultaat = false;
                    Resultaat.Melding = "Parameter- en Waarde-verzameling zijn niet even lang";
                    return Resultaat;
                }

                // Collections are indexed from 1 to Count here and in BepaalParameterCode; only
                // the parameter items must be text, while the values may be of any type.
                for (int i = 1; i <= ParameterCollectie.Count; i++)
                {
                    if (!(ParameterCollectie[i] is string))
                    {
                        Resultaat.Resultaat = false;
                        Resultaat.Melding = "Parameterverzameling moet uit teksten bestaan";
                        return Resultaat;
                    }
                }
            }
            return Resultaat;
        }

        /// <summary>
        /// Hier wordt gekozen voor het werken met verzamelingen
        /// Als WaardeVerzameling is gevuld en ParameterVerzameling is gevuld.
        /// </summary>
        private bool WerkenWeMetVerzamelingen
        {
            get
            {
                // Both names must be set; with only one of them filled, the mapping is used
                // instead, for example ParameterVerzameling "P" with an empty WaardeVerzameling.
                return mWaardeVerzameling != "" && mParameterVerzameling != "";
            }
        }

        /// <summary>
        /// Bepaal de parameter code met waarde gevuld
        /// </summary>
        /// <param name="RuntimeData">De runtime data</param>
        /// <param name="ParameterCollectie">Input collectie met parameters</param>
        /// <param name="WaardeCollectie">Input collectie met waarden</param>
        /// <param name="mVarMapping">Parameter - variabele maping</param>
        /// <returns>Een lijstje met r=10 maar dan eval</returns>
        private List<string> BepaalParameterCode(DhReRuntimeRecept RuntimeData,
                                                 DhReVerzameling ParameterCollectie,
                                                 DhReVerzameling WaardeCollectie,
                                                 DhReVariabelenMapping mVarMapping)
        {
            // Each item has the form "[name=value]"; for example, parameter r whose value converts
            // to the text "10" gives "[r=10]".
            List<string> ParameterCode = new List<string>();

            if (WerkenWeMetVerzamelingen)
            {
                for (int i = 1; i <= ParameterCollectie.Count; i++)
                {
                    // The value at position i belongs to the parameter name at the same position,
                    // which InitialiseerCollecties has checked to be a string.
                    object ob = WaardeCollectie[i];
                    eItemWaardeType Type = DhWaarde.WaardeToType(ob);
                    string Tekst = "[" + ParameterCollectie[i]?.ToString() + "=" + DhWaarde.WaardeToString(Type, ob) + "]";
                    ParameterCode.Add(Tekst);
                }
            }
            else
            {
                for (int i = 0; i < mVarMapping.Count; i++)
                {
                    string Expressie = mVarMapping[i].Doel;
                    object Waarde = null;
                    // An empty Doel is not evaluated, so a null value goes into the type and text
                    // conversion.
                    if (!string.IsNullOrEmpty(Expressie))
                    {
                        DhReEval vEval = new DhReEval
                        {
                            Expressie = Expressie,
                            Variabelen = RuntimeData.Variabelen
                        };
                        // The expression is evaluated against the current runtime variables, so
                        // the code shows each value as it is when the operation runs.
                        vEval.VoerUit();
                        Waarde = vEval.Uitkomst;
                    }

                    eItemWaardeType Type = DhWaarde.WaardeToType(Waarde);
                    // In this branch the parameter name comes from Bron and the value from
                    // evaluating Doel, so the items follow the order of the mapping.
                    string Tekst = "[" + mVarMapping[i].Bron + "=" + DhWaarde.WaardeToString(Type, Waarde) + "]";
                    ParameterCode.Add(Tekst);
                }
            }

            return ParameterCode;
        }
    }
}
