/*
 * Holds one object's WUID as compact bytes, its properties and an error text, and moves them
 * through a binary stream. Write puts out the WUID as text, then the error text, a count and each
 * property in turn; Read expects exactly that order and rebuilds the list, so the two must change
 * together. The WUID can be set or read as a byte array, as a DhByteArray or as text, and all
 * three forms go through the one field mWUID.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBerichtenService;

namespace DhBerichtenService
{
    /// <summary>
    /// The properties of one object, identified by its WUID, or the error text why there are none.
    /// </summary>
    [Guid("8F83D111-D523-40CD-A20C-0073CAE719A8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhWuidInformatie : IDhWuidInformatie
    {
        /// <summary>
        /// Never null: it starts empty, and every setter turns a null value into an empty array.
        /// </summary>
        byte[] mWUID = new byte[0];

        [ComVisible(false)]
        public List<IDhEigenschap> Eigenschappen { get; set; }
        public string Foutmelding { get; set; }

        public DhWuidInformatie()
        {
            Eigenschappen = new List<IDhEigenschap>();
            Foutmelding = "";
        }

        /// <summary>
        /// Stream layout: identifier string, error text, Int32 count, then each property.
        /// </summary>
        public void Write(BinaryWriter Bestand)
        {
            // The WUID goes out in its string form, so Read gets the bytes back through
            // WuidStringNaarCompact in the WUIDAlsString setter.
            Bestand.Write(WUIDAlsString);
            Bestand.Write(Foutmelding ?? "");
            Bestand.Write(Eigenschappen.Count);
            // Every property must be a DhEigenschap, or the cast throws after part of the record
            // has already been written.
            foreach (var eigenschap in Eigenschappen)
            {
                ((DhEigenschap)eigenschap).Write(Bestand);
            }
        }

        public void Read(BinaryReader Bestand)
        {
            WUIDAlsString = Bestand.ReadString();
            Foutmelding = Bestand.ReadString();
            int aantal = Bestand.ReadInt32();
            // Read replaces the list, so any properties held before it are dropped, and each
            // property read back is a DhEigenschap.
            Eigenschappen = new List<IDhEigenschap>();
            for (int i = 0; i < aantal; i++)
            {
                DhEigenschap eigenschap = new DhEigenschap();
                eigenschap.Read(Bestand);
                Eigenschappen.Add(eigenschap);
            }
        }

        public void VoegEigenschapToe(IDhEigenschap Eigenschap)
        {
            Eigenschappen.Add(Eigenschap);
        }

        public int AantalEigenschappen()
        {
            return Eigenschappen.Count;
        }

        public IDhEigenschap GeefEigenschap(int n)
        {
            // An index outside 0 to count minus one gives null instead of an exception.
            if (n < 0 || n >= AantalEigenschappen())
            {
                return null;
            }
            return Eigenschappen[n];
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
            // The getter hands out the internal array itself, so changing its bytes changes this
            // WUID.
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
