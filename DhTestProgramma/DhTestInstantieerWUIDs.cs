/*
 * Writes every instance handed to TestDezeInstantie, whatever its popularity, to a file under
 * DhTestConfig.ReferentieFolder in a sub-folder named after TestNaam. The file name is made from
 * the instance name. The empty return reports no fault for any instance.
 */
using System;
using System.Data.Odbc;
using System.IO;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhDocument;
using DhObject;

namespace DhTestProgramma {
    class DhTestInstantieerWUIDs : DhTestInstantieerAlles {
        public override string TestNaam {
            get { return "Instantieer alle standaard WUIDs"; }
        }

        public override string AanspreekPersoon {
            get { return "Henk Smit"; }
        }

        public override string HelpTekst() {
            return "Als een WUID ergens een berekende eigenschap heeft en in de schaduw niet, dan wordt hij gelogd";
        }

        public override bool JuistePopulariteit(DhDbObject DbObject) {
            return true; // Checken op alle objecten.
        }

        public override string TestDezeInstantie(DhInstantie Instantie) {
            String fout = Instantie.Naam;
            // Turns the instance name into a valid file name before it is combined into the path.
            fout = DhBestandsSysteem.MaakGeldigeBestandsNaam(fout, "binwuid", false);

            fout = Path.Combine(Path.Combine(DhTestConfig.ReferentieFolder, TestNaam), fout);

            // Sets the instance log file to this test's LogFile before writing.
            DhInstantie.ZetLogFile(LogFile);
            Instantie.WriteWuid(fout);

            return "";
        }
    }
}
