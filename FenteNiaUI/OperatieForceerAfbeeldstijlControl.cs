/*
 * Edits a forced display-style operation: three expression text boxes plus a DhVarMappingGrid of
 * variable mappings. Toon loads the first operation from ObjectIn and tells the enclosing info
 * control that no mapping is selected. VoerAktieUit, on DhAktieOpnemen, writes the texts back and
 * lets the grid read the context's mapping. VerwerkAktieVisueel adds or removes grid rows when
 * mappings are inserted or deleted. Grid selection changes go to the DhWinControl two parents up,
 * which can veto them and then receives the selected mapping. XmlWrite and XmlRead persist the
 * grid's column widths.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using LorsaLin;
using DhGrid;
using EldaRio;
using FenteNia;

namespace FenteNiaUI
//-----------------------------------------------------------------------------
// Naam         : OperatieForceerAfbeeldstijlControl
// Omschrijving : Control die de dialoog afhandeld voor de forceerafbeld
//				  operatie
//-----------------------------------------------------------------------------
{
	public class OperatieForceerAfbeeldstijlControl : DhWinControl
	{
		#region Interne datavelden

		private Label label6;
		private FenteNiaExpressieTextBox GeometrieTextBox;
		private Label label4;
		private DhVarMappingGrid VarMapping;
		private Label label1;
		private FenteNiaExpressieTextBox WaardeVerzamelingTextBox;
		private Label label2;
		private FenteNiaExpressieTextBox ParameterVerzamelingTextBox;
		private System.ComponentModel.Container components = null;

		// Gebruikt om te voorkomen dat we in onnodig oproepen gaan komen
		private bool mBenDoof;

		#endregion

		#region Overrides DhWinControl

		public override void Toon()
		{
			DhReOperatieForceerAfbeeldstijl DhReOperatieForceerAfbeeldstijl;

			DhReOperatieForceerAfbeeldstijl = ((DhReOperaties)ObjectIn)[0] as DhReOperatieForceerAfbeeldstijl;
			OperatieNaarDialoog(DhReOperatieForceerAfbeeldstijl);
		}

		public override bool VoerAktieUit(DhAktieObject Aktie)
		{
			if(Aktie is DhAktieOpnemen)
			{
				DhContext Context;
				DhReOperatieForceerAfbeeldstijl DhReOperatieForceerAfbeeldstijl;
				DhReVariabeleMapping DhReVariabeleMapping;

				Context = (DhContext)Aktie.NaAktie;
				DhReOperatieForceerAfbeeldstijl = (Context["DhReOperaties"] as DhReOperaties)[0] as DhReOperatieForceerAfbeeldstijl;
				// When the context has no DhReVariabeleMapping entry, the cast gives null and only
				// the text fields are recorded.
				DhReVariabeleMapping = (Context["DhReVariabeleMapping"] as DhReVariabeleMapping);
				return DialoogNaarOperatie(DhReOperatieForceerAfbeeldstijl, DhReVariabeleMapping);
			}
			return true;
		}

		/// <summary>
		/// Only insert and delete actions whose payload is a variable mapping change the grid.
		/// Every other action is ignored here.
		/// </summary>
		public override void VerwerkAktieVisueel(DhAktieObject Aktie)
		{
			if(Aktie is DhAktieInvoegen)
			{
				DhAktieInvoegen AktieInvoegen;

				AktieInvoegen = Aktie as DhAktieInvoegen;
				if(AktieInvoegen.InTeVoegen is DhReVariabeleMapping)
				{
					ParameterInvoegen(AktieInvoegen.InTeVoegen as DhReVariabeleMapping);
				}
			}
			else if(Aktie is DhAktieVerwijderen)
			{
				DhAktieVerwijderen AktieVerwijderen;

				AktieVerwijderen = Aktie as DhAktieVerwijderen;
				if(AktieVerwijderen.TeVerwijderen is DhReVariabeleMapping)
				{
					ParameterVerwijderen(AktieVerwijderen.TeVerwijderen as DhReVariabeleMapping);
				}
			}
		}

		#endregion

		#region Constructors

		public OperatieForceerAfbeeldstijlControl()
		{
			// required for windows forms designer.
			InitializeComponent();
			// While false, both selection handlers forward events to the info control.
			mBenDoof = false;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Interne Methodes

		private void InitializeComponent()
		{
			this.label6 = new System.Windows.Forms.Label();
			this.GeometrieTextBox = new FenteNiaExpressieTextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.VarMapping = new DhVarMappingGrid();
			this.label1 = new System.Windows.Forms.Label();
			this.WaardeVerzamelingTextBox = new FenteNiaExpressieTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.ParameterVerzamelingTextBox = new FenteNiaExpressieTextBox();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(64, 16);
			this.label6.TabIndex = 15;
			this.label6.Text = "Geometrie:";
			// 
			// GeometrieTextBox
			// 
			this.GeometrieTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.GeometrieTextBox.Location = new System.Drawing.Point(8, 40);
			this.GeometrieTextBox.Name = "GeometrieTextBox";
			this.GeometrieTextBox.OverschrijfBijDrop = true;
			this.GeometrieTextBox.Size = new System.Drawing.Size(192, 20);
			this.GeometrieTextBox.TabIndex = 14;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 16);
			this.label4.TabIndex = 11;
			this.label4.Text = "Forceer afbeeldstijl";
			// 
			// VarMapping
			// 
			this.VarMapping.AllowDrop = true;
			this.VarMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.VarMapping.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.VarMapping.Location = new System.Drawing.Point(8, 147);
			this.VarMapping.MultiselectieToestaan = false;
			this.VarMapping.Name = "VarMapping";
			this.VarMapping.NullTekst = "<geen waarde>";
			this.VarMapping.Size = new System.Drawing.Size(192, 113);
			this.VarMapping.TabIndex = 20;
			this.VarMapping.SelectieVeranderend += new DhGrid.DhBasisGrid.SelectieVeranderendDelegate(this.VoorSelectie);
			this.VarMapping.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate(this.NaSelectie);
			this.VarMapping.DragDrop += new System.Windows.Forms.DragEventHandler(this.VarMapping_DragDrop);
			this.VarMapping.DragEnter += new System.Windows.Forms.DragEventHandler(this.VarMapping_DragEnter);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 105);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(225, 16);
			this.label1.TabIndex = 19;
			this.label1.Text = "Waarde verzameling (optioneel): ";
			// 
			// WaardeVerzamelingTextBox
			// 
			this.WaardeVerzamelingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.WaardeVerzamelingTextBox.Location = new System.Drawing.Point(8, 121);
			this.WaardeVerzamelingTextBox.Name = "WaardeVerzamelingTextBox";
			this.WaardeVerzamelingTextBox.OverschrijfBijDrop = true;
			this.WaardeVerzamelingTextBox.Size = new System.Drawing.Size(192, 20);
			this.WaardeVerzamelingTextBox.TabIndex = 20;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 65);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(225, 16);
			this.label2.TabIndex = 17;
			this.label2.Text = "Parameter verzameling (optioneel):";
			// 
			// ParameterVerzamelingTextBox
			// 
			this.ParameterVerzamelingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ParameterVerzamelingTextBox.Location = new System.Drawing.Point(8, 81);
			this.ParameterVerzamelingTextBox.Name = "ParameterVerzamelingTextBox";
			this.ParameterVerzamelingTextBox.OverschrijfBijDrop = true;
			this.ParameterVerzamelingTextBox.Size = new System.Drawing.Size(192, 20);
			this.ParameterVerzamelingTextBox.TabIndex = 18;
			// 
			// OperatieForceerAfbeeldstijlControl
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.WaardeVerzamelingTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ParameterVerzamelingTextBox);
			this.Controls.Add(this.VarMapping);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.GeometrieTextBox);
			this.Controls.Add(this.label4);
			this.MinimumSize = new System.Drawing.Size(0, 140);
			this.Name = "OperatieForceerAfbeeldstijlControl";
			this.Size = new System.Drawing.Size(208, 263);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The grid's cancellable event is translated into a CancelEventArgs, so the info control
		/// can veto the selection change. Its Cancel flag is copied back to the grid.
		/// </summary>
		private void VoorSelectie(object sender, DhGrid.GridSelectieCancelArgs e)
		{
			CancelEventArgs Args;

			if(mBenDoof == true)
			{
				return;
			}

			Args = new CancelEventArgs();
			GeefInfoControl().OnBeforeSelection(Args);
			e.Cancel = Args.Cancel;
		}

		private void NaSelectie(object sender, DhGrid.GridSelectieArgs Args)
		{
			DhWinControl Control;
			EventArgs CArgs;

			if(mBenDoof == true)
			{
				return;
			}

			// NaamObjectUit is set before ObjectUit, so the info control knows the type of the
			// object it receives.
			Control = GeefInfoControl();
			Control.NaamObjectUit = "DhReVariabeleMapping";
			// The active row is first converted to a record index, and that index selects the
			// mapping handed on.
			Control.ObjectUit = VarMapping.GeefVarMap(VarMapping.VanRijNaarRecordIndex(Args.ActieveRij));
			CArgs = new EventArgs();
			Control.OnAfterSelection(CArgs);
		}

		private void VarMapping_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{		
		}

		private void VarMapping_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
		}

		/// <summary>
		/// Writes a GridKolomBreedten element with Versie 1, Aantal equal to the column count, and
		/// one KolomBreedte per column in index order. For example, widths 60, 80 and 40 give
		/// Aantal="3" and three children.
		/// </summary>
		public override void XmlWrite(XmlTextWriter xmlOut)
		{
			int XmlVersie;
			int AantalKolommen;
			int Index;

			XmlWriteIntro(xmlOut);
			XmlVersie = 1;
			xmlOut.WriteStartElement("GridKolomBreedten");
			xmlOut.WriteAttributeString("Versie", XmlVersie.ToString());
			AantalKolommen = VarMapping.AantalKolommen;
			xmlOut.WriteAttributeString("Aantal", AantalKolommen.ToString());
			for(Index = 0; Index < AantalKolommen; Index++)
			{
				int KolomBreedte;

				KolomBreedte = VarMapping.GeefKolomBreedte(Index);
				xmlOut.WriteElementString("KolomBreedte", KolomBreedte.ToString());
			}
			xmlOut.WriteEndElement();

			// These two end tags close elements that were opened before GridKolomBreedten, so they
			// must stay paired with XmlWriteIntro.
			xmlOut.WriteEndElement();
			xmlOut.WriteEndElement();
		}

		/// <summary>
		/// Reads back the widths from XmlWrite after XmlReadIntro accepts the start. The loop walks
		/// every node deeper than the starting depth, and the final Read moves past the closing
		/// node.
		/// </summary>
		public override void XmlRead(XmlTextReader xmlIn)
		{
			int Diepte;
				
			if(XmlReadIntro(xmlIn) == false)
			{
				return;
			}

			xmlIn.Read();
			if(!(xmlIn.IsEmptyElement == true))
			{
				Diepte = xmlIn.Depth;
				// The loop stops at the first node at or above the starting depth, so nested
				// content is consumed but nothing after it is.
				while(xmlIn.Read() && (xmlIn.Depth > Diepte))
				{
					if(xmlIn.Name == "GridKolomBreedten")
					{
						int AantalKolommen;
						int Index;

						// A missing Aantal attribute gives a null string, Convert.ToInt32 returns
						// 0 for it, and no widths are read.
						AantalKolommen = Convert.ToInt32(xmlIn.GetAttribute("Aantal"));
						for(Index = 0; Index < AantalKolommen; Index++)
						{
							int KolomBreedte;

							// ReadElementString takes one KolomBreedte text and advances, so
							// widths are matched to columns by position.
							KolomBreedte = Convert.ToInt32(xmlIn.ReadElementString());
							// Date columns are forced to width 20 whatever was stored. For
							// example, stored widths 60 and 120, with column 1 a date column, give
							// widths 60 and 20.
							if((VarMapping.GeefCelSoort(Index) == CelSoorten.Datum))
							{
								VarMapping.ZetKolomBreedte(Index, 20);
							}
							else
							{
								VarMapping.ZetKolomBreedte(Index, KolomBreedte);
							}
						}
					}
				}
			}
			xmlIn.Read();
		}

		private bool DialoogNaarOperatie(DhReOperatieForceerAfbeeldstijl Operatie, DhReVariabeleMapping VarMap)
		{
			Operatie.VarGeometrie = GeometrieTextBox.Text;
			Operatie.ParameterVerzameling = ParameterVerzamelingTextBox.Text;
			Operatie.WaardeVerzameling = WaardeVerzamelingTextBox.Text;
			// With no mapping in the context, the text fields are still written, and the result is
			// true without touching the grid.
			if(VarMap == null)
			{
				return true;
			}
			return VarMapping.LeesVarMap(VarMap);
		}

		private void OperatieNaarDialoog(DhReOperatieForceerAfbeeldstijl Operatie)
		{
			DhWinControl Control;
			EventArgs CArgs;

			GeometrieTextBox.Text = Operatie.VarGeometrie;
			ParameterVerzamelingTextBox.Text = Operatie.ParameterVerzameling;
			WaardeVerzamelingTextBox.Text = Operatie.WaardeVerzameling;
			VarMapping.VarMaps = Operatie.VarMapping;

			// Om de variabele mapping gridcell_enter event naar de infogrid te doen toestromen
			VarMapping.Toon();
			Control = GeefInfoControl();
			Control.NaamObjectUit = "DhReVariabeleMapping";
			Control.ObjectUit = null;					
			CArgs = new EventArgs();
			Control.OnAfterSelection(CArgs);
		}

		private void ParameterInvoegen(DhReVariabeleMapping VarMap)
		{
			VarMapping.VoegRijToe(VarMap);
		}

		private void ParameterVerwijderen(DhReVariabeleMapping VarMap)
		{
			VarMapping.VerwijderVarMap(VarMap);
		}

		/// <summary>
		/// The panel is expected to sit two levels below a DhWinControl. Otherwise the as cast
		/// returns null to the selection handlers.
		/// </summary>
		private DhWinControl GeefInfoControl()
		{
			DhWinControl Control;

			Control = Parent.Parent as DhWinControl;

			return Control;
		}

		#endregion
	}
}
