using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

using DhDocument;
using DhGeometrie;
using FenleRex;
using EvviFen;
using IDhGeometrie;

namespace Afbeelden2D
{
    /// <summary>
    /// Voorziet de afbeeldings-componenten uit DhGeometrie van een tweedimensionale afbeelding, alsmede van de bijeenbehorende faciliteiten.
    /// </summary>
    internal class Afbeeldingen : IDisposable
    {
        #region Publieke velden (final)

        private readonly ObservableNonNullList<DeelModel> mModellen;

        /// <summary>
        /// Verzameling (her)tekenbare modellen.
        /// </summary>
        public ObservableNonNullList<DeelModel> Modellen
        {
            get { return mModellen; }
        }

        #endregion

        #region "Interne" velden

        private DhGeDefinities mAfbeeldDefinities = new DhGeDefinities();
        private int mSchaal;
        private DhGeLaag[] mLagen;
        private bool mLagenOmgekeerd;
        private Color mAchtergrondKleur = Color.Black;
        private Color mHulpKleur = Color.Red;
        private Color mSelectieKleur = Color.White;
        private bool mSelectiePerElement;
        private string[] mPaden = new string[0];
        private ElementFilters mElementFilter = ElementFilters.Alle;
        private WeergaveFilters mWeergaveFilter = WeergaveFilters.Alle;
        private readonly Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>> mWeergaveMapping;
        public readonly ReadOnlyCollection<ElementFilters> cOndersteundeElementTypen = new ReadOnlyCollection<ElementFilters>(new ElementFilters[] {
            ElementFilters.Elementen0D, ElementFilters.Elementen1D, ElementFilters.Elementen2D, ElementFilters.Maatelementen, ElementFilters.Tekstelementen });

        private bool mIsGeneratieNodig = true;
        private bool mIsVolledigeGeneratieNodig = true;
        private bool mRegenererenBijVerversen;

        private Dictionary<Guid, ElementAfbeelding> mModelAfbOpID = new Dictionary<Guid, ElementAfbeelding>();
        private readonly List<ElementAfbeelding> mModelAfb = new List<ElementAfbeelding>();

        private DhGeBoundingBox mBereik = new DhGeBoundingBox();
        private int mBoogSegmentatie = cBoogSegmentAantalMax;
        private double mBoogPrecisie = cMinAantalPx;

        private Etui<Stift, Stift.Attributen> mStiftEtui = new Etui<Stift, Stift.Attributen>();
        private Etui<Kwast, Kwast.Attributen> mKwastEtui = new Etui<Kwast, Kwast.Attributen>();
        private Etui<Textuur, Textuur.Attributen> mTextuurEtui = new Etui<Textuur, Textuur.Attributen>();
        private Etui<Lettertype, Lettertype.Attributen> mLettertypeEtui = new Etui<Lettertype, Lettertype.Attributen>();

        private DhGePolylijn[] mMaatlijnSymbolen;

        private bool mDisposing;
        private bool mDisposed;

        #endregion

        #region Constantes

        private const int cBoogSegmentAantalMax = 72;
        private const double cBoogPrecisieFactor = 0.25;
        private const double cMinAantalPx = 1.0;
        private const double cMaxBereikFactor = 5.0;
        private const double cMinBereikFactor = 0.01;
        private const double cMaatlijnSymboolAfmeting = 1.0;

        /// <summary>
        /// These are Cohen-Sutherland region bits. A point can carry one vertical and one
        /// horizontal bit. 0 means inside.
        /// </summary>
        private const uint cBinnen = 0;
        private const uint cBoven = 1;
        private const uint cOnder = 2;
        private const uint cRechts = 4;
        private const uint cLinks = 8;

        #endregion

        #region Publieke eigenschappen

