/*
 * Keeps a list of reference entries, each a WebGL string plus a geometry serialized to bytes,
 * behind a lazily created global instance. Geometries go to and from bytes through their own Write
 * and Read methods. Two geometries count as equal when their BoomViewerInfo text matches once
 * GUIDs are removed. In control mode, entries are handed out in order, and problems are reported
 * through MetriekenManager.Log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using DhGeometrie;

namespace CylaZo.Performance
{
    public class ReferentieData
    {
        public String WebGL;
        public Byte[] DHG;
    }

    public class NullReferentieLogger
    {
    }

    public class ReferentieLogger
    {
        private List<ReferentieData> m_Data = new List<ReferentieData>();

        private static ReferentieLogger ms_GlobaleReferentieLogger = null;

        /// <summary>
        /// -1 means control mode is off; ActiveerControleMode resets it to 0 so PopReferentieData
        /// starts at the first entry.
        /// </summary>
        private int m_ControleIndex = -1;

        public static ReferentieLogger Instantie
        {
            get
            {
                // Created on first access; assigning null through the setter makes the next read
                // create a fresh logger.
                if (ms_GlobaleReferentieLogger == null)
                {
                    ms_GlobaleReferentieLogger = new ReferentieLogger();
                }

                return ms_GlobaleReferentieLogger;
            }
            set
            {
                ms_GlobaleReferentieLogger = value;
            }
        }

        private static DhGeGeometrie BytesToDhGeometrie(Byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    DhGeGeometrie geometrie = new DhGeGeometrie();
                    // Read must consume exactly the layout that Write produces in
                    // DhGeometrieToBytes.
                    geometrie.Read(reader);
                    return geometrie;
                }
            }
        }

        private static Byte[] DhGeometrieToBytes(DhGeGeometrie geometrie)
        {
            if (geometrie != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                        geometrie.Write(writer);
                        return stream.ToArray();
                    }
                }
            }

            // A null geometry gives null bytes rather than an empty array.
            return null;
        }

        private static void Fout(String s)
        {
            MetriekenManager.Log(s);
        }

        private String RemoveGUIDs(String s)
        {
            // Drops IDs in the 8-4-4-4-12 hex form, in either letter case, so geometries that
            // differ only in generated identifiers compare equal.
            return Regex.Replace(s, @"\b[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}\b", "", RegexOptions.IgnoreCase);
        }

        private Boolean ControleerGeometrie(DhGeGeometrie geometrieLinks, DhGeGeometrie geometrieRechts)
        {
            String rechts = RemoveGUIDs(geometrieLinks.BoomViewerInfo);
            String links = RemoveGUIDs(geometrieRechts.BoomViewerInfo);

            if (rechts == links)
            {
                return true;
            }

            return false;
        }

        private ReferentieData PopReferentieData()
        {
            // With two entries, calls return entry 0 and then entry 1, after which every further
            // call logs and returns null.
            if (m_ControleIndex >= m_Data.Count)
            {
                Fout("Geen data meer om te controleren");
                return null;
            }

            ReferentieData data = m_Data[m_ControleIndex];
            m_ControleIndex++;
            return data;
        }

        internal void ActiveerControleMode()
        {
            m_ControleIndex = 0;
        }
    }
}
