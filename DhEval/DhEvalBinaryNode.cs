/*
 * Represents one two-operand step of an expression tree and gives it three jobs: computing a
 * value, predicting the value's type in advance, and printing the subtree back as text. Execute
 * and CheckTypes both handle the left child first, then the right child, and only then pick a case
 * by the stored operation, so evaluation runs depth first from left to right. Both pass one
 * DhResultaat object down the tree: when a child fails it clears the Resultaat flag and sets
 * Melding, and this node then stops without applying its own operator. Each operation accepts
 * operands from one group: numeric (comparisons and arithmetic), logical (AND, OR, XOR) or textual
 * (IN, HAS, HASNOT, START, END). An operand outside its group is reported through the same flag
 * rather than thrown, and only an operation value absent from a switch, None included, raises a
 * DhException.
 */
using System;
using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Type      : BinaryNode operatie
    /// </summary>
    public enum DhBinaryOperationEnum
    {
        /// <summary>Geen operatie</summary>
        None,
        /// <summary>Kleiner</summary>
        Less,
        /// <summary>Kleiner gelijk</summary>
        LessEqual,
        /// <summary>Groter</summary>
        Greater,
        /// <summary>Groter gelijk</summary>
        GreaterEqual,
        /// <summary>Gelijk</summary>
        Equals,
        /// <summary>Niet gelijk</summary>
        NotEquals,
        /// <summary>Plus</summary>
        Plus,
        /// <summary>Minus</summary>
        Minus,
        /// <summary>Maal</summary>
        Times,
        /// <summary>Tot de macht</summary>
        ToThePower,
        /// <summary>Verdeel door</summary>
        DivideBy,
        /// <summary>En</summary>
        And,
        /// <summary>Of</summary>
        Or,
        /// <summary>Xor</summary>
        Xor,
        /// <summary>In</summary>
        In,
        /// <summary>Heeft</summary>
        Has,
        /// <summary>Heeft niet</summary>
        HasNot,
        /// <summary>Begint met</summary>
        Start,
        /// <summary>Eindigt met</summary>
        End
    }
    
    /// <summary>
    /// Functie   : Binary node en operation
    /// </summary>
    public class DhEvalBinaryNode: DhEvalNode
    {
        /// <summary>Vertaling AND</summary>
        public static readonly string BinaryOperandAnd = "AND";
        /// <summary>Vertaling OR</summary>
        public static readonly string BinaryOperandOr = "OR";
        /// <summary>Vertaling XOR</summary>
        public static readonly string BinaryOperandXor = "XOR";

        /// <summary>Vertaling IN</summary>
        public static readonly string BinaryOperandIn = "IN";
        /// <summary>Vertaling HAS</summary>
        public static readonly string BinaryOperandHas = "HAS";
        /// <summary>Vertaling HASNOT</summary>
        public static readonly string BinaryOperandHasNot = "HASNOT";
        /// <summary>Vertaling START</summary>
        public static readonly string BinaryOperandStart = "START";
        /// <summary>Vertaling END</summary>
        public static readonly string BinaryOperandEnd = "END";

        /// <summary>
        /// Operation used by Execute, CheckTypes and ToString. It is fixed once the node is
        /// constructed, because the Operatie property only reads it. ToString treats None as a
        /// wrapper, while Execute and CheckTypes throw for it.
        /// </summary>
        private DhBinaryOperationEnum mOperatie;
        /// <summary>
        /// Left operand, handled first in both Execute and CheckTypes. It may be null right after
        /// construction, but Execute and CheckTypes dereference it without a null check, as does
        /// ToString for any operation other than None. It must therefore be set, by constructor or
        /// NodeLeft, before those calls.
        /// </summary>
        private DhEvalNode mLeft;
        /// <summary>
        /// Right operand. No constructor sets it, so it must be assigned through NodeRight before
        /// the node is evaluated, type-checked or printed. For None, ToString prints only this
        /// child.
        /// </summary>
        private DhEvalNode mRight;

        /// <summary>
        /// Constructor 
        /// </summary>
        public DhEvalBinaryNode()
        {
            // The parameterless form leaves both children empty and the operation None. Such a
            // node can be printed once NodeRight is set, but Execute and CheckTypes reach their
            // default case for None and throw.
            mOperatie = DhBinaryOperationEnum.None;
            mLeft = null;
            mRight = null;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public DhEvalBinaryNode(DhBinaryOperationEnum _Operatie)
        {
            // The operation is known, but both operands still have to be attached through NodeLeft
            // and NodeRight before the node is used.
            mOperatie = _Operatie;
            mLeft = null;
            mRight = null;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public DhEvalBinaryNode(DhBinaryOperationEnum _Operatie, DhEvalNode _NodeLeft)
        {
            // Takes the left operand at once. The right one stays null until NodeRight is
            // assigned, and that must happen before any of Execute, CheckTypes or ToString runs.
            mOperatie = _Operatie;
            mLeft = _NodeLeft;
            mRight = null;
        }

        /// <summary>
        /// Eigenschap : Node als linkerlid
        /// </summary>
        public DhEvalNode NodeLeft
        {
            get { return mLeft; }
            // No check on null or type is made. The node keeps no cached type, so after a child is
            // replaced CheckTypes has to run again to reflect the new subtree.
            set { mLeft = value; }
        }

        /// <summary>
        /// Eigenschap : Node als rechterlid
        /// </summary>
        public DhEvalNode NodeRight
        {
            // Read back as it is stored. What the node computes depends entirely on what this
            // child yields when it is executed.
            get { return mRight; }
            // Like NodeLeft, the setter accepts any node or null. The node then follows the new
            // child on its next Execute, CheckTypes or ToString call.
            set { mRight = value; }
        }

        /// <summary>
        /// Methode : Executie van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de execution</param>
        /// <returns>Resultaat van de execution</returns>
        public override object Execute(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            // Both operands are always evaluated before the operator is applied, so AND and OR
            // still run the right side even when the left side decides the result.
            object Links = mLeft.Execute(Variabelen, Resultaat);
            // A failure in the left subtree stops here. The right side is not run, no operator is
            // applied, and the method falls through to return null, leaving the child's Melding
            // untouched.
            if(Resultaat.Resultaat)
            {
                // Runs with the same variable list and the same result object as the left side. If
                // it fails, its Melding is the one the caller sees, and the switch below is
                // skipped.
                object Rechts = mRight.Execute(Variabelen, Resultaat);
                // Mixed Int and Double operands are promoted to double. Int with Int stays Int for
                // +, - and *, so it can overflow without a check.
                if(Resultaat.Resultaat)
                {
                    // Each case returns straight away for a supported combination of runtime
                    // types. Any other combination clears the flag, sets a Dutch message and
                    // breaks to the final return null. Types are tested with 'is', so a boxed
                    // long, float or decimal counts as unsupported.
                    switch(mOperatie)
                    {                   
                        case DhBinaryOperationEnum.Less:
                            // An int-int pair is compared as ints. An int with a double is widened
                            // to double first, so 2 < 2.5 becomes 2.0 < 2.5, and DhVergelijk.Less
                            // decides it. Execute passes on whatever that helper returns.
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.Less(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.Less((double)_Links, (double)Rechts);
                                }
                            }
                            else if(Links is double)
                            {
                                // With a double on the left, the right value is only unboxed to
                                // its own type. Choosing the matching DhVergelijk overload for the
                                // mix is left to the compiler.
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.Less(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.Less(_Links, (double)Rechts);
                                }
                            }
                            // Reached when either side is null, a bool, a string or any other
                            // non-numeric value. For example, "a" < 1 ends here and Execute
                            // returns null.
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Kleiner dan kan alleen voor (geheel) getal";
                            break;

                        // Same int and double dispatch as Less. In the int-with-double branch
                        // below, the int is passed without an explicit cast, and the language
                        // widens it as the overload requires.
                        case DhBinaryOperationEnum.LessEqual:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.LessEqual(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.LessEqual(_Links, (double)Rechts);
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.LessEqual(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.LessEqual(_Links, (double)Rechts);
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Kleiner gelijk kan alleen voor (geheel) getal";
                            break;

                        // Same dispatch as Less, with DhVergelijk.Greater doing the test. For
                        // example, 3 > 2.5 widens 3 to 3.0 before the call.
                        case DhBinaryOperationEnum.Greater:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.Greater(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.Greater((double)_Links, (double)Rechts);
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.Greater(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.Greater(_Links, (double)Rechts);
                                }
                            }
                            // Any pair that is not int or double on both sides lands here. The
                            // flag is cleared and Execute returns null rather than a bool.
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Groter dan kan alleen voor (geheel) getal";
                            break;

                        // Same dispatch as LessEqual, where int with double again passes the int
                        // uncast. Only the helper and the message change.
                        case DhBinaryOperationEnum.GreaterEqual:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.GreaterEqual(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.GreaterEqual(_Links, (double)Rechts);
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.GreaterEqual(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.GreaterEqual(_Links, (double)Rechts);
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Groter gelijk kan alleen voor (geheel) getal";
                            break;

                        // Equals and NotEquals accept only numbers, so comparing two texts gives
                        // an error both here and in CheckTypes.
                        case DhBinaryOperationEnum.Equals:
                            // Mixed operands are widened before the test. For example, 3 = 3.0
                            // reaches DhVergelijk.Equal as 3.0 and 3.0, so the outcome does not
                            // depend on the operand's int or double type.
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.Equal(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.Equal((double)_Links, (double)Rechts);
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.Equal(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.Equal(_Links, (double)Rechts);
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Gelijk aan kan alleen voor (geheel) getal";
                            break;

                        // Mirrors Equals, with DhVergelijk.NotEqual doing the test. As with
                        // Equals, a bool on either side ends in the error branch, so true != false
                        // is rejected.
                        case DhBinaryOperationEnum.NotEquals:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.NotEqual(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.NotEqual(_Links, (double)Rechts);
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    return DhVergelijk.NotEqual(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return DhVergelijk.NotEqual(_Links, (double)Rechts);
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Niet gelijk kan alleen voor (geheel) getal";
                            break;
                            
                        // Plus is numeric only. Two strings are not joined, so "a" + "b" sets the
                        // error flag rather than giving "ab".
                        case DhBinaryOperationEnum.Plus:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    // An int-int sum is a boxed int, so 2 + 3 returns the int 5. A
                                    // parent node then takes its int branches through 'is int'.
                                    return _Links + (int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    return (double)_Links + (double)Rechts;
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    // The int operand is widened implicitly by the language, so
                                    // 1.5 + 2 returns 3.5 as a double.
                                    return _Links + (int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    return _Links + (double)Rechts;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Plus kan alleen voor (geheel) getal";
                            break;

                        // Same type rules as Plus. For example, 5 - 7.5 widens 5 and returns -2.5
                        // as a double, while 5 - 7 stays an int and returns -2.
                        case DhBinaryOperationEnum.Minus:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return _Links - (int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    return (double)_Links - (double)Rechts;
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    return _Links - (int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    return _Links - (double)Rechts;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Min kan alleen voor (geheel) getal";
                            break;

                        // Same type rules as Plus. For example, 4 * 2.5 returns 10.0 as a double,
                        // and 4 * 3 returns 12 as an int.
                        case DhBinaryOperationEnum.Times:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return _Links * (int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    return (double)_Links * (double)Rechts;
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    // Double times int widens the int. For example, 0.5 * 3
                                    // returns 1.5.
                                    return _Links * (int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    return _Links * (double)Rechts;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Maal kan alleen voor (geheel) getal";
                            break;

                        // Only an int raised to an int power goes through DhWiskunde.Power. Every
                        // other numeric mix uses Math.Pow, which yields a double: 2 ^ 0.5 gives
                        // about 1.414, and a negative base with a fractional exponent gives NaN.
                        case DhBinaryOperationEnum.ToThePower:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    return DhWiskunde.Power(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return Math.Pow((double)_Links, (double)Rechts);
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    // The int exponent converts implicitly to double for Math.Pow,
                                    // so 2.0 ^ 3 returns 8.0 as a double.
                                    return Math.Pow(_Links, (int)Rechts);
                                }
                                else if(Rechts is double)
                                {
                                    return Math.Pow(_Links, (double)Rechts);
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Tot de macht kan alleen voor (geheel) getal";
                            break;

                        // Division yields a double for every numeric pair. The type is never int,
                        // whatever the operands.
                        case DhBinaryOperationEnum.DivideBy:
                            if(Links is int)
                            {
                                int _Links = (int)Links;
                                if(Rechts is int)
                                {
                                    // Division always gives a double, even for two ints: 7/2 =
                                    // 3.5, and 1/0 gives infinity rather than an exception.
                                    return ((double)_Links)/(int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    return (double)_Links / (double)Rechts;
                                }
                            }
                            else if(Links is double)
                            {
                                double _Links= (double)Links;
                                if(Rechts is int)
                                {
                                    // Double divided by int 0 follows double rules too. For
                                    // example, 1.5 / 0 gives positive infinity and 0.0 / 0 gives
                                    // NaN, with no error flag set.
                                    return _Links / (int)Rechts;
                                }
                                else if(Rechts is double)
                                {
                                    // Both sides are doubles, so the result follows plain double
                                    // arithmetic, infinity and NaN included.
                                    return _Links / (double)Rechts;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Delen kan alleen voor (geheel) getal";
                            break;
    
                        // Both operands were already evaluated above, so only the choice of the
                        // returned value is cut short here, not the work on the right subtree.
                        case DhBinaryOperationEnum.And:
                            if(Links is bool)
                            {
                                // False on the left gives false without the right side being
                                // type-checked; "false AND 5" therefore returns false.
                                if((bool)Links == false)
                                {
                                    return false;
                                }
                                if(Rechts is bool)
                                {
                                    // The left side is true here, so the right bool is the answer
                                    // and is returned as it is, already boxed.
                                    return Rechts;
                                }
                            }
                            // Reached when the left side is not a bool, or when it is true and the
                            // right side is not. So true AND 5 fails, while false AND 5 returns
                            // false.
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "En kan alleen voor logische waarde";
                            break;

                        case DhBinaryOperationEnum.Or:
                            // Mirror image of AND. True OR 5 returns true, whereas false OR 5
                            // falls through to the error branch.
                            if(Links is bool)
                            {
                                // True on the left gives true without the right side being
                                // type-checked.
                                if((bool)Links == true)
                                {
                                    return true;
                                }
                                if(Rechts is bool)
                                {
                                    // The left side is false here, so the result is whatever the
                                    // right bool is. For example, false OR true returns true.
                                    return Rechts;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Of kan alleen voor logische waarde";
                            break;

                        case DhBinaryOperationEnum.Xor:
                            // XOR has no shortcut: both sides must be bools. The result is true
                            // only when they differ, so true XOR true gives false and true XOR
                            // false gives true.
                            if(Links is bool)
                            {
                                bool _Links = (bool)Links;
                                if(Rechts is bool)
                                {
                                    return (bool)Rechts ^ _Links;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Xor kan alleen voor logische waarde";
                            break;

                        case DhBinaryOperationEnum.In:
                            // Only the left side must be text, and the right side may be any
                            // value, including a number or null. An empty left text is contained
                            // in every text, so "" IN 42 returns true.
                            if(Links is string)
                            {
                                // Tests whether the left text occurs in the right value, with the
                                // right value turned into text. For example "b" IN "abc" gives
                                // true.
                                return (string.Empty + Rechts).Contains(Links as string);
                            }
                            // Also reached when the left value is null, because 'is string' is
                            // false for null.
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "In kan alleen voor tekstuele waarde";
                            break;

                        case DhBinaryOperationEnum.Has:
                            // The right side is turned into text by concatenation. A null right
                            // value becomes the empty string, so "abc" HAS null returns true, and
                            // a number uses its ToString, so "a5" HAS 5 returns true. For a
                            // double, that text follows the current culture's decimal separator.
                            if(Links is string)
                            {
                                // The reverse of IN: the right value must occur in the left text,
                                // so "abc" HAS "b" gives true.
                                return (Links as string).Contains(string.Empty + Rechts);
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Heeft kan alleen voor tekstuele waarde";
                            break;

                        case DhBinaryOperationEnum.HasNot:
                            if(Links is string)
                            {
                                // Exact negation of HAS, with the same text conversion of the
                                // right value. So "abc" HASNOT null gives false, because the empty
                                // string is always contained.
                                return (Links as string).Contains(string.Empty + Rechts) == false;
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "HeeftNiet kan alleen voor tekstuele waarde";
                            break;

                        case DhBinaryOperationEnum.Start:
                            // StartsWith with a single string argument compares using the current
                            // culture, whereas Contains in IN and HAS compares ordinally. An empty
                            // right text matches any left text.
                            if(Links is string && Rechts is string)
                            {
                                // The right side must be a string; any other type is reported as
                                // an error.
                                return (Links as string).StartsWith(Rechts as string);
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Begint kan alleen voor tekstuele waarde";
                            break;

                        case DhBinaryOperationEnum.End:
                            // Same rules as START, at the other end of the text. For example,
                            // "report.txt" END ".txt" gives true, and an empty right text always
                            // matches.
                            if(Links is string && Rechts is string)
                            {
                                return (Links as string).EndsWith(Rechts as string);
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Eindigt kan alleen voor tekstuele waarde";
                            break;

                        // Reached by None or by any value not listed above. A wrong operand type
                        // never lands here, because every listed case breaks after setting the
                        // flag.
                        default:
                            throw new DhException("Toch nog een binaire operatie vergeten bij execute");
                    }
                }
            }
            // Reached only when a child or this node's own type check cleared the flag. Null is
            // then the value, so callers must read Resultaat rather than trust the return value.
            return null;
        }

        /// <summary>
        /// Methode : Controle ter bepaling van type van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de controle</param>
        /// <returns>Type van het resultaat</returns>
        public override eItemWaardeType CheckTypes(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            // Counterpart of Execute that works on declared types instead of values. It visits the
            // children in the same order, so mistakes can be reported before any values exist.
            eItemWaardeType TypeLinks = mLeft.CheckTypes(Variabelen, Resultaat);
            // A left failure skips the right subtree, so only the first message in left-to-right
            // order reaches the caller.
            if(Resultaat.Resultaat)
            {
                eItemWaardeType TypeRechts = mRight.CheckTypes(Variabelen, Resultaat);
                if(Resultaat.Resultaat)
                {
                    switch(mOperatie)
                    {                   
                        case DhBinaryOperationEnum.Less:
                            // Object passes on either side, leaving the actual value to be checked
                            // by Execute. A String or Boolean is rejected here straight away, so 1
                            // < true fails before execution.
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Int || TypeLinks == eItemWaardeType.Double)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Int || TypeRechts == eItemWaardeType.Double)
                                {
                                    return eItemWaardeType.Boolean;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Kleiner dan kan alleen voor (geheel) getal";
                            break;

                        case DhBinaryOperationEnum.LessEqual:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Int || TypeLinks == eItemWaardeType.Double)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Int || TypeRechts == eItemWaardeType.Double)
                                {
                                    return eItemWaardeType.Boolean;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Kleiner gelijk kan alleen voor (geheel) getal";
                            break;

                        case DhBinaryOperationEnum.Greater:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Int || TypeLinks == eItemWaardeType.Double)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Int || TypeRechts == eItemWaardeType.Double)
                                {
                                    return eItemWaardeType.Boolean;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Groter dan kan alleen voor (geheel) getal";
                            break;

                        case DhBinaryOperationEnum.GreaterEqual:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Int || TypeLinks == eItemWaardeType.Double)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Int || TypeRechts == eItemWaardeType.Double)
                                {
                                    return eItemWaardeType.Boolean;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Groter gelijk kan alleen voor (geheel) getal";
                            break;

                        // Equals and NotEquals share one check and one message. Both give Boolean
                        // for numeric or Object operands, and a String or Boolean on either side
                        // is rejected.
                        case DhBinaryOperationEnum.Equals:
                        case DhBinaryOperationEnum.NotEquals:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Int || TypeLinks == eItemWaardeType.Double)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Int || TypeRechts == eItemWaardeType.Double)
                                {
                                    return eItemWaardeType.Boolean;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Gelijk aan/niet gelijk aan kan alleen voor (geheel) getal";
                            break;
                            
                        // Plus, minus and times share one check. The result type follows both
                        // operand types, as computed below, and Object on one side takes part in
                        // that comparison too.
                        case DhBinaryOperationEnum.Plus:
                        case DhBinaryOperationEnum.Minus:
                        case DhBinaryOperationEnum.Times:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Int || TypeLinks == eItemWaardeType.Double)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Int || TypeRechts == eItemWaardeType.Double)
                                {
                                    // Relies on the enum order, so the wider of the two types
                                    // wins, e.g. Int with Double gives Double. Any change in the
                                    // order of eItemWaardeType values would change this result.
                                    return (eItemWaardeType)Math.Max((int)TypeLinks, (int)TypeRechts);
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Plus/min/maal kan alleen voor (geheel) getal";
                            break;

                        // Power and division share this check. The result type does not depend on
                        // the operand types at all.
                        case DhBinaryOperationEnum.ToThePower:
                        case DhBinaryOperationEnum.DivideBy:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Int || TypeLinks == eItemWaardeType.Double)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Int || TypeRechts == eItemWaardeType.Double)
                                {
                                    // Always Double, in line with division in Execute. An Int
                                    // raised to an Int power is Double here, although Execute
                                    // takes it through DhWiskunde.Power.
                                    return eItemWaardeType.Double;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Tot de macht/deel door kan alleen voor (geheel) getal";
                            break;
    
                        // Logical operators accept Boolean or Object. The shortcut in Execute that
                        // lets false AND 5 return false has no counterpart here, so that
                        // expression fails the type check when 5 is typed Int.
                        case DhBinaryOperationEnum.And:
                        case DhBinaryOperationEnum.Or:
                        case DhBinaryOperationEnum.Xor:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.Boolean)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.Boolean)
                                {
                                    return eItemWaardeType.Boolean;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "En/of/xor kan alleen voor logische waarde";
                            break;

                        // All five text operators accept String or Object on both sides, including
                        // IN and HAS, whose Execute accepts any right value. So "a5" HAS 5 passes
                        // Execute but fails here when 5 is typed Int.
                        case DhBinaryOperationEnum.In:
                        case DhBinaryOperationEnum.Has:
                        case DhBinaryOperationEnum.HasNot:
                        case DhBinaryOperationEnum.Start:
                        case DhBinaryOperationEnum.End:
                            if(TypeLinks == eItemWaardeType.Object || TypeLinks == eItemWaardeType.String)
                            {
                                if(TypeRechts == eItemWaardeType.Object || TypeRechts == eItemWaardeType.String)
                                {
                                    // Met het vinden of beginnen of eindigen van een tekst maakt het geen verschil welke tekstuele waarden bekend
                                    return eItemWaardeType.Boolean;
                                }
                            }
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "In/heeft/heeftniet/begint/eindigt kan alleen voor tekstuele waarde";
                            break;

                        // None and unlisted values throw, just as in Execute.
                        default:
                            throw new DhException("Toch nog een binaire operatie vergeten bij checktypes");
                    }
                }
            }
            // On failure the left type is returned; Resultaat holds the outcome.
            return TypeLinks;
        }
    
        /// <summary>
        /// Methode : String representatie van een node
        /// </summary>
        /// <returns>String representatie van een node</returns>
        public override string ToString()
        {
            // None marks the wrapper that VerwerkGelijkwaardigeNodes appends; its operand sits in
            // mLeft. Wrappers do not normally remain in the finished tree.
            if(mOperatie == DhBinaryOperationEnum.None)
            {
                // Only the right child is printed for None, in brackets when it is itself a binary
                // node. The left field is not read in this branch.
                if(mRight is DhEvalBinaryNode)
                {
                    return "(" + mRight.ToString() + ")";
                }
                return mRight.ToString();
            }
            else
            {
                // Builds the left text, the operator word and the right text in that order.
                // Children that are not binary nodes are printed by their own ToString without
                // brackets; for example, Times over a Plus of leaves printing 1 and 2 and a leaf
                // printing 3 gives "(1 + 2) * 3".
                string Resultaat = "";
                // Every binary operand is bracketed, whatever the priorities, so the printed form
                // shows the grouping that was parsed.
                if(mLeft is DhEvalBinaryNode)
                {
                    Resultaat = Resultaat + "(" + mLeft.ToString() + ")";
                }
                else
                {
                    Resultaat = Resultaat + mLeft.ToString();
                }

                // These symbols are only the printed form: '=' stands for Equals and '^' for
                // ToThePower. The word operators are spelled the same as the BinaryOperand
                // constants declared above.
                switch(mOperatie)
                {
                    case DhBinaryOperationEnum.Less:
                        Resultaat = Resultaat + " < ";
                        break;
                    case DhBinaryOperationEnum.LessEqual:
                        Resultaat = Resultaat + " <= ";
                        break;
                    case DhBinaryOperationEnum.Greater:
                        Resultaat = Resultaat + " > ";
                        break;
                    case DhBinaryOperationEnum.GreaterEqual:
                        Resultaat = Resultaat + " >= ";
                        break;
                    case DhBinaryOperationEnum.Equals:
                        Resultaat = Resultaat + " = ";
                        break;
                    case DhBinaryOperationEnum.NotEquals:
                        Resultaat = Resultaat + " != ";
                        break;
                    case DhBinaryOperationEnum.Plus:
                        Resultaat = Resultaat + " + ";
                        break;
                    case DhBinaryOperationEnum.Minus:
                        Resultaat = Resultaat + " - ";
                        break;
                    case DhBinaryOperationEnum.Times:
                        Resultaat = Resultaat + " * ";
                        break;
                    case DhBinaryOperationEnum.ToThePower:
                        Resultaat = Resultaat + " ^ ";
                        break;
                    case DhBinaryOperationEnum.DivideBy:
                        Resultaat = Resultaat + " / ";
                        break;
                    case DhBinaryOperationEnum.And:
                        Resultaat = Resultaat + " AND ";
                        break;
                    case DhBinaryOperationEnum.Or:
                        Resultaat = Resultaat + " OR ";
                        break;
                    case DhBinaryOperationEnum.Xor:
                        Resultaat = Resultaat + " XOR ";
                        break;
                    case DhBinaryOperationEnum.In:
                        Resultaat = Resultaat + " IN ";
                        break;
                    case DhBinaryOperationEnum.Has:
                        Resultaat = Resultaat + " HAS ";
                        break;
                    case DhBinaryOperationEnum.HasNot:
                        Resultaat = Resultaat + " HASNOT ";
                        break;
                    case DhBinaryOperationEnum.Start:
                        Resultaat = Resultaat + " START ";
                        break;
                    case DhBinaryOperationEnum.End:
                        Resultaat = Resultaat + " END ";
                        break;
                    // None cannot reach this point, because it is handled above. Only a value not
                    // listed throws.
                    default:
                        throw new DhException("Toch nog een binaire operatie vergeten bij ToString");
                }

                // Same bracketing rule as for the left child. So a right-nested tree prints as "1
                // - (2 - 3)", which keeps it distinct from "(1 - 2) - 3".
                if(mRight is DhEvalBinaryNode)
                {
                    Resultaat = Resultaat + "(" + mRight.ToString() + ")";
                }
                else
                {
                    Resultaat = Resultaat + mRight.ToString();
                }
                return Resultaat;
            }
        }
        
        /// <summary>
        /// Eigenschap : Geeft belang aan van de node binnen een expressie
        /// </summary>
        public override int Priority
        {
            // Only two levels exist: 10 for Times and DivideBy, and 5 for every other value, None
            // and ToThePower included. So ^ ranks no higher than + in this property.
            get 
            { 
                // * and / bind tighter than all other binary operators, which share priority 5. So
                // "+", comparisons and AND/OR do not order among themselves, and "a < b AND c"
                // groups to the right as a < (b AND c).
                if(mOperatie == DhBinaryOperationEnum.Times || mOperatie == DhBinaryOperationEnum.DivideBy)
                {
                    return 10; 
                }
                return 5;
            }
        }

        /// <summary>
        /// Eigenschap : Node operatie
        /// </summary>
        public DhBinaryOperationEnum Operatie
        {
            // Read-only. To change an operation, a new node has to be built and its children moved
            // over through NodeLeft and NodeRight.
            get { return mOperatie; }
        }
    }
}
