/*
 * Scores the energy-label feature of a dwelling as rent points. ZetLabel turns a label text such
 * as "A++" or "Label A++" into the Energielabel enum plus a rank and a short name. BerekenPunten
 * then looks that label up in one of two points tables, chosen by the dwelling type in the model.
 * MaakSleutel writes the label and the yes/no answer as "Name=value" strings, and VulVanuitCache
 * reads them back through ZetLabel. A label must be set, either directly or from the cache, before
 * BerekenPunten can give more than 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.HuurPunten
{
    /// <summary>
    /// Huurpunten kenmerk Energielabel
    /// </summary>
    public class HuurPuntenEnergielabel : IHuurpunten
    {
        /// <summary>
        /// Fixed question texts, exposed read-only through Vraag1 and Vraag2.
        /// </summary>
        private const string cVraagOmschrijving1 = "Heeft de woning een energielabel?";        
        private const string cVraagOmschrijving2 = "Vul hieronder het energielabel van de woning in en het bijbehorende aantal punten.";

        public string Vraag1 { get { return cVraagOmschrijving1; } }
        public string Vraag2 { get { return cVraagOmschrijving2; } }

        /// <summary>
        /// Three states: null means unanswered, false means no label, true means labelled. Points
        /// are only given for true with a label set.
        /// </summary>
        public bool? HeeftEnergielabel { get; set; }

        public HuurPuntenEnergielabelEnum? Energielabel { get; set; }

        /// <summary>
        /// ZetLabel sets the rank, 1 for A++ through 9 for G, together with a short lowercase name.
        /// This class never reads either value back.
        /// </summary>
        public int LabelSelectie { get; set; }
        public string LabelSelectieNaam { get; set; }

        /// <summary>
        /// Result of BerekenPunten, reset to 0 at the start of every call.
        /// </summary>
        public double TotaalAantalPunten { get; set; } 

        /// <summary>
        /// Points tables keyed by label, empty until the first BerekenPunten call on this instance
        /// fills them.
        /// </summary>
        private Dictionary<HuurPuntenEnergielabelEnum, int> mPuntenEnergielabelEengezinswoning = new Dictionary<HuurPuntenEnergielabelEnum, int>();
        private Dictionary<HuurPuntenEnergielabelEnum, int> mPuntenEnergielabelMeergezinswoning = new Dictionary<HuurPuntenEnergielabelEnum, int>();

        public void ZetLabel(string label)
        {
            // 'Label G
            // A++, A+ A, B, C, D, E, F, of G

            if (string.IsNullOrEmpty(label)) return;
            // Matching below is exact and case-sensitive. Text such as "label a" or " A" matches
            // no branch, so the previous label, rank and name are all kept.
            string lLabel = string.Format("{0}", label);

            // Each branch accepts both the long form "Label X" and the bare letter "X".
            if (lLabel == "Label A++" || lLabel == "A++")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelAplusplus;
                this.LabelSelectie = 1;
                this.LabelSelectieNaam = "a__";
            }
            else if (lLabel == "Label A+" || lLabel == "A+")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelAplus;
                this.LabelSelectie = 2;
                this.LabelSelectieNaam = "a_";
            }
            else if (lLabel == "Label A" || lLabel == "A")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelA;
                this.LabelSelectie = 3;
                this.LabelSelectieNaam = "a";
            }
            else if (lLabel == "Label B" || lLabel == "B")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelB;
                this.LabelSelectie = 4;
                this.LabelSelectieNaam = "b";
            }
            else if (lLabel == "Label C" || lLabel == "C")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelC;
                this.LabelSelectie = 5;
                this.LabelSelectieNaam = "c";
            }
            else if (lLabel == "Label D" || lLabel == "D")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelD;
                this.LabelSelectie = 6;
                this.LabelSelectieNaam = "d";
            }
            else if (lLabel == "Label E" || lLabel == "E")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelE;
                this.LabelSelectie = 7;
                this.LabelSelectieNaam = "e";
            }
            else if (lLabel == "Label F" || lLabel == "F")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelF;
                this.LabelSelectie = 8;
                this.LabelSelectieNaam = "f";
            }
            else if (lLabel == "Label G" || lLabel == "G")
            {
                this.Energielabel = HuurPuntenEnergielabelEnum.LabelG;
                this.LabelSelectie = 9;
                this.LabelSelectieNaam = "g";
            }

            // A recognised label marks the dwelling as having a label. This method never sets the
            // flag to false.
            if (Energielabel.HasValue) HeeftEnergielabel = true;
        }

        /// <summary>
        /// Example: label B in a dwelling that is not an eengezinswoning scores 28, and in an
        /// eengezinswoning it scores 32.
        /// </summary>
        public void BerekenPunten(HuurPuntenModel model)
        {
            TotaalAantalPunten = 0;

            // The tables are filled once per instance. The Count guard prevents a second Add of
            // the same key, which would throw on a Dictionary.
            if (mPuntenEnergielabelEengezinswoning.Count == 0)
            {
                // Energielabel, aantal punten eengezinswoning
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelAplusplus, 44);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelAplus, 40);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelA, 36);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelB, 32);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelC, 22);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelD, 14);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelE, 8);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelF, 4);
                mPuntenEnergielabelEengezinswoning.Add(HuurPuntenEnergielabelEnum.LabelG, 0);
            }

            if (mPuntenEnergielabelMeergezinswoning.Count == 0)
            {
                // Energielabel, aantal punten meergezinswoning
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelAplusplus, 40);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelAplus, 36);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelA, 32);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelB, 28);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelC, 15);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelD, 11);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelE, 5);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelF, 1);
                mPuntenEnergielabelMeergezinswoning.Add(HuurPuntenEnergielabelEnum.LabelG, 0);
            }

            // When the question is unanswered, or answered with no, the points stay at the 0 set
            // above.
            if (HeeftEnergielabel.HasValue)
            {
                if (HeeftEnergielabel.Value && Energielabel.HasValue)
                {
                    // Eengezinswoning
                    if (model.SoortWoning.SoortWoningType != null && model.SoortWoning.SoortWoningType == HuurPuntenSoortWoningEnum.Eengezinswoning)
                    {
                        // Every label that ZetLabel can set has an entry in both tables, so this
                        // lookup finds a key for those values.
                        TotaalAantalPunten = mPuntenEnergielabelEengezinswoning[Energielabel.Value]; 
                    }
                    else
                    {
                        TotaalAantalPunten = mPuntenEnergielabelMeergezinswoning[Energielabel.Value];
                    }
                }
            }
        }

        /// <summary>
        /// Builds the cache entries that VulVanuitCache reads. The label is restored only if the
        /// text after '=' is one of the forms ZetLabel matches.
        /// </summary>
        public List<string> MaakSleutel()
        {
            var lSleutels = new List<string>();
            // The label entry comes before the yes/no entry. VulVanuitCache restores them in the
            // same order, so a cached "False" overrides the true set by ZetLabel.
            if (Energielabel.HasValue) lSleutels.Add(string.Format("Energielabel.Energielabel={0}", Energielabel.StringValue()));
            if (HeeftEnergielabel.HasValue) lSleutels.Add(string.Format("Energielabel.HeeftEnergielabel={0}", HeeftEnergielabel.Value));
            return lSleutels;
        }


        /// <summary>
        /// Keys are matched case-insensitively through ToLower, and only the first matching entry
        /// of each kind is used.
        /// </summary>
        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            // 'Energielabel.energielabel="Label G"
            var lResult = from q in HuurPuntenCachedData where q.ToLower().StartsWith("energielabel.energielabel") select q;
            // When no cached label entry exists, the current label is kept.
            if (lResult.ToList<string>().Count > 0)
            {
                var lEnergielabelString = lResult.ToList<string>()[0];
                // Takes the text between the first and the second '=' as the label.
                var lEnergielabel = lEnergielabelString.Split(new char[] { '=' })[1];

                // A recognised label also sets HeeftEnergielabel to true here, before the yes/no
                // entry is read below.
                this.ZetLabel(lEnergielabel);
            }

            // 'Energielabel.HeeftEnergielabel=True
            var lResult2 = from q in HuurPuntenCachedData where q.ToLower().StartsWith("energielabel.heeftenergielabel") select q;
            if (lResult2.ToList<string>().Count > 0)
            {
                // This initial value is only a placeholder for the out parameter. It is never
                // assigned when parsing fails.
                bool lHeeftEnergielabel = false;
                var lHeeftEnergielabelString = lResult2.ToList<string>()[0];
                // When the entry has no '=', IndexOf gives -1, so the whole entry is parsed.
                // TryParse then fails and the flag stays unchanged.
                if (bool.TryParse(lHeeftEnergielabelString.Substring(lHeeftEnergielabelString.IndexOf('=') + 1), out lHeeftEnergielabel))
                {
                    // bool.TryParse accepts "True" or "False" in any case, which matches the text
                    // MaakSleutel writes.
                    this.HeeftEnergielabel = lHeeftEnergielabel;
                }
            }
        }
    }
}
