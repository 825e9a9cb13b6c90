#region Using Directives
using System;
using System.Data.Common;
using System.Collections.Concurrent;
using System.Xml.XPath;
#endregion

namespace ValleZa
{
    /// <summary>
    /// Each member's value is the table's position in the current database, so the order must match
    /// the layout the converter reads and writes. Laatste follows the last table (VolgNrAdmin =
    /// 18), so it equals 19, the number of tables. Onbepaald is pinned at 255 so that adding a
    /// table never shifts the "undetermined" marker.
    /// </summary>
    public enum DhDbTabellen
    {
          /// <summary>
          /// AlgObject is fixed at 0 by default. Inserting or reordering a member here renumbers
          /// every later table, so do it only together with the code that stores or indexes by
          /// these numbers.
          /// </summary>
          AlgObject                              // 0 DHDB_EIGENSCHAPPENGOED.AlgObject
        , AlgObjectCluster                       // 1 DHDB_EIGENSCHAPPENGOED.AlgObjectClusterLijst
        , AlgObjectClusterRelatie                // 2 DHDB_EIGENSCHAPPENGOED.AlgObjectClusterRelatieLijst
        , Configuratie                           // 3 DHDB_EIGENSCHAPPENGOED.Configuratie
        , DeelobjectItemRelatie                  // 4 DHDB_EIGENSCHAPPENGOED.DeelobjectItemRelatieLijst
        , DeelobjectRelatie                      // 5 DHDB_EIGENSCHAPPENGOED.DeelobjectRelatieLijst
        , Eigenschap                             // 6 DHDB_EIGENSCHAPPENGOED.Eigenschap
        , HealthCheck                            // 7 DHDB_EIGENSCHAPPENGOED.Authorisatie
        , HealthCheckTest                        // 8 DHDB_EIGENSCHAPPENGOED.Authorisatie
        , Item                                   // 9 DHDB_EIGENSCHAPPENGOED.Item
        , ItemMapping                            //10 DHDB_EIGENSCHAPPENGOED.ItemMapping
        , Klasse                                 //11 DHDB_EIGENSCHAPPENGOED.Klasse
        , NlsfbIcode                             //12 DHDB_EIGENSCHAPPENGOED.NlsfbIcodeHistorie
        , ObjectMapping                          //13 DHDB_EIGENSCHAPPENGOED.ObjectMapping
        , OpbouwItemRelatie                      //14 DHDB_EIGENSCHAPPENGOED.OpbouwItemRelatieLijst
        , OpbouwRelatie                          //15 DHDB_EIGENSCHAPPENGOED.OpbouwRelatieLijst
        , Partitie                               //16 DHDB_EIGENSCHAPPENGOED.Partitie
        , Slot                                   //17 DHDB_EIGENSCHAPPENGOED.Slot
        , VolgNrAdmin                            //18 DHDB_EIGENSCHAPPENGOED.VolgNrAdmin
        , Laatste
        , Onbepaald = 255
    };

    // Tabellen v03, exclusief tabel met data (effectief aantal niet gelijk aan Tabellen)
    public enum DhDbTabellen_v03
    {
          /// <summary>
          /// This layout has no Partitie and no VolgNrAdmin, so Slot is 16 here but 17 in
          /// DhDbTabellen. Converting between the two needs a name-based mapping, not the numeric
          /// value. Laatste is 17 here.
          /// </summary>
          AlgObject                              // 0 DHDB_EIGENSCHAPPENGOED.AlgObject
        , AlgObjectCluster                       // 1 DHDB_EIGENSCHAPPENGOED.AlgObjectClusterLijst
        , AlgObjectClusterRelatie                // 2 DHDB_EIGENSCHAPPENGOED.AlgObjectClusterRelatieLijst
        , Configuratie                           // 3 DHDB_EIGENSCHAPPENGOED.Configuratie
        , DeelobjectItemRelatie                  // 4 DHDB_EIGENSCHAPPENGOED.DeelobjectItemRelatieLijst
        , DeelobjectRelatie                      // 5 DHDB_EIGENSCHAPPENGOED.DeelobjectRelatieLijst
        , Eigenschap                             // 6 DHDB_EIGENSCHAPPENGOED.Eigenschap
        , HealthCheck                            // 7 DHDB_EIGENSCHAPPENGOED.Authorisatie
        , HealthCheckTest                        // 8 DHDB_EIGENSCHAPPENGOED.Authorisatie
        , Item                                   // 9 DHDB_EIGENSCHAPPENGOED.Item
        , ItemMapping                            //10 DHDB_EIGENSCHAPPENGOED.ItemMapping
        , Klasse                                 //11 DHDB_EIGENSCHAPPENGOED.Klasse
        , NlsfbIcode                             //12 DHDB_EIGENSCHAPPENGOED.NlsfbIcodeHistorie
        , ObjectMapping                          //13 DHDB_EIGENSCHAPPENGOED.ObjectMapping
        , OpbouwItemRelatie                      //14 DHDB_EIGENSCHAPPENGOED.OpbouwItemRelatieLijst
        , OpbouwRelatie                          //15 DHDB_EIGENSCHAPPENGOED.OpbouwRelatieLijst
        , Slot                                   //16 DHDB_EIGENSCHAPPENGOED.Slot
        , Laatste
        , Onbepaald = 255
    };

