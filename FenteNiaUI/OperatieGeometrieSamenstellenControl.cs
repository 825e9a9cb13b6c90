/*
 * Edits a geometry-composition operation through a result-expression text box and a grid of
 * section mappings. Toon fills the UI from the first operation in ObjectIn. On a record action,
 * VoerAktieUit writes the text and grid back into the operation and mapping taken from the
 * action's context. Insert and remove actions add or drop grid rows. Dropping a variable on the
 * grid either raises an insert action or writes the variable's expression name into a cell, and
 * selection changes are reported to the grandparent control, which can veto them.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using LorsaLin;
using DhBasisUI;
using EldaRio;
using DhGrid;
using FenteNia;
using DhGeometrie;
using DhAlfaGeometrie;
using BelroRia;
using DhAfbeeldstijl;

namespace FenteNiaUI
{
   public class OperatieGeometrieSamenstellenControl : DhWinControl
   {
      private System.Windows.Forms.Label label4;
      private DhSnedeGrid SnedeGrid;
      private System.Windows.Forms.Label label11;
      private System.Windows.Forms.Label label9;
      private FenteNiaExpressieTextBox ResultaatTextBox;
      private System.ComponentModel.Container components;

      /// <summary>
      /// While true, VoorSelectie and NaSelectie return at once, so grid selection changes are not
      /// passed to the info control; the constructor starts it as false.
      /// </summary>
      private bool mBenDoof;

      // Vul de UI aan de hand van ObjectIn
      public override void Toon()
      {         
         // ObjectIn must be a DhReOperaties whose first entry is the geometry-composition
         // operation; otherwise the as casts yield null and the indexer or OperatieNaarDialoog
         // throws.
         DhReOperatieGeometrieSamenstellen GeoSamenOpBT = ( ObjectIn as DhReOperaties )[ 0 ] as DhReOperatieGeometrieSamenstellen;

         OperatieNaarDialoog( GeoSamenOpBT );
      }

      // Kopieer UI naar de operatie in de context
      public override bool VoerAktieUit( DhAktieObject Aktie )
      {
         // Only the record action copies UI data back; every other action is accepted unchanged by
         // returning true.
         if ( Aktie is EldaRio.DhAktieOpnemen )
         {
            DhContext Context = Aktie.NaAktie as DhContext;

            // Lees gegevens uit de UI;
            DhReOperatieGeometrieSamenstellen GeoSamenOpBT = ( Context[ "DhReOperaties" ] as DhReOperaties )[ 0 ] as DhReOperatieGeometrieSamenstellen;
            // This mapping may be null, in which case only the result expression is written.
            DhReSnedeMappings RegelBT = Context[ "DhReSnedeMappings" ] as DhReSnedeMappings;

            return DialoogNaarOperatie( GeoSamenOpBT, RegelBT );
         }

         return true;
      }

      public override void VerwerkAktieVisueel( DhAktieObject Aktie )
      {
         // Mirrors model changes into the grid: an inserted or removed section mapping adds or
         // removes a row, and other action types or payloads are ignored.
         if ( Aktie is DhAktieInvoegen )
         {
            DhAktieInvoegen AktieInvoegen = Aktie as DhAktieInvoegen;

            if ( AktieInvoegen.InTeVoegen is DhReSnedeMappings )
            {
               SnedeMappingsInvoegen( AktieInvoegen.InTeVoegen as DhReSnedeMappings );
            }
         }
         else if ( Aktie is DhAktieVerwijderen )
         {
            DhAktieVerwijderen AktieVerwijderen = Aktie as DhAktieVerwijderen;

            if ( AktieVerwijderen.TeVerwijderen is DhReSnedeMappings )
            {
               SnedeMappingsVerwijderen( AktieVerwijderen.TeVerwijderen as DhReSnedeMappings );
            }
         }
      }

      public OperatieGeometrieSamenstellenControl()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();

         mBenDoof = false;
      }

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if ( disposing )
         {
            if ( this.components != null )
            {
               this.components.Dispose();
            }
         }
         base.Dispose( disposing );
      }

      #region Component Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.label4 = new System.Windows.Forms.Label();
         this.label11 = new System.Windows.Forms.Label();
         this.label9 = new System.Windows.Forms.Label();
         this.ResultaatTextBox = new FenteNiaExpressieTextBox();
         this.SnedeGrid = new FenteNiaUI.DhSnedeGrid();
         this.SuspendLayout();
         // 
         // label4
         // 
         this.label4.AutoSize = true;
         this.label4.Location = new System.Drawing.Point( 8, 3 );
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size( 121, 13 );
         this.label4.TabIndex = 11;
         this.label4.Text = "Geometrie Samenstellen";
         // 
         // label11
         // 
         this.label11.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
         this.label11.Location = new System.Drawing.Point( 237, 45 );
         this.label11.Name = "label11";
         this.label11.Size = new System.Drawing.Size( 16, 16 );
         this.label11.TabIndex = 25;
         this.label11.Text = ":=";
         // 
         // label9
         // 
         this.label9.Location = new System.Drawing.Point( 9, 19 );
         this.label9.Name = "label9";
         this.label9.Size = new System.Drawing.Size( 64, 16 );
         this.label9.TabIndex = 24;
         this.label9.Text = "Resultaat:";
         // 
         // ResultaatTextBox
         // 
         this.ResultaatTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                     | System.Windows.Forms.AnchorStyles.Right ) ) );
         this.ResultaatTextBox.Location = new System.Drawing.Point( 11, 35 );
         this.ResultaatTextBox.Name = "ResultaatTextBox";
         this.ResultaatTextBox.Size = new System.Drawing.Size( 220, 20 );
         this.ResultaatTextBox.TabIndex = 23;
         this.ResultaatTextBox.OverschrijfBijDrop = true;
         // 
         // SnedeGrid
         // 
         this.SnedeGrid.AllowDrop = true;
         this.SnedeGrid.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                     | System.Windows.Forms.AnchorStyles.Left )
                     | System.Windows.Forms.AnchorStyles.Right ) ) );
         this.SnedeGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.SnedeGrid.GeoKleiOperatie = null;
         this.SnedeGrid.Location = new System.Drawing.Point( 11, 61 );
         this.SnedeGrid.MultiselectieToestaan = false;
         this.SnedeGrid.Name = "SnedeGrid";
         this.SnedeGrid.NullTekst = "<geen waarde>";
         this.SnedeGrid.Size = new System.Drawing.Size( 242, 159 );
         this.SnedeGrid.TabIndex = 17;
         this.SnedeGrid.DragEnter += new System.Windows.Forms.DragEventHandler( this.SnedeGrid_DragEnter );
         this.SnedeGrid.DragDrop += new System.Windows.Forms.DragEventHandler( this.SnedeGrid_DragDrop );
         this.SnedeGrid.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate( this.NaSelectie );
         this.SnedeGrid.SelectieVeranderend += new DhGrid.DhBasisGrid.SelectieVeranderendDelegate( this.VoorSelectie );
         // 
         // OperatieGeometrieSamenstellenControl
         // 
         this.Controls.Add( this.label11 );
         this.Controls.Add( this.label9 );
         this.Controls.Add( this.ResultaatTextBox );
         this.Controls.Add( this.SnedeGrid );
         this.Controls.Add( this.label4 );
         this.MinimumSize = new System.Drawing.Size( 0, 160 );
         this.Name = "OperatieGeometrieSamenstellenControl";
         this.Size = new System.Drawing.Size( 256, 223 );
         this.ResumeLayout( false );
         this.PerformLayout();

      }
      #endregion

      private void VoorSelectie( object sender, GridSelectieCancelArgs e )
      {
         if ( mBenDoof )
            return;

         var SelCancel = new System.ComponentModel.CancelEventArgs();

         // Lets the info control veto the change; its Cancel flag is copied onto the grid's event
         // so the grid keeps the current row.
         GeefInfoControl().OnBeforeSelection( SelCancel );

         e.Cancel = SelCancel.Cancel;
      }

      private void NaSelectie( object sender, GridSelectieArgs Args )
      {
         if ( mBenDoof )
            return;

         // SnedeMapping opzoeken
         DhWinControl Control                = GeefInfoControl();
         Control.NaamObjectUit               = "DhReSnedeMappings";
         // The active row is turned into a record index before the mapping is fetched, because row
         // and record numbers need not match; OnAfterSelection then tells the info control the
         // selected object changed.
         Control.ObjectUit                   = SnedeGrid.GeefSnedeMappings( ( SnedeGrid as DhRijGrid ).VanRijNaarRecordIndex( Args.ActieveRij ) );
         EventArgs tEventArgs                = new EventArgs();
         Control.OnAfterSelection( tEventArgs );
      }

      private void SnedeGrid_DragDrop( object sender, DragEventArgs e )
      {
         // Anything that is not a variable leaves Var null, and the drop has no effect.
         DhReVariabele Var = DhBasisKlembord.DragDropRead( e.Data ) as DhReVariabele;

         if ( Var != null )
         {
            int Rij, Kolom;

            Point Celpunt = new Point( e.X, e.Y );

            SnedeGrid.GeefCel( Celpunt, out Rij, out Kolom );

            // A drop on row 0 or above the rows requests a new mapping: the grid is not edited
            // here, but an insert action carrying a mapping named after the variable is raised,
            // and the row appears later through VerwerkAktieVisueel.
            if ( Rij <= 0 )
            {
               // Virtuele gebruiker wil een nieuw regel aanmaken
               DhReOperatieGeometrieSamenstellen GeoSamenOpBT = ( ObjectIn as DhReOperaties )[ 0 ] as DhReOperatieGeometrieSamenstellen;

               DhAktieInvoegen AktieInvoegen = new DhAktieInvoegen();

               DhReSnedeMappings Mapping = new DhReSnedeMappings();
               Mapping.GeometrieVariabele = Var.Naam;

               AktieInvoegen.InTeVoegen = Mapping;
               AktieInvoegen.ObjectWaar = GeoSamenOpBT;

               var tEventArgs = new DhAktieEventArgs();
               tEventArgs.Aktie = AktieInvoegen;

               OnAktie( this, tEventArgs );
            }
            else
            {
               // Field 0 holds the mapping name itself, so a drop there replaces the cell text
               // while drops on other fields append to it.
               const int MappingsKolom = 0;

               // Virtuele gebruiker wil iets in een cel kopieeren
               // Zoek wat de actieve rij is.

               int ActieveRij = -1;
               // The first selected row counts as active; with no selection ActieveRij stays -1
               // and so always differs from the drop row.
               List<int> Selectie = SnedeGrid.GeefSelectie();

               if ( Selectie.Count > 0 )
                  ActieveRij = Selectie[ 0 ];

               int RecordIndex;
               int VeldIndex;

               (SnedeGrid as DhVeldRecordGrid).VanRijKolomIndicesNaarRecordVeldIndices( Rij, Kolom, out RecordIndex, out VeldIndex );
               // Dropping on a row other than the selected one first records the dialog state,
               // marks that row's mapping as current, then selects the row, all before the cell is
               // changed below.
               if ( ActieveRij != Rij )
               {
                  // De geselecteerde rij is niet de rij waarop gedropt wordt, dus wordt die rij eerst geselecteerd

                  FenteNia.DhReSnedeMappings Mapping = SnedeGrid.GeefSnedeMappings( RecordIndex );

                  // Zorg dat de virtuele gebruiker weet dat hij op de nieuwe rij geselecteerd moet staan
                  Dialoog.MaakOpname();
                  Dialoog.ZetHuidig( "DhReSnedeMappings", Mapping );

                  // Selecteer de nieuwe rij
                  SnedeGrid.SelecteerRij( Rij, true, true );
               }

               DhBasisGrid.IData Data = (SnedeGrid as DhVeldRecordGrid).HaalData( RecordIndex, VeldIndex );

               // Only text cells take the dropped name; other cell kinds ignore the drop.
               if ( Data.CelSoort == CelSoorten.Tekst )
               {
                  // Geef de tekst die gedropt is
                  string Text = null;

                  if ( VeldIndex == MappingsKolom )
                  {
                     Text = Var.NaamInExpressie;
                  }
                  else
                  {
                     Text = Data.Waarde as string;

                     // Appends the dropped name to the cell's existing text, inserting a single
                     // space only when the text is non-empty and doesn't already end in one. For
                     // example, "a" becomes "a x", while "a " and "" become "a x" and "x". A
                     // null cell value is treated as an empty cell.
                     if ( !string.IsNullOrEmpty( Text ) && Text[ Text.Length - 1 ] != ' ' )
                        Text += " ";

                     Text += Var.NaamInExpressie;
                  }

                  Data.Waarde = Text;
               }
            }
         }
      }

      private void SnedeGrid_DragEnter( object sender, DragEventArgs e )
      {
         System.Windows.Forms.IDataObject DOb = e.Data;

         // The effect stays None, showing a no-drop cursor, unless the data passes the clipboard
         // check and reads back as a variable, in which case Copy is offered.
         e.Effect = DragDropEffects.None;

         if ( DhBasisKlembord.DragDropCheck( DOb ) && DhBasisKlembord.DragDropRead( DOb ) is DhReVariabele )
         {
            e.Effect = DragDropEffects.Copy;
         }
      }

      #region XmlReadWrite
      public override void XmlWrite( XmlTextWriter xmlOut )
      {
         base.XmlWriteIntro( xmlOut );

         // Written as an attribute only; XmlRead does not check it.
         int Versie = 1;

         xmlOut.WriteStartElement( "GridKolomBreedten" );
         xmlOut.WriteAttributeString( "Versie", Versie.ToString() );
         // One KolomBreedte child is written per grid column, and the count goes in Aantal so the
         // reader can limit how many it applies.
         int AantalKolomBreedten = SnedeGrid.AantalKolommen;
         xmlOut.WriteAttributeString( "Aantal", AantalKolomBreedten.ToString() );
         for ( int teller = 0; teller < AantalKolomBreedten; teller++ )
         {
            int szKolomBreedte = SnedeGrid.GeefKolomBreedte( teller );
            xmlOut.WriteElementString( "KolomBreedte", szKolomBreedte.ToString() );
         }
         xmlOut.WriteEndElement();

         xmlOut.WriteEndElement();
         xmlOut.WriteEndElement();
      }

      public override void XmlRead( XmlTextReader xmlIn )
      {
         if ( !base.XmlReadIntro( xmlIn ) )
            return;

         // StartElement = TagNaam of XmlTextReader::Name
         xmlIn.Read();
         if ( !xmlIn.IsEmptyElement )
         {
            int StartElementDiepte = xmlIn.Depth;
            // Visits every node deeper than the start element; elements other than
            // GridKolomBreedten fall to the default case and are skipped.
            while ( xmlIn.Read() && xmlIn.Depth > StartElementDiepte )
            {
               switch ( xmlIn.Name )
               {
                  case "GridKolomBreedten":
                     // Convert.ToInt32 turns a missing attribute (null) into 0, so no widths are
                     // restored.
                     int AantalKolomBreedten = System.Convert.ToInt32( xmlIn.GetAttribute( "Aantal" ) );
                     // Caps the count at the grid's current column count, e.g. 5 saved widths for
                     // a 3-column grid restores only the first 3.
                     if ( AantalKolomBreedten > ( SnedeGrid.AantalKolommen ) )
                        AantalKolomBreedten = ( SnedeGrid.AantalKolommen );

                     for ( int teller = 0; teller < AantalKolomBreedten; teller++ )
                     {
                        // Each call consumes one KolomBreedte element; non-numeric text makes
                        // Convert.ToInt32 throw a FormatException.
                        int szKolomBreedte = System.Convert.ToInt32( xmlIn.ReadElementString() );
                        SnedeGrid.ZetKolomBreedte( teller, szKolomBreedte );
                     }
                     break;
                  default:
                     break;
               }
            }
         }
         // EindElement = /TagNaam of XmlTextReader::Name
         xmlIn.Read();
      }

      #endregion

      #region Privates
      // @PRE Is Verbonden met Bestek
      // @POST Alles wat gevraagd wordt wordt weer ingevuld aan de hand van
      // de verbonden gegeven.

      private bool DialoogNaarOperatie( DhReOperatieGeometrieSamenstellen OperatieBT, DhReSnedeMappings Regel )
      {
         // The result expression is stored first, so with a null mapping this is the only change
         // and the call still succeeds.
         OperatieBT.SamengesteldeGeometrie = ResultaatTextBox.Text;

         if ( Regel == null )
            return true;

         // The grid's success flag becomes the result of VoerAktieUit.
         return SnedeGrid.LeesSnedeMappings( Regel );
      }


      private void OperatieNaarDialoog( DhReOperatieGeometrieSamenstellen OperatieBT )
      {
         ResultaatTextBox.Text = OperatieBT.SamengesteldeGeometrie;

         // The grid must receive the operation before Toon, because it builds its rows from it.
         SnedeGrid.GeoKleiOperatie = OperatieBT;

         SnedeGrid.Toon();

         // Om de selectie te vullen met NULL
         DhWinControl Control = GeefInfoControl();
         Control.NaamObjectUit = "DhReSnedeMappings";
         Control.ObjectUit = null;
         EventArgs tEventArgs = new EventArgs();
         Control.OnAfterSelection( tEventArgs );
      }

      private void SnedeMappingsInvoegen( DhReSnedeMappings Regel )
      {
         SnedeGrid.VoegRijToe( Regel );
      }

      private void SnedeMappingsVerwijderen( DhReSnedeMappings Regel )
      {
         SnedeGrid.VerwijderSnedeMappings( Regel );
      }

      private DhWinControl GeefInfoControl()
      {
         // The info control is the grandparent; with fewer than two parent levels this throws, and
         // a grandparent that is not a DhWinControl gives null.
         return Parent.Parent as DhWinControl;
      }

      #endregion
   }
}
