/*
 * Collects named, typed values and later copies them onto a DhBasisVariabelen list. Each
 * ZetVariabele overload stores the value with a type tag matching its parameter type, replacing
 * any earlier entry under the same key. PropageerNaarEvalVariabelen then writes the value and type
 * of each stored entry into every list variable whose name matches, ignoring case.
 */
using System.Collections.Generic;
using LorsaLin;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class EvalVariabelen
    {
        /// <summary>
        /// The default comparer is case-sensitive, so "X" and "x" are separate entries. Both match
        /// the same list variable, and whichever is propagated last wins.
        /// </summary>
        private Dictionary<string, EvalVariabele> Variabelen = new Dictionary<string, EvalVariabele>();
        internal void PropageerNaarEvalVariabelen(DhBasisVariabelen dhBasisVariabelen)
        {
            // Nested loops: every stored variable is compared with every list variable, and all
            // matches are overwritten, not just the first.
            foreach (var evalvar in Variabelen.Values)
            {
                foreach (DhBasisVariabele dhvar in (DhBasisObjectenLijst)dhBasisVariabelen)
                {
                    if (dhvar.Naam.Equals(evalvar.Naam, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        dhvar.Waarde = evalvar.Waarde;
                        dhvar.WaardeType = evalvar.WaardeType;
                    }
                }
            }
        }

        internal void ZetVariabele(string varnaam, double waarde)
        {
            ZetVariabeleMetType(varnaam, waarde, eItemWaardeType.DhDouble);
        }

        internal void ZetVariabele(string varnaam, int waarde)
        {
            ZetVariabeleMetType(varnaam, waarde, eItemWaardeType.DhInt);
        }

        internal void ZetVariabele(string varnaam, string waarde)
        {
            ZetVariabeleMetType(varnaam, waarde, eItemWaardeType.DhString);
        }

        /// <summary>
        /// The value is boxed as object; only the chosen overload decides the type tag stored with
        /// it.
        /// </summary>
        private void ZetVariabeleMetType(string varnaam, object waarde, eItemWaardeType wt)
        {
            Variabelen[varnaam] = new EvalVariabele
            {
                Naam = varnaam,
                Waarde = waarde,
                WaardeType = wt
            };
        }
    }

    /// <summary>
    /// Plain holder for one name, boxed value and type tag.
    /// </summary>
    class EvalVariabele
    {
        public string Naam { get; set; }
        public object Waarde { get; set; }
        public eItemWaardeType WaardeType { get; set; }
    }
}
