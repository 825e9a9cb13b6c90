/*
 * Carries a request with one WUID, a list of property names, a timestamp and a checksum. The WUID
 * is kept as compact bytes but travels as its string form. The names follow as a count and
 * strings, then the two 8-byte integers. Read rebuilds the list from scratch, and the byte, array
 * and string accessors all read and replace the same stored array.
 */
using LorsaLin;
using IDhBerichtenService;

using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DhBerichtenService
{
    [Guid("FD342AB3-34F4-436D-BE4D-EEC324D42EB6")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtEigenschapVerzoekNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtEigenschapVerzoekNaarDBB
    {
        /// <summary>
        /// Starts empty so the string and byte accessors have an array to work on before anything
        /// is assigned.
        /// </summary>
        byte[] mWUID = new byte[0];

        [ComVisible(false)]
        public List<string> Eigenschappen { get; set; }
        public long Timestamp { get; set; }
        public long Checksum { get; set; }

        public DhBerichtEigenschapVerzoekNaarDBB()
        {
            Eigenschappen = new List<string>();
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);

            // The text comes from DhWaarde.WuidCompactNaarString, so the stream holds the string
            // form. Read turns it back into bytes through the WUIDAlsString setter.
            Bestand.Write(WUIDAlsString);
            
            Bestand.Write(Eigenschappen.Count);
            foreach (var eigenschap in Eigenschappen)
            {
                Bestand.Write(eigenschap);
            }
			
            Bestand.Write(Timestamp);
            Bestand.Write(Checksum);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);

            WUIDAlsString = Bestand.ReadString();
            
            int aantalEigenschappen = Bestand.ReadInt32();
            Eigenschappen = new List<string>();
            for (int i = 0; i < aantalEigenschappen; i++)
            {
                Eigenschappen.Add(Bestand.ReadString());
            }

            Timestamp = Bestand.ReadInt64();
            Checksum = Bestand.ReadInt64();
        }

        public void VoegEigenschapToe(string Eigenschap)
        {
            Eigenschappen.Add(Eigenschap);
        }

        public int AantalEigenschappen()
        {
            return Eigenschappen.Count;
        }

        public string GeefEigenschap(int n)
        {
            // Out-of-range indexes give null instead of an exception: with three names, n = 3 and
            // n = -1 both return null.
            if (n < 0 || n >= AantalEigenschappen())
            {
                return null;
            }
            else
            {
                return Eigenschappen[n];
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
            // The bytes are copied into a fresh array, so later changes to the passed collection
            // do not reach the message.
            mWUID = new byte[waarde.Count];

            for (int i = 0; i < waarde.Count; i++)
            {
                mWUID[i] = waarde[i];
            }
        }

        public byte[] WUID
        {
            // Returns the stored array itself, so changing its bytes changes the message.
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