    // Tabellen v04, exclusief tabel met data (effectief aantal niet gelijk aan Tabellen)
    // - In versie 04 is de tabel Partitie gewijzigd, en moet afzonderlijk gekopieerd worden.
    // - In versie 04 is de tabel VolgNrAdmin gewijzigd, en moet afzonderlijk gekopieerd worden.
    // - In versie 04 is de tabel HealthCheckTest gewijzigd, en moet afzonderlijk gekopieerd worden.
    public enum DhDbTabellen_v04
    {
          /// <summary>
          /// The members are identical to the v03 list, so Laatste is 17 in both. Partitie,
          /// VolgNrAdmin and HealthCheckTest, named in the note above, are copied outside this
          /// list. HealthCheckTest is still a member here, so a generic copy loop over this enum
          /// would also reach it.
          /// </summary>
          AlgObject                              // 0 DHDB_EIGENSCHAPPENGOED.AlgObject
        , AlgObjectCluster                       // 1 DHDB_EIGENSCHAPPENGOED.AlgObjectClusterLijst
        , AlgObjectClusterRelatie                // 2 DHDB_EIGENSCHAPPENGOED.AlgObjectClusterRelatieLijst
        , Configuratie                           // 3 DHDB_EIGENSCHAPPENGOED.Configuratie
        , DeelobjectItemRelatie                  // 4 DHDB_EIGENSCHAPPENGOED.DeelobjectItemRelatieLijst
        , DeelobjectRelatie                      // 5 DHDB_EIGENSCHAPPENGOED.DeelobjectRelatieLijst
        , Eigenschap                             // 6 DHDB_EIGENSCHAPPENGOED.Eigenschap
        , HealthCheck                            // 7 DHDB_EIGENSCHAPPENGOED.Authorisatie
        , HealthCheckTest                        // 8 DHDB_EIGENSCHAPPENGOED.Authorisatie
        , Item                                   // 9 DHDB_EIGENSCHAPPENGOED.Item
        , ItemMapping                            //10 DHDB_EIGENSCHAPPENGOED.ItemMapping
        , Klasse                                 //11 DHDB_EIGENSCHAPPENGOED.Klasse
        , NlsfbIcode                             //12 DHDB_EIGENSCHAPPENGOED.NlsfbIcodeHistorie
        , ObjectMapping                          //13 DHDB_EIGENSCHAPPENGOED.ObjectMapping
        , OpbouwItemRelatie                      //14 DHDB_EIGENSCHAPPENGOED.OpbouwItemRelatieLijst
        , OpbouwRelatie                          //15 DHDB_EIGENSCHAPPENGOED.OpbouwRelatieLijst
        , Slot                                   //16 DHDB_EIGENSCHAPPENGOED.Slot
        , Laatste
        , Onbepaald = 255
    };

    /// <summary>
    /// Each value is the column position in the current AlgObject table, and Laatste (24) is the
    /// column count. The Tid, Fid and Pid columns sit between Id and VolgNr, so every column from
    /// VolgNr on is three positions further than in the v03/v04 layouts. For example, Naam is 6
    /// here but 3 in v03 and v04.
    /// </summary>
    public enum DhDbTabelAlgObject
    {
          /// <summary>
          /// The four trailing *Tid/XFid columns (15..18) follow the Id columns they pair with, and
          /// BCB/CYLEBEX* (19..23) come after them. A new column must go before Laatste, or Laatste no
          /// longer gives the column count.
          /// </summary>
          Id = 0
        , Tid                                // 1
        , Fid                                // 2
        , Pid                                // 3
        , VolgNr                             // 4
        , KlasseId                           // 5
        , Naam                               // 6
        , Synoniemen                         // 7
        , AlgObjectType                      // 8
        , Populariteit                       // 9
        , FlexData                           // 10
        , BoomouderAlgObjectId               // 11
        , DefinitieBouwobjectId              // 12
        , DefinitieBouwobjectXid             // 13
        , KnijpObjectId                      // 14
        , BoomouderAlgObjectTid              // 15
        , DefinitieBouwobjectTid             // 16
        , DefinitieBouwobjectXFid            // 17
        , KnijpObjectTid                     // 18
        , BCB                                // 19
        , CYLEBEX                                // 20
        , CYLEBEX_datum                          // 21
        , CYLEBEX_gebruiker                      // 22
        , CYLEBEX_opmerking                      // 23
        , Laatste
        , Onbepaald = 255
    };                                       // DHDB_EIGENSCHAPPENGOED.AlgObject

