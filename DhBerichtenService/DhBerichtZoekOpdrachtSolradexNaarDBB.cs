/*
 * Adds one Int32 free-drawing index to the DBB search order, written after all base fields and
 * read back from the same position, so Write and Read must keep that order.
 */
using System.IO;
using System.Runtime.InteropServices;
using IDhBerichtenService;

namespace DhBerichtenService
{
    /// <summary>
    /// Search order from SOLRADEX; adds the free-drawing index, written after the search fields.
    /// </summary>
    [Guid("D97D0F8C-6379-4F23-A652-F014D9FE23FC")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtZoekOpdrachtSolradexNaarDBB : DhBerichtZoekOpdrachtNaarDBB, IDhBerichtZoekOpdrachtSolradexNaarDBB
    {
        public int VrijTekenenIndex { get; set; }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            Bestand.Write(VrijTekenenIndex);
        }

        public override void Read(BinaryReader Bestand)
        {
            // The base fields are read first so the stream sits at the four bytes Write appended
            // for the index.
            base.Read(Bestand);
            VrijTekenenIndex = Bestand.ReadInt32();
        }
    }
}
