/*
 * Prunes and unmarks the search-session structures of a memory-database partition, and builds the
 * final search result from them. After a non-virgin propagation, every ebo left on the shared
 * candidate list is cut loose from its fiat relations and counted off its BO. A BO with no ebos
 * left is dropped from its bot's list. The surviving ebos of the active bots are then swept for
 * relations that this cut left dangling. Propagation enqueues ebos with direction marks and
 * recomputed distances, and virgin search seeds source ebos and groups Nlsfb-matched deelobjects
 * per bot with an in-place counting sort. Static helpers undo marks on reused lists and empty them
 * for the next use, and GeefZoekResultaatIntern sizes, fills and checks the result lists bot by
 * bot.
 */
namespace DhDbData.MemoryDb
{
   using DorviNo;
   using static DorviNo.AldeRenDubbelLinkedList;
   using static DorviNo.DhDbRelaties;

   internal partial class DhDbMemDbpZoekSessie
   {
      #region Snoeien door destructie en demarkering

      #region SnoeiNaNonVirginPropageren_OLD
      /// <summary>
      /// Destroys every ebo still on the candidate list and then removes the dead relations from
      /// the surviving ebos of the active bots. When MarkeerBuurEbos is true, each neighbour above
      /// or below a removed ebo gets a mark. When VerwijderBuurEboMarkeringen is true,
      /// M_DELETED_BUUR is cleared on all ebos of the active bots, even if nothing was removed.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1502:AvoidExcessiveComplexity")]
      private void SnoeiNaNonVirginPropageren_OLD(bool MarkeerBuurEbos, bool VerwijderBuurEboMarkeringen)
      {
         // Marks for the neighbours above and below a removed ebo; they are only assigned and read
         // when MarkeerBuurEbos is true.
         ushort LVoorlmark = 0;
         ushort LAchterlmark = 0;
         // The candidate list is static and shared; whatever is still on it at this point is
         // destroyed, and the list is emptied at the end of the method.
         AldeRenManagerRec LZkEboList = DhDbZkEboRec.ZkEboKandidaatListREUSE;
         var LZkEboRec = LZkEboList.Next as DhDbZkEboRec;
         // True when at least one ebo is to be removed; this flag also gates the relation sweep
         // over the active bots further down.
         bool LOpmarkWachten = LZkEboRec != null;
         if (LOpmarkWachten)
         {
            int LLoggingIndex = 0;
            // Logging goes on only while MaakLoggingVoorDeletedEbo keeps returning true; after its
            // first false no further ebo is logged in this call.
            bool LLoggingIfNogMogelijk = LOG_DELETED_EBOS_BIJ_ZOEKEN;
            var LKlasseEnum = DhDbKlasseEnum.DhDbKlasseInvalid;
            DhDbMemDbpZoekSessieBot LMemDbpZoekSessieBot = null;
            while (LZkEboRec != null)
            {
               if (LLoggingIfNogMogelijk)
                  LLoggingIfNogMogelijk = LZkEboRec.MaakLoggingVoorDeletedEbo(ref LLoggingIndex);

               if (MarkeerBuurEbos)
               {
                  // An ebo of the IoClass class gives the same mark to neighbours on both sides,
                  // while any other class gives its upper and lower neighbours different marks.
                  if (LZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.DhDbIoClass)
                  {
                     LVoorlmark = 4096;
                     LAchterlmark = 4096;
                  }
                  else
                  {
                     LVoorlmark = DhDbZkEboRec.M_BOVENBUUR_VAN_DELETED_PROD_EBO;
                     LAchterlmark = 2048;
                  }
               }

               // Loskoppelen en markeer buurebos
               LZkEboRec.Prev.Next = null;
               // Only the backward link is cut; Next stays intact so the walk can still step
               // forward at the end of this iteration.
               LZkEboRec.Prev = null;
               for (int LBovenFiatIndex = 0; LBovenFiatIndex < LZkEboRec.BovenFiatSet.Count; LBovenFiatIndex++)
               {
                  // For a boven fiat the neighbour is OwnerBovenEbo. Nulling OrSet.ElementRow
                  // flags the relation as cut, and nulling OwnerOnderEbo.Owner drops the link to
                  // the ebo being removed. The neighbour's own entry stays and is removed in the
                  // sweep below.
                  var LZkFiatRec = (AldeRenZkFiatRec)LZkEboRec.BovenFiatSet.MemberRow[LBovenFiatIndex];
                  if (MarkeerBuurEbos)
                  {
                     // The pattern match skips marking when the upper owner is not a DhDbZkEboRec.
                     if (LZkFiatRec.OwnerBovenEbo.Owner is DhDbZkEboRec LZkBuurEboRec)
                        LZkBuurEboRec.Markeer(LVoorlmark);
                  }
                  LZkFiatRec.OrSet.ElementRow = null;// Relatie opheffen, owner is niet belangrijk
                  LZkFiatRec.OwnerOnderEbo.Owner = null;
               }
               for (int LOnderFiatIndex = 0; LOnderFiatIndex < LZkEboRec.OnderFiatSet.Count; LOnderFiatIndex++)
               {
                  // Mirror of the boven loop: the neighbour is OwnerOnderEbo, and the link back to
                  // the removed ebo sits in OwnerBovenEbo.
                  var LZkFiatRec = (AldeRenZkFiatRec)LZkEboRec.OnderFiatSet.MemberRow[LOnderFiatIndex];
                  if (MarkeerBuurEbos)
                  {
                     (LZkFiatRec.OwnerOnderEbo.Owner as DhDbZkEboRec).Markeer(LAchterlmark);
                  }
                  LZkFiatRec.OrSet.ElementRow = null;// Relatie opheffen, owner is niet belangrijk
                  LZkFiatRec.OwnerBovenEbo.Owner = null;
               }

               // destructie
               DhDbZkBoRec LZkBo = LZkEboRec.ZkBoRec;
               // The removed ebo gives up both fiat sets, so it no longer reaches any relation.
               LZkEboRec.BovenFiatSet.MemberRow = null;
               LZkEboRec.OnderFiatSet.MemberRow = null;
               // The BO counts its live ebos; it leaves its bot's ZkBoRecList only when this count
               // reaches zero, so a BO with 3 ebos stays listed until its third one is removed.
               LZkBo.AantalEbosInEboSet--;
               if (LZkBo.AantalEbosInEboSet == 0)
               {
                  DhDbKlasseEnum LZkBoKlasseEnum = LZkBo.KlasseEnum;
                  // The bot is cached and looked up again only when the class changes. KlasseEnum
                  // is one-based against MemDbpZoekSessieBotRow, so class value 3 maps to slot 2.
                  if (LZkBoKlasseEnum != LKlasseEnum)
                  {
                     LKlasseEnum = LZkBoKlasseEnum;
                     LMemDbpZoekSessieBot = MemDbpZoekSessieBotRow[(int)LKlasseEnum - 1];
                  }
                  LZkBo.VerwijderUitList(LMemDbpZoekSessieBot.ZkBoRecList);
               }
               // The slot is only cleared while the BO still has its ZkEboRecSet, as
               // ZkBosZijnGestript tells.
               if (!ZkBosZijnGestript)
                  LZkBo.ZkEboRecSet[LZkEboRec.EboNr] = null;
               LZkEboRec = LZkEboRec.Next as DhDbZkEboRec;
            }

            // Loskoppelen.
            LZkEboList.Prev.Next = null;
            LZkEboList.Prev = null;
         }


         // Zowel na verwijderen van ebos als wanneer buurmarkering moet worden gewist:
         // buurmarkeringen en opgeheven relaties van de ebos verwijderen
         if (LOpmarkWachten || VerwijderBuurEboMarkeringen)
         {
            // The sweep visits every ebo of every active bot, because any of them may hold a
            // relation that the removal pass cut.
            for (int LIndex = 0; LIndex < this.AantActieveBot; LIndex++)
            {
               var LBotZkEboRec = this.ActieveBotRow[LIndex].MainZkEboRecList.Next as DhDbZkEboRec;
               while (LBotZkEboRec != null)
               {
                  if (VerwijderBuurEboMarkeringen)
                  {
                     // Clearing M_DELETED_BUUR here does not depend on whether any ebo was
                     // removed.
                     LBotZkEboRec.OnMarkeer(DhDbZkEboRec.M_DELETED_BUUR);
                  }

                  if (LOpmarkWachten)
                  {
                     // Opschonen normale structuren relaties van "na blanco propageren" 
                     // opgeheven eboset relaties
                     for (int LIndex2 = LBotZkEboRec.BovenFiatSet.Count - 1; LIndex2 >= 0; LIndex2--)
                     {
                        var LZkFiatRec = (AldeRenZkFiatRec)LBotZkEboRec.BovenFiatSet.MemberRow[LIndex2];
                        // A null OrSet.ElementRow is the flag set in the removal pass. The loop
                        // runs from the last index down, so a removal at LIndex2 can only disturb
                        // entries that were already checked.
                        if (LZkFiatRec.OrSet.ElementRow == null)
                           LBotZkEboRec.BovenFiatSet.Remove1OpNOp1Relatie(LBotZkEboRec, LIndex2, 601);
                     }
                     for (int LIndex2 = LBotZkEboRec.OnderFiatSet.Count - 1; LIndex2 >= 0; LIndex2--)
                     {
                        var LZkFiatRec = (AldeRenZkFiatRec)LBotZkEboRec.OnderFiatSet.MemberRow[LIndex2];
                        // Same test for the onder set; the last argument differs from the boven
                        // sweep.
                        if (LZkFiatRec.OrSet.ElementRow == null)
                           LBotZkEboRec.OnderFiatSet.Remove1OpNOp1Relatie(LBotZkEboRec, LIndex2, 602);
                     }
                  }

                  LBotZkEboRec = LBotZkEboRec.Next as DhDbZkEboRec;
               }
            }
         }

         // The candidate list is emptied so the next pruning round starts clean.
         LZkEboList.Clear();
      }
      #endregion

