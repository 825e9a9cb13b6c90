namespace Regelgeving.EzieData
{
    /// <summary>
    /// Fixed physical and water-use values. Being const, they are copied into every assembly that
    /// reads them at compile time, so a change needs those assemblies rebuilt.
    /// </summary>
    public static class Constanten
    {
        /// <summary>
        /// Density of water in kg/m3. With c_W this gives 1000 × 4180 = 4.18 MJ per m3 per K.
        /// </summary>
        public const double p_W = 1000.0;

        /// <summary>
        /// [J/(kg.K)]
        /// </summary>
        public const double c_W = 4180.0;

        /// <summary>
        /// Langs de gevel in de stedelijke omgeving in m/s
        /// </summary>
        public const double v_wind = 3.5;

        /// <summary>
        /// Temperatuur van het koude water in °C
        /// </summary>
        public const double T_in = 10.0;

        /// <summary>
        /// Temperatuur van het warme water uit de ketel in °C
        /// </summary>
        public const double T_uit_ketel = 60.0;

        /// <summary>
        /// Temperatuur van het warme water aan de meeste tappunten in °C
        /// </summary>
        public const double T_uit_kraan = 40.0;

        /// <summary>
        /// Senior and Volwassene currently share the value 70. Keep them as separate constants so
        /// they can differ.
        /// </summary>
        public const double InterneWarmteSenior = 70.0;

        public const double InterneWarmteVolwassene = 70.0;

        public const double InterneWarmteJongere = 60.0;

        public const double InterneWarmteKind = 40.0;

        /// <summary>
        /// Dagelijks verbruik van warm water per persoon (40°C) voor Spoelen wastafel in liter
        /// </summary>
        public const double VerbruikWarmWaterWastafel = 3.0 * 0.5;

        /// <summary>
        /// Dagelijks verbruik van warm water per persoon (40°C) voor Bereiden voedsel in liter
        /// </summary>
        public const double VerbruikWarmWaterVoedsel = 1.4 * 0.5;

        /// <summary>
        /// Dagelijks verbruik van warm water per persoon (40°C) voor Drinken in liter
        /// </summary>
        public const double VerbruikWarmWaterDrinken = 1.8 * 0.5;

        /// <summary>
        /// Dagelijks verbruik van warm water per persoon (40°C) voor Handwas in liter
        /// </summary>
        public const double VerbruikWarmWaterHandwas = 0.66;

        /// <summary>
        /// Dagelijks verbruik van warm water per persoon (40°C) voor Handafwas in liter
        /// </summary>
        public const double VerbruikWarmWaterHandafwas = 1.86;

        /// <summary>
        /// Dagelijks verbruik van warm water per woning (40°C) voor Reinigen in liter
        /// </summary>
        public const double VerbruikWarmWaterReinigen = 1.59;

        public const double VerbruikKoudWater = 5.0;

        /// <summary>
        /// Verbruik van koud water bij het nemen van een bad, in liter
        /// </summary>
        public const double VerbruikKoudWaterBad = 120.0;

        /// <summary>
        /// Dagelijks verbruik van koud water per persoon (20°C) voor Douchen zuinig in liter
        /// </summary>
        public const double VerbruikKoudWaterDoucheZuinig = 7.4;

        /// <summary>
        /// Dagelijks verbruik van koud water per persoon (20°C) voor Douchen normaal in liter
        /// </summary>
        public const double VerbruikKoudWaterDoucheNormaal = 8.0;

        /// <summary>
        /// Dagelijks verbruik van koud water per persoon (20°C) voor Douchen luxe in liter
        /// </summary>
        public const double VerbruikKoudWaterDoucheLuxe = 14.4;

        /// <summary>
        /// Dagelijks verbruik van koud water per persoon (20°C) voor Handwas in liter
        /// </summary>
        public const double VerbruikKoudWaterHandwas = 1.1;

        /// <summary>
        /// Dagelijks verbruik van koud water per persoon (20°C) voor Handafwas in liter
        /// </summary>
        public const double VerbruikKoudWaterHandafwas = 3.10;

        /// <summary>
        /// Dagelijks verbruik van koud water per woning (20°C) voor Reinigen in liter
        /// </summary>
        public const double VerbruikKoudWaterReinigen = 5.3;

        /// <summary>
        /// Dagelijks verbruik van koud water per persoon (20°C) voor Bereiden voedsel in liter
        /// </summary>
        public const double VerbruikKoudWaterVoedsel = 1.4;

        /// <summary>
        /// Dagelijks verbruik van koud water per persoon (20°C) voor Drinken in liter
        /// </summary>
        public const double VerbruikKoudWaterDrinken = 1.8;

        /// <summary>
        /// 1 kWh = 3.6 MJ. For example, 1 m3 of natural gas at 35.17 MJ gives 35.17 / 3.6 ≈ 9.77
        /// kWh.
        /// </summary>
        public const double Omrekenwaarde_kWh = 3.6;

        /// <summary>
        /// 35,17 MJ/m3
        /// </summary>
        public const double VerbrandingswaardeAardgas = 35.17;

        /// <summary>
        /// 37,9 MJ/l
        /// </summary>
        public const double VerbrandingswaardeStookolie = 37.9;

        /// <summary>
        /// 15,5 MJ/kg
        /// </summary>
        public const double VerbrandingswaardeHout = 15.5;
    }
}
