/*
 * Models a cone by radius, height and a segment count, and creates the matching RDF engine cone.
 * Construction, copying, Read/Write, Dump and BoomViewerInfo carry these three values and then
 * defer to the base class. Parametriseer treats the radius and height as points on the local x and
 * z axes. It sends them through Transformatie to the parameter engine and back, then stores the
 * results in a copy. GeometrieEquals compares radius and height within HoekTolerantie but leaves
 * the segment count out.
 */
using System;
using LorsaLin;
using RDFEngine;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
  [ComVisible(false)]
  public class DhGeCone : DhGeRDFEngineConcept
  {
    private		double	mRadius;
    private		double	mHeight;
    private		int			mSegmentationParts;
  	
    public DhGeCone()
    {
    }
		
    /// <summary>
    /// Values are stored as given, with no range check on radius, height or segment count.
    /// </summary>
    public DhGeCone(double radius, double height, int segmentationParts)
    {
      Radius = radius;
      Height = height;
      SegmentationParts = segmentationParts;
    }
		
    /// <summary>
    /// Passes Object to the base constructor and then copies the three values through the property
    /// setters.
    /// </summary>
    public DhGeCone(DhGeCone Object) : base(Object)
    {
      Radius = Object.Radius;
      Height = Object.Height;
      SegmentationParts = Object.SegmentationParts;
    }

    public DhGeCone(double radius, double height, int segmentationParts, DhGeTransformatie transformatie) : this(radius, height, segmentationParts)
    {
      Transformatie = transformatie;
    }

    #region Properties
    public double Radius
    {
      get { return mRadius; }
      set { mRadius = value; }
    }

    public double Height
    {
      get { return mHeight; }
      set { mHeight = value; }
    }

    public int SegmentationParts
    {
      get { return mSegmentationParts; }
      set { mSegmentationParts = value; }
    }

    public override string TypeNaam
    {
      get
      {
        return "Kegel";
      }
    }

    #endregion

    /// <summary>
    /// Follows the same pattern as the other concepts: a false return from
    /// DoVerschilGevondenFunctie ends with false, otherwise checking goes on. If the concept type
    /// differs and the callback allows it, cone is null and only the base state is compared.
    /// SegmentationParts is not compared.
    /// </summary>
    public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
    {
      // Objecttype gelijk?
      if (!(GeometrieObject is DhGeRDFEngineConcept))
      {
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      }
      DhGeRDFEngineConcept beginObject = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

      if (!(beginObject is DhGeCone) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
      {
        return false;
      }
      DhGeCone  cone = beginObject as DhGeCone;
      if (cone == null)
      {
        return base.GeometrieEquals(GeometrieObject, Verschillen);
      }

      // Straal gelijk?
      if (System.Math.Abs(mRadius - cone.mRadius) > DhGeRichting.HoekTolerantie && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Radius", this), Verschillen))
      {
        return false;
      }

      // Hoogte gelijk?
      if (System.Math.Abs(mHeight - cone.mHeight) > DhGeRichting.HoekTolerantie && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Height", this), Verschillen))
      {
        return false;
      }

      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

  	#region File I/O
    /// <summary>
    /// Radius, height and segment count are read only for version 1 or higher. For lower versions
    /// the fields keep their values and reading goes straight to the base data. The order matches
    /// Write.
    /// </summary>
    public override void Read(System.IO.BinaryReader Bestand)
    {
      int	version = Bestand.ReadInt32();

      if (version >= 1)
      {
        Radius = Bestand.ReadDouble();
        Height = Bestand.ReadDouble();
        SegmentationParts = Bestand.ReadInt32();
      }
      base.Read(Bestand);
    }

    public override void Write(System.IO.BinaryWriter Bestand)
    {
      int	version = 1;

      Bestand.Write(version);
      Bestand.Write(mRadius);
      Bestand.Write(mHeight);
      Bestand.Write(mSegmentationParts);
      base.Write(Bestand);
    }
  	#endregion

  	#region Logging
    public override void Dump()
    {
      System.Console.WriteLine("Object: DhGeCone");
      System.Console.WriteLine("Straal: " + mRadius.ToString());
      System.Console.WriteLine("Hoogte: " + mHeight.ToString());
      System.Console.WriteLine("Aantal segementen: " + mSegmentationParts.ToString());
      base.Dump();
    }
  	#endregion

    public override object Copy()
    {
      return new DhGeCone(this);
    }

    /// <summary>
    /// Tree-view text with radius and height on one line, the segment count on the next, then the
    /// base text.
    /// </summary>
    public override string BoomViewerInfo
    {
      get
      {
        System.Text.StringBuilder t1 = new System.Text.StringBuilder();
        t1.Append("Radius: ");
        t1.Append(mRadius);
        t1.Append("; Hoogte: ");
        t1.Append(mHeight);
        t1.AppendLine();
        t1.Append("Splits in segmenten: ");
        t1.Append(mSegmentationParts);
        t1.AppendLine();
        t1.Append(base.BoomViewerInfo);
        return t1.ToString();
      }
    }

    /// <summary>
    /// The radius becomes point (Radius,0,0) and the height becomes (0,0,Height). Each point is
    /// moved by Transformatie, evaluated by Motor.RekPunt and moved back by the inverse; only the x
    /// of the radius point and the z of the height point are kept. Example: with Transformatie a
    /// translation of (10,0,0) and radius 5, the point (5,0,0) becomes (15,0,0). If RekPunt gives
    /// (20,0,0), the inverse maps it to (10,0,0), so the new radius is 10.
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
    {
      DhGeCone nieuweKegel = this.Copy() as DhGeCone;

      DhGePunt straalPunt = new DhGePunt(nieuweKegel.Radius, 0.0, 0.0);
      Transformatie.Transformeer(straalPunt);
      DhGePunt nieuwStraalPunt = Motor.RekPunt(straalPunt);
      Transformatie.Inverteer().Transformeer(nieuwStraalPunt);

      DhGePunt hoogtePunt = new DhGePunt(0.0, 0.0, nieuweKegel.Height);
      Transformatie.Transformeer(hoogtePunt);
      DhGePunt nieuwHoogtePunt = Motor.RekPunt(hoogtePunt);
      Transformatie.Inverteer().Transformeer(nieuwHoogtePunt);

      nieuweKegel.Radius = nieuwStraalPunt.x;
      nieuweKegel.Height = nieuwHoogtePunt.z;

      return nieuweKegel;
    }

    /// <summary>
    /// Same steps as the DhGeParameterMotor overload, with this engine type supplying RekPunt.
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
    {
      DhGeCone nieuweKegel = this.Copy() as DhGeCone;

      DhGePunt straalPunt = new DhGePunt(nieuweKegel.Radius, 0.0, 0.0);
      Transformatie.Transformeer(straalPunt);
      DhGePunt nieuwStraalPunt = Motor.RekPunt(straalPunt);
      Transformatie.Inverteer().Transformeer(nieuwStraalPunt);

      DhGePunt hoogtePunt = new DhGePunt(0.0, 0.0, nieuweKegel.Height);
      Transformatie.Transformeer(hoogtePunt);
      DhGePunt nieuwHoogtePunt = Motor.RekPunt(hoogtePunt);
      Transformatie.Inverteer().Transformeer(nieuwHoogtePunt);

      nieuweKegel.Radius = nieuwStraalPunt.x;
      nieuweKegel.Height = nieuwHoogtePunt.z;

      return nieuweKegel;
    }

    /// <summary>
    /// Uses mModelId to create the cone. Radius, height and segment count are set on their engine
    /// properties before the transformation is sent.
    /// </summary>
    public override void Instantieer()
    {
      mInstanceId = EngineInstanceFactory.GetCone(mModelId);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetRadiusProperty(mModelId), mRadius, 1);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetHeightProperty(mModelId), mHeight, 1);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetSegmentationPartsProperty(mModelId), mSegmentationParts, 1);
      UpdateTransformatieInRDFEngine();
    }
  }
}
