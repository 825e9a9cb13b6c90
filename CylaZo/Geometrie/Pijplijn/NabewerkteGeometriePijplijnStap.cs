/*
 * Produces post-processed geometry for a building part. It fetches the viewpoint geometry from
 * InvalshoekGeometriePijplijnStap through the base step's CacheGeometrie. It then runs each of the
 * part's post-processing recipes in order, loading them through
 * NabewerkingsReceptGeometriePijplijnStap. Finally it parametrises the result if it is not yet
 * parametrised and labels it. A missing input, a failed recipe or a labelling DhException makes
 * the whole result null, with the failure logged.
 */
using Common.Logging;
using System;
using System.Linq;
using System.Collections.Generic;
using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.Sessie;
using LorsaLin;

namespace CylaZo.Geometrie.Pijplijn
{
    public class NabewerkteGeometriePijplijnStap : GeometriePijplijnStap<DhGeGeometrie, DhGeGeometrie>
    {
        private readonly InvalshoekGeometriePijplijnStap mInvalshoekGeometriePijplijnStap;
        private readonly NabewerkingsReceptGeometriePijplijnStap mNabewerkingsReceptGeometriePijplijnStap;
        private static readonly ILog m_Logger = LogManager.GetLogger<NabewerkteGeometriePijplijnStap>();

        public NabewerkteGeometriePijplijnStap(SessieManager sessieManager, 
            InvalshoekGeometriePijplijnStap invalshoekGeometriePijplijnStap, 
            NabewerkingsReceptGeometriePijplijnStap nabewerkingsReceptGeometriePijplijnStap)
        {
            SessieManager = sessieManager;
            mInvalshoekGeometriePijplijnStap = invalshoekGeometriePijplijnStap;
            mNabewerkingsReceptGeometriePijplijnStap = nabewerkingsReceptGeometriePijplijnStap;

            CacheMananager = GeometrieCacheManager<DhGeGeometrie, string>.MaakCacheManager("Nabewerkte geometrie", Performance.BlokOperatieType.Nabewerken);
        }

        public DhGeGeometrie GeefGeometrie(NabewerkteGeometrieVerzoek verzoek)
        {
            // The first delegate fetches the viewpoint geometry for this request. That geometry is
            // what BerekenNabewerkteGeometrie receives as its input.
            return CacheGeometrie(verzoek,
                () => mInvalshoekGeometriePijplijnStap.GeefGeometrie(verzoek.MaakInvalshoekGeometrieVerzoek()),
                invalshoekGeometrie => BerekenNabewerkteGeometrie(verzoek, invalshoekGeometrie));
        }

