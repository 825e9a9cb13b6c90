/*
 * A WinForms control that searches or replaces within the current recipe and lists what it finds
 * in a grid. The user picks an action in AktieComboBox, which sets mAktie and shows the matching
 * inputs. ZoekenButton_Click then builds a DhReZoekenVervangen request, has the recipe fetched
 * from Dialoog fill a DhResultaten, and shows that in the grid. Selecting a row publishes the
 * found operation or variable through ObjectUit and OnAfterSelection. ZoekOfVervang follows the
 * same path from code, and depends on Load having filled both combo boxes first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenteNia;
using LorsaLin;

using EldaRio;
using DhGrid;

namespace FenteNiaUI
{
	// deze control maakt het mogelijk om te zoeken in een variabele verzameling
	public class ZoekControl : DhWinControl
	{
		private System.ComponentModel.IContainer components;
		private DhResultatenGrid ResultatenGrid;
		private System.Windows.Forms.ComboBox AktieComboBox;
		private System.Windows.Forms.TextBox ZoekenTextBox;
		private System.Windows.Forms.ComboBox OperatieComboBox;

		/// <summary>
		/// Starts as Geen and is only changed by AktieComboBox_SelectedIndexChanged; Load selects
		/// index 0, which sets it to ZoekenVariabele.
		/// </summary>
		private eZoekenVervangenAktie mAktie;

		private System.Windows.Forms.Label VervangenLabel;
		private System.Windows.Forms.TextBox VervangenTextBox;
		private System.Windows.Forms.Button ZoekenButton;

		#region override van de klasse DhMemoControl

		/// <summary>
		/// Rebuilds the grid from ObjectIn; any input that is not a DhResultaten leaves the grid
		/// empty.
		/// </summary>
		public override void Toon()
		{
			// verwijder de bestaande rijen in het grid
			ResultatenGrid.Clear();

			// voeg de waarde van de in-parameter toe aan het grid
			DhResultaten Results = ObjectIn as DhResultaten;
			if (Results != null)
			{
				for (int i = 0; i < Results.Count; i++)
				{
					ResultatenGrid.VoegRijToe( Results[i] );
				}
			}
		}

		#endregion

		public ZoekControl()
		{
			InitializeComponent();

			NaamObjectIn = "DhResultaten";	// het type van de in-parameter

			this.ResultatenGrid.Kop = "Gevonden operaties";
			mAktie = eZoekenVervangenAktie.Geen;
		}

		// verwijder de bestaande rijen uit het grid
		public void VerwijderResultaten()
		{
			ResultatenGrid.Clear();
		}

		//
		// NB. : we gaan er in de volgende procedure vanuit dat de variabelen in het
		// zoek/vervang-object een geldige waarde hebben.
		//
		public void ZoekOfVervang( DhReZoekenVervangen ZoekenVervangen )
		{
		// Setting AktieComboBox.SelectedIndex fires SelectedIndexChanged, which updates mAktie and
		// the visible inputs before ZoekenButton_Click reads mAktie. The indexes 0 to 3 follow the
		// order in which Load adds the items.
		switch (ZoekenVervangen.Aktie)
		{
			case eZoekenVervangenAktie.ZoekenVariabele:
				{
					AktieComboBox.SelectedIndex = 0;
					OperatieComboBox.SelectedIndex = -1;

					ZoekenTextBox.Text = (string)ZoekenVervangen.ZoekObject;
					VervangenTextBox.Text = "";
					ZoekenButton_Click( this, new EventArgs() );
				}
				break;

			// Replace only fills in the form and does not run; the replacement name starts empty,
			// and the button refuses to run while it is empty.
			case eZoekenVervangenAktie.VervangenVariabele:
				{
					AktieComboBox.SelectedIndex = 3;
					OperatieComboBox.SelectedIndex = -1;

					ZoekenTextBox.Text = (string)ZoekenVervangen.ZoekObject;
					VervangenTextBox.Text = "";
				}
				break;
			case eZoekenVervangenAktie.ZoekenOperatie:
				{
					AktieComboBox.SelectedIndex = 1;
					// Matches on the operation's runtime type, because sorting makes the list
					// order unpredictable; when nothing matches, -1 clears the selection and the
					// search is sent without a ZoekObject.
					OperatieComboBox.SelectedIndex = OperatieInComboBox( ZoekenVervangen.ZoekObject as DhReOperatie );

					ZoekenTextBox.Text = "";
					VervangenTextBox.Text = "";
					ZoekenButton_Click( this, new EventArgs() );
				}
				break;
			case eZoekenVervangenAktie.ZoekenInMemo:
				{
					AktieComboBox.SelectedIndex = 2;
					OperatieComboBox.SelectedIndex = -1;

					ZoekenTextBox.Text = (string)ZoekenVervangen.ZoekObject;
					VervangenTextBox.Text = "";
					ZoekenButton_Click( this, new EventArgs() );
				}
				break;

			default:
				// Any other action, such as Geen, is rejected.
				throw new DhException("Onbekende zoek- of vervang-aktie");
		}
		}

		private void ResultatenGrid_SelectieVeranderd( object sender, DhGrid.GridSelectieArgs Args )
		{
			// The active row number is one higher than the result index, so row 1 gives result 0.
			DhResultaat Res = ResultatenGrid.GeefResultaat( Args.ActieveRij -1 );
			if (Res != null)
			{
				if (Res.Object is DhReOperatie)
				{
					DhReOperatie Operatie = (DhReOperatie) Res.Object;

					// The name is set before the object and the event so that listeners see the
					// two together; an operation is wrapped in a new single-item DhReOperaties,
					// while a variable is passed as it is. A result holding any other object
					// publishes nothing.
					NaamObjectUit = "DhReOperaties";
					DhReOperaties Ops = new DhReOperaties();
					Ops.Add( Operatie );
					ObjectUit = Ops;

					EventArgs Args2 = new EventArgs();
					OnAfterSelection( Args2 );
				}
				else if (Res.Object is DhReVariabele)
				{
					DhReVariabele Var = (DhReVariabele) Res.Object;

					NaamObjectUit = "DhReVariabele";
					ObjectUit = Var;

					EventArgs Args2 = new EventArgs();
					OnAfterSelection( Args2 );
				}
			}
		}

		#region Windows Form Designer generated code

		private void ZoekControl_Load(object sender, System.EventArgs e)
		{
			this.AktieComboBox.Items.Add("Zoek variabele");
			this.AktieComboBox.Items.Add("Zoek operatie");
			this.AktieComboBox.Items.Add("Zoek in memo");
			this.AktieComboBox.Items.Add("Vervang variabele");

			AktieComboBox.SelectedIndex = 0;

			DhContextMenu ContextMenu = new DhContextMenu();
			DhCommando Commando = new DhCommando();

			FenteNiaCommandos.MaakOperatieMenu( ContextMenu
											   , Onderwerp
											   , Commando
											   , null
											   , null );

			// we kunnen niet het contextmenu gebruiken,
			// daarin zitten ook paste-commando's
			for (int i = 0; i < ContextMenu.Commandos.Count; i++)
			{
			// Keeps only commands whose first subject carries a DhReOperatie as Tag, labelled with
			// the command text.
			DhReOperatie Operatie = ContextMenu.Commandos[i].Onderwerpen[0].Tag as DhReOperatie;
			if ((Operatie != null))
			{
				OperatieComboTag ComboTag = new OperatieComboTag( ContextMenu.Commandos[i].Tekst, Operatie );
				this.OperatieComboBox.Items.Add( ComboTag );
				}
			}
			// Turning on sorting after the adds puts the entries in text order, so index 0 is the
			// alphabetically first operation.
			this.OperatieComboBox.Sorted = true;
			this.OperatieComboBox.SelectedIndex = 0;

		}

		private void AktieComboBox_SelectedIndexChanged(object Sender, System.EventArgs e)
		{
			// An unrecognised item text leaves mAktie unchanged, but visibility and the button
			// text are still recalculated.
			switch ((string)this.AktieComboBox.SelectedItem)
			{
			case "Zoek variabele" :
				mAktie = eZoekenVervangenAktie.ZoekenVariabele;
				break;

			case "Zoek operatie" :
				mAktie = eZoekenVervangenAktie.ZoekenOperatie;
				break;

			case "Zoek in memo" :
				mAktie = eZoekenVervangenAktie.ZoekenInMemo;
				break;

			case "Vervang variabele" :
				mAktie = eZoekenVervangenAktie.VervangenVariabele;
				break;
			}

			// OperatieComboBox and ZoekenTextBox sit at the same spot, so only one of them is
			// shown at a time.
			OperatieComboBox.Visible = (mAktie == eZoekenVervangenAktie.ZoekenOperatie);
			ZoekenTextBox.Visible = (mAktie == eZoekenVervangenAktie.ZoekenInMemo) || (mAktie == eZoekenVervangenAktie.ZoekenVariabele) || (mAktie == eZoekenVervangenAktie.VervangenVariabele);
			VervangenTextBox.Visible = (mAktie == eZoekenVervangenAktie.VervangenVariabele);
			VervangenLabel.Visible = (mAktie == eZoekenVervangenAktie.VervangenVariabele);

			if (mAktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				ZoekenButton.Text = "Vervangen";
			}
			else
			{
				ZoekenButton.Text = "Zoeken";
			}
		}

		private void ZoekenButton_Click(object Sender, System.EventArgs e)
		{
			DhReZoekenVervangen AktieObject = new DhReZoekenVervangen();
			AktieObject.Aktie = this.mAktie;

			switch (mAktie)
			{
				case eZoekenVervangenAktie.ZoekenInMemo:
					AktieObject.ZoekObject = (object)ZoekenTextBox.Text;
					break;

				case eZoekenVervangenAktie.ZoekenOperatie :
					// With no operation selected, ZoekObject stays unset.
					OperatieComboTag ComboTag = this.OperatieComboBox.SelectedItem as OperatieComboTag;
					if (ComboTag != null)
						AktieObject.ZoekObject = (object)ComboTag.Operatie;
					break;

				case eZoekenVervangenAktie.ZoekenVariabele:
					AktieObject.ZoekObject = (object)ZoekenTextBox.Text;
					break;

				case eZoekenVervangenAktie.VervangenVariabele:
					AktieObject.ZoekObject = (object)ZoekenTextBox.Text;
					AktieObject.VervangObject = (object)VervangenTextBox.Text;
					break;
			}

			// Without a current recipe, nothing is searched and the grid keeps its old rows.
			DhReRecept EenRecept = this.GeefHuidigRecept();
			if (EenRecept != null)
			{
				DhResultaten EenRes = new DhResultaten();

				// When a replace is refused, EenRes stays empty and the grid is still replaced
				// with it, so earlier results disappear.
				if (mAktie == eZoekenVervangenAktie.VervangenVariabele)
				{
					//we gaan ervan uit dat de naam van de te zoeken en vervangen variabelen
					//niet leeg mogen zijn;
					if (String.IsNullOrWhiteSpace(ZoekenTextBox.Text) 
						|| String.IsNullOrWhiteSpace(VervangenTextBox.Text))
					{
						MessageBox.Show("Te zoeken en te vervangen variabele naam mogen niet leeg zijn");
					}
					else
					{
						EenRecept.ZoekenVervangen(AktieObject, EenRes);
					}
				}
				else
				{
					EenRecept.ZoekenVervangen(AktieObject, EenRes);
				}
				ResultatenGrid.Resultaten = EenRes;
				ResultatenGrid.Toon();

				// Only a replace that found matches redisplays the recipe and marks it as changed.
				if (( EenRes.Count > 0 )&& ( mAktie == eZoekenVervangenAktie.VervangenVariabele ))
				{
					Dialoog.ZetHuidig( "DhReRecept", EenRecept );
					Dialoog.Toon( "DhReRecept" );

					// de volgende opdracht zet de wijzigstatus van het recept.
					((DhBasisObject)EenRecept).WijzigStatus = eWijzigStatus.DhGewijzigd;
				}
			}
		}

		private void ZoekenTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter searches in every mode except replace, where only the button runs the
			// replacement.
			if ((e.KeyChar == '\r') || (e.KeyChar == '\r'))
			{
				if ( mAktie != eZoekenVervangenAktie.VervangenVariabele )
				{
					ZoekenButton_Click(sender, e);
				}
			}

		}

		#endregion

		/// <summary>
		/// Returns null when the dialog has no current recipe or holds another type under that key.
		/// </summary>
		private DhReRecept GeefHuidigRecept()
		{
			return Dialoog.GeefHuidig( "DhReRecept" ) as DhReRecept;
		}

		/// <summary>
		/// Returns the index of the first entry whose operation has the same full type name as the
		/// given one. For example, if the sorted list holds types A, B and C and the given
		/// operation is a B, it returns 1; if none match, it returns -1.
		/// </summary>
		private int OperatieInComboBox(DhReOperatie Operatie)
		{
			for (int i = 0; i < this.OperatieComboBox.Items.Count; i++)
			{
				OperatieComboTag ComboTag = this.OperatieComboBox.Items[i] as OperatieComboTag;
				if ((ComboTag != null) 
					&& (ComboTag.Operatie.GetType().FullName == Operatie.GetType().FullName)
				   )
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The grid is anchored on all sides, so it grows with the control, while the inputs above
		/// it keep a fixed size.
		/// </summary>
		private void InitializeComponent()
		{
			this.AktieComboBox = new System.Windows.Forms.ComboBox();
			this.ZoekenTextBox = new System.Windows.Forms.TextBox();
			this.OperatieComboBox = new System.Windows.Forms.ComboBox();
			this.VervangenLabel = new System.Windows.Forms.Label();
			this.VervangenTextBox = new System.Windows.Forms.TextBox();
			this.ZoekenButton = new System.Windows.Forms.Button();
			this.ResultatenGrid = new DhResultatenGrid();
			this.SuspendLayout();
			// 
			// AktieComboBox
			// 
			this.AktieComboBox.FormattingEnabled = true;
			this.AktieComboBox.Location = new System.Drawing.Point(3, 3);
			this.AktieComboBox.Name = "AktieComboBox";
			this.AktieComboBox.Size = new System.Drawing.Size(135, 21);
			this.AktieComboBox.TabIndex = 6;
			this.AktieComboBox.SelectedIndexChanged += new System.EventHandler(this.AktieComboBox_SelectedIndexChanged);
			// 
			// ZoekenTextBox
			// 
			this.ZoekenTextBox.Location = new System.Drawing.Point(144, 3);
			this.ZoekenTextBox.Name = "ZoekenTextBox";
			this.ZoekenTextBox.Size = new System.Drawing.Size(135, 20);
			this.ZoekenTextBox.TabIndex = 7;
			this.ZoekenTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ZoekenTextBox_KeyPress);
			// 
			// OperatieComboBox
			// 
			this.OperatieComboBox.DropDownWidth = 200;
			this.OperatieComboBox.FormattingEnabled = true;
			this.OperatieComboBox.Location = new System.Drawing.Point(144, 3);
			this.OperatieComboBox.MaxDropDownItems = 30;
			this.OperatieComboBox.Name = "OperatieComboBox";
			this.OperatieComboBox.Size = new System.Drawing.Size(135, 21);
			this.OperatieComboBox.TabIndex = 8;
			// 
			// VervangenLabel
			// 
			this.VervangenLabel.AutoSize = true;
			this.VervangenLabel.Location = new System.Drawing.Point(49, 34);
			this.VervangenLabel.Name = "VervangenLabel";
			this.VervangenLabel.Size = new System.Drawing.Size(89, 13);
			this.VervangenLabel.TabIndex = 9;
			this.VervangenLabel.Text = "Vervangen door :";
			// 
			// VervangenTextBox
			// 
			this.VervangenTextBox.Location = new System.Drawing.Point(144, 31);
			this.VervangenTextBox.Name = "VervangenTextBox";
			this.VervangenTextBox.Size = new System.Drawing.Size(135, 20);
			this.VervangenTextBox.TabIndex = 10;
			// 
			// ZoekenButton
			// 
			this.ZoekenButton.Location = new System.Drawing.Point(144, 56);
			this.ZoekenButton.Name = "ZoekenButton";
			this.ZoekenButton.Size = new System.Drawing.Size(135, 23);
			this.ZoekenButton.TabIndex = 11;
			this.ZoekenButton.Text = "Zoeken";
			this.ZoekenButton.UseVisualStyleBackColor = true;
			this.ZoekenButton.Click += new System.EventHandler(this.ZoekenButton_Click);
			// 
			// ResultatenGrid
			// 
			this.ResultatenGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ResultatenGrid.Location = new System.Drawing.Point(3, 85);
			this.ResultatenGrid.MultiselectieToestaan = false;
			this.ResultatenGrid.Name = "ResultatenGrid";
			this.ResultatenGrid.NullTekst = "<geen waarde>";
			this.ResultatenGrid.Size = new System.Drawing.Size(245, 133);
			this.ResultatenGrid.TabIndex = 5;
			this.ResultatenGrid.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate(this.ResultatenGrid_SelectieVeranderd);
			// 
			// ZoekControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ZoekenButton);
			this.Controls.Add(this.VervangenTextBox);
			this.Controls.Add(this.VervangenLabel);
			this.Controls.Add(this.OperatieComboBox);
			this.Controls.Add(this.ZoekenTextBox);
			this.Controls.Add(this.AktieComboBox);
			this.Controls.Add(this.ResultatenGrid);
			this.MinimumSize = new System.Drawing.Size(150, 120);
			this.Name = "ZoekControl";
			this.Size = new System.Drawing.Size(291, 251);
			this.Load += new System.EventHandler(this.ZoekControl_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
