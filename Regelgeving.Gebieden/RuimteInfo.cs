/*
 * Plain record for one room: identifier, type, name, area requirements, measured area and a pass
 * flag that nothing here computes.
 */
using System;

namespace Regelgeving.Gebieden
{
    public class RuimteInfo
    {
        #region Attributen

        public Guid Id;
        public string Type;
        public string Naam;
        public double OppervlakteEis;
        public double OppervlakteBreedteEis;
        public double OppervlakteDiepteEis;
        public double Oppervlakte;
        public bool Voldoet;

        #endregion Attributen
    }
}
