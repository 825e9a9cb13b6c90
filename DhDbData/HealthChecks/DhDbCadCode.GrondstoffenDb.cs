/*
 * Checks and exports raw-material data for the Dot and DotMat classes held in the in-memory
 * database. CheckEnExportGrondstoffenDb finds four property items by class and name, verifies
 * their value types, then runs CheckGrondstoffenDbMaterialen over both classes. Both runs share
 * one CadCode table, so duplicate codes are caught across the two classes. If the check found no
 * errors, ExportGrondstoffenDbMaterialen writes one tab-separated line per qualifying object,
 * using the same inclusion rules as the check. VerwerkNietUitTeDelenCodesInBezettingen separately
 * marks codes that may not be handed out as occupied in a CadCode specification and verifies the
 * occupied-word count.
 */
using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace DhDbData.HealthChecks
{
#pragma warning disable CA1063 // Implement IDisposable Correctly

	internal partial class DhDbCadCode
	{
		/// <summary>
		/// DoeCheck and DoeExport choose the phases. AantError counts the check's errors and stays
		/// 0 when only exporting, so an export-only call writes the file once setup succeeds.
		/// </summary>
		internal void CheckEnExportGrondstoffenDb(DhDbKluisDatabase DB, bool DoeCheck, bool GEEF_ERRORS_VOOR_CADCODE_GATEN, bool DoeExport, out int AantError)
		{
			// At least one phase must be requested. When both run, CadCode gaps must be reported
			// as errors, because the export below asserts that no gaps were only counted.
			DhDbLog.LogAssert(DoeCheck || DoeExport, "CADCODE_CHKXPGRDB_NOACTION");
			if (DoeCheck && DoeExport) DhDbLog.LogAssert(GEEF_ERRORS_VOOR_CADCODE_GATEN, "CADCODE_CHKXPGRDB_CCGATERR");

			AantError = 0;
			int AantGatenCadAfb = 0;
			bool STRIP_CADCODE_ESCAPE_STRS = true;

			// The old export file is deleted from the log directory before anything else, even
			// before the search-mode test that can throw. The new file is written to the
			// grondstoffen DB directory instead.
			DhDbFiler.DeleteFile(DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), "DhGrondstoffen_Materialen.txt"), "Grondstoffen-DB-file", "CADCODE_CHKXPGRDB_GRSDBFL");

            if (HC.MemDbpManager.ZOEKMODUS)
            { throw new DhDbException("CADCODE_CHKXPGRDB_MEMDBZKMOD", DhDbLogSeverity.Minor, "Test mag niet als MemoryDatabase-zoekmodus actief is voor DB",null); }

            // Dot and DotMat are checked and exported in that order, and both use the property
            // items found through DotRec below.
            DhDbKlasseRec DotRec = GetKlasseRec(DhDbKlasseEnum.Dot, DhDbKlasseType.Deelobject);
            DhDbKlasseRec DotMatRec = GetKlasseRec(DhDbKlasseEnum.DotMat, DhDbKlasseType.Deelobject);
            DhDbItemRec MatGrsSteenachtig = null;
			DhDbItemRec MatGrsCadCode = null;
			DhDbItemRec MatGrsAlfaCode = null;
			DhDbItemRec MatGrsAfbeeldstijl = null;
			string MatGrsSteenachtigStr = null;
			string MatGrsCadCodeStr = null;
			string MatGrsAlfaCodeStr = null;
			string MatGrsAfbeeldstijlStr = null;

			// The texture path is lowercased once here. The check compares it with the lowercased
			// prefix of each afbeeldstijl value, and both per-class methods cut this many
			// characters off that value.
			string AfbeeldstijlPad = DB.GeefSpecifiekPad(DhConfiguratie.PadType.Texturen, true, string.Empty);
			AfbeeldstijlPad = AfbeeldstijlPad.ToLower();		//by design
			int AfbeeldstijlPadLen = AfbeeldstijlPad.Length;

			// Each key is DotRec's base class enum text, a bar and an item name. A null value
			// marks an item not yet found, and AantGevondenItems counts the nulls left.
			System.Collections.Hashtable SearchHash = new System.Collections.Hashtable(4);
			SearchHash.Add(DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|steenachtig", null);
			SearchHash.Add(DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|CadCode_Grondstof", null);
			SearchHash.Add(DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|ALFA_Code", null);
			SearchHash.Add(DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|afbeeldstijl", null);
			// The item type at index 1 of the item-type collection supplies the queue of items
			// searched below.
			DhDbItemTypeRec eigitTp = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[1];
			DhDbLog.LogAssert(eigitTp != null, "CADCODE_CHKXPGRDB_NOEIGITTP");
			int AantGevondenItems = SearchHash.Count;

			// The item queue is circular: walking starts after the head and stops on returning to
			// it. The loop breaks once all four slots are filled, so a second item with the same
			// key is reported as a duplicate only if it comes before the fourth match.
			for (DhDbQueueItem klItCrt = eigitTp.QOmvatItems.Next; klItCrt != klItCrt.QHead; klItCrt = klItCrt.Next)
			{
				DhDbItemRec itemRec = (DhDbItemRec)klItCrt.Data;
				// An item matches only if its class's base enum text equals DotRec's and its name
				// is spelled exactly as in a key, since Hashtable string keys compare
				// case-sensitively.
				string itTpStrCrt = itemRec.HoortBijKlasse.KlasseBasisRec.KlasseEnum.ToString()+"|"+itemRec.Naam;
				if (SearchHash.ContainsKey(itTpStrCrt))
				{
					if (SearchHash[itTpStrCrt] == null)
					{
						SearchHash[itTpStrCrt] = itemRec;
						AantGevondenItems --;
						if (AantGevondenItems == 0) break;
					}
					else
					{
						throw new DhDbException("CADCODE_CHKXPGRDB_ITEMDUBL", DhDbLogSeverity.Fatal, "Item dubbel gevonden: "+itTpStrCrt,null);
					}
				}
			}

			// Every missing key is logged on its own before one exception reports how many are
			// missing. For example, two unfound items give "Items niet gevonden: #2".
			if (AantGevondenItems != 0)
			{
				foreach (System.Collections.DictionaryEntry ent in SearchHash) if (ent.Value == null) DhDbLog.LogError("CADCODE_CHKXPGRDB_NOITEM", DhDbLogSeverity.Fatal, "Item niet gevonden: " + (string)ent.Key);
				throw new DhDbException("CADCODE_CHKXPGRDB_MISITEMS1", DhDbLogSeverity.Fatal, "Items niet gevonden: #"+AantGevondenItems.ToString(),null);
			}
			MatGrsSteenachtig = (DhDbItemRec)SearchHash[DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|steenachtig"];
			MatGrsCadCode = (DhDbItemRec)SearchHash[DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|CadCode_Grondstof"];
			MatGrsAlfaCode = (DhDbItemRec)SearchHash[DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|ALFA_Code"];
			MatGrsAfbeeldstijl = (DhDbItemRec)SearchHash[DotRec.KlasseBasisRec.KlasseEnum.ToString()+"|afbeeldstijl"];
			DhDbLog.LogAssert(MatGrsSteenachtig != null && MatGrsCadCode != null && MatGrsAlfaCode != null && MatGrsAfbeeldstijl != null, "CADCODE_CHKXPGRDB_MISITEMS2");
			// The printable item strings are built once and reused in every error message of the
			// check.
			MatGrsSteenachtigStr = MatGrsSteenachtig.MaakItemStr();
			MatGrsCadCodeStr = MatGrsCadCode.MaakItemStr();
			MatGrsAlfaCodeStr = MatGrsAlfaCode.MaakItemStr();
			MatGrsAfbeeldstijlStr = MatGrsAfbeeldstijl.MaakItemStr();
			// Each property item must have the value type the checks rely on: steenachtig bool,
			// CadCode string, ALFA_Code int and afbeeldstijl a file value.
			if (MatGrsSteenachtig.WaardeType != eItemWaardeType.DhBool)
			{ throw new DhDbException("CADCODE_CHKXPGRDB_ITMMAT1WTP", DhDbLogSeverity.Fatal, "Item "+MatGrsSteenachtigStr+" heeft waardetype "+MatGrsSteenachtig.WaardeType.ToString()+" ipv "+eItemWaardeType.DhBool,null); }
			if (MatGrsCadCode.WaardeType != eItemWaardeType.DhString)
			{ throw new DhDbException("CADCODE_CHKXPGRDB_ITMMAT2WTP", DhDbLogSeverity.Fatal, "Item "+MatGrsCadCodeStr+" heeft waardetype "+MatGrsCadCode.WaardeType.ToString()+" ipv "+eItemWaardeType.DhString,null); }
			if (MatGrsAlfaCode.WaardeType != eItemWaardeType.DhInt)
			{ throw new DhDbException("CADCODE_CHKXPGRDB_ITMMAT3WTP", DhDbLogSeverity.Fatal, "Item "+MatGrsAlfaCodeStr+" heeft waardetype "+MatGrsAlfaCode.WaardeType.ToString()+" ipv "+eItemWaardeType.DhInt,null); }
			if (MatGrsAfbeeldstijl.WaardeType != eItemWaardeType.DhBestanden)
			{ throw new DhDbException("CADCODE_CHKXPGRDB_ITMMAT5WTP", DhDbLogSeverity.Fatal, "Item "+MatGrsAfbeeldstijlStr+" heeft waardetype "+MatGrsAfbeeldstijl.WaardeType.ToString()+" ipv "+eItemWaardeType.DhBestanden,null); }

			if (DoeCheck)
			{
				DhDbLog.LogTrace("CADCODE_CHKXPGRDB_STRTCHK", DhDbLogSeverity.Trace, "Start check voor GrondstoffenDb");

				// One CadCode table spans both classes, so a Dot and a DotMat with the same
				// unescaped CadCode are reported as duplicates. The table is dropped after both
				// calls.
				System.Collections.Hashtable CadCodeGebruikt = new System.Collections.Hashtable(500);
				CheckGrondstoffenDbMaterialen(DotRec, MatGrsSteenachtig, MatGrsCadCode, MatGrsAlfaCode, MatGrsAfbeeldstijl, MatGrsSteenachtigStr, MatGrsCadCodeStr, MatGrsAlfaCodeStr, MatGrsAfbeeldstijlStr, AfbeeldstijlPad, AfbeeldstijlPadLen, GEEF_ERRORS_VOOR_CADCODE_GATEN, STRIP_CADCODE_ESCAPE_STRS, CadCodeGebruikt, ref AantError, ref AantGatenCadAfb);
                CheckGrondstoffenDbMaterialen(DotMatRec, MatGrsSteenachtig, MatGrsCadCode, MatGrsAlfaCode, MatGrsAfbeeldstijl, MatGrsSteenachtigStr, MatGrsCadCodeStr, MatGrsAlfaCodeStr, MatGrsAfbeeldstijlStr, AfbeeldstijlPad, AfbeeldstijlPadLen, GEEF_ERRORS_VOOR_CADCODE_GATEN, STRIP_CADCODE_ESCAPE_STRS, CadCodeGebruikt, ref AantError, ref AantGatenCadAfb);
				CadCodeGebruikt = null;

				string CadGatStrCrt = null;
				// Without gaps CadGatStrCrt stays null, which adds nothing to the trace text.
				if (AantGatenCadAfb != 0) CadGatStrCrt = ", #CadCodeGaten=" + AantGatenCadAfb.ToString();
				DhDbLog.LogTrace("CADCODE_CHKXPGRDB_EINDCHK", DhDbLogSeverity.Trace, "Einde check voor GrondstoffenDb, #fout=" + AantError.ToString() + CadGatStrCrt);
			}

			if (DoeExport)
			{
				// Gaps can be nonzero only when the check ran without gap errors, and the earlier
				// assert rules that out whenever export follows a check.
				DhDbLog.LogAssert(AantGatenCadAfb==0, "CADCODE_CHKXPGRDB_CCHOLES");
				// Any check error suppresses the whole export, so no partial file is produced.
				if (AantError == 0)
				{
					DhDbLog.LogTrace("CADCODE_CHKXPGRDB_STRTEXP", DhDbLogSeverity.Trace, "Start export voor GrondstoffenDb");

					//exporteer materialen
					try
					{
						// The writer is closed in finally even when a write fails. The inner catch
						// wraps the failure, and the outer catch wraps that again.
						StreamWriter SWriter = null;
						try
						{
							// Passing false overwrites any existing file instead of appending.
							SWriter = new StreamWriter(DhDbFiler.PathCombine(GeefGrondstoffenDbDirPad(DB), "DhGrondstoffen_Materialen.txt"), false, System.Text.Encoding.Default);
							if (GRONDSTOFFENDB_FILES_MET_KOPREGEL)
							{
								// The header names eight columns, while each record supplies seven
								// values and a trailing tab, which leaves the RevitId column
								// empty.
								SWriter.WriteLine("DoId\tDoNaam\tDot\tCadCode\tAlfaCode\tSteenachtig\tAfbeeldstijl\tRevitId");
							}
							int AantalRecords = 0;
							// AantalRecords accumulates across both calls, so the trace reports
							// Dot and DotMat rows together.
							ExportGrondstoffenDbMaterialen(SWriter, DotRec, MatGrsSteenachtig, MatGrsCadCode, MatGrsAlfaCode, MatGrsAfbeeldstijl, AfbeeldstijlPadLen, STRIP_CADCODE_ESCAPE_STRS, ref AantalRecords);
                            ExportGrondstoffenDbMaterialen(SWriter, DotMatRec, MatGrsSteenachtig, MatGrsCadCode, MatGrsAlfaCode, MatGrsAfbeeldstijl, AfbeeldstijlPadLen, STRIP_CADCODE_ESCAPE_STRS, ref AantalRecords);
							string AantalRecordsStr = " gegenereerd met "+AantalRecords.ToString()+" records";
							DhDbLog.LogTrace("CADCODE_EXPGRDBMT_EXP2", DhDbLogSeverity.Trace, "Nieuwe exportfile DhGrondstoffen_Materialen.txt"+AantalRecordsStr);
						}
						catch (Exception ex1) {throw new DhDbException("CADCODE_CHKXPGRDB_COMMFAAL", DhDbLogSeverity.Full, "Export naar grondstoffen-DB faalt", ex1);}
						finally {if (SWriter!=null) SWriter.Close();}
					}
					catch (Exception ex2) {throw new DhDbException("CADCODE_CHKXPGRDB_GRSDBFAAL", DhDbLogSeverity.Full, "Export naar grondstoffen-DB faalt", ex2);}
					DhDbLog.LogTrace("CADCODE_CHKXPGRDB_EINDEXP", DhDbLogSeverity.Trace, "Einde export voor GrondstoffenDb");
				}
				else
				{
					DhDbLog.LogTrace("CADCODE_CHKXPGRDB_NOEXP", DhDbLogSeverity.Trace, "Geen exportfiles gegenereerd wegens "+AantError.ToString()+" fouten");
				}
			}
		}

		/// <summary>
		/// Writes one record per Dot or DotMat object of the general object type at index 6. It
		/// applies the check's inclusion rules without validating values, so missing properties
		/// become empty fields.
		/// </summary>
		private void ExportGrondstoffenDbMaterialen(StreamWriter SWriter, DhDbKlasseRec DotRec, DhDbItemRec MatGrsSteenachtig, DhDbItemRec MatGrsCadCode, DhDbItemRec MatGrsAlfaCode, DhDbItemRec MatGrsAfbeeldstijl, int AfbeeldstijlPadLen, bool STRIP_CADCODE_ESCAPE_STRS, ref int AantalRecords)
		{
			DhDbKlasseEnum DotEnum = DotRec.KlasseBasisRec.KlasseEnum;
			DhDbAlgObjectTypeRec algObjTp = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[6];

			string stStrCrt = null;
			string cadCodeStrCrt = null;
			string a13StrCrt = null;
			string afbeeldStrCrt = null;

			DhDbKlasseEnAoTypeRec kotRec = DotRec.GeefKlasseEnAoTypeRec(algObjTp);
			// A class without objects of this type has no queue, and then nothing is written.
			if (kotRec.QOmvatAlgObjecten != null)
			{
				for (DhDbQueueItem klAoCrt = kotRec.QOmvatAlgObjecten.Next; klAoCrt != klAoCrt.QHead; klAoCrt = klAoCrt.Next)
				{
					DhDbAlgObjectRec aoRec = (DhDbAlgObjectRec)klAoCrt.Data;
					DhDbEigenschapRec eigenschapSteenachtig = null;
					DhDbEigenschapRec eigenschapAfbeeldstijl = null;
					stStrCrt = null;
					cadCodeStrCrt = null;
					a13StrCrt = null;
					afbeeldStrCrt = null;

					bool geldtGrs = true;
					// Only Dot objects can be skipped, by the popularity marker or by the reserved
					// name. DotMat objects always go on to the property test.
					if (DotEnum == DhDbKlasseEnum.Dot) geldtGrs = (aoRec.Populariteit != DhDbAlgObjectRec.POPULARITEIT_SKIP_DO_VoorCadCodeHealtCheck && aoRec.Naam != CADCODE_TE_SKIPPEN_DO_NAAM);

					if (geldtGrs)
					{
						// eigenschapSteenachtig is looked up with the CadCode item's id, so it
						// holds the CadCode property. The steenachtig property is fetched
						// separately below.
						DhDbEigenschapKeyRec eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsCadCode.Id);
						bool gevonden = HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigenschapSteenachtig);

						eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsAfbeeldstijl.Id);
						gevonden = HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigenschapAfbeeldstijl);

						// For DotMat, both branches of the nested test reduce to one rule: include
						// the object exactly when it has a CadCode property, whether or not
						// afbeeldstijl exists.
						if (DotEnum == DhDbKlasseEnum.Dot)
						{
							//voor dot: altijd meenemen
							geldtGrs = true;
						}
						else
						{
							//voor dotmat: alleen als CadCode aanwezig. Zonder steenachtig eigenschap
							if (eigenschapAfbeeldstijl == null) if (eigenschapSteenachtig == null) geldtGrs = false; else geldtGrs = true; else if (eigenschapSteenachtig == null) geldtGrs = false; else geldtGrs = true;
						}
					}
                    if (geldtGrs)
                    {			
						// The CadCode is unescaped when stripping is on. With
						// GRONDSTOFFENDB_2KEER_LEADING_DOUBLEQUOTE, a leading double quote is
						// doubled, so a value starting with one quote is written starting with
						// two.
						if (eigenschapSteenachtig != null)
						{ if (eigenschapSteenachtig.Waarde != null) { cadCodeStrCrt = eigenschapSteenachtig.Waarde; if (STRIP_CADCODE_ESCAPE_STRS) cadCodeStrCrt = CadCodeSpecificatie.StripEscapeVanWoord(cadCodeStrCrt); if (GRONDSTOFFENDB_2KEER_LEADING_DOUBLEQUOTE && cadCodeStrCrt.StartsWith("\"")) cadCodeStrCrt = "\"" + cadCodeStrCrt; }}
						// The first AfbeeldstijlPadLen characters are removed, which is the
						// texture path the check verifies, and tabs become spaces. A shorter value
						// leaves the field empty, and a value of exactly that length gives an
						// empty string.
						if (eigenschapAfbeeldstijl != null) if (eigenschapAfbeeldstijl.Waarde != null && eigenschapAfbeeldstijl.Waarde.Length >= AfbeeldstijlPadLen)
						{ afbeeldStrCrt = eigenschapAfbeeldstijl.Waarde.Substring(AfbeeldstijlPadLen); afbeeldStrCrt = afbeeldStrCrt.Replace('\t', ' '); }

						DhDbEigenschapKeyRec eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsSteenachtig.Id);
						DhDbEigenschapRec eigSteenachtig;
						HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigSteenachtig);
						if (eigSteenachtig != null) stStrCrt = eigSteenachtig.Waarde;

						eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsAlfaCode.Id);
						DhDbEigenschapRec eigA13;
						HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigA13);
						if (eigA13 != null) a13StrCrt = eigA13.Waarde;

						// Tabs in the object name are replaced so the name cannot shift the
						// columns.
						string aoNaamStrCrt = aoRec.Naam.Replace('\t', ' ');
						// Null values concatenate as empty text. For example, object 42 named A
						// with only CadCode X1 gives {42}, A, Dot, X1, then empty AlfaCode,
						// steenachtig and afbeeldstijl fields and a trailing tab.
						string s3 = "{" + aoRec.Id.ToString() + "}" + "\t" + aoNaamStrCrt + "\t" + DotEnum.ToString() + "\t" + cadCodeStrCrt + "\t" + a13StrCrt + "\t" + stStrCrt + "\t" + afbeeldStrCrt + "\t";
						SWriter.WriteLine(s3);
						AantalRecords++;
					}
				}
			}
		}

		/// <summary>
		/// Validates each qualifying object of the class. Every problem adds one to AantError, and
		/// a CadCode gap adds to AantCadCodeGaten when gaps are not errors. CadCodeHash maps each
		/// unescaped CadCode to the first object that used it.
		/// </summary>
		private void CheckGrondstoffenDbMaterialen(DhDbKlasseRec DotRec, DhDbItemRec MatGrsSteenachtig, DhDbItemRec MatGrsCadCode, DhDbItemRec MatGrsAlfaCode, DhDbItemRec MatGrsAfbeeldstijl, string MatGrsSteenachtigStr, string MatGrsCadCodeStr, string MatGrsAlfaCodeStr, string MatGrsAfbeeldstijlStr, string AfbeeldstijlPad, int AfbeeldstijlPadLen, bool GEEF_ERRORS_VOOR_CADCODE_GATEN, bool STRIP_CADCODE_ESCAPE_STRS, System.Collections.Hashtable CadCodeHash, ref int AantError, ref int AantCadCodeGaten)
		{
			DhDbKlasseEnum DotEnum = DotRec.KlasseBasisRec.KlasseEnum;
			DhDbAlgObjectTypeRec algObjTp = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[6];
			DhDbKlasseEnAoTypeRec kotRec = DotRec.GeefKlasseEnAoTypeRec(algObjTp);
			if (kotRec.QOmvatAlgObjecten != null)
			{
				for (DhDbQueueItem klAoCrt = kotRec.QOmvatAlgObjecten.Next; klAoCrt != klAoCrt.QHead; klAoCrt = klAoCrt.Next)
				{
					DhDbAlgObjectRec aoRec = (DhDbAlgObjectRec)klAoCrt.Data;
					DhDbEigenschapRec eigenschapSteenachtig = null;
					DhDbEigenschapRec eigenschapAfbeeldstijl = null;
					// aoStrMetTp stays empty for skipped objects and is set for every object that
					// gets past the inclusion test.
					string aoStrMetTp = "";
					
					bool geldtGrs = true;
					if (DotEnum == DhDbKlasseEnum.Dot) geldtGrs = (aoRec.Populariteit != DhDbAlgObjectRec.POPULARITEIT_SKIP_DO_VoorCadCodeHealtCheck && aoRec.Naam != CADCODE_TE_SKIPPEN_DO_NAAM);

					if (geldtGrs)
					{
						aoStrMetTp = aoRec.MaakAlgObjStrMetType();

						DhDbEigenschapKeyRec eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsCadCode.Id);
						bool gevonden = HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigenschapSteenachtig);

						eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsAfbeeldstijl.Id);
						gevonden = HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigenschapAfbeeldstijl);

						// For Dot, a missing CadCode is an error or a counted gap depending on
						// GEEF_ERRORS_VOOR_CADCODE_GATEN, and a missing afbeeldstijl is always an
						// error. For DotMat, there are four cases. With neither property the
						// object is skipped silently. With CadCode but no afbeeldstijl it is an
						// error but still checked. With afbeeldstijl but no CadCode it is skipped
						// and counted as an error or gap. With both it is checked.
						if (DotEnum == DhDbKlasseEnum.Dot)
						{
							if (eigenschapSteenachtig == null) if (GEEF_ERRORS_VOOR_CADCODE_GATEN) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_NOEIG1", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft niet eigenschap "+MatGrsCadCodeStr); AantError++; } else AantCadCodeGaten++;
							if (eigenschapAfbeeldstijl == null) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_NOEIG2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft niet eigenschap "+MatGrsAfbeeldstijlStr); AantError++; }
							geldtGrs = true;
						}
						else
						{
							//voor dotmat: alleen als CadCode aanwezig. Zonder steenachtig eigenschap
							if (eigenschapAfbeeldstijl == null) if (eigenschapSteenachtig == null) geldtGrs = false; else { geldtGrs = true; DhDbLog.LogError("CADCODE_CHKGRDBMAT_CADCODAFBSTL1", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft wel eigenschap "+MatGrsCadCodeStr+" maar niet eigenschap "+MatGrsAfbeeldstijlStr); AantError++; }
							else if (eigenschapSteenachtig == null) { geldtGrs = false; if (GEEF_ERRORS_VOOR_CADCODE_GATEN) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_CADCODAFBSTL2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft wel eigenschap "+MatGrsAfbeeldstijlStr+" maar niet eigenschap "+MatGrsCadCodeStr); AantError++; } else AantCadCodeGaten++; }
							else { geldtGrs = true; }
						}
					}
					if (geldtGrs)
					{
						// From here each fault logs and adds one to AantError without stopping the
						// loop, so one object can add several errors.
						if (string.IsNullOrEmpty(aoRec.Naam)) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_NODONAAM", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft lege naam"); AantError++; }

						// The else branches bind to the inner null test, so an object without a
						// CadCode property skips this whole block.
						if (eigenschapSteenachtig != null) if (eigenschapSteenachtig.Waarde == null) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_0EIGVAL1", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsCadCodeStr+" met NULL waarde"); AantError++; }
						else if (eigenschapSteenachtig.Waarde == string.Empty) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_LGEIGVAL1", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsCadCodeStr+" met lege waarde"); AantError++; }
						else
						{
							string WaardeStr = eigenschapSteenachtig.Waarde;
							if (STRIP_CADCODE_ESCAPE_STRS) WaardeStr = CadCodeSpecificatie.StripEscapeVanWoord(WaardeStr);
							// Uniqueness is judged after unescaping, so two values that differ
							// only in escape sequences collide. The first object keeps the entry,
							// and later ones are reported against it.
							if (CadCodeHash.ContainsKey(WaardeStr))
							{
								string aoStr2 = ((DhDbAlgObjectRec)CadCodeHash[WaardeStr]).MaakAlgObjStrMetType();
								DhDbLog.LogError("CADCODE_CHKGRDBMAT_BTSEIGVAL1", DhDbLogSeverity.Fatal, aoStrMetTp + " en " + aoStr2 + " hebben in eigenschap " + MatGrsCadCodeStr + " dezelfde (unescaped) waarde [" + WaardeStr + "]"); AantError++;
							}
							else CadCodeHash.Add(WaardeStr, aoRec);
						}

						// The tests run in order null, empty, tab, length, so one bad value gives
						// one of these errors. The value must be longer than the path so that a
						// file name remains.
						if (eigenschapAfbeeldstijl != null) if (eigenschapAfbeeldstijl.Waarde == null) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_0EIGVAL2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAfbeeldstijlStr+" met NULL waarde"); AantError++; }
						else if (eigenschapAfbeeldstijl.Waarde == string.Empty) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_LGEIGVAL2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAfbeeldstijlStr+" met lege waarde"); AantError++; }
						else if (eigenschapAfbeeldstijl.Waarde.Contains("\t")) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_TABINVAL2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAfbeeldstijlStr+" met waarde die TAB bevat"); AantError++; }
						else if (eigenschapAfbeeldstijl.Waarde.Length <= AfbeeldstijlPadLen) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_STRLNEIGVAL2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAfbeeldstijlStr+" met foute waarde: ["+eigenschapAfbeeldstijl.Waarde+"]"); AantError++; }
						else
						{
							// For example, with texture path "tex/" (length 4), "TEX/steen.png"
							// passes, because "TEX/" lowercases to the path and "steen.png"
							// contains a dot. "tex/steen" fails the file-name test. The two tests
							// can both fire.
							string PadStaartjeStr = eigenschapAfbeeldstijl.Waarde.Substring(0,AfbeeldstijlPadLen);
							string NaamStaartjeStr = eigenschapAfbeeldstijl.Waarde.Substring(AfbeeldstijlPadLen);
							if (PadStaartjeStr.ToLower() != AfbeeldstijlPad) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_PADEIGVAL2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAfbeeldstijlStr+" met fout pad: ["+eigenschapAfbeeldstijl.Waarde+"]"); AantError++; }
							if (!NaamStaartjeStr.Contains(".")) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_FILEIGVAL2", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAfbeeldstijlStr+" met foute filenaam: ["+eigenschapAfbeeldstijl.Waarde+"]"); AantError++; }
						}

						DhDbEigenschapKeyRec eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsSteenachtig.Id);
						DhDbEigenschapRec eigSteenachtig;
						HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigSteenachtig);

						// A missing steenachtig or ALFA_Code property is an error only for Dot.
						// The value must equal true.ToString() or false.ToString(), that is "True"
						// or "False", so "true" is rejected.
						if (eigSteenachtig == null) { if (DotEnum == DhDbKlasseEnum.Dot) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_NOEIG3", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft niet eigenschap "+MatGrsSteenachtigStr); AantError++; } }
						else if (eigSteenachtig.Waarde == null) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_0EIGVAL3", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsSteenachtigStr+" met NULL waarde"); AantError++; }
						else if (eigSteenachtig.Waarde != true.ToString() && eigSteenachtig.Waarde != false.ToString()) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_ERREIGVAL3", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsSteenachtigStr+" met niet-toegestane waarde ["+eigSteenachtig.Waarde+"]"); AantError++; }

						eigenschapKey = new DhDbEigenschapKeyRec(aoRec.Id, MatGrsAlfaCode.Id);
						DhDbEigenschapRec eigA13;
						HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigenschapKey, out eigA13);
						// As with steenachtig, only Dot objects must carry ALFA_Code. A present
						// value is still checked for null, empty text and number format.
						if (eigA13 == null) { if (DotEnum == DhDbKlasseEnum.Dot) {DhDbLog.LogError("CADCODE_CHKGRDBMAT_NOEIG4", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft niet eigenschap "+MatGrsAlfaCodeStr); AantError++; } }
						else if (eigA13.Waarde == null) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_0EIGVAL4", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAlfaCodeStr+" met NULL waarde"); AantError++; }
                        else if (eigA13.Waarde == string.Empty) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_LGEIGVAL4", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAlfaCodeStr+" met lege waarde"); AantError++; }
						else
						{
							int A13Int;
							// int.TryParse accepts a sign and surrounding whitespace, so " 12"
							// passes. "1.5" and numbers beyond the int range are rejected.
							if (!int.TryParse(eigA13.Waarde, out A13Int)) { DhDbLog.LogError("CADCODE_CHKGRDBMAT_NUMEIGVAL4", DhDbLogSeverity.Fatal, aoStrMetTp+" heeft eigenschap "+MatGrsAlfaCodeStr+" met niet-numerieke waarde ["+eigA13.Waarde+"]"); AantError++; }
						}
					}
				}
			}
		}

		private static void VerwerkNietUitTeDelenCodesInBezettingen(CadCodeSpecificatie Spec)
		{
			// Each code that may not be handed out must already map to a word index. MaakBezet
			// returns the old taken state, so false means the index is newly occupied, and the
			// assert at the end expects the occupied-word count to have grown by exactly the
			// number of such calls.
			DhDbLog.LogAssert(!Spec.MerkModus, "CADCODE_VNUDCIB_MRKMOD");
			DhDbLog.LogAssert(Spec.NietUitTeDelenCodes != null, "CADCODE_VNUDCIB_DATAAFW");
			// The count is taken before any marking, so the final assert can compare the growth
			// with AantalBezO.
			int AantalBezR = Spec.WoordenAdmin.AantalBezetteWoordenNormaal;
			int AantalBezO = 0;
			for (int nutdInd = 0; nutdInd < Spec.NietUitTeDelenCodes.Length; nutdInd++)
			{
				string nutdCodeCrt = Spec.NietUitTeDelenCodes[nutdInd];
				int nutdIndWCrt, nutdIndCrt;
				bool dub, part, fout;
				Spec.Word2Nrs(nutdCodeCrt, out nutdIndWCrt, out nutdIndCrt, out dub, out part, out fout);
				// Every code must resolve to a word index; a negative index fails this assert
				// before MaakBezet is called with it.
				DhDbLog.LogAssert(nutdIndWCrt >= 0, "CADCODE_VNUDCIB_ISWRD");
				bool gelukt = Spec.MaakBezet(nutdIndWCrt, false, true, true);
				if (!gelukt) {AantalBezO++;}
			}
			// The trace shows the occupied-word counts as before+new=after next to the occupied
			// cluster count.
			DhDbLog.LogTrace("CADCODE_VNUDCIB_STAT", DhDbLogSeverity.Trace, "Niet-uitdeelbare codes: "+Spec.DotGroepTag+"[<quatano>] #="+Spec.NietUitTeDelenCodes.Length.ToString()+" #woord="+AantalBezR.ToString()+"+"+AantalBezO.ToString()+"="+Spec.WoordenAdmin.AantalBezetteWoordenNormaal.ToString()+" #cluster="+Spec.ClusterAdmin.AantalBezetteWoordenNormaal.ToString());
			// For example, with 10 words occupied before and 3 codes of which 1 was already taken,
			// AantalBezO is 2 and the assert expects 12.
			DhDbLog.LogAssert(AantalBezR + AantalBezO == Spec.WoordenAdmin.AantalBezetteWoordenNormaal, "CADCODE_VNUDCIB_NDLTWRD");
		}
	}
#pragma warning restore CA1063 // Implement IDisposable Correctly
}
