/*
 * Carries a WUID and an error text. Unlike the request messages, this one sends the WUID as raw
 * bytes with a length prefix instead of as a string, and the error text follows it. The accessors
 * share the one stored byte array.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using LorsaLin;
using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("52A1F1D4-A6A1-49F9-9AA9-3B4BA2C3C0E8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtWuidNaarApplicatie : DhBerichtDBBNaarApplicatie, IDhBerichtWuidNaarApplicatie
    {
        byte[] mWUID;
        string mFoutmelding;

        public DhBerichtWuidNaarApplicatie()
        {
            // mWUID starts empty, so Write sends a length prefix of 0 and no bytes; the error text
            // also starts empty.
            mWUID = new byte[0];
            mFoutmelding = "";
        }

        /// <summary>
        /// The bytes are preceded by their Int32 length because BinaryWriter.Write(byte[]) writes
        /// no length of its own. Read depends on that prefix. The error text follows the bytes.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);

            Bestand.Write(mWUID.Length);
            Bestand.Write(mWUID);
            Bestand.Write(mFoutmelding ?? "");
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);

            int aantalWuidBytes = Bestand.ReadInt32();
            // ReadBytes returns fewer bytes than asked if the stream ends early, so the stored
            // WUID can be shorter than the prefix says.
            mWUID = Bestand.ReadBytes(aantalWuidBytes);
            mFoutmelding = Bestand.ReadString();
        }

        public DhByteArray GeefWUIDAlsByteArray()
        {
            DhByteArray ret = new DhByteArray();
            ret.AddRange(mWUID);
            return ret;
        }

        public void ZetWUIDAlsByteArray(DhByteArray waarde)
        {
            mWUID = new byte[waarde.Count];

            for (int i = 0; i < waarde.Count; i++)
            {
                mWUID[i] = waarde[i];
            }
        }

        public byte[] WUID
        {
            get { return mWUID; }
            // Null becomes an empty array, so mWUID.Length in Write always has an array to read.
            set { mWUID = value ?? new byte[0]; }
        }

        public string WUIDAlsString
        {
            get { return DhWaarde.WuidCompactNaarString(mWUID); }
            // The string form is converted to compact bytes here, so on the wire this message
            // still carries only bytes.
            set { mWUID = value == null ? new byte[0] : DhWaarde.WuidStringNaarCompact(value); }
        }

        public string Foutmelding
        {
            get
            { return mFoutmelding; }
            set
            { mFoutmelding = value; }
        }
    }
}
