/*
 * Wraps a DhDbObjectType and exposes its AfbeeldNaam as Naam, which is also the ToString text.
 */
using LorsaLin;
using DorviNo;
using DhObject;

namespace JalviRix.BouwModel
{
    public class AlgemeenObjectType 
    {
        public DhDbObjectType DhObjectType { get; protected set; }

        public override string ToString()
        {
            return Naam;
        }

        public string Naam
        {
            get
            {
                return DhObjectType.AfbeeldNaam;
            }
        }
    }
}
