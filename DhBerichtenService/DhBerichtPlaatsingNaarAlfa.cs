/*
 * Placement order addressed to ALFA: adds the placement action after all fields of
 * DhBerichtPlaatsingNaarCAD and sets the receiver.
 */
using System;
using System.Runtime.InteropServices;
using IDhBerichtenService;
using System.IO;
using DorviNo;

namespace DhBerichtenService
{
    [Guid("0E1E8450-B1BA-4F88-8272-D817C9037856")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtPlaatsingNaarAlfa : DhBerichtPlaatsingNaarCAD, IDhBerichtPlaatsingNaarAlfa
    {
        [Guid("4F856CA5-8A28-463F-86F5-6ED67271B904")]
        public enum eAlfaPlaatsingsActie {
            DhPlaats,
            DhInvoegen,
            DhStrook,   // i.v.m. plaatsing stroken in Activity; deze mogen niet worden gepoolded
            DhWand,     // ketting plaatsen
            DhVloer     // vlakdeel plaatsen
        };

        public eAlfaPlaatsingsActie PlaatsingsActie { get; set; }

        public DhBerichtPlaatsingNaarAlfa()
        {
            // Runs after the base constructors, which set the receiver to DhOnbekend, so this
            // overwrites it.
            Ontvanger = ePostAdres.DhALFA;
        }

        public override void Write(BinaryWriter Bestand)
        {
            base.Write(Bestand);
            // Written last, so Read takes it only after the whole CAD part has been consumed; the
            // log call in between does not touch the stream.
            Bestand.Write((int)PlaatsingsActie);
        }

        public override void Read(BinaryReader Bestand)
        {
            base.Read(Bestand);
            DhBericht.LogTrace("DHBERICHTENSERVICE_DHBERICHTPLAATSINGNAARALFA_READ", DhDbLogSeverity.TraceBerichten,
              "base class gelezen");
            PlaatsingsActie = (DhBerichtPlaatsingNaarAlfa.eAlfaPlaatsingsActie)Bestand.ReadInt32();
        }
    }
}
