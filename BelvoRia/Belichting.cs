/*
 * Holds the lighting settings for a scene: one directional light (Lichtval), ambient and source
 * strengths, the share of specular light and shadow options. It raises BelichtingVeranderd
 * whenever a setter actually changes a value. Each direction-related change goes through
 * BepaalLichtvalF, which turns Lichtval into the four-float array LichtvalF that rendering code
 * reads. SuspendUpdate and ResumeUpdate keep a nesting counter that holds the event back until the
 * outermost resume, so a batch of changes fires once. Static BerekenZonnestand overloads compute
 * solar azimuth, elevation, sunrise and sunset for a time and place, and BerekenLichtval turns
 * such a sun position into a light direction in model axes.
 */
using System;
using System.Linq;
using DhGeometrie;

namespace BelvoRia
{
    public class Belichting
    {
        private const double   cVanDegNaarRad  = Math.PI/180;
        private const double   cVanRadNaarDeg  = 180/Math.PI;
        /// <summary>
        /// Used as the fourth (w) value of LichtvalF for a camera light; cMid (0) is used in that
        /// slot otherwise.
        /// </summary>
        private const float    cPrimVoor       = +1;
        private const float    cSecRechts      = +1;
        private const float    cTertBoven      = -1;
        private const float    cMid            =  0;

        #region Publieke eigenschappen

        //Specifiek 