      /// <summary>
      /// Destroys every ebo left on the shared candidate list and then removes the dead fiat
      /// relations from the surviving ebos of the active bots. It works like
      /// SnoeiNaNonVirginPropageren_OLD but does not mark neighbour ebos and does not clear
      /// M_DELETED_BUUR; the two flags are not read here. With an empty candidate list, only Clear
      /// runs.
      /// </summary>
      private void SnoeiNaNonVirginPropageren(bool MarkeerBuurEbos, bool VerwijderBuurEboMarkeringen)
      {
         AldeRenManagerRec LZkEboList = DhDbZkEboRec.ZkEboKandidaatListREUSE;
         var LZkEboRec = LZkEboList.Next as DhDbZkEboRec;
         // At least one ebo to destroy; this flag also decides whether the sweep over the active
         // bots runs at all.
         bool LOpmarkWachten = LZkEboRec != null;
         if (LOpmarkWachten)
         {
            int LLoggingIndex = 0;
            bool LLoggingIfNogMogelijk = LOG_DELETED_EBOS_BIJ_ZOEKEN;
            var LKlasseEnum = DhDbKlasseEnum.DhDbKlasseInvalid;
            DhDbMemDbpZoekSessieBot LMemDbpZoekSessieBot = null;
            while (LZkEboRec != null)
            {
               if (LLoggingIfNogMogelijk)
                  LLoggingIfNogMogelijk = LZkEboRec.MaakLoggingVoorDeletedEbo(ref LLoggingIndex);

               // Loskoppelen 
               LZkEboRec.Prev.Next = null;
               // The backward link is cut while Next is kept, so the loop can still advance at its
               // end.
               LZkEboRec.Prev = null;
               for (int LBovenFiatIndex = 0; LBovenFiatIndex < LZkEboRec.BovenFiatSet.Count; LBovenFiatIndex++)
               {
                  var LZkFiatRec = (AldeRenZkFiatRec)LZkEboRec.BovenFiatSet.MemberRow[LBovenFiatIndex];
                  // A null ElementRow is the flag that the sweep below uses to find and remove the
                  // neighbour's half of the relation.
                  LZkFiatRec.OrSet.ElementRow = null;// Relatie opheffen, owner is niet belangrijk
                  LZkFiatRec.OwnerOnderEbo.Owner = null;
               }
               for (int LOnderFiatIndex = 0; LOnderFiatIndex < LZkEboRec.OnderFiatSet.Count; LOnderFiatIndex++)
               {
                  var LZkFiatRec = (AldeRenZkFiatRec)LZkEboRec.OnderFiatSet.MemberRow[LOnderFiatIndex];
                  LZkFiatRec.OrSet.ElementRow = null;// Relatie opheffen, owner is niet belangrijk
                  LZkFiatRec.OwnerBovenEbo.Owner = null;
               }

               // destructie
               DhDbZkBoRec LZkBo = LZkEboRec.ZkBoRec;
               LZkEboRec.BovenFiatSet.MemberRow = null;
               LZkEboRec.OnderFiatSet.MemberRow = null;
               // When a BO's last ebo goes, the BO leaves its bot's list; the bot lookup is cached
               // per class, with KlasseEnum minus one as the slot.
               LZkBo.AantalEbosInEboSet--;
               if (LZkBo.AantalEbosInEboSet == 0)
               {
                  DhDbKlasseEnum LZkBoKlasseEnum = LZkBo.KlasseEnum;
                  if (LZkBoKlasseEnum != LKlasseEnum)
                  {
                     LKlasseEnum = LZkBoKlasseEnum;
                     LMemDbpZoekSessieBot = MemDbpZoekSessieBotRow[(int)LKlasseEnum - 1];
                  }
                  LZkBo.VerwijderUitList(LMemDbpZoekSessieBot.ZkBoRecList);
               }
               // The slot in ZkEboRecSet is only cleared while the BO still has that set, as
               // ZkBosZijnGestript tells.
               if (!ZkBosZijnGestript)
                  LZkBo.ZkEboRecSet[LZkEboRec.EboNr] = null;
               LZkEboRec = LZkEboRec.Next as DhDbZkEboRec;
            }

            // Loskoppelen.
            LZkEboList.Prev.Next = null;
            LZkEboList.Prev = null;
         }

         // Indien ebos zijn verwijderd: opgeheven relaties van de overige ebos
         // verwijderen door Remove1OpNOp1Relatie.
         if (LOpmarkWachten)
         {
            // Every ebo of every active bot is checked for relations that the first pass flagged
            // with a null OrSet.ElementRow.
            for (int LIndex = 0; LIndex < this.AantActieveBot; LIndex++)
            {
               var LBotZkEboRec = this.ActieveBotRow[LIndex].MainZkEboRecList.Next as DhDbZkEboRec;
               while (LBotZkEboRec != null)
               {
                  // Opschonen normale structuren relaties van "na blanco propageren" 
                  // opgeheven eboset relaties
                  for (int LIndex2 = LBotZkEboRec.BovenFiatSet.Count - 1; LIndex2 >= 0; LIndex2--)
                  {
                     var LZkFiatRec = (AldeRenZkFiatRec)LBotZkEboRec.BovenFiatSet.MemberRow[LIndex2];
                     // Walking from the highest index down keeps removals at LIndex2 from moving
                     // entries that have not been checked yet.
                     if (LZkFiatRec.OrSet.ElementRow == null)
                        LBotZkEboRec.BovenFiatSet.Remove1OpNOp1Relatie(LBotZkEboRec, LIndex2, 601);
                  }
                  for (int LIndex2 = LBotZkEboRec.OnderFiatSet.Count - 1; LIndex2 >= 0; LIndex2--)
                  {
                     var LZkFiatRec = (AldeRenZkFiatRec)LBotZkEboRec.OnderFiatSet.MemberRow[LIndex2];
                     if (LZkFiatRec.OrSet.ElementRow == null)
                        LBotZkEboRec.OnderFiatSet.Remove1OpNOp1Relatie(LBotZkEboRec, LIndex2, 602);
                  }

                  LBotZkEboRec = LBotZkEboRec.Next as DhDbZkEboRec;
               }
            }
         }

         // The shared candidate list is emptied for its next use.
         LZkEboList.Clear();
      }

