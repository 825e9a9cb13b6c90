/*
 * Models a cube by a single edge length and creates the matching RDF engine cube. The length is
 * carried through construction, copying, Read/Write, Dump and the tree-view text before the base
 * class handles its part. Parametriseer passes (Length,0,0) to the parameter engine and uses the
 * returned x as the length of a copy.
 */
using System;
using LorsaLin;
using RDFEngine;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
  [ComVisible(false)]
  public class DhGeCube : DhGeRDFEngineConcept
  {
    private		double		mLength;
    
    public DhGeCube()
    {
    }
		
    public DhGeCube(double length)
    {
      Length = length;
    }
		
    public DhGeCube(DhGeCube Object) : base(Object)
    {
      Length = Object.Length;
    }

    /// <summary>
    /// Chains to the length constructor and then sets the base-class Transformatie.
    /// </summary>
    public DhGeCube(double length, DhGeTransformatie transformatie) : this(length)
    {
      Transformatie = transformatie;
    }

    #region Properties
    public double Length
    {
      get { return mLength; }
      set { mLength = value; }
    }
		
    public override string TypeNaam
    {
      get
      {
        return "Kubus";
      }
    }

    #endregion

    /// <summary>
    /// Length differences beyond HoekTolerantie are reported. If the concept type differs and the
    /// callback allows it, cube is null and only the base comparison runs.
    /// </summary>
    public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
    {
      // Objecttype gelijk?
      if (!(GeometrieObject is DhGeRDFEngineConcept))
      {
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      }
      DhGeRDFEngineConcept beginObject = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

      if (!(beginObject is DhGeCube) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
      {
        return false;
      }
      DhGeCube  cube = beginObject as DhGeCube;

      //Lengte gelijk?
      if (cube != null && System.Math.Abs(mLength - cube.mLength) > DhGeRichting.HoekTolerantie && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Length", this), Verschillen))
      {
        return false;
      }

      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }
  	
  	#region File I/O
    /// <summary>
    /// For a version below 1 the length is skipped and only the base data is read.
    /// </summary>
    public override void Read(System.IO.BinaryReader Bestand)
    {
      int	version = Bestand.ReadInt32();
		
      if (version >= 1)
      {
        Length = Bestand.ReadDouble();
      }
      base.Read(Bestand);
    }

    public override void Write(System.IO.BinaryWriter Bestand)
    {
      int	version = 1;
		
      Bestand.Write(version);
      Bestand.Write(mLength);
      base.Write(Bestand);
    }
  	#endregion
  	
  	#region Logging
    public override void Dump()
    {
      System.Console.WriteLine("Object: DhGeCube");
      System.Console.WriteLine("Lengte: " + mLength.ToString());
      base.Dump();
    }
  	#endregion
  	
    public override object Copy()
    {
      return new DhGeCube(this);
    }

    public override string BoomViewerInfo
    {
      get
      {
        System.Text.StringBuilder t1 = new System.Text.StringBuilder();
        t1.Append("Lengte: ");
        t1.Append(mLength);
        t1.AppendLine();
        t1.Append(base.BoomViewerInfo);
        return t1.ToString();
      }
    }	  

    /// <summary>
    /// No transformation is applied here: the point is given to Motor.RekPunt in the cube's own
    /// coordinates. Example: length 300 gives (300,0,0); a result of (350,0,0) makes the copy's
    /// length 350. This cube itself is not changed.
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
    {
      DhGeCube nieuweKubus = this.Copy() as DhGeCube;
      DhGePunt nieuwPunt, punt;
		
      punt = new DhGePunt(nieuweKubus.Length, 0.0, 0.0);
      nieuwPunt = Motor.RekPunt(punt);
      nieuweKubus.Length = nieuwPunt.x;

      return nieuweKubus;
      
    }

    /// <summary>
    /// Same steps as the DhGeParameterMotor overload, with this engine type supplying RekPunt.
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
    {
      DhGeCube nieuweKubus = this.Copy() as DhGeCube;
      DhGePunt nieuwPunt, punt;
		
      punt = new DhGePunt(nieuweKubus.Length, 0.0, 0.0);
      nieuwPunt = Motor.RekPunt(punt);
      nieuweKubus.Length = nieuwPunt.x;

      return nieuweKubus;
      
    }

    /// <summary>
    /// Creates the cube in the current model and sets its length before the transformation is sent.
    /// </summary>
    public override void Instantieer()
    {
      mInstanceId = EngineInstanceFactory.GetCube(mModelId);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetLengthProperty(mModelId), mLength, 1);
      UpdateTransformatieInRDFEngine();
    }
  }
}
