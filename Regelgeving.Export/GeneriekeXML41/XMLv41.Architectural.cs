/*
 * Converts the NTA8800 building model into the export's calculation-zone data on
 * BuildingInputData, writing one Rekenzones entry for every calculation zone in every climate
 * zone. Each entry collects the zone's usage functions, heating, tap water, envelope parts with
 * their thermal bridges, thermal capacity, lighting (only for non-domestic zones), ventilation and
 * cooling. Links to installations are looked up by ZoneId in the mZone* dictionaries. Those
 * dictionaries are read here but never filled, so they must be populated before this runs; a zone
 * with no entry gets reference 0. Settings held on a climate zone (heating emission, air handling
 * unit flags, cooling input) are copied into every calculation zone under it. Envelope parts that
 * carry a certificate code are matched or added in UsedCertificates and linked by the
 * certificate's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using Regelgeving.CommonData;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;

namespace Regelgeving.Export.GeneriekeXML41;

internal static partial class XMLv41
{
    /// <summary>
    /// Builds new Rekenzones and OnverwarmdeRuimten objects and assigns them to BuildingInputData,
    /// so anything already there is replaced. The array size and the write index follow the same
    /// order, climate zone first and then calculation zone, so entries come out in that nesting
    /// order.
    /// </summary>
    private static void FillArchitectural(GebouwInvoer BuildingInputData, NTA8800Building NTA, ref List<BCRGCertificate> UsedCertificates)
    {
        // The total number of calculation zones across all climate zones sets the array length.
        // For example, climate zones holding 2 and 3 calculation zones give 5 slots, which are
        // filled at num2 = 0 through 4 below.
        int num = NTA.ClimateZones.Sum((ClimateZone c) => c.CalculationZones.Count);
        // Write position into Rekenzones. It advances only once, at the end of each calculation
        // zone, so every slot is written exactly once.
        int num2 = 0;
        BuildingInputData.Rekenzones = new RekenzonesRekenzone[num];
        foreach (ClimateZone item in NTA.ClimateZones)
        {
            foreach (CalculationZone item2 in item.CalculationZones)
            {
                RekenzonesRekenzone rekenzonesRekenzone = new RekenzonesRekenzone();
                rekenzonesRekenzone.Omschrijving = item2.Description;
                rekenzonesRekenzone.Woningbouw = item2.IsDomesticFunction;
                rekenzonesRekenzone.AantalWooneenheden = item2.N_woon_zi;
                // Sized to the full UsageFunctions count, and the loop uses the same index i for
                // the source list and the target array, so output positions match input positions.
                rekenzonesRekenzone.Gebruiksfuncties = new RekenzonesRekenzoneGebruiksfunctie[item2.UsageFunctions.Count()];
                for (int i = 0; i < item2.UsageFunctions.Count(); i++)
                {
                    UsageFunction usageFunction = item2.UsageFunctions[i];
                    if (usageFunction.Function != GebruiksfunctieEnum.Overig)
                    {
                        RekenzonesRekenzoneGebruiksfunctie rekenzonesRekenzoneGebruiksfunctie = new RekenzonesRekenzoneGebruiksfunctie();
                        rekenzonesRekenzoneGebruiksfunctie.Gebruiksoppervlakte = usageFunction.Area;
                        rekenzonesRekenzoneGebruiksfunctie.type = TranslateGebruiksfunctie(usageFunction.Function);
                        rekenzonesRekenzone.Gebruiksfuncties[i] = rekenzonesRekenzoneGebruiksfunctie;
                    }
                }
                rekenzonesRekenzone.Verwarming = new RekenzonesRekenzoneVerwarming();
                // Heating system link: the value stored for this ZoneId in mZoneHeatingSystem,
                // cast to uint, or 0 when the zone has no entry. The dictionary must be filled
                // before this method is called, or every zone gets 0.
                rekenzonesRekenzone.Verwarming.Verwarmingssysteem = new Reference
                {
                    @ref = (uint)(mZoneHeatingSystem.ContainsKey(item2.ZoneId) ? ((int)mZoneHeatingSystem[item2.ZoneId]) : 0)
                };
                // Taken from the climate zone's ventilation input, so all calculation zones within
                // one climate zone share the same value.
                rekenzonesRekenzone.Verwarming.LBKVoorVerwInGebruik = item.VentilationInput.AHUAirHeating;
                // The pump flags are fixed. The main circulation pump is always true and the
                // auxiliary pump always false, whatever the input.
                rekenzonesRekenzone.Verwarming.MaaktGebruikVanHoofdCircPomp = true;
                rekenzonesRekenzone.Verwarming.MaaktGebruikVanAanvCircPomp = false;
                // Exactly one heat emission system is written per zone. It is built from the
                // climate zone's HeatingInput.Emission, so sibling calculation zones get the same
                // type.
                rekenzonesRekenzone.Verwarming.Warmteafgiftesystemen = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem[1];
                rekenzonesRekenzone.Verwarming.Warmteafgiftesystemen[0] = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem();
                rekenzonesRekenzone.Verwarming.Warmteafgiftesystemen[0].Type = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType
                {
                    Value = TranslateHeatingEmissionType(item.HeatingInput.Emission)
                };
                // The comparison is strictly greater than 4.0. A room height of exactly 4.0 gives
                // false and 4.5 gives true.
                rekenzonesRekenzone.Verwarming.Warmteafgiftesystemen[0].HogerDan4m = item.HeatingInput.Emission.RoomHeight > 4.0;
                // One tap water entry per zone, linked through mZoneHotWaterSystem in the same way
                // as heating, with reference 0 when ZoneId is absent.
                rekenzonesRekenzone.Tapwater = new RekenzonesRekenzoneTapwatersysteemInZone[1];
                rekenzonesRekenzone.Tapwater[0] = new RekenzonesRekenzoneTapwatersysteemInZone();
                rekenzonesRekenzone.Tapwater[0].Tapwatersysteem = new Reference
                {
                    @ref = (uint)(mZoneHotWaterSystem.ContainsKey(item2.ZoneId) ? ((int)mZoneHotWaterSystem[item2.ZoneId]) : 0)
                };
                rekenzonesRekenzone.Tapwater[0].AgZone = item2.A_g;
                rekenzonesRekenzone.Transmissie = new RekenzonesRekenzoneTransmissie();
                // Totaaloppervlakte comes from the zone's own A_ls after Afronden2. It is not
                // summed from the construction parts listed below.
                rekenzonesRekenzone.Transmissie.Totaaloppervlakte = item2.A_ls.Afronden2();
                // Counts only parts with A > 0.0 across all six part lists. Each loop below
                // applies the same test, so exactly num3 slots get written. For example, 3 windows
                // with one at area 0 plus 4 facades give 6. If the filter changes here, the loops
                // must change with it, or slots are left empty or the index runs past the array.
                int num3 = item2.Windows.Count((NTA8800Window w) => w.A > 0.0) + item2.Doors.Count((EnvelopePart d) => d.A > 0.0) + item2.Facades.Count((EnvelopePart f) => f.A > 0.0) + item2.Roofs.Count((EnvelopePart r) => r.A > 0.0) + item2.Floors.Count((NTA8800Floor f) => f.A > 0.0) + item2.Panels.Count((EnvelopePart p) => p.A > 0.0);
                rekenzonesRekenzone.Transmissie.Constructiedelen = new ConstructiedelenConstructiedeel[num3];
                // Shared write index across all six loops. Parts are written in the order windows,
                // doors, panels, facades, roofs, floors, which differs from the order of terms in
                // the count above.
                int num4 = 0;
                foreach (NTA8800Window window in item2.Windows)
                {
                    // Zero or negative areas are skipped. A NaN area also fails this test,
                    // matching the count, which uses the same comparison.
                    if (!(window.A > 0.0))
                    {
                        continue;
                    }
                    ConstructiedelenConstructiedeel constructiedelenConstructiedeel = new ConstructiedelenConstructiedeel();
                    constructiedelenConstructiedeel.Omschrijving = window.Name;
                    constructiedelenConstructiedeel.Begrenzing = TranslateBoundaries(window.AdjacentTo);
                    constructiedelenConstructiedeel.Oppervlakte = window.A.Afronden2();
                    // The inclination is written as a string through MakeStringFromDouble with 0
                    // as its second argument. The orientation translation takes both the
                    // orientation and the inclination.
                    constructiedelenConstructiedeel.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(window.Inclination, 0);
                    constructiedelenConstructiedeel.Orientatie = TranslateOrientation(window.Orientation, window.Inclination);
                    // Below 75 degrees a part is classed as dak, and from 75 up as gevel. For
                    // example, a 30 degree roof light becomes dak and a 90 degree window becomes
                    // gevel. Doors, panels, facades and roofs repeat the same threshold.
                    if (window.Inclination < 75.0)
                    {
                        constructiedelenConstructiedeel.Vlaktype = VlaktypeEnumeration.dak;
                    }
                    else
                    {
                        constructiedelenConstructiedeel.Vlaktype = VlaktypeEnumeration.gevel;
                    }
                    ConstructiedelenConstructiedeelRaam constructiedelenConstructiedeelRaam = new ConstructiedelenConstructiedeelRaam();
                    // The g and U values are copied as they are, without the rounding applied to
                    // the area.
                    constructiedelenConstructiedeelRaam.g = window.g_gl;
                    constructiedelenConstructiedeelRaam.U = window.U;
                    // The sunblind values and their Specified flags are set only when a sunblind
                    // exists. With XmlSerializer's Specified pattern, a window without sunblinds
                    // leaves both elements out of the output.
                    if (window.SunBlinds != SunBlindsType.None)
                    {
                        constructiedelenConstructiedeelRaam.ZonweringSpecified = true;
                        constructiedelenConstructiedeelRaam.Zonwering = TranslateSunblinds(window.SunBlinds);
                        constructiedelenConstructiedeelRaam.ZonweringAutomatischSpecified = true;
                        // Only SunBlindsControlType.Automatic writes true. Every other control
                        // type writes false.
                        constructiedelenConstructiedeelRaam.ZonweringAutomatisch = window.SunBlindsControl == SunBlindsControlType.Automatic;
                    }
                    constructiedelenConstructiedeel.Item1 = constructiedelenConstructiedeelRaam;
                    // A Belemmeringen element is created when either the heating or the cooling
                    // obstruction type differs from the enum's zero value. Its Type and its items
                    // below are taken from ObstructionTypeHeating.
                    if (window.ObstructionTypeHeating != 0 || window.ObstructionTypeCooling != 0)
                    {
                        constructiedelenConstructiedeel.Belemmeringen = new Belemmeringen();
                        constructiedelenConstructiedeel.Belemmeringen.Type = TranslateObstructionType(window.ObstructionTypeHeating);
                        // ItemsElementName and Items are parallel arrays: the name at index n says
                        // which element the object at index n is serialized as. Overhang and
                        // ConstantHeight each fill a single pair.
                        if (window.ObstructionTypeHeating == TypeOfObstruction.Overhang)
                        {
                            constructiedelenConstructiedeel.Belemmeringen.ItemsElementName = new ItemsChoiceType[1];
                            constructiedelenConstructiedeel.Belemmeringen.Items = new object[1];
                            constructiedelenConstructiedeel.Belemmeringen.ItemsElementName[0] = ItemsChoiceType.Overstek;
                            BelemmeringenOverstek belemmeringenOverstek = new BelemmeringenOverstek
                            {
                                Hoogte = window.OverhangHeight,
                                Diepte = window.OverhangDepth
                            };
                            constructiedelenConstructiedeel.Belemmeringen.Items[0] = belemmeringenOverstek;
                        }
                        else if (window.ObstructionTypeHeating == TypeOfObstruction.ConstantHeight)
                        {
                            constructiedelenConstructiedeel.Belemmeringen.ItemsElementName = new ItemsChoiceType[1];
                            constructiedelenConstructiedeel.Belemmeringen.Items = new object[1];
                            constructiedelenConstructiedeel.Belemmeringen.ItemsElementName[0] = ItemsChoiceType.ConstanteHoogte;
                            BelemmeringenConstanteHoogte belemmeringenConstanteHoogte = new BelemmeringenConstanteHoogte
                            {
                                Hoogte = window.ObstructionHeight,
                                Afstand = window.ObstructionDistance
                            };
                            constructiedelenConstructiedeel.Belemmeringen.Items[0] = belemmeringenConstanteHoogte;
                        }
                        else if (window.ObstructionTypeHeating == TypeOfObstruction.OverhangLeftRight || window.ObstructionTypeHeating == TypeOfObstruction.Left || window.ObstructionTypeHeating == TypeOfObstruction.Right)
                        {
                            // Slot count for side obstructions: 2 for OverhangLeftRight, and 1 for
                            // Left or Right alone.
                            int num5 = 1;
                            if (window.ObstructionTypeHeating == TypeOfObstruction.OverhangLeftRight)
                            {
                                num5 = 2;
                            }
                            constructiedelenConstructiedeel.Belemmeringen.ItemsElementName = new ItemsChoiceType[num5];
                            constructiedelenConstructiedeel.Belemmeringen.Items = new object[num5];
                            // Starts at the last slot. With OverhangLeftRight, num5 is 2, so
                            // Rechts goes to index 1, num6 drops to 0, and Links goes to index 0.
                            // Right alone puts Rechts at index 0. Left alone skips the Rechts
                            // block and puts Links at index 0.
                            int num6 = num5 - 1;
                            if (window.ObstructionTypeHeating == TypeOfObstruction.OverhangLeftRight || window.ObstructionTypeHeating == TypeOfObstruction.Right)
                            {
                                constructiedelenConstructiedeel.Belemmeringen.ItemsElementName[num6] = ItemsChoiceType.Rechts;
                                Zijbelemmering zijbelemmering = new Zijbelemmering
                                {
                                    Diepte = window.ObstructionRightDepth,
                                    Afstand = window.ObstructionRightDistance,
                                    Hoogte = window.ObstructionRightHeight
                                };
                                constructiedelenConstructiedeel.Belemmeringen.Items[num6] = zijbelemmering;
                            }
                            if (window.ObstructionTypeHeating == TypeOfObstruction.OverhangLeftRight)
                            {
                                // The decrement happens only in the two-sided case, so that Links
                                // does not overwrite Rechts. In the one-sided cases the single
                                // slot 0 is used directly.
                                num6--;
                            }
                            if (window.ObstructionTypeHeating == TypeOfObstruction.OverhangLeftRight || window.ObstructionTypeHeating == TypeOfObstruction.Left)
                            {
                                constructiedelenConstructiedeel.Belemmeringen.ItemsElementName[num6] = ItemsChoiceType.Links;
                                Zijbelemmering zijbelemmering2 = new Zijbelemmering
                                {
                                    Diepte = window.ObstructionLeftDepth,
                                    Afstand = window.ObstructionLeftDistance,
                                    Hoogte = window.ObstructionLeftHeight
                                };
                                constructiedelenConstructiedeel.Belemmeringen.Items[num6] = zijbelemmering2;
                            }
                        }
                    }
                    // A null, empty or whitespace-only code means no certificate, and
                    // kwaliteitsverklaring is left unset.
                    if (!string.IsNullOrWhiteSpace(window.CertificateCode))
                    {
                        bool flag = false;
                        // Gets a certificate for this code from UsedCertificates and reports
                        // through the out flag. Title and the U value are filled only when the
                        // flag comes back true, but the part is linked to the certificate's Id in
                        // both cases.
                        BCRGCertificate bCRGCertificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, window.CertificateCode, out flag);
                        if (flag)
                        {
                            bCRGCertificate.Title = "U raam";
                            bCRGCertificate.Values.Add("U", window.U);
                        }
                        // The certificate is referenced by its Id converted to text.
                        constructiedelenConstructiedeel.kwaliteitsverklaring = bCRGCertificate.Id.ToString();
                    }
                    // Stored at the shared index, which advances only for parts that passed the
                    // area test.
                    rekenzonesRekenzone.Transmissie.Constructiedelen[num4] = constructiedelenConstructiedeel;
                    num4++;
                }
                // Doors follow the window pattern without glazing, sunblind or obstruction data.
                // Only U goes into the Deur element, and the certificate records U under the title
                // "U deur".
                foreach (EnvelopePart door in item2.Doors)
                {
                    if (!(door.A > 0.0))
                    {
                        continue;
                    }
                    ConstructiedelenConstructiedeel constructiedelenConstructiedeel2 = new ConstructiedelenConstructiedeel();
                    constructiedelenConstructiedeel2.Omschrijving = door.Name;
                    constructiedelenConstructiedeel2.Begrenzing = TranslateBoundaries(door.AdjacentTo);
                    constructiedelenConstructiedeel2.Oppervlakte = door.A.Afronden2();
                    constructiedelenConstructiedeel2.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(door.Inclination, 0);
                    constructiedelenConstructiedeel2.Orientatie = TranslateOrientation(door.Orientation, door.Inclination);
                    if (door.Inclination < 75.0)
                    {
                        constructiedelenConstructiedeel2.Vlaktype = VlaktypeEnumeration.dak;
                    }
                    else
                    {
                        constructiedelenConstructiedeel2.Vlaktype = VlaktypeEnumeration.gevel;
                    }
                    ConstructiedelenConstructiedeelDeur constructiedelenConstructiedeelDeur = new ConstructiedelenConstructiedeelDeur();
                    constructiedelenConstructiedeelDeur.U = door.U;
                    constructiedelenConstructiedeel2.Item1 = constructiedelenConstructiedeelDeur;
                    if (!string.IsNullOrWhiteSpace(door.CertificateCode))
                    {
                        bool flag2 = false;
                        BCRGCertificate bCRGCertificate2 = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, door.CertificateCode, out flag2);
                        if (flag2)
                        {
                            bCRGCertificate2.Title = "U deur";
                            bCRGCertificate2.Values.Add("U", door.U);
                        }
                        constructiedelenConstructiedeel2.kwaliteitsverklaring = bCRGCertificate2.Id.ToString();
                    }
                    rekenzonesRekenzone.Transmissie.Constructiedelen[num4] = constructiedelenConstructiedeel2;
                    num4++;
                }
                // Panels are handled like doors, with a Paneel element holding U. Their slots come
                // directly after the doors.
                foreach (EnvelopePart panel in item2.Panels)
                {
                    if (!(panel.A > 0.0))
                    {
                        continue;
                    }
                    ConstructiedelenConstructiedeel constructiedelenConstructiedeel3 = new ConstructiedelenConstructiedeel();
                    constructiedelenConstructiedeel3.Omschrijving = panel.Name;
                    constructiedelenConstructiedeel3.Begrenzing = TranslateBoundaries(panel.AdjacentTo);
                    constructiedelenConstructiedeel3.Oppervlakte = panel.A.Afronden2();
                    constructiedelenConstructiedeel3.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(panel.Inclination, 0);
                    constructiedelenConstructiedeel3.Orientatie = TranslateOrientation(panel.Orientation, panel.Inclination);
                    if (panel.Inclination < 75.0)
                    {
                        constructiedelenConstructiedeel3.Vlaktype = VlaktypeEnumeration.dak;
                    }
                    else
                    {
                        constructiedelenConstructiedeel3.Vlaktype = VlaktypeEnumeration.gevel;
                    }
                    ConstructiedelenConstructiedeelPaneel constructiedelenConstructiedeelPaneel = new ConstructiedelenConstructiedeelPaneel();
                    constructiedelenConstructiedeelPaneel.U = panel.U;
                    constructiedelenConstructiedeel3.Item1 = constructiedelenConstructiedeelPaneel;
                    if (!string.IsNullOrWhiteSpace(panel.CertificateCode))
                    {
                        bool flag3 = false;
                        BCRGCertificate bCRGCertificate3 = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, panel.CertificateCode, out flag3);
                        if (flag3)
                        {
                            bCRGCertificate3.Title = "U paneel";
                            bCRGCertificate3.Values.Add("U", panel.U);
                        }
                        constructiedelenConstructiedeel3.kwaliteitsverklaring = bCRGCertificate3.Id.ToString();
                    }
                    rekenzonesRekenzone.Transmissie.Constructiedelen[num4] = constructiedelenConstructiedeel3;
                    num4++;
                }
                // Facades carry Rc in a Dicht element instead of U, and a new certificate records
                // Rc rather than U.
                foreach (EnvelopePart facade in item2.Facades)
                {
                    if (!(facade.A > 0.0))
                    {
                        continue;
                    }
                    ConstructiedelenConstructiedeel constructiedelenConstructiedeel4 = new ConstructiedelenConstructiedeel();
                    constructiedelenConstructiedeel4.Omschrijving = facade.Name;
                    constructiedelenConstructiedeel4.Begrenzing = TranslateBoundaries(facade.AdjacentTo);
                    constructiedelenConstructiedeel4.Oppervlakte = facade.A.Afronden2();
                    constructiedelenConstructiedeel4.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(facade.Inclination, 0);
                    constructiedelenConstructiedeel4.Orientatie = TranslateOrientation(facade.Orientation, facade.Inclination);
                    if (facade.Inclination < 75.0)
                    {
                        constructiedelenConstructiedeel4.Vlaktype = VlaktypeEnumeration.dak;
                    }
                    else
                    {
                        constructiedelenConstructiedeel4.Vlaktype = VlaktypeEnumeration.gevel;
                    }
                    ConstructiedelenConstructiedeelDicht constructiedelenConstructiedeelDicht = new ConstructiedelenConstructiedeelDicht();
                    constructiedelenConstructiedeelDicht.Rc = facade.Rc;
                    constructiedelenConstructiedeel4.Item1 = constructiedelenConstructiedeelDicht;
                    if (!string.IsNullOrWhiteSpace(facade.CertificateCode))
                    {
                        bool flag4 = false;
                        BCRGCertificate bCRGCertificate4 = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, facade.CertificateCode, out flag4);
                        if (flag4)
                        {
                            bCRGCertificate4.Title = "Rc gevel";
                            bCRGCertificate4.Values.Add("Rc", facade.Rc);
                        }
                        constructiedelenConstructiedeel4.kwaliteitsverklaring = bCRGCertificate4.Id.ToString();
                    }
                    rekenzonesRekenzone.Transmissie.Constructiedelen[num4] = constructiedelenConstructiedeel4;
                    num4++;
                }
                // Roofs use the same 75 degree split as facades, so a roof part at 80 degrees is
                // written with Vlaktype gevel.
                foreach (EnvelopePart roof in item2.Roofs)
                {
                    if (!(roof.A > 0.0))
                    {
                        continue;
                    }
                    ConstructiedelenConstructiedeel constructiedelenConstructiedeel5 = new ConstructiedelenConstructiedeel();
                    constructiedelenConstructiedeel5.Omschrijving = roof.Name;
                    constructiedelenConstructiedeel5.Begrenzing = TranslateBoundaries(roof.AdjacentTo);
                    constructiedelenConstructiedeel5.Oppervlakte = roof.A.Afronden2();
                    constructiedelenConstructiedeel5.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(roof.Inclination, 0);
                    constructiedelenConstructiedeel5.Orientatie = TranslateOrientation(roof.Orientation, roof.Inclination);
                    if (roof.Inclination < 75.0)
                    {
                        constructiedelenConstructiedeel5.Vlaktype = VlaktypeEnumeration.dak;
                    }
                    else
                    {
                        constructiedelenConstructiedeel5.Vlaktype = VlaktypeEnumeration.gevel;
                    }
                    ConstructiedelenConstructiedeelDicht constructiedelenConstructiedeelDicht2 = new ConstructiedelenConstructiedeelDicht();
                    constructiedelenConstructiedeelDicht2.Rc = roof.Rc;
                    constructiedelenConstructiedeel5.Item1 = constructiedelenConstructiedeelDicht2;
                    if (!string.IsNullOrWhiteSpace(roof.CertificateCode))
                    {
                        bool flag5 = false;
                        BCRGCertificate bCRGCertificate5 = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, roof.CertificateCode, out flag5);
                        if (flag5)
                        {
                            bCRGCertificate5.Title = "Rc dak";
                            bCRGCertificate5.Values.Add("Rc", roof.Rc);
                        }
                        constructiedelenConstructiedeel5.kwaliteitsverklaring = bCRGCertificate5.Id.ToString();
                    }
                    rekenzonesRekenzone.Transmissie.Constructiedelen[num4] = constructiedelenConstructiedeel5;
                    num4++;
                }
                // Floors differ from the other parts in the Vlaktype used below 75 degrees, which
                // is vloer instead of dak, and in the extra perimeter and below-grade data.
                foreach (NTA8800Floor floor in item2.Floors)
                {
                    if (!(floor.A > 0.0))
                    {
                        continue;
                    }
                    ConstructiedelenConstructiedeel constructiedelenConstructiedeel6 = new ConstructiedelenConstructiedeel();
                    constructiedelenConstructiedeel6.Omschrijving = floor.Name;
                    constructiedelenConstructiedeel6.Begrenzing = TranslateBoundaries(floor.AdjacentTo);
                    constructiedelenConstructiedeel6.Oppervlakte = floor.A.Afronden2();
                    constructiedelenConstructiedeel6.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(floor.Inclination, 0);
                    constructiedelenConstructiedeel6.Orientatie = TranslateOrientation(floor.Orientation, floor.Inclination);
                    if (floor.Inclination < 75.0)
                    {
                        constructiedelenConstructiedeel6.Vlaktype = VlaktypeEnumeration.vloer;
                    }
                    else
                    {
                        constructiedelenConstructiedeel6.Vlaktype = VlaktypeEnumeration.gevel;
                    }
                    ConstructiedelenConstructiedeelVloer constructiedelenConstructiedeelVloer = new ConstructiedelenConstructiedeelVloer();
                    // For a floor bordering BuitenLuchtGrondStruc, the larger of R_bf and Rc is
                    // written. For example, Rc 3.5 and R_bf 4.0 give 4.0. Every other boundary
                    // writes Rc. A new certificate below still records floor.Rc.
                    constructiedelenConstructiedeelVloer.Rc = ((floor.AdjacentTo == BegrenzingTypeEnum.BuitenLuchtGrondStruc && floor.R_bf > floor.Rc) ? floor.R_bf : floor.Rc);
                    // Perimeter is the summed Length of the floor's Perimeters thermal bridges. An
                    // empty list gives 0.
                    constructiedelenConstructiedeelVloer.Perimeter = floor.Perimeters.Sum((ThermalBridge p) => p.Length);
                    // Only a negative h marks the floor as below ground level. An h of exactly 0
                    // writes false.
                    constructiedelenConstructiedeelVloer.OnderMaaiveld = floor.h < 0.0;
                    constructiedelenConstructiedeel6.Item1 = constructiedelenConstructiedeelVloer;
                    if (!string.IsNullOrWhiteSpace(floor.CertificateCode))
                    {
                        bool flag6 = false;
                        BCRGCertificate bCRGCertificate6 = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, floor.CertificateCode, out flag6);
                        if (flag6)
                        {
                            bCRGCertificate6.Title = "Rc vloer";
                            bCRGCertificate6.Values.Add("Rc", floor.Rc);
                        }
                        constructiedelenConstructiedeel6.kwaliteitsverklaring = bCRGCertificate6.Id.ToString();
                    }
                    rekenzonesRekenzone.Transmissie.Constructiedelen[num4] = constructiedelenConstructiedeel6;
                    num4++;
                }
                // Gathers the linear thermal bridges of every part in the order facades, roofs,
                // floors, windows, doors, panels. No area test is applied here, so bridges are
                // taken from every part in the lists.
                List<ThermalBridge> list = new List<ThermalBridge>();
                list.AddRange(item2.Facades.SelectMany((EnvelopePart f) => f.LineairThermalBridges));
                list.AddRange(item2.Roofs.SelectMany((EnvelopePart f) => f.LineairThermalBridges));
                list.AddRange(item2.Floors.SelectMany((NTA8800Floor f) => f.LineairThermalBridges));
                list.AddRange(item2.Windows.SelectMany((NTA8800Window f) => f.LineairThermalBridges));
                list.AddRange(item2.Doors.SelectMany((EnvelopePart f) => f.LineairThermalBridges));
                list.AddRange(item2.Panels.SelectMany((EnvelopePart f) => f.LineairThermalBridges));
                // Sized to the collected list, and num7 walks it in the same order, so each bridge
                // fills one slot.
                rekenzonesRekenzone.Transmissie.Koudebruggen = new KoudebruggenKoudebrug[list.Count];
                int num7 = 0;
                foreach (ThermalBridge item3 in list)
                {
                    KoudebruggenKoudebrug koudebruggenKoudebrug = new KoudebruggenKoudebrug();
                    koudebruggenKoudebrug.Omschrijving = item3.Name;
                    // Length passes through Afronden2 and Psi through Afronden with 4. The name is
                    // copied unchanged.
                    koudebruggenKoudebrug.Lengte = item3.Length.Afronden2();
                    koudebruggenKoudebrug.LineaireWarmtedoorgangscoefficient = item3.Psi.Afronden(4);
                    rekenzonesRekenzone.Transmissie.Koudebruggen[num7] = koudebruggenKoudebrug;
                    num7++;
                }
                rekenzonesRekenzone.ThermischeCapaciteit = new RekenzonesRekenzoneThermischeCapaciteit();
                // Bouwwijze and MassaVloerConstructie are both derived from the same
                // ConstructionMass, each through its own translator.
                rekenzonesRekenzone.ThermischeCapaciteit.Bouwwijze = TranslateBuildingmethod(item2.ConstructionMass);
                // CmForfaitair is always true. Cm takes C_m_int_eff after Afronden2.
                rekenzonesRekenzone.ThermischeCapaciteit.CmForfaitair = true;
                rekenzonesRekenzone.ThermischeCapaciteit.Cm = item2.C_m_int_eff.Afronden2();
                rekenzonesRekenzone.ThermischeCapaciteit.GeslotenPlafond = item2.LoweredCeiling;
                rekenzonesRekenzone.ThermischeCapaciteit.MassaVloerConstructie = TranslateFloorMass(item2.ConstructionMass);
                // Lighting is written only for non-domestic zones. Domestic zones leave
                // Verlichting unset.
                if (!item2.IsDomesticFunction)
                {
                    rekenzonesRekenzone.Verlichting = new RekenzonesRekenzoneVerlichting();
                    int count = item2.Lighting.LightingZones.Count;
                    rekenzonesRekenzone.Verlichting.Verlichtingszone = new RekenzonesRekenzoneVerlichtingVerlichtingszone[count];
                    for (int j = 0; j < count; j++)
                    {
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j] = new RekenzonesRekenzoneVerlichtingVerlichtingszone();
                        // Fixture power is the sum of P_n over the lighting zone's fixtures. For
                        // example, fixtures of 120 and 80 give 200, and a zone without fixtures
                        // gives 0.
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Armatuurvermogen = new RekenzonesRekenzoneVerlichtingVerlichtingszoneArmatuurvermogen
                        {
                            Value = item2.Lighting.LightingZones[j].LightingFixtures.Sum((LightingFixture f) => f.P_n)
                        };
                        // One Daglichtsector object is created per daylight segment, so the count
                        // matches, but no segment values are copied into them.
                        int count2 = item2.Lighting.LightingZones[j].LightingDaylightSegments.Count;
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Daglichtsector = new RekenzonesRekenzoneVerlichtingVerlichtingszoneDaglichtsector[count2];
                        for (int k = 0; k < count2; k++)
                        {
                            rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Daglichtsector[k] = new RekenzonesRekenzoneVerlichtingVerlichtingszoneDaglichtsector();
                        }
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Nieuwwaardecompensatie = item2.Lighting.LightingZones[j].F_c;
                        // The Specified flags are set together with their values, so
                        // Nieuwwaardecompensatie and Technologie are always serialized for
                        // non-domestic zones.
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].NieuwwaardecompensatieSpecified = true;
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Oppervlakte = item2.Lighting.LightingZones[j].A_g_vqj;
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].ParasitairVermogen = new RekenzonesRekenzoneVerlichtingVerlichtingszoneParasitairVermogen();
                        // The parasitic power uses the lighting zone's P_pc_rounded value as it
                        // is.
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].ParasitairVermogen.Value = item2.Lighting.LightingZones[j].P_pc_rounded;
                        // Technology and control are both derived from the whole lighting zone
                        // object rather than from a single field.
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Technologie = TranslateLightingTechnology(item2.Lighting.LightingZones[j]);
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].TechnologieSpecified = true;
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Verlichtingsregeling = new RekenzonesRekenzoneVerlichtingVerlichtingszoneVerlichtingsregeling();
                        rekenzonesRekenzone.Verlichting.Verlichtingszone[j].Verlichtingsregeling.Value = TranslateLightingControl(item2.Lighting.LightingZones[j]);
                    }
                }
                rekenzonesRekenzone.Ventilatie = new RekenzonesRekenzoneVentilatie();
                // Ventilation link from mZoneVentilationSystem, with the same fallback to
                // reference 0 when ZoneId has no entry.
                rekenzonesRekenzone.Ventilatie.Ventilatiesysteem = new Reference
                {
                    @ref = (uint)(mZoneVentilationSystem.ContainsKey(item2.ZoneId) ? ((int)mZoneVentilationSystem[item2.ZoneId]) : 0)
                };
                rekenzonesRekenzone.Koeling = new RekenzonesRekenzoneKoeling();
                // Cooling link from mZoneCoolingSystem, with the same fallback to reference 0.
                rekenzonesRekenzone.Koeling.Koelsysteem = new Reference
                {
                    @ref = (uint)(mZoneCoolingSystem.ContainsKey(item2.ZoneId) ? ((int)mZoneCoolingSystem[item2.ZoneId]) : 0)
                };
                // Taken from the climate zone's ventilation input, shared by all of its
                // calculation zones.
                rekenzonesRekenzone.Koeling.LBKVoorKoelingInGebruik = item.VentilationInput.AHUAirCooling;
                // This lookup uses ZoneId, like the cooling reference above.
                // When the key is found, emission details are written only if the climate zone has
                // a cooling emission. Otherwise Koudeafgiftesystemen stays unset.
                if (mZoneCoolingSystem.ContainsKey(item2.ZoneId))
                {
                    if (item.CoolingInput.Emission != null)
                    {
                        rekenzonesRekenzone.Koeling.Koudeafgiftesystemen = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem[1];
                        rekenzonesRekenzone.Koeling.Koudeafgiftesystemen[0] = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem();
                        rekenzonesRekenzone.Koeling.Koudeafgiftesystemen[0].Type = new RekenzonesRekenzoneKoelingKoudeafgiftesysteemType
                        {
                            Value = TranslateCoolingEmissionType(item.CoolingInput.Emission)
                        };
                        // Emission control and hydraulic tuning come from the climate zone's
                        // CoolingInput, so every calculation zone in that climate zone writes the
                        // same values.
                        rekenzonesRekenzone.Koeling.Koudeafgiftesystemen[0].Afgifteregeling = TranslateCoolingEmissionControl(item.CoolingInput.TemperatureControl);
                        rekenzonesRekenzone.Koeling.Koudeafgiftesystemen[0].WaterzijdigeInregeling = TranslateCoolingHydraulicTuning(item.CoolingInput.HydraulicTuning);
                    }
                }
                else
                {
                    // When ZoneId has no cooling system entry, a single emission entry is written
                    // whose Type object has no Value assigned here. This differs from the case
                    // above where the key is found but Emission is null, which writes no entry at
                    // all.
                    rekenzonesRekenzone.Koeling.Koudeafgiftesystemen = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem[1];
                    rekenzonesRekenzone.Koeling.Koudeafgiftesystemen[0] = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem();
                    rekenzonesRekenzone.Koeling.Koudeafgiftesystemen[0].Type = new RekenzonesRekenzoneKoelingKoudeafgiftesysteemType();
                }
                // Stores the finished zone and moves to the next slot. After the last zone, num2
                // equals num.
                BuildingInputData.Rekenzones[num2] = rekenzonesRekenzone;
                num2++;
            }
        }

        // A new, empty OnverwarmdeRuimten object is assigned. No unheated spaces are added to it
        // here.
        BuildingInputData.OnverwarmdeRuimten = new OnverwarmdeRuimten();
    }
}
