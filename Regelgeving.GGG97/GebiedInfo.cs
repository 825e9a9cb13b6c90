/*
 * Value type for one area: a FunctieId, a name and four double acoustic figures.
 */
using System;

namespace Regelgeving.GGG97
{
    public struct GebiedInfo
    {
        public Guid FunctieId;
        public string Naam;
        public double MaxBinnenniveau;
        public double Geluidbelasting;
        public double VereisteGeluidwering;
        public double BehaaldeGeluidwering;
    }
}
