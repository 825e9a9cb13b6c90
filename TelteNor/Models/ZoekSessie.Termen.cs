using System.Linq;
using CYMELIA;

namespace TelteNor.Models
{
    public partial class ZoekSessie
    {
        /// <summary>
        /// Kiest de zoekterm met precies deze naam (hoofdletters gelijk) uit de termen die de zoekbox nu aanbiedt; met een
        /// filter is de term een eigenschap en het filter de waarde die zij moet bevatten. Onwaar als de term er niet is.
        /// </summary>
        private bool KiesTerm(string term, string filter)
        {
            if (!string.IsNullOrEmpty(filter))
                return SelecteerEigenschapBevat(term, filter);
            TermenTabel.TermenListItem lTerm = ZoekTermen.VulTermen(term).FirstOrDefault(t => string.Compare(t.Term, term, true) == 0);
            if (lTerm == null) return false;
            ZoekTermen.KiesTerm(lTerm);
            return true;
        }
    }
}
