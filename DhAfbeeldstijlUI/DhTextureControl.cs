/*
 * Edits a table of surface texture settings in a WinForms control, with one row per texture
 * element and a column of input controls for each setting. Each column keeps its controls in its
 * own list, and a row number indexes the same position in every list. VoegRegelToe adds one
 * control to every list for each row. HerstelBeginwaarden writes defaults into a row, VulWaarden
 * fills it from a DhGeVlakTexture, and LeesWaarden builds a DhGeVlakTexture back and reports
 * whether the row is valid. Input handlers mark invalid number fields and call OnWaardeGewijzigd.
 * File buttons get their path through the PlaatjeGekozen event, colour buttons keep their colour
 * in Tag, and Wis removes and disposes all row controls while the header labels stay.
 */
using DhAfbeeldstijl;
using LorsaLin;
using DhDocument;
using DhGeometrie;
using BelnoNor;
using TorleVel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;

namespace DhAfbeeldstijlUI {
  /// <summary>
  /// Column headers are made in InitializeComponent. The row controls are made one row at a time by
  /// VoegKnopToe, VoegTekstveldToe, VoegGetalveldToe, VoegNudToe and VoegVinkToe, and each call
  /// gets the header label of its column.
  /// </summary>
  class DhTextureControl : DhOpmaakElementControl<DhGeVlakTexture> {
    #region Delegates
    /// <summary>
    /// Receives the full path picked in the file dialog. The string it returns is what the button
    /// shows, and a null or whitespace result leaves the button and the value unchanged.
    /// </summary>
    internal delegate string PlaatjeGekozenDelegate(string BestandsnaamMetPad);
    #endregion

    #region Private variabelen
    /// <summary>
    /// Column headers. Each Eigenschap label heads the free-text field that sits next to a value
    /// column.
    /// </summary>
    private Label lTableau;
    private Label lNormalMap;
    private Label lSchaalFactorX;
    private Label lSchaalFactorY;
    private Label lHoek;
    private Label lOffsetX;
    private Label lOffsetY;
    private Label lMengKleur;
    private Label lEigenschapTableau;
    private Label lEigenschapNormalMap;
    private Label lEigenschapSchaalFactorX;
    private Label lEigenschapSchaalFactorY;
    private Label lEigenschapMengKleur;
    private Label lWeerschijnFactor;
    private Label lAbsoluteOorsprong;
    private Label lMengKleurTransparantie;
    private Label lEigenschapMengKleurTransparantie;
    private Label lSpecularMap;
    private Label lEigenschapSpecularMap;
    private Label lMetalness;
    private Label lEigenschapMetalness;
    private Label lMetalnessMap;
    private Label lEigenschapMetalnessMap;
    private Label lEmission;
    private Label lEigenschapEmission;
    private Label lEmissionMap;
    private Label lEigenschapEmissionMap;
    private Label lHeightMap;
    private Label lEigenschapHeightMap;
    private Label lAmbientOcclusionMap;
    private Label lEigenschapAmbientOcclusionMap;
    /// <summary>
    /// One list per column, indexed by row number. All lists must stay the same length, because
    /// every row handler reads the same index from each list. A file button shows its path as its
    /// text, and empty text means no file.
    /// </summary>
    private readonly List<Button> mCtrlsTableau = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapTableau = new List<TextBox>();
    private readonly List<Button> mCtrlsNormalMap = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapNormalMap = new List<TextBox>();
    private readonly List<RealBox> mCtrlsSchaalFactorX = new List<RealBox>();
    private readonly List<TextBox> mCtrlsEigenschapSchaalFactorX = new List<TextBox>();
    private readonly List<RealBox> mCtrlsSchaalFactorY = new List<RealBox>();
    private readonly List<TextBox> mCtrlsEigenschapSchaalFactorY = new List<TextBox>();
    private readonly List<RealBox> mCtrlsHoek = new List<RealBox>();
    private readonly List<RealBox> mCtrlsOffsetX = new List<RealBox>();
    private readonly List<RealBox> mCtrlsOffsetY = new List<RealBox>();
    /// <summary>
    /// Colour buttons keep the chosen colour as a boxed Color? in Tag, and a null Tag means no
    /// colour.
    /// </summary>
    private readonly List<Button> mCtrlsMengKleur = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapMengKleur = new List<TextBox>();
    /// <summary>
    /// Percentage spinners. LeesWaarden casts their Value to int, which drops any fraction.
    /// </summary>
    private readonly List<NumericUpDown> mCtrlsMengKleurTransparantie = new List<NumericUpDown>();
    private readonly List<TextBox> mCtrlsEigenschapMengKleurTransparantie = new List<TextBox>();
    private readonly List<NumericUpDown> mCtrlsWeerschijnFactor = new List<NumericUpDown>();
    private readonly List<CheckBox> mCtrlsAbsoluteOorsprong = new List<CheckBox>();
    private readonly List<Button> mCtrlsSpecularMap = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapSpecularMap = new List<TextBox>();
    private readonly List<NumericUpDown> mCtrlsMetalness = new List<NumericUpDown>();
    private readonly List<TextBox> mCtrlsEigenschapMetalness = new List<TextBox>();
    private readonly List<Button> mCtrlsMetalnessMap = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapMetalnessMap = new List<TextBox>();
    private readonly List<Button> mCtrlsEmission = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapEmission = new List<TextBox>();
    private readonly List<Button> mCtrlsEmissionMap = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapEmissionMap = new List<TextBox>();
    private readonly List<Button> mCtrlsHeightMap = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapHeightMap = new List<TextBox>();
    private readonly List<Button> mCtrlsAmbientOcclusionMap = new List<Button>();
    private readonly List<TextBox> mCtrlsEigenschapAmbientOcclusionMap = new List<TextBox>();
    /// <summary>
    /// Shared by every file button in every row. Its SourceControl tells the handlers which button
    /// was right-clicked.
    /// </summary>
    private ContextMenuStrip ctmsMenu;
    #endregion

    #region Constructors
    /// <summary>
    /// InitializeComponent must run first so that the labels exist before they are put into
    /// mHeaderLabels.
    /// </summary>
    public DhTextureControl() : base() {
      InitializeComponent();
      // Lists every column header, with each value column followed by its Eigenschap column.
      mHeaderLabels = new Label[] {
        lTableau,
        lEigenschapTableau,
        lNormalMap,
        lEigenschapNormalMap,
        lSchaalFactorX,
        lEigenschapSchaalFactorX,
        lSchaalFactorY,
        lEigenschapSchaalFactorY,
        lHoek,
        lOffsetX,
        lOffsetY,
        lMengKleur,
        lEigenschapMengKleur,
        lMengKleurTransparantie,
        lEigenschapMengKleurTransparantie,
        lWeerschijnFactor,
        lAbsoluteOorsprong,
        lSpecularMap,
        lEigenschapSpecularMap,
        lMetalness,
        lEigenschapMetalness,
        lMetalnessMap,
        lEigenschapMetalnessMap,
        lEmission,
        lEigenschapEmission,
        lEmissionMap,
        lEigenschapEmissionMap,
        lHeightMap,
        lEigenschapHeightMap,
        lAmbientOcclusionMap,
        lEigenschapAmbientOcclusionMap
      };
      // Built in code and passed to VoegKnopToe for the file columns only. Colour buttons get
      // null, so they have no menu.
      ctmsMenu = new ContextMenuStrip();
      ctmsMenu.Items.Add("Bestandskoppeling verwijderen", null, BestandskoppelingVerwijderen_Click);
      ctmsMenu.Opening += ctmsMenu_Opening;
    }
    #endregion

