/*
 * Mutable record of correction inputs and results for one element in one room. Its constructor
 * gives every field a non-null default, so callers can read the strings or append to the lists
 * without null checks.
 */
using System.Collections.Generic;

namespace Regelgeving.GGG97
{
    public class CorrectiefactorenInfo
    {
        public string ElementNaam;
        public string ElementType;
        public string RuimteNaam;
        public double HoogteTovWegdek;
        public double AfstandTotBron;
        public string TypeBalkon;
        public double HoogteBalustrade;
        public double DiepteBalkon;
        public string Situatie;
        public List<double> Gevelstructuurfactor;
        public double DneA;
        public double AfstandReflectievlakBinnen;
        public double AfstandReflectievlakBuiten;
        public double Csk1;
        public List<double> Csk2;

        /// <summary>
        /// Strings start empty and numbers start at zero, except TypeBalkon and Situatie, which
        /// start with fixed text labels. Both lists start empty, so Gevelstructuurfactor and Csk2
        /// must be filled before any per-band index is read.
        /// </summary>
        public CorrectiefactorenInfo()
        {
            this.ElementNaam = string.Empty;
            this.ElementType = string.Empty;
            this.RuimteNaam = string.Empty;
            this.HoogteTovWegdek = 0.0;
            this.AfstandTotBron = 0.0;
            this.TypeBalkon = "geen balkon";
            this.HoogteBalustrade = 0.0;
            this.DiepteBalkon = 0.0;
            this.Situatie = "n.v.t.";
            this.Gevelstructuurfactor = new List<double>();
            this.DneA = 0.0;
            this.AfstandReflectievlakBinnen = 0.0;
            this.AfstandReflectievlakBuiten = 0.0;
            this.Csk1 = 0.0;
            this.Csk2 = new List<double>();
        }
    }
}
