// IDhBerichtPlaatsingNaarAlfa

using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace IDhBerichtenService
{
    /// <summary>
    /// Redeclares the CAD placement members so they appear on this COM interface in the same order
    /// as on IDhBerichtPlaatsingNaarCAD, up to Schaal. PlaatsDirect, AfdekRoutineDraaienInCAD,
    /// Plaatsingspunt and PlaatsAlsWuid are not redeclared, so they are reached through
    /// IDhBerichtPlaatsingNaarCAD.
    /// </summary>
    [Guid("9028357A-6054-4FD0-A1C5-88080124B983")]
    public interface IDhBerichtPlaatsingNaarAlfa : IDhBerichtPlaatsingNaarCAD
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
        /// <summary>
        /// WUID and Zoekgeschiedenis can each be read and written three ways: as byte[], as a
        /// string, and as a DhByteArray through these Geef and Zet methods.
        /// </summary>
        new DhByteArray GeefWUIDAlsByteArray();
        new DhByteArray GeefZoekgeschiedenisAlsByteArray();
        new string Omschrijving { get; set; }
        new byte[] WUID { get; set; }
        new string WUIDAlsString { get; set; }
        new void ZetWUIDAlsByteArray(DhByteArray waarde);
        new void ZetZoekgeschiedenisAlsByteArray(DhByteArray waarde);
        new byte[] Zoekgeschiedenis { get; set; }
        new string ZoekgeschiedenisAlsString { get; set; }
        new int Aspect { get; set; }
        new DhBerichtPlaatsingNaarCAD.eBouwStatus Bouwstatus { get; set; }
        new bool Forceer { get; set; }
        new int GebruikerSmaak { get; set; }
        new Guid GrondstofId { get; set; }
        new string IFCKlasse { get; set; }
        new bool Importeer3DModel { get; set; }
        new bool ImporteerMaatlijn { get; set; }
        new bool ImporteerTekst { get; set; }
        new DhGeInhoud Inhoud { get; set; }
        new DhBasisObject InhoudAlsBasisObject { get; }
        new bool IsVrijTekenen { get; set; }
        new int ModelIndex { get; set; }
        new string PlaatsingsLaag { get; set; }
        new int Schaal { get; set; }

        /// <summary>
        /// PlaatsingsActie is the only member added for ALFA, and its type is nested in
        /// DhBerichtPlaatsingNaarAlfa.
        /// </summary>
        DhBerichtPlaatsingNaarAlfa.eAlfaPlaatsingsActie PlaatsingsActie { get; set; }
    }
}
