/*
 * Filters and reorganises the per-BOT lists of search EBOs (ZkEbo records) while a search session
 * narrows its results. For each BOT session, the EBOs sit in MainZkEboRecList, and the source
 * (Bron) EBOs form a block at its head. BronZkEboRecList describes that block: Next is its first
 * member, Prev its last and Count its size. The Virgin methods build or filter the EBOs with a
 * discriminator. The post-propagation methods reclassify each EBO through
 * Verwerk1EboAlsBronOfKandidaatNaPropagatieMetEvtCriteria, which moves new sources to the head.
 * PasBereikCriteriumToeVoorEenItem picks one of these paths from the BOT's search status and keeps
 * the session-wide EBO totals in step.
 */
using LorsaLin;
using DorviNo;
using static DorviNo.DhDbRelaties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Web.UI.WebControls;

namespace DhDbData.MemoryDb
{
  internal partial class DhDbMemDbpZoekSessie
  {
    //------------
    // Zoek-fase
    //------------

    private void NeemBoomNazatenMee(DhDbAlgObjectRec Deelobject, DhDbKlasseBasisRec DotKlaBasRec,
                                    List<DhDbAlgObjectRec> AlgObjectLijst, ref int AantActieveNazaten)
    {
      // Boomkinderen form a circular queue, so the walk stops when it comes back to the head item
      // rather than at null.
      for (DhDbQueueItem DOMBOOMKD = Deelobject.QOmvatBoomkinderen.Next; DOMBOOMKD != DOMBOOMKD.QHead; DOMBOOMKD = DOMBOOMKD.Next)
      {
        DhDbAlgObjectRec KindObject = (DhDbAlgObjectRec)DOMBOOMKD.Data;
        DhDbLog.LogAssert(KindObject.AlgObjectType == DhDbAlgObjectType.Deelobject, "MEMDBZS_NMBNAZAAT_NOTADO");
        DhDbLog.LogAssert(DotKlaBasRec.Id == KindObject.KlasseId, "MEMDBZS_NMBNAZAAT_DOTERR");
        // The child is counted and descended into only when MarkeerAlsNodig returns true, so a
        // child for which it returns false contributes neither itself nor its subtree. The ref
        // counter accumulates across all recursion levels.
        if (KindObject.MarkeerAlsNodig(1u, AlgObjectLijst))
        {
          AantActieveNazaten++;
          NeemBoomNazatenMee(KindObject, DotKlaBasRec, AlgObjectLijst, ref AantActieveNazaten);
        }
      }
    } // NeemBoomNazatenMee

    /// <summary>
    /// Enumerates the EBOs of every bouwobject that reaches this Do through a deelobject relation
    /// and stores each passing EBO as a virgin source. The cursor array is shared scratch space and
    /// is overwritten for every BO.
    /// </summary>
    private void VerwerkEboCriteriumDoPositiefVoorVirgin(
                    DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
                    DhDbAlgObjectRec DoRec,
                    byte DotIndex,
                    int[] EboPermutatie,
                    int[] EboCursorREUSE,
                    DhDbEboCursorNlsfbDiscriminatorRec EboCursorNlsfbDiscriminatorRec)
    {
      // A Do without a deelobject-relation queue yields no EBOs and leaves the BOT session
      // unchanged.
      if (DoRec.QOmvatDeelobjectRelaties != null)
      {
        bool NegeerEboDiscriminator = (EboCursorNlsfbDiscriminatorRec == null);

        // Each relation's item owner gives the BOT item relation, and that relation names the
        // bouwobject (BO) whose EBOs are walked.
        for (DhDbQueueItem DOTERDO = DoRec.QOmvatDeelobjectRelaties.Next; DOTERDO != DOTERDO.QHead; DOTERDO = DOTERDO.Next)
        {
          DhDbDeelobjectRelatieRec BoInDotRec = (DhDbDeelobjectRelatieRec)DOTERDO.Data;
          // The queue item's Owner is cast to the item-relation type, so the relation must be
          // owned by a DhDbDeelobjectItemRelatieRec.
          DhDbDeelobjectItemRelatieRec BotRec = (DhDbDeelobjectItemRelatieRec)BoInDotRec.QDeelobjectItemRelatieOwnerRef.Owner;
          DhDbAlgObjectRec BoRec = BotRec.HoortBijBouwobject;
          if (BoRec.KanAlsBoOptredenBijHetZoeken() && ZoekSessie.BoPopIsOkMbtSkipArchiefBosSetting(BoRec.Populariteit))
          {
            // When GeefEersteEbo returns false, this BO has no EBO to walk and is skipped
            // entirely.
            bool EboTeVerwerken = BoRec.GeefEersteEbo(EboCursorREUSE, false);
            if (EboTeVerwerken)
            {
              // The Do is pinned into the cursor at DotIndex only after GeefEersteEbo has filled
              // it. GeefVolgendeEbo later receives that same DotIndex along with the permutation.
              DoRec.ZetDoVastInEbo(EboCursorREUSE, DotIndex, BoInDotRec);
              do
              {
                // A null discriminator means every enumerated EBO is stored. Index -1 is passed
                // unchanged to SlaVirginBronZkEboEnEvtZkBoOp.
                if (NegeerEboDiscriminator || EboCursorNlsfbDiscriminatorRec.EboVoldoet(BoRec, EboCursorREUSE))
                  SlaVirginBronZkEboEnEvtZkBoOp(BoRec, EboCursorREUSE, -1, MemDbZoekSessieBot);
                // Advances the cursor using the permutation prepared by the caller. The loop ends
                // when no further EBO is produced.
                EboTeVerwerken = BoRec.GeefVolgendeEbo(EboCursorREUSE, EboPermutatie, DotIndex);
              } while (EboTeVerwerken);
            }
          } // if
        } // for
      } // if
    } // VerwerkEboCriteriumDoPositiefVoorVirgin

