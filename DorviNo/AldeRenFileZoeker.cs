using System;
using System.Collections.Generic;
using System.IO;

namespace DorviNo
{
   //-----------------------------------------------------------------------------
   /// <summary>
   /// AldeRenFileZoeker verzamelt de informatie
   /// die nodig is om een set bestanden te maken.
   /// De bestanden kunnen gezocht worden met een wildcard. Directories kunnen overgeslagen worden
   /// met behulp van een "SkipDirs" lijst.
   /// </summary>
   public class AldeRenFileZoeker
   {
      //----------------------------------------------------------------------------
      /// <summary>
      /// File containerklasse:
      /// </summary>
      public class AldeRenFile
      {
            public string FileNaam;      //Zonder het pad.
            public int TemplateIndex;    //Index van het template dat het File gematched heeft.

            /// <summary>
            /// TemplateIndex is the position in FileTemplates of the template whose GetFiles call
            /// returned this file.
            /// </summary>
            internal AldeRenFile(string FileNaam, int TemplateIndex)
            {
               this.FileNaam = FileNaam;
               this.TemplateIndex = TemplateIndex;
            }

            /// <summary>
            /// A file matched by several templates appears once per template. The index tie-break
            /// keeps those duplicates in a fixed order.
            /// </summary>
            internal static int CompareOpNaamEnTemplate(AldeRenFile Fil1, AldeRenFile Fil2)
            {
               //-------------------------------------------
               //Sorteer op filenaam en dan op template:
               //-------------------------------------------
               int Resultaat = Fil1.FileNaam.CompareTo(Fil2.FileNaam);
               if (Resultaat == 0) {
                  Resultaat = Fil1.TemplateIndex.CompareTo(Fil2.TemplateIndex);
               }
               return Resultaat;
            }

            internal static int CompareOpTemplateEnNaam(AldeRenFile Fil1, AldeRenFile Fil2)
            {
               //-------------------------------------------
               //Sorteer op template en dan op filenaam:
               //-------------------------------------------
               int Resultaat = Fil1.TemplateIndex.CompareTo(Fil2.TemplateIndex);
               if (Resultaat == 0) {
                  Resultaat = Fil1.FileNaam.CompareTo(Fil2.FileNaam);
               }
               return Resultaat;
            }
      }

      //----------------------------------------------------------------------------
      /// <summary>
      /// Subdir containerklasse.
      /// </summary>
      public class AldeRenSubDir
      {
            /// <summary>
            /// For TopDir itself this is the part of FullName after TopDirLen.
            /// </summary>
            public string SubDirNaam;        //Is relatief t.o.v. TopDir, let dus op het begin en het einde.
            /// <summary>
            /// The list is never null. It may be empty when empty dirs are requested, or when every
            /// file found was rejected by the extension check.
            /// </summary>
            public List<AldeRenFile> FileList;  //Ook de lege Dirs hebben dus een FileList.

            internal AldeRenSubDir(string SubDirNaam)
            {
               this.SubDirNaam = SubDirNaam;
               FileList = new List<AldeRenFile>();
            }

            internal static int Compare(AldeRenSubDir Dir1, AldeRenSubDir Dir2)
            {
               return Dir1.SubDirNaam.CompareTo(Dir2.SubDirNaam);
            }
      }

      //----------------------------------------------------------------------------
      public void ZetSkipDirs(params string[] SkipDirs)
      {
         //String ombouwen naar hele kleine letters.

         if (SkipDirs != null && SkipDirs.Length != 0) {
            // A null or empty argument leaves any earlier SkipDirs in place; it does not clear
            // them.
            this.SkipDirs = new string[SkipDirs.Length];
            for (int i = 0; i < SkipDirs.Length; i++) {
               // Entries are lowercased once here, because the compared path is lowercased too,
               // which makes matching case-insensitive.
               this.SkipDirs[i] = SkipDirs[i].ToLower();
            }
         }
      }

      //----------------------------------------------------------------------------
      public void ZetFileTemplates(params string[] FileTemplates)
      {
         // The caller's array is stored by reference, not copied.
         this.FileTemplates = FileTemplates;
      }

