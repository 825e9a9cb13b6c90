/*
 * Groups a curve list, an element id and a horizontaal flag; stijl and Id start null.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace LanlaVo.Kozijnen
{
    public class stijlData
    {
        public List<Curve> stijl;
        public ElementId Id;
        public bool horizontaal;
    }
}