    #region Events
    /// <summary>
    /// With no subscriber, choosing a file in the dialog changes nothing.
    /// </summary>
    public event PlaatjeGekozenDelegate PlaatjeGekozen;
    #endregion

    #region Designer
    /// <summary>
    /// Creates only the header labels. The first group is NavajoWhite at top 0, and the later group
    /// is Azure at top 10 with closely stepped left positions. SuspendLayout and
    /// ResumeLayout(false) stop layout from running after each property change. Each SetChildIndex
    /// call with 0 moves that label to the front of the z-order, so the label set last ends up in
    /// front.
    /// </summary>
    private void InitializeComponent() {
      lTableau = new Label();
      lSchaalFactorX = new Label();
      lSchaalFactorY = new Label();
      lHoek = new Label();
      lOffsetX = new Label();
      lOffsetY = new Label();
      lEigenschapTableau = new Label();
      lEigenschapSchaalFactorX = new Label();
      lEigenschapSchaalFactorY = new Label();
      lWeerschijnFactor = new Label();
      lEigenschapNormalMap = new Label();
      lEigenschapMengKleur = new Label();
      lMengKleur = new Label();
      lNormalMap = new Label();
      lAbsoluteOorsprong = new Label();
      lMengKleurTransparantie = new Label();
      lEigenschapMengKleurTransparantie = new Label();
      lSpecularMap = new Label();
      lEigenschapSpecularMap = new Label();
      lMetalness = new Label();
      lEigenschapMetalness = new Label();
      lMetalnessMap = new Label();
      lEigenschapMetalnessMap = new Label();
      lEmission = new Label();
      lEigenschapEmission = new Label();
      lEmissionMap = new Label();
      lEigenschapEmissionMap = new Label();
      lHeightMap = new Label();
      lEigenschapHeightMap = new Label();
      lAmbientOcclusionMap = new Label();
      lEigenschapAmbientOcclusionMap = new Label();
      SuspendLayout();
      // 
      // lTableau
      // 
      lTableau.BackColor = Color.NavajoWhite;
      lTableau.BorderStyle = BorderStyle.FixedSingle;
      lTableau.Location = new Point(0, 0);
      lTableau.Name = "lTableau";
      lTableau.Size = new Size(112, 50);
      lTableau.TabIndex = 0;
      lTableau.Text = "Bitmap";
      lTableau.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lSchaalFactorX
      // 
      lSchaalFactorX.BackColor = Color.NavajoWhite;
      lSchaalFactorX.BorderStyle = BorderStyle.FixedSingle;
      lSchaalFactorX.Location = new Point(372, 0);
      lSchaalFactorX.Name = "lSchaalFactorX";
      lSchaalFactorX.Size = new Size(72, 50);
      lSchaalFactorX.TabIndex = 0;
      lSchaalFactorX.Text = "Schaal factor X";
      lSchaalFactorX.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lSchaalFactorY
      // 
      lSchaalFactorY.BackColor = Color.NavajoWhite;
      lSchaalFactorY.BorderStyle = BorderStyle.FixedSingle;
      lSchaalFactorY.Location = new Point(518, 0);
      lSchaalFactorY.Name = "lSchaalFactorY";
      lSchaalFactorY.Size = new Size(72, 50);
      lSchaalFactorY.TabIndex = 0;
      lSchaalFactorY.Text = "Schaal factor Y";
      lSchaalFactorY.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lHoek
      // 
      lHoek.BackColor = Color.NavajoWhite;
      lHoek.BorderStyle = BorderStyle.FixedSingle;
      lHoek.Location = new Point(664, 0);
      lHoek.Name = "lHoek";
      lHoek.Size = new Size(53, 50);
      lHoek.TabIndex = 0;
      lHoek.Text = "Hoek (°)";
      lHoek.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lOffsetX
      // 
      lOffsetX.BackColor = Color.NavajoWhite;
      lOffsetX.BorderStyle = BorderStyle.FixedSingle;
      lOffsetX.Location = new Point(718, 0);
      lOffsetX.Name = "lOffsetX";
      lOffsetX.Size = new Size(56, 50);
      lOffsetX.TabIndex = 0;
      lOffsetX.Text = "Offset      X";
      lOffsetX.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lOffsetY
      // 
      lOffsetY.BackColor = Color.NavajoWhite;
      lOffsetY.BorderStyle = BorderStyle.FixedSingle;
      lOffsetY.Location = new Point(775, 0);
      lOffsetY.Name = "lOffsetY";
      lOffsetY.Size = new Size(56, 50);
      lOffsetY.TabIndex = 0;
      lOffsetY.Text = "Offset      Y";
      lOffsetY.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapTableau
      // 
      lEigenschapTableau.BackColor = Color.NavajoWhite;
      lEigenschapTableau.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapTableau.Location = new Point(113, 0);
      lEigenschapTableau.Name = "lEigenschapTableau";
      lEigenschapTableau.Size = new Size(72, 50);
      lEigenschapTableau.TabIndex = 0;
      lEigenschapTableau.Text = "Bitmap Eigenschap";
      lEigenschapTableau.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapSchaalFactorX
      // 
      lEigenschapSchaalFactorX.BackColor = Color.NavajoWhite;
      lEigenschapSchaalFactorX.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapSchaalFactorX.Location = new Point(445, 0);
      lEigenschapSchaalFactorX.Name = "lEigenschapSchaalFactorX";
      lEigenschapSchaalFactorX.Size = new Size(72, 50);
      lEigenschapSchaalFactorX.TabIndex = 0;
      lEigenschapSchaalFactorX.Text = "Schaal factor X Eigenschap";
      lEigenschapSchaalFactorX.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapSchaalFactorY
      // 
      lEigenschapSchaalFactorY.BackColor = Color.NavajoWhite;
      lEigenschapSchaalFactorY.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapSchaalFactorY.Location = new Point(591, 0);
      lEigenschapSchaalFactorY.Name = "lEigenschapSchaalFactorY";
      lEigenschapSchaalFactorY.Size = new Size(72, 50);
      lEigenschapSchaalFactorY.TabIndex = 0;
      lEigenschapSchaalFactorY.Text = "Schaal factor Y Eigenschap";
      lEigenschapSchaalFactorY.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lWeerschijnFactor
      // 
      lWeerschijnFactor.BackColor = Color.NavajoWhite;
      lWeerschijnFactor.BorderStyle = BorderStyle.FixedSingle;
      lWeerschijnFactor.Location = new Point(1112, 0);
      lWeerschijnFactor.Name = "lWeerschijnFactor";
      lWeerschijnFactor.Size = new Size(67, 50);
      lWeerschijnFactor.TabIndex = 0;
      lWeerschijnFactor.Text = "Weerschijn factor";
      lWeerschijnFactor.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapNormalMap
      // 
      lEigenschapNormalMap.BackColor = Color.NavajoWhite;
      lEigenschapNormalMap.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapNormalMap.Location = new Point(299, 0);
      lEigenschapNormalMap.Name = "lEigenschapNormalMap";
      lEigenschapNormalMap.Size = new Size(72, 50);
      lEigenschapNormalMap.TabIndex = 0;
      lEigenschapNormalMap.Text = "Normal-map Eigenschap";
      lEigenschapNormalMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapMengKleur
      // 
      lEigenschapMengKleur.BackColor = Color.NavajoWhite;
      lEigenschapMengKleur.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapMengKleur.Location = new Point(900, 0);
      lEigenschapMengKleur.Name = "lEigenschapMengKleur";
      lEigenschapMengKleur.Size = new Size(70, 50);
      lEigenschapMengKleur.TabIndex = 0;
      lEigenschapMengKleur.Text = "Mengkleur Eigenschap";
      lEigenschapMengKleur.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lMengKleur
      // 
      lMengKleur.BackColor = Color.NavajoWhite;
      lMengKleur.BorderStyle = BorderStyle.FixedSingle;
      lMengKleur.Location = new Point(832, 0);
      lMengKleur.Name = "lMengKleur";
      lMengKleur.Size = new Size(67, 50);
      lMengKleur.TabIndex = 0;
      lMengKleur.Text = "Mengkleur";
      lMengKleur.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lNormalMap
      // 
      lNormalMap.BackColor = Color.NavajoWhite;
      lNormalMap.BorderStyle = BorderStyle.FixedSingle;
      lNormalMap.Location = new Point(186, 0);
      lNormalMap.Name = "lNormalMap";
      lNormalMap.Size = new Size(112, 50);
      lNormalMap.TabIndex = 0;
      lNormalMap.Text = "Normal-map";
      lNormalMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lAbsoluteOorsprong
      // 
      lAbsoluteOorsprong.BackColor = Color.NavajoWhite;
      lAbsoluteOorsprong.BorderStyle = BorderStyle.FixedSingle;
      lAbsoluteOorsprong.Location = new Point(1180, 0);
      lAbsoluteOorsprong.Name = "lAbsoluteOorsprong";
      lAbsoluteOorsprong.Size = new Size(65, 50);
      lAbsoluteOorsprong.TabIndex = 0;
      lAbsoluteOorsprong.Text = "Absolute oorsprong";
      lAbsoluteOorsprong.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lMengKleurTransparantie
      // 
      lMengKleurTransparantie.BackColor = Color.NavajoWhite;
      lMengKleurTransparantie.BorderStyle = BorderStyle.FixedSingle;
      lMengKleurTransparantie.Location = new Point(971, 0);
      lMengKleurTransparantie.Name = "lMengKleurTransparantie";
      lMengKleurTransparantie.Size = new Size(67, 50);
      lMengKleurTransparantie.TabIndex = 0;
      lMengKleurTransparantie.Text = "Mengkleur transpa- rantie";
      lMengKleurTransparantie.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapMengKleurTransparantie
      // 
      lEigenschapMengKleurTransparantie.BackColor = Color.NavajoWhite;
      lEigenschapMengKleurTransparantie.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapMengKleurTransparantie.Location = new Point(1039, 0);
      lEigenschapMengKleurTransparantie.Name = "lEigenschapMengKleurTransparantie";
      lEigenschapMengKleurTransparantie.Size = new Size(72, 50);
      lEigenschapMengKleurTransparantie.TabIndex = 0;
      lEigenschapMengKleurTransparantie.Text = "Mengkleur transp. Eigenschap";
      lEigenschapMengKleurTransparantie.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lSpecularMap
      // 
      lSpecularMap.BackColor = Color.Azure;
      lSpecularMap.BorderStyle = BorderStyle.FixedSingle;
      lSpecularMap.Location = new Point(186, 10);
      lSpecularMap.Name = "lSpecularMap";
      lSpecularMap.Size = new Size(72, 50);
      lSpecularMap.TabIndex = 0;
      lSpecularMap.Text = "Weerschijn bitmap";
      lSpecularMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapSpecularMap
      // 
      lEigenschapSpecularMap.BackColor = Color.Azure;
      lEigenschapSpecularMap.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapSpecularMap.Location = new Point(196, 10);
      lEigenschapSpecularMap.Name = "lEigenschapSpecularMap";
      lEigenschapSpecularMap.Size = new Size(72, 50);
      lEigenschapSpecularMap.TabIndex = 0;
      lEigenschapSpecularMap.Text = "Weerschijn bitmap Eigenschap";
      lEigenschapSpecularMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lMetalness
      // 
      lMetalness.BackColor = Color.Azure;
      lMetalness.BorderStyle = BorderStyle.FixedSingle;
      lMetalness.Location = new Point(206, 10);
      lMetalness.Name = "lMetalness";
      lMetalness.Size = new Size(67, 50);
      lMetalness.TabIndex = 0;
      lMetalness.Text = "Metaal- achtigheid";
      lMetalness.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapMetalness
      // 
      lEigenschapMetalness.BackColor = Color.Azure;
      lEigenschapMetalness.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapMetalness.Location = new Point(216, 10);
      lEigenschapMetalness.Name = "lEigenschapMetalness";
      lEigenschapMetalness.Size = new Size(72, 50);
      lEigenschapMetalness.TabIndex = 0;
      lEigenschapMetalness.Text = "Metaal- achtigheid Eigenschap";
      lEigenschapMetalness.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lMetalnessMap
      // 
      lMetalnessMap.BackColor = Color.Azure;
      lMetalnessMap.BorderStyle = BorderStyle.FixedSingle;
      lMetalnessMap.Location = new Point(226, 10);
      lMetalnessMap.Name = "lMetalnessMap";
      lMetalnessMap.Size = new Size(72, 50);
      lMetalnessMap.TabIndex = 0;
      lMetalnessMap.Text = "Metaal- achtigheid bitmap";
      lMetalnessMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapMetalnessMap
      // 
      lEigenschapMetalnessMap.BackColor = Color.Azure;
      lEigenschapMetalnessMap.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapMetalnessMap.Location = new Point(236, 10);
      lEigenschapMetalnessMap.Name = "lEigenschapMetalnessMap";
      lEigenschapMetalnessMap.Size = new Size(72, 50);
      lEigenschapMetalnessMap.TabIndex = 0;
      lEigenschapMetalnessMap.Text = "Metaal- achtigheid bitmap Eig.";
      lEigenschapMetalnessMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEmission
      // 
      lEmission.BackColor = Color.Azure;
      lEmission.BorderStyle = BorderStyle.FixedSingle;
      lEmission.Location = new Point(246, 10);
      lEmission.Name = "lEmission";
      lEmission.Size = new Size(72, 50);
      lEmission.TabIndex = 0;
      lEmission.Text = "Emissie";
      lEmission.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapEmission
      // 
      lEigenschapEmission.BackColor = Color.Azure;
      lEigenschapEmission.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapEmission.Location = new Point(256, 10);
      lEigenschapEmission.Name = "lEigenschapEmission";
      lEigenschapEmission.Size = new Size(72, 50);
      lEigenschapEmission.TabIndex = 0;
      lEigenschapEmission.Text = "Emissie Eigenschap";
      lEigenschapEmission.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEmissionMap
      // 
      lEmissionMap.BackColor = Color.Azure;
      lEmissionMap.BorderStyle = BorderStyle.FixedSingle;
      lEmissionMap.Location = new Point(266, 10);
      lEmissionMap.Name = "lEmissionMap";
      lEmissionMap.Size = new Size(72, 50);
      lEmissionMap.TabIndex = 0;
      lEmissionMap.Text = "Emissie bitmap";
      lEmissionMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapEmissionMap
      // 
      lEigenschapEmissionMap.BackColor = Color.Azure;
      lEigenschapEmissionMap.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapEmissionMap.Location = new Point(276, 10);
      lEigenschapEmissionMap.Name = "lEigenschapEmissionMap";
      lEigenschapEmissionMap.Size = new Size(72, 50);
      lEigenschapEmissionMap.TabIndex = 0;
      lEigenschapEmissionMap.Text = "Emissie bitmap Eigenschap";
      lEigenschapEmissionMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lHeightMap
      // 
      lHeightMap.BackColor = Color.Azure;
      lHeightMap.BorderStyle = BorderStyle.FixedSingle;
      lHeightMap.Location = new Point(286, 10);
      lHeightMap.Name = "lHeightMap";
      lHeightMap.Size = new Size(72, 50);
      lHeightMap.TabIndex = 0;
      lHeightMap.Text = "Hoogte bitmap";
      lHeightMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapHeightMap
      // 
      lEigenschapHeightMap.BackColor = Color.Azure;
      lEigenschapHeightMap.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapHeightMap.Location = new Point(296, 10);
      lEigenschapHeightMap.Name = "lEigenschapHeightMap";
      lEigenschapHeightMap.Size = new Size(72, 50);
      lEigenschapHeightMap.TabIndex = 0;
      lEigenschapHeightMap.Text = "Hoogte bitmap Eigenschap";
      lEigenschapHeightMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lAmbientOcclusionMap
      // 
      lAmbientOcclusionMap.BackColor = Color.Azure;
      lAmbientOcclusionMap.BorderStyle = BorderStyle.FixedSingle;
      lAmbientOcclusionMap.Location = new Point(306, 10);
      lAmbientOcclusionMap.Name = "lAmbientOcclusionMap";
      lAmbientOcclusionMap.Size = new Size(72, 50);
      lAmbientOcclusionMap.TabIndex = 0;
      lAmbientOcclusionMap.Text = "Occlusie bitmap";
      lAmbientOcclusionMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // lEigenschapAmbientOcclusionMap
      // 
      lEigenschapAmbientOcclusionMap.BackColor = Color.Azure;
      lEigenschapAmbientOcclusionMap.BorderStyle = BorderStyle.FixedSingle;
      lEigenschapAmbientOcclusionMap.Location = new Point(316, 10);
      lEigenschapAmbientOcclusionMap.Name = "lEigenschapAmbientOcclusionMap";
      lEigenschapAmbientOcclusionMap.Size = new Size(72, 50);
      lEigenschapAmbientOcclusionMap.TabIndex = 0;
      lEigenschapAmbientOcclusionMap.Text = "Occlusie bitmap Eigenschap";
      lEigenschapAmbientOcclusionMap.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // DhTextureControl
      // 
      Controls.Add(lEigenschapMengKleurTransparantie);
      Controls.Add(lMengKleurTransparantie);
      Controls.Add(lTableau);
      Controls.Add(lEigenschapTableau);
      Controls.Add(lMengKleur);
      Controls.Add(lEigenschapMengKleur);
      Controls.Add(lAbsoluteOorsprong);
      Controls.Add(lWeerschijnFactor);
      Controls.Add(lEigenschapSchaalFactorY);
      Controls.Add(lEigenschapSchaalFactorX);
      Controls.Add(lNormalMap);
      Controls.Add(lEigenschapNormalMap);
      Controls.Add(lOffsetY);
      Controls.Add(lOffsetX);
      Controls.Add(lHoek);
      Controls.Add(lSchaalFactorY);
      Controls.Add(lSchaalFactorX);
      Controls.Add(lSpecularMap);
      Controls.Add(lEigenschapSpecularMap);
      Controls.Add(lMetalness);
      Controls.Add(lEigenschapMetalness);
      Controls.Add(lMetalnessMap);
      Controls.Add(lEigenschapMetalnessMap);
      Controls.Add(lEmission);
      Controls.Add(lEigenschapEmission);
      Controls.Add(lEmissionMap);
      Controls.Add(lEigenschapEmissionMap);
      Controls.Add(lHeightMap);
      Controls.Add(lEigenschapHeightMap);
      Controls.Add(lAmbientOcclusionMap);
      Controls.Add(lEigenschapAmbientOcclusionMap);
      Name = "DhTextureControl";
      Size = new Size(1501, 137);
      Controls.SetChildIndex(lSchaalFactorX, 0);
      Controls.SetChildIndex(lSchaalFactorY, 0);
      Controls.SetChildIndex(lHoek, 0);
      Controls.SetChildIndex(lOffsetX, 0);
      Controls.SetChildIndex(lOffsetY, 0);
      Controls.SetChildIndex(lEigenschapNormalMap, 0);
      Controls.SetChildIndex(lNormalMap, 0);
      Controls.SetChildIndex(lEigenschapSchaalFactorX, 0);
      Controls.SetChildIndex(lEigenschapSchaalFactorY, 0);
      Controls.SetChildIndex(lWeerschijnFactor, 0);
      Controls.SetChildIndex(lAbsoluteOorsprong, 0);
      Controls.SetChildIndex(lEigenschapMengKleur, 0);
      Controls.SetChildIndex(lMengKleur, 0);
      Controls.SetChildIndex(lEigenschapTableau, 0);
      Controls.SetChildIndex(lTableau, 0);
      Controls.SetChildIndex(lMengKleurTransparantie, 0);
      Controls.SetChildIndex(lEigenschapMengKleurTransparantie, 0);
      Controls.SetChildIndex(lSpecularMap, 0);
      Controls.SetChildIndex(lEigenschapSpecularMap, 0);
      Controls.SetChildIndex(lMetalness, 0);
      Controls.SetChildIndex(lEigenschapMetalness, 0);
      Controls.SetChildIndex(lMetalnessMap, 0);
      Controls.SetChildIndex(lEigenschapMetalnessMap, 0);
      Controls.SetChildIndex(lEmission, 0);
      Controls.SetChildIndex(lEigenschapEmission, 0);
      Controls.SetChildIndex(lEmissionMap, 0);
      Controls.SetChildIndex(lEigenschapEmissionMap, 0);
      Controls.SetChildIndex(lHeightMap, 0);
      Controls.SetChildIndex(lEigenschapHeightMap, 0);
      Controls.SetChildIndex(lAmbientOcclusionMap, 0);
      Controls.SetChildIndex(lEigenschapAmbientOcclusionMap, 0);
      ResumeLayout(false);
    }
    #endregion

