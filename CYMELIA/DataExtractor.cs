/*
 * Gathers data from the shared model for output: company details and logos, specification and
 * price items, HTML price tables built with a compiled XSLT, referenced files, geometry checks,
 * and 2D/3D bitmaps or viewer contents. Initieer stores the model unless a non-strict factory was
 * set earlier through ZetModelFactory, and the Model property then resolves every read through
 * that factory or the stored model. Sluit drops the stored model, releases the calling thread's
 * mappers and allows a new Initieer. Bepaal2DModel and Bepaal3DModel keep one mapper per thread
 * and reuse it across calls until Opruimen or Sluit disposes it. Many lookups catch their own
 * exceptions, report through Trace.Fail or the log, and return null or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Drawing;
using Common.Logging;
using DhGeometrie;
using DhObject;
using DorviNo;
using DhDbData;
using LorsaLin;
using DhGebouwModel;
using DhDocument;
using Dh2DMapper;
using BelvoRia;
using Dh3DMapper;
using FenleRex;
using FenteNia;
using TorleVel;
using DhCufDef;
using BelroRia;
using DhAppDhInfoLos;
using System.Drawing.Drawing2D;

namespace CYMELIA
{
    /// <summary>
    /// Bevat functies om gegevens uit het datamodel op te halen
    /// </summary>
    public static class DataExtractor
    {
        #region constanten

        /// <summary>
        /// Name added to the geometry name list by BepaalGeometrieNamen when the geometry's
        /// Model2D5 holds elements; it sits alongside the section names read from the snedes.
        /// </summary>
        private const string c3DModelnaam = "3D model";
        /// <summary>
        /// Marker that VervangBedrijfscode replaces, wherever it appears in a CadCode, with the
        /// company's own CadCode_Naam value.
        /// </summary>
        private const string cBedrijfscodeWildcard = "©©";
        private const string cVrijTekenenEigNaam = "geometrie vrij tekenen";
        /// <summary>
        /// File name looked up in the Buro-level data folder by BepaalLocalDataversie; when the
        /// file is absent the data version is null.
        /// </summary>
        private const string cLocalVersionFile = "Versie.dat";
        #endregion

        #region private deelnemers

        /// <summary>
        /// Set only through ZetModelFactory before initialisation; when present, the Model getter
        /// calls it on every read instead of simply returning the stored model.
        /// </summary>
        private static Func<DhModel> mModelFactory;
        /// <summary>
        /// With strict true a null from the factory is returned as is; with false the getter falls
        /// back to mModelStatic, and Initieer then refuses an explicit model.
        /// </summary>
        private static bool mModelFactoryStrict;

        /// <summary>
        /// Model passed to Initieer when no non-strict factory is set; Sluit clears it again.
        /// </summary>
        private static DhModel mModelStatic;

        /// <summary>
        /// Each thread gets its own 2D mapper, created lazily by Bepaal2DModel and reused by later
        /// calls on that thread until Opruimen or Sluit on the same thread disposes it.
        /// </summary>
        [ThreadStatic]
        private static Dh2DMapper.Dh2DMapper mMapper2D;

        /// <summary>
        /// Each thread gets its own 3D mapper, created lazily by the bitmap overload of
        /// Bepaal3DModel and reused by later calls on that thread until Opruimen or Sluit on the
        /// same thread disposes it.
        /// </summary>
        [ThreadStatic]
        private static Dh3DMapper.Dh3DMapper mMapper3D;

        /// <summary>
        /// Guards the life cycle: Initieer returns at once while it is set, Sluit returns at once
        /// while it is clear, and ZetModelFactory throws while it is set.
        /// </summary>
        private static bool mIsGeinitialiseerd;

        /// <summary>
        /// Instance built on the first call to GeefLocatieMetingInstantie and returned from then
        /// on; it is static, so all threads share it, and Sluit does not reset it.
        /// </summary>
        private static DhInstantie mLocatieAanduiding;

        // het transform object is thread-safe
        private static XslCompiledTransform ms_CachedTransform = null;

        #endregion

        #region publieke deelnemers

        /// <summary>
        /// Geeft het projectmagazijn
        /// </summary>
        /// <remarks>Als er een model-factory is gezet, wordt het model per aanroep via die factory opgevraagd; anders wordt het bij Initieer opgegeven model teruggegeven.</remarks>
        public static DhModel Model
        {
            get
            {
                if (mModelFactory != null)
                {
                    DhModel model = mModelFactory();
                    // Example: a non-strict factory that returns null for this thread makes the
                    // getter return mModelStatic, whereas the null of a strict factory is passed
                    // straight to the caller.
                    if (model != null || mModelFactoryStrict)
                    {
                        return model;
                    }
                }
                return mModelStatic;
            }
        }

        /// <summary>
        /// Initieert de dataextractor
        /// </summary>
        public static void Initieer(DhModel Model)
        {
            // A second call while initialised is ignored, even with a different model, so Sluit
            // has to run first before another model can be stored.
            if (mIsGeinitialiseerd)
                return;

            // opstarten van de dataextractor
            try
            {
                // A non-strict factory means the model comes from the factory, so passing one here
                // is rejected; with a strict factory or none at all the model must be given and is
                // stored.
                if (mModelFactory != null && !mModelFactoryStrict)
                {
                    if (Model != null)
                    {
                        throw new CYMELIA.CYMELIAArgumentNullException("Model aangeleverd terwijl mode per thread is.");
                    }
                }
                else
                {
                    if (Model == null)
                    {
                        throw new CYMELIA.CYMELIAArgumentNullException("Geen model aangeleverd.");
                    }
                    mModelStatic = Model;
                }
                mIsGeinitialiseerd = true;
            }
            catch (Exception exc)
            {
                // Every failure, including the argument checks above, reaches the caller wrapped
                // in a CYMELIAException. The flag stays false, so a later call can retry.
                throw new CYMELIA.CYMELIAException("Dataextractor kon niet ge\xEFnitieerd worden.", exc);
            }
        }

        /// <summary>
        /// Zet de factory waarmee het model per aanroep wordt opgevraagd; dit kan alleen vóór de initialisatie.
        /// </summary>
        public static void ZetModelFactory(Func<DhModel> factory, bool strict)
        {
            // The factory mode is fixed once Initieer has run; after Sluit clears the flag it may
            // be changed again, and passing null removes the factory so the getter returns the
            // stored model.
            if (mIsGeinitialiseerd)
            {
                throw new InvalidOperationException("ZetProjectMagazijnThreadStatic is niet meer te zetten na initialisatie.");
            }
            mModelFactory = factory;
            mModelFactoryStrict = strict;
        }

        /// <summary>
        /// Sluit de dataextractor
        /// </summary>
        public static void Sluit()
        {
            if (!mIsGeinitialiseerd)
                return;

            try
            {
                // Only the stored model is dropped here; a factory set through ZetModelFactory
                // stays in place for the next Initieer.
                mModelStatic = null;

                // The mapper fields are thread-static, so only the mappers of the thread that
                // calls Sluit are disposed here; mappers created on other threads stay alive.
                if (mMapper2D != null)
                {
                    mMapper2D.Dispose();
                    mMapper2D = null;
                }

                if (mMapper3D != null)
                {
                    mMapper3D.Dispose();
                    mMapper3D = null;
                }
            }
            catch (Exception exc)
            {
                throw new CYMELIAException("Dataextractor kon niet afgesloten worden.", exc);
            }
            finally
            {
                // Cleared in finally so that even a failed dispose leaves the extractor ready for
                // a new Initieer.
                mIsGeinitialiseerd = false;
            }
        }
        
        /// <summary>
        /// Leest de huidige lokale versie van de data-eigenschappen van een Datafolder in en geeft de versie terug
        /// </summary>
        /// <param name="Versietekst">De uitgelezen versie als tekst</param>
        /// <returns>Een System.Version die de uitgelezen versie weergeeft, maar null als het versiebestand niet leesbaar is</returns>
        public static Version GeefDataVersie(out string Versietekst)
        {
            // The date is computed by the shared helper but discarded; this overload only hands
            // back the version and its text.
            DateTime lDatumDataVersie;
            return BepaalLocalDataversie(out Versietekst, out lDatumDataVersie);
        }
        /// <summary>
        /// Leest de huidige lokale versie van de data-eigenschappen van een Datafolder in en geeft de versie terug
        /// </summary>
        /// <param name="Versietekst">De uitgelezen versie als tekst</param>
        /// <param name="DatumVersie">De datum waarop deze versie is gemaakt</param>
        /// <returns>Een System.Version die de uitgelezen versie weergeeft, maar null als het versiebestand niet leesbaar is</returns>
        public static Version GeefDataVersie(out string Versietekst, out DateTime DatumVersie)
        {
            return BepaalLocalDataversie(out Versietekst, out DatumVersie);
        }

        public static bool ItemHeeftWaarde(DhItem geomItm, bool WaardeOpvragenBijStatusBepaling)
        {
            // With the flag set the item's Waarde is read and tested for null; otherwise the
            // answer comes from the item's WaardeStatus through DhWaarde.MoetBerekend, without
            // reading Waarde.
            if (WaardeOpvragenBijStatusBepaling)
                return geomItm.Waarde != null;
            else
                return DhWaarde.MoetBerekend(geomItm.WaardeStatus);
        }
        #endregion
        #region privatedeelnemers
        ///----------------------------------------------------------------
        /// <summary>
        /// Leest de geldige en bruikbare versie van de data-eigenschappen in en geeft de versie terug
        /// </summary>
        /// <param name="Versietekst">De uitgelezen versie als tekst</param>
        /// <param name="DatumDataVersie">De datum van de versie, als die in de versietekst staat</param>
        /// <returns>De versie in de vorm "major.minor", of null als het versiebestand ontbreekt of niet leesbaar is.</returns>
        private static Version BepaalLocalDataversie(out string Versietekst, out DateTime DatumDataVersie)
        {
            // Both outputs get their defaults first, so every early return and both catch blocks
            // leave them defined: a missing file gives null text and DateTime.MinValue.
            Versietekst = null;
            DatumDataVersie = DateTime.MinValue;
            try
            {
                // The version file sits in the Buro-level data folder that DhConfiguratie reports.
                string lLocalVersionPath = Path.Combine(DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro), cLocalVersionFile);
                if (!File.Exists(lLocalVersionPath))
                    return null;
                    
                Versietekst = File.ReadAllText(lLocalVersionPath);
                try
                {
                    Version Versie = null;
                    // Only the first two dot-separated parts are used; a single part such as "5"
                    // yields a null version while the text stays as read from the file.
                    string[] VersieWaarden = Versietekst.Split('.');
                    int GetalA;
                    // A first part that is not an integer also leaves the version null and the
                    // text unchanged.
                    if (VersieWaarden.GetLength(0) > 0 && 
                        int.TryParse(VersieWaarden[0], out GetalA))
                        if (VersieWaarden.GetLength(0) > 1)
                            {
                                int GetalB;
                                if (int.TryParse(VersieWaarden[1], out GetalB))
                                {
                                    Versie = new Version(GetalA, GetalB);
                                    // The formatted version must match the start of the file text:
                                    // for "3.7" both give "3.7", but "03.7" formats as "3.7"
                                    // against "03.", so the text is set to null while the version
                                    // is still returned. Characters after the compared prefix,
                                    // such as a trailing line break, do not matter.
                                    if (Versie.ToString(2) !=
                                        Versietekst.Substring(0, Versie.ToString().Count()))
                                        Versietekst = null;
                                }
                                else
                                {   // is het versie-formaat in de vorm "2013.201303161930", dan kan het tweede element als datum/tijd worden begrepen
                                    // A second part that does not parse as an int, for instance a
                                    // twelve-digit timestamp too large for int, lands here: the
                                    // version becomes major.0 and the part is tried as a date.
                                    // With a date the text shows the major number and the
                                    // formatted date; otherwise it is rebuilt as major.part.
                                    Versie = new Version(GetalA, 0);
                                    DatumDataVersie = GeefDatumDataversie(VersieWaarden[1]);
                                    if (DatumDataVersie != DateTime.MinValue)
                                        Versietekst = string.Format("{0} ({1})", GetalA, DatumDataVersie);
                                    else
                                        Versietekst = string.Format("{0}.{1}", GetalA, VersieWaarden[1]);
                                }
                            }
                    // Any exception while parsing, including one thrown while building an
                    // out-of-range date, ends in the catch below and yields null.
                    return Versie;
                }
                catch (Exception) { return null; }
            }
            catch (Exception) { return null; }
        }

        /// <summary>1353 Een versiestring interpreteren als een DateTime-object, waarbij het formaat 201303180823</summary>
        public static DateTime GeefDatumDataversie (string datumVersieString)
        {
            // DateTime.MinValue is the "no date" result that BepaalLocalDataversie compares
            // against.
            DateTime resultaat = DateTime.MinValue;
            
            // A full version string is accepted as well: for "A.B" only B is parsed, so both the
            // raw timestamp and the whole version text can be passed.
            string[] VersieWaarden = datumVersieString.Split('.');
            if (VersieWaarden.GetLength(0) > 1)
                datumVersieString = VersieWaarden[1];

            int Jr, Mnd, Dg, Uu, nn;
            // Exactly twelve characters are required, read as four digits for the year and two
            // each for month, day, hour and minute, with seconds zero. A trailing line break makes
            // the length 13 and gives MinValue. Digits out of range, such as month 13, make the
            // DateTime constructor throw to the caller.
            if (datumVersieString.Length == 12 && 
                int.TryParse(datumVersieString.Substring(0, 4), out Jr) && 
                int.TryParse(datumVersieString.Substring(4, 2), out Mnd) && 
                int.TryParse(datumVersieString.Substring(6, 2), out Dg) && 
                int.TryParse(datumVersieString.Substring(8, 2), out Uu) && 
                int.TryParse(datumVersieString.Substring(10, 2), out nn))
                resultaat = new DateTime(Jr, Mnd, Dg, Uu, nn, 0);
            
            return resultaat;
        }
        
        private static XslCompiledTransform GeefCUFTransform()
        {
            // The stylesheet text from the resources is compiled on first use and kept in the
            // static field, so later calls on any thread reuse the compiled transform.
            if (ms_CachedTransform == null)
            {
                XmlReader reader = XmlReader.Create(new StringReader(CYMELIA.Properties.Resources.CUFTransform_xslt));

                XslCompiledTransform transform = new XslCompiledTransform();
                transform.Load(reader);
                ms_CachedTransform = transform;
            }

            return ms_CachedTransform;
        }

        /// <summary>
        /// Zoekt in de hierarchie van een product naar instanties met een bouwfysica item en geeft die items terug
        /// </summary>
        /// <param name="Inst">De instantie van waaruit moet worden opgezocht</param>
        /// <returns>De gevonden bouwfysica items, een lege lijst als er geen zijn gevonden</returns>
        internal static List<DhItemEigenschap> BepaalBouwfysicaItems(DhInstantie Inst)
        {
            // Items are collected depth first: the instance's own bouwfysica_bold item, then, for
            // each composition relation in order, the items of the related instance and of
            // everything below it.
            List<DhItemEigenschap> Items = new List<DhItemEigenschap>();
            //kijk of deze instantie het eigen bouwfysica item bevat.
            DhItemEigenschap BouwfItem = Inst.Items["bouwfysica_bold"] as DhItemEigenschap;
            if (BouwfItem != null)
                Items.Add(BouwfItem);

            //ga naar deelobjecten van deze instantie en bepaal of die items bevatten...
            DhItemLijst OpbouwItmLijst = Inst.GeefOpbouwItems();
            // The object type of the instance's class decides which composition items count as
            // special relations and are skipped.
            DhDbObjectType lObjectType = AldeRenDictionary.ObjectType(Inst.Klasse);

            foreach (DhItemOpbouw objItem in OpbouwItmLijst)
            {
                // speciale instantierelaties overslaan
                if (objItem.IsSpecialeInstantieRelatie(lObjectType))
                    continue;

                if (objItem != null && objItem.Relatie != null)
                    for (int j = 0; j < objItem.Relatie.Count; j++)
                    {
                        // Guids that are not in the model, and objects that are not instances, are
                        // passed over silently. No visited set is kept, so an instance reached
                        // through two relations contributes its items twice.
                        Guid InstGuid = objItem.Relatie[j];
                        if (Inst.Model.Objecten.Contains(InstGuid))
                        {
                            DhInstantie CheckInst = Inst.Model[InstGuid] as DhInstantie;
                            if (CheckInst != null)
                            {
                                List<DhItemEigenschap> BouwfysicaItems = BepaalBouwfysicaItems(CheckInst);
                                Items.AddRange(BouwfysicaItems);
                            }
                        }
                    }
            }

            return Items;
        }

        #endregion

        #region bedrijfsgegevens

        /// <summary>
        /// Geeft het bedrijf van een instantie
        /// </summary>
        /// <param name="Inst">De instantie waarvan het bedrijf wordt gezocht</param>
        /// <returns>Het bedrijf, null als er geen bedrijf is gevonden</returns>
        public static BedrInfo BepaalBedrijf(DhInstantie Inst)
        {
            BedrInfo bedrijf = null;
            if (Inst != null)
            {
                // The first company listed on the instance wins; only when it lists none is a
                // company reference on the instance itself tried. A guid that BedrBijBOID does not
                // map to a BedrInfo gives null.
                DhBasisGuidLijst bedrijven = Inst.GeefBedrijven();
                if (bedrijven.Count > 0)
                    bedrijf = BedrInfo.BedrBijBOID[bedrijven[0]] as BedrInfo;
                else if (InstantieManager.IsBedrijfverwijzing(Inst))
                    bedrijf = InstantieManager.GeefBedrijfverwijzing(Inst);
            }
            return bedrijf;
        }

        /// <summary>
        /// Geeft het bedrijf van het bouwobject met de opgegeven id
        /// </summary>
        public static BedrInfo BepaalBedrijf(Guid BOID)
        {
            // An empty id returns null before any model lookup.
            if (BOID == Guid.Empty)
                return null;

            BedrInfo bedrijf = null;
            DhBasisGuidLijst bedrijven = new DhBasisGuidLijst();
            // Goes through the Model property, so in factory mode the lookup uses the model the
            // factory returns; an object that is not a DhBouwObject keeps the empty list and gives
            // null.
            DhBouwObject bo = Model.Objecten[BOID] as DhBouwObject;
            if (bo != null)
                bedrijven = bo.GeefBedrijven();
            if (bedrijven.Count > 0)
                bedrijf = BedrInfo.BedrBijBOID[bedrijven[0]] as BedrInfo;
            return bedrijf;
        }

        /// <summary>
        /// Geeft het bedrijf dat bij een deelobject hoort
        /// </summary>
        public static BedrInfo BepaalBedrijf(DhDeelObject deelObjectBedrijf)
        {
            BedrInfo bedrijf = null;
            if (deelObjectBedrijf != null)
            {
                // The companies are the objects of class Bedrijf that the current model links to
                // the part object; the first one is used.
                DhBasisGuidLijst bedrijven = Model.GeefObjecten(deelObjectBedrijf, DhDbKlasseEnum.Bedrijf);
                if (bedrijven.Count > 0)
                    bedrijf = BedrInfo.BedrBijBOID[bedrijven[0]] as BedrInfo;
            }
            return bedrijf;
        }

        /// <summary>
        /// Haalt de gegevens van een bedrijf op. Foto, logo, e-mail en de url's worden alleen gevuld als het bedrijf uitgebreid getoond wordt of dat wordt afgedwongen.
        /// </summary>
        public static void BepaalBedrijfsgegevens(DhBouwObject BedrBO, bool ForceerUitgebreid, out bool UitgebreidTonen, out string Naam, out string Profiel, out string Fotopad, out string Logopad, out string Bezoekadres, out string Bezoekpostcode, out string Bezoekplaats, out string Bezoekland, out string Postadres, out string Postpostcode, out string Postplaats, out string Postland, out string Telefoon, out string Fax, out string Email, out string WebsiteUrl, out string ProductselectiesysteemUrl, out string FacebookUrl, out string TwitterUrl, out string LinkedInUrl)
        {
            // All outputs start as null, so a null BedrBO returns an all-empty result instead of
            // throwing.
            UitgebreidTonen = false;
            Naam = null;
            Profiel = null;
            Fotopad = null;
            Logopad = null;
            Bezoekadres = null;
            Bezoekpostcode = null;
            Bezoekplaats = null;
            Bezoekland = null;
            Postadres = null;
            Postpostcode = null;
            Postplaats = null;
            Postland = null;
            Telefoon = null;
            Fax = null;
            Email = null;
            WebsiteUrl = null;
            ProductselectiesysteemUrl = null;
            FacebookUrl = null;
            TwitterUrl = null;
            LinkedInUrl = null;

            if (BedrBO == null)
                return;
            // Any other class is a caller error and is reported as an argument exception.
            if (BedrBO.Klasse != DhDbKlasseEnum.Bedrijf)
                throw new CYMELIAArgumentException("Argument is geen bedrijfinstantie.");

            Naam = BedrBO.Naam;

            // UitgebreidTonen reports only the stored flag, and only when it holds a bool;
            // ForceerUitgebreid widens what is filled without changing this output.
            DhItem Itm = BedrBO.Items["uitgebreid tonen"];
            if (Itm != null && Itm.Waarde is bool)
                UitgebreidTonen = (bool)Itm.Waarde;
            // Photo, logo, e-mail and the web links depend on this value; name, profile,
            // addresses, phone and fax are read in either case.
            bool toonUitgebreid = UitgebreidTonen | ForceerUitgebreid;

            // The profile is the body text of the first referenced HTML file, see BepaalBodytekst.
            Itm = BedrBO.Items["bedrijfsprofiel"];
            if (Itm != null)
                Profiel = BepaalBodytekst(Itm);

            if (toonUitgebreid)
            {
                Itm = BedrBO.Items["bedrijfsfoto"];
                if (Itm != null)
                {
                    DhExterneReferentieLijst fotoLijst = Itm.Waarde as DhExterneReferentieLijst;
                    if (fotoLijst != null && fotoLijst.Count > 0)
                    {
                        // Only the first reference is used, and its full path is kept only when
                        // the file exists, so a missing file leaves Fotopad null.
                        string pad = DhBestandsSysteem.GeefVolledigPad(fotoLijst[0].Document.BestandsNaam);
                        if (DhBestandsSysteem.BestandBestaat(pad))
                            Fotopad = pad;
                    }
                }

                Itm = BedrBO.Items["bedrijfslogo"];
                if (Itm != null)
                {
                    DhExterneReferentieLijst logoLijst = Itm.Waarde as DhExterneReferentieLijst;
                    if (logoLijst != null && logoLijst.Count > 0)
                    {
                        string pad = DhBestandsSysteem.GeefVolledigPad(logoLijst[0].Document.BestandsNaam);
                        if (DhBestandsSysteem.BestandBestaat(pad))
                            Logopad = pad;
                    }
                }
            }

            Itm = BedrBO.Items["bezoekadres"];
            if (Itm != null)
            {
                // Visit and postal address lines are trimmed; the other text fields are passed on
                // as stored, and a value that is not a string becomes null.
                Bezoekadres = Itm.Waarde as string;
                if (Bezoekadres != null)
                    Bezoekadres = Bezoekadres.Trim();
            }
            Itm = BedrBO.Items["bezoekpostcode"];
            if (Itm != null)
                Bezoekpostcode = Itm.Waarde as string;
            Itm = BedrBO.Items["bezoekplaats"];
            if (Itm != null)
                Bezoekplaats = Itm.Waarde as string;
            Itm = BedrBO.Items["bezoekland"];
            if (Itm != null)
                Bezoekland = Itm.Waarde as string;

            Itm = BedrBO.Items["postadres"];
            if (Itm != null)
            {
                Postadres = Itm.Waarde as string;
                if (Postadres != null)
                    Postadres = Postadres.Trim();
            }
            Itm = BedrBO.Items["postpostcode"];
            if (Itm != null)
                Postpostcode = Itm.Waarde as string;
            Itm = BedrBO.Items["postplaats"];
            if (Itm != null)
                Postplaats = Itm.Waarde as string;
            Itm = BedrBO.Items["postland"];
            if (Itm != null)
                Postland = Itm.Waarde as string;

            Itm = BedrBO.Items["telefoonbedrijf"];
            if (Itm != null)
                Telefoon = Itm.Waarde as string;
            Itm = BedrBO.Items["fax"];
            if (Itm != null)
                Fax = Itm.Waarde as string;

            if (toonUitgebreid)
            {
                Itm = BedrBO.Items["email"];
                if (Itm != null)
                    Email = Itm.Waarde as string;

                Itm = BedrBO.Items["URL"];
                if (Itm != null)
                {
                    WebsiteUrl = Itm.Waarde as string;
                    VerbeterUrlScheme(ref WebsiteUrl);
                }
                // The "brochure" item holds the product selection link; BepaalBIMserviceURL reads
                // the same item.
                Itm = BedrBO.Items["brochure"];
                if (Itm != null)
                {
                    ProductselectiesysteemUrl = Itm.Waarde as string;
                    VerbeterUrlScheme(ref ProductselectiesysteemUrl);
                }
                Itm = BedrBO.Items["FacebookURL"];
                if (Itm != null)
                {
                    FacebookUrl = Itm.Waarde as string;
                    VerbeterUrlScheme(ref FacebookUrl);
                }
                Itm = BedrBO.Items["TwitterURL"];
                if (Itm != null)
                {
                    TwitterUrl = Itm.Waarde as string;
                    VerbeterUrlScheme(ref TwitterUrl);
                }
                Itm = BedrBO.Items["LinkedInURL"];
                if (Itm != null)
                {
                    LinkedInUrl = Itm.Waarde as string;
                    VerbeterUrlScheme(ref LinkedInUrl);
                }
            }
        }

        /// <summary>
        /// Zet "http://" voor een url zonder scheme
        /// </summary>
        private static void VerbeterUrlScheme(ref string Url)
        {
            // Null, empty and blank values are left as they are; the test looks only at the start
            // of the text and is case-sensitive.
            if (!string.IsNullOrWhiteSpace(Url) && !Url.StartsWith("http://") && !Url.StartsWith("https://"))
                Url = "http://" + Url;
        }

        /// <summary>
        /// Geeft het pad van het bedrijfslogo, null als er geen logo-bestand is
        /// </summary>
        public static string BepaalBedrijfslogoPad(DhBouwObject BedrBO)
        {
            if (BedrBO == null)
                return null;
            if (BedrBO.Klasse != DhDbKlasseEnum.Bedrijf)
                throw new CYMELIAArgumentException("Argument is geen bedrijfinstantie.");

            string logoPad = null;
            // Same logo lookup as in BepaalBedrijfsgegevens, but without the extended-display
            // condition.
            DhItem Itm = BedrBO.Items["bedrijfslogo"];
            if (Itm != null)
            {
                DhExterneReferentieLijst logoLijst = Itm.Waarde as DhExterneReferentieLijst;
                if (logoLijst != null && logoLijst.Count > 0)
                {
                    string pad = DhBestandsSysteem.GeefVolledigPad(logoLijst[0].Document.BestandsNaam);
                    if (DhBestandsSysteem.BestandBestaat(pad))
                        logoPad = pad;
                }
            }
            return logoPad;
        }

        public static string BepaalBedrijfslogoPad(BedrInfo Bedr)
        {
            if (Bedr == null)
                return null;

            // An object at this BOID that is not a DhBouwObject reaches the other overload as
            // null, which returns null.
            return BepaalBedrijfslogoPad(Model[Bedr.BOID] as DhBouwObject);
        }

        public static string BepaalBIMserviceURL(BedrInfo Bedr)
        {
            if (Bedr == null)
                return null;

            // An object at this BOID that is not a DhBouwObject reaches the other overload as
            // null, which returns null.
            return BepaalBIMserviceURL(Model[Bedr.BOID] as DhBouwObject);
        }

        /// <summary>
        /// Geeft de url van de BIM-service van een bedrijf
        /// </summary>
        public static string BepaalBIMserviceURL(DhBouwObject BedrBO)
        {
            if (BedrBO == null)
                return null;
            if (BedrBO.Klasse != DhDbKlasseEnum.Bedrijf)
                throw new CYMELIAArgumentException("Argument is geen bedrijfinstantie.");

            string url = null;
            // Unlike BepaalBedrijfsgegevens, this returns the link whether or not the company is
            // shown extended.
            DhItem Itm = BedrBO.Items["brochure"];
            if (Itm != null)
            {
                url = Itm.Waarde as string;
                VerbeterUrlScheme(ref url);
            }
            return url;
        }

        #endregion

        #region Bestek

        /// <summary>
        /// Geeft de bestekpost of het bestek item dat de OSF waarden bevat.
        /// </summary>
        /// <param name="Inst">De instantie waar het item moet worden gezocht</param>
        /// <returns>Het bestekitem dat de OSF waarden bevat of null als het item niet is gevonden</returns>
        public static DhItem BepaalBestekItm(DhInstantie Inst, bool WaardeOpvragenBijStatusBepaling, out bool IsAbstract)
        {
            try
            {
                DhItem BestekItm = null;
                // Starts abstract; only a chosen "bestekpost fabrikant" item makes the result
                // concrete.
                IsAbstract = true;
                if (Inst != null)
                {
                    // Lower numbers win. "bestekpost fabrikant" has 1, "bestekpost" 2, and any
                    // other name keeps 5, which never beats the start value, so such items are
                    // never chosen. The loop ends as soon as priority 1 has been reached.
                    int hoogstePrioriteit = 5;
                    DhItemLijst ItmLijst = Inst.GeefItemsVanType(eItemWaardeType.DhBestek);
                    for (int i = 0; (hoogstePrioriteit > 1) && i < ItmLijst.Count; i++)
                    {
                        if (ItemHeeftWaarde(ItmLijst[i], WaardeOpvragenBijStatusBepaling))
                        {
                            int prioriteit = 5;
                            bool lokIsAbstract = true;
                            switch (ItmLijst[i].Naam)
                            {
                                case "bestekpost fabrikant":
                                    prioriteit = 1;
                                    lokIsAbstract = false;
                                    break;
                                case "bestekpost":
                                    prioriteit = 2;
                                    break;
                            }
                            // Strictly lower, so of two items with equal priority the first in the
                            // list is kept. Example: items "bestekpost" then "bestekpost
                            // fabrikant" give priority 2, then 1, and the second item is returned
                            // with IsAbstract false.
                            if (prioriteit < hoogstePrioriteit)
                            {
                                hoogstePrioriteit = prioriteit;
                                IsAbstract = lokIsAbstract;
                                BestekItm = ItmLijst[i];
                            }

                        }
                    }
                }
                return BestekItm;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.Fail("Bestek-item ophalen is niet gelukt.", exc.Message);
                // The out parameter has to be assigned on this path too; a failure reads as an
                // abstract result without an item.
                IsAbstract = true;
                return null;
            }
        }
        public static object BepaalBestek(DhInstantie Inst, out bool IsAbstract)
        {
            try
            {
                object wrde = null;
                // Passing true makes the value test read Waarde directly instead of judging the
                // value status.
                DhItem BestekItm = BepaalBestekItm(Inst, true, out IsAbstract);
                if (BestekItm != null)
                    wrde = BestekItm.Waarde;
                return wrde;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.Fail("Bestek ophalen is niet gelukt.", exc.Message);
                IsAbstract = true;
                return null;
            }
        }

        public static DhOSFBestek BepaalOSFBestek(DhInstantie Inst,
                                          List<DhItemEigenschap> Eigenschappen, List<DhItemOpbouw> OpbouwItems)
        {
            // The caller's list is sorted in place by name with a culture-sensitive comparison and
            // keeps that order afterwards.
            Eigenschappen.Sort(delegate(DhItemEigenschap A, DhItemEigenschap B)
                                { return String.Compare(A.Naam, B.Naam); });

            DhOSFBestek OSFBestek = new DhOSFBestek();
            OSFBestek.InstantieNaam = Inst.Naam.ToUpper();

            // Without a STABU2 item, or without an own or default value, there is nothing to
            // classify, so the method traces and returns null.
            DhItemEigenschap itmSTABU2 = Inst.GeefItem("STABU2") as DhItemEigenschap;
            if (itmSTABU2 == null)
            {
                System.Diagnostics.Trace.Fail("STABU2 eigenschap niet gevonden");
                return null;
            }

            string waardeSTABU2 = itmSTABU2.Waarde as string;
            if (waardeSTABU2 == null)
            {
                waardeSTABU2 = itmSTABU2.DefaultWaarde as string;
                if (waardeSTABU2 == null)
                {
                    System.Diagnostics.Trace.Fail("STABU2 eigenschap heeft geen waarde");
                    return null;
                }
            }

            // The OSF info is derived from the STABU2 value; a failure here, or in writing the
            // Wuid below, ends the method with null.
            try { OSFBestek.OSFInfo = DhOSFTitels.BepaalOSFInfo(waardeSTABU2); }
            catch (Exception E)
            {
                System.Diagnostics.Trace.Fail("OSF Titels ophalen is niet gelukt", E.Message);
                return null;
            }

            try { OSFBestek.Wuid = Inst.WriteWuidString(); }
            catch (Exception E) {
                System.Diagnostics.Trace.Fail("Write WuidString is niet gelukt", E.Message);
                return null;
            }

            // The two line lists are filled in step: each non-null value adds its label to
            // EigenschapRegels and its text to WaardeRegels, so entry i of one matches entry i of
            // the other. Composition items come first in the given order, then the sorted
            // properties.
            foreach (DhItemOpbouw objItem in OpbouwItems)
            {
                object eigWaarde = objItem.Waarde;
                if (eigWaarde != null)
                {
                    //bepaal de eigenschapregel
                    string eigNaam = objItem.Naam + ": ";
                    OSFBestek.EigenschapRegels.Add(eigNaam);
                    //bepaal de waarderegel
                    string eigregel = DhWaarde.WaardeToString(objItem.WaardeType, eigWaarde);
                    OSFBestek.WaardeRegels.Add(eigregel);
                }
            }

            foreach (DhItemEigenschap objItem in Eigenschappen)
            {
                object eigWaarde = objItem.Waarde;
                if (eigWaarde != null)
                {
                    //bepaal de eigenschapregel
                    string eigNaam = objItem.Naam;
                    // The unit goes in brackets after the name, e.g. "dikte" with unit "mm" gives
                    // "dikte (mm): "; an empty unit adds nothing.
                    string eigEenheid = objItem.GeefInfo("Eenheid");
                    if (eigEenheid != "")
                        eigNaam += " (" + eigEenheid + ")";
                    eigNaam = eigNaam + ": ";
                    OSFBestek.EigenschapRegels.Add(eigNaam);
                    //bepaal de waarderegel
                    string eigregel;
                    // Booleans appear as Ja or Nee and colour references in their n format; other
                    // values go through DhWaarde.WaardeToString.
                    if (eigWaarde is bool)
                        eigregel = ((bool)eigWaarde) ? "Ja" : "Nee";
                    else if (eigWaarde is DhKleurverwijzing)
                        eigregel = (eigWaarde as DhKleurverwijzing).ToString("n", null);
                    else
                        eigregel = DhWaarde.WaardeToString(objItem.WaardeType, eigWaarde);
                    OSFBestek.WaardeRegels.Add(eigregel);
                }
            }

            return OSFBestek;
        }

        #endregion

        #region item bepalen

        /// <summary>
        /// Geeft de items over Prijs en Kortingswaarde als eigenschappen.
        /// </summary>
        /// <param name="Inst">De instantie waarvan de item worden verhaald.</param>
        public static List<DhItemEigenschap> BepaalPrijsItms(DhInstantie Inst, bool WaardeOpvragenBijStatusBepaling)
        {
            try
            {
                List<DhItemEigenschap> PrijsItm = new List<DhItemEigenschap>();
                if (Inst != null)
                {
                    // Names match exactly, including case. The result follows the order of
                    // Inst.Items, not of this array, and items that fail the value test are left
                    // out.
                    string[] lNamen = new string[] { "adviesprijs", "korting", "prijscode intern", "arbeidsnorm"};
                    foreach (DhItem Itm in Inst.Items)
                        if (Itm.DbItemType == DhDbItemType.Eigenschap && Itm is DhItemEigenschap)
                            for (int a = 0; a < lNamen.Length; a++)
                                if (Itm.Naam == lNamen[a] 
                                    && ItemHeeftWaarde(Itm, WaardeOpvragenBijStatusBepaling) 
                                    && Itm is DhItemEigenschap)
                                    PrijsItm.Add(Itm as DhItemEigenschap);
                }
                return PrijsItm;
            }
            catch (Exception exc)
            {
                // On failure null is returned rather than an empty list, so callers have to handle
                // both.
                System.Diagnostics.Trace.Fail("Prijs-item ophalen is niet gelukt.", exc.Message);
                return null;
            }
        }
        public static bool BepaalIsPrijsAbstract(DhInstantie Inst)
        {
            bool lIsAbstract = true;
            if (Inst != null)
            {
                DhItem lItm = Inst.GeefItem("prijs van fabrikant");
                // Only a stored boolean true counts; a missing item, a null value or any other
                // type leaves the price abstract.
                if (lItm != null && lItm.Waarde is bool && (bool)lItm.Waarde == true)
                {
                    lIsAbstract = false;
                }
            }
            return lIsAbstract;
        }

        #endregion

        #region tabel-info

        /// <summary>1200 De waarde van een prijsitem als attribuut aan het XmlElement toevoegen</summary>
        private static bool BepaalPrijsItem(DhInstantie instantie, XmlElement element, string xmlElementNaam, string ItemNaam, bool legeWaardenDoorgeven)
        {
            // Returns true only when an attribute with content was written; writing an empty
            // attribute for a missing value still returns false.
            bool gegenereerd = false;
            DhItem itm = instantie.GeefItem(ItemNaam);
            if (itm != null)
            {
                object itmWaarde = itm.Waarde;
                if (itmWaarde == null && legeWaardenDoorgeven == true)
                {
                    // Het item heeft geen waarde. Voor bepaalde items moeten lege waarden ook als attribuut worden aangegeven.
                    // Het kunnen overschrijven van evt. bestaande waarden kan bijvoorbeeld worden gebruikt bij het vervangen van een product in de productlijst.
                    DhXml.XmlWriteAttribute(element, xmlElementNaam, "");
                }
                else if (itmWaarde != null)
                {
                    string waardeAlsTekst = "";
                    if (itmWaarde is double)
                    {   // het plugin moet een punt gebruiken als decimaal scheidingsteken
                        // Double.ToString uses the current culture, so a value written as 12,5
                        // becomes 12.5; under a culture with a point nothing changes.
                        waardeAlsTekst = itmWaarde.ToString().Replace(',', '.');
                    }
                    else
                    {   // geen lege tekst-waarden doorgeven, tenzij lege waarden doorgegeven moeten worden
                        // An empty string counts as absent unless empty values are passed on; with
                        // passing on it is written as an empty attribute and counts as generated.
                        if (legeWaardenDoorgeven == false && itmWaarde is string && ((string)itmWaarde).Length == 0)
                            return false;
                        waardeAlsTekst = itmWaarde.ToString();
                    }
                    DhXml.XmlWriteAttribute(element, xmlElementNaam, waardeAlsTekst);
                    gegenereerd = true;
                }
            }
            return gegenereerd;
        }
        public static string BepaalPrijsHTMLTabel(DhInstantie instantie, out XmlDocument cufDocument, bool voorOnline)
        {
            string PrijsHTMLTabel = null;
            cufDocument = null;
            try
            {
                // Becomes true once any price attribute carries content or a complete CUF is
                // found; without it no HTML is produced and null is returned.
                bool magAanmelden = false;
                if (instantie == null)
                    return null;

                XmlDocument doc = new XmlDocument();
                // One element gathers all prices as attributes; in the calls below the first name
                // is the attribute, the second the item on the instance.
                XmlElement xmlElem = DhXml.XmlCreateElement(doc, "DhCuf");

                // ook lege waarden kunnen worden teruggeschreven zodat een instantie kan worden vervangen
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "VerkoopPrijs", "VerkoopPrijs", false);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "VerkoopPrijs2", "VerkoopPrijs 2", false);
                // AdviesPrijs and Eenheid are passed on even when missing, so an empty advice
                // price or unit still appears as an attribute.
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "AdviesPrijs", "AdviesPrijs", true);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "Korting", "Korting", false);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "AdviesPrijsToelichting", "verkoopprijs toelichting", false);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "KortingToelichting", "Korting toelichting", false);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "Eenheid2", "Eenheid 2", false);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "Eenheid", "Eenheid", true);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "Elementprijs2", "Elementprijs 2", false);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "Hoeveelheid", "Hoeveelheid", false);
                magAanmelden |= BepaalPrijsItem(instantie, xmlElem, "Elementprijs", "Elementprijs", false);

                if (voorOnline)
                    DhXml.XmlWriteAttribute(xmlElem, "GenereerVoorOnline", "ja");

                // nu eventuele CUF-data complementeren naast de algemene gegevens.
                DhItem cufItem = instantie.GeefItem("CUF");
                // Only an item typed DhCuf with complete content contributes; its generated XML is
                // also handed back through cufDocument.
                if (cufItem != null && cufItem.WaardeType == eItemWaardeType.DhCuf)
                {
                    DhCuInhoud cufInhoud = cufItem.Waarde as DhCuInhoud;
                    if (cufInhoud != null && cufInhoud.IsCompleet)
                    {
                        magAanmelden = true;
                        double cufSom;
                        cufDocument = cufInhoud.GenereerCufXml(out cufSom);
                        // The first child of the generated CUF document is deep-imported into this
                        // document before being appended, because a node has to belong to the
                        // document it is added to.
                        XmlNode assembliesNode = cufDocument.ChildNodes[0];
                        XmlNode imported = doc.ImportNode(assembliesNode, true);
                        xmlElem.AppendChild(imported);
                    }
                }

                // nu de CUF-uitvoer voor het calculatievlak genereren
                if (magAanmelden)
                {
                    System.IO.StringWriter strWriter = new System.IO.StringWriter();
                    // The cached compiled stylesheet turns the element into HTML, and its own
                    // output settings drive the writer.
                    XslCompiledTransform transform = GeefCUFTransform();
                    XmlWriterSettings xmlSettings = new XmlWriterSettings();
                    xmlSettings.ConformanceLevel = ConformanceLevel.Fragment;
                    xmlSettings.NewLineOnAttributes = true;
                    XmlWriter tranformElem = XmlWriter.Create(strWriter, transform.OutputSettings);
                    transform.Transform(doc, null, tranformElem);

                    PrijsHTMLTabel = strWriter.ToString();
                }
            }
            catch (Exception e)
            {
                // Errors are traced and swallowed; the result is then null, while cufDocument
                // keeps any CUF document generated before the failure.
                System.Diagnostics.Trace.Fail("Probleem met genereren van de CUF tabel: " + e.Message);
            }

            return PrijsHTMLTabel;
        }

        /// <summary>
        /// Zet een string van door '|' gescheiden waarden om in een twee dimensionele tabel.
        /// Een lege waarde begint een nieuwe rij; aanhalingstekens worden door spaties vervangen.
        /// </summary>
        public static string[,] KostenTabelString(string KostenOverzicht)
        {
            // String.Split on a char yields at least one piece, so the table gets at least one
            // row.
            string[] Ret = KostenOverzicht.Split('|');
            int R = 0, C = 0;
            List<string> Items = new List<string>();
            if (Ret.Length > 0)
            {
                R = 1;
                int i;
                for (i = 0; i < Ret.Length; i++)
                {
                    string s = Ret[i];
                    // An empty piece, produced by "||", closes the row: the row count goes up and
                    // the column count restarts. Non-empty pieces count as columns of the current
                    // row and are stored with quotes turned into spaces and trimmed.
                    if (s.Length == 0) { R++; C = 0; }
                    else { C++; Items.Add(s.Replace('\"', ' ').Trim()); }
                }
            }

            string[,] Tabel = null;
            if (R > 0) {
                // The width is the column count of the last row and cells are taken row by row
                // from the flat list, which assumes every row has that many cells. Example:
                // "a|b||c|d" gives a, b, empty, c, d, so rows [a, b] and [c, d]. A trailing "|"
                // ends with an empty row, so the width is 0.
                Tabel = new string[R, C];
                for (int i = 0; i < R; i++)
                    for (int j = 0; j < C; j++)
                        Tabel[i, j] = Items[i * C + j];
            }
            return Tabel;
        }

        public static int GeefPopulariteitInstantie(DhInstantie instantie)
        {
            // -1 means unknown: no instance or no source reference; otherwise the popularity of
            // the source object is returned.
            if (instantie == null || instantie.BronVerwijzing == Guid.Empty)
                return -1;

            return GeefPopulariteitBO(instantie.BronVerwijzing);
        }

        public static int GeefPopulariteitBO(Guid BOID)
        {
            if (BOID == Guid.Empty)
                return -1;

            // Looked up through the Model property, so factory mode uses the model the factory
            // returns.
            return Model[BOID].Populariteit;
        }

        public static string BepaalProductomschrijving(DhInstantie Inst)
        {
            if (Inst == null)
                return null;

            // Both descriptions are the body text of the first HTML file referenced by the named
            // item.
            return BepaalBodytekst(Inst.GeefItem("product omschrijving"));
        }
        public static string BepaalBouwfysicaBeschrijving(DhInstantie Inst)
        {
            if (Inst == null)
                return null;

            return BepaalBodytekst(Inst.GeefItem("bouwfysica_tekst"));
        }

        public static List<ExternBestand> BepaalBouwfysicaAfbeeldingen(DhInstantie Inst)
        {
            // The optional flags stay off here, so missing files are left out and descriptions are
            // kept as stored.
            return BepaalBestanden(Inst, "bouwfysica_afb.");
        }

        /// <summary>
        /// Geeft de bodytext van een item
        /// </summary>
        private static string BepaalBodytekst(DhItem Itm)
        {
            string s = null;
            if (Itm != null)
            {
                if (Itm.Waarde != null)
                {
                    DhExterneReferentieLijst HtmllenRefLijst = Itm.Waarde as DhExterneReferentieLijst;
                    if (HtmllenRefLijst != null && HtmllenRefLijst.Count > 0)
                    {
                        // Only the first referenced file is read; when it is missing this is
                        // traced and the result stays null.
                        string p = DhBestandsSysteem.GeefVolledigPad(HtmllenRefLijst[0].Document.BestandsNaam);
                        if (DhBestandsSysteem.BestandBestaat(p))
                        {
                            string x = DhBestandsSysteem.LeesTekst(p);
                            // The upper-case copy finds the tags regardless of case, and its
                            // positions are applied to the original text; only the bare "<BODY>"
                            // tag is matched.
                            string X = x.ToUpper();
                            int b = X.IndexOf("<BODY>");
                            if (b > 0)
                            {
                                // Six is the length of "<BODY>", so b moves past the tag. Example:
                                // "<html><body>Hoi</body></html>" gives "Hoi". Without a closing
                                // tag after the start the result is null; when no opening tag is
                                // found after the first character the whole text is returned.
                                b += 6;
                                int e = X.IndexOf("</BODY>");
                                if (e > 0 && b < e)
                                    s = x.Substring(b, e - b);
                            }
                            else
                                s = x;
                        }
                        else
                            System.Diagnostics.Trace.Fail(String.Format("Het bestand \"{0}\" is niet aanwezig.", p));
                    }
                }
            }
            return s;
        }

        public static List<ExternBestand> BepaalAfbeeldingen(DhInstantie Inst)
        {
            return BepaalBestanden(Inst, "afbeeldingen product");
        }
        /// <summary>
        /// Geeft de lijst met in te plakken bitmaps op
        /// </summary>
        /// <returns>De lijst die verder gebruikt moet worden, is leeg bij geen enkele bitmap</returns>
        public static List<ExternBestand> BepaalBitmaps(DhInstantie Inst)
        {
            return BepaalBestanden(Inst, "bitmap");
        }
        /// <summary>
        /// Geeft de lijst met rapporten op
        /// </summary>
        /// <returns>De lijst die verder gebruikt moet worden, is leeg bij geen enkel rapport</returns>
        public static List<ExternBestand> BepaalRapporten(DhInstantie Inst)
        {
            // Reports, brochures and drawings use the file name as description when none is stored
            // and keep entries whose file is not on disk yet.
            return BepaalBestanden(Inst, "rapporten", true, true);
        }
        /// <summary>
        /// Geeft de lijst met productbrochures op
        /// </summary>
        /// <returns>De lijst die verder gebruikt moet worden, is leeg bij geen enkele brochure</returns>
        public static List<ExternBestand> BepaalProductBrochures(DhInstantie Inst)
        {
            return BepaalBestanden(Inst, "product brochure", true, true);
        }
        /// <summary>
        /// Geeft de lijst met bedrijfsbrochures op
        /// </summary>
        /// <returns>De lijst die verder gebruikt moet worden, is leeg bij geen enkele brochure</returns>
        public static List<ExternBestand> BepaalBedrijfsBrochures(DhBouwObject BedrijfsBO)
        {
            // The item is addressed by its guid rather than by name; BepaalBestanden recognises
            // this through Guid.TryParse.
            return BepaalBestanden(BedrijfsBO, "77f8a26f-41b7-4492-ad95-3c45e777aebd", true, true);
        }
        /// <summary>
        /// Geeft de lijst met principetekeningen op
        /// </summary>
        /// <returns>De lijst die verder gebruikt moet worden, is leeg bij geen enkele tekening</returns>
        public static List<ExternBestand> BepaalPrincipetekeningen(DhInstantie Inst)
        {
            return BepaalBestanden(Inst, "principetekening", true, true);
        }
        /// <summary>
        /// Geeft de lijst met externe bestanden op
        /// </summary>
        /// <param name="Inst">De instantiebron</param>
        /// <param name="ItemNaam">De naam of de guid van het item waaruit de externe bestanden moeten worden gehaald</param>
        /// <param name="gebruikBestandsNaamAlsGeenOmschrijving">Indien de omschrijving leeg is, gebruik deze parameter dan om de bestandsnaam als omschrijving te gebruiken, na het wegknippen van het pad en de extensie</param>
        /// <param name="mogelijkOnLineBeschikbaar">Indien het externe bestand nog niet aanwezig is, maar mogelijk later on-line mutatie, dan de waarde true gebruiken.</param>
        /// <returns>De lijst die verder gebruikt moet worden</returns>
        private static List<ExternBestand> BepaalBestanden(DhBouwObject Inst, string ItemNaam, bool gebruikBestandsNaamAlsGeenOmschrijving = false, bool mogelijkOnLineBeschikbaar = false)
        {
            List<ExternBestand> lijst = new List<ExternBestand>();
            if (Inst != null)
            {
                DhItem Itm = null;

                // de itemnaam mag ook een guid zijn
                Guid itemGuidCheck = Guid.Empty;
                // An item name that parses as a guid is looked up by id, any other text by name.
                if (Guid.TryParse(ItemNaam, out itemGuidCheck))
                    Itm = Inst.Items[itemGuidCheck];
                else
                    Itm = Inst.Items[ItemNaam];

                if (Itm != null)
                {
                    DhExterneReferentieLijst el = Itm.Waarde as DhExterneReferentieLijst;
                    if (el != null)
                    {
                        for (int i = 0; i < el.Count; i++)
                        {
                            string omschrijving = el[i].Document.Omschrijving;
                            string path = DhBestandsSysteem.GeefVolledigPad(el[i].Document.BestandsNaam);
                            // With mogelijkOnLineBeschikbaar a missing file is still listed with
                            // its full path; without it the file is traced and skipped.
                            if (DhBestandsSysteem.BestandBestaat(path) || mogelijkOnLineBeschikbaar)
                            {
                                // bestand kan aanwezig zijn, of kan later in de uitvoer via download/update worden opgehaald
                                string omschrijvingSubstitutie = omschrijving;

                                // wat als er geen omschrijving is?
                                if (gebruikBestandsNaamAlsGeenOmschrijving && omschrijvingSubstitutie.Length == 0)
                                    omschrijvingSubstitutie = Path.GetFileNameWithoutExtension(el[i].Document.BestandsNaam);

                                // A nameless document falls back to its file name without folder
                                // and extension, e.g. "kozijn.pdf" becomes "kozijn", when
                                // gebruikBestandsNaamAlsGeenOmschrijving is set.
                                lijst.Add(new ExternBestand(path, omschrijvingSubstitutie));
                            }
                            else
                                System.Diagnostics.Trace.Fail(String.Format("Het bestand \"{0}\" is niet aanwezig.", path));
                        }
                    }
                    else
                    {
                        // bijvoorbeeld een string-waarde
                        string sw = Itm.Waarde as string;
                        // A plain string value becomes one entry with that string as both path and
                        // description, without an existence check.
                        if (sw != null)
                        {
                            lijst.Add(new ExternBestand(sw, sw));
                        }
                    }
                }
            }
            return lijst;
        }

        /// <summary>
        /// Vult de lijst met alle SnedeNamen en het 3D model in de meegegeven instantie.
        /// </summary>
        /// <param name="ModelNamen">De lijst waaraan de namen worden toegevoegd</param>
        /// <param name="Inst">De instantie van waaruit de namen moeten worden verzameld</param>
        public static void BepaalGeometrieNamen(List<string> ModelNamen, DhInstantie Inst)
        {
            if (Inst != null)
            {
                DhGeGeometrie Geom = BepaalGeometrie(Inst);
                if (Geom != null)
                {
                    // The 3D name is added only when Model2D5 holds elements; section names follow
                    // in order, and names already in the caller's list are not added again.
                    if (Geom.Model2D5.Count > 0)
                    {
                        string ModelNaam = c3DModelnaam;
                        if (!ModelNamen.Contains(ModelNaam))
                            ModelNamen.Add(ModelNaam);
                    }
                    for (int i = 0; i < Geom.Snedes.Count; i++)
                    {
                        string SnedeNaam = Geom.Snedes[i].GeefInfo("SnedeNaam");
                        if (!ModelNamen.Contains(SnedeNaam))
                            ModelNamen.Add(SnedeNaam);
                    }
                }
            }
        }

        /// <summary>
        /// Geeft het geometrie item. op basis van de eventueel meegegeven eigenschappen
        /// </summary>
        public static DhItem BepaalGeometrieItm(DhInstantie Inst, bool MoetBron, bool MoetFabrikant)
        {
            try
            {
                DhItem GeomItm = null;
                if (Inst != null)
                {
                    //zoek de gezochte geometrie-item
                    string ItmNaam = "geometrie";
                    // The item name is built from the flags: "geometrie", "brongeometrie",
                    // "geometrie fabrikant" or "brongeometrie fabrikant".
                    if (MoetBron)
                        ItmNaam = "bron" + ItmNaam;
                    if (MoetFabrikant)
                        ItmNaam += " fabrikant";
                    GeomItm = Inst.GeefItem(ItmNaam);
                }
                return GeomItm;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.Fail("Geometrie-item ophalen is niet gelukt.", exc.Message);
                // Failures are traced and logged, and the caller gets null just as when no item
                // exists.
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAALGEOITM1", DhDbLogSeverity.Error, 
                    "Geometrie ophalen is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                return null;
            }
        }

        /// <summary>
        /// Geeft de geometrie op uit het Geometrie Item van de doorgegeven instantie
        /// </summary>
        public static DhGeGeometrie BepaalGeometrie(DhInstantie Inst)
        {
            try
            {
                DhGeGeometrie g = null;
                // Reads the plain "geometrie" item; a null instance throws inside the try and ends
                // as a critical log entry with null.
                DhItem GeomItm = Inst.GeefItem("geometrie");
                if (GeomItm != null)
                {
                    object geomWrde = GeomItm.Waarde;
                    if (geomWrde != null)
                    {
                        // The value is either the geometry itself or a document reference whose
                        // content is loaded by type name and whose container is returned. Every
                        // other case is logged at trace level under its own code and gives null.
                        if (geomWrde is DhGeGeometrie)
                        {
                            g = geomWrde as DhGeGeometrie;
                        }
                        else if (geomWrde is DhBasisDocumentReferentie)
                        {
                            DhGeInhoud Inhoud = (geomWrde as DhBasisDocumentReferentie).GeefInhoud("DhGeometrie.DhGeDocument", "DhGeometrie.DhGeInhoud") as DhGeInhoud;
                            if (Inhoud != null)
                                g = Inhoud.Container;
                            else
                                DhDbLog.LogTrace("CYMELIA_DATAEXTR_BEPAALGEO2", DhDbLogSeverity.Trace, "Inhoud == null");
                        }
                        else
                            DhDbLog.LogTrace("CYMELIA_DATAEXTR_BEPAALGEO3", DhDbLogSeverity.Trace, "GeomWrde is onverwacht type: " + geomWrde.GetType().FullName);
                    }
                    else
                        DhDbLog.LogTrace("CYMELIA_DATAEXTR_BEPAALGEO4", DhDbLogSeverity.Trace, "GeomWrde == null");
                }
                else
                    DhDbLog.LogTrace("CYMELIA_DATAEXTR_BEPAALGEO5", DhDbLogSeverity.Trace, "GeomItm == null");

                return g;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.Fail("Geometrie ophalen is niet gelukt.", exc.Message);
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAALGEO6", DhDbLogSeverity.Critical,
                    "Geometrie ophalen is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                return null;
            }
        }

        public static DhGeAfbeeldstijlDefinitie BepaalAfbeeldstijlDefinitie(DhDbObject Obj)
        {
            // The style definition is chosen by the object's geometry material within the object's
            // own model.
            Guid MateriaalId = Obj.GeefGeoMateriaalId();
            return DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinitie(MateriaalId, Obj.Model);
        }

        /// <summary>
        /// Bepaalt de afbeelddefinities van een geometriemodel en voegt ze aan de container toe
        /// </summary>
        public static void BepaalAfbeeldDefinities(DhGeElementen GeomModel, DhGeGeometrie GeomContainer, DhDbObject Obj,  DhGeInvalshoek Invalshoek)
        {
            try
            {
                // Info extraheren uit het datamodel, in dit geval de Afbeeldstijl.
                DhModel model = Model;
                // The extractor's model is the default; an object from another model uses that
                // model, so the definitions are taken from where the object lives.
                if (Obj != null && Obj.Model != Model)
                    model = Obj.Model;

                if (model != null && GeomModel != null)
                {
                    // het materiaal kan uit data worden gehaald...
                    if (Obj != null)
                    {
                        Guid MateriaalId = Obj.GeefGeoMateriaalId();
                        // The material is set on the geometry before the cascading definitions are
                        // added, so they are derived with it in place; without an object no
                        // material is set.
                        DhAfbeeldDefinitieBeheerder.ZetMateriaal(GeomModel, MateriaalId);
                    }

                    // definities toevoegen trapsgewijs
                    DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(GeomModel, GeomContainer, Invalshoek, model);
                }
            }
            catch (Exception exc)
            {
                // Failures are logged and traced but not rethrown, so rendering goes on with
                // whatever definitions were added.
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAALAFBDEF", DhDbLogSeverity.Error, 
                    "Afbeelddefinities bepalen is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                System.Diagnostics.Trace.Fail("Afbeelddefinities bepalen is niet gelukt.", exc.Message);
            }
        }

        /// <summary>
        /// Zet een geometrie ed in een 3D bitmap
        /// </summary>
        /// <param name="Smaak">De gebruikerssmaak waarmee de afbeelddefinities worden bepaald</param>
        public static System.Drawing.Bitmap Bepaal3DModel(DhGe3DModel GeomModel, DhGeGeometrie GeomContainer,
            DhInstantie Inst, int Breedte, int Hoogte, int Schaal, GebruikerSmaakType Smaak, Color AchtergrondKleur, 
            ElementFilters ElementFilter, Camera Camera, Belichting Belichting, bool MetLampen, bool MetGrondplaat,
            bool Opruimen = false)
        {
            System.Drawing.Bitmap BitMap = null;
            try
            {
                if (mMapper3D == null)
                {
                    // The mapper is created once per thread with the first requested size; the
                    // search paths for base data and textures are set only here, at creation.
                    mMapper3D = new Dh3DMapper.Dh3DMapper(Breedte, Hoogte);

                    // DataExtractor.Initieer is geweest, dus:
                    mMapper3D.Paden = new string[] 
                    { 
                        DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Buro),
                        DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro)
                    };
                }
                else
                {
                    // bestaande mapper hergebruiken, alleen de afmetingen bijwerken
                    if (mMapper3D.Breedte != Breedte)
                        mMapper3D.Breedte = Breedte;
                    if (mMapper3D.Hoogte != Hoogte)
                        mMapper3D.Hoogte = Hoogte;
                    // Lamps are cleared on reuse so lamps added by an earlier call with MetLampen
                    // do not pile up.
                    mMapper3D.Lampen.Clear();
                }
                
                mMapper3D.AchtergrondKleur = AchtergrondKleur;
                
                // exceptionele renderoptie voor detailstijl van 3D maken
                mMapper3D.ElementFilter = ElementFilter;

                mMapper3D.Schaal = Schaal;

                // bepalen of licht en kijkrichting gespiegeld moeten worden
                bool draaiing = false;
                // The mirror flag is read from the instance only when a default camera or lighting
                // will be built or lamps are added; a given camera and lighting without lamps
                // ignore it.
                if (Camera == null || Belichting == null || MetLampen)
                {
                    draaiing = SpiegelLichtEnKijkrichting(Inst);
                }                
                if (Camera != null)
                    mMapper3D.Camera = Camera;
                else
                    mMapper3D.Camera = MaakStandaardCamera(draaiing);
                if (Belichting != null)
                    mMapper3D.Belichting = Belichting;
                else
                    mMapper3D.Belichting = MaakStandaardBelichting(draaiing);

	            // Rendering works on the display model that GeomModel hands out, not on GeomModel
	            // itself.
	            DhGe3DModel AfbeeldModel = GeomModel.GeefAfbeeldModel() as DhGe3DModel;

                // The bounding box is taken before the ground plate is added, so lamps, plate and
                // zoom are all based on the model's own extent.
                DhGeBoundingBox Box = AfbeeldModel.GeefBoundingBox(Schaal);

                DhGeInvalshoek Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D);
                Invalshoek.GebruikerSmaak = Smaak;
                BepaalAfbeeldDefinities(AfbeeldModel, GeomContainer, Inst, Invalshoek);

                if (MetLampen)
                {
                    mMapper3D.Lampen.Add(MaakHogeLichtenLampVoorGeometrie(Box, draaiing));
                    mMapper3D.Lampen.Add(MaakInvulLampVoorGeometrie(Box, draaiing));
                }

                if (MetGrondplaat)
                {
                    DhGePunt punt = Box.Midden;
                    double tolerance = 10;
                    // The plate's side is ten times the largest box dimension: a box of 2000 by
                    // 3000 by 500 gives 30000. It is 100 thick, extruded downward from z 0, then
                    // moved by ZMin so its top meets the bottom of the model.
                    double grootte = Math.Max(Box.Lengte, Math.Max(Box.Hoogte, Box.Diepte)) * tolerance;
                    double dikte = 100;
                    DhGeMassiefElement Vlak = new DhGeMassiefElement(new DhGeSchaalSet(true));
                    DhGeExtrudedPolygon lamel = new DhGeExtrudedPolygon(new DhGePolygoon(new DhGePunt(punt.x, punt.y, 0), grootte, DhGeRichting.ZAs()), -dikte);
                    double verplaatsing = Box.ZMin;
                    DhGeTransformatie transfo = new DhGeTransformatie();
                    transfo.Verplaats(new DhGePunt(0.0, 0.0, verplaatsing));
                    lamel.Transformatie = transfo;
                    Vlak.Vorm = lamel;
                    AfbeeldModel.Add(Vlak);

                    // The plate is drawn in the background colour. The style is added to the
                    // caller's GeomContainer definitions, so each call with a plate adds one more
                    // style there.
                    DhGeTekenStijl StijlOpWit = new DhGeTekenStijl();
                    Color achter = mMapper3D.AchtergrondKleur;
                    StijlOpWit.VlakStijl.Add(new DhGeVlakMassief(achter, new DhGeSchaalSet(true)));
                    GeomContainer.AfbeeldDefinities.Add(StijlOpWit);
                    Vlak.StijlObjectId = StijlOpWit.ObjectId;

                    mMapper3D.Model = AfbeeldModel;

                    // de standaardcamera zoomt in op de iets vergrote omhullende van het model
                    if (Camera == null && mMapper3D.Camera is FirmamentCamera)
                    {
                        // Only the default FirmamentCamera zooms here; the box is scaled by 1.1
                        // around its centre, so a width of 2000 becomes 2200. A camera passed in
                        // keeps its own view.
                        DhGeTransformatie vergroting = new DhGeTransformatie();
                        double factor = 1.1;
                        vergroting.Schaal(factor, punt);
                        DhGeBoundingBox zoomBox = Box.Transformeer(vergroting);
                        (mMapper3D.Camera as FirmamentCamera).ZetZoom(zoomBox);
                    }
                }
                else
                {
                    // Without a plate the camera is put in its standard view of the model.
                    mMapper3D.Model = AfbeeldModel;
                    mMapper3D.Camera.ZetZichtStandaard();
                }

                // The definitions are handed over after all styles, including the plate's, are in
                // the container.
                mMapper3D.AfbeeldDefinities = GeomContainer.AfbeeldDefinities;
 
                mMapper3D.ToonModel(out BitMap);
            }
            catch (Exception exc)
            {
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAAL3DMOD2", DhDbLogSeverity.Error, 
                    "Afbeelding maken van 3D model is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                System.Diagnostics.Trace.Fail("Afbeelding maken van 3D model is niet gelukt.", exc.Message.Replace(Environment.NewLine, ""));
                BitMap = null;
            }
            finally
            {
                // Disposal runs in finally, so with Opruimen the mapper is released even after a
                // failure and the next call on this thread creates a new one.
                if (Opruimen && mMapper3D != null)
                {
                    mMapper3D.Dispose();
                    mMapper3D = null;
                }
            }
            return BitMap;
        }

        /// <summary>
        /// Toont een geometrie in een 3D viewer
        /// </summary>
        public static void Bepaal3DModel(DhGe3DModel GeomModel, DhGeGeometrie GeomContainer,
            DhInstantie Inst, Dh3DViewer.Dh3DViewer Viewer, GebruikerSmaakType Smaak)
        {
            try
            {
                DhGe3DModel AfbeeldModel = GeomModel.GeefAfbeeldModel() as DhGe3DModel;

                DhGeInvalshoek Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D);
                Invalshoek.GebruikerSmaak = Smaak;
                BepaalAfbeeldDefinities(AfbeeldModel, GeomContainer, Inst, Invalshoek);
                Viewer.AfbeeldDefinities = GeomContainer.AfbeeldDefinities;
                Viewer.Model = AfbeeldModel;
            }
            catch (Exception exc)
            {
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAAL3DMOD3", DhDbLogSeverity.Error, 
                    "Tonen van 3D model is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                System.Diagnostics.Trace.Fail("Tonen van 3D model is niet gelukt.", exc.Message.Replace(Environment.NewLine, ""));
                // On failure both viewer properties are cleared so the viewer does not keep a
                // half-set model.
                Viewer.AfbeeldDefinities = null;
                Viewer.Model = null;
            }
        }

        /// <summary>
        /// Bepaalt of het 3D model moet worden gedraaid
        /// </summary>
        public static bool SpiegelLichtEnKijkrichting(DhInstantie Inst)
        {
            bool hVar = false;
            // The stored value is compared as lower-case text, so a boolean true and the strings
            // "true" or "TRUE" all turn mirroring on.
            DhItem hItm = Inst.Items["3D_viewer_draaien"];
            if (hItm != null && hItm.Waarde != null &&
                hItm.Waarde.ToString().ToLower() == "true")
            {
                hVar = true;
            }
            return hVar;
        }

        public static Camera MaakStandaardCamera(bool SpiegelKijkrichting = false)
        {
            FirmamentCamera c = new FirmamentCamera();
            ZetStandaardCamera(c, SpiegelKijkrichting);
            return c;
        }
        public static void ZetStandaardCamera(Camera Camera, bool SpiegelKijkrichting = false)
        {
            // Mirroring negates x and y and keeps z, turning the direction half a turn around the
            // vertical axis; the lighting and lamp methods mirror the same way, so view and light
            // stay matched.
            DhGeRichting richting = new DhGeRichting(0.56778, 0.69329, -0.44382);
            if (SpiegelKijkrichting)
            {
                richting.x = -richting.x;
                richting.y = -richting.y;
            }
            Camera.Kijkrichting = richting;
            // Perspective projection is set only when the camera is a FirmamentCamera.
            if (Camera is FirmamentCamera)
                (Camera as FirmamentCamera).OrthografischeProjectie = false;
        }

        public static Belichting MaakStandaardBelichting(bool SpiegelLichtrichting = false)
        {
            Belichting b = new Belichting();
            ZetStandaardBelichting(b, SpiegelLichtrichting);
            return b;
        }
        public static void ZetStandaardBelichting(Belichting Belichting, bool SpiegelLichtrichting = false)
        {
            // Fixed defaults for shadow and light strengths; only the light direction depends on
            // the mirror flag.
            Belichting.ToonSlagschaduw = true;
            Belichting.SlagschaduwVerzadiging = 0.85;
            Belichting.IsCameraLicht = false;
            Belichting.LichtbronSterkte = 0.4;
            Belichting.LichtSchittering = 0.333;
            Belichting.OmgevinglichtSterkte = 0.8;
            DhGeRichting lichtval = new DhGeRichting(1.0, -0.5, -1.2);
            if (SpiegelLichtrichting)
            {
                lichtval.x = -lichtval.x;
                lichtval.y = -lichtval.y;
            }
            Belichting.Lichtval = lichtval;
        }

        public static Lamp MaakHogeLichtenLampVoorGeometrie(DhGeBoundingBox box, bool SpiegelLichtrichting = false)
        {
            DhGePunt midden = box.Midden;
            // The offset from the box centre to one corner sets the lamp: it sits at twice the
            // offset vector taken as a point and shines along the negated offset. Mirroring
            // negates x and y of the offset.
            DhGePunt hoek = box.RechtsOnderAchter - midden;

            if (SpiegelLichtrichting)
            {
                hoek.x = -hoek.x;
                hoek.y = -hoek.y;
            }
            return new Lamp
            {
                Positie = new DhGePunt(hoek * 2.0),
                Richting = new DhGeRichting(-hoek),
                RadiusHoek = 30.0,
                IsAan = true,
                AfzwakHoek = 10.0,
                LichtbronSterkte = 0.4,
                LichtSchittering = 0.7,
                Kleur = Color.FromArgb(0xE8, 0xFB, 0xEE),
            };
        }

        public static Lamp MaakInvulLampVoorGeometrie(DhGeBoundingBox box, bool SpiegelLichtrichting = false)
        {
            DhGePunt midden = box.Midden;

            // The fill lamp uses the left corner instead of the right, three times the offset, a
            // wider cone and weaker light than the highlight lamp.
            DhGePunt hoek = box.LinksOnderAchter - midden;

            if (SpiegelLichtrichting)
            {
                hoek.x = -hoek.x;
                hoek.y = -hoek.y;
            }
            return new Lamp
            {
                Positie = new DhGePunt(hoek * 3.0),
                Richting = new DhGeRichting(-hoek),
                RadiusHoek = 80.0,
                IsAan = true,
                AfzwakHoek = 10.0,
                LichtbronSterkte = 0.2,
                LichtSchittering = 0.1,
                Kleur = Color.FromArgb(255, 255, 255),
            };
        }

        public static System.Drawing.Bitmap Bepaal2DModel(DhGe2DModel GeomModel, DhGeGeometrie GeomContainer,
            DhInstantie Inst, int Breedte, int Hoogte, int Schaal, GebruikerSmaakType Smaak, Color Achtergrondkleur,
            ElementFilters ElementFilter, bool Opruimen = false, bool ZoomGeheel = true, DhGeBoundingBox ZoomBox = null)
        {
            System.Drawing.Bitmap BitMap = null;
            try
            {
                // As with the 3D mapper, one mapper per thread is created with the first size and
                // reused; later calls only update width and height.
                if (mMapper2D == null)
                {
                    mMapper2D = new Dh2DMapper.Dh2DMapper(Breedte, Hoogte);

                    // DataExtractor.Initieer is geweest, dus:
                    mMapper2D.Paden = new string[]
                    { 
                        DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Buro),
                        DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro)
                    };
                }
                else
                {
                    // bestaande mapper hergebruiken, alleen de afmetingen bijwerken
                    if (mMapper2D.Breedte != Breedte)
                        mMapper2D.Breedte = Breedte;
                    if (mMapper2D.Hoogte != Hoogte)
                        mMapper2D.Hoogte = Hoogte;
                }
                mMapper2D.AchtergrondKleur = Achtergrondkleur;
                // exceptionele renderoptie voor detailstijl van 2d maken
                mMapper2D.ElementFilter = ElementFilter;

                DhGe2DModel AfbeeldModel = GeomModel.GeefAfbeeldModel() as DhGe2DModel;

                DhGeInvalshoek Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie2D);
                Invalshoek.GebruikerSmaak = Smaak;
                // The viewing mode comes from the section plane of the source model, so the
                // display definitions match the view being drawn.
                SnedeType snedeType = DhGe2DModel.BasisVlakNaarSnede(GeomModel.SnedeVlak);
                Invalshoek.ZetKijkwijze(snedeType);
                BepaalAfbeeldDefinities(AfbeeldModel, GeomContainer, Inst, Invalshoek);
                mMapper2D.AfbeeldDefinities = GeomContainer.AfbeeldDefinities;
                mMapper2D.Model = AfbeeldModel;
                mMapper2D.Schaal = Schaal;

                // Three zoom modes: a given ZoomBox centred on the model's box, otherwise the
                // whole model, or the display model's bounding box when ZoomGeheel is false.
                if (ZoomBox != null)
                {
                    DhGeBoundingBox boxDieAfbeeldLaagToonAlsZoom = AfbeeldModel.GeefBoundingBox(Schaal);

                    // Verschuif Zoom, zodat het midden erin past.
                    DhGePunt verplaatsing = boxDieAfbeeldLaagToonAlsZoom.LinksOnderVoor;
                    // The zoom field starts at the model box's lower corner shifted by half the
                    // size difference per axis. Example: a model box from x 0 with length 1000 and
                    // a zoom length of 400 gives a field from x 300 to 700.
                    verplaatsing.x += (boxDieAfbeeldLaagToonAlsZoom.Lengte - ZoomBox.Lengte) / 2;
                    verplaatsing.y += (boxDieAfbeeldLaagToonAlsZoom.Hoogte - ZoomBox.Hoogte) / 2;
                    verplaatsing.z += (boxDieAfbeeldLaagToonAlsZoom.Diepte - ZoomBox.Diepte) / 2;

                    DhGeBoundingBox field = new DhGeBoundingBox(verplaatsing, ZoomBox.Lengte, ZoomBox.Hoogte, ZoomBox.Diepte);
                    mMapper2D.ZetZoom(field);
                }
                else if (ZoomGeheel)
                    mMapper2D.ZetZoomGeheel();
                else // zoomen op de omhullende van het afbeeldmodel
                    mMapper2D.ZetZoom(AfbeeldModel.GeefBoundingBox(Schaal));
                mMapper2D.ToonModel(out BitMap);
            }
            catch (Exception exc)
            {
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAAL2DMOD1", DhDbLogSeverity.Error, 
                    "Afbeelding maken van 2D model is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                System.Diagnostics.Trace.Fail("Afbeelding maken van 2D model is niet gelukt.", exc.Message.Replace(Environment.NewLine, ""));
                BitMap = null;
            }
            finally
            {
                // Same clean-up rule as in the 3D method: with Opruimen the mapper is disposed in
                // finally, also after a failure.
                if (Opruimen && mMapper2D != null)
                {
                    mMapper2D.Dispose();
                    mMapper2D = null;
                }
            }
            return BitMap;
        }
        
        /// <summary>
        /// Zet een geometrie om in een 2d viewer
        /// </summary>
        /// <param name="GeomContainer">De container met daarin onder andere de Afbeelddefinities</param>
        public static void Bepaal2DModel(DhGe2DModel GeomSnede, DhGeGeometrie GeomContainer,
            DhInstantie Inst, Dh2DViewer.Dh2DViewer Viewer, GebruikerSmaakType Smaak)
        {
            try
            {
                DhGe2DModel AfbeeldModel = GeomSnede.GeefAfbeeldModel() as DhGe2DModel;

                DhGeInvalshoek Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie2D);
                Invalshoek.GebruikerSmaak = Smaak;
                SnedeType snedeType = DhGe2DModel.BasisVlakNaarSnede(GeomSnede.SnedeVlak);
                Invalshoek.ZetKijkwijze(snedeType);
                BepaalAfbeeldDefinities(AfbeeldModel, GeomContainer, Inst, Invalshoek);
                Viewer.AfbeeldDefinities = GeomContainer.AfbeeldDefinities;
                Viewer.Model = AfbeeldModel;
            }
            catch (Exception exc)
            {
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAAL2DMOD2", DhDbLogSeverity.Error, 
                    "Tonen van 2D model is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                System.Diagnostics.Trace.Fail("Tonen van 2D model is niet gelukt.", exc.Message.Replace(Environment.NewLine, ""));
                // On failure the viewer is cleared so it does not keep a half-set model.
                Viewer.AfbeeldDefinities = null;
                Viewer.Model = null;
            }
        }


        /// <summary>
        /// Genereert een afbeelding van een geometriemodel met een horizontale hulplijn op hoogte 0
        /// </summary>
        /// <param name="GeomContainer">De container met daarin onder andere de Afbeelddefinities</param>
        public static System.Drawing.Bitmap Bepaal2DModelMetHulplijn(DhGe2DModel GeomModel, DhGeGeometrie GeomContainer, 
            DhInstantie Inst, int Breedte, int Hoogte, int Schaal, GebruikerSmaakType Smaak, Color Achtergrondkleur, 
            ElementFilters ElementFilter)
        {
            System.Drawing.Bitmap BitMap = null;
            try
            {
                // A separate mapper is used here instead of the thread's shared one, and it is
                // disposed after drawing.
                Dh2DMapper.Dh2DMapper lMapper = new Dh2DMapper.Dh2DMapper(Breedte, Hoogte);

                // DataExtractor.Initieer is geweest, dus:
                lMapper.Paden = new string[] 
                    { 
                        DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Buro),
                        DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro)
                    };

                lMapper.AchtergrondKleur = Achtergrondkleur;
                // exceptionele renderoptie voor detailstijl van 2d maken
                lMapper.ElementFilter = ElementFilter;

                DhGe2DModel AfbeeldModel = GeomModel.GeefAfbeeldModel() as DhGe2DModel;

                DhGeInvalshoek Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie2D);
                Invalshoek.GebruikerSmaak = Smaak;
                SnedeType snedeType = DhGe2DModel.BasisVlakNaarSnede(GeomModel.SnedeVlak);
                Invalshoek.ZetKijkwijze(snedeType);

                BepaalAfbeeldDefinities(AfbeeldModel, GeomContainer, Inst, Invalshoek);

                // de definities van de geometriecontainer aanvullen met een stippellijnstijl voor de hulplijn
                Guid lijnstijlId = Guid.NewGuid();
                // A new definitions container is built from the geometry's definitions plus a red
                // dashed line style under a fresh id, which the guide line refers to.
                DhGeDefinities lGemengdeContainer = new DhGeDefinities(GeomContainer.AfbeeldDefinities);
                DhGeSchaalLijnStijl overhangLijnStijl = new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
                overhangLijnStijl.Kleur = Color.Red;
                overhangLijnStijl.LijnType = DashStyle.Dash;
                DhGeTekenStijl overhangDefinitie = new DhGeTekenStijl();
                overhangDefinitie.ObjectId = lijnstijlId;
                overhangDefinitie.LijnStijl.Add(overhangLijnStijl);
                lGemengdeContainer.Add(overhangDefinitie);

                lMapper.AfbeeldDefinities = lGemengdeContainer;

                // The guide line runs at y 0 and reaches 50 past the model on each side: a model
                // from x 0 to 1200 gives a line from -50 to 1250.
                double hmarge = 50.0;

                double xmin = AfbeeldModel.BoundingBox.XMin - hmarge;
                double xmax = AfbeeldModel.BoundingBox.XMax + hmarge;
                double y = 0.0;

                BitMap = ToonModelMetHorizontaleHulplijn(lMapper, xmin, xmax, y, AfbeeldModel, lijnstijlId);

                lMapper.Dispose();
            }
            catch (Exception exc)
            {
                DhDbLog.LogError("CYMELIA_DATAEXTR_BEPAAL2DMODHL", DhDbLogSeverity.Error, 
                    "Afbeelding maken van 2D model is niet gelukt: " + exc.Message.Replace(Environment.NewLine, ""));
                System.Diagnostics.Trace.Fail("Afbeelding maken van 2D model is niet gelukt.", exc.Message.Replace(Environment.NewLine, ""));
                BitMap = null;
            }
            return BitMap;
        }

        /// <summary>
        /// Genereert een afbeelding met een horizontale hulplijn op hoogte Y
        /// </summary>
        private static System.Drawing.Bitmap ToonModelMetHorizontaleHulplijn(Dh2DMapper.Dh2DMapper Mapper, 
            double BeginX, double EindX, double Y, DhGe2DModel AfbeeldModel, Guid HulplijnStijlID)
        {
            DhGePunt BeginPunt = new DhGePunt(BeginX, Y, 0.0);
            DhGePunt EindPunt = new DhGePunt(EindX, Y, 0.0);
            return ToonModelMetHulplijn(Mapper, BeginPunt, EindPunt, AfbeeldModel, HulplijnStijlID);
        }

        /// <summary>
        /// Genereert een afbeelding met een hulplijn van BeginPunt naar EindPunt
        /// </summary>
        private static System.Drawing.Bitmap ToonModelMetHulplijn(Dh2DMapper.Dh2DMapper Mapper, DhGePunt BeginPunt, DhGePunt EindPunt, 
            DhGe2DModel AfbeeldModel, Guid HulplijnStijlID)
        {
            // A null display model is refused with an exception before anything is drawn.
            if (AfbeeldModel == null) throw new LorsaLin.DhException("Afbeeldmodel is niet geinitieerd.");
            System.Drawing.Bitmap Bm = null;
            
            // The line gets a new object id; an element already under that id would be replaced,
            // otherwise the line is added, and it stays in the display model afterwards.
            DhGeObjectId Id = new DhGeObjectId();

            // nieuw element toevoegen
            DhGe1DElement Hulplijn = new DhGe1DElement(new DhGePolylijn(BeginPunt, EindPunt), new DhGeSchaalSet(true));
            Hulplijn.ObjectId = Id;
            Hulplijn.StijlObjectId = HulplijnStijlID;
            if (AfbeeldModel.IndexOf(Id) == -1)
                AfbeeldModel.Add(Hulplijn);
            else
                AfbeeldModel[Id] = Hulplijn;

            Mapper.Model = AfbeeldModel;

            // Zooming to the whole model after adding the line keeps the line's margins in the
            // picture.
            Mapper.ZetZoomGeheel();

            // afbeelden
            Mapper.ToonModel(out Bm);

            return Bm;
        }

        public static string BepaalCadCode(DhDbObject DbObj)
        {
            // Never null: a missing item or a value that is not a string gives an empty string.
            string CadCode = String.Empty;
            DhItem Item = DbObj.Items["CadCode_VrijTekenen"];
            if (Item != null)
            {
                CadCode = Item.Waarde as string;
                if (CadCode == null)
                    CadCode = String.Empty;
            }

            return CadCode;
        }
        public static string BepaalBedrijfsCadCode(DhInstantie Inst)
        {
            // The code comes from the instance's company, see BepaalBedrijf; any missing link
            // gives an empty string. MaakExportGeometrie uses it to fill the CadCode marker.
            BedrInfo prf = BepaalBedrijf(Inst);
            if (prf == null)
                return String.Empty;

            DhBouwObject BedrBo = Model[prf.BOID] as DhBouwObject;
            if (BedrBo == null)
                return String.Empty;

            if (BedrBo.Items["CadCode_Naam"] != null)
            {
                if (BedrBo.Items["CadCode_Naam"].Waarde != null &&
                   BedrBo.Items["CadCode_Naam"].Waarde is string)
                {
                    return BedrBo.Items["CadCode_Naam"].Waarde as string;
                }
                else
                    return String.Empty;
            }
            else
                return String.Empty;
        }
        public static string BepaalPlaatsingslaag(DhDbObject Obj)
        {
            return BepaalPlaatsingslaag(Obj, false);
        }
        /// <summary>
        /// Haalt de plaatsingslaag eruit of het bereik ervan
        /// </summary>
        public static string BepaalPlaatsingslaag(DhDbObject Obj, bool AlleenInBereik)
        {
            //haal allereerst de NL-SfB Tabel 1 binnen
            string NlSfbTabel1Waarde = string.Empty;
            // Without AlleenInBereik the value is taken from Waarde, then DefaultWaarde, then
            // ForfaitaireWaarde, and the first non-null one wins.
            DhItemEigenschap ItmEig = Obj.Items["NL-SfB tabel 1"] as DhItemEigenschap;
            if (ItmEig != null)
            {
                if (!AlleenInBereik)
                {
                    if (ItmEig.Waarde != null)
                        NlSfbTabel1Waarde = ItmEig.Waarde.ToString();
                    else if (ItmEig.DefaultWaarde != null)
                        NlSfbTabel1Waarde = ItmEig.DefaultWaarde.ToString();
                    else if (ItmEig.ForfaitaireWaarde != null)
                        NlSfbTabel1Waarde = ItmEig.ForfaitaireWaarde.ToString();
                }

                //nu eventueel haal eerst de bereiken erbij en uiteindelijk het bereik
                if (string.IsNullOrEmpty(NlSfbTabel1Waarde))
                {
                    // With no value, or when only the range is asked for, the first value of the
                    // first list in the strictest range is used; an empty string comes back when
                    // nothing is found.
                    DhBereik lBereik = ItmEig.StrengsteBereik;
                    if (lBereik != null && lBereik.Count > 0)
                    {
                        DhBereikLijst NlSfbTabel1BereikLijst = lBereik[0] as DhBereikLijst;
                        if (NlSfbTabel1BereikLijst != null && NlSfbTabel1BereikLijst.Waarden.Count > 0)
                            NlSfbTabel1Waarde = NlSfbTabel1BereikLijst.Waarden[0].ToString();
                    }
                }
            }
            return NlSfbTabel1Waarde;
        }

        /// <summary>
        /// Haalt de ifcclass eruit
        /// </summary>
        public static string BepaalIFCClass(DhDbObject DbObj)
        {
            // An empty string, never null, is returned for a null object, a missing item, or a
            // value that is empty or not a string.
            string ifcClass = string.Empty;
            if (DbObj == null)
                return ifcClass;
            DhItem lItem = DbObj.Items["IfcClass"];
            if (lItem != null)
            {
                ifcClass = lItem.Waarde as string;
                if (string.IsNullOrEmpty(ifcClass))
                    ifcClass = string.Empty;
            }
            return ifcClass;
        }

        /// <summary>
        /// Controleert of een NL-SfB tabel 1 waarde voorkomt in de meegegeven groepen
        /// </summary>
        /// <param name="NL_SFB_Tabel1Waarde">De te controleren waarde</param>
        /// <param name="groepen">De toegestane waarden</param>
        private static bool VoldoetNlSfbTabel1WaardeAanGroep(string NL_SFB_Tabel1Waarde, string[] groepen)
        {
            foreach (string groep in groepen)
            {
                // Exact, case-sensitive comparison, so "28.1" does not match "28.10".
                if (groep == NL_SFB_Tabel1Waarde)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Haal de materiaal naam uit de instantie
        /// </summary>
        private static string GeefMateriaalDONaam(DhInstantie Inst)
        {
            // Only materials have a group name: the name of the first Materiaalgroep part object,
            // or an empty string when there is none.
            if (Inst.Klasse == DhDbKlasseEnum.Materiaal)
            {
                DhDbObjectenLijst MateriaalLijst = (Inst as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.Materiaalgroep);
                if (MateriaalLijst.Count > 0)
                    return MateriaalLijst[0].Naam;
                else
                    return "";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Controleert of de meegegeven instantie een Beam is
        /// </summary>
        /// <param name="Inst">De te controleren instantie</param>
        /// <returns>true als het een beam is. anders false</returns>
        public static bool IsBeam(DhInstantie Inst)
        {
            if (Inst == null)
                return false;
            // The checks run in order and the first decisive one wins: IFC class compared
            // case-insensitively, then the material group name, then the NL-SfB table 1 code.
            string ifcClass = BepaalIFCClass(Inst);
            if (ifcClass.ToUpper() == "IFCBEAM")
                return true;
            if (ifcClass.ToUpper() == "IFCCOLUMN")
                return false;
            //als het een materiaal is met de benaming funderingsbalk
            if (GeefMateriaalDONaam(Inst).ToLower() == "funderingsbalk")
                return true;

            string[] x = { "28", "28.1", "28.11", "28.12" };
            string NlSfbTabel1Waarde = BepaalPlaatsingslaag(Inst);
            // An explicit code must be one of the listed codes; with no code the item's range is
            // tested against them. Example: when neither IFC class nor material decides, "28.12"
            // makes an instance a beam but not a column, while "28.1" satisfies both lists.
            if (NlSfbTabel1Waarde == string.Empty)
                return VoldoetNlSfbTabel1WaardeAanBereik(Inst, x);
            else
                return VoldoetNlSfbTabel1WaardeAanGroep(NlSfbTabel1Waarde, x);
        }
        /// <summary>
        /// Controleert of de meegegeven instantie een Kolom is
        /// </summary>
        /// <param name="Inst">De te controleren instantie</param>
        /// <returns>true als het een kolom is. anders false</returns>
        public static bool IsColumn(DhInstantie Inst)
        {
            if (Inst == null)
                return false;
            string ifcClass = BepaalIFCClass(Inst);
            if (ifcClass.ToUpper() == "IFCCOLUMN")
                return true;
            if (ifcClass.ToUpper() == "IFCBEAM")
                return false;
            //als het een materiaal is met de benaming funderingspaal
            if (GeefMateriaalDONaam(Inst).ToLower() == "funderingspaal")
                return true;
            string NlSfbTabel1Waarde = BepaalPlaatsingslaag(Inst);
            // Same codes as in IsBeam except "28.12".
            string[] x = { "28", "28.1", "28.11" };
            if (NlSfbTabel1Waarde == string.Empty)
                return VoldoetNlSfbTabel1WaardeAanBereik(Inst, x);
            else
                return VoldoetNlSfbTabel1WaardeAanGroep(NlSfbTabel1Waarde, x);
        }

        /// <summary>
        /// Kijkt of de geometrie een extrusiegeometrie is: een modelplaatsing met variabele hoogte,
        /// of lijnvormige definities in de aanzichten.
        /// </summary>
        /// <param name="Geom">De geometrie die moet worden onderzocht</param>
        /// <returns>true als de opgegeven geometrie voldoet aan de voorwaarden. Anders false.</returns>
        public static bool IsExtrusieGeometrie(DhGeGeometrie Geom)
        {
            bool extrusie = false;
            if (Geom == null)
                return false;
            // Any model placement in Model2D5 with variable element height settles the answer at
            // once.
            foreach (DhGeModelPlaatsing mp in Geom.Model2D5.OfType<DhGeModelPlaatsing>())
            {
                if ((mp.HoogteInfo != null) && mp.HoogteInfo.ElementHoogteVariabel)
                {
                    extrusie = true;
                    break;
                }
            }
            if (!extrusie)
            {
                // Only filled top, left, right and front views count. A DhGe2DLijnvormigeDefinitie
                // sets true and the loop goes on; a DhGe2DObleroParametrischeDefinitie or
                // DhGe2DVlakvormigeDefinitie sets false and stops, so a line view followed by a
                // plane view gives false. Other types leave the value unchanged.
                for (int i = 0; i < Geom.Snedes.Count; i++)
                {
                    DhGe2DModel SNEDE = Geom.Snedes[i];
                    if (SNEDE.Count > 0)
                    {
                        SnedeType TYPE = DhGe2DModel.BasisVlakNaarSnede(SNEDE.SnedeVlak);
                        if ((TYPE != SnedeType.DrieD) && (
                            (TYPE == SnedeType.BovenAanzicht) || (TYPE == SnedeType.LinkerAanzicht) ||
                            (TYPE == SnedeType.RechterAanzicht) || (TYPE == SnedeType.VoorAanzicht)))
                        {
                            if (SNEDE is DhGe2DLijnvormigeDefinitie)
                                extrusie = true;
                            else if (SNEDE is DhGe2DObleroParametrischeDefinitie) { extrusie = false; break; }
                            else if (SNEDE is DhGe2DVlakvormigeDefinitie) { extrusie = false; break; }
                        }
                    }
                }
            }
            return extrusie;
        }

        /// <summary>
        /// Kijkt of alle gevulde snedes (behalve het 3D model) vlakvormige of lijnvormige definities zijn
        /// </summary>
        /// <param name="Geom">De geometrie die moet worden onderzocht</param>
        /// <returns>true als de opgegeven geometrie voldoet aan de voorwaarden. Anders false.</returns>
        public static bool IsVlakVormigePlaatsingVoorSchil(DhGeGeometrie Geom)
        {
            bool vlak = false;
            // The answer starts false, so at least one matching non-3D section is needed; every
            // filled non-3D section must be typed "2d vlakvormige definitie" or "2d lijnvormige
            // definitie" in lower case, and the first other type gives false.
            for (int i = 0; i < Geom.Snedes.Count; i++)
            {
                DhGe2DModel SNEDE = Geom.Snedes[i];
                if (SNEDE.Count > 0)
                {
                    SnedeType TYPE = DhGe2DModel.BasisVlakNaarSnede(SNEDE.SnedeVlak);
                    if (TYPE != SnedeType.DrieD)
                    {
                        if ((SNEDE.TypeNaam.ToLower() == "2d vlakvormige definitie") || (SNEDE.TypeNaam.ToLower() == "2d lijnvormige definitie"))
                            vlak = true;
                        else
                        {
                            vlak = false;
                            break;
                        }
                    }
                }
            }
            return vlak;
        }

        /// <summary>
        /// Kijkt of het model abstract is
        /// </summary>
        /// <param name="Model">Het model dat onderzocht moet worden</param>
        /// <returns>true als het model abstract is, anders false</returns>
        public static bool IsAbstractModel(DhGeElementen Model)
        {
            // An empty model counts as abstract; otherwise its "Abstract" info has to read TRUE in
            // any letter case.
            if (Model.Count == 0)
                return true;
            string abs  = Model.GeefInfo("Abstract");
            return ((!string.IsNullOrEmpty(abs)) && (abs.ToUpper() == "TRUE"));
        }
        /// <summary>
        /// Kijkt of het model abstract is, rekening houdend met het bedrijfsprofiel
        /// </summary>
        public static bool IsAbstractModel(BedrInfo Bedr, DhGeElementen Model)
        {
            // No company, or the abstract company, means the model is reported as not abstract
            // whatever it contains.
            if (Bedr == null || Bedr == BedrInfo.AbstractBedr)
                return false;
            return IsAbstractModel(Model);
        }

        /// <summary>
        /// Kijkt of 3D CAD abstract is
        /// </summary>
        /// <param name="Geom">De geometrie die moet worden onderzocht</param>
        /// <returns>true als het 3D model abstract is, anders false</returns>
        public static bool HeeftAbstracte3DCAD(BedrInfo Bedr, DhGeGeometrie Geom)
        {
            if (Bedr == null || Bedr == BedrInfo.AbstractBedr)
                return false;
            string GeenVulling;
            // Both 3D models empty: abstract, with a warning.
            if ((Geom.Model2D5.Count == 0) && (Geom.Model3D.Count == 0))
            {
                GeenVulling = "Geen vulling van 3D modellen: Model2D5 en Model3D zijn leeg. (De 3D CAD wordt abstract beschouwd.)";
                System.Diagnostics.Trace.Fail(GeenVulling);
                DhDbLog.LogWarning("CYMELIA_DATAEXTR_HEEFTABSTR3DCAD1", DhDbLogSeverity.Warning, GeenVulling);
                return true;
            }
            // Exactly one of the two filled: that model alone decides, after a warning.
            if ((Geom.Model2D5.Count == 0) ^ (Geom.Model3D.Count == 0))
            {
                GeenVulling = string.Format("Ongelijke vulling van 3D modellen: Model2D5 is {0}leeg en Model3D is {1}leeg.", 
                    Geom.Model2D5.Count == 0 ? "" : "niet ",
                    Geom.Model3D.Count == 0 ? "" : "niet ");
                System.Diagnostics.Trace.Fail(GeenVulling);
                DhDbLog.LogWarning("CYMELIA_DATAEXTR_HEEFTABSTR3DCAD2", DhDbLogSeverity.Warning, GeenVulling);
                return IsAbstractModel(Geom.Model2D5.Count > 0 ? Geom.Model2D5 : Geom.Model3D);
            }
            bool l = IsAbstractModel(Geom.Model2D5);
            bool r = IsAbstractModel(Geom.Model3D);
            // Both filled: a shared answer is returned; when they differ the CAD counts as
            // abstract and a warning is logged.
            if (l == r)
                return l;
            string OngelijkeAbstracte = string.Format("Ongelijke abstractheid van 3D modellen: Model2D5 is {0}abstract en Model3D is {1}abstract. (De 3D CAD wordt abstract beschouwd.)",
                l ? "" : "niet ", r ? "" : "niet ");
            System.Diagnostics.Trace.Fail(OngelijkeAbstracte);
            DhDbLog.LogWarning("CYMELIA_DATAEXTR_HEEFTABSTR3DCAD3", DhDbLogSeverity.Warning, OngelijkeAbstracte);
            return true;
        }

        public static DhGeGeometrie MaakExportGeometrie(DhGeGeometrie Bron, DhInstantie Inst, GebruikerSmaakType Smaak)
        {
            return MaakExportGeometrie(Bron, Inst, Smaak, Smaak);
        }
        public static DhGeGeometrie MaakExportGeometrie(DhGeGeometrie Bron, DhInstantie Inst,
            GebruikerSmaakType Smaak2D, GebruikerSmaakType Smaak3D)
        {
            // Unlike most lookups here, missing input is thrown to the caller instead of yielding
            // null.
            if (Bron == null || Inst == null)
                throw new CYMELIA.CYMELIAArgumentNullException("Geen brongeometrie of broninstantie aangeleverd.");
            DhGeGeometrie Geom = new DhGeGeometrie();

            // The display definitions are assigned from the source, while model definitions,
            // sections and 3D models are taken through Copy().
            Geom.AfbeeldDefinities = Bron.AfbeeldDefinities;

            Geom.ModelDefinities.AddRange(Bron.ModelDefinities.Copy() as DhGeModelDefinities);

            DhGeInvalshoek Invalshoek;
            for (int i = 0; i < Bron.Snedes.Count; i++)
            {
                // Each section gets display definitions for the 2D taste and for the viewing mode
                // of its own plane; Snedes.Last is the section just added.
                Geom.Snedes.Add(Bron.Snedes[i].Copy() as DhGe2DModel) ;
                Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie2D);
                Invalshoek.GebruikerSmaak = Smaak2D;
                SnedeType TYPE = DhGe2DModel.BasisVlakNaarSnede(Bron.Snedes[i].SnedeVlak);
                Invalshoek.ZetKijkwijze(TYPE);
                BepaalAfbeeldDefinities(Geom.Snedes.Last, Geom, Inst, Invalshoek);
            }

            // afbeelddefinities van de 3D modellen
            Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D);
            Invalshoek.GebruikerSmaak = Smaak3D;

            // Both 3D models are given definitions with one shared 3D angle using Smaak3D.
            Geom.Model2D5 = Bron.Model2D5.Copy() as DhGe3DModel;
            BepaalAfbeeldDefinities(Geom.Model2D5, Geom, Inst, Invalshoek);
            Geom.Model3D = Bron.Model3D.Copy() as DhGe3DModel;
            BepaalAfbeeldDefinities(Geom.Model3D, Geom, Inst, Invalshoek);

            // afbeelddefinities van de modeldefinities
            Invalshoek = new DhGeInvalshoek(DimensieType.Dimensie2D);
            Invalshoek.GebruikerSmaak = Smaak2D;
            // Model definitions are not tied to one view, so their angle has an undetermined
            // viewing mode.
            Invalshoek.Kijkwijze = KijkwijzeType.Onbepaald;
            IDhGeModelDefinitie dfn = Geom.ModelDefinities.GetFirst();
            while (dfn != null)
            {
                BepaalAfbeeldDefinities(dfn.Elementen, Geom, Inst, Invalshoek);
                dfn = Geom.ModelDefinities.GetNext();
            }
            
            // en nog bedrijfssubstities op CadCodes doen
            string Bedrijfscode = BepaalBedrijfsCadCode(Inst);
            // Done after all definitions are set up; an empty company code leaves the marker in
            // place.
            SubstitueerBedrijfsCadCode(Geom, Bedrijfscode);
            
            return Geom;
        }

        /// <summary>
        /// Vervangt de bedrijfscode-wildcard in de CadCodes van de geometrie door de opgegeven bedrijfscode
        /// </summary>
        public static void SubstitueerBedrijfsCadCode(DhGeGeometrie GeoView, string Bedrijfscode)
        {
            // Without a company code nothing changes, so the marker stays in the codes.
            if (string.IsNullOrEmpty(Bedrijfscode))
                return;
            string CadCode;
            string NieuweCadcode;
            List<System.Collections.DictionaryEntry> AanTePassenLijst = new List<System.Collections.DictionaryEntry>();
            // Renames are gathered during the GetFirst/GetNext walk and applied after it, so the
            // walk runs over an unchanged set of definitions.
            IDhGeModelDefinitie DeffBasis = GeoView.ModelDefinities.GetFirst();
            while (DeffBasis != null)
            {
                CadCode = DeffBasis.Code;
                if (VervangBedrijfscode(CadCode, Bedrijfscode, out NieuweCadcode))
                    AanTePassenLijst.Add(new System.Collections.DictionaryEntry(CadCode, NieuweCadcode));
                DeffBasis = GeoView.ModelDefinities.GetNext();
            }
            foreach (System.Collections.DictionaryEntry en in AanTePassenLijst)
                GeoView.HernoemModelDefinitie(en.Key as string, en.Value as string);

            // A second walk updates the CadCode info of element-type definitions, which is
            // separate from the definition codes renamed above.
            DeffBasis = GeoView.ModelDefinities.GetFirst();
            while (DeffBasis != null)
            {
                if (DeffBasis is DhGeElementen)
                {
                    CadCode = (DeffBasis as DhGeElementen).GeefInfo("CadCode");
                    if (VervangBedrijfscode(CadCode, Bedrijfscode, out NieuweCadcode))
                        (DeffBasis as DhGeElementen).ZetInfo("CadCode", NieuweCadcode);
                }
                DeffBasis = GeoView.ModelDefinities.GetNext();
            }

            // The 3D models and every section carry their own CadCode info, each replaced the same
            // way.
            CadCode = GeoView.Model2D5.GeefInfo("CadCode");
            if (VervangBedrijfscode(CadCode, Bedrijfscode, out NieuweCadcode))
                GeoView.Model2D5.ZetInfo("CadCode", NieuweCadcode);
            CadCode = GeoView.Model3D.GeefInfo("CadCode");
            if (VervangBedrijfscode(CadCode, Bedrijfscode, out NieuweCadcode))
                GeoView.Model3D.ZetInfo("CadCode", NieuweCadcode);

            for (int i = 0; i < GeoView.Snedes.Count; i++)
            {
                CadCode = GeoView.Snedes[i].GeefInfo("CadCode");
                if (VervangBedrijfscode(CadCode, Bedrijfscode, out NieuweCadcode))
                    GeoView.Snedes[i].ZetInfo("CadCode", NieuweCadcode);
            }
        }

        /// <summary>
        /// Vervangt de bedrijfscode-wildcard in de meegegeven cadcode door de bedrijfscode
        /// </summary>
        /// <returns>true als de wildcard is vervangen</returns>
        private static bool VervangBedrijfscode(string AanTePassenCadcode, string Bedrijfscode, out string NieuweCadcode)
        {
            // The output starts as the input, so a code without the marker comes back unchanged
            // with false. Every occurrence is replaced: "©©-deur" with company code "ABC" becomes
            // "ABC-deur".
            NieuweCadcode = AanTePassenCadcode;
            if (AanTePassenCadcode.IndexOf(cBedrijfscodeWildcard) >= 0)
            {
                NieuweCadcode = AanTePassenCadcode.Replace(cBedrijfscodeWildcard, Bedrijfscode);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Kijkt of het bereik van het NL-SfB tabel 1 item voldoet aan een van de opgegeven waarden
        /// </summary>
        public static bool VoldoetNlSfbTabel1WaardeAanBereik(DhDbObject DbObj, string[] Waarden)
        {
            //haal allereerst de NL-SfB Tabel 1 binnen
            DhItemEigenschap lEigItm = DbObj.Items["NL-SfB tabel 1"] as DhItemEigenschap;
            // False when the item, its strictest range or any entry in that range is missing;
            // otherwise true as soon as one value fits the range for the item's value type.
            if (lEigItm != null)
            {
                DhBereik Bereik = lEigItm.StrengsteBereik;
                if (Bereik == null)
                    return false;
                if (Bereik.Count == 0)
                    return false;

                foreach (string Waarde in Waarden)
                {
                    if (Bereik.VoldoetWaarde(Waarde, lEigItm.WaardeType))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Zoekt het item in het magazijnmodel dat overeenkomt met het opgegeven item.
        /// </summary>
        /// <param name="magazijnModel">Het magazijnmodel waarin wordt gezocht.</param>
        /// <param name="opbouw">Het oorspronkelijke item.</param>
        private static DhItem ItemNaarMagazijnItem(DhModel magazijnModel, DhItem opbouw)
        {
            // Matching goes by ids: the object with the same id in the warehouse model, then the
            // item with the same id in that object.
            DhDbObject magazijninstantie = magazijnModel[opbouw.DbObject.ObjectId];
            if (magazijninstantie == null)
                return null; // object niet in het magazijn

            return magazijninstantie.Items[opbouw.ObjectId];
        }

        /// <summary>
        /// Bepaalt het opbouw-item in het magazijn dat hoort bij het kenmerkitem, het groepskenmerkitem of het bronitem van het opgegeven opbouw-item.
        /// </summary>
        /// <param name="magazijn">Het projectmagazijn.</param>
        public static DhItemOpbouw BepaalMagazijnBronOpbouwItemOpbouw(DhModel magazijn, DhItemOpbouw opbouw)
        {
            if (opbouw == null)
                return null;

            // Order of preference: the warehouse counterpart of KenmerkItem with its own value,
            // then of GroepsKenmerkItem with its own value, then of BronItem with or without one;
            // null when none is found.
            if (opbouw.KenmerkItem != null)
            {
                DhItemOpbouw checkMethMagItem = ItemNaarMagazijnItem(magazijn, opbouw.KenmerkItem) as DhItemOpbouw;
                if (checkMethMagItem != null && checkMethMagItem.HeeftEigenWaarde)
                    return checkMethMagItem;
            }

            if (opbouw.GroepsKenmerkItem != null)
            {
                DhItemOpbouw checkFactuur = ItemNaarMagazijnItem(magazijn, opbouw.GroepsKenmerkItem) as DhItemOpbouw;
                if (checkFactuur != null && checkFactuur.HeeftEigenWaarde)
                    return checkFactuur;
            }
            
            // en ook:
            if (opbouw.BronItem != null)
            {
                DhItemOpbouw checkBron = ItemNaarMagazijnItem(magazijn, opbouw.BronItem) as DhItemOpbouw;
                if (checkBron != null)
                    return checkBron;
            }

            return null;
        }
        #region GebruikerSmaak
        /// <summary>
        /// Geeft de items die overeenkomen met de opgegeven applicatie
        /// </summary>
        /// <param name="Instantie">De instantie die moet worden onderzocht</param>
        /// <param name="ApplicatieNaam">De applicatie die moet worden gebruikt om de mapping te bepalen</param>
        public static DhItemMappings GeefApplicatieItems(DhInstantie Instantie, string ApplicatieNaam)
        {
            DhItemMappings Mapping = null;
            // Only Revit hands back a mapping; other applications, or an instance without a method
            // for the application, give null.
            DhApplicatieEnum enuApplicatie = DhApplicatie.GeefApplicatieEnum(ApplicatieNaam);
            DhMethodeApplicatie MethApp = Instantie.GeefApplicatieMethode(enuApplicatie);
            if (MethApp != null)
            {
                switch (enuApplicatie)
                {
                    case DhApplicatieEnum.DhRevit:
                        Mapping = MethApp.Mapping; //de mapping wordt direct gekoppeld
                        break;
                }
            }
            return Mapping;
        }

        public static DhInstantie GeefLocatieMetingInstantie()
        {
            const string LocatieMetingProductlijstID = "9b3e519b-d403-406a-bbd1-0f25e9645c81"; 

            // The instance is built on the first call from this product list and the two extra
            // ids, in the search model and project warehouse of Zoektocht, then cached for all
            // later calls.
            if (mLocatieAanduiding != null) return mLocatieAanduiding;

            Guid Locatiemetingin = new Guid(LocatieMetingProductlijstID);
            DhBasisGuidLijst Speciale = new DhBasisGuidLijst();
            Speciale.Add(new Guid("6a5acd28-ff6a-4624-802a-ab4e78b2fbc6"));
            Speciale.Add(new Guid("a09c01a0-d94c-4d35-aada-a5fc08e174f3"));
            mLocatieAanduiding = InstantieManager.MaakInstantie(CYMELIA.Zoektocht.Model, Locatiemetingin, Speciale, (DhInstantiesModel)CYMELIA.Zoektocht.ProjectMagazijn, null, null, null, null);
            return mLocatieAanduiding;
        }

        /// <summary>
        /// Geeft de relatieve referenties die als doel in de mapping van de methode-applicatie voorkomen
        /// </summary>
        /// <param name="MethApp">De methode-applicatie met de mapping</param>
        private static List<DhRelatieveReferentie> GeefRevitItems(DhInstantie Instantie, DhMethodeApplicatie MethApp)
        {
            List<DhRelatieveReferentie> RelatieveRefLijst = new List<DhRelatieveReferentie>();
            // Only mapping entries whose target is a relative reference are kept, in mapping
            // order.
            for (int i = 0; i < MethApp.Mapping.Count; i++)
            {
                DhRelatieveReferentie Ref = MethApp.Mapping[i].Doel as DhRelatieveReferentie;
                if (Ref != null)
                {
                    RelatieveRefLijst.Add(Ref);
                }
            }
            return RelatieveRefLijst;
        }
        #endregion

        public static bool IsKozijnWizardInstantie(DhInstantie instantie)
        {
            if (instantie == null)
                return false;

            // Ids of the direct part objects are gathered so that membership can be tested below.
            DhDbObjectenLijst deelObjecten = instantie.GeefDeelObjecten();
            DhBasisGuidLijst deelObjectIds = new DhBasisGuidLijst();

            foreach (DhDbObject dbObject in deelObjecten)
                deelObjectIds.Add(dbObject.ObjectId);

            // Both of these two ids must be present, plus at least one of the four checked next;
            // otherwise the answer is false.
            if (!deelObjectIds.Contains(new Guid("c5ccc252-8108-4960-bfbd-b2eb882c847e")))
                return false;

            if (!deelObjectIds.Contains(new Guid("83e880b5-c322-440d-8843-19ba7582161f")))
                return false;
            
            if (deelObjectIds.Contains(new Guid("00a12e4b-b5b5-4a41-bbc3-2de84a406fd4")) ||
                deelObjectIds.Contains(new Guid("6fd29a32-052c-4be0-8aba-ad1598102190")) ||
                deelObjectIds.Contains(new Guid("12e66542-f977-48db-85fc-9ce1ad955ea2")) ||
                deelObjectIds.Contains(new Guid("13ad048b-2757-4653-b2b9-4635c1211a9c")) )
                return true;
            
            return false;
        }
        #endregion
    }
}
