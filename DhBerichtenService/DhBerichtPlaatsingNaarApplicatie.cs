/*
 * Base for placement orders from DBB to an application, holding a WUID, a search history and a
 * description. Both byte fields are stored as length-prefixed blocks after the base fields,
 * followed by the description string. The properties and string setters replace nulls with empty
 * values, so Write does not meet a null array through them; the AlsByteArray and AlsString members
 * are alternative views on the same two arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using System.IO;

namespace DhBerichtenService
{
    [Guid("013F9557-A8F4-4C98-A88F-7D9AA1D4467F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtPlaatsingNaarApplicatie : DhBerichtDBBNaarApplicatie, IDhBerichtPlaatsingNaarApplicatie
    {
        /// <summary>
        /// Fields start empty, so a message that never sets them writes zero-length blocks.
        /// </summary>
        private string mOmschrijving = string.Empty;
        private byte[] mZoekgeschiedenis = new byte[0];
        private byte[] mWUID = new byte[0];

        /// <summary>
        /// De inhoud vq het bericht bijwerken
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            DhBericht.LogTrace("DHBERICHTENSERVICE_DHBERICHTPLAATSINGNAARAPPLICATIE_READ", DorviNo.DhDbLogSeverity.TraceBerichten,
                                "base class gelezen");
            // BinaryWriter.Write(byte[]) writes the raw bytes without a length, so the count goes
            // first for Read to know how many to take.
            Bestand.Write(this.mWUID.Length);
            Bestand.Write(this.mWUID);
            Bestand.Write(this.mZoekgeschiedenis.Length);
            Bestand.Write(this.mZoekgeschiedenis);
            Bestand.Write(Omschrijving ?? "");
        }
        /// <summary>
        /// De inhoud lezen
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            Int32 aantal = Bestand.ReadInt32();
            // ReadBytes can return fewer bytes than asked if the stream ends early; the array then
            // holds only what was available.
            this.mWUID = Bestand.ReadBytes(aantal);
            aantal = Bestand.ReadInt32();
            this.mZoekgeschiedenis = Bestand.ReadBytes(aantal);
            Omschrijving = Bestand.ReadString();
        }

        /// <summary>
        /// Waarde van de eigenschap als DhByteArray object retourneren
        /// </summary>
        /// <returns>De retourwaarde</returns>
        public LorsaLin.DhByteArray GeefZoekgeschiedenisAlsByteArray()
        {
            // Returns a new DhByteArray filled from the bytes, so changes to it do not reach the
            // message.
            LorsaLin.DhByteArray waarde = new LorsaLin.DhByteArray();
            waarde.AddRange(mZoekgeschiedenis);
            return waarde;
        }

        /// <summary>
        /// Waarde van de eigenschap bepalen uit een DhByteArray object
        /// </summary>
        /// <param name="waarde">Het object met de nieuwe waarde</param>
        public void ZetZoekgeschiedenisAlsByteArray(LorsaLin.DhByteArray waarde)
        {
            // Copies element by element into a fresh array, so the message does not share storage
            // with the caller's object.
            this.mZoekgeschiedenis = new byte[waarde.Count];
            for (int i = 0; i < waarde.Count; i++)
            {
                this.mZoekgeschiedenis[i] = waarde[i];
            }
        }


        /// <summary>
        /// Waarde van de eigenschap als DhByteArray object retourneren
        /// </summary>
        /// <returns>De retourwaarde</returns>
        public LorsaLin.DhByteArray GeefWUIDAlsByteArray()
        {
            LorsaLin.DhByteArray waarde = new LorsaLin.DhByteArray();
            waarde.AddRange(mWUID);
            return waarde;
        }

        /// <summary>
        /// Waarde van de eigenschap bepalen uit een DhByteArray object
        /// </summary>
        /// <param name="waarde">Het object met de nieuwe waarde</param>
        public void ZetWUIDAlsByteArray(LorsaLin.DhByteArray waarde)
        {
            this.mWUID = new byte[waarde.Count];
            for (int i = 0; i < waarde.Count; i++)
            {
                this.mWUID[i] = waarde[i];
            }
        }


        public string Omschrijving
        {
            get { return this.mOmschrijving; }
            set { this.mOmschrijving = value ?? string.Empty; }
        }
        public byte[] Zoekgeschiedenis
        {
            get { return this.mZoekgeschiedenis; }
            // Unlike the Zet methods, this stores the caller's array as is, so later edits to that
            // array change the message.
            set { this.mZoekgeschiedenis = value ?? new byte[0]; }
        }
        public string ZoekgeschiedenisAlsString
        {
            get
            {
                // ASCII decoding turns every byte above 127 into '?', and the setter turns every
                // non-ASCII character into '?', so such text does not round trip.
                System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                return enc.GetString(this.mZoekgeschiedenis);
            }
            set
            {
                if (value != null)
                {
                    string s = value;
                    System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                    this.mZoekgeschiedenis = enc.GetBytes(s);
                }
                else this.mZoekgeschiedenis = new byte[0];
            }

        }
        public byte[] WUID
        {
            get { return this.mWUID; }
            set { this.mWUID = value ?? new byte[0]; }
        }
        public string WUIDAlsString
        {
            get { return LorsaLin.DhWaarde.WuidCompactNaarString(mWUID); }
            // Conversion in both directions is left to DhWaarde helpers; a null string stores an
            // empty array.
            set { mWUID = (value != null) ? LorsaLin.DhWaarde.WuidStringNaarCompact(value) : new byte[0]; }
        }
    }
}
