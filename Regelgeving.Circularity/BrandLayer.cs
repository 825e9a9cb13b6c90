using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Regelgeving.Circularity
{
    /// <summary>
    /// Based on the categorisation on <a href="https://www.rivm.nl/documenten/wind-gebruiksduur-en-back-casting-circulaire-gebouwen">https://www.rivm.nl/documenten/wind-gebruiksduur-en-back-casting-circulaire-gebouwen</a>
    /// Site --> Grond, infra, installaties
    /// Structure --> Fundering, skelet
    /// Skin --> Omhullende delen
    /// Services --> Drukvaten, installaties
    /// Space plan --> Inbouw, afwerking
    /// Stuff --> Inventaris, meubilair 
    /// </summary>
    static class BrandLayer
    {
        // Categorising objects:
        // https://www.leidraad.indego.eu/duurzaamheid/duurzaamheidsparameters/circulaire-economie/
        //: Site (Acretion) +
        // +Services (life: 0-20years)
        // +Skin (life: 50-80years)
        // +Structure (long life: 100years)
        // +Space plan (life: 5-10years)
        // +Stuff (10years)
        /// <summary>
        /// Listing possible layers
        /// </summary>
        public const int SITE = 1;
        /// <summary>
        /// Layer values follow SITE=1 upward; getLayer returns 0 for any code found in none of the
        /// six lists, so 0 must stay free.
        /// </summary>
        public const int STRUCTURE = 2;
        public const int SKIN = 3;
        public const int SERVICES = 4;
        public const int SPACE_PLAN = 5;
        public const int STUFF = 6;

        /// <summary>
        /// boolean compiled from csv to check if .csv has been read yet 
        /// </summary>
        public static bool csvLoad;
        /// <summary>
        /// list compiled from csv which holds all NLSfb codes for site
        /// </summary>
        public static List<string> listSite;
        /// <summary>
        /// list compiled from csv which holds all NLSfb codes for structure
        /// </summary>
        public static List<string> listStructure;
        /// <summary>
        /// list compiled from csv which holds all NLSfb codes for skin
        /// </summary>
        public static List<string> listSkin;
        /// <summary>
        /// list compiled from csv which holds all NLSfb codes for services/mep
        /// </summary>
        public static List<string> listServices;
        /// <summary>
        /// list compiled from csv which holds all NLSfb codes for space plan
        /// </summary>
        public static List<string> listSpacePlan;
        /// <summary>
        /// list compiled from csv which holds all NLSfb codes for stuff
        /// </summary>
        public static List<string> listStuff;

        /// <summary>
        /// categoirses an object based on its NLSfb code into 1 oof 6 brand layer groups
        /// </summary>
        /// <param name="NLSfb">Any NLSfb code</param>
        /// <returns>Layer group (1-6) based on csv inputs</returns>
        public static int getLayer(string NLSfb)
        {
            // Lists are checked in layer order, so a code that appears under two layers in the csv
            // resolves to the lower-numbered layer. All lists are null until loadCSV has run, so
            // calling this first throws.
            if (listSite.Contains(NLSfb))
                return SITE;
            if (listStructure.Contains(NLSfb))
                return STRUCTURE;
            if (listSkin.Contains(NLSfb))
                return SKIN;
            if (listServices.Contains(NLSfb))
                return SERVICES;
            if (listSpacePlan.Contains(NLSfb))
                return SPACE_PLAN;
            if (listStuff.Contains(NLSfb))
                return STUFF;
            return 0; // if not listed, changed to 0
        }

        /// <summary>
        /// takes the embedded .csv file and splits it into the 6 brand shearing layers
        /// Each csv row adds its NLSfb code to the corresponding list
        /// </summary>
        public static void loadCSV()
        {
            // Loads only once per process; csvLoad is set after all lists are filled, and nothing
            // here guards two threads loading at the same time.
            if (!csvLoad)
            {
                listSite = new List<string>();
                listStructure = new List<string>();
                listSkin = new List<string>();
                listServices = new List<string>();
                listSpacePlan = new List<string>();
                listStuff = new List<string>();
                string csv = CircularityResource.NLSFB_System;
                //converts a string from the embedded csv into actual table
                using (MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(csv)))
                using (var jsonReader = new StreamReader(memStream))
                    while (!jsonReader.EndOfStream)
                    {
                        // Each row needs at least three comma-separated columns, or indexing
                        // throws; a blank line splits into one empty column and also throws.
                        string[] coloumns = jsonReader.ReadLine().Split(',');
                        // A second column of "0" means no sub-code, so 21 with 0 gives "21" while
                        // 21 with 1 gives "21.1"; lookups must use the same form.
                        string NLSfb = coloumns[1] != "0"? coloumns[0] + "." + coloumns[1] : coloumns[0];
                        // Layer names must match these spellings exactly, including the space in
                        // "Space Plan"; any other value drops the row silently.
                        switch (coloumns[2])
                        {
                            case "Site":
                                listSite.Add(NLSfb);
                                break;
                            case "Structure":
                                listStructure.Add(NLSfb);
                                break;
                            case "Skin":
                                listSkin.Add(NLSfb);
                                break;
                            case "Services":
                                listServices.Add(NLSfb);
                                break;
                            case "Space Plan":
                                listSpacePlan.Add(NLSfb);
                                break;
                            case "Stuff":
                                listStuff.Add(NLSfb);
                                break;
                        }
                    }

                // Set only after the whole table is read, so an exception mid-read leaves csvLoad
                // false and the next call rebuilds all lists from scratch.
                csvLoad = true;
            }
        }



    }
}
