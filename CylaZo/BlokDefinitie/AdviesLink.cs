
/*
 * Holds an advice link for a Gebouwbrok: an optional advice text plus a default GebouwdeelOptie
 * and a default Materiaal. The setters store null for an option without a Parent or a material
 * without a Naam. The constructor and Copy both assign through those setters, so the same
 * filtering applies on every path.
 */
namespace CylaZo.BlokDefinitie
{
    public class AdviesLink : GebouwbrokLink
    {
        public AdviesLink()
        {

        }

        public AdviesLink(Gebouwbrok gebouwbrok,
            string adviesTekst = null,
            GebouwdeelOptie standaardGebouwdeelOptie = null,
            Materiaal standaardMateriaal = null)
        {
            // Assigning through the properties instead of the backing fields means an option
            // without a Parent, or a material without a Naam, is stored as null here too.
            Gebouwbrok = gebouwbrok;
            AdviesTekst = adviesTekst;
            StandaardGebouwdeelOptie = standaardGebouwdeelOptie;
            StandaardMateriaal = standaardMateriaal;
        }

        public string AdviesTekst
        {
            get;
            set;
        }

        private GebouwdeelOptie mStandaardGebouwdeelOptie;

        /// <summary>
        /// NB: een Gebouwdeeloptie van een Gebouwdeelsoort.
        /// </summary>
        public GebouwdeelOptie StandaardGebouwdeelOptie
        {
            get { return mStandaardGebouwdeelOptie; }
            set
            {
                // A null value and an option whose Parent is null both clear the field, so an
                // option created without a parent reads back as null.
                if (value?.Parent == null)
                {
                    mStandaardGebouwdeelOptie = null;
                }
                else
                {
                    mStandaardGebouwdeelOptie = value;
                }
            }
        }

        private Materiaal mStandaardMateriaal;
        /// <summary>
        /// NB: een Materiaal met index kleiner dan 100.
        /// </summary>
        public Materiaal StandaardMateriaal
        {
            get { return mStandaardMateriaal; }
            set
            {
                if (value?.Naam == null)
                {
                    mStandaardMateriaal = null;
                }
                else
                {
                    mStandaardMateriaal = value;
                }
            }
        }
       
        public AdviesLink Copy()
        {
            // The new link refers to the same Gebouwbrok, option and material objects as this one;
            // only the link itself is new.
            var link = new AdviesLink(Gebouwbrok, AdviesTekst, StandaardGebouwdeelOptie, StandaardMateriaal);
            return link;
        }
    }
}
