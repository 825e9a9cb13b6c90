/*
 * Holds the session state for geometry work on one project: the project directory, a geometry
 * pipeline, a materialisation and a simplifier built around it, and thread-safe dictionaries of
 * woning definitions, parameter lists and wuid info. The constructor hands this manager to
 * Materialisatie and GeometriePijplijn, so they share its state. Parameter lists come from
 * ".params.txt" files in the pipeline's resolved-geometry cache directory when such a file exists,
 * which CacheAlleMateriaalsleutelsEnParameters writes; otherwise the pipeline is asked for the
 * source geometry. EmptyCache and UpdateInvalshoeken clear pipeline caches so that later requests
 * rebuild their results.
 */
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie;
using CylaZo.Geometrie.Pijplijn;
using CylaZo.Performance;

namespace CylaZo.Sessie
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using LorsaLin;

    using DhGeometrie;

    using DhDocument;

    using CylaZo.Analyse;

    public class SessieManager
    {
        public GeometriePijplijn GeometriePijplijn;
        /// <summary>
        /// Null means the list has not been read yet; SchilTypesVoorRevit fills it on first access.
        /// </summary>
        private Dictionary<string, string> mSchilTypes;
        public static string TraceFouteGeometriePad { get; set; }

        internal static int TraceFouteGeometriePadCounter { get; set; }

        public string ProjectDir { get; }

        public Materialisatie Materialisatie { get; }

        public GeometrieVersimpelaar Versimpelaar { get; }

        public Dictionary<string, string> SchilTypesVoorRevit
        {
            get
            {
                // The file is read once and kept, and EmptyCache does not reset this field, so
                // later edits to the file are not seen by this manager.
                if (mSchilTypes == null)
                {
                    string tekstLijstPad = Path.Combine(ProjectDir, "SchilTypes.txt");

                    if (File.Exists(tekstLijstPad))
                    {
                        // Lines without '=' are skipped, the key is the text before the first '=',
                        // and the rest is joined back with '='. So "Gevel=Steen=Rood" gives key
                        // "Gevel" and value "Steen=Rood". Nothing is trimmed, so "A = B" gives key
                        // "A " and value " B".
                        mSchilTypes = File.ReadAllLines(tekstLijstPad)
                                          .Where(line => line.Contains('='))
                                          .Select(line => new
                                                          {
                                                              line,
                                                              split = line.Split('=')
                                                          })
                                          .GroupBy(a => a.split[0], a => string.Join("=", a.split.Skip(1)))
                                          .ToDictionary(groep => groep.Key, groep => groep.Last()); // neem de laatste definitie, we willen overschrijven.
                    }
                    else
                    {
                        // textlijst niet aanwezig.
                        mSchilTypes = new Dictionary<string, string>();
                    }
                }

                return mSchilTypes;
            }
        }

        /// <summary>
        /// A new list is built on each access, and Distinct compares case-sensitively, unlike the
        /// dictionary keys.
        /// </summary>
        public List<string> GebruikteParameters => GeometrieParameters.Values.SelectMany(parameters => parameters).Distinct().ToList();

        public ConcurrentDictionary<string, Woning> WoningDefinities { get; } = new ConcurrentDictionary<string, Woning>();

        /// <summary>
        /// Keys compare case-insensitively with the invariant culture, so "Dak/Goot" and "dak/goot"
        /// share one entry.
        /// </summary>
        public ConcurrentDictionary<string, List<string>> GeometrieParameters { get; } = new ConcurrentDictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);
        public ConcurrentDictionary<string, WuidInfoCache> WuidInfoCache { get; } = new ConcurrentDictionary<string, WuidInfoCache>();

        public SessieManager(string projectDir, List<Invalshoek> invalshoeken, string cacheDirectoryVoorMaterialisatieSleutels = null, List<Tuple<BlokOperatieType, string, bool>> geometrieCacheConfiguratie = null)
        {
            ProjectDir = projectDir;
            Versimpelaar = new GeometrieVersimpelaar(invalshoeken);
            // Materialisatie is built before GeometriePijplijn is assigned, so during its
            // constructor this manager's GeometriePijplijn is still null.
            Materialisatie = new Materialisatie(this, cacheDirectoryVoorMaterialisatieSleutels);
            // CacheAlleMateriaalsleutelsEnParameters uses this directory to decide whether to
            // request materialisation variables a second time.
            mCacheDirectoryVoorMaterialisatieSleutels = cacheDirectoryVoorMaterialisatieSleutels;
            GeometriePijplijn = new GeometriePijplijn(this);
            
            if (geometrieCacheConfiguratie != null)
                GeometriePijplijn.ConfigureerCaches(geometrieCacheConfiguratie);
        }

        /// <summary>
        /// Zet automatische segmentatie aan, afhankelijk van de meegegeven schaal.
        /// Deze methode geeft een handle om de oude segmentatie terug te zetten.
        /// </summary>
        /// <param name="schaal">De schaal van het project.</param>
        /// <returns>De handle om de oorspronkelijke waarden terug te zetten.</returns>
        /// <remarks>
        /// Deze methode zou NIET moeten worden gebruikt door de productiecode, aangezien het
        /// de segmentatieprecisie en aantal delen wijzigt. Het is dus uitsluitend voor het maken
        /// van testgeometrieen.
        /// </remarks>
        public static Action ZetSegmentatie(int schaal)
        {
            // The old values are captured first so the returned action can restore them; the
            // settings are static and affect every session until then.
            double oudeSegmentatiePrecisie = DhGeRDFEngineConcept.SegmentatiePrecisie;
            int oudeSegmentatieDelen = DhGeRDFEngineConcept.SegmentatieDelen;

            // Any schaal below 3, including zero and negative values, gives precision 1.0; 3 to 5
            // gives 2.0; 6 and up gives 4.0. SegmentatieDelen is 360 in all three cases. For
            // example, schaal 5 gives 2.0.
            if (schaal < 3)
            {
                DhGeRDFEngineConcept.SegmentatiePrecisie = 1.0;
                DhGeRDFEngineConcept.SegmentatieDelen = 360;
            }
            else if (schaal < 6)
            {
                DhGeRDFEngineConcept.SegmentatiePrecisie = 2.0;
                DhGeRDFEngineConcept.SegmentatieDelen = 360;
            }
            else 
            {
                DhGeRDFEngineConcept.SegmentatiePrecisie = 4.0;
                DhGeRDFEngineConcept.SegmentatieDelen = 360;
            }

            // The new settings stay in force until the caller invokes this action.
            return () =>
                   {
                       DhGeRDFEngineConcept.SegmentatiePrecisie = oudeSegmentatiePrecisie;
                       DhGeRDFEngineConcept.SegmentatieDelen = oudeSegmentatieDelen;
                   };
        }

        private readonly object mLockObject = new object();

        /// <summary>
        /// Every call returns the same object, so callers that lock on it take turns on this
        /// manager's viewer.
        /// </summary>
        public object GeefViewerLock()
        {
            return mLockObject;
        }

        /// <summary>
        /// Maakt alle caches leeg
        /// </summary>
        public void EmptyCache(bool alleenFonts = false)
        {
            // The display-geometry cache is cleared in both modes; with alleenFonts set to true,
            // clearing stops after this step.
            GeometriePijplijn.ClearAfbeeldGeometrieCache();

            if (!alleenFonts)
            {
                // These calls go through type names and a static instance, so they also clear
                // state used by any other SessieManager in the process.
                DhBestandsSysteem.LeegCache();
                DhDocumentBeheer.VerwijderCache();

                GeometriePijplijn.ClearAlleCaches();
                Materialisatie.EmptyCache();
                // WoningDefinities, WuidInfoCache and the loaded shell types are not cleared here.
                GeometrieParameters.Clear();
                Materialisatie.ClearMaterialisatieSleutels();
                MaakGebouwModel.Instantie.Clear();
            }
        }

        /// <summary>
        /// Wijzig de invalshoeken die de geometrieversimpelaar toepast.
        /// </summary>
        /// <param name="invalshoeken">De invalshoeken.</param>
        public void UpdateInvalshoeken(List<Invalshoek> invalshoeken)
        {
            // De Z-geometrieen versimpelen we opnieuw, invalshoeken zijn veranderd.
            GeometriePijplijn.ClearAlleCachesBehalveDeBrongeometrie();

            // The caches are cleared before the new invalshoeken take effect.
            Versimpelaar.UpdateInvalshoeken(invalshoeken);
        }

        public void LaadBronGeometrieen(string subMap)
        {
            var codeModelMap = ProjectDir;

            // In productiecode ook de inhoud van de DHG geometrieveldefinities, zodat ze
            // eenmalig worden geladen en dan uit het cache kunnen komen.
            var geometrieMap = Path.Combine(codeModelMap, "CAD", subMap);
            // When the subMap folder does not exist, the CAD root is used instead; if CAD is also
            // missing, Directory.GetFiles throws DirectoryNotFoundException.
            if (!Directory.Exists(geometrieMap))
                geometrieMap = Path.Combine(codeModelMap, "CAD");

            // Only the top level of the folder is searched. The request still carries subMap after
            // the fallback, and the returned geometry is discarded, so the loop only matters for
            // what the pipeline keeps.
            foreach (var geoBron in Directory.GetFiles(geometrieMap, "*.dhg"))
                GeometriePijplijn.BepaalBronGeometrie(new BronGeometrieVerzoek(Path.GetFileNameWithoutExtension(geoBron), subMap, "LaadBronGeometrieen"));
        }

        /// <summary>
        /// De cache-directory die de materialisatiesleutels bevat.
        /// </summary>
        private readonly string mCacheDirectoryVoorMaterialisatieSleutels;

        /// <summary>
        /// Cachet alle materialisatiesleutels en -parameters.
        /// </summary>
        public void CacheAlleMateriaalsleutelsEnParameters()
        {
            // Default constructed SessieManager.
            if (ProjectDir == null)
                return;

            // Unlike LaadBronGeometrieen, this walks every subfolder of CAD.
            var codeModelMap = Path.Combine(ProjectDir, "CAD");

            // The trailing backslash makes MakeRelativeUri treat CAD as a folder. Without it,
            // relative paths would start with "CAD/".
            var withTrailingSlash = new Uri(codeModelMap + @"\", UriKind.Absolute);
            string CacheDirectory = GeometriePijplijn.GeefOpgelosteGeometrieCacheDirectory();
            // Parameter files are written only when the pipeline reports a cache directory that
            // already exists.
            bool schrijfParamsCacheNaarCacheDirectory = CacheDirectory != null && Directory.Exists(CacheDirectory);
            bool configKeysBijhouden = mCacheDirectoryVoorMaterialisatieSleutels != null && Directory.Exists(mCacheDirectoryVoorMaterialisatieSleutels);

            if (Directory.Exists(codeModelMap))
            {

                foreach (var dhgFile in Directory.GetFiles(codeModelMap, "*.dhg", SearchOption.AllDirectories))
                {
                    // MakeRelativeUri escapes characters such as spaces as "%20", so the path is
                    // unescaped. For example, C:\p\CAD\Dak\Goot.dhg gives "Dak/Goot.dhg", and the
                    // next line turns that into "Dak\Goot" on Windows, or "Goot" for a file
                    // directly in CAD.
                    var relativeFile = Uri.UnescapeDataString(withTrailingSlash.MakeRelativeUri(new Uri(dhgFile, UriKind.Absolute)).ToString());
                    var relatie = Path.Combine(Path.GetDirectoryName(relativeFile), Path.GetFileNameWithoutExtension(relativeFile));
                    var bronGeometrie = GeometriePijplijn.BepaalBronGeometrie(new BronGeometrieVerzoek(relatie, "", "CacheAlleMateriaalsleutelsEnParameters"));
                    // The factory returns the geometry already resolved above instead of asking
                    // the pipeline again.
                    Materialisatie.GeefMaterialisatieVariabelen(relatie, () => bronGeometrie);

                    if (schrijfParamsCacheNaarCacheDirectory)
                    {
                        // Separators are flattened, so "Dak\Goot" gives "Dak_Goot.params.txt", the
                        // same name BepaalGeometrieParameters looks for. The file is overwritten
                        // on each run and holds one parameter name per line.
                        var paramCacheBestand = Path.Combine(CacheDirectory, relatie.Replace('\\', '_').Replace('/', '_') + ".params.txt");
                        File.WriteAllLines(paramCacheBestand, 
                                           bronGeometrie.Parameters.Cast<DhGeParameter>().Select(param => param.Naam));
                    }

                    if (configKeysBijhouden)
                        Materialisatie.GeefMaterialisatieVariabelen(relatie, () => GeometriePijplijn.BepaalBronGeometrie(new BronGeometrieVerzoek(relatie, "", "CacheAlleMateriaalsleutelsEnParameters")));
                }
            }
        }

        /// <summary>
        /// Geeft de geometrieparameters.
        /// </summary>
        /// <param name="verzoek">Het verzoek om geometrie.</param>
        /// <returns>De lijst met parameters (als die bekend is), anders een lege lijst.</returns>
        public List<string> GeefGeometrieParameters(BronGeometrieVerzoek verzoek)
        {
            // This may fill GeometrieParameters from a cache file. The lookup then uses
            // verzoek.Key(this), and a missing entry gives a new empty list, never null. A found
            // list is the dictionary's own instance, so changing it changes the cache.
            BepaalGeometrieParameters(verzoek);

            List<string> parameters = null;
            GeometrieParameters.TryGetValue(verzoek.Key(this), out parameters);
            parameters = parameters ?? new List<string>();
            return parameters;
        }

        private void BepaalGeometrieParameters(BronGeometrieVerzoek verzoek)
        {
            var cacheDirectory = GeometriePijplijn.GeefOpgelosteGeometrieCacheDirectory();

            if (cacheDirectory != null)
            {
                // This is the same flattened file name that CacheAlleMateriaalsleutelsEnParameters
                // writes.
                var params_file = Path.Combine(cacheDirectory, verzoek.Relatie.Replace('\\', '_').Replace('/', '_') + ".params.txt");
                
                if (File.Exists(params_file))
                {
                    // The file keeps spaces in its name, but the dictionary key replaces them with
                    // underscores. Two threads may both read the file, but TryAdd keeps only the
                    // first list.
                    if (!GeometrieParameters.ContainsKey(verzoek.Relatie.Replace(' ', '_')))
                    {
                        var lijnen = File.ReadAllLines(params_file).ToList();
                        GeometrieParameters.TryAdd(verzoek.Relatie.Replace(' ', '_'), lijnen);
                    }

                    // An existing file ends the method even when the entry was already present, so
                    // the pipeline is not consulted.
                    return;
                }
            }

            // als cache == null of params_file bestaat niet, dan het moeizame pad.
            GeometriePijplijn.BepaalBronGeometrie(verzoek);
        }
    }
}
