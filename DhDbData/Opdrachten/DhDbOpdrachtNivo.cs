namespace DhDbData.Opdrachten
{
    /// <summary>
    /// Partitieniveaus van een opdracht buiten de echte niveaus 0..AantDbpNivo-1 (zie AldeRenOpdracht).
    /// </summary>
    internal static class enumMemDbpNiveau
    {
        internal const byte NivoInMem = 252;        // opdracht is afgerond
        internal const byte NivoNietAanwezig = 253; // nog geen niveau
    }

    internal static class DhDbActieNivo
    {
        internal const byte GeenActiviteit = 255;   // geen actieniveau gezet
    }
}
