namespace TelteNor.Models
{
    /// <summary>
    /// Een regel van de eigenschappen van een bouwdeel in de opbouwboom: naam, waarde en de plaats in de boom.
    /// </summary>
    public class EigenschapItem
    {
        public string Naam { get; set; }
        public string Waarde { get; set; }
        public bool Editbaar { get; set; }
        public bool Uitklapbaar { get; set; }
        public string Id { get; set; }
        public string OuderId { get; set; }
        public bool HeeftKinderen { get; set; }
        public bool HeeftNogLegeWaarden { get; set; }
        public bool KanKinderenHebben { get; set; }
        public bool Uitgeklapt { get; set; }
        public bool Tonen { get; set; }
    }
}
