namespace DhTestProgramma {
    using System;
    using CYMELIA;
    using LorsaLin;
    using DorviNo;
    using DhDbData;
    using DhObject;

    /// <summary>
    /// Runs over every instance and reports each computed, searchable property that has neither a
    /// BouwkundigBereik nor a CourantBereik.
    /// </summary>
    internal class DhTestInstantieerBerekendeZoekbareEigenschappen : DhTestInstantieerAlles {

        /// <summary>
        /// Name of this test
        /// </summary>
        public override string TestNaam {
            get { return "Berekende zoekbare eigenschappen zonder bereik"; }
        }

        /// <summary>
        /// Person you should adress for questions and/or bugs
        /// </summary>
        public override string AanspreekPersoon {
            get { return "Tom Bakker"; }
        }

        /// <summary>
        /// Function to provide info about test for help purposes.
        /// </summary>
        /// <returns>Description on what test does</returns>
        public override string HelpTekst() {
            return @"Alle berekende eigenschappen die zoekbaar zijn, moeten een bereik hebben. Overtreders worden gerapporteerd.";
        }

        public override bool JuistePopulariteit(DhDbObject DbObject) {
            return true; // Checken op alle objecten.
        }

        public override string TestDezeInstantie(DhInstantie Instantie) {
            // An empty string means the instance passed. Once any property fails, the error text
            // is returned, and every offender is still logged.
            String fout = "";
            foreach (DhItem item in Instantie.Items) {
                // Only items whose value must be computed are looked at; the type test makes the
                // cast below non-null.
                if (DhWaarde.MoetBerekend(item.WaardeStatus) && item is DhItemEigenschap) {
                    DhItemEigenschap eigenschap = item as DhItemEigenschap;
                    // Als de eigenschap zoekbaar is, dan moet hij ook BouwkundigBereik OF CourantBereik hebben.
                    // Minimaal één bereik, anders foutmelding maken.
                    // Controle op bereik is: BouwkundigBereik is Null en CourantBereik is Null.
                    // Mocht een van de twee wel een bereik hebben, dan is de test geslaagd.
                    if (eigenschap.Zoekbaar && eigenschap.BouwkundigBereik == null && eigenschap.CourantBereik == null) {
                        fout = "Berekende en zoekbare eigenschap zonder bereik";
                        // The columns are tab-separated in this order: tag, class, name, error,
                        // source, popularity, property name, object id. Note that {6} comes before
                        // {4}.
                        SchrijfNaarLog("BZEZB\t{0}\t{1}\t{2}\t{3}\t{6}\t{4}\t{5}",
                                            Instantie.Klasse.ToString(),
                                            Instantie.Naam,
                                            fout,
                                            Instantie.BronVerwijzing.ToString(),
                                            eigenschap.Naam,
                                            eigenschap.ObjectId.ToString(),
                                            Instantie.Populariteit.ToString());
                    }
                }
            }
            return fout;

        }

    }
}
