/*
 * Maps a construction year to a fixed default value for each building element. Most methods walk
 * ascending year bands with inclusive upper bounds and return the value of the first band the year
 * fits. The methods share no state, and only the panel method calls another one: it reuses the
 * facade value for one band. Any int is accepted, so years before the first bound land in the
 * oldest band and years after the last bound land in the final else.
 */
namespace Regelgeving.Common {
    public static class DefaultValues {
        /// <summary>
        /// Bounds are inclusive, so 1964 returns 0.33 while 1965 returns 0.17. Any year from 2014
        /// on, however far ahead, takes the final 3.5.
        /// </summary>
        public static double MinimalRcFloor(int ConstructionYear) {
            double MinimalRcFloor;
            if (ConstructionYear <= 1945) {
                MinimalRcFloor = 0.15;
            } else if (ConstructionYear <= 1964) {
                MinimalRcFloor = 0.33;
            } else if (ConstructionYear <= 1974) {
                MinimalRcFloor = 0.17;
            } else if (ConstructionYear <= 1982) {
                MinimalRcFloor = 0.52;
            } else if (ConstructionYear <= 1987) {
                MinimalRcFloor = 1.3;
            } else if (ConstructionYear <= 1991) {
                MinimalRcFloor = 1.3;
            } else if (ConstructionYear <= 1999) {
                MinimalRcFloor = 2.5;
            } else if (ConstructionYear <= 2005) {
                MinimalRcFloor = 2.5;
            } else if (ConstructionYear <= 2013) {
                MinimalRcFloor = 2.5;
            } else {
                MinimalRcFloor = 3.5;
            }
            return MinimalRcFloor;
        }
        /// <summary>
        /// Uses the same band bounds as the floor method but its own values; for example, 1988
        /// returns 2.0 here, whereas the floor method gives 1.3 for that year.
        /// </summary>
        public static double MinimalRcRoof(int ConstructionYear) {
            double MinimalRcRoof;
            if (ConstructionYear <= 1945) {
                MinimalRcRoof = 0.22;
            } else if (ConstructionYear <= 1964) {
                MinimalRcRoof = 0.35;
            } else if (ConstructionYear <= 1974) {
                MinimalRcRoof = 0.86;
            } else if (ConstructionYear <= 1982) {
                MinimalRcRoof = 1.3;
            } else if (ConstructionYear <= 1987) {
                MinimalRcRoof = 1.3;
            } else if (ConstructionYear <= 1991) {
                MinimalRcRoof = 2.0;
            } else if (ConstructionYear <= 1999) {
                MinimalRcRoof = 2.5;
            } else if (ConstructionYear <= 2005) {
                MinimalRcRoof = 2.5;
            } else if (ConstructionYear <= 2013) {
                MinimalRcRoof = 2.5;
            } else {
                MinimalRcRoof = 3.5;
            }
            return MinimalRcRoof;
        }
        /// <summary>
        /// MinimalRcPanel calls this for years 1965 to 1974, so changing that band here also
        /// changes the panel result.
        /// </summary>
        public static double MinimalRcFacade(int ConstructionYear) {
            double MinimalRcFacade;
            if (ConstructionYear <= 1945) {
                MinimalRcFacade = 0.19;
            } else if (ConstructionYear <= 1964) {
                MinimalRcFacade = 0.35;
            } else if (ConstructionYear <= 1974) {
                MinimalRcFacade = 0.43;
            } else if (ConstructionYear <= 1982) {
                MinimalRcFacade = 1.3;
            } else if (ConstructionYear <= 1987) {
                MinimalRcFacade = 1.3;
            } else if (ConstructionYear <= 1991) {
                MinimalRcFacade = 2.0;
            } else if (ConstructionYear <= 1999) {
                MinimalRcFacade = 2.5;
            } else if (ConstructionYear <= 2005) {
                MinimalRcFacade = 2.5;
            } else if (ConstructionYear <= 2013) {
                MinimalRcFacade = 2.5;
            } else {
                MinimalRcFacade = 3.5;
            }
            return MinimalRcFacade;
        }
        public static double MinimalRcPanel(int ConstructionYear) {
            // This starting value is what every year after 1974 returns, because no later branch
            // overwrites it; for example, 2010 yields 0.04.
            double MinimalRcPanel = 0.04;
            if (ConstructionYear <= 1945) {
                MinimalRcPanel = 0.04;
            } else if (ConstructionYear <= 1964) {
                MinimalRcPanel = 0.23;
            } else if (ConstructionYear <= 1974) {
                // Delegates to the facade bands; for 1970 the facade method reaches its 1974 band
                // and returns 0.43.
                MinimalRcPanel = MinimalRcFacade(ConstructionYear);
            }
            return MinimalRcPanel;
        }
        public static double MinimalUGlass(int ConstructionYear) {
            double MinimalUGlass;
            // A single cutoff splits the years: 1999 returns 5.1 and 2000 returns 2.9.
            if (ConstructionYear <= 1999) {
                MinimalUGlass = 5.1;
            } else {
                MinimalUGlass = 2.9;
            }
            return MinimalUGlass;
        }
        /// <summary>
        /// The year parameter is not read, so every call returns 3.4 whatever year is passed.
        /// </summary>
        public static double MinimalUDoor(int ConstructionYear) {
            return 3.4;
        }
    }
}
