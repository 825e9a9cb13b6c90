namespace SelriVo
{
    /// <summary>
    /// Eén parameter van een type uit de typecatalogus: de parameternaam en de waarde als tekst.
    /// </summary>
    public class TypeParameter
    {
        public TypeParameter(string naam, string waarde)
        {
            Naam = naam;
            Waarde = waarde;
        }

        public string Naam { get; }

        public string Waarde { get; }
    }
}
