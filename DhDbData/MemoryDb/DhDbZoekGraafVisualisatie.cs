/*
 * Gives each edge kind a weight string from "1" to "4" and a direction string. Only EboEboIn1Bot
 * is Directed; the other three are Undirected.
 */
namespace DhDbData.MemoryDb
{
    internal static class DhDbZoekGraafVisualisatie
    {
        /// <summary>
        /// These are private, so callers reach them only through the TakRichtingType_ constants.
        /// </summary>
        private const string UndirectedStr    = "Undirected";
        private const string DirectedStr      = "Directed";

        internal const string TakWeight_EboEboIn2Bots = "1";
        internal const string TakWeight_EboEboIn1Bot  = "2";
        internal const string TakWeight_BoEbo         = "3";
        internal const string TakWeight_BotBo         = "4";

        internal const string TakRichtingType_EboEboIn2Bots = UndirectedStr;
        internal const string TakRichtingType_EboEboIn1Bot  = DirectedStr;
        internal const string TakRichtingType_BoEbo         = UndirectedStr;
        internal const string TakRichtingType_BotBo         = UndirectedStr;
    }
}
