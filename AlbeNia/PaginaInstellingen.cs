using System.Drawing.Printing;
using C1.C1Preview;
using System.Runtime.Serialization;

namespace AlbeNia
{
    /// <summary>
    /// Een verzameling van documenteninstellingen ten aanzien van de gewenste paginaindeling.
    /// </summary>
    [DataContract]
    public class PaginaInstellingen
    {
        /// <summary>
        /// Margins start at 0 until set.
        /// </summary>
        private double mMargeLinks = 0;
        private double mMargeRechts = 0;
        private double mMargeBoven = 0;
        private double mMargeOnder = 0;
        private bool mLiggend = default(bool);
        private PaperKind mPapierFormaat = PaperKind.A4;
        /// <summary>
        /// Only set to true through Default.
        /// </summary>
        private bool mIsDefault=default(bool);
        /// <summary>
        /// Specificeert de standaardinstellingen voor een A4-pagina.
        /// </summary>
        /// <param name="margeLinks">Linkermarge in mm</param>
        /// <param name="margeRechts">Rechtermarge in mm</param>
        /// <param name="margeBoven">Marge boven in mm</param>
        /// <param name="margeOnder">Marge onder in mm</param>
        public PaginaInstellingen(double margeLinks, double margeRechts, double margeBoven, double margeOnder)
        {
            mMargeBoven=margeBoven;
            mMargeLinks=margeLinks;
            mMargeOnder=margeOnder;
            mMargeRechts=margeRechts;
        }

        /// <summary>
        /// Copies every field, including IsDefault, so a copy of Default still reports IsDefault.
        /// </summary>
        private PaginaInstellingen(PaginaInstellingen bron)
        {
            mIsDefault = bron.mIsDefault;
            mLiggend = bron.mLiggend;
            mMargeBoven = bron.mMargeBoven;
            mMargeLinks = bron.mMargeLinks;
            mMargeOnder = bron.mMargeOnder;
            mMargeRechts = bron.mMargeRechts;
            mPapierFormaat = bron.mPapierFormaat;
        }

        /// <summary>
        /// Een lege instance waarbij margins nog niet zijn opgegeven en staande papierrichting.
        /// </summary>
        public static PaginaInstellingen Default
        {
            // Returns a new instance on every call, so changing the result never affects later
            // calls.
            get
            {
                return new PaginaInstellingen(0, 0, 0, 0) { mIsDefault = true };
            }
        }

        /// <summary>
        /// De linker marge in millimeters.
        /// </summary>
        public double MargeLinks
        {
            get
            {
                return mMargeLinks;
            }
            set
            {
                mMargeLinks = value;
            }
        }
        /// <summary>
        /// De rechter marge in millimeters.
        /// </summary>
        public double MargeRechts
        {
            get
            {
                return mMargeRechts;
            }
            set
            {
                mMargeRechts = value;
            }
        }
        /// <summary>
        /// De bovenmarge in millimeters.
        /// </summary>
        public double MargeBoven
        {
            get
            {
                return mMargeBoven;
            }
            set
            {
                mMargeBoven = value;
            }
        }
        /// <summary>
        /// De ondermarge in millimeters.
        /// </summary>
        public double MargeOnder
        {
            get
            {
                return mMargeOnder;
            }
            set
            {
                mMargeOnder = value;
            }
        }
        /// <summary>
        /// Bepaalt of de pagina liggend (true) of staand (false) is.
        /// </summary>
        public bool Liggend
        {
            get
            {
                return mLiggend;
            }
            set
            {
                mLiggend = value;
            }
        }
        /// <summary>
        /// Het papierinstellingen waarop de pagina wordt geprint.
        /// </summary>
        public PaperKind PapierFormaat
        {
            get
            {
                return mPapierFormaat;
            }
            set
            {
                mPapierFormaat = value;
            }
        }

        /// <summary>
        /// Geeft aan of de paginainstellingen standaard zijn gezet. True indien dit het geval is. 
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return mIsDefault;
            }
        }

        internal Unit Breedte
        {
            get
            {
                // Usable width: the paper width minus the left and right margins, both taken in
                // millimetres.
                Unit breedte = this.ConvertToPageSettings().Width;
                return new Unit(breedte.ConvertUnit(UnitTypeEnum.Mm).Value - this.MargeLinks - this.MargeRechts, UnitTypeEnum.Mm);
            }
        }

        internal Unit Hoogte
        {
            get
            {
                // Usable height: the paper height minus the top and bottom margins.
                Unit hoogte = this.ConvertToPageSettings().Height;
                return new Unit(hoogte.ConvertUnit(UnitTypeEnum.Mm).Value - this.MargeBoven - this.MargeOnder, UnitTypeEnum.Mm);
            }
        }

        /// <summary>
        /// Maakt een kopie van de instantie
        /// </summary>
        /// <returns>Geeft een nieuwe kopie van de instantie terug</returns>
        public PaginaInstellingen Copy()
        {
            return new PaginaInstellingen(this);
        }

        /// <summary>
        /// Converteert parentobject naar bruikbare instelling.
        /// </summary>
        internal C1PageSettings ConvertToPageSettings()
        {
            // All four margins are passed to C1 as millimetres.
            C1PageSettings ps = new C1PageSettings()
            {
                BottomMargin = new Unit(MargeOnder, UnitTypeEnum.Mm),
                LeftMargin = new Unit(MargeLinks, UnitTypeEnum.Mm),
                RightMargin = new Unit(MargeRechts, UnitTypeEnum.Mm),
                TopMargin = new Unit(MargeBoven, UnitTypeEnum.Mm),
                Landscape = this.Liggend,
                PaperKind = this.PapierFormaat
            };
            return ps;
        }
    }
}
