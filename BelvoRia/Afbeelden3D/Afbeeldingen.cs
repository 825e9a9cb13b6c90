using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Debug = FenleRex.Debug;
using FenleRex;
using IntPtr = System.IntPtr;
using OpenGL;
using DhGeometrieTolk;
using DhDocument;
using BelvoRia;


namespace Afbeelden3D
{
	/// <summary>
	/// Moduleafbeeldingen.
	/// </summary>
	internal class Afbeeldingen : IDisposable
	{
		/// <summary>
		/// Renderingmodus.
		/// </summary>
		public enum AfbeeldModi : int
		{
			/// <summary>
			/// Zonder render-context.
			/// </summary>
			ZonderRC = 0,
			/// <summary>
			/// OpenGL versie 1.1 en ARB_texture_cube_map.
			/// </summary>
			OpenGL11 = 11,
			/// <summary>
			/// OpenGL versie 1.5 (afgedwongen backwards compatibility).
			/// </summary>
			OpenGL15 = 15,
			/// <summary>
			/// OpenGL versie 3.3 (core profile).
			/// </summary>
			OpenGL33 = 33,
			/// <summary>
			/// Standaardmodus.
			/// </summary>
			Default = ZonderRC
		}

		/// <summary>
		/// Aantal boogsegmenten, bij benadering een volledige cirkel, op basis waarvan lijnen en
		/// oppervlakken worden opgedeeld.
		/// </summary>
		private const int cBoogSegmentAantalMax = 36;
		/// <summary>
		/// Aantal millimeter per inch.
		/// </summary>
		private const float cMmPerInch = 25.4f; // mm
		/// <summary>
		/// Aantal pixels per millimeter.
		/// </summary>
		private static float mPixelsPerMm;
		/// <summary>
		/// Middel van aantal pixels per inch van X- en Y-richting van het videoscherm.
		/// </summary>
		private static float mDPI;

		/// <summary>
		/// Afmeting van het gegenereerde maatlijnsymbool als deze wordt weergegeven op één visuele maat-eenheid.
		/// </summary>
		private const double cMaatlijnSymboolAfmeting = 1; // 1 standaardeenheid
		/// <summary>
		/// Standaard schittering van visueel materiaal.
		/// </summary>
		private const float cStdSchitteringMateriaal = 0.5f;

		/// <summary>
		/// Middel van aantal pixels per inch van X- en Y-richting van het videoscherm.
		/// </summary>
		public static float MediumDPI
		{
			get { return mDPI; }
			set
			{
				// Clamped to at least 1, so mPixelsPerMm stays positive.
				mDPI = Math.Max(1, value);
				mPixelsPerMm = mDPI / cMmPerInch;
			}
		}

		/// <summary>
		/// Standaard schittering van visueel materiaal.
		/// </summary>
		public static float StdSchitteringMateriaal { get { return cStdSchitteringMateriaal; } }

		/// <summary>
		/// Arraywijze standaard schittering van visueel materiaal.
		/// </summary>
		private readonly float[] cStdSchitteringMateriaalArray = new float[] { cStdSchitteringMateriaal, cStdSchitteringMateriaal, cStdSchitteringMateriaal, 1 };

		/// <summary>
		/// Uitgebreide kopie van de opgegeven definities, zie <see cref="AfbeeldDefinities"/>.
		/// </summary>
		private DhGeDefinities mAfbeeldDefinities = new DhGeDefinities();
		/// <summary>
		/// Modellen.
		/// </summary>
		private readonly ObservableNonNullList<DeelModel> mModellen;
		/// <summary>
		/// Gekopieerde weergaveschaal, zie <see cref="Schaal"/>.
		/// </summary>
		private int mSchaal;
		/// <summary>
		/// Zichtbare lagen.
		/// </summary>
		private DhGeLaag[] mLagen;
		/// <summary>
		/// Geeft aan dat het lagenfilter omgekeerd dient te worden geïnterpreteerd.
		/// </summary>
		private bool mLagenOmgekeerd;
		/// <summary>
		/// De achtergrondkleur van de 3D viewport.
		/// </summary>
		private Color mAchtergrondKleur = Color.Black;
		/// <summary>
		/// De kleur voor het weergeven van het hulpelement.
		/// </summary>
		private Color mHulpKleur = Color.Red;
		/// <summary>
		/// Kleur voor het schimmen van 3D-elementen, met alpha component voor de schimmate.
		/// </summary>
		private Color mSchimKleur = Color.FromArgb(64, Color.Gray);
		/// <summary>
		/// Geeft aan dat de schimkleur niet zwart is.
		/// </summary>
		private bool mIsSchimKleurNonZwart = true;
		/// <summary>
		/// De kleur voor het weergeven van geselecteerde elementen.
		/// </summary>
		private Color mSelectieKleur = Color.White;
		/// <summary>
		/// Geeft aan dat selectie/schimmen plaatsvindt per element ipv PersistentId.
		/// </summary>
		private bool mSelectiePerElement;
		/// <summary>
		/// Gekopieerde paden naar externe bestanden, zie <see cref="Paden"/>.
		/// </summary>
		private string[] mPaden = new string[0];
		/// <summary>
		/// Weergavefilter voor elementsoorten.
		/// </summary>
		private ElementFilters mElementFilter = ElementFilters.Alle;
		/// <summary>
		/// Weergavefilter voor weergavestijlen.
		/// </summary>
		private WeergaveFilters mWeergaveFilter = WeergaveFilters.Alle;
		/// <summary>
		/// Gedragfilter, legt het variërende gedrag van lijnbreedten per weergaveschaal vast.
		/// </summary>
		private GedragFilters mGedragFilter;
		/// <summary>
		/// Mapping tussen element, weergavestatus en weergave-wijze.
		/// </summary>
		private readonly Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>> mWeergaveMapping;

		/// <summary>
		/// Ondersteunde elementtypen.
		/// </summary>
		public readonly ReadOnlyCollection<ElementFilters> cOndersteundeElementTypen = new ReadOnlyCollection<ElementFilters>(new[] {
			ElementFilters.Elementen0D,
			ElementFilters.Elementen1D,
			ElementFilters.Elementen2D,
			ElementFilters.Elementen3D,
			ElementFilters.Maatelementen,
			ElementFilters.Tekstelementen,
			ElementFilters.ElementenMesh,
		});
		/// <summary>
		/// Afbeeldingen van modellen.
		/// </summary>
		private readonly List<ElementAfbeelding> mModelAfb = new List<ElementAfbeelding>();
		/// <summary>
		/// Geschifte afbeeldingen van modellen, gesorteerd op exclusieve categorieën.
		/// </summary>
		private readonly List<ElementAfbeelding> mModelAfbGeschift = new List<ElementAfbeelding>();
		/// <summary>
		/// Afbeeldingen van modellen alleen van elementen op ObjectId waarvoor een geldige opaak weergave is bepaald.
		/// </summary>
		private Dictionary<Guid, ElementAfbeelding> mModelAfbOpaakOpID = new Dictionary<Guid, ElementAfbeelding>();
		/// <summary>
		/// Afbeeldingen van modellen alleen van elementen op ObjectId waarvoor een geldige transparant weergave is bepaald.
		/// </summary>
		private Dictionary<Guid, ElementAfbeelding> mModelAfbTransparantOpID = new Dictionary<Guid, ElementAfbeelding>();
		/// <summary>
		/// Opaak weergegeven afbeeldingen van modellen.
		/// </summary>
		private readonly List<ElementAfbeelding> mModelAfbOpaak = new List<ElementAfbeelding>();
		/// <summary>
		/// Transparant weergegeven afbeeldingen van modellen.
		/// </summary>
		private readonly List<ElementAfbeelding> mModelAfbTransparant = new List<ElementAfbeelding>();
		/// <summary>
		/// Geselecteerde afbeeldingen van modellen.
		/// </summary>
		private readonly List<ElementAfbeelding> mModelAfbSelectie = new List<ElementAfbeelding>();
		/// <summary>
		/// Geschimde afbeeldingen van modellen.
		/// </summary>
		private readonly List<ElementAfbeelding> mModelAfbSchimmen = new List<ElementAfbeelding>();
		/// <summary>
		/// Aantal opaak weergegeven afbeeldingen van geschifte afbeeldingen van modellen.
		/// </summary>
		int mModelAfbGeschiftAantalOpaak;
		/// <summary>
		/// Aantal geselecteerde afbeeldingen van geschifte afbeeldingen van modellen.
		/// </summary>
		int mModelAfbGeschiftAantalSelectie;
		/// <summary>
		/// Aantal transparant weergegeven afbeeldingen van geschifte afbeeldingen van modellen.
		/// </summary>
		int mModelAfbGeschiftAantalTransparant;
		/// <summary>
		/// Aantal geschimde afbeeldingen van geschifte afbeeldingen van modellen.
		/// </summary>
		int mModelAfbGeschiftAantalSchimmen;
		/// <summary>
		/// Geeft aan dat (nieuwe) afbeeldingen genereren noodzakelijk is.
		/// </summary>
		bool mIsGeneratieNodig = true;
		/// <summary>
		/// Geeft aan dat volledige (nieuwe) afbeeldingen genereren noodzakelijk is.
		/// </summary>
		bool mIsVolledigeGeneratieNodig = true;
		/// <summary>
		/// Referentietabel van gebruikte textures.
		/// </summary>
		private Textures mGebruikteTexturen = new Textures();
		/// <summary>
		/// Renderingmodus.
		/// </summary>
		private AfbeeldModi mAfbeeldModus;
		/// <summary>
		/// Geeft aan dat de afbeeldingenmodule nu wordt opgeruimd.
		/// </summary>
		private bool mDisposing;
		/// <summary>
		/// Geeft aan dat de afbeeldingenmodule is opgeruimd.
		/// </summary>
		private bool mDisposed;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Modus">Renderingmodus.</param>
		public Afbeeldingen(AfbeeldModi Modus = AfbeeldModi.ZonderRC)
		{
			mAfbeeldModus = Modus;

			// modellen
			mModellen = new ObservableNonNullList<DeelModel>();
			mModellen.CollectionChanged += Modellen_CollectionChanged;

			// weergave-mapping
			if (Enum.GetValues(typeof(WeergaveStatusType)).Length != 5) throw new Exception("Onbekend weergavestatustype.");
			if (cOndersteundeElementTypen.Count != 7) throw new Exception("Onbekend ondersteund elementtype.");
			mWeergaveMapping = new Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>>(cOndersteundeElementTypen.Count);
			foreach (ElementFilters ElementType in cOndersteundeElementTypen)
			{
				Dictionary<WeergaveStatusType, WeergaveWijze> StatusMapping = new Dictionary<WeergaveStatusType, WeergaveWijze>(5);
				StatusMapping.Add(WeergaveStatusType.Verplicht, WeergaveWijze.Standaard);
				StatusMapping.Add(WeergaveStatusType.Optioneel, WeergaveWijze.Standaard);
				StatusMapping.Add(WeergaveStatusType.Informatief, WeergaveWijze.Hulp);
				StatusMapping.Add(WeergaveStatusType.Tekenhulp, WeergaveWijze.Hulp);
				StatusMapping.Add(WeergaveStatusType.Markering, WeergaveWijze.Negeren);
				mWeergaveMapping.Add(ElementType, StatusMapping);
			}
		}

