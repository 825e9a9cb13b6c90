/*
 * Turns one parsed function call into something that can be counted, type-checked, run and written
 * back as text, by switching on mFunctie in each member. The node is built either from a function
 * kind or from an upper-cased token, and its arguments are then appended with AddNode; these
 * become positions 0, 1, 2 and so on. After that, HeeftCorrecteParameters, CheckTypes, Execute and
 * ToString all read the same two fields and never change them. CheckTypes and Execute call the
 * children's own CheckTypes and Execute and pass them one shared DhResultaat. Any child or this
 * node can set Resultaat to false with a message. Each step tests that flag before it uses a
 * child's answer, so a failure deep in the tree makes every enclosing call give up with null or
 * DhOnbepaald.
 */
using LorsaLin;
using System;
using System.Collections.Generic;

namespace DhEval
{
    /// <summary>
    /// Expression-tree node for one built-in function call inside a rule formula. The node holds
    /// the function kind and its argument nodes in call order. HeeftCorrecteParameters checks the
    /// argument count, CheckTypes infers the result type before running, Execute evaluates the
    /// call, and ToString writes it back to formula text. Execute indexes mNodes without its own
    /// bounds check, so callers must confirm HeeftCorrecteParameters before executing.
    /// </summary>
    public class DhEvalFunctionNode : DhEvalNode
        /*

        Deze klasse zorgt voor de evaluatie van functies in RegelFormules.

        */
    {

        // members

        private DhFunctionEnum mFunctie;

        /// <summary>
        /// Argument nodes in source order. Position matters: for ALS they alternate condition,
        /// value, condition, value; for the other functions index 0 is the first argument.
        /// </summary>
        private List<DhEvalNode> mNodes;

        /// <summary>
        /// Leaves the function at None. HeeftCorrecteParameters reports false for that state, while
        /// Execute, CheckTypes and ToString throw for it.
        /// </summary>
        public DhEvalFunctionNode()
        {
            mFunctie = DhFunctionEnum.None;
            // The list is created in every constructor. That way AddNode, the Count checks and the
            // argument loops never meet a null list, even on a node that never receives any
            // arguments.
            mNodes = new List<DhEvalNode>();
        }

        /// <summary>
        /// Stores the given kind as is, without checking it. Passing None gives the same node as
        /// the parameterless constructor. Arguments still have to be added one by one with AddNode,
        /// in formula order.
        /// </summary>
        public DhEvalFunctionNode(DhFunctionEnum _Functie)
        {
            mFunctie = _Functie;
            mNodes = new List<DhEvalNode>();
        }

        /// <summary>
        /// Maps an already upper-cased function name to its enum value. The comparison is exact and
        /// case-sensitive, so the caller must upper-case the token first. An unknown name leaves
        /// mFunctie at None rather than throwing, so the caller can detect that the name is not a
        /// known function.
        /// </summary>
        public DhEvalFunctionNode(string UpperToken)
        {

            // The list is created before the name lookup. The node can therefore still take
            // arguments and be asked HeeftCorrecteParameters when the token matched no function.
            mNodes = new List<DhEvalNode>();
            // None is set first as the fallback. At most one branch below can overwrite it,
            // because every branch compares against a different complete name.
            mFunctie = DhFunctionEnum.None;

            // String == compares the whole token ordinally. "abs", " ABS" and "ABSX" therefore all
            // fall through to None, and only the exact upper-case spellings listed here are
            // recognised.
            if (UpperToken == "ABS")
            {
                mFunctie = DhFunctionEnum.Abs;
            }
            else if (UpperToken == "ACOS")
            {
                mFunctie = DhFunctionEnum.Acos;
            }
            else if (UpperToken == "ALS")
            {
                mFunctie = DhFunctionEnum.Als;
            }
            else if (UpperToken == "ASIN")
            {
                mFunctie = DhFunctionEnum.Asin;
            }
            else if (UpperToken == "ATAN")
            {
                mFunctie = DhFunctionEnum.Atan;
            }
            else if (UpperToken == "CDATE")
            {
                mFunctie = DhFunctionEnum.CDate;
            }
            else if (UpperToken == "CEILING")
            {
                mFunctie = DhFunctionEnum.Ceiling;
            }
            else if (UpperToken == "CHR")
            {
                mFunctie = DhFunctionEnum.Chr;
            }
            else if (UpperToken == "COS")
            {
                mFunctie = DhFunctionEnum.Cos;
            }
            else if (UpperToken == "DATE")
            {
                mFunctie = DhFunctionEnum.Date;
            }
            else if (UpperToken == "EXP")
            {
                mFunctie = DhFunctionEnum.Exp;
            }
            else if (UpperToken == "FALSE")
            {
                // TRUE and FALSE are treated as zero-argument functions and not as separate
                // literal nodes. So they go through the same count check, type inference and
                // parenthesis-free printing as DATE, NOW and TIME.
                mFunctie = DhFunctionEnum.False;
            }
            else if (UpperToken == "HEEFTWAARDE")
            {
                mFunctie = DhFunctionEnum.HeeftWaarde;
            }
            else if (UpperToken == "INBEREIK")
            {
                mFunctie = DhFunctionEnum.InBereik;
            }
            else if (UpperToken == "INSTR")
            {
                mFunctie = DhFunctionEnum.Instr;
            }
            else if (UpperToken == "INT")
            {
                mFunctie = DhFunctionEnum.Int;
            }
            else if (UpperToken == "LEFT")
            {
                mFunctie = DhFunctionEnum.Left;
            }
            else if (UpperToken == "LEN")
            {
                mFunctie = DhFunctionEnum.Len;
            }
            else if (UpperToken == "LN")
            {
                mFunctie = DhFunctionEnum.Ln;
            }
            else if (UpperToken == "LOWER")
            {
                mFunctie = DhFunctionEnum.Lower;
            }
            else if (UpperToken == "MATCH")
            {
                mFunctie = DhFunctionEnum.Match;
            }
            else if (UpperToken == "MAX")
            {
                mFunctie = DhFunctionEnum.Max;
            }
            else if (UpperToken == "MIN")
            {
                mFunctie = DhFunctionEnum.Min;
            }
            else if (UpperToken == "MOD")
            {
                mFunctie = DhFunctionEnum.Mod;
            }
            else if (UpperToken == "NOW")
            {
                mFunctie = DhFunctionEnum.Now;
            }
            else if (UpperToken == "ORD")
            {
                mFunctie = DhFunctionEnum.Ord;
            }
            else if (UpperToken == "REPLACE")
            {
                mFunctie = DhFunctionEnum.Replace;
            }
            else if (UpperToken == "RIGHT")
            {
                mFunctie = DhFunctionEnum.Right;
            }
            else if (UpperToken == "RND")
            {
                mFunctie = DhFunctionEnum.Rnd;
            }
            else if (UpperToken == "ROUND")
            {
                mFunctie = DhFunctionEnum.Round;
            }
            else if (UpperToken == "SGN")
            {
                mFunctie = DhFunctionEnum.Sgn;
            }
            else if (UpperToken == "SIN")
            {
                mFunctie = DhFunctionEnum.Sin;
            }
            else if (UpperToken == "SQR")
            {
                // SQR and SQRT are separate exact matches. A SQRT token therefore cannot be taken
                // as SQR, even though one name starts with the other. They differ in Execute: SQR
                // squares and SQRT takes the square root.
                mFunctie = DhFunctionEnum.Sqr;
            }
            else if (UpperToken == "SQRT")
            {
                mFunctie = DhFunctionEnum.Sqrt;
            }
            else if (UpperToken == "STR")
            {
                mFunctie = DhFunctionEnum.Str;
            }
            else if (UpperToken == "SUBSTR")
            {
                mFunctie = DhFunctionEnum.SubStr;
            }
            else if (UpperToken == "TAN")
            {
                mFunctie = DhFunctionEnum.Tan;
            }
            else if (UpperToken == "TIME")
            {
                mFunctie = DhFunctionEnum.Time;
            }
            else if (UpperToken == "TRUE")
            {
                mFunctie = DhFunctionEnum.True;
            }
            else if (UpperToken == "UPPER")
            {
                mFunctie = DhFunctionEnum.Upper;
            }
            else if (UpperToken == "VAL")
            {
                mFunctie = DhFunctionEnum.Val;
            }
        }

        // properties

        public DhFunctionEnum Functie
        {
            // Read-only. Only the constructors assign mFunctie, so the kind of a node stays fixed
            // for its lifetime, while its argument list can still grow through AddNode or Nodes.
            get { return mFunctie; }
        }

        /// <summary>
        /// The live list is returned, not a copy, so callers that change it change this node's
        /// arguments directly.
        /// </summary>
        public List<DhEvalNode> Nodes
        {
            get { return mNodes; }
        }

        /// <summary>
        /// True when the argument count fits the function. Zero-argument functions (TRUE, FALSE,
        /// DATE, NOW, TIME) must have no arguments at all. ATAN and ROUND take one or two
        /// arguments. MAX and MIN need at least two. ALS needs an even count of at least two, made
        /// up of condition and value pairs; for example, 4 arguments gives two branches. None is
        /// always false.
        /// </summary>
        public Boolean HeeftCorrecteParameters
        {
            get
            {

                // Only the number of arguments is checked here. Whether each argument has a usable
                // type is left to CheckTypes before running and to Execute while running.
                switch (mFunctie)
                {

                    case DhFunctionEnum.None:
                        return false;

                    case DhFunctionEnum.True:
                    case DhFunctionEnum.False:
                    case DhFunctionEnum.Date:
                    case DhFunctionEnum.Now:
                    case DhFunctionEnum.Time:
                        // Any argument at all makes these false. TRUE(1) or DATE(x) is therefore
                        // rejected here, before ToString would print the child after the bare name
                        // without parentheses.
                        return (mNodes.Count == 0);

                    case DhFunctionEnum.Abs:
                    case DhFunctionEnum.Acos:
                    case DhFunctionEnum.Asin:
                    case DhFunctionEnum.CDate:
                    case DhFunctionEnum.Ceiling:
                    case DhFunctionEnum.Chr:
                    case DhFunctionEnum.Cos:
                    case DhFunctionEnum.Exp:
                    case DhFunctionEnum.HeeftWaarde:
                    case DhFunctionEnum.Int:
                    case DhFunctionEnum.Len:
                    case DhFunctionEnum.Ln:
                    case DhFunctionEnum.Ord:
                    case DhFunctionEnum.Rnd:
                    case DhFunctionEnum.Sgn:
                    case DhFunctionEnum.Sin:
                    case DhFunctionEnum.Sqr:
                    case DhFunctionEnum.Sqrt:
                    case DhFunctionEnum.Str:
                    case DhFunctionEnum.Tan:
                    case DhFunctionEnum.Val:
                    case DhFunctionEnum.Upper:
                    case DhFunctionEnum.Lower:
                        // Each function in this group reads only mNodes[0] in CheckTypes and
                        // Execute. Requiring exactly one keeps that index in range and stops a
                        // second argument from being silently ignored.
                        return (mNodes.Count == 1);

                    case DhFunctionEnum.Atan:
                    case DhFunctionEnum.Round:
                        // CheckTypes and Execute test mNodes.Count == 2 to decide whether to read
                        // mNodes[1]. Allowing only one or two keeps that optional read in range
                        // and rules out a third argument that nothing would look at.
                        return ((mNodes.Count == 1) || (mNodes.Count == 2));

                    case DhFunctionEnum.InBereik:
                    case DhFunctionEnum.Instr:
                    case DhFunctionEnum.Left:
                    case DhFunctionEnum.Mod:
                    case DhFunctionEnum.Right:
                    case DhFunctionEnum.Match:
                        // Exactly two, because Execute reads up to mNodes[1] for all of these
                        // without its own count test. InBereik, Instr, Left, Match and Right only
                        // read it after the first argument has passed its type test.
                        return (mNodes.Count == 2);

                    case DhFunctionEnum.Replace:
                    case DhFunctionEnum.SubStr:
                        // Execute reads mNodes[0], [1] and [2] for REPLACE and SUBSTR, each after
                        // the one before it has passed. CheckTypes reads them in the same order.
                        return (mNodes.Count == 3);

                    case DhFunctionEnum.Max:
                    case DhFunctionEnum.Min:
                        // There is no upper limit, since both CheckTypes and Execute loop over the
                        // whole list. MAX(5) with one argument is rejected here, so a single-value
                        // MAX or MIN never reaches evaluation.
                        return (mNodes.Count > 1);

                    case DhFunctionEnum.Als:
                        // The even count keeps mNodes[n + 1] in Execute in range. With three
                        // arguments the loop would reach n = 2 and read index 3. ALS(c, v), with a
                        // count of 2, is the smallest accepted form, and ALS(c) with a count of 1
                        // is refused.
                        return ((mNodes.Count > 1) && ((mNodes.Count % 2) == 0));

                }

                // Reached only if a new enum member is added without being listed above. The throw
                // makes the omission surface at once instead of silently accepting a bad call.
                throw new DhException("Toch nog een functie vergeten in DhEvalFunctionNode.HeeftCorrecteParameters");

            }
        }

        /// <summary>
        /// Appends without checking the count or the node. HeeftCorrecteParameters gives a
        /// meaningful answer only after the last argument is added. The order of calls decides the
        /// position, so the first AddNode becomes mNodes[0].
        /// </summary>
        public void AddNode(DhEvalNode Node)
        {
            mNodes.Add(Node);
        }

        /// <summary>
        /// Evaluates the call. Arguments are evaluated lazily and left to right, and after each one
        /// Resultaat is checked, so the first failure stops evaluation and its message is kept. On
        /// a type error this sets Resultaat to false with a Dutch message and returns null. A null
        /// result with Resultaat still true means no value, for example an ALS with no true branch,
        /// or MAX/MIN where every argument is null.
        /// </summary>
        public override Object Execute(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {

            // None has no case in this switch. It falls out to the throw at the end, so running a
            // node built from an unrecognised token raises DhException instead of setting
            // Resultaat.
            switch (mFunctie)
            {

                case DhFunctionEnum.Abs:
                    {

                        // Unlike most numeric functions here, ABS does not go through
                        // DhWaarde.ObjectToDouble. Only a boxed Double or Int32 is accepted, and
                        // any other runtime type ends in the error branch below, even one that
                        // holds a number.
                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        // A child that fails has already filled Resultaat.Melding. Returning here
                        // keeps that message instead of overwriting it with a less specific one
                        // from this function.
                        if (!Resultaat.Resultaat) { return null; }

                        // ABS keeps the runtime type, so an Int32 stays Int32 and a Double stays
                        // Double. This matches CheckTypes, which returns the argument type
                        // unchanged for ABS and SQR.
                        if (x is Double)
                        {
                            return Math.Abs((Double)x);
                        }
                        else if (x is Int32)
                        {
                            // Math.Abs throws OverflowException for Int32.MinValue, because its
                            // positive value does not fit in an Int32. That single input leaves
                            // through an exception and not through Resultaat.
                            return Math.Abs((Int32)x);
                        }
                        else
                        {

                            // A null argument lands here too, since null is neither Double nor
                            // Int32. ABS of an unset variable is therefore an error, not a null
                            // result as with MAX or MIN.
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "ABS kan alleen met (gehele) getallen";
                            return null;

                        }

                    }
                case DhFunctionEnum.Acos:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        Boolean Ok;
                        // ObjectToDouble reports through Ok whether the argument could be
                        // converted, and d is used only when it could. Math.Acos returns NaN for
                        // inputs outside -1 to 1, and the degree conversion passes NaN on
                        // unchanged. ACOS(2) therefore yields NaN with Resultaat still true.
                        Double d = DhWaarde.ObjectToDouble(x, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "ACOS kan alleen met (gehele) getallen";
                            return null;

                        }

                        // The rule language works in degrees, so the radian result is converted
                        // back. For example, ACOS(0) gives 90.
                        return ((180.0 * (Math.Acos(d))) / Math.PI);

                    }
                // Branches are tried in order, and only the value of the first true condition is
                // evaluated. Values in later pairs are never run, so their errors do not surface.
                // When no condition is true the result is null, because there is no else part.
                case DhFunctionEnum.Als:
                    {

                        // n steps by two, so mNodes[n] is always a condition and mNodes[n + 1] its
                        // value. With ALS(a, 1, b, 2), a false and b true, the order is a, b, then
                        // 2, and 1 is never evaluated. Because the value of the first true
                        // condition is returned at once, conditions after it are not evaluated
                        // either.
                        for (int n = 0; n < mNodes.Count; n += 2)
                        {

                            var c = mNodes[n].Execute(Variabelen, Resultaat);

                            if (!Resultaat.Resultaat) { return null; }

                            // A null condition, such as a variable that was never filled in, is
                            // not Boolean either, so it fails here instead of counting as false.
                            if (!(c is Boolean))
                            {
                                Resultaat.Resultaat = false;
                                // The message counts argument positions from 1. The second
                                // condition, at n = 2, is reported as argument 3 and not as
                                // condition 2, because values take up the even positions in
                                // between.
                                Resultaat.Melding = String.Format("Argument {0} van ALS functie is geen logische expressie", n + 1);
                                return null;
                            }

                            if ((Boolean)c)
                            {

                                // The value's own failure is passed on through Resultaat; the
                                // result is returned whatever it is.
                                var Waarde = mNodes[n + 1].Execute(Variabelen, Resultaat);

                                return Waarde;

                            }

                        }

                        // This null comes with Resultaat still true. A caller has to tell "no
                        // branch matched" from a failure by looking at Resultaat.Resultaat, not at
                        // the null alone.
                        return null;

                    }
                case DhFunctionEnum.Asin:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        Boolean Ok;
                        Double d = DhWaarde.ObjectToDouble(x, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "ASIN kan alleen met (gehele) getallen";
                            return null;

                        }

                        // The same degree conversion as ACOS, giving ASIN(1) = 90 and ASIN(-1) =
                        // -90. Unlike ATAN, nothing is added to negative results, so the range
                        // stays -90 to 90. Inputs outside -1 to 1 again give NaN rather than an
                        // error.
                        return ((180.0 * (Math.Asin(d))) / Math.PI);

                    }
                case DhFunctionEnum.Atan:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        Boolean Ok;
                        Double d = DhWaarde.ObjectToDouble(x, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "ATAN kan alleen met (gehele) getallen";
                            return null;

                        }

                        double Value;

                        // With two arguments this is Atan2 with y first and x second, so ATAN(1,
                        // -1) gives 135. The quadrant is decided by both signs.
                        if (mNodes.Count == 2)
                        {

                            // The second argument is evaluated only after the first has converted.
                            // A bad first argument therefore stops the call before the second
                            // argument runs.
                            var y = mNodes[1].Execute(Variabelen, Resultaat);

                            if (!Resultaat.Resultaat) { return null; }

                            Double d2 = DhWaarde.ObjectToDouble(y, out Ok);

                            if (!Ok)
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "ATAN kan alleen met (gehele) getallen";
                                return null;

                            }

                            Value = Math.Atan2(d, d2);


                        }
                        else
                        {
                            // With one argument Math.Atan only gives -90 to 90 degrees. After the
                            // normalisation below, the result lies between 0 and 90 or between 270
                            // and 360, never in between, whereas the two-argument form can cover
                            // the full circle.
                            Value = Math.Atan(d);
                        }

                        // The result is normalised to the range 0 up to but not including 360
                        // degrees instead of -180 to 180. For example, ATAN(-1) is -45 raw and
                        // becomes 315.
                        if (Value >= 0.0)
                        {
                            // The test is >= rather than >. ATAN(0) and ATAN(0, 1) therefore give
                            // 0 and not 360, which keeps the result below 360.
                            return (180.0 * (Value)) / Math.PI;
                        }
                        else
                        {

                            // For example, ATAN(-1, -1) makes Atan2 return -135 degrees, and
                            // adding 360 gives 225. For ATAN(-1, 1) it is -45 + 360 = 315.
                            return ((180.0 * (Value)) / Math.PI) + 360.0;

                        }

                    }
                case DhFunctionEnum.CDate:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {
                            // Parsing uses the application's standard culture, so date text must
                            // follow that culture's format. Text that cannot be parsed makes
                            // Convert throw, instead of failing through Resultaat.
                            return Convert.ToDateTime((String)x, DhCultureInfo.Standaard.DateTimeFormat);
                        }
                        else
                        {
                            // Null and values that are already dates also land here, because only
                            // a runtime String gets past the test above. CDATE therefore does not
                            // pass a DateTime argument straight through.
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "CDATE kan alleen met tekst";
                            return null;
                        }

                    }
                case DhFunctionEnum.Ceiling:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean Ok;
                        // The argument is read as a Double rather than an Int32, so CEILING(2.1)
                        // is accepted and rounded up. A whole number such as 4 comes back
                        // unchanged as Int32 4.
                        Double d = DhWaarde.ObjectToDouble(x, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "CEILING kan alleen met (gehele) getallen";
                            return null;

                        }

                        // The result is rounded up to a whole number and returned as Int32. For
                        // example, 2.1 gives 3 and -2.1 gives -2. Convert.ToInt32 throws when the
                        // value falls outside the Int32 range.
                        return Convert.ToInt32(Math.Ceiling(d));

                    }
                case DhFunctionEnum.Chr:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean Ok;
                        Int32 i = DhWaarde.ObjectToInt(x, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "CHR kan alleen met gehele getallen";
                            return null;

                        }

                        // The integer is cast straight to a UTF-16 code unit. Values outside 0 to
                        // 65535 wrap silently under the default unchecked context.
                        Char c = (Char)i;

                        // new String(c, 1) builds text of length one from the code unit, so
                        // CHR(65) gives "A". The result is always a String, which is what
                        // CheckTypes reports for CHR.
                        return new String(c, 1);

                    }
                case DhFunctionEnum.Cos:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean Ok;
                        Double d = DhWaarde.ObjectToDouble(x, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "COS kan alleen met (gehele) getallen";
                            return null;

                        }

                        // Degrees are converted to radians, so COS(60) is about 0.5.
                        return Math.Cos(Math.PI * d / 180.0);

                    }
                case DhFunctionEnum.Date:
                    {
                        // DateTime.Today is the local date with the time set to midnight, while
                        // NOW keeps the time of day. Both return a DateTime, which is the kind
                        // CheckTypes declares as DhDatum for these two functions.
                        return DateTime.Today;
                    }
                case DhFunctionEnum.Exp:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "EXP kan alleen met (gehele) getallen";
                            return null;
                        }

                        // Math.Exp does not throw on large input: EXP(1000) returns positive
                        // infinity, and a very negative input such as EXP(-1000) returns 0. EXP(1)
                        // is about 2.718.
                        return Math.Exp(d);

                    }
                case DhFunctionEnum.False:
                    {
                        // Returned boxed as a Boolean, which is the runtime type that an ALS
                        // condition must have to count as true or false.
                        return false;
                    }
                case DhFunctionEnum.HeeftWaarde:
                    {

                        // A failing argument still fails the call through the check below. Only an
                        // argument that ran without error and produced null counts as having no
                        // value.
                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        // This is the only function that accepts an unset value on purpose. It
                        // reports whether the argument evaluated to something other than null.
                        return (x != null);

                    }
                case DhFunctionEnum.InBereik:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        if (x is DhBereik)
                        {

                            // The second argument is evaluated only after the first has proved to
                            // be a range, so a wrong first argument never runs the second.
                            DhBereik Bereik = x as DhBereik;

                            var y = mNodes[1].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            // The value's type is determined at run time from the value itself, so
                            // the range check follows whatever the second argument actually
                            // produced.
                            LorsaLin.eItemWaardeType WaardeType = DhWaarde.WaardeToType(y);

                            // VoldoetWaarde decides whether the value lies in the range, and its
                            // result is returned as is. A second argument of any runtime type gets
                            // this far, because only the first argument's type is tested here.
                            return Bereik.VoldoetWaarde(y, WaardeType);

                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "INBEREIK kan alleen met bereiken";
                            return null;
                        }

                    }
                case DhFunctionEnum.Instr:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {

                            // The second argument is evaluated only when the first is text. In
                            // INSTR(5, x) the node x is never run, and the error message comes
                            // from the first argument alone.
                            var y = mNodes[1].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            if (y is String)
                            {

                                // The result is 1-based to match the formula language, and 0 means
                                // not found because IndexOf returns -1. For example, INSTR("abc",
                                // "c") gives 3. IndexOf without a StringComparison uses the
                                // current culture.
                                int n = (x as String).IndexOf((String)y);
                                return n + 1;

                            }
                            else
                            {

                                // Both INSTR type errors use the same message, so the text of
                                // Resultaat.Melding does not say which of the two arguments was
                                // not text.
                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "INSTR kan alleen met tekst";
                                return null;

                            }

                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "INSTR kan alleen met tekst";
                            return null;
                        }

                    }
                case DhFunctionEnum.Int:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        // Flooring happens on the Double before the conversion to Int32. INT(7)
                        // gives Int32 7, INT(7.9) gives 7, and a negative decimal moves down to
                        // the next lower whole number.
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "INT kan alleen met (gehele) getallen";
                            return null;

                        }

                        // INT floors instead of truncating, so INT(-2.5) gives -3, not -2.
                        // Convert.ToInt32 throws outside the Int32 range.
                        return Convert.ToInt32(Math.Floor(d));

                    }
                case DhFunctionEnum.Left:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        // A null first argument, such as an unset variable, is not a String and
                        // fails here. LEFT therefore never treats an unset value as empty text,
                        // unlike STR.
                        if (x is String)
                        {

                            String s = x as String;

                            var y = mNodes[1].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            Boolean Ok;
                            Int32 Length = DhWaarde.ObjectToInt(y, out Ok);

                            if (!Ok)
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Tweede parameter van LEFT moet geheel getal zijn";
                                return null;

                            }

                            // The length is clamped to 0 through the string length, so LEFT never
                            // throws. For example, LEFT("abc", 10) gives "abc" and LEFT("abc", -1)
                            // gives "".
                            if (Length < 0)
                            {
                                Length = 0;
                            }

                            if (Length > s.Length)
                            {
                                Length = s.Length;
                            }

                            return s.Substring(0, Length);

                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "LEFT kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Len:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {
                            // Length counts UTF-16 code units. A character outside the Basic
                            // Multilingual Plane, stored as a surrogate pair, counts as 2, and
                            // LEN("") gives 0.
                            return (x as String).Length;
                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "LEN kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Ln:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "LN kan alleen met (gehele) getallen";
                            return null;
                        }

                        // Math.Log returns NaN or negative infinity for inputs of zero or below
                        // instead of throwing, and that value is passed back unchanged.
                        return Math.Log(d);

                    }
                case DhFunctionEnum.Lower:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {
                            String s = (String)x;
                            // ToLower without arguments uses the current culture, so the result
                            // can differ per machine setting.
                            return s.ToLower();
                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "LOWER kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Match:
                    {

                        // MATCH requires text on both sides. A null or a number in either position
                        // ends with the MATCH message, and the second argument is never evaluated
                        // if the first is not text.
                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {

                            var y = mNodes[1].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            if (y is String)
                            {
                                // The order is reversed on purpose: the second formula argument is
                                // passed to VoldoetAanWildcard first. CheckTypes declares MATCH as
                                // Geheel, while this returns whatever VoldoetAanWildcard returns.
                                return DhWaarde.VoldoetAanWildcard((String)y, (String)x);
                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "MATCH kan alleen met tekst";
                                return null;

                            }

                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "MATCH kan alleen met tekst";
                            return null;

                        }

                    }
                // Null arguments, such as unset variables, are skipped. MAX(null, 3) gives 3, and
                // when every argument is null the result is null. The result is always a Double,
                // even when all inputs are whole numbers.
                case DhFunctionEnum.Max:
                    {
                        bool Aangetroffen = false;
                        // Aangetroffen marks whether a real value has been seen. Without it, the
                        // 0.0 start value would win over all-negative inputs, for example MAX(-5,
                        // -2) would give 0.
                        double MaxValue = 0.0;

                        // Every argument is evaluated, even after a maximum has been found, so an
                        // error in the last argument still fails the whole call. For example,
                        // MAX(2, null, 7.5) skips the null and returns the Double 7.5.
                        for (int n = 0; n < mNodes.Count; n++)
                        {

                            var x = mNodes[n].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            // The null test comes before the conversion. An unset value is
                            // skipped, while a non-null value that ObjectToDouble rejects fails
                            // the whole call with the MAX message.
                            if (x != null)
                            {
                                Boolean ok;
                                Double d = DhWaarde.ObjectToDouble(x, out ok);

                                if (!ok)
                                {

                                    Resultaat.Resultaat = false;
                                    Resultaat.Melding = "MAX kan alleen met (gehele) getallen";
                                    return null;

                                }

                                if (Aangetroffen)
                                {

                                    // No value compares greater than NaN. A NaN met as the first
                                    // real value is therefore never replaced and becomes the
                                    // result, while a NaN met later loses every comparison and is
                                    // ignored.
                                    if (d > MaxValue)
                                    {
                                        MaxValue = d;
                                    }

                                }
                                else
                                {

                                    MaxValue = d;
                                    Aangetroffen = true;

                                }
                            }


                        }

                        // MAX(null, null) ends here with Aangetroffen false and returns null,
                        // while Resultaat stays true, just like an ALS with no matching branch.
                        if (Aangetroffen)
                        {
                            return MaxValue;
                        }
                        else
                        {
                            return null;
                        }

                    }
                case DhFunctionEnum.Min:
                    {

                        // Mirrors MAX: nulls are skipped, an all-null input gives null, and the
                        // result is a Double.
                        bool Aangetroffen = false;
                        // The start value is ignored until the first real value is found. Without
                        // the flag, MIN(3, 5) would give 0.
                        double MinValue = 0.0;

                        // Trace MIN(4, null, -1.5). The 4 sets MinValue and Aangetroffen, the null
                        // is skipped, and -1.5 < 4 replaces it, so the result is the Double -1.5.
                        for (int n = 0; n < mNodes.Count; n++)
                        {

                            var x = mNodes[n].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            if (x != null)
                            {

                                Boolean ok;
                                Double d = DhWaarde.ObjectToDouble(x, out ok);

                                if (!ok)
                                {

                                    Resultaat.Resultaat = false;
                                    Resultaat.Melding = "MIN kan alleen met (gehele) getallen";
                                    return null;

                                }

                                if (Aangetroffen)
                                {

                                    // As in MAX, no comparison with NaN is true. A NaN met first
                                    // sticks as the minimum, while a NaN met later is ignored.
                                    if (d < MinValue)
                                    {
                                        MinValue = d;
                                    }

                                }
                                else
                                {

                                    MinValue = d;
                                    Aangetroffen = true;

                                }

                            }

                        }

                        if (Aangetroffen)
                        {
                            return MinValue;
                        }
                        else
                        {
                            return null;
                        }

                    }
                case DhFunctionEnum.Mod:
                    {

                        // Both operands go through ObjectToDouble, so whole and decimal numbers
                        // can be mixed, as in MOD(7, 2.5), which gives 2. The second operand is
                        // evaluated only after the first has converted.
                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        Boolean Ok;
                        Double v1 = DhWaarde.ObjectToDouble(x, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "MOD kan alleen met (gehele) getallen";
                            return null;

                        }

                        var y = mNodes[1].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        Double v2 = DhWaarde.ObjectToDouble(y, out Ok);

                        if (!Ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "MOD kan alleen met (gehele) getallen";
                            return null;

                        }



                        // The % operator on doubles takes the sign of the dividend, so MOD(-7, 3)
                        // gives -1 and MOD(7.5, 2) gives 1.5. A zero divisor gives NaN instead of
                        // throwing.
                        return v1 % v2; // this corresponds to vbmod, same as getal mod kleindeel for both > 0

                    }
                case DhFunctionEnum.Now:
                    {
                        // NOW is read each time the node runs. Two NOW calls in one formula can
                        // therefore differ by the time it took to evaluate the nodes in between.
                        return DateTime.Now;
                    }
                case DhFunctionEnum.Ord:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {

                            String s = x as String;

                            // Empty text is rejected explicitly because s[0] would otherwise
                            // throw.
                            if (s.Length == 0)
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "ORD kan niet met lege tekst";
                                return null;

                            }

                            // Returns the first UTF-16 code unit as an int, the inverse of CHR for
                            // values 0 to 65535.
                            return (int)(s[0]);

                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "ORD kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Replace:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {

                            String s = x as String;

                            // Each argument is evaluated only after the one before it has proved
                            // to be text. A failure reports the first bad position, and the later
                            // arguments are not run.
                            var y = mNodes[1].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            if (y is String)
                            {

                                String t = y as String;

                                var z = mNodes[2].Execute(Variabelen, Resultaat);
                                if (!Resultaat.Resultaat) { return null; }

                                if (z is String)
                                {

                                    // String.Replace replaces every occurrence using ordinal
                                    // matching, so REPLACE("aXbX", "X", "-") gives "a-b-". An
                                    // empty third text removes the matches: REPLACE("aXbX", "X",
                                    // "") gives "ab".
                                    String u = z as String;

                                    // String.Replace throws when the search text is empty; that
                                    // case is not handled through Resultaat.
                                    return s.Replace(t, u);

                                }
                                else
                                {

                                    Resultaat.Resultaat = false;
                                    Resultaat.Melding = "Derde parameter van Replace moet een tekst zijn";
                                    return null;

                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Tweede parameter van Replace moet een tekst zijn";
                                return null;

                            }

                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "REPLACE kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Right:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {

                            String s = (String)x;

                            var y = mNodes[1].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            Boolean Ok;
                            Int32 Length = DhWaarde.ObjectToInt(y, out Ok);

                            if (!Ok)
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Tweede parameter van RIGHT moet geheel getal zijn";
                                return null;

                            }

                            // Clamped the same way as LEFT, so the Substring start index stays
                            // between 0 and s.Length.
                            if (Length < 0)
                            {
                                Length = 0;
                            }

                            if (Length > s.Length)
                            {
                                Length = s.Length;
                            }

                            // After the clamps, s.Length - Length is the start index.
                            // RIGHT("abcdef", 2) starts at 4 and gives "ef", and RIGHT("abc", 0)
                            // starts at 3 and gives "".
                            return s.Substring(s.Length - Length);

                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "RIGHT kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Rnd:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        // The bound is read with ObjectToInt. RND(6) therefore yields one of 0, 1,
                        // 2, 3, 4 or 5, boxed as an Int32, which matches the DhInt that CheckTypes
                        // reports for RND.
                        Int32 i = DhWaarde.ObjectToInt(x, out ok);

                        if (!ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "RND kan alleen met gehele getallen";
                            return null;

                        }

                        // A new Random seeded from the clock on every call. Calls made close
                        // together can return the same number.
                        Random random = new Random();

                        // Returns 0 up to but not including i. RND(0) gives 0, and a negative i
                        // makes Random.Next throw.
                        return random.Next(i);

                    }
                case DhFunctionEnum.Round:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "ROUND kan alleen met (gehele) getallen";
                            return null;

                        }

                        // The optional second argument is evaluated only when it is present, so
                        // ROUND with one argument never reads mNodes[1]. With two, ROUND(1.25, 1)
                        // gives 1.3, because the midpoint moves away from zero.
                        if (mNodes.Count == 2)
                        {

                            var y = mNodes[1].Execute(Variabelen, Resultaat);
                            if (!Resultaat.Resultaat) { return null; }

                            Int32 i = DhWaarde.ObjectToInt(y, out ok);

                            if (!ok)
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Twee parameter van ROUND kan alleen met gehele getallen";
                                return null;

                            }

                            // Midpoints round away from zero, so ROUND(2.5) gives 3 and
                            // ROUND(-2.5) gives -3. Math.Round throws for more than 15 digits or
                            // fewer than 0 digits. The result is a Double, also without a second
                            // argument.
                            return Math.Round(d, i, MidpointRounding.AwayFromZero);

                        }
                        else
                        {

                            // The path without a second argument rounds to 0 digits, so ROUND(7.5)
                            // gives 8.0 and ROUND(7.4) gives 7.0. Both are Doubles and not Int32,
                            // unlike INT and CEILING.
                            return Math.Round(d, 0, MidpointRounding.AwayFromZero);

                        }

                    }
                case DhFunctionEnum.Sgn:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "SGN kan alleen met (gehele) getallen";
                            return null;

                        }

                        // Returns an Int32 of -1, 0 or 1. Math.Sign throws on NaN.
                        return Math.Sign(d);

                    }
                case DhFunctionEnum.Sin:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "SIN kan alleen met (gehele) getallen";
                            return null;

                        }

                        // Degrees are converted to radians first, so SIN(30) is about 0.5. Because
                        // PI is not exact, SIN(180) gives a tiny non-zero value instead of exactly
                        // 0.
                        return Math.Sin(Math.PI * d / 180.0);

                    }
                case DhFunctionEnum.Sqr:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        // Like ABS, SQR keeps the integer type. The Int32 product wraps without an
                        // error past about 46341 squared, because unchecked arithmetic is the
                        // default.
                        if (x is Double)
                        {
                            // The Double path does not wrap: a very large square becomes positive
                            // infinity. SQR(1.5) gives 2.25, while SQR(-3) on an Int32 gives the
                            // Int32 9.
                            return ((Double)x * (Double)x);
                        }
                        else if (x is Int32)
                        {
                            return ((Int32)x * (Int32)x);
                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "SQR kan alleen met (gehele) getallen";
                            return null;

                        }

                    }
                case DhFunctionEnum.Sqrt:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "SQRT kan alleen met (gehele) getallen";
                            return null;

                        }

                        // Math.Sqrt returns NaN for negative input. SQRT(-4) therefore yields NaN
                        // while Resultaat stays true, and SQRT(9) gives the Double 3.
                        return Math.Sqrt(d);

                    }
                case DhFunctionEnum.Str:
                    {

                        // even afvangen: STR(niet-ingevuld-variabele) geeft lege tekst

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        // A null argument returns "" instead of failing, so an unset variable can
                        // be used in text.
                        if (x == null)
                        {
                            return "";
                        }
                        else
                        {
                            // Any type is accepted. Numbers and dates follow the current culture
                            // through ToString.
                            return x.ToString();
                        }


                    }
                case DhFunctionEnum.SubStr:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);

                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {

                            String s = x as String;

                            var y = mNodes[1].Execute(Variabelen, Resultaat);

                            if (!Resultaat.Resultaat) { return null; }

                            Boolean Ok;
                            // The formula language is 1-based, so position 1 becomes index 0. When
                            // Ok is false the value is discarded, so the subtraction does no harm.
                            Int32 Start = DhWaarde.ObjectToInt(y, out Ok) - 1;

                            if (!Ok)
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Tweede parameter van SubStr moet een geheel getal zijn";
                                return null;

                            }

                            var z = mNodes[2].Execute(Variabelen, Resultaat);

                            if (!Resultaat.Resultaat) { return null; }

                            Int32 Lengte = DhWaarde.ObjectToInt(z, out Ok);

                            if (!Ok)
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Derde parameter van SubStr moet een geheel getal zijn";
                                return null;

                            }

                            // The order of these clamps keeps Substring in range. For example,
                            // "abcdef", 3, 10 becomes start 2 and length 4, giving "cdef". A start
                            // past the end gives "" and a start below 1 is treated as 1.
                            if (Start < 0)
                            {
                                Start = 0;
                            }

                            // For empty text, Start 0 is already >= s.Length, so every SUBSTR of
                            // "" returns "". This test comes after the negative clamp, which means
                            // a start of 0 or less on non-empty text is first raised to index 0
                            // and then kept.
                            if (Start >= s.Length)
                            {
                                Start = 0;
                                Lengte = 0;
                            }

                            // A negative length becomes 0 rather than counting backwards, so
                            // SUBSTR("abc", 2, -1) gives "". The end clamp below then only ever
                            // has to shorten a length that is already at least 0.
                            if (Lengte < 0)
                            {
                                Lengte = 0;
                            }

                            if ((Start + Lengte) > s.Length)
                            {
                                Lengte = s.Length - Start;
                            }

                            return s.Substring(Start, Lengte);

                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "SUBSTR kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Tan:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        Boolean ok;
                        Double d = DhWaarde.ObjectToDouble(x, out ok);

                        if (!ok)
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "TAN kan alleen met (gehele) getallen";
                            return null;

                        }

                        // TAN(45) is about 1. TAN(90) does not throw and returns a very large
                        // finite number, because PI / 2 is not exact.
                        return Math.Tan(Math.PI * d / 180.0);

                    }
                case DhFunctionEnum.Time:
                    {
                        // TIME returns text, not a date, which matches CheckTypes declaring
                        // String. The format is the TimeSpan default, hours:minutes:seconds
                        // followed by fractional seconds.
                        return DateTime.Now.TimeOfDay.ToString();
                    }
                case DhFunctionEnum.True:
                    {
                        return true;
                    }
                case DhFunctionEnum.Upper:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        if (x is String)
                        {
                            String s = (String)x;
                            // ToUpper uses the current culture, just as LOWER does.
                            return s.ToUpper();
                        }
                        else
                        {

                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "UPPER kan alleen met tekst";
                            return null;

                        }

                    }
                case DhFunctionEnum.Val:
                    {

                        var x = mNodes[0].Execute(Variabelen, Resultaat);
                        if (!Resultaat.Resultaat) { return null; }

                        // Only a runtime String is accepted. VAL("5") succeeds, while VAL(5) with
                        // an argument that is already numeric fails with the VAL message.
                        if (x is String)
                        {
                            // Text that is not a valid decimal yields the integer 0 instead of an
                            // error. A valid value comes from WaardeFromString, so the runtime
                            // type can differ between the two paths.
                            DhResultaat ResultaatS = DhWaarde.Check(LorsaLin.eItemWaardeType.DhDouble, (String)x);
                            if (ResultaatS.Resultaat)
                            {
                                return DhWaarde.WaardeFromString(LorsaLin.eItemWaardeType.DhDouble, (String)x);
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {

                            // Null is not a String either, so VAL of an unset variable fails here
                            // instead of returning 0 as invalid text does.
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "VAL kan alleen met tekst";
                            return null;

                        }

                    }

            }

            // Reached only for None or an enum member with no case above.
            throw new DhException("Toch nog een functie vergeten in DhEvalFunctionNode.Execute");

        }

        /// <summary>
        /// Infers the result type without evaluating. Onbekend is accepted wherever a concrete type
        /// is expected, because variable types can be unknown at check time; Execute then checks
        /// the real value. Each branch returns only when every checked argument passes. Otherwise
        /// it falls through to break and returns Onbekend, with Resultaat already set by this
        /// method or by a child.
        /// </summary>
        public override LorsaLin.eItemWaardeType CheckTypes(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {

            // Each case asks its children for their CheckTypes result and never calls Execute, so
            // no value is computed and no argument is evaluated here. None is caught by the
            // default at the end.
            switch (mFunctie)
            {

                case DhFunctionEnum.Abs:
                case DhFunctionEnum.Sqr:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            // DhOnbepaald is passed straight back for ABS and SQR, so an unknown
                            // argument gives an unknown result. An argument known to be DhInt or
                            // DhDouble keeps that type.
                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                            {

                                // ABS and SQR keep their argument type, matching Execute.
                                return wt;

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met (gehele) getallen";

                            }

                        }

                        break;
                    }
                case DhFunctionEnum.Acos:
                case DhFunctionEnum.Asin:
                case DhFunctionEnum.Cos:
                case DhFunctionEnum.Exp:
                case DhFunctionEnum.Ln:
                case DhFunctionEnum.Sin:
                case DhFunctionEnum.Sqrt:
                case DhFunctionEnum.Tan:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                            {

                                // The result is always DhDouble, even for a DhInt argument,
                                // because Execute returns a Double for each of these eight
                                // functions. COS(0) gives the Double 1, for example.
                                return LorsaLin.eItemWaardeType.DhDouble;

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met (gehele) getallen";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.Atan:
                case DhFunctionEnum.Round:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                            {

                                // The second argument is checked only when it is present.
                                // HeeftCorrecteParameters allows only one or two here, the same
                                // count test Execute uses to decide whether to read mNodes[1].
                                if (mNodes.Count == 2)
                                {

                                    wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                                    if (Resultaat.Resultaat)
                                    {

                                        if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                                        {

                                            // ATAN and ROUND both report DhDouble whether or not
                                            // the second argument is given, which matches the
                                            // Double values Execute returns for both.
                                            return LorsaLin.eItemWaardeType.DhDouble;

                                        }
                                        else
                                        {

                                            Resultaat.Resultaat = false;
                                            Resultaat.Melding = "Functie kan alleen met (gehele) getallen";

                                        }

                                    }

                                }
                                else
                                {

                                    return LorsaLin.eItemWaardeType.DhDouble;

                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met (gehele) getallen";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.CDate:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            // CDATE accepts only text or an unknown type. A DhDatum argument is
                            // rejected here, just as a DateTime value is rejected at run time.
                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {
                                return LorsaLin.eItemWaardeType.DhDatum;
                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "CDATE kan alleen met tekst";

                            }

                        }

                        break;
                    }
                case DhFunctionEnum.Ceiling:
                case DhFunctionEnum.Int:
                // CheckTypes declares Geheel for all four. Execute agrees for CEILING, INT, RND
                // and SGN, which return Int32.
                case DhFunctionEnum.Rnd:
                case DhFunctionEnum.Sgn:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                            {

                                return LorsaLin.eItemWaardeType.DhInt;

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met (gehele) getallen";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.Chr:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                            {

                                // A DhDouble argument is accepted at this stage. Whether a decimal
                                // value is usable for CHR is left to ObjectToInt in Execute.
                                return LorsaLin.eItemWaardeType.DhString;

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "CHR kan alleen met gehele getallen";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.Date:
                case DhFunctionEnum.Now:
                    {
                        // There are no children to check, so these cases return at once and never
                        // read or change Resultaat.
                        return LorsaLin.eItemWaardeType.DhDatum;
                    }
                case DhFunctionEnum.True:
                case DhFunctionEnum.False:
                    {
                        return LorsaLin.eItemWaardeType.DhBool;
                    }
                case DhFunctionEnum.HeeftWaarde:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        // The argument is still type-checked so that errors inside it surface, but
                        // any type is allowed.
                        if (Resultaat.Resultaat) { return LorsaLin.eItemWaardeType.DhBool; }

                        break;

                    }
                case DhFunctionEnum.InBereik:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            // Only DhBereik or an unknown type may come first. Any other static
                            // type fails before the second argument's type is checked at all.
                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhBereik))
                            {

                                // The second argument's type is checked for errors only. Any type
                                // can be compared against a range.
                                wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                                if (Resultaat.Resultaat)
                                {
                                    return LorsaLin.eItemWaardeType.DhBool;
                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "INBEREIK kan alleen met bereiken";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.Instr:
                case DhFunctionEnum.Match:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {

                                wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                                if (Resultaat.Resultaat)
                                {

                                    if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                                    {
                                        // INSTR and MATCH share this DhInt result. For INSTR it
                                        // matches the 1-based Int32 position that Execute returns.
                                        return LorsaLin.eItemWaardeType.DhInt;
                                    }
                                    else
                                    {

                                        Resultaat.Resultaat = false;
                                        Resultaat.Melding = "Functie kan alleen met tekst";

                                    }

                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met tekst";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.Left:
                case DhFunctionEnum.Right:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {

                                wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                                if (Resultaat.Resultaat)
                                {

                                    // The length may be DhDouble here. Execute converts it with
                                    // ObjectToInt and reports through Resultaat any value it
                                    // cannot use.
                                    if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                                    {

                                        return LorsaLin.eItemWaardeType.DhString;

                                    }
                                    else
                                    {

                                        Resultaat.Resultaat = false;
                                        Resultaat.Melding = "Functie kan alleen met een tekst en een geheel getal";

                                    }

                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met een tekst en een geheel getal";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.Len:
                case DhFunctionEnum.Ord:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {
                                // LEN and ORD both return Int32 in Execute, the length and the
                                // first code unit, so DhInt holds for both.
                                return LorsaLin.eItemWaardeType.DhInt;
                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met tekst";

                            }

                        }

                        break;

                    }
                case DhFunctionEnum.Upper:
                case DhFunctionEnum.Lower:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {
                                return LorsaLin.eItemWaardeType.DhString;
                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met een tekst";

                            }

                        }

                        break;
                    }
                // The type is widened from Geheel to Decimaal as soon as one argument is Decimaal.
                // Onbekend in any position makes the whole result Onbekend and sticks for the rest
                // of the loop, because the Decimaal branch only upgrades from Geheel.
                case DhFunctionEnum.Max:
                case DhFunctionEnum.Min:
                    {

                        // This starts at DhInt so that all-whole arguments report DhInt. For
                        // example, MIN(1, 2.5, x) with x unknown goes DhInt, then DhDouble after
                        // 2.5, then DhOnbepaald after x.
                        LorsaLin.eItemWaardeType WaardeType = LorsaLin.eItemWaardeType.DhInt;

                        for (int n = 0; n < mNodes.Count; n++)
                        {

                            LorsaLin.eItemWaardeType ValueType = mNodes[n].CheckTypes(Variabelen, Resultaat);
                            // Unlike the single-argument branches, MAX and MIN return DhOnbepaald
                            // at once on failure instead of breaking. The value the caller sees is
                            // the same.
                            if (!Resultaat.Resultaat) { return LorsaLin.eItemWaardeType.DhOnbepaald; }

                            if (ValueType == LorsaLin.eItemWaardeType.DhOnbepaald)
                            {
                                WaardeType = LorsaLin.eItemWaardeType.DhOnbepaald;
                            }
                            else if ((ValueType != LorsaLin.eItemWaardeType.DhInt) && (ValueType != LorsaLin.eItemWaardeType.DhDouble))
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "Functie kan alleen met (gehele) getallen";
                                return LorsaLin.eItemWaardeType.DhOnbepaald;

                            }
                            else if ((ValueType == LorsaLin.eItemWaardeType.DhDouble) && (WaardeType == LorsaLin.eItemWaardeType.DhInt))
                            {
                                WaardeType = LorsaLin.eItemWaardeType.DhDouble;
                            }

                        }

                        return WaardeType;
                    }
                case DhFunctionEnum.Mod:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                            {

                                wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                                if (Resultaat.Resultaat)
                                {

                                    if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                                    {
                                        // The result is always DhDouble, because Execute computes
                                        // MOD with the % operator on two Doubles, even when both
                                        // arguments are whole numbers.
                                        return LorsaLin.eItemWaardeType.DhDouble;
                                    }
                                    else
                                    {

                                        Resultaat.Resultaat = false;
                                        Resultaat.Melding = "MOD kan alleen met (gehele) getallen";

                                    }

                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "MOD kan alleen met (gehele) getallen";

                            }

                        }

                        break;
                    }
                case DhFunctionEnum.Replace:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {

                                wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                                if (Resultaat.Resultaat)
                                {

                                    if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                                    {

                                        // The third argument is checked only after the first two
                                        // have passed, in the same order in which Execute
                                        // evaluates them. Every failure uses the same REPLACE
                                        // message.
                                        wt = mNodes[2].CheckTypes(Variabelen, Resultaat);

                                        if (Resultaat.Resultaat)
                                        {

                                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                                            {
                                                return LorsaLin.eItemWaardeType.DhString;
                                            }
                                            else
                                            {

                                                Resultaat.Resultaat = false;
                                                Resultaat.Melding = "REPLACE kan alleen met drie teksten";

                                            }

                                        }

                                    }
                                    else
                                    {

                                        Resultaat.Resultaat = false;
                                        Resultaat.Melding = "REPLACE kan alleen met drie teksten";

                                    }

                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "REPLACE kan alleen met drie teksten";

                            }

                        }

                        break;
                    }
                case DhFunctionEnum.Str:
                    {

                        // Any argument type is allowed, because Execute turns any value into text
                        // with ToString and null into "". Only errors inside the argument can make
                        // STR fail here.
                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {
                            return LorsaLin.eItemWaardeType.DhString;
                        }

                        break;
                    }
                case DhFunctionEnum.SubStr:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {

                                wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                                if (Resultaat.Resultaat)
                                {

                                    if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                                    {

                                        wt = mNodes[2].CheckTypes(Variabelen, Resultaat);

                                        if (Resultaat.Resultaat)
                                        {

                                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhInt) || (wt == LorsaLin.eItemWaardeType.DhDouble))
                                            {

                                                return LorsaLin.eItemWaardeType.DhString;

                                            }
                                            else
                                            {

                                                Resultaat.Resultaat = false;
                                                Resultaat.Melding = "SUBSTR kan alleen met een tekst en twee gehele getallen";

                                            }

                                        }

                                    }
                                    else
                                    {

                                        Resultaat.Resultaat = false;
                                        Resultaat.Melding = "SUBSTR kan alleen met een tekst en twee gehele getallen";

                                    }

                                }

                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "SUBSTR kan alleen met een tekst en twee gehele getallen";

                            }

                        }

                        break;
                    }
                case DhFunctionEnum.Time:
                    {
                        return LorsaLin.eItemWaardeType.DhString;
                    }
                case DhFunctionEnum.Val:
                    {

                        var wt = mNodes[0].CheckTypes(Variabelen, Resultaat);

                        if (Resultaat.Resultaat)
                        {

                            if ((wt == LorsaLin.eItemWaardeType.DhOnbepaald) || (wt == LorsaLin.eItemWaardeType.DhString))
                            {
                                return LorsaLin.eItemWaardeType.DhDouble;
                            }
                            else
                            {

                                Resultaat.Resultaat = false;
                                Resultaat.Melding = "VAL kan alleen met tekst";

                            }

                        }

                        break;
                    }
                // Every condition must be Logisch or Onbekend. The loop does not stop at the first
                // bad condition, so a later child check can overwrite Resultaat.
                case DhFunctionEnum.Als:
                    {

                        for (int n = 0; n < mNodes.Count; n += 2)
                        {

                            var wt = mNodes[n].CheckTypes(Variabelen, Resultaat);

                            if (Resultaat.Resultaat)
                            {

                                if ((wt != LorsaLin.eItemWaardeType.DhBool) && (wt != LorsaLin.eItemWaardeType.DhOnbepaald))
                                {
                                    Resultaat.Resultaat = false;
                                    // The argument number matches the one in Execute's message:
                                    // the condition at index n is reported as argument n + 1.
                                    Resultaat.Melding = String.Format("Argument {0} van ALS is geen logische expressie", n + 1);
                                }

                            }

                        }

                        // The type of the ALS result is taken from the first value only. Values in
                        // later pairs are not type-checked at all.
                        if (mNodes.Count > 1)
                        {

                            var wt = mNodes[1].CheckTypes(Variabelen, Resultaat);

                            return wt;

                        }
                        else
                        {

                            // Only a count below two reaches this branch, and
                            // HeeftCorrecteParameters already rejects that count for ALS.
                            return LorsaLin.eItemWaardeType.DhOnbepaald;
                        }

                    }
                default:
                    {
                        // None reaches this default as well. Calling CheckTypes on a node built
                        // from an unrecognised token throws DhException instead of returning
                        // DhOnbepaald.
                        throw new DhException("Toch nog een functie vergeten in DhEvalFunctionNode.CheckTypes");
                    }

            }

            // Reached only through a break, that is after a failed argument check.
            return LorsaLin.eItemWaardeType.DhOnbepaald;

        }

        /// <summary>
        /// Writes the call back as formula text. Zero-argument functions are written without
        /// parentheses, for example DATE and not DATE(), so the parser can read them back.
        /// Arguments are separated by ", " and written through each node's own ToString.
        /// </summary>
        public override string ToString()
        {

            // Uit collects the function name first and then the arguments. VanStart stays true
            // only for names written with an opening parenthesis, so that the matching one is
            // closed at the end.
            String Uit = "";
            Boolean VanStart = true;

            switch (mFunctie)
            {

                case DhFunctionEnum.Abs:
                    Uit = "ABS(";
                    break;
                case DhFunctionEnum.Sqr:
                    Uit = "SQR(";
                    break;
                case DhFunctionEnum.Acos:
                    Uit = "ACOS(";
                    break;
                case DhFunctionEnum.Asin:
                    Uit = "ASIN(";
                    break;
                case DhFunctionEnum.Cos:
                    Uit = "COS(";
                    break;
                case DhFunctionEnum.Exp:
                    Uit = "EXP(";
                    break;
                case DhFunctionEnum.Ln:
                    Uit = "LN(";
                    break;
                case DhFunctionEnum.Sin:
                    Uit = "SIN(";
                    break;
                case DhFunctionEnum.Sqrt:
                    Uit = "SQRT(";
                    break;
                case DhFunctionEnum.Tan:
                    Uit = "TAN(";
                    break;
                case DhFunctionEnum.Atan:
                    Uit = "ATAN(";
                    break;
                case DhFunctionEnum.Round:
                    Uit = "ROUND(";
                    break;
                case DhFunctionEnum.CDate:
                    Uit = "CDATE(";
                    break;
                case DhFunctionEnum.Ceiling:
                    Uit = "CEILING(";
                    break;
                case DhFunctionEnum.Int:
                    Uit = "INT(";
                    break;
                case DhFunctionEnum.Rnd:
                    Uit = "RND(";
                    break;
                case DhFunctionEnum.Sgn:
                    Uit = "SGN(";
                    break;
                case DhFunctionEnum.Chr:
                    Uit = "CHR(";
                    break;
                case DhFunctionEnum.Date:
                    Uit = "DATE";
                    // VanStart false leaves off the closing parenthesis, because no opening one
                    // was written.
                    VanStart = false;
                    break;
                case DhFunctionEnum.Now:
                    Uit = "NOW";
                    VanStart = false;
                    break;
                case DhFunctionEnum.False:
                    Uit = "FALSE";
                    VanStart = false;
                    break;
                case DhFunctionEnum.True:
                    Uit = "TRUE";
                    VanStart = false;
                    break;
                case DhFunctionEnum.HeeftWaarde:
                    Uit = "HEEFTWAARDE(";
                    break;
                case DhFunctionEnum.InBereik:
                    Uit = "INBEREIK(";
                    break;
                case DhFunctionEnum.Instr:
                    Uit = "INSTR(";
                    break;
                case DhFunctionEnum.Left:
                    Uit = "LEFT(";
                    break;
                case DhFunctionEnum.Right:
                    Uit = "RIGHT(";
                    break;
                case DhFunctionEnum.Len:
                    Uit = "LEN(";
                    break;
                case DhFunctionEnum.Ord:
                    Uit = "ORD(";
                    break;
                case DhFunctionEnum.Max:
                    Uit = "MAX(";
                    break;
                case DhFunctionEnum.Match:
                    Uit = "MATCH(";
                    break;
                case DhFunctionEnum.Min:
                    Uit = "MIN(";
                    break;
                case DhFunctionEnum.Mod:
                    Uit = "MOD(";
                    break;
                case DhFunctionEnum.Replace:
                    Uit = "REPLACE(";
                    break;
                case DhFunctionEnum.Str:
                    Uit = "STR(";
                    break;
                case DhFunctionEnum.SubStr:
                    Uit = "SUBSTR(";
                    break;
                case DhFunctionEnum.Time:
                    Uit = "TIME";
                    VanStart = false;
                    break;
                case DhFunctionEnum.Val:
                    Uit = "VAL(";
                    break;
                case DhFunctionEnum.Lower:
                    Uit = "LOWER(";
                    break;
                case DhFunctionEnum.Upper:
                    Uit = "UPPER(";
                    break;
                case DhFunctionEnum.Als:
                    Uit = "ALS(";
                    break;
                default:
                    {
                        // None ends here too, so a node built from an unrecognised token cannot be
                        // written back as formula text.
                        throw new DhException("Toch nog een functie vergeten in DhEvalFunctionNode.ToString");
                    }

            }

            // The loop runs for every function kind. The parenthesis-free names print nothing
            // after them only because HeeftCorrecteParameters keeps their argument list empty.
            for (int n = 0; n < mNodes.Count; n++)
            {

                if (n > 0)
                {
                    Uit += ", ";
                }

                // Each child writes its own text, so nested calls print recursively. MAX(ABS(a),
                // b) becomes "MAX(", then the ABS node's own text, then ", ", then the second
                // child's text, and finally ")".
                Uit += mNodes[n].ToString();

            }

            if (VanStart)
            {
                // The closing parenthesis is added after all arguments. ALS with four children
                // prints as ALS(c1, v1, c2, v2), while the zero-argument functions print as their
                // bare names.
                Uit += ")";
            }

            return Uit;

        }

    }
}
