/*
 * Holds the state of a 3D grid viewer: its geometry container, selection, view direction, display
 * settings and capability flags. It tells the viewer about changes through public delegate fields.
 * Each setter stores its value first and then invokes one delegate, chosen by what the viewer must
 * redo. KleurenRegenereren covers anything that alters vertex colours, ViewerKleurenGewijzigd
 * covers selection and background colours, and dedicated delegates cover selection, selection
 * permission and view direction. Display settings live in a single
 * DhStramienUI3DVensterInstellingen object, which ZetInstellingen fills field by field and
 * InstellingenOpslaan hands on. A delegate left null means the change is stored silently.
 */
using DhGeometrie;
using System.ComponentModel;
using System.Drawing;

namespace DhStramienUI
{
    public class StramienViewer3DViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Notifications are public delegate fields, not events, so a subscriber assigning with =
        /// replaces every earlier handler, while += adds to them.
        /// </summary>
        public delegate void ViewerKleurenGewijzigdHandler();
        public ViewerKleurenGewijzigdHandler ViewerKleurenGewijzigd;
        public delegate void ModelGewijzigdHandler();
        public ModelGewijzigdHandler ModelGewijzigd;
        public delegate void SelectieGeforceerdHandler();
        public SelectieGeforceerdHandler SelectieGeforceerd;
        public delegate void KleurenGewijzigdHandler();
        public KleurenGewijzigdHandler KleurenGewijzigd;
        public delegate void SelectieToestaanHandler();
        public SelectieToestaanHandler SelectieToestaanGewijzigd;
        public delegate void KijkRichtingGeforceerdHandler();
        public KijkRichtingGeforceerdHandler KijkRichtingGeforceerd;
        public FenleRex.SelectieVeranderdDelegate SelectieGewijzigd;
        public delegate void ModelRegenererenHandler();
        public ModelRegenererenHandler ModelRegenereren;
        public delegate void KleurenRegenererenHandler();
        public KleurenRegenererenHandler KleurenRegenereren;

        // Model eigenschappen (onafhankelijk van visualisatie, gegevensorganisatie)
        DhGeGeometrie mGeometrieContainer;
        /// <summary>
        /// Stays null until the GeometrieSelectie setter runs, because the constructor never
        /// assigns it.
        /// </summary>
        DhGeObjectIds mGeometrieSelectie;

        bool mSelectieToestaan;
        DhGeRichting mKijkRichting;
        /// <summary>
        /// Capability flags: mLijntjesZijnMogelijk gates both the getter and the setter of
        /// TekenLijntjes, while the other two flags only record a value and gate nothing in this
        /// class.
        /// </summary>
        bool mLijntjesZijnMogelijk;
        bool mVerbergenIsMogelijk;
        bool mCelKleurenZijnMogelijk;

        /// <summary>
        /// The same settings object for the lifetime of this view model, because ZetInstellingen
        /// copies into it instead of replacing it.
        /// </summary>
        DhStramienUI3DVensterInstellingen mInstellingen;

        /// <summary>
        /// Defaults: selection allowed, view direction from DhGeRichting.YAs(), lines not possible
        /// and hiding possible. Because lines start out not possible, the stored TekenLijntjes
        /// value has no effect until LijntjesZijnMogelijk is set to true.
        /// </summary>
        public StramienViewer3DViewModel()
        {
            mGeometrieContainer = null;
            mSelectieToestaan = true;
            mInstellingen = new DhStramienUI3DVensterInstellingen();
            mInstellingen.StramienKleur = Color.Black;
            mInstellingen.SubstramienKleur = Color.Yellow;
            mInstellingen.AchtergrondKleur = Color.White;
            mInstellingen.StramienTransparantie = 70;
            mInstellingen.SubstramienTransparantie = 70;
            mInstellingen.SelectieKleur = Color.Orange;
            mInstellingen.TekenLijntjes = true;
            mInstellingen.VerbergLegeConstructies = false;
            mInstellingen.ToonCelGroepKleuren = false;
            mInstellingen.KoppelModus = eKoppelModus.KoppelConstructie;
            mKijkRichting = DhGeRichting.YAs();
            mLijntjesZijnMogelijk = false;
            mVerbergenIsMogelijk = true;
            mCelKleurenZijnMogelijk = false;
        }


        #region VisualisatieleEigenschappen

