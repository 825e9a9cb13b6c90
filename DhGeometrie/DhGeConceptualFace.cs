/*
 * Holds one face as plain data: an engine instance id, where its triangles start, how many there
 * are, and the Guid of a style object; the constructor fills these public fields.
 */
using System;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
  [ComVisible(false)]
  public class DhGeConceptualFace
  {
    public DhGeConceptualFace(int instanceId, int startIndex, int noTriangles, Guid stijlObjectId)
    {
      InstanceId = instanceId;
      StartIndex = startIndex;
      NoTriangles = noTriangles;
      StartIndex = startIndex;
      StijlObjectId = stijlObjectId;
    }
    
    public int InstanceId;
    public int StartIndex;
    public int NoTriangles;
    public Guid StijlObjectId;
  }
}
