/*
 * Models a clipped pyramid as four corner points in local coordinates and mirrors it into an RDF
 * engine instance. The constructors, Copy, Read/Write, Dump and BoomViewerInfo all handle the
 * points in the order LL, LR, UL, UR and then hand over to the base class for its own state.
 * Parametriseer takes copies of the points into global coordinates, lets a parameter engine
 * recompute them, and maps them back with the inverse transformation into a new pyramid.
 * Instantieer first obtains the engine instance id, which UpdateRDFEngine then uses to send the
 * twelve coordinates.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
  [ComVisible(false)]
  public class DhGeClippedPyramid : DhGeRDFEngineConcept
  {
    /// <summary>
    /// Each constructor assigns all four points, so these initial instances are replaced whichever
    /// constructor runs.
    /// </summary>
    private		DhGePunt			mPointLL = new DhGePunt();
    private		DhGePunt			mPointLR = new DhGePunt();
    private		DhGePunt			mPointUL = new DhGePunt();
    private		DhGePunt			mPointUR = new DhGePunt();
		
    public DhGeClippedPyramid()
    {
      mPointLL = new DhGePunt();
      mPointLR = new DhGePunt();
      mPointUL = new DhGePunt();
      mPointUR = new DhGePunt();
    }
		
    /// <summary>
    /// Stores the given points by reference, so later changes to those DhGePunt objects also show
    /// up in this pyramid.
    /// </summary>
    public DhGeClippedPyramid(DhGePunt LL, DhGePunt LR, DhGePunt UL, DhGePunt UR)
    {
      mPointLL = LL;
      mPointLR = LR;
      mPointUL = UL;
      mPointUR = UR;
    }
		
    /// <summary>
    /// Passes Object to the base constructor first, then takes each point via Copy rather than by
    /// reference, unlike the four-point constructor.
    /// </summary>
    public DhGeClippedPyramid(DhGeClippedPyramid Object) : base(Object)
    {
      mPointLL = Object.PointLL.Copy() as DhGePunt;
      mPointLR = Object.PointLR.Copy() as DhGePunt;
      mPointUL = Object.PointUL.Copy() as DhGePunt;
      mPointUR = Object.PointUR.Copy() as DhGePunt;
    }

    /// <summary>
    /// Chains to the four-point constructor and then sets the base-class Transformatie.
    /// </summary>
    public DhGeClippedPyramid(DhGePunt LL, DhGePunt LR, DhGePunt UL, DhGePunt UR, DhGeTransformatie transformatie) : this(LL, LR, UL, UR)
    {
      Transformatie = transformatie;
    }

    #region Properties
		
    public DhGePunt PointLL
    {
      get { return mPointLL; }
      set { mPointLL = value; }
    }
		
    public DhGePunt PointLR
    {
      get { return mPointLR; }
      set { mPointLR = value; }
    }
		
    public DhGePunt PointUL
    {
      get { return mPointUL; }
      set { mPointUL = value; }
    }
		
    public DhGePunt PointUR
    {
      get { return mPointUR; }
      set { mPointUR = value; }
    }
		
    public override string TypeNaam
    {
      get
      {
        return "Afgeknotte piramide";
      }
    }

    #endregion
		
    /// <summary>
    /// Compares against the other object's GeometrieEqualsConcept, not the object itself, and
    /// reports each difference through DoVerschilGevondenFunctie. A false return from that callback
    /// ends the comparison with false. A true return lets it go on to the next check and finally to
    /// the base comparison.
    /// </summary>
    public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
    {
      // Objecttype gelijk?
      if (!(GeometrieObject is DhGeRDFEngineConcept))
      {
        // When the other object is not an RDF engine concept at all, the callback's answer is
        // returned directly as the result.
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      }
      DhGeRDFEngineConcept beginObject = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

      // When the concept type differs and the callback lets it go on, pyramid is null and the
      // point checks below are skipped.
      if (!(beginObject is DhGeClippedPyramid) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
      {
        return false;
      }
      DhGeClippedPyramid  pyramid = beginObject as DhGeClippedPyramid;
      if (pyramid == null)
      {
        // Only the base-class state is compared in this case.
        return base.GeometrieEquals(GeometrieObject, Verschillen);
      }
      
      // Punten gelijk?
      if (!mPointLL.GeometrieEquals(pyramid.mPointLL, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt LL", this), Verschillen))
      {
        // A point mismatch that the callback does not accept stops here. The points are checked in
        // the order LL, UL, LR, UR, which is also the order in which differences get reported.
        return false;
      }
      if (!mPointUL.GeometrieEquals(pyramid.mPointUL, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt UL", this), Verschillen))
      {
        return false;
      }
      if (!mPointLR.GeometrieEquals(pyramid.mPointLR, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt LR", this), Verschillen))
      {
        return false;
      }
      if (!mPointUR.GeometrieEquals(pyramid.mPointUR, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt UR", this), Verschillen))
      {
        return false;
      }

      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    #region File I/O
		
    /// <summary>
    /// Reads in the same order Write writes: a version integer, the four points, then the
    /// base-class data. Any version other than 1 throws DhException before a point is read. The
    /// points are read into the existing DhGePunt instances.
    /// </summary>
    public override void Read(System.IO.BinaryReader Bestand)
    {
      int	version = Bestand.ReadInt32();
		
      if (version != 1)
      {
        throw new DhException("Versienummer bij lezen van DhGeClippedPyramid onjuist");
      }
		
      if (version >= 1)
      {
        mPointLL.Read(Bestand);
        mPointLR.Read(Bestand);
        mPointUL.Read(Bestand);
        mPointUR.Read(Bestand);
      }
      base.Read(Bestand);
    }

    /// <summary>
    /// Writes version 1, then the points as LL, LR, UL, UR, then the base-class data; Read depends
    /// on exactly this layout.
    /// </summary>
    public override void Write(System.IO.BinaryWriter Bestand)
    {
      int	version = 1;
		
      Bestand.Write(version);
		
      mPointLL.Write(Bestand);
      mPointLR.Write(Bestand);
      mPointUL.Write(Bestand);
      mPointUR.Write(Bestand);
		
      base.Write(Bestand);
    }
		
    #endregion
		
    #region Logging
		
    /// <summary>
    /// Prints a label for each point, lets the point dump itself, and ends with the base-class
    /// dump.
    /// </summary>
    public override void Dump()
    {
      System.Console.WriteLine("Object: DhGeClippedPyramid");

      System.Console.WriteLine("Punt LL: ");
      mPointLL.Dump();
			
      System.Console.WriteLine("Punt LR: ");
      mPointLR.Dump();
			
      System.Console.WriteLine("Punt UL: ");
      mPointUL.Dump();
			
      System.Console.WriteLine("Punt UR: ");
      mPointUR.Dump();

      base.Dump();
    }
    #endregion
		
    /// <summary>
    /// Goes through the copy constructor, so the new pyramid gets its points via Copy.
    /// </summary>
    public override object Copy()
    {
      return new DhGeClippedPyramid(this);
    }

    /// <summary>
    /// Tree-view text with one line per corner point, labelled lower-left, lower-right, upper-left
    /// and upper-right, followed by the base-class text.
    /// </summary>
    public override string BoomViewerInfo
    {
      get
      {
        System.Text.StringBuilder t1 = new System.Text.StringBuilder();
        t1.Append("Punt links onder: ");
        t1.Append(mPointLL.BoomViewerInfo);
        t1.AppendLine();
        t1.Append("Punt rechts onder: ");
        t1.Append(mPointLR.BoomViewerInfo);
        t1.AppendLine();
        t1.Append("Punt links boven: ");
        t1.Append(mPointUL.BoomViewerInfo);
        t1.AppendLine();
        t1.Append("Punt rechts boven: ");
        t1.Append(mPointUR.BoomViewerInfo);
        t1.AppendLine();
        t1.Append(base.BoomViewerInfo);
        return t1.ToString();
      }
    }	  

    /// <summary>
    /// Returns a new pyramid with points recalculated by the parameter engine and leaves this one
    /// unchanged. The point copies are transformed with GeefTransformatieNaarGlobaal, evaluated by
    /// Motor.RekPunt, and brought back with the inverse of that same transformation. Example: with
    /// a global translation of (0,0,100), the local point (1,0,0) becomes (1,0,100). If RekPunt
    /// returns (1,0,120), the inverse turns that into the local point (1,0,20).
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
    {
      DhGeClippedPyramid nieuwePyramid = this.Copy() as DhGeClippedPyramid;
      DhGeTransformatie trInverse;

      // Working on copies keeps the transformation steps below away from this pyramid's own
      // points.
      DhGePunt ll = mPointLL.Copy() as DhGePunt;
      DhGePunt lr = mPointLR.Copy() as DhGePunt;
      DhGePunt ul = mPointUL.Copy() as DhGePunt;
      DhGePunt ur = mPointUR.Copy() as DhGePunt;
      
      DhGeTransformatie trans = this.GeefTransformatieNaarGlobaal();

      trans.Transformeer(ll);
      trans.Transformeer(lr);
      trans.Transformeer(ul);
      trans.Transformeer(ur);

      // Eerst de eigenschappen evalueren met de relatieve transformaties
      ll = Motor.RekPunt(ll);
      lr = Motor.RekPunt(lr);
      ul = Motor.RekPunt(ul);
      ur = Motor.RekPunt(ur);
      
      // The inverse is computed once and applied to all four evaluated points.
      trInverse = trans.Inverteer();
      
      // en terug naar lokale transformaties
      nieuwePyramid.PointLL = trInverse * ll;
      nieuwePyramid.PointLR = trInverse * lr;
      nieuwePyramid.PointUL = trInverse * ul;
      nieuwePyramid.PointUR = trInverse * ur;

      return nieuwePyramid;

    }
	  
    /// <summary>
    /// Same steps as the DhGeParameterMotor overload, with this engine type supplying RekPunt.
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
    {
      DhGeClippedPyramid nieuwePyramid = this.Copy() as DhGeClippedPyramid;
      DhGeTransformatie trInverse;

      DhGePunt ll = mPointLL.Copy() as DhGePunt;
      DhGePunt lr = mPointLR.Copy() as DhGePunt;
      DhGePunt ul = mPointUL.Copy() as DhGePunt;
      DhGePunt ur = mPointUR.Copy() as DhGePunt;
      
      DhGeTransformatie trans = this.GeefTransformatieNaarGlobaal();

      trans.Transformeer(ll);
      trans.Transformeer(lr);
      trans.Transformeer(ul);
      trans.Transformeer(ur);

      // Eerst de eigenschappen evalueren met de relatieve transformaties
      ll = Motor.RekPunt(ll);
      lr = Motor.RekPunt(lr);
      ul = Motor.RekPunt(ul);
      ur = Motor.RekPunt(ur);
      
      trInverse = trans.Inverteer();
      
      // en terug naar lokale transformaties
      nieuwePyramid.PointLL = trInverse * ll;
      nieuwePyramid.PointLR = trInverse * lr;
      nieuwePyramid.PointUL = trInverse * ul;
      nieuwePyramid.PointUR = trInverse * ur;

      return nieuwePyramid;
      
    }

    /// <summary>
    /// Stores the new instance id in mInstanceId before UpdateRDFEngine uses it. The points are
    /// sent before the transformation.
    /// </summary>
    public override void Instantieer()
    {
      mInstanceId = RDFEngine.EngineInstanceFactory.GetClippedPyramid(mModelId);
      UpdateRDFEngine();
      UpdateTransformatieInRDFEngine();
    }

    /// <summary>
    /// Acts only when the transformation is a mirroring and the parent is a
    /// DhGePrimitivesCollection; otherwise nothing changes. The four points are flipped in x.
    /// Transformatie then becomes the inverse of that flip multiplied by the old Transformatie.
    /// Example: a point (2,3,4) becomes (-2,3,4).
    /// </summary>
    public override void VerwerkTransformatie(DhGeTransformatie Trans)
    {
      if (Trans.IsSpiegeling() && this.Parent is DhGePrimitivesCollection)
      {
        // The first vector is (-1,0,0) and the next two are the unit y and z vectors, so only the
        // x direction is flipped; the last point is the zero offset.
        DhGeTransformatie spiegeling = new DhGeTransformatie(
          new DhGePunt(-1.0, 0.0, 0.0),
          new DhGePunt(0.0, 1.0, 0.0),
          new DhGePunt(0.0, 0.0, 1.0),
          new DhGePunt(0.0, 0.0, 0.0));
				
        spiegeling.Transformeer(mPointLL);
        spiegeling.Transformeer(mPointLR);
        spiegeling.Transformeer(mPointUL);
        spiegeling.Transformeer(mPointUR);
				
        Transformatie = (spiegeling.Inverteer()) * Transformatie;
      }
    }
		
    /// <summary>
    /// Packs x, y, z of each point, in the order LL, LR, UL, UR, into one array of 12 doubles. The
    /// array is set as the points property of the engine instance, with the count 12 passed
    /// alongside.
    /// </summary>
    private void UpdateRDFEngine()
    {
      Double[] pointList = new Double[12] 
      {
        mPointLL.x, mPointLL.y, mPointLL.z, 
        mPointLR.x, mPointLR.y, mPointLR.z, 
        mPointUL.x, mPointUL.y, mPointUL.z,
        mPointUR.x, mPointUR.y, mPointUR.z
      };
			
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetPointsProperty(mModelId), pointList, 12);
    }
  }
}
