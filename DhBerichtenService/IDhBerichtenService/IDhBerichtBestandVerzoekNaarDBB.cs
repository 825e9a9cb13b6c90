/*
 * Describes an application-to-DBB message with two path strings, StoragePad and DoelPad, on top of
 * base members it redeclares so that they also appear on this COM interface.
 */
using LorsaLin;
using DhBerichtenService;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    [Guid("9B32F9A1-413A-4E3D-9E2A-021AAB39DD10")]
    public interface IDhBerichtBestandVerzoekNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        string StoragePad { get; set; }
        string DoelPad { get; set; }
    }
}
