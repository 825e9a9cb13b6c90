/*
 * Copies a finished EPGResultaat calculation into the generated XML export objects for one
 * building: VulGebouwResultaten builds the Energie tree of results, and VulGebouwInvoer fills the
 * input part. The results follow one repeated pattern per energy function. It takes the delivered
 * energy per carrier from the result arrays, multiplies it by Tabel5_4.f_P_del to get primary
 * energy, multiplies that by Tabel5_5.K_CO2 to get CO2, and stores each value after Afronden2.
 * Per-function carrier arrays list only carriers with a positive value, packed in the order of
 * NEN7120Data.Enumeratie.Energiedragers(), while the building total lists every carrier. Fields
 * the code does not assign keep whatever the newly constructed export objects hold.
 * VulGebouwInvoer first hands the installations to VulInstallaties and then adds fixed empty
 * arrays and the project data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN7120;
using Regelgeving.ISSO51;
using Regelgeving.ISSO51Data;
using Regelgeving.Ventilatie;
using Regelgeving.Bouwbesluit;
using GalreLin.Classes;
using GalreLin.Libs;
using DhGebouwModel;
using DhGebouwModel.EPG;
using DhGebouwModel.Collections;
using DhGebouwModel.Installaties;
using DhGebouwModel.Installaties.BronSysteemData;
using DhGebouwModel.Installaties.FotovoltaischData;
using DhGebouwModel.ISSO51.Schotten.Overeenkomst;
using DhGebouwModel.Ventilatie;
using DhGebouwModel.Utils;

namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {
        /// <summary>
        /// Fills gebouwResultatenData in place from resultaatEPG and returns nothing. Nieuwbouw
        /// only selects which EPC indicator pair and correction factor are written. Every section
        /// object is created new here, so anything already held in gebouwResultatenData.Energie is
        /// replaced.
        /// </summary>
        private static void VulGebouwResultaten(GebouwResultaten gebouwResultatenData, EPGResultaat resultaatEPG, bool Nieuwbouw)
        {
            // Aandachtspunten is always exported as an empty array, never null and never filled
            // from the result.
            gebouwResultatenData.Aandachtspunten = new string[] { };
            gebouwResultatenData.Gebruiksoppervlakte = resultaatEPG.Gebruiksoppervlakte;
            // Gebruiksoppervlakte is copied unchanged, while Verliesoppervlakte goes through
            // Afronden2.
            gebouwResultatenData.Verliesoppervlakte = resultaatEPG.Verliesoppervlakte.Afronden2();

            // Energie is attached to gebouwResultatenData before it is filled, so every later
            // assignment reaches the export through this shared reference.
            var Energie = new Energie();
            gebouwResultatenData.Energie = Energie;
            Energie.GebruiksOppervlakte = resultaatEPG.Gebruiksoppervlakte;
            Energie.GeexporteerdeElektriciteit = resultaatEPG.Productie.EP_exp_el.Afronden2();
            // Exported heat or cold is not taken from the result and is always written as zero.
            Energie.GeexporteerdeWarmteKoude = 0;
            Energie.GeproduceerdeElektriciteitNietEnergiefuncties = resultaatEPG.Productie.EP_pr_nEP_el.Afronden2();
            // Energy produced for energy functions gets its own nested EnergieResultaten, whose
            // only possible carrier entry is electricity.
            var GeproduceerdeEnergieEnergiefuncties = new EnergieGeproduceerde_energie_energiefuncties();
            Energie.Geproduceerde_energie_energiefuncties = GeproduceerdeEnergieEnergiefuncties;
            var GeproduceerdeEnergieEnergiefunctiesEnergieresultaten = new EnergieResultaten();
            GeproduceerdeEnergieEnergiefuncties.EnergieResultaten = GeproduceerdeEnergieEnergiefunctiesEnergieresultaten;
            Energie.Geproduceerde_energie_energiefuncties.EnergieResultaten = GeproduceerdeEnergieEnergiefunctiesEnergieresultaten;
            GeproduceerdeEnergieEnergiefunctiesEnergieresultaten.Primair_alle_energiedragers = resultaatEPG.Productie.EP_pr_EP_el.Afronden2();
            GeproduceerdeEnergieEnergiefunctiesEnergieresultaten.Energiebehoefte = 0;
            // A carrier entry is added only when the used electricity production E_pr_us_el is
            // positive. Otherwise Energiedrager stays unassigned, while
            // Primair_alle_energiedragers and the zero demand above are still written.
            if (resultaatEPG.Productie.E_pr_us_el > 0)
            {
                GeproduceerdeEnergieEnergiefunctiesEnergieresultaten.Energiedrager = new EnergieResultatenEnergiedrager[1];
                var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                EnergieResultatenEnergiedrager.type = EnergiedragerEnumeration.E1;
                // PEF is the produced primary electricity EP_pr_EP_el times the electricity K_CO2,
                // and it is the value stored in the CO2 field. For example, 1000 with a factor of
                // 0.5 gives 500.
                var PEF = resultaatEPG.Productie.EP_pr_EP_el * Tabel5_5.K_CO2(EnergiedragerEnum.Elektriciteit);
                EnergieResultatenEnergiedrager.Primair = resultaatEPG.Productie.EP_pr_EP_el.Afronden2();
                EnergieResultatenEnergiedrager.Systeem = resultaatEPG.Productie.E_pr_us_el.Afronden2();
                EnergieResultatenEnergiedrager.CO2 = PEF.Afronden2();
                GeproduceerdeEnergieEnergiefunctiesEnergieresultaten.Energiedrager[0] = EnergieResultatenEnergiedrager;
            }
            Energie.KarakteristiekEnergiegebruik = resultaatEPG.Totaal.Afronden2();
            Energie.KarakteristiekEnergiegebruikEMGforfaitair = 0;
            // TotaalEnergiedragers and the Totaal Primair_alle_energiedragers below both come from
            // the sum of EP_tot_ci, not from the per-carrier primaries computed in the loop that
            // follows.
            Energie.TotaalEnergiedragers = resultaatEPG.EP_tot_ci.Sum().Afronden2();
            // The same Toelaatbar value feeds both Toelaatbaar fields.
            Energie.Toelaatbaar = resultaatEPG.Toelaatbar.Afronden2();
            Energie.ToelaatbaarKarakteristiekEnergiegebruik = resultaatEPG.Toelaatbar.Afronden2();
            Energie.Totaal = new EnergieTotaal();
            var TotaalResultaten = new EnergieResultaten();
            Energie.Totaal.EnergieResultaten = TotaalResultaten;
            TotaalResultaten.Energiebehoefte = 0;
            TotaalResultaten.Primair_alle_energiedragers = resultaatEPG.EP_tot_ci.Sum().Afronden2();
            // Unlike the per-function sections, the total has one entry for every carrier in
            // Energiedragers(), including carriers with zero use, so slot i always belongs to
            // carrier i of that list.
            TotaalResultaten.Energiedrager = new EnergieResultatenEnergiedrager[NEN7120Data.Enumeratie.Energiedragers().Count];
            for (int i = 0; i < NEN7120Data.Enumeratie.Energiedragers().Count; i++)
            {
                var energiedrager = NEN7120Data.Enumeratie.Energiedragers()[i];
                var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                // Delivered energy for one carrier is the sum of the seven per-function arrays at
                // that carrier's Index(). Every one of these arrays must be long enough for the
                // largest Index(), or the indexing throws.
                var energie =
                    resultaatEPG.Verwarming.E_H[energiedrager.Index()] +
                    resultaatEPG.Tapwater.E_W[energiedrager.Index()] +
                    resultaatEPG.Koeling.E_C[energiedrager.Index()] +
                    resultaatEPG.Koeling.E_SC[energiedrager.Index()] +
                    resultaatEPG.Bevochtiging.E_hum[energiedrager.Index()] +
                    resultaatEPG.Ventilatie.E_V[energiedrager.Index()] +
                    resultaatEPG.Verlichting.E_L[energiedrager.Index()];
                // Alleen bij elektriciteit kan er sprake zijn van hulpenergie
                if (energiedrager == EnergiedragerEnum.Elektriciteit)
                {
                    // All of W_aux_tot is summed and added to the electricity entry alone.
                    // Auxiliary energy is therefore counted in this total, even though the
                    // per-function auxiliary sections below report it separately.
                    energie += resultaatEPG.Hulpenergie.W_aux_tot.Sum();
                }
                // This is the chain used throughout. With energie 1000 and a primary factor of 2,
                // energiePrimair is 2000, and a CO2 factor of 0.1 then gives 200. Afronden2
                // applies only to the stored values, so CO2 is computed from the unaltered primary
                // figure.
                var energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                TotaalResultaten.Energiedrager[i] = EnergieResultatenEnergiedrager;
            }
            Energie.EnergieprestatieIndicatoren = new EnergieEnergieprestatieIndicatoren();
            // The specific performance divides the characteristic use by the floor area; for
            // example, Totaal 15000 over 100 gives 150.
            Energie.EnergieprestatieIndicatoren.SpecifiekeEnergieprestatie = (resultaatEPG.Totaal / resultaatEPG.Gebruiksoppervlakte).Afronden2(); ;
            // The ratio of characteristic use to the allowed value; for example, 12000 over 15000
            // gives 0.8.
            Energie.EnergieprestatieIndicatoren.EPtotGedeeldDoorEPadm = (resultaatEPG.Totaal / resultaatEPG.Toelaatbar).Afronden2();
            Energie.EnergieprestatieIndicatoren.EPtotGedeeldDoorEPadmEMGforfaitair = 0;
            // Exactly one usage function, woningbouw, is exported, whatever the building holds.
            Energie.EnergieprestatieIndicatoren.GebruiksFuncties = new EnergieEnergieprestatieIndicatorenGebruiksFunctie[1];
            Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0] = new EnergieEnergieprestatieIndicatorenGebruiksFunctie();
            Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].type = GebruiksfunctieEnumeration.woningbouw;
            // ItemsElementName and Items are parallel arrays: ItemsElementName[k] names the XML
            // element under which Items[k] is serialised. Both must have the same length and be
            // filled at the same positions.
            Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].ItemsElementName = new ItemsChoiceType4[2];
            Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].Items = new double[2];
            // New construction writes the whole-building EPC with its requirement and correction
            // factor from Tabel5_1_2015 for woningbouw. Otherwise the EPC goes under the average
            // element, with a zero requirement and a fixed correction factor.
            if (Nieuwbouw)
            {
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].ItemsElementName[0] = ItemsChoiceType4.EPCgeheel;
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].Items[0] = resultaatEPG.EPC.Afronden2();
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].ItemsElementName[1] = ItemsChoiceType4.EPCeis;
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].Items[1] = Tabel5_1_2015.EPC_req_nb(GebruiksfunctieEnum.Woningbouw);
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].CorrectiefactorEis = Tabel5_1_2015.C_EPC(GebruiksfunctieEnum.Woningbouw);
            }
            else
            {
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].ItemsElementName[0] = ItemsChoiceType4.EPCgem;
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].Items[0] = resultaatEPG.EPC.Afronden2();
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].ItemsElementName[1] = ItemsChoiceType4.EPCgemEis;
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].Items[1] = 0;
                Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].CorrectiefactorEis = 0.84;
            }
            Energie.EnergieprestatieIndicatoren.GebruiksFuncties[0].GebruiksOppervlakte = resultaatEPG.Gebruiksoppervlakte;
            // Both building-envelope indicators are always written as zero.
            Energie.EnergieprestatieIndicatoren.GebouwschilIndicatorVerwarming = 0;
            Energie.EnergieprestatieIndicatoren.GebouwschilIndicatorKoeling = 0;

            // verwarming
            Energie.Verwarming = new EnergieVerwarming(); // NB: berekening altijd verricht, ook als geen installaties
            var VerwarmingResultaten = new EnergieResultaten();
            Energie.Verwarming.EnergieResultaten = VerwarmingResultaten;
            // Heating demand is the sum of all Q_H_nd entries, written even when no carrier has
            // positive use.
            VerwarmingResultaten.Energiebehoefte = resultaatEPG.Verwarming.Q_H_nd.Sum().Afronden2();
            double primairGeheel = 0;
            // AantalDragers counts the positive E_H entries and sizes the array exactly. The loop
            // below must pick the same entries, which holds when every positive E_H value sits at
            // the Index() of a carrier listed by Energiedragers(); otherwise some slots would
            // remain null.
            int AantalDragers = resultaatEPG.Verwarming.E_H.Count((x) => x > 0);
            // With no positive carrier, Energiedrager is not assigned, while
            // Primair_alle_energiedragers is still written, as 0.
            if (AantalDragers > 0)
            {
                VerwarmingResultaten.Energiedrager = new EnergieResultatenEnergiedrager[AantalDragers];
                // positie packs the selected carriers into consecutive slots in Energiedragers()
                // order, independent of their Index() values. Two positive carriers always land in
                // slots 0 and 1.
                int positie = 0;
                foreach (var energiedrager in NEN7120Data.Enumeratie.Energiedragers())
                {
                    if (resultaatEPG.Verwarming.E_H[energiedrager.Index()] > 0)
                    {
                        var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                        EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                        double energie = resultaatEPG.Verwarming.E_H[energiedrager.Index()];
                        double energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                        var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                        EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                        EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                        EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                        VerwarmingResultaten.Energiedrager[positie] = EnergieResultatenEnergiedrager;
                        // primairGeheel adds the primaries before Afronden2, so the section total
                        // is built from those values and not from the stored Primair entries. For
                        // example, 100 and 50 with factors 1 and 2 give 200.
                        primairGeheel += energiePrimair;
                        positie++;
                    }
                }
            }
            VerwarmingResultaten.Primair_alle_energiedragers = primairGeheel.Afronden2();
            // hulpenergie
            Energie.Verwarming_hulp_energie = new EnergieVerwarming_hulp_energie();
            var VerwarmingHulpEnergieResultaten = new EnergieResultaten();
            Energie.Verwarming_hulp_energie.EnergieResultaten = VerwarmingHulpEnergieResultaten;
            // Heating auxiliary demand is always 0; only the carrier entry and the primary total
            // can be non-zero.
            VerwarmingHulpEnergieResultaten.Energiebehoefte = 0;
            // primairGeheel is shared by all sections and has to be reset here, or the heating
            // primaries would be added into the auxiliary total.
            primairGeheel = 0;
            EnergiedragerEnum DragerHulpenergie = EnergiedragerEnum.Elektriciteit; // altijd electriciteit
            // FindIndex returns -1 when no entry has the electricity carrier, and indexing the
            // list with -1 throws, so W_H_aux_mi must contain an electricity entry.
            var index = resultaatEPG.Verwarming.W_H_aux_mi.FindIndex(x => x.Energiedrager == DragerHulpenergie);
            // Any non-empty Maandwaardes must hold at least twelve values, because the loop reads
            // positions 0 to 11 without a bound check. Values after the twelfth are ignored.
            if (resultaatEPG.Verwarming.W_H_aux_mi[index].Maandwaardes.Count() > 0)
            {
                double totaal = 0;
                for (int k = 0; k < 12; k++)
                {
                    totaal += resultaatEPG.Verwarming.W_H_aux_mi[index].Maandwaardes[k];
                }
                // A zero or negative annual total leaves Energiedrager unassigned and the primary
                // total at 0.
                if (totaal > 0)
                {
                    // The single entry is always electricity, so the array has exactly one slot.
                    VerwarmingHulpEnergieResultaten.Energiedrager = new EnergieResultatenEnergiedrager[1];
                    var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                    EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(DragerHulpenergie);
                    var energie = totaal;
                    var energiePrimair = energie * Tabel5_4.f_P_del(DragerHulpenergie);
                    var CO2 = energiePrimair * Tabel5_5.K_CO2(DragerHulpenergie);
                    EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                    EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                    EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                    VerwarmingHulpEnergieResultaten.Energiedrager[0] = EnergieResultatenEnergiedrager;
                    primairGeheel += energiePrimair;
                }
            }
            VerwarmingHulpEnergieResultaten.Primair_alle_energiedragers = primairGeheel.Afronden2();

            // warmtapwater
            Energie.Warmtapwater = new EnergieWarmtapwater();
            var WarmtapwaterResultaten = new EnergieResultaten();
            Energie.Warmtapwater.EnergieResultaten = WarmtapwaterResultaten;
            // Hot tap water demand is the sum of all Q_W_nd_sys1 entries.
            WarmtapwaterResultaten.Energiebehoefte = resultaatEPG.Tapwater.Q_W_nd_sys1.Sum().Afronden2();
            // The reset keeps the heating auxiliary primary out of the tap water total.
            primairGeheel = 0;
            AantalDragers = resultaatEPG.Tapwater.E_W.Count((x) => x > 0);
            // Same packing as heating: AantalDragers positive E_W entries fill consecutive slots
            // in Energiedragers() order.
            if (AantalDragers > 0)
            {
                WarmtapwaterResultaten.Energiedrager = new EnergieResultatenEnergiedrager[AantalDragers];
                int positie = 0;
                foreach (var energiedrager in NEN7120Data.Enumeratie.Energiedragers())
                {
                    if (resultaatEPG.Tapwater.E_W[energiedrager.Index()] > 0)
                    {
                        var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                        EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                        double energie = resultaatEPG.Tapwater.E_W[energiedrager.Index()];
                        double energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                        var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                        EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                        EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                        EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                        WarmtapwaterResultaten.Energiedrager[positie] = EnergieResultatenEnergiedrager;
                        primairGeheel += energiePrimair;
                        positie++;
                    }
                }
                // In this section Primair_alle_energiedragers is assigned only when at least one
                // carrier is positive. With none, it keeps the value the new EnergieResultaten was
                // constructed with.
                WarmtapwaterResultaten.Primair_alle_energiedragers = primairGeheel.Afronden2();
            }

            //hulpenergie
            Energie.Warmtapwater_hulp_energie = new EnergieWarmtapwater_hulp_energie();
            var WarmtapwaterHulpEnergieResultaten = new EnergieResultaten();
            Energie.Warmtapwater_hulp_energie.EnergieResultaten = WarmtapwaterHulpEnergieResultaten;
            primairGeheel = 0;
            // index is reused and now points into W_W_aux_mi, which likewise must contain an
            // electricity entry for the indexing below to succeed.
            index = resultaatEPG.Tapwater.W_W_aux_mi.FindIndex(x => x.Energiedrager == DragerHulpenergie);
            // The same twelve-month requirement applies to any non-empty Maandwaardes list here.
            if (resultaatEPG.Tapwater.W_W_aux_mi[index].Maandwaardes.Count() > 0)
            {
                double totaal = 0;
                for (int k = 0; k < 12; k++)
                {
                    totaal += resultaatEPG.Tapwater.W_W_aux_mi[index].Maandwaardes[k];
                }
                if (totaal > 0)
                {
                    WarmtapwaterHulpEnergieResultaten.Energiedrager = new EnergieResultatenEnergiedrager[1];
                    var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                    EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(DragerHulpenergie);
                    var energie = totaal;
                    var energiePrimair = energie * Tabel5_4.f_P_del(DragerHulpenergie);
                    var CO2 = energiePrimair * Tabel5_5.K_CO2(DragerHulpenergie);
                    EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                    EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                    EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                    WarmtapwaterHulpEnergieResultaten.Energiedrager[0] = EnergieResultatenEnergiedrager;
                    // Unlike heating auxiliary energy, the tap water auxiliary demand is the
                    // annual total itself. It is set only when that total is positive and is
                    // otherwise left unassigned.
                    WarmtapwaterHulpEnergieResultaten.Energiebehoefte = totaal.Afronden2();
                    primairGeheel += energiePrimair;
                }
            }
            WarmtapwaterHulpEnergieResultaten.Primair_alle_energiedragers = primairGeheel.Afronden2();

            // koeling
            Energie.Koeling = new EnergieKoeling();
            var KoelingResultaten = new EnergieResultaten();
            Energie.Koeling.EnergieResultaten = KoelingResultaten;
            // Cooling takes its primary total directly from E_P_C instead of adding up per-carrier
            // primaries, so this section keeps no primairGeheel.
            KoelingResultaten.Primair_alle_energiedragers = resultaatEPG.Koeling.E_P_C.Afronden2();
            KoelingResultaten.Energiebehoefte = 0;
            // Demand is reported only when primary cooling use is positive. A Q_C_nd demand with
            // zero E_P_C therefore exports as 0.
            if (resultaatEPG.Koeling.E_P_C > 0)
            {
                KoelingResultaten.Energiebehoefte = resultaatEPG.Koeling.Q_C_nd.Sum().Afronden2();
            }
            // Carrier entries come from E_C with the same count-then-pack rule as heating,
            // independent of E_P_C.
            AantalDragers = resultaatEPG.Koeling.E_C.Count((x) => x > 0);
            if (AantalDragers > 0)
            {
                KoelingResultaten.Energiedrager = new EnergieResultatenEnergiedrager[AantalDragers];
                int positie = 0;
                foreach (var energiedrager in NEN7120Data.Enumeratie.Energiedragers())
                {
                    if (resultaatEPG.Koeling.E_C[energiedrager.Index()] > 0)
                    {
                        var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                        EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                        double energie = resultaatEPG.Koeling.E_C[energiedrager.Index()];
                        double energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                        var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                        EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                        EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                        EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                        KoelingResultaten.Energiedrager[positie] = EnergieResultatenEnergiedrager;
                        positie++;
                    }
                }
            }

            // koeling hulpenergie
            Energie.Koeling_hulpenergie = new EnergieKoeling_hulpenergie();
            var KoelingHulpenergieResultaten = new EnergieResultaten();
            Energie.Koeling_hulpenergie.EnergieResultaten = KoelingHulpenergieResultaten;
            // The cooling auxiliary section is filled only when W_C_aux sums to more than zero.
            // Otherwise its EnergieResultaten has no carrier entry and keeps its constructed
            // values for the primary total and demand.
            if (resultaatEPG.Koeling.W_C_aux.Sum() > 0)
            {
                var energieDrager = EnergiedragerEnum.Elektriciteit; // hulpenergie wordt aangeduid in electriciteit
                KoelingHulpenergieResultaten.Energiedrager = new EnergieResultatenEnergiedrager[1];
                var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energieDrager);
                var energie = resultaatEPG.Koeling.W_C_aux.Sum();
                var energiePrimair = energie * Tabel5_4.f_P_del(energieDrager);
                var CO2 = energiePrimair * Tabel5_5.K_CO2(energieDrager);
                EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                KoelingHulpenergieResultaten.Energiedrager[0] = EnergieResultatenEnergiedrager;
                // The primary total and the demand both come from the single electricity entry, so
                // demand here equals the delivered auxiliary energy.
                KoelingHulpenergieResultaten.Primair_alle_energiedragers = energiePrimair.Afronden2();
                KoelingHulpenergieResultaten.Energiebehoefte = energie.Afronden2();
            }

            // zomercomfort
            Energie.Zomercomfort = new EnergieZomercomfort();
            var ZomercomfortResultaten = new EnergieResultaten();
            Energie.Zomercomfort.EnergieResultaten = ZomercomfortResultaten;
            // Summer comfort follows the cooling layout but reads E_P_SC and E_SC.
            ZomercomfortResultaten.Primair_alle_energiedragers = resultaatEPG.Koeling.E_P_SC.Afronden2();
            ZomercomfortResultaten.Energiebehoefte = 0;
            if (resultaatEPG.Koeling.E_P_SC > 0)
            {
                // It reports the same Q_C_nd sum as cooling demand whenever its own primary use is
                // positive, so both sections can show an identical demand.
                ZomercomfortResultaten.Energiebehoefte = resultaatEPG.Koeling.Q_C_nd.Sum().Afronden2();
            }
            // Carriers are taken from E_SC, packed in Energiedragers() order like the other
            // sections.
            AantalDragers = resultaatEPG.Koeling.E_SC.Count((x) => x > 0);
            if (AantalDragers > 0)
            {
                ZomercomfortResultaten.Energiedrager = new EnergieResultatenEnergiedrager[AantalDragers];
                int positie = 0;
                foreach (var energiedrager in NEN7120Data.Enumeratie.Energiedragers())
                {
                    if (resultaatEPG.Koeling.E_SC[energiedrager.Index()] > 0)
                    {
                        var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                        EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                        double energie = resultaatEPG.Koeling.E_SC[energiedrager.Index()];
                        double energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                        var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                        EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                        EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                        EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                        ZomercomfortResultaten.Energiedrager[positie] = EnergieResultatenEnergiedrager;
                        positie++;
                    }
                }
            }

            // bevochtiging
            Energie.Bevochtiging = new EnergieBevochtiging();
            var BevochtigingResultaten = new EnergieResultaten();
            Energie.Bevochtiging.EnergieResultaten = BevochtigingResultaten;
            BevochtigingResultaten.Primair_alle_energiedragers = resultaatEPG.Bevochtiging.E_P_hum.Afronden2();
            // Q_hum_nd is a single value passed straight to Afronden2, while the other sections
            // sum an array.
            BevochtigingResultaten.Energiebehoefte = resultaatEPG.Bevochtiging.Q_hum_nd.Afronden2();
            // Positive E_hum entries give the carrier list, again sized by count and packed by
            // positie.
            AantalDragers = resultaatEPG.Bevochtiging.E_hum.Count((x) => x > 0);
            if (AantalDragers > 0)
            {
                BevochtigingResultaten.Energiedrager = new EnergieResultatenEnergiedrager[AantalDragers];
                int positie = 0;
                foreach (var energiedrager in NEN7120Data.Enumeratie.Energiedragers())
                {
                    if (resultaatEPG.Bevochtiging.E_hum[energiedrager.Index()] > 0)
                    {
                        var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                        EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                        double energie = resultaatEPG.Bevochtiging.E_hum[energiedrager.Index()];
                        double energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                        var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                        EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                        EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                        EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                        BevochtigingResultaten.Energiedrager[positie] = EnergieResultatenEnergiedrager;
                        positie++;
                    }
                }
            }

            // ventilatoren
            Energie.Ventilatoren = new EnergieVentilatoren();
            var VentilatorenResultaten = new EnergieResultaten();
            Energie.Ventilatoren.EnergieResultaten = VentilatorenResultaten;
            VentilatorenResultaten.Primair_alle_energiedragers = resultaatEPG.Ventilatie.E_P_V.Afronden2();
            // Fan demand is the sum of delivered E_V over all carriers rather than a separate need
            // value.
            VentilatorenResultaten.Energiebehoefte = resultaatEPG.Ventilatie.E_V.Sum().Afronden2();
            // Only carriers with positive E_V get an entry; zero entries still count in the demand
            // sum above but add nothing to it.
            AantalDragers = resultaatEPG.Ventilatie.E_V.Count((x) => x > 0);
            if (AantalDragers > 0)
            {
                VentilatorenResultaten.Energiedrager = new EnergieResultatenEnergiedrager[AantalDragers];
                int positie = 0;
                foreach (var energiedrager in NEN7120Data.Enumeratie.Energiedragers())
                {
                    if (resultaatEPG.Ventilatie.E_V[energiedrager.Index()] > 0)
                    {
                        var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                        EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                        double energie = resultaatEPG.Ventilatie.E_V[energiedrager.Index()];
                        double energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                        var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                        EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                        EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                        EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                        VentilatorenResultaten.Energiedrager[positie] = EnergieResultatenEnergiedrager;
                        positie++;
                    }
                }
            }

            // verlichting
            Energie.Verlichting = new EnergieVerlichting();
            var VerlichtingResultaten = new EnergieResultaten();
            Energie.Verlichting.EnergieResultaten = VerlichtingResultaten;
            VerlichtingResultaten.Primair_alle_energiedragers = resultaatEPG.Verlichting.E_P_L.Afronden2();
            // Lighting demand is likewise the sum of delivered E_L over all carriers.
            VerlichtingResultaten.Energiebehoefte = resultaatEPG.Verlichting.E_L.Sum().Afronden2();
            // Positive E_L entries fill the carrier array in Energiedragers() order, as in every
            // per-function section.
            AantalDragers = resultaatEPG.Verlichting.E_L.Count((x) => x > 0);
            if (AantalDragers > 0)
            {
                VerlichtingResultaten.Energiedrager = new EnergieResultatenEnergiedrager[AantalDragers];
                int positie = 0;
                foreach (var energiedrager in NEN7120Data.Enumeratie.Energiedragers())
                {
                    if (resultaatEPG.Verlichting.E_L[energiedrager.Index()] > 0)
                    {
                        var EnergieResultatenEnergiedrager = new EnergieResultatenEnergiedrager();
                        EnergieResultatenEnergiedrager.type = VertaalEnergiedrager(energiedrager);
                        double energie = resultaatEPG.Verlichting.E_L[energiedrager.Index()];
                        double energiePrimair = energie * Tabel5_4.f_P_del(energiedrager);
                        var CO2 = energiePrimair * Tabel5_5.K_CO2(energiedrager);
                        EnergieResultatenEnergiedrager.Primair = energiePrimair.Afronden2();
                        EnergieResultatenEnergiedrager.Systeem = energie.Afronden2();
                        EnergieResultatenEnergiedrager.CO2 = CO2.Afronden2();
                        VerlichtingResultaten.Energiedrager[positie] = EnergieResultatenEnergiedrager;
                        positie++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills gebouwInvoerData in place. GebruikteVerklaringen is only passed on to
        /// VulInstallaties, which receives it by ref and so can also replace the caller's list.
        /// </summary>
        private static void VulGebouwInvoer(GebouwInvoer gebouwInvoerData, Dictionary<Guid, EPGRekenzone> rekenZones, EPGResultaat resultaatEPG, RegelgevingProjectGegevens projectGegevens, ref List<int> GebruikteVerklaringen)
        {
            // Installations are filled first, from the zones, the project data and the calculation
            // result.
            VulInstallaties(gebouwInvoerData, rekenZones, projectGegevens, resultaatEPG, ref GebruikteVerklaringen);

            // Humidification systems and equivalence declarations are always exported as empty
            // arrays, never null. Being assigned after VulInstallaties, they replace anything it
            // set on these two fields.
            gebouwInvoerData.Bevochtigingssystemen = new BevochtigingssystemenBevochtigingssysteem[] { };
            gebouwInvoerData.Gelijkwaardigheidsverklaringen = new object[] { };

            // The Projectgegevens object is attached before VulProjectgegevens fills it in place,
            // so the filled values are reachable through gebouwInvoerData.
            var gebouwInvoerProjectgegevenssysteemData = new Projectgegevens();
            gebouwInvoerData.Projectgegevens = gebouwInvoerProjectgegevenssysteemData;
            VulProjectgegevens(gebouwInvoerProjectgegevenssysteemData, projectGegevens, resultaatEPG);
        }
    }
}
