/*
 * Computes where the horizontal faces of two surface sets overlap.
 * BepaalDoorsnedeOppervlakkenHorizontaleVlakken first reduces each set to flat outer polygons with
 * GeefLaagsteHorizontalePolygonen. It passes them through MeetUtils.SplitsOp, then compares every
 * surface of the second set with every surface of the first. Each pair is tried with
 * DhGeOppervlak.BepaalDoorsnede. When that yields nothing, a containment test and then a polygon
 * intersection minus both surfaces' holes take over. The two private helpers carry
 * Conditional("DEBUG_UIT"), so calls to them are dropped unless the calling code defines that
 * symbol.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Regelgeving.Geometrie
{
    public class RegelgevingGeometrie
    {
        /// <summary>
        /// Results of all pairs are appended as they are found, without merging or deduplication.
        /// When either split list is empty, no pair is tried and the result is empty.
        /// </summary>
        public static DhGeOppervlakken BepaalDoorsnedeOppervlakkenHorizontaleVlakken( DhGeOppervlakken oppervlakken1, DhGeOppervlakken oppervlakken2 )
        {
            var laagste_horizontale_oppervlakken1 = GeefLaagsteHorizontalePolygonen( oppervlakken1 );
            var laagste_horizontale_oppervlakken2 = GeefLaagsteHorizontalePolygonen( oppervlakken2 );

            DhGeOppervlakken oppervlakken_I = new DhGeOppervlakken();
            oppervlakken_I.AddRange( CYMELIA.Diversen.MeetUtils.SplitsOp( laagste_horizontale_oppervlakken1 ) );
            DhGeOppervlakken oppervlakken_II = new DhGeOppervlakken();
            oppervlakken_II.AddRange( CYMELIA.Diversen.MeetUtils.SplitsOp( laagste_horizontale_oppervlakken2 ) );

            DhGeOppervlakken resultaat_oppervlakken = new DhGeOppervlakken();

            // The second set drives the outer loop and the first set the inner one, so pairs are
            // tried, and results appended, in that order.
            for ( int i = 0; i < oppervlakken_II.Count; i++ )
            {
                // Each BepaalDoorsnede call sees only the current pair: the surface from the
                // second set and one first-set surface.
                DhGeOppervlakken relevante_oppervlakken_I = new DhGeOppervlakken();
                relevante_oppervlakken_I.Add( oppervlakken_II[i] );
                var oppervlak_II = oppervlakken_II[i];
                var polylijn_oppervlak_II = oppervlak_II.Buitenkant;
                // A second-set surface whose outer polygon yields no base plane from GeefBasisVlak
                // is skipped against every first-set surface and contributes nothing.
                if ( polylijn_oppervlak_II.GeefBasisVlak() != null )
                {
                    for ( int j = 0; j < oppervlakken_I.Count; j++ )
                    {
                        relevante_oppervlakken_I = new DhGeOppervlakken();
                        relevante_oppervlakken_I.Add( oppervlakken_II[i] );
                        relevante_oppervlakken_I.Add( oppervlakken_I[j] );
                        // This is the primary path. Any non-empty result of the library
                        // intersection for the pair is taken as is, and the fallbacks below are
                        // not tried.
                        DhGeOppervlakken doorsnede = DhGeOppervlak.BepaalDoorsnede( relevante_oppervlakken_I );
                        if ( doorsnede.Count > 0 )
                        {
                            resultaat_oppervlakken.AddRange( doorsnede );
                        }
                        else
                        {
                            // This fallback runs only when BepaalDoorsnede returns nothing. It
                            // also needs a base plane on the first-set outer polygon; without one
                            // the pair contributes nothing.
                            var oppervlak_I = oppervlakken_I[j];
                            var polylijn_oppervlak_I = oppervlak_I.Buitenkant;
                            if ( polylijn_oppervlak_I.GeefBasisVlak() != null )
                            {
                                DhGeOppervlak.IsIngesloten(polylijn_oppervlak_II, polylijn_oppervlak_I);
                                // Containment is tested both ways. When IsIngesloten(II, I) holds,
                                // the first-set polygon is added; when IsIngesloten(I, II) holds,
                                // the second-set polygon is added. Either new surface is built
                                // from an outer polygon alone.
                                if ( DhGeOppervlak.IsIngesloten( polylijn_oppervlak_II, polylijn_oppervlak_I ) )
                                {
                                    resultaat_oppervlakken.Add( new DhGeOppervlak( polylijn_oppervlak_I ) );
                                }
                                else if ( DhGeOppervlak.IsIngesloten( polylijn_oppervlak_I, polylijn_oppervlak_II ) )
                                {
                                    resultaat_oppervlakken.Add( new DhGeOppervlak( polylijn_oppervlak_II ) );
                                }
                                else
                                {
                                    // When neither polygon contains the other, SnijEnSplits is
                                    // called for its effect on the second-set polygon, and its
                                    // return value is not used. GeefDoorsnede then gives the
                                    // overlapping pieces.
                                    polylijn_oppervlak_II.SnijEnSplits( polylijn_oppervlak_I );
                                    var fout_punten = polylijn_oppervlak_II.GeefDoorsnede( polylijn_oppervlak_I ).AsEnumerable().ToList();
                                    // Each piece is cut by every hole of the second-set surface in
                                    // turn. Aggregate starts from a one-item list and replaces it
                                    // with the GeefVerschil remainders after each hole. A piece
                                    // that one hole splits in two enters the next hole's round as
                                    // two pieces, and a piece can also vanish entirely.
                                    fout_punten = fout_punten.SelectMany( 
                                        punt => oppervlakken_II[i].Gaten.AsEnumerable().Aggregate( new List<DhGePolygoon> { punt }, ( restant, gat ) =>
                                            restant.SelectMany( r =>
                                            {
                                                r.SnijEnSplits( gat );
                                                return r.GeefVerschil( gat, new DhGePolygonen() ).AsEnumerable();
                                            } ).ToList() ) ).ToList();
                                    // The same hole subtraction repeats with the first-set
                                    // surface's holes, so the kept pieces lie outside the holes of
                                    // both surfaces.
                                    fout_punten = fout_punten.SelectMany(
                                        punt => oppervlakken_I[j].Gaten.AsEnumerable().Aggregate( new List<DhGePolygoon> { punt }, ( restant, gat ) =>
                                            restant.SelectMany( r =>
                                            {
                                                r.SnijEnSplits( gat );
                                                return r.GeefVerschil( gat, new DhGePolygonen() ).AsEnumerable();
                                            } ).ToList() ) ).ToList();
                                    // If subtraction left no pieces, this pair adds nothing.
                                    if ( fout_punten.Any() )
                                    {
                                        foreach ( var f in fout_punten )
                                        {
                                            resultaat_oppervlakken.Add( new DhGeOppervlak( f ));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return resultaat_oppervlakken;
        }

        #region Hulpmethoden

        /// <summary>
        /// Walks the list by index rather than with foreach, because the index may jump ahead.
        /// Surfaces are selected only by flatness and by position in the list; their heights are
        /// never compared with each other.
        /// </summary>
        public static List<DhGePolygoon> GeefLaagsteHorizontalePolygonen( DhGeOppervlakken oppervlakken )
        {
            List<DhGePolygoon> result = new List<DhGePolygoon>();
            int i = 0;
            while ( i < oppervlakken.Count )
            {
                DhGeOppervlak oppervlak = oppervlakken[i];
                DhGePolygoon polylijn = oppervlak.BasisVlak.TransformeerNaarGlobaal( oppervlak.Buitenkant );
                // A surface counts as horizontal when its outer polygon, moved to global
                // coordinates through its BasisVlak, has ZMin exactly equal to ZMax. There is no
                // tolerance, so a slightly tilted face is left out.
                if ( polylijn.BoundingBox.ZMin == polylijn.BoundingBox.ZMax )
                {
                    result.Add( polylijn );
                    if ( i + 1 < oppervlakken.Count )
                    {
                        DhGeOppervlak v = oppervlakken[ i + 1 ];
                        DhGePolygoon volgende_polylijn = v.BasisVlak.TransformeerNaarGlobaal(v.Buitenkant);
                        if ( volgende_polylijn.BoundingBox.ZMin != volgende_polylijn.BoundingBox.ZMax )
                        {
                            // Example: at i = 0 with a polygon Count of 4 and surface 1 not
                            // horizontal, i becomes 6, so surfaces 1 through 5 are never examined.
                            // A jump past the end simply ends the while loop.
                            i += polylijn.Count + 2;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else
                    {
                        i++;
                    }

                }
                else
                {
                    i ++;
                }
            }
            return result;
        }

        /// <summary>
        /// This helper intersects every polygon of the first list with every polygon of the second,
        /// calling SnijEnSplits before each GeefDoorsnede.
        /// </summary>
        [Conditional( "DEBUG_UIT" )]
        private static void BepaalDoorsnedePolygonen( List<DhGePolygoon> polygonen1, List<DhGePolygoon> polygonen2 )
        {
            DhGePolygonen result = new DhGePolygonen();
            for ( int i = 0; i < polygonen1.Count; i++ )
            {
                var polygoon1 = polygonen1[i];
                for ( int j = 0; j < polygonen2.Count; j++ )
                {
                    var polygoon2 = polygonen2[j];
                    polygoon1.SnijEnSplits( polygoon2 );
                    DhGePolygonen doorsnede = polygoon1.GeefDoorsnede( polygoon2 );
                    result.AddRange( doorsnede );
                }
            }
        }

        /// <summary>
        /// Writes each surface's outer polygon Count, its PolylijnPunten coordinates and its hole
        /// count to the console. A surface with an empty outer polygon reports only its holes.
        /// </summary>
        [Conditional( "DEBUG_UIT" )]
        private static void SchrijfPolylijnPunten( DhGeOppervlakken oppervlakken )
        {
            for ( int i = 0; i < oppervlakken.Count; i++ )
            {
                var oppervlak = oppervlakken[ i ];
                if ( oppervlak.Buitenkant.Count > 0 )
                {
                    Console.WriteLine($"Buitenkant oppervlak heeft {oppervlak.Buitenkant.Count } segmenten");
                    Console.WriteLine( $"Buitenkant oppervlak heeft {oppervlak.Buitenkant.PolylijnPunten.Count } punten" );
                    for ( int j = 0; j < oppervlak.Buitenkant.PolylijnPunten.Count; j++ )
                    {
                        Console.WriteLine( $"Punt[{j}] = ({oppervlak.Buitenkant.PolylijnPunten[ j ].x}," +
                                                         $"{oppervlak.Buitenkant.PolylijnPunten[ j ].y}," +
                                                         $"{oppervlak.Buitenkant.PolylijnPunten[ j ].z})" );

                    }
                }
                if ( oppervlak.Gaten.Count > 0 )
                {
                    Console.WriteLine( $"Oppervlak heeft {oppervlak.Gaten.Count } gaten" );
                }
            }
        }
        #endregion
    }
}
