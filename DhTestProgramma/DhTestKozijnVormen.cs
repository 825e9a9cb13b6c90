/*
 * Checks every combination of a window-frame template file and a frame series. StartTest first
 * points the database layer at the log and database folders and initialises the search, extraction
 * and DLL layers. It then starts one frame session, which the factory hands back on every Huidig()
 * call. For each XML template and each series in that session, it builds a template, validates it
 * against the series and tries DhKozijn.Maak. Each failure is logged with the session's last
 * error. Afterwards the session is torn down and the garbage collector is forced to run. Failures
 * reach the harness through ZetTestGeslaagd. The return value is false only when the inner block
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelroRix;
using System.IO;
using System.Xml;
using DhDocument;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhObject;
using TorleVel;

namespace DhTestProgramma
{
   class DhTestKozijnVormen : DhTestRoutineInterface
   {
      public override string TestNaam
      {
         get { return "Kozijn vormen Test"; }
      }

      public override string AanspreekPersoon
      {
          get { return "Tom Verhoeven"; }
      }

      void voortgang(string watdan, int i1, int i2)
      {
         SchrijfVoortgang(watdan,i1,i2);
      }
   
      public override bool StartTest()
      {
         // If setting the support folder fails, the error is ignored and the test goes on.
         try
         {
            DhDbFiler.SupportDirPad = this.LogFolder;
         }
         catch (Exception)
         {
         }

         LeesProgrammaPaden();

         string strDbFolder = Path.Combine(this.DatabaseFolder, @"Data\Modellen\Magazijn");


         // The configuration path is set before Zoektocht.Initieer loads the model folder under
         // the same database folder.
         DhConfiguratie.ZetDigiHuisPad(DatabaseFolder);

         SchrijfVoortgang(string.Format("Database {0} laden...", strDbFolder));

         System.Collections.Specialized.StringCollection specialDirsDirs = DBBCommonUI.Properties.Settings.Default.StartBOTs;


         Zoektocht.Initieer(strDbFolder, DhDbDataManager.DhDbApplicatieType.Ontwerpen);
         // The search controller gets the StartBOTs collection from the UI settings; DataExtractor
         // must come after Zoektocht because it takes Zoektocht.Model.
         ZoekController.Initieer(specialDirsDirs, null, null);
         DataExtractor.Initieer(Zoektocht.Model);
         DhDll.Opstarten();

         bool bOke = true;
         try
         {
            Console.WriteLine("Controleren Kozijn Vormen");
            
            try
            {
               SchrijfVoortgang("Series laden...");

               DhKozijnSessie sessie = new DhKozijnSessie();
               // The lambda always returns this one session, so every Huidig() call below acts on
               // the same object.
               DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
               DhKozijnSessieFactory.Huidig().ZetUserInstellingenValidatie();
               DhKozijnSessieFactory.Huidig().StartZoekSessie();
               DhKozijnSessieFactory.Huidig().StartSessie(null, false, null);
               DhKozijnSessieFactory.Huidig().ForceerSingleThread = true;
               // teller counts every template/series pair tried, aantalKozijn only the pairs that
               // pass validation, and aantalError those where Maak returned false.
               int aantalError = 0;
               int aantalKozijn = 0;
               int teller = 0;


               DhKozijnSjabloonKeuze skeuze = new DhKozijnSjabloonKeuze();

               IEnumerable<string> fileEntries = DhDocument.DhBestandsSysteem.GeefBestandenLijst(Path.Combine(this.DatabaseFolder, @"Data\Wizards\KozijnSjablonen"));
               foreach (string sBestandKozijn in fileEntries)
               {
                  // The extension is compared in upper case, so both .xml and .XML files are
                  // tested.
                  if (Path.GetExtension(sBestandKozijn).ToUpper() != ".XML") continue; // Niet kozijnbestanden niet testen
                  XmlDocument xdocKozij = new XmlDocument();
                  XmlDocument xdocInvulling = null;
                  try
                  {
                     xdocInvulling = DhDocument.DhBestandsSysteem.LeesXmlBestand(sBestandKozijn, true);
                  }
                  catch (Exception e)
                  {
                      // A file that cannot be read is recorded in the session's error list and
                      // skipped; it counts toward none of the three counters.
                      DhKozijnSessieFactory.Huidig().Errors.Exception(e);
                      continue;
                  }




                  string omschrijvingSjabloon = Path.GetFileNameWithoutExtension(sBestandKozijn);

                  foreach (DhKozijnSerie serie in DhKozijnSessieFactory.Huidig().KozijnSeries)
                  {   
                     // The template is built from an empty XmlDocument and filled from the file's
                     // content, anew for each series.
                     DhKozijnSjabloon sSjab = new DhKozijnSjabloon(xdocKozij, false);
                     sSjab.leesBestand(xdocInvulling);

                     SchrijfVoortgang(omschrijvingSjabloon + " " + serie.Naam);
                     // Cancelling breaks only the series loop; the check after the loop then also
                     // leaves the file loop.
                     if (CancelPending)
                     {
                        this.FoutBoodschap = "Afgebroken door gebruiker.";
                        this.ZetTestGeslaagd(false);
                        break;
                     }


                     
                     teller++;
                     // A pair that fails validation is counted in teller only and is not an error.
                     if (serie.ValideerSjabloon(sSjab))
                     {
                        aantalKozijn++;
                        if (DhKozijn.Maak(sSjab, skeuze, serie, "", false) == false)
                        {
                           aantalError++;
                           String sOmschrijving = omschrijvingSjabloon + " " + serie.Naam + ":";
                           // LastError is preferred, then the last entry in Errors; if both are
                           // missing, the logged line holds only the template and series names.
                           if (DhKozijnSessieFactory.Huidig().Errors.LastError != null)
                           {
                              sOmschrijving += DhKozijnSessieFactory.Huidig().Errors.LastError.Omschrijving;
                           }
                           else if (DhKozijnSessieFactory.Huidig().Errors.Count > 0)
                           {
                              sOmschrijving += DhKozijnSessieFactory.Huidig().Errors.Last().Omschrijving;
                           }
                           this.SchrijfNaarLog(sOmschrijving);

                        }
                     }
                  }
                  if (CancelPending) break;
               }
               if (aantalError != 0)
               {
                  // For example, 3 failures among 20 valid pairs out of 60 tried gives the numbers
                  // 3, 20 and 60.
                  this.SchrijfNaarLog(string.Format("Probleem bij inlezen sjaboloon serie bestand {0} van {1} fout van {2} mogelijke combinaties.", aantalError, aantalKozijn, teller));
               }



               // The result is taken before cleanup, so exceptions during cleanup cannot change
               // it.
               bool bTestGeslaagd = (aantalError == 0);
               // Each cleanup step has its own try, so a failing step does not skip the ones after
               // it.
               try
               {
                  DhKozijnSessieFactory.Huidig().KozijnSeries.Clear();
               }
               catch (Exception)
               {
               }
               try
               {
                  DhKozijnSessieFactory.Huidig().SluitZoekSessie();
               }
               catch (Exception)
               {
               }
               try
               {
                  DhKozijnSessieFactory.Huidig().SluitSessie();
               }
               catch (Exception)
               {
               }



               // The harness's log-line count is set to the number of failed pairs.
               this.mAantalLogRegels = aantalError;
               if (bTestGeslaagd == false) this.ZetTestGeslaagd(false);
            }
            catch (Exception e)
            {
               this.SchrijfNaarLog(e.ToString());
               this.ZetTestGeslaagd(false);
               bOke = false;
            }

         }
         catch (Exception e)
         {
            this.SchrijfNaarLog("Exceptie opgetreden in Controleren Kozijn Profielen :" + e.ToString());
         }

         // Collecting twice, with a wait for finalizers each time, also frees objects released by
         // finalizers; GetTotalMemory(true) forces one more full collection.
         GC.Collect();
         GC.WaitForPendingFinalizers();
         GC.Collect();
         GC.WaitForPendingFinalizers();
         GC.GetTotalMemory(true);



         return bOke;
      }

   }
}
