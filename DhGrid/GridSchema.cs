/*
 * Keeps the colour scheme of one SourceGrid3 grid, together with one shared view object for each
 * kind of cell, and copies those colours onto the views. Setting the background, foreground or
 * title colours runs Ververs at once, which pushes colours and gridline borders onto the views.
 * Selection, focus and gridline colours are only stored until the next Ververs or PasToe. PasToe
 * also hands the selection colours to the grid and forces a repaint, and Herstel restores system
 * colours before calling PasToe.
 */
using DevAge.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DhGrid {
    public class GridSchema {
        private readonly SourceGrid3.Grid mGrid;

        private DhBasisGrid.TitelView mTitelView;
        private DhBasisGrid.TekstView mTekstView;
        private SourceGrid3.Cells.Views.CheckBox mVinkView;
        private DhBasisGrid.TriVinkView mTriVinkView;
        private DhBasisGrid.KleurView mKleurView;
        private DhBasisGrid.AfbeeldingView mAfbeeldingView;
        private DhBasisGrid.DatumView mDatumView;

        /// <summary>
        /// Color.Empty holds only until the constructor's Herstel call, which replaces every colour
        /// field with a system colour.
        /// </summary>
        private Color mAchtergrondKleur = Color.Empty;

        public Color AchtergrondKleur {
            get { return mAchtergrondKleur; }
            set {
                mAchtergrondKleur = value;
                // Updates the views but does not invalidate the grid, so cells already drawn keep
                // the old colours until the grid next repaints.
                Ververs();
            }
        }

        private Color mVoorgrondKleur = Color.Empty;

        public Color VoorgrondKleur {
            get { return mVoorgrondKleur; }
            set {
                mVoorgrondKleur = value;
                Ververs();
            }
        }

        private Color mTitelAchtergrondKleur = Color.Empty;

        public Color TitelAchtergrondKleur {
            get { return mTitelAchtergrondKleur; }
            set {
                mTitelAchtergrondKleur = value;
                Ververs();
            }
        }

        private Color mTitelVoorgrondKleur = Color.Empty;

        public Color TitelVoorgrondKleur {
            get { return mTitelVoorgrondKleur; }
            set {
                mTitelVoorgrondKleur = value;
                Ververs();
            }
        }

        private Color mSelectieKleur = Color.Empty;

        public Color SelectieKleur {
            get { return mSelectieKleur; }
            // Unlike the colours above, this setter refreshes nothing; the value reaches the grid
            // only when PasToe runs.
            set { mSelectieKleur = value; }
        }

        private Color mFocusKleur = Color.Empty;

        public Color FocusKleur {
            get { return mFocusKleur; }
            set { mFocusKleur = value; }
        }

        private Color mHorizontaleGridlijnKleur = Color.Empty;

        public Color HorizontaleGridlijnKleur {
            get { return mHorizontaleGridlijnKleur; }
            // Stored only. Ververs reads it when building cell borders, so it takes effect on the
            // next colour-setter call or PasToe.
            set { mHorizontaleGridlijnKleur = value; }
        }

        private Color mVerticaleGridlijnKleur = Color.Empty;

        public Color VerticaleGridlijnKleur {
            get { return mVerticaleGridlijnKleur; }
            set { mVerticaleGridlijnKleur = value; }
        }

        internal DhBasisGrid.TitelView TitelView { get { return mTitelView; } }
        internal DhBasisGrid.TekstView TekstView { get { return mTekstView; } }
        internal SourceGrid3.Cells.Views.CheckBox VinkView { get { return mVinkView; } }
        internal DhBasisGrid.TriVinkView TriVinkView { get { return mTriVinkView; } }
        internal DhBasisGrid.KleurView KleurView { get { return mKleurView; } }
        internal DhBasisGrid.AfbeeldingView AfbeeldingView { get { return mAfbeeldingView; } }
        internal DhBasisGrid.DatumView DatumView { get { return mDatumView; } }

        internal GridSchema(DhBasisGrid BasisGrid, SourceGrid3.Grid HetGrid) {
            mGrid = HetGrid;

            mTitelView = new DhBasisGrid.TitelView();
            mTekstView = new DhBasisGrid.TekstView();
            mVinkView = new SourceGrid3.Cells.Views.CheckBox();
            mTriVinkView = new DhBasisGrid.TriVinkView();
            mKleurView = new DhBasisGrid.KleurView();
            mAfbeeldingView = new DhBasisGrid.AfbeeldingView();
            mDatumView = new DhBasisGrid.DatumView();

            // Must come after the views are created above, because Herstel reaches Ververs, which
            // writes to every view field and would fail on null.
            Herstel();

            mGrid.Selection.BorderMode = SourceGrid3.SelectionBorderMode.Everywhere;
        }

        /// <summary>
        /// Besluit de aanpassingen
        /// </summary>
        private void Ververs() {
            // The title view gets only the title colours and keeps its own border. The other six
            // views share one background, one foreground and one border.
            mTitelView.BackColor = TitelAchtergrondKleur;
            mTitelView.ForeColor = TitelVoorgrondKleur;

            mTekstView.BackColor = AchtergrondKleur;
            mVinkView.BackColor = AchtergrondKleur;
            mTriVinkView.BackColor = AchtergrondKleur;
            mKleurView.BackColor = AchtergrondKleur;
            mAfbeeldingView.BackColor = AchtergrondKleur;
            mDatumView.BackColor = AchtergrondKleur;

            mTekstView.ForeColor = VoorgrondKleur;
            mVinkView.ForeColor = VoorgrondKleur;
            mTriVinkView.ForeColor = VoorgrondKleur;
            mKleurView.ForeColor = VoorgrondKleur;
            mAfbeeldingView.ForeColor = VoorgrondKleur;
            mDatumView.ForeColor = VoorgrondKleur;

            // The two-argument form takes the right and bottom edges, as KloonView's use of
            // Border.Right and Border.Bottom shows. So the vertical gridline colour goes on each
            // cell's right edge and the horizontal one on its bottom edge.
            RectangleBorder MijnRamen = new RectangleBorder(new Border(VerticaleGridlijnKleur), new Border(HorizontaleGridlijnKleur));
            mTekstView.Border = MijnRamen;
            mVinkView.Border = MijnRamen;
            mTriVinkView.Border = MijnRamen;
            mKleurView.Border = MijnRamen;
            mAfbeeldingView.Border = MijnRamen;
            mDatumView.Border = MijnRamen;
        }

        /// <summary>
        /// Terug naar de standaardwaarden
        /// </summary>
        public void Herstel() {
            // Writes the fields directly rather than through the properties, so Ververs runs once
            // from PasToe instead of after each assignment.
            mTitelAchtergrondKleur = SystemColors.Control;
            mTitelVoorgrondKleur = SystemColors.ControlText;

            mAchtergrondKleur = SystemColors.Window;
            mVoorgrondKleur = SystemColors.WindowText;

            // An alpha of 32 out of 255 makes the selection a mostly transparent tint of the
            // system highlight colour.
            mSelectieKleur = Color.FromArgb(32, SystemColors.Highlight);
            mFocusKleur = SystemColors.Info;

            mHorizontaleGridlijnKleur = SystemColors.Control;
            mVerticaleGridlijnKleur = SystemColors.Control;

            PasToe();
        }

        /// <summary>
        /// Pas de eigenschappen toe naar het Grid en herteken het
        /// </summary>
        public void PasToe() {
            // De kleuren van het grid
            Ververs();

            mGrid.Selection.BackColor = SelectieKleur;
            mGrid.Selection.FocusBackColor = FocusKleur;

            // Passing true also invalidates child controls hosted in the grid, so they are
            // repainted with it.
            mGrid.Invalidate(true);
        }

        internal SourceGrid3.Cells.Views.IView KloonView(SourceGrid3.Cells.Views.IView Bron) {
            // Needs the view's type to have a public constructor whose single parameter accepts
            // the source view, or Activator throws. A result that is not an IView becomes null
            // through the as cast.
            SourceGrid3.Cells.Views.IView MijnView = Activator.CreateInstance(Bron.GetType(), new object[] { Bron }) as SourceGrid3.Cells.Views.IView;

            MijnView.BackColor = Bron.BackColor;
            MijnView.ForeColor = Bron.ForeColor;
            // The copy's border is rebuilt from the source's right and bottom edges only.
            MijnView.Border = new RectangleBorder(Bron.Border.Right, Bron.Border.Bottom);

            return MijnView;
        }

        internal void ZetNullTekst(string NullTekst) {
            // Only the text and date views get the text shown for null values, and no repaint
            // follows the change.
            mTekstView.NullTekst = NullTekst;
            mDatumView.NullTekst = NullTekst;
        }
    }
}