        public static Belichting  BronBoven               {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0,  0, -1) }; } }
        /// <summary>
        /// Each preset getter builds a fresh instance with default strengths and only Lichtval
        /// changed, so callers can modify the result without affecting later calls. The components
        /// are unnormalized combinations of -1, 0 and +1 per axis; normalization happens only when
        /// LichtvalF is built.
        /// </summary>
        public static Belichting  BronLinksboven          {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0, -1, -1) }; } }
        public static Belichting  BronRechtsboven         {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0, +1, -1) }; } }

        /// <summary>
        /// In these presets x is the front/back component: +1 for the 'voor' names and -1 for the
        /// 'achter' names.
        /// </summary>
        public static Belichting  BronBovenvoor           {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1,  0, -1) }; } }
        public static Belichting  BronBovenachter         {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1,  0, -1) }; } }
        public static Belichting  BronLinksbovenvoor      {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1, -1, -1) }; } }
        public static Belichting  BronRechtsbovenvoor     {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1, +1, -1) }; } }
        public static Belichting  BronLinksbovenachter    {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1, -1, -1) }; } }
        public static Belichting  BronRechtsbovenachter   {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1, +1, -1) }; } }

        public static Belichting  BronLinks               {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0, -1,  0) }; } }
        public static Belichting  BronRechts              {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0, +1,  0) }; } }

        public static Belichting  BronVoor                {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1,  0,  0) }; } }
        public static Belichting  BronAchter              {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1,  0,  0) }; } }

        public static Belichting  BronLinksvoor           {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1, -1,  0) }; } }
        public static Belichting  BronRechtsvoor          {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1, +1,  0) }; } }
        public static Belichting  BronLinksachter         {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1, -1,  0) }; } }
        public static Belichting  BronRechtsachter        {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1, +1,  0) }; } }

        /// <summary>
        /// The 'onder' presets use z = +1, the opposite sign of the z = -1 used by the 'boven'
        /// presets.
        /// </summary>
        public static Belichting  BronOnder               {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0,  0,  1) }; } }
        public static Belichting  BronLinksonder          {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0, -1,  1) }; } }
        public static Belichting  BronRechtsonder         {  get { return new Belichting() { Lichtval  = new DhGeRichting( 0, +1,  1) }; } }

        public static Belichting  BronOndervoor           {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1,  0,  1) }; } }
        public static Belichting  BronOnderachter         {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1,  0,  1) }; } }
        public static Belichting  BronLinksondervoor      {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1, -1,  1) }; } }
        public static Belichting  BronRechtsondervoor     {  get { return new Belichting() { Lichtval  = new DhGeRichting(+1, +1,  1) }; } }
        public static Belichting  BronLinksonderachter    {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1, -1,  1) }; } }
        public static Belichting  BronRechtsonderachter   {  get { return new Belichting() { Lichtval  = new DhGeRichting(-1, +1,  1) }; } }

        //Algemeen

        public DhGeRichting  Lichtval
        {
            get          {  return mLichtval;  }
            set
            {
                // A null or zero vector is rejected because BepaalLichtvalF normalizes the
                // direction, which cannot be done for a zero length.
                if (value == null  ||  value.IsNul())
                {
                    throw new ArgumentException("Geen geldige richting aangeleverd.");
                }
                // An equal direction is ignored, so no event fires and LichtvalF is not rebuilt.
                // Otherwise LichtvalF is recomputed before the event so listeners read the new
                // array.
                if (!mLichtval.Equals(value))
                {
                    mLichtval = value;
                    BepaalLichtvalF();
                    OnBelichtingVeranderd();
                }
            }
        }
        /// <summary>
        /// Replaced by a new array on every rebuild rather than edited in place, so a reader
        /// holding an older array keeps the old values.
        /// </summary>
        internal float[]  LichtvalF  {  get { return  mLichtvalF; } }

        public bool  IsCameraLicht
        {
            get        {         return  mIsCameraLicht;  }
            set
            {
                // Camera mode changes both the axis mapping and the w value in LichtvalF, so the
                // array is rebuilt here too.
                if (value != mIsCameraLicht)
                {
                    mIsCameraLicht = value;
                    BepaalLichtvalF();
                    OnBelichtingVeranderd();
                }
            }
        }

        public double  OmgevinglichtSterkte
        {
            get        {         return  mOmgevinglichtSterkte;  }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value, 0);
                // Values are clamped to 0..10 before comparing, so setting 12 twice stores 10 and
                // raises the event only once.
                value = Math.Min(value, 10);

                if (value != mOmgevinglichtSterkte)
                {
                    mOmgevinglichtSterkte = value;
                    OnBelichtingVeranderd();
                }
            }
        }

        public double  LichtbronSterkte
        {
            get        {         return  mLichtbronSterkte;  }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value, 0);
                value = Math.Min(value, 10);

                if (value != mLichtbronSterkte)
                {
                    mLichtbronSterkte = value;
                    OnBelichtingVeranderd();
                }
            }
        }

        /// <summary>
        /// Compares the sum of ambient and source strength with 1. With the defaults 0.4 + 0.6 both
        /// properties are false, and a sum of exactly 1 makes both false.
        /// </summary>
        public bool  IsOverbelicht   {  get { return  mOmgevinglichtSterkte + mLichtbronSterkte > 1; } }
        public bool  IsOnderbelicht  {  get { return  mOmgevinglichtSterkte + mLichtbronSterkte < 1; } }

        public double  LichtSchittering
        {
            get        {         return  mLichtSchittering;  }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value, 0);
                // Schittering is a fraction 0..1 of the source strength, split off in
                // DiffuusLichtNiveau and SchitteringLichtNiveau.
                value = Math.Min(value, 1);

                if (value != mLichtSchittering)
                {
                    mLichtSchittering = value;
                    OnBelichtingVeranderd();
                }
            }
        }

        /// <summary>
        /// Ambient level is passed on unchanged as a float, in the clamped range 0..10.
        /// </summary>
        internal float  OmgevingLichtNiveau    {  get { return  (float)mOmgevinglichtSterkte;                       } }
        /// <summary>
        /// Source strength is split so the diffuse and specular levels add up to LichtbronSterkte:
        /// with 0.6 and 0.333 the diffuse part is about 0.4 and the specular part about 0.2.
        /// </summary>
        internal float  DiffuusLichtNiveau     {  get { return  (float)(mLichtbronSterkte * (1-mLichtSchittering)); } }
        internal float  SchitteringLichtNiveau {  get { return  (float)(mLichtbronSterkte *    mLichtSchittering);  } }

        public bool  ToonSlagschaduw
        {
            get        {         return  mToonSlagschaduw;  }
            set
            {
                if (value != mToonSlagschaduw)
                {
                    mToonSlagschaduw = value;
                    OnBelichtingVeranderd();
                }
            }
        }

        public double  SlagschaduwVerzadiging
        {
            get        {         return  mSlagschaduwVerzadiging;  }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value,0);
                        // Shadow saturation is clamped to 0..1 before the change check, like the
                        // other strength settings.
                        value = Math.Min(value,1);

                if (value != mSlagschaduwVerzadiging)
                {
                    mSlagschaduwVerzadiging = value;
                    OnBelichtingVeranderd();
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The default instance takes its values from the field initializers, including a camera
        /// light with Lichtval (1, -1, -1).
        /// </summary>
        public Belichting() {  }

        public Belichting(Belichting Andere)
        {
            //Kopie zijn van het uitgangsobject
            SuspendUpdate();
            // Assignments go through the setters so clamping and the LichtvalF rebuild apply, and
            // the suspension turns them into at most one BelichtingVeranderd at ResumeUpdate.
            // Lichtval is set before IsCameraLicht, so if the camera flag differs its setter
            // rebuilds LichtvalF from the copied direction.
            Lichtval                = Andere.Lichtval;
            IsCameraLicht           = Andere.IsCameraLicht;
            OmgevinglichtSterkte    = Andere.OmgevinglichtSterkte;
            LichtbronSterkte        = Andere.LichtbronSterkte;
            LichtSchittering        = Andere.LichtSchittering;
            ToonSlagschaduw         = Andere.ToonSlagschaduw;
            SlagschaduwVerzadiging  = Andere.SlagschaduwVerzadiging;
            ResumeUpdate();
        }

        #endregion

        #region Publieke methoden

        #region Methoden om te toggelen tussen lichtrichting en horizontale/verticale hoeken

        /// <summary>
        /// Turns a horizontal direction angle and a tilt angle, both in degrees, into a unit
        /// vector. Fi rotates in the x-y plane from +x toward +y, and the tilt is negated so a
        /// positive helling points z downward. Example: 90 and 30 give about (0, 0.866, -0.5).
        /// </summary>
        internal static DhGeRichting  ConverteerLichtval(double LichtvalRichting, double LichtvalHelling)
        {
            //Richting en hellingshoek omzetten naar radialen
            double Fi    = LichtvalRichting * cVanDegNaarRad;
            double Theta = -LichtvalHelling * cVanDegNaarRad;

            //Lichtval context aanpassen
            double HsinP = Math.Cos(Theta);
            double x     = Math.Cos(Fi) * HsinP;
            double y     = Math.Sin(Fi) * HsinP;

            double z     = Math.Sin(Theta);
            return        new DhGeRichting(x, y, z);
        }

        /// <summary>
        /// Reads HoekX and HoekZ of the direction as radians and converts them to degrees. The tilt
        /// is negated, the same sign flip the other ConverteerLichtval overload applies.
        /// </summary>
        internal static void  ConverteerLichtval(DhGeRichting  Lichtval, out double LichtvalRichting, out double LichtvalHelling)
        {
            //Hoek van lichtrichting
            LichtvalRichting = Lichtval.HoekX() * cVanRadNaarDeg;

            //Hoek van hellingshoek 
            LichtvalHelling = -Lichtval.HoekZ() * cVanRadNaarDeg;
        }

        #endregion

        #region Methoden om één en ander te berekenen als functie van exacte tijdstip, lengte en breedte

        /// <summary>
        /// Convenience overload that returns only azimuth and elevation; the sunrise and sunset
        /// from the full overload are computed and discarded.
        /// </summary>
        public static void  BerekenZonnestand(DateTime Tijdstip, double Latitude, double Longitude, out double ZonnestandTovNoord, out double ZonnestandHoogte)
        {
            //Overload die de in derde instantie de overload is die alle lichtwaarden berekend
            //Bij het aanroepen van deze methode zijn de Zonsop- en -ondergang niet nodig.
            //Daarom de hulpvariabelen om deze tijdstippen te negeren.

            DateTime Zonsop;
            DateTime Zonsonder;
            BerekenZonnestand(Tijdstip, Latitude, Longitude, out Zonsop, out Zonsonder, out ZonnestandTovNoord, out ZonnestandHoogte);
        }

        /// <summary>
        /// Computes, for one moment, the sun's azimuth from north and its elevation above the
        /// horizon in degrees, plus that day's sunrise and sunset rounded to whole minutes. A
        /// fractional-year series gives the equation of time (minutes) and declination (radians).
        /// These yield the true solar time and hour angle, and spherical trigonometry then gives
        /// the zenith and azimuth angles.
        /// </summary>
        public static void  BerekenZonnestand(DateTime  Tijdstip
                                            , double    Latitude
                                            , double    Longitude
                                            , out DateTime  Zonsopkomst
                                            , out DateTime  Zonsondergang
                                            , out double ZonnestandTovNoord
                                            , out double ZonnestandHoogte
                                            )
        {
            //Mathematische berekening voor de standen van de zon
            //Waarden van Latitude en Longitude limiteren


            Latitude = Math.Max(Latitude, -66);
            // Latitude is clamped to ±66 degrees and longitude to ±180, so values outside are
            // treated as the nearest bound instead of being rejected.
            Latitude = Math.Min(Latitude, +66);
            double  Latitude_rad = Latitude * cVanDegNaarRad;

            //Longitude ligt -180° of 180°
            Longitude = Math.Max(Longitude, -180);
            Longitude = Math.Min(Longitude, +180);
            
            double EffectiefUur = Tijdstip.Hour + Tijdstip.Minute/60.0;
            // Fraction of the year in radians, shifted by the time of day: noon on 1 January gives
            // 0, and each day adds 2π/365. Seconds are ignored because only hour and minute feed
            // EffectiefUur.
            double FractioneleJaardag = 2.0 * Math.PI / 365.0 * (Tijdstip.DayOfYear - 1 + (EffectiefUur - 12) / 24.0);

            //Declinatie
            double Eqtime = 229.18 * (0.000075 + 0.001868 * Math.Cos(FractioneleJaardag) - 0.032077 * Math.Sin(FractioneleJaardag) - 0.014615 * Math.Cos(2 * FractioneleJaardag) - 0.040849 * Math.Sin(2 * FractioneleJaardag));
            // Eqtime above is the equation of time in minutes; Declinatie is the sun's declination
            // in radians from a similar series in the fractional year.
            double Declinatie = 0.006918 - 0.399912 * Math.Cos(FractioneleJaardag) + 0.070257 * Math.Sin(FractioneleJaardag) - 0.006758 * Math.Cos(2 * FractioneleJaardag) + 0.000907 * Math.Sin(2 * FractioneleJaardag) - 0.002697 * Math.Cos(3 * FractioneleJaardag) + 0.00148 * Math.Sin(3 * FractioneleJaardag);

            //UurAngle berekenen
            double TijdOffset = new DateTimeOffset(Tijdstip).Offset.TotalMinutes;
            // TijdOffset is the UTC offset in minutes that DateTimeOffset assigns to Tijdstip,
            // which depends on its DateTime.Kind: zero for Utc, the local zone otherwise.
            // Subtracting it turns clock time into UTC, and 4 minutes per degree of longitude move
            // it to local solar time.
            double TrueSolarTime = (Tijdstip.Hour * 60 + Tijdstip.Minute + Eqtime + 4 * Longitude - TijdOffset) % 1440;
            // C#'s % keeps the sign of the left operand, so a negative result is brought into
            // 0..1440 here; for example -30 becomes 1410.
            while (TrueSolarTime < 0)
            {
                TrueSolarTime += 1440;
            }

            // Hour angle in degrees at 15 degrees per hour: zero at true solar noon (TrueSolarTime
            // 720), negative in the morning and positive in the afternoon.
            double UurHoekGraden = TrueSolarTime/4 - 180;
            double UurHoekRad = UurHoekGraden * cVanDegNaarRad;


            //Zonnestandhoek = Hoekhoogte t.o.v. horizontaal = 90° - Zenithhoek
            double HoogteRad = Math.Acos( 
                                           Math.Sin(Latitude_rad) * Math.Sin(Declinatie)
                                          +
                                           Math.Cos(Latitude_rad) * Math.Cos(Declinatie) * Math.Cos(UurHoekRad)
                                        );

            // HoogteRad holds the zenith angle from the acos above, and the elevation is its
            // complement: a zenith of 60 degrees gives an elevation of 30.
            double StandRad = (Math.PI/2) - HoogteRad;


            //Azimutt is vertikale hoek tov Noord
            double AzimuttRad = Math.Acos(
                                          (
                                            Math.Sin(Latitude_rad) * Math.Cos(HoogteRad)
                                            -
                                            Math.Sin(Declinatie)
                                          )
                                          /
                                          (
                                            Math.Cos(Latitude_rad) * Math.Sin(HoogteRad)
                                          ));
            
            // Acos only returns 0..π, so the sign of the hour angle picks the half circle.
            // Afternoon adds π and morning uses 3π minus the angle, both wrapped into 0..2π.
            // Example: an acos result of π/2 gives 270 degrees in the afternoon and 90 degrees in
            // the morning.
            if (UurHoekRad > 0)
            {
                AzimuttRad = (Math.PI + AzimuttRad) % (2 * Math.PI);
            }
            else
            {
                AzimuttRad = ((3 * Math.PI) - AzimuttRad) % (2 * Math.PI);
            }


            //Zonsopkomst en zonsondergang
            //Berekening: Using "What is a Julian Day?" at https://www.wwu.edu/skywise/skysights_art/sunrise_sunset_calc.html

            double cosh0 = Math.Cos(90.833 * cVanDegNaarRad);
            // cosh0 is the cosine of a zenith angle of 90.833 degrees, and Cos_HA is the cosine of
            // the hour angle at which the sun reaches that zenith.
            double  Cos_HA = cosh0
                                  /
                             (
                                 Math.Cos(Latitude_rad) * Math.Cos(Declinatie)
                              )
                             -
                             (
                                 Math.Tan(Latitude_rad) * Math.Tan(Declinatie)
                             );
           
            // Cos_HA is clamped to -1..1 so Acos does not return NaN on days without sunrise or
            // sunset. The hour angle then becomes 0 or 180 degrees, putting sunrise and sunset at
            // the same minute or a full 1440 minutes apart.
            double  HA_deg  = Math.Acos(Math.Max(-1.0, Math.Min(1.0, Cos_HA))) * cVanRadNaarDeg;
            double  Toffset = (4 * Longitude) + Eqtime - TijdOffset;

            // 720 minutes is noon and each degree of hour angle is 4 minutes: with HA 90 degrees
            // and Toffset 0, sunrise is at 360 (06:00) and sunset at 1080 (18:00).
            double  TSunrise = (720 - (HA_deg * 4)) - Toffset;
            double  TSunset  = (720 + (HA_deg * 4)) - Toffset;

            ZonnestandHoogte  = StandRad * cVanRadNaarDeg;
            ZonnestandTovNoord = AzimuttRad * cVanRadNaarDeg;
            // Sunrise is rounded up and sunset down to whole minutes, then added to the date of
            // Tijdstip, so values outside 0..1440 land on the previous or next day.
            Zonsopkomst = Tijdstip.Date.AddMinutes(Math.Ceiling(TSunrise));
            Zonsondergang = Tijdstip.Date.AddMinutes(Math.Floor(TSunset));
        }

        /// <summary>
        /// Samples Aantal evenly spaced moments from sunrise to sunset of Datum, both ends
        /// included, and returns each moment with its azimuth and elevation.
        /// </summary>
        public static void  BerekenZonnestand(DateTime Datum
                                            , double   Latitude
                                            , double   Longitude
                                            , int      Aantal
                                            , out DateTime[] Tijdstippen
                                            , out double[]   ZonnestandenTovNoord
                                            , out double[]   ZonnestandenHoogte)
        {
            //aantal geval max maken
            Aantal = Math.Max(Aantal, 2);

            //Arrays initialiseren
            Tijdstippen             = new DateTime[Aantal];
            ZonnestandenTovNoord    = new double[Aantal];
            ZonnestandenHoogte      = new double[Aantal];

            //Zehr handig: Datum overladen met dezelfde tijd als veel berekeningen alleen een datum gebruiken
            Datum = Datum.Date.AddHours(12);


            //Zon op en zon onder berekenen
            DateTime T0
                   , T1;
            double d1
                 , d2;
            // Datum has been moved to 12:00, so sunrise and sunset come from the noon computation
            // of that date; the position outputs of this call are not used.
            BerekenZonnestand(Datum, Latitude, Longitude, out T0, out T1, out d1, out d2);
            TimeSpan     Daglengte = T1 - T0;
            

            for (int i = 0
                   ; i < Aantal
                   ; i++
                   )
            {
                //Tijdsinterval en bijbehorende tijd.
                //Achtereenvolgens tijdsverschil in het interval en (dus) het tijdstip
                TimeSpan    Interval = TimeSpan.FromTicks(Daglengte.Ticks * i / (Aantal - 1));

                //Interval afhakken op minuten
                Interval = TimeSpan.FromMinutes(Math.Round(Interval.TotalMinutes, MidpointRounding.AwayFromZero));

                // Aantal is at least 2, so Aantal - 1 is never zero, and i = 0 and i = Aantal - 1
                // land on sunrise and sunset. Example: a 12-hour day with Aantal 13 gives one-hour
                // steps, each rounded to whole minutes before it is added to T0.
                DateTime    Tijdstip = T0 + Interval;

                //Zonnestanden berekenen
                double  StandTovNoord
                     , StandHoogte;
                BerekenZonnestand(Tijdstip, Latitude, Longitude, out StandTovNoord, out StandHoogte);

                //Naar array kan nu
                Tijdstippen[i]          = Tijdstip;
                ZonnestandenTovNoord[i] = StandTovNoord;
                ZonnestandenHoogte[i]   = StandHoogte;
            }
        }

        /// <summary>
        /// Turns a time step into a sample count and delegates to the count overload, so the actual
        /// spacing is the day length divided evenly, not exactly Interval.
        /// </summary>
        public static void  BerekenZonnestand(DateTime Datum
                                            , double   Latitude
                                            , double   Longitude
                                            , TimeSpan Interval
                                            , out DateTime[] Tijdstippen
                                            , out double[] ZonnestandenTovNoord
                                            , out double[] ZonnestandenHoogte)
        {
            //Zehr handig: Datum overladen met dezelfde tijd als veel berekeningen alleen een datum gebruiken
            Datum = Datum.Date.AddHours(12);

            //Zon op en zon onder berekenen
            DateTime T0
                   , T1;
            double d1
                 , d2;
            BerekenZonnestand(Datum, Latitude, Longitude, out T0, out T1, out d1, out d2);
            TimeSpan Daglengte = T1 - T0;

            //Te overbruggen tijdverschillen garanderen
            TimeSpan  MinInterval = TimeSpan.FromMinutes(1);
            TimeSpan  MaxInterval = Daglengte;

            // The step is clamped between one minute and the day length. Example: a 12-hour day
            // with a one-hour step gives 12 + 1 = 13 samples, and a step longer than the day gives
            // 2.
            double Hulp = Math.Min(Math.Max(Interval.Ticks, MinInterval.Ticks), MaxInterval.Ticks);

            //Aantal is de afgehakte totale lengte gedeeld door het interval (+1 want de ondergrens telt ook nog mee)
            int     Aantal = (int)Math.Round((double)Daglengte.Ticks / Hulp, MidpointRounding.AwayFromZero) + 1;


            //Berekening verder doen in de andere overload
            BerekenZonnestand(Datum, Latitude, Longitude, Aantal, out Tijdstippen, out ZonnestandenTovNoord, out ZonnestandenHoogte);
        }

        /// <summary>
        /// Computes the sun position for a moment and place and turns it into a light direction
        /// relative to the model's y axis, whose angle from north is YAsTovNoord in degrees.
        /// </summary>
        public static DhGeRichting  BerekenLichtval(DateTime Tijdstip
                                                  , double  Latitude
                                                  , double  Longitude
                                                  , double  YAsTovNoord
                                                  )
        {
            //Wordt er meer dan één keer gevraagd om de zonnestanden omdat dus de lichtval is gewenst is het handig
            //om het werk van de berekening van de zonnestanden niet dubbel te doen...

            //Eerst de zonnestanden berekenen
            double  ZonnestandTovNoord
                 , ZonnestandHoogte;
            BerekenZonnestand(Tijdstip, Latitude, Longitude, out ZonnestandTovNoord, out ZonnestandHoogte);

            //Dan pas kan de lichtval worden berekend
            return  BerekenLichtval(ZonnestandTovNoord, ZonnestandHoogte, YAsTovNoord);
        }

        /// <summary>
        /// Converts azimuth from north and elevation, both in degrees, into a light direction in
        /// model axes. The azimuth is negated, the y-axis angle is wrapped into 0..360 and negated,
        /// and 270 degrees are added before ConverteerLichtval. Example: azimuth 180 with
        /// YAsTovNoord 0 gives a direction angle of 90, and elevation 30 then gives about (0,
        /// 0.866, -0.5).
        /// </summary>
        public static DhGeRichting  BerekenLichtval(double  ZonnestandTovNoord
                                                  , double  ZonnestandHoogte
                                                  , double  YAsTovNoord)
        {
            //De standen tov Noord zijn NIET met de klok mee wat richtingsvector betreft
            ZonnestandTovNoord = -ZonnestandTovNoord;

            //Daarnaast in ook de stand van de Y-as (die ook met de klok mee is gedroeid....) TOV Noord van invloed.
            YAsTovNoord = -(((YAsTovNoord % 360) + 360) % 360);

            // The double modulo above also maps negative y-axis angles into range: -90 becomes 270
            // before it is negated.
            double  HuidigeTheta = ZonnestandTovNoord - YAsTovNoord + 90 + 180;
            double  Phi          = ZonnestandHoogte;

            return  ConverteerLichtval(HuidigeTheta, Phi);
        }

        #endregion

        #region Algemeen

        /// <summary>
        /// Builds LichtvalF from Lichtval. For a camera light the axes are first remapped to (-y,
        /// z, -x); the vector is then reversed and normalized. The fourth value is 1 for a camera
        /// light and 0 otherwise. With the default Lichtval (1, -1, -1) as a camera light this
        /// gives about (-0.577, 0.577, 0.577, 1), the array the field starts with.
        /// </summary>
        private void  BepaalLichtvalF()
        {
            //De richtingsvector van het licht wordt toegepast op een vertex bij 3D.
            //                De normalen worden ook opgegeven. Als er een soort kameralicht is, dan
            //                roteert de lichtrichting met de stand van het oog.
            //                Het probleem is nu dat de oorspronkelijke code de richting van de normalen neemt,
            //                - wat conceptueel niet ok is.
            //                Het probleem is dat de richting die eraan wordt meegegeven andersom is dan
            //                je logisch zelf verwacht. Door haar terwille van OpenGl meteen om te keren bij het
            //                meegeven en, voorheen, bij het opgeven neerwaarts zijnde lichtvalvectoren,
            //                wijzen alle normalen in de verkeerde richting. Ze kijken dan weg van het oog.
            //                Het gevolg daarvan is dat de kanten die zich recht voor het oog bevinden donker zijn.

            //Als het geen kameralicht is, kan het gelijk naar Lichtval kopiëren.
            DhGeRichting    Hulp;
            if (IsCameraLicht)
            {
                //OpenGl heeft liefst Cartesiche coor
                Hulp = new DhGeRichting(-mLichtval.y, mLichtval.z, -mLichtval.x);
            }
            else
            {
                Hulp = new DhGeRichting(mLichtval);
            }
            
            //De juiste richting mee geven voor de lichtval en deze dan tot slot normaliseren
            Hulp = -Hulp;
            Hulp.Normaliseer();

            //Naar float array lekker mag nu
            mLichtvalF = new float[] { (float)Hulp.x, (float)Hulp.y, (float)Hulp.z, IsCameraLicht ? cPrimVoor : cMid };
        }

        /// <summary>
        /// Fires BelichtingVeranderd at once when no suspension is active; otherwise it only marks
        /// a pending change for ResumeUpdate. Setters call this only after a real change.
        /// </summary>
        private void  OnBelichtingVeranderd()
        {
            if (mUpdateSuspended == 0)
            {
                mUpdatePending = false;
                if (BelichtingVeranderd != null) { BelichtingVeranderd(); }
            }
            else
            {
                mUpdatePending = true;
            }
        }

        /// <summary>
        /// Suspensions nest: each call must be matched by a ResumeUpdate before events fire again.
        /// </summary>
        public void  SuspendUpdate()  {   mUpdateSuspended++;    }

        public void  ResumeUpdate() 
        {
            // The counter never drops below zero, so an extra ResumeUpdate leaves it at zero. A
            // pending change is retried here but fires only once the counter is zero; otherwise it
            // stays pending.
            mUpdateSuspended = Math.Max(--mUpdateSuspended,0);
            if (mUpdatePending) { OnBelichtingVeranderd(); }
        }

        #region Aliassen

        //Lichtval converteren naar richting
        public void ZetLichtval(double LichtvalRichting, double LichtvalHelling)
        {
            // Assigning through Lichtval applies the validation, the LichtvalF rebuild and the
            // change event.
            Lichtval = ConverteerLichtval(LichtvalRichting, LichtvalHelling);
        }

        //Richting translateren naar lichtval
        public void GeefLichtval(out double LichtvalRichting, out double LichtvalHelling) { ConverteerLichtval(Lichtval, out LichtvalRichting, out LichtvalHelling); }

        #endregion

        #endregion
        #endregion

        #region Interne eigenschappen en velden

        /// <summary>
        /// The default state is a camera light. mLichtvalF starts as the array BepaalLichtvalF
        /// would build from this Lichtval, because no setter runs for the initializers.
        /// </summary>
        private DhGeRichting mLichtval                  = new DhGeRichting(+1, -1, -1);
        private float[]      mLichtvalF                 = new float[] { -0.57735f, 0.57735f, 0.57735f, cPrimVoor };
        private bool         mIsCameraLicht             = true;
        private double       mOmgevinglichtSterkte      = 0.4;
        private double       mLichtbronSterkte          = 0.6;
        private double       mLichtSchittering          = 0.333;

        #endregion

        #region Slagschaduw

        private bool         mToonSlagschaduw           = false;
        private double       mSlagschaduwVerzadiging    = 0.75;

        #endregion

        #region Events

        /// <summary>
        /// Raised with no arguments, so listeners must read the properties again to see what
        /// changed. Being internal, only code in this assembly can subscribe.
        /// </summary>
        internal event System.Action BelichtingVeranderd;

        #endregion

        #region Locking

        /// <summary>
        /// Nesting depth of SuspendUpdate calls; mUpdatePending records a change made while the
        /// depth was above zero.
        /// </summary>
        private int mUpdateSuspended;
        private bool mUpdatePending;

        #endregion
    }
}
