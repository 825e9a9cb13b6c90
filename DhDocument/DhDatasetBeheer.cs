using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;

using LorsaLin;
using static LorsaLin.DhConfiguratie;

namespace DhDocument {

  /// <summary>
  /// Geeft methodes voor het beheer van datasets.
  /// </summary>
  /// <remarks>
  /// In plaats van het gebruik van deze klasse kan ook gebruik worden gemaakt van configuraties.
  /// Zie: <see cref="DhBasis.DhConfiguratie" />.<br />
  /// <br />
  /// Letop: In analogie met <see cref="DhDocumentBeheer" /> wat betreft delen van een dataset mogen
  /// deze klasse ook alleen worden gebruikt op de desktop. (Dat wil zeggen bij het gebruik in een IIS
  /// Express draaiende applicatie wordt een 'References not permitted'-fout geworpen!)
  /// Tot heden (juli 2013) is nog steeds geen reden gevonden voor dit laatste gedrag, maar de huidige
  /// constructie lijkt toch behoorlijk zorgvuldig.
  /// </remarks>
  [ClassInterface(ClassInterfaceType.None)]
  public static class DhDatasetBeheer {

    /// <summary>
    /// Storage types may be present either as a storage cluster or as a plain folder named after
    /// the enum value, and each mode check walks this list in this order. A cluster for a type that
    /// is not in this list is never inspected.
    /// </summary>
    private static readonly PadType[] cErkendeStoragePadTypen = new PadType[] { PadType.Modellen,
                                                                                PadType.Opstellingen,
                                                                                PadType.Recepten,
                                                                                PadType.CAD,
                                                                                PadType.Texturen,
                                                                                PadType.Bestekken,
                                                                                PadType.Afbeeldstijlen,
                                                                                PadType.Regelgeving,
                                                                                PadType.Teksten,
                                                                                PadType.CUF,
                                                                                PadType.ProductPagina,
                                                                                PadType.RFA,
                                                                                PadType.ProductIcon };
    
    /// <summary>
    /// Map types must always be plain folders, in every mode. A storage cluster for one of these
    /// types makes any check fail.
    /// </summary>
    private static readonly PadType[] cErkendeMapPadTypen = new PadType[] { PadType.Database,
                                                                            PadType.Gebruikers };
    
    /// <summary>
    /// Geeft een array met alle <see cref="DhBasis.DhConfiguratie.PadType" />-erkend als storage-cluster.
    /// </summary>
    /// <returns>
    /// Een kopie van een array met alle <see cref="DhBasis.DhConfiguratie.PadType" />-erkend als storage-cluster.
    /// Als op enig moment een storage-cluster verschijnt voor een niet erkend <see cref="DhBasis.DhConfiguratie.PadType" />,
    /// wordt deze genegeerd.
    /// </returns>
    public static PadType[] GeefErkendeStoragePadTypen() {
      // A copy is handed out so that callers cannot change the shared static list that every check
      // relies on.
      PadType[] lErkendeTypen = new PadType[cErkendeStoragePadTypen.Length];
      Array.Copy(cErkendeStoragePadTypen, lErkendeTypen, cErkendeStoragePadTypen.Length);

      return lErkendeTypen;
    }
    
    /// <summary>
    /// Geeft aan of de huidige dataset van het aangegeven niveau in 'voltallige' staat verkeerd.
    /// </summary>
    /// <param name="Nivo">
    /// De door te lichten dataset.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap van het aangegeven niveau bestaat.</item>
    /// <item>
    /// <para>Voor alle middels <see cref="GeefErkendeStoragePadTypen()" /> als storage
    /// erkende <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat een storage-cluster <u>of</u> een map als aangegeven
    /// in <see cref="DhBasis.DhConfiguratie" />.</item>
    /// <item>Indien in de datamap voor het aangegeven pad-type een storage-cluster aanwezig is,
    /// mag dit geen gemanipuleerde versie zijn.</item></list></item>
    /// <item>
    /// <para>Voor alle erkende <see cref="DhBasis.DhConfiguratie.PadType" />-s <u>anders dan</u> middels 
    /// <see cref="GeefErkendeStoragePadTypen()" /> als storage erkend geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat een map als aangegeven
    /// in <see cref="DhBasis.DhConfiguratie" />.</item>
    /// <item>Voor het betreffende pad-type bestaat geen storage-cluster.</item></list></item></list>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetVoltallig(NivoType Nivo) {
      // Toets de dataset.
      return IsDatasetVoltallig(Nivo, (List<Rapport>)null);
    }

