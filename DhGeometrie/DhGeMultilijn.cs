using System;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
  /// <summary>Klasse die een geometrisch multilijn object bevat</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("0BA3F7D6-5E3F-45D4-8CB0-932B98E26981")]
  public class DhGeMultilijn : DhGePunten
  {
    /// <summary>Lijn stijl van het multilijn object</summary>
    private DhGeLijnStijl mLijnStijl;
    
    /// <summary>Constructor</summary>
    public DhGeMultilijn()
      : base()
    {
      mLijnStijl = new DhGeLijnStijl();
    }

    /// <summary>Constructor</summary>
    /// <param name="Object">
    /// Van dit object worden de gegevens gekopieerd
    /// </param>
    public DhGeMultilijn(DhGeMultilijn Object)
      : base(Object)
    {
      // The line style is shared with the source, not copied, so changing it on the copy also
      // changes it on the original.
      mLijnStijl = Object.mLijnStijl;
    }

    /// <summary>Constructor</summary>
    /// <param name="Stijl">Stijl van lijnen in dit object</param>
    public DhGeMultilijn(DhGeLijnStijl Stijl)
      : base()
    {
      mLijnStijl = Stijl;
    }

    public DhGeMultilijn(DhGeLijnStijl Stijl, DhGePunten Punten)
      : base(Punten)
    {
      mLijnStijl = Stijl;
    }

    public override string TypeNaam
    {
      get { return "Multilijn"; }
    }

    /// <summary>Gets/Sets the Stijl</summary>
    /// <returns>DhGeLijnStijl object</returns>
    public DhGeLijnStijl LijnStijl
    {
      get { return mLijnStijl; }
      set { mLijnStijl = value; }
    }

    /// <summary>
    /// Kopieert het object
    /// <br/>public virtual object Copy()
    /// </summary>
    /// <returns></returns>
    public override object Copy()
    {
      return new DhGeMultilijn(this);
    }

    /// <summary>
    /// Geeft de inhoud van het object naar 'Console'
    /// <br/>
    /// divirsie pas deze code voor tijdelijk debuggen soms aan
    /// </summary>
    public override void Dump()
    {
      // divirsie pas deze code voor tijdelijk debuggen soms aan

      Console.Write("Object: ");
      Console.WriteLine("DhGeMultilijn");
      Console.Write("Lijn stijl: ");
      mLijnStijl.Dump();
      Console.Write("Punten: ");
      base.Dump();
    }

    /// <summary>
    /// Haalt de randen van de multilijn die overlappen af met het polygoon
    /// </summary>
    /// <param name="Buitenkant">Kader</param>
    /// <param name="Gaten">Gaten</param>
    public void TrekRandenAf(DhGePolygoon Buitenkant,DhGePolygonen Gaten)
    {
      // The outer boundary is handled first and then each hole; each call can change the point
      // list used by the next one.
      TrekRandenAf(Buitenkant);
      for (int i = 0;i < Gaten.Count;i++)
      {
        TrekRandenAf(Gaten[i]);
      }
    }
    
    /// <summary>
    /// Haalt de randen van de multilijn die overlappen met het polygoon af
    /// </summary>
    /// <param name="Polygoon">Het af te trekken polygoon</param>
    private void TrekRandenAf(DhGePolygoon Polygoon)
    {
      // The multiline is read as separate segments made of point pairs (j, j+1), so Count is
      // assumed to be even.
      for (int i = 0;i < Polygoon.Count;i++)
      {
        DhGeLijnSegment LijnSegmentP = Polygoon[i] as DhGeLijnSegment;
        // Only straight line segments of the polygon are trimmed; other edge types are skipped.
        if (LijnSegmentP == null) continue;

        for (int j = 0;j < Count;j += 2)
        {
          DhGeLijnSegment LijnSegmentM = new DhGeLijnSegment(this[j],
                                                             this[j + 1]);
          // The boundary edge is trimmed only when both of its ends lie on this multiline segment.
          if (LijnSegmentM.PuntOp(LijnSegmentP.BeginPunt)
          &&  LijnSegmentM.PuntOp(LijnSegmentP.EindPunt))
          {
            // Draai het randsegment om zodat het juist georienteerd is
            if (this[j].Afstand2(LijnSegmentP.EindPunt)
                    < this[j].Afstand2(LijnSegmentP.BeginPunt))
            {
              // After reversal the edge runs in the same direction as the segment from this[j], so
              // BeginPunt is the end nearer to this[j].
              LijnSegmentP = new DhGeLijnSegment(LijnSegmentP.EindPunt,
                                                 LijnSegmentP.BeginPunt);
            }

            // Bewaar het eindpunt van de multilijn in M
            DhGePunt M = this[j + 1];

            int TotaalOverlap = 0;

            // Verander het eindpunt van de multilijn naar het beginpunt van
            // de randen
            if (!LijnSegmentP.BeginPunt.Equals(this[j]))
            {
              this[j + 1] = LijnSegmentP.BeginPunt;
              TotaalOverlap += 1;
            }

            // Verander het beginpunt van de multilijn naar het eindpunt van 
            // de randen, of splits het indien de multilijn aan beide kanten
            // hangt
            if (!LijnSegmentP.EindPunt.Equals(M))
            {
              if (TotaalOverlap == 0)
              {
                this[j] = LijnSegmentP.EindPunt;
              }
              else
              {
                // The edge lies strictly inside the segment, so the segment is split into [j, edge
                // start] and [edge end, M]. j is advanced by 2 so that the loop step then moves
                // past the new pair.
                Insert(j + 2,LijnSegmentP.EindPunt);
                Insert(j + 3,M);
                j += 2;
              }
              TotaalOverlap += 1;
            }

            if (TotaalOverlap == 0)
            {
              // The segment matches the edge exactly, so it is removed entirely. j is moved back
              // by 2 so that the loop step returns to the same index.
              RemoveRange(j,2);
              j -= 2;
            }
          }
        }
      }
    }
  };
}