        /// <summary>
        /// Grid colours and transparencies feed the vertex colours, so their setters fire
        /// KleurenRegenereren, whereas selection and background colours only need
        /// ViewerKleurenGewijzigd.
        /// </summary>
        public Color StramienKleur
        {
            get
            {
                return mInstellingen.StramienKleur;
            }
            set
            {
                mInstellingen.StramienKleur = value;
                // StramienViewer3D zal de vertex kleuren updaten
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
            }
        }
        public Color SubstramienKleur
        {
            get
            {
                return mInstellingen.SubstramienKleur;
            }
            set
            {
                mInstellingen.SubstramienKleur = value;
                // StramienViewer3D zal de vertex kleuren updaten
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
            }
        }
        public Color SelectieKleur
        {
            get
            {
                return mInstellingen.SelectieKleur;
            }
            set
            {
                mInstellingen.SelectieKleur = value;
                // StramienViewer3D zal de selectie kleuren updaten
                if (ViewerKleurenGewijzigd != null)
                    ViewerKleurenGewijzigd();
            }
        }
        public Color AchtergrondKleur
        {
            get
            {
                return mInstellingen.AchtergrondKleur;
            }
            set
            {
                mInstellingen.AchtergrondKleur = value;
                // StramienViewer3D zal de achtergrond veranderen
                if (ViewerKleurenGewijzigd != null)
                    ViewerKleurenGewijzigd();
            }
        }
        /// <summary>
        /// The value is stored as given: no range is checked here, and the setter notifies even
        /// when the value is unchanged.
        /// </summary>
        public int StramienTransparantie
        {
            get
            {
                return mInstellingen.StramienTransparantie;
            }
            set
            {
                mInstellingen.StramienTransparantie = value;
                // StramienViewer3D zal de vertex kleuren updaten
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
            }
        }
        public int SubstramienTransparantie
        {
            get
            {
                return mInstellingen.SubstramienTransparantie;
            }
            set
            {
                mInstellingen.SubstramienTransparantie = value;
                // StramienViewer3D zal de vertex kleuren updaten
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
            }
        }
        #endregion


        #region StramienFunctionaliteitEigenschappen
        /// <summary>
        /// Read-only, so the container changes only through ZetGeometrieContainer, which also
        /// decides which delegate fires.
        /// </summary>
        public DhGeGeometrie GeometrieContainer
        {
            get
            {
                return mGeometrieContainer;
            }
        }
        /// <summary>
        /// A new selection is pushed onto the viewer through SelectieGeforceerd, and a null value
        /// is stored and forwarded like any other.
        /// </summary>
        public DhGeObjectIds GeometrieSelectie
        {
            get
            {
                return mGeometrieSelectie;
            }
            set
            {
                mGeometrieSelectie = value;
                // StramienViewer3D zal deze selectie geforceerd krijgen
                if (SelectieGeforceerd != null)
                    SelectieGeforceerd();
            }
        }
        public bool SelectieToestaan
        {
            get
            {
                return mSelectieToestaan;
            }
            set
            {
                mSelectieToestaan = value;
                // StramienViewer3D zal de selectie toestaan aanpassen
                if (SelectieToestaanGewijzigd != null)
                    SelectieToestaanGewijzigd();
            }
        }
        /// <summary>
        /// The new direction is stored before KijkRichtingGeforceerd runs, so a handler reading
        /// KijkRichting already sees it.
        /// </summary>
        public DhGeRichting KijkRichting
        {
            get
            {
                return mKijkRichting;
            }
            set
            {
                mKijkRichting = value;
                // StramienViewer3D zal deze kijkrichting geforceerd krijgen
                if (KijkRichtingGeforceerd != null)
                    KijkRichtingGeforceerd();
            }
        }

        /// <summary>
        /// While lines are not possible, the getter reports true and the setter drops the value
        /// without notifying. For example, with the defaults, setting false leaves the stored true
        /// in place and the getter still returns true.
        /// </summary>
        public bool TekenLijntjes
        {
            get
            {
                return mLijntjesZijnMogelijk ? mInstellingen.TekenLijntjes : true;
            }
            set
            {
                if (mLijntjesZijnMogelijk)
                {
                    mInstellingen.TekenLijntjes = value;
                    // StramienViewer3D zal de vertexkleuren updaten
                    if (KleurenRegenereren != null)
                        KleurenRegenereren();
                }
            }
        }

        // Moet gek genoeg nog steeds achteraf te wijzigen zijn in afwachting van de constructor
        public bool LijntjesZijnMogelijk
        {
            get
            {
                return mLijntjesZijnMogelijk;
            }
            // Regenerates colours because flipping this flag can change what TekenLijntjes
            // returns, for instance from the forced true to a stored false.
            set
            {
                mLijntjesZijnMogelijk = value;
                // StramienViewer3D zal de vertex kleuren updaten
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
            }
        }

        public bool VerbergLegeConstructies
        {
            get
            {
                return mInstellingen.VerbergLegeConstructies;
            }
            set
            {
                // De kleuren veranderen niet maar de originele kleuren worden effectief niet getekend
                mInstellingen.VerbergLegeConstructies = value;
                // StramienViewer3D zal de vertex kleuren updaten
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
            }
        }

        /// <summary>
        /// Changing this flag fires no delegate; it only stores the value for readers such as the
        /// settings view.
        /// </summary>
        public bool VerbergenIsMogelijk
        {
            get
            {
                return mVerbergenIsMogelijk;
            }
            set 
            {
                mVerbergenIsMogelijk = value;
            }
        }

