/*
 * Writes, for every BOT that has an item named merk, a tab-separated text report listing that
 * BOT's BOs that carry exactly one merk passing the configured merk filter, each followed by its
 * relevant property items and the range shown for each. RapporteerEigsVanBos builds the filters
 * and the set of relevant items, deletes old reports, then calls RapporteerEigsVanBosInBot per
 * BOT; that method calls RapporteerEigsVanBo per BO, which calls RapporteerEigItemVoorBo per item.
 * Ranges come from the item container, the BO's basis, GDO and KDO deelobjects and the BO itself,
 * and VerwerkBereikVanEig lets the higher-ranked source win per category. Object, property and
 * error counts travel back through ref parameters, and every lookup goes through HC.MemDbpManager.
 */
using System;
using System.Collections.Generic;
using System.Text;

using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using System.IO;

namespace DhDbData.HealthChecks
{
    /// <summary>
    /// Holds the health-check command whose MemDbpManager supplies every set and hash these methods
    /// read. No other state is kept between calls.
    /// </summary>
    class DhDbEigsVanBos
    {
        /// <summary>
        /// Report names are the prefix, then the BOT's KlasseEnum name, then the postfix, so class
        /// enum X gives RAPPORT_EIGENSCHAPPEN_VAN_BOS_X.xls. The content written is plain
        /// tab-separated lines.
        /// </summary>
        private const string FILENAAM_RAPPORT_PREFIX = "RAPPORT_EIGENSCHAPPEN_VAN_BOS_";
        private const string FILENAAM_RAPPORT_POSTFIX = ".xls";

        /// <summary>
        /// When true, only items whose WaardeType passes DhDbItemSet.WaardeTypeIsZoekbaar count as
        /// relevant.
        /// </summary>
        private static readonly bool GEBRUIK_ITEM_WAARDETYPE_FILTER = true;
        /// <summary>
        /// When true, HasUnfilteredClassification starts false, so an item line is written only if
        /// some basis deelobject property passes ClassificatiesZijnToonbaarInDBB. When false, every
        /// visited item gets a line.
        /// </summary>
        private static readonly bool GEBRUIK_ITEM_CLASSIFICATIES_FILTER = true;
        /// <summary>
        /// Range sources in rising precedence. VerwerkBereikVanEig replaces a category only on a
        /// strictly greater source, so bo beats kdo, kdo beats gdo, gdo beats basisdo and basisdo
        /// beats ic. quatano marks a category no source has set.
        /// </summary>
        private enum DhDbBereikBronStatus
        {
            quatano,
            ic,
            basisdo,
            gdo,
            kdo,
            bo
        };

