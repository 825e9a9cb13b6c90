/*
 * Turns enum values from Regelgeving.NEN7120Data into Dutch display text, and rounds doubles by
 * the Bijlage J scheme using TabelJ1. Each ToStringNL and ToShortStringNL is a self-contained
 * switch. Listed members get fixed Dutch text, and any other value falls back to the enum's
 * ToString(), which is lowercased for EnergiedragerEnum and WarmteAfgifteEnum and left as written
 * elsewhere. AfrondenVolgensBijlageJ scales a positive number into the band from 10 up to 100
 * while counting powers of ten, picks a table entry through TabelJ1, then undoes the scaling with
 * the same count. The three wrappers at the end only fix its direction argument, and none of the
 * methods share state.
 */
#region using directives
using System;

using Regelgeving.NEN7120Data;
#endregion

namespace Regelgeving.NEN7120
{
    public static partial class Extensions
    {
        /// <summary>
        /// Three members get lowercase Dutch phrases, and everything else, including a number cast
        /// to the enum that has no member, reaches the fallback after the switch.
        /// </summary>
        public static string ToStringNL(this BouwintegratieZonnestroompanelenEnum e)
        {
            switch (e)
            {
                case BouwintegratieZonnestroompanelenEnum.NietGeventileerd: return "niet geventileerd";
                case BouwintegratieZonnestroompanelenEnum.MatigGeventileerd: return "matig geventileerd";
                case BouwintegratieZonnestroompanelenEnum.SterkGeventileerd: return "sterk geventileerd";
            }

            // If a member is added to the enum without a case here, its identifier is shown as is.
            // For example, NietGeventileerd would then read "NietGeventileerd" instead of "niet
            // geventileerd".
            return e.ToString();
        }

        /// <summary>
        /// Same pattern as above: five members map to phrases and the rest fall back to the
        /// identifier.
        /// </summary>
        public static string ToStringNL(this BeschaduwingSituatieEnum e)
        {
            switch (e)
            {
                case BeschaduwingSituatieEnum.ConstanteBelemmering: return "constante belemmering";
                case BeschaduwingSituatieEnum.ConstanteOverstek: return "constante overstek";
                case BeschaduwingSituatieEnum.MeestOngunstig: return "meest ongunstig";
                case BeschaduwingSituatieEnum.MinimaleBelemmering: return "minimale belemmering";
                case BeschaduwingSituatieEnum.VolledigeBelemmering: return "volledige belemmering";
            }

            return e.ToString();
        }

        /// <summary>
        /// Only three members have Dutch text. The comma in "traditioneel, gemengd zwaar" is part
        /// of the display text itself.
        /// </summary>
        public static string ToStringNL(this BouwtypeEnum e)
        {
            switch (e)
            {
                case BouwtypeEnum.TraditioneelGemengdZwaar: return "traditioneel, gemengd zwaar";
                case BouwtypeEnum.GemengdLicht: return "gemengd licht";
                case BouwtypeEnum.VolledigHoutskeletbouw: return "volledig houtskeletbouw";
            }

            return e.ToString();
        }
        /// <summary>
        /// Mixes two ways of building the text. The first three cases derive it from the
        /// identifier, and the other cases return fixed phrases.
        /// </summary>
        public static string ToStringNL(this BrandstofsoortEnum e)
        {
            switch (e)
            {
                // The stacked case labels share one return, so Aardgas becomes "aardgas" through
                // ToLower. Renaming one of these three members therefore also changes its shown
                // text.
                case BrandstofsoortEnum.Aardgas:
                case BrandstofsoortEnum.Diesel:
                case BrandstofsoortEnum.Stookolie:
                    return e.ToString().ToLower();
                case BrandstofsoortEnum.ExterneWarmteLeveringMetKolenOlieGevoed: return "externe warmtelevering met kolen/olie gevoed";
                case BrandstofsoortEnum.HoutLokaal: return "hout, lokaal";
                case BrandstofsoortEnum.BiomassaActiviteitenbesluit: return "biomassa, activiteitenbesluit";
                case BrandstofsoortEnum.BiomassaBijlageO: return "biomassa, bijlage O";
                case BrandstofsoortEnum.BiomassaOverig: return "biomassa, overig";
            }

            return e.ToString();
        }
        /// <summary>
        /// Each CW class gets a hyphen inserted after "CW". CW1plus turns its suffix into a plus
        /// sign, giving "CW-1+".
        /// </summary>
        public static string ToStringNL(this CWklasseEnum e)
        {
            switch (e)
            {
                case CWklasseEnum.CW1: return "CW-1";
                case CWklasseEnum.CW1plus: return "CW-1+";
                case CWklasseEnum.CW2: return "CW-2";
                case CWklasseEnum.CW3: return "CW-3";
                case CWklasseEnum.CW4: return "CW-4";
                case CWklasseEnum.CW5: return "CW-5";
                case CWklasseEnum.CW6: return "CW-6";
            }

            return e.ToString();
        }
        /// <summary>
        /// Three glazing members have phrases, and any other value falls back to its identifier.
        /// </summary>
        public static string ToStringNL(this DaglichtopeningEnum e)
        {
            switch (e)
            {
                case DaglichtopeningEnum.BlankEnkelGlas: return "blank enkel glas";
                case DaglichtopeningEnum.BlankDubbelGlasOfEnkelGlasMetVoorzetRaam: return "blank dubbel glas of enkel glas met voorzetraam";
                case DaglichtopeningEnum.WarmtereflecterendNietZonwerendDubbelGlas: return "warmtereflecterend, niet-zonwerend dubbel glas";
            }

            return e.ToString();
        }
        /// <summary>
        /// The three texts differ only in where the unit is connected: Mengkraan names only the
        /// mixer's cold port, Toestel only the appliance inlet, and MengkraanEnToestel both.
        /// </summary>
        public static string ToStringNL(this DWTWAansluitEnum e)
        {
            switch (e)
            {
                case DWTWAansluitEnum.Mengkraan: return "individuele DWTW-unit aangesloten op alleen de koudepoort van de douche-mengkraan";
                case DWTWAansluitEnum.MengkraanEnToestel: return "individuele DWTW-unit aangesloten op zowel de koudepoort van de douche-mengkraan als de inlaat van het toestel";
                case DWTWAansluitEnum.Toestel: return "individuele DWTW-unit aangesloten op alleen de inlaat van het toestel";
            }

            return e.ToString();
        }

