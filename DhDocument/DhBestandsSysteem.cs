/*
 * Sends file and folder operations either into packed storage clusters or to the ordinary disk,
 * depending on whether a full path falls under a registered storage root. InitieerStorages fills
 * three pieces of shared static state: the storage location and two parallel lists of roots and
 * clusters. GeefStorageGrondslagIndex maps a path to a root index. The TryActStorage and
 * TryGetStorage helpers cut off the relative part and pick a DhFs from that root's cluster. Each
 * public operation hands them a local function and falls back to System.IO when the path is
 * outside every root. On top of this sit an optional existence cache, level flags that
 * GeefVolledigPad uses to resolve relative paths, and routines that build storage files from a
 * folder (MaakStorage) or unpack them (PakStorageUit).
 */
using LorsaLin;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace DhDocument
{
    /// <summary>
    /// ClassInterfaceType.None with a fixed Guid exposes the class to COM without a generated class
    /// interface. Every member shown is static, so an instance carries no state of its own.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1F91DE16-C4B5-41B1-92F9-16671052065B")]
    public class DhBestandsSysteem
    {
        #region constructor/static methodes and fields

        /// <summary>
        /// Runs once, before any static member is first used, so the storage roots are known before
        /// any path is classified.
        /// </summary>
        static DhBestandsSysteem()
        {
            InitieerStorages();
        }

        /// <summary>
        /// Turning the cache on keeps an existing dictionary and its entries. Turning it off drops
        /// the dictionary, so later BestandBestaat calls query storage or disk every time. Keys
        /// compare with InvariantCultureIgnoreCase, so "C:\A.txt" and "c:\a.txt" share one entry.
        /// </summary>
        public static void GebruikBestandBestaatCache(bool gebruiken)
        {
            if (gebruiken)
            {
                if (BestaatCache == null)
                {
                    BestaatCache = new(StringComparer.InvariantCultureIgnoreCase);
                }

                return;
            }

            BestaatCache = null;
        }

        /// <summary>
        /// Empties the entries but leaves caching switched on; does nothing when caching is off.
        /// </summary>
        public static void LeegCache()
        {
            BestaatCache?.Clear();
        }

        /// <summary>
        /// Drops one path so that the next BestandBestaat call queries again. Nothing else in this
        /// class removes single entries, so a caller that creates or deletes a file uses this to
        /// stop the cache from returning the old answer.
        /// </summary>
        public static void VergeetBestandBestaat(string VolledigeBestandsNaam)
        {
            _ = BestaatCache?.TryRemove(VolledigeBestandsNaam, out _);
        }

        /// <summary>
        /// Answers from the cache first, then from storage when the path is under a storage root,
        /// otherwise from File.Exists. The answer is stored whether true or false.
        /// </summary>
        public static bool BestandBestaat(string VolledigeBestandsNaam)
        {
            // A cached false is returned just like a cached true, so a file that appears later
            // stays reported as missing until VergeetBestandBestaat or LeegCache.
            if (BestaatCache != null && BestaatCache.TryGetValue(VolledigeBestandsNaam, out bool cacheResultaat))
            {
                return cacheResultaat;
            }

            bool fsResultaat;
            bool bestaat;

            static bool functieOp(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                return StorageFS.BestaatFile(RelatieveBestandsnaam);
            }

            // This TryActStorage overload throws DhException when the path is exactly a storage
            // root, so asking about the root itself raises instead of returning false.
            if (TryActStorage(VolledigeBestandsNaam, functieOp, out fsResultaat))
            {
                bestaat = fsResultaat;
            }
            else
            {
                // Reached only for paths outside every storage root.
                bestaat = File.Exists(VolledigeBestandsNaam);
            }

            // Checked again because caching may have been switched off by another thread since the
            // lookup above.
            if (BestaatCache != null)
            {
                BestaatCache[VolledigeBestandsNaam] = bestaat;
            }

            return bestaat;
        }

        /// <summary>
        /// Lists the files directly inside a folder. Names from storage are relative and get joined
        /// back onto VolledigMappad, so both branches return full paths. A missing disk folder
        /// yields an empty list instead of an exception.
        /// </summary>
        public static List<string> GeefBestandenLijst(string VolledigMappad)
        {
            static List<string> functieOp(DhFs StorageFS, string RelatiefMappad)
            {
                return StorageFS.GeefBestanden(RelatiefMappad);
            }

            // Used only when VolledigMappad is the storage root itself, where every DhFs of the
            // cluster is asked with an empty relative path. The first call receives null (the
            // default of List) and creates the list; later calls append to it.
            static List<string> functieAccumulator(List<string> HuidigeCollectie, List<string> ToeTeVoegenCollectie)
            {
                var resultChecked = HuidigeCollectie ?? new List<string>();
                resultChecked.AddRange(ToeTeVoegenCollectie);

                return resultChecked;
            }

            // De aanname is dat de 'filenames' precies overeenkomen met de _gehele_ originele 'volledigemappad' en dus gekoppeld kunnen worden
            if (TryActStorage(VolledigMappad, functieOp, functieAccumulator, out List<string> resultaat))
            {
                // Turns each storage name into a full path, e.g. "X\Data\Texturen" with "a.png"
                // gives "X\Data\Texturen\a.png". The list is changed in place.
                for (int index = 0; index < resultaat.Count; index++)
                {
                    resultaat[index] = Path.Combine(VolledigMappad, resultaat[index]);
                }

                return resultaat;
            }

            // Directory.EnumerateFiles already returns full paths, matching the storage branch.
            return Directory.Exists(VolledigMappad) ? new(Directory.EnumerateFiles(VolledigMappad)) : new();
        }

        /// <summary>
        /// Same route as GeefBestandenLijst, but GeefBestandenRecursief fills the list passed to it
        /// rather than returning one.
        /// </summary>
        public static List<string> GeefBestandenLijstRecursief(string VolledigMappad)
        {
            static List<string> functieOp(DhFs StorageFS, string RelatiefMappad)
            {
                var files = new List<string>();
                StorageFS.GeefBestandenRecursief(RelatiefMappad, files);

                return files;
            }

            static List<string> functieAccumulator(List<string> HuidigeCollectie, List<string> ToeTeVoegenCollectie)
            {
                var resultChecked = HuidigeCollectie ?? new List<string>();
                resultChecked.AddRange(ToeTeVoegenCollectie);

                return resultChecked;
            }

            // De aanname is dat de 'filenames' precies overeenkomen met de _gehele_ originele 'volledigemappad' en dus gekoppeld kunnen worden
            if (TryActStorage(VolledigMappad, functieOp, functieAccumulator, out List<string> resultaat))
            {
                // Whatever relative form GeefBestandenRecursief puts into the list is joined to
                // VolledigMappad here.
                for (int index = 0; index < resultaat.Count; index++)
                {
                    resultaat[index] = Path.Combine(VolledigMappad, resultaat[index]);
                }

                return resultaat;
            }

            // AllDirectories makes the disk fallback descend into every subfolder, mirroring the
            // recursive storage call.
            return Directory.Exists(VolledigMappad) ? new(Directory.EnumerateFiles(VolledigMappad, "*", SearchOption.AllDirectories)) : new();
        }

        /// <summary>
        /// Same shape as GeefBestandenLijst, listing subfolders instead of files.
        /// </summary>
        public static List<string> GeefDirectoryLijst(string VolledigMappad)
        {
            static List<string> functieOp(DhFs StorageFS, string RelatiefMappad)
            {
                return StorageFS.GeefDirectories(RelatiefMappad);
            }

            static List<string> functieAccumulator(List<string> HuidigeCollectie, List<string> ToeTeVoegenCollectie)
            {
                var resultChecked = HuidigeCollectie ?? new List<string>();
                resultChecked.AddRange(ToeTeVoegenCollectie);

                return resultChecked;
            }

            // De aanname is dat de 'filenames' precies overeenkomen met de _gehele_ originele 'volledigemappad' en dus gekoppeld kunnen worden
            if (TryActStorage(VolledigMappad, functieOp, functieAccumulator, out List<string> resultaat))
            {
                for (int index = 0; index < resultaat.Count; index++)
                {
                    resultaat[index] = Path.Combine(VolledigMappad, resultaat[index]);
                }

                return resultaat;
            }

            // EnumerateDirectories gives full paths, like the joined storage names above.
            return Directory.Exists(VolledigMappad) ? new(Directory.EnumerateDirectories(VolledigMappad)) : new();
        }

        /// <summary>
        /// Copies a folder tree to a local folder. For a storage path KopieerStorageNaarFolder does
        /// the work; for the storage root the action runs once per DhFs with an empty relative
        /// path, so all of them land in the same DoelPad. Other paths go to KopieerFolder, which
        /// does not overwrite existing files.
        /// </summary>
        public static void KopieerDirectoryNaarLokaal(string VolledigePadNaam, string DoelPad)
        {
            // Not static because it captures DoelPad.
            void actieOp(DhFs StorageFS, string RelatiefPad)
            {
                KopieerStorageNaarFolder(StorageFS, RelatiefPad, DoelPad);
            }

            if (!TryActStorage(VolledigePadNaam, actieOp))
            {
                KopieerFolder(VolledigePadNaam, DoelPad);
            }
        }

        /// <summary>
        /// An empty relative path means the storage root itself, which always counts as present.
        /// Across the cluster the answers are ORed, so the root reports true whenever the cluster
        /// has at least one DhFs; with none the result stays false.
        /// </summary>
        public static bool DirectoryBestaat(string VolledigePadNaam)
        {
            static bool functieOp(DhFs StorageFS, string RelatiefPad)
            {
                return RelatiefPad == string.Empty || StorageFS.BestaatDirectory(RelatiefPad);
            }

            // A folder exists if any file system of the cluster has it. The first call receives
            // false, the default of bool.
            static bool functieAccumulator(bool Huidige, bool Bepaalde)
            {
                return Huidige || Bepaalde;
            }

            if (TryActStorage(VolledigePadNaam, functieOp, functieAccumulator, out bool resultaat))
            {
                return resultaat;
            }

            return Directory.Exists(VolledigePadNaam);
        }

        /// <summary>
        /// For the storage root nothing is made, as the empty relative path is skipped for every
        /// DhFs. On disk, Directory.CreateDirectory also creates missing parent folders and does
        /// nothing if the folder is already there.
        /// </summary>
        public static void MaakDirectory(string VolledigePadNaam)
        {
            static void actieOp(DhFs StorageFS, string RelatiefPad)
            {
                if (RelatiefPad == string.Empty)
                {
                    return;
                }

                StorageFS.MaakDirectory(RelatiefPad);
            }

            if(!TryActStorage(VolledigePadNaam, actieOp))
            {
                Directory.CreateDirectory(VolledigePadNaam);
            }
        }

        /// <summary>
        /// On disk, File.Delete raises no error when the file itself is absent. The existence cache
        /// is not updated here.
        /// </summary>
        public static void VerwijderBestand(string VolledigeBestandsNaam)
        {
            static void actieOp(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                StorageFS.VerwijderFile(RelatieveBestandsnaam);
            }

            if (!TryActStorage(VolledigeBestandsNaam, actieOp))
            {
                File.Delete(VolledigeBestandsNaam);
            }
        }

        /// <summary>
        /// Handles the four combinations of source and target being in storage or on disk.
        /// TryGetStorage throws when either path is exactly a storage root.
        /// </summary>
        public static void KopieerBestand(string VolledigeBronNaam, string VolledigeDoelNaam, bool Overschrijven)
        {
            bool isBronStorage = TryGetStorage(VolledigeBronNaam, out var bronStorageFS, out var relativeBronpad);
            bool isDoelStorage = TryGetStorage(VolledigeDoelNaam, out var doelStorageFS, out var relativeDoelpad);

            // Both on disk: File.Copy throws if the target exists and Overschrijven is false.
            if (!isBronStorage && !isDoelStorage)
            {
                File.Copy(VolledigeBronNaam, VolledigeDoelNaam, Overschrijven);
                return;
            }

            // Disk to storage: VoegToeFile receives the full disk path of the source. An existing
            // target is skipped silently when not overwriting, unlike File.Copy, which throws.
            if (!isBronStorage && isDoelStorage)
            {
                if (Overschrijven || !doelStorageFS.BestaatFile(relativeDoelpad))
                {
                    doelStorageFS.VoegToeFile(VolledigeBronNaam, relativeDoelpad);
                }

                return;
            }

            // Storage to disk: the source is read into memory, and FileMode.Create truncates or
            // creates the target file.
            if (isBronStorage && !isDoelStorage)
            {
                if (Overschrijven || !File.Exists(VolledigeDoelNaam))
                {
                    using (var stream = bronStorageFS.GeefFileAlsMemoryStream(relativeBronpad))
                    using (var outputStream = new FileStream(VolledigeDoelNaam, FileMode.Create))
                    {
                        stream.CopyTo(outputStream);
                    }
                }

                return;
            }

            // Beide bestanden zijn in storage
            if (Overschrijven || !doelStorageFS.BestaatFile(relativeDoelpad))
            {
                // The source and target DhFs may differ, even across clusters, so the data passes
                // through a stream from one to the other.
                using (var stream = bronStorageFS.GeefFileAlsMemoryStream(relativeBronpad))
                {
                    doelStorageFS.SchrijfStream(stream, relativeDoelpad);
                }
            }
        }

        /// <summary>
        /// Both public LeesBinair overloads wrap the object's Read in an Action&lt;BinaryReader&gt;
        /// and leave the choice between storage and disk to the private LeesBinair.
        /// </summary>
        public static void LeesBinair(DhBasisObject BasisObject, string VolledigeBestandsNaam)
        {
            void actieOp(BinaryReader Reader)
            {
                BasisObject.Read(Reader);
            }

            LeesBinair(VolledigeBestandsNaam, actieOp);
        }

        public static void LeesBinair(IDhBinaryFile BinaryFile, string VolledigeBestandsNaam)
        {
            void actieOp(BinaryReader Reader)
            {
                BinaryFile.Read(Reader);
            }

            LeesBinair(VolledigeBestandsNaam, actieOp);
        }

        /// <summary>
        /// A null document, which happens when storage returns something other than an XmlDocument,
        /// leaves the object untouched without error. A document that fails XmlCheck raises
        /// DhException. A missing disk file already throws inside LeesXmlBestand.
        /// </summary>
        public static void LeesXml(DhBasisObject BasisObject, string VolledigeBestandsNaam)
        {
            XmlDocument xmlDoc = LeesXmlBestand(VolledigeBestandsNaam);
            if (xmlDoc != null)
            {
                if (BasisObject.XmlCheck(xmlDoc))
                {
                    BasisObject.XmlRead(xmlDoc);
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bevat niet het juiste object");
                }
            }
        }

        /// <summary>
        /// Same checks as LeesXml, but for a DhBasisDocument read through XmlLezen.
        /// </summary>
        public static void LeesXmlDocument(DhBasisDocument Document, string VolledigeBestandsNaam)
        {
            XmlDocument xmlDoc = LeesXmlBestand(VolledigeBestandsNaam);
            if (xmlDoc != null)
            {
                if (Document.XmlCheck(xmlDoc))
                {
                    Document.XmlLezen(xmlDoc);
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bevat niet het juiste object");
                }
            }
        }

        /// <summary>
        /// With AlleenDocumentElement, the disk reader is moved to the root element first, so
        /// comments, processing instructions and whitespace before it are not loaded. The storage
        /// branch passes the same flag on to GeefFileAlsXmlDocument.
        /// </summary>
        public static XmlDocument LeesXmlBestand(string VolledigeBestandsNaam, bool AlleenDocumentElement = true)
        {
            XmlDocument xmlDoc = null;

            XmlDocument functieOp(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                return StorageFS.GeefFileAlsXmlDocument(RelatieveBestandsnaam, AlleenDocumentElement);
            }

            // The result comes back as object and is cast with as, so anything other than an
            // XmlDocument becomes null. A path that is exactly a storage root throws DhException
            // in this overload.
            if (TryActStorage<object>(VolledigeBestandsNaam, functieOp, out var result))
            {
                xmlDoc = result as XmlDocument;
            }
            else
            {
                // A missing disk file raises DhException rather than the framework's own
                // file-not-found error.
                if (File.Exists(VolledigeBestandsNaam))
                {
                    // Disposing the reader after Load releases the disk file.
                    using (XmlReader reader = XmlReader.Create(VolledigeBestandsNaam))
                    {
                        if (AlleenDocumentElement)
                        {
                            reader.MoveToContent();
                        }

                        xmlDoc = new XmlDocument();
                        xmlDoc.Load(reader);
                    }
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
                }
            }

            return xmlDoc;
        }

        /// <summary>
        /// A Bitmap built from a path keeps that file open for as long as the image lives; the
        /// caller owns the returned Image and must dispose it.
        /// </summary>
        public static Image LeesBitmap(string VolledigeBestandsNaam)
        {
            Image result = null;

            static Image functieOp(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                return StorageFS.GeefFileAlsImage(RelatieveBestandsnaam);

            }

            if (TryActStorage<object>(VolledigeBestandsNaam, functieOp, out var functieResultaat))
            {
                result = functieResultaat as Image;
            }
            else
            {
                if (File.Exists(VolledigeBestandsNaam))
                {
                    result = new Bitmap(VolledigeBestandsNaam);
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
                }
            }

            return result;
        }

        /// <summary>
        /// The using disposes the disk Bitmap right after the brush is built, which releases the
        /// file; only the brush is handed to the caller.
        /// </summary>
        public static TextureBrush LeesBitmapInTextureBrush(string VolledigeBestandsNaam)
        {
            TextureBrush result = null;

            static TextureBrush functieOp(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                return StorageFS.GeefFileAlsImageInTextureBrush(RelatieveBestandsnaam);
            }

            if (TryActStorage<object>(VolledigeBestandsNaam, functieOp, out var functieResultaat))
            {
                result = functieResultaat as TextureBrush;
            }
            else
            {
                if (File.Exists(VolledigeBestandsNaam))
                {
                    using (Bitmap tBackgroundBitmap = new Bitmap(VolledigeBestandsNaam))
                    {
                        result = new TextureBrush(tBackgroundBitmap);
                    }
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
                }
            }

            return result;
        }

        /// <summary>
        /// The rectangle spans the whole image, e.g. a 64x32 image gives (0,0,64,32), so the full
        /// picture becomes the tile with Attrs applied.
        /// </summary>
        public static TextureBrush LeesBitmapInTextureBrush(string VolledigeBestandsNaam, ImageAttributes Attrs)
        {
            TextureBrush result = null;

            TextureBrush functieOp(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                return StorageFS.GeefFileAlsImageInTextureBrush(RelatieveBestandsnaam, Attrs);
            }

            if (TryActStorage<object>(VolledigeBestandsNaam, functieOp, out var functieResultaat))
            {
                result = functieResultaat as TextureBrush;
            }
            else
            {
                if (File.Exists(VolledigeBestandsNaam))
                {
                    using (Image tImage = Image.FromFile(VolledigeBestandsNaam))
                    {
                        Rectangle rect = new Rectangle(0, 0, tImage.Width, tImage.Height);
                        result = new TextureBrush(tImage, rect, Attrs);
                    }
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
                }
            }

            return result;
        }

        /// <summary>
        /// Encoding.Default depends on the runtime: the system ANSI code page on .NET Framework and
        /// UTF-8 on .NET Core and later.
        /// </summary>
        public static string LeesTekst(string VolledigeBestandsNaam)
        {
            return LeesTekst(VolledigeBestandsNaam, Encoding.Default);
        }

        /// <summary>
        /// On disk, StreamReader detects a byte order mark by default, so a BOM in the file
        /// overrides the Encoding passed in. Storage files are decoded by GeefFileAlsTekst with the
        /// same Encoding.
        /// </summary>
        public static string LeesTekst(string VolledigeBestandsNaam, Encoding Encoding)
        {
            string tText = null;

            string functieOp(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                return StorageFS.GeefFileAlsTekst(RelatieveBestandsnaam, Encoding);
            }

            if (TryActStorage<object>(VolledigeBestandsNaam, functieOp, out var functieResultaat))
            {
                tText = functieResultaat as string;
            }
            else
            {
                if (File.Exists(VolledigeBestandsNaam))
                {
                    using (StreamReader tFile = new StreamReader(VolledigeBestandsNaam, Encoding))
                    {
                        tText = tFile.ReadToEnd();
                    }
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
                }
            }

            return tText;
        }

        /// <summary>
        /// A null BasisObject writes nothing, so the result is an empty file on disk or an empty
        /// stream in storage.
        /// </summary>
        public static void SchrijfBinair(DhBasisObject BasisObject, string VolledigeBestandsNaam)
        {
            void schrijfActie(BinaryWriter Writer)
            {
                BasisObject?.Write(Writer);
            }

            SchrijfBinair(VolledigeBestandsNaam, schrijfActie);
        }

        /// <summary>
        /// Unlike the DhBasisObject overload, there is no null guard here.
        /// </summary>
        public static void SchrijfBinair(IDhBinaryFile BinaryFile, string VolledigeBestandsNaam)
        {
            void schrijfActie(BinaryWriter Writer)
            {
                BinaryFile.Write(Writer);
            }

            SchrijfBinair(VolledigeBestandsNaam, schrijfActie);
        }

        /// <summary>
        /// The object fills a fresh XmlDocument, and the private SchrijfXml writes it with an XML
        /// declaration to storage or disk.
        /// </summary>
        public static void SchrijfXml(DhBasisObject BasisObject, string VolledigeBestandsNaam)
        {
            void schrijfActie(XmlDocument XmlDoc)
            {
                BasisObject.XmlWrite(XmlDoc);
            }

            SchrijfXml(VolledigeBestandsNaam, schrijfActie);
        }

        /// <summary>
        /// Same as SchrijfXml, but through the document's XmlOpslaan.
        /// </summary>
        public static void SchrijfXmlDocument(DhBasisDocument Document, string VolledigeBestandsNaam)
        {
            void schrijfActie(XmlDocument XmlDoc)
            {
                Document.XmlOpslaan(XmlDoc);
            }

            SchrijfXml(VolledigeBestandsNaam, schrijfActie);
        }

        /// <summary>
        /// Builds a cluster with Aantal set to 1.
        /// </summary>
        public static string[] MaakStorage(string BronMap, string DoelMap, Predicate<string> Schifting, Action<string> Voortgang)
        {
            return MaakStorage(BronMap, DoelMap, 1, Schifting, Voortgang);
        }

        /// <summary>
        /// Checks that both folders exist and names the cluster after the source folder. It refuses
        /// to start if any output file already exists, then adds the tree recursively, and closes
        /// the cluster whether or not that succeeded. Returns the file names reported by Welke.
        /// </summary>
        public static string[] MaakStorage(string BronMap, string DoelMap, int Aantal, Predicate<string> Schifting, Action<string> Voortgang)
        {
            if (!Directory.Exists(BronMap))
            {
                throw new DhException("De bronmap \"" + BronMap + "\" bestaat niet.");
            }

            if (!Directory.Exists(DoelMap))
            {
                throw new DhException("De doelmap \"" + DoelMap + "\" bestaat niet.");
            }

            DirectoryInfo folderInfo = new DirectoryInfo(BronMap);
            // For "C:\bron\Texturen" the cluster name becomes "Texturen".
            string clusterNaam = folderInfo.Name;

            DhStorageCluster tStorageCluster = null;
            string[] tFsOutputNamenLijst;

            try
            {
                tStorageCluster = new DhStorageCluster(clusterNaam, DoelMap, Aantal);
                // Asking Welke before adding anything lets the loop below refuse to overwrite
                // before a single file is written.
                tFsOutputNamenLijst = tStorageCluster.Welke();

                //  Om zonder drama exceptions te kunnen kijken of we niet iets overschrijven geven we nu alvast op dat er een probleem is
                foreach (var f in tFsOutputNamenLijst)
                {
                    if (File.Exists(f))
                    {
                        throw new DhException("Het storage-bestand \"" + f + "\" bestaat al.");
                    }
                }

                VoegBestandenRecursiefToe(tStorageCluster, BronMap, BronMap, Schifting, Voortgang);
            }
            catch (Exception ex)
            {
                throw new DhException("Het storage-cluster \"" + clusterNaam + "\" in de map \"" + DoelMap + "\" kon niet gemaakt worden.", ex);
            }
            finally
            {
                // Closing runs on success and on failure alike.
                if (tStorageCluster != null)
                {
                    tStorageCluster.Sluit();
                }
            }

            // The value is always assigned here, because the catch block never returns normally.
            return tFsOutputNamenLijst;
        }

        /// <summary>
        /// Unpacks without progress reporting.
        /// </summary>
        public static void PakStorageUit(string BronBestandsnaam, string DoelMap, bool Overschrijven)
        {
            PakStorageUit(BronBestandsnaam, DoelMap, Overschrijven, null);
        }

        /// <summary>
        /// Opens a single storage file with DhFs.OpenBestaand, not a cluster, and unpacks it from
        /// the empty relative path into DoelMap. It closes the DhFs afterwards and wraps any
        /// failure in DhException.
        /// </summary>
        public static void PakStorageUit(string BronBestandsnaam, string DoelMap, bool Overschrijven, Action<string> Voortgang)
        {
            if (!File.Exists(BronBestandsnaam))
            {
                throw new DhException("Het bronbestand \"" + BronBestandsnaam + "\" bestaat niet.");
            }

            if (!Directory.Exists(DoelMap))
            {
                throw new DhException("De doelmap \"" + DoelMap + "\" bestaat niet.");
            }

            DhFs tStorageFS = null;
            try
            {
                tStorageFS = new DhFs();
                tStorageFS.OpenBestaand(BronBestandsnaam);

                PakBestandenRecursiefUit(tStorageFS, DoelMap, string.Empty, Overschrijven, Voortgang);
            }
            catch (Exception ex)
            {
                throw new DhException("Het storage-bestand \"" + BronBestandsnaam + "\" kon niet uitgepakt worden.", ex);
            }
            finally
            {
                if (tStorageFS != null)
                {
                    tStorageFS.Sluit();
                }
            }
        }

        /// <summary>
        /// Strips the first matching level root in the order project, office (buro), supplier
        /// (solsaren), case-insensitively. A path under none of them comes back unchanged.
        /// </summary>
        public static string GeefRelatiefPad(string VolledigPad)
        {
            // Matching is done on lowered copies, but the Substring is taken from the original, so
            // the returned part keeps its case. For example, project "C:\Proj" and
            // "C:\Proj\Tekst\a.txt" give "Tekst\a.txt".
            string pad = VolledigPad.ToLower();

            if (!string.IsNullOrEmpty(DhConfiguratie.HuidigProject))
            {
                var projectpad = DhConfiguratie.HuidigProject.ToLower();
                // Appending the separator stops "C:\Proj" from matching "C:\Proj2\x". The +1 below
                // drops that separator from the result.
                if (pad.IndexOf(projectpad + Path.DirectorySeparatorChar) == 0)
                {
                    return VolledigPad.Substring(projectpad.Length + 1);
                }
            }

            // The project level is skipped when no current project is set.
            var buropad = DhConfiguratie.GeefBuroPad().ToLower();
            if (!string.IsNullOrEmpty(buropad))
            {
                if (pad.IndexOf(buropad + Path.DirectorySeparatorChar) == 0)
                {
                    return VolledigPad.Substring(buropad.Length + 1);
                }
            }

            var solsarenpad = DhConfiguratie.GeefDigiHuisPad().ToLower();
            if (!string.IsNullOrEmpty(solsarenpad))
            {
                if (pad.IndexOf(solsarenpad + Path.DirectorySeparatorChar) == 0)
                {
                    return VolledigPad.Substring(solsarenpad.Length + 1);
                }
            }

            return VolledigPad;
        }

        /// <summary>
        /// A blank input gives an empty string and a rooted path is returned unchanged. Otherwise
        /// each enabled level is tried in the order project, office, supplier, and the first
        /// combination that exists is returned. If none exists, the path is built under the first
        /// enabled level that has a root; if no such level exists, it throws.
        /// </summary>
        public static string GeefVolledigPad(string RelatiefPad)
        {
            if (string.IsNullOrEmpty(RelatiefPad.Trim()))
            {
                return string.Empty;
            }

            // Any path with a root counts, including one that starts with a separator and has no
            // drive.
            if (!string.IsNullOrEmpty(Path.GetPathRoot(RelatiefPad)))
            {
                return RelatiefPad;
            }

            // A trailing separator selects the folder check, otherwise the file check: "Texturen\"
            // asks DirectoryBestaat and "Texturen\a.png" asks BestandBestaat.
            bool isDir = RelatiefPad.EndsWith(Path.DirectorySeparatorChar.ToString());
            string pad = string.Empty;

            var HuidigProject = DhConfiguratie.HuidigProject;
            // The assignment inside the condition sets pad for the checks below. The length test
            // holds whenever HuidigProject is non-empty.
            if (mBeschouwNivoProject && !string.IsNullOrEmpty(HuidigProject) && (pad = Path.Combine(HuidigProject, RelatiefPad)).Length > 0)
            {
                if (isDir)
                {
                    // The checks go through BestandBestaat and DirectoryBestaat, so storage roots
                    // and the existence cache take part in choosing the level.
                    if (DirectoryBestaat(pad))
                    {
                        return pad;
                    }
                }
                else
                {
                    if (BestandBestaat(pad))
                    {
                        return pad;
                    }
                }
            }

            var buropad = DhConfiguratie.GeefBuroPad();
            if (mBeschouwNivoBuro && !string.IsNullOrEmpty(buropad) && (pad = Path.Combine(buropad, RelatiefPad)).Length > 0)
            {
                if (isDir)
                {
                    if (DirectoryBestaat(pad))
                    {
                        return pad;
                    }
                }
                else
                {
                    if (BestandBestaat(pad))
                    {
                        return pad;
                    }
                }
            }

            var solsarenpad = DhConfiguratie.GeefDigiHuisPad();
            if (mBeschouwNivoSolsaRen && !string.IsNullOrEmpty(solsarenpad) && (pad = Path.Combine(solsarenpad, RelatiefPad)).Length > 0)
            {
                if (isDir)
                {
                    if (DirectoryBestaat(pad))
                    {
                        return pad;
                    }
                }
                else
                {
                    if (BestandBestaat(pad))
                    {
                        return pad;
                    }
                }
            }

            // Nothing was found, so the path is built without any existence check, in the same
            // level order. For example, with the project level off and the office root "D:\Buro",
            // "a.txt" gives "D:\Buro\a.txt".
            if (mBeschouwNivoProject && !string.IsNullOrEmpty(HuidigProject))
            {
                return Path.Combine(HuidigProject, RelatiefPad);
            }

            if (mBeschouwNivoBuro && !string.IsNullOrEmpty(buropad))
            {
                return Path.Combine(buropad, RelatiefPad);
            }

            if (mBeschouwNivoSolsaRen && !string.IsNullOrEmpty(solsarenpad))
            {
                return Path.Combine(solsarenpad, RelatiefPad);
            }

            // Reached only when no enabled level has a configured root.
            throw new DhException(@"Het pad """ + RelatiefPad + @""" kon op geen enkele manier volledig gemaakt worden.");
        }

        /// <summary>
        /// All three flags are cleared first and then only the listed levels are turned on. A null
        /// or empty array switches every level off, after which GeefVolledigPad throws for any
        /// relative path. Duplicates are harmless and other values are ignored.
        /// </summary>
        public static void ZetBeschouwdeNivos(DhConfiguratie.NivoType[] Nivos)
        {
            mBeschouwNivoSolsaRen = false;
            mBeschouwNivoBuro = false;
            mBeschouwNivoProject = false;

            if (Nivos != null)
            {
                foreach (DhConfiguratie.NivoType nivo in Nivos)
                {
                    if (nivo == DhConfiguratie.NivoType.DigiHuis) mBeschouwNivoSolsaRen = true;
                    else if (nivo == DhConfiguratie.NivoType.Buro) mBeschouwNivoBuro = true;
                    else if (nivo == DhConfiguratie.NivoType.Project) mBeschouwNivoProject = true;
                }
            }
        }

        /// <summary>
        /// The order is always DigiHuis, Buro, Project, whatever order was passed to
        /// ZetBeschouwdeNivos.
        /// </summary>
        public static DhConfiguratie.NivoType[] GeefBeschouwdeNivos()
        {
            List<DhConfiguratie.NivoType> tNivos = new List<DhConfiguratie.NivoType>();

            if (mBeschouwNivoSolsaRen) tNivos.Add(DhConfiguratie.NivoType.DigiHuis);
            if (mBeschouwNivoBuro) tNivos.Add(DhConfiguratie.NivoType.Buro);
            if (mBeschouwNivoProject) tNivos.Add(DhConfiguratie.NivoType.Project);

            return tNivos.ToArray();
        }

        /// <summary>
        /// Any other value counts as not considered.
        /// </summary>
        public static bool IsNivoBeschouwd(DhConfiguratie.NivoType Nivo)
        {
            if (Nivo == DhConfiguratie.NivoType.DigiHuis)
            {
                return mBeschouwNivoSolsaRen;
            }
            else if (Nivo == DhConfiguratie.NivoType.Buro)
            {
                return mBeschouwNivoBuro;
            }
            else if (Nivo == DhConfiguratie.NivoType.Project)
            {
                return mBeschouwNivoProject;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Recurses up to the root, then at each level asks the parent for the entry matching the
        /// name and uses its on-disk spelling. For example, "c:\windows\system32" becomes
        /// "c:\Windows\System32". A drive root keeps the spelling it was given. Every folder along
        /// the path must exist, or indexing [0] on the empty result throws.
        /// </summary>
        public static string GeefDirectoryNaamMetCorrecteHoofdletters(DirectoryInfo dirInfo)
        {
            DirectoryInfo parentDir = dirInfo.Parent;

            // dit is een rootdirectory en we geven de root zelf terug
            if (parentDir == null)
            {
                // get root for '\\'-paths
                if (dirInfo.Root.FullName.StartsWith(@"\\"))
                {
                    // A UNC root such as "\\server\share" has no parent and is returned whole.
                    return dirInfo.Root.FullName;
                }
                else
                {
                    return dirInfo.Name;
                }
            }

            return Path.Combine(GeefDirectoryNaamMetCorrecteHoofdletters(parentDir), parentDir.GetDirectories(dirInfo.Name)[0].Name);
        }

        /// <summary>
        /// The folder part is corrected as above, and the file name is taken from the matching
        /// entry in that folder, so the file must exist.
        /// </summary>
        public static string GeefBestandsNaamMetCorrecteHoofdletters(string BestandsNaam)
        {
            FileInfo fileInfo = new FileInfo(BestandsNaam);
            DirectoryInfo dirInfo = fileInfo.Directory;

            return Path.Combine(GeefDirectoryNaamMetCorrecteHoofdletters(dirInfo), dirInfo.GetFiles(fileInfo.Name)[0].Name);
        }

        #region implementatie constructor statics

        /// <summary>
        /// Builds the storage state again only after Afsluiten has cleared mStorageLocatie.
        /// </summary>
        public static void Opstarten()
        {
            if (mStorageLocatie == null)
            {
                InitieerStorages();
            }
        }

        /// <summary>
        /// Closes the clusters from last to first and removes both list entries at each step, so
        /// the two lists stay aligned. Afterwards mStorageLocatie is null, which
        /// GeefStorageGrondslagIndex passes to StartsWith, which throws for null; Opstarten must
        /// run before paths are used again.
        /// </summary>
        public static void Afsluiten()
        {
            mStorageLocatie = null;
            for (int i = mStorageGrondslagen.Count - 1; i >= 0; i--)
            {
                if (mStorageClusters[i] != null)
                {
                    mStorageClusters[i].Sluit();
                }

                mStorageGrondslagen.RemoveAt(i);
                mStorageClusters.RemoveAt(i);
            }
        }

        /// <summary>
        /// Replaces invalid file-name and path characters with "_". Optionally it also replaces
        /// everything that is not a letter, digit, "_", space or "-". The name is then capped and
        /// the extension is appended unchanged, so an empty extension leaves a trailing dot.
        /// </summary>
        public static string MaakGeldigeBestandsNaam(string title, string extension, bool alleenNormaleKarakters = false)
        {
            string tFileName = title.Trim();

            // Eerst alle wettelijk-verplichte vervangingen toepassen
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                tFileName = tFileName.Replace(c.ToString(), "_");
            }

            foreach (var c in Path.GetInvalidPathChars())
            {
                tFileName = tFileName.Replace(c.ToString(), "_");
            }

            // Eventuele vrijwillige aanvullingen
            if (alleenNormaleKarakters)
            {
                // The loop walks a snapshot of the name, and Replace changes every occurrence, so
                // a repeated bad character is handled on its first hit. With this option a dot in
                // the title also becomes "_".
                foreach (var c in tFileName.ToString())
                {
                    if (!IsGoedkarakterVoorBestandsnaam(c))
                    {
                        tFileName = tFileName.Replace(c.ToString(), "_");
                    }
                }
            }

            // Daarna de eindlengte kappen
            var maxLengte = 160;
            // A 200-character title keeps its first 156 characters plus "...", 159 in total,
            // before ".ext" is added.
            if (tFileName.Length > maxLengte)
            {
                tFileName = tFileName.Remove(maxLengte - 4) + "...";
            }

            return tFileName + "." + extension;
        }

        #endregion

        #endregion

        #region private methodes

        /// <summary>
        /// The only extra characters, besides Unicode letters and digits, that count as normal.
        /// </summary>
        private static readonly List<char> ms_GoedeKaraktersVoorBestandsnaam = new List<char> { '_', ' ', '-' };
        /// <summary>
        /// char.IsLetterOrDigit accepts letters from any script, so "é" and "ß" stay while "." and
        /// "&amp;" do not.
        /// </summary>
        private static bool IsGoedkarakterVoorBestandsnaam(char c)
        {
            // Op basis van unicode
            if (char.IsLetterOrDigit(c))
            {
                return true;
            }

            if (ms_GoedeKaraktersVoorBestandsnaam.Contains(c))
            {
                return true;
            }

            return false;
        }

        #region private fields

        /// <summary>
        /// The DigiHuis data folder. Any path not starting with it is treated as a plain disk path
        /// without checking the roots.
        /// </summary>
        private static string mStorageLocatie = null;
        /// <summary>
        /// These two lists run in parallel: root i belongs to cluster i. They are only added to
        /// together in InitieerStorages and only shrunk together in Afsluiten.
        /// </summary>
        private static List<string> mStorageGrondslagen = null;
        private static List<DhStorageCluster> mStorageClusters = null;

        /// <summary>
        /// All three levels start enabled until ZetBeschouwdeNivos changes them.
        /// </summary>
        private static bool mBeschouwNivoSolsaRen = true;
        private static bool mBeschouwNivoBuro = true;
        private static bool mBeschouwNivoProject = true;

        /// <summary>
        /// Null means caching is off. ConcurrentDictionary allows simultaneous reads and writes of
        /// its entries.
        /// </summary>
        private static ConcurrentDictionary<string, bool> BestaatCache = null;

        #endregion

        /// <summary>
        /// For every recognized storage path type, a cluster is registered only when
        /// DhStorageCluster.IsAanwezig finds it in the DigiHuis data folder; its root is the
        /// DigiHuis path for that type. Path types without cluster files get no entry, so their
        /// paths go straight to the disk.
        /// </summary>
        private static void InitieerStorages()
        {
            mStorageLocatie = null;
            mStorageGrondslagen = new();
            mStorageClusters = new();

            var tNivo = DhConfiguratie.NivoType.DigiHuis;
            mStorageLocatie = DhConfiguratie.GeefDataPad(tNivo);

            var tPadTypes = DhDatasetBeheer.GeefErkendeStoragePadTypen();
            foreach (var tPadType in tPadTypes)
            {
                int aantal = 0;

                // IsAanwezig also supplies the count used to build the cluster below.
                if (DhStorageCluster.IsAanwezig(mStorageLocatie, tPadType, out aantal))
                {
                    string tGrondslag = DhConfiguratie.GeefPad(tNivo, tPadType);

                    mStorageGrondslagen.Add(tGrondslag);

                    DhStorageCluster tCluster = new DhStorageCluster(tPadType, mStorageLocatie, aantal);

                    mStorageClusters.Add(tCluster);
                }
            }
        }

        /// <summary>
        /// Works like TryActStorage, but hands the chosen DhFs and relative path back to the
        /// caller, which KopieerBestand needs for two paths at once. With root "X\Data\Texturen",
        /// the path "X\Data\Texturen\hout\a.png" gives the relative path "hout\a.png". A path equal
        /// to the root throws.
        /// </summary>
        private static bool TryGetStorage(string VolledigPad, out DhFs StorageFS, out string RelatiefPad)
        {
            StorageFS = null;
            RelatiefPad = null;

            var grondslagidx = GeefStorageGrondslagIndex(VolledigPad);
            if (grondslagidx == -1)
            {
                // Het bestand is geen storage-bestand
                return false;
            }

            var grondslag = mStorageGrondslagen[grondslagidx];
            if (VolledigPad.Length == grondslag.Length)
            {
                throw new DhException(@"De pad """ + VolledigPad + @""" verwijst naar de root-map van de storage.");
            }

            // Maken relatief van volledige informatie
            RelatiefPad = VolledigPad.Substring(grondslag.Length + 1);

            // Met behulp van het relatief pad kiezen we de juiste filesystem van het cluster
            StorageFS = mStorageClusters[grondslagidx].GeefStorageFS(RelatiefPad);

            return true;
        }

        /// <summary>
        /// Unlike the single-result overload, the root is allowed here: the action then runs on
        /// every DhFs of the cluster with an empty relative path. Returns true as soon as the path
        /// lies under a root, whatever the action did.
        /// </summary>
        private static bool TryActStorage(string VolledigPad, Action<DhFs, string> Actie)
        {
            var grondslagidx = GeefStorageGrondslagIndex(VolledigPad);
            if (grondslagidx == -1)
            {
                // Het bestand is geen storage-bestand
                return false;
            }

            {
                var grondslag = mStorageGrondslagen[grondslagidx];
                // GeefStorageGrondslagIndex guarantees that a separator or the end follows the
                // root, so a longer path always has a separator at grondslag.Length, which the +1
                // skips.
                if (VolledigPad.Length > grondslag.Length)
                {
                    // Maken relatief van volledige informatie
                    var RelatiefPad = VolledigPad.Substring(grondslag.Length + 1);

                    // Met behulp van het relatief pad kiezen we de juiste filesystem van het cluster
                    var StorageFS = mStorageClusters[grondslagidx].GeefStorageFS(RelatiefPad);
                    Actie.Invoke(StorageFS, RelatiefPad);
                }
                else
                {
                    // Het pad vertegenwoordigd de root van de storage:
                    // Omdat de detail-informatie volledig moet worden ingebracht draten we alle onderliggende dingen via deze routine af

                    var RelatiefPad = string.Empty;
                    foreach (var StorageFS in mStorageClusters[grondslagidx].GeefAlleStorageFS())
                    {
                        Actie.Invoke(StorageFS, RelatiefPad);
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Single-result form, used where one answer is expected. A path that is exactly the root
        /// throws DhException instead of asking every DhFs.
        /// </summary>
        private static bool TryActStorage<T>(string VolledigPad, Func<DhFs, string, T> Actie, out T ActieResultaat)
        {
            // The null-forgiving default only silences the nullable warning; callers read the
            // result only when true is returned.
            ActieResultaat = default!;

            var grondslagidx = GeefStorageGrondslagIndex(VolledigPad);
            if (grondslagidx == -1)
            {
                // Het bestand is geen storage-bestand
                return false;
            }

            var grondslag = mStorageGrondslagen[grondslagidx];
            if (VolledigPad.Length == grondslag.Length)
            {
                throw new DhException(@"De pad """ + VolledigPad + @""" verwijst naar de root-map van de storage.");
            }

            // Maken relatief van volledige informatie
            var RelatiefPad = VolledigPad.Substring(grondslag.Length + 1);

            // Met behulp van het relatief pad kiezen we de juiste filesystem van het cluster
            var StorageFS = mStorageClusters[grondslagidx].GeefStorageFS(RelatiefPad);
            ActieResultaat = Actie.Invoke(StorageFS, RelatiefPad);

            return true;
        }

        /// <summary>
        /// For the root, results from all DhFs are folded with Accumulator, starting from
        /// default(T): null for lists, false for bool. With no DhFs at all, the result stays that
        /// default.
        /// </summary>
        private static bool TryActStorage<T>(string VolledigPad, Func<DhFs, string, T> Actie, Func<T, T, T> Accumulator, out T ActieResultaat)
        {
            ActieResultaat = default;

            var grondslagidx = GeefStorageGrondslagIndex(VolledigPad);
            if (grondslagidx == -1)
            {
                // Het bestand is geen storage-bestand
                return false;
            }

            var grondslag = mStorageGrondslagen[grondslagidx];
            if (VolledigPad.Length > grondslag.Length)
            {
                // Maken relatief van volledige informatie
                var RelatiefPad = VolledigPad.Substring(grondslag.Length + 1);

                // Met behulp van het relatief pad kiezen we de juiste filesystem van het cluster
                var StorageFS = mStorageClusters[grondslagidx].GeefStorageFS(RelatiefPad);
                ActieResultaat = Actie.Invoke(StorageFS, RelatiefPad);
            }
            else
            {
                // Het pad vertegenwoordigd de root van de storage:
                // Omdat de detail-informatie volledig moet worden ingebracht draten we alle onderliggende dingen via deze routine af

                var RelatiefPad = string.Empty;
                var StorageFSArray = mStorageClusters[grondslagidx].GeefAlleStorageFS();

                ActieResultaat = default;
                foreach (var StorageFS in StorageFSArray)
                {
                    var actieSubResultaat = Actie.Invoke(StorageFS, RelatiefPad);
                    ActieResultaat = Accumulator.Invoke(ActieResultaat, actieSubResultaat);
                }
            }

            return true;
        }

        private static int GeefStorageGrondslagIndex(string VolledigPad)
        {
            // Blank paths are never storage paths.
            if (string.IsNullOrWhiteSpace(VolledigPad))
            {
                // Niet het juiste formaat
                return -1;
            }

            // A cheap OrdinalIgnoreCase prefix test that rejects most disk paths before the roots
            // are scanned.
            if (!VolledigPad.StartsWith(mStorageLocatie, StringComparison.OrdinalIgnoreCase))
            {
                // Het pad is niet hetzelfde als de storage-locatie, dus liggen er geen storages
                return -1;
            }

            // The first root that is a case-insensitive prefix ending at a separator wins; a
            // backslash counts on every platform, as the pad types are written as "Data\Texturen".
            for (int index = 0; index < mStorageGrondslagen.Count; index++)
            {
                var tGrondslag = mStorageGrondslagen[index];
                // Root "X\Data\Tex" does not claim "X\Data\Texturen\a.png", because the character
                // after the root is 't' and not a separator.
                if (VolledigPad.StartsWith(tGrondslag, StringComparison.OrdinalIgnoreCase)
                    && (VolledigPad.Length == tGrondslag.Length
                        || VolledigPad[tGrondslag.Length] == '\\'
                        || VolledigPad[tGrondslag.Length] == '/'))
                {
                    // Het huidige parameterpad wordt gevonden in een storage
                    return index;
                }
            }

            // Het vinden mislukt
            return -1;
        }

        /// <summary>
        /// Builds a throwaway cluster named "Temp" in the temp folder with the given count and asks
        /// Welke which full file a relative path would land in. It then closes the cluster and
        /// returns only the part after the temp folder and "Temp". Blank or rooted paths, and
        /// counts outside 0 to MaxAantal, give null.
        /// </summary>
        public static string GeefStoragePostfixInformatief(string RelatiefPad, int Aantal)
        {
            if (string.IsNullOrWhiteSpace(RelatiefPad) || Path.IsPathRooted(RelatiefPad))
            {
                return null;
            }

            if (Aantal < 0 || Aantal > DhStorageCluster.MaxAantal)
            {
                return null;
            }

            string tClusterNaam = "Temp";
            string tTijdelijkeFolder;

            tTijdelijkeFolder = Path.GetTempPath();

            DhStorageCluster tCluster = new DhStorageCluster(tClusterNaam, tTijdelijkeFolder, Aantal);
            var tVolledigClusterPad = tCluster.Welke(RelatiefPad);
            tCluster.Sluit();

            var tVolledigGrondslagPad = Path.Combine(tTijdelijkeFolder, tClusterNaam);
            // Cuts off the combined temp folder and cluster name, leaving whatever Welke appended
            // after them.
            return tVolledigClusterPad.Substring(tVolledigGrondslagPad.Length);
        }

        /// <summary>
        /// Null for blank or rooted input; otherwise whatever DhFs.BepaalInnerBucketPad computes.
        /// </summary>
        public static string GeefInternPadInformatief(string RelatiefPad)
        {
            if (string.IsNullOrWhiteSpace(RelatiefPad) || Path.IsPathRooted(RelatiefPad))
            {
                return null;
            }

            return DhFs.BepaalInnerBucketPad(RelatiefPad);
        }

        /// <summary>
        /// Copies the files of each folder first and then recurses into its subfolders, creating
        /// target folders as needed. Names from GeefBestanden are relative to sourceFolder, so they
        /// are joined onto it for reading and onto destFolder for writing. FileMode.Create
        /// overwrites existing targets.
        /// </summary>
        private static void KopieerStorageNaarFolder(DhFs filesystem, string sourceFolder, string destFolder)
        {
            if (!Directory.Exists(destFolder))
            {
                Directory.CreateDirectory(destFolder);
            }

            foreach (string file in filesystem.GeefBestanden(sourceFolder))
            {
                var tVolledigPad = Path.Combine(sourceFolder, file);
                using (var stream = filesystem.GeefFileAlsMemoryStream(tVolledigPad))
                using (var outputStream = new FileStream(Path.Combine(destFolder, file), FileMode.Create))
                {
                    stream.CopyTo(outputStream);
                }
            }

            foreach (string folder in filesystem.GeefDirectories(sourceFolder))
            {
                KopieerStorageNaarFolder(filesystem, Path.Combine(sourceFolder, folder), Path.Combine(destFolder, folder));
            }
        }

        /// <summary>
        /// Mirrors a disk folder tree. File.Copy is called without overwrite, so an existing target
        /// file throws IOException.
        /// </summary>
        private static void KopieerFolder(string sourceFolder, string destFolder)
        {
            if (!Directory.Exists(destFolder))
                Directory.CreateDirectory(destFolder);

            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = Path.Combine(destFolder, name);
                File.Copy(file, dest);
            }

            string[] folders = Directory.GetDirectories(sourceFolder);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = Path.Combine(destFolder, name);
                KopieerFolder(folder, dest);
            }
        }

        /// <summary>
        /// In storage, the reader action goes to DhFs.LeesFileBinair. On disk, the file is opened
        /// read-only and a missing file raises DhException.
        /// </summary>
        private static void LeesBinair(string VolledigeBestandsNaam, Action<BinaryReader> LeesActie)
        {
            void gekoppeldeActie(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                StorageFS.LeesFileBinair(RelatieveBestandsnaam, LeesActie);
            }

            if (!TryActStorage(VolledigeBestandsNaam, gekoppeldeActie))
            {
                if (File.Exists(VolledigeBestandsNaam))
                {
                    using (FileStream fs = new FileStream(VolledigeBestandsNaam, FileMode.Open, FileAccess.Read))
                    using (BinaryReader reader = new BinaryReader(fs))
                    {
                        LeesActie?.Invoke(reader);
                    }
                }
                else
                {
                    throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
                }
            }
        }

        /// <summary>
        /// For storage, everything is first written into a MemoryStream and only then handed to
        /// SchrijfStream. On disk, FileMode.Create creates or truncates the file.
        /// </summary>
        private static void SchrijfBinair(string VolledigeBestandsNaam, Action<BinaryWriter> SchrijfActie)
        {
            void gekoppeldeActie(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                using (Stream stream = new MemoryStream())
                using (BinaryWriter binWriter = new BinaryWriter(stream))
                {
                    SchrijfActie?.Invoke(binWriter);

                    // Pushes everything written into the MemoryStream before it is handed on,
                    // while the writer is still open.
                    binWriter.Flush();

                    StorageFS.SchrijfStream(stream, RelatieveBestandsnaam);
                }
            }

            if (!TryActStorage(VolledigeBestandsNaam, gekoppeldeActie))
            {
                using (FileStream fs = new FileStream(VolledigeBestandsNaam, FileMode.Create))
                using (BinaryWriter writer = new BinaryWriter(fs))
                {
                    SchrijfActie?.Invoke(writer);
                }
            }
        }

        /// <summary>
        /// A null encoding makes XmlTextWriter write UTF-8 and leave the encoding attribute out of
        /// the declaration. WriteStartDocument writes the declaration, and WriteContentTo writes
        /// the document's child nodes beneath it.
        /// </summary>
        private static void SchrijfXml(string VolledigeBestandsNaam, Action<XmlDocument> SchrijfActie)
        {
            void gekoppeldeActie(DhFs StorageFS, string RelatieveBestandsnaam)
            {
                using (Stream stream = new MemoryStream())
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, null))
                {
                    xmlTextWriter.WriteStartDocument();

                    XmlDocument xmlDoc = new XmlDocument();
                    SchrijfActie?.Invoke(xmlDoc);

                    xmlDoc.WriteContentTo(xmlTextWriter);

                    xmlTextWriter.WriteEndDocument();
                    // The writer is flushed before the stream goes to storage; the disk branch
                    // relies on disposal instead.
                    xmlTextWriter.Flush();

                    StorageFS.SchrijfStream(stream, RelatieveBestandsnaam);
                }
            }

            if (!TryActStorage(VolledigeBestandsNaam, gekoppeldeActie))
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(VolledigeBestandsNaam, null))
                {
                    xmlTextWriter.WriteStartDocument();

                    XmlDocument xmlDoc = new XmlDocument();
                    SchrijfActie?.Invoke(xmlDoc);

                    xmlDoc.WriteContentTo(xmlTextWriter);

                    xmlTextWriter.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Walks subfolders first, creating each one in the DhFs chosen for its relative path, and
        /// then adds the current folder's files. Schifting receives the full source path, and null
        /// accepts every file. Folders are created even when every file in them is filtered out.
        /// Voortgang is called once per added file with its source path.
        /// </summary>
        private static void VoegBestandenRecursiefToe(DhStorageCluster StorageCluster, string BronRootMap, string BronHuidigeMap, Predicate<string> Schifting, Action<string> Voortgang)
        {
            foreach (string tBestaandeDirectory in Directory.GetDirectories(BronHuidigeMap))
            {
                // For example, root "C:\bron\Tex" and "C:\bron\Tex\hout" give "hout".
                var tRelatiefPad = tBestaandeDirectory.Substring(BronRootMap.Length + 1);
                StorageCluster.GeefStorageFS(tRelatiefPad).MaakDirectory(tRelatiefPad);

                VoegBestandenRecursiefToe(StorageCluster, BronRootMap, tBestaandeDirectory, Schifting, Voortgang);
            }

            // At the top level the relative folder is empty, and Path.Combine("", "a.png") gives
            // just "a.png".
            var tRelatiefHuidigeMap = BronHuidigeMap.Length > BronRootMap.Length ? BronHuidigeMap.Substring(BronRootMap.Length + 1) : string.Empty;
            foreach (string tBestaandBestand in Directory.GetFiles(BronHuidigeMap))
            {
                if (Schifting == null || Schifting(tBestaandBestand))
                {
                    var tRelatiefBestand = Path.Combine(tRelatiefHuidigeMap, Path.GetFileName(tBestaandBestand));
                    StorageCluster.GeefStorageFS(tRelatiefBestand).VoegToeFile(tBestaandBestand, tRelatiefBestand);

                    if (Voortgang != null)
                    {
                        Voortgang(tBestaandBestand);
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of VoegBestandenRecursiefToe: BronHuidigeMap carries the relative folder
        /// inside storage and is joined onto DoelRootMap for the target. Folders are created before
        /// descending into them. Voortgang gets the target path, only for files actually written.
        /// </summary>
        private static void PakBestandenRecursiefUit(DhFs StorageFS, string DoelRootMap, string BronHuidigeMap, bool Overschrijven, Action<string> Voortgang)
        {
            foreach (string directory in StorageFS.GeefDirectories(BronHuidigeMap))
            {
                var huidigeBronPad = Path.Combine(BronHuidigeMap, directory);
                // At the top level BronHuidigeMap is empty, so this gives DoelRootMap\directory.
                var huidigeDoelPad = Path.Combine(DoelRootMap, BronHuidigeMap, directory);

                if (!Directory.Exists(huidigeDoelPad))
                {
                    Directory.CreateDirectory(huidigeDoelPad);
                }

                PakBestandenRecursiefUit(StorageFS, DoelRootMap, huidigeBronPad, Overschrijven, Voortgang);
            }

            foreach (string file in StorageFS.GeefBestanden(BronHuidigeMap))
            {
                var huidigeBronPad = Path.Combine(BronHuidigeMap, file);
                var huidigeDoelPad = Path.Combine(DoelRootMap, BronHuidigeMap, file);

                // Without Overschrijven an existing file is left alone and not reported to
                // Voortgang.
                if (Overschrijven || !File.Exists(huidigeDoelPad))
                {
                    using (var stream = StorageFS.GeefFileAlsMemoryStream(huidigeBronPad))
                    using (var fileStream = new FileStream(huidigeDoelPad, FileMode.Create))
                    {
                        stream.CopyTo(fileStream);
                    }

                    if (Voortgang != null)
                    {
                        Voortgang(huidigeDoelPad);
                    }
                }
            }
        }

        #endregion
    }
}
