/*
 * Extends the application placement message with CAD options such as aspect, build status, scale,
 * layer, import flags and content geometry. Inherited members are redeclared first so they keep
 * their place on this COM interface. The ALFA and SOLRADEX placement interfaces extend this one in
 * turn.
 */
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    [Guid("4AD28A2B-3043-43EE-9344-DEF2D89E8584")]
    public interface IDhBerichtPlaatsingNaarCAD : IDhBerichtPlaatsingNaarApplicatie
    {
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
        new DhByteArray GeefWUIDAlsByteArray();
        new DhByteArray GeefZoekgeschiedenisAlsByteArray();
        new string Omschrijving { get; set; }
        new byte[] WUID { get; set; }
        new string WUIDAlsString { get; set; }
        new void ZetWUIDAlsByteArray(DhByteArray waarde);
        new void ZetZoekgeschiedenisAlsByteArray(DhByteArray waarde);
        new byte[] Zoekgeschiedenis { get; set; }
        new string ZoekgeschiedenisAlsString { get; set; }

        int Aspect { get; set; }
        DhBerichtPlaatsingNaarCAD.eBouwStatus Bouwstatus { get; set; }

        bool Forceer { get; set; }
        int GebruikerSmaak { get; set; }
        Guid GrondstofId { get; set; }

        string IFCKlasse { get; set; }
        bool Importeer3DModel { get; set; }
        bool ImporteerMaatlijn { get; set; }
        bool ImporteerTekst { get; set; }

        /// <summary>
        /// Inhoud can be set as a DhGeInhoud, while InhoudAlsBasisObject has only a getter, so
        /// content is written through Inhoud.
        /// </summary>
        DhGeInhoud Inhoud { get; set; }
        DhBasisObject InhoudAlsBasisObject { get; }
        bool IsVrijTekenen { get; set; }

        int ModelIndex { get; set; }

        /// <summary>
        /// PlaatsDirect, PlaatsingsLaag and IFCKlasse also appear on IDhBerichtMeetVerzoekNaarCAD,
        /// so both CAD messages carry them.
        /// </summary>
        bool PlaatsDirect { get; set; }
        string PlaatsingsLaag { get; set; }

        int Schaal { get; set; }
        bool AfdekRoutineDraaienInCAD { get; set; }
        double Plaatsingspunt { get; set; }
        bool PlaatsAlsWuid { get; set; }

    }
}
