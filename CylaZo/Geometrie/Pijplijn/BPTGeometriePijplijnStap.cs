/*
 * Turns the post-processed geometry of a block into a single Mesh for the '3D BPT' view that keeps
 * only identification and marking content. GeefGeometrie derives a NabewerkteGeometrieVerzoek and
 * hands the cache helper that request, a delegate that fetches the post-processed geometry from
 * the previous step, and BerekenBPTGeometrie to build the result. BerekenBPTGeometrie works on the
 * result of Copy() and gathers wuid placements, rekpunten and markings into a fresh 3D model. It
 * also adds enquête replacement text points to the wuid definitions found in the sections, then
 * trims each section down to those points. The static placement-info flag is switched on while
 * these placement steps run and switched off after the model swap.
 */
namespace CylaZo.Geometrie.Pijplijn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LorsaLin;
    using DhGeometrie;
    using DhGeometrieBewerkingen;
    using CylaZo.Performance;
    using CylaZo.Sessie;

    public class BPTGeometriePijplijnStap : GeometriePijplijnStap<DhGeGeometrie, Mesh>
    {
        /// <summary>
        /// Upstream step that supplies the post-processed geometry that this step reduces.
        /// </summary>
        private readonly NabewerkteGeometriePijplijnStap mNabewerkteGeometriePijplijnStap;

        public BPTGeometriePijplijnStap(
            SessieManager sessieManager,
            NabewerkteGeometriePijplijnStap nabewerkteGeometriePijplijnStap)
        {
            this.SessieManager = sessieManager;
            this.mNabewerkteGeometriePijplijnStap = nabewerkteGeometriePijplijnStap;
            this.CacheMananager = GeometrieCacheManager<Mesh, string>.MaakCacheManager(
                "BPT geometrie",
                BlokOperatieType.BPTGeometrie);
        }

        public Mesh GeefGeometrie(BPTGeometrieVerzoek verzoek)
        {
            // The BPT request cannot produce a key of its own, because its Key throws. The derived
            // post-processed request is therefore what goes to the cache, and it also supplies the
            // Mesh key.
            var nabewerkteGeometrieVerzoek = verzoek.MaakNabewerkteGeometrieVerzoek();
            return this.CacheGeometrie(
                nabewerkteGeometrieVerzoek,
                () => this.mNabewerkteGeometriePijplijnStap.GeefGeometrie(nabewerkteGeometrieVerzoek),
                nabewerkteGeometrie => this.BerekenBPTGeometrie(nabewerkteGeometrieVerzoek, nabewerkteGeometrie));
        }

        private Mesh BerekenBPTGeometrie(NabewerkteGeometrieVerzoek verzoek, DhGeGeometrie nabewerkteGeometrie)
        {
            // A missing upstream result passes through as null rather than as an empty mesh.
            if (nabewerkteGeometrie == null)
                return null;

            // The later steps add elements to definitions and clear sections, so they operate on
            // the object returned by Copy() and not on the upstream result.
            var geometrie = nabewerkteGeometrie.Copy() as DhGeGeometrie;

            // Collects everything that stays in 3D. It takes the parent of the copy's 3D model so
            // that it can replace that model at the end.
            var relevant = new DhGe3DModel(DhGe3DModelType.ModelType3D) { Parent = geometrie.Model3D.Parent };

            // The order of the five calls matters. PlaatsWuids must run before
            // VoegVervangingspuntenToe, which needs the section codes it returns.
            // VoegVervangingspuntenToe must run before PlaatsEnqueteVervangingen, which keeps the
            // text points that were just added.
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
            PlaatsWuidsAltijdIn3D(geometrie);
            var wuidCodes2D = PlaatsWuids(verzoek, geometrie, relevant);
            VoegVervangingspuntenToe(wuidCodes2D, geometrie);
            PlaatsMarkeringen(geometrie, relevant);
            PlaatsEnqueteVervangingen(geometrie);

            // Replacing the 3D model drops every 3D element that none of the placement steps
            // copied into relevant.
            geometrie.Model3D = relevant;
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;

            // The mesh is marked as cuttable, not selectable and without transformations. Its key
            // comes from the post-processed request.
            var mesh = new Mesh(verzoek.Key(SessieManager), geometrie, true, false, null);
            return mesh;
        }

        /// <summary>
        /// Places the gat-definition placements whose last stacked code passes IsErikKozijn into a
        /// scratch model. Each 2D planar placement there whose last stacked code starts with
        /// '&gt;Z' becomes an SMARK-T4 marking whose Markering value is the rest of that code; for
        /// example, '&gt;ZK1' gives 'K1'.
        /// </summary>
        private static void PlaatsKozijnGaten(DhGeGeometrie koppelGeometrie, DhGe3DModel relevant)
        {
            var relevanteTransformaties = new DhGe3DModel(DhGe3DModelType.ModelType3D)
                                              { Parent = koppelGeometrie.Model3D.Parent };
            koppelGeometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(
                relevanteTransformaties,
                (elem, modelPlaatsing) => elem is DhGeModelPlaatsing
                                          && (elem as DhGeModelPlaatsing).Code == DhGeCadCode.GatDefinitieCode
                                          && elem.ModelPlaatsingStack.Last().Code.IsErikKozijn());

            // Zoek in de geplaatste kozijngaten naar vlakvormige plaatsingen met een code die begint met '>Z',
            // en voeg voor elk kozijn een markering toe
            var markeringen = new List<DhGe2DVlakvormigePlaatsing>();
            foreach (var plaatsingInAfgeleideKozijn in relevanteTransformaties)
            {
                string kozijnCode;
                if (!(plaatsingInAfgeleideKozijn is DhGe2DVlakvormigePlaatsing))
                {
                    continue;
                }

                var code = plaatsingInAfgeleideKozijn.ModelPlaatsingStack.Last().Code;
                if (code.StartsWith(">Z"))
                {
                    kozijnCode = code.Substring(2);

                    // Als er al een kozijnmarkering bekend is waarvan de code exact overeenkomt, doe *niks*, anders voeg toe
                    if (!relevant.OfType<DhGeModelPlaatsing>().Any(
                        plaatsing => plaatsing.Code == "SMARK-T4" && plaatsing.TekstWaardes.Cast<DhStringMapping>().Any(
                                         mapping => mapping.Doel.Equals(
                                             kozijnCode,
                                             StringComparison.InvariantCultureIgnoreCase))))
                    {
                        var markering = plaatsingInAfgeleideKozijn.Copy() as DhGe2DVlakvormigePlaatsing;
                        markering.Code = "SMARK-T4";
                        markering.TekstWaardes.Add(
                            new DhStringMapping { Bron = "Markering", Doel = kozijnCode });
                        markeringen.Add(markering);
                    }
                }
            }

            // New markings reach relevant only here, after every placement has been checked.
            relevant.AddRange(markeringen);
        }

        /// <summary>
        /// Behoud in de snedes alleen de plaatsingen van de enquête-vervangingsmarkeringen.
        /// </summary>
        /// <param name="koppelGeometrie">De koppelgeometrie van een blok</param>
        private static void PlaatsEnqueteVervangingen(DhGeGeometrie koppelGeometrie)
        {
            foreach (var snede in koppelGeometrie.Snedes.OfType<DhGe2DModel>())
            {
                // Each section is rebuilt from an element-less copy that keeps the original
                // parent.
                var plaatsingSnede = snede.CopyElementloos() as DhGe2DModel;
                plaatsingSnede.Parent = snede.Parent;
                snede.PlaatsAfhankelijkeElementenPartieel(
                    plaatsingSnede,
                    (
                        elem,
                        modelPlaatsing) =>
                    {
                        if (!(elem is DhGeModelPlaatsing))
                        {
                            return false;
                        }

                        var plaatsing = elem as DhGeModelPlaatsing;
                        if (plaatsing.Code == "SMARKPNT")
                        {
                            // A null TekstWaardes or a null Markering value yields null, and the
                            // == true test turns that into false, so such points are dropped. The
                            // points made by VoegVervangingspuntenToe begin with
                            // 'enquetevervanging: ' and pass this test.
                            return plaatsing.TekstWaardes?["Markering"]?.StartsWith("enquetevervanging") == true;
                        }

                        return false;
                    });

                // Clearing before refilling replaces the section's whole content, so every element
                // that was not placed above is discarded.
                snede.Clear();
                snede.AddRange(plaatsingSnede);
            }
        }

        /// <summary>
        /// Plaats alle rekpunten en markeringsplaatsingen uit het 3D-model van de gegeven geometrie in het
        /// relevante model.
        /// </summary>
        /// <param name="koppelGeometrie">De gegeven geometrie</param>
        /// <param name="relevant">Het model waarin de rekpunten en markeringen geplaatst worden</param>
        private static void PlaatsMarkeringen(DhGeGeometrie koppelGeometrie, DhGe3DModel relevant)
        {
            // Keeps rekpunten and SMARK-T3, SMARK-T4 and SMARKPNT placements. It also keeps planar
            // 2D placements whose code starts with '9' and that have at least one text mapping
            // whose source contains '$'.
            koppelGeometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(
                relevant,
                (
                    elem,
                    _) => elem is DhGeParameterRekPunt
                          || (elem is DhGeModelPlaatsing && (
                                                                (elem as DhGeModelPlaatsing).Code == "SMARK-T3"
                                                                || (elem as DhGeModelPlaatsing).Code == "SMARK-T4"
                                                                || (elem as DhGeModelPlaatsing).Code == "SMARKPNT"
                                                                || ((elem as DhGeModelPlaatsing) is
                                                                        DhGe2DVlakvormigePlaatsing
                                                                    && (elem as DhGeModelPlaatsing).Code.StartsWith(
                                                                        "9")
                                                                    && (elem as DhGeModelPlaatsing).TekstWaardes != null
                                                                    && (elem as DhGeModelPlaatsing)
                                                                           .TekstWaardes.Count > 0
                                                                    &&
                                                                    (elem as DhGeModelPlaatsing).TekstWaardes
                                                                        .Cast<DhStringMapping>()
                                                                        .Any(map => map.Bron.Contains("$"))))));
        }

        private static void VoegVervangingspuntenToe(
            System.Collections.Generic.HashSet<string> wuidCodes2D,
            DhGeGeometrie koppelGeometrie)
        {
            // Each code is a model definition key collected by PlaatsWuids. Because it comes from
            // a HashSet, a definition gets one text point even when several sections place it.
            foreach (var code in wuidCodes2D)
            {
                // Voeg aan de modeldefinitie van de wuid-plaatsing een tekstpunt toe dat de WUID bevat
                var wuidModelDefinitie = koppelGeometrie.ModelDefinities[code];
                // For a definition whose WUID is 'W1', the point reads 'enquetevervanging: W1'. It
                // is shown only in 2D, on the standard layer, and PlaatsEnqueteVervangingen later
                // keeps such points in the sections.
                var tekst2D = new DhGe2DVormvastePlaatsing(
                    "SMARKPNT",
                    new DhGeTransformatie(),
                    new DhGeSchaalSet(true))
                                  {
                                      Laag = new DhGeLaag("NLSfb 01.Standaard"),
                                      TekstWaardes = new DhStringMappings
                                                         {
                                                             {
                                                                 "Markering",
                                                                 "enquetevervanging: "
                                                                 + wuidModelDefinitie.GeefWUID()
                                                             }
                                                         },
                                      AfbeeldenIn2D = true,
                                      AfbeeldenIn3D = false
                                  };
                wuidModelDefinitie.Elementen.Add(tekst2D);
            }
        }

        /// <summary>
        /// Plaats de wuid-plaatsingen uit het 3D-model in het gegeven model, en geef de codes van de
        /// wuid-plaatsingen in de snedes terug.
        /// </summary>
        /// <param name="verzoek">Het verzoek waarvoor de geometrie berekend wordt</param>
        /// <param name="koppelGeometrie">De gegeven geometrie</param>
        /// <param name="relevant">Het model waar de wuidplaatsingen uit het 3D-model naartoe gekopiëerd worden</param>
        /// <returns>Een hashset van de wuidcodes uit de snedes</returns>
        private static System.Collections.Generic.HashSet<string> PlaatsWuids(
            NabewerkteGeometrieVerzoek verzoek,
            DhGeGeometrie koppelGeometrie,
            DhGe3DModel relevant)
        {
            // Plaats alle wuid-plaatsingen uit het 3D-model in het relevante model
            try
            {
                // Only the 3D pass is wrapped. A failure there is rethrown as a DhException that
                // names the relation's .dhg file and carries the original message and stack trace.
                koppelGeometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(
                    relevant,
                    (elem, modelPlaatsing) => elem is DhGeModelPlaatsing
                                              && (elem as DhGeModelPlaatsing).IsWuidPlaatsing());
            }
            catch (Exception ex)
            {
                var message = $"Exceptie bij bij berekenen van de BPT-geometrie van {verzoek.Relatie}.dhg: {ex.Message}\r\n{ex.StackTrace}";
                throw new DhException(message);
            }

            // Verzamel per snede de codes van alle wuid-plaatsingen
            var wuidCodes2D = new System.Collections.Generic.HashSet<string>();
            foreach (var snede in koppelGeometrie.Snedes.OfType<DhGe2DModel>())
            {
                // This copy is used only to collect codes and is then discarded, so this loop
                // leaves the section itself unchanged.
                var snedeModel = snede.CopyElementloos() as DhGe2DModel;
                snedeModel.Parent = snede.Parent;
                snede.PlaatsAfhankelijkeElementenPartieel(
                    snedeModel,
                    (
                        elem,
                        modelPlaatsing) => elem is DhGeModelPlaatsing
                                           && (elem as DhGeModelPlaatsing).IsWuidPlaatsing());

                foreach (var datPlaatsing in snedeModel.OfType<DhGeModelPlaatsing>())
                {
                    // Codes that occur in several sections are stored once.
                    wuidCodes2D.Add(datPlaatsing.Code);
                }
            }

            return wuidCodes2D;
        }

        /// <summary>
        /// Zorg ervoor dat alle wuid-definities ook in 3D worden getekend.
        /// </summary>
        /// <param name="geometrie">De geometrie met wuid-definities</param>
        /// <remarks>Een multiview-wuid (tweede teken 'M') wordt niet in 3D getekend als er een bijbehorende
        /// plaatsing is waarin 'MAgAA' door 'ZAgAA' is vervangen.</remarks>
        private void PlaatsWuidsAltijdIn3D(DhGeGeometrie geometrie)
        {
            foreach (var definitie in geometrie.ModelDefinities)
            {
                foreach (var element in definitie.Elementen)
                {
                    if (element is DhGeModelPlaatsing plaatsing)
                    {
                        if (!plaatsing.IsWuidPlaatsing())
                        {
                            continue;
                        }

                        // Example: code 'XMAgAA7' is multiview, and its counterpart would be
                        // 'XZAgAA7'. If the same definition also holds a placement with that code,
                        // the multiview placement keeps its current 3D setting. The counterpart,
                        // whose second character is 'Z', is switched on during its own iteration
                        // if it is a wuid placement.
                        var isMultiviewWuid = plaatsing.Code[1] == 'M';
                        var probablyRelated3DCode = plaatsing.Code.Replace("MAgAA", "ZAgAA");

                        if (isMultiviewWuid && definitie.Elementen.OfType<DhGeModelPlaatsing>().Any(
                                                    p => p.Code == probablyRelated3DCode))
                        {
                            // Use the related 3D plaatsing instead
                            continue;
                        }

                        // The flag is set on the definition's own element, before PlaatsWuids
                        // places the definitions.
                        element.AfbeeldenIn3D = true;
                    }
                }
            }
        }
    }
}
