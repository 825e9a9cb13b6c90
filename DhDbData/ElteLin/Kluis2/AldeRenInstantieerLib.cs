/*
 * Copies and instantiates building-object structures inside one in-memory database partition or
 * between two of them, and dumps a partition to the trace log. The internal entry points
 * MaakInstantie, InstantieerEboVanafBo, InstantieerVanafInstantie and KopieerDeelmodel validate
 * their input first. They then write to the target partition only through
 * DhDbKluis2Manager.VoerOpdrachtUitVoorDbp commands. The private Sleep helpers bring a record into
 * the target after first bringing in what it depends on: ModelInfo before an ItemContainer
 * AlgObject, container and item before a relation, and a tree parent before its child. Key lookups
 * use one shared reusable key record per target set, so each lookup finishes before the next
 * helper call fills that record again.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten.AlgObject;
using DhDbData.Opdrachten.DeelobjectRelatie;
using DhDbData.Opdrachten.Eigenschap;
using DhDbData.Opdrachten.Item;
using DhDbData.Opdrachten.OpbouwItemRelatie;
using DhDbData.Opdrachten.OpbouwRelatie;

namespace DhDbData.Kluis2 {
  /// <summary>
  /// Static helper class with no instance state. Every method gets the partitions, or partition
  /// ids, it works on as arguments, so the only state shared between calls is the partitions'
  /// in-memory sets and their reusable key records.
  /// </summary>
  internal static class AldeRenInstantieerLib {
    #region DhDbDBPartitie opsleepfunkties

    /// <summary>
    /// Used as the last DhDbAlgObject constructor argument for Deelobject, instance and deelmodel
    /// copies. The ModelInfo and ItemContainer copies pass a literal false in that position
    /// instead.
    /// </summary>
    private const Boolean CYLEBEX_INFO_MEENEMEN = false;

    /// <summary>
    /// Makes sure the target partition has a ModelInfo AlgObject, copying the source's one when the
    /// target has none. A source without ModelInfo throws. A target that already has one keeps it:
    /// that record is only checked for its type and is never replaced or compared field by field
    /// with the source's. SleepAoIcMee calls this before it adds an ItemContainer AlgObject.
    /// </summary>
    private static void SleepAoModelInfoMee(DhDbDBPartitie BronDbp,
                                            DhDbDBPartitie DoelDbp) {
      DhDbAlgObjectRec BronRec = BronDbp.MemDbpManager.MemDbpGlobals.ModelInfo;
      if( BronRec == null ) {
        var msg = "Bron-DBP " + BronDbp.LogTag + " bevat geen ModelInfo-AlgObject";
        throw new DhDbException( "DTKLINLB_SLAOMIM_AFW",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 msg );
      }
      DhDbLog.LogAssert( BronRec.AlgObjectType == DhDbAlgObjectType.ModelInfo, "DTKLINLB_SLAOMIM_AOTP1" );

      DhDbAlgObjectRec DoelRec = DoelDbp.MemDbpManager.MemDbpGlobals.ModelInfo;
      if( DoelRec == null ) {
        var rt = new DhDbAlgObject( BronRec, false, true, true, false );
        String msg = BronRec.MaakAlgObjStrMetType();
        DhDbLog.LogTrace( "DTKLINLB_SLAOMIM_NEWAO", DhDbLogSeverity.InfoCompact, "Sleep AO-ModInfo mee: " + msg );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeAlgObject( rt, false, 0 ), DoelDbp );
      } else {
        DhDbLog.LogAssert( DoelRec.AlgObjectType == DhDbAlgObjectType.ModelInfo, "DTKLINLB_SLAOMIM_AOTP2" );
      }
    }

    /// <summary>
    /// Ensures the ItemContainer AlgObject AoIcRec, of the Bouwobject or Deelobject container type,
    /// exists in the target under the same Id. When it is missing, the target must already hold its
    /// class, and that class must still lack a container; ModelInfo is brought in first and then a
    /// copy of AoIcRec is added. When it is present, only type and class are compared. Callers use
    /// this before adding any item relation or instance that belongs to the class.
    /// </summary>
    private static void SleepAoIcMee( DhDbAlgObjectRec AoIcRec,
                                     DhDbDBPartitie BronDbp,
                                     DhDbDBPartitie DoelDbp) {
      DhDbLog.LogAssert( (   AoIcRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject
                          || AoIcRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject
                         ), "DTKLINLB_SLAOICM_AOTP1" );

      DhDbAlgObjectRec DoelRec;
      DoelDbp.MemDbpManager.AlgObjectSet.DHash.TryGetValue( AoIcRec.Id, out DoelRec );
      if( DoelRec == null ) {
        // Klasse moet in doel-DBP bestaan en nog geen ItemContainer hebben
        DhDbKlasseRec KlasRec = DoelDbp.MemDbpManager.KlasseSet.GeefKlasseRec( AoIcRec.KlasseId );
        // This helper never creates classes. It only attaches a container AlgObject to a class
        // that the target partition already has.
        DhDbLog.LogAssert( KlasRec != null, "DTKLINLB_SLAOICM_KLAS1" );
        DhDbLog.LogAssert( KlasRec.ItemContainer == null, "DTKLINLB_SLAOICM_ALIC" );

        // ModelInfo goes in before the container, so the add command for the container never runs
        // on a partition without ModelInfo.
        SleepAoModelInfoMee( BronDbp, DoelDbp );

        // voeg toe AlgObject (IC)
        var rt = new DhDbAlgObject( AoIcRec, false, true, true, false );
        String msg = AoIcRec.MaakAlgObjStrMetType();
        DhDbLog.LogTrace( "DTKLINLB_SLAOICM_NEWAO", DhDbLogSeverity.InfoCompact, "Sleep AO-IC mee: " + msg );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeAlgObject( rt, false, 0 ), DoelDbp );
      } else {
        DhDbLog.LogAssert( DoelRec.AlgObjectType == AoIcRec.AlgObjectType, "DTKLINLB_SLAOICM_AOTP2" );
        DhDbLog.LogAssert( DoelRec.KlasseId == AoIcRec.KlasseId, "DTKLINLB_SLAOICM_KLAS2" );
      }
    }

    /// <summary>
    /// Ensures an Eigenschap, Eis or Opbouw item exists in the target under the same Id. A new copy
    /// is added only when its VolgNr is not yet used in the target. When the item is already there,
    /// its type and class must match. Its VolgNr must also equal the source's, except that a target
    /// VolgNr of 0 counts as matching any source value.
    /// </summary>
    private static void SleepItemMee( DhDbItemRec ItemRec, DhDbDBPartitie DoelDbp) {
      DhDbLog.LogAssert( (   ItemRec.ItemType == DhDbItemType.Eigenschap
                          || ItemRec.ItemType == DhDbItemType.Eis
                          || ItemRec.ItemType == DhDbItemType.Opbouw
                         ), "DTKLINLB_SLITEMM_ITMTP1" );

      DhDbItemRec DoelRec;
      DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue( ItemRec.Id, out DoelRec );
      if( DoelRec == null ) {
        // The copy is built from ItemRec, so the source VolgNr is checked first. A target item
        // that has a different Id but this same number fails the assertion.
        DhDbLog.LogAssert( !DoelDbp.MemDbpManager.ItemSet.BestaatMbvVolgNrIndex( ItemRec.VolgNr ), "DTKLINLB_SLITEMM_VOLGNR1" );
        var it = new DhDbItem( ItemRec );
        String msg = ItemRec.MaakItemStr();
        DhDbLog.LogTrace( "DTKLINLB_SLITEMM_NEWITM", DhDbLogSeverity.InfoCompact, "Sleep ITEM mee: " + msg );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeItem( it, 0 ), DoelDbp );
      } else {
        DhDbLog.LogAssert( DoelRec.ItemType == ItemRec.ItemType, "DTKLINLB_SLITEMM_ITMTP2" );
        DhDbLog.LogAssert( DoelRec.KlasseId == ItemRec.KlasseId, "DTKLINLB_SLITEMM_KLAS" );
        // Worked case: with source VolgNr 7, a target VolgNr of 0 passes and a target VolgNr of 7
        // passes. A target VolgNr of 5 throws an Error2Corrupt exception that names both numbers
        // and the target item's Id.
        if( DoelRec.VolgNr != ItemRec.VolgNr && DoelRec.VolgNr != 0 ) {
          String msg = DoelRec.MaakItemStr() + "{" + DoelRec.Id.ToString() + "}";
          throw new DhDbException( "DTKLINLB_SLITEMM_VOLGNR2",
                                   DhDbLogSeverity.Error2Corrupt,
                                   "Doel-ITEM " + msg + " heeft VolgNr " + DoelRec.VolgNr.ToString()
                                   + " ongelijk aan VolgNr " + ItemRec.VolgNr.ToString()
                                   + " van overeenkomend bron-ITEM" );
        }
      }
    }

    /// <summary>
    /// Ensures the relation between an ItemContainer AlgObject and one of its Eigenschap or Eis
    /// items exists in the target. Both ends must belong to the same class. If the relation is
    /// missing, the container AlgObject and the item are each brought in when absent, and then a
    /// copy of the source relation is added. If the relation exists, the type and class of both of
    /// its ends are compared with the source's.
    /// </summary>
    private static void SleepIcEigMee( DhDbEigenschapRec IcEigRec,
                                      DhDbDBPartitie BronDbp,
                                      DhDbDBPartitie DoelDbp) {
      // The owning AlgObject and the item are read as the Data at the head of the relation's two
      // owner queues.
      var IcRec = (DhDbAlgObjectRec)IcEigRec.QHoortBijAlgObject.QHead.Data;
      var EigIt = (DhDbItemRec)IcEigRec.QHoortBijItem.QHead.Data;
      DhDbLog.LogAssert( (   IcRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject
                          || IcRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject
                         ), "DTKLINLB_SLICEIGM_AOTP1" );
      DhDbLog.LogAssert( (   EigIt.ItemType == DhDbItemType.Eigenschap
                          || EigIt.ItemType == DhDbItemType.Eis
                         ), "DTKLINLB_SLICEIGM_ITMTP1" );
      DhDbLog.LogAssert( IcRec.KlasseId == EigIt.KlasseId, "DTKLINLB_SLICEIGM_KLAS" );

      // EigKeyRecREUSE is a single shared key object in the target set. It is filled with the
      // (AlgObject Id, item Id) pair and used at once for the hash lookup. The nested Sleep calls
      // below fill the same object again, so nothing reads it after they run.
      DhDbEigenschapKeyRec DoelRec = DoelDbp.MemDbpManager.EigenschapSet.EigKeyRecREUSE;
      DoelRec.Vul( IcRec.Id, EigIt.Id );
      DhDbEigenschapRec DoelEigRec;
      DoelDbp.MemDbpManager.EigenschapSet.DHash.TryGetValue( DoelRec, out DoelEigRec );
      if( DoelEigRec == null ) {
        DhDbItemRec DoelItRec;
        DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue( EigIt.Id, out DoelItRec );
        // If the item is already in the target while this relation is not, the item must not yet
        // have a container Eigenschap there.
        if( DoelItRec != null ) {
          // Item bestaat al in doel-DBP
          DhDbLog.LogAssert( DoelItRec.ItemContainerEigenschap == null, "DTKLINLB_SLICEIGM_ALIC" );
        }

        // sleep AO (IC) en Item mee
        SleepAoIcMee( IcRec, BronDbp, DoelDbp );
        // The relation added below refers to both ends by Id, so the AlgObject and the item are
        // put in place first.
        SleepItemMee( EigIt, DoelDbp );

        // voeg toe EigenschapRelatie (IC)
        var rt = new DhDbEigenschap( IcEigRec );
        String msg1 = IcRec.MaakAlgObjStrMetType();
        String msg2 = EigIt.MaakItemStr();
        DhDbLog.LogTrace( "DTKLINLB_SLICEIGM_NEWEIG", DhDbLogSeverity.InfoCompact, "Sleep IC-EIG mee: " + msg1 + msg2 );
        // The copy is added unchanged, so in the target it keeps the source's AlgObject Id and
        // item Id.
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new AldeRenOpdrachtVoegToeEigenschap( rt, 0 ), DoelDbp );
      } else {
        // Verifiëren
        var DoelRecAot = (DhDbAlgObjectRec)DoelEigRec.QHoortBijAlgObject.QHead.Data;
        var DoelRecIt = (DhDbItemRec)DoelEigRec.QHoortBijItem.QHead.Data;
        DhDbLog.LogAssert( DoelRecAot.AlgObjectType == IcRec.AlgObjectType, "DTKLINLB_SLICEIGM_AOTP2" );
        DhDbLog.LogAssert( DoelRecAot.KlasseId == IcRec.KlasseId, "DTKLINLB_SLICEIGM_AOKLAS" );
        DhDbLog.LogAssert( DoelRecIt.ItemType == EigIt.ItemType, "DTKLINLB_SLICEIGM_ITMTP2" );
        DhDbLog.LogAssert( DoelRecIt.KlasseId == EigIt.KlasseId, "DTKLINLB_SLICEIGM_ITMKLAS" );
      }
    }

    /// <summary>
    /// Opbouw counterpart of SleepIcEigMee. The container AlgObject comes from the head of the
    /// relation's BovenObject queue, and the item must be of type Opbouw. The key is the (AlgObject
    /// Id, item Id) pair in the target's OpbouwItemRelatie set. A missing relation is added after
    /// its container AlgObject and its item are brought in; an existing one is compared on type and
    /// class at both ends.
    /// </summary>
    private static void SleepIcOirMee( DhDbOpbouwItemRelatieRec IcOirRec,
                                       DhDbDBPartitie BronDbp,
                                       DhDbDBPartitie DoelDbp) {
      var IcRec = (DhDbAlgObjectRec)IcOirRec.QHoortBijBovenObject.QHead.Data;
      var OirIt = (DhDbItemRec)IcOirRec.QHoortBijItem.QHead.Data;
      DhDbLog.LogAssert( ( IcRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject
                          || IcRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject
                         ), "DTKLINLB_SLICOIRM_AOTP1" );
      DhDbLog.LogAssert( OirIt.ItemType == DhDbItemType.Opbouw, "DTKLINLB_SLICOIRM_ITMTP1" );
      DhDbLog.LogAssert( IcRec.KlasseId == OirIt.KlasseId, "DTKLINLB_SLICOIRM_KLAS" );

      // Same shared-key rule as in SleepIcEigMee: this lookup completes before the nested calls
      // fill OirKeyRecREUSE again.
      DhDbOpbouwItemRelatieKeyRec DoelRec = DoelDbp.MemDbpManager.OpbouwItemRelatieSet.OirKeyRecREUSE;
      DoelRec.Vul( IcRec.Id, OirIt.Id );
      DhDbOpbouwItemRelatieRec DoelOirRec;
      DoelDbp.MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue( DoelRec, out DoelOirRec );
      if( DoelOirRec == null ) {
        DhDbItemRec DoelItRec;
        DoelDbp.MemDbpManager.ItemSet.DHash.TryGetValue( OirIt.Id, out DoelItRec );
        // A target item that lacks this relation must not already carry a container
        // OpbouwItemRelatie.
        if( DoelItRec != null ) {
          // Item bestaat al in doel-DBP
          DhDbLog.LogAssert( DoelItRec.ItemContainerOpbouwItemRelatie == null, "DTKLINLB_SLICOIRM_ALIC" );
        }

        // sleep AO (IC) en Item mee
        SleepAoIcMee( IcRec, BronDbp, DoelDbp );
        SleepItemMee( OirIt, DoelDbp );

        // voeg toe OpbouwItemRelatie (IC)
        var rt = new DhDbOpbouwItemRelatie( IcOirRec );
        String msg1 = IcRec.MaakAlgObjStrMetType();
        String msg2 = OirIt.MaakItemStr();
        DhDbLog.LogTrace( "DTKLINLB_SLICOIRM_NEWOIR", DhDbLogSeverity.InfoCompact,
                          "Sleep IC-OIR mee: " + msg1 + msg2 );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeOpbouwItemRelatie( rt, 0 ), DoelDbp );
      } else {
        // Verifiëren
        var DoelRecAot = (DhDbAlgObjectRec)DoelOirRec.QHoortBijBovenObject.QHead.Data;
        var DoelRecIt = (DhDbItemRec)DoelOirRec.QHoortBijItem.QHead.Data;
        DhDbLog.LogAssert( DoelRecAot.AlgObjectType == IcRec.AlgObjectType, "DTKLINLB_SLICOIRM_AOTP2" );
        DhDbLog.LogAssert( DoelRecAot.KlasseId == IcRec.KlasseId, "DTKLINLB_SLICOIRM_AOKLAS" );
        DhDbLog.LogAssert( DoelRecIt.ItemType == OirIt.ItemType, "DTKLINLB_SLICOIRM_ITMTP2" );
        DhDbLog.LogAssert( DoelRecIt.KlasseId == OirIt.KlasseId, "DTKLINLB_SLICOIRM_ITMKLAS" );
      }
    }

    /// <summary>
    /// Copies one Eigenschap relation of a Deelobject whose item belongs to some ItemContainer.
    /// SleepDoMeeSub calls it for each relation right after adding that Deelobject to the target.
    /// It checks that the item's class fits the Deelobject's class and asserts that the relation is
    /// not yet in the target. It then brings in the item's container Eigenschap, verifies the
    /// Deelobject, and adds a copy of EigRec.
    /// </summary>
    private static void SleepEigRecVanDoMee( DhDbEigenschapRec EigRec,
                                             DhDbDBPartitie BronDbp,
                                             DhDbDBPartitie DoelDbp) {
      var DoObjRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
      var DoRecIt = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
      DhDbLog.LogAssert( DoObjRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "DTKLINLB_SLEIGRVDOM_AOTP1" );
      DhDbLog.LogAssert( (   DoRecIt.ItemType == DhDbItemType.Eigenschap
                          || DoRecIt.ItemType == DhDbItemType.Eis
                         ), "DTKLINLB_SLEIGRVDOM_ITMTP1" );
      // The item must be held by a container relation other than EigRec itself, because EigRec
      // belongs to a Deelobject and not to an ItemContainer.
      DhDbLog.LogAssert( DoRecIt.ItemContainerEigenschap != null, "DTKLINLB_SLEIGRVDOM_NOICEIG" );
      DhDbLog.LogAssert( DoRecIt.ItemContainerEigenschap != EigRec, "DTKLINLB_SLEIGRVDOM_ISICEIG" );

      DhDbKlasseRec DoObjKlasRec = DoObjRec.GeefKlasseRec();
      DhDbKlasseRec DoRecItKlasRec = DoRecIt.HoortBijKlasse;
      // Rules checked below, chosen by the Deelobject's own DeelobjectType. A Stramienobject, or a
      // Ruimteobject that points to a non-Ruimteobject item, must share the item class's
      // BouwobjectKlasse. A Ruimteobject that points to a Ruimteobject item, and any other
      // Deelobject, must have exactly the item's class. The item's own class may never be a
      // Stramienobject.
      DhDbLog.LogAssert( DoRecItKlasRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Stramienobject,
                         "DTKLINLB_SLEIGRVDOM_DOTTP" );
      if( DoObjKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Stramienobject ) {
        // Do-stramienobject referereert naar gewoon deelobject
        DhDbKlasseRec StmBoKlas = DoObjKlasRec.BouwobjectKlasse;
        DhDbKlasseRec DoBoKlas = DoRecItKlasRec.BouwobjectKlasse;
        DhDbLog.LogAssert( (StmBoKlas == DoBoKlas), "DTKLINLB_SLEIGRVDOM_KLAS1" );
      } else if( DoObjKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Ruimteobject ) {
        // Do-ruimteobject MOET naar ruimteobject refereren
        if( DoRecItKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Ruimteobject ) {
          DhDbLog.LogAssert( (DoObjKlasRec == DoRecItKlasRec), "DTKLINLB_SLEIGRVDOM_KLAS2" );
        } else {
          // Do-ruimteobject MOET naar gewoon deelobject refereren
          DhDbKlasseRec StmBoKlas = DoObjKlasRec.BouwobjectKlasse;
          DhDbKlasseRec DoBoKlas = DoRecItKlasRec.BouwobjectKlasse;
          DhDbLog.LogAssert( (StmBoKlas == DoBoKlas), "DTKLINLB_SLEIGRVDOM_KLAS3" );
        }
      } else {
        // Do-gewone deelobject MOET naar gewone deelobject dezelfde klasse refereren
        DhDbLog.LogAssert( (DoObjKlasRec == DoRecItKlasRec), "DTKLINLB_SLEIGRVDOM_KLAS4" );
      }

      DhDbEigenschapKeyRec DoelRec = DoelDbp.MemDbpManager.EigenschapSet.EigKeyRecREUSE;
      DoelRec.Vul( DoObjRec.Id, DoRecIt.Id );
      DhDbEigenschapRec DoelEigRec;
      DoelDbp.MemDbpManager.EigenschapSet.DHash.TryGetValue( DoelRec, out DoelEigRec );
      // SleepDoMeeSub added the Deelobject just before calling this method, so the Deelobject
      // cannot have any relations in the target yet; this assertion confirms that.
      DhDbLog.LogAssert( DoelEigRec == null, "DTKLINLB_SLEIGRVDOM_DLEIGEXST" );

      // sleep Eigenschap mee (IC)
      SleepIcEigMee( DoRecIt.ItemContainerEigenschap, BronDbp, DoelDbp );

      // sleep DeelObject mee
      SleepDoMee( DoObjRec, true, BronDbp, DoelDbp );

      // voeg toe EigenschapRelatie van DO
      var rt = new DhDbEigenschap( EigRec );
      String msg1 = DoObjRec.MaakAlgObjStrMetType();
      String msg2 = DoRecIt.MaakItemStr();
      DhDbLog.LogTrace( "DTKLINLB_SLEIGRVDOM_NEWEIG", DhDbLogSeverity.InfoCompact, "Sleep EIG van DO mee " + msg1 + msg2 );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new AldeRenOpdrachtVoegToeEigenschap( rt, 0 ), DoelDbp );
    }

    /// <summary>
    /// Variant of SleepEigRecVanDoMee for ZOEKMODUS, where the Eigenschap arrives as a
    /// DhDbEigenschap from a read-list command instead of as a queue record. The item is looked up
    /// by EigenschapItemId in the source's item hash. The same class rules and the same order of
    /// steps follow. The passed object itself goes to the add command, since its AlgObject is
    /// already the Deelobject being copied.
    /// </summary>
    private static void SleepEigVanDoMee( DhDbAlgObjectRec DoRec,
                                          DhDbEigenschap Eig,
                                          DhDbDBPartitie BronDbp,
                                          DhDbDBPartitie DoelDbp) {
      DhDbLog.LogAssert( DoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "DTKLINLB_SLEIGVDOM_AOTP1" );
      DhDbItemRec EigIt;
      BronDbp.MemDbpManager.ItemSet.DHash.TryGetValue( Eig.EigenschapItemId, out EigIt );
      DhDbLog.LogAssert( EigIt != null, "DTKLINLB_SLEIGVDOM_ITMNULL" );
      DhDbLog.LogAssert( (   EigIt.ItemType == DhDbItemType.Eigenschap
                          || EigIt.ItemType == DhDbItemType.Eis
                         ), "DTKLINLB_SLEIGVDOM_ITMTP1" );
      DhDbLog.LogAssert( EigIt.ItemContainerEigenschap != null, "DTKLINLB_SLEIGVDOM_NOICEIG" );
      // Eig is not a queue record, so it cannot be compared by reference with the item's container
      // Eigenschap. The container's owning AlgObject Id is compared with Eig.AlgObjectId instead.
      DhDbLog.LogAssert( ( ((DhDbAlgObjectRec)EigIt.ItemContainerEigenschap.QHoortBijAlgObject.QHead.Data).Id
                          != Eig.AlgObjectId ), "DTKLINLB_SLEIGVDOM_ISICEIG" );

      DhDbKlasseRec DoObjKlasRec = DoRec.GeefKlasseRec();
      DhDbKlasseRec EigItKlasRec = EigIt.HoortBijKlasse;
      DhDbLog.LogAssert( EigItKlasRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Stramienobject,
                         "DTKLINLB_SLEIGVDOM_DOTTP" );
      if( DoObjKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Stramienobject ) {
        // Do-stramienobject referereert naar gewoon deelobject
        DhDbKlasseRec StmBoKlas = DoObjKlasRec.BouwobjectKlasse;
        DhDbKlasseRec DoBoKlas = EigItKlasRec.BouwobjectKlasse;
        DhDbLog.LogAssert( (StmBoKlas == DoBoKlas), "DTKLINLB_SLEIGVDOM_KLAS1" );
      } else if( DoObjKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Ruimteobject ) {
        // Do-ruimteobject MOET naar ruimteobject refereren
        if( EigItKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Ruimteobject ) {
          DhDbLog.LogAssert( (DoObjKlasRec == EigItKlasRec), "DTKLINLB_SLEIGVDOM_KLAS2" );
        } else {
          // Do-ruimteobject MOET naar gewoon deelobject refereren
          DhDbKlasseRec StmBoKlas = DoObjKlasRec.BouwobjectKlasse;
          DhDbKlasseRec DoBoKlas = EigItKlasRec.BouwobjectKlasse;
          DhDbLog.LogAssert( (StmBoKlas == DoBoKlas), "DTKLINLB_SLEIGVDOM_KLAS3" );
        }
      } else {
        // Do-gewone deelobject MOET naar gewone deelobject dezelfde klasse refereren
        DhDbLog.LogAssert( (DoObjKlasRec == EigItKlasRec), "DTKLINLB_SLEIGVDOM_KLAS4" );
      }

      DhDbEigenschapKeyRec DoelRec = DoelDbp.MemDbpManager.EigenschapSet.EigKeyRecREUSE;
      DoelRec.Vul( DoRec.Id, EigIt.Id );
      DhDbEigenschapRec DoelEigRec;
      DoelDbp.MemDbpManager.EigenschapSet.DHash.TryGetValue( DoelRec, out DoelEigRec );
      DhDbLog.LogAssert( DoelEigRec == null, "DTKLINLB_SLEIGVDOM_DLEIGEXST" );

      // sleep Eigenschap mee (IC)
      SleepIcEigMee( EigIt.ItemContainerEigenschap, BronDbp, DoelDbp );

      // sleep DeelObject mee
      SleepDoMee( DoRec, true, BronDbp, DoelDbp );

      // voeg toe EigenschapRelatie van DO
      String msg1 = DoRec.MaakAlgObjStrMetType();
      String msg2 = EigIt.MaakItemStr();
      DhDbLog.LogTrace( "DTKLINLB_SLEIGVDOM_NEWEIG", DhDbLogSeverity.InfoCompact, "Sleep EIG van DO mee " + msg1 + msg2 );
      // Eig is handed over as it is; none of its fields are changed before it is added.
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new AldeRenOpdrachtVoegToeEigenschap( Eig, 0 ), DoelDbp );
    }

    /// <summary>
    /// Copies one Eigenschap of a Bouwobject or instance to the new instance IboId. A fresh
    /// DhDbEigenschap is built from EigRec and only its AlgObjectId is changed, so the source
    /// relation stays as it is. When IcEigMeeslepen is true, the item's container Eigenschap is
    /// brought into the target first, together with its container AlgObject and the item. Callers
    /// pass true when source and target partitions differ.
    /// </summary>
    private static void KopieerEigRecVanXBoNaarIbo( DhDbEigenschapRec EigRec,
                                                    Guid IboId,
                                                    Boolean IcEigMeeslepen,
                                                    DhDbDBPartitie BronDbp,
                                                    DhDbDBPartitie DoelDbp) {
      var EigIt = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
      DhDbLog.LogAssert( (   EigIt.ItemType == DhDbItemType.Eigenschap
                          || EigIt.ItemType == DhDbItemType.Eis
                         ), "DTKLINLB_KEIGRXBO2IBO_ITMTP" );
      // The container relation must exist and must be a different record from EigRec, because
      // EigRec belongs to the Bouwobject or instance being copied.
      if( IcEigMeeslepen) {
        DhDbLog.LogAssert( EigIt.ItemContainerEigenschap != null, "DTKLINLB_KEIGRXBO2IBO_NOICEIG" );
        DhDbLog.LogAssert( EigIt.ItemContainerEigenschap != EigRec,   "DTKLINLB_KEIGRXBO2IBO_ISICEIG" );

        // sleep Eigenschap van IC mee, indien het object nog niet bestaat
        SleepIcEigMee( EigIt.ItemContainerEigenschap, BronDbp, DoelDbp );
      }

      // voeg toe Eigenschap
      var rt = new DhDbEigenschap( EigRec );
      rt.AlgObjectId = IboId;
      String msg = EigIt.MaakItemStr();
      DhDbLog.LogTrace( "DTKLINLB_KEIGRXBO2IBO_NEWEIG", DhDbLogSeverity.InfoCompact,
        "Kopie EIG van XBO " + IboId.ToString() + msg );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new AldeRenOpdrachtVoegToeEigenschap( rt, 0 ), DoelDbp );
    }

    /// <summary>
    /// ZOEKMODUS counterpart of KopieerEigRecVanXBoNaarIbo. Here the passed Eig object itself is
    /// retargeted: its AlgObjectId is overwritten with IboId before it goes to the add command.
    /// After the call, the caller's object therefore refers to the new instance and no longer to
    /// the source object.
    /// </summary>
    private static void KopieerEigVanXBoNaarIbo( DhDbEigenschap Eig,
                                                 Guid IboId,
                                                 Boolean IcEigMeeslepen,
                                                 DhDbDBPartitie BronDbp,
                                                 DhDbDBPartitie DoelDbp) {
      DhDbItemRec EigIt;
      BronDbp.MemDbpManager.ItemSet.DHash.TryGetValue( Eig.EigenschapItemId, out EigIt );
      DhDbLog.LogAssert( EigIt != null, "DTKLINLB_KEIGXBO2IBO_ITMNULL" );
      DhDbLog.LogAssert( (   EigIt.ItemType == DhDbItemType.Eigenschap
                          || EigIt.ItemType == DhDbItemType.Eis
                         ), "DTKLINLB_KEIGXBO2IBO_ITMTP" );
      // The owner check below still sees the source object's Id in Eig.AlgObjectId, because
      // AlgObjectId is only overwritten after this block.
      if( IcEigMeeslepen) {
        DhDbLog.LogAssert( EigIt.ItemContainerEigenschap != null, "DTKLINLB_KEIGXBO2IBO_NOICEIG" );
        DhDbLog.LogAssert( ( ((DhDbAlgObjectRec)EigIt.ItemContainerEigenschap.QHoortBijAlgObject.QHead.Data).Id
                            != Eig.AlgObjectId ), "DTKLINLB_KEIGXBO2IBO_ISICEIG" );

        // sleep Eigenschap van IC mee, indien het object nog niet bestaat
        SleepIcEigMee( EigIt.ItemContainerEigenschap, BronDbp, DoelDbp );
      }

      // voeg toe Eigenschap
      Eig.AlgObjectId = IboId;
      String msg = EigIt.MaakItemStr();
      DhDbLog.LogTrace( "DTKLINLB_KEIGXBO2IBO_NEWEIG", DhDbLogSeverity.InfoCompact,
        "Kopie EIG van XBO " + IboId.ToString() + msg );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new AldeRenOpdrachtVoegToeEigenschap( Eig, 0 ), DoelDbp );
    }

    /// <summary>
    /// Opbouw counterpart of SleepEigRecVanDoMee. SleepDoMeeSub calls it for each OpbouwItemRelatie
    /// of a newly added Deelobject. It asserts that the relation is absent in the target, brings in
    /// the item's container OpbouwItemRelatie, verifies that the Deelobject is present, and adds a
    /// copy. Unlike the Eigenschap helpers, it checks no class rule between the Deelobject and the
    /// item.
    /// </summary>
    private static void SleepOirVanDoMee( DhDbOpbouwItemRelatieRec OirRec,
                                          DhDbDBPartitie BronDbp,
                                          DhDbDBPartitie DoelDbp) {
      var AoRec = (DhDbAlgObjectRec)OirRec.QHoortBijBovenObject.QHead.Data;
      var ItRec = (DhDbItemRec)OirRec.QHoortBijItem.QHead.Data;
      DhDbLog.LogAssert( AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject,
                         "DTKLINLB_SLOIRVDOM_AOTP1" );
      DhDbLog.LogAssert( ItRec.ItemType == DhDbItemType.Opbouw, "DTKLINLB_SLOIRVDOM_ITMTP1" );
      DhDbLog.LogAssert( ItRec.ItemContainerOpbouwItemRelatie != null, "DTKLINLB_SLOIRVDOM_NOICOIR" );
      DhDbLog.LogAssert( ItRec.ItemContainerOpbouwItemRelatie != OirRec, "DTKLINLB_SLOIRVDOM_ISICOIR" );

      DhDbOpbouwItemRelatieKeyRec DoelRec = DoelDbp.MemDbpManager.OpbouwItemRelatieSet.OirKeyRecREUSE;
      DoelRec.Vul( AoRec.Id, ItRec.Id );
      DhDbOpbouwItemRelatieRec DoelOirRec;
      DoelDbp.MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue( DoelRec, out DoelOirRec );
      // As in SleepEigRecVanDoMee, the Deelobject was added just before this call, so the relation
      // has to be absent from the target.
      DhDbLog.LogAssert( DoelOirRec == null, "DTKLINLB_SLOIRVDOM_DLOIREXST" );

      // sleep Opbouw_item_relatie mee (IC)
      SleepIcOirMee( ItRec.ItemContainerOpbouwItemRelatie, BronDbp, DoelDbp );

      // sleep Deelobject mee
      SleepDoMee( AoRec, true, BronDbp, DoelDbp );

      // voeg toe OpbouwItemRelatie van DO
      var rt = new DhDbOpbouwItemRelatie( OirRec );
      String msg1 = AoRec.MaakAlgObjStrMetType();
      String msg2 = ItRec.MaakItemStr();
      DhDbLog.LogTrace( "DTKLINLB_SLOIRVDOM_NEWOIR", DhDbLogSeverity.InfoCompact, "Sleep OIR van DO mee: " + msg1 + msg2 );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeOpbouwItemRelatie( rt, 0 ), DoelDbp );
    }

    /// <summary>
    /// Copies one OpbouwItemRelatie of a Bouwobject or instance to the new instance IboId,
    /// optionally with its OpbouwRelaties. InstantieerEboVanafBo passes false/false, which copies
    /// no OpbouwRelaties. InstantieerVanafInstantie passes IboOpbouwRelatiesMeenemen/false, which
    /// can copy every OpbouwRelatie but only within one partition. KopieerDeelmodelSub passes
    /// false/true, which copies only the OpbouwRelaties whose lower object is an instance.
    /// </summary>
    private static void KopieerOirVanXBoNaarIbo( DhDbOpbouwItemRelatieRec OirRec,
                                                 Guid IboId,
                                                 Boolean IcOirMeeslepen,
                                                 Boolean OokAlleOrsKopieren,
                                                 Boolean AlleenOrsNaarIbosKopieren,
                                                 DhDbDBPartitie BronDbp,
                                                 DhDbDBPartitie DoelDbp) {
      // The two OpbouwRelatie flags exclude each other. On two Booleans, the non-short-circuit &
      // gives the same result as a plain AND.
      DhDbLog.LogAssert( !(OokAlleOrsKopieren & AlleenOrsNaarIbosKopieren),
                         "DTKLINLB_KOIRXBO2IBO_ORVLAGS" );

      var OirIt = (DhDbItemRec)OirRec.QHoortBijItem.QHead.Data;
      // Items of type VrijeRelatie are skipped completely: no record is written for them and none
      // of their OpbouwRelaties are visited.
      if( OirIt.ItemType == DhDbItemType.VrijeRelatie ) {
        // Geen actie
        return;
      }
      DhDbLog.LogAssert( OirIt.ItemType == DhDbItemType.Opbouw, "DTKLINLB_KOIRXBO2IBO_ITMTP" );
      String msg = OirIt.MaakItemStr();

      // The pull flag is !WASZELFDE, or true in KopieerDeelmodelSub, so the container relation is
      // brought in whenever the target is another partition.
      if( IcOirMeeslepen ) {
        DhDbLog.LogAssert( OirIt.ItemContainerOpbouwItemRelatie != null, "DTKLINLB_KOIRXBO2IBO_NOICOIR" );
        DhDbLog.LogAssert( OirIt.ItemContainerOpbouwItemRelatie != OirRec, "DTKLINLB_KOIRXBO2IBO_ISICOIR" );

        // sleep Opbouwrelatie van IC mee, indien het object nog niet bestaat
        SleepIcOirMee( OirIt.ItemContainerOpbouwItemRelatie, BronDbp, DoelDbp );
      }

      // voeg toe OpbouwItemRelatie
      var SubOir = new DhDbOpbouwItemRelatie( OirRec );
      // Only BovenObjectId is changed on the copy, so that it points to the new instance. The
      // OpbouwRelaties added below get the same BovenObjectId.
      SubOir.BovenObjectId = IboId;
      DhDbLog.LogTrace( "DTKLINLB_KOIRXBO2IBO_NEWOIR", DhDbLogSeverity.InfoCompact,
        "Kopie OIR van XBO " + IboId.ToString() + msg );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeOpbouwItemRelatie( SubOir, 0 ), DoelDbp );

      if( (OokAlleOrsKopieren || AlleenOrsNaarIbosKopieren) && OirRec.QOmvatOpbouwRelaties != null ) {
        // The queue is circular and its head is the end marker. The walk starts at the head's Next
        // and stops when it reaches the item that is its own QHead. The next link is read before
        // the current record is used.
        DhDbQueueItem OrQItem = OirRec.QOmvatOpbouwRelaties.Next;
        while( OrQItem != OrQItem.QHead ) {
          var OnderboRec = (AldeRenOpbouwRelatieRec)OrQItem.Data;
          OrQItem = OrQItem.Next;
          var OnderboObjRec = (DhDbAlgObjectRec)OnderboRec.QHoortBijOnderBouwobject.QHead.Data;
          Boolean BerKopieren;
          // Example: with AlleenOrsNaarIbosKopieren, an OpbouwRelatie to an
          // InstantiePlaatsingBouwobject is copied, but one to a plain Bouwobject is not. With
          // OokAlleOrsKopieren, both are copied.
          if( OokAlleOrsKopieren ) {
            BerKopieren = true;
          } else {
            // ( AlleenOrsNaarIbosKopieren)
            BerKopieren =    OnderboObjRec.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject
                          || OnderboObjRec.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject;
          }
          if( BerKopieren ) {
            // voeg toe OpbouwRelatie
            var SubOr = new DhDbOpbouwRelatie( OnderboRec );
            SubOr.BovenObjectId = IboId;
            String msg2 = OnderboObjRec.MaakAlgObjStrMetType();
            DhDbLog.LogTrace( "DTKLINLB_KOIRXBO2IBO_NEWOR", DhDbLogSeverity.InfoCompact,
              "Kopie OR van XBO " + IboId.ToString() + msg + msg2 );
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeOpbouwRelatie( SubOr, 0 ), DoelDbp );
          }
        }
      }
    }

    /// <summary>
    /// Brings a Deelobject into the target partition together with its tree ancestors,
    /// Eigenschappen and OpbouwItemRelaties. The class's ItemContainer AlgObject is brought in
    /// first. With MoetAlBestaan true, the Deelobject must already be in the target and is only
    /// verified. With false, SleepDoMeeSub does the lookup and copies the Deelobject if it is
    /// missing.
    /// </summary>
    private static void SleepDoMee( DhDbAlgObjectRec DoRec,
                                    Boolean MoetAlBestaan,
                                    DhDbDBPartitie BronDbp,
                                    DhDbDBPartitie DoelDbp) {
      DhDbLog.LogAssert( DoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "DTKLINLB_SLDOM_AOTP" );
      DhDbKlasseRec DoKlas = DoRec.GeefKlasseRec();
      DhDbLog.LogAssert( DoKlas.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "DTKLINLB_SLDOM_KLASTP" );

      DhDbAlgObjectRec DoelDoRec;
      // With MoetAlBestaan, the target record is fetched here and handed on, so SleepDoMeeSub
      // skips its own lookup and goes straight to verification.
      if( MoetAlBestaan ) {
        DoelDbp.MemDbpManager.AlgObjectSet.DHash.TryGetValue( DoRec.Id, out DoelDoRec );
        DhDbLog.LogAssert( DoelDoRec != null, "DTKLINLB_SLDOM_MSTEXST" );
      } else {
        DoelDoRec = null;
      }

      // sleep AO (IC) mee, if not yet present
      SleepAoIcMee( DoKlas.ItemContainer, BronDbp, DoelDbp );

      // DoRec.KlasseId is passed down so that every ancestor reached through the recursion is
      // checked against this same class.
      SleepDoMeeSub( DoRec, DoRec.KlasseId, DoelDoRec, BronDbp, DoelDbp );
    }

    /// <summary>
    /// Recursive worker of SleepDoMee. DoelDoRec is the target record when the caller already found
    /// it, or null, in which case it is looked up here. A missing Deelobject is added after its
    /// tree parent, so a chain of ancestors goes in root first. Its Eigenschappen and
    /// OpbouwItemRelaties are then copied. A Deelobject already present is checked for type, class
    /// and VolgNr, which ends the recursion at the first ancestor the target already has.
    /// </summary>
    private static void SleepDoMeeSub( DhDbAlgObjectRec DoRec,
                                       Guid KlasseId,
                                       DhDbAlgObjectRec DoelDoRec,
                                       DhDbDBPartitie BronDbp,
                                       DhDbDBPartitie DoelDbp) {
      DhDbLog.LogAssert( DoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "DTKLINLB_SLDOMS_AOTP1" );
      DhDbLog.LogAssert( DoRec.KlasseId == KlasseId, "DTKLINLB_SLDOMS_DOT1" );

      // The lookup happens only when the caller passed null, so the recursive calls for parents
      // always look themselves up.
      if( DoelDoRec == null) {
        DoelDbp.MemDbpManager.AlgObjectSet.DHash.TryGetValue( DoRec.Id, out DoelDoRec );
      }
      if( DoelDoRec == null ) {
        // sleep AO (DO) mee, if not yet present

        // voeg toe AlgObject (DO)
        DhDbLog.LogAssert( !DoelDbp.MemDbpManager.AlgObjectSet.BestaatMbvVolgNrIndex( DoRec.VolgNr ),
                           "DTKLINLB_SLDOMS_VOLGNR1" );
        // The parent is handled before the child's add command, so a child never enters the target
        // ahead of its tree parent.
        if( DoRec.QHoortBijBoomouder != null) {
          // maar eerst de boomouder
          SleepDoMeeSub( (DhDbAlgObjectRec)DoRec.QHoortBijBoomouder.QHead.Data, KlasseId, null, BronDbp, DoelDbp );
        }
        // CYLEBEX_INFO_MEENEMEN is false, so the copy carries no CYLEBEX information.
        var rt = new DhDbAlgObject( DoRec, true, true, true, CYLEBEX_INFO_MEENEMEN );
        String msg = DoRec.MaakAlgObjStrMetType();
        DhDbLog.LogTrace( "DTKLINLB_SLDOMS_CURDO", DhDbLogSeverity.InfoCompact, "Sleep DO mee: " + msg );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeAlgObject( rt, false, 0 ), DoelDbp );

        // sleep DO Eigenschappen en OIRs mee
        if( BronDbp.MemDbpManager.ZOEKMODUS ) {
          // In ZOEKMODUS the Eigenschappen are read through a read-list command on the source,
          // with a wildcard item Id. The dump in this class warns that in this mode not all
          // Eigenschappen appear in the queues.
          var LeesLijstOpdracht = new AldeRenOpdrachtLeesLijstEigenschap( DoRec.Id, DhDbDataManager.WildCardGuid, false, true, 0 );
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( LeesLijstOpdracht, BronDbp );
          for( int i = 0 ; i < LeesLijstOpdracht.InfoLijst.Count; i++) {
            var Eig = LeesLijstOpdracht.InfoLijst[i].Record;
            SleepEigVanDoMee( DoRec, Eig, BronDbp, DoelDbp );
          }
        } else {
          // Otherwise the Deelobject's Eigenschap queue is walked directly. Each helper call
          // re-verifies this Deelobject through SleepDoMee with MoetAlBestaan true. That check
          // succeeds because the add command above has already run.
          if( DoRec.QOmvatEigenschappen != null ) {
            DhDbQueueItem EigQItem = DoRec.QOmvatEigenschappen.Next;
            while( EigQItem != EigQItem.QHead ) {
              var EigRec = (DhDbEigenschapRec)EigQItem.Data;
              EigQItem = EigQItem.Next;
              SleepEigRecVanDoMee( EigRec, BronDbp, DoelDbp );
            }
          }
        }
        // OpbouwItemRelaties are always taken from the queue, in ZOEKMODUS and outside it.
        if( DoRec.QOmvatOpbouwItemRelaties != null ) {
          DhDbQueueItem OirQItem = DoRec.QOmvatOpbouwItemRelaties.Next;
          while( OirQItem != OirQItem.QHead ) {
            var OirRec = (DhDbOpbouwItemRelatieRec)OirQItem.Data;
            OirQItem = OirQItem.Next;
            SleepOirVanDoMee( OirRec, BronDbp, DoelDbp );
          }
        }
      } else {
        // Verifiëren
        DhDbLog.LogAssert( DoelDoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "DTKLINLB_SLDOMS_AOTP2" );
        DhDbLog.LogAssert( DoelDoRec.KlasseId == KlasseId, "DTKLINLB_SLDOMS_DOT2" );
        // Same VolgNr rule as in SleepItemMee: a target VolgNr of 0 matches any source VolgNr, and
        // any other mismatch throws Error2Corrupt.
        if( DoelDoRec.VolgNr != DoRec.VolgNr && DoelDoRec.VolgNr != 0 ) {
          String msg = DoelDoRec.MaakAlgObjStrMetType();
          throw new DhDbException( "DTKLINLB_SLDOMS_VOLGNR2",
                                   DhDbLogSeverity.Error2Corrupt,
                                   "Doel-DO " + msg + " heeft VolgNr " + DoelDoRec.VolgNr.ToString()
                                   + " ongelijk aan VolgNr " + DoRec.VolgNr.ToString()
                                   + " van overeenkomend bron-DO" );
        }
      }
    }

    /// <summary>
    /// Collects the DeelobjectRelatie records of an object into an array of AantDots slots, indexed
    /// by each Deelobject class's DotInBotItemIdVolgNr. It walks the object's
    /// DeelobjectItemRelatieRow and checks that every item is a Deelobject item whose class lies
    /// under BotRec. The row position must equal the class's VolgNr. Each slot must receive exactly
    /// one relation: a second relation for a slot throws, and an empty slot fails the final
    /// assertion.
    /// </summary>
    private static DhDbDeelobjectRelatieRec[] GeefDorRowVanEbo( DhDbAlgObjectRec EboRec, DhDbKlasseRec BotRec, Int32 AantDots ) {
      var rt = new DhDbDeelobjectRelatieRec[AantDots];
      if( EboRec.DeelobjectItemRelatieRow != null ) {
        for( int i = 0 ; i < EboRec.DeelobjectItemRelatieRow.Length ; i++ ) {
          DhDbDeelobjectItemRelatieRec DorItRow = EboRec.DeelobjectItemRelatieRow[i];
          if( DorItRow != null ) {
            // verifiëren
            DhDbItemRec ItRec = DorItRow.HoortBijItem;
            DhDbLog.LogAssert( ItRec.ItemType == DhDbItemType.Deelobject, "DTKLINLB_GDORSVEBO_ITEMTP" );
            DhDbKlasseRec ItKlasRec = ItRec.HoortBijKlasse;
            DhDbLog.LogAssert( ItKlasRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject,
                               "DTKLINLB_GDORSVEBO_KLASTP2" );
            // Classes are compared through their KlasseBasisRec Ids, not by reference.
            DhDbLog.LogAssert( ( ItKlasRec.BouwobjectKlasse.KlasseBasisRec.Id == BotRec.KlasseBasisRec.Id),
                               "DTKLINLB_GDORSVEBO_BOTERR" );
            Int32 DotVolgNr = ItKlasRec.KlasseBasisRec.DotInBotItemIdVolgNr;
            DhDbLog.LogAssert((DotVolgNr < AantDots), "DTKLINLB_GDORSVEBO_DOTVLGNR1");
            // Example with AantDots 3: a relation at row index 1 must belong to a class with
            // DotInBotItemIdVolgNr 1. A VolgNr of 3 fails the first assertion and a VolgNr of 2
            // fails the second.
            DhDbLog.LogAssert( DotVolgNr == i, "DTKLINLB_GDORSVEBO_DOTVLGNR2" );

            for( int k = 0; k < DorItRow.QDeelobjectRelatieMemberSet.Count; k++ ) {
              var DorMem = (DhDbDeelobjectRelatieRec)DorItRow.QDeelobjectRelatieMemberSet.MemberRow[k];
              DhDbLog.LogAssert( ( ((DhDbAlgObjectRec)DorMem.QHoortBijDeelobject.QHead.Data).AlgObjectType
                                   == DhDbAlgObjectType.Deelobject ), "DTKLINLB_GDORSVEBO_DOAOTP" );
              // A second member for the same VolgNr lands on an occupied slot. It throws instead
              // of overwriting the first member.
              if( rt[DotVolgNr] == null ) {
                rt[DotVolgNr] = DorMem;
              } else {
                throw new DhDbException( "DTKLINLB_GDORSVEBO_DOTDUBB",
                                         DhDbLogSeverity.Error6FoutAfwerken,
                                         "DOT is dubbel vertegenwoordigd: " + ItKlasRec.KlasseBasisRec.KlasseEnum.ToString() );
              }
            }
          }
        }
      }
      // If EboRec has no DeelobjectItemRelatieRow, every slot stays null and this loop fails the
      // assertion for each of them when AantDots is above 0.
      for( int i = 0; i < AantDots; i++ ) {
        DhDbLog.LogAssert( rt[i] != null, "DTKLINLB_GDORSVEBO_DOTLOST" );
      }
      return rt;
    }
    #endregion
    #region AldeRenDBPartitie_Kluis_Manipulate_AlgObject_Instantieer_Funkties

    /// <summary>
    /// Adds a ready-made instance AlgObject InstantieBo to partition ZPid and links it to
    /// Deelobjects that already exist there, given by DoIds. It checks the Bouwobject class, the
    /// definition reference, that there is no knijp object or tree parent, the instance type, and
    /// that the Id is non-empty and new. It then builds one DeelobjectRelatie per Deelobject type
    /// and normalizes FlexData and the CYLEBEX fields on InstantieBo itself. Finally it adds the
    /// AlgObject, followed by its relations.
    /// </summary>
    internal static void MaakInstantie( DhDbAlgObject InstantieBo, Guid ZPid, params Guid[] DoIds ) {
      String msg = InstantieBo.Id.ToString();
      // Source and target are the same partition here and nothing is brought in from elsewhere, so
      // the definition and all Deelobjects must already be present.
      DhDbDBPartitie Dbp = DhDbDBPartitieSet.GeefDatabasePartitie( ZPid, true ); // DOELDBP
      DhDbMemDbpManager DoelMdbp = Dbp.MemDbpManager;

      // verifiëren
      DhDbKlasseRec BoKlasRec = DoelMdbp.KlasseSet.GeefKlasseRec( InstantieBo.KlasseId );
      if( BoKlasRec == null ) {
        throw new DhDbException( "DTKLINLB_MKINST_NOBOT",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "Instantie " + msg + " verwijst naar niet-bestaande BOT-klasse: " + InstantieBo.KlasseId.ToString() );
      }
      if( BoKlasRec.KlasseTypeRec.KlasseType != DhDbKlasseType.Bouwobject ) {
        throw new DhDbException( "DTKLINLB_MKINST_NOTBOT",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "Instantie " + msg + " verwijst niet naar een BOT-klasse: "
                                 + InstantieBo.KlasseId.ToString() + " " + BoKlasRec.KlasseTypeRec.KlasseType.ToString() );
      }
      msg = "Instantie [" + BoKlasRec.KlasseBasisRec.KlasseEnum.ToString() + " " + msg + "]";

      DhDbLog.LogTrace( "DTKLINLB_MKINST_IDDEFDB", DhDbLogSeverity.InfoCompact,
                        "Maak " + msg
                        + " def-" + (InstantieBo.DefinitieBouwobjectIsIntern ? 'i' : 'x')
                        + "=" + InstantieBo.DefinitieBouwobjectId.ToString()
                        +" DBP=" + Dbp.LogTag );

      // valideren
      Int32 AantDots = BoKlasRec.KlasseBasisRec.AantDeelobjectTypen;
      // An empty DefinitieBouwobjectId is tolerated only when COULANT_MODUS_INSTANTIES_INLEZEN is
      // set. In that case it is logged as corrupt, the intern flag is forced to true and
      // processing continues; otherwise it throws.
      if( InstantieBo.DefinitieBouwobjectId == Guid.Empty ) {
        var FoutMsg = msg + " verwijst niet naar een Definitie";
        if( DhDbDataManager.COULANT_MODUS_INSTANTIES_INLEZEN ) {
          DhDbLog.LogError( "DTKLINLB_MKINST_NODEF1", DhDbLogSeverity.Error1Corrupt, FoutMsg );
        } else {
          throw new DhDbException( "DTKLINLB_MKINST_NODEF2", DhDbLogSeverity.Error1Corrupt, FoutMsg );
        }
        InstantieBo.DefinitieBouwobjectIsIntern = true;
      } else {
        DhDbAlgObjectRec DefBoRec;
        DoelMdbp.AlgObjectSet.DHash.TryGetValue( InstantieBo.DefinitieBouwobjectId, out DefBoRec );
        // An intern definition must exist in this partition and pass KanEbosHebben. An extern
        // definition must not exist in this partition at all.
        if( InstantieBo.DefinitieBouwobjectIsIntern ) {
          if( DefBoRec == null ) {
            throw new DhDbException( "DTKLINLB_MKINST_DEFNOBO",
                                     DhDbLogSeverity.Error6FoutAfwerken,
                                     "Intern DefinitieBouwobject van " + msg + " bestaat niet in zelfde DB: "
                                     + InstantieBo.DefinitieBouwobjectId.ToString() );
          }
          if( !DefBoRec.KanEbosHebben() ) {
            String DefMsg2 = DefBoRec.MaakAlgObjStrMetType();
            String DefMsg1 = DefBoRec.MaakAlgObjTypeStr();
            throw new DhDbException( "DTKLINLB_MKINST_DEFNOTBO",
                                     DhDbLogSeverity.Error6FoutAfwerken,
                                     "Intern DefinitieBouwobject van " + msg + " zou Bouwobject/Sjabloon/Instantie moeten zijn, "
                                     + "maar het is een " + DefMsg1 + ": " + DefMsg2 );
          }
        } else {
          if( DefBoRec != null ) {
            String DefMsg = DefBoRec.MaakAlgObjStrMetType();
            throw new DhDbException( "DTKLINLB_MKINST_BOINSMDB",
                                     DhDbLogSeverity.Error6FoutAfwerken,
                                     "Extern DefinitieBouwobject van " + msg + " bestaat ook in deze DatabasePartitie: "
                                     + DefMsg );
          }
        }
      }
      // Instances with a knijp object or a tree parent are rejected, the same as in
      // InstantieerEboVanafBo.
      if( InstantieBo.KnijpObjectId != Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_MKINST_KNPOBJ",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 msg + " refereert naar een knijpobject: " + InstantieBo.KnijpObjectId.ToString() );
      }
      if( InstantieBo.BoomouderAlgObjectId != Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_MKINST_BMOUDR",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 msg + " refereert naar een boomouder: " + InstantieBo.BoomouderAlgObjectId.ToString() );
      }
      if( InstantieBo.AlgObjectType != DhDbAlgObjectType.InstantieDefinitieBouwobject &&
          InstantieBo.AlgObjectType != DhDbAlgObjectType.InstantiePlaatsingBouwobject ) {
        throw new DhDbException( "DTKLINLB_MKINST_AOTP", DhDbLogSeverity.Error6FoutAfwerken, msg + " heeft fout AlgObjectType: " + InstantieBo.AlgObjectType.ToString() );
      }
      if( InstantieBo.Id == Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_MKINST_IDEMP", DhDbLogSeverity.Error6FoutAfwerken, msg + " heeft Id=Guid.Empty");
      }
      if( DoelMdbp.AlgObjectSet.DHash.ContainsKey( InstantieBo.Id)) {
        throw new DhDbException( "DTKLINLB_MKINST_IDEXST", DhDbLogSeverity.Error6FoutAfwerken,
                                 msg + " heeft Id van een al bestaand object in de DatabasePartitie" );
      }
      // Example: for a class with AantDeelobjectTypen 2, three Ids throw with "3 ipv 2", and a
      // null array reports "null ipv 2".
      if( DoIds == null || DoIds.Length != AantDots ) {
        String DotMsg;
        if( DoIds == null ) {
          DotMsg = "null";
        } else {
          DotMsg = DoIds.Length.ToString();
        }
        throw new DhDbException( "DTKLINLB_MKINST_AANTDO", DhDbLogSeverity.Error6FoutAfwerken,
                                 msg + ": het aantal Deelobjecten is fout: " + DotMsg + " ipv " + AantDots.ToString() );
      }
      // Slots are indexed by DotInBotItemIdVolgNr, not by position in DoIds, so the caller may
      // list the Deelobjects in any order. Two Deelobjects of the same class throw.
      var InstantieDor = new DhDbDeelobjectRelatie[AantDots];
      for( int i = 0 ; i < AantDots ; i++) {
        Guid DoId = DoIds[i];
        DhDbAlgObjectRec DoRec;
        DoelMdbp.AlgObjectSet.DHash.TryGetValue( DoId, out DoRec );
        if( DoRec == null ) {
          throw new DhDbException( "DTKLINLB_MKINST_NODO", DhDbLogSeverity.Error6FoutAfwerken,
                                   "Deelobject bij " + msg + " bestaat niet: " + DoId.ToString() );
        }
        String DoMsg = DoRec.MaakAlgObjStrMetType();
        if( DoRec.AlgObjectType != DhDbAlgObjectType.Deelobject ) {
          throw new DhDbException( "DTKLINLB_MKINST_NOTDO",
                                   DhDbLogSeverity.Error6FoutAfwerken,
                                   "Opgegeven Deelobject bij " + msg + " blijkt geen Deelobject te zijn: " + DoMsg );
        }
        DhDbKlasseRec DoKlasRec = DoRec.GeefKlasseRec();
        DhDbKlasseRec DoBoKlasRec = DoKlasRec.BouwobjectKlasse;
        if( DoBoKlasRec != BoKlasRec) {
          throw new DhDbException( "DTKLINLB_MKINST_DOBOT",
                                   DhDbLogSeverity.Error6FoutAfwerken,
                                   "Deelobject " + DoMsg + " bij " + msg + " zit in BOT " + DoBoKlasRec.KlasseBasisRec.KlasseEnum.ToString()
                                   + " ipv " + BoKlasRec.KlasseBasisRec.KlasseEnum.ToString() );
        }
        DhDbItemRec BronDoItRec = DoKlasRec.DeelobjectItem;

        // Each new relation combines the instance's Id, the Id of the Deelobject class's
        // DeelobjectItem, and the Deelobject's own Id.
        var Dor = new DhDbDeelobjectRelatie( InstantieBo.Id, BronDoItRec.Id, DoId);
        if( InstantieDor[DoKlasRec.KlasseBasisRec.DotInBotItemIdVolgNr] == null ) {
          InstantieDor[DoKlasRec.KlasseBasisRec.DotInBotItemIdVolgNr] = Dor;
        } else {
          throw new DhDbException( "DTKLINLB_MKINST_DOTDUBB", DhDbLogSeverity.Error6FoutAfwerken,
                                   "In " + msg + " is DOT is dubbel vertegenwoordigd: " + DoKlasRec.KlasseBasisRec.KlasseEnum.ToString() );
        }
      }
      // With the right count and no duplicates, every slot should be filled; this loop confirms
      // that before anything is written.
      for( int i = 0; i < AantDots; i++ ) {
        DhDbLog.LogAssert( InstantieDor[i] != null, "DTKLINLB_MKINST_DOTLOST" );
      }

      // Dit standaardiseert de waarden van Instantie.FlexData, CYLEBEX_datum, CYLEBEX_gebruiker en CYLEBEX_opmerking
      if( String.IsNullOrEmpty( InstantieBo.FlexData ) ) {
        // Null becomes String.Empty here, so a stored FlexData never holds null.
        InstantieBo.FlexData = String.Empty;
      }
      // Whatever the caller supplied, the CYLEBEX date is set to the DhDbAlgObject constant and
      // the user and remark are cleared.
      InstantieBo.mCYLEBEX_datum = DhDbAlgObject.CYLEBEX_DATUM_QUATANO;
      InstantieBo.CYLEBEX_gebruiker = null;
      InstantieBo.CYLEBEX_opmerking = null;

      // OPSLAAN IN DATABASE: doe eerst het AO
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeAlgObject( InstantieBo, true, 0 ), Dbp );

      // OPSLAAN IN DATABASE: doe daarna pas de Dors
      for( int i = 0; i < AantDots; i++) {
        // The relations are added only after the AlgObject, and each one carries InstantieBo.Id as
        // its Bouwobject Id.
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeDeelobjectRelatie( InstantieDor[i], true, 0 ), Dbp );
      }
    }

    /// <summary>
    /// Creates a new instance of Bouwobject or Sjabloon BoId, in the same partition or in another
    /// one. The source must have no knijp object, tree parent or definition, and InstantieId must
    /// be new. DoIds names one Deelobject per Deelobject type, each already related to BoId. Across
    /// partitions, the Deelobjects and the class's ItemContainer are brought in first and the
    /// definition is recorded as extern. The instance AlgObject is then added, followed by its
    /// DeelobjectRelaties, Eigenschappen and OpbouwItemRelaties copied from BoId.
    /// </summary>
    internal static void InstantieerEboVanafBo( Guid BoId, Guid InstantieId, String InstantieNaam,String InstantieSynoniemen,
                                                Byte InstantiePopulariteit, Guid BronZPid,Guid DoelZPid, params Guid[] DoIds ) {
      // WASZELFDE decides three things: the intern definition flag, whether Deelobjects and the
      // container are brought in, and the pull flag (!WASZELFDE) passed to the Eigenschap and
      // OpbouwItemRelatie copies.
      Boolean WASZELFDE = (BronZPid == DoelZPid);
      DhDbDBPartitie BronDbp = DhDbDBPartitieSet.GeefDatabasePartitie( BronZPid, true ); // BRONDBP
      DhDbMemDbpManager BronMdbp = BronDbp.MemDbpManager;
      DhDbDBPartitie DoelDbp;
      DhDbMemDbpManager DoelMdbp;
      if(WASZELFDE) {
        DoelDbp = BronDbp;
        DoelMdbp = BronMdbp;
      } else {
        DoelDbp = DhDbDBPartitieSet.GeefDatabasePartitie( DoelZPid, true ); // DOELDBP
        DoelMdbp = DoelDbp.MemDbpManager;
      }

      DhDbLog.LogTrace( "DTKLINLB_INSTEBO_DBS", DhDbLogSeverity.InfoCompact,
                        "Instantieer vanaf BO: bron-DBP=" + BronDbp.LogTag
                        + " doel-DBP=" + DoelDbp.LogTag);

      DhDbAlgObjectRec BoRec;
      BronMdbp.AlgObjectSet.DHash.TryGetValue(BoId, out BoRec);
      if (BoRec == null) {
        throw new DhDbException("DTKLINLB_INSTEBO_NOBO",
                                                                   DhDbLogSeverity.Error6FoutAfwerken,
                                                                   "Bouwobject bestaat niet: " + BoId.ToString());
      }
      String msg = BoRec.MaakAlgObjStrMetType();
      if (BoRec.AlgObjectType != DhDbAlgObjectType.Bouwobject &&
          BoRec.AlgObjectType != DhDbAlgObjectType.SjabloonBouwobject) {
        String msg2 = BoRec.MaakAlgObjTypeStr();
        throw new DhDbException("DTKLINLB_INSTEBO_NOTBO", DhDbLogSeverity.Error6FoutAfwerken,
                                                               "Zou Bouwobject/Sjabloon moeten zijn, maar het is een " + msg2 + ": "
                                                               + msg);
      }
      if( BoRec.KnijpObjectId != Guid.Empty) {
        throw new DhDbException("DTKLINLB_INSTEBO_BOKNPOBJ", DhDbLogSeverity.Error6FoutAfwerken,
                                               "Bouwobject refereert naar een knijpobject: " + msg);
      }
      if( BoRec.BoomouderAlgObjectId != Guid.Empty) {
        throw new DhDbException("DTKLINLB_INSTEBO_BOBMOUDR", DhDbLogSeverity.Error6FoutAfwerken,
                                               "Bouwobject refereert naar een boomouder: " + msg);
      }
      if( BoRec.DefinitieBouwobjectId != Guid.Empty) {
        throw new DhDbException("DTKLINLB_INSTEBO_BODEF", DhDbLogSeverity.Error6FoutAfwerken,
                                               "Bouwobject refereert naar een definitie: " + msg);
      }
      // Across partitions the Bouwobject itself must not be in the target, where the new instance
      // refers to it as an extern definition.
      if( !WASZELFDE) {
        DhDbAlgObjectRec AoRec;
        DoelMdbp.AlgObjectSet.DHash.TryGetValue(BoId, out AoRec);
        if (AoRec != null) {
          throw new DhDbException( "DTKLINLB_INSTEBO_BOINDLDB",
                                   DhDbLogSeverity.Error6FoutAfwerken,
                                   "Bouwobject bestaat ook in Doel-DatabasePartitie: " + BoId.ToString() );
        }
      }

      if (InstantieId == Guid.Empty) {
        throw new DhDbException( "DTKLINLB_INSTEBO_INSTIDEMP",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieId is Guid.Empty" );
      }
      if( DoelMdbp.AlgObjectSet.DHash.ContainsKey( InstantieId ) ) {
        throw new DhDbException( "DTKLINLB_INSTEBO_INSTIDDL",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "Object met InstantieId bestaat al in Doel-DatabasePartitie: " + InstantieId.ToString() );
      }
      // When the partitions differ, InstantieId must be free in both of them, not only in the
      // target.
      if( !WASZELFDE && BronMdbp.AlgObjectSet.DHash.ContainsKey( InstantieId ) ) {
        throw new DhDbException( "DTKLINLB_INSTEBO_INSTIDBRN",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "Object met InstantieId bestaat al in Bron-DatabasePartitie: " + InstantieId.ToString() );
      }

      DhDbKlasseRec BoKlasRec = BoRec.GeefKlasseRec();
      Int32 AantDots = BoKlasRec.KlasseBasisRec.AantDeelobjectTypen;
      if( DoIds == null || DoIds.Length != AantDots ) {
        String DotMsg;
        if( DoIds == null ) {
          DotMsg = "null";
        } else {
          DotMsg = DoIds.Length.ToString();
        }
        throw new DhDbException( "DTKLINLB_INSTEBO_AANTDO", DhDbLogSeverity.Error6FoutAfwerken,
                                 "Het aantal Deelobjecten is fout: " + DotMsg + " ipv " + AantDots.ToString() );
      }
      var BronDor = new DhDbDeelobjectRelatieRec[AantDots];
      for( int i = 0 ; i < AantDots ; i++) {
        Guid DoId = DoIds[i];
        DhDbAlgObjectRec DoRec;
        BronMdbp.AlgObjectSet.DHash.TryGetValue( DoId, out DoRec );
        if( DoRec == null ) {
          throw new DhDbException( "DTKLINLB_INSTEBO_NODO", DhDbLogSeverity.Error6FoutAfwerken,
                                   "Deelobject bestaat niet: " + DoId.ToString() );
        }
        String DoMsg = DoRec.MaakAlgObjStrMetType();
        if( DoRec.AlgObjectType != DhDbAlgObjectType.Deelobject ) {
          throw new DhDbException( "DTKLINLB_INSTEBO_NOTDO",
                                   DhDbLogSeverity.Error6FoutAfwerken,
                                   "AlgObject zou Deelobject moeten zijn maar is het niet: " + DoMsg );
        }
        DhDbKlasseRec DoKlasRec = DoRec.GeefKlasseRec();
        DhDbKlasseRec DoBoKlasRec = DoKlasRec.BouwobjectKlasse;
        if( DoBoKlasRec != BoKlasRec) {
          throw new DhDbException( "DTKLINLB_INSTEBO_DODOT",
                                   DhDbLogSeverity.Error6FoutAfwerken,
                                   "Deelobject " + DoMsg + " zit in BOT " + DoBoKlasRec.KlasseBasisRec.KlasseEnum.ToString()
                                   + " ipv " + BoKlasRec.KlasseBasisRec.KlasseEnum.ToString());
        }
        DhDbItemRec BronDoItRec = DoKlasRec.DeelobjectItem;
        // The shared key from the target's DeelobjectRelatie set is filled with (BoId, Deelobject
        // item Id, Deelobject Id). It is then looked up in the source's hash to confirm that the
        // given Deelobject is related to BoId.
        DhDbDeelobjectRelatieKeyRec DorRec = DoelDbp.MemDbpManager.DeelobjectRelatieSet.DorKeyRecREUSE;
        DorRec.Vul( BoId, BronDoItRec.Id, DoId );
        DhDbDeelobjectRelatieRec FndDorRec;
        BronMdbp.DeelobjectRelatieSet.DHash.TryGetValue( DorRec, out FndDorRec );
        if( FndDorRec == null) {
          throw new DhDbException( "DTKLINLB_INSTEBO_DONINBO",
                                   DhDbLogSeverity.Error6FoutAfwerken,
                                   "Deelobject zit niet in Bouwobject: " + DoMsg );
        }
        // As in MaakInstantie, slots follow DotInBotItemIdVolgNr, so DoIds may be given in any
        // order.
        if( BronDor[DoKlasRec.KlasseBasisRec.DotInBotItemIdVolgNr] == null ) {
          BronDor[DoKlasRec.KlasseBasisRec.DotInBotItemIdVolgNr] = FndDorRec;
        } else {
          throw new DhDbException("DTKLINLB_INSTEBO_DOTDUBB", DhDbLogSeverity.Error6FoutAfwerken,
                                               "DOT is dubbel vertegenwoordigd: " + DoKlasRec.KlasseBasisRec.KlasseEnum.ToString());
        }
      }
      for( int i = 0; i < AantDots; i++ ) {
        DhDbLog.LogAssert( BronDor[i] != null, "DTKLINLB_INSTEBO_DOTLOST" );
      }

      // Deelobject-AlgObjecten die reeds in de doel-DBP aanwezig zijn worden NIET opnieuw meegesleept
      if( !WASZELFDE) {
        // With MoetAlBestaan false, Deelobjects already in the target are only verified, and
        // missing ones are copied with their parents, Eigenschappen and OpbouwItemRelaties.
        for( int i = 0; i < AantDots; i++) {
          SleepDoMee( (DhDbAlgObjectRec)BronDor[i].QHoortBijDeelobject.QHead.Data, false, BronDbp, DoelDbp );
        }
      }

      // Maak de IBO
      var InstantieBo = new DhDbAlgObject( BoRec, false, true, true, CYLEBEX_INFO_MEENEMEN );
      InstantieBo.Id = InstantieId;
      InstantieBo.AlgObjectType = DhDbAlgObjectType.InstantieDefinitieBouwobject;
      InstantieBo.DefinitieBouwobjectId = BoRec.Id;
      InstantieBo.DefinitieBouwobjectIsIntern = WASZELFDE;

      // A null or empty name keeps the copied name.
      if(!String.IsNullOrEmpty(InstantieNaam)) {
        InstantieBo.Naam = InstantieNaam;
      }
      // Only String.Empty keeps the copied synonyms; any other value replaces them.
      if( InstantieSynoniemen != String.Empty ) {
        InstantieBo.Synoniemen = InstantieSynoniemen;
      }
      // A value of 255 keeps the copied popularity; any other byte value replaces it.
      if( InstantiePopulariteit != 255 ) {
        InstantieBo.Populariteit = InstantiePopulariteit;
      }

      // Sleep AO (IC) mee, indien het object nog niet bestaat
      if( !WASZELFDE) {
        // The class's container AlgObject is brought in before the instance is added to the other
        // partition.
        SleepAoIcMee( BoKlasRec.ItemContainer, BronDbp, DoelDbp );
      }

      // OPSLAAN IN DATABASE: doe daarna pas de AO
      DhDbLog.LogTrace( "DTKLINLB_INSTEBO_NEWIBO", DhDbLogSeverity.InfoCompact,
                        "Instantieer vanaf BO " + msg + ": voegtoe IBO "
                        + InstantieBo.Id.ToString() );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeAlgObject( InstantieBo, true, 0 ),
                                                DoelDbp );

      // OPSLAAN IN DATABASE: doe daarna pas de Dors
      for( int i = 0; i < AantDots; i++) {
        // Each instance relation is a copy of the Bouwobject's relation with only BouwobjectId
        // changed. The instance therefore points to the same Deelobjects and item Ids.
        DhDbDeelobjectRelatieRec BronDorRec = BronDor[i];
        var DorIbo = new DhDbDeelobjectRelatie( BronDorRec );
        DorIbo.BouwobjectId = InstantieBo.Id;
        String msg2 = ((DhDbAlgObjectRec)BronDorRec.QHoortBijDeelobject.QHead.Data).MaakAlgObjStrMetType();
        DhDbLog.LogTrace( "DTKLINLB_INSTEBO_NEWDOR", DhDbLogSeverity.InfoCompact,
                          "Instantieer vanaf BO " + msg + ": voegtoe DOR "
                          + InstantieBo.Id.ToString() + " " + msg2);
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeDeelobjectRelatie( DorIbo, true, 0 ),
                                                  DoelDbp);
      }
      // Kopieer de EIGs van de Bo naar het nieuw toegevoegde IBO
      if (BronDbp.MemDbpManager.ZOEKMODUS) {
        // Same ZOEKMODUS split as in SleepDoMeeSub. KopieerEigVanXBoNaarIbo changes each returned
        // Eig's AlgObjectId in place.
        var LeesLijstOpdracht = new AldeRenOpdrachtLeesLijstEigenschap( BoRec.Id, DhDbDataManager.WildCardGuid, false, true, 0 );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( LeesLijstOpdracht, BronDbp );
        for( int i = 0 ; i < LeesLijstOpdracht.InfoLijst.Count; i++) {
          DhDbEigenschap Eig = LeesLijstOpdracht.InfoLijst[i].Record;
          KopieerEigVanXBoNaarIbo( Eig, InstantieBo.Id, !WASZELFDE, BronDbp, DoelDbp );
        }
      } else {
        if( BoRec.QOmvatEigenschappen != null ) {
          DhDbQueueItem EigQItem = BoRec.QOmvatEigenschappen.Next;
          while( EigQItem != EigQItem.QHead ) {
            DhDbEigenschapRec EigRec = (DhDbEigenschapRec)EigQItem.Data;
            EigQItem = EigQItem.Next;
            KopieerEigRecVanXBoNaarIbo( EigRec, InstantieBo.Id, !WASZELFDE, BronDbp, DoelDbp );
          }
        }
      }
      if( BoRec.QOmvatOpbouwItemRelaties != null ) {
        DhDbQueueItem OirQItem = BoRec.QOmvatOpbouwItemRelaties.Next;
        while( OirQItem != OirQItem.QHead ) {
          var OirRec = (DhDbOpbouwItemRelatieRec)OirQItem.Data;
          OirQItem = OirQItem.Next;
          // With false/false, the OpbouwItemRelaties are copied without any of their
          // OpbouwRelaties.
          KopieerOirVanXBoNaarIbo( OirRec, InstantieBo.Id, !WASZELFDE, false, false, BronDbp, DoelDbp );
        }
      }
    }

    /// <summary>
    /// Creates a new instance DoelInstantieId whose definition is the existing instance BronIboId,
    /// in the same partition or in another one. Validation follows InstantieerEboVanafBo, but the
    /// source must be an InstantieDefinitieBouwobject with a definition set. The Deelobjects come
    /// from the source instance's own relations through GeefDorRowVanEbo instead of from Ids given
    /// by the caller. OpbouwRelaties can be copied along only within one partition.
    /// </summary>
    internal static void InstantieerVanafInstantie( Guid BronIboId,
                                                    Guid DoelInstantieId, Boolean IboOpbouwRelatiesMeenemen, String DoelInstantieNaam,
                                                    String DoelInstantieSynoniemen, Byte DoelInstantiePopulariteit, Guid BronZPid, Guid DoelZPid ) {
      Boolean WASZELFDE = ( BronZPid == DoelZPid );
      DhDbDBPartitie BronDbp = DhDbDBPartitieSet.GeefDatabasePartitie( BronZPid, true ); // BRONDBP
      DhDbMemDbpManager BronMdbp = BronDbp.MemDbpManager;
      DhDbDBPartitie DoelDbp;
      DhDbMemDbpManager DoelMdbp;
      if( WASZELFDE ) {
        DoelDbp = BronDbp;
        DoelMdbp = BronMdbp;
      } else {
        DoelDbp = DhDbDBPartitieSet.GeefDatabasePartitie( DoelZPid, true ); // DOELDBP
        DoelMdbp = DoelDbp.MemDbpManager;
      }

      DhDbLog.LogTrace( "DTKLINLB_INSVINS_DBS", DhDbLogSeverity.InfoCompact,
                        "Instantieer vanaf IBO: bron-DBP=" + BronDbp.LogTag
                        + " doel-DBP=" + DoelDbp.LogTag );

      DhDbAlgObjectRec BronIboRec;
      BronMdbp.AlgObjectSet.DHash.TryGetValue( BronIboId, out BronIboRec );
      if( BronIboRec == null ) {
        throw new DhDbException( "DTKLINLB_INSVINS_NOIBO",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject bestaat niet: " + BronIboId.ToString() );
      }
      String msg = BronIboRec.MaakAlgObjStrMetType();
      // Only InstantieDefinitieBouwobject is accepted as the source here, whereas
      // KopieerDeelmodelSub also accepts InstantiePlaatsingBouwobject.
      if( BronIboRec.AlgObjectType != DhDbAlgObjectType.InstantieDefinitieBouwobject ) {
        String msg2 = BronIboRec.MaakAlgObjTypeStr();
        throw new DhDbException( "DTKLINLB_INSVINS_NOTIBO",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "Zou InstantieDefinitieBouwobject moeten zijn, maar het is een " + msg2 + ": " + msg);
      }
      if( BronIboRec.KnijpObjectId != Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_INSVINS_IBOKNPOBJ",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject refereert naar een knijpobject: " + msg );
      }
      if( BronIboRec.BoomouderAlgObjectId != Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_INSVINS_IBOBMOUDR",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject refereert naar een boomouder: " + msg );
      }
      if( BronIboRec.DefinitieBouwobjectId == Guid.Empty ) {
        // kan dit niet hebben: het is juist een instantie
        throw new DhDbException( "DTKLINLB_INSVINS_IBODEF",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject refereert niet naar een definitie: " + msg );
      }
      // Across partitions the source instance must not also exist in the target, where it becomes
      // an extern definition.
      if( !WASZELFDE ) {
        DhDbAlgObjectRec AoRec;
        DoelMdbp.AlgObjectSet.DHash.TryGetValue( BronIboId, out AoRec );
        if( AoRec != null) {
          throw new DhDbException( "DTKLINLB_INSVINS_IBOINDLDB",
                                   DhDbLogSeverity.Error6FoutAfwerken,
                                   "InstantieBouwobject bestaat ook in Doel-DatabasePartitie: " + BronIboId.ToString() );
        }
      }

      // Valideer doel-instantie-id
      if( DoelInstantieId == Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_INSVINS_DINSTIDEMP", DhDbLogSeverity.Error6FoutAfwerken,
                                 "DoelInstantieId is Guid.Empty" );
      }
      if( DoelMdbp.AlgObjectSet.DHash.ContainsKey( DoelInstantieId ) ) {
        throw new DhDbException( "DTKLINLB_INSVINS_DINSTIDDL", DhDbLogSeverity.Error6FoutAfwerken,
                                 "Object met DoelInstantieId bestaat al in Doel-DatabasePartitie: "
                                 + DoelInstantieId.ToString() );
      }
      if( !WASZELFDE && BronMdbp.AlgObjectSet.DHash.ContainsKey( DoelInstantieId ) ) {
        throw new DhDbException( "DTKLINLB_INSVINS_DINSTIDBRN", DhDbLogSeverity.Error6FoutAfwerken,
                                 "Object met DoelInstantieId bestaat al in Bron-DatabasePartitie: "
                                 + DoelInstantieId.ToString() );
      }

      DhDbKlasseRec IboKlasRec = BronIboRec.GeefKlasseRec();
      DhDbLog.LogAssert( IboKlasRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "DTKLINLB_INSVINS_KLASTP1");
      Int32 AantDots = IboKlasRec.KlasseBasisRec.AantDeelobjectTypen;
      // There is no caller list of Deelobjects here: the array comes from the source instance's
      // own relations, one per Deelobject type.
      DhDbDeelobjectRelatieRec[] BronDor = GeefDorRowVanEbo( BronIboRec, IboKlasRec, AantDots );
      // Asking to copy OpbouwRelaties across partitions is refused before anything is written.
      if(!WASZELFDE && IboOpbouwRelatiesMeenemen ) {
        throw new DhDbException( "DTKLINLB_INSVINS_ORSMEE",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "Kan de OpbouwRelaties niet meenemen naar een andere DatabasePartitie" );
      }

      if(!WASZELFDE ) {
        // Deelobject-AlgObjecten die reeds in de doel-DBP aanwezig zijn worden NIET opnieuw meegesleept
        for( int i = 0; i < AantDots; i++) {
          SleepDoMee( (DhDbAlgObjectRec)BronDor[i].QHoortBijDeelobject.QHead.Data, false, BronDbp, DoelDbp );
        }
      }

      // Maak de IBO
      var InstantieBo = new DhDbAlgObject( BronIboRec, false, true, true, CYLEBEX_INFO_MEENEMEN );
      InstantieBo.Id = DoelInstantieId;
      // The new instance's definition is the source instance, so an instance can be defined by
      // another instance. The intern flag follows WASZELFDE.
      InstantieBo.DefinitieBouwobjectId = BronIboRec.Id;
      InstantieBo.DefinitieBouwobjectIsIntern = WASZELFDE;
      if( !String.IsNullOrEmpty( DoelInstantieNaam ) ) {
        InstantieBo.Naam = DoelInstantieNaam;
      }
      if( DoelInstantieSynoniemen != String.Empty ) {
        InstantieBo.Synoniemen = DoelInstantieSynoniemen;
      }
      if( DoelInstantiePopulariteit != 255 ) {
        InstantieBo.Populariteit = DoelInstantiePopulariteit;
      }

      // Sleep AO (IC) mee, indien het object nog niet bestaat
      if( !WASZELFDE) {
        SleepAoIcMee( IboKlasRec.ItemContainer, BronDbp, DoelDbp );
      }

      // OPSLAAN IN DATABASE: doe daarna pas de AO
      DhDbLog.LogTrace( "DTKLINLB_INSVINS_NEWIBO", DhDbLogSeverity.InfoCompact,
                        "Instantieer vanaf IBO " + msg + ": voegtoe IBO "
                        + InstantieBo.Id.ToString() );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeAlgObject( InstantieBo, true, 0 ),
                                                DoelDbp );

      // OPSLAAN IN DATABASE: doe daarna pas de Dors
      for( int i = 0; i < AantDots; i++) {
        DhDbDeelobjectRelatieRec BronDorRec = BronDor[i];
        var DorIbo = new DhDbDeelobjectRelatie( BronDorRec );
        DorIbo.BouwobjectId = InstantieBo.Id;
        String DoMsg = ((DhDbAlgObjectRec)BronDorRec.QHoortBijDeelobject.QHead.Data).MaakAlgObjStrMetType();
        DhDbLog.LogTrace( "DTKLINLB_INSVINS_NEWDOR", DhDbLogSeverity.InfoCompact,
                          "Instantieer vanaf IBO " + msg + ": voegtoe DOR "
                          + InstantieBo.Id.ToString() + " " + DoMsg );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeDeelobjectRelatie( DorIbo, true, 0 ), DoelDbp);
      }

      // Kopieer de EIGs van de bron-IBO naar het nieuw geïnstantieerde IBO
      if (BronDbp.MemDbpManager.ZOEKMODUS) {
        var LeesLijstOpdracht = new AldeRenOpdrachtLeesLijstEigenschap(BronIboRec.Id, DhDbDataManager.WildCardGuid, false, true, 0);
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( LeesLijstOpdracht, BronDbp );
        for (int i = 0; i < LeesLijstOpdracht.InfoLijst.Count; i++) {
          DhDbEigenschap Eig = LeesLijstOpdracht.InfoLijst[i].Record;
          KopieerEigVanXBoNaarIbo( Eig, InstantieBo.Id, !WASZELFDE, BronDbp, DoelDbp );
        }
      } else {
        if( BronIboRec.QOmvatEigenschappen != null ) {
          DhDbQueueItem EigQItem = BronIboRec.QOmvatEigenschappen.Next;
          while( EigQItem != EigQItem.QHead ) {
            DhDbEigenschapRec EigRec = (DhDbEigenschapRec)EigQItem.Data;
            EigQItem = EigQItem.Next;
            KopieerEigRecVanXBoNaarIbo( EigRec, InstantieBo.Id, !WASZELFDE, BronDbp, DoelDbp );
          }
        }
      }

      // Kopieer de OIRs van de bron-IBO, desgewenst met de OpbouwRelaties
      if( BronIboRec.QOmvatOpbouwItemRelaties != null ) {
        DhDbQueueItem OirQItem = BronIboRec.QOmvatOpbouwItemRelaties.Next;
        while( OirQItem != OirQItem.QHead ) {
          var OirRec = (DhDbOpbouwItemRelatieRec)OirQItem.Data;
          OirQItem = OirQItem.Next;
          // IboOpbouwRelatiesMeenemen is passed as OokAlleOrsKopieren, so each OpbouwRelatie is
          // copied with its BovenObjectId set to the new instance; the cross-partition case was
          // refused above.
          KopieerOirVanXBoNaarIbo( OirRec, InstantieBo.Id, !WASZELFDE, IboOpbouwRelatiesMeenemen, false, BronDbp, DoelDbp );
        }
      }
    }

    // Kopieert een IBO met de IBO's waarnaar het verwijst, en hun DO's, EIGs en OIRs, naar de doel-DBP
    private static void KopieerDeelmodelSub( DhDbAlgObjectRec BronIboRec,
                                             DhDbDBPartitie BronDbp,
                                             DhDbDBPartitie DoelDbp) {
      // Recursive worker of KopieerDeelmodel. An instance already in the target ends the call at
      // once, so an instance reached again after it was copied is not copied twice. Otherwise the
      // instance is validated, and its intern instance definition and every instance reached
      // through its OpbouwRelaties are copied first. Then come its Deelobjects and ItemContainer,
      // and only after those the instance, its DeelobjectRelaties, Eigenschappen and
      // OpbouwItemRelaties.
      String msg = BronIboRec.MaakAlgObjStrMetType();

      // Een object dat al aanwezig is wordt niet opnieuw gekopieerd
      DhDbAlgObjectRec DoelRec;
      DoelDbp.MemDbpManager.AlgObjectSet.DHash.TryGetValue( BronIboRec.Id, out DoelRec );
      if( DoelRec == null ) {
        DhDbLog.LogTrace( "DTKLINLB_KPDLMODS_CURIBO", DhDbLogSeverity.InfoCompact,
                          "Kopie deelmodel: IBO " + msg );
      } else {
        DhDbLog.LogTrace( "DTKLINLB_KPDLMODS_IBOAANWZG", DhDbLogSeverity.InfoCompact,
                          "Kopie deelmodel: IBO al aanwezig " + msg );
        return;
      }

      // valideren
      if( BronIboRec.AlgObjectType != DhDbAlgObjectType.InstantieDefinitieBouwobject &&
          BronIboRec.AlgObjectType != DhDbAlgObjectType.InstantiePlaatsingBouwobject ) {
        throw new DhDbException( "DTKLINLB_KPDLMODS_NOTIBO",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "AlgObject zou InstantieDefinitie- of InstantiePlaatsingBouwobject moeten zijn maar is het niet: " + msg );
      }
      if( BronIboRec.KnijpObjectId != Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_KPDLMODS_IBOKNPOBJ",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject refereert naar een knijpobject: " + msg );
      }
      if( BronIboRec.BoomouderAlgObjectId != Guid.Empty ) {
        throw new DhDbException( "DTKLINLB_KPDLMODS_IBOBMOUDR",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject refereert naar een boomouder: " + msg );
      }
      if( BronIboRec.DefinitieBouwobjectId == Guid.Empty ) {
        // kan dit niet hebben: het is juist een instantie
        throw new DhDbException( "DTKLINLB_KPDLMODS_IBODEF",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject refereert niet naar een definitie: " + msg );
      }

      // Kopieer de definitie mee als dat een instantie is
      if( BronIboRec.DefinitieBouwobjectIsIntern && BronIboRec.QHoortBijDefinitieBouwobject != null ) {
        // Only an intern definition that is itself an instance is copied along. A plain Bouwobject
        // or Sjabloon definition stays behind and is handled by the flag change further down.
        var DefRec = (DhDbAlgObjectRec)BronIboRec.QHoortBijDefinitieBouwobject.QHead.Data;
        if(    DefRec.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject
            || DefRec.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject ) {
          KopieerDeelmodelSub( DefRec, BronDbp, DoelDbp );
        }
      }

      // Kopieer alle instanties mee waarnaar de OpbouwRelaties verwijzen
      if( BronIboRec.QOmvatOpbouwItemRelaties != null ) {
        DhDbQueueItem OirQItem = BronIboRec.QOmvatOpbouwItemRelaties.Next;
        while( OirQItem != OirQItem.QHead ) {
          var OirRec = (DhDbOpbouwItemRelatieRec)OirQItem.Data;
          OirQItem = OirQItem.Next;
          // Only OpbouwItemRelaties with an Opbouw item are followed. Each instance found as a
          // lower object is copied before this one, so the OpbouwRelaties copied at the end find
          // their lower objects already present.
          if( OirRec.QOmvatOpbouwRelaties != null ) {
            var OirIt = (DhDbItemRec)OirRec.QHoortBijItem.QHead.Data;
            if( OirIt.ItemType == DhDbItemType.Opbouw ) {
              DhDbQueueItem OrQItem = OirRec.QOmvatOpbouwRelaties.Next;
              while( OrQItem != OrQItem.QHead ) {
                var OrRec = (AldeRenOpbouwRelatieRec)OrQItem.Data;
                OrQItem = OrQItem.Next;
                var BoRec = (DhDbAlgObjectRec)OrRec.QHoortBijOnderBouwobject.QHead.Data;
                if( BoRec.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject ||
                    BoRec.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject ) {
                  KopieerDeelmodelSub( BoRec, BronDbp, DoelDbp );
                }
              }
            }
          }
        }
      }

      DhDbKlasseRec IboKlasRec = BronIboRec.GeefKlasseRec();
      DhDbLog.LogAssert( IboKlasRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "DTKLINLB_KPDLMODS_KLASTP1" );

      // sleep de Deelobjecten mee
      Int32 AantDots = IboKlasRec.KlasseBasisRec.AantDeelobjectTypen;
      // All Deelobjects are brought in with MoetAlBestaan false, so ones already present through
      // an earlier instance are only verified.
      DhDbDeelobjectRelatieRec[] BronDor = GeefDorRowVanEbo( BronIboRec, IboKlasRec, AantDots );
      for( int i = 0 ; i < AantDots ; i++) {
        SleepDoMee( (DhDbAlgObjectRec)BronDor[i].QHoortBijDeelobject.QHead.Data, false, BronDbp, DoelDbp );
      }

      // Kopieer de IBO naar deze DBP
      var KopieBo = new DhDbAlgObject( BronIboRec, false, true, true, CYLEBEX_INFO_MEENEMEN );
      // Example: an instance whose intern definition is an InstantieDefinitieBouwobject keeps the
      // intern flag, because that definition was copied above. One whose intern definition is a
      // Bouwobject gets the flag false, because its definition was not copied.
      if( BronIboRec.DefinitieBouwobjectIsIntern && BronIboRec.QHoortBijDefinitieBouwobject != null) {
        var DefRec = (DhDbAlgObjectRec)BronIboRec.QHoortBijDefinitieBouwobject.QHead.Data;
        if( DefRec.AlgObjectType != DhDbAlgObjectType.InstantieDefinitieBouwobject &&
            DefRec.AlgObjectType != DhDbAlgObjectType.InstantiePlaatsingBouwobject ) {
          KopieBo.DefinitieBouwobjectIsIntern = false;
        }
      }

      // Sleep AO (IC) mee, indien het object nog niet bestaat
      SleepAoIcMee( IboKlasRec.ItemContainer, BronDbp, DoelDbp );

      DhDbLog.LogTrace( "DTKLINLB_KPDLMODS_NEWIBO", DhDbLogSeverity.InfoCompact,
                        "Kopie deelmodel: voegtoe IBO " + msg );
      DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeAlgObject( KopieBo, true, 0 ), DoelDbp );

      // Kopieer de DORs naar de Dbp
      for( int i = 0; i < AantDots; i++) {
        DhDbDeelobjectRelatieRec BronDorRec = BronDor[i];

        // No field is changed on these relation copies, unlike in the two instantiate methods,
        // which set BouwobjectId to the new Id.
        var DorIbo = new DhDbDeelobjectRelatie( BronDorRec );
        String DoMsg = ((DhDbAlgObjectRec)BronDorRec.QHoortBijDeelobject.QHead.Data).MaakAlgObjStrMetType();
        DhDbLog.LogTrace( "DTKLINLB_KPDLMODS_NEWDOR", DhDbLogSeverity.InfoCompact,
                          "Kopie deelmodel: voegtoe DOR " + msg + DoMsg );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( new DhDbOpdrachtVoegToeDeelobjectRelatie( DorIbo, true, 0 ), DoelDbp);
      }

      // Kopieer de EIGs naar de Dbp
      if (BronDbp.MemDbpManager.ZOEKMODUS) {
        var LeesLijstOpdracht = new AldeRenOpdrachtLeesLijstEigenschap( BronIboRec.Id, DhDbDataManager.WildCardGuid, false, true, 0 );
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp( LeesLijstOpdracht, BronDbp );
        for (int i = 0; i < LeesLijstOpdracht.InfoLijst.Count; i++) {
          DhDbEigenschap Eig = LeesLijstOpdracht.InfoLijst[i].Record;
          // IcEigMeeslepen is always true here, because KopieerDeelmodel refuses equal source and
          // target partitions.
          KopieerEigVanXBoNaarIbo( Eig, KopieBo.Id, true, BronDbp, DoelDbp );
        }
      } else {
        // kopieer alle bron-IBO-EIGs mee naar de ibo
        if( BronIboRec.QOmvatEigenschappen != null ) {
          DhDbQueueItem EigQItem = BronIboRec.QOmvatEigenschappen.Next;
          while( EigQItem != EigQItem.QHead ) {
            DhDbEigenschapRec EigRec = (DhDbEigenschapRec)EigQItem.Data;
            EigQItem = EigQItem.Next;
            KopieerEigRecVanXBoNaarIbo( EigRec, KopieBo.Id, true, BronDbp, DoelDbp );
          }
        }
      }

      // kopieer alle bron-IBO-OIRs mee naar de ibo, met de OpbouwRelaties naar IBO's
      if( BronIboRec.QOmvatOpbouwItemRelaties != null ) {
        DhDbQueueItem OirQItem = BronIboRec.QOmvatOpbouwItemRelaties.Next;
        while( OirQItem != OirQItem.QHead ) {
          var OirRec = (DhDbOpbouwItemRelatieRec)OirQItem.Data;
          OirQItem = OirQItem.Next;
          // With false/true, only OpbouwRelaties whose lower object is an instance are copied,
          // matching the instances copied recursively above.
          KopieerOirVanXBoNaarIbo( OirRec, KopieBo.Id, true, false, true, BronDbp, DoelDbp );
        }
      }
    }

    /// <summary>
    /// Copies the deelmodel rooted at instance BronIboId from one partition to another. Source and
    /// target must differ and the instance must exist in the source. All further validation and all
    /// copying happen in KopieerDeelmodelSub.
    /// </summary>
    internal static void KopieerDeelmodel( Guid BronIboId, Guid BronZPid, Guid DoelZPid ) {
      // lees BRONDBP
      if( BronZPid == DoelZPid ) {
        throw new DhDbException( "DTKLINLB_KPDLMOD_DBSAME", DhDbLogSeverity.Error6FoutAfwerken,
                                 "Bron-DBP en Doel-DBP zijn hetzelfde, ZPID=" + BronZPid.ToString() );
      }
      DhDbDBPartitie BronDbp = DhDbDBPartitieSet.GeefDatabasePartitie( BronZPid, true ); // BRONDBP
      DhDbMemDbpManager BronMdbp = BronDbp.MemDbpManager;
      DhDbDBPartitie DoelDbp = DhDbDBPartitieSet.GeefDatabasePartitie( DoelZPid, true ); // DOELDBP
      DhDbLog.LogTrace( "DTKLINLB_KPDLMOD_DBS", DhDbLogSeverity.InfoCompact,
                        "Kopie deelmodel: bron-ZPID=" + BronDbp.LogTag + " doel-ZPID=" + DoelDbp.LogTag );

      // lees Bron.InstBo
      DhDbAlgObjectRec BronIboRec;
      BronMdbp.AlgObjectSet.DHash.TryGetValue( BronIboId, out BronIboRec );
      if( BronIboRec == null ) {
        throw new DhDbException( "DTKLINLB_KPDLMOD_NOIBO",
                                 DhDbLogSeverity.Error6FoutAfwerken,
                                 "InstantieBouwobject bestaat niet: "
                                 + BronIboId.ToString() );
      }

      // recurseer.
      KopieerDeelmodelSub( BronIboRec, BronDbp, DoelDbp );
    }
    #endregion
    #region DhDbMemDbpManager dumpen

    /// <summary>
    /// Writes a readable dump of partition ZPid to the trace log at InfoVerbose. It can first list
    /// all non-Deelobject items. It then lists every AlgObject in sorted order with a "[n]" tag,
    /// its parent, definition, knijp object and counts, its Deelobjects, optionally its
    /// Eigenschappen, and its OpbouwItemRelaties with their lower objects. It ends with totals per
    /// record kind and changes nothing in the partition.
    /// </summary>
    internal static void DumpDbPartitie( Guid ZPid, Boolean InclItems, Boolean InclEigs) {
      DhDbDBPartitie Dbp = DhDbDBPartitieSet.GeefDatabasePartitie( ZPid, true );
      DhDbMemDbpManager Mdbp = Dbp.MemDbpManager;

      DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_START", DhDbLogSeverity.InfoVerbose,
                        "====== Start dump van DBP " + Dbp.LogTag );
      // In ZOEKMODUS the warning is logged and the dump still runs with whatever the queues hold.
      if( Mdbp.ZOEKMODUS ) {
        DhDbLog.LogWarning( "DTKLINLB_DUMPDBP_ZOEKMOD", DhDbLogSeverity.InfoVerbose,
                            "LET OP: ZoekModus=true. Onderstaande dump is incompleet: niet alle EIGs worden getoond" );
      }
      if( InclItems ) {
        foreach( var ItMp in Mdbp.ItemSet.DHash ) {
          var ItRec = ItMp.Value;
          if( ItRec.ItemType != DhDbItemType.Deelobject ) {
            DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_ITEM", DhDbLogSeverity.InfoVerbose, "ITEM=" + ItRec.MaakItemStr());
          }
        }
      }

      // nummeren op AoType, DOT en naam
      var RecListTmp = new List<DhDbAlgObjectRec>(Mdbp.AlgObjectSet.DHash.Count);
      // Tags are assigned in a first pass, so any line can refer to another AlgObject by its "[n]"
      // tag, including ones printed later.
      var MarkeringDict = new Dictionary<Guid,String>( Mdbp.AlgObjectSet.DHash.Count );
      // The counters split AlgObjects by class type: Bouwobject class, Deelobject class, and
      // everything else.
      Int32 AantXbo = 0, AantXdo = 0, AantOth = 0;
      foreach( var AoMp in Mdbp.AlgObjectSet.DHash ) {
        var Rec = AoMp.Value;
        RecListTmp.Add( Rec );
        DhDbKlasseRec KlasRec = Rec.GeefKlasseRec();
        if( KlasRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject ) {
          AantXbo++;
        } else if( KlasRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject ) {
          AantXdo++;
        } else {
          AantOth++;
        }
      }
      // Tag j is the position after sorting with CompareAlgObjectsOpAoTypeEnDotAfkoEnNaam, so
      // "[0]" is the first record in that order.
      RecListTmp.Sort( DhDbAlgObjectRec.CompareAlgObjectsOpAoTypeEnDotAfkoEnNaam );
      for( int j = 0 ; j < RecListTmp.Count ; j++ ) {
        MarkeringDict.Add( RecListTmp[j].Id, "[" + j.ToString() + "]" );
      }

      for( int j = 0 ; j < RecListTmp.Count ; j++ ) {
        DhDbAlgObjectRec Rec = RecListTmp[j];
        String kop = MarkeringDict[Rec.Id];
        String msg = "**AO=" + kop + Rec.MaakAlgObjStrMetType() ;
        if( Rec.QHoortBijBoomouder != null ) {
          var BmRec = (DhDbAlgObjectRec)Rec.QHoortBijBoomouder.QHead.Data;
          String BmKop = MarkeringDict[BmRec.Id];
          msg = msg + ",ouder=" + BmKop + BmRec.MaakAlgObjStrMetType();
        }
        if( Rec.QHoortBijDefinitieBouwobject != null ) {
          var DefRec = (DhDbAlgObjectRec)Rec.QHoortBijDefinitieBouwobject.QHead.Data;
          String DefKop = MarkeringDict[DefRec.Id];
          msg = msg + ",idef=" + DefKop + DefRec.MaakAlgObjStrMetType();
        }
        // Every AlgObject whose intern flag is false gets an xdef part with its
        // DefinitieBouwobjectId, even when that Id is empty.
        if( !Rec.DefinitieBouwobjectIsIntern ) {
          msg = msg + ",xdef=" + Rec.DefinitieBouwobjectId.ToString();
        }
        if( Rec.QHoortBijKnijpObject != null ) {
          var KnijpRec = (DhDbAlgObjectRec)Rec.QHoortBijKnijpObject.QHead.Data;
          String KnijpKop = MarkeringDict[KnijpRec.Id];
          msg = msg + ",knijp=" + KnijpKop + KnijpRec.MaakAlgObjStrMetType();
        }
        UInt32 AantEigs = DhDbQueueItem.TelAantalQItemsInQueue( Rec.QOmvatEigenschappen );
        UInt32 AantOirs = DhDbQueueItem.TelAantalQItemsInQueue( Rec.QOmvatOpbouwItemRelaties );
        msg = msg + ",#EIG=" + AantEigs.ToString() + ",#OIR=" + AantOirs.ToString() ;
        DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_AOKOP", DhDbLogSeverity.InfoVerbose, msg);

        // Deze informatie is ook beschikbaar in het geval dat InclItem=false
        if( Rec.DeelobjectItemRelatieRow != null) {
          msg = "  DOs=";
          Int32 AantDors = 0;
          // Optimaliseren van de snelheid van deze funktie via Row in plaats van DHash
          for( int i = 0 ; i < Rec.DeelobjectItemRelatieRow.Length ; i++ ) {
            DhDbDeelobjectItemRelatieRec DorItRow = Rec.DeelobjectItemRelatieRow[i];
            if( DorItRow != null ) {
              // AantDors adds up the member counts of all row entries, and the Deelobject line is
              // logged only when that sum is not 0.
              AantDors = AantDors + DorItRow.QDeelobjectRelatieMemberSet.Count;
              for( int k = 0; k < DorItRow.QDeelobjectRelatieMemberSet.Count; k++ ) {
                var DorMem = (DhDbDeelobjectRelatieRec)DorItRow.QDeelobjectRelatieMemberSet.MemberRow[k];
                var DoRec = (DhDbAlgObjectRec)DorMem.QHoortBijDeelobject.QHead.Data;
                String DoKop = MarkeringDict[DoRec.Id];
                msg = msg + DoKop + DoRec.MaakAlgObjStr();
              }
            }
          }
          if( AantDors != 0 ) {
            DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_AODOS", DhDbLogSeverity.InfoVerbose, msg);
          }
        }
        if( InclEigs ) {
          if( Rec.QOmvatEigenschappen != null) {
            msg = "  EIGs=";
            Int32 AantEigRec = 0;
            DhDbQueueItem EigQItem = Rec.QOmvatEigenschappen.Next;
            while( EigQItem != EigQItem.QHead ) {
              var EigRec = (DhDbEigenschapRec)EigQItem.Data;
              EigQItem = EigQItem.Next;
              String sub = ((DhDbItemRec)EigRec.QHoortBijItem.QHead.Data).MaakItemStr();
              // Lines are wrapped near 150 characters. When adding the next item text would go
              // past 150, the line so far is logged and a new "  EIGs=" line is started. Example:
              // a 140-character line plus a 20-character item gives 160, so the 140 characters are
              // logged and the item starts the next line.
              if( msg.Length + sub.Length > 150) {
                // print eerst uit wat je al hebt
                DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_AOEIGS1", DhDbLogSeverity.InfoVerbose, msg );
                msg = "  EIGs=";
                AantEigRec = 0;
              }
              msg = msg + sub;
              AantEigRec++;
            }
            if( AantEigRec != 0 ) {
              DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_AOEIGS2", DhDbLogSeverity.InfoVerbose, msg );
            }
          }
        }
        if( Rec.QOmvatOpbouwItemRelaties != null ) {
          msg = "  ORs=";
          Int32 AantOirRec = 0;
          DhDbQueueItem OirQItem = Rec.QOmvatOpbouwItemRelaties.Next;
          while( OirQItem != OirQItem.QHead ) {
            var OirRec = (DhDbOpbouwItemRelatieRec)OirQItem.Data;
            OirQItem = OirQItem.Next;
            var OirIt = (DhDbItemRec)OirRec.QHoortBijItem.QHead.Data;
            // Each OpbouwItemRelatie is printed in braces: first its item, then each lower object
            // of its OpbouwRelaties with that object's tag.
            msg = msg + "{" + OirIt.MaakItemStr();
            AantOirRec++;
            if( OirRec.QOmvatOpbouwRelaties != null) {
              DhDbQueueItem OrQItem = OirRec.QOmvatOpbouwRelaties.Next;
              while( OrQItem != OrQItem.QHead) {
                var OrRec = (AldeRenOpbouwRelatieRec)OrQItem.Data;
                OrQItem = OrQItem.Next;
                var BoRec = (DhDbAlgObjectRec)OrRec.QHoortBijOnderBouwobject.QHead.Data;
                String KnijpKop = MarkeringDict[BoRec.Id];
                msg = msg + KnijpKop + BoRec.MaakAlgObjStrMetType();
              }
            }
            msg = msg + "}";
          }
          if( AantOirRec != 0 ) {
            DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_AOORS", DhDbLogSeverity.InfoVerbose, msg );
          }
        }
      }

      // Item counts per type come from each ItemType's item queue, indexed by the enum value cast
      // to Int32.
      UInt32 ItTypeEig = DhDbQueueItem.TelAantalQItemsInQueue( Dbp.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(Int32)DhDbItemType.Eigenschap].QOmvatItems);
      UInt32 ItTypeEis = DhDbQueueItem.TelAantalQItemsInQueue( Dbp.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(Int32)DhDbItemType.Eis].QOmvatItems );
      UInt32 ItTypeDo = DhDbQueueItem.TelAantalQItemsInQueue( Dbp.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(Int32)DhDbItemType.Deelobject].QOmvatItems );
      UInt32 ItTypeVrl = DhDbQueueItem.TelAantalQItemsInQueue( Dbp.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(Int32)DhDbItemType.VrijeRelatie].QOmvatItems );
      UInt32 ItTypeOpb = DhDbQueueItem.TelAantalQItemsInQueue( Dbp.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(Int32)DhDbItemType.Opbouw].QOmvatItems );
      // The sum is the total AlgObject count, which equals AantXbo + AantXdo + AantOth because the
      // first pass visited every entry.
      DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_STAT1", DhDbLogSeverity.InfoVerbose, "STAT #AOXBO=" + AantXbo.ToString() + ",#AOXDO=" + AantXdo.ToString()
                        + ",#AOOTH=" + AantOth.ToString() + ",sum=" + Dbp.MemDbpManager.AlgObjectSet.DHash.Count.ToString());
      // The item sum leaves out Deelobject items. Example: 100 items of which 30 are Deelobject
      // items gives sum=70, matching the item listing above, which skips them too.
      DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_STAT2", DhDbLogSeverity.InfoVerbose, "STAT #ITEIG=" + ItTypeEig.ToString() + ",#ITEIS=" + ItTypeEis.ToString()
                        + ",#ITOPB=" + ItTypeOpb.ToString() + ",#ITVRL=" + ItTypeVrl.ToString()
                        + ",sum=" + ( Dbp.MemDbpManager.ItemSet.DHash.Count - ItTypeDo).ToString());
      DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_STAT3", DhDbLogSeverity.InfoVerbose,
                        "STAT #OIR=" + Dbp.MemDbpManager.OpbouwItemRelatieSet.DHash.Count.ToString()
                        + ",#OR=" + Dbp.MemDbpManager.OpbouwRelatieSet.DHash.Count.ToString()
                        + ",#EIG=" + Dbp.MemDbpManager.EigenschapSet.DHash.Count.ToString()
                        + ",#DOIR=" + Dbp.MemDbpManager.DeelobjectItemRelatieSet.DHash.Count.ToString()
                        + ",#DOR=" + Dbp.MemDbpManager.DeelobjectRelatieSet.DHash.Count.ToString() );
      DhDbLog.LogTrace( "DTKLINLB_DUMPDBP_END", DhDbLogSeverity.InfoVerbose,
                        "====== Einde dump van DBP " + Dbp.LogTag );
    }
    #endregion
  }
}