        private DhGeGeometrie BerekenNabewerkteGeometrie(NabewerkteGeometrieVerzoek verzoek, DhGeGeometrie invalshoekGeometrie)
        {
            if (invalshoekGeometrie == null)
            {
                return null;
            }

            // The recipes run on the object returned by Copy(), not on the viewpoint step's own
            // result.
            var lBewerkteGeometrie = invalshoekGeometrie.Copy() as DhGeGeometrie;

            // Materialised so the same recipe list can be enumerated again for the names in the
            // labelling error message.
            var nabewerkingsRecepten = verzoek.GeefNabewerkingsRecepten().ToList();
            // Recipes chain: with recipes A then B, A gets the copy and returns g1, then B gets
            // g1. A null from any recipe stops the chain and makes the whole result null.
            foreach (var nabewerkingsRecept in nabewerkingsRecepten)
            {
                lBewerkteGeometrie = PasNabewerkingsReceptToe(verzoek, nabewerkingsRecept, lBewerkteGeometrie);
                if (lBewerkteGeometrie == null)
                {
                    return null;
                }
            }

            var lNabewerkteGeometrie = lBewerkteGeometrie;

            //Omdat we NABEWERKEN logischerwijs na HERKLEUREN doen (zie BlokGeometrieController.BepaalGegenereerdeGeometrie en DhContextMenuStripNummer.BouwKleinContextMenu)
            //is het zo dat de ruwe geometrie hier wel vooraf geparametriseerd kan zijn (als de materialisatieKeuzes gezet zijn),
            //en in het herkleuren zal daaruit geherkleurde geometrie ontstaan die gelijk nog zo geparametriseerd is.
            //
            //Bovendien kan het zijn dat de ruwe geometrie zelf wel een parameters heeft, die zo bij het nabewerken terugkomt.
            //Daarom is de volgende constructie om van het ruwe geometrieverzoek, met als per-referentie vingerafdruk 'verzoek' hier 
            //de 'maximaal geparametriseerde' geometrie op te vragen en op dat geval de nabewerkte geometrie te bepalen.
            //Die geometrie is dan essentieel hetzelfde als lNabewerkteGeometrie, maar dan met maximale parametrisatie.
            if (lNabewerkteGeometrie.Model3D.IsGeparametriseerd() == false)
            {
                // Parametrisation is only done when the recipes left Model3D unparametrised.
                var bronVerzoek = verzoek.MaakBronGeometrieVerzoek();
                var alleGeometrieParameters = SessieManager.GeefGeometrieParameters(bronVerzoek);
                // Used only for the trace message. This filter uses raw choice keys, whereas the
                // parametriser also receives ParameterMappings.
                string parametrisatieKeuzes = string.Join(@", ", verzoek.ParametrisatieKeuzes
                    .Where(keuze => alleGeometrieParameters.Contains(keuze.Key))
                    .Select(kv => kv.Key + "=" + kv.Value));
                m_Logger.Trace(@"BepaalNabewerkteGeometrie - Parametriseren van " + verzoek.Relatie + " (Geometrieparameters: " + string.Join(", ", alleGeometrieParameters) + ") met parametrisatiekeuzes: " + parametrisatieKeuzes);

                var parametriseerGeometrie = GeometrieParametrisator.ParametriseerGeometrie(
                    lNabewerkteGeometrie,
                    alleGeometrieParameters,
                    verzoek.ParametrisatieKeuzes,
                    verzoek.WoningInstantie.Definitie.ParameterMappings,
                    verzoek.Relatie);
                lNabewerkteGeometrie = parametriseerGeometrie;
            
            }

            // Only a DhException from labelling is caught, logged with the recipe names, and
            // turned into null. Other exceptions propagate to the caller.
            try
            {
                GeometrieLabelaar.LabelGeometrie(lNabewerkteGeometrie);
            }
            catch (DhException e)
            {
                var receptNamen = string.Join(", ", nabewerkingsRecepten.Select(nabewerkingsRecept => nabewerkingsRecept.ReceptNaam));
                m_Logger.Error(e.Message + " bij nabewerken van " + verzoek.Relatie + " met recepten " + receptNamen);
                return null;
            }

            return lNabewerkteGeometrie;
        }

