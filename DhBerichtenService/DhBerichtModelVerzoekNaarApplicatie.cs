/*
 * Carries a single file name after the base message fields. A null name is sent as an empty string
 * because BinaryWriter.Write(string) does not accept null, so Read yields empty text in that case.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using IDhBerichtenService;

namespace DhBerichtenService
{
    [Guid("4E67107C-03D8-4F92-BE71-A1DBA1B7E23B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtModelVerzoekNaarApplicatie : DhBerichtDBBNaarApplicatie, IDhBerichtModelVerzoekNaarApplicatie
    {
        public string Bestandsnaam { get; set; }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);

            Bestand.Write(Bestandsnaam ?? "");
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);

            Bestandsnaam = Bestand.ReadString();
        }
    }
}
