/*
 * Plain record for one area with required and measured surface, a pass flag and its rooms; it
 * holds no logic.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.Gebieden
{
    public class GebiedInfo
    {
        #region Attributen

        public Guid Id;
        public string Naam;
        public double OppervlakteEis;
        public double Oppervlakte;
        public bool Voldoet;

        /// <summary>
        /// Null until a caller assigns a list.
        /// </summary>
        public List<RuimteInfo> Verblijfsruimten;

        #endregion Attributen
    }
}