        /// <summary>
        /// Returns the geometry for the next recipe, the unchanged input when the recipe is
        /// skipped, or null on failure.
        /// </summary>
        private DhGeGeometrie PasNabewerkingsReceptToe(NabewerkteGeometrieVerzoek verzoek, NabewerkingsRecept nabewerkingsRecept, DhGeGeometrie geometrie)
        {
            // Evaluated outside the try, so an exception while determining the inputs is not
            // caught here.
            var invoerWaardes = nabewerkingsRecept.Invoer.BepaalInvoerWaardes(verzoek.WoningInstantie, verzoek.Gebouwdeel);
            try
            {
                // Taken before the recipe is loaded, so the logged duration includes loading time.
                var startRecept = DateTime.Now;

                // The recipe is looked up by its name within the dwelling definition's SubMap, as
                // "SubMap\ReceptNaam".
                var nabewerkingsReceptGeometrieVerzoek = new NabewerkingsReceptGeometrieVerzoek(nabewerkingsRecept.ReceptNaam, verzoek.WoningInstantie.Definitie.SubMap);
                var recept = mNabewerkingsReceptGeometriePijplijnStap.GeefRecept(nabewerkingsReceptGeometrieVerzoek);
                // If the geometry, the recipe file or the input values are missing, the recipe is
                // skipped and the input geometry passes through unchanged.
                if (geometrie != null && recept != null && invoerWaardes != null)
                {
                    // StramienDoornummeren, matched case-insensitively, is handled by
                    // StramienAanpasser instead of executing the loaded recipe. Its .dhr file must
                    // still exist to reach this branch.
                    if (nabewerkingsRecept.ReceptNaam.Equals(@"StramienDoornummeren", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return StramienAanpasser.PasStramienAan(geometrie, invoerWaardes);
                    }
                    else
                    {
                        return VoerReceptUit(verzoek, nabewerkingsRecept, geometrie, recept, invoerWaardes, startRecept);
                    }
                }
                return geometrie;
            }
            catch (Exception e)
            {
                // Any exception is logged with the recipe's input values and turned into null,
                // which ends the chain in BerekenNabewerkteGeometrie.
                var invoerContext = string.Join(", ", invoerWaardes.Select(invoer => $"{invoer.Key}={invoer.Value}"));
                var messageContext = $"{e.Message} bij uitvoeren van recept {nabewerkingsRecept.ReceptNaam} op {verzoek.Relatie}.dhg met invoer {invoerContext}";
                m_Logger.Error(messageContext, e);
                return null;
            }
        }

        /// <summary>
        /// Fills a runtime copy of the recipe's input variables, executes it, and returns the
        /// geometry found in the first variable whose name matches "dhg…uit".
        /// </summary>
        private static DhGeGeometrie VoerReceptUit(NabewerkteGeometrieVerzoek verzoek, NabewerkingsRecept nabewerkingsRecept, DhGeGeometrie geometrie, FenteNia.DhReRecept recept, Dictionary<string, object> invoerWaardes, DateTime startRecept)
        {
            var runtimeRecept = recept.MaakRuntimeData() as FenteNia.DhReRuntimeRecept;

            var dhgInVariabelen = runtimeRecept.Variabelen.Cast<FenteNia.DhReVariabele>().Where(variabele => variabele.IsInvoer).ToList();

            // Matches names such as "DHG_IN", "dhg in" or "dhgIn". The match is unanchored, so the
            // pattern may appear anywhere in the name.
            var dhgInWildcardRegex = new System.Text.RegularExpressions.Regex(@"dhg[^a-z0-9]*in", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (var dhgInVariabele in dhgInVariabelen)
            {
                if (dhgInWildcardRegex.IsMatch(dhgInVariabele.Naam))
                {
                    // Each geometry input variable receives its own Copy() of the geometry.
                    dhgInVariabele.Waarde = geometrie.Copy();
                }
                else
                {
                    // Other inputs are filled by exact name. Inputs with no matching value keep
                    // whatever value the runtime recipe already has.
                    if (invoerWaardes.ContainsKey(dhgInVariabele.Naam))
                    {
                        dhgInVariabele.Waarde = invoerWaardes[dhgInVariabele.Naam];
                    }
                }
            }

            // A failed run is only logged; the output variable is still read afterwards.
            if (!recept.VoerUit(runtimeRecept))
            {
                m_Logger.Error(string.Format("Probleem bij uitvoeren recept:\n{0}\nIn gebouwdeel: {1}\nIn regel: {2}\nIn recept: {3}",
                    runtimeRecept.Resultaat.Melding, string.Join(@"\", verzoek.Gebouwdeel.GeefPad()), runtimeRecept.Resultaat.Object,
                    ((FenteNia.FenteNiaDocument)recept.Ouder).BestandsNaam));
            }

            var dhgUitWildcardRegex = new System.Text.RegularExpressions.Regex(@"dhg[^a-z0-9]*uit", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Searches all variables, not only outputs, and takes the first match.
            var dhgUitVariabele = runtimeRecept.Variabelen.Cast<FenteNia.DhReVariabele>()
                .FirstOrDefault(variabele => dhgUitWildcardRegex.IsMatch(variabele.Naam));
            // A recipe without an output variable yields null, which aborts the chain.
            if (dhgUitVariabele == null)
            {
                System.Diagnostics.Trace.WriteLine(
                    "Nabewerkingsrecept " + nabewerkingsRecept.ReceptNaam +
                    ".dhr bij deelmodel " + verzoek.Relatie +
                    " levert geen DHG-UIT variabele");
                return null;
            }
            var eindresultaat = dhgUitVariabele.Waarde as DhGeGeometrie;
            // A non-geometry output is traced, and null is still returned through eindresultaat.
            if (eindresultaat == null)
            {
                System.Diagnostics.Trace.WriteLine(
                    "Nabewerkingsrecept " + nabewerkingsRecept.ReceptNaam +
                    ".dhr bij deelmodel " + verzoek.Relatie +
                    " levert geen DHG-UIT geometrie");
            }
            var eindeRecept = DateTime.Now;
            m_Logger.Trace(string.Format("Uitvoeren nabeweringsrecept {0} op {1}.dhg kost {2} ms", nabewerkingsRecept.ReceptNaam, verzoek.Relatie, (eindeRecept - startRecept).TotalMilliseconds));


            return eindresultaat;
        }
    }
}