        internal DhDbOpdrachtHealthCheck HC;
        internal DhDbEigsVanBos(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        internal void RapporteerEigsVanBos(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            #region Initialiseer MERK_FILTER_NEGATIEF en MERK_FILTER_POSITIEF

            string MERK_FILTER_NEGATIEF = null;
            string MERK_FILTER_POSITIEF = null;

            // The mode is lowercased so configuration values match regardless of case, and a null
            // mode is treated as alles, meaning no merk filter.
            string RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower = DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERKMODUS;
            if (RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower != null)
                RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower = RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower.ToLower();

            string RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower_Safe = RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower;
            if (RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower_Safe == null)
                RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower_Safe = "alles";

            string RAPPORTEER_EIGS_VAN_BOS_MERK_Lower = null;
            // abstract keeps only BOs whose merk is abstract and nonabstract drops them. merk
            // keeps only the configured merk, lowercased, and throws if none is configured. Any
            // other mode throws before any report file is deleted or written.
            switch (RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower_Safe)
            {
                case "abstract":
                    MERK_FILTER_POSITIEF = "abstract";
                    break;
                case "nonabstract":
                    MERK_FILTER_NEGATIEF = "abstract";
                    break;
                case "merk":
                    {
                        if (String.IsNullOrEmpty(DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERK))
                            throw new DhDbException("EIGSVBOS_RAPEIGVBO_MISMERK", DhDbLogSeverity.Error, "Geen merk opgegeven in configfile", null);
                        RAPPORTEER_EIGS_VAN_BOS_MERK_Lower = DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERK.ToLower();
                        MERK_FILTER_POSITIEF = RAPPORTEER_EIGS_VAN_BOS_MERK_Lower;
                    }
                    break;
                case "alles":
                    break;
                default:
                    throw new DhDbException("EIGSVBOS_RAPEIGVBO_MERKMOD", DhDbLogSeverity.Error, "Merkmodus fout in configfile: [" + DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERKMODUS + "]", null);
            }
            DhDbLog.LogTrace("EIGSVBOS_RAPEIGVBO_PARAM", DhDbLogSeverity.Trace, "Merkmodus:[" + DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERKMODUS + "]->[" + RAPPORTEER_EIGS_VAN_BOS_MERKMODUS_Lower_Safe + "] Merk:[" + DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERK + "]->[" + RAPPORTEER_EIGS_VAN_BOS_MERK_Lower + "]");

            #endregion


            #region Conversie 1

            Dictionary<string, object> ALLOWED_PROPERTY_NAMES = new Dictionary<string, object>();

            // Serves as a set of item Ids: values stay null and later code only calls ContainsKey.
            Dictionary<Guid, object> RelevanteEigItems = new Dictionary<Guid, object>();

            // Walks the circular queue under ItemTypeSet.Verzameling[1], starting at the head's
            // Next and stopping on reaching QHead again, so an empty queue adds nothing.
            // Dictionary.Add throws if the same Id occurs twice.
            for (DhDbQueueItem EigenschapItemQItem = this.HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[1].QOmvatItems.Next; EigenschapItemQItem != EigenschapItemQItem.QHead; EigenschapItemQItem = EigenschapItemQItem.Next)
            {
                DhDbItemRec EigenschapItemRec = (DhDbItemRec)EigenschapItemQItem.Data;
                bool Relevant = true;
                if (GEBRUIK_ITEM_WAARDETYPE_FILTER)
                    Relevant = DhDbItemSet.WaardeTypeIsZoekbaar(EigenschapItemRec.WaardeType);
                if (Relevant)
                {
                    string EigenschapItemNaam_Lower = EigenschapItemRec.Naam.ToLower();
                    if (ALLOWED_PROPERTY_NAMES.ContainsKey(EigenschapItemNaam_Lower))
                        Relevant = false;
                }
                if (Relevant)
                    RelevanteEigItems.Add(EigenschapItemRec.Id, null);
            }

            #endregion

            int RapAOCount = 0;
            int RapEigCount = 0;
            #region Conversie 2

            // MerkItemSet and BotSet are kept parallel: BotSet[i] is the BOT of merk item i, and
            // the report loop pairs them by that index.
            List<DhDbItemRec> MerkItemSet = HC.MemDbpManager.ItemSet.GeefEigItemsMetZekereNaam("merk");
            int MerkItemSetAantal = MerkItemSet.Count;
            
            List<DhDbKlasseRec> BotSet = new List<DhDbKlasseRec>(MerkItemSet.Count);
            for (int MerkItemSetIndex = 0; MerkItemSetIndex < MerkItemSetAantal; MerkItemSetIndex++)
                BotSet.Add(MerkItemSet[MerkItemSetIndex].GeefBot());

            string EXPORTDIRPAD = DhDbFiler.GeefLogDirPad();
            // Reset eerst alle output-files
            for (int BotSetIndex = 0; BotSetIndex < MerkItemSetAantal; BotSetIndex++)
            {
                // Old reports are deleted up front because RapporteerEigsVanBosInBot only creates
                // a file for a BOT with qualifying BOs. Without this, a stale report from an
                // earlier run would survive for a BOT that now has none.
                string RapportFilename = FILENAAM_RAPPORT_PREFIX + BotSet[BotSetIndex].KlasseBasisRec.KlasseEnum.ToString() + FILENAAM_RAPPORT_POSTFIX;
                DhDbFiler.DeleteFile(DhDbFiler.PathCombine(EXPORTDIRPAD, RapportFilename), "oud rapport", "EIGSVBOS_RAPEIGVBOS_OLDRAP");
            }
            // Voer reports uit
            for (int BotSetIndex = 0; BotSetIndex < MerkItemSetAantal; BotSetIndex++)
            {                
                // The counters accumulate over all BOTs, so the final trace shows totals, and
                // AantError returns every merk and completeness problem to the caller.
                RapporteerEigsVanBosInBot(BotSet[BotSetIndex], MerkItemSet[BotSetIndex], RelevanteEigItems, MERK_FILTER_NEGATIEF, MERK_FILTER_POSITIEF, ref RapAOCount, ref RapEigCount, ref AantError);
            }
            DhDbLog.LogTrace("EIGSVBOS_RAPEIGVBOS_EXPORT", DhDbLogSeverity.Trace, "Rapporten gegenereerd met #BOT="+BotSet.Count.ToString()+",#BO="+RapAOCount+",#EIG="+RapEigCount);

            #endregion
        }

        
        

        
        /// <summary>
        /// Collects the BOT's Bouwobject records with Populariteit at most 90. Only if at least one
        /// exists does it create the BOT's report, write those BOs sorted by name and close the
        /// file. It then logs how much AantBo and AantEig grew for this BOT.
        /// </summary>
        private void RapporteerEigsVanBosInBot(DhDbKlasseRec BotRec, DhDbItemRec MerkItemRec, Dictionary<Guid, object> RelevanteEigItems, string MERK_FILTER_NEGATIEF, string MERK_FILTER_POSITIEF, ref int AantBo, ref int AantEig, ref int AantError)
        {
            int StartAantBo = AantBo; int StartAantEig = AantEig;

            DhDbAlgObjectTypeRec BoAlgObjectTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Bouwobject];
            DhDbKlasseEnAoTypeRec BotKlasseEnAoTypeRec = BotRec.GeefKlasseEnAoTypeRec(BoAlgObjectTypeRec);
            List<DhDbAlgObjectRec> BoSet = new List<DhDbAlgObjectRec>();
            // When QOmvatAlgObjecten is null the set stays empty, so no file is created and the
            // trace reports zero counts.
            if (BotKlasseEnAoTypeRec.QOmvatAlgObjecten != null)
            {
				for (DhDbQueueItem BoQItem = BotKlasseEnAoTypeRec.QOmvatAlgObjecten.Next; BoQItem != BoQItem.QHead; BoQItem = BoQItem.Next)
				{
					DhDbAlgObjectRec BoRec = (DhDbAlgObjectRec)BoQItem.Data;
					if (BoRec.Populariteit <= 90)
						BoSet.Add(BoRec);
				}
            }

            
            StreamWriter SWriter = null;
            if (BoSet.Count > 0)
            {
                DhDbLog.LogTrace("EIGSVBOS_RAPEIGVBOSIB_STAT1", DhDbLogSeverity.Trace, "In BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString() + " komen #BO=" + BoSet.Count.ToString() + " eventueel in aanmerking");

				string EXPORTDIRPAD = DhDbFiler.GeefLogDirPad();
				string RapportFilename = FILENAAM_RAPPORT_PREFIX + BotRec.KlasseBasisRec.KlasseEnum.ToString() + FILENAAM_RAPPORT_POSTFIX;

                // With append false, an existing file of the same name is overwritten;
                // Encoding.Default selects the platform default encoding.
                SWriter = new StreamWriter(DhDbFiler.PathCombine(EXPORTDIRPAD, RapportFilename), false, Encoding.Default);
                // Sorting by name makes the report order independent of queue order.
                BoSet.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpNaam);
                for (int BoCount = 0; BoCount < BoSet.Count; BoCount++)
                {
                    DhDbAlgObjectRec BoRec  = BoSet[BoCount];
                    RapporteerEigsVanBo(BoRec, BotRec, MerkItemRec, RelevanteEigItems, MERK_FILTER_NEGATIEF, MERK_FILTER_POSITIEF, SWriter, ref AantBo, ref AantEig, ref AantError);
                }
                if (SWriter != null)
                    SWriter.Close();
            }
            DhDbLog.LogTrace("EIGSVBOS_RAPEIGVBOSIB_STAT2", DhDbLogSeverity.Trace, "In BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString() + " #BO=" + (AantBo-StartAantBo).ToString() + ",#EIG=" + (AantEig-StartAantEig).ToString());
        }
		
		/// <summary>
		/// Gathers every property item of the BO and of the deelobjects linked to it, plus the
		/// distinct lowercased merk values among them. A BO with no merk or several merken is
		/// logged, counted as one error and left out of the report. Otherwise, if its merk passes
		/// both filters, it writes a [name] header and one line per relevant item via
		/// RapporteerEigItemVoorBo, in item-name order.
		/// </summary>
		private void RapporteerEigsVanBo(DhDbAlgObjectRec BoRec, DhDbKlasseRec BotRec, DhDbItemRec MerkItemRec, Dictionary<Guid, object> RelevanteEigItems, string MERK_FILTER_NEGATIEF, string MERK_FILTER_POSITIEF, StreamWriter SWriter, ref int AantBo, ref int AantEig, ref int AantError)
		{
			string BoStr = BoRec.MaakAlgObjStrMetType();

			Dictionary<Guid, DhDbItemRec> DistinctItemSet = new Dictionary<Guid, DhDbItemRec>();
			Dictionary<string, object> DistinctItemMerkSet = new Dictionary<string, object>();
			for (DhDbQueueItem EigenschapQItem = BoRec.QOmvatEigenschappen.Next; EigenschapQItem != EigenschapQItem.QHead; EigenschapQItem = EigenschapQItem.Next)
			{
				DhDbEigenschapRec EigenschapRec = (DhDbEigenschapRec)EigenschapQItem.Data;
				DhDbItemRec ItemRec = (DhDbItemRec)EigenschapRec.QHoortBijItem.QHead.Data;
				// Add throws if the BO itself holds two properties of the same item, whereas the
				// deelobject loop below uses the indexer and tolerates repeats.
				DistinctItemSet.Add(ItemRec.Id, ItemRec);
				// Merk values are lowercased, so Abstract and abstract count as one merk and
				// compare equal with the lowercased filters.
				if ((ItemRec.Id == MerkItemRec.Id) && (EigenschapRec.Waarde != null))
					DistinctItemMerkSet.Add(EigenschapRec.Waarde.ToLower(), null);
			}
			// Properties of every member deelobject of every non-null deelobject item relation are
			// merged in, so a merk held by a deelobject counts as the BO's merk.
			for (int BoDelObjItemIndex = 0; BoDelObjItemIndex < BoRec.DeelobjectItemRelatieRow.Length; BoDelObjItemIndex++)
			{
				DhDbDeelobjectItemRelatieRec BoDelObjItemRec = BoRec.DeelobjectItemRelatieRow[BoDelObjItemIndex];
				if (BoDelObjItemRec != null)
				{
					for (int DelObjMemberIndex = 0; DelObjMemberIndex < BoDelObjItemRec.QDeelobjectRelatieMemberSet.Count; DelObjMemberIndex++)
					{
						for (DhDbQueueItem EigenschapQItem = ((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)(object)BoDelObjItemRec.QDeelobjectRelatieMemberSet.MemberRow[DelObjMemberIndex]).QHoortBijDeelobject.QHead.Data).QOmvatEigenschappen.Next; EigenschapQItem != EigenschapQItem.QHead; EigenschapQItem = EigenschapQItem.Next)
						{
							DhDbEigenschapRec EigenschapRec = (DhDbEigenschapRec)EigenschapQItem.Data;
							DhDbItemRec ItemRec = (DhDbItemRec)EigenschapRec.QHoortBijItem.QHead.Data;
							DistinctItemSet[ItemRec.Id] = ItemRec;
							if ((ItemRec.Id == MerkItemRec.Id) && (EigenschapRec.Waarde != null))
								DistinctItemMerkSet[EigenschapRec.Waarde.ToLower()] = null;
						}
					}
				}
			}
			if (DistinctItemMerkSet.Count == 0)
			{
				DhDbLog.LogError("EIGSVBOS_RAPEIGVBO_NOMERK", DhDbLogSeverity.Information, BoStr + " heeft geen merk, pop=" + BoRec.Populariteit.ToString());
				AantError++;
				return;
			}
			// Distinct values such as abstract and x appear as |abstract|x| in the log. As in the
			// no-merk case, the BO gets no report line.
			if (DistinctItemMerkSet.Count > 1)
			{
				string DistinctItemMerkSetStr = "|";
				foreach (KeyValuePair<string, object> KVPair in DistinctItemMerkSet)
					DistinctItemMerkSetStr += KVPair.Key + "|";
				DhDbLog.LogError("EIGSVBOS_RAPEIGVBO_MULTMERK", DhDbLogSeverity.Information, BoStr + " heeft meerdere merken " + DistinctItemMerkSetStr + " pop=" + BoRec.Populariteit.ToString());
				AantError++;
				return;
			}
			{	
				// Exactly one key remains at this point, so the loop simply takes it.
				string MerkItemName = null;
				foreach (KeyValuePair<string, object> KVPair in DistinctItemMerkSet)
					MerkItemName = KVPair.Key;
		
				bool Relevant = true;
				// The filters compare against the lowercased merk. With mode nonabstract, NEGATIEF
				// is abstract, so a BO whose merk is Abstract is skipped. With mode merk and
				// configured merk X, only a BO whose merk lowercases to x passes.
				if (MERK_FILTER_POSITIEF != null)
					if (MERK_FILTER_POSITIEF != MerkItemName)
						Relevant = false;
				if (MERK_FILTER_NEGATIEF != null)
					if (MERK_FILTER_NEGATIEF == MerkItemName)
						Relevant = false;

				if (Relevant)
				{
					{
						string BoTaal = "[" + BoRec.Naam + "]";
						// AantBo counts every header written, even one that gets no item lines
						// below it.
						SWriter.WriteLine(BoTaal); AantBo++;
					}
					List<DhDbItemRec> BoEigSet = new List<DhDbItemRec>(DistinctItemSet.Count);
					foreach (KeyValuePair<Guid, DhDbItemRec> KVPair in DistinctItemSet)
					{
						DhDbItemRec EigItemRec = KVPair.Value;
						// Only items in the relevant set built by RapporteerEigsVanBos are
						// reported; the BO's other items are left out.
						if (RelevanteEigItems.ContainsKey(EigItemRec.Id))
							BoEigSet.Add(KVPair.Value);
					}
					BoEigSet.Sort(DhDbItemRec.CompareItemsOpNaam);
					for (int ItemCount = 0; ItemCount < BoEigSet.Count; ItemCount++)
					{
						DhDbItemRec ItemRec = BoEigSet[ItemCount];
						RapporteerEigItemVoorBo(BoRec, BotRec, ItemRec, SWriter, ref AantEig, ref AantError);
					}
				}
			}
		}

