/*
 * Holds a named entry with a per-scale on/off array, a 3D flag and a list of layer entries. Both
 * filled-in constructors pass the layer entries through PreprocessInvalslagen, which translates
 * main and sub keys through two fixed lookup tables and can turn one entry into two. Equals and
 * GetHashCode cover all four properties, with the array and list compared element by element in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
    public class OudeInvalshoek
    {
        public string Naam { get; set; }
        public bool[] Schalen { get; set; }
        public List<string> TeVerwijderenLagen { get; set; }
        public bool Is3DInvalshoek { get; set; }

        public OudeInvalshoek() { }

        public OudeInvalshoek(string naam, int schaalIndex, bool is3DInvalshoek, IEnumerable<string> teVerwijderenLagen)
        {
            Naam = naam;
            // Always 15 scale slots with only schaalIndex set; schaalIndex must be 0 to 14 or the
            // assignment throws IndexOutOfRangeException.
            Schalen = new bool[15];
            Schalen[schaalIndex] = true;
            Is3DInvalshoek = is3DInvalshoek;
            TeVerwijderenLagen = PreprocessInvalslagen(teVerwijderenLagen);
        }

        public OudeInvalshoek(string naam, bool[] schalen, bool is3DInvalshoek, IEnumerable<string> teVerwijderenLagen)
        {
            Naam = naam;
            // The caller's array is stored by reference, so later changes to it show up in Equals
            // and GetHashCode.
            Schalen = schalen;
            Is3DInvalshoek = is3DInvalshoek;
            TeVerwijderenLagen = PreprocessInvalslagen(teVerwijderenLagen);
        }

        /// <summary>
        /// Each entry is split at '.', and only the first two pieces are used. A sub part found in
        /// mSubLagen yields two entries, one with the raw key and one with the mapped name, while
        /// an unknown sub part is dropped. A main part found in mLetterLagen is replaced by its
        /// code. E.g. "3.1" becomes ["ZA.1", "ZA.Standaard"] and "999.4x" becomes "999".
        /// </summary>
        public static List<string> PreprocessInvalslagen(IEnumerable<string> lagen)
        {
            return lagen.SelectMany(laag =>
            {
                string hoofdLaag = "";
                string subLaag = null;
                if (laag.Contains('.'))
                {
                    hoofdLaag = laag.Split('.')[0];
                    subLaag = laag.Split('.')[1];
                }
                else
                {
                    hoofdLaag = laag;
                }
                var lijst = new List<string>();
                if (subLaag != null && mSubLagen.ContainsKey(subLaag))
                {
                    lijst.Add(subLaag);
                    lijst.Add(mSubLagen[subLaag]);
                }
                // The lookup strips "behalve " first, so "behalve 5" becomes "behalve ZB"; a
                // prefixed part whose remainder is not a known key stays as is.
                if (hoofdLaag.Contains("behalve"))
                {
                    // als de laag een uitzondering is en wel een letterlaag
                    if (mLetterLagen.ContainsKey(hoofdLaag.Replace("behalve ", "")))
                    {
                        hoofdLaag = "behalve " + mLetterLagen[hoofdLaag.Replace("behalve ", "")];
                    }
                }
                else if (mLetterLagen.ContainsKey(hoofdLaag))
                {
                    hoofdLaag = mLetterLagen[hoofdLaag];
                }
                // als de lijst is gevuld dan moeten er subposities worden meegegeven
                if (lijst.Any())
                {
                    return lijst.Select(s => hoofdLaag + "." + s);
                }
                return new string[] { hoofdLaag };
            }).ToList();
        }

        public override bool Equals(Object obj)
        {
            OudeInvalshoek inv = obj as OudeInvalshoek;
            // Order matters for both Schalen and TeVerwijderenLagen, since SequenceEqual compares
            // position by position.
            return inv != null && Naam == inv.Naam && Schalen.SequenceEqual(inv.Schalen) && TeVerwijderenLagen.SequenceEqual(inv.TeVerwijderenLagen) && Is3DInvalshoek == inv.Is3DInvalshoek;
        }

        public override int GetHashCode()
        {
            // XOR ignores order, so unequal objects can share a hash, but equal objects always
            // hash alike.
            int hashCode = 0;
            hashCode = hashCode ^ Naam.GetHashCode();
            foreach (var schaal in Schalen)
            {
                hashCode = hashCode ^ schaal.GetHashCode();
            }
            foreach (var teverwijderenlaag in TeVerwijderenLagen)
            {
                hashCode = hashCode ^ teverwijderenlaag.GetHashCode();
            }
            hashCode = hashCode ^ Is3DInvalshoek.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Sub keys accepted after a '.', each mapped to a name added as a second entry.
        /// </summary>
        private static Dictionary<string, string> mSubLagen = new Dictionary<string, string>()
        {
            {"1","Standaard"},
            {"2","StandaardSpecifiek"},
            {"3","Tekst"},
            {"4","TekstSpecifiek"},
            {"5","Maat"},
            {"6","MaatSpecifiek"},
            {"7","Symbool"},
            {"8","SymboolSpecifiek"},
            {"9","Systeem"}
        };

        /// <summary>
        /// Main keys translated by PreprocessInvalslagen; keys not listed pass through unchanged.
        /// </summary>
        private static Dictionary<string, string> mLetterLagen = new Dictionary<string, string>()
        {
            {"3","ZA"},
            {"4","ZC"},
            {"5","ZB"},
            {"15","AA"},
            {"25","AB"},
            {"35","YJ"},
            {"36","YI"},
            {"46","YC"},
            {"68","YE"},
            {"102","YF"},
            {"103","YG"},
            {"106","YA"},
            {"107","YB"},
            {"108","YD"},
            {"109","K1"},
            {"110","BA"},
            {"111","BB"},
            {"112","BC"},
            {"113","BD"},
            {"114","YH"},
            {"115","YK"},
            {"117","K2"},
            {"118","BZ"},
            {"119","K3"},
            {"120","CA"},
            {"121","DA"},
            {"122","DB"},
            {"123","DC"},
            {"124","DD"},
            {"125","DE"},
            {"126","DG"},
            {"127","DH"}
        };
    }
}
