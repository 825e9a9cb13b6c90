using System.IO;
using System.Runtime.InteropServices;
using IDhBerichtenService;

namespace DhBerichtenService
{
    /// <summary>
    /// Placement order for the Woordpoort application. Its content is a plain string, written
    /// after all the placement fields.
    /// </summary>
    [Guid("B2BCBC47-B9FA-4C08-9DBC-6CA201F5615B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtPlaatsingNaarWoordpoort : DhBerichtPlaatsingNaarApplicatie, IDhBerichtPlaatsingNaarWoordpoort
    {
        public string Inhoud { get; set; }

        public DhBerichtPlaatsingNaarWoordpoort()
        {
            Ontvanger = ePostAdres.DhWoordPoort;
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(Inhoud ?? "");
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            Inhoud = Bestand.ReadString();
        }
    }
}
