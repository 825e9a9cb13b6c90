/*
 * Fills the rekenzone part of a GebouwInvoer export object from the calculated EPG results of one
 * building. VulBouwkundig walks each klimatiseringszone of the building result and looks up every
 * listed rekenzone id in the supplied dictionary. For each id it builds one export rekenzone with
 * its gebruiksfuncties, verwarming, tapwater, transmissie, thermische capaciteit, verlichting,
 * ventilatie, koeling and bevochtiging sections. The private Vertaal and Bepaal methods turn
 * internal enums and building properties into export enumerations, falling back to a default value
 * when no case matches. The only state is the objects passed in; VulBouwkundig replaces Rekenzones
 * and OnverwarmdeRuimten on gebouwInvoerData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.ISSO51;

namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {

        #region Bouwkundig
        /// <summary>
        /// Rebuilds gebouwInvoerData.Rekenzones from scratch, in klimatiseringszone order and then
        /// id order. Every id must be a key of rekenZones, or the dictionary indexer throws
        /// KeyNotFoundException. Every zone's verwarmingsysteem index must match a system in
        /// resultaatEPG.Verwarming.Systemen. projectGegevens is only read for the bouwjaar used in
        /// the floor isolation checks. Koeling, bevochtiging, verlichting and some verwarming flags
        /// are written with fixed values rather than taken from the results.
        /// </summary>
        private static void VulBouwkundig(GebouwInvoer gebouwInvoerData, Dictionary<Guid, EPGRekenzone> rekenZones, RegelgevingProjectGegevens projectGegevens, EPGResultaatGebouw resultaatGebouw, EPGResultaat resultaatEPG)
        {
            // The array size is counted up front so every listed id gets a slot; an id listed
            // under two klimatiseringszones is counted and exported twice. Example:
            // klimatiseringszones with 2 and 3 ids give an array of 5.
            int aantalRekenzones = 0;
            foreach (EPGResultaatKlimatiseringszone resultaatKZone in resultaatGebouw.Klimatiseringszones)
            {
                aantalRekenzones += resultaatKZone.RekenzoneIds.Count;
            }
            // zonenr runs over the flattened ids of both nested loops and is the write position in
            // Rekenzones.
            int zonenr = 0;
            gebouwInvoerData.Rekenzones = new RekenzonesRekenzone[aantalRekenzones];
            foreach (EPGResultaatKlimatiseringszone resultaatKZone in resultaatGebouw.Klimatiseringszones)
            {
                foreach (Guid rekenzoneguid in resultaatKZone.RekenzoneIds)
                {
                    EPGRekenzone ResRekenZone = rekenZones[rekenzoneguid];

                    RekenzonesRekenzone rekenZone = new RekenzonesRekenzone();
                    rekenZone.Omschrijving = ResRekenZone.Naam;
                    rekenZone.Klimatiseringszone = resultaatKZone.Naam;
                    rekenZone.Woningbouw = ResRekenZone.IsWoningbouw;
                    rekenZone.Wooneenheden = ResRekenZone.AantalWooneenheden;
                    // Running sum of Verliesoppervlakte over the gebruiksfuncties that are not
                    // Onbekend; it becomes Transmissie.Totaaloppervlakte further down.
                    double ATransmissieVerlies = 0;
                    #region Gebruiksfuncties
                    // Sized to all gebruiksfuncties, but an Onbekend entry is not written, so its
                    // slot stays null and its Verliesoppervlakte is left out of the total.
                    rekenZone.Gebruiksfuncties = new RekenzonesRekenzoneGebruiksfunctie[ResRekenZone.Gebruiksfuncties.Count()];
                    for (int gebruiksfunctieIndex = 0; gebruiksfunctieIndex < ResRekenZone.Gebruiksfuncties.Count(); gebruiksfunctieIndex++)
                    {
                        EPGResultaatGebruiksfunctie gebruiksfunctie = ResRekenZone.Gebruiksfuncties[gebruiksfunctieIndex];

                        if (gebruiksfunctie.Gebruiksfunctie != GebruiksfunctieEnum.Onbekend)
                        {
                            RekenzonesRekenzoneGebruiksfunctie EnergieprestatieGebruiksfunctie = new RekenzonesRekenzoneGebruiksfunctie();


                            EnergieprestatieGebruiksfunctie.Ag = gebruiksfunctie.GebruiksoppervlakteIncl;
                            EnergieprestatieGebruiksfunctie.type = VertaalGebruiksfunctie(gebruiksfunctie.Gebruiksfunctie);
                            rekenZone.Gebruiksfuncties[gebruiksfunctieIndex] = EnergieprestatieGebruiksfunctie;


                            ATransmissieVerlies += gebruiksfunctie.Verliesoppervlakte;
                        }
                    }

                    #endregion
                    #region Verwarming systeem bepalen
                    // First throws InvalidOperationException when no system carries this zone's
                    // index. The matched system supplies the warmtetransport and the
                    // afgiftesystemen below.
                    EPGResultaatVerwarmingSysteem VerwarmingSysteem = resultaatEPG.Verwarming.Systemen.First(x => x.Index == ResRekenZone.VerwarmingsysteemIndex);
                    #endregion
                    #region Verwarming

                    rekenZone.Verwarming = new RekenzonesRekenzoneVerwarming();
                    // The system is referenced by index rather than embedded. Convert.ToUInt32
                    // throws OverflowException for a negative index, and the same holds for the
                    // tapwater and ventilatie references.
                    rekenZone.Verwarming.Verwarmingssysteem = new Reference { @ref = Convert.ToUInt32(ResRekenZone.VerwarmingsysteemIndex) };
                    rekenZone.Verwarming.Warmtetransport = VertaalWarmteKoudeTransport(VerwarmingSysteem.Transport);
                    // These three pump and LBK flags are fixed and are not taken from the results.
                    rekenZone.Verwarming.LBKVoorVerwInGebruik = false;
                    rekenZone.Verwarming.MaaktGebruikVanHoofdCircPomp = true;
                    rekenZone.Verwarming.MaaktGebruikVanAanvCircPomp = false;


                    // One slot per afgiftesysteem of the matched system, filled from that system's
                    // afgiftetypes; a system with an empty AfgifteTypes list leaves its slot null.
                    rekenZone.Verwarming.Warmteafgiftesystemen = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem[VerwarmingSysteem.Afgiftesystemen.Count];
                    for (int AfgifteSysteemIndex = 0; AfgifteSysteemIndex < VerwarmingSysteem.Afgiftesystemen.Count; AfgifteSysteemIndex++)
                    {
                        for (int AfgifteTypeIndex = 0; AfgifteTypeIndex < VerwarmingSysteem.Afgiftesystemen[AfgifteSysteemIndex].AfgifteTypes.Count; AfgifteTypeIndex++)
                        {
                            rekenZone.Verwarming.Warmteafgiftesystemen[AfgifteSysteemIndex] = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem();

                            rekenZone.Verwarming.Warmteafgiftesystemen[AfgifteSysteemIndex].Type = new RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType();
                            rekenZone.Verwarming.Warmteafgiftesystemen[AfgifteSysteemIndex].Type.Value = VertaalAfgiftesysteem(VerwarmingSysteem.Afgiftesystemen[AfgifteSysteemIndex].AfgifteTypes[AfgifteTypeIndex]);
                            // Example of the threshold: a Ruimtehoogte of 7.9 gives true, exactly
                            // 8 gives false.
                            rekenZone.Verwarming.Warmteafgiftesystemen[AfgifteSysteemIndex].KleinerDan8m = ResRekenZone.Ruimtehoogte < 8;
                            // Inverted flag: an afgiftesysteem with IsLT true is exported with
                            // TEmAvgGroterDan50 false, and with IsLT false it is exported as true.
                            rekenZone.Verwarming.Warmteafgiftesystemen[AfgifteSysteemIndex].TEmAvgGroterDan50 = !VerwarmingSysteem.Afgiftesystemen[AfgifteSysteemIndex].IsLT;
                            // AfgifteRendementen is read at the same index as AfgifteTypes, so it
                            // needs at least as many entries or an index error is thrown.
                            rekenZone.Verwarming.Warmteafgiftesystemen[AfgifteSysteemIndex].nHemAfgSys = VerwarmingSysteem.Afgiftesystemen[AfgifteSysteemIndex].AfgifteRendementen[AfgifteTypeIndex];
                        }
                    }
                    #endregion

                    #region Tapwater
                    // Exactly one tapwater entry per zone, covering the zone's whole
                    // Gebruiksoppervlakte.
                    rekenZone.Tapwater = new RekenzonesRekenzoneTapwatersysteemInZone[1];
                    rekenZone.Tapwater[0] = new RekenzonesRekenzoneTapwatersysteemInZone();
                    rekenZone.Tapwater[0].Tapwatersysteem = new Reference { @ref = Convert.ToUInt32(ResRekenZone.TapwatersysteemIndex) };
                    rekenZone.Tapwater[0].AgZone = ResRekenZone.Gebruiksoppervlakte;
                    #endregion

                    #region Transmissieverlies

                    #region Transmissieverlies, Constructiedelen

                    rekenZone.Transmissie = new RekenzonesRekenzoneTransmissie();

                    // The total is rounded with Afronden1, the individual areas below use
                    // Afronden2, and the psi values of the cold bridges use Afronden3.
                    rekenZone.Transmissie.Totaaloppervlakte = ATransmissieVerlies.Afronden1();


                    // Room is made for every construction and every daglichtopening. Items with
                    // zero or negative area are skipped, so the written items are packed at the
                    // front and the remaining slots stay null.
                    int aantalConstructiedeelEnDaglichtopeningen = ResRekenZone.Daglichtopeningen.Count() + ResRekenZone.Constructies.Count();
                    rekenZone.Transmissie.Constructiedelen = new ConstructiedelenConstructiedeel[aantalConstructiedeelEnDaglichtopeningen];
                    #region Constructiedelen

                    // One counter shared by both loops, so daglichtopeningen are written directly
                    // after the accepted constructies.
                    int index = 0;
                    foreach (EPGConstructie constructie in ResRekenZone.Constructies)
                    {
                        if (constructie.A > 0)
                        {
                            ConstructiedelenConstructiedeel ConstructieEP = new ConstructiedelenConstructiedeel();
                            ConstructieEP.Omschrijving = constructie.Naam;
                            ConstructieEP.Begrenzing = VertaalBegrenzing(constructie.Begrenzing);
                            ConstructieEP.Oppervlakte = constructie.A.Afronden2();
                            ConstructieEP.Helling = MaakStringVanDouble(constructie.Helling);
                            ConstructieEP.Orientatie = VertaalOrientatie(constructie.Orientatie);
                            #region Constructies met U

                            // A construction with no positive Rc but a positive U is exported by
                            // its U value. Atr, Ast and Zonwering are filled with 0, 0 and Geen,
                            // the same first four item kinds that daglichtopeningen write.
                            if (constructie.Rc <= 0 && constructie.U > 0)
                            {
                                ConstructieEP.type = ConstructieTypeEnumeration.Constructie;
                                ConstructieEP.Scheidingsconstructie = constructie.ConstructieType;
                                // ItemsElementName and Items are parallel arrays filled pair by
                                // pair. The element kind at an index describes the value at the
                                // same index, so both arrays must keep the same length and order.
                                ConstructieEP.ItemsElementName = new ItemsChoiceType3[4];
                                ConstructieEP.Items = new object[4];
                                ConstructieEP.ItemsElementName[0] = ItemsChoiceType3.U;
                                ConstructieEP.Items[0] = constructie.U;
                                ConstructieEP.ItemsElementName[1] = ItemsChoiceType3.Atr;
                                ConstructieEP.Items[1] = 0.0;
                                ConstructieEP.ItemsElementName[2] = ItemsChoiceType3.Ast;
                                ConstructieEP.Items[2] = 0.0;
                                ConstructieEP.ItemsElementName[3] = ItemsChoiceType3.Zonwering;
                                ConstructieEP.Items[3] = ZonweringEnumeration.Geen;
                                #endregion
                            }
                            else
                            {
                                #region Berekenen
                                // Reached when Rc is positive or when U is not positive. With Rc
                                // <= 0 and U <= 0 the construction is exported as Wand or Dak with
                                // that non-positive Rc as R; for example, Rc 0 and U 0 gives R 0.
                                if (constructie.IsDak == true)
                                    ConstructieEP.type = ConstructieTypeEnumeration.Dak;
                                else
                                    ConstructieEP.type = ConstructieTypeEnumeration.Wand;

                                ConstructieEP.ItemsElementName = new ItemsChoiceType3[1];
                                ConstructieEP.Items = new object[1];
                                // Doors are detected by name. ToLower makes the match
                                // case-insensitive, so "Voordeur" matches, and a null Naam throws
                                // NullReferenceException here. A door is exported with a fixed U
                                // instead of its R.
                                if (constructie.Naam.ToLower().Contains("deur")  && constructie.Rc > 0)
                                {
                                    ConstructieEP.type = ConstructieTypeEnumeration.Deur;
                                    ConstructieEP.Scheidingsconstructie = "Deur";
                                    ConstructieEP.ItemsElementName[0] = ItemsChoiceType3.U;
                                    // Example: Rc 0.5 gives U 2.0, while Rc 0.15 and Rc exactly
                                    // 0.2 both give 3.4.
                                    if (constructie.Rc > 0.2)
                                    {
                                        ConstructieEP.Items[0] = 2.0;
                                    }
                                    else
                                    {
                                        ConstructieEP.Items[0] = 3.4;
                                    }


                                }
                                else
                                {
                                    // Every other construction in this branch, including a
                                    // door-named one with Rc <= 0, is exported by its rounded Rc.
                                    ConstructieEP.Scheidingsconstructie = constructie.ConstructieType;
                                    ConstructieEP.ItemsElementName[0] = ItemsChoiceType3.R;
                                    ConstructieEP.Items[0] = constructie.Rc.Afronden2();

                                }
                                #endregion
                            }
                            #endregion
                            rekenZone.Transmissie.Constructiedelen[index] = ConstructieEP;
                            index++;
                        }
                    }
                    foreach (EPGDaglichtopening daglichtopening in ResRekenZone.Daglichtopeningen)
                    {
                        // Only openings with a positive window area A_w are exported.
                        if (daglichtopening.A_w > 0)
                        {
                            // The room category is derived from Ruimtenaam, and a null Ruimtenaam
                            // throws. "wonen" and "slapen" need their own checks because they do
                            // not contain "woon" or "slaap". The leef check runs first, so a name
                            // matching both groups counts as leef. Examples: "Woonkamer" gives
                            // leef, "Slaapkamer 2" gives slaap, "Badkamer" stays overig.
                            string typeDaglichtOpening = "overig";
                            if (daglichtopening.Ruimtenaam.ToLower().Contains("woon") ||
                            daglichtopening.Ruimtenaam.ToLower().Contains("wonen") ||
                            daglichtopening.Ruimtenaam.ToLower().Contains("keuken") ||
                            daglichtopening.Ruimtenaam.ToLower().Contains("koken") ||
                            daglichtopening.Ruimtenaam.ToLower().Contains("leef") ||
                            daglichtopening.Ruimtenaam.ToLower().Contains("leven"))
                            {
                                typeDaglichtOpening = "leef";
                            }
                            else if (daglichtopening.Ruimtenaam.ToLower().Contains("slaap") ||
                            daglichtopening.Ruimtenaam.ToLower().Contains("slapen"))
                            {
                                typeDaglichtOpening = "slaap";
                            }
                            ConstructiedelenConstructiedeel constructiedeelDaglichtopening = new ConstructiedelenConstructiedeel();
                            constructiedeelDaglichtopening.type = ConstructieTypeEnumeration.Constructie;
                            // The category is also written into the description as a bracketed
                            // prefix, e.g. "[slaap] Raam noord".
                            constructiedeelDaglichtopening.Omschrijving = string.Format("[{0}] {1}", typeDaglichtOpening, daglichtopening.Naam);
                            constructiedeelDaglichtopening.Scheidingsconstructie = "Beglazing";
                            constructiedeelDaglichtopening.Begrenzing = VertaalBegrenzing(daglichtopening.Begrenzing);
                            constructiedeelDaglichtopening.Oppervlakte = daglichtopening.A_w.Afronden2();
                            constructiedeelDaglichtopening.Helling = MaakStringVanDouble(daglichtopening.Helling);
                            constructiedeelDaglichtopening.Orientatie = VertaalOrientatie(daglichtopening.Orientatie);
                            // Five parallel items: U, Atr from the glass area A_gl, Ast from g_gl,
                            // then Zonwering and Ruimtegebruik.
                            constructiedeelDaglichtopening.ItemsElementName = new ItemsChoiceType3[5];
                            constructiedeelDaglichtopening.Items = new object[5];
                            constructiedeelDaglichtopening.ItemsElementName[0] = ItemsChoiceType3.U;
                            constructiedeelDaglichtopening.Items[0] = daglichtopening.U;
                            constructiedeelDaglichtopening.ItemsElementName[1] = ItemsChoiceType3.Atr;
                            constructiedeelDaglichtopening.Items[1] = daglichtopening.A_gl.Afronden2();
                            constructiedeelDaglichtopening.ItemsElementName[2] = ItemsChoiceType3.Ast;
                            constructiedeelDaglichtopening.Items[2] = daglichtopening.g_gl.Afronden2();
                            constructiedeelDaglichtopening.ItemsElementName[3] = ItemsChoiceType3.Zonwering;
                            // Automatisch only when zonwering is present and automatic. Present
                            // but not automatic gives Handmatig, and absent gives Geen whatever
                            // ZonweringAutomatisch holds.
                            if (daglichtopening.Zonwering)
                            {
                                if (daglichtopening.ZonweringAutomatisch)
                                {
                                    constructiedeelDaglichtopening.Items[3] = ZonweringEnumeration.Automatisch;
                                }
                                else
                                {
                                    constructiedeelDaglichtopening.Items[3] = ZonweringEnumeration.Handmatig;
                                }
                            }
                            else
                            {
                                constructiedeelDaglichtopening.Items[3] = ZonweringEnumeration.Geen;
                            }

                            constructiedeelDaglichtopening.ItemsElementName[4] = ItemsChoiceType3.Ruimtegebruik;
                            // The Ruimtegebruik value is chosen from the category string set
                            // above, so it depends on the exact literals "leef" and "slaap".
                            if (typeDaglichtOpening == "leef")
                            {
                                constructiedeelDaglichtopening.Items[4] = RuimtegebruikEnumeration.Leefkeuken;
                            }
                            else if (typeDaglichtOpening == "slaap")
                            {
                                constructiedeelDaglichtopening.Items[4] = RuimtegebruikEnumeration.Slaapkamer;
                            }
                            else
                            {
                                constructiedeelDaglichtopening.Items[4] = RuimtegebruikEnumeration.Overig;
                            }
                            // Belemmeringen and the warmte and koude reductiefactors are written
                            // only when the situation's integer value is not -1 and the situation
                            // is not Situatie1; otherwise this block sets nothing. When the block
                            // runs, the jaar factor is marked as not specified.
                            if ((int)daglichtopening.SituatieBeschaduwing != -1 && daglichtopening.SituatieBeschaduwing != BeschaduwingSituatieEnum.Situatie1)
                            {
                                constructiedeelDaglichtopening.Belemmeringen = new Belemmeringen();
                                constructiedeelDaglichtopening.Belemmeringen.Type = VertaalBelemmeringtype(daglichtopening.SituatieBeschaduwing);
                                constructiedeelDaglichtopening.BeschaduwingsreductiefactorWarmteSpecified = true;
                                constructiedeelDaglichtopening.BeschaduwingsreductiefactorWarmte = daglichtopening.BeschaduwingsfactorWarmte;
                                constructiedeelDaglichtopening.BeschaduwingsreductiefactorKoudeSpecified = true;
                                constructiedeelDaglichtopening.BeschaduwingsreductiefactorKoude = daglichtopening.BeschaduwingsfactorKoude;
                                constructiedeelDaglichtopening.BeschaduwingsreductiefactorJaarSpecified = false;
                            }
                            rekenZone.Transmissie.Constructiedelen[index] = constructiedeelDaglichtopening;
                            index++;
                        }
                    }

                    #endregion
                    #region Constructievloerdelen

                    // Sized to all floors, but floors with zero total area are skipped, leaving
                    // trailing null slots as with the constructiedelen.
                    rekenZone.Transmissie.Constructievloerdelen = new ConstructievloerdelenVloerdeel[ResRekenZone.Vloeren.Count()];
                    // Perimeters of the accepted floors are gathered across the whole zone and are
                    // exported later as the HG cold bridges.
                    List<EPGPerimeter> perimeters = new List<EPGPerimeter>();
                    int vloerRzIndex = 0;
                    foreach (EPGVloer vloer in ResRekenZone.Vloeren)
                    {
                        if ((vloer.Amidden + vloer.Arand) > 0)
                        {
                            perimeters.AddRange(vloer.Perimeters);
                            ConstructievloerdelenVloerdeel vloerdeel = new ConstructievloerdelenVloerdeel();
                            vloerdeel.Omschrijving = vloer.Naam;
                            vloerdeel.Scheidingsconstructie = "Vloer";
                            vloerdeel.Begrenzing = VertaalBegrenzing(vloer.Begrenzing);
                            // The area is the unrounded sum of middle and edge area, unlike the
                            // rounded constructiedeel areas.
                            vloerdeel.Oppervlakte = (vloer.Amidden + vloer.Arand);
                            // Every floor is written with the fixed slope 180.
                            vloerdeel.Helling = MaakStringVanDouble(180);
                            vloerdeel.Rf = vloer.Rc;
                            // A height of exactly zero counts as above ground level. Example:
                            // HoogteTovMaaiveld -0.5 gives false, which in turn marks
                            // zConstructiedeel as specified.
                            vloerdeel.BovenMaaiveld = vloer.HoogteTovMaaiveld >= 0;
                            // Example: perimeter lengths 4.25 and 6.5 give 10.75. Without
                            // perimeters the sum is 0, and PerimeterSpecified stays false.
                            vloerdeel.Perimeter = vloer.Perimeters.Select(x => x.Lengte).Sum().Afronden2();
                            vloerdeel.PerimeterSpecified = vloerdeel.Perimeter > 0;
                            // Rcav and hDikteLuchtspouw are filled with 0 but are marked as not
                            // specified.
                            vloerdeel.RcavSpecified = false;
                            vloerdeel.Rcav = 0;
                            vloerdeel.hDikteLuchtspouwSpecified = false;
                            vloerdeel.hDikteLuchtspouw = 0;
                            vloerdeel.zConstructiedeelSpecified = !vloerdeel.BovenMaaiveld;
                            vloerdeel.zConstructiedeel = vloer.HoogteTovMaaiveld;
                            // The wall thickness is marked as specified for floors below ground
                            // level and for floors bordering a bovenschuur.
                            vloerdeel.dbwDikteConstructiedeelSpecified = !vloerdeel.BovenMaaiveld || vloer.Begrenzing == BegrenzingTypeEnum.GrenstAanBovenschuur;
                            vloerdeel.dbwDikteConstructiedeel = vloer.d_bw;
                            // Recomputed for every floor from the project's bouwjaar;
                            // Convert.ToInt32 throws when the bouwjaar cannot be converted to an
                            // integer.
                            int BouwjaarIndex = DefinitiefEnergielabel.BepaalBouwjaarKlasse(Convert.ToInt32(projectGegevens.GebouwGegevens.Bouwjaar));
                            // Minimum Rc values for that bouwjaarklasse. They only decide the
                            // isolation flags below; the actual Rc values are exported unchanged.
                            double minRcWand = DefinitiefEnergielabel.BepaalGevelRc(BouwjaarIndex, 1);
                            double minRcVloer = DefinitiefEnergielabel.BepaalVloerRc(BouwjaarIndex, 1);
                            vloerdeel.KelderOfKruipruimte = new ConstructievloerdelenVloerdeelKelderOfKruipruimte();
                            // The comparison is strict, so an Rc equal to the minimum counts as no
                            // isolation. Example: a minimum of 0.5 and a Kruipruimte_Rc_Vloer of
                            // 0.5 gives false.
                            vloerdeel.KelderOfKruipruimte.VloerisolatieAanwezig = vloer.Kruipruimte_Rc_Vloer > minRcVloer;
                            vloerdeel.KelderOfKruipruimte.Rbf = vloer.Kruipruimte_Rc_Vloer;
                            // Either crawl-space wall, against ground or against air, above the
                            // minimum marks wall isolation as present.
                            vloerdeel.KelderOfKruipruimte.WandisolatieAanwezig = vloer.Kruipruimte_Rc_WandGrond > minRcWand || vloer.Kruipruimte_Rc_WandLucht > minRcWand;
                            vloerdeel.KelderOfKruipruimte.Rbw = vloer.Kruipruimte_Rc_WandGrond;
                            vloerdeel.KelderOfKruipruimte.Rx = vloer.Kruipruimte_Rc_WandLucht;
                            vloerdeel.KelderOfKruipruimte.zAfstandVloerTotMaaiveld = vloer.Kruipruimte_z_Vloer;
                            vloerdeel.KelderOfKruipruimte.dbwDikteWand = vloer.Kruipruimte_d_bw;


                            // Specified only for a negative Kruipruimte_z_Vloer, while the value
                            // written is the floor's own HoogteTovMaaiveld.
                            vloerdeel.KelderOfKruipruimte.hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerSpecified = vloer.Kruipruimte_z_Vloer < 0;
                            vloerdeel.KelderOfKruipruimte.hAfstandVanMaaiveldTotBovenzijdeRekenzonevloer = vloer.HoogteTovMaaiveld;
                            vloerdeel.KelderOfKruipruimte.Reflecterendefolie = false;
                            // Epsilon is marked as specified only when it is positive.
                            vloerdeel.KelderOfKruipruimte.EpsilonSpecified = vloer.Epsilon > 0;
                            vloerdeel.KelderOfKruipruimte.Epsilon = vloer.Epsilon;
                            // Ventilatievoud gets 3 but is marked as not specified.
                            vloerdeel.KelderOfKruipruimte.VentilatievoudSpecified = false;
                            vloerdeel.KelderOfKruipruimte.Ventilatievoud = 3;

                            vloerdeel.KelderOfKruipruimte.VolumeKelderSpecified = false;
                            // Example: wall areas 6 and 4 over a perimeter of 10 give 1.0, and
                            // times a crawl-space floor area of 40 this gives 40. A zero perimeter
                            // yields 0 instead of a division by zero, and the value is marked as
                            // not specified in any case.
                            vloerdeel.KelderOfKruipruimte.VolumeKelder = vloerdeel.Perimeter > 0 ? (vloer.Kruipruimte_A_WandGrond + vloer.Kruipruimte_A_WandLucht) / vloerdeel.Perimeter * vloer.Kruipruimte_A_Vloer : 0;

                            rekenZone.Transmissie.Constructievloerdelen[vloerRzIndex] = vloerdeel;
                            vloerRzIndex++;
                        }
                    }
                    #endregion
                    #region Koudebruggen

                    rekenZone.Transmissie.Koudebruggen = new Koudebruggen();

                    #region HD
                    // HD holds every koudebrug of the zone, without filtering on length; the
                    // length is rounded by Afronden2 and the psi by Afronden3.
                    int aantalLineaireThermischeKoudebruggen = ResRekenZone.Koudebruggen.Count<EPGResultaatKoudebrug>();
                    rekenZone.Transmissie.Koudebruggen.HD = new KoudebruggenHD[aantalLineaireThermischeKoudebruggen];
                    for (int i = 0; i < aantalLineaireThermischeKoudebruggen; i++)
                    {
                        KoudebruggenHD koudebrugHD = new KoudebruggenHD();
                        koudebrugHD.Omschrijving = ResRekenZone.Koudebruggen[i].Naam;
                        koudebrugHD.LengteThermischeBrug = ResRekenZone.Koudebruggen[i].Lengte.Afronden2();
                        koudebrugHD.LineaireWarmtedoorgangscoefficient = ResRekenZone.Koudebruggen[i].Psi.Afronden3();
                        rekenZone.Transmissie.Koudebruggen.HD[i] = koudebrugHD;
                    }
                    #endregion
                    #region HG
                    // HG holds one entry per perimeter gathered from the accepted floors and uses
                    // the perimeter's Psi_e as its coefficient.
                    int aantalLineaireThermischeKoudebruggenHG = perimeters.Count();
                    rekenZone.Transmissie.Koudebruggen.HG = new KoudebruggenHG[aantalLineaireThermischeKoudebruggenHG];
                    for (int i = 0; i < aantalLineaireThermischeKoudebruggenHG; i++)
                    {
                        KoudebruggenHG koudebrugHG = new KoudebruggenHG();
                        koudebrugHG.Omschrijving = perimeters[i].Naam;
                        koudebrugHG.LengteThermischeBrug = perimeters[i].Lengte.Afronden2();
                        koudebrugHG.LineaireWarmtedoorgangscoefficient = perimeters[i].Psi_e.Afronden3();
                        rekenZone.Transmissie.Koudebruggen.HG[i] = koudebrugHG;
                    }
                    #endregion
                    #endregion
                    #region ThermischeCapaciteit

                    rekenZone.ThermischeCapaciteit = new RekenzonesRekenzoneThermischeCapaciteit();

                    rekenZone.ThermischeCapaciteit.Bouwwijze = VertaalBouwwijze(ResRekenZone.Bouwtype);
                    // Betonkernactivering takes precedence, and only without it does MassaVloer
                    // choose the class. Examples: 99 gives Licht, 100 and 399.9 give Zwaar, and
                    // 400 or more gives Bijzonderzwaar.
                    if (ResRekenZone.BetonkernActivering == true)
                    {
                        rekenZone.ThermischeCapaciteit.MassaVloerConstructie = MassaVloerConstructieEnumeration.Betonkernactivering;
                    }
                    else
                    {
                        if (ResRekenZone.MassaVloer < 100)
                        {
                            rekenZone.ThermischeCapaciteit.MassaVloerConstructie = MassaVloerConstructieEnumeration.Licht;
                        }
                        else if (ResRekenZone.MassaVloer < 400)
                        {
                            rekenZone.ThermischeCapaciteit.MassaVloerConstructie = MassaVloerConstructieEnumeration.Zwaar;
                        }
                        else
                        {
                            rekenZone.ThermischeCapaciteit.MassaVloerConstructie = MassaVloerConstructieEnumeration.Bijzonderzwaar;
                        }
                    }
                    rekenZone.ThermischeCapaciteit.GeslotenPlafond = ResRekenZone.GeslotenPlafond;
                    // Cm is taken as-is from the zone and flagged as forfaitair.
                    rekenZone.ThermischeCapaciteit.CmForfaitair = true;
                    rekenZone.ThermischeCapaciteit.Cm = ResRekenZone.C_m;
                    #endregion
                    #region Verlichting

                    rekenZone.Verlichting = new RekenzonesRekenzoneVerlichting();

                    // Verlichting is written with fixed flags and an empty, non-null sectors
                    // array.
                    rekenZone.Verlichting.Armatuurafzuiging = false;
                    rekenZone.Verlichting.Aanwezigheidsdetectie = false;
                    rekenZone.Verlichting.AdaylForfaitair = true;
                    rekenZone.Verlichting.Sectoren = new RekenzonesRekenzoneVerlichtingSector[0];
                    #endregion
                    #region Ventilatie
                    rekenZone.Ventilatie = new RekenzonesRekenzoneVentilatie();
                    rekenZone.Ventilatie.Ventilatiesysteem = new Reference { @ref = Convert.ToUInt32(ResRekenZone.VentilatiesysteemIndex) };
                    rekenZone.Ventilatie.EigenWaardeqv10Spec = ResRekenZone.q_v10_spec_eigen;
                    rekenZone.Ventilatie.qv10Spec = ResRekenZone.q_v10_spec.Afronden3();
                    rekenZone.Ventilatie.fJaarVESpecified = false;
                    rekenZone.Ventilatie.fJaarVE = 0;
                    // Dimensions, gebouwtype and geveltype come from the building result, so every
                    // rekenzone gets the same values.
                    rekenZone.Ventilatie.Lengte = resultaatGebouw.Lengte;
                    rekenZone.Ventilatie.Hoogte = resultaatGebouw.Hoogte;
                    rekenZone.Ventilatie.Breedte = resultaatGebouw.Breedte;

                    rekenZone.Ventilatie.Gebouwtype = BepaalGebouwtype(resultaatGebouw);
                    rekenZone.Ventilatie.Geveltype = VertaalGeveltype(resultaatGebouw.Geveltype);
                    // AgHRU reuses the zone's Gebruiksoppervlakte, the same value as the tapwater
                    // AgZone.
                    rekenZone.Ventilatie.AgHRU = ResRekenZone.Gebruiksoppervlakte;
                    #endregion
                    #region Koeling
                    // Cooling is written as absent, with a reference to index 0 and a fixed
                    // transport.
                    rekenZone.Koeling = new RekenzonesRekenzoneKoeling();
                    rekenZone.Koeling.aanwezig = false;
                    rekenZone.Koeling.Koelsysteem = new Reference { @ref = 0 };
                    rekenZone.Koeling.Koudetransport = WarmteKoudeTransportEnumeration.Watertransport;
                    rekenZone.Koeling.LBKVoorKoelingInGebruik = false;
                    #endregion
                    #region Bevochtiging
                    // Bevochtiging is written with a reference to index 0 and all quantities set
                    // to zero.
                    rekenZone.Bevochtiging = new RekenzonesRekenzoneBevochtiging();
                    rekenZone.Bevochtiging.Bevochtigingssysteem = new Reference { @ref = 0 };
                    rekenZone.Bevochtiging.AgHum = 0;
                    rekenZone.Bevochtiging.XHum = 0;
                    rekenZone.Bevochtiging.QvgSpec = 0;
                    #endregion

                    gebouwInvoerData.Rekenzones[zonenr] = rekenZone;
                    zonenr++;
                }
            }

            // Written once after all zones, as a new empty object.
            gebouwInvoerData.OnverwarmdeRuimten = new OnverwarmdeRuimten();
        }
        #endregion

        #region Vertaal functies
        /// <summary>
        /// Several internal afgifte variants collapse into one export value. Any value not listed
        /// falls back to Geen_warmteafgifte through the initial assignment.
        /// </summary>
        private static WarmteafgiftesysteemtypeEnumeration VertaalAfgiftesysteem(Regelgeving.NEN7120Data.WarmteAfgifteEnum WarmteAfgifte)
        {
            WarmteafgiftesysteemtypeEnumeration ret = WarmteafgiftesysteemtypeEnumeration.Geen_warmteafgifte;
            switch (WarmteAfgifte)
            {
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.LTVloerverwarming:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.LTVloerverwarming_VordenTabel:
                    ret = WarmteafgiftesysteemtypeEnumeration.Vloeroppervlakteverwarming;
                    break;
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.LTWandverwarming:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.LTWandverwarming_VordenTabel:
                    ret = WarmteafgiftesysteemtypeEnumeration.Wandoppervlakteverwarming;
                    break;
                // Both infrared radiation variants map to Infrarood_verwarming, while the Hoog and
                // Laag variants below map to Hoge_de.
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.InfrarodVerwarming_Straling:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.InfrarodVerwarming_Straling_GashaardA:
                    ret = WarmteafgiftesysteemtypeEnumeration.Infrarood_verwarming;
                    break;
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.InfrarodVerwarming_Hoog:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.InfrarodVerwarming_Laag:
                    ret = WarmteafgiftesysteemtypeEnumeration.Hoge_de;
                    break;
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.Convector:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.Convectorsysteem_GashaardA:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.Convectorsysteem_GashaardB:
                    ret = WarmteafgiftesysteemtypeEnumeration.Convector;
                    break;
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.RadiatorVerwarming:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.RadiatorVerwarming_GashaardA:
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.RadiatorVerwarming_Vloeropstelling:
                    ret = WarmteafgiftesysteemtypeEnumeration.Radiator;
                    break;
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.GasinfrarodverwarmingMetVEA_F:
                    ret = WarmteafgiftesysteemtypeEnumeration.InfraroodMetVentilatie;
                    break;
                case Regelgeving.NEN7120Data.WarmteAfgifteEnum.GeenWarmteAfgifte:
                    ret = WarmteafgiftesysteemtypeEnumeration.Geen_warmteafgifte;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Verwarmer maps to Lucht. A value not listed returns
        /// default(WarmteKoudeTransportEnumeration), the enum value zero.
        /// </summary>
        private static WarmteKoudeTransportEnumeration VertaalWarmteKoudeTransport(Regelgeving.NEN7120Data.TransportEnum TransportEnum)
        {
            WarmteKoudeTransportEnumeration ret = default(WarmteKoudeTransportEnumeration);
            switch (TransportEnum)
            {
                case Regelgeving.NEN7120Data.TransportEnum.LageTemperatuurVerwarmingSysteem:
                    ret = WarmteKoudeTransportEnumeration.LageTemperatuurVerwarmingSysteem;
                    break;
                case Regelgeving.NEN7120Data.TransportEnum.Verwarmer:
                    ret = WarmteKoudeTransportEnumeration.Lucht;
                    break;
                case Regelgeving.NEN7120Data.TransportEnum.Warmtepomp:
                    ret = WarmteKoudeTransportEnumeration.Warmtepomp;
                    break;
                case Regelgeving.NEN7120Data.TransportEnum.geen:
                    ret = WarmteKoudeTransportEnumeration.Geen;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Situaties 4, 5 and 6 share Straat_met_uitbouw, and a value not listed returns the enum
        /// value zero. VulBouwkundig calls it only for situations other than Situatie1.
        /// </summary>
        private static BelemmeringEnumeration VertaalBelemmeringtype(Regelgeving.NEN7120Data.BeschaduwingSituatieEnum BeschaduwingSituatie)
        {
            BelemmeringEnumeration ret = default(BelemmeringEnumeration);
            switch (BeschaduwingSituatie)
            {
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Onbekend:
                    ret = BelemmeringEnumeration.Onbekend;
                    break;
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie1:
                    ret = BelemmeringEnumeration.Vrije_hemel;
                    break;
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie2:
                    ret = BelemmeringEnumeration.Diepe_straat;
                    break;
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie3:
                    ret = BelemmeringEnumeration.Matige_straat;
                    break;
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie4:
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie5:
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie6:
                    ret = BelemmeringEnumeration.Straat_met_uitbouw;
                    break;
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie7:
                    ret = BelemmeringEnumeration.Brede_galerij;
                    break;
                case Regelgeving.NEN7120Data.BeschaduwingSituatieEnum.Situatie8:
                    ret = BelemmeringEnumeration.Smalle_galerij;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// The four gevel types map one to one, with Rijngeveld written as Rijengebied; unlisted
        /// values give the enum value zero.
        /// </summary>
        private static GeveltypeEnumeration VertaalGeveltype(Regelgeving.NEN8088.GeveltypeEnum Gevel)
        {
            GeveltypeEnumeration ret = default(GeveltypeEnumeration);
            switch (Gevel)
            {
                case Regelgeving.NEN8088.GeveltypeEnum.Binnengebied:
                    ret = GeveltypeEnumeration.Binnengebied;
                    break;
                case Regelgeving.NEN8088.GeveltypeEnum.Binnenhoek:
                    ret = GeveltypeEnumeration.Binnenhoek;
                    break;
                case Regelgeving.NEN8088.GeveltypeEnum.Buitenhoek:
                    ret = GeveltypeEnumeration.Buitenhoek;
                    break;
                case Regelgeving.NEN8088.GeveltypeEnum.Rijngeveld:
                    ret = GeveltypeEnumeration.Rijengebied;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Picks the ventilation gebouwtype from Verdieping first, then from Daktype and
        /// Woningtype. Combinations the tree does not cover return the enum value zero.
        /// </summary>
        private static GebouwtypeEnumeration BepaalGebouwtype(Regelgeving.NEN7120Data.EPGResultaatGebouw ResultaatGebouw)
        {
            GebouwtypeEnumeration ret = default(GebouwtypeEnumeration);
            // In the dakkapellen or overstek branch, Flauw and Steil roofs choose by woningtype
            // and Taps always gives the corridor appartement. Any other daktype, or a woningtype
            // not listed, leaves the default.
            if (ResultaatGebouw.Verdieping == VerdiepingEnum.DakMetDakkapellenOfOverstek)
            {
                if (ResultaatGebouw.Daktype == DaktypeEnum.Flauw)
                {
                    if (ResultaatGebouw.Woningtype == WoningtypeEnum.Hoekwoning)
                    {
                        ret = GebouwtypeEnumeration.Eengezinswoning_met_plat_dak_dakkapellen;
                    }
                    else if (ResultaatGebouw.Woningtype == WoningtypeEnum.Urigewoning)
                    {
                        ret = GebouwtypeEnumeration.Appartement_met_plat_dak_dakkapellen;
                    }
                    else if (ResultaatGebouw.Woningtype == WoningtypeEnum.Tussenwoning)
                    {
                        ret = GebouwtypeEnumeration.Portiekflat_met_plat_dak_dakkapellen;
                    }
                }
                else if (ResultaatGebouw.Daktype == DaktypeEnum.Taps)
                {
                    ret = GebouwtypeEnumeration.Appartement_met_schuin_dak_op_corridor;
                }
                else if (ResultaatGebouw.Daktype == DaktypeEnum.Steil)
                {
                    if (ResultaatGebouw.Woningtype == WoningtypeEnum.Hoekwoning)
                    {
                        ret = GebouwtypeEnumeration.Eengezinswoning_met_schuin_dak_dakkapellen;
                    }
                    else if (ResultaatGebouw.Woningtype == WoningtypeEnum.Urigewoning)
                    {
                        ret = GebouwtypeEnumeration.Appartement_met_schuin_dak_dakkapellen;
                    }
                    else if (ResultaatGebouw.Woningtype == WoningtypeEnum.Tussenwoning)
                    {
                        ret = GebouwtypeEnumeration.Portiekflat_met_schuin_dak_dakkapellen;
                    }
                }
            }
            else if (ResultaatGebouw.Verdieping == VerdiepingEnum.NietBenodigd)
            {
                // Example: NietBenodigd with a Steil roof and a Tussenwoning skips the Flauw check
                // and gives Rijtjeswoning_max_twee_bouwlagen.
                if (ResultaatGebouw.Daktype == DaktypeEnum.Flauw)
                {
                    if (ResultaatGebouw.Woningtype == WoningtypeEnum.Hoekwoning)
                    {
                        ret = GebouwtypeEnumeration.Eengezinswoning_met_plat_dak;
                    }
                    else
                    {
                        ret = GebouwtypeEnumeration.Rijtjeswoning_met_plat_dak;
                    }
                }
                else if (ResultaatGebouw.Woningtype == WoningtypeEnum.Hoekwoning)
                {
                    ret = GebouwtypeEnumeration.Eengezinswoning_max_twee_bouwlagen;
                }
                else
                {
                    ret = GebouwtypeEnumeration.Rijtjeswoning_max_twee_bouwlagen;
                }
            }
            else if (ResultaatGebouw.Woningtype == WoningtypeEnum.Hoekwoning)
            {
                // Every other Verdieping value ignores the daktype and chooses only on whether the
                // woning is a Hoekwoning.
                ret = GebouwtypeEnumeration.Eengezinswoning_met_schuin_dak;
            }
            else
            {
                ret = GebouwtypeEnumeration.Rijtjeswoning_met_schuin_dak;
            }
            return ret;
        }
        /// <summary>
        /// Maps the three construction weights; any other value gives the enum value zero.
        /// </summary>
        private static BouwwijzeEnumeration VertaalBouwwijze(Regelgeving.NEN7120Data.BouwtypeEnum Bouwtype)
        {
            BouwwijzeEnumeration ret = default(BouwwijzeEnumeration);
            switch (Bouwtype)
            {
                case Regelgeving.NEN7120Data.BouwtypeEnum.LichteBouwConstructie:
                    ret = BouwwijzeEnumeration.Lichte_bouwconstructie;
                    break;
                case Regelgeving.NEN7120Data.BouwtypeEnum.MiddelzwareBouwconstructie:
                    ret = BouwwijzeEnumeration.Middelzware_bouwconstructie;
                    break;
                case Regelgeving.NEN7120Data.BouwtypeEnum.ZwareBouwconstructie:
                    ret = BouwwijzeEnumeration.Zware_bouwconstructie;
                    break;
            }
            return ret;
        }
        #endregion
    }

    #endregion
}
