using System.Collections.Generic;

using DorviNo;


namespace ElriTra
{
    //
    // De NodeEvaluaties kunnen gebruikt worden voor berekeningen/evaluaties van de nodes inside a cluster en ook bij berekeningen buiten de cluster.
    // Om eenduidig vast te leggen welke nodes waarden oproepen en welke nodes hun waarden aanbieden draagt deze class alle mogelijkheden.
    //
    public class WcGrNodeInputWaarde
    {
        //
        public int ApplicatieNodeId;                 // Id van de afnemende node
        public object Waarde;                           // Doorgekoppelde waarde
        public WcGrBuurRelatie.eWcGrBuurMan BuurMan;   // Buurman (Voor of Achter) bij een clusterBorder graph
                                                       // BuurMan.Eigen is de 'default' en kan ook als leeg kunnen worden geiterpreteerd.
                                                       // Bij 'normaal' rekenen wordt BuurMan niet gebruikt (in praktijk op 'Eigen' gelaten)

        public WcGrNodeInputWaarde(int ApplicatieNodeId, object Waarde, WcGrBuurRelatie.eWcGrBuurMan BuurMan)     // Maak een initiele NodeInputWaarde aan
        {
            this.ApplicatieNodeId = ApplicatieNodeId;
            this.Waarde = Waarde;
            this.BuurMan = BuurMan;
        }

        /// <summary>
        /// Copies field by field; Waarde is shared with the source, not cloned, so a mutable Waarde
        /// stays linked to the original.
        /// </summary>
        internal WcGrNodeInputWaarde(WcGrNodeInputWaarde Bron)   // De copy constructor
        {
            ApplicatieNodeId = Bron.ApplicatieNodeId;
            Waarde = Bron.Waarde;
            BuurMan = Bron.BuurMan;
        }

        //
        internal string NaarString()
        {
            string WaardeStr;
            // A null Waarde prints as "NULL" so the text never throws and stays distinct from an
            // empty value.
            if (Waarde == null)
                WaardeStr = "NULL";
            else
                WaardeStr = Waarde.ToString();

            string InputGrpWaardeStr = "[" + ApplicatieNodeId.ToString() + "," + WaardeStr;

            // Eigen is the default, so BuurMan is only written when it differs; for example id 5,
            // value 2, Eigen gives "[5,2]" and Voor gives "[5,2,Voor]".
            if (BuurMan != WcGrBuurRelatie.eWcGrBuurMan.Eigen)
                InputGrpWaardeStr = InputGrpWaardeStr + "," + BuurMan.ToString();
            InputGrpWaardeStr = InputGrpWaardeStr + "]";
            return InputGrpWaardeStr;
        }
    }

    //
    public abstract class WcGrKeuzeNode : iWcGrApplicatieNode
    {
        /// <summary>
        /// All bits set, a marker distinct from any real choice index, since AantalKeuzes can never
        /// reach 255 within a 32-bit mask.
        /// </summary>
        public const byte GEEN_DEFAULT = 0b11111111;

        public abstract int ApplicatieNodeId { get; set; }
        public abstract int GraphNodeId { get; set; }
        public abstract string ApplicatieNodeTag { get; set; }           // Undecorated Applicatie informatie; type bepaalt hoe deze moet worden uitgewerkt

        public abstract byte AantalKeuzes { get; set; }      // Deze KeuzeNode kan de waarden (keuzes) [0..AantalKeuzes)) opleveren 
        /// <summary>
        /// One bit per choice, so AantalKeuzes must stay at most 31 for the mask to be valid. For
        /// example 3 choices gives (1&lt;&lt;3)-1 = 0b111 = 7, and 0 choices gives 0.
        /// </summary>
        public uint AlleMogelijkeKeuzes { get { return ((((uint)1) << AantalKeuzes) - 1); } }        // Wat als alle keuzes zouden mogelijk zijn (typologie-onafhankelijk)
        /// <summary>
        /// The result must be a subset of AlleMogelijkeKeuzes, with bit k set when choice k is
        /// allowed for these inputs and this Typologie.
        /// </summary>
        public abstract uint MogelijkeKeuzes(List<WcGrNodeInputWaarde> NodeInputWaarden, byte Typologie); // Welke van de MogelijkeKeuzes bit zijn waar?
        public abstract byte GeefDefaultKeuze(byte Typologie);                                             // Mag nooit default zijn (hoeft ook niet; ook als MogelijkeKeuzes maar een waarde heeft)
        public abstract bool MogelijkeKeuzesIsTypologieAfhankelijk { get; set; }                           // Expert flag: KeuzeEvaluates die niet typologie afhankelijk zijn kunnen nog steeds wel van de typologsie de default maken.
    }

    //
    public abstract class WcGrSetNode : iWcGrApplicatieNode
    {
        public abstract int ApplicatieNodeId { get; set; }
        public abstract int GraphNodeId { get; set; }
        public abstract string ApplicatieNodeTag { get; set; }           // Undecorated Applicatie-information; type bepaalt hoe deze moet worden uitgewerkt

        public abstract byte AantalSets { get; set; }      // Deze SetNode kan de waarden (sets) [0..AantalSets)) opleveren
        /// <summary>
        /// Same bit layout as AlleMogelijkeKeuzes: AantalSets 4 gives 0b1111 = 15, and AantalSets
        /// must stay at most 31.
        /// </summary>
        public uint AlleMogelijkeSets { get { return ((((uint)1) << AantalSets) - 1); } }        // Wat als alle sets zouden mogelijk zijn (typologie-onafhankelijk)
        public abstract uint MogelijkeSets(List<WcGrNodeInputWaarde> NodeInputWaarden, byte Typologie); // Welke van de MogelijkeSets bit zijn waar?
        
        public abstract byte AantalKeuzes { get; set; }                                                    // Alle Sets bestaan uit telkens AantalKeuzes Keuzes [0..AantalKeuzes) <Applicatie weet wat bij welke KnId hoort>   
        /// <summary>
        /// Whatever MogelijkeSets holds, a usable choice must come back, because every possible set
        /// has at least one default.
        /// </summary>
        public abstract byte GeefDefaultOfGeldigeKeuze(uint MogelijkeSets, byte Typologie);                // Bij elke mogelijke set moet minimaal een (default) waarde horen (andere waarden toegelaten met methode IsKeuzeMogelijk).
        public abstract bool IsKeuzeMogelijk(byte KeuzeId, uint MogelijkeSets);                            // Een SNKn mag alle waarden hebben; deze methode toetst of alle nodes (behorende bij MogelijkeSets) deze keuze toelaat.
        public abstract bool MogelijkeSetsIsTypologieAfhankelijk { get; set; }                             // Expert flag: SetEvaluates die niet typologie afhankelijk zijn kunnen nog steeds wel van de typologsie de default maken (en dus ook een keuze voor default maken)
    }

}
