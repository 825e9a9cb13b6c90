/*
 * A Windows Forms control that shows the 2D sections (Snedes) of a geometry, with a
 * model-definition tree on the left choosing which 2D model the 2D viewer on the right draws.
 * Geometry comes in through Toon or an open action and passes through ToonGeometrie into the tree,
 * then through ToonInViewer. ToonInViewer builds the display model, works out display definitions
 * from the two option combos and any open object document, and renders it. mHuidigModel holds the
 * 2D model on screen and is shared by the redraw, selection, export and drag handlers. mBenDoof is
 * raised while code changes combo selections, so their change handlers skip the redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldaRio;
using LorsaLin;
using DhObject;
using DhGeometrie;
using Dh2DViewer;
using Dh3DViewer;
using DhDocument;
using System.IO;
using System.Collections.Specialized;
using DhImport;

namespace DhGeometrieUI
{
  /// <summary>
  /// 2D Geomviewer
  /// </summary>
  public class DhGeom2DViewer : DhWinControl
  {
    private ComboBox coSchaalset;
    private Dh2DViewer.Dh2DViewer Viewer2D;
    private CheckBox TekstenCheckBox;
    private CheckBox MaatlijnCheckBox;
    private ComboBox BouwStatusCombo;
    private ComboBox GebruikerSmaakCombo;
    private DhGeModelDefinitieBoom ModelDefBoom;
    private SplitContainer splitContainer1;
    private Label SlepenLabel;
    /// <summary>Required designer variable.</summary>
    private System.ComponentModel.IContainer components = null;

    private Boolean mBenDoof;
    private DhGe2DModel mHuidigModel;
    /// <summary>
    /// Project for which Viewer2D.Paden was last built; ToonInViewer compares it with the current
    /// project to know when to rebuild the paths.
    /// </summary>
    private String mHuidigProject;

    /// <summary>
    /// Eigen Toon functie, toont de geometrie
    /// </summary>
    public override void Toon()
    {
      // A null input clears the tree and viewer; input of any type other than DhGeGeometrie is
      // ignored.
      if (this.ObjectIn==null)
      {
        ToonGeometrie(null);
      }
      else if (this.ObjectIn is DhGeGeometrie)
      {
        ToonGeometrie(this.ObjectIn as DhGeGeometrie);
      }
    }

    /// <summary>
    /// Geometrie kan worden ingelezen en uitgelezen
    /// </summary>
    /// <returns>Altijd True</returns>
    public override Boolean VoerAktieUit(DhAktieObject Aktie)
    {
      // Only open actions are handled, and the result is true whatever happens.
      if (Aktie is DhAktieOpenen)
      {
        if (Aktie.NaAktie is DhGeDocument)
        {
          DhGeInhoud loGeo;
          loGeo = (Aktie.NaAktie as DhGeDocument).Inhoud as DhGeInhoud;
          if (loGeo == null)
            ToonGeometrie(null);
          else
            ToonGeometrie(loGeo.Container);
        }
        if (Aktie.NaAktie is DhGeoVoorportaalDocument)
        {
          DhCompGeometrie loCompGeo;
          // The portal document holds no geometry itself, only a folder and a file name, so the
          // geometry file is read from disk here.
          loCompGeo = (Aktie.NaAktie as DhGeoVoorportaalDocument).Inhoud as DhCompGeometrie;
          if (loCompGeo == null)
            ToonGeometrie(null);
          else
          {
            DhGeDocument loDoc;
            DhGeInhoud loGeo;

            loDoc = new DhGeDocument();
            loDoc.BestandsNaam = loCompGeo.GeefVoorportaalPad() + System.IO.Path.DirectorySeparatorChar.ToString()+
                                 loCompGeo.GeometrieFileNaam;
            loDoc.Lezen();
            loGeo = loDoc.Inhoud as DhGeInhoud;
            if (loGeo != null)
              ToonGeometrie(loGeo.Container);
            else
              ToonGeometrie(null);
          }
        }
      }
      return true;
    }

    ///<summary>
    /// Initialiseert DhGeom2DViewer
    ///</summary>
    public DhGeom2DViewer()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // The combo index is later used directly as the viewer scale, so items must stay in
      // DhGeSchaalSet index order.
      for (int i = 0; i < DhGeSchaalSet.MaxAantal; i++)
      {
        coSchaalset.Items.Add(DhGeSchaalSet.GeefSchaalNaam(i));
      }
      mHuidigProject = DhConfiguratie.HuidigProject;
      // Buro, Project and DigiHuis base and texture folders, in pairs; ToonInViewer rebuilds this
      // same array when the project changes.
      Viewer2D.Paden = new string[] { 
                  DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Buro), 
                  DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro),
                  DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Project),
                  DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Project),
                  DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.DigiHuis),
                  DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.DigiHuis)
                };

      NaamObjectIn = "DhGeGeometrie";
      NaamObjectUit = "";
      Titel = "2D Viewer";

      mHuidigModel = null;
      // Setting SelectedIndex below fires the change handlers, which would otherwise redraw before
      // any geometry is set.
      mBenDoof = true;
      for (int i = 0; i < 3; i++)
      {
        // Enum values 0 to 2 are added in order, so SelectedIndex equals the enum value;
        // BepaalAfbeeldDefinities relies on this when it casts the index back.
        GebruikerSmaakCombo.Items.Add((GebruikerSmaakType)i);
      }
      GebruikerSmaakCombo.SelectedIndex = 0;

      for (int i = 0; i < 6; i++)
      {
        BouwStatusCombo.Items.Add((BouwStatusInvalshoekType)i);
      }
      // Index 4 selects the BouwStatusInvalshoekType whose value is 4.
      BouwStatusCombo.SelectedIndex = 4;

      mBenDoof = false;
    }
    #region Code gegenereerd door de Windows Form Designer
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

    private Int32 CurrentSchaalset
    {
      get
      {
        // The combo starts with nothing selected, so the first read picks index 0. mBenDoof is
        // raised so the resulting SelectedIndexChanged does not redraw from inside this getter.
        if (this.coSchaalset.SelectedIndex < 0)
        {
          this.mBenDoof = true;
          this.coSchaalset.SelectedIndex = 0;
          this.mBenDoof = false;
        }

        return coSchaalset.SelectedIndex;
      }
    }


    private void InitializeComponent()
    {
      this.coSchaalset = new System.Windows.Forms.ComboBox();
      this.Viewer2D = new Dh2DViewer.Dh2DViewer();
      this.TekstenCheckBox = new System.Windows.Forms.CheckBox();
      this.MaatlijnCheckBox = new System.Windows.Forms.CheckBox();
      this.BouwStatusCombo = new System.Windows.Forms.ComboBox();
      this.GebruikerSmaakCombo = new System.Windows.Forms.ComboBox();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.ModelDefBoom = new DhGeometrieUI.DhGeModelDefinitieBoom();
      this.SlepenLabel = new System.Windows.Forms.Label();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // coSchaalset
      // 
      this.coSchaalset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coSchaalset.ItemHeight = 13;
      this.coSchaalset.Location = new System.Drawing.Point(8, 8);
      this.coSchaalset.Name = "coSchaalset";
      this.coSchaalset.Size = new System.Drawing.Size(135, 21);
      this.coSchaalset.TabIndex = 3;
      this.coSchaalset.SelectedIndexChanged += new System.EventHandler(this.coSchaalset_SelectedIndexChanged);
      // 
      // Viewer2D
      // 
      this.Viewer2D.AchtergrondKleur = System.Drawing.Color.Gray;
      this.Viewer2D.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.Viewer2D.BackColor = System.Drawing.SystemColors.Control;
      this.Viewer2D.Location = new System.Drawing.Point(3, 3);
      this.Viewer2D.Name = "Viewer2D";
      this.Viewer2D.Size = new System.Drawing.Size(272, 285);
      this.Viewer2D.TabIndex = 4;
      this.Viewer2D.ToolsSupplementairVisible = true;
      this.Viewer2D.SelectieVeranderd += new FenleRex.SelectieVeranderdDelegate(this.Viewer2D_SelectieVeranderd);
      // 
      // TekstenCheckBox
      // 
      this.TekstenCheckBox.AutoSize = true;
      this.TekstenCheckBox.Location = new System.Drawing.Point(149, 35);
      this.TekstenCheckBox.Name = "TekstenCheckBox";
      this.TekstenCheckBox.Size = new System.Drawing.Size(65, 17);
      this.TekstenCheckBox.TabIndex = 12;
      this.TekstenCheckBox.Text = "Teksten";
      this.TekstenCheckBox.UseVisualStyleBackColor = true;
      this.TekstenCheckBox.CheckedChanged += new System.EventHandler(this.TekstenCheckBox_CheckedChanged);
      // 
      // MaatlijnCheckBox
      // 
      this.MaatlijnCheckBox.AutoSize = true;
      this.MaatlijnCheckBox.Location = new System.Drawing.Point(8, 35);
      this.MaatlijnCheckBox.Name = "MaatlijnCheckBox";
      this.MaatlijnCheckBox.Size = new System.Drawing.Size(74, 17);
      this.MaatlijnCheckBox.TabIndex = 11;
      this.MaatlijnCheckBox.Text = "Maatlijnen";
      this.MaatlijnCheckBox.UseVisualStyleBackColor = true;
      this.MaatlijnCheckBox.CheckedChanged += new System.EventHandler(this.MaatlijnCheckBox_CheckedChanged);
      // 
      // BouwStatusCombo
      // 
      this.BouwStatusCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.BouwStatusCombo.FormattingEnabled = true;
      this.BouwStatusCombo.Location = new System.Drawing.Point(290, 8);
      this.BouwStatusCombo.Name = "BouwStatusCombo";
      this.BouwStatusCombo.Size = new System.Drawing.Size(146, 21);
      this.BouwStatusCombo.TabIndex = 10;
      this.BouwStatusCombo.SelectedIndexChanged += new System.EventHandler(this.BouwStatusCombo_SelectedIndexChanged);
      // 
      // GebruikerSmaakCombo
      // 
      this.GebruikerSmaakCombo.FormattingEnabled = true;
      this.GebruikerSmaakCombo.Location = new System.Drawing.Point(149, 8);
      this.GebruikerSmaakCombo.Name = "GebruikerSmaakCombo";
      this.GebruikerSmaakCombo.Size = new System.Drawing.Size(135, 21);
      this.GebruikerSmaakCombo.TabIndex = 9;
      this.GebruikerSmaakCombo.SelectedIndexChanged += new System.EventHandler(this.GebruikerSmaakCombo_SelectedIndexChanged);
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.Location = new System.Drawing.Point(8, 58);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.ModelDefBoom);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.Viewer2D);
      this.splitContainer1.Size = new System.Drawing.Size(423, 291);
      this.splitContainer1.SplitterDistance = 141;
      this.splitContainer1.TabIndex = 14;
      // 
      // ModelDefBoom
      // 
      this.ModelDefBoom.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.ModelDefBoom.GeoContainer = null;
      this.ModelDefBoom.Location = new System.Drawing.Point(3, 3);
      this.ModelDefBoom.Name = "ModelDefBoom";
      this.ModelDefBoom.Size = new System.Drawing.Size(135, 285);
      this.ModelDefBoom.TabIndex = 13;
      this.ModelDefBoom.ModelVeranderd += new DhGeometrieUI.DhGeModelDefinitieBoom.ModelVeranderdDelegate(this.ModelDefBoom_ModelVeranderd);
      this.ModelDefBoom.ElementGeselecteerd += new DhGeometrieUI.DhGeModelDefinitieBoom.ElementGeselecteerdDelegate(this.ModelDefBoom_ElementGeselecteerd);
      // 
      // SlepenLabel
      // 
      this.SlepenLabel.AutoSize = true;
      this.SlepenLabel.Location = new System.Drawing.Point(220, 37);
      this.SlepenLabel.Name = "SlepenLabel";
      this.SlepenLabel.Size = new System.Drawing.Size(40, 13);
      this.SlepenLabel.TabIndex = 15;
      this.SlepenLabel.Text = "Slepen";
      this.SlepenLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SlepenLabel_MouseDown);
      // 
      // DhGeom2DViewer
      // 
      this.Controls.Add(this.SlepenLabel);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.TekstenCheckBox);
      this.Controls.Add(this.MaatlijnCheckBox);
      this.Controls.Add(this.BouwStatusCombo);
      this.Controls.Add(this.GebruikerSmaakCombo);
      this.Controls.Add(this.coSchaalset);
      this.MinimumSize = new System.Drawing.Size(300, 140);
      this.Name = "DhGeom2DViewer";
      this.Size = new System.Drawing.Size(439, 352);
      this.Load += new System.EventHandler(this.DhGeom2DViewer_Load);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DhGeom2DViewer_HelpRequested);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private void ToonGeometrie(DhGeGeometrie Geo)
    {
      // Done before the tree and viewer see the geometry, because the tree-to-viewer selection
      // sync matches elements by KoppelId.
      if (Geo != null) Geo.ZetUniekeKoppelIds();

      ModelDefBoom.GeoContainer = Geo;
      ModelDefBoom.Toon();

      DhGe2DModel oModel;
      oModel = ModelDefBoom.HuidigModel as DhGe2DModel;
      // When the tree offers no current 2D model, the first section is shown; with no sections the
      // viewer is cleared.
      if (oModel == null && Geo != null && Geo.Snedes.Count > 0)
      {
        oModel = Geo.Snedes[0];
      }

      mHuidigModel = oModel;

      if (oModel == null)
      {
        Viewer2D.Model = null;
        Viewer2D.ToonModel();
      }
      else
      {
        ToonInViewer(oModel, Geo);
      }
    }
    
    private void ToonInViewer(DhGe2DModel Model, DhGeGeometrie Geo)
    {
      // The path list is rebuilt only when the current project differs from the one it was built
      // for.
      if (mHuidigProject != DhConfiguratie.HuidigProject)
      {
        mHuidigProject = DhConfiguratie.HuidigProject;

        Viewer2D.Paden = new string[] { 
                  DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Buro), 
                  DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro),
                  DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.Project), 
                  DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Project),
                  DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.DigiHuis),
                  DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.DigiHuis)
                };
      }
      // A null Model or Geo fails inside this block as well, and ends in the message box with the
      // viewer cleared.
      try
      {
        DhGe2DModel oModel;
        // The viewer is given the display model derived from Model, not Model itself.
        oModel = Model.GeefAfbeeldModel() as DhGe2DModel;

        BepaalAfbeeldDefinities(oModel, Geo);

        Viewer2D.Model = oModel;
        Viewer2D.AfbeeldDefinities = Geo.AfbeeldDefinities;

        // The scale is the selected scale-set index, taken from CurrentSchaalset.
        Viewer2D.Schaal = CurrentSchaalset; // Om af te schalen

        Viewer2D.ZetZoomGeheel();

        Viewer2D.ToonModel();
      }
      catch(Exception f)
      {
        // Both viewer inputs are reset so it is not left holding a half-assigned model and
        // definitions.
        Viewer2D.AfbeeldDefinities = null;
        Viewer2D.Model = null;
        MessageBox.Show(f.Message, "Fout bij het afbeelden in de 2D-viewer");
      }
    }

    private void BepaalAfbeeldDefinities(DhGeElementen GeoModel, DhGeGeometrie GeoContainer)
    {
      // A null model is left untouched.
      if (GeoModel != null)
      {
        DhGeInvalshoek oKijkInvalsHoek = new DhGeInvalshoek(DimensieType.Dimensie2D);

        if (GeoModel is DhGe2DModel)
        {
          DhGe2DModel oModel;

          oModel = GeoModel as DhGe2DModel;

          SnedeType loSnede;
          // For a 2D model, the viewing direction comes from the section type of its section
          // plane.
          loSnede = DhGe2DModel.BasisVlakNaarSnede(oModel.SnedeVlak);
          oKijkInvalsHoek.ZetKijkwijze(loSnede);
        }

        oKijkInvalsHoek.GebruikerSmaak = (GebruikerSmaakType)GebruikerSmaakCombo.SelectedIndex;
        oKijkInvalsHoek.BouwStatusInvalshoek = (BouwStatusInvalshoekType)BouwStatusCombo.SelectedIndex;

        DhModel oObjModel;

        oObjModel = GeefHuidigObjectModel();

        // Without an open object document, style ids come from the geometry's own definitions.
        // With one, the open material object (if any) is applied first, and then the definition
        // manager resolves against the object model.
        if (oObjModel == null)
        {
          GeoModel.ZetStijlObjectIdsUitDef(GeoContainer, oKijkInvalsHoek);
        }
        else
        {
          DhDbObject loMatObj = Dialoog.GeefHuidig("DhGeoMatObject") as DhDbObject;

          if (loMatObj != null)
            DhAfbeeldDefinitieBeheerder.ZetMateriaal(GeoModel, loMatObj.ObjectId);

          DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(GeoModel, GeoContainer, oKijkInvalsHoek, oObjModel);
        }
      }
    }

    private DhModel GeefHuidigObjectModel()
    {
      DhObjectDocument oObjectDocument;

      oObjectDocument = Dialoog.GeefHuidig("DhObjectDocument") as DhObjectDocument;
      if (oObjectDocument == null)
        return null;
      return oObjectDocument.Inhoud as DhModel;
    }

    private void GebruikerSmaakCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
      DhGeGeometrie oGeo;

      oGeo = this.ObjectIn as DhGeGeometrie;
      // Both option combos redraw the current model with new display definitions, but only after
      // construction and once a geometry is shown.
      if (mBenDoof || oGeo == null)
        return;

      ToonInViewer(mHuidigModel, oGeo);
    }

    private void BouwStatusCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
      DhGeGeometrie oGeo;

      oGeo = this.ObjectIn as DhGeGeometrie;
      if (mBenDoof || oGeo == null)
        return;

      ToonInViewer(mHuidigModel, oGeo);
    }

    private void coSchaalset_SelectedIndexChanged(object sender, EventArgs e)
    {
      // A scale change only rescales and redraws; display definitions are not recomputed.
      if (!mBenDoof)
      {
        Viewer2D.Schaal = CurrentSchaalset;
        Viewer2D.ToonModel();
      }
    }

    private void MaatlijnCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      // Each check box toggles one flag bit in the viewer's element filter and leaves the other
      // bits alone.
      if (MaatlijnCheckBox.Checked)
        Viewer2D.ElementFilter |= FenleRex.ElementFilters.Maatelementen;
      else
        Viewer2D.ElementFilter &= ~FenleRex.ElementFilters.Maatelementen;
      Viewer2D.ToonModel();
    }

    private void TekstenCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (TekstenCheckBox.Checked)
        Viewer2D.ElementFilter |= FenleRex.ElementFilters.Tekstelementen;
      else
        Viewer2D.ElementFilter &= ~FenleRex.ElementFilters.Tekstelementen;
      Viewer2D.ToonModel();
    }

    private void DhGeom2DViewer_Load(object sender, EventArgs e)
    {

    }

    private void ModelDefBoom_ModelVeranderd(object sender, DhGeElementen Model)
    {
      // Tree changes to anything other than a 2D model are ignored.
      if (Model is DhGe2DModel)
      {
        DhGeGeometrie oGeo;

        oGeo = ModelDefBoom.GeoContainer as DhGeGeometrie;
        mHuidigModel = Model as DhGe2DModel;
        ToonInViewer(mHuidigModel, oGeo);
      }
    }

    private void ModelDefBoom_ElementGeselecteerd(object sender, DhGeElement Element)
    {
      DhGeObjectIds oSelectie;

      oSelectie = new DhGeObjectIds();
      // A null element clears the viewer selection.
      if (Element == null)
      {
        Viewer2D.Selectie = oSelectie;
        Viewer2D.ToonModel();
        return;
      }
      oSelectie.Add(Element.KoppelId);

      // Only elements that belong directly to a 2D model are highlighted; other elements leave the
      // viewer selection as it is.
      if (Element.Parent is DhGe2DModel)
      {
        Viewer2D.Selectie = oSelectie;
        Viewer2D.ToonModel();
      }
    }

    /// <summary>
    /// Help request exports the shown section: after a save dialog, it writes a new geometry file
    /// that holds the current section, all model definitions and the display definitions.
    /// </summary>
    private void DhGeom2DViewer_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      DhGeGeometrie oGeo;
      SaveFileDialog loSaveFileDialog;
      string lsBestand;

      oGeo = this.ObjectIn as DhGeGeometrie;
      loSaveFileDialog = new SaveFileDialog();

      loSaveFileDialog.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhGeometrie);
      loSaveFileDialog.InitialDirectory = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.Buro);
      lsBestand = "";
      if (oGeo != null)
      {
        DhGeDocument oDoc;
        oDoc = Dialoog.GeefHuidig("DhGeDocument") as DhGeDocument;
        if (oDoc != null)
          lsBestand = DhBestandsSysteem.GeefVolledigPad(oDoc.BestandsNaam);
      }
      // The proposed name is the open document path followed by an underscore and the model name.
      if (mHuidigModel != null)
      {
        string lsNaam;

        lsNaam = mHuidigModel.GeefInfo("naam");

        lsBestand = lsBestand + "_" + lsNaam;
      }

      if (lsBestand != "")
      {
        if (File.Exists(lsBestand))
          loSaveFileDialog.FileName = lsBestand;
        else
          if (Directory.Exists(Path.GetDirectoryName(lsBestand)))
          loSaveFileDialog.InitialDirectory = Path.GetDirectoryName(lsBestand);
      }

      loSaveFileDialog.CheckFileExists = false;
      loSaveFileDialog.CheckPathExists = false;
      loSaveFileDialog.OverwritePrompt = false;
      if (loSaveFileDialog.ShowDialog() == DialogResult.OK)
      {
        DhGeGeometrie oOutputGeo;

        oOutputGeo = new DhGeGeometrie();

        if (oGeo != null)
        {
          oOutputGeo.AfbeeldDefinities = oGeo.AfbeeldDefinities;
          oOutputGeo.ModelDefinities.AddRange(oGeo.ModelDefinities);
          // Only the section on screen is copied, not every section of the input.
          oOutputGeo.Snedes.Add(mHuidigModel);

          IDhGeModelDefinitie oModelDef;

          oModelDef = oOutputGeo.ModelDefinities.GetFirst();
          // Each model definition's elements get display definitions worked out against the output
          // geometry, using the current combo choices.
          while (oModelDef !=null)
          {
            BepaalAfbeeldDefinities(oModelDef.Elementen, oOutputGeo);
            oModelDef = oOutputGeo.ModelDefinities.GetNext();
          }
        }

        DhGeDocument oDoc;
        oDoc = new DhGeDocument();
        oDoc.ForceerBestandsNaam(loSaveFileDialog.FileName);
        DhGeInhoud oInhoud;
        oInhoud = new DhGeInhoud();
        oDoc.Inhoud = oInhoud;
        oInhoud.Container = (oGeo != null) ? oOutputGeo : oGeo;

        oDoc.Opslaan();
      }
    }

    private void Viewer2D_SelectieVeranderd(object sender, FenleRex.SelectieVeranderdEventArgs e)
    {
      DhGeObjectIds oSel;
      oSel = e.Selectie;
      // Only the first selected id is mirrored in the tree.
      if (oSel.Count > 0)
      {
        ModelDefBoom.SelecteerElement(this.mHuidigModel, oSel[0]);
      }
    }

    private void SlepenLabel_MouseDown(object sender, MouseEventArgs e)
    {
      if (this.ObjectIn is DhGeGeometrie)
      {
        DhGeGeometrie loGeometrie = this.ObjectIn as DhGeGeometrie;

        Int32 loInd = 0;
        // The current section is moved to the front for the saved file and put back afterwards.
        // For example, with [A,B,C] and C current: Insert(0,C) gives [C,A,B,C], and RemoveAt(3)
        // gives [C,A,B]. The restore below does Insert(3,C) to give [C,A,B,C], then RemoveAt(0) to
        // give [A,B,C].
        if (mHuidigModel != null)
        {
          loInd = loGeometrie.Snedes.IndexOf(mHuidigModel);
          if (loInd < 0)
          {
            MessageBox.Show("Snede kwijt!");
            return;
          }
          if (loInd != 0)
          { // huidige snede naar voren plaatsen.
            loGeometrie.Snedes.Insert(0, loGeometrie.Snedes[loInd]);
            loGeometrie.Snedes.RemoveAt(loInd + 1);
          }
        }

        DhGeInhoud loTempGeo = new DhGeInhoud();
        loTempGeo.Container = loGeometrie;
        DhGeDocument loTempDoc = new DhGeDocument();
        loTempDoc.Inhoud = loTempGeo;
        // A fixed name in the temp folder, so each drag writes over the previous file.
        string loTempFile = Path.Combine(Path.GetTempPath(), "DhGeometrieUI.DhGeom2DViewer.SlepenLabel_MouseDown.dhg");
        loTempDoc.BestandsNaam = loTempFile;
        loTempDoc.Opslaan();

        if (loInd > 0)
        { // zet de oorspronkelijke terug.
          loGeometrie.Snedes.Insert(loInd + 1, loGeometrie.Snedes[0]);
          loGeometrie.Snedes.RemoveAt(0);
        }

        StringCollection loBestanden = new StringCollection();
        loBestanden.Add(loTempDoc.BestandsNaam);
        DataObject loData = new DataObject();
        loData.SetFileDropList(loBestanden);
        // The saved file is offered as a file-drop copy, so drop targets receive a geometry file
        // path.
        this.SlepenLabel.DoDragDrop(loData, DragDropEffects.Copy);
      }
    }
  }
}
