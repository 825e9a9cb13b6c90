/*
 * Shows a DhResultaten collection as rows in a grid and passes the selected row's object on to
 * listeners. Toon rebuilds the grid from ObjectIn. A selection change turns an operation or
 * variable into ObjectUit, sets NaamObjectUit and raises OnAfterSelection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LorsaLin;
using DhGrid;

namespace FenteNiaUI
{
    public class ResultatenControl : EldaRio.DhWinControl
    {
        private System.ComponentModel.IContainer components;
        private DhResultatenGrid ResultatenGrid;

        public override void Toon()
        {
            // Clearing first means a null or non-DhResultaten ObjectIn leaves an empty grid rather
            // than stale rows.
            ResultatenGrid.Clear();

            DhResultaten Resultaten = ObjectIn as DhResultaten;
            if(Resultaten != null)
            {
                for(int i = 0; i < Resultaten.Count; i++)
                {
                    ResultatenGrid.VoegRijToe(Resultaten[i]);
                }
            }

        }

        public ResultatenControl()
        {
            // InitializeComponent creates ResultatenGrid, so it must run before Kop is set below.
            InitializeComponent();

            this.NaamObjectIn = "DhResultaten";
            this.ResultatenGrid.Kop = "Meldingen";
        }

        public void VerwijderResultaten()
        {
            this.ResultatenGrid.Clear();
        }

        private void ResultatenGrid_SelectieVeranderd(object sender, GridSelectieArgs Args)
        {
            // Subtracts one from ActieveRij before lookup, so active row 3 fetches result 2.
            DhResultaat Resultaat = ResultatenGrid.GeefResultaat((int) Args.ActieveRij- 1);
            if (Resultaat != null)
            {
                if (Resultaat.Object is FenteNia.DhReOperatie)
                {
                    FenteNia.DhReOperatie Operatie = (FenteNia.DhReOperatie) Resultaat.Object;
                    // The operation is wrapped in a new one-element DhReOperaties, so listeners
                    // receive a collection.
                    this.NaamObjectUit = "DhReOperaties";
                    FenteNia.DhReOperaties Operaties = new FenteNia.DhReOperaties();
                    Operaties.Add(Operatie);
                    this.ObjectUit = Operaties;
                    this.OnAfterSelection(new EventArgs());
                }
                else if (Resultaat.Object is FenteNia.DhReVariabele)
                {
                    FenteNia.DhReVariabele Variabele = (FenteNia.DhReVariabele) Resultaat.Object;
                    // A variable is passed on unwrapped; any other object type raises no event.
                    this.NaamObjectUit = "DhReVariabele";
                    this.ObjectUit = Variabele;
                    this.OnAfterSelection(new EventArgs());

                }
            }
           
        } 

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ResultatenGrid = new DhResultatenGrid();
            this.SuspendLayout();
            // 
            // ResultatenGrid
            // 
            this.ResultatenGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ResultatenGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResultatenGrid.Location = new System.Drawing.Point(0, 0);
            this.ResultatenGrid.MultiselectieToestaan = false;
            this.ResultatenGrid.Name = "ResultatenGrid";
            this.ResultatenGrid.NullTekst = "<geen waarde>";
            this.ResultatenGrid.Size = new System.Drawing.Size(150, 150);
            this.ResultatenGrid.TabIndex = 5;
            this.ResultatenGrid.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate(this.ResultatenGrid_SelectieVeranderd);
            // 
            // ResultatenControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ResultatenGrid);
            this.Name = "ResultatenControl";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