        /// <summary>
        /// <b>Bedieningsrecht:</b> Afbeeldingstekeningdefinities.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> Niet <c>null</c> (<c>null</c> wordt vervangen door lege definities).</para>
        /// </remarks>
        public DhGeDefinities AfbeeldDefinities
        {
            get { return mAfbeeldDefinities; }
            set
            {
                mAfbeeldDefinities = value ?? new DhGeDefinities();
                // New definitions can change every style, so no image may be reused.
                VerzoekGeneratie(true);
            }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Afbeeldingsschaalindex.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> <c>[0, <see cref="DhGeSchaalSet.MaxAantal">DhGeSchaalSet.MaxAantal</see>)</c>; andere waarden worden genegeerd.</para>
        /// </remarks>
        public int Schaal
        {
            get { return mSchaal; }
            set
            {
                // Out-of-range values and the current value are ignored silently. No regeneration
                // and no event happen then.
                if ((value >= 0) && (value < DhGeSchaalSet.MaxAantal) && (value != mSchaal))
                {
                    mSchaal = value;
                    VerzoekGeneratie(true);
                    OnSchaalVeranderd();
                }
            }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Actieve structuurlagen voor afbeelden (keuzefilter). <c>Null</c> indien alle lagen actief zijn.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> Onbeperkt (geldigheidscontrole achterwege gelaten).</para>
        /// </remarks>
        public DhGeLaag[] Lagen
        {
            get { return mLagen; }
            set
            {
                mLagen = value;
                // A layer change allows reuse. Elements that no longer pass simply end up among
                // the leftovers and are disposed.
                VerzoekGeneratie(false);
            }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Indicator voor het omkeren van de <see cref="Lagen">laagselectie</see>.
        /// <i><c>True</c> indien de opgegeven lagen niet getekend worden.</i>
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> Alleen van belang wanneer <see cref="Lagen">Lagen</see> niet <c>Null</c> is.</para>
        /// </remarks>
        public bool LagenOmgekeerd
        {
            get { return mLagenOmgekeerd; }
            set
            {
                mLagenOmgekeerd = value;
                VerzoekGeneratie(false);
            }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Achtergrondkleur, zoals gebruikt bij het afbeelden. <i><c>Alpha</c> wordt vervangen door 255 (ondoorzichtig).</i>
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para>Wordt gebruikt voor het wissen van de achtergrond van teksten; achtergrondkleur van <see cref="Graphics"/> blijft ongewijzigd.</para>
        /// </remarks>
        public Color AchtergrondKleur
        {
            get { return mAchtergrondKleur; }
            // Alpha is forced to 255 so text backgrounds fully cover what lies beneath them.
            set { mAchtergrondKleur = Color.FromArgb(255, value); }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Hulplijnkleur, gebruikt bij weergavewijze <see cref="WeergaveWijze.Hulp"/>.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        public Color HulpKleur
        {
            get { return mHulpKleur; }
            set
            {
                mHulpKleur = Color.FromArgb(255, value);
                VerzoekGeneratie(true); // Garandeert (opnieuw) genereren van stiften en daarop volgend een correcte afbeelding.
            }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Selectiekleur.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        public Color SelectieKleur
        {
            get { return mSelectieKleur; }
            set
            {
                mSelectieKleur = Color.FromArgb(255, value);
                VerzoekGeneratie(true); // Garandeert (opnieuw) genereren van stiften en daarop volgend een correcte afbeelding.
            }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Indicator voor het selecteren per element (<c>True</c>), respectievelijk van alle elementen met een overeenkomstig koppel-ID (<c>False</c>; <b>standaard</b>).
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        public bool SelectiePerElement
        {
            get { return mSelectiePerElement; }
            // Changing this does not regenerate. Selecteer must be called to reapply the selection
            // in the new mode.
            set { mSelectiePerElement = value; }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Prioritaire padnamen voor het vinden van externe bestanden (bijvoorbeeld kwasttextures).
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> Niet <c>Null</c> (<i><c>Null</c> wordt als een lege verzameling opgevat</i>).</para>
        /// </remarks>
        public string[] Paden
        {
            get { return mPaden; }
            // Null is stored as an empty array, so the texture search can take the array length
            // without a null check.
            set { mPaden = value ?? new string[0]; }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Selectie voor soort geometrisch element.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> Combinaties van <see cref="ElementFilters.Elementen0D"/>, <see cref="ElementFilters.Elementen1D"/>, <see cref="ElementFilters.Elementen2D"/>, <see cref="ElementFilters.Maatelementen"/> en <see cref="ElementFilters.Tekstelementen"/>.</para>
        /// </remarks>
        public ElementFilters ElementFilter
        {
            get { return mElementFilter; }
            set
            {
                mElementFilter = value;
                VerzoekGeneratie(false);
            }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Selectie voor weergavekenmerk.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.<br/><c>Set:</c> <i>Huidige instelling.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> Alle combinaties van <see cref="WeergaveFilters"/>.</para>
        /// </remarks>
        public WeergaveFilters WeergaveFilter
        {
            get { return mWeergaveFilter; }
            set
            {
                mWeergaveFilter = value;
                // The display filter changes which parts an image contains, so cached images are
                // invalid.
                VerzoekGeneratie(true);
            }
        }

        /// <summary>
        /// <b>Leesrecht:</b> Mapping van elementtypen en weergavestatussen naar weergavewijzes.
        /// </summary>
        /// <value><c>Get:</c> Huidige instelling.</value>
        /// <remarks>
        /// <para><b>Bereik:</b> Alle soorten combinaties.</para>
        /// </remarks>
        public Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>> WeergaveMapping
        {
            get { return mWeergaveMapping; }
        }

        /// <summary>
        /// <b>Bedieningsrecht:</b> Indicator voor het opleggen van een volledige regeneratie bij <see cref="Ververs">Ververs</see>. <b>Wordt doorgegeven aan <see cref="VerzoekGeneratie(Boolean)">VerzoekGeneratie</see>.</b>
        /// </summary>
        /// <value><c>Get:</c> Huidige indicator.<br/><c>Set:</c> <i>Huidige indicator.</i></value>
        /// <remarks>
        /// <para><b>Bereik:</b> Onbeperkt.</para>
        /// </remarks>
        public bool RegenererenBijVerversen
        {
            get { return mRegenererenBijVerversen; }
            set { mRegenererenBijVerversen = value; }
        }

        #endregion

        #region Constructoren

        /// <summary>
        /// <see cref="Afbeeldingen"/> met een standaard configuratie.
        /// </summary>
        public Afbeeldingen()
        {
            mModellen = new ObservableNonNullList<DeelModel>();
            mModellen.CollectionChanged += Modellen_CollectionChanged;

            // Initialiseren weergavemapping.
            const int cVereiste = 5;

            // The mapping below fills exactly five statuses for five types. Adding an enum member
            // without extending the mapping would make the lookup in BepaalElementAttributen
            // throw, so the constructor fails early.
            if (Enum.GetValues(typeof(WeergaveStatusType)).Length != cVereiste) throw new Exception("Onbekend weergavestatustype.");
            if (cOndersteundeElementTypen.Count != cVereiste) throw new Exception("Onbekend ondersteund elementtype.");
            mWeergaveMapping = new Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>>(cVereiste);
            foreach (ElementFilters cElementType in cOndersteundeElementTypen)
            {
                Dictionary<WeergaveStatusType, WeergaveWijze> Mapping = new Dictionary<WeergaveStatusType, WeergaveWijze>(cVereiste);
                Mapping.Add(WeergaveStatusType.Verplicht, WeergaveWijze.Standaard);
                Mapping.Add(WeergaveStatusType.Optioneel, WeergaveWijze.Standaard);
                Mapping.Add(WeergaveStatusType.Informatief, WeergaveWijze.Hulp);
                Mapping.Add(WeergaveStatusType.Tekenhulp, WeergaveWijze.Hulp);
                Mapping.Add(WeergaveStatusType.Markering, WeergaveWijze.Negeren);
                mWeergaveMapping.Add(cElementType, Mapping);
            }

            // Initialiseren maatlijnsymboolverzameling (geïndexeerd op waarde van het symbooltype).
            mMaatlijnSymbolen = new DhGePolylijn[(int)Enum.GetValues(typeof(MaatlijnSymboolType)).Cast<MaatlijnSymboolType>().Max() + 1];
        }

        #endregion

        #region Disposen

        /// <summary>
        /// Vrij geheugen gealloceerd door deze instantie.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls are ignored after the first completed disposal.
            if (mDisposed) return;
            mDisposing = true;

            // Vrij resources DeelModellen.
            foreach (DeelModel cDeelModel in mModellen)
            {
                // Each model's pending request is cleared. The models themselves are not disposed.
                cDeelModel.ResetVerzoekGeneratie();
            }
            mModellen.Clear();
            mModellen.CollectionChanged -= Modellen_CollectionChanged;

            // Vrij kwasten, stiften, textuurobjecten en lettertypen.
            mStiftEtui.Dispose();
            mKwastEtui.Dispose();
            mTextuurEtui.Dispose();
            mLettertypeEtui.Dispose();

            // Onderdruk finalisatie door GC.
            GC.SuppressFinalize(this);

            mDisposing = false;
            mDisposed = true;
        }

        #endregion

        #region DeelModel

        private void Modellen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                        foreach (DeelModel oudModel in e.OldItems)
                        {
                            oudModel.SchaalVeranderd -= DeelModel_SchaalVeranderd;
                            oudModel.FilteringVeranderd -= DeelModel_FilteringVeranderd;
                        }

                    if (e.NewItems != null)
                        foreach (DeelModel nieuwModel in e.NewItems)
                        {
                            // A newly added model always asks for a full generation of its own
                            // elements, since none of its images exist yet.
                            nieuwModel.VerzoekGeneratie(true);
                            nieuwModel.SchaalVeranderd += DeelModel_SchaalVeranderd;
                            nieuwModel.FilteringVeranderd += DeelModel_FilteringVeranderd;
                        }

                    // During Dispose, Clear raises this handler. The flag suppresses the
                    // regeneration request and the change event for that.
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
        }

        #endregion

        #region Interne functies

        /// <summary>
        /// Clip de lijn door de opgegeven punten op de opgegeven rechthoek.
        /// </summary>
        /// <param name="PuntEen">Eerste punt op de lijn.</param>
        /// <param name="PuntTwee">Tweede punt op de lijn.</param>
        /// <param name="ClipGebied">Clipgebied.</param>
        /// <returns>Indicatie geslaagd (<c>True</c>) of mislukt (<c>False</c> <i>(PuntEen en PuntTwee ongewijzigd)</i>).</returns>
        public static bool ClipLijn(ref DhGePunt PuntEen, ref DhGePunt PuntTwee, DhGeBoundingBox ClipGebied)
        {
            // Project punten op de randlijnen die de lijn passeert.
            DhGePunt NieuwPuntEen = null;
            DhGePunt NieuwPuntTwee = null;
            double DeltaY = PuntTwee.y - PuntEen.y;
            double DeltaX = PuntTwee.x - PuntEen.x;
            // The projection divides by the larger of the two deltas, so it avoids a zero divisor
            // unless both points coincide. The infinite line is extended to the two opposite box
            // edges before the segment is clipped. Example: from (0,0) to (10,2) with x running
            // from 0 to 5 gives (0,0) and (5,1).
            if (Math.Abs(DeltaX) > Math.Abs(DeltaY))
            {
                // Projecteer op verticale randlijnen.
                double RicFac = (DeltaY) / (DeltaX);
                NieuwPuntEen = new DhGePunt(ClipGebied.XMin, PuntEen.y + RicFac * (ClipGebied.XMin - PuntEen.x), 0);
                NieuwPuntTwee = new DhGePunt(ClipGebied.XMax, PuntEen.y + RicFac * (ClipGebied.XMax - PuntEen.x), 0);
            }
            else
            {
                // Projecteer op horizontale randlijnen.
                double RicFac = (DeltaX) / (DeltaY);
                NieuwPuntEen = new DhGePunt(PuntEen.x + RicFac * (ClipGebied.YMin - PuntEen.y), ClipGebied.YMin, 0);
                NieuwPuntTwee = new DhGePunt(PuntEen.x + RicFac * (ClipGebied.YMax - PuntEen.y), ClipGebied.YMax, 0);
            }

            // Clip het geprojecteerde lijnstuk.
            if (ClipLijnstuk(ref NieuwPuntEen, ref NieuwPuntTwee, ClipGebied))
            {
                PuntEen = NieuwPuntEen;
                PuntTwee = NieuwPuntTwee;
                return true;
            }
            // On failure PuntEen and PuntTwee are left unchanged, because the new points are
            // assigned only after clipping succeeds.
            return false;
        }

        /// <summary>
        /// Clip een lijnstuk op de opgegeven rechthoek (<c>Cohen-Sutherland algoritme</c>).
        /// </summary>
        /// <param name="Begin">Begin van het lijnstuk.</param>
        /// <param name="Eind">Eind van het lijnstuk.</param>
        /// <param name="ClipGebied">Clipgebied.</param>
        /// <returns>Indicatie geslaagd (<c>True</c>) of mislukt (<c>False</c>).</returns>
        public static bool ClipLijnstuk(ref DhGePunt Begin, ref DhGePunt Eind, DhGeBoundingBox ClipGebied)
        {
            uint BuitenCode1 = BepaalBuitenCode(Begin, ClipGebied);
            uint BuitenCode2 = BepaalBuitenCode(Eind, ClipGebied);
            double XMin = ClipGebied.XMin;
            double XMax = ClipGebied.XMax;
            double YMin = ClipGebied.YMin;
            double YMax = ClipGebied.YMax;

            while (true)
            {
                // Both codes zero means both ends lie inside, so the segment is accepted as is.
                if ((BuitenCode1 | BuitenCode2) == cBinnen)
                {
                    // Eindpunten binnen rechthoek.
                    return true;
                }
                else if ((BuitenCode1 & BuitenCode2) != 0)
                {
                    // Lijnstuk buiten rechthoek.
                    return false;
                }
                else
                {
                    // Bij overgebleven lijnstuk (deels) binnen begrenzingen, bepaal het snijdend punt.
                    uint BuitenCode;
                    // An endpoint that is outside is moved first. Each move places it on an edge,
                    // so the codes shrink and the loop ends.
                    if (BuitenCode1 != 0) BuitenCode = BuitenCode1;
                    else BuitenCode = BuitenCode2;

                    double X = 0.0;
                    double Y = 0.0;
                    // The vertical bits are handled before the horizontal ones. The divisor is
                    // nonzero because this endpoint lies strictly beyond that edge while the other
                    // does not.
                    if ((BuitenCode & cBoven) != 0)
                    {
                        // bij bovenrand.
                        X = Begin.x + (Eind.x - Begin.x) * (YMax - Begin.y) / (Eind.y - Begin.y);
                        Y = YMax;
                    }
                    else if ((BuitenCode & cOnder) != 0)
                    {
                        // bij onderrand.
                        X = Begin.x + (Eind.x - Begin.x) * (YMin - Begin.y) / (Eind.y - Begin.y);
                        Y = YMin;
                    }
                    else if ((BuitenCode & cRechts) != 0)
                    {
                        // bij rechterrand.
                        X = XMax;
                        Y = Begin.y + (Eind.y - Begin.y) * (XMax - Begin.x) / (Eind.x - Begin.x);
                    }
                    else if ((BuitenCode & cLinks) != 0)
                    {
                        // bij linkerrand.
                        X = XMin;
                        Y = Begin.y + (Eind.y - Begin.y) * (XMin - Begin.x) / (Eind.x - Begin.x);
                    }

                    // Projecteer lijnstuk op randlijn.
                    if (BuitenCode == BuitenCode1)
                    {
                        // Begin buiten gebied werd geprojecteerd.
                        Begin.x = X;
                        Begin.y = Y;
                        BuitenCode1 = BepaalBuitenCode(Begin, ClipGebied);
                    }
                    else
                    {
                        // Eind buiten gebied werd geprojecteerd.
                        Eind.x = X;
                        Eind.y = Y;
                        BuitenCode2 = BepaalBuitenCode(Eind, ClipGebied);
                    }
                }
            }
        }

        private static uint BepaalBuitenCode(DhGePunt Positie, DhGeBoundingBox ClipGebied)
        {
            uint BuitenCode = cBinnen;

            // Controleer verticale positie betreffende clipgebied.
            if (Positie.y > ClipGebied.YMax)
            {
                BuitenCode |= cBoven;
            }
            else if (Positie.y < ClipGebied.YMin)
            {
                BuitenCode |= cOnder;
            }

            // Controleer horizontale positie betreffende clipgebied.
            if (Positie.x > ClipGebied.XMax)
            {
                BuitenCode |= cRechts;
            }
            else if (Positie.x < ClipGebied.XMin)
            {
                BuitenCode |= cLinks;
            }

            return BuitenCode;
        }

        #endregion

        #region Events

        /// <summary>
        /// Geeft een wijziging in de verzameling modellen aan.
        /// </summary>
        internal event EventHandler ModelVeranderd;

        private void OnModelVeranderd()
        {
            ModelVeranderd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Geeft een wijziging van de schaal aan.
        /// </summary>
        internal event EventHandler SchaalVeranderd;

        private void OnSchaalVeranderd()
        {
            SchaalVeranderd?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Genereren

        /// <summary>
        /// Genereert alle afbeeldingen van geometrische elementen voor weergave op het volgende <see cref="Teken(Graphics,DhGeBoundingBox,DhGeTransformatie,Boolean)">Teken</see> evenement.
        /// </summary>
        /// <returns>Aantal gegenereerde elementen respectievelijk <c>-1</c> indien generatie niet nodig was.</returns>
        private int Genereer(double SchaalFactorVanModelNaarViewport, DhGeObjectIds Selectie)
        {
            if (mIsGeneratieNodig)
            {
                // Bewaar oude elementafbeeldingen voor hergebruik.
                Dictionary<Guid, ElementAfbeelding> OudModelAfbOpID = mModelAfbOpID;
                mModelAfbOpID = new Dictionary<Guid, ElementAfbeelding>();
                // mModelAfb and mModelAfbOpID are rebuilt together and must stay in step.
                // Selecteer walks the list and looks up by ID in the map.
                mModelAfb.Clear();

                // Genereer afbeeldingen per deelmodel (modellen kunnen andere afbeeldingsattributen hebben).
                foreach (DeelModel cModel in mModellen)
                {
                    // Verkrijg filters.
                    int cDeelSchaal = Schaal;                                       // Deelmodelschaal indien gedefinieerd.
                    // Per-model settings (scale, element filter, display filter) override the
                    // global ones only when the nullable model value is set.
                    if (cModel.Schaal != null) cDeelSchaal = (int)cModel.Schaal;
                    ElementFilters cDeelElementFilter = ElementFilter;              // Deelmodelelementfilter indien gedefinieerd.
                    if (cModel.ElementFilter != null) cDeelElementFilter = (ElementFilters)cModel.ElementFilter;
                    WeergaveFilters cDeelWeergaveFilter = WeergaveFilter;           // Deelmodelweergavefilter indien gedefinieerd.
                    if (cModel.WeergaveFilter != null) cDeelWeergaveFilter = (WeergaveFilters)cModel.WeergaveFilter;
                    // A full regeneration requested on this model alone disables reuse for this
                    // model only. Other models may still reuse their images.
                    bool cDeelVolledigeGeneratieNodig = mIsVolledigeGeneratieNodig || cModel.IsVolledigeGeneratieNodig;

                    // Genereer modelafbeelding.
                    foreach (DhGeElement cElement in cModel.Model)
                    {
                        // Verkrijg element weergavewijze en -type.
                        WeergaveWijze cWeergaveWijze;
                        ElementFilters cElementType;
                        // An unknown or filtered element comes back as Onzichtbaar and is skipped
                        // by the test below.
                        BepaalElementAttributen(cElement, cDeelElementFilter, out cElementType, out cWeergaveWijze);

                        // Zichtbaar, deelmodelschaal en laag?
                        if ((cWeergaveWijze == WeergaveWijze.Negeren) || !cElement.SchaalSet[cDeelSchaal] || !IsLaagActief(cElement.Laag))
                            continue;

                        // Afbeelding overnemen van vorige generatie?
                        Guid cObjectID = cElement.ObjectId.Id;
                        ElementAfbeelding cElementAfbeelding = null;
                        // A reused image bypasses the range and minimum-size tests and keeps its
                        // previous Geselecteerd state. Selection changes must therefore go through
                        // Selecteer, or through a full regeneration.
                        if (!cDeelVolledigeGeneratieNodig && OudModelAfbOpID.TryGetValue(cObjectID, out cElementAfbeelding))
                        {
                            OudModelAfbOpID.Remove(cObjectID);
                        }
                        else
                        {
                            DhGeBoundingBox cBox = cElement.GeefBoundingBox(cDeelSchaal);
                            // Elements whose bounding box misses the enlarged range are not
                            // generated at all, so panning outside the range needs a new pass (see
                            // BereikToereikend).
                            if (!mBereik.Overlapt(cBox)) continue;

                            // Niet-puntvormig object te klein in weergave?
                            if (!(cElement is DhGe0DElement) && (SchaalFactorVanModelNaarViewport * Math.Max(cBox.Lengte, cBox.Hoogte)) < cMinAantalPx)
                                continue;

                            // Genereer ElementAfbeelding.
                            cElementAfbeelding = Genereer(cElement, cElementType, cWeergaveWijze, cDeelSchaal, cDeelWeergaveFilter);

                            // Bepaal selectiestatus.
                            if (cElementAfbeelding != null)
                            {
                                // Per-element selection matches the element's own object ID.
                                // Otherwise every element sharing the coupling ID is selected
                                // together.
                                cElementAfbeelding.Geselecteerd = mSelectiePerElement ? Selectie.Contains(cElement.ObjectId) : Selectie.Contains(cElement.KoppelId);
                            }
                        }

                        // Voeg toe aan lijst.
                        if (cElementAfbeelding != null)
                        {
                            mModelAfb.Add(cElementAfbeelding);
                            // Dictionary.Add throws on a duplicate key, so object IDs must be
                            // unique across all models in one pass.
                            mModelAfbOpID.Add(cObjectID, cElementAfbeelding);
                        }
                    }

                    // Reset verversingverzoek deelmodel.
                    cModel.ResetVerzoekGeneratie();
                }

                // Vrij oude elementafbeeldingsresources.
                foreach (ElementAfbeelding cElementAfbeelding in OudModelAfbOpID.Values)
                {
                    ((IDisposable)cElementAfbeelding).Dispose();
                }

                // Vrij resources in bulk middels Etuis.
                mStiftEtui.Verschoon();
                mKwastEtui.Verschoon();
                mTextuurEtui.Verschoon();
                mLettertypeEtui.Verschoon();

                // Reset verzoek generatie.
                ResetVerzoekGeneratie();
                // A return of 0 means generation ran but produced nothing. -1 means no generation
                // was needed.
                return mModelAfb.Count;
            }
            return -1;
        }

        /// <summary>
        /// Genereert een afbeelding van het opgegeven element.
        /// </summary>
        /// <param name="HetElement">Het te genereren element.</param>
        /// <param name="ElementType">Type element.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <returns>
        /// Gegenereerde element afbeelding.
        /// <para>- <c>Null</c> indien onmogelijk.</para>
        /// </returns>
        /// <exception cref="ArgumentException"><paramref name="ElementType"/> is onbekend of ongeldig.</exception>
        private ElementAfbeelding Genereer(DhGeElement HetElement, ElementFilters ElementType, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
        {
            // An invisible mode or unknown type yields no image rather than an exception. Only a
            // type outside the five supported ones reaches the default branch.
            if ((Weergave == WeergaveWijze.Negeren) || (ElementType == ElementFilters.Geen)) return null;

            switch (ElementType)
            {
                case ElementFilters.Elementen0D:
                    // A generator exception is reported through Debug.Fail and turned into null,
                    // so one faulty element is left out instead of aborting the whole pass.
                    try { return Genereer(HetElement as DhGe0DElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception Fout) { Debug.Fail("Fout bij genereren van 0D element-afbeelding(en).", Fout.Message); return null; }

                case ElementFilters.Elementen1D:
                    try { return Genereer(HetElement as DhGe1DElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception Fout) { Debug.Fail("Fout bij genereren van 1D element-afbeelding(en).", Fout.Message); return null; }

                case ElementFilters.Elementen2D:
                    try { return Genereer(HetElement as DhGe2DElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception Fout) { Debug.Fail("Fout bij genereren van 2D element-afbeelding(en).", Fout.Message); return null; }

                case ElementFilters.Maatelementen:
                    try { return Genereer(HetElement as DhGeMaatElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception Fout) { Debug.Fail("Fout bij genereren van maatelement-afbeelding(en).", Fout.Message); return null; }

                case ElementFilters.Tekstelementen:
                    try { return Genereer(HetElement as DhGeTekstElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception Fout) { Debug.Fail("Fout bij genereren van tekstelement-afbeelding(en).", Fout.Message); return null; }

                default: throw new ArgumentException("Onbekend of ongeldig elementtype: " + ElementType.ToString());
            }
        }

        /// <summary>
        /// Genereert een afbeelding van een markeerpunt element.
        /// </summary>
        /// <param name="Markeerpunt">Het te genereren 0D element.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <returns>
        /// Gegenereerde element afbeelding.
        /// <para>- <c>Null</c> indien onmogelijk.</para>
        /// </returns>
        private ElementAfbeelding Genereer(DhGe0DElement Markeerpunt, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
        {
            // Verkrijg stiften.
            if (!GeefStiften(Markeerpunt.Kleur, Weergave, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd))
                return null;

            // Genereer element afbeeldingen.
            ElementAfbeelding NieuwElementAfb = new ElementAfbeelding(Markeerpunt, Schaal);

            // Genereer marker.
            MarkerAfbeelding NieuwMarker = new MarkerAfbeelding(Markeerpunt.Punt, Markeerpunt.GetType());
            {
                NieuwMarker.StiftOngeselecteerd = StiftOngeselecteerd;
                NieuwMarker.StiftGeselecteerd = StiftGeselecteerd;
            }
            NieuwElementAfb.Add(NieuwMarker);

            return NieuwElementAfb;
        }

        /// <summary>
        /// Genereert een afbeelding van een lijnelement.
        /// </summary>
        /// <param name="Lijnelement">Het te genereren 1D element.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <returns>
        /// Gegenereerde element afbeelding.
        /// <para>- <c>Null</c> indien onmogelijk.</para>
        /// </returns>
        private ElementAfbeelding Genereer(DhGe1DElement Lijnelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
        {
            // Verkrijg stiften.
            if (!GeefStiften(Lijnelement.StijlObjectId, Weergave, Schaal, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd))
                return null;

            // Genereer element afbeeldingen.
            ElementAfbeelding NieuwElementAfb = new ElementAfbeelding(Lijnelement, Schaal);

            // A straight-line element is clipped to the range first, because a long line may
            // extend far beyond the view. Other 1D elements go through the polyline path.
            if ((Lijnelement is DhGe1DElementExt) && ((DhGe1DElementExt)Lijnelement).IsLijn)
            {
                // Genereer lijnafbeelding met gebruik van clipping.
                DhGeLijnSegment LijnSegment = ((DhGe1DElementExt)Lijnelement).ClipLijn(mBereik);
                // A line entirely outside the range yields no image.
                if (LijnSegment == null) return null; // Niet in beeld.
                LijnAfbeelding NieuwLijn = new LijnAfbeelding(LijnSegment);
                {
                    NieuwLijn.StiftOngeselecteerd = StiftOngeselecteerd;
                    NieuwLijn.StiftGeselecteerd = StiftGeselecteerd;
                }
                NieuwElementAfb.Add(NieuwLijn);
            }
            else
            {
                // Genereer (pad)afbeeldingen.
                NieuwElementAfb.AddRange(            // Polylijn
                    Genereer(Lijnelement.Polylijn, WeergaveFilter, StiftOngeselecteerd, StiftGeselecteerd));
            }

            // An element whose parts were all filtered or invisible is reported as null, so it is
            // not added to the list or the map.
            if (NieuwElementAfb.Count == 0) return null;
            return NieuwElementAfb;
        }

        /// <summary>
        /// Genereert een afbeelding van een vlakelement.
        /// </summary>
        /// <param name="Vlakelement">Het te genereren 2D element.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <returns>
        /// Gegenereerde element afbeelding.
        /// <para>- <c>Null</c> indien onmogelijk.</para>
        /// </returns>
        /// <exception cref="Exception">Element is niet plat.</exception>
        private ElementAfbeelding Genereer(DhGe2DElement Vlakelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
        {
            // Verkrijg oppervlak.
            DhGeOppervlak cOppervlak = Vlakelement.Oppervlak;
            // Only flat surfaces can be mapped through a flat base plane. The exception is caught
            // in the dispatcher and the element is skipped.
            if (!cOppervlak.IsPlat) throw new Exception("Ongeldig element vanwege gekromd oppervlak.");

            // Genereer element afbeelding.
            ElementAfbeelding NieuwElementAfb = new ElementAfbeelding(Vlakelement, Schaal);

            // Genereer polygonen.
            DhGeBasisVlakPlat cBasisVlak = (DhGeBasisVlakPlat)cOppervlak.BasisVlak;
            DhGePolygonen Polygonen = new DhGePolygonen();
            // The outer boundary comes first, followed by the holes. The fill images receive all
            // of them together, so holes stay unfilled.
            Polygonen.Add(cBasisVlak.TransformeerNaarGlobaal(cOppervlak.Buitenkant));
            Polygonen.AddRange(cBasisVlak.TransformeerNaarGlobaal(cOppervlak.Gaten));

            NieuwElementAfb.AddRange(            // Vlak
                Genereer(Polygonen, cOppervlak, Vlakelement.StijlObjectId, Weergave, Schaal, WeergaveFilter));

            // Vlakvulling aanwezig?
            bool Geclipped = NieuwElementAfb.Count > 0;

            // Genereer rand (stiften).
            if (!GeefStiften(Vlakelement.StijlObjectId, Weergave, Schaal, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd)
                && !Geclipped) return null;

            foreach (DhGePolygoon cPolygoon in Polygonen)
            {
                NieuwElementAfb.AddRange(        // Rand
                    Genereer(cPolygoon, WeergaveFilter, StiftOngeselecteerd, StiftGeselecteerd, !Geclipped));
            }

            if (NieuwElementAfb.Count == 0) return null;
            return NieuwElementAfb;
        }

        /// <summary>
        /// Genereert een afbeelding van een maatelement.
        /// </summary>
        /// <param name="Maatelement">Het te genereren maatelement.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <returns>
        /// Gegenereerde element afbeelding.
        /// <para>- <c>Null</c> indien onmogelijk.</para>
        /// </returns>
        private ElementAfbeelding Genereer(DhGeMaatElement Maatelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
        {
            // Controleer punten.
            if (Maatelement.Count < 2) return null;

            // Genereer element afbeelding.
            ElementAfbeelding NieuwElementAfb = new ElementAfbeelding(Maatelement, Schaal);

            // Genereer aanhaalmarkeringen.
            if (GeefStiften(Maatelement.AanhaalStijl, Weergave, Schaal, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd))
            {
                // Genereer aanhaallijnen.
                DhGeLijnSegment AanhaalLijn = null;
                // Each point can have its own leader line. GeefAanhaalLijn may return null for a
                // point without one.
                for (int i = 0; i < Maatelement.Count; i++)
                {
                    // Verkrijg aanhaallijn.
                    AanhaalLijn = Maatelement.GeefAanhaalLijn(i);
                    if (AanhaalLijn != null)
                    {
                        // Genereer als afbeelding, wanneer binnen <see cref="WeergaveFilters">WeergaveFilter</see> en voeg toe aan element.
                        NieuwElementAfb.AddRange(
                            Genereer(new DhGePolylijn(AanhaalLijn), WeergaveFilter, StiftOngeselecteerd, StiftGeselecteerd));
                    }
                }
            }

            // Genereer maatlijn.
            if (GeefStiften(Maatelement.MaatlijnStijl, Weergave, Schaal, out StiftOngeselecteerd, out StiftGeselecteerd))
            {
                // Genereer maatlijn tussen eerste en laatste punt.
                DhGeLijnSegment MaatLijn = new DhGeLijnSegment(Maatelement.GeefStartPunt(), Maatelement.GeefEindPunt());

                // Genereer als afbeelding, wanneer binnen <see cref="WeergaveFilters">WeergaveFilter</see> en voeg toe aan element.
                NieuwElementAfb.AddRange(
                    Genereer(new DhGePolylijn(MaatLijn), WeergaveFilter, StiftOngeselecteerd, StiftGeselecteerd));

                // Genereer maatlijnsymbolen
                DhGePolylijn MaatlijnSymbool = GeefMaatlijnSymbool(Maatelement.SymboolType);
                double SymboolHoek = Maatelement.GeefSymboolRichting().HoekX();
                // One symbol is placed at every dimension point, not only at the two ends, all
                // with the same direction angle.
                for (int i = 0; i < Maatelement.Count; i++)
                {
                    DhGePunt SymboolPunt = Maatelement.GeefPunt(i);
                    // The order is scale, then rotate, then translate. This keeps the unit-sized
                    // symbol centred on the dimension point at the chosen scale and direction.
                    DhGeTransformatie SymboolTransformatie = new DhGeTransformatie();
                    SymboolTransformatie.Schaal(DhGeSchaalSet.GeefSchaal(Schaal));
                    SymboolTransformatie.RoteerZ(SymboolHoek);
                    SymboolTransformatie.Verplaats(SymboolPunt);

                    // Transformeer symbool.
                    DhGePolylijn TransformatieMaatlijnSymbool = MaatlijnSymbool.Copy() as DhGePolylijn;
                    TransformatieMaatlijnSymbool.Transformeer(SymboolTransformatie);

                    // Genereer als afbeelding, wanneer binnen <see cref="WeergaveFilters">WeergaveFilter</see> en voeg toe aan element.
                    NieuwElementAfb.AddRange(
                        Genereer(TransformatieMaatlijnSymbool, WeergaveFilter, StiftOngeselecteerd, StiftGeselecteerd));
                }
            }

            // Genereer tekstafbeeldingen.
            NieuwElementAfb.AddRange(
                Genereer(Maatelement, Weergave, Schaal));

            // Retourneer resultaat.
            if (NieuwElementAfb.Count == 0) return null;
            return NieuwElementAfb;
        }

        /// <summary>
        /// Genereert een afbeelding van een oppervlaktetekstelement.
        /// </summary>
        /// <param name="Tekstelement">Het te genereren tekstelement.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <returns>
        /// Gegenereerde element afbeelding.
        /// <para>- <c>Null</c> indien onmogelijk.</para>
        /// </returns>
        private ElementAfbeelding Genereer(DhGeTekstElement Tekstelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
        {
            // Genereer element afbeelding.
            ElementAfbeelding NieuwElementAfb = new ElementAfbeelding(Tekstelement, Schaal);

            // Genereer eventuele annotatielijn, wanneer binnen <see cref="WeergaveFilters">WeergaveFilter</see> en voeg toe aan element.
            if (GeefStiften(Tekstelement.AnnotatieLijnStijl, Weergave, Schaal, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd))
            {
                DhGePolylijn Polylijn = Tekstelement.AnnotatieLijn;
                if (Polylijn != null)
                {
                    NieuwElementAfb.AddRange(
                        Genereer(Polylijn, WeergaveFilter, StiftOngeselecteerd, StiftGeselecteerd));
                }
            }

            // Genereer tekstafbeeldingen.
            NieuwElementAfb.AddRange(
                Genereer(Tekstelement, Weergave, Schaal));

            // Retourneer resultaat.
            if (NieuwElementAfb.Count == 0) return null;
            return NieuwElementAfb;
        }

        /// <summary>
        /// Genereert een verzameling met afbeeldingen van de zichtbare delen van de opgegeven polylijn.
        /// </summary>
        /// <param name="Polylijn">De te genereren polylijn.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <param name="StiftOngeselecteerd">Stift voor ongeselecteerde segmenten.</param>
        /// <param name="StiftGeselecteerd">Stift voor geselecteerde segmenten.</param>
        /// <returns>Verzameling met lijnafbeeldingen (leeg indien gefilterd).</returns>
        private ArrayList Genereer(DhGePolylijn Polylijn, WeergaveFilters WeergaveFilter, Stift StiftOngeselecteerd, Stift StiftGeselecteerd)
        {
            ArrayList AfbeeldingVerzameling = new ArrayList();

            // Filter op weergavekenmerk.
            if ((WeergaveFilter & WeergaveFilters.Lijnen) == WeergaveFilters.Geen) return AfbeeldingVerzameling;

            // Split polylijn in deelsegmenten op zichtbaarheid.
            DhGePolylijnen DetailLijn = Polylijn.SplitsOpZichtbaarheid();
            foreach (DhGePolylijn DeelLijn in DetailLijn)
            {
                // Only visible runs are added. Unlike polygons, invisible polyline runs produce no
                // image at all.
                if (DeelLijn.GeefZichtbaarheid(0))
                {
                    // Genereer als afbeelding, indien beeldelementen gecreëerd kunnen worden en voeg toe aan verzameling.
                    try
                    {
                        PadAfbeelding NieuwLijnAfb = new PadAfbeelding(DeelLijn, 0, mBoogPrecisie);
                        {
                            NieuwLijnAfb.StiftOngeselecteerd = StiftOngeselecteerd;
                            NieuwLijnAfb.StiftGeselecteerd = StiftGeselecteerd;
                        }
                        AfbeeldingVerzameling.Add(NieuwLijnAfb);
                    }
                    catch (Exception Fout) { Debug.Fail("Fout bij genereren van pad-afbeelding.", Fout.Message); }
                }
                // Anders onzichtbaar segment.
            }

            return AfbeeldingVerzameling;
        }

        /// <summary>
        /// Genereert een gesloten omtreklijn al dan niet behorend tot een gevuld vlak.
        /// </summary>
        /// <param name="Polygoon">De te genereren polygoon.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <param name="StiftOngeselecteerd">Stift voor ongeselecteerde segmenten.</param>
        /// <param name="StiftGeselecteerd">Stift voor geselecteerde segmenten.</param>
        /// <param name="NietIndienOnzichtbaar">Behandelingsinstructie voor een gefilterde of geheel onzichtbare omtreklijn:
        /// <para>- <c>True</c>: er wordt geen afbeelding gegenereerd.</para>
        /// <para>- <c>False</c>: de omtreklijn wordt zonder stiften gegenereerd.</para>
        /// </param>
        /// <returns>Verzameling met lijnafbeeldingen.</returns>
        private ArrayList Genereer(DhGePolygoon Polygoon, WeergaveFilters WeergaveFilter, Stift StiftOngeselecteerd, Stift StiftGeselecteerd, bool NietIndienOnzichtbaar)
        {
            ArrayList AfbeeldingVerzameling = new ArrayList();

            // Filter op weergavekenmerk.
            bool DoorFilter = false;            // Rand gefilterd, zonder stiften of geheel onzichtbaar?
            bool GeheelOnzichtbaar = false;     // Geen onzichtbaar gedefinieerde randsegmenten?
            // DoorFilter means no pen outline should appear: the outline is filtered out, no pens
            // are available, or every segment is invisible. GeheelOnzichtbaar means the opposite
            // of its name: the outline has no invisible segments, so it is drawn as one closed
            // path.
            if ((WeergaveFilter & WeergaveFilters.Omlijningen) == WeergaveFilters.Geen) DoorFilter = true;
            else if ((StiftOngeselecteerd == null) && (StiftOngeselecteerd == null)) DoorFilter = true;
            else
            {
                int OnzichtbaarAantal = Polygoon.GeefAantalOnzichtbareSegmenten();
                // With zero invisible segments, the polygon is drawn as a single closed path,
                // which keeps the joins at the corners intact.
                if (OnzichtbaarAantal == 0) GeheelOnzichtbaar = true;
                else if (OnzichtbaarAantal == Polygoon.Count) DoorFilter = true;
            }
            if (DoorFilter)
            {
                if (NietIndienOnzichtbaar)
                {
                    // Omtrek doorgefilterd.
                    return AfbeeldingVerzameling;
                }
                // Anders omtrek zonder stiften genereren.
            }

            // A polygon without pens is still generated as one path. This appears to serve the
            // fill outline case: pens are assigned only when all segments are visible.
            if (GeheelOnzichtbaar || DoorFilter)
            {
                // Genereer als afbeelding, indien beeldelementen gecreëerd kunnen worden en voeg toe aan verzameling.
                try
                {
                    PadAfbeelding NieuwPolygoonAfb = new PadAfbeelding(Polygoon, 0, mBoogPrecisie);
                    if (GeheelOnzichtbaar)
                    {
                        NieuwPolygoonAfb.StiftOngeselecteerd = StiftOngeselecteerd;
                        NieuwPolygoonAfb.StiftGeselecteerd = StiftGeselecteerd;
                    }
                    AfbeeldingVerzameling.Add(NieuwPolygoonAfb);
                }
                catch (Exception Fout) { Debug.Fail("Fout bij genereren van pad-afbeelding.", Fout.Message); }
            }
            else
            {
                // Split polygoon in deelsegmenten op zichtbaarheid.
                DhGePolylijnen DetailLijn = Polygoon.SplitsOpZichtbaarheid();
                foreach (DhGePolylijn DeelLijn in DetailLijn)
                {
                    // Genereer als afbeelding, indien beeldelementen gecreëerd kunnen worden en voeg toe aan verzameling.
                    try
                    {
                        PadAfbeelding NieuwPolygoonAfb = new PadAfbeelding(DeelLijn, 0, mBoogPrecisie);
                        // The first segment of a run tells whether the whole run is visible, since
                        // the split is made on visibility changes.
                        if (DeelLijn.GeefZichtbaarheid(0))
                        {
                            // Zichtbaar segment: stiften toekennen.
                            NieuwPolygoonAfb.StiftOngeselecteerd = StiftOngeselecteerd;
                            NieuwPolygoonAfb.StiftGeselecteerd = StiftGeselecteerd;
                        }
                        // Anders onzichtbaar segment.
                        AfbeeldingVerzameling.Add(NieuwPolygoonAfb);
                    }
                    catch (Exception Fout) { Debug.Fail("Fout bij genereren van pad-afbeelding.", Fout.Message); }
                }
            }

            return AfbeeldingVerzameling;
        }

        /// <summary>
        /// Genereert een verzameling met vulafbeeldingen (massief, textuur en arcering) van de opgegeven omtreklijn(en).
        /// </summary>
        /// <param name="Polygonen">De te genereren polygonen.</param>
        /// <param name="Oppervlak">Het oppervlak behorend bij <paramref name="Polygonen"/>.</param>
        /// <param name="StijlObjectId">ObjectID van de te gebruiken tekenstijl.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="WeergaveFilter">Weergavefilter.</param>
        /// <returns>Verzameling met vulafbeeldingen.</returns>
        /// <remarks>
        /// <para>Resultaatverzameling is leeg indien de tekenstijl of vlakstijl ontbreekt.</para>
        /// </remarks>
        private ArrayList Genereer(DhGePolygonen Polygonen, DhGeOppervlak Oppervlak, Guid StijlObjectId, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
        {
            // Verkrijg oppervlaktetekenstijl.
            DhGeTekenStijl cTekenStijl = null;
            // A missing drawing style or surface style yields an empty collection, so the surface
            // is drawn without fill.
            AfbeeldDefinities.ZoekStijl(StijlObjectId, out cTekenStijl);
            if (cTekenStijl == null)
            {
                Debug.Fail("Fout bij genereren van oppervlak.", "Tekenstijl ontbreekt.");
                return new ArrayList();
            }
            if (cTekenStijl.VlakStijl == null)
            {
                Debug.Fail("Fout bij genereren van oppervlak.", "Vlakstijl ontbreekt.");
                return new ArrayList();
            }

            // Genereer element afbeelding.
            ArrayList AfbeeldingVerzameling = new ArrayList();

            // Verkrijg lokaal platvlakcoördinatensysteem.
            DhGeBasisVlakPlat cBasisVlak = (DhGeBasisVlakPlat)Oppervlak.BasisVlak;

            // Verkrijg omvattende bounding box.
            DhGeBoundingBox cOmvattend = Oppervlak.BoundingBox;

            // Genereer vulling door kiezen van te gebruiken attributen.
            bool Textuur = false;
            bool Vlakvulling = false;
            Kwast Kwast_O = null;
            Kwast Kwast_G = null;
            Textuur OngeselecteerdTextuur = null;
            DhGeVlakTexture cVlakTexture = null;
            //  Textuur heeft voorrang boven massief vlak.
            AfbeeldDefinities.ZoekStijl(cTekenStijl.VlakStijl, Schaal, out cVlakTexture);
            if ((cVlakTexture != null) && ((WeergaveFilter & WeergaveFilters.Textuurvullingen) != WeergaveFilters.Geen))
            {
                Vlakvulling = GeefTextuur(cVlakTexture, Weergave, out OngeselecteerdTextuur, out Kwast_O, out Kwast_G);
                // In helper colour mode GeefTextuur returns true with brushes only and no texture.
                // Textuur stays false, so the surface gets a solid fill in the helper colour.
                Textuur = Vlakvulling && (OngeselecteerdTextuur != null);
            }
            else
            {
                DhGeVlakMassief cVlakMassief = null;
                AfbeeldDefinities.ZoekStijl(cTekenStijl.VlakStijl, Schaal, out cVlakMassief);
                if ((cVlakMassief != null) && ((WeergaveFilter & WeergaveFilters.Vlakvullingen) != WeergaveFilters.Geen))
                {
                    Vlakvulling = GeefKwasten(cVlakMassief, Weergave, out Kwast_O, out Kwast_G);
                }
            }

            // Genereer vulling met gekozen attributen.
            if (Vlakvulling)
            {
                if (!Textuur)
                {
                    // Genereer vulling met massief vlak (inclusief gecombineerde polylijnen).
                    MassiefVullingAfbeelding NieuwVullingAfb = new MassiefVullingAfbeelding(Polygonen, cOmvattend, 0, mBoogPrecisie);
                    NieuwVullingAfb.KwastOngeselecteerd = Kwast_O;
                    NieuwVullingAfb.KwastGeselecteerd = Kwast_G;
                    AfbeeldingVerzameling.Add(NieuwVullingAfb);
                }
                else
                {
                    //  Verkrijg hoek, schaalfactoren en oorsprong van de textuur (gespiegeld bij een linksdraaiend basisvlak).
                    double TextuurHoek = cVlakTexture.Hoek;
                    double TextuurSchaalFactorY = cVlakTexture.SchaalFactorY;
                    // For a left-handed base plane, the angle and the Y scale are both negated, so
                    // the texture is mirrored to match the plane's orientation in global
                    // coordinates.
                    if (!cBasisVlak.IsRechtsDraaiend)
                    {
                        TextuurHoek *= -1.0;
                        TextuurSchaalFactorY *= -1.0;
                    }
                    // The plane's X-axis angle is added last, turning the local texture angle into
                    // a global one.
                    TextuurHoek += cBasisVlak.XAs.HoekX();

                    DhGePunt TextuurOffset;
                    if (cVlakTexture.AbsoluteOorsprong == null)
                    {
                        // Without an absolute origin, the offset is local to the base plane. With
                        // one, the offset is added to that global origin.
                        TextuurOffset = cBasisVlak.TransformeerNaarGlobaal(cVlakTexture.Offset);
                    }
                    else
                    {
                        TextuurOffset = cVlakTexture.AbsoluteOorsprong + cVlakTexture.Offset;
                    }
                    // The z coordinate is cleared because the fill is rendered in the XY plane.
                    TextuurOffset.z = 0.0;

                    //  Genereer vulling met textuur vlak (inclusief gecombineerde polylijnen).
                    TextuurVullingAfbeelding NieuwVullingAfb = new TextuurVullingAfbeelding(Polygonen, cOmvattend, TextuurHoek, cVlakTexture.SchaalFactorX, TextuurSchaalFactorY, TextuurOffset, 0, mBoogPrecisie);
                    NieuwVullingAfb.TextuurOngeselecteerd = OngeselecteerdTextuur;
                    // There is no unselected brush. The texture is the unselected appearance, and
                    // the brush is used only for selection.
                    NieuwVullingAfb.KwastGeselecteerd = Kwast_G;
                    AfbeeldingVerzameling.Add(NieuwVullingAfb);
                }
            }

            // Genereer eventuele arcering door kiezen van te gebruiken attributen.
            if ((WeergaveFilter & WeergaveFilters.Arceervullingen) != WeergaveFilters.Geen)
            {
                List<DhGeVlakArcering> VlakArcering = null;
                AfbeeldDefinities.ZoekStijl(cTekenStijl.VlakStijl, Schaal, out VlakArcering);
                if (VlakArcering.Count > 0)
                {
                    // Genereer arcering met gekozen attributen (inclusief gecombineerde polylijnen).
                    foreach (DhGeVlakArcering cArcering in VlakArcering)
                    {
                        Stift Stift_O;
                        Stift Stift_G;
                        if (GeefStiften(cArcering.LijnStijl, Weergave, Schaal, out Stift_O, out Stift_G))
                        {
                            double ArceerHoek = cArcering.Hoek;
                            DhGePunt ArceerStart = new DhGePunt(cArcering.StartX, cArcering.StartY, 0.0);
                            double ArceerRepetitieLoodrecht = cArcering.RepeteerLoodrecht;
                            double ArceerRepetitieParallel = cArcering.RepeteerParallel;

                            // For a relative hatch, the angle and start point are expressed in the
                            // base plane and converted to global.
                            if (!cArcering.AssenstelselAbsoluut)
                            {
                                // Transformeer relatief assenstelsel naar globaal.
                                ArceerHoek += cBasisVlak.XAs.HoekX();
                                ArceerStart = cBasisVlak.TransformeerNaarGlobaal(ArceerStart);
                            }

                            // Absolute hatch distances are multiplied by the scale factor.
                            // Example: a factor of 50 turns a spacing of 0.2 into 10. The start
                            // point is scaled about the global origin.
                            if (cArcering.AfstandAbsoluut)
                            {
                                // Absolute afstanden schalen.
                                double Schaalfactor = DhGeSchaalSet.GeefSchaal(Schaal);
                                ArceerStart *= Schaalfactor;
                                ArceerRepetitieLoodrecht *= Schaalfactor;
                                ArceerRepetitieParallel *= Schaalfactor;
                            }

                            // Each hatch definition becomes its own image, so several hatch
                            // patterns can overlay one surface.
                            ArceerVullingAfbeelding NieuwVullingAfb = new ArceerVullingAfbeelding(Polygonen, cOmvattend, ArceerHoek, ArceerStart, ArceerRepetitieLoodrecht, ArceerRepetitieParallel, 0, mBoogPrecisie);
                            NieuwVullingAfb.StiftOngeselecteerd = Stift_O;
                            NieuwVullingAfb.StiftGeselecteerd = Stift_G;
                            AfbeeldingVerzameling.Add(NieuwVullingAfb);
                        }
                    }
                }
            }

            return AfbeeldingVerzameling;
        }

        /// <summary>
        /// Genereert een verzameling met afbeeldingen van de teksten van het opgegeven element.
        /// </summary>
        /// <param name="Tekstueel">Het element met te genereren teksten.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <returns>Verzameling met tekstafbeeldingen (en eventuele achtergrondvullingen).</returns>
        /// <remarks>
        /// <para>Resultaatverzameling is leeg indien de tekststijl of het lettertype ontbreekt.</para>
        /// </remarks>
        private ArrayList Genereer(IDhGeTekstOndersteunendElement Tekstueel, WeergaveWijze Weergave, int Schaal)
        {
            // Controleer tekststijl.
            if (Tekstueel.TekstStijl == null)
            {
                Debug.Fail("Fout bij genereren van oppervlak.", "Tekststijl ontbreekt.");
                return new ArrayList();
            }

            // Genereer kwasten.
            if (!GeefKwasten(Tekstueel.TekstStijl.Kleur, Weergave, out Kwast KwastOngeselecteerd, out Kwast KwastGeselecteerd))
                return new ArrayList();

            // Genereer font.
            Lettertype cFont = mLettertypeEtui.GeefTekengerei(new Lettertype.Attributen(Tekstueel.TekstStijl.GeefFontFamily().Name, Tekstueel.TekstStijl.TekstType));
            if (cFont == null) return new ArrayList();

            // Genereer tekstelement afbeeldingen.
            ArrayList AfbeeldingVerzameling = new ArrayList();
            int AantalDeelTeksten = Tekstueel.AantalTekstDelen;
            // Background clearing differs for multi-part surface texts. Instead of each text
            // clearing its own background, a solid fill in the background colour is laid under
            // every part. Dimension texts always clear per part.
            bool RandMetTekstVermenigvuldigen = (AantalDeelTeksten > 1) && (Tekstueel is DhGeTekstElement);
            for (int i = 0; i < AantalDeelTeksten; i++)
            {
                // Verkrijg deeltekst.
                string Deeltekst = Tekstueel.GeefTekstDeel(i);
                // Null or empty text parts are skipped and produce no image.
                if (String.IsNullOrEmpty(Deeltekst)) continue;

                // Verkrijg deeltekst transformatiegegevens.
                DhGeOppervlak PolygonOppervlak = Tekstueel.GeefTekstDeelOmtrek(i, Schaal);
                DhGeBasisVlakPlat cBasisVlak = PolygonOppervlak.BasisVlak as DhGeBasisVlakPlat;
                DhGePunten cOmtrekPunten = cBasisVlak.TransformeerNaarGlobaal(PolygonOppervlak.Buitenkant.SplitsInLijnen(0, 0.0));
                DhGeBoundingBox cOmtrekBox = Tekstueel.GeefTekstDeelBox(i, Schaal);
                DhGePunt Locatie = cBasisVlak.TransformeerNaarGlobaal(cOmtrekBox.LinksBovenVoor);
                // The text height is the height of the part's box in model units at the given
                // scale.
                float HoogteInModelEenheden = (float)cOmtrekBox.Hoogte;
                // This negates the X-axis angle and converts radians to degrees, giving a
                // clockwise angle. Example: π/2 becomes -90.
                float CirkelwaardeRechtsdraaiendeHoek = ((float)(-cBasisVlak.XAs.HoekX() * (180.0 / Math.PI)));

                // Bepaal achtergrondkleur indien wissen.
                Color? AchtergrondKleurIndienWissen;
                AchtergrondKleurIndienWissen = null;
                if (!RandMetTekstVermenigvuldigen && Tekstueel.TekstStijl.AchtergrondWissen) AchtergrondKleurIndienWissen = AchtergrondKleur;
                TekstAfbeelding NieuwTekstAfb = new TekstAfbeelding(Deeltekst, cOmtrekPunten, cFont, Locatie, HoogteInModelEenheden, CirkelwaardeRechtsdraaiendeHoek, AchtergrondKleurIndienWissen);
                NieuwTekstAfb.KwastOngeselecteerd = KwastOngeselecteerd;
                NieuwTekstAfb.KwastGeselecteerd = KwastGeselecteerd;
                AfbeeldingVerzameling.Add(NieuwTekstAfb);

                // Bij meerdere deelteksten met achtergrond wissen, genereer een massief vlak in achtergrondkleur onder de tekst.
                if (RandMetTekstVermenigvuldigen && Tekstueel.TekstStijl.AchtergrondWissen)
                {
                    DhGePolygonen cMassievOmtrek = new DhGePolygonen();
                    cMassievOmtrek.Add(cBasisVlak.TransformeerNaarGlobaal(PolygonOppervlak.Buitenkant));
                    MassiefVullingAfbeelding cMassiefVlak = new MassiefVullingAfbeelding(cMassievOmtrek, cOmtrekBox, 0, mBoogPrecisie);
                    // The brush uses AchtergrondKleur, which is always opaque, and the same brush
                    // serves both selected and unselected states so the background never changes
                    // on selection.
                    cMassiefVlak.KwastOngeselecteerd = mKwastEtui.GeefTekengerei(new Kwast.Attributen(AchtergrondKleur));
                    cMassiefVlak.KwastGeselecteerd = cMassiefVlak.KwastOngeselecteerd;
                    // The fill is inserted at index 0, so every background is drawn before any
                    // text. A later part's background therefore never covers an earlier text.
                    AfbeeldingVerzameling.Insert(0, cMassiefVlak);
                }
            }

            return AfbeeldingVerzameling;
        }

        /// <summary>
        /// Verzoek tot (her)generatie bij de volgende <see cref="Ververs">Ververs</see>.
        /// </summary>
        /// <param name="Volledig">Indicator voor volledige regeneratie (geen hergebruik van bestaande afbeeldingen).</param>
        public void VerzoekGeneratie(bool Volledig = true)
        {
            mIsGeneratieNodig = true;
            // The flag is OR-ed in so that a full regeneration already pending is never downgraded
            // to a partial one by a later call with false. Once set, only ResetVerzoekGeneratie
            // clears it, and that happens at the end of a successful Genereer pass.
            mIsVolledigeGeneratieNodig |= Volledig;
        }

        /// <summary>
        /// Reset bij generatie behorende variabelen.
        /// </summary>
        public void ResetVerzoekGeneratie()
        {
            mIsGeneratieNodig = false;
            mIsVolledigeGeneratieNodig = false;
        }

        #endregion

        #region Verversen

        /// <summary>
        /// Actualiseert het afbeeldingsbereik en de boogprecisie, alsmede (indien noodzakelijk) hergenereren van de visualisaties.
        /// </summary>
        /// <param name="Viewport">Definitie tekengebied in modelcoördinaten.</param>
        /// <param name="SchaalFactorVanModelNaarViewport">Schaalfactor van modeleenheden naar viewporteenheden. Wordt tevens gebruikt voor het weglaten van afbeeldingen die in viewporteenheden te klein zijn voor zichtbaarheid.</param>
        /// <param name="Selectie">Geselecteerde elementen.</param>
        public void Ververs(DhGeBoundingBox Viewport, double SchaalFactorVanModelNaarViewport, DhGeObjectIds Selectie)
        {
            // Regeneration runs when a request is pending, or when the viewport is no longer
            // covered by the cached range. Example: a 100 by 60 viewport gives a 500 by 300 range
            // (see BepaalBereik). Panning up to 200 units sideways stays inside it and skips
            // generation. Zooming in below 5 by 3 (1% of the range) forces a rebuild.
            if (!BereikToereikend(Viewport) || mIsGeneratieNodig)        // Alleen indien (her)generatie nodig.
            {
                // The range must be set before Genereer runs, because Genereer and the line
                // clipping in the 1D generator test elements against mBereik.
                mBereik = BepaalBereik(Viewport);
                mBoogSegmentatie = BepaalBoogSegmentatie(Viewport);
                mBoogPrecisie = BepaalBoogPrecisie(SchaalFactorVanModelNaarViewport);
                // This passes RegenererenBijVerversen, so the pass is a full regeneration only
                // when that property is set or a full request was already pending. Otherwise
                // images from the previous pass are reused by object ID. Reuse matters here
                // because mBereik and the arc precision have just changed, and reused images keep
                // the geometry they were built with.
                VerzoekGeneratie(RegenererenBijVerversen);
                Genereer(SchaalFactorVanModelNaarViewport, Selectie);
            }
        }

        /// <summary>
        /// Controleert de bereikafdekking van huidige visualisaties met betrekking tot het opgegeven tekengebied.
        /// </summary>
        /// <param name="Viewport">Definitie tekengebied in modelcoördinaten.</param>
        /// <returns>Indicatie toereikend (<c>True</c>) of ontoereikend (<c>False</c>).</returns>
        /// <remarks>
        /// <para>Ontoereikend indien 1) <paramref name="Viewport">viewportbox</paramref> niet geheel in <see cref="mBereik">bereikbox</see> ligt, of 2) viewportbox kleiner is dan <see cref="cMinBereikFactor">cMinBereikFactor</see> maal de grootte van bereikbox.</para>
        /// </remarks>
        protected bool BereikToereikend(DhGeBoundingBox Viewport)
        {
            // The viewport must lie entirely inside the cached range. If any part falls outside,
            // elements there were never generated.
            if (!mBereik.BoxIn(Viewport)) return false;
            // When the viewport is much smaller than the range, the cached images were built at a
            // coarser arc precision. This check forces a rebuild so curves stay smooth after a
            // deep zoom. Example: a range 500 long needs a viewport of at least 5.
            if (mBereik.Lengte * cMinBereikFactor > Viewport.Lengte) return false;
            if (mBereik.Hoogte * cMinBereikFactor > Viewport.Hoogte) return false;
            return true;
        }

        /// <summary>
        /// Berekent het afbeeldingsbereik voor gebruik tijdens <see cref="Ververs(DhGeBoundingBox,Double,DhGeObjectIds)">Ververs</see>.
        /// </summary>
        /// <param name="Viewport">Definitie tekengebied in modelcoördinaten.</param>
        /// <returns>Viewportbox, <see cref="cMaxBereikFactor">cMaxBereikFactor</see> maal vergroot rond het middelpunt.</returns>
        protected DhGeBoundingBox BepaalBereik(DhGeBoundingBox Viewport)
        {
            DhGeTransformatie HomoTransformatie = new DhGeTransformatie();
            // This scales by cMaxBereikFactor about the viewport centre, so the range keeps the
            // same midpoint. Example: a 100 by 60 viewport centred at (50, 30) becomes a 500 by
            // 300 box centred at (50, 30), spanning x from -200 to 300.
            HomoTransformatie.Schaal(cMaxBereikFactor, Viewport.Midden);
            return Viewport.Transformeer(HomoTransformatie);
        }

        /// <summary>
        /// Berekent de boogsegmentatie voor het opgegeven tekengebied.
        /// </summary>
        /// <param name="Viewport">Definitie tekengebied in modelcoördinaten.</param>
        /// <returns><c>Boogsegmentatie = 144 / max(lengte, hoogte van viewportbox)</c>, afgerond.</returns>
        protected int BepaalBoogSegmentatie(DhGeBoundingBox Viewport)
        {
            // This is inversely proportional to the larger viewport side. Example: max side 72
            // gives 2, max side 1 gives 144, and max side 300 rounds to 0. The result goes to
            // mBoogSegmentatie only. Arc drawing in this class uses mBoogPrecisie.
            return (int)Math.Round(144.0 / (Math.Max(Viewport.Lengte, Viewport.Hoogte)));
        }

        /// <summary>
        /// Berekent de boogprecisie op basis van de schaalfactor van model- naar viewporteenheden.
        /// </summary>
        /// <returns>Boogprecisie = <see cref="cBoogPrecisieFactor">cBoogPrecisieFactor</see> / Schaalfactor.</returns>
        protected double BepaalBoogPrecisie(double SchaalFactorVanModelNaarViewport)
        {
            // This is a chord tolerance of a quarter pixel, expressed in model units. Example: 4
            // pixels per model unit gives 0.25 / 4 = 0.0625 model units. A factor of zero yields
            // infinity under double division.
            return cBoogPrecisieFactor / SchaalFactorVanModelNaarViewport;
        }

        #endregion

        #region Selecteren

        /// <summary>
        /// Zet afbeeldingselementen in geselecteerde stand, aan de hand van de opgegeven selectie.
        /// </summary>
        /// <param name="Selectie">Geselecteerde elementen.</param>
        public void Selecteer(DhGeObjectIds Selectie)
        {
            // Per-element selection first clears every image, then marks IDs found in the map. IDs
            // without a generated image are ignored.
            if (mSelectiePerElement)
            {
                // Reset selectie alvorens aan te geven welke elementafbeeldingen geselecteerd zijn.
                foreach (ElementAfbeelding cAfb in mModelAfb)
                {
                    cAfb.Geselecteerd = false;
                }
                ElementAfbeelding cElementAfbeelding;
                for (int i = 0; i < Selectie.Count; i++)
                {
                    if(mModelAfbOpID.TryGetValue(Selectie[i].Id, out cElementAfbeelding))
                    {
                        cElementAfbeelding.Geselecteerd = true;
                    }
                }
            }
            else
            {
                // Selecteer indien het koppel-ID in de selectie voorkomt.
                mModelAfb.ForEach((Afb) => { Afb.Geselecteerd = Selectie.Contains(Afb.Element.KoppelId); });
            }
        }

        #endregion

        #region Tekenen

        /// <summary>
        /// Tekent afbeelding op opgegeven <see cref="Graphics"/>.
        /// </summary>
        /// <param name="Graph">Het grafisch object waar de afbeelding op getekend moet worden.</param>
        /// <param name="Viewport">De omvangsbepalende box van het tekengebied in modelcoördinaten.</param>
        /// <param name="VanModelNaarViewport">De transformatie van model- naar viewportcoördinaten.</param>
        /// <param name="GebruikXorPen">Indicator voor het tekenen met een GDI XOR pen (<c>True</c>), respectievelijk normaal tekenen (<c>False</c>).</param>
        public void Teken(Graphics Graph, DhGeBoundingBox Viewport, DhGeTransformatie VanModelNaarViewport, bool GebruikXorPen)
        {
            // Implementatie GDI XOR pentekenen.
            if (GebruikXorPen)
            {
                // Tekenactie delegate.
                Action<IntPtr> TekenActie = GraphDC => Teken(GraphDC, Viewport, VanModelNaarViewport);

                // Teken met GDI XOR Pen op opgegeven graphics.
                GDI.TekenXorPen(Graph, TekenActie, false);
                return;
            }

            // Normaal tekenen.
            Teken(Graph, Viewport, VanModelNaarViewport);
        }

        /// <summary>
        /// Tekent eerst alle niet geselecteerde elementen en daarna de geselecteerde, zodat geselecteerde elementen bovenop liggen.
        /// </summary>
        public void Teken(Graphics Graph, DhGeBoundingBox Viewport, DhGeTransformatie VanModelNaarViewport)
        {
            // Teken ongeselecteerde element-afbeeldingen, bewaar geselecteerde.
            List<ElementAfbeelding> GeselecteerdeElementAfbeelding = new List<ElementAfbeelding>();
            foreach (ElementAfbeelding cAfbeelding in mModelAfb)
            {
                // Only images whose element box overlaps the viewport are drawn. Selected images
                // are held back and drawn last, so they lie on top.
                if (Viewport.Overlapt(cAfbeelding.Element.GeefBoundingBox(cAfbeelding.Schaal)))
                {
                    if (cAfbeelding.Geselecteerd)
                    {
                        // Bewaar geselecteerde element afbeeldingen, tot alle ongeselecteerde getekend zijn.
                        GeselecteerdeElementAfbeelding.Add(cAfbeelding);
                    }
                    else
                    {
                        // Teken nu omdat het geen geselecteerde element-afbeelding betreft.
                        cAfbeelding.Teken(Graph, VanModelNaarViewport);
                    }
                }
            }

            // Teken geselecteerde element-afbeeldingen (bovenop de ongeselecteerde).
            foreach (ElementAfbeelding cAfbeelding in GeselecteerdeElementAfbeelding)
            {
                cAfbeelding.Teken(Graph, VanModelNaarViewport);
            }
        }

        /// <summary>
        /// Tekent alle element-afbeeldingen binnen de viewport op de opgegeven GDI context.
        /// </summary>
        protected void Teken(IntPtr GraphDC, DhGeBoundingBox Viewport, DhGeTransformatie VanModelNaarViewport)
        {
            foreach (ElementAfbeelding cAfbeelding in mModelAfb)
            {
                if (Viewport.Overlapt(cAfbeelding.Element.GeefBoundingBox(cAfbeelding.Schaal)))
                {
                    cAfbeelding.Teken(GraphDC, VanModelNaarViewport);
                }
            }
        }

        #endregion

        #region Selecteren

        /// <summary>
        /// Bepaalt alle afbeeldingselementen die overlappen met de opgegeven rechthoek.
        /// </summary>
        /// <param name="Rechthoek">De rechthoek waar overlap mee gevonden moet worden.</param>
        /// <returns>
        /// Overlappende elementen: object-ID's indien <see cref="SelectiePerElement"/>, anders koppel-ID's (elk ten hoogste eenmaal).
        /// </returns>
        public DhGeObjectIds Overlapt(DhGeBoundingBox Rechthoek)
        {
            DhGeObjectIds GeselecteerdeElementen = new DhGeObjectIds();
            foreach (ElementAfbeelding cAfbeelding in mModelAfb)
            {
                if (mSelectiePerElement)
                {
                    // Selecteer overlappend element met objectId.
                    if (cAfbeelding.Overlapt(Rechthoek))
                    {
                        // In per-element mode no duplicate check is made. Object IDs are unique in
                        // the list because the map enforces it.
                        GeselecteerdeElementen.Add(cAfbeelding.Element.ObjectId);
                    }
                }
                else if (!GeselecteerdeElementen.Contains(cAfbeelding.Element.KoppelId))
                {
                    // Selecteer overlappend element met koppelId.
                    if(cAfbeelding.Overlapt(Rechthoek))
                    {
                        GeselecteerdeElementen.Add(cAfbeelding.Element.KoppelId);
                    }
                }
            }
            return GeselecteerdeElementen;
        }

        #endregion

        #region Tekengebruiksmiddelen

        /// <summary>
        /// Genereert stiften op basis van de lijnstijl van de opgegeven tekenstijl.
        /// </summary>
        /// <param name="StijlObjectId">ObjectID van de tekenstijl.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="StiftOngeselecteerd">De ongeselecteerde stift.</param>
        /// <param name="StiftGeselecteerd">De geselecteerde stift.</param>
        /// <returns>
        /// Indicatie dat stiften bruikbaar zijn:
        /// <para>- <c>True</c> indien aanwezig.</para>
        /// <para>- <c>False</c> indien niet; <paramref name="StiftOngeselecteerd">StiftOngeselecteerd</paramref> en <paramref name="StiftGeselecteerd">StiftGeselecteerd</paramref> zijn dan <c>Null</c>.</para>
        /// </returns>
        internal bool GeefStiften(Guid StijlObjectId, WeergaveWijze Weergave, int Schaal, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd)
        {
            // Defensieve zuivering.
            StiftOngeselecteerd = null;
            StiftGeselecteerd = null;

            //  Verkrijg tekenstijl.
            DhGeTekenStijl cTekenStijl = null;
            AfbeeldDefinities.ZoekStijl(StijlObjectId, out cTekenStijl);
            if (cTekenStijl == null)
            {
                Debug.Fail("Fout bij genereren van stiften.", "Tekenstijl ontbreekt.");
                return false;
            }

            return GeefStiften(cTekenStijl.LijnStijl, Weergave, Schaal, out StiftOngeselecteerd, out StiftGeselecteerd);
        }

        /// <summary>
        /// Genereert stiften op basis van de opgegeven lijnstijl.
        /// </summary>
        /// <param name="LijnStijl">Lijnstijl waarvan de stiften gemaakt moeten worden.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="Schaal">Schaal.</param>
        /// <param name="StiftOngeselecteerd">De ongeselecteerde stift.</param>
        /// <param name="StiftGeselecteerd">De geselecteerde stift.</param>
        /// <returns>
        /// Indicatie dat stiften bruikbaar zijn:
        /// <para>- <c>True</c> indien aanwezig.</para>
        /// <para>- <c>False</c> indien niet; <paramref name="StiftOngeselecteerd">StiftOngeselecteerd</paramref> en <paramref name="StiftGeselecteerd">StiftGeselecteerd</paramref> zijn dan <c>Null</c>.</para>
        /// </returns>
        internal bool GeefStiften(DhGeLijnStijl LijnStijl, WeergaveWijze Weergave, int Schaal, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd)
        {
            // Defensieve zuivering.
            StiftOngeselecteerd = null;
            StiftGeselecteerd = null;

            // Controleer lijnstijl.
            if (LijnStijl == null)
            {
                Debug.Fail("Fout bij genereren van stiften.", "Lijnstijl ontbreekt.");
                return false;
            }

            // Verkrijg lijnstijl voor schaal.
            AfbeeldDefinities.ZoekStijl(LijnStijl, Schaal, out DhGeSchaalLijnStijl cDeelLijnStijl);
            // A line style with no entry for this scale yields no pens. This is not reported as an
            // error.
            if (cDeelLijnStijl == null) return false;

            // Verkrijg eigenschappen stift
            float StiftDikte = (float)cDeelLijnStijl.Dikte;
            // The helper colour replaces only the unselected colour. Selected pens always use
            // SelectieKleur, which is why setting HulpKleur or SelectieKleur requests a full
            // regeneration.
            Color KleurIndienOngeselecteerd = (Weergave == WeergaveWijze.Hulp) ? HulpKleur : cDeelLijnStijl.Kleur;
            DashStyle Lijntype = cDeelLijnStijl.LijnType;
            double[] Lijnpatroon = cDeelLijnStijl.LijnPatroon;

            // A null pattern means a built-in dash style. Otherwise the custom pattern is used,
            // and the dash style is ignored.
            if (Lijnpatroon == null)
            {
                // Stiften met vast lijntype.
                StiftGeselecteerd = mStiftEtui.GeefTekengerei(new Stift.Attributen(SelectieKleur, StiftDikte, Lijntype));
                StiftOngeselecteerd = mStiftEtui.GeefTekengerei(new Stift.Attributen(KleurIndienOngeselecteerd, StiftDikte, Lijntype));
            }
            else
            {
                if (cDeelLijnStijl.AfstandAbsoluut)
                {
                    // Patroon schalen met de schaal.
                    double cRelatiefSchaal = DhGeSchaalSet.GeefSchaal(Schaal);
                    for (int i = 0; i < Lijnpatroon.Length; i++)
                    {
                        Lijnpatroon[i] *= cRelatiefSchaal;
                    }
                }

                // Stiften met lijnpatroon.
                StiftGeselecteerd = mStiftEtui.GeefTekengerei(new Stift.Attributen(SelectieKleur, StiftDikte, Lijnpatroon));
                StiftOngeselecteerd = mStiftEtui.GeefTekengerei(new Stift.Attributen(KleurIndienOngeselecteerd, StiftDikte, Lijnpatroon));
            }

            return true;
        }

        /// <summary>
        /// Genereert stiften op basis van de opgegeven kleur.
        /// </summary>
        /// <param name="Kleur">Te gebruiken kleur.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="StiftOngeselecteerd">De ongeselecteerde stift.</param>
        /// <param name="StiftGeselecteerd">De geselecteerde stift.</param>
        /// <returns>
        /// Altijd <c>True</c> indien geen uitzonderingen.
        /// </returns>
        internal bool GeefStiften(Color Kleur, WeergaveWijze Weergave, out Stift StiftOngeselecteerd, out Stift StiftGeselecteerd)
        {
            // Stiften met standaard lijntype.
            StiftGeselecteerd = mStiftEtui.GeefTekengerei(new Stift.Attributen(SelectieKleur));
            // A colour-only pen uses the default line type. The helper colour again replaces only
            // the unselected colour.
            StiftOngeselecteerd = mStiftEtui.GeefTekengerei(new Stift.Attributen(Weergave == WeergaveWijze.Hulp ? HulpKleur : Kleur));
            return true;
        }

        /// <summary>
        /// Genereert kwasten op basis van de opgegeven massieve vlakstijl.
        /// </summary>
        /// <param name="VlakMassief">Massieve vlakstijl waarvan de kwasten gemaakt moeten worden.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="KwastOngeselecteerd">De ongeselecteerde kwast.</param>
        /// <param name="KwastGeselecteerd">De geselecteerde kwast.</param>
        /// <returns>
        /// Indicatie dat kwasten bruikbaar zijn:
        /// <para>- <c>True</c> indien aanwezig.</para>
        /// <para>- <c>False</c> indien massieve vlakstijl <c>Null</c>.</para>
        /// </returns>
        internal bool GeefKwasten(DhGeVlakMassief VlakMassief, WeergaveWijze Weergave, out Kwast KwastOngeselecteerd, out Kwast KwastGeselecteerd)
        {
            KwastOngeselecteerd = null;
            KwastGeselecteerd = null;
            if (VlakMassief == null)
            {
                Debug.Fail("Fout bij genereren van kwasten.", "Massieve vlakstijl ontbreekt.");
                return false;
            }
            return GeefKwasten(VlakMassief.KleurMetAlpha, Weergave, out KwastOngeselecteerd, out KwastGeselecteerd);
        }

        /// <summary>
        /// Genereert kwasten op basis van de opgegeven kleur.
        /// </summary>
        /// <param name="Kleur">Te gebruiken kleur.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="KwastOngeselecteerd">De ongeselecteerde kwast.</param>
        /// <param name="KwastGeselecteerd">De geselecteerde kwast.</param>
        /// <returns>
        /// Altijd <c>True</c> indien geen uitzonderingen.
        /// </returns>
        internal bool GeefKwasten(Color Kleur, WeergaveWijze Weergave, out Kwast KwastOngeselecteerd, out Kwast KwastGeselecteerd)
        {
            // Kwasten
            KwastGeselecteerd = mKwastEtui.GeefTekengerei(new Kwast.Attributen(SelectieKleur));
            KwastOngeselecteerd = mKwastEtui.GeefTekengerei(new Kwast.Attributen(Weergave == WeergaveWijze.Hulp ? HulpKleur : Kleur));
            return true;
        }

        /// <summary>
        /// Genereert textuur op basis van de opgegeven textuurvlakstijl.
        /// </summary>
        /// <param name="VlakTexture">Textuurvlakstijl waarvan het textuurobject gemaakt moet worden.</param>
        /// <param name="Weergave">Weergavewijze.</param>
        /// <param name="TextuurOngeselecteerd">De te gebruiken textuur.</param>
        /// <param name="KwastOngeselecteerd">De ongeselecteerde kwast (alleen bij hulpkleur).</param>
        /// <param name="KwastGeselecteerd">De geselecteerde kwast.</param>
        /// <returns>
        /// Indicatie van bruikbaarheid:
        /// <para>- <c>True</c> indien textuur (of bij hulpkleur: kwasten) aanwezig.</para>
        /// <para>- <c>False</c> indien textuurvlakstijl <c>Null</c>, textuurbestand niet gevonden of textuur niet te maken.</para>
        /// </returns>
        internal bool GeefTextuur(DhGeVlakTexture VlakTexture, WeergaveWijze Weergave, out Textuur TextuurOngeselecteerd, out Kwast KwastOngeselecteerd, out Kwast KwastGeselecteerd)
        {
            // Defensieve zuivering.
            TextuurOngeselecteerd = null;
            KwastOngeselecteerd = null;
            KwastGeselecteerd = null;

            // Controleer vlaktextuurstijl.
            if (VlakTexture == null)
            {
                Debug.Fail("Fout bij genereren van textuur.", "Texture vlakstijl ontbreekt.");
                return false;
            }

            // Hulpkleurindicatie.
            if (Weergave == WeergaveWijze.Hulp)
            {
                // Kwasten met alleen hulpkleuren bepaald.
                KwastOngeselecteerd = mKwastEtui.GeefTekengerei(new Kwast.Attributen(HulpKleur));
                KwastGeselecteerd = mKwastEtui.GeefTekengerei(new Kwast.Attributen(SelectieKleur));
                return true;
            }
            else
            {
                // Verkrijg zoekpaden.
                string[] cZoekPaden = Paden;
                // With no search paths, one empty prefix is used, so the file name is tried
                // exactly as stored.
                if (cZoekPaden.Length == 0) cZoekPaden = new string[] { string.Empty };

                // Zoek in de paden naar het bestand.
                string cTextuurBestand;
                for (int i = 0; i < cZoekPaden.Length; i++)
                {
                    // Paths are tried in order, and the first existing file wins.
                    cTextuurBestand = Path.Combine(cZoekPaden[i], VlakTexture.BestandsNaam);
                    if (DhBestandsSysteem.BestandBestaat(cTextuurBestand))
                    {
                        Color? MengKleur;
                        {
                            MengKleur = null;
                            if (VlakTexture.MengKleur.HasValue)
                            {
                                int MengAlpha = (int)Math.Round(255.0 * (1.0 - VlakTexture.MengKleurTransparantie / 100.0), MidpointRounding.AwayFromZero);
                                // Transparency is a percentage, converted to alpha with midpoint
                                // rounding away from zero. Example: 25 gives 191.25, so 191. 50
                                // gives 127.5, so 128. 100 gives 0.
                                Color MengKleurMetAlpha = Color.FromArgb(MengAlpha, (Color)VlakTexture.MengKleur);
                                MengKleur = MengKleurMetAlpha;
                            }
                        }
                        TextuurOngeselecteerd = mTextuurEtui.GeefTekengerei(new Textuur.Attributen(cTextuurBestand, MengKleur));
                        // If the texture cannot be created from the first file found, the method
                        // returns false without trying later paths.
                        if (TextuurOngeselecteerd == null) return false;
                        KwastGeselecteerd = mKwastEtui.GeefTekengerei(new Kwast.Attributen(SelectieKleur));

                        return true;
                    }
                }
            }

            // This point is reached only when no path held the file.
            Debug.Fail(String.Format("Fout bij vinden van textuurbestand \"{0}\".", VlakTexture.BestandsNaam));

            return false;
        }

        /// <summary>
        /// Verkrijgt de symboolpolylijn behorende bij het opgegeven symbooltype.
        /// </summary>
        /// <param name="Type">Symbooltype.</param>
        /// <returns>
        /// Polylijn behorende bij <paramref name="Type">Type</paramref>.
        /// </returns>
        private DhGePolylijn GeefMaatlijnSymbool(MaatlijnSymboolType Type)
        {
            // Maak symbool aan, indien niet in cache.
            DhGePolylijn MaatlijnSymbool = mMaatlijnSymbolen[(int)Type];
            // Symbols are built once per type at unit size (cMaatlijnSymboolAfmeting) and cached
            // by enum value. Callers scale and place copies.
            if (MaatlijnSymbool == null)
            {
                // Basismaat in afbeeldingseenheden.
                double cMaat = cMaatlijnSymboolAfmeting;
                double cTick = 0.5 * cMaat;

                switch (Type)
                {
                    // These types share a plain tick from -cMaat to +cMaat perpendicular to the
                    // dimension line.
                    case MaatlijnSymboolType.Kaal:
                    case MaatlijnSymboolType.PijlOpen:
                    case MaatlijnSymboolType.PijlGesloten:
                        // Maatlijntik (verlenging) zonder symbool.
                        MaatlijnSymbool = new DhGePolylijn(
                            new DhGePunt(0.0, -cMaat, 0.0), new DhGePunt(0.0, +cMaat, 0.0));
                        break;

                    case MaatlijnSymboolType.Ruit:
                        // Ruit op maatlijnpunt.
                        DhGePunten cRuit = new DhGePunten();
                        cRuit.Add(new DhGePunt(0.0, -cMaat, 0.0)); // Verlenging omlaag.
                        cRuit.Add(new DhGePunt(0.0, -cTick, 0.0));
                        cRuit.Add(new DhGePunt(+cTick, 0.0, 0.0));
                        cRuit.Add(new DhGePunt(0.0, +cTick, 0.0));
                        cRuit.Add(new DhGePunt(-cTick, 0.0, 0.0));
                        cRuit.Add(new DhGePunt(0.0, -cTick, 0.0));
                        cRuit.Add(new DhGePunt(0.0, +cMaat, 0.0)); // Verlenging omhoog.
                        MaatlijnSymbool = new DhGePolylijn(cRuit);
                        break;

                    case MaatlijnSymboolType.Vierkant:
                        // Vierkant op maatlijnpunt.
                        double cTickScheefOpen = 0.7071 * cTick;
                        DhGePunten cKruisOpen = new DhGePunten();
                        cKruisOpen.Add(new DhGePunt(0.0, -cMaat, 0.0)); // Verlenging omlaag.
                        cKruisOpen.Add(new DhGePunt(0.0, -cTickScheefOpen, 0.0));
                        cKruisOpen.Add(new DhGePunt(+cTickScheefOpen, -cTickScheefOpen, 0.0));
                        cKruisOpen.Add(new DhGePunt(+cTickScheefOpen, +cTickScheefOpen, 0.0));
                        cKruisOpen.Add(new DhGePunt(-cTickScheefOpen, +cTickScheefOpen, 0.0));
                        cKruisOpen.Add(new DhGePunt(-cTickScheefOpen, -cTickScheefOpen, 0.0));
                        cKruisOpen.Add(new DhGePunt(0.0, -cTickScheefOpen, 0.0));
                        cKruisOpen.Add(new DhGePunt(0.0, +cMaat, 0.0)); // Verlenging omhoog.
                        MaatlijnSymbool = new DhGePolylijn(cKruisOpen);
                        break;

                    case MaatlijnSymboolType.Cirkel:
                        // Cirkel op maatlijnpunt.
                        double cTickOmschrijvend = 0.7071 * cTick;
                        MaatlijnSymbool = new DhGePolylijn();
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, -cMaat, 0.0), new DhGePunt(0.0, -cTickOmschrijvend, 0.0)); // Verlenging omlaag.
                        MaatlijnSymbool.AddBoog(new DhGePunt(0.0, +cTickOmschrijvend, 0.0), new DhGePunt(0.0, 0.0, 0.0), DhGeRichting.ZAs()); // Halve cirkel omhoog.
                        MaatlijnSymbool.AddBoog(new DhGePunt(0.0, -cTickOmschrijvend, 0.0), new DhGePunt(0.0,0.0, 0.0), DhGeRichting.ZAs()); // Halve cirkel omlaag.
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, +cMaat, 0.0)); // Verlenging omhoog.
                        break;

                    case MaatlijnSymboolType.Hart:
                        // Bolpijlpunten.
                        double cTickBol = cTick / 1.7071;
                        MaatlijnSymbool = new DhGePolylijn();
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, -cMaat, 0.0), new DhGePunt(0.0, -1.4142 * cTickBol, 0.0)); // Verlenging omlaag.
                        MaatlijnSymbool.AddLijn(new DhGePunt(1.4142 * cTickBol, 0.0, 0.0));
                        DhGePunt cPijlpuntBoog = new DhGePunt(0.7071 * cTickBol, 0.7071 * cTickBol, 0.0);
                        for (int i = 0; i < 3; i++) MaatlijnSymbool.AddBoog(cPijlpuntBoog, 1.0471975511965976, DhGeRichting.ZAs());
                        cPijlpuntBoog = new DhGePunt(-0.7071 * cTickBol, 0.7071 * cTickBol, 0.0);
                        for (int i = 0; i < 3; i++) MaatlijnSymbool.AddBoog(cPijlpuntBoog, 1.0471975511965976, DhGeRichting.ZAs());
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, -1.4142 * cTickBol, 0.0));
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, +cMaat, 0.0)); // Verlenging omhoog.
                        break;

                    case MaatlijnSymboolType.Schuin:
                        // Schuine streep op maatlijnpunt.
                        MaatlijnSymbool = new DhGePolylijn();
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, -cMaat, 0.0), new DhGePunt(0.0, 0.0, 0.0)); // Verlenging omlaag.
                        MaatlijnSymbool.AddLijn(new DhGePunt(-cTick, -cTick, 0.0));
                        MaatlijnSymbool.AddLijn(new DhGePunt(cTick, cTick, 0.0));
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, 0.0, 0.0));
                        MaatlijnSymbool.AddLijn(new DhGePunt(0.0, +cMaat, 0.0)); // Verlenging omhoog.
                        break;

                    default: throw new Exception("Onbekend maatlijnsymbool.");
                }

                // Sla op voor hergebruik.
                mMaatlijnSymbolen[(int)Type] = MaatlijnSymbool;
            }

            return MaatlijnSymbool;
        }

        #endregion

        #region Hulpmethoden

        /// <summary>
        /// Bepaalt het elementtype en de weergavewijze van het opgegeven element.
        /// </summary>
        /// <param name="HetElement">Element waar weergavewijze voor nagevraagd wordt.</param>
        /// <param name="ElementFilter">Toegestane elementtypen.</param>
        /// <param name="ElementType">Het elementtype van het element.</param>
        /// <param name="Weergave">Weergavewijze behorende bij het element.</param>
        /// <remarks>
        /// <para>Indien element niet herkend wordt, wordt een melding gegeven middels <c>Debug.Fail</c>.</para>
        /// <para><paramref name="Weergave"/> is <see cref="WeergaveWijze.Negeren"/> indien het element onbekend of gefilterd is.</para>
        /// <para><paramref name="ElementType"/> is <see cref="ElementFilters.Geen"/> indien het element onbekend is.</para>
        /// </remarks>
        protected void BepaalElementAttributen(DhGeElement HetElement, ElementFilters ElementFilter, out ElementFilters ElementType, out WeergaveWijze Weergave)
        {
            Weergave = WeergaveWijze.Negeren;
            ElementType = ElementFilters.Geen;
            if (HetElement is DhGe0DElement)
            {
                ElementType = ElementFilters.Elementen0D;
            }
            else if (HetElement is DhGe1DElement)
            {
                ElementType = ElementFilters.Elementen1D;
            }
            else if (HetElement is DhGe2DElement)
            {
                ElementType = ElementFilters.Elementen2D;
            }
            else if (HetElement is DhGeMaatElement)
            {
                ElementType = ElementFilters.Maatelementen;
            }
            else if (HetElement is DhGeTekstElement)
            {
                ElementType = ElementFilters.Tekstelementen;
            }
            else
            {
                // Skip.
                if ((HetElement is DhGeGatMaker) || (HetElement is DhGeRandAfschuiner) || (HetElement is DhGeMaatDrager))
                {
                    return; // Wordt niet afgebeeld.
                }
                // Geen bekend element.
                Debug.Fail("Fout bij bepalen van element-attributen.", String.Format("Ongeldig of onbekend elementtype: {0} ({1})", HetElement.TypeNaam, HetElement.GetType().FullName));
                return;
            }

            // Element is gefilterd.
            if ((ElementFilter & ElementType) == ElementFilters.Geen) return;

            // Geef weergave mapping voor element.
            Weergave = mWeergaveMapping[ElementType][HetElement.WeergaveStatus];
        }

        /// <summary>
        /// Indicatie dat de opgegeven laag wordt getekend.
        /// </summary>
        /// <param name="Laag">Laag waarvan weergavestatus nagevraagd wordt.</param>
        /// <returns>
        /// Statusindicatie:
        /// <para>- <c>True</c> indien alle lagen actief zijn (<see cref="mLagen">Lagen</see> is <c>Null</c>).</para>
        /// <para>- <c>True</c> indien in <see cref="mLagen">lijst</see> en lijst niet omgekeerd, of buiten lijst en lijst omgekeerd (<see cref="mLagenOmgekeerd">LagenOmgekeerd</see>).</para>
        /// <para>- <c>False</c> indien anderszins.</para>
        /// </returns>
        protected bool IsLaagActief(DhGeLaag Laag)
        {
            if (mLagen == null) return true;

            foreach (DhGeLaag cActieveLaag in mLagen)
            {
                // Layer objects are matched with Equals. The string overload below matches by name
                // instead.
                if (cActieveLaag.Equals(Laag))
                {
                    return !mLagenOmgekeerd;
                }
            }
            // When the layer is not in the list, it is active only if the selection is inverted.
            return mLagenOmgekeerd;
        }

        /// <summary>
        /// Indicatie dat de laag met de naam <paramref name="LaagNaam"/> wordt getekend.
        /// </summary>
        /// <param name="LaagNaam">Naam van de laag waarvan weergavestatus nagevraagd wordt.</param>
        /// <returns>
        /// Statusindicatie:
        /// <para>- <c>True</c> indien alle lagen actief zijn (<see cref="mLagen">Lagen</see> is <c>Null</c>).</para>
        /// <para>- <c>True</c> indien in <see cref="mLagen">lijst</see> en lijst niet omgekeerd, of buiten lijst en lijst omgekeerd (<see cref="mLagenOmgekeerd">LagenOmgekeerd</see>).</para>
        /// <para>- <c>False</c> indien anderszins.</para>
        /// </returns>
        protected bool IsLaagActief(string LaagNaam)
        {
            if (mLagen == null) return true;

            foreach (DhGeLaag cActieveLaag in mLagen)
            {
                if (cActieveLaag.Naam == LaagNaam)
                {
                    return !mLagenOmgekeerd;
                }
            }
            return mLagenOmgekeerd;
        }

        #endregion
    }
}
