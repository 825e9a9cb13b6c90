/*
 * Collects mappings in the order they are added and looks up the building-model instances for a
 * selectable element.
 */
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Analyse
{
    public class SelectieMappings
    {
        public List<SelectieMapping> Mappings { get; } = new List<SelectieMapping>();

        public int Count => Mappings.Count;

        public void Add(SelectieMapping mapping)
        {
            Mappings.Add(mapping);
        }

        /// <summary>
        /// Returns the instances of the first mapping that contains an equal element, so later
        /// matches are ignored; returns a new empty list when no mapping contains it.
        /// </summary>
        public List<DhInstantie> GeefGebouwmodelInstanties(SelecteerbaarElement selecteerbaarElement)
            => Mappings.FirstOrDefault(mapping => mapping.SelecteerbareElementen.Contains(selecteerbaarElement))?.GebouwmodelInstanties ?? new List<DhInstantie>();
    }
}
