/*
 * Triangulates polygon outlines with the GLU tessellator and returns the result as a flat list of
 * x,y,z values. The constructor creates one native tessellator and registers managed callbacks
 * that collect each emitted vertex into a shared list. Tesseleer copies each contour into
 * unmanaged memory, feeds it through the begin/contour/vertex/end sequence, and then takes the
 * collected list. The other overloads reshape that double array into points or floats. Dispose or
 * the finalizer deletes the native tessellator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DhGeometrie;
using OpenGL;

namespace OpenGL {

  public class Tesselator : IDisposable
  {
    /// <summary>
    /// The delegates are held in fields so they stay referenced while native code keeps the
    /// callback pointers; without that, the garbage collector could collect them.
    /// </summary>
    private event GLU.TessBeginDelegate TessBeginEvent;
    private event GLU.TessEndDelegate TessEndEvent;
    private event GLU.TessVertexDelegate TessVertexEvent;
    private event GLU.TessEdgeFlagDelegate TessEdgeFlagEvent;
    private event GLU.TessErrorDelegate TessErrorEvent;

    /// <summary>
    /// Filled by the vertex callback during one Tesseleer call. It is null when no primitive was
    /// started.
    /// </summary>
    private List<double> mVertices;
    private uint mPrimitiefType = 1281u;
    private IntPtr mTess = IntPtr.Zero;
    private bool mDisposed;

    public unsafe Tesselator()
    {
      //init our tessellator
      TessBeginEvent = new GLU.TessBeginDelegate(TessBeginEventHandler);
      TessEndEvent = new GLU.TessEndDelegate(TessEndEventHandler);
      TessVertexEvent = new GLU.TessVertexDelegate(TessVertexEventHandler);
      TessEdgeFlagEvent = new GLU.TessEdgeFlagDelegate(TessEdgeFlagEventHandler);
      TessErrorEvent = new GLU.TessErrorDelegate(TessErrorEventHandler);

      mTess = (IntPtr)GLU.gluNewTess();
      GLU.gluTessCallback((void*)mTess, 
        (uint)(GLU_TessCallback_Type.GLU_TESS_BEGIN),
        TessBeginEvent);
      
      GLU.gluTessCallback( (void*) mTess,
        (uint) (GLU_TessCallback_Type.GLU_TESS_END),
        TessEndEvent);

      GLU.gluTessCallback((void*)mTess,
        (uint)(GLU_TessCallback_Type.GLU_TESS_VERTEX),
        TessVertexEvent);

      GLU.gluTessCallback((void*)mTess,
        (uint)(GLU_TessCallback_Type.GLU_TESS_EDGE_FLAG),
        TessEdgeFlagEvent);

      GLU.gluTessCallback((void*)mTess,
        (uint)(GLU_TessCallback_Type.GLU_TESS_ERROR),
        TessErrorEvent);
    }

    public void Dispose()
    {
      Dispose(true);
    }

    ~Tesselator()
    {
      Dispose(false);
    }

    /// <summary>
    /// Frees the native tessellator only once; the mDisposed flag guards against a second delete
    /// from the finalizer or a repeated Dispose.
    /// </summary>
    protected unsafe void Dispose(bool Disposing)
    {
      if (!mDisposed)
      {
        if (Disposing)
        {
          GC.SuppressFinalize(this);
        }
        GLU.gluDeleteTess((void*)mTess);
        mDisposed = true;
      }
    }

    /// <summary>
    /// GLU calls this when it starts a primitive; it starts a fresh vertex list and records the
    /// primitive type that Tesseleer returns.
    /// </summary>
    private void TessBeginEventHandler(uint type)
    {
      mVertices = new List<double>();
      mPrimitiefType = type;
    }

    private void TessEndEventHandler()
    {
    }

    /// <summary>
    /// Receives the data pointer passed to gluTessVertex, which points at three consecutive doubles
    /// in the contour buffer.
    /// </summary>
    private unsafe void TessVertexEventHandler(void* vertex_data)
    {
      if ((IntPtr)vertex_data != IntPtr.Zero)
      {
        double* vertex_pointer = (double*)vertex_data;
        try
        {
          mVertices.Add(*vertex_pointer);
          mVertices.Add(*(vertex_pointer + 1));
          mVertices.Add(*(vertex_pointer + 2));
        }
        catch (Exception E)
        {
          // Wraps any failure in an exception with the same message prefix used by the other
          // handlers.
          throw new Exception("Tesselator fout: " + E.Message);
        }
      }
      else
      {
        throw new Exception("Tesselator fout: vertex pointer is null");
      }
    }

    private void TessEdgeFlagEventHandler(byte flag)
    {
    }

    /// <summary>
    /// GLU reports tessellation errors here; the exception carries GLU's text for the error code.
    /// </summary>
    private void TessErrorEventHandler(uint errno)
    {
      throw new Exception("Tesselator fout: " + GLU.gluErrorStringAnsi(errno));
    }

    /// <summary>
    /// Functie voor het triageren van contouren.
    /// </summary>
    /// <param name="Randen">Omtrek van de te triageren vlakken.</param>
    /// <param name="Vertices">Hoek-punten van de gegenereerde driehoeken.</param>
    /// <param name="PrimitiefType">GL Type waarin de punten een driehoek representeren.</param>
    /// <returns>True indien de contoer was getriageerd. False als dit niet het geval was.</returns>
    public bool Tesseleer(DhGePunten[] Randen, out DhGePunten Vertices, out uint PrimitiefType)
    {
      if(!Tesseleer(Randen, out double[] TV, out PrimitiefType))
      {
        Vertices = null;
        return false;
      }
      // Every three doubles form one point, e.g. 9 values give 3 points.
      Vertices = new DhGePunten(TV.Length / 3);
      for (int i=0; i < TV.Length; i += 3)
      {
        Vertices.Add(new DhGePunt(TV[i], TV[i + 1], TV[i + 2]));
      }
      return true;
    }

    public bool Tesseleer(DhGePunten[] Randen, out float[] Vertices, out uint PrimitiefType)
    {
      Vertices = null;
      bool OK = Tesseleer(Randen, out double[] TVertices, out PrimitiefType);
      if(OK)
      {
        // Each value is narrowed to float, so precision beyond single precision is lost.
        Vertices = Array.ConvertAll<double, float>(TVertices, D => ((float)(D)));
      }
      return OK;
    }

    public unsafe bool Tesseleer(DhGePunten[] Randen, out double[] Vertices, out uint PrimitiefType)
    {
      Vertices = null;
      PrimitiefType = 1281u;
      if (Randen.Length < 0)
      {
        return false;
      }
      
      // N.B. vertices zijn x,y,z triplets.
      IntPtr[] VertexPointers = new IntPtr[Randen.Length];  
      for (int ic = 0; ic < Randen.Length; ic++)
      {
        // One buffer per contour, sized for x,y,z doubles: a contour of 4 points takes 4 * 3 * 8 =
        // 96 bytes.
        VertexPointers[ic] = Marshal.AllocHGlobal(Randen[ic].Count * 3 * sizeof(double));
      }
      {
        try
        {
          // The begin/contour/vertex/end calls must follow this nesting order. The buffers must
          // stay allocated until gluTessEndPolygon, because GLU keeps the vertex pointers until
          // then.
          GLU.gluTessBeginPolygon(mTess.ToPointer(), null);
          for (int ic = 0; ic < Randen.Length; ic++)
          {
            DhGePunten Randje = Randen[ic];
            double* A = (double*)(((IntPtr[])VertexPointers)[ic].ToPointer());
            void* P = null;
            GLU.gluTessBeginContour(mTess.ToPointer());
            for (int i = 0; i<Randje.Count;  i++)
            {
              DhGePunt Punt = Randje[i];
              for (int j = 0; j<3; j++)
              {
                A[i * 3 + j] = Punt[j];
              }
              // The same address serves as both the coordinates and the per-vertex data that GLU
              // hands back to the vertex callback.
              P = &A[i * 3];
              {
                GLU.gluTessVertex(mTess.ToPointer(), (double*)P, P);
              }
            }
            GLU.gluTessEndContour(mTess.ToPointer());
          }
          GLU.gluTessEndPolygon(mTess.ToPointer());
        }
        catch
        {
          throw;
        }
        finally
        {
          // Runs even when a callback throws, so the unmanaged buffers are always released.
          for (int ic = 0; ic < Randen.Length; ic++)
          {
            Marshal.FreeHGlobal(VertexPointers[ic]);
          }
        }
      }
      // No begin callback fired, so nothing was produced.
      if (mVertices == null)
      {
        return false;
      }
      PrimitiefType = mPrimitiefType;
      Vertices = mVertices.ToArray();
      // Cleared so that the next call starts without leftovers from this one.
      mVertices = null;
      return true;
    }
  }
}