        /// <summary>
        /// Unlike most mappings here, the fallback at the end lowercases the identifier. The four
        /// stacked cases therefore follow the same rule as unlisted members; for example,
        /// Elektriciteit yields "elektriciteit".
        /// </summary>
        public static string ToStringNL(this EnergiedragerEnum e)
        {
            switch (e)
            {
                case EnergiedragerEnum.Gas:
                case EnergiedragerEnum.Diesel:
                case EnergiedragerEnum.Elektriciteit:
                case EnergiedragerEnum.Stookolie:
                    return e.ToString().ToLower();
                case EnergiedragerEnum.ExterneKoudeLevering: return "externe koudelevering";
                case EnergiedragerEnum.ExterneWarmteLevering: return "externe warmtelevering";
                case EnergiedragerEnum.OpHetEigenPerceelOpgewekteKoude: return "op het eigen perceel opgewekte koude";
                case EnergiedragerEnum.OpHetEigenPerceelOpgewekteWarmte: return "op het eigen perceel opgewekte warmte";
                // These three biomass texts are the same strings that the BrandstofsoortEnum
                // mapping above returns for its Biomassa members.
                case EnergiedragerEnum.BiomassaActiviteitenbesluit: return "biomassa, activiteitenbesluit";
                case EnergiedragerEnum.BiomassaBijlageO: return "biomassa, bijlage O";
                case EnergiedragerEnum.BiomassaOverig: return "biomassa, overig";

            }

            // Lowercased fallback. For a numeric value with no member, ToString gives digits,
            // which ToLower leaves unchanged.
            return e.ToString().ToLower();
        }
        /// <summary>
        /// Four glass types have phrases. DubbelBlankGlas covers glass with and without a
        /// heat-resistant coating in a single text.
        /// </summary>
        public static string ToStringNL(this GlassoortEnum e)
        {
            switch (e)
            {
                case GlassoortEnum.DrievoudigGlas: return "drievouding blank glas";
                case GlassoortEnum.DubbelBlankGlas: return "dubbel blank glas al dan niet met een warmtewerende coating";
                case GlassoortEnum.Enkelglas: return "enkel glas";
                case GlassoortEnum.ZonwerendGlas: return "zonwerend glas";
            }

            return e.ToString();
        }
        /// <summary>
        /// Each of the sixteen listed members gets a full descriptive sentence rather than a short
        /// label, so the returned text can be long.
        /// </summary>
        public static string ToStringNL(this KlimatiseringssysteemEnum e)
        {
            switch (e)
            {
                case KlimatiseringssysteemEnum.CentraleKoelingVerwarming: return "koeling en verwarming met alleen centraal gekoelde/verwarde lucht, zonder radiatoren, naverwarmers e.d.";
                case KlimatiseringssysteemEnum.CentraleKoelingVerwarmingRadiatoren: return "centrale koeling van ventilatielucht en verwarming door radiatoren of naverwarmers (topkoeling, VAV-systeem)";
                case KlimatiseringssysteemEnum.GeenKoelingCentaalVerwarmdeLucht: return "geen koeling, verwarming alleen met centaal verwarmde lucht, zonder radiatoren of naverwarmers";
                case KlimatiseringssysteemEnum.GeenKoelingRadiatoren: return "geen koeling, verwwarming alleen met radiatoren of naverwarmers";
                case KlimatiseringssysteemEnum.Radiatorverwarming: return "radiatorverwarming";
                case KlimatiseringssysteemEnum.Splitsysteem: return "splitsysteem voor verwarming en koeling";
                case KlimatiseringssysteemEnum.SplitsysteemCentraalVerwarmdeLucht: return "splitsysteem voor verwarming en koeling, in combinatie met alleen centraal verwarmde lucht";
                case KlimatiseringssysteemEnum.SplitsysteemCentraalVerwarmdeVoorgekoeldeLucht: return "splitsysteem voor verwarming en koeling, in combinatie met centraal verwarmde en voorgekoelde en ontvochtigde lucht";
                case KlimatiseringssysteemEnum.TweePijpsSysteemNietWisselend: return "2-pijps-inductiesysteem, niet-wisselend ('non change-over')";
                case KlimatiseringssysteemEnum.TweePijpsSysteemWisselend: return "2-pijps-inductiesysteem, wisselend ('change-over')";
                case KlimatiseringssysteemEnum.VentilatoreenheidKoelingRadiatorVerwarmingNietCentraalVoorgekoeld: return "ventilatoreenheid ('fancoil unit') of koelplafond voor koeling, verwarming door radiatoren, naverwarmer of ventilatoreenheid zonder centraal voorgekoelde en ontvochtigde luchttoevoer";
                case KlimatiseringssysteemEnum.VentilatoreenheidOfKoelplafond: return "ventilatoreenheid ('fancoil unit') of koelplafond voor koeling, verwarming door radiatoren of ventilatoreenheid";
                case KlimatiseringssysteemEnum.VierPijpsSysteem: return "4-pijps-inductiesysteem of 4-pijps-ventilatoreenheden ('fancoil units') met centraal voorgekoelde en ontvochtigde lucht";
                case KlimatiseringssysteemEnum.WatervoerendCentraalVerwarmd: return "watervoerende plafonds en/of vloeren in combinatie met alleen centraal verwarmde lucht";
                case KlimatiseringssysteemEnum.WatervoerendCentraalVerwarmdVoorgekoeld: return "watervoerende plafonds en/of vloeren in combinatie met alleen centraal verwarmde en voorgekoelde en ontvochtigde lucht";
                case KlimatiseringssysteemEnum.WatervoerendCentraalVerwarmdVoorgekoeldRadiatoren: return "watervoerende plafonds en/of vloeren in combinatie met centraal verwarmde en voorgekoelde en ontvochtigde lucht en radiatoren of naverwarmers";
            }

            return e.ToString();
        }
        /// <summary>
        /// Eight members are listed. Two of them return their own identifier through an explicit
        /// case rather than a Dutch phrase.
        /// </summary>
        public static string ToStringNL(this KoelsysteemEnum e)
        {
            switch (e)
            {
                case KoelsysteemEnum.AbsorptieExterneWarmtelevering: return "absorptiekoelmachine op externe warmtelevering";
                case KoelsysteemEnum.AbsorptieGas: return "met gas aangedreven absorptiekoeling";
                case KoelsysteemEnum.AbsorptieWKK: return "absorptiekoelmachine op WKK";
                case KoelsysteemEnum.CompressieElektrisch: return "elektrisch aangedreven koelmachine";
                case KoelsysteemEnum.CompressieGas: return "met een gasmotor aangedreven compressiekoelmachine";
                // Naming the member explicitly produces the same text e.ToString() would, so this
                // line and the next behave exactly like the fallback.
                case KoelsysteemEnum.GeaardWarmteuitwisselaarMetBodembron: return KoelsysteemEnum.GeaardWarmteuitwisselaarMetBodembron.ToString();
                case KoelsysteemEnum.WarmtebronOppervlakteWater: return KoelsysteemEnum.WarmtebronOppervlakteWater.ToString();
                case KoelsysteemEnum.KoudeOpslagBodemKoeling: return "koudeopslag / bodemkoeling (zonder inzet koelmachine)";
            }

            return e.ToString();
        }

