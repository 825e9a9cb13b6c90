/*
 * Builds a bill-of-quantities report (uittrekstaat) for a woning and turns it into a BIM-style
 * graph of nodes and edges. Placements come from the geometry pipeline, either per active
 * gebouwdeel or per .dhg file under the project CAD folder, and each one is paired with a WUID
 * instance when the project magazine resolves it. MaakBIM then cuts gap openings out of wall and
 * plane placements, adds one node per report item, and groups those nodes by bouwlaag, NLSfB
 * layer, orientation and gebouwdeel. It also adds dependency edges between gebouwbrokken and room
 * nodes from the gebouwmodel. Two static caches keep WUID lookups and STABU codes for the life of
 * the process, across all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhObject;
using DBBCommonUI.Properties;
using DhGeometrie;
using System.Text.RegularExpressions;
using CYMELIA;
using PelveNor;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.Performance;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using System.Diagnostics;
using System.IO;
using DhAppDhInfoLos;
using CylaZo.Geometrie.Pijplijn;

using static CylaZo.Analyse.Snuffelaar;

namespace CylaZo.Analyse
{
    /// <summary>
    /// Holds one woning with its session and session manager; the instance methods read these
    /// properties, while the static MaakBIM chain receives them as arguments.
    /// </summary>
    public class Uittrekstaat
    {
        public WoningInstantie.WoningInstantie Woning { get; set; }
        public Sessie.Sessie Sessie { get; }
        public SessieManager SessieManager { get; }

        public Uittrekstaat(WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, SessieManager sessieManager)
        {
            Woning = woning;
            Sessie = sessie;
            SessieManager = sessieManager;
        }

        /// <summary>
        /// Each placement is paired with its WUID, and the instance is resolved through
        /// MaakInstantieVanWuid. A placement without a WUID, or one whose lookup returns results,
        /// ends up as an item with a null instance.
        /// </summary>
        public UittrekstaatRapport BepaalUittrekstaat()
        {
            var plaatsingsInfos = GeefPlaatsingsInfo(Woning, Sessie, SessieManager);
            var model = GeefZoektochtProjectMagazijn();
		    DhInstantie? instantie = null;
			return new UittrekstaatRapport(plaatsingsInfos.Select(x => new { plaatsingInfo = x, wuid = x.Plaatsing.GeefWUID()}).Select(a => new { a, resultaten = a.wuid == null ? null : model.VoegWuidStringToe(a.wuid, out instantie) }).Select(a => new UittrekstaatItem(a.a.plaatsingInfo, MaakInstantieVanWuid(a.a.wuid, model))).ToList());
        }

        /// <summary>
        /// Static, so it is shared by every Uittrekstaat and kept between runs. It also stores null
        /// for WUIDs that did not resolve, so those lookups are not repeated.
        /// </summary>
        private static readonly Dictionary<string, DhInstantie?> instantieCache = new Dictionary<string, DhInstantie?>();
        /// <summary>
        /// Static STABU codes keyed by WUID, filled by GeefStabu only with non-empty values.
        /// </summary>
        private static readonly Dictionary<string, string> stabuCache = new Dictionary<string, string>();

        /// <summary>
        /// Returns the cached instance if the WUID was seen before. Otherwise it asks the model and
        /// keeps the out instance only when the result list is non-null and empty, then caches the
        /// outcome, null included.
        /// </summary>
        private DhInstantie? MaakInstantieVanWuid(string? wuid, DhInstantiesModel model)
        {
            if (wuid == null) return null;
            if (instantieCache.ContainsKey(wuid)) return instantieCache[wuid];
            DhInstantie? instantie = null;
            DhResultaten resultaten = wuid == null ? null : model.VoegWuidStringToe(wuid, out instantie);
            if (resultaten == null || resultaten.Count != 0) instantie = null;
            instantieCache.Add(wuid, instantie);
            return instantie;
        }

        /// <summary>
        /// Same pipeline as BepaalUittrekstaat but over every .dhg file, with no cache. The shared
        /// out variable instantie works because LINQ streams each element through all Selects
        /// before the next one starts, so the third Select reads the instance written for that same
        /// element.
        /// </summary>
        public UittrekstaatRapport BepaalUittrekstatenPerDhg()
        {
            var plaatsingsInfos = GeefPlaatsingenAlleDhgs();
            var model = GeefZoektochtProjectMagazijn();
            DhInstantie? instantie = null;
            return new UittrekstaatRapport(plaatsingsInfos.Select(x => new { plaatsingInfo = x, wuid = x.Plaatsing.GeefWUID()}).Select(a => new { a, resultaten = a.wuid == null ? null : model.VoegWuidStringToe(a.wuid, out instantie) }).Select(a => new UittrekstaatItem(a.a.plaatsingInfo, a.resultaten != null && a.resultaten.Count == 0 ? instantie : null)).ToList());
        }

        /// <summary>
        /// Per-instance flag, so every new Uittrekstaat initialises the search once on its first
        /// call.
        /// </summary>
        private bool mIsGeinitieerd = false;
        /// <summary>
        /// On the first call this initialises ZoekController with the configured start BOTs and
        /// DataExtractor with the search model, and logs the elapsed milliseconds to the console.
        /// Every call returns Zoektocht.ProjectMagazijn.
        /// </summary>
        private DhGebouwModel.DhInstantiesModel GeefZoektochtProjectMagazijn()
        {
            if (mIsGeinitieerd)
                return Zoektocht.ProjectMagazijn;
            DateTime t0 = DateTime.Now;
            ZoekController.Initieer(Settings.Default.StartBOTs, null, null);
            DataExtractor.Initieer(Zoektocht.Model);
            mIsGeinitieerd = true;
            DateTime t1 = DateTime.Now;
            Console.WriteLine($"Initiëren zoektocht duurde {(t1 - t0).TotalMilliseconds} ms");
            return Zoektocht.ProjectMagazijn;
        }

        /// <summary>
        /// Switches for ZaagGaten's optional debug geometry: whether to build it, where to write
        /// the .dhg, and whether to open it afterwards.
        /// </summary>
        private class DebugSettings
        {
            public bool CreateDebugGeometry { get; set; }
            public string DebugPath { get; set; }
            public bool OpenGeometryImmediately { get; set; }
        }

        /// <summary>
        /// Initialises the search first so that the placements can later resolve their WUIDs. It
        /// then runs the uittrekstaat view over every .dhg below ProjectDir\CAD, in all subfolders,
        /// rather than over the woning's gebouwdelen.
        /// </summary>
        public List<PlaatsingsInfo> GeefPlaatsingenAlleDhgs()
        {
            GeefZoektochtProjectMagazijn();
            // Every file found below this folder is requested by its path relative to this folder.
            string cadFolder = Path.Combine(SessieManager.ProjectDir, "CAD");
            var dhgFiles = Directory.GetFiles(cadFolder, "*.dhg", SearchOption.AllDirectories);
            // Every file request uses the parametrisation choices of the current woning.
            var transformaties = Sessie.GeefParametrisatieKeuzes(Woning);

            // dhg's per invalshoek laten uittrekstaten
            var invalshoek = Sessie.Invalshoeken3D.FirstOrDefault(i => i.Definitie.Naam == "3D Uittrekstaat")?.Naam ?? "3D Uittrekstaat";
            // The relative path drops ".dhg" and is unescaped from URI form. For example,
            // CAD\sub\a b.dhg becomes "sub/a b". Files whose geometry comes back null are skipped.
            // The items carry no gebouwdeel, an empty recipe list, and placements left in file
            // coordinates.
            return dhgFiles.Select(dhgFile => new
            {
                dhgFile,
                relativePath = Uri.UnescapeDataString(new Uri(cadFolder + @"\").MakeRelativeUri(new Uri(dhgFile.Replace(".dhg", ""))).ToString())
            }).Select(a => new
            {
                a,
                verzoek = new HerkleurdGeometrieVerzoek(Woning, invalshoek, gebouwdeel: null, relatie: a.relativePath, parametrisatieKeuzes: transformaties, behoud2Den3D: false)
            }).Select(a => new
            {
                a,
                uittrekstaatGeometrie = SessieManager.GeometriePijplijn.BepaalUittrekstaatGeometrie(a.verzoek)
            }).Where(a => a.uittrekstaatGeometrie != null).SelectMany(a => a.uittrekstaatGeometrie.Model3D.OfType<DhGeModelPlaatsing>().Concat(a.uittrekstaatGeometrie.Snedes.Where(snede => snede.SnedeNaam == "snede naar onder").SelectMany(snede => snede.OfType<DhGe2DSymboolPlaatsing>().Where(symbool => !(new[] { "SNULPUNT", "SREKPUNT", "SREKBERY", "SMARKPNT" }).Contains(symbool.Code)))),
                (a, plaatsing) => new PlaatsingsInfo(null, new Relaties(a.a.a.relativePath, new string[0]), plaatsing, a.uittrekstaatGeometrie.ModelDefinities[plaatsing.Code], null, null)).ToList();
        }

        /// <summary>
        /// Walks the woning's filled-in relations, keyed by gebouwdeel id. It keeps only active
        /// gebouwdelen whose active option has the Geometrie function, and requests their
        /// uittrekstaat geometry. The result is the 3D model placements plus the 2D symbols from
        /// the "snede naar onder" sections, leaving out four listed symbol codes.
        /// </summary>
        private static List<PlaatsingsInfo> GeefPlaatsingsInfo(WoningInstantie.WoningInstantie woningInstantie, Sessie.Sessie sessie, SessieManager sessieManager)
        {
            // These choices are passed into every geometry request built below.
            var parametrisatieKeuzes = sessie.GeefParametrisatieKeuzes(woningInstantie);

            // The typology offset feeds the per-gebouwdeel transformation that moves placements
            // into woning coordinates.
            var typologieOffset = woningInstantie.BepaalTypologieOffset();

            // dhg's per invalshoek laten uittrekstaten
            var invalshoek = sessie.Invalshoeken3D.FirstOrDefault(i => i.Definitie.Naam == "3D Uittrekstaat")?.Naam ?? "3D Uittrekstaat";
            // Each Select wraps the previous anonymous object, so the final projection reaches the
            // gebouwdeel through five ".a" hops and spiegelX through four.
            return woningInstantie.VulRelatiesIn()
                .Select(kv => new
                {
                    kv,
                    gebouwdeel = woningInstantie.ActieveGebouwdelen
                        .FirstOrDefault(gebouwdeel => gebouwdeel.Id == kv.Key)
                })
                .Where(a => a.gebouwdeel != null)
                .Where(a => woningInstantie.GeefActieveOptie(a.gebouwdeel).Functie.Naam == FunctieStatus.Geometrie)
                .Select(a => new
                {
                    a,
                    spiegelX = woningInstantie.SpiegelX(a.gebouwdeel)

                })
                .Select(a => new
                {
                    a,
                    transformatie = sessie.GebouwdeelTransformatie(a.a.gebouwdeel, typologieOffset, false)
                }).Select(a => new
                {
                    a,
                    verzoek = new HerkleurdGeometrieVerzoek(woningInstantie, invalshoek, a.a.a.gebouwdeel, relatie: a.a.a.kv.Value.Relatie, parametrisatieKeuzes: parametrisatieKeuzes, behoud2Den3D: false)
                })
                .Select(a => new
                {
                    a,
                    uittrekstaatGeometrie = sessieManager.GeometriePijplijn.BepaalUittrekstaatGeometrie(a.verzoek)

                })
                .Where(a => a.uittrekstaatGeometrie != null)
                .SelectMany(a => a.uittrekstaatGeometrie.Model3D.OfType<DhGeModelPlaatsing>().Concat(a.uittrekstaatGeometrie.Snedes.Where(snede => snede.SnedeNaam == "snede naar onder").SelectMany(snede => snede.OfType<DhGe2DSymboolPlaatsing>().Where(symbool => !(new[] { "SNULPUNT", "SREKPUNT", "SREKBERY", "SMARKPNT" }).Contains(symbool.Code)))),
                (a, plaatsing) => new PlaatsingsInfo(a.a.a.a.a.gebouwdeel, a.a.a.a.a.kv.Value,
                AnalyseCommon.TransformeerElement(plaatsing, a.a.a.transformatie) as DhGeModelPlaatsing, // plaatsingen naar globaal
                a.uittrekstaatGeometrie.ModelDefinities[plaatsing.Code], a.a.a.a.spiegelX, null)).ToList();
        }

        /// <summary>
        /// Order matters: ZaagGaten must see all items before any node is built, because ZetMaten
        /// replaces areas with its cut results. The room nodes from the gebouwmodel are added last
        /// and linked to the same woning node.
        /// </summary>
        public static TempBIM MaakBIM(UittrekstaatRapport rapport, WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, SessieManager sessieManager)
        {
            Dictionary<UittrekstaatItem, double> echteOppervlaktes = ZaagGaten(rapport);

            TempBIM bim = new TempBIM();
            var woningNode = new BIMNode("Woning");
            bim.VoegNodeToe(woningNode);
            BepaalUittrekstaat(rapport, woning, echteOppervlaktes, bim, woningNode);
            VoegBPTRelatiesToe(woning, sessie, sessieManager, bim, woningNode);
            return bim;
        }

        /// <summary>
        /// Collects name/path pairs for gebouwdelen whose active option has the Gebouwmodel
        /// function and builds a gebouwmodel from them. Only koppelingen of type "Ruimte" become
        /// nodes, each with a RuimteInWoning edge.
        /// </summary>
        private static void VoegBPTRelatiesToe(WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, SessieManager sessieManager, TempBIM bim, BIMNode woningNode)
        {
            var paden = new List<KeyValuePair<string,string>>();
            foreach(var gebouwdeel in woning.ActieveGebouwdelen.Where(gebouwdeel => woning.GeefActieveOptie(gebouwdeel).Functie.Naam == FunctieStatus.Gebouwmodel))
            {
                // A non-empty RelatieOverride on the active option replaces the gebouwdeel's own
                // relation before VulIn fills it in.
                var relatieOverride = string.IsNullOrEmpty(woning.GeefActieveOptie(gebouwdeel).RelatieOverride) ? gebouwdeel.Relatie : woning.GeefActieveOptie(gebouwdeel).RelatieOverride;
                var vulIn = woning.VulIn(relatieOverride, woning.GeefActieveOptie(gebouwdeel).Naam, gebouwdeel);
                paden.Add(new KeyValuePair<string, string>(gebouwdeel.Naam, vulIn));
            }

            // The lambda returning false means the build is never asked to stop, and the out
            // message is discarded.
            var gebouwModel = MaakGebouwModel.Instantie.MaakGebouwModelFunctie(sessieManager.ProjectDir, woning.Definitie.SubMap,null, paden, new DummyStopwatchService(), () => false, out string _);

            if (gebouwModel != null)
            {
                // Only instances with a non-null "naam" item value are kept, with the name
                // lowercased. ZoekBijbehorendeInstantie matches against these lowercased names.
                var gebouwModelInstanties = gebouwModel.GeefAlleInstanties().Cast<Guid>().Select(guid => gebouwModel.GeefInstantie(guid)).ToList().Where(inst => inst.Items != null && inst.Items["naam"] != null && inst.Items["naam"].Waarde != null).Select(instantie => GebouwModelInstantie.Maak(instantie, (instantie.Items["naam"].Waarde as string).ToLowerInvariant())).ToList();

                // This recomputes the geometry placements of the woning, since ZoekKoppelingen
                // calls GeefPlaatsingsInfo again.
                var koppelingsGegevens = ZoekKoppelingen(woning, sessie, sessieManager, gebouwModel, gebouwModelInstanties);

                foreach(var koppeling in koppelingsGegevens)
                {
                    if(koppeling.Type == "Ruimte")
                    {
                        var bimRuimte = new BIMNode("Ruimte", new Dictionary<string, object>()
                        {
                            { "Naam", koppeling.Naam }
                        });
                        bim.VoegNodeToe(bimRuimte);

                        bim.AddEdge(new BIMEdge("RuimteInWoning", bimRuimte, woningNode));
                    }
                }
            }
        }

        /// <summary>
        /// Item nodes are created first because the grouping steps after the loop find their
        /// members by the properties those nodes carry. Each step groups over whatever nodes exist
        /// at the moment it is called.
        /// </summary>
        private static void BepaalUittrekstaat(UittrekstaatRapport rapport, WoningInstantie.WoningInstantie woning,
            Dictionary<UittrekstaatItem, double> echteOppervlaktes, TempBIM bim, BIMNode woningNode)
        {
            foreach (UittrekstaatItem uittrekstaatItem in rapport.Items)
            {
                // MaakNode must run before ZetNodeEigenschappen, because ZetInstantieOfCadCodeInfo
                // reads the "Plaatsing" property that MaakNode sets.
                var node = MaakNode(woning, uittrekstaatItem);

                ZetNodeEigenschappen(echteOppervlaktes, uittrekstaatItem, node);

                bim.VoegNodeToe(node);

                bim.AddEdge(new BIMEdge("UittrekstaatItemInWoning", node, woningNode));
            }

            // GroupBy buffers bim.Nodes when the loop starts, so the group nodes added inside each
            // of these methods do not disturb the iteration.
            VoegBouwlaagRelatiesToe(bim, woningNode);
            VoegNlsfbLaagRelatiesToe(bim);
            VoegOrientatieRelatiesToe(bim);
            VoegGebouwdeelRelatiesToe(woning, bim, woningNode);
            // Adds the gebouwbrokken of the definition that were not already added as gebouwdeel
            // group nodes.
            VoegGebouwbrokkenToe(woning, bim, woningNode);

            // toevoegen van dependencies
            foreach (var gebouwbrokNode in bim.Nodes.Where(node => node.Type.StartsWith("Gebouwbrok")).ToList())
                VoegDependenciesToe(gebouwbrokNode["Brok"] as Gebouwbrok, gebouwbrokNode, woningNode, bim, woning);
        }

        private static void VoegGebouwbrokkenToe(WoningInstantie.WoningInstantie woning, TempBIM bim, BIMNode woningNode)
        {
            // Except compares each definition brok with the "Brok" property of the existing
            // Gebouwbrok nodes, so a brok already present from VoegGebouwdeelRelatiesToe is not
            // added twice.
            foreach (var gebouwbrok in woning.Definitie.AlleGebouwbrokken.Except(bim.Nodes.Where(node => node.Type.StartsWith("Gebouwbrok")).Select(node => node.Properties["Brok"] as Gebouwbrok)).ToList())
            {
                VoegGebouwbrokNodeToe(gebouwbrok, woningNode, bim, woning);
            }
        }

        private static void VoegGebouwdeelRelatiesToe(WoningInstantie.WoningInstantie woning, TempBIM bim, BIMNode woningNode)
        {
            // Groups every node that has a "Gebouwdeel" property, in practice the item nodes, by
            // that gebouwdeel. It creates one "Gebouwbrok (Gebouwdeel)" node per group, linked to
            // the woning, with an InGebouwdeel edge from each member.
            foreach (var groep in bim.Nodes.Where(node => node.Properties.ContainsKey("Gebouwdeel")).GroupBy(node => node["Gebouwdeel"] as Gebouwdeel))
            {
                var groepNode = new BIMNode("Gebouwbrok (Gebouwdeel)", new Dictionary<string, object>()
                {
                    { "Afbeeldnaam", groep.Key.GeefAfbeeldnaam(woning, true) },
                    { "Naam", groep.Key.Naam },
                    { "Brok", groep.Key }
                });
                bim.VoegNodeToe(groepNode);
                bim.VoegLinkToe(new BIMEdge("GebouwbrokInWoning", groepNode, woningNode));
                foreach (var node in groep)
                {
                    bim.VoegLinkToe(new BIMEdge("InGebouwdeel", node, groepNode));
                }
            }
        }

        private static void VoegOrientatieRelatiesToe(TempBIM bim)
        {
            // One Orientatie node per distinct value that ZetOrientatie wrote, such as "Voor" or
            // "LVP", with a HeeftOrientatie edge from each item. Unlike bouwlaag groups, these are
            // not linked to the woning node.
            foreach (var groep in bim.Nodes.Where(node => node.Properties.ContainsKey("Orientatie")).GroupBy(node => node["Orientatie"]))
            {
                var groepNode = new BIMNode("Orientatie", new Dictionary<string, object>()
                {
                    { "Naam", groep.Key }
                });
                bim.VoegNodeToe(groepNode);
                foreach (var node in groep)
                {
                    bim.VoegLinkToe(new BIMEdge("HeeftOrientatie", node, groepNode));
                }
            }
        }

        private static void VoegNlsfbLaagRelatiesToe(TempBIM bim)
        {
            // Groups on the layer description made by LaagBeschrijving. Items whose layer name has
            // no "NLSfb " part share the group keyed by the empty string.
            foreach (var groep in bim.Nodes.Where(node => node.Properties.ContainsKey("Laag")).GroupBy(node => node["Laag"]))
            {
                var groepNode = new BIMNode("Laag", new Dictionary<string, object>()
                {
                    { "Naam", groep.Key }
                });
                bim.VoegNodeToe(groepNode);
                foreach (var node in groep)
                {
                    bim.VoegLinkToe(new BIMEdge("OpLaag", node, groepNode));
                }
            }
        }

        private static void VoegBouwlaagRelatiesToe(TempBIM bim, BIMNode woningNode)
        {
            // One Bouwlaag node per distinct bouwlaag index, linked to the woning, with an
            // OpBouwlaag edge from each item on that level.
            foreach(var groep in bim.Nodes.Where(node => node.Properties.ContainsKey("Bouwlaag")).GroupBy(node => node["Bouwlaag"]))
            {
                var groepNode = new BIMNode("Bouwlaag", new Dictionary<string, object>()
                {
                    { "Bouwlaag", groep.Key }
                });
                bim.VoegNodeToe(groepNode);
                bim.VoegLinkToe(new BIMEdge("BouwlaagVanWoning", groepNode, woningNode));
                foreach (var node in groep)
                {
                    bim.VoegLinkToe(new BIMEdge("OpBouwlaag", node, groepNode));
                }
            }
        }

        /// <summary>
        /// The steps add separate property keys, so their order only matters for ZetMaten, which
        /// must come last among those touching "Oppervlakte".
        /// </summary>
        private static void ZetNodeEigenschappen(Dictionary<UittrekstaatItem, double> echteOppervlaktes, UittrekstaatItem item, BIMNode node)
        {
            ZetGebruikersCode(item, node);
            ZetOrientatie(item, node);
            ZetStabu(item, node);
            ZetInstantieOfCadCodeInfo(item, node);
            ZetOmschrijving(item, node);
            ZetMaten(echteOppervlaktes, item, node);
        }

        /// <summary>
        /// Items without an instance get a readable CAD code description. Items with one get the
        /// instance's name from InstantieVanWuidCache plus the instance object itself.
        /// </summary>
        private static void ZetInstantieOfCadCodeInfo(UittrekstaatItem item, BIMNode node)
        {
            if (item.Instantie == null)
                node.Properties.Add("CadCodeInfo", GeefCodeInfo(item.Info.Plaatsing.Code));
            else
            {
                var wuid = (node["Plaatsing"] as DhGeModelPlaatsing).GeefWUID();
                node.Properties.Add("Instantie", InstantieVanWuidCache.GeefNaam(wuid, item.Instantie));
                node.Properties.Add("InstantieWaarde", item.Instantie);
            }
        }

        private static void ZetStabu(UittrekstaatItem item, BIMNode node)
        {
            string stabu = GeefStabu(item);
            node.Properties.Add("STABU", stabu);
        }

        /// <summary>
        /// Falls back to "99.99.99" when there is no instance or the STABU2 item has neither a
        /// value nor a default. The fallback is returned but not cached, so a later item with the
        /// same WUID is looked up again.
        /// </summary>
        private static string GeefStabu(UittrekstaatItem item)
        {
            if (item.Instantie == null) return "99.99.99";
            string ret = null;
            var wuid = item.Info.Plaatsing.GeefWUID();
            // Cached per WUID, so the first STABU value found for a WUID is reused for every later
            // placement of it.
            if (stabuCache.ContainsKey(wuid))
                return stabuCache[wuid];

            string stabu = item.Instantie.Items["STABU2"]?.Waarde as string;
            if (stabu == null)
                stabu = item.Instantie.Items["STABU2"]?.DefaultWaarde as string;
            ret = stabu;
            if (string.IsNullOrEmpty(ret))
                return "99.99.99";
            stabuCache.Add(wuid, ret);
            return ret;
        }

        private static void ZetOrientatie(UittrekstaatItem item, BIMNode node)
        {
            string orientatie = GeefOrientatie(item);
            node.Properties.Add("Orientatie", orientatie);
        }

        /// <summary>
        /// Length, area and volume come from ElementHoeveelheidBepaler. If ZaagGaten produced a cut
        /// area for the item, that area replaces the computed one and the volume is scaled by the
        /// same ratio.
        /// </summary>
        private static void ZetMaten(Dictionary<UittrekstaatItem, double> echteOppervlaktes, UittrekstaatItem item, BIMNode node)
        {
            ElementHoeveelheid hoeveelheid = ElementHoeveelheidBepaler.BepaalHoeveelheid(item.Info.Plaatsing, item.Instantie);
            if (hoeveelheid.Lengte.HasValue)
                node.Properties.Add("Lengte", hoeveelheid.Lengte.Value);
            if (hoeveelheid.Oppervlakte.HasValue)
                node.Properties.Add("Oppervlakte", hoeveelheid.Oppervlakte.Value);
            if (hoeveelheid.Inhoud.HasValue)
                node.Properties.Add("Inhoud", hoeveelheid.Inhoud.Value);

            if (echteOppervlaktes.ContainsKey(item))
            {
                double oud = (double)node.Properties["Oppervlakte"];
                // The cut area is divided by 1,000,000. For example, 5,400,000 becomes 5.4.
                double nieuw = echteOppervlaktes[item] / 1000 / 1000;
                node.Properties["Oppervlakte"] = nieuw;
                // The volume keeps its thickness: with old area 7.5, new area 5.4 and volume 1.5,
                // the new volume is 1.5 × 5.4 / 7.5 = 1.08.
                if (node.Properties.ContainsKey("Inhoud"))
                    node.Properties["Inhoud"] = (double)node.Properties["Inhoud"] * nieuw / oud;
            }
        }

        private static void ZetOmschrijving(UittrekstaatItem item, BIMNode node)
        {
            // The description comes from the element definition, not the instance, and is added
            // only when it is non-empty.
            if (!string.IsNullOrEmpty((item.Info.Definitie as DhGeElementen).GeefInfo("Omschrijving")))
                node.Properties.Add("Omschrijving", (item.Info.Definitie as DhGeElementen).GeefInfo("Omschrijving"));
        }

        /// <summary>
        /// Plane placements get a compass side from their normal. Line placements get "LVP" and
        /// every other placement gets "Geen". "Onbekend" survives only for plane placements that
        /// are not vertical and whose outline does not have four segments.
        /// </summary>
        private static string GeefOrientatie(UittrekstaatItem item)
        {
            string orientatie = "Onbekend";
            if (item.Info.Plaatsing is DhGe2DVlakvormigePlaatsing)
            {
                orientatie = GeefOrientatieVlakvormigePlaatsing(item, orientatie);
            }
            else if (item.Info.Plaatsing is DhGe2DLijnvormigePlaatsing)
            {
                orientatie = "LVP";
            }
            else
                orientatie = "Geen";
            return orientatie;
        }

        /// <summary>
        /// For vertical planes (normal z near zero) the counter-clockwise angle from -Y to the
        /// normal picks the side. Normal (1,0) gives 90° "Rechts", (0,1) gives 180° "Achter",
        /// (-1,0) gives 270° "Links", and (0,-1) gives 0° "Voor".
        /// </summary>
        private static string GeefOrientatieVlakvormigePlaatsing(UittrekstaatItem item, string orientatie)
        {
            var vlakvormigePlaatsing = item.Info.Plaatsing as DhGe2DVlakvormigePlaatsing;
            if (Math.Abs(vlakvormigePlaatsing.Normaal.z) < DhGePunt.PuntTolerantie)
            {
                double hoekCcw = HoekCCW(-DhGeRichting.YAs(), vlakvormigePlaatsing.Normaal);
                if (hoekCcw >= 45 && hoekCcw < 135)
                    orientatie = "Rechts";
                else if (hoekCcw >= 135 && hoekCcw < 225)
                    orientatie = "Achter";
                else if (hoekCcw >= 225 && hoekCcw < 315)
                    orientatie = "Links";
                else orientatie = "Voor";
            }
            else
            {
                // A non-vertical plane with a four-segment outline is labelled as a section plane;
                // any other shape keeps the value passed in.
                if (vlakvormigePlaatsing.Oppervlak.Buitenkant.Segmenten.Count == 4)
                    orientatie = "Doorsnede-VVP";
            }

            return orientatie;
        }

        private static void ZetGebruikersCode(UittrekstaatItem item, BIMNode node)
        {
            if (item.Instantie != null && item.Instantie.Items["gebruikers code"] != null && item.Instantie.Items["gebruikers code"].Waarde != null)
            {
                string gebruikersCode = item.Instantie.Items["gebruikers code"].Waarde as string;
                node.Properties.Add("Gebruikerscode", gebruikersCode);
            }
        }

        /// <summary>
        /// The node type comes from GeefType, and the bouwlaag from the bounding box. The NLSfB
        /// layer is the text after "NLSfb " up to the first dot, so "NLSfb 21.1" gives "21".
        /// </summary>
        private static BIMNode MaakNode(WoningInstantie.WoningInstantie woning, UittrekstaatItem item)
        {
            string type = GeefType(item);

            DhGeBoundingBox bbox = GeefBoundingBox(item);

            // Needs the bounding box from the previous step, which is taken from a copy of the
            // placement.
            int bouwlaag = GeefBouwlaag(woning, bbox, item);

            var match = Regex.Match(item.Info.Plaatsing.Laag.Naam, @"NLSfb ([^\.]+)");
            string laag = match.Groups[1].Value;
            var gebouwdeel = item.Info.Gebouwdeel;
            // KoppelId XORs the placement's koppel id with the gebouwdeel id. The same placement
            // placed in two gebouwdelen with different ids therefore gets two different node ids.
            var knoop = new BIMNode(type, new Dictionary<string, object>()
            {
                { "Gebouwdeel", item.Info.Gebouwdeel },
                { "GebouwdeelAfbeeldNaam", gebouwdeel.GeefAfbeeldnaam(woning, true) },
                { "GebouwdeelNaam", gebouwdeel.Naam },
                { "Relatie", item.Info.Relaties.Relatie },
                { "Nabewerkingsrecepten", string.Join("\r\n", item.Info.Relaties.NabewerkingsRecepten) },
                { "CadCode", item.Info.Plaatsing.Code },
                { "Bouwlaag", bouwlaag },
                { "BouwlaagNaam", woning.Definitie.BouwlaagDefinities.Bouwlagen.FirstOrDefault(l => l.Index == bouwlaag)?.Naam ?? "Bouwlaag " + bouwlaag },
                { "Laag", LaagBeschrijving(laag) },
                { "Plaatsing", item.Info.Plaatsing },
                { "PlaatsingsType", item.Info.Plaatsing.TypeNaam },
                { "KoppelId", new DhGeObjectId(XorGuids(item.Info.Plaatsing.KoppelId.Id, item.Info.Gebouwdeel.Id)) },
                { "ZMin", bbox.ZMin },
                { "ZMax", bbox.ZMax }
            });
            return knoop;
        }

        /// <summary>
        /// Uses the bottom of the bounding box. When that box equals a default-constructed one, or
        /// the layer name contains "31", it uses the insertion point z plus the reference height
        /// instead (0 when HoogteInfo is null).
        /// </summary>
        private static int GeefBouwlaag(WoningInstantie.WoningInstantie woning, DhGeBoundingBox bbox, UittrekstaatItem item)
        {
            double z = bbox.ZMin;
            if(bbox.Equals(new DhGeBoundingBox()) || item.Info.Plaatsing.Laag.Naam.Contains("31"))
            {
                z = item.Info.Plaatsing.Punt.z + (item.Info.Plaatsing.HoogteInfo?.ReferentieHoogte ?? 0);
            }
            return woning.Definitie.BouwlaagDefinities.BepaalBouwlaag(z, woning);
        }

        /// <summary>
        /// Places a copy in a temporary 3D model under the placement's grandparent and lets the
        /// model place the dependent elements. It then removes the model placements, so the box
        /// spans only the expanded elements and the original placement stays untouched.
        /// </summary>
        private static DhGeBoundingBox GeefBoundingBox(UittrekstaatItem item)
        {
            var model = new DhGe3DModel { Parent = item.Info.Plaatsing.Parent.Parent };
            model.Add(item.Info.Plaatsing.Copy() as DhGeModelPlaatsing);
            model.PlaatsAfhankelijkeElementen();
            model.VerwijderModelPlaatsingen();
            return model.BoundingBox;
        }

        /// <summary>
        /// A code that starts and ends with a digit counts as raw material, and a trailing "0"
        /// selects the line variant. Otherwise an item with an instance is a WUID placement;
        /// anything else is of unknown type.
        /// </summary>
        private static string GeefType(UittrekstaatItem item)
        {
            string type = "";
            if (Regex.Match(item.Info.Plaatsing.Code, @"^\d.*\d$").Success)
            {
                // Grondstof
                if (item.Info.Plaatsing.Code.EndsWith("0"))
                    type = "Plaatsing (Grondstof - lijn)"; // W2Profiel/W1Shape
                else
                    type = "Plaatsing (Grondstof)"; // W9-code
            }
            else if (item.Instantie != null)
            {
                // Interieurelement
                type = "Plaatsing (WUID)";
            }
            else
            {
                type = "Plaatsing (Onbekend type)";
            }
            return type;
        }

        /// <summary>
        /// Works in two passes. The first turns gap placements into vertical cutter faces and WUID
        /// walls or planes into global construction faces. The second subtracts the matching
        /// cutters from each face and records the summed remaining area per item, which ZetMaten
        /// uses.
        /// </summary>
        private static Dictionary<UittrekstaatItem, double> ZaagGaten(UittrekstaatRapport rapport)
        {
            // With CreateDebugGeometry off, the styles and debugGeometrie below are built but
            // nothing is written or opened.
            DebugSettings debugSettings = new DebugSettings()
            {
                CreateDebugGeometry = false,
                DebugPath = @"F:/debug.dhg",
                OpenGeometryImmediately = true
            };
            var debugGeometrie = new DhGeGeometrie();
            var debugWit = new DhGeTekenStijl();
            debugWit.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.White));
            debugGeometrie.AfbeeldDefinities.Add(debugWit);
            var debugRood = new DhGeTekenStijl();
            debugRood.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.Red));
            debugGeometrie.AfbeeldDefinities.Add(debugRood);
            var debugGroen = new DhGeTekenStijl();
            debugGroen.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.DarkGreen));
            debugGeometrie.AfbeeldDefinities.Add(debugGroen);
            new DhGebouwModel.DhGebouwModel().Nieuw(Zoektocht.Model);
            // Cutter faces from every item, collected before any construction face is tested
            // against them.
            List<DhGe2DElement> gaten = new List<DhGe2DElement>();
            var constructieVlakken = new Dictionary<UittrekstaatItem, List<DhGe2DElement>>();
            var echteOppervlaktes = new Dictionary<UittrekstaatItem, double>();
            foreach (var item in rapport.Items)
            {
                DhGeModelPlaatsing plaatsing = item.Info.Plaatsing;
                // A gap placement is read as a line from its insertion point to its first global
                // control point, at the insertion point's height. A line shorter than the point
                // tolerance produces no cutter.
                if (plaatsing.Code.StartsWith("Conversie van gat") || plaatsing.Code == "SOLRADEX--GAT")
                {
                    var conversiePlaatsing = plaatsing as DhGe2DObleroParametrischePlaatsing;
                    var globaleControlePunt = conversiePlaatsing.GlobaleControlePunten[0];
                    var locatieLijn = new DhGePolylijn(new List<DhGePunt>() { conversiePlaatsing.Punt, new DhGePunt(globaleControlePunt.x, globaleControlePunt.y, conversiePlaatsing.Punt.z) });
                    if (locatieLijn.Lengte() < DhGePunt.PuntTolerantie)
                    {
                        continue;
                    }
                    // Lifts the line by the reference height; the rectangle then rises by
                    // ElementHoogte along Z from there.
                    locatieLijn.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, conversiePlaatsing.HoogteInfo.ReferentieHoogte)));
                    var vlakPlat = new DhGeBasisVlakPlat(locatieLijn.GeefStartRichting().Genormaliseerd().UitProduct(DhGeRichting.ZAs()), locatieLijn.GeefStartPunt());
                    var gatVlak = new DhGeOppervlak(vlakPlat, vlakPlat.TransformeerNaarLokaal(new DhGePolygoon(new List<DhGePunt>()
                    {
                        locatieLijn.GeefStartPunt(),
                        locatieLijn.GeefEindPunt(),
                        locatieLijn.GeefEindPunt() + conversiePlaatsing.HoogteInfo.ElementHoogte * DhGeRichting.ZAs(),
                        locatieLijn.GeefStartPunt() + conversiePlaatsing.HoogteInfo.ElementHoogte * DhGeRichting.ZAs()
                    })))
            ;
                    // Cutters get extent 15 and construction faces extent 10.
                    double extent = 15;
                    var gatElement = new DhGe2DElement(gatVlak)
                    {
                        HoogteInfo = new DhGeHoogteInfo(-extent, extent * 2), SchaalSet = new DhGeSchaalSet(schaalAfhankelijk: true),
                        Parent = conversiePlaatsing.Parent
,
                        StijlObjectId = debugRood.ObjectId
};

                    if (debugSettings.CreateDebugGeometry)
                        debugGeometrie.Model3D.Add(gatElement);

                    gaten.Add(gatElement);
                }

                // Gap placements also reach this test, so an item counts as construction only if
                // it is a WUID placement that is either a line with a non-zero element height or a
                // plane whose code does not start with "9--".
                bool plaatsingPolylijn = plaatsing is DhGe2DLijnvormigePlaatsing && plaatsing.HoogteInfo != null && Math.Abs(plaatsing.HoogteInfo.ElementHoogte) > DhGePunt.PuntTolerantie;
                bool plaatsingVlak = plaatsing is DhGe2DVlakvormigePlaatsing && !plaatsing.Code.StartsWith("9--");
                if (!(plaatsing.IsWuidPlaatsing() && (plaatsingPolylijn || plaatsingVlak))) continue;

                if (plaatsing is DhGe2DLijnvormigePlaatsing)
                {
                    // Each polyline segment becomes its own vertical rectangle, so one wall item
                    // can own several construction faces.
                    foreach (var constructieLijn in (plaatsing as DhGe2DLijnvormigePlaatsing).Polylijn.Segmenten)
                    {
                        var copyGl = constructieLijn.Copy() as DhGeSegment;
                        copyGl.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, plaatsing.HoogteInfo.ReferentieHoogte)));
                        var vlakPlat = new DhGeBasisVlakPlat(copyGl.GeefStartRichting().Genormaliseerd().UitProduct(DhGeRichting.ZAs()),
                            copyGl.BeginPunt);
                        var constructieVlak = new DhGeOppervlak(vlakPlat,
                            vlakPlat.TransformeerNaarLokaal(new DhGePolygoon(new[]
                            {
                                copyGl.BeginPunt,
                                copyGl.EindPunt,
                                copyGl.EindPunt + plaatsing.HoogteInfo.ElementHoogte * DhGeRichting.ZAs(),
                                copyGl.BeginPunt + plaatsing.HoogteInfo.ElementHoogte * DhGeRichting.ZAs()
                            })));
                        double extent = 10;
                        var constructieElement = new DhGe2DElement(constructieVlak)
                        {
                            HoogteInfo = new DhGeHoogteInfo(-extent, extent * 2), SchaalSet = new DhGeSchaalSet(schaalAfhankelijk: true),
                            Parent = plaatsing.Parent
,
                            StijlObjectId = debugWit.ObjectId
};
                        // The segment is built in local coordinates, so it is moved by the
                        // placement's location transform and then to global before any comparison
                        // with the cutters.
                        constructieElement.Transformeer(plaatsing.GeefLokatieTransformatie() * plaatsing.NaarGlobaal);
                        if (debugSettings.CreateDebugGeometry)
                            debugGeometrie.Model3D.Add(constructieElement);
                        if (constructieVlakken.ContainsKey(item))
                            constructieVlakken[item].Add(constructieElement);
                        else
                            constructieVlakken.Add(item, new[] { constructieElement }.ToList());
                    }
                }
                if (plaatsing is DhGe2DVlakvormigePlaatsing)
                {
                    double extent = 10;
                    var constructieElement = new DhGe2DElement((plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak.Copy() as DhGeOppervlak)
                    {
                        HoogteInfo = new DhGeHoogteInfo(-extent, extent * 2), SchaalSet = new DhGeSchaalSet(schaalAfhankelijk: true),
                        Parent = plaatsing.Parent
,
                        StijlObjectId = debugWit.ObjectId
};
                    // Plane placements are shifted along their base plane normal by the reference
                    // height, or not at all when HoogteInfo is null.
                    double refhoogte = 0;
                    if (plaatsing.HoogteInfo != null)
                    {
                        refhoogte = plaatsing.HoogteInfo.ReferentieHoogte;
                    }
                    DhGeTransformatie transformatieNaarLocatieDikteVan = new DhGeTransformatie(
                        ((plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal * refhoogte);
                    constructieElement.Transformeer(transformatieNaarLocatieDikteVan * plaatsing.GeefLokatieTransformatie() * plaatsing.NaarGlobaal);
                    if (debugSettings.CreateDebugGeometry)
                        debugGeometrie.Model3D.Add(constructieElement);

                    constructieVlakken.Add(item, new[] { constructieElement }.ToList());
                }
            }

            // Pairs every construction face of an item with the cutters that lie on it. The Any
            // tests the item's list of faces, not the cutter lists, so every item with a face gets
            // an area entry, even one with no matching cutters.
            foreach (var constructieGatCombinations in constructieVlakken.Select(constructie => new
            {
                constructie,
                gatenInConstructie = constructie.Value.Select(constructieVlak => new
                {
                    constructieVlak,
                    gatenInVlak = gaten.Where(gat => HoortGatBijConstructie(gat, constructieVlak)).ToList()
                }).ToList()
            }).Where(combinatie => combinatie.gatenInConstructie.Any()))
            {
                var nieuweVlakken = constructieGatCombinations.gatenInConstructie.SelectMany(gatenInVlak =>
                {
                    var zaagGat = ZaagGat(gatenInVlak.constructieVlak, gatenInVlak.gatenInVlak);
                    return zaagGat;
                }).Select(resultaat =>
                {
                    return resultaat;
                }).ToList();

                // The area is the sum over all remaining pieces of all faces of the item. For
                // example, a 3000×2500 face minus a 1000×2100 opening gives 7,500,000 − 2,100,000
                // = 5,400,000.
                echteOppervlaktes.Add(constructieGatCombinations.constructie.Key, nieuweVlakken.Sum(elem2D => elem2D.Oppervlak.Oppervlakte()));

                if (debugSettings.CreateDebugGeometry)
                {
                    foreach (var elem2D in nieuweVlakken)
                    {
                        elem2D.StijlObjectId = debugGroen.ObjectId;
                        debugGeometrie.Model3D.Add(elem2D);
                    }

                    foreach (var elem2D in constructieGatCombinations.constructie.Value)
                    {
                        debugGeometrie.Model3D.Remove(elem2D);
                    }
                }
            }

            // The debug file holds the white construction faces, red cutters and green cut
            // results, with the uncut originals removed for items that were cut.
            if (debugSettings.CreateDebugGeometry)
            {
                debugGeometrie.NaarDhg(debugSettings.DebugPath, false);
                if (debugSettings.OpenGeometryImmediately)
                {
                    Process.Start(debugSettings.DebugPath);
                }
            }

            return echteOppervlaktes;
        }

        /// <summary>
        /// A cutter belongs to a face when their normals are parallel within the angle tolerance,
        /// in either direction, and their bounding boxes overlap by the loose OverlaptRuim test.
        /// </summary>
        private static bool HoortGatBijConstructie(DhGe2DElement gat, DhGe2DElement constructie)
        {
            var r1 = (gat.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal;
            var r2 = (constructie.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal;
            if (Math.Abs(r1.InProduct(r2)) < 1.0 - DhGeRichting.HoekTolerantie)
                return false;
            if (!gat.BoundingBox.OverlaptRuim(constructie.BoundingBox)) return false;
            return true;
        }

        /// <summary>
        /// Each cutter outline is moved to global and then into the construction's local plane, so
        /// all cutters share the construction's base plane before the subtraction.
        /// </summary>
        private static List<DhGe2DElement> ZaagGat(DhGe2DElement constructie, List<DhGe2DElement> gaten)
        {
            var gataankap = new DhGeOppervlakken();
            foreach (var gat in gaten)
            {
                DhGePolygoon gatGlobaal = gat.Oppervlak.BasisVlak.TransformeerNaarGlobaal(gat.Oppervlak.Buitenkant);
                DhGePolygoon gatLokaalViaGlobaal = constructie.Oppervlak.BasisVlak.TransformeerNaarLokaal(gatGlobaal);
                DhGeOppervlak nieuwOppervlak = new DhGeOppervlak(constructie.Oppervlak.BasisVlak, gatLokaalViaGlobaal);
                gataankap.Add(nieuwOppervlak);
            }

            // The subtraction can return several pieces. Each piece becomes a copy of the
            // construction element with that surface and a fresh height band.
            var resultaat = DhGeOppervlak.BepaalVerschil(constructie.Oppervlak.Copy() as DhGeOppervlak, gataankap);
            double extent = 15;
            return resultaat.Select(opp =>
            {
                var element = constructie.Copy() as DhGe2DElement;
                element.Oppervlak = opp;
                element.HoogteInfo = new DhGeHoogteInfo(-extent, extent * 2);
                return element;
            }).ToList();
        }

        /// <summary>
        /// Looks up the NLSfB code and appends its description in sentence case, so a table text
        /// "ABC DEF" gives "21 (Abc def)". A code not in the table is returned bare.
        /// </summary>
        private static string LaagBeschrijving(string laag)
        {
            if (DhLagenDbInfo.NLSfBTabel.ContainsKey(laag))
            {
                var omschrijving = (DhLagenDbInfo.NLSfBTabel[laag] as DhLaagInfo).Omschrijving.ToLower();
                omschrijving = omschrijving.Substring(0, 1).ToUpperInvariant() + omschrijving.Substring(1);
                return laag + " (" + omschrijving + ")";
            }
            return laag;
        }

        /// <summary>
        /// XORs both 8-byte halves of the GUID with y widened to ulong, so the low bytes of each
        /// half change. A negative y is sign-extended and flips the high bits as well.
        /// </summary>
        private static Guid XorGuids(Guid x, int y)
        {
            byte[] b = x.ToByteArray();
            return new Guid(BitConverter.GetBytes(BitConverter.ToUInt64(b, 0) ^ (ulong)y)
                .Concat(BitConverter.GetBytes(BitConverter.ToUInt64(b, 8) ^ (ulong)y)).ToArray());
        }

        /// <summary>
        /// Returns the angle from v1 to v2 in the XY plane in degrees, counter-clockwise, in [0,
        /// 360). Negative atan2 results get 360 added, so -90 becomes 270.
        /// </summary>
        private static double HoekCCW(DhGeRichting v1, DhGeRichting v2)
        {
            var hoek = (180.0 / Math.PI) * Math.Atan2(v1.x * v2.y - v1.y * v2.x, v1.x * v2.x + v1.y * v2.y);
            if (hoek < 0) hoek += 360.0;
            return hoek;
        }

        /// <summary>
        /// The first character of the code selects which database table to search and which
        /// substring holds its CAD code. The matching description and a decoded sequence number are
        /// placed before a possibly shortened code.
        /// </summary>
        private static string GeefCodeInfo(string code)
        {
            var details = new List<string>();

            if (!string.IsNullOrEmpty(code))

            {
                if ("012".Contains(code[0]))
                {
                    var info = DhGrondstoffenDbInfo.GrondstoffenTabel.Values.Cast<DhGrondstofInfo>().FirstOrDefault(info => info.CadCode == code.Substring(1, 2));
                    if (info != null)
                        details.Add(info.Omschrijving);
                }
                else if ("345".Contains(code[0]))
                {
                    var info = DhOnderdelenDbInfo.OnderdelenTabel.Values.Cast<DhOnderdeelInfo>().FirstOrDefault(info => info.CadCode == code.Substring(0, 7));
                    if (info != null)
                        details.Add(info.Omschrijving);
                }
                else if ("678".Contains(code[0]))
                {
                    var info = DhBouwdelenDbInfo.BouwdelenTabel.Values.Cast<DhBouwdeelInfo>().FirstOrDefault(info => info.CadCode == code.Substring(1, 2));
                    if (info != null)
                        details.Add(info.Omschrijving);
                }
                else if ("9".Contains(code[0]))
                {
                    var info = DhSferenDbInfo.SferenTabel.Values.Cast<DhSfeerInfo>().FirstOrDefault(info => info.CadCode == code.Substring(3, 2));
                    if (info != null)
                        details.Add(info.Omschrijving);
                }
                else if ("-".Contains(code[0]))
                {
                    var info = DhSferenDbInfo.SferenTabel.Values.Cast<DhSfeerInfo>().FirstOrDefault(info => info.CadCode == code.Substring(1, 2));
                    if (info != null)
                        details.Add(info.Omschrijving);
                }

                // Applies only to codes of at least eight characters that start with a digit or
                // '-' and have 6, 7 or 8 at index 7. Characters 3 to 6 hold the sequence number.
                if(code.Length >= 8 && "0123456789-".Contains(code[0]) && "678".Contains(code[7]))
                {
                    var volgnummer = code.Substring(3, 4);
                    var cijfers = Regex.Match(volgnummer, @"^([\d]*)").Groups[1].Value;
                    var letters = Regex.Match(volgnummer, @"([A-J]*)$").Groups[1].Value;
                    if(cijfers != "" || letters != "")
                    {
                        // Leading zeros are dropped, and each letter A–J is shifted down by 17
                        // character codes to '0'–'9'. For example, "012B" becomes "12,1".
                        var vertaaldVolgnummer = (cijfers == "" ? "0" : cijfers.TrimStart('0')) + (letters == "" ? "" : ("," + new string(letters.Select(c => (char)(c - 17)).ToArray())));
                        details.Add(vertaaldVolgnummer);
                    }
                }
            }

            string shortCode = "";
            // Codes longer than 33 characters keep their first 20 and last 10 characters around
            // "...". A 40-character code therefore shows as 33 characters.
            if (code.Length > 33)
            {
                shortCode = code.Substring(0, 20) + "..." + code.Substring(code.Length - 10);
            }
            else
            {
                shortCode = code;
            }

            if (details.Any())
            {
                shortCode = string.Format("{0} ({1})", string.Join(" ", details), shortCode);
            }

            return shortCode;
        }

        /// <summary>
        /// Stores the dependency paths as text on the node once. It then adds one Dependency edge
        /// per target brok, creating the target node when needed and recursing into it.
        /// </summary>
        private static void VoegDependenciesToe(CylaZo.BlokDefinitie.Gebouwbrok gebouwbrok, BIMNode gebouwdeelNode, BIMNode woningNode, TempBIM bim, WoningInstantie.WoningInstantie woning)
        {
            if (!gebouwdeelNode.Properties.ContainsKey("Dependencies"))
                gebouwdeelNode.Properties.Add("Dependencies", string.Join("\r\n", gebouwbrok.Dependencies.Where(dependency => dependency.Doel != null).Select(dependency => string.Join("\\", dependency.Doel.GeefPad()))));
            foreach (PadDependency dependency in gebouwbrok.Dependencies)
            {
                if (dependency.Doel != null)
                {
                    // Target nodes are matched on the runtime type name in the node type and on
                    // the same brok object in "Brok".
                    var target = bim.Nodes.FirstOrDefault(node => node.Type == $"Gebouwbrok ({dependency.Doel.GetType().Name})" && node["Brok"] == dependency.Doel);
                    if (target == null)
                    {
                        VoegGebouwbrokNodeToe(dependency.Doel, woningNode, bim, woning);
                        target = bim.Nodes.FirstOrDefault(node => node.Type == $"Gebouwbrok ({dependency.Doel.GetType().Name})" && node["Brok"] == dependency.Doel);
                    }
                    else
                    {
                        // Als al een dependency bestaat, niet nog een keer
                        if (gebouwdeelNode.OutgoingEdges.Any(edge => edge.Type == "Dependency" && edge.To == target))
                            continue;
                    }

                    bim.VoegLinkToe(new BIMEdge("Dependency", gebouwdeelNode, target));
                    VoegDependenciesToe(dependency.Doel, target, woningNode, bim, woning);
                }
            }
        }

        /// <summary>
        /// A null brok adds nothing. The node type embeds the runtime class name, which the lookup
        /// in VoegDependenciesToe matches.
        /// </summary>
        private static void VoegGebouwbrokNodeToe(Gebouwbrok gebouwbrok, BIMNode woningNode, TempBIM bim, WoningInstantie.WoningInstantie woning)
        {
            if (gebouwbrok == null) return;
            var gebouwbrokNode = new BIMNode($"Gebouwbrok ({gebouwbrok.GetType().Name})");
            if (gebouwbrok is Gebouwdeel)
                gebouwbrokNode.Properties.Add("Afbeeldnaam", (gebouwbrok as Gebouwdeel).GeefAfbeeldnaam(woning, true));
            else if (gebouwbrok is Materiaalbrok)
                gebouwbrokNode.Properties.Add("Afbeeldnaam", (gebouwbrok as Materiaalbrok).GeefAfbeeldnaam(woning, true));
            gebouwbrokNode.Properties.Add("Naam", gebouwbrok.Naam);
            gebouwbrokNode.Properties.Add("Brok", gebouwbrok);
            bim.VoegNodeToe(gebouwbrokNode);
            bim.VoegLinkToe(new BIMEdge("GebouwbrokInWoning", gebouwbrokNode, woningNode));
        }

        /// <summary>
        /// A missing instance list is treated as empty, so every koppeling then has no instance.
        /// </summary>
        private static List<Koppeling> ZoekKoppelingen(WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, SessieManager sessieManager, DhGebouwModel.DhGebouwModel gebouwModel, List<GebouwModelInstantie> gebouwModelInstanties = null)
        {
            if (gebouwModelInstanties == null) gebouwModelInstanties = [];
            var plaatsingen = GeefPlaatsingsInfo(woning, sessie, sessieManager);
            var koppelingsGegevens = GeefSmarkKoppelingen(gebouwModel, gebouwModelInstanties, plaatsingen);
            return koppelingsGegevens;
        }

        /// <summary>
        /// Turns the marker text values of placements into koppelingen. It drops markers with codes
        /// longer than eight characters, SMARKPNT, kitchen markers on SMARK-T4, and entries with
        /// blank targets, then finds a gebouwmodel instance by name and assigns a type. Matches are
        /// grouped by name, gebouwdeel and mirror, and ordered by type descending.
        /// </summary>
        private static List<Koppeling> GeefSmarkKoppelingen(DhGebouwModel.DhGebouwModel gebouwModel, List<GebouwModelInstantie> gebouwModelInstanties, List<PlaatsingsInfo> plaatsingen)
        {
            // The zijgevel normal comes from MaakVlakVanT4 and is only computed for plane
            // placements with more than two outline points. Zijgevel markers without it are
            // dropped, so ZoekBijbehorendeInstantie always gets a normal for them.
            return plaatsingen
                .Where(plaatsingInfo => plaatsingInfo.Plaatsing.Code.Length <= 8 && plaatsingInfo.Plaatsing.Code != "SMARKPNT" && plaatsingInfo.Plaatsing.TekstWaardes != null)
                .SelectMany(plaatsingInfo => plaatsingInfo.Plaatsing.TekstWaardes.Cast<DhStringMapping>(), (plaatsingInfo, map) => new { plaatsingInfo, map })
                .Where(a => !(a.plaatsingInfo.Plaatsing.Code == "SMARK-T4" && a.map.Doel.ToLowerInvariant() == "keuken"))
                .Where(a => (a.map.Bron.StartsWith("$") || a.map.Bron == "Markering") && !string.IsNullOrEmpty(a.map.Doel) && !a.map.Doel.All(c => c == ' '))
                .Select(a => new { a, naam = a.map.Doel.Trim().ToLowerInvariant() })
                .Select(a => new { a, zijgevelNormaal = a.naam.Contains("zijgevel") && a.a.plaatsingInfo.Plaatsing is DhGe2DVlakvormigePlaatsing && (a.a.plaatsingInfo.Plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant.Count > 2 ? (new DhGeOppervlak(MaakVlakVanT4(a.a.plaatsingInfo.Plaatsing as DhGe2DVlakvormigePlaatsing, false, new Koppeling(a.naam, a.a.plaatsingInfo.Gebouwdeel, a.a.plaatsingInfo.Relaties.Relatie, null, false, "", [a.a.plaatsingInfo.Plaatsing])).Vlak).BasisVlak as DhGeBasisVlakPlat).Normaal : null })
                .Where(a => a.zijgevelNormaal != null || !a.a.naam.Contains("zijgevel"))
                .Where(a => a.a.a.plaatsingInfo.Plaatsing is DhGe2DLijnvormigePlaatsing ? (a.a.a.plaatsingInfo.Plaatsing as DhGe2DLijnvormigePlaatsing).Polylijn.Count >= 1 : true)
                .Select(a => new { a, gevonden = ZoekBijbehorendeInstantie(a.a.naam, a.a.a.plaatsingInfo.Plaatsing.Punt.x, a.zijgevelNormaal, gebouwModelInstanties, a.a.a.plaatsingInfo.SpiegelX) })
                .Select(a => new { a, isVerblijfsgebied = a.gevonden == null && a.a.a.a.plaatsingInfo.Plaatsing.Code.Length > 4 && a.a.a.a.plaatsingInfo.Plaatsing.Code.Substring(3, 2) == "BG" })
                .Select(a => new
                {
                    a,
                    type = a.a.a.a.naam.Equals("pv-cel", StringComparison.InvariantCultureIgnoreCase) ? "PV-paneel" :
                    (a.a.a.a.naam.ToLowerInvariant().Contains("belemmer") ? "Belemmering" :
                    (a.a.a.a.a.plaatsingInfo.Plaatsing is DhGe2DLijnvormigePlaatsing ? "Knoop" :
                    (a.a.a.a.a.plaatsingInfo.Plaatsing.Code == "SMARK-T4" && a.a.gevonden != null && CYMELIA.GebouwModelDataExtractor.IsKozijn(gebouwModel, a.a.gevonden.instantie.ObjectId) ? "Kozijn" :
                    (a.a.a.a.a.plaatsingInfo.Plaatsing.Code == "SMARK-T4" ? "Constructie" :
                    ((a.a.gevonden == null || CYMELIA.GebouwModelDataExtractor.IsRuimte(gebouwModel, a.a.gevonden.instantie.ObjectId)) && !a.isVerblijfsgebied ? "Ruimte" : "Ruimtegroep")))))
                })
                .Select(a => new { a, overrideGroeperen = a.type == "Kozijn" ? System.Guid.NewGuid() : System.Guid.Empty })
                .Select(a => new { a, g = new { naam = a.a.a.a.a.a.a.map.Doel.Trim().ToLowerInvariant(), a.a.a.a.a.a.a.plaatsingInfo.Gebouwdeel, a.a.a.a.a.a.a.plaatsingInfo.SpiegelX, a.overrideGroeperen }, info = new { a.a.a.a.a.a.a.plaatsingInfo, a.a.a.a.gevonden, a.a.a.isVerblijfsgebied, a.a.type } })
                .GroupBy(a => a.g)
                .Select(groep => new Koppeling(groep.Key.naam, groep.Key.Gebouwdeel, groep.First().info.plaatsingInfo.Relaties.Relatie, groep.First().info.gevonden == null ? null : groep.First().info.gevonden.instantie, groep.First().info.isVerblijfsgebied, groep.First().info.type, groep.Select(info => info.info.plaatsingInfo.Plaatsing).ToList()))
                .OrderByDescending(info => info.Type)
                .ToList();
        }

        /// <summary>
        /// A zijgevel name looks for "&lt;naam&gt; links" when the normal's x is below -0.5, and
        /// "&lt;naam&gt; rechts" otherwise. A mirrored gebouwdeel looks for "&lt;naam&gt;sp". When
        /// nothing matches, a trimmed case-insensitive equal name is used, and an instance of class
        /// r is preferred.
        /// </summary>
        private static GebouwModelInstantie ZoekBijbehorendeInstantie(string naam, double xPositie, DhGeRichting normaal, List<GebouwModelInstantie> gebouwModelInstanties, double? spiegelX)
        {
            var namenOpties = new List<GebouwModelInstantie>();
            if (naam.Contains("zijgevel"))
            {
                if (normaal.x < -.5)
                    namenOpties = gebouwModelInstanties.Where(info => info.naam == naam + " links").ToList();
                else
                    namenOpties = gebouwModelInstanties.Where(info => info.naam == naam + " rechts").ToList();
            }
            else if (spiegelX != null)
            {
                namenOpties = gebouwModelInstanties.Where(info => info.naam == naam + "sp").ToList();
            }

            if (!namenOpties.Any())
            {
                namenOpties = gebouwModelInstanties.Where(info => naam.Trim().Equals(info.naam.Trim(), StringComparison.InvariantCultureIgnoreCase)).ToList();
            }

            var gevonden = namenOpties.FirstOrDefault(info => info.instantie.Klasse == DhDbKlasseEnum.r) ?? namenOpties.FirstOrDefault();

            return gevonden;
        }

        /// <summary>
        /// Builds a global outline and a thickness for a plane marker. Without a Tekenwijze text, a
        /// height above 200 for kozijnen or 500 otherwise marks it as drawn in section. Any
        /// exception is rethrown as a DhException naming the koppeling and relation.
        /// </summary>
        private static VlakMetDikte MaakVlakVanT4(DhGe2DVlakvormigePlaatsing plaatsing, bool isKozijn, Koppeling koppeling)
        {
            try
            {
                double kozijnOfConstructieLaagHoogte = isKozijn ? 200 : 500;

                bool isDoorsnedeVanT4 = false;
                if (plaatsing.TekstWaardes == null || string.IsNullOrEmpty(plaatsing.TekstWaardes["Tekenwijze"]))
                    isDoorsnedeVanT4 = plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogte > kozijnOfConstructieLaagHoogte;
                else
                    isDoorsnedeVanT4 = plaatsing.TekstWaardes["Tekenwijze"].Equals("doorsnede", StringComparison.InvariantCultureIgnoreCase);

                // doorsnede
                bool isHorizontaal = Math.Abs(plaatsing.Normaal.z - 1.0) < DhGePunt.PuntTolerantie;

                DhGeTransformatie verplaatsNaar = new DhGeTransformatie();
                // Moves the result along the placement normal by the reference height, or by zero
                // when HoogteInfo is null.
                verplaatsNaar.Verplaats(plaatsing.Normaal * (plaatsing.HoogteInfo == null ? 0 : plaatsing.HoogteInfo.ReferentieHoogte));

                DhGePolygoon buitenkant = null;
                double dikte = 0;

                if (isDoorsnedeVanT4)
                {
                    var segmenten = (plaatsing.Oppervlak.Buitenkant as DhGePolylijn).Segmenten;
                    DhGePunt start = null;
                    DhGePunt end = null;

                    // Assumes a four-segment outline and takes the shorter side as the thickness.
                    // When segment 0 is 100 and segment 1 is 2000, the line runs from the start of
                    // segment 3 to the start of segment 0, and the thickness is 100.
                    if (segmenten[0].Lengte() < segmenten[1].Lengte())
                    {
                        start = segmenten[3].BeginPunt;
                        end = segmenten[0].BeginPunt;
                        dikte = segmenten[0].Lengte();
                    }
                    else
                    {
                        start = segmenten[0].BeginPunt;
                        end = segmenten[1].BeginPunt;
                        dikte = segmenten[1].Lengte();
                    }

                    var lijn = new DhGeLijnSegment(start, end);
                    DhGePolylijn globaleLijn = plaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(new DhGePolylijn(lijn));
                    globaleLijn.Transformeer(plaatsing.NaarGlobaal);
                    globaleLijn.Transformeer(verplaatsNaar);
                    DhGePunt beginGlobaal = globaleLijn.PolylijnPunten[0];
                    DhGePunt eindGlobaal = globaleLijn.PolylijnPunten[1];
                    DhGePunt eindBoven = eindGlobaal + plaatsing.Normaal * plaatsing.HoogteInfo.ElementHoogte;
                    DhGePunt beginBoven = beginGlobaal + plaatsing.Normaal * plaatsing.HoogteInfo.ElementHoogte;

                    // The vertex order of the raised rectangle depends on whether the plane is
                    // horizontal, which end is higher, and whether the placement turns
                    // right-handed.
                    if (isHorizontaal)
                    {
                        buitenkant = new DhGePolygoon(new[] { eindGlobaal, beginGlobaal, beginBoven, eindBoven });
                    }
                    else
                    {
                        if (beginGlobaal.z > eindGlobaal.z)
                        {
                            if (plaatsing.IsRechtsDraaiend)
                                buitenkant = new DhGePolygoon(new[] { eindGlobaal, eindBoven, beginBoven, beginGlobaal });
                            else
                                buitenkant = new DhGePolygoon(new[] { eindBoven, eindGlobaal, beginGlobaal, beginBoven });
                        }
                        else
                        {
                            if (plaatsing.IsRechtsDraaiend)
                                buitenkant = new DhGePolygoon(new[] { beginBoven, beginGlobaal, eindGlobaal, eindBoven });
                            else
                                buitenkant = new DhGePolygoon(new[] { beginGlobaal, beginBoven, eindBoven, eindGlobaal });
                        }
                    }
                }
                else
                {
                    // The outline is reversed when it faces against the placement normal, and
                    // reversed again when it was drawn with a positive winding.
                    bool gespiegeld = plaatsing.Oppervlak.Buitenkant.Tekenrichting() > 0;
                    buitenkant = plaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(plaatsing.Oppervlak.Buitenkant);
                    buitenkant.Transformeer(plaatsing.NaarGlobaal);
                    if (plaatsing.Normaal.InProduct((new DhGeOppervlak(buitenkant).BasisVlak as DhGeBasisVlakPlat).Normaal) < 0)
                        buitenkant.DraaiOm();
                    if (gespiegeld)
                        buitenkant.DraaiOm();
                    buitenkant.Transformeer(verplaatsNaar);

                    int minimumZIndex = 0;
                    double minimumZ = double.MaxValue;
                    // Finds the segment with the lowest top z and starts the vertex list at that
                    // index, so later steps see the lowest edge first.
                    for (int i = 0; i < buitenkant.Segmenten.Count; i++)
                    {
                        double z = buitenkant.Segmenten[i].BerekenBoundingBox().ZMax;
                        if (z < minimumZ)
                        {
                            minimumZ = z;
                            minimumZIndex = i;
                        }
                    }
                    if(minimumZIndex != 0)
                        buitenkant = new DhGePolygoon(buitenkant.PolylijnPunten.Init().Skip(minimumZIndex).Concat(buitenkant.PolylijnPunten.Take(minimumZIndex)));

                    if(plaatsing.TekstWaardes != null)
                    {
                        var keucheBlok = plaatsing.TekstWaardes.Cast<DhStringMapping>().FirstOrDefault(mapping => (mapping.Bron == "Markering" || mapping.Bron.StartsWith("$")) && !string.IsNullOrEmpty(mapping.Doel) && !mapping.Doel.All(c => c == ' '));
                        // For a "dakkapel zijwang" marker, the outline is flipped when the side
                        // named at the end of its text agrees with the normal's sign in a way that
                        // matches the placement's X mirroring.
                        if(keucheBlok != null && keucheBlok.Doel.StartsWith("dakkapel zijwang"))
                        {
                            DhGeRichting normaal = (new DhGeOppervlak(buitenkant).BasisVlak as DhGeBasisVlakPlat).Normaal;
                            bool spiegeling = (plaatsing.NaarGlobaal * DhGeRichting.XAs()).x < 0;
                            if((keucheBlok.Doel.EndsWith("links") && normaal.x < 0 == spiegeling) || (keucheBlok.Doel.EndsWith("rechts") && normaal.x > 0 == spiegeling)
                                || (keucheBlok.Doel.EndsWith("voor") && normaal.y < 0 == spiegeling) || (keucheBlok.Doel.EndsWith("achter") && normaal.y > 0 == spiegeling))
                            {
                                buitenkant.DraaiOm();
                            }
                        }
                    }

                    // Outside section mode, the thickness is the element height, or 0 when
                    // HoogteInfo is null.
                    dikte = (plaatsing as DhGe2DVlakvormigePlaatsing).HoogteInfo == null ? 0 : (plaatsing as DhGe2DVlakvormigePlaatsing).HoogteInfo.ElementHoogte;
                }
                return new VlakMetDikte(buitenkant, dikte);
            }
            catch
            {
                throw new DhException(string.Format("Er was een probleem bij het verwerken van de SMARK-T4 '{0}' in {1}.dhg", koppeling.Naam, koppeling.Relatie));
            }
        }
    }
}