      /// <summary>
      /// Adds an ebo to the propagation worklist the first time it is reached in a given direction,
      /// and keeps its distance to the source up to date. Down mode uses M_DOWN_ACTIEF and both up
      /// modes use M_UP_ACTIEF, so an ebo can be queued at most once per direction group. Source
      /// ebos get the mark but are never queued. When distances are being recomputed, the new value
      /// is the parent's distance plus one. In UpNaarBotBed mode, a later visit can still lower
      /// AfstandUp when it finds a shorter path.
      /// </summary>
      private void MarkeerEboEnZetEboInNonVirginPropagatieWorkList(DhDbZkEboRec ZkEboRec, DhDbPropagatieModus PropagatieModus, DhDbZkEboRec ParentEbo)
      {
         bool LDownModus = PropagatieModus == DhDbPropagatieModus.Down;
         bool LUpNaarBotBedModus = PropagatieModus == DhDbPropagatieModus.UpNaarBotBed;
         // UpNaarBotBed shares the up mark with plain up mode, so either up mode blocks the other
         // from enqueuing the same ebo again.
         ushort LZoekMark = LDownModus ? DhDbZkEboRec.M_DOWN_ACTIEF : DhDbZkEboRec.M_UP_ACTIEF;
         if ((ZkEboRec.Mark & LZoekMark) == 0)
         {
            // Nog niet in deze richting gepropageerd.
            ZkEboRec.Markeer(LZoekMark);

            // Nog ongemarkeerd: toevoegen aan worklist.
            if ((ZkEboRec.Mark & DhDbZkEboRec.M_IS_BRON) == 0)
            {
               // The ebo is taken out of the candidate list in down mode, or when it has no down
               // mark yet. An ebo reached upward that already went down is taken out of
               // ZkEboFamilieDownListREUSE instead.
               if (LDownModus || (ZkEboRec.Mark&DhDbZkEboRec.M_DOWN_ACTIEF)==0)
               {
                  ZkEboRec.VerwijderUitList(DhDbZkEboRec.ZkEboKandidaatListREUSE);
               }
               else
               {
                  ZkEboRec.VerwijderUitList(DhDbZkEboRec.ZkEboFamilieDownListREUSE);
               }
               if (LDownModus)
               {
                  if (this.ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie)
                  {
                     // Down distance is the parent's down distance plus one; a parent at
                     // AfstandDown 3 gives 4. The byte cast wraps at 256.
                     ZkEboRec.AfstandDown = (byte)(ParentEbo.AfstandDown + 1);
                  }
               }
               else
               {
                  if (this.ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie)
                  {
                     if (LUpNaarBotBedModus)
                     {
                        // When going up towards the bot bed, the up distance is taken from the
                        // neighbour's down distance, not from its up distance.
                        ZkEboRec.AfstandUp = (byte)(ParentEbo.AfstandDown + 1);// notatie DHDBDOC: up = buur-Down+1
                     }
                     else
                     {
                        // In plain up mode the ebo inherits the parent's up distance plus one; a
                        // parent at AfstandUp 2 gives 3.
                        ZkEboRec.AfstandUp = (byte)(ParentEbo.AfstandUp + 1);// notatie DHDBDOC: up = parent-Up+1
                     }
                  }
               }
               // New entries go to the tail, so ebos are handed out in the order they were first
               // reached.
               PropagZkEboWorkList.Add2Tail(ZkEboRec);
            }
         }
         else
         {
            // al gepropageerd: (ook) afstandshandling!
            if (LUpNaarBotBedModus && this.ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie)
            {
               // An ebo already reached upward is checked again only in UpNaarBotBed mode with
               // distance recomputation on; other modes leave it untouched.
               byte LNieuweAfstand = (byte)(ParentEbo.AfstandDown+1);// notatie DHDBDOC: up = buur-Down+1
               // Only a shorter path wins: an AfstandUp of 5 with a neighbour AfstandDown of 2
               // becomes 3, while an AfstandUp of 2 stays 2.
               if (ZkEboRec.AfstandUp > LNieuweAfstand)
               {
                  ZkEboRec.AfstandUp = LNieuweAfstand;
               }
            }
         }
      }
      #endregion

