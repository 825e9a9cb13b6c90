/*
 * Placement order for Knaakbaak: adds a plain-text content string after the application placement
 * fields and sets the receiver; it carries none of the CAD fields.
 */
using System;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using System.IO;
using DorviNo;

namespace DhBerichtenService
{
    [Guid("88A00E85-DDE1-43BD-9B8E-D76A9B92CE32")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtPlaatsingNaarKnaakbaak : DhBerichtPlaatsingNaarApplicatie, IDhBerichtPlaatsingNaarKnaakbaak
    {
        public string Inhoud                                    { get; set; }
        public DhBerichtPlaatsingNaarKnaakbaak()
        {
            Ontvanger = ePostAdres.DhKnaakBaak;
        }
        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            // A null content is sent as an empty string, so it reads back as "".
            Bestand.Write(Inhoud ?? "" );
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            Inhoud = Bestand.ReadString();
        }
    }
}
