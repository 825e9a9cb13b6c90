/*
 * Describes an application-to-DBB request that carries a BoId, a GrondstofId and part-object
 * identifiers. The part identifiers are added one at a time as strings through
 * VoegDeelObjectGuidToe, while the other two are typed Guid properties.
 */
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace IDhBerichtenService
{
    [Guid("DCFF22C8-DE68-40ED-9939-A8E89C0ACD1B")]
    public interface IDhBerichtAfbeeldstijlVerzoekNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        void VoegDeelObjectGuidToe(string ObjectGuid);
        Guid BoId { get; set; }
        Guid GrondstofId { get; set; }
    }
}
