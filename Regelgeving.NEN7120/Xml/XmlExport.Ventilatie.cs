/*
 * Converts the building's ventilation and cooling calculation results into the XML-serialisable
 * GebouwInvoer model, and gives humidification an empty system list. VulInstallatiesVentilatie
 * walks every ventilation system in the result and copies its distributions, heat-recovery unit
 * and fans into one output element. It relies on the Vertaal* helpers to map the internal
 * enumerations and text onto the XML enumerations, and each helper falls back to a fixed default
 * for any input it does not list. The ventilation and cooling fillers replace their whole target
 * array on gebouwInvoerData, and ventilation appends to the caller's GebruikteVerklaringen list
 * for every matching declaration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.InteropServices;

using Regelgeving.CommonData;
using Regelgeving.NEN7120.Xml;
using Regelgeving.NEN7120Data;
using System.Drawing.Imaging;
using Regelgeving.Rapportage.ISSO82;
using Regelgeving.NEN1068;
using Regelgeving.NEN8088;
using static Regelgeving.NEN7120.EPGConstanten;
using Regelgeving.NEN7120.Excel;

namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {
        // XML export ........................................
        private static void VulInstallatiesVentilatie(GebouwInvoer gebouwInvoerData, Dictionary<Guid, EPGRekenzone> rekenZones, RegelgevingProjectGegevens projectGegevens, EPGResultaat resultaatEPG, ref List<Int32> GebruikteVerklaringen)
        {
            // The output array is sized from the result's system count, and slot i is filled from
            // Systemen[i], so the XML keeps the order of the calculation result; a result with no
            // systems leaves an empty, non-null array.
            gebouwInvoerData.Ventilatiesystemen = new VentilatiesystemenVentilatiesysteem[resultaatEPG.Ventilatie.Systemen.Count()];
            for (int i = 0; i < resultaatEPG.Ventilatie.Systemen.Count(); i++)
            {
                VentilatiesystemenVentilatiesysteem vs = new VentilatiesystemenVentilatiesysteem();
                // The element is placed in the array before its fields are set; the slot and the
                // local variable point to the same object, so later assignments through vs show up
                // in the array.
                gebouwInvoerData.Ventilatiesystemen[i] = vs;

                EPGResultaatVentilatieSysteem VentSysResult = resultaatEPG.Ventilatie.Systemen[i];
                // Stays Onbekend when every distribution has a combustion appliance, or when there
                // are no distributions at all.
                LuchtdichtheidsklasseEnum Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.Onbekend;
                List<VentilatiesystemenVentilatiesysteemVerbrandingstoestel> Verbrandingstoestellen = new List<VentilatiesystemenVentilatiesysteemVerbrandingstoestel>();
                // Each distribution either adds one appliance entry or overwrites the airtightness
                // class, so with several distributions without an appliance the last one in the
                // list decides the class.
                foreach (EPGResultaatVentilatieDistributie Distributie in VentSysResult.Distributiesystemen)
                {
                    if (Distributie.Verbrandingstoestel != VerbrandingstoestelEnum.Geen)
                    {
                        VentilatiesystemenVentilatiesysteemVerbrandingstoestel vvv = new VentilatiesystemenVentilatiesysteemVerbrandingstoestel();
                        vvv.Omschrijving = Distributie.Naam;
                        vvv.Type = VertaalVerbrandingstoestel(Distributie.Verbrandingstoestel);
                        vvv.Energiedrager = VertaalBrandstof(Distributie.Brandstof);
                        Verbrandingstoestellen.Add(vvv);
                    }
                    else
                    {
                        // Only distributions with Verbrandingstoestel equal to Geen reach this
                        // branch.
                        Luchtdichtheidsklasse = Distributie.Luchtdichtheidsklasse;
                    }
                }

                // The id comes from the result's own Index, not from the loop position, so it can
                // differ from i.
                vs.id = VentSysResult.Index.ToString();
                vs.Omschrijving = VentSysResult.Naam;
                vs.Systeemvariant = VertaalVentilatiesysteem(VentSysResult);
                // A non-negative return value is treated as a match for this system's name under
                // the "ventilatiesysteem" category.
                Int32 idx = HeeftVerklaring(projectGegevens.Gelijkwaardigheidsverklaringen, VentSysResult.Naam, "ventilatiesysteem");
                if (idx >= 0)
                {
                    // The matched index is written into the system variant and also recorded in
                    // the caller's list; the list is not deduplicated here, so the same index can
                    // be added more than once.
                    vs.Systeemvariant.kwaliteitsverklaring = idx.ToString();
                    GebruikteVerklaringen.Add(idx);
                }

                // On a dictionary, FirstOrDefault yields a default KeyValuePair when no zone
                // references this system, and its Key is Guid.Empty, which the check below uses to
                // mean "no zone".
                var rz = rekenZones.FirstOrDefault(x => x.Value.VentilatiesysteemId == VentSysResult.SysteemId);
                Guid RzId = rz.Key;

                // All four installed flows start at zero, and at most one of them (1a or 1c) is
                // replaced below.
                vs.qvInstForfaitair = true;
                vs.qveInst1a = 0;
                vs.qveInst1b = 0;
                vs.qveInst1c = 0;
                vs.qveInst1d = 0;
                // If no zone was found, all four flows stay zero.
                if (RzId != Guid.Empty)
                {
                    // Natural supply types put the zone's q_vInst in qveInst1a and mechanical
                    // supply types put it in qveInst1c; any other type, such as Ander, leaves all
                    // flows at zero.
                    switch (VentSysResult.Type)
                    {
                        case NEN8088.VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                        case NEN8088.VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                            vs.qveInst1a = rekenZones[RzId].q_vInst;
                            break;
                        case NEN8088.VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                        case NEN8088.VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                            vs.qveInst1c = rekenZones[RzId].q_vInst;
                            break;
                    }

                }
                vs.OverventilatieBBGezondheid = true;
                // Any class other than Geen sets this to true, including Onbekend. A system whose
                // distributions all have an appliance therefore exports MetKanaaltoevoer = true
                // with class GeenBepaling.
                vs.MetKanaaltoevoer = Luchtdichtheidsklasse != LuchtdichtheidsklasseEnum.Geen;
                vs.Luchtdichtheidsklasse = VertaalLuchtdichtheidsklasse(Luchtdichtheidsklasse);
                // The values below are fixed and are written the same way for every system.
                vs.MaxVentCapaciteit = true;

                vs.Terugregeling = new VentilatiesystemenVentilatiesysteemTerugregeling();
                vs.Terugregeling.Value = TerugregelingEnumeration.WarmteWkkC;
                vs.TerugregPerc = 0;
                vs.qveInstRecirc = 0;
                vs.Spuivoorziening = SpuivoorzieningEnumeration.NietAanwezig;
                vs.MaxSpuicapaciteit = true;

                // Heat-recovery fields get neutral defaults first, so a system without a WTW unit
                // still exports a complete element with type Onbekend and zero values.
                vs.WTWtype = new VentilatiesystemenVentilatiesysteemWTWtype();
                vs.WTWtype.Value = WTWTypeEnumeration.Onbekend;
                vs.nWTW = 0;
                vs.DissipatieMeegenomen = false;
                vs.FBypass = 0;
                // Only the first WTW unit is exported; any further units in the list are ignored.
                if (VentSysResult.WTWUnits.Count() > 0)
                {
                    vs.WTWtype.Value = VertaalWTWType(VentSysResult.WTWUnits[0].Type);
                    vs.nWTW = VentSysResult.WTWUnits[0].Rendement;
                    vs.DissipatieMeegenomen = VentSysResult.WTWUnits[0].DissipatieInbegrepen;
                    vs.FBypass = VentSysResult.WTWUnits[0].Bypassaandeel;
                }

                // ItemsElementName and Items form an XmlSerializer choice pair: entry k of the
                // name array says which element Items[k] is written as, so both arrays must stay
                // the same length and in step. Here one phi element with value 0 is written.
                vs.Frend = new VentilatiesystemenVentilatiesysteemFrend();
                vs.Frend.ItemsElementName = new ItemsChoiceType1[1] { ItemsChoiceType1.phi };
                vs.Frend.Items = new object[1] { 0d };

                vs.OverventilatieWP = false;
                vs.fThpOn = String.Empty;
                vs.qveHp = 0;

                // The collected appliances are copied into an array of exactly their count; with
                // none, an empty array is written.
                vs.Verbrandingstoestellen = new VentilatiesystemenVentilatiesysteemVerbrandingstoestel[Verbrandingstoestellen.Count()];
                Verbrandingstoestellen.CopyTo(vs.Verbrandingstoestellen);

                // Starts as true and is ANDed with each fan's flag, so one non-DC fan makes the
                // whole set false; a system without fans keeps true.
                bool gelijkstroom = true;
                int ventilatorIndex = 0;
                vs.Ventilatoren = new VentilatiesystemenVentilatiesysteemVentilatoren();

                // The array holds only the fan entries, while the loop walks every provision, so
                // ventilatorIndex fills the array without gaps and ends equal to its length.
                vs.Ventilatoren.Ventilator = new VentilatiesystemenVentilatiesysteemVentilatorenVentilator[VentSysResult.Voorzieningen.Where(x => x.IsVentilator).Count()];
                for (int j = 0; j < VentSysResult.Voorzieningen.Count(); j++)
                {
                    EPGResultaatVentilatieVoorziening vent = VentSysResult.Voorzieningen[j];
                    if (vent.IsVentilator)
                    {
                        VentilatiesystemenVentilatiesysteemVentilatorenVentilator vv = new VentilatiesystemenVentilatiesysteemVentilatorenVentilator();
                        vs.Ventilatoren.Ventilator[ventilatorIndex] = vv;
                        ventilatorIndex++;
                        // The id is the provision's position in the full Voorzieningen list, not
                        // in the fan array. Example: provisions [fan, valve, fan] give a two-slot
                        // array with ids "0" and "2".
                        vv.id = j.ToString();
                        vv.Omschrijving = vent.Naam;
                        vv.Aantal = 1.ToString();
                        // The stored regulation text is first turned into a DebietregelingEnum and
                        // then into the XML enumeration by VertaalVentilatorregeling.
                        vv.Ventilatorregeling = VertaalVentilatorregeling(Regelgeving.NEN8088.Enumeratie.VanStringNaarDebietregeling(vent.Regeling));
                        vv.FregFan = MaakMaandwaardenStr(vent.f_regfan, 2);
                        // Convert.ToUInt16 throws an OverflowException for a value below 0 or
                        // above 65535, which stops the whole export.
                        vv.Installatiejaar = System.Convert.ToUInt16(vent.Installatiejaar);
                        vv.Pnom = vent.P_nom_el;
                        vv.Pas = vent.Asvermogen;
                        // Both the flat-rate and the actual efficiency get the same Rendement
                        // value.
                        vv.nElforfaitair = vent.Rendement;
                        vv.nElwerkelijk = vent.Rendement;
                        vv.VentilatorBerekeningswijze = VentilatorBerekeningswijzeEnumeration.Motorvermogen;
                        // In the XmlSerializer convention, a false ...Specified flag leaves the
                        // matching element out of the output, so the zero values set beside these
                        // flags are not written.
                        vv.ISpecified = false;
                        vv.I = 0;
                        vv.UelmSpecified = false;
                        vv.Uelm = 0;
                        vv.ArbeidsfactorCosPhiSpecified = false;
                        vv.ArbeidsfactorCosPhi = 0;
                        vv.VentilatorMotorkeuzeSpecified = false;
                        vv.VentilatorMotorkeuze = VentilatorMotorkeuzeEnumeration.Standaard;
                        // Non-fan provisions do not affect this flag.
                        gelijkstroom = gelijkstroom && vent.Gelijkstroom;
                    }
                }
                vs.Ventilatoren.Gelijkstroom = gelijkstroom;

                // These three factors are also left out of the XML through their Specified flags.
                vs.fregSpecified = false;
                vs.freg = 0;
                vs.fsysSpecified = false;
                vs.fsys = 0;
                vs.finfSpecified = false;
                vs.finf = 0;
            }
        }

        /// <summary>
        /// Maps the internal flow-regulation enumeration onto the XML fan-regulation enumeration.
        /// </summary>
        private static VentilatorregelingEnumeration VertaalVentilatorregeling(DebietregelingEnum Debietregeling)
        {
            // Any value not listed in the switch falls back to this default; for example, Onbekend
            // gives NietBchBehOV instead.
            VentilatorregelingEnumeration Resultaat = VentilatorregelingEnumeration.NietBchBehVochtigheid;
            switch (Debietregeling)
            {
                case DebietregelingEnum.Onbekend:
                    Resultaat = VentilatorregelingEnumeration.NietBchBehOV;
                    break;
                case DebietregelingEnum.Ruimtelijk:
                    Resultaat = VentilatorregelingEnumeration.BchBehetgBezetting;
                    break;
                case DebietregelingEnum.Weers:
                    Resultaat = VentilatorregelingEnumeration.BchBehetgVochtigheid;
                    break;
                case DebietregelingEnum.Handmatig:
                    Resultaat = VentilatorregelingEnumeration.BchBehetgHandbediening;
                    break;
                case DebietregelingEnum.Geen:
                    Resultaat = VentilatorregelingEnumeration.BchBehetgTijdonafhankelijk;
                    break;
            }
            return Resultaat;
        }

        /// <summary>
        /// Maps the fuel of a combustion appliance onto the XML energy carrier.
        /// </summary>
        private static EnergiedragerEnumeration VertaalBrandstof(BrandstofEnum Brandstof)
        {
            // Fuels not listed in the switch export as Elektriciteit.
            EnergiedragerEnumeration Resultaat = EnergiedragerEnumeration.Elektriciteit;
            switch (Brandstof)
            {
                case BrandstofEnum.Aardgas:
                    Resultaat = EnergiedragerEnumeration.Aardgas;
                    break;
                case BrandstofEnum.BIO:
                    Resultaat = EnergiedragerEnumeration.BioMassa;
                    break;
                case BrandstofEnum.LPG:
                    Resultaat = EnergiedragerEnumeration.BioMassa;
                    break;
                case BrandstofEnum.ELEK:
                    Resultaat = EnergiedragerEnumeration.Elektriciteit;
                    break;
            }
            return Resultaat;
        }

        /// <summary>
        /// Maps the appliance type one to one onto the XML enumeration.
        /// </summary>
        private static VerbrandingstoesteltypeEnumeration VertaalVerbrandingstoestel(VerbrandingstoestelEnum Verbrandingstoestel)
        {
            // Any unlisted value gives Geiser; the ventilation caller never passes Geen because it
            // filters that value out first.
            VerbrandingstoesteltypeEnumeration Resultaat = VerbrandingstoesteltypeEnumeration.Geiser;
            switch (Verbrandingstoestel)
            {
                case VerbrandingstoestelEnum.DubbelwandigeKachelHaard:
                    Resultaat = VerbrandingstoesteltypeEnumeration.DubbelwandigeKachelHaard;
                    break;
                case VerbrandingstoestelEnum.Geiser:
                    Resultaat = VerbrandingstoesteltypeEnumeration.Geiser;
                    break;
                case VerbrandingstoestelEnum.Geslotenverbrandingstoestel:
                    Resultaat = VerbrandingstoesteltypeEnumeration.GeslotenVerbrandingstoestel;
                    break;
                case VerbrandingstoestelEnum.Centrale:
                    Resultaat = VerbrandingstoesteltypeEnumeration.Centrale;
                    break;
                case VerbrandingstoestelEnum.EnkelwandigeKachelHaard:
                    Resultaat = VerbrandingstoesteltypeEnumeration.EnkelwandigeKachelHaard;
                    break;
                case VerbrandingstoestelEnum.InbouwkookplaatGasfornuis:
                    Resultaat = VerbrandingstoesteltypeEnumeration.InbouwkookplaatGasfornuis;
                    break;
                case VerbrandingstoestelEnum.OpenLuchtspecie:
                    Resultaat = VerbrandingstoesteltypeEnumeration.OpenLuchtspecie;
                    break;
                case VerbrandingstoestelEnum.OpenLuchtstralingstoestel:
                    Resultaat = VerbrandingstoesteltypeEnumeration.OpenLuchtstralingstoestel;
                    break;
                case VerbrandingstoestelEnum.Stooktoestel:
                    Resultaat = VerbrandingstoesteltypeEnumeration.Stooktoestel;
                    break;
                case VerbrandingstoestelEnum.TafelkookplaatGasfornuis:
                    Resultaat = VerbrandingstoesteltypeEnumeration.TafelkookplaatGasfornuis;
                    break;
            }

            return Resultaat;
        }

        /// <summary>
        /// Classifies the WTW unit from its free-text description by case-insensitive substring
        /// search.
        /// </summary>
        private static WTWTypeEnumeration VertaalWTWType(String WTWtypeString)
        {
            WTWTypeEnumeration Resultaat = WTWTypeEnumeration.Onbekend;
            // The checks run in a fixed order and the first match wins. A text with both "platen"
            // and "kruisstroom" gives PlatenEnBuizen, so reordering the branches changes results.
            // A text with no keyword stays Onbekend, and a null string throws on ToLower.
            if (WTWtypeString.ToLower().Contains("koude laden"))
            {
                Resultaat = WTWTypeEnumeration.WTWKoudeLader;
            }
            else
            if ((WTWtypeString.ToLower().Contains("platen")) || (WTWtypeString.ToLower().Contains("buizen")))
            {
                Resultaat = WTWTypeEnumeration.PlatenEnBuizen;
            }
            else
            if (WTWtypeString.ToLower().Contains("kruisstroom"))
            {
                Resultaat = WTWTypeEnumeration.Kruisstroom;
            }
            else
            if (WTWtypeString.ToLower().Contains("twee-elementen"))
            {
                Resultaat = WTWTypeEnumeration.TweeElementen;
            }
            else
            if (WTWtypeString.ToLower().Contains("warmtebuis"))
            {
                Resultaat = WTWTypeEnumeration.Warmtebuis;
            }
            else
            if ((WTWtypeString.ToLower().Contains("roterende")) || (WTWtypeString.ToLower().Contains("intermitterende")))
            {
                Resultaat = WTWTypeEnumeration.IntermitterendeWarmteOverdrager;
            }
            else
            if (WTWtypeString.ToLower().Contains("enthalpie"))
            {
                Resultaat = WTWTypeEnumeration.VochtigheidsWTW;
            }
            else
            if (WTWtypeString.ToLower().Contains("tegenstroom"))
            {
                // A counter-flow text is refined by material. If it mentions neither "aluminium"
                // nor "kunststof", it stays Onbekend.
                if (WTWtypeString.ToLower().Contains("aluminium"))
                {
                    Resultaat = WTWTypeEnumeration.TegenstroomAchterelkaar;
                }
                else
                if (WTWtypeString.ToLower().Contains("kunststof"))
                {
                    Resultaat = WTWTypeEnumeration.TegenstroomNaastelkaar;
                }
            }
            return Resultaat;
        }

        /// <summary>
        /// Passes classes 1 to 4 through unchanged; every other value, including Onbekend and Geen,
        /// gives GeenBepaling.
        /// </summary>
        private static LuchtdichtheidsklasseEnumeration VertaalLuchtdichtheidsklasse(LuchtdichtheidsklasseEnum Luchtdichtheidsklasse)
        {
            LuchtdichtheidsklasseEnumeration Resultaat = LuchtdichtheidsklasseEnumeration.GeenBepaling;
            switch (Luchtdichtheidsklasse)
            {
                case LuchtdichtheidsklasseEnum.Ldk_1:
                    Resultaat = LuchtdichtheidsklasseEnumeration.Ldk_1;
                    break;
                case LuchtdichtheidsklasseEnum.Ldk_2:
                    Resultaat = LuchtdichtheidsklasseEnumeration.Ldk_2;
                    break;
                case LuchtdichtheidsklasseEnum.Ldk_3:
                    Resultaat = LuchtdichtheidsklasseEnumeration.Ldk_3;
                    break;
                case LuchtdichtheidsklasseEnum.Ldk_4:
                    Resultaat = LuchtdichtheidsklasseEnumeration.Ldk_4;
                    break;
            }
            return Resultaat;
        }

        /// <summary>
        /// Chooses the XML system variant from the system type, then narrows it by supply,
        /// extraction, zoning and bypass. Each case first sets a fallback for its type, and the
        /// nested checks may replace it.
        /// </summary>
        private static VentilatiesystemenVentilatiesysteemSysteemvariant VertaalVentilatiesysteem(EPGResultaatVentilatieSysteem VentSysResult)
        {
            VentilatievariantEnumeration Resultaat = VentilatievariantEnumeration.VentilatiesysteemA;
            switch (VentSysResult.Type)
            {
                case NEN8088.VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                    Resultaat = VentilatievariantEnumeration.VentilatiesysteemA;
                    // For natural supply and extraction with Volumestroming, the pressure
                    // difference picks the subvariant. Example: 3 is not ≤ 1 but is ≤ 5, so the
                    // result is A2. A value above 10 keeps plain A.
                    if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.Volumestroming)
                    {
                        if (VentSysResult.Drukverschil <= 1)
                        {
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemA1;
                        }
                        else if (VentSysResult.Drukverschil <= 5)
                        {
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemA2;
                        }
                        else if (VentSysResult.Drukverschil <= 10)
                        {
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemA3;
                        }
                    }
                    break;
                case NEN8088.VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                    // Mechanical supply with natural extraction is decided only by the supply
                    // setting; any setting other than the two active ones stays BalansB.
                    Resultaat = VentilatievariantEnumeration.VentilatiesysteemBalansB;
                    if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.ActiefUitblazend)
                    {
                        Resultaat = VentilatievariantEnumeration.VentilatiesysteemC;
                    }
                    else if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.ActiefInblazend)
                    {
                        Resultaat = VentilatievariantEnumeration.VentilatiesysteemD;
                    }
                    break;
                case NEN8088.VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                    // Natural supply with mechanical extraction switches on the extraction setting
                    // first and then on the supply; an extraction setting not listed keeps Cn7.
                    Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn7;
                    switch (VentSysResult.Afvoer)
                    {
                        // Without an active extraction setting, the variant depends only on
                        // Volumestroming supply and the pressure difference, with the same limits
                        // 1, 5 and 10 as above. For example, 7 gives A3u, and above 10 it stays
                        // Cn7.
                        case VentilatieregelsysteemEnum.Geen:
                            if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.Volumestroming)
                            {
                                if (VentSysResult.Drukverschil <= 1)
                                {
                                    Resultaat = VentilatievariantEnumeration.VentilatiesysteemA1l;
                                }
                                else if (VentSysResult.Drukverschil <= 5)
                                {
                                    Resultaat = VentilatievariantEnumeration.VentilatiesysteemA1u;
                                }
                                else if (VentSysResult.Drukverschil <= 10)
                                {
                                    Resultaat = VentilatievariantEnumeration.VentilatiesysteemA3u;
                                }

                            }
                            break;
                        // ActiefUitblazend extraction gives A3l unless the supply is
                        // Volumestroming (AN12) or also ActiefUitblazend (AN13).
                        case VentilatieregelsysteemEnum.ActiefUitblazend:
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemA3l;
                            if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.Volumestroming)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemAN12;
                            }
                            else if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.ActiefUitblazend)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemAN13;
                            }
                            break;
                        // With ActiefInblazend extraction, only Hybride supply moves the variant
                        // away from AN14, to AN15.
                        case VentilatieregelsysteemEnum.ActiefInblazend:
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemAN14;
                            if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.Volumestroming)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemAN14;

                            }
                            else if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.Hybride)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemAN15;
                            }
                            break;
                        // Hybride extraction gives AN14, or AN16 when the supply is
                        // Volumestroming.
                        case VentilatieregelsysteemEnum.Hybride:
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemAN14;
                            if (VentSysResult.Toevoer == VentilatieregelsysteemEnum.Volumestroming)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemAN16;
                            }
                            break;

                    }
                    break;

                case NEN8088.VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                    Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn17;
                    // Zoning is checked before the extraction setting. A zoned system with an
                    // active extraction gives Cn23 or CN25, and a zoned system with any other
                    // extraction keeps Cn17 and skips the bypass check.
                    if (VentSysResult.Zonering == true)
                    {
                        if (VentSysResult.Afvoer == VentilatieregelsysteemEnum.ActiefUitblazend)
                        {
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn23;
                        }
                        else if (VentSysResult.Afvoer == VentilatieregelsysteemEnum.ActiefInblazend)
                        {
                            Resultaat = VentilatievariantEnumeration.VentilatiesysteemCN25;
                        }
                    }
                    else if (VentSysResult.Afvoer == VentilatieregelsysteemEnum.ActiefUitblazend)
                    {
                        Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn22;
                    }
                    else if (VentSysResult.Afvoer == VentilatieregelsysteemEnum.ActiefInblazend)
                    {
                        Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn21;
                    }
                    else if (VentSysResult.WTWUnits.Count() > 0)
                    {
                        // The bypass check is reached only when the system is not zoned, the
                        // extraction is not active, and at least one WTW unit exists. Only the
                        // first unit's bypass share is used.
                        if (VentSysResult.Afvoer == VentilatieregelsysteemEnum.Geen)
                        {
                            // The bypass share is turned into a bypass type. Geen, Gerust and
                            // OpElk10K map to Cn18, Cn19 and Cn20, and any other type keeps Cn17.
                            var type = Regelgeving.NEN8088.Enumeratie.VanBypassaandeelNaarBypasstype(VentSysResult.WTWUnits[0].Bypassaandeel);
                            if (type == BypassTypeEnum.Geen)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn18;
                            }
                            else if (type == BypassTypeEnum.Gerust)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn19;
                            }
                            else if (type == BypassTypeEnum.OpElk10K)
                            {
                                Resultaat = VentilatievariantEnumeration.VentilatiesysteemCn20;
                            }
                        }

                    }
                    break;
                // The type Ander always maps to this variant. Any type not handled in this switch
                // keeps VentilatiesysteemA from the start.
                case NEN8088.VentilatiesysteemEnum.Ander:
                    Resultaat = VentilatievariantEnumeration.WarmteterugwinIIN12;
                    break;
            }

            return new VentilatiesystemenVentilatiesysteemSysteemvariant() { Value = Resultaat };
        }

        private static void VulInstallatiesBevochtiging(GebouwInvoer gebouwInvoerData, RegelgevingProjectGegevens projectGegevens, EPGResultaat resultaatEPG, ref List<Int32> GebruikteVerklaringen)
        {
            // Always assigns an empty, non-null array, whatever the other arguments contain.
            gebouwInvoerData.Bevochtigingssystemen = new BevochtigingssystemenBevochtigingssysteem[]{};
        }

        private static void VulInstallatiesKoeling(GebouwInvoer gebouwInvoerData, RegelgevingProjectGegevens projectGegevens, EPGResultaat resultaatEPG, ref List<Int32> GebruikteVerklaringen)
        {
            // Like the ventilation export, this replaces the cooling array with one element per
            // cooling system, in result order.
            gebouwInvoerData.Koelsystemen = new KoelsystemenKoelsysteem[resultaatEPG.Koeling.Systemen.Count()];
            for (int i = 0; i < resultaatEPG.Koeling.Systemen.Count(); i++)
            {
                KoelsystemenKoelsysteem ks = new KoelsystemenKoelsysteem();
                gebouwInvoerData.Koelsystemen[i] = ks;

                EPGResultaatKoelSysteem koelsys = resultaatEPG.Koeling.Systemen[i];
                // Unlike ventilation, the id here is the loop position i.
                ks.id = i.ToString();
                ks.Omschrijving = koelsys.Naam;
                ks.IsIndividueel = koelsys.Individueel;
                ks.Temperatuurniveau = TemperatuurniveauEnumeration.Gangbaar;
                // The temperature text is matched case-insensitively. Any text containing "ht"
                // gives HT, and anything else keeps Gangbaar.
                if (koelsys.Temperatuur.ToLower().Contains("ht"))
                {
                    ks.Temperatuurniveau = TemperatuurniveauEnumeration.HT;
                }

                // The generator array has one slot per generator, filled by index j in result
                // order.
                ks.Koudeopwekkers = new KoelsystemenKoelsysteemKoudeopwekker[koelsys.Opwekkers.Count()];
                for (int j = 0; j < koelsys.Opwekkers.Count(); j++)
                {
                    EPGResultaatKoelingOpwekker Koelopwekker = koelsys.Opwekkers[j];
                    KoelsystemenKoelsysteemKoudeopwekker vko = new KoelsystemenKoelsysteemKoudeopwekker();
                    ks.Koudeopwekkers[j] = vko;

                    vko.Omschrijving = Koelopwekker.Naam;
                    vko.Energiedrager = VertaalEnergiedrager(Koelopwekker.Energiedrager);

                    // The energy carrier WarmteOngespecificeerd overrides the system type. Only
                    // TypeKoeltoestel is set in that case, and SubtypeKoeltoestel is left as
                    // constructed.
                    if (Koelopwekker.Energiedrager == EnergiedragerEnum.WarmteOngespecificeerd)
                    {
                        vko.TypeKoeltoestel = SoortKoeltoestelEnumeration.Directdoorstromingtoestel;
                    }
                    else
                    {
                        // Only the three passive variants also set a subtype. System types not
                        // listed here leave both type fields as constructed.
                        switch (Koelopwekker.SysteemType)
                        {
                            case KoelsysteemEnum.KoudeOpslag:
                                vko.TypeKoeltoestel = SoortKoeltoestelEnumeration.PassiefKoelsysteem;
                                vko.SubtypeKoeltoestel = SubtypeKoeltoestelEnumeration.PassiefKoelsysteem;
                                break;
                            case KoelsysteemEnum.KoelwaterWKKCentraal:
                                vko.TypeKoeltoestel = SoortKoeltoestelEnumeration.PassiefKoelsysteem;
                                vko.SubtypeKoeltoestel = SubtypeKoeltoestelEnumeration.Airconditioning;
                                break;
                            case KoelsysteemEnum.KoelwaterBinnenkort1MW:
                                vko.TypeKoeltoestel = SoortKoeltoestelEnumeration.PassiefKoelsysteem;
                                vko.SubtypeKoeltoestel = SubtypeKoeltoestelEnumeration.Koelmeubelen;
                                break;
                            case KoelsysteemEnum.Warmtekrachtkoppeling:
                            case KoelsysteemEnum.LokaleWKK:
                                vko.TypeKoeltoestel = SoortKoeltoestelEnumeration.NietElektrischeKoelapparatuur;
                                break;
                            case KoelsysteemEnum.AbsorptieKoud:
                                vko.TypeKoeltoestel = SoortKoeltoestelEnumeration.NietElektrischeKoelapparatuur;
                                break;
                            case KoelsysteemEnum.Koelmeubelen:
                                vko.TypeKoeltoestel = SoortKoeltoestelEnumeration.Koelmeubelen;
                                break;
                        }
                    }

                    // The electrical power is placed in the first band whose upper limit it does
                    // not exceed. Example: 15 is above 2 and at most 20, so it gives
                    // kleiner_dan_EQ_20_kW. At 2 or below, the result depends on the HRe label:
                    // with it, ≤ 2 kW; without it, Niet_bekend. A value above 25000000 matches no
                    // branch, so ElektrVermogen keeps its constructed value.
                    if (Koelopwekker.ElektrVermogenWKK <= 2)
                    {
                        if (Koelopwekker.HReLabel)
                        {
                            vko.ElektrVermogen = ElektrischVermogenEnumeration.kleiner_dan_EQ_2_kW;
                        }
                        else
                        {
                            vko.ElektrVermogen = ElektrischVermogenEnumeration.Niet_bekend;
                        }
                    }
                    else if (Koelopwekker.ElektrVermogenWKK <= 20)
                    {
                        vko.ElektrVermogen = ElektrischVermogenEnumeration.kleiner_dan_EQ_20_kW;
                    }
                    else if (Koelopwekker.ElektrVermogenWKK <= 60)
                    {
                        vko.ElektrVermogen = ElektrischVermogenEnumeration.kleiner_dan_EQ_60_kW;
                    }
                    else if (Koelopwekker.ElektrVermogenWKK <= 200)
                    {
                        vko.ElektrVermogen = ElektrischVermogenEnumeration.kleiner_dan_EQ_200_kW;
                    }
                    else if (Koelopwekker.ElektrVermogenWKK <= 500)
                    {
                        vko.ElektrVermogen = ElektrischVermogenEnumeration.kleiner_dan_EQ_500_kW;
                    }
                    else if (Koelopwekker.ElektrVermogenWKK <= 10000)
                    {
                        vko.ElektrVermogen = ElektrischVermogenEnumeration.kleiner_dan_EQ_10_MW;
                    }
                    else if (Koelopwekker.ElektrVermogenWKK <= 25000000)
                    {
                        vko.ElektrVermogen = ElektrischVermogenEnumeration.kleiner_dan_EQ_25_MW;
                    }
                    vko.eCchpTh = Koelopwekker.eCchpTh;
                    vko.eCchpEl = Koelopwekker.eCchpEl;
                    vko.PCgen = Koelopwekker.Vermogen;
                    vko.BerekenPCgen = Koelopwekker.EigenWaarde;
                    // FCGen is built from the constant 1 with argument 2, so it is the same for
                    // every generator. nCGen uses the generator's own efficiency with argument 3.
                    vko.FCGen = MaakMaandwaardenStr(1, 2);
                    vko.nCGen = MaakMaandwaardenStr(Koelopwekker.Opwekkingsrendement, 3);

                    vko.Hulpenergie = new KoelsystemenKoelsysteemKoudeopwekkerHulpenergie();
                    vko.Hulpenergie.fCgenCtr = Koelopwekker.f_C_gen_ctr;
                    // Only the control factor and the three P_C_aux values come from the
                    // generator; the two flags are fixed.
                    vko.Hulpenergie.NopwInclStandBy = true;
                    vko.Hulpenergie.OokVerw = false;
                    vko.Hulpenergie.PCAuxGenE = Koelopwekker.P_C_aux_ngen_spec;
                    vko.Hulpenergie.PCAuxGenSource = Koelopwekker.P_C_aux_gen_source;
                    vko.Hulpenergie.PCAuxGenSpec = Koelopwekker.P_C_aux_gen_spec;
                }

                // The system-level flags are fixed and set once per cooling system, after all of
                // its generators have been filled.
                ks.Hulpenergie = new KoelsystemenKoelsysteemHulpenergie();
                ks.Hulpenergie.GeslotenCircuit = false;
                ks.Hulpenergie.NopwInclVentilator = true;
                ks.Hulpenergie.PCgenForfaitair = false;
                ks.Hulpenergie.ToerenRegCircPompen = true;
                ks.Hulpenergie.ToerenRegOpwekkers = true;

            }
        }
    }
}
