// IDhBerichtEigenschap

using LorsaLin;
using DhBerichtenService;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    /// <summary>
    /// A DBB-to-application message carrying DhEigenschap objects and a Foutmelding string. Its
    /// list is hidden from COM, so COM clients count items with AantalEigenschappen and read each
    /// one with GeefEigenschap.
    /// </summary>
    [Guid("4DF7F75B-30B4-4894-9DED-F2FA4091E5AD")]
    public interface IDhBerichtEigenschappenNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        // Member Een aantal DhEigenschap objecten
        [ComVisible(false)]
        List<DhEigenschap> Eigenschappen { get; set; }
        string Foutmelding { get; set; }
        int AantalEigenschappen();
        DhEigenschap GeefEigenschap(int n);
    }

    /// <summary>
    /// An application-to-DBB measurement result in which MetenGelukt gives the outcome.
    /// DhMeetwaarde items, such as those built by DhBerichtenService.NewDhMeetwaarde, are appended
    /// with VoegMeetWaardeToe because the Meetwaarden list is not visible to COM.
    /// </summary>
    [Guid("8FF32F4C-607B-4096-ACEC-35C4072A5D70")]
    public interface IDhBerichtMeetResultaatNaarDBB : IDhBerichtApplicatieNaarDBB
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        // Antwoord vanuit CAD op MetingOpdracht
        // De map waarin het betreffende 3d modelbestand op CAD staat
        string Bestandsnaam { get; set; }

        // Een aantal DhMeetwaarde objecten met Meetwaarden.
        [ComVisible(false)]
        List<DhMeetwaarde> Meetwaarden { get; set; }
        DhBerichtMeetResultaatNaarDBB.eMetingGelukt MetenGelukt { get; set; }
        void VoegMeetWaardeToe(DhMeetwaarde Meetwaarde);
        /// <summary>
        /// AantalMeetwaardes and GeefMeetwaarde give COM clients indexed read access to the same
        /// hidden list.
        /// </summary>
        int AantalMeetwaardes();
        DhMeetwaarde GeefMeetwaarde(int n);
    }
}
