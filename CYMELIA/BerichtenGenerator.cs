/*
 * Builds placement messages for Revit, ALFA/AutoCAD and SOLRADEX from a DhInstantie and its total
 * geometry. Each Plaats method first turns the geometry into an export view: presentation style
 * for 3D and technical style for 2D, after filling unset dikte defaults on cavity-wall build-ups.
 * It then copies export settings, the instance's layer and its IFC class onto a new message.
 * Helpers then attach a readable RFA family, cap Revit detail-level schaal indexes, collect
 * material properties and serialise build-up properties as XML. VulMetRevitCatalogGegevens appends
 * entries to the caller's property list, so that list changes during a call. Separately, style
 * requests from a client are answered, and general detail fields are filled on a message that
 * already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
//
using Regelgeving.Rapportage;
//
using DhAppDhInfoLos;
using DhAfbeeldstijl;
using LorsaLin;
using DhBerichtenService;
using DorviNo;
using DhDbData;
using DhDocument;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;
using FenteNia;
//


namespace CYMELIA
{
    /// <summary>
    /// Deze class bouwt berichten voor plaatsing van items
    /// Zet alle logische berichtopbouw voor plaatsingsberichten naar Revit, ALFA, SOLRADEX of AutoCAD in deze class.
    /// De plaatsing van de berichten zelf kan in verschillende clients staan. Buiten BCB zelf e.g. BCB SOLRADEX Plugin, AutoCAD CYMELIA, BCB VQ, BCB DBS, BCB Zelfpresentatie...
    /// </summary>
    public class BerichtenGenerator
    {
        /// <summary>
        /// Viewkeuze voor 2D Plaatsen
        /// </summary>
        public class ModelKeuze
        {
            /// <summary>
            /// Modelindex (0=2D, 1=3D)
            /// </summary>
            public int Index { get { return mIndex; } }
            /// <summary>
            /// Modelnaam (symbool, label, detail, doorsnede, impressie, projectie, varianten aanzicht)
            /// </summary>
            public string Naam { get { return mNaam; } }
            
            /// <summary>
            /// Modelindex SF_CARTOON [param]
            /// </summary>
            private int mIndex = int.MinValue;
            /// <summary>
            /// Modelnaam SF_CARTOON [param]
            /// </summary>
            private string mNaam = string.Empty;

            /// <summary>
            /// ModelKeuze constructor
            /// </summary>
            /// <param name="Index">Modelindex</param>
            /// <param name="Naam">Modelnaam</param>
            public ModelKeuze(int Index, string Naam)
            {
                // The constructor is the only place Index and Naam are set, so the int.MinValue
                // and empty-string initialisers never survive construction. Naam is compared with
                // == against "symbool" in Plaats2DCADAls2DRevit, which is an ordinal,
                // case-sensitive comparison, so "Symbool" would not select the 2D extrusion
                // action.
                mIndex = Index;
                mNaam = Naam;
            }
        }

        /// <summary>
        /// Detailniveau voor KozijnWizard instanties
        /// </summary>
        public enum eKozijnDetailLevel : int
        {
            DhOngewijzigd = 0,
            /// <summary>
            /// Dh1op50 is the only value PasRevitDetailLevelOverridesToe checks. For a KozijnWizard
            /// instance it sets all three schaal indexes to 5. DhOngewijzigd leaves the indexes as
            /// they came from the export settings.
            /// </summary>
            Dh1op50 = 1,
        }

        /// <summary>
        /// Soort conversie bij Revit plaatsing
        /// </summary>
        public enum eRevitConversie : int
        {
            /// <summary>
            /// Dh3DSolid turns off both 2D conversion flags. In Plaats2DCADAls3DRevit it is also
            /// the only mode under which the reveal (PlacingReveals) check runs.
            /// </summary>
            Dh3DSolid = 1,
            /// <summary>
            /// Dh3Den2DDhg behaves like Dh3Den2DDetail, requesting 2D conversion when a top view
            /// exists, and additionally sets Conversie2DUitDhg on the message.
            /// </summary>
            Dh3Den2DDhg = 2,
            Dh3Den2DDetail = 3,
        }

        /// <summary>
        /// These are the export settings passed to each Revit Plaats method, which copy them field
        /// by field onto the message. KozijnDetailLevel is read only by
        /// PasRevitDetailLevelOverridesToe, and RevitConversie decides the 2D conversion flags in
        /// the Plaats methods.
        /// </summary>
        public class DhRevitExportInstellingen
        {
            public DhRevitExportInstellingen()
            {
                // ALWAYS default FamilyParametersReadOnly to true if there is no user choice
                FamilyParametersReadOnly = true;
            }
            /// <summary>
            /// Is er bij Revit plaatsing een aparte 2d-conversie gewenst?
            /// </summary>
            public eRevitConversie RevitConversie { get; set; }

            /// <summary>
            /// Coarse Revit Detail Level
            /// </summary>
            public int CoarseSchaalsetIndex { get; set; }

            /// <summary>
            /// Medium Revit Detail Level
            /// </summary>
            public int MediumSchaalsetIndex { get; set; }

            /// <summary>
            /// Fine Revit Detail Level
            /// </summary>
            public int FineSchaalsetIndex { get; set; }

            /// <summary>
            /// Naamgeving sub category in Revit
            /// </summary>
            public DhBerichtPlaatsingNaarRevit.eRevitNaamgevingSubcategory RevitNaamgevingSubcategory { get; set; }

            /// <summary>
            /// Family Rename Utility aan of uit
            /// </summary>
            public bool FamilyRenameUtilityActiveren { get; set; }
            /// <summary>
            /// Copied onto the message as SuppressLoadIntoProjectWarning by each of the three Revit
            /// Plaats methods.
            /// </summary>
            public bool SuppressLoadFamilyWarning { get; set; }
            /// <summary>
            /// Additional family parameters read-only or read-write
            /// </summary>
            public bool FamilyParametersReadOnly { get; set; }
            /// <summary>
            /// Enable Material Override for parametric materials
            /// </summary>
            public bool VulMateriaalOverride { get; set; }

            /// <summary>
            /// Enable KozijnDetailLevel 1:50/DH LOO for KozijnWizard instanties.
            /// </summary>
            public eKozijnDetailLevel KozijnDetailLevel { get; set; }
        }

        /// <summary>
        /// Bepaalde voorbereidingen en rekenwerk om het 3D-model te plaatsen in Revit
        /// Bevat tevens de mogelijkheid voor een default plaatsingsactie. (extrusiegeom3d)
        /// </summary>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="RevitExportInstellingen">Revitinstellingen export</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="EigItems">Item-eigenschap</param>
        /// <param name="bouwstatus">bouwstatus van het bericht</param>
        /// <param name="plaatsing">Plaatsingsactie</param>
        /// <returns>PlaatsBericht</returns>
        public static DhBerichtPlaatsingNaarRevit Plaats3DCADRevit(DhGeometrie.DhGeGeometrie Geom, DhRevitExportInstellingen RevitExportInstellingen, DhInstantie instantie, List<DhItemEigenschap> EigItems, DhBerichtPlaatsingNaarCAD.eBouwStatus bouwstatus, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsing)
        {
            // This is the presentation-style export view. It is null when Geom is null, which the
            // top-view check below guards against before reading Snedes.
            DhGeGeometrie GeoView3D = BepaalGeoViewVoor3D(Geom, instantie);
            DhBerichtPlaatsingNaarRevit PostIt = new DhBerichtPlaatsingNaarRevit();
            PostIt.Ontvanger = ePostAdres.DhRevit;

            // The schaal indexes are copied before PasRevitDetailLevelOverridesToe runs, because
            // that method caps or overwrites exactly these three values on the message.
            PostIt.CoarseSchaal = RevitExportInstellingen.CoarseSchaalsetIndex;
            PostIt.MediumSchaal = RevitExportInstellingen.MediumSchaalsetIndex;
            PostIt.FineSchaal = RevitExportInstellingen.FineSchaalsetIndex;
            
            PostIt.FamilyRenameUtility = RevitExportInstellingen.FamilyRenameUtilityActiveren;
            PostIt.NaamgevingSubcategory = RevitExportInstellingen.RevitNaamgevingSubcategory;
            PostIt.SuppressLoadIntoProjectWarning = RevitExportInstellingen.SuppressLoadFamilyWarning;
            PostIt.FamilyParametersReadOnly = RevitExportInstellingen.FamilyParametersReadOnly;
            PostIt.FamilyRenameUtility = RevitExportInstellingen.FamilyRenameUtilityActiveren;
            PostIt.VulMateriaalOverride = RevitExportInstellingen.VulMateriaalOverride;

            // This call receives the caller's plaatsing before Undefined/DefaultPlaatsingActie is
            // turned into ExtrusieGeom below. So a DefaultPlaatsingActie input skips the
            // beam/column cap, even though the message itself ends up with ExtrusieGeom.
            PasRevitDetailLevelOverridesToe(instantie, ref PostIt, GeoView3D, plaatsing, RevitExportInstellingen);

            // Materials are collected from the 3D view before Inhoud may be dropped in favour of
            // an RFA, so their names and properties reach the BIM XML in both cases.
            List<Tuple<Guid, DhObject.DhItemEigenschap>> gebruikteGrondstoffenEigenschappen = BepaalGebruikteGrondstoffenEigenschappen(GeoView3D, instantie);
            PostIt.Inhoud = new DhGeInhoud();
            PostIt.Inhoud.Container = GeoView3D;

            PostIt.Importeer3DModel = true;
            PostIt.Bouwstatus = bouwstatus;
            PostIt.PlaatsingsActie = plaatsing;

            // Undefined and DefaultPlaatsingActie both become ExtrusieGeom; any other action is
            // kept as given. The PlaatsingsActie assignment just above is overwritten by the one
            // that follows this block.
            if ((plaatsing == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Undefined)
                || (plaatsing == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.DefaultPlaatsingActie))
            {
                plaatsing = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom;
            }
            PostIt.PlaatsingsActie = plaatsing;

            // Both 2D conversion modes need a top view (BovenAanzicht snede) in the export view;
            // without one, or with a null view, both flags are set to false. A RevitConversie
            // value outside the three enum members, such as 0 from a default-constructed settings
            // object, touches neither flag, so they keep the message's own defaults.
            if ((RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3Den2DDetail)
                || (RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3Den2DDhg))
            {
                if ((GeoView3D != null) && (GeoView3D.Snedes[SnedeType.BovenAanzicht] != null))
                {
                    PostIt.Is2DConversieGewenst = true;
                    if (RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3Den2DDhg)
                    {
                        PostIt.Conversie2DUitDhg = true;
                    }
                }
                else
                {
                    PostIt.Is2DConversieGewenst = false;
                    PostIt.Conversie2DUitDhg = false;
                }
            }
            else if (RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3DSolid)
            {
                PostIt.Is2DConversieGewenst = false;
                PostIt.Conversie2DUitDhg = false;
            }
            // Layer and IFC class come from the instance through DataExtractor.
            // AfdekRoutineDraaienInCAD is true only when a recipe-based geometry item points at an
            // existing file.
            PostIt.PlaatsingsLaag = DataExtractor.BepaalPlaatsingslaag(instantie);
            PostIt.IFCKlasse = DataExtractor.BepaalIFCClass(instantie);
            PostIt.AfdekRoutineDraaienInCAD = KomtDezeGeometrieUitCADRecept(instantie);

            #region Omleiden naar BCB folder met opgeslagen .rfa
            // Eerst via de RFA-PAD, obv sluitstuk en instantienaam

            // If the RFA existed, the RFA is CAD-embedded in the CYMELIA Engine. We do NOT want this resulting in a
            // full sized .RVT template in our Revit Client.
            // But only of the RFA can be loaded.
            string rfaPad = HeeftDezeInstantieRevitGeometrie(instantie);
            // HeeftDezeInstantieRevitGeometrie returns either a path whose RFA could be read or an
            // empty string. The file is read once more here, and only a successful read replaces
            // the geometry content with the RFA document.
            if (DhBestandsSysteem.BestandBestaat(rfaPad) == true)
            {
                DhRfaDocument rfaDoc = new DhRfaDocument();
                rfaDoc.BestandsNaam = rfaPad;
                if (rfaDoc.Lezen() != null)
                {
                    PostIt.Inhoud = null; // Geen content meesturen als in document is gevuld.
                    PostIt.RfaData = rfaDoc;
                }
            }
            // The path is recorded in every case, and is empty when no readable RFA was found.
            PostIt.RfaBestandsnaam = rfaPad;
            #endregion Omleiden naar BCB folder met opgeslagen .rfa

            #region Revit Category
            // Category is set only when the instance has the item; a non-string or empty value
            // becomes an empty string. Unlike VulMetRevitCatalogGegevens, this block does not fall
            // back to DefaultWaarde.
            DhItem item = instantie.Items[BerichtenGenerator.RevitCategoryItemNaam];
            if (item != null)
            {
                string category = item.Waarde as string;
                if (string.IsNullOrEmpty(category))
                {
                    category = string.Empty;
                }
                PostIt.RevitCategory = category;
            }
            #endregion Revit Category

            #region Merk
            // Same rule as the category: the merk item must exist, and a non-string or empty value
            // is sent as an empty string.
            item = instantie.Items["merk"];
            if (item != null)
            {
                string merk = item.Waarde as string;
                if (string.IsNullOrEmpty(merk))
                {
                    merk = string.Empty;
                }
                PostIt.Merk = merk;
            }
            #endregion Merk

            #region Soort
            // Loop over de deelobjecten van de instantie heen en ga op zoek naar een soort.
            foreach (DhDbObject deelobj in instantie.GeefDeelObjecten())
            {
                // Only the first deelobject whose TypeNaam contains "soort" (in any case) is used,
                // and its Naam becomes the Soort. When none matches, Soort stays unset.
                if (deelobj.TypeNaam.ToLower().Contains("soort") == true)
                {
                    PostIt.Soort = deelobj.Naam;
                    break;
                }
            }
            #endregion Soort

            #region StuurCYMELIA Eigenschappen
            // Eigenschappen exporteren... Deze gaan via OpbouwData (XmlNode) naar de Revit-Plugin!
            // Uiteindelijk gaan ze zo naar de Eigenschappen van REVIT..
            DhApplicatie.GeefApplicatieNaam(DhApplicatieEnum.DhDBB);

            // The XML combines the caller's EigItems with the "<guid>~..." material tuples
            // gathered earlier; a null result leaves BIMData unset.
            byte[] BIMGegevens = EigenschappenExport.MaakEigenschappenXml(EigItems, gebruikteGrondstoffenEigenschappen);
            if (BIMGegevens != null)
            {
                PostIt.BIMData = BIMGegevens;
            }

            // The "schillen" filter limits the build-up XML to dikte, revit_schil and GR_ID
            // properties of related instances; a null result leaves OpbouwData unset.
            byte[] opbouwGegevens = maakOpbouwItemEigenschappenAlsXml(instantie, "schillen");
            if (opbouwGegevens != null)
            {
                PostIt.OpbouwData = opbouwGegevens;
            }
            #endregion StuurCYMELIA Eigenschappen
            return PostIt;
        }

        /// <summary>
        /// Symmetrisch in +/-jaar-structuur het bijbehorende rfa document zoeken
        /// </summary>
        /// <param name="bestandsnaam">naam van het bestand</param>
        /// <returns>volledigepad</returns>
        public static string ZoekRfaBijDhg(string bestandsnaam)
        {
            bool bestaat;
            string rfapad = bestandsnaam;
            // An existing path is returned untouched. Otherwise the file name loses one
            // underscore-suffix at a time, and each shorter name is tried as an .rfa in the
            // original folder.
            if (DhBestandsSysteem.BestandBestaat(bestandsnaam))
            {
                return rfapad;
            }
            string searcher = Path.GetFileNameWithoutExtension(bestandsnaam);
            bool match = false;
            // Worked example for "D:\lib\RFA\kast_60_links.rfa" when it is missing:
            // "kast_60_links" is cut to "kast_60" and "D:\lib\RFA\kast_60.rfa" is tried. Then
            // "kast" gives "D:\lib\RFA\kast.rfa". Then there is no underscore left, so the loop
            // ends and the original path is returned.
            while (!match)
            {
                int index = searcher.LastIndexOf("_");
                if (index == -1)
                {
                    break;
                }
                // An underscore at position 0 leaves an empty name, and that also ends the search.
                searcher = searcher.Substring(0, index);
                if (string.IsNullOrEmpty(searcher))
                {
                    break;
                }
                // The candidate is rebuilt from the original folder each round. At the bottom of
                // the loop it is reduced back to a bare name, so LastIndexOf only ever looks at
                // the file name and not the folder.
                searcher = Path.GetDirectoryName(bestandsnaam) + "\\" + searcher;
                searcher = System.IO.Path.ChangeExtension(searcher, "rfa");

                bestaat = DhBestandsSysteem.BestandBestaat(searcher);
                if (bestaat == true)
                {
                    rfapad = searcher;
                    match = true;
                    break;
                }
                searcher = Path.GetFileNameWithoutExtension(searcher);
            }
            // Without a match the original bestandsnaam comes back, so callers must still check
            // whether the result exists.
            return rfapad;
        }

        /// <summary>
        /// testen of we een geometriebestand kunnen vinden
        /// </summary>
        /// <param name="instantie">Instantie</param>
        /// <returns>is er een bestand</returns>
        public static string HeeftDezeInstantieRevitGeometrie(DhInstantie instantie)
        {
            string rfabestandsnaam = string.Empty;
            bool nexcisReferentie = false;
            string rvtbestandsnaam = string.Empty;
            string extReferentieBestandsnaam = string.Empty;

            #region Zoek eerst naar RFA_ID in NATIVE teken softwarereferentie
            // Search order: first the first external reference of the Revit_CAD item; then
            // "<cleaned instance name>.rfa" in the configured RFA folder; then the referenced
            // file's own name in that folder; then the documents behind the instance's geometry
            // items. The result is either a found path or an empty string.
            DhItem nativeItem = instantie.Items[RevitNativeFileItemNaam];
            if (nativeItem != null)
            {
                DhExterneReferentieLijst referentieLijst = nativeItem.Waarde as DhExterneReferentieLijst;
                if (referentieLijst != null)
                {
                    // Only the first reference in the list is considered. Its full path is kept in
                    // extReferentieBestandsnaam even when the file is missing, so its name can
                    // still be tried in the RFA folder further down.
                    DhExterneReferentie rfaRef = referentieLijst[0];
                    if (rfaRef != null)
                    {
                        extReferentieBestandsnaam = DhBestandsSysteem.GeefVolledigPad(rfaRef.Document.BestandsNaam);
                        rfabestandsnaam = extReferentieBestandsnaam;
                        if (!DhBestandsSysteem.BestandBestaat(rfabestandsnaam))
                        {
                            rfabestandsnaam = string.Empty;
                        }
                    }
                }
            }
            #endregion Zoek eerst naar RFA_ID in NATIVE teken softwarereferentie
            // When the Revit_CAD file exists, this whole fallback is skipped and only the final
            // read check decides. An existing but unreadable file therefore yields an empty result
            // without any other source being tried.
            if (string.IsNullOrEmpty(rfabestandsnaam))
            {
                string naam = instantie.Naam;
                // Characters invalid in file names are removed rather than replaced, so an
                // instance named "Kast 1/2" is looked up as "Kast 12.rfa".
                naam = Path.GetInvalidFileNameChars().Aggregate(naam, (current, c) => current.Replace(c.ToString(), string.Empty));
                string rvtnaam1 = Path.Combine(DhConfiguratie.GeefRFAPad(), naam + ".rvt");
                string rfanaam1 = Path.Combine(DhConfiguratie.GeefRFAPad(), naam + ".rfa");
                rvtnaam1 = DhBestandsSysteem.GeefVolledigPad(rvtnaam1);
                rfanaam1 = DhBestandsSysteem.GeefVolledigPad(rfanaam1);
                // This name-based hit is returned as soon as the file exists, without the
                // RfaDocument read check the other routes go through.
                if (DhBestandsSysteem.BestandBestaat(rfanaam1))
                {
                    return rfanaam1;
                }

                #region Check instantienaam & extern referentie naar DHG
                // Only the file name of the missing Revit_CAD reference is reused, stripped of its
                // extension and of invalid characters, and looked for in the RFA folder. Like the
                // name-based hit, it is returned without a read check.
                if(!string.IsNullOrEmpty(extReferentieBestandsnaam))
                {
                    extReferentieBestandsnaam = Path.GetFileNameWithoutExtension(extReferentieBestandsnaam);
                    extReferentieBestandsnaam = Path.GetInvalidFileNameChars().Aggregate(extReferentieBestandsnaam, (current, c) => current.Replace(c.ToString(), string.Empty)); 
                   
                    rfanaam1 = Path.Combine(DhConfiguratie.GeefRFAPad(), extReferentieBestandsnaam + ".rfa");
                    if (DhBestandsSysteem.BestandBestaat(rfanaam1))
                    {
                        return rfanaam1;
                    }
                }
                else if (nexcisReferentie && DhBestandsSysteem.BestandBestaat(rvtnaam1))
                {
                    return rvtnaam1;
                }
                #endregion Check instantienaam & extern referentie naar DHG


                #region Geometrie zoeken in instantie documenten
                rfabestandsnaam = string.Empty;
                rvtbestandsnaam = string.Empty;
                // Each geometry item is tried in turn. The file name comes from a basic document
                // reference, from an external reference, or, when the value is already computed
                // geometry, from the referencing document of its DhMethodeGeometrie.
                foreach (DhItem item in instantie.GeefItemsVanType(eItemWaardeType.DhGeometrie))
                {
                    string gafBestandsnaam = null;
                    var waarde = item.Waarde;
                    if (waarde != null)
                    {
                        if (waarde is DhBasisDocumentReferentie)
                        {
                            gafBestandsnaam = (waarde as DhBasisDocumentReferentie).Document.BestandsNaam;
                        }
                        else if (waarde is DhExterneReferentie)
                        {
                            gafBestandsnaam = (item.Waarde as DhExterneReferentie).Document.BestandsNaam;
                        }
                        else if (waarde is DhGeometrie.DhGeGeometrie)
                        {
                            if (item.Methode != null)
                            {
                                var waardeMethode = item.Methode as DhMethodeGeometrie;
                                if (waardeMethode != null)
                                {
                                    if ((waardeMethode.Referentie != null) && (waardeMethode.Referentie.Document != null))
                                    {
                                        gafBestandsnaam = waardeMethode.Referentie.Document.BestandsNaam;
                                    }
                                }
                            }
                        }
                    }

                    if (gafBestandsnaam != null)
                    {
                        // The referenced file is mapped to an RFA with the same name in an RFA
                        // folder; for example "...\CAD\kast_60.dhg" becomes "...\RFA\kast_60.rfa".
                        // The "\CAD\" replacement is case-sensitive and applies to every
                        // occurrence in the path.
                        rfabestandsnaam = DhBestandsSysteem.GeefVolledigPad(gafBestandsnaam);
                        rvtbestandsnaam = rfabestandsnaam;
                        rfabestandsnaam = Path.ChangeExtension(rfabestandsnaam, "rfa");
                        rvtbestandsnaam = Path.ChangeExtension(rvtbestandsnaam, "rvt");
                        rfabestandsnaam = rfabestandsnaam.Replace("\\CAD\\", "\\RFA\\");
                        // When that RFA is missing, ZoekRfaBijDhg tries shorter,
                        // underscore-stripped names in the same folder, unless the .rvt route
                        // applies.
                        if (!DhBestandsSysteem.BestandBestaat(rfabestandsnaam))
                        {
                            if(nexcisReferentie && DhBestandsSysteem.BestandBestaat(rvtbestandsnaam))
                            {
                                rfabestandsnaam = rvtbestandsnaam;
                            }
                            else
                            {
                                rfabestandsnaam = ZoekRfaBijDhg(rfabestandsnaam);
                            }
                        }

                        // The loop stops at the first readable RFA. If none is readable,
                        // rfabestandsnaam keeps the last candidate tried, and the final check
                        // below then turns that into an empty result.
                        if (DhBestandsSysteem.BestandBestaat(rfabestandsnaam))
                        {
                            DhRfaDocument rfaDocument = new DhRfaDocument();
                            rfaDocument.BestandsNaam = rfabestandsnaam;
                            if (rfaDocument.Lezen() != null)
                            {
                                break;
                            }
                        }
                    }
                }
                #endregion Geometrie zoeken in instantie documenten
            }
            // This final gate serves the Revit_CAD and geometry-item routes: the file must exist
            // and RfaDocument.Lezen must return non-null.
            if (DhBestandsSysteem.BestandBestaat(rfabestandsnaam))
            {
                DhRfaDocument rfaDocument = new DhRfaDocument();
                rfaDocument.BestandsNaam = rfabestandsnaam;
                if (rfaDocument.Lezen() != null)
                {
                    return rfabestandsnaam;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// testen of we een RevitCatalogEntry kunnen vinden, liefst obv geometrie, maar anders obv naam
        /// </summary>
        /// <param name="instantie">Instantie</param>
        /// <returns>is de bestandsnaam van een dhg bestand</returns>
        public static string NaamVanDhgBijRevitCatalog(DhInstantie instantie)
        {
            string dhgnaam = string.Empty;
            // Returns the extension-less name of the referenced file of the first geometry item
            // whose stored name does not contain "abstract" (in any case) and whose full path
            // exists; for example "...\kast_60.dhg" gives "kast_60". The result is empty when no
            // item qualifies.
            foreach (DhItem item in instantie.GeefItemsVanType(eItemWaardeType.DhGeometrie))
            {
                string gafBestandsnaam = null;
                var waarde = item.Waarde;
                if (waarde != null)
                {
                    if (waarde is DhBasisDocumentReferentie)
                    {
                        gafBestandsnaam = (waarde as DhBasisDocumentReferentie).Document.BestandsNaam;
                    }
                    else if (waarde is DhExterneReferentie)
                    {
                        gafBestandsnaam = (item.Waarde as DhExterneReferentie).Document.BestandsNaam;
                    }
                    else if (waarde is DhGeometrie.DhGeGeometrie)
                    {
                        if (item.Methode != null)
                        {
                            var waardeMethode = item.Methode as DhMethodeGeometrie;
                            if (waardeMethode != null)
                            {
                                if ((waardeMethode.Referentie != null) && (waardeMethode.Referentie.Document != null))
                                {
                                    gafBestandsnaam = waardeMethode.Referentie.Document.BestandsNaam;
                                }
                            }
                        }
                    }

                    if (gafBestandsnaam != null)
                    {
                        if (!gafBestandsnaam.ToLower().Contains("abstract"))
                        {
                            var gafBestandsnaamVolledigPad = DhBestandsSysteem.GeefVolledigPad(gafBestandsnaam);
                            if (DhBestandsSysteem.BestandBestaat(gafBestandsnaamVolledigPad))
                            {
                                return Path.GetFileNameWithoutExtension(gafBestandsnaam);
                            }
                        }
                    }
                }
            }
            return dhgnaam;
        }

        /// <summary>
        /// Controleren of we te maken hebben met een revit instantie die zijn geometrie uit CAD haalt (met recept)
        /// </summary>
        /// <param name="instantie">Instantie</param>
        /// <returns>komt de geometrie uit een CAD recept</returns>
        public static bool KomtDezeGeometrieUitCADRecept(DhInstantie instantie)
        {
            // True as soon as one geometry item holds computed geometry made by a DhMethodeRecept
            // whose referenced document exists and whose name does not contain "ALLE_OBJECTEN" (in
            // any case). Items whose value is a plain reference never count.
            foreach (DhItem item in instantie.GeefItemsVanType(eItemWaardeType.DhGeometrie))
            {
                string dhgbestandsnaam = null;
                var waarde = item.Waarde;
                if (waarde != null)
                {
                    if (waarde is DhGeometrie.DhGeGeometrie)
                    {
                        if (item.Methode != null)
                        {
                            var waardeMethode = item.Methode as DhMethodeRecept;
                            if (waardeMethode != null)
                            {
                                if ((waardeMethode.Referentie != null) && (waardeMethode.Referentie.Document != null))
                                {
                                    dhgbestandsnaam = waardeMethode.Referentie.Document.BestandsNaam;
                                }
                            }
                        }
                    }

                    if (dhgbestandsnaam != null)
                    {
                        if (!dhgbestandsnaam.ToUpper().Contains("ALLE_OBJECTEN"))
                        {
                            dhgbestandsnaam = DhBestandsSysteem.GeefVolledigPad(dhgbestandsnaam);
                            if (DhBestandsSysteem.BestandBestaat(dhgbestandsnaam))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Bepaalde voorbereidingen en rekenwerk om het 3D-model als 2d-object te plaatsen in Revit
        /// </summary>
        /// <param name="keuze">ModelKeuze: Symbool?, Plattegrond?, Detail?, Doorsnede?, Aanzicht? of Projectie?</param>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="RevitExportInstellingen">Revit instellingen export</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="EigItems">Item-eigenschap</param>
        /// <param name="importeer3dModel">3D Importeren bij een ander viewtype</param>
        /// <param name="bouwstatus">bouwstatus van het bericht,</param>
        /// <param name="plaatsing">Revit plaatsingsactie</param>
        /// <returns>PlaatsBericht</returns>
        public static DhBerichtPlaatsingNaarRevit Plaats2DCADAls2DRevit(ModelKeuze keuze, DhGeometrie.DhGeGeometrie Geom, DhRevitExportInstellingen RevitExportInstellingen, DhInstantie instantie, List<DhItemEigenschap> EigItems, bool importeer3dModel, DhBerichtPlaatsingNaarCAD.eBouwStatus bouwstatus, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsing)
        {
            // This is the technical-style export view used for every 2D placement message.
            DhGeGeometrie GeoView2D = BepaalGeoViewVoor2D(keuze, Geom, instantie);
            DhBerichtPlaatsingNaarRevit PostIt = new DhBerichtPlaatsingNaarRevit();
            PostIt.Ontvanger = ePostAdres.DhRevit;
            PostIt.Inhoud = new DhGeInhoud();
            PostIt.Inhoud.Container = GeoView2D;

            PostIt.Importeer3DModel = true;
            PostIt.Bouwstatus = bouwstatus;

            // Only the exact view name "symbool" gets the 2D extrusion action. Every other view
            // uses DefaultPlaatsingActie, which VulMetRevitCatalogGegevens treats as "attach no
            // RFA".
            if (keuze.Naam == "symbool")
            {
                PostIt.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom2Ddh;
            }
            else
            {
                PostIt.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.DefaultPlaatsingActie;
            }

            PostIt.CoarseSchaal = RevitExportInstellingen.CoarseSchaalsetIndex;
            PostIt.MediumSchaal = RevitExportInstellingen.MediumSchaalsetIndex;
            PostIt.FineSchaal = RevitExportInstellingen.FineSchaalsetIndex;



            PostIt.FamilyRenameUtility = RevitExportInstellingen.FamilyRenameUtilityActiveren;
            PostIt.NaamgevingSubcategory = RevitExportInstellingen.RevitNaamgevingSubcategory;
            PostIt.SuppressLoadIntoProjectWarning = RevitExportInstellingen.SuppressLoadFamilyWarning;            
            
            // 2D conversion is requested unconditionally here, without the top-view check the 3D
            // builders make.
            PostIt.Is2DConversieGewenst = true;
            PostIt.FamilyParametersReadOnly = RevitExportInstellingen.FamilyParametersReadOnly;
            PostIt.FamilyRenameUtility = RevitExportInstellingen.FamilyRenameUtilityActiveren;
            PostIt.VulMateriaalOverride = RevitExportInstellingen.VulMateriaalOverride;

            PostIt.AfdekRoutineDraaienInCAD = KomtDezeGeometrieUitCADRecept(instantie);

            // The door/window action from BepaalMogelijkeRuimtePlaatsing only steers the
            // detail-level overrides; PostIt.PlaatsingsActie keeps the value chosen above.
            DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie mogelijkeRuimtePlaatsing = BepaalMogelijkeRuimtePlaatsing(instantie, plaatsing);
            PasRevitDetailLevelOverridesToe(instantie, ref PostIt, GeoView2D, mogelijkeRuimtePlaatsing, RevitExportInstellingen);

            List<Tuple<Guid, DhObject.DhItemEigenschap>> gebruikteGrondstoffenEigenschappen = BepaalGebruikteGrondstoffenEigenschappen(GeoView2D, instantie);

            // Only the Dhg conversion mode sets this flag; the other modes leave it at the
            // message's default.
            if (RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3Den2DDhg)
            {
                PostIt.Conversie2DUitDhg = true;
            }
            PostIt.PlaatsingsLaag = DataExtractor.BepaalPlaatsingslaag(instantie);
            PostIt.IFCKlasse = DataExtractor.BepaalIFCClass(instantie);

            // Stijl 'Vrij tekenen' in multisymbool van formaat symbool?
            foreach (DhDbObject deelobj in instantie.GeefDeelObjecten())
            {
                // An MTE deelobject named "vrij tekenen materialen" or a Symbool deelobject named
                // "kleurvlak" (names compared in lower case) marks the message as free drawing.
                // The flag is only ever set to true here.
                if (deelobj.Klasse == DhDbKlasseEnum.MTE && deelobj.Naam.ToLower() == "vrij tekenen materialen")
                {
                    PostIt.IsVrijTekenen = true; 
                }
                if (deelobj.Klasse == DhDbKlasseEnum.Symbool && deelobj.Naam.ToLower() == "kleurvlak")
                {
                    PostIt.IsVrijTekenen = true;
                }
            }

            #region Revit Category
            // Category, merk and soort are set here and then set again by
            // VulMetRevitCatalogGegevens below. Because that method's category also falls back to
            // DefaultWaarde, its values are the ones that remain.
            DhItem item = instantie.Items[BerichtenGenerator.RevitCategoryItemNaam];
            if (item != null)
            {
                string category = item.Waarde as string;
                if (string.IsNullOrEmpty(category))
                {
                    category = string.Empty;
                }
                PostIt.RevitCategory = category;
            }
            #endregion Revit Category

            #region Merk
            item = instantie.Items["merk"];
            if (item != null)
            {
                string merk = item.Waarde as string;
                if (string.IsNullOrEmpty(merk))
                {
                    merk = string.Empty;
                }
                PostIt.Merk = merk;
            }
            #endregion Merk

            #region Soort
            // Loop over de deelobjecten van de instantie heen en ga op zoek naar een soort.
            foreach (DhDbObject deelobj in instantie.GeefDeelObjecten())
            {
                if (deelobj.TypeNaam.ToLower().Contains("soort") == true)
                {
                    PostIt.Soort = deelobj.Naam;
                    break;
                }
            }
            #endregion Soort

            // This call runs after PlaatsingsActie is fixed, because it attaches an RFA only for
            // non-default actions. It also appends catalog and family properties to EigItems, so
            // they reach the BIM XML built next.
            VulMetRevitCatalogGegevens(instantie, PostIt, EigItems);

            DhApplicatie.GeefApplicatieNaam(DhApplicatieEnum.DhDBB);
            // This 2D path produces BIM data only; no OpbouwData is attached.
            byte[] bimGegevens = EigenschappenExport.MaakEigenschappenXml(EigItems, gebruikteGrondstoffenEigenschappen);
            if (bimGegevens != null)
            {
                PostIt.BIMData = bimGegevens;
            }

            return PostIt;
        }

        private static void VulMetRevitCatalogGegevens(DhInstantie instantie, DhBerichtPlaatsingNaarRevit postIt, List<DhObject.DhItemEigenschap> eigItems)
        {
            #region Revit Catalog
            // With DefaultPlaatsingActie no RFA is looked up here, and the geometry content stays
            // in the message.
            if (postIt.PlaatsingsActie != DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.DefaultPlaatsingActie)
            {
                // Family: CatalogEntries en typenaam.
                string RfaPad = "";
                if (string.IsNullOrEmpty(RfaPad))
                {
                    // Only a readable RFA path or an empty string comes back; an empty path fails
                    // the existence test below, so the content stays.
                    RfaPad = HeeftDezeInstantieRevitGeometrie(instantie);
                }

                // If the RFA existed, the RFA is CAD-embedded in the CYMELIA Engine. We do NOT want this resulting in a
                // full sized .RVT template in our Revit Client.
                // But only of the RFA can be loaded.
                if (DhBestandsSysteem.BestandBestaat(RfaPad))
                {
                    DhRfaDocument rfaDoc = new DhRfaDocument();
                    rfaDoc.BestandsNaam = RfaPad;
                    if (rfaDoc.Lezen() != null)
                    {
                        postIt.Inhoud = null; // Geen content meesturen als rfa document is gevuld.
                        postIt.RfaData = rfaDoc;
                    }
                }
                postIt.RfaBestandsnaam = RfaPad;
            }
            #endregion Revit Catalog

            #region Revit Category
            // The category falls back to the item's DefaultWaarde before becoming an empty string,
            // so a category defined only as a default still reaches Revit.
            DhItem item = instantie.Items[BerichtenGenerator.RevitCategoryItemNaam];
            if (item != null)
            {
                string category = item.Waarde as string;
                if (string.IsNullOrEmpty(category))
                {
                    category = item.DefaultWaarde as string;
                }
                if (string.IsNullOrEmpty(category))
                {
                    category = string.Empty;
                }
                postIt.RevitCategory = category;
            }
            #endregion Revit Category

            #region Merk
            item = instantie.Items["merk"];
            if (item != null)
            {
                string merk = item.Waarde as string;
                if (string.IsNullOrEmpty(merk))
                {
                    merk = string.Empty;
                }
                postIt.Merk = merk;
            }
            #endregion Merk

            #region Soort
            // Loop over de deelobjecten van de instantie heen en ga op zoek naar een soort.
            foreach (DhDbObject deelobj in instantie.GeefDeelObjecten())
            {
                if (deelobj.TypeNaam.ToLower().Contains("soort") == true)
                {
                    postIt.Soort = deelobj.Naam;
                    break;
                }
            }
            #endregion Soort

            #region Revit Catalog
            // Eigenschappen ten behoeve van Revit Catalog Placement:
            DhItem IN_RevitTypeCatalog_EigItem = instantie.Items[EigRevitTypeCatalogContent];
            // Only the first document of the type-catalog reference list is used. Its text becomes
            // the catalog content, and a file with the same path but an .rfa extension is tried as
            // the family; for example "kast.txt" pairs with "kast.rfa" in the same folder.
            string tcRfaPad = "";
            string tcFileContents = "";

            if (IN_RevitTypeCatalog_EigItem != null)
            {
                DhExterneReferentieLijst tcFiles = IN_RevitTypeCatalog_EigItem.Waarde as DhExterneReferentieLijst;
                if (tcFiles != null)
                {
                    // Refereer altijd naar het eerste Document in het rijtje.
                    DhExterneReferentie tcRef = tcFiles[0];
                    if (tcRef != null)
                    {
                        tcRfaPad = DhBestandsSysteem.GeefVolledigPad(tcRef.Document.BestandsNaam);
                        if (DhBestandsSysteem.BestandBestaat(tcRfaPad) == true)
                        {
                            string tcOogst = DhBestandsSysteem.LeesTekst(tcRfaPad);
                            if (!string.IsNullOrEmpty(tcOogst))
                            {
                                tcFileContents = tcOogst.ToString();
                            }
                        }

                        // Load RFA if present.
                        string rfaPath = tcRfaPad;
                        rfaPath = System.IO.Path.ChangeExtension(rfaPath, "rfa");

                        // A readable sibling RFA overrides any RFA attached by the first block,
                        // drops the geometry content and replaces RfaBestandsnaam. Again this
                        // happens only for non-default actions.
                        if (DhBestandsSysteem.BestandBestaat(rfaPath) && postIt.PlaatsingsActie != DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.DefaultPlaatsingActie)
                        {
                            DhRfaDocument rfa = new DhRfaDocument();
                            rfa.BestandsNaam = rfaPath;
                            if (rfa.Lezen() != null)
                            {
                                postIt.Inhoud = null;
                                postIt.RfaData = rfa;
                                postIt.RfaBestandsnaam = rfaPath;
                            }
                        }
                    }
                }
            }

            // The catalog properties are added whenever a catalog reference was found, even if its
            // file was missing, in which case the content is an empty string. These entries are
            // not checked for duplicates, unlike the family traits below.
            if (string.IsNullOrEmpty(tcRfaPad) == false)
            {
                // RevitCatalogEntry wegschrijven
                DhItemEigenschap eig = new DhItemEigenschap();
                eig.Naam = EigRevitTypeCatalogContent;
                eig.AltijdTonen = false;
                eig.Waarde = tcFileContents;
                eigItems.Add(eig);
                // OriginalFileName wegschrijven
                DhItemEigenschap eigRfa = new DhItemEigenschap();
                eigRfa.Naam = EigRevitRfaFileName;
                eigRfa.AltijdTonen = false;
                eigRfa.Waarde = Path.GetFileName(tcRfaPad);
                eigItems.Add(eigRfa);

                #region Typenaam
                //Rfa naam == typenaam
                string dhgbestandsnaam = NaamVanDhgBijRevitCatalog(instantie);
                // The catalog entry (type name) is added only when a qualifying dhg file name is
                // found; otherwise only content and file name are sent.
                if (string.IsNullOrEmpty(dhgbestandsnaam) == false)
                {
                    DhItemEigenschap eigDhg = new DhItemEigenschap();
                    eigDhg.AltijdTonen = false;
                    eigDhg.Naam = EigRevitTypeCatalogEntry;
                    eigDhg.Waarde = dhgbestandsnaam;
                    eigItems.Add(eigDhg);
                }
                #endregion Typenaam
            }
            #endregion Revit Catalog

            #region Revit Family Kenmerken
            // Family: CatalogEntries en typenaam.
            DhItem templateItem = instantie.Items[BerichtenGenerator.EigRevitTemplate];
            if (templateItem != null)
            {
                // A family trait is copied from the instance only when the instance has the item
                // and eigItems has no entry with that name yet, compared in lower case, so
                // repeated calls do not add it twice. A null value becomes "" for the template.
                if ( eigItems.Where(d => d.Naam.ToLower() == EigRevitTemplate).Count() == 0)
                { 
                DhItemEigenschap eigTemplate = new DhItemEigenschap();
                eigTemplate.AltijdTonen = false;
                eigTemplate.Naam = templateItem.Naam;
                eigTemplate.Waarde = (templateItem.Waarde != null ? templateItem.Waarde.ToString() : "");
                eigItems.Add(eigTemplate);
                }
            }

            #region Afbeeldrichting
            DhItem afbeeldrichtingItem = instantie.Items["afbeeldrichting"];
            if (afbeeldrichtingItem != null)
            {
                // A missing afbeeldrichting value is sent as 0.
                if (eigItems.Where(d => d.Naam.ToLower() == "afbeeldrichting").Count() == 0)
                {
                    DhItemEigenschap eigTemplate = new DhItemEigenschap();
                    eigTemplate.AltijdTonen = false;
                    eigTemplate.Naam = afbeeldrichtingItem.Naam;
                    eigTemplate.Waarde = afbeeldrichtingItem.Waarde != null ? afbeeldrichtingItem.Waarde : 0;
                    eigItems.Add(eigTemplate);
                }
            }
            #endregion Afbeeldrichting

            #region Schil
            DhItem schilItem = instantie.Items["revit_schil"];
            if (schilItem != null)
            {
                // A missing revit_schil value is sent as 0, under the same "add only if not
                // present" rule.
                if (eigItems.Where(d => d.Naam.ToLower() == "revit_schil").Count() == 0)
                {
                    DhItemEigenschap eigTemplate = new DhItemEigenschap();
                    eigTemplate.AltijdTonen = false;
                    eigTemplate.Naam = schilItem.Naam;
                    eigTemplate.Waarde = schilItem.Waarde != null ? schilItem.Waarde : 0;
                    eigItems.Add(eigTemplate);
                }
            }
            #endregion Schil

            #region Kenmerkende grondstof
            // Both the item lookup and the duplicate test use the lowered name "kenmerkende
            // grondstof". A missing value becomes "".
            DhItem kgItem = instantie.Items["Kenmerkende Grondstof".ToLower()];
            if (kgItem != null)
            {
                if (eigItems.Where(d => d.Naam.ToLower() == "Kenmerkende Grondstof".ToLower()).Count() == 0)
                {
                    DhItemEigenschap eigTemplate = new DhItemEigenschap();
                    eigTemplate.AltijdTonen = false;
                    eigTemplate.Naam = kgItem.Naam;
                    eigTemplate.Waarde = kgItem.Waarde != null ? kgItem.Waarde : "";
                    eigItems.Add(eigTemplate);
                }
            }
            #endregion Kenmerkende grondstof

            #endregion Revit Family Kenmerken
        }

        /// <summary>
        /// specifieke instanties kunnen niet in knoopruimte of verkeersruimte worden geplaatst, maar alleen in standaard ruimte
        /// </summary>
        /// <param name="instantie">Instantie</param>
        /// <param name="defaultPlaatsingActie">default ruimte</param>
        /// <returns>BerichtPlaatsingNaarRevit</returns>
        public static DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie BepaalMogelijkeRuimtePlaatsing(DhInstantie instantie, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie defaultPlaatsingActie)
        {
            if (instantie != null)
            {
                // Deur maps to KozijnSparingFactory and Raam to RAM_RuimtePlaatsing, whatever
                // action was asked. Any other class, or a null instance, keeps the given default.
                if (instantie.Klasse == DhDbKlasseEnum.Deur)
                {
                    return DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.KozijnSparingFactory;
                }
                else if (instantie.Klasse == DhDbKlasseEnum.Raam)
                {
                    return DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.RAM_RuimtePlaatsing;
                }
            }
            return defaultPlaatsingActie;
        }

        /// <summary>
        /// Bepaalde voorbereidingen en rekenwerk om het 2D-object (symbool?) als 3d-object te plaatsen in Revit
        /// </summary>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="EigItems">Item-eigenschap</param>
        /// <param name="RevitExportInstellingen">Revit instellingen export</param>
        /// <param name="bouwstatus">bouwstatus van het bericht</param>
        /// <param name="plaatsing">Revit plaatsingsactie</param>
        /// <returns>PlaatsBericht</returns>
        public static DhBerichtPlaatsingNaarCAD Plaats2DCADAls3DRevit(DhGeometrie.DhGeGeometrie Geom, DhInstantie instantie, List<DhItemEigenschap> EigItems, DhRevitExportInstellingen RevitExportInstellingen, DhBerichtPlaatsingNaarCAD.eBouwStatus bouwstatus, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsing)
        {
            DhGeGeometrie GeoView3D = BepaalGeoViewVoor3D(Geom, instantie);
            // The message built here is a DhBerichtPlaatsingNaarRevit, returned through its
            // DhBerichtPlaatsingNaarCAD base type, so callers need a cast to reach the Revit
            // fields.
            DhBerichtPlaatsingNaarRevit PostIt = new DhBerichtPlaatsingNaarRevit();
            PostIt.Ontvanger = ePostAdres.DhRevit;

            PostIt.CoarseSchaal = RevitExportInstellingen.CoarseSchaalsetIndex;
            PostIt.MediumSchaal = RevitExportInstellingen.MediumSchaalsetIndex;
            PostIt.FineSchaal = RevitExportInstellingen.FineSchaalsetIndex;

            PostIt.FamilyRenameUtility = RevitExportInstellingen.FamilyRenameUtilityActiveren;
            PostIt.NaamgevingSubcategory = RevitExportInstellingen.RevitNaamgevingSubcategory;
            PostIt.SuppressLoadIntoProjectWarning = RevitExportInstellingen.SuppressLoadFamilyWarning;            
                       
            PostIt.FamilyParametersReadOnly = RevitExportInstellingen.FamilyParametersReadOnly;
            PostIt.FamilyRenameUtility = RevitExportInstellingen.FamilyRenameUtilityActiveren;
            PostIt.VulMateriaalOverride = RevitExportInstellingen.VulMateriaalOverride;

            // As in Plaats3DCADRevit, the overrides see the caller's original plaatsing. They see
            // it before the Undefined/Default mapping and before the door/window and reveal
            // replacements below.
            PasRevitDetailLevelOverridesToe(instantie, ref PostIt, GeoView3D, plaatsing, RevitExportInstellingen);

            List<Tuple<Guid, DhObject.DhItemEigenschap>> gebruikteGrondstoffenEigenschappen = BepaalGebruikteGrondstoffenEigenschappen(GeoView3D, instantie);

            PostIt.Inhoud = new DhGeInhoud();
            PostIt.Inhoud.Container = GeoView3D;
            PostIt.Importeer3DModel = true;
            PostIt.Bouwstatus = bouwstatus;
            PostIt.PlaatsingsActie = plaatsing;

            // The action is decided in three steps. Undefined or Default first becomes
            // ExtrusieGeom. Doors and windows then get their own action. Under Dh3DSolid, a
            // reveal-capable instance finally gets PlacingReveals, which wins over both.
            if ((plaatsing == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Undefined)
               || (plaatsing == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.DefaultPlaatsingActie))
            {
                plaatsing = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom;
            }

            plaatsing = BepaalMogelijkeRuimtePlaatsing(instantie, plaatsing);
            PostIt.PlaatsingsActie = plaatsing;
            
            if ((RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3Den2DDetail)
                || (RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3Den2DDhg))
            {
                if ((GeoView3D != null) && (GeoView3D.Snedes[SnedeType.BovenAanzicht] != null))
                {
                    PostIt.Is2DConversieGewenst = true;
                    if (RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3Den2DDhg)
                    {
                        PostIt.Conversie2DUitDhg = true;
                    }
                }
                else
                {
                    PostIt.Is2DConversieGewenst = false;
                    PostIt.Conversie2DUitDhg = false;
                }
            }
            else if (RevitExportInstellingen.RevitConversie == eRevitConversie.Dh3DSolid)
            {
                // The reveal test runs only in the solid mode, because the 2D conversion modes
                // leave the action as decided above.
                if (IsInstantieGeschiktVoorSchilPlaatsingInRevit(instantie, GeoView3D))
                {
                    PostIt.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlacingReveals;
                }
                PostIt.Is2DConversieGewenst = false;
                PostIt.Conversie2DUitDhg = false;
            }

            // These steps need an instance. With null, the layer, IFC class, recipe flag and
            // catalog data stay unset, while the material list still holds at least the
            // ZonderMateriaalId entry.
            if (instantie != null)
            {
                PostIt.PlaatsingsLaag = DataExtractor.BepaalPlaatsingslaag(instantie);
                PostIt.IFCKlasse = DataExtractor.BepaalIFCClass(instantie);
                PostIt.AfdekRoutineDraaienInCAD = KomtDezeGeometrieUitCADRecept(instantie);

                VulMetRevitCatalogGegevens(instantie, PostIt, EigItems);
            }

            // At this point EigItems also contains the catalog and family traits appended by
            // VulMetRevitCatalogGegevens.
            byte[] bimGegevens = EigenschappenExport.MaakEigenschappenXml(EigItems, gebruikteGrondstoffenEigenschappen);
            if (bimGegevens != null)
            {
                PostIt.BIMData = bimGegevens;
            }
            byte[] opbouwGegevens = maakOpbouwItemEigenschappenAlsXml(instantie, "schillen");
            if (opbouwGegevens != null)
            {
                PostIt.OpbouwData = opbouwGegevens;
            }
            return PostIt;
        }

        private static bool IsInstantieGeschiktVoorSchilPlaatsingInRevit(DhInstantie instantie, DhGeGeometrie Geom)
        {
            // Any one of three independent tests is enough: a Klassificatie deelobject with the
            // fixed ObjectId below; a revit_category of walls, floors, roofs or ceilings together
            // with geometry DataExtractor judges flat; or a revit_core item that has a value or a
            // default value.
            if (instantie == null) return false;

            bool revitcoreindt = false;
            Guid revitcoreind = new Guid("31bf989d-0763-496e-9041-797a90dfb768");
            foreach (DhDbObject deelobj in instantie.GeefDeelObjecten())
            {
                if (deelobj.Klasse == DhDbKlasseEnum.Klassificatie)
                {
                    if (deelobj.ObjectId == revitcoreind)
                    {
                        revitcoreindt = true;
                    }
                }
                // The flag is checked inside the loop, so the method returns at the first matching
                // Klassificatie deelobject.
                if (revitcoreindt == true)
                {
                    return true;
                }
            }

            DhItem item = instantie.Items["revit_category"];
            if (item != null)
            {
                if (item.Waarde != null)
                {
                    // The category is compared in lower case, so "Walls" and "WALLS" both pass,
                    // but only when the geometry is also flat.
                    string revitcathelp = item.Waarde.ToString().ToLower();

                    if (revitcathelp == "walls"
                        || revitcathelp == "floors"
                        || revitcathelp == "roofs"
                        || revitcathelp == "ceilings")
                    {
                        if (DataExtractor.IsVlakVormigePlaatsingVoorSchil(Geom))
                        {
                            return true;
                        }
                    }
                }
            }

            item = instantie.Items["revit_core"];
            if (item != null)
            {
                // Either an explicit value or a default counts here; the value itself is not
                // inspected.
                if (item.Waarde != null || item.DefaultWaarde != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Bepaalde voorbereidingen en rekenwerk om het 2D-object (symbool...) als 3d-object te plaatsen in AutoCAD
        /// </summary>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="bouwstatus">bouwstatus van het bericht</param>
        /// <param name="plaatsing">ALFA plaatsingsactie</param>
        /// <returns>PlaatsBericht</returns>
        public static DhBerichtPlaatsingNaarAlfa Plaats2DCADAls3DAutocad(DhGeometrie.DhGeGeometrie Geom, DhInstantie instantie, DhBerichtPlaatsingNaarCAD.eBouwStatus bouwstatus, DhBerichtPlaatsingNaarAlfa.eAlfaPlaatsingsActie plaatsing)
        {
            // This message goes to ALFA with the presentation 3D view and the caller's action
            // unchanged. No IFC class, BIM data or Revit settings are attached.
            DhGeGeometrie GeoView3D = BepaalGeoViewVoor3D(Geom, instantie);
            DhBerichtPlaatsingNaarAlfa PostIt = new DhBerichtPlaatsingNaarAlfa();
            PostIt.Ontvanger = ePostAdres.DhALFA;
            PostIt.Inhoud = new DhGeInhoud();
            PostIt.Inhoud.Container = GeoView3D;
            PostIt.Importeer3DModel = true;
            PostIt.Bouwstatus = bouwstatus;
            PostIt.PlaatsingsActie = plaatsing;

            PostIt.PlaatsingsLaag = DataExtractor.BepaalPlaatsingslaag(instantie);
            PostIt.AfdekRoutineDraaienInCAD = KomtDezeGeometrieUitCADRecept(instantie);
            maakOpbouwItemEigenschappenAlsXml(instantie, "schillen");

            return PostIt;
        }

        /// <summary>
        /// Bepaalde voorbereidingen en rekenwerk om het 2d-object (symbool, |plattegrond...) als 2d-object te plaatsen in AutoCAD
        /// </summary>
        /// <param name="plaatsingsPakket">ePostAdres: ALFA of Revit?</param>
        /// <param name="keuze">Modelkeuze</param>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="importeer3dModel">3D Importeren bij een ander viewtype</param>
        /// <param name="bouwstatus">bouwstatus van het bericht</param>
        /// <param name="plaatsingActie">plaatsing voor ALFA...trimesh of mesh of wireframes</param>
        /// <returns>PlaatsBericht</returns>
        public static DhBerichtPlaatsingNaarAlfa Plaats2DCADAls2DACADALFA(ePostAdres plaatsingsPakket, ModelKeuze keuze, DhGeometrie.DhGeGeometrie Geom, DhInstantie instantie, bool importeer3dModel, DhBerichtPlaatsingNaarCAD.eBouwStatus bouwstatus, DhBerichtPlaatsingNaarAlfa.eAlfaPlaatsingsActie plaatsingActie)
        {
            DhGeGeometrie GeoView2D = BepaalGeoViewVoor2D(keuze, Geom, instantie);
            DhBerichtPlaatsingNaarAlfa PostIt = new DhBerichtPlaatsingNaarAlfa();
            // The recipient comes from the caller, so the same builder serves both AutoCAD and
            // ALFA.
            PostIt.Ontvanger = plaatsingsPakket; // Deel en deel alike doch verschillen vd softwarepakketten die ermee werken.
            PostIt.Inhoud = new DhGeInhoud();
            PostIt.Inhoud.Container = GeoView2D;
            // Only DhACAD honours importeer3dModel; for any other recipient the 3D import is
            // forced off.
            if (plaatsingsPakket == ePostAdres.DhACAD)
            {
                PostIt.Importeer3DModel = importeer3dModel;
            }
            else
            {
                PostIt.Importeer3DModel = false;
            }
            PostIt.Bouwstatus = bouwstatus;
            PostIt.PlaatsingsActie = plaatsingActie;

            PostIt.PlaatsingsLaag = DataExtractor.BepaalPlaatsingslaag(instantie);
            PostIt.IFCKlasse = DataExtractor.BepaalIFCClass(instantie);
            PostIt.AfdekRoutineDraaienInCAD = KomtDezeGeometrieUitCADRecept(instantie);

            return PostIt;
        }

        /// <summary>
        /// Bepaalde voorbereidingen en rekenwerk om het 2d-object (symbool, |plattegrond...) als 2d-object te plaatsen in SOLRADEX
        /// </summary>
        /// <param name="keuze">Modelkeuze</param>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="isNLSfBEigVoorgedefinieerd">Een NLSfb-code als systeemeigenschap!</param>
        /// <param name="importeer3dModel">3D Importeren bij een ander viewtype</param>
        /// <returns>PlaatsBericht</returns>
        public static DhBerichtPlaatsingNaarSOLRADEX Plaats2DCADAls2DASD(ModelKeuze keuze, DhGeometrie.DhGeGeometrie Geom, DhInstantie instantie, bool isNLSfBEigVoorgedefinieerd, bool importeer3dModel)
        {
            DhGeGeometrie GeoView2D = BepaalGeoViewVoor2D(keuze, Geom, instantie);

            DhBerichtPlaatsingNaarSOLRADEX PostIt = new DhBerichtPlaatsingNaarSOLRADEX();
            PostIt.Ontvanger = ePostAdres.DhSOLRADEX;
            // Without 3D import, the 2.5D and 3D models of the export view are emptied before it
            // goes into the message, leaving only the 2D content.
            if ((GeoView2D != null) && (importeer3dModel == false))
            {
                GeoView2D.Model2D5.Clear();
                GeoView2D.Model3D.Clear();
            }
            
            PostIt.Inhoud = new DhGeInhoud();
            PostIt.Inhoud.Container = GeoView2D;
            PostIt.Importeer3DModel = importeer3dModel;
            PostIt.PlaatsingsLaag = DataExtractor.BepaalPlaatsingslaag(instantie);
            PostIt.IFCKlasse = DataExtractor.BepaalIFCClass(instantie);

            // With a predefined NLSfB property, the default layer equals the computed layer.
            // Otherwise it is computed again with the second argument set to true.
            if (isNLSfBEigVoorgedefinieerd)
            {
                PostIt.PlaatsingsLaagDefault = PostIt.PlaatsingsLaag;
            }
            else
            {
                PostIt.PlaatsingsLaagDefault = DataExtractor.BepaalPlaatsingslaag(instantie, true);
            }

            // Each SOLRADEX option is true only when its item exists as a DhItemEigenschap holding
            // a boxed bool. Any other type, such as the string "true", gives false.
            DhItemEigenschap itemLijn = instantie.Items["Plaatsoptie SOLRADEX lijnvormig"] as DhItemEigenschap;
            if (itemLijn != null && itemLijn.Waarde is bool)
            {
                PostIt.PlaatsoptieSOLRADEXLijnvormig = (bool)itemLijn.Waarde;
            }
            else
            {
                PostIt.PlaatsoptieSOLRADEXLijnvormig = false;
            }

            DhItemEigenschap itemSymbool = instantie.Items["Plaatsoptie SOLRADEX symbool"] as DhItemEigenschap;
            if (itemSymbool != null && itemSymbool.Waarde is bool)
            {
                PostIt.PlaatsoptieSOLRADEXSymbool = (bool)itemSymbool.Waarde;
            }
            else
            {
                PostIt.PlaatsoptieSOLRADEXSymbool = false;
            }

            // Only Artikel instances carry a GrondstofId, taken from their free-drawing material.
            if (instantie.Klasse == DhDbKlasseEnum.Artikel)
            {
                PostIt.GrondstofId = instantie.GeefVrijTekenenId();
            }

            return PostIt;
        }

        /// <summary>
        /// eventuele antwoorden op geometrieverzoeken en afbeeldstijlen verwerken
        /// </summary>
        /// <param name="VerzoekPost">Het verzoek</param>
        /// <param name="BCBMagazijn">Het CYMELIA Magazijn met geometrische definities</param>
        /// <param name="InstantiesModel">Het instantiemodel</param>
        /// <returns>DhBericht</returns>
        public static DhBericht VerwerkAfbeeldstijlVerzoek(DhBerichtAfbeeldstijlVerzoekNaarDBB VerzoekPost, DhModel BCBMagazijn, DhInstantiesModel InstantiesModel)
        {
            // Grondstof can be null here. Both branches then return a message without material
            // data.
            DhDbObject Grondstof = BCBMagazijn[VerzoekPost.GrondstofId];

            // A Revit sender gets a Revit message with the material's name, class, geometry and
            // style. Any other sender gets a CAD message with export geometry of an instance built
            // from the request.
            if (VerzoekPost.Afzender == ePostAdres.DhRevit)
            {
                DhBerichtPlaatsingNaarRevit Antwoord = new DhBerichtPlaatsingNaarRevit();
                Antwoord.Ontvanger = VerzoekPost.Afzender;
                Antwoord.GrondstofId = VerzoekPost.GrondstofId;

                if (Grondstof != null)
                {
                    Antwoord.Omschrijving = Grondstof.Naam;

                    DhItem item = Grondstof.Items["revit material class"];
                    // The material class is copied only when the item holds a string.
                    if (item != null && item.Waarde != null && item.Waarde is string)
                    {
                        Antwoord.GrondstofMaterialClass = item.Waarde as string;
                    }

                    DhItem geoItem = Grondstof.Items["geometrie"];
                    // Geometry is taken only when the item is typed DhGeometrie and holds a value.
                    if (geoItem != null && geoItem.Waarde != null && geoItem.WaardeType == eItemWaardeType.DhGeometrie)
                    {
                        Antwoord.Inhoud.Container = geoItem.Waarde as DhGeometrie.DhGeGeometrie;
                    }

                    DhItem styleItem = Grondstof.Items["afbeeldstijl"];
                    // The style is applied after the geometry. A readable DhAfbeeldstijlDocument
                    // therefore replaces the whole Inhoud with a copy of its own content, and the
                    // container set just before is dropped.
                    if ((styleItem != null) && (styleItem.Waarde != null) && (styleItem.WaardeType == eItemWaardeType.DhBestanden))
                    {
                        DhAfbeeldstijlDocument Afbeeldstijl = (styleItem.Waarde as DhExterneReferentie).Document as DhAfbeeldstijlDocument;
                        if (Afbeeldstijl != null)
                        {
                            Antwoord.Inhoud = (Afbeeldstijl.Inhoud.Copy()) as DhGeInhoud;
                        }
                    }

                    Antwoord.GrondstofData = Grondstof as DhDeelObject;
                }
                return Antwoord;
            }
            else
            {
                // In this branch the recipient, ModelIndex 0, GrondstofId and free-drawing flag
                // are set only when the material exists. For an unknown material the returned
                // message has none of them.
                DhBerichtPlaatsingNaarCAD Antwoord = new DhBerichtPlaatsingNaarCAD();

                if (Grondstof != null)
                {
                    Antwoord.Omschrijving = Grondstof.Naam;

                    Antwoord.PlaatsingsLaag = DataExtractor.BepaalPlaatsingslaag(Grondstof);

                    // This starts as empty geometry. It is replaced only when an instance can be
                    // built from BoId and the deelobject ids, and that instance has a geometrie
                    // item holding DhGeGeometrie.
                    DhGeGeometrie gv = new DhGeGeometrie();
                    if (InstantiesModel != null)
                    {
                        if (VerzoekPost.BoId != Guid.Empty)
                        {
                            DhInstantie In = InstantieManager.MaakInstantie(BCBMagazijn, VerzoekPost.BoId, VerzoekPost.DeelObjectenIds, InstantiesModel);
                            if (In != null)
                            {
                                // The WUID bytes are copied into a new array of the same length,
                                // so the message holds its own buffer.
                                byte[] rawWuidBits = In.WriteWuid();
                                byte[] wuid = new byte[rawWuidBits.Length];
                                rawWuidBits.CopyTo(wuid, 0);
                                Antwoord.WUID = wuid;

                                DhItem item = In.Items["geometrie"];
                                DhGeGeometrie totaalGeometrie = null;
                                if (item != null)
                                {
                                    totaalGeometrie = item.Waarde as DhGeometrie.DhGeGeometrie;
                                    if (totaalGeometrie != null)
                                    {
                                        // The export uses the technical style, as the 2D
                                        // placements do.
                                        gv = DataExtractor.MaakExportGeometrie(totaalGeometrie, In, GebruikerSmaakType.Technisch);
                                    }
                                }
                            }
                        }
                    }

                    Antwoord.Ontvanger = VerzoekPost.Afzender;
                    Antwoord.ModelIndex = 0;
                    Antwoord.GrondstofId = VerzoekPost.GrondstofId;
                    Antwoord.IsVrijTekenen = true;

                    DhGeInhoud IN = new DhGeInhoud();
                    IN.Container = gv;
                    Antwoord.Inhoud = IN;
                }
                return Antwoord;
            }
        }

        /// <summary>
        /// Revitspecifieke voorbereidingen en rekenwerk om het deelobject te plaatsen in Revit
        /// </summary>
        /// <param name="Inst">De instantie waarvan gegevens worden geëxporteerd</param>
        /// <param name="bericht">Het te plaatsen bericht</param>
        /// <param name="geometrie">Plaats de geometrie</param>
        /// <param name="plaatsingsactie">De actie die moet worden uitgevoerd</param>
        /// <param name="RevitExportInstellingen">Revit instellingen return waarden</param>
        public static void PasRevitDetailLevelOverridesToe(DhInstantie Inst, ref DhBerichtPlaatsingNaarRevit bericht, DhGeometrie.DhGeGeometrie geometrie, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsingsactie, DhRevitExportInstellingen RevitExportInstellingen)
        {
            if (bericht == null)
            {
                return;
            }

            // Dit geldt altijd en voor alle plaatsingen: zie FB88ACFB-A91A-43F7-B4BD-4FA49A36E011
            if (DataExtractor.IsKozijnWizardInstantie(Inst))
            {
                // For a KozijnWizard instance with Dh1op50, all three schaal indexes are set to 5
                // whatever they were, so this can raise as well as lower them.
                if (RevitExportInstellingen.KozijnDetailLevel == eKozijnDetailLevel.Dh1op50)
                {
                    bericht.CoarseSchaal = 5;
                    bericht.MediumSchaal = 5;
                    bericht.FineSchaal = 5;
                }
            }

            // De schaalinstellingen op de Gerealiseerdeafmeting die we vanuit BCB of CYMELIA krijgen
            // worden overruled als we aan de volgende criteria voldoen
            bool isExtrusie = DataExtractor.IsExtrusieGeometrie(geometrie);
            // The caps below apply only to extrusion geometry; other geometry keeps the indexes
            // set so far.
            if (isExtrusie == true)
            {

                // DivisionLine caps each index at 5 and never raises one; for example Coarse 3,
                // Medium 7, Fine 9 become 3, 5, 5.
                if (plaatsingsactie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.DivisionLine)
                {
                    // Voor dit soort objecten wordt de schaal begrensd, ongeacht hun bouwstatus
                    if (bericht.CoarseSchaal > 5)
                    {
                        bericht.CoarseSchaal = 5;
                    }
                    if (bericht.MediumSchaal > 5)
                    {
                        bericht.MediumSchaal = 5;
                    }
                    if (bericht.FineSchaal > 5)
                    {
                        bericht.FineSchaal = 5;
                    }
                }
                else if(((DataExtractor.IsBeam(Inst) || DataExtractor.IsColumn(Inst)) && plaatsingsactie != DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.DefaultPlaatsingActie) || plaatsingsactie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.BeamPlacing)
                {
                    // dunne constructieve elementen vanaf 1:20 detailleren
                    // dit zijn aluminium/staal/pvc spijlen/profielen 
                    string materiaalnaam = "";
                    // Only the first MAT deelobject's name is tested. The cap applies when it
                    // contains aluminium, staal, rvs, metaal or pvc, so "RVS 316" matches, while
                    // an instance without a MAT deelobject keeps its indexes.
                    DhDbObjectenLijst ol = Inst.GeefDeelObjecten(DhDbKlasseEnum.MAT);
                    if (ol.Count > 0)
                    {
                        materiaalnaam = ol[0].Naam.ToLower();
                    }

                        foreach (string materiaal in new string[] { "aluminium", "staal", "rvs", "metaal", "pvc"})
                        {
                            if (materiaalnaam.Contains(materiaal))
                            {
                                if (bericht.CoarseSchaal > 5)
                                {
                                    bericht.CoarseSchaal = 5;
                                }
                                if (bericht.MediumSchaal > 5)
                                {
                                    bericht.MediumSchaal = 5;
                                }
                                if (bericht.FineSchaal > 5)
                                {
                                    bericht.FineSchaal = 5;
                                }
                                break;
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Bepaal en verzamel alle gebruikte grondstoffen binnen deze instantie, 3d geometrie only
        /// </summary>
        /// <param name="Geometrie">DhGeometrie</param>
        /// <param name="Instantie">DhInstantie</param>
        /// <returns>alle gebruikte Grondstoffen Namen en Eigenschappen als GUID-Eigenschap lijst</returns>
        public static List<Tuple<Guid, DhObject.DhItemEigenschap>> BepaalGebruikteGrondstoffenEigenschappen(
                                                                            DhGeometrie.DhGeGeometrie Geometrie,
                                                                            DhInstantie Instantie)
        {
            // These are fixed item ids looked up on each material found. Each one present on a
            // material is exported as a renamed copy of that property.
            string[] items = new string[] {   "2ddf233a-0016-4565-aa9c-7ba0e27a71cc"
                                            , "18a84ef3-7133-4052-a062-5919f6655766"
                                            , "74917fa1-52b5-49e2-8c7a-a102e23870ba"
                                            , "f5a7926b-0c10-44fa-89aa-ebfe26a331ba"
                                            , "1e6b738f-e9f7-4d09-a790-162d8b04526d"
                                            , "65d257f5-dd56-4e0f-a047-bd9492dfcc39"
                                            , "b1bc52a0-a525-464f-bfb5-3833dd93ca55"
                                            , "a40b2304-b62e-4e85-8242-3a572d634bf9"
                                            , "e1ba0967-b497-47ba-9e81-5f96b2df2975"
                                            , "39def2b4-2c11-4f2e-9850-962ea400ca8a"
                                            , "d8158578-f1de-4a10-8364-0cd32ac7b6c1"
                                            , "93589335-7ce5-461f-8ddc-6d32b7c3fc8c"
                                            , "28658b48-3f81-460f-afb4-95de897cd1a1"
                                            , "e5bd3b7b-5244-4a57-be45-5cdd4c85e46b"
                                            , "75024b62-2a2b-4709-97ed-a85503dae8c0"
                                            , "afde867a-60b0-4797-bb79-b0e4a03a5ee3"
                                            , "6e268bdc-bc27-446b-b06a-64335ebdc81c" };

            DhBasisGuidLijst gevondenIds = new DhBasisGuidLijst();
            DhItem eigenschapGrondstof = null;
            if (Instantie != null)
            {
                eigenschapGrondstof = Instantie.Items["GR_ID"];
            }

            // Without a GR_ID value the no-material id is used instead, so the list never starts
            // empty. A GR_ID string that is not a valid GUID makes Guid.Parse throw a
            // FormatException.
            Guid grondstofId = DhGeometrie.DhGeElement.ZonderMateriaalId.Id;
            if (eigenschapGrondstof != null)
            {
                string grondstof = eigenschapGrondstof.Waarde as string;
                if (!string.IsNullOrEmpty(grondstof))
                {
                    grondstofId = Guid.Parse(grondstof);
                }
            }

            // altijd meesturen:
            gevondenIds.Add(grondstofId);

            if (Geometrie != null)
            {
                // Only materials of elements in the 3D display model are added. The no-material
                // id, Guid.Empty, elements that cannot use a style definition and ids already
                // listed are all skipped, so each material appears once.
                foreach (DhGeometrie.DhGeElement element in Geometrie.Model3D.GeefAfbeeldModel())
                {
                    DhGeometrie.DhGeObjectId materiaalGuidObjectId = element.MateriaalId;
                    if (materiaalGuidObjectId != null && materiaalGuidObjectId.Id != DhGeometrie.DhGeElement.ZonderMateriaalId.Id &&
                        materiaalGuidObjectId.Id != System.Guid.Empty && element.KanAfbeeldstijlDefinitieGebruiken &&
                        !gevondenIds.Contains(materiaalGuidObjectId.Id))
                    {
                        gevondenIds.Add(materiaalGuidObjectId.Id);
                    }
                }
            }

            var gebruikteGrondstoffenEigenschappenVerzamelingAlsGuidEigenschapLijst = new List<Tuple<Guid, DhObject.DhItemEigenschap>>();
            foreach (System.Guid guid in gevondenIds)
            {
                // Materials are resolved against the shared Zoektocht.Model. A known material
                // yields "<guid>~Naam" plus each listed property renamed "<guid>~<name>", all
                // tagged with that guid; for example a property "Kleur" on material g becomes
                // "g~Kleur".
                DhDbObject grondstof = Zoektocht.Model[guid];
                if (grondstof != null)
                {
                    DhObject.DhItemEigenschap nameItem = new DhObject.DhItemEigenschap();
                    nameItem.Naam = guid.ToString() + "~Naam";
                    nameItem.WaardeType = LorsaLin.eItemWaardeType.DhString;
                    nameItem.Waarde = grondstof.Naam;
                    //
                    gebruikteGrondstoffenEigenschappenVerzamelingAlsGuidEigenschapLijst.Add(
                        new Tuple<Guid, DhObject.DhItemEigenschap>(guid, nameItem));

                    foreach (string item in items)
                    {
                        Guid gItem = new Guid(item);
                        if (grondstof.Items[gItem] != null)
                        {
                            // The rename is applied to the new DhItemEigenschap built from the
                            // material's property, not to the material's own item.
                            DhItemEigenschap eigItem = new DhItemEigenschap(grondstof.Items[gItem] as DhItemEigenschap);
                            eigItem.Naam = guid.ToString() + "~" + eigItem.Naam;
                            //
                            gebruikteGrondstoffenEigenschappenVerzamelingAlsGuidEigenschapLijst.Add(
                                new Tuple<Guid, DhObject.DhItemEigenschap>(guid, eigItem));
                        }
                    }
                }
                else
                {
                    // Hier is de grondstof nog niet bekend (te vroeg of bij falen van het dhgmaker. Toch geven we de GUID hier terug, anders krijg je te weinig informatie...)
                    DhObject.DhItemEigenschap nameItem = new DhObject.DhItemEigenschap();
                    // For an unresolved material the guid string itself is sent as its name, so
                    // the receiver still gets one entry per id.
                    nameItem.Naam = guid.ToString() + "~Naam";
                    nameItem.WaardeType = LorsaLin.eItemWaardeType.DhString;
                    nameItem.Waarde = guid.ToString();
                    //
                    gebruikteGrondstoffenEigenschappenVerzamelingAlsGuidEigenschapLijst.Add(
                        new Tuple<Guid, DhObject.DhItemEigenschap>(guid, nameItem));
                }
            }
            return gebruikteGrondstoffenEigenschappenVerzamelingAlsGuidEigenschapLijst;
        }

        /// <summary>
        /// Bepaald de 3D terwijl uitgegaan wordt van 2D wanneer de 3D niet bestaat.
        /// Geometriebericht specifiek voor Revit
        /// ASDII.Geom of ASDII2 op cymelia-magazijn kan ook voor 2D geometrie gelden
        /// </summary>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="instantie">BCB instantie</param>
        /// <returns>total geometrie DhGeGeometrie</returns> 
        private static DhGeGeometrie BepaalGeoViewVoor3D(DhGeGeometrie Geom, DhInstantie instantie)
        {
            DhGeometrie.DhGeGeometrie GeoView = null;
            if (Geom != null)
            {
                // Defaults are applied first because, for cavity-wall build-ups, they can replace
                // Geom with freshly computed geometry.
                Geom = BepaalEnZetNietGezetteDefaultWaardesNaarWaardes(Geom, instantie);
                // The 3D view uses GebruikerSmaakType.Presentatie, while the 2D view below uses
                // Dominant; this choice is the only difference between the two builders.
                GeoView = DataExtractor.MaakExportGeometrie(Geom, instantie, GebruikerSmaakType.Presentatie);
            }
            return GeoView;
        }

        /// <summary>
        /// Bepaald de 2D terwijl uitgegaan wordt van 3D wanneer de 2D niet bestaat.
        /// Geometriebericht specifiek voor 2D programma's
        /// ASDII2 of ASDII.Geom op cymelia-magazijn kan ook voor 3D geometrie gelden
        /// </summary>
        /// <param name="keuze">ModelKeuze: Symbool?, Plattegrond?, Detail?, Doorsnede?, Aanzicht? of Projectie?</param>
        /// <param name="Geom">Totaalgeometrie</param>
        /// <param name="instantie">BCB instantie</param>
        /// <returns>total geometrie DhGeGeometrie</returns> 
        private static DhGeGeometrie BepaalGeoViewVoor2D(ModelKeuze keuze, DhGeometrie.DhGeGeometrie Geom, DhInstantie instantie)
        {
            DhGeometrie.DhGeGeometrie GeoView = null;
            if (Geom != null)
            {
                Geom = BepaalEnZetNietGezetteDefaultWaardesNaarWaardes(Geom, instantie);
                // The 2D view is built with GebruikerSmaakType.Technisch, the same style
                // VerwerkAfbeeldstijlVerzoek uses for CAD answers.
                GeoView = DataExtractor.MaakExportGeometrie(Geom, instantie, GebruikerSmaakType.Technisch);
            }
            return GeoView;
        }

        /// <summary>
        /// Zet de juiste afbeeldstand op instanties
        /// </summary>
        /// <param name="Geom">Geometrie die hierop wordt getest</param>
        /// <param name="instantie">Instantie waarvan geometrie niet naar juiste waarde wordt gezet</param>
        /// <returns>Gecorrigeerde geometrie</returns>
        public static DhGeGeometrie BepaalEnZetNietGezetteDefaultWaardesNaarWaardes(DhGeGeometrie Geom, DhInstantie instantie)
        {
            // Without an instance there is nothing to check, and the geometry comes back
            // unchanged.
            if (instantie == null)
            {
                return Geom;
            }

            bool spouw = false;
            // Only instances with a deelobject whose TypeNaam contains "opbouw" and whose Naam
            // contains "spouwmuur" (in any case) are processed. All others get their geometry back
            // unchanged.
            foreach (DhDbObject deelObject in instantie.GeefDeelObjecten())
            {
                if (deelObject.TypeNaam.ToLower().Contains("opbouw")
                    && deelObject.Naam.ToLower().Contains("spouwmuur"))
                {
                        spouw = true;
                        break;
                }
            }
            if(!spouw)
            {
                return Geom;
            }

            DhItemClassificatie opgelegdeClassificatie = new DhItemClassificatie();
            opgelegdeClassificatie[eItemClassificatieType.DhAppRegelgeving] = true;
            // van toepassing op wanden: Amsterdamse wand en Spouwmuur
            // Alleen daar waar we een nieuwe plaatsing doen

            if (ZetNietGezetteDefaultWaardesNaarWaardes(new DhBasisGuidLijst(), instantie, opgelegdeClassificatie))
            {
                // Geometry is recomputed from the instance only when at least one dikte default
                // was copied; otherwise the passed geometry is kept.
                Geom = DataExtractor.BepaalGeometrie(instantie);
            }
            return Geom;
        }

        /// <summary>
        /// Zet niet-gezette item-defaultwaarden naar Waarden
        /// </summary>
        /// <param name="InstantieIds">Instantie-Ids</param>
        /// <param name="instantie">Instantie</param>
        /// <param name="OpgelegdeClassificatie">Opgelegde Classificatie als itemclassificatie</param>
        /// <returns>ZijnDefaultsToegepast?</returns>
        private static bool ZetNietGezetteDefaultWaardesNaarWaardes(DhBasisGuidLijst InstantieIds, DhInstantie instantie, DhItemClassificatie OpgelegdeClassificatie)
        {
            // This walks the instance and, recursively, the build-up children its class says must
            // go along with the WUID. InstantieIds records visited instances, so each is handled
            // once and cycles end.
            bool heeftIetsVeranderdWat = false;
            if (!(InstantieIds.Contains(instantie.ObjectId)))
            {
                InstantieIds.Add(instantie.ObjectId);
                foreach (object objz in instantie.Items as DhBasisObjecten)
                {
                    DhItemEigenschap eigenschap = objz as DhItemEigenschap;
                    if (eigenschap != null)
                    {
                        // Only the property named dikte (in any case) is touched, and only when it
                        // is marked for recalculation, has a default and has no value. The default
                        // is then copied into Waarde; for example Waarde null and DefaultWaarde
                        // 100 give Waarde 100.
                        if (eigenschap.Naam.ToLower() != "dikte")
                        {
                            continue;
                        }
                        else
                        {
                            if (eigenschap.WaardeStatus == eItemWaardeStatus.DhHerbereken)
                            {
                                if (eigenschap.DefaultWaarde != null)
                                {
                                    if (eigenschap.Waarde == null)
                                    {
                                        eigenschap.Waarde = eigenschap.DefaultWaarde;
                                        heeftIetsVeranderdWat = true;
                                    }
                                }
                            }
                        }
                    }
                }

                DhItemLijst ol = instantie.GeefOpbouwItems();
                // Sorting by id fixes the order in which children are visited.
                ol.SorteerOpId();

                DhDbObjectType OT = AldeRenDictionary.ObjectType(instantie.Klasse);
                for (int Inx = 0; Inx < ol.Count; Inx++)
                {
                    // Free relations are skipped. Each remaining related id that resolves to a
                    // DhInstantie in the instance's model is descended into only when
                    // OpbouwMoetMeeMetWuid allows its class index.
                    if (((ol[Inx] as DhItemOpbouw).IsVrijeRelatie) == false)
                    {
                        DhRelatie nexOBJ2 = ol[Inx].Waarde as DhRelatie;
                        if (nexOBJ2 != null)
                        {
                            for (int Inx2 = 0; Inx2 < nexOBJ2.Count; Inx2++)
                            {
                                DhInstantie ChildBaseObj2 = instantie.Model[nexOBJ2[Inx2]] as DhInstantie;
                                if (ChildBaseObj2 != null)
                                {
                                    int ObjCode2 = AldeRenDictionary.ObjectType(ChildBaseObj2.Klasse).KlasseIndex;
                                    if(OT.OpbouwMoetMeeMetWuid(ObjCode2) == true)
                                    {
                                        // A change anywhere in the subtree makes the whole call
                                        // return true.
                                        if (ZetNietGezetteDefaultWaardesNaarWaardes(InstantieIds, ChildBaseObj2, OpgelegdeClassificatie))
                                        {
                                            heeftIetsVeranderdWat = true;
                                        }
                                    }
                                }
                            }//Einde for <>
                        }
                    }
                }//EindeOpbouw-relaties
            }
            return heeftIetsVeranderdWat;
        }

        /// <summary>
        /// Methode om de alg details te verwerken in het Revit plaatsBericht
        /// </summary>
        /// <param name="postIt">post in het bericht</param>
        /// <param name="Keuze">Modelkeuze</param>
        /// <param name="zoekuitkomstInfo">Uitkomstinformatie van de zoekopdracht ivm Revit</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="aspect">Aspectcode</param>
        /// <param name="schaal">Schaal van het aanzicht/doorsnede</param>
        /// <param name="importeerTekst">Uitleg referentieas tekstobject meegeleverd geven?</param>
        /// <param name="importeerMaatlijn">Uitleg referentieas maatlijnobject meegeleverd geven?</param>
        /// <param name="forceer">indien waar wordt plaatsingsaspect of doorsnede etc geforceerd gezet op instantie</param>
        /// <param name="plaatsAlsWuid">plaatsen als WUID</param>
        public static void VerwerkNaar2DAlgemeneDetailsInPlaatsBericht(DhBerichtPlaatsingNaarCAD postIt, ModelKeuze Keuze, ZoekuitkomstInfo zoekuitkomstInfo, DhInstantie instantie, int aspect, int schaal, bool importeerTekst, bool importeerMaatlijn, bool forceer, bool plaatsAlsWuid)
        {
            // The general details set ModelIndex to -1, and the next line overwrites it with the
            // view's index, so the general call must come first.
            VerwerkAlgemeneDetailsInPlaatsBericht(postIt, zoekuitkomstInfo, instantie, schaal, importeerTekst, importeerMaatlijn, forceer);
            postIt.ModelIndex = Keuze.Index;
            postIt.Aspect = aspect;
            postIt.PlaatsAlsWuid = plaatsAlsWuid;
        }

        /// <summary>
        /// Methode om de alg details te verwerken in het Revit plaatsBericht
        /// </summary>
        /// <param name="postIt">post in het bericht</param>
        /// <param name="zoekuitkomstInfo">Uitkomstinformatie van de zoekopdracht ivm Revit</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="schaal">Schaal van het aanzicht/doorsnede</param>
        /// <param name="importeerTekst">Uitleg referentieas tekstobject meegeleverd geven?</param>
        /// <param name="importeerMaatlijn">Uitleg referentieas maatlijnobject meegeleverd geven?</param>
        /// <param name="forceer">indien waar wordt plaatsingsaspect of doorsnede etc geforceerd gezet op instantie</param>
        public static void VerwerkNaar3DAlgemeneDetailsInPlaatsBericht(DhBerichtPlaatsingNaarCAD postIt, ZoekuitkomstInfo zoekuitkomstInfo, DhInstantie instantie, int schaal, bool importeerTekst, bool importeerMaatlijn, bool forceer)
        {
            // For 3D the ModelIndex stays at the -1 set by the general details.
            VerwerkAlgemeneDetailsInPlaatsBericht(postIt, zoekuitkomstInfo, instantie, schaal, importeerTekst, importeerMaatlijn, forceer);
        }

        /// <summary>
        /// Methode om de alg details te verwerken in het Revit plaatsBericht
        /// </summary>
        /// <param name="postIt">post in het bericht</param>
        /// <param name="zoekuitkomstInfo">Uitkomstinformatie van de zoekopdracht ivm Revit</param>
        /// <param name="instantie">BCB instantie</param>
        /// <param name="schaal">Schaal van het aanzicht/doorsnede</param>
        /// <param name="importeerTekst">Uitleg referentieas tekstobject meegeleverd geven?</param>
        /// <param name="importeerMaatlijn">Uitleg referentieas maatlijnobject meegeleverd geven?</param>
        /// <param name="forceer">indien waar wordt plaatsingsaspect of doorsnede etc geforceerd gezet op instantie</param>
        private static void VerwerkAlgemeneDetailsInPlaatsBericht(DhBerichtPlaatsingNaarCAD postIt, ZoekuitkomstInfo zoekuitkomstInfo, DhInstantie instantie, int schaal, bool importeerTekst, bool importeerMaatlijn, bool forceer)
        {
            ZoekuitkomstInfo zui = zoekuitkomstInfo;
            if (zui == null)
            {
                // Without search info a new ZoekuitkomstInfo is built from the instance, so
                // VerwerkInBericht always runs.
                zui = new ZoekuitkomstInfo(instantie);
            }
            if (zui != null)
            {
                zui.VerwerkInBericht(postIt);
            }
            postIt.ModelIndex = -1;
            postIt.Schaal = schaal;
            postIt.ImporteerTekst = importeerTekst;
            postIt.ImporteerMaatlijn = importeerMaatlijn;
            postIt.Forceer = forceer;
            postIt.Omschrijving = instantie.Naam;
            postIt.AfdekRoutineDraaienInCAD = KomtDezeGeometrieUitCADRecept(instantie);

            // Plaatsingspunt is copied only when the item is typed DhDouble and has a value.
            DhItem itemOffset = instantie.Items["Plaatsingspunt"];
            if (itemOffset != null)
            {
                if (itemOffset.WaardeType == eItemWaardeType.DhDouble)
                {
                    if (itemOffset.Waarde != null)
                    {
                        double offset = (double)itemOffset.Waarde;
                        postIt.Plaatsingspunt = offset;
                    }
                }
            }

            if (postIt is DhBerichtPlaatsingNaarRevit)
            {
                // Numbered or lettered words such as "2-delig" first get an underscore, so their
                // hyphen is not taken as the code separator. For "Raam 2-delig - K12", the last
                // "-" is then the one before " K12", and the code becomes "K12".
                string omschrijving1 = ControleKoppelteken(postIt.Omschrijving, "delig");
                string omschrijving2 = ControleKoppelteken(omschrijving1, "zijdig");
                string omschrijving3 = ControleKoppelteken(omschrijving2, "zijde");
                string omschrijving = ControleKoppelteken(omschrijving3, "Code");

                // Each replacement swaps "-" for "_", so the string keeps its length and this
                // index is also valid in the original Omschrijving.
                int indexMin = omschrijving.LastIndexOf("-");

                string codeIndex = "";
                if (indexMin >= 0)
                {
                    codeIndex = postIt.Omschrijving.Substring(indexMin + 1).Trim();
                }

                ((DhBerichtPlaatsingNaarRevit)postIt).RevitSysteemParamModelStr = codeIndex;

                // Bitmaps are embedded only for Revit messages.
                KopieerTijdelijkeBitmapsInBericht(postIt);
            }
        }

        /// <summary>
        /// Eerst koppelteken toevoegen met nummer aan string
        /// beide vergelijken, ze moeten gelijk zijn, daarom block 1-24 (maximaal 24 aanzichten) enkel voor -delig/-zijdig
        /// </summary>
        /// <param name="omschrijving">Omschrijving</param>
        /// <param name="kenmerk">Het tekstkenmerk als string</param>
        /// <returns>Omschrijving</returns>
        private static string ControleKoppelteken(string omschrijving, string kenmerk)
        {
            // This replaces the hyphen in "<n>-<kenmerk>" by an underscore. Digits 1 to 23 are
            // tried until one underscore form is present, then letters A to H the same way; for
            // example "Raam 2-delig" with "delig" becomes "Raam 2_delig". Text without any "-" is
            // returned as is.
            string controle = omschrijving;
            // dit gaat wel mis als er een kenmerk is die bestaat met 3 woorden, met 2 koppeltekens, zet dan aub de "_" reeds vooraf
            if (!string.IsNullOrEmpty(controle) && controle.Contains("-"))
            {
                int i;
                for (i = 1; i < 24; i++)
                {
                    string kenmerkZkGetal = i.ToString() + "-" + kenmerk;
                    string kenmerkMetGetal = i.ToString() + "_" + kenmerk;
                    controle = controle.Replace(kenmerkZkGetal, kenmerkMetGetal);
                    // The loop stops at the first number whose underscore form is present, even if
                    // it was already there, so the occurrences of only one number are rewritten
                    // per call.
                    if (controle.Contains(kenmerkMetGetal))
                    {
                        break;
                    }
                }

                string letters = "ABCDEFGH";
                for (int j = 0; j < letters.Length; j++)
                {
                    char letter = letters[j];
                    string kenmerkZkLetter = letter.ToString() + "-" + kenmerk;
                    string kenmerkMetLetter = letter.ToString() + "_" + kenmerk;
                    controle = controle.Replace(kenmerkZkLetter, kenmerkMetLetter);
                    if (controle.Contains(kenmerkMetLetter))
                    {
                        break;
                    }
                }
            }
            return controle;
        }

        /// <summary>
        /// kopieer tijdelijke bitmaps in bericht
        /// </summary>
        /// <param name="postIt">post in het bericht</param>
        internal static void KopieerTijdelijkeBitmapsInBericht(DhBerichtPlaatsingNaarCAD postIt)
        {
            if (postIt.Inhoud != null)
            {
                if (postIt.Inhoud.Container != null)
                {
                    if (postIt.Inhoud.Container.BevatGeometrie)
                    {
                        // For each style or drawing-style definition with a Bitmap parameter, the
                        // named file is read and appended to BitmapData. Its file name is appended
                        // to BitmapNaam at the same position, so the two lists stay parallel.
                        foreach (DhGeDefinitie def in postIt.Inhoud.Container.AfbeeldDefinities)
                        {
                            DhGeParameter param = null;
                            if (def is DhGeAfbeeldstijlDefinitie)
                            {
                                param = ((DhGeAfbeeldstijlDefinitie)def).Parameters["Bitmap"];
                            }
                            else if(def is DhGeTekenStijl)
                            {
                                var bs = def as DhGeTekenStijl;
                                try
                                {
                                    // A DhException from this lookup is swallowed and param stays
                                    // null, so the definition is skipped.
                                    param = bs.GeefParameters()["Bitmap"];
                                }
                                catch(DhException)
                                {}
                            }
                            if (param != null)
                            {
                                if (param.Waarde != null)
                                {
                                    string s = param.Waarde.ToString();
                                    if (!string.IsNullOrEmpty(s))
                                    {
                                        // A value spanning several lines is cut at the first
                                        // carriage return, and the shortened value is written back
                                        // to the parameter. A carriage return at position 0 leaves
                                        // the value untouched.
                                        int i = s.IndexOf('\r');
                                        if (i > 0)
                                        {
                                            s = s.Substring(0, i);
                                            s.TrimEnd('\r');
                                            param.Waarde = s;
                                        }

                                        try
                                        {
                                            s = DhBestandsSysteem.GeefVolledigPad(s);
                                            DhDbLog.LogTrace(@"CYMELIA_BERICHTENGEN_KOPIERTIJDELIJKEBITMAP1", DhDbLogSeverity.Toelichting, @"BitmapPad : " + s + @" Waarde:" + param.Waarde.ToString());
                                            if (DhBestandsSysteem.BestandBestaat(s))
                                            {
                                                // Only existing, rooted full paths are read.
                                                if (Path.IsPathRooted(s))
                                                {
                                                    byte[] b = File.ReadAllBytes(s);
                                                    string sFile = Path.GetFileName(s);
                                                    postIt.BitmapData.Add(b);
                                                    postIt.BitmapNaam.Add(sFile);
                                                    string sH = s;
                                                    // A companion height map is found by inserting
                                                    // "_height" before ".png": "steen.png" gives
                                                    // "steen_height.png". When present, it is added
                                                    // right after the main bitmap. Every ".png"
                                                    // occurrence in the path is rewritten.
                                                    sH = sH.Replace(".png", "_height.png");
                                                    if (File.Exists(sH))
                                                    {
                                                        byte[] bH = File.ReadAllBytes(sH);
                                                        string sFileH = Path.GetFileName(sH);
                                                        postIt.BitmapData.Add(bH);
                                                        postIt.BitmapNaam.Add(sFileH);
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Read or path errors are logged, and the next
                                            // definition is still processed.
                                            DhDbLog.LogError(@"CYMELIA_BERICHTENGEN_KOPIERTIJDELIJKEBITMAP2", DhDbLogSeverity.Foutmelding, @"Exception:" + ex.Message.Replace(Environment.NewLine, ""));
                                        }
                                    }
                                }
                            }
                        }//Einde foreach defDef...
                    }//Einde postIt.Inhoud.Container.BevatGeometrie
                }
            }
        }

        /// <summary>
        /// These names are lookup keys on instances and in eigItems. VulMetRevitCatalogGegevens
        /// compares EigRevitTemplate against lower-cased names, so it only matches while written in
        /// lower case.
        /// </summary>
        public const string EigRevitTypeCatalogContent = "revit_type_catalog";
        public const string EigRevitRfaFileName = "revit_type_catalog_filename";
        public const string EigRevitTypeCatalogEntry = "revit_type_catalog_entry";
        public const string EigRevitType = "revit_family_type";
        public const string EigRevitTemplate = "revit_template";
        public static string RevitCategoryItemNaam
        {
            get
            {
                return "revit_category";
            }
        }
        public static string RevitSubCategoryItemNaam
        {
            get
            {
                return "revit_subcategory";
            }
        }
        /// <summary>
        /// This item holds the external reference that HeeftDezeInstantieRevitGeometrie tries
        /// first.
        /// </summary>
        private static string RevitNativeFileItemNaam
        {
            get
            {
                return "Revit_CAD";
            }
        }
        public static string InstantieNaamItem
        {
            get
            {
                return "instantie_naam";
            }
        }
        public static string GeometrieItemNaam
        {
            get
            {
                return "geometrie";
            }
        }

        public static string RevitTemplateOverrideItemNaam
        {
            get
            {
                // Returns the same name as EigRevitTemplate.
                return EigRevitTemplate;
            }
        }

        private static byte[] maakOpbouwItemEigenschappenAlsXml(DhInstantie instantie, string uitvoerVoor = "*")
        {
            DhItemLijst itemLijst;
            // A null instance gives null, which the Plaats methods treat as "no OpbouwData".
            if (instantie == null)
            {
                return null;
            }

            itemLijst = instantie.GeefItemsVanType(eItemWaardeType.DhRelatie);

            EigenschappenExportDocument eigDoc = new EigenschappenExportDocument();

            foreach (DhItem deelObject in itemLijst)
            {
                if (deelObject.Waarde != null)
                {
                    // Relations that are not DhItemOpbouw are grouped under code 99; build-up
                    // items use their VolgNummer.
                    int code = 99;
                    DhItemOpbouw itemOpbouw = deelObject as DhItemOpbouw;

                    // kixList is created per relation item and keeps growing over that item's
                    // related instances. It is passed, with the item's name and code, to
                    // voegSchilEigenschappenToe after each related instance.
                    List<DhItemEigenschap> kixList = new List<DhItemEigenschap>();

                    if (itemOpbouw != null)
                    {
                        code = itemOpbouw.VolgNummer;
                    }

                    DhRelatie hulp_rel = (deelObject.Waarde as DhRelatie);
                    for (int i = 0; i < hulp_rel.Count; i++)
                    {
                        var deelObjCont = instantie.Model[hulp_rel[i]] as DhInstantie;
                        foreach (DhItemEigenschap eigenschap in deelObjCont.Items.OfType<DhItemEigenschap>())
                        {
                            // With "*" every property is taken. A filter containing "schillen" (in
                            // any case) keeps only names starting with dikte, revit_schil or
                            // GR_ID, such as "dikte_isolatie". Any other filter adds nothing.
                            if ("*" == uitvoerVoor)
                            {
                                kixList.Add((eigenschap));
                                continue;
                            }
                            else if(uitvoerVoor.IndexOf("schillen", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                if ((eigenschap.Naam.IndexOf("dikte", StringComparison.OrdinalIgnoreCase) == 0) 
                                 || (eigenschap.Naam.IndexOf("revit_schil", StringComparison.OrdinalIgnoreCase) == 0) 
                                 || (eigenschap.Naam.IndexOf("GR_ID", StringComparison.OrdinalIgnoreCase) == 0))
                                    kixList.Add((eigenschap));
                            }                            
                        }
                        eigDoc.voegSchilEigenschappenToe(code, deelObject.Naam, kixList);
                    }
                }
            }
            // The document's result is the XML byte array stored as OpbouwData by the Revit
            // builders.
            return eigDoc.resultaat();
        }

    }// EINDE class BerichtenGenerator
}