        /// <summary>
        /// The text describes the diameter bands: up to and including 8 mm, above 8 up to and
        /// including 10 mm, and above 10 mm.
        /// </summary>
        public static string ToStringNL(this LeidingDiameterEnum e)
        {
            switch (e)
            {
                // NietVanToepassing gives an empty string, so nothing is printed for it. By
                // contrast, LeindingMateriaalEnum.NietVanToepassing below prints its identifier.
                case LeidingDiameterEnum.NietVanToepassing: return "";
                case LeidingDiameterEnum.KleinerGelijk8: return "diameter <= 8mm";
                case LeidingDiameterEnum.KleinerGelijk10: return "8 < diameter <= 10mm";
                case LeidingDiameterEnum.GroterDan10: return "diameter > 10mm";
            }

            return e.ToString();
        }
        public static string ToStringNL(this LeindingMateriaalEnum e)
        {
            switch (e)
            {
                // Returns "NietVanToepassing", the identifier itself, which is also what the
                // fallback would give.
                case LeindingMateriaalEnum.NietVanToepassing: return e.ToString();
                // Material codes are shown as the code, a dash, then a Dutch description. PVC_C
                // only gets its code, with a hyphen in place of the underscore.
                case LeindingMateriaalEnum.PB: return "PB - polybutyleen";
                case LeindingMateriaalEnum.PE: return "PE - polyethyleen";
                case LeindingMateriaalEnum.PEX: return "PEX - PE met kruisverbindingen in de polymeer structuur";
                case LeindingMateriaalEnum.PEX_AL: return "PEX-AL - PEX met een tussenlaag van aluminium";
                case LeindingMateriaalEnum.PPR: return "PPR - polypropyleen";
                case LeindingMateriaalEnum.PVC_C: return "PVC-C";
            }

            return e.ToString();
        }
        /// <summary>
        /// Long form of the supply-temperature bands. Each band excludes its lower bound and
        /// includes its upper bound, written out in words.
        /// </summary>
        public static string ToStringNL(this OntwerpaanvoertemperatuurEnum e)
        {
            switch (e)
            {
                case OntwerpaanvoertemperatuurEnum.KleinerGelijk30: return "kleiner gelijk aan 30";
                case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35: return "groter dan 30 en kleiner gelijk aan 35";
                case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40: return "groter dan 35 en kleiner gelijk aan 40";
                case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45: return "groter dan 40 en kleiner gelijk aan 45";
                case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50: return "groter dan 45 en kleiner gelijk aan 50";
                case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55: return "groter dan 50 en kleiner gelijk aan 55";
            }

            return e.ToString();
        }

