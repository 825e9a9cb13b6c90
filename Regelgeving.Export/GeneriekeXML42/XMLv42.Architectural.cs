/*
 * Converts the calculation zones of an NTA8800 building model into the `Rekenzones` array of a
 * `GebouwInvoer` export object. The code flattens every calculation zone of every climate zone
 * into one array, keeping the order of the nested loops. Each zone gets its usage functions,
 * vertical conduits and construction parts, and its parts are those with positive area. It also
 * gets thermal bridges, thermal capacity, lighting for non-domestic zones, and references to
 * heating, hot-water, ventilation and cooling systems. The system references are looked up in the
 * shared maps `mZoneHeatingSystem`, `mZoneHotWaterSystem`, `mZoneVentilationSystem` and
 * `mZoneCoolingSystem`, keyed by zone id. Those maps therefore need to be filled before this runs,
 * or the references fall back to 0. Quality certificates met along the way are collected, one per
 * code, in the caller's `UsedCertificates` list.
 */
using System;
using System.Xml.Serialization;
using LorsaLin;
using System.Security.Cryptography;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using DhGebouwModel;

namespace Regelgeving.Export.GeneriekeXML42
{
    internal static partial class XMLv42
    {
        #region Open private methods
        /// <summary>
        /// Builds one `RekenzonesRekenzone` per calculation zone and replaces
        /// `BuildingInputData.Rekenzones`. Certificates are found or appended in `UsedCertificates`
        /// through `XmlExportNTA8800.FindOrAddCertificate`, so the list can be shared with other
        /// export steps that also reference certificates by id.
        /// </summary>
        private static void FillArchitectural(GebouwInvoer BuildingInputData, NTA8800Building NTA, ref List<BCRGCertificate> UsedCertificates)
        {
            // Sizes the output array to the total number of calculation zones over all climate
            // zones. For example, climate zones holding 2 and 3 calculation zones give 5 slots,
            // filled in order by `iZone`.
            int iZones = NTA.ClimateZones.Sum(c => c.CalculationZones.Count);
            // Running index across both nested loops. It is advanced only after a zone is stored,
            // so it ends equal to `iZones`.
            int iZone = 0;
            BuildingInputData.Rekenzones = new RekenzonesRekenzone[iZones];

            foreach (var ClimateZone in NTA.ClimateZones)
            {
                foreach (var CalcZone in ClimateZone.CalculationZones)
                {
                    RekenzonesRekenzone Zone = new RekenzonesRekenzone();

                    Zone.Omschrijving = CalcZone.Description;
                    Zone.Woningbouw = CalcZone.IsDomesticFunction;
                    Zone.AantalWooneenheden = CalcZone.N_woon_zi;

                    // The array keeps one slot per usage function, including those that are
                    // skipped below. A `Verminderd_gebruik` entry leaves its slot at its index
                    // null.
                    Zone.Gebruiksfuncties = new RekenzonesRekenzoneGebruiksfunctie[CalcZone.UsageFunctions.Count()];
                    for (int i = 0; i < CalcZone.UsageFunctions.Count(); i++)
                    {
                        var UsageFunction = CalcZone.UsageFunctions[i];
                        // Only functions other than `Verminderd_gebruik` are translated and
                        // written, at the same index they have in the input list.
                        if (UsageFunction.Function != GebruiksfunctieEnum.Verminderd_gebruik)
                        {
                            RekenzonesRekenzoneGebruiksfunctie GebFunctie = new RekenzonesRekenzoneGebruiksfunctie();
                            GebFunctie.Gebruiksoppervlakte = UsageFunction.Area;
                            GebFunctie.type = TranslateGebruiksfunctie(UsageFunction.Function);
                            Zone.Gebruiksfuncties[i] = GebFunctie;
                        }
                    }
                    // The `Leidingdoorvoeren` element is created only when the zone has vertical
                    // conduits. With none, the property is left unset.
                    int iLeidng = CalcZone.VerticalConduits.Count();
                    if (iLeidng > 0)
                    {
                        Zone.Leidingdoorvoeren = new RekenzonesRekenzoneVerticaleLeiding[iLeidng];
                        for (int i = 0; i < iLeidng; i++)
                        {
                            RekenzonesRekenzoneVerticaleLeiding Conduit = new RekenzonesRekenzoneVerticaleLeiding();

                            // The number of conduits per floor layer is exported as text, not as a
                            // number.
                            Conduit.AantalVerticaleLeidingdoorvoeren = CalcZone.VerticalConduits[i].N_FloorLayer.ToString();
                            // The boolean `Insulated` flag picks one of the two enumeration
                            // values: insulated or uninsulated.
                            if (CalcZone.VerticalConduits[i].Insulated)
                            {
                                Conduit.TypeLeidingisolatieDoorvoeren = TypeLeidingisolatieDoorvoerenEnumeration.geïsoleerd;
                            }
                            else
                            {
                                Conduit.TypeLeidingisolatieDoorvoeren = TypeLeidingisolatieDoorvoerenEnumeration.ongeïsoleerd;
                            }
                            Zone.Leidingdoorvoeren[i] = Conduit;
                        }
                    }
                    Zone.Verwarming = new RekenzonesRekenzoneVerwarming();
                    // Looks up the heating system number for this zone id. For example, if zone id
                    // 7 maps to 2, the reference is 2. A zone without an entry gets reference 0.
                    Zone.Verwarming.Verwarmingssysteem = new Reference { @ref = (uint)(mZoneHeatingSystem.ContainsKey(CalcZone.ZoneId) ? mZoneHeatingSystem[CalcZone.ZoneId] : 0) };
                    // The air-handling-unit heating flag comes from the climate zone, so all
                    // calculation zones in one climate zone share it.
                    Zone.Verwarming.LBKVoorVerwInGebruik = ClimateZone.VentilationInput.AHUAirHeating;
                    // The pump flags are fixed for every zone: the main circulation pump is used
                    // and the supply circulation pump is not. Neither depends on the input.
                    Zone.Verwarming.MaaktGebruikVanHoofdCircPomp = true;
                    Zone.Verwarming.MaaktGebruikVanAanvCircPomp = false;

                    // Exactly one heat emission system is written per zone. It is taken from the
                    // climate zone's heating input.
                    Zone.Verwarming.Warmteafgiftesystemen = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem[1];
                    Zone.Verwarming.Warmteafgiftesystemen[0] = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem();

                    Zone.Verwarming.Warmteafgiftesystemen[0].Type = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType();
                    Zone.Verwarming.Warmteafgiftesystemen[0].Type.Value = TranslateHeatingEmissionType(ClimateZone.HeatingInput.Emission);
                    // The height flag is true only for a room height strictly above 4.0. A height
                    // of exactly 4.0 gives false.
                    Zone.Verwarming.Warmteafgiftesystemen[0].HogerDan4m = ClimateZone.HeatingInput.Emission.RoomHeight > 4.0;

                    Zone.Tapwater = new RekenzonesRekenzoneTapwatersysteemInZone[1];
                    Zone.Tapwater[0] = new RekenzonesRekenzoneTapwatersysteemInZone();
                    // The hot-water reference follows the same lookup as heating, with 0 when
                    // `mZoneHotWaterSystem` has no entry for the zone.
                    Zone.Tapwater[0].Tapwatersysteem = new Reference { @ref = (uint)(mZoneHotWaterSystem.ContainsKey(CalcZone.ZoneId) ? mZoneHotWaterSystem[CalcZone.ZoneId] : 0) };
                    Zone.Tapwater[0].AgZone = CalcZone.A_g;

                    Zone.Transmissie = new RekenzonesRekenzoneTransmissie();
                    Zone.Transmissie.Totaaloppervlakte = CalcZone.A_ls.Afronden2();

                    // Counts only parts with area greater than 0, using the same filter as the six
                    // loops below. `iPart` therefore ends exactly at `nEnv`. If a loop filter were
                    // changed without changing this count, the array index would run past the end
                    // or leave null slots.
                    int nEnv = CalcZone.Windows.Count(w => w.A > 0.0) + CalcZone.Doors.Count(d => d.A > 0.0) + CalcZone.Facades.Count(f => f.A > 0.0) + CalcZone.Roofs.Count(r => r.A > 0.0) + CalcZone.Floors.Count(f => f.A > 0.0) + CalcZone.Panels.Count(p => p.A > 0.0);
                    Zone.Transmissie.Constructiedelen = new ConstructiedelenConstructiedeel[nEnv];

                    // Shared write index for all part types. Parts are stored in the order
                    // windows, doors, panels, facades, roofs, floors.
                    int iPart = 0;
                    foreach (var Window in CalcZone.Windows)
                    {
                        if (Window.A > 0.0)
                        {
                            ConstructiedelenConstructiedeel Part = new ConstructiedelenConstructiedeel();
                            Part.Omschrijving = Window.Name;
                            Part.Begrenzing = TranslateBoundaries(Window.AdjacentTo);
                            Part.Oppervlakte = Window.A.Afronden2();
                            // The inclination is passed to `MakeStringFromDouble` with argument 0,
                            // and the result is stored as text.
                            Part.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(Window.Inclination, 0);
                            Part.Orientatie = TranslateOrientation(Window.Orientation, Window.Inclination).ToString();
                            // Below 75 degrees a window counts as roof surface, and from 75 upward
                            // as facade. For example, 30 gives `dak`, and 75 or 90 give `gevel`.
                            if (Window.Inclination < 75)
                            {
                                Part.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                Part.Vlaktype = VlaktypeEnumeration.gevel;
                            }

                            ConstructiedelenConstructiedeelRaam Raam = new ConstructiedelenConstructiedeelRaam();
                            Raam.g = Window.g_gl;
                            Raam.U = Window.U;
                            // Sun shading fields are written only when a shading type is set. The
                            // matching `...Specified` flags must be true, or `XmlSerializer` omits
                            // these value-type members.
                            if (Window.SunBlinds != SunBlindsType.Geen)
                            {
                                Raam.ZonweringSpecified = true;
                                Raam.Zonwering = TranslateSunblinds(Window.SunBlinds, Window.SunBlindsColor);
                                Raam.ZonweringAutomatischSpecified = true;
                                // Only the control mode
                                // `Altijd_automatisch_met_permanente_nachtstand` counts as
                                // automatic. Every other control mode gives false.
                                Raam.ZonweringAutomatisch = Window.SunBlindsControl == SunBlindsControlType.Altijd_automatisch_met_permanente_nachtstand;
                            }
                            Part.Item1 = Raam;

                            // The obstruction element is created when either the heating or the
                            // cooling obstruction type is set. Its type and items, however, are
                            // derived only from the heating obstruction type. So a window with
                            // only a cooling obstruction gets a type translated from `Geen` and no
                            // items.
                            if (Window.ObstructionTypeHeating != TypeOfObstruction.Geen || Window.ObstructionTypeCooling != TypeOfObstruction.Geen)
                            {
                                Part.Belemmeringen = new Belemmeringen();
                                Part.Belemmeringen.Type = TranslateObstructionType(Window.ObstructionTypeHeating);
                                // An overhang obstruction writes one `Overstek` choice item
                                // holding the overhang height and depth.
                                if (Window.ObstructionTypeHeating == TypeOfObstruction.Schaduwhoek)
                                {
                                    // `ItemsElementName` runs parallel to `Items`. Each entry
                                    // tells `XmlSerializer` which choice element name to use for
                                    // the object at the same index.
                                    Part.Belemmeringen.ItemsElementName = new ItemsChoiceType[1];
                                    Part.Belemmeringen.Items = new object[1];                                
                                    Part.Belemmeringen.ItemsElementName[0] = ItemsChoiceType.Overstek;
                                    var Obstruction = new BelemmeringenOverstek();
                                    Obstruction.Hoogte = Window.OverhangHeight;
                                    Obstruction.Diepte = Window.OverhangDepth;
                                    Part.Belemmeringen.Items[0] = Obstruction;
                                }
                                else if (Window.ObstructionTypeHeating == TypeOfObstruction.Belemmeringshoek)
                                {
                                    Part.Belemmeringen.ItemsElementName = new ItemsChoiceType[1];
                                    Part.Belemmeringen.Items = new object[1];
                                    Part.Belemmeringen.ItemsElementName[0] = ItemsChoiceType.ConstanteHoogte;
                                    var Obstruction = new BelemmeringenConstanteHoogte();
                                    Obstruction.Hoogte = Window.ObstructionHeight;
                                    Obstruction.Afstand = Window.ObstructionDistance;
                                    Part.Belemmeringen.Items[0] = Obstruction;
                                }
                                else if (Window.ObstructionTypeHeating == TypeOfObstruction.Belemmeringshoek_Zijbelemmeringscoefficienten_links ||
                                    Window.ObstructionTypeHeating == TypeOfObstruction.Zijbelemmeringscoefficienten_links ||
                                    Window.ObstructionTypeHeating == TypeOfObstruction.Zijbelemmeringscoefficienten_rechts)
                                {
                                    // Side obstructions use one slot, except for the combined
                                    // type, which gets two slots.
                                    int iSize = 1;
                                    if (Window.ObstructionTypeHeating == TypeOfObstruction.Belemmeringshoek_Zijbelemmeringscoefficienten_links)
                                    {
                                        iSize = 2;
                                    }

                                    Part.Belemmeringen.ItemsElementName = new ItemsChoiceType[iSize];
                                    Part.Belemmeringen.Items = new object[iSize];

                                    // Starts at the last slot so that the right-side item is
                                    // written first, at the end. Traced cases: the combined type
                                    // puts right at 1 and then left at 0; `_rechts` puts right at
                                    // 0; `_links` puts left at 0.
                                    int iIdx = iSize - 1;
                                    if (Window.ObstructionTypeHeating == TypeOfObstruction.Belemmeringshoek_Zijbelemmeringscoefficienten_links || 
                                        Window.ObstructionTypeHeating == TypeOfObstruction.Zijbelemmeringscoefficienten_rechts)
                                    {
                                        Part.Belemmeringen.ItemsElementName[iIdx] = ItemsChoiceType.Rechts;
                                        Zijbelemmering Obstruction = new Zijbelemmering();
                                        Obstruction.Diepte = Window.ObstructionRightDepth;
                                        Obstruction.Afstand = Window.ObstructionRightDistance;
                                        Obstruction.Hoogte = Window.ObstructionRightHeight;
                                        Part.Belemmeringen.Items[iIdx] = Obstruction;
                                    }

                                    if (Window.ObstructionTypeHeating == TypeOfObstruction.Belemmeringshoek_Zijbelemmeringscoefficienten_links)
                                    {
                                        // Moves down one slot only for the two-item case, so the
                                        // left-side item does not overwrite the right-side one.
                                        iIdx--;
                                    }

                                    if (Window.ObstructionTypeHeating == TypeOfObstruction.Belemmeringshoek_Zijbelemmeringscoefficienten_links ||
                                        Window.ObstructionTypeHeating == TypeOfObstruction.Zijbelemmeringscoefficienten_links)
                                    {
                                        Part.Belemmeringen.ItemsElementName[iIdx] = ItemsChoiceType.Links;
                                        Zijbelemmering Obstruction = new Zijbelemmering();
                                        Obstruction.Diepte = Window.ObstructionLeftDepth;
                                        Obstruction.Afstand = Window.ObstructionLeftDistance;
                                        Obstruction.Hoogte = Window.ObstructionLeftHeight;
                                        Part.Belemmeringen.Items[iIdx] = Obstruction;
                                    }
                                }
                            }

                            // kwaliteitsverklaring
                            if (!string.IsNullOrWhiteSpace(Window.CertificateCode))                            
                            {
                                // Certificates are shared by code. `bAdded` is true only the first
                                // time a code is seen in `UsedCertificates`. Title and U value are
                                // therefore set from the first part carrying that code, and later
                                // parts with the same code only reuse its id.
                                BCRGCertificate Certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, Window.CertificateCode, out bool bAdded);
                                if (bAdded)
                                {
                                    Certificate.Title = "U raam";
                                    Certificate.Values.Add("U", Window.U);
                                }
                                // The part refers to the certificate by its id, written as a
                                // string.
                                Part.kwaliteitsverklaring = Certificate.Id.ToString();
                            }
                            // Stored at the shared running index, which the loops continue across
                            // part types.
                            Zone.Transmissie.Constructiedelen[iPart] = Part;
                            iPart++;
                        }
                    }

                    foreach (var Door in CalcZone.Doors)
                    {
                        // Parts with zero or negative area are skipped, matching the `nEnv` count.
                        if (Door.A > 0.0)
                        {
                            ConstructiedelenConstructiedeel Part = new ConstructiedelenConstructiedeel();
                            Part.Omschrijving = Door.Name;
                            Part.Begrenzing = TranslateBoundaries(Door.AdjacentTo);
                            Part.Oppervlakte = Door.A.Afronden2();
                            Part.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(Door.Inclination, 0);
                            Part.Orientatie = TranslateOrientation(Door.Orientation, Door.Inclination).ToString();
                            // Doors use the same 75 degree split between roof and facade as
                            // windows.
                            if (Door.Inclination < 75)
                            {
                                Part.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                Part.Vlaktype = VlaktypeEnumeration.gevel;
                            }

                            ConstructiedelenConstructiedeelDeur Deur = new ConstructiedelenConstructiedeelDeur();
                            Deur.U = Door.U;
                            // A door carries only a U value. It has no g value, shading or
                            // obstruction data.
                            Part.Item1 = Deur;

                            if (!string.IsNullOrWhiteSpace(Door.CertificateCode))
                            {
                                BCRGCertificate Certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, Door.CertificateCode, out bool bAdded);
                                if (bAdded)
                                {
                                    // The certificate title and stored value name differ per part
                                    // type. Here the title is "U deur" and the stored value is the
                                    // door's U.
                                    Certificate.Title = "U deur";
                                    Certificate.Values.Add("U", Door.U);
                                }
                                Part.kwaliteitsverklaring = Certificate.Id.ToString();
                            }
                            Zone.Transmissie.Constructiedelen[iPart] = Part;
                            iPart++;
                        }
                    }

                    foreach (var Panel in CalcZone.Panels)
                    {
                        if (Panel.A > 0.0)
                        {
                            ConstructiedelenConstructiedeel Part = new ConstructiedelenConstructiedeel();
                            Part.Omschrijving = Panel.Name;
                            Part.Begrenzing = TranslateBoundaries(Panel.AdjacentTo);
                            Part.Oppervlakte = Panel.A.Afronden2();
                            Part.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(Panel.Inclination, 0);
                            Part.Orientatie = TranslateOrientation(Panel.Orientation, Panel.Inclination).ToString();
                            // Panels use the same 75 degree roof/facade split.
                            if (Panel.Inclination < 75)
                            {
                                Part.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                Part.Vlaktype = VlaktypeEnumeration.gevel;
                            }

                            ConstructiedelenConstructiedeelPaneel Paneel = new ConstructiedelenConstructiedeelPaneel();
                            Paneel.U = Panel.U;
                            Part.Item1 = Paneel;

                            if (!string.IsNullOrWhiteSpace(Panel.CertificateCode))
                            {
                                BCRGCertificate Certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, Panel.CertificateCode, out bool bAdded);
                                if (bAdded)
                                {
                                    Certificate.Title = "U paneel";
                                    Certificate.Values.Add("U", Panel.U);
                                }
                                Part.kwaliteitsverklaring = Certificate.Id.ToString();
                            }
                            Zone.Transmissie.Constructiedelen[iPart] = Part;
                            iPart++;
                        }
                    }

