using System.Text;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
  // <summary>
  // Een 3D boog in DhGeometrie.
  // </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class DhGeArc3D : DhGeRDFEngineConcept
  {
    /// <summary>
    /// De straal van de cirkel waarop de boog ligt.
    /// </summary>
    private double mRadius;

    /// <summary>
    /// De grootte van de booglengte in radialen.
    /// Hoek = Straal * Booglengte.
    /// </summary>
    private double mSize;

    /// <summary>
    /// De positie waarop de boog start. In radialen.
    /// </summary>
    private double mStart;

    /// <summary>
    /// Standaardconstructor.
    /// </summary>
    public DhGeArc3D() { }

    /// <summary>
    /// Kopieerconstructor.
    /// </summary>
    /// <param name="Object">Het object dat gekopieerd zal worden.</param>
    public DhGeArc3D(DhGeArc3D Object) : base(Object)
    {
      // The fields are copied through the properties; the base constructor has already copied the
      // placement.
      Radius = Object.Radius;
      Size = Object.Size;
      Start = Object.Start;
    }

    /// <summary>
    ///Constructor die de het object helemaal initialiseert.
    /// </summary>
    public DhGeArc3D(double radius, double size, double start)
    {
      Radius = radius;
      Size = size;
      Start = start;
    }

    /// <summary>
    ///Constructor die de het object helemaal initialiseert.
    /// </summary>
    public DhGeArc3D(double radius, double size, double start, DhGeTransformatie transformatie) : this(radius, size, start)
    {
      Transformatie = transformatie;
    }

    /// <summary>
    ///Create a Arc3D from a boogsegment
    /// </summary>
    /// <param name="boogsegment"></param>
    public DhGeArc3D(DhGeBoogSegment boogsegment)
    {
      // BeginHoek may be negative; it is mapped to one turn ahead so the stored start lies in [0,
      // 2π).
      double tempStart = boogsegment.BeginHoek;

      //negatieve begingroote afvangen
      if (tempStart < 0 && System.Math.Abs(tempStart) > DhGeRichting.HoekTolerantie)
      {
        // For example, -π/2 becomes 3π/2.
        tempStart = (2 * (double)System.Math.PI) + tempStart;
      }

      // The radius is made positive so Size keeps the sign of the segment length. A zero radius
      // would make Size infinite or NaN.
      Radius = System.Math.Abs(boogsegment.Radius);
      // Size is an angle: a length of 3π on radius 2 gives 1.5π radians.
      Size = boogsegment.Lengte() / Radius;

      // A profile normal that points down (z below minus the tolerance) means the arc runs the
      // other way round. A half turn about Z followed by a mirror in the normal is placed on the
      // arc, so the stored start and size can stay positive.
      if (boogsegment.Normaal.z < -DhGeRichting.HoekTolerantie)
      {
        DhGeTransformatie Trans = new DhGeTransformatie();
        Trans.RoteerZ((double)System.Math.PI);
        Trans.Spiegel(boogsegment.Normaal);
        Transformatie = Trans;
      }

      // Start is assigned last, after the possible placement, and always uses the normalised
      // angle.
      Start = tempStart;
    }

    /// <summary>
    /// Straal van de cirkel waarop de boog ligt.
    /// </summary>
    public double Radius
    {
      get { return mRadius; }
      set { mRadius = value; }
    }

    /// <summary>
    /// Grootte van de booglengte in radialen.
    /// </summary>
    public double Size
    {
      get { return mSize; }
      set { mSize = value; }
    }

    /// <summary>
    /// De positie waarop de boog start, in radialen.
    /// </summary>
    public double Start
    {
      get { return mStart; }
      set { mStart = value; }
    }

    /// <summary>
    /// De type beschrijving van het object.
    /// </summary>
    public override string TypeNaam
    {
      get { return "RDF cirkelboog"; }
    }

    /// <summary>
    /// Vergelijk dit DhGeArc3D object met een ander DhGeObject.
    /// ==> Vergelijkt alle velden.
    /// </summary>
    public override bool GeometrieEquals(
      DhGeObject GeometrieObject,
      DhResultaten Verschillen)
    {
      // Only engine concepts can be compared; any other object counts as a type difference.
      if (!(GeometrieObject is DhGeRDFEngineConcept))
      {
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      }

      // The comparison uses GeometrieEqualsConcept of the other object, not the object itself.
      DhGeRDFEngineConcept OtherConcept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
      // DoVerschilGevondenFunctie records the difference and decides whether checking goes on;
      // when it returns false the comparison stops.
      if (!(OtherConcept is DhGeArc3D)
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
      {
        return false;
      }
      DhGeArc3D otherArc3D = OtherConcept as DhGeArc3D;
      if (otherArc3D == null)
      {
        return base.GeometrieEquals(GeometrieObject, Verschillen);
      }

      // Radius, size and start are all compared against the same angle tolerance, even though the
      // radius is a length.
      if (System.Math.Abs(mRadius - otherArc3D.mRadius) > DhGeRichting.HoekTolerantie
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Radius", this), Verschillen))
      {
        return false;
      }

      if (System.Math.Abs(mSize - otherArc3D.mSize) > DhGeRichting.HoekTolerantie
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Size", this), Verschillen))
      {
        return false;
      }

      if (System.Math.Abs(mStart - otherArc3D.mStart) > DhGeRichting.HoekTolerantie
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Start", this), Verschillen))
      {
        return false;
      }

      // Each field check above can stop early, so the base fields are only compared once all of
      // this object's own fields pass.
      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    /// <summary>
    /// Lees alle data van het object uit een binair bestand.
    /// De inverse hiervan is de Write-methode.
    /// </summary>
    public override void Read(System.IO.BinaryReader Bestand)
    {
      // Lees het versienummer
      const int versienummer = 1;
      // Only version 1 is accepted, so the branch below always runs once the check has passed.
      int versie = Bestand.ReadInt32();
      if (versie != versienummer)
      {
        throw new DhException("Versienummer bij lezen van DhGeArc3D onjuist");
      }

      // Welke versie is het?
      if (versie >= 1)
      {
        // The order here must match Write: radius, size, start, then the base data.
        Radius = Bestand.ReadDouble();
        Size = Bestand.ReadDouble();
        Start = Bestand.ReadDouble();
      }

      base.Read(Bestand);
    }

    /// <summary>
    /// Schrijf het object naar een bestand (binary file).
    /// De inverse hiervan is de Read-methode.
    /// </summary>
    public override void Write(System.IO.BinaryWriter Bestand)
    {
      // This must stay equal to the version that Read accepts, or files written here can no longer
      // be read.
      int versie = 1;
      Bestand.Write(versie);

      Bestand.Write(mRadius);
      Bestand.Write(mSize);
      Bestand.Write(mStart);

      base.Write(Bestand);
    }

    /// <summary>
    /// Schrijf alle relevante informatie naar het console scherm.
    /// </summary>
    public override void Dump()
    {
      System.Console.WriteLine("Object: DhGeArc3D");
      System.Console.WriteLine("Radius: " + mRadius.ToString());
      System.Console.WriteLine("Booglengte in radialen: " + mSize.ToString());
      System.Console.WriteLine("Starthoek in radialen: " + mStart.ToString());

      base.Dump();
    }

    /// <summary>
    /// Maak een kopie van dit 3D arc object.
    /// </summary>
    public override object Copy()
    {
      return new DhGeArc3D(this);
    }

    /// <summary>
    /// Informatie over het object voor de boomviewer.
    /// </summary>
    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder Info = new StringBuilder();
        Info.Append("Radius: ");
        Info.Append(mRadius);
        Info.Append("; Booglengte in radialen: ");
        Info.Append(mSize);
        Info.Append("; Starthoek in radialen: ");
        Info.Append(mStart);
        Info.AppendLine();
        Info.Append(base.BoomViewerInfo);

        return Info.ToString();
      }
    }

    /// <summary>
    /// Wordt gebruikt om het object op te leveren naar de RDFEngine.
    /// </summary>
    public override void Instantieer()
    {
      // Without extra radius, segmentation uses the real radius.
      Instantieer(0);
    }

    /// <summary>
    /// Wordt gebruikt om het object met ExtraRadius vergroot op te leveren naar de RDFEngine.
    /// </summary>
    public void Instantieer(double ExtraRadius)
    {
      // Each call asks the factory for a new engine instance for this model.
      mInstanceId = EngineInstanceFactory.GetArc3D(mModelId);
      // ExtraRadius only affects how finely the arc is split; the radius sent to the engine below
      // is always mRadius.
      int parts = DhGeBoogSegment.AantalLijnenBijSplitsen(mRadius + ExtraRadius, mSize, SegmentatieDelen, SegmentatiePrecisie);
      // The engine's segmentation count refers to a full circle, so the arc's part count is scaled
      // up. For example, 6 parts over π/2 gives round(6·2π/(π/2)) = 24.
      parts = (int)System.Math.Round(parts * 2 * System.Math.PI / mSize);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetSegmentationPartsProperty(mModelId), parts, 1);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetRadiusProperty(mModelId), mRadius, 1);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetSizeProperty(mModelId), mSize, 1);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetStartProperty(mModelId), mStart, 1);
      // The placement is sent after the shape properties, once the instance exists.
      UpdateTransformatieInRDFEngine();
    }
  }
}