        /// <summary>
        /// Short form of the same bands, using T for the temperature; for example,
        /// GroterDan35KleinerGelijk40 gives "35 &lt; T &lt;= 40". The bands here and in ToStringNL
        /// above are listed separately, so a change to one needs the same change in the other.
        /// </summary>
        public static string ToShortStringNL(this OntwerpaanvoertemperatuurEnum e)
        {
            switch (e)
            {
                case OntwerpaanvoertemperatuurEnum.KleinerGelijk30: return "<= 30";
                case OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35: return "30 < T <= 35";
                case OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40: return "35 < T <= 40";
                case OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45: return "40 < T <= 45";
                case OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50: return "45 < T <= 50";
                case OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55: return "50 < T <= 55";
            }

            return e.ToString();
        }

        /// <summary>
        /// Three of the six listed members return their identifier. The two _Hoofdzakelijk members
        /// that do get phrases show no trace of that suffix in their text.
        /// </summary>
        public static string ToStringNL(this RegelsysteemVerlichtingEnum e)
        {
            switch (e)
            {
                case RegelsysteemVerlichtingEnum.CentraalAanUit: return "centraal aan/uit";
                // This case and the next two print the member identifier, which is the same as the
                // fallback would do.
                case RegelsysteemVerlichtingEnum.VertrekschakelingGevelzoneAfzonderlijk: return RegelsysteemVerlichtingEnum.VertrekschakelingGevelzoneAfzonderlijk.ToString();
                case RegelsysteemVerlichtingEnum.VeegpulsschakelingInCombinatieMetDaglichtschakeling: return RegelsysteemVerlichtingEnum.VeegpulsschakelingInCombinatieMetDaglichtschakeling.ToString();
                case RegelsysteemVerlichtingEnum.CentraalAanOf_Hoofdzakelijk: return RegelsysteemVerlichtingEnum.CentraalAanOf_Hoofdzakelijk.ToString();
                case RegelsysteemVerlichtingEnum.VertrekschakelingMetMogelijkheidOmGevelzoneAfzonderlijkAanOfUitTeSchakelen_Hoofdzakelijk: return "vertrekschakeling met mogelijkheid om gevelzone afzonderlijk aan- of uit te schakelen";
                case RegelsysteemVerlichtingEnum.VeegpulsschakelingInCombinatieMetDaglichtschakeling_Hoofdzakelijk: return "veegpulsschakeling in combinatie met daglichtschakeling";
            }

            return e.ToString();
        }
        /// <summary>
        /// _quatano is shown as the usual Dutch abbreviation. Warmte and Koude are already valid words,
        /// so their identifiers are used as they are.
        /// </summary>
        public static string ToStringNL(this TransportEnum e)
        {
            switch (e)
            {
                case TransportEnum.quatano: return "n.v.t.";
                case TransportEnum.Warmte: return TransportEnum.Warmte.ToString();
                case TransportEnum.Koude: return TransportEnum.Koude.ToString();
                case TransportEnum.waterenlucht: return "water en lucht";
            }

            return e.ToString();
        }
        /// <summary>
        /// Each of the six heating-system members gets a lowercase phrase ending in a form of
        /// "verwarming" or "warmtelevering".
        /// </summary>
        public static string ToStringNL(this VerwarmingssysteemEnum e)
        {
            switch (e)
            {
                case VerwarmingssysteemEnum.Collectief: return "collectieve verwarming";
                case VerwarmingssysteemEnum.ElektrischeStraling: return "elektrische stralingsverwarming";
                case VerwarmingssysteemEnum.IndividueelLucht: return "individuele luchtverwarming";
                case VerwarmingssysteemEnum.IndividueelWater: return "individuele waterverwarming";
                case VerwarmingssysteemEnum.Lokaal: return "lokale verwarming";
                case VerwarmingssysteemEnum.WarmteleveringOpAfstand: return "gebouwgebonden warmtelevering op afstand";
            }

            return e.ToString();
        }
        /// <summary>
        /// ElektrischeRadiator and RadiatorHR_100 return their identifiers explicitly.
        /// RadiatorHR_100 therefore keeps its underscore, while HR100 becomes "HR 100".
        /// </summary>
        public static string ToStringNL(this VerwarmingstoestelEnum e)
        {
            switch (e)
            {
                case VerwarmingstoestelEnum.ElektrischeRadiator: return e.ToString();
                case VerwarmingstoestelEnum.HR100: return "HR 100";
                case VerwarmingstoestelEnum.HR104: return "HR 104";
                case VerwarmingstoestelEnum.HR107: return "HR 107";
                case VerwarmingstoestelEnum.RadiatorHR_100: return e.ToString();
                case VerwarmingstoestelEnum.WPelektrisch: return "elektrische warmtepomp";
                case VerwarmingstoestelEnum.WPgas: return "gas aangedreven warmtepomp";
            }

            return e.ToString();
        }
        /// <summary>
        /// The RC pairs split at 2.5 m2K/W: the GroterGelijk members include 2.5 and the KleinerDan
        /// members exclude it. The texts write the number with a Dutch decimal comma, as "2,5".
        /// </summary>
        public static string ToStringNL(this WarmteAfgifteEnum e)
        {
            switch (e)
            {
                case WarmteAfgifteEnum.BetonkernactiveringRCGroterGelijkTweeEnHalf: return "betonkeractivering gemiddelde warmteweerstand van de uitwendige scheidingsconstructies, RC in m2K/W, gelijk aan of groter dan 2,5";
                case WarmteAfgifteEnum.BetonkernactiveringRCKleinerDanTweeEnHalf: return "betonkeractivering gemiddelde warmteweerstand van de uitwendige scheidingsconstructies, RC in m2K/W, kleiner dan 2,5";
                case WarmteAfgifteEnum.ConvectorRaamMetStralingsscherm: return "convectorverwarming voor een raam met stralingsscherm";
                case WarmteAfgifteEnum.ConvectorRaamZonderStralingsscherm: return "convectorverwarming voor een raam zonder stralingsscherm";
                case WarmteAfgifteEnum.ConvectorRCGroterGelijkTweeEnHalf: return "convectorverwarming voor een wand gemiddelde warmteweerstand van de uitwendige scheidingsconstructies ter plaatse van de convectoren, RC in m2K/W, gelijk aan of groter dan 2,5";
                case WarmteAfgifteEnum.ConvectorRCKleinerDanTweeEnHalf: return "convectorverwarming voor een wand gemiddelde warmteweerstand van de uitwendige scheidingsconstructies ter plaatse van de convectoren, RC in m2K/W, kleiner dan 2,5";
                case WarmteAfgifteEnum.Luchtverwarming: return "luchtverwarming";
                case WarmteAfgifteEnum.RadiatorRaamMetStralingsscherm: return "radiatorverwarming voor een raam met stralingsscherm";
                case WarmteAfgifteEnum.RadiatorRaamZonderStralingsscherm: return "radiatorverwarming voor een raam zonder stralingsscherm";
                case WarmteAfgifteEnum.RadiatorRCGroterGelijkTweeEnHalf: return "radiatorverwarming voor een wand gemiddelde warmteweerstand van de uitwendige scheidingsconstructies ter plaatse van de radiatoren, RC in m2K/W, gelijk aan of groter dan 2,5";
                case WarmteAfgifteEnum.RadiatorRCKleinerDanTweeEnHalf: return "radiatorverwarming voor een wand gemiddelde warmteweerstand van de uitwendige scheidingsconstructies ter plaatse van de radiatoren, RC in m2K/W, kleiner dan 2,5";
                case WarmteAfgifteEnum.VloerRCGroterGelijkTweeEnHalf: return "vloerverwarming gemiddelde warmteweerstand van de uitwendige scheidingsconstructies onder de vloerverwaring, RC in m2K/W, gelijk aan of groter dan 2,5";
                case WarmteAfgifteEnum.VloerRCKleinerDanTweeEnHalf: return "vloerverwarming gemiddelde warmteweerstand van de uitwendige scheidingsconstructies onder de vloerverwaring, RC in m2K/W, kleiner dan 2,5";
                case WarmteAfgifteEnum.WandRCGroterGelijkTweeEnHalf: return "wandverwarming gemiddelde warmteweerstand van de uitwendige scheidingsconstructies achter de wandverwaring, RC in m2K/W, gelijk aan of groter dan 2,5";
                case WarmteAfgifteEnum.WandRCKleinerDanTweeEnHalf: return "wandverwarming gemiddelde warmteweerstand van de uitwendige scheidingsconstructies achter de wandverwaring, RC in m2K/W, kleinder dan 2,5";
                // Lowercasing the identifier gives "visueel", which is identical to what the
                // lowercased fallback below produces.
                case WarmteAfgifteEnum.visueel: return WarmteAfgifteEnum.visueel.ToString().ToLower();
            }

            // Like the EnergiedragerEnum mapping, this falls back to the lowercased identifier.
            return e.ToString().ToLower();
        }

