namespace Stramien.Gevel {
    /// <summary>
    /// Aan een knoopLijn kunnen een of meer dakuitloopprofielen gesitueerd worden.
    /// </summary>
    public class DhKnoopLijnOnderdeelUitloop : DhKnoopLijnOnderdeel {        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelUitloop(DhObject.DhInstantie instantie) : base(instantie) { }

    }
}
