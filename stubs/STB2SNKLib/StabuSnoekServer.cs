// Stand-in for the COM library STB2SNKLib (StabuSnoekServer, the STABU "Snoek" catalogue engine) that
// BelroRia/Catalogus.cs starts on the catalogue file stabusdb.NN. That file is in the stand-in's own
// plain form: UTF-8 text, one record a line, "FUNCTIE<TAB>REGEL", where FUNCTIE is the engine function
// (Catalogus.STB_*) and REGEL the answer line, its key first. SNK_Alg gives, in file order and at most
// `aantal`, the lines of that function that start with the key; the keyword search (function 6) gives the
// lines whose text after their 7-character code holds the key, case ignored. Filter and reference are unused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace STB2SNKLib
{
    public interface StabuSnoekServer
    {
        bool SNK_Init(string Bestand);
        object SNK_Alg(int Functie, string Sleutel, int Filter, int Aantal, string Referentie);
        void FreeArray(ref object Lijst);
        void SNK_Close();
    }

    public class StabuSnoekServerClass : StabuSnoekServer
    {
        private Semax.STB2SNKLib.Catalogusbestand mBestand;

        public bool SNK_Init(string Bestand)
        {
            mBestand = File.Exists(Bestand) ? new Semax.STB2SNKLib.Catalogusbestand(Bestand) : null;
            return mBestand != null;
        }

        public object SNK_Alg(int Functie, string Sleutel, int Filter, int Aantal, string Referentie)
        {
            if (mBestand == null)
                throw new InvalidOperationException("SNK_Init is niet uitgevoerd");
            return mBestand.Zoek(Functie, Sleutel ?? "", Aantal);
        }

        public void FreeArray(ref object Lijst) { Lijst = null; }

        public void SNK_Close() { mBestand = null; }
    }
}

namespace Semax.STB2SNKLib
{
    internal class Catalogusbestand
    {
        private const int Trefwoord = 6;
        private readonly List<KeyValuePair<int, string>> mRegels = new List<KeyValuePair<int, string>>();

        public Catalogusbestand(string Bestand)
        {
            foreach (string Regel in File.ReadAllLines(Bestand))
            {
                int Tab = Regel.IndexOf('\t');
                if (Tab > 0 && int.TryParse(Regel.Substring(0, Tab), out int Functie))
                    mRegels.Add(new KeyValuePair<int, string>(Functie, Regel.Substring(Tab + 1)));
            }
        }

        public string[] Zoek(int Functie, string Sleutel, int Aantal)
        {
            return mRegels.Where(r => r.Key == Functie && (Functie == Trefwoord
                    ? r.Value.Length > 7 && r.Value.Substring(7).IndexOf(Sleutel, StringComparison.OrdinalIgnoreCase) >= 0
                    : r.Value.StartsWith(Sleutel, StringComparison.Ordinal)))
                .Select(r => r.Value).Take(Math.Max(Aantal, 0)).ToArray();
        }
    }
}
