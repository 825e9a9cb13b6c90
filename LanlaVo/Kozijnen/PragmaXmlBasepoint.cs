/*
 * Shares one base point through a static field: each new instance resets it to the origin, and
 * until something constructs or sets it, it is null.
 */
using Autodesk.Revit.DB;

namespace  LanlaVo.Kozijnen
{
 class PragmaXmlBasepoint
    {
     private static XYZ mBasePoint;

     public PragmaXmlBasepoint()
     {
         mBasePoint = new XYZ(0,0,0);
     }

     public static XYZ basepoint() 
     { 
      return mBasePoint; 
     }

     public static void setBasepoint(XYZ  value)
     { 
        mBasePoint = value; 
     }


    }
}