    #region (Private) methoden
    /// <summary>
    /// Text fields report a change only when they lose focus, not on each keystroke.
    /// </summary>
    private void Invoerveld_LostFocus(object sender, EventArgs e) {
      OnWaardeGewijzigd();
    }

    /// <summary>
    /// A scale factor must be valid and larger than DhGePunt.PuntTolerantie, so 0 or a negative
    /// value colours the box with cFouteInvoer. LeesWaarden applies the same test, so a coloured
    /// box means the row reads back as invalid. OnWaardeGewijzigd is raised in both cases.
    /// </summary>
    private void SchaalFactor_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e) {
      RealBox rNum = sender as RealBox;
      if (!rNum.Geldigheid || rNum.Waarde <= DhGePunt.PuntTolerantie) {
        rNum.BackColor = cFouteInvoer;
      } else {
        rNum.BackColor = SystemColors.Window;
      }
      OnWaardeGewijzigd();
    }

    /// <summary>
    /// Used for the angle and the offsets, where any valid number is accepted, including zero and
    /// negatives.
    /// </summary>
    private void Getal_WaardeVeranderd(object sender, RealBox.WaardeEventArgs e) {
      RealBox rNum = sender as RealBox;
      if (!rNum.Geldigheid) {
        rNum.BackColor = cFouteInvoer;
      } else {
        rNum.BackColor = SystemColors.Window;
      }
      OnWaardeGewijzigd();
    }

