/*
 * Keeps a tree of folders and files inside one zip archive on disk and remembers only the
 * archive's path. Every read or write opens the archive, runs one lambda on it and closes it
 * again. Lees opens it shared for reading and Schrijf opens it exclusively in update mode; both
 * get the path through GeefBestand, so an Open call must come first and any request after Sluit
 * throws. All names pass through BepaalInnerBucketPad and are compared ignoring case. A folder
 * exists either as an entry ending in "/" or only through the names of the files under it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

using LorsaLin;

namespace DhDocument
{
  /// <summary>
  /// Storage-file (".st"): een enkel bestand met daarin mappen en bestanden.
  /// Intern een zip-archief; ieder verzoek opent het archief kort.
  /// Paden zijn relatief aan de root van de storage en hoofdletterongevoelig.
  /// </summary>
  public class DhFs
  {
    /// <summary>
    /// Path of the archive on disk; null before an Open call and after Sluit.
    /// </summary>
    private string mBestand;

    public void OpenNieuw(string Bestand)
    {
      // FileMode.CreateNew throws when the file already exists; disposing the archive at once
      // writes a valid empty zip that later Lees and Schrijf calls can open.
      using (new ZipArchive(new FileStream(Bestand, FileMode.CreateNew), ZipArchiveMode.Create)) { }
      mBestand = Bestand;
    }

    public void OpenBestaand(string Bestand)
    {
      // Only checks that the file exists; the archive itself is not read until the first request.
      if (!File.Exists(Bestand))
        throw new DhException("Storage-bestand \"" + Bestand + "\" bestaat niet.");
      mBestand = Bestand;
    }

    public void OpenVoorUpdate(string Bestand)
    {
      OpenBestaand(Bestand);
    }

    public void Sluit()
    {
      // Clearing the path is all that closing takes, since no archive stays open between calls.
      mBestand = null;
    }

    /// <summary>
    /// De naam waaronder een relatief pad in de storage staat: "/" als scheidingsteken, zonder
    /// scheidingsteken aan begin of eind.
    /// </summary>
    public static string BepaalInnerBucketPad(string RelatiefPad)
    {
      // Example: "\\Map\\a.txt\\" becomes "Map/a.txt", and null becomes an empty string.
      return (RelatiefPad ?? string.Empty).Replace('\\', '/').Trim('/');
    }

    public bool BestaatFile(string RelatiefPad)
    {
      return Lees(Zip => Zoek(Zip, RelatiefPad) != null);
    }

    public bool BestaatDirectory(string RelatiefPad)
    {
      // The trailing "/" keeps "Map" from matching "Map2/x"; any entry under the folder counts, so
      // a folder that only holds files is found too.
      string Map = BepaalInnerBucketPad(RelatiefPad) + "/";
      return Lees(Zip => Zip.Entries.Any(E => E.FullName.StartsWith(Map, StringComparison.OrdinalIgnoreCase)));
    }

    public void MaakDirectory(string RelatiefPad)
    {
      // The check opens the archive for reading and the write opens it again; an explicit "map/"
      // entry is added only when nothing under the folder exists yet.
      if (!BestaatDirectory(RelatiefPad))
        Schrijf(Zip => Zip.CreateEntry(BepaalInnerBucketPad(RelatiefPad) + "/"));
    }

    public List<string> GeefBestanden(string RelatiefMappad)
    {
      // Example for map "A" with entries "A/x.txt", "A/B/y.txt" and "A/B/": Namen gives "x.txt",
      // "B/y.txt" and "B/", and only "x.txt" has no "/".
      return Lees(Zip => Namen(Zip, RelatiefMappad).Where(N => N.IndexOf('/') < 0).ToList());
    }

    public void GeefBestandenRecursief(string RelatiefMappad, List<string> Bestanden)
    {
      // Appends to the caller's list; folder entries ending in "/" are dropped, and the rest stay
      // relative to the given map but use the platform separator.
      Bestanden.AddRange(Lees(Zip => Namen(Zip, RelatiefMappad).Where(N => !N.EndsWith("/")).Select(N => N.Replace('/', Path.DirectorySeparatorChar)).ToList()));
    }

    public List<string> GeefDirectories(string RelatiefMappad)
    {
      // Takes the first part of every name that still contains "/", so in the example above "B"
      // comes from both "B/y.txt" and "B/" and is listed once.
      return Lees(Zip => Namen(Zip, RelatiefMappad).Where(N => N.IndexOf('/') >= 0).Select(N => N.Substring(0, N.IndexOf('/')))
        .Distinct(StringComparer.OrdinalIgnoreCase).ToList());
    }

    public MemoryStream GeefFileAlsMemoryStream(string RelatiefPad)
    {
      // The entry is copied into memory because the archive is disposed when Lees returns; the
      // caller owns the returned stream, which is positioned at its start.
      return Lees(Zip =>
      {
        ZipArchiveEntry Entry = Zoek(Zip, RelatiefPad);
        if (Entry == null)
          throw new DhException("Bestand " + RelatiefPad + " bestaat niet in storage " + mBestand);
        MemoryStream Stream = new MemoryStream();
        using (Stream Bron = Entry.Open())
          Bron.CopyTo(Stream);
        Stream.Position = 0;
        return Stream;
      });
    }

    public void LeesFileBinair(string RelatiefPad, Action<BinaryReader> LeesActie)
    {
      // The file is read even when LeesActie is null, so a missing file still throws.
      using (BinaryReader Reader = new BinaryReader(GeefFileAlsMemoryStream(RelatiefPad)))
        LeesActie?.Invoke(Reader);
    }

    public string GeefFileAlsTekst(string RelatiefPad)
    {
      return GeefFileAlsTekst(RelatiefPad, Encoding.Default);
    }

    public string GeefFileAlsTekst(string RelatiefPad, Encoding Encoding)
    {
      using (StreamReader Reader = new StreamReader(GeefFileAlsMemoryStream(RelatiefPad), Encoding))
        return Reader.ReadToEnd();
    }

    public XmlDocument GeefFileAlsXmlDocument(string RelatiefPad, bool AlleenDocumentElement)
    {
      using (XmlReader Reader = XmlReader.Create(GeefFileAlsMemoryStream(RelatiefPad)))
      {
        // MoveToContent skips the declaration and anything else before the root element before
        // XmlDocument reads.
        if (AlleenDocumentElement)
          Reader.MoveToContent();
        XmlDocument XmlDoc = new XmlDocument();
        XmlDoc.Load(Reader);
        return XmlDoc;
      }
    }

    public Image GeefFileAlsImage(string RelatiefPad)
    {
      // Image.FromStream needs its stream for as long as the image lives, so a Bitmap copy is
      // returned and both the stream and the first image can be disposed here.
      using (MemoryStream Stream = GeefFileAlsMemoryStream(RelatiefPad))
      using (Image Plaatje = Image.FromStream(Stream))
        return new Bitmap(Plaatje);
    }

    public TextureBrush GeefFileAlsImageInTextureBrush(string RelatiefPad)
    {
      using (Image Plaatje = GeefFileAlsImage(RelatiefPad))
        return new TextureBrush(Plaatje);
    }

    public TextureBrush GeefFileAlsImageInTextureBrush(string RelatiefPad, ImageAttributes Attrs)
    {
      using (Image Plaatje = GeefFileAlsImage(RelatiefPad))
        return new TextureBrush(Plaatje, new Rectangle(0, 0, Plaatje.Width, Plaatje.Height), Attrs);
    }

    /// <summary>
    /// Schrijft de hele stream, vanaf het begin, als bestand; een bestaand bestand wordt vervangen.
    /// </summary>
    public void SchrijfStream(Stream Stream, string RelatiefPad)
    {
      // Requires a seekable stream; rewinding writes the whole content even after the caller has
      // read from it.
      Stream.Position = 0;
      Schrijf(Zip =>
      {
        // CreateEntry does not replace an entry of the same name, so the old one is deleted first;
        // because the match ignores case, writing "a.txt" replaces "A.txt" and stores the new
        // casing.
        Zoek(Zip, RelatiefPad)?.Delete();
        using (Stream Doel = Zip.CreateEntry(BepaalInnerBucketPad(RelatiefPad)).Open())
          Stream.CopyTo(Doel);
      });
    }

    public void VoegToeFile(string Bestand, string RelatiefPad)
    {
      using (FileStream Stream = File.OpenRead(Bestand))
        SchrijfStream(Stream, RelatiefPad);
    }

    public void VerwijderFile(string RelatiefPad)
    {
      Schrijf(Zip => Zoek(Zip, RelatiefPad)?.Delete());
    }

    private static ZipArchiveEntry Zoek(ZipArchive Zip, string RelatiefPad)
    {
      string Naam = BepaalInnerBucketPad(RelatiefPad);
      // Exact name match, ignoring case; with duplicate names the first entry wins.
      return Zip.Entries.FirstOrDefault(E => string.Equals(E.FullName, Naam, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// De namen onder een map, relatief aan die map; mappen eindigen op "/".
    /// </summary>
    private static IEnumerable<string> Namen(ZipArchive Zip, string RelatiefMappad)
    {
      string Map = BepaalInnerBucketPad(RelatiefMappad);
      // An empty map gets no "/", so the root lists every entry.
      Map = Map.Length == 0 ? Map : Map + "/";
      // The length check drops the folder's own entry, such as "A/" for map "A".
      return Zip.Entries.Where(E => E.FullName.Length > Map.Length && E.FullName.StartsWith(Map, StringComparison.OrdinalIgnoreCase))
        .Select(E => E.FullName.Substring(Map.Length));
    }

    private T Lees<T>(Func<ZipArchive, T> Functie)
    {
      // FileShare.Read lets other readers in while writers are kept out; the result must not refer
      // to the archive, which is disposed on return.
      using (ZipArchive Zip = new ZipArchive(new FileStream(GeefBestand(), FileMode.Open, FileAccess.Read, FileShare.Read), ZipArchiveMode.Read))
        return Functie(Zip);
    }

    private void Schrijf(Action<ZipArchive> Actie)
    {
      // FileShare.None locks out all other access; changes made in update mode reach the file when
      // the archive is disposed.
      using (ZipArchive Zip = new ZipArchive(new FileStream(GeefBestand(), FileMode.Open, FileAccess.ReadWrite, FileShare.None), ZipArchiveMode.Update))
        Actie(Zip);
    }

    private string GeefBestand()
    {
      if (mBestand == null)
        throw new DhException("Storage-bestand is niet geopend.");
      return mBestand;
    }
  }
}
