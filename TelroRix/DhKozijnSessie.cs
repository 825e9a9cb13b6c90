/*
 * Runs one frame-editing session. It holds the current DhKozijn together with its history, errors,
 * cache, user settings and a temporary instance model. A session starts in one of three ways:
 * blank, by reading a stored frame instance, or by rebuilding a frame from generic geometry or
 * instance properties. Every start runs PreStartSessie first and then hands the frame to the
 * private StartSessie, which loads the series and assigns Kozijn. Frame series, glass variants and
 * panel variants are read through a reference-counted database search session and kept in static
 * lists shared by all session objects. Later calls swap fillings, material or grid sizes on the
 * active frame and write a recomputed U-value back to the frame's instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using CYMELIA;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhDbData.MemoryDb;
using static DhDbData.DhDbZoekApi;
using DhDocument;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGebouwModel;
using TorleVel;
using DhObject;
using DhOplosser;
using GalreLin;

namespace TelroRix
{
	/// <summary>
	/// One object per editing session. The series, glass and panel lists are static, so every
	/// DhKozijnSessie reads and fills the same lists.
	/// </summary>
	public class DhKozijnSessie
	{
        // properties
        #region

		private DhKozijnAlgInfo mKozijnAlgemeenInfo = new DhKozijnAlgInfo();

		#endregion

		#region

		/// <summary>
		/// The getter of GebruikerInstellingen throws while this is null. Set it through that
		/// property, ZetUserInstellingen or ZetUserInstellingenValidatie.
		/// </summary>
		private IDhKozijnUser mGebruikerInstellingen;
        /// <summary>
        /// When true, StartSessie passes the project model to DhKozijn.Lees, but only if that model
        /// contains the instance being read.
        /// </summary>
        private bool m_GebruikHDHModel = true;	

		#endregion

		// data members
		#region

		private DhKozijnKleurSchema mKleurSchema;
        /// <summary>
        /// The Kozijn setter initialises the history. StartSessie(instantie), SluitSessie and
        /// UndoRedo write this field directly and skip that step.
        /// </summary>
        private DhKozijn mKozijn;
        /// <summary>
        /// Created on first read of FlexConfiguratie when nothing was assigned.
        /// </summary>
        private DhKozijnFlexConfig mFlexConfig;
        /// <summary>
        /// The instance the current session was started from. SluitSessie clears it.
        /// </summary>
        private DhInstantie mProjectModelInstantie;
        /// <summary>
        /// Id of the open database search session, or Guid.Empty when none is open. Every series,
        /// glass, panel and door query passes this id.
        /// </summary>
        private Guid mZoekSessieKozijn = Guid.Empty;

        private DhKozijnErrors mErrors = new DhKozijnErrors();
        private bool mTeken3DProfielHorizontaal = true;
        private bool mTeken3DProfielVerticaal = true;
        private bool mTeken3DInbouwelementen = true;
        private DhKozijnCache mCache = new DhKozijnCache();
        private DhKozijnGeschiedenis mGeschiedenis = new DhKozijnGeschiedenis();
        /// <summary>
        /// PreStartSessie sets this to the processor count. It is only reported while
        /// ForceerSingleThread is false.
        /// </summary>
        private int mMaxThreads = 1;
        /// <summary>
        /// Defaults to true, so MaximumThreads reports 1 and IsMultiThread reports false until a
        /// caller clears it.
        /// </summary>
        private bool mForceerSingleThread = true;
        /// <summary>
        /// Nesting depth of StartZoekSessie and SluitZoekSessie calls. The search session closes
        /// when the depth returns to zero.
        /// </summary>
        private int mZoekSessieCount;
        /// <summary>
        /// Nesting depth of BeginSerieInlezen and EindSerieInlezen calls. InitSerieGegevens is true
        /// while this is above zero.
        /// </summary>
        private int mInitSerieGegevens;
        private DateTime mDebugTraceTimeStart = DateTime.MinValue;
        private bool mDebugTrace;
        private bool mUndoRedoAan;
        private List<DhKozijnSerie> mStartSeries = new List<DhKozijnSerie>();
        /// <summary>
        /// Fallback manufacturer name. ActieveFabrikant returns it when no manufacturer can be read
        /// from the active segment's series.
        /// </summary>
        private string mTempFabrikant = "";
        /// <summary>
        /// Item key under which StartSessieVanuitGeometrie looks for the profile colour reference
        /// on an instance.
        /// </summary>
        internal static readonly Guid Kleur = new Guid("3b79af53-9ad4-48ed-887d-57de25818df9");
        /// <summary>
        /// Working-set baseline in bytes. It is captured by the first PreStartSessie and used by
        /// GeheugenGebruik.
        /// </summary>
        private long mMemoryUsed;
        private List<DhKozijnLayout> mLayoutInstellingen = new List<DhKozijnLayout>();
        /// <summary>
        /// Used as the ODSO criterion in the door-variant query of LeesDeurVarianten.
        /// </summary>
        private static readonly Guid BuitendeurStomp = new Guid("6617716d-b6bb-43ed-9743-45f3272ed84f");
        private static readonly Guid BuitendeurOpdek = new Guid("2efc9608-0ae5-41a7-9ce9-f90f02b91418");
        private static readonly Guid Roosterdeur = new Guid("ab7fd0b3-c8a2-40a3-8496-488cbcd80080");
        /// <summary>
        /// Temporary instance model created or reused by MaakModel. SluitSessie closes it only when
        /// this session created it.
        /// </summary>
        private DhGebouwModel.DhInstantiesModel mModel;
        /// <summary>
        /// Source of the increasing numbers handed out by GeefCadcodeVolgnummer.
        /// </summary>
        private int mCadcodeVolgnummer;
        /// <summary>
        /// Static and loaded at most once while it is non-empty. SluitSessie does not clear it, so
        /// the series stay available across sessions and session objects.
        /// </summary>
        private static List<DhKozijnSerie> mKozijnSeries = null;
        /// <summary>
        /// Static caches for glass and panel variants. They are filled on first call of
        /// LeesGlasVariantenSeries and LeesPaneelVariantenSeries and are not reset anywhere in this
        /// class.
        /// </summary>
        private static List<DhKozijnInbouwElementPlaat> mGlasSeries = null;
        private static List<DhKozijnInbouwElementPlaat> mPaneelSeries = null;
        /// <summary>
        /// HeeftStartVulling reports whether this is set. StartSessieVanuitGeometrie clears it at
        /// the start of each rebuild.
        /// </summary>
        private DhKozijnVulling mStartVulling;
        private DhKozijnSerieLicentie mSerieLicentie = DhKozijnSerieLicentie.Default;
        /// <summary>
        /// Fallback series. ActieveSerie returns it only when the active segment has no series.
        /// </summary>
        private DhKozijnSerie mTempSerie;
        private DhKozijnLayout mLayoutVoorkeur;
        /// <summary>
        /// Set when the source instance carries exactly one BDMS subobject that matches a loaded
        /// series.
        /// </summary>
        private DhKozijnSerie mFilterSerie;
        private DhKozijnProject mProject;

        private object LockObject = new object();
		#endregion

        // properties
        #region Publieke properties
        public bool GebruikHDHModel
        {
            get { return m_GebruikHDHModel; }
            set { m_GebruikHDHModel = value; }
        }

		/// <summary>
		/// Huidige kozijn tekeningsegment
		/// </summary>
        public FrameView Aanzicht
        {
            get
            {
                // Returns null when there is no frame or no active segment. Callers that
                // dereference Aanzicht need an active frame.
                if (Kozijn?.ActiefSegment != null)
                {
                    return Kozijn.ActiefSegment.Aanzicht;
                }
                return null;
            }
		}

		public string ActieveFabrikant
        {
            get
            {
                // The active segment itself is not null-checked. Any exception while walking
                // Serie.InfoMerk.Record is swallowed, and the getter falls back to mTempFabrikant.
                try
                {
                    if (((Kozijn != null) && (Kozijn.ActiefSegment.Serie != null)))
                    {
                        return Kozijn.ActiefSegment.Serie.InfoMerk.Record.Waarde;
                    }
                }
                catch (Exception ex)
                {
                }
                return mTempFabrikant;
            }
            set
            {
                // Only the fallback is stored. The active segment's series stays unchanged.
                mTempFabrikant = value;
            }
        }

        public DhKozijnSerie ActieveSerie
        {
            get
            {
                // The segment's series takes precedence. The setter writes only mTempSerie, so a
                // value set here shows only while the active segment has no series.
                if (((Kozijn != null) && (Kozijn.ActiefSegment != null)))
                {
                    if (Kozijn.ActiefSegment.Serie != null)
                    {
                        return Kozijn.ActiefSegment.Serie;
                    }
                }
                return mTempSerie;
            }
            set
            {
                mTempSerie = value;
            }
        }

		/// <summary>
		/// Maak de kozijn cache leeg. Deze functie moet erg voorzichtig gebruikt worden. Na het leeg maken
		/// worden in principe alle geheugen objecten opnieuw gemaakt. Dit kan een groot effect hebben op
		/// prestaties.
		/// </summary>
		public void ClearCache()
        {
            // Clears only the cache. History, errors and the frame stay as they are.
            Cache.Clear();
        }

        internal DhKozijnCache Cache
        {
            get
            {
                return mCache;
            }
            set
            {
                mCache = value;
            }
        }

        public int CacheCount
        {
            get
            {
                return Cache.Count;
            }
        }

        public DateTime DebugTraceTimeStart
        {
            get
            {
                return mDebugTraceTimeStart;
            }
            set
            {
                mDebugTraceTimeStart = value;
            }
        }
        
		public DhKozijnErrors Errors
        {
            get { return mErrors; }
            internal set { mErrors = value; }
		}

        public DhKozijnSerie FilterSerie
        {
          get { return mFilterSerie; }
        }

        public DhKozijnFlexConfig FlexConfiguratie
        {
            get
            {
                if (mFlexConfig == null)
                {
                    mFlexConfig = new DhKozijnFlexConfig();
                }
                return mFlexConfig;
            }
            set
            {
                mFlexConfig = value;
            }
        }

        public bool ForceerSingleThread
        {
            get { return mForceerSingleThread; }
            set { mForceerSingleThread = value; }
        }

		/// <summary>
		/// Hoeveelheid gebruikd geheugen in MB door het proces vanaf oproep DhKozijnSessie.StartSessie()
		/// </summary>
		public double GeheugenGebruik
        {
            get
            {
                // WorkingSet minus the baseline, both in bytes, is divided as long values before
                // the conversion to double. Example: a difference of 1,572,864 bytes gives 1, not
                // 1.5. Before PreStartSessie the baseline is 0, so the whole working set is
                // reported.
                return (Environment.WorkingSet - mMemoryUsed) / 1024 / 1024;
            }
        
		}
        
		public DhKozijnGeschiedenis Geschiedenis
        {
            get
            {
                return mGeschiedenis;
            }
            internal set
            {
                mGeschiedenis = value;
            }
        }

		/// <summary>
		/// Gebruiker waarvan de instellingen geladen moeten worden
		/// </summary>
        public IDhKozijnUser GebruikerInstellingen
        {
            get
            {
                // Throws a plain Exception rather than returning null, so user settings must be
                // assigned before any code reads them.
                if (mGebruikerInstellingen == null) throw new Exception("Nog geen instellingen gezet");
                return mGebruikerInstellingen;
            }
            set
            {
                mGebruikerInstellingen = value;
            }
		}

        public bool HeeftStartVulling { get { return mStartVulling != null; } }

        internal bool InitSerieGegevens
        {
            get
            {
                // The counter is not clamped. Begin and Eind calls must be paired for this flag to
                // reflect the nesting correctly.
                return mInitSerieGegevens > 0;
            }
        }

		/// <summary>
		/// De kleuren die gebruikt worden voor het tekenen van een kozijn
		/// </summary>
        public DhKozijnKleurSchema KleurSchema
        {
            get
            {
                // Falls back to the default colour scheme and keeps it, so later reads return the
                // same object.
                if (mKleurSchema == null) mKleurSchema = DhKozijnKleurSchema.Default;
                return mKleurSchema;
            }
            set
            {
                mKleurSchema = value;
            }
		}

		/// <summary>
		/// Het kozijn object
		/// </summary>
        public DhKozijn Kozijn
        {
            get
            {
                return mKozijn;
            }
            set
            {
                mKozijn = value;
                // Only a non-null frame initialises the history. Assigning null, as Reset does,
                // leaves the history as it is.
                if (mKozijn != null) Geschiedenis.Init();
            }

        }

		public DhKozijnAlgInfo KozijnAlgemeenInfo
        {
            get { return mKozijnAlgemeenInfo; }
        }

        public DhGebouwModel.DhInstantiesModel KozijnModel
        {
            get
            {
                return mModel;
            }
        }

        public List<DhKozijnSerie> KozijnSeries
        {
            get
            {
                // Triggers a database read when the static list is null or empty. An empty query
                // result is therefore queried again on every access.
                if ((mKozijnSeries == null || mKozijnSeries.Count == 0)) LeesKozijnSeries();
                return mKozijnSeries;
            }
        }
        

		public List<DhKozijnLayout> LayoutInstellingen
        {
            get { return mLayoutInstellingen; }
        }

        public DhKozijnLayout LayoutVoorkeur
        {
            get
            {
                if (mLayoutVoorkeur == null)
                {
                    // First() throws InvalidOperationException while LayoutInstellingen is empty.
                    // The list only gets its Default entry in PreStartSessie.
                    mLayoutVoorkeur = LayoutInstellingen.First();
                }
                return mLayoutVoorkeur;
            }
        }

        /// <summary>
        /// De applicatie kan multithreaded worden uitgevoerd
        /// </summary>
        public bool IsMultiThread
        {
            get
            {
                // Example: with ForceerSingleThread false and a processor count of 8 stored by
                // PreStartSessie, this returns true. With ForceerSingleThread true it returns
                // false whatever the count.
                if ((ForceerSingleThread))
                {
                    return false;
                }
                else
                {
                    return (MaximumThreads >= 2);
                }
            }
        }

        /// <summary>
        /// Hoeveel threads kunnen er gebruikt worden.
        /// </summary>
        public int MaximumThreads
        {
            get
            {
                // ForceerSingleThread overrides the stored count. The internal setter can change
                // mMaxThreads, but that has no effect until forcing is switched off.
                if ((ForceerSingleThread))
                {
                    return 1;
                }
                else
                {
                    return mMaxThreads;
                }
            }
            internal set { mMaxThreads = value; }
        }

        public DhKozijnProject Project
        {
            get
            {
                return mProject;
            }
            set
            {
                mProject = value;
            }
        }

		public DhKozijnSerieLicentie SerieLicentie
        {
            get { return mSerieLicentie; }
            set { mSerieLicentie = value; }
        }

        public DhKozijnVulling StartVulling
        {
            get { return mStartVulling; }
        }

		public bool Teken3DProfielenHorizontaal
        {
            get { return mTeken3DProfielHorizontaal; }
            set { mTeken3DProfielHorizontaal = value; }
        }

		public bool Teken3DProfielenVerticaal
        {
            get { return mTeken3DProfielVerticaal; }
            set { mTeken3DProfielVerticaal = value; }
        }

		public bool Teken3DInbouwelementen
        {
            get { return mTeken3DInbouwelementen; }
            set { mTeken3DInbouwelementen = value; }
        }

        public bool Trace
        {
            get
            {
                return mDebugTrace;
            }
            set
            {
                mDebugTrace = value;
                // Switching tracing on empties the error list, so the traced run starts without
                // earlier errors. Switching it off keeps them.
                if (mDebugTrace) Errors.Clear();
            }
        }

        public bool UndoRedoAan
        {
          get
          {
            return mUndoRedoAan;
          }
          set
          {
            mUndoRedoAan = value;
          }
        }

		public Guid ZoekSessieId
        {
            // Guid.Empty while no search session is open. StartZoekSessie and SluitZoekSessie set
            // and clear it.
            get { return mZoekSessieKozijn; }
		}

        #endregion
        #region Publieke methodes
        /// <summary>
        /// Maak van de huidige instellingen een doorstart. Dit houdt in dat alleen de huidige fabrikant en serie van belang
        /// zijn. Alle andere kozijn kenmerken worden genegeerd.
        /// </summary>
        public void MaakDoorstart(DhKozijnSerie serie)
        {
            // Requires user settings and a current frame. The getter throws when the settings are
            // missing, and a null Kozijn fails when IsGewijzigd is set. The serie name is
            // persisted immediately through SchrijfInstellingen.
            GebruikerInstellingen.ActieveSerie = serie.Naam;
            GebruikerInstellingen.SchrijfInstellingen();
            Kozijn.IsGewijzigd = true;
        }

        /// <summary>
        /// Aantal geneste aanroepen. Zolang dit >0 is worden serie gegevens tijdelijk gecacht.
        /// </summary>
        public void BeginSerieInlezen()
        {
            // Paired with EindSerieInlezen. SuspendGeometrieLezen and ResumeGeometrieLezen use the
            // same counter.
            mInitSerieGegevens++;
        }

		/// <summary>
		/// Reset de kozijn sessie. Geschiedenis wordt leeg gemaakt, De fouten worden leeg gemaakt en de cache
		/// wordt leeg gemaakt.
		/// </summary>
        public void Reset()
        {
            Geschiedenis.Clear();
            Errors.Clear();
            Cache.Clear();
            // Kozijn is cleared through the setter. Because the value is null, the history is not
            // initialised again after the Clear above.
            Kozijn = null;
        }

		/// <summary>
		/// Start een nieuwe kozijn sessie en als er nog een sessie aan de gang was wordt deze gesloten.
		/// </summary>
		public void StartSessie()
        {
            PreStartSessie();
            // The private overload calls PreStartSessie again. MaakModel only creates a model when
            // none exists, so the model is not replaced.
            StartSessie(new DhKozijn(1, null));
        }

		/// <summary>
		/// Start een nieuwe kozijn sessie op basis van een geometrisch kozijn-object. Als er nog een sessie
		/// aan de gang was wordt deze gestopt
		/// </summary>
		/// <param name="instantie">Instantie van de bron</param>
		/// <param name="alsOnderlegger">Als kozijn onderlegger </param>
		public void StartSessie(DhInstantie instantie, bool alsOnderlegger, DhGeGeometrie meeGegevenGeom = null)
        {
			PreStartSessie();
			Geschiedenis.Clear();
            // Without a source instance the session starts with a blank frame.
            if (instantie == null) {
                StartSessie(new DhKozijn(1, null));
                return;
            }
            // The mirror flag is read up front so it can be applied to the view of whichever frame
            // ends up being used.
            bool wasgespiegeld = instantie.GeefEigenschapWaarde<bool>(DhKozijnConst.Properties.GespiegeldGeplaatst, false);
            mProjectModelInstantie = instantie;
            DhKozijn kozijn;
            if (instantie.IsKozijn())
            {
				bool isGelezen = false;
					try
					{
						// The new frame is stored in mKozijn directly, which bypasses the Kozijn
						// setter, so the history is not initialised before Lees runs.
						kozijn = new DhKozijn(1, null);
						mKozijn = kozijn;
						DhGebouwModel.DhGebouwModel hdhInstantieMagasijn = null;
						if (GebruikHDHModel)
						{
							hdhInstantieMagasijn = Project?.Model;
							// The project model is passed only when it contains the instance's
							// ObjectId. The comparison with true also covers a null project model.
							if (hdhInstantieMagasijn?.BestaatInstantie(instantie.ObjectId) != true) hdhInstantieMagasijn = null;
						}
						kozijn.Lees(instantie, hdhInstantieMagasijn, alsOnderlegger);
						isGelezen = true;
					}
					catch
					{
						mKozijn = null;
						kozijn = null;
					}
				if (!isGelezen)
				{
					// Second route: an item under a fixed key that holds a DhExterneReferentie.
					// Before Inhoud is read, the document's cached content and the remembered
					// existence of its full path are cleared.
					DhItem dhItem2 = instantie.Items[new Guid("4cd1f0f3-ed75-4513-acfc-3fe57b47d2ba")];
					if (dhItem2 != null)
					{
						try
						{
							var exItemEi2 = dhItem2.Waarde as DhExterneReferentie;
							DhDocumentBeheer.VerwijderInhoud(exItemEi2.Document.BestandsNaam);
							DhBestandsSysteem.VergeetBestandBestaat(DhBestandsSysteem.GeefVolledigPad(exItemEi2.Document.BestandsNaam));
							kozijn = exItemEi2.Document.Inhoud as DhKozijn;
						}
						catch
						{
							// Any failure here, including a Waarde that is not a
							// DhExterneReferentie, leaves kozijn null.
							kozijn = null;
						}
					}
				}
				// When both routes fail, the session still starts, with a blank frame.
				if (kozijn == null) kozijn = new DhKozijn(1, null);
			}
            else
            {
                // While this flag is true, MaakModel reuses
                // DhKozijnInstantieManager.HuidigInstantieModel instead of creating a new model.
                // The flag is reset after the rebuild returns.
                DhKozijnInstantieManager.HergebruikModel = true;
                // A geometry supplied by the caller takes precedence over one extracted from the
                // instance.
                DhGeGeometrie geom = meeGegevenGeom == null ? DataExtractor.BepaalGeometrie(instantie) : meeGegevenGeom;
                StartSessieVanuitGeometrie(geom, instantie);
                DhKozijnInstantieManager.HergebruikModel = false;
                return;
            }
            // The private overload assigns Kozijn through the setter, which initialises the
            // history. The mirror flag is set afterwards on the active segment's view.
            StartSessie(kozijn);
            kozijn.ActiefSegment.Aanzicht.Gespiegeld = wasgespiegeld;
        }

        

        /// <summary>
        /// Rebuilds a frame from generic geometry, or from instance properties when geom is null.
        /// It collects a grid code and filling descriptions, picks a series, sizes the grid, builds
        /// one placement request per filling, applies the colour and places all fillings. The frame
        /// is written to the session returned by DhKozijnSessieFactory.Huidig(), while the series
        /// fields of this object are also set.
        /// </summary>
        public void StartSessieVanuitGeometrie(DhGeGeometrie geom, DhInstantie instantie)
        {
            //kozijn Tekeningsegment staat nog niet vast
            string gridCode = null;
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            List<string> vullingenInfo = new List<string>();
            // The instance manager is pointed at this session's temporary model before the frame
            // is created.
            DhKozijnInstantieManager.HuidigInstantieModel = mModel;
            // The assignment goes through the Kozijn setter, so the new frame starts with an
            // initialised history.
            sessie.Kozijn = new DhKozijn(1, instantie);
            DhKozijn kozijn = sessie.Kozijn;
            if (geom != null)
            {
                // Deferred LINQ query over the top-level 3D model. It keeps 2D planar placements
                // whose Code contains "DhGatDefinitie".
                var plaatsingen = from x in geom.Model3D where x is DhGe2DVlakvormigePlaatsing && ((DhGeModelPlaatsing)(x as DhGe2DVlakvormigePlaatsing)).Code.Contains("DhGatDefinitie") select x;
                DhGeElementen elementen = null;
                // The query itself is never null, so only the Count() test matters here. When no
                // match is found, the search descends through the first form-fixed placement's
                // definition and, if still empty, one level further.
                if (plaatsingen == null || plaatsingen.Count() == 0)
                {
                    var codeplaatsing = geom.Model3D.FirstOrDefault<DhGeElement>(x => x is DhGe3DVormvastePlaatsing) as DhGe3DVormvastePlaatsing;
                    if (codeplaatsing != null)
                    {
                        elementen = geom.ModelDefinities[codeplaatsing.Code].Elementen;
                        plaatsingen = from x in elementen where x is DhGe2DVlakvormigePlaatsing && ((DhGeModelPlaatsing)(x as DhGe2DVlakvormigePlaatsing)).Code.Contains("DhGatDefinitie") select x;
                        if (plaatsingen == null || plaatsingen.Count() == 0)
                        {
                            codeplaatsing = elementen.FirstOrDefault(x => x is DhGe3DVormvastePlaatsing) as DhGe3DVormvastePlaatsing;
                            if (codeplaatsing != null)
                            {
                                elementen = geom.ModelDefinities[codeplaatsing.Code].Elementen;
                                plaatsingen = from x in elementen where x is DhGe2DVlakvormigePlaatsing && ((DhGeModelPlaatsing)(x as DhGe2DVlakvormigePlaatsing)).Code.Contains("DhGatDefinitie") select x;
                            }
                        }
                    }
                    else
                    {
                        // An error is recorded only when the top level has no form-fixed placement
                        // at all. Processing continues with the empty query.
                        sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Inlezen " + instantie.Naam + ".dhg", "Geen VlakvormigePlaatsing data gevonden"));
                    }
                    // geen 2D plaatsing gevonden
                }
                if (plaatsingen == null) return;
				// Only the first placement that has TekstWaardes is read, because of the break
				// below. A Bron containing "Grid" (case-sensitive) sets the grid code, and a later
				// one overwrites it. A Bron containing "vulling" in any case adds its Doel as a
				// filling description.
				foreach (DhGe2DVlakvormigePlaatsing plaatsing in plaatsingen)
				{
					if (plaatsing.TekstWaardes != null)
					{
						foreach (DhStringMapping sm in plaatsing.TekstWaardes)
						{
							if (sm.Bron.Contains("Grid"))
							{
								gridCode = sm.Doel;
							}
							else if (sm.Bron.IndexOf("vulling", StringComparison.InvariantCultureIgnoreCase) >= 0)
							{
								vullingenInfo.Add(sm.Doel);
							}
						}
						break;
					}
				}
			}
            else
            {
                // Without geometry the grid code and filling descriptions come from instance
                // properties. The filling string is split into mappings by
                // DhKozijnVullingBeschrijvingMapper.
                gridCode = instantie.GeefEigenschapWaarde<string>(new Guid("4430f7e6-7c18-4213-a269-80961680f0db"), null);
                string vullingenS = instantie.GeefEigenschapWaarde<string>(new Guid("d7055041-d8e9-45a3-9f61-a5b29741cd7f"), null);
                if (vullingenS != null)
                {
                    foreach (DhStringMapping sm in DhKozijnVullingBeschrijvingMapper.Converteer(vullingenS))
                    {
                        vullingenInfo.Add(sm.Doel);
                    }
                }
            }
            bool wasgespiegeld = instantie.GeefEigenschapWaarde<bool>(DhKozijnConst.Properties.GespiegeldGeplaatst, false);
            // Applies the mirror flag to the new frame's view. It is set again below, after the
            // grid step replaces the view.
            sessie.Aanzicht.Gespiegeld = wasgespiegeld;

			// Series preselection only happens when the instance carries exactly one BDMS
			// subobject and that id matches a loaded series.
			mStartVulling = null;
			DhDbObjectenLijst merkseries = instantie.GeefDeelObjecten(DhDbKlasseEnum.BDMS);
			if (merkseries.Count == 1)
			{
				DhKozijnSerie kserie = KozijnSeries.Find(c => c.Id == merkseries[0].ObjectId);
				if (kserie != null)
				{
					if (kozijn != null && kozijn.ActiefSegment != null)
					{
						kozijn.ActiefSegment.Serie = kserie;
					}
					ActieveSerie = kserie;
					mFilterSerie = kserie;
				}
			}

            // A frame is built only when both a grid code and at least one filling description
            // were found. Otherwise the session keeps the blank frame.
            if ((gridCode != null && vullingenInfo.Count > 0))
            {
                // het is een kozijn
                LeesKozijnSeries();
                DhKozijnGrid grid = DhKozijnGrid.Nieuw(gridCode);
                if ((geom != null))
                {
                    // Zet de gridafmetingen
                    int j;
                    List<double> breedteList = new List<double>();
                    List<double> hoogteList = new List<double>();
                    // Exact names are tested before the "Breedte" and "Hoogte" prefixes, so the
                    // totals never land in the lists. Example: BreedteTotaal=2000, Breedte1=900,
                    // Breedte2=1100 gives breedteList [900, 1100]. Each Waarde must be a boxed
                    // double for the cast.
                    for (j = 0; j < geom.Parameters.Count; j++)
                    {
                        DhGeParameter parameter = geom.Parameters[j];
                        if (parameter.Naam.Equals("BreedteTotaal", StringComparison.InvariantCultureIgnoreCase))
                        {
                            double breedteTotaal = (double)(parameter.Waarde);
                        }
                        else if (parameter.Naam.Equals("DagBreedte", StringComparison.InvariantCultureIgnoreCase))
                        {
                            breedteList.Add((double)(parameter.Waarde));
                        }
                        else if (parameter.Naam.StartsWith("Breedte", StringComparison.InvariantCultureIgnoreCase))
                        {
                            breedteList.Add((double)(parameter.Waarde));
                        }
                        else if ((parameter.Naam.Equals("HoogteTotaal", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            double HoogteTotaal = (double)(parameter.Waarde);
                        }
                        else if (parameter.Naam.Equals("DagHoogte", StringComparison.InvariantCultureIgnoreCase))
                        {
                            hoogteList.Add((double)(parameter.Waarde));
                        }
                        else if (parameter.Naam.StartsWith("Hoogte", StringComparison.InvariantCultureIgnoreCase))
                        {
                            hoogteList.Add((double)(parameter.Waarde));
                        }
                    }
                    // Widths and heights are assigned to columns and rows by position. The grid
                    // built from gridCode must therefore have at least as many columns and rows as
                    // values collected.
                    for (j = 0; j < breedteList.Count; j++)
                    {
                        grid.KolomDefinities[j].Afmeting = breedteList[j];
                    }
                    for (j = 0; j < hoogteList.Count; j++)
                    {
                        grid.RijDefinities[j].Afmeting = hoogteList[j];
                    }
                }
                else
                {
                    double breedteTotaal = instantie.GeefEigenschapWaarde<double>(new Guid("c2c123b1-e132-4ea7-b872-003a713b7a77"),
                        0);
                    double hoogteTotaal = instantie.GeefEigenschapWaarde<double>(new Guid("56107afb-f602-4d56-91c5-703a5f26b97a"),
                        0);
                    //Probleem: het systeem kent alleen het totaal en niet de maatvoering per grid.
                }
                // The grid is updated after sizing. The active segment then gets a fresh
                // FrameView, which is why the mirror flag is applied again.
                grid.Update();
                kozijn.ActiefSegment.Grid = grid;
                kozijn.ActiefSegment.Aanzicht = new FrameView();
                kozijn.ActiefSegment.Aanzicht.Gespiegeld = wasgespiegeld;
                // Het kozijn-object.
                string serieNaam = "ontwerpkozijn hout";

                // When the "profiel" item has a relation, the related object's name from index 20
                // onward becomes the series search text. Names shorter than 20 characters make
                // Substring throw.
                DhItemOpbouw opbouw = instantie.Items["profiel"] as DhItemOpbouw;
                if (opbouw != null && opbouw.Relatie != null && opbouw.Relatie.Count > 0)
                {
                    Guid id = opbouw.Relatie[0];
                    DhDbObject objectTOP = instantie.Model.Objecten[id];
                    serieNaam = objectTOP.Naam.Substring(20);
                }
                // Series fallback chain: a name containing serieNaam, then a name containing
                // "buitenkozijn", then the exact name stored as the user's active series. The last
                // step needs user settings to be set.
                var kserie = sessie.KozijnSeries.Find(c => c.Naam.Contains(serieNaam));
                if (kserie == null) kserie = sessie.KozijnSeries.Find(c => c.Naam.Contains("buitenkozijn"));
                if (kserie == null)
                {
                    string laatste = sessie.GebruikerInstellingen.ActieveSerie;
                    kserie = sessie.KozijnSeries.Find(c => c.Naam == laatste);
                }
                if (kserie != null)
                {
                    sessie.ActieveSerie = kserie;
                    kozijn.ActiefSegment.Serie = kserie;
                }

                // The template choice is built from kserie even when no series was found.
                DhKozijnSjabloonKeuze sjablonen = new DhKozijnSjabloonKeuze(kserie);
                DhKozijnPlaatsRequests requests = new DhKozijnPlaatsRequests();
                DhKozijnInbouwElementPlaat startPaneel = null;
                DhKozijnVullingKeuzeItem item = null;
                DhKozijnProfielSet sjabloon;
                DhKozijnVulling startVulling = null;

                // De eventuele start vulling inlezen
                DhRelatie relx = instantie.GeefEigenschapWaarde<DhRelatie>(DhKozijnConst.Properties.Vulling, null);
                if (relx != null)
                {
                    DhInstantie x = instantie.Model[relx[0]] as DhInstantie;
                    if ((x != null))
                    {
                        startPaneel = new DhKozijnInbouwElementPlaat(x);
                    }
                }





                foreach (var gridVullingInfo in vullingenInfo)
                {
                    // Each description has the form indeling;code;direction, optionally followed
                    // by WxH, a wuid and width:count. Example "A1;IGS;Links": cell A1, inner side
                    // ('I'), data type 'G', window type 'S'. The code needs at least two
                    // characters. Without a third, the window type is '-'.
                    string[] gridVullingInfoParts = gridVullingInfo.Split(';');
                    string indeling = gridVullingInfoParts[0];
                    string codeVulling = gridVullingInfoParts[1];
                    string isGeheelTegelijk = gridVullingInfoParts[2];
                    char datatype = codeVulling[1];
                    char raamtype = codeVulling.Length > 2 ? codeVulling[2] : '-';
                    bool isBinnenZijde = (codeVulling[0] == 'I');
                    // The target cell is matched by its Indeling text. vlak is null when no cell
                    // of the grid has that value.
                    FrameGridCell vlak = grid.Vlakken.Find(c => c.Indeling == indeling);
                    DhKozijnVullingDraaiRichtingEnum richting = DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
                    // The third field is parsed case-insensitively as a
                    // DhKozijnVullingDraaiRichtingEnum name. An unknown name makes Enum.Parse
                    // throw.
                    richting = (DhKozijnVullingDraaiRichtingEnum)Enum.Parse(typeof(DhKozijnVullingDraaiRichtingEnum), isGeheelTegelijk, true);
                    double vullingDagHoogte = 0;
                    if (gridVullingInfoParts.Length > 3)
                    {
                        // An optional "WxH" field sets the cell's daylight height. double.Parse
                        // uses the current culture, so the decimal separator must match it.
                        string[] fullVullingDims = gridVullingInfoParts[3].Split('x');
                        double vullingDagBreedte = double.Parse(fullVullingDims[0]);
                        vullingDagHoogte = double.Parse(fullVullingDims[1]);
                        vlak.MaatInfo.DagHoogte = vullingDagHoogte;
                    }

                    // The side-dependent default profile template applies unless a branch below
                    // replaces it.
                    sjabloon = isBinnenZijde ? sjablonen.ProfielBinnen : sjablonen.ProfielBuiten;
                    // 'G' and 'P' are fixed fillings using the series' first fixed filling. 'P'
                    // also swaps in the template's panel as the start panel, and that panel stays
                    // selected for later descriptions.
                    if (datatype == 'G' || datatype == 'P')
                    {
                        if (datatype == 'P')
                        {
                            startPaneel = sjablonen.InbouwElementPaneel;
                        }
                        sjabloon = isBinnenZijde ? sjablonen.ProfielVastBinnen : sjablonen.ProfielVastBuiten;
                        startVulling = kserie.VullingVast.FirstOrDefault();
                        item = new DhKozijnVullingKeuzeItem(startVulling, sjabloon, startPaneel);
                    }
                    else if (datatype == 'R')
                    {
                        // 'R' takes the series' sash-window filling whose rebate type matches the
                        // side. The window profile replaces the default only when the template has
                        // one.
                        if (isBinnenZijde)
                        {
                            startVulling = kserie.VullingVleugelRaam.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                            if (sjablonen.HeeftProfielRaamBinnen)
                                sjabloon = sjablonen.ProfielRaamBinnen;
                        }

                        else
                        {
                            // buitenkant
                            startVulling = kserie.VullingVleugelRaam.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                            if (sjablonen.HeeftProfielRaamBuiten)
                                sjabloon = sjablonen.ProfielRaamBuiten;
                        }
                        item = new DhKozijnVullingKeuzeItem(startVulling, sjabloon, startPaneel);
                    }
                    else if (datatype == 'D')
                    {
                        // 'D' works like 'R', with the door filling and the door profiles.
                        if (isBinnenZijde)
                        {
                            startVulling = kserie.VullingVleugelDeur.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                            if (sjablonen.HeeftProfielDeurBinnen)
                                sjabloon = sjablonen.ProfielDeurBinnen;
                        }

                        else
                        {
                            // buitenkant
                            startVulling = kserie.VullingVleugelDeur.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                            if (sjablonen.HeeftProfielDeurBuiten)
                                sjabloon = sjablonen.ProfielDeurBuiten;
                        }
                        item = new DhKozijnVullingKeuzeItem(startVulling, sjabloon, startPaneel);
                    }
                    else if ((datatype == 'B') && (gridVullingInfoParts.Count() > 4))
                    {
                        string woninguuid = gridVullingInfoParts[4];
                        DhInstantie rekkende = null;
                        sessie.KozijnModel.VoegWuidStringToe(woninguuid, out rekkende);
                        var opdeurmaat = new DhKozijnVullingRekkendeRechthoek(new DhKozijnRekkendeRechthoek(rekkende));
                        if (isBinnenZijde)
                        {
                            if (sjablonen.HeeftProfielDeurBinnen)
                                sjabloon = sjablonen.ProfielDeurBinnen;
                        }

                        else
                        {
                            // buitenkant 								
                            if (sjablonen.HeeftProfielDeurBuiten)
                                sjabloon = sjablonen.ProfielDeurBuiten;
                        }

                        item = new DhKozijnVullingKeuzeItem(opdeurmaat, sjabloon);
                    }
                    // Window type 'S' with a fifth field stores that field as the grille wuid on
                    // the item.
                    if ((raamtype == 'S' && gridVullingInfoParts.Count() > 4))
                    {
                        item.RoosterWuid = gridVullingInfoParts[4];
                    }

                    FrameSize sizeInfo = null;

                    // An optional sixth field "width:count" is parsed as two integers for the
                    // FrameSize of the request.
                    if (gridVullingInfoParts.Count() > 5)
                    {
                        string[] vullingSize = gridVullingInfoParts[5].Split(':');
                        int basisRasterWidthF = int.Parse(vullingSize[0]);
                        int basisRasterCount = int.Parse(vullingSize[1]);
                        sizeInfo = new FrameSize(basisRasterWidthF, basisRasterCount);
                    }
                    DhKozijnPlaatsRequest request = new DhKozijnPlaatsRequest(item, richting, vlak, sizeInfo);
                    requests.Add(request);
                }
                DhKozijnProfielKleur kleuren = null;
                DhItemEigenschap eigKleur = instantie.Items[Kleur] as DhItemEigenschap;
                // The colour reference comes from Waarde, or from DefaultWaarde when Waarde holds
                // none. Profile colours are changed only when a reference was found.
                if ((eigKleur != null))
                {
                    DhKleurverwijzing kleurRef = null;
                    if (eigKleur.Waarde != null)
                    {
                        kleurRef = eigKleur.Waarde as DhKleurverwijzing;
                    }
                    if (kleurRef == null && eigKleur.DefaultWaarde != null) kleurRef = eigKleur.DefaultWaarde as DhKleurverwijzing;
                    if (kleurRef != null)
                    {
                        kleuren = new DhKozijnProfielKleur(kleurRef);
                    }

					if (kleuren != null)
					{
						sessie.Kozijn.ActiefSegment.Aanzicht.ProfielKleuren = kleuren;
					}
				}

                // The grid is updated again before placement, so cell sizes changed above, such as
                // DagHoogte, are taken into account.
                kozijn.ActiefSegment.Grid.Update();

				kozijn.ActiefSegment.Aanzicht.SnedesOptimaliseren = true;

                List<DhKozijnVullingPlaatsing> snedes = new List<DhKozijnVullingPlaatsing>();
                // All collected requests are placed in a single call, after cut optimisation has
                // been switched on.
                kozijn.ActiefSegment.Aanzicht.PlaatsVullingen(requests, out snedes, false);
            }

        }

		/// <summary>
		/// Start een nieuwe kozijn sessie en als er nog een sessie aan de gang was wordt deze gestopt
		/// </summary>
		private void StartSessie(DhKozijn kozijn)
        {
            // Order: prepare the session, drop the old history, make sure the series are loaded,
            // then assign the frame through the setter, which initialises a fresh history.
            PreStartSessie();
            Geschiedenis.Clear();
            LeesKozijnSeries();
            Kozijn = kozijn;
        }

		/// <summary>
		/// Start een zoeksessie voor de kozijn sessie
		/// </summary>
		public void StartZoekSessie()
        {
            // Reference-counted: only the first call opens a search session. Example: two starts
            // and one close leave the session open.
            mZoekSessieCount += 1;
            if (mZoekSessieKozijn == Guid.Empty) mZoekSessieKozijn = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("KozijnSessie", Zoektocht.DatabasePartitieGroepID, false, false);
        }

        /// <summary>
        /// Suspending and resuming geometry reading only moves the series nesting counter.
        /// </summary>
        public void ResumeGeometrieLezen() { EindSerieInlezen(); }
        public void SuspendGeometrieLezen() { BeginSerieInlezen(); }

		/// <summary>
		/// Sluit de kozijn sessie
		/// </summary>
		public void SluitSessie()
        {
            // Clears validation output, history, errors and cache, drops the frame and the
            // fallback series, and replaces the general info. The static series, glass and panel
            // lists are kept.
            DhKozijnValidatieUitvoer.Clear();
            Geschiedenis.Clear();
            Errors.Clear();
            Cache.Clear();
            mKozijn = null;
            mTempSerie = null;
            mKozijnAlgemeenInfo = new DhKozijnAlgInfo();
            mProjectModelInstantie = null;
            if ((mGebruikerInstellingen != null))
            {
                try
                {
                    // Exceptions while saving user settings are swallowed, so closing always
                    // continues.
                    mGebruikerInstellingen.SchrijfInstellingen();
                }
                catch (Exception ex)
                {
                }
            }
            DhKozijnGeometrieCache.Clear();
            // The model is closed only when MaakModel created it. A reused shared model stays
            // open. The field is cleared either way, so the next PreStartSessie creates or reuses
            // one again.
            if (ModelSluiten) mModel.Sluit();
            mModel = null;
        }

        /// <summary>
        /// Sluit de zoeksessie van de kozijn sessie
        /// </summary>
        public void SluitZoekSessie()
        {
            // An extra close while the count is already 0 drives it to -1. It is reset to 0
            // without another CloseZoekSessie. The session itself closes only on the step from 1
            // to 0.
            mZoekSessieCount -= 1;
            if (mZoekSessieCount < 0)
            {
                mZoekSessieCount = 0;
            }
            else if ((mZoekSessieCount == 0))
            {
                DhDbKluis2Manager.CloseZoekSessie(mZoekSessieKozijn);
                mZoekSessieKozijn = Guid.Empty;
            }
        }

        /// <summary>
        /// Aantal geneste aanroepen Serie inlezen door de klassen.
        /// </summary>
        public void EindSerieInlezen()
        {
            // Not clamped, so more Eind than Begin calls make InitSerieGegevens false until an
            // equal number of Begin calls follow.
            mInitSerieGegevens = mInitSerieGegevens - 1;
        }

		/// <summary>
		/// Standaard user instellingen meegeven
		/// </summary>
		public void ZetUserInstellingen(IDhKozijnUser UserInstellingen)
        {
            mGebruikerInstellingen = UserInstellingen;
        }

        public void ZetUserInstellingenValidatie()
        {
            mGebruikerInstellingen = DhKozijnGebruiker.Validatie;
        }

        /// <summary>
        /// Kozijn object teruggeven
        /// </summary>
        public void UndoRedo(DhKozijn kozijn)
        {
            // Bypasses the Kozijn setter, so the history is kept while the restored frame runs
            // Herstel. A null kozijn throws on the Herstel call.
            mKozijn = kozijn;
            mKozijn.Herstel();
        }

        internal int GeefCadcodeVolgnummer()
        {
            // Returns the current value, then increments: 0, 1, 2 and so on per session object.
            // SluitSessie does not reset it.
            int result = mCadcodeVolgnummer;
            mCadcodeVolgnummer++;
            return result;
        }

        /// <summary>
        /// Comparison for sorting. It orders by U-value when both values are present; with a null
        /// U-value the lifted comparisons are false and thickness decides. Example: U 1.1 against U
        /// 1.4 gives -1. Equal U-values fall through to thickness.
        /// </summary>
        private static int VergelijkUWaardes(DhKozijnInbouwElementPlaat x, DhKozijnInbouwElementPlaat y)
        {
            if (x.Uwaarde > y.Uwaarde && x.Uwaarde != null && y.Uwaarde != null)
            {
                return 1;
            }
            if (x.Uwaarde < y.Uwaarde && x.Uwaarde != null && y.Uwaarde != null)
            {
                return -1;
            }
            if (x.Dikte > y.Dikte)
            {
                return 1;
            }
            if (x.Dikte < y.Dikte)
            {
                return -1;
            }
            return 0;
		}

		public List<DhKozijnInbouwElementPlaat> LeesGlasVariantenSeriesKnijpenOpDikte(bool alleenDubbelGlas = true, bool negeerInbouw = true, bool alleenAbstract = false)
		{
			// The accepted thickness range spans all fixed glazing systems of the active series.
			// Example: systems of 20–34 and 24–44 give [20, 44]. Without any system the range
			// stays 1000..0 and no variant passes.
			double min = 1000;
			double max = 0;
			foreach (DhKozijnBeglazingsysteem beglazingsysteem in ActieveSerie.BeglazingsystemenVast)
			{
				if (beglazingsysteem.MinimalePlaatdikte < min) min = beglazingsysteem.MinimalePlaatdikte;
				if (beglazingsysteem.MaximalePlaatdikte > max) max = beglazingsysteem.MaximalePlaatdikte;
			}
			List<DhKozijnInbouwElementPlaat> glasVarianten = LeesGlasVariantenSeries();
			List<DhKozijnInbouwElementPlaat> varianten = new List<DhKozijnInbouwElementPlaat>();
			foreach (DhKozijnInbouwElementPlaat variant in glasVarianten)
			{
				// Name filters compare lower-cased names. By default only names containing
				// "dubbel" pass, and names containing "ingebouwde" are dropped.
				if (alleenDubbelGlas && !variant.Naam.ToLower().Contains("dubbel")) continue;
				if (negeerInbouw && variant.Naam.ToLower().Contains("ingebouwde")) continue;
				if (alleenAbstract && !variant.BronInstantie.GeefDeelObjectIds().Contains(GalreLin.ODMS.Abstract)) continue;
				if (variant.Dikte < min) continue;
				if (variant.Dikte > max) continue;
				varianten.Add(variant);
			}
			// Sorting ascending and then reversing yields the highest U-value, then the greatest
			// thickness, first. The sort works on a new list, so the shared glass cache keeps its
			// order.
			varianten.Sort(VergelijkUWaardes);
			varianten.Reverse();
			return varianten;
		}

		public bool SelecteerNieuweVasteVulling(DhKozijnInbouwElementPlaat nieuwGlasOfPaneel)
		{
			var nieuwElement = nieuwGlasOfPaneel;
			if (nieuwElement == null) return false;
			bool isNieuwGlas = nieuwElement.IsDoorzichtig;
			// Only fixed placements of the same kind, glass or opaque, as the new element are
			// changed. Placements already using the same instance ObjectId are skipped. The view
			// is redrawn after each replacement.
			foreach (var kozijn in Aanzicht.AlleVullingen)
			{
				var vastKozijn = kozijn as DhKozijnVullingVastPlaatsing;
				if (vastKozijn == null) continue;
				if (isNieuwGlas && vastKozijn.InbouwElement.IsDoorzichtig == false) continue;
				if (! isNieuwGlas && vastKozijn.InbouwElement.IsDoorzichtig) continue;
				if (nieuwElement.Instantie.ObjectId == vastKozijn.InbouwElement.Instantie.ObjectId) continue;
				vastKozijn.VervangInbouwelement(nieuwElement.Instantie);
				Aanzicht.Herteken();
			}


			// After the view, the frame's instance is updated. A frame with fillings has its
			// matching fillings replaced recursively. A design frame has the single instance in
			// its BuildingPartFilling relation replaced and the old instance deleted.
			DhBasisGuidLijst objectIds = Kozijn.Instantie.GeefDeelObjectIds();
			if (objectIds.Contains(GalreLin.BDOPB.KozijnMetVulling))
			{
				VervangGlasOfPaneel(Kozijn.Instantie, nieuwElement.Instantie);
			}
			else if (objectIds.Contains(GalreLin.BDOPB.Ontwerpkozijn))
			{
				DhInstantie gevonden = null;
				DhItemOpbouw dhItem = Kozijn.Instantie.Items[GalreLin.Property.BuildingPartFilling] as DhItemOpbouw;
				if (dhItem != null && dhItem.Relatie != null && dhItem.Relatie.Count > 0)
				{
					gevonden = Kozijn.Instantie.Model.Objecten[dhItem.Relatie[0]] as DhInstantie;
				}
				if (gevonden != null)
				{
					VervangInstantie(Kozijn.Instantie, gevonden, nieuwGlasOfPaneel.Instantie, dhItem.ObjectId);
					(gevonden.Model.InstantiesModel as DhGebouwModel.DhInstantiesModel).VerwijderInstantie(gevonden.ObjectId);

				}

			}
			// The U-value is computed again from the changed frame and stored on its instance
			// under a fixed property key.
			double Uwaarde = FrameNormCalculator.Uwaarde(Kozijn);
			DhKozijnInstantieManager.ZetEigenschapWaarde(Kozijn.Instantie, new Guid("92b19ba8-ffba-45e0-a6cb-5034a4761a29"), Uwaarde, true);
			return true;
		}

		private void VervangGlasOfPaneel(DhInstantie instantie, DhInstantie nieuweInstantie)
		{
			bool glas = true;
			// The kind to replace is chosen by name: a new instance whose name contains "paneel"
			// replaces panel fillings, anything else replaces glass fillings.
			if (nieuweInstantie.Naam.ToLower().Contains("paneel")) glas = false;
			DhItemOpbouw dhItemVullingen = instantie.Items["vullingen"] as DhItemOpbouw;
			// Fillings are looked up under "vullingen" first and under "vulling" when that item is
			// missing or has no relations.
			if (dhItemVullingen == null || dhItemVullingen.Relatie == null) dhItemVullingen = instantie.Items["vulling"] as DhItemOpbouw;
			if (dhItemVullingen != null && dhItemVullingen.Relatie != null && dhItemVullingen.Relatie.Count > 0)
			{
				for (int i = 0; i < dhItemVullingen.Relatie.Count; i++)
				{
					DhInstantie instantieVullingen = Kozijn.Instantie.Model.Objecten[dhItemVullingen.Relatie[i]] as DhInstantie;
					if (instantieVullingen != null)
					{
						// A child of the wanted kind is replaced by a copy and then deleted. Any
						// other child is searched again for nested fillings. Lookups always go
						// through the model of the session frame's instance.
						if ((instantieVullingen.GeefDeelObjectIds().Contains(GalreLin.ODSO.Glasvulling) && glas) || instantieVullingen.GeefDeelObjectIds().Contains(GalreLin.ODSO.Paneelvulling) && glas == false)
						{
							VervangInstantie(instantie, instantieVullingen, nieuweInstantie, dhItemVullingen.ObjectId);
							(instantieVullingen.Model.InstantiesModel as DhGebouwModel.DhInstantiesModel).VerwijderInstantie(instantieVullingen.ObjectId);
						}
						else
						{
							VervangGlasOfPaneel(instantieVullingen, nieuweInstantie);
						}
					}
				}

			}

		}

		public bool SelecteerNieuwMateriaal(DhInstantiesModel InstantiesModel, DhKozijnSerie nieuweSerie, out DhInstantie nieuweInstantie)
		{
			nieuweInstantie = null;
			if (nieuweSerie == null) return false;
			// The current layout is captured in an XML template before the series changes. After
			// the switch it is written back onto the segment. The colours are saved first and set
			// back, so the switch does not reset them.
			DhKozijnSjabloon sjabloon = new DhKozijnSjabloon(new XmlDocument(), true);
			DhKozijnSegment activeSegment = Kozijn.ActiefSegment;
			sjabloon.leesKozijn(activeSegment);

			string naam = Kozijn.Instantie.Naam;
			string grondstofNaam = Kozijn.Instantie.GeefEigenschapWaarde<string>(GalreLin.Property.MaterialMaterialId, null);
			DhKozijnProfielKleur deKleuren = Kozijn.ActiefSegment.Aanzicht.ProfielKleuren;
			Kozijn.ActiefSegment.Serie = nieuweSerie;
			if (!sjabloon.schrijfKozijn(Kozijn.ActiefSegment))
			{
				return false;
			}
			Kozijn.ActiefSegment.Aanzicht.ProfielKleuren = deKleuren;
			Kozijn.ActiefSegment.Aanzicht.Herteken();
			Kozijn.ActiefSegment.Aanzicht.MaakGeometrie();
			DhKozijnDocument document;
			// The changed frame is saved into the given model as a new instance. Only after a
			// successful save is the material word in its name replaced.
			bool returnvalue = Kozijn.OpslaanIn(InstantiesModel, out document, out nieuweInstantie, false);
			if (returnvalue)
			{
				if (grondstofNaam != null)
				{
					naam = VervangGrondstofInNaam(naam, grondstofNaam, nieuweSerie.Naam);
					nieuweInstantie.WijzigNaam(naam);
				}

			}
			return returnvalue;
		}

		private string VervangGrondstofInNaam(string invoer, string materiaalDeel, string nieuweSerie)
		{
			// Example: invoer "Kozijn Hout 01", materiaalDeel "hout", serie "Kunststof X" gives
			// "kozijn kunststof 01". The result is always lower case. materiaalDeel only matches
			// when given in lower case. The first listed material found in the series name wins.
			string lowerInvoer = invoer.ToLower();
			List<string> materialen = new List<string> { "hout", "kunststof", "aluminium", "staal" };
			if (lowerInvoer.Contains(materiaalDeel))
			{
				string lowerSerie = nieuweSerie.ToLower();
				foreach (string murk in materialen)
				{
					if (lowerSerie.Contains(murk))
					{
						lowerInvoer = lowerInvoer.Replace(materiaalDeel, murk);
						break;
					}
				}
			}
			return lowerInvoer;
		}

		private void VervangInstantie(DhInstantie ouder, DhInstantie oud, DhInstantie nieuw, Guid opbouwId)
		{
			var instantieModel = ouder.Model.InstantiesModel as DhInstantiesModel;
			// The new instance tree is copied into the parent's model. Only when the copy succeeds
			// is the old child unlinked from the parent's build-up item, the copy linked in its
			// place and the old properties propagated to it. The old instance is not deleted here;
			// callers remove it.
			DhInstantie test = instantieModel.KopieerInstantieBoom(nieuw);
			if (test != null)
			{
				instantieModel.OntkoppelInstantie(oud.ObjectId, opbouwId, ouder.ObjectId);
				instantieModel.KoppelInstantie(test.ObjectId, opbouwId, ouder.ObjectId);
                InstantieManager.PropageerInstantieEigenschappen(test, oud);
			}
		}

        public bool SetGridSizes(DhKozijnGrid kozijnGrid)
        {

            // The grid is replaced, the view redrawn and the stored U-value recomputed, as after a
            // filling change.
            Kozijn.ActiefSegment.Grid = kozijnGrid;
            Aanzicht.Herteken();
            double Uwaarde = FrameNormCalculator.Uwaarde(Kozijn);
            DhKozijnInstantieManager.ZetEigenschapWaarde(Kozijn.Instantie, new Guid("92b19ba8-ffba-45e0-a6cb-5034a4761a29"), Uwaarde, true);
            return true;
        }

		public List<DhKozijnVullingRekkendeRechthoek> LeesDeurVarianten()
		{
			List<DhKozijnVullingRekkendeRechthoek> varianten = new List<DhKozijnVullingRekkendeRechthoek>();
			List<iDhDbZoekDeelOpdracht> opdrachten = new List<iDhDbZoekDeelOpdracht>();
			// The query holds two subobject criteria, a request for the result and a reset of the
			// search state, run in that order in the open search session. Unlike glass and panel,
			// the result is not cached.
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterVastInbouw = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.ODSO, true, BuitendeurStomp);
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterKozijnPaneel = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.ODMS, true, new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
			DhDbGeefZoekResultaatZoekDeelOpdracht geefDeelFilter = new DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);
			DhDbResetZoekDeelOpdracht reset = new DhDbResetZoekDeelOpdracht();
			opdrachten.Add(filterVastInbouw);
			opdrachten.Add(filterKozijnPaneel);
			opdrachten.Add(geefDeelFilter);
			opdrachten.Add(reset);

			var res = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mZoekSessieKozijn, opdrachten).ToArray();
			foreach (var r in res)
			{
				DhDbDatabaseZoekResultaat x = (DhDbDatabaseZoekResultaat)r;
				if (x != null)
				{
					// Entry i owns the subobjects from its DoIndex up to the next entry's DoIndex.
					// The last entry therefore only marks the end and is never turned into a
					// variant. Entries with the listed Populariteit values are skipped.
					for (int i = 0; i < x.BoZoekRes.Count - 1; i++)
					{
						bool heeftControleFout = false;
						if (x.BoZoekRes[i].Populariteit == 96 || x.BoZoekRes[i].Populariteit == 95 || x.BoZoekRes[i].Populariteit == 90 || x.BoZoekRes[i].Populariteit == 89)
                            continue;

                        DhBasisGuidLijst deelInstanties = new DhBasisGuidLijst();
						for (int d = x.BoZoekRes[i].DoIndex; d < x.BoZoekRes[i + 1].DoIndex; d++)
						{
							deelInstanties.Add(x.DoZoekRes[d].DoId);
						}

						if (!heeftControleFout)
						{
							DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, x.BoZoekRes[i].BoId, deelInstanties, DhKozijnSessieFactory.Huidig().KozijnModel);
							DhItemDeelObject meerCodes = instantie.Items["Merk serie"] as DhItemDeelObject;
							DhDeelObject merkKlasse = instantie.Model[meerCodes.Relatie[0]] as DhDeelObject;
							// With a limited licence, variants whose series subobject is not
							// licensed are left out.
							if (!SerieLicentie.Onbeperkt)
							{
								if (!SerieLicentie.HeeftLicentie(merkKlasse.ObjectId)) continue;
							}
							DhKozijnVullingRekkendeRechthoek rekkende = new DhKozijnVullingRekkendeRechthoek(new DhKozijnRekkendeRechthoek(instantie));
							varianten.Add(rekkende);
						}

					}
				}

			}

			return varianten;
		}

		/// <summary>
		/// Lees alle series met material = glas
		/// </summary>
		public List<DhKozijnInbouwElementPlaat> LeesGlasVariantenSeries()
		{
			// Cached in a static list: only the first call queries the database. Later calls
			// return the same list object.
			if (mGlasSeries != null)
			{
				return mGlasSeries;
			}
			List<iDhDbZoekDeelOpdracht> opdrachten = new List<iDhDbZoekDeelOpdracht>();
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterMateriaal = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.ODSO, true, new Guid("9d5053ab-5b3b-449f-9f32-197d43e4c6e5"));
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterKozijnPaneel = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.ODMS, true, new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
			DhDbGeefZoekResultaatZoekDeelOpdracht geefDeelFilter = new DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);
			DhDbResetZoekDeelOpdracht reset = new DhDbResetZoekDeelOpdracht();
			opdrachten.Add(filterMateriaal);
			opdrachten.Add(filterKozijnPaneel);
			opdrachten.Add(geefDeelFilter);
			opdrachten.Add(reset);

			var res = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mZoekSessieKozijn, opdrachten).ToArray();
			mGlasSeries = new List<DhKozijnInbouwElementPlaat>();
			foreach (var r in res)
			{
				// The hard cast throws for a result of another type. The null check only skips
				// null entries.
				DhDbDatabaseZoekResultaat x = (DhDbDatabaseZoekResultaat)r;
				if (x != null)
				{
					for (int i = 0; i < x.BoZoekRes.Count - 1; i++)
					{
						bool heeftControleFout = false;
						if (x.BoZoekRes[i].Populariteit == 96 || x.BoZoekRes[i].Populariteit == 95 || x.BoZoekRes[i].Populariteit == 90 || x.BoZoekRes[i].Populariteit == 89)
							continue;

						DhBasisGuidLijst deelInstanties = new DhBasisGuidLijst();
						for (int d = x.BoZoekRes[i].DoIndex; d < x.BoZoekRes[i + 1].DoIndex; d++)
						{
							deelInstanties.Add(x.DoZoekRes[d].DoId);
						}

						if (!heeftControleFout)
						{
							DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, x.BoZoekRes[i].BoId, deelInstanties, DhKozijnSessieFactory.Huidig().KozijnModel);
							DhItemDeelObject meerCodes = instantie.Items["Merk serie"] as DhItemDeelObject;
							DhDeelObject merkKlasse = instantie.Model[meerCodes.Relatie[0]] as DhDeelObject;
							DhItem kenmerkend = instantie.Items["kenmerkende grondstof"];
							DhItem code = instantie.Items["GR_CODE"];
							DhItem nlsfb = instantie.Items["NL-Sfb tabel 1"];
							string sfb = "";
							if (nlsfb != null && nlsfb.Waarde != null)
							{
								sfb = nlsfb.Waarde.ToString();
							}
							// A variant is kept only when both "kenmerkende grondstof" and
							// "GR_CODE" have values, and its series is licensed or the licence is
							// unlimited.
							if (kenmerkend != null && kenmerkend.Waarde != null && code != null && code.Waarde != null)
							{
								if (!SerieLicentie.Onbeperkt)
								{
									if (!SerieLicentie.HeeftLicentie(merkKlasse.ObjectId)) continue;
								}
								DhKozijnInbouwElementPlaat variant = new DhKozijnInbouwElementPlaat(instantie);
								mGlasSeries.Add(variant);
							}
						}

					}
				}

			}

			return mGlasSeries;
		}

		public List<DhKozijnInbouwElementPlaat> LeesPaneelVariantenSeriesKnijpenOpDikte(bool alleenAbstract = true)
		{
			double min = 1000;
			double max = 0;
			// Reads the thickness range and the panel list from the session returned by
			// DhKozijnSessieFactory.Huidig(), not necessarily from this object.
			foreach (DhKozijnBeglazingsysteem beglazingsysteem in DhKozijnSessieFactory.Huidig().ActieveSerie.BeglazingsystemenVast)
			{
				if (beglazingsysteem.MinimalePlaatdikte < min) min = beglazingsysteem.MinimalePlaatdikte;
				if (beglazingsysteem.MaximalePlaatdikte > max) max = beglazingsysteem.MaximalePlaatdikte;
			}
			List<DhKozijnInbouwElementPlaat> variantenTeVervangen = DhKozijnSessieFactory.Huidig().LeesPaneelVariantenSeries();
			List<DhKozijnInbouwElementPlaat> varianten = new List<DhKozijnInbouwElementPlaat>();
			foreach (DhKozijnInbouwElementPlaat variant in variantenTeVervangen)
			{
				if (alleenAbstract == true && variant.BronInstantie.GeefDeelObjectIds().Contains(GalreLin.ODMS.Abstract) == false) continue;
				// Example: "Sandwichpaneel 24mm" passes the name checks, while "Sandwich
				// glaspaneel" is dropped because it contains "glas". A name must contain
				// "sandwich" to pass.
				string lowerNaam = variant.Naam.ToLower();
				if (lowerNaam.Contains("plaat") || lowerNaam.Contains("glas")) continue;
				if ((lowerNaam.Contains("sandwich") == false)) continue;
				if (variant.Dikte < min) continue;
				if (variant.Dikte > max) continue;
				varianten.Add(variant);
			}
			// Same ordering as for glass: highest U-value first, ties broken by greatest
			// thickness.
			varianten.Sort(VergelijkUWaardes);
			varianten.Reverse();
			return varianten;
		}

		/// <summary>
		/// Lees alle series met material = paneel
		/// </summary>
		public List<DhKozijnInbouwElementPlaat> LeesPaneelVariantenSeries()
		{
			// Same query shape and filters as LeesGlasVariantenSeries, with a different material
			// criterion and its own static cache.
			if (mPaneelSeries != null)
			{
				return mPaneelSeries;
			}
			List<iDhDbZoekDeelOpdracht> opdrachten = new List<iDhDbZoekDeelOpdracht>();
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterMateriaal = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.ODSO, true, new Guid("600e3a76-3420-4d87-a074-2ce968c10a7f"));
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterKozijnPaneel = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.ODMS, true, new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
			DhDbGeefZoekResultaatZoekDeelOpdracht geefDeelFilter = new DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);
			DhDbResetZoekDeelOpdracht reset = new DhDbResetZoekDeelOpdracht();
			opdrachten.Add(filterMateriaal);
			opdrachten.Add(filterKozijnPaneel);
			opdrachten.Add(geefDeelFilter);
			opdrachten.Add(reset);

			var res = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mZoekSessieKozijn, opdrachten).ToArray();
			mPaneelSeries = new List<DhKozijnInbouwElementPlaat>();
			foreach (var r in res)
			{
				DhDbDatabaseZoekResultaat x = (DhDbDatabaseZoekResultaat)r;
				if (x != null)
				{
					for (int i = 0; i < x.BoZoekRes.Count - 1; i++)
					{
						bool heeftControleFout = false;
						if (x.BoZoekRes[i].Populariteit == 96 || x.BoZoekRes[i].Populariteit == 95 || x.BoZoekRes[i].Populariteit == 90 || x.BoZoekRes[i].Populariteit == 89)
							continue;

						DhBasisGuidLijst deelInstanties = new DhBasisGuidLijst();
						for (int d = x.BoZoekRes[i].DoIndex; d < x.BoZoekRes[i + 1].DoIndex; d++)
						{
							deelInstanties.Add(x.DoZoekRes[d].DoId);
						}

						if (!heeftControleFout)
						{
							DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, x.BoZoekRes[i].BoId, deelInstanties, DhKozijnSessieFactory.Huidig().KozijnModel);
							DhItemDeelObject meerCodes = instantie.Items["Merk serie"] as DhItemDeelObject;
							DhDeelObject merkKlasse = instantie.Model[meerCodes.Relatie[0]] as DhDeelObject;
							DhItem kenmerkend = instantie.Items["kenmerkende grondstof"];
							DhItem code = instantie.Items["GR_CODE"];
							DhItem nlsfb = instantie.Items["NL-Sfb tabel 1"];
							string sfb = "";
							if (nlsfb != null && nlsfb.Waarde != null)
							{
								sfb = nlsfb.Waarde.ToString();
							}
							if (kenmerkend != null && kenmerkend.Waarde != null && code != null && code.Waarde != null)
							{
								if (!SerieLicentie.Onbeperkt)
								{
									if (!SerieLicentie.HeeftLicentie(merkKlasse.ObjectId)) continue;
								}
								DhKozijnInbouwElementPlaat variant = new DhKozijnInbouwElementPlaat(instantie);
								mPaneelSeries.Add(variant);
							}
						}

					}
				}

			}

			return mPaneelSeries;
		}

		/// <summary>
		/// Lees alle kozijn series uit de database
		/// </summary>
		private void LeesKozijnSeries()
		{
			// A non-empty static list means the series were already read, so no query runs again.
			if ((mKozijnSeries != null && mKozijnSeries.Count > 0)) return;
			mKozijnSeries = new List<DhKozijnSerie>();
			List<iDhDbZoekDeelOpdracht> opdrachten = new List<iDhDbZoekDeelOpdracht>();
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterBouwdeel = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.BDSO, true, new Guid("95b22055-1b43-4856-b9c8-647bf47d56f3"));
			DhDbDeelObjectCriteriumZoekDeelOpdracht filterPublic = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.BDKM, true, new Guid("e7c4eaf9-1232-4be5-ac54-7ad15ec1e5a4"));
			DhDbGeefZoekResultaatZoekDeelOpdracht geefDeelFilter = new DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);
			DhDbResetZoekDeelOpdracht reset = new DhDbResetZoekDeelOpdracht();
			opdrachten.Add(filterBouwdeel);
			opdrachten.Add(filterPublic);
			opdrachten.Add(geefDeelFilter);
			opdrachten.Add(reset);

			var res = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mZoekSessieKozijn, opdrachten).ToArray();
			for (int j = 0; j < res.Length; j++)
			{
				var r = res[j];
				DhDbDatabaseZoekResultaat resultaat = (DhDbDatabaseZoekResultaat)r;
				if (resultaat != null)
				{
					for (int i = 0; i < resultaat.BoZoekRes.Count - 1; i++)
					{
						bool heeftControleFout = false;
						if (resultaat.BoZoekRes[i].Populariteit == 96 || resultaat.BoZoekRes[i].Populariteit == 95 || resultaat.BoZoekRes[i].Populariteit == 90 || resultaat.BoZoekRes[i].Populariteit == 89) continue;

						DhBasisGuidLijst deelInstanties = new DhBasisGuidLijst();
						// Subobject ids are collected for entry i. If any of them is already the
						// Id of a loaded series, the entry is marked and skipped as a duplicate.
						for (int d = resultaat.BoZoekRes[i].DoIndex; d < resultaat.BoZoekRes[i + 1].DoIndex; d++)
						{
							deelInstanties.Add(resultaat.DoZoekRes[d].DoId);
							if (mKozijnSeries.Find(c => c.Id == resultaat.DoZoekRes[d].DoId) != null)
							{
								heeftControleFout = true;
								break;
							}
						}

						if (!heeftControleFout)
						{
							DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, resultaat.BoZoekRes[i].BoId, deelInstanties, DhKozijnSessieFactory.Huidig().KozijnModel);
							DhItem isProduct = instantie.Items[new Guid("3c799012-f7d2-4594-8c94-cf3b86ad2062")];
							// Only instances whose boolean item under a fixed key is true become
							// series.
							if (isProduct != null && isProduct.Waarde != null && (bool)isProduct.Waarde)
							{
								//naam serie
								DhItemDeelObject meerCodes = instantie.Items["Merk serie"] as DhItemDeelObject;
								DhDeelObject merkKlasse = instantie.Model[meerCodes.Relatie[0]] as DhDeelObject;
								DhItem kenmerkend = instantie.Items["kenmerkende grondstof"];
								DhItem code = instantie.Items["GR_CODE"];
								// Default passed when the instance has no NL-Sfb value.
								string sfb = "31";
								DhItem nlsfb = instantie.Items["NL-Sfb tabel 1"];
								if (nlsfb != null && nlsfb.Waarde != null)
								{
									sfb = nlsfb.Waarde.ToString();
								}
								// A series needs both "kenmerkende grondstof" and "GR_CODE"
								// values, and a licence for its series subobject unless the
								// licence is unlimited.
								if (kenmerkend != null && kenmerkend.Waarde != null && code != null && code.Waarde != null)
								{
									if (!SerieLicentie.Onbeperkt)
									{
										if (!SerieLicentie.HeeftLicentie(merkKlasse.ObjectId)) continue;
									}
									DhKozijnSerie serie = new DhKozijnSerie(merkKlasse, kenmerkend.Waarde.ToString(), code.Waarde.ToString(), sfb, instantie.Populariteit);
									DhItem uwaarde = instantie.Items[new Guid("b5f140d3-f8b8-495c-ba34-425b46db3490")];
									if (uwaarde != null && uwaarde.Waarde != null)
									{
										double uw = 0;
										// The U-value is parsed with double.TryParse in the
										// current culture. When parsing fails the series keeps its
										// default value.
										if (double.TryParse(uwaarde.Waarde.ToString(), out uw))
										{
											serie.Uwaarde = uw;
										}
									}
									mKozijnSeries.Add(serie);
								}
							}
						}

					}
				}

			}
        }

		/// <summary>
		/// LEs de layout instellingen voor de verschillende layouts
		/// </summary>
		private void LeesLayoutInstellingen()
        {
            // Adds the default layout and makes the first entry of the list the preference.
            mLayoutInstellingen.Add(DhKozijnLayout.Default);
            mLayoutVoorkeur = mLayoutInstellingen.First();
        }

        /// <summary>
        /// True only when MaakModel created mModel itself. SluitSessie uses it to decide whether to
        /// close the model.
        /// </summary>
        private bool ModelSluiten { get; set; }

        /// <summary>
        /// Magazijn om tijdelijk de instanties in op te slaan.
        /// </summary>
        internal void MaakModel()
        {
            // Does nothing while a model exists. With reuse requested and a shared model
            // available, that model is taken without ownership. Otherwise a new project store is
            // created on the search model, named and registered as the shared model.
            if ((mModel == null))
            {
                ModelSluiten = true;
                if (DhKozijnInstantieManager.HergebruikModel)
                {
                    if ((DhKozijnInstantieManager.HuidigInstantieModel != null))
                    {
                        mModel = DhKozijnInstantieManager.HuidigInstantieModel;
                        ModelSluiten = false;
                        return;
                    }
                }
                mModel = new DhGebouwModel.DhProjectMagazijn();
                mModel.Nieuw(CYMELIA.Zoektocht.Model);
                mModel.ZetModelNaam("Kozijn wijzig tijdelijk model");
                DhKozijnInstantieManager.HuidigInstantieModel = mModel;
            }
        }

        public void PreStartSessie()
        {
            // The memory baseline is captured once per object, so GeheugenGebruik measures from
            // the first session start.
            if ((mMemoryUsed <= 0))
            {
                mMemoryUsed = Environment.WorkingSet;
            }
            // Refreshed on every start, whatever ForceerSingleThread says.
            mMaxThreads = Environment.ProcessorCount;

            MaakModel();
            LeesLayoutInstellingen();
            // Scans the BOT tree and stores the positions of two entries in DhKozijnConst.
            // Guid.ToString() gives lower-case hyphenated text, so the case labels must be written
            // in that form.
            for (int i = 0; i < CYMELIA.BOTInfo.BOTDOTDOBoom.Count; i++)
            {
				switch (CYMELIA.BOTInfo.BOTDOTDOBoom[i].ID.ToString())
				{			
					case "65c79af8-2452-4bb5-a1c4-56835c531a72":
						DhKozijnConst.BotIndex_OD = i;
						break;
					case "3bd4f0f3-80f5-4476-89f8-ba031c71a9ad":
						DhKozijnConst.BotIndex_MA = i;
						break;
				}
			}
        }
        #endregion
    }
}
