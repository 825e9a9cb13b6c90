/*
 * Holds the mitre data for one model placement: the flat cutting planes at its start and end,
 * flags for drawing the cut lines, and lists of shapes for each end. NaarDhGeSnede converts a list
 * of these into VerstekInfo objects keyed by placement.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using System.Collections.Generic;

namespace TelroRix
{
    public class DhKozijnVerstekInfo
    {
        private DhGeModelPlaatsing mModelPlaatsing;

        private DhGeBasisVlakPlat mSnijVlakBegin;

        private DhGeBasisVlakPlat mSnijVlakEind;

        /// <summary>
        /// These lists start empty and are returned by reference, so callers fill them through
        /// VormBegin and VormEind.
        /// </summary>
        private List<DhGeGeometrie> mVormBegin = new List<DhGeGeometrie>();

        private List<DhGeGeometrie> mVormEind = new List<DhGeGeometrie>();

        private bool mSnijLijnBegin;

        private bool mSnijLijnEind;

        public DhKozijnVerstekInfo(DhGeModelPlaatsing modelPlaatsing, DhGeBasisVlakPlat snijVlakBegin, DhGeBasisVlakPlat snijVlakEind)
        {
            this.mModelPlaatsing = modelPlaatsing;
            this.mSnijVlakBegin = snijVlakBegin;
            this.mSnijVlakEind = snijVlakEind;
        }

        /// <summary>
        /// Also sets the flags that control whether a cut line is drawn at the start and at the
        /// end.
        /// </summary>
        public DhKozijnVerstekInfo(DhGeModelPlaatsing modelPlaatsing, DhGeBasisVlakPlat snijVlakBegin, DhGeBasisVlakPlat snijVlakEind, bool snijLijnBegin, bool snijLijnEind)
        {
            this.mModelPlaatsing = modelPlaatsing;
            this.mSnijVlakBegin = snijVlakBegin;
            this.mSnijVlakEind = snijVlakEind;
            this.mSnijLijnBegin = snijLijnBegin;
            this.mSnijLijnEind = snijLijnEind;
        }

        /// <summary>
        /// With no cutting planes given, both planes are null and both cut-line flags keep their
        /// default value of false.
        /// </summary>
        public DhKozijnVerstekInfo(DhGeModelPlaatsing modelPlaatsing)
        {
            this.mModelPlaatsing = modelPlaatsing;
            this.mSnijVlakBegin = null;
            this.mSnijVlakEind = null;
        }

        public DhGeModelPlaatsing ModelPlaatsing
        {
            get { return mModelPlaatsing; }
        }

        public bool SnijLijnBegin
        {
            get { return mSnijLijnBegin; }
        }

        public bool SnijLijnEind
        {
            get { return mSnijLijnEind; }
        }

        public DhGeBasisVlakPlat SnijVlakBegin
        {
            get { return mSnijVlakBegin; }
        }

        public DhGeBasisVlakPlat SnijVlakEind
        {
            get { return mSnijVlakEind; }
        }

        public List<DhGeGeometrie> VormBegin
        {
            get { return mVormBegin; }
        }

        public List<DhGeGeometrie> VormEind
        {
            get { return mVormEind; }
        }

        /// <summary>
        /// Placements that are null are skipped, and for a placement that occurs more than once
        /// only the first entry counts. For example, two entries with the same placement but
        /// different planes yield one dictionary entry holding the first entry's planes and flags.
        /// An empty input list gives an empty dictionary.
        /// </summary>
        public static Dictionary<DhGeModelPlaatsing, VerstekInfo> NaarDhGeSnede(List<DhKozijnVerstekInfo> verstekInfo)
        {
            Dictionary<DhGeModelPlaatsing, VerstekInfo> dict = new Dictionary<DhGeModelPlaatsing, VerstekInfo>();

            foreach (DhKozijnVerstekInfo vrstk in verstekInfo)
            {
                if (vrstk.ModelPlaatsing != null && !dict.ContainsKey(vrstk.ModelPlaatsing))
                {
                    dict.Add(vrstk.ModelPlaatsing, new VerstekInfo(vrstk.SnijVlakBegin, vrstk.SnijVlakEind, vrstk.SnijLijnBegin, vrstk.SnijLijnEind));
                }
            }

            return dict;
        }
    }
}
