using System;
using System.Linq;
using Autodesk.Revit.UI;
using AlroVik;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary> De eigenschappen van het ontwerpmodel: dezelfde als de BCB-eigenschappen. </summary>
        public static EigenschapVanDh BELNELOREigenschappen { get => BCBEigenschappen; set => BCBEigenschappen = value; }

        /// <summary>
        /// De eigenschap met deze naam (Naam of NaamEx, hoofdletters tellen niet) uit de BCB-eigenschappen, of uit bron.
        /// </summary>
        public EigenschapDh GeefDimEigenschap(string naam, EigenschapVanDh bron = null)
        {
            EigenschapVanDh eigenschappen = bron ?? BCBEigenschappen;
            if (eigenschappen == null || string.IsNullOrEmpty(naam))
                return null;
            return eigenschappen.Eigenschappen.FirstOrDefault(e =>
                string.Equals(e.Naam, naam, StringComparison.OrdinalIgnoreCase) || string.Equals(e.NaamEx, naam, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary> De waarde van een BCB-eigenschap, null zonder die eigenschap. </summary>
        public object geefEigenschapUitBCBObj(string naam) => GeefDimEigenschap(naam)?.Waarde;

        /// <summary> De waarde van een BCB-eigenschap als tekst, leeg zonder die eigenschap. </summary>
        public string geefEigenschapUitBCB(string naam) => geefEigenschapUitBCBObj(naam)?.ToString() ?? string.Empty;
    }
}
