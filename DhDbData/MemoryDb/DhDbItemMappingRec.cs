/*
 * Keeps the in-memory ItemMapping table, where each record links a Hoofd Eigenschap (AlgObject id
 * plus item id) to a Map Eigenschap and is identified by all four Guids together.
 * DhDbItemMappingSet holds the records in a static Dictionary keyed by value, so a bare
 * DhDbItemMappingKeyRec can find the full record. Each record is also linked into queues on the
 * Eigenschap records, and the list queries walk those queues. Init must run before the other set
 * methods, as their asserts check, and MemDbpManager must be assigned before records are built
 * from rows or user input. BinRead leaves the Map queue link to a later VulMapEigenschapRef pass,
 * and BinVerwerkVerschilFile merges delta-file changes into one Eigenschap's Hoofd queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.Opdrachten;

namespace DhDbData.MemoryDb
{
  /// <summary>
  /// Equality uses all four Guids, and GetHashCode returns the stored HashCode, so every
  /// constructor that fills the Guids must also set HashCode or Dictionary lookups miss.
  /// </summary>
  internal class DhDbItemMappingKeyRec 
  { // Objectinstanties zijn altijd unique en worden nooit gewijzigd nadat ze in de DHash zijn opgenomen.
    internal Guid HoofdAlgObjectId;
    internal Guid HoofdEigenschapItemId;
    internal Guid MapAlgObjectId;
    internal Guid MapEigenschapItemId;
    internal int HashCode;
    
    internal DhDbItemMappingKeyRec(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId, Guid MapEigenschapItemId)
    {
      this.HoofdAlgObjectId = HoofdAlgObjectId;
      this.HoofdEigenschapItemId = HoofdEigenschapItemId;
      this.MapAlgObjectId = MapAlgObjectId;
      this.MapEigenschapItemId = MapEigenschapItemId;
      // XOR of the four Guid hashes, so equal keys always give equal hashes as Dictionary needs.
      // XOR ignores order, so keys that only swap the Hoofd and Map pairs share a hash, while
      // Equals still tells them apart.
      HashCode = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode() ^ MapEigenschapItemId.GetHashCode();
    } // internal DhDbItemMappingKeyRec

    /// <summary>
    /// Used by the DhDbItemMappingRec constructors, which fill the ids and HashCode themselves.
    /// </summary>
    internal DhDbItemMappingKeyRec()
    {
    } // internal DhDbItemMappingKeyRec

    public override int GetHashCode()
    {
      return HashCode;
    } // public override int GetHashCode

    /// <summary>
    /// Accepts any DhDbItemMappingKeyRec, including a DhDbItemMappingRec, so a freshly built key
    /// object can find a stored record in DHash.
    /// </summary>
    public override bool Equals(Object obj)
    {
      return (obj is DhDbItemMappingKeyRec) && 
        HoofdAlgObjectId == ((DhDbItemMappingKeyRec)obj).HoofdAlgObjectId && 
        HoofdEigenschapItemId == ((DhDbItemMappingKeyRec)obj).HoofdEigenschapItemId &&
        MapAlgObjectId == ((DhDbItemMappingKeyRec)obj).MapAlgObjectId &&
        MapEigenschapItemId == ((DhDbItemMappingKeyRec)obj).MapEigenschapItemId; 
    } // public override bool Equals

  } // internal class DhDbItemMappingKeyRec

  /// <summary>
  /// Full ItemMapping record; the two queue items are its links in the Eigenschap queues, and
  /// Verwijder uses them to unlink it.
  /// </summary>
  internal class DhDbItemMappingRec : DhDbItemMappingKeyRec 
  { 
    internal DhDbQueueItem QHoortBijHoofdEigenschap;
    internal DhDbQueueItem QHoortBijMapEigenschap;

    /// <summary>
    /// Builds a record from a data row whose first four fields are the Hoofd AlgObject, Hoofd item,
    /// Map AlgObject and Map item ids, then links it into the Eigenschap queues through
    /// EigenschapSet.
    /// </summary>
    internal DhDbItemMappingRec(object[] Velden, DhDbMemDbpManager MemDbpManager)
    {
      HoofdAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
      HoofdEigenschapItemId = DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);
      MapAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[2]);
      MapEigenschapItemId = DhDbDataManager.GeefGuidVeldWaarde(Velden[3]);
      HashCode = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode() ^ MapEigenschapItemId.GetHashCode();
      QHoortBijHoofdEigenschap = MemDbpManager.EigenschapSet.VoegToeItemMappingRec(this, true);
      QHoortBijMapEigenschap = MemDbpManager.EigenschapSet.VoegToeItemMappingRec(this, false);
    } // internal DhDbItemMappingRec

    internal DhDbItemMappingRec(BinaryReader BinR, DhDbEigenschapRec EigRec, bool NaarMemDb, DhDbBinDeltaFileRecordKop DFileRecKop)
    {
      // With no header, the record was written by BinWrite as Opsomming, so only the Map pair is
      // in the stream and the Hoofd pair comes from the AlgObject and item that own EigRec.
      if (DFileRecKop == null)
      { // Record staat in bin.file.
        DhDbAlgObjectRec AlgObjRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
        DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

        HoofdAlgObjectId = AlgObjRec.Id;
        HoofdEigenschapItemId = ItemRec.Id;

        MapAlgObjectId = DhDbFiler.BinFileReadGuidFlat(BinR);
        MapEigenschapItemId = DhDbFiler.BinFileReadGuidFlat(BinR);
      } // if
      else
      { // Record staat in .dlt-file.
        // A delta-file header already carries all four ids, so nothing further is read from BinR
        // on this path.
        HoofdAlgObjectId = DFileRecKop.AlgObjectId1;
        HoofdEigenschapItemId = DFileRecKop.ItemId1;
        MapAlgObjectId = DFileRecKop.AlgObjectId2;
        MapEigenschapItemId = DFileRecKop.ItemId2;
      } // else
      
      // EigRec is null for delta-file records; BinVerwerkVerschilFile then links the record itself
      // at its ordered position.
      if (EigRec != null)
      { // ItemMapping opnemen in queue van HoofdEigenschap.
        QHoortBijHoofdEigenschap = EigRec.QOmvatHoofdItemMappings.VoegAanQToe(this);
      } // if

      // HashCode is only filled for records bound for DHash; any other record keeps zero.
      if (NaarMemDb)
      { // ItemMapping komt naar MemDb.
        HashCode = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode() ^ MapEigenschapItemId.GetHashCode();
      } // if
    } // internal DhDbItemMappingRec

    /// <summary>
    /// Same steps as the row constructor, with the ids taken from a user-supplied ItemMapping.
    /// </summary>
    internal DhDbItemMappingRec(DhDbItemMapping ItemMap, DhDbMemDbpManager MemDbpManager)
    {
      HoofdAlgObjectId = ItemMap.HoofdAlgObjectId;
      HoofdEigenschapItemId = ItemMap.HoofdEigenschapItemId;
      MapAlgObjectId = ItemMap.MapAlgObjectId;
      MapEigenschapItemId = ItemMap.MapEigenschapItemId;
      HashCode = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode() ^ MapEigenschapItemId.GetHashCode();
      QHoortBijHoofdEigenschap = MemDbpManager.EigenschapSet.VoegToeItemMappingRec(this, true);
      QHoortBijMapEigenschap = MemDbpManager.EigenschapSet.VoegToeItemMappingRec(this, false);
    } // internal DhDbItemMappingRec

    /// <summary>
    /// Unlinks from the Hoofd queue and, when it is set, from the Map queue; a record loaded from a
    /// bin file without VulMapEigenschapRef has no Map queue entry yet.
    /// </summary>
    internal void Verwijder()
    {
      QHoortBijHoofdEigenschap.VerwijderUitQ();
      if (QHoortBijMapEigenschap != null)
      { // Alleen als er een MapEigenschap-queue is.
        QHoortBijMapEigenschap.VerwijderUitQ();
      } // if
    } // internal void Verwijder

    /// <summary>
    /// Wijzig is rejected by the assert. For Opsomming only the Map pair is written, which matches
    /// the bin-file read path that takes the Hoofd pair from the owning Eigenschap. Every other
    /// action first writes a sentinel byte, the action byte and the Hoofd pair.
    /// </summary>
    internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbMemDbpManager MemDbpManager)
    {

      DhDbLog.LogAssert(Actie != DhDbBinFileActie.Wijzig, "MDBIMAPRC_BINWRI_ACTERR");

      if (Actie != DhDbBinFileActie.Opsomming)
      { // Niet Opsomming.
        // Sentinel en Actie schrijven.
        BinW.Write((Byte)7);
        BinW.Write((Byte)Actie);

        // Key schrijven.
        DhDbFiler.BinFileWriteGuidFlat(BinW, HoofdAlgObjectId);
        DhDbFiler.BinFileWriteGuidFlat(BinW, HoofdEigenschapItemId);
      } // if

      // Waarde schrijven.
      DhDbFiler.BinFileWriteGuidFlat(BinW, MapAlgObjectId);
      DhDbFiler.BinFileWriteGuidFlat(BinW, MapEigenschapItemId);

      // Counts every written record, whatever the action, in the output bookkeeping.
      MemDbpManager.OutputBinFileBoekhouding.NItemMappings++;
    } // internal void BinWrite
     
  } // internal class DhDbItemMappingRec

  /// <summary>
  /// Static, so all callers share one ItemMapping table; Reset drops it and Init builds it again.
  /// </summary>
  internal static class DhDbItemMappingSet 
  { 
    internal static Dictionary<DhDbItemMappingKeyRec, DhDbItemMappingRec> DHash;
    private static bool Geinitialiseerd = false;

    // Referentie naar DhDbMemDbpManager. Wordt gebruikt bij het maken van DhDbItemMappingRec instanties.
    internal static DhDbMemDbpManager MemDbpManager;

    /// <summary>
    /// Only the first call after Reset creates the Dictionary; AantItemMappings is just its initial
    /// capacity, and later calls keep the existing contents.
    /// </summary>
    internal static void Init(int AantItemMappings)
    {
      if (DHash == null)
      { // Set is nog niet geinitializeerd.
        DHash = new Dictionary<DhDbItemMappingKeyRec, DhDbItemMappingRec>(AantItemMappings);
      } // if

      Geinitialiseerd = true;
    } // internal static void Init

    internal static void Reset ()
    { // Set weer helemaal terug op niets.
      DHash = null;
      Geinitialiseerd = false;
    } // internal static void Reset
    
    internal static void VoegToe(object[] Velden)
    { // DataReader-data wordt in DHash gezet.
      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_VOTO1_NOINIT");

      DhDbItemMappingRec ItemMapRec = new DhDbItemMappingRec(Velden, MemDbpManager);
      // Dictionary.Add throws when the key is already present, so each row must have a distinct
      // combination of the four ids.
      DHash.Add(ItemMapRec, ItemMapRec);
    } // internal static void VoegToe

    /// <summary>
    /// Reads a count, then that many records, all belonging to EigRec. With NaarMemDb false the
    /// records are only linked into EigRec's Hoofd queue (when EigRec is set) and are not stored in
    /// DHash. None of them gets a Map queue link here.
    /// </summary>
    internal static void BinRead(BinaryReader BinR, DhDbEigenschapRec EigRec, bool NaarMemDb)
    {
      UInt32 Aant;

      // Pre-conditions.
      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_BINREA_NOINIT");

      Aant = DhDbFiler.BinFileReadAantal(BinR);

      for (UInt32 i = 0; i < Aant; i++)
      {
        DhDbItemMappingRec ItemMapRec = new DhDbItemMappingRec(BinR, EigRec, NaarMemDb, null);

        if (NaarMemDb)
        { // Record naar MemDb, ook in buffer opnemen.
          DHash.Add(ItemMapRec, ItemMapRec);
        } // if
      } // for
    } // internal static void BinRead

    internal static void VoegToeDoorUser(DhDbItemMapping ItemMap)
    {
      DhDbLog.LogTrace("MDBIMAPST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser, "VoegToe ItemMapping " +
        ItemMap.HoofdAlgObjectId.ToString () + "|" +
        ItemMap.HoofdEigenschapItemId.ToString () + "|" +
        ItemMap.MapAlgObjectId.ToString () + "|" +
        ItemMap.MapEigenschapItemId.ToString ());
      // After the first call has traced at the command's level, later calls trace only at Finest.
      AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Finest;

      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_VOTOUS_NOINIT");

      DhDbItemMappingRec ItemMapRec = new DhDbItemMappingRec(ItemMap, MemDbpManager);
      DHash.Add(ItemMapRec, ItemMapRec);
    } // internal static void VoegToeDoorUser

    /// <summary>
    /// Links each stored record whose MapAlgObjectId is not Guid.Empty into the
    /// QOmvatMapItemMappings queue of its Map Eigenschap. That Eigenschap must already be in
    /// EigenschapSet.DHash, as the assert checks.
    /// </summary>
    internal static void VulMapEigenschapRef()
    {
      int AantGevonden;
      DhDbEigenschapRec EigRec;
      DhDbEigenschapKeyRec EigKeyRec;

      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_VULMAPEIG_NOINIT");

      AantGevonden = 0;
      // One shared key object is refilled for each lookup instead of a new key being built per
      // record.
      EigKeyRec = MemDbpManager.EigenschapSet.EigKeyRecREUSE;
      foreach (KeyValuePair<DhDbItemMappingKeyRec, DhDbItemMappingRec> KeyValItemMap in DHash)
      {
        DhDbItemMappingRec ItemMapRec = KeyValItemMap.Value;
        if (ItemMapRec.MapAlgObjectId != Guid.Empty)
        { // Er is een MapEigenschap onderdeel van deze ItemMapping
          EigKeyRec.Vul(ItemMapRec.MapAlgObjectId, ItemMapRec.MapEigenschapItemId);
          MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKeyRec, out EigRec);
          
          DhDbLog.LogAssert(EigRec != null, "MDBIMAPST_VULMAPEIG_NOTEXST");

          ItemMapRec.QHoortBijMapEigenschap = EigRec.QOmvatMapItemMappings.VoegAanQToe(ItemMapRec);
          AantGevonden++;
        } // if
      } // foreach
      DhDbLog.LogTrace("MDBIMAPST_VULMAPEIG_NMAPREF", DhDbLogSeverity.Info, "MapEigenschap-referenties voor tabel ItemMapping gemaakt: " + AantGevonden.ToString());
    } // internal static void VulMapEigenschapRef
   
    /// <summary>
    /// Checks in order: the four-id key must be new, then the Hoofd Eigenschap must exist, then the
    /// Map Eigenschap. The first failed check throws a Severe DhDbException, and nothing is changed
    /// either way.
    /// </summary>
    internal static void VerifieerVoegToeDoorUser(DhDbItemMapping ItemMap)
    {
      DhDbItemMappingKeyRec ItemMapKeyRec;
      DhDbEigenschapKeyRec EigKeyRec;

      DhDbLog.LogTrace("MDBIMAPST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser, "Verificatie VoegToe ItemMapping " +
        ItemMap.HoofdAlgObjectId.ToString () + "|" +
        ItemMap.HoofdEigenschapItemId.ToString () + "|" +
        ItemMap.MapAlgObjectId.ToString () + "|" +
        ItemMap.MapEigenschapItemId.ToString ());
      AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Finest;

      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_VVOTOUS_NOINIT");

      // Controleer of Id nu bestaat.
      ItemMapKeyRec = new DhDbItemMappingKeyRec(ItemMap.HoofdAlgObjectId, ItemMap.HoofdEigenschapItemId, ItemMap.MapAlgObjectId, ItemMap.MapEigenschapItemId);
      if (DHash.ContainsKey(ItemMapKeyRec))
      {
        throw new DhDbException("MDBIMAPST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Severe, "Id van toe te voegen ItemMapping bestaat al: " +
          ItemMap.HoofdAlgObjectId.ToString () + "|" +
          ItemMap.HoofdEigenschapItemId.ToString () + "|" +
          ItemMap.MapAlgObjectId.ToString () + "|" +
          ItemMap.MapEigenschapItemId.ToString (), null);
      } // if

      // Controleer of HoofdEigenschap meegegeven Id bestaat.
      EigKeyRec = new DhDbEigenschapKeyRec (ItemMap.HoofdAlgObjectId, ItemMap.HoofdEigenschapItemId);
      if (!MemDbpManager.EigenschapSet.DHash.ContainsKey(EigKeyRec))
      {
        throw new DhDbException("MDBIMAPST_VVOTOUS_NOHFDEIG", DhDbLogSeverity.Severe, "Hoofd-Eigenschap van toe te voegen ItemMapping bestaat niet: " +
          ItemMap.HoofdAlgObjectId.ToString () + "|" +
          ItemMap.HoofdEigenschapItemId.ToString (), null);
      } // if

      // Controleer of MapEigenschap meegegeven Id bestaat.
      EigKeyRec = new DhDbEigenschapKeyRec(ItemMap.MapAlgObjectId, ItemMap.MapEigenschapItemId);
      if (!MemDbpManager.EigenschapSet.DHash.ContainsKey(EigKeyRec))
      {
        throw new DhDbException("MDBIMAPST_VVOTOUS_NOMAPEIG", DhDbLogSeverity.Severe, "Map-Eigenschap van toe te voegen ItemMapping bestaat niet: " +
          ItemMap.MapAlgObjectId.ToString () + "|" +
          ItemMap.MapEigenschapItemId.ToString (), null);
      } // if
    } // internal static void VerifieerVoegToeDoorUser

    /// <summary>
    /// Returns the stored record for the four ids, or null when there is none, without throwing.
    /// </summary>
    internal static DhDbItemMappingRec VerifieerVerwijderDoorUser(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId, Guid MapEigenschapItemId)
    {
      DhDbItemMappingKeyRec ItemMapKeyRec;
      DhDbItemMappingRec ItemMapRec;

      DhDbLog.LogTrace("MDBIMAPST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser, "Verificatie Verwijder ItemMapping " +
        HoofdAlgObjectId.ToString () + "|" +
        HoofdEigenschapItemId.ToString () + "|" +
        MapAlgObjectId.ToString () + "|" +
        MapEigenschapItemId.ToString ());
      AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Finest;

      DhDbLog.LogAssert(Geinitialiseerd, "MDIMAPST_VVERWUS_NOINIT");

      // Controleer of Id bestaat.
      ItemMapKeyRec = new DhDbItemMappingKeyRec(HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId, MapEigenschapItemId);
      DHash.TryGetValue(ItemMapKeyRec, out ItemMapRec);
      if (ItemMapRec == null)
      {
        return null;
      } // if

      return ItemMapRec;
    } // internal static DhDbItemMappingRec VerifieerVerwijderDoorUser

    /// <summary>
    /// Unlinks the record from its Eigenschap queues before removing it from DHash; the record is
    /// its own key, so Remove finds it by its four ids.
    /// </summary>
    internal static void VerwijderDoorUser(DhDbItemMappingRec ItemMapRec)
    {

      DhDbLog.LogTrace("MDBIMAPST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser, "Verwijder ItemMapping " +
        ItemMapRec.HoofdAlgObjectId.ToString () + "|" +
        ItemMapRec.HoofdEigenschapItemId.ToString () + "|" +
        ItemMapRec.MapAlgObjectId.ToString () + "|" +
        ItemMapRec.MapEigenschapItemId.ToString ());
      AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Finest;

      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_VERWUS_NOINIT");

      ItemMapRec.Verwijder();
      DHash.Remove(ItemMapRec);
    } // internal static void VerwijderDoorUser

    /// <summary>
    /// Only the default level is checked; InAlternatiefNivo is always False for ItemMappings.
    /// </summary>
    internal static DhDbLocatieInfo BestaatDoorUser(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId, Guid MapEigenschapItemId)
    {
      DhDbItemMappingKeyRec ItemMapKeyRec;
      DhDbLocatieInfo LocInfo;

      DhDbLog.LogTrace("MDBIMAPST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser, "Bestaat ItemMapping " +
        HoofdAlgObjectId.ToString () + "|" +
        HoofdEigenschapItemId.ToString () + "|" +
        MapAlgObjectId.ToString () + "|" +
        MapEigenschapItemId.ToString ());
      DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Finest;

      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_BESTUS_NOINIT");

      ItemMapKeyRec = new DhDbItemMappingKeyRec(HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId, MapEigenschapItemId);

      LocInfo = new DhDbLocatieInfo();
      LocInfo.InDefaultNivo = DHash.ContainsKey(ItemMapKeyRec);
      LocInfo.InAlternatiefNivo = DhDbInDbNivo.False;
      return LocInfo;
    } // internal static DhDbLocatieInfo BestaatDoorUser

    private static DhDbInfoItemMapping ItemMapRec2InfoItemMap(DhDbItemMappingRec ItemMapRec)
    {
      DhDbLog.LogAssert(false, "MDBIMAPST_IMR2IIM_CLANTUSEF");

      DhDbItemMapping ItemMap = null;
      DhDbInfoItemMapping ItemMapInfo = new DhDbInfoItemMapping();
      ItemMapInfo.Record = ItemMap;
      ItemMapInfo.LocatieInfo = new DhDbLocatieInfo();
      ItemMapInfo.LocatieInfo.InDefaultNivo = true;
      ItemMapInfo.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;

      return ItemMapInfo;
    } // private static DhDbInfoItemMapping ItemMapRec2InfoItemMap

    /// <summary>
    /// Any of the four ids may be DhDbDataManager.WildCardGuid. No wildcard gives one direct
    /// lookup, and all wildcards give the whole table. Otherwise a fully given Hoofd pair walks
    /// that Eigenschap's Hoofd queue; failing that, a fully given Map pair walks its Map queue.
    /// Failing that, a given Hoofd or Map AlgObject walks all Eigenschappen of that AlgObject, and
    /// failing that only item ids are given and DHash is scanned. Each candidate is filtered on
    /// every non-wildcard id.
    /// </summary>
    internal static List<DhDbData.Info.DhDbInfoItemMapping> LeesLijstDoorUser(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId, Guid MapEigenschapItemId)
    {
      bool AlleHfd;
      bool AlleHfdItId;
      bool AlleMap;
      bool AlleMapItId;
      List<DhDbData.Info.DhDbInfoItemMapping> LijstItemMaps;

      DhDbLog.LogTrace("MDBIMAPST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser, "LeesLijst ItemMapping: par=" +
        HoofdAlgObjectId.ToString () + "|" +
        HoofdEigenschapItemId.ToString () + "|" +
        MapAlgObjectId.ToString () + "|" +
        MapEigenschapItemId.ToString ());
      AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Finest;

      DhDbLog.LogAssert(Geinitialiseerd, "MDBIMAPST_LELYUS_NOINIT");

      AlleHfd = (HoofdAlgObjectId == DhDbDataManager.WildCardGuid);
      AlleHfdItId = (HoofdEigenschapItemId == DhDbDataManager.WildCardGuid);
      AlleMap = (MapAlgObjectId == DhDbDataManager.WildCardGuid);
      AlleMapItId = (MapEigenschapItemId == DhDbDataManager.WildCardGuid);

      if (!AlleHfd && !AlleHfdItId && !AlleMap && !AlleMapItId)
      { // Precies 1 gewenst.
        LijstItemMaps = new List<DhDbInfoItemMapping> (1);
        DhDbItemMappingKeyRec KeyRec = new DhDbItemMappingKeyRec (HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId, MapEigenschapItemId);
        DhDbItemMappingRec ItemMapRec;
        DHash.TryGetValue(KeyRec, out ItemMapRec);
        if (ItemMapRec != null)
        { // Wel gevonden, in lijst opnemen.
          DhDbData.Info.DhDbInfoItemMapping ItemMapInfo = ItemMapRec2InfoItemMap(ItemMapRec);
          LijstItemMaps.Add(ItemMapInfo);
        } // if
      } // if
      else if (AlleHfd && AlleHfdItId && AlleMap && AlleMapItId)
      { // Allemaal gevraagd.
        LijstItemMaps = new List<DhDbData.Info.DhDbInfoItemMapping> (DHash.Count);
        foreach (KeyValuePair<DhDbItemMappingKeyRec, DhDbItemMappingRec> KeyValItemMap in DHash)
        {
          DhDbData.Info.DhDbInfoItemMapping ItemMapInfo = ItemMapRec2InfoItemMap(KeyValItemMap.Value);
          LijstItemMaps.Add(ItemMapInfo);
        } // foreach
      } // else if
      else
      { // Meerdere geselecteerde, hiervoor gelukkig ook queues in MemDb beschikbaar.
        LijstItemMaps = new List<DhDbInfoItemMapping> ();

        // Example: (H, I, *, *) sets XHfdGevr and walks the Hoofd queue of Eigenschap (H, I). When
        // both pairs are given, the Hoofd queue is used and the Map ids are checked by the filter.
        bool XHfdGevr = (!AlleHfd && !AlleHfdItId);
        bool XMapGevr = (!AlleMap && !AlleMapItId);
        if (XHfdGevr || XMapGevr)
        { // Beperkt voor bepaalde Hoofd- of Map-Eigenschap.
          DhDbEigenschapKeyRec EigKeyRec;
          if (XHfdGevr) 
          {
            EigKeyRec = new DhDbEigenschapKeyRec(HoofdAlgObjectId, HoofdEigenschapItemId); ;
          } // if
          else
          {
            EigKeyRec = new DhDbEigenschapKeyRec(MapAlgObjectId, MapEigenschapItemId); ;
          } // else
          DhDbEigenschapRec EigRec;
          MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKeyRec, out EigRec);
          // An unknown Eigenschap gives an empty list rather than an error.
          if (EigRec != null)
          {
            DhDbQueueItem QItem;
            if (XHfdGevr)
            {
              QItem = EigRec.QOmvatHoofdItemMappings.Next;
            } // if
            else
            {
              QItem = EigRec.QOmvatMapItemMappings.Next;
            } // else
            // Queues are circular around a head item: the walk starts at the head's Next and stops
            // on reaching the head again, so an empty queue adds nothing.
            while (QItem != QItem.QHead)
            {
              DhDbItemMappingRec ItemMapRec = (DhDbItemMappingRec)QItem.Data;
              if ( (AlleHfd || HoofdAlgObjectId == ItemMapRec.HoofdAlgObjectId) &&
                   (AlleHfdItId || HoofdEigenschapItemId == ItemMapRec.HoofdEigenschapItemId) &&
                   (AlleMap || MapAlgObjectId == ItemMapRec.MapAlgObjectId) &&
                   (AlleMapItId || MapEigenschapItemId == ItemMapRec.MapEigenschapItemId) )
              { // Dit record is geselecteerd.
                DhDbData.Info.DhDbInfoItemMapping ItemMapInfo = ItemMapRec2InfoItemMap(ItemMapRec);
                LijstItemMaps.Add(ItemMapInfo);
              } // if
              QItem = QItem.Next;
            } // while
          } // if
        } // if
        else if (!AlleHfd || !AlleMap)
        { // Beperkt voor bepaald Hoofd- of Map-AlgObject, doorloop de Eigenschappen van dat AlgObject.
          Guid AlgObjectId;
          if (!AlleHfd)
          {
            AlgObjectId = HoofdAlgObjectId;
          } // if
          else
          {
            AlgObjectId = MapAlgObjectId;
          } // else
          DhDbAlgObjectRec AlgObjRec;
          MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgObjectId, out AlgObjRec);
          if (AlgObjRec != null)
          {
            DhDbQueueItem QItem = AlgObjRec.QOmvatEigenschappen.Next;
            while (QItem != QItem.QHead)
            {
              DhDbEigenschapRec EigRec = (DhDbEigenschapRec)QItem.Data;

              DhDbQueueItem QItemMap;
              if (!AlleHfd)
              {
                QItemMap = EigRec.QOmvatHoofdItemMappings.Next;
              } // if
              else
              {
                QItemMap = EigRec.QOmvatMapItemMappings.Next;
              } // else

              while (QItemMap != QItemMap.QHead)
              {
                DhDbItemMappingRec ItemMapRec = (DhDbItemMappingRec)QItemMap.Data;
                if ((AlleHfd || HoofdAlgObjectId == ItemMapRec.HoofdAlgObjectId) &&
                     (AlleHfdItId || HoofdEigenschapItemId == ItemMapRec.HoofdEigenschapItemId) &&
                     (AlleMap || MapAlgObjectId == ItemMapRec.MapAlgObjectId) &&
                     (AlleMapItId || MapEigenschapItemId == ItemMapRec.MapEigenschapItemId))
                { // Dit record is geselecteerd.
                  DhDbData.Info.DhDbInfoItemMapping ItemMapInfo = ItemMapRec2InfoItemMap(ItemMapRec);
                  LijstItemMaps.Add(ItemMapInfo);
                } // if
                QItemMap = QItemMap.Next;
              } // while
              QItem = QItem.Next;
            } // while
          } // if
        } // else if
        else if (!AlleHfdItId || !AlleMapItId)
        { // Alleen beperkt op EigenschapItemId's, doorzoek hiervoor de hele set.
          // Both AlgObject ids are wildcards here, so only the item ids are compared.
          foreach (KeyValuePair<DhDbItemMappingKeyRec, DhDbItemMappingRec> KeyValItemMap in DHash)
          {
            DhDbItemMappingRec ItemMapRec = KeyValItemMap.Value;
            if ((AlleHfdItId || HoofdEigenschapItemId == ItemMapRec.HoofdEigenschapItemId) &&
                 (AlleMapItId || MapEigenschapItemId == ItemMapRec.MapEigenschapItemId))
            { // Dit record is geselecteerd.
              DhDbData.Info.DhDbInfoItemMapping ItemMapInfo = ItemMapRec2InfoItemMap(ItemMapRec);
              LijstItemMaps.Add(ItemMapInfo);
            } // if
          } // foreach
        } // else if
        else
        { // Programmeerfout - Het zou binnen dit else-stuk nooit mogen voorkomen dat aan geen enkele voorwaarde is voldaan.
          DhDbLog.LogAssert(false, "MDBIMAPST_LELYUS_FLOWLOGIC");
        } // else
      } // else

      return LijstItemMaps;
    } // DhDbData.Info.DhDbInfoItemMapping LeesLijstDoorUser

    /// <summary>
    /// True when the header belongs to the ItemMapping table; the merge uses this to stop at the
    /// first record of another table.
    /// </summary>
    private static bool DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
    {
      return (DFileRecKop.Tabel == DhDbMemDbpTabellen.ItemMapping);
    } // private static bool DeltaFileRecTabelIsFamilie

    /// <summary>
    /// Merges the delta-file records for MoederEigObject into its Hoofd queue. Both the queue and
    /// the delta records must be in ascending (MapAlgObjectId, MapEigenschapItemId) order.
    /// DFileRecKop holds the first header on entry; on return it holds the first header that
    /// belongs to another table or Eigenschap, for the caller to go on with.
    /// </summary>
    internal static void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbEigenschapFullRec MoederEigObject)
    {
      // Pre-condities.
      if (!DeltaFileRecTabelIsFamilie(DFileRecKop))
      { // Niet de juiste tabel, dan niets opnemen.
        return;
      } // if

      bool XinEigenschap = (DFileRecKop.AlgObjectId1 == MoederEigObject.AlgObjectId && DFileRecKop.ItemId1 == MoederEigObject.EigenschapItemId);
      if (!XinEigenschap)
      { // Record in DeltaFile hoort niet bij MoederEigObject, dan niets te doen.
        return;
      } // if

      DhDbQueueItem KopQItem = MoederEigObject.QOmvatHoofdItemMappings;
      DhDbQueueItem ActQItem = KopQItem.Next;
      DhDbItemMappingRec ItemMapRec = null;
      while (XinEigenschap)
      {
        bool VerplaatsActQItem = false;
        bool RecToevoegen = false;
        bool DFileRecLeesVolgende = false;

        // ItemMapRec caches the queue record under comparison and is reloaded only after the queue
        // position moves. It stays null once the walk reaches the head, so any remaining delta
        // records are appended at the end.
        if (ItemMapRec == null && ActQItem != KopQItem)
        {
          ItemMapRec = (DhDbItemMappingRec)ActQItem.Data;
        } // if
        if (ItemMapRec != null)
        {
          // Example: queue [A, C] with delta records [VoegToe B, Verwijder C]. A < B moves on, C >
          // B inserts B before C and reads the next header, and C equal to C removes C, so the
          // queue ends as [A, B].
          int IdComp = ItemMapRec.MapAlgObjectId.CompareTo(DFileRecKop.AlgObjectId2);

          if (IdComp == 0)
          {
            IdComp = ItemMapRec.MapEigenschapItemId.CompareTo(DFileRecKop.ItemId2);
          } // if
          if (IdComp < 0)
          { // Id staat niet in DeltaFile, dan door naar volgend QItem.
            VerplaatsActQItem = true;
          } // if
          else if (IdComp > 0)
          { // Record aan QItem toevoegen.
            RecToevoegen = true;
          } // else
          else if (DFileRecKop.Tabel == DhDbMemDbpTabellen.ItemMapping && DFileRecKop.Actie == DhDbBinFileActie.Verwijder)
          { // Verwijder DFileRec uit QItem.
            ActQItem = ActQItem.VerwijderUitQEnStapVerder();
            ItemMapRec = null;
            DFileRecKop.Read(BinR);
            DFileRecLeesVolgende = true;
          } // else if
          else
          { // Programmeerfout: zelfde Id in MemDb en DeltaFile, maar de actie is geen Verwijder.
            DhDbLog.LogAssert(false, "MDBIMAPST_BINVVF_HIERCHERR");
          } // else
        } // if
        else
        {
          RecToevoegen = true;
        } // else
        if (VerplaatsActQItem)
        {
          ItemMapRec = null;
          ActQItem = ActQItem.Next;
        } // if
        else if (RecToevoegen)
        { // Record vlak voor ActQItem toevoegen (met gegevens van DFileRec).
          DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.ItemMapping, "MDBIMAPST_BINVVF_TABERR");
          DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "MDBIMAPST_BINVVF_ACTERR");

          // With a header given, the constructor takes all ids from it and reads nothing from
          // BinR; the new record gets no hash, no EigRec link and no Map link. Inserting it just
          // before ActQItem keeps the queue ordered.
          DhDbItemMappingRec NieuwItemMapRec = new DhDbItemMappingRec(BinR, null, false, DFileRecKop);
          NieuwItemMapRec.QHoortBijHoofdEigenschap = ActQItem.VoegAanQToeVlakVoor(NieuwItemMapRec);
          DFileRecKop.Read(BinR);
          DFileRecLeesVolgende = true;
        } // else if
        // The loop condition changes only after a delta record has been used; a queue step alone
        // keeps comparing the same header.
        if (DFileRecLeesVolgende)
        { // Doorgaan zolang het volgende DeltaFile-record bij deze tabel en bij MoederEigObject hoort.
          XinEigenschap = (DeltaFileRecTabelIsFamilie(DFileRecKop) && 
            (DFileRecKop.AlgObjectId1 == MoederEigObject.AlgObjectId && DFileRecKop.ItemId1 == MoederEigObject.EigenschapItemId));
        } // if
      } // while
    } // internal static void BinVerwerkVerschilFile
  } // internal static class DhDbItemMappingSet
} // namespace DhDbData.MemoryDb