    // Opmerking: Vanwege wijziging typen bij conversie v03 naar v04 
    // zijn nr's 1, 5, 6 "tekst"!
    public enum DhDbTabelAlgObject_v03
    {
          /// <summary>
          /// The positions match the v04 layout one to one; only the stored types of VolgNr,
          /// AlgObjectType and Populariteit differ, per the note above. Laatste is 12. Columns
          /// 8..11 hold AlgObject ids, so they must be converted consistently with Id.
          /// </summary>
          Id = 0
        , VolgNr                             // 1 Var
        , KlasseId                           // 2 Var
        , Naam                               // 3 Var
        , Synoniemen                         // 4 Var
        , AlgObjectType                      // 5 Var
        , Populariteit                       // 6 Var
        , FlexData                           // 7
        , BoomouderAlgObjectId               // 8 -> AlgObjectId
        , DefinitieBouwobjectId              // 9 -> AlgObjectId
        , DefinitieBouwobjectXid             // 10 -> AlgObjectId
        , KnijpObjectId                      // 11 -> AlgObjectId
        , Laatste
        , Onbepaald = 255
    };                                       // DHDB_EIGENSCHAPPENGOED.AlgObject

    // Opmerking: Vanwege wijziging typen bij conversie v03 naar v04 zijn nr's
    // 1, 5, 6 "geheel getal"!
    public enum DhDbTabelAlgObject_v04
    {
          /// <summary>
          /// Columns marked Int32 must be read as whole numbers, while the same positions in v03
          /// are marked "Var". A v03-to-v04 copy therefore has to convert each value, not copy it
          /// raw.
          /// </summary>
          Id = 0
        , VolgNr                             // 1 Int32
        , KlasseId                           // 2 Int32
        , Naam                               // 3 Var
        , Synoniemen                         // 4 Var
        , AlgObjectType                      // 5 Int32
        , Populariteit                       // 6 Int32
        , FlexData                           // 7 Var
        , BoomouderAlgObjectId               // 8 -> AlgObjectId
        , DefinitieBouwobjectId              // 9 -> AlgObjectId
        , DefinitieBouwobjectXid             // 10 -> AlgObjectId
        , KnijpObjectId                      // 11 -> AlgObjectId
        , Laatste
        , Onbepaald = 255
    };                                       // DHDB_EIGENSCHAPPENGOED.AlgObject

    /// <summary>
    /// Two text columns after Id; Laatste (3) is the column count. The current, v03 and v04 layouts
    /// are identical, so values can be used interchangeably between them.
    /// </summary>
    public enum DhDbTabelAlgObjectCluster
    {
          Id = 0
        , Naam                      // VAR
        , AlgObjectClusterType      // VAR
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.AlgObjectCluster

    public enum DhDbTabelAlgObjectCluster_v03
    {
          Id = 0
        , Naam                      // VAR
        , AlgObjectClusterType      // VAR
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.AlgObjectCluster

    public enum DhDbTabelAlgObjectCluster_v04
    {
          Id = 0
        , Naam                      // VAR
        , AlgObjectClusterType      // VAR
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.AlgObjectCluster

    /// <summary>
    /// Link table with two id columns and no key of its own. Laatste (2) is the column count, and
    /// the layout is the same in all three versions.
    /// </summary>
    public enum DhDbTabelAlgObjectClusterRelatie
    {
          AlgObjectClusterId = 0
        , AlgObjectId               // -> AlgObjectId
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.AlgObjectClusterRelatie

    public enum DhDbTabelAlgObjectClusterRelatie_v03
    {
          AlgObjectClusterId = 0
        , AlgObjectId               // -> AlgObjectId
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.AlgObjectClusterRelatie

    public enum DhDbTabelAlgObjectClusterRelatie_v04
    {
          AlgObjectClusterId = 0
        , AlgObjectId               // -> AlgObjectId
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.AlgObjectClusterRelatie

    /// <summary>
    /// A name/value table: Naam holds the key and Waarde its value, per the existing notes. Laatste
    /// (2) is the column count.
    /// </summary>
    public enum DhDbTabelConfiguratie
    {
          Naam = 0      // Naam, coderingsSleutel
        , Waarde        // Waarde, status: semantiek,vulling,werkelijke waarde versleuteld in Naam
        , Laatste
        , Onbepaald = 255
    };                  // DHDB_EIGENSCHAPPENGOED.Configuratie

    /// <summary>
    /// These are key positions, not column positions, and there is no Laatste. Code that needs the
    /// number of keys cannot read it from this enum. VolgNrLock is 3.
    /// </summary>
    public enum DhDbTabelConfiguratieSleutels_v03
    {
          versie = 0
        , VolgNrHwmAlgObject
        , VolgNrHwmItem
        , VolgNrLock
    };

