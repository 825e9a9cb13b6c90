/*
 * Applies the colour from material rules to frame geometry in two flows: one works on solid
 * elements in a 3D display model, the other on model definitions of a geometry. Both match the
 * rule's WUID entries to targets through their CAD codes and create one frame instance per matched
 * entry from a shared, lazily built instances model. They then pass the geometry to
 * MaterialiseerKozijn, which fills a colour set and repoints element styles to presentation draw
 * styles. The search environment behind the instances model is set up only on first access.
 */
namespace CylaZo.Geometrie
{
    using CYMELIA;
    using CYMELIA.Wizards;
    using LorsaLin;
    using DhDbData;
    using DhGebouwModel;
    using DhGeometrie;
    using TorleVel;
    using DhObject;
    using CylaZo.Analyse;
    using CylaZo.BlokDefinitie;
    using CylaZo.WoningInstantie;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using TelroRix;
    using Kijkwijze = DhGeometrie.KijkwijzeType;

    public class KozijnMaterialisatie
    {

        private static DhInstantiesModel mInstantiesModel;
        /// <summary>
        /// Built on first read: the search environment must be initialised before Zoktocht.Model is
        /// handed to Nieuw, so the order of these calls matters.
        /// </summary>
        private static DhInstantiesModel InstantiesModel
        {
            get
            {
                if (mInstantiesModel == null)
                {
                    InitieerZoektocht();
                    mInstantiesModel = new DhProjectMagazijn();
                    mInstantiesModel.Nieuw(Zoektocht.Model);
                }

                return mInstantiesModel;
            }
        }

        /// <summary>
        /// Moves matching solids out of the model into a temporary "Kozijn" definition, colours
        /// them there, and puts the results back into the model.
        /// </summary>
        public static void MaterialiseerAfbeeldModel(DhGe3DModel model, MaterialisatieRegel materialisatieRegel, DhGeGeometrie container, DhGeDefinities oorspronkelijkeAfbeeldDefinities, WoningInstantie woningInstantie)
        {
            // ToDictionary throws on a duplicate entry in Wuids; each entry maps to the solids
            // whose placement stack carries one of its CAD codes, possibly an empty list.
            var wuidToMassiefMap = materialisatieRegel.Wuids.ToDictionary(
                wuidInfo => wuidInfo,
                wuidInfo => model.OfType<DhGeMassiefElement>().Where(massief => massief.ModelPlaatsingStack != null && massief.ModelPlaatsingStack.Any(info => wuidInfo.Gebruik.CadCodes.Contains(info.Code))).ToList());

            // Entries without solids are dropped before any instance is made, and ToList creates
            // every instance before the model is changed.
            foreach (var wuidMaterialisePair in wuidToMassiefMap.Where(kv => kv.Value.Any()).ToDictionary(kv => kv.Key, kv => InstantieFactory.MaakEnCacheInstantie(kv.Key.Wuid, InstantiesModel)).ToList())
            {
                var geometrie = new DhGeGeometrie();
                var kozijnDefinitie = new DhGe3DVormvasteDefinitie
                {
                    Code = "Kozijn",
                };

                geometrie.ModelDefinities.Add(kozijnDefinitie);
                // Display definitions from both sources are merged in so that style lookups on the
                // copied solids can resolve.
                geometrie.AfbeeldDefinities.Merge(oorspronkelijkeAfbeeldDefinities);
                geometrie.AfbeeldDefinities.Merge(container.AfbeeldDefinities);

                // Each solid is copied into the definition and the original is removed from the
                // model, so it is not present twice after re-adding.
                foreach (var massief in wuidToMassiefMap[wuidMaterialisePair.Key])
                {
                    kozijnDefinitie.Add(massief.Copy() as DhGeElement);
                    model.Remove(massief);
                }

                MaterialiseerKozijn(geometrie, wuidMaterialisePair.Value, materialisatieRegel, woningInstantie);

                // Reference points are kept out of the model; every other element of the coloured
                // definition is added back.
                foreach (var element in kozijnDefinitie.Where(e => !(e is DhGeReferentiePunt)))
                {
                    model.Add(element);
                }

                // Draw styles added during colouring are carried back to the container.
                container.AfbeeldDefinities.Merge(geometrie.AfbeeldDefinities);
            }
        }