      #region VulDoListVanuitNlsfbAdmin
      /// <summary>
      /// Walks the per-bot slices of DoList, which GroepeerDosPerBotInDoList built, and runs the
      /// virgin criterion processing for each bot whose slice is not empty. Slices follow each
      /// other, so each new slice starts right after the previous one ends. The extra slice of DOs
      /// marked MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT lies after the last bot and is not visited here.
      /// </summary>
      private void VerwerkNlsfbCriteriumDosInMultiBotPositiefVoorVirgin
      (
         System.Collections.Generic.List<DhDbAlgObjectRec> DoList,
         int NlsfbItemOffset,
         int AantNlsfbBots,
         int[] LastIndexRow
      )
      {
         int LFirstIndex = 0;
         for (int LBot = 0; LBot < AantNlsfbBots; LBot++)
         {
            // LastIndexRow holds exclusive ends, so minus one gives the inclusive last index. An
            // empty slice has an end equal to its start, so it fails the test and LFirstIndex is
            // left as it is.
            int LLastIndex = LastIndexRow[LBot] - 1;
            if (LLastIndex >= LFirstIndex)
            {
               // In DoList
               var LSpecialItemsEnum =
                  (DhDbSpecialeItemsEnum)((byte)(LBot + NlsfbItemOffset));
               // Bot number plus NlsfbItemOffset selects the special item for that bot; when no
               // such item exists, the slice is skipped and the bot's status is not changed.
               DhDbItemRec LNlsfbItemRec =
                  this.MemDbpManager.ItemSet.SpecialeItemsArray[(byte)LSpecialItemsEnum];
               if (LNlsfbItemRec != null)
               {
                  DhDbKlasseRec LItemKlasseRec = LNlsfbItemRec.HoortBijKlasse;
                  DhDbKlasseRec LBouwobjectKlasseRec = LItemKlasseRec.BouwobjectKlasse;
                  // The bot is found by the construction-object class of the item's class,
                  // one-based against MemDbpZoekSessieBotRow.
                  var LMemDbpZoekSessieBot = this.MemDbpZoekSessieBotRow[(int)LBouwobjectKlasseRec.KlasseBasisRec.KlasseEnum - 1];
                  // Only when all deelobject types of the class are used through doirs is the
                  // slice processed; otherwise the bot is set to Leeg.
                  if (LBouwobjectKlasseRec.AlleDeelobjectTypenDoorDoirsGebruikt)
                  {
                     var LEboCursorNlsfbDiscriminatorRec =
                        new DhDbEboCursorNlsfbDiscriminatorRec(LBouwobjectKlasseRec);
                     VerwerkEboCriteriumDosPositiefVoorVirgin
                     (
                        LMemDbpZoekSessieBot,
                        LItemKlasseRec,
                        DoList,
                        LFirstIndex,
                        LLastIndex,
                        LEboCursorNlsfbDiscriminatorRec
                     );
                     // A bot joins the active set and adds to TotaalAantalEbos only when
                     // processing left ebos in its main list. Its status still becomes
                     // VirginMetCriteria, even with zero ebos.
                     if (LMemDbpZoekSessieBot.MainZkEboRecList.Count != 0)
                     {
                        this.TotaalAantalEbos += LMemDbpZoekSessieBot.MainZkEboRecList.Count;
                        this.ActieveBotRow[this.AantActieveBot] = LMemDbpZoekSessieBot;
                        this.AantActieveBot++;
                     }
                     LMemDbpZoekSessieBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria;
                  }
                  else
                  {
                     LMemDbpZoekSessieBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;
                  }
               }
               // The next slice begins right after this one, so slices of 4 and 2 DOs cover
               // indexes 0 to 3 and 4 to 5.
               LFirstIndex = LLastIndex + 1;
            }
         }
      }

