/*
 * Batch-processes folders of Revit family files (.rfa) and geometry files (.dhg) from inside
 * Revit. Execute records the application and active document, makes this instance the shared
 * form's Converter and shows that form modally. Each public batch method loops over the files in a
 * folder, opens or creates a document through mApplication, checks or changes it, and then saves
 * to an output folder or moves the source into a "Gedaan" subfolder. Progress goes out through
 * VoortgangUpdate, per-file messages through NieuwLogItem and a closing summary through
 * ConversieKlaar, with text appended to CSV logs under c:\temp. Convert builds geometry itself:
 * Convert3dExtrusie and VoegGatenToe turn a 3D extrusion into an extruded polygon or a chain of
 * difference operations, and CreateGeomCombination, CreateExtrusion, MaakPlane and MaakCurve turn
 * that into Revit extrusions in mNewFamilyDoc, dividing millimetres by FEETFACTOR to get feet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenneZo;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using DhRevitDBBCommon;
using Autodesk.Revit.Attributes;
using System.IO;
using DhDocument;
using Autodesk.Revit.ApplicationServices;
using System.Windows.Forms;
using XmlUtility;
using System.Drawing;
using DhGeometrie;
using DhGeometrieBewerkingen;
using RevitDBBImport;
using AlroVik;
using DhDataBasis;
using DhRevitDBBCommon.Family;

namespace SelriVo
{
	/// <summary>
	/// Manual transaction mode means Revit opens no transaction for the command, so every change
	/// below runs inside a Transaction that the code starts and commits itself.
	/// </summary>
	[TransactionAttribute(TransactionMode.Manual)]
	public class BatchConverter : IExternalCommand
	{		
		#region constanten
		/// <summary>
		/// Millimetres per foot. Dividing a millimetre value by it gives Revit's internal feet, so
		/// 304.8 mm becomes 1 ft and 609.6 mm becomes 2 ft.
		/// </summary>
		private const double FEETFACTOR = 304.8;
		#endregion
		#region members
		/// <summary>
		/// Family document that AlleenFine or Convert is building at the moment. CreateExtrusion
		/// and CreateGeomCombination work on this field, so it must be set before they are called.
		/// </summary>
		private Document mNewFamilyDoc;
		private Document mCurrentDocument;
		/// <summary>
		/// Creation factory of mNewFamilyDoc, used by CreateExtrusion for NewExtrusion. It is
		/// reassigned every time mNewFamilyDoc is, so the two always refer to the same document.
		/// </summary>
		private Autodesk.Revit.Creation.FamilyItemFactory mFamilyCreate;
		private FamilyManager mFamilyManager;
		/// <summary>
		/// Revit application used to open and create documents and to purge released API objects.
		/// It is set by the two-argument constructor or by Execute, and stays null after the
		/// parameterless constructor until Execute runs.
		/// </summary>
		private Autodesk.Revit.ApplicationServices.Application mApplication;
		#endregion

		#region properties
		#endregion

		#region constructors
		/// <summary>
		/// Lets code outside Execute use the batch methods by supplying the application and project
		/// document directly.
		/// </summary>
		public BatchConverter(Autodesk.Revit.ApplicationServices.Application application, Document projDoc)
		{
			mApplication = application;
			mCurrentDocument = projDoc;
			
		}

		/// <summary>
		/// Parameterless constructor used when Revit creates the command. All fields stay unset
		/// until Execute fills them.
		/// </summary>
		public BatchConverter()
		{
			
		}

    private List<Document> tempElements = new List<Document>(); // beheert de families die in het revit document geopend zijn. 
                                                                // Als deze niet opgeruimd worden dan blijven ze in het geheugen. In de debugger stopt revit dan met werken,
                                                                // maar als range geopend wordt dan revit wel door.

    #region headers voor het logbestand
    /// <summary>
    /// Schrijft tekst in het log bestand (naam van het dhg met de fout)
    /// </summary>
    /// <param name="text"></param>
    private void LogText(string text)
    {
      // Writes with Write, not WriteLine. Callers start a new record with "\n" and add
      // ";"-separated notes, so everything logged for one dhg ends up on one CSV row.
      try
      {
        Directory.CreateDirectory(@"c:\temp");
        // The true argument opens the file in append mode, so log text from earlier runs is kept.
        using (StreamWriter lg = new StreamWriter(@"c:\temp\BatchConvertFouteGeometrie.csv", true))
        {
          lg.Write(text);
          lg.Flush();
          lg.Close();
        }
      }
      catch (Exception ex)
      {
        // Write errors are not rethrown. The user sees a message box and the batch carries on
        // without that log entry.
        System.Windows.Forms.MessageBox.Show("Geen schrijfrechten in de map c:\\temp\\");
      }
    }

    /// <summary>
    /// Schrijft tekst in het log bestand (alle fouten tijdens het converteren)
    /// </summary>
    /// <param name="text"></param>
    private void LogFout(string text)
    {
      // Unlike LogText, writes a complete line per call. OnNieuwLogItem also sends every log
      // message through this method.
      try
      {
        Directory.CreateDirectory(@"c:\temp");
        using (StreamWriter lg = new StreamWriter(@"c:\temp\BatchConvertLog.csv", true))
        {
          lg.WriteLine(text);
          lg.Flush();
          lg.Close();
        }
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show("Geen schrijfrechten in de map c:\\temp\\");
      }
    }
    #endregion
    #endregion

    #region static members
    /// <summary>
    /// Het formulier wordt opgeslagen, zodat deze niet steeds opnieuw geopend hoeft te worden.
    /// </summary>
    private static BatchConverterForm form = new BatchConverterForm();
		#endregion

		#region overriden methoden
		#region Execute
		/// <summary>
		/// De methode die uitgevoerd wordt als de class wordt opgestart
		/// </summary>
		/// <param name="commandData"></param>
		/// <param name="message"></param>
		/// <param name="elements"></param>
		/// <returns></returns>
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// Huidige informatie met betrekking tot de omgeving
			mApplication = commandData.Application.Application;
			// Stored so ConvertDhgNaarRfa can pass the project document to the converteer object
			// that links parameters.
			mCurrentDocument = commandData.Application.ActiveUIDocument.Document;
			
			// The form is static and outlives each command run, so it is pointed at the new
			// instance every time to work with the current application and document.
			form.Converter = this;
			// A form that is already showing is not opened again. Execute reports Succeeded once
			// the modal dialog closes, whatever happened in it.
			if (!form.Visible)
			{
				form.ShowDialog();
			}
			return Result.Succeeded;			
		}
		#endregion
    #endregion

    #region CheckFamilies
    /// <summary>
    /// het controleren van de families op open eindjes.
    /// </summary>
    /// <param name="FamiliesPad"></param>
    public void CheckFamilies(string FamiliesPad, bool materiaal, bool profilefamily, bool groups)
    {
      DirectoryInfo dir = new DirectoryInfo(FamiliesPad);
      // Unlike the other batch methods, this one searches every subfolder of FamiliesPad for .rfa
      // files.
      FileInfo[] fi = dir.GetFiles("*.rfa", SearchOption.AllDirectories);
      int iTeller = 0;

      for (int iFile = 0; iFile < fi.Length; iFile++)
      {
        // Runs on iFile 49, 99, 149 and so on, which frees released API objects once every 50
        // families.
        if(iFile % 50 == 49)
        {
          mApplication.PurgeReleasedAPIObjects(); // is wel traag
        }
        string fn = fi[iFile].FullName;
        // The family is only read. It is closed without saving at the end of the loop, so the
        // files on disk do not change.
        Document doc = mApplication.OpenDocumentFile(fn);

        FilteredElementCollector col = new FilteredElementCollector(doc);
        var fams = col.OfClass(typeof(GenericForm));
        // Only GenericForm elements are checked. Each problem found writes one LogFout line and
        // adds to iTeller, so one form can count more than once, and the total counts problems,
        // not families.
        foreach (GenericForm f in fams.ToElements())
        {          
          // The material check covers only solid forms. Void forms are skipped.
          if(materiaal && (f.IsSolid))
          {
            Autodesk.Revit.DB.Parameter param = f.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
            if(param == null)
            {
              this.LogFout(fn + " - Geen materiaal - Id:" + ZenneZo.Utils.GetIdValue(f.Id).ToString());
              iTeller++;
            }
            else
            {
              Autodesk.Revit.DB.ElementId eid = param.AsElementId();
              // A material id value of -1 is logged as "Geen materiaal", the same as a missing
              // parameter.
              if(ZenneZo.Utils.GetIdValue(eid) == -1)
              {
                this.LogFout(fn + " - Geen materiaal - Id:" + ZenneZo.Utils.GetIdValue(f.Id).ToString());
                iTeller++;
              }
              else
              {
                // The transaction is rolled back right after the lookup, so it leaves nothing
                // behind in the family.
                Transaction t = new Transaction(doc, "materiaal ophalen");
                t.Start();

                Material mat = doc.GetElement(eid) as Material;

                t.RollBack();

                // Besides a material that does not resolve, any material whose name contains
                // "Default" is reported as missing.
                if(mat == null || mat.Name.Contains("Default"))
                {
                  this.LogFout(fn + " - Geen materiaal - Id:" + ZenneZo.Utils.GetIdValue(f.Id).ToString());
                  iTeller++;
                }
              }
            }
          }

          // Reports sweeps whose profile comes from a profile family symbol.
          if(profilefamily && (f is Sweep) && ((f as Sweep).ProfileSymbol != null))
          {
            this.LogFout(fn + " - Profilefamily - Id:" + ZenneZo.Utils.GetIdValue(f.Id).ToString());
            iTeller++;
          }

          if(groups)
          {
            this.LogFout(fn + " - Group - Id:" + ZenneZo.Utils.GetIdValue(f.Id).ToString());
            iTeller++;
          }
        }
        doc.Close(false);

        // Percentage of files done, rounded to the nearest whole number. For example, file index 2
        // of 8 gives 3 / 8 * 100 = 37.5, and Convert.ToInt32 rounds that to 38.
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));
      }

      // The count in this message is the number of problems logged, not the number of faulty
      // families.
      OnConversieKlaar(new ConversieKlaarEventArgs("Klaar! Er zijn " + iTeller.ToString() + " fouten in " + fi.Length.ToString() + " families gevonden."));
    }
    #endregion

    #region AlleenFine
    /// <summary>
    /// Converteer alle families zonder lod's
    /// </summary>
    /// <param name="FamiliesPath"></param>
    /// <param name="OutputPath"></param>
    public void AlleenFine(string FamiliesPath, string OutputPath)
    {
      if (!Directory.Exists(OutputPath))
      {
        Directory.CreateDirectory(OutputPath);
      }

      DirectoryInfo dir = new DirectoryInfo(FamiliesPath);
      // Only the top level of FamiliesPath is read.
      FileInfo[] fi = dir.GetFiles("*.rfa");
      int iTeller = 0;

      for (int iFile = 0; iFile < fi.Length; iFile++)
      {
        // Purges released API objects once every 50 files, as CheckFamilies does.
        if(iFile % 50 == 49)
        {
          mApplication.PurgeReleasedAPIObjects(); // is wel traag
        }
        // Progress is reported before the existence check, so files that are skipped still move
        // the progress bar forward.
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));

        string NewPath = Path.Combine(OutputPath, fi[iFile].Name);
        // A family that already exists in OutputPath is left alone. A rerun after an interruption
        // therefore only handles the files that have not been converted yet.
        if (!File.Exists(NewPath))
        {
          string fn = fi[iFile].FullName;
          Document doc = mApplication.OpenDocumentFile(fn);
          // Round trip: the geometry of the opened family is exported into a DhGeGeometrie and
          // then imported into a new family built from the generic model template.
          DhRvRevitToSolidDhg pRevitToDhg = new DhRvRevitToSolidDhg();
          DhGeGeometrie pGe = new DhGeGeometrie();
          string trefwoord;
          pRevitToDhg.ExportToGeometrie(doc, pGe, out trefwoord);

          ImporteerDhg3Data pImportDhg = new ImporteerDhg3Data();
          pImportDhg.CurrentApplication = mApplication;
          
          // The new family is kept in mNewFamilyDoc, and its factory and manager are stored in the
          // shared fields with it.
          mNewFamilyDoc = mApplication.NewFamilyDocument(mApplication.FamilyTemplatePath + @"\Metric Generic Model.rft");
          if (mNewFamilyDoc == null)
          {
            // This throws out of the whole batch, so no ConversieKlaar message is raised for the
            // files that remain.
            throw new Exception("Kan familie template niet openen.");
          }
          mFamilyCreate = mNewFamilyDoc.FamilyCreate;
          mFamilyManager = mNewFamilyDoc.FamilyManager;

          pImportDhg.ImportFromGeometrie(pGe, mNewFamilyDoc, out Material matFil, DhRvTemplateFunctionData.ConverteerFunctie.RFA_Rookkanaal_Generiek, false);
          SaveAsOptions saveAs = new SaveAsOptions();
          saveAs.OverwriteExistingFile = true;
          // The output keeps the source file name. The source family is then closed without
          // saving, so it stays unchanged.
          mNewFamilyDoc.SaveAs(NewPath, saveAs);
          mNewFamilyDoc.Close(false);
          doc.Close(false);
          iTeller++;
        }
      }

      OnConversieKlaar(new ConversieKlaarEventArgs("Klaar! Er zijn " + iTeller.ToString() + " families geconverteerd."));
    }
    #endregion

    #region ZetVisibility
    public void ZetVisibility(string FamiliesPath, string OutputPath, bool C, bool M, bool F, bool TB, bool FB, bool LR, bool Cut)
    {
      // Flags C, M and F set visibility at coarse, medium and fine detail. TB, FB and LR set it
      // for top/bottom, front/back and left/right views, and Cut sets it for plan and RCP cut.
      if(!Directory.Exists(OutputPath))
      {
        Directory.CreateDirectory(OutputPath);
      }

      DirectoryInfo dir = new DirectoryInfo(FamiliesPath);
      FileInfo[] fi = dir.GetFiles("*.rfa");
      int iTeller = 0;

      for(int iFile = 0; iFile < fi.Length; iFile++)
      {
        if(iFile % 50 == 49)
        {
          mApplication.PurgeReleasedAPIObjects(); // is wel traag
        }
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));

        string NewPath = Path.Combine(OutputPath, fi[iFile].Name);
        // Families already present in OutputPath are skipped, so an interrupted run can be
        // restarted.
        if(!File.Exists(NewPath))
        {
          string fn = fi[iFile].FullName;
          Document doc = mApplication.OpenDocumentFile(fn);

          // The change is committed in the opened document and then saved only under NewPath. The
          // source file on disk keeps its old visibility because the document is closed without
          // saving afterwards.
          Transaction t = new Transaction(doc, "zet visibility");
          t.Start();

          FilteredElementCollector col = new FilteredElementCollector(doc);
          IList<Element> fams = col.OfClass(typeof(GenericForm)).ToElements();
          
          // One visibility object is built per family and applied to every GenericForm in it, so
          // all forms end up with the same settings.
          FamilyElementVisibility visibility = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
          visibility.IsShownInFine = F;
          visibility.IsShownInMedium = M;
          visibility.IsShownInCoarse = C;
          visibility.IsShownInFrontBack = FB;
          visibility.IsShownInTopBottom = TB;
          visibility.IsShownInLeftRight = LR;
          visibility.IsShownInPlanRCPCut = Cut;

          foreach (GenericForm fam in fams)
          {
            fam.SetVisibility(visibility);
          }
          t.Commit();

          SaveAsOptions saveAs = new SaveAsOptions();
          saveAs.OverwriteExistingFile = true;
          doc.SaveAs(NewPath, saveAs);
          doc.Close(false);
          iTeller++;
        }
      }
      OnConversieKlaar(new ConversieKlaarEventArgs("Klaar! Er zijn " + iTeller.ToString() + " families verwerkt."));
    }
    #endregion

    #region ZetSegPrecParam
    /// <summary>
    /// Update de segmentatie parameter naar de opgegeven
    /// </summary>
    /// <param name="inputpad"></param>
    /// <param name="precisie"></param>
    public void ZetSegPrecParam(string inputpad, double precisie)
    {
      // A missing input folder is reported through ConversieKlaar, and no file is touched.
      if(!Directory.Exists(inputpad))
      {
        OnConversieKlaar(new ConversieKlaarEventArgs("Het pad met bronbestanden bestaat niet."));
        return;
      }
      // Processed families are moved into "Gedaan" inside the input folder. A rerun then only sees
      // the files that have not been handled yet.
      if(!Directory.Exists(Path.Combine(inputpad, "Gedaan")))
      {
        Directory.CreateDirectory(Path.Combine(inputpad, "Gedaan"));
      }

      DirectoryInfo dir = new DirectoryInfo(inputpad);
      FileInfo[] fi = dir.GetFiles("*.rfa");
      for(int iFile = 0; iFile < fi.Length; iFile++)
      {
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));

        string fn = fi[iFile].FullName;
        Document doc = mApplication.OpenDocumentFile(fn);

        Transaction t = new Transaction(doc, "BCB: segmentatie parameter");
        t.Start();

        // Looks up BCB_Segmentatie and adds it as a Number parameter if it is missing. The false
        // argument makes it a type parameter, and the empty ForgeTypeId leaves the group unset.
        FamilyParameter par = ZenneZo.Utils.BCBGetParameter(doc.FamilyManager, "BCB_Segmentatie");
        if (par == null)
        {
          par = doc.FamilyManager.AddParameter("BCB_Segmentatie", new ForgeTypeId(), SpecTypeId.Number, false);
        }

        // FamilyManager.Set writes to the current type, so a family without any type first gets
        // one named "Basis".
        if (doc.FamilyManager.CurrentType == null)
        {
          doc.FamilyManager.NewType("Basis");
        }
        // precisie is stored as a unitless number, with no millimetre-to-feet conversion.
        doc.FamilyManager.Set(par, precisie);
        
        t.Commit();
        // Closing with true saves the change into the source file before it is moved.
        doc.Close(true);

        // File.Move does not overwrite, so a file with the same name already in "Gedaan" makes
        // this throw and stops the batch.
        File.Move(fn, Path.Combine(inputpad, "Gedaan", fi[iFile].Name));
      }

      // The count reported is every .rfa found, because there is no skip path in the loop.
      OnConversieKlaar(new ConversieKlaarEventArgs("Aantal bestanden verwerkt: " + fi.Length.ToString()));
    }
    #endregion

    #region VerwijderSegPrecParam
    /// <summary>
    /// Verwijder de segmentatie parameter van de families
    /// </summary>
    /// <param name="inputpad"></param>
    public void VerwijderSegPrecParam(string inputpad)
    {
      if(!Directory.Exists(inputpad))
      {
        OnConversieKlaar(new ConversieKlaarEventArgs("Het pad met bronbestanden bestaat niet."));
        return;
      }
      if(!Directory.Exists(Path.Combine(inputpad, "Gedaan")))
      {
        Directory.CreateDirectory(Path.Combine(inputpad, "Gedaan"));
      }

      DirectoryInfo dir = new DirectoryInfo(inputpad);
      FileInfo[] fi = dir.GetFiles("*.rfa");
      // Counts only the families in which the parameter was actually found. The summary compares
      // it with the total number of files.
      int iVerwijderd = 0;
      for(int iFile = 0; iFile < fi.Length; iFile++)
      {
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));

        string fn = fi[iFile].FullName;
        Document doc = mApplication.OpenDocumentFile(fn);

        Transaction t = new Transaction(doc, "segmentatie parameter");
        t.Start();

        FamilyParameter par = ZenneZo.Utils.BCBGetParameter(doc.FamilyManager, "BCB_Segmentatie");
        if(par != null)
        {
          doc.FamilyManager.RemoveParameter(par);
          iVerwijderd++;
        }

        t.Commit();
        // Every family is saved and moved to "Gedaan", including those where nothing was removed.
        doc.Close(true);
        File.Move(fn, Path.Combine(inputpad, "Gedaan", fi[iFile].Name));
      }

      OnConversieKlaar(new ConversieKlaarEventArgs("In " + iVerwijderd.ToString() + " van de " + fi.Length.ToString() + " families is de segmentatie" +
        " parameter gevonden en verwijderd."));
    }
    #endregion

    #region MaakTypeRfa
    /// <summary>
    /// Type catalogi omzetten naar meerdere families.
    /// </summary>
    /// <param name="inputpad">de input locatie</param>
    /// <param name="outputpad">de output locatie</param>
    public void MaakTypeRfa(string inputpad, string outputpad)
    {
      if(!Directory.Exists(inputpad))
      {
        OnConversieKlaar(new ConversieKlaarEventArgs("Het pad met bronbestanden bestaat niet."));
        return;
      }
      if(!Directory.Exists(outputpad))
      {
        Directory.CreateDirectory(outputpad);
      }
      if(!Directory.Exists(Path.Combine(inputpad, "Gedaan")))
      {
        Directory.CreateDirectory(Path.Combine(inputpad, "Gedaan"));
      }
      DirectoryInfo dir = new DirectoryInfo(inputpad);
      FileInfo[] fi = dir.GetFiles("*.rfa");
      int iTeller = 0;
      int iNewFamiliesTeller = 0;
      
      for(int iFile = 0; iFile < fi.Length; iFile++)
      {
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));

        string fn = fi[iFile].FullName;
        // Besides raising NieuwLogItem, this also writes the line to BatchConvertLog.csv through
        // OnNieuwLogItem.
        this.OnNieuwLogItem(new NieuwLogItemEventArgs("Bezig met " + fi[iFile].Name));
        
        // overzetten naar een nieuw type van de family
        // ======================================================
        string TxtPath = fn.Substring(0, fn.Length - 3) + "txt";
        // The type catalog is the file with the same base name and a .txt extension. Substring
        // drops only "rfa" and keeps the dot, so "kast.rfa" becomes "kast.txt".
        if(File.Exists(TxtPath))
        {
          // type catalog benaderen
          TypeCatalogParser parser = null;
          try
          {
            // A catalog that cannot be parsed is logged, and the family is skipped entirely. It
            // stays in the input folder and does not add to iTeller.
            parser = new TypeCatalogParser(TxtPath);
          }
          catch(Exception ex)
          {
            this.OnNieuwLogItem(new NieuwLogItemEventArgs("'Fout bij het lezen van de type catalog " + TxtPath + ":\r\n" + ex.Message));
            continue;
          }
          // The source family is reopened for each catalog type, so every output starts from the
          // unchanged original and only gets that one type's values.
          foreach(string TypeNaam in parser.Types)
          {
            Document doc = mApplication.OpenDocumentFile(fn);
            Transaction t = new Transaction(doc, "Zet parameters");
            t.Start();
            foreach(TypeParameter Par in parser.GeefTypeParameterWaarden(TypeNaam))
            {
              // Catalog columns that are not family parameters are skipped. get_Parameter gives null
              // for unknown names.
              FamilyParameter FamPar = doc.FamilyManager.get_Parameter(Par.Naam);
              // Catalog columns that are not family parameters are skipped, and so are parameters
              // driven by a formula, since those cannot be set directly.
              if (FamPar != null && !FamPar.IsDeterminedByFormula)
              {
                if(FamPar.StorageType == StorageType.Double)
                {
                  // Values are parsed with a dot as the decimal separator and divided by 304.8, so
                  // a catalog value of "600" is stored as about 1.9685 ft. This applies to every
                  // Double parameter.
                  doc.FamilyManager.Set(FamPar, double.Parse(Par.Waarde, new System.Globalization.CultureInfo("en-US")) / FEETFACTOR);
                }
                else if(FamPar.StorageType == StorageType.Integer)
                {
                  // Integer values are parsed with the current culture. Text that is not a number
                  // throws here, and nothing catches it.
                  doc.FamilyManager.Set(FamPar, int.Parse(Par.Waarde));
                }
                else if(FamPar.StorageType != StorageType.ElementId)
                {
                  // ElementId parameters are left untouched. All remaining storage types get the
                  // catalog text as a string.
                  doc.FamilyManager.Set(FamPar, Par.Waarde);
                }
              }
            }
            t.Commit();
            
            // opslaan in nieuwe familie
            string NieuwNaam = Path.Combine(outputpad, TypeNaam + ".rfa").Replace('/', '_');
            SaveAsOptions saveAs = new SaveAsOptions();
            saveAs.OverwriteExistingFile = true;
            bool bOpslaan = true;
            try
            {
              // A failed save is only logged. The document is still closed and the loop carries on
              // with the next type.
              doc.SaveAs(NieuwNaam, saveAs);
            }
            catch
            {
              bOpslaan = false;
            }
            if(bOpslaan)
            {
              iNewFamiliesTeller++;
              OnNieuwLogItem(new NieuwLogItemEventArgs(NieuwNaam + " is opgeslagen."));
            }
            else
            {
              OnNieuwLogItem(new NieuwLogItemEventArgs("Fout bij opslaan van: " + NieuwNaam));
            }
            //sluiten
            doc.Close(false);
          }
        }
        else
        {
          // 1 nieuwe familie
          Document doc = mApplication.OpenDocumentFile(fn);
          // Without a catalog, each existing family type becomes its own family. The type names
          // are collected first and the document is closed, because every type needs a freshly
          // opened copy.
          FamilyManager famman = doc.FamilyManager;
          List<string> typeNames = new List<string>();
          foreach(FamilyType ft in famman.Types)
          {
            typeNames.Add(ft.Name);
          }
          doc.Close(false);

          foreach(string typeName in typeNames)
          {
            // opnieuw naar een familie
            doc = mApplication.OpenDocumentFile(fn);
            famman = doc.FamilyManager;

            // Verwijderen van de overgebleven types
            Transaction t = new Transaction(doc, "Sla type op");
            List<FamilyType> ftypes = new List<FamilyType>();
            FamilyType become = null;
            // Splits the types into the one to keep (become) and all others, which are removed in
            // the transaction below.
            foreach (FamilyType ft in famman.Types)
            {
              if(ft.Name != typeName)
              {
                ftypes.Add(ft);
              }
              else
              {
                become = ft;
              }
            }

            t.Start();
            foreach(FamilyType ft in ftypes)
            {
              // DeleteCurrentType only removes the current type, so each unwanted type is made
              // current right before it is deleted.
              famman.CurrentType = ft;
              famman.DeleteCurrentType();
            }
            // Makes the kept type current again, so the saved family opens with the right values.
            famman.CurrentType = become;
            t.Commit();

            // opslaan in nieuwe familie
            string NieuwNaam = Path.Combine(outputpad, typeName + ".rfa").Replace('/', '_');
            SaveAsOptions saveAs = new SaveAsOptions();
            saveAs.OverwriteExistingFile = true;
            bool bOpslaan = true;
            try
            {
              doc.SaveAs(NieuwNaam, saveAs);
            }
            catch
            {
              bOpslaan = false;
            }
            if(bOpslaan)
            {
              iNewFamiliesTeller++;
              OnNieuwLogItem(new NieuwLogItemEventArgs(NieuwNaam + " is opgeslagen."));
            }
            else
            {
              OnNieuwLogItem(new NieuwLogItemEventArgs("Fout bij opslaan van: " + NieuwNaam));
            }
            doc.Close(false);
          }
        }
        
        // bestanden opruimen
        if(File.Exists(Path.Combine(inputpad, "Gedaan", fi[iFile].Name)))
        {
          File.Delete(Path.Combine(inputpad, "Gedaan", fi[iFile].Name));
        }
        File.Move(fn, Path.Combine(inputpad, "Gedaan", fi[iFile].Name));
        
        // The type catalog is moved into "Gedaan" along with its family, replacing any earlier
        // copy there in the same way.
        if(File.Exists(TxtPath))
        {
          if(File.Exists(Path.Combine(inputpad, "Gedaan", fi[iFile].Name.Substring(0, fi[iFile].Name.Length - 3) + "txt")))
          {
            File.Delete(Path.Combine(inputpad, "Gedaan", fi[iFile].Name.Substring(0, fi[iFile].Name.Length - 3) + "txt"));
          }
          File.Move(TxtPath, Path.Combine(inputpad, "Gedaan", fi[iFile].Name.Substring(0, fi[iFile].Name.Length - 3) + "txt"));
        }
        // Counts source families handled, not the number of families written.
        iTeller++;
      }
      
      OnConversieKlaar(new ConversieKlaarEventArgs("Aantal bestanden verwerkt: " + iTeller.ToString()));
    }

    #endregion

    #region Convert dhd naar rfa
    /// <summary>
    /// Het converteren van een .dhd naar een revit familie
    /// </summary>
    /// <param name="dhgPad">de bronmap</param>
    /// <param name="rfaPad">de doelmap</param>
    public void ConvertDhgNaarRfa(string dhgPad, string rfaPad)
    {
      if(!Directory.Exists(dhgPad))
      {
        OnConversieKlaar(new ConversieKlaarEventArgs("Het Dhgpad bestaat niet."));
        return;
      }
      if(!Directory.Exists(rfaPad))
      {
        Directory.CreateDirectory(rfaPad);
      }
      if(!Directory.Exists(Path.Combine(dhgPad, "Gedaan")))
      {
        Directory.CreateDirectory(Path.Combine(dhgPad, "Gedaan"));
      }
      
      DirectoryInfo dir = new DirectoryInfo(dhgPad);
      // Only the top level of dhgPad is searched, and only for .dhg files.
      FileInfo[] fi = dir.GetFiles("*.dhg");
      int iTeller = 0;
      
      for(int iFile = 0; iFile < fi.Length; iFile++)
      {
        // Purges released API objects once every 100 files, at iFile 99, 199 and so on.
        if(iFile % 100 == 99)
        {
          mApplication.PurgeReleasedAPIObjects(); // is wel traag
        }
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));

        string fn = fi[iFile].FullName;
        // Removes the four-character ".dhg" extension, so "a.dhg" becomes rfaPad\a.rfa.
        string NewPath = Path.Combine(rfaPad, fi[iFile].Name.Substring(0, fi[iFile].Name.Length - 4)) + ".rfa";
        this.OnNieuwLogItem(new NieuwLogItemEventArgs("Bezig met " + fi[iFile].Name));

        DhGeGeometrie geometrie = new DhGeGeometrie();
        geometrie.Read(fn);
        // A dhg without 3D elements is logged and left in the input folder, and the counter does
        // not change.
        if(geometrie.Model3D.Count == 0)
        {
          // geen 3D info aanwezig
          OnNieuwLogItem(new NieuwLogItemEventArgs("Geen 3D model aanwezig, dhg overgeslagen!"));
        }
        else
        {
          // familie type pakken voor ophalen WUID voor segmentatieniveau
          string wuid = string.Empty;
          // Takes the first section that is not named "verzamelblad" and has a CadCode. The WUID
          // is that code without its first two characters.
          DhGe2DModel index = geometrie.Snedes.Where(snede => snede.SnedeNaam != "verzamelblad" && !string.IsNullOrWhiteSpace(snede.GeefInfo("CadCode"))).FirstOrDefault();
          if(index != null) 
          {
            wuid = index.GeefInfo("CadCode").Substring(2);
          }
          else
          {
            // geen nuttige snede info, bijv de importer uit elementbewerking dhg export,
            // dan een nuttige code uit het 3d model halen
            DhGe3DVormvastePlaatsing vorm = geometrie.Model3D.Where(ele => ele is DhGe3DVormvastePlaatsing).FirstOrDefault() as DhGe3DVormvastePlaatsing;
            if(vorm != null)
            {
              wuid = vorm.Code.Substring(2);
            }
          }
          if(!string.IsNullOrWhiteSpace(wuid))
          {
            string bcbCode = string.Empty;
            string classCode = string.Empty;
            WCGebouwImport.LeesParameters(wuid, out bcbCode, out classCode);
            // Takes the first BCB property whose name contains "sfb" in any letter case. Its value
            // selects the template together with classCode, and "00" is used when there is none.
            EigenschapDh sfb = converteer.BCBEigenschappen.Eigenschappen.Where(eig => eig.Naam.ToLower().Contains("sfb")).FirstOrDefault();
            string SfbSubname = "00";
            if(sfb != null)
            {
              SfbSubname = sfb.Waarde.ToString();
            }
            DhBCBclassNaarRevit converter = new DhBCBclassNaarRevit(classCode, SfbSubname);
            string TemplateName = converter.revitTemplateNaam;
            // bugfix in de template naam instellingen:
            if (TemplateName.ToLower().Contains("deur"))
            {
              // These overrides replace the template name that converter returns for names
              // containing "deur" or "kozijn".
              TemplateName = "BCB Algemeen Model.rft";
            }
            else if(TemplateName.ToLower().Contains("kozijn"))
            {
              TemplateName = "BCB Algemeen Kozijn.rft";
            }
            Document newFamilyDoc = mApplication.NewFamilyDocument(mApplication.FamilyTemplatePath + @"\" + TemplateName);
            // If the template cannot be opened, the file is logged and skipped. The continue also
            // skips the iTeller increment, and the dhg stays in the input folder.
            if(newFamilyDoc == null)
            {
              OnNieuwLogItem(new NieuwLogItemEventArgs("Template " + TemplateName + " kon niet worden geopend, Dhg overgeslagen!"));
              continue;
            }
            Transaction tr = new Transaction(newFamilyDoc, "Koppel parameters");
            TransactionStatus status = tr.Start();
            
            FamilyType pFamType = newFamilyDoc.FamilyManager.CurrentType;
            // The family type is named after the dhg file name without its extension. An existing
            // current type is renamed, and otherwise a new type is made.
            string pFamTypeName = fi[iFile].Name.Substring(0, fi[iFile].Name.Length - 4);
            if(pFamType != null)
            {
              newFamilyDoc.FamilyManager.RenameCurrentType(pFamTypeName);
            }
            else
            {
              newFamilyDoc.FamilyManager.NewType(pFamTypeName);
            }
            converteer koppelen = new converteer(mCurrentDocument, "");
            try
            {
              // On an error the catch rolls back and disposes, and finally only commits a
              // transaction that is still started.
              converteer.KoppelFamilyParameters(wuid, koppelen, newFamilyDoc, true, "", "", true);
            }
            catch
            {
              // After a rollback, status is no longer Started, so finally commits nothing. The
              // geometry import below still runs on the same family document.
              if(status == TransactionStatus.Started)
              {
                status = tr.RollBack();
              }
              tr.Dispose();
            }
            finally
            {
              if(status == TransactionStatus.Started)
              {
                status = tr.Commit();
              }
            }
            
            // converteren
            ImporteerDhg3Data pImportDhg = new ImporteerDhg3Data();
            pImportDhg.CurrentApplication = mApplication;
            pImportDhg.CoarseSchaal = 6;
            pImportDhg.MediumSchaal = 4;
            pImportDhg.FineSchaal = 2;
            int sfbInt = 0;
            // Uses the whole-number part before the first dot. "21.2" gives 21 and "00" gives 0,
            // and text that cannot be parsed also leaves 0.
            int.TryParse(SfbSubname.Split(new Char[] { '.' })[0], out sfbInt);
            pImportDhg.Nlsfb = sfbInt;
            // The loop walks backwards because split parts are appended at the end, beyond i, and
            // are not visited again. RemoveAt(i) also leaves the lower, unvisited indices in
            // place. For example, with 3 elements and a placement at i = 2 that splits into 2
            // parts, the list grows to 5 and then drops index 2.
            for(int i = geometrie.Model3D.Count - 1; i >= 0; i--)
            {
              DhGe3DVormvastePlaatsing plaatsing = geometrie.Model3D[i] as DhGe3DVormvastePlaatsing;
              if (plaatsing != null)
              {
                geometrie.Model3D.AddRange(plaatsing.Splits());
                geometrie.Model3D.RemoveAt(i);
              }
            }
            if (pImportDhg.ImportFromGeometrie(geometrie, newFamilyDoc, out Material matFil, DhRvTemplateFunctionData.ConverteerFunctie.RFA_Rookkanaal_Generiek, false))
            {
              // opslaan als
              SaveAsOptions saveAs = new SaveAsOptions();
              saveAs.OverwriteExistingFile = true;
              newFamilyDoc.SaveAs(NewPath, saveAs);
              newFamilyDoc.Close(false);
              // A dhg that converted successfully moves to "Gedaan", and any earlier copy there is
              // deleted first.
              if(File.Exists(Path.Combine(dhgPad, @"Gedaan\") + fi[iFile].Name))
              {
                File.Delete(Path.Combine(dhgPad, @"Gedaan\") + fi[iFile].Name);
              }
              File.Move(fn, Path.Combine(dhgPad, @"Gedaan\") + fi[iFile].Name);
            }
            else
            {
              this.OnNieuwLogItem(new NieuwLogItemEventArgs("Er is een fout opgetreden bij het converteren van de geometrie!"));
              newFamilyDoc.Close(false);
              // Cancels out the iTeller++ below, so a failed conversion is not counted.
              iTeller--;
            }
          }
          else
          {
            // geen breakdown niveau
            OnNieuwLogItem(new NieuwLogItemEventArgs("Geen WUID gevonden, Dhg overgeslagen!"));
            // Here too the decrement cancels out the shared increment, so a dhg without a WUID is
            // not counted.
            iTeller--;
          }
          iTeller++;
        }
      }

      OnConversieKlaar(new ConversieKlaarEventArgs("Klaar! Er zijn " + iTeller.ToString() + " dhg's geconverteerd."));
    }
    #endregion

    #region Convert Dhg
    /// <summary>
    /// Converteren van Dhg naar rfa.
    /// Wordt gedaan zonder type catalogs zodat dit gebruikersvriendelijk is
    /// </summary>
    /// <param name="dhgPath">bron map</param>
    /// <param name="familiesPath">doel map</param>
    public void Convert(string dhgPath, string familiesPath)
    {
      if(!Directory.Exists(dhgPath))
      {
        OnConversieKlaar(new ConversieKlaarEventArgs("Het pad bestaat niet."));
        return;
      }
      try
      {
        // Writes a start marker into BatchConvertFouteGeometrie.csv. Every dhg then gets its own
        // row there.
        this.LogText("\n=== Start conversie: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " ===");
      }
      catch(Exception E)
      {
        OnConversieKlaar(new ConversieKlaarEventArgs("Fout tijdens het schrijven in het log bestand.\n\n" + E.Message));
        return;
      }

      DirectoryInfo dir = new DirectoryInfo(dhgPath);
      FileInfo[] fi = dir.GetFiles("*.dhg");
      int iTeller = 0;
      for (int iFile = 0; iFile < fi.Length; iFile++)
      {
        if(iFile % 100 == 99)
        {
          // Purges released API objects once every 100 files.
          mApplication.PurgeReleasedAPIObjects(); // is wel traag maar toch nodig.
        }
        double rProcent = (System.Convert.ToDouble(iFile + 1) / System.Convert.ToDouble(fi.Length)) * 100;
        OnVoortgangUpdate(new VoortgangUpdateEventArgs(System.Convert.ToInt32(rProcent)));
        string fn = fi[iFile].FullName;
        string NewPath = Path.Combine(familiesPath, fi[iFile].Name.Substring(0, fi[iFile].Name.Length - 4)) + ".rfa";
        //eindresultaat.
        if (!File.Exists(NewPath))
        {
          // nieuwe document maken

          mNewFamilyDoc = mApplication.NewFamilyDocument(mApplication.FamilyTemplatePath + @"\Metric Generic Model.rft");
          mFamilyCreate = mNewFamilyDoc.FamilyCreate;
          mFamilyManager = mNewFamilyDoc.FamilyManager;

          // Starts this dhg's CSV row. Notes from Has2d, CreateExtrusion and the save step are
          // added to it with ";" separators.
          LogText("\n" + fn);

          DhGeGeometrie geometrie = new DhGeGeometrie();
          geometrie.Read(fn);
          DhGe3DModel model3d = null;

          // alleen 2.5D omzetten
          for (int i = geometrie.Model2D5.Count - 1; i >= 0; i--)
          {
            // Placements in the 2.5D model whose code starts with "0" and ends with "0" or "3" are
            // removed before the 3D model is built. The loop runs backwards so RemoveAt does not
            // shift entries that have not been visited yet.
            DhGeModelPlaatsing plaatsing = geometrie.Model2D5[i] as DhGeModelPlaatsing;
            if (plaatsing != null && plaatsing.Code.StartsWith("0"))
            {
              if (plaatsing.Code.EndsWith("0") || plaatsing.Code.EndsWith("3"))
                geometrie.Model2D5.RemoveAt(i);
            }
          }

          try
          {
            // If the 3D model cannot be built from the 2.5D model, the failure is logged to
            // BatchConvertLog.csv and the dhg is skipped.
            model3d = DhGe3DModelBewerkingen.GeefAfbeeldModel(geometrie.Model2D5, true, true, false) as DhGe3DModel;
          }
          catch
          {
            LogFout(fn + ";Fout: Kan geen afbeeldmodel geven.");
            continue;
          }
          // Elements other than extrusions, 0D, 1D and dimension elements are only noted in the
          // log. The loop below converts nothing but DhGe3DExtrusie.
          if (Has2d(model3d))
            LogText(";Heeft 2D elementen.");

          Transaction pTrans = new Transaction(mNewFamilyDoc, "Maak family");
          FailureHandlingOptions opts = pTrans.GetFailureHandlingOptions();
          // Attaches the warning preprocessor, which removes warnings and resolves errors when
          // this transaction commits.
          opts.SetFailuresPreprocessor(new warning());
          pTrans.SetFailureHandlingOptions(opts);
          if (pTrans.Start() == TransactionStatus.Started)
          {
            for (int i = 0; i < model3d.Count; i++)
            {
              DhGe3DExtrusie pExtr = model3d[i] as DhGe3DExtrusie;
              if (pExtr != null)
              {
                // Coarse covers SchaalSet indices 6 to Count-1, Medium covers index 4 only (end 5
                // is exclusive), and Fine covers indices 0 to 2. An extrusion whose only set index
                // is 3 or 5 matches none of these and is not created.
                bool Coarse = schaalNivo(pExtr, 6, pExtr.SchaalSet.Count); // kleinste schaal.
                bool Medium = schaalNivo(pExtr, 4, 5);
                bool Fine = schaalNivo(pExtr, 0, 3); // grootste schaal.

                // Alleen nodig op de plaatsen waar de visibility verandert.
                if(Coarse || Medium || Fine)
                {
                  FamilyElementVisibility visibility = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
                  visibility.IsShownInFine = Fine;
                  visibility.IsShownInMedium = Medium;
                  visibility.IsShownInCoarse = Coarse;

                  // Returns null when the extrusion path does not have exactly two points, and
                  // then no element is created.
                  DhGeRDFEngineConcept pConcept = Convert3dExtrusie(pExtr);
                  if (pConcept != null)
                  {
                    // A shape with holes becomes a group of extrusions combined through
                    // CreateGeomCombination. A plain polygon becomes one solid extrusion.
                    if (pConcept is DhGeBooleanOperation)
                    {
                      CombinableElementArray pElemArr = new CombinableElementArray();
                      GeomCombination pCombo = CreateGeomCombination(pConcept as DhGeBooleanOperation, pElemArr, new DhGeTransformatie(), visibility);
                    }
                    else if (pConcept is DhGeExtrudedPolygon)
                      CreateExtrusion(pConcept as DhGeExtrudedPolygon, true, visibility);
                  }
                }
              }
            }
          }
          else
          {
            LogFout(fn + ";Fout: Transactie kon niet gestart worden.");
            mNewFamilyDoc.Close(false);
            continue;
          }
          try
          {
            // A commit that does not end in Committed, or that throws, is logged, and the family
            // is not saved.
            if (pTrans.Commit() != TransactionStatus.Committed)
            {
              mNewFamilyDoc.Close(false);
              pTrans.RollBack();
              LogFout(fn + ";Fout: Transactie kon niet gecommit worden");
              continue;
            }
          }
          catch
          {
            LogFout(fn + ";Fout: Transactie kon niet gecommit worden");
            continue;
          }
          SaveAsOptions saveAs = new SaveAsOptions();
          saveAs.OverwriteExistingFile = true;
          // Output name is the dhg name with .rfa. After this the file is logged as saved and
          // counted.
          mNewFamilyDoc.SaveAs(NewPath, saveAs);
          mNewFamilyDoc.Close(false);
          LogText(";Family opgeslagen");
          iTeller++;
        }
      }

      OnConversieKlaar(new ConversieKlaarEventArgs("Klaar! Er zijn " + iTeller.ToString() + " dhg's geconverteerd."));
    }

    /// <summary>
    /// ORs the SchaalSet flags from start up to end-1. For example, start 4 and end 5 reads only
    /// index 4. Index start is read even when end is not above it, so start must be less than
    /// SchaalSet.Count.
    /// </summary>
    public bool schaalNivo(DhGeElement elem, int start, int end)
		{
      bool lijns = elem.SchaalSet[start];
      for (int i = start + 1; i < end; i++)
      {
        lijns = lijns || elem.SchaalSet[i];
      }
      return lijns;
    }

    /// <summary>
    /// True as soon as one element is not an extrusion, 0D element, 1D element or dimension
    /// element. An empty model gives false.
    /// </summary>
    private bool Has2d(DhGe3DModel model)
    {
      for (int i = 0; i < model.Count; i++)
        if (!(model[i] is DhGe3DExtrusie) && !(model[i] is DhGe0DElement) && !(model[i] is DhGe1DElement) && !(model[i] is DhGeMaatElement))
          return true;
      return false;
    }

    /// <summary>
    /// Returns null unless the path has exactly two points. In that case the path length is the
    /// extrusion height in mm, and the first surface's flat base plane gives the placement
    /// transform.
    /// </summary>
    private DhGeRDFEngineConcept Convert3dExtrusie(DhGe3DExtrusie extrusie)
    {
      DhGeRDFEngineConcept pReturn = null;
      if (extrusie.Pad.PolylijnPunten.Count == 2) // extrusies waarvan het pad niet uit 2 punten bestaat kunnen niet in revit.
      {
        DhGeRichting pRichting = new DhGeRichting(extrusie.Pad.PolylijnPunten[0], extrusie.Pad.PolylijnPunten[1]);
        double ExtrHoogte = pRichting.Lengte();
        DhGeTransformatie pTransform = ((DhGeBasisVlakPlat)extrusie.Buitenkant.Oppervlakken[0].BasisVlak).NaarGlobaal;
        DhGeTransformatie pNewTransform;
        // Mirror matrix that flips x to -x and leaves y, z and the origin unchanged.
        DhGeTransformatie pInverseTransform = new DhGeTransformatie(new DhGePunt(-1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), new DhGePunt(0, 0, 0));
        if (pTransform.IsSpiegeling())
        {
          // Used for mirrored placements. The profile and its holes are flipped in place, in the
          // extrusion's own polygons, and the rotation is rebuilt from the first three columns so
          // the resulting transform is no longer a mirror.
          DhGePunten ValuesInOrder = pTransform.GeefKolommen();
          // Mocht er een spiegeling kolom aanwezig zijn, deze is altijd de eerste en wordt dus eruit gehaald
          DhGeTransformatie pOldPos = new DhGeTransformatie(ValuesInOrder[0], ValuesInOrder[1], ValuesInOrder[2], new DhGePunt(0, 0, 0));
          // Nu de shape spiegelen en over laten als je wilt spiegelen om de x-as, dit is wat we willen
          extrusie.Buitenkant.Oppervlakken[0].Buitenkant.Transformeer(pInverseTransform);
          extrusie.Buitenkant.Oppervlakken[0].Gaten.Transformeer(pInverseTransform);
          // Vervolgens de originele Rotations matrix transformeren met de spiegel om de X-as
          pNewTransform = pInverseTransform.Inverteer() * pOldPos;
          // en de gewenste verplaatsing toepassen op de getransponeerde TransformatieMatrix
          pNewTransform.Verplaats(ValuesInOrder[3]);
          // Zo, nu hebben we de gewenste TransformatieMatrix en kunnen we weer fatsoenlijk werken met de shape en zijn gaten
        }
        else // Als er geen spiegeling nodig, zijn werk je gewoon met de bestaande TransformatieMatrix
          pNewTransform = pTransform;

        DhGeExtrudedPolygon pPolygon1 = new DhGeExtrudedPolygon(extrusie.Buitenkant.Oppervlakken[0].Buitenkant, ExtrHoogte);
        pReturn = pPolygon1;
        // Holes are cut only if the first hole has more than 3 points. VoegGatenToe then adds
        // holes from index 1 onwards to the difference that starts here.
        if (extrusie.Buitenkant.Oppervlakken[0].Gaten.Count > 0) // gaten
        {
          DhGePolygoon pFirstHole = extrusie.Buitenkant.Oppervlakken[0].Gaten[0];
          if (pFirstHole.PolylijnPunten.Count > 3) // kleine graafjes erin knippen geeft rare uitkomsten.
          {
            DhGeExtrudedPolygon pHole = new DhGeExtrudedPolygon(pFirstHole, pRichting.Lengte());
            DhGeBooleanOperation pOpp = new DhGeBooleanOperation(pPolygon1, pHole, DhGeBooleanOperationType.difference);
            pReturn = VoegGatenToe(pOpp, 1, extrusie);
          }
        }
        // Only the top node gets the placement. CreateGeomCombination passes it down to the
        // polygons.
        pReturn.Transformatie = pNewTransform;
      }
      return pReturn;
    }

    /// <summary>
    /// Recursive step from GatIndex up to the number of holes. Each hole with more than 3 points
    /// wraps the current tree as its first element, which gives a left-deep chain such as ((outer -
    /// h0) - h1) - h2. Smaller holes are skipped.
    /// </summary>
    private DhGeBooleanOperation VoegGatenToe(DhGeBooleanOperation BoomTop, int GatIndex, DhGe3DExtrusie OrigineleExtrusie)
    {
      DhGePolygonen pHoles = OrigineleExtrusie.Buitenkant.Oppervlakken[0].Gaten;
      if (GatIndex == pHoles.Count)
        return BoomTop; // geen gaten meer
      DhGeRichting pRichting = new DhGeRichting(OrigineleExtrusie.Pad.PolylijnPunten[0], OrigineleExtrusie.Pad.PolylijnPunten[1]); // is voor iedere extrusie gelijk
      DhGePolygoon pHole = pHoles[GatIndex];
      if (pHole.PolylijnPunten.Count > 3) // kleine graafjes erin knippen geeft rare uitkomsten.
      {
        DhGeExtrudedPolygon pExtr = new DhGeExtrudedPolygon(pHole, pRichting.Lengte());
        BoomTop = new DhGeBooleanOperation(BoomTop, pExtr, DhGeBooleanOperationType.difference);
      }

      return VoegGatenToe(BoomTop, ++GatIndex, OrigineleExtrusie);
    }

    /// <summary>
    /// Walks the left-deep tree from the top down and collects one extrusion per polygon. At a
    /// difference, the second element becomes a void extrusion; at a union, it becomes a solid. The
    /// transform is multiplied step by step on the way down, and the combination is only made at
    /// the bottom level, where the recursion stops.
    /// </summary>
    private GeomCombination CreateGeomCombination(DhGeBooleanOperation boolOp, CombinableElementArray elementArray, DhGeTransformatie transformatie, FamilyElementVisibility visibility)
    {
      // basis der recursie
      if (boolOp.Type == DhGeBooleanOperationType.difference)
      {
        // The transform gathered so far is combined with this node's transform before it is given
        // to the child polygons, so inner nodes inherit the placement set on the top node.
        transformatie *= boolOp.Transformatie;
        if (boolOp.EersteElement is DhGeBooleanOperation)
        {
          boolOp.TweedeElement.Transformatie = transformatie;
          CombinableElement pElem = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, false, visibility);
          if (pElem != null)
            elementArray.Append(pElem);
          return CreateGeomCombination(boolOp.EersteElement as DhGeBooleanOperation, elementArray, transformatie, visibility);
        }
        else
        {
          boolOp.EersteElement.Transformatie = transformatie;
          boolOp.TweedeElement.Transformatie = transformatie;
          // The bottom polygon of a difference is the solid body. If it cannot be built, its hole
          // is not created either.
          CombinableElement pElem = CreateExtrusion(boolOp.EersteElement as DhGeExtrudedPolygon, true, visibility);
          if (pElem != null)
          {
            elementArray.Append(pElem);

            pElem = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, false, visibility);
            if (pElem != null)
              elementArray.Append(pElem);
          }
          
        }
      }
      else if (boolOp.Type == DhGeBooleanOperationType.union)
      {
        transformatie *= boolOp.Transformatie;
        if (boolOp.EersteElement is DhGeBooleanOperation)
        {
          boolOp.TweedeElement.Transformatie = transformatie;
          CombinableElement pElem = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, true, visibility);
          if (pElem != null)
            elementArray.Append(pElem);

          return CreateGeomCombination(boolOp.EersteElement as DhGeBooleanOperation, elementArray, transformatie, visibility);
        }
        else
        {
          boolOp.EersteElement.Transformatie = transformatie;
          boolOp.TweedeElement.Transformatie = transformatie;
          CombinableElement pElem = CreateExtrusion(boolOp.EersteElement as DhGeExtrudedPolygon, true, visibility);
          if (pElem != null)
          {
            elementArray.Append(pElem);
            pElem = CreateExtrusion(boolOp.TweedeElement as DhGeExtrudedPolygon, true, visibility);
            if (pElem != null)
              elementArray.Append(pElem);
          }
          
        }
      }
      // Elements are combined only when there are at least two and at least one is solid.
      // Otherwise null is returned, and the extrusions already made stay in the family without
      // being combined.
      if (elementArray.Size > 1)  // pas bij 2 solids gaan combineren, anders krijgt revit faalyns
      {
        bool allesLijn = true;
        // elementArray only holds extrusions from CreateExtrusion, so each one can be read as a
        // GenericForm here.
        foreach (GenericForm pElem in elementArray)
        {
          if (pElem.IsSolid)
          {
            allesLijn = false;
            break;
          }
        }
        
        // volgens revit documentatie geven lege elementen geen exception, maar Autodesk zelf zegt in opmerking over
        // andere behandeling, menen van wel exception. Daarom even gewoon geen gecombineerde operatie als er alleen lijnen zijn.
        if(allesLijn == false)
          return mNewFamilyDoc.CombineElements(elementArray);
        else
          return null;
      }
      else
        return null;
    }

    // maar voor plaatsingen!
    private Extrusion CreateExtrusion(DhGeExtrudedPolygon exPol, bool isSolid, FamilyElementVisibility visibility)
    {
      // Sluit and Transformeer change the polygon itself, so the profile stored in exPol is left
      // closed and placed after this call.
      DhGePolygoon poly = exPol.Profiel;
      poly.Sluit();

      DhGeTransformatie trans = exPol.Transformatie;
      poly.Transformeer(trans); // juiste positie en rotatie op de Z-as. Dit is bekend, maar nog niet op het juiste vlak
      CurveArrArray curveArrArray = mApplication.Create.NewCurveArrArray();
      // The curves are made from the transformed millimetre coordinates and converted to feet in
      // MaakCurve. Null means at least one segment could not be converted, and then no extrusion
      // is made.
      CurveArray curveArr = MaakCurveArray(poly);
      if (curveArr == null)
      {
        LogText(";Foute polygoon van extrusie.");
        return null;
      }
      curveArrArray.Append(curveArr);
      // het vlak maken waar deze op moet komen te liggen.
      Plane plane = MaakPlane(trans); // het oorspronkelijke vlak

      // The check uses millimetres, so a 1.5 mm extrusion is logged and skipped, while a 1.6 mm
      // one goes on.
      if (exPol.ExtrusionLength < 1.6) // te klein. Deze worden als bewerking meegenomen, of maakt niet uit. (wat is de schaal?)
      {
        LogText(";Extrusie met hoogte < 1,6mm.");
        return null; // revit catched en geeft excepties
      }
      try
      {
        SketchPlane sketchPlane = ZenneZo.RevitVersieOndersteuning.createSketchPlane(mNewFamilyDoc, plane);
        // The depth is converted to feet, so 100 mm becomes about 0.328 ft. Any failure in making
        // the sketch plane or the extrusion is logged on the CSV row, and null is returned.
        Extrusion newExtrusion = mFamilyCreate.NewExtrusion(isSolid, curveArrArray, sketchPlane, exPol.ExtrusionLength / FEETFACTOR);
        newExtrusion.SetVisibility(visibility);

        return newExtrusion;
      }
      catch
      {
        LogText(";Extrusie kon niet omgezet worden.");
        return null;
      }
    }

    /// <summary>
    /// Het vlak maken op basis van een transformatiematrix.
    /// </summary>
    /// <param name="Trans"></param>
    /// <returns>een vlak in revit</returns>
    private Plane MaakPlane(DhGeTransformatie trans)
    {
      // Columns 0 and 1 are axis directions and are copied without scaling. Column 3 is the
      // translation in mm, which becomes the plane origin in feet, so (304.8, 0, 609.6) turns into
      // (1, 0, 2).
      DhGePunten pTemp = trans.GeefKolommen();
      
      // 2 van de vertices van het 3D vlak worden gebruikt om het nieuwe vlak te spannen. Deze zijn voldoende. Het nieuwe vlakke is gelijk aan X-as van het 3D vlak
      XYZ pX0 = new XYZ((pTemp[0].x)/1, (pTemp[0].y)/1, (pTemp[0].z) /1);
      XYZ pX1 = new XYZ((pTemp[1].x)/1, (pTemp[1].y)/1, (pTemp[1].z) /1);
      
      // Oorsprong van het vlak = de translatie, in feet
      XYZ pOorsprong = new XYZ((pTemp[3].x)/FEETFACTOR, (pTemp[3].y)/FEETFACTOR, (pTemp[3].z)/FEETFACTOR);
      
      return RevitVersieOndersteuning.CreateNewPlane(pOorsprong, pX0, pX1);
    }

    /// <summary>
    /// maakt van een polygoon op het xy vlak een set curves
    /// </summary>
    /// <param name="polygoon"></param>
    /// <returns></returns>
    private CurveArray MaakCurveArray(DhGePolygoon polygoon)
    {
      // Converts all segments or none: the first segment that cannot be converted makes the whole
      // array null.
      CurveArray pCurveArray = new CurveArray();
      for (int i = 0; i < polygoon.Count; i++)
      {
        Curve pCurve = MaakCurve(polygoon[i]);
        if (pCurve != null)
          pCurveArray.Append(pCurve);
        else
          return null;
      }
      return pCurveArray;
    }

    /// <summary>
    /// maakt van een dhg2.5d lijnelement een revit curve, ook op het xy vlak
    /// </summary>
    /// <param name="segment"></param>
    /// <returns></returns>
    private Curve MaakCurve(DhGeSegment segment)
    {
      // Any segment shorter than 0.8 mm returns null. Through MaakCurveArray that rejects the
      // whole polygon.
      if (segment.Lengte() < 0.8) // LOD 1 shapes van 0,8mm worden nog gemaakt, in Revit is alles minder dan 1,6mm een probleem, en wordt 1,6mm.
        return null;

      Curve pCurve = null;
      // Converteren naar MM naar Feet!
      if (segment is DhGeLijnSegment)  
      {
        DhGeLijnSegment pLijnSegment = segment as DhGeLijnSegment;
        // Coordinates are in mm and are divided by 304.8 to get feet for a straight bound line.
        XYZ beginpunt = new XYZ(pLijnSegment.BeginPunt.x / FEETFACTOR, pLijnSegment.BeginPunt.y / FEETFACTOR, pLijnSegment.BeginPunt.z / FEETFACTOR);
        XYZ eindpunt = new XYZ(pLijnSegment.EindPunt.x / FEETFACTOR, pLijnSegment.EindPunt.y / FEETFACTOR, pLijnSegment.EindPunt.z / FEETFACTOR);
        pCurve = Autodesk.Revit.DB.Line.CreateBound(beginpunt, eindpunt);
      }
      else if (segment is DhGeBoogSegment)
      {
        DhGeBoogSegment pBoog = segment as DhGeBoogSegment;
        XYZ beginpunt = NaarXYZ(pBoog.BeginPunt);
        XYZ eindpunt = NaarXYZ(pBoog.EindPunt);
        XYZ tussenpunt = NaarXYZ(pBoog.TussenPunt);
        // An arc is defined by its two end points and a point on the arc between them, all
        // converted to feet.
        pCurve = Arc.Create(beginpunt, eindpunt, tussenpunt);
      }
      else if (segment is DhGeEllipsSegment)
      {
        DhGeEllipsSegment pEllipsBoog = segment as DhGeEllipsSegment; // moet wel een halve zijn, maar gaat ook goed als het een hele is.
        XYZ centerpoint = NaarXYZ(pEllipsBoog.MiddelPunt);
        double MaxRadius = pEllipsBoog.MaxRadius / FEETFACTOR;
        double MinRadius = pEllipsBoog.MinRadius / FEETFACTOR;
        // Columns 0 and 1 of the inverse of NaarLokaal are the global directions of the ellipse's
        // local x and y axes. They are used as the directions of the major and minor radius.
        DhGePunt axis = pEllipsBoog.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[0];
        XYZ VectorWithMaxRadius = new XYZ(axis.x, axis.y, axis.z);
        axis = pEllipsBoog.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[1];
        XYZ VectorWithMinRadius = new XYZ(axis.x, axis.y, axis.z);
        double firstPar = 0;
        double secondPar = 0;
          firstPar = MaxRadius;
          secondPar = MinRadius;
        double Hoek1Param = HoekNaarParameter(pEllipsBoog.BeginHoek, MaxRadius, MinRadius);
        double Hoek2Param = HoekNaarParameter(pEllipsBoog.EindHoek, MaxRadius, MinRadius);
        // Negative parameters are moved into [0, 2π), so -π/2 becomes 3π/2.
        if (Hoek1Param < 0)
          Hoek1Param = 2 * Math.PI + Hoek1Param;
        if (Hoek2Param < 0)
          Hoek2Param = 2 * Math.PI + Hoek2Param;
        // Bovenste helft extrusies bleken anders om te gaan lopen. 
        // Hiermee wordt het startpunt goed gezet, zodat de ellips goed genereerd wordt.
        // het einspunt is later toch correct.
        if (Hoek1Param > Hoek2Param)
        {
          Hoek1Param -= 2*Math.PI;
        }
          

        // Ellipse.CreateCurve is given the centre, the two radii in feet, the two axis directions
        // and the start and end parameters.
        pCurve = Ellipse.CreateCurve(centerpoint, firstPar, secondPar,
            VectorWithMaxRadius, VectorWithMinRadius, Hoek1Param, Hoek2Param);
      }
      
      return pCurve;
    }

    private XYZ NaarXYZ(DhGePunt punt)
    {
      // Divides every coordinate by 304.8 to turn millimetres into feet.
      return new XYZ(punt.x, punt.y, punt.z) / FEETFACTOR;
    }

    /// <summary>
    /// Turns a geometric angle θ into the ellipse parameter t, where tan t = MaxRadius·tan θ /
    /// MinRadius. The signs a and b put the result in the quadrant of θ. With radii 2 and 1 and θ =
    /// π/4, Atan2(2, 1) gives 1.107, and the point (2cos t, sin t) = (0.894, 0.894) indeed lies at
    /// 45°.
    /// </summary>
    private double HoekNaarParameter(double Hoek, double MaxRadius, double MinRadius)
    {
      double a = 1, b = 1;
      Hoek %= (2 * Math.PI);
      double toTest = Hoek;
      if (toTest < 0)
        toTest += (2 * Math.PI);
      // For angles in (π/2, 3π/2] the cosine is negative, so b makes the x argument of Atan2
      // negative. For θ = 3π/4 this gives Atan2(2, -1) = 2.034.
      if (toTest > (Math.PI / 2) && toTest <= (1.5 * Math.PI))
      {
        b = -1;
      }
      if (toTest > Math.PI && toTest <= 2 * Math.PI)
      {
        // For angles in (π, 2π] the sine is negative, so a makes the y argument negative. The
        // result then lies in (-π, 0), and MaakCurve moves it into [0, 2π).
        a = -1;
      }
      double tan = Math.Tan(Hoek);
      return Math.Atan2(a * MaxRadius * Math.Abs(tan), b * MinRadius);
    }
    #endregion
    #region eventhandling
    /// <summary>
    /// declaratie van het eventhandlertype
    /// </summary>
    public delegate void VoortgangUpdateEventHandler(object sender, VoortgangUpdateEventArgs e);

    #region VoortgangUpdateEventArgs
    /// <summary>
    /// Carries the percentage of files done, computed by the batch loops as a whole number from 0
    /// to 100.
    /// </summary>
    public class VoortgangUpdateEventArgs : EventArgs
    {
      protected int mHuidigeVoortgang;

      /// <summary>
      /// The private constructor means a progress value must always be supplied.
      /// </summary>
      private VoortgangUpdateEventArgs() { }

      public VoortgangUpdateEventArgs(int nieuweVoortgang)
      {
        mHuidigeVoortgang = nieuweVoortgang;
      }

      public int HuidigeVoortgang
      {
        get { return mHuidigeVoortgang; }
      }
    }
    #endregion

    public event VoortgangUpdateEventHandler VoortgangUpdate;

    /// <summary>
    /// Raised once per file by the batch loops. Without subscribers nothing happens.
    /// </summary>
    public virtual void OnVoortgangUpdate(VoortgangUpdateEventArgs e)
    {
      if (VoortgangUpdate != null)
        VoortgangUpdate(this, e);
    }

    /// <summary>
    /// declaratie van het eventhandlertype
    /// </summary>
    public delegate void ConversieKlaarEventHandler(object sender, ConversieKlaarEventArgs e);

    #region ConversieKlaarEventArgs
    /// <summary>
    /// Carries the closing message of a batch method, including early-return messages such as a
    /// folder that does not exist.
    /// </summary>
    public class ConversieKlaarEventArgs : EventArgs
    {
      protected string mMelding;

      private ConversieKlaarEventArgs() { }

      public ConversieKlaarEventArgs(string Melding)
      {
        mMelding = Melding;
      }

      public string Melding
      {
        get { return mMelding; }
      }
    }
    #endregion

    public event ConversieKlaarEventHandler ConversieKlaar;
    public virtual void OnConversieKlaar(ConversieKlaarEventArgs e)
    {
      // Every batch ends by adding an end marker with the closing message to
      // BatchConvertFouteGeometrie.csv, even for batches that wrote nothing else to that file.
      LogText("\n=== Einde conversie: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " === Aantal geconverteerd: " + e.Melding + " ===");
      if (ConversieKlaar != null)
        ConversieKlaar(this, e);
    }

    /// <summary>
    /// declaratie eventhandlertype
    /// </summary>
    public delegate void NieuwLogItemEventHandler(object sender, NieuwLogItemEventArgs e);

    #region NieuwLogItemEventArgs
    /// <summary>
    /// Carries one line of progress text for a single file.
    /// </summary>
    public class NieuwLogItemEventArgs : EventArgs
    {
      // datamembers
      private string mText;

      public NieuwLogItemEventArgs(string text)
      {
        mText = text;
      }

      public string Text
      {
        get { return mText; }
      }
    }
    #endregion

    public event NieuwLogItemEventHandler NieuwLogItem;

    public void OnNieuwLogItem(NieuwLogItemEventArgs e)
    {
      // Each message is written to BatchConvertLog.csv before subscribers get it, so the log is
      // complete even when no one is listening.
      LogFout(e.Text);
      if(NieuwLogItem != null)
      {
        NieuwLogItem(this, e);
      }
    }
    #endregion

    /// <summary>
    /// Failure preprocessor that Convert attaches to its family transaction.
    /// </summary>
    public class warning : IFailuresPreprocessor
    {
      public FailureProcessingResult PreprocessFailures(FailuresAccessor a)
      {
        IList<FailureMessageAccessor> failList = a.GetFailureMessages();
        bool linesOverlap = false;
        foreach (FailureMessageAccessor f in failList)
        {
          // Warnings are deleted. Any more serious failure is resolved with its default resolution
          // and noted, so the commit can go ahead.
          if (f.GetSeverity() == FailureSeverity.Warning)
            a.DeleteWarning(f);
          else
          {
            a.ResolveFailure(f);
            linesOverlap = true;
          }
        }
        // After at least one resolved failure, Revit is told to go on with the commit. With only
        // warnings, Continue lets normal processing carry on.
        if (linesOverlap)
          return FailureProcessingResult.ProceedWithCommit;
        return FailureProcessingResult.Continue;
      }
    }
  }
}