                    foreach (var Facade in CalcZone.Facades)
                    {
                        if (Facade.A > 0.0)
                        {
                            ConstructiedelenConstructiedeel Part = new ConstructiedelenConstructiedeel();
                            Part.Omschrijving = Facade.Name;
                            Part.Begrenzing = TranslateBoundaries(Facade.AdjacentTo);
                            Part.Oppervlakte = Facade.A.Afronden2();
                            Part.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(Facade.Inclination, 0);
                            Part.Orientatie = TranslateOrientation(Facade.Orientation, Facade.Inclination).ToString();
                            // The 75 degree split applies to facade parts too, so a facade entered
                            // with a low inclination is exported as roof.
                            if (Facade.Inclination < 75)
                            {
                                Part.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                Part.Vlaktype = VlaktypeEnumeration.gevel;
                            }

                            ConstructiedelenConstructiedeelDicht Dicht = new ConstructiedelenConstructiedeelDicht();
                            // Opaque facade parts export their `Rc` thermal resistance instead of
                            // a U value.
                            Dicht.Rc = Facade.Rc;
                            Part.Item1 = Dicht;

                            if (!string.IsNullOrWhiteSpace(Facade.CertificateCode))
                            {
                                BCRGCertificate Certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, Facade.CertificateCode, out bool bAdded);
                                if (bAdded)
                                {
                                    Certificate.Title = "Rc gevel";
                                    Certificate.Values.Add("Rc", Facade.Rc);
                                }
                                Part.kwaliteitsverklaring = Certificate.Id.ToString();
                            }
                            Zone.Transmissie.Constructiedelen[iPart] = Part;
                            iPart++;
                        }
                    }

