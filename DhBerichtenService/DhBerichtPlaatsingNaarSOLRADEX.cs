/*
 * Sets the SOLRADEX receiver and serialises a default layer name and two placement option flags
 * after the CAD placement data.
 */
using System;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using System.IO;

namespace DhBerichtenService
{
    /// <summary>
    /// Placement order for the SOLRADEX application. Its three fields come after all the CAD fields.
    /// </summary>
    [Guid("C80B9C27-C47A-414D-BB4E-13D5319F1320")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtPlaatsingNaarSOLRADEX : DhBerichtPlaatsingNaarCAD, IDhBerichtPlaatsingNaarSOLRADEX
    {
        public string PlaatsingsLaagDefault { get; set; }   
        public bool PlaatsoptieSOLRADEXLijnvormig { get; set; }
        public bool PlaatsoptieSOLRADEXSymbool { get; set; }

        public DhBerichtPlaatsingNaarSOLRADEX()
        {
            // Overwrites the DhOnbekend receiver set by DhBerichtDBBNaarApplicatie, whose
            // constructor runs first.
            Ontvanger = ePostAdres.DhSOLRADEX;
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            // A null default layer is written as an empty string, so Read never restores null
            // here; the two flags follow as one byte each.
            Bestand.Write(PlaatsingsLaagDefault ?? "" );
            Bestand.Write(PlaatsoptieSOLRADEXLijnvormig);
            Bestand.Write(PlaatsoptieSOLRADEXSymbool);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            PlaatsingsLaagDefault = Bestand.ReadString();
            PlaatsoptieSOLRADEXLijnvormig = Bestand.ReadBoolean();
            PlaatsoptieSOLRADEXSymbool = Bestand.ReadBoolean();
        }

    }
}
