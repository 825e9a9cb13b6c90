/*
 * Turns the calculation zones of an NTA 8800 building model into the Rekenzones array of the
 * generic XML v40 building input, one element per calculation zone, ordered by climate zone and
 * then by zone. Each element gets the zone's usage functions, envelope parts with positive area,
 * thermal bridges, thermal capacity, lighting for non-residential zones, and heating, hot water,
 * ventilation and cooling settings taken from the parent climate zone. Systems are linked by
 * reference numbers looked up by ZoneId in the mZoneHeatingSystem, mZoneHotWaterSystem,
 * mZoneVentilationSystem and mZoneCoolingSystem maps. Those maps are only read here, so they must
 * be filled before FillArchitectural runs. Certificates that envelope parts reference are added to
 * the caller's UsedCertificates list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using static Regelgeving.ExportNTA8800.XmlExportNTA8800;

namespace Regelgeving.Export.GeneriekeXML40
{
    internal static partial class XMLv40
    {
        /// <summary>
        /// Builds one calculation-zone element per zone of every climate zone. Heating, cooling and
        /// ventilation settings come from the parent climate zone. UsedCertificates gathers the
        /// certificates that envelope parts reference, so it grows across all zones.
        /// </summary>
        internal static void FillArchitectural(GebouwInvoer BuildingInputData, NTA8800Building NTA, ref List<BCRGCertificate> UsedCertificates)
        {
            // The array is sized by the total zone count over all climate zones, so the nested
            // loops below fill every slot exactly once through i.
            var nrRekenzones = NTA.ClimateZones.Sum(c => c.CalculationZones.Count);
            // i is the write position in the flat Rekenzones array. For example, with two climate
            // zones holding 2 and 3 calculation zones, the array has 5 slots, and the first zone
            // of the second climate zone lands at index 2.
            var i = 0;
            // A new array is assigned on every call, so any Rekenzones set earlier on
            // BuildingInputData is replaced, not extended.
            BuildingInputData.Rekenzones = new RekenzonesRekenzone[nrRekenzones];
            // Every calculation zone inside one climate zone reads the same HeatingInput,
            // VentilationInput and CoolingInput from rv, so their heating emission, AHU flags and
            // cooling emission data come out identical.
            foreach (var rv in NTA.ClimateZones)
            {
                foreach (var rz in rv.CalculationZones)
                {
                    // The element is filled field by field and stored at index i only at the end
                    // of the inner loop body.
                    var rzXML = new RekenzonesRekenzone();
                    rzXML.Omschrijving = rz.Description;
                    rzXML.Woningbouw = rz.IsDomesticFunction;
                    // N_woon_zi is copied as it is, without rounding, unlike the envelope areas
                    // further down.
                    rzXML.AantalWooneenheden = rz.N_woon_zi;
                    // One slot per usage function, including Unknown ones; Unknown slots are never
                    // filled and stay null, so index j still lines up with rz.UsageFunctions.
                    rzXML.Gebruiksfuncties = new RekenzonesRekenzoneGebruiksfunctie[rz.UsageFunctions.Count()];
                    // Count() is evaluated again on each pass, and the same index j is used both
                    // to read UsageFunctions and to write Gebruiksfuncties, which keeps the two
                    // arrays aligned.
                    for (var j = 0; j < rz.UsageFunctions.Count(); j++)
                    {
                        var gf = rz.UsageFunctions[j];
                        if (gf.Function != GebruiksfunctieEnum.Unknown)
                        {
                            var gfXML = new RekenzonesRekenzoneGebruiksfunctie();
                            gfXML.Gebruiksoppervlakte = gf.Area;
                            // The usage area is copied unrounded, while transmission areas below
                            // go through Afronden2.
                            gfXML.type = TranslateGebruiksfunctie(gf.Function);
                            rzXML.Gebruiksfuncties[j] = gfXML;
                        }
                    }
                    // The heating block is always created, even for a zone that has no entry in
                    // the heating map and so gets reference 0.
                    rzXML.Verwarming = new RekenzonesRekenzoneVerwarming();
                    // A zone without an entry in the heating map gets reference 0 instead of
                    // throwing; the same fallback is used for hot water, ventilation and cooling
                    // below.
                    rzXML.Verwarming.Verwarmingssysteem = new Reference()
                    {
                        @ref = (uint)(mZoneHeatingSystem.ContainsKey(rz.ZoneId) ? mZoneHeatingSystem[rz.ZoneId] : 0)
                    };
                    // The transport type, the main circulation pump flag (true) and the auxiliary
                    // circulation pump flag (false) are fixed values, whatever the input model
                    // holds.
                    rzXML.Verwarming.Warmtetransport = WarmteKoudeTransportEnumeration.Item;
                    // Air heating by the air handling unit is a climate-zone setting taken from
                    // the ventilation input, not from the heating input.
                    rzXML.Verwarming.LBKVoorVerwInGebruik = rv.VentilationInput.AHUAirHeating;
                    rzXML.Verwarming.MaaktGebruikVanHoofdCircPomp = true;
                    rzXML.Verwarming.MaaktGebruikVanAanvCircPomp = false;
                    // Exactly one heat emission system is written per zone. It is built from the
                    // climate zone's heating emission, which is dereferenced here and on the next
                    // lines without a null check, so HeatingInput.Emission must be set on every
                    // climate zone.
                    rzXML.Verwarming.Warmteafgiftesystemen = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem[1];
                    rzXML.Verwarming.Warmteafgiftesystemen[0] = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem();
                    rzXML.Verwarming.Warmteafgiftesystemen[0].Type = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType();
                    rzXML.Verwarming.Warmteafgiftesystemen[0].Type.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                    rzXML.Verwarming.Warmteafgiftesystemen[0].Type.Value = TranslateHeatingEmissionType(rv.HeatingInput.Emission);
                    // Only heights strictly above 4.0 count; a room height of exactly 4.0 gives
                    // false.
                    rzXML.Verwarming.Warmteafgiftesystemen[0].HogerDan4m = rv.HeatingInput.Emission.RoomHeight > 4.0;
                    rzXML.Verwarming.Warmteafgiftesystemen[0].Afgifteregeling = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemAfgifteregeling();
                    // The emission control is always written as intermittent at the minimal detail
                    // level. No input value is consulted.
                    rzXML.Verwarming.Warmteafgiftesystemen[0].Afgifteregeling.Value = WarmteafgifteregelingtypeEnumeration.Intermitterend;
                    rzXML.Verwarming.Warmteafgiftesystemen[0].Afgifteregeling.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                    // One tap water entry per zone; its system reference uses the same map lookup
                    // with fallback 0 as heating.
                    rzXML.Tapwater = new RekenzonesRekenzoneTapwatersysteemInZone[1];
                    rzXML.Tapwater[0] = new RekenzonesRekenzoneTapwatersysteemInZone();
                    rzXML.Tapwater[0].Tapwatersysteem = new Reference()
                    {
                        @ref = (uint)(mZoneHotWaterSystem.ContainsKey(rz.ZoneId) ? mZoneHotWaterSystem[rz.ZoneId] : 0)
                    };
                    // The zone's usable floor area A_g is attached to the tap water entry
                    // unrounded.
                    rzXML.Tapwater[0].AgZone = rz.A_g;
                    rzXML.Transmissie = new RekenzonesRekenzoneTransmissie();
                    // The total loss area A_ls is written with two-decimal rounding. It is taken
                    // from the zone as given and is not recomputed from the parts written below.
                    rzXML.Transmissie.Totaaloppervlakte = Extensions.Afronden2(rz.A_ls);
                    // These six counts use the same A > 0 filter as the loops below. The sum sizes
                    // the array, and count1 walks it, so a filter change here must be mirrored in
                    // the matching loop or an index will overflow or leave null slots.
                    var cnt1 = rz.Windows.Count(w => w.A > 0);
                    var cnt2 = rz.Doors.Count(d => d.A > 0);
                    var cnt3 = rz.Facades.Count(f => f.A > 0);
                    var cnt4 = rz.Roofs.Count(r => r.A > 0);
                    var cnt5 = rz.Floors.Count(f => f.A > 0);
                    var cnt6 = rz.Panels.Count(p => p.A > 0);
                    // When no element of any type has positive area, the sum is 0 and the array is
                    // empty rather than null.
                    rzXML.Transmissie.Constructiedelen = new ConstructiedelenConstructiedeel[cnt1 + cnt2 + cnt3 + cnt4 + cnt5 + cnt6];
                    // count1 runs across all six element loops. Parts are written as windows,
                    // doors, panels, facades, roofs, floors, which differs from the counting
                    // order; only the total has to match.
                    var count1 = 0;
                    foreach (var w in rz.Windows)
                    {
                        if (w.A > 0)
                        {
                            // Every part starts at the gedeeltelijk detail level. Only a
                            // certificate code further down raises it.
                            var cd = new ConstructiedelenConstructiedeel();
                            cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.gedeeltelijk;
                            cd.Omschrijving = w.Name;
                            cd.Begrenzing = TranslateBoundaries(w.AdjacentTo);
                            cd.Oppervlakte = Extensions.Afronden2(w.A);
                            // The inclination is written as a string, while the orientation
                            // translation receives both orientation and inclination.
                            cd.Hellingshoek = MakeStringFromDouble(w.Inclination, 0);
                            cd.Orientatie = TranslateOrientation(w.Orientation, w.Inclination);
                            // Under 75 degrees the part counts as roof or ceiling, from 75 upward
                            // as a wall. For example, a 30 degree skylight becomes dak and a 90
                            // degree window becomes gevel. The same threshold is repeated for
                            // every element type.
                            if (w.Inclination < 75)
                            {
                                // Dak/plafond
                                cd.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                // (Opgaande) wand
                                cd.Vlaktype = VlaktypeEnumeration.gevel;
                            }
                            // The window payload carries g_gl and U unrounded, and U is the same
                            // value later stored in a new certificate.
                            var dgl = new ConstructiedelenConstructiedeelRaam();
                            dgl.g = w.g_gl;
                            dgl.U = w.U;
                            // With Unknown sun blinds, both Specified flags stay false, so neither
                            // Zonwering nor ZonweringAutomatisch appears in the output. Otherwise
                            // any control type other than Automatic writes false.
                            if (w.SunBlinds != SunBlindsType.Unknown)
                            {
                                dgl.ZonweringSpecified = true;
                                dgl.Zonwering = TranslateSunblinds(w.SunBlinds);
                                dgl.ZonweringAutomatischSpecified = true;
                                dgl.ZonweringAutomatisch = w.SunBlindsControl == SunBlindsControlType.Automatic;
                            }
                            // Item1 holds the type-specific payload: Raam here, then Deur, Paneel,
                            // Dicht (facades and roofs) and Vloer in the later loops.
                            cd.Item1 = dgl;
                            // Obstructions are only done at daylight window segments
                            if (w.ObstructionTypeHeating != TypeOfObstruction.Unknown ||
                                w.ObstructionTypeCooling != TypeOfObstruction.Unknown)
                            {
                                // The block is created when either obstruction type is known, but
                                // its Type and items below are taken from the heating obstruction
                                // type alone. The cooling type only decides whether the block is
                                // written.
                                cd.Belemmeringen = new Belemmeringen();
                                cd.Belemmeringen.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.gedeeltelijk;
                                // The heating shading reduction factors f_H_sh_obst are the only
                                // monthly values written. No cooling factors are exported here.
                                cd.Belemmeringen.Type = TranslateObstructionType(w.ObstructionTypeHeating);
                                // The monthly shading reduction factors are written with 2
                                // decimals.
                                cd.Belemmeringen.Beschaduwingsreductiefactor = CreateMonthlyValuesStr(w.f_H_sh_obst, 2, false);
                                // Set ItemsElementName
                                if (w.ObstructionTypeHeating == TypeOfObstruction.Overhang)
                                {
                                    // ItemsElementName and Items are parallel arrays: the name at
                                    // index n tells which XML element Items[n] is written as, so
                                    // both must have the same length and be filled at the same
                                    // index. If the heating type is none of the handled kinds,
                                    // both stay unset.
                                    cd.Belemmeringen.ItemsElementName = new ItemsChoiceType[1];
                                    cd.Belemmeringen.Items = new object[1];
                                    cd.Belemmeringen.ItemsElementName[0] = ItemsChoiceType.Overstek;
                                    // Overhang height and depth are copied unrounded from the
                                    // window.
                                    var ob1 = new BelemmeringenOverstek()
                                    {
                                        Hoogte = w.OverhangHeight,
                                        Diepte = w.OverhangDepth
                                    };
                                    cd.Belemmeringen.Items[0] = ob1;
                                }
                                else if (w.ObstructionTypeHeating == TypeOfObstruction.Horizon)
                                {
                                    cd.Belemmeringen.ItemsElementName = new ItemsChoiceType[1];
                                    cd.Belemmeringen.Items = new object[1];
                                    cd.Belemmeringen.ItemsElementName[0] = ItemsChoiceType.ConstanteHoogte;
                                    // A horizon obstruction is written as a constant height at a
                                    // distance, from ObstructionHeight and ObstructionDistance.
                                    var ob1 = new BelemmeringenConstanteHoogte()
                                    {
                                        Hoogte = w.ObstructionHeight,
                                        Afstand = w.ObstructionDistance
                                    };
                                    cd.Belemmeringen.Items[0] = ob1;
                                }
                                else if (w.ObstructionTypeHeating == TypeOfObstruction.LBK ||
                                         w.ObstructionTypeHeating == TypeOfObstruction.LB ||
                                         w.ObstructionTypeHeating == TypeOfObstruction.LK)
                                {
                                    // LBK writes two side obstructions and LB or LK one. The
                                    // right-hand one takes the last index: for LBK, Rechts goes to
                                    // index 1 and Links to index 0; for LK or LB, the single item
                                    // is at index 0.
                                    var size = 1;
                                    if (w.ObstructionTypeHeating == TypeOfObstruction.LBK) size = 2;
                                    // Both arrays get the same size, 2 for LBK and 1 for LB or LK,
                                    // so every slot is filled by one of the two blocks below.
                                    cd.Belemmeringen.ItemsElementName = new ItemsChoiceType[size];
                                    cd.Belemmeringen.Items = new object[size];
                                    var count = size - 1;
                                    if (w.ObstructionTypeHeating == TypeOfObstruction.LBK || w.ObstructionTypeHeating == TypeOfObstruction.LK)
                                    {
                                        cd.Belemmeringen.ItemsElementName[count] = ItemsChoiceType.Rechts;
                                        var ob1 = new Zijbelemmering()
                                        {
                                            Diepte = w.ObstructionRightDepth,
                                            Afstand = w.ObstructionRightDistance,
                                            Hoogte = w.ObstructionRightHeight
                                        };
                                        cd.Belemmeringen.Items[count] = ob1;
                                    }
                                    // Stepping down here is needed only when both sides are
                                    // written, so the left item does not overwrite the right one.
                                    if (w.ObstructionTypeHeating == TypeOfObstruction.LBK) count--;
                                    if (w.ObstructionTypeHeating == TypeOfObstruction.LBK || w.ObstructionTypeHeating == TypeOfObstruction.LB)
                                    {
                                        cd.Belemmeringen.ItemsElementName[count] = ItemsChoiceType.Links;
                                        var ob1 = new Zijbelemmering()
                                        {
                                            Diepte = w.ObstructionLeftDepth,
                                            Afstand = w.ObstructionLeftDistance,
                                            Hoogte = w.ObstructionLeftHeight
                                        };
                                        cd.Belemmeringen.Items[count] = ob1;
                                    }
                                }
                            }
                            // Use UValue from certificate if an UValueReference is provided
                            if (!string.IsNullOrWhiteSpace(w.CertificateCode))
                            {
                                // Certificates are shared by code across all zones and elements.
                                // Title and value are set only when the code is first seen, so a
                                // later element with the same code but a different U keeps the
                                // first stored value.
                                var addedCertificate = FindOrAddCertificate(UsedCertificates, w.CertificateCode, out var newCertificate);
                                if (newCertificate)
                                {
                                    addedCertificate.Title = "U raam";
                                    addedCertificate.Values.Add("U", w.U);
                                }
                                // A referenced certificate raises the detail level from
                                // gedeeltelijk to kwaliteitsverklaring and links the part by
                                // certificate id.
                                cd.kwaliteitsverklaring = addedCertificate.Id.ToString();
                                // The detail level is overwritten last, after the window data has
                                // been set at gedeeltelijk, so a part with a certificate code
                                // always ends at kwaliteitsverklaring.
                                cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                            }
                            // The part goes to the next free slot of the shared array. The cursor
                            // is not reset between element types.
                            rzXML.Transmissie.Constructiedelen[count1] = cd;
                            count1++;
                        }
                    }
                    // Doors follow the windows in the array, and their positive-area filter must
                    // stay in step with cnt2.
                    foreach (var d in rz.Doors)
                    {
                        if (d.A > 0)
                        {
                            // Doors start from the same common fields as windows: name, boundary,
                            // rounded area, inclination string, orientation and the 75 degree
                            // surface type.
                            var cd = new ConstructiedelenConstructiedeel();
                            cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.gedeeltelijk;
                            cd.Omschrijving = d.Name;
                            cd.Begrenzing = TranslateBoundaries(d.AdjacentTo);
                            cd.Oppervlakte = Extensions.Afronden2(d.A);
                            cd.Hellingshoek = MakeStringFromDouble(d.Inclination, 0);
                            cd.Orientatie = TranslateOrientation(d.Orientation, d.Inclination);
                            if (d.Inclination < 75)
                            {
                                // Dak/plafond
                                cd.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                // (Opgaande) wand
                                cd.Vlaktype = VlaktypeEnumeration.gevel;
                            }
                            // Doors carry only a U value; unlike windows there is no g value, sun
                            // blinds or obstruction data.
                            var dgl = new ConstructiedelenConstructiedeelDeur();
                            // The door U value is copied unrounded and, on a new certificate,
                            // stored under key "U" with title "U deur".
                            dgl.U = d.U;
                            cd.Item1 = dgl;
                            // Use UValue from certificate if an UValueReference is provided
                            if (!string.IsNullOrWhiteSpace(d.CertificateCode))
                            {
                                // Within a zone, windows are processed before doors, so if a
                                // window and a door share a certificate code, the certificate
                                // keeps the window's title and U value.
                                var addedCertificate = FindOrAddCertificate(UsedCertificates, d.CertificateCode, out var newCertificate);
                                if (newCertificate)
                                {
                                    addedCertificate.Title = "U deur";
                                    addedCertificate.Values.Add("U", d.U);
                                }
                                cd.kwaliteitsverklaring = addedCertificate.Id.ToString();
                                cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                            }
                            rzXML.Transmissie.Constructiedelen[count1] = cd;
                            count1++;
                        }
                    }
                    // Panels are written third in the array, although cnt6 counts them last; this
                    // is allowed because only the total size has to match.
                    foreach (var p in rz.Panels)
                    {
                        if (p.A > 0)
                        {
                            var cd = new ConstructiedelenConstructiedeel();
                            cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.gedeeltelijk;
                            cd.Omschrijving = p.Name;
                            cd.Begrenzing = TranslateBoundaries(p.AdjacentTo);
                            cd.Oppervlakte = Extensions.Afronden2(p.A);
                            cd.Hellingshoek = MakeStringFromDouble(p.Inclination, 0);
                            cd.Orientatie = TranslateOrientation(p.Orientation, p.Inclination);
                            if (p.Inclination < 75)
                            {
                                // Dak/plafond
                                cd.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                // (Opgaande) wand
                                cd.Vlaktype = VlaktypeEnumeration.gevel;
                            }
                            // Panels carry a U value like doors, not an Rc like the opaque facade,
                            // roof and floor parts.
                            var dgl = new ConstructiedelenConstructiedeelPaneel();
                            dgl.U = p.U;
                            cd.Item1 = dgl;
                            // Use UValue from certificate if an UValueReference is provided
                            if (!string.IsNullOrWhiteSpace(p.CertificateCode))
                            {
                                // On first sight of the code, the certificate is titled "U paneel"
                                // with the panel's U under key "U".
                                var addedCertificate = FindOrAddCertificate(UsedCertificates, p.CertificateCode, out var newCertificate);
                                if (newCertificate)
                                {
                                    addedCertificate.Title = "U paneel";
                                    addedCertificate.Values.Add("U", p.U);
                                }
                                cd.kwaliteitsverklaring = addedCertificate.Id.ToString();
                                cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                            }
                            rzXML.Transmissie.Constructiedelen[count1] = cd;
                            count1++;
                        }
                    }
                    // Facades are written after panels and use the same A > 0 filter as cnt3.
                    foreach (var f in rz.Facades)
                    {
                        if (f.A > 0)
                        {
                            var cd = new ConstructiedelenConstructiedeel();
                            cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.gedeeltelijk;
                            cd.Omschrijving = f.Name;
                            cd.Begrenzing = TranslateBoundaries(f.AdjacentTo);
                            cd.Oppervlakte = Extensions.Afronden2(f.A);
                            cd.Hellingshoek = MakeStringFromDouble(f.Inclination, 0);
                            cd.Orientatie = TranslateOrientation(f.Orientation, f.Inclination);
                            if (f.Inclination < 75)
                            {
                                // Dak/plafond
                                cd.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                // (Opgaande) wand
                                cd.Vlaktype = VlaktypeEnumeration.gevel;
                            }
                            // Opaque facade parts are exported by Rc, not U, and the certificate
                            // stores Rc under the key "Rc".
                            var dgl = new ConstructiedelenConstructiedeelDicht();
                            // Rc is copied unrounded; the same Rc goes into a new certificate
                            // under key "Rc".
                            dgl.Rc = f.Rc;
                            cd.Item1 = dgl;
                            // Use UValue from certificate if an UValueReference is provided
                            if (!string.IsNullOrWhiteSpace(f.CertificateCode))
                            {
                                // A facade whose certificate code was already used by an earlier
                                // part keeps that part's title and value, even if they describe a
                                // U rather than an Rc.
                                var addedCertificate = FindOrAddCertificate(UsedCertificates, f.CertificateCode, out var newCertificate);
                                if (newCertificate)
                                {
                                    addedCertificate.Title = "Rc gevel";
                                    addedCertificate.Values.Add("Rc", f.Rc);
                                }
                                cd.kwaliteitsverklaring = addedCertificate.Id.ToString();
                                cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                            }
                            rzXML.Transmissie.Constructiedelen[count1] = cd;
                            count1++;
                        }
                    }
                    // Roofs follow facades. Despite the type, a roof with an inclination of 75
                    // degrees or more is written as gevel by the shared threshold.
                    foreach (var r in rz.Roofs)
                    {
                        if (r.A > 0)
                        {
                            var cd = new ConstructiedelenConstructiedeel();
                            cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.gedeeltelijk;
                            cd.Omschrijving = r.Name;
                            cd.Begrenzing = TranslateBoundaries(r.AdjacentTo);
                            cd.Oppervlakte = Extensions.Afronden2(r.A);
                            cd.Hellingshoek = MakeStringFromDouble(r.Inclination, 0);
                            cd.Orientatie = TranslateOrientation(r.Orientation, r.Inclination);
                            if (r.Inclination < 75)
                            {
                                // Dak/plafond
                                cd.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                // (Opgaande) wand
                                cd.Vlaktype = VlaktypeEnumeration.gevel;
                            }
                            // Roofs reuse the Dicht payload with Rc, the same as facades.
                            var dgl = new ConstructiedelenConstructiedeelDicht();
                            dgl.Rc = r.Rc;
                            cd.Item1 = dgl;
                            // Use UValue from certificate if an UValueReference is provided
                            if (!string.IsNullOrWhiteSpace(r.CertificateCode))
                            {
                                var addedCertificate = FindOrAddCertificate(UsedCertificates, r.CertificateCode, out var newCertificate);
                                if (newCertificate)
                                {
                                    addedCertificate.Title = "Rc dak";
                                    addedCertificate.Values.Add("Rc", r.Rc);
                                }
                                cd.kwaliteitsverklaring = addedCertificate.Id.ToString();
                                cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                            }
                            rzXML.Transmissie.Constructiedelen[count1] = cd;
                            count1++;
                        }
                    }
                    // Floors are the last element type written, so after this loop count1 must
                    // equal the array length.
                    foreach (var f in rz.Floors)
                    {
                        if (f.A > 0)
                        {
                            var cd = new ConstructiedelenConstructiedeel();
                            cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.gedeeltelijk;
                            cd.Omschrijving = f.Name;
                            cd.Begrenzing = TranslateBoundaries(f.AdjacentTo);
                            cd.Oppervlakte = Extensions.Afronden2(f.A);
                            cd.Hellingshoek = MakeStringFromDouble(f.Inclination, 0);
                            // Floors use the same orientation translation as the other parts, but
                            // their surface type differs below.
                            cd.Orientatie = TranslateOrientation(f.Orientation, f.Inclination);
                            // For floors, a shallow inclination gives vloer instead of dak; from
                            // 75 degrees the floor is written as a wall.
                            if (f.Inclination < 75)
                            {
                                // Vloer
                                cd.Vlaktype = VlaktypeEnumeration.vloer;
                            }
                            else
                            {
                                // Opgaande vloer
                                cd.Vlaktype = VlaktypeEnumeration.gevel;
                            }
                            // For a floor on the ground, Rc is the larger of R_bf and Rc; for
                            // example, Rc 3.5 and R_bf 4.0 give 4.0, while Rc 5.0 and R_bf 4.0
                            // give 5.0. For any other boundary, Rc is used directly.
                            var dgl = new ConstructiedelenConstructiedeelVloer();
                            // !BEREKENING_NTA8800:0231: only apply R_bf on demand
                            dgl.Rc = f.AdjacentTo == BegrenzingTypeEnum.Ground && f.R_bf > f.Rc ? f.R_bf : f.Rc;
                            // The perimeter is the sum of all perimeter segment lengths; a floor
                            // without segments gives 0.
                            dgl.Perimeter = f.Perimeters.Sum(p => p.Length);
                            // A negative height marks the floor as below ground level; zero counts
                            // as at or above it.
                            dgl.OnderMaaiveld = f.h < 0 ? true : false;
                            // The reflective foil flag is always left out of the output for
                            // floors.
                            dgl.ReflecterendeFolieSpecified = false;
                            cd.Item1 = dgl;
                            // Use UValue from certificate if an UValueReference is provided
                            if (!string.IsNullOrWhiteSpace(f.CertificateCode))
                            {
                                var addedCertificate = FindOrAddCertificate(UsedCertificates, f.CertificateCode, out var newCertificate);
                                if (newCertificate)
                                {
                                    // The floor certificate stores f.Rc, not the R_bf value that
                                    // may have been written to the payload above.
                                    addedCertificate.Title = "Rc vloer";
                                    addedCertificate.Values.Add("Rc", f.Rc);
                                }
                                cd.kwaliteitsverklaring = addedCertificate.Id.ToString();
                                cd.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                            }
                            rzXML.Transmissie.Constructiedelen[count1] = cd;
                            count1++;
                        }
                    }
                    // Thermal bridges are gathered from every element, including those with zero
                    // or negative area that were skipped above. The array is sized to the full
                    // list, so every bridge is written.
                    var koudebruggen = new List<ThermalBridge>();
                    // Bridges are gathered in the order facades, roofs, floors, windows, doors,
                    // panels, which differs from the part order above. They carry no link to a
                    // part, only name, length and Psi.
                    koudebruggen.AddRange(rz.Facades.SelectMany(f => f.LineairThermalBridges));
                    koudebruggen.AddRange(rz.Roofs.SelectMany(f => f.LineairThermalBridges));
                    koudebruggen.AddRange(rz.Floors.SelectMany(f => f.LineairThermalBridges));
                    koudebruggen.AddRange(rz.Windows.SelectMany(f => f.LineairThermalBridges));
                    koudebruggen.AddRange(rz.Doors.SelectMany(f => f.LineairThermalBridges));
                    koudebruggen.AddRange(rz.Panels.SelectMany(f => f.LineairThermalBridges));
                    // An empty bridge list gives an empty array, not null.
                    rzXML.Transmissie.Koudebruggen = new KoudebruggenKoudebrug[koudebruggen.Count];
                    var count2 = 0;
                    // count2 mirrors the foreach position, so each bridge lands at the index it
                    // has in koudebruggen.
                    foreach (var k in koudebruggen)
                    {
                        var kb = new KoudebruggenKoudebrug();
                        kb.Omschrijving = k.Name;
                        kb.Lengte = Extensions.Afronden2(k.Length);
                        // Psi is rounded to 4 decimals, while length and areas use the two-decimal
                        // rounding.
                        kb.LineaireWarmtedoorgangscoefficient = Extensions.Afronden(k.Psi, 4);
                        rzXML.Transmissie.Koudebruggen[count2] = kb;
                        count2++;
                    }
                    rzXML.ThermischeCapaciteit = new RekenzonesRekenzoneThermischeCapaciteit();
                    // The same ConstructionMass value feeds both the building method and the floor
                    // mass translation, so the two always come from one input.
                    rzXML.ThermischeCapaciteit.Bouwwijze = TranslateBuildingmethod(rz.ConstructionMass);
                    // Always marked as flat-rate values, whatever construction mass is given.
                    rzXML.ThermischeCapaciteit.CmForfaitair = true; // BCRG says there should always be forfaitaire values
                    // The effective internal heat capacity C_m_int_eff is written with two-decimal
                    // rounding.
                    rzXML.ThermischeCapaciteit.Cm = Extensions.Afronden2(rz.C_m_int_eff);
                    // The lowered ceiling flag is copied from the zone as it is.
                    rzXML.ThermischeCapaciteit.GeslotenPlafond = rz.LoweredCeiling;
                    rzXML.ThermischeCapaciteit.MassaVloerConstructie = TranslateFloorMass(rz.ConstructionMass);
                    // Lighting is exported only for non-residential zones; residential zones leave
                    // Verlichting unset.
                    if (!rz.IsDomesticFunction)
                    {
                        rzXML.Verlichting = new RekenzonesRekenzoneVerlichting();
                        rzXML.Verlichting.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                        // For a non-residential zone, rz.Lighting and its LightingZones are read
                        // without a null check, so they must be present. An empty list gives an
                        // empty Verlichtingszone array.
                        var count3 = rz.Lighting.LightingZones.Count;
                        rzXML.Verlichting.Verlichtingszone = new RekenzonesRekenzoneVerlichtingVerlichtingszone[count3];
                        for (int j = 0; j < count3; j++)
                        {
                            rzXML.Verlichting.Verlichtingszone[j] = new RekenzonesRekenzoneVerlichtingVerlichtingszone();
                            rzXML.Verlichting.Verlichtingszone[j].Armatuurvermogen = new RekenzonesRekenzoneVerlichtingVerlichtingszoneArmatuurvermogen();
                            rzXML.Verlichting.Verlichtingszone[j].Armatuurvermogen.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                            // Fixture power is the sum of P_n over all fixtures in the lighting
                            // zone; a zone without fixtures gives 0.
                            rzXML.Verlichting.Verlichtingszone[j].Armatuurvermogen.Value = rz.Lighting.LightingZones[j].LightingFixtures.Sum(f => f.P_n);
                            // The daylight sector array is sized to the lighting zone's daylight
                            // segments, with index k reading and writing the same position.
                            var count4 = rz.Lighting.LightingZones[j].LightingDaylightSegments.Count;
                            rzXML.Verlichting.Verlichtingszone[j].Daglichtsector = new RekenzonesRekenzoneVerlichtingVerlichtingszoneDaglichtsector[count4];
                            for (int k = 0; k < count4; k++)
                            {
                                rzXML.Verlichting.Verlichtingszone[j].Daglichtsector[k] = new RekenzonesRekenzoneVerlichtingVerlichtingszoneDaglichtsector();
                                // The daylight segment area A_D_i is copied unrounded.
                                rzXML.Verlichting.Verlichtingszone[j].Daglichtsector[k].Oppervlakte = rz.Lighting.LightingZones[j].LightingDaylightSegments[k].A_D_i;
                                // Every daylight sector is written with the same fixed control
                                // type, and the transmission factor comes from the lighting zone,
                                // not from the sector.
                                rzXML.Verlichting.Verlichtingszone[j].Daglichtsector[k].Regeling = DaglichtregelingEnumeration.GeenHandmatig;
                                rzXML.Verlichting.Verlichtingszone[j].Daglichtsector[k].Toetredingsfactor = rz.Lighting.LightingZones[j].F_D;
                            }
                            // The value compensation F_c is always marked as specified, so it is
                            // always written for each lighting zone.
                            rzXML.Verlichting.Verlichtingszone[j].Nieuwwaardecompensatie = rz.Lighting.LightingZones[j].F_c;
                            rzXML.Verlichting.Verlichtingszone[j].NieuwwaardecompensatieSpecified = true;
                            // The lighting zone area A_g_vqj is copied unrounded.
                            rzXML.Verlichting.Verlichtingszone[j].Oppervlakte = rz.Lighting.LightingZones[j].A_g_vqj;
                            rzXML.Verlichting.Verlichtingszone[j].ParasitairVermogen = new RekenzonesRekenzoneVerlichtingVerlichtingszoneParasitairVermogen();
                            rzXML.Verlichting.Verlichtingszone[j].ParasitairVermogen.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                            // The rounded parasitic power is exported, not a raw value.
                            rzXML.Verlichting.Verlichtingszone[j].ParasitairVermogen.Value = rz.Lighting.LightingZones[j].P_pc_rounded;
                            // The technology and control translations receive the whole lighting
                            // zone rather than a single field, and the technology is always marked
                            // as specified.
                            rzXML.Verlichting.Verlichtingszone[j].Technologie = TranslateLightingTechnology(rz.Lighting.LightingZones[j]);
                            rzXML.Verlichting.Verlichtingszone[j].TechnologieSpecified = true;
                            rzXML.Verlichting.Verlichtingszone[j].Verlichtingsregeling = new RekenzonesRekenzoneVerlichtingVerlichtingszoneVerlichtingsregeling();
                            rzXML.Verlichting.Verlichtingszone[j].Verlichtingsregeling.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                            rzXML.Verlichting.Verlichtingszone[j].Verlichtingsregeling.Value = TranslateLightingControl(rz.Lighting.LightingZones[j]);
                        }
                    }
                    // The ventilation block carries only the system reference, with fallback 0
                    // when the zone has no entry in the ventilation map.
                    rzXML.Ventilatie = new RekenzonesRekenzoneVentilatie();
                    rzXML.Ventilatie.Ventilatiesysteem = new Reference()
                    {
                        @ref = (uint)(mZoneVentilationSystem.ContainsKey(rz.ZoneId) ? mZoneVentilationSystem[rz.ZoneId] : 0)
                    };
                    // The cooling block and its reference are always created, so a zone without
                    // cooling still gets a Koeling element with reference 0.
                    rzXML.Koeling = new RekenzonesRekenzoneKoeling();
                    rzXML.Koeling.Koelsysteem = new Reference()
                    {
                        @ref = (uint)(mZoneCoolingSystem.ContainsKey(rz.ZoneId) ? mZoneCoolingSystem[rz.ZoneId] : 0)
                    };
                    // The cold transport type is fixed, the same as the heat transport above.
                    rzXML.Koeling.Koudetransport = WarmteKoudeTransportEnumeration.Item;
                    // Air cooling by the air handling unit comes from the climate zone's
                    // ventilation input.
                    rzXML.Koeling.LBKVoorKoelingInGebruik = rv.VentilationInput.AHUAirCooling;
                    // Three cases follow. A zone in the cooling map with an emission gets
                    // input-based emission data. A zone in the map with a null emission leaves
                    // Koudeafgiftesystemen unset. A zone not in the map gets the fixed default
                    // entry.
                    if (mZoneCoolingSystem.ContainsKey(rz.ZoneId))
                    {
                        if (rv.CoolingInput.Emission != null)
                        {
                            rzXML.Koeling.Koudeafgiftesystemen = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem[1];
                            rzXML.Koeling.Koudeafgiftesystemen[0] = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem();
                            rzXML.Koeling.Koudeafgiftesystemen[0].Type = new RekenzonesRekenzoneKoelingKoudeafgiftesysteemType();
                            // The emission type is translated from the climate zone's cooling
                            // emission, shared by all its calculation zones.
                            rzXML.Koeling.Koudeafgiftesystemen[0].Type.Value = TranslateCoolingEmissionType(rv.CoolingInput.Emission);
                            rzXML.Koeling.Koudeafgiftesystemen[0].Type.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                            // Only more than 10 emitters counts; exactly 10 gives false.
                            rzXML.Koeling.Koudeafgiftesystemen[0].MeerDan10 = rv.CoolingInput.Emission.Emitters.Count > 10;
                            // The emission control comes from the cooling input's
                            // TemperatureControl, not from the emission object.
                            rzXML.Koeling.Koudeafgiftesystemen[0].Afgifteregeling = TranslateCoolingEmissionControl(rv.CoolingInput.TemperatureControl);
                            rzXML.Koeling.Koudeafgiftesystemen[0].InstallatiejaarRegelingVoor1988Specified = true;
                            // True only if every generator predates 1988; with no generators at
                            // all, All returns true.
                            rzXML.Koeling.Koudeafgiftesystemen[0].InstallatiejaarRegelingVoor1988 = rv.CoolingInput.Generators.All(g => g.InstallationYear < 1988) ? true : false;
                            // Hydraulic balancing is translated from the cooling input and written
                            // together with the other emission fields. The Generators list read
                            // above must not be null.
                            rzXML.Koeling.Koudeafgiftesystemen[0].WaterzijdigeInregeling = TranslateCoolingHydraulicTuning(rv.CoolingInput.HydraulicTuning);
                        }
                    }
                    else
                    {
                        // The default cooling emission is air with unknown control, and the
                        // installation year is left out of the output.
                        rzXML.Koeling.Koudeafgiftesystemen = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem[1];
                        // The default entry is written only for zones without a cooling map entry,
                        // which also got reference 0 above.
                        rzXML.Koeling.Koudeafgiftesystemen[0] = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem();
                        rzXML.Koeling.Koudeafgiftesystemen[0].Type = new RekenzonesRekenzoneKoelingKoudeafgiftesysteemType();
                        rzXML.Koeling.Koudeafgiftesystemen[0].Type.Value = KoudeafgiftesysteemtypeEnumeration.Lucht;
                        rzXML.Koeling.Koudeafgiftesystemen[0].Type.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                        rzXML.Koeling.Koudeafgiftesystemen[0].MeerDan10 = false;
                        rzXML.Koeling.Koudeafgiftesystemen[0].Afgifteregeling = KoudeafgifteregelingtypeEnumeration.Onbekend;
                        rzXML.Koeling.Koudeafgiftesystemen[0].InstallatiejaarRegelingVoor1988Specified = false;
                        rzXML.Koeling.Koudeafgiftesystemen[0].WaterzijdigeInregeling = WaterzijdigeInregelingtypeEnumeration.Item;
                    }
                    // The finished zone is stored at the flat position i, in the same
                    // climate-zone-then-zone order used to size the array.
                    BuildingInputData.Rekenzones[i] = rzXML;
                    i++;
                }
            }
            // Unheated spaces are written as an empty container.
            BuildingInputData.OnverwarmdeRuimten = new OnverwarmdeRuimten();
        }
    }
}
