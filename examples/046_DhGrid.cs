using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DhGrid;

namespace Examples
{
    /// <summary>
    /// Grid rij|kolom BEELD.png NAAM:SOORT,... WAARDE;WAARDE;...: a DhRijGrid (records as rows) or DhKolomGrid
    /// (records as columns) with these fields (SOORT a CelSoorten name, e.g. Tekst, Vink, TriVink, Datum) and one
    /// record per further argument. Values are read as the field's type; a value of another type is refused by
    /// the grid. Prints each record, sorts a DhRijGrid on the first field and prints again, and paints the grid
    /// to BEELD.png.
    /// </summary>
    public static class Grid
    {
        public static void Run(string[] args)
        {
            DhVeldRecordGrid G = args[0] == "kolom" ? (DhVeldRecordGrid)new DhKolomGrid() : new DhRijGrid();
            G.Size = new Size(500, 200);
            string[][] Velden = args[2].Split(',').Select(v => v.Split(':')).ToArray();
            foreach (string[] Veld in Velden)
                G.AddVeld(Veld[0], (CelSoorten)Enum.Parse(typeof(CelSoorten), Veld[1]), true, null);
            foreach (string Record in args.Skip(3))
            {
                int Index = G.AddRecord(Record);
                string[] Waarden = Record.Split(';');
                for (int v = 0; v < Velden.Length && v < Waarden.Length; v++)
                    G.HaalData(Index, v).Waarde = Lees(Waarden[v], G.GeefCelSoort(v));
            }
            Toon(G, Velden.Length);
            if (G is DhRijGrid)
            {
                ((DhRijGrid)G).SorteerVeld(0, true);
                Console.WriteLine("gesorteerd op " + Velden[0][0] + ":");
                Toon(G, Velden.Length);
            }
            // The grid control inside the user control paints the cells.
            Control Binnen = G.Controls[0];
            using (Bitmap Beeld = new Bitmap(Binnen.Width, Binnen.Height))
            {
                Binnen.DrawToBitmap(Beeld, new Rectangle(Point.Empty, Binnen.Size));
                Beeld.Save(args[1]);
            }
        }

        private static object Lees(string Tekst, CelSoorten Soort)
        {
            bool Vink;
            DateTime Datum;
            if ((Soort == CelSoorten.Vink || Soort == CelSoorten.TriVink) && bool.TryParse(Tekst, out Vink)) return Vink;
            if (Soort == CelSoorten.Datum && DateTime.TryParse(Tekst, out Datum)) return Datum;
            return Tekst.Length == 0 ? null : Tekst;
        }

        private static void Toon(DhVeldRecordGrid G, int Velden)
        {
            for (int r = 0; r < G.AantalRecords; r++)
                Console.WriteLine("  " + G.GeefRecordTag(r) + " -> " + string.Join(" | ", Enumerable.Range(0, Velden).Select(v =>
                    G.HaalData(r, v).CelSoort + "=" + (G.HaalData(r, v).Waarde ?? "(leeg)"))));
        }
    }
}
