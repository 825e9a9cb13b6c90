using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DhGeometrie;
using Sprache;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// One layer of a view definition: visible or not, its nine sublayers, scale overrides (a
    /// scale drawn as another) and optional line, face and text colours. Written as one line,
    /// e.g. "x  12 xxx xx xxx 1:50 =&gt; 1:100 lijn=#FF0000", which InvalshoekParser.Laag reads.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Write()}")]
    public class InvalshoekLaag
    {
        public const int AantalSublagen = 9;

        public int Nummer { get; private set; }
        public bool Zichtbaar { get; set; }
        public bool[] Sublagen { get; private set; }
        public Color? LijnKleur { get; set; }
        public Color? VlakKleur { get; set; }
        public Color? TekstKleur { get; set; }
        public ObservableDictionary<int, int> SchaalOverrides { get; private set; }

        public InvalshoekLaag(int nummer, bool zichtbaar, IEnumerable<bool> sublagen, Color? lijnKleur, Color? vlakKleur, Color? tekstKleur, ObservableDictionary<int, int> schaalOverrides)
        {
            Nummer = nummer;
            Zichtbaar = zichtbaar;
            Sublagen = sublagen.ToArray();
            LijnKleur = lijnKleur;
            VlakKleur = vlakKleur;
            TekstKleur = tekstKleur;
            SchaalOverrides = schaalOverrides ?? new ObservableDictionary<int, int>();
        }

        /// <summary>
        /// A layer as it stands when a definition does not mention it: visible, all sublayers on.
        /// </summary>
        public static InvalshoekLaag Default(int nummer)
        {
            return new InvalshoekLaag(nummer, true, Enumerable.Repeat(true, AantalSublagen), null, null, null, new ObservableDictionary<int, int>());
        }

        /// <summary>
        /// A visible layer without colours or scale overrides; its sublayers do not count, so a
        /// definition does not write such a layer.
        /// </summary>
        public bool IsDefault()
        {
            return Zichtbaar && LijnKleur == null && VlakKleur == null && TekstKleur == null
                && SchaalOverrides.All(kv => kv.Key == kv.Value);
        }

        public string Write()
        {
            var kleuren = new[] { ("lijn", LijnKleur), ("vlak", VlakKleur), ("tekst", TekstKleur) }
                .Where(kleur => kleur.Item2.HasValue)
                .Select(kleur => $"{kleur.Item1}=#{kleur.Item2.Value.R:X2}{kleur.Item2.Value.G:X2}{kleur.Item2.Value.B:X2}");
            var overrides = SchaalOverrides.Select(kv => DhGeSchaalSet.GeefSchaalNaam(kv.Key) + " => " + DhGeSchaalSet.GeefSchaalNaam(kv.Value));
            return (Zichtbaar ? "x" : " ") + Nummer.ToString().PadLeft(4) + " " + new string(Sublagen.Select(sublaag => sublaag ? 'x' : ' ').ToArray())
                + " " + string.Join(", ", overrides) + " " + string.Join(", ", kleuren);
        }

        public static InvalshoekLaag Read(string regel)
        {
            return InvalshoekParser.Laag.Parse(regel);
        }

        public InvalshoekLaag Copy()
        {
            return new InvalshoekLaag(Nummer, Zichtbaar, Sublagen, LijnKleur, VlakKleur, TekstKleur,
                new ObservableDictionary<int, int>(SchaalOverrides.Select(kv => new ObservableKeyValuePair<int, int>(kv.Key, kv.Value))));
        }
    }
}
