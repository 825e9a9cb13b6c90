/*
 * Value type for one room: GebiedNaam and RuimteNaam plus eight double figures, from
 * OppervlakteElementen through BehaaldeGeluidwering.
 */
namespace Regelgeving.GGG97
{
    public struct RuimteInfo
    {
        public string GebiedNaam;
        public string RuimteNaam;
        public double OppervlakteElementen;
        public double Volume;
        public double Nagalmtijd;
        public double Geluidsabsorptie;
        public double Binnenniveau;
        public double MaxGeluidbelasting;
        public double VereisteGeluidwering;
        public double BehaaldeGeluidwering;

    }
}
