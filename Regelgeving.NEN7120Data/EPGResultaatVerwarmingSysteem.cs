/*
 * Holds the result data of one heating system as a mutable record: scalar settings, two energy
 * figures, four pump flags, a system type and four lists of EPGResultaatVerwarming* sub-results.
 * Each private field has a plain get/set property that stores and returns the value with no checks
 * or derived values. The constructor gives every field a start value, so a new object has empty
 * lists rather than null and its enum fields at Onbekend. Getters return the stored list
 * instances, so callers fill the Opwekkers, Distributiesystemen, Afgiftesystemen and
 * HulpenergieOpwekkers lists in place through them.
 */
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatVerwarmingSysteem
    {
        /// <summary>
        /// Starts at -1, which is no valid zero-based list position, until a caller assigns an
        /// index.
        /// </summary>
        private int mIndex;
        private string mNaam;
        /// <summary>
        /// Starts true; it is the only bool field in this class that doesn't start false.
        /// </summary>
        private bool mIndividueel;
        private string mTemperatuur;
        /// <summary>
        /// Starts at 1, not 0, so a system that never sets it keeps its full value wherever this
        /// fraction is used as a multiplier.
        /// </summary>
        private double mEnergiefractie;
        private TransportEnum mTransport;
        /// <summary>
        /// Both energy figures start at 0 and are only stored; nothing in this class sums them from
        /// the lists.
        /// </summary>
        private double mQ_dis_nren_an;
        private double mQ_ren_an;
        /// <summary>
        /// Each of the four lists is created empty in the constructor; the setters can later
        /// replace one with another list or with null.
        /// </summary>
        private List<EPGResultaatVerwarmingOpwekker> mOpwekkers;
        private List<EPGResultaatVerwarmingDistributie> mDistributiesystemen;
        private List<EPGResultaatVerwarmingAfgifte> mAfgiftesystemen;
        private List<EPGResultaatVerwarmingHulpenergie> mHulpenergieOpwekkers;
        /// <summary>
        /// The four pump flags are independent: a PompRegeling flag can be true while the pump flag
        /// it goes with is false.
        /// </summary>
        private bool mHoofdCirculatiePomp;
        private bool mPompRegelingHoofdPomp;
        private bool mAanvullendeCirculatiePomp;
        private bool mPompRegelingAanvullendePomp;
        private VerwarmingssysteemEnum mSysteemType;

        public EPGResultaatVerwarmingSysteem()
        {
            {
                this.mIndex = -1;
                this.mNaam = string.Empty;
                this.mIndividueel = true;
                this.mTemperatuur = string.Empty;
                this.mEnergiefractie = 1;
                // Set to Onbekend explicitly, because the type's default value would be quatano,
                // the TransportEnum member with value 0.
                this.mTransport = TransportEnum.Onbekend;
                this.mQ_dis_nren_an = 0;
                this.mQ_ren_an = 0;
                this.mOpwekkers = new List<EPGResultaatVerwarmingOpwekker>();
                this.mDistributiesystemen = new List<EPGResultaatVerwarmingDistributie>();
                this.mAfgiftesystemen = new List<EPGResultaatVerwarmingAfgifte>();
                this.mHulpenergieOpwekkers = new List<EPGResultaatVerwarmingHulpenergie>();
                this.mHoofdCirculatiePomp = false;
                this.mPompRegelingHoofdPomp = false;
                this.mAanvullendeCirculatiePomp = false;
                this.mPompRegelingAanvullendePomp = false;
                this.mSysteemType = VerwarmingssysteemEnum.Onbekend;
            }
        }

        public int Index
        {
            get
            {
                return this.mIndex;
            }
            set
            {
                this.mIndex = value;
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

        public bool Individueel
        {
            get
            {
                return this.mIndividueel;
            }
            set
            {
                this.mIndividueel = value;
            }
        }

        public string Temperatuur
        {
            get
            {
                return this.mTemperatuur;
            }
            set
            {
                this.mTemperatuur = value;
            }
        }

        public double Energiefractie
        {
            get
            {
                return this.mEnergiefractie;
            }
            set
            {
                this.mEnergiefractie = value;
            }
        }

        public TransportEnum Transport
        {
            get
            {
                return this.mTransport;
            }
            set
            {
                this.mTransport = value;
            }
        }

        public double Q_dis_nren_an
        {
            get
            {
                return this.mQ_dis_nren_an;
            }
            set
            {
                this.mQ_dis_nren_an = value;
            }
        }

        public double Q_ren_an
        {
            get
            {
                return this.mQ_ren_an;
            }
            set
            {
                this.mQ_ren_an = value;
            }
        }

        /// <summary>
        /// Returns the stored list, not a copy, so additions through it change this object; after a
        /// null assignment, a call such as Opwekkers.Add throws NullReferenceException.
        /// </summary>
        public List<EPGResultaatVerwarmingOpwekker> Opwekkers
        {
            get
            {
                return this.mOpwekkers;
            }
            set
            {
                this.mOpwekkers = value;
            }
        }

        public List<EPGResultaatVerwarmingDistributie> Distributiesystemen
        {
            get
            {
                return this.mDistributiesystemen;
            }
            set
            {
                this.mDistributiesystemen = value;
            }
        }

        public List<EPGResultaatVerwarmingAfgifte> Afgiftesystemen
        {
            get
            {
                return this.mAfgiftesystemen;
            }
            set
            {
                this.mAfgiftesystemen = value;
            }
        }

        public List<EPGResultaatVerwarmingHulpenergie> HulpenergieOpwekkers
        {
            get
            {
                return this.mHulpenergieOpwekkers;
            }
            set
            {
                this.mHulpenergieOpwekkers = value;
            }
        }

        /// <summary>
        /// Setting this flag leaves PompRegelingHoofdPomp unchanged; the class keeps no link
        /// between the two.
        /// </summary>
        public bool HoofdCirculatiePomp
        {
            get
            {
                return this.mHoofdCirculatiePomp;
            }
            set
            {
                this.mHoofdCirculatiePomp = value;
            }
        }

        public bool PompRegelingHoofdPomp
        {
            get
            {
                return this.mPompRegelingHoofdPomp;
            }
            set
            {
                this.mPompRegelingHoofdPomp = value;
            }
        }

        public bool AanvullendeCirculatiePomp
        {
            get
            {
                return this.mAanvullendeCirculatiePomp;
            }
            set
            {
                this.mAanvullendeCirculatiePomp = value;
            }
        }

        public bool PompRegelingAanvullendePomp
        {
            get
            {
                return this.mPompRegelingAanvullendePomp;
            }
            set
            {
                this.mPompRegelingAanvullendePomp = value;
            }
        }

        /// <summary>
        /// Stored as given; it isn't checked against Transport, Temperatuur or the contents of the
        /// lists.
        /// </summary>
        public VerwarmingssysteemEnum SysteemType
        {
            get
            {
                return this.mSysteemType;
            }
            set
            {
                this.mSysteemType = value;
            }
        }
    }
}
