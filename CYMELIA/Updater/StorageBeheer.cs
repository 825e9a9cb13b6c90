/*
 * Applies a delta storage file to an existing storage file, or unpacks a storage file into a
 * folder. Samenvoegen opens the target for update and the delta for reading, then reads the merge
 * list stored inside the delta. It applies each line of that list in order as an add, replace or
 * delete, and reports progress through an optional callback. KopieerFile streams one entry across
 * and creates its parent directory first when one is needed.
 */
using DhDbData;
using System;
using System.Collections.Generic;
using DhDocument;

namespace CYMELIA.Updater
{
    internal static class StorageBeheer
    {
        #region Constanten

        /// <summary>
        /// Name of the entry inside the delta storage that lists the changes, one per
        /// CRLF-separated line in the form type|path.
        /// </summary>
        private const string cMergeInfoBestandsnaam = "_MergeInfo.txt";

        #endregion

        #region Publieke methoden

        public static void Uitpakken(string StorageFileBestand, string Doelmap)
        {
            DhBestandsSysteem.PakStorageUit(StorageFileBestand, Doelmap, true);
        }

        public static void Samenvoegen(string StorageFileBestand, string DeltaStorageFileBestand, Action<int, int> Voortgang)
        {
            DhFs lDestinationStorageFile = new DhFs();
            lDestinationStorageFile.OpenVoorUpdate(StorageFileBestand);
           
            DhFs lSourceStorageFile = new DhFs();
            lSourceStorageFile.OpenBestaand(DeltaStorageFileBestand);
            // RemoveEmptyEntries drops empty lines, so a trailing CRLF does not add a step or
            // count towards the total.
            List<string> lMergeInfo = (new List<string>(lSourceStorageFile.GeefFileAlsTekst(cMergeInfoBestandsnaam).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)));
            
            if (Voortgang != null)
            {
                // Progress is reported as (done, total): first (0, total), then (i + 1, total)
                // after each processed line.
                Voortgang(0, lMergeInfo.Count);
            }            
            
            for (int i = 0; i < lMergeInfo.Count; i++)
            {
                string lInfo = lMergeInfo[i];
                List<string> lInfoDelen = new List<string>();
                lInfoDelen.AddRange(lInfo.Split('|'));
                string lOpdrachtType = lInfoDelen[0];
                string lPad = lInfoDelen[1];
                try
                {
                    switch (lOpdrachtType)
                    {
                        case "A":
                            KopieerFile(lSourceStorageFile, lDestinationStorageFile, lPad);
                            break;
                        // Replace deletes the existing entry first and then copies, e.g.
                        // "R|sub\a.txt" removes sub\a.txt from the target and writes the delta's
                        // copy; type letters other than A, R and D match no case and are skipped.
                        case "R":
                            lDestinationStorageFile.VerwijderFile(lPad);
                            KopieerFile(lSourceStorageFile, lDestinationStorageFile, lPad);
                            break;
                        case "D":
                            lDestinationStorageFile.VerwijderFile(lPad);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // The reported index i is zero-based, and the original exception is kept as
                    // the inner exception.
                    throw new CYMELIAException("Het samenvoegen van storage file \"" + StorageFileBestand +
                        "\" met de storage file update \"" + DeltaStorageFileBestand + "\" faalde " +
                        string.Format("op regel {0} ({1}) uit bestand \"{2}\"", i, lInfo, cMergeInfoBestandsnaam), e);
                }
                if (Voortgang != null)
                {
                    Voortgang(i + 1, lMergeInfo.Count);
                }
            }
            lSourceStorageFile.Sluit();
            lDestinationStorageFile.Sluit();
        }

        private static void KopieerFile(DhFs FsVan, DhFs FsNaar, string Pad)
        {
            System.IO.MemoryStream lMemoryStream = FsVan.GeefFileAlsMemoryStream(Pad);
            
            // Only paths with a backslash have a parent folder; for "sub\a.txt" GetDirectoryName
            // yields "sub", which is created in the target when absent, before the stream is
            // written.
            if (Pad.Contains(@"\"))
            {
                string lPad = System.IO.Path.GetDirectoryName(Pad);
                if (!FsNaar.BestaatDirectory(lPad))
                {
                    FsNaar.MaakDirectory(lPad);
                }
            }
            FsNaar.SchrijfStream(lMemoryStream, Pad);
            lMemoryStream.Close();
        }
        #endregion

    }
}
