namespace TelroRix
{
    /// <summary>
    /// Args bij het maken van de geometrie van een aanzicht: de gemaakte geometrie, of bij start,
    /// afbreken en fout alleen het soort geometrie.
    /// </summary>
    public class DhKozijnMaakGeometrieEventArgs
    {
        private DhKozijnGeometrie mGeometrie;
        private DhKozijnGeoModelEnum mType;

        public DhKozijnMaakGeometrieEventArgs(DhKozijnGeometrie geometrie)
        {
            mGeometrie = geometrie;
            if (geometrie != null) mType = geometrie.Type;
        }

        public DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum type)
        {
            mType = type;
        }

        public DhKozijnGeometrie Geometrie
        {
            get { return mGeometrie; }
        }

        public DhKozijnGeoModelEnum Type
        {
            get { return mType; }
        }
    }

    /// <summary>
    /// Args bij het parametriseren van de profielen van een serie.
    /// </summary>
    public class DhKozijnProfielenParametriserenEventArgs
    {
        public DhKozijnProfielenParametriserenEventArgs(DhKozijnBasisObject profiel, bool kopie, bool overig)
        {
            Profiel = profiel;
            Kopie = kopie;
            Overig = overig;
        }

        public DhKozijnBasisObject Profiel { get; private set; }

        public bool Kopie { get; private set; }

        public bool Overig { get; private set; }
    }

    /// <summary>
    /// Args wanneer de geometrie-optimalisatie van de profielen klaar is.
    /// </summary>
    public class DhKozijnOptimaliseerGeometrieEventArgs
    {
        public DhKozijnOptimaliseerGeometrieEventArgs(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// Args bij een nieuwe melding in de foutenlijst van de sessie.
    /// </summary>
    public class DhKozijnErrorOccurredEventArgs
    {
        public DhKozijnErrorOccurredEventArgs(DhKozijnError error)
        {
            Error = error;
        }

        public DhKozijnError Error { get; private set; }
    }
}
