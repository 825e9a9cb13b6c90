/*
 * Plain settable data about a Revit element's material. GeefMateriaalUitBCB fills
 * RevitMaterialName and GrondstofId; the other properties have no logic of their own and keep
 * their defaults unless set elsewhere.
 */
#region Namespaces


#endregion

namespace DhRevitDBBCommon.Materialen
{
    public class DhRvGrondstofInfo
    {
        #region Properties
        public string RevitMaterialName { get; set; }

        public string Afbeeldstijl { get; set; }

        public int ALFACode { get; set; }

        /// <summary>
        ///     CAD Code
        /// </summary>
        public string CadCode { get; set; }

        public string DOT { get; set; } //BCB_DOT

        public string GrondstofId { get; set; }

        public string Omschrijving { get; set; }

        public string RevitGrondstofId { get; set; }

        /// Staat Grondstof Brandwerend?
        public bool Steenachtig { get; set; } //BCB_STEENACHTIG

        public string StoragePad { get; set; }

        #endregion Properties
    }
}
