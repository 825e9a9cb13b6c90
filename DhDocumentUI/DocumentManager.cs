using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using DhGrid;
using DhGeometrie;
using DhDocument;
using EldaRio;
using LorsaLin;
using DhObject;
using DorviNo;
using DhImport;
using DhGebouwModel;
using FenteNia;
using BelroRia;
using DhAfbeeldstijl;
using DhAlfaGeometrie;

namespace DhDocumentUI
{
	public class DocumentManager : System.Windows.Forms.Form  
	{    
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button AnnulerenButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox ModelCheckBox;
		private System.Windows.Forms.TextBox ModelNaamTextBox;
		private System.Windows.Forms.TextBox ModelPadTextBox;
		private System.Windows.Forms.Button ModelKiezenButton;
		private System.Windows.Forms.Button GeometrieKiezenButton;
		private System.Windows.Forms.TextBox GeometriePadTextBox;
		private System.Windows.Forms.TextBox GeometrieNaamTextBox;
		private System.Windows.Forms.CheckBox GeometrieCheckBox;
		private System.Windows.Forms.Button BestekKiezenButton;
		private System.Windows.Forms.TextBox BestekPadTextBox;
		private System.Windows.Forms.TextBox BestekNaamTextBox;
		private System.Windows.Forms.CheckBox BestekCheckBox;
		private System.Windows.Forms.Button ReceptKiezenButton;
		private System.Windows.Forms.TextBox ReceptPadTextBox;
		private System.Windows.Forms.TextBox ReceptNaamTextBox;
		private System.Windows.Forms.CheckBox ReceptCheckBox;
		private System.Windows.Forms.Button AfbeeldstijlKiezenButton;
		private System.Windows.Forms.TextBox AfbeeldstijlPadTextBox;
		private System.Windows.Forms.TextBox AfbeeldstijlNaamTextBox;
		private System.Windows.Forms.CheckBox AfbeeldstijlCheckBox;
		private System.Windows.Forms.TextBox GeoVoorportaalPadTextBox;
		private System.Windows.Forms.TextBox GeoVoorportaalNaamTextBox;
		private System.Windows.Forms.Button GeoVoorportaalKiezenButton;
		private System.Windows.Forms.CheckBox GeoVoorportaalCheckBox;
        private System.Windows.Forms.TextBox GebouwModelPadTextBox;
        private System.Windows.Forms.TextBox GebouwModelNaamTextBox;
        private System.Windows.Forms.Button GebouwModelKiezenButton;
        private System.Windows.Forms.CheckBox GebouwModelCheckBox;
        private System.ComponentModel.Container components;

		/// <summary>
        /// Geeft aan hoe de dialoog aangeroepen is: door te openen, opslaan of opslaan onder een andere naam. 
        /// </summary>
		private AktieMode mMode;

        /// <summary>
        /// Contains a filter to enable only certain files to open/save.
        /// </summary>
        private DhDocumentFilter mFilter;

		/// <summary>
        /// De context waarin de documenten voor de dialoog staan.
        /// </summary>
        private EldaRio.DhContext mContextVoor;

		/// <summary>
        /// De context waarin de gekozen documenten na afloop van de dialoog staan.
        /// </summary>
        private EldaRio.DhContext mContextNa;


        /// <summary>
        /// Variable that is used to give feedback that geometry,model or both have changed and that these changes will be lost.
        /// </summary>
		private bool mWijzigingsWaarschuwing;

        private bool mRelatiefPad;


        /// <summary>
        /// De laatste positie van het venster.
        /// </summary>
		private static System.Drawing.Point mLaatstePlaats = new System.Drawing.Point(-1, -1);
       
		/// <summary>
        /// Geeft aan hoe de dialoog aangeroepen is: door te openen, opslaan of opslaan onder een andere naam. 
        /// </summary>
        public DocumentManager.AktieMode Mode
		{
            set 
            {
                // Set this before the form loads; the interface and the checks on OK read it.
                mMode = value;
            }
		}


		public DhDocumentFilter Filter
		{
			set 
			{
				// Set this before the form loads; until then the constructor's default filter
				// applies.
				mFilter = value;
			}
		}


		public DhContext ContextVoor
		{
			set 
			{
				// Source of the documents shown in the dialog and reused when saving. It is read
				// during load and again on OK.
				mContextVoor = value;
			}
			get 
			{
				return mContextVoor;
			}
		}


		public DhContext ContextNa
		{
			set 
			{
				// Receives the chosen documents on OK, keyed by document type name. Geometry goes
				// under "DhGeDocument" or "DhAlfaGeometrieDocument".
				mContextNa = value;
			}
			get 
			{
				return mContextNa;
			}
		}


		public bool WijzigingsWaarschuwing
		{
			set 
			{
				// When false, OK replaces documents in Nieuw and Open without asking about unsaved
				// changes.
				mWijzigingsWaarschuwing = value;
			}
			get 
			{
				return mWijzigingsWaarschuwing;
			}
		}


		public bool RelatiefPad 
		{ 
			get
			{
				return mRelatiefPad;
			}
			set
			{
				// When set, a Kiezen button offers the last used file only if GeefRelatiefPad
				// changes it.
				mRelatiefPad = value;
			}
		}
		