      //----------------------------------------------------------------------------
      public bool NegeerGetFileEnGetDirFouten
      {
         set { mNegeerFoutenMbtGetFileEnGetDir = value; }
      }

      //----------------------------------------------------------------------------
      public bool GeefOokLegeDirsTerug
      {
         set { mGeefOokLegeDirsTerug = value; }
      }

      //----------------------------------------------------------------------------
      public bool SorteerFilesInDirPerTemplate
      {
         set { mSorteerFilesInDirPerTemplate = value; }
      }

      //----------------------------------------------------------------------------
      public bool CheckExtensieLengte
      {
         set { mCheckExtensieLengte = value; }
      }

      //----------------------------------------------------------------------------
      /// <summary>
      /// Zoekt de files met de templates (in FileTemplates).
      /// Skipt de onderliggende dirs in SkipDirs.
      /// Dirs die niet bestaan worden nooit gevonden.
      /// 
      /// Oproepvolgorde:
      /// 1. ZetSkipDirs
      /// 2. ZetFileTemplates
      /// 3. ZoekFiles
      /// 
      /// Het pad hoeft niet te eindigen op "\".
      /// 
      /// Er kan een uitbreiding gespecificeerd worden. Bijvoorbeeld "*Voor*Achter.doc".
      /// De subdirs worden in oplopend alfabetische volgorde teruggegeven.
      /// 
      /// Fouten kunnen optreden bij GetDirectories en GetFiles.
      /// Ze kunnen onderdrukt worden met de property NegeerGetFileEnGetDirFouten.
      /// Dirs blijven dus in de lijst staan, maar hun filelist kan leeg zijn.
      /// 
      /// Binnen een subdir worden de files gesorteerd op naam en dan op template,
      /// of met SorteerFilesInDirPerTemplate eerst op template en dan op naam.
      /// </summary>
      public List<AldeRenSubDir> ZoekFiles(string TopDir, out int AantalFiles)
      {
         // The trailing backslash makes TopDirLen cover the separator, so Substring(TopDirLen)
         // yields names relative to TopDir without a leading backslash.
         if (!TopDir.EndsWith("\\")) {
            TopDir += "\\";
         }
         TopDirLen = TopDir.Length;
         // The counter is per call. The caller gets it through the out parameter, not through this
         // field.
         this.AantalFiles = 0;

         //----------------------------------------------------------------------------
         //Maak DirectoryInfo-object voor eerste directory:
         //----------------------------------------------------------------------------
         DirectoryInfo DirInf;
         try {
            DirInf = new DirectoryInfo(TopDir);
         }
         catch (Exception E) {
            // Only DirectoryInfo construction is caught here. A path that is well-formed but
            // absent is reported separately below.
            throw new DhDbException("COM_FLZK_FLZK_ZKFILS_DIRINF",
                                    DhDbLogSeverity.Fatal,
                                    "Kan niet DirectoryInfo krijgen voor [" + TopDir + "]", E);
         }

         //Het kan niet dat dit directory niet bestaat:
         if (!DirInf.Exists) {
            throw new DhDbException("COM_FLZK_FLZK_ZKFILS_DIREXST",
                                    DhDbLogSeverity.Fatal,
                                    "Dir [" + TopDir + "] bestaat niet", null);
         }

         //----------------------------------------------------------------------------
         //Zorg ervoor dat FileTemplates ook een waarde heeft gekregen.
         //----------------------------------------------------------------------------
         if (FileTemplates == null) {
            // Without templates, every file matches. The stored array keeps this default for later
            // calls as well.
            FileTemplates = new string[] { "*" };
         }

         //----------------------------------------------------------------------------
         //Maak ZoekFilesResultaat leeg aan (is niet null):
         //----------------------------------------------------------------------------
         ZoekFilesResultaat = new List<AldeRenSubDir>();

         //----------------------------------------------------------------------------
         //Doorzoek de dirs recursief:
         //----------------------------------------------------------------------------
         ZoekFilesSub(DirInf);

         //----------------------------------------------------------------------------
         //Sorteer de resultaten:
         //----------------------------------------------------------------------------
         ZoekFilesResultaat.Sort(AldeRenSubDir.Compare);

         AantalFiles = this.AantalFiles;

         //----------------------------------------------------------------------------
         //Geef een handvat van het resultaat terug:
         //Zorg ervoor dat ZoekFilesResultaat een nieuw object krijgt zodat de
         //resultaten die net opgeteld zijn niet overschreven worden met nieuwe resulaten.
         //----------------------------------------------------------------------------
         List<AldeRenSubDir> Result = ZoekFilesResultaat;
         // The field is cleared so that a later call starts a fresh list rather than adding to the
         // one already returned.
         ZoekFilesResultaat = null;
         return Result;
      }