    /// <summary>
    /// Same keys in the same order as v03, so a key's number is the same in both versions.
    /// </summary>
    public enum DhDbTabelConfiguratieSleutels_v04
    {
          versie = 0
        , VolgNrHwmAlgObject
        , VolgNrHwmItem
        , VolgNrLock
    };

    /// <summary>
    /// The member names here start with a lowercase letter, unlike DhDbTabelConfiguratie. Code that
    /// matches by member name must respect that difference.
    /// </summary>
    public enum DhDbTabelConfiguratie_v03
    {
          naam = 0      // Naam, coderingsSleutel
        , waarde        // Waarde, status: semantiek,vulling,werkelijke waarde versleuteld in Naam
        , Laatste
        , Onbepaald = 255
    };                  // DHDB_EIGENSCHAPPENGOED.Configuratie

    public enum DhDbTabelConfiguratie_v04
    {
          naam = 0      // Naam, coderingsSleutel
        , waarde        // Waarde, status: semantiek,vulling,werkelijke waarde versleuteld in Naam
        , Laatste
        , Onbepaald = 255
    };                  // DHDB_EIGENSCHAPPENGOED.Configuratie

    /// <summary>
    /// Four id columns. BouwobjectId has no "-&gt;" note, unlike BronBouwobjectId. The layout is
    /// the same in all three versions, and Laatste is 4.
    /// </summary>
    public enum DhDbTabelDeelobjectItemRelatie
    {
          BouwobjectId = 0
        , DeelobjectItemId          // -> ItemId
        , BronBouwobjectId          // -> AlgObjectId
        , BronDeelobjectItemId      // -> ItemId
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.DeelobjectItemRelatie

    public enum DhDbTabelDeelobjectItemRelatie_v03
    {
          BouwobjectId = 0
        , DeelobjectItemId          // -> ItemId
        , BronBouwobjectId          // -> AlgObjectId
        , BronDeelobjectItemId      // -> ItemId
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.DeelobjectItemRelatie

    public enum DhDbTabelDeelobjectItemRelatie_v04
    {
          BouwobjectId = 0
        , DeelobjectItemId          // -> ItemId
        , BronBouwobjectId          // -> AlgObjectId
        , BronDeelobjectItemId      // -> ItemId
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.DeelobjectItemRelatie

    /// <summary>
    /// The current layout adds BouwobjectTid and DeelobjectTid at positions 3 and 4, after the
    /// three id columns. For that reason Laatste is 5 here and 3 in v03/v04.
    /// </summary>
    public enum DhDbTabelDeelobjectRelatie
    {
          BouwobjectId = 0      // -> AlgObjectId
        , DeelobjectItemId      // -> ItemId
        , DeelobjectId          // -> AlgObjectId
        , BouwobjectTid
        , DeelobjectTid
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.DeelobjectRelatie

    public enum DhDbTabelDeelobjectRelatie_v03
    {
          BouwobjectId = 0      // -> AlgObjectId
        , DeelobjectItemId      // -> ItemId
        , DeelobjectId          // -> AlgObjectId
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.DeelobjectRelatie

    public enum DhDbTabelDeelobjectRelatie_v04
    {
          BouwobjectId = 0      // -> AlgObjectId
        , DeelobjectItemId      // -> ItemId
        , DeelobjectId          // -> AlgObjectId
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.DeelobjectRelatie

    /// <summary>
    /// AlgObjectTid and EigenschapItemTid take positions 2 and 3, and Disciplines does not appear.
    /// From Waarde on, positions differ from v03/v04: Waarde is 4 here but 2 there, WaardeStatusLow
    /// is 5 here but 4 there. Classificaties and Toelichting exist only in this layout, and Laatste
    /// is 16.
    /// </summary>
    public enum DhDbTabelEigenschap
    {
          AlgObjectId = 0       // -> AlgObjectId
        , EigenschapItemId      // -> ItemId
        , AlgObjectTid
        , EigenschapItemTid
        , Waarde
        , WaardeStatusLow
        , WaardeStatusHigh
        , Zoekbaar
        , AltijdTonen
        , VerplichteInvoer
        , DynBereikStatus
        , Bereik
        , FlexData
        , MeetFlexData
        , Classificaties
        , Toelichting
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Eigenschap

    /// <summary>
    /// Disciplines sits at position 3, between Waarde and WaardeStatusLow. It has no counterpart in
    /// the current layout. Laatste is 13.
    /// </summary>
    public enum DhDbTabelEigenschap_v03
    {
          AlgObjectId = 0       // -> AlgObjectId
        , EigenschapItemId      // -> ItemId
        , Waarde
        , Disciplines
        , WaardeStatusLow
        , WaardeStatusHigh
        , Zoekbaar
        , AltijdTonen
        , VerplichteInvoer
        , DynBereikStatus
        , Bereik
        , FlexData
        , MeetFlexData
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Eigenschap

