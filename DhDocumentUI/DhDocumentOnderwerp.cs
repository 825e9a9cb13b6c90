/*
 * Acts as a document topic in the main dialog. On startup it registers itself, then adds its file,
 * layout and cache commands to the main menu and two controls to the dialog. The new, open, save
 * and save-as handlers run a DocumentManager dialog. They then handle each document kind the
 * dialog put in its ContextNa: model, geometry, recipe, specification, display style, and on open
 * also the Voorportaal document. Model documents follow a fixed order: close the old Magazijn
 * database, open or create the new one and claim partition-writer access, announce the project
 * switch, point the colour manager at the project database folder, read the document and store the
 * database id. The mOpstelling field, HoofdDialoog and Dialoog.Context are shared by all handlers,
 * and InitialiseerDialoog must run before any of them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LorsaLin;
using BelroRia;
using EldaRio;
using DhDocument;
using DhGeometrie;
using DhImport;
using DhObject;
using FenteNia;
using DhAfbeeldstijl;


namespace DhDocumentUI
{
  /// <summary>
  /// Dialog topic for documents and layouts; its menu handlers act on Dialoog.Context, which holds
  /// the documents currently open.
  /// </summary>
  public class DhDocumentOnderwerp : EldaRioOnderwerp
  {
    /// <summary>
    /// Name of the current layout, kept without folder and without the .dho extension; an empty
    /// string means no layout has a name yet, and saving then goes through save-as.
    /// </summary>
    string mOpstelling = "";

    public DhDocumentOnderwerp()
    {
    }

    /// <summary>
    /// Reading returns the stored name. Setting it also loads the layout, so assigning a value has
    /// a side effect on the dialog.
    /// </summary>
    public string Opstelling
    {
      get { return mOpstelling; }
      set
      {
        // An empty value is replaced by "opstarten", so the setter always loads some file. For
        // example, "" becomes "<user layouts folder>\opstarten.dho".
        mOpstelling = value;
        if (mOpstelling == "")
          mOpstelling = "opstarten";
        // The user's layouts folder is tried first. If that folder setting is empty or the file is
        // not there, the same name is looked up under the DigiHuis-level layouts path.
        string OpstellingenMap = DhGebruikersInstellingen.OpstellingenMap;
        // Path.Combine joins folder and name, and the extension is appended afterwards. A name
        // "werk" in folder "L" gives "L\werk.dho".
        string fnaam = Path.Combine(OpstellingenMap, mOpstelling) + ".dho";
        if (OpstellingenMap == "" || !File.Exists(fnaam))
          fnaam = Path.Combine(DhConfiguratie.GeefOpstellingenPad(DhConfiguratie.NivoType.DigiHuis), mOpstelling) + ".dho";
        // The chosen file is passed on without a further existence check on the fallback path.
        HoofdDialoog.Dialoog.Layout.Inlezen(fnaam);
      }
    }

    /// <summary>
    /// DhDll is started before registration, so its assembly is available when this topic is
    /// registered with it.
    /// </summary>
    public override void Opstarten()
    {
      DhDll.Opstarten();
      DhRegistratie.RegistreerOnderwerp(this, DhDll.GeefAssembly());
    }
    public override void Afsluiten()
    {
    }
    /// <summary>
    /// HoofdDialoog is assigned first because the menu and control handlers of this class all reach
    /// the main dialog through it.
    /// </summary>
    public override void InitialiseerDialoog(DhWinForm WinDialoog)
    {
      HoofdDialoog = WinDialoog;
      MaakMenu();
      MaakControls();
      // Initial title for the state before any project is opened; NotificeerAktie overwrites it on
      // a project switch.
      HoofdDialoog.Text = "Het Digitale onderhoudsprogramma (geen project geopend)";
    }

    /// <summary>
    /// Reacts only to project-switch actions and ignores every other action type.
    /// </summary>
    public override void NotificeerAktie(DhAktieObject Aktie)
    {
      if (Aktie is DhAktieProjectWisselen)
      {
        var ProjectWisselen = Aktie as DhAktieProjectWisselen;
        // When a project was open, HuidigProject is first set back to the old name so that the
        // user settings are written for the project being left, not the new one.
        if (ProjectWisselen.OudeProjectNaam != "")
        {
          DhConfiguratie.HuidigProject = ProjectWisselen.OudeProjectNaam;
          GebruikersInstellingenOpslaan();
        }
        // The switch itself only runs when the names differ. When both names are empty, as
        // OpenInitieelModel sends, neither branch does anything. For example, switching from "A"
        // to "" saves A's settings, clears the current project and shows the "geen project
        // geopend" title.
        if (ProjectWisselen.OudeProjectNaam != ProjectWisselen.NieuweProjectNaam)
        {
          DhConfiguratie.HuidigProject = ProjectWisselen.NieuweProjectNaam;
          DhGebruikersInstellingen.WijzigProject();
          if (ProjectWisselen.NieuweProjectNaam == "")
          {
            HoofdDialoog.Text = "Het Digitale onderhoudsprogramma (geen project geopend)";
            return;
          }
          HoofdDialoog.Text = "Het Digitale onderhoudsprogramma (project " + ProjectWisselen.NieuweProjectNaam + ")";
        }
      }
    }

    /// <summary>
    /// Changes the stored layout name without loading a file and without replacing an empty value
    /// by "opstarten", unlike the Opstelling setter.
    /// </summary>
    public void ZetOpstellingZonderLaden( string NieuweOpstelling )
    {
      mOpstelling = NieuweOpstelling;
    }

    /// <summary>
    /// Decides whether the program may close. It counts every changed document in the context and
    /// asks the user whether to save. Cancel returns false, Yes returns the outcome of
    /// BestandOpslaan, and No or having nothing changed returns true.
    /// </summary>
    public bool MagAfsluiten()
    {
      int AantalGewijzigd = 0;
      // Holds only the kind of the last changed document found. It is shown only when exactly one
      // document changed, so overwriting it in later checks does no harm.
      string WijzigingsString = "";

      DhContext Context = Dialoog.Context;

      // Model
      DhObjectDocument ObjectDocument = Context["DhObjectDocument"] as DhObjectDocument;
      // Only the DhGewijzigd status counts as changed; a missing document or any other status is
      // skipped.
      if (ObjectDocument != null && ObjectDocument.WijzigStatus == eWijzigStatus.DhGewijzigd)
      {
        WijzigingsString = "Model";
        AantalGewijzigd++;
      }

      // Geometrie
      DhGeDocument GeDocument = Context["DhGeDocument"] as DhGeDocument;
      if (GeDocument != null && GeDocument.WijzigStatus == eWijzigStatus.DhGewijzigd)
      {
        WijzigingsString = "Geometrie";
        AantalGewijzigd++;
      }

      // Recept
      FenteNiaDocument ReceptDocument = Context["FenteNiaDocument"] as FenteNiaDocument;
      if (ReceptDocument != null && ReceptDocument.WijzigStatus == eWijzigStatus.DhGewijzigd)
      {
        WijzigingsString = "Recept";
        AantalGewijzigd++;
      }

      // Receptverzameling
      DhReRecepten Recepten = Context["DhReRecepten"] as DhReRecepten;
      if (Recepten != null)
      {
        // Recipes in the collection are counted through their parent document. The recipe already
        // counted as the current recipe document is skipped so it is not counted twice.
        for (int i = 0; i < Recepten.Count; i++)
        {
          FenteNiaDocument Document = Recepten[i].Ouder as FenteNiaDocument;
          if (Document != null && Document.WijzigStatus == eWijzigStatus.DhGewijzigd && Document != ReceptDocument)
          {
            WijzigingsString = "Recept";
            AantalGewijzigd++;
          }
        }
      }

      // Bestek
      BelroRiaDocument BestekDefDocument = Context["BelroRiaDocument"] as BelroRiaDocument;
      if (BestekDefDocument != null && BestekDefDocument.WijzigStatus == eWijzigStatus.DhGewijzigd)
      {
        WijzigingsString = "Bestek";
        AantalGewijzigd++;
      }

      // Afbeeldstijl
      DhAfbeeldstijlDocument AfbeeldstijlDocument = Context["DhAfbeeldstijlDocument"] as DhAfbeeldstijlDocument;
      if (AfbeeldstijlDocument != null && AfbeeldstijlDocument.WijzigStatus == eWijzigStatus.DhGewijzigd)
      {
        WijzigingsString = "Afbeeldstijl";
        AantalGewijzigd++;
      }


      // For example, a changed model and a changed geometry give a count of 2 and the plural
      // message without a kind name. A single changed recipe gives "Er is een Recept document
      // gewijzigd".
      if (AantalGewijzigd > 0)
      {
        string Bericht;
        if (AantalGewijzigd == 1)
          Bericht = "Er is een " + WijzigingsString + " document gewijzigd. Wilt U dit alsnog opslaan?";
        else
          Bericht = "Er zijn " + AantalGewijzigd.ToString() + " documenten gewijzigd. Wilt U die alsnog opslaan?";
        DialogResult Resultaat = MessageBox.Show(Bericht, "", MessageBoxButtons.YesNoCancel);
        if (Resultaat == DialogResult.Cancel)
          return false;
        // Yes opens the save dialog of BestandOpslaan, so the user still picks which documents to
        // save, and closing goes ahead only if that save returns true.
        if (Resultaat == DialogResult.Yes)
          return BestandOpslaan();
      }
      return true;
    }

    /// <summary>
    /// Counts changed recipe documents using the same rules as the recipe part of MagAfsluiten: the
    /// current recipe plus changed parents in the recipe collection, without counting the current
    /// one twice.
    /// </summary>
    public int GeefAantalGewijzigdeRecepten()
    {
      int AantalGewijzigd = 0;

      DhContext Context = Dialoog.Context;

      // Recept
      FenteNiaDocument ReceptDocument = Context["FenteNiaDocument"] as FenteNiaDocument;
      if (ReceptDocument != null && ReceptDocument.WijzigStatus == eWijzigStatus.DhGewijzigd)
      {
        AantalGewijzigd++;
      }
      // Receptverzameling
      DhReRecepten Recepten = Context["DhReRecepten"] as DhReRecepten;
      if (Recepten != null)
      {
        for (int i = 0; i < Recepten.Count; i++)
        {
          FenteNiaDocument Document = Recepten[i].Ouder as FenteNiaDocument;
          if (Document != null && Document.WijzigStatus == eWijzigStatus.DhGewijzigd && Document != ReceptDocument)
          {
            AantalGewijzigd++;
          }
        }
      }
      return AantalGewijzigd;
    }


    /// <summary>
    /// Creates new documents of the kinds chosen in a DocumentManager dialog. Any existing file
    /// with the chosen name is deleted and the kind is then handled in turn. Returns false only
    /// when the dialog is not confirmed; a failed read is shown but still returns true.
    /// </summary>
    public bool NieuwDocument( DhDocumentFilter Filter, string Prompt, bool Relatief, bool DoAktie, bool GeefWaarschuwing, DhContext ContextNa)
    {
      DocumentManager DM = new DocumentManager();
      DM.ZetLokatie();
      DM.Text = Prompt;
      DM.Mode = DocumentManager.AktieMode.Nieuw;
      DM.Filter = Filter;
      // ContextVoor gives the dialog the documents open now, and ContextNa is filled by the dialog
      // with the documents to create; the code below looks up each kind by its key in ContextNa.
      DM.ContextVoor = Dialoog.Context;
      DM.ContextNa = ContextNa;
      DM.RelatiefPad = Relatief;
      DM.WijzigingsWaarschuwing = GeefWaarschuwing;
      if (DM.ShowDialog() == DialogResult.OK)
      {
        Dialoog.HoofdDialoog.Cursor = Cursors.WaitCursor;

        // Model

        DhObjectDocument ObjectDocument = DM.ContextNa["DhObjectDocument"] as DhObjectDocument;
        if (ObjectDocument != null)
        {
          //oude model sluiten controleren

          DhObjectDocument OudeObjectDocument = DM.ContextVoor["DhObjectDocument"] as DhObjectDocument;
          // The database of the model open now is closed before the new model's file is removed
          // and its new database is created.
          if (OudeObjectDocument != null)
          {
            DhDbData.DhDbKluis2Manager.CloseDatabase((OudeObjectDocument.Inhoud as DhModel).DatabaseId);
          }

          string ModelBestand = ObjectDocument.BestandsNaam;
          // An existing model file under the new name is logged and deleted, so the new model
          // starts empty.
          if (File.Exists(ModelBestand))
          {
            DorviNo.DhDbLog.LogTrace("DOCUI_NIEUW_REMDB", DorviNo.DhDbLogSeverity.Detail, ModelBestand + " wordt verwijderd!");
            File.Delete(ModelBestand);
          }
          var vbObjectDocument = ObjectDocument as DhDocument.DhBasisDocument;
          vbObjectDocument.VerwijderCache();

          //maak nieuwe database met partities aan.
          string DirName = Path.GetDirectoryName(ObjectDocument.BestandsNaam);
          DhDbData.DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType = DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.Project;
          // Creates a new Magazijn database with one partition in the model's folder; the upgrade
          // status is taken from that same folder.
          var MagazijnDbId = DhDbData.DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("Magazijn", DirName, DbPartitieType,
                                DhGebouwModel.DhDbUpgradeAction.GetUpgradeStatus(DirName, DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden), -1);

          // Without partition-writer access in the VulProgramma group the method stops with an
          // exception, before any project switch is announced.
          if( !DhDbData.DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(MagazijnDbId,
                MagazijnDbId, DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma))
          {
            throw new LorsaLin.DhException("Geen partitiewriter toegang verleend");
          }


          

          //Project wisselen
          DhAktieProjectWisselen ProjectWisselen = new DhAktieProjectWisselen();
          ProjectWisselen.OudeProjectNaam = LorsaLin.DhConfiguratie.HuidigProject;
          ProjectWisselen.NieuweProjectNaam = DhConfiguratie.VanModelNaarProject(ObjectDocument.BestandsNaam);
          // The switch is announced before the project database path is requested below, so that
          // path belongs to the new project.
          HoofdDialoog.NotificeerAktie(ProjectWisselen);

          string DbPad = LorsaLin.DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Project);
          // A new colour database is made in the project database folder. A failure here is only
          // shown, and creating the model goes on.
          try
          {
            TorleVel.DhKleurenManager.NieuweDatabase(DbPad);
            TorleVel.DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.Project, DbPad);
          }
          catch (Exception Ex)
          {
            MessageBox.Show(Ex.ToString());
          }

          //Model Lezen
          DhResultaat Resultaat = ObjectDocument.Lezen();
          if( !Resultaat.Resultaat)
          {
            MessageBox.Show( Resultaat.Melding);
          }

          (ObjectDocument.Inhoud as DhModel).DatabaseId = MagazijnDbId;


          // The open action is sent only when the caller asks for it; BestandNieuw always does.
          if (DoAktie)
          {
            DhAktieOpenen Openen = new DhAktieOpenen();
            Openen.TeOpenen = ObjectDocument;
            HoofdDialoog.VoerAktieUit(Openen);
          }
        }


        // Geometrie
        DhGeDocument GeDocument = DM.ContextNa["DhGeDocument"] as DhGeDocument;
        if (GeDocument != null)
        {
          // With relative paths the full path is compared with its relative form. When they are
          // equal no known base folder applies, and the user only gets a warning; the document is
          // still created.
          if (Relatief)
          {
            GeDocument.BestandsNaam = GeDocument.BestandsNaam;
            string ABestand = DhBestandsSysteem.GeefVolledigPad(GeDocument.BestandsNaam);
            if( ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
            {
              MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
            }
          }
          (GeDocument as DhDocument.DhBasisDocument).VerwijderCache();
          //Database verwijderen
          if (DhBestandsSysteem.BestandBestaat(GeDocument.BestandsNaam))
          {
            // An existing file with the new document's name is deleted so the new document does
            // not pick up old content.
            DhBestandsSysteem.VerwijderBestand(GeDocument.BestandsNaam);
          }



          if (DoAktie)
          {
            DhAktieOpenen Openen = new DhAktieOpenen();
            Openen.TeOpenen = GeDocument;
            HoofdDialoog.VoerAktieUit(Openen);
          }
        }


        // Recept
        FenteNiaDocument ReceptDocument = DM.ContextNa["FenteNiaDocument"] as FenteNiaDocument;
        // Recipe, specification and display style documents go through the same steps as geometry:
        // path check, cache clear, delete existing file, optional open action.
        if (ReceptDocument != null)
        {
          if (Relatief)
          {
            ReceptDocument.BestandsNaam = ReceptDocument.BestandsNaam;
            string ABestand = DhBestandsSysteem.GeefVolledigPad(ReceptDocument.BestandsNaam);
            if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
            {
              MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
            }
          }
          (ReceptDocument as DhDocument.DhBasisDocument).VerwijderCache();
          //Database verwijderen
          if (DhBestandsSysteem.BestandBestaat(ReceptDocument.BestandsNaam))
          {
            DhBestandsSysteem.VerwijderBestand(ReceptDocument.BestandsNaam);
          }

          if (DoAktie)
          {
            DhAktieOpenen Openen = new DhAktieOpenen();
            Openen.TeOpenen = ReceptDocument;
            HoofdDialoog.VoerAktieUit(Openen);
          }
        }


        // Bestek
        BelroRiaDocument BestekDefDocument = DM.ContextNa["BelroRiaDocument"] as BelroRiaDocument;
        if (BestekDefDocument != null)
        {
          if (Relatief)
          {
            BestekDefDocument.BestandsNaam = BestekDefDocument.BestandsNaam;
            string ABestand = DhBestandsSysteem.GeefVolledigPad(BestekDefDocument.BestandsNaam);
            if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
            {
              MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
            }
          }
          (BestekDefDocument as DhDocument.DhBasisDocument).VerwijderCache();
          //Database verwijderen
          if (DhBestandsSysteem.BestandBestaat(BestekDefDocument.BestandsNaam))
          {
            DhBestandsSysteem.VerwijderBestand(BestekDefDocument.BestandsNaam);
          }

          if (DoAktie)
          {
            DhAktieOpenen Openen = new DhAktieOpenen();
            Openen.TeOpenen = BestekDefDocument;
            HoofdDialoog.VoerAktieUit(Openen);
          }
        }

        // Afbeeldstijl
        DhAfbeeldstijlDocument AfbeeldstijlDocument = DM.ContextNa["DhAfbeeldstijlDocument"] as DhAfbeeldstijlDocument;
        if (AfbeeldstijlDocument != null)
        {
          if (Relatief)
          {
            AfbeeldstijlDocument.BestandsNaam = AfbeeldstijlDocument.BestandsNaam;
            string ABestand = DhBestandsSysteem.GeefVolledigPad(AfbeeldstijlDocument.BestandsNaam);
            if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
            {
              MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
            }
          }
          (AfbeeldstijlDocument as DhDocument.DhBasisDocument).VerwijderCache();
          //Database verwijderen
          if (DhBestandsSysteem.BestandBestaat(AfbeeldstijlDocument.BestandsNaam))
          {
            DhBestandsSysteem.VerwijderBestand(AfbeeldstijlDocument.BestandsNaam);
          }

          if (DoAktie)
          {
            DhAktieOpenen Openen = new DhAktieOpenen();
            Openen.TeOpenen = AfbeeldstijlDocument;
            HoofdDialoog.VoerAktieUit(Openen);
          }
        }

        // The wait cursor is reset only on this normal path.
        Dialoog.HoofdDialoog.Cursor = Cursors.Default;
        return true;
      }
      return false;
    }


    /// <summary>
    /// Opens the documents chosen in a DocumentManager dialog and reads each kind found in
    /// ContextNa, showing failed reads and going on. Unlike NieuwDocument it also handles a
    /// Voorportaal document. Returns false only when the dialog is not confirmed.
    /// </summary>
    public bool OpenDocument( DhDocumentFilter Filter, string Prompt, bool Relatief, bool DoAktie, bool GeefWaarschuwing, DhContext ContextNa)
    {
      DocumentManager DM = new DocumentManager();
      DM.ZetLokatie();
      DM.Text = Prompt;
      DM.Mode = DocumentManager.AktieMode.Open;
      DM.Filter = Filter;
      DM.ContextVoor = Dialoog.Context;
      DM.ContextNa = ContextNa;
      DM.WijzigingsWaarschuwing = GeefWaarschuwing;
      DM.RelatiefPad = Relatief;
      if (DM.ShowDialog() != DialogResult.OK)
        return false;

      Dialoog.HoofdDialoog.Cursor = Cursors.WaitCursor;
      // Model
      DhObjectDocument ObjectDocument = DM.ContextNa["DhObjectDocument"] as DhObjectDocument;
      if (ObjectDocument != null)
      {
        // Models must have absolute paths; asking for relative paths while a model is chosen ends
        // in an exception.
        if (Relatief)
        {
          throw new DhException("Relatieve paden mogen niet bij modellen");
        }
        DhObjectDocument OudeObjectDocument = DM.ContextVoor["DhObjectDocument"] as DhObjectDocument;

        // The database of the model open now is closed before OpenModel opens the database of the
        // chosen model.
        if (OudeObjectDocument != null)
        {
          var ObjectModelId = (OudeObjectDocument.Inhoud as DhObject.DhModel).DatabaseId;
          DhDbData.DhDbKluis2Manager.CloseDatabase(ObjectModelId);

        }

        OpenModel(ObjectDocument, DoAktie);
      }


      // Geometrie
      DhGeDocument GeDocument = DM.ContextNa["DhGeDocument"] as DhGeDocument;
      if (GeDocument != null)
      {
        if (Relatief)
        {
          GeDocument.BestandsNaam = GeDocument.BestandsNaam;
          string ABestand = DhBestandsSysteem.GeefVolledigPad(GeDocument.BestandsNaam);
          if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
          {
            MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
          }
        }
          var vbDocument = GeDocument as DhDocument.DhBasisDocument;
        // The cache is cleared before reading, so the file is read again even if a cached copy
        // exists.
        vbDocument.VerwijderCache();

        DhResultaat Resultaat = vbDocument.Lezen();
        if (Resultaat.Resultaat == false)
        {
          MessageBox.Show(Resultaat.Melding);
        }
        if (DoAktie)
        {
          DhAktieOpenen Openen = new DhAktieOpenen();
          Openen.TeOpenen = GeDocument;
          HoofdDialoog.VoerAktieUit(Openen);
        }
      }

      // Recept
      FenteNiaDocument ReceptDocument = DM.ContextNa["FenteNiaDocument"] as FenteNiaDocument;
      if (ReceptDocument != null)
      {
        if (Relatief)
        {
          ReceptDocument.BestandsNaam = ReceptDocument.BestandsNaam;
          string ABestand = DhBestandsSysteem.GeefVolledigPad(ReceptDocument.BestandsNaam);
          if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
          {
            MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
          }
        }
        // The recipe is read without clearing its cache first, unlike the other kinds in this
        // method.
        DhResultaat Resultaat = ReceptDocument.Lezen();
        if (Resultaat.Resultaat == false)
        {
          MessageBox.Show(Resultaat.Melding);
        }
        if (DoAktie)
        {
          DhAktieOpenen Openen = new DhAktieOpenen();
          Openen.TeOpenen = ReceptDocument;
          HoofdDialoog.VoerAktieUit(Openen);
        }
      }


      // Bestek
      BelroRiaDocument BestekDefDocument = DM.ContextNa["BelroRiaDocument"] as BelroRiaDocument;
      if (BestekDefDocument != null)
      {
        if( Relatief)
        {
          BestekDefDocument.BestandsNaam = BestekDefDocument.BestandsNaam;
          string ABestand = DhBestandsSysteem.GeefVolledigPad(BestekDefDocument.BestandsNaam);
          if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
          {
            MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
          }
        }
        (BestekDefDocument as DhDocument.DhBasisDocument).VerwijderCache();

        DhResultaat Resultaat = BestekDefDocument.Lezen();
        if (Resultaat.Resultaat == false)
        {
          MessageBox.Show(Resultaat.Melding);
        }
        if (DoAktie)
        {
          DhAktieOpenen Openen = new DhAktieOpenen();
          Openen.TeOpenen = BestekDefDocument;
          HoofdDialoog.VoerAktieUit(Openen);
        }
      }

      // Afbeeldstijl
      DhAfbeeldstijlDocument AfbeeldstijlDocument = DM.ContextNa["DhAfbeeldstijlDocument"] as DhAfbeeldstijlDocument;
      if (AfbeeldstijlDocument != null)
      {
        if (Relatief)
        {
          AfbeeldstijlDocument.BestandsNaam = AfbeeldstijlDocument.BestandsNaam;
          string ABestand = DhBestandsSysteem.GeefVolledigPad(AfbeeldstijlDocument.BestandsNaam);
          if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
          {
            MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
          }
        }

          var vbDocument = AfbeeldstijlDocument as DhDocument.DhBasisDocument;
        vbDocument.VerwijderCache();

        DhResultaat Resultaat = vbDocument.Lezen();
        if (Resultaat.Resultaat == false)
        {
          MessageBox.Show(Resultaat.Melding);
        }
        if (DoAktie)
        {
          DhAktieOpenen Openen = new DhAktieOpenen();
          Openen.TeOpenen = AfbeeldstijlDocument;
          HoofdDialoog.VoerAktieUit(Openen);
        }
      }

      // Voorportaal
      DhGeoVoorportaalDocument VoorportaalDocument = DM.ContextNa["DhGeoVoorportaalDocument"] as DhGeoVoorportaalDocument;
      // Voorportaal documents are handled only when opening; new, save and save-as do not look for
      // this key.
      if (VoorportaalDocument != null)
      {
        if (Relatief)
        {
          VoorportaalDocument.BestandsNaam = VoorportaalDocument.BestandsNaam;
          string ABestand = DhBestandsSysteem.GeefVolledigPad(VoorportaalDocument.BestandsNaam);
          if (ABestand == DhBestandsSysteem.GeefRelatiefPad(ABestand))
          {
            MessageBox.Show("Bestand staat niet onder de SyveNex, Buro of Project directory");
          }
        }

        var vbDocument = VoorportaalDocument as DhDocument.DhBasisDocument;
        vbDocument.VerwijderCache();

        DhResultaat Resultaat = vbDocument.Lezen();
        if (Resultaat.Resultaat == false)
        {
          MessageBox.Show(Resultaat.Melding);
        }
        if (DoAktie)
        {
          DhAktieOpenen Openen = new DhAktieOpenen();
          Openen.TeOpenen = VoorportaalDocument;
          HoofdDialoog.VoerAktieUit(Openen);
        }
      }

      Dialoog.HoofdDialoog.Cursor = Cursors.Default;
      return true;

    }


    /// <summary>
    /// Returns the context entry under the given key, or null when there is none or the entry is
    /// not a basis document.
    /// </summary>
    public DhDocument.DhBasisDocument GeefBasisDocument(string ObjectNaam)
    {
      return Dialoog.Context[ObjectNaam] as DhDocument.DhBasisDocument;

    }

    /// <summary>
    /// Opens the model at the given path with an open action. An empty name or missing file instead
    /// sends a switch with both project names empty to this topic only.
    /// </summary>
    public void OpenInitieelModel( string BestandsNaam)
    {
      if (BestandsNaam != "" && File.Exists(BestandsNaam))
      {
        DhObjectDocument ObjectDocument = new DhObjectDocument();
        // A new document gets the name forced onto it instead of going through the DocumentManager
        // dialog.
        ObjectDocument.ForceerBestandsNaam(BestandsNaam);
        OpenModel(ObjectDocument, true);
      }
      else
      {
        // Project Wisselen
        DhAktieProjectWisselen ProjectWisselen = new DhAktieProjectWisselen();
        ProjectWisselen.OudeProjectNaam = "";
        ProjectWisselen.NieuweProjectNaam = "";
        NotificeerAktie(ProjectWisselen);
      }
    }

    /// <summary>
    /// Building-model variant of the initial open; when the name is empty or the file is missing
    /// nothing happens.
    /// </summary>
    public void OpenInitieelGebouwModel(string BestandsNaam)
    {
      if (BestandsNaam != "" && File.Exists(BestandsNaam))
      {
        DhGebouwModel.DhGebouwModelDocument GebouwModelDocument = new DhGebouwModel.DhGebouwModelDocument();
        GebouwModelDocument.ForceerBestandsNaam(BestandsNaam);
        OpenGebouwModel(GebouwModelDocument, true );
      }


    }


    /// <summary>
    /// Removes the open handler added in MaakMenu from the first topic entry of the "Openen"
    /// command, so that this topic's open code no longer runs. Removing a delegate that is not
    /// attached leaves the handler list as it was.
    /// </summary>
    public void OnderdrukOpenenAfhandeling()
    {
      HoofdMenu["Openen"].Onderwerpen[0].ClickHandler -= BestandOpen;
    }

    /// <summary>
    /// Removes both save handlers added in MaakMenu, for save and for save-as, from their commands'
    /// first topic entries.
    /// </summary>
    public void OnderdrukOpslaanAfhandeling()
    {
      HoofdMenu["Opslaan"].Onderwerpen[0].ClickHandler -= BestandOpslaanAfhandelen;
      HoofdMenu["Opslaan als"].Onderwerpen[0].ClickHandler -= BestandOpslaanAls;
    }

    /// <summary>
    /// Frees document contents from the cache, keeping any that are changed, still in the dialog
    /// context or, unless OokRecepten is set, recipe documents. Removed contents are counted and
    /// the memory freed can be reported.
    /// </summary>
    public void BestandenCacheOpruimen(bool ToonRapportage, bool OokRecepten)
    {
      // Memory is measured without forcing a collection first, so the "before" value includes
      // garbage that has not been collected.
      Int64 Voor = GC.GetTotalMemory(false);
      DhDocument.DhBestandsSysteem.LeegCache();
      string[] Bestanden = DhDocument.DhDocumentBeheer.GeefAlleBestandsNamen();
      int Totaal = Bestanden.Length;
      int AantalVerwijderd = 0;
      foreach (var B in Bestanden)
      {
        // Each name starts as removable; only the checks below can change that, so a name without
        // content or without a basis-document parent is removed as well.
        string Melding = "Gelezen";
        DhBasisObject Object = DhDocument.DhDocumentBeheer.GeefInhoud(B);
        if (Object != null)
        {
          DhDocument.DhBasisDocument Doc = Object.Ouder as DhDocument.DhBasisDocument;
          if (Doc != null)
          {
            // A changed document, meaning any status other than DhOnbepaald, is always kept.
            if (Doc.WijzigStatus == eWijzigStatus.DhOnbepaald)
            {
              // Object kan toch nog gebruikt worden
              if (Dialoog.Context.IndexOf(Doc) >= 0)
              {
                Melding = "In gebruik";
              }
              else if (!OokRecepten && Doc is FenteNiaDocument)
              {
                Melding = "In gebruik";
              }
            }
            else
              Melding = "Gewijzigd";
          }

        }

        // Only names still marked "Gelezen" are removed and counted; "In gebruik" and "Gewijzigd"
        // entries stay in the cache.
        if (Melding == "Gelezen")
        {
          DhDocument.DhDocumentBeheer.VerwijderInhoud(B);
          AantalVerwijderd++;
        }
      }
      GC.Collect();
      if (ToonRapportage)
      {
        // GetTotalMemory(true) collects before measuring. The difference in bytes is divided by
        // 1048576 to get megabytes, so 52428800 before and 31457280 after shows "20.0". The figure
        // can be negative if memory grew in between.
        Int64 Na = GC.GetTotalMemory(true);
        double Vrijgemaakt = (double)(Voor - Na) / 1048576.0;
        MessageBox.Show(AantalVerwijderd.ToString() + " van de " + Totaal.ToString() + " bestanden uit cache verwijderd.\r\n" +
             Vrijgemaakt.ToString("0.0") + " Mb geheugen vrijgemaakt.\r\n", "Grote schoonmaak uitgevoerd.");
        GC.Collect();
      }
    }



    // Protected
    private void MaakMenu()
    {

      // Each Add connects this topic to a named menu command with a click handler and optionally
      // an update handler; Onderwerpen[this] then reaches this topic's entry to set its toolbar
      // visibility.
      HoofdMenu["Nieuw"].Add(this, BestandNieuw, null);

      HoofdMenu["Openen"].Add(this, BestandOpen, null);

      HoofdMenu["Opslaan"].Add(this, BestandOpslaanAfhandelen, null);

      HoofdMenu["Opslaan als"].Add(this, BestandOpslaanAls, null);
      HoofdMenu["Opslaan als"].Onderwerpen[this].ToolbarVisible = false;

      // Import and export are added without handlers; the actual handlers are on the model
      // commands created just after them.
      HoofdMenu["Importeren"].Add(this);
      HoofdMenu["Importeren"].Onderwerpen[this].ToolbarVisible = false;
      // Commands made by DhDocumentCommandos must first be added to the menu before they can be
      // looked up by their Id.
      DhCommando ImporteerModel = DhDocumentCommandos.ModelImporteren();
      HoofdMenu.Add(ImporteerModel);
      HoofdMenu[ImporteerModel.Id].Add(this, ImportModelClickHandler, ImportModelUpdateHandler);
      HoofdMenu[ImporteerModel.Id].Onderwerpen[this].ToolbarVisible = false;

      HoofdMenu["Exporteren"].Add(this);
      HoofdMenu["Exporteren"].Onderwerpen[this].ToolbarVisible = false;
      DhCommando ExporteerModel = DhDocumentCommandos.ModelExporteren();
      HoofdMenu.Add(ExporteerModel);
      HoofdMenu[ExporteerModel.Id].Add(this, ExportModelClickHandler, ExportModelUpdateHandler);
      HoofdMenu[ExporteerModel.Id].Onderwerpen[this].ToolbarVisible = false;


      HoofdMenu["Nieuwe opstelling"].Add(this, BeeldOpstellingNieuw);
      HoofdMenu["Nieuwe opstelling"].Onderwerpen[this].ToolbarVisible = false;
      HoofdMenu["Opstelling laden"].Add(this, BeeldOpstellingLaden);
      HoofdMenu["Opstelling laden"].Onderwerpen[this].ToolbarVisible = false;
      HoofdMenu["Opstelling opslaan"].Add(this, BeeldOpstellingOpslaan);
      HoofdMenu["Opstelling opslaan"].Onderwerpen[this].ToolbarVisible = false;
      HoofdMenu["Opstelling opslaan als"].Add(this, BeeldOpstellingOpslaanAls);
      HoofdMenu["Opstelling opslaan als"].Onderwerpen[this].ToolbarVisible = false;

      DhCommando DatabaseInstellingen = DhDocumentCommandos.Instellingen();
      HoofdMenu.Add(DatabaseInstellingen);
      // The settings command is added without a click handler for this topic.
      HoofdMenu[DatabaseInstellingen.Id].Add(this);
      DhCommando BereikPad = DhDocumentCommandos.BereikOpties();
      HoofdMenu.Add(BereikPad);
      HoofdMenu[BereikPad.Id].Add(this, BereikOptiesClickHandler);
      HoofdMenu[BereikPad.Id].Onderwerpen[this].ToolbarVisible = false;

      DhCommando CacheVerwijderen = DhDocumentCommandos.VerwijderCache();
      HoofdMenu.Add( CacheVerwijderen);
      HoofdMenu[CacheVerwijderen.Id].Add(this, VerwijderCacheClick);
      HoofdMenu[CacheVerwijderen.Id].Onderwerpen[this].ToolbarVisible = false;


      DhCommando Schoonmaak = DhDocumentCommandos.GroteSchoonmaak();
      HoofdMenu.Add(Schoonmaak);
      HoofdMenu[Schoonmaak.Id].Add(this, GroteSchoonmaakClick);
      // The cleanup command is the only one of these added commands that stays visible on the
      // toolbar.
      HoofdMenu[Schoonmaak.Id].Onderwerpen[this].ToolbarVisible = true;


    }
    /// <summary>
    /// Registers two controls by type name, each with an id and caption, owned by this topic.
    /// </summary>
    private void MaakControls()
    {
      Dialoog.AddControl("DhDocumentUI.DhOpstellingKeuze", "Stappen", "Opstellingen", this);
      Dialoog.AddControl("DhDocumentUI.DhStackTraceControl", "StackTrace", "Stacktrace viewer", this);
    }



    // Click handlers
    private void BeeldOpstellingOpslaan(DhCommando Commando)
    {
      // With no name yet, saving falls back to save-as so the user chooses one.
      if (mOpstelling == "")
      {
        BeeldOpstellingOpslaanAls(Commando);
        return;
      }
      string OpstellingenMap = DhGebruikersInstellingen.OpstellingenMap;
      // Uses the DigiHuis-level layouts folder when the user has not set one; the path is built by
      // joining folder, separator, name and ".dho".
      if (OpstellingenMap == "")
        OpstellingenMap = DhConfiguratie.GeefOpstellingenPad(DhConfiguratie.NivoType.DigiHuis);
      HoofdDialoog.Dialoog.Layout.Opslaan(OpstellingenMap + Path.DirectorySeparatorChar + mOpstelling + ".dho");
    }
    /// <summary>
    /// Saves the current layout under a name the user picks and then keeps that name; for example
    /// "D:\lay\werk.dho" is saved and stored as "werk".
    /// </summary>
    private void BeeldOpstellingOpslaanAls(DhCommando Commando)
    {
      SaveFileDialog SF = new SaveFileDialog();
      SF.Title = "Bepaal de naam van de opstelling";
      SF.InitialDirectory = DhGebruikersInstellingen.OpstellingenMap;
      if (SF.InitialDirectory == "")
        SF.InitialDirectory = DhConfiguratie.GeefOpstellingenPad(DhConfiguratie.NivoType.DigiHuis);
      SF.Filter = "Opstellingen (*.dho)|*.dho";
      SF.FileName = mOpstelling;
      // Both a cancelled dialog and an empty file name leave the stored name and the files as they
      // were.
      if (SF.ShowDialog() == DialogResult.OK && SF.FileName != "")
      {
        HoofdDialoog.Dialoog.Layout.Opslaan(SF.FileName);
        mOpstelling = Path.GetFileNameWithoutExtension(SF.FileName);
      }
    }
    /// <summary>
    /// Loads a layout chosen by the user. The dialog result is not checked, but a cancelled dialog
    /// leaves FileName empty, so nothing is loaded.
    /// </summary>
    private void BeeldOpstellingLaden(DhCommando Commando)
    {
      OpenFileDialog OF = new OpenFileDialog();
      OF.Title = "Selecteer een opstelling";
      OF.InitialDirectory = DhGebruikersInstellingen.OpstellingenMap;
      if (OF.InitialDirectory == "")
        OF.InitialDirectory = DhConfiguratie.GeefOpstellingenPad(DhConfiguratie.NivoType.DigiHuis);
      OF.Filter = "Opstellingen (*.dho)|*.dho";
      OF.ShowDialog();
      if (OF.FileName != "")
      {
        mOpstelling = Path.GetFileNameWithoutExtension(OF.FileName);
        HoofdDialoog.Dialoog.Layout.Inlezen(OF.FileName);
      }
    }
    /// <summary>
    /// Clears the name so the next save asks for one, and hides every control for a fresh layout.
    /// </summary>
    private void BeeldOpstellingNieuw(DhCommando Commando)
    {
      mOpstelling = "";
      HoofdDialoog.Dialoog.HideAllControls();
    }

    /// <summary>
    /// A snapshot is taken first; when it is refused nothing is created. New documents are
    /// requested with absolute paths, an open action and a change warning.
    /// </summary>
    private void BestandNieuw(DhCommando Commando)
    {
      // Maak opname en laat deze controleren
      if (Dialoog.MaakOpname() == false)
      {
        return;
      }

      DhDocumentFilter Filter = new DhDocumentFilter(false);
      Filter.ZetNaarOnderwerp();
      string Prompt = "Selecteer de documenten die u wilt aanmaken";
      DhContext ContextNa = new DhContext();
      NieuwDocument(Filter, Prompt, false, true, true, ContextNa);
    }
    /// <summary>
    /// Same steps as BestandNieuw, in open mode and with a filter made with true instead of false.
    /// </summary>
    private void BestandOpen(DhCommando Commando)
    {
      // Maak opname en laat deze controleren
      if (Dialoog.MaakOpname() == false)
      {
        return;
      }

      DhDocumentFilter Filter = new DhDocumentFilter(true);
      Filter.ZetNaarOnderwerp();
      string Prompt = "Selecteer de documenten die u wilt openen";
      DhContext ContextNa = new DhContext();
      OpenDocument(Filter, Prompt, false, true, true, ContextNa);
    }
    /// <summary>
    /// Saves the chosen documents. The model is saved only while the Magazijn lock file is held.
    /// Returns false if the snapshot or the dialog is refused, the lock is not obtained or the
    /// model is not saved; errors while saving the other kinds are only shown.
    /// </summary>
    private bool BestandOpslaan()
    {
      // Maak opname en laat deze controleren
      if (Dialoog.MaakOpname() == false)
      {
        return false;
      }

      // The save dialog gets the current context in ContextVoor and fills a fresh ContextNa with
      // the documents to save.
      DocumentManager DM = new DocumentManager();
      DM.ZetLokatie();
      DM.Text = "Selecteer de documenten die u wilt opslaan";
      DM.Mode = DocumentManager.AktieMode.Opslaan;

      DhDocumentFilter Filter = new DhDocumentFilter(true);
      Filter.ZetNaarOnderwerp();
      DM.Filter = Filter;

      DM.ContextVoor = Dialoog.Context;
      DM.ContextNa = new DhContext();
      DM.RelatiefPad = false;

      if (DM.ShowDialog() == DialogResult.OK)
      {
        Dialoog.HoofdDialoog.Cursor = Cursors.WaitCursor;

        // Model
        DhObjectDocument ObjectDocument = DM.ContextNa["DhObjectDocument"] as DhObjectDocument;
        if (ObjectDocument != null)
        {
          try
          {
            bool ModelOpgeslagen = true;
            DhDocument.DatabaseLock Slot = new DhDocument.DatabaseLock();
            Slot.Operatie = "Opslaan";
            Slot.BestandsNaam = Path.Combine(Path.GetDirectoryName(ObjectDocument.BestandsNaam), DhDocument.DatabaseLock.MagazijnLockFile);
            // Asked when the lock is held elsewhere: Yes returns true and No returns false, and
            // that answer is what the lock acts on; LaatsteMelding tells who holds it.
            Slot.DoorgaanFunctie = () =>
                  {
                    if (MessageBox.Show("Database is gelocked door " + Slot.LaatsteMelding + "\nOpnieuw een lotje uit de loterij trekken?", "Iedereen is weer druk bezig", MessageBoxButtons.YesNo)
                          == DialogResult.No)
                    {
                      return false;
                    }

                    return true;
                  };

            // Runs only while the lock is held. A failed save is shown and recorded in
            // ModelOpgeslagen, which the closure shares with the code below.
            Slot.LockVerkregenActie = () =>
                  {
                    DhResultaat Resultaat = ObjectDocument.Opslaan();
                    if (!Resultaat.Resultaat)
                    {
                      MessageBox.Show(Resultaat.Melding);
                      ModelOpgeslagen = false;
                    }

                  };



            // VoerUit runs first, so ModelOpgeslagen is read only after the lock action had its
            // chance to change it.
            if (!Slot.VoerUit() || !ModelOpgeslagen)
            {
              Dialoog.HoofdDialoog.Cursor = Cursors.Default;
              return false;
            }
          }
          catch (Exception ex)
          {
            MessageBox.Show("Onverwachte fout tijdens het opslaan, waarschuw je collega's dat het grondig mis is, want " + ex.Message, "Paniek", MessageBoxButtons.OK,
                  MessageBoxIcon.Hand);
            Dialoog.HoofdDialoog.Cursor = Cursors.Default;
            return false;
          }
        }

        // Geometrie
        DhGeDocument GeDocument = DM.ContextNa["DhGeDocument"] as DhGeDocument;
        if (GeDocument != null)
        {
          // Failed saves of the other kinds are only shown; the method still returns true.
          DhResultaat Resultaat = GeDocument.Opslaan();
          if (!Resultaat.Resultaat)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }

        // Recept
        FenteNiaDocument ReceptDocument = DM.ContextNa["FenteNiaDocument"] as FenteNiaDocument;
        if (ReceptDocument != null)
        {
          DhResultaat Resultaat = ReceptDocument.Opslaan();
          if (!Resultaat.Resultaat)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }



        // Bestek
        BelroRiaDocument BestekDefDocument = DM.ContextNa["BelroRiaDocument"] as BelroRiaDocument;
        if (BestekDefDocument != null)
        {
          DhResultaat Resultaat = BestekDefDocument.Opslaan();
          // The parent file is saved after the specification, whatever the result of that save.
          BestekDefDocument.MoederBestandOpslaan();
          if (!Resultaat.Resultaat)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }

        // Afbeeldstijl
        DhAfbeeldstijlDocument AfbeeldstijlDocument = DM.ContextNa["DhAfbeeldstijlDocument"] as DhAfbeeldstijlDocument;
        if (AfbeeldstijlDocument != null)
        {
          DhResultaat Resultaat = AfbeeldstijlDocument.Opslaan();
          if (!Resultaat.Resultaat)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }

        Dialoog.HoofdDialoog.Cursor = Cursors.Default;
        return true;
      }
      return false;
    }
    /// <summary>
    /// Menu entry point for save; the success flag is not used here.
    /// </summary>
    private void BestandOpslaanAfhandelen(DhCommando Commando)
    {
      BestandOpslaan();
    }
    /// <summary>
    /// Saves the chosen documents under new names. The model is moved to a new Magazijn database in
    /// the target folder.
    /// </summary>
    private void BestandOpslaanAls(DhCommando Commando)
    {
      // Maak opname en laat deze controleren
      if (Dialoog.MaakOpname() == false)
      {
        return;
      }

      DocumentManager DM = new DocumentManager();
      DM.ZetLokatie();
      DM.Text = "Selecteer de documenten die u wilt opslaan onder een andere naam";
      DM.Mode = DocumentManager.AktieMode.OpslaanAls;

      DhDocumentFilter Filter = new DhDocumentFilter(true);
      Filter.ZetNaarOnderwerp();
      DM.Filter = Filter;


      DM.ContextVoor = Dialoog.Context;
      DM.ContextNa = new DhContext();
      DM.RelatiefPad = false;

      if (DM.ShowDialog() == DialogResult.OK)
      {
        Dialoog.HoofdDialoog.Cursor = Cursors.WaitCursor;

        // Model
        DhObjectDocument ObjectDocument = DM.ContextNa["DhObjectDocument"] as DhObjectDocument;
        if (ObjectDocument != null)
        {
          // The model in ContextVoor is the one that gets saved; the new document in ContextNa
          // only supplies the target file name.
          DhObjectDocument oudeObjectDocument = DM.ContextVoor["DhObjectDocument"] as DhObjectDocument;
          DhModel oudeObjectModel = oudeObjectDocument.Inhoud as DhModel;

          //kopieoperatie kan niet anders dan dat alle data in cache geladen word. let op een eventuele verhoging
          //van het geheugenverbruik vooral bij grote modellen. je moet dan meer werkgeheugen reserveren.

          // we moeten dan ook eerst alle data in cache laden dus als waarden voordat we de data go naar de nieuwe wereld kopieren.
          oudeObjectModel.MaakAllesCompleet();

          // Marks everything as new, so that saving writes all data into the new database instead
          // of treating it as already stored.
          oudeObjectModel.MaakAllesNieuw();

          DhDbData.DhDbKluis2Manager.CloseDatabase(oudeObjectModel.DatabaseId);

          //maak nieuwe database met partities aan.
          string DirName = Path.GetDirectoryName(ObjectDocument.BestandsNaam);
          DhDbData.DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType = DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.Project;
          // The new database is created in the folder of the target file, and the old model is
          // pointed at it before writer access is claimed.
          var MagazijnDbId = DhDbData.DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("Magazijn",
                                DirName, DbPartitieType,
                                DhGebouwModel.DhDbUpgradeAction.GetUpgradeStatus(DirName, DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden), -1);

          (oudeObjectModel).DatabaseId = MagazijnDbId;

          if (!DhDbData.DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(MagazijnDbId, MagazijnDbId, 
            DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma))
          {
            throw new LorsaLin.DhException("Geen partitiewriter toegang verleend");
          }

          // Read before the project switch, so this is the old project's database folder;
          // NieuwDbPad, read after the switch, is the new one. Colour data is copied from the
          // first to the second.
          string DatabaseFolder = LorsaLin.DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Project);

          // Project wisselen
          DhAktieProjectWisselen ProjectWisselen = new DhAktieProjectWisselen();
          ProjectWisselen.OudeProjectNaam = DhConfiguratie.HuidigProject;
          ProjectWisselen.NieuweProjectNaam = DhConfiguratie.VanModelNaarProject(ObjectDocument.BestandsNaam);
          HoofdDialoog.NotificeerAktie(ProjectWisselen);

          string NieuwDbPad = LorsaLin.DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Project);
          try
          {
            TorleVel.DhKleurenManager.KopieerDatabase(DatabaseFolder, NieuwDbPad);
            TorleVel.DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.Project, NieuwDbPad);
          }
          catch (Exception Ex)
          {
            MessageBox.Show(Ex.ToString());
          }

          // The in-memory model takes the new name before saving, so it is written to the target
          // file.
          oudeObjectDocument.ForceerBestandsNaam(ObjectDocument.BestandsNaam);
          DhResultaat Resultaat = oudeObjectDocument.Opslaan();
          if (!Resultaat.Resultaat)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }

        // Geometrie
        DhGeDocument GeDocument = DM.ContextNa["DhGeDocument"] as DhGeDocument;
        if (GeDocument != null)
        {
          DhResultaat Resultaat = GeDocument.Opslaan();
          if (Resultaat.Resultaat == false)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }


        // Recept
        FenteNiaDocument ReceptDocument = DM.ContextNa["FenteNiaDocument"] as FenteNiaDocument;
        if (ReceptDocument != null)
        {
          DhResultaat Resultaat = ReceptDocument.Opslaan();
          if (Resultaat.Resultaat == false)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }



        // Bestek
        BelroRiaDocument BestekDefDocument = DM.ContextNa["BelroRiaDocument"] as BelroRiaDocument;
        if (BestekDefDocument != null)
        {
          DhResultaat Resultaat = BestekDefDocument.Opslaan();
          BestekDefDocument.MoederBestandOpslaan();
          if (Resultaat.Resultaat == false)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }

        // Afbeeldstijl
        DhAfbeeldstijlDocument AfbeeldstijlDocument = DM.ContextNa["DhAfbeeldstijlDocument"] as DhAfbeeldstijlDocument;
        if (AfbeeldstijlDocument != null)
        {
          DhResultaat Resultaat = AfbeeldstijlDocument.Opslaan();
          if (Resultaat.Resultaat == false)
          {
            MessageBox.Show(Resultaat.Melding);
          }
        }
        Dialoog.HoofdDialoog.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Merges a model file chosen by the user into the current model. Its update handler enables
    /// the command only when a current model exists.
    /// </summary>
    private void ImportModelClickHandler(DhCommando Commando)
    {
      DhObjectDocument MetaModel = Dialoog.GeefHuidig("DhObjectDocument") as DhObjectDocument;

      OpenFileDialog OF = new OpenFileDialog();
      OF.Filter = "XML Model (*.xml)|*.xml|Binair Model (*.dhm)|*.dhm|All files (*.*)|*.*";
      if (OF.ShowDialog() == DialogResult.OK)
      {
        Dialoog.HoofdDialoog.Cursor = Cursors.WaitCursor;

        DhModel model = MetaModel.Inhoud as DhModel;
        DhObjectDocument ImportDocument = new DhObjectDocument();
        ImportDocument.ForceerBestandsNaam(OF.FileName);

        ImportDocument.Importeren();
        DhModel ImportModel = ImportDocument.Inhoud as DhModel;
        if (ImportModel != null)
        {
          // Imported objects are marked new before the merge, so they are treated as additions to
          // the current model.
          ImportModel.MaakAllesNieuw();
        }

        model.Merge(ImportModel, false);


        // The current selections in the lists that show model data are cleared, and the model is
        // then opened again, so the views are rebuilt from the merged model.
        HoofdDialoog.Dialoog.ZetHuidig("DhDeelObjectenLijst", null);
        HoofdDialoog.Dialoog.ZetHuidig("DhBouwObjectenLijst", null);
        HoofdDialoog.Dialoog.ZetHuidig("DhKenmerkenLijst", null);
        HoofdDialoog.Dialoog.ZetHuidig("DhItemijst", null);
        HoofdDialoog.Dialoog.ZetHuidig("DhInstantieLijst", null);
        HoofdDialoog.Dialoog.ZetHuidig("DhBereikRegel", null);
        HoofdDialoog.Dialoog.ZetHuidig("DhBasisVariabele", null);
        DhAktieOpenen Openen = new DhAktieOpenen();
        Openen.TeOpenen = MetaModel;
        HoofdDialoog.VoerAktieUit(Openen);


        Dialoog.HoofdDialoog.Cursor = Cursors.Default;

      }

    }
    private void ImportModelUpdateHandler(DhCommando Commando)
    {
      DhObjectDocument MetaModel = Dialoog.GeefHuidig("DhObjectDocument") as DhObjectDocument;
      Commando.Onderwerpen[this].Enabled = MetaModel != null;
    }

    /// <summary>
    /// Exports the current model to a file the user picks; enabled only when a current model
    /// exists.
    /// </summary>
    private void ExportModelClickHandler(DhCommando Commando)
    {
      DhObjectDocument ObjectDocument = Dialoog.GeefHuidig("DhObjectDocument") as DhObjectDocument;
      SaveFileDialog SF = new SaveFileDialog();
      SF.Filter = "XML Model (*.xml)|*.xml|Binair Model (*.dhm)|*.dhm|All files (*.*)|*.*";
      string fnaam = ObjectDocument.BestandsNaam;
      // The current name with a .xml extension is offered only when that file already exists; for
      // example "D:\p\huis.dhm" proposes "D:\p\huis.xml".
      fnaam = Path.ChangeExtension(fnaam, "xml");
      if (File.Exists(fnaam))
      {
        SF.FileName = fnaam;
      }

      if (SF.ShowDialog() == DialogResult.OK)
      {
        Dialoog.HoofdDialoog.Cursor = Cursors.WaitCursor;

        DhModel model = ObjectDocument.Inhoud as DhModel;
        if (model != null)
        {
          // Everything is loaded before exporting, so the file gets all data, not only what was in
          // memory.
          model.MaakAllesCompleet();
        }

        DhObjectDocument ExportDocument = new DhObjectDocument();
        ExportDocument.ForceerBestandsNaam(SF.FileName);
        // A temporary document shares the model content for the export, and its content is
        // assigned back to the current document afterwards.
        ExportDocument.Inhoud = ObjectDocument.Inhoud;
        ExportDocument.Exporteren();
        ObjectDocument.Inhoud = ExportDocument.Inhoud;

        Dialoog.HoofdDialoog.Cursor = Cursors.Default;
      }
    }
    private void ExportModelUpdateHandler(DhCommando Commando)
    {
      DhObjectDocument ObjectDocument = Dialoog.GeefHuidig("DhObjectDocument") as DhObjectDocument;
      Commando.Onderwerpen[this].Enabled = ObjectDocument != null;
    }

    public void BereikOptiesClickHandler(DhCommando Commando)
    {
      BereikOpties B = new BereikOpties();
      B.ShowDialog();
    }

    /// <summary>
    /// The local named Dialoog hides the inherited member, which is why the context is read through
    /// this.Dialoog.
    /// </summary>
    void VerwijderCacheClick(DhCommando Commando)
    {
      CacheOverzicht Dialoog = new CacheOverzicht();
      Dialoog.Context = this.Dialoog.Context;
      Dialoog.ShowDialog();
    }
    /// <summary>
    /// Full cleanup from the menu: recipes may be removed too, and the result is reported.
    /// </summary>
    void GroteSchoonmaakClick(DhCommando Commando)
    {
      BestandenCacheOpruimen(true, true);
    }


    /// <summary>
    /// Called from NotificeerAktie after HuidigProject has been set to the project being left.
    /// Records the layout name when there is one, creates the settings folder when missing, and
    /// writes the Buro-level settings file as XML.
    /// </summary>
    private void GebruikersInstellingenOpslaan()
    {
      // The getter never goes through the loading setter, so reading Opstelling here loads
      // nothing.
      if (Opstelling != "")
        DhGebruikersInstellingen.LaatsteOpstelling = Opstelling;


      string fname = DhGebruikersInstellingen.GeefInstellingenBestand(DhConfiguratie.NivoType.Buro);
      string map = Path.GetDirectoryName(fname);
      if (!Directory.Exists(map))
      {
        Directory.CreateDirectory(map);
      }
      DhGebruikersInstellingen.XmlWrite(fname);

    }


    /// <summary>
    /// Opens an existing model. The Magazijn database is opened under the folder's lock, the
    /// project is checked and switched, colours are set and the document is read; when the lock is
    /// not obtained or the project name is rejected it returns without reading.
    /// </summary>
    void OpenModel(DhObjectDocument ObjectDocument, bool DoAktie)
    {
      DhGebouwModel.DhCheckDatabasePath.CheckNetworkPathForDebugger(ObjectDocument.BestandsNaam);
      string Pad = Path.GetDirectoryName(ObjectDocument.BestandsNaam);

      // Stays Guid.Empty unless the lock action runs; the closure below writes the opened database
      // id into this variable.
      var MagazijnDbId = System.Guid.Empty;
      DhDocument.DatabaseLock Slot = new DhDocument.DatabaseLock();
      Slot.Operatie = "Openen";
      Slot.BestandsNaam = Path.Combine(Pad, DhDocument.DatabaseLock.MagazijnLockFile);
      // Same retry question as when saving: the user's Yes or No is what the lock acts on while
      // another user holds it.
      Slot.DoorgaanFunctie = () =>
            {
                  if (MessageBox.Show("Database is gelocked door " + Slot.LaatsteMelding + "\nOpnieuw een lotje uit de loterij trekken?", "Iedereen is weer druk bezig", MessageBoxButtons.YesNo)
                        == DialogResult.No)
                  {
                    return false;
                  }

                  return true;
            };

      Slot.LockVerkregenActie = () =>
            {

              var DbPartitieType = DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.Project;
              bool Gedeeld = false;

              bool BestandsDbWordtPartitieWriter = true;
              bool EnkelVoorConvertie = false;
              bool DbIsNieuw;
              bool PktCoordsGewijzigd;
              bool EnkelInEigenMap = false;


              // Opens the existing one-partition Magazijn database in the model's folder, not
              // shared, as writer, with the upgrade status of that folder; the two out values are
              // not used further.
              MagazijnDbId = DhDbData.DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("Magazijn", Pad, Gedeeld,
                    BestandsDbWordtPartitieWriter, EnkelVoorConvertie, EnkelInEigenMap, DbPartitieType, false, DhGebouwModel.DhDbUpgradeAction.GetUpgradeStatus(Pad,
                          DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden), -1, out DbIsNieuw, out PktCoordsGewijzigd);

              if (!DhDbData.DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(MagazijnDbId, MagazijnDbId, 
                    DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma))
              {
                throw new LorsaLin.DhException("Geen partitiewriter toegang verleend");
              }
        };

      // When the lock is not obtained nothing else happens, and the document is not read.
      if (!Slot.VoerUit())
      {
        return;
      }


      // Project wisselen

      DhAktieProjectWisselen ProjectWisselen = new DhAktieProjectWisselen();
      ProjectWisselen.OudeProjectNaam = LorsaLin.DhConfiguratie.HuidigProject;
      ProjectWisselen.NieuweProjectNaam = DhConfiguratie.VanModelNaarProject(ObjectDocument.BestandsNaam);
      // The new project name is checked against both the DigiHuis and Buro levels before the
      // switch is announced; a rejected name ends the open after the database was opened.
      if (!DhConfiguratie.IsProjectNaamValide(ProjectWisselen.NieuweProjectNaam, DhConfiguratie.NivoType.DigiHuis))
      {
        MessageBox.Show("Project pad mag niet gelijk zijn aan het syvenex pad");
        return;
      }

      if (!DhConfiguratie.IsProjectNaamValide(ProjectWisselen.NieuweProjectNaam, DhConfiguratie.NivoType.Buro))
      {
        MessageBox.Show("Project pad mag niet gelijk zijn aan het buro pad");
        return;
      }


      HoofdDialoog.NotificeerAktie(ProjectWisselen);

      string pad = LorsaLin.DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Project);
      try
      {
        TorleVel.DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.Project, pad);
      }
      catch (Exception Ex)
      {
        MessageBox.Show(Ex.ToString());
      }

      // The database id is set on the document before reading and on the model after reading, so
      // that both the document and the content read into it refer to the same database.
      ObjectDocument.DatabaseId = MagazijnDbId;
      //Model Lezen
      DhResultaat Resultaat = ObjectDocument.Lezen();
      if (!Resultaat.Resultaat)
      {
        MessageBox.Show(Resultaat.Melding);
      }
      (ObjectDocument.Inhoud as DhModel).DatabaseId = MagazijnDbId;

      if (DoAktie)
      {
        DhAktieOpenen Openen = new DhAktieOpenen();
        Openen.TeOpenen = ObjectDocument;
        HoofdDialoog.VoerAktieUit(Openen);

      }
    }


    /// <summary>
    /// Reads a building model and optionally sends an open action; the read result is not
    /// inspected, so the open action is sent even after a failed read.
    /// </summary>
    void OpenGebouwModel(DhGebouwModel.DhGebouwModelDocument Document, bool DoAktie)
    {
      DhResultaat Resultaat = Document.Lezen();

      if (DoAktie)
      {
        DhAktieOpenen Openen = new DhAktieOpenen();
        Openen.TeOpenen = Document;
        HoofdDialoog.VoerAktieUit(Openen);
      }

    }

  }
}
