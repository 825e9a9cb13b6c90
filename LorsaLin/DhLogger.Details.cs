namespace LorsaLin
    {
    public static partial class DhLogger
        {
        /// <summary>
        /// Named log levels; LOG_Apps is the level the applications log their steps at (3, as their plain calls do).
        /// </summary>
        public enum Logging_Details
            {
            LOG_Apps = 3
            }

        public static void LogRegel(string LogTekst, Logging_Details Nivo)
            {
            LogRegel(LogTekst, (int)Nivo);
            }
        }
    }
