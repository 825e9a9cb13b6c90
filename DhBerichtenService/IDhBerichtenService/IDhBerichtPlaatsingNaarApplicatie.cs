/*
 * Describes the DBB-to-application placement message: a description plus a WUID and a search
 * history. Each of the latter two is available as byte[], as a string, and as a DhByteArray
 * through a get and set method pair. The KnaakBaak and CAD placement interfaces build on it.
 */
using LorsaLin;
using DhBerichtenService;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    [Guid("1923D443-38E7-4717-8F7F-599338DC30F6")]
    public interface IDhBerichtPlaatsingNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        string Omschrijving { get; set; }

        byte[] WUID { get; set; }
        string WUIDAlsString { get; set; }
        DhByteArray GeefWUIDAlsByteArray();
        void ZetWUIDAlsByteArray(DhByteArray waarde);

        byte[] Zoekgeschiedenis { get; set; }
        string ZoekgeschiedenisAlsString { get; set; }
        DhByteArray GeefZoekgeschiedenisAlsByteArray();
        void ZetZoekgeschiedenisAlsByteArray(DhByteArray waarde);

    }
}
