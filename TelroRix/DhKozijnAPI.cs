using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using TorleVel;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// De ingang van de kozijn API (TA-Kozijn) voor andere onderdelen; het werk gebeurt in een DhKozijnAPISessie.
    /// </summary>
    public static class DhKozijnAPI
    {
        /// <summary>
        /// Kleurt de geometrie per kozijnkleurgroep en slaat de kleuren op in de instantie.
        /// </summary>
        public static bool ZetKleuren(DhKozijnProfielKleur teZettenKleuren, DhGeGeometrie geometrie, DhInstantie instantie)
        {
            return DhKozijnAPISessie.ZetKleuren(teZettenKleuren, geometrie, instantie);
        }

        /// <summary>
        /// Opent het kozijn van de instantie in een API sessie op het gebouwmodel en geeft de namen van het glas dat in de serie past.
        /// </summary>
        public static List<string> DoeEenTestGlas(DhInstantie kozijn, DhGebouwModel.DhGebouwModel gebouwModel)
        {
            IDhKozijnUser gebruiker = DhKozijnSessieFactory.Huidig().GebruikerInstellingen;
            var sessie = new DhKozijnAPISessie(gebouwModel);
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
            sessie.ZetUserInstellingen(gebruiker);
            sessie.StartZoekSessie();
            try
            {
                sessie.StartSessie(kozijn, false);
                var glas = new List<DhKozijnInbouwElementPlaat>();
                sessie.GeefMogelijkGlas(ref glas);
                return glas.Select(g => g.Naam).ToList();
            }
            finally
            {
                sessie.SluitZoekSessie();
            }
        }

        /// <summary>
        /// Kleurt het hele kozijn in de kleur die de instantie draagt (item "kleur"); false zonder kleur of zonder gekleurde delen.
        /// </summary>
        public static bool DoeEenKleurTest(DhInstantie kozijn)
        {
            var kleur = kozijn?.Items["kleur"]?.Waarde as DhKleurverwijzing;
            if (kleur == null || DhKleurverwijzing.IsEmptyOrDisconnected(kleur)) { return false; }
            return new DhKozijnAPISessie().ZetKleuren(new DhKozijnProfielKleur(kleur), kozijn);
        }
    }
}
