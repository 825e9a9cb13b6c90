/*
 * Plain record that groups lists of GebiedInfo, RuimteInfo and ToetsInfo objects with numeric
 * fields, a person count and a pass flag; it computes nothing.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.Gebieden
{
    public class GebruiksfunctieInfo
    {
        #region Attributen

        public Guid Id;
        public string Naam;
        public double GO;
        public double GOIncl;
        public Int32 AantalPersonen;

        /// <summary>
        /// Like the other lists here, null until a caller assigns it.
        /// </summary>
        public List<GebiedInfo> Verblijfsgebieden;
        public List<RuimteInfo> OverigeRuimten;
        public List<ToetsInfo> DiverseToetsen;

        public bool VoldoetGO55;
        public double Minimum55ProcentGOEis;
        public double Gehaald55ProcentGO;

        #endregion Attributen
    }
}
