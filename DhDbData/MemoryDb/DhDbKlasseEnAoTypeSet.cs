/*
 * Builds one record per combination of class and AlgObject type within each class type, then files
 * each added AlgObject under its combination. Init walks the class types and InitSub creates the
 * records, linking each one from the class's array (by AoType position) and from the AoType's
 * array (by class position). VoegToeAlgObjectRec finds the record through VindKlasseEnAoTypeRec,
 * appends the object to the record's queue and raises the counts on the record, its class and its
 * AoType. Init must run first, since lookups index arrays that InitSub allocates.
 */
using DorviNo;

namespace DhDbData.MemoryDb
{
  /// <summary>
  /// One cell of the class by AoType grid, reachable from both its class and its AoType.
  /// </summary>
  internal class DhDbKlasseEnAoTypeRec
  {
    internal DhDbAlgObjectTypeRec  AoTypeRec;
    internal DhDbKlasseRec         KlasRec;

    /// <summary>
    /// Stays null until the first object of this combination is added; AantalAlgObjecten is only
    /// raised here, never lowered.
    /// </summary>
    internal DhDbQueueItem QOmvatAlgObjecten;
    internal uint          AantalAlgObjecten;

    internal DhDbKlasseEnAoTypeRec(DhDbAlgObjectTypeRec AoTypeRec, DhDbKlasseRec KlasRec)
    {
      this.AoTypeRec = AoTypeRec;
      this.KlasRec   = KlasRec;
    }
  } // internal class DhDbKlasseEnAoTypeRec

  internal class DhDbKlasseEnAoTypeSet
  {
    internal DhDbMemDbpManager MemDbpManager;

    internal DhDbKlasseEnAoTypeSet(DhDbMemDbpManager MemDbpManager)
    {
      this.MemDbpManager = MemDbpManager;
    }

    internal void Init(DhDbKlasseTypeSet KlasseTypeSet)
    {
      // Starts at 1 and includes VERZAMELING_MAX_INDEX, so slot 0 of Verzameling is never read.
      for (int VolgNrKlasseType=1; VolgNrKlasseType<=DhDbKlasseTypeSet.VERZAMELING_MAX_INDEX; VolgNrKlasseType++)
      {
        DhDbKlasseTypeRec KlasTypRec = KlasseTypeSet.Verzameling[VolgNrKlasseType];
        this.InitSub(KlasTypRec);
      }
    }

    internal void Reset()
    {
    }