    /// <summary>
    /// Builds one EBO permutation for the Do type DotRec and runs the virgin positive criterion
    /// over DoList[LoDoIndex..HiDoIndex]; both bounds are inclusive. Every Do in the range shares
    /// the permutation and cursor from scratch row 0.
    /// </summary>
    private void VerwerkEboCriteriumDosPositiefVoorVirgin(
                    DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
                    DhDbKlasseRec DotRec,
                    List<DhDbAlgObjectRec> DoList,
                    int LoDoIndex,
                    int HiDoIndex,
                    DhDbEboCursorNlsfbDiscriminatorRec EboCursorNlsfbDiscriminatorRec)
    {
      /* Initialiseer default permutatie */

      DhDbKlasseBasisRec DotBasis = DotRec.KlasseBasisRec;
      byte DotIndex = DotBasis.DotInBotItemIdVolgNr;
      // LastIndex is the highest Do-type slot of the BOT. For example, 4 deelobject types give
      // LastIndex 3.
      byte LastIndex = (byte)(DotBasis.BotKlasseBasisRec.AantDeelobjectTypen - 1);
      DhDbEboHandlingKladblok _EboHandlingReuseKladblok = EboHandlingReuseKladblokRow[0];
      int[] EboPermutatie = _EboHandlingReuseKladblok.EboPermutatie;

      // From here the permutation array is rewritten in place, so any earlier contents of this
      // scratch row are discarded.
      DhDbAlgObjectRec.ZetDefaultPermutatie(EboPermutatie);

      // Swaps DotIndex with the last slot. For example, starting from [0,1,2,3] with DotIndex 1,
      // this gives [0,3,2,1]. When DotIndex already is the last slot, no swap is needed.
      if (DotIndex != LastIndex) // zo ja, dan onder niet dubbel verplaatssen
      {
        EboPermutatie[LastIndex] = DotIndex;
        EboPermutatie[DotIndex] = LastIndex;
      }

      /* Als kenmerk-Dot verderop in permuatie zit, verwissel per saldo met 1-ste positie */

      if (DotRec.KenmerkDot != null)
      {
        // The kenmerk Dot is moved to position 0 of the permutation, unless it is the Dot itself
        // or already sits there.
        byte KenmerkDotIndex = DotRec.KenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
        if (KenmerkDotIndex != DotIndex)
        {
          // After the first swap, a kenmerk type that was at LastIndex now lives at position
          // DotIndex. Continuing the example with kenmerk 3: position 1 is swapped with 0, giving
          // [3,0,2,1].
          if (KenmerkDotIndex == LastIndex)
            KenmerkDotIndex = DotIndex;
          // Index 0 means the kenmerk type already leads the permutation, so no swap is made.
          if (KenmerkDotIndex != 0)
          {
            int SwapObj2 = EboPermutatie[0];
            EboPermutatie[0] = EboPermutatie[KenmerkDotIndex];
            EboPermutatie[KenmerkDotIndex] = SwapObj2;
          }
        }
      }

      /* Wijs Do-Vast alle BoRecord(s) toe */

      for (int Index = LoDoIndex; Index <= HiDoIndex; Index++)
      {
        // The same cursor array is handed to every Do, so each call overwrites the previous cursor
        // state.
        DhDbAlgObjectRec DoRec = DoList[Index];
        VerwerkEboCriteriumDoPositiefVoorVirgin(MemDbZoekSessieBot, DoRec, DotIndex, EboPermutatie, _EboHandlingReuseKladblok.EboCursor, EboCursorNlsfbDiscriminatorRec);
      } // for

      // We hebben nog steeds alleen Bron-EBOs.
      MemDbZoekSessieBot.MainZkEboRecList.CopyNaarOpenList(MemDbZoekSessieBot.BronZkEboRecList);
    } // VerwerkEboCriteriumDosPositiefVoorVirgin

    /// <summary>
    /// Removes every EBO in the main list that fails the discriminator, together with its BO once
    /// that BO has no EBOs left. Afterwards, the source list again mirrors the whole main list.
    /// </summary>
    private void VerwerkEboCriteriumVoorVirginMetCriteria(DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
                                                          iDhDbEboDiscriminatorRec EboDiscriminatorRec)
    {
      /* EBOs:Virgin+NietVoldoen->Verwijder anders: -->Bron */

      DhDbZkEboRec BeginEbo;
      BeginEbo = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec;
      while (BeginEbo != null)
      {
        // A passing EBO stays where it is, and the walk simply moves on.
        if (EboDiscriminatorRec.EboVoldoet(BeginEbo))
        {
          BeginEbo = BeginEbo.Next as DhDbZkEboRec;
        }
        else
        {
          /* Verwijder EBO uit het geheel. Ga verder bij volgend element. */

          DhDbZkEboRec SterfEbo = BeginEbo;
          // The EBO's slot in its BO is cleared and the BO's count lowered. For example, a BO with
          // 2 EBOs drops to 1 and stays in ZkBoRecList; at 0 it is removed.
          DhDbZkBoRec SterfBo = SterfEbo.ZkBoRec;
          SterfBo.ZkEboRecSet[SterfEbo.EboNr] = null;
          SterfBo.AantalEbosInEboSet--;

          if (SterfBo.AantalEbosInEboSet == 0)
          {
            SterfBo.VerwijderUitList(MemDbZoekSessieBot.ZkBoRecList);
          }

          SterfEbo.ZkBoRec = null;

          // Next is read before VerwijderUitList so the walk continues from the removed EBO's
          // successor.
          BeginEbo = BeginEbo.Next as DhDbZkEboRec;
          SterfEbo.VerwijderUitList(MemDbZoekSessieBot.MainZkEboRecList);
        }
      } // while

      // We hebben nog steeds alleen Bron-EBOs.
      MemDbZoekSessieBot.MainZkEboRecList.CopyNaarOpenList(MemDbZoekSessieBot.BronZkEboRecList);
    } // VerwerkEboCriteriumVoorVirginMetCriteria