      /// <summary>
      /// Reorders DoList in place so that the DOs of each Nlsfb bot sit next to each other, with
      /// one extra slot after the last bot for DOs marked MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT. It
      /// outputs, for each bot, the exclusive end index of its slice. A first pass counts the DOs
      /// per bot and prefix-sums the counts into start positions. A second pass uses those starts
      /// as write cursors: each DO is either already at its bot's next free spot or is swapped
      /// there, so each step settles exactly one DO. Example with two bots and list A(bot1),
      /// B(bot0), C(marked), D(bot0): the counts 2,1,1 give starts 0,2,3, and LastIndexRow becomes
      /// 2,3,4,-1.
      /// </summary>
      private static void GroepeerDosPerBotInDoList
      (
         System.Collections.Generic.List<DhDbAlgObjectRec> DoList,
         int NlsfbItemOffset,
         int AantNlsfbBots,
         out int[] LastIndexRow
      )
      {
         int LAantNlsfbBots = AantNlsfbBots;
         // The count now includes the extra slot for marked DOs, which sits at the original bot
         // count, so both arrays get one more entry than there are slots.
         AantNlsfbBots++;
         int LKlasseEnumSartIndex = 1;
         var LSizeRow = new int[AantNlsfbBots + 1];
         LastIndexRow = new int[AantNlsfbBots + 1];
         // Besides the assert, the -1 ends the do-while below, since no list position ever equals
         // it.
         LastIndexRow[AantNlsfbBots] = -1;// Alleen voor debug
         bool LDenseBots = false;
         for (int LIndex = 0; LIndex < DoList.Count; LIndex++)
         {
            DhDbAlgObjectRec LDo = DoList[LIndex];
            int LBotIndex;
            if ((LDo.Mark & DhDbAlgObjectRec.MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT) != 0)
            {
               // DOs already used in the criterion go to the extra slot, whatever their class.
               LBotIndex = LAantNlsfbBots;
            }
            else
            {
               DhDbKlasseRec LBouwobjectKlasse = LDo.GeefKlasseRec().BouwobjectKlasse;
               // Other DOs map through their construction-object class, one-based, to a special
               // item; subtracting NlsfbItemOffset turns that item into a bot number.
               LBotIndex =
                  (byte)(DhDbItemSet.BotNaarNlsfbSpecialItemRow[(int)LBouwobjectKlasse.KlasseBasisRec.KlasseEnum - LKlasseEnumSartIndex]) - NlsfbItemOffset;
            }
            // Counts are stored one slot to the right, so the prefix sum leaves the start of each
            // slot in LSizeRow at that slot's own index.
            LSizeRow[LBotIndex + 1]++;
         }
         LDenseBots = false;
         for (int LIndex = 0; LIndex < AantNlsfbBots; LIndex++)
         {
            // The raw count is read before the running sum is added to it. When one slot holds
            // every DO, the list is already grouped and the sort is skipped; an empty list also
            // takes this path.
            if (LSizeRow[LIndex + 1] == DoList.Count)
               LDenseBots = true;
            LSizeRow[LIndex + 1] += LSizeRow[LIndex];
            LastIndexRow[LIndex] = LSizeRow[LIndex + 1];
         }
         // After the prefix sum, the last entry must equal the number of DOs.
         DhDbLog.LogAssert(LSizeRow[AantNlsfbBots] == DoList.Count, "MEMDBZS_GRDOSPBTIL_AANTERR");

         if (!LDenseBots)
         {
            // Sorteer in DoList zodat DO-en van alle bots netjes achter elkaar liggen.
            int LLusIndex = 0;
            // LDoListIndex is the position being settled. LSizeRow[x] is now slot x's next free
            // position, and it moves forward as DOs are placed there.
            int LDoListIndex = 0;
            while (true)
            {
               LLusIndex++;
               DhDbAlgObjectRec LDo = DoList[LDoListIndex];
               int LBotIndex;
               if ((LDo.Mark & DhDbAlgObjectRec.MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT) != 0)
               {
                  LBotIndex = LAantNlsfbBots;
               }
               else
               {
                  DhDbKlasseRec LBouwobjectKlasse = LDo.GeefKlasseRec().BouwobjectKlasse;
                  LBotIndex =
                     (byte)(DhDbItemSet.BotNaarNlsfbSpecialItemRow[(int)LBouwobjectKlasse.KlasseBasisRec.KlasseEnum - LKlasseEnumSartIndex]) - NlsfbItemOffset;
               }
               // The target is taken and the cursor moved forward first, so a DO already in place
               // and a DO swapped in both use up exactly one position of their slot.
               int LBewaarIndex = LSizeRow[LBotIndex];
               LSizeRow[LBotIndex]++;// Hoog ik alvast.

               // Bots hebben van het begin per definitie elk hun eigen stukje kale DO-lijst,
               // zolang er nog geen opruiming is geweest (zie LSizeRow).
               if (LBewaarIndex == LDoListIndex)
               {
                  // Object al op zijn plek.
                  LDoListIndex++;
                  // When the current slot is full, the walk jumps to the first free position of
                  // the next slot that still has room. Full slots are skipped, and the -1 sentinel
                  // stops the search after the last slot.
                  if (LDoListIndex == LastIndexRow[LBotIndex])
                  {
                     do
                     {
                        LBotIndex++;
                        LDoListIndex = LSizeRow[LBotIndex];
                     }
                     while (LDoListIndex == LastIndexRow[LBotIndex]);
                     // Reaching the sentinel index means every slot is full and the list is
                     // grouped.
                     if (LBotIndex == AantNlsfbBots)
                        break;
                  }
               }
               else
               {
                  // Nog niet de goede plek
                  DoList[LDoListIndex] = DoList[LBewaarIndex];
                  // After the swap, LDo sits at its final place. The DO brought into LDoListIndex
                  // is checked on the next pass, without moving forward.
                  DoList[LBewaarIndex] = LDo;
               }
            }
            // Each iteration settles one DO, so the loop count must equal the list size.
            DhDbLog.LogAssert(LLusIndex == DoList.Count, "MEMDBZS_GRDOSPBTIL_LOPTELR");
         }
      }

      /// <summary>
      /// Goes through inclusive index ranges of the Nlsfb administration and marks each deelobject
      /// not yet marked for the criterion. Ranges are paired by position, so LaagIndexen[i] goes
      /// with HoogIndexen[i]. Which mark is used depends on the deelobject type, and Markeer also
      /// receives DoList. An object reached twice, through overlapping ranges, takes the
      /// already-marked branch the second time. The result is how many kenmerk or groepskenmerk
      /// objects got marked.
      /// </summary>
      private int VulDoListVanuitNlsfbAdmin
      (
         System.Collections.Generic.List<DhDbAlgObjectRec> DoList,
         System.Collections.Generic.List<int> LaagIndexen,
         System.Collections.Generic.List<int> HoogIndexen
      )
      {
         int LNodigeKaleDontTellerVoorInvoerAntwoorden = 0;
         for (int LLaagIndexIndex = 0; LLaagIndexIndex < LaagIndexen.Count; LLaagIndexIndex++)
         {
            // Both bounds are inclusive, so the range 5 to 7 visits three entries.
            for (int LNlsfbIndex = LaagIndexen[LLaagIndexIndex]; LNlsfbIndex <= HoogIndexen[LLaagIndexIndex]; LNlsfbIndex++)
            {
               DhDbAlgObjectRec LAlgObjectRec = this.MemDbpManager.NlsfbAdmin.AlgObjectenMetNlsfb[LNlsfbIndex];
               // Empty administration slots are skipped.
               if (LAlgObjectRec != null)
               {
                  // An object with either criterion mark was already handled in this run and is
                  // neither marked nor counted again.
                  if ((LAlgObjectRec.Mark&
                     (DhDbAlgObjectRec.MZ_GKDO_IN_NLSFB_CRITERIUM_GEBRUIKT|
                      DhDbAlgObjectRec.MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT))==0)
                  {
                     DhDbLog.LogAssert(LAlgObjectRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "MEMDBZS_VDLVNLSFBA_NOTDO");
                     DhDbLog.LogAssert(LAlgObjectRec.NlsfbCodeOorsprong != DhDbNlsfbCodeOorsprong.Geen, "MEMDBZS_VDLVNLSFBA_NOTNLSFB");

                     // Markering hangt af van het deelobjecttype.
                     DhDbDeelobjectType LDoType = LAlgObjectRec.GeefKlasseRec().KlasseBasisRec.DeelobjectType;
                     uint LDoMark;
                     switch (LDoType)
                     {
                        // Kenmerk and groepskenmerk objects get the GKDO mark and are the only
                        // ones counted in the return value.
                        case DhDbDeelobjectType.Kenmerk:
                        case DhDbDeelobjectType.GroepsKenmerk:
                           LDoMark = DhDbAlgObjectRec.MZ_GKDO_IN_NLSFB_CRITERIUM_GEBRUIKT;
                           LNodigeKaleDontTellerVoorInvoerAntwoorden++;
                           break;
                        // Deelobject and opbouw types get the BDO mark, which
                        // GroepeerDosPerBotInDoList later sends to its extra slot.
                        case DhDbDeelobjectType.Deelobject:
                        case DhDbDeelobjectType.Opbouw:
                           LDoMark = DhDbAlgObjectRec.MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT;
                           break;
                        default:
                           // Any other type only raises an assert and passes a zero mark.
                           LDoMark = 0;
                           DhDbLog.LogAssert(false, "MEMDBZS_VDLVNLSFBA_DOTTP");
                           break;
                     }
                     // The type-specific mark is passed together with the shared XDO mark.
                     LAlgObjectRec.Markeer(LDoMark, DhDbAlgObjectRec.MZ_XDO_IN_NLSFB_CRITERIUM_GEBRUIKT, DoList);
                  }
                  else
                  {
                     // An object already marked is expected to have its Nlsfb code from a property
                     // range.
                     DhDbLog.LogAssert(LAlgObjectRec.NlsfbCodeOorsprong == DhDbNlsfbCodeOorsprong.VanEigenschapBereik, "MEMDBZS_VDLVNLSFBA_VBEREIK");
                  }
               }
            }
         }
         return LNodigeKaleDontTellerVoorInvoerAntwoorden;
      }
      #endregion


