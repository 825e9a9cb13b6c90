using DhBerichtenService;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    /// <summary>
    /// This is an instruction to an application to run control measurements on the named file.
    /// </summary>
    [Guid("258546CD-8F05-49CE-9626-DD4F8A184FBC")]
    public interface IDhBerichtControleOpdrachtNaarApplicatie : IDhBerichtDBBNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);

        // Boodschap met opdracht aan applicatie om meetwaarden voor de geselecteerde eigenschap te ophalen en aan DBB te rapporteren.
        string Bestandsnaam { get; set; }
        DhBerichtControleOpdrachtNaarApplicatie.eControleActie ControleActie { get; set; }
        int AantalMetingen();
        IDhBerichtControleMeting GeefMeting(int n);

        // Member Een aantal DhBerichtControleMeting objecten
        [ComVisible(false)]
        List<IDhBerichtControleMeting> Metingen { get; set; }
        /// <summary>
        /// This takes the concrete DhBerichtControleMeting, while GeefMeting returns the interface
        /// type.
        /// </summary>
        void VoegControleMetingToe(DhBerichtControleMeting meting);
    }
}
