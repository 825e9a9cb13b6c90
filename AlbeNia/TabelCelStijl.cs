/*
 * Describes how a table cell is laid out: its horizontal and vertical alignment, padding, borders
 * and background colour. The defaults are left and top alignment, an empty Padding and Randen, and
 * Color.Empty. The constructors chain: the three-argument one calls the two-argument one, which
 * calls the padding one, and each then sets its own alignment on top. AlignHorz and AlignVert
 * convert the alignments to C1 enums by a plain cast, so they depend on the member order of the
 * enums. Copy duplicates the padding and borders.
 */
using System.Drawing;
using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Opmaak van een tabelcel: uitlijning, padding (inspringing), randen en achtergrondkleur.
    /// </summary>
    public class TabelCelStijl
    {
        private CelStijlUitlijningHorizontaalEnum mUitlijningHorizontaal = CelStijlUitlijningHorizontaalEnum.Links;
        private CelStijlUitlijningVerticaalEnum mUitlijningVerticaal = CelStijlUitlijningVerticaalEnum.Boven;
        private Padding mPadding = new Padding();
        private Randen mRanden = new Randen();
        /// <summary>
        /// Color.Empty stands for no background colour chosen.
        /// </summary>
        private Color mAchtergrondKleur = Color.Empty;

        public TabelCelStijl()
        {
        }

        public TabelCelStijl(CelStijlUitlijningHorizontaalEnum uitlijningHorizontaal)
        {
            mUitlijningHorizontaal = uitlijningHorizontaal;
        }

        /// <summary>
        /// Links uitgelijnd met de opgegeven padding, bijvoorbeeld de inspringing van een kop.
        /// </summary>
        public TabelCelStijl(Eenheid padding)
        {
            // Only the padding is set here; the alignments keep their field defaults Links and
            // Boven.
            mPadding = new Padding(padding);
        }

        /// <summary>
        /// The order follows from the chaining: this(padding) runs first and builds the padding,
        /// and only then is the horizontal alignment overwritten.
        /// </summary>
        public TabelCelStijl(CelStijlUitlijningHorizontaalEnum uitlijningHorizontaal, Eenheid padding) : this(padding)
        {
            mUitlijningHorizontaal = uitlijningHorizontaal;
        }

        public TabelCelStijl(CelStijlUitlijningHorizontaalEnum uitlijningHorizontaal, CelStijlUitlijningVerticaalEnum uitlijningVerticaal, Eenheid padding) : this(uitlijningHorizontaal, padding)
        {
            mUitlijningVerticaal = uitlijningVerticaal;
        }

        private TabelCelStijl(TabelCelStijl bron)
        {
            mUitlijningHorizontaal = bron.mUitlijningHorizontaal;
            mUitlijningVerticaal = bron.mUitlijningVerticaal;
            // Padding and Randen can be set to null through their setters, so the copy keeps null
            // instead of calling Copy on it.
            mPadding = bron.mPadding == null ? null : bron.mPadding.Copy();
            mRanden = bron.mRanden == null ? null : bron.mRanden.Copy();
            mAchtergrondKleur = bron.mAchtergrondKleur;
        }

        public CelStijlUitlijningHorizontaalEnum UitlijningHorizontaal
        {
            get { return mUitlijningHorizontaal; }
            set { mUitlijningHorizontaal = value; }
        }

        public CelStijlUitlijningVerticaalEnum UitlijningVerticaal
        {
            get { return mUitlijningVerticaal; }
            set { mUitlijningVerticaal = value; }
        }

        public Padding Padding
        {
            get { return mPadding; }
            set { mPadding = value; }
        }

        public Randen Randen
        {
            get { return mRanden; }
            set { mRanden = value; }
        }

        public Color AchtergrondKleur
        {
            get { return mAchtergrondKleur; }
            set { mAchtergrondKleur = value; }
        }

        /// <summary>
        /// De horizontale uitlijning zoals C1 die kent.
        /// </summary>
        internal AlignHorzEnum AlignHorz
        {
            // The cast maps by number. Links 0, Midden 1 and Rechts 2 become the C1 AlignHorzEnum
            // member at the same position. The alias midden is also 1, so it gives the same result
            // as Midden.
            get { return (AlignHorzEnum)mUitlijningHorizontaal; }
        }

        /// <summary>
        /// De verticale uitlijning zoals C1 die kent.
        /// </summary>
        internal AlignVertEnum AlignVert
        {
            // The aliases share numbers: Bovenkant 0, Middle, OpHetMidden and midden 1, and
            // Onderkant 2. Each therefore casts to the same C1 value as Boven, Midden or Onder.
            get { return (AlignVertEnum)mUitlijningVerticaal; }
        }

        public TabelCelStijl Copy()
        {
            return new TabelCelStijl(this);
        }
    }
}