        public static void MaterialiseerKozijnen(DhGeGeometrie geometrie, WoningInstantie woningInstantie)
        {
            foreach (var materialisatieRegel in woningInstantie.Definitie.MaterialisatieRegels.Where(regel => regel.KozijnDelen.Any()))
            {
                MaterialiseerKozijnen(geometrie, materialisatieRegel, woningInstantie);
            }
        }

        /// <summary>
        /// Colours copies of the matching definitions and writes the new instance's WUID into the
        /// matching 2D definitions of the original geometry.
        /// </summary>
        private static void MaterialiseerKozijnen(DhGeGeometrie geometrie, MaterialisatieRegel materialisatieRegel, WoningInstantie woningInstantie)
        {
            string foutmelding;
            var wuidToDefinitieMap = materialisatieRegel.Wuids.ToDictionary(wuidInfo => wuidInfo, wuidInfo => geometrie.ModelDefinities.Where(definitie => wuidInfo.Gebruik.CadCodes.Contains(definitie.Code)).ToList<IDhGeModelDefinitie>());

            // The error message from MaakInstantieUitWuid is not read; each loop pass overwrites
            // it.
            foreach (var wuidMaterialisePair in wuidToDefinitieMap.Where(kv => kv.Value.Any()).ToDictionary(kv => kv.Key, kv => AnalyseCommon.MaakInstantieUitWuid(kv.Key.Wuid, "Kozijninstantie", InstantiesModel, out foutmelding)).ToList())
            {
                var geometrieCopy = new DhGeGeometrie();

                // Only copies are coloured, so the 3D definitions in the given geometry keep their
                // styles.
                foreach (var definitie in wuidToDefinitieMap[wuidMaterialisePair.Key])
                {
                    geometrieCopy.ModelDefinities.Add(definitie.Copy() as IDhGeModelDefinitie);
                }

                MaterialiseerKozijn(geometrieCopy, wuidMaterialisePair.Value, materialisatieRegel, woningInstantie);

                var kozijnWuid = wuidMaterialisePair.Value.WriteWuidString();
                foreach (
                    var dhGe2DVormvasteDefinitie in
                        geometrie.ModelDefinities.OfType<DhGe2DVormvasteDefinitie>())
                {
                    // A leading ">~" in the code is read as ">Z" before the lookup, so ">~X"
                    // matches CAD code ">ZX"; only definitions that already carry a WUID get the
                    // new one.
                    if (wuidMaterialisePair.Key.Gebruik.CadCodes.Contains(
                        Regex.Replace(dhGe2DVormvasteDefinitie.Code, @"^>~", ">Z"))
                        &&
                        dhGe2DVormvasteDefinitie.Info["WUID"] != null)
                    {
                        dhGe2DVormvasteDefinitie.Info["WUID"] = kozijnWuid;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the rule yields no colour name; otherwise one colour goes to every
        /// part type listed in the rule.
        /// </summary>
        private static void MaterialiseerKozijn(DhGeGeometrie geometrie, DhObject.DhInstantie instantie, MaterialisatieRegel materialisatieRegel, WoningInstantie woningInstantie)
        {
            DhKozijnProfielKleur kozijnProfielKleur = new DhKozijnProfielKleur();
            var kleurNaam = GeefKleurNaam(materialisatieRegel, woningInstantie);
            if (kleurNaam == null)
                return;
            // FirstOrDefault gives null when no colour has that name, and that null is still
            // assigned.
            var kleur = DhKleurenManager.Find(kleurNaam, "", "").FirstOrDefault();
            // Part types not listed in KozijnDelen keep the values of a newly constructed
            // DhKozijnProfielKleur.
            foreach (var kozijnDeel in materialisatieRegel.KozijnDelen)
            {
                if (kozijnDeel.Type == KozijnDeelType.Deuren)
                {
                    kozijnProfielKleur.KleurDeur = kleur;
                }
                else if (kozijnDeel.Type == KozijnDeelType.Panelen)
                {
                    kozijnProfielKleur.KleurPaneel = kleur;
                }
                else if (kozijnDeel.Type == KozijnDeelType.Profielen)
                {
                    kozijnProfielKleur.KleurProfielen = kleur;
                }
                else if (kozijnDeel.Type == KozijnDeelType.Ramen)
                {
                    kozijnProfielKleur.KleurDraaiendDeel = kleur;
                }
                else if (kozijnDeel.Type == KozijnDeelType.Roosters)
                {
                    kozijnProfielKleur.KleurRooster = kleur;
                }
                else if (kozijnDeel.Type == KozijnDeelType.Roedes)
                {
                    kozijnProfielKleur.KleurRoede = kleur;
                }
            }

            DhKozijnAPI.ZetKleuren(kozijnProfielKleur, geometrie, instantie);
            // Runs after ZetKleuren so the style lookup sees the coloured elements.
            VerwerkNieuweStijlDefinities(geometrie);
        }

        /// <summary>
        /// A fixed material is used when there is no material brok; otherwise the active choice of
        /// the dwelling for that brok is used, and either path can give null.
        /// </summary>
        private static string GeefKleurNaam(MaterialisatieRegel materialisatieRegel, WoningInstantie woningInstantie)
        {
            return materialisatieRegel.Materiaalbrok == null
                ? materialisatieRegel.Materiaal?.Naam
                : woningInstantie.GeefActiefMateriaal(materialisatieRegel.Materiaalbrok)?.Naam;
        }

        /// <summary>
        /// For each element of every model definition, finds the draw style its display style
        /// definition gives for a 3D front presentation view and points the element at it.
        /// </summary>
        private static void VerwerkNieuweStijlDefinities(DhGeGeometrie geometrie)
        {
            foreach (var element in geometrie.ModelDefinities.SelectMany(definitie => definitie.Elementen))
            {
                // The cast gives null when the looked-up definition is not a display style
                // definition, and the element is then left unchanged.
                var tekenStijlDefinitie = (geometrie.AfbeeldDefinities[element.StijlDefObjectId] as DhGeAfbeeldstijlDefinitie)
                        ?.ZoekTekenStijlDef(element.AfbeeldInfo, new DhGeInvalshoek(DimensieType.Dimensie3D, Kijkwijze.Aanzicht)
                        {
                            GebruikerSmaak = GebruikerSmaakType.Presentatie
                        });
                if (tekenStijlDefinitie?.TekenStijl != null)
                {
                    // The draw style is added once, even when many elements share it.
                    if (!geometrie.AfbeeldDefinities.Contains(tekenStijlDefinitie.TekenStijl.ObjectId))
                    {
                        geometrie.AfbeeldDefinities.Add(tekenStijlDefinitie.TekenStijl);
                    }

                    element.StijlObjectId = tekenStijlDefinitie.TekenStijl.ObjectId;
                }
            }
        }

        private static void InitieerZoektocht()
        {
            // Runs only once per process; later calls leave the settings as they are.
            if (!Zoektocht.IsGeinitieerd)
            {
                Zoektocht.Initieer(Path.Combine(DhConfiguratie.GeefModellenPad(DhConfiguratie.NivoType.DigiHuis), "Magazijn"), DhDbDataManager.DhDbApplicatieType.WoonConnect);
                DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.DigiHuis, Path.Combine(DhConfiguratie.GeefDigiHuisPad(), "Data", "Database"));
                string version;
                // The data version is read after Zoektocht.Initieer, because it is stored on
                // Zoektocht.Model, which DataExtractor then receives.
                DataExtractor.GeefDataVersie(out version);
                Zoektocht.Model.BCBDataVersieInfo = version;
                Zoektocht.Model.Naam = "BCB Magazijn";
                DataExtractor.Initieer(Zoektocht.Model);
                ZoekController.Initieer(DBBCommonUI.Properties.Settings.Default.StartBOTs);
            }
        }
    }
}
