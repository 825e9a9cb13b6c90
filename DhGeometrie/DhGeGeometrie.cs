/*
 * Holds one geometry set in a single container: a 2.5D model, a 3D model, the Snedes collection,
 * parameters, display definitions and model definitions. The constructors and setters give every
 * model, and the model definitions, a Parent link back to the container, and fix the ModelType of
 * the two DhGe3DModel instances. Most operations send one call to m2D5, m3D, each section and
 * often to the Elementen of each model definition. Read upgrades streams from format versions 1 to
 * 8 to the version 9 layout, using the static lists in DhGeReadHelp as shared scratch space.
 * Parametriseer copies the definitions from a template container, then rebuilds geometry, stamps
 * materials and renames codes, and sets text values, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Globalization;

namespace DhGeometrie
{
    // Houdt de 2D en 3D geometrie bij. Deze bevat de volgende materialen
    // - Snedes, 2D-Modellen met mogelijk opzichzelf staande geometrie
    // - Model2D5, 2D-Model bestaande uit drie hoofdprojecties
    // - Model3D, 3D-Model 
    [GuidAttribute("91E8204F-EBAC-4578-8DC0-E1E8ED0E57FD")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeGeometrie 
        : DhGeObject, IDhGeometrie.IDhGeGeometrie, IDhGeometrie.IDhGeObject, IDhBasisObject, IDhWaarde
    {
        #region private data

        // Bevat de definitie van het 2.5D-Model
        private DhGe3DModel m2D5;

        // Bevat de definitie van het 3D-Model
        private DhGe3DModel m3D;

        // Bevat de definitie van de 2D-Snedes
        private DhGe2DModellen m2DSnedes;

        // De normale parameters
        private DhGeParameters mParameters;

        // De parameterloze definities
        private DhGeDefinities mAfbeeldDefinities;

        // Model definities, nodig bij parametrisatie
        private DhGeModelDefinities mModelDefinities;

        // Klassenaam
        private const string mKlasseNaam = "DhGeometrie.DhGeGeometrie";

        #endregion

        // Initialiseert een DhGeGeometrie object
        public DhGeGeometrie()
        {
            // Every part is created empty. The models and the model definitions get Parent set to
            // this container. The two DhGe3DModel instances are of the same class and differ only
            // by the ModelType set here. mParameters and mAfbeeldDefinities get no Parent.
            m2DSnedes = new DhGe2DModellen();
            m2DSnedes.Parent = this;
            m2D5 = new DhGe3DModel();
            m2D5.Parent = this;
            m2D5.ModelType = DhGe3DModelType.ModelType2D5;
            m3D = new DhGe3DModel();
            m3D.Parent = this;
            m3D.ModelType = DhGe3DModelType.ModelType3D;
            mParameters = new DhGeParameters();
            mAfbeeldDefinities = new DhGeDefinities();
            mModelDefinities = new DhGeModelDefinities();
            mModelDefinities.Parent = this;
        }

        // Initialiseert een DhGeGeometrie object met de inhoud van het gegeven object
        public DhGeGeometrie(DhGeGeometrie Object)
            : base(Object)
        {
            m2DSnedes = (DhGe2DModellen)Object.m2DSnedes.Copy();
            m2DSnedes.Parent = this;
            m2D5 = (DhGe3DModel)Object.m2D5.Copy();
            m2D5.Parent = this;
            m3D = (DhGe3DModel)Object.m3D.Copy();
            m3D.Parent = this;
            mParameters = (DhGeParameters)Object.mParameters.Copy();
            mAfbeeldDefinities = (DhGeDefinities)Object.mAfbeeldDefinities.Copy();
            mModelDefinities = Object.mModelDefinities.Copy() as DhGeModelDefinities;
            mModelDefinities.Parent = this;
        }

        // Initialiseert een DhGeGeometrie object met de gegeven afbeeldstijldefinities
        public DhGeGeometrie(DhGeDefinities AfbDefs)
        {
            // Same setup as the default constructor, except that the display definitions are
            // filled with a Copy of each entry of AfbDefs. Later changes to those entries in the
            // caller's list do not reach this container. A null AfbDefs makes the foreach throw
            // NullReferenceException.
            m2DSnedes = new DhGe2DModellen();
            m2DSnedes.Parent = this;
            m2D5 = new DhGe3DModel();
            m2D5.Parent = this;
            m2D5.ModelType = DhGe3DModelType.ModelType2D5;
            m3D = new DhGe3DModel();
            m3D.Parent = this;
            m3D.ModelType = DhGe3DModelType.ModelType3D;
            mParameters = new DhGeParameters();
            mAfbeeldDefinities = new DhGeDefinities();
            foreach (DhGeDefinitie Definitie in AfbDefs)
            {
                mAfbeeldDefinities.Add(Definitie.Copy() as DhGeDefinitie);
            }
            mModelDefinities = new DhGeModelDefinities();
            mModelDefinities.Parent = this;
        }

        #region public properties

        // Geeft de (globale of lokale) naam van het type object
        public override string TypeNaam
        {
            get
            {
                return "Geometrie container";
            }
        }

        // Toegang tot de 2d snedes
        public DhGe2DModellen Snedes
        {
            get
            {
                // Returns the live collection and not a copy, so adding or removing sections
                // through this property changes the container directly.
                return m2DSnedes;
            }
        }

        // Toegang tot het 2.5D model
        public DhGe3DModel Model2D5
        {
            get
            {
                return m2D5;
            }
            set
            {
                // Whatever model is assigned is adopted: its Parent becomes this container and its
                // ModelType is forced to 2.5D, even if it was a 3D model before. A null value
                // throws at the Parent assignment.
                m2D5 = value;
                m2D5.Parent = this;
                m2D5.ModelType = DhGe3DModelType.ModelType2D5;
            }
        }

        // Toegang tot het 3D model
        public DhGe3DModel Model3D
        {
            get
            {
                return m3D;
            }
            set
            {
                // Same as the Model2D5 setter, but it forces ModelType to 3D.
                m3D = value;
                m3D.Parent = this;
                m3D.ModelType = DhGe3DModelType.ModelType3D;
            }
        }

        // Toegang tot de parameters
        public DhGeParameters Parameters
        {
            get
            {
                return mParameters;
            }
            set
            {
                mParameters = value;
            }
        }

        // Toegang tot de parameterloze afbeeldstijldefinities
        public DhGeDefinities AfbeeldDefinities
        {
            get
            {
                return mAfbeeldDefinities;
            }
            set
            {
                mAfbeeldDefinities = value;
            }
        }

        // Toegang tot de modeldefinities
        public DhGeModelDefinities ModelDefinities
        {
            get
            {
                return mModelDefinities;
            }
            internal set
            {
                // The setter is internal, so only code in this assembly can swap the model
                // definitions. A new collection is reparented the same way as in the constructors.
                mModelDefinities = value;
                mModelDefinities.Parent = this;
            }
        }

        // Is true als er werkelijke geometrie in dit object zit
        public bool BevatGeometrie
        {
            get
            {
                // Only the two models and the sections count. A container holding nothing but
                // parameters, display definitions or model definitions reports false.
                return m2D5.Count > 0 || m3D.Count > 0 || m2DSnedes.Count > 0;
            }
        }

        // Bevat tijdelijk de gelezen lijnstijlen voor gebruik bij converters
        public static List<DhGeLijnStijl> TeConverterenLijnStijlen
        {
            get
            {
                // Static and shared by every instance. Read clears this list at its start, so
                // after any Read it holds what that last call gathered, whichever container made
                // the call.
                return DhGeReadHelp.LijnStijlen;
            }
        }


        #endregion

        #region public methods

        // Maakt een exacte kopie van het DhGeGeometrie object
        public override object Copy()
        {
            // A deep copy built by the copy constructor, which also reparents every copied part.
            DhGeGeometrie geo = new DhGeGeometrie(this);
            return geo;
        }

        // Vergelijkt de geometrie met die van het gegeven object
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // Compares the parts in a fixed order. When one part differs, a DhResultaat naming
            // that part is passed to DoVerschilGevondenFunctie. Its return value decides whether
            // the comparison stops with false or goes on to the next part, so a true return lets
            // all differences be collected in Verschillen.
            if (!(GeometrieObject is DhGeGeometrie))
            {
                // When the other object is not a DhGeGeometrie, the outcome is whatever
                // DoVerschilGevondenFunctie returns for the "Objecttype" result.
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            DhGeGeometrie Andere = GeometrieObject as DhGeGeometrie;
            if (!m2D5.GeometrieEquals(Andere.m2D5, Verschillen)
                && !DoVerschilGevondenFunctie(new DhResultaat("2.5D model", this), Verschillen))
            {
                return false;
            }
            if (!m3D.GeometrieEquals(Andere.m3D, Verschillen)
                && !DoVerschilGevondenFunctie(new DhResultaat("3D model", this), Verschillen))
            {
                return false;
            }
            if (!m2DSnedes.GeometrieEquals(Andere.m2DSnedes, Verschillen)
                && !DoVerschilGevondenFunctie(new DhResultaat("2D snedes", this), Verschillen))
            {
                return false;
            }
            if (!mParameters.GeometrieEquals(Andere.mParameters, Verschillen)
                && !DoVerschilGevondenFunctie(new DhResultaat("Parameters", this), Verschillen))
            {
                return false;
            }
            if (!mModelDefinities.GeometrieEquals(Andere.mModelDefinities, Verschillen)
                && !DoVerschilGevondenFunctie(new DhResultaat("Model definities", this), Verschillen))
            {
                return false;
            }
            return true;
        }

        // Schrijft een DhGeGeometrie object naar een bestand (ouderwetse manier)
        public override void Write(BinaryWriter Bestand)
        {
            // Writes the version 9 layout in this order: version int, sections, 2.5D type name and
            // model, 3D type name and model, parameters, display definitions, model definitions.
            // Read consumes the parts in the same order, so any change to the layout needs a new
            // version number on both sides. The type names let Read create the exact model class
            // through CreateInstance.
            int Versienr = 9;
            Bestand.Write(Versienr);     // Schrijf het versienummer naar het bestand
            m2DSnedes.Write(Bestand) ;
            Bestand.Write(m2D5.GetType().FullName);
            m2D5.Write(Bestand);
            Bestand.Write(m3D.GetType().FullName);
            m3D.Write(Bestand);
            mParameters.Write(Bestand);
            mAfbeeldDefinities.Write(Bestand);
            mModelDefinities.Write(Bestand);
        }

        /// <summary>
        /// The compact format is the same as Write.
        /// </summary>
        public void WriteCompact(BinaryWriter Bestand)
        {
            Write(Bestand);
        }

        // Leest een DhGeGeometrie object uit een bestand
        public override void Read(BinaryReader Bestand)
        {
            // Only versions 1 to 9 are accepted; anything else throws before any state changes.
            // Each later block is gated on the version in which that part entered the format:
            // display definitions from 3, model definitions from 4, the 2.5D type name from 5 and
            // the 3D model from 7.
            int VersieNr = Bestand.ReadInt32();
            if (VersieNr < 1 || VersieNr > 9)
            {
                throw new DhException("Versienummer bij lezen van DhGeGeometrie onjuist");
            }
            DhGeReadHelp.LijnStijlen.Clear();
            if (VersieNr >= 1)
            {
                m2DSnedes.Read(Bestand);
            }
            if (VersieNr >= 5)
            {
                // From version 5 on, the stored type name selects the class to create. A name
                // whose instance is not a DhGe3DModel leaves null through the as cast, and the
                // Read call on it throws NullReferenceException.
                string TypeNaam = Bestand.ReadString();
                m2D5 = CreateInstance(TypeNaam) as DhGe3DModel;
                m2D5.Read(Bestand);
            }
            else
            {
                // Before version 5 the stream has no type name, so the base DhGe3DModel is always
                // used.
                m2D5 = new DhGe3DModel();
                m2D5.Read(Bestand);
            }
            // Parent and ModelType are set after reading whatever the stream contained, so they
            // hold for every version.
            m2D5.Parent = this;
            m2D5.ModelType = DhGe3DModelType.ModelType2D5;
            if (VersieNr >= 7)
            {
                string TypeNaam = Bestand.ReadString();
                m3D = CreateInstance(TypeNaam) as DhGe3DModel;
                m3D.Read(Bestand);
            }
            else
            {
                // Before version 7 the stream holds no 3D model, so an empty one is created and
                // nothing is read for it.
                m3D = new DhGe3DModel();
            }
            m3D.Parent = this;
            m3D.ModelType = DhGe3DModelType.ModelType3D;
            if (VersieNr >= 1)
            {
                mParameters.Read(Bestand);
            }
            // Only version 2 has three extra ints here. The first two are skipped. A positive
            // third value stops the read with an exception.
            if (VersieNr == 2)
            {
                Bestand.ReadInt32();
                Bestand.ReadInt32();
                int i = Bestand.ReadInt32();
                if (i > 0)
                {
                    throw new DhException("Dit bestand heeft oude pennen en is helaas niet meer te converteren");
                }
            }
            // Before version 3 there are no display definitions in the stream; a new empty
            // collection replaces the current one.
            if (VersieNr >= 3)
            {
                mAfbeeldDefinities.Read(Bestand);
            }
            else
            {
                mAfbeeldDefinities = new DhGeDefinities();
            }
            // Definitions gathered in DhGeReadHelp.Definities during this read are added to the
            // display definitions. The static list is then emptied so the next Read starts clean.
            // LijnStijlen, in contrast, is cleared only at the start of the next Read, which keeps
            // it available through TeConverterenLijnStijlen.
            mAfbeeldDefinities.AddRange(DhGeReadHelp.Definities);
            DhGeReadHelp.Definities.Clear();
            // Before version 4 a fresh model definition collection replaces the current one and is
            // reparented.
            if (VersieNr >= 4)
            {
                mModelDefinities.Read(Bestand);
            }
            else
            {
                mModelDefinities = new DhGeModelDefinities();
                mModelDefinities.Parent = this;
            }
            if (VersieNr <= 5)
            {
                // n is taken before LosPennenOp because that call removes line styles from the
                // list. For example, with n = 0 the pen definitions stay in mAfbeeldDefinities;
                // with any line styles present they are removed by VerwijderPennen.
                int n = DhGeReadHelp.LijnStijlen.Count;

                // 5 -> 6: De verwijzing naar de oude penlijst wordt omgezet in penverwijzingen naar definities
                LosPennenOp(DhGeReadHelp.LijnStijlen, mAfbeeldDefinities);
                if (n > 0)
                {
                    VerwijderPennen();
                }
            }
            // The upgrade steps add up: a version 5 stream runs the 5→6 step, then 7→8, then 8→9.
            // A version 6 stream skips only the first step.
            if (VersieNr <= 7)
            {
                // 7 -> 8: Tekstparameters tot stand brengen
                ZetTekstParameters();
            }
            if (VersieNr <= 8)
            {
                // 8 -> 9: Materiaalparameters tot stand brengen
                ZetMateriaalParameters();
                // ZetMateriaalParameters has just run, so every remaining DhAfbeeldStijl parameter
                // has a name containing "(" + id + ")". The loop keeps the text between the last
                // "(" and the last ")" and rebuilds the name as a material description, a space
                // and "(id)". An id equal to Guid.Empty gives "onbepaald (id)". An id not found in
                // the lookup gives plain "(id)".
                DhAppDhInfoLos.DhGrondstoffenDbInfo GrondstoffenInfo = new DhAppDhInfoLos.DhGrondstoffenDbInfo();
                for (int i = 0; i < mParameters.Count; i++)
                {
                    if (mParameters[i].WaardeType == eItemWaardeType.DhAfbeeldStijl)
                    {
                        string MateriaalOmschrijving = "";
                        DhGeParameter par = mParameters[i];
                        int IdStart = par.Naam.LastIndexOf("(");
                        int IdEinde = par.Naam.LastIndexOf(")");
                        string IdTekst = par.Naam.Substring(IdStart + 1, IdEinde - IdStart - 1);
                        if (IdTekst == Guid.Empty.ToString())
                        {
                            MateriaalOmschrijving = "onbepaald ";
                        }
                        else
                        {
                            // Guid.ToString gives the id without braces, so braces are added
                            // around it for the lookup.
                            DhAppDhInfoLos.DhGrondstofInfo GrondstoffenDbInfo = GrondstoffenInfo.GeefGrondstoffenInfo("{" + IdTekst + "}");
                            if (GrondstoffenDbInfo != null)
                            {
                                MateriaalOmschrijving = GrondstoffenDbInfo.Omschrijving + " ";
                            }
                        }
                        par.Naam = MateriaalOmschrijving + "(" + IdTekst + ")";
                    }
                }
            }
        }

        /// <summary>
        /// The compact format is the same as Read.
        /// </summary>
        public void ReadCompact(BinaryReader Bestand)
        {
            Read(Bestand);
        }

        // Maakt stuksdelen ongeldig
        public override void ClearCurrency()
        {
            // Niets
        }

        // Dumpt het hele geval op de console
        public override void Dump()
        {
            // Writes a label before each part's own Dump, then the base object's dump.
            Console.Write("Object: ");
            Console.WriteLine("DhGeGeometrie");
            Console.Write("2D5 Model: ");
            m2D5.Dump();
            Console.Write("3D Model: ");
            m3D.Dump();
            Console.Write("2D Snedes: ");
            m2DSnedes.Dump();
            Console.Write("Parameters: ");
            mParameters.Dump();
            Console.Write("Definities: ");
            mAfbeeldDefinities.Dump();
            Console.Write("Model definities: ");
            mModelDefinities.Dump();
            base.Dump();
        }

        // Is aanwezig omdat de interface DhBasisObject vereist
        public bool ContextEquals(IDhBasisObject Obj)
        {
            // Any DhGeGeometrie counts as an equal context, whatever its content. Any other object
            // throws.
            if (Obj is DhGeGeometrie)
            {
                return true;
            }
            else
            {
                throw new DhException("Illegale aanroep van DhGeGeometrie.ContextEquals");
            }
        }



        // Is aanwezig omdat de interface DhBasisObject vereist
        public IDhBasisObject ContextCopy()
        {
            // Returns a new empty container, not a copy of this one.
            return new DhGeGeometrie();
        }


        // Is aanwezig omdat de interface DhBasisObject vereist
        public void ContextReplace(IDhBasisObject Obj)
        {
            // Does nothing for a DhGeGeometrie. Any other object throws.
            if (Obj is DhGeGeometrie)
            {
                return;
            }
            else
            {
                throw new DhException("Illegale aanroep van DhGeGeometrie.ContextReplace");
            }
        }

        // Maakt een string representatie van het object
        public string WaardeToString()
        {
            // Both overloads return the shared viewer string, not a text made from the content,
            // and ignore the culture.
            return DhWaarde.ViewerString;
        }
        public string WaardeToString(CultureInfo Cultuur)
        {
            return DhWaarde.ViewerString;
        }
        /// <summary>
        /// Both overloads do nothing. WaardeCheck reports that the value cannot be set this way.
        /// </summary>
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
        }
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
        {
        }
        public eItemWaardeType WaardeToType()
        {
            return eItemWaardeType.DhGeometrie;
        }
        /// <summary>
        /// A deep copy through Copy.
        /// </summary>
        public IDhWaarde WaardeCopy()
        {
            return this.Copy() as IDhWaarde;
        }
        public bool WaardeEquals(IDhWaarde Waarde)
        {
            // Every value counts as equal here, and WaardeCompare returns 0 for any argument.
            return true;
        }
        public int WaardeCompare(IDhWaarde Waarde)
        {
            return 0;
        }
        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
        {
            // Always returns Resultaat false with the same message, whatever type or text is
            // given.
            DhResultaat R = new DhResultaat();
            R.Resultaat = false;
            R.Melding = "Deze waarde kan niet op deze manier veranderd worden";
            return R;
        }
        public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
        {
            // Only the runtime type of Waarde is checked; WaardeType is ignored.
            if (Waarde is DhGeGeometrie)
                return true;
            return false;
        }

        // Maakt een lijst van BoomViewer Kinderen
        public override List<IDhGeBoomViewer> BoomViewerTakken
        {
            get
            {
                // The tree branches appear in this order: parameters, display definitions, model
                // definitions, 3D, 2.5D. Each section is then added as its own branch, rather than
                // the Snedes collection as one node.
                List<IDhGeBoomViewer> Takken = new List<IDhGeBoomViewer>();
                Takken.Add(mParameters);
                Takken.Add(mAfbeeldDefinities);
                Takken.Add(mModelDefinities);
                Takken.Add(m3D);
                Takken.Add(m2D5);
                for (int i = 0; i < m2DSnedes.Count; i++)
                {
                    Takken.Add(m2DSnedes[i]);
                }
                return Takken;
            }
        }

        #region DhGeGeometrie interface functies

        // Initialiseer alle objecten
        public void Clear()
        {
            // Each part is emptied in place, so the same instances, with their Parent links and
            // ModelType, stay in use.
            m2DSnedes.Clear();
            m2D5.Clear();
            m3D.Clear();
            mParameters.Clear();
            mAfbeeldDefinities.Clear();
            mModelDefinities.Clear();
        }

        #endregion


        #region DhXml Functies public

        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // The whole container goes into one binary blob attribute made by Geo2Blob, under
            // format version 2.
            XmlElement MijnNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(MijnNode, 2);
            DhXml.XmlWriteAttribute(MijnNode, "Blob", this.Geo2Blob());
        }
        public override void XmlRead(System.Xml.XmlNode Node)
        {
            // Version 1 blobs are decoded with the old byte reader and version 2 with the current
            // one. Both are turned back into geometry by Blob2Geo.
            XmlElement MijnNode = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(MijnNode, 2, mKlasseNaam);
            if (Versie == 1)
            {
                byte[] bytes = DhXml.XmlReadBytesOld(MijnNode, "Blob", mKlasseNaam);
                this.Blob2Geo(bytes);
            }
            else if (Versie >= 2)
            {
                byte[] bytes = DhXml.XmlReadBytes(MijnNode, "Blob", mKlasseNaam);
                this.Blob2Geo(bytes);
            }
        }


        #endregion



        // Parametriseer alle objecten
        public DhResultaat Parametriseer(DhGeGeometrie Definitie)
        {
            // Definitie is the template; this container's own mParameters supply the values. The
            // definitions are copied first so that the material step, which renames model
            // definitions, and the text step, which walks them, work on this container's copies
            // and leave the template unchanged.
            mAfbeeldDefinities = Definitie.mAfbeeldDefinities.Copy() as DhGeDefinities;
            mModelDefinities = Definitie.mModelDefinities.Copy() as DhGeModelDefinities;
            mModelDefinities.Parent = this;
            // Steps run in a fixed order: geometry, then material, then text. The first failing
            // geometry or material step ends the call with its result, and any parts already
            // replaced stay replaced.
            DhResultaat Res = ParametriseerGeometrie(Definitie);
            if (!Res.Resultaat)
            {
                return Res;
            }
            Res = ParametriseerMateriaal();
            if (!Res.Resultaat)
            {
                return Res;
            }
            Res = ParametriseerTekst();
            // Both models receive the parameters after the text step, whatever the text step
            // returned.
            m3D.ZetParameters(Parameters);
            m2D5.ZetParameters(Parameters);
            return Res;
        }

        public void VeranderAssenstelsel(DhGeRichting XAs, DhGeRichting YAs)
        {
            // Both axes are scaled to unit length first; a zero-length axis divides by zero. For
            // example, XAs (2,0,0) and YAs (0,3,0) become (1,0,0) and (0,1,0).
            DhGeRichting XAsEenheid = XAs * (1 / XAs.Lengte());
            DhGeRichting YAsEenheid = YAs * (1 / YAs.Lengte());
            // The axes are accepted only when the absolute dot product of the unit vectors is at
            // most HoekTolerantie2. For the example above it is 0, so it passes.
            if (Math.Abs(XAsEenheid.InProduct(YAsEenheid)) > DhGeRichting.HoekTolerantie2)
            {
                throw new DhException("Nieuw assenstelsel is niet orthogonaal in VeranderAssenstelsel");
            }
            // The third axis comes from the two unit axes, so the caller gives only two. A default
            // DhGePunt serves as the origin of the transformation.
            DhGeRichting ZAsEenheid = XAsEenheid.UitProduct(YAsEenheid);
            DhGeTransformatie Trans =
                new DhGeTransformatie(
                    XAsEenheid,
                    YAsEenheid,
                    ZAsEenheid,
                    new DhGePunt());

            // Verander de 2.5 en 3D modellen
            m2D5.Transformeer(Trans);
            m3D.Transformeer(Trans);

            // Verander de 2D snedes
            for (int i = 0; i < Snedes.Count; i++)
            {
                // Sections of a special type keep their plane untouched. The transformation
                // reaches the other sections only through their plane, not through their elements.
                if (!DhGe2DModel.IsSnedeTypeSpeciaal(DhGe2DModel.BasisVlakNaarSnede(Snedes[i].SnedeVlak)))
                {
                    // dx and dy start at 1 and are passed by reference. Their values after the
                    // call are not used.
                    double dx = 1;
                    double dy = 1;
                    Snedes[i].SnedeVlak.Transformeer(Trans, ref dx, ref dy);
                    // After the transformation the section is renamed to match its new plane. When
                    // the new plane maps to no known type, the old name is kept.
                    SnedeType NieuweSnede = DhGe2DModel.BasisVlakNaarSnede(Snedes[i].SnedeVlak);
                    if (NieuweSnede != SnedeType.OnbekendeSnede)
                    {
                        Snedes[i].SnedeNaam = DhGe2DModel.SnedeNaarString(NieuweSnede);
                    }
                }
            }
        }

        public static void LosPennenOp(List<DhGeLijnStijl> LijnStijlen, DhGeDefinities PenDefs)
        {
            // Line styles are visited from the last to the first, so RemoveAt(l) never moves an
            // entry that has not been visited yet.
            for (int l = LijnStijlen.Count - 1; l >= 0; l--)
            {
                DhGeLijnStijl ls = LijnStijlen[l];
                // A line style is removed from the list unless one of its entries refers to a pen
                // that PenDefs does not contain. For example, a style whose entries all have an
                // empty PenId or a known pen is removed; one with an unknown pen stays.
                bool VerwijderLijnStijl = true;
                for (int i = 0; i < ls.Count; i++)
                {
                    DhGeSchaalLijnStijl sls = ls[i];
                    // An entry with an empty PenId is left as it is and does not stop the style
                    // from being removed.
                    if (sls.PenId != Guid.Empty)
                    {
                        DhGePen Pen = PenDefs[sls.PenId] as DhGePen;
                        if (Pen == null)
                        {
                            VerwijderLijnStijl = false;
                        }
                        else
                        {
                            // For a known pen, each pen stift whose scale set overlaps the entry's
                            // scale set gives a new entry for the overlapping scales. The stift
                            // supplies thickness and a grey colour derived from the old colour;
                            // the line type is kept.
                            bool Vervang = true;
                            for (int j = 0; j < Pen.PenStiften.Count; j++)
                            {
                                DhGeSchaalSet NieuweSchalen = sls.SchaalSet.And(Pen.PenStiften[j].SchaalSet) as DhGeSchaalSet;
                                if (!NieuweSchalen.AllFalse)
                                {
                                    DhGeSchaalLijnStijl NieuweLijnStijl = new DhGeSchaalLijnStijl(NieuweSchalen);
                                    NieuweLijnStijl.Dikte = Pen.PenStiften[j].Dikte;
                                    NieuweLijnStijl.Kleur = Pen.PenStiften[j].GeefGrijsKleur(sls.Kleur);
                                    NieuweLijnStijl.LijnType = sls.LijnType;
                                    // The first new entry replaces the original at index i and
                                    // later ones are appended to the style. When no stift
                                    // overlaps, the original entry stays unchanged.
                                    if (Vervang)
                                    {
                                        ls[i] = NieuweLijnStijl;
                                        Vervang = false;
                                    }
                                    else
                                    {
                                        ls.Add(NieuweLijnStijl);
                                    }
                                }
                            }
                        }
                    }
                }
                if (VerwijderLijnStijl)
                {
                    LijnStijlen.RemoveAt(l);
                }
            }
        }

        public void ZetProjectieVormTypeCodes(string BasisCode)
        {
            // Codes voor het 2.5D en het 3D model
            int AltCode = -1;
            string CadCode = "";
            // The models get BasisCode followed by the projection code for their model type,
            // stored in their info under "CadCode".
            m2D5.ZetInfo("CadCode", BasisCode + DhGeCadCode.GeefProjectieTypeCode(DhGe3DModelType.ModelType2D5));
            m3D.ZetInfo("CadCode", BasisCode + DhGeCadCode.GeefProjectieTypeCode(DhGe3DModelType.ModelType3D));
            // Voor de snedes is het afhankelijk van het type snede
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                DhGe2DModel snede = m2DSnedes[i];
                // Symbol definition sections always get the Symbool projection code, whatever
                // their plane.
                if (snede is DhGe2DSymboolDefinitie)
                {
                    CadCode = BasisCode + DhGeCadCode.GeefProjectieTypeCode(SnedeType.Symbool);
                    snede.ZetInfo("CadCode", CadCode);
                }
                else
                {
                    SnedeType SnedeTmp = DhGe2DModel.BasisVlakNaarSnede(snede.SnedeVlak);
                    string ProjTypeCode = DhGeCadCode.GeefProjectieTypeCode(SnedeTmp);
                    // For a section type with no projection code, the next alternative is used.
                    // AltCode starts at -1 and is shared across the loop, so the first such
                    // section gets alternative 0, the second alternative 1, and so on. A null
                    // alternative means none are left, and the method throws, leaving the codes
                    // already set in place.
                    if (String.IsNullOrEmpty(ProjTypeCode))
                    {
                        AltCode++;
                        ProjTypeCode = DhGeCadCode.GeefProjectieTypeCode(SnedeTmp, AltCode);
                        if (ProjTypeCode == null)
                        {
                            throw new DhException("De coderingsalternatieven voor projecties en vormtypes zijn op.");
                        }
                    }
                    CadCode = BasisCode + ProjTypeCode ;
                    snede.ZetInfo("CadCode", CadCode);
                }
            }
        }

        public DhGeRichtingen GeefVrijheidsRichtingen()
        {
            // Builds the union of the freedom directions of all sections, in the order of first
            // appearance. Duplicates are detected with Contains of DhGeRichtingen.
            DhGeRichtingen v = new DhGeRichtingen();
            for (int i = 0; i < Snedes.Count; i++)
            {
                DhGeRichtingen w = Snedes[i].GeefVrijheidsRichtingen();
                for (int j = 0; j < w.Count; j++)
                {
                    if (!v.Contains(w[j]))
                        v.Add(w[j]);
                }
            }
            return v;
        }

        public void ZetNietLeegMateriaal(DhGeObjectId Materiaal)
        {
            // The material is applied to both models, every section, and the elements of every
            // model definition.
            m2D5.ZetNietLeegMateriaal(Materiaal);
            m3D.ZetNietLeegMateriaal(Materiaal);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].ZetNietLeegMateriaal(Materiaal);
            }
            foreach (IDhGeModelDefinitie md in mModelDefinities)
            {
                md.Elementen.ZetNietLeegMateriaal(Materiaal);
            }
        }

        /// <summary>
        /// Text elements are removed in the same places: both models, every section and every model
        /// definition.
        /// </summary>
        public void VerwijderTekstElementen()
        {
            m2D5.VerwijderTekstElementen();
            m3D.VerwijderTekstElementen();
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].VerwijderTekstElementen();
            }
            foreach (IDhGeModelDefinitie md in mModelDefinities)
            {
                md.Elementen.VerwijderTekstElementen();
            }

        }

        /// <summary>
        /// Dimension elements are removed in the same places: both models, every section and every
        /// model definition.
        /// </summary>
        public void VerwijderMaatElementen()
        {
            m2D5.VerwijderMaatElementen();
            m3D.VerwijderMaatElementen();
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].VerwijderMaatElementen();
            }
            foreach (IDhGeModelDefinitie md in mModelDefinities)
            {
                md.Elementen.VerwijderMaatElementen();
            }
        }

        public void VerwijderAfhankelijkeElementen()
        {
            // This removal covers the two models and the sections only; the elements of the model
            // definitions are not visited here.
            m2D5.VerwijderAfhankelijkeElementen();
            m3D.VerwijderAfhankelijkeElementen();
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].VerwijderAfhankelijkeElementen();
            }
        }


        #region Omgaan met model definities

        public int HernoemModelDefinitie(string OudeCode, string NieuweCode)
        {
            // Telt het aantal vervangen modelplaatsingen
            int KeerVerwisseld = 0;
            // Returns 0 and changes nothing when the codes are equal, when there are no model
            // definitions, or when no definition has OudeCode.
            if (OudeCode == NieuweCode)
            {
                return 0;
            }
            if (mModelDefinities == null)
            {
                return 0;
            }
            IDhGeModelDefinitie def = mModelDefinities[OudeCode];
            if (def == null)
            {
                return 0;
            }
            // The definition is taken out of the collection while it still has OudeCode, renamed,
            // and put back only if no definition with NieuweCode exists yet. If one exists, the
            // renamed definition is dropped and the placements below end up pointing to the one
            // that was already there.
            mModelDefinities.Remove(def);
            def.Parent = null;
            def.Code = NieuweCode;
            if (mModelDefinities[NieuweCode] == null)
            {
                mModelDefinities.Add(def);
            }
            // Placement codes are matched exactly in both models, every section and every model
            // definition. For example, two placements in the 3D model and one in a section give a
            // return value of 3.
            KeerVerwisseld += VervangModelDefinitieCode(m2D5, OudeCode, NieuweCode);
            KeerVerwisseld += VervangModelDefinitieCode(m3D, OudeCode, NieuweCode);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                KeerVerwisseld += VervangModelDefinitieCode(m2DSnedes[i], OudeCode, NieuweCode);
            }
            foreach (IDhGeModelDefinitie def2 in mModelDefinities)
            {
                KeerVerwisseld += VervangModelDefinitieCode(def2.Elementen, OudeCode, NieuweCode);
            }
            return KeerVerwisseld;
        }

        public void HernoemModelDefinities(Dictionary<string, string> CodeVertaalTabel)
        {
            // Each definition whose code is a key in the table is renamed by the same rule as in
            // HernoemModelDefinitie, including being dropped when the new code already exists.
            foreach (string BestaandeCode in CodeVertaalTabel.Keys)
            {
                IDhGeModelDefinitie def = mModelDefinities[BestaandeCode];
                if (def != null)
                {
                    mModelDefinities.Remove(def);
                    def.Parent = null;
                    string NieuweCode = CodeVertaalTabel[BestaandeCode];
                    def.Code = NieuweCode;
                    if (mModelDefinities[NieuweCode] == null)
                    {
                        mModelDefinities.Add(def);
                    }
                }
            }
            // Each placement is translated with a single lookup, so codes do not chain. For
            // example, with A→B and B→C in the table, a placement with code A becomes B, not C.
            VervangModelDefinitieCode(m2D5, CodeVertaalTabel);
            VervangModelDefinitieCode(m3D, CodeVertaalTabel);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                VervangModelDefinitieCode(m2DSnedes[i], CodeVertaalTabel);
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                VervangModelDefinitieCode(def.Elementen, CodeVertaalTabel);
            }
        }

        // Hernoemt de modelplaatsingen in alle modellen, snedes en modeldefinities
        public void HernoemModelPlaatsingen(string CodeBron, string CodeDoel, List<DhGeGeometrie> BronContainers, List<string> NieuweCodes)
        {
            // Forwards the rename to the 3D model, the 2.5D model, each section and the elements
            // of each model definition, in that order.
            m3D.HernoemModelPlaatsingen(CodeBron, CodeDoel, BronContainers, NieuweCodes);
            m2D5.HernoemModelPlaatsingen(CodeBron, CodeDoel, BronContainers, NieuweCodes);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].HernoemModelPlaatsingen(CodeBron, CodeDoel, BronContainers, NieuweCodes);
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                def.Elementen.HernoemModelPlaatsingen(CodeBron, CodeDoel, BronContainers, NieuweCodes);
            }
        }

        public void SchoonModelDefinitiesOp()
        {
            // The dictionary is used as a set of codes. Only the models and sections are asked for
            // the codes they need. Codes referred to only from inside model definitions are found
            // only if GeefAlleBenodigdeCodes reports them through those calls.
            Dictionary<string, string> GebruikteCodes = new Dictionary<string, string>();

            // Vraag alle codes op
            m3D.GeefAlleBenodigdeCodes(GebruikteCodes);
            m2D5.GeefAlleBenodigdeCodes(GebruikteCodes);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].GeefAlleBenodigdeCodes(GebruikteCodes);
            }
            // Verwijder de onnodige modeldefinities
            List<string> Verwijderen = new List<string>();
            // Unused codes are gathered first and removed after the loop, so the collection is not
            // changed while it is being enumerated.
            foreach (IDhGeModelDefinitie mdef in mModelDefinities)
            {
                if (!GebruikteCodes.ContainsKey(mdef.Code))
                {
                    Verwijderen.Add(mdef.Code);
                }
            }
            for (int i = 0; i < Verwijderen.Count; i++)
            {
                mModelDefinities.Remove(Verwijderen[i]);
            }
        }

        public void SchoonAfbeeldDefinitiesOp()
        {
            // The dictionary is used as a set of definition ids, filled from both models, every
            // section and every model definition. Unused definitions are then removed by ObjectId
            // after the loop.
            Dictionary<Guid, Guid> GebruikteDefs = new Dictionary<Guid, Guid>();

            // Vraag alle definities op
            m3D.GeefGebruikteDefinities(GebruikteDefs);
            m2D5.GeefGebruikteDefinities(GebruikteDefs);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].GeefGebruikteDefinities(GebruikteDefs);
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                def.Elementen.GeefGebruikteDefinities(GebruikteDefs);
            }
            // Verwijder de onnodige definities
            DhBasisGuidLijst Verwijderen = new DhBasisGuidLijst();
            foreach (DhGeDefinitie Def in mAfbeeldDefinities)
            {
                if (!GebruikteDefs.ContainsKey(Def.ObjectId))
                {
                    Verwijderen.Add(Def.ObjectId);
                }
            }
            for (int i = 0; i < Verwijderen.Count; i++)
            {
                mAfbeeldDefinities.Remove(Verwijderen[i]);
            }
        }

        #endregion

        public DhGeGeometrie GeefOnBedekteGeometrie()
        {
            // Uses a DhGeSchaalSet built with true as the scale filter.
            return GeefOnBedekteGeometrie(new DhGeSchaalSet(true));
        }

        public DhGeGeometrie GeefOnBedekteGeometrie(DhGeSchaalSet alleenDezeSchalen)
        {
            // res starts as a full copy of this container, so its Snedes first hold copies of all
            // n sections.
            DhGeGeometrie res = new DhGeGeometrie(this);
            List<string> verzamelblad = new List<string>();
            // The section named "verzamelblad" is left out of the processing. Only whether it
            // holds any model placements matters below; the collected codes are not used
            // otherwise.
            int verzamelBladIndex = Snedes.IndexOf("verzamelblad");
            if (verzamelBladIndex >= 0)
            {
                DhGe2DModel sn = Snedes[verzamelBladIndex];
                for (int i = 0; i < sn.Count; i++)
                {
                    DhGeElement el = sn[i];
                    if (el is DhGeModelPlaatsing)
                    {
                        string code = (el as DhGeModelPlaatsing).Code;
                        verzamelblad.Add(code);
                    }
                }
            }
            // For every other section an uncovered version is built with the display definitions
            // and appended to res.Snedes, after the n copies.
            for (int i = 0; i < Snedes.Count; i++)
            {
                if (i != verzamelBladIndex)
                {
                    DhGe2DModel sd = Snedes[i];
                    DhGe2DModel nwSd = sd.GeefOnBedektModel(alleenDezeSchalen, AfbeeldDefinities);
                    res.Snedes.Add(nwSd);
                    string cadCode = sd.Info["CadCode"];
                    // When the collection sheet has placements and the section has a "CadCode"
                    // entry, the model definition with that code receives the uncovered elements.
                    // Def comes from this container's own ModelDefinities, so its elements are
                    // replaced here as well, and the same instance replaces the copy in res.
                    if (verzamelblad.Count > 0 && cadCode != null)
                    {
                        // De modeldefinitie met dezelfde code als de snede krijgt
                        // de onbedekte elementen, zodat het verzamelblad die toont.
                        IDhGeModelDefinitie Def = ModelDefinities[cadCode];
                        if (Def != null)
                        {
                            Def.Elementen.Clear();
                            for (int j = 0; j < nwSd.Count; j++)
                            {
                                Def.Elementen.Add(nwSd[j]);
                            }
                            res.ModelDefinities.Remove(cadCode);
                            res.ModelDefinities.Add(Def);
                        }
                    }
                }
            }
            // Verwijder de gekopieerde oorspronkelijke snedes, behalve het verzamelblad.
            for (int i = Snedes.Count - 1; i >= 0; i--)
            {
                // Removing from the end keeps the lower indices valid. For example, with sections
                // [A, verzamelblad, B], res holds [A', V', B', Au, Bu]; removing index 2 and then
                // 0 leaves [V', Au, Bu]. Without a collection sheet the index is -1 and all copies
                // are removed.
                if (i != verzamelBladIndex)
                {
                    res.Snedes.RemoveAt(i);
                }
            }
            return res;
        }


        // Transformeert alle objecten met een transformatie
        public void Transformeer(DhGeTransformatie Trans)
        {
            // Transforms the two models and every section; the elements of the model definitions
            // are not transformed here.
            m2D5.Transformeer(Trans);
            m3D.Transformeer(Trans);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].Transformeer(Trans);
            }
        }

        // Zoekt de tekst parameters en zet deze in mParameters.
        // Modeldefinities met codes die beginnen met SMARK of QMARK worden overgeslagen.
        public void ZetTekstParameters()
        {
            // Maak array van te zoeken
            List<string> Codes = new List<string>();

            // Text parameter names are gathered from both models, every section and the model
            // definitions. Definition codes starting with SMARK or QMARK are skipped, compared in
            // upper case.
            m2D5.ZoekTekstParameters(Codes);
            m3D.ZoekTekstParameters(Codes);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].ZoekTekstParameters(Codes);
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                string CodeTest = def.Code.ToUpper();
                if (!CodeTest.StartsWith("SMARK") && !CodeTest.StartsWith("QMARK"))
                {
                    def.Elementen.ZoekTekstParameters(Codes);
                }
            }
            // Bestaande behouden en alle oude verwijderen
            for (int i = 0; i < mParameters.Count; )
            {
                // Existing string parameters are matched against the gathered names, ignoring
                // case. i grows only when a parameter is kept, because RemoveAt moves the next one
                // into slot i.
                DhGeParameter Par = mParameters[i] ;
                if (Par.WaardeType == eItemWaardeType.DhString)
                {
                    int count = 0;
                    bool Gevonden = false;
                    while (count < Codes.Count && !Gevonden)
                    {
                        if (string.Compare(Par.Naam, Codes[count], true) == 0)
                        {
                            Gevonden = true;
                        }
                        else
                        {
                            count++;
                        }
                    }
                    // A match removes that one name from Codes, so it is not added again as a new
                    // parameter below.
                    if (Gevonden)
                    {
                        Codes.RemoveAt(count);
                        i++;
                    }
                    else
                    {
                        // A string parameter whose name was not found is removed. For example,
                        // existing "Naam" and "Oud" with found names "naam" and "Lengte" keep
                        // "Naam", drop "Oud" and add "Lengte".
                        mParameters.RemoveAt(i);
                    }
                }
                else
                {
                    // Parameters van een ander type blijven staan
                    i++;
                }
            }
            // Nu alle restanten toevoegen als nieuwe tekstparameters
            for (int i = 0; i < Codes.Count; i++)
            {
                // Each name still in Codes becomes a new string parameter with an empty value.
                DhGeParameter CodeParam = new DhGeParameter(
                    Codes[i], eItemWaardeType.DhString, "");
                mParameters.Add(CodeParam);
            }
        }

        public void ZetMateriaalParameters()
        {
            // Maak array van te zoeken
            DhBasisGuidLijst MaterIds = new DhBasisGuidLijst();

            // Same procedure as ZetTekstParameters, but with material ids and DhAfbeeldStijl
            // parameters, again skipping SMARK and QMARK definitions.
            m2D5.ZoekMateriaalParameters(MaterIds);
            m3D.ZoekMateriaalParameters(MaterIds);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].ZoekMateriaalParameters(MaterIds);
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                string CodeTest = def.Code.ToUpper();
                if (!CodeTest.StartsWith("SMARK") && !CodeTest.StartsWith("QMARK"))
                {
                    def.Elementen.ZoekMateriaalParameters(MaterIds);
                }
            }
            // Bestaande behouden en alle oude verwijderen
            for (int i = 0; i < mParameters.Count; )
            {
                DhGeParameter Par = mParameters[i];
                if (Par.WaardeType == eItemWaardeType.DhAfbeeldStijl)
                {
                    int count = 0;
                    bool Gevonden = false;
                    while (count < MaterIds.Count && !Gevonden)
                    {
                        // A parameter matches when its name contains "(id)" anywhere, so a name
                        // already prefixed with a description, as made by Read, still matches.
                        string SemiCode = "(" + MaterIds[count].ToString() + ")";
                        if (Par.Naam.Contains(SemiCode))
                        {
                            Gevonden = true;
                        }
                        else
                        {
                            count++;
                        }
                    }
                    if (Gevonden)
                    {
                        MaterIds.RemoveAt(count);
                        i++;
                    }
                    else
                    {
                        mParameters.RemoveAt(i);
                    }
                }
                else
                {
                    // Parameters van een ander type blijven staan
                    i++;
                }
            }
            // Nu alle restanten toevoegen als nieuwe materiaalparameters
            for (int i = 0; i < MaterIds.Count; i++)
            {
                // A new material parameter has the name "(id)" and a null value.
                DhGeParameter MatParam = new DhGeParameter(
                    "(" + MaterIds[i].ToString() + ")", eItemWaardeType.DhAfbeeldStijl, null);
                mParameters.Add(MatParam);
            }
        }

        public void MergeDefinities(DhGeGeometrie Container)
        {
            // Adds the other container's definitions to this one through the collections' own
            // Merge. The geometry is not touched.
            mAfbeeldDefinities.Merge(Container.AfbeeldDefinities);
            mModelDefinities.Merge(Container.ModelDefinities);
        }

        public void ZetUniekeKoppelIds()
        {
            // Forwards to the 3D model, the 2.5D model, each section and the elements of each
            // model definition.
            m3D.ZetUniekeKoppelIds();
            m2D5.ZetUniekeKoppelIds();
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].ZetUniekeKoppelIds();
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                def.Elementen.ZetUniekeKoppelIds();
            }
        }

        public DhGeGeometrie PlaatsAlsOppervlak(DhGeOppervlak Oppervlak, DhGeBasisVlakPlat Snede1, DhGeBasisVlakPlat Snede2)
        {
            // The result is a new container that receives this container's model and display
            // definitions, and both models placed on the surface with the new container passed in.
            DhGeGeometrie RetGeo = new DhGeGeometrie();
            RetGeo.ModelDefinities.AddRange(this.mModelDefinities);
            RetGeo.AfbeeldDefinities.AddRange(this.mAfbeeldDefinities);
            RetGeo.Model3D = m3D.PlaatsAlsOppervlak(RetGeo, Oppervlak) as DhGe3DModel;
            RetGeo.Model2D5 = m2D5.PlaatsAlsOppervlak(RetGeo, Oppervlak) as DhGe3DModel;
            if (Snede1 != null && Snede2 != null)
            {
                DhGePolygoon OppBuitenkant = 
                    Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant);

                // Finds where the outline of the surface, in global coordinates, meets the first
                // cutting plane. From those points one point is kept as the lower end and one as
                // the upper end.
                DhGePunten Results = OppBuitenkant.Snij((DhGeBasisVlak)Snede1);
                DhGePunt MinPt = null;
                DhGePunt MaxPt = null;
                for (int i = 0; i < Results.Count; i++)
                {
                    if (MinPt == null)
                    {
                        MinPt = Results[i];
                    }
                    else
                    {
                        // A later point replaces MinPt when any one coordinate is smaller by more
                        // than PuntTolerantie, so the result is one of the points, not a per-axis
                        // minimum. For example, after (0,5,0), the point (1,2,0) becomes MinPt
                        // because its y is lower. MaxPt follows the same rule the other way.
                        if (Results[i].x < MinPt.x - DhGePunt.PuntTolerantie ||
                            Results[i].y < MinPt.y - DhGePunt.PuntTolerantie ||
                            Results[i].z < MinPt.z - DhGePunt.PuntTolerantie)
                        {
                            MinPt = Results[i];
                        }
                    }
                    if (MaxPt == null)
                    {
                        MaxPt = Results[i];
                    }
                    else
                    {
                        if (Results[i].x > MaxPt.x + DhGePunt.PuntTolerantie ||
                            Results[i].y > MaxPt.y + DhGePunt.PuntTolerantie ||
                            Results[i].z > MaxPt.z + DhGePunt.PuntTolerantie)
                        {
                            MaxPt = Results[i];
                        }
                    }
                }

                // The same search is repeated for the second cutting plane. With no intersections,
                // MinPt2 and MaxPt2 stay null.
                Results = OppBuitenkant.Snij((DhGeBasisVlak)Snede2);
                DhGePunt MinPt2 = null;
                DhGePunt MaxPt2 = null;
                for (int i = 0; i < Results.Count; i++)
                {
                    if (MinPt2 == null)
                    {
                        MinPt2 = Results[i];
                    }
                    else
                    {
                        if (Results[i].x < MinPt2.x - DhGePunt.PuntTolerantie ||
                            Results[i].y < MinPt2.y - DhGePunt.PuntTolerantie ||
                            Results[i].z < MinPt2.z - DhGePunt.PuntTolerantie)
                        {
                            MinPt2 = Results[i];
                        }
                    }
                    if (MaxPt2 == null)
                    {
                        MaxPt2 = Results[i];
                    }
                    else
                    {
                        if (Results[i].x > MaxPt2.x + DhGePunt.PuntTolerantie ||
                            Results[i].y > MaxPt2.y + DhGePunt.PuntTolerantie ||
                            Results[i].z > MaxPt2.z + DhGePunt.PuntTolerantie)
                        {
                            MaxPt2 = Results[i];
                        }
                    }
                }

                // Plaats de snedes op het oppervlak of als lijn langs de snijvlakken
                for (int i = 0; i < m2DSnedes.Count; i++)
                {
                    DhGe2DModel sn = m2DSnedes[i];
                    // Sections are copied only when both cutting planes are given, and then only
                    // non-special sections, chosen by their plane normal. The branch order
                    // matters: a normal equal to the surface normal wins over equality with a
                    // cutting plane's normal.
                    if (!DhGe2DModel.IsSnedeTypeSpeciaal(DhGe2DModel.BasisVlakNaarSnede(sn.SnedeVlak)))
                    {
                        // A section facing the same way as the surface is placed on the surface.
                        // One facing the opposite way, either opposite cutting-plane direction, or
                        // any other direction is left out of the result.
                        if (sn.SnedeVlak.Normaal.Equals(Oppervlak.BasisVlak.GeefNormaal(new DhGePunt())))
                        {
                            // Het is de buitenkant
                            RetGeo.Snedes.Add(sn.PlaatsAlsOppervlak(RetGeo, Oppervlak) as DhGe2DModel);
                        }
                        else if (sn.SnedeVlak.Normaal.Equals(-1.0 * Oppervlak.BasisVlak.GeefNormaal(new DhGePunt())))
                        {
                            // Het is de binnenkant
                        }
                        else if (sn.SnedeVlak.Normaal.Equals(Snede1.GeefNormaal(new DhGePunt())))
                        {
                            // A section facing along a cutting plane becomes a line between the
                            // two end points found for that plane, converted to the section's
                            // local coordinates. It is skipped when the plane had no intersection
                            // points.
                            if (MinPt != null)
                            {
                                DhGePolylijn PolyLijn = new DhGePolylijn(MinPt.Copy() as DhGePunt, MaxPt.Copy() as DhGePunt);
                                PolyLijn.Transformeer(sn.SnedeVlak.NaarLokaal);
                                RetGeo.Snedes.Add(sn.PlaatsAlsLijn(
                                    RetGeo,
                                    PolyLijn) as DhGe2DModel);
                            }
                        }
                        else if (sn.SnedeVlak.Normaal.Equals(-1.0 * Snede1.GeefNormaal(new DhGePunt())))
                        {
                            // Dat is de binnenkant
                        }
                        else if (sn.SnedeVlak.Normaal.Equals(Snede2.GeefNormaal(new DhGePunt())))
                        {
                            if (MinPt2 != null)
                            {
                                DhGePolylijn PolyLijn = new DhGePolylijn(MinPt2.Copy() as DhGePunt, MaxPt2.Copy() as DhGePunt);
                                PolyLijn.Transformeer(sn.SnedeVlak.NaarLokaal);
                                RetGeo.Snedes.Add(sn.PlaatsAlsLijn(
                                    RetGeo,
                                    PolyLijn) as DhGe2DModel);
                            }
                        }
                        else if (sn.SnedeVlak.Normaal.Equals(-1.0 * Snede2.GeefNormaal(new DhGePunt())))
                        {
                            // Dat is de binnenkant
                        }
                    }
                }
            }
            return RetGeo;
        }

        public void VervangStijlObjectIds(Guid MateriaalId, Dictionary<Guid, Guid> TekenstijlMappings, List<string> TeVeranderenCodes, Dictionary<string, List<string>> WordtGebruikt)
        {
            // Models and sections are passed an empty code, and their return value is not used.
            // Each model definition passes its own code, and a true return adds that code to
            // TeVeranderenCodes. WordtGebruikt is passed to every call.
            m3D.VervangStijlObjectIds(MateriaalId, TekenstijlMappings, "", WordtGebruikt);
            m2D5.VervangStijlObjectIds(MateriaalId, TekenstijlMappings, "", WordtGebruikt);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].VervangStijlObjectIds(MateriaalId, TekenstijlMappings, "", WordtGebruikt);
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                if (def.Elementen.VervangStijlObjectIds(MateriaalId, TekenstijlMappings, def.Code, WordtGebruikt))
                {
                    // Deze modeldefinitie is veranderd en moet later een nieuwe code krijgen
                    TeVeranderenCodes.Add(def.Code);
                }
            }
        }

        /// <summary>
        /// Geeft de lijst van gevonden modelplaatsingen terug met de gezochte code
        /// dan wel een modelplaatsing met een gezocht label
        /// </summary>
        /// <param name="ModelDefCode">Modeldefcode, kan ook een samengestelde code zijn</param>
        /// <param name="TekstNaam">Modelplaatsing heeft TekstNaam met de TekstWaarde</param>
        /// <param name="TekstWaarde">Modelplaatsing heeft TekstNaam met de TekstWaarde</param>
        /// <returns>Een nieuwe lijst</returns>
        public List<DhGeModelPlaatsing> GeefModelPlaatsingenMetCode(string ModelDefCode, string TekstNaam, string TekstWaarde)
        {
            // The list returned by the 3D model is the one extended and returned. Results come in
            // the order 3D, 2.5D, sections, model definitions.
            List<DhGeModelPlaatsing> ReturnList = m3D.GeefModelPlaatsingenMetCode(ModelDefCode, TekstNaam, TekstWaarde);
            ReturnList.AddRange(m2D5.GeefModelPlaatsingenMetCode(ModelDefCode, TekstNaam, TekstWaarde));

            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                ReturnList.AddRange(m2DSnedes[i].GeefModelPlaatsingenMetCode(ModelDefCode, TekstNaam, TekstWaarde));
            }

            foreach (IDhGeModelDefinitie mdef in mModelDefinities)
            {
                ReturnList.AddRange(mdef.Elementen.GeefModelPlaatsingenMetCode(ModelDefCode, TekstNaam, TekstWaarde));
            }
            return ReturnList;
        }

        public DhGePunten GeefGlobaleInvoegPunten()
        {
            DhGePunten Punten = new DhGePunten();

            // Only the top-level elements of the models and sections are searched; elements inside
            // model definitions are not.
            for (int i = 0; i < m3D.Count; i++)
            {
                if (m3D[i] is DhGeInvoegPunt)
                {
                    Punten.Add(((DhGeInvoegPunt)m3D[i]).Punt);
                }
            }
            for (int i = 0; i < m2D5.Count; i++)
            {
                if (m2D5[i] is DhGeInvoegPunt)
                {
                    Punten.Add(((DhGeInvoegPunt)m2D5[i]).Punt);
                }
            }
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                for (int j = 0; j < m2DSnedes[i].Count; j++)
                {
                    if (m2DSnedes[i][j] is DhGeInvoegPunt)
                    {
                        DhGePunt ip = ((DhGeInvoegPunt)m2DSnedes[i][j]).Punt;
                        // Points in the models are taken as they are, while a section's point is
                        // first converted from that section's coordinates to global ones.
                        Punten.Add(m2DSnedes[i].TransformeerNaarGlobaal(ip));
                    }
                }
            }
            return Punten;
        }

        /// <summary>
        /// Geeft de BoundingBox in globale coordinaten terug
        /// </summary>
        /// <returns>Een nieuwe boundingbox, kan leeg zijn</returns>
        public DhGeBoundingBox GeefBoundingBox(bool MatenTellenMee, bool TekstenTellenMee, bool PuntenTellenMee, DhGeSchaalSet SchaalSet)
        {
            // Only one source is used: the 3D model if it has elements, otherwise the 2.5D model.
            // Only when both are empty are the section boxes converted to global coordinates and
            // joined. Empty section boxes are skipped before conversion, and with nothing at all
            // an empty new box is returned.
            if (m3D.Count > 0)
            {
                return m3D.GeefBoundingBox(MatenTellenMee, TekstenTellenMee, PuntenTellenMee, SchaalSet);
            }
            else if (m2D5.Count > 0)
            {
                return m2D5.GeefBoundingBox(MatenTellenMee, TekstenTellenMee, PuntenTellenMee, SchaalSet);
            }
            else
            {
                // Haal aparte 2Dbb op en transformeer naar globaal. Verenig daarna alles.
                DhGeBoundingBox retVal = new DhGeBoundingBox();
                for (int i = 0; i < m2DSnedes.Count; i++)
                {
                    DhGeBoundingBox lokaleBox = m2DSnedes[i].GeefBoundingBox(MatenTellenMee, TekstenTellenMee, PuntenTellenMee, SchaalSet);
                    if (!lokaleBox.Empty)
                    {
                        retVal.Verenig(m2DSnedes[i].TransformeerNaarGlobaal(lokaleBox));
                    }
                }
                return retVal;
            }
        }

        public void VerwijderModelPlaatsingen(string CodeFilter, string LabelNaam, string LabelWaarde)
        {
            // Zonder wildcards direct besluiten of de filter zinvol is
            if (CodeFilter != "")
            {
                // A plain code with no wildcard and no matching model definition ends the call
                // before anything is removed, even when a label filter is given. An empty filter
                // or one with a wildcard always goes through all parts.
                if (!DhWaarde.HeeftWildcard(CodeFilter))
                {
                    if (mModelDefinities[CodeFilter] == null)
                    {
                        // Er is geen enkele modelplaatsing met deze code te vinden
                        return;
                    }
                }
            }

            m3D.VerwijderModelPlaatsingen(CodeFilter, LabelNaam, LabelWaarde);
            m2D5.VerwijderModelPlaatsingen(CodeFilter, LabelNaam, LabelWaarde);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].VerwijderModelPlaatsingen(CodeFilter, LabelNaam, LabelWaarde);
            }

            foreach (IDhGeModelDefinitie mdef in this.ModelDefinities)
            {
                mdef.Elementen.VerwijderModelPlaatsingen(CodeFilter, LabelNaam, LabelWaarde);
            }
        }

        /// <summary>
        /// Geeft de geometrie als DhGeGeometrie terug
        /// </summary>
        /// <returns>dit object zelf</returns>
        public override DhGeGeometrie NaarDhg()
        {
            // Returns the same instance, not a copy.
            return this;
        }

        /// <summary>
        /// Gaat alle elementen met materiaal MateriaalId langs en maakt nieuwe afbeeldstijldefinities
        /// gestempeld met de gegeven stempel. Modeldefinities die daardoor veranderen krijgen een nieuwe code.
        /// </summary>
        /// <param name="MateriaalId">Het id waarmee gestempeld moet worden</param>
        /// <param name="BasisDefinitie">De definitie die als basis dient, of null om de oude definities te gebruiken</param>
        /// <param name="Stempel">de inhoud waarmee gestempeld moet worden</param>
        public void StempelMateriaal(Guid MateriaalId, DhGeAfbeeldstijlDefinitie BasisDefinitie, DhGeAfbeeldStempel3D Stempel)
        {
            // Verzamel alle elementen en stijldefinities met het gegeven materiaal
            List<DhGeElement> Kinderen = new List<DhGeElement>();
            DhBasisGuidLijst OudeDefinities = new DhBasisGuidLijst();

            // Gathers, from all models, sections and model definitions, the elements carrying the
            // material together with the ids of the display definitions they use.
            m3D.GeefElementenEnStijlDefsVanMateriaal(MateriaalId, Kinderen, OudeDefinities);
            m2D5.GeefElementenEnStijlDefsVanMateriaal(MateriaalId, Kinderen, OudeDefinities);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].GeefElementenEnStijlDefsVanMateriaal(MateriaalId, Kinderen, OudeDefinities);
            }

            foreach (IDhGeModelDefinitie mdef in ModelDefinities)
            {
                mdef.Elementen.GeefElementenEnStijlDefsVanMateriaal(MateriaalId, Kinderen, OudeDefinities);
            }

            bool TekenContainerWijzigen = false;
            Dictionary<Guid, Guid> Mappings = new Dictionary<Guid, Guid>();

            // Each old definition gives one candidate. With a BasisDefinitie every candidate
            // starts from a copy of it; otherwise from the old definition itself. A stored
            // definition that is not a DhGeAfbeeldstijlDefinitie gives null as the source.
            for (int i = 0; i < OudeDefinities.Count; i++)
            {
                DhGeAfbeeldstijlDefinitie Source = BasisDefinitie;
                if (BasisDefinitie == null)
                    Source = mAfbeeldDefinities[OudeDefinities[i]] as DhGeAfbeeldstijlDefinitie;
                DhGeAfbeeldstijlDefinitie NieuweDef = new DhGeAfbeeldstijlDefinitie(Source);
                // Only a candidate whose Stempel call returns true is kept, added to the display
                // definitions and recorded as a replacement. An id that appears twice in
                // OudeDefinities and is stamped twice makes Dictionary.Add throw
                // ArgumentException.
                if (NieuweDef.Stempel(Stempel))
                {
                    TekenContainerWijzigen = true;
                    mAfbeeldDefinities.Add(NieuweDef);

                    Mappings.Add(OudeDefinities[i], NieuweDef.ObjectId);
                }
            }
            if (TekenContainerWijzigen)
            {
                // Na het vervangen van de stijldefinities verwijzen de gewijzigde modeldefinities naar nieuwe definities
                // en moeten hun codes veranderd worden
                Dictionary<string, List<string>> WordtGebruikt = new Dictionary<string, List<string>>();
                List<string> TeVeranderenCodes = new List<string>();
                // The old ids are swapped for the new ones everywhere. Model definitions that
                // change are listed in TeVeranderenCodes, and WordtGebruikt is passed along to be
                // filled with usage data.
                VervangStijlObjectIds(MateriaalId, Mappings, TeVeranderenCodes, WordtGebruikt);
                for (int i = 0; i < Kinderen.Count; i++)
                {
                    // The collected elements stop overriding their material.
                    Kinderen[i].MateriaalOverschrijven = false;
                }
                // Stel de lijst op van codes waar naar vervangen wordt
                List<string> TeVersierenCodes = Stempel.BepaalCodes(MateriaalId);
                Dictionary<string, string> Vertaler = new Dictionary<string, string>();
                // Only codes that VervangParameterCodes actually changes go into Vertaler at this
                // point.
                for (int i = 0; i < TeVeranderenCodes.Count; i++)
                {
                    string DoelVersie = DhGeModelPlaatsing.VervangParameterCodes(
                        TeVeranderenCodes[i],
                        TeVersierenCodes);
                    if (DoelVersie != TeVeranderenCodes[i])
                    {
                        // Deze code is veranderd
                        Vertaler.Add(TeVeranderenCodes[i], DoelVersie);
                    }
                }
                // Ook de modeldefinities die de veranderde definities gebruiken krijgen een nieuwe code
                for (int i = 0; i < TeVeranderenCodes.Count; i++)
                {
                    // The for loop reads Count on every pass, so codes appended inside it are
                    // processed as well. Renaming therefore climbs the chain of users: if A
                    // changed and WordtGebruikt lists B under A and C under B, both B and C get
                    // new codes. Each code enters Vertaler at most once, which keeps the loop
                    // finite.
                    List<string> TeVerwisselenKinderen;
                    if (WordtGebruikt.TryGetValue(TeVeranderenCodes[i], out TeVerwisselenKinderen))
                    {
                        for (int j = 0; j < TeVerwisselenKinderen.Count; j++)
                        {
                            if (!Vertaler.ContainsKey(TeVerwisselenKinderen[j]))
                            {
                                // Nieuw gevonden, dus ook toevoegen zodat de gebruikers ervan ook verwerkt worden
                                TeVeranderenCodes.Add(TeVerwisselenKinderen[j]);
                                // Users are added to Vertaler even when their code comes back
                                // unchanged, in which case the rename keeps the same code.
                                string DoelVersie = DhGeModelPlaatsing.VervangParameterCodes(
                                    TeVerwisselenKinderen[j],
                                    TeVersierenCodes);
                                Vertaler.Add(TeVerwisselenKinderen[j], DoelVersie);
                            }
                        }
                    }
                }
                // All collected renames are applied at once, to definitions and placements.
                HernoemModelDefinities(Vertaler);
            }
        }

        public string Toon(string BestandsNaam = "geometrie")
        {
            // ".dhg" is removed wherever it occurs in the name and then appended once, so
            // "plan.dhg" stays "plan.dhg" and "a.dhg.x" becomes "a.x.dhg". The file goes into the
            // temp folder and is written from a copy of this container.
            string Pad = System.IO.Path.Combine(System.IO.Path.GetTempPath(), BestandsNaam.Replace(".dhg", "") + ".dhg");
            (this.Copy() as DhGeGeometrie).NaarDhg(Pad, true);
            // The written file path is passed to Process.Start, and the same path is returned.
            System.Diagnostics.Process.Start(Pad);
            return Pad;
        }

        #endregion

        // Verwijder de pennen uit mAfbeeldDefinities
        private void VerwijderPennen()
        {
            // Every display definition that is a DhGePen is removed. Ids are collected first and
            // removed after the enumeration.
            DhBasisGuidLijst Verwijderen = new DhBasisGuidLijst();

            foreach (DhGeDefinitie def in mAfbeeldDefinities)
            {
                if (def is DhGePen)
                {
                    Verwijderen.Add(def.ObjectId);
                }
            }
            for (int i = 0; i < Verwijderen.Count; i++)
            {
                mAfbeeldDefinities.Remove(Verwijderen[i]);
            }
        }

        /// <summary>
        /// Checks only the top-level elements of the given list. The match uses string ==, so it is
        /// exact and case-sensitive; the count of changed placements is returned.
        /// </summary>
        private int VervangModelDefinitieCode(DhGeElementen Elementen, string OudeCode, string NieuweCode)
        {
            int KeerVervangen = 0;
            for (int j = 0; j < Elementen.Count; j++)
            {
                if (Elementen[j] is DhGeModelPlaatsing)
                {
                    if ((Elementen[j] as DhGeModelPlaatsing).Code == OudeCode)
                    {
                        (Elementen[j] as DhGeModelPlaatsing).Code = NieuweCode;
                        KeerVervangen++;
                    }
                }
            }
            return KeerVervangen;
        }

        private void VervangModelDefinitieCode(DhGeElementen Elementen, Dictionary<string, string> CodeVertaalTabel)
        {
            for (int j = 0; j < Elementen.Count; j++)
            {
                if (Elementen[j] is DhGeModelPlaatsing)
                {
                    DhGeModelPlaatsing mp = Elementen[j] as DhGeModelPlaatsing;
                    string NieuweCode;
                    // A placement whose code is not a key in the table keeps its code. Each
                    // placement is looked up once.
                    if (CodeVertaalTabel.TryGetValue(mp.Code, out NieuweCode))
                    {
                        mp.Code = NieuweCode;
                    }
                }
            }
        }
        
        private DhResultaat ParametriseerGeometrie(DhGeGeometrie Definitie)
        {
            // One DhResultaat is shared by all calls and checked after each. On failure the method
            // returns at once; models already replaced stay, and the sections may be left partly
            // rebuilt.
            DhResultaat Res = new DhResultaat();
            m2D5 = Definitie.Model2D5.Parametriseer(mParameters, Res);
            if (!Res.Resultaat)
            {
                return Res;
            }
            m2D5.Parent = this;
            m3D = Definitie.Model3D.Parametriseer(mParameters, Res);
            if (!Res.Resultaat)
            {
                return Res;
            }
            m3D.Parent = this;
            // The old sections are discarded and rebuilt from the template's sections. A template
            // section that yields null is skipped without causing a failure.
            m2DSnedes.Clear();
            for (int i = 0; i < Definitie.Snedes.Count; i++)
            {
                DhGe2DModel Def = Definitie.Snedes[i].Parametriseer(mParameters, Res);
                if (!Res.Resultaat)
                {
                    return Res;
                }
                if (Def != null)
                {
                    m2DSnedes.Add(Def);
                }
            }
            return Res;
        }

        private DhResultaat ParametriseerMateriaal()
        {
            // Eerst worden de afbeeldstijldefinities gestempeld met de Stempel3D uit de materiaalparameters
            for (int i = 0; i < mParameters.Count; i++)
            {
                // Each material parameter whose definition has a non-empty Stempel3D is stamped.
                // The stamp is removed from the definition before use, so the condition no longer
                // holds for it if it is checked again.
                DhGeParameter par = Parameters[i];
                if (par.WaardeType == eItemWaardeType.DhAfbeeldStijl)
                {
                    DhGeAfbeeldstijlDefinitie AfbDef = par.Waarde as DhGeAfbeeldstijlDefinitie;
                    if (AfbDef != null && AfbDef.Stempel3D != null && !AfbDef.Stempel3D.IsLeeg)
                    {
                        DhGeAfbeeldStempel3D Stempel = AfbDef.Stempel3D;
                        AfbDef.Stempel3D = null;
                        int IdStart = par.Naam.LastIndexOf("(");
                        int IdEinde = par.Naam.LastIndexOf(")");
                        Guid MateriaalId;
                        string IdTekst = par.Naam.Substring(IdStart + 1, IdEinde - IdStart - 1);
                        // The material id is the text between the last "(" and the last ")" of the
                        // parameter name. A name whose text is not a GUID is skipped without an
                        // error.
                        if (Guid.TryParse(IdTekst, out MateriaalId))
                        {
                            // Een lege definitie wordt niet als basis gebruikt
                            DhGeAfbeeldstijlDefinitie Definitie = AfbDef;
                            // An empty definition is passed as null, so StempelMateriaal copies
                            // the old definitions instead.
                            if (AfbDef.IsLeeg)
                            {
                                Definitie = null;
                            }
                            StempelMateriaal(MateriaalId, Definitie, Stempel);
                        }
                    }
                }
            }
            DhResultaat Res = new DhResultaat();
            // 1. Maak het Id van het materiaal
            Guid Id = Guid.Empty;
            // An absent MateriaalId parameter, or one with a null or empty value, leaves Id as
            // Guid.Empty. A non-string parameter, or text that is not a GUID, ends the call with
            // Resultaat false.
            DhGeParameter Par = mParameters[DhGeParameter.MateriaalIdParameterNaam];
            if (Par != null)
            {
                if (Par.WaardeType != eItemWaardeType.DhString)
                {
                    Res.Resultaat = false;
                    Res.Melding = "Parameter " + DhGeParameter.MateriaalIdParameterNaam + " moet een tekst zijn";
                    return Res;
                }
                else
                {
                    if (Par.Waarde != null)
                    {
                        string Tekst = (string)Par.Waarde;
                        if (Tekst != "")
                        {
                            if (!Guid.TryParse(Tekst, out Id))
                            {
                                Res.Resultaat = false;
                                Res.Melding = "Parameter " + DhGeParameter.MateriaalIdParameterNaam + " moet een GUID representeren";
                                return Res;
                            }
                        }
                    }
                }
            }
            // 2. Maak de korte code van het materiaal (wordt gebruikt voor Codering)
            Par = mParameters[DhGeParameter.MateriaalCodeParameterNaam];
            // The material code must be text of two or three characters; any other length fails.
            // An absent parameter or an empty value skips the renaming entirely.
            if (Par != null)
            {
                if (Par.WaardeType != eItemWaardeType.DhString)
                {
                    Res.Resultaat = false;
                    Res.Melding = "Parameter " + DhGeParameter.MateriaalCodeParameterNaam + " moet een tekst zijn";
                    return Res;
                }
                else
                {
                    if (Par.Waarde != null)
                    {
                        string Tekst = (string)Par.Waarde;
                        if (Tekst != "")
                        {
                            if (Tekst.Length != 2 && Tekst.Length != 3)
                            {
                                Res.Resultaat = false;
                                Res.Melding = "Parameter " + DhGeParameter.MateriaalCodeParameterNaam + " moet twee of drie karakters hebben";
                                return Res;
                            }
                            List<IDhGeModelDefinitie> ModelDefMetMateriaal = new List<IDhGeModelDefinitie>();
                            // Zoek de modeldefinities met een code die met "0--" begint
                            // en een element zonder eigen materiaal bevat
                            foreach (IDhGeModelDefinitie def in mModelDefinities)
                            {
                                int j = 0;
                                bool Gevonden = false;
                                // A model definition qualifies when its code starts with "0--" and
                                // at least one element that can use a display definition has an
                                // empty material id, or has ZonderMateriaalId with
                                // MateriaalOverschrijven set. The inner loop stops at the first
                                // such element.
                                if (def.Code.Length >= 3 && def.Code.Substring(0, 3) == "0--")
                                {
                                    for (; j < def.Elementen.Count && !Gevonden; j++)
                                    {
                                        DhGeElement Elem = def.Elementen[j];
                                        if (Elem.KanAfbeeldstijlDefinitieGebruiken)
                                        {
                                            if (Elem.MateriaalId.Id == Guid.Empty)
                                            {
                                                Gevonden = true;
                                            }
                                            else if (Elem.MateriaalId.Id == DhGeElement.ZonderMateriaalId.Id
                                                && Elem.MateriaalOverschrijven)
                                            {
                                                Gevonden = true;
                                            }
                                        }
                                    }
                                    if (Gevonden)
                                    {
                                        ModelDefMetMateriaal.Add(def);
                                    }
                                }
                            }
                            // Qualifying definitions are renamed after the enumeration, because
                            // HernoemModelDefinitie removes definitions from the collection and
                            // adds them back.
                            for (int i = 0; i < ModelDefMetMateriaal.Count; i++)
                            {
                                // Vervang het begin van de code door de materiaalcode
                                IDhGeModelDefinitie ModDef = ModelDefMetMateriaal[i];
                                // The code overwrites the end of the "0--" prefix. For example,
                                // "0--ABC" with "XY" gives idx 1 and "0XYABC"; with "XYZ" it gives
                                // idx 0 and "XYZABC".
                                int idx = 3 - Tekst.Length;
                                string NieuweCode = ModDef.Code.Remove(idx, Tekst.Length);
                                NieuweCode = NieuweCode.Insert(idx, Tekst);
                                // Every occurrence of the Guid.Empty text followed by a colon is
                                // replaced by the Id text and a colon. When Id is empty this
                                // leaves the code unchanged.
                                NieuweCode = NieuweCode.Replace(Guid.Empty.ToString() + ":", Id.ToString() + ":");
                                HernoemModelDefinitie(ModDef.Code, NieuweCode);
                            }
                        }
                    }
                }
            }
            // A parsed material id is then applied to every part through ZetNietLeegMateriaal.
            if (Id != Guid.Empty)
            {
                DhGeObjectId MatId = new DhGeObjectId(Id);
                ZetNietLeegMateriaal(MatId);
            }
            return Res;
        }

        private DhResultaat ParametriseerTekst()
        {
            DhResultaat Res = new DhResultaat();
            // Only string parameters with a non-empty value take part, except the two material
            // parameters, which the material step handles.
            for (int i = 0; i < mParameters.Count; i++)
            {
                DhGeParameter Par = Parameters[i];
                if (Par.WaardeType == eItemWaardeType.DhString
                    && Par.Naam != DhGeParameter.MateriaalCodeParameterNaam
                    && Par.Naam != DhGeParameter.MateriaalIdParameterNaam)
                {
                    if (Par.Waarde != null)
                    {
                        string DoelWaarde = (string)Par.Waarde;
                        if (DoelWaarde != "")
                        {
                            foreach (IDhGeModelDefinitie def in mModelDefinities)
                            {
                                // Zoek de parameter in de geometrie
                                string BronWaarde = def.Elementen.ZoekTekstParameter(Par.Naam);
                                // A model definition that reports a source value for this
                                // parameter name has the text of its placements changed from that
                                // value to the parameter's value, wherever those placements are
                                // found.
                                if (BronWaarde != "")
                                {
                                    ZetModelPlaatsingTekstWaarde(def.Code, BronWaarde, DoelWaarde);
                                }
                            }
                        }
                    }
                }
            }
            return Res;
        }

        private void ZetModelPlaatsingTekstWaarde(string ModelDefCode, string BronWaarde, string DoelWaarde)
        {
            // Placements with the given definition code are updated in both models, every section
            // and every model definition.
            m2D5.ZetModelPlaatsingTekstWaarde(ModelDefCode, BronWaarde, DoelWaarde);
            m3D.ZetModelPlaatsingTekstWaarde(ModelDefCode, BronWaarde, DoelWaarde);
            for (int i = 0; i < m2DSnedes.Count; i++)
            {
                m2DSnedes[i].ZetModelPlaatsingTekstWaarde(ModelDefCode, BronWaarde, DoelWaarde);
            }
            foreach (IDhGeModelDefinitie def in mModelDefinities)
            {
                def.Elementen.ZetModelPlaatsingTekstWaarde(ModelDefCode, BronWaarde, DoelWaarde);
            }
        }

    }
}
