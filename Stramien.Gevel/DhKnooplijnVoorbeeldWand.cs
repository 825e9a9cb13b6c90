/*
 * Holds the thickness and alignment values of a sample cavity wall as nine settable numbers, each
 * of which the constructor fills with a default.
 */
using DhGeometrie;
using DhInvoegen;
using LantaLio;
using DhStramien;
using DhGeometrieBewerkingen;
using LorsaLin;

namespace Stramien.Gevel
{
    public class DhKnooplijnVoorbeeldWand
    {
        public DhKnooplijnVoorbeeldWand()
        {
            DikteBuitenBlad = 100;
            UitlijningBuitenBlad = 0;
            DikteBinnenBlad = 100;
            UitlijningBinnenBlad = -70;
            DikteLuchtSpouw = 70;
            DikteIsolatie = 50;
            // The default Uitlijning of 170 equals the default outer-leaf thickness 100 plus the
            // cavity 70, and the inner-leaf alignment of -70 is minus that cavity.
            Uitlijning = 170;
            DikteNaIsolatieBuiten = 120;
            DikteNaIsolatieBinnen = 160;
        }

        public double DikteBuitenBlad { get; set; }
        public double UitlijningBuitenBlad { get; set; }
        public double DikteBinnenBlad { get; set; }
        public double UitlijningBinnenBlad { get; set; }
        public double DikteIsolatie { get; set; }
        public double DikteLuchtSpouw { get; set; }
        public double Uitlijning { get; set; }
        public double DikteNaIsolatieBuiten { get; set; }
        public double DikteNaIsolatieBinnen { get; set; }
    }
}
