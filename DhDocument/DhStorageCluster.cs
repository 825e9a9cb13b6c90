using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using LorsaLin;

namespace DhDocument
{
  /// <summary>
  /// Container voor 1 of meerdere storage-files ("verzameling storage-files").
  /// Een storage-cluster bevind zich in de "storage-map":
  /// - 1 of meerdere storage-files kunnen aanwezig zijn
  /// - Bestanden en mappen van de syvenex worden opgeslagen in de storage-files.
  /// - De namen van de storage-files in een cluster hebben de volgende eigenschappen:
  ///   - Gelijke naamstammen.
  ///   - Uitbreiding ".st" ("dHuis storage").
  ///   - Bevatten de cijfers 1 tot en met het totaal aantal storage-files, zonder gaten.
  /// - Bestanden en mappen van de syvenex worden intern opgeslagen en benaderd
  ///   via het cluster.
  /// - Via de classwide hulpmethoden wordt kennis en controle omtrend namen en navigatie
  ///   van storage-files gecentraliseerd.
  /// </summary>
  internal class DhStorageCluster
  {
    /// <summary>
    /// "Storage-bestanden"-Extensie, voor iedere 1 van een cluster het zelfde.
    /// </summary>
    protected static readonly string
      cStorageExt = ".st";

    /// <summary>
    /// Het totaal aantal storage-files waarin een cluster kan worden ondergebracht is
    /// beperkt. 2^8.
    /// </summary>
    private static readonly int
      cMaxAantal = 256;

    /// <summary>
    /// Geeft het maximale aantal items (en dus Storage-files) die in een cluster kunnen worden ondergebracht.
    /// </summary>
    public static int MaxAantal
    {
      get { return cMaxAantal; }
    }

    /// <summary>
    /// Intern bewaakt het totaal aantal storage-files.
    /// </summary>
    private readonly int
      mAantal = 1;

    /// <summary>
    /// Geeft het de verzameling (aantal) van de storage-files van een cluster.
    /// </summary>
    public int Aantal
    {
      get { return mAantal; }
    }

    public bool IsEnkelvoudig
    {
      get { return mAantal == 1; }
    }

    public bool IsMeervoudig
    {
      get { return mAantal > 1; }
    }

    /// <summary>
    /// Bucket-interval voor gebruik in hash-conversie naar storage-file-index.
    /// </summary>
    private readonly double
      mBucketInterval;

    /// <summary>
    /// Handle naar de storage-files.
    /// </summary>
    private List<DhFs> mStorageFSs;

    /// <summary>
    /// Hasher
    /// </summary>
    protected readonly MD5
      mHasher = MD5.Create();

    /// <summary>
    /// Naam van het eerste (en enige) cluster-bestand.
    /// </summary>
    protected readonly string
      mStorageBasisNaam;

    /// <summary>
    /// De map waar het cluster zich bevind.
    /// </summary>
    protected readonly string
      mStorageLocatie;

    /// <summary>
    /// Maakt een nieuw storage-cluster met 1 storage-bestand met naam <paramref name="StorageLocatie"/> \ <paramref name="PadType"/>.st.
    /// </summary>
    /// <param name="PadType">Het pad "sleutel"-type.</param>
    /// <param name="StorageLocatie">De map waar het cluster zich bevind.</param>
    public DhStorageCluster(LorsaLin.DhConfiguratie.PadType PadType, string StorageLocatie)
      : this(PadType, StorageLocatie, 1)
    {
    }

    /// <summary>
    /// Maakt een nieuw storage-cluster met <paramref name="Aantal"/> storage-bestanden in de map <paramref name="StorageLocatie"/>
    /// met name <paramref name="PadType"/>NNvMM.st, waarbij:
    /// - NN een oplopend getal begint op 1 tot en met MM.
    /// - MM het totaal aantal storage-bestanden.
    /// </summary>
    /// <param name="PadType">Het pad "sleutel"-type.</param>
    /// <param name="StorageLocatie">De map waar het cluster zich bevind.</param>
    /// <param name="Aantal">Het totaal aantal storage-bestanden.</param>
    public DhStorageCluster(LorsaLin.DhConfiguratie.PadType PadType, string StorageLocatie, int Aantal)
      : this(PadType.ToString(), StorageLocatie, Aantal)
    {
    }

    /// <summary>
    /// Maakt een nieuw storage-cluster met 1 storage-bestand met naam <paramref name="StorageLocatie"/> \ <paramref name="Naam"/>.st.
    /// </summary>
    /// <param name="Naam">De naam van het cluster waarover is opgegeven.</param>
    /// <param name="StorageLocatie">De map waar het cluster zich bevind.</param>
    public DhStorageCluster(string Naam, string StorageLocatie)
      : this(Naam, StorageLocatie, 1)
    {
    }