    public enum DhDbTabelEigenschap_v04
    {
          AlgObjectId = 0       // -> AlgObjectId
        , EigenschapItemId      // -> ItemId
        , Waarde
        , Disciplines
        , WaardeStatusLow
        , WaardeStatusHigh
        , Zoekbaar
        , AltijdTonen
        , VerplichteInvoer
        , DynBereikStatus
        , Bereik
        , FlexData
        , MeetFlexData
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Eigenschap

    /// <summary>
    /// The member comment maps this table to Authorisatie, the same name used for HealthCheckTest.
    /// Laatste is 3.
    /// </summary>
    public enum DhDbTabelHealthCheck
    {
          Nummer = 0
        , StartTijd
        , EindTijd
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Authorisatie

    public enum DhDbTabelHealthCheck_v03
    {
          Nummer = 0
        , StartTijd
        , EindTijd
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Authorisatie

    public enum DhDbTabelHealthCheck_v04
    {
          Nummer = 0
        , StartTijd
        , EindTijd
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Authorisatie

    /// <summary>
    /// HealthCheckNr refers to HealthCheck.Nummer, so the HealthCheck rows must exist before the
    /// rows here. The layout is the same in all three versions, yet the v04 table list notes this
    /// table is copied separately.
    /// </summary>
    public enum DhDbTabelHealthCheckTest
    {
          HealthCheckNr = 0     // -> Nummer
        , TestNr
        , Naam
        , Resultaat
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Authorisatie

    public enum DhDbTabelHealthCheckTest_v03
    {
          HealthCheckNr = 0     // -> Nummer
        , TestNr
        , Naam
        , Resultaat
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Authorisatie

    public enum DhDbTabelHealthCheckTest_v04
    {
          HealthCheckNr = 0     // -> Nummer
        , TestNr
        , Naam
        , Resultaat
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Authorisatie

    /// <summary>
    /// Tid, Fid and Pid (1..3) exist only in the current layout. Every column from VolgNr on is
    /// three positions further than in v03/v04; for example, Naam is 6 here and 3 there. Laatste is
    /// 16.
    /// </summary>
    public enum DhDbTabelItem
    {
          Id = 0
        , Tid                   // timestamp bij insert,update,delete
        , Fid                   // Flexibele ID
        , Pid                   // 'Partitie eigenaar'
        , VolgNr
        , ItemType
        , Naam                       // VAR
        , Synoniemen                 // VAR
        , WaardeType                 // VAR  ??
        , KlasseId
        , IsSpeciaal                 
        , ZoekbaarOverrulebaar
        , VerplichtOverrulebaar     // ??
        , Eenheid                    // VAR  ??
        , VerkorteNaam               // VAR  ??
        , Toelichting                // VAR
        , Laatste                    // tevens aantal
        , Onbepaald           = 255
    };                        // DHDB_EIGENSCHAPPENGOED.Item

    /// <summary>
    /// Positions match v04 exactly, with Laatste 13.
    /// </summary>
    public enum DhDbTabelItem_v03
    {
          Id = 0
        , VolgNr
        , ItemType
        , Naam                       // VAR
        , Synoniemen                 // VAR
        , WaardeType                 // VAR
        , KlasseId
        , IsSpeciaal                 
        , ZoekbaarOverrulebaar
        , VerplichtOverrulebaar      // ??
        , Eenheid                    // VAR   ??
        , VerkorteNaam               // VAR   ??
        , Toelichting                // VAR
        , Laatste                    // tevens aantal
        , Onbepaald           = 255
    };                        // DHDB_EIGENSCHAPPENGOED.Item

    public enum DhDbTabelItem_v04
    {
          Id = 0
        , VolgNr
        , ItemType
        , Naam                       // VAR
        , Synoniemen                 // VAR
        , WaardeType                 // VAR
        , KlasseId
        , IsSpeciaal                 
        , ZoekbaarOverrulebaar
        , VerplichtOverrulebaar      // ??
        , Eenheid                    // VAR   ??
        , VerkorteNaam               // VAR   ??
        , Toelichting                // VAR
        , Laatste                    // tevens aantal
        , Onbepaald           = 255
    };                        // DHDB_EIGENSCHAPPENGOED.Item

    // Tabellen v03, exclusief tabel met data (effectief aantal niet gelijk aan DhDbTabellen)
    public enum DhDbTabelItemMapping
    {
          /// <summary>
          /// Positions 0/1 form the source pair and 2/3 the target pair, as the example below the
          /// v04 enum shows.
          /// </summary>
          HoofdAlgObjectId = 0                               // -> AlgObjectId
        , HoofdEigenschapItemId                              // -> ItemId
        , MapAlgObjectId                                     // -> AlgObjectId
        , MapEigenschapItemId                                // -> ItemId
        , Laatste                                            // Tevens aantal
        , Onbepaald                                = 255
    };                                                       // DHDB_EIGENSCHAPPENGOED.ItemMapping

