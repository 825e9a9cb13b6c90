/*
 * Holds the state of one session around a single house instance and turns that house into 2D
 * drawing parts, 3D part models, option icons and rendered views. It does this by building
 * geometry requests and passing them to the geometry pipeline of the SessieManager. Assigning
 * WoningInstantie pushes the house into the Snuffelaar and the Uittrekstaat, and Sanitize repairs
 * view angles and post-processing recipes after a house is loaded. 2D results are cached per view
 * angle, geometry type and floor until UpdateWoning or EmptyCache clears them. 3D results are
 * built from WoningDeelConfiguratie records, optionally in parallel. Every building part is placed
 * through GebouwdeelTransformatie, which combines evaluated coordinates, stramien points,
 * placement markers, offsets, mirroring and the typology offset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using Common.Logging;
using CYMELIA;
using Dh3DMapper;
using BelvoRia;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using FenteNia;
using DhStramien;
using CylaZo.Analyse;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie;
using CylaZo.Geometrie.Pijplijn;
using CylaZo.Geometrie.Vervangers;
using CylaZo.Performance;
using CylaZo.WoningInstantie;
// ReSharper disable LoopCanBeConvertedToQuery

namespace CylaZo.Sessie
{
	/// <summary>
	///     Model dat de datastructuren voor één sessie, van het openen van een huis tot het importeren bevat.
	/// </summary>
    public class Sessie
	{
        /// <summary>
        /// Flag values that can be combined with |. default(WoningGeometrieOpties) is 0, which
        /// means neither flag is set.
        /// </summary>
        [Flags]
        public enum WoningGeometrieOpties
        {
            /// <summary>
            /// In BepaalWoningGeometrie2D this skips both reading the 2D cache and storing the new
            /// result in it.
            /// </summary>
            SkipCache = 1,
            
            /// <summary>
            /// When no drawing name is given, MaakDeelmodellenVanAlleBenodigdeSnedes then skips the
            /// per-section check that hides parts whose draw-order entry shows neither the section
            /// nor the elevation.
            /// </summary>
            ToonAlles = 2
        }

		/// <summary>
		/// One logger shared by all sessions. It records cache flushes, geometry errors and the
		/// trace timings of the 3D configuration steps.
		/// </summary>
		private static ILog m_Logger = LogManager.GetLogger<Sessie>();
		/// <summary>
		/// Static, so one lock serves every Sessie instance. GeefAfbeeldVolgorde takes it and then
		/// calls BepaalWoningGeometrie2D, which calls GeefAfbeeldVolgorde again on the same thread.
		/// That works because a C# lock can be re-entered by the thread that holds it.
		/// </summary>
		private static readonly object mAfbeeldVolgordeLock = new object();
		/// <summary>
		/// Backing field of WoningInstantie. Methods read either the field or the property, and
		/// both give the same object.
		/// </summary>
		private WoningInstantie.WoningInstantie mWoningInstantie;
		/// <summary>
		/// 2D cache. The key is "&lt;invalshoek&gt; (&lt;geometrieType&gt;)" with an optional "
		/// (verdieping N)" suffix, and each value holds the part models per section name (see
		/// GeefGeometrieDelenViaCache and VoegGeometrieDelenToe).
		/// </summary>
		private readonly Dictionary<string, GeometrieDelen> mGeometrieDelen2D = new Dictionary<string, GeometrieDelen>();

        /// <summary>
        /// Supplies the geometry pipeline, the simplifier, the materialisation and the caches that
        /// every request in this class relies on.
        /// </summary>
        public SessieManager SessieManager { get; }
		public GeometrieVersimpelaar Versimpelaar => SessieManager.Versimpelaar;

        /// <summary>
        /// Expression-bodied, so every read builds a new VervangComposer around a single
        /// SplitsMeubelsVervanger. It is used for split-for-selection requests, while ordinary
        /// requests use Vervanger.
        /// </summary>
        private GeometrieVervanger mSplitsVervanger => new VervangComposer(new GeometrieVervanger[] {new SplitsMeubelsVervanger()});
	   
        /// <summary>
        /// Set once in the constructor to a plain SplitsMeubelsVervanger and passed to most
        /// geometry requests.
        /// </summary>
        public GeometrieVervanger Vervanger { get; }

		public Materialisatie Materialisatie => SessieManager.Materialisatie;

		/// <summary>
		/// Both lists are fetched again from the simplifier on every read. Sanitize reads them
		/// inside its loops, so each check works on the current lists.
		/// </summary>
		public List<Invalshoek> Invalshoeken2D => SessieManager.Versimpelaar.GeefInvalshoeken(false);
		public List<Invalshoek> Invalshoeken3D => SessieManager.Versimpelaar.GeefInvalshoeken(true);

        public Snuffelaar Snuffelaar { get; }

        public Uittrekstaat Uittrekstaat { get; }

		public WuidVervanger WuidVervanger { get; } = new WuidVervanger();

		public Woning WoningDefinitie { get; set; }

		public SelectieVervanger SelectieVervanger { get; set; }

		/// <summary>
		/// The setter reads value.Definitie, so assigning null throws. It also writes into
		/// Snuffelaar and Uittrekstaat, which must already exist.
		/// </summary>
		public WoningInstantie.WoningInstantie WoningInstantie
		{
			get => mWoningInstantie;
            set
			{
				mWoningInstantie = value;
				// Keeps WoningDefinitie in step with the instance, so the stramien lookups in
				// GebouwdeelTransformatie use the same definition.
				WoningDefinitie = WoningInstantie.Definitie;
				// The Snuffelaar and the Uittrekstaat follow every house change made through this
				// property.
				Snuffelaar.Woning = WoningInstantie;
                Uittrekstaat.Woning = WoningInstantie;
            }
		}

		public List<string> GebruikteParameters => SessieManager.GebruikteParameters;

		public Dictionary<string, string> SchilTypes => SessieManager.SchilTypesVoorRevit;

        /// <summary>
        /// Verbindt bijbehorende aanzichten met naam van de snede
        /// </summary>
        private Dictionary<string, string> mBijbehorendeAanzichten = new Dictionary<string, string>
                                                                         {
                                                                             {"plattegrond", "bovenaanzicht"},
                                                                             {"snede naar rechts", "linkeraanzicht"},
                                                                             {"snede naar links", "rechteraanzicht"},
                                                                             {
                                                                                 "snede naar voor",
                                                                                 "achteraanzicht"
                                                                             },
                                                                             {
                                                                                 "snede naar achter",
                                                                                 "vooraanzicht"
                                                                             },
                                                                             {"snede naar boven", "onderaanzicht"}
                                                                         };

        /// <summary>
        /// Afbeelddefinities die binnen een sessie gedeeld worden
        /// </summary>
	    private DhGeDefinities m_AfbeeldDefinities = new DhGeDefinities();

        public bool VroegMaterialiseren { get; set; }

		/// <summary>
		/// 0 runs the 3D configuration step sequentially. A positive value sets PLINQ's degree of
		/// parallelism. A negative value uses PLINQ with its default degree of parallelism.
		/// </summary>
		public int BepaalWoningDeelConfiguraties3DMultiCore { get; set; }

        /// <summary>
        /// Order matters here: Snuffelaar and Uittrekstaat are created before WoningInstantie is
        /// assigned, because the property setter writes the house into both of them.
        /// </summary>
        public Sessie(WoningInstantie.WoningInstantie woning, SessieManager sessieManager, bool materialisatieUitstellen = true)
		{
            SessieManager = sessieManager;
            // A plain SplitsMeubelsVervanger, unlike mSplitsVervanger, which wraps one in a
            // composer.
            Vervanger = new SplitsMeubelsVervanger();

            // Both helpers start with a null house and receive the real one from the
            // WoningInstantie setter a few lines further on.
            Snuffelaar = new Snuffelaar(null, this, SessieManager);
            Uittrekstaat = new Uittrekstaat(null, this, SessieManager);
            WoningInstantie = woning;
		    // GeenCriterium accepts every wuid, so this replacer starts without any filter.
		    SelectieVervanger = new SelectieVervanger("splits vormvaste elementen", GeenCriterium);
            
            // The library start-up calls run each time a session is constructed.
            LorsaLin.DhDll.Opstarten();
            TelroRix.DhDll.Opstarten();
		}

		/// <summary>
		/// The property setter sets WoningDefinitie again and updates Snuffelaar and Uittrekstaat.
		/// The 2D cache is then cleared because its parts were built for the previous house. The
		/// SessieManager caches are left untouched, unlike in EmptyCache.
		/// </summary>
		public void UpdateWoning(WoningInstantie.WoningInstantie woningInstantie)
		{
			WoningDefinitie = woningInstantie.Definitie;
			WoningInstantie = woningInstantie;
			mGeometrieDelen2D.Clear();
		}

		/// <summary>Deze functie wordt aangeroepen nadat een woning is geladen zodat de views in het programma
		/// in staat zijn meteen iets met het object te doen</summary>
		/// <param name="woning"></param>
		public void Sanitize(WoningInstantie.WoningInstantie woning)
		{
			//Alle invalshoeknamen in de blokdefinitiebibliotheek zijn niet per definitie gelijk aan de echte invalshoeknamen
			//Sanitize zorgt ervoor dat alle blokken verwijzen naar bestaande invalshoeken, of gesorteerd uit de lijst met basisinvalshoeken
			foreach (CameraStandpunt standpunt in woning.Definitie.CameraStandpunten)
			{
				// Contains compares against the current list. When the stored angle is not in it,
				// the same name is looked up first, then the name of the generic Invalshoek. The
				// result is null when neither name matches.
				if (!Invalshoeken3D.Contains(standpunt.Invalshoek3D))
				{
					standpunt.Invalshoek3D = Invalshoeken3D.FirstOrDefault(invalshoek => standpunt.Invalshoek3D?.Naam == invalshoek.Naam) ?? Invalshoeken3D.FirstOrDefault(invalshoek => standpunt.Invalshoek?.Naam == invalshoek.Naam);
				}

				// Same repair for the 2D drawing angle, falling back from the stored drawing
				// angle's name to the name of the generic 2D angle.
				if (!Invalshoeken2D.Contains(standpunt.Invalshoek2DTekenwerk))
				{
					standpunt.Invalshoek2DTekenwerk = Invalshoeken2D.FirstOrDefault(invalshoek => standpunt.Invalshoek2DTekenwerk?.Naam == invalshoek.Naam) ?? Invalshoeken2D.FirstOrDefault(invalshoek => standpunt.Invalshoek2D?.Naam == invalshoek.Naam);
				}
			}
			// Weergaves store the angle as a name string. Camera views are checked against the 3D
			// list and all other view types against the 2D list.
			foreach (Weergave weergave in woning.Definitie.Weergaves)
			{
				if (weergave.WeergaveType == "Camera")
				{
					// A missing or unknown name ends up as the first angle of the list. First
					// throws when that list is empty, so at least one 3D angle must be loaded.
					if (weergave.Invalshoek == null || !Invalshoeken3D.Any(invalshoek => invalshoek.Naam == weergave.Invalshoek))
					{
						Invalshoek invalshoek = Invalshoeken3D.FirstOrDefault(inv => inv.Naam == weergave.Invalshoek) ?? Invalshoeken3D.First();
						weergave.Invalshoek = invalshoek.Naam;
					}
				}
				else
				{
					// Same rule for non-camera views, using the first 2D angle. At least one 2D
					// angle must exist.
					if (weergave.Invalshoek == null || !Invalshoeken2D.Any(invalshoek => invalshoek.Naam == weergave.Invalshoek))
					{
						Invalshoek invalshoek = Invalshoeken2D.FirstOrDefault(inv => inv.Naam == weergave.Invalshoek) ?? Invalshoeken2D.First();
						weergave.Invalshoek = invalshoek.Naam;
					}
				}
			}
			// Moves the single NabewerkingsRecept string into the NabewerkingsRecepten list and
			// then empties it. Because of the non-empty filter, running Sanitize again leaves
			// already moved parts alone.
			foreach (Gebouwdeel culprit in woning.Definitie.AlleGebouwdelen.Where(deel =>
																					   !string.IsNullOrEmpty(deel.NabewerkingsRecept)))
			{
				// The house being sanitised is passed as override, so its SubMap is used even when
				// it is not yet the session's current house.
				var recept = BepaalNabewerkingsRecept(culprit.NabewerkingsRecept, woning);
				if (recept == null)
				{
                    // A recipe that cannot be resolved keeps its name, with an empty ReceptInvoer,
                    // so the reference is not lost.
                    culprit.NabewerkingsRecepten.Add(new NabewerkingsRecept(culprit.NabewerkingsRecept, new ReceptInvoer()));
                    culprit.NabewerkingsRecept = "";
					continue;
				}

				// The input's variables are the names of the recipe's variables of type DhString.
				// Other value types get no input column.
				ReceptInvoer invoer = new ReceptInvoer(
					recept.Variabelen
						  .Cast<DhReVariabele>()
						  .Where(variabele => variabele.WaardeType == eItemWaardeType.DhString)
						  .ToList()
						  .Select(variabele => variabele.Naam)
					);
				// Adds one rule with an empty first argument that maps each variable to "[name]".
				// When a building brick of that name exists, name becomes its path joined with
				// backslashes and prefixed with one: a brick with path Woning, Dak gives
				// "[\Woning\Dak]". An unknown variable "Xyz" gives "[Xyz]".
				invoer.ReceptInvoerRegels.Add(new ReceptInvoerRegel(
					"",
					invoer.Variabelen
						  .ToDictionary(
							  variabele => variabele,
							  variabele =>
							  {
								  Gebouwbrok brok = woning.Definitie.GeefGebouwbrok(variabele);
								  string naam = brok == null ? variabele : "\\" + string.Join("\\", brok.GeefPad());
								  return $"[{naam}]";
							  })
					));

                culprit.NabewerkingsRecepten.Add(new NabewerkingsRecept(culprit.NabewerkingsRecept, invoer));
                culprit.NabewerkingsRecept = "";
			}
		}

		/// <summary>
		/// Leegt de 2D-geometriecache van de sessie en de caches van de sessiemanager.
		/// </summary>
		public void EmptyCache(bool alleenFonts = false)
		{
			// Also clears the SessieManager caches. With alleenFonts set, the flag is passed on to
			// the manager, while the session's own 2D cache is still cleared in full.
			m_Logger.Trace("Cache leeggooien");
			mGeometrieDelen2D.Clear();
            SessieManager.EmptyCache(alleenFonts);
		}

	    public void EmptyMateriaalCache()
	    {
	        // Only the material cache is cleared. The 2D cache and the manager's other caches
	        // stay.
	        SessieManager.Materialisatie.EmptyCache();
	    }

        #region 2D / 3D views

        public void UpdateInvalshoeken(List<Invalshoek> invalshoeken)
		{
			// The manager's lists change first. Sanitize then moves any camera standpoint or view
			// that points at an angle missing from the new lists.
			SessieManager.UpdateInvalshoeken(invalshoeken);
			Sanitize(WoningInstantie);
		}

        public void LeesInvalshoeken(string dataMap)
		{
			// Reads the angles from the given data folder and applies them through
			// UpdateInvalshoeken, so the current house is sanitised as well.
			List<Invalshoek> invalshoeken = InvalshoekStorage.LeesInvalshoeken(dataMap);
			UpdateInvalshoeken(invalshoeken);
		}

        /// <summary>
		/// Geef de geometriemarkeringen van de woning terug, gegroepeerd per markeringsnaam, gebouwdeel en spiegeling.
		/// </summary>
		public Dictionary<string, List<DhGeModelPlaatsing>> BepaalGeometrieMarkeringen()
		{
			// Parametrisation choices and typology offset are computed once and shared by every
			// part in the query below.
			var parametrisatieKeuzes = GeefParametrisatieKeuzes(mWoningInstantie);
			DhGePunt typologieOffset = mWoningInstantie.BepaalTypologieOffset();

			// For each relation entry: find the active part with that id (First throws if none
			// exists), keep parts whose active option has function Geometrie, build the part
			// transform and request the note geometry. Then take model placements with text
			// values, keep mappings whose source starts with "$" or equals "Markering", and emit
			// one copy per mesh transformation, transformed by mesh transform times part transform
			// and keyed by the lowercased mapping target.
			var plaatsingen =
				VulRelatiesIn()
				.Select(kv => new
				              {
					              kv,
					              gebouwdeel = mWoningInstantie.ActieveGebouwdelen.First(gebouwdeel => gebouwdeel.Id == kv.Key)
				              })
				.Where(a => mWoningInstantie.GeefActieveOptie(a.gebouwdeel).Functie.Naam == FunctieStatus.Geometrie)
				.Select(a => new
				             {
					             a,
					             spiegelX = mWoningInstantie.SpiegelX(a.gebouwdeel)
				             })
				.Select(a => new
				             {
					             a,
					             transformatie = GebouwdeelTransformatie(a.a.gebouwdeel, typologieOffset, false)
				             })
				.Select(a => new
				             {
					             a,
					             verzoek = new VervangenGeometrieVerzoek(mWoningInstantie, NotitieGeometriePijplijnStap.Invalshoek, a.a.a.gebouwdeel, a.a.a.kv.Value.Relatie, parametrisatieKeuzes, Vervanger, true)
				             })
				.Select(a => new
				             {
					             a,
					             koppelGeometrie = SessieManager.GeometriePijplijn.BepaalNotitieGeometrie(a.verzoek)
				             })
				.Where(a => a.koppelGeometrie != null)
				.SelectMany(a => a.koppelGeometrie.Geometrie.Model3D.OfType<DhGeModelPlaatsing>(), (a, plaatsing) => new { a, plaatsing })
				.Where(a => a.plaatsing.TekstWaardes != null)
				.SelectMany(a => a.plaatsing.TekstWaardes.Cast<DhStringMapping>(), (a, map) => new { a, map })
				.Where(a => a.map.Bron.StartsWith("$") || a.map.Bron == "Markering")
				.SelectMany(a => a.a.a.koppelGeometrie.Transformaties, (a, meshTransformatie) => new { a, meshTransformatie })
				.Select(a => new
				             {
					             vervanger = a.a.map.Doel.ToLowerInvariant(),
					             gebouwdeel = a.a.a.a.a.a.a.a.gebouwdeel,
					             spiegelX = a.a.a.a.a.a.a.spiegelX,
					             plaatsing = TransformeerElement(a.a.a.plaatsing, a.meshTransformatie * a.a.a.a.a.a.transformatie) as DhGeModelPlaatsing
				             });
			// A placement appears once for every matching mapping and every mesh transformation,
			// so one placement can occur several times in a group.
			Dictionary<string, List<DhGeModelPlaatsing>> terugVal = new Dictionary<string, List<DhGeModelPlaatsing>>();
			// The key is an anonymous object, whose ToString gives "{ vervanger = …, gebouwdeel =
			// …, spiegelX = … }". The dictionary keys therefore depend on how Gebouwdeel formats
			// itself. Parts with the same target but a different mirror value end up in separate
			// entries.
			foreach (var groep in plaatsingen.GroupBy(a => new { a.vervanger, a.gebouwdeel, a.spiegelX }).ToList())
			{
				List<DhGeModelPlaatsing> groepPlaatsingen = new List<DhGeModelPlaatsing>();
				foreach (var x in groep)
				{
					groepPlaatsingen.Add(x.plaatsing);
				}
				terugVal[groep.Key.ToString()] = groepPlaatsingen;
			}

			return terugVal;
		}

	    /// <summary>
	    /// Works on the result of Copy instead of the element itself, and attaches the copy to the
	    /// original's parent before applying the transformation.
	    /// </summary>
	    private DhGeElement TransformeerElement(DhGeElement element, DhGeTransformatie transformatie)
	    {
            var transformVar = element.Copy() as DhGeElement;
	        transformVar.Parent = element.Parent;
	        transformVar.Transformeer(transformatie);
            return transformVar;
	    }

	    /// <summary>
	    /// Uses the geometry's own parameter names together with the current house's choices and
	    /// parameter mappings, with an empty relation string.
	    /// </summary>
	    public DhGeGeometrie ParametriseerGeometrie(DhGeGeometrie geometrie)
		{
			var parametrisatieKeuzes = GeefParametrisatieKeuzes(mWoningInstantie);
			return GeometrieParametrisator.ParametriseerGeometrie(geometrie, geometrie.Parameters.Cast<DhGeParameter>().Select(parameter => parameter.Naam).ToList(), parametrisatieKeuzes, WoningInstantie.Definitie.ParameterMappings, "");
		}

		/// <summary>
		/// Convenience overload that recomputes the typology offset on each call. Callers that loop
		/// over parts compute the offset once and use the other overload.
		/// </summary>
		public DhGeTransformatie GebouwdeelTransformatie(Gebouwdeel gebouwdeel, bool negeerTypologieSpiegeling = false)
		{
			return GebouwdeelTransformatie(gebouwdeel, mWoningInstantie.BepaalTypologieOffset(), negeerTypologieSpiegeling);
		}

		/// <summary>
		/// Builds the transform in this order: local mirroring, rotation about Z, translation to
		/// position plus option offset, typology mirroring about x = spiegelX, typology offset.
		/// When the part hangs on a placement marker, the result is then multiplied by the full
		/// transform of the marker's own part, which is computed by recursion.
		/// </summary>
		public DhGeTransformatie GebouwdeelTransformatie(Gebouwdeel gebouwdeel, DhGePunt typologieOffset, bool negeerTypologieSpiegeling = false)
		{
			// Every value starts at 0, so an expression that does not evaluate or parse leaves
			// that component neutral.
			double x = 0, y = 0, z = 0, rotatie = 0, offsetX = 0, offsetY = 0, offsetZ = 0;

			DhGe2DVormvastePlaatsing plaatsingsPunt = null;
            // The part that holds the placement marker is looked up by name among the active
            // parts. It only counts when its active option produces geometry.
            Gebouwdeel plaatsingsPuntGebouwdeel = mWoningInstantie.ActieveGebouwdelen.FirstOrDefault(deel => deel.Naam == gebouwdeel.PlaatsingspuntGebouwdeel);
			if (plaatsingsPuntGebouwdeel != null && WoningInstantie.GeefActieveOptie(plaatsingsPuntGebouwdeel).Functie.Naam == FunctieStatus.Geometrie)
			{
				plaatsingsPunt = ZoekPlaatsingsPunt(gebouwdeel, plaatsingsPuntGebouwdeel);
			}

			if (plaatsingsPunt == null)
			{
				// Or maps an evaluation error to "0" and a null value to "". TryParse, which uses
				// the current culture, then gives 0 for "" or unparsable text. For example "1500"
				// gives 1500 and "abc" gives 0.
				double.TryParse(mWoningInstantie.Eval(gebouwdeel.X, gebouwdeel, WoningInstantie.GeefActieveOptie(gebouwdeel)).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out x);
				double.TryParse(mWoningInstantie.Eval(gebouwdeel.Y, gebouwdeel, WoningInstantie.GeefActieveOptie(gebouwdeel)).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out y);
				double.TryParse(mWoningInstantie.Eval(gebouwdeel.Z, gebouwdeel, WoningInstantie.GeefActieveOptie(gebouwdeel)).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out z);
				double.TryParse(mWoningInstantie.Eval(gebouwdeel.Rotatie, gebouwdeel, WoningInstantie.GeefActieveOptie(gebouwdeel)).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out rotatie);
			}

			// A stramien construction adds the location of the construction's Van point to x, y
			// and z. If the named construction is absent, the first one is used. This branch wins
			// over a placement marker, although the marker part's transform is still applied at
			// the end.
			if (gebouwdeel.HeeftStramienConstructie)
			{
				var stramienConstructie = WoningDefinitie.Stramien.Stramien.AlleConstructies.FirstOrDefault(groep => groep.Naam == gebouwdeel.StramienConstructie) ?? WoningDefinitie.Stramien.Stramien.AlleConstructies.FirstOrDefault();
				if (stramienConstructie != null)
				{
					DhGePunt stramienPunt = WoningDefinitie.Stramien.Stramien.GeefStramienPuntLokatie(stramienConstructie.Van);
					x += stramienPunt.x;
					y += stramienPunt.y;
					z += stramienPunt.z;
				}
			}
			else if (plaatsingsPunt != null)
			{
				// Column 3 of the marker's global transform is its translation, and it replaces
				// the evaluated x, y and z.
				x = plaatsingsPunt.GlobaleTransformatie.GeefVeld(0, 3);
				y = plaatsingsPunt.GlobaleTransformatie.GeefVeld(1, 3);
				z = plaatsingsPunt.GlobaleTransformatie.GeefVeld(2, 3);

				// The rotation is the angle of the transformed X axis in degrees. An X axis mapped
				// to (0, 1) gives atan2(1, 0) = 90°.
				var richting = DhGeRichting.XAs() * plaatsingsPunt.GlobaleTransformatie;
				rotatie = Math.Atan2(richting.y, richting.x) / Math.PI * 180;
			}

			// Option offsets are only read when an active option exists. Otherwise they stay 0.
			if (WoningInstantie.GeefActieveOptie(gebouwdeel) != null)
			{
				double.TryParse(mWoningInstantie.Eval(WoningInstantie.GeefActieveOptie(gebouwdeel).OffsetX, gebouwdeel, WoningInstantie.GeefActieveOptie(gebouwdeel)).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out offsetX);
				double.TryParse(mWoningInstantie.Eval(WoningInstantie.GeefActieveOptie(gebouwdeel).OffsetY, gebouwdeel, WoningInstantie.GeefActieveOptie(gebouwdeel)).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out offsetY);
				double.TryParse(mWoningInstantie.Eval(WoningInstantie.GeefActieveOptie(gebouwdeel).OffsetZ, gebouwdeel, WoningInstantie.GeefActieveOptie(gebouwdeel)).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out offsetZ);
			}

			DhGeTransformatie transformatie = new DhGeTransformatie();
		    // SpiegelXZ passes the Y axis to Spiegel and SpiegelYZ the X axis, both through the
		    // origin. This mirroring therefore acts in the part's own frame, before rotation and
		    // translation.
		    if (gebouwdeel.SpiegelXZ)
		    {
		        transformatie.Spiegel(DhGeRichting.YAs(), new DhGePunt());
            }
		    if (gebouwdeel.SpiegelYZ)
		    {
		        transformatie.Spiegel(DhGeRichting.XAs(), new DhGePunt());
		    }
		    // The rotation is stored in degrees and converted to radians for RoteerZ.
		    transformatie.RoteerZ(rotatie / 180 * Math.PI);
			transformatie.Verplaats(new DhGePunt(x + offsetX, y + offsetY, z + offsetZ));

			// Translate by −spiegelX, mirror, translate back: this reflects about the plane x =
			// spiegelX. With spiegelX 5000, a point at x = 3000 goes to −2000, then 2000, then
			// 7000. negeerTypologieSpiegeling suppresses this step.
			double? spiegelX = mWoningInstantie.SpiegelX(gebouwdeel);
			if (spiegelX != null && !negeerTypologieSpiegeling)
			{
				transformatie.Verplaats(new DhGePunt(-spiegelX.Value, 0, 0));
				transformatie.Spiegel(DhGeRichting.XAs());
				transformatie.Verplaats(new DhGePunt(spiegelX.Value, 0, 0));
			}

			// The typology offset is applied after the mirror, so it is never mirrored itself.
			transformatie.Verplaats(new DhGePunt(typologieOffset.x, typologieOffset.y, typologieOffset.z));

			if (plaatsingsPunt != null)
			{
				// Chains onto the marker part's transform. That call computes its own typology
				// offset and mirroring and passes the same negeerTypologieSpiegeling flag.
				transformatie *= GebouwdeelTransformatie(plaatsingsPuntGebouwdeel, negeerTypologieSpiegeling);
			}

			return transformatie;
		}

        /// <summary>
        ///     Haal de eerstvolgende markering uit de geometrie van het plaatsingspuntgebouwdeel die overeenkomt met de puntnaam
        ///     van het opgegeven gebouwdeel. Retourneert null wanneer de markering niet wordt gevonden
        ///     of de geometrie niet geparametriseerd kan worden.
        /// </summary>
        /// <param name="gebouwdeel"></param>
        /// <param name="plaatsingsPuntGebouwdeel"></param>
        protected virtual DhGe2DVormvastePlaatsing ZoekPlaatsingsPunt(Gebouwdeel gebouwdeel, Gebouwdeel plaatsingsPuntGebouwdeel)
		{
			// Uses the active option of the marker's part for the relation, but the path of the
			// part being placed for the source request.
			string relatie = mWoningInstantie.VulRelatieIn(WoningInstantie.GeefActieveOptie(plaatsingsPuntGebouwdeel), plaatsingsPuntGebouwdeel);
			var bronVerzoek = new BronGeometrieVerzoek(relatie, WoningInstantie.Definitie.SubMap, String.Join("\\", gebouwdeel.GeefPad()));
			DhGeGeometrie geometrie = SessieManager.GeometriePijplijn.BepaalBronGeometrie(bronVerzoek);

			List<string> geometrieParameters = SessieManager.GeefGeometrieParameters(bronVerzoek);
			var parametrisatieKeuzes = GeefParametrisatieKeuzes(WoningInstantie);
			// Parametrises a copy of the source geometry, so the instance returned by the pipeline
			// is not passed to the parametriser.
			var geparametriseerdeGeometrie = GeometrieParametrisator.ParametriseerGeometrie((geometrie.Copy() as DhGeGeometrie), geometrieParameters, parametrisatieKeuzes, WoningInstantie.Definitie.ParameterMappings, relatie);
		    if (geparametriseerdeGeometrie != null)
		    {
		        DhGe3DModel model3D = new DhGe3DModel { Parent = geparametriseerdeGeometrie };
		        // Fills the fresh model only with dependent elements the predicate accepts, namely
		        // model placements whose code is "SMARKPNT".
		        geparametriseerdeGeometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(model3D, (elem, _) => elem is DhGeModelPlaatsing && (elem as DhGeModelPlaatsing).Code == "SMARKPNT");

		        // Returns the first fixed-shape placement that has a "Markering" mapping whose
		        // target equals the part's PlaatsingspuntPuntNaam.
		        return model3D.OfType<DhGe2DVormvastePlaatsing>().FirstOrDefault(markering => (markering as DhGeModelPlaatsing).TekstWaardes != null && (markering as DhGeModelPlaatsing).TekstWaardes.Cast<DhStringMapping>().Any(map => map.Bron == "Markering" && map.Doel == gebouwdeel.PlaatsingspuntPuntNaam));
		    }

			return null;
		}

		public FenteNia.DhReRecept BepaalNabewerkingsRecept(
            string nabewerkingsRecept, WoningInstantie.WoningInstantie overrideWoning = null)
		{
            // overrideWoning lets Sanitize resolve recipes against the SubMap of a house that is
            // not yet the current one.
            var verzoek = new NabewerkingsReceptGeometrieVerzoek(nabewerkingsRecept, (overrideWoning ?? WoningInstantie).Definitie.SubMap);
            return SessieManager.GeometriePijplijn.BepaalNabewerkingsRecept(verzoek);
        }

        public GeometrieDelen BepaalWoningGeometrie2D(string invalshoek, GeometrieType geometrieType = GeometrieType.Normaal, string tekeningNaam = null, WoningGeometrieOpties woningGeometrieOpties = default(WoningGeometrieOpties), int? alleenVanVerdieping = null, DhGeTransformatie blokTransformatie = null)
		{
            // Speciaal geval: nultekeningen
			if (tekeningNaam != null && tekeningNaam.ToLowerInvariant().Contains("nultekening"))
			{
				Invalshoek invalshoekNultekening = ZoekInvalshoek(tekeningNaam);
				if (invalshoekNultekening != null)
				{
					invalshoek = invalshoekNultekening.Naam;
				}
				tekeningNaam = GeefTekeningNaamVoorNultekeningen(tekeningNaam) ?? tekeningNaam;
			}

            // Indien zaken reeds in de cache zitten, hoeven we niets meer te doen
			GeometrieDelen geometrieDelen = GeefGeometrieDelenViaCache(invalshoek, geometrieType, tekeningNaam, out string key2D, alleenVanVerdieping);
			// With SkipCache a cached result is ignored and the geometry is rebuilt.
			if (!woningGeometrieOpties.HasFlag(WoningGeometrieOpties.SkipCache) && geometrieDelen != null)
			{
				return geometrieDelen;
			}
            
            // Andere speciale gevallen
            string echteTekeningNaam = tekeningNaam;
            // Floor-plan drawings ask the pipeline for the real section "snede naar onder", while
            // tekeningNaam keeps the "plattegrond N" name that is used as the key.
            if (echteTekeningNaam != null && echteTekeningNaam.StartsWith("plattegrond"))
			{
				echteTekeningNaam = "snede naar onder";
			}

            // Verschillende dingen die we voor iedere tekening individueel nodig hebben
            var gebouwdeelRelaties = VulRelatiesIn();
			var parametrisatieKeuzes = GeefParametrisatieKeuzes(mWoningInstantie);
			DhGePunt typologieOffset = mWoningInstantie.BepaalTypologieOffset();
			var actieveGebouwdelenMetGeometrie = mWoningInstantie.ActieveGebouwdelen.Where(HeeftGeometrie).ToList();

			// An empty container that each part adds its 2D part models and definitions to.
			geometrieDelen = new GeometrieDelen(null, null, null, null);
			foreach (Gebouwdeel gebouwdeel in actieveGebouwdelenMetGeometrie)
			{
				MaakDeelmodellenVanGebouwdeel(gebouwdeel, invalshoek, geometrieType, tekeningNaam, woningGeometrieOpties, alleenVanVerdieping, gebouwdeelRelaties, typologieOffset, parametrisatieKeuzes, echteTekeningNaam, geometrieDelen, blokTransformatie);
			}

			// For a nultekening angle, the parts collected under the angle name are merged into
			// one clipped model after all parts are done.
			if (invalshoek.ToLowerInvariant().Contains("nultekening"))
			{
				MaakDeelmodellenVanNultekening(invalshoek, geometrieType, geometrieDelen, actieveGebouwdelenMetGeometrie, gebouwdeelRelaties, typologieOffset, parametrisatieKeuzes);
			}

			// Results built with SkipCache are returned without touching the cache.
			if (woningGeometrieOpties.HasFlag(WoningGeometrieOpties.SkipCache))
			{
				return geometrieDelen;
			}

			// The new parts are merged into any existing cache entry, and the merged entry is read
			// back. That read returns null when the entry has no part list under the drawing name,
			// or under the lowercased angle for a nultekening.
			VoegGeometrieDelenToe(key2D, geometrieDelen);
			string soortsnede = tekeningNaam;
			if (invalshoek.ToLowerInvariant().Contains("nultekening"))
			{
				soortsnede = invalshoek.ToLowerInvariant();
			}
			return GeefGeometrieDelenViaCache(invalshoek, geometrieType, soortsnede, out _, alleenVanVerdieping);
		}

		private void MaakDeelmodellenVanGebouwdeel(Gebouwdeel gebouwdeel, string invalshoek, GeometrieType geometrieType, string tekeningNaam, WoningGeometrieOpties woningGeometrieOpties, int? alleenVanVerdieping, Dictionary<int, Relaties> gebouwdeelRelaties, DhGePunt typologieOffset, Dictionary<string, double> parametrisatieKeuzes, string echteTekeningNaam, GeometrieDelen geometrieDelen, DhGeTransformatie blokTransformatie = null)
		{
			// A new, empty choice dictionary per part. The requests below share it.
			Dictionary<string, string> materialisatieKeuzes = new Dictionary<string, string>();
			// Parts without a filled-in relation produce nothing.
			if (!gebouwdeelRelaties.ContainsKey(gebouwdeel.Id)) { return; }
			Relaties relatie = gebouwdeelRelaties[gebouwdeel.Id];
			// The optional block transform is applied after the part's own placement.
			var transformatie3D = GebouwdeelTransformatie(gebouwdeel, typologieOffset, false) * (blokTransformatie ?? new DhGeTransformatie());

			// Runs before the floor filter, so the materialisation variables for this part's
			// post-processed geometry are requested even when the part is filtered out afterwards.
			ZorgDatMaterialisatieSleutelsOpTijdBepaaldZijn(invalshoek, gebouwdeel, relatie, parametrisatieKeuzes);
			var verdieping = GeefVerdieping(transformatie3D);
			// With alleenVanVerdieping set, only parts whose origin height falls on that floor
			// continue.
			if (alleenVanVerdieping.HasValue && alleenVanVerdieping.Value != verdieping)
			{
				return;
			}

			var geometrieverzoek = new AfbeeldGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, relatie.Relatie, parametrisatieKeuzes, Vervanger, materialisatieKeuzes, transformatie3D, geometrieType, tekeningNaam);
			// This key becomes part of every 2D part-model key made for this part.
			string geometrieKey = geometrieverzoek.Key(SessieManager);

			List<Mesh> meshes = new List<Mesh>();

			// Without a drawing name there is no draw order. With one, the draw order is read, and
			// building it may compute this drawing's 2D geometry first.
			var snedes = tekeningNaam == null ? new List<AfbeeldInformatie>() : GeefAfbeeldVolgorde(tekeningNaam, invalshoek);
			var gebouwdeelInfo = snedes.SelectMany(info => info.GeefAlleNietGroepen()).FirstOrDefault(info => info.Gebouwdeel.Id == gebouwdeel.Id);
			// Parts that are not yet in the draw order get a default entry constructed with (true,
			// false).
			if (gebouwdeelInfo == null)
			{
				gebouwdeelInfo = new AfbeeldInformatie(gebouwdeel, true, false);
			}

			// Parts whose entry shows neither the section nor the elevation are skipped.
			if (!gebouwdeelInfo.Tonen && !gebouwdeelInfo.ToonAanzicht)
			{
				return;
			}

			List<string> snedeNamen = BepaalSnedeNamen(invalshoek, geometrieType, tekeningNaam, echteTekeningNaam, meshes, gebouwdeel, relatie, parametrisatieKeuzes, materialisatieKeuzes, transformatie3D, typologieOffset, gebouwdeelInfo, geometrieverzoek);

			MaakDeelmodellenVanAlleBenodigdeSnedes(invalshoek, geometrieType, tekeningNaam, woningGeometrieOpties, snedeNamen, verdieping, gebouwdeel, typologieOffset, relatie, parametrisatieKeuzes, materialisatieKeuzes, transformatie3D, geometrieKey, geometrieDelen);
		}

		/// <summary>
		/// Merges into an existing entry: definitions are merged, and only section keys that are
		/// new are added. For a key that already exists, the cached list is kept and the new list
		/// is dropped.
		/// </summary>
		private void VoegGeometrieDelenToe(string key2D, GeometrieDelen geometrieDelen)
		{
			if (mGeometrieDelen2D.ContainsKey(key2D))
			{
				mGeometrieDelen2D[key2D].AfbeeldDefinities.Merge(geometrieDelen.AfbeeldDefinities);
				var deelModellen = mGeometrieDelen2D[key2D].Deelmodellen2D;
				foreach (var deelModel in geometrieDelen.Deelmodellen2D.Where(deelModel => !deelModellen.ContainsKey(deelModel.Key)))
				{
					deelModellen.Add(deelModel.Key, deelModel.Value);
				}
			}
			else
			{
				mGeometrieDelen2D.Add(key2D, geometrieDelen);
			}
		}

		private void MaakDeelmodellenVanNultekening(string invalshoek, GeometrieType geometrieType, GeometrieDelen geometrieDelen, List<Gebouwdeel> actieveGebouwdelenMetGeometrie, Dictionary<int, Relaties> gebouwdeelRelaties, DhGePunt typologieOffset, Dictionary<string, double> parametrisatieKeuzes)
		{
			// The container collects the definitions of all merged parts, so the single model
			// stored at the end keeps its symbol and model definitions.
			DhGeGeometrie geometrieContainer = new DhGeGeometrie();
			geometrieContainer.AfbeeldDefinities.Merge(geometrieDelen.AfbeeldDefinities);
			geometrieContainer.ModelDefinities.Merge(geometrieDelen.ModelDefinities);


			DhGeElementen samengevoegdModel = new DhGe2DModel { Parent = geometrieContainer.Snedes };
			// All part models under the lowercased angle are copied, moved by their own transform
			// and appended to one model in global coordinates.
			if (geometrieDelen.Deelmodellen2D.ContainsKey(invalshoek.ToLowerInvariant()))
			{
				foreach (var deelModel in geometrieDelen.Deelmodellen2D[invalshoek.ToLowerInvariant()])
				{
					DhGeElementen completeSnede = deelModel.Model.Copy() as DhGeElementen;
					completeSnede.Transformeer(deelModel.Transformatie);
					samengevoegdModel.AddRange(completeSnede);
				}
			}

			DhGeElementen plaatsingen = new DhGe2DModel { Parent = geometrieContainer.Snedes };
			foreach (Gebouwdeel gebouwdeel in actieveGebouwdelenMetGeometrie)
			{
				// Unlike MaakDeelmodellenVanGebouwdeel, this uses the indexer, so every visible
				// geometry part must have a relation entry or a KeyNotFoundException is thrown.
				Relaties relatie = gebouwdeelRelaties[gebouwdeel.Id];
				var transformatie = GebouwdeelTransformatie(gebouwdeel, typologieOffset, false);
				var nabewerkingsGeometrieVerzoek = new NabewerkteGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, relatie.Relatie, parametrisatieKeuzes, false);

				var geometrie = SessieManager.GeometriePijplijn.BepaalNabewerkteGeometrie(nabewerkingsGeometrieVerzoek);
				geometrieContainer.ModelDefinities.Merge(geometrie.ModelDefinities);
				foreach (var snede in geometrie.Snedes)
				{
					DhGe2DModel snedePlaatsing = snede.Copy() as DhGe2DModel;
					snedePlaatsing.Parent = snede.Parent;
					snedePlaatsing.Transformeer(transformatie);
					// Collects the "SVIEW-T4" placements whose text mapping targets this angle
					// (ignoring case) from every section of every part, in global coordinates.
					snedePlaatsing.PlaatsAfhankelijkeElementenPartieel(plaatsingen, (elem, _) =>
						 elem is DhGeModelPlaatsing
						&& (elem as DhGeModelPlaatsing).Code == "SVIEW-T4"
						&& (elem as DhGeModelPlaatsing).TekstWaardes != null
						&& (elem as DhGeModelPlaatsing).TekstWaardes.Cast<DhStringMapping>().Any(mapping => mapping.Doel.Equals(invalshoek, StringComparison.InvariantCultureIgnoreCase)));
				}
			}

			switch (geometrieType)
			{
				case GeometrieType.Normaal:
					// For Normaal, the merged model is clipped only when exactly one planar
					// placement was found. Its surface is moved to global coordinates and used as
					// the cutting surface. With no placement or several, the model stays
					// unclipped.
					if (plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().Count() == 1)
					{
						var snijvlak = (plaatsingen.First() as DhGe2DVlakvormigePlaatsing).Oppervlak.Copy() as DhGeOppervlak;
						snijvlak.Transformeer((plaatsingen.First() as DhGe2DVlakvormigePlaatsing).NaarGlobaal);
						MaakNulTekening(samengevoegdModel as DhGe2DModel, snijvlak);
					}
					break;
				// For Vervangen, the placements themselves are appended instead of clipping. Other
				// geometry types get neither.
				case GeometrieType.Vervangen:
					samengevoegdModel.AddRange(plaatsingen);
					break;
			}
            
			// Replaces the list under the angle with one part model: part id 0, empty part name,
			// identity transform, not an elevation.
			geometrieDelen.Deelmodellen2D[invalshoek.ToLowerInvariant()] = new[] { new Deelmodel2D(invalshoek.ToLowerInvariant(), 0, "", new DhGeTransformatie(), samengevoegdModel, false) }.ToList();
		}

		private void MaakDeelmodellenVanAlleBenodigdeSnedes(string invalshoek, GeometrieType geometrieType, string tekeningNaam, WoningGeometrieOpties woningGeometrieOpties, List<string> snedeNamen, int verdieping, Gebouwdeel gebouwdeel, DhGePunt typologieOffset, Relaties relatie, Dictionary<string, double> parametrisatieKeuzes, Dictionary<string, string> materialisatieKeuzes, DhGeTransformatie transformatie3D, string deelmodelKey, GeometrieDelen geometrieDelen)
		{
			// Each section name produces part models for every mesh of the part that contains a
			// section with that name.
			foreach (string naam in snedeNamen)
			{
				string snedeNaam = naam;
				string plattegrond = "";
				// Sections looking down map to the floor-plan name of the part's floor. A part on
				// floor 2 gets "plattegrond 2".
				if (snedeNaam.Contains("naar onder"))
				{
					plattegrond = "plattegrond " + verdieping;
				}
				else if (snedeNaam.StartsWith("plattegrond"))
				{
					plattegrond = snedeNaam;
				}

				// Without a drawing name, the floor-plan name (when there is one) is the key.
				// Unless ToonAlles is set, a part hidden in that drawing's order is skipped.
				if (tekeningNaam == null)
				{
					snedeNaam = plattegrond == "" ? naam : plattegrond;
					if (!woningGeometrieOpties.HasFlag(WoningGeometrieOpties.ToonAlles))
					{
						var snedeInformatie = GeefAfbeeldVolgorde(snedeNaam, invalshoek).SelectMany(info => info.GeefAlleNietGroepen()).FirstOrDefault(info => info.Gebouwdeel.Naam == gebouwdeel.Naam);
						if (snedeInformatie != null && !(snedeInformatie.Tonen || snedeInformatie.ToonAanzicht))
						{
							continue;
						}
					}
				}
				else
				{
					// For a floor-plan drawing, sections of other floors are skipped. Drawing
					// "plattegrond 1" drops a part whose "naar onder" section became "plattegrond
					// 2", but "bovenaanzicht" is always kept.
					if (tekeningNaam.StartsWith("plattegrond") && plattegrond != tekeningNaam && naam != "bovenaanzicht")
					{
						continue;
					}
				}

				var snedeStringNaam = naam;
				// For named sections, except details and numbered floor plans, the section plane
				// is taken into the part's local orientation. The inverse transform with its
				// translation removed keeps only rotation and mirroring. A suffix after the
				// generic name is kept and appended again.
				var snede = DhGe2DModel.SnedeNaarBasisVlak(DhGe2DModel.StringNaarSnede(naam));
				if (!naam.StartsWith("detail"))
				{
					if (!naam.StartsWith("plattegrond") || naam == "plattegrond")
					{
						if (snede != null)
						{
							string generiekePlattegrondNaam = DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snede));
							string waterpasString = "";
							if (naam != generiekePlattegrondNaam && naam.StartsWith(generiekePlattegrondNaam))
							{
								waterpasString = naam.Replace(generiekePlattegrondNaam, "");
							}

							double parameterU = 0, parameterV = 0;
							var t = GebouwdeelTransformatie(gebouwdeel, typologieOffset, false).Inverteer();
							t.Verplaats(-t.GeefKolommen()[3]);
							snede.Transformeer(t, ref parameterU, ref parameterV);
							snedeStringNaam = DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snede)) + waterpasString;
						}
					}
				}

				var geometrieverzoek = new AfbeeldGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, relatie.Relatie, parametrisatieKeuzes, Vervanger, materialisatieKeuzes, transformatie3D, geometrieType, snedeStringNaam);
				// The pipeline is asked for the part's own (local) section name, because that is
				// how the part's source geometry names its sections.
				var meshes = SessieManager.GeometriePijplijn.BepaalAfbeeldGeometrie(geometrieverzoek);
				if (meshes.Any())
				{
					// Works on copies of the returned meshes, because the names and transforms
					// below are changed.
					foreach (Mesh mesh in meshes.Select(mesh => mesh.Copy()).ToList())
					{
						// Renames the copy's sections to their global orientation, so the lookup
						// by the requested name on the next line can find them.
						PasSnedeNamenAan(gebouwdeel, typologieOffset, mesh, naam);

						var gezochteSnede = ZoekSnede(mesh, naam);
						if (gezochteSnede != null && gezochteSnede.Any())
						{
							// Detail sections only get the part's translation. Rotation and
							// mirroring are not applied.
							if (naam.Contains("detail"))
							{
								var alleenVerplaatsen = new DhGeTransformatie(transformatie3D.GeefKolommen()[3]);
								mesh.Transformaties = mesh.Transformaties.Select(transformatie => transformatie * alleenVerplaatsen).ToList();
							}
							else if (Regex.IsMatch(naam, "snede naar (rechts|links|voor|achter)") || Regex.IsMatch(naam, "(voor|achter)aanzicht"))
							{
								var alleenSpiegelenEnVerplaatsen = new DhGeTransformatie();
								if (transformatie3D.IsSpiegeling())
								{
									if (naam.Contains("voor") || naam.Contains("achter"))
									{
										alleenSpiegelenEnVerplaatsen.SchaalX(-1);
									}
									else
									{
										alleenSpiegelenEnVerplaatsen.SchaalY(-1);
									}
								}
								alleenSpiegelenEnVerplaatsen.Verplaats(transformatie3D.GeefKolommen()[3]);
								mesh.Transformaties = mesh.Transformaties.Select(transformatie => transformatie * alleenSpiegelenEnVerplaatsen).ToList();
							}
							else
							{
								// All other sections, such as plans and top views, take the full
								// part transform.
								mesh.Transformaties = mesh.Transformaties.Select(transformatie => transformatie * transformatie3D).ToList();
							}

							// Decided from the section's name before it is renamed two lines
							// further on.
							bool isAanzicht = gezochteSnede.SnedeNaam.Contains("aanzicht");
							// One part model per mesh transformation. The key joins the mesh key,
							// the request key and the transform's BoomViewerInfo.
							var deelmodel = mesh.Transformaties.Select(transformatie => new Deelmodel2D(mesh.Key + "|" + deelmodelKey + " transformatie: " + transformatie3D.BoomViewerInfo, gebouwdeel.Id, gebouwdeel.Naam, transformatie, gezochteSnede, isAanzicht)).ToList();

							// Renames the copied section to the drawing name, or to the computed
							// section name when no drawing is given.
							gezochteSnede.SnedeNaam = tekeningNaam ?? snedeNaam;

							var snedes = GeefAfbeeldVolgorde(gezochteSnede.SnedeNaam, invalshoek);
							// The draw order as a list of part names. IndexOf gives −1 for names
							// not in it.
							var volgorde = snedes.SelectMany(info => info.GeefAlleNietGroepen()).Select(info => info.Gebouwdeel.Naam)
								.ToList();
							geometrieDelen.AfbeeldDefinities.Merge(mesh.Geometrie.AfbeeldDefinities);
							geometrieDelen.ModelDefinities.Merge(mesh.Geometrie.ModelDefinities);

							var key = gezochteSnede.SnedeNaam;
							// Nultekening parts are all stored under the lowercased angle, so
							// MaakDeelmodellenVanNultekening can find them.
							if (invalshoek.ToLowerInvariant().Contains("nultekening"))
							{
								key = invalshoek.ToLowerInvariant();
							}
							if (geometrieDelen.Deelmodellen2D.ContainsKey(key))
							{
								// TakeWhile counts the leading entries to step past. Elevations
								// stay in front: a new elevation goes before the first elevation
								// whose draw-order index is at least its own. A new section goes
								// after all elevations and after the sections whose index is not
								// greater than its own. Existing [E a, S b, S c] with indices b=1,
								// c=2 and a new section at index 1 gives count 2, so it lands
								// between b and c.
								int index = geometrieDelen.Deelmodellen2D[key]
														  .TakeWhile(deelModel =>
														  {
															  if (isAanzicht || !deelModel.IsAanzicht)
															  {
																  if (!isAanzicht || !deelModel.IsAanzicht ||
																	  volgorde.IndexOf(deelModel.GebouwdeelNaam) >=
																	  volgorde.IndexOf(gebouwdeel.Naam))
																  {
																	  return (!isAanzicht &&
																			  volgorde.IndexOf(deelModel.GebouwdeelNaam) <=
																			  volgorde.IndexOf(gebouwdeel.Naam));
																  }
															  }
															  return true;
														  })
														  .Count();
								// All part models of this mesh are inserted together at that
								// index, in their own order.
								geometrieDelen.Deelmodellen2D[key].InsertRange(index, deelmodel);
							}
							else
							{
								geometrieDelen.Deelmodellen2D.Add(key, deelmodel);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts each section name of the mesh from local to global orientation (translation
		/// removed), keeps any suffix and sets SnedeVlak to match. The skip for details and
		/// numbered floor plans is decided by the requested name, not by the section's own name.
		/// </summary>
		private void PasSnedeNamenAan(Gebouwdeel gebouwdeel, DhGePunt typologieOffset, CylaZo.Geometrie.Mesh mesh, string snedeNaam)
		{
			foreach (DhGe2DModel snede in mesh.Geometrie.Snedes)
			{
				var snedeVlak = DhGe2DModel.SnedeNaarBasisVlak(DhGe2DModel.StringNaarSnede(snede.SnedeNaam));
				if (!snedeNaam.StartsWith("detail"))
				{
					if (!snedeNaam.StartsWith("plattegrond") || snedeNaam == "plattegrond")
					{
						if (snedeVlak != null)
						{
							string generiekePlattegrondNaam = DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snedeVlak));
							string waterpasString = "";
							if (snede.SnedeNaam != generiekePlattegrondNaam && snede.SnedeNaam.StartsWith(generiekePlattegrondNaam))
							{
								waterpasString = snede.SnedeNaam.Replace(generiekePlattegrondNaam, "");
							}

							double parameterU = 0, parameterV = 0;
							var t = GebouwdeelTransformatie(gebouwdeel, typologieOffset, false);
							t.Verplaats(-t.GeefKolommen()[3]);
							snedeVlak.Transformeer(t, ref parameterU, ref parameterV);
							string nieuweNaam = DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snedeVlak)) + waterpasString;
							snede.SnedeNaam = nieuweNaam;
							snede.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(DhGe2DModel.StringNaarSnede(nieuweNaam));
						}
					}
				}
			}
		}

		private List<string> BepaalSnedeNamen(string invalshoek, GeometrieType geometrieType, string tekeningNaam, string echteTekeningNaam, List<Mesh> meshes, Gebouwdeel gebouwdeel, Relaties relatie, Dictionary<string, double> parametrisatieKeuzes, Dictionary<string, string> materialisatieKeuzes, DhGeTransformatie transformatie3D, DhGePunt typologieOffset, AfbeeldInformatie gebouwdeelInfo, AfbeeldGeometrieVerzoek afbeeldGeometrieVerzoek)
		{
			List<string> snedeNamen = new List<string>();
			if (echteTekeningNaam == null)
			{
				// Without a drawing, every mesh of the part is fetched, and each section name,
				// turned to global orientation, is added once.
				meshes = GeefAfbeeldGeometrieZonderTekening(invalshoek, geometrieType, gebouwdeel, relatie, parametrisatieKeuzes, materialisatieKeuzes, transformatie3D, meshes);
				var toeTeVoegenSnedeNamen = meshes
				   .Where(mesh => mesh.Geometrie != null)
				   .SelectMany(mesh => mesh.Geometrie.Snedes, (mesh, snede) => BepaalToeTeVoegenSnedeNamen(snede, gebouwdeel, typologieOffset))
				   .Distinct()
				   .ToList();
				// Reassigning the meshes parameter above does not change the caller's list.
				snedeNamen.AddRange(toeTeVoegenSnedeNamen);
			}
			else if (tekeningNaam.StartsWith("plattegrond"))
			{
				if (gebouwdeelInfo.Tonen)
				{
					meshes = SessieManager.GeometriePijplijn.BepaalAfbeeldGeometrie(afbeeldGeometrieVerzoek);
					if (meshes.Any(mesh => mesh.Geometrie != null && mesh.Geometrie.Snedes.Any()))
					{
						snedeNamen.Add(tekeningNaam);
					}
					else
					{
						snedeNamen.Add(echteTekeningNaam);
					}
				}
				if (gebouwdeelInfo.ToonAanzicht)
				{
					snedeNamen.Add("bovenaanzicht");
					snedeNamen.Add(tekeningNaam);
				}
			}
			else if (echteTekeningNaam.ToLowerInvariant().Contains("detail"))
			{
				if (gebouwdeelInfo.Tonen)
				{
					snedeNamen.Add(tekeningNaam);
				}
			}
			else
			{
				if (gebouwdeelInfo.Tonen)
				{
					snedeNamen.Add(echteTekeningNaam);
				}
				if (gebouwdeelInfo.ToonAanzicht && mBijbehorendeAanzichten.ContainsKey(tekeningNaam))
				{
					var bijbehorendAanzicht = mBijbehorendeAanzichten[tekeningNaam];
					snedeNamen.Add(bijbehorendAanzicht);
				}
			}
			return snedeNamen;
		}

		/// <summary>
		/// Any pipeline failure is logged with the part name and relation, and the list passed in
		/// is returned unchanged. The only caller passes an empty list.
		/// </summary>
		private List<Mesh> GeefAfbeeldGeometrieZonderTekening(string invalshoek, GeometrieType geometrieType, Gebouwdeel gebouwdeel, Relaties relatie, Dictionary<string, double> parametrisatieKeuzes, Dictionary<string, string> materialisatieKeuzes, DhGeTransformatie transformatie3D, List<Mesh> meshes)
		{
			try
			{
				var geometrieverzoek = new AfbeeldGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, relatie.Relatie, parametrisatieKeuzes, Vervanger, materialisatieKeuzes, transformatie3D, geometrieType, null);
				meshes = SessieManager.GeometriePijplijn.BepaalAfbeeldGeometrie(geometrieverzoek);
			}
			catch (Exception exc)
			{
				m_Logger.ErrorFormat("Probleem bij bepalen geometrie van gebouwdeel '{0}' ({1}.dhg):\r\n{2}", gebouwdeel.Naam, relatie.Relatie, exc.Message);
			}
			
			return meshes;
		}

		private int GeefVerdieping(DhGeTransformatie transformatie3D)
		{
			// Field (2, 3) is the Z translation of the part transform. The house's floor
			// definitions turn that height into a floor number.
			double z = transformatie3D.GeefVeld(2, 3);
			return mWoningInstantie.Definitie.BouwlaagDefinities.BepaalBouwlaag(z, WoningInstantie);
		}

		private void ZorgDatMaterialisatieSleutelsOpTijdBepaaldZijn(string invalshoek, Gebouwdeel gebouwdeel, Relaties relatie, Dictionary<string, double> parametrisatieKeuzes)
		{
			var nabewerkingsGeometrieVerzoek = new NabewerkteGeometrieVerzoek(WoningInstantie, invalshoek, gebouwdeel, relatie.Relatie, parametrisatieKeuzes, false);
			// Materialisation variables are stored under the post-processed geometry key. The
			// source geometry is passed as a delegate for Materialisatie to call when it needs it.
			string geometrieKey = nabewerkingsGeometrieVerzoek.Key(SessieManager);
			string key = geometrieKey;
			Materialisatie.GeefMaterialisatieVariabelen(key, () => SessieManager.GeometriePijplijn.BepaalBronGeometrie(nabewerkingsGeometrieVerzoek.MaakBronGeometrieVerzoek()));
		}

		private static string GeefTekeningNaamVoorNultekeningen(string tekeningNaam)
		{
			// Lowercased first, so any case matches. Group 1 is "bg" or a digit followed by "vd",
			// and a space with a rest must follow. "nultekening 2vd west" gives "plattegrond 2". A
			// bare "nultekening bg" without a trailing space does not match.
			Match match = Regex.Match(tekeningNaam.ToLowerInvariant(), @"nultekening (bg|\dvd) (.*)");
			if (match.Success)
			{
				if (match.Groups[1].Value == "bg")
				{
					tekeningNaam = "plattegrond 0";
				}
				else
				{
					tekeningNaam = "plattegrond " + match.Groups[1].Value.Substring(0, 1);
				}
			}
			return tekeningNaam;
		}

		private Invalshoek ZoekInvalshoek(string tekeningNaam)
		{
			// Compares with the definition name of each 2D angle, ignoring case. Returns null when
			// none matches.
			return Invalshoeken2D.FirstOrDefault(i => i.Definitie.Naam.Equals(tekeningNaam, StringComparison.InvariantCultureIgnoreCase));
		}

		private static DhGe2DModel ZoekSnede(CylaZo.Geometrie.Mesh mesh, string snedeNaam)
		{
			// Case-insensitive match on the section name. Returns null when the mesh has no such
			// section.
			return mesh.Geometrie.Snedes.FirstOrDefault(s => s.SnedeNaam.Equals(snedeNaam, StringComparison.InvariantCultureIgnoreCase));
		}

		private bool HeeftGeometrie(Gebouwdeel gebouwdeel)
		{
			// A part counts when it has an active option whose function is Geometrie and it is
			// visible.
			return WoningInstantie.GeefActieveOptie(gebouwdeel) != null && WoningInstantie.GeefActieveOptie(gebouwdeel).Functie.Naam == FunctieStatus.Geometrie && gebouwdeel.Zichtbaar;
		}

		public GeometrieDelen BepaalWoningGeometrie3D(string invalshoek, GeometrieType geometrieType = GeometrieType.Normaal, double doorsnijHoogte = 0.0, SnijRichting doorsnijRichting = null, DhGeTransformatie woningTransformatie = null)
		{
			// Geometry is split only for GesplitstVoorSelectie. The other parameters go straight
			// to the configuration step.
			WoningConfiguratie woningDeelConfiguraties = BepaalWoningDeelConfiguraties3D(invalshoek, geometrieType == GeometrieType.GesplitstVoorSelectie, doorsnijHoogte, doorsnijRichting, geometrieType, woningTransformatie);
			DhGeDefinities alleenDeAfbeelddefinities = new DhGeDefinities();
		    DhGeModelDefinities alleDeModeldefinities = new DhGeModelDefinities();

			var deelmodellen = new List<Deelmodel3D>();
			foreach (WoningDeelConfiguratie deelconfiguratie in woningDeelConfiguraties.Delen)
			{
                // Each configuration gives at most one part model. Its symbol definitions are
                // merged into alleenDeAfbeelddefinities along the way.
                Deelmodel3D deelmodel = BepaalDeelConfiguratieDeelmodel3D(deelconfiguratie, alleenDeAfbeelddefinities, geometrieType);
				if (deelmodel != null)
				{
					foreach (var transformatie in deelconfiguratie.Transformaties)
					{
						// Each configuration transform is multiplied by the optional house
						// transform. One 3D part model is added per transform.
						var gebouwdeeltransformatie = transformatie * (woningTransformatie ?? new DhGeTransformatie());
						DhGe3DModel model3D = deelmodel.Model;
						var key = deelmodel.Key;
						// For selection, each placement gets its own model copy and KoppelId. The
						// GUID is made of 4 bytes of the key's hash, 4 bytes of the transform
						// info's hash and 8 zero bytes, which are the 16 bytes the Guid
						// constructor needs.
						if (geometrieType == GeometrieType.GesplitstVoorSelectie)
						{
                            key = key + " gesplitst voor selectie";
                            model3D = deelmodel.Model.Copy() as DhGe3DModel;
							model3D.Parent = deelmodel.Model.Parent;
							
							// Eerste 32 bits: key
							// Tweede 32 bits: transformatie
							// Derde 32 bits: spiegeling
							// Vierde 32 bits: nog niet in gebruik
							byte[] byteKey = BitConverter.GetBytes(key.GetHashCode());
							byte[] byteTransformatie = BitConverter.GetBytes(gebouwdeeltransformatie.BoomViewerInfo.GetHashCode());
							byte[] byteOpgevuld = new byte[8];
							byte[] byteArray = byteKey.Concat(byteTransformatie).Concat(byteOpgevuld).ToArray();
							DhGeObjectId id = new DhGeObjectId(new Guid(byteArray));
							foreach (var element in model3D)
							{
								element.KoppelId = id;
							}
						}

						deelmodellen.Add(new Deelmodel3D(key, deelmodel.GebouwdeelId, deelmodel.GebouwdeelNaam, model3D, gebouwdeeltransformatie, deelmodel.Snijrichting, deelmodel.Snijhoogte, deelmodel.Selecteerbaar));
					}

					// Model definitions are gathered by Code. The first definition with a given
					// code is kept and later ones are skipped.
					foreach (var deelmodelDefinitie in ((DhGeGeometrie)deelmodel.Model.Parent).ModelDefinities)
					{
						if (alleDeModeldefinities[deelmodelDefinitie.Code] == null)
						{
							alleDeModeldefinities.Add(deelmodelDefinitie);
						}
					}
				}
			}

		    return new GeometrieDelen(deelmodellen, null, alleenDeAfbeelddefinities, alleDeModeldefinities);
		}

		public Deelmodel3D BepaalDeelConfiguratieDeelmodel3D(WoningDeelConfiguratie deelconfiguratie, DhGeDefinities afbeelddefinities, GeometrieType geometrieType = GeometrieType.Normaal)
		{
			// KoppelId per mesh is a GUID derived from the mesh key, so every element of one mesh
			// shares an id. A mesh without geometry iterates an empty model.
			List<Mesh> meshes = BepaalDeelConfiguratieDeelmodel3DMeshes(deelconfiguratie, geometrieType);

			foreach (Mesh meshMetKoppelId in meshes)
			{
				DhGeObjectId koppelId = new DhGeObjectId(StringToGUID(meshMetKoppelId.Key));
				foreach (DhGeElement element in meshMetKoppelId.Geometrie?.Model3D ?? new DhGe3DModel())
				{
					element.KoppelId = koppelId;
				}
			}

			// The mesh is chosen by the replacement key, or by the recoloured key for Uittrekstaat
			// and Export. The result is null when no mesh matches or its model is empty.
			String sleutel = deelconfiguratie.VervangingsSleutel;
            if (geometrieType == GeometrieType.Uittrekstaat || geometrieType == GeometrieType.Export)
			{
				sleutel = deelconfiguratie.HerkleurdSleutel;
			}

			var mesh = meshes.FirstOrDefault(m => m.Key == sleutel);
			DhGeGeometrie geometrie = mesh?.Geometrie;
			if (geometrie != null && geometrie.Model3D.Any())
			{
				// A cut adds "_<SnijAs>=<hoogte>" to the key, so a cut part model never shares a
				// key with the uncut one.
				var key = deelconfiguratie.DoorsnijHoogte > 0 ? "_" + deelconfiguratie.DoorsnijRichting.SnijAs + "=" + deelconfiguratie.DoorsnijHoogte : "";
				var deelmodelKey = deelconfiguratie.MaakConfigKey();
				afbeelddefinities.Merge(geometrie.AfbeeldDefinities);
				return new Deelmodel3D(deelmodelKey + "_" + deelconfiguratie.MaterialisatieSleutel + key, deelconfiguratie.GebouwdeelId, deelconfiguratie.GebouwdeelNaam, geometrie.Model3D, deelconfiguratie.GebouwdeelTransformatie, deelconfiguratie.DoorsnijRichting, deelconfiguratie.DoorsnijHoogte, mesh.Selecteerbaar);
			}

			return null;
		}

		/// <summary>
		/// Converts a string to a GUID
		/// </summary>
		/// <param name="value">string to convert</param>
		/// <returns>
		/// Returns a GUID derived from the hash of the string.
		/// </returns>
		private static Guid StringToGUID(string value)
		{
			System.Security.Cryptography.MD5CryptoServiceProvider md5CSP = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] dataMD5 = md5CSP.ComputeHash(Encoding.Default.GetBytes(value));

			return new Guid(dataMD5);
		}

		private List<Mesh> BepaalDeelConfiguratieDeelmodel3DMeshes(WoningDeelConfiguratie deelconfiguratie, GeometrieType geometrieType)
		{
			// Dispatches on geometry type. Any other value, including Vervangen, reaches the
			// exception at the end.
			if (geometrieType == GeometrieType.Normaal || geometrieType == GeometrieType.Uittrekstaat )
			{
				return BepaalDeelConfiguratieDeelmodel3DNormaal(deelconfiguratie, geometrieType);
			}
			if (geometrieType == GeometrieType.GesplitstVoorSelectie)
			{
				return BepaalDeelConfiguratieDeelmodel3DGesplitst(deelconfiguratie);
			}
			if (geometrieType == GeometrieType.Opgelost)
			{
				return BepaalDeelConfiguratieDeelmodel3DOpgelost(deelconfiguratie);
			}
			if (geometrieType == GeometrieType.Export)
			{
				return BepaalDeelConfiguratieDeelmodel3DExport(deelconfiguratie);
			}
			if (geometrieType == GeometrieType.Snuffel)
			{
				return BepaalDeelConfiguratieDeelmodel3DSnuffel(deelconfiguratie);
			}

			throw new NotImplementedException("Dit tupe geometrietype wordt nog niet ondersteund");
		}

        private List<Mesh> BepaalDeelConfiguratieDeelmodel3DSnuffel(WoningDeelConfiguratie deelconfiguratie)
        {
            var meshes = new List<Mesh>();
            // Snuffel returns one BPT mesh for the part.
            var verzoek = new BPTGeometrieVerzoek(mWoningInstantie, deelconfiguratie.Gebouwdeel, deelconfiguratie.Relatie, Invalshoeken3D, deelconfiguratie.ParametrisatieKeuzes);
            meshes.Add(SessieManager.GeometriePijplijn.BepaalBPTGeometrie(verzoek));

            return meshes;
        }

        private List<Mesh> BepaalDeelConfiguratieDeelmodel3DExport(WoningDeelConfiguratie deelconfiguratie)
		{
			// Export wraps the post-processed geometry in a single mesh keyed by the
			// post-processing request.
			var verzoek = new NabewerkteGeometrieVerzoek(mWoningInstantie, deelconfiguratie.Invalshoek, deelconfiguratie.Gebouwdeel, deelconfiguratie.Relatie, deelconfiguratie.ParametrisatieKeuzes, false);
			string veranderdeKey = verzoek.Key(SessieManager);
			var meshes = new List<Mesh>();
			var geometrie = SessieManager.GeometriePijplijn.BepaalNabewerkteGeometrie(verzoek);
			meshes.Add(new Mesh(veranderdeKey, geometrie, true, false, null));
			return meshes;
		}

		private List<Mesh> BepaalDeelConfiguratieDeelmodel3DOpgelost(WoningDeelConfiguratie deelconfiguratie)
		{
			// Returns the resolved geometry from the replacement request built with Vervanger.
			var verzoek = new VervangenGeometrieVerzoek(mWoningInstantie, deelconfiguratie.Invalshoek, deelconfiguratie.Gebouwdeel, deelconfiguratie.Relatie, deelconfiguratie.ParametrisatieKeuzes, Vervanger, false);
			return SessieManager.GeometriePijplijn.BepaalOpgelosteGeometrie(verzoek);
		}

		private List<Mesh> BepaalDeelConfiguratieDeelmodel3DGesplitst(WoningDeelConfiguratie deelconfiguratie)
		{
			// A cut height uses cut geometry. Otherwise the display geometry is built with
			// mSplitsVervanger and an empty section name.
			if (Math.Abs(deelconfiguratie.DoorsnijHoogte) > 0)
			{
				var verzoek = new AfgesnedenGeometrieVerzoek(mWoningInstantie, deelconfiguratie.Invalshoek, deelconfiguratie.Gebouwdeel, deelconfiguratie.Relatie, deelconfiguratie.ParametrisatieKeuzes, Vervanger, new Dictionary<string, string>(), deelconfiguratie.SplitsGeometrie, deelconfiguratie.GebouwdeelTransformatie, deelconfiguratie.WoningTransformatie, deelconfiguratie.DoorsnijHoogte, deelconfiguratie.DoorsnijRichting);
				return SessieManager.GeometriePijplijn.BepaalAfgesnedenGeometrie(verzoek);
			}
			var geometrieverzoek = new AfbeeldGeometrieVerzoek(mWoningInstantie, deelconfiguratie.Invalshoek, deelconfiguratie.Gebouwdeel, deelconfiguratie.Relatie, deelconfiguratie.ParametrisatieKeuzes, mSplitsVervanger, new Dictionary<string, string>(), deelconfiguratie.GebouwdeelTransformatie, GeometrieType.GesplitstVoorSelectie, "");
			return SessieManager.GeometriePijplijn.BepaalAfbeeldGeometrie(geometrieverzoek);
		}

		private List<Mesh> BepaalDeelConfiguratieDeelmodel3DNormaal(WoningDeelConfiguratie deelconfiguratie, GeometrieType geometrieType)
		{
			// Same split between cut and display geometry as above, but always with Vervanger and
			// the requested geometry type.
			if (Math.Abs(deelconfiguratie.DoorsnijHoogte) > 0)
			{
				var verzoek = new AfgesnedenGeometrieVerzoek(mWoningInstantie, deelconfiguratie.Invalshoek, deelconfiguratie.Gebouwdeel, deelconfiguratie.Relatie, deelconfiguratie.ParametrisatieKeuzes, Vervanger, new Dictionary<string, string>(), deelconfiguratie.SplitsGeometrie, deelconfiguratie.GebouwdeelTransformatie, deelconfiguratie.WoningTransformatie, deelconfiguratie.DoorsnijHoogte, deelconfiguratie.DoorsnijRichting);
				return SessieManager.GeometriePijplijn.BepaalAfgesnedenGeometrie(verzoek);
			}
			var geometrieverzoek = new AfbeeldGeometrieVerzoek(mWoningInstantie, deelconfiguratie.Invalshoek, deelconfiguratie.Gebouwdeel, deelconfiguratie.Relatie, deelconfiguratie.ParametrisatieKeuzes, Vervanger, new Dictionary<string, string>(), deelconfiguratie.GebouwdeelTransformatie, geometrieType, "");
			return SessieManager.GeometriePijplijn.BepaalAfbeeldGeometrie(geometrieverzoek);
		}

		public WoningConfiguratie BepaalWoningDeelConfiguraties3D(string invalshoek, bool splitsGeometrie = false, double doorsnijHoogte = 0.0, SnijRichting doorsnijRichting = null, GeometrieType geometrieType = GeometrieType.Normaal, DhGeTransformatie woningTransformatie = null)
		{
		    var timerStart = DateTime.Now;

			WoningConfiguratie terugVal = new WoningConfiguratie();
			// If the house transform lies above the cut height, nothing can be cut and an empty
			// configuration is returned. With height 3000 and house Z 3500 it is empty. A null
			// house transform makes the comparison false.
			if (doorsnijHoogte != 0 && woningTransformatie?.GeefVeld(2, 3) > doorsnijHoogte)
			{
				return terugVal;
			}

			// Relations, choices and typology offset are computed once and then read by every
			// part, including in the parallel branch.
			var gebouwdeelRelaties = VulRelatiesIn();
			var parametrisatieKeuzes = GeefParametrisatieKeuzes(mWoningInstantie);
			DhGePunt typologieOffset = mWoningInstantie.BepaalTypologieOffset();

			var zichtbareGebouwdelen = this.WoningInstantie.ActieveGebouwdelen.ToList();
		    var timerVoorLoop = DateTime.Now;
            if (BepaalWoningDeelConfiguraties3DMultiCore != 0)
			{
				// Without AsOrdered, PLINQ does not keep source order, so the order of Delen can
				// differ between runs.
				var parallelComputation = zichtbareGebouwdelen.AsParallel();
				if (BepaalWoningDeelConfiguraties3DMultiCore > 0)
				{
					parallelComputation = parallelComputation.WithDegreeOfParallelism(BepaalWoningDeelConfiguraties3DMultiCore);
				}

				var woningDeelConfiguraties = parallelComputation
					.Where(gebouwdeel => BepaalWoningDeelConfiguratie3DHeeftGeometrie(gebouwdeel))
					.Select(gebouwdeel => BepaalWoningDeelConfiguraties3DDeel(invalshoek, doorsnijHoogte, doorsnijRichting, gebouwdeelRelaties, parametrisatieKeuzes, typologieOffset, gebouwdeel, splitsGeometrie, geometrieType, woningTransformatie));
				// Results are enumerated and added on the calling thread, so Delen itself is
				// filled sequentially.
				foreach (var item in woningDeelConfiguraties)
				{
					terugVal.Delen.AddRange(item);
				}
			}
			else
			{
				var woningDeelConfiguraties = zichtbareGebouwdelen
					.Where(gebouwdeel => BepaalWoningDeelConfiguratie3DHeeftGeometrie(gebouwdeel))
					.Select(gebouwdeel => BepaalWoningDeelConfiguraties3DDeel(invalshoek, doorsnijHoogte, doorsnijRichting, gebouwdeelRelaties, parametrisatieKeuzes, typologieOffset, gebouwdeel, splitsGeometrie, geometrieType, woningTransformatie));
				foreach (var item in woningDeelConfiguraties)
				{
					terugVal.Delen.AddRange(item);
				}
			}

		    var timerNaLoop = DateTime.Now;

            // Logs the preparation time and the per-part loop time in milliseconds.
            m_Logger.TraceFormat("BepaalWoningDeelConfiguraties3D: {0} ms start, {1} ms delen", (timerVoorLoop - timerStart).TotalMilliseconds, (timerNaLoop - timerVoorLoop).TotalMilliseconds);

			return terugVal;
		}

		#region Gebouwdelen / rest

		/// <summary>
		///     Snijd het samengevoegde model van een nultekening bij tot het opgegeven snijvlak.
		/// </summary>
		/// <param name="samengevoegdModel"></param>
		/// <param name="snijvlak"> </param>
		private static void MaakNulTekening(DhGe2DModel samengevoegdModel, DhGeOppervlak snijvlak)
		{
            // Iterates a snapshot, because elements are removed and inserted in the model during
            // the loop.
            foreach (DhGeElement element in samengevoegdModel.ToList())
			{
				if (element is DhGe2DElement)
				{
					// Surfaces with an area below the point tolerance are removed and not clipped.
					if ((element as DhGe2DElement).Oppervlak.Oppervlakte() < DhGePunt.PuntTolerantie)
					{
						samengevoegdModel.Remove(element);
						continue;
					}

					var elementVlak = ((element as DhGe2DElement).Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
					var snijvlakVlak = ((snijvlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal);

					var greepVlak = snijvlak.Copy() as DhGeOppervlak;

					// If the element's plane orientation differs from the cutting surface's, the
					// cutting outline is carried into the element's base plane before the
					// intersection.
					if (!elementVlak.GeefKolommen()[0].Equals(snijvlakVlak.GeefKolommen()[0]))
					{
						var greepVlakGlobaal = greepVlak.BasisVlak.TransformeerNaarGlobaal(greepVlak.Buitenkant);
						DhGeBasisVlak elementVlakNieuw = (element as DhGe2DElement).Oppervlak.BasisVlak;
						greepVlak = new DhGeOppervlak(elementVlakNieuw, elementVlakNieuw.TransformeerNaarLokaal(greepVlakGlobaal));
					}

					var elementKoppel = new DhGeOppervlakken();

					elementKoppel.Add((element as DhGe2DElement).Oppervlak);
					elementKoppel.Add(greepVlak);

					var index = samengevoegdModel.IndexOf(element);

					samengevoegdModel.Remove(element);

					// The intersection replaces the element at its old index. Repeated inserts at
					// one index place the pieces in reverse order.
					var doorsnedenElement = DhGeOppervlak.BepaalDoorsnede(elementKoppel);
					foreach (var doorsnedeElement in doorsnedenElement)
					{
						var elementToe = element.Copy() as DhGe2DElement;
						elementToe.Oppervlak = doorsnedeElement;
						samengevoegdModel.Insert(index, elementToe);
					}
				}
				else if (element is DhGe1DElement)
				{
					// Lines are split against the cutting surface, and the pieces inside replace
					// the original at its index.
					var greepVlak = snijvlak.Copy() as DhGeOppervlak;
					greepVlak.SnijEnSplits((element as DhGe1DElement).Polylijn);
					var index = samengevoegdModel.IndexOf(element);
					samengevoegdModel.Remove(element);

					var doorsnidenPolylijn = (element as DhGe1DElement).Polylijn.GeefDoorsnede(greepVlak);
					foreach (var doorsnedePolylijn in doorsnidenPolylijn)
					{
						var elementToe = element.Copy() as DhGe1DElement;
						elementToe.Polylijn = doorsnedePolylijn;
						samengevoegdModel.Insert(index, elementToe);
					}
				}
				else if (element is DhGeTekstElement || element is DhGeMaatElement)
				{
					// Texts and dimensions are removed unless their layer name starts with "NLSfb
					// 105". A text also stays when its location lies on the cutting surface. Other
					// element kinds are left as they are.
					if (!element.Laag.Naam.StartsWith("NLSfb 105"))
					{
						if (!(element is DhGeTekstElement) || !snijvlak.PuntOp((element as DhGeTekstElement).Lokatie))
						{
							samengevoegdModel.Remove(element);
						}
					}
				}
			}
		}

        /// <summary>
        /// Bepaal de snedenaam van een snede, gecorrigeerd voor de rotatie en spiegeling van het gebouwdeel.
        /// </summary>
        /// <param name="snede"></param>
        /// <param name="gebouwdeel"></param>
        /// <param name="typologieOffset"></param>
        private string BepaalToeTeVoegenSnedeNamen(DhGe2DModel snede, Gebouwdeel gebouwdeel, DhGePunt typologieOffset)
        {
            // Detail sections and numbered floor plans ("plattegrond 2") are returned unchanged.
            // So are names that do not translate to a plane.
            if (snede.SnedeNaam.StartsWith("detail") || (snede.SnedeNaam.StartsWith("plattegrond") && snede.SnedeNaam != "plattegrond"))
            {
                return snede.SnedeNaam;
            }

            var snedeVlak = DhGe2DModel.SnedeNaarBasisVlak(DhGe2DModel.StringNaarSnede(snede.SnedeNaam));
            if (snedeVlak == null)
            {
                return snede.SnedeNaam;
            }

            string generiekePlattegrondNaam = DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snedeVlak));
            string waterpasString = "";
            // Anything after the generic name is kept as a suffix and appended to the new name.
            if (snede.SnedeNaam != generiekePlattegrondNaam && snede.SnedeNaam.StartsWith(generiekePlattegrondNaam))
            {
                waterpasString = snede.SnedeNaam.Replace(generiekePlattegrondNaam, "");
            }

            double parameterU = 0, parameterV = 0;
            // Forward transform with translation removed, so only the part's rotation and
            // mirroring turn the section plane. This is the opposite direction from the request in
            // MaakDeelmodellenVanAlleBenodigdeSnedes.
            var t = GebouwdeelTransformatie(gebouwdeel, typologieOffset, false);
            t.Verplaats(-t.GeefKolommen()[3]);
            snedeVlak.Transformeer(t, ref parameterU, ref parameterV);
            string nieuweNaam = DhGe2DModel.SnedeNaarString(DhGe2DModel.BasisVlakNaarSnede(snedeVlak)) + waterpasString;
            return nieuweNaam;
        }
		#endregion

        /// <summary>
        ///     Genereer een icoon voor een gebouwdeeloptie. Zonder opgegeven camerastandpunt wordt het
        ///     camerastandpunt van het gebouwdeel gebruikt.
        /// </summary>
        /// <param name="optie">Een actieve optie</param>
        /// <param name="breedte">Breedte van de afbeelding</param>
        /// <param name="hoogte">Hoogte van de afbeelding</param>
        /// <param name="cameraStandpunt">Camerastandpunt voor het icoon; standaard dat van het gebouwdeel.</param>
        /// <param name="multiSampling">MultiSampling van de icoon. Standaardwaarde is 4x.</param>
        public Bitmap GenereerOptieIcoon(GebouwdeelOptie optie, int breedte, int hoogte, CameraStandpunt cameraStandpunt = null, int multiSampling = 4)
        {
            Bitmap viewerBitmap = new Bitmap(breedte, hoogte);
            // Without an explicit standpoint, the standpoint of the option's part is used. Its
            // Invalshoek3D must be set for the scale below.
            CameraStandpunt bestCameraStandpunt = cameraStandpunt ?? optie.Parent.CameraStandpunt;
            DhGeGeometrie deelGeometrie = BepaalOptieGeometrie(optie);
            // Er kan geen geometrie worden geladen.
            if (deelGeometrie == null)
            {
                // Returns null, without rendering, when the option yields no geometry.
                return null;
            }

            // Renders at multiSampling times the size and scales down at the end. A 64×64 icon
            // with the default 4 renders at 256×256.
            using (Dh3DMapper.Dh3DMapper map = new Dh3DMapper.Dh3DMapper(breedte * multiSampling, hoogte * multiSampling))
            {
                // Searches paths at three levels, each with a base path and a textures path.
                map.Paden = new string[]
                                  {
                                      DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.DigiHuis),
                                      DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.DigiHuis),
                                      DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Buro),
                                      DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro),
                                      DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Project),
                                      DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Project)
                                  };
                // The camera looks from the standpoint's location toward its view centre.
                var result = WoningInstantie.GeefCameraLokatie(bestCameraStandpunt);
                DhGePunt cameraLokatie = result.Item1;
                DhGePunt viewCenter = result.Item2;
                // Achtergrond-kleur van de icoon instellen
                map.AchtergrondKleur = Color.Magenta;
                map.ToonOrientatie = false;
                map.AfbeeldDefinities = deelGeometrie.AfbeeldDefinities;
                map.Model = deelGeometrie.Model3D;
                map.Schaal = bestCameraStandpunt.Invalshoek3D.SchaalIndex;
                map.Camera.Kijkrichting = new DhGeRichting(viewCenter - cameraLokatie);
                map.ZetZichtStandaard();
                map.ToonModel(out viewerBitmap);
                viewerBitmap.MakeTransparent(Color.Magenta);
                // Scales the large rendering back to the requested size.
                return new Bitmap(viewerBitmap, new Size(breedte, hoogte));
            }
        }

        public Bitmap GenereerWoningAanzicht(Woning woning, string invalshoek, int schaal, int breedte, int hoogte, int multiSampling = 4)
        {
            Bitmap viewerBitmap = new Bitmap(breedte, hoogte);
            // Builds the 3D part models of the current house for the given angle. The part models,
            // not the woning argument, are rendered.
            var woningGeometrie = BepaalWoningGeometrie3D(invalshoek, GeometrieType.Normaal);
            using (Dh3DMapper.Dh3DMapper map = new Dh3DMapper.Dh3DMapper(breedte * multiSampling, hoogte * multiSampling))
            {
                map.Paden = new string[]
                                  {
                                      DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.DigiHuis),
                                      DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.DigiHuis),
                                      DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Buro),
                                      DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro),
                                      DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Project),
                                      DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Project)
                                  };
                DhGeBoundingBox boundingBox = new DhGeBoundingBox();

                map.AfbeeldDefinities.Merge(woningGeometrie.AfbeeldDefinities);

                DhGeGeometrie tempGeom = new DhGeGeometrie();
                // The bounding box of all part models sets the camera centre. Each part model is
                // converted for the viewer with this session.
                foreach (CylaZo.Geometrie.Deelmodel3D deelModel in woningGeometrie.Deelmodellen3D)
                {
                    boundingBox.Verenig(deelModel.Model.BoundingBox);
                    map.Modellen.Add(deelModel.MaakViewerDeelmodel(this, tempGeom));
                }
                map.AchtergrondKleur = Color.Magenta;
                map.ToonOrientatie = false;
                map.AfbeeldDefinities.Merge(tempGeom.AfbeeldDefinities);
                map.Schaal = schaal;
                // Orthographic view along +Y, centred on the union bounding box.
                map.Camera = new FirmamentCamera() { Centrum = boundingBox.Midden, Kijkrichting = new DhGeRichting(0.0, 1.0, 0.0), OrthografischeProjectie = true };
                map.ZetZichtStandaard(); // Dit moet ná de instelling van de orthografische instelling
                map.ToonModel(out viewerBitmap);
                viewerBitmap.MakeTransparent(Color.Magenta);
                int minBreedte = viewerBitmap.Width, minHoogte = viewerBitmap.Height, maxBreedte = 0, maxHoogte = 0;
                // Finds the bounding rectangle of pixels with alpha above 250, that is the
                // rendered model after magenta became transparent.
                for (int breedteIndex = 0; breedteIndex < viewerBitmap.Width; breedteIndex++)
                {
                    for (int hoogteIndex = 0; hoogteIndex < viewerBitmap.Height; hoogteIndex++)
                    {
                        if (viewerBitmap.GetPixel(breedteIndex, hoogteIndex).A > 250)
                        {
                            minBreedte = Math.Min(minBreedte, breedteIndex);
                            minHoogte = Math.Min(minHoogte, hoogteIndex);
                            maxBreedte = Math.Max(maxBreedte, breedteIndex);
                            maxHoogte = Math.Max(maxHoogte, hoogteIndex);
                        }

                    }
                }

                // If no pixel qualifies, the whole image is kept.
                if (maxBreedte < minBreedte || maxHoogte < minHoogte)
                {
                    minBreedte = 0;
                    minHoogte = 0;
                    maxBreedte = viewerBitmap.Width - 1;
                    maxHoogte = viewerBitmap.Height - 1;
                }

                Bitmap rendering = viewerBitmap.Clone(new Rectangle(minBreedte, minHoogte, maxBreedte - minBreedte + 1, maxHoogte - minHoogte + 1), viewerBitmap.PixelFormat);

                // Fits the cropped image inside breedte × hoogte while keeping its aspect. With
                // 400×300 and a 200×100 crop (ratio 2), the width limits the result to 400×200. A
                // 100×200 crop (ratio 0.5) is limited by height and becomes 150×300.
                var originalAspectRatio = (double)breedte / hoogte;
                var croppedAspectRatio = (double)rendering.Width / rendering.Height;

                if (originalAspectRatio > croppedAspectRatio)
                {
                    return new Bitmap(rendering, new Size((int)(croppedAspectRatio * hoogte), hoogte));
                }

                // A ratio of 0 is replaced by 1 to avoid dividing by zero.
                return new Bitmap(rendering, new Size(breedte, (int)(breedte / (croppedAspectRatio == 0 ? 1 : croppedAspectRatio))));
            }
        }

        public DhGeGeometrie BepaalOptieGeometrie(GebouwdeelOptie optie, bool geefAfbeeldModel = true)
        {
            Gebouwdeel gebouwdeel = optie.Parent;
            // Uses this option's own relation, whether or not it is the active one, so icons can
            // be made for every option.
            string relatie = mWoningInstantie.VulRelatieIn(optie, gebouwdeel);
            CameraStandpunt cameraDefinitie = optie.IcoonGeneratieSettings.Standpunt ?? gebouwdeel.CameraStandpunt;
            Dictionary<string, string> materialisatieKeuzes = new Dictionary<string, string>();
            Dictionary<string, double> parametrisatie = GeefParametrisatieKeuzes(mWoningInstantie);
            List<Mesh> materialisatieMeshes = new List<Mesh>();
            // Placed with its part's full transform, including typology mirroring and offset.
            var iconVerzoek = new AfbeeldGeometrieVerzoek(mWoningInstantie, cameraDefinitie.Invalshoek3D.Naam, gebouwdeel, relatie, parametrisatie, Vervanger, materialisatieKeuzes, GebouwdeelTransformatie(optie.Parent), GeometrieType.Normaal, null);
            if (geefAfbeeldModel)
            {
                // Display geometry by default, resolved geometry when geefAfbeeldModel is false.
                materialisatieMeshes = SessieManager.GeometriePijplijn.BepaalAfbeeldGeometrie(iconVerzoek);
            }
            else
            {
                materialisatieMeshes =
                    SessieManager.GeometriePijplijn.BepaalOpgelosteGeometrie(iconVerzoek.MaakVervangenGeometrieVerzoek());
            }
            if (!materialisatieMeshes.Any())
            {
                return null;
            }

            // All meshes are merged into one geometry, the session's shared symbol definitions are
            // added, and the result is materialised for this part.
            DhGeGeometrie materialisatieGeometrie = MeshExtensions.Merge(materialisatieMeshes);
            materialisatieGeometrie.AfbeeldDefinities.Merge(GeefAfbeeldDefinities());
            Materialisatie.MaterialiseerGeometrie(WoningInstantie, materialisatieGeometrie.Model3D, materialisatieGeometrie, gebouwdeel.Id, materialisatieGeometrie.AfbeeldDefinities, materialisatieGeometrie.ModelDefinities);
            return materialisatieGeometrie;
        }

        private List<WoningDeelConfiguratie> BepaalWoningDeelConfiguraties3DDeel(string invalshoek, double doorsnijHoogte, SnijRichting doorsnijRichting, Dictionary<int, Relaties> gebouwdeelRelaties, Dictionary<string, double> parametrisatieKeuzes, DhGePunt typologieOffset, Gebouwdeel gebouwdeel, bool splitsGeometrie, GeometrieType geometrieType, DhGeTransformatie woningTransformatie)
		{
		    var timerStart = DateTime.Now;

			var woningDeelConfiguraties = new List<WoningDeelConfiguratie>();
			var meshes = new List<Mesh>();
			
			// The source depends on the angle name and flags: "3D Perimeters" gives perimeter
			// geometry, "Snuffelen" gives BPT geometry, then split geometry, export geometry, and
			// otherwise replaced geometry, whose tall meshes are marked cuttable.
			if (invalshoek == "3D Perimeters")
			{
				var verzoek = new NabewerkteGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, gebouwdeelRelaties[gebouwdeel.Id].Relatie, parametrisatieKeuzes, false);
				string veranderdeKey = verzoek.Key(SessieManager);
				meshes.Add(new Mesh(veranderdeKey, SessieManager.GeometriePijplijn.BepaalPerimeterGeometrie(verzoek), true, false, null));
			}
			else if (invalshoek == "Snuffelen")
			{
				var verzoek = new BPTGeometrieVerzoek(mWoningInstantie, gebouwdeel, gebouwdeelRelaties[gebouwdeel.Id].Relatie, Invalshoeken3D, parametrisatieKeuzes);
				meshes.Add(SessieManager.GeometriePijplijn.BepaalBPTGeometrie(verzoek));
			}
			else if (splitsGeometrie)
			{
				var verzoek = new VervangenGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, gebouwdeelRelaties[gebouwdeel.Id].Relatie, parametrisatieKeuzes, mSplitsVervanger, false);
				meshes = SessieManager.GeometriePijplijn.BepaalGesplitsteGeometrie(verzoek);
			}
			else if (geometrieType == GeometrieType.Export)
			{
				var verzoek = new NabewerkteGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, gebouwdeelRelaties[gebouwdeel.Id].Relatie, parametrisatieKeuzes, false);
				meshes.Add(new Mesh(verzoek.Key(SessieManager), SessieManager.GeometriePijplijn.BepaalNabewerkteGeometrie(verzoek), false, false, null));
			}
			else
			{
				var verzoek = new VervangenGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, gebouwdeelRelaties[gebouwdeel.Id].Relatie, parametrisatieKeuzes, Vervanger, false);
				meshes = SessieManager.GeometriePijplijn.BepaalVervangenGeometrie(verzoek);

                MaakHogeMeshesDoorsnijdbaar(meshes);
			}
            // Every mesh becomes at most one configuration with the same part-level keys. Only
            // VervangingsSleutel, the transforms and the cut flag differ per mesh.
            foreach (Mesh mesh in meshes)
			{
				if (!gebouwdeelRelaties.ContainsKey(gebouwdeel.Id))
				{
					continue;
				}
				string relatie = gebouwdeelRelaties[gebouwdeel.Id].Relatie;
				var nabewerkingsVerzoek = new NabewerkteGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, relatie, parametrisatieKeuzes, false);
				string nabewerkingsKey = nabewerkingsVerzoek.Key(SessieManager);

				var herkleurVerzoek = new HerkleurdGeometrieVerzoek(mWoningInstantie, invalshoek, gebouwdeel, relatie, parametrisatieKeuzes, false);
				string herkleurKey = herkleurVerzoek.Key(SessieManager);

				string materialisatieKey = nabewerkingsKey;
				// Materialisation variables are registered under the post-processing key before
				// the materialisation codes are read from it.
				Materialisatie.GeefMaterialisatieVariabelen(materialisatieKey, () => SessieManager.GeometriePijplijn.BepaalNabewerkteGeometrie(nabewerkingsVerzoek));
				List<string> relevanteGeometrieParameters = SessieManager.GeefGeometrieParameters(nabewerkingsVerzoek.MaakBronGeometrieVerzoek());
				// Keeps one value per part name, the first one found.
				List<Tuple<string, string>> geparametriseerdeGeometrie = GeefGeometrieParameters(parametrisatieKeuzes, relevanteGeometrieParameters).GroupBy(tuple => tuple.Item1).Select(groep => groep.First()).ToList();
				var materialisatieCodes = Materialisatie.GeefMaterialisatieCodes(materialisatieKey, gebouwdeel, mWoningInstantie, mWoningInstantie.Definitie.GebouwbrokkenInScope(gebouwdeel, true, true).OfType<Gebouwdeel>());

				DhGeTransformatie gebouwdeelTransformatie = GebouwdeelTransformatie(gebouwdeel, typologieOffset, false);
				// If the cut height filters out every transform, no configuration is made for this
				// mesh.
				List<DhGeTransformatie> transformaties = BepaalTransformaties(mesh, gebouwdeelTransformatie, doorsnijHoogte);
                
				if (transformaties.Any())
				{
					var woningDeelConfiguratie = new WoningDeelConfiguratie
					{
						Gebouwdeel = gebouwdeel,
						GebouwdeelNaam = gebouwdeel.Naam,
						GebouwdeelId = gebouwdeel.Id,
						ParametrisatieKeuzes = parametrisatieKeuzes,
						Invalshoek = invalshoek,
						Relatie = relatie,
						GebouwdeelTransformatie = gebouwdeelTransformatie,
						WoningTransformatie = woningTransformatie,
						Transformaties = transformaties,
                        KanDoorgesnedenWorden = mesh.KanDoorgesnedenWorden,
						DoorsnijHoogte = doorsnijHoogte,
						DoorsnijRichting = doorsnijRichting,
						NabewerkingsRecepten = gebouwdeel.NabewerkingsRecepten.ToList(),
						NabewerkingsSleutel = nabewerkingsKey,
						HerkleurdSleutel = herkleurKey,
						VervangingsSleutel = mesh.Key,
						MaterialisatieSleutel = materialisatieCodes,
						RelevanteParameters = geparametriseerdeGeometrie,
						SplitsGeometrie = splitsGeometrie
					};
					woningDeelConfiguraties.Add(woningDeelConfiguratie);
				}
			}

		    var timerEind = DateTime.Now;

            m_Logger.TraceFormat("BepaalWoningDeelConfiguratie3DDeel {0}: Thread {1}, {2} ms, # {3}", gebouwdeel.Naam, Thread.CurrentThread.ManagedThreadId, (timerEind-timerStart).TotalMilliseconds, woningDeelConfiguraties.Count());

            return woningDeelConfiguraties;
		}

        private static void MaakHogeMeshesDoorsnijdbaar(List<Mesh> meshes)
        {
            foreach (Mesh mesh in meshes)
            {
                // Only meshes that are not yet cuttable and whose key contains the fixed marker
                // text are checked.
                if (mesh.KanDoorgesnedenWorden || !mesh.Key.Contains("AgAA")) continue;

                // One element with an origin higher than 3000 is enough to make the mesh cuttable.
                if (mesh.Geometrie.Model3D.Any(elem => IsHoogElement(elem, 3000)))
                {
                    mesh.KanDoorgesnedenWorden = true;
                }
            }
        }

        /// <summary>
        /// Plain elements are tested by the height of their origin. Placements are tested by their
        /// own origin first and then, recursively, by the elements of their model definition. A
        /// placement without a definition is not high.
        /// </summary>
        private static bool IsHoogElement(DhGeElement element, double minimaleHoogte)
        {
            var modelPlaatsing = element as DhGeModelPlaatsing;
            if (modelPlaatsing == null)
            {
                return element.GeefOorsprong().z > minimaleHoogte;
            }

            if (modelPlaatsing.GeefOorsprong().z > minimaleHoogte)
            {
                return true;
            }

            var modelDefinitie = modelPlaatsing.ZoekModelDefinitie();
            if (modelDefinitie == null) return false;

            return modelDefinitie.Elementen.Any(elem => IsHoogElement(elem, minimaleHoogte));
        }

        /// <summary>
		///     Neem de geparametriseerde geometrieparameterwaarde van het gebouwdeel op: Als er geen mapping is, neem de parameter zelf.
		/// </summary>
		/// <param name="parametrisatieKeuzes"></param>
		/// <param name="parameters"></param>
		private IEnumerable<Tuple<string, string>> GeefGeometrieParameters(Dictionary<string, double> parametrisatieKeuzes, List<string> parameters)
		{
			// Each parameter is looked up in the first mapping with that parameter and a non-empty
			// part name. Without one, a new ParameterMapping("", param) supplies the name. Only
			// names that have a choice are kept, and the value is formatted with the current
			// culture.
			IEnumerable<Tuple<string, string>> relevanteParameterWaarden = parameters.Select(param => new
			{
				param,
				gebouwdeelNaam = (WoningInstantie.Definitie.ParameterMappings.FirstOrDefault(mapping => mapping.Parameter == param && !String.IsNullOrEmpty(mapping.Gebouwdeel)) ?? new ParameterMapping("", param)).Gebouwdeel
			})
			.Where(a => parametrisatieKeuzes.ContainsKey(a.gebouwdeelNaam))
			.Select(a => Tuple.Create(a.gebouwdeelNaam, parametrisatieKeuzes[a.gebouwdeelNaam].ToString()));
			return relevanteParameterWaarden;
		}

		private static List<DhGeTransformatie> BepaalTransformaties(Mesh mesh, DhGeTransformatie gebouwdeelTransformatie, double doorsnijHoogte)
		{
			// Each mesh transform is chained with the part transform. With a cut height, only
			// transforms whose Z translation is below it remain: with 3000, Z values 0 and 2800
			// stay and 3100 is dropped.
			return mesh.Transformaties
					   .Select(transformatie => transformatie*gebouwdeelTransformatie)
					   .Where(transformatie => doorsnijHoogte == 0 || transformatie.GeefVeld(2, 3) < doorsnijHoogte)
					   .ToList();
		}

		private bool BepaalWoningDeelConfiguratie3DHeeftGeometrie(Gebouwdeel gebouwdeel)
		{
			// Same test as HeeftGeometrie: active option with function Geometrie, and the part
			// visible.
			return WoningInstantie.GeefActieveOptie(gebouwdeel) != null && WoningInstantie.GeefActieveOptie(gebouwdeel).Functie.Naam == FunctieStatus.Geometrie && gebouwdeel.Zichtbaar;
		}

		public Dictionary<string, double> GeefParametrisatieKeuzes(WoningInstantie.WoningInstantie woning)
		{
			// Numeric active options are parsed with a comma changed to a dot and the invariant
			// culture, so "2,5" gives 2.5. When several parts share a name, the first wins.
			Dictionary<string, double> terugVal = woning.ActieveGebouwdelen.Where(gebouwdeel => woning.GeefActieveOptie(gebouwdeel) != null && woning.GeefActieveOptie(gebouwdeel).IsNumeriekeOptie()).GroupBy(gebouwdeel => gebouwdeel.Naam).Select(groep => groep.First()).ToDictionary(gebouwdeel => gebouwdeel.Naam, gebouwdeel => double.Parse(woning.GeefActieveOptie(gebouwdeel).Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
			// Stramien parameters are only added for names that are not already present.
			foreach (ObservableKeyValuePair<string, int> kv in woning.StramienParameterWaardes)
			{
				if (!terugVal.ContainsKey(kv.Key))
				{
					terugVal.Add(kv.Key, kv.Value);
				}
			}

			foreach (ObservableKeyValuePair<SiteReferentie, WoningInstantie.SiteReferentieWaarde> kv in woning.SiteReferentieWaardes)
			{
				// Site references get the prefix "SV", so "Hoek" becomes "SVHoek". Only numeric
				// ones are added, and only when that name is still free.
				string sleutel = "SV" + kv.Key.Naam;

				if (!terugVal.ContainsKey(sleutel) && kv.Key.IsNumeriekeOptie)
				{
					terugVal.Add(sleutel, kv.Value.GetalWaarde);
				}
			}

			return terugVal;
		}

		/// <summary>
		/// Geef de afbeeldvolgorde van een tekening. Bestaat die nog niet, dan wordt hij aangemaakt
		/// uit de gebouwdelen die op de tekening of het bijbehorende aanzicht voorkomen.
		/// </summary>
		/// <param name="tekeningNaam"></param>
		/// <param name="invalshoek2D"></param>
		public List<AfbeeldInformatie> GeefAfbeeldVolgorde(string tekeningNaam, string invalshoek2D)
		{
		    // The empty order is registered before the 2D geometry is built. The nested
		    // GeefAfbeeldVolgorde calls from BepaalWoningGeometrie2D then find it and do not build
		    // again.
		    lock (mAfbeeldVolgordeLock)
		    {
		        if (!WoningInstantie.Definitie.AfbeeldVolgordes.ContainsKey(tekeningNaam))
			    {
				    var afbeeldVolgorde = new ObservableCollection<AfbeeldInformatie>();
				    WoningInstantie.Definitie.AfbeeldVolgordes.Add(new ObservableKeyValuePair<string, ObservableCollection<AfbeeldInformatie>>(tekeningNaam, afbeeldVolgorde));
				    var deelmodellen = BepaalWoningGeometrie2D(invalshoek2D, GeometrieType.Normaal, tekeningNaam);
				    // When the cache gives back null, the empty order stays registered and an
				    // empty list is returned.
				    if (deelmodellen == null)
				    {
					    return new List<AfbeeldInformatie>();
				    }
				    var bijbehorendAanzicht = BijbehorendAanzicht(tekeningNaam);
                    // Walks the definition's parts in reverse. Parts drawn on this drawing or on
                    // its paired elevation are added once each, by id.
                    foreach (var gebouwdeel in WoningInstantie.Definitie.AlleGebouwdelen.AsEnumerable().Reverse().Where(gebouwdeel => deelmodellen.Deelmodellen2D.Any(deelModel => (deelModel.Key == tekeningNaam && deelModel.Value.Any(deel => deel.GebouwdeelNaam == gebouwdeel.Naam)) || deelModel.Key == bijbehorendAanzicht && deelModel.Value.Any(deel => deel.GebouwdeelNaam == gebouwdeel.Naam))))
				    {
					    if (
						    !WoningInstantie.Definitie.AfbeeldVolgordes[tekeningNaam].SelectMany(info => info.GeefAlleNietGroepen())
							    .Any(info => info.Gebouwdeel.Id == gebouwdeel.Id))
					    {
						    WoningInstantie.Definitie.AfbeeldVolgordes[tekeningNaam].Add(new AfbeeldInformatie(gebouwdeel, true, false));
					    }
				    }
			    }
			    // Flattens any groups and reverses the result, so the last added entry comes
			    // first.
			    return WoningInstantie.Definitie.AfbeeldVolgordes[tekeningNaam].SelectMany(info => info.GeefAlleNietGroepen()).Reverse().ToList();
		    }
		}

		public string BijbehorendAanzicht(string tekeningNaam)
		{
			string terugVal = null;
			// Null when the drawing name has no paired elevation.
			mBijbehorendeAanzichten.TryGetValue(tekeningNaam, out terugVal);
			return terugVal;
		}

		/// <summary>
		/// Geeft bij een gegeven aanzichtsnaam (Bijvoorbeeld: Bovenaanzicht) de bijbehorende snedenaam (Bijvoorbeeld: Plattegrond)
		/// </summary>
		/// <param name="aanzichtNaam"></param>
		public string BijbehorendeSnede(string aanzichtNaam)
		{
			string terugVal = null;
			// Inverts the pairing table on each call. Its values are all distinct, so ToDictionary
			// succeeds. An unknown elevation gives null.
			mBijbehorendeAanzichten.ToDictionary(kv => kv.Value, kv => kv.Key).TryGetValue(aanzichtNaam, out terugVal);
			return terugVal;
		}

		private GeometrieDelen GeefGeometrieDelenViaCache(string invalshoek, GeometrieType geometrieType, string tekeningNaam, out string key2D, int? alleenVanVerdieping)
		{
		    string verdiepingfilter = "";
            if (alleenVanVerdieping.HasValue) { verdiepingfilter = $" (verdieping {alleenVanVerdieping.Value})"; }

            // Angle "Standaard", type Normaal and floor 1 give "Standaard (Normaal) (verdieping
            // 1)".
            key2D = $"{invalshoek} ({geometrieType}){verdiepingfilter}";
            if (mGeometrieDelen2D.ContainsKey(key2D))
			{
				// A cached entry only counts when no drawing is asked for or the entry already has
				// a list under that drawing name.
				if (tekeningNaam == null || mGeometrieDelen2D[key2D].Deelmodellen2D.ContainsKey(tekeningNaam))
				{
					MetriekenManager.CacheHit(BlokOperatieType.Afsnijden, key2D);
					return mGeometrieDelen2D[key2D];
				}
			}
			return null;
		}

		public List<string> GeefTekeningNamen(WoningInstantie.WoningInstantie woning, string invalshoek, bool inclusiefNietToegestaan = false, DhGeTransformatie blokTransformatie = null)
		{
			WoningGeometrieOpties opties = default(WoningGeometrieOpties);
			if (inclusiefNietToegestaan)
			{
				// Including forbidden drawings also skips the cache and shows every part, so no
				// drawing is left out.
				opties = WoningGeometrieOpties.SkipCache | WoningGeometrieOpties.ToonAlles;
			}
			// Builds Export 2D geometry and collects every distinct section name, sorted by name.
			List<string> tekeningpaden = BepaalWoningGeometrie2D(invalshoek, GeometrieType.Export, woningGeometrieOpties: opties, blokTransformatie: blokTransformatie).Deelmodellen2D.Values.SelectMany(deelmodellen => deelmodellen).Select(deelmodel => deelmodel.Model.SnedeNaam).Distinct().OrderBy(naam => naam).ToList();
			// Nultekening angles are added by their lowercased definition names, because they have
			// no sections of their own.
			tekeningpaden = tekeningpaden.Concat(Invalshoeken2D.Select(i => i.Definitie.Naam.ToLowerInvariant()).Where(naam => naam.Contains("nultekening"))).ToList();
			if (!inclusiefNietToegestaan)
			{
				// Drawings with a non-empty requirement expression are kept only when it evaluates
				// to true. An evaluation error counts as false.
				tekeningpaden = tekeningpaden.Where(tekeningnaam => !woning.Definitie.TekeningVereisten.ContainsKey(tekeningnaam) || String.IsNullOrEmpty(woning.Definitie.TekeningVereisten[tekeningnaam]) || woning.Eval(woning.Definitie.TekeningVereisten[tekeningnaam], null, null, true, null, false).Or(_ => false, b => (bool) b)).ToList();
			}
			return tekeningpaden;
		}

		/// <summary>
		/// Geef de namen van tekeningen van een bepaald type (bijvoorbeeld 'plattegrond'), plattegronden van hoog naar laag.
		/// </summary>
		/// <param name="woning"></param>
		/// <param name="invalshoek"></param>
		/// <param name="tekeningType"></param>
		/// <param name="inclusiefNietToegestaan"></param>
		public List<string> GeefTekeningNamen(WoningInstantie.WoningInstantie woning, string invalshoek, string tekeningType, bool inclusiefNietToegestaan = false)
		{
			if (!woning.Definitie.Gebouwbrokken.Any())
			{
				return new List<string>();
			}
			// "plattegrond" keeps names that start with "plattegrond " and sorts them by the
			// number after the first 12 characters, highest first: 0, 2, 1 become 2, 1, 0. That
			// suffix must parse as an int. Other types match by case-insensitive substring and
			// keep the sorted order.
			return GeefTekeningNamen(woning, invalshoek, inclusiefNietToegestaan).Where(naam => tekeningType == "plattegrond" ? naam.StartsWith("plattegrond ") : naam.ToLowerInvariant().Contains(tekeningType.ToLowerInvariant())).OrderByDescending(naam => tekeningType == "plattegrond" ? int.Parse(naam.Substring(12)) : 0).ToList();
		}

		public Dictionary<int, Relaties> VulRelatiesIn()
		{
			return mWoningInstantie.VulRelatiesIn();
		}

		public DhGeTransformatie SpiegelTransformatie(Gebouwdeel gebouwdeel)
		{
			int? spiegelWaarde = null;
			if (WoningInstantie.ActieveTypologie.MoetGespiegeldWorden(WoningInstantie))
			{
				// The mirror formula is evaluated for the part. The double result is cast to int,
				// so 4500.7 becomes 4500, and an evaluation error gives null.
				spiegelWaarde = WoningInstantie.Eval(WoningInstantie.ActieveTypologie.SpiegelFormule, gebouwdeel, null).Or(_ => (int?) null, x => (int?) (double) x);
			}

			// Mirrors about x = spiegelWaarde, but only for parts that follow the typology's
			// mirroring. Otherwise the identity transform is returned.
			if (spiegelWaarde != null && gebouwdeel.GeefMeespiegelen(WoningInstantie.ActieveTypologie, WoningInstantie.Definitie))
			{
				DhGeTransformatie transformatie = new DhGeTransformatie();
				transformatie.Verplaats(new DhGePunt(-spiegelWaarde.Value, 0, 0));
				transformatie.Spiegel(DhGeRichting.XAs());
				transformatie.Verplaats(new DhGePunt(spiegelWaarde.Value, 0, 0));
				return transformatie;
			}

			return new DhGeTransformatie();
		}

		public DhGe2DModel MaakAfbeeldModelVanBPTTekening(DhGe2DModel model, string invalshoek)
		{
			// The container gets the model's symbol and model definitions, so the simplifier can
			// resolve them.
			DhGeGeometrie geometrieContainer = new DhGeGeometrie();
			geometrieContainer.AfbeeldDefinities.Merge(model.NaarContainer().AfbeeldDefinities);
			geometrieContainer.ModelDefinities.Merge(model.NaarContainer().ModelDefinities);

			// Reordering and conversion work on a copy attached to the original's parent.
			DhGe2DModel modelKopie = model.Copy() as DhGe2DModel;
			modelKopie.Parent = model.Parent;
            TekeningGenerator.WijzigVolgordesElementen(modelKopie);
			geometrieContainer.Snedes.Add(modelKopie.GeefAfbeeldModel() as DhGe2DModel);
			// Simplifies for the given angle and returns the first resulting section.
			return SessieManager.Versimpelaar.VersimpelGeometrie(geometrieContainer, invalshoek, true, false, false).Snedes.First();
		}

		public static bool GeenCriterium(string wuid)
		{
			// Accepts every wuid.
			return true;
		}

        public static bool IsStoel(string wuid)
        {
            if (string.IsNullOrEmpty(wuid))
                return false;

            // Each call creates and fills a new project store from the search model.
            var magazijn = new DhProjectMagazijn();
            magazijn.Nieuw(CYMELIA.Zoektocht.Model);

            return HeeftSoort(new[] { "stoel" }, wuid, magazijn);
        }

        public static bool IsTafel(string wuid)
		{
			if (string.IsNullOrEmpty(wuid))
				return false;

			var magazijn = new DhProjectMagazijn();
			magazijn.Nieuw(CYMELIA.Zoektocht.Model);

		    // True when any sub-object is named exactly "tafel" or "eettafel".
		    return HeeftSoort(new[] {"tafel", "eettafel"}, wuid, magazijn);
        }


        private static bool HeeftSoort(string[] soorten, string wuid, DhInstantiesModel model)
        {
            // Reads the sub-object GUIDs from the wuid and takes their names from the search
            // model. The comparison uses exact string equality.
            var deelObjectNamen = model.LeesWuidStringDeelObjecten(wuid)
              .Cast<Guid>()
              .Select(guid => CYMELIA.Zoektocht.Model[guid].Naam);
            
            return soorten.Any(soort => deelObjectNamen.Contains(soort));
        }

        internal DhGeDefinities GeefAfbeeldDefinities()
        {
            // Returns the shared instance itself. BepaalOptieGeometrie merges it into every option
            // geometry.
            return m_AfbeeldDefinities;
        }

        #endregion
    }
}