    /// <summary>
    /// Geeft aan of de huidige dataset van het aangegeven niveau in 'voltallige' staat verkeerd.
    /// </summary>
    /// <param name="Nivo">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset, additioneel bij
    /// retourneren van True: Dit is een strict <c>null</c> vereist; in alle andere gevallen
    /// is dit geen array met lengte > 0, maar een array die alle eisen omschrijft waaraan niet
    /// is voldaan.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap van het aangegeven niveau bestaat.</item>
    /// <item>
    /// <para>Voor alle middels <see cref="GeefErkendeStoragePadTypen()" /> als storage
    /// erkende <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat een storage-cluster <u>of</u> een map als aangegeven
    /// in <see cref="DhBasis.DhConfiguratie" />.</item>
    /// <item>Indien in de datamap voor het aangegeven pad-type een storage-cluster aanwezig is,
    /// mag dit geen gemanipuleerde versie zijn.</item></list></item>
    /// <item>
    /// <para>Voor alle erkende <see cref="DhBasis.DhConfiguratie.PadType" />-s <u>anders dan</u> middels 
    /// <see cref="GeefErkendeStoragePadTypen()" /> als storage erkend geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat een map als aangegeven
    /// in <see cref="DhBasis.DhConfiguratie" />.</item>
    /// <item>Voor het betreffende pad-type bestaat geen storage-cluster.</item></list></item></list>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetVoltallig(NivoType Nivo, out Rapport[] Rapportage) {
      // A list is always passed, even when it stays empty, so the core keeps checking after the
      // first failure and gathers every shortcoming.
      var lRapportage = new List<Rapport>();
      bool lResultaat = IsDatasetVoltallig(Nivo, lRapportage);

      // An empty list becomes null, so callers get null exactly when nothing was reported.
      Rapportage = (lRapportage.Count > 0 ? lRapportage.ToArray() : null);