        /// <summary>
        /// Not gated by CelGroepKleurenZijnMogelijk: the stored value is read and written whatever
        /// that flag holds, and every write fires KleurenRegenereren.
        /// </summary>
        public bool ToonCelGroepKleuren
        {
            get { return mInstellingen.ToonCelGroepKleuren; }
            set
            {
                mInstellingen.ToonCelGroepKleuren = value;
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
            }
        }

        // Moet gek genoeg nog steeds achteraf te wijzigen zijn in afwachting van de constructor
        public bool CelGroepKleurenZijnMogelijk
        {
            get { return mCelKleurenZijnMogelijk; }
            set { mCelKleurenZijnMogelijk = value; }
        }

        // Wordt gebruikt om te bepalen hoe vooraf gedefinieerde SketchUp pad elementen moeten gekoppeld worden aan CCAD constructies
        public eKoppelModus KoppelModus
        {
            get { return mInstellingen.KoppelModus; }
            // Stored in the settings without invoking any delegate.
            set
            {
                mInstellingen.KoppelModus = value;
            }
        }

        // De viewer gebruikt deze parameter nog niet.
        public bool KoppelModusVeranderenMag
        {
            get { return false; }
        }

        #endregion

        // De viewer ontvangt deze oproep en zal vervolgens de kleuren van zijn elementen reldraw.
        public void VerversKleuren()
        {
            // StramienViewer3D zal de vertex kleuren updaten
            if (KleurenRegenereren != null)
                KleurenRegenereren();
        }

        /// <summary>
        /// @param Container: De geometrie container die getoond moet worden
        /// @param ZetZoomGeheel: Een boolean die aangeeft of de zoom geheel moet deze aangepast worden in beide richtingen (bij initieel laden bijvoorbeeld)
        /// die zal gestuurd worden naar de StramienViewer3D (zie StramienViewer3DControl) die de
        /// viewer zal updaten</summary>
        public void ZetGeometrieContainer(DhGeGeometrie Container, bool ZetZoomGeheel)
        {
            // The container is stored before either delegate runs, so a handler reading
            // GeometrieContainer already sees the new one. Exactly one of ModelGewijzigd or
            // KleurenGewijzigd fires, depending on ZetZoomGeheel.
            mGeometrieContainer = Container;
            if (ZetZoomGeheel)
            {
                if (ModelGewijzigd != null)
                    ModelGewijzigd();
            }
            else
            {
                if (KleurenGewijzigd != null)
                    KleurenGewijzigd();
            }
        }

        /// <summary>
        /// With null settings, only the window name is taken and nothing is notified. Otherwise
        /// every field is copied from _Instellingen, including its own VensterNaam, which overrides
        /// the VensterNaam argument. Both colour delegates then fire.
        /// </summary>
        public void ZetInstellingen(string VensterNaam, DhStramienUI3DVensterInstellingen _Instellingen)
        {
            if (_Instellingen == null)
                mInstellingen.VensterNaam = VensterNaam;
            else
            {
                mInstellingen.VensterNaam = _Instellingen.VensterNaam;
                mInstellingen.StramienKleur = _Instellingen.StramienKleur;
                mInstellingen.SubstramienKleur = _Instellingen.SubstramienKleur;
                mInstellingen.StramienTransparantie = _Instellingen.StramienTransparantie;
                mInstellingen.SubstramienTransparantie = _Instellingen.SubstramienTransparantie;
                mInstellingen.SelectieKleur = _Instellingen.SelectieKleur;
                mInstellingen.AchtergrondKleur = _Instellingen.AchtergrondKleur;
                // Copied directly, which skips the LijntjesZijnMogelijk check in the TekenLijntjes
                // setter; the getter still applies that check when reading.
                mInstellingen.TekenLijntjes = _Instellingen.TekenLijntjes;
                mInstellingen.VerbergLegeConstructies = _Instellingen.VerbergLegeConstructies;
                mInstellingen.KoppelModus = _Instellingen.KoppelModus;
                mInstellingen.ToonCelGroepKleuren= _Instellingen.ToonCelGroepKleuren;
                // StramienViewer3D zal de vertex kleuren updaten
                if (KleurenRegenereren != null)
                    KleurenRegenereren();
                // StramienViewer3D zal de selectie kleuren updaten
                if (ViewerKleurenGewijzigd != null)
                    ViewerKleurenGewijzigd();
            }
        }
        /// <summary>
        /// Hands the current settings object to DhStramienUIGebruikersInstellingen.VoegToeOfWijzig.
        /// The selection, view direction and capability flags are kept outside that object, so they
        /// are not part of what is passed.
        /// </summary>
        public void InstellingenOpslaan()
        {
            DhStramienUIGebruikersInstellingen.VoegToeOfWijzig(mInstellingen);
        }

        // Hulpfunctie om PropertyChanged events op te vangen
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this instance as sender, and does nothing when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
