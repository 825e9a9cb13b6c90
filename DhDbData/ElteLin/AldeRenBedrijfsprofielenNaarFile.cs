/*
 * Exports the text value of every property attached to a fixed company-profile item as one HTML
 * file per owning object, and can also build a file-reference property that points at each file.
 * The public entry takes the global data-manager lock and runs the internal routine. That routine
 * checks the partition's mode and two fixed items, then walks the profile item's property queue.
 * For each property it extracts the value text from the flexdata with StripFlexdata and
 * FlexdataSubstring, writes the file, and hands the path to MaakFileRefEigenschapAan. Three
 * readonly flags decide whether files are written and whether the built properties are stored.
 */
using System;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Kluis2;
using System.Runtime.InteropServices;

namespace DhDbData
{
  public static class AldeRenBedrijfsprofielenNaarFile
    {
    /// <summary>
    /// The flags are fixed at type initialisation. With these values the assert at the start of the
    /// run gets false, HTML files are written, and file-reference properties are built but never
    /// added.
    /// </summary>
    private static readonly bool SLA_BEDRIJFSPROFIELEN_OP_IN_FILES = false;
    private static readonly bool GENEREER_HTML_FILES_LOCAAL        = true;
    private static readonly bool VOEG_FILEREF_EIGS_TOE             = false;

    /// <summary>
    /// Runs before any member of this class is first used, so the initialisation check always
    /// precedes an export.
    /// </summary>
    static AldeRenBedrijfsprofielenNaarFile()
      {
      DhDbDataManager.CheckInitialisatieIsGedaan();
      }

