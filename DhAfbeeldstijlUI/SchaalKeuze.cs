/*
 * Lets the user pick one of a list of scale names with a horizontal scrollbar, showing the chosen
 * name in a read-only text box laid over it. SchaalNamen must be set first, because the scrollbar
 * handler and SchaalIndex both index into that list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DhAfbeeldstijlUI {
	public class SchaalKeuze : System.Windows.Forms.UserControl {
		private System.Windows.Forms.HScrollBar scrollBar;
		private System.Windows.Forms.TextBox textBox1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SchaalKeuze() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			mSchaalNamen = new ArrayList();
			mBenDoof = false;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.scrollBar = new System.Windows.Forms.HScrollBar();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// scrollBar
			// 
			this.scrollBar.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.scrollBar.Location = new System.Drawing.Point(0, 0);
			this.scrollBar.Name = "scrollBar";
			this.scrollBar.Size = new System.Drawing.Size(128, 32);
			this.scrollBar.TabIndex = 1;
			this.scrollBar.ValueChanged += new System.EventHandler(this.scrollBar_ValueChanged);
			// 
			// textBox1
			// 
			this.textBox1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBox1.HideSelection = false;
			this.textBox1.Location = new System.Drawing.Point(16, 0);
			this.textBox1.MaxLength = 10;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(96, 20);
			this.textBox1.TabIndex = 2;
			this.textBox1.TabStop = false;
			this.textBox1.Text = "txtBox";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// SchaalKeuze
			// 
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.scrollBar);
			this.Name = "SchaalKeuze";
			this.Size = new System.Drawing.Size(128, 32);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private ArrayList mSchaalNamen;

		public delegate void AndereSchaalGekozenDelegate(int SchaalIndex);
		public event AndereSchaalGekozenDelegate AndereSchaalGekozen;
		/// <summary>
		/// Set only while SchaalIndex is being assigned, so changes made from code do not raise
		/// AndereSchaalGekozen.
		/// </summary>
		private bool mBenDoof;

		public ArrayList SchaalNamen {
			set {
				mSchaalNamen = value;
				scrollBar.Minimum = 0;
				// With LargeChange 1 the user can reach Maximum itself, so three names give the
				// values 0 to 2. The list needs at least one entry, because the first name is
				// shown at once.
				scrollBar.Maximum = mSchaalNamen.Count-1;
				scrollBar.SmallChange = 1;
				scrollBar.LargeChange = 1;
				scrollBar.Value = 0;
				textBox1.Text = mSchaalNamen[scrollBar.Value].ToString();
			}
		}
		public int SchaalIndex {
			get { return scrollBar.Value; }
			set {
				mBenDoof = true;
				scrollBar.Value = value;
				textBox1.Text = mSchaalNamen[scrollBar.Value].ToString();
				mBenDoof = false;
			}
		}

		/// <summary>
		/// Runs for user scrolling and for changes made from code. It always refreshes the text and
		/// raises the event only when mBenDoof is false.
		/// </summary>
		private void scrollBar_ValueChanged(object sender, System.EventArgs e) {
			textBox1.Text = mSchaalNamen[scrollBar.Value].ToString();
			if (this.AndereSchaalGekozen != null && ! mBenDoof) {
				AndereSchaalGekozen(scrollBar.Value);
			}
		}
	}
}
