/*
 * Edits one parametrise operation, the first entry of the DhReOperaties input, through four
 * expression boxes and a grid of variable mappings. Toon and a DhAktieParametriseerWijzigen action
 * copy the operation into the controls, and a DhAktieOpnemen action writes the controls back.
 * Dropping a recipe variable or a file, or picking a document with the button, rebuilds the
 * operation's mapping list from the parameters of a geometry, specification rules or display
 * style. Each rebuild raises a DhAktieParametriseerWijzigen through OnAktie carrying a copy of the
 * prior operation and the changed one. Grid selection is forwarded to the DhWinControl two levels
 * up, which may veto it.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using DhAfbeeldstijl;
using DhAlfaGeometrie;
using LorsaLin;
using DhBasisUI;
using BelroRia;
using EldaRio;
using DhDocument;
using DhDocumentUI;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGrid;
using FenteNia;


namespace FenteNiaUI
{
  public class OperatieParametriseerControl : DhWinControl
  {
    private System.Windows.Forms.Label label6;
    private FenteNiaExpressieTextBox ParametriseerInstantieTextBox;
    private System.Windows.Forms.Label label5;
    private FenteNiaExpressieTextBox ParametriseerDefinitieTextBox;
    private System.Windows.Forms.Label label4;
    private DhVarMappingGrid VarMapping;
    private Button InlezenButton;
    private Label label1;
    private FenteNiaExpressieTextBox WaardeVerzamelingTextBox;
    private Label label2;
    private FenteNiaExpressieTextBox ParameterVerzamelingTextBox;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// While true, both grid selection handlers return at once, so the info control is neither
    /// asked nor updated.
    /// </summary>
    private bool mBenDoof = false;

    #region Fundamentals

    //
    // Toon operatiedialoog
    //
    public override void Toon()
    {
      // The operation is always taken as element 0 of the input collection; any other type there
      // yields null.
      DhReOperatieParametriseer OperatiePar = ((DhReOperaties) ObjectIn)[0] as DhReOperatieParametriseer;

      OperatieNaarDialoog(OperatiePar);

    }

    /// <summary>
    /// Only DhAktieOpnemen does work: it reads the operation and the current mapping from the
    /// after-action context under the keys shown and returns whether writing back succeeded. Every
    /// other action returns true.
    /// </summary>
    public override bool VoerAktieUit(DhAktieObject Aktie)
    {
      if (Aktie is DhAktieOpnemen)
      {
        DhContext Context = Aktie.NaAktie as DhContext;
        DhReOperatieParametriseer OperatiePar = ((DhReOperaties) Context["DhReOperaties"])[0] as DhReOperatieParametriseer;
        DhReVariabeleMapping VarMap = Context["DhReVariabeleMapping"] as DhReVariabeleMapping;
        return DialoogNaarOperatie(OperatiePar, VarMap);
      }
      else
        return true;
    }

    /// <summary>
    /// An inserted or removed DhReVariabeleMapping changes one grid row. A parametrise change
    /// reloads the whole dialog from NaAktie, which is the operation the Verander methods below put
    /// there.
    /// </summary>
    public override void VerwerkAktieVisueel(DhAktieObject Aktie)
    {
      if (Aktie is DhAktieInvoegen)
      {
        DhAktieInvoegen AktieInFo = Aktie as DhAktieInvoegen;
        if (AktieInFo.InTeVoegen is DhReVariabeleMapping)
        {
          ParameterInvoegen(AktieInFo.InTeVoegen as DhReVariabeleMapping);
          return;
        }
      }
      else if (Aktie is DhAktieVerwijderen)
      {
        DhAktieVerwijderen AktieOutFo = Aktie as DhAktieVerwijderen;
        if (AktieOutFo.TeVerwijderen is DhReVariabeleMapping)
        {
          ParameterVerwijderen(AktieOutFo.TeVerwijderen as DhReVariabeleMapping);
          return;
        }
      }
      else if (Aktie is DhAktieParametriseerWijzigen)
      {
        OperatieNaarDialoog(Aktie.NaAktie as DhReOperatieParametriseer);
      }
    }

    public OperatieParametriseerControl()
    {
      InitializeComponent();
      mBenDoof = false;
    }

    #endregion Fundamentals

    #region Componentcode
    #region Winformulier componentcode beheer

    /// <summary>
    /// Opruimen van alle gebruikte resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Only the definition box handles DragDrop, for recipe variables. The control itself accepts
    /// file drops, and the grid's selection events go to VoorSelectie and NaSelectie.
    /// </summary>
    private void InitializeComponent() {
      this.label6 = new System.Windows.Forms.Label();
      this.ParametriseerInstantieTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.ParametriseerDefinitieTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.InlezenButton = new System.Windows.Forms.Button();
      this.VarMapping = new FenteNiaUI.DhVarMappingGrid();
      this.label1 = new System.Windows.Forms.Label();
      this.WaardeVerzamelingTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.ParameterVerzamelingTextBox = new FenteNiaUI.FenteNiaExpressieTextBox();
      this.SuspendLayout();
      // 
      // label6
      // 
      this.label6.Location = new System.Drawing.Point(8, 64);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(64, 16);
      this.label6.TabIndex = 15;
      this.label6.Text = "Instantie:";
      // 
      // ParametriseerInstantieTextBox
      // 
      this.ParametriseerInstantieTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ParametriseerInstantieTextBox.Location = new System.Drawing.Point(8, 80);
      this.ParametriseerInstantieTextBox.Name = "ParametriseerInstantieTextBox";
      this.ParametriseerInstantieTextBox.OverschrijfBijDrop = true;
      this.ParametriseerInstantieTextBox.Size = new System.Drawing.Size(192, 20);
      this.ParametriseerInstantieTextBox.TabIndex = 14;
      // 
      // label5
      // 
      this.label5.Location = new System.Drawing.Point(8, 24);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(64, 16);
      this.label5.TabIndex = 13;
      this.label5.Text = "Definitie:";
      // 
      // ParametriseerDefinitieTextBox
      // 
      this.ParametriseerDefinitieTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ParametriseerDefinitieTextBox.Location = new System.Drawing.Point(8, 40);
      this.ParametriseerDefinitieTextBox.Name = "ParametriseerDefinitieTextBox";
      this.ParametriseerDefinitieTextBox.OverschrijfBijDrop = true;
      this.ParametriseerDefinitieTextBox.Size = new System.Drawing.Size(192, 20);
      this.ParametriseerDefinitieTextBox.TabIndex = 12;
      this.ParametriseerDefinitieTextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.ParametriseerDefinitieTextBox_DragDrop);
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(8, 8);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(120, 16);
      this.label4.TabIndex = 11;
      this.label4.Text = "Parametriseer";
      // 
      // InlezenButton
      // 
      this.InlezenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.InlezenButton.Location = new System.Drawing.Point(90, 11);
      this.InlezenButton.Name = "InlezenButton";
      this.InlezenButton.Size = new System.Drawing.Size(111, 23);
      this.InlezenButton.TabIndex = 21;
      this.InlezenButton.Text = "Parameters inlezen";
      this.InlezenButton.UseVisualStyleBackColor = true;
      this.InlezenButton.Click += new System.EventHandler(this.InlezenButton_Click);
      // 
      // VarMapping
      // 
      this.VarMapping.AllowDrop = true;
      this.VarMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.VarMapping.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.VarMapping.Location = new System.Drawing.Point(8, 187);
      this.VarMapping.MultiselectieToestaan = false;
      this.VarMapping.Name = "VarMapping";
      this.VarMapping.NullTekst = "<geen waarde>";
      this.VarMapping.Size = new System.Drawing.Size(192, 113);
      this.VarMapping.TabIndex = 20;
      this.VarMapping.SelectieVeranderend += new DhGrid.DhBasisGrid.SelectieVeranderendDelegate(this.VoorSelectie);
      this.VarMapping.SelectieVeranderd += new DhGrid.DhBasisGrid.SelectieVeranderdDelegate(this.NaSelectie);
      this.VarMapping.DragDrop += new System.Windows.Forms.DragEventHandler(this.VarMapping_DragDrop);
      this.VarMapping.DragEnter += new System.Windows.Forms.DragEventHandler(this.VarMapping_DragEnter);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 145);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(225, 16);
      this.label1.TabIndex = 19;
      this.label1.Text = "Waarde verzameling (optioneel): ";
      // 
      // WaardeVerzamelingTextBox
      // 
      this.WaardeVerzamelingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.WaardeVerzamelingTextBox.Location = new System.Drawing.Point(8, 161);
      this.WaardeVerzamelingTextBox.Name = "WaardeVerzamelingTextBox";
      this.WaardeVerzamelingTextBox.OverschrijfBijDrop = true;
      this.WaardeVerzamelingTextBox.Size = new System.Drawing.Size(192, 20);
      this.WaardeVerzamelingTextBox.TabIndex = 20;
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(8, 105);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(225, 16);
      this.label2.TabIndex = 17;
      this.label2.Text = "Parameter verzameling (optioneel):";
      // 
      // ParameterVerzamelingTextBox
      // 
      this.ParameterVerzamelingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ParameterVerzamelingTextBox.Location = new System.Drawing.Point(8, 121);
      this.ParameterVerzamelingTextBox.Name = "ParameterVerzamelingTextBox";
      this.ParameterVerzamelingTextBox.OverschrijfBijDrop = true;
      this.ParameterVerzamelingTextBox.Size = new System.Drawing.Size(192, 20);
      this.ParameterVerzamelingTextBox.TabIndex = 18;
      // 
      // OperatieParametriseerControl
      // 
      this.AllowDrop = true;
      this.Controls.Add(this.label1);
      this.Controls.Add(this.WaardeVerzamelingTextBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.ParameterVerzamelingTextBox);
      this.Controls.Add(this.InlezenButton);
      this.Controls.Add(this.VarMapping);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.ParametriseerInstantieTextBox);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.ParametriseerDefinitieTextBox);
      this.Controls.Add(this.label4);
      this.Name = "OperatieParametriseerControl";
      this.MinimumSize = new System.Drawing.Size(0, 160);
      this.Size = new System.Drawing.Size(208, 303);
      this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OperatieParametriseerControl_DragDrop);
      this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OperatieParametriseerControl_DragEnter);
      this.ResumeLayout(false);
    }
    #endregion Winformulier componentcode beheer
    #endregion Componentcode

    #region Grid eventafhandeling

    //
    // Controleer of datarij gewijzigd kan worden
    //
    private void VoorSelectie(object sender, GridSelectieCancelArgs e)
    {
      if (mBenDoof)
        return;

      // The veto is delegated: the info control's Cancel decision is copied onto the grid's args,
      // so a cancel keeps the current row selected.
      CancelEventArgs args = new CancelEventArgs();
      GeefInfoControl().OnBeforeSelection(args);
      e.Cancel = args.Cancel;
    }

    //
    // Voer wijziging van datarij door in recept
    //
    private void NaSelectie(object sender, GridSelectieArgs Args)
    {
      if (mBenDoof)
        return;

      DhWinControl InfoControl = GeefInfoControl();
      InfoControl.NaamObjectUit = "DhReVariabeleMapping";
      // The grid row is first converted to a record index, and that record's mapping becomes the
      // info control's output object under the name DhReVariabeleMapping.
      InfoControl.ObjectUit = VarMapping.GeefVarMap(VarMapping.VanRijNaarRecordIndex(Args.ActieveRij));

      EventArgs args = new EventArgs();
      InfoControl.OnAfterSelection(args);
    }


    #endregion Grid eventafhandeling

    #region Drag & Drop

    private void VarMapping_DragDrop(object sender, DragEventArgs e)
    {

    }

    private void VarMapping_DragEnter(object sender, DragEventArgs e)
    {

    }

    /// <summary>
    /// The dragged variable supplies only its name; the value is looked up by that name in the
    /// current recipe's variables, and an unknown name does nothing.
    /// </summary>
    private void ParametriseerDefinitieTextBox_DragDrop(object sender, DragEventArgs e)
    {
      DhReVariabele Varia = DhBasisKlembord.DragDropRead(e.Data) as DhReVariabele;
      if (Varia == null)
        return;
      DhReVariabele DhVariabele = (Dialoog.GeefHuidig("DhReRecept") as DhReRecept).Variabelen[Varia.Naam];
      if (DhVariabele != null)
      {
        DhGeometrie.DhGeGeometrie Geo = null;
        DhBestekRegels BestekRegels = null;

        // A geometry or rule set is used directly; a document reference is unwrapped by document
        // type, and other value kinds leave both Geo and BestekRegels null.
        if (DhVariabele.Waarde is DhGeometrie.DhGeGeometrie)
          Geo = DhVariabele.Waarde as DhGeometrie.DhGeGeometrie;
        else if (DhVariabele.Waarde is DhBestekRegels)
          BestekRegels = DhVariabele.Waarde as DhBestekRegels;
        else if (DhVariabele.Waarde is DhDocument.DhBasisDocumentReferentie)
        {
          DhDocument.DhBasisDocumentReferentie doc = DhVariabele.Waarde as DhDocument.DhBasisDocumentReferentie;
          if (doc.Document is DhGeometrie.DhGeDocument)
          {
            DhGeometrie.DhGeInhoud inhoud = (doc.Document as DhGeometrie.DhGeDocument).Inhoud as DhGeometrie.DhGeInhoud;
            if (inhoud != null)
              Geo = inhoud.Container;
          }
          else if (doc.Document is BelroRiaDocument)
            BestekRegels = (doc.Document as BelroRiaDocument).Inhoud as DhBestekRegels;
        }

        // Geo and BestekRegels are set in exclusive branches, and each method ignores null, while
        // the geometry and display-style methods split on BevatGeometrie. So at most one action is
        // raised per drop.
        VeranderGeoParameters(Geo);
        VeranderBestekParameters(BestekRegels);
        VeranderAfbeeldstijlParameters(Geo);
      }
    }

    /// <summary>
    /// Only the first dropped file's extension is checked, lower-cased so ".DHG" matches too;
    /// anything else keeps the effect at None.
    /// </summary>
    private void OperatieParametriseerControl_DragEnter(object sender, DragEventArgs e)
    {
      IDataObject da = e.Data;

      // This event handler enables copy as a drag-and-drop effect for supported files.
      e.Effect = DragDropEffects.None;

      if (da.GetDataPresent(DataFormats.FileDrop))
      {
        String[] unneededargs = (e.Data.GetData(DataFormats.FileDrop) as String[]);
        if (unneededargs.Length > 0)
        {
          string ext = Path.GetExtension(unneededargs[0]).ToLower();
          if ((ext == ".dhg") || (ext == ".dha") || (ext == ".xml"))
          {       
            e.Effect = DragDropEffects.Copy;
          }
        }
      }
    }

    /// <summary>
    /// WinForms delivers this only after DragEnter set a non-None effect, so the first file already
    /// has one of the three accepted extensions. It is loaded as a geometry document and passed to
    /// both methods, and BevatGeometrie decides which of them acts.
    /// </summary>
    private void OperatieParametriseerControl_DragDrop(object sender, DragEventArgs e)
    {
      // If the data is a file
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        String[] unneededargs = (e.Data.GetData(DataFormats.FileDrop) as String[]);
        if (unneededargs.Length > 0)
        {
          DhGeometrie.DhGeGeometrie Geo = null;
          DhGeDocument GeoDoc = new DhGeDocument();
          GeoDoc.ForceerBestandsNaam(unneededargs[0]);
          DhGeInhoud Inhoud = GeoDoc.Inhoud as DhGeInhoud;
          if (Inhoud != null)
            Geo = Inhoud.Container;

          VeranderGeoParameters(Geo);
          VeranderAfbeeldstijlParameters(Geo);
        }
      }
    }

    #endregion

    #region Parametriseer inlezen

    /// <summary>
    /// If MaakOpname fails the dialog is never opened. The chosen document can fill any of three
    /// context keys, and each one present is handled on its own, so one pick may raise several
    /// actions.
    /// </summary>
    private void InlezenButton_Click(object sender, EventArgs e)
    {
      if (!this.Dialoog.MaakOpname())
        return;

      DhDocumentOnderwerp DocumentOnderwerp = DhRegistratie.GeefOnderwerp("DhDocumentUI.DhDocumentOnderwerp") as DhDocumentOnderwerp;
      DhDocumentFilter Filter = new DhDocumentFilter();
      string Titel = "Selecteer het afbeeldstijl, bestek of geometrie bestand";
      Filter.GeometrieMag = true;
      Filter.AfbeeldstijlMag = true;
      Filter.BestekMag = true;

      DhContext Context = new DhContext();
      if (DocumentOnderwerp.OpenDocument(Filter, Titel, true, false, false, Context))
      {
        DhGeometrie.DhGeDocument GeoDoc = Context["DhGeDocument"] as DhGeometrie.DhGeDocument;
        if (GeoDoc != null)
        {
          DhGeometrie.DhGeGeometrie Geo = null;
          DhGeometrie.DhGeInhoud Inhoud = GeoDoc.Inhoud as DhGeometrie.DhGeInhoud;
          if (Inhoud != null)
            Geo = Inhoud.Container;

          VeranderGeoParameters(Geo);
        }

        BelroRiaDocument BestekDoc = Context["BelroRiaDocument"] as BelroRiaDocument;
        if (BestekDoc != null)
        {
          DhBestekRegels BestekRegels = BestekDoc.Inhoud as DhBestekRegels;
          VeranderBestekParameters(BestekRegels);
        }

        DhAfbeeldstijlDocument StijlDoc = Context["DhAfbeeldstijlDocument"] as DhAfbeeldstijl.DhAfbeeldstijlDocument;
        if (StijlDoc != null)
        {
          DhGeometrie.DhGeGeometrie Geo = null;
          // A display-style document's content is read as geometry content too, so its container
          // goes to the display-style path, which acts only when BevatGeometrie is false.
          DhGeometrie.DhGeInhoud Inhoud = StijlDoc.Inhoud as DhGeometrie.DhGeInhoud;
          if (Inhoud != null)
            Geo = Inhoud.Container;

          VeranderAfbeeldstijlParameters(Geo);
        }
      }        
    }
    #endregion

    #region Xml
    /// <summary>
    /// Writes format version 1, the column count and one KolomBreedte per grid column, in column
    /// order.
    /// </summary>
    public override void XmlWrite(XmlTextWriter xmlOut)
    {
      base.XmlWriteIntro(xmlOut);

      int lVersie = 1;
      //
      // Variabelematgrid
      //
      xmlOut.WriteStartElement("GridKolomBreedten");
      xmlOut.WriteAttributeString("Versie", lVersie.ToString());
      int lKolommen = VarMapping.AantalKolommen;
      xmlOut.WriteAttributeString("Aantal", lKolommen.ToString());

      for (int k = 0; k < lKolommen; k++)
      {
        int lBreedte = VarMapping.GeefKolomBreedte(k);
        xmlOut.WriteElementString("KolomBreedte", lBreedte.ToString());
      }

      xmlOut.WriteEndElement();

      // Only one element is started here, so these two calls close elements that were already open
      // on entry.
      xmlOut.WriteEndElement();
      xmlOut.WriteEndElement();
    }

    /// <summary>
    /// Reads child elements deeper than the starting element until the reader leaves that depth.
    /// The non-short-circuit &amp; still evaluates the depth test after a failed Read.
    /// </summary>
    public override void XmlRead(XmlTextReader xmlIn)
    {
      if (!base.XmlReadIntro(xmlIn))
        return;

      xmlIn.Read();

      if (!xmlIn.IsEmptyElement)
      {
        int diepte = xmlIn.Depth;
        while (xmlIn.Read() & (xmlIn.Depth > diepte))
        {
          if (xmlIn.Name == "GridKolomBreedten")
          {
            //
            // Variabelematgrid
            //
            int lKolommen = Convert.ToInt32(xmlIn.GetAttribute("Aantal"));

            // Stored widths are read in order, but check-box (Vink) columns are always set to 20.
            // Example: Aantal 3, stored 50, 80, 60, column 0 a Vink column, giving widths 20, 80,
            // 60.
            for (int m = 0; m < lKolommen; m++)
            {
              int lBreedte = Convert.ToInt32(xmlIn.ReadElementString());
              if (VarMapping.GeefCelSoort(m) == CelSoorten.Vink)
                VarMapping.ZetKolomBreedte(m, 20);
              else
                VarMapping.ZetKolomBreedte(m, lBreedte);
            }
          }
        }
      }
      xmlIn.Read();
    }
    #endregion Xml

    #region Arrangeer operatie parametriseer

    # region Huidige recept managen

    /// <summary>
    /// The four texts are always copied. The mapping is read from the grid only when the context
    /// supplied one; otherwise the result is true.
    /// </summary>
    private bool DialoogNaarOperatie(DhReOperatieParametriseer OperatiePar, DhReVariabeleMapping VarMap)
    {
      OperatiePar.VarDefinitie = ParametriseerDefinitieTextBox.Text;
      OperatiePar.VarInstantie = ParametriseerInstantieTextBox.Text;
      OperatiePar.ParameterVerzameling = ParameterVerzamelingTextBox.Text;
      OperatiePar.WaardeVerzameling = WaardeVerzamelingTextBox.Text;

      if (VarMap == null)
        return true;
      return (VarMapping.LeesVarMap(VarMap));
    }

    /// <summary>
    /// After loading, the info control's output is cleared to null and OnAfterSelection raised, so
    /// it shows no mapping until a row is selected.
    /// </summary>
    private void OperatieNaarDialoog(DhReOperatieParametriseer OperatiePar)
    {
      ParametriseerDefinitieTextBox.Text = OperatiePar.VarDefinitie;
      ParametriseerInstantieTextBox.Text = OperatiePar.VarInstantie;
      ParameterVerzamelingTextBox.Text = OperatiePar.ParameterVerzameling;
      WaardeVerzamelingTextBox.Text = OperatiePar.WaardeVerzameling;
      VarMapping.VarMaps = OperatiePar.VarMapping;
      VarMapping.Toon();

      DhWinControl InfoControl = GeefInfoControl();
      InfoControl.NaamObjectUit = "DhReVariabeleMapping";
      InfoControl.ObjectUit = null;

      EventArgs args = new EventArgs();
      InfoControl.OnAfterSelection(args);
    }

    #endregion Huidige recept managen

    #region Voeg operaties uit standaard menu(tbv echte invoeging)

    private void ParameterInvoegen(DhReVariabeleMapping VarMap)
    {
      VarMapping.VoegRijToe(VarMap);
    }

    #endregion Voeg operaties uit standaard menu

    #region Verwijder operaties uit standaard menu(tbv echte verwijdering)

    private void ParameterVerwijderen(DhReVariabeleMapping VarMap)
    {
      VarMapping.VerwijderVarMap(VarMap);
    }

    #endregion Verwijder operaties uit standaard menu 

    #region Info laten lezen

    private DhWinControl GeefInfoControl()
    {
      // Callers dereference the result directly, so the control must sit two levels below a
      // DhWinControl.
      return (Parent.Parent) as DhWinControl;
    }
    #endregion Info laten lezen

    #region Veranderingen geometrie of bestek

    /// <summary>
    /// Acts only for geometry that BevatGeometrie reports as containing geometry. The copy is taken
    /// before any edit, and it gets the live operation's ObjectId so the old and new states name
    /// the same operation.
    /// </summary>
    private void VeranderGeoParameters(DhGeometrie.DhGeGeometrie Geo)
    {
      if (Geo != null)
      {      
        if (Geo.BevatGeometrie)
        {
          DhAktieParametriseerWijzigen WijzigAktie = new DhAktieParametriseerWijzigen();
          DhReOperatieParametriseer OperatiePar = (ObjectIn as DhReOperaties)[0] as DhReOperatieParametriseer;
          WijzigAktie.OudeOperatie = OperatiePar.Copy() as FenteNia.DhReOperatieParametriseer;
          WijzigAktie.OudeOperatie.ObjectId = OperatiePar.ObjectId;

          //Controleer eerst de bestaande parameters, kijk of ze wel nog voorkomen, verwijder ze anders uit de lijst
          for (int rijnr = OperatiePar.VarMapping.Count - 1; rijnr >= 0; rijnr--)
          {
            if (Geo.Parameters[OperatiePar.VarMapping[rijnr].Bron] == null)
              OperatiePar.VarMapping.RemoveAt(rijnr);
          }

          //Controleer de geometrieparameters, kijk of ze wel nog voorkomen in de lijst, voeg ze anders toe
          for (int j = 0; j < Geo.Parameters.Count; j++)
          {
            DhGeometrie.DhGeParameter Parameter = Geo.Parameters[j];
            // Missing parameters are added with their current value as text, or an empty string
            // when the value is null.
            if (OperatiePar.VarMapping.IndexOf(Parameter.Naam) < 0)
            {
              string waarde;

              if (Parameter.Waarde == null)
                waarde = "";
              else
                waarde = LorsaLin.DhWaarde.WaardeToString(Parameter.WaardeType, Parameter.Waarde);

              OperatiePar.VarMapping.Add(Parameter.Naam, waarde);
            }
          }
          // The list was edited in place on the operation held by ObjectIn. The grid is not
          // refreshed here, only when the action comes back through VerwerkAktieVisueel.
          WijzigAktie.NaAktie = OperatiePar;

          DhAktieEventArgs AktieArgs = new DhAktieEventArgs();
          AktieArgs.Aktie = WijzigAktie;
          OnAktie(this, AktieArgs);
        }
      }
    }

    /// <summary>
    /// Same prune-then-add pass as the geometry version, over the rule set's variables, but new
    /// rows always get an empty value.
    /// </summary>
    private void VeranderBestekParameters(DhBestekRegels BestekRegels)
    {
      if (BestekRegels != null)
      {
        DhAktieParametriseerWijzigen WijzigAktie = new DhAktieParametriseerWijzigen();
          DhReOperatieParametriseer OperatiePar = (ObjectIn as DhReOperaties)[0] as DhReOperatieParametriseer;
          WijzigAktie.OudeOperatie = OperatiePar.Copy() as FenteNia.DhReOperatieParametriseer;
          WijzigAktie.OudeOperatie.ObjectId = OperatiePar.ObjectId;

        //Controleer eerst de bestaande parameters, kijk of ze wel nog voorkomen, verwijder ze anders uit de lijst
        for (int rijnr = OperatiePar.VarMapping.Count - 1; rijnr >= 0; rijnr--)
        {
          if (BestekRegels.Variabelen[OperatiePar.VarMapping[rijnr].Bron] == null)
            OperatiePar.VarMapping.RemoveAt(rijnr);
        }

        //Controleer de bestekparameters, kijk of ze wel nog voorkomen in de lijst, voeg ze anders toe
        for (int j = 0; j < BestekRegels.Variabelen.Count; j++)
        {
          DhBasisVariabele Parameter = BestekRegels.Variabelen[j];
          if (OperatiePar.VarMapping.IndexOf(Parameter.Naam) < 0)
            OperatiePar.VarMapping.Add(Parameter.Naam, "");
        }
        WijzigAktie.NaAktie = OperatiePar;

        DhAktieEventArgs AktieArgs = new DhAktieEventArgs();
        AktieArgs.Aktie = WijzigAktie;
        OnAktie(this, AktieArgs);
      }
    }

    /// <summary>
    /// Runs only when BevatGeometrie is false; parameters come from the display definitions, and
    /// new rows get a null value rather than an empty string.
    /// </summary>
    private void VeranderAfbeeldstijlParameters(DhGeometrie.DhGeGeometrie Geo)
    {
      if (Geo != null)
      {
        if (!Geo.BevatGeometrie)
        {
          //Afbeeldstijl

          DhAktieParametriseerWijzigen WijzigAktie = new DhAktieParametriseerWijzigen();
          DhReOperatieParametriseer OperatiePar = (ObjectIn as DhReOperaties)[0] as DhReOperatieParametriseer;
          WijzigAktie.OudeOperatie = OperatiePar.Copy() as FenteNia.DhReOperatieParametriseer;
          WijzigAktie.OudeOperatie.ObjectId = OperatiePar.ObjectId;

          DhGeometrie.DhGeParameters GeoParameters = Geo.AfbeeldDefinities.GeefParameters();
          //Controleer eerst de bestaande parameters, kijk of ze wel nog voorkomen, verwijder ze anders uit de lijst
          for (int rijnr = OperatiePar.VarMapping.Count - 1; rijnr >= 0; rijnr--)
          {
            // Membership here uses IndexOf on the parameter collection rather than the name
            // indexer the other two methods use.
            if (GeoParameters.IndexOf(OperatiePar.VarMapping[rijnr].Bron) < 0)
              OperatiePar.VarMapping.RemoveAt(rijnr);
          }

          //Controleer de afbeeldstijlparameters, kijk of ze wel nog voorkomen in de lijst, voeg ze anders toe
          for (int j = 0; j < GeoParameters.Count; j++)
          {
            string naam = GeoParameters[j].Naam;
            if (OperatiePar.VarMapping.IndexOf(naam) < 0)
            {
              OperatiePar.VarMapping.Add(naam, null);
            }
          }
          WijzigAktie.NaAktie = OperatiePar;

          DhAktieEventArgs AktieArgs = new DhAktieEventArgs();
          AktieArgs.Aktie = WijzigAktie;
          OnAktie(this, AktieArgs);
        }
      }
    }

    #endregion Veranderingen geometrie of bestek

    #endregion Arrangeer operatie parametriseer
  }
}
