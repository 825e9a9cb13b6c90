/*
 * Adapts a StramienViewer3DViewModel for a WPF settings view. Colour properties are converted from
 * System.Drawing colours into new WPF brushes, and every other property reads and writes straight
 * through to the wrapped view model, whose setters notify the 3D viewer. ViewerVM must be assigned
 * before any of these properties is used, since the constructor leaves it null. The brush
 * properties have no setters, so after colours change a caller uses VerversKleuren to make
 * bindings read them again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace DhStramienUI
{
    public class Viewer3DInstellingenViewModel : INotifyPropertyChanged
    {
        private StramienViewer3DViewModel mViewerVM;
        private ObservableCollection<string> mKoppelModussen;

        public Viewer3DInstellingenViewModel()
        {
            mViewerVM = null;
            // Built once per instance from Enum.GetNames, which orders the names by the enum's
            // underlying values.
            mKoppelModussen = new ObservableCollection<string>(Enum.GetNames(typeof(eKoppelModus)).ToList());
        }

        public StramienViewer3DViewModel ViewerVM
        {
            set { mViewerVM = value; }
            get { return mViewerVM; }
        }

        #region kleuren

        /// <summary>
        /// Each read builds a fresh brush from the wrapped colour, so two reads never return the
        /// same brush instance.
        /// </summary>
        public Brush StramienKleur
        {
            get { return NaarMediaBrush(mViewerVM.StramienKleur); }
        }

        public Brush SubstramienKleur
        {
            get { return NaarMediaBrush(mViewerVM.SubstramienKleur); }
        }

        public Brush SelectieKleur
        {
            get { return NaarMediaBrush(mViewerVM.SelectieKleur); }
        }

        public Brush AchtergrondKleur
        {
            get { return NaarMediaBrush(mViewerVM.AchtergrondKleur); }
        }

        /// <summary>
        /// Forwarded unchanged. No PropertyChanged is raised here; the wrapped setter fires
        /// KleurenRegenereren for the viewer.
        /// </summary>
        public int StramienTransparantie
        {
            get
            {
                return mViewerVM.StramienTransparantie;
            }
            set
            {
                mViewerVM.StramienTransparantie = value;
            }
        }

        public int SubstramienTransparantie
        {
            get
            {
                return mViewerVM.SubstramienTransparantie;
            }
            set
            {
                mViewerVM.SubstramienTransparantie = value;
            }
        }

        #endregion

        /// <summary>
        /// Reads and writes the gated value: while LijntjesZijnMogelijk is false, this returns true
        /// and writes are dropped.
        /// </summary>
        public bool TekenLijntjes
        {
            get
            {
                return mViewerVM.TekenLijntjes;
            }
            set
            {
                mViewerVM.TekenLijntjes = value;
            }
        }

        public bool LijntjesZijnMogelijk
        {
            get { return mViewerVM.LijntjesZijnMogelijk; }
            set { mViewerVM.LijntjesZijnMogelijk = value; }
        }

        public bool VerbergLegeConstructies
        {
            get { return mViewerVM.VerbergLegeConstructies; }
            set { mViewerVM.VerbergLegeConstructies = value; }
        }

        public bool VerbergenIsMogelijk
        {
            get { return mViewerVM.VerbergenIsMogelijk; }
            set { mViewerVM.VerbergenIsMogelijk = value; }
        }

        public bool ToonCelGroepKleuren
        {
            get { return mViewerVM.ToonCelGroepKleuren; }
            set { mViewerVM.ToonCelGroepKleuren = value; }
        }

        public bool CelGroepKleurenZijnMogelijk
        {
            get { return mViewerVM.CelGroepKleurenZijnMogelijk; }
            set { mViewerVM.CelGroepKleurenZijnMogelijk = value; }
        }

        public eKoppelModus KoppelModus
        {
            get
            {
                return mViewerVM.KoppelModus;
            }
            set
            {
                mViewerVM.KoppelModus = value;
            }
        }

        public string KoppelModusString
        {
            get
            {
                // Uses the enum's integer value as an index into the name list, so it requires the
                // enum values to run 0, 1, 2 and so on without gaps.
                return mKoppelModussen[(int)(mViewerVM.KoppelModus)];
            }
            set
            {               
                // Enum.Parse matches names case-sensitively and throws for a null or unknown name,
                // in which case KoppelModus stays unchanged.
                mViewerVM.KoppelModus = (eKoppelModus)Enum.Parse(typeof(eKoppelModus), value);
            }
        }

        public ObservableCollection<string> KoppelModussen
        {
            get { return mKoppelModussen; }
        }

        // De viewer gebruikt deze parameter nog niet.
        public bool KoppelModusVeranderenMag
        {
            get { return false; }
        }
        // Hulpfunctie om PropertyChanged events op te vangen
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for only the four brush properties so bound views fetch new
        /// brushes; transparencies and flags are not refreshed by this call.
        /// </summary>
        public void VerversKleuren()
        {
            OnPropertyChanged("StramienKleur");
            OnPropertyChanged("SubstramienKleur");
            OnPropertyChanged("SelectieKleur");
            OnPropertyChanged("AchtergrondKleur");
        }

        public static Brush NaarMediaBrush(System.Drawing.Color Kleur)
        {
            SolidColorBrush nieuweBrush = new SolidColorBrush();
            // Copies alpha along with the RGB channels; for example, Color.Orange with ARGB values
            // 255, 255, 165, 0 becomes a media colour with the same four values.
            nieuweBrush.Color = System.Windows.Media.Color.FromArgb(Kleur.A, Kleur.R, Kleur.G, Kleur.B);
            return nieuweBrush;
        }
    }
}