    /// <summary>
    /// Reclassifies every EBO after propagation. Discriminator-passing EBOs become sources and are
    /// gathered at the head of the main list; all others become candidates.
    /// </summary>
    private void VerwerkEboCriteriumNaPropagatie(DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
                                                 iDhDbEboDiscriminatorRec EboDiscriminatorRec)
    {
      /* Wijs nu EBO-types toe (alle zijn nog op 'InDubbel', dit is tijdelijk noodzakelijk gebleken),
         maar vewijder de niet-Bron EBOs eerst (want ook BovenEBOs).   */

      bool TotNuToeAllemaalBronnen = true;
      // Clear must come first because the per-EBO helper rebuilds Prev and Count from scratch.
      MemDbZoekSessieBot.BronZkEboRecList.Clear();
      DhDbZkEboRec Ptr = (DhDbZkEboRec)MemDbZoekSessieBot.MainZkEboRecList.Next;
      while (Ptr != null)
      {
        bool WordBron = EboDiscriminatorRec.EboVoldoet(Ptr);
        Verwerk1EboAlsBronOfKandidaatNaPropagatieMetEvtCriteria(WordBron, ref Ptr, ref TotNuToeAllemaalBronnen, true, MemDbZoekSessieBot);
      } // while

      // With at least one source, Next is set to the main list's head, which now begins the source
      // block. With none, the list stays cleared.
      if (MemDbZoekSessieBot.BronZkEboRecList.Count != 0)
      {
        MemDbZoekSessieBot.BronZkEboRecList.Next = MemDbZoekSessieBot.MainZkEboRecList.Next;
      }
    } // VerwerkEboCriteriumNaPropagatie

    /// <summary>
    /// Like VerwerkEboCriteriumNaPropagatie, but the source decision comes from the EBO's mark
    /// bits, and discriminator failures are deleted. Optionally, only the current source block is
    /// walked.
    /// </summary>
    private void VerwerkNegDoEboCriteriumNaPropagatieMetEvtCriteria_OLD(bool DoeAlleenBronZkEboList,
                                                                        bool NaPropagatie,
                                                                        DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
                                                                        iDhDbEboDiscriminatorRec EboDiscriminatorRec)
    {
      /* Ter zake: VerwerkEboCriteriumNaPropagatie */

      DhDbZkEboRec EindEbo;
      if (DoeAlleenBronZkEboList)
      {
        if (MemDbZoekSessieBot.BronZkEboRecList.Count == 0)
        {
          return;
        }
        else
        {
          // The end point is the EBO just after the last source, so the loop covers exactly the
          // source block. It must be read before the Clear below resets Prev.
          EindEbo = MemDbZoekSessieBot.BronZkEboRecList.Prev.Next as DhDbZkEboRec;
        }
      }
      else
      {
        EindEbo = null;
      }

      /* EBOs:Natopropagatie?Mark&0x8:Mark&0x9+NietVoldoen->Verwijder anders: -->InDubbel */
      ushort MarkMask;
      // An EBO becomes a source only when all mask bits are set. For example, Mark 8 passes mask 8
      // but fails mask 9.
      if (NaPropagatie)
        MarkMask = 8;
      else
        MarkMask = 9;

      int DeletedEboNr = 0;
      // Deletion logging continues only while MaakLoggingVoorDeletedEbo keeps returning true.
      // DeletedEboNr numbers the logged deletions.
      bool MaakDeletedLogging = LOG_DELETED_EBOS_BIJ_ZOEKEN;

      bool TotNuToeAllemaalBronnen = true;
      // A null discriminator treats every EBO as good, so then nothing is deleted and only the
      // mark bits decide.
      MemDbZoekSessieBot.BronZkEboRecList.Clear();
      DhDbZkEboRec Ptr = (DhDbZkEboRec)MemDbZoekSessieBot.MainZkEboRecList.Next;
      while (Ptr != EindEbo)
      {
        bool IsGoedeEbo;
        if (EboDiscriminatorRec == null)
        {
          IsGoedeEbo = true;
        }
        else
        {
          IsGoedeEbo = EboDiscriminatorRec.EboVoldoet(Ptr);
        }

        if (IsGoedeEbo)
        {
          bool WordBron = (Ptr.Mark & MarkMask) == MarkMask;
          Verwerk1EboAlsBronOfKandidaatNaPropagatieMetEvtCriteria(WordBron, ref Ptr, ref TotNuToeAllemaalBronnen, NaPropagatie, MemDbZoekSessieBot);
        }
        else
        {
          /* Verwijder EBO uit het geheel. Ga verder bij volgend element. */

          DhDbZkEboRec SterfEbo = Ptr;
          // The walk advances before the EBO is unlinked from the main list. Its BO and Fiat links
          // are then handled in VernietigEbo_OLD.
          Ptr = Ptr.Next as DhDbZkEboRec;
          SterfEbo.VerwijderUitList(MemDbZoekSessieBot.MainZkEboRecList);

          if (MaakDeletedLogging)
          {
            MaakDeletedLogging = SterfEbo.MaakLoggingVoorDeletedEbo(ref DeletedEboNr);
          }

          // Removes the EBO from its BO and detaches it from both Fiat sets, marking the neighbour
          // EBOs as it does so.
          VernietigEbo_OLD(SterfEbo, MemDbZoekSessieBot);
        }
      } // while

      if (MemDbZoekSessieBot.BronZkEboRecList.Count != 0)
      {
        MemDbZoekSessieBot.BronZkEboRecList.Next = MemDbZoekSessieBot.MainZkEboRecList.Next;
      }
    } // VerwerkNegDoEboCriteriumNaPropagatieMetEvtCriteria_OLD