		/// <summary>
		/// Decides the range shown for one item of one BO and writes at most one line for it. It
		/// asserts the item is a property of a BasisDO, GroepsKenmerkDO or KenmerkDO class of this
		/// same BOT. It then feeds the item container property, each matching deelobject property
		/// and the BO's own property through VerwerkBereikVanEig, picks the highest category set,
		/// and flags an incomplete property.
		/// </summary>
		private void RapporteerEigItemVoorBo(DhDbAlgObjectRec BoRec, DhDbKlasseRec BotRec, DhDbItemRec ItemRec, StreamWriter SWriter, ref int AantEig, ref int AantError)
        {
            DhDbLog.LogAssert(ItemRec.ItemType == DhDbItemType.Eigenschap, "EIGSVBOS_RAPEGITVBO_EIGITM");

            DhDbKlasseRec BotRec_VBOTVIATKRL = ItemRec.HoortBijKlasse;

            DhDbLog.LogAssert(BotRec_VBOTVIATKRL.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "EIGSVBOS_RAPEGITVBO_NOTDOT");
            DhDbLog.LogAssert((BotRec_VBOTVIATKRL.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.BasisDO) || (BotRec_VBOTVIATKRL.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerkDO) || (BotRec_VBOTVIATKRL.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.KenmerkDO), "EIGSVBOS_RAPEGITVBO_DOTTP");
            DhDbLog.LogAssert(BotRec_VBOTVIATKRL.BouwobjectKlasse.KlasseBasisRec.Id == BotRec.KlasseBasisRec.Id, "EIGSVBOS_RAPEGITVBO_BOTBOTERR");

            // The deelobject items of the BOT's basis, KenmerkDot and GroepsKenmerkDot classes
            // identify the kind of each deelobject item relation on the BO. The last two are
            // optional and stay null when their class is absent, which is why later comparisons
            // check HasKdiBot and HasGkdBot first.
            DhDbItemRec BsDoItemRec_VBOTVIATKRL = BotRec_VBOTVIATKRL.DeelobjectItem;
            DhDbLog.LogAssert(BsDoItemRec_VBOTVIATKRL != null, "EIGSVBOS_RAPEGITVBO_BSDOITRC");
            DhDbKlasseRec KdiBotRec_VBOTVIATKRL = BotRec.KenmerkDot;
            bool HasKdiBot = (KdiBotRec_VBOTVIATKRL != null);
            DhDbItemRec KdoItemRec_VBOTVIATKRL = null;
            if (HasKdiBot)
            {
                KdoItemRec_VBOTVIATKRL = KdiBotRec_VBOTVIATKRL.DeelobjectItem;
                DhDbLog.LogAssert(KdoItemRec_VBOTVIATKRL != null, "EIGSVBOS_RAPEGITVBO_NOKDOTITM");
            }
            DhDbKlasseRec GkdBotRec_VBOTVIATKRL = BotRec.GroepsKenmerkDot;
            bool HasGkdBot = (GkdBotRec_VBOTVIATKRL != null);
            DhDbItemRec GdoItemRec_VBOTVIATKRL = null;
            if (HasGkdBot)
            {
                GdoItemRec_VBOTVIATKRL = GkdBotRec_VBOTVIATKRL.DeelobjectItem;
                DhDbLog.LogAssert(GdoItemRec_VBOTVIATKRL != null, "EIGSVBOS_RAPEGITVBO_NOGDOTITM");
            }
            
            //  Parameter ItemRec
            DhDbEigenschapRec IceEigRec = ItemRec.ItemContainerEigenschap;
            DhDbLog.LogAssert(IceEigRec != null, "EIGSVBOS_RAPEGITVBO_NOICEIG");
            // Both arrays are indexed by the integer value of eBereikKategorie and start at
            // quatano and null, meaning no source has set that category yet.
            int nEigenschapKats = Enum.GetValues(typeof(eBereikKategorie)).Length;
            DhDbBereikBronStatus[] BereikBronStatusPerKat = new DhDbBereikBronStatus[nEigenschapKats];
            DhBereik[] BereikPerKat = new DhBereik[nEigenschapKats];
            for (int KatCount = 0; KatCount < nEigenschapKats; KatCount++)
            {
                BereikBronStatusPerKat[KatCount] = DhDbBereikBronStatus.quatano;
                BereikPerKat[KatCount] = null;
            }
            // Letters passed to BereikToString to show which category the chosen range came from.
            string[] BereikKatStr = new string[nEigenschapKats];
            BereikKatStr[(int)eBereikKategorie.DhAbsoluut] = "a";
            BereikKatStr[(int)eBereikKategorie.DhBouwkundig] = "b";
            BereikKatStr[(int)eBereikKategorie.DhCourant] = "c";
            
            
            int BO_DO_ICO_Count = 0;
            int BO_DO_GDO_Count = 0;
            int BO_DO_KDO_Count = 0;

            // With the classification filter on, this starts false. Only a basis deelobject
            // property whose classifications are showable sets it, and that is what allows the
            // output line at the end.
            bool HasUnfilteredClassification = !GEBRUIK_ITEM_CLASSIFICATIES_FILTER;


            // The item container property goes in first at the lowest real precedence, so any
            // deelobject or BO range for the same category replaces it.
            VerwerkBereikVanEig(IceEigRec, DhDbBereikBronStatus.ic, BereikBronStatusPerKat, BereikPerKat);


            // Verzamel alle DOT-bereiken van BO, BO-item moet bestaan op eigenschap, wellicht bestaan ook GDO- en/of KDO-eigenschappen en/of InstantieCluster- en/of IC-eigenschappen
            for (int BoDelObjItemIndex = 0; BoDelObjItemIndex < BoRec.DeelobjectItemRelatieRow.Length; BoDelObjItemIndex++)
            {
                DhDbDeelobjectItemRelatieRec BoDelObjItemRec = BoRec.DeelobjectItemRelatieRow[BoDelObjItemIndex];
                // Als BssDo of GDO of KDO op BO voorkomt:
                if (BoDelObjItemRec != null)
                {
                    // The relation's item is matched by Id against the basis, GDO and KDO items. A
                    // relation for any other item gets quatano and is skipped.
                    DhDbItemRec ItemRec1 = BoDelObjItemRec.HoortBijItem;
                    DhDbBereikBronStatus ItemRec1_BBS;
                    if (ItemRec1.Id == BsDoItemRec_VBOTVIATKRL.Id)
                        ItemRec1_BBS = DhDbBereikBronStatus.basisdo;
                    else if (HasGkdBot && (ItemRec1.Id == GdoItemRec_VBOTVIATKRL.Id))
                        ItemRec1_BBS = DhDbBereikBronStatus.gdo;
                    else if (HasKdiBot && (ItemRec1.Id == KdoItemRec_VBOTVIATKRL.Id))
                        ItemRec1_BBS = DhDbBereikBronStatus.kdo;
                    else
                        ItemRec1_BBS = DhDbBereikBronStatus.quatano;

                    if (ItemRec1_BBS != DhDbBereikBronStatus.quatano)
                    {
                        for (int DelObjMemberIndex = 0; DelObjMemberIndex < BoDelObjItemRec.QDeelobjectRelatieMemberSet.Count; DelObjMemberIndex++)
                        {
                            // Loop op BO-DO-Relaties
                            DhDbEigenschapKeyRec EigenschapKey = new DhDbEigenschapKeyRec(((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)(object)BoDelObjItemRec.QDeelobjectRelatieMemberSet.MemberRow[DelObjMemberIndex]).QHoortBijDeelobject.QHead.Data).Id, ItemRec.Id);
                            DhDbEigenschapRec EigenschapRec1;
                            this.HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(EigenschapKey, out EigenschapRec1);
                            // A missing value is counted per source kind; these counts only feed
                            // the completeness check further down.
                            if (EigenschapRec1 == null)
                            {
                                if (ItemRec1_BBS == DhDbBereikBronStatus.basisdo) ++BO_DO_ICO_Count;
                                else if (ItemRec1_BBS == DhDbBereikBronStatus.gdo) ++BO_DO_GDO_Count;
                                else ++BO_DO_KDO_Count;
                            }
                            else
                            {
                                bool VerwerkEigenschap = true;

                                // Only basis deelobject properties pass through the classification
                                // filter. GDO and KDO properties are always applied but never
                                // enable the output line on their own.
                                if (GEBRUIK_ITEM_CLASSIFICATIES_FILTER
                                    && (ItemRec1_BBS == DhDbBereikBronStatus.basisdo))
                                {
                                    if (EigenschapRec1.ClassificatiesZijnToonbaarInDBB())
                                        HasUnfilteredClassification = true;
                                    else
                                        VerwerkEigenschap = false;
                                }

                                // Between two deelobjects of the same kind, the one processed
                                // first keeps its range, since replacement needs strictly higher
                                // precedence.
                                if (VerwerkEigenschap)
                                    VerwerkBereikVanEig(EigenschapRec1, ItemRec1_BBS, BereikBronStatusPerKat, BereikPerKat);
                            }
                        }
                    }
                }
            }