    /// <summary>
    /// Maakt een nieuw storage-cluster met <paramref name="Aantal"/> storage-bestanden in de map <paramref name="StorageLocatie"/>
    /// met name <paramref name="Naam"/>NNvMM.st, waarbij:
    /// - NN een oplopend getal begint op 1 tot en met MM.
    /// - MM het totaal aantal storage-bestanden.
    /// </summary>
    /// <param name="Naam">De naam van het cluster waarover is opgegeven.</param>
    /// <param name="StorageLocatie">De map waar het cluster zich bevind.</param>
    /// <param name="Aantal">Het totaal aantal storage-bestanden.</param>
    public DhStorageCluster(string Naam, string StorageLocatie, int Aantal)
    {
      // Checked before any field is set, so a missing folder never yields a half-built cluster.
      if (!Directory.Exists(StorageLocatie))
        throw new DhException("Storage-locatie \"" + StorageLocatie + "\" bestaat niet.");

      mStorageLocatie = StorageLocatie;

      mStorageBasisNaam = Naam;
      // A count below 1 becomes 1 and a count above 256 becomes 256, so mAantal always stays in
      // 1..256 and mBucketInterval is never zero.
      mAantal = Math.Max(Aantal, 1);
      mAantal = Math.Min(mAantal, cMaxAantal);

      // Files are spread over 256 hash buckets, so each storage-file covers 256 / mAantal of them.
      // With mAantal 3 the interval is about 85.33, and first hash bytes 0–85, 86–170 and 171–255
      // land in files 0, 1 and 2.
      mBucketInterval = (double) cMaxAantal / (double) mAantal;
    }

    /// <summary>
    /// Valideert de naam van een storage-bestand op correctheid, Ofwel;
    /// - Gelijke naamstammen (ook uitbreiding).
    /// - Uitbreiding <see cref="cStorageExt"/>.
    /// - Bevatten de cijfers 1 tot en met het totaal aantal storage-files, zonder gaten.
    /// </summary>
    public static bool ValideerNaamgeving(string[] Bestandsnamen, out string Clusternaam)
    {
      Clusternaam = null;

      if (Bestandsnamen == null || Bestandsnamen.Length == 0)
        return false;

      List<string> Namen = new List<string>(Bestandsnamen);
      // All files must sit in the same folder as the first one. The comparison ignores case.
      string MapNaam = Path.GetDirectoryName(Namen[0]);
      for (int Idx = 0; Idx < Namen.Count; Idx++)
      {
        string TestNaam = Namen[Idx];
        string TestMap = Path.GetDirectoryName(TestNaam);
        if (!string.Equals(MapNaam, TestMap, StringComparison.OrdinalIgnoreCase))
          return false;

        if (!string.Equals(Path.GetExtension(TestNaam), cStorageExt, StringComparison.OrdinalIgnoreCase))
          return false;

        Namen[Idx] = Path.GetFileNameWithoutExtension(TestNaam);
      }

      // The name stem may contain no digits. The optional suffix is Nummer, then "v", then Aantal,
      // each in 1..256 with no leading zero, so "Proj3v12" parses as stem "Proj", number 3 and
      // count 12.
      Regex RegForm = new Regex("^(?<Naam>[^0-9]+)(?:(?<Nummer>[1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-6])(?:v)(?<Aantal>[1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-6])){0,1}$");
      List<uint> Nummers = new List<uint>();
      for (int Idx = 0; Idx < Namen.Count; Idx++)
      {
        Match RegMat = RegForm.Match(Namen[Idx]);
        if (!RegMat.Success)
          return false;

        string GrondNaam = RegMat.Groups["Naam"].Value;
        string TestNummerStr = RegMat.Groups["Nummer"].Value;
        string TestAantalStr = RegMat.Groups["Aantal"].Value;
        // A single file counts as a cluster only if it has no "NvM" suffix, which matches what
        // Welke() produces for mAantal 1.
        if (Namen.Count == 1)
        {
          if (!string.IsNullOrEmpty(TestNummerStr) || !string.IsNullOrEmpty(TestAantalStr))
            return false;

          Clusternaam = GrondNaam;
          return true;
        }

        // The stem replaces the file name so that the check after the loop can compare every stem.
        Namen[Idx] = GrondNaam;

        if (string.IsNullOrEmpty(TestNummerStr) || string.IsNullOrEmpty(TestAantalStr))
          return false;

        uint TestAantal;
        if (!uint.TryParse(TestAantalStr, out TestAantal))
          return false;
        // Every file must state the total number of files found, so "A1v3" next to only two files
        // is rejected.
        if (TestAantal != Namen.Count)
          return false;
        if (TestAantal > cMaxAantal)
          return false;

        uint TestNummer;
        if (!uint.TryParse(TestNummerStr, out TestNummer))
          return false;

        Nummers.Add(TestNummer);
      }

      string GrdNaam = Namen[0];
      // The stems are compared without regard to case, matching the case-insensitive folder and
      // extension checks above.
      if (!Namen.TrueForAll(delegate (string TestNaam)
      {
        return string.Equals(GrdNaam, TestNaam, StringComparison.OrdinalIgnoreCase);
      }))
        return false;

      // After sorting, the numbers must be exactly 1..N. This rules out gaps and duplicates, since
      // a duplicate would take the place of a missing number.
      Nummers.Sort();
      for (int Idx = 0; Idx < Nummers.Count; Idx++)
      {
        if ((uint) Nummers[Idx] != Idx + 1)
          return false;
      }

      Clusternaam = GrdNaam;

      return true;
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven pad-type.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, LorsaLin.DhConfiguratie.PadType PadType)
    {
      int Aantal;
      bool IsVervuild;
      return IsAanwezig(Map, PadType, out Aantal, out IsVervuild);
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven pad-type.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, LorsaLin.DhConfiguratie.PadType PadType, out int Aantal)
    {
      bool IsVervuild;
      return IsAanwezig(Map, PadType, out Aantal, out IsVervuild);
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven pad-type.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, LorsaLin.DhConfiguratie.PadType PadType, out bool IsVervuild)
    {
      string Naam = PadType.ToString();
      return IsAanwezig(Map, Naam, out IsVervuild);
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven pad-type.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, LorsaLin.DhConfiguratie.PadType PadType, out int Aantal, out bool IsVervuild)
    {
      string Naam = PadType.ToString();
      return IsAanwezig(Map, Naam, out Aantal, out IsVervuild);
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven cluster-naam.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, string Clusternaam)
    {
      int Aantal;
      bool IsVervuild;
      return IsAanwezig(Map, Clusternaam, out Aantal, out IsVervuild);
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven cluster-naam.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, string Clusternaam, out int Aantal)
    {
      bool IsVervuild;
      return IsAanwezig(Map, Clusternaam, out Aantal, out IsVervuild);
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven cluster-naam.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, string Clusternaam, out bool IsVervuild)
    {
      int Aantal;
      return IsAanwezig(Map, Clusternaam, out Aantal, out IsVervuild);
    }

