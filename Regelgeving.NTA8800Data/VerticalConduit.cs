namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Vertical conduit (shaft) through the zone and the number of floor layers it crosses.
    /// </summary>
    public class VerticalConduit
    {
        public string Name { get; set; }
        public int N_FloorLayer { get; set; }
        public bool Insulated { get; set; }
    }
}
