namespace TelroRix
{
    /// <summary>
    /// Event args voor de validatie-update. Geeft het percentage weer, als integer.
    /// </summary>
    public class DhKozijnValidatieVoortgangEventArgs
    {
        /// <summary>
        /// Percentage voortgang als integer van 0-100
        /// </summary>
        public int Percentage { get; private set; }

        /// <summary>
        /// Arg met percentage, als integer.
        /// </summary>
        /// <param name="percentage">0-100</param>
        public DhKozijnValidatieVoortgangEventArgs(int percentage)
        {
            // The range 0-100 is not checked here; callers must keep the value within it.
            Percentage = percentage;
        }
    }

    /// <summary>
    /// Event args voor het starten en beëindigen van de validatie
    /// </summary>
    public class DhKozijnValidatieVeranderdEventArgs
    {
        /// <summary>
        /// De serie die wordt gevalideerd
        /// </summary>
        public DhKozijnSerie Serie { get; private set; }

        /// <summary>
        /// Geeft aan of het begin of het einde aangegeven wordt
        /// </summary>
        public bool Start { get; set; }       

        /// <summary>
        /// The same args type marks both ends of a validation run; Start is true at the beginning
        /// and false at the end.
        /// </summary>
        public DhKozijnValidatieVeranderdEventArgs(DhKozijnSerie serie, bool start)
        {
            Serie = serie;
            // Start has a public setter, so one instance can be reused by flipping it.
            Start = start;
        }        
    }
}