    public enum DhDbTabelItemMapping_v03
    {
          HoofdAlgObjectId = 0                               // -> AlgObjectId
        , HoofdEigenschapItemId                              // -> ItemId
        , MapAlgObjectId                                     // -> AlgObjectId
        , MapEigenschapItemId                                // -> ItemId
        , Laatste                                            // Tevens aantal
        , Onbepaald                                = 255
    };                                                       // DHDB_EIGENSCHAPPENGOED.ItemMapping

    public enum DhDbTabelItemMapping_v04
    {
          HoofdAlgObjectId = 0                               // -> AlgObjectId
        , HoofdEigenschapItemId                              // -> ItemId
        , MapAlgObjectId                                     // -> AlgObjectId
        , MapEigenschapItemId                                // -> ItemId
        , Laatste                                            // Tevens aantal
        , Onbepaald                                = 255
    };                                                       // DHDB_EIGENSCHAPPENGOED.ItemMapping
    // 're-map' een hoofd-item-plus-object naar een object-plus-item
    //    AlgObjectId(id_x.x) + ItemId(Icode)
    //   naar
    //    AlgObjectId(x) + ItemId(y)
    // Voorbeeld:
    //   AlgObjectId(20.1) + ItemId(Icode)
    //   naar
    //   AlgObjectId(L1)   + ItemId(li1)

    public enum DhDbTabelKlasse
    {
          Id = 0
        , Naam                      // VAR
        , KlasseType                // VAR
        , DeelobjectType            // VAR
        , BouwobjectKlasseId
        , DeelobjectItemId          // -> ItemId
        , Afkorting                 // VAR
        , BotZoekVerwerkVolgNr
        , VolgNrTonenInBot
        , ItemIdVolgNrInBot         // -> ItemId
        , Laatste
        , Onbepaald = 255
    };                              // DHDB_EIGENSCHAPPENGOED.Klasse

    /// <summary>
    /// Has no DeelobjectItemId column. Positions match v04 exactly.
    /// </summary>
    public enum DhDbTabelKlasse_v03
    {
          Id = 0
        , Naam                               // VAR
        , KlasseType                         // VAR
        , DeelobjectType                     // VAR
        , BouwobjectKlasseId
        , Afkorting                          // VAR
        , BotZoekVerwerkVolgNr
        , VolgNrTonenInBot
        , ItemIdVolgNrInBot                  // -> ItemId
        , Laatste
        , Onbepaald = 255
    };                                       // DHDB_EIGENSCHAPPENGOED.Klasse

    public enum DhDbTabelKlasse_v04
    {
          Id = 0
        , Naam                               // VAR
        , KlasseType                         // VAR
        , DeelobjectType                     // VAR
        , BouwobjectKlasseId
        , Afkorting                          // VAR
        , BotZoekVerwerkVolgNr
        , VolgNrTonenInBot
        , ItemIdVolgNrInBot                  // -> ItemId
        , Laatste
        , Onbepaald = 255
    };                                       // DHDB_EIGENSCHAPPENGOED.Klasse

    /// <summary>
    /// AlgObjectFid and Pid (1, 2) appear only in the current layout. As a result NlsfbIcode is 3
    /// here but 1 in v03/v04, and Laatste is 5 versus 3.
    /// </summary>
    public enum DhDbTabelNlsfbIcode
    {
          AlgObjectId = 0       // -> AlgObjectId
        , AlgObjectFid          // ??
        , Pid                   // ??
        , NlsfbIcode
        , VanBereik
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.NlsfbIcodeHistorie

    public enum DhDbTabelNlsfbIcode_v03
    {
          AlgObjectId = 0       // -> AlgObjectId
        , NlsfbIcode
        , VanBereik
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.NlsfbIcodeHistorie

    public enum DhDbTabelNlsfbIcode_v04
    {
          AlgObjectId = 0       // -> AlgObjectId
        , NlsfbIcode
        , VanBereik
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.NlsfbIcodeHistorie

    // Tabellen v03, exclusief tabel met data (effectief aantal niet gelijk aan DhDbTabellen)
    public enum DhDbTabelObjectMapping
    {
          HoofdAlgObjectId = 0                               // -> AlgObjectId
        , HoofdEigenschapItemId                              // -> ItemId
        , MapAlgObjectId                                     // -> AlgObjectId
        , Laatste                                            // Tevens aantal
        , Onbepaald                                = 255
    };                                                       // DHDB_EIGENSCHAPPENGOED.ObjectMapping