    /// <summary>
    /// Test of een storage-cluster in een map aanwezig is op basis van het opgegeven cluster-naam.
    /// </summary>
    /// <returns>true indien het cluster aanwezig is, false anders.</returns>
    public static bool IsAanwezig(string Map, string Clusternaam, out int Aantal, out bool IsVervuild)
    {
      Aantal = 0;
      IsVervuild = false;

      if (!Directory.Exists(Map))
        return false;

      // The wildcard also matches other names that start with Clusternaam. Any such extra file
      // makes validation fail, and then IsVervuild is set.
      string Zoek = Clusternaam + "*" + cStorageExt;
      string[] Kandidaten = Directory.GetFiles(Map, Zoek, SearchOption.TopDirectoryOnly);

      string ClusternaamTest;
      bool ValideerWel = DhStorageCluster.ValideerNaamgeving(Kandidaten, out ClusternaamTest)
        && string.Equals(ClusternaamTest, Clusternaam, StringComparison.OrdinalIgnoreCase);
      Aantal = ValideerWel ? Kandidaten.Length : 0;
      // The folder counts as polluted when files were found but they do not form a valid cluster.
      // Aantal is 0 in every failed case.
      IsVervuild = !ValideerWel && Kandidaten.Length != 0;
      return ValideerWel;
    }

    /// <summary>
    /// Geeft de volledige namen van alle storage-files van het cluster.
    /// - De file(s) hoeven niet te bestaan.
    /// </summary>
    /// <returns>De namen van de storage-files.</returns>
    public string[] Welke()
    {
      if (mAantal == 1)
      {
        string StorageNaam = mStorageBasisNaam + cStorageExt;
        return new string[] { Path.Combine(mStorageLocatie, StorageNaam) };
      }

      string[] Bestanden = new string[mAantal];

      for (int Idx = 0; Idx < mAantal; Idx++)
      {
        // The numbers start at 1 and the count is appended, e.g. "Naam2v3.st", the same form that
        // ValideerNaamgeving accepts.
        string StorageNaam = string.Format("{0}{1}v{2}{3}", mStorageBasisNaam, (Idx + 1), mAantal, cStorageExt);
        Bestanden[Idx] = Path.Combine(mStorageLocatie, StorageNaam);
      }

      return Bestanden;
    }

