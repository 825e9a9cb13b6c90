/*
 * Pairs an element with its parent node, forming a chain up to a root whose Ouder is null.
 */
using System.Collections.Generic;

namespace CylaZo.BlokDefinitie
{
    public class ElementMetVoorOuders
    {
        public Element Element { get; set; }

        public ElementMetVoorOuders Ouder { get; set; }

        public ElementMetVoorOuders(Element element, ElementMetVoorOuders ouder)
        {
            this.Element = element;
            Ouder = ouder;
        }

        /// <summary>
        /// Yields this node's element first, then each ancestor's, nearest first; each level up
        /// nests another iterator.
        /// </summary>
        public IEnumerable<Element> Afstamming()
        {
            yield return this.Element;
            if (Ouder != null)
            {
                foreach (var voorouder in Ouder.Afstamming())
                    yield return voorouder;
            }
        }
    }
}