    /// <summary>
    /// Fires on every text change, so each edit typed into a spinner is reported.
    /// </summary>
    private void Nud_TextChanged(object sender, EventArgs e) {
      OnWaardeGewijzigd();
    }

    /// <summary>
    /// Blank text would leave the spinner with no visible number, so cWeerschijnStdPercentage is
    /// put back. Only the weerschijn column uses this handler.
    /// </summary>
    private void Nud_LostFocus(object sender, EventArgs e) {
      NumericUpDown nud = sender as NumericUpDown;
      if (string.IsNullOrWhiteSpace(nud.Text)) {
        nud.Value = cWeerschijnStdPercentage;
      }
    }

    /// <summary>
    /// Same rule for the mengkleur transparency column, using cMengKleurStdPercentage.
    /// </summary>
    private void Mengkleur_Nud_LostFocus(object sender, EventArgs e) {
      NumericUpDown nud = sender as NumericUpDown;
      if (string.IsNullOrWhiteSpace(nud.Text)) {
        nud.Value = cMengKleurStdPercentage;
      }
    }

    /// <summary>
    /// Same rule for the metalness column, using cMetalnessStdPercentage.
    /// </summary>
    private void Metalness_Nud_LostFocus(object sender, EventArgs e) {
      NumericUpDown nud = sender as NumericUpDown;
      if (string.IsNullOrWhiteSpace(nud.Text)) {
        nud.Value = cMetalnessStdPercentage;
      }
    }

