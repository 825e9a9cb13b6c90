/*
 * Pairs a project path with its file name without extension, which ToString returns so selection
 * lists show the name.
 */
namespace TelroRix
{
    public class DhKozijnProjectKeuze
    {
        public DhKozijnProjectKeuze(string pad)
        {
            this.Pad = pad;
            Naam = DhKozijnProject.GeefNaam(pad);
        }

        public string Naam { get; private set; }
        public string Pad { get; private set; }

        public override string ToString()
        {
            return Naam;
        }
    }
}