    internal DhDbQueueItem VoegToeAlgObjectRec(DhDbAlgObjectRec AlgObjectRec)
    {
      DhDbKlasseEnAoTypeRec KlasEnAoTypRec = this.VindKlasseEnAoTypeRec(AlgObjectRec);

      // The queue head is created on first use, with this record as its owner.
      if (KlasEnAoTypRec.QOmvatAlgObjecten == null)
      {
        KlasEnAoTypRec.QOmvatAlgObjecten = DhDbQueueItem.MaakQHead(KlasEnAoTypRec);;
      }

      DhDbQueueItem AlgObjectQItem = KlasEnAoTypRec.QOmvatAlgObjecten.VoegAanQToe(AlgObjectRec);
      KlasEnAoTypRec.AantalAlgObjecten++;

      // Verhoog het aantal AlgObjecten voor de betreffende Klasse
      // en AoType
      KlasEnAoTypRec.KlasRec.AantalAlgObjecten++;
      KlasEnAoTypRec.AoTypeRec.AantalAlgObjecten++;


      // A class may hold only one item container object; the assert flags a second one, and the
      // matching count of classes without one drops by one.
      if ((AlgObjectRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject) ||
          (AlgObjectRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)   )
      {
        DhDbKlasseRec KlasRec = KlasEnAoTypRec.KlasRec;

        DhDbLog.LogAssert(KlasRec.ItemContainer == null, "MDBKLAOTPST_VTAOR_KLHASIC");
        KlasRec.ItemContainer = AlgObjectRec;

        if (KlasRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject)
        {
          KlasRec.KlasseTypeRec.MemDbpManager.KlasseSet.AantalBotsZonderIcBo--;
        }
        else
        {
          if (KlasRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
          {
            KlasRec.KlasseTypeRec.MemDbpManager.KlasseSet.AantalDotsZonderIcDo--;
          }
        }
      }

      return AlgObjectQItem;
    } // internal DhDbQueueItem VoegToeAlgObjectRec(...)


    internal DhDbKlasseEnAoTypeRec VindKlasseEnAoTypeRec(DhDbAlgObjectRec AlgObjectRec)
    {
      DhDbKlasseRec Klas = this.MemDbpManager.KlasseSet.GeefKlasseRec(AlgObjectRec.KlasseId);
      DhDbLog.LogAssert(Klas != null, "MDBKLAOTPST_VKLAOR_NOKLASREC");

      DhDbAlgObjectTypeRec AoTyp;
      // The enum's numeric value is the index into Verzameling, so the assert keeps it within the
      // table's bounds.
      int VolgNr = (int)AlgObjectRec.AlgObjectType;
      DhDbLog.LogAssert(VolgNr <= DhDbAlgObjectTypeSet.VERZAMELING_MAX_INDEX, "MDBKLAOTPST_VKLAOR_MAXIND");
      AoTyp = this.MemDbpManager.AlgObjectTypeSet.Verzameling[VolgNr];
      DhDbLog.LogAssert(AoTyp != null, "MDBKLAOTPST_VKLAOR_NOAOTPREC");

      // Controleer consistentie
      if (Klas.KlasseTypeRec != AoTyp.KlasseTypeRec)
      {
        throw new DhDbException("MDBKLAOTPST_VKLAOR_KLSTPERR",
                                 DhDbLogSeverity.Error,
                                 "Kan AlgObject {" + AlgObjectRec.Id.ToString() + "} niet toevoegen: KlasseType inconsistent: " + Klas.KlasseTypeRec.KlasseType.ToString() + "-" + AoTyp.KlasseTypeRec.KlasseType.ToString(),
                                 null);
      }

      // Lees de KlasEnAoTypRec via een dubbele routering
      DhDbKlasseEnAoTypeRec KlasEnAoTyp1 = Klas.RelatieKlasse2KlasseEnAoType[AoTyp.VolgNrInKlasseType];
      // Both routes reach the same instance only if each VolgNrInKlasseType equals the array
      // position used in InitSub.
      DhDbKlasseEnAoTypeRec KlasEnAoTyp2 = AoTyp.RelatieAoType2KlasseEnAoType[Klas.KlasseBasisRec.VolgNrInKlasseType];
      DhDbLog.LogAssert(KlasEnAoTyp1 ==  KlasEnAoTyp2, "MDBKLAOTPST_VKLAOR_KLAOERR");
      // Ok gevonden

      return KlasEnAoTyp1;
    } // internal DhDbKlasseEnAoTypeRec VindKlasseEnAoTypeRec(...)


    private void InitSub(DhDbKlasseTypeRec KlasTypRec)
    {
      foreach (DhDbAlgObjectTypeRec AoTypRec in KlasTypRec.RelatieKlasseType2AoTypeRec)
      {
        // Each AoType gets one slot per class of the type; with 3 classes and 2 AoTypes, this
        // gives 6 records, class arrays of length 2 and AoType arrays of length 3.
        int InitialeGrootteRelatie = KlasTypRec.RelatieKlasseType2KlasseRec.Length;
        AoTypRec.RelatieAoType2KlasseEnAoType = new DhDbKlasseEnAoTypeRec[InitialeGrootteRelatie];
      }

      for (int IndexKlas = 0; IndexKlas < KlasTypRec.RelatieKlasseType2KlasseRec.Length; IndexKlas++)
      {
        DhDbKlasseRec KlasRec = KlasTypRec.RelatieKlasseType2KlasseRec[IndexKlas];
        int InitialeGrootteRelatie = KlasTypRec.RelatieKlasseType2AoTypeRec.Length;
        KlasRec.RelatieKlasse2KlasseEnAoType = new DhDbKlasseEnAoTypeRec[InitialeGrootteRelatie];

        for (int IndexAoTyp = 0; IndexAoTyp < KlasTypRec.RelatieKlasseType2AoTypeRec.Length; IndexAoTyp++)
        {
          DhDbAlgObjectTypeRec AoTypRec = KlasTypRec.RelatieKlasseType2AoTypeRec[IndexAoTyp];
          DhDbKlasseEnAoTypeRec KlasEnAoTypRec = new DhDbKlasseEnAoTypeRec(AoTypRec, KlasRec);

          // Zet relaties tussen AoType en Klasse
          DhDbLog.LogAssert(KlasRec.RelatieKlasse2KlasseEnAoType[IndexAoTyp]  == null,
                             "MDBKLAOTPST_INITSUB_KLASREC");
          KlasRec.RelatieKlasse2KlasseEnAoType[IndexAoTyp]  = KlasEnAoTypRec;
          DhDbLog.LogAssert(AoTypRec.RelatieAoType2KlasseEnAoType[IndexKlas]  == null,
                             "MDBKLAOTPST_INITSUB_AOTPREC");
          AoTypRec.RelatieAoType2KlasseEnAoType[IndexKlas]  = KlasEnAoTypRec;
        }
      }
    }
  } // internal class DhDbKlasseEnAoTypeSet
}
