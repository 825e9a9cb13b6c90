namespace DhAfbeeldstijlUI
{
	partial class DhArceerstijlControl
	{
		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lHoek = new System.Windows.Forms.Label();
            this.lAssenstAbsoluut = new System.Windows.Forms.Label();
            this.lStartX = new System.Windows.Forms.Label();
            this.lRepeteerParallel = new System.Windows.Forms.Label();
            this.lStartY = new System.Windows.Forms.Label();
            this.lRepeteerLoodrecht = new System.Windows.Forms.Label();
            this.lAfstAbsoluutArcering = new System.Windows.Forms.Label();
            this.lDikte = new System.Windows.Forms.Label();
            this.lKleur = new System.Windows.Forms.Label();
            this.lEigenschapKleur = new System.Windows.Forms.Label();
            this.lLijntype = new System.Windows.Forms.Label();
            this.lLijnpatroon = new System.Windows.Forms.Label();
            this.lAfstAbsoluutLijnpatroon = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // lHoek
            // 
            this.lHoek.BackColor = System.Drawing.Color.NavajoWhite;
            this.lHoek.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lHoek.Location = new System.Drawing.Point(0, 0);
            this.lHoek.Name = "lHoek";
            this.lHoek.Size = new System.Drawing.Size(53, 50);
            this.lHoek.TabIndex = 0;
            this.lHoek.Text = "Hoek (°)";
            this.lHoek.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lAssenstAbsoluut
            // 
            this.lAssenstAbsoluut.BackColor = System.Drawing.Color.NavajoWhite;
            this.lAssenstAbsoluut.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lAssenstAbsoluut.Location = new System.Drawing.Point(54, 0);
            this.lAssenstAbsoluut.Name = "lAssenstAbsoluut";
            this.lAssenstAbsoluut.Size = new System.Drawing.Size(60, 50);
            this.lAssenstAbsoluut.TabIndex = 0;
            this.lAssenstAbsoluut.Text = "Assenst. Absoluut";
            this.lAssenstAbsoluut.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lStartX
            // 
            this.lStartX.BackColor = System.Drawing.Color.NavajoWhite;
            this.lStartX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lStartX.Location = new System.Drawing.Point(115, 0);
            this.lStartX.Name = "lStartX";
            this.lStartX.Size = new System.Drawing.Size(56, 50);
            this.lStartX.TabIndex = 0;
            this.lStartX.Text = "Start X";
            this.lStartX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lRepeteerParallel
            // 
            this.lRepeteerParallel.BackColor = System.Drawing.Color.NavajoWhite;
            this.lRepeteerParallel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lRepeteerParallel.Location = new System.Drawing.Point(229, 0);
            this.lRepeteerParallel.Name = "lRepeteerParallel";
            this.lRepeteerParallel.Size = new System.Drawing.Size(60, 50);
            this.lRepeteerParallel.TabIndex = 0;
            this.lRepeteerParallel.Text = "Repeteer parallel";
            this.lRepeteerParallel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lStartY
            // 
            this.lStartY.BackColor = System.Drawing.Color.NavajoWhite;
            this.lStartY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lStartY.Location = new System.Drawing.Point(172, 0);
            this.lStartY.Name = "lStartY";
            this.lStartY.Size = new System.Drawing.Size(56, 50);
            this.lStartY.TabIndex = 0;
            this.lStartY.Text = "Start Y";
            this.lStartY.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lRepeteerLoodrecht
            // 
            this.lRepeteerLoodrecht.BackColor = System.Drawing.Color.NavajoWhite;
            this.lRepeteerLoodrecht.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lRepeteerLoodrecht.Location = new System.Drawing.Point(290, 0);
            this.lRepeteerLoodrecht.Name = "lRepeteerLoodrecht";
            this.lRepeteerLoodrecht.Size = new System.Drawing.Size(60, 50);
            this.lRepeteerLoodrecht.TabIndex = 0;
            this.lRepeteerLoodrecht.Text = "Repeteer loodrecht";
            this.lRepeteerLoodrecht.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lAfstAbsoluutArcering
            // 
            this.lAfstAbsoluutArcering.BackColor = System.Drawing.Color.NavajoWhite;
            this.lAfstAbsoluutArcering.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lAfstAbsoluutArcering.Location = new System.Drawing.Point(351, 0);
            this.lAfstAbsoluutArcering.Name = "lAfstAbsoluutArcering";
            this.lAfstAbsoluutArcering.Size = new System.Drawing.Size(60, 50);
            this.lAfstAbsoluutArcering.TabIndex = 0;
            this.lAfstAbsoluutArcering.Text = "Arcering Afstand Absoluut";
            this.lAfstAbsoluutArcering.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lDikte
            // 
            this.lDikte.BackColor = System.Drawing.Color.NavajoWhite;
            this.lDikte.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lDikte.Location = new System.Drawing.Point(412, 0);
            this.lDikte.Name = "lDikte";
            this.lDikte.Size = new System.Drawing.Size(80, 50);
            this.lDikte.TabIndex = 0;
            this.lDikte.Text = "Dikte";
            this.lDikte.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lKleur
            // 
            this.lKleur.BackColor = System.Drawing.Color.NavajoWhite;
            this.lKleur.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lKleur.Location = new System.Drawing.Point(493, 0);
            this.lKleur.Name = "lKleur";
            this.lKleur.Size = new System.Drawing.Size(65, 50);
            this.lKleur.TabIndex = 0;
            this.lKleur.Text = "Kleur";
            this.lKleur.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lEigenschapKleur
            // 
            this.lEigenschapKleur.BackColor = System.Drawing.Color.NavajoWhite;
            this.lEigenschapKleur.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lEigenschapKleur.Location = new System.Drawing.Point(559, 0);
            this.lEigenschapKleur.Name = "lEigenschapKleur";
            this.lEigenschapKleur.Size = new System.Drawing.Size(70, 50);
            this.lEigenschapKleur.TabIndex = 0;
            this.lEigenschapKleur.Text = "Kleur Eigenschap";
            this.lEigenschapKleur.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lLijntype
            // 
            this.lLijntype.BackColor = System.Drawing.Color.NavajoWhite;
            this.lLijntype.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lLijntype.Location = new System.Drawing.Point(630, 0);
            this.lLijntype.Name = "lLijntype";
            this.lLijntype.Size = new System.Drawing.Size(85, 50);
            this.lLijntype.TabIndex = 0;
            this.lLijntype.Text = "Lijntype";
            this.lLijntype.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lLijnpatroon
            // 
            this.lLijnpatroon.BackColor = System.Drawing.Color.NavajoWhite;
            this.lLijnpatroon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lLijnpatroon.Location = new System.Drawing.Point(716, 0);
            this.lLijnpatroon.Name = "lLijnpatroon";
            this.lLijnpatroon.Size = new System.Drawing.Size(112, 50);
            this.lLijnpatroon.TabIndex = 0;
            this.lLijnpatroon.Text = "Lijnpatroon";
            this.lLijnpatroon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lAfstAbsoluutLijnpatroon
            // 
            this.lAfstAbsoluutLijnpatroon.BackColor = System.Drawing.Color.NavajoWhite;
            this.lAfstAbsoluutLijnpatroon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lAfstAbsoluutLijnpatroon.Location = new System.Drawing.Point(829, 0);
            this.lAfstAbsoluutLijnpatroon.Name = "lAfstAbsoluutLijnpatroon";
            this.lAfstAbsoluutLijnpatroon.Size = new System.Drawing.Size(70, 50);
            this.lAfstAbsoluutLijnpatroon.TabIndex = 0;
            this.lAfstAbsoluutLijnpatroon.Text = "Lijnpatroon Afstand Absoluut";
            this.lAfstAbsoluutLijnpatroon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DhArceerstijlControl
            // 
            this.Controls.Add(this.lAfstAbsoluutLijnpatroon);
            this.Controls.Add(this.lLijnpatroon);
            this.Controls.Add(this.lLijntype);
            this.Controls.Add(this.lEigenschapKleur);
            this.Controls.Add(this.lKleur);
            this.Controls.Add(this.lDikte);
            this.Controls.Add(this.lAfstAbsoluutArcering);
            this.Controls.Add(this.lRepeteerLoodrecht);
            this.Controls.Add(this.lRepeteerParallel);
            this.Controls.Add(this.lStartY);
            this.Controls.Add(this.lStartX);
            this.Controls.Add(this.lAssenstAbsoluut);
            this.Controls.Add(this.lHoek);
            this.Name = "DhArceerstijlControl";
            this.Size = new System.Drawing.Size(1155, 754);
            this.Controls.SetChildIndex(this.lHoek, 0);
            this.Controls.SetChildIndex(this.lAssenstAbsoluut, 0);
            this.Controls.SetChildIndex(this.lStartX, 0);
            this.Controls.SetChildIndex(this.lStartY, 0);
            this.Controls.SetChildIndex(this.lRepeteerParallel, 0);
            this.Controls.SetChildIndex(this.lRepeteerLoodrecht, 0);
            this.Controls.SetChildIndex(this.lAfstAbsoluutArcering, 0);
            this.Controls.SetChildIndex(this.lDikte, 0);
            this.Controls.SetChildIndex(this.lKleur, 0);
            this.Controls.SetChildIndex(this.lEigenschapKleur, 0);
            this.Controls.SetChildIndex(this.lLijntype, 0);
            this.Controls.SetChildIndex(this.lLijnpatroon, 0);
            this.Controls.SetChildIndex(this.lAfstAbsoluutLijnpatroon, 0);
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label lHoek;
		private System.Windows.Forms.Label lAssenstAbsoluut;
		private System.Windows.Forms.Label lStartX;
        private System.Windows.Forms.Label lStartY;
        private System.Windows.Forms.Label lRepeteerParallel;
		private System.Windows.Forms.Label lRepeteerLoodrecht;
		private System.Windows.Forms.Label lAfstAbsoluutArcering;
        private System.Windows.Forms.Label lDikte;
        private System.Windows.Forms.Label lKleur;
        private System.Windows.Forms.Label lEigenschapKleur;
        private System.Windows.Forms.Label lLijntype;
        private System.Windows.Forms.Label lLijnpatroon;
        private System.Windows.Forms.Label lAfstAbsoluutLijnpatroon;

    }
}
