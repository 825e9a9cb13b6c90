using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Functie   : Basis van een item in de eval tree
    /// </summary>
    public class DhEvalNode
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public DhEvalNode()
        {
        }

        /// <summary>
        /// Methode : Executie van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de execution</param>
        /// <returns>Resultaat van de execution</returns>
        public virtual object Execute(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        { 
            return null; 
        }

        /// <summary>
        /// Methode : Controle ter bepaling van type van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de controle</param>
        /// <returns>Type van het resultaat</returns>
        public virtual eItemWaardeType CheckTypes(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        { 
            // Object means "type not known before execution"; the type checks accept it in place
            // of any type.
            return eItemWaardeType.DhOnbepaald; 
        }

        /// <summary>
        /// Methode : String representatie van een node
        /// </summary>
        /// <returns>String representatie van een node</returns>
        public virtual string ToString()
        { 
            return ""; 
        }

        /// <summary>
        /// Eigenschap : Geeft belang aan van de node binnen een expressie
        /// </summary>
        public virtual int Priority
        {
            // Used only to build the tree: a lower value binds more loosely and becomes the higher
            // node.
            get { return 0; }
        }
    }
}
