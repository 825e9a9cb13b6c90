/*
 * Turns an expression string into a tree of DhEvalNode objects and runs or type-checks it through
 * a DhEvalTree. Parse walks the text one character at a time, reading words, numbers, quoted
 * strings, bracketed variables, parenthesized groups and function calls. Each operator is created
 * holding the operand before it and appended to a list shared along the recursion. When the group
 * or text ends, that list is folded into a tree by priority. Errors are reported only by setting
 * the shared mResultaat to false with a message; callers check it after each sub-step and return
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Functie   : Interpreter en uitvoerder van een expressie
    /// </summary>
    public class DhEvaluatie
    {
        /// <summary>
        /// Holds the parsed root and the variable list; Parse replaces its Root, and the Variabelen
        /// and Root properties read straight through to it.
        /// </summary>
        private DhEvalTree mEvalTree;
        /// <summary>
        /// Shared status for every parse step: a failure sets Resultaat to false with a Melding,
        /// and the recursive methods stop and return null once they see it false. Execute passes
        /// this same object down to the tree.
        /// </summary>
        private DhResultaat mResultaat;
        /// <summary>
        /// Characters that start a symbolic operator. ParseOperator has a case for each of these
        /// nine, and IsTokenEinde also treats them as the end of a pending word or number, so "a+b"
        /// splits without spaces.
        /// </summary>
        private const string mOperatieKars = "<>=!-+*^/";

        /// <summary>
        /// Constructor 
        /// </summary>
        public DhEvaluatie()
        {
            mEvalTree = new DhEvalTree();
            mResultaat = new DhResultaat();
        }

        /// <summary>
        /// Resultaat van laatste actie (parse, execute)
        /// </summary>
        public DhResultaat Resultaat
        {
            get { return mResultaat; }
        }
        /// <summary>
        /// Variabelen voor de expressie
        /// </summary>
        public DhBasisVariabelen Variabelen
        {
            // The variables belong to the tree, so the names registered during parsing are the
            // ones execution later looks up.
            get { return mEvalTree.Variabelen; }
        }
        /// <summary>
        /// Opbouw van de interne expressie
        /// </summary>
        public DhEvalNode Root
        {
            get { return mEvalTree.Root; }
        }

        /// <summary>
        /// Methode : Vertaalt tekst (Expressie) naar eval structuur
        /// </summary>
        /// <param name="Expressie">Expressie als een string</param>
        public void Parse(string Expressie)
        {
            // Reset first: the parse helpers report failure only by setting this flag, and nothing
            // else in this class sets it back to true.
            mResultaat.Resultaat = true;

            // The recursive Parse increments the index before reading, so -1 makes it start at the
            // first character.
            int HuidigeIndex = -1;
            // Cleared because parsing registers every variable it meets through
            // VoegVariabeleEventueelToe; names from an earlier expression would otherwise remain.
            Variabelen.Clear();
            // '\0' as both closers means the top level ends only at the end of the text, and a
            // fresh list collects this level's operators.
            mEvalTree.Root = Parse(Expressie, '\0', '\0', ref HuidigeIndex, new List<DhEvalNode>());
        }

        /// <summary>
        /// Methode : String representatie van interpretatie
        /// </summary>
        /// <returns>String representatie van interpretatie</returns>
        public string ToString()
        {
            // Delegates to the tree, which holds the root built by the last Parse.
            return mEvalTree.ToString();
        }

        /// <summary>
        /// Methode : Voer programma uit
        /// </summary>
        /// <returns>Uitvoer van het programma</returns>
        public object Execute()
        {
            // Runs with the same result object, so a failure during execution shows up in the
            // Resultaat property.
            return mEvalTree.Execute(mResultaat);
        }

        /// <summary>
        /// Methode : Controleer typen opgebouwde intepretatie
        /// </summary>
        /// <returns>Resultaat van controle van opgebouwde interpretatie</returns>
        public DhResultaat CheckTypes()
        {
            return mEvalTree.CheckTypes();
        }

        /// <summary>
        /// Parses from one character past HuidigeIndex until SluitKar1, SluitKar2 or the end of the
        /// text. It leaves HuidigeIndex on the closer without consuming it, so the caller can step
        /// over it. HuidigeNode is the last operand seen, and VorigeIndex with VorigWaardeType
        /// track a word or number still being read. Operators go into GelijkwaardigeNodes, which is
        /// shared with the recursive calls for the same group and folded into one tree when the
        /// group ends.
        /// </summary>
        private DhEvalNode Parse(string Expressie, char SluitKar1, char SluitKar2, ref int HuidigeIndex, List<DhEvalNode> GelijkwaardigeNodes)
        {
            // Callers pass the position just before the start: -1 at the top, the '(' of a group
            // or function, the ',' between arguments, or the last character of an operator. This
            // step moves past it.
            HuidigeIndex++;
            
            int ExpressieLengte = Expressie.Length;
            int VorigeIndex = -1;
            // DhString marks a word, DhInt a number so far, and DhDouble a number that has had a
            // point.
            eItemWaardeType VorigWaardeType = eItemWaardeType.DhOnbepaald;
            DhEvalNode HuidigeNode = null;
            
            while(HuidigeIndex < ExpressieLengte)
            {
                char HuidigKar = Expressie[HuidigeIndex];
                // A space, an operator character or a closer ends a pending word or number. '('
                // and '"' are not in that set and are handled in their own cases below.
                if(VorigeIndex >=0 && IsTokenEinde(SluitKar1, SluitKar2, HuidigKar) == true)
                {
                    // The token runs from its first character up to, but not including, the
                    // delimiter.
                    HuidigeNode = ParseToken(Expressie.Substring(VorigeIndex, HuidigeIndex - VorigeIndex), VorigWaardeType, HuidigeNode);
                    // A word operator such as AND or NOT joins the list, and a recursive call
                    // parses the rest of the group. Its result is returned as is, since that call
                    // folds the whole list when the group ends.
                    if(HuidigeNode is DhEvalUnaryNode || HuidigeNode is DhEvalBinaryNode)
                    {
                        GelijkwaardigeNodes.Add(HuidigeNode);
                        return Parse(Expressie, SluitKar1, SluitKar2, ref HuidigeIndex, GelijkwaardigeNodes);
                    }
                    else if(HuidigeNode is DhEvalFunctionNode)
                    {
                        // A function name may be separated from its '(' by spaces, as in "F (1)",
                        // so the spaces are skipped to see whether an argument list follows.
                        while(HuidigeIndex < ExpressieLengte -1 && HuidigKar == ' ')
                        {
                            HuidigeIndex++;
                            HuidigKar = Expressie[HuidigeIndex];
                        }
                        if(HuidigKar == '(')
                        {
                            // ParseFunctie leaves the index just past ')', so continue reads the
                            // next character afresh.
                            ParseFunctie(Expressie, ref HuidigeIndex, HuidigeNode as DhEvalFunctionNode);
                            if(!mResultaat.Resultaat)
                            {
                                return null;
                            }
                            VorigeIndex = -1;
                            continue;
                        }
                        else
                        {
                            DhEvalFunctionNode FunctieNode = HuidigeNode as DhEvalFunctionNode;

                            // A function name not followed by '(' is used without arguments, which
                            // passes only if its parameter count allows that.
                            if( FunctieNode.HeeftCorrecteParameters == false)
                            {
                                mResultaat.Resultaat = false;
                                mResultaat.Melding = "Aantal functie parameters is niet correct";
                                return null;
                            }
                        }
                    }
                    // The token is consumed; the delimiter itself is still handled by the checks
                    // below in this same pass.
                    VorigeIndex = -1;
                }

                // On the closer the group is complete. The closer is not consumed and the index
                // stays on it for the caller.
                if( HuidigKar == SluitKar1 || HuidigKar == SluitKar2)
                {
                    if(GelijkwaardigeNodes.Count > 0)
                    {
                        // The last operand closes the operator list. It is null when an operator
                        // had nothing after it, as in "(1+)", which VerwerkGelijkwaardigeNodes
                        // reports as "Operator zonder rechterlid".
                        GelijkwaardigeNodes.Add(HuidigeNode);
                        return VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes);
                    }
                    else
                    {
                        // For example "()" or the second argument of "F(1,)" is an empty group.
                        if(HuidigeNode == null)
                        {
                            mResultaat.Resultaat = false;
                            mResultaat.Melding = "Lege expressie";
                        }
                        return HuidigeNode;
                    }
                }
                else
                {
                    // Letters and '_' start or continue a word, and digits may follow inside a
                    // word ("a1"). A letter inside a number, as in "12a", is an illegal token.
                    if(IsAlfa(HuidigKar) == true)
                    {
                        if(VorigeIndex == -1)
                        {
                            VorigeIndex = HuidigeIndex;
                            VorigWaardeType = eItemWaardeType.DhString;
                        }
                        else if (VorigWaardeType != eItemWaardeType.DhString)
                        {
                            mResultaat.Resultaat = false;
                            mResultaat.Melding = "Illegaal token";
                            return null;
                        }
                        HuidigeIndex++;
                    }
                    else if(IsNumeric(HuidigKar) == true)
                    {
                        // A digit starts a number only when no token is pending; otherwise it
                        // extends the current word or number.
                        if(VorigeIndex == -1)
                        {
                            VorigeIndex = HuidigeIndex;
                            VorigWaardeType = eItemWaardeType.DhInt;
                        }
                        HuidigeIndex++;
                    }
                    else if(IsPoint(HuidigKar) == true)
                    {
                        // Both '.' and ',' act as a decimal point, so "1.5" and "1,5" become a
                        // double token. A second point, as in "1.2.3", fails because the type is
                        // then DhDouble instead of DhInt.
                        if(VorigeIndex == -1)
                        {
                            mResultaat.Resultaat = false;
                            mResultaat.Melding = "Token kan niet met . of , beginnen";
                            return null;
                        }
                        if(VorigWaardeType != eItemWaardeType.DhInt)
                        {
                            mResultaat.Resultaat = false;
                            mResultaat.Melding = "Illegaal token";
                            return null;
                        }
                        VorigWaardeType = eItemWaardeType.DhDouble;
                        HuidigeIndex++;
                    }
                    else if(mOperatieKars.IndexOf(HuidigKar) >=0)
                    {
                        // The operator node takes HuidigeNode as its left operand, or becomes a
                        // unary minus when there is none. For two-character operators the index is
                        // left on the second character.
                        HuidigeNode = ParseOperator(Expressie, ref HuidigeIndex, HuidigeNode, GelijkwaardigeNodes);
                        if(!mResultaat.Resultaat)
                        {
                            return null;
                        }
                        // Everything after the operator is parsed by a recursive call that shares
                        // this list. That call returns the folded tree of the whole list and
                        // clears it, so when this loop then meets the closer or the end with an
                        // empty list it simply returns that tree.
                        GelijkwaardigeNodes.Add(HuidigeNode);
                        HuidigeNode = Parse(Expressie, SluitKar1, SluitKar2, ref HuidigeIndex, GelijkwaardigeNodes);
                        if(!mResultaat.Resultaat)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        switch (HuidigKar)
                        {
                            case '"':
                                // A quote in the middle of a word or number, as in abc"x", is
                                // rejected.
                                if(VorigeIndex >= 0)
                                {
                                    mResultaat.Resultaat = false;
                                    mResultaat.Melding = "Onverwacht karakter " + HuidigKar;
                                    return null;
                                }
                                else
                                {
                                    // A string literal right after an operand, with no operator in
                                    // between, is rejected.
                                    if(HuidigeNode != null)
                                    {
                                        mResultaat.Resultaat = false;
                                        mResultaat.Melding = "Operatie verwacht ";
                                        return null;
                                    }

                                    int GeheugenIndex = HuidigeIndex;
                                    ParseQuotes(Expressie, ref GeheugenIndex);
                                    if(!mResultaat.Resultaat)
                                    {
                                        return null;
                                    }
                                    // The node gets the text between the quotes, and the index
                                    // moves past the closing quote. Example: for "ab" in quotes
                                    // starting at 0, the closing quote is at 3, Substring(1, 2)
                                    // gives ab, and the index becomes 4.
                                    HuidigeNode = new DhEvalValueNode(Expressie.Substring(HuidigeIndex +1, GeheugenIndex - HuidigeIndex -1));
                                    HuidigeIndex = GeheugenIndex +1;
                                }
                                break;
                        
                            case '[':
                                if(VorigeIndex >= 0)
                                {
                                    mResultaat.Resultaat = false;
                                    mResultaat.Melding = "Onverwacht karakter " + HuidigKar;
                                    return null; 
                                }
                                else
                                {
                                    if(HuidigeNode != null)
                                    {
                                        mResultaat.Resultaat = false;
                                        mResultaat.Melding = "Operatie verwacht ";
                                        return null;
                                    }

                                    int GeheugenIndex = HuidigeIndex;
                                    // A bracketed name may hold any characters except '[' and ']',
                                    // so "[my var]" gives the variable "my var", which is also
                                    // registered with the tree.
                                    ParseVierkanteHaken(Expressie, ref GeheugenIndex);
                                    if(!mResultaat.Resultaat)
                                    {
                                        return null;
                                    }
                                    string VarNaam = Expressie.Substring(HuidigeIndex +1, GeheugenIndex - HuidigeIndex -1);
                                    HuidigeNode = new DhEvalVariableNode(VarNaam);
                                    mEvalTree.VoegVariabeleEventueelToe(VarNaam);
                                    HuidigeIndex = GeheugenIndex +1;
                                }
                                break;

                            case '(':
                                if(VorigeIndex >= 0)
                                {
                                    // A word directly followed by '(' must name a function. A word
                                    // that does not name one becomes a variable node and is
                                    // rejected here.
                                    HuidigeNode = ParseToken(Expressie.Substring(VorigeIndex, HuidigeIndex - VorigeIndex), VorigWaardeType, HuidigeNode);
                                    if (HuidigeNode is DhEvalFunctionNode)
                                    {
                                        ParseFunctie(Expressie, ref HuidigeIndex, HuidigeNode as DhEvalFunctionNode);
                                        if(!mResultaat.Resultaat)
                                        {
                                            return null; 
                                        }
                                    }
                                    else
                                    {
                                        mResultaat.Resultaat = false;
                                        mResultaat.Melding = "Onverwacht karakter " + HuidigKar;
                                        return null; 
                                    }
                                    VorigeIndex = -1;
                                }
                                else
                                {
                                    if(HuidigeNode != null)
                                    {
                                        mResultaat.Resultaat = false;
                                        mResultaat.Melding = "Operatie verwacht";
                                        return null; 
                                    }
                                    // A parenthesized group is parsed with its own list and ')' as
                                    // its only closer. Its operators are therefore folded apart
                                    // from those outside, and the group becomes a single operand
                                    // here.
                                    List<DhEvalNode> Nieuw = new List<DhEvalNode>();
                                    int GeheugenIndex = HuidigeIndex;
                                    HuidigeNode = Parse(Expressie,')','\0', ref GeheugenIndex, Nieuw);
                                    if(!mResultaat.Resultaat)
                                    {
                                        return null; 
                                    }
                                    // The group's Parse stops on ')'; +1 steps past it.
                                    HuidigeIndex = GeheugenIndex +1;
                                }
                                break;

                            case ' ':
                                HuidigeIndex++;
                                break;

                            default:
                                mResultaat.Resultaat = false;
                                mResultaat.Melding = "Illegaal karakter";
                                return null; 
                        }
                    }
                }
            }
            // The text ran out while a ')' or ',' was still expected, as in "(1+2" or "F(1".
            if(SluitKar1 != 0)
            {
                mResultaat.Resultaat = false;
                mResultaat.Melding = "Onverwacht einde van de expressie";
                return null; 
            }
            else
            {
                if(VorigeIndex >= 0)
                {
                    // Flushes a word or number that runs to the end of the text.
                    HuidigeNode = ParseToken(Expressie.Substring(VorigeIndex, HuidigeIndex - VorigeIndex), VorigWaardeType, HuidigeNode);
                    if(HuidigeNode is DhEvalBinaryNode || HuidigeNode is DhEvalUnaryNode)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Expressie eindigt met een operator";
                        return null; 
                    }
                    if(HuidigeNode is DhEvalFunctionNode)
                    {
                        DhEvalFunctionNode FunctieNode = HuidigeNode as DhEvalFunctionNode;
                        if(FunctieNode.HeeftCorrecteParameters == false)
                        {
                            mResultaat.Resultaat = false;
                            mResultaat.Melding = "Aantal functie parameters is niet correct";
                            return null; 
                        }
                    }
                }
                // An empty or all-space expression, or text ending in a symbolic operator such as
                // "1+", leaves no operand here.
                if(HuidigeNode == null)
                {
                    mResultaat.Resultaat = false;
                    mResultaat.Melding = "Er ontbreekt een token";
                    return null; 
                }
                else if(GelijkwaardigeNodes.Count > 0)
                {
                    GelijkwaardigeNodes.Add(HuidigeNode);
                    return VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes);
                }
                else
                {
                    return HuidigeNode;
                }
            }
        }
        /// <summary>
        /// Moves Index from the opening quote to the next quote. There is no escape, so the first
        /// following '"' ends the text; if none is found, Index ends at the text length and the
        /// flag is set.
        /// </summary>
        private void ParseQuotes(string Expressie, ref int Index)
        {
            int Teller = Expressie.Length;
            Index++;

            while(Index < Teller)
            {
                char TeTesten = Expressie[Index];
                if(TeTesten == '"')
                {
                    return;
                }
                Index++;
            }
            mResultaat.Resultaat = false;
            mResultaat.Melding = "Tekst is niet compleet, \" verwacht";
        }
        /// <summary>
        /// The same scan for ']', except that another '[' before it is an error.
        /// </summary>
        private void ParseVierkanteHaken(string Expressie, ref int Index)
        {
            int Teller = Expressie.Length;
            Index++;
            
            while(Index < Teller)
            {
                char TeTesten = Expressie[Index];
                if(TeTesten == ']')
                {
                    return;
                }
                if(TeTesten == '[')
                {
                    mResultaat.Resultaat = false;
                    mResultaat.Melding = "[ kan niet genest worden in [";
                    return;
                }
                Index++;
            }
            mResultaat.Resultaat = false;
            mResultaat.Melding = "Tekst is niet compleet, ] verwacht";
        }

        private bool IsTokenEinde(char SluitKar1, char SluitKar2, char HuidigKar)
        {
            // Closers are tested first, so inside function arguments a ',' ends a number instead
            // of acting as a decimal point.
            if(HuidigKar == SluitKar1 || HuidigKar == SluitKar2)
            {
                return true;
            }
            else if(HuidigKar == ' ')
            {
                return true;
            }
            else if(mOperatieKars.Contains(HuidigKar))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private bool IsAlfa(char Kar)
        {
            // Only ASCII letters and '_' count, so any other letter falls through to "Illegaal
            // karakter".
            if(Kar >= 'a' && Kar <= 'z')
            {
                return true;
            }
            if(Kar >= 'A' && Kar <= 'Z')
            {
                return true;
            }
            if(Kar == '_')
            {
                return true;
            }
            return false;
        }

        private bool IsNumeric(char Kar)
        {
            if(Kar >= '0' && Kar <= '9')
            {
                return true;
            }
            return false;
        }

        private bool IsPoint(char Kar)
        {
            if(Kar == ',' || Kar == '.')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a finished word or number into a node. HuidigeNode is the operand just before the
        /// token. Number literals, NOT, functions and variables must have none, while the word
        /// operators need one and take it as their left operand.
        /// </summary>
        private DhEvalNode ParseToken(string Token, eItemWaardeType TokenType, DhEvalNode HuidigeNode)
        {
            if(TokenType == eItemWaardeType.DhInt || TokenType == eItemWaardeType.DhDouble)
            {
                if(HuidigeNode != null)
                {
                    mResultaat.Resultaat = false;
                    mResultaat.Melding = "Illegaal getal";
                    return null;                
                }

                // Conversion of the token text is left to DhWaarde, with the type set by whether a
                // point was seen.
                object Waarde = DhWaarde.WaardeFromString(TokenType, Token);
                return new DhEvalValueNode(Waarde);
            }
            else
            {
                // Keywords and function names match regardless of case, so "and" and "And" both
                // work.
                string TokenHoofdLetter = Token.ToUpper();

                // BinaryNodes
                if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandAnd)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.And, HuidigeNode);
                }
                else if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandOr)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.Or, HuidigeNode);
                }
                else if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandXor)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.Xor, HuidigeNode);
                }


                else if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandIn)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.In, HuidigeNode);
                }
                else if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandHas)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.Has, HuidigeNode);
                }
                else if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandHasNot)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.HasNot, HuidigeNode);
                }

                else if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandStart)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.Start, HuidigeNode);
                }
                else if(TokenHoofdLetter == DhEvalBinaryNode.BinaryOperandEnd)
                {
                    if(HuidigeNode == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalBinaryNode(DhBinaryOperationEnum.End, HuidigeNode);
                }
                // UnaryNode
                else if (TokenHoofdLetter == "NOT")
                {
                    // NOT is prefix only, so an operand before it, as in "a NOT b", is rejected.
                    if(HuidigeNode != null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale " + Token + " operator";
                        return null;
                    }
                    return new DhEvalUnaryNode(DhUnaryOperationEnum.Not);
                }
                // Functies
                else if(HuidigeNode != null)
                {
                    // Any other word right after an operand, as in "a b", is rejected.
                    mResultaat.Resultaat = false;
                    mResultaat.Melding = "Illegale " + Token + " functie";
                    return null;
                }
                // The word is tried as a function name first; only when it names none does it
                // become a variable.
                DhEvalFunctionNode FunctieNode = new DhEvalFunctionNode(TokenHoofdLetter);
                if(FunctieNode.Functie != DhFunctionEnum.None)
                {
                    return FunctieNode;
                }
                // Bare words become variables too, registered with their case as written, while
                // the function lookup uses upper case.
                mEvalTree.VoegVariabeleEventueelToe(Token);
                return new DhEvalVariableNode(Token);
            }
        }
        /// <summary>
        /// Called with the index on '('. Each argument is parsed up to ',' or ')', and the argument
        /// parse leaves the index on that closer; on the next round its increment steps over a ','.
        /// Example "F(1,2)": '(' is at 1, the first argument stops at ',' (3), the second at ')'
        /// (5), and the index then moves to 6.
        /// </summary>
        private void ParseFunctie(string Expressie, ref int HuidigeIndex, DhEvalFunctionNode FunctieNode)
        {
            // Empty parentheses "F()" give one empty argument, which fails with "Lege expressie".
            while(Expressie[HuidigeIndex] != ')')
            {
                DhEvalNode Parameter = Parse(Expressie, ')', ',', ref HuidigeIndex, new List<DhEvalNode>());
                if (!mResultaat.Resultaat)
                {
                    return;
                }
                FunctieNode.AddNode(Parameter);
            }

            // The count is checked once, after all arguments. On failure the index stays on ')'.
            if( FunctieNode.HeeftCorrecteParameters == false)
            {
                mResultaat.Resultaat = false;
                mResultaat.Melding = "Aantal functie parameters is niet correct";
            }
            else
            {
                // Steps past ')' so the caller continues after the call.
                HuidigeIndex++;
            }
        }
        /// <summary>
        /// Builds the node for the operator character at HuidigIndex, with NodeVooraf as left
        /// operand. The two-character forms &lt;=, &lt;&gt;, &gt;=, == and != advance HuidigIndex
        /// to their second character, so the caller's next Parse skips both. Every binary operator
        /// needs a left operand.
        /// </summary>
        private DhEvalNode ParseOperator(string Expressie, ref int HuidigIndex, DhEvalNode NodeVooraf, List<DhEvalNode> GelijkwaardigeNodes)
        {
            char Kar = Expressie[HuidigIndex];
            DhEvalNode Resultaat = null;

            switch(Kar)
            {
                case '<':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    int IndexPlusEen = HuidigIndex + 1;
                    // The length is tested first, so an operator at the very end of the text reads
                    // no character past it.
                    if(IndexPlusEen < Expressie.Length && Expressie[IndexPlusEen] == '=')
                    {
                        Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.LessEqual, NodeVooraf);
                        HuidigIndex++;
                    }
                    else if(IndexPlusEen < Expressie.Length && Expressie[IndexPlusEen] == '>')
                    {
                        Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.NotEquals, NodeVooraf);
                        HuidigIndex++;
                    }
                    else
                    {
                        Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.Less, NodeVooraf);
                    }
                    break;
                case '>':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    int _IndexPlusEen = HuidigIndex + 1;
                    if(_IndexPlusEen < Expressie.Length && Expressie[_IndexPlusEen] == '=')
                    {
                        Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.GreaterEqual, NodeVooraf);
                        HuidigIndex++;
                    }
                    else
                    {
                        Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.Greater, NodeVooraf);
                    }
                    break;
                case '=':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    int __IndexPlusEen = HuidigIndex + 1;
                    // "=" and "==" both mean Equals.
                    if(__IndexPlusEen < Expressie.Length && Expressie[__IndexPlusEen] == '=')
                    {
                        HuidigIndex++;
                    }
                    Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.Equals, NodeVooraf);
                    break;
            
                case '!':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    int reIndexPlusEen = HuidigIndex + 1;
                    if(reIndexPlusEen < Expressie.Length && Expressie[reIndexPlusEen] == '=')
                    {
                        Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.NotEquals, NodeVooraf);
                        HuidigIndex++;
                    }
                    else
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Losse ! is niet toegestaan";
                        return null;
                    }
                    break;
                case '-':
                    // A '-' with no operand before it is a unary minus, as in "-3" or "2*-3";
                    // after an operand it is subtraction.
                    if(NodeVooraf == null)
                    {
                        Resultaat = new DhEvalUnaryNode(DhUnaryOperationEnum.Minus);
                    }
                    else
                    {
                        Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.Minus, NodeVooraf);
                    }
                    break;
                case '+':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.Plus, NodeVooraf);
                    break;
                case '*':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.Times, NodeVooraf);
                    break;
                case '^':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.ToThePower, NodeVooraf);
                    break;
                case '/':
                    if(NodeVooraf == null)
                    {
                        mResultaat.Resultaat = false;
                        mResultaat.Melding = "Illegale operator";
                        return null;
                    }
                    Resultaat = new DhEvalBinaryNode(DhBinaryOperationEnum.DivideBy, NodeVooraf);
                    break;
                // Reachable only if mOperatieKars gains a character without a case here.
                default:
                    throw new DhException("Operator karakter vergeten af te handelen");
            }
            
            return Resultaat;
        }
        /// <summary>
        /// Folds the operator list once a group ends. Every operator entry was created holding the
        /// operand before it, so entry i+1's NodeLeft is the right operand of entry i. Wrapping the
        /// final operand in a None binary node makes this hold for the last operator too. The
        /// ranged overload then folds the entries from 0 up to the one before the wrapper.
        /// </summary>
        private DhEvalNode VerwerkGelijkwaardigeNodes(List<DhEvalNode> GelijkwaardigeNodes)
        {
            int EindIndex = GelijkwaardigeNodes.Count -1;
            DhEvalNode NodeMetRechterLid = GelijkwaardigeNodes[EindIndex];
            
            if(NodeMetRechterLid != null)
            {
                DhEvalBinaryNode _NodeMetRechterLid = new DhEvalBinaryNode(DhBinaryOperationEnum.None, NodeMetRechterLid);
                GelijkwaardigeNodes[EindIndex] = _NodeMetRechterLid;
                DhEvalNode _RootNode = VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes, 0, EindIndex - 1);
                // Cleared so that outer loops sharing this list find it empty at the closer and
                // return the tree instead of folding it again.
                GelijkwaardigeNodes.Clear();
                return _RootNode;
            }
            // A null final operand means the group ended straight after an operator.
            mResultaat.Resultaat = false;
            mResultaat.Melding = "Operator zonder rechterlid";
            return null;
        }
        /// <summary>
        /// Picks the operator with the lowest Priority in StartIndex..EindIndex as the subtree root
        /// and builds its operands from the ranges on either side. The rightmost operator of a
        /// range takes its right operand from the NodeLeft of the entry after it. Example "1*2+3":
        /// the list is [Times(1), Plus(2), None(3)]. Plus at index 1 is lowest, its left becomes
        /// Times(1, 2) from range 0..0, and its right becomes 3, giving 5.
        /// </summary>
        private DhEvalNode VerwerkGelijkwaardigeNodes(List<DhEvalNode> GelijkwaardigeNodes, int StartIndex, int EindIndex)
        {
            int Prio = 1000;
            int PrioIndex = -1;
            DhEvalNode PrioNode;

            for(int GeheugenIndex = StartIndex; GeheugenIndex <= EindIndex; GeheugenIndex++)
            {
                // Priorities: AND/OR/XOR 1, NOT 2, comparisons 3, text operators 4, + and - 5, * and / 6,
                // ^ 7, unary minus 8. So "1+2*3" splits at '+', giving 1+(2*3) = 7.
                if(GelijkwaardigeNodes[GeheugenIndex].Priority <= Prio)
                {
                    // Using <= keeps the rightmost of equal priorities as the root, so chains
                    // group to the left. "1-2-3" splits at the second '-' and gives (1-2)-3 = -4,
                    // and "2^3^2" gives (2^3)^2 = 64.
                    Prio = GelijkwaardigeNodes[GeheugenIndex].Priority;
                    PrioIndex = GeheugenIndex;
                }
            }
            PrioNode = GelijkwaardigeNodes[PrioIndex];
            if(PrioNode is DhEvalUnaryNode)
            {
                DhEvalUnaryNode NodeInhoud = GelijkwaardigeNodes[PrioIndex] as DhEvalUnaryNode;
                if(PrioIndex > StartIndex)
                {
                    DhEvalNode Links = GelijkwaardigeNodes[PrioIndex - 1];
                    if(Links is DhEvalBinaryNode)
                    {
                        // The unary subtree becomes the right operand of the binary node to its
                        // left, stored as the wrapper entry that closes the left range.
                        if(PrioIndex < EindIndex)
                        {
                            NodeInhoud.Node = VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes, PrioIndex +1, EindIndex);
                        }
                        else
                        {
                            // When the unary is last in the range, its operand is the NodeLeft of
                            // the next entry. In "a < NOT b", NOT takes b from the wrapper; the
                            // wrapper then placed at NOT's index lets '<' take NOT b as its right
                            // operand.
                            NodeInhoud.Node = (GelijkwaardigeNodes[PrioIndex +1] as DhEvalBinaryNode).NodeLeft;
                        }
                        GelijkwaardigeNodes[PrioIndex] = new DhEvalBinaryNode(DhBinaryOperationEnum.None, NodeInhoud);
                        return VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes, StartIndex, PrioIndex -1);
                    }
                    (Links as DhEvalUnaryNode).Node = NodeInhoud;
                    // Two unary operators in a row, as in "--1": the left one takes this one as
                    // its operand and is returned as the root, giving -(-1) = 1.
                    PrioNode = Links;
                }

                if(PrioIndex < EindIndex)
                {
                    NodeInhoud.Node = VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes, PrioIndex +1, EindIndex);
                }
                else
                {
                    DhEvalBinaryNode LinkerLid = GelijkwaardigeNodes[PrioIndex +1] as DhEvalBinaryNode;
                    // For "-1+2", the minus in range 0..0 takes 1 from the NodeLeft of the '+'
                    // entry after it, so the result is (-1)+2 = 1.
                    NodeInhoud.Node = LinkerLid.NodeLeft;
                }
            }
            else
            {
                DhEvalBinaryNode NodeInhoud = GelijkwaardigeNodes[PrioIndex] as DhEvalBinaryNode;

                if(PrioIndex > StartIndex)
                {
                    // The right-hand side is evaluated first, so the left range's last operator
                    // still reads this node's original NodeLeft as its right operand before that
                    // is replaced by the left subtree.
                    NodeInhoud.NodeLeft = VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes, StartIndex, PrioIndex -1);
                }
                if(PrioIndex < EindIndex)
                {
                    NodeInhoud.NodeRight = VerwerkGelijkwaardigeNodes(GelijkwaardigeNodes, PrioIndex +1, EindIndex);
                }
                else
                {
                    DhEvalBinaryNode ExtraNode = GelijkwaardigeNodes[PrioIndex +1] as DhEvalBinaryNode;
                    // This is the last operator of the range, so its right operand is the one
                    // stored ahead of the next entry.
                    NodeInhoud.NodeRight = ExtraNode.NodeLeft;
                }
            }
            // When a unary's left neighbour is also unary, this is that neighbour rather than the
            // lowest-priority node.
            return PrioNode;
        }
    }
}