      #region Opschonen of Demarkeren
      /// <summary>
      /// Removes the given mark bits from every object in the reused list and then empties the
      /// list.
      /// </summary>
      private static void OnMarkeerEnWisAlgObjectLijstREUSE(AldeRenListVoorHergebruik<DhDbAlgObjectRec> AlgObjectLijst, uint Mask)
      {
         DhDbAlgObjectRec.OnMarkeerAlgObjecten(AlgObjectLijst.Lijst, Mask, false);
         AlgObjectLijst.WisLijst();
      }

      /// <summary>
      /// Overload that undoes the objects' marks without a mask and then empties the reused list.
      /// </summary>
      private static void OnMarkeerEnWisAlgObjectLijstREUSE(AldeRenListVoorHergebruik<DhDbAlgObjectRec> AlgObjectLijst)
      {
         DhDbAlgObjectRec.OnMarkeerAlgObjecten(AlgObjectLijst.Lijst, false);
         AlgObjectLijst.WisLijst();
      }

      /// <summary>
      /// Undoes the number marking of every item in the reused list and then empties the list.
      /// </summary>
      private static void OnMarkeerAlsGetalEnWisItemLijstREUSE(AldeRenListVoorHergebruik<DhDbItemRec> ItemLijst)
      {
         DhDbItemRec.OnMarkeerItemsAlsGetal(ItemLijst.Lijst, false);
         ItemLijst.WisLijst();
      }

      /// <summary>
      /// Undoes the number marking on the underlying objects of the collected relation records and
      /// then empties the list. The list may hold both Kfbo and Fbo wrappers, and each entry is
      /// unwrapped by its runtime type.
      /// </summary>
      private static void OnMarkeerEnWisVirginZkDnXFBoLijstREUSE(AldeRenListVoorHergebruik<iDhDbZkXFBoRec> VirginZkDnXFBoLijstR)
      {
         var LZkRelListR=VirginZkDnXFBoLijstR.Lijst;
         for (int LIndex=0;LIndex<LZkRelListR.Count;LIndex++)
         {
            iDhDbZkXFBoRec LZkXFBoRec=LZkRelListR[LIndex];
            DhDbAlgObjectRec LAxFboRec;
            if (LZkXFBoRec is DhDbZkKfboRec)
            {
               LAxFboRec=((DhDbZkKfboRec)LZkXFBoRec).KfboRec;
            }
            else if (LZkXFBoRec is DhDbZkFboRec)
            {
               LAxFboRec=((DhDbZkFboRec)LZkXFBoRec).FboRec;
            }
            else
            {
               // Any other type only raises an assert; LAxFboRec stays null.
               DhDbLog.LogAssert(false, "MEMDBZS_PRPVRGNDN_CLASTP");
               LAxFboRec=null;// voor optimised build
            }

            LAxFboRec.OnMarkeerAlsGetal();
         }
         VirginZkDnXFBoLijstR.WisLijst();
      }

      /// <summary>
      /// Undoes the number marking of each collected BO and then empties the list. Three optional
      /// steps depend on the arguments: resetting the up-OR relation set, dropping BOs with no ebos
      /// left from their bot's list when a session is given, and stripping each BO's ebo set.
      /// </summary>
      private static void OnMarkeerEnWisVirginZkBoLijstREUSE(AldeRenListVoorHergebruik<DhDbZkBoRec> VirginZkBoLijstR, bool WisOokZkUpOrRecSet, bool StripOokZkBos, DhDbMemDbpZoekSessie MemDbZoekSessie)
      {
         var LZkRelListR = VirginZkBoLijstR.Lijst;
         for (int LIndex = 0; LIndex < LZkRelListR.Count; LIndex++)
         {
            var LZkBoRec = LZkRelListR[LIndex];
            LZkBoRec.BoRec.OnMarkeerAlsGetal();
            if (WisOokZkUpOrRecSet)
            {
               LZkBoRec.ZkUpOrRecSet.Reset1OpNRelatie();
            }
            // Without a session there is no bot list to clean, so BOs with zero ebos stay listed.
            if (LZkBoRec.AantalEbosInEboSet == 0 && MemDbZoekSessie != null)
            {
               var LMemDbZoekSessieBot = MemDbZoekSessie.MemDbpZoekSessieBotRow[(int)LZkBoRec.KlasseEnum - 1];
               LZkBoRec.VerwijderUitList(LMemDbZoekSessieBot.ZkBoRecList);
            }
            if (StripOokZkBos)
            {
               // After stripping, ZkEboRecSet is null for every BO in the list.
               LZkBoRec.ZkEboRecSet = null;
            }
         }
         VirginZkBoLijstR.WisLijst();
      }

      /// <summary>
      /// Undoes the number marking on the relations behind each collected record and then empties
      /// the list. DownPropagatie says which concrete type all entries have; a list of mixed types
      /// would fail the cast.
      /// </summary>
      private static void OnMarkeerEnWisVirginZkOirLijstREUSE(AldeRenListVoorHergebruik<iDhDbZkOirRec> VirginZkOirLijstR, bool DownPropagatie)
      {
         var LZkRelListR = VirginZkOirLijstR.Lijst;
         if (DownPropagatie)
         {
            for (int LIndex = 0; LIndex < LZkRelListR.Count; LIndex++)
            {
               var LZkDnOirRec = (DhDbZkDnOirRec)LZkRelListR[LIndex];
               LZkDnOirRec.OirRec.OnMarkeerAlsGetal();
            }
         }
         else
         {
            for (int LIndex = 0; LIndex < LZkRelListR.Count; LIndex++)
            {
               var LZkUpOirRec = (DhDbZkUpOirRec)LZkRelListR[LIndex];
               LZkUpOirRec.OirRec.OnMarkeerAlsGetal();
            }
         }
         VirginZkOirLijstR.WisLijst();
      }

