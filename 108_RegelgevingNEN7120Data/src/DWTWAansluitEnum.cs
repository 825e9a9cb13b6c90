namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1; the connection options are 0 to 2.
    /// </summary>
    public enum DWTWAansluitEnum
    {
        Onbekend = -1,
        MengkraanEnToestel = 0,
        Mengkraan = 1,
        Toestel = 2,
        IndividueleDWTWUnitDwt_wKoudepoortMengkraanOmdat_tiCold = Mengkraan,
        IndividueleDWTWUnitDwt_wKoudepoortMengkraanEn_tiColdIn = MengkraanEnToestel,
        IndividueleDWTWUnitOmdat_tiColdIn = Toestel,
        individueel = 3,
        gecentraliseerd = 4,
        collectief = 5
    }
}