    public enum DhDbTabelObjectMapping_v03
    {
          HoofdAlgObjectId = 0                               // -> AlgObjectId
        , HoofdEigenschapItemId                              // -> ItemId
        , MapAlgObjectId                                     // -> AlgObjectId
        , Laatste                                            // Tevens aantal
        , Onbepaald                                = 255
    };                                                       // DHDB_EIGENSCHAPPENGOED.ObjectMapping

    public enum DhDbTabelObjectMapping_v04
    {
          HoofdAlgObjectId = 0                               // -> AlgObjectId
        , HoofdEigenschapItemId                              // -> ItemId
        , MapAlgObjectId                                     // -> AlgObjectId
        , Laatste                                            // Tevens aantal
        , Onbepaald                                = 255
    };                                                       // DHDB_EIGENSCHAPPENGOED.ObjectMapping
    //   AlgObjectId + ItemId(HoofdEigenschapItemId)
    //   naar AlgObjectId(MapAlgObjectId) + EigenschapItemId(HoofdEigenschapItemId)

    public enum DhDbTabelOpbouwItemRelatie
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , BovenObjectTid
        , OpbouwItemTid
        , PresentatieVolgnummer
        , VerplichtBijSamenstellen
        , Vastgelegd
        , MeerMag
        , Verborgen
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.OpbouwItemRelatie

    public enum DhDbTabelOpbouwItemRelatie_v03
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , PresentatieVolgnummer
        , VerplichtBijSamenstellen
        , Vastgelegd
        , MeerMag
        , Verborgen
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.OpbouwItemRelatie

    public enum DhDbTabelOpbouwItemRelatie_v04
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , PresentatieVolgnummer
        , VerplichtBijSamenstellen
        , Vastgelegd
        , MeerMag
        , Verborgen
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.OpbouwItemRelatie

    /// <summary>
    /// Three Tid columns (3..5) and VolgordeNr exist only in the current layout. IsDefault is 6
    /// here but 3 in v03/v04, and Laatste is 8 versus 4.
    /// </summary>
    public enum DhDbTabelOpbouwRelatie
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , OnderBouwobjectId     // -> AlgObjectId
        , BovenObjectTid
        , OpbouwItemTid
        , OnderBouwobjectTid
        , IsDefault
        , VolgordeNr
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.OpbouwRelatie

    public enum DhDbTabelOpbouwRelatie_v03
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , OnderBouwobjectId     // -> AlgObjectId
        , IsDefault
        , Laatste
        , Onbepaald = 255
    };                                       // DHDB_EIGENSCHAPPENGOED.OpbouwRelatie

    public enum DhDbTabelOpbouwRelatie_v04
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , OnderBouwobjectId     // -> AlgObjectId
        , IsDefault
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.OpbouwRelatie
    
    // Tabel 'Partitie' zelf is koppelner niet tabel met eigen data:
    // wijzigingen in 'runtime' tabel
    public enum DhDbTabelPartitie
    {
          /// <summary>
          /// Pid is the key here. DhDbSpDbTabelPartitie has no Pid and starts at ModusEncoding = 0,
          /// so each column there is one position lower.
          /// </summary>
          Pid = 0
        , Naam                    // uniek en max 10 tekens breed

        // bij anonymous 'modus'-db-connectie een cfg-code die de werkelijke
        // waarden ook versleuteld
        , ModusEncoding           // wordt niet opgeslagen

        // toegangsmodus voor eigen foto-partitie
        // - geldige waarden:
        //   'f' alleen foto lezen                  (partitie is read-only)
        //   'F' alles lezen en foto's 
        // - bij e/F wordt na commit op aanvraag
        //   automatisch modus 0x11 ingesteld, 
        //   d.w.z. weer 'readonly'
        , Modus

        // XML-gecodeerd, optioneel
        // Password-groepen
        // - een partitie kan zijn toegewezen aan √©√©n of meer 'password-groepen';
        //   de waarde is een door komma's gescheiden lijst met password-groepnamen
        //
        // opdracht: ingeven/wijzigen voor alle partities op basis van een lijst
        //           met password-groepen
        , PwGroep

        // Password-sessies
        // - instructies/opdrachten ivm password-gerelateerde access denied
        // U kunt rechtstreeks het Unif-sessieId opslaan van een nieuwe metabase-
        // handle, ingeschreven als single paswoord-partitie.
        // U kunt gebruik maken van de actieve metabase-handles met de credentials
        // die soms mee elders voorkomen. U kunt zelf de 'multi-password-sessie'
        // aanmaken via de metabase-methode: AddSessieOpPartitie.
        // Opdrachten als CreateSessieOpPartitie en AddSessieOpPartitie dienen
        // zelf kenbaar gemaakt te worden via de taak- en editorcommandaclijst.
        // In deze kolom staat het Unif-sessieID opgeslagen zoals bij de actieve
        // metabase-handle. De inhoud van als XML-gecodeerd.
        , PwSessieId