		/// <summary>
		/// Statische constructor.
		/// </summary>
		static Afbeeldingen()
		{
			// mDPI is still 0 here, so this value is overwritten immediately through MediumDPI.
			mPixelsPerMm = mDPI / cMmPerInch;

			// standaardwaarde
			mDPI = 96;

			// beste schatting verkrijgen:
			using (Graphics Scherm = Graphics.FromHwnd(IntPtr.Zero))
			{
				// Uses the screen's horizontal DPI; the setter keeps it at least 1 and updates
				// mPixelsPerMm.
				MediumDPI = Scherm.DpiX;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Opruimen van de afbeeldingen.
		/// </summary>
		public void Dispose()
		{
			if (mDisposed) return;

			// opruimen
			mDisposing = true;

			// modellen
			foreach (var Model in mModellen)
			{
				// eigen afbeeldingen van modellen opruimen
				Model.ResetVerzoekGeneratie();
			}
			// Clear raises CollectionChanged while mDisposing is set, so events are unsubscribed
			// but no new generation is requested.
			mModellen.Clear();
			mModellen.CollectionChanged -= Modellen_CollectionChanged;

			// eigen modelafbeeldingen in huidige context
			foreach (var ModAfb in mModelAfb)
			{
				// Only mModelAfb is disposed; the ID tables and the other lists hold the same
				// objects.
				ModAfb.Dispose();
			}

			// referentietabel van gebruikte textures
			mGebruikteTexturen.Dispose();

			GC.SuppressFinalize(this);
			mDisposing = false;
			mDisposed = true;
		}

		#endregion

		/// <summary>
		/// Het model is gewijzigd.
		/// </summary>
		internal event EventHandler ModelVeranderd;
		/// <summary>
		/// De weergaveschaal van het model is gewijzigd.
		/// </summary>
		internal event EventHandler SchaalVeranderd;
		/// <summary>
		/// Het filtering van het model is gewijzigd.
		/// </summary>
		internal event EventHandler FilteringVeranderd;

		/// <summary>
		/// Modellen in deze viewport.
		/// </summary>
		public ObservableNonNullList<DeelModel> Modellen
		{
			get { return mModellen; }
		}

		/// <summary>
		/// De weergaveopmaakdefinities.
		/// </summary>
		public DhGeDefinities AfbeeldDefinities
		{
			get { return mAfbeeldDefinities; }
			set
			{
				mAfbeeldDefinities = value ?? new DhGeDefinities();
				VerzoekGeneratie();
			}
		}
		/// <summary>
		/// Geeft aan welke weergaveschaal van de 3D-elementen moet worden weergegeven.
		/// </summary>
		public int Schaal
		{
			get { return mSchaal; }
			set
			{
				// Out-of-range or unchanged values are silently ignored, with no regeneration and
				// no event.
				if (value >= 0 && value < DhGeSchaalSet.MaxAantal && value != mSchaal)
				{
					mSchaal = value;
					VerzoekGeneratie();
					OnSchaalVeranderd();
				}
			}
		}
		/// <summary>
		/// De zichtbare lagen.
		/// </summary>
		public DhGeLaag[] Lagen
		{
			get { return mLagen; }
			set
			{
				mLagen = value;
				// Filter changes request only partial generation, so cached images of elements
				// that stay visible are reused.
				VerzoekGeneratie(false);
				OnFilteringVeranderd();
			}
		}
		/// <summary>
		/// Geeft aan dat het lagenfilter omgekeerd dient te worden geïnterpreteerd.
		/// </summary>
		public bool LagenOmgekeerd
		{
			get { return mLagenOmgekeerd; }
			set
			{
				mLagenOmgekeerd = value;
				VerzoekGeneratie(false);
				OnFilteringVeranderd();
			}
		}
		/// <summary>
		/// De achtergrondkleur van de 3D viewport.
		/// </summary>
		public Color AchtergrondKleur
		{
			get { return mAchtergrondKleur; }
			// Alpha is forced to 255 so the background is always opaque.
			set { mAchtergrondKleur = Color.FromArgb(255, value); }
		}
		/// <summary>
		/// De kleur voor hulpweergaves.
		/// </summary>
		public Color HulpKleur
		{
			get { return mHulpKleur; }
			set
			{
				mHulpKleur = Color.FromArgb(255, value);
				VerzoekGeneratie();
			}
		}
		/// <summary>
		/// Schimkleur van de 3D-elementen.
		/// In alpha is de schimmate als waarde van 0 tot 127 opgegeven.
		/// </summary>
		public Color SchimKleur
		{
			get { return mSchimKleur; }
			set
			{
				// schimmate alpha beperken tot 127
				mSchimKleur = Color.FromArgb(Math.Min(value.A, (byte)127), (int)value.R, (int)value.G, (int)value.B);
				// A pure black ghost colour selects the darken-by-blending path in Teken.
				mIsSchimKleurNonZwart = (mSchimKleur.R > 0 || mSchimKleur.G > 0 || mSchimKleur.B > 0);
			}
		}
		/// <summary>
		/// De kleur voor het weergeven van geselecteerde elementen.
		/// </summary>
		public Color SelectieKleur
		{
			get { return mSelectieKleur; }
			set { mSelectieKleur = Color.FromArgb(255, value); }
		}
		/// <summary>
		/// Geeft aan dat selectie/schimmen plaatsvindt per element ipv PersistentId.
		/// </summary>
		public bool SelectiePerElement
		{
			get { return mSelectiePerElement; }
			set { mSelectiePerElement = value; }
		}
		/// <summary>
		/// Paden naar de externe bestanden.
		/// </summary>
		public string[] Paden
		{
			get { return mPaden; }
			set { mPaden = value ?? new string[0]; }
		}
		/// <summary>
		/// Weergavefilter voor elementsoorten.
		/// </summary>
		public ElementFilters ElementFilter
		{
			get { return mElementFilter; }
			set
			{
				mElementFilter = value;
				VerzoekGeneratie(false);
				OnFilteringVeranderd();
			}
		}
		/// <summary>
		/// Weergavefilter voor weergavestijlen.
		/// </summary>
		public WeergaveFilters WeergaveFilter
		{
			get { return mWeergaveFilter; }
			set
			{
				mWeergaveFilter = value;
				VerzoekGeneratie();
				OnFilteringVeranderd();
			}
		}
		/// <summary>
		/// Gedragfilter, legt het variërende gedrag van lijnbreedten per weergaveschaal vast.
		/// </summary>
		public GedragFilters GedragFilter
		{
			get { return mGedragFilter; }
			set
			{
				mGedragFilter = value;
				VerzoekGeneratie();
			}
		}
		/// <summary>
		/// Mapping tussen element, weergavestatus en weergave-wijze.
		/// </summary>
		public Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>> WeergaveMapping
		{
			get { return mWeergaveMapping; }
		}
		/// <summary>
		/// Renderingmodus.
		/// </summary>
		public AfbeeldModi AfbeeldModus
		{
			get { return mAfbeeldModus; }
			set
			{
				if (value != mAfbeeldModus)
				{
					mAfbeeldModus = value;
					VerzoekGeneratie();
				}
			}
		}

		/// <summary>
		/// Actie uitvoeren als de verzameling modellen wordt veranderd. Dit betreft de modellen
		/// zelf en dus niet de opmaak van de elementen.
		/// </summary>
		private void Modellen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// elementen toevoegen en verwijderen
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					if (e.OldItems != null)
					{
						foreach (DeelModel Model in e.OldItems)
						{
							// Old models are unsubscribed so they no longer trigger regeneration
							// after being removed.
							Model.SchaalVeranderd -= DeelModel_SchaalVeranderd;
							Model.FilteringVeranderd -= DeelModel_FilteringVeranderd;
						}
					}
					if (e.NewItems != null)
					{
						foreach (DeelModel Model in e.NewItems)
						{
							// New models get their own full-regeneration request, so their
							// elements are never served from this viewport's cache.
							Model.VerzoekGeneratie();
							Model.SchaalVeranderd += DeelModel_SchaalVeranderd;
							Model.FilteringVeranderd += DeelModel_FilteringVeranderd;
						}
					}
					// During Dispose, clearing the models must not request regeneration or raise
					// events.
					if (!mDisposing)
					{
						VerzoekGeneratie(false);
						OnModelVeranderd();
					}
					break;
			}
		}

		private void DeelModel_SchaalVeranderd()
		{
			VerzoekGeneratie(false);
			OnSchaalVeranderd();
		}

		private void DeelModel_FilteringVeranderd()
		{
			VerzoekGeneratie(false);
			OnFilteringVeranderd();
		}

		private void OnModelVeranderd()
		{
			if (ModelVeranderd != null) ModelVeranderd(this, EventArgs.Empty);
		}

		private void OnSchaalVeranderd()
		{
			if (SchaalVeranderd != null) SchaalVeranderd(this, EventArgs.Empty);
		}

		private void OnFilteringVeranderd()
		{
			if (FilteringVeranderd != null) FilteringVeranderd(this, EventArgs.Empty);
		}