    /// <summary>
    /// Builds the flexdata XML for one file-reference property: an outer list identified by EigId
    /// holding a single reference element identified by RefId, whose document element carries DocId
    /// and the file name. Placeholders are filled with string.Replace. FileReferentie is inserted
    /// as is, so it must already be valid attribute text.
    /// </summary>
    private static void MaakFileRefEigenschapAan(DhDbAlgObjectRec AoRec,
                                                 DhDbItemRec      FileRefItemRec,
                                                 DhDbEigenschapRec    FileRefIcEigRec,
                                                 string           FileReferentie, 
                                                 Guid             ZPid)
      {
      // The three Guids are new on every call, so a second run produces different ids for the same
      // object.
      Guid EigId     = Guid.NewGuid();
      Guid RefId     = Guid.NewGuid();
      Guid DocId     = Guid.NewGuid();

      string Flexdata = 
        @"<DhObject.DhItemEigenschap Versie=""2""><Waarde><DhObject.DhExterneReferentieLijst Versie=""1""><DhBasis.DhBasisObjectenLijst Versie=""1""><DhBasis.DhBasisObject Versie=""1"" Guid=""@@@01"" /><ArrayElementen>".Replace("@@@01", EigId.ToString());

      string Flexdata2 =
      @"<DhObject.DhExterneReferentie Versie=""3""><DhDocument.DhBasisDocumentReferentie Versie=""3""><DhBasis.DhBasisObject Versie=""1"" Guid=""@@@02"" /><Document><DhDocument.DhBasisDocument Versie=""5"" BestandsNaam=""@@@03"" Omschrijving=""@@@04"" Opmerkingen=""""><DhBasis.DhBasisObject Versie=""1"" Guid=""@@@05"" /></DhDocument.DhBasisDocument></Document></DhDocument.DhBasisDocumentReferentie></DhObject.DhExterneReferentie>".Replace("@@@02", RefId.ToString());
      Flexdata2 = Flexdata2.Replace("@@@05", DocId.ToString());
      Flexdata2 = Flexdata2.Replace("@@@03", FileReferentie);
      // The description placeholder is replaced with an empty string, so Omschrijving ends up as
      // an empty attribute.
      Flexdata2 = Flexdata2.Replace("@@@04", string.Empty);

      Flexdata += Flexdata2;
      Flexdata += @"</ArrayElementen></DhBasis.DhBasisObjectenLijst></DhObject.DhExterneReferentieLijst></Waarde></DhObject.DhItemEigenschap>";

      // Classifications and flags are taken from the file-reference item's container property, so
      // the new property matches that item's settings.
      DhDbEigenschap EigenschapClass = new DhDbEigenschap(AoRec.Id, 
                                                          FileRefItemRec.Id,
                                                          "<speciale viewer nodig>", 
                                                          FileRefIcEigRec.Classificaties, 
                                                          FileRefIcEigRec.EigVlaggen,
                                                          null, 
                                                          null, 
                                                          Flexdata, 
                                                          null);
      // Only when this flag is set is the property added to partition ZPid; otherwise the built
      // object is discarded.
      if (VOEG_FILEREF_EIGS_TOE)
        {
        DhDbEigenschap.VoegToe(EigenschapClass, ZPid, 0);
        }
      }

    /// <summary>
    /// Removes the first &lt;Tag&gt;...&lt;/Tag&gt; block, both tags included. Example:
    /// "a&lt;Info&gt;x&lt;/Info&gt;b" with tag Info gives "ab". Only an exact opening tag without
    /// attributes matches, and a missing opening tag returns the input unchanged. The closing tag
    /// is searched only after the opening one; if it is missing, a DhDbException is thrown.
    /// </summary>
    private static string StripFlexdata(string Flexdata, string XmlTag)
      {
      string XmlStart = "<" + XmlTag + ">";
      int IndexStart = Flexdata.IndexOf(XmlStart);
      if (IndexStart < 0)
        {
        return Flexdata;
        }

      string XmlEind = "</" + XmlTag + ">";
      int IndexEind = Flexdata.IndexOf(XmlEind, IndexStart + XmlStart.Length);
      if (IndexEind < 0)
        {
        throw new DhDbException("BEDPRNRFL_STRFLXDT_ENDTAG", DhDbLogSeverity.Error, "Flexdata bevat niet [" + XmlEind + "]", null);
        }

      return Flexdata.Substring(0, IndexStart) + Flexdata.Substring(IndexEind + XmlEind.Length);
      }

    /// <summary>
    /// Returns the text between the first StartTag and the next EndTag after it. Example: `
    /// Waarde="abc" /&gt;` with the tags used below gives "abc". An absent StartTag gives an empty
    /// string, and a missing EndTag throws.
    /// </summary>
    private static string FlexdataSubstring(string Flexdata, string StartTag, string EndTag)
       {
       int IndexStart = Flexdata.IndexOf(StartTag);
       if (IndexStart < 0)
         {
         return string.Empty;
         }
         
       int StartPos = IndexStart + StartTag.Length;
       int IndexEind = Flexdata.IndexOf(EndTag, StartPos);
       if (IndexEind < 0)
         {
         throw new DhDbException("BEDPRNRFL_FLXDSUBS_ENDTAG", DhDbLogSeverity.Error, "Flexdata bevat niet [" + EndTag + "]", null);
         }

       return Flexdata.Substring(StartPos, IndexEind - StartPos);
       }

    public static void BedrijfsprofielenNaarFile(Guid ZPid)
      {
      // Holding DhDbDataManager.LOCK_OBJECT for the whole run serialises the export with any other
      // code that locks the same object.
      lock (DhDbDataManager.LOCK_OBJECT)
        {
        BedrijfsprofielenNaarFileIntern(ZPid);
        }
      }

    private static void BedrijfsprofielenNaarFileIntern(Guid ZPid)
      {
      string sp = "[bedrijfsprofielen naar file]";
      DhDbLog.LogTrace("BEDPRNRFL_BDPRNRFL_START", DhDbLogSeverity.Debug, "Start functie " + sp);

      // This assertion comes before any partition or item access.
      DhDbLog.LogAssert(SLA_BEDRIJFSPROFIELEN_OP_IN_FILES, "BEDPRNRFL_BDPRNRFL_NOTALLOWD");

      DhDbMemDbpManager MemDbpManager   = DhDbDBPartitieSet.GeefDatabasePartitie(ZPid, true).MemDbpManager;
      // The export is refused while the partition's search mode is active.
      if (MemDbpManager.ZOEKMODUS)
        {
        throw new DhDbException("BEDPRNRFL_BDPRNRFL_MEMDBZKMOD", DhDbLogSeverity.Error, "Functie mag niet als MemoryDatabasePartitie-zoekmodus actief is voor de DB", null);
        }

      // A BinFile database is refused only when properties would actually be added.
      if (MemDbpManager.DBPartitie.Database.IsBinFile && VOEG_FILEREF_EIGS_TOE)
        {
        throw new DhDbException("BEDPRNRFL_BDPRNRFL_FIXMAGBINFL", DhDbLogSeverity.Error, "Mag eigenschappen niet toevoegen als DB is een BinFile", null);
        }

      if (GENEREER_HTML_FILES_LOCAAL)
        {
        DhDbLog.LogTrace("BEDPRNRFL_BDPRNRFL_MKFILES", DhDbLogSeverity.Debug, "Zal bedrijfsprofielen-files aanmaken");
        }
      if (VOEG_FILEREF_EIGS_TOE)
        {
        DhDbLog.LogTrace("BEDPRNRFL_BDPRNRFL_MKEIGS", DhDbLogSeverity.Debug, "Zal filereferentie-eigenschappen toevoegen");
        }

      // Both fixed items are looked up in the partition's item hash and must exist with the
      // expected name before any file is written.
      Guid BedrijfsprofielenItem = new Guid("D86ACAB6-F3E2-40DA-9B01-73082634F672");
      Guid FileRefItem           = new Guid("783D0F70-57E7-4BEF-9560-A3576AEB37C0");

      // Files are written under a subdirectory of the log directory. FileRefDatMap is only the
      // relative path stored in the reference property, not a place this code writes to.
      string LogHtmlMap = DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), "bedrijfsprofielhtmlfiles\\");
      string FileRefDatMap = @"Data\Teksten\Bedrijven";
      int AantalFouten = 0;
      int AantalProfielen = 0;

      DhDbItemRec BpItemRec;
      // TryGetValue leaves BpItemRec null on a miss, which the next check turns into a fatal
      // exception.
      MemDbpManager.ItemSet.DHash.TryGetValue(BedrijfsprofielenItem, out BpItemRec);
      if (null == BpItemRec)
        {
        throw new DhDbException("BEDPRNRFL_BDPRNRFL_NOITEM1", DhDbLogSeverity.Fatal, "Bedrijfsprofiel-item met id " + BedrijfsprofielenItem.ToString() + " bestaat niet", null);
        }
      if (BpItemRec.Naam != "bedrijfsprofiel")
        {
        throw new DhDbException("BEDPRNRFL_BDPRNRFL_ITEMNAAM1", DhDbLogSeverity.Fatal, "Bedrijfsprofiel-item heeft naam [" + BpItemRec.Naam + "] ipv [bedrijfsprofiel]", null);
        }

      DhDbItemRec RefItemRec;
      MemDbpManager.ItemSet.DHash.TryGetValue(FileRefItem, out RefItemRec);
      if (null == RefItemRec)
        {
        throw new DhDbException("BEDPRNRFL_BDPRNRFL_NOITEM2", DhDbLogSeverity.Fatal, "Bedrijfsprofiel-fileref-item met id " + FileRefItem.ToString() + " bestaat niet", null);
        }
      // The file-reference item is checked against the same name as the profile item.
      if (RefItemRec.Naam != "bedrijfsprofiel")
        {
        throw new DhDbException("BEDPRNRFL_BDPRNRFL_ITEMNAAM2", DhDbLogSeverity.Fatal, "Bedrijfsprofiel-fileref-item heeft naam [" + RefItemRec.Naam + "] ipv [bedrijfsprofiel]", null);
        }
      // The container property supplies classifications and flags for every reference property
      // built in the loop.
      DhDbEigenschapRec ReficEigRec = RefItemRec.ItemContainerEigenschap;
      DhDbLog.LogAssert(ReficEigRec != null, "BEDPRNRFL_BDPRNRFL_NOICEIG");

      //Map met bedrijfsprofiel-HTML-files aanmaken (indien nog niet bestaat)
      if (GENEREER_HTML_FILES_LOCAAL)
        {
        DhDbFiler.MaakZonodigDir(LogHtmlMap);
        }

      //Alle bedrijfsprofiel-EIGS langslopen
      for (MemoryDb.DhDbQueueItem qitem = BpItemRec.QOmvatObjecten.Next; qitem != qitem.QHead; qitem = qitem.Next)
        {
        DhDbEigenschapRec Eigs              = (DhDbEigenschapRec)qitem.Data;
        // The owning object is the data at the head of the property's QHoortBijAlgObject queue.
        // Its Id names the output file.
        DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)Eigs.QHoortBijAlgObject.QHead.Data;
        string           AoStr              = AoRec.MaakAlgObjStrMetType();

        //Verzamel flexdata van eigenschap
        string Flexdata = Eigs.FlexData;
        DhDbLog.LogAssert(Flexdata != null, "BEDPRNRFL_BDPRNRFL_FLEXNULL");

        try
          {
          // The four blocks are removed first, so the Waarde search can only match an attribute
          // outside them.
          Flexdata = StripFlexdata(Flexdata, "Bereik");
          Flexdata = StripFlexdata(Flexdata, "Classificatie");
          Flexdata = StripFlexdata(Flexdata, "Info");
          Flexdata = StripFlexdata(Flexdata, "Methode");
          Flexdata = FlexdataSubstring(Flexdata, " Waarde=\"", "\" />");
          }
        catch (Exception ex)
          {
          // Any parse failure is rethrown as fatal with the object and item id, which ends the
          // whole export.
          throw new DhDbException("BEDPRNRFL_BDPRNRFL_FLEXDAT", DhDbLogSeverity.Fatal, "Fout in flexdata van bedrijfsprofiel-eigenschap " + AoStr + "|" + BedrijfsprofielenItem.ToString(), ex);
          }

        // No extracted text means the property is skipped and not counted. It is logged only when
        // it still has a Waarde.
        if (string.IsNullOrEmpty(Flexdata))
          {
          if (Eigs.Waarde != null)
            {
            DhDbLog.LogError("BEDPRNRFL_BDPRNRFL_WRDNOFLWRD", DhDbLogSeverity.Fatal, "Bedrijfsprofiel-eigenschap heeft waarde maar niet in flexdata: " + AoStr + "|" + BedrijfsprofielenItem.ToString());
            }
          continue;
          }

        // Every property with extracted text is counted, and a null Waarde also counts as an
        // error, but its file is still written.
        AantalProfielen++;
        if (Eigs.Waarde == null)
          {
          AantalFouten++;
          DhDbLog.LogError("BEDPRNRFL_BDPRNRFL_NOWRDFLWRD", DhDbLogSeverity.Fatal, "Bedrijfsprofiel-eigenschap heeft geen waarde maar wel in flexdata: " + AoStr + "|" + BedrijfsprofielenItem.ToString());
          }

        //Vervang &#xD;&#xA; door <br/>
        string HtmlFile = Flexdata.Replace("&#xD;&#xA;", "<br />\r\n");

        //HTML-file wegschrijven
        string HtmlFileNaam = @"Bedrijfsprofiel_" + AoRec.Id.ToString().ToLower() + ".html";
        string HtmlFilePad = DhDbFiler.PathCombine(LogHtmlMap, HtmlFileNaam);
        if (GENEREER_HTML_FILES_LOCAAL)
          {
          // Encoding.Default writes with the platform's default encoding, not a fixed one.
          var sw = new System.IO.StreamWriter(HtmlFilePad, false, System.Text.Encoding.Default);
          sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">\r\n" +
                       "<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n" +
                       "<head>\r\n" +
                       "<title>de Digitale Bouw Bibiliotheek</title>\r\n" +
                       "<link rel=\"stylesheet\" href=\"style.css\" type=\"text/css\" />\r\n" +
                       "</head>\r\n" +
                       "<body>\r\n" +
                       "<div id=\"content\">");
          sw.WriteLine(HtmlFile);
          sw.WriteLine("</div>\r\n</body>\r\n</html>");
          sw.Close();
          }

        // The reference path is built and passed on even when no HTML file was written locally.
        string DataFilePad = DhDbFiler.PathCombine(FileRefDatMap, HtmlFileNaam);
        MaakFileRefEigenschapAan(AoRec, RefItemRec, ReficEigRec, DataFilePad, ZPid);
        }

     // Errors only produce a summary log entry; the method still returns normally.
     if (AantalFouten > 0)
       {
       DhDbLog.LogError("BEDPRNRFL_BDPRNRFL_FAAL", DhDbLogSeverity.Fatal, "Healtcheck faalt: " + sp + ",#fouten=" + AantalFouten.ToString());
       }

      DhDbLog.LogTrace("BEDPRNRFL_BDPRNRFL_FINISH", DhDbLogSeverity.Debug, "Einde functie " + sp + " #eig=" + AantalProfielen.ToString());
      }
    }
}
