/*
 * Converts the model space of a DWG drawing into a DhGeGeometrie file written next to it with a
 * .dhg extension. Converteer loads the drawing through a RealDWG host, opens one transaction,
 * creates the target geometry and two base definitions, then walks model space and hands each
 * entity to a type-specific Converteer overload that appends a line, surface, text, dimension or
 * block placement. Block references recurse into their block records, so each block definition is
 * built once and then reused. Style codes come from lineweight or colour and create definitions in
 * DoelDatabase.ModelDefinities on first use. Every helper reads the shared fields mAcadDatabase,
 * mTransaction and mDhgDatabase, so the helpers only work while Converteer is running.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenneZo
{
   public partial class PrototypeDwgToDhg
   {
      /// <summary>
      /// Source drawing path, set once by the constructor and read by Converteer.
      /// </summary>
      string mDwgPad = string.Empty;
      /// <summary>
      /// Output path, derived from mDwgPad during Converteer; it stays empty until a conversion
      /// reaches the write step.
      /// </summary>
      string mDhgPad = string.Empty;
      /// <summary>
      /// The single transaction that every GetObject call in this class goes through, via the
      /// transaction property; it is non-null only inside Converteer.
      /// </summary>
      Transaction mTransaction;
      /// <summary>
      /// Source database, read through BronDatabase; it is assigned inside Converteer and reset to
      /// null after a successful write.
      /// </summary>
      Database mAcadDatabase;
      /// <summary>
      /// Target geometry, read through DoelDatabase; the definition and placement helpers add to
      /// it, so it must exist before ZetBasisInstellingen runs.
      /// </summary>
      DhGeGeometrie mDhgDatabase;
      string mFoutMelding = string.Empty;

      /// <summary>
      /// Only stores the path; nothing is read until Converteer is called.
      /// </summary>
      public PrototypeDwgToDhg( string dwgNaam )
      {
         mDwgPad = dwgNaam;
      }

      public string DwgPad
      {
         get
         {
            return mDwgPad;
         }
      }

      public string DhgPad
      {
         get
         {
            return mDhgPad;
         }
      }

      public string FoutMelding
      {
         get
         {
            return mFoutMelding;
         }
      }

      /// <summary>
      /// Runs the whole conversion and returns true only when an output path was derived and the
      /// code got past the write. Any exception, from AutoCAD or otherwise, makes it return false.
      /// A missing block table or model space aborts the transaction through AfbrekenEnOpruimen.
      /// </summary>
      public bool Converteer()
      {
         try
         {
            using( DhRealDwgHost realDwgHost = new DhRealDwgHost() )
            {
               // The host is pointed at the executable's own directory, with a trailing backslash,
               // to find its DLLs.
               realDwgHost.PadNaarRealDwgHostDlls = Path.GetDirectoryName( Application.ExecutablePath ) + @"\";

               // The database is built with a default drawing and no document, and it is also
               // stored in mAcadDatabase so that BronDatabase and every helper see it.
               using( Database myDatabase = mAcadDatabase = new Database( true, true ) )
               {
                  // Loads the DWG into the empty database, sharing read access, with no code-page
                  // conversion and an empty password.
                  BronDatabase.ReadDwgFile( DwgPad, FileOpenMode.OpenForReadAndReadShare, false, "" );

                  // The transaction is stored in mTransaction before any object is opened, because
                  // all helpers fetch objects through the transaction property.
                  using( mTransaction = BronDatabase.TransactionManager.StartTransaction() )
                  {
                     BlockTable blockTable = transaction.GetObject( BronDatabase.BlockTableId, OpenMode.ForRead ) as BlockTable;
                     if( blockTable != null )
                     {
                        ObjectId modelSpaceId = blockTable[BlockTableRecord.ModelSpace];
                        BlockTableRecord modelSpace = transaction.GetObject( modelSpaceId, OpenMode.ForRead ) as BlockTableRecord;
                        if( modelSpace != null )
                        {
                           // The target geometry must be created before the base settings and the
                           // model are added, because those steps go through DoelDatabase.
                           mDhgDatabase = new DhGeGeometrie();

                           // One 2D model holds the converted model-space contents under the name
                           // of the model-space record.
                           DhGe2DModel mijnModel = new DhGe2DModel();
                           mijnModel.SnedeNaam = modelSpace.Name;
                           DoelDatabase.Snedes.Add( mijnModel );

                           // Registers the two base definitions whose codes are the prefixes for
                           // all per-lineweight and per-colour codes that are derived later.
                           ZetBasisInstellingen();

                           Converteer( modelSpace, mijnModel );

                           // Only the text up to and including the last dot is kept. For example
                           // "C:\plans\floor.dwg" becomes "C:\plans\floor.dhg". With no dot, or a
                           // dot at index 0, mDhgPad stays empty and the method reports false.
                           int puntPos = DwgPad.LastIndexOf( '.' );
                           if( puntPos > 0 )
                           {
                              mDhgPad = DwgPad.Substring( 0, puntPos + 1 ) + "dhg";
                           }

                           DoelDatabase.Write( DhgPad );
                           // The commit comes only after the write; the source is only read, so
                           // the commit just closes the transaction before the databases are
                           // released.
                           mTransaction.Commit();

                           // The shared references are cleared so that the helpers cannot reach a
                           // disposed database once the using blocks end.
                           mAcadDatabase = null;
                           mDhgDatabase = null;
                        }
                        else
                        {
                           return AfbrekenEnOpruimen();
                        }
                     }
                     else
                     {
                        return AfbrekenEnOpruimen();
                     }
                  }
               }
            }

            mTransaction = null;
            // Success means an output path was derived.
            return !string.IsNullOrEmpty( DhgPad );
         }
         catch( Autodesk.AutoCAD.Runtime.Exception )
         {
            return false;
         }
         catch( Exception )
         {
            return false;
         }
      }

      /// <summary>
      /// Base code for line-shaped definitions. Codes per lineweight or colour are built as this
      /// value plus '_' plus a suffix.
      /// </summary>
      string tijdelijkeCodeLijn
      {
         get
         {
            return "okelijn";
         }
      }

      /// <summary>
      /// Base code for surface-shaped definitions, used as the prefix for the per-colour hatch
      /// codes.
      /// </summary>
      string tijdelijkeCodeVlak
      {
         get
         {
            return "okevlak";
         }
      }

      /// <summary>
      /// Creates the plain black base definitions for lines and surfaces under the two base codes.
      /// </summary>
      void ZetBasisInstellingen()
      {
         MaakBasisDefinitieLijnVormig( tijdelijkeCodeLijn );
         MaakBasisDefinitieVlakVormig( tijdelijkeCodeVlak );
      }

      /// <summary>
      /// Builds a line-shaped definition: a reference point plus an offset placement that points to
      /// a new draw style by Guid. The style holds one scaled line style, black unless a colour is
      /// given, with the given thickness; the default of -1 is passed through unchanged. The style
      /// is registered in AfbeeldDefinities and the definition in ModelDefinities.
      /// </summary>
      void MaakBasisDefinitieLijnVormig( string componentNaam, Color? metWelkeKleur = null, double lijndikte = -1 )
      {
         DhGe2DLijnvormigeDefinitie model = new DhGe2DLijnvormigeDefinitie( componentNaam );
         model.Add( new DhGeReferentiePunt() );

         DhGeTekenStijl tekenStijl = new DhGeTekenStijl();

         DhGeLijnStijl lijnStijl = new DhGeLijnStijl();
         Color kleur = Color.Black;
         if( metWelkeKleur != null )
         {
            kleur = (Color)metWelkeKleur;
         }
         var schaalLijnStijl = new DhGeSchaalLijnStijl( kleur, new DhGeSchaalSet( true ) );
         schaalLijnStijl.Dikte = lijndikte;
         lijnStijl.Add( schaalLijnStijl );
         tekenStijl.LijnStijl = lijnStijl;

         // The fresh Guid links the placement below to this style, so the style must be registered
         // under the same id.
         var stijlId = Guid.NewGuid();
         tekenStijl.ObjectId = stijlId;
         DoelDatabase.AfbeeldDefinities.Add( tekenStijl );

         DhGe2DOffsetPlaatsing plaatsing = new DhGe2DOffsetPlaatsing( "", 0, stijlId );
         plaatsing.SchaalSet = new DhGeSchaalSet( true );
         model.Add( plaatsing );

         DoelDatabase.ModelDefinities.Add( model );
      }

      /// <summary>
      /// Builds a surface-shaped definition that works like the line-shaped one, but its style has
      /// both a 0.25 outline and a solid fill in the given colour, or black if none is given.
      /// </summary>
      void MaakBasisDefinitieVlakVormig( string componentNaam, Color? metWelkeKleur = null )
      {
         DhGe2DVlakvormigeDefinitie model = new DhGe2DVlakvormigeDefinitie( componentNaam );
         model.Add( new DhGeReferentiePunt() );

         DhGeTekenStijl tekenStijl = new DhGeTekenStijl();

         DhGeLijnStijl lijnStijl = new DhGeLijnStijl();
         if( metWelkeKleur != null )
         {
            var schaalLijnStijl = new DhGeSchaalLijnStijl( (Color)metWelkeKleur, new DhGeSchaalSet( true ) );
            schaalLijnStijl.Dikte = 0.25;
            lijnStijl.Add( schaalLijnStijl );
         }
         else
         {
            var schaalLijnStijl = new DhGeSchaalLijnStijl( Color.Black, new DhGeSchaalSet( true ) );
            schaalLijnStijl.Dikte = 0.25;
            lijnStijl.Add( schaalLijnStijl );
         }
         tekenStijl.LijnStijl = lijnStijl;

         DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
         if( metWelkeKleur != null )
         {
            var massieVlak = new DhGeVlakMassief( (Color)metWelkeKleur, new DhGeSchaalSet( true ) );
            vlakStijl.Add( massieVlak );
         }
         else
         {
            var massieVlak = new DhGeVlakMassief( Color.Black, new DhGeSchaalSet( true ) );
            vlakStijl.Add( massieVlak );
         }
         tekenStijl.VlakStijl = vlakStijl;

         var stijlId = Guid.NewGuid();
         tekenStijl.ObjectId = stijlId;
         DoelDatabase.AfbeeldDefinities.Add( tekenStijl );

         DhGe2DOffsetPlaatsing plaatsing = new DhGe2DOffsetPlaatsing( "", 0, 500, stijlId );
         plaatsing.SchaalSet = new DhGeSchaalSet( true );
         model.Add( plaatsing );

         DoelDatabase.ModelDefinities.Add( model );
      }

      /// <summary>
      /// Enumerates every entity id in a block table record, opens each entity for read and
      /// dispatches it by runtime type. It serves model space and, through the BlockReference
      /// overload, block definitions. Entities of other types are skipped, and dimensions are only
      /// converted when they are RotatedDimension.
      /// </summary>
      void Converteer( BlockTableRecord bronModel, DhGeElementen doelModel )
      {
         using( BlockTableRecordEnumerator enumerator = bronModel.GetEnumerator() )
         {
            enumerator.Reset();

            while( enumerator.MoveNext() )
            {
               // Non-entity objects give null through the as cast and are skipped.
               using( Autodesk.AutoCAD.DatabaseServices.Entity bronElement = transaction.GetObject( enumerator.Current, OpenMode.ForRead ) as Autodesk.AutoCAD.DatabaseServices.Entity )
               {
                  if( bronElement == null )
                     continue;

                  if( bronElement is Autodesk.AutoCAD.DatabaseServices.Line )
                  {
                     Converteer( bronElement as Autodesk.AutoCAD.DatabaseServices.Line, doelModel );
                  }
                  else if( bronElement is Autodesk.AutoCAD.DatabaseServices.Dimension )
                  {
                     if( bronElement is RotatedDimension )
                        Converteer( bronElement as RotatedDimension, doelModel );
                  }
                  else if( bronElement is Autodesk.AutoCAD.DatabaseServices.BlockReference )
                  {
                     Converteer( bronElement as Autodesk.AutoCAD.DatabaseServices.BlockReference, doelModel );
                  }
                  else if( bronElement is Autodesk.AutoCAD.DatabaseServices.Spline )
                  {
                     Converteer( bronElement as Autodesk.AutoCAD.DatabaseServices.Spline, doelModel );
                  }
                  else if( bronElement is Ellipse )
                  {
                     Converteer( bronElement as Ellipse, doelModel );
                  }
                  else if( bronElement is Polyline )
                  {
                     Converteer( bronElement as Polyline, doelModel );
                  }
                  else if( bronElement is MText )
                  {
                     Converteer( bronElement as MText, doelModel );
                  }
                  else if( bronElement is Autodesk.AutoCAD.DatabaseServices.Hatch )
                  {
                     Converteer( bronElement as Autodesk.AutoCAD.DatabaseServices.Hatch, doelModel );
                  }
                  else if( bronElement is Arc )
                  {
                     Converteer( bronElement as Arc, doelModel );
                  }
                  else if( bronElement is Circle )
                  {
                     Converteer( bronElement as Circle, doelModel );
                  }
               }
            }
         }
      }

      /// <summary>
      /// Converts an AutoCAD point to a DhGePunt, keeping all three coordinates.
      /// </summary>
      DhGePunt PP(Point3d punt )
      {
         return new DhGePunt( punt.X, punt.Y, punt.Z );
      }

      /// <summary>
      /// 2D points get Z = 0, so hatch loop geometry lands in the XY plane.
      /// </summary>
      DhGePunt PP( Point2d punt )
      {
         return new DhGePunt( punt.X, punt.Y, 0 );
      }

      DhGeRichting VV( Vector3d vec )
      {
         return new DhGeRichting( vec.X, vec.Y, vec.Z );
      }

      /// <summary>
      /// Reads a point's coordinates as a direction.
      /// </summary>
      DhGeRichting VV( Point3d vec )
      {
         return new DhGeRichting( vec.X, vec.Y, vec.Z );
      }

      /// <summary>
      /// An arc becomes a one-arc polyline built from the start point, centre, total sweep angle
      /// and normal, then placed with a lineweight-based code and a layer derived from its layer
      /// name.
      /// </summary>
      void Converteer( Arc boog, DhGeElementen doelModel )
      {
         if( boog == null )
            return;

         if( doelModel == null )
            return;

         DhGePolylijn polylijn = new DhGePolylijn();
         polylijn.AddBoog( PP( boog.StartPoint ), PP( boog.Center ), boog.TotalAngle, VV( boog.Normal ) );

         string sCode = bepaalCodeUitLineWeight( boog );
         var p = new DhGeSchaalSet( true );
         var p1 = new DhGe2DLijnvormigePlaatsing( sCode, polylijn, p );
         p1.SchaalSet = new DhGeSchaalSet( true );
         p1.Laag = GeefLayerAlsDhgLayer( boog );

         doelModel.Add( p1 );
      }

      /// <summary>
      /// A full circle becomes a polyline built from its centre, radius and normal, with the same
      /// code and layer rules as the other curves.
      /// </summary>
      void Converteer( Circle cirkel, DhGeElementen doelModel )
      {
         if( cirkel == null )
            return;

         if( doelModel == null )
            return;

         DhGePolylijn polylijn = new DhGePolylijn( PP( cirkel.Center ), cirkel.Radius, VV( cirkel.Normal ) );

         string sCode = bepaalCodeUitLineWeight( cirkel );
         var p = new DhGeSchaalSet( true );
         var p1 = new DhGe2DLijnvormigePlaatsing( sCode, polylijn, p );
         p1.SchaalSet = new DhGeSchaalSet( true );
         p1.Laag = GeefLayerAlsDhgLayer( cirkel );

         doelModel.Add( p1 );
      }

      /// <summary>
      /// Non-solid hatches are exploded and only the resulting Line entities are kept. For solid
      /// fills, each qualifying boundary loop becomes a polyline, then a surface, and each surface
      /// is placed with a colour-based surface code.
      /// </summary>
      void Converteer( Hatch arcering, DhGeElementen doelModel )
      {
         if( arcering == null )
            return;

         if( doelModel == null )
            return;

         // https://forums.autodesk.com/t5/net/read-hatch-pattern-with-net-api/m-p/6986923#M13380

         // IsSolidFill = true  --> Filled pattern
         // IsSolidFill = false --> Normal hatch pattern (such as ANSI31)

         if( arcering.IsSolidFill == false )
         {
            DBObjectCollection explodedLines = new DBObjectCollection();
            arcering.Explode( explodedLines );
            for( int i = 0; i < explodedLines.Count; i++ )
            {
               var exploded = explodedLines[i] as Autodesk.AutoCAD.DatabaseServices.Entity;
               if( exploded != null )
               {
                  // Exploded pieces that are not Lines become null through the as cast and are
                  // dropped by the null check in the Line overload.
                  Converteer( exploded as Autodesk.AutoCAD.DatabaseServices.Line, doelModel );
               }
            }
         }
         else
         {
            // A colour code is used here because a fill is distinguished by colour. false selects
            // the surface prefix and a surface-shaped definition.
            string sKleurCode = bepaalCodeUitKleur( arcering, false );

            DhGePolylijnen loops = new DhGePolylijnen();
            for( int lp = 0; lp < arcering.NumberOfLoops; lp++ )
            {
               HatchLoop loop = arcering.GetLoopAt( lp );

               // The LoopType property specifies the type of hatch loop. For example,
               // the LoopType usually defines if the hatch loop is an inner region or an outer region.
               // For a simple hatch that uses only one boundary, Loop 0 has this property value set to HatchLoopTypes.Default. 

               // If a hatch has only one loop defined and the HatchObject.NumberOfLoops property has a value of 1 (one),
               // the hatch loop defines the outer region of the hatch.
               // If a hatch has two loops defined and HatchObject.NumberOfLoops property has a value of 2,
               // Loop 0 defines the outer region of the hatch, and Loop 1 defines the inner region of the hatch.

               if( loop.LoopType == HatchLoopTypes.Default || ( loop.LoopType & ( HatchLoopTypes.External | HatchLoopTypes.Polyline ) ) != 0 )
               {
                  // A loop passes the test above when its type is Default or has the External or
                  // Polyline flag set. Loops that pass are collected as closed polylines.
                  DhGePolylijn pl = new DhGePolylijn();

                  if( loop.IsPolyline )
                  {
                     BulgeVertexCollection hoekpunten = loop.Polyline;
                     for( int v = 0; v < hoekpunten.Count; v++ )
                     {
                        Point2d van = hoekpunten[v].Vertex;
                        // The modulo makes the last vertex connect back to the first, closing the
                        // loop. With 4 vertices the edges are 0-1, 1-2, 2-3 and 3-0.
                        Point2d naar = hoekpunten[( v + 1 ) % hoekpunten.Count].Vertex;
                        double bulge = hoekpunten[v].Bulge;
                        // Zero-length edges are skipped, including the closing edge when the last
                        // vertex repeats the first.
                        if( van.IsEqualTo( naar ) )
                           continue;
                        try
                        {
                           // A bulge is the tangent of a quarter of the sweep, so the sweep is
                           // 4·atan(bulge). A bulge of 1 gives 4·π/4 = π, a half circle, and a
                           // negative bulge gives a negative sweep. The centre comes from a
                           // CircularArc2d built on the same chord and bulge.
                           if( bulge == 0 )
                              pl.Add( new DhGeLijnSegment( PP( van ), PP( naar ) ) );
                           else
                              pl.AddBoog( PP( van ), PP( new CircularArc2d( van, naar, bulge, false ).Center ), 4 * Math.Atan( bulge ), VV( Vector3d.ZAxis ) );
                        }
                        catch( Exception ex )
                        {
                           // A segment that throws is left out and the loop goes on with the next
                           // vertex.
                           ex.ToString();
                        }
                     }
                  }
                  else
                  foreach( Curve2d c in loop.Curves )
                  {
                     // For loops given as curves, line segments and circular arcs are copied;
                     // other curve types are ignored.
                     LineSegment2d line = c as LineSegment2d;
                     if( line != null )
                     {
                        try
                        {
                           pl.Add( new DhGeLijnSegment( PP( line.StartPoint ), PP( line.EndPoint ) ) );
                        }
                        catch( Exception ex )
                        {
                           ex.ToString();
                        }
                     }
                     else if( c is CircularArc2d )
                     {
                        CircularArc2d arc = c as CircularArc2d;
                        if( arc.HasStartPoint )
                        {
                           // The sweep is EndAngle − StartAngle of the 2D arc, drawn about +Z.
                           pl.AddBoog( PP( arc.StartPoint ), PP( arc.Center ), arc.EndAngle - arc.StartAngle, VV( Vector3d.ZAxis ) );
                        }
                     }
                  }

                  // Loops that yield no segments are not added, so an all-degenerate hatch places
                  // nothing.
                  if( pl.Count != 0 )
                  {
                     loops.Add( pl ); 
                  }

               }
            }

            if( loops.Count != 0 )
            {
               DhGeOppervlakken opLoops = new DhGeOppervlakken();

               List<double> oppervlaktes = new List<double>();
               foreach( var lp in loops )
               {
                  try
                  {
                     // Each loop is turned into a polygon surface and its area is recorded; a loop
                     // that throws is left out.
                     var opLoop = new DhGeOppervlak( new DhGePolygoon( lp ) );
                     opLoops.Add( opLoop );
                     oppervlaktes.Add( opLoop.Oppervlakte() );
                  }
                  catch
                  {
                     // zou moeten kunnen
                  }
               }
               // The areas are ordered largest first before they are handed to opLoops.Sort.
               oppervlaktes.Sort();
               oppervlaktes.Reverse();
               opLoops.Sort( oppervlaktes );

               foreach( var opLoop in opLoops )
               {
                  DhGeSchaalSet p = new DhGeSchaalSet( true );
                  DhGe2DVlakvormigePlaatsing pa = new DhGe2DVlakvormigePlaatsing( sKleurCode, opLoop, p );
                  pa.SchaalSet = new DhGeSchaalSet( true );
                  // Every surface gets the layer derived from the hatch's own layer name.
                  pa.Laag = GeefLayerAlsDhgLayer( arcering );

                  doelModel.Add( pa );
               }
            }
         }
      }

      /// <summary>
      /// Multiline text becomes a text element at the text's location, direction and normal. The
      /// height comes from TextHeight, the colour from the entity or its layer, and the font
      /// typeface from the text's style record. The background is cleared behind the text.
      /// </summary>
      void Converteer( MText text, DhGeElementen doelModel )
      {
         if( text == null )
            return;

         if( doelModel == null )
            return;

         // Contents is passed on as stored, including any inline formatting codes.
         DhGeTekstElement tekst = new DhGeTekstElement( text.Contents, PP( text.Location ), VV( text.Direction ), VV( text.Normal ) );
         tekst.SchaalSet = new DhGeSchaalSet( true );
         tekst.WeergaveStatus = WeergaveStatusType.Verplicht;

         DhGeTekstStijl tekstStijl = new DhGeTekstStijl();
         tekstStijl.AchtergrondWissen = true;
         tekstStijl.Kleur = GeefLayerKleur( text );
         tekstStijl.HoogteInMm = text.TextHeight;
         using( TextStyleTableRecord textStyleTableRecord = transaction.GetObject( text.TextStyleId, OpenMode.ForRead ) as TextStyleTableRecord )
         {
            if( textStyleTableRecord != null )
            {
               tekstStijl.FontNaam = textStyleTableRecord.Font.TypeFace;
            }
         }
         tekst.TekstStijl = tekstStijl;

         doelModel.Add( tekst );
      }

      /// <summary>
      /// Formats d with decimalPlaces decimals, truncating toward zero instead of rounding. For
      /// example 3.14159 with 2 gives 314.159, then 314, then 3.14, and the output is "3.14".
      /// -2.567 gives "-2.56". The "N" format adds group separators using the current culture.
      /// </summary>
      string DecimalPlaceNoRounding( double d, int decimalPlaces = 2 )
      {
         d = d * Math.Pow( 10, decimalPlaces );
         d = Math.Truncate( d );
         d = d / Math.Pow( 10, decimalPlaces );
         return string.Format( "{0:N" + Math.Abs( decimalPlaces ).ToString() + "}", d );
      }

      /// <summary>
      /// A rotated dimension becomes a dimension element on the dimension-line point. Its direction
      /// is the X axis turned by the dimension's Rotation about Z, and its two measure points are
      /// the extension-line points. The dimension line is red and 0.18 thick. The text colour,
      /// height and font come from the dimension's own overrides and its style.
      /// </summary>
      void Converteer( RotatedDimension maatvoering, DhGeElementen doelModel )
      {
         if( maatvoering == null )
            return;

         if( doelModel == null )
            return;

         Vector3d orientatie = new Vector3d( 1, 0, 0 );
         // For example a Rotation of π/2 turns (1,0,0) into (0,1,0), giving a vertical dimension.
         orientatie = orientatie.RotateBy( maatvoering.Rotation, Vector3d.ZAxis );
         DhGeMaatElement maat = new DhGeMaatElement( PP( maatvoering.DimLinePoint ),
                                                              VV( orientatie ),
                                                              VV( maatvoering.Normal ) );
         DhGeMaatPunt punt1 = new DhGeMaatPunt( PP( maatvoering.XLine1Point ) );
         punt1.Tekst = maatvoering.Measurement.ToString();
         maat.Add( punt1 );
         maat.Add( PP( maatvoering.XLine2Point ) );
         maat.SchaalSet = new DhGeSchaalSet( true );
         maat.WeergaveStatus = WeergaveStatusType.Verplicht;

         DhGeLijnStijl maatlijnStijl = new DhGeLijnStijl();
         maat.MaatlijnStijl = maatlijnStijl;
         maat.MaatlijnStijl.Add( new DhGeSchaalLijnStijl( Color.Red, new DhGeSchaalSet( true ) ) { Dikte = 0.18 } );

         DhGeTekstStijl tekstStijl = new DhGeTekstStijl();
         tekstStijl.AchtergrondWissen = true;
         tekstStijl.Kleur = GeefKleur( maatvoering.Dimclrt );

         tekstStijl.HoogteInMm = maatvoering.Dimtxt;
         using( DimStyleTableRecord dimStyleTableRecord = transaction.GetObject( maatvoering.DimensionStyle, OpenMode.ForRead ) as DimStyleTableRecord )
         {
            if( dimStyleTableRecord != null )
            {
               using( TextStyleTableRecord textStyleTableRecord = transaction.GetObject( dimStyleTableRecord.Dimtxsty, OpenMode.ForRead ) as TextStyleTableRecord )
               {
                  if( textStyleTableRecord != null )
                  {
                     tekstStijl.FontNaam = textStyleTableRecord.Font.TypeFace;
                  }
               }

               // The measurement is truncated to the style's Dimdec decimals. For example 1234.567
               // with Dimdec 0 shows "1,234" in a culture that uses a comma for groups.
               punt1.Tekst = DecimalPlaceNoRounding( maatvoering.Measurement, dimStyleTableRecord.Dimdec );
            }
         }

         maat.TekstStijl = tekstStijl;
         doelModel.Add( maat );
      }

      /// <summary>
      /// Maps a layer to a target layer by name only. A layer name containing "wall" in any case,
      /// for example "A-Wall-Ext", gives "NLSfb 21", and every other name gives "NLSfb".
      /// </summary>
      DhGeLaag GeefLayerAlsDhgLayer( Autodesk.AutoCAD.DatabaseServices.Entity ent )
      {
         string sLayerNaam = ent.Layer.ToLower();
         string lang = "NLSfb";

         if( sLayerNaam.Contains( "wall" ) )
         {
            lang = lang + " 21";
         }

         return new DhGeLaag( lang );
      }

      /// <summary>
      /// Resolves an entity's display colour. Colour index 256 means ByLayer, so the colour is
      /// taken from the layer record, and black is used if the record cannot be opened. An ACI
      /// colour is then looked up in the ACI table; any other colour uses its RGB components
      /// directly.
      /// </summary>
      Color GeefLayerKleur( Autodesk.AutoCAD.DatabaseServices.Entity ent )
      {
         Autodesk.AutoCAD.Colors.EntityColor ec = ent.EntityColor;
         if( ent.ColorIndex != 256 )
         {
               ec = ent.EntityColor;
            }
         else
         {
            using( LayerTableRecord lr = transaction.GetObject( ent.LayerId, OpenMode.ForRead ) as LayerTableRecord )
            {
               if( lr == null )
                  return Color.Black;
               ec = lr.EntityColor;
            }
         }
      
         if( ec.IsByAci )
         {
            // LookUpRgb returns a packed 0xRRGGBB int. After normalising to little-endian, byte 0
            // is blue, byte 1 green and byte 2 red; for example 0xFF8000 gives r=255, g=128, b=0.
            Byte[] bytes = BitConverter.GetBytes( Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb( Convert.ToByte( ec.ColorIndex ) ) );
            if( !BitConverter.IsLittleEndian )
               Array.Reverse( bytes );
            int r = bytes[2];
            int g = bytes[1];
            int b = bytes[0];
            return Color.FromArgb( r, g, b );
         }
         return Color.FromArgb( (int)ec.Red, (int)ec.Green, (int)ec.Blue );
      }

      /// <summary>
      /// Resolves the colour of the entity or its layer, step for step the same as GeefLayerKleur,
      /// and returns a Color.
      /// </summary>
      Color GeefLayerLineWeigth( Autodesk.AutoCAD.DatabaseServices.Entity ent )
      {
         Autodesk.AutoCAD.Colors.EntityColor ec = ent.EntityColor;
         if( ent.ColorIndex != 256 )
         {
            ec = ent.EntityColor;
         }
         else
         {
            using( LayerTableRecord lr = transaction.GetObject( ent.LayerId, OpenMode.ForRead ) as LayerTableRecord )
            {
               if( lr == null )
                  return Color.Black;
               ec = lr.EntityColor;
            }
         }

         if( ec.IsByAci )
         {
            Byte[] bytes = BitConverter.GetBytes( Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb( Convert.ToByte( ec.ColorIndex ) ) );
            if( !BitConverter.IsLittleEndian )
               Array.Reverse( bytes );
            int r = bytes[2];
            int g = bytes[1];
            int b = bytes[0];
            return Color.FromArgb( r, g, b );
         }
         return Color.FromArgb( (int)ec.Red, (int)ec.Green, (int)ec.Blue );
      }

      /// <summary>
      /// Converts an AutoCAD Color object, used here for the dimension text colour. Any index other
      /// than 256 returns the RGB components directly; for index 256 the ACI branch decodes the
      /// looked-up value with the same byte order as GeefLayerKleur.
      /// </summary>
      Color GeefKleur( Autodesk.AutoCAD.Colors.Color kleur )
      {
         if( kleur.ColorIndex != 256 )
         {
            return Color.FromArgb( (int)kleur.Red, (int)kleur.Green, (int)kleur.Blue );
         }
         else if( kleur.IsByAci )
         {
            Byte[] bytes = BitConverter.GetBytes( Autodesk.AutoCAD.Colors.EntityColor.LookUpRgb( Convert.ToByte( kleur.ColorIndex ) ) );
            if( !BitConverter.IsLittleEndian )
               Array.Reverse( bytes );
            int r = bytes[2];
            int g = bytes[1];
            int b = bytes[0];
            return Color.FromArgb( r, g, b );
         }

         return Color.FromArgb( (int)kleur.Red, (int)kleur.Green, (int)kleur.Blue );
      }

      /// <summary>
      /// A line becomes a two-point polyline, placed with a lineweight-based code and a layer
      /// derived from its layer name.
      /// </summary>
      void Converteer( Autodesk.AutoCAD.DatabaseServices.Line lijn, DhGeElementen doelModel )
      {
         if( lijn == null )
            return;

         if( doelModel == null )
            return;

         DhGePolylijn polylijn = new DhGePolylijn( PP( lijn.StartPoint ), PP( lijn.EndPoint ) );

         string sCode = bepaalCodeUitLineWeight( lijn );
         var p = new DhGeSchaalSet( true );
         var p1 = new DhGe2DLijnvormigePlaatsing( sCode, polylijn, p );
         p1.SchaalSet = new DhGeSchaalSet( true );
         p1.Laag = GeefLayerAlsDhgLayer( lijn );

         doelModel.Add( p1 );
      }

      /// <summary>
      /// An elliptical arc becomes a single ellipse segment from the centre, major axis direction,
      /// both radii and the start and end parameters, drawn about +Z.
      /// </summary>
      void Converteer( Ellipse ovaal, DhGeElementen doelModel )
      {
         if( ovaal == null )
            return;

         if( doelModel == null )
            return;

         Point3d c = ovaal.Center;
         DhGeEllipsSegment sg = new DhGeEllipsSegment( PP( c ), VV( ovaal.MajorAxis ), ovaal.MajorRadius, ovaal.MinorRadius, ovaal.StartAngle, ovaal.EndAngle, DhGeRichting.ZAs(), true );
         DhGePolylijn polylijn = new DhGePolylijn();
         try
         {
            // Reading MiddelPunt is a probe: if the segment cannot produce its middle point, the
            // ellipse is dropped and nothing is added.
            var p3 = sg.MiddelPunt;
         }
         catch( System.Exception )
         {
            return;
         }
         polylijn.Add( sg );

         string sCode = bepaalCodeUitLineWeight( ovaal );
         var p = new DhGeSchaalSet( true );
         var p1 = new DhGe2DLijnvormigePlaatsing( sCode, polylijn, p );
         p1.SchaalSet = new DhGeSchaalSet( true );
         p1.Laag = GeefLayerAlsDhgLayer( ovaal );

         doelModel.Add( p1 );
      }

      /// <summary>
      /// A spline is approximated by AutoCAD as a polyline and only that polyline's vertex
      /// positions are copied, in order, into the target polyline.
      /// </summary>
      void Converteer( Autodesk.AutoCAD.DatabaseServices.Spline spline, DhGeElementen doelModel )
      {
         if( spline == null )
            return;

         if( doelModel == null )
            return;

         Autodesk.AutoCAD.DatabaseServices.Polyline plinefromspline = spline.ToPolyline() as Autodesk.AutoCAD.DatabaseServices.Polyline;

         if( plinefromspline == null )
            return;

         // Copying the colour and layer lets the lineweight lookup below resolve ByLayer against
         // the spline's layer; the target layer is still taken from the spline itself.
         plinefromspline.ColorIndex = spline.ColorIndex;
         plinefromspline.LayerId = spline.LayerId;

         DhGePunten pnts = new DhGePunten();
         for( int nVXctr = 0; nVXctr < plinefromspline.NumberOfVertices; nVXctr++ )
         {
            pnts.Add( PP( plinefromspline.GetPoint3dAt( nVXctr ) ) );
         }

         DhGePolylijn polylijn = new DhGePolylijn( pnts );

         string sCode = bepaalCodeUitLineWeight( plinefromspline );
         var p = new DhGeSchaalSet( true );
         var p1 = new DhGe2DLijnvormigePlaatsing( sCode, polylijn, p );
         p1.SchaalSet = new DhGeSchaalSet( true );
         p1.Laag = GeefLayerAlsDhgLayer( spline );

         doelModel.Add( p1 );
      }

      /// <summary>
      /// A lightweight polyline is copied vertex by vertex as straight segments; bulge values
      /// between the vertices are not read.
      /// </summary>
      void Converteer( Polyline pline, DhGeElementen doelModel )
      {
         if( pline == null )
            return;

         if( doelModel == null )
            return;

         DhGePunten pnts = new DhGePunten();
         for( int nVXctr = 0; nVXctr < pline.NumberOfVertices; nVXctr++ )
         {
            pnts.Add( PP( pline.GetPoint3dAt( nVXctr ) ) );
         }

         DhGePolylijn polylijn = new DhGePolylijn( pnts );

         string sCode = bepaalCodeUitLineWeight( pline );
         var p = new DhGeSchaalSet( true );
         var p1 = new DhGe2DLijnvormigePlaatsing( sCode, polylijn, p );
         p1.SchaalSet = new DhGeSchaalSet( true );
         p1.Laag = GeefLayerAlsDhgLayer( pline );

         doelModel.Add( p1 );
      }

      /// <summary>
      /// Returns the base code unless the entity's colour is ByLayer (index 256). In that case the
      /// code becomes base + '_' + the resolved colour's Name, and the definition is created in
      /// that colour on first use. For example a red layer colour built with FromArgb gives
      /// "okevlak_ffff0000". Later entities with the same colour reuse the existing definition.
      /// </summary>
      string bepaalCodeUitKleur( Autodesk.AutoCAD.DatabaseServices.Entity pEnt, bool lijncode = true )
      {
         string modelcode = tijdelijkeCodeLijn;
         if( !lijncode )
         {
            modelcode = tijdelijkeCodeVlak;
         }
         if( pEnt.ColorIndex == 256 )
         {
            var kleur = GeefLayerKleur( pEnt );
            string kleurNaam = kleur.Name;
            IDhGeModelDefinitie model = null;
            if( DoelDatabase.ModelDefinities.Where( x => x.Code == modelcode + '_' + kleurNaam ).Count() != 0 )
            {
               model = DoelDatabase.ModelDefinities.Where( x => x.Code == modelcode + '_' + kleurNaam ).First();
            }

            if( model == null )
            {
               if( lijncode )
               {
                  MaakBasisDefinitieLijnVormig( modelcode + '_' + kleurNaam, kleur );
               }
               else
               {
                  MaakBasisDefinitieVlakVormig( modelcode + '_' + kleurNaam, kleur );
               }
               modelcode = modelcode + '_' + kleurNaam;
            }
            else
            {
               modelcode = model.Code;
            }
         }
         return modelcode;
      }

      /// <summary>
      /// Builds a code from the lineweight in hundredths of a millimetre; for example 0.25 mm gives
      /// "okelijn_25". The definition, with that thickness, is created only for line codes on first
      /// use and is reused afterwards. For a surface code with no match, the base code is returned
      /// unchanged.
      /// </summary>
      string bepaalCodeUitLineWeight( Autodesk.AutoCAD.DatabaseServices.Entity pEnt, bool lijncode = true )
      {
         string modelcode = tijdelijkeCodeLijn;
         if( !lijncode )
         {
            modelcode = tijdelijkeCodeVlak;
         }

         double dikte = BepaalPendikteUitLineWeight( pEnt );
         // The cast truncates, so the suffix is the whole number of hundredths.
         string kleurNaam = ( (int)( dikte * 100 ) ).ToString();
         IDhGeModelDefinitie model = null;
         if( DoelDatabase.ModelDefinities.Where( x => x.Code == modelcode + '_' + kleurNaam ).Count() != 0 )
         {
            model = DoelDatabase.ModelDefinities.Where( x => x.Code == modelcode + '_' + kleurNaam ).First();
         }

         if( model == null )
         {
            if( lijncode )
            {
               MaakBasisDefinitieLijnVormig( modelcode + '_' + kleurNaam, null, dikte );
               modelcode = modelcode + '_' + kleurNaam;
            }
         }
         else
         {
            modelcode = model.Code;
         }
         return modelcode;
      }

      /// <summary>
      /// Returns the pen thickness in millimetres. LineWeight values are in hundredths of a
      /// millimetre, so LineWeight050 (50) gives 0.5. ByLineWeightDefault, ByBlock, a null entity,
      /// an unreadable layer or a layer with a negative (non-explicit) weight all give the default
      /// 18, that is 0.18.
      /// </summary>
      double BepaalPendikteUitLineWeight( Autodesk.AutoCAD.DatabaseServices.Entity pEnt )
      {
         double dikte = ( 18 / 100.0 );

         if( pEnt == null )
            return dikte;

         int schuifjdikte = 18;
         LineWeight lw = pEnt.LineWeight;
         switch( pEnt.LineWeight )
         {
            case LineWeight.ByLineWeightDefault:
            case LineWeight.ByBlock:
               break;
            case LineWeight.ByLayer:
               using( LayerTableRecord lr = transaction.GetObject( pEnt.LayerId, OpenMode.ForRead ) as LayerTableRecord )
               {
                  if( lr == null )
                     return dikte;
                  // Negative layer weights are the special By... values, so only real weights
                  // replace the default.
                  if( (int)lr.LineWeight >= 0 )
                     schuifjdikte = (int)lr.LineWeight;
               }
               break;
            default:
               schuifjdikte = (int)lw;
               break;
         }
         dikte = schuifjdikte / 100.0;

         return dikte;
      }

      /// <summary>
      /// A block reference is placed as a fixed-shape placement under a code that starts as the
      /// block name. The block record is converted recursively into a definition only if no
      /// definition with the final code exists yet, so each block is built once. The placement
      /// rotates about the reference's normal by its Rotation and then moves to its Position; scale
      /// factors are not read.
      /// </summary>
      void Converteer( BlockReference insert, DhGeElementen doelModel )
      {
         if( insert == null )
            return;

         if( doelModel == null )
            return;
         // copy origineel model naar doelModel, met transformatie
         {
            string mogelijkeNieuweCode = insert.Name;

            // mogelijkeNieuweCode is passed by ref, so the code used below is whatever value the
            // call leaves in it.
            HandelBcbPlaatsingAf( insert, doelModel, ref mogelijkeNieuweCode );
            if( DoelDatabase.ModelDefinities.Where( x => x.Code == mogelijkeNieuweCode ).Count() == 0 )
            {
               DhGe2DVormvasteDefinitie model = new DhGe2DVormvasteDefinitie( mogelijkeNieuweCode );

               var blok = transaction.GetObject( insert.BlockTableRecord, OpenMode.ForRead ) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
               // Recursion goes through the BlockTableRecord overload, so nested references inside
               // the block are handled the same way.
               Converteer( blok, model );
               DoelDatabase.ModelDefinities.Add( model );
            }

            var tmat = new DhGeTransformatie();
            // Rotation is applied before translation so that the block turns about its own base
            // point.
            tmat.Roteer( VV( insert.Normal ), insert.Rotation );
            tmat.Verplaats( PP( insert.Position ) );
            var p = new DhGe2DVormvastePlaatsing( mogelijkeNieuweCode, tmat, new DhGeSchaalSet( true ) );
            doelModel.Add( p );
         }
      }

      /// <summary>
      /// Source database for all lookups; it is null outside a running Converteer.
      /// </summary>
      Database BronDatabase
      {
         get
         {
            return mAcadDatabase;
         }
      }

      /// <summary>
      /// Target geometry that receives every definition and style; it is null outside a running
      /// Converteer.
      /// </summary>
      DhGeGeometrie DoelDatabase
      {
         get
         {
            return mDhgDatabase;
         }
      }

      /// <summary>
      /// Lower-case accessor for the shared transaction used by every GetObject call.
      /// </summary>
      Transaction transaction
      {
         get
         {
            return mTransaction;
         }
      }

      /// <summary>
      /// Aborts the open transaction, if any, and returns false so callers can return its result
      /// directly.
      /// </summary>
      bool AfbrekenEnOpruimen()
      {
         if( mTransaction != null )
         {
            mTransaction.Abort();
         }

         return false;
      }
   }
}