		public DocumentManager()
		{
			InitializeComponent();
			mFilter = new DhDocumentFilter();

			mContextVoor = null;
			mContextNa = null;

			// Defaults: Open mode, with the question about unsaved changes switched on.
			mMode = AktieMode.Open;
			mWijzigingsWaarschuwing = true;

            // By default the Kiezen buttons fall back to the last used file without the
            // relative-path test.
            mRelatiefPad = false;
		}

	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Only designer components are disposed here. The contexts and the documents in
				// them are left to the caller.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentManager));
            this.OKButton = new System.Windows.Forms.Button();
            this.AnnulerenButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ModelCheckBox = new System.Windows.Forms.CheckBox();
            this.ModelNaamTextBox = new System.Windows.Forms.TextBox();
            this.ModelPadTextBox = new System.Windows.Forms.TextBox();
            this.ModelKiezenButton = new System.Windows.Forms.Button();
            this.GeometrieKiezenButton = new System.Windows.Forms.Button();
            this.GeometriePadTextBox = new System.Windows.Forms.TextBox();
            this.GeometrieNaamTextBox = new System.Windows.Forms.TextBox();
            this.GeometrieCheckBox = new System.Windows.Forms.CheckBox();
            this.BestekKiezenButton = new System.Windows.Forms.Button();
            this.BestekPadTextBox = new System.Windows.Forms.TextBox();
            this.BestekNaamTextBox = new System.Windows.Forms.TextBox();
            this.BestekCheckBox = new System.Windows.Forms.CheckBox();
            this.ReceptKiezenButton = new System.Windows.Forms.Button();
            this.ReceptPadTextBox = new System.Windows.Forms.TextBox();
            this.ReceptNaamTextBox = new System.Windows.Forms.TextBox();
            this.ReceptCheckBox = new System.Windows.Forms.CheckBox();
            this.AfbeeldstijlKiezenButton = new System.Windows.Forms.Button();
            this.AfbeeldstijlPadTextBox = new System.Windows.Forms.TextBox();
            this.AfbeeldstijlNaamTextBox = new System.Windows.Forms.TextBox();
            this.AfbeeldstijlCheckBox = new System.Windows.Forms.CheckBox();
            this.GeoVoorportaalPadTextBox = new System.Windows.Forms.TextBox();
            this.GeoVoorportaalNaamTextBox = new System.Windows.Forms.TextBox();
            this.GeoVoorportaalKiezenButton = new System.Windows.Forms.Button();
            this.GeoVoorportaalCheckBox = new System.Windows.Forms.CheckBox();
            this.GebouwModelPadTextBox = new System.Windows.Forms.TextBox();
            this.GebouwModelNaamTextBox = new System.Windows.Forms.TextBox();
            this.GebouwModelKiezenButton = new System.Windows.Forms.Button();
            this.GebouwModelCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(320, 258);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(80, 24);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // AnnulerenButton
            // 
            this.AnnulerenButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AnnulerenButton.Location = new System.Drawing.Point(408, 258);
            this.AnnulerenButton.Name = "AnnulerenButton";
            this.AnnulerenButton.Size = new System.Drawing.Size(80, 24);
            this.AnnulerenButton.TabIndex = 1;
            this.AnnulerenButton.Text = "Annuleren";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Type";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(240, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(160, 16);
            this.label2.TabIndex = 3;
            this.label2.Text = "Pad";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(120, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Naam";
            // 
            // ModelCheckBox
            // 
            this.ModelCheckBox.Location = new System.Drawing.Point(16, 40);
            this.ModelCheckBox.Name = "ModelCheckBox";
            this.ModelCheckBox.Size = new System.Drawing.Size(88, 16);
            this.ModelCheckBox.TabIndex = 5;
            this.ModelCheckBox.Text = "Model";
            this.ModelCheckBox.CheckedChanged += new System.EventHandler(this.ModelCheckBox_CheckedChanged);
            // 
            // ModelNaamTextBox
            // 
            this.ModelNaamTextBox.Location = new System.Drawing.Point(120, 40);
            this.ModelNaamTextBox.Name = "ModelNaamTextBox";
            this.ModelNaamTextBox.Size = new System.Drawing.Size(96, 20);
            this.ModelNaamTextBox.TabIndex = 6;
            // 
            // ModelPadTextBox
            // 
            this.ModelPadTextBox.Location = new System.Drawing.Point(240, 40);
            this.ModelPadTextBox.Name = "ModelPadTextBox";
            this.ModelPadTextBox.Size = new System.Drawing.Size(160, 20);
            this.ModelPadTextBox.TabIndex = 7;
            // 
            // ModelKiezenButton
            // 
            this.ModelKiezenButton.Location = new System.Drawing.Point(408, 40);
            this.ModelKiezenButton.Name = "ModelKiezenButton";
            this.ModelKiezenButton.Size = new System.Drawing.Size(80, 24);
            this.ModelKiezenButton.TabIndex = 8;
            this.ModelKiezenButton.Text = "Kiezen...";
            this.ModelKiezenButton.Click += new System.EventHandler(this.ModelKiezenButton_Click);
            // 
            // GeometrieKiezenButton
            // 
            this.GeometrieKiezenButton.Location = new System.Drawing.Point(408, 72);
            this.GeometrieKiezenButton.Name = "GeometrieKiezenButton";
            this.GeometrieKiezenButton.Size = new System.Drawing.Size(80, 24);
            this.GeometrieKiezenButton.TabIndex = 12;
            this.GeometrieKiezenButton.Text = "Kiezen...";
            this.GeometrieKiezenButton.Click += new System.EventHandler(this.GeometrieKiezenButton_Click);
            // 
            // GeometriePadTextBox
            // 
            this.GeometriePadTextBox.Location = new System.Drawing.Point(240, 72);
            this.GeometriePadTextBox.Name = "GeometriePadTextBox";
            this.GeometriePadTextBox.Size = new System.Drawing.Size(160, 20);
            this.GeometriePadTextBox.TabIndex = 11;
            // 
            // GeometrieNaamTextBox
            // 
            this.GeometrieNaamTextBox.Location = new System.Drawing.Point(120, 72);
            this.GeometrieNaamTextBox.Name = "GeometrieNaamTextBox";
            this.GeometrieNaamTextBox.Size = new System.Drawing.Size(96, 20);
            this.GeometrieNaamTextBox.TabIndex = 10;
            // 
            // GeometrieCheckBox
            // 
            this.GeometrieCheckBox.Location = new System.Drawing.Point(16, 72);
            this.GeometrieCheckBox.Name = "GeometrieCheckBox";
            this.GeometrieCheckBox.Size = new System.Drawing.Size(88, 16);
            this.GeometrieCheckBox.TabIndex = 9;
            this.GeometrieCheckBox.Text = "Geometrie";
            this.GeometrieCheckBox.CheckedChanged += new System.EventHandler(this.GeometrieCheckBox_CheckedChanged);
            // 
            // BestekKiezenButton
            // 
            this.BestekKiezenButton.Location = new System.Drawing.Point(408, 136);
            this.BestekKiezenButton.Name = "BestekKiezenButton";
            this.BestekKiezenButton.Size = new System.Drawing.Size(80, 24);
            this.BestekKiezenButton.TabIndex = 20;
            this.BestekKiezenButton.Text = "Kiezen...";
            this.BestekKiezenButton.Click += new System.EventHandler(this.BestekKiezenButton_Click);
            // 
            // BestekPadTextBox
            // 
            this.BestekPadTextBox.Location = new System.Drawing.Point(240, 136);
            this.BestekPadTextBox.Name = "BestekPadTextBox";
            this.BestekPadTextBox.Size = new System.Drawing.Size(160, 20);
            this.BestekPadTextBox.TabIndex = 19;
            // 
            // BestekNaamTextBox
            // 
            this.BestekNaamTextBox.Location = new System.Drawing.Point(120, 136);
            this.BestekNaamTextBox.Name = "BestekNaamTextBox";
            this.BestekNaamTextBox.Size = new System.Drawing.Size(96, 20);
            this.BestekNaamTextBox.TabIndex = 18;
            // 
            // BestekCheckBox
            // 
            this.BestekCheckBox.Location = new System.Drawing.Point(16, 136);
            this.BestekCheckBox.Name = "BestekCheckBox";
            this.BestekCheckBox.Size = new System.Drawing.Size(88, 16);
            this.BestekCheckBox.TabIndex = 17;
            this.BestekCheckBox.Text = "Bestek";
            this.BestekCheckBox.CheckedChanged += new System.EventHandler(this.BestekCheckBox_CheckedChanged);
            // 
            // ReceptKiezenButton
            // 
            this.ReceptKiezenButton.Location = new System.Drawing.Point(408, 104);
            this.ReceptKiezenButton.Name = "ReceptKiezenButton";
            this.ReceptKiezenButton.Size = new System.Drawing.Size(80, 24);
            this.ReceptKiezenButton.TabIndex = 16;
            this.ReceptKiezenButton.Text = "Kiezen...";
            this.ReceptKiezenButton.Click += new System.EventHandler(this.ReceptKiezenButton_Click);
            // 
            // ReceptPadTextBox
            // 
            this.ReceptPadTextBox.Location = new System.Drawing.Point(240, 104);
            this.ReceptPadTextBox.Name = "ReceptPadTextBox";
            this.ReceptPadTextBox.Size = new System.Drawing.Size(160, 20);
            this.ReceptPadTextBox.TabIndex = 15;
            // 
            // ReceptNaamTextBox
            // 
            this.ReceptNaamTextBox.Location = new System.Drawing.Point(120, 104);
            this.ReceptNaamTextBox.Name = "ReceptNaamTextBox";
            this.ReceptNaamTextBox.Size = new System.Drawing.Size(96, 20);
            this.ReceptNaamTextBox.TabIndex = 14;
            // 
            // ReceptCheckBox
            // 
            this.ReceptCheckBox.Location = new System.Drawing.Point(16, 104);
            this.ReceptCheckBox.Name = "ReceptCheckBox";
            this.ReceptCheckBox.Size = new System.Drawing.Size(88, 16);
            this.ReceptCheckBox.TabIndex = 13;
            this.ReceptCheckBox.Text = "Recept";
            this.ReceptCheckBox.CheckedChanged += new System.EventHandler(this.ReceptCheckBox_CheckedChanged);
            // 
            // AfbeeldstijlKiezenButton
            // 
            this.AfbeeldstijlKiezenButton.Location = new System.Drawing.Point(408, 168);
            this.AfbeeldstijlKiezenButton.Name = "AfbeeldstijlKiezenButton";
            this.AfbeeldstijlKiezenButton.Size = new System.Drawing.Size(80, 24);
            this.AfbeeldstijlKiezenButton.TabIndex = 24;
            this.AfbeeldstijlKiezenButton.Text = "Kiezen...";
            this.AfbeeldstijlKiezenButton.Click += new System.EventHandler(this.AfbeeldstijlKiezenButton_Click);
            // 
            // AfbeeldstijlPadTextBox
            // 
            this.AfbeeldstijlPadTextBox.Location = new System.Drawing.Point(240, 168);
            this.AfbeeldstijlPadTextBox.Name = "AfbeeldstijlPadTextBox";
            this.AfbeeldstijlPadTextBox.Size = new System.Drawing.Size(160, 20);
            this.AfbeeldstijlPadTextBox.TabIndex = 23;
            // 
            // AfbeeldstijlNaamTextBox
            // 
            this.AfbeeldstijlNaamTextBox.Location = new System.Drawing.Point(120, 168);
            this.AfbeeldstijlNaamTextBox.Name = "AfbeeldstijlNaamTextBox";
            this.AfbeeldstijlNaamTextBox.Size = new System.Drawing.Size(96, 20);
            this.AfbeeldstijlNaamTextBox.TabIndex = 22;
            // 
            // AfbeeldstijlCheckBox
            // 
            this.AfbeeldstijlCheckBox.Location = new System.Drawing.Point(16, 168);
            this.AfbeeldstijlCheckBox.Name = "AfbeeldstijlCheckBox";
            this.AfbeeldstijlCheckBox.Size = new System.Drawing.Size(88, 16);
            this.AfbeeldstijlCheckBox.TabIndex = 21;
            this.AfbeeldstijlCheckBox.Text = "Afbeeldstijl";
            this.AfbeeldstijlCheckBox.CheckedChanged += new System.EventHandler(this.AfbeeldstijlCheckBox_CheckedChanged);
            // 
            // GeoVoorportaalPadTextBox
            // 
            this.GeoVoorportaalPadTextBox.Location = new System.Drawing.Point(240, 198);
            this.GeoVoorportaalPadTextBox.Name = "GeoVoorportaalPadTextBox";
            this.GeoVoorportaalPadTextBox.Size = new System.Drawing.Size(160, 20);
            this.GeoVoorportaalPadTextBox.TabIndex = 27;
            // 
            // GeoVoorportaalNaamTextBox
            // 
            this.GeoVoorportaalNaamTextBox.Location = new System.Drawing.Point(120, 198);
            this.GeoVoorportaalNaamTextBox.Name = "GeoVoorportaalNaamTextBox";
            this.GeoVoorportaalNaamTextBox.Size = new System.Drawing.Size(96, 20);
            this.GeoVoorportaalNaamTextBox.TabIndex = 26;
            // 
            // GeoVoorportaalKiezenButton
            // 
            this.GeoVoorportaalKiezenButton.Location = new System.Drawing.Point(408, 198);
            this.GeoVoorportaalKiezenButton.Name = "GeoVoorportaalKiezenButton";
            this.GeoVoorportaalKiezenButton.Size = new System.Drawing.Size(80, 24);
            this.GeoVoorportaalKiezenButton.TabIndex = 28;
            this.GeoVoorportaalKiezenButton.Text = "Kiezen...";
            this.GeoVoorportaalKiezenButton.Click += new System.EventHandler(this.GeoVoorportaalKiezenButton_Click);
            // 
            // GeoVoorportaalCheckBox
            // 
            this.GeoVoorportaalCheckBox.Location = new System.Drawing.Point(16, 198);
            this.GeoVoorportaalCheckBox.Name = "GeoVoorportaalCheckBox";
            this.GeoVoorportaalCheckBox.Size = new System.Drawing.Size(88, 16);
            this.GeoVoorportaalCheckBox.TabIndex = 25;
            this.GeoVoorportaalCheckBox.Text = "Voorportaal";
            this.GeoVoorportaalCheckBox.CheckedChanged += new System.EventHandler(this.GeoVoorportaalCheckBox_CheckedChanged);
            // 
            // GebouwModelPadTextBox
            // 
            this.GebouwModelPadTextBox.Location = new System.Drawing.Point(240, 229);
            this.GebouwModelPadTextBox.Name = "GebouwModelPadTextBox";
            this.GebouwModelPadTextBox.Size = new System.Drawing.Size(160, 20);
            this.GebouwModelPadTextBox.TabIndex = 31;
            // 
            // GebouwModelNaamTextBox
            // 
            this.GebouwModelNaamTextBox.Location = new System.Drawing.Point(120, 229);
            this.GebouwModelNaamTextBox.Name = "GebouwModelNaamTextBox";
            this.GebouwModelNaamTextBox.Size = new System.Drawing.Size(96, 20);
            this.GebouwModelNaamTextBox.TabIndex = 30;
            // 
            // GebouwModelKiezenButton
            // 
            this.GebouwModelKiezenButton.Location = new System.Drawing.Point(408, 229);
            this.GebouwModelKiezenButton.Name = "GebouwModelKiezenButton";
            this.GebouwModelKiezenButton.Size = new System.Drawing.Size(80, 24);
            this.GebouwModelKiezenButton.TabIndex = 32;
            this.GebouwModelKiezenButton.Text = "Kiezen...";
            this.GebouwModelKiezenButton.Click += new System.EventHandler(this.GebouwModelKiezenButton_Click);
            // 
            // GebouwModelCheckBox
            // 
            this.GebouwModelCheckBox.Location = new System.Drawing.Point(16, 229);
            this.GebouwModelCheckBox.Name = "GebouwModelCheckBox";
            this.GebouwModelCheckBox.Size = new System.Drawing.Size(98, 16);
            this.GebouwModelCheckBox.TabIndex = 29;
            this.GebouwModelCheckBox.Text = "Gebouwmodel";
            this.GebouwModelCheckBox.CheckedChanged += new System.EventHandler(this.GebouwModelCheckBox_CheckedChanged);
            // 
            // DocumentManager
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.AnnulerenButton;
            this.ClientSize = new System.Drawing.Size(496, 289);
            this.Controls.Add(this.GebouwModelPadTextBox);
            this.Controls.Add(this.GebouwModelNaamTextBox);
            this.Controls.Add(this.GebouwModelKiezenButton);
            this.Controls.Add(this.GebouwModelCheckBox);
            this.Controls.Add(this.GeoVoorportaalPadTextBox);
            this.Controls.Add(this.GeoVoorportaalNaamTextBox);
            this.Controls.Add(this.GeoVoorportaalKiezenButton);
            this.Controls.Add(this.GeoVoorportaalCheckBox);
            this.Controls.Add(this.AfbeeldstijlKiezenButton);
            this.Controls.Add(this.AfbeeldstijlPadTextBox);
            this.Controls.Add(this.AfbeeldstijlNaamTextBox);
            this.Controls.Add(this.AfbeeldstijlCheckBox);
            this.Controls.Add(this.BestekKiezenButton);
            this.Controls.Add(this.BestekPadTextBox);
            this.Controls.Add(this.BestekNaamTextBox);
            this.Controls.Add(this.ReceptPadTextBox);
            this.Controls.Add(this.ReceptNaamTextBox);
            this.Controls.Add(this.GeometriePadTextBox);
            this.Controls.Add(this.GeometrieNaamTextBox);
            this.Controls.Add(this.ModelPadTextBox);
            this.Controls.Add(this.ModelNaamTextBox);
            this.Controls.Add(this.BestekCheckBox);
            this.Controls.Add(this.ReceptKiezenButton);
            this.Controls.Add(this.ReceptCheckBox);
            this.Controls.Add(this.GeometrieKiezenButton);
            this.Controls.Add(this.GeometrieCheckBox);
            this.Controls.Add(this.ModelKiezenButton);
            this.Controls.Add(this.ModelCheckBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.AnnulerenButton);
            this.Controls.Add(this.OKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DocumentManager";
            this.Text = "DocumentManager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocumentManager_FormClosing);
            this.Load += new System.EventHandler(this.DocumentManager_Load);
            this.Shown += new System.EventHandler(this.DocumentManager_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion    

        /// <summary>
        /// Executed before the Dialog is shown.
        /// Functionality: If there is a position saved; set the dialog on this position.
        /// </summary>
        public void ZetLokatie()
        {
            // (-1, -1) means no window has been closed yet. A window closed at a negative
            // coordinate, e.g. on a monitor left of the primary one, is also not restored. Call
            // this before showing the form, since StartPosition is read when the form is first
            // shown.
            if (mLaatstePlaats.X >= 0 && mLaatstePlaats.Y >= 0)
            {
                this.StartPosition = FormStartPosition.Manual;
                // The position is static and shared by every DocumentManager, so each new dialog
                // opens where the last one was closed.
                this.Location = mLaatstePlaats;
            }
        }

        /// <summary>
        /// Executed when the dialog is loaded. Here some changes in the interface are set. 
		/// </summary>
        private void PasInterfaceInitieelAan()
		{
            // ContextVoor must be set before the form loads, because it is indexed here directly.
            // lDocument is also used further down to enable the building-model box.
            DhObject.DhObjectDocument lDocument = this.mContextVoor["DhObjectDocument"] as DhObject.DhObjectDocument;

            // Wijzigbaarheid van documenten aanpassen
            this.ModelCheckBox.Enabled = this.mFilter.ModelMag;
            if (this.mMode == AktieMode.Opslaan || this.mMode == AktieMode.OpslaanAls)
            {
                // The model box is enabled only in Opslaan with a model present; OpslaanAls always
                // disables it. A changed model is pre-checked only in Opslaan.
                this.ModelCheckBox.Enabled = this.mFilter.ModelMag && (lDocument != null) && this.mMode == AktieMode.Opslaan;

                if (lDocument != null && lDocument.WijzigStatus == LorsaLin.eWijzigStatus.DhGewijzigd && this.mMode == AktieMode.Opslaan)
                {
                    this.ModelCheckBox.Checked = true;
                }
            }

            this.GeometrieCheckBox.Enabled = this.mFilter.GeometrieMag;
            if (this.mMode == AktieMode.Opslaan || this.mMode == AktieMode.OpslaanAls)
            {
                DhGeometrie.DhGeDocument lDocumentGe = this.mContextVoor["DhGeDocument"] as DhGeometrie.DhGeDocument;

                // In the saving modes each box is enabled only if the filter allows the type and
                // ContextVoor holds a document of that type. The box is pre-checked when that
                // document has unsaved changes. In Nieuw and Open only the filter counts.
                this.GeometrieCheckBox.Enabled = this.mFilter.GeometrieMag && (lDocumentGe != null);

                if (lDocumentGe != null && lDocumentGe.WijzigStatus == LorsaLin.eWijzigStatus.DhGewijzigd)
                {
                    this.GeometrieCheckBox.Checked = true;
                }
            }

            this.ReceptCheckBox.Enabled = this.mFilter.ReceptMag;
            if (this.mMode == AktieMode.Opslaan || this.mMode == AktieMode.OpslaanAls)
            {
                FenteNia.FenteNiaDocument lDocumentRe = this.mContextVoor["FenteNiaDocument"] as FenteNia.FenteNiaDocument;

                this.ReceptCheckBox.Enabled = this.mFilter.ReceptMag && (lDocumentRe != null);

                if (lDocumentRe != null && lDocumentRe.WijzigStatus == LorsaLin.eWijzigStatus.DhGewijzigd)
                {
                    this.ReceptCheckBox.Checked = true;
                }
            }

            this.BestekCheckBox.Enabled = this.mFilter.BestekMag;
            if (this.mMode == AktieMode.Opslaan || this.mMode == AktieMode.OpslaanAls)
            {
                BelroRia.BelroRiaDocument lDocumentBe = this.mContextVoor["BelroRiaDocument"] as BelroRia.BelroRiaDocument;

                this.BestekCheckBox.Enabled = this.mFilter.BestekMag && (lDocumentBe != null);

                if (lDocumentBe != null && lDocumentBe.WijzigStatus == LorsaLin.eWijzigStatus.DhGewijzigd)
                {
                    this.BestekCheckBox.Checked = true;
                }
            }

            this.AfbeeldstijlCheckBox.Enabled = this.mFilter.AfbeeldstijlMag;
            if (this.mMode == AktieMode.Opslaan || this.mMode == AktieMode.OpslaanAls)
            {
                DhAfbeeldstijl.DhAfbeeldstijlDocument lDocumentAf = this.mContextVoor["DhAfbeeldstijlDocument"] as DhAfbeeldstijl.DhAfbeeldstijlDocument;

                this.AfbeeldstijlCheckBox.Enabled = this.mFilter.AfbeeldstijlMag && (lDocumentAf != null);

                if (lDocumentAf != null && lDocumentAf.WijzigStatus == LorsaLin.eWijzigStatus.DhGewijzigd)
                {
                    this.AfbeeldstijlCheckBox.Checked = true;
                }
            }

            this.GeoVoorportaalCheckBox.Enabled = this.mFilter.GeometrieVoorportaalMag;
            if (this.mMode == AktieMode.Opslaan || this.mMode == AktieMode.OpslaanAls)
            {
                DhImport.DhGeoVoorportaalDocument lDocumentGeoVoorpo = this.mContextVoor["DhGeoVoorportaalDocument"] as DhImport.DhGeoVoorportaalDocument;

                this.GeoVoorportaalCheckBox.Enabled = this.mFilter.GeometrieVoorportaalMag && (lDocumentGeoVoorpo != null);

                if (lDocumentGeoVoorpo != null && lDocumentGeoVoorpo.WijzigStatus == LorsaLin.eWijzigStatus.DhGewijzigd)
                {
                    this.GeoVoorportaalCheckBox.Checked = true;
                }
            }

            // The building-model box also needs a model document in ContextVoor in Open. It is
            // always disabled in Nieuw, Opslaan and OpslaanAls.
            this.GebouwModelCheckBox.Enabled = this.mFilter.GebouwModelMag && lDocument != null;
            if (this.mMode == AktieMode.Opslaan || this.mMode == AktieMode.OpslaanAls || this.mMode == AktieMode.Nieuw)
            {
                this.GebouwModelCheckBox.Enabled = false;
            }

            // Als het filter enkelvoudig zijn de checkboxen van de documenten die in het filter gevonden zijn aangevinkt
            if (this.mFilter.IsEnkelvoudig)
            {
                // Checked is set whatever Enabled is, so a single-type filter can check a box that
                // is disabled. Each change fires that row's CheckedChanged handler.
                if (this.mFilter.ModelMag)
                {
                    this.ModelCheckBox.Checked = true;
                }
                if (this.mFilter.GeometrieMag)
                {
                    this.GeometrieCheckBox.Checked = true;
                }
                if (this.mFilter.ReceptMag)
                {
                    this.ReceptCheckBox.Checked = true;
                }
                if (this.mFilter.BestekMag)
                {
                    this.BestekCheckBox.Checked = true;
                }
                if (this.mFilter.AfbeeldstijlMag)
                {
                    this.AfbeeldstijlCheckBox.Checked = true;
                }
                if (this.mFilter.GeometrieVoorportaalMag)
                {
                    this.GeoVoorportaalCheckBox.Checked = true;
                }
                if (this.mFilter.GebouwModelMag)
                {
                    this.GebouwModelCheckBox.Checked = true;
                }
            }

			// A final refresh of every row settles Enabled and the AcceptButton after all Checked
			// values are set. This also covers boxes whose value did not change and so fired no
			// event.
			PasInterfaceAan();
		}


        /// <summary>
        /// Executed when the interface changes.
        /// </summary>
        private void PasInterfaceAan()
		{           
			// Order matters here. Each row whose Kiezen button is enabled takes the AcceptButton,
			// so the last enabled row in this order wins. A disabled row hands the AcceptButton
			// back to OK only if it held it. Example: with Geometrie and Recept checked in Open,
			// Enter triggers the Recept Kiezen button.
			PasModelInterfaceAan();
			PasGeometrieInterfaceAan();
			PasReceptInterfaceAan();
            PasBestekInterfaceAan();
            PasAfbeeldstijlInterfaceAan();
			PasVoorportaalInterfaceAan();
            PasGebouwModelInterfaceAan();
		}


        /// <summary>
        /// Executed when an interface of model changes.
        /// </summary>
        private void PasModelInterfaceAan()
		{
            // De Naam textbox is nooit bewerkbaar; de Pad textbox alleen als het model checkbox aangevinkt is en niet opgeslagen wordt
            ModelNaamTextBox.Enabled = false;
            // In Opslaan the path box and Kiezen button stay disabled, so the values filled from
            // the context are used. The name box is never editable.
            ModelPadTextBox.Enabled = ModelCheckBox.Checked && !(mMode == AktieMode.Opslaan);
            
            // Als het model checkbox aangevinkt is dan is de Kiezen button aangezet
            ModelKiezenButton.Enabled = ModelCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Indien kiezen button model aanstaat dan wordt deze de AcceptButton
            if (ModelKiezenButton.Enabled)
            {
                ZetAcceptButton(ModelKiezenButton);
            }
            else
            {
                if(AcceptButton == ModelKiezenButton)
                {
                    ZetAcceptButton(OKButton);
                }
            }
        }


        /// <summary>
        /// Executed when an interface of geometry changes.
        /// </summary>
        private void PasGeometrieInterfaceAan()
		{
            // Als het geometrie checkbox aangevinkt is zijn de Naam en Pad textboxen alleen bewerkbaar wanneer niet opgeslagen wordt
            GeometrieNaamTextBox.Enabled = GeometrieCheckBox.Checked && !(mMode == AktieMode.Opslaan);
            // In Opslaan the whole row is locked, so the document is saved under the name shown;
            // the rows below follow the same rule.
            GeometriePadTextBox.Enabled = GeometrieCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Als het geometrie checkbox aangevinkt is dan is de Kiezen button aangezet
            GeometrieKiezenButton.Enabled = GeometrieCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Indien kiezen button geometrie aanstaat dan wordt deze de AcceptButton
            if (GeometrieKiezenButton.Enabled)
            {
                ZetAcceptButton(GeometrieKiezenButton);
            }
            else if(AcceptButton == GeometrieKiezenButton)
            {
                ZetAcceptButton(OKButton);
            }
        }

        /// <summary>
        /// Executed when an interface of recept changes.
        /// </summary>
        private void PasReceptInterfaceAan()
		{
            // Als het recept checkbox aangevinkt is zijn de Naam en Pad textboxen alleen bewerkbaar wanneer niet opgeslagen wordt
            ReceptNaamTextBox.Enabled = ReceptCheckBox.Checked && !(mMode == AktieMode.Opslaan);
            ReceptPadTextBox.Enabled = ReceptCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Als het recept checkbox aangevinkt is dan is de Kiezen button aangezet
            ReceptKiezenButton.Enabled = ReceptCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Indien kiezen button recept aanstaat dan wordt deze de AcceptButton
            if (ReceptKiezenButton.Enabled)
            {
                ZetAcceptButton(ReceptKiezenButton);
            }
            else if(AcceptButton == ReceptKiezenButton)     // of default OK button
            {
                ZetAcceptButton(OKButton);
            }
        }


        /// <summary>
        /// Executed when an interface of bestek changes.
        /// </summary>
        private void PasBestekInterfaceAan()
		{
            // Als het bestek checkbox aangevinkt is zijn de Naam en Pad textboxen alleen bewerkbaar wanneer niet opgeslagen wordt
            BestekNaamTextBox.Enabled = BestekCheckBox.Checked && !(mMode == AktieMode.Opslaan);
            BestekPadTextBox.Enabled = BestekCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Als het bestek checkbox aangevinkt is dan is de Kiezen button aangezet
            BestekKiezenButton.Enabled = BestekCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Indien kiezen button bestek aanstaat dan wordt deze de AcceptButton
            if (BestekKiezenButton.Enabled)
            {
                ZetAcceptButton(BestekKiezenButton);
            }
            else if(AcceptButton == BestekKiezenButton)     // of default OK button
            {
                ZetAcceptButton(OKButton);
            }
        }


        /// <summary>
        /// Executed when an interface of afbeeldstijl changes.
        /// </summary>
        private void PasAfbeeldstijlInterfaceAan()
		{
            // Als het afbeeldstijl checkbox aangevinkt is zijn de Naam en Pad textboxen alleen bewerkbaar wanneer niet opgeslagen wordt
            AfbeeldstijlNaamTextBox.Enabled = AfbeeldstijlCheckBox.Checked && !(mMode == AktieMode.Opslaan);
            AfbeeldstijlPadTextBox.Enabled = AfbeeldstijlCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Als het afbeeldstijl checkbox aangevinkt is dan is de Kiezen button aangezet
            AfbeeldstijlKiezenButton.Enabled = AfbeeldstijlCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Indien kiezen button afbeeldstijl aanstaat dan wordt deze de AcceptButton
            if (AfbeeldstijlKiezenButton.Enabled)
            {
                ZetAcceptButton(AfbeeldstijlKiezenButton);
            }
            else if(AcceptButton == AfbeeldstijlKiezenButton)     // of default OK button
            {
                ZetAcceptButton(OKButton);
            }
        }


        /// <summary>
        /// Executed when an interface of geovoorportaal changes.
        /// </summary>
        private void PasVoorportaalInterfaceAan()
		{
            // Als het voorportaal checkbox aangevinkt is zijn de Naam en Pad textboxen alleen bewerkbaar wanneer niet opgeslagen wordt
            GeoVoorportaalNaamTextBox.Enabled = GeoVoorportaalCheckBox.Checked && !(mMode == AktieMode.Opslaan);
            GeoVoorportaalPadTextBox.Enabled = GeoVoorportaalCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Als het voorportaal checkbox aangevinkt is dan is de Kiezen button aangezet
            GeoVoorportaalKiezenButton.Enabled = GeoVoorportaalCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Indien kiezen button voorportaal aanstaat dan wordt deze de AcceptButton
			if( GeoVoorportaalKiezenButton.Enabled )
			{
				ZetAcceptButton(GeoVoorportaalKiezenButton);
			}
			else if( AcceptButton == GeoVoorportaalKiezenButton )		// of default OK button
			{
				ZetAcceptButton(OKButton);
			}
		}


        /// <summary>
        /// Executed when an interface of GebouwModel changes.
        /// </summary>
        private void PasGebouwModelInterfaceAan()
        {
            // Als het gebouwmodel checkbox aangevinkt is zijn de Naam en Pad textboxen alleen bewerkbaar wanneer niet opgeslagen wordt
            GebouwModelNaamTextBox.Enabled = GebouwModelCheckBox.Checked && !(mMode == AktieMode.Opslaan);
            GebouwModelPadTextBox.Enabled = GebouwModelCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Als het gebouwmodel checkbox aangevinkt is dan is de Kiezen button aangezet
            GebouwModelKiezenButton.Enabled = GebouwModelCheckBox.Checked && !(mMode == AktieMode.Opslaan);

            // Indien kiezen button gebouwmodel aanstaat dan wordt deze de AcceptButton
            if (GebouwModelKiezenButton.Enabled)
            {
                ZetAcceptButton(GebouwModelKiezenButton);
            }
            else
            {
                if (AcceptButton == GebouwModelKiezenButton)
                {
                    ZetAcceptButton(OKButton);
                }
            }
        }


		/// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the files from the context.
		/// </summary>
		private void ContextNaarDialoog()
		{
			ModelNaarDialoog();
			GeometrieNaarDialoog();
			ReceptNaarDialoog();
			BestekNaarDialoog();
			AfbeeldstijlNaarDialoog();
			VoorportaalNaarDialoog();
            GebouwModelNaarDialoog();
		}

        /// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the model from the context.
		/// </summary>
		private void ModelNaarDialoog()
		{
			if (mContextVoor!=null)
			{				
                DhObjectDocument lObjectDocument = mContextVoor["DhObjectDocument"] as DhObjectDocument;
				if (lObjectDocument != null)
				{                   
                    // The model's file name is shown as stored, without GeefVolledigPad, and
                    // DocumentManager_Load replaces the name afterwards.
                    ModelNaamTextBox.Text = System.IO.Path.GetFileName(lObjectDocument.BestandsNaam);
                    ModelPadTextBox.Text = System.IO.Path.GetDirectoryName(lObjectDocument.BestandsNaam);
                }
			}
		}

        /// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the geometry from the context.
        /// </summary>
		private void GeometrieNaarDialoog()
		{
			if (mContextVoor!=null)
			{			
				DhGeometrie.DhGeDocument lGeometrieDocument = mContextVoor["DhGeDocument"] as DhGeometrie.DhGeDocument;
				if (lGeometrieDocument != null )
				{
					// GeefVolledigPad turns the stored name into a full path before it is split
					// into folder and file name.
					string fileName = DhBestandsSysteem.GeefVolledigPad(lGeometrieDocument.BestandsNaam);
					this.GeometrieNaamTextBox.Text = System.IO.Path.GetFileName(fileName);
					this.GeometriePadTextBox.Text = System.IO.Path.GetDirectoryName(fileName);
				}
			}
		}

        /// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the recept from the context.
        /// </summary>
		private void ReceptNaarDialoog()
		{
			if (mContextVoor!=null)
			{				
				FenteNiaDocument lReceptDocument = mContextVoor["FenteNiaDocument"] as FenteNiaDocument;
				if (lReceptDocument!=null)
				{
					string fileName = DhBestandsSysteem.GeefVolledigPad(lReceptDocument.BestandsNaam);
					// For a new recipe the name is cleared but the folder is kept, so the new file
					// is proposed in the same folder. An empty name is refused on OK.
					if (this.mMode == AktieMode.Nieuw)
					{
						this.ReceptNaamTextBox.Text = "";
					}
					else
					{
						this.ReceptNaamTextBox.Text = System.IO.Path.GetFileName(fileName);
					}
					this.ReceptPadTextBox.Text = System.IO.Path.GetDirectoryName(fileName);
				}
			}
		}

        /// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the bestek from the context.
        /// </summary>
		private void BestekNaarDialoog()
		{
			if (mContextVoor!=null)
			{				
                BelroRia.BelroRiaDocument lBestekDocument = mContextVoor["BelroRiaDocument"] as BelroRia.BelroRiaDocument;
				if (lBestekDocument != null)
				{
					string fileName = DhBestandsSysteem.GeefVolledigPad(lBestekDocument.BestandsNaam);
					this.BestekNaamTextBox.Text = System.IO.Path.GetFileName(fileName);
					this.BestekPadTextBox.Text = System.IO.Path.GetDirectoryName(fileName);
				}
			}
		}

        /// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the afbeeldstijl from the context.
        /// </summary>
		private void AfbeeldstijlNaarDialoog()
		{
			if (mContextVoor!=null)
			{				
                DhAfbeeldstijl.DhAfbeeldstijlDocument lAfbeeldstijlDocument = mContextVoor["DhAfbeeldstijlDocument"] as DhAfbeeldstijl.DhAfbeeldstijlDocument;
				if (lAfbeeldstijlDocument != null)
				{
					string fileName = DhBestandsSysteem.GeefVolledigPad(lAfbeeldstijlDocument.BestandsNaam);
					this.AfbeeldstijlNaamTextBox.Text = System.IO.Path.GetFileName(fileName);
					this.AfbeeldstijlPadTextBox.Text = System.IO.Path.GetDirectoryName(fileName);
				}
			}
		}

        /// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the voorportaal from the context.
        /// </summary>
		private void VoorportaalNaarDialoog()
		{
			if (mContextVoor!=null)
			{				
                DhImport.DhGeoVoorportaalDocument lGeoVoorportaalDocument = mContextVoor["DhGeoVoorportaalDocument"] as DhImport.DhGeoVoorportaalDocument;
				if (lGeoVoorportaalDocument != null)
				{
					string fileName = DhBestandsSysteem.GeefVolledigPad(lGeoVoorportaalDocument.BestandsNaam);
					this.GeoVoorportaalNaamTextBox.Text = System.IO.Path.GetFileName(fileName);
					this.GeoVoorportaalPadTextBox.Text = System.IO.Path.GetDirectoryName(fileName);
				}
			}
		}

        /// <summary>
        /// Executed at the start of the dialog. Is responsible for filling the editfields of the dialog box with 
        /// the gebouwmodel from the context.
		/// </summary>
		private void GebouwModelNaarDialoog()
		{
            if (mContextVoor != null)
			{
                DhGebouwModel.DhGebouwModelDocument lGebouwModelDocument = mContextVoor["DhGebouwModelDocument"] as DhGebouwModel.DhGebouwModelDocument;
                if (lGebouwModelDocument != null)
				{
                    string lFileName = DhBestandsSysteem.GeefVolledigPad(lGebouwModelDocument.BestandsNaam);
                    GebouwModelNaamTextBox.Text = System.IO.Path.GetFileName(lFileName);
                    GebouwModelPadTextBox.Text = System.IO.Path.GetDirectoryName(lFileName);
				}
			}
		}

        /// <summary>
        /// Executed when the dialog is closed by pressing the OK button. Is responsible for creating new 
        /// DHObjects for the files that must be opened and put the documents in the new context.
		/// </summary>
		private void DialoogNaarContext()
		{
			// Without a ContextNa nothing is checked or added, and the OK result stands.
			if (mContextNa!=null)
			{				
				if (!ModelNaarContext())
				{
					// OKButton has DialogResult.OK, so the form closes after this handler unless
					// the result is set back to None. None keeps the dialog open so the user can
					// correct the field just reported. The checks stop at the first document type
					// that fails. Types handled before it have already been put in ContextNa with
					// AddOrSet, and they stay there.
					this.DialogResult = DialogResult.None;
					return;
				}
				if (!GeometrieNaarContext())
				{
					this.DialogResult = DialogResult.None;
					return;
				}
				if (!ReceptNaarContext())
				{
					this.DialogResult = DialogResult.None;
					return;
				}
                if (!BestekNaarContext())
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
				if (!AfbeeldstijlNaarContext())
				{
					this.DialogResult = DialogResult.None;
					return;
				}
				if (!GeoVoorportaalNaarContext())
				{
					this.DialogResult = DialogResult.None;
					return;
				}
                if (!GebouwModelNaarContext())
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
		}

        /// <summary>
        /// Executed during DialoogNaarContext. If the model checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// Is responsible for creating new DhModel for the files that must be opened and put the documents in the new context.
		/// </summary>
		/// <returns></returns>
		private bool ModelNaarContext()
		{
			if (this.ModelCheckBox.Checked)
			{
                // Path.Combine joins path and name. For example, "C:\Proj" and "a.dhg" give
                // "C:\Proj\a.dhg". A rooted name replaces the path, and an empty path leaves only
                // the name.
                string naamModel = Path.Combine(ModelPadTextBox.Text, ModelNaamTextBox.Text);
                if (this.mMode == AktieMode.Open)
				{
					// In Open the file must exist. In Opslaan none of the name checks run.
					if (!DhBestandsSysteem.BestandBestaat(naamModel))
					{
						MessageBox.Show("Model bestaat niet");
						return false;
					}
				}
                else if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
                {
                    // For a new or renamed model the folder must already exist.
                    if (!Directory.Exists(ModelPadTextBox.Text))
                    {
                        MessageBox.Show("Pad van model bestaat niet");
                        return false;
                    }
                    else if (naamModel.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
					{
                        MessageBox.Show("Model heeft illegale naam");
						return false;
					}
                    else if (File.Exists(naamModel) && MessageBox.Show("Model bestaat al. Overschrijven?", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        // Answering No returns false and keeps the dialog open. Yes goes on with
                        // the same name.
                        return false;
                    }
				}

                if (mMode != AktieMode.Opslaan)
                {
                    // The project-path checks run in every mode except Opslaan. They compare the
                    // project path derived from the model name with the Dh and Buro levels.
                    string lProjectPad = DhConfiguratie.VanModelNaarProject(naamModel);
                    if (!DhConfiguratie.IsProjectNaamValide(lProjectPad, DhConfiguratie.NivoType.DigiHuis))
                    {
                        MessageBox.Show("Project pad mag niet gelijk zijn aan het syvenex pad");
                        return false;
                    }
                    if (!DhConfiguratie.IsProjectNaamValide(lProjectPad, DhConfiguratie.NivoType.Buro))
                    {
                        MessageBox.Show("Project pad mag niet gelijk zijn aan het buro pad");
                        return false;
                    }
                }

                #region Instantieren van het Model
				//'Model instantieren buiten de Context
				DhObjectDocument lObjectDocument = null;
				// Only Opslaan reuses the model from ContextVoor; every other mode creates a new
				// DhObjectDocument.
				if (this.mMode == AktieMode.Opslaan)
				{
					lObjectDocument = mContextVoor["DhObjectDocument"] as DhObjectDocument;
				}

				if (lObjectDocument == null)
				{
					lObjectDocument = new DhObjectDocument();
				}
                // Unlike the other types except the voorportaal and the building model, the
                // model's file name is forced in every mode, Opslaan included, from the path and
                // name boxes. LaatsteModel stores only the folder of that name, while the other
                // types store a full file name.
                lObjectDocument.ForceerBestandsNaam(naamModel);

                //'Pad bewaren in de gebruikersinstellingen
                DhGebruikersInstellingen.LaatsteModel = System.IO.Path.GetDirectoryName(lObjectDocument.BestandsNaam);

                //'Model aan de context toevoegen
                mContextNa.AddOrSet("DhObjectDocument", lObjectDocument);
                #endregion
			}

			return true;
		}

        /// <summary>
        /// Executed during DialoogNaarContext. If the geometry checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// Is responsible for creating a new geometry document for the files that must be opened and put the documents in the new context.
        /// </summary>
        /// <returns></returns>
		private bool GeometrieNaarContext()
		{
			if (this.GeometrieCheckBox.Checked)
			{
                string naamGeometrie = Path.Combine(GeometriePadTextBox.Text, GeometrieNaamTextBox.Text);
                if (this.mMode == AktieMode.Open)
				{
					if (!DhBestandsSysteem.BestandBestaat(naamGeometrie))
					{
                        MessageBox.Show("Geometrie bestand bestaat niet");
						return false;
					}
				}
                else if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
                {
                    // An empty name is refused, because otherwise Combine would give just the
                    // folder. GetInvalidPathChars holds only the characters that are invalid
                    // anywhere in a path, so characters that are invalid only in a file name pass
                    // this test.
                    if (GeometrieNaamTextBox.Text == "" || naamGeometrie.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
					{
                        MessageBox.Show("Geometrie bestand heeft illegale naam");
						return false;
					}
                    else if (DhBestandsSysteem.BestandBestaat(naamGeometrie) && MessageBox.Show("Geometrie bestand bestaat al. Overschrijven?", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
				}

                #region Instantieren van het Geometrie-object
                bool lCreateAlfa = false;
                string lContext = "DhGeDocument";
                // The extension test ignores case, so "plan.DWG" and "plan.dwg" both create a
                // DhAlfaGeometrieDocument and store it under the key "DhAlfaGeometrieDocument".
                // Any other extension, or none, gives a DhGeDocument under "DhGeDocument".
                if (String.Compare(Path.GetExtension(naamGeometrie), ".dwg", true) == 0)
                {
                    lCreateAlfa = true;
                    lContext = "DhAlfaGeometrieDocument";
                }

                DhBasisDocument lGeometriedocument = null;
                if (mMode == AktieMode.Opslaan || mMode == AktieMode.OpslaanAls)
                {
                    // Opslaan and OpslaanAls reuse the document found under the same key in
                    // ContextVoor, so its content goes to the file. A document under the other
                    // geometry key is not looked at, so changing between ".dwg" and another
                    // extension creates a new document.
                    lGeometriedocument = mContextVoor[lContext] as DhBasisDocument;
                }

				if (lGeometriedocument == null)
				{
                    if (lCreateAlfa)
                    {
                        lGeometriedocument = new DhAlfaGeometrieDocument();
                    }
                    else
                    {
                        lGeometriedocument = new DhGeDocument();
                    }
				}

                // In Opslaan the reused document keeps its own file name, and the disabled text
                // boxes are ignored.
                if (mMode != AktieMode.Opslaan)
				{
                    lGeometriedocument.ForceerBestandsNaam(naamGeometrie);
				}

				// The value stored is the document's full file name after forcing. The Kiezen
				// button offers it the next time the path box is empty.
				DhGebruikersInstellingen.LaatsteGeometrie = lGeometriedocument.BestandsNaam;

				//'Geometrie aan de context toevoegen
                mContextNa.AddOrSet(lContext, lGeometriedocument);
                #endregion
			}

			return true;
		}

        /// <summary>
        /// Executed during DialoogNaarContext. If the recept checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// Is responsible for creating new FenteNiaDocument for the files that must be opened and put the documents in the new context.
        /// </summary>
        /// <returns></returns>
		private bool ReceptNaarContext()
		{
			if (this.ReceptCheckBox.Checked)
			{
                string naamRecept = Path.Combine(ReceptPadTextBox.Text, ReceptNaamTextBox.Text);
                if (this.mMode == AktieMode.Open)
				{
					if (!DhBestandsSysteem.BestandBestaat(naamRecept))
					{
						MessageBox.Show("Recept bestand bestaat niet");
						return false;
					}
				}
                else if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
                {
                    if (ReceptNaamTextBox.Text == "" || naamRecept.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
					{
                        MessageBox.Show("Recept bestand heeft illegale naam");
						return false;
					}
                    else if (DhBestandsSysteem.BestandBestaat(naamRecept) && MessageBox.Show("Recept bestand bestaat al. Overschrijven?", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
				}

                #region Instantieren van het Recept-object
				FenteNiaDocument lReceptdocument = null;
                // Opslaan and OpslaanAls reuse the recipe from ContextVoor; Nieuw and Open always
                // create a new document.
                if (mMode == AktieMode.Opslaan || mMode == AktieMode.OpslaanAls)
                {
                    lReceptdocument = mContextVoor["FenteNiaDocument"] as FenteNiaDocument;
                }

				if (lReceptdocument == null)
				{
					lReceptdocument = new FenteNiaDocument();
				}

                // Opslaan keeps the document's own file name; the other modes take the name from
                // the text boxes.
                if (mMode != AktieMode.Opslaan)
				{
                    lReceptdocument.ForceerBestandsNaam(naamRecept);
				}

				// Bestandsnaam bewaren in de gebruikersinstellingen
				DhGebruikersInstellingen.LaatsteRecept = lReceptdocument.BestandsNaam;

				//'Recept aan de context toevoegen
				mContextNa.AddOrSet("FenteNiaDocument", lReceptdocument);
                #endregion
			}

			return true;
		}

        /// <summary>
        /// Executed during DialoogNaarContext. If the bestek checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// Is responsible for creating new BelroRiaDocument for the files that must be opened and put the documents in the new context.
        /// </summary>
        /// <returns></returns>
		private bool BestekNaarContext()
		{
			if (this.BestekCheckBox.Checked)
			{
                string naamBestek = Path.Combine(BestekPadTextBox.Text, BestekNaamTextBox.Text);
                if (this.mMode == AktieMode.Open)
				{
					if (!DhBestandsSysteem.BestandBestaat(naamBestek))
					{
						MessageBox.Show("Bestek bestand bestaat niet");
						return false;
					}
				}
                else if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
                {
                    if (BestekNaamTextBox.Text == "" || naamBestek.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
					{
                        MessageBox.Show("Bestek bestand heeft illegale naam");
						return false;
					}
                    else if (DhBestandsSysteem.BestandBestaat(naamBestek) && MessageBox.Show("Bestek bestand bestaat al. Overschrijven?", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
				}

                #region Instantieren van het Bestek-object
				BelroRiaDocument lBestekDocument = null;
                if (mMode == AktieMode.Opslaan || mMode == AktieMode.OpslaanAls)
                {
                    lBestekDocument = mContextVoor["BelroRiaDocument"] as BelroRiaDocument;
                }

				if (lBestekDocument == null)
				{
					lBestekDocument = new BelroRiaDocument();
				}

				// Same rule as the recipe: only Opslaan leaves the reused document's file name as
				// it is.
				if (mMode != AktieMode.Opslaan)
				{
                    lBestekDocument.ForceerBestandsNaam(naamBestek);
				}

				// Bestandsnaam bewaren in de gebruikersinstellingen
				DhGebruikersInstellingen.LaatsteBestek = lBestekDocument.BestandsNaam;

				//'Bestek aan de context toevoegen
				mContextNa.AddOrSet("BelroRiaDocument", lBestekDocument);
                #endregion
			}

			return true;
		}

        /// <summary>
        /// Executed during DialoogNaarContext. If the afbeeldstijl checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// Is responsible for creating new DhAfbeeldstijlDocument for the files that must be opened and put the documents in the new context.
        /// </summary>
        /// <returns></returns>
		private bool AfbeeldstijlNaarContext()
		{
			if (this.AfbeeldstijlCheckBox.Checked)
			{
                string naamAfbeeldstijl = Path.Combine(AfbeeldstijlPadTextBox.Text, AfbeeldstijlNaamTextBox.Text);
                if (this.mMode == AktieMode.Open)
				{
					if (!DhBestandsSysteem.BestandBestaat(naamAfbeeldstijl))
					{
						MessageBox.Show("Afbeeldstijl bestand bestaat niet");
						return false;
					}
				}
                else if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
                {
                    if (AfbeeldstijlNaamTextBox.Text == "" || naamAfbeeldstijl.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
					{
                        MessageBox.Show("Afbeeldstijl bestand heeft illegale naam");
						return false;
					}
                    else if (DhBestandsSysteem.BestandBestaat(naamAfbeeldstijl) && MessageBox.Show("Afbeeldstijl bestand bestaat al. Overschrijven?", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
				}

                #region Instantieren van het Afbeeldstijl-object
				DhAfbeeldstijlDocument lAfbeeldstijlDocument = null;
                if (mMode == AktieMode.Opslaan || mMode == AktieMode.OpslaanAls)
                {
                    lAfbeeldstijlDocument = mContextVoor["DhAfbeeldstijlDocument"] as DhAfbeeldstijlDocument;
                }

				if (lAfbeeldstijlDocument == null)
				{
					lAfbeeldstijlDocument = new DhAfbeeldstijlDocument();
				}

				if (mMode != AktieMode.Opslaan )
				{
                    lAfbeeldstijlDocument.ForceerBestandsNaam(naamAfbeeldstijl);
				}

				// Bestandsnaam bewaren in de gebruikersinstellingen
				DhGebruikersInstellingen.LaatsteAfbeeldstijl = lAfbeeldstijlDocument.BestandsNaam;

				//'Afbeeldstijl aan de context toevoegen
				mContextNa.AddOrSet("DhAfbeeldstijlDocument", lAfbeeldstijlDocument);
                #endregion
			}

			return true ;
		}

        /// <summary>
        /// Executed during DialoogNaarContext. If the geovoorportaal checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// Is responsible for creating new DhGeoVoorportaalDocument for the files that must be opened and put the documents in the new context.
        /// </summary>
        /// <returns></returns>
        private bool GeoVoorportaalNaarContext()
		{
			if (this.GeoVoorportaalCheckBox.Checked)
			{
                string naamGeoVoorportaal = Path.Combine(GeoVoorportaalPadTextBox.Text, GeoVoorportaalNaamTextBox.Text);
                if (this.mMode == AktieMode.Open)
				{
					if (!DhBestandsSysteem.BestandBestaat(naamGeoVoorportaal))
					{
                        MessageBox.Show("GeoVoorportaal bestand bestaat niet");
						return false;
					}
				}
                else if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
                {
                    if (GeoVoorportaalNaamTextBox.Text == "" || naamGeoVoorportaal.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
					{
                        MessageBox.Show("GeoVoorportaal bestand heeft illegale naam");
						return false;
					}
                    else if (DhBestandsSysteem.BestandBestaat(naamGeoVoorportaal) && MessageBox.Show("GeoVoorportaal bestand bestaat al. Overschrijven?", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
				}

                #region Instantieren van het GeoVoorportaal-object
				DhGeoVoorportaalDocument lGeoVoorportaalDocument = null;
                if (mMode == AktieMode.Opslaan || mMode == AktieMode.OpslaanAls)
                {
                    lGeoVoorportaalDocument = mContextVoor["DhGeoVoorportaalDocument"] as DhGeoVoorportaalDocument;
                }

				if (lGeoVoorportaalDocument == null)
				{
					lGeoVoorportaalDocument = new DhGeoVoorportaalDocument();
				}

                // The file name is forced in every mode, Opslaan included. In Opslaan it therefore
                // comes from the text boxes that VoorportaalNaarDialoog filled from the context.
                lGeoVoorportaalDocument.ForceerBestandsNaam(naamGeoVoorportaal);

                // Bestandsnaam bewaren in de gebruikersinstellingen
				DhGebruikersInstellingen.LaatsteVoorportaal = lGeoVoorportaalDocument.BestandsNaam;

				//'Voorportaal aan de context toevoegen
				mContextNa.AddOrSet("DhGeoVoorportaalDocument", lGeoVoorportaalDocument);
                #endregion
			}

			return true ;
		}

        /// <summary>
        /// Executed during DialoogNaarContext. If the gebouwmodel checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// Is responsible for creating a new DhGebouwmodel for the file that must be opened and put it in the new context.
        /// </summary>
        /// <returns></returns>
        private bool GebouwModelNaarContext()
        {
            if (this.GebouwModelCheckBox.Checked)
            {
                string naamGebouwModel = Path.Combine(GebouwModelPadTextBox.Text, GebouwModelNaamTextBox.Text);
                if (this.mMode == AktieMode.Open)
                {
                    if (!DhBestandsSysteem.BestandBestaat(naamGebouwModel))
                    {
                        MessageBox.Show("Gebouwmodel bestaat niet");
                        return false;
                    }
                }
                else if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
                {
                    if (!Directory.Exists(GebouwModelPadTextBox.Text))
                    {
                        MessageBox.Show("Pad van gebouwmodel bestaat niet");
                        return false;
                    }
                    else if (naamGebouwModel.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    {
                        MessageBox.Show("Gebouwmodel heeft illegale naam");
                        return false;
                    }
                    else if (File.Exists(naamGebouwModel) && MessageBox.Show("Gebouwmodel bestaat al. Overschrijven?", "", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
                }

                if (mMode != AktieMode.Opslaan)
                {
                    string lProjectPad = DhConfiguratie.VanModelNaarProject(naamGebouwModel);
                    if (!DhConfiguratie.IsProjectNaamValide(lProjectPad, DhConfiguratie.NivoType.DigiHuis))
                    {
                        MessageBox.Show("Project pad mag niet gelijk zijn aan het syvenex pad");
                        return false;
                    }
                    if (!DhConfiguratie.IsProjectNaamValide(lProjectPad, DhConfiguratie.NivoType.Buro))
                    {
                        MessageBox.Show("Project pad mag niet gelijk zijn aan het buro pad");
                        return false;
                    }
                }

                #region Instantieren van het GebouwModel-object
                DhGebouwModelDocument lGebouwModelDocument = null;
                // Only Opslaan reuses the building model from ContextVoor. OpslaanAls creates a
                // new document, as it does for the model.
                if (mMode == AktieMode.Opslaan)
                {
                    lGebouwModelDocument = mContextVoor["DhGebouwModelDocument"] as DhGebouwModelDocument;
                }

                if (lGebouwModelDocument == null)
                {
                    lGebouwModelDocument = new DhGebouwModelDocument();
                }

                // Forced in every mode from the path and name boxes. The building model is not
                // stored in the user settings.
                lGebouwModelDocument.ForceerBestandsNaam(naamGebouwModel);
                mContextNa.AddOrSet("DhGebouwModelDocument", lGebouwModelDocument);
                #endregion
            }

            return true;
        }

		/// <summary>
		/// Executed when the OK button is pressed, before DialoogNaarContext. The procedure checks if the documents in the 
        /// virgin context (contextvoor) do not have unsaved changes.
        /// When there are changes the user is asked if he wants to save the file. If he cancels, the value false
        /// is returned; otherwise the value true is returned.
		/// </summary>
		/// <returns></returns>
		private bool BeheerOudeDocumenten()
		{
			// The questions come only in Nieuw and Open, and only while WijzigingsWaarschuwing is
			// true. Documents are asked about in a fixed order, so an earlier Yes has already
			// saved its document when a later Cancel stops the OK.
			if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.Open)
			{
				if (mWijzigingsWaarschuwing)
				{
					if (!BeheerOudModel())
					{
						return false;
					}
					if (!BeheerOudeGeometrie())
					{
						return false;
					}
					if (!BeheerOudRecept())
					{
						return false;
					}
                    if (!BeheerOudBestek())
                    {
                        return false;
                    }
					if (!BeheerOudeAfbeeldstijl())
					{
						return false;
					}
                    if (!BeheerOudGebouwModel())
                    {
                        return false;
                    }
				}
			}

			return true;
		}

        /// <summary>
        /// Executed during BeheerOudeDocumenten. If the model checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// This procedure checks if the model in the virgin context (contextvoor) does not have unsaved changes.
        /// When there are changes the user is asked if he wants to save the file. If he cancels, the value false
        /// is returned; otherwise the value true is returned.
        /// </summary>
        /// <returns></returns>
		private bool BeheerOudModel()
		{
			// Only checked types are asked about, because only those are put in ContextNa on OK.
			if (this.ModelCheckBox.Checked)
			{
                DhObject.DhObjectDocument lObjectDocumentVoor = mContextVoor["DhObjectDocument"] as DhObject.DhObjectDocument;
				if (lObjectDocumentVoor != null )

				{
					if (lObjectDocumentVoor.WijzigStatus == eWijzigStatus.DhGewijzigd)
					{
						System.Windows.Forms.DialogResult antwoord = System.Windows.Forms.MessageBox.Show("Model " + lObjectDocumentVoor.BestandsNaam + " is gewijzigd en nog niet opgeslagen. Alsnog opslaan?", "", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
						if (antwoord == System.Windows.Forms.DialogResult.Cancel)
						{
							return false;
						}
						else if (antwoord == System.Windows.Forms.DialogResult.Yes)
						{
							// A No leaves the model as it is. Unlike the geometry, recipe,
							// specification and display-style documents, its cache is not removed.
							lObjectDocumentVoor.Opslaan();
						}
					}
				}
			}

			return true;
		}

        /// <summary>
        /// Executed during BeheerOudeDocumenten. If the geometry checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// This procedure checks if the geometry in the virgin context (contextvoor) does not have unsaved changes.
        /// When there are changes the user is asked if he wants to save the file. If he cancels, the value false
        /// is returned; otherwise the value true is returned.
        /// </summary>
        /// <returns></returns>
		private bool BeheerOudeGeometrie()
		{
			if (this.GeometrieCheckBox.Checked)
			{
				DhGeometrie.DhGeDocument lGeometriedocumentVoor = mContextVoor["DhGeDocument"] as DhGeometrie.DhGeDocument;
				if (lGeometriedocumentVoor != null)
				{
					if (lGeometriedocumentVoor.WijzigStatus == eWijzigStatus.DhGewijzigd)
					{
						System.Windows.Forms.DialogResult antwoord = System.Windows.Forms.MessageBox.Show("Geometrie " + lGeometriedocumentVoor.BestandsNaam + " is gewijzigd en nog niet opgeslagen. Alsnog opslaan?", "", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
						if (antwoord == System.Windows.Forms.DialogResult.Cancel)
						{
							return false;
						}
						else if (antwoord == System.Windows.Forms.DialogResult.Yes)
						{
							lGeometriedocumentVoor.Opslaan();
						}
						else
						{
							// A No removes the document's cache instead of saving it.
							lGeometriedocumentVoor.VerwijderCache();
						}
					}
				}
			}

			return true;
		}

        /// <summary>
        /// Executed during BeheerOudeDocumenten. If the recept checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// This procedure checks if the recept in the virgin context (contextvoor) does not have unsaved changes.
        /// When there are changes the user is asked if he wants to save the file. If he cancels, the value false
        /// is returned; otherwise the value true is returned.
        /// </summary>
        /// <returns></returns>
		private bool BeheerOudRecept()
		{
			if (this.ReceptCheckBox.Checked)
			{
				FenteNiaDocument lReceptDocumentVoor = mContextVoor["FenteNiaDocument"] as FenteNiaDocument;
				if (lReceptDocumentVoor != null)
				{
					if (lReceptDocumentVoor.WijzigStatus == eWijzigStatus.DhGewijzigd)
					{
						System.Windows.Forms.DialogResult antwoord = System.Windows.Forms.MessageBox.Show("Recept " + lReceptDocumentVoor.BestandsNaam + " is gewijzigd en nog niet opgeslagen. Alsnog opslaan?", "", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
						if (antwoord == System.Windows.Forms.DialogResult.Cancel)
						{
							return false;
						}
						else if (antwoord == System.Windows.Forms.DialogResult.Yes)
						{
							lReceptDocumentVoor.Opslaan();
						}
						else
						{
							lReceptDocumentVoor.VerwijderCache();
						}
					}
				}
			}

			return true;
		}

        /// <summary>
        /// Executed during BeheerOudeDocumenten. If the bestek checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// This procedure checks if the bestek in the virgin context (contextvoor) does not have unsaved changes.
        /// When there are changes the user is asked if he wants to save the file. If he cancels, the value false
        /// is returned; otherwise the value true is returned.
        /// </summary>
        /// <returns></returns>
		private bool BeheerOudBestek()
		{
			if (this.BestekCheckBox.Checked)
			{
                BelroRia.BelroRiaDocument lBestekDocumentVoor = mContextVoor["BelroRiaDocument"] as BelroRia.BelroRiaDocument;
				if (lBestekDocumentVoor != null)
				{
					if (lBestekDocumentVoor.WijzigStatus == eWijzigStatus.DhGewijzigd)
					{
						System.Windows.Forms.DialogResult antwoord = System.Windows.Forms.MessageBox.Show("Bestek " + lBestekDocumentVoor.BestandsNaam + " is gewijzigd en nog niet opgeslagen. Alsnog opslaan?", "", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
						if (antwoord == System.Windows.Forms.DialogResult.Cancel)
						{
							return false;
						}
						else if (antwoord == System.Windows.Forms.DialogResult.Yes)
						{
							lBestekDocumentVoor.Opslaan();
							// The specification is saved first and its parent file after it.
							lBestekDocumentVoor.MoederBestandOpslaan();
						}
						else
						{
							lBestekDocumentVoor.VerwijderCache();
						}
					}
				}
			}

			return true;
		}

        /// <summary>
        /// Executed during BeheerOudeDocumenten. If the afbeeldstijl checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// This procedure checks if the afbeeldstijl in the virgin context (contextvoor) does not have unsaved changes.
        /// When there are changes the user is asked if he wants to save the file. If he cancels, the value false
        /// is returned; otherwise the value true is returned.
        /// </summary>
        /// <returns></returns>
		private bool BeheerOudeAfbeeldstijl()
		{
			if (this.AfbeeldstijlCheckBox.Checked)
			{
				DhAfbeeldstijlDocument lAfbeeldstijlDocumentVoor = mContextVoor["DhAfbeeldstijlDocument"] as DhAfbeeldstijlDocument;
				if (lAfbeeldstijlDocumentVoor != null)
				{
					if (lAfbeeldstijlDocumentVoor.WijzigStatus == eWijzigStatus.DhGewijzigd)
					{
						System.Windows.Forms.DialogResult antwoord = System.Windows.Forms.MessageBox.Show("Afbeeldstijl " + lAfbeeldstijlDocumentVoor.BestandsNaam + " is gewijzigd en nog niet opgeslagen. Alsnog opslaan?", "", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
						if (antwoord == System.Windows.Forms.DialogResult.Cancel)
						{
							return false;
						}
						else if (antwoord == System.Windows.Forms.DialogResult.Yes)
						{
							lAfbeeldstijlDocumentVoor.Opslaan();
						}
						else
						{
							lAfbeeldstijlDocumentVoor.VerwijderCache();
						}
					}
				}
			}

			return true;
		}

        /// <summary>
        /// Executed during BeheerOudeDocumenten. If the gebouwmodel checkbox is checked (dus het document gebruikt mag worden) dan wordt deze procedure uitgevoerd.
        /// This procedure checks if the gebouwmodel in the virgin context (contextvoor) does not have unsaved changes.
        /// When there are changes the user is asked if he wants to save the file. If he cancels, the value false
        /// is returned; otherwise the value true is returned.
        /// </summary>
        /// <returns></returns>
		private bool BeheerOudGebouwModel()
		{
            if (this.GebouwModelCheckBox.Checked)
            {
                DhGebouwModel.DhGebouwModelDocument lGebouwModelDocumentVoor = mContextVoor["DhGebouwModelDocument"] as DhGebouwModel.DhGebouwModelDocument;
                if (lGebouwModelDocumentVoor != null)
                {
                    if (lGebouwModelDocumentVoor.WijzigStatus == eWijzigStatus.DhGewijzigd)
                    {
                        DialogResult antwoord = MessageBox.Show("Model " + lGebouwModelDocumentVoor.BestandsNaam + " is gewijzigd en nog niet opgeslagen. Alsnog opslaan?", "", MessageBoxButtons.YesNoCancel);
                        if (antwoord == DialogResult.Cancel)
                        {
                            return false;
                        }
                        else if (antwoord == DialogResult.Yes)
                        {
                            lGebouwModelDocumentVoor.Opslaan();
                        }
                    }
                }
            }

			return true;
		}


        /// <summary>
        /// Zet een knop op default op het venster. Met de Return toets wordt automatisch de Click event van deze knop opgeroepen.
        /// </summary>
        /// <param name="DefaultButton"></param>
        private void ZetAcceptButton(System.Windows.Forms.Button DefaultButton)
        {
            // AcceptButton makes Enter trigger this button's Click. NotifyDefault draws it as the
            // default button, and Focus moves keyboard focus to it. Focus has no effect while the
            // form is not yet visible, so the Shown handler calls this again.
            this.AcceptButton = DefaultButton;
            if (DefaultButton != null)
            {
                DefaultButton.NotifyDefault(true);
                DefaultButton.Focus();
            }
        }


        /// <summary>
        /// Executed when an interface of model changes.
        /// </summary>
        private void ModelCheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			PasModelInterfaceAan();
            // Both model rows are refreshed from either box. The row refreshed last takes the
            // AcceptButton when both Kiezen buttons are enabled.
            PasGebouwModelInterfaceAan();
		}

        /// <summary>
        /// Executed when the dialog is loaded.
        /// </summary>
        private void DocumentManager_Load(System.Object sender, System.EventArgs e)
		{
            ContextNaarDialoog();

            // This runs after ContextNaarDialoog and replaces the name taken from the context
            // model, so the model name always comes from the configuration. The name box is never
            // enabled, and the Kiezen button only picks a folder.
            ModelNaamTextBox.Text = DhConfiguratie.ModelDatabaseNaam;

			// Start initialiseren van de formulierkomponenten
			PasInterfaceInitieelAan();
		}


        /// <summary>
        /// Executed when the dialog is shown. The accept button gets the focus.
        /// </summary>
		private void DocumentManager_Shown(System.Object sender, System.EventArgs e) 
		{
			// Repeats the focus step from Load now that the form is visible. The cast gives null
			// if AcceptButton is not a Button, and ZetAcceptButton accepts null.
			ZetAcceptButton(this.AcceptButton as Button);
		}


        /// <summary>
        /// Executed when an interface of geometry changes.
        /// </summary>
        private void GeometrieCheckBox_CheckedChanged(System.Object sender, System.EventArgs e) 
		{
			PasGeometrieInterfaceAan();
		}


        /// <summary>
        /// Executed when an interface of recept changes.
        /// </summary>
        private void ReceptCheckBox_CheckedChanged(System.Object sender, System.EventArgs e) 
		{
			PasReceptInterfaceAan();
		}


        /// <summary>
        /// Executed when an interface of bestek changes.
        /// </summary>
        private void BestekCheckBox_CheckedChanged(System.Object sender, System.EventArgs e) 
		{
			PasBestekInterfaceAan();
		}


        /// <summary>
        /// Executed when an interface of afbeeldstijl changes.
        /// </summary>
        private void AfbeeldstijlCheckBox_CheckedChanged(System.Object sender, System.EventArgs e) 
		{
			PasAfbeeldstijlInterfaceAan();
		}


        /// <summary>
        /// Executed when the Kiezen button of model is pressed. The user can navigate to a folder. When
        /// a folder is chosen the path is saved to the editfield of model.
        /// </summary>
        private void ModelKiezenButton_Click(System.Object sender, System.EventArgs e)
		{
			// Only a folder is chosen for the model; its name comes from the configuration value
			// set in DocumentManager_Load.
			System.Windows.Forms.FolderBrowserDialog Dialoog = new System.Windows.Forms.FolderBrowserDialog();

            // The current path is the start folder. When it is empty, the folder last stored in
            // LaatsteModel is used, if there is one.
            Dialoog.SelectedPath = ModelPadTextBox.Text;   // initele directory
            if (Dialoog.SelectedPath == "")
            {
                string LaatstePad = DhGebruikersInstellingen.LaatsteModel;
                if (LaatstePad != "") 
                {
                    Dialoog.SelectedPath = LaatstePad;
                }
            }

            // A new folder can be made only when the model is created or saved under another name.
            Dialoog.ShowNewFolderButton = mMode == AktieMode.Nieuw || mMode == AktieMode.OpslaanAls;
            if (Dialoog.ShowDialog() == DialogResult.OK)
            {
                this.ModelPadTextBox.Text = Dialoog.SelectedPath;

                ZetAcceptButton(OKButton);
            }
		}


        /// <summary>
        /// Executed when the OK button of the dialog is pressed. First BeheerOudeDocumenten is executed so that
        /// unsaved changes of the current documents can be saved. Next DialoogNaarContext is executed to put
        /// all files from the dialog in the context so that they can be used in the mdi frame.
        /// </summary>
        private void OKButton_Click(System.Object sender, System.EventArgs e)
		{
			if (!BeheerOudeDocumenten())
			{
				// A Cancel in any unsaved-changes question keeps the dialog open.
				// DialoogNaarContext then does not run, so nothing is added to ContextNa for this
				// click.
				this.DialogResult = DialogResult.None;
				return;
			}

			// Runs only after every question about unsaved changes has been answered with Yes or
			// No. Documents saved by a Yes stay saved even if a check in DialoogNaarContext later
			// keeps the dialog open.
			DialoogNaarContext();
		}


        /// <summary>
        /// Executed when the Kiezen button of geometry is pressed. The user can navigate to a file location and specify a file.
        /// When a file is specified the path and filename are saved to the editfields of geometry.
        /// </summary>
        private void GeometrieKiezenButton_Click(System.Object sender, System.EventArgs e)
		{
            // With an empty path box this starts as the separator followed by the name, e.g.
            // "\plan.dhg", unless it is replaced below by the last used file.
            string fileName = this.GeometriePadTextBox.Text + System.IO.Path.DirectorySeparatorChar + this.GeometrieNaamTextBox.Text;
            if (this.GeometriePadTextBox.Text == "")
            {
                string LaatsteGeometrie = DhGebruikersInstellingen.LaatsteGeometrie;
                // With RelatiefPad set, the last used file is taken only when GeefRelatiefPad
                // changes it; otherwise the value built above stays.
                if (mRelatiefPad)
                {
                    if (LaatsteGeometrie != DhBestandsSysteem.GeefRelatiefPad(LaatsteGeometrie))
                    {
                        fileName = LaatsteGeometrie;
                    }
                }
                else
                {
                    fileName = LaatsteGeometrie;
                }
            }

            if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
            {
                System.Windows.Forms.SaveFileDialog Dialoog = new System.Windows.Forms.SaveFileDialog();

                Dialoog.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhGeometrie);
                // The project CAD folder is the default start folder. It is replaced by the folder
                // of fileName when that file or that folder exists.
                Dialoog.InitialDirectory = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.Project);
                if (fileName != "") 
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                } 

                // Existence and overwrite are checked in GeometrieNaarContext when OK is pressed,
                // so the overwrite question is asked only once.
                Dialoog.CheckFileExists = false;
                Dialoog.CheckPathExists = false;
                Dialoog.OverwritePrompt = false;
                if (Dialoog.ShowDialog() == DialogResult.OK) 
                {
                    // A name without an extension gets ".dhg", e.g. "plan" becomes "plan.dhg". The
                    // filter chosen in the dialog is not used for this.
                    if (System.IO.Path.GetExtension(Dialoog.FileName) == "")
                    {
                        Dialoog.FileName = Dialoog.FileName + ".dhg";
                    }

                    GeometrieNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
                    GeometriePadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

                    // After a choice Enter goes to OK, so the user can confirm straight away; the
                    // other Kiezen handlers do the same.
                    ZetAcceptButton(OKButton);
                }
            }
			else
			{
				OpenFileDialog Dialoog = new OpenFileDialog();

				Dialoog.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhGeometrie);
				Dialoog.InitialDirectory = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.Project);
				if (fileName != "") 
				{
					if (DhBestandsSysteem.BestandBestaat(fileName))
					{
						Dialoog.FileName = fileName;
						Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
					}
					else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
					{
						Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
					}
				} 

				if (Dialoog.ShowDialog() == DialogResult.OK) 
				{
					GeometrieNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
					GeometriePadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

					ZetAcceptButton(OKButton);
				}
			} 
		}


        /// <summary>
        /// Executed when the Kiezen button of recept is pressed. The user can navigate to a file location and specify a file.
        /// When a file is specified the path and filename are saved to the editfields of recept.
        /// </summary>
		private void ReceptKiezenButton_Click(System.Object sender, System.EventArgs e)
		{
            // Same start value as for geometry: the separator and the name when the path box is
            // empty, unless the last used recipe replaces it.
            string fileName = this.ReceptPadTextBox.Text + System.IO.Path.DirectorySeparatorChar + this.ReceptNaamTextBox.Text;

            if (this.ReceptPadTextBox.Text == "")
            {
                string LaatsteRecept = DhGebruikersInstellingen.LaatsteRecept;

                if (mRelatiefPad)
                {
                    if (LaatsteRecept != DhBestandsSysteem.GeefRelatiefPad(LaatsteRecept))
                    {
                        fileName = LaatsteRecept;
                    }
                }
                else
                {
                    fileName = LaatsteRecept;
                }
            }

            if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
            {
                System.Windows.Forms.SaveFileDialog Dialoog = new System.Windows.Forms.SaveFileDialog();

                Dialoog.Filter = "Recept bestanden (*.dhr;*.xml)|*.dhr;*.xml|Alle bestanden (*.*)|*.*";
                // The project recipe folder is the default start folder.
                Dialoog.InitialDirectory = DhConfiguratie.GeefReceptenPad(DhConfiguratie.NivoType.Project);
                if (fileName != "") 
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                } 

                Dialoog.CheckFileExists = false;
                Dialoog.CheckPathExists = false;
                Dialoog.OverwritePrompt = false;
                if (Dialoog.ShowDialog() == DialogResult.OK) 
                {
                    if (System.IO.Path.GetExtension(Dialoog.FileName) == "")
                    {
                        // A name without an extension gets ".dhr".
                        Dialoog.FileName = Dialoog.FileName + ".dhr";
                    }

                    ReceptNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
                    ReceptPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

                    ZetAcceptButton(OKButton);
                }
            }
			else
			{
				OpenFileDialog Dialoog = new OpenFileDialog();

				Dialoog.Filter = "Recept bestanden (*.dhr; *.xml)|*.dhr;*.xml|Alle bestanden (*.*)|*.*";
				Dialoog.InitialDirectory = DhConfiguratie.GeefReceptenPad(DhConfiguratie.NivoType.Project);
				if (fileName != "") 
				{
					if (DhBestandsSysteem.BestandBestaat(fileName))
					{
						Dialoog.FileName = fileName;
						Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
					}
					else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
					{
						Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
					}
				} 

				if (Dialoog.ShowDialog() == DialogResult.OK) 
				{
					ReceptNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
					ReceptPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

					ZetAcceptButton(OKButton);
				}
			} 
		}


        /// <summary>
        /// Executed when the Kiezen button of bestek is pressed. The user can navigate to a file location and specify a file.
        /// When a file is specified the path and filename are saved to the editfields of bestek.
        /// </summary>
		private void BestekKiezenButton_Click(System.Object sender, System.EventArgs e)
		{
            string fileName = this.BestekPadTextBox.Text + System.IO.Path.DirectorySeparatorChar + this.BestekNaamTextBox.Text;

            if (this.BestekPadTextBox.Text == "")
            {
                string LaatsteBestek = DhGebruikersInstellingen.LaatsteBestek;
                if (mRelatiefPad)
                {
                    if (LaatsteBestek != DhBestandsSysteem.GeefRelatiefPad(LaatsteBestek))
                    {
                        fileName = LaatsteBestek;
                    }
                }
                else
                {
                    fileName = LaatsteBestek;
                }
            }

            if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
            {
                System.Windows.Forms.SaveFileDialog Dialoog = new System.Windows.Forms.SaveFileDialog();

                Dialoog.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhBestek);
                Dialoog.InitialDirectory = DhConfiguratie.GeefBestekPad(DhConfiguratie.NivoType.Project);
                if (fileName != "") 
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                } 

                Dialoog.CheckFileExists = false;
                Dialoog.CheckPathExists = false;
                Dialoog.OverwritePrompt = false;
                if (Dialoog.ShowDialog() == DialogResult.OK) 
                {
                    if (System.IO.Path.GetExtension(Dialoog.FileName) == "")
                    {
                        // A name without an extension gets ".xml".
                        Dialoog.FileName = Dialoog.FileName + ".xml";
                    }

                    BestekNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
                    BestekPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

                    ZetAcceptButton(OKButton);
                }
            }
			else
			{
				OpenFileDialog Dialoog = new OpenFileDialog();

                Dialoog.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhBestek);
				Dialoog.InitialDirectory = DhConfiguratie.GeefBestekPad(DhConfiguratie.NivoType.Project);
				if (fileName != "") 
				{
					if (DhBestandsSysteem.BestandBestaat(fileName))
					{
						Dialoog.FileName = fileName;
						Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
					}
					else
					{
                        string lDirectory = System.IO.Path.GetDirectoryName(fileName);
                        if (DhBestandsSysteem.DirectoryBestaat(lDirectory))
                        {
                            Dialoog.InitialDirectory = lDirectory;
                        }
					}
				} 

				if (Dialoog.ShowDialog() == DialogResult.OK) 
				{
					BestekNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
					BestekPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

					ZetAcceptButton(OKButton);
				}
			} 
		}


        /// <summary>
        /// Executed when the Kiezen button of afbeeldstijl is pressed. The user can navigate to a file location and specify a file.
        /// When a file is specified the path and filename are saved to the editfields of afbeeldstijl.
        /// </summary>
		private void AfbeeldstijlKiezenButton_Click(System.Object sender, System.EventArgs e)
		{
            string fileName = this.AfbeeldstijlPadTextBox.Text + System.IO.Path.DirectorySeparatorChar + this.AfbeeldstijlNaamTextBox.Text;
			
			if (this.AfbeeldstijlPadTextBox.Text == "")
            {
                string LaatsteAfbeeldstijl = DhGebruikersInstellingen.LaatsteAfbeeldstijl;
                if (mRelatiefPad)
                {
                    if (LaatsteAfbeeldstijl != DhBestandsSysteem.GeefRelatiefPad(LaatsteAfbeeldstijl))
                    {
                        fileName = LaatsteAfbeeldstijl;
                    }
                }
                else
                {
                    fileName = LaatsteAfbeeldstijl;
                }
            }
            
            if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
            {
                System.Windows.Forms.SaveFileDialog Dialoog = new System.Windows.Forms.SaveFileDialog();

                Dialoog.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhAfbeeldStijl);
                Dialoog.InitialDirectory = DhConfiguratie.GeefAfbeeldstijlenPad(DhConfiguratie.NivoType.Project);
                if (fileName != "") 
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                } 

                Dialoog.CheckFileExists = false;
                Dialoog.CheckPathExists = false;
                Dialoog.OverwritePrompt = false;
                if (Dialoog.ShowDialog() == DialogResult.OK) 
                {
                    if (System.IO.Path.GetExtension(Dialoog.FileName) == "")
                    {
                        // A name without an extension gets ".dha".
                        Dialoog.FileName = Dialoog.FileName + ".dha";
                    }

                    AfbeeldstijlNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
                    AfbeeldstijlPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

                    ZetAcceptButton(OKButton);
                }
            }
			else
			{
				OpenFileDialog Dialoog = new OpenFileDialog();

                Dialoog.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhAfbeeldStijl);
				Dialoog.InitialDirectory = DhConfiguratie.GeefAfbeeldstijlenPad(DhConfiguratie.NivoType.Project);
                if (fileName != "")
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                } 

				if (Dialoog.ShowDialog() == DialogResult.OK) 
				{
					AfbeeldstijlNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
					AfbeeldstijlPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

					ZetAcceptButton(OKButton);
				}
			} 
		}


        /// <summary>
        /// Executed when the Kiezen button of geovoorportaal is pressed. The user can navigate to a file location and specify a file.
        /// When a file is specified the path and filename are saved to the editfields of geovoorportaal.
        /// </summary>
        private void GeoVoorportaalKiezenButton_Click(System.Object sender, System.EventArgs e)
		{
            string fileName = this.GeoVoorportaalPadTextBox.Text + System.IO.Path.DirectorySeparatorChar + this.GeoVoorportaalNaamTextBox.Text;
			if (this.GeoVoorportaalPadTextBox.Text == "")
            {
                // Here the last used file replaces fileName whenever the path box is empty,
                // without the RelatiefPad test the other rows use.
                fileName = DhGebruikersInstellingen.LaatsteVoorportaal;  // geen pad bekend
            }
			if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
            {
                System.Windows.Forms.SaveFileDialog Dialoog = new System.Windows.Forms.SaveFileDialog();

                Dialoog.Filter = "XML voorportaal (*.xml)|*.xml|Alle bestanden (*.*)|*.*";
                // This row starts in the CAD folder at Dh level, not at Project level as the
                // geometry row does.
                Dialoog.InitialDirectory = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.DigiHuis);
                if (fileName != "") 
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                } 

                Dialoog.CheckFileExists = false;
                Dialoog.CheckPathExists = false;
                Dialoog.OverwritePrompt = false;
                if (Dialoog.ShowDialog() == DialogResult.OK) 
                {
                    if (System.IO.Path.GetExtension(Dialoog.FileName) == "")
                    {
                        // A name without an extension gets ".xml".
                        Dialoog.FileName = Dialoog.FileName + ".xml";
                    }

                    GeoVoorportaalNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
                    GeoVoorportaalPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

                    ZetAcceptButton(OKButton);
                }
            }
			else
			{
				OpenFileDialog Dialoog = new OpenFileDialog();

                Dialoog.Filter = "XML voorportaal (*.xml)|*.xml|All files (*.*)|*.*";
				Dialoog.InitialDirectory = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.DigiHuis);
                if (fileName != "") 
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                } 
 
				if (Dialoog.ShowDialog() == DialogResult.OK) 
				{
					GeoVoorportaalNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
					GeoVoorportaalPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

					ZetAcceptButton(OKButton);
				}

			} 
		}


        /// <summary>
        /// Executed when an interface of geovoorportaal changes.
        /// </summary>
        private void GeoVoorportaalCheckBox_CheckedChanged(System.Object sender, System.EventArgs e) 
		{
			PasVoorportaalInterfaceAan();
		}


        /// <summary>
        /// Executed when the dialog is closed. The position of the dialog is remembered.
        /// </summary>
        private void DocumentManager_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Onthouden waar het venster was als het gesloten wordt.
			mLaatstePlaats = this.Location;
		}

        /// <summary>
        /// Executed when an interface of gebouwmodel changes.
        /// </summary>
        private void GebouwModelCheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // Same pair of refreshes as for the model box, in the same order, so the result does
            // not depend on which box changed.
            PasModelInterfaceAan();
            PasGebouwModelInterfaceAan();
        }

        /// <summary>
        /// Executed when the Kiezen button of gebouwmodel is pressed. The user can navigate to a file location and specify a file.
        /// When a file is specified the path and filename are saved to the editfields of gebouwmodel.
        /// </summary>
        private void GebouwModelKiezenButton_Click(System.Object sender, System.EventArgs e)
		{
            string fileName = this.GebouwModelPadTextBox.Text + System.IO.Path.DirectorySeparatorChar + this.GebouwModelNaamTextBox.Text;
            if (this.GebouwModelPadTextBox.Text == "")
            {
                string LaatsteModel = "";
                if (mRelatiefPad)
                {
                    if (LaatsteModel != DhBestandsSysteem.GeefRelatiefPad(LaatsteModel))
                    {
                        fileName = LaatsteModel;
                    }
                }
                else
                {
                    fileName = LaatsteModel;
                }
            }

            if (this.mMode == AktieMode.Nieuw || this.mMode == AktieMode.OpslaanAls)
            {
                System.Windows.Forms.SaveFileDialog Dialoog = new System.Windows.Forms.SaveFileDialog();

                Dialoog.InitialDirectory = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.Project);
                if (fileName != "") 
                {
                    if (DhBestandsSysteem.BestandBestaat(fileName))
                    {
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                    else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
                    {
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
                }

                Dialoog.CheckFileExists = false;
                Dialoog.CheckPathExists = false;
                Dialoog.OverwritePrompt = false;
                if (Dialoog.ShowDialog() == DialogResult.OK) 
                {
                    if (System.IO.Path.GetExtension(Dialoog.FileName) == "")
                    {
                        // A name without an extension gets ".hdh".
                        Dialoog.FileName = Dialoog.FileName + ".hdh";
                    }

                    GebouwModelNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
                    GebouwModelPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

                    ZetAcceptButton(OKButton);
                }
            }
			else
			{
				OpenFileDialog Dialoog = new OpenFileDialog();

                Dialoog.Filter = "BCB projectbestanden (*.hdh)|*.hdh|All files (*.*)|*.*";
				// Without an existing file or folder the dialog opens in its own default folder.
				if (fileName != "") 
				{
					if (DhBestandsSysteem.BestandBestaat(fileName))
					{
                        Dialoog.FileName = fileName;
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
                    }
					else if (DhBestandsSysteem.DirectoryBestaat(System.IO.Path.GetDirectoryName(fileName)))
					{
                        Dialoog.InitialDirectory = System.IO.Path.GetDirectoryName(fileName);
					}
				} 

				if (Dialoog.ShowDialog() == DialogResult.OK) 
				{
					GebouwModelNaamTextBox.Text = System.IO.Path.GetFileName(Dialoog.FileName);
					GebouwModelPadTextBox.Text = System.IO.Path.GetDirectoryName(Dialoog.FileName);

					ZetAcceptButton(OKButton);
				}
			} 
		}

        /// <summary>
        /// Geeft aan hoe de dialoog aangeroepen is.
        /// </summary>
		public enum AktieMode
		{
			/// <summary>
			/// Mode defaults to Open. Open requires existing files, Nieuw and OpslaanAls take new
			/// names, and Opslaan locks the name fields.
			/// </summary>
			Nieuw = 0,
			Open = 1,
			Opslaan = 2,
			OpslaanAls = 3
		}
    }
}