      /// <summary>
      /// Overload for a list that may mix down and up records; each entry is unwrapped by its
      /// runtime type.
      /// </summary>
      private static void OnMarkeerEnWisVirginZkOirLijstREUSE(AldeRenListVoorHergebruik<iDhDbZkOirRec> VirginZkOirLijstR)
      {
         var LZkRelListR = VirginZkOirLijstR.Lijst;
         for (int LIndex = 0; LIndex < LZkRelListR.Count; LIndex++)
         {
            var LZkOirRecR = LZkRelListR[LIndex];
            DhDbOpbouwItemRelatieRec LOirRec;
            if (LZkOirRecR is DhDbZkDnOirRec)
            {
               LOirRec = ((DhDbZkDnOirRec)LZkOirRecR).OirRec;
            }
            else if (LZkOirRecR is DhDbZkUpOirRec)
            {
               LOirRec = ((DhDbZkUpOirRec)LZkOirRecR).OirRec;
            }
            else
            {
               // Any other type only raises an assert; LOirRec stays null.
               DhDbLog.LogAssert(false, "MEMDBZS_OMEWVZOLR_CLASTP");
               LOirRec=null;
            }
            LOirRec.OnMarkeerAlsGetal();
         }
         VirginZkOirLijstR.WisLijst();
      }
      #endregion


      /// <summary>
      /// Registers an ebo as a source of the virgin search. The ebo number comes from the cursor
      /// when one is given, else from EboNr. The ZkBo is fetched or created for the bot's class,
      /// and the ebo is added to it and put at the head of the bot's main list. The combined mark
      /// makes later propagation treat the ebo as a source already active in both directions, so
      /// MarkeerEboEnZetEboInNonVirginPropagatieWorkList never queues it. Both distances are zero.
      /// </summary>
      private void SlaVirginBronZkEboEnEvtZkBoOp(DhDbAlgObjectRec BoRec, int[] EboCursor, int EboNr, DhDbMemDbpZoekSessieBot MemDbZoekSessieBot)
      {
         ushort LEboNr;
         // With a null cursor EboNr is used as it is; either way the number is cast to ushort.
         if (EboCursor == null)
         {
            LEboNr = (ushort)EboNr;
         }
         else
         {
            LEboNr = (ushort)BoRec.GeefEboNrBijEboCursor(EboCursor);
         }
         bool LNewlyCreated;
         DhDbZkEboRec LZkEboRec = PakOfMaakZkBoRec(BoRec, MemDbZoekSessieBot.BotRec.KlasseBasisRec.KlasseEnum).VoegToeEbo(LEboNr, false, out LNewlyCreated);
         MemDbZoekSessieBot.MainZkEboRecList.Add2Head(LZkEboRec);
         LZkEboRec.Markeer(DhDbZkEboRec.M_DOWN_OR_UP_ACTIEF_OR_IS_BRON);
         LZkEboRec.AfstandDown = 0;
         LZkEboRec.AfstandUp = 0;
      }

