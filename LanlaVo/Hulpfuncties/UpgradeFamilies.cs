/*
 * Renames and adds parameters in Revit families, either for each editable family loaded in the
 * active project or for family and template files picked on disk.
 * DoParameterstructuurVerbeterenInProject opens each family for editing, runs UpgradeParameters on
 * it, loads it back into the project and writes a log next to the project. DoUpgradeFamilies opens
 * each chosen file, runs the same stages with other switches and saves the result into a chosen
 * folder. UpgradeParameters runs up to five stages, each committed through the static
 * DBBTransaction: content parameters, version and template name, prefix and suffix renames,
 * camel-case renames and renames from a mapping table read into a static dictionary. Renames go to
 * the shared ZenneZo.Upgrade.Log_RenamingList and failures to Log_MislukteRenamings. During the
 * project run a progress dialog is updated, and the value RequestHandler.ZetVoortgang returns,
 * kept in ConversieProcesvoortzetten, stops the loop when false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using DhRevitCommonUI;
using AlroVik;
using LanlaVo.Navigator;
using LanlaVo.Navigator.UI;
using RevitDBBImport;
using SharedParameters;
using static ZenneZo.Upgrade;
using static ZenneZo.Utils;
using WinForms = System.Windows.Forms;

namespace LanlaVo.Hulpfuncties
{
   internal class UpgradeFamilies
   {
      private UIApplication m_UIApp;
      private Document m_doc;
      /// <summary>
      /// Progress dialog and its counters. DoParameterstructuurVerbeterenInProject resets
      /// VoortgangTotaal and VoortgangIndex before StartVoortgangsDialoog, and the helpers below
      /// then share them.
      /// </summary>
      private frmVoortgangsDialoog voortgang;
      private int VoortgangTotaal;
      private int VoortgangIndex;

      private const string Def_Versie = "Versie";
      private const string Def_Sjabloon = "Sjabloon";


      /// <summary>
      /// Looked up first as a file in the assembly folder and otherwise as an embedded resource
      /// named recourcename plus this name (see GetStreamReaderMappinglijst).
      /// </summary>
      private const string mappinglijst_Upgrade_2023_4_filename = "mappinglijst_upgrade_2023_4_parameters.txt";
      private const string recourcename = "LanlaVo.Resources.";

      /// <summary>
      /// Static, so the mapping table is shared by every instance and kept after a successful read;
      /// null means it has not been read yet.
      /// </summary>
      private static Dictionary<string, string> m_ParameterMappings;

      /// <summary>
      /// Holds the last value returned by RequestHandler.ZetVoortgang; the project loop stops
      /// before the next family when it is false.
      /// </summary>
      private bool ConversieProcesvoortzetten = true;
      private string AantalTekst = string.Empty;
      private string ToelichtingTekst = string.Empty;

      /// <summary>
      /// Shows the dialog without blocking, with both check boxes hidden, and pushes the current
      /// counters and texts once so the dialog starts filled.
      /// </summary>
      private void StartVoortgangsDialoog()
      {
         voortgang = new frmVoortgangsDialoog
         {
            Check1Visible = false,
            Check2Visible = false,
            TopMost = false
         };
         voortgang.Show();
         ConversieProcesvoortzetten = RequestHandler.ZetVoortgang(voortgang, VoortgangTotaal - 1, VoortgangIndex, AantalTekst, ToelichtingTekst);
      }

      /// <summary>
      /// Advances the index by one when count is zero or negative, otherwise by count, and
      /// stretches the total once the index passes it. For example, with total 3 and index 3, one
      /// step gives index 4, total 5 and the text "Family 4 van 5".
      /// </summary>
      private void VerhoogVoortgangsDialoog(string stap = "", int count = 0)
      {
         if (count <= 0)
         {
            VoortgangIndex++;
         }
         else
         {
            VoortgangIndex += count;
         }
         if (string.IsNullOrEmpty(stap))
         {
            stap = "Stap";
         }
         if (VoortgangTotaal < VoortgangIndex)
         {
            VoortgangTotaal = VoortgangIndex + 1;
         }
         AantalTekst = stap + " " + VoortgangIndex + " van " + VoortgangTotaal;
         ConversieProcesvoortzetten = RequestHandler.ZetVoortgang(voortgang, VoortgangTotaal - 1, VoortgangIndex,  AantalTekst, ToelichtingTekst);
      }

      /// <summary>
      /// Requires a prior StartVoortgangsDialoog, since voortgang is only created there.
      /// </summary>
      private void SluitVoortgangsDialoog()
      {
         voortgang.Close();
         voortgang.Dispose();
      }
      /// <summary>
      /// With a null uiApp both properties stay null, and without an active UI document only doc
      /// stays null; the public methods then return false at their first check.
      /// </summary>
      public UpgradeFamilies(UIApplication uiApp)
      {
         if (uiApp == null)
         {
            return;
         }

         UIApp = uiApp;
         if (UIApp.ActiveUIDocument != null)
         {
            doc = UIApp.ActiveUIDocument.Document;
         }
      }

      public Document doc { get => m_doc; private set { m_doc = value; } }
      public UIApplication UIApp { get => m_UIApp; private set { m_UIApp = value; } }

      /// <summary>
      /// Copies the collector's elements into a new list and returns null for a missing or invalid
      /// document. The project pass iterates the result as Family.
      /// </summary>
      private List<Element> GetAllFamilies(Document doc)
      {
         if (doc == null || !doc.IsValidObject)
         {
            return null;
         }

         var families = FamilyCommon.FamiliesCollector(doc);

         var result = new List<Element>();
         result.AddRange(families);

         return result;
      }

      /// <summary>
      /// Runs the project pass and returns false when the document, the active UI document or any
      /// family is missing. Otherwise succes is set true by each family that is loaded back and
      /// reset to false by each family that throws, so the last of these events decides the result.
      /// </summary>
      public bool DoParameterstructuurVerbeterenInProject()
      {
         var succes = false;

         if (doc == null || !doc.IsValidObject)
         {
            return succes;
         } 

         var activeview = UIApp.ActiveUIDocument;
         if (activeview == null || !activeview.IsValidObject)
         {
            return succes;
         }


         var families = GetAllFamilies(doc);
         if (families == null || families.Count <= 0)
         {
            return succes;
         }

         // Fixed switches for the project pass: prefix renames and mapping-table renames are on;
         // content parameters, version, template name and camel-case renames are off.
         bool inclCalcVisPos = true;
         bool metSjabloonNaam = false;
         bool metVersienummer = false;
         bool inclNLRSContentParm = false;
         bool CamelCaseToUnderscore = false;
         bool Upgrade2023_4 = true;

         // Starts a fresh shared rename log for this run; each family's new entries are copied
         // from it into LogText below.
         ZenneZo.Upgrade.Log_RenamingList = new List<string>();
         var LogText = new List<string>();
         string stap = String.Empty;
         ToelichtingTekst = string.Empty;
         // One progress step per family, including skipped ones.
         VoortgangTotaal = families.Count;
         VoortgangIndex = 0;
         StartVoortgangsDialoog();
         int aantadlnaamparameters = 0;
         // Groups the family reloads into the project so that Assimilate below merges them into
         // one transaction.
         var group = new TransactionGroup(doc,"SOLRADEX: Parameterstructuur verbeteren");
          group.Start("SOLRADEX: Parameterstructuur verbeteren");
          foreach (Family fam in families)
          {
              // Families that cannot be edited still advance the progress, so the counter reaches
              // the family count.
              if (fam == null || !fam.IsEditable || !fam.IsValidObject)
              {
                  stap = fam.Name;
                  ToelichtingTekst = stap;
                  VerhoogVoortgangsDialoog("Family");
                  continue;
              }

              // The flag comes from the previous progress update, so a stop takes effect before
              // the next family is opened.
              if (!ConversieProcesvoortzetten)
              {
                  break;
              }

              // famdocGeopend makes the finally block close only a document that EditFamily
              // actually opened.
              Document famdoc = null;
              bool famdocGeopend = false;
              try
              {
                  famdoc = doc.EditFamily(fam);
                  famdocGeopend = true;

                  stap = fam.Name;
                  ToelichtingTekst = stap;
                  VerhoogVoortgangsDialoog("Family");


                  if (ZenneZo.Upgrade.Log_RenamingList == null)
                  {
                      ZenneZo.Upgrade.Log_RenamingList = new List<string>();
                  }

                  // Marks where this family's entries start in the shared log, so only those are
                  // copied to LogText.
                  int count = ZenneZo.Upgrade.Log_RenamingList.Count;

                  // Only families for which UpgradeParameters reports a change are loaded back
                  // into the project.
                  if (ParameterstructuurVerbeteren(famdoc, inclCalcVisPos, metSjabloonNaam, metVersienummer,
                      inclNLRSContentParm, CamelCaseToUnderscore, Upgrade2023_4))
                  {
                      Family newFamily;
                      newFamily = famdoc.LoadFamily(doc, new myLoadOptions());

                      if (newFamily != null && newFamily.IsValidObject)
                      {
                          succes = true;
                          LogText.Add("-----------------------------------");
                          LogText.Add("Family : " + stap);
                          LogText.Add("-----------------------------------");
                          // Each copied entry counts as one change for the final message; the
                          // three header lines do not.
                          for (int i = count; i < ZenneZo.Upgrade.Log_RenamingList.Count; i++)
                          {
                              LogText.Add(ZenneZo.Upgrade.Log_RenamingList[i]);
                              aantadlnaamparameters++;
                          }
                      }
                  }
              }
              catch (Exception ex)
              {
                  succes = false;
                  var fout = ex.Message;
              }
              finally
              {
                  if (famdocGeopend)
                  {
                      CloseFamily(famdoc);
                      famdocGeopend = false;
                  }
              }
          }

          // Assimilate merges all reloads into one transaction under the group's name.
          if (group.HasStarted())
          {
              group.SetName("SOLRADEX: Parameterstructuur verbeteren");
              group.Assimilate();
          }

          // Failed names are added to the shared list only; the log file below is written from
          // LogText.
          if (!string.IsNullOrEmpty(ZenneZo.Upgrade.Log_MislukteRenamings))
          {
              ZenneZo.Upgrade.Log_RenamingList.Add(ZenneZo.Upgrade.Log_MislukteRenamings);
          }


          // A log and a closing dialog follow only for a project document with at least one copied
          // rename entry.
          if (LogText.Count > 0 && aantadlnaamparameters > 0 && doc != null && !doc.IsFamilyDocument)
         {
            // The log goes next to the project file, or to C:\temp when the project is unsaved or
            // its folder no longer exists; CreateDirectory makes sure the chosen folder exists.
            string logPath = doc.PathName;
            if (string.IsNullOrEmpty(logPath) || !Directory.Exists(Path.GetDirectoryName(logPath)))
            {
               logPath = @"C:\temp";
            }
            else
            {
               logPath = Path.GetDirectoryName(logPath);
            }
            string logfilePath = logPath + "\\SOLRADEX_Parameterstructuur_Verbeteren_Log.txt";
            Directory.CreateDirectory(logPath);
            File.WriteAllLines(logfilePath, LogText);

            // Builds the closing message. For example, a count of 1 gives "Totaal 1 aanpassing
            // ..." and a count of 5 gives "Totaal 5 aanpassingen ...".
            int count = aantadlnaamparameters;
            string pars = " aanpassingen gedaan voor de parameterstructuur verbetering";
            if (count == 1)
            {
               pars = " aanpassing gedaan voor de parameterstructuur verbetering";
            }
            if (count <= 0)
            {
               pars = "Er zijn geen aanpassing gedaan voor de parameterstructuur verbetering";
            }
            if (count > 0)
            {
               pars = "Totaal " + count + pars;
            }
            // Appends a link to the log file, built by ZenneZo.Utils.GetHyperlinkText from its
            // path.
            if (count > 0 && !string.IsNullOrEmpty(logfilePath) && File.Exists(logfilePath))
            {
               stap = ZenneZo.Utils.GetHyperlinkText(logfilePath, logfilePath);
               pars += "\n";
               pars += "\nAanvullende informatie in bestand:";
               pars += "\n" + stap;
            }

            TaskDialog taskDialog = new TaskDialog("Parameterstructuur verbeteren");
            taskDialog.MainInstruction = "Parameterstructuur verbeteren gereed";
            taskDialog.MainContent = pars;
            taskDialog.CommonButtons = TaskDialogCommonButtons.Ok;
            taskDialog.DefaultButton = TaskDialogResult.Ok;
            taskDialog.Show();
         }

         // The early returns above all come before the dialog is shown, so only this path has to
         // close it.
         SluitVoortgangsDialoog();


         return succes;
      }

      /// <summary>
      /// Commits a DBBTransaction that is still started, then closes the family without saving; by
      /// then its changes have been loaded into the project or dropped. Exceptions are caught and
      /// only their message is kept in a local.
      /// </summary>
      private void CloseFamily(Document famdoc)
      {
         if (famdoc == null || !famdoc.IsValidObject)
         {
            return;
         }

         try
         {
            if (DBBTransaction.HasStarted())
            {
               DBBTransaction.Commit();
            }
            famdoc.Close(false);
         }
         catch (Exception ex)
         {
            var error = ex.Message;
         }
      }





      /// <summary>
      /// Lets the user pick files and a target folder, upgrades each .rfa or .rft and saves it
      /// there, and copies any other file unchanged. Returns true when the last family file handled
      /// had UpgradeFamily return without an exception; copied files leave the result as it was.
      /// </summary>
      public bool DoUpgradeFamilies()
      {
         var succes = false;

         if (doc == null || !doc.IsValidObject)
         {
            return succes;
         }

         var activeview = UIApp.ActiveUIDocument;
         if (activeview == null || !activeview.IsValidObject)
         {
            return succes;
         }

        // Start folder for both dialogs, used only when it exists; otherwise the file dialog
        // starts at c:\ and the folder dialog at its default.
        string initialDirectory = @"E:\Projecten\Revit\BELNELORFamilieTemplates\Bron bestanden\bron";
        string[] InfileNames = null;
        using (var openFileDialog = new OpenFileDialog())
        {
           openFileDialog.InitialDirectory = "c:\\";
           if (Directory.Exists(initialDirectory))
           {
              openFileDialog.InitialDirectory = initialDirectory;
           }

           // FilterIndex 1 selects the first filter, so all files are listed and non-family files
           // can be picked too.
           openFileDialog.Filter = "Alle (*.*)|*.*|Families (*.rfa)|*.rfa|Familytemplates (*.rft)|*.rft";
           openFileDialog.FilterIndex = 1;
           openFileDialog.RestoreDirectory = true;
           openFileDialog.Multiselect = true;

           if (openFileDialog.ShowDialog() == WinForms.DialogResult.OK)
           {
              InfileNames = openFileDialog.FileNames;
           }
        }

        // Cancelling the file dialog, or picking nothing, ends the command with false.
        if (InfileNames == null || InfileNames.Count() == 0)
        {
           return false;
        }


         string doelmap = String.Empty;
         using (var dialog = new FolderBrowserDialog())
         {
            if (Directory.Exists(initialDirectory))
            {
               dialog.SelectedPath = initialDirectory;
            }

            if (dialog.ShowDialog() == WinForms.DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPath))
            {
               doelmap = dialog.SelectedPath;
            }
         }

         

      // A cancelled folder dialog leaves doelmap empty, so no file is processed.
      if (!string.IsNullOrEmpty(doelmap))
        {
            // Fresh shared log for this batch.
            ZenneZo.Upgrade.Log_RenamingList = new List<string>();
            bool doorgaan = false;
            foreach (var infileName in InfileNames)
            {
               // For templates this flag goes to UpgradeFamily as metSjabloonNaam, so only
               // templates get the template-name parameter. Its value comes from the base name of
               // the temporary copy, which equals the template's.
               bool wijzigExtenstieInRaf = false;
               var ext = Path.GetExtension(infileName).ToLower();
               if (ext == ".rft" || ext == ".rfa")
               {
                  var OpenFileName = infileName;
                  if (ext == ".rft")
                  {
                     wijzigExtenstieInRaf = true;
                     // The template is copied as an .rfa with the same base name into the temp
                     // folder, so files next to the template stay untouched.
                     OpenFileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(Path.ChangeExtension(OpenFileName, ".rfa")));
                     if (File.Exists(OpenFileName))
                     {
                        File.Delete(OpenFileName);
                     }
                     File.Copy(infileName, OpenFileName);
                  }

                  try
                  {
                     // succes only records that no exception was thrown; doorgaan carries whether
                     // the saved file exists in the target folder.
                     doorgaan = UpgradeFamily(OpenFileName, doelmap, wijzigExtenstieInRaf);
                     succes = true;
                  }
                  catch (Exception ex)
                  {
                     doorgaan = false;
                     succes = false;
                     var error = ex.Message;
                  }

                  // Removes the temporary copy, then renames the saved copy in the target folder
                  // to .rft, replacing any older copy.
                  if (ext == ".rft")
                  {
                     try
                     {
                        var oldFileName = OpenFileName;
                        var newfileName = OpenFileName;
                        newfileName = Path.ChangeExtension(newfileName, ".rft");
                        File.Delete(oldFileName);


                        // For example, C:\bron\Deur.rft was opened as Deur.rfa in the temp folder,
                        // saved as doelmap\Deur.rfa and is now moved to doelmap\Deur.rft.
                        string fileName = Path.Combine(doelmap, Path.GetFileName(OpenFileName));
                        newfileName = fileName;
                        newfileName = Path.ChangeExtension(newfileName, ".rft");
                        if (File.Exists(newfileName))
                        {
                           File.Delete(newfileName);
                        }
                        File.Move(fileName, newfileName);
                     }
                     catch (Exception ex)
                     {
                        // Errors while deleting or moving are caught, and the loop goes on with
                        // doorgaan as UpgradeFamily set it.
                        var error = ex.Message;
                     }
                  }
               }
               else
               {
                  // Other files are copied to the target folder, overwriting a file of the same
                  // name; copy errors are caught.
                  var oldFileName = infileName;
                  var newfileName = oldFileName;
                  string fileName = Path.Combine(doelmap, Path.GetFileName(oldFileName));
                  doorgaan = true;
                  try
                  {
                     File.Copy(newfileName, fileName, true);
                  }
                  catch (Exception ex)
                  {
                     var error = ex.Message;
                  }
               }

               // doorgaan is true for copied non-family files, so the loop stops only after the
               // first failed save.
               if (!doorgaan)
               {
                  break;
               }
            }
         }

         // Failed renames are kept as one semicolon-separated string and are added as the last
         // line of the log.
         if (!string.IsNullOrEmpty(ZenneZo.Upgrade.Log_MislukteRenamings))
         {
            ZenneZo.Upgrade.Log_RenamingList.Add(ZenneZo.Upgrade.Log_MislukteRenamings);
         }

         if (ZenneZo.Upgrade.Log_RenamingList.Count > 0)
         {
            // The log is always written to a fixed path. The folder is created when it does not
            // exist.
            Directory.CreateDirectory(@"C:\temp");
            File.WriteAllLines(@"C:\temp\UpgradeFamiliesRenaming.txt", ZenneZo.Upgrade.Log_RenamingList);
         }

         return succes;
      }

      /// <summary>
      /// Passes the family, together with the project document held in doc, to UpgradeParameters.
      /// An invalid family gives false, and exceptions reach the caller.
      /// </summary>
      private bool ParameterstructuurVerbeteren(Document FamDoc, bool inclCalcVisPos, bool metSjabloonNaam, bool metVersienummer, bool inclNLRSContentParm, bool CamelCaseToUnderscore, bool Upgrade2023_4)
      {
         var success = false;

         if (FamDoc == null || !FamDoc.IsValidObject)
         {
            return success;
         }

         try
         {
            success = UpgradeParameters(doc, FamDoc, inclCalcVisPos, metSjabloonNaam, metVersienummer, inclNLRSContentParm, CamelCaseToUnderscore, Upgrade2023_4);
         }
         catch (Exception e)
         {
            throw e;
         }
         return success;
      }

      /// <summary>
      /// Opens the file in Revit, adds a header to the shared log, runs the parameter stages and
      /// saves the family under the same file name in doelmap. Returns true only when that file
      /// exists after the save; exceptions while opening or upgrading reach the caller.
      /// </summary>
      private bool UpgradeFamily(string bron, string doelmap, bool metSjabloonNaam)
      {
         var succes = false;

         try
         {
            Document family = doc.Application.OpenDocumentFile(bron);
            if (family != null && family.IsValidObject)
            {
               if (ZenneZo.Upgrade.Log_RenamingList == null)
               {
                  ZenneZo.Upgrade.Log_RenamingList = new List<string>();
               }

               ZenneZo.Upgrade.Log_RenamingList.Add("-----------------------------------");
               ZenneZo.Upgrade.Log_RenamingList.Add("Family : " + bron);
               ZenneZo.Upgrade.Log_RenamingList.Add("-----------------------------------");
                // Switches for files: prefix, content, version and camel-case stages are on, the
                // mapping table is off, and the template name is as given. The result is not used,
                // so the file is saved even when nothing changed.
                ParameterstructuurVerbeteren(family, true, metSjabloonNaam, true, true, true, false);

               string targetFileName = Path.GetFileName(bron); 
               targetFileName = Path.Combine(doelmap, targetFileName);
               try
               {
                  // An existing target is removed first, and OverwriteExistingFile also allows the
                  // save over it.
                  if (File.Exists(targetFileName))
                  {
                     File.Delete(targetFileName);
                  }
                  SaveAsOptions options = new SaveAsOptions();
                  options.OverwriteExistingFile = true;
                  family.SaveAs(targetFileName, options);
                  if (File.Exists(targetFileName))
                  {
                     succes = true;
                  }
               }
               catch (Exception e)
               {
                  var fout = e.Message;
               }
               // The family is closed without saving, since SaveAs already wrote the file.
               family.Close(false);

               if (succes)
               {
                  // Removes a numbered file such as doelmap\Deur.0001.rfa for a saved
                  // doelmap\Deur.rfa.
                  targetFileName = Path.Combine(doelmap, Path.GetFileNameWithoutExtension(targetFileName) + ".0001.rfa");
                  if (File.Exists(targetFileName))
                  {
                     File.Delete(targetFileName);
                  }
               }
            }
         }
         catch (Exception e)
         {
            throw e;
         }

         return succes;
      }

      /// <summary>
      /// Runs the stages chosen by the switches on FamDoc in a fixed order: content parameters,
      /// version and template name, prefix and suffix renames, camel-case renames, then
      /// mapping-table renames. Each stage creates, starts and commits its own DBBTransaction on
      /// FamDoc, and doc is the project document passed on to the helpers. Returns false when
      /// either document is missing or invalid, otherwise the flag as the stages leave it.
      /// </summary>
      public static bool UpgradeParameters(Document doc, Document FamDoc, bool inclCalcVisPos, bool metSjabloonNaam, bool metVersienummer,bool inclNLRSContentParm, bool CamelCaseToUnderscore, bool Upgrade2023_4)
      {
         if (doc == null || !doc.IsValidObject || FamDoc == null || !FamDoc.IsValidObject)
            return false;

         bool SharedParameterToegevoegd = false;

         var famMgr = FamDoc.FamilyManager;
         if (inclNLRSContentParm)
         {
            DBBTransaction.Create(FamDoc,"SOLRADEX: NLRS content parameters toevoegen");
            DBBTransaction.Start();

            // The static property collection on converteer gets a new, empty object each time, so
            // no properties from an earlier family carry over.
            converteer.BELNELOREigenschappen = new EigenschapVanDh();
            converteer.BELNELOREigenschappen.Eigenschappen.Clear();
            converteer.VoegNLRSContentParametersToe(FamDoc);

            bool makeFamilieParameter = true;
            bool volledige = true;
            ImportNaarDh.VerwerkEigenschappen(doc, FamDoc, converteer.BELNELOREigenschappen.Eigenschappen, makeFamilieParameter, volledige, null, BuiltInCategory.INVALID);
            DBBTransaction.Commit();

            // The stage counts as a change when any property was collected.
            SharedParameterToegevoegd = converteer.BELNELOREigenschappen.Eigenschappen.Count > 0;
         }

         //Versieparameter
         if (metVersienummer || metSjabloonNaam)
         {
            DBBTransaction.Create(FamDoc, "SOLRADEX: Verwerk Family parameters");
            DBBTransaction.Start();

            // Takes only major and minor from the package version. For example, 2023.4.0.6 gives
            // "BELNELOR 2023.4". It needs at least two parts.
            string[] versielijst = Build.AssemblyVersiePackage.Split('.');
            string familyVersie = string.Format("BELNELOR {0}.{1}", versielijst[0], versielijst[1]);

            var lijst = new List<string>();
            if (metVersienummer)
            {
               lijst.Add(Def_Versie);
            }

            if (metSjabloonNaam)
            {
               lijst.Add(Def_Sjabloon);
            }

            foreach(string defname in lijst)
            {
               string parstring = string.Empty;
               // Versie gets the package version text. Sjabloon gets the family file's base name,
               // so an unsaved family with an empty PathName gets no Sjabloon value.
               if (defname == Def_Versie)
               {
                  parstring = familyVersie;
               }
               else if (defname == Def_Sjabloon)
               {
                  parstring = FamDoc.PathName;
                  if (!string.IsNullOrEmpty(parstring))
                  {
                     parstring = Path.GetFileNameWithoutExtension(parstring);
                  }
               }

               if (!string.IsNullOrEmpty(parstring))
               {
                  // Each value that is set goes into the data parameter group and marks a change.
                  Utils.ZetFamilyParameter(famMgr, defname, parstring, true, BuiltInParameterGroup.PG_DATA);
                  SharedParameterToegevoegd = true;
               }
            }

            DBBTransaction.Commit();
         }

         if (inclCalcVisPos)
         {
            // Each call maps a prefix or suffix to the prefix put in front, in its own
            // transaction. For example, "Breedte_calc" loses the suffix "_calc" and becomes "CON_"
            // plus the converted "Breedte".
            if (VervangParameterNaamStartendMet(doc, FamDoc, famMgr, "calc_", "CON_")) { SharedParameterToegevoegd = true; }
            if (VervangParameterNaamStartendMet(doc, FamDoc, famMgr, "Calc", "CON_")) { SharedParameterToegevoegd = true; }
            if (VervangParameterNaamEindigendMet(doc, FamDoc, famMgr, "Calc", "CON_")) { SharedParameterToegevoegd = true; }
            if (VervangParameterNaamEindigendMet(doc, FamDoc, famMgr, "_calc", "CON_")) { SharedParameterToegevoegd = true; }
            if (VervangParameterNaamStartendMet(doc, FamDoc, famMgr, "vis_", "VIS_")) { SharedParameterToegevoegd = true; }
            if (VervangParameterNaamStartendMet(doc, FamDoc, famMgr, "pos_", "POS_")) { SharedParameterToegevoegd = true; }
         }


         string hernoemdeNaam = null;
         if (CamelCaseToUnderscore)
         {
            DBBTransaction.Create(FamDoc,"SOLRADEX wijzig CamelCase parameternamen naar namen met underscores");
            DBBTransaction.Start();
            if (ZenneZo.Upgrade.Log_RenamingList == null)
            {
               ZenneZo.Upgrade.Log_RenamingList = new List<string>();
            }
            // Prefixes handed to HernoemParameter with each name.
            var prefixen = "VIS_;CON_;NLRS_;POS_;BELNELOR_".Split(';');

            Autodesk.Revit.DB.FamilyParameterSet paramSet = famMgr.Parameters;
            string pardef = string.Empty;
            foreach (Autodesk.Revit.DB.FamilyParameter famParam in paramSet)
            {
               pardef = famParam.Definition.Name;

               // Names that IsBeschermdeParameter reports are left as they are.
               if (IsBeschermdeParameter(pardef))
               {
                  continue;
               }

               SharedParameterToegevoegd = HernoemParameter(doc, famMgr, famParam, pardef, out hernoemdeNaam, prefixen);
            }


            DBBTransaction.Commit();
         }

         if (Upgrade2023_4)
         {
            // Read on first use. When no file or resource is found, the field stays null and the
            // read is tried again on the next call.
            if (m_ParameterMappings == null)
            {
               LeesUpgrade2023_4_6_Tabel();
            }

            if (m_ParameterMappings != null && m_ParameterMappings.Count > 0)
            {
               DBBTransaction.Create(FamDoc,"SOLRADEX wijzig parameternamen volgens upgrade 2023.4.0.6");
               DBBTransaction.Start();
               if (ZenneZo.Upgrade.Log_RenamingList == null)
               {
                  ZenneZo.Upgrade.Log_RenamingList = new List<string>();
               }
               string newnaam = String.Empty;
               foreach (Autodesk.Revit.DB.FamilyParameter famParam in famMgr.Parameters)
               {
                  string curnaam = famParam.Definition.Name;
                  if (IsBeschermdeParameter(curnaam))
                  {
                     continue;
                  }
                  // The current name is the key and the table's value is the new name, and a
                  // mapping to the same name is skipped. A failed rename appends ";" plus the new
                  // name to the failure string, a successful one logs "old --> new", and both mark
                  // a change.
                  if (m_ParameterMappings.TryGetValue(curnaam, out newnaam))
                  {
                     if (curnaam.Equals(newnaam))
                     {
                        continue;
                     }

                     if (!DoRenameParameter(doc, famMgr, famParam, newnaam))
                     {
                        ZenneZo.Upgrade.Log_MislukteRenamings = ZenneZo.Upgrade.Log_MislukteRenamings + ";" + newnaam;
                        newnaam = String.Empty;
                     }
                     else
                     {
                        ZenneZo.Upgrade.Log_RenamingList.Add(curnaam + " --> " + newnaam);
                     }
                     SharedParameterToegevoegd = true;
                  }
               }
               DBBTransaction.Commit();
            }
         }

         return SharedParameterToegevoegd;
      }

      /// <summary>
      /// Temporarily makes the assembly folder the current directory so the relative file name
      /// resolves there, and prefers a file on disk over the embedded resource. Returns null when
      /// neither can be opened, because the StreamReader constructor throws on a missing resource
      /// stream and that exception is caught.
      /// </summary>
      private static StreamReader GetStreamReaderMappinglijst(string txtfilename)
      {
         StreamReader sr = null;

         string savedDir = Environment.CurrentDirectory;
         Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

         FileInfo parmapping_file_info = new FileInfo(txtfilename);
         string txtfile = parmapping_file_info.FullName;

         try
         {
            if (parmapping_file_info.Exists)
            {
               sr = new StreamReader(txtfile);
            }

            if (sr == null)
            {
               txtfile = recourcename + txtfilename;

               sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(txtfile));
            }
            Environment.CurrentDirectory = savedDir;
         }
         catch (Exception ex)
         {
            var melding = ex.Message;
         }

         return sr;
      }

      /// <summary>
      /// Reads lines of the form "old;new" into m_ParameterMappings and trims both parts. Lines
      /// starting with // and lines with fewer than two fields, such as empty lines, are skipped,
      /// and the first mapping for a name wins. For example, " calc_X ; CON_X " maps calc_X to
      /// CON_X. Any error while reading is replaced by a general exception naming the file.
      /// </summary>
      private static void LeesUpgrade2023_4_6_Tabel()
      {
         try
         {
            var parmapping_file_stream_reader = GetStreamReaderMappinglijst(mappinglijst_Upgrade_2023_4_filename);

            if (parmapping_file_stream_reader != null)
            {
               // A fresh dictionary on each read. It stays empty rather than null when the stream
               // has no usable line, so the mapping stage is then skipped without rereading.
               m_ParameterMappings = new Dictionary<string, string>();
               
               while (!parmapping_file_stream_reader.EndOfStream)
               {
                  var regel = parmapping_file_stream_reader.ReadLine();
                  if (!string.IsNullOrEmpty(regel))
                  {
                     if (regel.StartsWith("//"))
                     {
                        continue;
                     }
                  }

                  var mapping = regel.Split(';');
                  if (mapping.Length < 2)
                  {
                     continue;
                  }

                  try
                  {
                     var PropSetNaam = mapping[0].Trim();
                     var ParamNaam = mapping[1].Trim();
                     if (!m_ParameterMappings.ContainsKey(PropSetNaam))
                     {
                        m_ParameterMappings.Add(PropSetNaam, ParamNaam);
                     }
                  }
                  catch (Exception)
                  {
                     // do nothing
                  }
               }
            }
         }
         catch
         {
            throw new Exception("Fout bij het inlezen van de parametermapping 'mappinglijst_upgrade_2023_4_parameters.txt");
         }


      }

      /// <summary>
      /// Keeps renaming the first parameter that starts with Zoekstring until none is left. The
      /// prefix is removed, the rest goes through underscores and the specific replacements, and
      /// Vervangstring goes in front. For example, "calc_Breedte" becomes "CON_" plus the converted
      /// "Breedte". A parameter whose name already contains Vervangstring is not renamed, and the
      /// loop stops when the search returns it again.
      /// </summary>
      private static bool VervangParameterNaamStartendMet(Document doc, Document FamDoc, FamilyManager famMgr, string Zoekstring, string Vervangstring)
      {
         var namenAangepast = false;

         if (FamDoc == null || !FamDoc.IsValidObject)
         {
            return namenAangepast;
         }

         if (string.IsNullOrEmpty(Zoekstring))
         {
            return namenAangepast;
         }

         int lenght = Zoekstring.Length;
         var atd = Zoekstring.ToUpper();
         // An empty Vervangstring falls back to Zoekstring in upper case; for example, "vis_"
         // gives "VIS_".
         if (string.IsNullOrEmpty(Vervangstring))
         {
            Vervangstring = atd;
         }

         // The whole loop runs in one transaction on FamDoc.
         DBBTransaction.Create(FamDoc, "SOLRADEX: Verwerk " + Zoekstring + "parameters");
         DBBTransaction.Start();
         if (ZenneZo.Upgrade.Log_RenamingList == null)
         {
            ZenneZo.Upgrade.Log_RenamingList = new List<string>();
         }
         FamilyParameter famPar = ZenneZo.Upgrade.GeefParameterMetNaamStart(famMgr, Zoekstring);
         while (famPar != null)
         {
            string oudeNaam = famPar.Definition.Name;
            // A name that already contains Vervangstring is not renamed, and the loop ends when
            // the search below finds it again.
            if (!oudeNaam.Contains(Vervangstring))
            {
               string nieuweNaam = oudeNaam;
               // For example, with Zoekstring "calc_" (length 5), "calc_Breedte" becomes "Breedte"
               // before the conversion.
               nieuweNaam = nieuweNaam.Remove(0, lenght);

               var onderstreepNaam = ParameterNaamMetUnderscores(nieuweNaam);
               onderstreepNaam = ZenneZo.Upgrade.ReplacedSpecifiek1(onderstreepNaam);
               nieuweNaam = Vervangstring + onderstreepNaam;

               if (oudeNaam != nieuweNaam)
               {
                  if (!ZenneZo.Upgrade.DoRenameParameter(doc, famMgr, famPar, nieuweNaam))
                  {
                     // Failures are recorded by their old name, each after a semicolon.
                     ZenneZo.Upgrade.Log_MislukteRenamings = ZenneZo.Upgrade.Log_MislukteRenamings + ";" + oudeNaam;
                  }
                  else
                  {
                     ZenneZo.Upgrade.Log_RenamingList.Add(oudeNaam + " --> " + nieuweNaam);
                     if (nieuweNaam.StartsWith("VIS_"))
                     {
                        // A VIS_ parameter is moved to the visibility group, and the parameter
                        // returned by the move replaces famPar.
                        famPar = SharedParametersBeheer.MoveParameterToVisibilityGroup(doc, famMgr, famPar, nieuweNaam);
                        namenAangepast = famPar != null && famPar.Definition.Name == nieuweNaam;
                     }
                  }
                  namenAangepast = true;
               }
            }
            // The search starts again from the beginning. Getting back the name just handled means
            // it was not renamed, so the loop stops instead of repeating it.
            famPar = ZenneZo.Upgrade.GeefParameterMetNaamStart(famMgr, Zoekstring);
            if (famPar != null && famPar.Definition.Name == oudeNaam)
            {
               break;
            }
         }


         DBBTransaction.Commit();
         return namenAangepast;
      }

      /// <summary>
      /// Works like VervangParameterNaamStartendMet, but for names ending with Zoekstring: the
      /// suffix is cut off and Vervangstring still goes in front.
      /// </summary>
      private static bool VervangParameterNaamEindigendMet(Document doc, Document FamDoc, FamilyManager famMgr, string Zoekstring,string Vervangstring)
      {
         var namenAangepast = false;

         if (FamDoc == null || !FamDoc.IsValidObject)
         {
            return namenAangepast;
         }

         if (string.IsNullOrEmpty(Zoekstring))
         {
            return namenAangepast;
         }

         int lenght = Zoekstring.Length;
         var atd = Zoekstring.ToUpper();
         if (string.IsNullOrEmpty(Vervangstring))
         {
            Vervangstring = atd;
         }

         DBBTransaction.Create(FamDoc, "SOLRADEX: Verwerk " + Zoekstring + "parameters");
         DBBTransaction.Start();
         if (ZenneZo.Upgrade.Log_RenamingList == null)
         {
            ZenneZo.Upgrade.Log_RenamingList = new List<string>();
         }
         FamilyParameter famPar = ZenneZo.Upgrade.GeefParameterMetNaamEinde(famMgr, Zoekstring);
         while (famPar != null)
         {
            string oudeNaam = famPar.Definition.Name;
            if (!oudeNaam.Contains(Vervangstring))
            {
               string nieuweNaam = oudeNaam;
               // For example, with Zoekstring "Calc" (length 4), "BreedteCalc" becomes "Breedte",
               // and the result is "CON_" plus its converted form.
               nieuweNaam = nieuweNaam.Remove(nieuweNaam.Length - lenght, lenght);

               var onderstreepNaam = ParameterNaamMetUnderscores(nieuweNaam);
               onderstreepNaam = ZenneZo.Upgrade.ReplacedSpecifiek1(onderstreepNaam);
               nieuweNaam = Vervangstring + onderstreepNaam;

               if (oudeNaam != nieuweNaam)
               {
                  if (!ZenneZo.Upgrade.DoRenameParameter(doc, famMgr, famPar, nieuweNaam))
                  {
                     ZenneZo.Upgrade.Log_MislukteRenamings = ZenneZo.Upgrade.Log_MislukteRenamings + ";" + oudeNaam;
                  }
                  else
                  {
                     ZenneZo.Upgrade.Log_RenamingList.Add(oudeNaam + " --> " + nieuweNaam);
                     if (nieuweNaam.StartsWith("VIS_"))
                     {
                        famPar = SharedParametersBeheer.MoveParameterToVisibilityGroup(doc, famMgr, famPar, nieuweNaam);
                        namenAangepast = famPar != null && famPar.Definition.Name == nieuweNaam;
                     }
                  }
                  namenAangepast = true;
               }
            }
            // Same stop rule as the prefix version: the loop ends when the search returns the name
            // just handled.
            famPar = ZenneZo.Upgrade.GeefParameterMetNaamEinde(famMgr, Zoekstring);
            if (famPar != null && famPar.Definition.Name == oudeNaam)
            {
               break;
            }
         }
         DBBTransaction.Commit();
         return namenAangepast;
      }
   }
}