    /// <summary>
    /// Detaches a removed EBO from its BO and from the EBOs linked above and below it through Fiat
    /// records, marking those neighbours. The marks differ depending on whether the BO's class is
    /// Fiat.
    /// </summary>
    private void VernietigEbo_OLD(DhDbZkEboRec SterfEbo, DhDbMemDbpZoekSessieBot MemDbZoekSessieBot)
    {
      ushort MarkeerAndereKantVol;
      ushort MarkeerZelfVol;
      // For Fiat BOs, both neighbours get the same mark. Otherwise, the EBO above gets M_BOVENBUUR
      // and the EBO below gets M_ONDERBUUR.
      if (SterfEbo.ZkBoRec.KlasseEnum == DhDbKlasseEnum.Fiat)
      {
        MarkeerAndereKantVol = DhDbZkEboRec.M_BUUR_VAN_DELETED_BED_EBO;
        MarkeerZelfVol = DhDbZkEboRec.M_BUUR_VAN_DELETED_BED_EBO;
      }
      else
      {
        MarkeerAndereKantVol = DhDbZkEboRec.M_BOVENBUUR_VAN_DELETED_PROD_EBO;
        MarkeerZelfVol = DhDbZkEboRec.M_ONDERBUUR_VAN_DELETED_PROD_EBO;
      }

      /* Hier niet conflicteren met aanroepen in zelfde iteratie */

      /* Wijs EBO toe aan Empty */

      DhDbZkBoRec SterfBo = SterfEbo.ZkBoRec;
      SterfBo.AantalEbosInEboSet--;
      // The count always drops, but the EBO-set slot is cleared only while ZkBosZijnGestript is
      // false.
      if (!ZkBosZijnGestript)
      {
        SterfBo.ZkEboRecSet[SterfEbo.EboNr] = null;
      }

      if (SterfBo.AantalEbosInEboSet == 0)
      {
        SterfBo.VerwijderUitList(MemDbZoekSessieBot.ZkBoRecList);
      }

      /* Zelfde principe als tijdens zoeken: Markeer EBO aan de kant van de FIAT, verwijder dan de FIAT. */

      for (int i = 0; i < SterfEbo.BovenFiatSet.Count; i++)
      {
        // The above-neighbour may be null; then neither a mark nor a relation removal happens for
        // that Fiat.
        AldeRenZkFiatRec BoFiatRec = (AldeRenZkFiatRec)SterfEbo.BovenFiatSet.MemberRow[i];
        DhDbZkEboRec BovenEbo = (DhDbZkEboRec)BoFiatRec.OwnerBovenEbo.Owner;
        if (BovenEbo != null)
        {
          BovenEbo.Markeer(MarkeerAndereKantVol);
          BoFiatRec.OwnerBovenEbo.Remove1OpNOp1Relatie(BoFiatRec, AldeRenZkFiatRec.IF_FIAT_BOVENEBO_IFNR, DhDbZkEboRec.IF_EBO_ONDERFIAT_IFNR);
        }
      }

      // Each below-neighbour is dereferenced without a null check, so every Fiat in OnderFiatSet
      // must have an owning EBO below.
      for (int i = 0; i < SterfEbo.OnderFiatSet.Count; i++)
      {
        AldeRenZkFiatRec BiFiatRec = (AldeRenZkFiatRec)SterfEbo.OnderFiatSet.MemberRow[i];
        DhDbZkEboRec OnderEbo = (DhDbZkEboRec)BiFiatRec.OwnerOnderEbo.Owner;
        OnderEbo.Markeer(MarkeerZelfVol);
        BiFiatRec.OwnerOnderEbo.Remove1OpNOp1Relatie(BiFiatRec, AldeRenZkFiatRec.IF_FIAT_ONDEREBO_IFNR, DhDbZkEboRec.IF_EBO_BOVENFIAT_IFNR);
      }
    } // VernietigEbo_OLD