      return lResultaat;
    }

    /// <summary>
    /// Geeft aan of de huidige dataset van het aangegeven niveau in 'voltallige' staat verkeerd.
    /// </summary>
    /// <param name="Nivo">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset, additioneel bij
    /// retourneren van True: Dit is een strict <c>null</c> vereist; in alle andere gevallen
    /// is dit geen array met lengte > 0, maar een array die alle eisen omschrijft waaraan niet
    /// is voldaan.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap van het aangegeven niveau bestaat.</item>
    /// <item>
    /// <para>Voor alle middels <see cref="GeefErkendeStoragePadTypen()" /> als storage
    /// erkende <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat een storage-cluster <u>of</u> een map als aangegeven
    /// in <see cref="DhBasis.DhConfiguratie" />.</item>
    /// <item>Indien in de datamap voor het aangegeven pad-type een storage-cluster aanwezig is,
    /// mag dit geen gemanipuleerde versie zijn.</item></list></item>
    /// <item>
    /// <para>Voor alle erkende <see cref="DhBasis.DhConfiguratie.PadType" />-s <u>anders dan</u> middels 
    /// <see cref="GeefErkendeStoragePadTypen()" /> als storage erkend geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat een map als aangegeven
    /// in <see cref="DhBasis.DhConfiguratie" />.</item>
    /// <item>Voor het betreffende pad-type bestaat geen storage-cluster.</item></list></item></list>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    private static bool IsDatasetVoltallig(NivoType Nivo, List<Rapport> Rapportage) {
      // Ga na of het aangegeven nivo is voldaan.
      if (Nivo == NivoType.Onbepaald) throw new DhException("Ongeldig niveau aangeleverd.");
      // A project level with no active project (null, empty or whitespace) fails before any data
      // path is resolved.
      if (Nivo == NivoType.Project && String.IsNullOrWhiteSpace(DhConfiguratie.HuidigProject)) {
        // Er is geen project, wat dus zeker geen voldoende dataset is.
        Rapportage?.Add(new Rapport("Er is geen project actief."));
        return false;
      }
      
      // Ga na of geen nul-configuratie.
      string lNivoPad = DhConfiguratie.GeefDataPad(Nivo);
      // This check runs here as well as in the core so that the report names the level. The core
      // check then only matters for the string overloads.
      if (!Directory.Exists(lNivoPad)) {
        Rapportage?.Add(new Rapport(lNivoPad, String.Format("De ingestelde datamap van niveau {0} bestaat niet.", Nivo)));
        return false;
      }

      // Toets de dataset.
      return IsDatasetVoltalligKern(lNivoPad, Rapportage, delegate(PadType PadType, bool BestaatAlsMap, bool BestaatAlsStorage, bool IsVervuild) {
        // Only the general level may hold a type as a storage cluster. On other levels every
        // storage type must be a folder, and this rule is reported before the either-or rule
        // below.
        if (!BestaatAlsMap && (Nivo != NivoType.DigiHuis)) {
          Rapportage?.Add(new Rapport(PadType, lNivoPad, String.Format("In een dataset van niveau {0} mogen geen storage-bestanden gebruikt worden.", Nivo)));
          return false;
        }
        // XOR requires exactly one of folder or cluster. Both present fails, and so does neither
        // present, e.g. (true, true) or (false, false).
        if (!(BestaatAlsMap ^ BestaatAlsStorage)) {
          Rapportage?.Add(new Rapport(PadType, lNivoPad, "In de dataset wordt voor een padtype niet een storage-cluster of een map (en niet beide) gebruikt."));
          return false;
        }
        // A polluted cluster fails even when it is the only form present. The polluted flag comes
        // from DhStorageCluster.IsAanwezig.
        if (IsVervuild) {
          Rapportage?.Add(new Rapport(PadType, lNivoPad, "In de dataset is een gemankeerde storage-cluster aangetroffen."));
          return false;
        }
        return true;
      });
    }

    /// <summary>
    /// Geeft aan of een willekeurige dataset (geen nul-configuratie) in 'voltallige' staat verkeerd.
    /// </summary>
    /// <param name="DataMap">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset tezamen met eisen opgelegd in
    /// een aanroep naar <see cref="IsDatasetVoltalligKern" /> en additioneel bij retourneren van True:
    /// Dit is een strict <c>null</c> vereist; in alle andere gevallen is dit geen array met lengte > 0,
    /// maar een array die alle eisen omschrijft waaraan niet is voldaan.
    /// </param>
    /// <param name="Eisen">
    /// Additionele eisen te verifieren <i>boven en behalve</i> de eisen die vaststaan dat in de
    /// gegeven datamap een adequate structuur is te vinden dan wel gebouwd kan worden verifieerbaar.
    /// Zie ook: <see cref="IsDatasetVoltalligKern" />.
    /// </param>
    /// <returns>
    /// Aan elk input voldaan?
    /// </returns>
    private static bool IsDatasetVoltalligKern(string DataMap, List<Rapport> Rapportage, Func<PadType, bool, bool, bool, bool> Eisen) {
      // Ga na of de map bestaat.
      if (!Directory.Exists(DataMap)) {
        // When the folder is missing, this is the only entry reported and no type is inspected.
        Rapportage?.Add(new Rapport(DataMap, "De datamap bestaat niet."));
        return false;
      }
      
      // Toets de storage's tot en met het aangegeven nivo.
      foreach (PadType lStoragePad in cErkendeStoragePadTypen) {
        // The folder name is the enum name itself, e.g. PadType.Modellen maps to
        // "<DataMap>\Modellen".
        bool lAanwezigAlsMap = Directory.Exists(Path.Combine(DataMap, lStoragePad.ToString()));
        bool lIsVervuild;
        bool lAanwezigAlsStorage = DhStorageCluster.IsAanwezig(DataMap, lStoragePad, out lIsVervuild);
        // With no report list the first failure ends the walk. With a list, the walk always
        // finishes, and the outcome is decided at the end by whether the list is empty.
        if (!Eisen(lStoragePad, lAanwezigAlsMap, lAanwezigAlsStorage, lIsVervuild) && (Rapportage == null)) {
          // Geen rapportage gewenst over alle gemankeerdheden: Omgaand confirmeren.
          return false;
        }
      }

      // Ga na of de mappen bestaan.
      foreach (PadType lMapPad in cErkendeMapPadTypen) {
        // A missing map folder does not skip the cluster check below, so one type can produce two
        // entries.
        if (!Directory.Exists(Path.Combine(DataMap, lMapPad.ToString()))) {
          if (Rapportage == null) {
            // Geen rapportage gewenst over alle gemankeerdheden: Omgaand confirmeren.
            return false;
          } else {
            Rapportage.Add(new Rapport(lMapPad, DataMap, "In de dataset ontbreekt voor een padtype de map."));
          }
        }
        bool lMapIsVervuild;
        // A polluted cluster counts as present even when IsAanwezig returns false.
        if (DhStorageCluster.IsAanwezig(DataMap, lMapPad, out lMapIsVervuild) || lMapIsVervuild) {
          // Storage-cluster bestaat voor het betreffende pad-type, terwijl er een map op basis van dit
          // padtype op diezelfde plek moet bestaan.
          if (Rapportage == null) {
            // Geen rapportage gewenst over alle gemankeerdheden: Omgaand confirmeren.
            return false;
          } else {
            // Everything was already checked, so with a null report list the only way to reach the
            // end is success.
            Rapportage.Add(new Rapport(lMapPad, DataMap, "In een dataset mag voor een padtype niet een storage-cluster aanwezig zijn."));
          }
        }
      }
      
      // Alles is gecheckt; toets de set aan eisen is voldaan.
      return Rapportage == null || Rapportage.Count == 0;
    }
    
    /// <summary>
    /// Geeft aan of de huidige dataset van het aangegeven niveau 'read-only' mag worden gebruikt.
    /// </summary>
    /// <param name="Nivo">
    /// De door te lichten dataset.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap bestaat.</item>
    /// <item>
    /// <para>Voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat uitsluitend een storage-cluster.</item></list></item>
    /// <item>Er zijn in de dataset geen gemanipuleerde storage-clusters.</item></list>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetReadOnly(NivoType Nivo) {
      // Ga na of het aangegeven nivo is voldaan.
      if (Nivo == NivoType.Onbepaald) throw new DhException("Ongeldig niveau aangeleverd.");
      // Same guard as the out overload, but with no report; the result is just false.
      if (Nivo == NivoType.Project && String.IsNullOrWhiteSpace(DhConfiguratie.HuidigProject)) {
        // Er is geen project, wat dus zeker geen voldoende dataset is.
        return false;
      }

      // Toets of op basis van de datamap de dataset als een 'read-only' dataset is op te vatten.
      return DhDatasetBeheer.IsDatasetReadOnly(DhConfiguratie.GeefDataPad(Nivo));
    }

    /// <summary>
    /// Geeft aan of de huidige dataset van het aangegeven niveau 'read-only' mag worden gebruikt.
    /// </summary>
    /// <param name="Nivo">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset, additioneel bij
    /// retourneren van True: Dit is een strict <c>null</c> vereist; in alle andere gevallen
    /// is dit geen array met lengte > 0, maar een array die alle eisen omschrijft waaraan niet
    /// is voldaan.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap bestaat.</item>
    /// <item>
    /// <para>Voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat uitsluitend een storage-cluster.</item></list></item>
    /// <item>Er zijn in de dataset geen gemanipuleerde storage-clusters.</item></list>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetReadOnly(NivoType Nivo, out Rapport[] Rapportage) {
      // Ga na of het aangegeven nivo is voldaan.
      if (Nivo == NivoType.Onbepaald) throw new DhException("Ongeldig niveau aangeleverd.");
      // Unlike the plain overload, this one fills a report even for the missing-project case, so
      // the out value is never null when it returns false for that reason.
      var lRapportage = new List<Rapport>();
      if (Nivo == NivoType.Project && String.IsNullOrWhiteSpace(DhConfiguratie.HuidigProject)) {
        // Er is geen project, wat dus zeker geen voldoende dataset is.
        lRapportage.Add(new Rapport("Er is geen project actief."));
        // This early exit hands back a one-element array instead of going through the Count check
        // further down.
        Rapportage = lRapportage.ToArray();
        return false;
      }

      // Toets of op basis van de datamap de dataset als een 'read-only' dataset is op te vatten.
      bool lResultaat = DhDatasetBeheer.IsDatasetReadOnly(DhConfiguratie.GeefDataPad(Nivo), lRapportage);

      // This gives null when nothing was reported. A non-null array can still come with a false
      // result only when the core reported something.
      Rapportage = (lRapportage.Count > 0 ? lRapportage.ToArray() : null);

      return lResultaat;
    }

    /// <summary>
    /// Geeft aan of een willekeurige dataset (geen nul-configuratie) 'read-only' mag worden gebruikt.
    /// </summary>
    /// <param name="DataMap">
    /// De door te lichten dataset.
    /// </param>
    /// <returns>
    /// True als en alleen als in de datamap voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s
    /// uitsluitend een storage-cluster bestaat.
    /// </returns>
    public static bool IsDatasetReadOnly(string DataMap) {
      // With a null report list, the core stops at the first failing type.
      return IsDatasetReadOnly(DataMap, (List<Rapport>)null);
    }

    /// <summary>
    /// Geeft aan of een willekeurige dataset (geen nul-configuratie) 'read-only' mag worden gebruikt.
    /// </summary>
    /// <param name="DataMap">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Bij retourneren van True een strict <c>null</c>; in alle andere gevallen een array die alle
    /// eisen omschrijft waaraan niet is voldaan.
    /// </param>
    /// <returns>
    /// True als en alleen als in de datamap voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s
    /// uitsluitend een storage-cluster bestaat.
    /// </returns>
    public static bool IsDatasetReadOnly(string DataMap, out Rapport[] Rapportage) {
      // Unlike the level overloads, there is no level or project check here. A missing folder
      // shows up as a single "De datamap bestaat niet." entry.
      var lRapportage = new List<Rapport>();

      bool lResultaat = DhDatasetBeheer.IsDatasetReadOnly(DataMap, lRapportage);

      Rapportage = (lRapportage.Count > 0 ? lRapportage.ToArray() : null);

      return lResultaat;
    }

    /// <summary>
    /// Geeft aan of geen storage-clusters in de configuratie worden gebruikt.
    /// </summary>
    /// <param name="DataMap">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset tezamen met eisen opgelegd in
    /// een aanroep naar <see cref="IsDatasetVoltalligKern" />, additioneel bij retourneren van True:
    /// Dit is een strict <c>null</c> vereist; in alle andere gevallen is dit geen array met lengte > 0,
    /// maar een array die alle eisen omschrijft waaraan niet is voldaan.
    /// </param>
    /// <returns>
    /// Aan elk input voldaan?
    /// </returns>
    private static bool IsDatasetReadOnly(string DataMap, List<Rapport> Rapportage) {
      // Read-only means every storage type is only a cluster. A polluted cluster is rejected by
      // this callback as well, and the map-type checks in the core still reject clusters for map
      // types.
      return IsDatasetVoltalligKern(DataMap, Rapportage, delegate(PadType PadType, bool BestaatAlsMap, bool BestaatAlsStorage, bool IsVervuild) {
        if (!BestaatAlsStorage || BestaatAlsMap || IsVervuild) {
          // This entry carries no path, so ToString and the {2} placeholder show it without one.
          Rapportage?.Add(new Rapport(PadType, "In de dataset is voor een padtype niet (alleen) een storage-cluster aanwezig."));
          return false;
        }
        return true;
      });
    }

    /// <summary>
    /// Geeft aan of alle storage-pad-types in de configuratie hun corresponderende pad in een gegeven map
    /// beschikken over een map in plaats van een storage-cluster.
    /// </summary>
    /// <param name="DataMap">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset tezamen met eisen opgelegd in
    /// een aanroep naar <see cref="IsDatasetVoltalligKern" />, additioneel bij retourneren van True:
    /// Dit is een strict <c>null</c> vereist; in alle andere gevallen is dit geen array met lengte > 0,
    /// maar een array die alle eisen omschrijft waaraan niet is voldaan.
    /// </param>
    /// <returns>
    /// Aan elk input voldaan?
    /// </returns>
    private static bool IsDatasetReadWrite(string DataMap, List<Rapport> Rapportage) {
      // Read-write means every storage type is only a folder, with no cluster at all and no
      // pollution flag.
      return IsDatasetVoltalligKern(DataMap, Rapportage, delegate(PadType PadType, bool BestaatAlsMap, bool BestaatAlsStorage, bool IsVervuild) {
        if (BestaatAlsStorage || !BestaatAlsMap || IsVervuild) {
          Rapportage?.Add(new Rapport(PadType, "In de dataset is voor een padtype niet (alleen) een map aanwezig."));
          return false;
        }
        return true;
      });
    }
    
    /// <summary>
    /// Geeft aan of de huidige dataset van het aangegeven niveau 'write-read' mag worden gebruikt.
    /// </summary>
    /// <param name="Nivo">
    /// De door te lichten dataset.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap bestaat.</item>
    /// <item>
    /// <para>Voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat <i>uitsluitend</i> een map, en nooit een storage-cluster.</item></list></item>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetReadWrite(NivoType Nivo) {
      // Ga na of het aangegeven nivo is voldaan.
      if (Nivo == NivoType.Onbepaald) throw new DhException("Ongeldig niveau aangeleverd.");
      // No report is produced here; a missing project simply gives false.
      if (Nivo == NivoType.Project && String.IsNullOrWhiteSpace(DhConfiguratie.HuidigProject)) {
        // Er is geen project, wat dus zeker geen voldoende dataset is.
        return false;
      }

      // Toets of op basis van de datamap de dataset als een 'read-write' dataset is op te vatten.
      return DhDatasetBeheer.IsDatasetReadWrite(DhConfiguratie.GeefDataPad(Nivo));
    }

    /// <summary>
    /// Geeft aan of de huidige dataset van het aangegeven niveau 'write-read' mag worden gebruikt.
    /// </summary>
    /// <param name="Nivo">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset, additioneel bij
    /// retourneren van True: Dit is een strict <c>null</c> vereist; in alle andere gevallen
    /// is dit geen array met lengte > 0, maar een array die alle eisen omschrijft waaraan niet
    /// is voldaan.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap bestaat.</item>
    /// <item>
    /// <para>Voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat <i>uitsluitend</i> een map, en nooit een storage-cluster.</item></list></item></list>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetReadWrite(NivoType Nivo, out Rapport[] Rapportage) {
      // Ga na of het aangegeven nivo is voldaan.
      if (Nivo == NivoType.Onbepaald) throw new DhException("Ongeldig niveau aangeleverd.");
      // The report for a missing project is built here, which mirrors the read-only out overload.
      var lRapportage = new List<Rapport>();
      if (Nivo == NivoType.Project && String.IsNullOrWhiteSpace(DhConfiguratie.HuidigProject)) {
        // Er is geen project, wat dus zeker geen voldoende dataset is.
        lRapportage.Add(new Rapport("Er is geen project actief."));
        Rapportage = lRapportage.ToArray();
        return false;
      }
      
      // Toets of op basis van de datamap de dataset als een 'read-write' dataset is op te vatten.
      bool lResultaat = DhDatasetBeheer.IsDatasetReadWrite(DhConfiguratie.GeefDataPad(Nivo), lRapportage);

      // The report array is null only when nothing failed and nothing was recorded.
      Rapportage = (lRapportage.Count > 0 ? lRapportage.ToArray() : null);

      return lResultaat;
    }

    /// <summary>
    /// Geeft aan of een willekeurige dataset (geen nul-configuratie) 'write-read' mag worden gebruikt.
    /// </summary>
    /// <param name="DataMap">
    /// De door te lichten dataset.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap bestaat.</item>
    /// <item>
    /// <para>Voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat <i>uitsluitend</i> een map, en nooit een storage-cluster.</item></list></item>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetReadWrite(string DataMap) {
      // The core stops at the first failure because no report list is given.
      return IsDatasetReadWrite(DataMap, (List<Rapport>)null);
    }

    /// <summary>
    /// Geeft aan of een willekeurige dataset (geen nul-configuratie) 'write-read' mag worden gebruikt.
    /// </summary>
    /// <param name="DataMap">
    /// De door te lichten dataset.
    /// </param>
    /// <param name="Rapportage">
    /// Indien voldaan wordt aan alle eisen voor een voltallige dataset, additioneel bij
    /// retourneren van True: Dit is een strict <c>null</c> vereist; in alle andere gevallen
    /// is dit geen array met lengte > 0, maar een array die alle eisen omschrijft waaraan niet
    /// is voldaan.
    /// </param>
    /// <returns>
    /// True als en alleen als aan alle volgende eisen wordt voldaan: 
    /// <list type="bullet">
    /// <item>De datamap bestaat.</item>
    /// <item>
    /// <para>Voor alle <see cref="DhBasis.DhConfiguratie.PadType" />-s geldt:</para>
    /// <list type="bullet">
    /// <item>In de datamap bestaat <i>uitsluitend</i> een map, en nooit een storage-cluster.</item></list></item></list>
    /// <para>Indien True wordt geretourneerd binnen redelijke tijd betekent dit dat de aangegeven map
    /// gebruikt kan worden als basis voor een nieuw pad-root op basis van
    /// <see cref="DhBasis.DhConfiguratie.PadType" /> in een queue-server-slot.</para>
    /// </returns>
    public static bool IsDatasetReadWrite(string DataMap, out Rapport[] Rapportage) {
      // Every shortcoming is gathered, because a non-null list is always passed to the core.
      var lRapportage = new List<Rapport>();

      bool lResultaat = DhDatasetBeheer.IsDatasetReadWrite(DataMap, lRapportage);

      Rapportage = (lRapportage.Count > 0 ? lRapportage.ToArray() : null);

      return lResultaat;
    }

    /// <summary>
    /// Geeft een string-vorm van de toepasongsspecifieke versie van
    /// <see cref="DhDatasetBeheer.Rapport" />.
    /// </summary>
    /// <param name="Rapportage">
    /// Te converteren array met rapportageregels.
    /// </param>
    /// <returns>
    /// Geeft een string waarin alle rapportageregels zijn weergeven op basis van uitsluitend
    /// contant textuitvoer. Naast deze textuitvoer worden de volgende placeholders
    /// ondersteund: {0} (omschrijving), {1} (padtype) en {2} (pad). Bevat een string één of meer
    /// andere placeholders dan {0}, {1} en/of {2}, dan is deze <i>ongeldig</i> en wordt de
    /// uitvoer als niet-geformatteerd gezien.
    /// </returns>
    public static string ToString(this Rapport[] Rapportage, string Format) {
      // Null and empty input both give an empty string, whatever the format is.
      if (Rapportage == null || Rapportage.Length == 0) return string.Empty;

      // Ga na of al dan niet van de string-überhaupt (voor <c>Format</c> = <c>null</c>) en/of
      // van de <i>toepassing</i> van de string met behulp van <c>String.Format</c> kan
      // worden uitgegaan.
      if (Format != null) {
        // Numbered placeholders and the bare {} match here. An index above 2, such as {3}, is
        // rejected below.
        MatchCollection matches = Regex.Matches(Format, @"\{(\d+)?\}");
        if (matches.Count > 0) {
          var indices = new List<int>();
          for (int i = 0; i < matches.Count; i++) {
            Match match = matches[i];
            int l;
            // A bare {} leaves group 1 empty, so TryParse fails and the whole format is dropped in
            // favour of the default ToString output.
            if (match.Groups.Count != 2 || !int.TryParse(match.Groups[1].Value, out l) || l > 2) {
              Format = null;
              break;
            }
            indices.Add(l);
          }
          // After sorting, the indices must be exactly 0, 1, 2… with no gap or repeat. {0}{2}
          // becomes [0,2] and fails at position 1, and {0}{0} becomes [0,0] and fails too. Only
          // formats such as "{0}", "{0}{1}" or "{1}{0}{2}" survive.
          indices.Sort();
          for (int i = 0; i < indices.Count; i++) {
            if (indices[i] != i) {
              Format = null;
              break;
            }
          }
        }
        else Format = null;
      }

      // Converteer elk element.
      var sb = new StringBuilder();
      foreach (Rapport item in Rapportage) {
        // The default form ends each entry with a line break, while formatted entries are appended
        // as they are, so the format must supply its own separator.
        if (Format == null) {
          sb.AppendLine(item.ToString());
        }
        else {
          // Argument order fixes the meaning of the placeholders: {0} is the description, {1} is
          // the path type or "<geen>", and {2} is the path or an empty string.
          string lRegel = string.Format(Format,
                                        item.Beschrijving,
                                        item.PadType == PadType.Basis ? "<geen>" : item.PadType.ToString(),
                                        item.Pad == null ? string.Empty : item.Pad);
          sb.Append(lRegel);
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Delen rapportage uit als geïnventariseerd op basis van operaties
    /// in <see cref="IsDatasetReadOnly()" />, <see cref="IsDatasetReadWrite()" />
    /// en/of <see cref="IsDatasetVoltallig()" />.
    /// </summary>
    public class Rapport {

      /// <summary>
      /// Voor zover bekend (en van toepassing) het desbetreffende <see cref="DhConfiguratie.PadType" />;
      /// anderszins <c>PadType.Basis</c>.
      /// </summary>
      private readonly PadType mPadType;
      /// <summary>
      /// The path is null when the entry was made without a path. ToString leaves the path part out
      /// only in that case.
      /// </summary>
      private readonly string mPad;

      /// <summary>
      /// Het desbetreffende padtype en, voor zover bekend, het pad waarop een vaststelling is gedaan;
      /// anderszins <c>null</c>.
      /// </summary>
      public PadType PadType { get { return mPadType; } }
      public string Pad { get { return mPad; } }

      /// <summary>
      /// Omschrijving te rapporteren omstandigheden.
      /// </summary>
      public string Beschrijving { get { return mBeschrijving; } }


      /// <summary>
      /// The description defaults to an empty string, but every constructor overwrites it, even
      /// with null.
      /// </summary>
      private readonly string mBeschrijving = String.Empty;

      internal Rapport(PadType PadType, string Pad, string Beschrijving) {
        mPadType = PadType;
        mPad = Pad;
        mBeschrijving = Beschrijving;
      }

      /// <summary>
      /// The path stays null here, so the entry is shown without a path.
      /// </summary>
      internal Rapport(PadType PadType, string Beschrijving) {
        mPadType = PadType;
        mBeschrijving = Beschrijving;
      }

      /// <summary>
      /// The path type is left at its default value. It is shown as "&lt;geen&gt;" only if that
      /// default equals PadType.Basis.
      /// </summary>
      internal Rapport(string Pad, string Beschrijving) {
        mPad = Pad;
        mBeschrijving = Beschrijving;
      }

      internal Rapport(string Beschrijving) {
        mBeschrijving = Beschrijving;
      }
      
      /// <summary>
      /// Toont informatie over dit object.
      /// </summary>
      /// <returns>
      /// Een string voor visualisatie van het bereikte object.
      /// </returns>
      public override string ToString() {
        string lDisplay = mBeschrijving;
        // Path type and path are appended only when known, e.g. "Tekst  Padtype: DBS.  Pad:
        // \"C:\\x\"."
        if (mPadType != PadType.Basis) { lDisplay += string.Format("  Padtype: {0}.", mPadType); }
        if (mPad != null) { lDisplay += "  Pad: \"" + mPad + "\"."; }
        return lDisplay;
      }
    }
  }
}
