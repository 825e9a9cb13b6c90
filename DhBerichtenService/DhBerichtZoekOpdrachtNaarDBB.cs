/*
 * Search order from an application to the DBB. Write appends its fields after the base fields, and
 * Read takes them back in the same order. The WUID and the search history are byte arrays whose
 * setters never store null. Each also has a string form and a DhByteArray form. The search terms
 * and part-object guids have add, count and index accessors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBerichtenService;

namespace DhBerichtenService
{
    /// <summary>
    /// Search order from an application to the DBB: search terms, or the part-object guids or the
    /// WUID of an earlier result with its search history.
    /// </summary>
    [Guid("1E90AE01-C198-43F2-8F20-21B65C39D6D8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtZoekOpdrachtNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtZoekOpdrachtNaarDBB
    {
        /// <summary>
        /// Both arrays start empty so Write always writes a length.
        /// </summary>
        private byte[] mWUID = new byte[0];
        private byte[] mZoekgeschiedenis = new byte[0];

        public bool ZoekOpdrachtViaNlSfb { get; set; }
        public bool ZoektermAlleenTonen { get; set; }
        [ComVisible(false)]
        public List<string> Zoektermen { get; set; }
        public DhBasisGuidLijst DeelObjectGuids { get; set; }

        public DhBerichtZoekOpdrachtNaarDBB()
        {
            // Both lists exist from construction, and Read replaces them with new ones.
            Zoektermen = new List<string>();
            DeelObjectGuids = new DhBasisGuidLijst();
        }

        /// <summary>
        /// Stream layout after the base: WUID and search history (each Int32 length and bytes), the
        /// two flags, Int32 count and the terms, then the guid list.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            // For example, one WUID of 16 bytes and two terms give Int32 16, the 16 bytes, then
            // the history, the two flags, Int32 2 and the two strings, followed by the guid list.
            base.Write(Bestand);
            Bestand.Write(mWUID.Length);
            Bestand.Write(mWUID);
            Bestand.Write(mZoekgeschiedenis.Length);
            Bestand.Write(mZoekgeschiedenis);
            Bestand.Write(ZoekOpdrachtViaNlSfb);
            Bestand.Write(ZoektermAlleenTonen);
            Bestand.Write(Zoektermen.Count);
            // A null term is written as "", because BinaryWriter cannot write a null string.
            foreach (string zoekterm in Zoektermen)
                Bestand.Write(zoekterm ?? "");
            (DeelObjectGuids ?? new DhBasisGuidLijst()).Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            mWUID = Bestand.ReadBytes(Bestand.ReadInt32());
            mZoekgeschiedenis = Bestand.ReadBytes(Bestand.ReadInt32());
            ZoekOpdrachtViaNlSfb = Bestand.ReadBoolean();
            ZoektermAlleenTonen = Bestand.ReadBoolean();
            // The Int32 count tells how many strings follow. A count of 0 leaves the list empty.
            int aantal = Bestand.ReadInt32();
            Zoektermen = new List<string>();
            for (int i = 0; i < aantal; i++)
                Zoektermen.Add(Bestand.ReadString());
            // A fresh guid list reads its own part of the stream, after the terms.
            DeelObjectGuids = new DhBasisGuidLijst();
            DeelObjectGuids.Read(Bestand);
        }

        public void VoegZoektermToe(string zoekterm)
        {
            Zoektermen.Add(zoekterm);
        }

        public int AantalZoektermen()
        {
            return Zoektermen.Count;
        }

        public string Zoekterm(int index)
        {
            return Zoektermen[index];
        }

        public void VoegDeelObjectGuidToe(string ObjectGuid)
        {
            // new Guid throws a FormatException when the text is not a valid guid.
            DeelObjectGuids.Add(new Guid(ObjectGuid));
        }

        public int AantalDeelObjectGuids()
        {
            // A null guid list counts as zero guids.
            return DeelObjectGuids == null ? 0 : DeelObjectGuids.Count;
        }

        public string DeelObjectGuidAlsString(int index)
        {
            // Guid.ToString gives the hyphenated 32-digit form.
            return DeelObjectGuids[index].ToString();
        }

        public DhByteArray GeefWUIDAlsByteArray()
        {
            DhByteArray ret = new DhByteArray();
            ret.AddRange(mWUID);
            return ret;
        }

        /// <summary>
        /// Rebuilds the WUID at the size of the given DhByteArray and copies it byte by byte.
        /// </summary>
        public void ZetWUIDAlsByteArray(DhByteArray waarde)
        {
            mWUID = new byte[waarde.Count];
            for (int i = 0; i < waarde.Count; i++)
                mWUID[i] = waarde[i];
        }

        public DhByteArray GeefZoekgeschiedenisAlsByteArray()
        {
            DhByteArray ret = new DhByteArray();
            ret.AddRange(mZoekgeschiedenis);
            return ret;
        }

        public void ZetZoekgeschiedenisAlsByteArray(DhByteArray waarde)
        {
            mZoekgeschiedenis = new byte[waarde.Count];
            for (int i = 0; i < waarde.Count; i++)
                mZoekgeschiedenis[i] = waarde[i];
        }

        /// <summary>
        /// The setter turns null into an empty array, as the other byte setters do.
        /// </summary>
        public byte[] WUID
        {
            get { return mWUID; }
            set { mWUID = value ?? new byte[0]; }
        }

        public string WUIDAlsString
        {
            get { return DhWaarde.WuidCompactNaarString(mWUID); }
            // The string form is converted by DhWaarde to the compact bytes and back; null clears
            // the WUID.
            set { mWUID = value == null ? new byte[0] : DhWaarde.WuidStringNaarCompact(value); }
        }

        public byte[] Zoekgeschiedenis
        {
            get { return mZoekgeschiedenis; }
            set { mZoekgeschiedenis = value ?? new byte[0]; }
        }

        /// <summary>
        /// ASCII, as in DhBerichtPlaatsingNaarApplicatie.
        /// </summary>
        public string ZoekgeschiedenisAlsString
        {
            // ASCII decoding turns bytes above 127 into '?', and the setter encodes characters
            // outside ASCII as '?'.
            get { return System.Text.Encoding.ASCII.GetString(mZoekgeschiedenis); }
            set { mZoekgeschiedenis = value == null ? new byte[0] : System.Text.Encoding.ASCII.GetBytes(value); }
        }
    }
}