    /// <summary>
    /// Detaches an EBO from its BO and from both Fiat sets without marking neighbours. The BOT
    /// session is found from the BO's class instead of being passed in.
    /// </summary>
    private void VernietigEbo(DhDbZkEboRec SterfEbo)
    {
      /* Hier niet conflicteren met aanroepen in zelfde iteratie */

      /* Wijs EBO toe aan Empty */

      DhDbZkBoRec SterfBo = SterfEbo.ZkBoRec;
      SterfBo.AantalEbosInEboSet--;
      // The EBO's slot in its BO is nulled only while ZkBosZijnGestript is false. The count drops
      // in every case.
      if (!ZkBosZijnGestript)
      {
        SterfBo.ZkEboRecSet[SterfEbo.EboNr] = null;
      }

      if (SterfBo.AantalEbosInEboSet == 0)
      {
        // The BOT row is indexed by the class enum value minus one, so enum value 1 maps to slot
        // 0.
        DhDbMemDbpZoekSessieBot BotSessie = MemDbpZoekSessieBotRow[(int)SterfBo.KlasseEnum - 1];
        SterfBo.VerwijderUitList(BotSessie.ZkBoRecList);
      }

      /* 2018-08-19: versimpeling, we zijn geen tracks meer om te ontdubbelen */

      for (int i = 0; i < SterfEbo.BovenFiatSet.Count; i++)
      {
        AldeRenZkFiatRec BoFiatRec = (AldeRenZkFiatRec)SterfEbo.BovenFiatSet.MemberRow[i];
        DhDbZkEboRec BovenEbo = (DhDbZkEboRec)BoFiatRec.OwnerBovenEbo.Owner;
        if (BovenEbo != null)
        {
          BoFiatRec.OwnerBovenEbo.Remove1OpNOp1Relatie(BoFiatRec, AldeRenZkFiatRec.IF_FIAT_BOVENEBO_IFNR, DhDbZkEboRec.IF_EBO_ONDERFIAT_IFNR);
        }
      }

      for (int i = 0; i < SterfEbo.OnderFiatSet.Count; i++)
      {
        AldeRenZkFiatRec BiFiatRec = (AldeRenZkFiatRec)SterfEbo.OnderFiatSet.MemberRow[i];
        DhDbZkEboRec OnderEbo = (DhDbZkEboRec)BiFiatRec.OwnerOnderEbo.Owner;
        BiFiatRec.OwnerOnderEbo.Remove1OpNOp1Relatie(BiFiatRec, AldeRenZkFiatRec.IF_FIAT_ONDEREBO_IFNR, DhDbZkEboRec.IF_EBO_BOVENFIAT_IFNR);
      }
    } // VernietigEbo

    /// <summary>
    /// Classifies one EBO as source or candidate and advances Ptr to the next EBO to visit. It
    /// keeps the source block contiguous at the head of the main list, with BronZkEboRecList.Prev
    /// as its tail.
    /// </summary>
    private void Verwerk1EboAlsBronOfKandidaatNaPropagatieMetEvtCriteria(
                    bool WordBron,
                    ref DhDbZkEboRec Ptr,
                    ref bool TotNuToeAllemaalBronnen,
                    bool NaPropagatie,
                    DhDbMemDbpZoekSessieBot MemDbZoekSessieBot)
    {
      // Bit 1 must be read before OnMarkeer(7) touches the low three mark bits. IsoToegang then
      // decides whether the distances are reset below.
      bool IsoToegang = (Ptr.Mark & 1) != 0;
      Ptr.OnMarkeer(7);

      if (WordBron)
      {
        Ptr.Markeer(1);
        if (ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie)
        {
          // The non-short-circuit | evaluates both operands. Distances are zeroed after
          // propagation, or for an EBO that did not have bit 1 set.
          if (NaPropagatie | !IsoToegang)
          {
            Ptr.AfstandDown = 0;
            Ptr.AfstandUp = 0;
          }
        }

        // While every EBO so far was a source, this one is already adjacent to the block, so it
        // only becomes the new tail.
        if (TotNuToeAllemaalBronnen)
        {
          MemDbZoekSessieBot.BronZkEboRecList.Prev = Ptr;
          Ptr = Ptr.Next as DhDbZkEboRec;
        }
        else
        {
          DhDbZkEboRec WordBronEbo = Ptr;

          // Prev van BronList: volgens mij itt BronList.Prev ook reeds in BronList.Next
          if (MemDbZoekSessieBot.BronZkEboRecList.Prev == null)
          {
            // When no source was seen before, this first moved EBO becomes the tail. Later sources
            // are added at the head in front of it, so Prev keeps pointing at the tail.
            MemDbZoekSessieBot.BronZkEboRecList.Prev = WordBronEbo;
          }

          // Ptr advances before the move, so the EBO placed at the head is not visited again.
          // Example: [A src, B no, C src] ends as [C, A, B], with Prev = A and Count 2.
          Ptr = Ptr.Next as DhDbZkEboRec;
          WordBronEbo.VerwijderUitList(MemDbZoekSessieBot.MainZkEboRecList);
          MemDbZoekSessieBot.MainZkEboRecList.Add2Head(WordBronEbo);
        }

        MemDbZoekSessieBot.BronZkEboRecList.Count++;
      }
      else
      {
        TotNuToeAllemaalBronnen = false;
        // Candidate distances become 255 after propagation, or when bit 1 was set. Either way,
        // AfstandenOpnieuwBepalenNaVirginPropagatie must be on.
        if (ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie && (NaPropagatie | IsoToegang))
        {
          Ptr.AfstandDown = 255;
          Ptr.AfstandUp = 255;
        }
        Ptr = Ptr.Next as DhDbZkEboRec;
      }
    } // Verwerk1EboAlsBronOfKandidaatNaPropagatieMetEvtCriteria

