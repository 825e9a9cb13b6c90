/*
 * Evaluates one binary operation in an expression tree, with an operator and a left and right
 * child node that are walked recursively. Execute evaluates the children first and then applies
 * the operator to the objects they return. CheckTypes makes the same walk over the static item
 * types. Both report problems by setting the shared DhResultaat to false with a message rather
 * than throwing, and both stop applying operators once it is false. Priority gives each operator's
 * binding strength, and ToString uses it to decide where brackets go when the tree is written back
 * as text. The right child is attached through NodeRight after construction: CheckTypes and
 * ToString always read it, and Execute reads it unless And or Or can decide from the left value
 * alone.
 */
using System;
using System.Linq;
using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Inner node for two-operand operators; both children are typed as the DhEvalNode base, so
    /// either side can be a leaf or another binary node.
    /// </summary>
    public class DhEvalBinaryNode : DhEvalNode
    {
        /////
        // Members
        /////
        DhBinaryOperationEnum mOperatie;
        /// <summary>
        /// Left operand, always evaluated first by Execute and CheckTypes and read without a null
        /// check, so it must be set before either runs.
        /// </summary>
        DhEvalNode mNodeLeft;
        /// <summary>
        /// Right operand; both constructors leave it null, so it has to be assigned through
        /// NodeRight before CheckTypes or ToString, which dereference it unconditionally.
        /// </summary>
        DhEvalNode mNodeRight;
        /// <summary>Vertalingen van de woord-operatoren, zoals DhEvaluatie ze herkent</summary>
        public static readonly string BinaryOperandAnd = "AND", BinaryOperandOr = "OR", BinaryOperandXor = "XOR", BinaryOperandIn = "IN",
            BinaryOperandHas = "HAS", BinaryOperandHasNot = "HASNOT", BinaryOperandStart = "START", BinaryOperandEnd = "END";

        // Constructor
        public DhEvalBinaryNode ()
        {
            // A node built this way has operator None, which Priority maps to 0 but which Execute,
            // CheckTypes and ToString all send to their default branch, where they throw
            // DhException.
            mOperatie = DhBinaryOperationEnum.None;
            mNodeLeft = null;
            mNodeRight = null;
        }

        // Constructor
        public DhEvalBinaryNode (DhBinaryOperationEnum _Operatie, DhEvalNode _NodeLeft)
        {
            // The operator is fixed here; Operatie has no setter, so the node keeps this operator
            // for its lifetime.
            mOperatie = _Operatie;
            mNodeLeft = _NodeLeft;
            mNodeRight = null;
        }

        // Properties
        public DhEvalNode NodeLeft
        {
            get { return mNodeLeft; }
            set { mNodeLeft = value; }
        }
        /// <summary>
        /// This setter is how the right operand gets attached after the two-argument constructor,
        /// which only takes the left one.
        /// </summary>
        public DhEvalNode NodeRight
        {
            get { return mNodeRight; }
            set { mNodeRight = value; }
        }
        public DhBinaryOperationEnum Operatie
        {
            get { return mOperatie; }
        }
        /// <summary>
        /// Higher numbers bind tighter: ^ is 7, * and / are 6, + and - are 5, the text operators
        /// IN, HAS, HASNOT, START and END are 4, comparisons are 3, AND, OR and XOR share 1, and
        /// None is 0. ToString compares these numbers between parent and child to decide on
        /// brackets.
        /// </summary>
        public override int Priority
        {
            get
            {
                switch (mOperatie)
                {
                    case DhBinaryOperationEnum.And:
                    case DhBinaryOperationEnum.Or:
                    case DhBinaryOperationEnum.Xor:
                        return 1;
                    case DhBinaryOperationEnum.Times:
                    case DhBinaryOperationEnum.DivideBy:
                        return 6;
                    case DhBinaryOperationEnum.In:
                    case DhBinaryOperationEnum.Has:
                    case DhBinaryOperationEnum.HasNot:
                    case DhBinaryOperationEnum.Start:
                    case DhBinaryOperationEnum.End:
                        return 4;
                    case DhBinaryOperationEnum.Greater:
                    case DhBinaryOperationEnum.Less:
                    case DhBinaryOperationEnum.GreaterEqual:
                    case DhBinaryOperationEnum.LessEqual:
                    case DhBinaryOperationEnum.Equals:
                    case DhBinaryOperationEnum.NotEquals:
                        return 3;
                    case DhBinaryOperationEnum.Plus:
                    case DhBinaryOperationEnum.Minus:
                        return 5;
                    case DhBinaryOperationEnum.None:
                        return 0;
                    case DhBinaryOperationEnum.ToThePower:
                        return 7;
                    default:
                        // Any enum value without a case above ends in this exception instead of
                        // silently getting some default priority.
                        throw new DhException("Toch nog een binaire operatie vergeten bij bepalen prioriteit");
                }
            }
        }
        /// <summary>
        /// True only for AND, OR and XOR; ToString uses it to bracket a different boolean operator
        /// nested inside one, because all three share priority 1 and the numbers alone cannot show
        /// that grouping.
        /// </summary>
        public bool IsBooleanOperatie
        {
            get { return (Operatie == DhBinaryOperationEnum.And ||
                          Operatie == DhBinaryOperationEnum.Or ||
                          Operatie == DhBinaryOperationEnum.Xor); }
        }

        /////
        // Methods
        /////

        public override object Execute(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            // The left side is evaluated first and unconditionally, so it runs before anything on
            // the right.
            object Left = mNodeLeft.Execute(Variabelen, Resultaat);
            object Right = null;
            // For And and Or the right side is deferred to their own cases, which only evaluate it
            // when the left value does not already decide the result; every other operator
            // evaluates both sides here.
            if ((mOperatie != DhBinaryOperationEnum.Or) && (mOperatie != DhBinaryOperationEnum.And))
                Right = mNodeRight.Execute(Variabelen, Resultaat);

            // Resultaat is shared by the whole tree: if either child has already set it to false,
            // no operator is applied and the method falls through to return null.
            if (Resultaat.Resultaat)
            {
                // Set by each DhWaarde.ObjectToDouble call; false means that operand cannot be
                // used as a number, and the case then reports an error and returns null.
                bool magrekenen;
                switch (mOperatie)
                {
                    case DhBinaryOperationEnum.And :
                        // Both operands must be booleans. false AND x returns false without ever
                        // executing x; true AND x returns whatever boolean x yields. A non-boolean
                        // on either side sets the error and breaks to the final return null.
                        if ((Left is bool))
                        {
                            if (!((bool)Left))
                            {
                                return false;
                            }
                            Right = mNodeRight.Execute(Variabelen, Resultaat);
                            if ((Right is bool))
                            {
                                return (bool)Right;
                            }
                            else
                            {
                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "And kan alleen met logische expressies";
                            }
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "And kan alleen met logische expressies";
                        }
                        break;
                    // Division always works in doubles, so integer operands give a fractional
                    // result: operands converting to 7.0 and 2.0 give 3.5. A zero divisor follows
                    // double arithmetic and yields infinity or NaN rather than an exception.
                    case DhBinaryOperationEnum.DivideBy :
                        double DLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Delen kan alleen met (gehele) getallen";
                            return null;
                        }
                        double DRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Delen kan alleen met (gehele) getallen";
                            return null;
                        }
                        return DLeft / DRight;
                    // Case-insensitive suffix test on upper-cased copies, so "Report.TXT" END
                    // ".txt" is true. Both operands must already be strings; numbers are not
                    // converted to text.
                    case DhBinaryOperationEnum.End :
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return SLeft.ToUpper().EndsWith(SRight.ToUpper());
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "End-operator kan alleen met teksten";
                        }
                        break;
                    // The checks run in order: a string pair, then a boolean pair, then numbers.
                    // Strings compare without regard to case, so "abc" == "ABC" is true. Any other
                    // mix, such as a string with a number, goes on to the numeric conversion.
                    case DhBinaryOperationEnum.Equals :
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return SLeft.ToUpper().Equals(SRight.ToUpper());
                        }
                        if ((Left is bool) && (Right is bool))
                        {
                            bool BLeft = ((bool)Left);
                            bool BRight = ((bool)Right);
                            return BLeft == BRight;
                        }
                        double ELeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        double ERight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        return ELeft == ERight;
                    // Two strings are compared with CompareTo on upper-cased copies, which is
                    // culture-sensitive rather than ordinal: "b" > "A" compares "B" with "A" and
                    // gives true. Anything else is compared as doubles.
                    case DhBinaryOperationEnum.Greater :
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return (SLeft.ToUpper().CompareTo(SRight.ToUpper()) > 0);
                        }
                        double GLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        double GRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        return GLeft > GRight;
                    // Same scheme as Greater, with >= 0 on the string comparison and >= on the
                    // doubles, so the same text in different case, such as "x" and "X", gives
                    // true.
                    case DhBinaryOperationEnum.GreaterEqual :
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return (SLeft.ToUpper().CompareTo(SRight.ToUpper()) >= 0);
                        }
                        double GELeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        double GERight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        return GELeft >= GERight;
                    case DhBinaryOperationEnum.Has :
                        // The left text must contain the right one, ignoring case, so "Hello" HAS
                        // "ELL" is true.
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return (SLeft.ToUpper().Contains(SRight.ToUpper()));
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Has-operator kan alleen met teksten";
                        }
                        break;
                    case DhBinaryOperationEnum.HasNot :
                        // Negation of Has for string operands only; a non-string operand gives the
                        // error, not true.
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return !(SLeft.ToUpper().Contains(SRight.ToUpper()));
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "HasNot-operator kan alleen met teksten";
                        }
                        break;
                    case DhBinaryOperationEnum.In :
                        // The operand order is reversed compared with Has: the right text must
                        // contain the left, so "ell" IN "Hello" is true.
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return (SRight.ToUpper().Contains(SLeft.ToUpper()));
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "In-operator kan alleen met teksten";
                        }
                        break;
                    case DhBinaryOperationEnum.Less :
                        // Mirror of Greater using < 0 and <; "a" < "B" is true because the
                        // upper-cased "A" sorts before "B".
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return (SLeft.ToUpper().CompareTo(SRight.ToUpper()) < 0);
                        }
                        double LLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        double LRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        return LLeft < LRight;
                    case DhBinaryOperationEnum.LessEqual :
                        // Mirror of GreaterEqual using <= 0 and <=, so equal texts in different
                        // case also give true.
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return (SLeft.ToUpper().CompareTo(SRight.ToUpper()) <= 0);
                        }
                        double LELeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        double LERight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        return LELeft <= LERight;
                    case DhBinaryOperationEnum.Minus :
                        // Two ints stay in integer arithmetic, so 5 - 8 gives the int -3. If
                        // either side is not an int, both are converted to doubles and the result
                        // is a double.
                        if ((Left is int) && (Right is int))
                        {
                            int ILeft = ((int)Left);
                            int IRight = ((int)Right);
                            return ILeft - IRight;
                        }
                        double MLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Aftrekken kan alleen met (gehele) getallen";
                            return null;
                        }
                        double MRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Aftrekken kan alleen met (gehele) getallen";
                            return null;
                        }
                        return MLeft - MRight;
                    case DhBinaryOperationEnum.NotEquals :
                        // Exact inverse of the Equals case, with the same order of string, boolean
                        // and numeric checks and the same error text.
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return !SLeft.ToUpper().Equals(SRight.ToUpper());
                        }
                        if ((Left is bool) && (Right is bool))
                        {
                            bool BLeft = ((bool)Left);
                            bool BRight = ((bool)Right);
                            return BLeft != BRight;
                        }
                        double NLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        double NRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                            return null;
                        }
                        return NLeft != NRight;
                    case DhBinaryOperationEnum.Or :
                        // Both operands must be booleans. true OR x returns true without executing
                        // x, so a right side that would fail is never reached. false OR x returns
                        // x's boolean.
                        if ((Left is bool))
                        {
                            if (((bool)Left))
                            {
                                return true;
                            }
                            Right = mNodeRight.Execute(Variabelen, Resultaat);
                            if ((Right is bool))
                            {
                                return (bool)Right;
                            }
                            else
                            {
                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Or kan alleen met logische expressies";
                            }
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Or kan alleen met logische expressies";
                        }
                        break;
                    case DhBinaryOperationEnum.Plus :
                        // Nulls are rejected first, because the string branch below calls ToString
                        // on both operands.
                        if ((Left == null) || (Right == null))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Optellen kan alleen met (gehele) getallen of teksten";
                            return null;
                        }
                        // One string is enough to turn the addition into concatenation, with the
                        // other side converted by its own ToString: 1 + "a" gives "1a", and "a" +
                        // true gives "aTrue".
                        if ((Left is string) || (Right is string))
                            return Left.ToString() + Right.ToString();
                        // Only an int pair keeps integer arithmetic, so 2 + 3 gives the int 5.
                        // Mixed operands that convert to 2.0 and 3.5 take the double path and give
                        // 5.5.
                        if ((Left is int) && (Right is int))
                        {
                            int ILeft = ((int)Left);
                            int IRight = ((int)Right);
                            return ILeft + IRight;
                        }
                        double PLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Optellen kan alleen met (gehele) getallen of teksten";
                            return null;
                        }
                        double PRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Optellen kan alleen met (gehele) getallen of teksten";
                            return null;
                        }
                        return PLeft + PRight;
                    case DhBinaryOperationEnum.Start :
                        // Case-insensitive prefix test on upper-cased copies, so "Report" START
                        // "rep" is true.
                        if ((Left is string) && (Right is string))
                        {
                            string SLeft = ((string)Left);
                            string SRight = ((string)Right);
                            return SLeft.ToUpper().StartsWith(SRight.ToUpper());
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Start-operator kan alleen met teksten";
                        }
                        break;
                    case DhBinaryOperationEnum.Times :
                        // Same int-then-double scheme as Minus: 4 * 3 gives the int 12, while any
                        // non-int operand makes the product a double.
                        if ((Left is int) && (Right is int))
                        {
                            int ILeft = ((int)Left);
                            int IRight = ((int)Right);
                            return ILeft * IRight;
                        }
                        double TLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Vermenigvuldigen kan alleen met (gehele) getallen";
                            return null;
                        }
                        double TRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Vermenigvuldigen kan alleen met (gehele) getallen";
                            return null;
                        }
                        return TLeft * TRight;
                    case DhBinaryOperationEnum.ToThePower :
                        // Always a double from Math.Pow, even for integer operands: values
                        // converting to 2.0 and 3.0 give 8.0.
                        double ToThePowerLeft = DhWaarde.ObjectToDouble(Left, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Machtsverheffen kan alleen met (gehele) getallen";
                            return null;
                        }
                        double ToThePowerRight = DhWaarde.ObjectToDouble(Right, out magrekenen);
                        if (!(magrekenen))
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Machtsverheffen kan alleen met (gehele) getallen";
                            return null;
                        }
                        return Math.Pow(ToThePowerLeft, ToThePowerRight);

                    case DhBinaryOperationEnum.Xor :
                        // Xor needs both values, so its right side was already evaluated before
                        // the switch; the result is true when exactly one side is true.
                        if ((Left is bool) && (Right is bool))
                        {
                            return ((bool)Left) != ((bool)Right);
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Xor kan alleen met logische expressies";
                        }
                        break;
                    default :
                        // None and any operator without a case land here and throw DhException
                        // instead of reporting through Resultaat.
                        throw new DhException("Toch nog een binaire operatie vergeten bij execute");
                }
            }
            // This line is only reached with Resultaat.Resultaat false, either from a failed child
            // or from a case that set an error and broke out. Every null this method returns
            // therefore comes with that flag cleared.
            return null;

        }

        public override eItemWaardeType CheckTypes(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            // Unlike Execute there is no short-circuit here: both children are always checked. A
            // type error on the right of an AND or OR is therefore reported even when the left
            // side would decide the value at run time.
            eItemWaardeType LeftType = mNodeLeft.CheckTypes(Variabelen, Resultaat);
            eItemWaardeType RightType = mNodeRight.CheckTypes(Variabelen, Resultaat);
            // Once any child has failed, the operator check is skipped and the method falls
            // through to DhOnbepaald.
            if (Resultaat.Resultaat)
            {
                switch (mOperatie)
                {
                    case DhBinaryOperationEnum.And:
                    case DhBinaryOperationEnum.Or:
                    case DhBinaryOperationEnum.Xor :
                        // DhOnbepaald is accepted wherever a specific type is expected, so an
                        // operand whose type is not known yet never fails the check; the boolean
                        // operators always report DhBool.
                        if  (((LeftType == eItemWaardeType.DhBool) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhBool) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhBool;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Operator kan alleen met logische expressies";
                        }
                        break;
                    case DhBinaryOperationEnum.DivideBy:
                    case DhBinaryOperationEnum.ToThePower:
                        // Division and power report DhDouble even for two ints, matching Execute,
                        // which computes both in doubles.
                        if  (((LeftType == eItemWaardeType.DhInt) || (LeftType == eItemWaardeType.DhDouble) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhInt) || (RightType == eItemWaardeType.DhDouble) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhDouble;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Rekenen kan alleen met (gehele) getallen";
                        }
                        break;
                    case DhBinaryOperationEnum.In:
                    case DhBinaryOperationEnum.Has:
                    case DhBinaryOperationEnum.HasNot:
                    case DhBinaryOperationEnum.Start:
                    case DhBinaryOperationEnum.End:
                        // The five text operators accept only strings or DhOnbepaald on each side
                        // and report DhBool.
                        if  (((LeftType == eItemWaardeType.DhString) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhString) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhBool;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Operator kan alleen met teksten";
                        }
                        break;
                    case DhBinaryOperationEnum.Equals:
                    case DhBinaryOperationEnum.NotEquals:
                        // The tests are tried in the same order as in Execute: strings, booleans,
                        // numbers. Two DhOnbepaald operands already match the first test, and a
                        // string against an int matches none and is rejected.
                        if  (((LeftType == eItemWaardeType.DhString) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhString) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhBool;
                        }
                        if  (((LeftType == eItemWaardeType.DhBool) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhBool) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhBool;
                        }
                        if  (((LeftType == eItemWaardeType.DhInt) || (LeftType == eItemWaardeType.DhDouble) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhInt) || (RightType == eItemWaardeType.DhDouble) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhBool;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                        }
                        break;
                    case DhBinaryOperationEnum.Greater :
                    case DhBinaryOperationEnum.Less:
                    case DhBinaryOperationEnum.GreaterEqual:
                    case DhBinaryOperationEnum.LessEqual:
                        // Unlike Equals there is no boolean branch, so ordering two booleans with
                        // < or > is rejected by this check.
                        if  (((LeftType == eItemWaardeType.DhString) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhString) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhBool;
                        }
                        if  (((LeftType == eItemWaardeType.DhInt) || (LeftType == eItemWaardeType.DhDouble) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhInt) || (RightType == eItemWaardeType.DhDouble) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhBool;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Je kunt dit niet met elkaar vergelijken";
                        }
                        break;
                    case DhBinaryOperationEnum.Minus:
                    case DhBinaryOperationEnum.Times:
                        // Only two known ints give DhInt; an int paired with DhDouble or
                        // DhOnbepaald is reported as DhDouble.
                        if  ((LeftType == eItemWaardeType.DhInt) && (RightType == eItemWaardeType.DhInt))
                        {
                            return eItemWaardeType.DhInt;
                        }
                        if  (((LeftType == eItemWaardeType.DhInt) || (LeftType == eItemWaardeType.DhDouble) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhInt) || (RightType == eItemWaardeType.DhDouble) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhDouble;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Rekenen kan alleen met (gehele) getallen";
                        }
                        break;
                    case DhBinaryOperationEnum.Plus :
                        // A string on either side makes the result DhString before any numeric
                        // test, even when the other side is a boolean, in line with the
                        // concatenation in Execute. DhOnbepaald alone does not count as a string
                        // here.
                        if  ((LeftType == eItemWaardeType.DhString) || (RightType == eItemWaardeType.DhString))
                        {
                            return eItemWaardeType.DhString;
                        }
                        if  ((LeftType == eItemWaardeType.DhInt) && (RightType == eItemWaardeType.DhInt))
                        {
                            return eItemWaardeType.DhInt;
                        }
                        if  (((LeftType == eItemWaardeType.DhInt) || (LeftType == eItemWaardeType.DhDouble) || (LeftType == eItemWaardeType.DhOnbepaald)) &&  ((RightType == eItemWaardeType.DhInt) || (RightType == eItemWaardeType.DhDouble) || (RightType == eItemWaardeType.DhOnbepaald)))
                        {
                            return eItemWaardeType.DhDouble;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Optellen kan alleen met (gehele) getallen of teksten";
                        }
                        break;
                    
                    default : 
                        // None and any operator without a case throw here rather than being
                        // reported through Resultaat.
                        throw new DhException("Toch nog een binaire operatie vergeten bij checktypes");
                }
            }
            // This line is only reached with Resultaat.Resultaat false; every successful path
            // above returns a concrete type, never DhOnbepaald.
            return eItemWaardeType.DhOnbepaald;
        }
            
        public override string ToString()
        {
            // The word operators are spelled out here, padded with spaces, rather than taken from
            // the static constants; ^ alone is written without surrounding spaces.
            string Operator = "";
            switch (mOperatie)
            {
                case DhBinaryOperationEnum.And :
                    Operator = " AND ";
                    break;
                case DhBinaryOperationEnum.Or :
                    Operator = " OR ";
                    break;
                case DhBinaryOperationEnum.Xor :
                    Operator = " XOR ";
                    break;
                case DhBinaryOperationEnum.DivideBy :
                    Operator = " / ";
                    break;
                case DhBinaryOperationEnum.ToThePower :
                    Operator = "^";
                    break;
                case DhBinaryOperationEnum.End :
                    Operator = " END ";
                    break;
                case DhBinaryOperationEnum.Has :
                    Operator = " HAS ";
                    break;
                case DhBinaryOperationEnum.HasNot :
                    Operator = " HASNOT ";
                    break;
                case DhBinaryOperationEnum.In :
                    Operator = " IN ";
                    break;
                case DhBinaryOperationEnum.Start :
                    Operator = " START ";
                    break;
                case DhBinaryOperationEnum.Equals :
                    Operator = " == ";
                    break;
                case DhBinaryOperationEnum.NotEquals :
                    Operator = " != ";
                    break;
                case DhBinaryOperationEnum.Greater :
                    Operator = " > ";
                    break;
                case DhBinaryOperationEnum.GreaterEqual :
                    Operator = " >= ";
                    break;
                case DhBinaryOperationEnum.Less :
                    Operator = " < ";
                    break;
                case DhBinaryOperationEnum.LessEqual :
                    Operator = " <= ";
                    break;
                case DhBinaryOperationEnum.Minus :
                    Operator = " - ";
                    break;
                case DhBinaryOperationEnum.Times :
                    Operator = " * ";
                    break;
                case DhBinaryOperationEnum.Plus :
                    Operator = " + ";
                    break;
                default :
                    // None has no textual form, so a node that still has it throws here.
                    throw new DhException("Toch nog een binaire operatie vergeten bij ToString");
            }
            // Brackets are only ever added around child binary nodes; other node kinds are written
            // as they are, whatever their Priority.
            string Resultaat = "";
            DhEvalBinaryNode BinaryLeft = mNodeLeft as DhEvalBinaryNode;
            // A left child that binds more loosely needs brackets: in (a + b) * c the Plus child
            // has priority 5 against 6 for Times. Equal priority on the left needs none, because a
            // tree ((a - b) + c) prints as a - b + c and reads back left to right.
            if ((mNodeLeft.Priority < this.Priority) && (BinaryLeft != null))
            {
                Resultaat = "(" + mNodeLeft.ToString() + ")";
            }
            else
            {
                // All boolean operators share priority 1, so mixing them is bracketed explicitly:
                // an AND whose left child is an OR prints as (x OR y) AND z, while a chain of the
                // same operator stays flat.
                if ((this.IsBooleanOperatie) && (BinaryLeft != null) && (BinaryLeft.IsBooleanOperatie) && (this.Operatie != BinaryLeft.Operatie))
                {
                    Resultaat = "(" + mNodeLeft.ToString() + ")";
                }
                else
                {
                    Resultaat = mNodeLeft.ToString();
                }
            }
            // The operator text already carries its own spaces, so the parts are joined directly.
            Resultaat += Operator;
            DhEvalBinaryNode BinaryRight = mNodeRight as DhEvalBinaryNode;
            // On the right a child with equal priority is bracketed as well, because the parser
            // groups equal operators to the left: a - (b + c) must not come back as a - b + c.
            if ((mNodeRight.Priority <= this.Priority) && (BinaryRight != null))
            {
                Resultaat += "(" + mNodeRight.ToString() + ")";
            }
            else
            {
                if ((this.IsBooleanOperatie) && (BinaryRight != null) && (BinaryRight.IsBooleanOperatie) && (this.Operatie != BinaryRight.Operatie))
                {
                    Resultaat += ("(" + mNodeRight.ToString() + ")");
                }
                else
                {
                    Resultaat += mNodeRight.ToString();
                }
            }
            // Because a child binary node of equal or lower priority on the right is always
            // bracketed, Plus(a, Plus(b, c)) prints as a + (b + c) and keeps its tree shape.
            return Resultaat;
        }
    }
}
