/*
 * Extends the measurement request with CAD parameters: geometric content, direct placement, target
 * layer, measure action, instance name and IFC class. These fields follow those of
 * DhBerichtMeetVerzoekNaarApplicatie in the stream, and Read must mirror Write exactly.
 */
using System;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using DhGeometrie;
using LorsaLin;
using System.IO;

namespace DhBerichtenService
{
    [Guid("7F36CB12-C09C-42B4-9F9D-C8C77E40B6D1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtMeetVerzoekNaarCAD : DhBerichtMeetVerzoekNaarApplicatie, IDhBerichtMeetVerzoekNaarCAD
    {
        [Guid("9B43AF6F-66E9-4B6A-846A-B861561592BE")]
        public enum eMeetActie
        {
            DhSelecteren = 0,           // Tijdens tekenen selecteren
            DhVrijTekenen = 1,          // Tijdens vrij tekenen. bvb wand/plaat
            DhImporteerStart = 2,       // Server wordt ter beschikking gesteld en als het goed is gaat aanroepende applicatie importeren
            DhImporteerVervolg = 3      // Server is beschikbaar, melden aan DBB zodradat het importeren is voltooid middels IDhApplicatie.MeetResultaatTerugmelden
        }

        // Groep MeetParameters
        public DhGeInhoud Inhoud { get; set; }
        public bool PlaatsDirect { get; set; }
        public string PlaatsingsLaag { get; set; }
        public eMeetActie MeetActie { get; set; }
        public string InstantieNaam { get; set; }
        public string IFCKlasse { get; set; }

        public DhBerichtMeetVerzoekNaarCAD()
        {
            // Starts with an empty content object, so Inhoud is non-null unless a caller clears
            // it.
            Inhoud = new DhGeInhoud();
        }
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            // A presence flag precedes the content, so a null Inhoud costs one byte and no content
            // bytes.
            Bestand.Write(Inhoud != null);
            if (Inhoud != null)
                ((DhBasisObject)Inhoud).Write(Bestand);
            Bestand.Write(PlaatsDirect);
            Bestand.Write(PlaatsingsLaag ?? "");
            // The explicit enum values 0 to 3 are what is written.
            Bestand.Write((int)this.MeetActie);
            Bestand.Write(InstantieNaam ?? "");
            Bestand.Write(IFCKlasse ?? "");
        }
        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            // When the flag is false the existing Inhoud is kept, so a message written with null
            // content reads back with the constructor's empty DhGeInhoud rather than null.
            if (Bestand.ReadBoolean())
            {
                Inhoud = new DhGeInhoud();
                ((DhBasisObject)Inhoud).Read(Bestand);
            }
            PlaatsDirect = Bestand.ReadBoolean();
            PlaatsingsLaag = Bestand.ReadString();
            MeetActie = (DhBerichtMeetVerzoekNaarCAD.eMeetActie)Bestand.ReadInt32();
            InstantieNaam = Bestand.ReadString();
            IFCKlasse = Bestand.ReadString();
        }
    }
}