    /// <summary>
    /// Re-evaluates EBOs with NaPropagatie false: either the source block (VerwerkBronEbos) or
    /// everything after it. The evaluated range is reclassified with the per-EBO helper.
    /// </summary>
    private void VerwerkEboCriteriumVoorPosNegCriteriaActief(
                    bool VerwerkBronEbos,
                    DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
                    iDhDbEboDiscriminatorRec EboDiscriminatorRec)
    {
      /* VerwerkEboCriterium */

      /* Wijs nu EBO-types toe (alle zijn nog op 'InDubbel', dit is tijdelijk noodzakelijk gebleken),
       * maar vervijder de niet-Bron EBOs eerst (want ook BovenEBOs).
       */

      DhDbZkEboRec EindEbo;
      DhDbZkEboRec BeginEbo;

      // Both bounds are computed before the Clear below, which would otherwise lose the old
      // block's tail.
      if (VerwerkBronEbos)
      {
        BeginEbo = (DhDbZkEboRec)MemDbZoekSessieBot.MainZkEboRecList.Next;
        // Dereferences BronZkEboRecList.Prev, so this branch needs at least one source.
        // PasBereikCriteriumToeVoorEenItem checks Count before calling it.
        EindEbo = MemDbZoekSessieBot.BronZkEboRecList.Prev.Next as DhDbZkEboRec;
      }
      else
      {
        // Without sources, the non-source part is the whole list. Otherwise it starts just after
        // the block's tail and runs to the end.
        if (MemDbZoekSessieBot.BronZkEboRecList.Count == 0)
        {
          BeginEbo = (DhDbZkEboRec)MemDbZoekSessieBot.MainZkEboRecList.Next;
        }
        else
        {
          BeginEbo = MemDbZoekSessieBot.BronZkEboRecList.Prev.Next as DhDbZkEboRec;
        }
        EindEbo = null;
      }
      DhDbLog.LogAssert(BeginEbo != null, "MEMDBZS_VECVPNCA_NOVWEBO");

      bool TotNuToeAllemaalBronnen = true;
      // Only EBOs inside the chosen range are walked, yet the source list is reset as a whole and
      // rebuilt from them alone.
      MemDbZoekSessieBot.BronZkEboRecList.Clear();

      while (BeginEbo != EindEbo)
      {
        bool WordBron = EboDiscriminatorRec.EboVoldoet(BeginEbo);
        Verwerk1EboAlsBronOfKandidaatNaPropagatieMetEvtCriteria(WordBron, ref BeginEbo, ref TotNuToeAllemaalBronnen, false/*niet NaPropagatie*/, MemDbZoekSessieBot);
      } // while

      if (MemDbZoekSessieBot.BronZkEboRecList.Count != 0)
      {
        MemDbZoekSessieBot.BronZkEboRecList.Next = MemDbZoekSessieBot.MainZkEboRecList.Next;
      }
    } // VerwerkEboCriteriumVoorPosNegCriteriaActief

