/*
 * Simplifies a textual sum by parsing it with DhEvaluatie and flattening sums and differences into
 * terms of the form coefficient times rest. BepaalTermen builds these coefficient products.
 * CombineerTermen adds up the coefficients of terms whose rest has the same text. VersimpelTermen
 * drops zero terms and unwraps coefficients of 1 and -1. Versimpel joins what is left back into a
 * string.
 */
using DhEval;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
    public class ExpressieVersimpelaar
    {
        /// <summary>
        /// This single node is reused by reference in every built term that needs a factor 1. Its
        /// text is also the grouping key of pure constants, which CombineerTermen sorts last.
        /// </summary>
        private static DhEvalNode mEen = new DhEvalValueNode(1);

        public static string Versimpel(string expressie)
        {
            if (string.IsNullOrEmpty(expressie))
            {
                return expressie;
            }

            DhEvaluatie evaluatie = new DhEvaluatie();

            evaluatie.Parse(expressie);

            // The passes must run in this order. Terms must be coefficient products before they
            // can be grouped, and coefficients must be combined before 0, 1 and -1 can be
            // recognised.
            List<DhEvalNode> termenLijst = VersimpelTermen(CombineerTermen(BepaalTermen(evaluatie.Root, false).ToList()).ToList()).ToList();

            if (termenLijst.Any())
            {
                string resultaat = termenLijst.First().ToString();
                foreach (DhEvalNode element in termenLijst.Skip(1)) {
                    // Negated terms are appended without a '+', so the minus in their text acts as
                    // the separator. All other terms get an explicit '+'.
                    if (element is DhEvalUnaryNode && (element as DhEvalUnaryNode).Operatie == DhUnaryOperationEnum.Minus)
                    {
                        resultaat += element.ToString();
                    }
                    else
                    {
                        resultaat = resultaat + "+" + element.ToString();
                    }
                }
                return resultaat;
            }
            // Nothing is left when every term cancelled or was zero, e.g. "x-x", so the sum is 0.
            return "0";
        }

        /// <summary>
        /// negate carries the sign built up from enclosing unary minuses and from right-hand sides
        /// of subtractions. For example, "a-(b-c)" yields +a, -b and +c.
        /// </summary>
        private static IEnumerable<DhEvalBinaryNode> BepaalTermen(DhEvalNode evalBoom, bool negate)
        {
            DhEvalUnaryNode unaryTerm = evalBoom as DhEvalUnaryNode;
            DhEvalBinaryNode binaryTerm = evalBoom as DhEvalBinaryNode;

            if (unaryTerm != null && unaryTerm.Operatie == DhUnaryOperationEnum.Minus)
            {
                return BepaalTermen(unaryTerm.Node, !negate);
            }

            if (binaryTerm != null && binaryTerm.Operatie == DhEval.DhBinaryOperationEnum.Plus 
                || binaryTerm != null && binaryTerm.Operatie == DhEval.DhBinaryOperationEnum.Minus)
            {
                bool negate2 = binaryTerm.Operatie == DhEval.DhBinaryOperationEnum.Minus ? !negate : negate;
               return BepaalTermen(binaryTerm.NodeLeft, negate).Concat(BepaalTermen(binaryTerm.NodeRight, negate2));
            }

            // A product with a number on either side, e.g. "x*3", becomes that number times the
            // other side. A product without one keeps coefficient 1 with the whole product as its
            // rest, so "x*y" and "y*x" get different keys.
            if (binaryTerm != null && binaryTerm.Operatie == DhBinaryOperationEnum.Times)
            {
                DhEvalNode left = binaryTerm.NodeLeft;
                DhEvalNode right = binaryTerm.NodeRight;
                if (IsNumber(right) && !IsNumber(left))
                {
                    left = binaryTerm.NodeRight;
                    right = binaryTerm.NodeLeft;
                }
                if (IsNumber(left))
                {
                    return new DhEvalBinaryNode[] {
                        new DhEvalBinaryNode(DhBinaryOperationEnum.Times, negate?Negate(left):left) { NodeRight = right }
                    };
                }
                else
                {
                    return new DhEvalBinaryNode[] {
                        new DhEvalBinaryNode(DhBinaryOperationEnum.Times, negate?Negate(mEen):mEen) { NodeRight = binaryTerm }
                    };
                }
            }

            // nog een check voor de termen die een 'getal' zijn zonder een operatie:
            if (evalBoom is DhEvalValueNode)
            {
                // A bare number becomes number times 1, so all constants share one group key.
                return new DhEvalBinaryNode[] {
                    new DhEvalBinaryNode(DhBinaryOperationEnum.Times, negate?Negate(evalBoom):evalBoom) { NodeRight = mEen }
                };
            }

            // overige termen krijgen factor 1:
            return new DhEvalBinaryNode[] {
                 new DhEvalBinaryNode(DhBinaryOperationEnum.Times, negate?Negate(mEen):mEen) { NodeRight = evalBoom }
            };
        }

        private static IEnumerable<DhEvalBinaryNode> CombineerTermen(IEnumerable<DhEvalNode> termen)
        {
            var termenPerDeler = termen.OfType<DhEvalBinaryNode>()
              .GroupBy(term => term.NodeRight.ToString());

            // GroupBy keeps first-occurrence order and OrderBy is stable. Other groups therefore
            // stay in input order, while the constant group, keyed "1", moves last.
            var gesorteerd = termenPerDeler.OrderBy(g => g.Key == "1");

            foreach (var gcombineerdeTerm in gesorteerd)
            {
                // A group with a single term is passed on unchanged, so no evaluation is needed.
                if (!gcombineerdeTerm.Skip(1).Any())
                {
                    yield return gcombineerdeTerm.First();
                }
                else
                {
                    var evalboom = new DhEvaluatie();

                    // Coefficients are summed by joining their text with '+' and evaluating it.
                    // For example, 2*x and 3*x join to "2+3", giving 5*x with the first term's
                    // rest.
                    evalboom.Parse(string.Join("+", gcombineerdeTerm.Select(elem => elem.NodeLeft.ToString())));

                    yield return new DhEvalBinaryNode(
                        DhBinaryOperationEnum.Times,
                    new DhEvalValueNode(evalboom.Execute())) { NodeRight = gcombineerdeTerm.First().NodeRight };
                }
            }
        }

        private static IEnumerable<DhEvalNode> VersimpelTermen(IEnumerable<DhEvalNode> termen)
        {
            foreach (var term in termen)
            {
                if (!(term is DhEvalBinaryNode && ((DhEvalBinaryNode)term).Operatie == DhBinaryOperationEnum.Times))
                {
                    continue;
                }
                DhEvalBinaryNode mult = (DhEvalBinaryNode)term;

                // A right side of 1 marks a constant term. A zero constant is dropped, and any
                // other yields just the number.
                if (IsEqualTo(1, mult.NodeRight))
                {
                    if (IsEqualTo(0, mult.NodeLeft))
                    {
                        continue;
                    }
                    yield return mult.NodeLeft;
                    continue;
                }
                // Coefficient -1 becomes a negated rest, which Versimpel then appends without '+'.
                if (IsEqualTo(-1, mult.NodeLeft))
                {
                    yield return Negate(mult.NodeRight);
                    continue;
                }

                if (IsEqualTo(0, mult.NodeLeft))
                {
                    continue;
                }

                if (IsEqualTo(1, mult.NodeLeft))
                {
                    yield return mult.NodeRight;
                    continue;
                }

                yield return mult;
            }
        }
        

        /// <summary>
        /// Wraps the node in a new unary minus without simplifying, so negating an already negated
        /// node nests two minuses.
        /// </summary>
        private static DhEvalNode Negate(DhEvalNode node)
        {
            return new DhEvalUnaryNode(DhUnaryOperationEnum.Minus)
            {
                Node = node
            };
        }

        /// <summary>
        /// True for a plain value or for a minus applied directly to a value. Other negated
        /// expressions do not count as numbers here.
        /// </summary>
        private static bool IsNumber(DhEvalNode node)
        {
            if (node is DhEvalValueNode)
            {
                return true;
            }

            if (node is DhEvalUnaryNode && (node as DhEvalUnaryNode).Operatie == DhUnaryOperationEnum.Minus)
            {
                return (node as DhEvalUnaryNode)?.Node is DhEvalValueNode;
            }

            return false;
        }

        private static bool IsEqualTo(int number, DhEvalNode node)
        {
            // The comparison is by text: the value's string must equal the number's string. For a
            // negated value, the inner text is compared with the negated number, so IsEqualTo(-1,
            // -(1)) holds.
            if ((node as DhEvalValueNode)?.ValueAsString == number.ToString())
            {
                return true;
            }

            if (node is DhEvalUnaryNode && (node as DhEvalUnaryNode).Operatie == DhUnaryOperationEnum.Minus)
            {
                return ((node as DhEvalUnaryNode)?.Node as DhEvalValueNode)?.ValueAsString == (-number).ToString();
            }

            return false;
        }
    }
}
