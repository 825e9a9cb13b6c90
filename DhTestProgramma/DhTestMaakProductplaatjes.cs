/*
 * Generates product images for building objects by handing each instance to a ProductPlaatjes
 * helper, while the base class walks all objects. Small files in the reference folder let a run
 * resume. Before each object is tested, its name goes to ObjectInBehandeling.txt. On the next
 * start, SlaOver cuts the list so the run resumes at that object. A finished run writes
 * GoedDoorlopen.txt, which makes StartTest skip later runs. A name filter file and a GUID
 * exclusion list, both in the parent of the reference folder, narrow the work. Subclasses can pick
 * a tenth of the list through DoeSubset and welkeVan10, or reverse the order, as the Reverse
 * variant does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorsaLin;
using DhObject;
using DhGeometrie;
using TorleVel;
using System.Drawing;
using DhAfbeeldstijl;
using System.Drawing.Imaging;
using CYMELIA;
using System.IO;
using DhDbData;
using DorviNo;
using TelroRix;
using System.Text.RegularExpressions;
using CYMELIA.Helpers;
using Color = System.Drawing.Color;

namespace DhTestProgramma
{
   class DhTestMaakProductplaatjes : DhTestInstantieerAlles
   {
      /// <summary>
      /// One helper serves every instance; TestDezeInstantie copies the folders into it before each
      /// use.
      /// </summary>
      ProductPlaatjes PP = new ProductPlaatjes();

      /// <summary>
      /// The number of equal slices that BepaalSubSet divides the list into.
      /// </summary>
      protected double factor = 10.0;

      #region function from ProductPlaatjes

      System.Drawing.Imaging.Encoder myEncoder;
      EncoderParameters myEncoderParameters;
      ImageCodecInfo jpgEncoder;
      EncoderParameter myEncoderParameter;

      #endregion


      /// <summary>
      /// The JPEG quality parameter, 95, is prepared once per test object together with the JPEG
      /// codec found by the helper.
      /// </summary>
      public DhTestMaakProductplaatjes()
         : base()
      {
         myEncoder = System.Drawing.Imaging.Encoder.Quality;
         myEncoderParameters = new EncoderParameters(1);
         // Get an ImageCodecInfo object that represents the JPEG codec.
         jpgEncoder = PP.GetEncoder(ImageFormat.Jpeg);
         myEncoderParameter = new EncoderParameter(myEncoder, 95L);
         myEncoderParameters.Param[0] = myEncoderParameter;
      }

      public override string TestNaam
      {
         get { return "MaakProductplaatjes"; }
      }

      public override string AanspreekPersoon
      {
         get { return "Sander Mulder"; }
      }

      public override bool OndersteundThreading()
      {
         return true;
      }

      public override string HelpTekst()
      {
         return "Genereer productplaatjes met bijbehorend .txt bestand voor de BELNELOR (zoeken op) plaatjes.\n" +
		 "Dit gebeurd bij bouwobjecten op basis van 3D.\n"+
		 "DEZE VERSIE WERKT VAN VOOR NAAR ACHTEREN. STOPPEN NET VOORBIJ 50 %"+
		 "Als er geen 3D is wordt een 2D afbeelding gebruik, denk aan tekst of annotaties.\n"+
		 "Objecten als zoekobjecten en filters worden overgeslagen, deze zijn niet plaatsbaar of als plaatje af te beelden.";
      }

      /// <summary>
      /// Returning false makes BepaalSubSet keep the whole list, so welkeVan10 then has no effect.
      /// </summary>
      protected virtual Boolean DoeSubset()
      {
         return false;
      }
      protected virtual int welkeVan10
      {
        get { return 0;}
      }
     
      /// <summary>
      /// When the completion marker exists, the test returns false without running the base test;
      /// deleting the marker re-enables it.
      /// </summary>
      public override bool StartTest()
      {
         string file = Path.Combine(ReferentieFolder, BESTAND_GOEDDOORLOPEN);
         if (File.Exists(file))
         {
            this.SchrijfVoortgang("De test '" + this.TestNaam + "' is al goed doorlopen en wordt overgeslagen.");
            this.SchrijfNaarLog("De test '" + this.TestNaam + "' is al goed doorlopen en is overgeslagen.");
            this.SchrijfNaarLog("Verwijder bestand '" + file + "' en start de test opnieuw op om de test alsnog uit te voeren.");
            return false;
         }
         return base.StartTest();
      }

      public override List<DhDbObject> BepaalSubSet(List<DhDbObject> invoer)
      {
         List<DhDbObject> uitvoer = invoer;
         if (DoeSubset())
         {
            // welkeVan10 counts from 1; for example, with 95 objects each slice holds 9.5, so
            // slice 3 gives vanaf floor(19)=19 and tot ceil(28.5)=29, that is 10 objects. With 0,
            // vanaf becomes negative and GetRange throws ArgumentOutOfRangeException.
            double percelenOmTeDoen = uitvoer.Count / factor;
            int vanaf = (int)Math.Floor(percelenOmTeDoen * (welkeVan10 - 1));
            int tot = (int)Math.Ceiling(percelenOmTeDoen * welkeVan10);
            uitvoer = uitvoer.GetRange(vanaf, tot - vanaf);
         }
         // The order matters: the subset is taken first, then the list resumes at the stored
         // object, then the name filter is applied.
         uitvoer = SlaOver(uitvoer);
         uitvoer = Filter(uitvoer);
         return uitvoer;
      }

      public override Boolean JuistePopulariteit(DhDbObject DbObject)
      {
         return PP.JuistePopulariteit(DbObject);
      }

      /// <summary>
      /// Verwijder alle accenten uit de invoertekst
      /// </summary>
      /// <param name="txt">invoer met accenten (bijv pré )</param> 
      /// <returns>uitvoer zonder accenten (bijv pre)</returns>
      public static string RemoveAccent(string txt)
      {
         return ProductPlaatjes.RemoveAccent(txt);
      }

      /// <summary>
      /// Maakt een string geschikt voor het bestandssysteem 'slugify'
      /// </summary>
      /// <param name="phrase">de tekst met accenten en verboden bestandssysteem tekens</param> 
      /// <returns>de toegelaten bestandsnaam</returns>
      public static string Slugify(String phrase)
      {
         return ProductPlaatjes.Slugify(phrase);
      }

      /// <summary>
      /// Returns true as soon as any part of any instance has a lowercased name containing
      /// "variabel" or "vrije invoer", and false otherwise, including for an empty list.
      /// </summary>
      public override bool HeeftVrijeInvoerOfVariabel(DhDbObjectenLijst instanties)
      {
         // Bestaat de mogelijkheid voor tekstinvoer?
         foreach (DhInstantie instantie in instanties)
         {
            foreach (DhDbObject bouwdeelObject in instantie.GeefDeelObjecten())
            {
               string bouwdeelNaam = bouwdeelObject.Naam.ToLower();

               if (bouwdeelNaam.Contains("variabel"))
               {
                  return true;
               }
               else if (bouwdeelNaam.Contains("vrije invoer"))
               {
                  return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// The marker is written only once; File.Delete does not throw when the in-progress file is
      /// already gone.
      /// </summary>
      public override void AllesGoedDoorlopen()
      {
         string file = Path.Combine(ReferentieFolder, BESTAND_GOEDDOORLOPEN);
         if (File.Exists(file) == false)
         {
            File.WriteAllText(file, "klaar");
         }
         file = Path.Combine(ReferentieFolder, BESTAND_OBJECTINBEHANDELING);
         File.Delete(file);
         base.AllesGoedDoorlopen();
      }

      /// <summary>
      /// Read lazily by LeesUitsluitingsLijst; null means the exclusion list has not been read yet.
      /// </summary>
      DhBasisGuidLijst mSkipBouwobjects;
      private const string BESTAND_GOEDDOORLOPEN = "GoedDoorlopen.txt";
      private const string BESTAND_OBJECTINBEHANDELING = "ObjectInBehandeling.txt";
      private const string BESTAND_OBJECTNEGEREN = "TeNegerenBouwObjecten.txt";

      /// <summary>
      /// The name is written before the base test runs, so a crash during this object leaves it on
      /// disk and SlaOver resumes there next time.
      /// </summary>
      protected override void TestBouwObject(DhBouwObject BouwObject)
      {
         LeesUitsluitingsLijst();
         if (mSkipBouwobjects != null && mSkipBouwobjects.Contains(BouwObject.ObjectId))
         {
            this.SchrijfNaarLog("Bouwobject {0} overgeslagen vanwege uitsluitingslijst", BouwObject.ObjectId.ToString());
            return;
         }

         string file = Path.Combine(ReferentieFolder, BESTAND_OBJECTINBEHANDELING);
         File.WriteAllText(file, BouwObject.Naam);

         base.TestBouwObject(BouwObject);

      }
      public override string TestDezeInstantie(DhInstantie Instantie)
      {
         // The reference and database folders are copied only while the helper's values are empty;
         // the log folder and the variable flag are copied on every call.
         if (string.IsNullOrEmpty(PP.ReferentieFolder)) PP.ReferentieFolder = this.ReferentieFolder;
         if (string.IsNullOrEmpty(PP.SyvenexFolder)) PP.SyvenexFolder = this.DatabaseFolder;
         PP.LogFolder = this.LogFolder;
         PP.MoetIkOpVariabelControleren = this.MoetIkOpVariabelControleren;

         // A null or empty result means the instance succeeded; any other text is logged and
         // returned to the caller.
         string fout = PP.TestDezeInstantie(Instantie, 256);
         if (string.IsNullOrEmpty(fout) == false)
         {
            this.SchrijfNaarLog("{0}", fout);
         }
         return fout;
      }


      #region ook functie uit ProductPlaatjes

      public static void TekenWatermerk(Bitmap Afb, int OnderschriftHoogte, string Tekst)
      {
         CYMELIA.Utilities.TekenWatermerkOnderaan(Afb, OnderschriftHoogte, Tekst);
      }

      /// <summary>
      /// The ordinal, case-sensitive name match keeps the stored object itself; for example, a list
      /// of 100 with a match at index 40 leaves 60 objects. If the name is not found, the whole
      /// list is kept.
      /// </summary>
      private List<DhDbObject> SlaOver(List<DhDbObject> Invoer)
      {
         // BOUWT OBJECTEN AF:
         string bestOIB = System.IO.Path.Combine(ReferentieFolder,
                                      BESTAND_OBJECTINBEHANDELING);
         if (File.Exists(bestOIB))
         {
            string NaamObjectInBehandeling = File.ReadAllText(bestOIB);

            int idx = Invoer.FindIndex(dbobj => dbobj.Naam.Equals(NaamObjectInBehandeling, StringComparison.Ordinal));
            if (idx != -1)
            {
               Invoer = Invoer.GetRange(idx, Invoer.Count - idx);
            }
         }
         return Invoer;
      }



      private List<DhDbObject> Filter(List<DhDbObject> Invoer)
      {
         List<DhDbObject> uitvoer = Invoer;

         // FILTER
         string file = Path.Combine(Path.GetDirectoryName(ReferentieFolder), @"MaakProductplaatjesFilter.txt");
         if (!File.Exists(file))
         {
            return uitvoer;
         }

         // [Contains] test
         // [Regex] regular expression

         string[] regels = File.ReadAllLines(file);
         if (regels.Length >= 2)
         {
            string filterType = regels[0];
            string filterData = regels[1];
            if (filterType.Equals("[Contains]", StringComparison.OrdinalIgnoreCase))
            {
               SchrijfVoortgang("Filter '" + filterType + " " + filterData + "' toepassen...");

               uitvoer = Invoer.Where(dbobj => dbobj.Naam.IndexOf(filterData, StringComparison.OrdinalIgnoreCase) != -1).ToList();
            }
            else if (filterType.Equals("[Regex]", StringComparison.OrdinalIgnoreCase))
            {
               SchrijfVoortgang("Filter '" + filterType + " " + filterData + "' toepassen...");

               // The pattern is matched without regard to case; an invalid pattern makes the Regex
               // constructor throw ArgumentException.
               Regex FilterRegex = new Regex(filterData, RegexOptions.IgnoreCase);
               uitvoer = Invoer.Where(dbobj => FilterRegex.IsMatch(dbobj.Naam)).ToList();
            }
            else
            {
               // With an unknown type, or with fewer than two lines, the problem is logged and the
               // full list is returned unfiltered.
               SchrijfNaarLog("Filter in bestand '" + file + "' is ongeldig.");
            }
         }
         else
         {
            SchrijfNaarLog("Filter in bestand '" + file + "' is onvolledig.");
         }
         return uitvoer;
      }

      private void LeesUitsluitingsLijst()
      {
         // The file is read once per test object; later calls reuse the list.
         if (mSkipBouwobjects != null) return;

         mSkipBouwobjects = new DhBasisGuidLijst();
         // The full path of the reference folder plus "..\\" resolves to its parent directory.
         string bestand = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(ReferentieFolder, "..\\")), BESTAND_OBJECTNEGEREN);
         if (File.Exists(bestand) == false)
         {
            return;
         }
         string[] lines = File.ReadAllLines(bestand);
         string curlies = "{}";
         foreach (string line in lines)
         {
            // Empty lines and lines containing a semicolon are skipped, and braces are trimmed, so
            // both "{guid}" and "guid" are accepted.
            if (!(string.IsNullOrEmpty(line)) && line.Contains(";") == false)
            {
               try
               {
                  Guid gid = new Guid(line.Trim(curlies.ToCharArray()));
                  mSkipBouwobjects.Add(gid);
               }
               catch (Exception)
               {
                  // A malformed GUID propagates FormatException out of TestBouwObject. The list is
                  // already assigned by then, so later calls keep only the GUIDs read before the
                  // bad line.
                  throw;
               }
            }
         }
      }
      #endregion
   }
   /// <summary>
   /// Same test, but VanVoorNaarAchter returns false, so objects are visited from back to front.
   /// </summary>
   class DhTestMaakProductplaatjesReverse : DhTestMaakProductplaatjes
   {
      public DhTestMaakProductplaatjesReverse()
         : base()
      {
      }
      public override string TestNaam
      {
         get { return "MaakProductplaatjesReverse"; }
      }
      public override bool VanVoorNaarAchter()
      {
         return false;
      }
      public override string HelpTekst()
      {
         return "Genereer productplaatjes met bijbehorend .txt bestand voor de BELNELOR (zoeken op) plaatjes.\n" +
         "Dit gebeurd bij bouwobjecten op basis van 3D.\n" +
		 "DEZE VERSIE WERKT VAN ACHTER NAAR VOREN. STOPPEN NET VOORBIJ 50 %" +
		 "Als er geen 3D is wordt een 2D afbeelding gebruik, denk aan tekst of annotaties.\n" +
		 "Objecten als zoekobjecten en filters worden overgeslagen, deze zijn niet plaatsbaar of als plaatje af te beelden.";
      }
   }
}
