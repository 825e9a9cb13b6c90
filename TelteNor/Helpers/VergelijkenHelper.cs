using System.Collections.Generic;
using System.Linq;
using TelteNor.Models;

namespace TelteNor.Helpers
{
    /// <summary>
    /// Zet de eigenschappen van de te vergelijken producten naast elkaar: een veld per eigenschapnaam, per product de
    /// waarde (leeg als het product de eigenschap niet heeft), en per veld of alle waarden gelijk zijn.
    /// </summary>
    public class VergelijkenHelper
    {
        public void Vergelijken(ZoekResultaatVergelijkList lijst)
        {
            List<Dictionary<string, string>> lWaarden = new List<Dictionary<string, string>>();
            foreach (ZoekResultaatVergelijkItem lItem in lijst)
            {
                Dictionary<string, string> lPerNaam = new Dictionary<string, string>();
                foreach (EigenschapItem lEig in lItem.Product.GeefEigenschappen())
                {
                    if (!lPerNaam.ContainsKey(lEig.Naam)) lPerNaam.Add(lEig.Naam, lEig.Waarde);
                    if (!lijst.EigenschapVelden.Contains(lEig.Naam)) lijst.AddVeld(lEig.Naam);
                }
                lWaarden.Add(lPerNaam);
            }
            for (int lVeld = 0; lVeld < lijst.EigenschapVelden.Count; lVeld++)
            {
                string lNaam = lijst.EigenschapVelden[lVeld];
                for (int lIdx = 0; lIdx < lijst.Count; lIdx++)
                {
                    string lWaarde;
                    lijst[lIdx].Velden.Add(lWaarden[lIdx].TryGetValue(lNaam, out lWaarde) ? lWaarde : "");
                }
                lijst.EigenschappenGelijk[lVeld] = lijst.Select(i => i.Velden[lVeld]).Distinct().Count() <= 1;
            }
        }
    }
}
