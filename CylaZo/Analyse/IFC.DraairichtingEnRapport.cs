/*
 * Builds an IFC extraction report for a dwelling instance, and also classifies a single
 * placement's swing direction and whether it has height. GeefPlaatsingsInfo runs over the
 * dwelling's relations and active building parts, asks the session manager's geometry pipeline for
 * IFC geometry for each part, and yields one PlaatsingsInfo per model placement in that geometry.
 * MaakIfcRapport takes that list, builds an instance from each placement's WUID in a fresh project
 * store, and wraps everything in a UittrekstaatRapport. BepaalDraairichting and HeeftGeenHoogte
 * are private helpers that each work on one placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DhGeometrie;
using DhGebouwModel;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie;
using CylaZo.Geometrie.Pijplijn;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using System.Text.RegularExpressions;
using DhObject;

namespace CylaZo.Analyse
{
    #pragma warning disable 1591
    public partial class IFC
    {
        #region " private"

        /// <summary>
        /// Copies the placement into its own local frame on a scratch 2D model and gathers the
        /// dependent elements whose codes match the swing or slide patterns. The number and codes
        /// of those elements then pick an IFC operation type name, which is returned together with
        /// the mirror flag.
        /// </summary>
        private DraaiRichting BepaalDraairichting(DhGeModelPlaatsing plaatsing)
        {
            DhGe2DModel elementen = new DhGe2DModel { Parent = WoningGeometrie.Snedes };
            DhGe2DModel vaste = new DhGe2DModel { Parent = WoningGeometrie.Snedes};
            
            // For a WUID placement with 'Z' as its second character, a new shape-fixed placement
            // is made with that character replaced by 'H' and an identity transform. For example,
            // "AZ-1" becomes "AH-1".
            if (plaatsing.IsWuidPlaatsing() && plaatsing.Code[1] == 'Z')
            {
                DhGeModelPlaatsing projectedWuid =
                    new DhGe2DVormvastePlaatsing(plaatsing.Code.Substring(0, 1) + "H" + plaatsing.Code.Substring(2), new DhGeTransformatie());
                elementen.Add(projectedWuid);
            }
            else
            {
                // Alle plaatsingen moeten op de tekentafel
                DhGeModelPlaatsing copyPlaatsing = plaatsing.Copy() as DhGeModelPlaatsing;
                // Transforming by the inverse of location times global cancels the placement's own
                // position. The copy then sits at the origin, so the bounding box test below is
                // measured in its local frame.
                copyPlaatsing.Transformeer((copyPlaatsing.GeefLokatieTransformatie() * copyPlaatsing.NaarGlobaal).Inverteer());
                copyPlaatsing.Parent = plaatsing.Parent;
                elementen.Add(copyPlaatsing);
            }

            // The full local-to-global transform; whether it mirrors is passed into every result
            // and also flips the single-swing side.
            DhGeTransformatie t = plaatsing.GeefLokatieTransformatie() * plaatsing.NaarGlobaal;
            bool spiegel = t.IsSpiegeling();

            // Controle voordat wij een geldige resultaat kunnen verwachten
            if ((elementen.Last() as DhGeModelPlaatsing).ZoekModelDefinitie() == null)
            {
                var r = new DraaiRichting ("NOTDEFINED", spiegel, false);
                return r;
            }

            // Matches are collected into vaste. They are Q31 or Q32 codes followed by G or J and a
            // digit, or by K8-RA; codes containing 6K-000, a digit and an underscore; and codes
            // with -L0, followed later by Draai.
            elementen.PlaatsAfhankelijkeElementenPartieel(vaste,
                (elem, link) => elem is DhGeModelPlaatsing && Regex.IsMatch((elem as DhGeModelPlaatsing).Code, @"Q3[12]([GJ]\d|K8-RA)|6K-000\d_|-L0,.*Draai"));

            foreach(var e in vaste)
            {
                // Each found element gets a new scale set built with true before its image is
                // rendered below.
                e.SchaalSet = new DhGeSchaalSet(true);
            }

            
            // The count decides the result: zero gives NOTDEFINED, one is examined by its code,
            // two gives double swing, and more than two falls through to NOTDEFINED.
            if (vaste.Count == 0)
            {
                DraaiRichting r = new DraaiRichting("NOTDEFINED", t.IsSpiegeling(), false);
                return r;
            }
            else if (vaste.Count == 1)
            {
                DhGeModelPlaatsing p = vaste.Last as DhGeModelPlaatsing;
                // Swingdoors
                if (Regex.IsMatch(p.Code, @"Q3(2J[02]|1J[1238])") || Regex.IsMatch(p.Code, @"6K-000\d_") || Regex.IsMatch(p.Code, @"-L0,.*Draai"))
                {
                    DhGe2DModel tFjeWindow = vaste.GeefAfbeeldModel() as DhGe2DModel;

                    if (!tFjeWindow.Any())
                    {
                        DraaiRichting r = new DraaiRichting("NOTDEFINED", t.IsSpiegeling(), false);
                        return r;
                    }
                    // The hinge flag is set when the centre of the rendered element's bounding box
                    // lies below y = 0 in the placement's local frame.
                    bool isHinge = tFjeWindow.BoundingBox.Midden.y < 0;

                    // Starts at left and toggles once for each condition that holds: the element
                    // placement is mirrored, its code is an -L0 Draai code, or the global
                    // transform mirrors. For example, a mirrored element under a mirroring
                    // transform toggles twice and stays left, while only one of the two gives
                    // right.
                    bool singleSwingLeft = true;
                    if (p.PlaatsingIsGespiegeld)
                        singleSwingLeft = !singleSwingLeft;
                    if (Regex.IsMatch(p.Code, @"-L0,.*Draai"))
                        singleSwingLeft = !singleSwingLeft;
                    if (spiegel)
                        singleSwingLeft = !singleSwingLeft;
                    DraaiRichting r = new DraaiRichting(singleSwingLeft ? "SINGLE_SWING_LEFT" : "SINGLE_SWING_RIGHT", spiegel, isHinge);
                    return r;
                }
                else if (Regex.IsMatch(p.Code, @"Q31J[49]")) // Q31J4 en Q31J9
                {
                    DraaiRichting r = new DraaiRichting("NOTDEFINED", spiegel, false);
                    return r;
                }
                else if (Regex.IsMatch(p.Code, @"Q31(G5|K8-RA)")) // Q31G5 (RD) en Q31K8-RA (Pui 2 panelen 1 draaiend)
                {
                    // The sliding side depends only on the global mirror: unmirrored gives
                    // SLIDING_TO_LEFT, mirrored gives SLIDING_TO_RIGHT.
                    DraaiRichting r = new DraaiRichting(spiegel ? "SLIDING_TO_RIGHT" : "SLIDING_TO_LEFT", spiegel, false);
                    return r;
                }
                else if (p.Code == "Q31G4") // Sliding doors
                {
                    DraaiRichting r = new DraaiRichting("DOUBLE_DOOR_SLIDING", spiegel, false);
                    return r;
                }
                else
                {
                    DraaiRichting r = new DraaiRichting("NOTDEFINED", spiegel, false);
                    return r;
                }
            }
            else if(vaste.Count == 2)
            {
                DraaiRichting r = new DraaiRichting("DOUBLE_DOOR_DOUBLE_SWING", spiegel, false);
                return r;
            }

            return new DraaiRichting("NOTDEFINED",  spiegel, false);
        }

        /// <summary>
        /// Returns true when there is no height info and the placement is not zetwerk (WUID or 'Z'
        /// second). It also returns true when the height is below point tolerance, the placement is
        /// not a shape-fixed one with variable height, and every element of its definition is a
        /// point or dimension element, a nested placement with '~' second or itself without height
        /// (checked recursively), or an offset placement with variable height.
        /// </summary>
        private static bool HeeftGeenHoogte(DhGeModelPlaatsing plaatsing)
        {
            bool isZetwerk = plaatsing.IsWuidPlaatsing() || (plaatsing.Code.Length > 1 && plaatsing.Code[1] == 'Z');

            var geenHoogte = plaatsing.HoogteInfo == null && !isZetwerk;
            var geringeHoogte = plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogte < DhGePunt.PuntTolerantie;
            var variabeleHoogte = (plaatsing is DhGe2DVormvastePlaatsing || plaatsing is DhGe3DVormvastePlaatsing) &&
                                   plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogteVariabel;

            return geenHoogte || (geringeHoogte && !variabeleHoogte && plaatsing.ZoekModelDefinitie().Elementen.All(elem =>
                elem is DhGeReferentiePunt || elem is DhGeControlePunt || elem is DhGeAanklikPunt || elem is DhGeMaatElement || 
                (!(elem is DhGe2DOffsetPlaatsing) ? elem is DhGeModelPlaatsing && (((elem as DhGeModelPlaatsing).Code.Length > 1 && (elem as DhGeModelPlaatsing).Code[1] == '~') || HeeftGeenHoogte(elem as DhGeModelPlaatsing)) : 
                    elem.HoogteInfo != null && elem.HoogteInfo.ElementHoogteVariabel)));
        }
        #endregion

        public UittrekstaatRapport MaakIfcRapport(WoningInstantie.WoningInstantie woningInstantie, Sessie.Sessie sessie, SessieManager sessieManager)
        {
            List<PlaatsingsInfo> plaatsingsInfos = GeefPlaatsingsInfo(woningInstantie, sessie, sessieManager);

            // The timing covers only instance creation, not the gathering of placement info above.
            DateTime tstart = DateTime.Now;
            var instantiesmodel = new DhProjectMagazijn();
            instantiesmodel.Nieuw(Zoektocht.Model);

            // One cache dictionary is passed to every MaakInstantieUitWuid call made for this
            // report.
            Dictionary<string, DhInstantie> wuidCache = new Dictionary<string, DhInstantie>();

            // Placements without a WUID still produce an item, with a null instance.
            var uitrekstaatItems = plaatsingsInfos
                .Select(plaatsingInfo => new { plaatsingInfo, wuid = plaatsingInfo.Plaatsing.GeefWUID() })
                .Select(a => new { a.plaatsingInfo, instantie = string.IsNullOrEmpty(a.wuid) ? null : AnalyseCommon.MaakInstantieUitWuid(a.wuid, a.plaatsingInfo, instantiesmodel, wuidCache) })
                .Select(a => new UittrekstaatItem(a.plaatsingInfo, a.instantie))
                .ToList();
            DateTime tend = DateTime.Now;
            Console.WriteLine($"Bepalen ifcrapport duurde {(tend - tstart).TotalMilliseconds} ms");

            return new UittrekstaatRapport(uitrekstaatItems);
        }

        public static List<PlaatsingsInfo> GeefPlaatsingsInfo(WoningInstantie.WoningInstantie woning, Sessie.Sessie sessie, SessieManager sessieManager)
        {
            var parametrisatieKeuzes = sessie.GeefParametrisatieKeuzes(woning);

            var typologieOffset = woning.BepaalTypologieOffset();

            // Uses the name of the session's 3D viewpoint whose definition is named "3D
            // Uittrekstaat", falling back to that literal name.
            var invalshoek = sessie.Invalshoeken3D.FirstOrDefault(i => i.Definitie.Naam == "3D Uittrekstaat")?.Naam ?? "3D Uittrekstaat";

            // Relation keys are matched to active building parts by id, and unmatched keys are
            // dropped. Only parts whose active option has the geometry function go on. Parts for
            // which the pipeline returns no IFC geometry are skipped. Each model placement is
            // moved by the part transformation and paired with the model definition stored under
            // its code.
            return woning.VulRelatiesIn()
                .Select(kv => new { kv, gebouwdeel = woning.ActieveGebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Id == kv.Key) })
                .Where(a => a.gebouwdeel != null)
                .Where(a => woning.GeefActieveOptie(a.gebouwdeel).Functie.Naam == FunctieStatus.Geometrie)
                .Select(a => new { relatie = a, spiegelX = woning.SpiegelX(a.gebouwdeel) })
                .Select(a => new { gespiegeld = a, transformatie = sessie.GebouwdeelTransformatie(a.relatie.gebouwdeel, typologieOffset, false) })
                .Select(a => new { getransformeerd = a, verzoek = new HerkleurdGeometrieVerzoek(woning, invalshoek, a.gespiegeld.relatie.gebouwdeel, a.gespiegeld.relatie.kv.Value.Relatie, parametrisatieKeuzes, false) })
                .Select(a => new { aangevraagd = a, ifcGeometrie = sessieManager.GeometriePijplijn.BepaalIFCGeometrie(a.verzoek) })
                .Where(a => a.ifcGeometrie != null)
                .SelectMany(a => a.ifcGeometrie.Model3D.OfType<DhGeModelPlaatsing>(), (a, plaatsing) => new PlaatsingsInfo(
                    a.aangevraagd.getransformeerd.gespiegeld.relatie.gebouwdeel,
                    a.aangevraagd.getransformeerd.gespiegeld.relatie.kv.Value,
                    AnalyseCommon.TransformeerElement(plaatsing, a.aangevraagd.getransformeerd.transformatie) as DhGeModelPlaatsing,
                    a.ifcGeometrie.ModelDefinities[plaatsing.Code],
                    a.aangevraagd.getransformeerd.gespiegeld.spiegelX))
                .ToList();
        }
    }
    #pragma warning restore 1591
}
