using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Type      : UnaryNode operatie
    /// </summary>
    public enum DhUnaryOperationEnum
    {
        /// <summary>Geen operatie</summary>
        None,
        /// <summary>Minus</summary>
        Minus,
        /// <summary>Not</summary>
        Not
    };
    
    /// <summary>
    /// Functie   : Unary node en operation
    /// </summary>
    public class DhEvalUnaryNode: DhEvalNode
    {
        private DhUnaryOperationEnum mOperatie;
        private DhEvalNode mNode;

        /// <summary>
        /// Constructor 
        /// </summary>
        public DhEvalUnaryNode()
        {
            mOperatie = DhUnaryOperationEnum.None;
            mNode = null;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public DhEvalUnaryNode(DhUnaryOperationEnum _Operatie)
        {
            mOperatie = _Operatie;
            mNode = null;
        }

        /// <summary>
        /// Eigenschap : Node van deze unaryoperatie
        /// </summary>
        public DhEvalNode Node
        {
            get { return mNode; }
            set { mNode = value; }
        }

        /// <summary>
        /// Methode : Executie van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de execution</param>
        /// <returns>Resultaat van de execution</returns>
        public override object Execute(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            object Node = mNode.Execute(Variabelen, Resultaat);
            if(Resultaat.Resultaat)
            {
                switch(mOperatie)
                {
                    case DhUnaryOperationEnum.Minus:
                        // Unary minus keeps an Int as Int and a Double as Double; any other value
                        // is an error and not a conversion.
                        if(Node is int)
                        {
                            return -1 * (int)Node;
                        }
                        else if(Node is double)
                        {
                            return -1.0 * (double)Node;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Minteken kan alleen voor (geheel) getal";
                        }
                        break;
                    
                    case DhUnaryOperationEnum.Not:
                        if(Node is bool)
                        {
                            return !(bool)Node;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Not kan alleen voor een logische expressie";
                        }
                        break;                        
                    default:
                        throw new DhException("Toch nog een unaire operatie vergeten bij checktypes");
                }
            }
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
            eItemWaardeType Type = mNode.CheckTypes(Variabelen, Resultaat);
            if(Resultaat.Resultaat)
            {
                switch(mOperatie)
                {                   
                    case DhUnaryOperationEnum.Minus:
                        // Object passes because the operand type is only known at execution; the
                        // result type then stays Object.
                        if(Type == eItemWaardeType.DhOnbepaald || Type == eItemWaardeType.DhInt || Type == eItemWaardeType.DhDouble)
                        {
                            return Type;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Minteken kan alleen voor (geheel) getal";
                        }
                        break;

                    case DhUnaryOperationEnum.Not:
                        if(Type == eItemWaardeType.DhOnbepaald || Type == eItemWaardeType.DhBool)
                        {
                            return eItemWaardeType.DhBool;
                        }
                        else
                        {
                            Resultaat.Resultaat = false;
                            Resultaat.Melding = "Not kan alleen voor een logische expressie";
                        }
                        break;                        
                    default:
                        throw new DhException("Toch nog een unaire operatie vergeten bij execute");
                }
            }
            // After a failure the operand type is returned; callers must check Resultaat first.
            return Type;
        }

        /// <summary>
        /// Methode : String representatie van een node
        /// </summary>
        /// <returns>String representatie van een node</returns>
        public override string ToString()
        {
            string Operatie = "";
            switch(mOperatie)
            {
                case DhUnaryOperationEnum.Minus:
                    Operatie = "-";
                    break;
                case DhUnaryOperationEnum.Not:
                    Operatie = "NOT ";
                    break;
                default:
                    throw new DhException("Toch nog een unaire operatie vergeten bij ToString");
            }
            // A binary operand is bracketed so the printed form keeps this operator applied to the
            // whole operand.
            if(mNode is DhEvalBinaryNode)
            {
                return Operatie + "(" + mNode.ToString() + ")";
            }
            return Operatie + mNode.ToString();
        }

        /// <summary>
        /// Eigenschap : Geeft belang aan van de node binnen een expressie
        /// </summary>
        public override int Priority
        {
            get 
            { 
                // NOT binds tighter than AND/OR/XOR only, so "NOT a AND b" parses as (NOT a) AND b and
                // "NOT a < b" as NOT (a < b), while minus binds tighter than * and ^.
                if(mOperatie == DhUnaryOperationEnum.Not)
                {
                    return 2;
                }
                return 8; 
            }
        }
    
        /// <summary>
        /// Eigenschap : Unary node operatie
        /// </summary>
        public DhUnaryOperationEnum Operatie
        {
            get { return mOperatie; }
        }
   }
}
