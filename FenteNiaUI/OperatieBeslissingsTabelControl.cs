/*
 * Shows the first operation of the incoming operations list as a decision table in a grid and
 * keeps the grid and the model in step. Toon loads the operation into the grid and tells the info
 * control that no rule is selected. VoerAktieUit copies grid contents back into a rule when a
 * DhAktieOpnemen arrives. VerwerkAktieVisueel replays insert, delete, swap and paste actions on
 * the grid. Grid selection changes are passed to the control two parents up, which may veto them.
 * Dropped variables either go into a cell expression or are raised as an insert action, and column
 * widths are persisted in the style XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using LorsaLin;
using DhBasisUI;
using EldaRio;
using DhGrid;
using DhGeometrieBewerkingen;

using FenteNia;

namespace FenteNiaUI
{
	public class OperatieBeslissingsTabelControl : DhWinControl
	{
		private Label label4;
		private DhBeslissingsGrid BeslissingsGrid;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// When true, VoorSelectie and NaSelectie return at once without notifying the info
		/// control.
		/// </summary>
		private bool mBenDoof;

		public OperatieBeslissingsTabelControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			mBenDoof = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this.BeslissingsGrid = new FenteNiaUI.DhBeslissingsGrid();
			this.SuspendLayout();
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(8, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 16);
			this.label4.TabIndex = 11;
			this.label4.Text = "Beslissingstabel";
			//
			// BeslissingsGrid
			//
			this.BeslissingsGrid.AllowDrop = true;
			this.BeslissingsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.BeslissingsGrid.BeslissingsTabelOperatie = null;
			this.BeslissingsGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.BeslissingsGrid.Location = new System.Drawing.Point(11, 27);
			this.BeslissingsGrid.MultiselectieToestaan = false;
			this.BeslissingsGrid.Name = "BeslissingsGrid";
			this.BeslissingsGrid.NullTekst = "<geen waarde>";
			this.BeslissingsGrid.Size = new System.Drawing.Size(208, 130);
			this.BeslissingsGrid.TabIndex = 17;
			this.BeslissingsGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.BeslissingsGrid_DragDrop);
			this.BeslissingsGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.BeslissingsGrid_DragEnter);
			this.BeslissingsGrid.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate(this.NaSelectie);
			this.BeslissingsGrid.SelectieVeranderend += new DhGrid.DhBasisGrid.SelectieVeranderendDelegate(this.VoorSelectie);
			this.BeslissingsGrid.WaardewijzigingGestart += new DhGrid.DhBasisGrid.WaardewijzigingGestartDelegate(this.WaardeWijzigingGestart);
			this.BeslissingsGrid.WaardewijzigingBeeindigd += new DhGrid.DhBasisGrid.WaardewijzigingBeeindigdDelegate(this.WaardeWijzigingBeeindigd);
			//
			// OperatieBeslissingsTabelControl
			//
			this.Controls.Add(this.BeslissingsGrid);
			this.Controls.Add(this.label4);
			this.MinimumSize = new System.Drawing.Size(0, 81);
			this.Name = "OperatieBeslissingsTabelControl";
			this.Size = new System.Drawing.Size(222, 160);
			this.ResumeLayout(false);

		}
		#endregion

		#region DhWinControl overrides

		public override void Toon()
		{
			// Only element 0 of the operations list is edited by this control.
			DhReOperatieBeslissingsTabel BeslissingsTabelOperatie = ((this.ObjectIn as DhReOperaties)[0]) as DhReOperatieBeslissingsTabel;
			OperatieNaarDialoog( BeslissingsTabelOperatie );
		}

		public override bool VoerAktieUit( DhAktieObject Aktie )
		{
			if( Aktie is DhAktieOpnemen )
			{
				DhContext Context = Aktie.NaAktie as DhContext;

				// The operation and the rule come from the action's context, not from ObjectIn.
				DhReOperatieBeslissingsTabel BeslissingsTabelOperatie = ((Context["DhReOperaties"] as DhReOperaties)[0] ) as DhReOperatieBeslissingsTabel;
				DhReBeslissingsRegel Regel = Context["DhReBeslissingsRegel"] as DhReBeslissingsRegel;
				return DialoogNaarOperatie( BeslissingsTabelOperatie, Regel );
			}

			// Actions other than DhAktieOpnemen are accepted without touching the model.
			return true;
		}

		public override void VerwerkAktieVisueel( DhAktieObject Aktie )
		{
			if( Aktie is DhAktieInvoegen )
			{
				DhAktieInvoegen InvoegenAktie = Aktie as DhAktieInvoegen;
					// An inserted rule is appended as the last row; an inserted variable adds a
					// column only when a target object is given.
					if( InvoegenAktie.InTeVoegen is DhReBeslissingsRegel )
					{
						BeslissingsRegelInvoegen( null, InvoegenAktie.InTeVoegen as DhReBeslissingsRegel );
					}
					else if( ( InvoegenAktie.InTeVoegen is DhReVariabele ) && ( InvoegenAktie.ObjectWaar != null ) )
					{
						BeslissingsKolomInvoegen( InvoegenAktie.InTeVoegen as DhReVariabele );
					}

			}
			else if( Aktie is DhAktieVerwijderen )
			{
				DhAktieVerwijderen VerwijderenAktie = Aktie as DhAktieVerwijderen;
					if( VerwijderenAktie.TeVerwijderen is DhReBeslissingsRegel )
					{
						BeslissingsRegelVerwijderen( VerwijderenAktie.TeVerwijderen as DhReBeslissingsRegel );
					}
					else if( ( VerwijderenAktie.TeVerwijderen is DhReVariabele ) && ( VerwijderenAktie.ObjectWaar is DhReOperatieBeslissingsTabel ) )
					{
						BeslissingsKolomVerwijderen( VerwijderenAktie.TeVerwijderen as DhReVariabele );
					}
			}
			else if( Aktie is DhAktieTabelWijzigen )
			{
				DhAktieTabelWijzigen TabelAktie = Aktie as DhAktieTabelWijzigen;
				// Grid row and column indices are one higher than the action's numbers, so
				// swapping rules 0 and 2 swaps grid rows 1 and 3.
				if( TabelAktie.RijWissel )
				{
					// The selection is read before the swap so it can follow the moved row: if row
					// 1 was selected and rows 1 and 3 swap, row 3 is selected afterwards.
					List<int> GeselecteerdeRijen = BeslissingsGrid.GeefSelectie();
					BeslissingsGrid.VerwisselRijen( TabelAktie.Nummer1 + 1, TabelAktie.Nummer2 + 1 );
					if( GeselecteerdeRijen.Count > 0 )
					{
						if( GeselecteerdeRijen[ 0 ] == TabelAktie.Nummer1 + 1 )
						{
							BeslissingsGrid.SelecteerRij( TabelAktie.Nummer2 + 1, true, true );
						}
						else if( GeselecteerdeRijen[ 0 ] == TabelAktie.Nummer2 + 1 )
						{
							BeslissingsGrid.SelecteerRij( TabelAktie.Nummer1 + 1, true, true );
						}
					}
				}
				else
				{
					List<int> GeselecteerdeRijen = BeslissingsGrid.GeefSelectie();
					// Swapping columns leaves rows in place, so the first selected row is selected
					// again afterwards.
					BeslissingsGrid.VerwisselKolommen( TabelAktie.Nummer1 + 1, TabelAktie.Nummer2 + 1 );
					if( GeselecteerdeRijen.Count > 0 )
					{
						BeslissingsGrid.SelecteerRij( GeselecteerdeRijen[ 0 ], true, true );
					}
				}
			}
			else if( Aktie is DhAktiePlakken )
			{
				DhAktiePlakken PlakkenAktie = Aktie as DhAktiePlakken;
				if( PlakkenAktie.NaAktie is DhReBeslissingsRegel )
				{
					// The pasted rule is placed relative to the rule in ObjectWaar; if ObjectWaar
					// is not a rule, the as-cast gives null and the rule is appended.
					BeslissingsRegelInvoegen( PlakkenAktie.ObjectWaar as DhReBeslissingsRegel, PlakkenAktie.NaAktie as DhReBeslissingsRegel );
				}
			}
		}
		#endregion

		#region Eventhandlers

		private void VoorSelectie( object sender, GridSelectieCancelArgs e )
		{
			if( mBenDoof )
				return;

			// The grid's cancel arguments are mapped to CancelEventArgs so the info control can
			// veto the change; its Cancel value is copied back to the grid.
			System.ComponentModel.CancelEventArgs Args = new CancelEventArgs();
			GeefInfoControl().OnBeforeSelection( Args );

			e.Cancel = Args.Cancel;
		}

		private void NaSelectie( object sender, GridSelectieArgs Args )
		{
			if( mBenDoof )
				return;

			DhWinControl InfoControl = GeefInfoControl();

			InfoControl.NaamObjectUit = "DhReBeslissingsRegel";

			// Grid row numbers differ from record numbers, so the active row is converted before
			// the rule is fetched.
			InfoControl.ObjectUit = BeslissingsGrid.GeefBeslissingsRegel( BeslissingsGrid.VanRijNaarRecordIndex( Args.ActieveRij ) );

            System.EventArgs EventArgs = new EventArgs();
			InfoControl.OnAfterSelection( EventArgs );
		}

		/// <summary>
		/// Both the start and the end of a cell edit refresh the main menu toolbar.
		/// </summary>
		private void WaardeWijzigingGestart( object Sender, GridVeranderingArgs Args )
		{
			Dialoog.HoofdMenu.UpdateToolbar();
		}

		private void WaardeWijzigingBeeindigd( object Sender, GridVeranderingArgs Args )
		{
			Dialoog.HoofdMenu.UpdateToolbar();
		}


		private void BeslissingsGrid_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			IDataObject Data = e.Data;
			DhReVariabele Var = DhBasisKlembord.DragDropRead( Data ) as DhReVariabele;

			if( Var != null )
			{
				Point Positie = new Point( e.X, e.Y );
				int RijIndex;
				int KolomIndex;
				BeslissingsGrid.GeefCel( Positie, out RijIndex, out KolomIndex );
				// A drop on row index 0 or lower asks for a new column, but only when the
				// variable's name is not already in TeZettenVariabelen, so a variable never gets a
				// second column.
				if( RijIndex <= 0 )//Drop in bron kolom
				{
					DhReOperatieBeslissingsTabel BeslissingsTabelOperatie = ((this.ObjectIn as DhReOperaties)[0]) as DhReOperatieBeslissingsTabel;
					if( BeslissingsTabelOperatie.TeZettenVariabelen.IndexOf( Var.Naam ) < 0 )
					{
						DhAktieInvoegen EnVoeg = new DhAktieInvoegen();
						EnVoeg.InTeVoegen = Var as IDhBasisObject;
						EnVoeg.ObjectWaar = BeslissingsTabelOperatie as IDhBasisObject;

						DhAktieEventArgs Args = new DhAktieEventArgs();
						Args.Aktie = EnVoeg as DhAktieObject;
						// The grid is not changed here; the insert is raised as an action through
						// OnAktie.
						OnAktie( this, Args );
					}
				}
				else if( ( RijIndex > 0 ) && ( KolomIndex >= 0 ) ) // Beslissingsregel-deel
				{
					// Check is active
					int Actief = -1;
					// The first selected row counts as the active one; -1 means nothing is
					// selected.
					List<int> GeselecteerdeRijen = BeslissingsGrid.GeefSelectie();
					if( GeselecteerdeRijen.Count > 0 )
					{
						Actief = GeselecteerdeRijen[ 0 ];
					}

					// Selecteer de regel
					int RegelNummer, VariabeleNummer;
					// Grid row and column are converted to record and field indices, which
					// HaalData and GeefBeslissingsRegel expect.
					BeslissingsGrid.VanRijKolomIndicesNaarRecordVeldIndices( RijIndex, KolomIndex, out RegelNummer, out VariabeleNummer );
					// When the drop lands on another row, Dialoog.MaakOpname is called and that
					// rule is made current before its row is selected, so the edit goes to the
					// rule under the cursor.
					if( Actief != RijIndex )
					{
						DhReBeslissingsRegel Regel = BeslissingsGrid.GeefBeslissingsRegel( RegelNummer );
						Dialoog.MaakOpname();
						Dialoog.ZetHuidig( "DhReBeslissingsRegel", Regel );
						BeslissingsGrid.SelecteerRij( RijIndex, true, true );
					}

					// Add Drag
					DhBasisGrid.IData GridData = BeslissingsGrid.HaalData( RegelNummer, VariabeleNummer );
					string Uitdrukking = GridData.Waarde as string;
					// The variable name is appended to the cell expression with one separating
					// space. Example: "a >" becomes "a > x"; an empty cell becomes just "x". A
					// null cell value is treated as an empty cell.
					if( !string.IsNullOrEmpty( Uitdrukking )
                        && ( Uitdrukking[ Uitdrukking.Length - 1 ] != ' ' ) )
					{
						Uitdrukking += ' ';
					}
					Uitdrukking += Var.NaamInExpressie;
					GridData.Waarde = Uitdrukking;
				}
			}
		}

		private void BeslissingsGrid_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			IDataObject Data = e.Data;
			e.Effect = DragDropEffects.None;
			if( DhBasisKlembord.DragDropCheck( Data ) && ( DhBasisKlembord.DragDropRead( Data ) as DhReVariabele ) != null )
			{
				e.Effect = DragDropEffects.Copy;
			}
		}	//Einde van grid drag

		#endregion

		#region DhGeometrieObject serialisatie

		/// <summary>
		/// Writes version 1 and at least AantalDefaultKolomBreedtes widths. Existing columns give
		/// their live width, which is also stored as the default; positions beyond them give the
		/// saved default. Example: 3 columns and 5 defaults write 5 widths, 3 live and 2 default.
		/// </summary>
		public override void XmlWrite( XmlTextWriter xmlOut )
		{
			this.XmlWriteIntro( xmlOut );
			int KolommenVersie = 1;	//Versie nummer zodat latere uitbreidingen backward compatibel zijn met oudere versies
			xmlOut.WriteStartElement( "GridKolomBreedten" );
			xmlOut.WriteAttributeString( "Versie", KolommenVersie.ToString() );
			
			int AantalKolommen = BeslissingsGrid.AantalKolommen;
			if( AantalKolommen < BeslissingsGrid.AantalDefaultKolomBreedtes )
				AantalKolommen = BeslissingsGrid.AantalDefaultKolomBreedtes;

			xmlOut.WriteAttributeString( "Aantal", AantalKolommen.ToString() );
			for( int i = 0; i < AantalKolommen; i++ )
			{
				int Breedte = 0;
				if( i < BeslissingsGrid.AantalKolommen )
				{
					Breedte = BeslissingsGrid.GeefKolomBreedte( i );
					BeslissingsGrid.ZetDefaultKolomBreedte( i, Breedte );
				}
				else
				{
					Breedte = BeslissingsGrid.GeefDefaultKolomBreedte( i );
				}

				xmlOut.WriteElementString( "KolomBreedte", Breedte.ToString() );
			}
			xmlOut.WriteEndElement();

			xmlOut.WriteEndElement();
			xmlOut.WriteEndElement(); //sluit DhGeometrieStijl-tag
		}

		/// <summary>
		/// Widths are read only into the default widths, not applied to live columns; the Aantal
		/// attribute sets how many KolomBreedte elements are read.
		/// </summary>
		public override void XmlRead( XmlTextReader xmlIn )
		{
			if( !this.XmlReadIntro( xmlIn ) )
				return;

			xmlIn.Read(); //bovenliggend element DhGeometrieStijl
			if( !xmlIn.IsEmptyElement )
			{
				int StartDepth = xmlIn.Depth;
				// Reads until the first node at or above the style element's depth; elements other
				// than GridKolomBreedten are passed over.
				while( xmlIn.Read() && xmlIn.Depth > StartDepth ) //niveau element van DhGeometrieStijl en de velden die gelezen moeten worden
				{
					if( xmlIn.Name == "GridKolomBreedten" ) //hier moet het reeks element met alle breedtes uitgelezen worden
					{
						int AantalKolommen = Convert.ToInt32( xmlIn.GetAttribute( "Aantal" ) );
						for( int i = 0; i < AantalKolommen; i++ )
						{
							int GroterBreedte = Convert.ToInt32( xmlIn.ReadElementString() );
							BeslissingsGrid.ZetDefaultKolomBreedte( i, GroterBreedte );
						}
					}
				}
			}
			// Moves the reader past the end of the style element.
			xmlIn.Read();
		}
		#endregion

		#region Beslissingstabelfuncties
		private bool DialoogNaarOperatie( DhReOperatieBeslissingsTabel OperatieBT, DhReBeslissingsRegel Regel )
		{
			if( Regel == null )
				return true;
			
			// The grid's result for reading the rule becomes the outcome of the action.
			return BeslissingsGrid.LeesBeslissingsRegel( Regel );
		}

		private void OperatieNaarDialoog( DhReOperatieBeslissingsTabel OperatieBT )
		{
			// After the grid is loaded, the info control is told that no rule is selected.
			BeslissingsGrid.BeslissingsTabelOperatie = OperatieBT;
			BeslissingsGrid.Toon();

			DhWinControl InfoControl = GeefInfoControl();

			InfoControl.NaamObjectUit = "DhReBeslissingsRegel";
			InfoControl.ObjectUit = null;

            EventArgs EventArgs = new EventArgs();
            InfoControl.OnAfterSelection( EventArgs );
		}

		private void BeslissingsRegelInvoegen( DhReBeslissingsRegel RegelVoor, DhReBeslissingsRegel Regel )
		{
			if( RegelVoor == null )
			{
				BeslissingsGrid.VoegRijToe( Regel );
			}
			else
			{
				// The new rule goes at the index the grid finds for RegelVoor.
				int Index = BeslissingsGrid.ZoekBeslissingsRegel( RegelVoor );
				BeslissingsGrid.VoegRijToe( Index, Regel );
			}
		}

		private void BeslissingsKolomInvoegen( DhReVariabele Variabele )
		{
			BeslissingsGrid.VoegKolomToe( Variabele.Naam );
		}

		private void BeslissingsRegelVerwijderen( DhReBeslissingsRegel Regel )
		{
			BeslissingsGrid.VerwijderBeslissingsRegel( Regel );
		}

		private void BeslissingsKolomVerwijderen( DhReVariabele Variabele )
		{
			BeslissingsGrid.VerwijderBeslissingsKolom( Variabele.Naam );
		}
		#endregion

		#region Hulpfuncties
		private DhWinControl GeefInfoControl()
		{
			// The info control is the grandparent of this control.
			return this.Parent.Parent as DhWinControl;
		}
		#endregion

	}
}