    /// <summary>
    /// Geeft, indien aanwezig, de storage-file met de positie van het
    /// het opgegeven _Bestand_of_Map_ als het gebruikt had kunnen worden om een storage-file
    /// aan te wijzen.
    /// - De file hoeft niet te bestaan in een cluster om toe te kennen aan een positie.
    /// </summary>
    /// <returns>Null als er geen werkbaar clusterbestand is, anders.</returns>
    public string Welke(string BestandOfMap)
    {
      if (string.IsNullOrEmpty(BestandOfMap))
        return null;

      string StorageNaam;
      if (mAantal == 1)
      {
        StorageNaam = mStorageBasisNaam + cStorageExt;
      }
      else
      {
        int StorageIndex = WelkeAlsIndex(BestandOfMap);
        if (StorageIndex == -1)
          return null;

        StorageNaam = string.Format("{0}{1}v{2}{3}", mStorageBasisNaam, (StorageIndex + 1), mAantal, cStorageExt);
      }

      return Path.Combine(mStorageLocatie, StorageNaam);
    }

    /// <summary>
    /// Geeft de storage-file index met de positie van het
    /// het opgegeven _Bestand_of_Map_ als het gebruikt had kunnen worden om een storage-file
    /// aan te wijzen.
    /// - De file hoeft niet te bestaan in een cluster om toe te kennen aan een positie.
    /// </summary>
    /// <returns>-1 als er geen werkbaar clusterbestand is, anders.</returns>
    private int WelkeAlsIndex(string BestandOfMap)
    {
      if (string.IsNullOrEmpty(BestandOfMap))
        return -1;

      if (mAantal == 1)
        return 0;

      // Bepalen Bestand van onderhavige Bestand-Map.
      string LCFullpad = BestandOfMap.ToLowerInvariant();
      byte[] Bytes = Encoding.UTF8.GetBytes(LCFullpad);
      // mHasher is a shared instance field, so concurrent calls on one cluster share the same MD5
      // object.
      byte[] Hash = mHasher.ComputeHash(Bytes);

      // Only the first hash byte is used, which is why a cluster holds at most 256 files, one per
      // possible byte value.
      UInt32 Prefix = Hash[0];
      // Prefix is at most 255 and Prefix / mBucketInterval stays below mAantal, so the result lies
      // in 0..mAantal-1. With mAantal 3 and Prefix 200, 200 / 85.33 is about 2.34, which floors to
      // index 2.
      return (int) Math.Floor(Prefix / mBucketInterval);
    }

    /// <summary>
    /// Initialiseert storage-files per cluster. Dit is een onderdeel van het "lazy instantiatie" loading principe.
    /// </summary>
    private void Initialiseer()
    {
      // Storage-files are opened only on first use, and again after Sluit() has cleared the list.
      // A missing file is created, an existing one is opened.
      if (mStorageFSs == null)
      {
        mStorageFSs = new List<DhFs>(mAantal);
        foreach (string NaamIdx in Welke())
        {
          DhFs Fs = new DhFs();
          if (File.Exists(NaamIdx))
          {
          	Fs.OpenBestaand(NaamIdx);
          }
          else
          {
          	Fs.OpenNieuw(NaamIdx);
          }

          mStorageFSs.Add(Fs);
        }
      }
    }

    /// <summary>
    /// Sluit alle filehandles van het storage-cluster.    
    /// </summary>
    public void Sluit()
    {
      if (mStorageFSs != null)
      {
        for (int Idx = 0; Idx < mStorageFSs.Count; Idx++)
        {
          mStorageFSs[Idx].Sluit();
          // The list is emptied and then dropped, so the next GeefStorageFS or GeefAlleStorageFS
          // opens every file again.
          mStorageFSs[Idx] = null;
        }

        mStorageFSs = null;
      }
    }

    /// <summary>
    /// Geeft een filehandle aan het storage-cluster, indien het bestand of map zich binnen
    /// "dit" cluster bevind.
    /// </summary>
    public DhFs GeefStorageFS(string BestandOfMap)
    {
      Initialiseer();

      // With one storage-file every path maps to it, even an empty one. The null check in
      // WelkeAlsIndex applies only to clusters with more than one file.
      if (mAantal == 1)
        return mStorageFSs[0];

      int StorageIndex = WelkeAlsIndex(BestandOfMap);
      // An empty or null path returns null for multi-file clusters, so callers must handle a null
      // handle.
      if (StorageIndex == -1)
        return null;

      return mStorageFSs[StorageIndex];
    }

    /// <summary>
    /// Geeft de filehandles aan het storage-cluster van allemaal.
    /// </summary>
    public DhFs[] GeefAlleStorageFS()
    {
      Initialiseer();
      return mStorageFSs.ToArray();
    }
  }
}