    private void Vink_CheckChanged(object sender, EventArgs e) {
      OnWaardeGewijzigd();
    }

    /// <summary>
    /// Shared by all file columns, and the sender button is the one updated. Cancelling the dialog,
    /// having no PlaatjeGekozen subscriber, or getting a blank result back leaves the button text
    /// and tooltip as they were and raises no change.
    /// </summary>
    private void Bestandsnaam_Click(object sender, EventArgs e) {
      using (OpenFileDialog openFileDialog1 = new OpenFileDialog()) {
        // The filter comes from DhBasisDocument for the image value type. DefaultExt is only added
        // when the typed name has no extension.
        openFileDialog1.Filter = DhBasisDocument.GeefBestandenFilter(LorsaLin.eItemWaardeType.DhAfbeeldingen);
        openFileDialog1.CheckFileExists = true;
        openFileDialog1.DefaultExt = ".bmp";
        openFileDialog1.Title = "Kies een afbeelding";
        openFileDialog1.Multiselect = false;
        if (openFileDialog1.ShowDialog(this) == DialogResult.OK && PlaatjeGekozen != null) {
          // The subscriber's returned string is stored, not the dialog's file name, so the
          // subscriber decides what path the row keeps.
          string BestandsnaamMetPad = PlaatjeGekozen(openFileDialog1.FileName);
          if (!string.IsNullOrWhiteSpace(BestandsnaamMetPad)) {
            Button btn = sender as Button;
            btn.Text = BestandsnaamMetPad;
            ttTip.SetToolTip(btn, BestandsnaamMetPad);
            OnWaardeGewijzigd();
          }
        }
      }
    }

    /// <summary>
    /// Opens the colour dialog with the button's current Tag, so an existing colour is the starting
    /// value. NullToestaan lets the user pick no colour. Pressing OK with no colour resets the
    /// button to SystemColors.Control and cLeegTekst, the same look HerstelBeginwaarden gives it.
    /// </summary>
    private void Kleur_Click(object sender, EventArgs e) {
      Button btn = sender as Button;
      using (RGBADialoog dlg = DhKleurenManager.RGBDialoog) {
        dlg.NullToestaan = true;
        dlg.Kleur = btn.Tag as Color?;
        if (dlg.ShowDialog(this) == DialogResult.OK) {
          // Tag is the value LeesWaarden reads. BackColor, text and tooltip only change how the
          // button looks.
          btn.Tag = dlg.Kleur;
          if (dlg.Kleur.HasValue) {
            btn.BackColor = dlg.Kleur.Value;
            btn.Text = string.Empty;
            ttTip.SetToolTip(btn, NaarTekst(dlg.Kleur.Value));
          } else {
            btn.BackColor = SystemColors.Control;
            btn.Text = cLeegTekst;
            ttTip.SetToolTip(btn, null);
          }
          OnWaardeGewijzigd();
        }
      }
    }

