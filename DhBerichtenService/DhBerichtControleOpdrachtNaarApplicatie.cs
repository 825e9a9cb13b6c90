/*
 * Describes a check order sent from DBB to an application: a file name, a list of measurements and
 * the action to perform. Write first lets the base class write its fields, then the file name, the
 * measurement count, each measurement via DhBerichtControleMeting.Write and finally the action as
 * Int32; Read consumes the same sequence and builds a fresh DhBerichtControleMeting per entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using IDhBerichtenService;
namespace DhBerichtenService
{
    [Guid("87EE7551-8952-43D5-91CB-6E240689C1FB")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtControleOpdrachtNaarApplicatie : DhBerichtDBBNaarApplicatie, IDhBerichtControleOpdrachtNaarApplicatie
    {
        [Guid("A1CF7310-42D7-4D39-8A1C-27EA2EF15E1C")]
        public enum eControleActie {
            DhControleren,                    // controleren op grondstoffen en relaties
            DhControlerenNaImporteren,        // controleren op grondstoffen en relaties na import van een IFC bestand. PAIDS is dan leeg
            DhOplichten,                      // controleren op grondstoffen en planfases
            DhVerwijderen,                    // Verwijder de planfase met het PAID in PAIDs
            STARTGEBOUWMODEL_EXPORT, EXPORT_BC, SELECTEER_ELEMENT_IN_MODEL
        };

        public string           Bestandsnaam { get; set; }
        public eControleActie   ControleActie { get; set; }

        List<IDhBerichtControleMeting>    mMetingen;

        public DhBerichtControleOpdrachtNaarApplicatie()
        {
            this.mMetingen = new List<IDhBerichtControleMeting>();
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(Bestandsnaam ?? "");
            Bestand.Write(this.mMetingen.Count);
            // The foreach casts each entry to DhBerichtControleMeting, so any other
            // IDhBerichtControleMeting implementation placed in the list makes Write throw
            // InvalidCastException.
            foreach (DhBerichtControleMeting meting in this.mMetingen)
                meting.Write(Bestand);
            Bestand.Write((int)ControleActie);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            this.Bestandsnaam = Bestand.ReadString();
            Int32 aantal = Bestand.ReadInt32();
            // Unlike DhBerichtControleMeting.Read, this replaces the list, so measurements already
            // on the instance are dropped.
            this.mMetingen = new List<IDhBerichtControleMeting>();
            for (Int32 i = 0; i < aantal; i++)
            {
                DhBerichtControleMeting meting = new DhBerichtControleMeting();
                meting.Read(Bestand);
                mMetingen.Add(meting);
            }
            
            this.ControleActie = (DhBerichtControleOpdrachtNaarApplicatie.eControleActie)Bestand.ReadInt32();
        }

        public List<IDhBerichtControleMeting> Metingen
        {
            get { return this.mMetingen; }
            // The setter keeps the caller's list itself, so later changes the caller makes to that
            // list show up in this message.
            set { this.mMetingen = value; }
        }

        /// <summary>
        /// Accepts only the concrete class, which matches the cast Write performs on every entry.
        /// </summary>
        public void VoegControleMetingToe(DhBerichtControleMeting meting)
        {
            this.mMetingen.Add(meting);
        }

        public int AantalMetingen()
        {
            return this.mMetingen.Count;
        }

        public IDhBerichtControleMeting GeefMeting(int n)
        {
            return this.mMetingen[n];
        }
    }
}
