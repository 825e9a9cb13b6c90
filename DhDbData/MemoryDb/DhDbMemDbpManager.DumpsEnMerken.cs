/*
 * Collects diagnostics about the in-memory partition and works out merk values for its
 * bouwobjects. Each dump method appends text to a UTF-8 file. One writes per-item counts of the
 * objects an Eigenschap or Eis item covers, one writes the Bereik fragments found in eigenschap
 * FlexData, and one writes method eigenschappen with their item mappings. DumpXml formats the XML
 * parts of these dumps by indenting the markup and labelling Guid attributes.
 * BepaalMerkItemsEnMerkBots sets the MerkEigItem of bouwobject classes, and InventariseerBoMerken
 * asserts that this field is set for every class it is given, so the first must run before the
 * second. InventariseerBoMerken then spreads each merk item's values over per-object dictionaries,
 * and SlaMerkBijBoOp merges repeated values into a pipe-delimited multi-merk string.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using System.Xml;
using System.Data.SqlServerCe;
using System.Web;
using System.Linq;

using DhDbData;
using DhDbData.Kluis2;

using LorsaLin;
using DorviNo;
using ValleZa;

namespace DhDbData.MemoryDb
{
  public partial class DhDbMemDbpManager : IDhDbMemDbpManager
  {
    //H Private methods --------------------------------------------------------
    private void DumpInfoOverEigenschapItemsIntern_Temp(string FilePad)
    {
      // Opens FilePad in append mode, so repeated dumps pile up in one file. Under the header,
      // each Eigenschap or Eis item gets one tab-separated row.
      StreamWriter TestFile;

      TestFile = null;
      TestFile = new StreamWriter(FilePad, true, Encoding.UTF8);
      TestFile.WriteLine("ItemId\tItemNaam\tKlasse\tItemType\t#BO\t#KDO\t#GDO\t#NODO\tTekst\tZoekbaar\tWZoekbaar\tSZoekbaar\tTZoekbaar");
      long AantEigsZoek = 0;
      long AantEigsNiet = 0;
      long AantTekstZoek = 0;
      long AantTekstNiet = 0;

      // Only Eigenschap and Eis items produce a row; items of every other type are skipped without
      // output.
      foreach (KeyValuePair<Guid,DhDbItemRec> Kvp in ItemSet.DHash)
      {
        DhDbItemRec CurItem = Kvp.Value;
        if (CurItem.ItemType == DhDbItemType.Eigenschap || CurItem.ItemType == DhDbItemType.Eis)
        {
          bool WaardeTypeIsZoekbaarFlag = CurItem.WaardeTypeIsZoekbaar();
          // True when the SpecItemEnum byte is nonzero and lies outside 10 to 15. For example, 0
          // and 12 give false, while 9 and 16 give true.
          bool SpecItemIsZoekbaarFlag = (byte)CurItem.SpecItemEnum != 0 && ((byte)CurItem.SpecItemEnum < 10 || (byte)CurItem.SpecItemEnum > 15);
          string CurData = CurItem.Id.ToString() + "\t" + CurItem.Naam + "\t";
          DhDbEigenschapRec CurContEigRec = CurItem.ItemContainerEigenschap;
          // An item without a container eigenschap gets a row with only its id, its name and this
          // note, and it adds nothing to the totals.
          if (CurContEigRec == null)
          {
            TestFile.WriteLine(CurData + "Geen ItemContainerEigenschap");
          }
          else
          {
            byte CurSrt;
            DhDbKlasseRec CurItemContKlasseRec;
            DhDbKlasseRec CurItemContDnoKlasseRec = null;
            DhDbKlasseRec CurItemContKdoKlasseRec = null;
            DhDbKlasseRec CurItemContGdoKlasseRec = null;
            // The container's algemeen object is the data at the head of QHoortBijAlgObject, and
            // its class abbreviation fills the Klasse column.
            DhDbAlgObjectRec CurItemContAoRec = (DhDbAlgObjectRec)CurContEigRec.QHoortBijAlgObject.QHead.Data;
            DhDbKlasseRec CurItemContainerKlasseRec = CurItemContAoRec.GeefKlasseRec();
            CurData = CurData + CurItemContainerKlasseRec.KlasseBasisRec.NaamAfkorting + "\t";
            // CurSrt classifies the container and picks the row layout below: 1 is a bouwobject
            // container, 2 a Kenmerk deelobject, 3 a GroepsKenmerk deelobject, 4 any other
            // deelobject, and 255 an unexpected type after a failed assertion.
            if (CurItemContAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject)
            {
              CurSrt = 1;
              CurItemContKlasseRec = CurItemContainerKlasseRec;
            }
            else if (CurItemContAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
            {
              // For a deelobject container, the class used is its bouwobject class. That class's
              // deelobject classes are scanned for the one Kenmerk class and the one GroepsKenmerk
              // class, and the assertions report a second class of either kind.
              DhDbKlasseRec CurItemContDoKlasseRec = CurItemContainerKlasseRec;
              CurItemContKlasseRec = CurItemContDoKlasseRec.BouwobjectKlasse;
              for (int ListIndex = 0; ListIndex < CurItemContKlasseRec.OmvatDeelobjectKlassen.Length; ListIndex++)
              {
                DhDbKlasseRec CurCheckDoKlasseRec = CurItemContKlasseRec.OmvatDeelobjectKlassen[ListIndex];
                if (CurCheckDoKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kenmerk)
                {
                  DhDbLog.LogAssert(CurItemContKdoKlasseRec == null, "MDBPMAN_DMPEIGITS_XXX1a");
                  CurItemContKdoKlasseRec = CurCheckDoKlasseRec;
                }
                else if (CurCheckDoKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerk)
                {
                  DhDbLog.LogAssert(CurItemContGdoKlasseRec == null, "MDBPMAN_DMPEIGITS_XXX1b");
                  CurItemContGdoKlasseRec = CurCheckDoKlasseRec;
                }
              }
              // The container's own deelobject class must be the class the scan found for its
              // kind.
              if (CurItemContDoKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kenmerk)
              {
                CurSrt = 2;
                DhDbLog.LogAssert(CurItemContKdoKlasseRec == CurItemContDoKlasseRec, "MDBPMAN_DMPEIGITS_XXX1c");
              }
              else if (CurItemContDoKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerk)
              {
                CurSrt = 3;
                DhDbLog.LogAssert(CurItemContGdoKlasseRec == CurItemContDoKlasseRec, "MDBPMAN_DMPEIGITS_XXX1d");
              }
              else
              {
                // Only in the other-deelobject case does the container class itself become the
                // expected class for NODO counts; otherwise that expected class stays null.
                CurSrt = 4;
                CurItemContDnoKlasseRec = CurItemContDoKlasseRec;
              }
            }
            else
            {
              DhDbLog.LogAssert(false, "MDBPMAN_DMPEIGITS_XXX2");
              CurSrt = 255;
              CurItemContKlasseRec = null;
            }
            int CurAantBo = 0;
            int CurAantKdo = 0;
            int CurAantGdo = 0;
            int CurAantNodo = 0;
            long CurTextLenth = 0;
            bool FoundItemContOmvatObjheid = false;
            // QOmvatObjecten is a ring. The walk starts at the element after the head and stops
            // when it comes back to QHead, so an empty ring skips the loop.
            for (DhDbQueueItem CurQueueItem = CurItem.QOmvatObjecten.Next; CurQueueItem != CurQueueItem.QHead; CurQueueItem = CurQueueItem.Next)
            {
              DhDbEigenschapRec CurOmvatObjEigRec = (DhDbEigenschapRec)CurQueueItem.Data;
              DhDbAlgObjectRec CurOomvatObjAoRec = (DhDbAlgObjectRec)CurOmvatObjEigRec.QHoortBijAlgObject.QHead.Data;
              // An eigenschap held by an item container can only be the container's own. It is
              // asserted to occur once and to belong to CurItemContAoRec, and it is left out of
              // the counts and the text length.
              if (CurOomvatObjAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject ||
              CurOomvatObjAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
              {
                DhDbLog.LogAssert(!FoundItemContOmvatObjheid, "MDBPMAN_DMPEIGITS_XXX2a");
                DhDbLog.LogAssert(CurOomvatObjAoRec == CurItemContAoRec, "MDBPMAN_DMPEIGITS_XXX2b");
                FoundItemContOmvatObjheid = true;
              }
              else
              {
                // Text length counts two per character of FlexData, plus two per character of
                // Waarde when Waarde is present. For example, 40 characters of FlexData and 5 of
                // Waarde add 90.
                CurTextLenth = CurTextLenth + 2 * CurOmvatObjEigRec.FlexData.Length;
                if (CurOmvatObjEigRec.Waarde != null)
                {
                  CurTextLenth = CurTextLenth + 2 * CurOmvatObjEigRec.Waarde.Length;
                }
                DhDbKlasseRec CurOomvatObjKlasseRec = CurOomvatObjAoRec.GeefKlasseRec();
                // Every other object is counted under the type of its class. That class must equal
                // the class derived from the container for that kind, which is checked by
                // assertion.
                if (CurOomvatObjKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject)
                {
                  DhDbLog.LogAssert(CurOomvatObjKlasseRec == CurItemContKlasseRec, "MDBPMAN_DMPEIGITS_XXX3");
                  CurAantBo++;
                }
                else if (CurOomvatObjKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
                {
                  if (CurOomvatObjKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kenmerk)
                  {
                    DhDbLog.LogAssert(CurOomvatObjKlasseRec == CurItemContKdoKlasseRec, "MDBPMAN_DMPEIGITS_XXX4a");
                    CurAantKdo++;
                  }
                  else if (CurOomvatObjKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerk)
                  {
                    DhDbLog.LogAssert(CurOomvatObjKlasseRec == CurItemContGdoKlasseRec, "MDBPMAN_DMPEIGITS_XXX4b");
                    CurAantGdo++;
                  }
                  else
                  {
                    DhDbLog.LogAssert(CurOomvatObjKlasseRec == CurItemContDnoKlasseRec, "MDBPMAN_DMPEIGITS_XXX5");
                    CurAantNodo++;
                  }
                }
                else
                {
                  DhDbLog.LogAssert(false, "MDBPMAN_DMPEIGITS_XXX6");
                }
              }
            }
            // Every item with a container must meet its container's eigenschap somewhere in the
            // ring.
            DhDbLog.LogAssert(FoundItemContOmvatObjheid, "MDBPMAN_DMPEIGITS_XXX6a");

            // The last column marks the item zoekbaar when either flag holds.
            bool FinalZoekbaarFlag = SpecItemIsZoekbaarFlag || WaardeTypeIsZoekbaarFlag;
            // The zoekbaar totals add the BO, KDO and NODO counts and the text length of every row
            // that has a container; GDO counts are not added.
            AantEigsZoek += (CurAantBo + CurAantKdo + CurAantNodo);
            AantTekstZoek += CurTextLenth;
            // Each row fills the columns its CurSrt can have and writes '-' for the rest. A
            // bouwobject container also asserts that no deelobject of any kind was counted.
            if (CurSrt == 1)
            {
              DhDbLog.LogAssert(CurAantKdo == 0, "MDBPMAN_DMPEIGITS_XXX7a");
              DhDbLog.LogAssert(CurAantGdo == 0, "MDBPMAN_DMPEIGITS_XXX7b");
              DhDbLog.LogAssert(CurAantNodo == 0, "MDBPMAN_DMPEIGITS_XXX8");
              TestFile.WriteLine(CurData + "BO\t" + CurAantBo.ToString() + "\t-\t-\t-\t" + CurTextLenth.ToString() + "\t" + WaardeTypeIsZoekbaarFlag.ToString() + "\t" + SpecItemIsZoekbaarFlag.ToString() + "\t" + FinalZoekbaarFlag.ToString());
            }
            else if (CurSrt == 2)
            {
              DhDbLog.LogAssert(CurAantGdo == 0, "MDBPMAN_DMPEIGITS_XXX9a");
              DhDbLog.LogAssert(CurAantNodo == 0, "MDBPMAN_DMPEIGITS_XXX9b");
              TestFile.WriteLine(CurData + "KDO\t" + CurAantBo.ToString() + "\t" + CurAantKdo.ToString() + "\t-\t-\t" + CurTextLenth.ToString() + "\t" + WaardeTypeIsZoekbaarFlag.ToString() + "\t" + SpecItemIsZoekbaarFlag.ToString() + "\t" + FinalZoekbaarFlag.ToString());
              // Every row for a Kenmerk container is also reported through a failed assertion once
              // it has been written.
              DhDbLog.LogAssert(false, "MDBPMAN_DMPEIGITS_ICTPKDO");
            }
            else if (CurSrt == 3)
            {
              DhDbLog.LogAssert(CurAantNodo == 0, "MDBPMAN_DMPEIGITS_XXX9c");
              TestFile.WriteLine(CurData + "GDO\t" + CurAantBo.ToString() + "\t" + CurAantKdo.ToString() + "\t" + CurAantGdo.ToString() + "\t-\t" + CurTextLenth.ToString() + "\t" + WaardeTypeIsZoekbaarFlag.ToString() + "\t" + SpecItemIsZoekbaarFlag.ToString() + "\t" + FinalZoekbaarFlag.ToString());
            }
            else
            {
              TestFile.WriteLine(CurData + "NODO\t" + CurAantBo.ToString() + "\t" + CurAantKdo.ToString() + "\t" + CurAantGdo.ToString() + "\t" + CurAantNodo.ToString() + "\t" + CurTextLenth.ToString() + "\t" + WaardeTypeIsZoekbaarFlag.ToString() + "\t" + SpecItemIsZoekbaarFlag.ToString() + "\t" + FinalZoekbaarFlag.ToString());
            }
          }
        }
      }
      TestFile.WriteLine();
      long TotAantEigs = AantEigsZoek + AantEigsNiet;
      long TotAantTekst = AantTekstZoek + AantTekstNiet;
      // Percentages are rounded with Math.Round's default to-even rounding on a double. For
      // example, 2 of 3 gives 66.67, which rounds to 67.
      int CurEigZoekPerc = (int)Math.Round(100d * AantEigsZoek / TotAantEigs);
      int CurEigNietPerc = (int)Math.Round(100d * AantEigsNiet / TotAantEigs);
      int CurTekstZoekPerc = (int)Math.Round(100d * AantTekstZoek / TotAantTekst);
      int CurTekstNietPerc = (int)Math.Round(100d * AantTekstNiet / TotAantTekst);
      TestFile.WriteLine("\tZoekbaar\tperc\tNotZoekbaar\tperc\tTotal");
      TestFile.WriteLine("Eigs\t" + AantEigsZoek.ToString() + "\t" + CurEigZoekPerc.ToString() + "\t" + AantEigsNiet.ToString() + "\t" + CurEigNietPerc.ToString() + "\t" + TotAantEigs.ToString());
      TestFile.WriteLine("Tekst\t" + AantTekstZoek.ToString() + "\t" + CurTekstZoekPerc.ToString() + "\t" + AantTekstNiet.ToString() + "\t" + CurTekstNietPerc.ToString() + "\t" + TotAantTekst.ToString());
      TestFile.Close();
    }

    /// <summary>
    /// Writes every segment, with no filter and no Guid labels.
    /// </summary>
    private static void DumpXml(string Xml, StreamWriter LogWriter)
    {
      DumpXml(Xml, LogWriter, null, null);
    }

    /// <summary>
    /// Pretty-prints an XML string without parsing it. The text is split at every '&gt;&lt;', and
    /// each piece becomes one output line with its brackets restored. A piece starting with '/' is
    /// a closing tag and lowers the depth before it is written; a piece not ending in '/' is an
    /// opening tag and raises the depth after it. For '&lt;a&gt;&lt;b/&gt;&lt;/a&gt;', the pieces
    /// '&lt;a', 'b/' and '/a&gt;' print as '&lt;a&gt;', then '   &lt;b/&gt;', then '&lt;/a&gt;'.
    /// </summary>
    private static void DumpXml(string Xml, StreamWriter LogWriter, List<string> FitStrings, Dictionary<Guid,string> GuidDHash)
    {
      DhDbLog.LogAssert(Xml != null, "MDBPMAN_DMPXML_XMLNULL");

      // Splitting relies only on '><', so an element with text between its tags, such as
      // '<a>x</a>', stays in one piece.
      string[] Segmenten = Xml.Split(new string[] { "><" }, StringSplitOptions.None);
      // The indent for the current depth is cut from this constant and written three times, so
      // each level indents by three spaces. A depth above the constant's length, or below zero,
      // makes Substring throw.
      const string IndentSpaces = "                                                              ";
      int CurIndentCount = 0;
      for (int CurSegmentIndex = 0; CurSegmentIndex < Segmenten.Length; CurSegmentIndex++)
      {
        int UpNextDeltaCount = 0;
        string CurSegment = Segmenten[CurSegmentIndex];
        if (CurSegment.Substring(0, 1) == "/")
        {
          CurIndentCount--;
        }
        else
        {
          int Len = CurSegment.Length;
          string LastChar = CurSegment.Substring(Len - 1, 1);
          if (LastChar != "/")
          {
            UpNextDeltaCount = 1;
          }
        }

        bool DoWrite;
        // When FitStrings is given, only pieces starting with one of its strings are written. The
        // depth is still tracked for skipped pieces, so the lines that are written keep their true
        // indentation.
        if (FitStrings == null)
        {
          DoWrite = true;
        }
        else
        {
          DoWrite = false;
          for (int CurIndex = 0; CurIndex < FitStrings.Count; CurIndex++)
          {
            if (CurSegment.StartsWith(FitStrings[CurIndex]))
            {
              DoWrite = true;
              break;
            }
          }
        }

        if (DoWrite)
        {
          string CurIndentSpace = IndentSpaces.Substring(0, CurIndentCount);
          string CurStart;
          // Split removes only the inner brackets, so the first piece keeps its own '<' and the
          // last piece keeps its own '>'.
          if (CurSegmentIndex == 0)
          {
            CurStart = "";
          }
          else
          {
            CurStart = "<";
          }
          string CurEnd;
          if (CurSegmentIndex == Segmenten.Length - 1)
          {
            CurEnd = "";
          }
          else
          {
            CurEnd = ">";
          }
          string CurCom = string.Empty;
          if (GuidDHash != null)
          {
            // For a piece with a Guid attribute, the 36 characters that start one character past
            // 'Guid=' are parsed as a Guid. The line then shows that Guid's label in brackets, or
            // '[?]' when the dictionary lacks it; a value not in Guid form makes the Guid
            // constructor throw.
            int GuidPos = CurSegment.IndexOf("Guid=");
            if (GuidPos >= 0)
            {
              CurCom = CurSegment.Substring(GuidPos + 6, 36);
              Guid CurGuid = new Guid(CurCom);
              if (GuidDHash.ContainsKey(CurGuid))
              {
                CurCom = "[" + GuidDHash[CurGuid] + "]";
              }
              else
              {
                CurCom = "[?]";
              }
            }
          }
          LogWriter.WriteLine(CurIndentSpace + CurIndentSpace + CurIndentSpace + CurStart + CurSegment + CurEnd + CurCom);
        }
        CurIndentCount = CurIndentCount + UpNextDeltaCount;
      }
    }

    /// <summary>
    /// Resolves the partition from its spec id and Niveau while holding the global data lock, and
    /// runs the Bereik dump on that partition's memory manager before releasing the lock.
    /// </summary>
    public static void DumpInfoOverEigenschapBereiken_Temp(string FilePad, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbDBPartitie CurDbpParam;
        DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out CurDbpParam);
        CurDbpParam.MemDbpManager.DumpInfoOverEigenschapBereikenIntern_Temp(FilePad);
      }
    }

    /// <summary>
    /// Appends the Bereik parts of eigenschap FlexData to FilePad. For each FlexData containing
    /// 'Bereik', it finds the first '&lt;Bereik&gt;' and the first '&lt;/Bereik&gt;'. If both exist
    /// in that order, the fragment is counted and may be shown and parsed. If only one exists, or
    /// the closing tag comes first, the whole FlexData is dumped as an odd case. Both counts are
    /// written at the end.
    /// </summary>
    private void DumpInfoOverEigenschapBereikenIntern_Temp(string FilePad)
    {
      StreamWriter TestFile;

      TestFile = new StreamWriter(FilePad, true, Encoding.UTF8);
      int CurBrRegelCount = 0;
      int CurVreemdCount = 0;

      const string TagStart1 = "Bereik";
      const string TagDef = "<" + TagStart1 + ">";
      const string TagStart2 = "</" + TagStart1 + ">";

      List<string> FitStrings = new List<string>();
      FitStrings.Add("DhBasis.DhBereikRegel ");
      FitStrings.Add("DhBasis.DhBereikInterval ");
      FitStrings.Add("DhBasis.DhBereikLijst ");


      foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> Kvp in EigenschapSet.DHash)
      {
        DhDbEigenschapRec CurEig = Kvp.Value;
        string FlexStr = CurEig.FlexData;
        if (FlexStr.Contains(TagStart1))
        {
          int Pos1 = FlexStr.IndexOf(TagDef);
          int Pos2 = FlexStr.IndexOf(TagStart2);
          if (Pos1 >= 0 && Pos2 > Pos1)
          {
            DhDbAlgObjectRec CurAo = (DhDbAlgObjectRec)CurEig.QHoortBijAlgObject.QHead.Data;
            DhDbKlasseRec CurKlasse = CurAo.GeefKlasseRec();
            DhDbItemRec CurItem = (DhDbItemRec)CurEig.QHoortBijItem.QHead.Data;
            // Example: for 'x<Bereik>abc</Bereik>', Pos1 is 1 and Pos2 is 12. The shown fragment
            // is 12 + 9 - 1 = 20 characters long from position 1, tags included. The parsed
            // content starts at 1 + 8 = 9 and is 12 - 9 = 3 characters long, giving 'abc'.
            int TotaleTagLength = Pos2 + TagStart2.Length - Pos1;
            string CurTeTonenFlexStr = FlexStr.Substring(Pos1, TotaleTagLength);
            string CurFlexStr;

            int CurFlexStart = Pos1 + TagDef.Length;
            int CurFlexLen = Pos2 - CurFlexStart;
            CurFlexStr = FlexStr.Substring(CurFlexStart, CurFlexLen);
            // Only fragments that contain a DhKleurverwijzing and no DhExterneReferentie are
            // written and parsed, but every ordered tag pair still counts toward AantRegels.
            bool DoTonen = true;
            if (CurTeTonenFlexStr.Contains("DhObject.DhExterneReferentie"))
            {
              DoTonen = false;
            }
            if (!CurTeTonenFlexStr.Contains("DhKleuren.DhKleurverwijzing"))
            {
              DoTonen = false;
            }

            if (DoTonen)
            {
              DumpXml(CurTeTonenFlexStr, TestFile);
              TestFile.WriteLine("===================================");
              TestFile.Flush();

              // The inner content is loaded as an XML document and read into a DhBereik. Any
              // exception from XmlRead is rethrown as DhDbException MDBPMAN_DIOEBT_XMLREAD, which
              // ends the dump.
              XmlDocument CurDoc = new XmlDocument();
              CurDoc.InnerXml = CurFlexStr;
              DhBereik CurBereik = new DhBereik();
              try
              {
                CurBereik.XmlRead(CurDoc);
                CurBereik.Ouder = null;
              }
              catch (Exception Exc)
              {
                throw new DhDbException("MDBPMAN_DIOEBT_XMLREAD", DhDbLogSeverity.Error, "Kan bereik niet afleiden uit eigenschap-flexdata", Exc);
              }
            }
            CurBrRegelCount++;
          }
          else if (Pos1 >= 0 || Pos2 >= 0)
          {
            TestFile.WriteLine("Vreemd geval:");
            DumpXml(FlexStr, TestFile);
            TestFile.WriteLine("===================================");
            CurVreemdCount++;
          }
        }
      }
      TestFile.WriteLine("AantRegels=" + CurBrRegelCount.ToString());
      TestFile.WriteLine("AantVreemdGeval=" + CurVreemdCount.ToString());
      TestFile.Close();
    }

    /// <summary>
    /// Appends method eigenschappen to FilePad. Each eigenschap whose FlexData contains
    /// '&lt;Methode&gt;' is counted, with separate counts for those mentioning BestandsNaam= and
    /// DhMethodeEval. Only the DhMethodeEval ones are written: a header for the eigenschap's own
    /// object and item, one numbered pair of lines per item mapping, and then the whole FlexData
    /// with its Guid attributes labelled.
    /// </summary>
    private void DumpInfoOverItemMappingsIntern_Temp(string FilePad)
    {
      StreamWriter TestFile;

      TestFile = new StreamWriter(FilePad, true, Encoding.UTF8);
      int CurMethCount = 0;
      int CurBestandCount = 0;
      int CurMethEvalClassCount = 0;

      const string TagMeth1Start = "<Methode>";
      const string TagStrBestandsNaam = "BestandsNaam=";
      const string TagMeth2Start = "DhMethodeEval";

      List<string> FitStrings = null;

      
      foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> Kvp in EigenschapSet.DHash)
      {
        // A new label dictionary is made for each eigenschap, so the labels in its XML refer only
        // to that eigenschap and its mappings.
        Dictionary<Guid, string> GuidDHash = new Dictionary<Guid, string>();
        DhDbEigenschapRec CurEig = Kvp.Value;
        string FlexStr = CurEig.FlexData;
        if (FlexStr.Contains(TagMeth1Start))
        {
          CurMethCount++;
          bool MethodeIsEenBestandsMethode = FlexStr.Contains(TagStrBestandsNaam);
          bool MethodeHeeftEvalClass = FlexStr.Contains(TagMeth2Start);
          if (MethodeIsEenBestandsMethode)
          {
            CurBestandCount++;
          }
          if (MethodeHeeftEvalClass)
          {
            CurMethEvalClassCount++;
          }

          if (MethodeHeeftEvalClass)
          {
            DhDbAlgObjectRec CurAo = (DhDbAlgObjectRec)CurEig.QHoortBijAlgObject.QHead.Data;
            DhDbKlasseRec CurKlasse = CurAo.GeefKlasseRec();
            DhDbItemRec CurItem = (DhDbItemRec)CurEig.QHoortBijItem.QHead.Data;
            // The leading number is the running count of all methods, so methods without
            // DhMethodeEval leave gaps in the numbering.
            TestFile.WriteLine(CurMethCount.ToString() + " H|" + CurKlasse.KlasseBasisRec.NaamAfkorting + "|" + CurAo.Naam + "|" + CurAo.AlgObjectType.ToString() + "|" + CurItem.Naam + "|" + CurItem.ItemType.ToString());
            TestFile.WriteLine(" |" + CurAo.Id.ToString() + "|" + CurItem.Id.ToString());
            // Labels are HAO and HIT for the head object and item, and MAOn and MITn for mapping
            // n. A Guid met twice gets both labels joined, such as HITMIT1.
            AddToGuidHash(GuidDHash, CurAo.Id, "HAO");
            AddToGuidHash(GuidDHash, CurItem.Id, "HIT");
            int CurMapIndex = 0;
            DhDbQueueItem CurMapQueueItem = CurEig.QOmvatHoofdItemMappings.Next;
            while (CurMapQueueItem != CurMapQueueItem.QHead)
            {
              CurMapIndex++;
              // Each mapping record leads through QHoortBijMapEigenschap to the mapped eigenschap,
              // whose object and item are printed in the same layout as the header.
              DhDbEigenschapRec CurMapEigRec = (DhDbEigenschapRec)((DhDbItemMappingRec)CurMapQueueItem.Data).QHoortBijMapEigenschap.QHead.Data;
              CurMapQueueItem = CurMapQueueItem.Next;
              DhDbAlgObjectRec CurMapAo = (DhDbAlgObjectRec)CurMapEigRec.QHoortBijAlgObject.QHead.Data;
              DhDbKlasseRec CurMapKlasse = CurMapAo.GeefKlasseRec();
              DhDbItemRec CurMapItem = (DhDbItemRec)CurMapEigRec.QHoortBijItem.QHead.Data;
              TestFile.WriteLine("M" + CurMapIndex.ToString() + "|" + CurMapKlasse.KlasseBasisRec.NaamAfkorting + "|" + CurMapAo.Naam + "|" + CurMapAo.AlgObjectType.ToString() + "|" + CurMapItem.Naam + "|" + CurMapItem.ItemType.ToString());
              TestFile.WriteLine(" |" + CurMapAo.Id.ToString() + "|" + CurMapItem.Id.ToString());
              // The mapped object is labelled only when it differs from the head object, so a
              // mapping on the same object leaves that Guid labelled HAO alone.
              if (CurMapAo.Id != CurAo.Id)
              {
                AddToGuidHash(GuidDHash, CurMapAo.Id, "MAO" + CurMapIndex.ToString());
              }
              AddToGuidHash(GuidDHash, CurMapItem.Id, "MIT" + CurMapIndex.ToString());
            }

            // FitStrings is null here, so every XML piece is written.
            DumpXml(FlexStr, TestFile, FitStrings, GuidDHash);
            TestFile.WriteLine("===================================");
          }
        }
      }
      TestFile.WriteLine("AantRegels=" + CurMethCount.ToString());
      TestFile.WriteLine("AantRegelsMet [" + TagStrBestandsNaam + "]=" + CurBestandCount.ToString());
      TestFile.WriteLine("AantRegelsMet [" + TagMeth2Start + "]=" + CurMethEvalClassCount.ToString());
      TestFile.Close();
    }

    /// <summary>
    /// Appends CurString to the existing label for the Guid without a separator, or adds a new
    /// entry when the Guid is not yet present.
    /// </summary>
    private static void AddToGuidHash(Dictionary<Guid, string> GuidDHash, Guid CurGuid, string CurString)
    {
      if (GuidDHash.ContainsKey(CurGuid))
      {
        string CurHit = GuidDHash[CurGuid];
        CurHit = CurHit + CurString;
        GuidDHash[CurGuid] = CurHit;
      }
      else
      {
        GuidDHash.Add(CurGuid, CurString);
      }
    }

    /// <summary>
    /// Returns, in list order, the items whose bouwobject class is BotRec; an item on a deelobject
    /// class is judged by that class's bouwobject class. A null ItemList gives an empty list. A
    /// class that is still not a bouwobject fails an assertion and is compared anyway.
    /// </summary>
    private static List<DhDbItemRec> GeefItemsBijBot(DhDbKlasseRec BotRec, List<DhDbItemRec> ItemList)
    {
      List<DhDbItemRec> ResultList = new List<DhDbItemRec>();

      if (ItemList != null)
      {
        for (int CurListIndex = 0; CurListIndex < ItemList.Count; CurListIndex++)
        {
          DhDbItemRec CurItem = ItemList[CurListIndex];
          DhDbKlasseRec CurBoKlasseRec = CurItem.HoortBijKlasse;
          if (CurBoKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
          {
            CurBoKlasseRec = CurBoKlasseRec.BouwobjectKlasse;
          }
          DhDbLog.LogAssert(CurBoKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBPMAN_GITBBOT_NOTBOT");
          if (CurBoKlasseRec == BotRec)
          {
            ResultList.Add(CurItem);
          }
        }
      }
      return ResultList;
    }



    //H Internals voor andere klassen in het DhDbData-project speciaal t.b.v. de OrganiseerDbp.--------------------------------

    internal void BepaalMerkItemsEnMerkBots()
    {
      // The assertion requires the list to be unset, so it is built only once. Each bouwobject
      // class is looked up by its KlasseEnum name plus '|merk' in the static special-items
      // dictionary, and the enum found indexes this partition's SpecialeItemsArray. A class whose
      // key is missing, or whose array slot is null, keeps MerkEigItem null and adds nothing to
      // the list.
      DhDbLog.LogAssert(MemDbpGlobals.MerkEigItemIdList == null, "MDBPMAN_BMRKITBT_ITIDLST");
      MemDbpGlobals.MerkEigItemIdList = new List<Guid>(8);
      DhDbKlasseTypeRec CurKlasseTypeRecBouwobject = KlasseTypeSet.Verzameling[(int)DhDbKlasseType.Bouwobject];
      for (int CurBotIndex = 0; CurBotIndex < CurKlasseTypeRecBouwobject.RelatieKlasseType2KlasseRec.Length; CurBotIndex++)
      {
        DhDbKlasseRec CurBotKlasseRec = CurKlasseTypeRecBouwobject.RelatieKlasseType2KlasseRec[CurBotIndex];
        DhDbLog.LogAssert(CurBotKlasseRec.MerkEigItem == null, "MDBPMAN_BMRKITBT_BOTIT");
        DhDbItemRec CurMerkEigItem = null;

        string CurMerkItemKey = CurBotKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "|merk";
        DhDbSpecialeItemsEnum CurSpecEnum;
        bool Ok = DhDbItemSet.SpecialeItemsDHash.TryGetValue(CurMerkItemKey, out CurSpecEnum);
        if (Ok) {
          CurMerkEigItem = ItemSet.SpecialeItemsArray[(int)CurSpecEnum];
          Ok = CurMerkEigItem != null;
        }

        if (Ok)
        {
          MemDbpGlobals.MerkEigItemIdList.Add(CurMerkEigItem.Id);
          CurBotKlasseRec.MerkEigItem = CurMerkEigItem;
        }
      }
    }

    /// <summary>
    /// Records MerkStr for a bouwobject in Bo2MerkHash. A first value is stored as is. A different
    /// second value turns the entry into '|old|new|' in both dictionaries, and later values are
    /// appended with a trailing '|' unless already enclosed in pipes. Example: 'lg' then 'samsung'
    /// gives '|lg|samsung|'; another 'lg' is found as '|lg|' and ignored; 'sony' then gives
    /// '|lg|samsung|sony|'. Repeating the single stored value changes nothing.
    /// </summary>
    private static void SlaMerkBijBoOp(string MerkStr, DhDbAlgObjectRec BoRec, Dictionary<Guid, string> Bo2MerkHash, Dictionary<Guid, string> Bo2MultiMerkHash)
    {
      string CurOldMerkStr;
      if (Bo2MerkHash.TryGetValue(BoRec.Id, out CurOldMerkStr))
      {
        //Merk aangepast, extra prefix en suffix '|' toegevoegd
        //Technische reden: voorkomen dat bijv. LG gevonden wordt en LG UltraLight Plus. LG uit UltraLight Plus is niet een multi-match met LG.
        if (Bo2MultiMerkHash.ContainsKey(BoRec.Id))
        {
          if (!CurOldMerkStr.Contains("|" + MerkStr + "|"))
          {
            string CurNewMerkStr = CurOldMerkStr + MerkStr + "|";
            Bo2MerkHash[BoRec.Id] = CurNewMerkStr;
            Bo2MultiMerkHash[BoRec.Id] = CurNewMerkStr;
          }
        }
        else if (CurOldMerkStr != MerkStr)
        {
          string CurNewMerkStr = "|" + CurOldMerkStr + "|" + MerkStr + "|";
          Bo2MerkHash[BoRec.Id] = CurNewMerkStr;
          Bo2MultiMerkHash[BoRec.Id] = CurNewMerkStr;
        }
      }
      else
      {
        Bo2MerkHash.Add(BoRec.Id, MerkStr);
      }
    }

    /// <summary>
    /// Builds a merk per bouwobject for the given bouwobject classes, using the values of each
    /// class's MerkEigItem. It first asserts that each class is a bouwobject whose merk eigenschap
    /// item sits on a deelobject class of that same class. Values are then assigned to bouwobjects,
    /// optionally listing those with no merk. Bouwobjects with several merken are logged and
    /// removed from Bo2MerkHash, and with AbstractApart those whose merk is 'Abstract' are moved to
    /// BoAbstractHash. AantError grows by one for each logged warning.
    /// </summary>
    internal void InventariseerBoMerken(List<DhDbKlasseRec> BotList, bool OokBosZondermerk, bool OokNietBetalers, bool AbstractApart, bool Lowercase,
      out Dictionary<Guid, string> Bo2MerkHash, out Dictionary<Guid, string> Bo2MultiMerkHash, out Dictionary<Guid, object> BoZonderMerkHash, out Dictionary<Guid, object> BoAbstractHash, ref int AantError)
    {
      // Only plain bouwobjects are checked for a missing merk.
      DhDbAlgObjectType[] AoTypeList = new DhDbAlgObjectType[] { DhDbAlgObjectType.Bouwobject };
      DhDbLog.LogAssert(BotList != null, "MDBPMAN_INVBOMRK_NOBOTS1");
      DhDbLog.LogAssert(BotList.Count != 0, "MDBPMAN_INVBOMRK_NOBOTS2");
      Bo2MerkHash = new Dictionary<Guid, string>();
      Bo2MultiMerkHash = new Dictionary<Guid, string>();
      // Each optional output dictionary is null when its flag is false.
      if (OokBosZondermerk)
      {
        BoZonderMerkHash = new Dictionary<Guid, object>();
      }
      else
      {
        BoZonderMerkHash = null;
      }
      if (AbstractApart)
      {
        BoAbstractHash = new Dictionary<Guid, object>();
      }
      else
      {
        BoAbstractHash = null;
      }

      List<DhDbItemRec> MerkItemList = new List<DhDbItemRec>(BotList.Count);
      for (int CurBotIndex = 0; CurBotIndex < BotList.Count; CurBotIndex++)
      {
        DhDbKlasseRec CurBoKlasseRec = BotList[CurBotIndex];
        DhDbLog.LogAssert(CurBoKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBPMAN_INVBOMRK_NOTBOT");
        DhDbItemRec CurMerkEigItem = CurBoKlasseRec.MerkEigItem;
        DhDbLog.LogAssert(CurMerkEigItem != null, "MDBPMAN_INVBOMRK_NOMRKIT");
        DhDbLog.LogAssert(CurMerkEigItem.ItemType == DhDbItemType.Eigenschap, "MDBPMAN_INVBOMRK_MRKITEIG");
        DhDbKlasseRec CurItemContKlasseRec = CurMerkEigItem.HoortBijKlasse;
        DhDbLog.LogAssert(CurItemContKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "MDBPMAN_INVBOMRK_MRKITBBOT");
        DhDbLog.LogAssert(CurItemContKlasseRec.BouwobjectKlasse == CurBoKlasseRec, "MDBPMAN_INVBOMRK_BOTBOTERR");

        MerkItemList.Add(CurMerkEigItem);
      }
      
      for (int CurBotIndex = 0; CurBotIndex < BotList.Count; CurBotIndex++)
      {
        DhDbItemRec CurMerkEigItem = MerkItemList[CurBotIndex];
        DhDbEigenschapRec CurContEigRec = CurMerkEigItem.ItemContainerEigenschap;
        for (DhDbQueueItem CurQueueItem = CurMerkEigItem.QOmvatObjecten.Next; CurQueueItem != CurQueueItem.QHead; CurQueueItem = CurQueueItem.Next)
        {
          DhDbEigenschapRec CurOmvatObjEigRec = (DhDbEigenschapRec)CurQueueItem.Data;
          // Null values, and the value on the container's own eigenschap, are skipped.
          if (CurOmvatObjEigRec.Waarde != null && CurOmvatObjEigRec != CurContEigRec)
          {
            string CurMerkStr = CurOmvatObjEigRec.Waarde;
            // Lowering the value here also makes SlaMerkBijBoOp's duplicate check ignore case.
            if (Lowercase)
            {
              CurMerkStr = CurMerkStr.ToLower();
            }
            DhDbAlgObjectRec CurOomvatObjAoRec = (DhDbAlgObjectRec)CurOmvatObjEigRec.QHoortBijAlgObject.QHead.Data;
            if (CurOomvatObjAoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
            {
              bool MaakMerkAnyWay = false;
              // A bouwobject that holds a merk value itself is logged. It keeps the merk when its
              // Populariteit is 87 or less, or when it is exactly 94 and OokNietBetalers is set;
              // any other Populariteit is neither logged nor stored.
              if (CurOomvatObjAoRec.Populariteit <= 87)
              {
                string CurBoStr = CurOomvatObjAoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("MDBPMAN_INVBOMRK_BOMERKBT", DhDbLogSeverity.Warning, "Betaalde BO " + CurBoStr + " met pop=" + CurOomvatObjAoRec.Populariteit.ToString() + " heeft toch zelf Merk [" + CurMerkStr + "]");
                AantError++;
                MaakMerkAnyWay = true;
              }
              else if (CurOomvatObjAoRec.Populariteit >= 94 && CurOomvatObjAoRec.Populariteit <= 94)
              {
                string CurBoStr = CurOomvatObjAoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("MDBPMAN_INVBOMRK_BOMERKNB1", DhDbLogSeverity.Warning, "Niet-betaalde BO " + CurBoStr + " met pop=" + CurOomvatObjAoRec.Populariteit.ToString() + " heeft toch zelf Merk [" + CurMerkStr + "]");
                AantError++;
                MaakMerkAnyWay = OokNietBetalers;
              }
              if (MaakMerkAnyWay)
              {
                SlaMerkBijBoOp(CurMerkStr, CurOomvatObjAoRec, Bo2MerkHash, Bo2MultiMerkHash);
              }
            }
            else if (CurOomvatObjAoRec.AlgObjectType == DhDbAlgObjectType.Deelobject)
            {
              // For a deelobject, the merk goes to each bouwobject linked through its deelobject
              // relations, reached via the owner of each relation's item-relation reference. The
              // same Populariteit rule applies, but no warning is logged.
              for (DhDbQueueItem DoItem = CurOomvatObjAoRec.QOmvatDeelobjectRelaties.Next; DoItem != DoItem.QHead; DoItem = DoItem.Next)
              {
                DhDbDeelobjectRelatieRec CurDoRel = (DhDbDeelobjectRelatieRec)DoItem.Data;
                DhDbDeelobjectItemRelatieRec CurDiRel = (DhDbDeelobjectItemRelatieRec)CurDoRel.QDeelobjectItemRelatieOwnerRef.Owner;
                DhDbAlgObjectRec CurBoAonRec = CurDiRel.HoortBijBouwobject;
                if (CurBoAonRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
                {
                  bool MaakMerkAnyWay = false;
                  if (CurBoAonRec.Populariteit <= 87)
                  {
                    MaakMerkAnyWay = true;
                  }
                  else if (CurBoAonRec.Populariteit >= 94 && CurBoAonRec.Populariteit <= 94)
                  {
                    MaakMerkAnyWay = OokNietBetalers;
                  }
                  if (MaakMerkAnyWay)
                  {
                    SlaMerkBijBoOp(CurMerkStr, CurBoAonRec, Bo2MerkHash, Bo2MultiMerkHash);
                  }
                }
              }
            }
            else
            {
              // Any other object type that holds a merk value is only logged.
              string CurBoStr = CurOomvatObjAoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("MDBPMAN_INVBOMRK_AOMERK", DhDbLogSeverity.Warning, "AlgObject " + CurBoStr + " met type=" + CurOomvatObjAoRec.AlgObjectType.ToString() + " heeft toch zelf Merk [" + CurMerkStr + "]");
              AantError++;
            }
          }
        }
      }

      // This check runs after all values are stored and before multi-merk entries are removed, so
      // a bouwobject with several merken is never listed as lacking one. Only bouwobjects with
      // Populariteit 87 or less, or exactly 94, are checked, whatever OokNietBetalers is.
      if (OokBosZondermerk)
      {
        for (int CurBotIndex = 0; CurBotIndex < BotList.Count; CurBotIndex++)
        {
          DhDbKlasseRec CurBoKlasseRec = BotList[CurBotIndex];
          for (int CurAoTypeListIndex = 0; CurAoTypeListIndex < AoTypeList.Length; CurAoTypeListIndex++)
          {
            DhDbAlgObjectType CurAoType = AoTypeList[CurAoTypeListIndex];
            DhDbAlgObjectTypeRec CurAoTypeRec = AlgObjectTypeSet.Verzameling[(int)CurAoType];
            DhDbKlasseEnAoTypeRec CurBoTypeRec = CurBoKlasseRec.GeefKlasseEnAoTypeRec(CurAoTypeRec);
            // A class with no objects of this type has a null queue and is skipped.
            if (CurBoTypeRec.QOmvatAlgObjecten != null)
            {
              for (DhDbQueueItem CurQueueItem = CurBoTypeRec.QOmvatAlgObjecten.Next; CurQueueItem != CurQueueItem.QHead; CurQueueItem = CurQueueItem.Next)
              {
                DhDbAlgObjectRec CurBoRec = (DhDbAlgObjectRec)CurQueueItem.Data;
                if (CurBoRec.Populariteit <= 87 || (CurBoRec.Populariteit >= 94 && CurBoRec.Populariteit <= 94))
                {
                  if (!Bo2MerkHash.ContainsKey(CurBoRec.Id))
                  {
                    BoZonderMerkHash.Add(CurBoRec.Id, null);
                    string CurBoStr = CurBoRec.MaakAlgObjStrMetType();
                    DhDbLog.LogError("MDBPMAN_INVBOMRK_BONOMRK", DhDbLogSeverity.Warning, CurBoStr + " met pop=" + CurBoRec.Populariteit.ToString() + " heeft geen merk");
                    AantError++;
                  }
                }
              }
            }
          }
        }
      }

      // Each multi-merk bouwobject is logged with its pipe list and removed from Bo2MerkHash,
      // leaving only single merken there; Bo2MultiMerkHash still holds them.
      foreach (KeyValuePair<Guid, string> Kvp in Bo2MultiMerkHash)
      {
        DhDbAlgObjectRec CurBoRec;
        AlgObjectSet.DHash.TryGetValue(Kvp.Key, out CurBoRec);
        DhDbLog.LogAssert(CurBoRec != null, "MDBPMAN_INVBOMRK_BONOTFND");
        string CurBoStr = CurBoRec.MaakAlgObjStrMetType();
        DhDbLog.LogError("MDBPMAN_INVBOMRK_BOMLTMRK", DhDbLogSeverity.Warning, CurBoStr + " heeft multiple merk: " + Kvp.Value);
        AantError++;
        Bo2MerkHash.Remove(CurBoRec.Id);
      }
      if (AbstractApart)
      {
        // The key is lowered together with the values so that it still matches when Lowercase is
        // set; only an entry whose single merk equals it exactly is moved.
        string CheckKey = "Abstract";

        if (Lowercase)
        {
          CheckKey = CheckKey.ToLower();
        }

        foreach (KeyValuePair<Guid, string> Kvp in Bo2MerkHash)
        {
          if (Kvp.Value == CheckKey)
          {
            BoAbstractHash.Add(Kvp.Key, null);
          }
        }
        // Removal happens in a second loop because Bo2MerkHash cannot be changed while it is being
        // enumerated.
        foreach (KeyValuePair<Guid, object> Kvp in BoAbstractHash)
        {
          Bo2MerkHash.Remove(Kvp.Key);
        }
      }
    }

    /// <summary>
    /// Clears the object set first and then the item set, passing BewaarOudeTids to both; each call
    /// fills one of the out dictionaries.
    /// </summary>
    internal void WisTids(bool BewaarOudeTids, out Dictionary<Guid, DhDbAlgObjectRec> OudeAoTidDHash, out Dictionary<Guid, DhDbItemRec> OudeItemTidDHash)
    {
      AlgObjectSet.WisTids(BewaarOudeTids, out OudeAoTidDHash);
      ItemSet.WisTids(BewaarOudeTids, out OudeItemTidDHash);
    }


  }
}
