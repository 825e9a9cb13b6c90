/*
 * Plain record for one check, holding its requirement and achieved value as text beside a pass
 * flag.
 */
using System;

namespace Regelgeving.Gebieden
{
    public class ToetsInfo
    {
        #region Attributen

        public Guid Id;
        public string Naam;
        public string Opmerking;
        public string Eis;
        public string Gehaald;
        public bool Voldoet;

        #endregion Attributen
    }
}