            // Als er een BO-eigenschap bestaat, wordt deze weergegeven
            DhDbEigenschapKeyRec BoEigenschapKey = new DhDbEigenschapKeyRec(BoRec.Id, ItemRec.Id);
            DhDbEigenschapRec BoEigenschapRec;
            // The BO's own property, keyed by the BO's Id, has the highest precedence and
            // overrides every category it sets.
            this.HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(BoEigenschapKey, out BoEigenschapRec);
            bool HasBoItemPair = (BoEigenschapRec != null);
            if (HasBoItemPair)
                VerwerkBereikVanEig(BoEigenschapRec, DhDbBereikBronStatus.bo, BereikBronStatusPerKat, BereikPerKat);

            // Bepaal het resulterende biggest bereik
            DhBereik BiggestBereik = null;
            // The scan runs downward from DhCourant and stops at the first category any source has
            // set, so courant wins over bouwkundig and bouwkundig over absoluut. For example, with
            // only absoluut and bouwkundig set, the bouwkundig range is shown with letter b.
            eBereikKategorie NieuwResultaatKat = 0;
            for (eBereikKategorie AantKats_Count = eBereikKategorie.DhCourant; AantKats_Count >= eBereikKategorie.DhAbsoluut; AantKats_Count--) // 3..1
            {
                if (BereikBronStatusPerKat[(int)AantKats_Count] != DhDbBereikBronStatus.quatano)
                {
                    BiggestBereik = BereikPerKat[(int)AantKats_Count];
                    NieuwResultaatKat = AantKats_Count;
                    break;
                }
            }
            string BiggestBereikStr;
            // With no category set, the text geen bereik takes the place of a range.
            if (BiggestBereik == null)
                BiggestBereikStr = "geen bereik";
            else
            {
                string NieuwResultaatBereikKatStr = BereikKatStr[(int)NieuwResultaatKat];
                BiggestBereikStr = BiggestBereik.BereikToString(NieuwResultaatBereikKatStr);
            }
        
