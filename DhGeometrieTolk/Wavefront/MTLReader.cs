/*
 * Reads a Wavefront material library from a file or text reader into a read-only list of
 * materials. Parse walks the text line by line and passes each statement to a private Bieb
 * builder. Bieb tracks the material opened by the latest newmtl line and applies colour, opacity,
 * texture and bump settings to it. Every statement other than a comment or newmtl is also stored
 * raw under its command word. The finished materials go to the private constructor, which builds a
 * parallel name list, and afterwards materials can be looked up by name, copied and queried for
 * any raw statement.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;

namespace DhGeometrieTolk.Wavefront
{
    /// <summary>
    /// Instances come only from Load, since the constructor is private; both exposed lists are
    /// read-only once loading has finished.
    /// </summary>
    public sealed class MTLReader
    {
        private const string cPrefixCommentaar = "#";
        private const string cRegexPatternCommentaar = @"^# ?(.*)";
        /// <summary>
        /// Each keyword prefix ends in a space, so a keyword must be followed by a space, not a
        /// tab, to be recognised; a bare keyword with nothing after it falls through to the generic
        /// pattern, which then fails with a FormatException.
        /// </summary>
        private const string cPrefixMateriaalNaam = "newmtl ";
        private const string cRegexPatternMateriaalNaam = @"^newmtl +([^ ]+)";
        private const string cPrefixKleur = "Kd ";
        /// <summary>
        /// Matches exactly three numeric tokens with nothing after them; each captured group keeps
        /// its leading spaces, which the Float number style in ParseKleur accepts.
        /// </summary>
        private const string cRegexPatternKleur = @"^Kd( +[\d|\.|\+|\-|e]+)( +[\d|\.|\+|\-|e]+)( +[\d|\.|\+|\-|e]+)$";
        private const string cPrefixOpaciteit = "d ";
        private const string cRegexPatternOpaciteit = @"^d( +[\d|\.|\+|\-|e]+)$";
        private const string cPrefixTextuurbestand = "map_Kd ";
        private const string cRegexPatternTextuurbestand = @"^map_Kd +([^ ]+)";
        private const string cPrefixBumpmapbestand = "bump ";
        private const string cRegexPatternBumpmapbestand = @"^bump +([^ ]+)";
        /// <summary>
        /// Splits any statement into its first space-free word and the rest of the line, e.g. "Ns
        /// 96.0" gives "Ns" and "96.0".
        /// </summary>
        private const string cRegexPatternGenerischStatement = @"^([^ ]+) +(.*)";

        public static string FileTypeDescription { get { return "Wavefront Material Library"; } }
        public static string FileTypeExtension { get { return ".mtl"; } }

        private readonly ReadOnlyCollection<Materiaal> mMateriaalLijst;
        private readonly ReadOnlyCollection<string> mMateriaalNaamLijst;
        public ReadOnlyCollection<Materiaal> MateriaalLijst { get { return mMateriaalLijst; } }
        public ReadOnlyCollection<string> MateriaalNaamLijst { get { return mMateriaalNaamLijst; } }

        /// <summary>
        /// The name list is filled in the same order as the material list, so MateriaalNaamLijst[i]
        /// is the name of MateriaalLijst[i].
        /// </summary>
        private MTLReader(ReadOnlyCollection<Materiaal> MateriaalLijst) {
            mMateriaalLijst = MateriaalLijst; // Niet copieren om pointer-stabiliteit te bewaren.
            List<string> NaamLijst = new List<string>();
            foreach (Materiaal M in MateriaalLijst) NaamLijst.Add(M.MateriaalNaam);
            mMateriaalNaamLijst = NaamLijst.AsReadOnly();
        }

        [System.Diagnostics.DebuggerDisplay("Wavefront MTL Materiaal, MateriaalNaam={MateriaalNaam}")]
        public sealed class Materiaal
        {
            public static readonly string DefaultMateriaalNaam = string.Empty;

            private readonly string mMateriaalNaam;
            /// <summary>
            /// Starts as opaque white, so a material without Kd or d lines reports colour
            /// 255,255,255 and opacity 1.0.
            /// </summary>
            private Color mKleurRGBA = Color.White;
            private string mTextuurbestand = null;
            private string mBumpmapbestand = null;
            /// <summary>
            /// Raw text of every statement in the material, keyed by its command word, including
            /// Kd, d, map_Kd and bump lines; keys are unique per material and compare
            /// case-sensitively.
            /// </summary>
            private readonly Dictionary<string, string> mGenerischeStatements = new Dictionary<string,string>();

            public string MateriaalNaam { get { return mMateriaalNaam; } }
            public Color KleurRGBA { get { return mKleurRGBA; } }
            public Color KleurRGB { get { return Color.FromArgb(255, mKleurRGBA); } }
            /// <summary>
            /// Maps the alpha byte back to 0..1; after "d 0.5" the byte is 128, so this yields
            /// about 0.502, not exactly 0.5.
            /// </summary>
            public double Opaciteit { get { return ((double)mKleurRGBA.A) / 255.0; } }
            public double Transparantie { get { return 1.0 - Opaciteit; } }
            public string Textuurbestand { get { return mTextuurbestand; } }
            public string Bumpmapbestand { get { return mBumpmapbestand; } }

            internal Materiaal(string MateriaalNaam) {
                this.mMateriaalNaam = MateriaalNaam;
            }

            /// <summary>
            /// The statement dictionary is duplicated so that a copy and its source never share raw
            /// statements; Color is a value type and strings are immutable, so the other fields can
            /// be assigned directly.
            /// </summary>
            internal Materiaal(Materiaal Ander)
            {
                this.mMateriaalNaam = Ander.mMateriaalNaam;
                this.mKleurRGBA = Ander.mKleurRGBA;
                this.mTextuurbestand = Ander.mTextuurbestand;
                this.mBumpmapbestand = Ander.mBumpmapbestand;
                this.mGenerischeStatements = new Dictionary<string, string>(Ander.mGenerischeStatements);
            }

            public Materiaal Copy()
            {
                return new Materiaal(this);
            }

            /// <summary>
            /// Returns the raw data text stored for the command word, or null when the material had
            /// no such line; lookup is case-sensitive, so "kd" does not find a Kd line.
            /// </summary>
            public string GetData(string Commando) {
                string Retval;
                if (mGenerischeStatements.TryGetValue(Commando, out Retval)) return Retval;
                else return null;
            }

            /// <summary>
            /// Each channel is clamped to 0..1 and scaled to a byte, rounding halves away from
            /// zero: "Kd 0.5 0.25 1.5" gives 127.5 → 128, 63.75 → 64 and 255. The current alpha is
            /// kept, so Kd and d lines may come in either order.
            /// </summary>
            internal void SetKleur(double R, double G, double B) {
                R = Math.Max(Math.Min(R, 1.0), 0.0);
                byte RR = (byte)Math.Round(R * 255.0, MidpointRounding.AwayFromZero);
                G = Math.Max(Math.Min(G, 1.0), 0.0);
                byte GG = (byte)Math.Round(G * 255.0, MidpointRounding.AwayFromZero);
                B = Math.Max(Math.Min(B, 1.0), 0.0);
                byte BB = (byte)Math.Round(B * 255.0, MidpointRounding.AwayFromZero);
                mKleurRGBA = Color.FromArgb(mKleurRGBA.A, RR, GG, BB);
            }
            /// <summary>
            /// Clamped and rounded like the colour channels, then written into alpha only, keeping
            /// RGB; "d 1.2" becomes 255 and "d -0.1" becomes 0.
            /// </summary>
            internal void SetOpaciteit(double Opaciteit) {
                Opaciteit = Math.Max(Math.Min(Opaciteit, 1.0), 0.0);
                byte AA = (byte)Math.Round(Opaciteit * 255.0, MidpointRounding.AwayFromZero);
                mKleurRGBA = Color.FromArgb(AA, mKleurRGBA);
            }
            internal void SetTextuurbestand(string Bestandsnaam) {
                mTextuurbestand = Bestandsnaam;
            }
            internal void SetBumpmapbestand(string Bestandsnaam) {
                mBumpmapbestand = Bestandsnaam;
            }
            /// <summary>
            /// A repeated command word within one material throws; this also covers Kd, d, map_Kd
            /// and bump, because Parse passes those lines here as well.
            /// </summary>
            internal void AddStatement(string Commando, string Data) {
                string OudeData;
                if (mGenerischeStatements.TryGetValue(Commando, out OudeData)) {
                    throw new Exception("Herdefinitie van bestaand commando \"" + Commando + "\" gepoogd in materiaal \"" + mMateriaalNaam + "\".");
                }
                mGenerischeStatements.Add(Commando, Data);
            }
        }

        /// <summary>
        /// Mutable builder used only while parsing: it holds every material by name and remembers
        /// the one that following statements apply to.
        /// </summary>
        private class Bieb
        {
            /// <summary>
            /// Null until the first newmtl; every setter throws while it is null, so any statement
            /// before the first newmtl aborts the load.
            /// </summary>
            private Materiaal mActiefMateriaal = null;
            private readonly Dictionary<string, Materiaal> mMateriaalDict = new Dictionary<string, Materiaal>();

            public Bieb() { }

            /// <summary>
            /// Names compare case-sensitively, so "Rood" and "rood" are two materials, while an
            /// exact repeat throws. The new material becomes the target of all following
            /// statements.
            /// </summary>
            public void StartMateriaal(string MateriaalNaam) {
                Materiaal AlBestaande;
                if (mMateriaalDict.TryGetValue(MateriaalNaam, out AlBestaande)) {
                    throw new Exception("Herdefinitie van bestaand materiaal \"" + MateriaalNaam + "\" gepoogd.");
                }
                Materiaal NieuwMateriaal = new Materiaal(MateriaalNaam);
                mMateriaalDict.Add(MateriaalNaam, NieuwMateriaal);
                mActiefMateriaal = NieuwMateriaal;
            }
            public Materiaal GetMateriaal(string MateriaalNaam) {
                Materiaal Retval;
                mMateriaalDict.TryGetValue(MateriaalNaam, out Retval);
                return Retval;
            }
            /// <summary>
            /// Returns a fresh list in the dictionary's enumeration order.
            /// </summary>
            public ReadOnlyCollection<Materiaal> GetMaterialen() {
                List<Materiaal> Retval = new List<Materiaal>(mMateriaalDict.Values);
                return Retval.AsReadOnly();
            }
            public void SetKleur(double R, double G, double B) {
                if (mActiefMateriaal == null) throw new Exception("Er is geen materiaal actief.");
                mActiefMateriaal.SetKleur(R, G, B);
            }
            public void SetOpaciteit(double Opaciteit) {
                if (mActiefMateriaal == null) throw new Exception("Er is geen materiaal actief.");
                mActiefMateriaal.SetOpaciteit(Opaciteit);
            }
            public void SetTextuurbestand(string Bestandsnaam) {
                if (mActiefMateriaal == null) throw new Exception("Er is geen materiaal actief.");
                mActiefMateriaal.SetTextuurbestand(Bestandsnaam);
            }
            public void SetBumpmapbestand(string Bestandsnaam) {
                if (mActiefMateriaal == null) throw new Exception("Er is geen materiaal actief.");
                mActiefMateriaal.SetBumpmapbestand(Bestandsnaam);
            }
            public void AddStatement(string Commando, string Data) {
                if (mActiefMateriaal == null) throw new Exception("Er is geen materiaal actief.");
                mActiefMateriaal.AddStatement(Commando, Data);
            }
        }

        /// <summary>
        /// The file is opened read-only and closed by the using blocks on every path. Any failure
        /// is wrapped with the file name, including errors Load(TextReader) has already wrapped, so
        /// a parse error's original cause sits two InnerException levels deep.
        /// </summary>
        public static MTLReader Load(string Bestandsnaam) {
            try {
                using (FileStream fs = new FileStream(Bestandsnaam, FileMode.Open, FileAccess.Read)) {
                    using (TextReader tr = new StreamReader(fs)) {
                        return Load(tr);
                    }
                }
            } catch (Exception fout) {
                throw new Exception("Het Wavefront MTL-bestand \"" + Bestandsnaam + "\" kon niet geladen worden.", fout);
            }
        }
        /// <summary>
        /// Leaves the reader open, so the caller must close it. Every failure, including a null
        /// reader, is rethrown wrapped in a general Exception.
        /// </summary>
        public static MTLReader Load(TextReader TekstLezer)
        {
            try {
                return new MTLReader(Parse(TekstLezer).GetMaterialen());
            }
            catch (Exception fout) {
                throw new Exception("Het Wavefront OBJ-bestand kon niet geladen worden.", fout);
            }
        }
        private static Bieb Parse(TextReader TekstLezer) {
            if (TekstLezer == null) throw new ArgumentNullException("Geen text-reader aangeleverd.");
            Bieb Data = new Bieb();
            string Regel;
            while ((Regel = TekstLezer.ReadLine()) != null) {
                // Surrounding white space is removed first, so indented lines are still recognised
                // by their prefixes.
                Regel = Regel.Trim();
                if (string.IsNullOrWhiteSpace(Regel)) continue;
                // Comment lines are discarded, since ParseCommentaar does nothing with them.
                if (Regel.StartsWith(cPrefixCommentaar)) ParseCommentaar(Regel, Data);
                else if (Regel.StartsWith(cPrefixMateriaalNaam)) ParseMateriaalnaam(Regel, Data);
                else {
                    if (Regel.StartsWith(cPrefixKleur)) ParseKleur(Regel, Data);
                    else if (Regel.StartsWith(cPrefixOpaciteit)) ParseOpaciteit(Regel, Data);
                    else if (Regel.StartsWith(cPrefixTextuurbestand)) ParseTextuurbestand(Regel, Data);
                    else if (Regel.StartsWith(cPrefixBumpmapbestand)) ParseBumpmapbestand(Regel, Data);

                    // Runs after whichever specific parser matched, so every statement, known or
                    // not, is also stored raw: "Ns 96" is only stored here, while "Kd 1 0 0" both
                    // sets the colour and is stored under "Kd".
                    ParseGenerischStatement(Regel, Data);
                }
            }
            return Data;
        }
        private static void ParseCommentaar(string Regel, Bieb Data) {

        }
        private static void ParseMateriaalnaam(string Regel, Bieb Data) {
            Match m = Regex.Match(Regel, cRegexPatternMateriaalNaam);
            if (!m.Success) throw new FormatException("Ongeldige definitie in regel \"" + Regel + "\".");

            // Only the first space-free word after newmtl is used; the rest of the line is
            // ignored.
            string MateriaalNaam = m.Groups[1].Value;
            
            Data.StartMateriaal(MateriaalNaam);
        }
        private static void ParseKleur(string Regel, Bieb Data) {
            Match m = Regex.Match(Regel, cRegexPatternKleur);
            if (!m.Success) throw new FormatException("Ongeldige definitie in regel \"" + Regel + "\".");

            double[] Kleurwaarde = new double[3];
            for (int i = 0; i < 3; i++) {
                double tmp;
                // Parsed with the invariant culture, so a dot is the decimal separator whatever
                // the system locale; the regex admits strings such as "1-2", which TryParse
                // rejects, hence this second check.
                if (!double.TryParse(m.Groups[i + 1].Value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out tmp)) {
                    throw new FormatException("Ongeldige kleurkanaalwaarde in regel \"" + Regel + "\".");
                }
                Kleurwaarde[i] = tmp;
            }
            Data.SetKleur(Kleurwaarde[0], Kleurwaarde[1], Kleurwaarde[2]);
        }
        private static void ParseOpaciteit(string Regel, Bieb Data) {
            Match m = Regex.Match(Regel, cRegexPatternOpaciteit);
            if (!m.Success) throw new FormatException("Ongeldige definitie in regel \"" + Regel + "\".");

            double Waarde;
            if (!double.TryParse(m.Groups[1].Value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out Waarde)) {
                throw new FormatException("Ongeldige waarde in regel \"" + Regel + "\".");
            }
            Data.SetOpaciteit(Waarde);
        }
        private static void ParseTextuurbestand(string Regel, Bieb Data) {
            Match m = Regex.Match(Regel, cRegexPatternTextuurbestand);
            if (!m.Success) throw new FormatException("Ongeldige definitie in regel \"" + Regel + "\".");

            // Only the first space-free word after map_Kd is kept, so a file name containing
            // spaces is cut at the first space; bump lines are handled the same way.
            string Bestandsnaam = m.Groups[1].Value;
            
            Data.SetTextuurbestand(Bestandsnaam);
        }
        private static void ParseBumpmapbestand(string Regel, Bieb Data) {
            Match m = Regex.Match(Regel, cRegexPatternBumpmapbestand);
            if (!m.Success) throw new FormatException("Ongeldige definitie in regel \"" + Regel + "\".");

            string Bestandsnaam = m.Groups[1].Value;
            
            Data.SetBumpmapbestand(Bestandsnaam);
        }
        private static void ParseGenerischStatement(string Regel, Bieb Data) {
            Match m = Regex.Match(Regel, cRegexPatternGenerischStatement);
            if (!m.Success) throw new FormatException("Ongeldige definitie in regel \"" + Regel + "\".");

            string Commando = m.Groups[1].Value;
            string CmdData = m.Groups[2].Value;

            Data.AddStatement(Commando, CmdData);
        }

        /// <summary>
        /// Linear search over a copy of the list. Returns the single match, since Parse forbids
        /// duplicate names, or null when no material has that exact, case-sensitive name.
        /// </summary>
        public Materiaal GetMateriaal(string MateriaalNaam) {
            List<Materiaal> temp = new List<Materiaal>(mMateriaalLijst);
            return temp.Find(Mat => (Mat.MateriaalNaam == MateriaalNaam));
        }
    }
}