    /// <summary>
    /// Applies one bereik criterion to the BOT that owns the pivot class. The BOT's search status
    /// chooses between emptying, filtering or reclassifying its EBOs, and the session totals and
    /// the ZoekPartStr trace are updated along the way.
    /// </summary>
    private void PasBereikCriteriumToeVoorEenItem(DhDbKlasseBasisRec PivotKlaBasRec,
                                                  Guid ZoekEigItemId,
                                                  DhBereikRegel NewBereikCriterium,
                                                  Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHashREUSE,
                                                  string DbpStr,
                                                  ref string ZoekPartStr)
    {
      /* Bij de aanroep VerwerkZElEboCriterium mag (nog) niet gelden (als dat wel kan, hoef ik geen 2-fase);
       * (BereikRegel + ZoekEigenschap --> Zoektabel + Trackgraaf/Zoekgraaf(=bronEBOs)) -->
       * ZoektabelMetLocaties + #BronnenIetsNuOk + VanafWaardenNratSetAllemaalNuOk;
       * *Moet* zijn (omdat BereikUpdNewRelatiebovj toch die EBOs gat toewijst):
       * BereikRegel + ZoekEigenschap --> ZoektabelMetLocaties.
       */
      /* Het object met ObjectId pivotobjId is per definitie de Paraobject[NewBereikCriterium.VanReferentieItemParaObjIndex in het object
       * met ParaObjectIndex ParaObjIndex. Synoniem:
       * Paraobject[NewBereikCriterium.VanReferentieItemParaObjIndex] = ObjectId(Eigenschap4.Ankerklasse);
       */

      DhDbKlasseEnum PivotKlasseEnum;
      // A bouwobject pivot is handled through its BOT class. Other class types use their own enum.
      if (PivotKlaBasRec.KlasseType == DhDbKlasseType.Bouwobject)
      {
        PivotKlasseEnum = PivotKlaBasRec.BotKlasseBasisRec.KlasseEnum;
      }
      else
      {
        PivotKlasseEnum = PivotKlaBasRec.KlasseEnum;
      }

      // The BOT row is indexed by the class enum value minus one.
      DhDbMemDbpZoekSessieBot BotSessie = MemDbpZoekSessieBotRow[((int)PivotKlasseEnum) - 1];
      // An empty BOT has nothing left to filter, so the method returns without touching totals or
      // ZoekPartStr.
      if (BotSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
      {
        DhDbLog.LogTrace("MEMDBZS_PBRCRTTE_BOTLEEG", DhDbLogSeverity.DhDbDebug200, "BOT " + PivotKlasseEnum.ToString() + " is al leeg" + DbpStr);
        return;
      }
      else if (BotSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin)
      {
        // The Virgin and NegatiefCriteriaActief statuses only raise an assertion here; execution
        // continues into the switch.
        DhDbLog.LogAssert(false, "MEMDBZS_PBRCRTTE_VRGNBRCRT");
      }
      else if (BotSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief)
      {
        DhDbLog.LogAssert(false, "MEMDBZS_PBRCRTTE_NCABRCRT");
      }
      DhDbItemRec EigItemRec;
      MemDbpManager.ItemSet.DHash.TryGetValue(ZoekEigItemId, out EigItemRec);

      // An unknown item sets NewIncBowCriterium to false, which routes every status to its path
      // without a discriminator.
      bool NewIncBowCriterium = EigItemRec != null;
      if (!NewIncBowCriterium)
      {
        ZoekPartStr += "," + "[" + ZoekEigItemId.ToString() + "=NietGevonden]";
        DhDbLog.LogTrace("MEMDBZS_PBRCRTTE_ITNTFND", DhDbLogSeverity.DhDbDebug200, "EigItem niet gevonden: " + ZoekEigItemId.ToString() + DbpStr);
      }
      else
      {
        ZoekPartStr += "," + EigItemRec.MaakItemStr(false, true);
        DhDbLog.LogAssert(EigItemRec.ItemType == DhDbItemType.Eigenschap, "MEMDBZS_PBRCRTTE_ITMNOTEIG");
        DhDbLog.LogAssert(EigItemRec.ItemContainerEigenschap != null, "MEMDBZS_PBRCRTTE_NOICEIG");
        DhDbLog.LogAssert(EigItemRec.HoortBijKlasse.KlasseBasisRec.KlasseEnum == PivotKlaBasRec.KlasseEnum, "MEMDBZS_PBRCRTTE_KLASNEQ");

        // Het BC-van moet dus passen op de AO waarvoor we het zoeken hebben gedefinieerd.
        bool BCVanMatchAanBot;
        // True when the match succeeds or when the out value BCVanMatchAanBot comes back false.
        // Only when the match fails while BCVanMatchAanBot is true does the item take the same
        // path as an unknown one.
        NewIncBowCriterium = EigItemRec.GeefItemContainerEigEvalInfo().IcEigenschapEvalInfo.MatchBereikCriteriumAanBereikMetKategorie(NewBereikCriterium, false /*Nog niet gedefinieerd: GeregistreerdVanlosEval*/, LorsaLin.eBereikKategorie.DhAbsoluut, null, null, out BCVanMatchAanBot) || BCVanMatchAanBot == false;
      } // else
      int TotAantEbosVoorBot = BotSessie.MainZkEboRecList.Count;
      int TotAantBronEbosVoorBot = BotSessie.BronZkEboRecList.Count;
      DhDbEboBereikDiscriminatorRec EboBereikDiscriminatorRec = null;
      // The discriminators built below reuse this scratch row and the shared evaluation
      // dictionary, so these hold only transient state.
      DhDbAlgObjectRec[] EboDoRecRowREUSE = EboHandlingReuseKladblokRow[(int)DhDbEboKladblokIndex.PasBereikCriteriumToe].EboDoRecRow;
      // The status before the switch is kept because the Gepropageerd branch changes it, and the
      // consistency log reports the original.
      DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum ORG_BootStat = BotSessie.BotZoekStatus;
      switch (BotSessie.BotZoekStatus)
      {
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:

          DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria, "MEMDBZS_PBRCRTTE_ZSSTTSVMC");

          // On this path the BOT is emptied outright, and its EBOs are subtracted from the session
          // total.
          if (NewIncBowCriterium == false) // Class-M => BereikCriterium zelfde als eerder: Hoeft dus niet opnieuw te worden bepaald.
          {
            if (BotSessie.MainZkEboRecList.Count != 0)
            {
              TotaalAantalEbos -= BotSessie.MainZkEboRecList.Count;
              BotSessie.MaakLeeg();
            }
          }
          else
          {
            // The total is first reduced by the full count and then increased by the survivors.
            // For example, 10 EBOs with 3 failing leave the total 3 lower.
            if (BotSessie.MainZkEboRecList.Count != 0)
            {
              TotaalAantalEbos -= BotSessie.MainZkEboRecList.Count;

              /* MaakEbosInBotOfZkBot (VIRG, vee w/ Zoek-Eigenschap=BC) */

              EboBereikDiscriminatorRec = new DhDbEboBereikDiscriminatorRec(MemDbpManager, EigItemRec, NewBereikCriterium,
                                                                            MatchAlsSubString: false, ToetsSoortDoOpMarkering: false,
                                                                            BotRec: BotSessie.BotRec, Ao2EvalInfoDHash: Ao2EvalInfoDHashREUSE,
                                                                            EboDoRecRowREUSE: EboDoRecRowREUSE);

              VerwerkEboCriteriumVoorVirginMetCriteria(BotSessie, EboBereikDiscriminatorRec);

              // The status is left at VirginMetCriteria on this path.
              TotaalAantalEbos += BotSessie.MainZkEboRecList.Count;
            }
          }
          break;
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:

          DhDbLog.LogAssert(BotSessie.MainZkEboRecList.Count != 0, "MEMDBZS_PBRCRTTE_PRP0EBOS");
          DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd ||  ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief, "MEMDBZS_PBRCRTTE_ZSSTTSGP");

          if (NewIncBowCriterium == false) // Class-H => BereikCriterium zelfde als eerder: Deze kan dus onveranderd in BronTabel worden gekopieerd.
          {
            /* Hetzelfde als VirginZoekGraaf, m.u.v. kopie ZoekTabelMetLocaties naar BronTabel ipv alles Virgin. */

            MaakEbosInBotKandidaat(DoeAlleenBronZkEboList: false,
                                   MemDbZoekSessieBot: BotSessie);
          }
          else
          {
            // Only non-source EBOs (main count minus source count) are tracked here. For example,
            // 12 main and 4 sources contribute 8 before and whatever remains after.
            TotaalAantalNietBronEbos -= (BotSessie.MainZkEboRecList.Count - BotSessie.BronZkEboRecList.Count);
            EboBereikDiscriminatorRec = new DhDbEboBereikDiscriminatorRec(MemDbpManager, EigItemRec, NewBereikCriterium,
                                                                          MatchAlsSubString: false, ToetsSoortDoOpMarkering: false,
                                                                          BotRec: BotSessie.BotRec, Ao2EvalInfoDHash: Ao2EvalInfoDHashREUSE,
                                                                          EboDoRecRowREUSE: EboDoRecRowREUSE);

            VerwerkEboCriteriumNaPropagatie(BotSessie, EboBereikDiscriminatorRec);

            TotaalAantalNietBronEbos += (BotSessie.MainZkEboRecList.Count - BotSessie.BronZkEboRecList.Count);
          }
          // Both Gepropageerd paths move the BOT to CriteriaActief, so a later criterion takes the
          // next case.
          BotSessie.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief;

          break;
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:

          DhDbLog.LogAssert(BotSessie.MainZkEboRecList.Count != 0, "MEMDBZS_PBRCRTTE_CA0EBOS");
          DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief, "MEMDBZS_PBRCRTTE_ZSSTTSCAC");

