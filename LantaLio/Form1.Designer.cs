namespace LantaLio
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.listBoxOpbouw = new System.Windows.Forms.ListBox();
            this.listBoxSoort = new System.Windows.Forms.ListBox();
            this.listBoxMerk = new System.Windows.Forms.ListBox();
            this.listBoxPatroon = new System.Windows.Forms.ListBox();
            this.listBoxKenmerken = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.instantieNaam = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBoxOpbouw
            // 
            this.listBoxOpbouw.FormattingEnabled = true;
            this.listBoxOpbouw.Location = new System.Drawing.Point(413, 78);
            this.listBoxOpbouw.Name = "listBoxOpbouw";
            this.listBoxOpbouw.Size = new System.Drawing.Size(150, 277);
            this.listBoxOpbouw.Sorted = true;
            this.listBoxOpbouw.TabIndex = 0;
            this.listBoxOpbouw.SelectedIndexChanged += new System.EventHandler(this.listBoxOpbouw_SelectedIndexChanged);
            // 
            // listBoxSoort
            // 
            this.listBoxSoort.FormattingEnabled = true;
            this.listBoxSoort.Location = new System.Drawing.Point(36, 78);
            this.listBoxSoort.Name = "listBoxSoort";
            this.listBoxSoort.Size = new System.Drawing.Size(150, 277);
            this.listBoxSoort.Sorted = true;
            this.listBoxSoort.TabIndex = 0;
            this.listBoxSoort.SelectedIndexChanged += new System.EventHandler(this.listBoxSoort_SelectedIndexChanged);
            // 
            // listBoxMerk
            // 
            this.listBoxMerk.FormattingEnabled = true;
            this.listBoxMerk.Location = new System.Drawing.Point(601, 78);
            this.listBoxMerk.Name = "listBoxMerk";
            this.listBoxMerk.Size = new System.Drawing.Size(150, 277);
            this.listBoxMerk.Sorted = true;
            this.listBoxMerk.TabIndex = 0;
            this.listBoxMerk.SelectedIndexChanged += new System.EventHandler(this.listBoxMerk_SelectedIndexChanged);
            // 
            // listBoxPatroon
            // 
            this.listBoxPatroon.FormattingEnabled = true;
            this.listBoxPatroon.Location = new System.Drawing.Point(224, 78);
            this.listBoxPatroon.Name = "listBoxPatroon";
            this.listBoxPatroon.Size = new System.Drawing.Size(150, 277);
            this.listBoxPatroon.Sorted = true;
            this.listBoxPatroon.TabIndex = 0;
            this.listBoxPatroon.SelectedIndexChanged += new System.EventHandler(this.listBoxPatroon_SelectedIndexChanged);
            // 
            // listBoxKenmerken
            // 
            this.listBoxKenmerken.FormattingEnabled = true;
            this.listBoxKenmerken.Location = new System.Drawing.Point(775, 78);
            this.listBoxKenmerken.Name = "listBoxKenmerken";
            this.listBoxKenmerken.Size = new System.Drawing.Size(150, 277);
            this.listBoxKenmerken.Sorted = true;
            this.listBoxKenmerken.TabIndex = 0;
            this.listBoxKenmerken.SelectedIndexChanged += new System.EventHandler(this.listBoxKenmerken_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(417, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Opbouw";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(221, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Patroon";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(33, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(32, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Soort";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(598, 54);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Merk / Serie";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(772, 54);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(49, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Kenmerk";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(33, 384);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(50, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Instantie:";
            // 
            // instantieNaam
            // 
            this.instantieNaam.AutoSize = true;
            this.instantieNaam.Location = new System.Drawing.Point(89, 384);
            this.instantieNaam.Name = "instantieNaam";
            this.instantieNaam.Size = new System.Drawing.Size(31, 13);
            this.instantieNaam.TabIndex = 3;
            this.instantieNaam.Text = "geen";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(953, 619);
            this.Controls.Add(this.instantieNaam);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBoxPatroon);
            this.Controls.Add(this.listBoxKenmerken);
            this.Controls.Add(this.listBoxMerk);
            this.Controls.Add(this.listBoxSoort);
            this.Controls.Add(this.listBoxOpbouw);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox listBoxOpbouw;
        private System.Windows.Forms.ListBox listBoxSoort;
        private System.Windows.Forms.ListBox listBoxMerk;
        private System.Windows.Forms.ListBox listBoxPatroon;
        private System.Windows.Forms.ListBox listBoxKenmerken;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label instantieNaam;
    }
}
