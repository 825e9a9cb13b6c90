/*
 * Works out which options of a building block are possible, given values already chosen on input
 * nodes. GetEvalVariabelen turns each input value, a 1-based option number, into named variables.
 * A site reference gives a "site:" name. A building block gives every name form of it that occurs
 * in the expression, prefixed for a left or right neighbour. ZetKeuzeMogelijk sets an option's bit
 * only when the option is enabled, allowed for the typology and passes its Vereist expression.
 * BepaalGebouwbrokMag applies the same expression test to the whole block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Logging;
using LorsaLin;
using DhEval;
using CylaZo.BlokDefinitie;
using ElriTra;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public abstract class NodeMogelijkOptiesBepaler : NodeEvaluator
    {
        public string GebouwbrokExpressie { get; set; }
        public string GebouwbrokNaam { get; set; }
        public int GebouwbrokId { get; set; }
        /// <summary>
        /// Keyed by application node id. Each input value's ApplicatieNodeId must be present, or
        /// GetEvalVariabelen throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, ApplicatieNodesListElement> ApplicatieNodeIds { get; set; }
        /// <summary>
        /// Indexed by position: the typologie byte passed to ZetKeuzeMogelijk selects an element of
        /// this sequence.
        /// </summary>
        public IEnumerable<CylaZo.BlokDefinitie.Typologie> Typologieen { get; set; }

        ILog m_Logger = LogManager.GetLogger<NodeMogelijkOptiesBepaler>();

        protected bool BepaalGebouwbrokMag(List<WcGrNodeInputWaarde> nodeInputWaarden)
        {
            if (!string.IsNullOrWhiteSpace(GebouwbrokExpressie))
            {
                // A blank expression allows the block. An evaluation error or a non-boolean result
                // counts as not allowed.
                return BepaalGebouwbrokMagObvExpressie(nodeInputWaarden).Or<bool>(_ => false, b => b is bool ? (bool)b : false);
            }
            return true;
        }

        private Either<string, object> BepaalGebouwbrokMagObvExpressie(List<WcGrNodeInputWaarde> nodeInputWaarden)
        {

            var evalVariabelen = this.GetEvalVariabelen(nodeInputWaarden, GebouwbrokExpressie);
            if (!string.IsNullOrWhiteSpace(GebouwbrokExpressie))
            {
                return this.ExecuteerEval(GebouwbrokExpressie, evalVariabelen, this.GebouwbrokNaam);
            }
            else
            {
                return Either<string, object>.Right(true);
            }
        }


        protected uint ZetKeuzeMogelijk(uint mogelijkeKeuzesTotNuToe, int currentBit, bool optieUitgeschakeld, string optieVereist, string optieNaam, ObservableDictionary<Typologie, TypologieStatus> optieStatusPerTypologie, List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie)
        {
            uint result = mogelijkeKeuzesTotNuToe;

            // The typology check runs first, so the Vereist expression is evaluated only for
            // enabled options allowed for the typology. An accepted option adds ToBit(currentBit)
            // to the bits already gathered.
            if (!optieUitgeschakeld && BepaalOptieToegestaanVolgensTypologie(optieStatusPerTypologie, typologie)
                && BepaalOptieToegestaanVolgensVereistRegel(optieVereist, optieNaam, nodeInputWaarden))
            {
                var bit = currentBit.ToBit();
                result |= bit;
            }

            return result;
        }

        private bool BepaalOptieToegestaanVolgensVereistRegel(string optieVereist, string optieNaam, List<WcGrNodeInputWaarde> nodeInputWaarden)
        {

            bool optieToegestaanVolgensVereistRegel = false;
            if (string.IsNullOrWhiteSpace(optieVereist))
            {
                optieToegestaanVolgensVereistRegel = true;
            }
            else
            {
                var evalVariabelen = this.GetEvalVariabelen(nodeInputWaarden, optieVereist);
                // Error results and non-boolean values both count as false.
                optieToegestaanVolgensVereistRegel = this.ExecuteerEval(optieVereist, evalVariabelen, optieNaam).Or(_ => false, b => b is bool ? (bool)b : false);
            }

            return optieToegestaanVolgensVereistRegel;
        }

        private bool BepaalOptieToegestaanVolgensTypologie(ObservableDictionary<Typologie, TypologieStatus> optieStatusPerTypologie, byte typologie)
        {
            // ElementAt throws when typologie is past the end of Typologieen. A status marked
            // AlsStandaard defers to the entry whose key IsStandaard.
            var typologieStatus = optieStatusPerTypologie[this.Typologieen.ElementAt(typologie)];

            var optieToegestaan = false;
            if (typologieStatus.AlsStandaard)
            {
                optieToegestaan = optieStatusPerTypologie.FirstOrDefault(v => v.Key.IsStandaard).Value.IsToegestaan;
            }
            else
            {
                optieToegestaan = typologieStatus.IsToegestaan;
            }

            return optieToegestaan;
        }

        protected EvalVariabelen GetEvalVariabelen(List<WcGrNodeInputWaarde> nodeInputWaarden, string expressie)
        {

            EvalVariabelen evalVariabelen = new EvalVariabelen();
            foreach (var pred in nodeInputWaarden)
            {
                // Input values are 1-based option numbers, and 0 or less means no choice was made.
                // For example, Waarde 3 becomes index 2, the third option.
                var index = Convert.ToInt32(pred.Waarde);
                // Sla over als waarde niet gezet is
                if (index > 0)
                {
                    var index2 = index - 1;
                    var applicatieNode = ApplicatieNodeIds[pred.ApplicatieNodeId];
                    // Site references are checked first. A node that is neither a site reference
                    // nor has a building block adds no variable.
                    if (applicatieNode.IsSiteReferentie)
                    {
                        ZetEvalVariabelenSiteReferentie(evalVariabelen, index2, applicatieNode);
                    }
                    else if (applicatieNode.Gebouwbrok != null)
                    {
                        // The input's neighbour relation decides the name prefix, so a value read
                        // from the left neighbour yields names starting with "linkerbuur:".
                        string buurVerwijzing = BepaalBuurVerwijzing(pred.BuurMan);
                        ZetEvalVariabelenGebouwbrok(evalVariabelen, index2, applicatieNode, expressie, buurVerwijzing);
                    }
                }
            }

            return evalVariabelen;
        }

        private void ZetEvalVariabelenGebouwbrok(EvalVariabelen evalVariabelen, int index, ApplicatieNodesListElement applicatieNodesListElement, string expressie, string buurVerwijzing)
        {
            var gebouwbrok = applicatieNodesListElement.Gebouwbrok;

            string waarde = "";
            // Building blocks other than Gebouwdeel or Materiaalbrok keep an empty string as their
            // value.
            if (gebouwbrok is Gebouwdeel)
            {
                waarde = Helpers.WoonConnectGraphHelper.GeefOptieNaamObvIndexInGebouwdeel(gebouwbrok as Gebouwdeel, index);
            }
            else if (gebouwbrok is Materiaalbrok)
            {
                waarde = Helpers.WoonConnectGraphHelper.GeefMateriaalNaamObvIndexInMateriaalbrok(gebouwbrok as Materiaalbrok, index);
                // When the material index is unknown, the error is logged and no variable is set
                // for this input.
                if (string.IsNullOrWhiteSpace(waarde))
                {
                    this.m_Logger.ErrorFormat("BepaalMogelijkeOpties: gevraagde materiaal waarde niet gevonden index={0} ", index);
                    return;
                }
            }

            // One input may set several variables when the expression refers to the same block in
            // more than one name form.
            foreach(var varNaam in GeefAbsoluteEnOfRelatieveVariabeleNaam(gebouwbrok, expressie, buurVerwijzing))
            {
                ZetKeuzeEvalVariabele(evalVariabelen, applicatieNodesListElement.OptiesType, varNaam, waarde);
            }
        }

        void ZetEvalVariabelenSiteReferentie(EvalVariabelen evalVariabelen, int index, ApplicatieNodesListElement applicatieNodesListElement)
        {
            var siteReferentie = applicatieNodesListElement.SiteReferentie;

            // Numeric and text site options get a placeholder value (0 or empty text); only choice
            // options use the index into Keuzes.
            if (siteReferentie.IsNumeriekeOptie)
            {
                evalVariabelen.ZetVariabele("site:" + siteReferentie.Naam, 0);
            }
            else if (siteReferentie.IsTekstOptie)
            {
                evalVariabelen.ZetVariabele("site:" + siteReferentie.Naam, "");
            }
            else if( index >= 0)
            {
                ZetKeuzeEvalVariabele(evalVariabelen, applicatieNodesListElement.OptiesType, "site:" + siteReferentie.Naam, siteReferentie.Keuzes[index].Value);
            }
        }

        void ZetKeuzeEvalVariabele(EvalVariabelen evalVariabelen, OptiesWaardeType optiesType, string varNaam, string waarde)
        {
            try
            {
                switch (optiesType)
                {
                    case OptiesWaardeType.Integer:
                        evalVariabelen.ZetVariabele(varNaam, Convert.ToInt32(waarde));
                        break;
                    case OptiesWaardeType.Double:
                        // Commas become dots and are parsed with en-US rules, so "2,5" and "2.5"
                        // both give 2.5.
                        string doubleString = waarde.Replace(',', '.');
                        evalVariabelen.ZetVariabele(varNaam, Convert.ToDouble(doubleString, new CultureInfo("en-US")));
                        break;
                    default:
                        evalVariabelen.ZetVariabele(varNaam, waarde);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Conversion failures are logged and rethrown. Variables are built before
                // ExecuteerEval's try block, so these failures reach the caller of
                // ZetKeuzeMogelijk or BepaalGebouwbrokMag.
                this.m_Logger.Error("Zetten eval variabele mislukt", ex);
                throw;
            }
        }

        List<string> GeefAbsoluteEnOfRelatieveVariabeleNaam(Gebouwbrok gebouwbrok, string expressieOrig, string buurVerwijzing)
        {
            var naamVersies = new List<string>();

            if (string.IsNullOrWhiteSpace(expressieOrig))
                return null;

            // Matching ignores case: the expression is lowercased here, and each candidate is
            // lowercased when compared. Names are added in their original case.
            var expressie = expressieOrig.ToLowerInvariant();

            var buurPrefix = buurVerwijzing + "\\";
            if (expressie.Contains(("[" + buurPrefix)))
            {
                // This is the full path form, e.g. "rechterbuur:\Woning\Gevel\Raam" when GeefPad
                // yields those names. It is checked only if some bracket in the expression starts
                // with the prefix.
                string buurNaamVersie = buurPrefix + string.Join("\\", gebouwbrok.GeefPad());
                if (expressie.Contains(("[" + buurNaamVersie.ToLowerInvariant() + "]")))
                {
                    naamVersies.Add(buurNaamVersie);
                }
            }

            // This is the plain name form, matched as e.g. "[raam]" or "[linkerbuur:raam]".
            var absolu = buurVerwijzing + gebouwbrok.Naam;
            if (expressie.Contains(("[" + absolu.ToLowerInvariant() + "]")))
            {
                naamVersies.Add(absolu);
            }

            // Daarnaast nog checken op: ouderobjecten[zelfObject]
            var conditioneleNaam = gebouwbrok.Naam;
            // Qualifies the name with one more ancestor on each step. For Raam under Gevel under
            // Woning, it checks "gevel\raam", then "woning\gevel\raam", and adds each one found.
            for (Gebouwmodule gebouwmodule = gebouwbrok.Parent; gebouwmodule != null; gebouwmodule = gebouwmodule.Parent)
            {
                conditioneleNaam = gebouwmodule.Naam + "\\" + conditioneleNaam;
                if (expressie.Contains("[" + buurVerwijzing.ToLowerInvariant() + conditioneleNaam.ToLowerInvariant() + "]"))
                {
                    naamVersies.Add(buurVerwijzing + conditioneleNaam);
                }
            }

            return naamVersies;
        }

        string BepaalBuurVerwijzing(WcGrBuurRelatie.eWcGrBuurMan eWcGrBuurMan)
        {
            switch (eWcGrBuurMan)
            {
                // These prefixes match the neighbour forms that
                // GeefAbsoluteEnOfRelatieveVariabeleNaam looks for. Any other relation gives an
                // empty prefix.
                case WcGrBuurRelatie.eWcGrBuurMan.Links:
                    return "linkerbuur:";
                case WcGrBuurRelatie.eWcGrBuurMan.Rechts:
                    return "rechterbuur:";
                default:
                    return "";
                    
            }
        }
    }
}