        // Password-prioriteit:
        // - 'Unif'-password-grant-systeem
        // - initialisatie van een password-sessie: uitsluitend indien goed
        //   naargelang de waarde in deze kolom
        // - wijzigen passwords ten behoeve van een of meer partities: uitsluitend
        //   indien goed naargelang de waarde in deze kolom
        // - kolom bevat een low-to-high boundary heel getal (30..300)
        // - bijv: 75 geeft aan dat access denied niet voorkomt bij prioriteiten
        //   tot 75
        , PwPrioriteit            // 25..50..255

        // Password-grant c.q. aanvraag:
        // - 'Unif'-password-grant-systeem
        // - bij initialisatie van de clientcode kan er per partitie gelijk een 
        //   'password-grant'-aanvraag komen logischerwijs met de credentials
        //   die passen bij de DLL-UnifOperationeelPw, en dus een prioriteit in
        //   passen, standaard partitiecreatie: 55
        // - er wordt dan gelijk een 'multi-password-sessie' aangemaakt voor deze
        //   partitie mits de opgegeven credentials in deze kolom er voor zorgen
        //   dat men toegang heeft tot de partitie en uiteraard als er wel passende
        //   credentials zijn
        , PwUserName              // max naar keuze, bijv 50 tekens

        // niet gebruikt; leeg
        , PwServerName            // max naar keuze, bijv 15 tekens

        // Time-out voor activeren van een password-grant
        // UTC van opslag naar tabel
        , PwTimeStamp
        , Laatste
        , Onbepaald = 255
    }

    /// <summary>
    /// Two columns, the same in all three versions. Note that Slot's table number differs between
    /// DhDbTabellen (17) and the v03/v04 lists (16).
    /// </summary>
    public enum DhDbTabelSlot
    {
          Id = 0
        , Waarde
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Slot

    public enum DhDbTabelSlot_v03
    {
          Id = 0
        , Waarde
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Slot

    public enum DhDbTabelSlot_v04
    {
          Id = 0
        , Waarde
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.Slot

    // Tabel 'VolgnNrAdmin' zelf is geen koppeltabel maar tabel met eigen data:
    // wijziging in 'runtime' tabel
    public enum DhDbTabelVolgNrAdmin
    {
          Pid = 0
        , VolgNrHwmAlgObject
        , VolgNrHwmItem
        , VolgNrLock
        , Laatste
        , Onbepaald = 255
    };                          // DHDB_EIGENSCHAPPENGOED.VolgNrAdmin

    /// <summary>
    /// Same members and positions as the v03/v04 OpbouwItemRelatie layouts, without the Tid columns
    /// of the current table. Laatste is 7.
    /// </summary>
    public enum DhDbSpDbTabelOpbouwItemRelatie
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , PresentatieVolgnummer
        , VerplichtBijSamenstellen
        , Vastgelegd
        , MeerMag
        , Verborgen
        , Laatste
        , Onbepaald = 255
    };

    /// <summary>
    /// Like the v03/v04 OpbouwRelatie layout, but with VolgordeNr added at position 4 and still no
    /// Tid columns. Laatste is 5.
    /// </summary>
    public enum DhDbSpDbTabelOpbouwRelatie
    {
          BovenObjectId = 0     // -> AlgObjectId
        , OpbouwItemId          // -> ItemId
        , OnderBouwobjectId     // -> AlgObjectId
        , IsDefault
        , VolgordeNr
        , Laatste
        , Onbepaald = 255
    };

    // Tabel 'Partitie' zelf is koppelner niet tabel met eigen data:
    // wijzigingen in 'runtime' tabel
    public enum DhDbSpDbTabelPartitie
    {
          ModusEncoding = 0    // wordt niet opgeslagen
        , Modus                // b.v. readonly modification, toegang tot foto
                               // ook wel standaard genoemd, maar in '4E' is het
                               // foto-toegangsmogelijkheid toegevallen en is 
                               // de standaard het recht om alles te lezen
        , PwGroep              // wat passwoord-groepen voor deze partitie,
                               // XML-gecodeerd en optioneel
        , PwSessieId           // vanwege credentials van actieve metabase-
                               // handles
        , PwPrioriteit         // 25..50..255
        , PwUserName
        , PwServerName
        , PwTimeStamp
        , Laatste
        , Onbepaald = 255
    }

    /// <summary>
    /// The VolgNrAdmin columns without Pid, each one position lower than in DhDbTabelVolgNrAdmin.
    /// Laatste is 3.
    /// </summary>
    public enum DhDbSpDbTabelVolgNrAdmin
    {
                               // High waterline registratie
          VolgNrHwmAlgObject = 0
        , VolgNrHwmItem
        , VolgNrLock
        , Laatste
        , Onbepaald = 255
    }
}
