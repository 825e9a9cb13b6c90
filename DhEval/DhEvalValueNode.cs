using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Functie   : Value node
    /// </summary>
    public class DhEvalValueNode: DhEvalNode
    {
        private object mValue;

        /// <summary>
        /// Constructor : 
        /// </summary>
        public DhEvalValueNode()
        {
            mValue = null;
        }

        /// <summary>
        /// Constructor : 
        /// </summary>
        public DhEvalValueNode(string Waarde)
        {
            mValue = Waarde;
        }
        
        /// <summary>
        /// Constructor : 
        /// </summary>
        public DhEvalValueNode(object Waarde)
        {
            mValue = Waarde;
        }

        /// <summary>
        /// Eigenschap : Waarde als string
        /// </summary>
        public string ValueAsString
        {
            // Throws when the value is null.
            get { return mValue.ToString(); }
        }

        /// <summary>
        /// Methode : Executie van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de execution</param>
        /// <returns>Resultaat van de execution</returns>
        public override object Execute(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            return mValue;
        }

        /// <summary>
        /// Methode : Controle ter bepaling van type van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de controle</param>
        /// <returns>Type van het resultaat</returns>
        public override eItemWaardeType CheckTypes(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            // The type follows the runtime type of the stored constant.
            return DhWaarde.WaardeToType(mValue);
        }
        
        /// <summary>
        /// Methode : String representatie van een node
        /// </summary>
        /// <returns>String representatie van een node</returns>
        public override string ToString()
        {
            eItemWaardeType Type = DhWaarde.WaardeToType(mValue);
            // Quotes are added again so a string constant can be parsed back; an embedded '"' is
            // not escaped.
            if(Type == eItemWaardeType.DhString)
            {
                return "\"" + DhWaarde.WaardeToString(Type, mValue) + "\"";
            }
            return DhWaarde.WaardeToString(Type, mValue);
        }
    }
}