      //----------------------------------------------------------------------------
      /// <summary>
      /// Zoek de files in deze directory en doorzoek daarna recursief de subdirs.
      /// </summary>
      void ZoekFilesSub(DirectoryInfo DirInf)
      {
         AldeRenSubDir SubDirFile = null;

         // In this mode every visited dir gets an entry, even with no matches. Otherwise the entry
         // is created only once a GetFiles call returns files.
         if (mGeefOokLegeDirsTerug) {
            //Voeg een lege SubDirFile toe aan ZoekFilesResultaat.
            SubDirFile = new AldeRenSubDir(DirInf.FullName.Substring(TopDirLen));
            ZoekFilesResultaat.Add(SubDirFile);
         }

         //----------------------------------------------------------------------------
         // Doorloop alle templates.
         //----------------------------------------------------------------------------
         int TemplateIndex;
         for (TemplateIndex = 0; TemplateIndex < FileTemplates.Length; TemplateIndex++) {
            string FileTemplate = FileTemplates[TemplateIndex];

            //----------------------------------------------------------------------------
            // Bepaal de lengte van de extensie van het template:
            //----------------------------------------------------------------------------
            bool CheckExtensie = mCheckExtensieLengte;
            int TemplateExtensieLengte = 0;
            if (CheckExtensie) {
               // The check applies only to templates with a literal extension, such as "*.doc".
               // Templates without a dot, or with a '*' after the last dot, are not checked.
               int Punt = FileTemplate.LastIndexOf('.');
               if (Punt < 0 || FileTemplate.IndexOf('*', Punt) >= 0) {
                  CheckExtensie = false;
               } else {
                  // Includes the dot: "*.doc" gives 7 - 3 = 4.
                  TemplateExtensieLengte = FileTemplate.Length - Punt;
               }
            }

            FileInfo[] FileSet = null;

            //----------------------------------------------------------------------------
            //Krijg een deel van de fileset:
            //----------------------------------------------------------------------------
            try {
               // Each template searches this dir separately, so a file matching two templates is
               // added twice.
               FileSet = DirInf.GetFiles(FileTemplate);
            }
            catch (Exception E) {
               // When errors are ignored, this template contributes nothing, and the remaining
               // templates and subdirs are still searched.
               if (!mNegeerFoutenMbtGetFileEnGetDir) {
                  throw new DhDbException("COM_FLZK_FLZK_ZKFILSS_GETFILS",
                                          DhDbLogSeverity.Fatal,
                                          "GetFiles faalt op dir [" + DirInf.FullName + "] en template [" + FileTemplate + "]", E);
               }
               // Anders: silent failure.
            }

            //----------------------------------------------------------------------------
            //Onderzoek of het files opleveren:
            //----------------------------------------------------------------------------
            if (FileSet != null && FileSet.Length != 0) {
               if (SubDirFile == null) {
                  //Maak de SubDirFile alsnog aan.
                  SubDirFile = new AldeRenSubDir(DirInf.FullName.Substring(TopDirLen));
                  ZoekFilesResultaat.Add(SubDirFile);
               }

               //----------------------------------------------------------------------------
               //Zet de files in de huidige subdir:
               //----------------------------------------------------------------------------
               for (int i = 0; i < FileSet.Length; i++) {

                  //----------------------------------------------------------------------------
                  //Verzamel de attributen van het file:
                  //----------------------------------------------------------------------------
                  string FileName = FileSet[i].Name;
                  bool ZetIn = true;   // Normaal wordt het bestand toegevoegd.
                  // Drops files whose extension length differs from the template's, because
                  // GetFiles can also return longer extensions. "a.docx" with length 4: last dot
                  // at 1, but 6 - 4 = 2, so it is skipped.
                  if (CheckExtensie && FileName.LastIndexOf('.') != FileName.Length - TemplateExtensieLengte) {
                     ZetIn = false;
                  }

                  if (ZetIn) {
                     AldeRenFile Fil = new AldeRenFile(FileName, TemplateIndex);
                     SubDirFile.FileList.Add(Fil);
                     // This counts only files actually added, so skipped extensions are not
                     // included.
                     AantalFiles++;
                  }
               }
            }
         }
         // Sorting happens after all templates are processed, because each template appends its
         // files separately.
         if (SubDirFile != null && SubDirFile.FileList.Count > 1) {
            if (mSorteerFilesInDirPerTemplate) {
               SubDirFile.FileList.Sort(AldeRenFile.CompareOpTemplateEnNaam);
            } else {
               SubDirFile.FileList.Sort(AldeRenFile.CompareOpNaamEnTemplate);
            }
         }

         //----------------------------------------------------------------------------
         //Zoek recursief naar SubDirs:
         //----------------------------------------------------------------------------
         DirectoryInfo[] SubDirSet = null;
         try {
            // Subdirs are searched after this dir's files. On an ignored error, recursion simply
            // stops here.
            SubDirSet = DirInf.GetDirectories();
         }
         catch (Exception E) {
            if (!mNegeerFoutenMbtGetFileEnGetDir) {
               throw new DhDbException("COM_FLZK_FLZK_ZKFILSS_GETDIRS",
                                       DhDbLogSeverity.Fatal,
                                       "GetDirectories faalt op dir [" + DirInf.FullName + "]", E);
            }
            // Anders: silent failure.
         }

         //----------------------------------------------------------------------------
         //Onderzoek of het subdirs opleveren:
         //----------------------------------------------------------------------------
         if (SubDirSet != null && SubDirSet.Length != 0) {
            
            //----------------------------------------------------------------------------
            //Doe van iedere subdir de lookup. Skip de resultaten waarvan het laatste deel
            //voorkomt in SkipDirs:
            //----------------------------------------------------------------------------
            for (int i = 0; i < SubDirSet.Length; i++) {
               DirectoryInfo DVn = SubDirSet[i];
               // True means the subdir is searched. A match in SkipDirs sets it to false.
               bool Wegsmijten = true;

               if (SkipDirs != null) {
                  //Als het laatste deel overeenkomt:
                  string SubStr = DVn.FullName.Substring(TopDirLen - 1).ToLower();

                  for (int j = 0; j < SkipDirs.Length; j++) {
                     string SkipDir = SkipDirs[j];
                     // This is a suffix match on the whole path, so the skip rule applies at any
                     // depth.
                     if (SubStr.EndsWith(SkipDir)) {
                        Wegsmijten = false;
                        break;
                     }
                  }
               }

               if (Wegsmijten) {
                  // Depth-first recursion. ZoekFilesResultaat is filled in visit order and sorted
                  // only at the end.
                  ZoekFilesSub(DVn);
               }
            }
         }
      }

      // ============================================================================
      // Data:
      // ============================================================================
      int TopDirLen;                   // bevat de lengte van het TopDir-pad

      // ----------------------------------------------------------------------------
      // Mbt het zoekproces:
      // ----------------------------------------------------------------------------
      string[] SkipDirs;               // Bevat eindigen van Paden in kleine letters
      string[] FileTemplates;          // Bevat wildcards voor het zoeken naar de files

      // ----------------------------------------------------------------------------
      // Het resultaat van ZoekFiles:
      // ----------------------------------------------------------------------------
      List<AldeRenSubDir> ZoekFilesResultaat;

      // ----------------------------------------------------------------------------
      // Opties voor het zoekproces:
      // ----------------------------------------------------------------------------
      bool mNegeerFoutenMbtGetFileEnGetDir;
      bool mGeefOokLegeDirsTerug;
      bool mSorteerFilesInDirPerTemplate;
      /// <summary>
      /// The extension check is on by default, and the other options are off.
      /// </summary>
      bool mCheckExtensieLengte = true;

      int AantalFiles;
   }
}
