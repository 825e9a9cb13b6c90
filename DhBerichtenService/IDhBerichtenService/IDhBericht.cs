/*
 * Declares the members all messages share: sender and receiver addresses, a session GUID, a plain
 * send, and a send that waits and returns a message.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using DhBerichtenService;

namespace IDhBerichtenService
{
    [Guid("436C103C-A961-45B5-B953-39DE4A1F8AF0")]
    public interface IDhBericht
    {
        ePostAdres Afzender { get; set; }
        ePostAdres Ontvanger { get; set; }
        Guid SessieID { get; set; }
        bool Verstuur();
        IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
    }
}