        /// <summary>
        /// Abbreviated texts for the same sixteen members that ToStringNL above lists, with the RC
        /// bounds written as "&gt;=" and "&lt;". Both methods therefore produce their own text for
        /// the same set of members.
        /// </summary>
        public static string ToShortStringNL(this WarmteAfgifteEnum e)
        {
            switch (e)
            {
                case WarmteAfgifteEnum.BetonkernactiveringRCGroterGelijkTweeEnHalf: return "betonkeractivering, RC >= 2,5";
                case WarmteAfgifteEnum.BetonkernactiveringRCKleinerDanTweeEnHalf: return "betonkeractivering, RC < 2,5";
                case WarmteAfgifteEnum.ConvectorRaamMetStralingsscherm: return "convector voor een raam met stralingsscherm";
                case WarmteAfgifteEnum.ConvectorRaamZonderStralingsscherm: return "convector voor een raam zonder stralingsscherm";
                case WarmteAfgifteEnum.ConvectorRCGroterGelijkTweeEnHalf: return "convector voor een wand, RC >= 2,5";
                case WarmteAfgifteEnum.ConvectorRCKleinerDanTweeEnHalf: return "convector voor een wand, RC < 2,5";
                case WarmteAfgifteEnum.Luchtverwarming: return "luchtverwarming";
                case WarmteAfgifteEnum.RadiatorRaamMetStralingsscherm: return "radiator voor een raam met stralingsscherm";
                case WarmteAfgifteEnum.RadiatorRaamZonderStralingsscherm: return "radiator voor een raam zonder stralingsscherm";
                case WarmteAfgifteEnum.RadiatorRCGroterGelijkTweeEnHalf: return "radiator voor een wand, RC >= 2,5";
                case WarmteAfgifteEnum.RadiatorRCKleinerDanTweeEnHalf: return "radiator voor een wand, RC < 2,5";
                case WarmteAfgifteEnum.VloerRCGroterGelijkTweeEnHalf: return "vloerverwarming, RC >= 2,5";
                case WarmteAfgifteEnum.VloerRCKleinerDanTweeEnHalf: return "vloerverwarming, RC < 2,5";
                case WarmteAfgifteEnum.WandRCGroterGelijkTweeEnHalf: return "wandverwarming, RC >= 2,5";
                case WarmteAfgifteEnum.WandRCKleinerDanTweeEnHalf: return "wandverwarming, RC < 2,5";
                case WarmteAfgifteEnum.visueel: return WarmteAfgifteEnum.visueel.ToString().ToLower();
            }

            return e.ToString().ToLower();
        }

