/*
 * Describes the KnaakBaak placement message, which adds only Inhoud. Unlike on the CAD placement
 * interface, Inhoud here is a plain string rather than a DhGeInhoud.
 */
using LorsaLin;
using DhBerichtenService;
using System;
using System.Runtime.CompilerServices;

namespace IDhBerichtenService
{
    [System.Runtime.InteropServices.Guid("847D23AE-1E36-4473-8902-C378E884D7E8")]
    public interface IDhBerichtPlaatsingNaarKnaakbaak : IDhBerichtPlaatsingNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        string Inhoud { get; set; }
    }
}
