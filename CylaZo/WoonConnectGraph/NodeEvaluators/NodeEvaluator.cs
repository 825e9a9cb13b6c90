/*
 * Evaluates parsed expressions against variable values supplied by the caller. Parsed trees are
 * cached per expression text in a static ConcurrentDictionary that all instances share.
 * ExecuteerEval takes the cached tree and copies its variable list so the cached list stays
 * untouched. It fills the copy from EvalVariabelen, runs the root node and reports the outcome as
 * an Either: Right with the value, or Left with a message. BepaalEvalBoom instead returns a
 * freshly parsed tree that never enters the cache.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Common.Logging;
using LorsaLin;
using DhEval;
using CylaZo.BlokDefinitie;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeEvaluator
    {
        // Mag rustig gedeeld worden onder threads
        public static void DebugVerwijderEvalCache()
        {
            // After clearing, the next call for any expression parses it again.
            ms_EvalutieBomen.Clear();
        }
        /// <summary>
        /// Keys are the exact expression text, so expressions that differ only in spacing or case
        /// get separate entries.
        /// </summary>
        static ConcurrentDictionary<string, DhEvaluatie> ms_EvalutieBomen = new ConcurrentDictionary<string, DhEvaluatie>();

        ILog m_Logger = LogManager.GetLogger<NodeEvaluator>();

        public Either<string,object> ExecuteerEval(string expressie, EvalVariabelen evalVariabelen, string gebouwbrokNaam)
        {
            try
            {
                DhEvalNode root;
                DhBasisVariabelen variabelen;
                BepaalEvalEnVariabelen(expressie, evalVariabelen, out root, out variabelen);

                DhResultaat resultaat = new DhResultaat();
                // Each call gets its own DhResultaat and its own variable copies, while the root
                // node is the shared cached instance.
                var res = root.Execute(variabelen, resultaat);
                if( resultaat.Resultaat )
                {
                    return Either<string, object>.Right( res );
                }
                
                // On failure, a variable still holding no value turns the message into "Niet
                // toegestaan" in place of the evaluator's own message.
                if(variabelen.Cast<DhBasisVariabele>().Any(variabele => variabele.Waarde == null))
                {
                    return Either<string, object>.Left("Niet toegestaan");
                }

                return Either<string, object>.Left(resultaat.Melding);
            }
            catch (Exception ex)
            {
                // Parse and execution errors are logged with the expression and, when it is given,
                // the block name. They are then returned as Left instead of being rethrown.
                m_Logger.Error(string.Format("Fout in expressie \"{0}\"{2}: {1}", expressie, ex.Message, gebouwbrokNaam == null? "" : " in gebouwbrok " + gebouwbrokNaam));
                return Either<string, object>.Left(ex.Message);
            }
        }

        private static void BepaalEvalEnVariabelen(string expressie, EvalVariabelen evalVariabelen, out DhEvalNode root, out DhBasisVariabelen basisVariabelen)
        {
            DhBasisVariabelen variabelen;
            BepaalEval(expressie, out root, out variabelen);
            basisVariabelen = KopieerVariabelen(variabelen);

            // Propagation happens only after copying, so values are written to the copy and never
            // to the cached tree.
            evalVariabelen.PropageerNaarEvalVariabelen(basisVariabelen);
        }

        private static void BepaalEval(string expressie, out DhEvalNode root, out DhBasisVariabelen variabelen)
        {
            DhEval.DhEvaluatie evalBoom;
            // Cache evaluaties
            if (!ms_EvalutieBomen.TryGetValue(expressie, out evalBoom))
            {
                // The lookup and the add are separate steps. Two threads that miss at the same
                // moment may both parse; TryAdd keeps the first tree, and the other thread still
                // uses its own tree for this call.
                evalBoom = BepaalEvalBoomZonderVariabelen(expressie);

                ms_EvalutieBomen.TryAdd(expressie, evalBoom);
            }

            variabelen = evalBoom.Variabelen;
            root = evalBoom.Root;
        }

        /// <summary>
        /// Deze methode kopieert de variabelen, omdat we de bron-variabelen niet mogen wijzigen.
        /// De bron-variabelen hergebruiken we namelijk voor eventuele caching van evaluaties.
        /// </summary>
        /// <param name="oudeVariabelen"></param>
        /// <returns></returns>
        static DhBasisVariabelen KopieerVariabelen(DhBasisVariabelen oudeVariabelen)
        {
            var nieuweVariabelen = new DhBasisVariabelen();

            for (int i = 0; i < oudeVariabelen.Count; i++)
            {
                var oudeVariabele = oudeVariabelen[i];
                // Only the id, name and value type are carried over; Waarde is not copied.
                var nieuweVariabele = new DhBasisVariabele(oudeVariabele.ObjectId);
                nieuweVariabele.Naam = oudeVariabele.Naam;
                nieuweVariabele.WaardeType = oudeVariabele.WaardeType;
                nieuweVariabelen.Add(nieuweVariabele);
            }

            return nieuweVariabelen;
        }

        public DhEvaluatie BepaalEvalBoom(string expressie, EvalVariabelen evalVariabelen)
        {
            // The tree is parsed fresh, neither read from nor added to the cache.
            DhEvaluatie evaluatie = BepaalEvalBoomZonderVariabelen(expressie);

            // The result is reset to success with an empty message, and each variable value is
            // cleared before the caller's values are propagated.
            evaluatie.Resultaat.Resultaat = true;
            evaluatie.Resultaat.Melding = "";

            foreach (var variabele in evaluatie.Variabelen)
            {
                ((DhBasisVariabele)variabele).Waarde = null;
            }

            evalVariabelen.PropageerNaarEvalVariabelen(evaluatie.Variabelen);
            return evaluatie;
        }

        static DhEvaluatie BepaalEvalBoomZonderVariabelen(string expressie)
        {
            DhEvaluatie evaluatie = new DhEvaluatie();
            evaluatie.Parse(expressie);
            return evaluatie;
        }

        /// <summary>
        /// Geeft gebruikte variabelen
        /// </summary>
        /// <param name="expressie">De expressie waarin gezocht moet worden.</param>
        /// <returns>Namen van gebruikte variabelen.</returns>
        internal IEnumerable<string> GeefInputVariabelen(string expressie)
        {
            DhBasisVariabelen executieVariabelen;
            DhEvalNode root;
            // This runs only when the returned sequence is enumerated, and it parses and caches
            // the expression on first use. Names come in the order of the tree's variable list.
            BepaalEval(expressie, out root, out executieVariabelen);

            for (int i = 0; i < executieVariabelen.Count; i++)
            {
                var variabele = executieVariabelen[i];
                yield return variabele.Naam;
            }
        }
    }
}
