/*
 * Edits a read operation: the result variable, the file or folder expression and the value type to
 * read. Toon fills the fields from element 0 of ObjectIn, and a DhAktieOpnemen action copies them
 * back into the operation from the action's context. The Kiezen button lets the user pick a folder
 * when the type is DhBestanden, or a document otherwise, and writes the chosen path in double
 * quotes into the name box. Picking a document also switches the type combobox to match that
 * document.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using LorsaLin;
using DhBasisUI;
using EldaRio;
using DhDocumentUI;
using DhGrid;
using DhGeometrieBewerkingen;
using DhGeometrie;
using DhObject;

using FenteNia;

namespace FenteNiaUI
{
	public class OperatieLeesControl : DhWinControl
	{
		private Label label15;
		private FenteNiaExpressieTextBox BestandsNaamTextBox;
		private Label label16;
		private Button KiezenButton;
		private Label label11;
		private Label label9;
		private FenteNiaExpressieTextBox ResultaatTextBox;
		private ComboBox BestandsTypecomboBox;
		private Label labelRelatief;
		private System.ComponentModel.Container components = null;

		public OperatieLeesControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// DialoogNaarOperatie turns the selected entry back into a type with TypeFromString,
			// so each entry must be a TypeToString result; index 0 (DhGeometrie) is the default.
			BestandsTypecomboBox.Items.Add( DhWaarde.TypeToString( eItemWaardeType.DhGeometrie ) );
			BestandsTypecomboBox.Items.Add( DhWaarde.TypeToString( eItemWaardeType.DhAlfaGeometrie ) );
			BestandsTypecomboBox.Items.Add( DhWaarde.TypeToString( eItemWaardeType.DhBestek ) );
			BestandsTypecomboBox.Items.Add( DhWaarde.TypeToString( eItemWaardeType.DhAfbeeldStijl ) );
			
			BestandsTypecomboBox.Items.Add( DhWaarde.TypeToString( eItemWaardeType.DhBestanden ) );

			BestandsTypecomboBox.SelectedIndex = 0;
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
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.KiezenButton = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.BestandsTypecomboBox = new System.Windows.Forms.ComboBox();
			this.labelRelatief = new System.Windows.Forms.Label();
			this.ResultaatTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
			this.BestandsNaamTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
			this.SuspendLayout();
			//
			// label15
			//
			this.label15.Location = new System.Drawing.Point(7, 73);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(64, 16);
			this.label15.TabIndex = 11;
			this.label15.Text = "Naam:";
			//
			// label16
			//
			this.label16.Location = new System.Drawing.Point(7, 8);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(120, 16);
			this.label16.TabIndex = 9;
			this.label16.Text = "Lees bestand";
			//
			// KiezenButton
			//
			this.KiezenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.KiezenButton.Location = new System.Drawing.Point(212, 66);
			this.KiezenButton.Name = "KiezenButton";
			this.KiezenButton.Size = new System.Drawing.Size(58, 22);
			this.KiezenButton.TabIndex = 13;
			this.KiezenButton.Text = "Kiezen...";
			this.KiezenButton.UseVisualStyleBackColor = true;
			this.KiezenButton.Click += new System.EventHandler(this.KiezenButton_Click);
			//
			// label11
			//
			this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label11.Location = new System.Drawing.Point(245, 42);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(16, 16);
			this.label11.TabIndex = 25;
			this.label11.Text = ":=";
			//
			// label9
			//
			this.label9.Location = new System.Drawing.Point(6, 25);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(64, 16);
			this.label9.TabIndex = 24;
			this.label9.Text = "Resultaat:";
			//
			// BestandsTypecomboBox
			//
			this.BestandsTypecomboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BestandsTypecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.BestandsTypecomboBox.FormattingEnabled = true;
			this.BestandsTypecomboBox.Location = new System.Drawing.Point(159, 88);
			this.BestandsTypecomboBox.Name = "BestandsTypecomboBox";
			this.BestandsTypecomboBox.Size = new System.Drawing.Size(119, 21);
			this.BestandsTypecomboBox.TabIndex = 26;
			//
			// labelRelatief
			//
			this.labelRelatief.AutoSize = true;
			this.labelRelatief.Location = new System.Drawing.Point(6, 119);
			this.labelRelatief.Name = "labelRelatief";
			this.labelRelatief.Size = new System.Drawing.Size(157, 13);
			this.labelRelatief.TabIndex = 27;
			this.labelRelatief.Text = "De naam begint altijd met Data\\";
			//
			// ResultaatTextBox
			//
			this.ResultaatTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ResultaatTextBox.Location = new System.Drawing.Point(6, 41);
			this.ResultaatTextBox.Name = "ResultaatTextBox";
			this.ResultaatTextBox.OverschrijfBijDrop = true;
			this.ResultaatTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.ResultaatTextBox.Size = new System.Drawing.Size(231, 20);
			this.ResultaatTextBox.TabIndex = 5;
			//
			// BestandsNaamTextBox
			//
			this.BestandsNaamTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.BestandsNaamTextBox.Location = new System.Drawing.Point(7, 89);
			this.BestandsNaamTextBox.Name = "BestandsNaamTextBox";
			this.BestandsNaamTextBox.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.BestandsNaamTextBox.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.BestandsNaamTextBox.Size = new System.Drawing.Size(156, 20);
			this.BestandsNaamTextBox.TabIndex = 15;
			//
			// OperatieLeesControl
			//
			this.Controls.Add(this.labelRelatief);
			this.Controls.Add(this.BestandsTypecomboBox);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.ResultaatTextBox);
			this.Controls.Add(this.KiezenButton);
			this.Controls.Add(this.label15);
			this.Controls.Add(this.BestandsNaamTextBox);
			this.Controls.Add(this.label16);
			this.MinimumSize = new System.Drawing.Size(0, 110);
			this.Name = "OperatieLeesControl";
			this.Size = new System.Drawing.Size(278, 135);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region DhWinControl overrides

		public override void Toon()
		{
			DhReOperatieLees Lees = ((this.ObjectIn as DhReOperaties)[ 0 ]) as DhReOperatieLees;
			OperatieNaarDialoog( Lees );
		}

		public override bool VoerAktieUit( DhAktieObject Aktie )
		{
			if( Aktie is DhAktieOpnemen )
			{
				DhContext Context = Aktie.NaAktie as DhContext;
				DhReOperatieLees Lees = ( Context["DhReOperaties"] as DhReOperaties )[0] as DhReOperatieLees;
				return DialoogNaarOperatie( Lees );
			}

			return true;
		}

		public override void VerwerkAktieVisueel( DhAktieObject Aktie )
		{
		}

		#endregion

		#region Eventhandlers
		private void KiezenButton_Click(object sender, System.EventArgs e)
		{
			// No chooser is opened when MaakOpname fails.
			if( !Dialoog.MaakOpname() )
				return;

			// Onderwerp vragen aan de registratie
			DhDocumentOnderwerp OnderwerpObject = DhRegistratie.GeefOnderwerp( "DhDocumentUI.DhDocumentOnderwerp" ) as DhDocumentOnderwerp;
			DhContext Context = new DhContext();
			bool Gelukt = false;

			// Folder mode starts in the project data path and stores the path relative to it,
			// wrapped in double quotes.
			if( BestandsTypecomboBox.SelectedItem.ToString() == DhWaarde.TypeToString( eItemWaardeType.DhBestanden ) )
			{
				FolderBrowserDialog FolderDialog = new FolderBrowserDialog();

				FolderDialog.ShowNewFolderButton = false;
				FolderDialog.Description = "Selecteer de directory";
				FolderDialog.SelectedPath = DhConfiguratie.GeefDataPad( DhConfiguratie.NivoType.Project );
				if( FolderDialog.ShowDialog() == DialogResult.OK )
				{
					BestandsNaamTextBox.Text = '"' + DhDocument.DhBestandsSysteem.GeefRelatiefPad( FolderDialog.SelectedPath ) + '"';
					Gelukt = true;
				}

			}
			else
			{
				DhDocumentFilter DocumentFilter = new DhDocumentFilter();
				string Bericht = "Selecteer het bestek, geometrie of afbeeldstijl bestand";
				DocumentFilter.GeometrieMag = true;
				DocumentFilter.BestekMag = true;
				DocumentFilter.AfbeeldstijlMag = true;

				// The chosen document comes back in Context; its result decides whether the checks
				// below run.
				Gelukt = OnderwerpObject.OpenDocument( DocumentFilter, Bericht, true, false, false, Context );
			}
			// After a folder pick Context stays empty, so none of the document checks match and
			// the folder text is kept; each document found overwrites the name and type, so the
			// last match wins.
			if( Gelukt )
			{
				// Document geometrie, set het pad en het type
				DhGeDocument GeoDocument = Context[ "DhGeDocument" ] as DhGeDocument;
				if( GeoDocument != null )
				{
					BestandsNaamTextBox.Text = '"' + GeoDocument.BestandsNaam + '"';
					BestandsTypecomboBox.SelectedItem = DhWaarde.TypeToString( eItemWaardeType.DhGeometrie );
				}

				// Document alfa , set het pad en het type
				DhAlfaGeometrie.DhAlfaGeometrieDocument AlfaGeoDocument = Context["DhAlfaGeometrieDocument"] as DhAlfaGeometrie.DhAlfaGeometrieDocument;
				if( AlfaGeoDocument != null )
				{
					BestandsNaamTextBox.Text = '"' + AlfaGeoDocument.BestandsNaam + '"';
					BestandsTypecomboBox.SelectedItem = DhWaarde.TypeToString( eItemWaardeType.DhAlfaGeometrie );
				}

				// Bestek document, set het pad en het type
				BelroRia.BelroRiaDocument BestDocument = Context[ "BelroRiaDocument" ] as BelroRia.BelroRiaDocument;
				if (BestDocument != null)
				{
					BestandsNaamTextBox.Text = '"' + BestDocument.BestandsNaam + '"';
					BestandsTypecomboBox.SelectedItem = DhWaarde.TypeToString( eItemWaardeType.DhBestek );
				}

				// Document afbeeldstijl, set het pad en het type
				DhAfbeeldstijl.DhAfbeeldstijlDocument AfbDocument = Context[ "DhAfbeeldstijlDocument" ] as DhAfbeeldstijl.DhAfbeeldstijlDocument;
				if (AfbDocument != null)
				{
					BestandsNaamTextBox.Text = '"' + AfbDocument.BestandsNaam + '"';
					BestandsTypecomboBox.SelectedItem = DhWaarde.TypeToString(eItemWaardeType.DhAfbeeldStijl);
				}

				// Ander document mag niet doorkomen dus niet vervangen
			}
		}

		#endregion

		#region Lees-operatie functies
		private bool DialoogNaarOperatie( DhReOperatieLees OperatieLees )
		{
			//Variabele
			OperatieLees.Verzameling = ResultaatTextBox.Text;

			//Lees-bestandsnaam
			OperatieLees.TeLezen = BestandsNaamTextBox.Text;
			// The selected entry is cast back to the display string added in the constructor.
			OperatieLees.BestandsType = DhWaarde.TypeFromString( (string)BestandsTypecomboBox.SelectedItem );

			return true;
		}

		private void OperatieNaarDialoog( DhReOperatieLees OperatieLees )
		{
			//Variabele
			ResultaatTextBox.Text = OperatieLees.Verzameling;

			//Lees-bestandsnaam
			string TeLezen = "";
			// A null file name is shown as empty text, while Tag keeps the operation's value as
			// is, null included.
			if( OperatieLees.TeLezen != null )
				TeLezen = OperatieLees.TeLezen;

			BestandsNaamTextBox.Text = TeLezen;
			BestandsNaamTextBox.Tag = OperatieLees.TeLezen;
			// Selects the combobox entry whose text matches the stored type.
			BestandsTypecomboBox.SelectedItem = DhWaarde.TypeToString(OperatieLees.BestandsType );
		}
		#endregion

	}
}
