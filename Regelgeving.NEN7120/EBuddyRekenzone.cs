/*
 * Stores one zone's settings as plain mutable state: eleven doubles, three lists of
 * EBuddyVerbruiker entries and four stored totals. It performs no calculation of its own. The
 * constructor and every member are internal, so code outside this assembly sees the public type
 * but can neither create it nor read its values.
 */
using System.Collections.Generic;


namespace Regelgeving.NEN7120
{
    public class EBuddyRekenzone
    {
        private double mT_int_set_H;
        private double mT_int_set_C;
        private double mt_hour_low;
        private double mt_day_low;
        private double mGordijnenPercOpen;
        private double mGordijnenReductie;
        private double mRamenOpen;
        private double mFractieOnverwarmd;
        private double mf_mod_sp;
        private double mDeurenPercOpen;
        private double mH_int_spec;
        private List<EBuddyVerbruiker> mWarmteProducenten;
        private List<EBuddyVerbruiker> mWaterVerbruikers;
        private List<EBuddyVerbruiker> mElektraVerbruikers;
        private double mVerbruikWater;
        private double mVerbruikElektra;
        private double mVerbruikGasKook;
        private double mVerbruikElektraKook;

        /// <summary>
        /// The list creations are the steps that matter here, since doubles already default to 0.
        /// Without them the list getters would return null and a caller adding an entry would throw
        /// a NullReferenceException.
        /// </summary>
        internal EBuddyRekenzone()
        {
            mT_int_set_H = 0;
            mT_int_set_C = 0;
            mt_hour_low = 0;
            mt_day_low = 0;
            mGordijnenPercOpen = 0;
            mGordijnenReductie = 0;
            mRamenOpen = 0;
            mFractieOnverwarmd = 0;
            mf_mod_sp = 0;
            mDeurenPercOpen = 0;
            mH_int_spec = 0;
            mWarmteProducenten = new List<EBuddyVerbruiker>();
            mWaterVerbruikers = new List<EBuddyVerbruiker>();
            mElektraVerbruikers = new List<EBuddyVerbruiker>();

            mVerbruikWater = 0;
            mVerbruikElektra = 0;
            mVerbruikGasKook = 0;
            mVerbruikElektraKook = 0;
        }

        /// <summary>
        /// Each property passes straight through to its backing field without a range check or
        /// conversion, so negative, NaN or infinite values are stored as given.
        /// </summary>
        internal double T_int_set_H { get => mT_int_set_H; set => mT_int_set_H = value; }
        internal double T_int_set_C { get => mT_int_set_C; set => mT_int_set_C = value; }
        internal double t_hour_low { get => mt_hour_low; set => mt_hour_low = value; }
        internal double t_day_low { get => mt_day_low; set => mt_day_low = value; }
        internal double GordijnenPercOpen { get => mGordijnenPercOpen; set => mGordijnenPercOpen = value; }
        internal double GordijnenReductie { get => mGordijnenReductie; set => mGordijnenReductie = value; }
        internal double RamenOpen { get => mRamenOpen; set => mRamenOpen = value; }
        internal double FractieOnverwarmd { get => mFractieOnverwarmd; set => mFractieOnverwarmd = value; }
        internal double f_mod_sp { get => mf_mod_sp; set => mf_mod_sp = value; }
        internal double DeurenPercOpen { get => mDeurenPercOpen; set => mDeurenPercOpen = value; }
        internal double H_int_spec { get => mH_int_spec; set => mH_int_spec = value; }
        /// <summary>
        /// The getters return the live list rather than a copy, so entries a caller adds change
        /// this zone. The setters replace the list outright and accept null, which undoes the
        /// non-null state the constructor set up.
        /// </summary>
        internal List<EBuddyVerbruiker> WarmteProducenten { get => mWarmteProducenten; set => mWarmteProducenten = value; }
        internal List<EBuddyVerbruiker> WaterVerbruikers { get => mWaterVerbruikers; set => mWaterVerbruikers = value; }
        internal List<EBuddyVerbruiker> ElektraVerbruikers { get => mElektraVerbruikers; set => mElektraVerbruikers = value; }
        /// <summary>
        /// These totals are stored on their own and are not derived from the lists above, so
        /// nothing here keeps them consistent with the listed entries.
        /// </summary>
        internal double VerbruikWater { get => mVerbruikWater; set => mVerbruikWater = value; }
        internal double VerbruikElektra { get => mVerbruikElektra; set => mVerbruikElektra = value; }
        internal double VerbruikGasKook { get => mVerbruikGasKook; set => mVerbruikGasKook = value; }
        internal double VerbruikElektraKook { get => mVerbruikElektraKook; set => mVerbruikElektraKook = value; }
    }
}
