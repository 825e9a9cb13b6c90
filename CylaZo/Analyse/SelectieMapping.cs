/*
 * Holds a group of selectable elements matched to building-model instances; SelectieMapper fills
 * it with one construction and any number of overlapping elements, possibly none.
 */
using DhObject;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Analyse
{
    public class SelectieMapping
    {
        public List<SelecteerbaarElement> SelecteerbareElementen { get; }
        public List<DhInstantie> GebouwmodelInstanties { get; }

        public SelectieMapping(List<SelecteerbaarElement> selecteerbareElementen, List<DhInstantie> gebouwmodelInstanties)
        {
            SelecteerbareElementen = selecteerbareElementen;
            GebouwmodelInstanties = gebouwmodelInstanties;
        }

        public override string ToString()
        {
            return $"{SelecteerbareElementen.Count}: {string.Join("; ", SelecteerbareElementen)}";
        }
    }
}