          if (NewIncBowCriterium == false) // Class-I => BereikCriterium zelfde als eerder: Deze kan dus onveranderd in BronTabel worden gekopieerd.
          {
            /* Hetzelfde als VirginZoekGraaf, m.u.v. kopie ZoekTabelMetLocaties naar BronTabel ipv alles Virgin. */

            if (BotSessie.BronZkEboRecList.Count != 0)
            {
              // Only the source block is passed on, and only when it is non-empty.
              MaakEbosInBotKandidaat(DoeAlleenBronZkEboList: true,
                                     MemDbZoekSessieBot: BotSessie);
            }
          }
          else if (BotSessie.BronZkEboRecList.Count != 0)
          {
            // Only the source block is re-evaluated, and the BronZkEboRecList.Count check above
            // also satisfies the Prev dereference in the called method. With no sources, nothing
            // changes on this path.
            TotaalAantalNietBronEbos -= (BotSessie.MainZkEboRecList.Count - BotSessie.BronZkEboRecList.Count);
            EboBereikDiscriminatorRec = new DhDbEboBereikDiscriminatorRec(MemDbpManager, EigItemRec, NewBereikCriterium,
                                                                          MatchAlsSubString: false, ToetsSoortDoOpMarkering: false,
                                                                          BotRec: BotSessie.BotRec, Ao2EvalInfoDHash: Ao2EvalInfoDHashREUSE,
                                                                          EboDoRecRowREUSE: EboDoRecRowREUSE);

            VerwerkEboCriteriumVoorPosNegCriteriaActief(VerwerkBronEbos: true, MemDbZoekSessieBot: BotSessie, EboDiscriminatorRec: EboBereikDiscriminatorRec);
            TotaalAantalNietBronEbos += (BotSessie.MainZkEboRecList.Count - BotSessie.BronZkEboRecList.Count);
          }
          break;
        default:
          // Any other status only raises an assertion; the totals are still logged below.
          DhDbLog.LogAssert(false, "MEMDBZS_PBRCRTTE_BOTSTATUS");
          break;
      } // switch(BotStat)

      if (EboBereikDiscriminatorRec != null)
        EboBereikDiscriminatorRec.DoeLogging();

      int NewAantEbosVoorBot = BotSessie.MainZkEboRecList.Count;
      // The deltas are usually zero or negative. For example, 12 EBOs before and 9 after give
      // Delta=-3.
      int NewDeltaAantEbosVoorBot = NewAantEbosVoorBot - TotAantEbosVoorBot;
      int NewAantBronEbosVoorBot = BotSessie.BronZkEboRecList.Count;
      int NewDeltaAantBronEbosVoorBot = NewAantBronEbosVoorBot - TotAantBronEbosVoorBot;

      DhDbLog.LogTrace("MEMDBZS_PBRCRTTE_EBOSTATS", DhDbLogSeverity.DhDbDebug200, "BereikCriterium: BOT " + PivotKlasseEnum.ToString()
                    + " #EBO: " + TotAantEbosVoorBot.ToString() + "-->" + NewAantEbosVoorBot.ToString() + " (Delta=" + NewDeltaAantEbosVoorBot.ToString() + ")"
                    + " #BronEBO: " + TotAantBronEbosVoorBot.ToString() + "-->" + NewAantBronEbosVoorBot.ToString() + " (Delta=" + NewDeltaAantBronEbosVoorBot.ToString() + ")"
                    + DbpStr);

      // Runs the search-graph consistency check with the original status in its log tag, but only
      // when this test flag is set.
      if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_BEREIK_ZOEK_CRITERIUM)
      {
        TestConsistentieZoekGraaf(TestEboTotalen: true, VolgSessieStatusVoorProductVanBedrijfMark: true, ProductenVanBedrijvenZijnGemarkeerd: false, StaZkBosZonderEboToe: false,
                       ZkEboStaticDllsInGebruik: DhDbMemDbpZoekSessie.DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen,
                       LogTag: "na bereik-criterium op BotStat=" + ORG_BootStat.ToString(), DbpStr: DbpStr);
      }
    } // PasBereikCriteriumToeVoorEenItem
  }
}
