/*
 * Simplifies a grid of placements: it keeps only the grid lines that the outer boundary or a
 * placement touches, and it merges the measures between them. GenereerStramien reads the base grid
 * and the three placement lists and builds a new DhIndelingStramien. In that result the placements
 * are renumbered to the reduced grid, each 1D placement puts its constructions into a named group,
 * and cells are flood-filled into groups. The flood fill treats grouped constructions as walls.
 * The source object's properties must be filled in before GenereerStramien is called.
 */
namespace DhStramien
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LorsaLin;
    using DorviNo;

    /// <summary>
    /// Holds a base grid plus point, line and surface placements whose Van and Tot coordinates are
    /// grid line indices into that base grid.
    /// </summary>
    public class DhIndelingStramien
   {
      DhStramienObject mBasisStramien;
      /// <summary>
      /// 0D placements are read only through Van, while 1D and 2D placements are read through both
      /// Van and Tot.
      /// </summary>
      List<DhStramienPlaatsingInwendig> m0DPlaatsingen;  // de puntprimitieven
      List<DhStramienPlaatsingInwendig> m1DPlaatsingen;  // de lijnprimitieven
      List<DhStramienPlaatsingInwendig> m2DPlaatsingen;  // de vlakprimitieven
      /// <summary>
      /// Base name for the generated cell groups; when it is set to an empty string,
      /// GenereerStramien skips cell grouping entirely.
      /// </summary>
      string mCelGroepNaam = "ruimte";  // default is ruimte

      public DhIndelingStramien()
      {
         mBasisStramien = new DhStramienObject();
         m0DPlaatsingen = new List<DhStramienPlaatsingInwendig>();
         m1DPlaatsingen = new List<DhStramienPlaatsingInwendig>();
         m2DPlaatsingen = new List<DhStramienPlaatsingInwendig>();
         mCelGroepNaam = "ruimte";
      }

      public DhStramienObject BasisStramien
      {
         get { return mBasisStramien; }
         set { mBasisStramien = value; }
      }

      public List<DhStramienPlaatsingInwendig> Plaatsingen0D
      {
         get { return m0DPlaatsingen; }
         set { m0DPlaatsingen = value; }
      }

      public List<DhStramienPlaatsingInwendig> Plaatsingen1D
      {
         get { return m1DPlaatsingen; }
         set { m1DPlaatsingen = value; }
      }

      public List<DhStramienPlaatsingInwendig> Plaatsingen2D
      {
         get { return m2DPlaatsingen; }
         set { m2DPlaatsingen = value; }
      }

      public string CelGroepNaam
      {
         get { return mCelGroepNaam; }
         set { mCelGroepNaam = value; }
      }

      //## operation GenereerStramien() 
      public DhIndelingStramien GenereerStramien()
      {

         // The result is a new object with its own fresh lists; the placements found in it are new
         // objects built from this object's placements.
         DhIndelingStramien TeRetourneren = new DhIndelingStramien();

         int i = 0;

         //maak de stramienlijnen op de maatgrenzen
         List<bool> StramienlijnVoorkomenIn_X_Richting = new List<bool>();
         // The first and last line in each direction are always kept, so the reduced grid keeps
         // the outer extent of the base grid.
         for (i = 0; i < mBasisStramien.NX; i++)
         {
            StramienlijnVoorkomenIn_X_Richting.Add(i == 0 || i == mBasisStramien.NX - 1);
         }

         List<bool> StramienlijnVoorkomenIn_Y_Richting = new List<bool>();
         for (i = 0; i < mBasisStramien.NY; i++)
         {
            StramienlijnVoorkomenIn_Y_Richting.Add(i == 0 || i == mBasisStramien.NY - 1);
         }

         List<bool> StramienlijnVoorkomenIn_Z_Richting = new List<bool>();
         for (i = 0; i < mBasisStramien.NZ; i++)
         {
            StramienlijnVoorkomenIn_Z_Richting.Add(i == 0 || i == mBasisStramien.NZ - 1);
         }

         //de plaatsingen breiden de zone uit waarin stramienlijnen moeten komen
         foreach (DhStramienPlaatsingInwendig P in m0DPlaatsingen)
         {
            // Coordinates are truncated to int (2.7 becomes 2) and used directly as list indices,
            // so each must lie between 0 and the direction's count minus one or the indexer
            // throws.
            int xVan = (int)P.Van.x;
            int yVan = (int)P.Van.y;
            int zVan = (int)P.Van.z;

            StramienlijnVoorkomenIn_X_Richting[xVan] = true;
            StramienlijnVoorkomenIn_Y_Richting[yVan] = true;
            StramienlijnVoorkomenIn_Z_Richting[zVan] = true;
         }

         int xTot, yTot, zTot;

         foreach (DhStramienPlaatsingInwendig P in m1DPlaatsingen)
         {
            int xVan = (int)P.Van.x;
            int yVan = (int)P.Van.y;
            int zVan = (int)P.Van.z;
            xTot = (int)P.Tot.x;
            yTot = (int)P.Tot.y;
            zTot = (int)P.Tot.z;

            StramienlijnVoorkomenIn_X_Richting[xVan] = true;
            StramienlijnVoorkomenIn_Y_Richting[yVan] = true;
            StramienlijnVoorkomenIn_Z_Richting[zVan] = true;

            StramienlijnVoorkomenIn_X_Richting[xTot] = true;
            StramienlijnVoorkomenIn_Y_Richting[yTot] = true;
            StramienlijnVoorkomenIn_Z_Richting[zTot] = true;
         }

         foreach (DhStramienPlaatsingInwendig P in m2DPlaatsingen)
         {
            int xVan = (int)P.Van.x;
            int yVan = (int)P.Van.y;
            int zVan = (int)P.Van.z;
            xTot = (int)P.Tot.x;
            yTot = (int)P.Tot.y;
            zTot = (int)P.Tot.z;

            StramienlijnVoorkomenIn_X_Richting[xVan] = true;
            StramienlijnVoorkomenIn_Y_Richting[yVan] = true;
            StramienlijnVoorkomenIn_Z_Richting[zVan] = true;

            StramienlijnVoorkomenIn_X_Richting[xTot] = true;
            StramienlijnVoorkomenIn_Y_Richting[yTot] = true;
            StramienlijnVoorkomenIn_Z_Richting[zTot] = true;
         }


         //de stramienlijnen zijn bepaald...


         //maak de nieuwe stramienlijsten che mogelijkheden om stramienlijnen tussen te plaatsen in elke richting.
         List<int> Nieuw_i_index = new List<int>();
         List<DhStramienMaat> Nieuw_i_maten = new List<DhStramienMaat>();

         for (int i_Iteratie = 0; i_Iteratie < StramienlijnVoorkomenIn_X_Richting.Count; i_Iteratie++)
         {
            if (StramienlijnVoorkomenIn_X_Richting[i_Iteratie])
            {
               double Maat = 0;

               Nieuw_i_index.Add(i_Iteratie);

               if (i_Iteratie > 0)
               {
                  // With only one earlier kept line, the previous index is 0, which is always the
                  // first kept line whenever the direction has at least one line.
                  int Vorige_Nieuw_i_Index = Nieuw_i_index.Count > 2 ? Nieuw_i_index[Nieuw_i_index.Count - 2] : 0;
                  // The measure object at the previous kept index receives the summed Waarde; an
                  // empty DhStramienMaat is used only when that index has no base measure.
                  DhStramienMaat NieuweMaat = Vorige_Nieuw_i_Index < BasisStramien.MatenX.Count ? BasisStramien.MatenX[Vorige_Nieuw_i_Index] : new DhStramienMaat();
                  Maat = NieuweMaat.Waarde;
                  for (int m_Iteratie = Vorige_Nieuw_i_Index + 1; m_Iteratie < i_Iteratie; m_Iteratie++)
                  {
                     Maat = Maat + BasisStramien.MatenX[m_Iteratie].Waarde;
                  }
                  NieuweMaat.Waarde = Maat;
                  Nieuw_i_maten.Add(NieuweMaat);
               }
            }
         }

         List<int> Nieuw_j_index = new List<int>();
         List<DhStramienMaat> Nieuw_j_maten = new List<DhStramienMaat>();

         for (int j_Iteratie = 0; j_Iteratie < StramienlijnVoorkomenIn_Y_Richting.Count; j_Iteratie++)
         {
            if (StramienlijnVoorkomenIn_Y_Richting[j_Iteratie])
            {
               Nieuw_j_index.Add(j_Iteratie);

               if (j_Iteratie > 0)
               {
                  int Vorige_Nieuw_j_Index = Nieuw_j_index.Count > 2 ? Nieuw_j_index[Nieuw_j_index.Count - 2] : 0;
                  DhStramienMaat NieuweMaat = Vorige_Nieuw_j_Index < BasisStramien.MatenY.Count ? BasisStramien.MatenY[Vorige_Nieuw_j_Index] : new DhStramienMaat();
                  double Maat = NieuweMaat.Waarde;
                  for (int m_Iteratie = Vorige_Nieuw_j_Index + 1; m_Iteratie < j_Iteratie; m_Iteratie++)
                  {
                     Maat = Maat + BasisStramien.MatenY[m_Iteratie].Waarde;
                  }
                  NieuweMaat.Waarde = Maat;
                  Nieuw_j_maten.Add(NieuweMaat);
               }
            }
         }

         List<int> Nieuw_k_index = new List<int>();
         List<DhStramienMaat> Nieuw_k_maten = new List<DhStramienMaat>();

         for (int k_Iteratie = 0; k_Iteratie < StramienlijnVoorkomenIn_Z_Richting.Count; k_Iteratie++)
         {
            if (StramienlijnVoorkomenIn_Z_Richting[k_Iteratie])
            {
               Nieuw_k_index.Add(k_Iteratie);

               if (k_Iteratie > 0)
               {
                  int Vorige_Nieuw_k_Index = Nieuw_k_index.Count > 2 ? Nieuw_k_index[Nieuw_k_index.Count - 2] : 0;
                  DhStramienMaat Nieuw_k_maat = Vorige_Nieuw_k_Index < BasisStramien.MatenZ.Count ? BasisStramien.MatenZ[Vorige_Nieuw_k_Index] : new DhStramienMaat();
                  double Maat = Nieuw_k_maat.Waarde;
                  for (int m_Iteratie = Vorige_Nieuw_k_Index + 1; m_Iteratie < k_Iteratie; m_Iteratie++)
                  {
                     Maat = Maat + BasisStramien.MatenZ[m_Iteratie].Waarde;
                  }
                  Nieuw_k_maat.Waarde = Maat;
                  Nieuw_k_maten.Add(Nieuw_k_maat);
               }
            }
         }

         //zet de primitieven NIEUW plaatsingen neer
         foreach (DhStramienPlaatsingInwendig P in m0DPlaatsingen)
         {
            DhStramienPlaatsingInwendig nieuwP = new DhStramienPlaatsingInwendig(P);
            // The new coordinate is the position of the old line in the kept list. In the example
            // above, old x 2 becomes 1 and old x 4 becomes 2, because every placement coordinate
            // was marked as kept.
            nieuwP.Van.x = Nieuw_i_index.IndexOf((int)P.Van.x);
            nieuwP.Van.y = Nieuw_j_index.IndexOf((int)P.Van.y);
            nieuwP.Van.z = Nieuw_k_index.IndexOf((int)P.Van.z);
            TeRetourneren.Plaatsingen0D.Add(nieuwP);
         }

         foreach (DhStramienPlaatsingInwendig P in m1DPlaatsingen)
         {
            DhStramienPlaatsingInwendig Lijn = new DhStramienPlaatsingInwendig(P);
            Lijn.Van.x = Nieuw_i_index.IndexOf((int)P.Van.x);
            Lijn.Van.y = Nieuw_j_index.IndexOf((int)P.Van.y);
            Lijn.Van.z = Nieuw_k_index.IndexOf((int)P.Van.z);
            Lijn.Tot.x = Nieuw_i_index.IndexOf((int)P.Tot.x);
            Lijn.Tot.y = Nieuw_j_index.IndexOf((int)P.Tot.y);
            Lijn.Tot.z = Nieuw_k_index.IndexOf((int)P.Tot.z);
            TeRetourneren.Plaatsingen1D.Add(Lijn);
         }

         foreach (DhStramienPlaatsingInwendig P in m2DPlaatsingen)
         {
            DhStramienPlaatsingInwendig Vlak = new DhStramienPlaatsingInwendig(P);
            Vlak.Van.x = Nieuw_i_index.IndexOf((int)P.Van.x);
            Vlak.Van.y = Nieuw_j_index.IndexOf((int)P.Van.y);
            Vlak.Van.z = Nieuw_k_index.IndexOf((int)P.Van.z);
            Vlak.Tot.x = Nieuw_i_index.IndexOf((int)P.Tot.x);
            Vlak.Tot.y = Nieuw_j_index.IndexOf((int)P.Tot.y);
            Vlak.Tot.z = Nieuw_k_index.IndexOf((int)P.Tot.z);
            TeRetourneren.Plaatsingen2D.Add(Vlak);
         }

         //de basis stramienen instellen
         TeRetourneren.BasisStramien.Klasse = DhDbKlasseEnum.Stramien;
         // The new counts equal the number of kept lines, so each direction has one measure fewer
         // than its line count.
         TeRetourneren.BasisStramien.NX = Nieuw_i_index.Count;
         TeRetourneren.BasisStramien.NY = Nieuw_j_index.Count;
         TeRetourneren.BasisStramien.NZ = Nieuw_k_index.Count;

         //zet de maten
         for (i = 0; i < TeRetourneren.BasisStramien.NX - 1; i++)
         {
            // Exactly NX-1 measures were collected, one per gap between kept lines, so the indices
            // here match Nieuw_i_maten one to one.
            TeRetourneren.BasisStramien.MatenX[i] = Nieuw_i_maten[i];
         }

         for (i = 0; i < TeRetourneren.BasisStramien.NY - 1; i++)
         {
            TeRetourneren.BasisStramien.MatenY[i] = Nieuw_j_maten[i];
         }

         for (i = 0; i < TeRetourneren.BasisStramien.NZ - 1; i++)
         {
            TeRetourneren.BasisStramien.MatenZ[i] = Nieuw_k_maten[i];
         }

         //bepaal de constructiegroepen
         //eerst de grepen constructies leegmaken
         TeRetourneren.BasisStramien.ZetConstructiesGroep(TeRetourneren.BasisStramien.AlleConstructies, DhStramienConstructieGroep.LegeConstructieGroepNaam);
         // Every construction was set to the empty group just before, and RemoveRange then leaves
         // only the last entry of ConstructieGroepen.
         TeRetourneren.BasisStramien.ConstructieGroepen.RemoveRange(0, TeRetourneren.BasisStramien.ConstructieGroepen.Count - 1);


         for (int iii = 0; iii < TeRetourneren.Plaatsingen1D.Count; iii++)
         {
            DhStramienPlaatsingInwendig L = TeRetourneren.Plaatsingen1D[iii];

            DhStramienPunt D = new DhStramienPunt(L.Tot.x - L.Van.x, L.Tot.y - L.Van.y, L.Tot.z - L.Van.z);
            List<DhStramienConstructie> Groep = new List<DhStramienConstructie>();

            //X richting tot Y richting gedraaid...
            double Van = L.Van.x;
            // Van and Tot are sorted per axis so the loops below always count upward, whatever
            // direction the line was drawn in.
            double Tot = L.Tot.x;
            if (Van > Tot)
            {
               Tot = L.Van.x;
               Van = L.Tot.x;
            }
            double Van1 = L.Van.y;
            double Tot1 = L.Tot.y;
            if (Van1 > Tot1)
            {
               Tot1 = L.Van.y;
               Van1 = L.Tot.y;
            }

            // Walks along x from the lower to the higher x at the lower y, taking from
            // ConstructiesY indexed by x, y and the start z.
            for (int j = (int)Van; j < Tot; j++)
            {
               Groep.Add(TeRetourneren.BasisStramien.ConstructiesY[j][(int)Van1][(int)L.Van.z]);
            }

            // Then walks along y at the higher x, taking from ConstructiesX. An axis-aligned line
            // gives just one of these two runs, while a diagonal line gives an L-shaped path.
            for (int j = (int)Van1; j < Tot1; j++)
            {
               Groep.Add(TeRetourneren.BasisStramien.ConstructiesX[(int)Tot][j][(int)L.Van.z]);
            }

            string GroepNaam = L.Naam;

            //uniek
            if (TeRetourneren.BasisStramien.ConstructieGroepen.FirstOrDefault(g => g.Naam.Contains(GroepNaam)) != null)
            {
               // Contains is a substring test. If a group whose name contains "wand" already
               // exists, the line with index 1 named "wand" is grouped as "wand 2".
               GroepNaam = GroepNaam + " " + (iii + 1).ToString();
            }

            TeRetourneren.BasisStramien.ZetConstructiesGroep(Groep, GroepNaam);

         }

         if (CelGroepNaam != "")
         {
            //bepaal de cellengroepen
            List<DhStramienCel> Cellen = TeRetourneren.BasisStramien.AlleCellen;
            //eerst de oude cellen groep leegmaken.
            TeRetourneren.BasisStramien.ZetCellenGroep(Cellen, DhStramienConstructieGroep.LegeConstructieGroepNaam);
            // As with the construction groups, the old cell groups are cleared, and only the last
            // list entry is left.
            TeRetourneren.BasisStramien.CelGroepen.RemoveRange(0, TeRetourneren.BasisStramien.CelGroepen.Count - 1);

            int CelGroepIndex = 0;
            // Each pass builds one region. Cellen[0] is always in te_doen and is removed at the
            // end, so the loop ends after at most as many passes as there are cells.
            while (Cellen.Count > 0)
            {
               CelGroepIndex++;
               // begin bij nummer 1.
               List<DhStramienCel> te_doen = new List<DhStramienCel>();
               te_doen.Add(Cellen[0]);

               for (int item = 0; item < te_doen.Count; item++)
               {
                  List<DhStramienCel> buren = new List<DhStramienCel>();
                  List<DhStramienConstructie> CommerCs = new List<DhStramienConstructie>();

                  // te_doen grows while it is being iterated, which makes this a breadth-first
                  // flood fill. GeefBuurCellen fills buren and CommerCs in parallel, and the code
                  // reads CommerCs[i2] as the construction between the current cell and buren[i2].
                  TeRetourneren.BasisStramien.GeefBuurCellen(te_doen[item], buren, CommerCs);

                  for (int i2 = 0; i2 < buren.Count; i2++)
                  {
                     // A neighbour joins the region only if it is still ungrouped and the shared
                     // construction is ungrouped. Constructions placed in a line group therefore
                     // act as walls between regions.
                     if (buren[i2].Groep.IsLeeg && CommerCs[i2].Groep.IsLeeg && !te_doen.Contains(buren[i2]))
                     {
                        te_doen.Add(buren[i2]);
                     }
                  }
               }

               string Groepnaam = CelGroepNaam;

               //uniek
               if (TeRetourneren.BasisStramien.CelGroepen.FirstOrDefault(g => g.Naam.Contains(Groepnaam)) != null)
               {
                  // CelGroepIndex is already incremented, so with the default name the first
                  // region is "ruimte" and the second region becomes "ruimte 3".
                  Groepnaam = Groepnaam + " " + (CelGroepIndex + 1).ToString();
               }


               TeRetourneren.BasisStramien.ZetCellenGroep(te_doen, Groepnaam);

               //geef begrenzende constructies mee
               List<DhStramienConstructie> CC = TeRetourneren.BasisStramien.GeefCellenConstructies(te_doen);
               foreach (DhStramienConstructie Cons in CC)
               {
                  // Each grouped construction bounding the region gets "|" plus the region name
                  // appended, at most once per region. A wall "wand" between two regions can end
                  // up as "wand|ruimte|ruimte 3".
                  if (Cons.Groep.Naam != DhStramienConstructieGroep.LegeConstructieGroepNaam && !Cons.Groep.Naam.EndsWith("|" + Groepnaam))
                  {
                     Cons.Groep.Naam = Cons.Groep.Naam + "|" + Groepnaam;
                  }
               }

               foreach (DhStramienCel cel in te_doen)
               {
                  // Removing the region's cells from the work list is what moves the next pass on
                  // to a cell that is not yet grouped.
                  Cellen.Remove(cel);
               }
            }
         }


         // The grid, the renumbered placements and the construction and cell groups of the result
         // are now consistent with each other.
         return TeRetourneren;
      }
   }
}
