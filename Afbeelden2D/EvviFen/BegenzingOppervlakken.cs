/*
 * Turns rectangles, polygons or flat surfaces into a checked set of horizontal boundary polygons
 * and writes them, with a snap basis, as a JSON text. Each constructor gathers outer edges and
 * optional holes and passes them to Maak, which narrows the shared point and angle tolerances
 * while Compileer runs and restores them afterwards. Compileer copies and checks each polygon
 * through CompileerPolygoon and stores the outer edges first and the holes after them, keeping the
 * index of the first hole. Serialiseer needs that compiled list and caches its text until
 * SnapBasis changes.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Globalization;
using System.Text;


namespace EvviFen
{
  public class BegenzingOppervlakken
  {

    #region Public

    #region Maak

    /// <summary>
    /// Corners are added at z 0 as left-bottom, right-bottom, right-top, left-top, so
    /// RectangleF(0,0,100,50) gives (0,50),(100,50),(100,0),(0,0); CompileerPolygoon later reverses
    /// the order if Tekenrichting is negative.
    /// </summary>
    public BegenzingOppervlakken(RectangleF Rechthoek)
    {
      if (Rechthoek.IsEmpty)
        throw new ArgumentException("Rechthoek is leeg.");

      DhGePunten punten = new DhGePunten();
      punten.Add(new DhGePunt(Rechthoek.Left, Rechthoek.Bottom, 0));
      punten.Add(new DhGePunt(Rechthoek.Right, Rechthoek.Bottom, 0));
      punten.Add(new DhGePunt(Rechthoek.Right, Rechthoek.Top, 0));
      punten.Add(new DhGePunt(Rechthoek.Left, Rechthoek.Top, 0));
      DhGePolygoon polygoon = new DhGePolygoon(punten);
      polygoon.Sluit();

      DhGePolygonen polygonen = new DhGePolygonen();
      polygonen.Add(polygoon);

      Maak(polygonen, null);
    }
    public BegenzingOppervlakken(DhGePolygoon Polygoon)
    {
      if (Polygoon == null)
        throw new ArgumentNullException("Geen polygoon aangeleverd.");

      DhGePolygonen p = new DhGePolygonen();
      p.Add(Polygoon);
      Maak(p, null);
    }
    public BegenzingOppervlakken(DhGePolygonen Polygonen)
    {
      if (Polygonen == null || Polygonen.Count == 0)
        throw new ArgumentNullException("Geen polygonen aangeleverd.");

      Maak(Polygonen, null);
    }
    public BegenzingOppervlakken(DhGePolygoon Buitenrand, DhGePolygonen Gaten)
    {
      if (Buitenrand == null)
        throw new ArgumentNullException("Geen polygoon aangeleverd.");

      DhGePolygonen p = new DhGePolygonen();
      p.Add(Buitenrand);
      Maak(p, Gaten);
    }
    public BegenzingOppervlakken(DhGeOppervlak Oppervlak)
    {
      if (Oppervlak == null)
        throw new ArgumentNullException("Geen oppervlak aangeleverd.");

      // Only a flat basis plane can map the outer edge and the holes to global coordinates, so any
      // other kind of basis plane is rejected before anything is compiled.
      if(!(Oppervlak.BasisVlak is DhGeBasisVlakPlat basis))
        throw new ArgumentException("Geen plat oppervlak aangeleverd.");

      DhGePolygoon buitenrand = basis.TransformeerNaarGlobaal(Oppervlak.Buitenkant);
      DhGePolygonen gaten = null;
      if(Oppervlak.Gaten != null && Oppervlak.Gaten.Count > 0)
      {
        gaten = basis.TransformeerNaarGlobaal(Oppervlak.Gaten);
      }

      DhGePolygonen polygonen = new DhGePolygonen();
      polygonen.Add(buitenrand);
      Maak(polygonen, gaten);

      // Set after Maak, so a compile failure leaves no basis; the origin of the surface's plane is
      // rounded by the SnapBasis setter, while the other constructors keep the default basis.
      SnapBasis = basis;
    }
    /// <summary>
    /// Outer edges of all surfaces go into one list and all holes into another, so the result does
    /// not record which hole belongs to which outer edge.
    /// </summary>
    public BegenzingOppervlakken(DhGeOppervlakken Oppervlakken)
    {
      if (Oppervlakken == null || Oppervlakken.Count == 0)
        throw new ArgumentNullException("Geen oppervlakken aangeleverd.");

      DhGePolygonen buitenranden = new DhGePolygonen();
      DhGePolygonen gaten = new DhGePolygonen();
      for(int i = 0; i < Oppervlakken.Count; ++i)
      {
        var opv = Oppervlakken[i];
        if(!(opv.BasisVlak is DhGeBasisVlakPlat basis))
          throw new ArgumentException("Geen plat oppervlak aangeleverd.");

        buitenranden.Add(basis.TransformeerNaarGlobaal(opv.Buitenkant));
        if(opv.Gaten != null && opv.Gaten.Count > 0)
        {
          gaten.AddRange(basis.TransformeerNaarGlobaal(opv.Gaten));
        }
      }
      Maak(buitenranden, gaten);
    }
    /// <summary>
    /// The tolerances are static and shared, so the finally block puts the old values back even
    /// when Compileer throws.
    /// </summary>
    private void Maak(DhGePolygonen Buitenranden, DhGePolygonen Gaten)
    {
      double gPuntTolerantie = DhGePunt.PuntTolerantie;
      DhGePunt.PuntTolerantie = 0.05;
      double gHoekTolerantie = DhGeRichting.HoekTolerantie;
      DhGeRichting.HoekTolerantie = 0.00001;

      try
      {
        Compileer(Buitenranden, Gaten);
      }
      finally
      {
        DhGePunt.PuntTolerantie = gPuntTolerantie;
        DhGeRichting.HoekTolerantie = gHoekTolerantie;
      }
    }

    #endregion

    #region SnapBasis
    public DhGeBasisVlakPlat SnapBasis
    {
      get
      { return mSnapBasis; }
      set
      {
        // Null resets to a default basis instead of storing null, so Serialiseer can always read
        // mSnapBasis.
        if (value == null)
        {
          mSnapBasis = new DhGeBasisVlakPlat();
        }
        else
        {
          // The basis must be horizontal like the compiled polygons; its copy is then snapped to
          // whole units in x and y and flattened to z 0.
          if (!value.Normaal.IsParallel(DhGeRichting.ZAs()))
            throw new ArgumentException("Basisvlak is niet horizontaal.");

          mSnapBasis = value.Copy() as DhGeBasisVlakPlat;
          mSnapBasis.Oorsprong.x = Math.Round(mSnapBasis.Oorsprong.x, 0, MidpointRounding.AwayFromZero);
          mSnapBasis.Oorsprong.y = Math.Round(mSnapBasis.Oorsprong.y, 0, MidpointRounding.AwayFromZero);
          mSnapBasis.Oorsprong.z = 0;
        }
        // Clearing the cache makes the next Serialiseer call write the new basis.
        mSerialisatieCache = null;
      }
    }
    #endregion

    #endregion

    #region Private

    #region Maak

    private void Compileer(DhGePolygonen Buitenranden, DhGePolygonen Gaten)
    {      
      mPolygonen = new DhGePolygonen();

      string descr = null;

      try
      {
        string desctemp = "buitenrand {0} (van " + Buitenranden.Count.ToString() + ")";
        for (int i = 0; i < Buitenranden.Count; ++i)
        {
          descr = string.Format(desctemp, i);
          // Kopie, want hier wordt later in ingegrepen.
          var opv = Buitenranden[i].Copy() as DhGePolygoon;
          mPolygonen.Add(CompileerPolygoon(opv));
        }

        if (Gaten != null && Gaten.Count > 0)
        {
          // Holes follow the outer edges, so with two outer edges the first hole gets index 2.
          mGatenStartIndex = mPolygonen.Count;
          desctemp = "gat {0} (van " + Gaten.Count.ToString() + ")";
          for (int i = 0; i < Gaten.Count; ++i)
          {
            descr = string.Format(desctemp, i);
            // Kopie, want hier wordt later in ingegrepen.
            var opv = Gaten[i].Copy() as DhGePolygoon;
            mPolygonen.Add(CompileerPolygoon(opv));
          }
        }        
      }
      catch(Exception E)
      {
        // A failure leaves no partial list; Serialiseer then throws InvalidOperationException.
        mPolygonen = null;
        mGatenStartIndex = -1;
        throw new Exception("Fout bij compileren van polygonen van " + descr + " van begrenzing.", E);
      }    
    }

    private DhGePolygoon CompileerPolygoon(DhGePolygoon Polygoon)
    {
      if (Polygoon == null)
        throw new ArgumentNullException("Geen polygoon aangeleverd.");

      if (!Polygoon.IsGesloten())
        throw new ArgumentException("Polygoon is niet gesloten.");
      if (Polygoon.Count < 3)
        throw new ArgumentException("Polygoon is ontaard: te weinig zijden.");
      var vlak = Polygoon.GeefBasisVlak();
      if (vlak == null)
        throw new ArgumentException("Polygoon is ontaard: niet plat.");
      // A horizontal plane is not enough: the bounding box depth must also stay within the point
      // tolerance of 0.05 set by Maak.
      if (!vlak.Normaal.IsParallel(DhGeRichting.ZAs()) || Polygoon.BoundingBox.Diepte > DhGePunt.PuntTolerantie)
        throw new ArgumentException("Polygoon is niet horizontaal.");
      if (Polygoon.BevatBoogSegmenten())
        throw new ArgumentException("Polygoon bevat boogsegmenten.");

      // Kopie, want hier wordt later in ingegrepen.
      Polygoon = Polygoon.Copy() as DhGePolygoon;
      Polygoon.Opschonen();
      if (Polygoon.Count < 3)
        throw new ArgumentException("Polygoon is ontaard: te weinig zijden na opschonen.");

      // Coordinates are rounded to whole units, halves away from zero: 12.5 becomes 13 and -12.5
      // becomes -13.
      foreach(var punt in Polygoon.PolylijnPunten)
      {
        punt.x = Math.Round(punt.x, 0, MidpointRounding.AwayFromZero);
        punt.y = Math.Round(punt.y, 0, MidpointRounding.AwayFromZero);
        punt.z = 0;
      }
      // When the first and last elements are parallel, both are removed and the polygon is closed
      // again, which can lower the count checked below.
      if(Polygoon[0].IsParallel(Polygoon.Last))
      {
        Polygoon.RemoveLast();
        Polygoon.Remove(0);
        Polygoon.Sluit();
      }
      if (Polygoon.Count < 3)
        throw new ArgumentException("Polygoon is ontaard: te weinig zijden na sluitpunt opschonen.");
      // Lengths are checked after rounding, so a segment must still be at least cMinSegmentLengte
      // long once snapped to whole units.
      foreach(var segment in Polygoon.Segmenten)
      {
        if (!(segment is DhGeLijnSegment))
          throw new ArgumentException("Polygoon bevat boogsegmenten.");
        if (segment.Lengte() < cMinSegmentLengte)
          throw new ArgumentException("Polygoon bevat te korte segmenten.");        
      }

      // Reversing a negative Tekenrichting gives every stored polygon the same drawing direction,
      // holes included.
      if (Polygoon.Tekenrichting() < 0)
        Polygoon.DraaiOm();

      return Polygoon;
    }

    #endregion

    #region Serialiseer
    /// <summary>
    /// The text is built once and reused until SnapBasis clears the cache.
    /// </summary>
    public string Serialiseer()
    {
      if (mPolygonen == null)
        throw new InvalidOperationException("Polygonen zijn niet gecompileerd.");

      if (mSerialisatieCache == null)
      {
        StringBuilder SB = new StringBuilder();

        // The origin is written with no decimals and the X direction with up to three, so an X
        // axis of (1,0) gives "snapXRichting":[1,0].
        SB.AppendFormat(NumberFormatInfo.InvariantInfo, "\"snapOorsprong\":[{0:F0},{1:F0}],\"snapXRichting\":[{2:0.###},{3:0.###}],",
          mSnapBasis.Oorsprong.x, mSnapBasis.Oorsprong.y, mSnapBasis.XAs.x, mSnapBasis.XAs.y);
        // The index is at least 1 whenever holes exist, so it is written only when holes were
        // compiled.
        if(mGatenStartIndex > 0)
        {
          SB.AppendFormat("\"gatenStartIndex\":{0},", mGatenStartIndex);
        }
        SB.Append("\"polygonenPunten\":[");
        foreach (var polygoon in mPolygonen)
        {
          Serialiseer(polygoon, SB);
          SB.Append(',');
        }
        // Drops the comma after the last polygon; the list is never empty because every
        // constructor supplies at least one outer edge.
        SB.Remove(SB.Length - 1, 1);
        SB.Append(']');

        int versie = 1;
        // The doubled braces write literal braces, wrapping the fields in one object with a type
        // name and version 1.
        string json = string.Format("{{\"wat\":\"begrenzingoppervlakken\",\"versie\":{0},{1}}}", versie, SB.ToString());
        mSerialisatieCache = json;
      }
      return mSerialisatieCache;
    }
    private void Serialiseer(DhGePolygoon Polygoon, StringBuilder SB)
    {
      var punten = Polygoon.PolylijnPunten;
      SB.Append('[');
      foreach (var punt in punten)
      {
        // Each point adds x,y without decimals, so points (0,0) and (100,50) become [0,0,100,50]
        // once the trailing comma is removed.
        SB.AppendFormat(NumberFormatInfo.InvariantInfo, "{0:F0},{1:F0},", punt.x, punt.y);
      }
      SB.Remove(SB.Length - 1, 1);
      SB.Append(']');
    }
    #endregion

    #endregion

    #region Data

    /// <summary>
    /// Minimum segment length in the same units as the rounded coordinates.
    /// </summary>
    private const double cMinSegmentLengte = 10;

    // Deze polygonen zijn beschikbaar na Compileer.
    private DhGePolygonen mPolygonen = null;
    private DhGeBasisVlakPlat mSnapBasis = new DhGeBasisVlakPlat();
    /// <summary>
    /// -1 means no holes; otherwise the index in mPolygonen where the holes begin.
    /// </summary>
    private int mGatenStartIndex = -1;

    private string mSerialisatieCache = null;
    #endregion
  }

}
