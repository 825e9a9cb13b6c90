/*
 * Keeps an axis-aligned box in 3D as two corner points, mMin and mMax, or as an empty box when
 * mMin is null. The box grows through the Verenig overloads, which the constructors and +
 * operators reuse, so it is built by starting empty or from one point and widening per axis. The
 * containment and overlap tests compare the two corners axis by axis. Each test comes in a plain
 * form, a form shrunk by DhGePunt.PuntTolerantie (Krap) and a form widened by it (Ruim).
 * Transformeer maps the eight corners and rebuilds a box around them; Write and Read store each
 * corner behind a presence flag after a version number.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  [Guid("C2E3BFB4-6E58-4DCB-837D-1B12AB2372A8")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhGeBoundingBox : DhGeObject, IDhGeBoundingBox
  {
    // Attributen ---------------------------------------------------------------------------------

    private DhGePunt mMin;    // linksonder-voor       // kan ook null zijn, als nog niet berekend
    private DhGePunt mMax;    // rechtsboven-achter    // kan ook null zijn, als nog niet berekend

    // Constructoren ------------------------------------------------------------------------------

    public DhGeBoundingBox()
      : base()
    {
      // A default box is empty; the first Verenig call sets both corners from its input.
      mMin = null;
      mMax = null;
    }

    public DhGeBoundingBox( DhGeBoundingBox Object )
      : base( Object )
    {
      // An empty source gives an empty result; otherwise each corner is taken through
      // DhGePunt.Copy().
      if ( Object.mMin == null )
      {
        mMin = null;
      }
      else
      {
        mMin = (DhGePunt)Object.mMin.Copy();
      }
      if ( Object.mMax == null )
      {
        mMax = null;
      }
      else
      {
        mMax = (DhGePunt)Object.mMax.Copy();
      }
    }

    public DhGeBoundingBox( DhGePunt Punt )
      : base()
    {
      // A single point gives a degenerate box with zero Lengte, Hoogte and Diepte.
      mMin = (DhGePunt)Punt.Copy();
      mMax = (DhGePunt)Punt.Copy();
    }

    public DhGeBoundingBox( DhGePunt Punt1, DhGePunt Punt2 )
      : base()
    {
      // Starts as the box of Punt1 alone and widens to Punt2 per axis: Punt1 (3,0,5) and Punt2
      // (1,4,2) give mMin (1,0,2) and mMax (3,4,5).
      mMin = (DhGePunt)Punt1.Copy();
      mMax = (DhGePunt)Punt1.Copy();
      Verenig( Punt2 );
    }

    public DhGeBoundingBox( DhGePunten Punten )
      : base()
    {
      // Starts empty, so an empty Punten leaves the box empty; otherwise the first point sets both
      // corners.
      mMin = null;
      mMax = null;
      Verenig( Punten );
    }

    public DhGeBoundingBox( double XMin, double XMax, double YMin, double YMax, double ZMin, double ZMax )
      : base()
    {
      // The six values are used as given, paired per axis into the two corners.
      mMin = new DhGePunt( XMin, YMin, ZMin );
      mMax = new DhGePunt( XMax, YMax, ZMax );
    }

    public DhGeBoundingBox( DhGePunt Basis, double Lengte, double Hoogte, double Diepte )
      : base()
    {
      mMin = new DhGePunt( Basis );
      // Basis is the min corner and the sizes are added to it: Basis (1,2,3) with sizes 4, 5 and 6
      // gives mMax (5,7,9).
      mMax = new DhGePunt( Basis.x + Lengte, Basis.y + Hoogte, Basis.z + Diepte );
    }

    // Properties ---------------------------------------------------------------------------------

    public override string TypeNaam
    {
      get
      {
        return (string)"Omhullende rechthoek";
      }
    }

    public bool Empty
    {
      get
      {
        // Emptiness is judged by mMin alone.
        if ( mMin == null )
        {
          return true;
        }
        else
        {
          return false;
        }
      }
    }

    public double Lengte
    {
      get
      {
        // An empty box reports 0 here, as it does for Hoogte and Diepte.
        if ( mMin == null )
        {
          return 0;
        }
        else
        {
          return mMax.x - mMin.x;
        }
      }

      set
      {
        if ( mMin == null )
        {
          // A size cannot be set on an empty box because there is no corner to measure from.
          throw new DhException( "Bounding box is ongedefiniëerd" );
        }
        else
        {
          // mMin stays fixed and mMax moves: mMin.x 2 with Lengte 5 gives mMax.x 7.
          mMax.x = mMin.x + value;
        }
      }
    }

    public double Hoogte
    {
      get
      {
        if ( mMin == null )
        {
          return 0;
        }
        else
        {
          return mMax.y - mMin.y;
        }
      }

      set
      {
        if ( mMin == null )
        {
          throw new DhException( "Bounding box is ongedefiniëerd" );
        }
        else
        {
          mMax.y = mMin.y + value;
        }
      }
    }

    public double Diepte
    {
      get
      {
        if ( mMin == null )
        {
          return 0;
        }
        else
        {
          return mMax.z - mMin.z;
        }
      }

      set
      {
        if ( mMin == null )
        {
          throw new DhException( "Bounding box is ongedefiniëerd" );
        }
        else
        {
          mMax.z = mMin.z + value;
        }
      }
    }

    public double XMin
    {
      get
      {
        // An empty box reports 0 for every coordinate, so XMin to ZMax alone cannot tell it from a
        // box at the origin; check Empty first.
        if ( mMin == null )
        {
          return 0;
        }
        else
        {
          return mMin.x;
        }
      }
    }

    public double XMax
    {
      get
      {
        if ( mMax == null )
        {
          return 0;
        }
        else
        {
          return mMax.x;
        }
      }
    }

    public double YMin
    {
      get
      {
        if ( mMin == null )
        {
          return 0;
        }
        else
        {
          return mMin.y;
        }
      }
    }

    public double YMax
    {
      get
      {
        if ( mMax == null )
        {
          return 0;
        }
        else
        {
          return mMax.y;
        }
      }
    }

    public double ZMin
    {
      get
      {
        if ( mMin == null )
        {
          return 0;
        }
        else
        {
          return mMin.z;
        }
      }
    }

    public double ZMax
    {
      get
      {
        if ( mMax == null )
        {
          return 0;
        }
        else
        {
          return mMax.z;
        }
      }
    }

    public DhGePunt LinksOnderVoor
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          // Each corner property returns a new point, so changing that point does not move the
          // box. Links/Rechts picks min or max x, Onder/Boven picks y, and Voor/Achter picks z.
          return new DhGePunt( mMin.x, mMin.y, mMin.z );
        }
      }
    }

    public DhGePunt RechtsOnderVoor
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          return new DhGePunt( mMax.x, mMin.y, mMin.z );
        }
      }
    }

    public DhGePunt LinksBovenVoor
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          return new DhGePunt( mMin.x, mMax.y, mMin.z );
        }
      }
    }

    public DhGePunt RechtsBovenVoor
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          return new DhGePunt( mMax.x, mMax.y, mMin.z );
        }
      }
    }

    public DhGePunt LinksOnderAchter
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          return new DhGePunt( mMin.x, mMin.y, mMax.z );
        }
      }
    }

    public DhGePunt RechtsOnderAchter
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          return new DhGePunt( mMax.x, mMin.y, mMax.z );
        }
      }
    }

    public DhGePunt LinksBovenAchter
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          return new DhGePunt( mMin.x, mMax.y, mMax.z );
        }
      }
    }

    public DhGePunt RechtsBovenAchter
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          return new DhGePunt( mMax.x, mMax.y, mMax.z );
        }
      }
    }

    public DhGePunt Midden
    {
      get
      {
        if ( mMin == null )
        {
          return null;
        }
        else
        {
          // The centre is the average of the two corners: mMin (0,0,0) and mMax (4,2,6) give
          // (2,1,3).
          return new DhGePunt( 0.5 * mMin + 0.5 * mMax );
        }
      }
    }

    public string DebugInfo
    {
      get
      {
        // Reads through the XMin to ZMax properties, so an empty box prints all zeros.
        return string.Format( "x: ({0:F2} tot {1:F2})  y: ({2:F2} tot {3:F2})  z: ({4:F2} tot {5:F2})", XMin, XMax, YMin, YMax, ZMin, this.ZMax );
      }
    }

    // Methoden (object) --------------------------------------------------------------------------

    public override bool Equals( object B )
    {
      // An argument of another type, or null, gives false. The mMax test is reached only when both
      // boxes are non-empty.
      DhGeBoundingBox lSB = B as DhGeBoundingBox;
      if ( lSB == null )
        return false;

      if ( mMin == null )
      {
        // Two empty boxes are equal; an empty and a non-empty box are not.
        return lSB.mMin == null;
      }
      else
      {
        if ( lSB.mMin == null )
          return false;
        if ( !mMin.Equals( lSB.mMin ) )
          return false;
      }

      if ( !mMax.Equals( lSB.mMax ) )
        return false;
      return true;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override bool GeometrieEquals( DhGeObject GeometrieObject, DhResultaten Verschillen )
    {
      // A wrong type is reported as an "Objecttype" difference, and DoVerschilGevondenFunctie
      // decides what is returned.
      if ( !( GeometrieObject is DhGeBoundingBox ) )
      {
        return DoVerschilGevondenFunctie( new DhResultaat( "Objecttype",this ), Verschillen );
      }

      DhGeBoundingBox lSB = GeometrieObject as DhGeBoundingBox;

      if ( mMin == null || lSB.mMin == null )
      {
        // When either minimum is null, a difference is recorded unless both are null. The method
        // returns false only when DoVerschilGevondenFunctie returns false, so it can go on to the
        // maximum and gather more entries in Verschillen.
        if ( mMin != lSB.mMin && !DoVerschilGevondenFunctie( new DhResultaat( "Minimum", this ), Verschillen ) )
        {
          return false;
        }
      }
      else
      {
        // When both minima are set, DhGePunt.GeometrieEquals compares them and may add its own
        // entries to Verschillen before the "Minimum" entry.
        if ( !mMin.GeometrieEquals( lSB.mMin, Verschillen ) && !DoVerschilGevondenFunctie( new DhResultaat( "Minimum", this ), Verschillen ) )
        {
          return false;
        }
      }

      if ( mMax == null || lSB.mMax == null )
      {
        if ( mMax != lSB.mMax && !DoVerschilGevondenFunctie( new DhResultaat( "Maximum", this ), Verschillen ) )
        {
          return false;
        }
      }
      else
      {
        if ( !mMax.GeometrieEquals( lSB.mMax, Verschillen ) && !DoVerschilGevondenFunctie( new DhResultaat( "Maximum", this ), Verschillen ) )
        {
          return false;
        }
      }
      // Reached when no difference was found, or when DoVerschilGevondenFunctie accepted every
      // difference.
      return true;
    }

    public override object Copy()
    {
      return new DhGeBoundingBox( this );
    }

    public override void Write( BinaryWriter Bestand )
    {
      // The layout is an Int32 version, then for mMin and then mMax a Boolean presence flag,
      // followed by the point only when the flag is true; Read must follow the same order.
      int Versie = 1;
      Bestand.Write( Versie );

      bool lWel = mMin != null;
      Bestand.Write( lWel );
      if ( lWel )
      {
        mMin.Write( Bestand );
      }

      lWel = mMax != null;
      Bestand.Write( lWel );
      if ( lWel )
      {
        mMax.Write( Bestand );
      }
    }

    public override void Read( BinaryReader Bestand )
    {
      int Versie = Bestand.ReadInt32();
      // Only version 1 is accepted; any other number throws before anything else is read.
      if ( Versie < 1 || Versie > 1 )
      {
        throw new DhException( "Versienummer bij lezen van DhGeBoundingBox onjuist" );
      }

      if ( Versie >= 1 )
      {
        bool lWel = Bestand.ReadBoolean();
        if ( lWel )
        {
          // An existing corner point is overwritten in place; a new one is created only when the
          // field is null.
          if ( mMin == null )
          {
            mMin = new DhGePunt();
          }
          mMin.Read( Bestand );
        }
        else
        {
          // A false flag clears the corner, so reading an empty box into a filled one empties it.
          mMin = null;
        }

        lWel = Bestand.ReadBoolean();
        if ( lWel )
        {
          if ( mMax == null )
          {
            mMax = new DhGePunt();
          }
          mMax.Read( Bestand );
        }
        else
        {
          mMax = null;
        }
      }
    }

    public override void Dump()
    {
      System.Console.Write( "Object: " );
      System.Console.WriteLine( "DhGeBoundingBox" );
      // Prints "Leeg" for an empty box, otherwise both corners, then the base object's dump.
      if ( mMin == null )
      {
        System.Console.WriteLine( "Leeg" );
      }
      else
      {
        System.Console.Write( "Minima: " );
        mMin.Dump();
        System.Console.Write( "Maxima: " );
        mMax.Dump();
      }
      base.Dump();
    }

    // Operators ----------------------------------------------------------------------------------

    public static DhGeBoundingBox operator +( DhGeBoundingBox Box1, DhGeBoundingBox Box2 )
    { // Unie van twee Bounding boxes
      // The union works on a copy of Box1, so neither operand is changed; an empty Box2 leaves the
      // copy as it is.
      DhGeBoundingBox X = new DhGeBoundingBox( Box1 );
      X.Verenig( Box2 );
      return X;
    }

    public static DhGeBoundingBox operator +( DhGeBoundingBox Box, DhGePunt Punt )
    { // Unie van een punt met omkader
      DhGeBoundingBox X = new DhGeBoundingBox( Box );
      X.Verenig( Punt );
      return X;
    }

    public static DhGeBoundingBox operator +( DhGePunt Punt, DhGeBoundingBox Box )
    { // Unie van een punt met omkader
      // The point-first form delegates to the box-first form and gives the same result.
      return Box + Punt;
    }

    public static DhGeBoundingBox operator +( DhGeBoundingBox Box, DhGePunten Punten )
    { // Unie van punten met omkader
      DhGeBoundingBox X = new DhGeBoundingBox( Box );
      X.Verenig( Punten );
      return X;
    }

    public static DhGeBoundingBox operator +( DhGePunten Punten, DhGeBoundingBox Box )
    { // Unie van punten met omkader
      return Box + Punten;
    }

    public static DhGeBoundingBox operator *( DhGeBoundingBox Box1, DhGeBoundingBox Box2 )
    { // Snijdt van twee Bounding boxes
      // The intersection of an empty box with any box is a new empty box.
      if ( Box1.mMin == null || Box2.mMin == null )
      {
        return new DhGeBoundingBox();
      }
      // Boxes with a gap also give an empty box; boxes that only touch pass Overlapt and give a
      // box of zero size on that axis.
      if ( !Box1.Overlapt( Box2 ) )
      { // Heeft een lege ruimte
        return new DhGeBoundingBox();
      }
      DhGeBoundingBox X = new DhGeBoundingBox( Box1 );
      // Per axis the result keeps the larger minimum and the smaller maximum: x ranges 0..4 and
      // 2..6 give 2..4.
      for ( int i = 0; i < 3; ++i )
      {
        if ( X.mMin[i] < Box2.mMin[i] )
        {
          X.mMin[i] = Box2.mMin[i];
        }
        if ( Box2.mMax[i] < X.mMax[i] )
        {
          X.mMax[i] = Box2.mMax[i];
        }
      }
      return X;
    }

    // IDhGeBoomViewer ----------------------------------------------------------------------------

    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder lInfo = new StringBuilder();
        if ( Empty )
        {
          lInfo.AppendLine( "Leeg" );
        }
        else
        {
          lInfo.AppendLine( string.Format( "X: {0:F2} tot {1:F2} => Lengte: {2:F2}", XMin, XMax, Lengte ) );
          lInfo.AppendLine( string.Format( "Y: {0:F2} tot {1:F2} => Hoogte: {2:F2}", YMin, YMax, Hoogte ) );
          lInfo.AppendLine( string.Format( "Z: {0:F2} tot {1:F2} => Diepte: {2:F2}", ZMin, ZMax, Diepte ) );
        }
        return lInfo.ToString();
      }
    }

    // Methoden -----------------------------------------------------------------------------------

    public void Verenig( DhGeBoundingBox Box )
    {
      // An empty argument leaves this box unchanged.
      if ( Box.mMin == null )
      {
        return;
      }
      // An empty box takes over the argument's corners through Copy().
      if ( mMin == null )
      {
        mMin = (DhGePunt)Box.mMin.Copy();
        mMax = (DhGePunt)Box.mMax.Copy();
        return;
      }
      // Otherwise each axis widens on its own: this x 0..4 with Box x -1..3 gives -1..4.
      for ( int i = 0; i < 3; ++i )
      {
        if ( mMin[i] > Box.mMin[i] )
        {
          mMin[i] = Box.mMin[i];
        }
        if ( mMax[i] < Box.mMax[i] )
        {
          mMax[i] = Box.mMax[i];
        }
      }
    }

    public void Verenig( DhGePunt Punt )
    {
      if ( mMin == null )
      {
        mMin = (DhGePunt)Punt.Copy();
        mMax = (DhGePunt)Punt.Copy();
        return;
      }
      // Each coordinate of Punt lowers mMin or raises mMax on its own axis; a point already inside
      // changes nothing.
      for ( int i = 0; i < 3; ++i )
      {
        if ( mMin[i] > Punt[i] )
        {
          mMin[i] = Punt[i];
        }
        if ( mMax[i] < Punt[i] )
        {
          mMax[i] = Punt[i];
        }
      }
    }

    public void Verenig( DhGePunten Punten )
    {
      // Points are added one by one, so on an empty box the first point sets both corners and the
      // rest widen them.
      for ( int i = 0; i < Punten.Count; ++i )
      {
        Verenig( Punten[i] );
      }
    }

    public bool PuntIn( DhGePunt Punt )
    {
      // An empty box contains no point.
      if ( mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // Bounds are inclusive, so a point on a face counts as inside.
        if ( mMin[i] > Punt[i] || Punt[i] > mMax[i] )
        {
          return false;
        }
      }
      return true;
    }

    public bool PuntInKrap( DhGePunt Punt )
    {
      if ( mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // The box is first shrunk by PuntTolerantie on every side, so the point must lie at least
        // that far inside: with x range 0..10 and tolerance t, x must be within t..10-t.
        if ( mMin[i] + DhGePunt.PuntTolerantie > Punt[i] || Punt[i] > mMax[i] - DhGePunt.PuntTolerantie )
        {
          return false;
        }
      }
      return true;
    }

    public bool PuntInRuim( DhGePunt Punt )
    {
      if ( mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // The box is widened by PuntTolerantie on every side, so points up to that far outside
        // still count: x range 0..10 accepts -t..10+t.
        if ( mMin[i] - DhGePunt.PuntTolerantie > Punt[i] || Punt[i] > mMax[i] + DhGePunt.PuntTolerantie )
        {
          return false;
        }
      }
      return true;
    }

    public bool BoxIn( DhGeBoundingBox Box )
    {
      // If either box is empty the result is false, so an empty box is inside no box.
      if ( mMin == null || Box.mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // Box is inside when every one of its axis ranges lies within this box's range; faces may
        // coincide.
        if ( mMin[i] > Box.mMin[i] || Box.mMax[i] > mMax[i] )
        {
          return false;
        }
      }
      return true;
    }

    public bool BoxInKrap( DhGeBoundingBox Box )
    {
      if ( mMin == null || Box.mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // Box must stay at least PuntTolerantie away from every face of this box.
        if ( mMin[i] + DhGePunt.PuntTolerantie > Box.mMin[i] || Box.mMax[i] > mMax[i] - DhGePunt.PuntTolerantie)
        {
          return false;
        }
      }
      return true;
    }

    public bool BoxInRuim( DhGeBoundingBox Box )
    {
      if ( mMin == null || Box.mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // Box may stick out up to PuntTolerantie past each face of this box.
        if ( mMin[i] - DhGePunt.PuntTolerantie > Box.mMin[i] || Box.mMax[i] > mMax[i] + DhGePunt.PuntTolerantie )
        {
          return false;
        }
      }
      return true;
    }

    public bool Overlapt( DhGeBoundingBox Box )
    {
      if ( mMin == null || Box.mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // The boxes are apart as soon as one axis has a gap; shared faces or edges still count as
        // overlap.
        if ( mMin[i] > Box.mMax[i] )
        {
          return false;
        }
        if ( Box.mMin[i] > mMax[i] )
        {
          return false;
        }
      }
      return true;
    }

    public bool OverlaptRuim( DhGeBoundingBox Box )
    {
      if ( mMin == null || Box.mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // Ranges may be up to PuntTolerantie apart and still count as overlapping: x 0..4 and
        // 4+t/2..6 overlap here but not in Overlapt.
        if ( mMin[i] > Box.mMax[i] + DhGePunt.PuntTolerantie )
        {
          return false;
        }
        if ( Box.mMin[i] > mMax[i] + DhGePunt.PuntTolerantie )
        {
          return false;
        }
      }
      return true;
    }

    public bool OverlaptKrap( DhGeBoundingBox Box )
    {
      if ( mMin == null || Box.mMin == null )
      {
        return false;
      }
      for ( int i = 0; i < 3; ++i )
      {
        // Ranges must share more than PuntTolerantie on every axis, so boxes that only touch do
        // not overlap here.
        if ( mMin[i] > Box.mMax[i] - DhGePunt.PuntTolerantie )
        {
          return false;
        }
        if ( Box.mMin[i] > mMax[i] - DhGePunt.PuntTolerantie )
        {
          return false;
        }
      }
      return true;
    }

    public DhGeBoundingBox Transformeer( DhGeTransformatie Trans )
    {
      if ( mMin == null )
      {
        return new DhGeBoundingBox();
      }
      // All eight corners are transformed and the new box is built around them, because after a
      // rotation any corner can become the extreme on an axis. The result stays axis-aligned and
      // can be larger than the transformed box itself.
      DhGeBoundingBox X = new DhGeBoundingBox();
      X.Verenig( Trans * LinksOnderVoor );
      X.Verenig( Trans * RechtsOnderVoor );
      X.Verenig( Trans * LinksBovenVoor );
      X.Verenig( Trans * RechtsBovenVoor );
      X.Verenig( Trans * LinksOnderAchter );
      X.Verenig( Trans * RechtsOnderAchter );
      X.Verenig( Trans * LinksBovenAchter );
      X.Verenig( Trans * RechtsBovenAchter );
      return X;
    }

    public DhGeOppervlakken GeefOppervlakken()
    {
      // Builds a 3D element from the LinksOnderVoor corner and the three axis directions scaled by
      // Lengte, Hoogte and Diepte, and returns the surfaces of its outside.
      DhGe3DElement e = new DhGe3DElement( this.LinksOnderVoor, this.Lengte * DhGeRichting.XAs(), this.Hoogte * DhGeRichting.YAs(), this.Diepte * DhGeRichting.ZAs() );
      return e.Buitenkant.Oppervlakken;
    }
  }
}
