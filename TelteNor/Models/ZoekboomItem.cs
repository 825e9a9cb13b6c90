/*
 * A node of the search tree: a leaf carries a search term, while a node with subgroups acts as a
 * group whose term is its own name, prefixed by Ouder when that is set. Opdracht, HRef and
 * ZoekTerm all depend on whether Subgroepen is empty and on DoorlinkGroep, so both must be set
 * before links are built. Wizard entries use the same shape through a subclass that adds nothing.
 */
using System.Collections.Generic;

namespace TelteNor.Models
{
    public class ZoekboomItem : ZoekResultaatItem
    {
        // Daarbij behoort een zoekterm, maar de zoekterm mag ook afwijken.
        // In de subgroepen worden de zoektermen opgebouwd zodat ze door de zoeker gevonden kunnen worden.
        // De grouperende zoektermen moeten door een verticale streep '|' gescheiden worden.
        private string mZoekTerm = "";

        /// <summary>
        /// Subgroepen starts as an empty list, so Iszoekbaar, Opdracht and ZoekTerm can read its
        /// Count until a caller replaces it.
        /// </summary>
        public ZoekboomItem(string naam, string plaat, string zoekTerm)
        {
            Naam = naam;
            Plaatje = plaat;
            mZoekTerm = zoekTerm;
            DoorlinkGroep = false;

            Subgroepen = new System.Collections.Generic.List<ZoekboomItem>();
        }

        public bool Iszoekbaar
        {
            get
            {
                // An item with subgroups counts as searchable even without a term of its own.
                bool returnWaarde = !string.IsNullOrEmpty(mZoekTerm);
                if (Subgroepen != null && Subgroepen.Count > 0)
                {
                    returnWaarde = true;
                }
                return returnWaarde;
            }
        }

        public override string Opdracht
        {
            get
            {
                if (DoorlinkGroep) return "groep";

                if (Subgroepen == null || Subgroepen.Count == 0) return "zoekterm";

                return "groep";
            }
        }

        public static char ScheidingsTeken
        {
            get { return '|'; }
        }

        public List<ZoekboomItem> Subgroepen { get; set; }
        public bool DoorlinkGroep { get; set; }

        public override bool ToonVergelijken
        {
            get { return false; }
        }

        public override string HRef
        {
            get
            {
                // Leaf example: term "deur" and Naam "Binnen<br />deur" give
                // "/?zoekterm=deur&titel=Binnen deur"; groups get no titel parameter.
                string hrefResult = "/?" + Opdracht + "=" + ZoekTerm;
                if (Opdracht.ToLower() == "zoekterm")
                {
                    hrefResult = hrefResult + "&titel=" + Naam.Replace("<br />", " ");
                }
                return hrefResult;
            }
        }

        public override string HRefOffline
        {
            get { return "/?" + Opdracht + "=" + ZoekTerm; }
        }

        public string ZoekTerm
        {
            get
            {
                // For a group the stored term is overwritten with Naam, so reading this property
                // changes mZoekTerm for good.
                if (Subgroepen.Count > 0)
                {
                    mZoekTerm = Naam;
                }
                var result = mZoekTerm;

                // Only groups get the prefix, e.g. Ouder "Deuren" and Naam "Binnendeuren" give
                // "Deuren|Binnendeuren"; leaves return their stored term unchanged.
                if (!string.IsNullOrEmpty(Ouder) && Subgroepen.Count > 0)
                {
                    result = Ouder + ZoekboomItem.ScheidingsTeken + result;
                }

                return result;
            }
        }

        public string Ouder { get; set; }
    }

    public class ZoekboomWizardItem : ZoekboomItem
    {
        /// <summary>
        /// The wizard value read from the XML is stored as the search term.
        /// </summary>
        public ZoekboomWizardItem(string naam, string plaat, string zoekTerm) : base(naam, plaat, zoekTerm) { }
    }
}
