// IDhBerichtPlaatsingNaarSOLRADEX

using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    /// <summary>
    /// This extends the CAD placement message with SOLRADEX-only options. All inherited members are
    /// redeclared so they show on this COM interface.
    /// </summary>
    [Guid("E0ADD472-C8DA-41A9-907A-265ADFC2733D")]
    public interface IDhBerichtPlaatsingNaarSOLRADEX : IDhBerichtPlaatsingNaarCAD
    {
        /// <summary>
        /// The redeclared list follows IDhBerichtPlaatsingNaarCAD up to Schaal but leaves out
        /// PlaatsDirect, AfdekRoutineDraaienInCAD and Plaatsingspunt, which COM clients reach
        /// through the CAD interface.
        /// </summary>
        new ePostAdres Afzender { get; set; }
        new ePostAdres Ontvanger { get; set; }
        new Guid SessieID { get; set; }
        new bool Verstuur();
        new IDhBericht VerstuurEnWachtOpAntwoord(IntPtr handleVanDePostbus, ePostAdres wieVervangenWe);
        /// <summary>
        /// These Geef and Zet pairs expose WUID and Zoekgeschiedenis as DhByteArray next to the
        /// byte[] and string properties, giving three views of each value.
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
        /// <summary>
        /// Inhoud is settable, while InhoudAlsBasisObject has only a getter.
        /// </summary>
        new DhGeInhoud Inhoud { get; set; }
        new DhBasisObject InhoudAlsBasisObject { get; }
        new bool IsVrijTekenen { get; set; }
        new int ModelIndex { get; set; }
        new string PlaatsingsLaag { get; set; }
        new int Schaal { get; set; }

        /// <summary>
        /// PlaatsingsLaagDefault sits beside the inherited PlaatsingsLaag. The two SOLRADEX placement
        /// options each have their own flag.
        /// </summary>
        string PlaatsingsLaagDefault { get; set; }
        /// <summary>
        /// PlaatsAlsWuid is also declared on IDhBerichtPlaatsingNaarCAD. Declaring it here hides
        /// that member, and one public property on an implementing class satisfies both.
        /// </summary>
        bool PlaatsAlsWuid { get; set; }
        /// <summary>
        /// The two option flags are independent booleans, and nothing in this interface keeps them
        /// from being set together.
        /// </summary>
        bool PlaatsoptieSOLRADEXLijnvormig { get; set; }
        bool PlaatsoptieSOLRADEXSymbool { get; set; }
    }
}