                    foreach (var Roof in CalcZone.Roofs)
                    {
                        if (Roof.A > 0.0)
                        {
                            ConstructiedelenConstructiedeel Part = new ConstructiedelenConstructiedeel();
                            Part.Omschrijving = Roof.Name;
                            Part.Begrenzing = TranslateBoundaries(Roof.AdjacentTo);
                            Part.Oppervlakte = Roof.A.Afronden2();
                            Part.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(Roof.Inclination, 0);
                            Part.Orientatie = TranslateOrientation(Roof.Orientation, Roof.Inclination).ToString();
                            // A roof part with an inclination of 75 or more is exported as facade.
                            if (Roof.Inclination < 75)
                            {
                                Part.Vlaktype = VlaktypeEnumeration.dak;
                            }
                            else
                            {
                                Part.Vlaktype = VlaktypeEnumeration.gevel;
                            }

                            ConstructiedelenConstructiedeelDicht Dicht = new ConstructiedelenConstructiedeelDicht();
                            Dicht.Rc = Roof.Rc;
                            Part.Item1 = Dicht;

                            if (!string.IsNullOrWhiteSpace(Roof.CertificateCode))
                            {
                                BCRGCertificate Certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, Roof.CertificateCode, out bool bAdded);
                                if (bAdded)
                                {
                                    Certificate.Title = "Rc dak";
                                    Certificate.Values.Add("Rc", Roof.Rc);
                                }
                                Part.kwaliteitsverklaring = Certificate.Id.ToString();
                            }
                            Zone.Transmissie.Constructiedelen[iPart] = Part;
                            iPart++;
                        }
                    }

                    foreach (var Floor in CalcZone.Floors)
                    {
                        if (Floor.A > 0.0)
                        {
                            ConstructiedelenConstructiedeel Part = new ConstructiedelenConstructiedeel();
                            Part.Omschrijving = Floor.Name;
                            Part.Begrenzing = TranslateBoundaries(Floor.AdjacentTo);
                            Part.Oppervlakte = Floor.A.Afronden2();
                            Part.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(Floor.Inclination, 0);
                            Part.Orientatie = TranslateOrientation(Floor.Orientation, Floor.Inclination).ToString();
                            // For floors the low-inclination case maps to `vloer` rather than
                            // `dak`. At 75 degrees or more a floor is exported as facade.
                            if (Floor.Inclination < 75)
                            {
                                Part.Vlaktype = VlaktypeEnumeration.vloer;
                            }
                            else
                            {
                                Part.Vlaktype = VlaktypeEnumeration.gevel;
                            }

                            ConstructiedelenConstructiedeelVloer Dicht = new ConstructiedelenConstructiedeelVloer();

                            // A floor adjacent to ground exports the larger of `R_bf` and `Rc`.
                            // For example, R_bf 3.5 and Rc 2.0 give 3.5. Any other floor always
                            // exports `Rc`.
                            Dicht.Rc = Floor.AdjacentTo == BegrenzingTypeEnum.Grond && Floor.R_bf > Floor.Rc ? Floor.R_bf : Floor.Rc;

                            // The perimeter is the sum of the lengths of the floor's perimeter
                            // segments. An empty list gives 0.
                            Dicht.Perimeter = Floor.Perimeters.Sum(p => p.Length);

                            // Only a negative `h` marks the floor as below ground level. An `h` of
                            // 0 gives false.
                            Dicht.OnderMaaiveld = Floor.h < 0.0;
                            Part.Item1 = Dicht;

                            if (!string.IsNullOrWhiteSpace(Floor.CertificateCode))
                            {
                                BCRGCertificate Certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, Floor.CertificateCode, out bool bAdded);
                                if (bAdded)
                                {
                                    Certificate.Title = "Rc vloer";
                                    // The certificate records `Floor.Rc`, even when `R_bf` was
                                    // exported above.
                                    Certificate.Values.Add("Rc", Floor.Rc);
                                }
                                Part.kwaliteitsverklaring = Certificate.Id.ToString();
                            }
                            Zone.Transmissie.Constructiedelen[iPart] = Part;
                            iPart++;
                        }
                    }

                    // Linear thermal bridges are gathered from all six part types. Unlike the
                    // construction parts, they are not filtered on area, so bridges of zero-area
                    // parts are included.
                    List<ThermalBridge> Bridges = new List<ThermalBridge>();
                    Bridges.AddRange(CalcZone.Facades.SelectMany(f => f.LineairThermalBridges));
                    Bridges.AddRange(CalcZone.Roofs.SelectMany(f => f.LineairThermalBridges));
                    Bridges.AddRange(CalcZone.Floors.SelectMany(f => f.LineairThermalBridges));
                    Bridges.AddRange(CalcZone.Windows.SelectMany(f => f.LineairThermalBridges));
                    Bridges.AddRange(CalcZone.Doors.SelectMany(f => f.LineairThermalBridges));
                    Bridges.AddRange(CalcZone.Panels.SelectMany(f => f.LineairThermalBridges));

                    // The array is sized from the gathered list, so every bridge gets exactly one
                    // slot, in the order facades, roofs, floors, windows, doors, panels.
                    Zone.Transmissie.Koudebruggen = new KoudebruggenKoudebrug[Bridges.Count];
                    int iBridge = 0;
                    foreach (var Bridge in Bridges)
                    {
                        KoudebruggenKoudebrug KB = new KoudebruggenKoudebrug();
                        KB.Omschrijving = Bridge.Name;
                        KB.Lengte = Bridge.Length.Afronden2();
                        // The linear heat-transfer coefficient goes through `Afronden(4)`. Length
                        // uses `Afronden2`, like the areas.
                        KB.LineaireWarmtedoorgangscoefficient = Bridge.Psi.Afronden(4);
                        Zone.Transmissie.Koudebruggen[iBridge] = KB;
                        iBridge++;
                    }

                    Zone.ThermischeCapaciteit = new RekenzonesRekenzoneThermischeCapaciteit();
                    // Floor and wall construction types are translated from text fields of the
                    // calculation zone.
                    Zone.ThermischeCapaciteit.BouwwijzeVloeren = TranslateConstructionTypeMethodFloor(CalcZone.MassTypeFloorText);
                    Zone.ThermischeCapaciteit.BouwwijzeWanden = TranslateConstructionTypeMethodWall(CalcZone.MassTypeWallText);
                    // `CmForfaitair` is always set to true, whatever the input.
                    Zone.ThermischeCapaciteit.CmForfaitair = true;
                    Zone.ThermischeCapaciteit.Cm = CalcZone.C_m_int_eff.Afronden2();
                    Zone.ThermischeCapaciteit.GeslotenPlafond = CalcZone.LoweredCeiling;

                    // Lighting is exported only for non-domestic zones. Domestic zones leave
                    // `Verlichting` unset.
                    if (!CalcZone.IsDomesticFunction)
                    {
                        Zone.Verlichting = new RekenzonesRekenzoneVerlichting();
                        int nFixtures = CalcZone.Lighting.LightingZones.Count;
                        Zone.Verlichting.Verlichtingszone = new RekenzonesRekenzoneVerlichtingVerlichtingszone[nFixtures];
                        for (int i=0; i< nFixtures; i++)
                        {
                            Zone.Verlichting.Verlichtingszone[i] = new RekenzonesRekenzoneVerlichtingVerlichtingszone();
                            Zone.Verlichting.Verlichtingszone[i].Armatuurvermogen = new RekenzonesRekenzoneVerlichtingVerlichtingszoneArmatuurvermogen();
                            // The fixture power of a lighting zone is the sum of `P_n` over its
                            // fixtures. For example, three fixtures of 36 each give 108. No
                            // fixtures give 0.
                            Zone.Verlichting.Verlichtingszone[i].Armatuurvermogen.Value = CalcZone.Lighting.LightingZones[i].LightingFixtures.Sum(f => f.P_n);

                            int nSectors = CalcZone.Lighting.LightingZones[i].LightingDaylightSegments.Count;
                            Zone.Verlichting.Verlichtingszone[i].Daglichtsector = new RekenzonesRekenzoneVerlichtingVerlichtingszoneDaglichtsector[nSectors];
                            // One daylight sector element is created per daylight segment, and
                            // none of its fields are set here.
                            for (int j=0; j<nSectors; j++)
                            {
                                Zone.Verlichting.Verlichtingszone[i].Daglichtsector[j] = new RekenzonesRekenzoneVerlichtingVerlichtingszoneDaglichtsector();
                            }

                            Zone.Verlichting.Verlichtingszone[i].Oppervlakte = CalcZone.Lighting.LightingZones[i].A_g_vqj;

                            Zone.Verlichting.Verlichtingszone[i].ParasitairVermogen = new RekenzonesRekenzoneVerlichtingVerlichtingszoneParasitairVermogen();
                            Zone.Verlichting.Verlichtingszone[i].ParasitairVermogen.Value = CalcZone.Lighting.LightingZones[i].P_pc_rounded;

                            Zone.Verlichting.Verlichtingszone[i].Technologie = TranslateLightingTechnology(CalcZone.Lighting.LightingZones[i]);
                            // The `TechnologieSpecified` flag must be true for `XmlSerializer` to
                            // emit the technology value.
                            Zone.Verlichting.Verlichtingszone[i].TechnologieSpecified = true;

                            Zone.Verlichting.Verlichtingszone[i].Verlichtingsregeling = new RekenzonesRekenzoneVerlichtingVerlichtingszoneVerlichtingsregeling();
                            Zone.Verlichting.Verlichtingszone[i].Verlichtingsregeling.Value = TranslateLightingControl(CalcZone.Lighting.LightingZones[i]);
                        }
                    }
                    Zone.Ventilatie = new RekenzonesRekenzoneVentilatie();
                    // The ventilation reference uses the same lookup as the other systems, with 0
                    // when the zone is absent from `mZoneVentilationSystem`.
                    Zone.Ventilatie.Ventilatiesysteem = new Reference { @ref = (uint)(mZoneVentilationSystem.ContainsKey(CalcZone.ZoneId) ? mZoneVentilationSystem[CalcZone.ZoneId] : 0) };
                    
                    Zone.Koeling = new RekenzonesRekenzoneKoeling();
                    Zone.Koeling.Koelsysteem = new Reference { @ref = (uint)(mZoneCoolingSystem.ContainsKey(CalcZone.ZoneId) ? mZoneCoolingSystem[CalcZone.ZoneId] : 0) };
                    Zone.Koeling.LBKVoorKoelingInGebruik = ClimateZone.VentilationInput.AHUAirCooling;
                    // There are three outcomes. A zone with a cooling system and an emission input
                    // gets a full emission entry. A zone with a cooling system but null emission
                    // leaves `Koudeafgiftesystemen` unset. A zone without a cooling system gets
                    // one emission entry with an empty type.
                    if (mZoneCoolingSystem.ContainsKey(CalcZone.ZoneId))
                    {
                        if (ClimateZone.CoolingInput.Emission != null)
                        {
                            Zone.Koeling.Koudeafgiftesystemen = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem[1];
                            Zone.Koeling.Koudeafgiftesystemen[0] = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem();
                            Zone.Koeling.Koudeafgiftesystemen[0].Type = new RekenzonesRekenzoneKoelingKoudeafgiftesysteemType();
                            // Type, emission control and hydraulic tuning are all taken from the
                            // climate zone's cooling input, so calculation zones in one climate
                            // zone share them.
                            Zone.Koeling.Koudeafgiftesystemen[0].Type.Value = TranslateCoolingEmissionType(ClimateZone.CoolingInput.Emission);
                            Zone.Koeling.Koudeafgiftesystemen[0].Afgifteregeling = TranslateCoolingEmissionControl(ClimateZone.CoolingInput.TemperatureControl);
                            Zone.Koeling.Koudeafgiftesystemen[0].WaterzijdigeInregeling = TranslateCoolingHydraulicTuning(ClimateZone.CoolingInput.HydraulicTuning);
                        }
                    }
                    else
                    {
                        // Zones without a mapped cooling system still get a single emission
                        // element, with a type object whose value is not set.
                        Zone.Koeling.Koudeafgiftesystemen = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem[1];
                        Zone.Koeling.Koudeafgiftesystemen[0] = new RekenzonesRekenzoneKoelingKoudeafgiftesysteem();
                        Zone.Koeling.Koudeafgiftesystemen[0].Type = new RekenzonesRekenzoneKoelingKoudeafgiftesysteemType();
                    }

                    // The zone is stored at the running index over both loops. This is what keeps
                    // the flattened order equal to the nested loop order.
                    BuildingInputData.Rekenzones[iZone] = Zone;
                    iZone++;
                }
            }

            // After all zones are filled, the unheated spaces section is reset to a new empty
            // object.
            BuildingInputData.OnverwarmdeRuimten = new OnverwarmdeRuimten();
        }
        #endregion
    }
}
