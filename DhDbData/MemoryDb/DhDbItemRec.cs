/*
 * Holds one item of the in-memory database and keeps its links to the rest of the model
 * consistent. Four constructors build it: from a database row, synthesized for a Deelobject class,
 * copied from a DhDbItem, or read from a binary stream. All but the binary one without NaarMemDb
 * then run ControleerConsistentieEnVulAan and register the record in the ItemTypeSet and
 * ItemWaardeTypeSet queues. That check links HoortBijKlasse, updates the class counters and may
 * claim a slot in SpecialeItemsArray; Verwijder reverses each of these. BinWrite,
 * BinWriteVerschillen and BinVerwerkVerschilFile write and read full or delta binary records, and
 * the Mark helpers support marking passes over item lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorviNo;
using LorsaLin;

namespace DhDbData.MemoryDb
  {
   internal class DhDbItemRec
      {
       internal Guid       Id;
       /// <summary>
       /// Filled from the first row field only in a multi-partition database; every other
       /// constructor path leaves it Guid.Empty unless the caller passes one in.
       /// </summary>
       internal Guid       Tid;
       /// <summary>
       /// Stays 0 for synthesized Deelobject items; Wijzig adopts an incoming VolgNr only while
       /// this value is still 0.
       /// </summary>
       internal UInt16     VolgNr;

       internal DhDbItemType           ItemType;
       internal string                 Naam;
       internal string                 Synoniemen;
       internal eItemWaardeType        WaardeType;
       internal Guid                   KlasseId;
       /// <summary>
       /// Bit 0x01 marks a special item (see ControleerConsistentieEnVulAan and Wijzig); bit 0x02
       /// is allowed on Eis/Eigenschap items only when the waarde type is zoekbaar; bits 0x02 and
       /// 0x04 are cleared for every other item type.
       /// </summary>
       internal byte                   ItemVlaggen;
       internal string                 Eenheid;
       internal string                 VerkorteNaam;
       internal string                 Toelichting;

       internal const UInt16           TECH_ID_ONBEPAALD = UInt16.MaxValue;
       /// <summary>
       /// Stays TECH_ID_ONBEPAALD unless the binary constructor hands out a number from the
       /// caller's counter to an Eigenschap or Eis item.
       /// </summary>
       internal           UInt16           TechId          = TECH_ID_ONBEPAALD;	// Voor Eigenschappen en Eisen
       /// <summary>
       /// Queue handles returned by the item sets; Verwijder and Wijzig call VerwijderUitQ on them,
       /// so they must be set before either is used.
       /// </summary>
       internal DhDbQueueItem          QHoortBijItemType;
       internal DhDbQueueItem          QHoortBijWaardeType;
       /// <summary>
       /// Head of this item's own queue, created by MaakQHead; left null for synthesized Deelobject
       /// items.
       /// </summary>
       internal DhDbQueueItem          QOmvatObjecten;

       /// <summary>
       /// Set by ControleerConsistentieEnVulAan and cleared by Verwijder; while it is null,
       /// MaakItemStr takes the class abbreviation from AldeRenDictionary instead.
       /// </summary>
       internal DhDbKlasseRec          HoortBijKlasse;
       internal DhDbEigenschapRec      ItemContainerEigenschap;
       internal DhDbOpbouwItemRelatieRec ItemContainerOpbouwItemRelatie;

       /// <summary>
       /// True when the linked class's KlasseType is anything other than Deelobject.
       /// </summary>
       internal bool                   IsEenBotItem;
       /// <summary>
       /// Index of the SpecialeItemsArray slot this record occupies, or Onbepaald when it holds
       /// none; Verwijder uses it to free the slot.
       /// </summary>
       internal DhDbSpecialeItemsEnum  SpecItemEnum;
       /// <summary>
       /// Used both as a bit set (Markeer, OnMarkeer with masks) and as a counter (MarkeerAlsGetal,
       /// increment, decrement); both uses write the same field.
       /// </summary>
       internal UInt16                 Mark;

       private static readonly bool    TOON_ITEM_ID_IN_ITEM_STRING;

       internal  const UInt16  MZ_ITEM_IS_GEFIATTEERD                       = 0x0001;
       internal  const UInt16  MZ_ITEM_IS_ZOEKBAAR                          = 0x0002;
       internal  const UInt16  MZ_EIGITEM_INPUT_OVERRULED_EBO               = 0x0004;
       internal  const UInt16  MZ_EIGITEM_VAN_KFBO_FILTEREND                = 0x0008;
       internal  const UInt16  MZ_EIGITEM_VAN_KFBO_NIETFILTEREND            = 0x0010;
       internal  const UInt16  MZ_EIGITEM_VAN_KFBO_FILTEREND_MAAR_NIET_HEUS = 0x0020;
       /// <summary>
       /// Union of the three bits above: 0x0008 | 0x0010 | 0x0020 = 0x0038.
       /// </summary>
       internal  const UInt16  MZ_EIGITEM_VAN_KFBO                          = MZ_EIGITEM_VAN_KFBO_FILTEREND | MZ_EIGITEM_VAN_KFBO_NIETFILTEREND | MZ_EIGITEM_VAN_KFBO_FILTEREND_MAAR_NIET_HEUS;

       internal  const UInt16  DOITEM_IN_KFBO                       = 0x0001;

       internal  const UInt16  M_START_VERWERKEN_BIJ_DB_MERGEN = 0x0001;
       internal  const UInt16  M_KLAAR_VERWERKEN_BIJ_DB_MERGEN = 0x0002;
       /// <summary>
       /// Both merge bits together: 0x0001 | 0x0002 = 0x0003.
       /// </summary>
       internal  const UInt16  M_DB_MERGEN_MASK = M_START_VERWERKEN_BIJ_DB_MERGEN | M_KLAAR_VERWERKEN_BIJ_DB_MERGEN;
 
       /// <summary>
       /// Created on first demand by GeefItemContainerEigEvalInfo and kept for the record's
       /// lifetime.
       /// </summary>
       private DhDbItemContainerEigEvalInfo mItemContainerEigEvalInfo;

       // ------------------------------------------------------------------------------------------------------------------
       static DhDbItemRec()
          {
           // Runs once, on first use of the type, so the flag below is copied then; later changes
           // to DhDbGlobals are not picked up.
           DhDbDataManager.CheckInitialisatieIsGedaan( );
           
           TOON_ITEM_ID_IN_ITEM_STRING = DhDbGlobals.TOON_ITEM_ID_IN_ITEM_STRING;
          }

       // ------------------------------------------------------------------------------------------------------------------
       internal DhDbItemRec(object[ ] Velden, DhDbItemSet ItemSet, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
          {
           // Multi-partition rows carry two extra leading columns: Tid at 0 and Id at 1. Index 2
           // is not read here, and every later field shifts by 2. Example: VolgNr comes from index
           // 3 instead of 1.
           int   Oo = ItemSet.MemDbpManager.IsMultiPartitieDb ? 2 : 0;
 
           try
              {
               if (Oo == 2)
                  {
                   Tid = DhDbDataManager.GeefGuidVeldWaarde(Velden[ 0 ]);
                   Id  = DhDbDataManager.GeefGuidVeldWaarde(Velden[ 1 ]);
                  }
               else
                  {
                   Tid = Guid.Empty;
                   Id  = DhDbDataManager.GeefGuidVeldWaarde(Velden[ 0 ]);
                  }

               VolgNr              = (UInt16)DhDbDataManager.GeefInt16VeldWaarde(Velden[  1 + Oo ],true,0,DbSoort);
               ItemType            = (DhDbItemType)DhDbDataManager.GeefByteVeldWaarde  (Velden[  2 + Oo ],DbSoort);
               Naam                = DhDbDataManager.GeefStringVeldWaarde(Velden[  3 + Oo ],false);
               Synoniemen          = DhDbDataManager.GeefStringVeldWaarde(Velden[  4 + Oo ],false);
               WaardeType          = (eItemWaardeType)DhDbDataManager.GeefByteVeldWaarde  (Velden[  5 + Oo ],DbSoort);
               KlasseId            = DhDbDataManager.GeefGuidVeldWaarde (Velden[  6 + Oo ]);

               // The flags come from the whole row plus the offset; the next directly read field
               // is 10 + Oo, so indexes 7 to 9 plus Oo are not read individually here.
               ItemVlaggen         = DhDbItem.HaalVlaggenUitDbVelden(Velden, Oo, DbSoort);
     
               Eenheid             = DhDbDataManager.GeefStringVeldWaarde(Velden[  10 + Oo ],false);
               VerkorteNaam        = DhDbDataManager.GeefStringVeldWaarde(Velden[  11 + Oo ],false);
               Toelichting         = DhDbDataManager.GeefStringVeldWaarde(Velden[  12 + Oo ],true);

               // Runs before the queue registrations, so an item rejected by an exception here is
               // never added to ItemTypeSet or ItemWaardeTypeSet.
               ControleerConsistentieEnVulAan(ItemSet);

               DhDbLog.LogAssert(ItemType != DhDbItemType.Deelobject, "MDBITEMRC_CTRDB_ITMTP");

               QHoortBijItemType   = ItemSet.ItemTypeSet.VoegToeItemRec (this);
               QHoortBijWaardeType = ItemSet.ItemWaardeTypeSet.VoegToeItemRec(this);
               QOmvatObjecten      = DhDbQueueItem.MaakQHead(this);
               ItemContainerEigenschap = null;
               ItemContainerOpbouwItemRelatie = null;
              }
           catch(Exception Ex)
              {
               // Every failure is rewrapped with the item Id. If reading the Id field itself
               // failed, the message shows Guid.Empty.
               throw new DhDbException("MDBITEMRC_CTRDB_CTRERR", DhDbLogSeverity.PrioNoodgeval, "Aanmaken Item faalt: [" + Id.ToString() +  "]", Ex);
              }
          }

       // ------------------------------------------------------------------------------------------------------------------
       internal DhDbItemRec(DhDbKlasseBasisRec DotBRec, DhDbItemSet ItemSet)
          {
           DhDbLog.LogAssert(!string.IsNullOrEmpty(DotBRec.AfbeeldNaam), "MDBITEMRC_CTROBJTP_NOAFBNAM");
           Id         = DotBRec.DeelobjectItemGuid;
           Tid        = Guid.Empty;
           VolgNr     = 0;
           ItemType   = DhDbItemType.Deelobject;
           Naam       = DotBRec.AfbeeldNaam;
           Synoniemen = null;
           WaardeType = eItemWaardeType.DhRelatie;
           KlasseId   = DotBRec.Id;
           ItemVlaggen= 0;
           
           ControleerConsistentieEnVulAan(ItemSet);

           QHoortBijItemType   = ItemSet.ItemTypeSet.VoegToeItemRec (this);
           QHoortBijWaardeType = ItemSet.ItemWaardeTypeSet.VoegToeItemRec(this);
           QOmvatObjecten      = null;
           ItemContainerEigenschap = null;
           ItemContainerOpbouwItemRelatie = null;
          }

       // ------------------------------------------------------------------------------------------------------------------
       internal DhDbItemRec(DhDbItem Item, Guid Tid, DhDbItemSet ItemSet)
          {
           DhDbLog.LogAssert(Item.ItemType != DhDbItemType.Deelobject, "MDBITEMRC_CTRUS_ITMTP");
           Id                 = Item.Id;
           this.Tid           = Tid;
           VolgNr             = Item.VolgNr;
           ItemType           = Item.ItemType;
           Naam               = Item.Naam;
           Synoniemen         = Item.Synoniemen;
           WaardeType         = Item.WaardeType;
           KlasseId           = Item.KlasseId;
           ItemVlaggen        = Item.ItemVlaggen;
           Eenheid            = Item.Eenheid;
           VerkorteNaam       = Item.VerkorteNaam;
           Toelichting        = Item.Toelichting;
           
           ControleerConsistentieEnVulAan(ItemSet);

           QHoortBijItemType   = ItemSet.ItemTypeSet.VoegToeItemRec (this);
           QHoortBijWaardeType = ItemSet.ItemWaardeTypeSet.VoegToeItemRec(this);
           QOmvatObjecten      = DhDbQueueItem.MaakQHead(this);
           ItemContainerEigenschap = null;
           ItemContainerOpbouwItemRelatie = null;
          }

       // ------------------------------------------------------------------------------------------------------------------
       internal DhDbItemRec(BinaryReader BinR, bool NaarMemDb, bool GenereerOnzoekbareEigHash, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbItemSet ItemSet, ref UInt32 ItemTechId)
          {
           TechId = TECH_ID_ONBEPAALD;

           if (DFileRecKop == null) 
                Id = DhDbFiler.BinFileReadGuidFlat(BinR);
           else Id = DFileRecKop.ItemId1;
           
           Tid                = Guid.Empty;
           VolgNr             = DhDbFiler.BinFileRead7BitsCodeUshort(BinR);
           ItemType           = (DhDbItemType)BinR.ReadByte();
           Naam               = DhDbFiler.BinFileReadStringMarked(BinR,false);
           Synoniemen         = DhDbFiler.BinFileReadStringMarked(BinR,false);
           WaardeType         = (eItemWaardeType)BinR.ReadByte();
           KlasseId           = DhDbFiler.BinFileReadGuidMarked(BinR);
           ItemVlaggen        = BinR.ReadByte();
           Eenheid            = DhDbFiler.BinFileReadStringMarked(BinR,false);
           VerkorteNaam       = DhDbFiler.BinFileReadStringMarked(BinR,false);
           Toelichting        = DhDbFiler.BinFileReadStringMarked(BinR,false);

           ItemContainerEigenschap = null;
           ItemContainerOpbouwItemRelatie = null;
           IsEenBotItem = false;
           SpecItemEnum = DhDbSpecialeItemsEnum.Onbepaald;
     
           DhDbLog.LogAssert(ItemType != DhDbItemType.Deelobject, "MDBITEMRC_CTRBINR_ITMTP");

           // Without NaarMemDb the record is only parsed: no class link, no counter updates and no
           // queue handles.
           if (NaarMemDb)
              {
               ControleerConsistentieEnVulAan (ItemSet);
               QHoortBijItemType   = ItemSet.ItemTypeSet.VoegToeItemRec (this);
               QHoortBijWaardeType = ItemSet.ItemWaardeTypeSet.VoegToeItemRec(this);
               QOmvatObjecten      = DhDbQueueItem.MaakQHead(this);
              }
           // TechIds are numbered in reading order. Example: with ItemTechId 5 an Eigenschap gets
           // TechId 5 and the caller's counter becomes 6; items of other types leave the counter
           // untouched.
           if (NaarMemDb | GenereerOnzoekbareEigHash)
              if ((ItemType == DhDbItemType.Eigenschap) | (ItemType == DhDbItemType.Eis))
                 {
                  TechId = (UInt16)ItemTechId;
                  ItemTechId++;
                 }
          }

       // ------------------------------------------------------------------------------------------------------------------
       internal void ControleerConsistentieEnVulAan(DhDbItemSet ItemSet)
          {
           Boolean           IsEenEisOfEigItem = (ItemType == DhDbItemType.Eigenschap) || (ItemType == DhDbItemType.Eis);
           Boolean           IsEenOpbOfRelItem = (ItemType == DhDbItemType.Opbouw) || (ItemType == DhDbItemType.VrijeRelatie);

           DhDbKlasseRec     HbKlasse = ItemSet.MemDbpManager.KlasseSet.GeefKlasseRec(KlasseId);

           if (HbKlasse == null)
              throw new DhDbException("MDBITEMRC_CONCONV_KLASSE", DhDbLogSeverity.PrioDataCorrupt, "Item [" + Naam + "]{" + Id.ToString()  + "} heeft onbekende KlasseId: " + KlasseId.ToString(), null);

           DhDbLog.LogAssert(ItemType != DhDbItemType.Onbepaald,                     "MDBITEMRC_CONCONV_ITPONBEP");

           // DhRelatie is valid only for Deelobject items, DhOpbouw only for Opbouw or
           // VrijeRelatie items, and every other defined waarde type only for Eis or Eigenschap
           // items.
           switch (WaardeType)
              {
               case eItemWaardeType.DhOnbepaald: DhDbLog.LogAssert(false                                   , "MDBITEMRC_CONCONV_WTPONBEP");break;

               case eItemWaardeType.DhRelatie:   DhDbLog.LogAssert(ItemType == DhDbItemType.Deelobject     , "MDBITEMRC_CONCONV_RELADEOB"); break;

               case eItemWaardeType.DhOpbouw:  DhDbLog.LogAssert(IsEenOpbOfRelItem                       , "MDBITEMRC_CONCONV_OPBOOPBO"); break;

               default:                        DhDbLog.LogAssert(IsEenEisOfEigItem                       , "MDBITEMRC_CONCONV_EIGEIS"); break;
              }

           if (IsEenEisOfEigItem)
              {
               if ((ItemVlaggen & 0x02) != 0)
                  if (!DhDbItemSet.WaardeTypeIsZoekbaar(WaardeType))
                     {
                      String   S = "Item [" + Naam + "]{" + Id.ToString()  + "} mag zoekbaarheid overrulen maar heeft waardetype : " + WaardeType.ToString();
                      
                      // In COULANT_MODUS the error is logged and the 0x02 bit is kept as read.
                      if (DhDbDataManager.COULANT_MODUS)
                            DhDbLog.LogError("MDBITEMRC_CONCONV_ZBROVRWT1", DhDbLogSeverity.PrioNoodgeval, S);
                      else  throw new DhDbException("MDBITEMRC_CONCONV_ZBROVRWT2", DhDbLogSeverity.PrioDataCorrupt, S, null);
                     }
              }
           else // Geen Eigenschap of Eis
              {
               // 0xFF - 0x02 = 0xFD and 0xFF - 0x04 = 0xFB, so only those two bits are cleared.
               // Example: flags 0x07 become 0x01.
               ItemVlaggen &= 0xFF - 0x02;
               ItemVlaggen &= 0xFF - 0x04;
               Eenheid = null;
               VerkorteNaam = null;
               Toelichting = null;
              }

           HoortBijKlasse = HbKlasse;

           switch (ItemType)
              {
               case DhDbItemType.Eigenschap:  
               case DhDbItemType.Eis:  
                    HoortBijKlasse.AantalEigenschapEisItems++; break;

               case DhDbItemType.Opbouw:
                    HoortBijKlasse.AantalOpbouwItems++; break;
              }

           // The first Deelobject item registered for a class claims its DeelobjectItem slot; a
           // different item arriving later only triggers the assertion.
           if (ItemType == DhDbItemType.Deelobject)
              if (HoortBijKlasse.DeelobjectItem == null) 
                    HoortBijKlasse.DeelobjectItem    = this;
              else  DhDbLog.LogAssert(HoortBijKlasse.DeelobjectItem == this, "MDBITEMRC_CONCONV_KLASUSED");
                                           
           // For an item on a Deelobject class the local HbKlasse moves up to its
           // BouwobjectKlasse, so the assertion and the special-item key below use the owning
           // bouwobject class, while HoortBijKlasse keeps the direct class.
           IsEenBotItem = (HbKlasse.KlasseBasisRec.KlasseType != DhDbKlasseType.Deelobject);

           if (!IsEenBotItem) 
              HbKlasse = HbKlasse.BouwobjectKlasse;
    
           DhDbLog.LogAssert(HbKlasse.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBITEMRC_CONCONV_KLASSETP1");

           // Bouwobject-class items must be Eis, Eigenschap, Opbouw or VrijeRelatie; items on a
           // Deelobject class may be anything except VrijeRelatie.
           if (IsEenBotItem)
              { 
               if (!IsEenEisOfEigItem && !IsEenOpbOfRelItem)
                  throw new DhDbException("MDBITEMRC_CONCONV_KLASSETP2", DhDbLogSeverity.PrioDataCorrupt, "Item [" + Naam + "]{" + Id.ToString()  + "} met type " + ItemType.ToString() + " heeft fout klassetype: " + HbKlasse.KlasseBasisRec.KlasseType.ToString(), null);
              }
           else
           if (ItemType == DhDbItemType.VrijeRelatie)
              throw new DhDbException("MDBITEMRC_CONCONV_KLASSETP3", DhDbLogSeverity.PrioDataCorrupt, "Item [" + Naam + "]{" + Id.ToString()  + "} met type " + ItemType.ToString() + " heeft fout klassetype: " + HbKlasse.KlasseBasisRec.KlasseType.ToString(), null);
              
           // The special-item key is the bouwobject class's KlasseEnum, a '|' and the item name.
           // The first item matching a known key takes the SpecialeItemsArray slot. A second
           // claimant, or a key not in SpecialeItemsDHash, throws, or in COULANT_MODUS logs and
           // drops bit 0x01.
           if ((ItemVlaggen & 0x01) != 0)
              {
               DhDbLog.LogAssert(IsEenEisOfEigItem, "MDBITEMRC_CONCONV_SPCITMTP");
               
               String S = HbKlasse.KlasseBasisRec.KlasseEnum.ToString() + "|" + Naam;
                
               if (DhDbItemSet.SpecialeItemsDHash.ContainsKey(S))
                  {
                   DhDbSpecialeItemsEnum Soort = DhDbItemSet.SpecialeItemsDHash[ S ];

                   if (ItemSet.SpecialeItemsArray[ (int)Soort ] == null)
                      {
                       SpecItemEnum = Soort;
                       ItemSet.SpecialeItemsArray[ (int)Soort ] = this;
                      }
                   else
                      {
                       S = "Item [" + Naam + "]{" + Id.ToString()  + "} botst met ander speciaal Item: " + Soort.ToString();

                       if (DhDbDataManager.COULANT_MODUS)
                            {
                             DhDbLog.LogError("MDBITEMRC_CONCONV_SPECBOTS1", DhDbLogSeverity.PrioNoodgeval, S);
                             ItemVlaggen &= 0xFF - 0x01; // reset speciaal-markering
                            }
                       else throw new DhDbException("MDBITEMRC_CONCONV_SPECBOTS2", DhDbLogSeverity.PrioDataCorrupt, S, null);
                      }
                  }
               else // Speciaal item gemarkeerd, maar niet in lijst
                  {
                   String SS = "Item [" + Naam + "]{" + Id.ToString()  + "} is in DB onterecht als speciaal Item gemarkeerd";

                   if (DhDbDataManager.COULANT_MODUS)
                        {
                         DhDbLog.LogError("MDBITEMRC_CONCONV_SPECMIS1", DhDbLogSeverity.PrioNoodgeval, SS);
                         ItemVlaggen &= 0xFF - 0x01; // reset speciaal-markering
                        }
                   else throw new DhDbException("MDBITEMRC_CONCONV_SPECMIS2", DhDbLogSeverity.PrioDataCorrupt, SS, null);
                  }
              }
          }

       /// <summary>
       /// Undoes the registrations: frees the special slot, leaves both set queues, decrements the
       /// class counter matching ItemType, releases the class's DeelobjectItem slot and drops the
       /// class link. QOmvatObjecten is not touched.
       /// </summary>
       internal void Verwijder(DhDbItemSet ItemSet)
          {
           if (SpecItemEnum != DhDbSpecialeItemsEnum.Onbepaald)
              {
               DhDbLog.LogTrace("MDBITEMRC_VERWIJDER_WASSPEC", DhDbLogSeverity.PrioOnbelangrijk, "Speciaal Item uit MemoryDB verwijderd: " + SpecItemEnum.ToString());
               ItemSet.SpecialeItemsArray[ (int)SpecItemEnum ] = null;
               SpecItemEnum = DhDbSpecialeItemsEnum.Onbepaald;
              }

           QHoortBijItemType.VerwijderUitQ   ();
           QHoortBijWaardeType.VerwijderUitQ();

           if (HoortBijKlasse != null)
              {
               switch (ItemType)
                  {
                   case DhDbItemType.Eigenschap:  
                   case DhDbItemType.Eis:  
                        HoortBijKlasse.AantalEigenschapEisItems--; break;
 
                   case DhDbItemType.Opbouw:
                        HoortBijKlasse.AantalOpbouwItems--; break;
                  }

               if (HoortBijKlasse.DeelobjectItem == this)
                   HoortBijKlasse.DeelobjectItem = null;

               HoortBijKlasse = null;
              }
          }

       /// <summary>
       /// Takes values from Item without rerunning the consistency check; ItemType and KlasseId are
       /// not changed. The special bit 0x01 keeps its old value, even after a rename, and the
       /// passed Item has its own 0x01 bit cleared as a side effect.
       /// </summary>
       internal void Wijzig(DhDbItem Item, DhDbItemSet ItemSet)
          {
           Boolean   Spec = (ItemVlaggen & 0x01) != 0;

           // Only a first VolgNr is taken over, followed by a re-index; a change from one nonzero
           // value to another is ignored.
           if (VolgNr == 0 && Item.VolgNr != 0)
              {
               VolgNr = Item.VolgNr;
               ItemSet.VoegToeAanIndexen(this,false,true);
              }

           if (Naam != Item.Naam)
              {
               Naam = Item.Naam;

               if (Spec)
                  {
                   String   S = MaakItemStr();
                   DhDbLog.LogWarning("MDBITEMRC_WIJZ_SPECWYZ", DhDbLogSeverity.PrioInfo, "Naam gewijzigd van speciaal Item: " + S + " naar " + Item.Naam + ", niet speciaal meer in DB");
                  }
              }

           Synoniemen = Item.Synoniemen;
           Eenheid = Item.Eenheid;
           VerkorteNaam = Item.VerkorteNaam;
           Toelichting = Item.Toelichting;

           // A changed waarde type moves the record from its old waarde-type queue to the new one.
           if (WaardeType != Item.WaardeType) 
              {
               QHoortBijWaardeType.VerwijderUitQ(); 
               WaardeType                 = Item.WaardeType;
               QHoortBijWaardeType        = ItemSet.ItemWaardeTypeSet.VoegToeItemRec (this);
              }

           // Example: stored flags 0x01 and incoming 0x02 give 0x03; stored 0x00 and incoming 0x01
           // give 0x00.
           Item.ItemVlaggen &=  0xFF - 0x01;  // Niet overschrijven want Speciaal Item

           ItemVlaggen = Item.ItemVlaggen;

           if (Spec)
              ItemVlaggen |= 0x01;
          }

       /// <summary>
       /// Returns the bouwobject class: the linked class itself, or its BouwobjectKlasse when the
       /// link is a Deelobject class. HoortBijKlasse must be set.
       /// </summary>
       internal DhDbKlasseRec GeefBot()
          {
           DhDbKlasseRec Bot = HoortBijKlasse;

           if (Bot.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
              Bot = Bot.BouwobjectKlasse;

           return Bot;
          }

           
       internal void CheckOpOngebruikteDeelobjectItemsInDoirs(Boolean Toevoegen)
          { 
           DhDbLog.LogAssert(ItemType == DhDbItemType.Deelobject, "MDBITEMRC_COLDOIT_ITMTP");
           DhDbLog.LogAssert(HoortBijKlasse != null             , "MDBITEMRC_COLDOIT_NODOT");
     
           HoortBijKlasse.CheckOpOngebruikteDotsInDoirs(Toevoegen);
          }

       internal Boolean WaardeTypeIsZoekbaar()
          {
           return DhDbItemSet.WaardeTypeIsZoekbaar(WaardeType);
          }

       /// <summary>
       /// Non-Opsomming records start with byte 2 and the action byte; Opsomming writes neither.
       /// Verwijder writes only the Id. Wijzig writes each marked field against DefaultRec, with
       /// type, waarde type and flags always written raw. All other actions write the full record
       /// the binary constructor reads. Every call counts in NItem.
       /// </summary>
       internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbItemRec DefaultRec, DhDbMemDbpManager MemDbpManager)
          {
           DhDbLog.LogAssert(ItemType != DhDbItemType.Deelobject, "MDBITEMRC_BINWRI_ITMTP");


           if (Actie != DhDbBinFileActie.Opsomming)
              {
               BinW.Write((Byte)2);
               BinW.Write((Byte)Actie);

               if (Actie != DhDbBinFileActie.Wijzig)
                  {
                   String   StrIt = MaakItemStr();
                   String   Str   = ": ITEM " + StrIt;

                   if (Actie == DhDbBinFileActie.VoegToe)
                        DhDbLog.LogTrace("MDBITEMRC_BINWRI_TOEVOEG", DhDbLogSeverity.PrioOnbelangrijk, "Toegevoegd"  + Str);
                   else
                   if (Actie == DhDbBinFileActie.Verwijder)
                        DhDbLog.LogTrace("MDBITEMRC_BINWRI_VERWIJD", DhDbLogSeverity.PrioOnbelangrijk, "Verwijderd" + Str);
                  }
              }

           DhDbFiler.BinFileWriteGuidFlat (BinW, Id);

           if (Actie == DhDbBinFileActie.Wijzig)
              {
               DhDbFiler.BinFileWrite7BitsCodeUshortMarked(BinW,VolgNr,DefaultRec.VolgNr);
               BinW.Write ((Byte)ItemType);
               DhDbFiler.BinFileWriteStringMarked (BinW, Naam        ,DefaultRec.Naam            ,true);
               DhDbFiler.BinFileWriteStringMarked (BinW, Synoniemen  ,DefaultRec.Synoniemen      ,true);
               BinW.Write ((Byte)WaardeType);
               DhDbFiler.BinFileWriteGuidMarked   (BinW, KlasseId    ,DefaultRec.KlasseId);
               BinW.Write ((Byte)ItemVlaggen);
               DhDbFiler.BinFileWriteStringMarked (BinW, Eenheid     ,DefaultRec.Eenheid         ,true);
               DhDbFiler.BinFileWriteStringMarked (BinW, VerkorteNaam,DefaultRec.VerkorteNaam    ,true);
               DhDbFiler.BinFileWriteStringMarked (BinW, Toelichting ,DefaultRec.Toelichting     ,true);
              }
           else
           if (Actie != DhDbBinFileActie.Verwijder)
              {
               DhDbFiler.BinFileWrite7BitsCodeUshort(BinW,VolgNr);
               BinW.Write ((Byte)ItemType);
               DhDbFiler.BinFileWriteStringMarked (BinW, Naam, false);
               DhDbFiler.BinFileWriteStringMarked (BinW, Synoniemen, false);
               BinW.Write ((Byte)WaardeType);
               DhDbFiler.BinFileWriteGuidMarked   (BinW, KlasseId);
               BinW.Write ((Byte)ItemVlaggen);
               DhDbFiler.BinFileWriteStringMarked (BinW, Eenheid, false);
               DhDbFiler.BinFileWriteStringMarked (BinW, VerkorteNaam, false);
               DhDbFiler.BinFileWriteStringMarked (BinW, Toelichting, false);
              }

           MemDbpManager.OutputBinFileBoekhouding.NItem++;

           if (ItemType == DhDbItemType.Eigenschap || ItemType == DhDbItemType.Eis)
              MemDbpManager.OutputBinFileBoekhouding.NItemOnzoekbareEigs++;
          }

       /// <summary>
       /// Writes a Wijzig record only when at least one value field differs from DefaultRec; Id is
       /// not compared, so both records are taken to be the same item.
       /// </summary>
       internal void BinWriteVerschillen(BinaryWriter BinW, DhDbItemRec DefaultRec, DhDbMemDbpManager MemDbpManager)
          {
           if (   WaardeType != DefaultRec.WaardeType
               || Naam       != DefaultRec.Naam
               || Synoniemen != DefaultRec.Synoniemen
               || ItemType   != DefaultRec.ItemType
               || KlasseId   != DefaultRec.KlasseId
               || ItemVlaggen!= DefaultRec.ItemVlaggen
               || Eenheid    != DefaultRec.Eenheid
               || VerkorteNaam!=DefaultRec.VerkorteNaam
               || Toelichting!= DefaultRec.Toelichting
               || VolgNr     != DefaultRec.VolgNr
              ) BinWrite(BinW, DhDbBinFileActie.Wijzig, DefaultRec, MemDbpManager);
          }

       /// <summary>
       /// Reads the Wijzig layout of BinWrite. Marked reads go through ref, so fields absent from
       /// the delta keep their current value. The next record header is then read into DFileRecKop.
       /// Queues, class links and counters are not updated here.
       /// </summary>
       internal void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop)
          {
           DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.Item        , "MDBITEMRC_BVVF_TABERR");
           DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig        , "MDBITEMRC_BVVF_ACTERR");
           DhDbFiler.BinFileRead7BitsCodeUshortMarked(BinR,ref VolgNr);
           ItemType = (DhDbItemType)BinR.ReadByte();
           DhDbFiler.BinFileReadStringMarked (BinR, ref Naam, true);
           DhDbFiler.BinFileReadStringMarked (BinR, ref Synoniemen, true);
           WaardeType = (eItemWaardeType)BinR.ReadByte();
           DhDbFiler.BinFileReadGuidMarked(BinR, ref KlasseId);
           ItemVlaggen = BinR.ReadByte();
           DhDbFiler.BinFileReadStringMarked(BinR, ref Eenheid, true);
           DhDbFiler.BinFileReadStringMarked(BinR, ref VerkorteNaam, true);
           DhDbFiler.BinFileReadStringMarked(BinR, ref Toelichting, true);
           DFileRecKop.Read(BinR);
          }
   
       /// <summary>
       /// Orders by Guid.CompareTo, so the result does not depend on names.
       /// </summary>
       internal static int CompareItemsOpId(DhDbItemRec Item1, DhDbItemRec Item2)
          {
           return Item1.Id.CompareTo(Item2.Id);
          }

       /// <summary>
       /// Uses culture-sensitive String.CompareTo; a null Naam on Item1 throws a
       /// NullReferenceException.
       /// </summary>
       internal static int CompareItemsOpNaam(DhDbItemRec Item1, DhDbItemRec Item2)
          {
           return Item1.Naam.CompareTo(Item2.Naam);
          }

       /// <summary>
       /// Casts the numeric ItemType to DhDbItemTypeStr and returns that enum member's name.
       /// </summary>
       internal String MaakItemTypeStr()
          {
           return ((DhDbItemTypeStr)ItemType).ToString();
          }

       internal String MaakItemStr()
          {
           return MaakItemStr(false,false);
          }
       
       /// <summary>
       /// Example result: "[Naam Soort Afk {id} &lt;synoniemen&gt;]". The Id part appears when
       /// MetId or the global flag is set, and the synonym part only when MetSynoniemen is set.
       /// Without a class link the abbreviation comes from the dictionary, and an unknown KlasseId
       /// throws.
       /// </summary>
       internal String MaakItemStr(Boolean MetSynoniemen, Boolean MetId)
          {
           String AfkorteKlasse;

           if (HoortBijKlasse == null)
              {
               DhDbObjectType ObjType = AldeRenDictionary.ObjectType(KlasseId);
               if (ObjType == null)
                  throw new DhDbException("MDBITEMRC_MKITSTR_NOKLAS", DhDbLogSeverity.PrioNoodgeval,"Klasse met id {" + KlasseId.ToString() + "} bestaat niet in dictionary", null);

               AfkorteKlasse = ObjType.Afkorting;
              }
           else
           AfkorteKlasse = HoortBijKlasse.KlasseBasisRec.NaamAfkorting;

           String   Soort = MaakItemTypeStr();
           String   Str = "[" + Naam + " " + Soort + " " + AfkorteKlasse;
    
           if (TOON_ITEM_ID_IN_ITEM_STRING || MetId)
              Str += " {" + Id.ToString() + "}";

           if (MetSynoniemen)
              Str += " <" + Synoniemen + ">";
           Str += "]";

           return Str;
          }
//--------   
       internal Boolean MatchBereikCriteriumOpAbsBereikInItemContainer(DhBereikRegel BereikCriterium, Boolean MatchAlsSubString)
          {
           Boolean IsVerworpen;

           return GeefItemContainerEigEvalInfo().IcEigenschapEvalInfo.MatchBereikCriteriumAanBereikMetKategorie(BereikCriterium, MatchAlsSubString, eBereikKategorie.DhAbsoluut,
                                                                                                                null, null, out IsVerworpen)
                  || !IsVerworpen;
          }


    //--- Markeren
       internal void Markeer(UInt16 Mark)
          {
           // Bitwise OR: existing bits stay set. Example: Mark 0x01 marked with 0x02 becomes 0x03.
           this.Mark |= Mark;
          }

       internal void MarkeerAlsGetal(UInt16 MarkGetal)
          {
           Mark = MarkGetal;
          }

       /// <summary>
       /// Counter use of Mark; pairs with MarkeerAlsGetalDecrement and is reset by
       /// OnMarkeerAlsGetal.
       /// </summary>
       internal void MarkeerAlsGetalIncrement()
          {
           Mark++;
          }

       internal void MarkeerAlsGetalDecrement()
          {
           Mark--;
          }

       internal void MarkeerOpnieuw(UInt16 Mark)
          {
           this.Mark = Mark;
          }

       /// <summary>
       /// Adds to the list and sets the bits only when none of the given bits is set yet. Example:
       /// Mark 0x01 called with 0x03 adds nothing and leaves 0x02 clear.
       /// </summary>
       internal void Markeer(UInt16 Mark, List<DhDbItemRec> ItemLijst)
          {
           if ((this.Mark & Mark) == 0)
              {
               ItemLijst.Add(this);
               this.Mark |= Mark;
              }
          }
 
       /// <summary>
       /// Checks Mask but sets Mark, so the item can be listed even when some Mark bits were
       /// already set, and Mark is set even when it is not listed.
       /// </summary>
       internal void Markeer(UInt16 Mark, UInt16 Mask, List<DhDbItemRec> ItemLijst)
          {
           if ((this.Mark & Mask) == 0) ItemLijst.Add(this); 
           this.Mark |= Mark;
          }

       /// <summary>
       /// Same test as Markeer with a list, returning whether the item was newly added.
       /// </summary>
       internal Boolean MarkeerAlsNodig(UInt16 Mark, List<DhDbItemRec> ItemLijst)
          {
           Boolean   WasSchoon   = (this.Mark & Mark) == 0;

           if (WasSchoon) 
              { 
               ItemLijst.Add(this); 
               this.Mark |= Mark; 
              }

           return WasSchoon;
          }

       /// <summary>
       /// Clears every bit, not just one pass's mark.
       /// </summary>
       internal void OnMarkeer()
          {
           Mark = 0;
          }

       internal void OnMarkeerAlsGetal()
          {
           Mark = 0;
          }

       /// <summary>
       /// Clears only the Mask bits. Example: Mark 0x07 with Mask 0x03 becomes 0x04.
       /// </summary>
       internal void OnMarkeer(UInt16 Mask)
          {
           Mark &= (UInt16)~Mask;
          }

       /// <summary>
       /// Zeroes Mark on the listed items only; with Purge the list is emptied afterwards, so it
       /// can be reused for the next pass.
       /// </summary>
       internal static void OnMarkeerItems(List<DhDbItemRec> ItemLijst, Boolean Purge)
          {
           for (Int32 I=0; I < ItemLijst.Count; I++)
               ItemLijst[ I ].Mark = 0;

           if (Purge) 
               ItemLijst.Clear();
          }  

       /// <summary>
       /// Keeps bits outside Mask on each listed item, so several marking passes can overlap on the
       /// same items.
       /// </summary>
       internal static void OnMarkeerItems(List<DhDbItemRec> ItemLijst, UInt16 Mask, Boolean Purge)
          {
           UInt16        NotMask = (UInt16)~Mask;

           for (Int32 I=0; I < ItemLijst.Count; I++)
               ItemLijst[ I ].Mark &= NotMask;

           if (Purge) 
               ItemLijst.Clear();
          }  

       /// <summary>
       /// Same as OnMarkeerItems without a mask: the whole field is zeroed.
       /// </summary>
       internal static void OnMarkeerItemsAlsGetal(List<DhDbItemRec> ItemLijst, Boolean Purge)
          {
           OnMarkeerItems(ItemLijst,Purge);
          }

       /// <summary>
       /// Builds the evaluation info on first call; the Eigenschap assertion runs only at that
       /// first call.
       /// </summary>
       internal DhDbItemContainerEigEvalInfo GeefItemContainerEigEvalInfo()
          {
           if (mItemContainerEigEvalInfo == null)
              {
               DhDbLog.LogAssert(ItemType == DhDbItemType.Eigenschap, "MDBITEMRC_GICEIGEVINF_ITMTP");
               mItemContainerEigEvalInfo = new DhDbItemContainerEigEvalInfo(this);
              }
           return mItemContainerEigEvalInfo;
          }

       /// <summary>
       /// This and the methods below each delegate to the lazily created evaluation info, so
       /// calling any of them creates it.
       /// </summary>
       internal DhDbItemRec GeefPivotBasisDoItem()
          {
           return GeefItemContainerEigEvalInfo().GeefPivotBasisDoItem();
          }

       internal DhDbItemRec GeefPivotKDoItem()
          {
           return GeefItemContainerEigEvalInfo().GeefPivotKDoItem();
          }

       internal DhDbItemRec GeefPivotGDoItem(Boolean MitsOngelijkAanBasisDot)
          {
           return GeefItemContainerEigEvalInfo().GeefPivotGDoItem(MitsOngelijkAanBasisDot);
          }

       internal Boolean IcHeeftMethode()
          {
           return GeefItemContainerEigEvalInfo().HeeftMethode();
          }

       internal DhDbBereik GeefIcBereik()
          {
           return GeefItemContainerEigEvalInfo().GeefBereik();
          }
      }
  }