            // The property counts as incomplete when the BO has no own property and at least one
            // basis, one GDO and one KDO member deelobject each lack it. A gap in only one or two
            // kinds is not reported.
            if (!HasBoItemPair && (BO_DO_ICO_Count > 0) && (BO_DO_GDO_Count > 0) && (BO_DO_KDO_Count > 0))
            {
                string BoStr = BoRec.MaakAlgObjStrMetType();
                string ItemStr = ItemRec.MaakItemStr();
                DhDbLog.LogError("EIGSVBOS_RAPEGITVBO_BOINCOMPL", DhDbLogSeverity.Error, BoStr + " heeft incomplete eigenschap " + ItemStr);
                AantError++;
            }
        
            // Merk zoveel mogelijk gegevens in file op
            if (HasUnfilteredClassification)
            {
                // Line format is tab, [item name], tab, [range text], beneath the BO's [name]
                // header.
                AantEig++;
                SWriter.WriteLine("\t[" + ItemRec.Naam + "]\t[" + BiggestBereikStr + "]");
            }
        }

        /// <summary>
        /// Merges one property's range into the per-category state; a null or invalid range changes
        /// nothing. For each category from DhAbsoluut to DhCourant that the range defines, the slot
        /// takes it when CurBereikBronStatus outranks the stored source. Example: ic set absoluut
        /// earlier, and a basisdo range defining absoluut and courant now fills both slots, since
        /// basisdo is greater than ic. A later bo range would replace them again.
        /// </summary>
        static void VerwerkBereikVanEig(DhDbEigenschapRec EigRec, DhDbBereikBronStatus CurBereikBronStatus, DhDbBereikBronStatus[] BereikBronStatusPerKat, DhBereik[] BereikPerKat)
        {
            // Haal bereiken op
            DhDbBereik EigItemBereik = EigRec.GeefBereik(true);

            // Indien het bereik valide is, verwerk het dan
            if ((EigItemBereik != null) && EigItemBereik.IsValide)
            {
                // Laat per bereikkat zien wat het resulterende bereik is (hou rekening met reeds bestaande bereikken hogere, belangrijkere bereikkat)
                for (eBereikKategorie Kat = eBereikKategorie.DhAbsoluut; Kat <= eBereikKategorie.DhCourant; Kat++)
                {
                    DhBereik KatBereik = EigItemBereik.GeefKatBereik(Kat);
                    if ((KatBereik != null) && (CurBereikBronStatus > BereikBronStatusPerKat[(int)Kat]))
                    {
                        BereikBronStatusPerKat[(int)Kat] = CurBereikBronStatus;
                        BereikPerKat[(int)Kat] = KatBereik;
                    }
                }
            }
        }
    }

}
