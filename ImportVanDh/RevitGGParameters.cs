/*
 * Declares an empty class that has only a parameterless constructor.
 */
using DhGeometrie;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using DhRevitAlgemeen;
using ZenneZo;


namespace ImportVanDh
{
    class RevitGGParameters
    {
        #region constructor
        public RevitGGParameters()
        { }
        #endregion
    }
}
