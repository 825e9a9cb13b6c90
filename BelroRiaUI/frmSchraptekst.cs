/*
 * A dialog that lists strike-out text options in a two-column ListView (Waarde, Voorwaarde), which
 * is public so the list can be filled and read from outside. OK and a double-click set RetValue
 * true, Annuleren sets it false, and all three dispose the form. Wissen deletes the selected
 * option from the Tekst table through Catalogus.connection after the user confirms, then removes
 * it from the list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;

using BelroRia;

namespace BelroRiaUI
{
	/// <summary>
	/// Summary description for frmSchraptekst.
	/// </summary>
	public class frmSchraptekst : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdAnnuleren;
		private System.Windows.Forms.Button cmdOK;
		/// <summary>
		/// Public, so the entries and the chosen row are handled outside this form.
		/// </summary>
		public System.Windows.Forms.ListView lvSchraptekst;
		private System.Windows.Forms.ColumnHeader clmWaarde;
		private System.Windows.Forms.ColumnHeader clmVoorwaarde;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// gekozen schraptekst
		public bool RetValue;
		private System.Windows.Forms.Button cmdWissen;
		public string Item = "";

		public frmSchraptekst()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cmdAnnuleren = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.lvSchraptekst = new System.Windows.Forms.ListView();
			this.clmWaarde = new System.Windows.Forms.ColumnHeader();
			this.clmVoorwaarde = new System.Windows.Forms.ColumnHeader();
			this.cmdWissen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cmdAnnuleren
			// 
			this.cmdAnnuleren.Location = new System.Drawing.Point(328, 219);
			this.cmdAnnuleren.Name = "cmdAnnuleren";
			this.cmdAnnuleren.Size = new System.Drawing.Size(80, 22);
			this.cmdAnnuleren.TabIndex = 3;
			this.cmdAnnuleren.Text = "Annuleren";
			this.cmdAnnuleren.Click += new System.EventHandler(this.cmdAnnuleren_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(243, 219);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(80, 22);
			this.cmdOK.TabIndex = 2;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// lvSchraptekst
			// 
			this.lvSchraptekst.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvSchraptekst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.clmWaarde,
																							this.clmVoorwaarde});
			this.lvSchraptekst.FullRowSelect = true;
			this.lvSchraptekst.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvSchraptekst.HideSelection = false;
			this.lvSchraptekst.Location = new System.Drawing.Point(8, 8);
			this.lvSchraptekst.MultiSelect = false;
			this.lvSchraptekst.Name = "lvSchraptekst";
			this.lvSchraptekst.Size = new System.Drawing.Size(400, 205);
			this.lvSchraptekst.TabIndex = 1;
			this.lvSchraptekst.UseCompatibleStateImageBehavior = false;
			this.lvSchraptekst.View = System.Windows.Forms.View.Details;
			this.lvSchraptekst.DoubleClick += new System.EventHandler(this.lvSchraptekst_DoubleClick);
			// 
			// clmWaarde
			// 
			this.clmWaarde.Text = "Waarde";
			this.clmWaarde.Width = 195;
			// 
			// clmVoorwaarde
			// 
			this.clmVoorwaarde.Text = "Voorwaarde";
			this.clmVoorwaarde.Width = 195;
			// 
			// cmdWissen
			// 
			this.cmdWissen.Location = new System.Drawing.Point(8, 219);
			this.cmdWissen.Name = "cmdWissen";
			this.cmdWissen.Size = new System.Drawing.Size(80, 22);
			this.cmdWissen.TabIndex = 4;
			this.cmdWissen.Text = "Wissen...";
			this.cmdWissen.UseVisualStyleBackColor = true;
			this.cmdWissen.Click += new System.EventHandler(this.cmdWissen_Click);
			// 
			// frmSchraptekst
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(416, 250);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		 this.cmdWissen,
																		 this.lvSchraptekst,
																		 this.cmdAnnuleren,
																		 this.cmdOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSchraptekst";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Schraptekst kiezen";
			this.ResumeLayout(false);

		}
		#endregion


		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			RetValue = true;
			this.Dispose();
		}

		private void cmdAnnuleren_Click(object sender, System.EventArgs e)
		{
			RetValue = false;
			this.Dispose();
		}

		private void lvSchraptekst_DoubleClick(object sender, System.EventArgs e)
		{
			RetValue = true;
			this.Dispose();
		}

		private void cmdWissen_Click(object sender, System.EventArgs e)
		{
			// Does nothing when there is no connection or no selected row.
			if (Catalogus.connection != null && lvSchraptekst.SelectedItems.Count > 0)
			{
				// The Tag's text is used as the whole condition after Where; an empty Tag marks an
				// entry that cannot be deleted.
				string id = lvSchraptekst.SelectedItems[0].Tag.ToString();
				if (id.Length > 0)
				{
					if (MessageBox.Show("Moet deze schraptekstmogelijkheid verwijderd worden?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// verwijderen
						OleDbCommand sqlCmd = new OleDbCommand("Delete * From Tekst Where " + id, Catalogus.connection);
						sqlCmd.ExecuteNonQuery();

						// The row leaves the list only after the delete command has run; if
						// ExecuteNonQuery throws, the list stays unchanged.
						lvSchraptekst.Items.Remove(lvSchraptekst.SelectedItems[0]);
					}
				}
				else
				{
					MessageBox.Show("Deze mogelijkheid kan niet verwijderd worden.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

	}

}
