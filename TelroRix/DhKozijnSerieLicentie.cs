/*
 * Keeps the set of window-frame series GUIDs that are licensed, and a flag that licenses every
 * series. Lees loads that set from Kozijn.sl under the common application data folder. Import
 * reads an .sle export file written by Export, then replaces or extends the set according to the
 * method stored in that file. It then writes the result back through Opslaan. Both file layouts
 * are a BinaryWriter string header, an Int64 tick stamp and an Int32 count followed by 16 bytes
 * per GUID, and the export layout adds an Int32 method field before the count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LorsaLin;

namespace TelroRix
{
    public class DhKozijnSerieLicentie
    {
        private const string ConfigBestand = "Kozijn.sl";

        public const string ExportExtensie = ".sle";
        private const string Header = "BELNELORKozijnConfig";
        private const string HeaderExport = "BELNELORKozijnConfigExport";

        private List<Guid> mSeries = new List<Guid>();
        private bool mOnbeperkt = false;

        private DhKozijnSerieLicentie() { }

        /// <summary>
        /// True only when no GUID is stored and the unlimited flag is off, which is also what Lees
        /// returns for a missing or unreadable file.
        /// </summary>
        public bool IsEmpty => mSeries.Count == 0 && !Onbeperkt;

        public static DhKozijnSerieLicentie Default
        {
            get
            {
                // With Onbeperkt set, HeeftLicentie answers true for every GUID even though the
                // list stays empty, so IsEmpty is false.
                return new DhKozijnSerieLicentie() { Onbeperkt = true };
            }
        }


        public static DhKozijnSerieLicentie Jalbelia
        {
            get
            {
                // A fixed list of eight GUIDs with Onbeperkt left false, so only those eight
                // series pass HeeftLicentie.
                return new DhKozijnSerieLicentie()
                {
                    mSeries = { new Guid("3b3f025f-632c-4341-a2ea-b46714c790a5"), new Guid("adcc8094-bb3f-404b-be1b-6bc1af70d7e6"), new Guid("b3fee0fa-0b33-4c97-a469-1110410742e7"), new Guid("8aec3758-56cc-4edd-aeda-2afb164b5dd2"), new Guid("02f12ab2-dc64-4daa-93db-ca981632f7c3"), new Guid("49257dc4-4632-4188-b1a3-507b4c34760f"), new Guid("ed5b1961-64f8-4eb0-bd89-a21d61278636"), new Guid("7e5cff97-a2ce-45e2-a22f-0a6357bd0fa7") }
                };
            }
        }

        public bool Onbeperkt
        {
            get { return mOnbeperkt; }
            private set { mOnbeperkt = value; }
        }

        public bool HeeftLicentie(DhKozijnSerie serie)
        {
            // Uses the series' database object id as the key looked up in the stored GUIDs.
            return HeeftLicentie(serie.DbObject.Id);
        }

        public bool HeeftLicentie (Guid serie)
        {
            if (Onbeperkt)
            {
                return true;
            }

            // Duplicate GUIDs added by repeated imports do not change the answer, because Contains
            // only needs one match.
            return mSeries.Contains(serie);
        }

        public bool Import(string volledigPad, out Exception fout)
        {
            fout = null;
            
            try
            {
                fout = null;
                // The extension check is an exact string comparison, so a file ending in ".SLE" is
                // skipped and false is returned with fout still null.
                if (File.Exists(volledigPad) && Path.GetExtension(volledigPad) == ExportExtensie)
                {
                    using (var fs = new FileStream(volledigPad, FileMode.Open, FileAccess.Read))
                    using (var br = new BinaryReader(fs))
                    {
                        if (br.ReadString() == HeaderExport)
                        {
                            // The tick stamp has to be read so that the stream reaches the method
                            // field, but its value plays no part in the import.
                            TimeSpan t = TimeSpan.FromTicks( br.ReadInt64());
                            LicentieImportMethodeEnum methode = (LicentieImportMethodeEnum)br.ReadInt32();
                            int aantal = br.ReadInt32();
                            var licenties = new List<Guid>();
                            for (int i = 0; i < aantal; i++)
                            {
                                // Sixteen raw bytes per GUID mirror Guid.ToByteArray in Export, so
                                // a count of 2 consumes 32 bytes after the count field.
                                var guid = new Guid(br.ReadBytes(16));
                                licenties.Add(guid);
                            }

                            // A method value matching neither case leaves the current list as it
                            // is, but it is still written to disk below.
                            switch (methode)
                            {
                                case LicentieImportMethodeEnum.Overschrijven:
                                    mSeries = licenties;
                                    break;
                                case LicentieImportMethodeEnum.Toevoegen:
                                    mSeries.AddRange(licenties);
                                    break;
                            }
                            // The import only reports success if Opslaan manages to write
                            // Kozijn.sl, and any write error is passed out through fout.
                            return Opslaan(out fout);
                        }
                        else
                        {
                            fout = new Exception("Ongeldig licentie document");
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Read errors such as a truncated file land here with fout still null, so callers
                // cannot tell them apart from a missing file.
                return false;
            }
        }

        /// <summary>
        /// Writes the export layout read by Import, with the method field, and does not change any
        /// instance or Kozijn.sl.
        /// </summary>
        public static bool Export(string volledigPad, List<Guid> licenties, LicentieImportMethodeEnum methode)
        {
            try
            {
                Stream file = File.Open(volledigPad, FileMode.Create, FileAccess.Write);
                BinaryWriter bw = new BinaryWriter(file);
                bw.Write(HeaderExport );
                bw.Write(DateTime.Now.Ticks);
                bw.Write(methode.Index());
                bw.Write(licenties.Count);
                foreach (var guid in licenties)
                {
                    bw.Write(guid.ToByteArray());
                }
                bw.Close();
                file.Close();
                return true;
            }
            catch
            {
                return false;
            }

        }

        public static DhKozijnSerieLicentie Lees()
        {
            var licentie = new DhKozijnSerieLicentie();
            try
            {

                string pad = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                pad = Path.Combine(pad, "SellaVel");
                pad = Path.Combine(pad, ConfigBestand);

                if (File.Exists(pad ))
                {
                    using (Stream file = File.Open(pad, FileMode.Open, FileAccess.Read))
                    using (BinaryReader br = new BinaryReader(file))
                    {
                        if (br.ReadString() == Header)
                        {
                            TimeSpan t = TimeSpan.FromTicks( br.ReadInt64());
                            int aantal = br.ReadInt32();
                            // If reading stops partway with an exception, the GUIDs read so far
                            // stay in the returned licence.
                            for (int i = 0; i < aantal; i++)
                            {
                                var guid = new Guid(br.ReadBytes(16));
                                licentie.mSeries.Add(guid);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return licentie;
        }

        private bool Opslaan(out Exception fout)
        {
            fout = null;
            try
            {
                var foldr = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SellaVel");
                var bestand = Path.Combine(foldr, ConfigBestand);

                // FileMode.Create replaces the whole file. If the SellaVel folder does not exist,
                // the resulting exception is returned in fout.
                Stream file = File.Open(bestand, FileMode.Create, FileAccess.Write);
                BinaryWriter bw = new BinaryWriter(file);
                bw.Write(Header);
                bw.Write(DateTime.Now.Ticks);
                // The unlimited flag is not written, so a licence reloaded through Lees always has
                // Onbeperkt false.
                bw.Write(mSeries.Count);
                foreach (var guid in mSeries)
                {
                    bw.Write(guid.ToByteArray());
                }
                bw.Close();
                file.Close();
                return true;
            }
            catch(Exception ex)
            {
                fout = ex;
                return false;
            }

        }

    }
}
