// IDhBerichtModel

using DhBerichtenService;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    // Onderstaande zijn eenvoudige sjablonen die je kunt gebruiken om iets te sturen
    [Guid("2DA2DD88-43F5-4240-A047-EBC206A5A93B")]
    public interface IDhBerichtModelNaarDBB : IDhBericht
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }

        // De verwachte member Een aantal modelObjecten bericht
        [ComVisible(false)]
        List<IDhModelObject> Objecten { get; set; }
        void VoegObjectToe(IDhModelObject Meetwaarde);
        /// <summary>
        /// ouder and kind are integers that refer to objects in Objecten.
        /// </summary>
        void RelateerObjecten(int ouder, int kind);
        new bool Verstuur();
    }

    // Model bericht voor applicatie
    [Guid("CA306A02-0F92-421B-AE2C-58B88E43BE72")]
    public interface IDhBerichtModelVerzoekNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        // Opdracht aan applicatie om modelinformatie voor de geselecteerde omgeving op te halen en aan DBB te rapporteren.
        string Bestandsnaam { get; set; }
    }
}