        /// <summary>
        /// Only Retourlucht gets Dutch text. Every other listed case returns its identifier,
        /// including underscores, as in "AardwarmtepompLucht_water".
        /// </summary>
        public static string ToStringNL(this WarmtepompTypeEnum e)
        {
            switch (e)
            {
                case WarmtepompTypeEnum.AardwarmtepompLucht_water: return e.ToString();
                case WarmtepompTypeEnum.AardwarmtepompWater_water: return e.ToString();
                case WarmtepompTypeEnum.Buitenlucht: return e.ToString();
                case WarmtepompTypeEnum.Retourlucht: return "warmte uit retour-/afvoer lucht";
                case WarmtepompTypeEnum.StilstaandeEnTemperatuurgeregeldeKoudemachinesVoorkoelingVanGebouwen: return e.ToString();
            }

            return e.ToString();
        }
        /// <summary>
        /// Six solar-cell types map to lowercase material descriptions.
        /// </summary>
        public static string ToStringNL(this ZonnestroompaneelCelTypeEnum e)
        {
            switch (e)
            {
                case ZonnestroompaneelCelTypeEnum.Amorf: return "amorf silicium zonnecel met enkelvoudige junctie";
                case ZonnestroompaneelCelTypeEnum.Cadmiumtelluride: return "cadmiumtelluride";
                case ZonnestroompaneelCelTypeEnum.KoperIndium: return "koper-indium/gallium-diselenide";
                case ZonnestroompaneelCelTypeEnum.Monokristallijn: return "monokristallijn silicium";
                case ZonnestroompaneelCelTypeEnum.MultiJunctie: return "multi-junctie op amorf silicium gebaseerde zonnecellen";
                case ZonnestroompaneelCelTypeEnum.Multikristallijn: return "multikristallijn silicium";
            }

            // Fallback for any cell type without a case above.
            return e.ToString();
        }


