/*
 * Holds the values that describe one floor as a mutable record: a name, middle and edge A/U pairs,
 * Rc, Rsi and Rse, a perimeter list, a Begrenzing type, height and d_ values, a ground-wall pair,
 * nine Kruipruimte_ values, insulation fields and a room id. Each private field has a plain
 * get/set property with no checks, so negative, NaN or mutually inconsistent values pass through
 * unchanged. The constructor sets every number to 0, the enums to Onbekend, the bools to false and
 * RuimteId to Guid.Empty, so a value left at its start can't be told apart from one set to 0.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    public class EPGVloer
    {
        private string mNaam;
        /// <summary>
        /// mAmidden with mUmidden and mArand with mUrand are two independent pairs; setting one
        /// member never updates its partner or mUvl_gr.
        /// </summary>
        private double mAmidden;
        private double mUmidden;
        private double mArand;
        private double mUrand;
        private double mUvl_gr;
        /// <summary>
        /// Rc, Rsi and Rse are stored separately and all start at 0; nothing in this class combines
        /// them.
        /// </summary>
        private double mRc;
        private double mRsi;
        private double mRse;
        /// <summary>
        /// The only collection field; it starts empty and becomes null only if a caller passes null
        /// to the setter.
        /// </summary>
        private List<EPGPerimeter> mPerimeters;
        private double mEpsilon;
        /// <summary>
        /// Stored alone; the class neither clears nor requires the Kruipruimte_ or WandGrond values
        /// for any Begrenzing value.
        /// </summary>
        private BegrenzingTypeEnum mBegrenzing;
        private double mH_g;
        private double md_bw;
        /// <summary>
        /// d_f_eq, d_bf_eq and d_bw_eq sit beside d_bw as plain fields; none is computed from
        /// another.
        /// </summary>
        private double md_f_eq;
        private double md_bf_eq;
        private double md_bw_eq;
        private double mH_pi;
        private double mH_pe;
        /// <summary>
        /// Independent of H_g, H_pi and H_pe; the class keeps no relation between its height
        /// values.
        /// </summary>
        private double mHoogteTovMaaiveld;
        /// <summary>
        /// A_WandGrond pairs with U_WandGrond, while the Kruipruimte_ ground-wall pair below uses
        /// Rc instead of U; the two pairs are separate fields with no link.
        /// </summary>
        private double mA_WandGrond;
        private double mU_WandGrond;
        /// <summary>
        /// Nine Kruipruimte_ values, all 0 at start; Kruipruimte_d_bw and Kruipruimte_d_bw_eq are
        /// separate from d_bw and d_bw_eq above.
        /// </summary>
        private double mKruipruimte_A_Vloer;
        private double mKruipruimte_Rc_Vloer;
        private double mKruipruimte_z_Vloer;
        private double mKruipruimte_A_WandGrond;
        private double mKruipruimte_Rc_WandGrond;
        private double mKruipruimte_A_WandLucht;
        private double mKruipruimte_Rc_WandLucht;
        private double mKruipruimte_d_bw;
        private double mKruipruimte_d_bw_eq;
        /// <summary>
        /// Starts at 0 here, whereas EPGSerre.FractieTransparant starts at 1.
        /// </summary>
        private double mFractieTransparant;
        /// <summary>
        /// IsolatieAanwezig and IsolatieDikte are independent, so a floor can hold Nee together
        /// with a non-zero thickness.
        /// </summary>
        private IsolatieAanwezigEnum mIsolatieAanwezig;
        private double mIsolatieDikte;
        /// <summary>
        /// Luchtspouw and Thermokussen are independent flags, both false at start.
        /// </summary>
        private bool mLuchtspouw;
        private bool mThermokussen;
        /// <summary>
        /// A struct, so it can't be null; Guid.Empty is its start value and only unset state.
        /// </summary>
        private Guid mRuimteId;

        /// <summary>
        /// Naam starts as "", the same value as the string.Empty the other classes use; the inner
        /// brace block only groups the assignments.
        /// </summary>
        public EPGVloer()
        {
            {
                this.mNaam = "";
                this.mAmidden = 0;
                this.mUmidden = 0;
                this.mArand = 0;
                this.mUrand = 0;
                this.mUvl_gr = 0;
                this.mRc = 0;
                this.mRsi = 0;
                this.mRse = 0;
                // Created here so Perimeters.Add works on a new floor without a null check.
                this.mPerimeters = new List<EPGPerimeter>();
                this.mEpsilon = 0;
                // Set to Onbekend explicitly, because left alone the field would hold the enum's
                // value 0.
                this.mBegrenzing = BegrenzingTypeEnum.Onbekend;
                this.mH_g = 0;
                this.md_bw = 0;
                this.md_f_eq = 0;
                this.md_bf_eq = 0;
                this.md_bw_eq = 0;
                this.mH_pi = 0;
                this.mH_pe = 0;
                this.mHoogteTovMaaiveld = 0;
                this.mA_WandGrond = 0;
                this.mU_WandGrond = 0;
                this.mKruipruimte_A_Vloer = 0;
                this.mKruipruimte_Rc_Vloer = 0;
                this.mKruipruimte_z_Vloer = 0;
                this.mKruipruimte_A_WandGrond = 0;
                this.mKruipruimte_Rc_WandGrond = 0;
                this.mKruipruimte_A_WandLucht = 0;
                this.mKruipruimte_Rc_WandLucht = 0;
                this.mKruipruimte_d_bw = 0;
                this.mKruipruimte_d_bw_eq = 0;
                this.mFractieTransparant = 0;
                // Onbekend here rather than the type default, Nee (0).
                this.mIsolatieAanwezig = IsolatieAanwezigEnum.Onbekend;
                this.mIsolatieDikte = 0;
                this.mLuchtspouw = false;
                this.mThermokussen = false;
                this.mRuimteId = Guid.Empty;
            }
        }

        public string Naam
        {
            get
            {
                return this.mNaam;
            }
            set
            {
                this.mNaam = value;
            }
        }

        public double Amidden
        {
            get
            {
                return this.mAmidden;
            }
            set
            {
                this.mAmidden = value;
            }
        }

        public double Umidden
        {
            get
            {
                return this.mUmidden;
            }
            set
            {
                this.mUmidden = value;
            }
        }

        public double Arand
        {
            get
            {
                return this.mArand;
            }
            set
            {
                this.mArand = value;
            }
        }

        public double Urand
        {
            get
            {
                return this.mUrand;
            }
            set
            {
                this.mUrand = value;
            }
        }

        public double Uvl_gr
        {
            get
            {
                return this.mUvl_gr;
            }
            set
            {
                this.mUvl_gr = value;
            }
        }

        public double Rc
        {
            get
            {
                return this.mRc;
            }
            set
            {
                this.mRc = value;
            }
        }

        public double Rsi
        {
            get
            {
                return this.mRsi;
            }
            set
            {
                this.mRsi = value;
            }
        }

        public double Rse
        {
            get
            {
                return this.mRse;
            }
            set
            {
                this.mRse = value;
            }
        }

        /// <summary>
        /// Returns the stored list, not a copy, so every holder of this floor, such as an
        /// EPGSerre.Vloeren list, sees changes made through it.
        /// </summary>
        public List<EPGPerimeter> Perimeters
        {
            get
            {
                return this.mPerimeters;
            }
            // Stores the given list as is; after a null value, calls made through the getter such
            // as Perimeters.Add throw NullReferenceException.
            set
            {
                this.mPerimeters = value;
            }
        }

        public double Epsilon
        {
            get
            {
                return this.mEpsilon;
            }
            set
            {
                this.mEpsilon = value;
            }
        }

        /// <summary>
        /// Any value, including an int cast to an undeclared member, is stored unchanged.
        /// </summary>
        public BegrenzingTypeEnum Begrenzing
        {
            get
            {
                return this.mBegrenzing;
            }
            set
            {
                this.mBegrenzing = value;
            }
        }

        public double H_g
        {
            get
            {
                return this.mH_g;
            }
            set
            {
                this.mH_g = value;
            }
        }

        public double d_bw
        {
            get
            {
                return this.md_bw;
            }
            set
            {
                this.md_bw = value;
            }
        }

        public double d_f_eq
        {
            get
            {
                return this.md_f_eq;
            }
            set
            {
                this.md_f_eq = value;
            }
        }

        public double d_bf_eq
        {
            get
            {
                return this.md_bf_eq;
            }
            set
            {
                this.md_bf_eq = value;
            }
        }

        public double d_bw_eq
        {
            get
            {
                return this.md_bw_eq;
            }
            set
            {
                this.md_bw_eq = value;
            }
        }

        public double H_pi
        {
            get
            {
                return this.mH_pi;
            }
            set
            {
                this.mH_pi = value;
            }
        }

        public double H_pe
        {
            get
            {
                return this.mH_pe;
            }
            set
            {
                this.mH_pe = value;
            }
        }

        public double HoogteTovMaaiveld
        {
            get
            {
                return this.mHoogteTovMaaiveld;
            }
            set
            {
                this.mHoogteTovMaaiveld = value;
            }
        }

        public double A_WandGrond
        {
            get
            {
                return this.mA_WandGrond;
            }
            set
            {
                this.mA_WandGrond = value;
            }
        }

        public double U_WandGrond
        {
            get
            {
                return this.mU_WandGrond;
            }
            set
            {
                this.mU_WandGrond = value;
            }
        }

        /// <summary>
        /// Not checked against Amidden, Arand or any other area in this class.
        /// </summary>
        public double Kruipruimte_A_Vloer
        {
            get
            {
                return this.mKruipruimte_A_Vloer;
            }
            set
            {
                this.mKruipruimte_A_Vloer = value;
            }
        }

        public double Kruipruimte_Rc_Vloer
        {
            get
            {
                return this.mKruipruimte_Rc_Vloer;
            }
            set
            {
                this.mKruipruimte_Rc_Vloer = value;
            }
        }

        public double Kruipruimte_z_Vloer
        {
            get
            {
                return this.mKruipruimte_z_Vloer;
            }
            set
            {
                this.mKruipruimte_z_Vloer = value;
            }
        }

        public double Kruipruimte_A_WandGrond
        {
            get
            {
                return this.mKruipruimte_A_WandGrond;
            }
            set
            {
                this.mKruipruimte_A_WandGrond = value;
            }
        }

        public double Kruipruimte_Rc_WandGrond
        {
            get
            {
                return this.mKruipruimte_Rc_WandGrond;
            }
            set
            {
                this.mKruipruimte_Rc_WandGrond = value;
            }
        }

        public double Kruipruimte_A_WandLucht
        {
            get
            {
                return this.mKruipruimte_A_WandLucht;
            }
            set
            {
                this.mKruipruimte_A_WandLucht = value;
            }
        }

        public double Kruipruimte_Rc_WandLucht
        {
            get
            {
                return this.mKruipruimte_Rc_WandLucht;
            }
            set
            {
                this.mKruipruimte_Rc_WandLucht = value;
            }
        }

        public double Kruipruimte_d_bw
        {
            get
            {
                return this.mKruipruimte_d_bw;
            }
            set
            {
                this.mKruipruimte_d_bw = value;
            }
        }

        public double Kruipruimte_d_bw_eq
        {
            get
            {
                return this.mKruipruimte_d_bw_eq;
            }
            set
            {
                this.mKruipruimte_d_bw_eq = value;
            }
        }

        /// <summary>
        /// No range check: any double, including values below 0 or above 1, is kept.
        /// </summary>
        public double FractieTransparant
        {
            get
            {
                return this.mFractieTransparant;
            }
            set
            {
                this.mFractieTransparant = value;
            }
        }

        public IsolatieAanwezigEnum IsolatieAanwezig
        {
            get
            {
                return this.mIsolatieAanwezig;
            }
            set
            {
                this.mIsolatieAanwezig = value;
            }
        }

        /// <summary>
        /// Setting a thickness leaves IsolatieAanwezig as it was.
        /// </summary>
        public double IsolatieDikte
        {
            get
            {
                return this.mIsolatieDikte;
            }
            set
            {
                this.mIsolatieDikte = value;
            }
        }

        public bool Luchtspouw
        {
            get
            {
                return this.mLuchtspouw;
            }
            set
            {
                this.mLuchtspouw = value;
            }
        }

        public bool Thermokussen
        {
            get
            {
                return this.mThermokussen;
            }
            set
            {
                this.mThermokussen = value;
            }
        }

        public Guid RuimteId
        {
            get
            {
                return this.mRuimteId;
            }
            set
            {
                this.mRuimteId = value;
            }
        }
    }
}
