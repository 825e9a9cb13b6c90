/*
 * The code evaluates a rule expression in the context of a gebouwbrok and returns a tree of
 * intermediate values, one entry per evaluated node. The public EvalTree post-processes the text
 * and parses it with DhEvaluatie. It then clears the parsed variables and fills them from the
 * dependency graph through DependencyGraphWrapperNieuwEval. The private recursive overload then
 * executes the parsed nodes and builds the EvalTree result. A failed parse or any exception is
 * turned into a null result, with an error logged unless suppressed.
 */
using LorsaLin;
using DhEval;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.WoonConnectGraph;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.WoningInstantie
{
    /// <summary>
    /// A result node holds a value, the node's text and its sub-results. The children sequence is
    /// materialised into a list when the node is built.
    /// </summary>
    public class EvalTree
    {
        public EvalTree(object value, string expression, IEnumerable<EvalTree> children)
        {
            Value = value;
            Expression = expression;
            Children = children.ToList();
        }

        public object Value { get; }
        public string Expression { get; }
        public List<EvalTree> Children { get; }
    }

    public class ExpressionTreeEvaluator
    {
        private IDependencyGraphWrapper mWrapper;
        private Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<WoningInstantie>();

        public ExpressionTreeEvaluator(IDependencyGraphWrapper wrapper)
        {
            mWrapper = wrapper;
        }

        /// <summary>
        /// This returns null when parsing yields no root or when anything throws.
        /// ignoreWarningsForExpressionsWithoutSquareBrackets only silences the error log, and only
        /// for expressions that contain no '[' or ']'.
        /// </summary>
        public EvalTree EvalTree(string expression, Gebouwbrok gebouwbrokWithExpression, GebouwdeelOptie optionReference, bool isRequirement, HashSet<string> history = null, bool ignoreWarningsForExpressionsWithoutSquareBrackets = false)
        {
            string expression_postprocessed = WoningInstantie.PostProcess(expression);
            try
            {
                var eval = new DhEvaluatie();
                eval.Parse(expression_postprocessed);
                if (eval.Root == null)
                {
                    if (expression_postprocessed.Contains('[') || expression_postprocessed.Contains(']') || !ignoreWarningsForExpressionsWithoutSquareBrackets)
                    {
                        m_Logger.Error("Fout in expression \"" + expression_postprocessed + "\"" + (gebouwbrokWithExpression?.Naam == null ? "" : " in gebouwbrok " + gebouwbrokWithExpression.Naam));
                    }

                    return null;
                }
                else
                {
                    lock (eval)
                    {
                        // The result is reset and every variable's value is cleared before
                        // binding, so evaluation sees only the values that the context below
                        // supplies.
                        eval.Resultaat.Resultaat = true;
                        eval.Resultaat.Melding = "";
                        foreach (DhBasisVariabele variabele in eval.Variabelen)
                        {
                            variabele.Waarde = null;
                        }

                        var ev = new NodeEvaluator();
                        // The input variable names found in the text decide which values
                        // BepaalEvalVariabelen resolves from the graph.
                        // PropageerNaarEvalVariabelen then writes those values into
                        // eval.Variabelen.
                        var inputVars = ev.GeefInputVariabelen(expression_postprocessed).ToList();
                        var nieuwEvalContext = DependencyGraphWrapperNieuwEval.BepaalEvalVariabelen(mWrapper,
                            expression_postprocessed, gebouwbrokWithExpression, optionReference, isRequirement, history, inputVars);
                        nieuwEvalContext.PropageerNaarEvalVariabelen(eval.Variabelen);
                        return EvalTree(eval.Root, eval.Variabelen);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // This check and the log use the original expression, not the post-processed text
                // used above.
                if (expression.Contains('[') || expression.Contains(']') || !ignoreWarningsForExpressionsWithoutSquareBrackets)
                {
                    m_Logger.Error(string.Format("Fout bij uitvoeren expression \"{0}\"{1}: {2}", expression, (gebouwbrokWithExpression?.Naam == null ? "" : " in gebouwbrok " + gebouwbrokWithExpression.Naam), ex.Message));
                }

                return null;
            }
        }

        /// <summary>
        /// Each visited node is executed against the shared variables with its own fresh
        /// DhResultaat. The method then recurses into the operands. Children that come back null
        /// are dropped from the parent's list.
        /// </summary>
        private static EvalTree EvalTree(DhEvalNode node, DhBasisVariabelen variables)
        {
            var resultaat = new DhResultaat();
            object waardeNode = node.Execute(variables, resultaat);

            if (node is DhEvalBinaryNode)
            {
                return new EvalTree(waardeNode, node.ToString(),
                    new[] {
                        EvalTree((node as DhEvalBinaryNode).NodeLeft, variables),
                        EvalTree((node as DhEvalBinaryNode).NodeRight, variables)
                    }.Where(t => t != null));
            }
            else if (node is DhEvalUnaryNode)
            {
                return new EvalTree(waardeNode, node.ToString(),
                    new[] {
                        EvalTree((node as DhEvalUnaryNode).Node, variables)
                    }.Where(t => t != null));
            }
            else if (node is DhEvalFunctionNode)
            {
                DhFunctionEnum functie = (node as DhEvalFunctionNode).Functie;
                // Model method calls produce no entry at all, so their arguments are also absent
                // from the tree.
                if (functie == DhFunctionEnum.ModelMethode || functie == DhFunctionEnum.ModelMethodeLijst)
                {
                    return null;
                }

                return new EvalTree(waardeNode, node.ToString(),
                    (node as DhEvalFunctionNode).Nodes
                        .Select(n => EvalTree(n, variables))
                        .Where(t => t != null));
            }
            else if (node is DhEvalVariableNode)
            {
                return new EvalTree(waardeNode, node.ToString(), new List<EvalTree>());
            }
            else if (node is DhEvalValueNode)
            {
                // Literal values produce no entry. If the whole expression is a single literal,
                // the public method therefore returns null.
                return null;
            }
            else
            {
                // This exception is caught by the public method's catch block, which logs it when
                // allowed and returns null.
                throw new DhException("Unsupported node type: " + node.GetType().Name);
            }
        }
    }
}