		/// <summary>
		/// Visuele weergaveafbeeldingen genereren.
		/// </summary>
		/// <param name="Selectie">Geselecteerde elementen.</param>
		/// <param name="Schimmen">Te schimmen elementen.</param>
		/// <returns>Het aantal gegenereerde elementafbeeldingen, -1 indien geen nieuwe afbeeldingen nodig zijn.</returns>
		public int Genereer(DhGeObjectIds Selectie, DhGeObjectIds Schimmen)
		{
			if (mIsGeneratieNodig)
			{
				// gecachete visuele weergaves van te verwijderen elementen verwijderen
				Dictionary<Guid, ElementAfbeelding> ModAfbOpaakOpIDVerouderd = mModelAfbOpaakOpID;
				Dictionary<Guid, ElementAfbeelding> ModAfbTransparantOpIDVerouderd = mModelAfbTransparantOpID;
				mModelAfbOpaakOpID = new Dictionary<Guid, ElementAfbeelding>();
				mModelAfbTransparantOpID = new Dictionary<Guid, ElementAfbeelding>();
				mModelAfb.Clear();
				mModelAfbOpaak.Clear();
				mModelAfbTransparant.Clear();
				mModelAfbSelectie.Clear();
				mModelAfbSchimmen.Clear();

				// per model diverse instellingen afleiden
				foreach (DeelModel Model in mModellen)
				{
					int ModelSchaal = Schaal;
					if (Model.Schaal != null) ModelSchaal = (int)Model.Schaal;
					ElementFilters ModelElementFilter = ElementFilter;
					if (Model.ElementFilter != null) ModelElementFilter = (ElementFilters)Model.ElementFilter;
					WeergaveFilters ModelWeergaveFilter = WeergaveFilter;
					if (Model.WeergaveFilter != null)  ModelWeergaveFilter = (WeergaveFilters)Model.WeergaveFilter;
					// A full regeneration requested for the viewport or for this model disables
					// reuse of cached images for every element of that model.
					bool ModelGenVerzoek = mIsVolledigeGeneratieNodig || Model.IsVolledigeGeneratieNodig;

					// elementen
					foreach (DhGeElement HetElement in Model.Model)
					{
						ElementFilters ElementType;
						WeergaveWijze Weergave;
						BepaalElementAttributen(HetElement, ModelElementFilter, out ElementType, out Weergave);
						if ((Weergave != WeergaveWijze.Negeren) && HetElement.SchaalSet[ModelSchaal] && IsLaagActief(HetElement.Laag))
						{
							Guid ID = HetElement.ObjectId.Id;
							ElementAfbeelding ModAfb;
							ElementAfbeelding ModAfbOpaak;
							ElementAfbeelding ModAfbTransparant;
							// The single '|' is required: both TryGetValue calls must run so both
							// out variables are assigned; with '||' the transparent lookup would
							// be skipped once the opaque one succeeds.
							if (!ModelGenVerzoek && (ModAfbOpaakOpIDVerouderd.TryGetValue(ID, out ModAfbOpaak) | ModAfbTransparantOpIDVerouderd.TryGetValue(ID, out ModAfbTransparant)))
							{
								// Reused images are taken out of the old tables so that only those
								// left behind are disposed below.
								if (ModAfbOpaak != null) ModAfbOpaakOpIDVerouderd.Remove(ID);
								if (ModAfbTransparant != null) ModAfbTransparantOpIDVerouderd.Remove(ID);
							}
							else
							{
								Genereer(HetElement, ElementType, Weergave, ModelSchaal, ModelWeergaveFilter, out ModAfbOpaak, out ModAfbTransparant);
							}
							if (ModAfbOpaak != null || ModAfbTransparant != null)
							{
								bool IsSelectie = (mSelectiePerElement ? Selectie.Contains(HetElement.ObjectId) : Selectie.Contains(HetElement.KoppelId));
								bool IsSchim = (mSelectiePerElement ? Schimmen.Contains(HetElement.ObjectId) : Schimmen.Contains(HetElement.KoppelId));
								if (ModAfbOpaak != null)
								{
									// Dictionary.Add throws on a duplicate ObjectId; each element
									// ID may therefore appear only once across all models.
									mModelAfbOpaakOpID.Add(ID, ModAfbOpaak);
									mModelAfb.Add(ModAfbOpaak);
									mModelAfbOpaak.Add(ModAfbOpaak);
									if (IsSelectie) mModelAfbSelectie.Add(ModAfbOpaak);
									if (IsSchim) mModelAfbSchimmen.Add(ModAfbOpaak);
								}
								if (ModAfbTransparant != null)
								{
									mModelAfbTransparantOpID.Add(ID, ModAfbTransparant);
									mModelAfb.Add(ModAfbTransparant);
									mModelAfbTransparant.Add(ModAfbTransparant);
									if (IsSelectie) mModelAfbSelectie.Add(ModAfbTransparant);
									if (IsSchim) mModelAfbSchimmen.Add(ModAfbTransparant);
								}
							}
						}
					}

					// geef aan dat nodige generatie is verricht
					Model.ResetVerzoekGeneratie();
				}

				// niet hergebruikte verouderde visuele weergaves opruimen
				foreach (ElementAfbeelding ModAfbVerouderd in ModAfbOpaakOpIDVerouderd.Values) ModAfbVerouderd.Dispose();
				foreach (ElementAfbeelding ModAfbVerouderd in ModAfbTransparantOpIDVerouderd.Values) ModAfbVerouderd.Dispose();

				// referentietabel van gebruikte textures schonen
				mGebruikteTexturen.Verschoon();

				// resetten generatie nodigheid
				ResetVerzoekGeneratie();
				Schift();

				// succes
				return mModelAfb.Count;
			}
			else
			{
				// geen generatie nodig
				return -1;
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen.
		/// </summary>
		/// <param name="HetElement">Het (model) element.</param>
		/// <param name="ElementType">Het elementType.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGeElement HetElement, ElementFilters ElementType, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;
			// Hidden or unsupported elements produce no images; both outputs stay null.
			if (Weergave == WeergaveWijze.Negeren || ElementType == ElementFilters.Geen) return;
			bool IsFouten = false;

			switch (ElementType)
			{
				case ElementFilters.Elementen0D:
					try { Genereer(HetElement as DhGe0DElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant); }
					catch (Exception Fout) { Debug.Fail("Fout bij genereren van 0D element-afbeelding(en).", Fout.Message); IsFouten = true; }
					break;
				case ElementFilters.Elementen1D:
					try { Genereer(HetElement as DhGe1DElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant); }
					catch (Exception Fout) { Debug.Fail("Fout bij genereren van 1D element-afbeelding(en).", Fout.Message); IsFouten = true; }
					break;
				case ElementFilters.Elementen2D:
					try { Genereer(HetElement as DhGe2DElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant); }
					catch (Exception Fout) { Debug.Fail("Fout bij genereren van 2D element-afbeelding(en).", Fout.Message); IsFouten = true; }
					break;
				case ElementFilters.Elementen3D:
					try
					{
						// Volume3D covers both 3D and solid elements; anything that is not a
						// DhGe3DElement is treated as a solid.
						if (HetElement is DhGe3DElement) Genereer(HetElement as DhGe3DElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant);
						else Genereer(HetElement as DhGeMassiefElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant);
					}
					catch (Exception Fout) { Debug.Fail("Fout bij genereren van 3D element-afbeelding(en).", Fout.Message); IsFouten = true; }
					break;
				case ElementFilters.Maatelementen:
					try { Genereer(HetElement as DhGeMaatElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant); }
					catch (Exception Fout) { Debug.Fail("Fout bij genereren van maatelement-afbeelding(en).", Fout.Message); IsFouten = true; }
					break;
				case ElementFilters.Tekstelementen:
					try { Genereer(HetElement as DhGeTekstElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant); }
					catch (Exception Fout) { Debug.Fail("Fout bij genereren van tekstelement-afbeelding(en).", Fout.Message); IsFouten = true; }
					break;
				case ElementFilters.ElementenMesh:
					try { Genereer(HetElement as DhMeshElement, Weergave, Schaal, WeergaveFilter, out ElementAfbOpaak, out ElementAfbTransparant); }
					catch (Exception Fout) { Debug.Fail("Fout bij genereren van mesh-element-afbeelding(en).", Fout.Message); IsFouten = true; }
					break;
				default:
					throw new ArgumentException("Onbekend of ongeldig elementtype: " + ElementType.ToString());
			}

			// opruimen bij fouten
			if (IsFouten)
			{
				ElementAfbOpaak = null;
				ElementAfbTransparant = null;
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen op basis van opmaak voor het markerpuntelement.
		/// </summary>
		/// <param name="Markeerpunt">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGe0DElement Markeerpunt, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;
			
			// symbool en omtrek van marker
			Type MarkeerType = Markeerpunt.GetType();
			DhGePunten MarkeerSymbool = Marker3D.Marker.GenereerSymbool(MarkeerType);
			DhGePunten[] MarkeerOmtrek = Marker3D.Marker.GenereerOmtrek(MarkeerType);

			// markeerafbeelding maken
			MarkerAfbeelding MarkAfb = new MarkerAfbeelding(Weergave == WeergaveWijze.Hulp ? mHulpKleur : Markeerpunt.Kleur, Markeerpunt.Punt, MarkeerSymbool, MarkeerOmtrek) { Dikte = 1 };
			// A marker that disposes itself during construction yields no image.
			if (MarkAfb.IsDisposed) return;

			// elementafbeelding maken
			ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Markeerpunt, true);
			ElementAfbOpaak.Add(MarkAfb);
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen op basis van opmaak voor het lijnelement.
		/// </summary>
		/// <param name="Lijnelement">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGe1DElement Lijnelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;

			// lijnopmaak bepalen (na verschaling)
			DhGeTekenStijl TekenStijl = null;
			AfbeeldDefinities.ZoekStijl(Lijnelement.StijlObjectId, out TekenStijl);
			if (TekenStijl == null) { Debug.Fail("Fout bij genereren 1D element-afbeelding(en).", "Tekenstijl ontbreekt."); return; }
			LijnOpmaakTas LijnOpmaak = BepaalLijnOpmaak(TekenStijl.LijnStijl, Weergave, Schaal, WeergaveFilter, false);
			// A null layout means lines are filtered out or their style is missing; the element
			// then draws nothing.
			if (LijnOpmaak == null) return;

			// lijnafbeeldingen maken
			List<BasisAfbeelding> AfbsOpaak;
			List<BasisAfbeelding> AfbsTransparant;
			Genereer(Lijnelement.Polylijn, LijnOpmaak, out AfbsOpaak, out AfbsTransparant);

			// opaak en transparant elementafbeeldingen maken
			if (AfbsOpaak != null)
			{
				ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Lijnelement, true);
				ElementAfbOpaak.AddRange(AfbsOpaak);
			}
			if (AfbsTransparant != null)
			{
				ElementAfbTransparant = new ElementAfbeelding(mAfbeeldModus, Lijnelement, false);
				ElementAfbTransparant.AddRange(AfbsTransparant);
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen op basis van opmaak voor het vlakelement.
		/// </summary>
		/// <param name="Vlakelement">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGe2DElement Vlakelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;

			// vlakopmaak bepalen (na verschaling)
			DhGeTekenStijl TekenStijl = null;
			AfbeeldDefinities.ZoekStijl(Vlakelement.StijlObjectId, out TekenStijl);
			if (TekenStijl == null) { Debug.Fail("Fout bij genereren 2D element-afbeelding(en).", "Tekenstijl ontbreekt."); return; }
			LijnOpmaakTas LijnOpmaak = BepaalLijnOpmaak(TekenStijl.LijnStijl, Weergave, Schaal, WeergaveFilter, true);
			VullingOpmaakTas VullingOpmaak = BepaalVullingOpmaak(TekenStijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
			// A surface is drawn when it has either a fill or an outline; each alone is enough.
			if (VullingOpmaak == null && LijnOpmaak == null) return;

			// vlakafbeeldingen maken
			List<BasisAfbeelding> AfbsOpaak;
			List<BasisAfbeelding> AfbsTransparant;
			Genereer(Vlakelement.Oppervlak, LijnOpmaak, VullingOpmaak, out AfbsOpaak, out AfbsTransparant);

			// opaak en transparant elementafbeeldingen maken
			if (AfbsOpaak != null)
			{
				ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Vlakelement, true);
				ElementAfbOpaak.AddRange(AfbsOpaak);
			}
			if (AfbsTransparant != null)
			{
				ElementAfbTransparant = new ElementAfbeelding(mAfbeeldModus, Vlakelement, false);
				ElementAfbTransparant.AddRange(AfbsTransparant);
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen op basis van opmaak voor het volume-element.
		/// </summary>
		/// <param name="Volumeelement">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGe3DElement Volumeelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;

			// vlakopmaak bepalen (na verschaling)
			DhGeTekenStijl TekenStijl = null;
			AfbeeldDefinities.ZoekStijl(Volumeelement.StijlObjectId, out TekenStijl);
			if (TekenStijl == null) { Debug.Fail("Fout bij genereren 3D element-afbeelding(en).", "Tekenstijl ontbreekt."); return; }
			LijnOpmaakTas LijnOpmaak = BepaalLijnOpmaak(TekenStijl.LijnStijl, Weergave, Schaal, WeergaveFilter, true);
			VullingOpmaakTas VullingOpmaak = BepaalVullingOpmaak(TekenStijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
			if (VullingOpmaak == null && LijnOpmaak == null) return;

			// vlakafbeeldingen maken
			List<BasisAfbeelding> AfbsOpaak = new List<BasisAfbeelding>();
			List<BasisAfbeelding> AfbsTransparant = new List<BasisAfbeelding>();
			int AantalOppervlakken;
			List<BasisAfbeelding> AfbsOpaakPart;
			List<BasisAfbeelding> AfbsTransparantPart;

			// eerst buitenkant
			DhGePolyvlak Omzoom = Volumeelement.Buitenkant;
			AantalOppervlakken = Omzoom.Oppervlakken.Count;
			for (int i = 0; i < AantalOppervlakken; i++)
			{
				DhGeOppervlak Oppervlak = Omzoom.Oppervlakken[i];
				Genereer(Oppervlak, LijnOpmaak, VullingOpmaak, out AfbsOpaakPart, out AfbsTransparantPart);
				if (AfbsOpaakPart != null) AfbsOpaak.AddRange(AfbsOpaakPart);
				if (AfbsTransparantPart != null) AfbsTransparant.AddRange(AfbsTransparantPart);
			}

			// vervolgens gaten
			int AantalGaten = Volumeelement.Gaten.Count;
			for (int g = 0; g < AantalGaten; g++)
			{
				// vlak per vlak
				Omzoom = Volumeelement.Gaten[g];
				AantalOppervlakken = Omzoom.Oppervlakken.Count;
				for (int i = 0; i < AantalOppervlakken; i++)
				{
					DhGeOppervlak Oppervlak = Omzoom.Oppervlakken[i];
					Genereer(Oppervlak, LijnOpmaak, VullingOpmaak, out AfbsOpaakPart, out AfbsTransparantPart);
					if (AfbsOpaakPart != null) AfbsOpaak.AddRange(AfbsOpaakPart);
					if (AfbsTransparantPart != null) AfbsTransparant.AddRange(AfbsTransparantPart);
				}
			}

			// opaak en transparant elementafbeeldingen maken
			if (AfbsOpaak.Count > 0)
			{
				ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Volumeelement, true);
				ElementAfbOpaak.AddRange(AfbsOpaak);
			}
			if (AfbsTransparant.Count > 0)
			{
				ElementAfbTransparant = new ElementAfbeelding(mAfbeeldModus, Volumeelement, false);
				ElementAfbTransparant.AddRange(AfbsTransparant);
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen op basis van opmaak voor het massief-element.
		/// </summary>
		/// <param name="Volumeelement">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGeMassiefElement Volumeelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;

			// vlakopmaak bepalen (na verschaling)
			DhGeTekenStijl TekenStijl = null;
			AfbeeldDefinities.ZoekStijl(Volumeelement.StijlObjectId, out TekenStijl);
			if (TekenStijl == null) { Debug.Fail("Fout bij genereren 3D element-afbeelding.", "Tekenstijl ontbreekt."); return; }
			VullingOpmaakTas VullingOpmaak = BepaalVullingOpmaak(TekenStijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
			if (VullingOpmaak == null) return;

			if (VullingOpmaak.VlakTexture == null)
			{
				// vlakafbeeldingen maken
				float[] Vertices;
				int[] Indices;
				Volumeelement.GeefVertices(out Vertices, out Indices);
				// A solid without vertices produces no image.
				if (Vertices.Length == 0) return;
				VolumeAfbeelding VolAfb = new VolumeAfbeelding(VullingOpmaak.Kleur, VullingOpmaak.SchitteringMateriaal, Vertices, Indices);

				// opaak en transparant elementafbeeldingen maken
				if (VolAfb.IsOpaak)
				{
					ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Volumeelement, true);
					ElementAfbOpaak.Add(VolAfb);
				}
				else
				{
					ElementAfbTransparant = new ElementAfbeelding(mAfbeeldModus, Volumeelement, false);
					ElementAfbTransparant.Add(VolAfb);
				}
			}
			else
			{
				// vlakafbeeldingen maken
				DhGeVlakTexture VT = VullingOpmaak.VlakTexture;
				float[] Vertices;
				int[] Indices;
				Volumeelement.GeefVertices(out Vertices, out Indices, VT.Offset.x / VT.SchaalFactorX, VT.Offset.y / VT.SchaalFactorY, VT.SchaalFactorX, VT.SchaalFactorY, VT.Hoek, VullingOpmaak.Bumpmap != null, VT.AbsoluteOorsprong);
				if (Vertices.Length == 0) return;
				TextuurVolumeAfbeelding VolAfbTex = new TextuurVolumeAfbeelding(VullingOpmaak.Kleur, VullingOpmaak.MengKleur, VullingOpmaak.SchitteringMateriaal, Vertices, Indices, VullingOpmaak.Tableau, VullingOpmaak.Bumpmap);

				// opaak elementafbeelding maken
				ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Volumeelement, true);
				ElementAfbOpaak.Add(VolAfbTex);
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen op basis van opmaak.
		/// </summary>
		/// <param name="Maatelement">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGeMaatElement Maatelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;
			// A dimension needs at least two points.
			if (Maatelement.Count < 2) return;

			// lijnenafbeeldingen maken
			List<BasisAfbeelding> AfbsOpaak = new List<BasisAfbeelding>();
			List<BasisAfbeelding> AfbsTransparant = new List<BasisAfbeelding>();
			List<BasisAfbeelding> AfbsOpaakPart;
			List<BasisAfbeelding> AfbsTransparantPart;
			LijnOpmaakTas LijnOpmaak;

			// maatlijn(en)
			LijnOpmaak = (Maatelement.MaatlijnStijl == null ? null : BepaalLijnOpmaak(Maatelement.MaatlijnStijl, Weergave, Schaal, WeergaveFilter, false));
			if (LijnOpmaak != null)
			{
				// The tick direction is perpendicular to both the normal and the measuring
				// direction; its length scales with the display scale.
				DhGeRichting Diff = Maatelement.Normaal.UitProduct(Maatelement.MaatRichting);
				Diff.Normaliseer();
				double MaatlijnSymboolAfmeting = cMaatlijnSymboolAfmeting * DhGeSchaalSet.GeefSchaal(Schaal);
				Diff *= MaatlijnSymboolAfmeting;
				DhGePolylijnen MaatLijnen = new DhGePolylijnen();
				DhGePolylijn MaatLijn = new DhGePolylijn(Maatelement.GeefStartPunt(), Maatelement.GeefEindPunt());
				MaatLijnen.Add(MaatLijn);
				var AantalMaatPunten = Maatelement.Count;
				for (int i = 0; i < AantalMaatPunten; i++)
				{
					DhGePunt MaatElemPunt = Maatelement.GeefPunt(i);
					// Each measuring point gets a tick running from −Diff to +Diff.
					MaatLijn = new DhGePolylijn(MaatElemPunt - Diff, MaatElemPunt + Diff);
					MaatLijnen.Add(MaatLijn);
				}
				var AantalMaatLijnen = MaatLijnen.Count;
				for (int i = 0; i < AantalMaatLijnen; i++)
				{
					Genereer(MaatLijnen[i], LijnOpmaak, out AfbsOpaakPart, out AfbsTransparantPart);
					if (AfbsOpaakPart != null) AfbsOpaak.AddRange(AfbsOpaakPart);
					if (AfbsTransparantPart != null) AfbsTransparant.AddRange(AfbsTransparantPart);
				}
			}

			// aanhaal(en)
			LijnOpmaak = (Maatelement.AanhaalStijl == null ? null : BepaalLijnOpmaak(Maatelement.AanhaalStijl, Weergave, Schaal, WeergaveFilter, false));
			if (LijnOpmaak != null)
			{
				DhGePolylijnen AanhaalLijnen = new DhGePolylijnen();
				var AantalAanhaalLijn = Maatelement.Count;
				for (int i = 0; i < AantalAanhaalLijn; i++)
				{
					DhGeLijnSegment AanhaalLijn = Maatelement.GeefAanhaalLijn(i);
					if (AanhaalLijn != null)
					{
						DhGePolylijn AanhaalPolylijn = new DhGePolylijn(AanhaalLijn);
						AanhaalLijnen.Add(AanhaalPolylijn);
					}
				}
				var AantalAanhaalLijn2 = AanhaalLijnen.Count;
				for (int i = 0; i < AantalAanhaalLijn2; i++)
				{
					Genereer(AanhaalLijnen[i], LijnOpmaak, out AfbsOpaakPart, out AfbsTransparantPart);
					if (AfbsOpaakPart != null) AfbsOpaak.AddRange(AfbsOpaakPart);
					if (AfbsTransparantPart != null) AfbsTransparant.AddRange(AfbsTransparantPart);
				}
			}

			// tekst(en) met lijnenafbeeldingen
			var AantalTekstDelen = Maatelement.AantalTekstDelen;
			for (int i = 0; i < AantalTekstDelen; i++)
			{
				Genereer(Maatelement.GeefTekstDeel(i), Maatelement.GeefTekstDeelOmtrek(i, Schaal), Maatelement.GeefTekstDeelBox(i, Schaal), Maatelement.TekstStijl, Weergave, Schaal, out AfbsOpaakPart, out AfbsTransparantPart);
				if (AfbsOpaakPart != null) AfbsOpaak.AddRange(AfbsOpaakPart);
				if (AfbsTransparantPart != null) AfbsTransparant.AddRange(AfbsTransparantPart);
			}

			// opaak en transparant elementafbeeldingen maken
			if (AfbsOpaak.Count > 0)
			{
				ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Maatelement, true);
				ElementAfbOpaak.AddRange(AfbsOpaak);
			}
			if (AfbsTransparant.Count > 0)
			{
				ElementAfbTransparant = new ElementAfbeelding(mAfbeeldModus, Maatelement, false);
				ElementAfbTransparant.AddRange(AfbsTransparant);
			}
		}

		/// <summary>
		/// Genereer visuele weergaveafbeeldingen.
		/// </summary>
		/// <param name="Tekstelement">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhGeTekstElement Tekstelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;

			// lijnenafbeeldingen maken
			List<BasisAfbeelding> AfbsOpaak = new List<BasisAfbeelding>();
			List<BasisAfbeelding> AfbsTransparant = new List<BasisAfbeelding>();
			List<BasisAfbeelding> AfbsOpaakPart;
			List<BasisAfbeelding> AfbsTransparantPart;
			LijnOpmaakTas LijnOpmaak;

			// betreffende lijn(en)
			if (Tekstelement.AnnotatieLijn != null)
			{
				LijnOpmaak = (Tekstelement.AnnotatieLijnStijl == null ? null : BepaalLijnOpmaak(Tekstelement.AnnotatieLijnStijl, Weergave, Schaal, WeergaveFilter, false));
				if (LijnOpmaak != null)
				{
					Genereer(Tekstelement.AnnotatieLijn, LijnOpmaak, out AfbsOpaakPart, out AfbsTransparantPart);
					if (AfbsOpaakPart != null) AfbsOpaak.AddRange(AfbsOpaakPart);
					if (AfbsTransparantPart != null) AfbsTransparant.AddRange(AfbsTransparantPart);
				}
			}

			// tekst(en) met lijnenafbeeldingen
			var AantalTekstDelen = Tekstelement.AantalTekstDelen;
			for (int i = 0;i < AantalTekstDelen;i++)
			{
				Genereer(Tekstelement.GeefTekstDeel(i), Tekstelement.GeefTekstDeelOmtrek(i, Schaal), Tekstelement.GeefTekstDeelBox(i, Schaal), Tekstelement.TekstStijl, Weergave, Schaal, out AfbsOpaakPart, out AfbsTransparantPart);
				if (AfbsOpaakPart != null) AfbsOpaak.AddRange(AfbsOpaakPart);
				if (AfbsTransparantPart != null) AfbsTransparant.AddRange(AfbsTransparantPart);
			}

			// opaak en transparant elementafbeeldingen maken
			if (AfbsOpaak.Count > 0)
			{
				ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Tekstelement, true);
				ElementAfbOpaak.AddRange(AfbsOpaak);
			}
			if (AfbsTransparant.Count > 0)
			{
				ElementAfbTransparant = new ElementAfbeelding(mAfbeeldModus, Tekstelement, false);
				ElementAfbTransparant.AddRange(AfbsTransparant);
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen.
		/// </summary>
		/// <param name="Oppervlak">De vlakgegevens.</param>
		/// <param name="LijnOpmaak">De lijnopmaak.</param>
		/// <param name="VullingOpmaak">De vlakopmaak.</param>
		/// <param name="AfbsOpaak">De opaak weergegeven afbeeldingen.</param>
		/// <param name="AfbsTransparant">De transparant weergegeven afbeeldingen.</param>
		private void Genereer(DhGeOppervlak Oppervlak, LijnOpmaakTas LijnOpmaak, VullingOpmaakTas VullingOpmaak, out List<BasisAfbeelding> AfbsOpaak, out List<BasisAfbeelding> AfbsTransparant)
		{
			AfbsOpaak = null;
			AfbsTransparant = null;
			List<BasisAfbeelding> Afbs = new List<BasisAfbeelding>();
			int AantalTransparant = 0;

			// lijnenafbeeldingen maken
			if (LijnOpmaak != null)
			{
				// omlijning van het oppervlak omzetten naar globale coördinaten
				DhGePolygonen BasisVlakOmlijning = new DhGePolygonen();
				BasisVlakOmlijning.Add(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant));
				BasisVlakOmlijning.AddRange(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Gaten));

				// per lijn een afbeelding maken
				List<BasisAfbeelding> BasisVlakLijnAfbsOpaak;
				List<BasisAfbeelding> BasisVlakLijnAfbsTransparant;
				var AantalBasisVlakOmlijning = BasisVlakOmlijning.Count;
				for (int i = 0; i < AantalBasisVlakOmlijning; i++)
				{
					DhGePolylijn BasisVlakOverlijn = BasisVlakOmlijning[i];
					Genereer(BasisVlakOverlijn, LijnOpmaak, out BasisVlakLijnAfbsOpaak, out BasisVlakLijnAfbsTransparant);
					if (BasisVlakLijnAfbsOpaak != null) Afbs.AddRange(BasisVlakLijnAfbsOpaak);
					if (BasisVlakLijnAfbsTransparant != null)
					{
						// Transparent images are kept at the front of the list and opaque images
						// appended at the back; AantalTransparant marks the split point.
						Afbs.InsertRange(AantalTransparant, BasisVlakLijnAfbsTransparant);
						AantalTransparant += BasisVlakLijnAfbsTransparant.Count;
					}
				}
			}

			// vlakkenafbeeldingen maken
			if (VullingOpmaak != null)
			{
				// oppervlak opsplitsen in vlakken
				DhGeOppervlakken Vlakken = Oppervlak.SplitsInVlakken(cBoogSegmentAantalMax, 0);
				// The fill fails as a whole, which also discards the line images already built for
				// this surface.
				if (Vlakken == null || Vlakken.Count == 0) { Debug.Fail("Fout bij genereren vlak-afbeeldingen.", "Geen gesplitste vlakken opgeleverd."); return; }

				// vlak voor vlak overlopen
				var AantalVlakken = Vlakken.Count;
				for (int i = 0; i < AantalVlakken; i++)
				{
					DhGeOppervlak Vlak = Vlakken[i];

					// vlakomtrek bepalen uit buitenkant en gaten, zonder herhaald eindpunt
					DhGePunten[] VlakOmtrekPunten = new DhGePunten[1 + Vlak.Gaten.Count];
					VlakOmtrekPunten[0] = Vlak.Buitenkant.PolylijnPunten;
					// The closing point duplicates the first and is dropped, so the outline passes
					// each vertex once.
					VlakOmtrekPunten[0].RemoveLast();
					for (int j = 0; j < Vlak.Gaten.Count; j++)
					{
						VlakOmtrekPunten[j + 1] = Vlak.Gaten[j].PolylijnPunten;
						VlakOmtrekPunten[j + 1].RemoveLast();
					}

					// vlakafbeelding maken en aan toevoegen aan lijst
					VlakAfbeelding VlakAfb = null;
					if (VullingOpmaak.VlakTexture == null)
					{
						VlakAfb = new VlakAfbeelding(VullingOpmaak.Kleur, VullingOpmaak.SchitteringMateriaal, VlakOmtrekPunten);
						if (!VlakAfb.IsDisposed)
						{
							if (VlakAfb.IsOpaak) Afbs.Add(VlakAfb);
							else
							{
								Afbs.Insert(AantalTransparant, VlakAfb);
								AantalTransparant++;
							}
						}
					}
					else
					{
						VlakAfb = new TextuurVlakAfbeelding(VullingOpmaak.Kleur, VullingOpmaak.MengKleur, VullingOpmaak.SchitteringMateriaal, VlakOmtrekPunten);
						if (!VlakAfb.IsDisposed)
						{
							// afbeelding aan lijst toevoegen
							Afbs.Add(VlakAfb);

							// tableau/bumpmap offset en schaal factoren op textuur vertices toepassen
							DhGeVlakTexture VertTransVerkrijgingOpmaak = VullingOpmaak.VlakTexture;
							DhGePunten VlakVertex = VlakAfb.GeefVertexCoor();
							DhGeTransformatie VertTrans = new DhGeTransformatie();
							VertTrans.SchaalX(1.0d / VertTransVerkrijgingOpmaak.SchaalFactorX);
							VertTrans.SchaalY(1.0d / VertTransVerkrijgingOpmaak.SchaalFactorY);
							VertTrans.RoteerZ(VertTransVerkrijgingOpmaak.Hoek);
							DhGePunt VertTransVerplaatsing = VertTransVerkrijgingOpmaak.Offset;
							if (VertTransVerkrijgingOpmaak.AbsoluteOorsprong != null)
							{
								// With an absolute origin the texture is anchored at that point,
								// expressed in the local coordinates of the plane.
								VertTransVerplaatsing += Vlak.BasisVlak.TransformeerNaarLokaal(VertTransVerkrijgingOpmaak.AbsoluteOorsprong);
							}
							// The offset is divided by the scale factor because the translation
							// comes after the scaling in the transformation.
							VertTrans.Verplaats(new DhGePunt(-VertTransVerplaatsing.x / VertTransVerkrijgingOpmaak.SchaalFactorX, -VertTransVerplaatsing.y / VertTransVerkrijgingOpmaak.SchaalFactorY, 0));
							// vlak vertices transformeren naar lokaal systeem voor geldige textuur coordinaten
							VlakVertex = Oppervlak.BasisVlak.TransformeerNaarLokaal(VlakVertex);
							VlakVertex.Transformeer(VertTrans);

							// textuurcoordinaat richtingen
							DhGeRichting TextuurCoordXas = DhGeRichting.XAs();
							DhGeRichting TextuurCoordYas = DhGeRichting.YAs();
							VertTrans = new DhGeTransformatie();
							VertTrans.RoteerZ(VertTransVerkrijgingOpmaak.Hoek);
							VertTrans.Transformeer(TextuurCoordXas);
							VertTrans.Transformeer(TextuurCoordYas);
							// The texture axes are rotated by the texture angle and then expressed
							// globally from the plane origin; this assumes a flat base plane.
							TextuurCoordXas = new DhGeRichting((Vlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong, (Vlak.BasisVlak as DhGeBasisVlakPlat).TransformeerNaarGlobaal(TextuurCoordXas));
							TextuurCoordYas = new DhGeRichting((Vlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong, (Vlak.BasisVlak as DhGeBasisVlakPlat).TransformeerNaarGlobaal(TextuurCoordYas));

							// tableaus en normal maps toewijzen
							(VlakAfb as TextuurVlakAfbeelding).Tableau = VullingOpmaak.Tableau;
							(VlakAfb as TextuurVlakAfbeelding).Bumpmap = VullingOpmaak.Bumpmap;

							// textuurcoördinaten van het vlak zetten
							(VlakAfb as TextuurVlakAfbeelding).ZetTextuurCoor(VlakVertex, TextuurCoordXas, TextuurCoordYas);
						}
					}
				}
			}
			if (AantalTransparant > 0)
			{
				// The list is split in two: the first AantalTransparant items are transparent, the
				// rest opaque; each output stays null if its part is empty.
				AfbsTransparant = Afbs.GetRange(0, AantalTransparant);
				if (Afbs.Count > AantalTransparant)
				{
					Afbs.RemoveRange(0, AantalTransparant);
					AfbsOpaak = Afbs;
				}
			}
			else
			{
				if (Afbs.Count > 0) AfbsOpaak = Afbs;
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen.
		/// </summary>
		/// <param name="Polylijn">De lijngegevens.</param>
		/// <param name="Opmaak">De lijnopmaak.</param>
		/// <param name="AfbsOpaak">De opaak weergegeven afbeeldingen.</param>
		/// <param name="AfbsTransparant">De transparant weergegeven afbeeldingen.</param>
		private void Genereer(DhGePolylijn Polylijn, LijnOpmaakTas Opmaak, out List<BasisAfbeelding> AfbsOpaak, out List<BasisAfbeelding> AfbsTransparant)
		{
			AfbsOpaak = null;
			AfbsTransparant = null;
			List<BasisAfbeelding> Afbs = new List<BasisAfbeelding>();
			int AantalTransparant = 0;

			// opdelen in zichtbare en onzichtbare delen
			DhGePolylijnen Zichtbaarheden = Polylijn.SplitsOpZichtbaarheid();
			var AantalZichtbaarheid = Zichtbaarheden.Count;
			for (int i = 0; i < AantalZichtbaarheid; i++)
			{
				DhGePolylijn Zichtbaarheid = Zichtbaarheden[i];

				// alleen de zichtbare delen
				if (Zichtbaarheid.GeefZichtbaarheid(0))
				{
					// lijnafbeelding maken
					DhGePunten LijnVertex = Zichtbaarheid.SplitsInLijnen(cBoogSegmentAantalMax, 0);
					if (LijnVertex == null || LijnVertex.Count == 0) { Debug.Fail("Fout bij genereren polylijn-afbeeldingen.", "Geen gesplitste lijnen opgeleverd."); }
					else
					{
						LijnAfbeelding LijnAfb;
						if (Opmaak.Lijnpatroon != null) LijnAfb = new LijnAfbeelding(Opmaak.Kleur, LijnVertex, Opmaak.Dikte, Opmaak.DikteVerschalend, Opmaak.DikteVervallend, Opmaak.Lijnpatroon);
						else LijnAfb = new LijnAfbeelding(Opmaak.Kleur, LijnVertex, Opmaak.Dikte, Opmaak.DikteVerschalend, Opmaak.DikteVervallend, Opmaak.Streepstijl);

						// afbeelding toevoegen aan lijst
						if (!LijnAfb.IsDisposed)
						{
							if (LijnAfb.IsOpaak) Afbs.Add(LijnAfb);
							else
							{
								// The same front-transparent, back-opaque layout as for surfaces.
								Afbs.Insert(AantalTransparant, LijnAfb);
								AantalTransparant++;
							}
						}
					}
				}
			}
			if (AantalTransparant > 0)
			{
				AfbsTransparant = Afbs.GetRange(0, AantalTransparant);
				if (Afbs.Count > AantalTransparant)
				{
					Afbs.RemoveRange(0, AantalTransparant);
					AfbsOpaak = Afbs;
				}
			}
			else
			{
				if (Afbs.Count > 0) AfbsOpaak = Afbs;
			}
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen.
		/// </summary>
		/// <param name="Tekst">De te tonen tekst.</param>
		/// <param name="Silouet">Het omschrijvend oppervlak van de tekst.</param>
		/// <param name="Omvang">De omvang zijnde omsluitende bounding box.</param>
		/// <param name="TekstStijl">De tekststijl.</param>
		/// <param name="Weergave">De weergave wijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="AfbsOpaak">De opaak weergegeven afbeeldingen.</param>
		/// <param name="AfbsTransparant">De transparant weergegeven afbeeldingen.</param>
		private void Genereer(string Tekst, DhGeOppervlak Silouet, DhGeBoundingBox Omvang, DhGeTekstStijl TekstStijl, WeergaveWijze Weergave, int Schaal, out List<BasisAfbeelding> AfbsOpaak, out List<BasisAfbeelding> AfbsTransparant)
		{
			AfbsOpaak = null;
			AfbsTransparant = null;
			if (string.IsNullOrWhiteSpace(Tekst))
			{
				// Whitespace-only text is skipped silently; only null text is reported.
				if (Tekst == null) Debug.Fail("Fout bij genereren tekst-afbeeldingen.", "Tekst ontbreekt.");
				return;
			}

			// lijn en plaatsbepaling
			DhGePunten SilouetOmtrek = ((DhGePolylijn)Silouet.SplitsInVlakken(0, 0)[0].Buitenkant).PolylijnPunten;
			SilouetOmtrek.RemoveLast();
			DhGePunten[] TekstOmtrek = new DhGePunten[] { SilouetOmtrek };
			DhGeBasisVlakPlat TekstVlak = Silouet.BasisVlak as DhGeBasisVlakPlat;

			// tekstafbeelding maken
			TekstAfbeelding TekstAfb;
			// The font is only needed while TekstAfbeelding is being built and is disposed right
			// after.
			using (Font TekstFont = TekstStijl.GeefFont(Schaal))
			{
				TekstAfb = new TekstAfbeelding(Weergave == WeergaveWijze.Hulp ? mHulpKleur : TekstStijl.Kleur, Tekst, TekstFont, TekstVlak, Omvang, TekstOmtrek);
			}
			if (TekstAfb.IsDisposed) return;

			// afbeeldingen aan resulterende lijsten toevoegen
			List<BasisAfbeelding> Afbs = new List<BasisAfbeelding>();
			Afbs.Add(TekstAfb);
			if (TekstAfb.IsOpaak) AfbsOpaak = Afbs;
			else AfbsTransparant = Afbs;
		}

		/// <summary>
		/// Maak visuele weergaveafbeeldingen op basis van opmaak voor het mesh-element.
		/// </summary>
		/// <param name="Meshelement">Het element.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="ElementAfbOpaak">De opaak weergegeven gegenereerde elementafbeelding(en).</param>
		/// <param name="ElementAfbTransparant">De transparant weergegeven gegenereerde elementafbeelding(en).</param>
		private void Genereer(DhMeshElement Meshelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, out ElementAfbeelding ElementAfbOpaak, out ElementAfbeelding ElementAfbTransparant)
		{
			ElementAfbOpaak = null;
			ElementAfbTransparant = null;

			// mesh tekenstijl
			DhGeTekenStijl TekenStijl = Meshelement.TekenStijl;
			if (TekenStijl == null) AfbeeldDefinities.ZoekStijl(Meshelement.StijlObjectId, out TekenStijl);
			if (TekenStijl == null) { Debug.Fail("Fout bij genereren mesh-element-afbeelding.", "Tekenstijl ontbreekt."); return; }

			// vlakopmaak bepalen (na verschaling)
			VullingOpmaakTas VullingOpmaak = BepaalVullingOpmaak(TekenStijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
			if (VullingOpmaak == null) return;
			// A mesh with texture coordinates or tangents needs a matching texture or bumpmap,
			// otherwise it is not drawn.
			if (Meshelement.Mesh.HeeftTextuurCoor && VullingOpmaak.Tableau == null) { Debug.Fail("Fout bij genereren mesh-element-afbeelding.", "Textuur ontbreekt."); return; }
			if (Meshelement.Mesh.HeeftTangent && VullingOpmaak.Bumpmap == null) { Debug.Fail("Fout bij genereren mesh-element-afbeelding.", "Bumpmap ontbreekt."); return; }

			if (VullingOpmaak.VlakTexture == null)
			{
				// vlakafbeelding(en) maken
				float[] Vertices = Meshelement.Mesh.GetVerticesDataAsFloat();
				int[] Indices = Meshelement.Mesh.Indices;
				VolumeAfbeelding VolAfb = new VolumeAfbeelding(VullingOpmaak.Kleur, VullingOpmaak.SchitteringMateriaal, Vertices, Indices);

				// opaak en transparant elementafbeeldingen maken
				if (VolAfb.IsOpaak)
				{
					ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Meshelement, true);
					ElementAfbOpaak.Add(VolAfb);
				}
				else
				{
					ElementAfbTransparant = new ElementAfbeelding(mAfbeeldModus, Meshelement, false);
					ElementAfbTransparant.Add(VolAfb);
				}
			}
			else
			{
				// vlakafbeeldingen maken
				float[] Vertices = Meshelement.Mesh.GetVerticesDataAsFloat();
				int[] Indices = Meshelement.Mesh.Indices;
				TextuurVolumeAfbeelding VolAfbTex = new TextuurVolumeAfbeelding(VullingOpmaak.Kleur, VullingOpmaak.MengKleur, VullingOpmaak.SchitteringMateriaal, Vertices, Indices, VullingOpmaak.Tableau, VullingOpmaak.Bumpmap);

				// opaak elementafbeelding maken
				ElementAfbOpaak = new ElementAfbeelding(mAfbeeldModus, Meshelement, true);
				ElementAfbOpaak.Add(VolAfbTex);
			}
		}

		/// <summary>
		/// Combinatie lijn opmaakgegevens.
		/// </summary>
		private class LijnOpmaakTas
		{
			/// <summary>
			/// Lijn is verschalend.
			/// </summary>
			public bool DikteVerschalend;
			/// <summary>
			/// Lijn is vervallend.
			/// </summary>
			public bool DikteVervallend;
			/// <summary>
			/// Lijn kleur.
			/// </summary>
			public Color Kleur = Color.Black;
			/// <summary>
			/// Lijn dikte (in pixels).
			/// </summary>
			public float Dikte = 1;
			/// <summary>
			/// Lijn streepstijl.
			/// </summary>
			public DashStyle Streepstijl = DashStyle.Solid;
			/// <summary>
			/// Lijnpatroon als reeks lengtes.
			/// </summary>
			public double[] Lijnpatroon;
		}

		/// <summary>
		/// Combinatie vulling opmaakgegevens.
		/// </summary>
		private class VullingOpmaakTas
		{
			/// <summary>
			/// Vlaktexture.
			/// </summary>
			public DhGeVlakTexture VlakTexture;
			/// <summary>
			/// Tableau textuur.
			/// </summary>
			public ITexture Tableau;
			/// <summary>
			/// Bump normal map textuur.
			/// </summary>
			public ITexture Bumpmap;
			/// <summary>
			/// Optionele mengkleur voor de textuur.
			/// </summary>
			public Color? MengKleur;
			/// <summary>
			/// Vulkleur.
			/// </summary>
			public Color Kleur = Color.Black;
			/// <summary>
			/// De mate van schittering van het visuele oppervlaktemateriaal.
			/// </summary>
			public float SchitteringMateriaal = cStdSchitteringMateriaal;
		}

		/// <summary>
		/// Lijnopmaak bepalen op basis van lijnstijl, weergavewijze, schaal en weergavefilter.
		/// </summary>
		/// <param name="LijnStijl">De lijnstijl.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <param name="IsOmlijning">Geeft aan dat het de omlijning van een vlak betreft.</param>
		/// <returns>De lijnopmaak, of null indien niet weer te geven.</returns>
		private LijnOpmaakTas BepaalLijnOpmaak(DhGeLijnStijl LijnStijl, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter, bool IsOmlijning)
		{
			// filter toepassen
			if (IsOmlijning && (WeergaveFilter & WeergaveFilters.Omlijningen) == 0 || !IsOmlijning && (WeergaveFilter & WeergaveFilters.Lijnen) == 0) return null;
			if (LijnStijl == null) { Debug.Fail("Fout bij bepalen opmaakeigenschappen van lijn.", "Lijnstijl ontbreekt."); return null; }

			// geschaalde lijnstijl zoeken
			DhGeSchaalLijnStijl SchaalLijnStijl;
			AfbeeldDefinities.ZoekStijl(LijnStijl, Schaal, out SchaalLijnStijl);
			if (SchaalLijnStijl == null) return null;

			// opmaak samenstellen
			LijnOpmaakTas Opmaak = new LijnOpmaakTas();
			Opmaak.Kleur = Weergave == WeergaveWijze.Hulp ? mHulpKleur : SchaalLijnStijl.Kleur;
			// Line width is converted from mm to pixels using the screen DPI; for example 0.5 mm
			// at 96 DPI gives about 1.89 px.
			Opmaak.Dikte = (float)(SchaalLijnStijl.Dikte * mPixelsPerMm);
			Opmaak.DikteVerschalend = (mGedragFilter & GedragFilters.LijndikteVerschalend) != 0;
			Opmaak.DikteVervallend = (mGedragFilter & GedragFilters.LijndikteVervallend) != 0;
			Opmaak.Streepstijl = SchaalLijnStijl.LijnType;
			if (SchaalLijnStijl.LijnPatroon != null)
			{
				double[] Patroon = SchaalLijnStijl.LijnPatroon;
				if (SchaalLijnStijl.AfstandAbsoluut)
				{
					double SchaalFactor = DhGeSchaalSet.GeefSchaal(Schaal);
					for (int i = 0; i < Patroon.Length; i++)
					{
						// LijnPatroon gives a copy, so this scales only the copy; the scale style's
						// own pattern stays as it is.
						Patroon[i] *= SchaalFactor;
					}
				}
				Opmaak.Lijnpatroon = Patroon;
			}
			return Opmaak;
		}

		/// <summary>
		/// Vullingopmaak bepalen op basis van vlakstijl, weergavewijze, schaal en weergavefilter.
		/// </summary>
		/// <param name="VlakStijl">De vlakstijl.</param>
		/// <param name="Weergave">De weergavewijze.</param>
		/// <param name="Schaal">De weergaveschaal.</param>
		/// <param name="WeergaveFilter">Het weergavefilter.</param>
		/// <returns>De vullingopmaak, of null indien niet weer te geven.</returns>
		private VullingOpmaakTas BepaalVullingOpmaak(DhGeVlakStijl VlakStijl, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
		{
			// massieve en texture vlakstijl zoeken
			DhGeVlakMassief Massief = null;
			DhGeVlakTexture Texture = null;
			if (VlakStijl != null)
			{
				AfbeeldDefinities.ZoekStijl(VlakStijl, Schaal, out Massief);
				AfbeeldDefinities.ZoekStijl(VlakStijl, Schaal, out Texture);
			}
			if (Massief == null && Texture == null) { Debug.Fail("Fout bij bepalen opmaakeigenschappen van vlakvulling.", "Massieve en texture vlakstijlen ontbreken."); return null; }

			// opmaak samenstellen
			VullingOpmaakTas Opmaak = new VullingOpmaakTas();
			Opmaak.SchitteringMateriaal = cStdSchitteringMateriaal;
			// Texture takes precedence when it exists and textures pass the filter; otherwise the
			// solid fill is used, itself subject to the Vullingen filter.
			if (Texture == null || (WeergaveFilter & WeergaveFilters.Textuurvullingen) == 0)
			{
				// massieve vulling
				if (Massief == null || (WeergaveFilter & WeergaveFilters.Vlakvullingen) == 0) return null;
				if (Weergave == WeergaveWijze.Hulp)
				{
					Opmaak.Kleur = mHulpKleur;
				}
				else
				{
					Opmaak.Kleur = Massief.KleurMetAlpha;
					// WeerschijnFactor is a percentage; for example 50 becomes 0.5.
					Opmaak.SchitteringMateriaal = Massief.WeerschijnFactor / 100f;
				}
			}
			else if (Weergave == WeergaveWijze.Hulp)
			{
				Opmaak.Kleur = mHulpKleur;
			}
			else
			{
				// textuurvulling
				if (!string.IsNullOrWhiteSpace(Texture.BestandsNaam)) Opmaak.Tableau = GeefTextuur(Texture.BestandsNaam);
				if (!string.IsNullOrWhiteSpace(Texture.NormalMap)) Opmaak.Bumpmap = GeefTextuur(Texture.NormalMap);
				// A texture style with no loadable image or normal map is not drawn, and there is
				// no fallback to the solid fill.
				if (Opmaak.Tableau == null && Opmaak.Bumpmap == null) return null;
				// Without a solid style the texture is lit with white, so it keeps its own
				// colours.
				Opmaak.Kleur = Massief != null ? Massief.Kleur : Color.White;
				Opmaak.SchitteringMateriaal = Texture.WeerschijnFactor / 100f;
				Opmaak.VlakTexture = Texture;
				if (Texture.MengKleurMetAlpha.HasValue) Opmaak.MengKleur = Texture.MengKleurMetAlpha.Value;
			}
			return Opmaak;
		}

		/// <summary>
		/// Filtering bepalen, toepasbaar weergavestijl en elementsoort wordt afgeleid bepaald.
		/// </summary>
		/// <param name="HetElement">Het te inspecteren element.</param>
		/// <param name="ElementFilter">Het filter voor elementsoorten.</param>
		/// <param name="ElementType">De bepaalde elementsoort.</param>
		/// <param name="Weergave">De bepaalde weergavewijze.</param>
		protected void BepaalElementAttributen(DhGeElement HetElement, ElementFilters ElementFilter, out ElementFilters ElementType, out WeergaveWijze Weergave)
		{
			Weergave = WeergaveWijze.Negeren;
			ElementType = ElementFilters.Geen;

			// bepaal weergave wijze en elementsoort
			if (HetElement is DhGeMassiefElement || HetElement is DhGe3DElement) ElementType = ElementFilters.Elementen3D;
			else if (HetElement is DhGe2DElement) ElementType = ElementFilters.Elementen2D;
			else if (HetElement is DhGe1DElement) ElementType = ElementFilters.Elementen1D;
			else if (HetElement is DhGe0DElement) ElementType = ElementFilters.Elementen0D;
			else if (HetElement is DhGeMaatElement) ElementType = ElementFilters.Maatelementen;
			else if (HetElement is DhGeTekstElement) ElementType = ElementFilters.Tekstelementen;
			else if (HetElement is DhMeshElement) ElementType = ElementFilters.ElementenMesh;
			else
			{
				// Hole makers, edge chamferers and dimension carriers are expected and have no
				// image; other unknown types are reported.
				if (HetElement is DhGeGatMaker || HetElement is DhGeRandAfschuiner || HetElement is DhGeMaatDrager) return;
				Debug.Fail("Fout bij bepalen van element-attributen.", "Ongeldig of onbekend elementtype: " + HetElement.TypeNaam + " (" + HetElement.GetType().FullName + ")");
				return;
			}

			// filter toepassen
			if ((ElementFilter & ElementType) == 0) return;

			// verkrijg de toepasbare weergavewijze op basis van de weergavestatus
			Weergave = mWeergaveMapping[ElementType][HetElement.WeergaveStatus];
		}

		/// <summary>
		/// Geeft aan dat het element is te tonen in de huidige weergave, in relatie tot de lagen filtering.
		/// </summary>
		/// <param name="Laag">De laag.</param>
		/// <returns>true indien element is te tonen, anders false.</returns>
		protected bool IsLaagActief(DhGeLaag Laag)
		{
			// geen lagenfiltering
			if (mLagen == null) return true;

			// controleren of er wel of niet overeenkomst is met het filter
			bool IsInLaagFilter = false;
			foreach (DhGeLaag FilterLaag in mLagen)
			{
				if (FilterLaag.Equals(Laag))
				{
					IsInLaagFilter = true;
					break;
				}
			}
			// A reversed filter shows all layers except those listed. A null layer list means no
			// filtering, while an empty list hides everything (or, when reversed, shows
			// everything).
			if (mLagenOmgekeerd) return !IsInLaagFilter;
			else return IsInLaagFilter;
		}

		/// <summary>
		/// Geeft aan dat het element is te tonen in de huidige weergave, in relatie tot de lagen filtering.
		/// </summary>
		/// <param name="LaagNaam">De laagnaam.</param>
		/// <returns>true indien element is te tonen, anders false.</returns>
		protected bool IsLaagActief(string LaagNaam)
		{
			// geen lagenfiltering
			if (mLagen == null) return true;

			// controleren of er wel of niet overeenkomst is met het filter
			bool IsInLaagFilter = false;
			foreach (DhGeLaag FilterLaag in mLagen)
			{
				if (FilterLaag.Naam == LaagNaam)
				{
					IsInLaagFilter = true;
					break;
				}
			}
			if (mLagenOmgekeerd) return !IsInLaagFilter;
			else return IsInLaagFilter;
		}

		/// <summary>
		/// Textuur functie.
		/// </summary>
		/// <param name="Bestandsnaam">De (relatieve of absolute) bestandsnaam van de textuur.</param>
		/// <returns>De textuur, of null indien niet gevonden of niet geladen.</returns>
		internal ITexture GeefTextuur(string Bestandsnaam)
		{
			// Bestandsnaam is relatief of absoluut
			// Als relatief dient te worden uitgegaan van de paden naar de externe bestanden

			string[] ExPaden = Paden;
			// Without configured paths one empty prefix is used, so Bestandsnaam is tried as
			// given.
			if (ExPaden.Length == 0) ExPaden = new string[] { string.Empty };

			// het eerste bestand uit de lijst van pad-prefixes nemen dat bestaat
			string Bestand = null;
			for (int i = 0; i < ExPaden.Length; i++)
			{
				string Pad = Path.Combine(ExPaden[i], Bestandsnaam);
				if (DhBestandsSysteem.BestandBestaat(Pad))
				{
					Bestand = Pad;
					break;
				}
			}
			if (Bestand == null) { Debug.Fail(string.Format("Fout bij vinden van textuur \"{0}\".", Bestandsnaam)); return null; }

			// textuur verkrijgen
			ITexture Textuur = mGebruikteTexturen.GeefTexture(Bestand, (int)mAfbeeldModus, mAfbeeldModus != AfbeeldModi.OpenGL33);
			if (Textuur == null) { Debug.Fail(string.Format("Fout bij laden van textuur \"{0}\".", Bestand)); return null; }

			// textuur teruggeven
			return Textuur;
		}

		/// <summary>
		/// Verzoek om de afbeeldingen (opnieuw) te genereren.
		/// </summary>
		/// <param name="Volledig">Geeft aan dat alle (ook de reeds eerder gegenereerde) afbeeldingen generatie nodig is.</param>
		public void VerzoekGeneratie(bool Volledig = true)
		{
			mIsGeneratieNodig = true;
			// A full request stays pending until a reset; a later partial request does not lower
			// it.
			mIsVolledigeGeneratieNodig |= Volledig;
		}

		/// <summary>
		/// Reset het verzoek om afbeeldingen te genereren.
		/// </summary>
		public void ResetVerzoekGeneratie()
		{
			mIsGeneratieNodig = false;
			mIsVolledigeGeneratieNodig = false;
		}

		/// <summary>
		/// Geselecteerde afbeeldingen bepalen.
		/// </summary>
		/// <param name="Selectie">Geselecteerde elementen.</param>
		public void ZetSelectie(DhGeObjectIds Selectie)
		{
			// selectie resetten
			mModelAfbSelectie.Clear();

			// verkrijgen van element-ID's en matchen op afbeeldingen
			if (Selectie.Count > 0) mModelAfbSelectie.AddRange(mModelAfb.FindAll(ElementAfb => (mSelectiePerElement ? Selectie.Contains(ElementAfb.Element.ObjectId) : Selectie.Contains(ElementAfb.Element.KoppelId))));

			// schifting toepassen
			Schift();
		}

		/// <summary>
		/// Geschimde afbeeldingen bepalen.
		/// </summary>
		/// <param name="Schimmen">Te schimmen elementen.</param>
		public void ZetSchimmen(DhGeObjectIds Schimmen)
		{
			// schimmen resetten
			mModelAfbSchimmen.Clear();

			// verkrijgen van element-ID's en matchen op afbeeldingen
			if (Schimmen.Count > 0) mModelAfbSchimmen.AddRange(mModelAfb.FindAll(ElementAfb => (mSelectiePerElement ? Schimmen.Contains(ElementAfb.Element.ObjectId) : Schimmen.Contains(ElementAfb.Element.KoppelId))));

			// schifting toepassen
			Schift();
		}

		/// <summary>
		/// Schifting tussen de verschillende exclusieve categorieën van 3D-modelafbeeldingen verrichten.
		/// </summary>
		public void Schift()
		{
			// Sorting stale lists could mix old and new images, so this is skipped until Genereer
			// has run.
			if (mIsGeneratieNodig) return;
			mModelAfbGeschift.Clear();

			if (mModelAfbSelectie.Count == 0 && mModelAfbSchimmen.Count == 0)
			{
				// niets schiften

				// eerst opaak
				mModelAfbGeschift.AddRange(mModelAfbOpaak);

				// dan transparant
				mModelAfbGeschift.AddRange(mModelAfbTransparant);

				// aantallen opaak en transparant
				mModelAfbGeschiftAantalOpaak = mModelAfbOpaak.Count;
				mModelAfbGeschiftAantalTransparant = mModelAfbTransparant.Count;
				mModelAfbGeschiftAantalSelectie = 0;
				mModelAfbGeschiftAantalSchimmen = 0;
			}
			else
			{
				// eerst geselecteerde, dan niet geselecteerde geschimde afbeeldingen
				List<ElementAfbeelding> ModelAfbSelectieEnDanSchimmen = new List<ElementAfbeelding>(mModelAfbSelectie);
				// An image that is both selected and ghosted is counted only as selected, so it is
				// drawn once, in selection colour.
				if (mModelAfbSchimmen.Count > 0) ModelAfbSelectieEnDanSchimmen.AddRange(mModelAfbSchimmen.FindAll(ElementAfb => (mModelAfbSelectie.Contains(ElementAfb) == false)));

				// eerst opaak
				List<ElementAfbeelding> ModelAfbOpaak = new List<ElementAfbeelding>(mModelAfbOpaak);
				ModelAfbOpaak.RemoveAll(ElementAfb => ModelAfbSelectieEnDanSchimmen.Contains(ElementAfb));

				// dan transparant
				List<ElementAfbeelding> ModelAfbTransparant = new List<ElementAfbeelding>(mModelAfbTransparant);
				ModelAfbTransparant.RemoveAll(ElementAfb => ModelAfbSelectieEnDanSchimmen.Contains(ElementAfb));

				// schiften in totale lijst
				mModelAfbGeschift.AddRange(ModelAfbOpaak);
				mModelAfbGeschift.AddRange(ModelAfbSelectieEnDanSchimmen);
				mModelAfbGeschift.AddRange(ModelAfbTransparant);

				// aantallen opaak, geselecteerde, geschimde, transparant
				mModelAfbGeschiftAantalOpaak = ModelAfbOpaak.Count;
				mModelAfbGeschiftAantalTransparant = ModelAfbTransparant.Count;
				mModelAfbGeschiftAantalSelectie = mModelAfbSelectie.Count;
				// The ghost count is the combined list minus the selection, since ghosted images
				// that were also selected were left out above.
				mModelAfbGeschiftAantalSchimmen = ModelAfbSelectieEnDanSchimmen.Count - mModelAfbGeschiftAantalSelectie;
			}
		}

		/// <summary>
		/// Tekent een 3D-modelafbeelding in de viewport.
		/// </summary>
		/// <param name="ZoomSchaal">De zoomfactor van de 3D-viewport.</param>
		public void Teken(double ZoomSchaal)
		{
			if (mAfbeeldModus == AfbeeldModi.ZonderRC) throw new InvalidOperationException("Rendering context benodigd.");
			int Telling = 0;

			// eerst opaak
			for (int i = 0; i < mModelAfbGeschiftAantalOpaak; i++)
			{
				mModelAfbGeschift[Telling].Teken(ZoomSchaal, false);
				Telling++;
			}

			// dan geselecteerde
			if (mModelAfbGeschiftAantalSelectie > 0)
			{
				if (mAfbeeldModus == AfbeeldModi.OpenGL33)
				{
					// The selection colour is set once as a constant attribute or current colour,
					// and Teken with true is expected to draw in that colour.
					GL.glVertexAttrib4f(SP.KleurAttribute, mSelectieKleur.R, mSelectieKleur.G, mSelectieKleur.B, 255);
					GL.glUniform1f(SP.SchitteringMateriaalUniform, cStdSchitteringMateriaal);
				}
				else
				{
					GL.glColor4ub(mSelectieKleur.R, mSelectieKleur.G, mSelectieKleur.B, 255);
					GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SPECULAR, cStdSchitteringMateriaalArray);
				}
				for (int i = 0; i < mModelAfbGeschiftAantalSelectie; i++)
				{
					mModelAfbGeschift[Telling].Teken(ZoomSchaal, true);
					Telling++;
				}
			}

			// daarna geschimd en transparant
			if (mModelAfbGeschiftAantalSchimmen > 0 || mModelAfbGeschiftAantalTransparant > 0)
			{
				GL.glPushAttrib(GL.GL_DEPTH_BUFFER_BIT);
				// Depth writes are disabled for ghosted and transparent drawing so these images do
				// not hide each other in draw order; the pushed attribute restores the previous
				// state.
				GL.glDepthMask(0);

				GL.glPushAttrib(GL.GL_POLYGON_BIT);
				// Back faces stay visible while transparent, so the rear side of see-through
				// surfaces is drawn too.
				GL.glDisable(GL.GL_CULL_FACE);

				if (mModelAfbGeschiftAantalSchimmen > 0)
				{
					GL.glPushAttrib(GL.GL_COLOR_BUFFER_BIT);
					// A non-black ghost colour is drawn as a real colour with alpha; OpenGL11
					// takes this path as well, because it uses no constant blend colour.
					if (mIsSchimKleurNonZwart || mAfbeeldModus == AfbeeldModi.OpenGL11)
					{
						if (mAfbeeldModus == AfbeeldModi.OpenGL33)
						{
							GL.glVertexAttrib4f(SP.KleurAttribute, (float)mSchimKleur.R, (float)mSchimKleur.G, (float)mSchimKleur.B, (float)mSchimKleur.A);
						}
						else
						{
							GL.glColor4ub(mSchimKleur.R, mSchimKleur.G, mSchimKleur.B, mSchimKleur.A);
						}
					}
					else
					{
						// mengen met de constante alpha van de schimkleur
						GL.glBlendFunc(GL.GL_CONSTANT_ALPHA, GL.GL_ONE_MINUS_CONSTANT_ALPHA);
						GL.glBlendColor(0.0f, 0.0f, 0.0f, mSchimKleur.A / 255.0f);
					}
					if (mAfbeeldModus == AfbeeldModi.OpenGL33)
					{
						// reflectiecoëfficient op weerschijnmateriaal
						GL.glUniform1f(SP.SchitteringMateriaalUniform, cStdSchitteringMateriaal);
					}
					else
					{
						// reflectiecoëfficient op weerschijnmateriaal
						GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SPECULAR, cStdSchitteringMateriaalArray);
					}

					for (int i = 0; i < mModelAfbGeschiftAantalSchimmen; i++)
					{
						mModelAfbGeschift[Telling].Teken(ZoomSchaal, mIsSchimKleurNonZwart);
						Telling++;
					}

					// kleurstatus terugdraaien
					GL.glPopAttrib();
				}

				// dan transparantie
				if (mModelAfbGeschiftAantalTransparant > 0)
				{
					for (int i = 0; i < mModelAfbGeschiftAantalTransparant; i++)
					{
						mModelAfbGeschift[Telling].Teken(ZoomSchaal, false);
						Telling++;
					}
				}

				// state terugdraaien
				GL.glPopAttrib();
				GL.glPopAttrib();
			}
		}

		/// <summary>
		/// Tekent een 3D-modelafbeelding in de viewport zonder opmaak.
		/// </summary>
		/// <param name="ZoomSchaal">De zoomfactor van de 3D-viewport.</param>
		public void TekenSimpel(double ZoomSchaal)
		{
			// alle elementen
			foreach (var ModelAfb in mModelAfb)
			{
				ModelAfb.TekenSimpel(ZoomSchaal);
			}
		}

		/// <summary>
		/// Tekent de diepte van een 3D-modelafbeelding in de viewport.
		/// </summary>
		/// <param name="ZoomSchaal">De zoomfactor van de 3D-viewport.</param>
		public void TekenDiepte(double ZoomSchaal)
		{
			// Culling front faces during the depth pass stores the depth of back faces.
			GL.glCullFace(GL.GL_FRONT);

			// alleen vlak-, volume- en mesh-elementen
			foreach (var ModelAfb in mModelAfb)
			{
				// Only surface, volume and mesh elements add depth; points, lines, dimensions and
				// texts are skipped.
				if (ModelAfb.Element is DhGeMassiefElement || ModelAfb.Element is DhGe3DElement || ModelAfb.Element is DhGe2DElement || ModelAfb.Element is DhMeshElement)
				{
					ModelAfb.TekenDiepte(ZoomSchaal);
				}
			}

			// Back-face culling is put back as the normal state after the depth pass.
			GL.glCullFace(GL.GL_BACK);
		}

		/// <summary>
		/// Hit test.
		/// </summary>
		/// <param name="X">De X-coordinaat.</param>
		/// <param name="Y">De Y-coordinaat.</param>
		/// <param name="ZoomSchaal">De zoomfactor van de 3D-viewport.</param>
		public unsafe DhGeObjectId HitTest(int X, int Y, double ZoomSchaal)
		{
			if (mAfbeeldModus == AfbeeldModi.ZonderRC) throw new InvalidOperationException("Rendering context benodigd.");
			float[] WisKleur = new float[4];

			// huidige wiskleur bewaren
			GL.glGetFloatv(GL.GL_COLOR_CLEAR_VALUE, WisKleur);

			// witte achtergrond, alleen de pixel onder de cursor
			GL.glClearColor(1, 1, 1, 1);
			GL.glEnable(GL.GL_SCISSOR_TEST);
			// The scissor limits clearing and drawing to the single pixel under the cursor, so
			// picking touches only that pixel of the visible image.
			GL.glScissor(X, Y, 1, 1);

			// ID-kleuren met diepte
			GL.glClear(GL.GL_COLOR_BUFFER_BIT | GL.GL_DEPTH_BUFFER_BIT);
			if (mAfbeeldModus == AfbeeldModi.OpenGL33)
			{
				// In core profile the shader's picking uniform disables lighting, so the flat ID
				// colour reaches the framebuffer unchanged.
				GL.glUniform1i(SP.PickingUniform, 1);
			}
			else
			{
				// verhinder verdere lichtwerking
				GL.glDisable(GL.GL_LIGHTING);
			}

			// 8 bits per kleurcomponent
			const int MaxAantalElem = 0x00FFFFFF - 1; // MaxAantal 24 bitindex met witmarker 16777215 uitgezonderd
			// Picking encodes each image index as a 24-bit RGB colour, so at most 0xFFFFFE images
			// can be picked; images beyond that limit are never drawn here and so can never be
			// hit.
			int AantalElem = Math.Min(mModelAfb.Count, MaxAantalElem);

			// index van de afbeelding als kleur tekenen
			Byte[] IdKleurFuncsts;
			for (int i = 0; i < AantalElem; i++)
			{
				// Index i is split into bytes, red the low byte and blue the high byte; for
				// example, 70000 (0x011170) becomes R=0x70, G=0x11, B=0x01. Alpha 255 keeps the
				// colour from being blended away.
				IdKleurFuncsts = new Byte[] { (Byte)((i) & 0x000000FF), (Byte)((i & 0x0000FF00) >> 8), (Byte)((i & 0x00FF0000) >> 16), 255 };

				if (mAfbeeldModus == AfbeeldModi.OpenGL33)
				{
					GL.glVertexAttrib4ubv(SP.KleurAttribute, IdKleurFuncsts);
				}
				else
				{
					GL.glColor3ubv(IdKleurFuncsts);
				}

				mModelAfb[i].TekenSimpel(ZoomSchaal);
			}

			// toestand herstellen
			GL.glDisable(GL.GL_SCISSOR_TEST);
			// The previous clear colour is restored so the next normal frame clears with the
			// viewport background again.
			GL.glClearColor(WisKleur[0], WisKleur[1], WisKleur[2], WisKleur[3]);

			if (mAfbeeldModus == AfbeeldModi.OpenGL33)
			{
				GL.glUniform1i(SP.PickingUniform, 0);
			}
			else
			{
				// herstellen normale toestand
				GL.glEnable(GL.GL_LIGHTING);
			}

			// kleur van de pixel onder de cursor lezen
			IdKleurFuncsts = new Byte[3];
			fixed (Byte* NearestPixel = IdKleurFuncsts)
			{
				GL.glReadPixels(X, Y, 1, 1, GL.GL_RGB, GL.GL_UNSIGNED_BYTE, new IntPtr(NearestPixel));
			}

			// kleur omzetten in index
			AantalElem = (int)(IdKleurFuncsts[0] + (IdKleurFuncsts[1] << 8) + (IdKleurFuncsts[2] << 16));

			// geen element getroffen
			if (AantalElem == 0xFFFFFF) return null;
			// Any other value outside the current image list means the read pixel did not come
			// from this picking pass.
			if (AantalElem < 0 || AantalElem >= mModelAfb.Count) throw new Exception("Hitindex buiten bereik.");

			// selectie op Id of elementid
			if (!mSelectiePerElement) return mModelAfb[AantalElem].Element.KoppelId;
			
			// per element
			return mModelAfb[AantalElem].Element.ObjectId;
		}
	}
}
