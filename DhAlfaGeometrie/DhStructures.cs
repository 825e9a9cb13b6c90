/*
 * Defines the value types passed to AlfaParamUI by reference: a point of three doubles, two points
 * as extents and a sixteen-double matrix, each converting from or to DhGeometrie types. Field
 * order is the memory order the native side reads.
 */
using DhGeometrie;
using LorsaLin;

namespace DhAlfaGeometrie
{
    /// <summary>
    /// Structures om te gebruiken met AlfaParamUI
    /// </summary>
    public struct AcGePoint3d
    {
        public double x;
        public double y;
        public double z;

        public AcGePoint3d(DhGePunt pnt)
        {
            x = pnt.x;
            y = pnt.y;
            z = pnt.z;
        }
        public DhGePunt AlsPunt()
        {
            return new DhGePunt(x, y, z);
        }
    }

    //------------------------------------------------------------------------------

    /// <summary>
    /// Omhullende box voor AlfaParamUI
    /// </summary>
    public struct AcDbExtents
    {
        public AcGePoint3d minpunt;
        public AcGePoint3d maxpunt;
        public AcDbExtents(DhGeBoundingBox box)
        {
            minpunt = new AcGePoint3d(box.LinksOnderVoor);
            maxpunt = new AcGePoint3d(box.RechtsBovenAchter);
        }
        public DhGeBoundingBox AlsBox()
        {
            // DhGeBoundingBox takes each axis's minimum then maximum, so a box from (0,0,0) to
            // (2,3,4) is built as (0,2,0,3,0,4).
            return new DhGeBoundingBox(minpunt.x, maxpunt.x, minpunt.y, maxpunt.y, minpunt.z, maxpunt.z);
        }
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// Transformatiematrix voor AlfaParamUI
    /// </summary>
    public struct AcGeMatrix3d
    {
        AcGePoint3d xpunt;
        double xtrans;
        AcGePoint3d ypunt;
        double ytrans;
        AcGePoint3d zpunt;
        double ztrans;
        AcGePoint3d tpunt;
        double ttrans;

        /// <summary>
        /// Lays out the sixteen doubles in GeefVeld order (0,0),(0,1),(0,2),(0,3), then (1,0)
        /// onward to (3,3): for each first index, columns 0 to 2 fill a point and column 3 the
        /// double after it.
        /// </summary>
        public AcGeMatrix3d(DhGeTransformatie mMatrix)
        {
            xpunt.x = mMatrix.GeefVeld(0, 0);
            xpunt.y = mMatrix.GeefVeld(0, 1);
            xpunt.z = mMatrix.GeefVeld(0, 2);
            xtrans = mMatrix.GeefVeld(0, 3);

            ypunt.x = mMatrix.GeefVeld(1, 0);
            ypunt.y = mMatrix.GeefVeld(1, 1);
            ypunt.z = mMatrix.GeefVeld(1, 2);
            ytrans = mMatrix.GeefVeld(1, 3);

            zpunt.x = mMatrix.GeefVeld(2, 0);
            zpunt.y = mMatrix.GeefVeld(2, 1);
            zpunt.z = mMatrix.GeefVeld(2, 2);
            ztrans = mMatrix.GeefVeld(2, 3);

            tpunt.x = mMatrix.GeefVeld(3, 0);
            tpunt.y = mMatrix.GeefVeld(3, 1);
            tpunt.z = mMatrix.GeefVeld(3, 2);
            ttrans = mMatrix.GeefVeld(3, 3);
        }
    }
}
