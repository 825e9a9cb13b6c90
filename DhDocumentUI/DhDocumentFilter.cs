/*
 * Holds seven independent on/off flags, one per document kind, that say which kinds the filter
 * admits. The flags start all false, or all equal to a given value, and can be read or set one by
 * one through the properties. ZetNaarOnderwerp instead derives every flag from whether lookups
 * through LorsaLin.DhRegistratie.GeefOnderwerp succeed. IsEnkelvoudig reports whether exactly one
 * flag is set.
 */
namespace DhDocumentUI {
    public class DhDocumentFilter {
        private bool mModelMag;
        private bool mGeometrieMag;
        private bool mReceptMag;
        private bool mBestekMag;
        private bool mAfbeeldstijlMag;
        private bool mGeometrieVoorportaalMag;
        private bool mGebouwModelMag;
        public DhDocumentFilter() {
            mModelMag = false;
            mGeometrieMag = false;
            mReceptMag = false;
            mBestekMag = false;
            mAfbeeldstijlMag = false;
            mGeometrieVoorportaalMag = false;
            mGebouwModelMag = false;
        }
        /// <summary>
        /// Sets every flag to Mag, so new DhDocumentFilter(true) admits all seven kinds, and
        /// passing false gives the same state as the parameterless constructor.
        /// </summary>
        public DhDocumentFilter(bool Mag) {
            mModelMag = Mag;
            mGeometrieMag = Mag;
            mReceptMag = Mag;
            mBestekMag = Mag;
            mAfbeeldstijlMag = Mag;
            mGeometrieVoorportaalMag = Mag;
            mGebouwModelMag = Mag;
        }
        public bool ModelMag {
            get { return mModelMag; }
            set { mModelMag = value; }
        }
        public bool GeometrieMag {
            get { return mGeometrieMag; }
            set { mGeometrieMag = value; }
        }
        public bool ReceptMag {
            get { return mReceptMag; }
            set { mReceptMag = value; }
        }
        public bool BestekMag {
            get { return mBestekMag; }
            set { mBestekMag = value; }
        }
        public bool AfbeeldstijlMag {
            get { return mAfbeeldstijlMag; }
            set { mAfbeeldstijlMag = value; }
        }
        public bool GeometrieVoorportaalMag {
            get { return mGeometrieVoorportaalMag; }
            set { mGeometrieVoorportaalMag = value; }
        }
        public bool GebouwModelMag {
            get { return mGebouwModelMag; }
            set { mGebouwModelMag = value; }
        }
        // property
        public bool IsEnkelvoudig {
            // Counts the set flags and returns true only when the count is exactly 1, so all-false
            // (count 0) and Model plus Geometrie (count 2) both give false.
            get {
                int aantal = 0;
                if (mModelMag) aantal++;
                if (mGeometrieMag) aantal++;
                if (mReceptMag) aantal++;
                if (mBestekMag) aantal++;
                if (mAfbeeldstijlMag) aantal++;
                if (mGeometrieVoorportaalMag) aantal++;
                if (mGebouwModelMag) aantal++;
                return aantal == 1;
            }
        }
        // zet filter in overeenstemming met geladen onderwerpen
        public void ZetNaarOnderwerp() {
            // Each flag becomes true only if the lookup for its name returns non-null. Every flag
            // is overwritten here, so any value set earlier through the properties is lost.
            LorsaLin.IDhOnderwerp onderwerp = LorsaLin.DhRegistratie.GeefOnderwerp("DhObjectUI.DhObjectOnderwerp");
            mModelMag = onderwerp != null;
            onderwerp = LorsaLin.DhRegistratie.GeefOnderwerp("DhGeometrieUI.DhGeOnderwerp");
            mGeometrieMag = onderwerp != null;
            onderwerp = LorsaLin.DhRegistratie.GeefOnderwerp("FenteNiaUI.FenteNiaOnderwerp");
            mReceptMag = onderwerp != null;
            onderwerp = LorsaLin.DhRegistratie.GeefOnderwerp("BelroRiaUI.BelroRiaOnderwerp");
            mBestekMag = onderwerp != null;
            onderwerp = LorsaLin.DhRegistratie.GeefOnderwerp("DhAfbeeldstijlUI.DhAfbeeldstijlOnderwerp");
            mAfbeeldstijlMag = onderwerp != null;
            // Uses both flags assigned above, so this line must stay after the Model and Geometrie
            // lookups; if Geometrie is found but Model is not, the result is false.
            mGeometrieVoorportaalMag = mGeometrieMag && mModelMag;
            onderwerp = LorsaLin.DhRegistratie.GeefOnderwerp("DhGebouwModelUI.DhGebouwModelOnderwerp");
            mGebouwModelMag = onderwerp != null;
        }
    }
}
