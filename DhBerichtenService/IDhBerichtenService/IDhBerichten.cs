/*
 * Declares the two direction bases, application to DBB and DBB to application, that most message
 * interfaces here derive from. It also declares the property request to DBB and the measurement
 * requests to an application and to CAD. Each interface redeclares the members it inherits so they
 * are part of its own COM layout, placing them ahead of its new members. List members are marked
 * ComVisible(false), so COM clients work through the Voeg, Aantal and Geef methods instead.
 */
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    /// <summary>
    /// Adds no members of its own, and differs from IDhBerichtDBBNaarApplicatie only in its GUID
    /// and in which interfaces derive from it.
    /// </summary>
    [Guid("E8B72E9B-6734-4A5A-8057-92F103861525")]
    public interface IDhBerichtApplicatieNaarDBB : IDhBericht
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
    }

    [Guid("CC020D4A-2B89-4A95-9F8B-797BCA2BBAF7")]
    public interface IDhBerichtDBBNaarApplicatie : IDhBericht
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
    }

    [Guid("532BC4B9-840C-4EA1-89D2-E024881955D8")]
    public interface IDhBerichtEigenschapVerzoekNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        /// <summary>
        /// WUID can be given as byte[], as WUIDAlsString, or through the DhByteArray pair further
        /// down.
        /// </summary>
        byte[] WUID { get; set; }

        string WUIDAlsString { get; set; }


        [ComVisible(false)]
        List<string> Eigenschappen { get; set; }

        /// <summary>
        /// Property names are added one string at a time and read back by index with
        /// AantalEigenschappen and GeefEigenschap.
        /// </summary>
        void VoegEigenschapToe(string Eigenschap);
        int AantalEigenschappen();
        string GeefEigenschap(int n);

        DhByteArray GeefWUIDAlsByteArray();
        void ZetWUIDAlsByteArray(DhByteArray waarde);

        long Timestamp { get; set; }
        long Checksum { get; set; }

    }

    [Guid("9BD50A16-62CF-4656-92DA-ED4FC7C7DE9C")]
    public interface IDhBerichtMeetVerzoekNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        bool HeeftEigenSchap();
        bool IsKoppeling { get; set; }
        string TeMetenEigenschap { get; set; }
        DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }
        DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType TeMetenWaardeType { get; set; }
    }

    [Guid("10ACF821-2640-4502-9881-0C7C39265E43")]
    public interface IDhBerichtMeetVerzoekNaarCAD : IDhBerichtMeetVerzoekNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
        new bool HeeftEigenSchap();
        new bool IsKoppeling { get; set; }
        new string TeMetenEigenschap { get; set; }
        new DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }
        new DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType TeMetenWaardeType { get; set; }

        DhGeInhoud Inhoud { get; set; }
        /// <summary>
        /// MeetActie and the fields Inhoud, PlaatsDirect, PlaatsingsLaag, InstantieNaam and
        /// IFCKlasse are what the CAD request adds to the general measurement request.
        /// </summary>
        DhBerichtMeetVerzoekNaarCAD.eMeetActie MeetActie { get; set; }
        bool PlaatsDirect { get; set; }
        string PlaatsingsLaag { get; set; }
        string InstantieNaam { get; set; }
        string IFCKlasse { get; set; }
    }
}