    /// <summary>
    /// Stops the menu from opening on a file button with no text, because there is then no link to
    /// remove.
    /// </summary>
    private void ctmsMenu_Opening(object sender, CancelEventArgs e) {
      ContextMenuStrip cms = sender as ContextMenuStrip;
      if (string.IsNullOrWhiteSpace(cms.SourceControl.Text)) {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// The menu item's owner is the shared strip, whose SourceControl is the file button that was
    /// right-clicked. Clearing that button's text makes LeesWaarden store an empty path for it.
    /// </summary>
    private void BestandskoppelingVerwijderen_Click(object sender, EventArgs e) {
      Control rCtrl = ((sender as ToolStripMenuItem).Owner as ContextMenuStrip).SourceControl;
      rCtrl.Text = string.Empty;
      ttTip.SetToolTip(rCtrl, null);
      OnWaardeGewijzigd();
    }
    #endregion

    #region Overrides
    /// <summary>
    /// All row controls are collected first and every list is cleared. The controls are then
    /// removed from Controls and disposed in a single layout pass. Header labels are in none of the
    /// lists, so they stay. After this call, a row number can only be used again once VoegRegelToe
    /// has run for it.
    /// </summary>
    protected override void Wis() {
      List<Control> DeCtrls = new List<Control>();
      DeCtrls.AddRange(mCtrlsTableau);
      mCtrlsTableau.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapTableau);
      mCtrlsEigenschapTableau.Clear();
      DeCtrls.AddRange(mCtrlsNormalMap);
      mCtrlsNormalMap.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapNormalMap);
      mCtrlsEigenschapNormalMap.Clear();
      DeCtrls.AddRange(mCtrlsSchaalFactorX);
      mCtrlsSchaalFactorX.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapSchaalFactorX);
      mCtrlsEigenschapSchaalFactorX.Clear();
      DeCtrls.AddRange(mCtrlsSchaalFactorY);
      mCtrlsSchaalFactorY.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapSchaalFactorY);
      mCtrlsEigenschapSchaalFactorY.Clear();
      DeCtrls.AddRange(mCtrlsHoek);
      mCtrlsHoek.Clear();
      DeCtrls.AddRange(mCtrlsOffsetX);
      mCtrlsOffsetX.Clear();
      DeCtrls.AddRange(mCtrlsOffsetY);
      mCtrlsOffsetY.Clear();
      DeCtrls.AddRange(mCtrlsMengKleur);
      mCtrlsMengKleur.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapMengKleur);
      mCtrlsEigenschapMengKleur.Clear();
      DeCtrls.AddRange(mCtrlsMengKleurTransparantie);
      mCtrlsMengKleurTransparantie.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapMengKleurTransparantie);
      mCtrlsEigenschapMengKleurTransparantie.Clear();
      DeCtrls.AddRange(mCtrlsWeerschijnFactor);
      mCtrlsWeerschijnFactor.Clear();
      DeCtrls.AddRange(mCtrlsAbsoluteOorsprong);
      mCtrlsAbsoluteOorsprong.Clear();
      DeCtrls.AddRange(mCtrlsSpecularMap);
      mCtrlsSpecularMap.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapSpecularMap);
      mCtrlsEigenschapSpecularMap.Clear();
      DeCtrls.AddRange(mCtrlsMetalness);
      mCtrlsMetalness.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapMetalness);
      mCtrlsEigenschapMetalness.Clear();
      DeCtrls.AddRange(mCtrlsMetalnessMap);
      mCtrlsMetalnessMap.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapMetalnessMap);
      mCtrlsEigenschapMetalnessMap.Clear();
      DeCtrls.AddRange(mCtrlsEmission);
      mCtrlsEmission.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapEmission);
      mCtrlsEigenschapEmission.Clear();
      DeCtrls.AddRange(mCtrlsEmissionMap);
      mCtrlsEmissionMap.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapEmissionMap);
      mCtrlsEigenschapEmissionMap.Clear();
      DeCtrls.AddRange(mCtrlsHeightMap);
      mCtrlsHeightMap.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapHeightMap);
      mCtrlsEigenschapHeightMap.Clear();
      DeCtrls.AddRange(mCtrlsAmbientOcclusionMap);
      mCtrlsAmbientOcclusionMap.Clear();
      DeCtrls.AddRange(mCtrlsEigenschapAmbientOcclusionMap);
      mCtrlsEigenschapAmbientOcclusionMap.Clear();

      SuspendLayout();
      foreach (Control ctrl in DeCtrls) {
        Controls.Remove(ctrl);
        ctrl.Dispose();
      }
      ResumeLayout(false);
    }

    /// <summary>
    /// Appends one control to every column list for the new row, so the row's index equals the list
    /// count before the call. A new column needs an entry here and in Wis, HerstelBeginwaarden,
    /// VulWaarden and LeesWaarden, or indexing by RegelNr will fail or skip it.
    /// </summary>
    protected override void VoegRegelToe(int RegelTop, int RegelHoogte) {
      //Toe met Bestandsnaam 
      mCtrlsTableau.Add(VoegKnopToe(RegelTop, RegelHoogte, lTableau, Bestandsnaam_Click, ctmsMenu));
      mCtrlsEigenschapTableau.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapTableau, Invoerveld_LostFocus));
      //Toe met NormalMap
      mCtrlsNormalMap.Add(VoegKnopToe(RegelTop, RegelHoogte, lNormalMap, Bestandsnaam_Click, ctmsMenu));
      mCtrlsEigenschapNormalMap.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapNormalMap, Invoerveld_LostFocus));
      //Toe met SchaalFactorX
      mCtrlsSchaalFactorX.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lSchaalFactorX, SchaalFactor_WaardeVeranderd));
      mCtrlsEigenschapSchaalFactorX.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapSchaalFactorX, Invoerveld_LostFocus));
      //Toe met SchaalFactorY
      mCtrlsSchaalFactorY.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lSchaalFactorY, SchaalFactor_WaardeVeranderd));
      mCtrlsEigenschapSchaalFactorY.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapSchaalFactorY, Invoerveld_LostFocus));
      //Toe met Hoek
      mCtrlsHoek.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lHoek, Getal_WaardeVeranderd));
      //Toe met OffsetX
      mCtrlsOffsetX.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lOffsetX, Getal_WaardeVeranderd));
      //Toe met OffsetY
      mCtrlsOffsetY.Add(VoegGetalveldToe(RegelTop, RegelHoogte, lOffsetY, Getal_WaardeVeranderd));
      //Toe met MengKleur
      mCtrlsMengKleur.Add(VoegKnopToe(RegelTop, RegelHoogte, lMengKleur, Kleur_Click, null));
      mCtrlsEigenschapMengKleur.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapMengKleur, Invoerveld_LostFocus));
      //Toe met MengKleurTransparantie
      mCtrlsMengKleurTransparantie.Add(VoegNudToe(RegelTop, RegelHoogte, lMengKleurTransparantie, Nud_TextChanged, Mengkleur_Nud_LostFocus));
      mCtrlsEigenschapMengKleurTransparantie.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapMengKleurTransparantie, Invoerveld_LostFocus));
      //Toe met WeerschijnFactor
      mCtrlsWeerschijnFactor.Add(VoegNudToe(RegelTop, RegelHoogte, lWeerschijnFactor, Nud_TextChanged, Nud_LostFocus));
      //Toe met AbsoluteOorsprong
      mCtrlsAbsoluteOorsprong.Add(VoegVinkToe(RegelTop, RegelHoogte, lAbsoluteOorsprong, Vink_CheckChanged));
      //Toe met SpecularMap 
      mCtrlsSpecularMap.Add(VoegKnopToe(RegelTop, RegelHoogte, lSpecularMap, Bestandsnaam_Click, ctmsMenu));
      mCtrlsEigenschapSpecularMap.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapSpecularMap, Invoerveld_LostFocus));
      //Toe met Metalness 
      mCtrlsMetalness.Add(VoegNudToe(RegelTop, RegelHoogte, lMetalness, Nud_TextChanged, Metalness_Nud_LostFocus));
      mCtrlsEigenschapMetalness.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapMetalness, Invoerveld_LostFocus));
      //Toe met MetalnessMap
      mCtrlsMetalnessMap.Add(VoegKnopToe(RegelTop, RegelHoogte, lMetalnessMap, Bestandsnaam_Click, ctmsMenu));
      mCtrlsEigenschapMetalnessMap.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapMetalnessMap, Invoerveld_LostFocus));
      //Toe met Emission 
      mCtrlsEmission.Add(VoegKnopToe(RegelTop, RegelHoogte, lEmission, Kleur_Click, null));
      mCtrlsEigenschapEmission.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapEmission, Invoerveld_LostFocus));
      //Toe met EmissionMap 
      mCtrlsEmissionMap.Add(VoegKnopToe(RegelTop, RegelHoogte, lEmissionMap, Bestandsnaam_Click, ctmsMenu));
      mCtrlsEigenschapEmissionMap.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapEmissionMap, Invoerveld_LostFocus));
      //Toe met HeightMap 
      mCtrlsHeightMap.Add(VoegKnopToe(RegelTop, RegelHoogte, lHeightMap, Bestandsnaam_Click, ctmsMenu));
      mCtrlsEigenschapHeightMap.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapHeightMap, Invoerveld_LostFocus));
      //Toe met AmbientOcclusionMap 
      mCtrlsAmbientOcclusionMap.Add(VoegKnopToe(RegelTop, RegelHoogte, lAmbientOcclusionMap, Bestandsnaam_Click, ctmsMenu));
      mCtrlsEigenschapAmbientOcclusionMap.Add(VoegTekstveldToe(RegelTop, RegelHoogte, lEigenschapAmbientOcclusionMap, Invoerveld_LostFocus));
    }

    /// <summary>
    /// Defaults for one row: scale factors 1, angle and offsets 0, no files, no colours, the
    /// standard percentages, and an unchecked origin box. RegelNr must be below the list count,
    /// which means VoegRegelToe must already have created the row.
    /// </summary>
    protected override void HerstelBeginwaarden(int RegelNr) {
      //Toe met Bestandsnaam
      Button rBtn = mCtrlsTableau[RegelNr];
      rBtn.Text = string.Empty;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapTableau[RegelNr].Text = string.Empty;
      //Toe met NormalMap
      rBtn = mCtrlsNormalMap[RegelNr];
      rBtn.Text = string.Empty;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapNormalMap[RegelNr].Text = string.Empty;
      //Toe met SchaalFactorX
      mCtrlsSchaalFactorX[RegelNr].Waarde = 1;
      mCtrlsEigenschapSchaalFactorX[RegelNr].Text = string.Empty;
      //Toe met SchaalFactorY
      mCtrlsSchaalFactorY[RegelNr].Waarde = 1;
      mCtrlsEigenschapSchaalFactorY[RegelNr].Text = string.Empty;
      //Toe met Hoek
      mCtrlsHoek[RegelNr].Waarde = 0;
      //Toe met OffsetX
      mCtrlsOffsetX[RegelNr].Waarde = 0;
      //Toe met OffsetY
      mCtrlsOffsetY[RegelNr].Waarde = 0;
      //Toe met MengKleur
      rBtn = mCtrlsMengKleur[RegelNr];
      rBtn.BackColor = SystemColors.Control;
      rBtn.Text = cLeegTekst;
      // Clearing Tag is what makes LeesWaarden see no colour.
      rBtn.Tag = null;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapMengKleur[RegelNr].Text = string.Empty;
      //Toe met MengKleurTransparantie
      mCtrlsMengKleurTransparantie[RegelNr].Value = cMengKleurStdPercentage;
      mCtrlsEigenschapMengKleurTransparantie[RegelNr].Text = string.Empty;
      //Toe met WeerschijnFactor
      mCtrlsWeerschijnFactor[RegelNr].Value = cWeerschijnStdPercentage;
      //Toe met AbsoluteOorsprong
      mCtrlsAbsoluteOorsprong[RegelNr].Checked = false;
      //Toe met SpecularMap
      rBtn = mCtrlsSpecularMap[RegelNr];
      rBtn.Text = string.Empty;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapSpecularMap[RegelNr].Text = string.Empty;
      //Toe met Metalness
      mCtrlsMetalness[RegelNr].Value = cMetalnessStdPercentage;
      mCtrlsEigenschapMetalness[RegelNr].Text = string.Empty;
      //Toe met MetalnessMap
      rBtn = mCtrlsMetalnessMap[RegelNr];
      rBtn.Text = string.Empty;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapMetalnessMap[RegelNr].Text = string.Empty;
      //Toe met Emission
      rBtn = mCtrlsEmission[RegelNr];
      rBtn.BackColor = SystemColors.Control;
      rBtn.Text = cLeegTekst;
      rBtn.Tag = null;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapEmission[RegelNr].Text = string.Empty;
      //Toe met EmissionMap
      rBtn = mCtrlsEmissionMap[RegelNr];
      rBtn.Text = string.Empty;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapEmissionMap[RegelNr].Text = string.Empty;
      //Toe met HeightMap
      rBtn = mCtrlsHeightMap[RegelNr];
      rBtn.Text = string.Empty;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapHeightMap[RegelNr].Text = string.Empty;
      //Toe met AmbientOcclusionMap
      rBtn = mCtrlsAmbientOcclusionMap[RegelNr];
      rBtn.Text = string.Empty;
      ttTip.SetToolTip(rBtn, null);
      mCtrlsEigenschapAmbientOcclusionMap[RegelNr].Text = string.Empty;
    }

    /// <summary>
    /// Fills one row from a texture, starting with the scale range selection through
    /// hscSchaalbereiken. The angle is stored in radians and shown in degrees, so π/2 shows as 90.
    /// When MengKleur or Emission is null, the colour button is left untouched and keeps whatever
    /// it showed before this call.
    /// </summary>
    protected override void VulWaarden(int RegelNr, DhGeVlakTexture VlakTexture) {
      hscSchaalbereiken.SetSelectedColumns(RegelNr, LeesSchaalSet(VlakTexture.SchaalSet));
      //Toe met Bestandsnaam
      Button rBtn = mCtrlsTableau[RegelNr];
      rBtn.Text = VlakTexture.BestandsNaam;
      ttTip.SetToolTip(rBtn, VlakTexture.BestandsNaam);
      mCtrlsEigenschapTableau[RegelNr].Text = VlakTexture.EigenschapBestand;
      //Toe met NormalMap
      rBtn = mCtrlsNormalMap[RegelNr];
      rBtn.Text = VlakTexture.NormalMap;
      ttTip.SetToolTip(rBtn, VlakTexture.NormalMap);
      mCtrlsEigenschapNormalMap[RegelNr].Text = VlakTexture.EigenschapNormalMap;
      //Toe met SchaalFactorX
      mCtrlsSchaalFactorX[RegelNr].Waarde = VlakTexture.SchaalFactorX;
      mCtrlsEigenschapSchaalFactorX[RegelNr].Text = VlakTexture.EigenschapSchaalX;
      //Toe met SchaalFactorY
      mCtrlsSchaalFactorY[RegelNr].Waarde = VlakTexture.SchaalFactorY;
      mCtrlsEigenschapSchaalFactorY[RegelNr].Text = VlakTexture.EigenschapSchaalY;
      //Toe met Hoek
      double DeHoek = DhGeRichting.RadNaarGrad(VlakTexture.Hoek);
      mCtrlsHoek[RegelNr].Waarde = DeHoek;
      //Toe met OffsetX
      mCtrlsOffsetX[RegelNr].Waarde = VlakTexture.Offset.x;
      //Toe met OffsetY
      mCtrlsOffsetY[RegelNr].Waarde = VlakTexture.Offset.y;
      //Toe met MengKleur
      if (VlakTexture.MengKleur != null) {
        rBtn = mCtrlsMengKleur[RegelNr];
        rBtn.BackColor = (Color)VlakTexture.MengKleur;
        rBtn.Text = string.Empty;
        rBtn.Tag = VlakTexture.MengKleur;
        ttTip.SetToolTip(rBtn, NaarTekst((Color)VlakTexture.MengKleur));
      }
      mCtrlsEigenschapMengKleur[RegelNr].Text = VlakTexture.EigenschapMengKleur;
      //Toe met MengKleurTransparantie
      mCtrlsMengKleurTransparantie[RegelNr].Value = VlakTexture.MengKleurTransparantie;
      mCtrlsEigenschapMengKleurTransparantie[RegelNr].Text = VlakTexture.EigenschapMengKleurTransparantie;
      //Toe met WeerschijnFactor
      mCtrlsWeerschijnFactor[RegelNr].Value = VlakTexture.WeerschijnFactor;
      // ... en AbsoluteOorsprong
      mCtrlsAbsoluteOorsprong[RegelNr].Checked = VlakTexture.AbsoluteOorsprong != null;
      //Toe met SpecularMap
      rBtn = mCtrlsSpecularMap[RegelNr];
      rBtn.Text = VlakTexture.SpecularityMap;
      ttTip.SetToolTip(rBtn, VlakTexture.SpecularityMap);
      mCtrlsEigenschapSpecularMap[RegelNr].Text = VlakTexture.EigenschapSpecularityMap;
      //Toe met Metalness
      mCtrlsMetalness[RegelNr].Value = VlakTexture.Metalness;
      mCtrlsEigenschapMetalness[RegelNr].Text = VlakTexture.EigenschapMetalness;
      //Toe met MetalnessMap
      rBtn = mCtrlsMetalnessMap[RegelNr];
      rBtn.Text = VlakTexture.MetalnessMap;
      ttTip.SetToolTip(rBtn, VlakTexture.MetalnessMap);
      mCtrlsEigenschapMetalnessMap[RegelNr].Text = VlakTexture.EigenschapMetalnessMap;
      //Toe met Emission
      if (VlakTexture.Emission != null) {
        rBtn = mCtrlsEmission[RegelNr];
        // The emission colour is passed through ColorUintConverter and Color.FromArgb before it is
        // shown, while Tag keeps the texture's own value.
        rBtn.BackColor = Color.FromArgb((int)ColorUintConverter.ColorToUint((Color)VlakTexture.Emission));
        rBtn.Text = string.Empty;
        rBtn.Tag = VlakTexture.Emission;
        ttTip.SetToolTip(rBtn, NaarTekst((Color)VlakTexture.Emission));
      }
      mCtrlsEigenschapEmission[RegelNr].Text = VlakTexture.EigenschapEmission;
      //Toe met EmissionMap
      rBtn = mCtrlsEmissionMap[RegelNr];
      rBtn.Text = VlakTexture.EmissionMap;
      ttTip.SetToolTip(rBtn, VlakTexture.EmissionMap);
      mCtrlsEigenschapEmissionMap[RegelNr].Text = VlakTexture.EigenschapEmissionMap;
      //Toe met HeightMap
      rBtn = mCtrlsHeightMap[RegelNr];
      rBtn.Text = VlakTexture.HeightMap;
      ttTip.SetToolTip(rBtn, VlakTexture.HeightMap);
      mCtrlsEigenschapHeightMap[RegelNr].Text = VlakTexture.EigenschapHeightMap;
      //Toe met AmbientOcclusionMap
      rBtn = mCtrlsAmbientOcclusionMap[RegelNr];
      rBtn.Text = VlakTexture.AmbientOcclusionMap;
      ttTip.SetToolTip(rBtn, VlakTexture.AmbientOcclusionMap);
      mCtrlsEigenschapAmbientOcclusionMap[RegelNr].Text = VlakTexture.EigenschapAmbientOcclusionMap;
    }

    /// <summary>
    /// Returns null with Geldigheid true when the row has no scale range selected, so the row
    /// counts as unused rather than wrong. On every other early return Geldigheid stays false, and
    /// it becomes true only at the end.
    /// </summary>
    protected override DhGeVlakTexture LeesWaarden(int RegelNr, out bool Geldigheid) {
      DhGeVlakTexture rOpmaakElement = new DhGeVlakTexture();
      int[] DeKolommen = hscSchaalbereiken.GetSelectedColumns(RegelNr);
      if (DeKolommen == null || DeKolommen.Length == 0) {
        Geldigheid = true;
        return null;
      }
      // The scale set is filled before the other checks, but on an early return the whole element
      // is dropped.
      VulSchaalSet(rOpmaakElement.SchaalSet, DeKolommen);

      Geldigheid = false;
      // A row needs at least one of the bitmap, its property, the normal map or the normal map's
      // property. The other map columns alone do not make a row valid.
      if (string.IsNullOrWhiteSpace(mCtrlsTableau[RegelNr].Text) && string.IsNullOrWhiteSpace(mCtrlsEigenschapTableau[RegelNr].Text) && 
          string.IsNullOrWhiteSpace(mCtrlsNormalMap[RegelNr].Text) && string.IsNullOrWhiteSpace(mCtrlsEigenschapNormalMap[RegelNr].Text)) {
        return null;
      }
      rOpmaakElement.BestandsNaam = mCtrlsTableau[RegelNr].Text;
      rOpmaakElement.EigenschapBestand = mCtrlsEigenschapTableau[RegelNr].Text;
      rOpmaakElement.NormalMap = mCtrlsNormalMap[RegelNr].Text;
      rOpmaakElement.EigenschapNormalMap = mCtrlsEigenschapNormalMap[RegelNr].Text;

      // Same test as SchaalFactor_WaardeVeranderd: a factor of 0.5 passes, while 0 or anything at
      // or below DhGePunt.PuntTolerantie returns null.
      double DeSchaalFactor = mCtrlsSchaalFactorX[RegelNr].Waarde;
      if (!mCtrlsSchaalFactorX[RegelNr].Geldigheid || DeSchaalFactor <= DhGePunt.PuntTolerantie) {
        return null;
      }
      rOpmaakElement.SchaalFactorX = DeSchaalFactor;
      rOpmaakElement.EigenschapSchaalX = mCtrlsEigenschapSchaalFactorX[RegelNr].Text;
      DeSchaalFactor = mCtrlsSchaalFactorY[RegelNr].Waarde;
      if (!mCtrlsSchaalFactorY[RegelNr].Geldigheid || DeSchaalFactor <= DhGePunt.PuntTolerantie) {
        return null;
      }
      rOpmaakElement.SchaalFactorY = DeSchaalFactor;
      rOpmaakElement.EigenschapSchaalY = mCtrlsEigenschapSchaalFactorY[RegelNr].Text;

      if (!mCtrlsHoek[RegelNr].Geldigheid) {
        return null;
      }
      // Degrees back to radians, so 180 becomes π.
      rOpmaakElement.Hoek = DhGeRichting.GradNaarRad(mCtrlsHoek[RegelNr].Waarde);
      if (!mCtrlsOffsetX[RegelNr].Geldigheid || !mCtrlsOffsetY[RegelNr].Geldigheid) {
        return null;
      }
      // The offset is a 3D point with z fixed at 0.
      rOpmaakElement.Offset = new DhGePunt(mCtrlsOffsetX[RegelNr].Waarde, mCtrlsOffsetY[RegelNr].Waarde, 0);

      // Reads the Tag set by Kleur_Click or VulWaarden, which is null when no colour is chosen.
      rOpmaakElement.MengKleur = mCtrlsMengKleur[RegelNr].Tag as Color?;
      rOpmaakElement.EigenschapMengKleur = mCtrlsEigenschapMengKleur[RegelNr].Text;
      // The cast truncates, so 12.7 becomes 12.
      rOpmaakElement.MengKleurTransparantie = (int)mCtrlsMengKleurTransparantie[RegelNr].Value;
      rOpmaakElement.EigenschapMengKleurTransparantie = mCtrlsEigenschapMengKleurTransparantie[RegelNr].Text;
      rOpmaakElement.WeerschijnFactor = (int)mCtrlsWeerschijnFactor[RegelNr].Value;
      // Only whether an origin is set is edited here. A checked box gives the point (0,0,0) and an
      // unchecked box gives null, so a texture loaded by VulWaarden with other origin coordinates
      // reads back as (0,0,0).
      rOpmaakElement.AbsoluteOorsprong = mCtrlsAbsoluteOorsprong[RegelNr].Checked ? new DhGePunt(0, 0, 0) : null;
      rOpmaakElement.SpecularityMap = mCtrlsSpecularMap[RegelNr].Text;
      rOpmaakElement.EigenschapSpecularityMap = mCtrlsEigenschapSpecularMap[RegelNr].Text;
      rOpmaakElement.Metalness = (int)mCtrlsMetalness[RegelNr].Value;
      rOpmaakElement.EigenschapMetalness = mCtrlsEigenschapMetalness[RegelNr].Text;
      rOpmaakElement.MetalnessMap = mCtrlsMetalnessMap[RegelNr].Text;
      rOpmaakElement.EigenschapMetalnessMap = mCtrlsEigenschapMetalnessMap[RegelNr].Text;
      rOpmaakElement.Emission = mCtrlsEmission[RegelNr].Tag as Color?;
      rOpmaakElement.EigenschapEmission = mCtrlsEigenschapEmission[RegelNr].Text;
      rOpmaakElement.EmissionMap = mCtrlsEmissionMap[RegelNr].Text;
      rOpmaakElement.EigenschapEmissionMap = mCtrlsEigenschapEmissionMap[RegelNr].Text;
      rOpmaakElement.HeightMap = mCtrlsHeightMap[RegelNr].Text;
      rOpmaakElement.EigenschapHeightMap = mCtrlsEigenschapHeightMap[RegelNr].Text;
      rOpmaakElement.AmbientOcclusionMap = mCtrlsAmbientOcclusionMap[RegelNr].Text;
      rOpmaakElement.EigenschapAmbientOcclusionMap = mCtrlsEigenschapAmbientOcclusionMap[RegelNr].Text;
      // Reached only when all checks pass, so every field of the returned element has been set
      // from this row.
      Geldigheid = true;
      return rOpmaakElement;
    }
    #endregion
  }
}
