/*
 * Edits a list of lamps in a dialog with one tab per lamp, where a single panel of inputs,
 * pnLampN, is moved onto whichever tab is selected. The constructor copies up to Lamp.MaxAantal
 * lamps, and OnLoad builds the tabs and fills the panel from lamp 0. On each tab change,
 * Deselecting checks the panel and stores it into the lamp being left, then Selecting moves the
 * panel and fills it from the next lamp. OK stores only the selected lamp. Adding, removing and
 * input events all end in VerversStaat, which sets the buttons and panel visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DhGeometrie;
using BelvoRia;

using BelnoNor;
namespace FenleRexToolForms
{
internal class LampenForm : Form
{
   #region Basis

   /// <summary>
   /// Kept parallel to tabLampen's pages, so lamp i is shown on tab i. The one exception is an
   /// empty list, where a single untitled page still remains.
   /// </summary>
   private List<Lamp> mLampen;               // Zie Lampen.
   /// <summary>
   /// Becomes true on add and remove, and whenever a stored value differs from the lamp's old one.
   /// Nothing in the form sets it back to false.
   /// </summary>
   private bool       mIsAangepast = false;  // Zie IsAangepast.
   /// <summary>
   /// Read only through Volgnummer, which increments first, so the first title is "Lamp 1".
   /// </summary>
   private int        mVolgnummer = 0;       // Een volgnummer bij het toevoegen van lampen.

   /// <summary> De lampen. Er kunnen maximaal Lamp.MaxAantal
   /// lampen worden ingesteld. </summary>
   /// <value> De lampen.  </value>
   public List<Lamp> Lampen
   {
      get
      {
          return mLampen;
      }
   }

   /// <summary> Ongelijk aan false als de instelling van de lampen is gewijzigd onder invloed van deze form.
   /// Is false als de instelling niet is gewijzigd of is gewijzigd door aanroep van andere functies dan
   /// deze dialoog.  </summary>
   /// <value> De aangepast eigenschap waarde.  </value>
   public bool IsAangepast
   {
      get
      {
          return mIsAangepast;
      }
   }

   /// <summary> Volgnummer met 1 ophogen.  </summary>
   /// <value> Het volgnummer.  </value>
   private int Volgnummer
   {
      // Each read raises the number, so lamp titles are never reused: removing "Lamp 2" and adding
      // again gives "Lamp 4".
      get
      {
          return ++mVolgnummer;
      }
   }

   /// <summary> Constructor. Er worden maximaal Lamp.MaxAantal lampen uit
   /// <paramref name="Lampen"/> overgenomen in een nieuwe lijst.
   /// Werpt een ArgumentNullException als <paramref name="Lampen"/> null is.
   /// </summary>
   /// <param name="Lampen"> Invoer: de lampen.  </param>
   public LampenForm(List<Lamp> Lampen)
   {
      InitializeComponent();

      if (Lampen == null)
      {
         throw new ArgumentNullException("Geen lampen aangeleverd.");
      }
      // The list is new, so adding or removing lamps leaves the caller's list alone. Lamps beyond
      // Lamp.MaxAantal are dropped.
      int minAantal = Math.Min(Lampen.Count, Lamp.MaxAantal);
      mLampen = new List<Lamp>(Lampen.GetRange(0, minAantal));
   }

   #endregion // Basis.

   #region Standaard-code bij het werken met MS Windows Form-exemplaren, aangevuld met commentaar.

   /// <summary> Clean up any resources being used.
   /// 
   ///  </summary>
   /// <param name="disposing"> True if managed resources should be disposed; otherwise, false.  </param>
   protected override void Dispose(bool disposing)
   {
      if (disposing && components != null)
      {
         components.Dispose();
      }
      base.Dispose(disposing);
   }

   #region Windows Form Designer generated code

   /// <summary> Required method for Designer support - do not modify
   /// the contents of this method with the code editor.
   /// 
   ///  </summary>
   private void InitializeComponent()
   {
          this.pnLampN = new System.Windows.Forms.Panel();
          this.btnLichtKleur = new TorleVel.Controls.KleurButton();
          this.nudAfzwakHoek = new System.Windows.Forms.NumericUpDown();
          this.nudRadiusHoek = new System.Windows.Forms.NumericUpDown();
          this.chbAan = new System.Windows.Forms.CheckBox();
          this.trbSchittering = new System.Windows.Forms.TrackBar();
          this.trbLichtbronSterkte = new System.Windows.Forms.TrackBar();
          this.btnOK = new System.Windows.Forms.Button();
          this.btnAnnuleren = new System.Windows.Forms.Button();
          this.btnToevoegen = new System.Windows.Forms.Button();
          this.btnVerwijderen = new System.Windows.Forms.Button();
          this.tabLampen = new System.Windows.Forms.TabControl();
          this.pnDebug = new System.Windows.Forms.Panel();
          this.rbxAttAfstand = new BelnoNor.RealBox();
          this.rbxPositieX = new BelnoNor.RealBox();
          this.rbxRichtingX = new BelnoNor.RealBox();
          this.rbxPositieY = new BelnoNor.RealBox();
          this.rbxRichtingY = new BelnoNor.RealBox();
          this.rbxPositieZ = new BelnoNor.RealBox();
          this.rbxRichtingZ = new BelnoNor.RealBox();
          System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label14 = new System.Windows.Forms.Label();
          System.Windows.Forms.TabPage tpLampN = new System.Windows.Forms.TabPage();
          System.Windows.Forms.Label label16 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label20 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label15 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label18 = new System.Windows.Forms.Label();
          System.Windows.Forms.Label label17 = new System.Windows.Forms.Label();
          tpLampN.SuspendLayout();
          this.pnLampN.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.nudAfzwakHoek)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.nudRadiusHoek)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.trbSchittering)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.trbLichtbronSterkte)).BeginInit();
          this.tabLampen.SuspendLayout();
          this.pnDebug.SuspendLayout();
          this.SuspendLayout();
          // 
          // label13
          // 
          label13.AutoSize = true;
          label13.Location = new System.Drawing.Point(0, 216);
          label13.Name = "label13";
          label13.Size = new System.Drawing.Size(67, 13);
          label13.TabIndex = 0;
          label13.Text = "Radiushoek:";
          // 
          // label10
          // 
          label10.AutoSize = true;
          label10.Location = new System.Drawing.Point(0, 185);
          label10.Name = "label10";
          label10.Size = new System.Drawing.Size(79, 13);
          label10.TabIndex = 0;
          label10.Text = "Richting (x,y,z):";
          // 
          // label7
          // 
          label7.AutoSize = true;
          label7.Location = new System.Drawing.Point(0, 153);
          label7.Name = "label7";
          label7.Size = new System.Drawing.Size(71, 13);
          label7.TabIndex = 0;
          label7.Text = "Positie (x,y,z):";
          // 
          // label1
          // 
          label1.Location = new System.Drawing.Point(0, 44);
          label1.Name = "label1";
          label1.Size = new System.Drawing.Size(75, 13);
          label1.TabIndex = 0;
          label1.Text = "Lichtbron:";
          // 
          // label8
          // 
          label8.AutoSize = true;
          label8.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          label8.Location = new System.Drawing.Point(163, 153);
          label8.Name = "label8";
          label8.Size = new System.Drawing.Size(10, 13);
          label8.TabIndex = 0;
          label8.Text = ",";
          // 
          // label11
          // 
          label11.AutoSize = true;
          label11.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          label11.Location = new System.Drawing.Point(163, 185);
          label11.Name = "label11";
          label11.Size = new System.Drawing.Size(10, 13);
          label11.TabIndex = 0;
          label11.Text = ",";
          // 
          // label3
          // 
          label3.Location = new System.Drawing.Point(284, 26);
          label3.Name = "label3";
          label3.Size = new System.Drawing.Size(51, 13);
          label3.TabIndex = 0;
          label3.Text = "Sterk";
          // 
          // label9
          // 
          label9.AutoSize = true;
          label9.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          label9.Location = new System.Drawing.Point(241, 153);
          label9.Name = "label9";
          label9.Size = new System.Drawing.Size(10, 13);
          label9.TabIndex = 0;
          label9.Text = ",";
          // 
          // label6
          // 
          label6.Location = new System.Drawing.Point(287, 85);
          label6.Name = "label6";
          label6.Size = new System.Drawing.Size(51, 13);
          label6.TabIndex = 0;
          label6.Text = "Veel";
          // 
          // label12
          // 
          label12.AutoSize = true;
          label12.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          label12.Location = new System.Drawing.Point(241, 185);
          label12.Name = "label12";
          label12.Size = new System.Drawing.Size(10, 13);
          label12.TabIndex = 0;
          label12.Text = ",";
          // 
          // label4
          // 
          label4.Location = new System.Drawing.Point(0, 103);
          label4.Name = "label4";
          label4.Size = new System.Drawing.Size(75, 13);
          label4.TabIndex = 0;
          label4.Text = "Schittering:";
          // 
          // label5
          // 
          label5.Location = new System.Drawing.Point(91, 85);
          label5.Name = "label5";
          label5.Size = new System.Drawing.Size(80, 13);
          label5.TabIndex = 0;
          label5.Text = "Weinig";
          // 
          // label2
          // 
          label2.Location = new System.Drawing.Point(91, 26);
          label2.Name = "label2";
          label2.Size = new System.Drawing.Size(80, 13);
          label2.TabIndex = 0;
          label2.Text = "Zwak";
          // 
          // label14
          // 
          label14.AutoSize = true;
          label14.Location = new System.Drawing.Point(163, 216);
          label14.Name = "label14";
          label14.Size = new System.Drawing.Size(40, 13);
          label14.TabIndex = 0;
          label14.Text = "graden";
          // 
          // tpLampN
          // 
          tpLampN.BackColor = System.Drawing.SystemColors.Control;
          tpLampN.Controls.Add(this.pnLampN);
          tpLampN.Location = new System.Drawing.Point(4, 22);
          tpLampN.Name = "tpLampN";
          tpLampN.Padding = new System.Windows.Forms.Padding(3);
          tpLampN.Size = new System.Drawing.Size(328, 312);
          tpLampN.TabIndex = 1;
          // 
          // pnLampN
          // 
          this.pnLampN.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
          this.pnLampN.Controls.Add(this.btnLichtKleur);
          this.pnLampN.Controls.Add(this.nudAfzwakHoek);
          this.pnLampN.Controls.Add(this.nudRadiusHoek);
          this.pnLampN.Controls.Add(this.chbAan);
          this.pnLampN.Controls.Add(label16);
          this.pnLampN.Controls.Add(this.rbxPositieX);
          this.pnLampN.Controls.Add(label14);
          this.pnLampN.Controls.Add(label2);
          this.pnLampN.Controls.Add(this.rbxRichtingX);
          this.pnLampN.Controls.Add(label5);
          this.pnLampN.Controls.Add(this.rbxPositieY);
          this.pnLampN.Controls.Add(this.rbxRichtingY);
          this.pnLampN.Controls.Add(label4);
          this.pnLampN.Controls.Add(label12);
          this.pnLampN.Controls.Add(label6);
          this.pnLampN.Controls.Add(label9);
          this.pnLampN.Controls.Add(this.rbxPositieZ);
          this.pnLampN.Controls.Add(label3);
          this.pnLampN.Controls.Add(this.rbxRichtingZ);
          this.pnLampN.Controls.Add(this.trbSchittering);
          this.pnLampN.Controls.Add(label11);
          this.pnLampN.Controls.Add(this.trbLichtbronSterkte);
          this.pnLampN.Controls.Add(label8);
          this.pnLampN.Controls.Add(label1);
          this.pnLampN.Controls.Add(label7);
          this.pnLampN.Controls.Add(label20);
          this.pnLampN.Controls.Add(label15);
          this.pnLampN.Controls.Add(label10);
          this.pnLampN.Controls.Add(label13);
          this.pnLampN.Location = new System.Drawing.Point(3, 3);
          this.pnLampN.Name = "pnLampN";
          this.pnLampN.Size = new System.Drawing.Size(323, 307);
          this.pnLampN.TabIndex = 0;
          // 
          // btnLichtKleur
          // 
          this.btnLichtKleur.Location = new System.Drawing.Point(99, 274);
          this.btnLichtKleur.Name = "btnLichtKleur";
          this.btnLichtKleur.RGBA = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.White);
          this.btnLichtKleur.Size = new System.Drawing.Size(60, 23);
          this.btnLichtKleur.TabIndex = 11;
          this.btnLichtKleur.UseVisualStyleBackColor = true;
          this.btnLichtKleur.Click += new System.EventHandler(this.btnLichtKleur_Click);
          // 
          // nudAfzwakHoek
          // 
          this.nudAfzwakHoek.Location = new System.Drawing.Point(99, 244);
          this.nudAfzwakHoek.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
          this.nudAfzwakHoek.Name = "nudAfzwakHoek";
          this.nudAfzwakHoek.Size = new System.Drawing.Size(60, 20);
          this.nudAfzwakHoek.TabIndex = 10;
          this.nudAfzwakHoek.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          // 
          // nudRadiusHoek
          // 
          this.nudRadiusHoek.Location = new System.Drawing.Point(99, 213);
          this.nudRadiusHoek.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
          this.nudRadiusHoek.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
          this.nudRadiusHoek.Name = "nudRadiusHoek";
          this.nudRadiusHoek.Size = new System.Drawing.Size(60, 20);
          this.nudRadiusHoek.TabIndex = 9;
          this.nudRadiusHoek.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.nudRadiusHoek.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
          // 
          // chbAan
          // 
          this.chbAan.AutoSize = true;
          this.chbAan.Location = new System.Drawing.Point(3, 5);
          this.chbAan.Name = "chbAan";
          this.chbAan.Size = new System.Drawing.Size(73, 17);
          this.chbAan.TabIndex = 0;
          this.chbAan.Text = "Lamp aan";
          this.chbAan.UseVisualStyleBackColor = true;
          // 
          // label16
          // 
          label16.AutoSize = true;
          label16.Location = new System.Drawing.Point(163, 247);
          label16.Name = "label16";
          label16.Size = new System.Drawing.Size(40, 13);
          label16.TabIndex = 0;
          label16.Text = "graden";
          // 
          // trbSchittering
          // 
          this.trbSchittering.LargeChange = 10;
          this.trbSchittering.Location = new System.Drawing.Point(81, 99);
          this.trbSchittering.Maximum = 100;
          this.trbSchittering.Name = "trbSchittering";
          this.trbSchittering.Size = new System.Drawing.Size(242, 45);
          this.trbSchittering.TabIndex = 2;
          this.trbSchittering.TickFrequency = 10;
          // 
          // trbLichtbronSterkte
          // 
          this.trbLichtbronSterkte.LargeChange = 10;
          this.trbLichtbronSterkte.Location = new System.Drawing.Point(81, 40);
          this.trbLichtbronSterkte.Maximum = 100;
          this.trbLichtbronSterkte.Name = "trbLichtbronSterkte";
          this.trbLichtbronSterkte.Size = new System.Drawing.Size(242, 45);
          this.trbLichtbronSterkte.TabIndex = 1;
          this.trbLichtbronSterkte.TickFrequency = 10;
          // 
          // btnOK
          // 
          this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
          this.btnOK.Location = new System.Drawing.Point(267, 360);
          this.btnOK.Name = "btnOK";
          this.btnOK.Size = new System.Drawing.Size(75, 24);
          this.btnOK.TabIndex = 0;
          this.btnOK.Text = "OK";
          this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
          // 
          // btnAnnuleren
          // 
          this.btnAnnuleren.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnAnnuleren.DialogResult = System.Windows.Forms.DialogResult.Cancel;
          this.btnAnnuleren.Location = new System.Drawing.Point(267, 392);
          this.btnAnnuleren.Name = "btnAnnuleren";
          this.btnAnnuleren.Size = new System.Drawing.Size(75, 24);
          this.btnAnnuleren.TabIndex = 1;
          this.btnAnnuleren.Text = "Annuleren";
          // 
          // btnToevoegen
          // 
          this.btnToevoegen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.btnToevoegen.Location = new System.Drawing.Point(10, 360);
          this.btnToevoegen.Name = "btnToevoegen";
          this.btnToevoegen.Size = new System.Drawing.Size(75, 24);
          this.btnToevoegen.TabIndex = 4;
          this.btnToevoegen.Text = "&Toevoegen";
          this.btnToevoegen.Click += new System.EventHandler(this.btnToevoegen_Click);
          // 
          // btnVerwijderen
          // 
          this.btnVerwijderen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.btnVerwijderen.Location = new System.Drawing.Point(10, 392);
          this.btnVerwijderen.Name = "btnVerwijderen";
          this.btnVerwijderen.Size = new System.Drawing.Size(75, 24);
          this.btnVerwijderen.TabIndex = 5;
          this.btnVerwijderen.Text = "&Verwijderen";
          this.btnVerwijderen.Click += new System.EventHandler(this.btnVerwijderen_Click);
          // 
          // tabLampen
          // 
          this.tabLampen.Controls.Add(tpLampN);
          this.tabLampen.Location = new System.Drawing.Point(9, 10);
          this.tabLampen.Name = "tabLampen";
          this.tabLampen.SelectedIndex = 0;
          this.tabLampen.Size = new System.Drawing.Size(336, 338);
          this.tabLampen.TabIndex = 2;
          this.tabLampen.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabLampen_Selecting);
          this.tabLampen.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabLampen_Deselecting);
          // 
          // pnDebug
          // 
          this.pnDebug.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.pnDebug.Controls.Add(label17);
          this.pnDebug.Controls.Add(this.rbxAttAfstand);
          this.pnDebug.Controls.Add(label18);
          this.pnDebug.Location = new System.Drawing.Point(91, 360);
          this.pnDebug.Name = "pnDebug";
          this.pnDebug.Size = new System.Drawing.Size(122, 48);
          this.pnDebug.TabIndex = 3;
          // 
          // rbxAttAfstand
          // 
          this.rbxAttAfstand.AantalDecimalen = 2;
          this.rbxAttAfstand.Location = new System.Drawing.Point(19, 20);
          this.rbxAttAfstand.Name = "rbxAttAfstand";
          this.rbxAttAfstand.Size = new System.Drawing.Size(60, 20);
          this.rbxAttAfstand.TabIndex = 1;
          this.rbxAttAfstand.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.rbxAttAfstand.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(this.rbxInvoer_WaardeVeranderd);
          this.rbxAttAfstand.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbxInvoer_GeldigheidVeranderd);
          // 
          // rbxPositieX
          // 
          this.rbxPositieX.AantalDecimalen = 2;
          this.rbxPositieX.Location = new System.Drawing.Point(99, 150);
          this.rbxPositieX.Name = "rbxPositieX";
          this.rbxPositieX.Size = new System.Drawing.Size(60, 20);
          this.rbxPositieX.TabIndex = 3;
          this.rbxPositieX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.rbxPositieX.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbxInvoer_GeldigheidVeranderd);
          // 
          // rbxRichtingX
          // 
          this.rbxRichtingX.AantalDecimalen = 3;
          this.rbxRichtingX.Location = new System.Drawing.Point(99, 182);
          this.rbxRichtingX.Name = "rbxRichtingX";
          this.rbxRichtingX.Size = new System.Drawing.Size(60, 20);
          this.rbxRichtingX.TabIndex = 6;
          this.rbxRichtingX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.rbxRichtingX.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(this.rbxInvoer_WaardeVeranderd);
          this.rbxRichtingX.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbxInvoer_GeldigheidVeranderd);
          // 
          // rbxPositieY
          // 
          this.rbxPositieY.AantalDecimalen = 2;
          this.rbxPositieY.Location = new System.Drawing.Point(176, 150);
          this.rbxPositieY.Name = "rbxPositieY";
          this.rbxPositieY.Size = new System.Drawing.Size(60, 20);
          this.rbxPositieY.TabIndex = 4;
          this.rbxPositieY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.rbxPositieY.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbxInvoer_GeldigheidVeranderd);
          // 
          // rbxRichtingY
          // 
          this.rbxRichtingY.AantalDecimalen = 3;
          this.rbxRichtingY.Location = new System.Drawing.Point(176, 182);
          this.rbxRichtingY.Name = "rbxRichtingY";
          this.rbxRichtingY.Size = new System.Drawing.Size(60, 20);
          this.rbxRichtingY.TabIndex = 7;
          this.rbxRichtingY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.rbxRichtingY.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(this.rbxInvoer_WaardeVeranderd);
          this.rbxRichtingY.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbxInvoer_GeldigheidVeranderd);
          // 
          // rbxPositieZ
          // 
          this.rbxPositieZ.AantalDecimalen = 2;
          this.rbxPositieZ.Location = new System.Drawing.Point(254, 150);
          this.rbxPositieZ.Name = "rbxPositieZ";
          this.rbxPositieZ.Size = new System.Drawing.Size(60, 20);
          this.rbxPositieZ.TabIndex = 5;
          this.rbxPositieZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.rbxPositieZ.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbxInvoer_GeldigheidVeranderd);
          // 
          // rbxRichtingZ
          // 
          this.rbxRichtingZ.AantalDecimalen = 3;
          this.rbxRichtingZ.Location = new System.Drawing.Point(254, 183);
          this.rbxRichtingZ.Name = "rbxRichtingZ";
          this.rbxRichtingZ.Size = new System.Drawing.Size(60, 20);
          this.rbxRichtingZ.TabIndex = 8;
          this.rbxRichtingZ.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
          this.rbxRichtingZ.WaardeVeranderd += new BelnoNor.RealBox.WaardeVeranderdEventHandler(this.rbxInvoer_WaardeVeranderd);
          this.rbxRichtingZ.GeldigheidVeranderd += new BelnoNor.RealBox.GeldigheidVeranderdEventHandler(this.rbxInvoer_GeldigheidVeranderd);
          // 
          // label20
          // 
          label20.AutoSize = true;
          label20.Location = new System.Drawing.Point(0, 278);
          label20.Name = "label20";
          label20.Size = new System.Drawing.Size(56, 13);
          label20.TabIndex = 0;
          label20.Text = "Lichtkleur:";
          // 
          // label15
          // 
          label15.AutoSize = true;
          label15.Location = new System.Drawing.Point(0, 247);
          label15.Name = "label15";
          label15.Size = new System.Drawing.Size(69, 13);
          label15.TabIndex = 0;
          label15.Text = "Afzwakhoek:";
          // 
          // label18
          // 
          label18.AutoSize = true;
          label18.Location = new System.Drawing.Point(85, 23);
          label18.Name = "label18";
          label18.Size = new System.Drawing.Size(23, 13);
          label18.TabIndex = 0;
          label18.Text = "mm";
          // 
          // label17
          // 
          label17.AutoSize = true;
          label17.Location = new System.Drawing.Point(0, 4);
          label17.Name = "label17";
          label17.Size = new System.Drawing.Size(115, 13);
          label17.TabIndex = 0;
          label17.Text = "Lichtattenuatieafstand:";
          // 
          // LampenForm
          // 
          this.AcceptButton = this.btnOK;
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
          this.CancelButton = this.btnAnnuleren;
          this.ClientSize = new System.Drawing.Size(351, 426);
          this.Controls.Add(this.pnDebug);
          this.Controls.Add(this.btnVerwijderen);
          this.Controls.Add(this.btnToevoegen);
          this.Controls.Add(this.tabLampen);
          this.Controls.Add(this.btnOK);
          this.Controls.Add(this.btnAnnuleren);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "LampenForm";
          this.ShowInTaskbar = false;
          this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
          this.Text = " Lampen";
          tpLampN.ResumeLayout(false);
          this.pnLampN.ResumeLayout(false);
          this.pnLampN.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.nudAfzwakHoek)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.nudRadiusHoek)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.trbSchittering)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.trbLichtbronSterkte)).EndInit();
          this.tabLampen.ResumeLayout(false);
          this.pnDebug.ResumeLayout(false);
          this.pnDebug.PerformLayout();
          this.ResumeLayout(false);

   }

   private System.Windows.Forms.Button btnOK;
   private System.Windows.Forms.Button btnAnnuleren;
   private System.Windows.Forms.Button btnToevoegen;
   private System.Windows.Forms.Button btnVerwijderen;
   private System.Windows.Forms.Panel pnLampN;
   private System.Windows.Forms.CheckBox chbAan;
   private BelnoNor.RealBox rbxPositieX;
   private BelnoNor.RealBox rbxRichtingX;
   private BelnoNor.RealBox rbxPositieY;
   private BelnoNor.RealBox rbxRichtingY;
   private BelnoNor.RealBox rbxPositieZ;
   private BelnoNor.RealBox rbxRichtingZ;
   private System.Windows.Forms.TrackBar trbSchittering;
   private System.Windows.Forms.TrackBar trbLichtbronSterkte;
   private System.Windows.Forms.TabControl tabLampen;
   private System.Windows.Forms.NumericUpDown nudRadiusHoek;
   private System.Windows.Forms.NumericUpDown nudAfzwakHoek;
   private TorleVel.Controls.KleurButton btnLichtKleur;
   private BelnoNor.RealBox rbxAttAfstand;
   private System.Windows.Forms.Panel pnDebug;
   private System.ComponentModel.IContainer components = null;

   #endregion // Windows Form Designer generated code.

   #endregion // Standaard-code bij het werken met MS Windows Form-exemplaren, aangevuld met commentaar.

   #region Methoden

   /// <summary>
   /// The guard repeats VerversStaat, which already disables the button at Lamp.MaxAantal.
   /// </summary>
   private void btnToevoegen_Click(object sender, EventArgs e)
   {
      if (mLampen.Count >= Lamp.MaxAantal)
      {
         return;
      }

      // With no lamps, the untitled designer page is still present. It is reused for a default
      // lamp instead of adding a second page.
      if (mLampen.Count == 0)
      {
         mLampen.Add(new Lamp());
         tabLampen.TabPages[0].Text = "Lamp " + Volgnummer.ToString();
         ZetWaardenLampN(mLampen[0]);
      }
      else
      {
         // The panel holds the selected lamp's edits, so they are stored first and the new lamp
         // copies them. If reading fails, nothing is added.
         Lamp origineleLampN = mLampen[tabLampen.SelectedIndex];
         if (LeesWaardenLampN(origineleLampN))
         {
            mLampen.Add(new Lamp(origineleLampN));
            tabLampen.TabPages.Add("Lamp " + Volgnummer.ToString());
            // SelectTab raises Deselecting on the current tab, which stores the already checked
            // values again. It then raises Selecting on the new tab, which moves the panel there
            // and fills it from the copied lamp.
            tabLampen.SelectTab(tabLampen.TabPages.Count - 1);
         }
      }
      mIsAangepast = true;
      VerversStaat();
   }

   /// <summary>
   /// The panel values of the removed lamp are discarded, so they are not read or checked first.
   /// </summary>
   private void btnVerwijderen_Click(object sender, EventArgs e)
   {
      if (mLampen.Count == 0)
      {
         return;
      }
      int selectTabIndex = tabLampen.SelectedIndex;
      mLampen.RemoveAt(selectTabIndex);

      // The designer's first tab page always stays. With no lamps left it keeps its page, loses
      // its title, and VerversStaat hides the panel.
      if (mLampen.Count == 0)
      {
         tabLampen.TabPages[0].Text = string.Empty;
      }
      else
      {
         // For example, removing index 2 of three tabs leaves two, and Min(2, 1) then selects
         // index 1.
         tabLampen.TabPages.RemoveAt(selectTabIndex);
         // Selects the tab that took the removed one's place, or the last tab if the last one was
         // removed.
         tabLampen.SelectTab(Math.Min(selectTabIndex, tabLampen.TabPages.Count - 1));
      }
      mIsAangepast = true;
      VerversStaat();
   }

   /// <summary>
   /// WinForms raises this before Selecting on every tab change, including the changes made by
   /// SelectTab in the add and remove handlers.
   /// </summary>
   private void tabLampen_Deselecting(object sender, TabControlCancelEventArgs e)
   {
      if (e.TabPage != null)
      {
         // e.TabPageIndex doubles as the lamp index because pages and mLampen stay parallel.
         Lamp lampN = mLampen[e.TabPageIndex];
         if (LeesWaardenLampN(lampN))
         {
            // The one shared panel moves with the selected tab: it is taken off the page being
            // left only after its values are stored, and Selecting puts it on the new page.
            e.TabPage.Controls.Clear();
         }
         else
         {
            // Invalid input keeps the user on the current tab, so the panel is never moved away
            // from unsaved values.
            e.Cancel = true;
         }
      }
   }

   /// <summary>
   /// Adding the panel to the new page also takes it off any page it is still on, because a control
   /// has only one parent.
   /// </summary>
   private void tabLampen_Selecting(object sender, TabControlCancelEventArgs e)
   {
      if (e.TabPage != null)
      {
         // Tab pages and mLampen stay parallel, so the tab index is also the lamp index.
         e.TabPage.Controls.Add(pnLampN);
         Lamp lampN = mLampen[e.TabPageIndex];
         if (lampN != null)
         {
            ZetWaardenLampN(lampN);
         }
      }
   }

   /// <summary>
   /// Runs on validity changes in any of the seven real boxes, so OK's enabled state follows the
   /// input as it is typed.
   /// </summary>
   private void rbxInvoer_GeldigheidVeranderd(object sender, RealBox.GeldigheidEventArgs e)
   {
      VerversStaat();
   }

   /// <summary>
   /// Only the direction and attenuation boxes raise this. A valid but all-zero direction still has
   /// to disable OK, so a value change alone must trigger a recheck.
   /// </summary>
   private void rbxInvoer_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e)
   {
      VerversStaat();
   }

   /// <summary>
   /// The dialog is disposed when the using block ends, whichever button closes it.
   /// </summary>
   private void btnLichtKleur_Click(object sender, EventArgs e)
   {
      using (TorleVel.RGBADialoog dlg = TorleVel.DhKleurenManager.RGBDialoog)
      {
         dlg.NullToestaan = false;
         dlg.Kleur = btnLichtKleur.RGBA;
         if (dlg.ShowDialog(this) == DialogResult.OK)
         {
            // The new colour only reaches the button here. The lamp receives it when
            // LeesWaardenLampN next runs for this tab.
            if (dlg.Kleur != null)
            {
               btnLichtKleur.RGBA = dlg.Kleur.Value;
            }
         }
      }
   }

   private void btnOK_Click(object sender, EventArgs e)
   {
      // The attenuation distance is a value on Lamp, not on a single lamp, and it can only be
      // edited while a debugger is attached.
      if (pnDebug.Visible && rbxAttAfstand.Geldigheid)
      {
         // This static value is written before the lamp is checked. An input error that keeps the
         // dialog open therefore does not undo it.
         double testAfstand = rbxAttAfstand.Waarde;
         mIsAangepast = mIsAangepast || (testAfstand != Lamp.LichtAttenuatieAfstand);
         Lamp.LichtAttenuatieAfstand = rbxAttAfstand.Waarde;
      }

      if (mLampen.Count != 0)
      {
         Lamp lamp = mLampen[tabLampen.SelectedIndex];
         if (!LeesWaardenLampN(lamp))
         {
            // Keeps the dialog open after an input error. Other lamps were already stored when
            // their tabs were left, so only the selected lamp is read here.
            this.DialogResult = DialogResult.None;
         }
      }
   }

   #endregion // Methoden.

   #region Hulpmethoden

   /// <summary>
   /// Titles are given in lamp order. For example, three lamps give Lamp 1 to Lamp 3, leaving
   /// mVolgnummer at 3, so the next added tab is Lamp 4.
   /// </summary>
   protected override void OnLoad(EventArgs e)
   {
      base.OnLoad(e);

      if (mLampen.Count > 0)
      {
         tabLampen.TabPages[0].Text = "Lamp " + Volgnummer.ToString();
         // Tab 0 comes from the designer. One page is added for each further lamp.
         for (int i = 1; i < mLampen.Count; i++)
         {
            tabLampen.TabPages.Add("Lamp " + Volgnummer.ToString());
         }
         ZetWaardenLampN(mLampen[0]);
      }
      VerversStaat();

      // The debug panel's visibility is decided after VerversStaat, which does not look at it.
      pnDebug.Visible = System.Diagnostics.Debugger.IsAttached;
      if (pnDebug.Visible)
      {
         rbxAttAfstand.Waarde = Lamp.LichtAttenuatieAfstand;
      }
   }

   /// <summary>
   /// Fills the shared panel from one lamp. LeesWaardenLampN does the reverse.
   /// </summary>
   private void ZetWaardenLampN(Lamp LampN)
   {
      chbAan.Checked = LampN.IsAan;
      // Strength and glare run from 0 to 1 and map onto a 0..100 track bar: 0.125 gives 12.5,
      // which rounds to 13. TrackBar and NumericUpDown throw on a value outside their range. The
      // cone angle must round into 1..180 and the falloff angle into 0..180.
      int i = (int) Math.Round(100 * LampN.LichtbronSterkte, MidpointRounding.AwayFromZero);
      trbLichtbronSterkte.Value = i;
      i = (int) Math.Round(100 * LampN.LichtSchittering, MidpointRounding.AwayFromZero);
      trbSchittering.Value = i;

      rbxPositieX.Waarde = LampN.Positie.x;
      rbxPositieY.Waarde = LampN.Positie.y;
      rbxPositieZ.Waarde = LampN.Positie.z;
      rbxRichtingX.Waarde = LampN.Richting.x;
      rbxRichtingY.Waarde = LampN.Richting.y;
      rbxRichtingZ.Waarde = LampN.Richting.z;

      i = (int) Math.Round(LampN.RadiusHoek, MidpointRounding.AwayFromZero);
      nudRadiusHoek.Value = i;
      i = (int) Math.Round(LampN.AfzwakHoek, MidpointRounding.AwayFromZero);
      nudAfzwakHoek.Value = i;

      btnLichtKleur.RGBA = LampN.Kleur;
   }

   /// <summary>
   /// Checks the panel first. On failure it shows the message, focuses the named field and returns
   /// false without changing the lamp.
   /// </summary>
   private bool LeesWaardenLampN(Lamp LampN)
   {
      string melding;
      Control incorrectInvoerVeld;
      if (!IsInvoerCorrect(out melding, out incorrectInvoerVeld))
      {
         MessageBox.Show(this, melding, "Invoerfout", MessageBoxButtons.OK, 
                         MessageBoxIcon.Exclamation);
         incorrectInvoerVeld.Select();
         if (incorrectInvoerVeld is TextBox)
         {
            (incorrectInvoerVeld as TextBox).SelectAll();
         }
         return false;
      }

      // mIsAangepast only goes from false to true. Each field is compared before it is
      // overwritten.
      mIsAangepast = mIsAangepast || (chbAan.Checked != LampN.IsAan);
      LampN.IsAan = chbAan.Checked;

      // The track bar works in whole hundredths. A stored 0.125 is shown as 13 and read back as
      // 0.13, which counts as a change and sets mIsAangepast.
      double d = trbLichtbronSterkte.Value / 100.0;
      mIsAangepast = mIsAangepast || (d != LampN.LichtbronSterkte);
      LampN.LichtbronSterkte = d;

      d = trbSchittering.Value / 100.0;
      mIsAangepast = mIsAangepast || (d != LampN.LichtSchittering);
      LampN.LichtSchittering = d;

      DhGePunt pos = new DhGePunt(rbxPositieX.Waarde, rbxPositieY.Waarde, rbxPositieZ.Waarde);
      mIsAangepast = mIsAangepast || !pos.Equals(LampN.Positie);
      LampN.Positie = pos;

      DhGeRichting richting = new DhGeRichting(rbxRichtingX.Waarde, rbxRichtingY.Waarde, rbxRichtingZ.Waarde);
      mIsAangepast = mIsAangepast || !richting.Equals(LampN.Richting);
      LampN.Richting = richting;

      // The up-down boxes hold whole degrees, so the decimal-to-double cast is exact. A stored
      // 30.4 is shown as 30 and stored back as 30.
      d = (double) nudRadiusHoek.Value;
      mIsAangepast = mIsAangepast || (d != LampN.RadiusHoek);
      LampN.RadiusHoek = d;

      d = (double) nudAfzwakHoek.Value;
      mIsAangepast = mIsAangepast || (d != LampN.AfzwakHoek);
      LampN.AfzwakHoek = d;

      // The colour dialog does not allow null, so RGBA has a value. Colours are compared as ARGB.
      mIsAangepast = mIsAangepast || (btnLichtKleur.RGBA.Value.ToArgb() != LampN.Kleur.ToArgb());
      LampN.Kleur = btnLichtKleur.RGBA.Value;


      return true;
   }

   /// <summary>
   /// The count can equal Lamp.MaxAantal but never exceed it, because the constructor trims and the
   /// add handler stops at that count.
   /// </summary>
   private void VerversStaat()
   {
      bool max = (mLampen.Count == Lamp.MaxAantal);
      bool leeg = (mLampen.Count == 0);

      btnToevoegen.Enabled = !max;
      btnVerwijderen.Enabled = !leeg;
      // With no lamps the panel is hidden, so its contents do not block OK.
      btnOK.Enabled = leeg || IsInvoerCorrect();
      pnLampN.Visible = !leeg;
   }

   private bool IsInvoerCorrect()
   {
      string melding;
      Control incorrectInvoerVeld;
      return IsInvoerCorrect(out melding, out incorrectInvoerVeld);
   }

   private bool IsInvoerCorrect(out string Melding, out Control IncorrectInvoerVeld)
   {
       // The boxes are checked in this order, position X, Y, Z and then direction X, Y, Z, and
       // only the first invalid one is reported. rbxAttAfstand is not checked here.
       List<RealBox> rbxLijst = new List<RealBox>();
      rbxLijst.Add(rbxPositieX);
      rbxLijst.Add(rbxPositieY);
      rbxLijst.Add(rbxPositieZ);
      rbxLijst.Add(rbxRichtingX);
      rbxLijst.Add(rbxRichtingY);
      rbxLijst.Add(rbxRichtingZ);
      // Box validity is checked before the direction is built from their values.
      foreach (RealBox invoerVeld in rbxLijst)
      {
         if (!invoerVeld.Geldigheid)
         {
            Melding = "De invoer is niet geldig.   ";
            IncorrectInvoerVeld = invoerVeld;
            return false;
         }
      }
      DhGeRichting r = new DhGeRichting(rbxRichtingX.Waarde, rbxRichtingY.Waarde, rbxRichtingZ.Waarde);
      // A zero direction vector is rejected, and focus goes to the X box.
      if (r.IsNul())
      {
         Melding = "De richting is niet gedefinieerd.   ";
         IncorrectInvoerVeld = rbxRichtingX;
         return false;
      }

      // Both out values are null only on success. LeesWaardenLampN reads them only after a false
      // result.
      Melding = null;
      IncorrectInvoerVeld = null;
      return true;
   }

   #endregion // Hulpmethoden.
}
}