        /// <summary>
        /// Op grond van de bepalingen uit de verschillende NEN normen worden resultaten afgerond.
        /// Hierbij wordt gebruik gemaakt van een afrondingsmethode van getallen volgens een afwijking van de wettelijke regels, in een aantal zeer specifieke gevallen.
        /// Deze afwijkende methode moet volgens de norm tot exact dezelfde waarde leiden als wanneer er volgens de huidige wettelijke regels af wordt gerond.
        /// Uit tabel J.1 is gebleken dat niet in alle gevallen exact dezelfde waarde bereikt wordt. In dit geval zal het waardebereik, waarin beide resultaten vallen,
        /// worden gebruikt. Hiermee wordt ook aangegeven hoe omgegaan moet worden met 'getallenstijgingen', zoals 9,95 die naar 10,0 wordt afgerond.
        /// Voor het bepalen van de waarde van het tweede cijfer achter de komma wordt dan niet nogmaals kijken in tabel J.1 of er een andere afwijkende waarde
        /// vermeld staat, maar wordt er wettelijk afgerond. Voorbeeld, de wettelijke afronding van 9,96 is 10,0. Omdat hier tabel J.1 voor wordt gebruikt
        /// betekent dat uitkomsten van afwijkend afronden 9,95 tot en met 9,99 als 10, afgerond zal worden en niet als 9,9.
        /// </summary>
        public static double AfrondenVolgensBijlageJ(this double getal, bool? naarBoven)
        {
            // NaN input yields 0 before any scaling is done, so the caller never receives NaN from
            // this method.
            if (double.IsNaN(getal))
            {
                return 0;
            }

            // value is the working copy that gets scaled, and getal is not read again after this
            // line. The number counts as needing scaling when it is positive and outside 10 up to
            // 100: below 10 it will be multiplied up, and at 100 or above it will be divided down.
            // Zero and negative numbers are never scaled.
            double value = getal;

            // bepalen of we een grote waarde hebben of een kleine waarde
            bool value_kleines_getal = value > 0 && (value < 10 || value >= 100);
            // The scaling direction is decided once, from the original number, and both the
            // scaling loop and the restore loop read it. For 3.7 it is false; for 250 it is true.
            bool value_groote_getal = value >= 100; // hier gaan we value delen want het is een grote waarde

            // hoeveel keren moeten we de waarde keren 10 doen of delen door 10?
            long value_sterkte = 0;

            // value_sterkte counts the factors of ten applied. For example, 0.37 becomes 3.7 and
            // then 37, with sterkte 2; 250 becomes 25 with sterkte 1; 42 is already in range and
            // keeps sterkte 0.
            if (value_kleines_getal)
            {
                // The loop stops as soon as value lands between 10 and 100. Multiplying a number
                // below 10 by ten cannot reach 100, and dividing one of 100 or more cannot drop
                // below 10, so no step overshoots the band.
                while (value < 10 || value >= 100)
                {
                    if (value_groote_getal)
                    {
                        value /= 10;
                    }
                    else
                    {
                        value *= 10;
                    }

                    value_sterkte++;
                }
            }

            // Nu wordt de waarde afgerond volgens tabel J.1 uit de norm
            double tj1_value = 0.0;

            // After scaling, every positive input lies between 10 and 100, so this branch is taken
            // only for zero or negative numbers. They get key 9.5 and, because value_kleines_getal
            // is false, no rescaling at the end.
            if (value < 10)
            {
                tj1_value = 9.5;
            }
            else if (value > 95)
            {
                // Values above 95 are not looked up as a two-digit key. Key 9.5 is used instead,
                // one decade lower, so the power-of-ten count is shifted below to let the restore
                // step scale the result back by one more factor of ten.
                tj1_value = 9.5;
                value /= 10;

                if (!value_kleines_getal)
                {
                    // Input between 95 and 100, such as 97, was never scaled. It is now treated as
                    // a large number with one division, so the table result for 9.5 is multiplied
                    // by 10 once at the end.
                    value_kleines_getal = true;
                    value_groote_getal = true;
                    value_sterkte++;
                }
                else if (value_groote_getal)
                {
                    // Input that was divided down, such as 970 becoming 97 with sterkte 1, needs
                    // one extra multiplication. Sterkte becomes 2, so the result for key 9.5 is
                    // multiplied by 100.
                    value_sterkte++;
                }
                else
                {
                    // Input that was multiplied up needs one division fewer. For example, 9.7
                    // becomes 97 with sterkte 1, which drops to 0, so the result for key 9.5 is
                    // returned unscaled; 0.97 ends with a single division.
                    value_sterkte--;
                }
            }
            else
            {
                // Between 10 and 95 the key is the integer part, so 37.6 gives 37. The decimals
                // are dropped before the table is consulted, and the table choice decides the
                // rest.
                tj1_value = Math.Floor(value);
            }

            // A null direction means "take the nearest table value". true and false force the
            // direction, and the wrappers at the end of the class pass these three choices.
            if (naarBoven == null)
            {
                // Both neighbours are fetched so their distances to the key can be compared. The
                // comparison below treats h as lying at or above the key and l at or below it.
                double h = TabelJ1.AfrondenNaarBoven(tj1_value);
                double l = TabelJ1.AfrondenNaarOnder(tj1_value);

                // This comparison is strict, so when both neighbours are equally far away the
                // lower value is taken. Making it <= would send ties upward.
                if ((h - tj1_value) < (tj1_value - l))
                {
                    // h is chosen only when it is strictly closer. For example, if h is 2 above
                    // the key and l is 1 below, l is taken; at equal distances l is taken as well.
                    tj1_value = h;
                }
                else
                {
                    tj1_value = l;
                }
            }
            else if ((bool)naarBoven)
            {
                // Forced upward: the key is replaced by TabelJ1's upward choice without looking at
                // the downward one.
                tj1_value = TabelJ1.AfrondenNaarBoven(tj1_value);
            }
            else
            {
                // Forced downward: only TabelJ1's downward choice is used.
                tj1_value = TabelJ1.AfrondenNaarOnder(tj1_value);
            }

            // Omdat we de value hieronder gebruiken is het goede om hem rechtstreeks te veranderen in tj1
            value = Convert.ToDouble(tj1_value);

            // en dingen terugzetten
            // we moeten value terug maken in zijn oorspronkelijk waarde en grootte, daarom keren we hem in ge wijze zoals hij eerder ook was
            if (value_kleines_getal)
            {
                // Undoes the scaling with the same count, in the opposite direction. For 0.37 with
                // key 37 and table result T, this gives T / 10 / 10, that is T/100; for 250 with
                // table result T it gives T*10. Input between 10 and 95 skips this loop and
                // returns the table value as is.
                for (; value_sterkte > 0; value_sterkte--)
                {
                    if (value_groote_getal)
                    {
                        value *= 10;
                    }
                    else
                    {
                        value /= 10;
                    }
                }
            }

            // Because scaling uses repeated multiplication and division of doubles, the returned
            // value can differ from the exact decimal in its last binary digits.
            return value;
        }

        /// <summary>
        /// Vereenvoudigde rekenkundige afronding (naar boven of naar onder)
        /// </summary>
        public static double AfrondenVolgensBijlageJRekenkundig(this double getal)
        {
            // Passes null, so the nearest table value is taken and a tie goes to the lower
            // neighbour.
            return getal.AfrondenVolgensBijlageJ(null);
        }

        /// <summary>
        /// Vereenvoudigde rekenkundige afronding (naar boven)
        /// </summary>
        public static double AfrondenVolgensBijlageJNaarBoven(this double getal)
        {
            // Passes true, so TabelJ1's upward neighbour is always used, scaled back to the
            // input's magnitude.
            return getal.AfrondenVolgensBijlageJ(true);
        }

        /// <summary>
        /// Vereenvoudigde rekenkundige afronding (naar onder)
        /// </summary>
        public static double AfrondenVolgensBijlageJNaarOnder(this double getal)
        {
            // Passes false, so TabelJ1's downward neighbour is always used, scaled back to the
            // input's magnitude.
            return getal.AfrondenVolgensBijlageJ(false);
        }

    }
}
