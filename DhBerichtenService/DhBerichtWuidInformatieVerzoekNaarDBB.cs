/*
 * Carries a WUID with a list of WUID information entries, a timestamp and a checksum. Write and
 * Read share one order: base fields, the WUID as a string, the entry count, each entry in the
 * format of DhWuidInformatie, then two 8-byte integers. The WUID is stored as compact bytes, and
 * the byte-array, raw-array and string accessors all read and replace it.
 */
using LorsaLin;
using IDhBerichtenService;

using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DhBerichtenService
{
    [Guid("F8AEBAEF-B23C-4A93-B505-338A97FBD1A6")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtWuidInformatieVerzoekNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtWuidInformatieVerzoekNaarDBB
    {
        byte[] mWUID = new byte[0];

        [ComVisible(false)]
        public List<IDhWuidInformatie> WuidsMetInformatie { get; set; }
        public long Timestamp { get; set; }
        public long Checksum { get; set; }

        public DhBerichtWuidInformatieVerzoekNaarDBB()
        {
            WuidsMetInformatie = new List<IDhWuidInformatie>();
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);

            // The string form comes from DhWaarde.WuidCompactNaarString; Read converts it back
            // through the WUIDAlsString setter.
            Bestand.Write(WUIDAlsString);

            Bestand.Write(WuidsMetInformatie.Count);

            // Each entry is cast to DhWuidInformatie to reach its Write, so every entry must be
            // that class and not merely an IDhWuidInformatie.
            foreach (var wuidInformatie in WuidsMetInformatie)
            {
                ((DhWuidInformatie)wuidInformatie).Write(Bestand);
            }

            // Both values are written as they are after the entries; nothing here computes or
            // checks them.
            Bestand.Write(Timestamp);
            Bestand.Write(Checksum);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);

            WUIDAlsString = Bestand.ReadString();

            int aantalWuidInformatieObjecten = Bestand.ReadInt32();

            // The list is replaced, not appended to, and every entry comes back as a
            // DhWuidInformatie.
            WuidsMetInformatie = new List<IDhWuidInformatie>();
            for (int i = 0; i < aantalWuidInformatieObjecten; i++)
            {
                DhWuidInformatie wuidInformatie = new DhWuidInformatie();
                wuidInformatie.Read(Bestand);
                WuidsMetInformatie.Add(wuidInformatie);
            }

            Timestamp = Bestand.ReadInt64();
            Checksum = Bestand.ReadInt64();
        }

        public void VoegWuidInformatieToe(IDhWuidInformatie WuidInformatie)
        {
            WuidsMetInformatie.Add(WuidInformatie);
        }

        public int AantalWuidsMetInformatie()
        {
            return WuidsMetInformatie.Count;
        }

        public IDhWuidInformatie GeefWuidInformatie(int n)
        {
            // Indexes outside 0 to count minus one yield null.
            if (n < 0 || n >= AantalWuidsMetInformatie())
            {
                return null;
            }
            else
            {
                return WuidsMetInformatie[n];
            }
        }

        public DhByteArray GeefWUIDAlsByteArray()
        {
            DhByteArray ret = new DhByteArray();
            ret.AddRange(mWUID);
            return ret;
        }

        public void ZetWUIDAlsByteArray(DhByteArray waarde)
        {
            // A new array of the same length is filled byte by byte, so the message does not share
            // storage with the passed collection.
            mWUID = new byte[waarde.Count];

            for (int i = 0; i < waarde.Count; i++)
            {
                mWUID[i] = waarde[i];
            }
        }

        public byte[] WUID
        {
            get { return mWUID; }
            set { mWUID = value ?? new byte[0]; }
        }

        public string WUIDAlsString
        {
            get { return DhWaarde.WuidCompactNaarString(mWUID); }
            set { mWUID = value == null ? new byte[0] : DhWaarde.WuidStringNaarCompact(value); }
        }
    }
}