      /// <summary>
      /// Builds the search result in two passes over all bots. The first pass, unless only marked
      /// merk ebos are wanted, adds up the ebos of the bots that take part and estimates DOs as
      /// ebos times deelobject types, and these totals size the BO and DO lists. The second pass
      /// adds one bot entry per bot, recording where that bot's BO, older-DO and searchable-item
      /// entries begin, and hands non-empty bots that take part to LeverBotZoekResultaatOp. After
      /// ZoekResultaatNetjesAfsluiten, the statistics logged and the asserts expect each list to
      /// hold one entry more than the counted results.
      /// </summary>
      private DhDbDatabaseZoekResultaat GeefZoekResultaatIntern(int DbPartitieIndex, bool AlleenGemarkeerdeBots, bool AlleenGemarkeerdeMerkEbos, bool MetOuderDos, bool MetZoekbareItems, string DbpStr)
      {
         var LZoekResultaat = new DhDbDatabaseZoekResultaat();
         LZoekResultaat.BotZoekRes = new System.Collections.Generic.List<DhDbZkBotZoekResultaat>(this.MemDbpZoekSessieBotRow.Length+1);
         int LEboZoekresAantal = 0;
         int LDoZoekresAantal = 0;
         // When only marked merk ebos are wanted the totals cannot be known in advance, so fixed
         // starting capacities are used.
         if (AlleenGemarkeerdeMerkEbos)
         {
            LZoekResultaat.BoZoekRes = new System.Collections.Generic.List<DhDbZkBoZoekResultaat>(32);
            LZoekResultaat.DoZoekRes = new System.Collections.Generic.List<DhDbZkDoZoekResultaat>(32*5);
         }
         else
         {
            for (int LBotIndex = 0; LBotIndex < this.MemDbpZoekSessieBotRow.Length; LBotIndex++)
            {
               DhDbMemDbpZoekSessieBot LZoekSessieBot = this.MemDbpZoekSessieBotRow[LBotIndex];
               if (LZoekSessieBot.MainZkEboRecList.Count != 0)
               {
                  bool LVerwerken;
                  if (AlleenGemarkeerdeBots)
                  {
                     LVerwerken = (LZoekSessieBot.Mark & DhDbMemDbpZoekSessieBot.M_BOT_DOET_MEE) != 0;
                  }
                  else
                  {
                     LVerwerken = true;
                  }
                  if (LVerwerken)
                  {
                     int LEbosInBot = LZoekSessieBot.MainZkEboRecList.Count;
                     LEboZoekresAantal += LEbosInBot;
                     // Example: 10 ebos in a bot with 4 deelobject types add 10 to the BO total
                     // and 40 to the DO total.
                     LDoZoekresAantal += LEbosInBot * LZoekSessieBot.BotRec.KlasseBasisRec.AantDeelobjectTypen;
                  }
               }
            }
            // The extra one in each capacity matches the count plus one that the asserts at the
            // end check.
            LZoekResultaat.BoZoekRes = new System.Collections.Generic.List<DhDbZkBoZoekResultaat>(LEboZoekresAantal + 1);
            LZoekResultaat.DoZoekRes = new System.Collections.Generic.List<DhDbZkDoZoekResultaat>(LDoZoekresAantal + 1);
         }
         // Fiatteerders are only collected when the session began with opbouw search; otherwise
         // the list stays null.
         if (this.ZoekSessie.BegonnenMetOpbouwZoeken)
         {
            LZoekResultaat.FiatteerdersRes = new System.Collections.Generic.List<System.Guid>(32);
         }
         else
         {
            LZoekResultaat.FiatteerdersRes = null;
         }

         // These start indices stay 0 when their lists are not requested.
         int LDoZoekresIndex = 0;
         int LZoekbareItemsIndex = 0;
         if (MetOuderDos)
         {
            LZoekResultaat.OuderDos = new System.Collections.Generic.List<DhDbZkDoZoekResultaat>(64);
         }
         else
         {
            LZoekResultaat.OuderDos = null;
         }
         if (MetZoekbareItems)
         {
            LZoekResultaat.ZoekbareItems = new System.Collections.Generic.List<DhDbZkItemZoekResultaat>(64);
         }
         else
         {
            LZoekResultaat.ZoekbareItems = null;
         }

         for (int LBotIndex = 0; LBotIndex < this.MemDbpZoekSessieBotRow.Length; LBotIndex++)
         {
            DhDbMemDbpZoekSessieBot LZoekSessieBot = this.MemDbpZoekSessieBotRow[LBotIndex];
            // An empty main list must go with the status Leeg or Virgin, and a non-empty one with
            // any other status.
            bool LEmpty = LZoekSessieBot.MainZkEboRecList.Count == 0;

            // Controle op leeg-administratie
            bool LEmptyM1 = LZoekSessieBot.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg
                         || LZoekSessieBot.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin;
            DhDbLog.LogAssert(LEmpty == LEmptyM1, "MEMDBZS_GFZKRESI_LEEGINFO");

            if (MetOuderDos)
            {
               LDoZoekresIndex = LZoekResultaat.OuderDos.Count;
            }
            if (MetZoekbareItems)
            {
               LZoekbareItemsIndex = LZoekResultaat.ZoekbareItems.Count;
            }
            // Every bot, even an empty or skipped one, gets an entry holding the current list
            // sizes as its start positions, so the entry's position in BotZoekRes equals the bot
            // index.
            DhDbZkBotZoekResultaat LBotZoekres =
               new DhDbZkBotZoekResultaat
               (
                  LZoekResultaat.BoZoekRes.Count,
                  LDoZoekresIndex,
                  LZoekbareItemsIndex
               );
            LZoekResultaat.BotZoekRes.Add(LBotZoekres);

            // Verwerking
            bool LVerwerken;
            if (AlleenGemarkeerdeBots)
            {
               LVerwerken = (LZoekSessieBot.Mark & DhDbMemDbpZoekSessieBot.M_BOT_DOET_MEE) != 0;
            }
            else
            {
               LVerwerken = true;
            }
            if (LVerwerken &&
                !LEmpty)
            {
               // The marked-ebo restriction only applies to bots with a MerkEigItem. Such a bot is
               // delivered only if it has marked ebos, and the restriction flag is then passed on.
               // Any other bot that takes part and is not empty is delivered in full.
               bool LTeVerwerkenBotZitEbos2 = LZoekSessieBot.BotRec.MerkEigItem != null;
               bool LVoldoetAanOpgelegdeDoAlleenOpmarkeringEisen =
                  AlleenGemarkeerdeMerkEbos && LTeVerwerkenBotZitEbos2;
               if (!LVoldoetAanOpgelegdeDoAlleenOpmarkeringEisen || (LZoekSessieBot.Mark & DhDbMemDbpZoekSessieBot.M_PROD_BOT_HEEFT_MARKED_EBOS) != 0)
                  this.LeverBotZoekResultaatOp
                  (
                     LZoekSessieBot,
                     DbPartitieIndex,
                     LVoldoetAanOpgelegdeDoAlleenOpmarkeringEisen,
                     LZoekResultaat,
                     DbpStr
                  );
            }
         }
         // The reusable scratch list used during delivery is emptied once all bots are done.
         EboHandlingReuseKladblokRow[(int)DhDbEboKladblokIndex.LeverZoekResultaatOp].Clear();
         
         ZoekResultaatNetjesAfsluiten(LZoekResultaat);
         string LOuderDoAantalStr;
         if (MetOuderDos)
         {
            // One is subtracted because each list holds one more entry than its real results.
            int LOuderDosAantal = LZoekResultaat.OuderDos.Count - 1;
            LOuderDoAantalStr = LOuderDosAantal.ToString();
         }
         else
         {
            // When a list was not requested, a fixed marker text is logged instead of a count.
            LOuderDoAantalStr = "quatano";
         }
         string LZkbrItemAantalStr;
         if (MetZoekbareItems)
         {
            int LZkbrItemenAantal = LZoekResultaat.ZoekbareItems.Count-1;
            LZkbrItemAantalStr = LZkbrItemenAantal.ToString();
         }
         else
         {
            LZkbrItemAantalStr = "quatano";
         }

         string LFiatAantalStr;
         if (this.ZoekSessie.BegonnenMetOpbouwZoeken)
         {
            LFiatAantalStr = (LZoekResultaat.FiatteerdersRes.Count-1).ToString();
         }
         else
         {
            LFiatAantalStr = "quatano";
         }

         DhDbLog.LogTrace
         (
            "MEMDBZS_GFZKRESI_STATS",
            DhDbLogSeverity.TraceOkay,
            "Zoekresultaat: " +
            "#BOT=" + (LZoekResultaat.BotZoekRes.Count - 1).ToString() +
            ",#EBO=" + (LZoekResultaat.BoZoekRes.Count - 1).ToString() +
            ",#DO=" + (LZoekResultaat.DoZoekRes.Count - 1).ToString() +
            ",#OuderDO=" + LOuderDoAantalStr +
            ",#ZkbrItm=" + LZkbrItemAantalStr +
            ",#Fiat=" + LFiatAantalStr +
            DbpStr
         );

         // One entry per bot plus the extra one gives Length plus one.
         DhDbLog.LogAssert(LZoekResultaat.BotZoekRes.Count == MemDbpZoekSessieBotRow.Length + 1, "MEMDBZS_GFZKRESI_CAPBOTLST");
         if (!AlleenGemarkeerdeMerkEbos)
         {
            // Only when the totals were counted in advance can the BO and DO list sizes be checked
            // against them.
            DhDbLog.LogAssert(LZoekResultaat.BoZoekRes.Count == LEboZoekresAantal + 1, "MEMDBZS_GFZKRESI_CAPEBOLST");
            DhDbLog.LogAssert(LZoekResultaat.DoZoekRes.Count == LDoZoekresAantal + 1, "MEMDBZS_GFZKRESI_CAPDOLST");
         }
         
         return LZoekResultaat;
      }
   }
}
