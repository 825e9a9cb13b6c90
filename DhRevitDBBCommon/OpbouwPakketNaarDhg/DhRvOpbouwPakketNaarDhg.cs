/*
 * Adds one 3D extrusion to geom.Model3D for each entry in WandenData, then returns true, also when
 * the list is null. Each extrusion is the same square of 1000 by 1000 in the XY plane, extruded
 * 200 along Z. The entries' own data does not change its shape.
 */
using System.Collections.Generic;

using DhGeometrie;

using Autodesk.Revit.DB;

using ZenneZo;
using static ZenneZo.ElementMetLagen;
using DhRevitCommon.QtoLagen;

namespace DhRevitDBBCommon.OpbouwPakketNaarDhg
{
    /// <summary>
    /// Turns wall layer data into 3D geometry for export.
    /// </summary>
    public static class DhRvOpbouwPakketNaarDhg
    {
        //----------------------------------------
        public static bool CompoundStructureNaarDh(Document doc, List<wandData> WandenData, DhGeGeometrie geom, IDhGeModelDefinitie modelDefinitie)
        //----------------------------------------
        {
            if (WandenData != null)
            {
                foreach (wandData walldata in WandenData)
                {
                    ElementId materialid = ElementId.InvalidElementId;
                    if (Utils.GetIdValue(materialid) != -1)
                    {
                        string finishmatName = ((doc.GetElement(materialid) as Material).Name);
                    }
                    else
                    {
                        string finishmatName = string.Empty;
                    }

                    DhGePunt punt = new DhGePunt();
                    DhGePunten kntn = new DhGePunten();

                    // The corners run counterclockwise from the origin.
                    kntn.Add(new DhGePunt(0, 0, 0));
                    kntn.Add(new DhGePunt(1000, 0, 0));
                    kntn.Add(new DhGePunt(1000, 1000, 0));
                    kntn.Add(new DhGePunt(0, 1000, 0));
                    // The first point is repeated to close the polygon ring.
                    kntn.Add(new DhGePunt(0, 0, 0));

                    // The depth comes from the segment from the origin to (0, 0, 200), which gives
                    // 200 units along Z.
                    DhGe3DExtrusie extr = new DhGe3DExtrusie(new DhGeOppervlak(new DhGePolygoon(kntn)), punt, new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(0, 0, 200)), DhGeRichting.XAs());
                    extr.SchaalSet = new DhGeSchaalSet(true);

                    // Extrusions are appended, so geometry already in geom is kept and each call
                    // adds one more per entry.
                    geom.Model3D.Add(extr);

                    if (modelDefinitie != null)
                    {
                    }


                }
            }
            return true;
        }

    }
}
