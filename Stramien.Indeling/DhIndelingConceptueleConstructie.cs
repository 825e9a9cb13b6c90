/*
 * Holds the data for one conceptual construction in a layout. A placement transformation, a name
 * and a geometry are public fields. Settable references cover the instances, a placement surface,
 * a position, a template name, a category and an untyped internal reference. There is no
 * behaviour: the two properties with backing fields only read and write them.
 */
using DhGeometrie;
using DhObject;

namespace Stramien.Indeling
{
    public class DhIndelingConceptueleConstructie
    {
        public DhGeTransformatie PlaatsingsTransformatie;
        public string? Naam;
        public DhGeGeometrie? Geo;
        private DhGeOppervlak? mPlaatsingsOppervlak;
        private DhInstantie? mConceptueleConstructieInstantie;

        public DhInstantie? Instantie { get; set; }
        public DhGeOppervlak? PlaatsingsOppervlak
        {
            get { return mPlaatsingsOppervlak; }
            set { mPlaatsingsOppervlak = value; }
        }
        public DhInstantie? ConceptueleConstructieInstantie
        {
            get { return mConceptueleConstructieInstantie; }
            set { mConceptueleConstructieInstantie = value; }
        }
        public string? ObjectVerwijzing { get; set; }
        public DhGePunt? Positie { get; set; }
        public string? NaamInSjabloon { get; set; }
        public string? Categorie { get; set; }
        public object? InterneConstructieVerwijzing { get; set; }
    }
}
