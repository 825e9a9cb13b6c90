using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Functie   : Variable node
    /// </summary>
    public class DhEvalVariableNode: DhEvalNode
    {
        private string mVarNaam;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhEvalVariableNode()
        {
            mVarNaam = "";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DhEvalVariableNode(string Waarde)
        {
            mVarNaam = Waarde;
        }

        /// <summary>
        /// Eigenschap : Naam van de variabele
        /// </summary>
        public string VarNaam
        {
            get { return mVarNaam; }
        }

        /// <summary>
        /// Methode : Executie van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de execution</param>
        /// <returns>Resultaat van de execution</returns>
        public override object Execute(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            // The cast assumes the collection holds DhBasisVariabele items for this name.
            DhBasisVariabele Waarde = (DhBasisVariabele)Variabelen[mVarNaam];
            // The message is set and no value is returned for an unknown variable.
            if(Waarde == null)
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Onbekende variabele " + mVarNaam;
                return null;
            }
            return Waarde.Waarde;
        }

        /// <summary>
        /// Methode : Controle ter bepaling van type van subtree vanaf deze node
        /// </summary>
        /// <param name="Variabelen">Lijst met variabelen en waarden</param>
        /// <param name="Resultaat">Resultaat van de controle</param>
        /// <returns>Type van het resultaat</returns>
        public override eItemWaardeType CheckTypes(DhBasisVariabelen Variabelen, DhResultaat Resultaat)
        {
            DhBasisVariabele Waarde = (DhBasisVariabele)Variabelen[mVarNaam];
            if(Waarde == null)
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Onbekende variabele " + mVarNaam;
                return default(eItemWaardeType);
            }

            return Waarde.WaardeType;
        }
        
        /// <summary>
        /// Methode : String representatie van een node
        /// </summary>
        /// <returns>String representatie van een node</returns>
        public override string ToString()
        {
            // Always brackets the name, so names with spaces or operator characters can be parsed
            // back.
            return "[" + mVarNaam + "]";
        }
    }
}
