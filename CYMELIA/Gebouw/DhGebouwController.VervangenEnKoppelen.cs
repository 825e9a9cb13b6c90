/*
 * Compares item values and instances for search-and-replace, finds top-level instances and the
 * fire compartments that reference an instance, upgrades a project model on disk through a
 * temporary copy, and links or unlinks instances automatically according to how their 3D geometry
 * overlaps. Search-and-replace comparison runs from ZoekEnVervangIsGelijkeWaarde through
 * ZoekEnVervangIsGelijkeInstantie into IsZelfdeZoekEnVervangInstantie. GeefItemVoorZoekEnVervang
 * walks matching build-up items of two instances in parallel. The linking methods share one
 * pattern: check IsKoppelenToegestaan, fetch each instance's location from GebouwModel, intersect
 * horizontal faces, then call KoppelInstanties or OntkoppelInstanties. All of them read the shared
 * GebouwModel, and several compare against Zoektocht.Model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using LorsaLin;
using DhAfbeeldstijl;
using DhAppDhInfoLos;
using BelroRia;
using DhCufDef;
using DhDb = DhDbData;
using DorviNo;
using DhDbData;
using DhDocument;
using TorleVel;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhImport;
using PelveNor;
using DhObject;
using DhProductPagina;
using FenleRex;
using Dh2DViewer;
using Dh3DViewer;
using FenteNia;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;

using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;

using CYMELIA.RegelgevingDienst;
using CYMELIA;

using Klasse = DorviNo.DhDbKlasseEnum;


namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        #region private Members
        /// <summary>
        /// An instance as the old value matches only if the target item holds a relation with
        /// exactly one entry, that entry resolves to a non-default instance in the item's model,
        /// and IsZelfdeZoekEnVervangInstantie accepts the pair. Any other old value is compared
        /// with object.Equals.
        /// </summary>
        private bool ZoekEnVervangIsGelijkeWaarde( DhItem doelItem, object oudeWaarde )
        {
            if ( oudeWaarde is DhInstantie )
            {
                DhObject.DhRelatie doelRelatie = doelItem.Waarde as DhObject.DhRelatie;

                // A relation with zero or several entries cannot stand for one instance, so it
                // never matches. For example, a relation holding two ids returns false.
                if ( doelRelatie != null && doelRelatie.Count == 1 )
                {
                    DhInstantie doelInstantie = doelItem.Model[ doelRelatie[0] ] as DhInstantie;
                    if ( doelInstantie != null )
                    {
                        // Sla de default instanties over
                        if ( InstantieManager.IsDefaultInstantie( doelItem as DhItemOpbouw, doelInstantie ) )
                            return false;

                        return ZoekEnVervangIsGelijkeInstantie( oudeWaarde as DhInstantie, doelInstantie );
                    }
                }

                return false;
            }

            // object.Equals treats two nulls as equal and compares boxed value types by value, so
            // a double 2.5 matches a stored double 2.5.
            return object.Equals( doelItem.Waarde, oudeWaarde );
        }

        /// <summary>
        /// The result is exactly that of IsZelfdeZoekEnVervangInstantie.
        /// </summary>
        private bool ZoekEnVervangIsGelijkeInstantie( DhInstantie instantieA, DhInstantie instantieB )
        {
            if ( !IsZelfdeZoekEnVervangInstantie( instantieA, instantieB ) )
                return false;

            return true;
        }

        /// <summary>
        /// Returns the instance itself when ZoekEnVervangIsJuistBouwdeel accepts it. Otherwise it
        /// descends through the single sub-instance of the listed classes until an accepted one is
        /// found. Null comes back when the instance is not in GebouwModel or when a level yields
        /// zero or several sub-instances.
        /// </summary>
        private DhInstantie ZoekInstantieVoorVervangen( DhInstantie instantie )
        {
            if ( ZoekEnVervangIsJuistBouwdeel( instantie ) )
                return instantie;

            // Only instances of these two classes are followed in the descent. GeefHoofdInstantie
            // uses the same filter.
            List<DhDbKlasseEnum> klassen = new List<DhDbKlasseEnum>();
            klassen.Add( Klasse.BCBRuimte );
            klassen.Add( Klasse.BCBRuimtegroep );

            if ( !GebouwModel.BestaatInstantie( instantie.ObjectId ) )
                return null;

            DhBasisGuidLijst subIds = GebouwModel.GeefSubInstantieInstanties( instantie.ObjectId, klassen, false, true );

            // Als er precies 1 sub instantie is
            if ( subIds.Count == 1 )
            {
                DhInstantie subInstantie = GebouwModel.GeefInstantie( subIds[0] );

                // Recursion ends either at an accepted instance or at a level without exactly one
                // sub-instance.
                return ZoekInstantieVoorVervangen( subInstantie );
            }

            return null;
        }

        /// <summary>
        /// Passes an empty class list and the flag pair reversed compared with
        /// ZoekInstantieVoorVervangen. The list from GebouwModel is returned unchanged.
        /// </summary>
        public DhBasisGuidLijst GeefGebouwModelOudersInstantie( Guid instantieId )
        {
            List<DhDbKlasseEnum> klassen = new List<DhDbKlasseEnum>();
            return GebouwModel.GeefSubInstantieInstanties( instantieId, klassen, true, false );
        }

        /// <summary>
        /// Searches depth-first from root for needle, matching by reference, through the relations
        /// of the build-up items. As each recursion level returns true, it clears the defaults of
        /// its own item, so every item on the path from root to needle is cleared. For example,
        /// root→item A→X→item B→needle clears B first, then A. The search stops at the first hit.
        /// </summary>
        private bool ResetDefaultInstanties( DhInstantie needle, DhInstantie root )
        {
            if ( needle == root )
                return true;

            foreach ( DhItemOpbouw item in root.GeefOpbouwItems().OfType<DhItemOpbouw>() )
                if ( item.Relatie != null )
                {
                    for ( int i = 0; i < item.Relatie.Count; ++i )
                    {
                        DhInstantie instantie = root.Model[ item.Relatie[i] ] as DhInstantie;
                        if ( ResetDefaultInstanties( needle, instantie ) )
                        {
                            item.VerwijderDefaults();
                            return true;
                        }
                    }
                }

            return false;
        }

        /// <summary>
        /// Tries suffixes -1 up to -9999 in order and returns the first one not used as a name. For
        /// example, "Wand" with "Wand-1" and "Wand-2" taken gives "Wand-3". If all 9999 candidates
        /// are used, an ApplicationException is thrown.
        /// </summary>
        private string ZoekVrijeSerieNaam( List<DhInstantie> instanties, string serieNaam )
        {
            for ( int i = 1; i < 10000; ++i )
            {
                string voorstel = serieNaam + "-" + i.ToString();

                if ( !IsSerieNaamGebruikt( instanties, voorstel ) )
                    return voorstel;
            }

            throw new ApplicationException( "Meer dan 10.000 series?" );
        }

        /// <summary>
        /// Only a "naam" property item whose value type is DhString and whose value is a string
        /// counts. The comparison is exact and case-sensitive. Instances without such an item are
        /// ignored.
        /// </summary>
        private static bool IsSerieNaamGebruikt( List<DhInstantie> instanties, string voorstel )
        {
            foreach ( DhInstantie instantie in instanties )
            {
                DhItemEigenschap item = instantie.GeefItem( "naam" ) as DhItemEigenschap;
                if ( item != null )
                {
                    if ( item.WaardeType == eItemWaardeType.DhString
                    &&   item.Waarde is string )
                    {
                        string waarde = (string)item.Waarde;
                        if ( !string.IsNullOrEmpty( waarde ) && waarde == voorstel )
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps every instance to its top instance and keeps each top id once, in first-seen order.
        /// The list is empty when no model is open.
        /// </summary>
        public DhBasisGuidLijst GeefHoofdInstanties()
        {
            DhBasisGuidLijst hoofdInstantieIds = new DhBasisGuidLijst();
            if ( !HeeftModelGeopend )
                return hoofdInstantieIds;

            foreach ( Guid instantieId in GebouwModel.GeefAlleInstanties() )
            {
                Guid hoofdInstantieId = GeefHoofdInstantie( instantieId );
                if ( !hoofdInstantieIds.Contains( hoofdInstantieId ) )
                    hoofdInstantieIds.Add( hoofdInstantieId );
            }

            return hoofdInstantieIds;
        }

        /// <summary>
        /// Zoekt de hoogste instantie in de hierarchische structuur waaronder InstantieId valt.
        /// </summary>
        private Guid GeefHoofdInstantie( Guid InstantieId )
        {
            // The starting value is always replaced, either in the loop or in the else branch.
            Guid HoofdInstantieId = Guid.Empty;
            List<DhDbKlasseEnum> klassen = new List<DhDbKlasseEnum>();
            klassen.Add( Klasse.BCBRuimte );
            klassen.Add( Klasse.BCBRuimtegroep );

            // While the lookup returns ids, recursion continues upward, and the result for the
            // last id in the list is kept. An instance with no ids is its own top. For example,
            // A→[B] with B→[] gives B.
            DhBasisGuidLijst hogereInstantieIds = GebouwModel.GeefSubInstantieInstanties( InstantieId, klassen, false, true );
            if ( hogereInstantieIds.Count > 0 )
            {
                foreach ( Guid hogereInstantieId in hogereInstantieIds )
                    HoofdInstantieId = GeefHoofdInstantie( hogereInstantieId );
            }
            else
            {
                HoofdInstantieId = InstantieId;
            }

            return HoofdInstantieId;
        }

        /// <summary>
        /// Builds a comma-separated list of the node names of instances that reference
        /// modelInstantie through a DhItemReferentie and belong to one of the three compartment
        /// classes. For niveau greater than 0, each name is followed by that compartment's own
        /// location in parentheses, with niveau reduced by 1. For example, at niveau 1 it could
        /// give "C1 (X), C2". With no back-references the result is an empty string.
        /// </summary>
        private string GeefPlekInModel( DhInstantie modelInstantie, int niveau )
        {
            string berekening = "";

            DhDbObjectTerugVerwijzingen tv = modelInstantie.Model.GeefAlleTerugVerwijzingen( modelInstantie.ObjectId );
            if ( tv != null )
            {
                for ( int i = 0; i < tv.Count; ++i )
                {
                    DhTerugVerwijzingen cluster = tv[i];

                    for ( int j = 0; j < cluster.Verwijzers.Count; ++j )
                    {
                        DhItemReferentie ri = cluster.Verwijzers[j] as DhItemReferentie;
                        if ( ri != null )
                        {
                            DhInstantie verwijzer = modelInstantie.Model[ri.ObjectId] as DhInstantie;

                            // Alleen verwijzers van deze klassen worden als plek in het gebouwmodel getoond
                            if ((verwijzer.Klasse == Klasse.Brandcompartiment) || (verwijzer.Klasse == Klasse.SubBrandcompartiment) || (verwijzer.Klasse == Klasse.BeschermdSubBrandcompartiment))
                            {

                                // The separator is added only before the second and later names.
                                if ( berekening.Length > 0 )
                                    berekening += ", ";

                                berekening += GeefInstantieNodeNaam(verwijzer.ObjectId );

                                if ( niveau > 0 )
                                {
                                    // The recursion depth is bounded by niveau, so niveau 0 lists
                                    // direct referrers only.
                                    string resultaatBerekening = GeefPlekInModel( verwijzer, niveau - 1 );
                                    if ( !string.IsNullOrEmpty( resultaatBerekening ) )
                                        berekening = berekening + " (" + resultaatBerekening + ")";
                                }
                            }
                        }
                    }
                }
            }

            return berekening;
        }

        /// <summary>
        /// Bepaald of de instantie kan worden gebruikt bij controle 9 uit de Zoek-en-vervang gereedschap
        /// </summary>
        private bool IsInstantieVoorVervangen(DhInstantie instantie)
        {
            // An instance qualifies only if it is not null, does not belong to Zoektocht.Model,
            // and has a part object named "kozijn" in any letter case.
            if (instantie == null)
                return false;
            // We hebben de zoektocht alleen nog op de Project database gestaat
            // zodat die model niet zelf hoeft te doorzoeken...
            if (instantie.Model == Zoektocht.Model)
                return false;


            var deelObjecten = instantie.GeefDeelObjecten();

            for (int x = 0; x < deelObjecten.Count; x++)
            {
                if (deelObjecten[x].Naam.ToLower() == "kozijn")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Zoekt EigItm in modelInstantie op basis van het 'pad' vanuit rootInstantie
        /// </summary>
        private DhItem GeefItemVoorZoekEnVervang( DhInstantie modelInstantie, DhInstantie rootInstantie, DhItem EigItm )
        {
            // Het ouder van de properties moet een instantie zijn
            DhInstantie eigItmOuderInstantie = EigItm.Ouder.Ouder as DhInstantie;
            // The item's owner's owner must be an instance. If it is not, there is no path to
            // follow and null is returned.
            if ( eigItmOuderInstantie == null )
                return null;

            if ( eigItmOuderInstantie == rootInstantie )
            {
                // This relies on corresponding items in the two instances carrying the same
                // ObjectId.
                return modelInstantie.Items[ EigItm.ObjectId ];
            }

            foreach ( DhItemOpbouw item in rootInstantie.GeefOpbouwItems() )
            {
                // Build-up items are paired by ObjectId, so items of root that are missing in
                // modelInstantie are skipped.
                if (modelInstantie.Items.Contains(item.ObjectId))
                {
                    DhItemOpbouw modelItem = modelInstantie.Items[item.ObjectId] as DhItemOpbouw;

                    // The walk descends only when both items relate to exactly one sub-instance.
                    // Then the paired sub-instances are searched recursively and the first item
                    // found is returned.
                    if (item.Relatie != null && item.Relatie.Count == 1 && modelItem.Relatie != null && modelItem.Relatie.Count == 1)
                    {
                        var rootSubInstantie = item.Model[item.Relatie[0]] as DhInstantie;
                        var modelSubInstantie = modelItem.Model[modelItem.Relatie[0]] as DhInstantie;

                        bool rootIsDefault = InstantieManager.IsDefaultInstantie(item, rootSubInstantie);
                        bool modelIsDefault = InstantieManager.IsDefaultInstantie(modelItem, modelSubInstantie);

                        if (rootSubInstantie != null && modelSubInstantie != null)
                        {
                            // When the two sub-instances differ in default status, the loop ends,
                            // remaining items are not tried, and null is returned.
                            if (rootIsDefault != modelIsDefault)
                                break;

                            DhItem subItem = GeefItemVoorZoekEnVervang(modelSubInstantie, rootSubInstantie, EigItm);
                            if (subItem != null)
                                return subItem;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Controleert of instantieA[soort] == instantieB[soort] en instantieA.Count == instantieB.Count
        /// en als een object uit instantieA voorkomt in instantieB
        /// </summary>
        private bool IsZelfdeZoekEnVervangInstantie( DhInstantie instantieA, DhInstantie instantieB )
        {
            // Gaat om twee verschillende instanties?
            if ( instantieA == instantieB ) return false;

            // Gelijke klasse?
            if ( instantieA.Klasse != instantieB.Klasse ) return false;

            // Gelijk aantal deelobjecten?
            var deelObjectenA = instantieA.GeefDeelObjecten().OfType<DhDeelObject>();
            var deelObjectenB = instantieB.GeefDeelObjecten().OfType<DhDeelObject>();

            // Counting enumerates both sequences, and differing counts end the comparison before
            // the intersection is built.
            if ( deelObjectenA.Count() != deelObjectenB.Count() ) return false;

            // Zijn de deelobjecten identiek?
            if ( deelObjectenA.Intersect( deelObjectenB ).Count() != deelObjectenA.Count() ) return false;

            // This point is reached only when the counts match and every distinct part object of A
            // occurs in B. Because Intersect yields distinct elements, duplicates in A make the
            // counts differ and give false.
            return true;
        }

        /// <summary>
        /// Raises the start event with the current info and the data version of Zoektocht.Model,
        /// runs the static upgrade, then raises the completion event. The completion event fires
        /// only if the upgrade returns without throwing. Both events are null-checked, so having no
        /// subscribers is fine.
        /// </summary>
        private void ProjectModelUpgraden()
        {
            if ( UpgradenGebouwModelInfoBegonnen != null )
                UpgradenGebouwModelInfoBegonnen( GebouwModelInfo, Zoektocht.Model.BCBDataVersieInfo );

            ProjectModelUpgraden( GebouwModelInfo );

            if( UpgradenGebouwModelInfoVoltooid != null)
                UpgradenGebouwModelInfoVoltooid( GebouwModelInfo );
        }

        public static void ProjectModelUpgraden( DhGebouwModelInfo GebouwModelInfo )
        {
            DirectoryInfo pad = new DirectoryInfo( GebouwModelInfo.ProjectPad );
            FileInfo fi = new FileInfo( GebouwModelInfo.ProjectPad );
            // The log is written next to ProjectPad and named after its file name without
            // extension, so "Huis.prj" gives "Huis_upgraded_log.txt". The name must contain a dot,
            // or Substring receives a length of -1 and throws.
            StreamWriter UpgradeLogSw = new StreamWriter( fi.DirectoryName + Path.DirectorySeparatorChar + fi.Name.Substring( 0, fi.Name.LastIndexOf( '.' ) ) + "_upgraded_log.txt" );

            UpgradeLogSw.WriteLine( "----- Logging gestart op " + DateTime.Now.ToString() + "-----" );
            UpgradeLogSw.WriteLine();
            UpgradeLogSw.WriteLine( string.Format( "Het project model {0} wordt geupgraded van dataversie '{1}' naar dataversie '{2}'", GebouwModelInfo.ProjectModelPad, GebouwModelInfo.BCBDataVersieInfo, Zoektocht.Model.BCBDataVersieInfo ) );
            UpgradeLogSw.WriteLine();

            // Tijdelijk maar een unieke map aanmaken
            string upgradePad = Path.GetTempPath();
            // A random name has the form name.ext. Only the part before the dot becomes the folder
            // name under the temp path.
            string random = Path.GetRandomFileName();
            int index = random.LastIndexOf( '.' );
            if ( index >= 0 )
                upgradePad = Path.Combine( upgradePad, random.Substring( 0, index ) );
            else
                upgradePad = Path.Combine( upgradePad, random );

            // Maintenance runs on this copy, so the project model folder is changed only after
            // opening for maintenance succeeds.
            DhGebouwModelInfo.KopieerProjectMap( GebouwModelInfo.ProjectModelPad, upgradePad, false, false );

            // The database file inside the copy is opened, and the log writer is passed along so
            // maintenance messages go to the same log.
            if ( DhGebouwModelInfo.OpenProjectVoorOnderhoud( Zoektocht.Model, upgradePad + Path.DirectorySeparatorChar + LorsaLin.DhConfiguratie.ModelDatabaseNaam, UpgradeLogSw ) )
            {
                // Project model onderhoud database + data versie aanpassen
                GebouwModelInfo.BCBDataVersieInfo = Zoektocht.Model.BCBDataVersieInfo;
                // The new data version is recorded only on success, so a failed upgrade leaves the
                // stored version untouched.
                GebouwModelInfo.SchrijvenProjectInfo();

                string backUpPad = GebouwModelInfo.ProjectModelPad + Path.DirectorySeparatorChar + "Backup";
                // The backup is copied before the upgraded files are copied back. Reversing these
                // two steps would back up the upgraded model instead of the old one.
                DhGebouwModelInfo.KopieerProjectMap( GebouwModelInfo.ProjectModelPad, backUpPad, false, false );
                DhGebouwModelInfo.KopieerProjectMap( upgradePad, GebouwModelInfo.ProjectModelPad, true, false );
            }

            // The log is closed whether or not maintenance succeeded.
            UpgradeLogSw.WriteLine();
            UpgradeLogSw.WriteLine( "----- Logging gestopt op " + DateTime.Now.ToString() + "-----" );
            UpgradeLogSw.Close();
            UpgradeLogSw.Dispose();

            // Tijdelijke map verwijderen
            try
            {
                // The temp copy is deleted recursively. Only DirectoryNotFoundException is caught,
                // so other deletion errors propagate.
                DirectoryInfo up = new DirectoryInfo( upgradePad );
                if ( up.Exists )
                    up.Delete( true );
            }
            catch ( DirectoryNotFoundException )
            {
                // Map niet gevonden.. geen probleem. misschien was de GebouwModelInfo.OpenProjectVoorOnderhoud niet true
            }
        }

        private bool IsUncPath(DirectoryInfo info)
        {
            // A full name that cannot be parsed as an absolute URI gives false. Otherwise the
            // result is Uri.IsUnc, which is true for paths of the form \\server\share.
            Uri uri = null;
            if (!Uri.TryCreate(info.FullName, UriKind.Absolute, out uri))
                return false;
            return uri.IsUnc;
        }

        /// <summary>
        /// Berekent de kozijnprofielperimeter als verschil tussen het oppervlak van de buitenkant van het 3D element van het kozijn
        /// en de gemeten oppervlakken van raam (daglichtoppervlakte), beglazing, panelen, deur en ventilatierooster.
        /// Als deze waarde verschilt van de bestaande waarde in kozijnprofiel.oppervlakte, dan
        /// wordt die eigenschap bijgewerkt en worden de defaults van het kozijnprofiel verwijderd.
        /// </summary>
        private bool UpdateKozijnprofielAbstractKozijn( DhInstantie instantie, DhInstantie kozijnInstantie )
        {
            // Returns false when kozijnInstantie is null, when it has no location, or when the
            // location is not a 3D element.
            bool isGewijzigd = false;

            if (kozijnInstantie != null)
            {
                DhGeElement eig = GebouwModel.GeefInstantieLokatie(kozijnInstantie.ObjectId);
                if (eig != null && eig is DhGe3DElement)
                {
					DhGe3DElement eigen3DElement = eig as DhGe3DElement;
                    if (eigen3DElement != null)
                    {
                        // These are all faces of the frame's outer side. The measured surfaces
                        // collected below are subtracted from them.
                        DhGeOppervlakken oppBuitenKant = eigen3DElement.Buitenkant.Oppervlakken;

						DhGeOppervlakken oppervlakken = new DhGeOppervlakken();

						// DaglichtOppervlakken ophalen van Raam
						DhInstantie raamInstantie = GeefOpbouwInstantie(kozijnInstantie.ObjectId, "raam");
						DhItemEigenschap itemDaglichtoppervlakte = raamInstantie != null ? raamInstantie.Items["daglichtoppervlakte"] as DhItemEigenschap : null;

						// Window measurements are read from the MeetFlexData string and are
						// included only when that string is not empty.
						if ( itemDaglichtoppervlakte != null && !string.IsNullOrEmpty( itemDaglichtoppervlakte.MeetFlexData ) )
						{
							DhGeOppervlakken geoOppervlakken = GeefGemetenOppervlakken( itemDaglichtoppervlakte.MeetFlexData );
							oppervlakken.AddRange( geoOppervlakken );
						}

						// Gemeten geometrieen op Beglazing toevoegen
						DhInstantie beglazingInstantie = GeefOpbouwInstantie(kozijnInstantie.ObjectId, "beglazing");
						// bij oudere gebouwmodellen heet beglazing nog glas
						if (beglazingInstantie == null)
							beglazingInstantie = GeefOpbouwInstantie(kozijnInstantie.ObjectId, "glas");

						DhGeOppervlakken geoOppervlakkenBeglazing = GeefGemetenOppervlakken( beglazingInstantie );
						oppervlakken.AddRange(geoOppervlakkenBeglazing);

						// Gemeten geometrieen op Paneel toevoegen
						DhInstantie paneelInstantie = GeefOpbouwInstantie(kozijnInstantie.ObjectId, "panelen");
						DhGeOppervlakken geoOppervlakkenPaneel = GeefGemetenOppervlakken(paneelInstantie);
						oppervlakken.AddRange(geoOppervlakkenPaneel);

						// Gemeten geometrieen op Deur en Ventilatierooster toevoegen
						DhInstantie deurInstantie = GeefOpbouwInstantie(kozijnInstantie.ObjectId, "deur");
						DhGeOppervlakken geoOppervlakkenDeur = GeefGemetenOppervlakken(deurInstantie);
						oppervlakken.AddRange(geoOppervlakkenDeur);

						DhInstantie ventilatieroosterInstantie = GeefOpbouwInstantie(kozijnInstantie.ObjectId, "ventilatierooster");
						DhGeOppervlakken geoOppervlakkenVentilatierooster = GeefGemetenOppervlakken(ventilatieroosterInstantie);
						oppervlakken.AddRange(geoOppervlakkenVentilatierooster);

						// Nu de verschillen berekenen: in oppervlakken zitten de gemeten vlakken die samengesteld 
						// zijn. In oppBuitenKant zitten alle vlakken. Als je het verschil uitrekent
						// kom je meestal uit op een vlak met gaten.
						double kozijnProfielPerimeter = 0.0;
						// With no outer faces or no measured surfaces, the perimeter stays 0.0,
						// and that 0.0 is still written below.
						if (oppBuitenKant.Count > 0 && oppervlakken.Count > 0)
						{
							// The difference area is divided by 1,000,000 before being passed to
							// GeefAfgerondeWaarde with 2. For example, a difference of 1,234,567
							// gives 1.234567 before that call.
							kozijnProfielPerimeter = BepaalVerschilOppervlakken(oppBuitenKant, oppervlakken) / 1000000;
							kozijnProfielPerimeter = GeefAfgerondeWaarde(kozijnProfielPerimeter, 2);
						}


						// Nu nog de kozijnprofielperimeter wijzigen
						DhInstantie kozijnProfielInstantie = GeefOpbouwInstantie(kozijnInstantie.ObjectId, "kozijnprofiel");
						{
							// The type check doubles as a null check. Defaults are cleared and a
							// change is reported only when WijzigInstantieEigenschapWaarde returns
							// true.
							if (kozijnProfielInstantie is DhInstantie && GebouwModel.WijzigInstantieEigenschapWaarde(kozijnProfielInstantie.ObjectId, "oppervlakte", kozijnProfielPerimeter))
							{
								// Defaults verwijderen
								DhItemOpbouw itemEigenschap = (from DhItemOpbouw opbouwItem in kozijnInstantie.GeefOpbouwItems() where opbouwItem.Naam == "kozijnprofiel" select opbouwItem).FirstOrDefault();
								if (itemEigenschap != null)
									itemEigenschap.VerwijderDefaults();

								isGewijzigd = true;
							}
						}
                    }
				}
			}

			return isGewijzigd;
		}

		/// <summary>
		/// Deze methode controleert een RUIMTEGROEP instantie op het woud van instanties in het Geoemtrisch Model en DBMS en kijkt of
		/// er eventueel toegestane Gebruiksfunctie instanties kunnen worden gekoppeld
		/// </summary>
		private bool AutomatischKoppelenGebruiksfuncties( DhInstantie ruimtegroepInstantie, DhGe3DElement element3DRuimtegroep, DhBasisGuidLijst gebruiksfunctiesIds, out int somAantalPersonen )
		{
			// Handles each function whose link is allowed and whose location is 3D. A positive
			// horizontal overlap links it and adds overlap/area × persons to the sum. Zero
			// overlap, or a location that is not 3D, unlinks it. For example, overlap 20 with area
			// 80 and 40 persons adds 10. A null element3DRuimtegroep gives overlap 0 for every
			// function.
			somAantalPersonen = 0;
			bool isGewijzigd = false;

			double som = 0.0;
			for ( int x = 0; x < gebruiksfunctiesIds.Count; x++ )
			{
				// Als een koppeling reeds onmogelijk is omdat henvzelf of reeds een gekoppelde instanties een GF structuur hebben is het niet de moeite waard...
				if ( IsKoppelenToegestaan( ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] ) )
				{
					DhGeElement elmGfGebied = GebouwModel.GeefInstantieLokatie( gebruiksfunctiesIds[ x ] );
					if ( elmGfGebied != null && elmGfGebied is DhGe3DElement )
					{
						// Ga ervan uit dat het lokatiementje wat we hier terugkrijgen ook in 3D is.
						DhGe3DElement element3DGfGebied = elmGfGebied as DhGe3DElement;
						if ( element3DGfGebied != null )
						{
							double gfGebiedOppervlak = GebouwModel.GeefInstantieEigenschapWaarde<double>( gebruiksfunctiesIds[ x ], "gebruiksoppervlakte", 0d );

							double overlappingsOppervlak = 0.0;
							if ( element3DRuimtegroep != null )
								overlappingsOppervlak = BepaalDoorsnedeHorizontaleVlakken( element3DGfGebied.Buitenkant.Oppervlakken, element3DRuimtegroep.Buitenkant.Oppervlakken );

							int aantalPersonen = GebouwModel.GeefInstantieEigenschapWaarde<int>( gebruiksfunctiesIds[ x ], "aantal personen", 0 );

							if ( overlappingsOppervlak > 0 )
							{
								// A link is created only when GebouwModel reports no relation for
								// the pair. The contribution is then counted only if
								// HebbenInstantiesRelatie reports one, so a failed link adds no
								// persons.
								if ( !GebouwModel.HebbenInstantiesErgensRelatie( ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] ) )
									KoppelInstanties( GebouwModel, ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] );
								
								if ( HebbenInstantiesRelatie( ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] ) )
								{
									if ( gfGebiedOppervlak > 0 )
										som += ( overlappingsOppervlak / gfGebiedOppervlak ) * aantalPersonen;
									// This becomes true for every overlapping related function,
									// including ones that were already linked. Unlinking does not
									// set it.
									isGewijzigd = true;
								}
							}
							else
							{
								if ( HebbenInstantiesRelatie( ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] ) )
									OntkoppelInstanties( GebouwModel, ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] );
							}
						}
					}
					else if ( HebbenInstantiesRelatie( ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] ) )
						OntkoppelInstanties( GebouwModel, ruimtegroepInstantie.ObjectId, gebruiksfunctiesIds[ x ] );
				}
			}

			// The cast truncates toward zero, so a sum of 10.9 persons gives 10.
			somAantalPersonen = (int)som;
			return isGewijzigd;
		}

		/// <summary>
		/// Deze methode controleert een RUIMTE of RUIMTEGROEP op het woud van GEBIEDEN in het Geoemtrisch Model en DBMS en kijkt of
		/// er eventueel een gebieden kunnen worden gekoppeld
		/// </summary>
		private bool AutomatischKoppelenRuimteOfRuimtegroep( Guid instantieId, DhGe3DElement element3DInstantie, DhBasisGuidLijst ruimtegroepIds, bool automatischOntkoppelen, bool alleGeometrieVerplicht )
		{
			// For each group id whose link is allowed and where both locations are 3D, a non-empty
			// horizontal intersection links the pair when no relation exists, and an empty one
			// unlinks a related pair.
			bool isGewijzigd = false;
			for ( int x = 0; x < ruimtegroepIds.Count; x++ )
			{
				DhGeElement elmBcGebied = GebouwModel.GeefInstantieLokatie( ruimtegroepIds[ x ] );

				DhGe3DElement element3DBcGebied = null;
				if ( IsKoppelenToegestaan( ruimtegroepIds[ x ], instantieId ) )
				{
					if ( elmBcGebied != null && elmBcGebied is DhGe3DElement )
					{
						// Ga ervan uit dat het lokatiementje wat we hier terugkrijgen ook in 3D is.
						element3DBcGebied = elmBcGebied as DhGe3DElement;

						if ( element3DBcGebied != null && element3DInstantie != null )
						{
							DhGeOppervlakken doorsnede = BepaalDoorsnedeOppervlakkenHorizontaleVlakken( element3DBcGebied.Buitenkant.Oppervlakken, element3DInstantie.Buitenkant.Oppervlakken );

							if ( doorsnede.Count > 0 && !GebouwModel.HebbenInstantiesErgensRelatie( ruimtegroepIds[ x ], instantieId ) )
							{
								if ( KoppelInstanties( GebouwModel, ruimtegroepIds[ x ], instantieId ) )
									isGewijzigd = true;
							}
							else if ( doorsnede.Count == 0 && HebbenInstantiesRelatie( ruimtegroepIds[ x ], instantieId ) )
								isGewijzigd = OntkoppelInstanties( GebouwModel, ruimtegroepIds[ x ], instantieId );
						}
					}

					// If either geometry is missing, unlinking happens only when
					// automatischOntkoppelen is set and alleGeometrieVerplicht is not. Otherwise
					// existing relations stay.
					if ( element3DBcGebied == null || element3DInstantie == null )
					{
						if ( automatischOntkoppelen && !alleGeometrieVerplicht && HebbenInstantiesRelatie( ruimtegroepIds[ x ], instantieId ) )
							isGewijzigd = OntkoppelInstanties( GebouwModel, ruimtegroepIds[ x ], instantieId );
					}
				}
			}

			return isGewijzigd;
		}

		/// <summary>
		/// Deze methode controleert een GEBIED instantie op het woud van BRANDCOMPARTIMENT in het Geoemtrisch Model en DBMS en kijkt of
		/// er eventueel brandcomparitmenten kunnen worden gekoppeld
		/// </summary>
		private bool AutomatischKoppelenGebiedAanBC( Guid gebiedId, DhGe3DElement element3DGebied, bool isExtrusieElement, DhBasisGuidLijst brandCompartimentIds )
		{
			// Each compartment whose link is allowed is linked when its 3D location and the area
			// intersect horizontally and no relation exists yet. It is unlinked when the
			// intersection is empty, or when the compartment has no 3D location, and a relation
			// exists. Only successful links set the returned flag.
			bool isGewijzigd = false;
			for ( int x = 0; x < brandCompartimentIds.Count; x++ )
			{
				if ( IsKoppelenToegestaan( brandCompartimentIds[ x ], gebiedId ) )
				{
					DhGeElement elmBc = GebouwModel.GeefInstantieLokatie( brandCompartimentIds[ x ] );
					if ( elmBc != null && elmBc is DhGe3DElement )
					{
						DhGe3DElement element3DBc = elmBc as DhGe3DElement;
						if ( element3DBc != null )
						{
							DhGeOppervlakken doorsnede = BepaalDoorsnedeOppervlakkenHorizontaleVlakken( element3DBc.Buitenkant.Oppervlakken, element3DGebied.Buitenkant.Oppervlakken );

							if ( doorsnede.Count > 0 && !GebouwModel.HebbenInstantiesErgensRelatie( brandCompartimentIds[ x ], gebiedId ) )
							{
								if ( KoppelInstanties( GebouwModel, brandCompartimentIds[ x ], gebiedId ) )
									isGewijzigd = true;
							}
							else if ( doorsnede.Count == 0 && HebbenInstantiesRelatie( brandCompartimentIds[ x ], gebiedId ) )
							{
								OntkoppelInstanties( GebouwModel, brandCompartimentIds[ x ], gebiedId );
							}
						}
					}
					// Als het brandcompartiment geen 3D is moeten de relaties weer worden verwijderd
					else if ( HebbenInstantiesRelatie( brandCompartimentIds[ x ], gebiedId ) )
					{
						OntkoppelInstanties( GebouwModel, brandCompartimentIds[ x ], gebiedId );
					}
				}
			}

			return isGewijzigd;
		}

		/// <summary>
		/// Deze methode koppelt een gebied (ruimte of gebruiksfunctie) aan een brandcomparitment (incl coninui, subbc en bschermd subbc)
		/// </summary>
		private bool AutomatischKoppelenGebiedenAanBC( DhInstantie brandcompartiment, bool isExtrusieElement, Guid gebruiksfunctieId )
		{
			// Works only when the instance is a compartment, sub-compartment, protected
			// sub-compartment, or, according to RegelgevingDienst, an escape route. Each area of
			// gebruiksfunctieId that has a 3D location is checked against this single compartment.
			bool isGewijzigd = false;

			if ( GebouwModelDataExtractor.IsBrandcompartiment( GebouwModel, brandcompartiment.ObjectId )
				|| GebouwModelDataExtractor.IsSubBrandcompartiment( GebouwModel, brandcompartiment.ObjectId )
				|| GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment( GebouwModel, brandcompartiment.ObjectId )
				|| this.RegelgevingDienst.IsVluchtroute( GebouwModel, brandcompartiment.ObjectId ) )
			{
				DhBasisGuidLijst brandCompartimentIds = new DhBasisGuidLijst();
				brandCompartimentIds.Add( brandcompartiment.ObjectId );

				DhBasisGuidLijst gebiedIds = this.RegelgevingDienst.GeefGebieden( GebouwModel, gebruiksfunctieId );

				// Areas without a 3D location are skipped, so their existing relations with the
				// compartment are left untouched. The result is true if any area was linked.
				foreach ( Guid gebiedId in gebiedIds )
				{
					DhGeElement elmBcGebied = GebouwModel.GeefInstantieLokatie( gebiedId );
					if ( elmBcGebied != null && elmBcGebied is DhGe3DElement )
					{
						DhGe3DElement element3DBcGebied = elmBcGebied as DhGe3DElement;

						if ( AutomatischKoppelenGebiedAanBC( gebiedId, element3DBcGebied, isExtrusieElement, brandCompartimentIds ) )
							isGewijzigd = true;
					}
				}
			}

			return isGewijzigd;
		}

		/// <summary>
		/// Haal alle oppervlakken op uit in gemetenGeo; methode nodig omdat GU oppervlakken ook als wanden gemeten worden.
		/// </summary>
		private DhGeOppervlakken GeefOppervlakken(DhGeGeometrie gemetenGeo)
		{
			// A 2D element contributes its single surface, and a 3D element contributes every
			// outer face. Elements of other types add nothing.
			DhGeOppervlakken result = new DhGeOppervlakken();
			DhGe3DModel tdModel = new DhGe3DModel(gemetenGeo.Model2D5.GeefAfbeeldModel());

			for (int i = 0; i < tdModel.Count; i++)
			{
				DhGeElement e = tdModel[i];
				if (e is DhGe2DElement)
					result.Add(((DhGe2DElement)e).Oppervlak);
				else if (e is DhGe3DElement)
					result.AddRange(((DhGe3DElement)e).Buitenkant.Oppervlakken);
			}

			return result;
		}
    
		/// <summary>
        /// Methode die recursief alle BCB instanties doorloopt die aan de ObjectIds worden gekoppeld 
        /// en daarbij de gebruikte instanties uit alleInstanties verwijdert, zodat de ongebruikte overblijven.
        /// </summary>
        /// <param name="alleInstanties">De ongebruikte BCB instanties</param>
        /// <param name="ObjectIds">De te doorlopen ObjectId's</param>
        private void BepaalOngebruikteInstanties(DhBasisGuidLijst alleInstanties, DhBasisGuidLijst ObjectIds)
        {
            // Walks depth-first and removes every visited id from alleInstanties, so what remains
            // was not reached. For example, alleInstanties {A,B,C,D} with ObjectIds {A}, where A
            // relates to B and B to nothing, leaves {C,D}.
            for (int i = 0; i < ObjectIds.Count; i++)
            {
                Guid objectId = ObjectIds[i];

                // Verwijder het ObjectId uit alleInstanties, deze wordt gebruikt
                if (alleInstanties.Contains(objectId))
                    alleInstanties.Remove(objectId);

                // Bepaal de relaties per ObjectId en bepaal de ongebruikte instanties
                DhBasisGuidLijst relaties = this.GeefRelaties(objectId);
                if (relaties.Count > 0)
                    BepaalOngebruikteInstanties(alleInstanties, relaties);
            }
        }
		#endregion
	}
}
