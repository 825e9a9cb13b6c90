/*
 * Builds the EzieUitvoer for the heritage scale from an EPGResultaat, and resolves the perimeter
 * part of a facade joint. MaakEzieUitvoer first totals the specific consumption for domestic hot
 * water, other electricity use and cooking. That total comes from the Ezie input when present, or
 * else is summed over every calculation zone. It then fills one list per energy carrier, in which
 * the first entry is the yearly value and the next twelve are the months. Monthly values come from
 * each carrier's month series in the result or, for consumption without a series, from spreading
 * the yearly value with Tabel21_1. Efficiencies and intermediate transmission and solar results
 * are copied last.
 */
#pragma warning disable 1591

namespace Regelgeving.NEN7120
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DhObject;
    using GalreLin;
    using LorsaLin;
    using DhGebouwModel.Grid;
    using DhGebouwModel.Composite;

    using Regelgeving.CommonData;
    using Regelgeving.EzieData;
    using Regelgeving.ISSO51;
    using Regelgeving.NEN1068;
    using Regelgeving.NEN7120Data;
    using Regelgeving.Common;

    using CYMELIA.RegelgevingDienst;

    public partial class Berekening
    {



        /// <summary>
        /// Maakt van de berekeningsresultaten een Ezieuitvoer voor de erfgoedstaffel
        /// </summary>
        /// <param name="Resultaat">Resultaten</param>
        /// <param name="Opmerkingen">meldingen over de conversie</param>
        /// <returns></returns>
        private EzieUitvoer MaakEzieUitvoer(EPGResultaat Resultaat, out RegelgevingValidatie Opmerkingen)
        {
            EzieUitvoer uitvoer = new EzieUitvoer();
            // Only the zone-by-zone branch adds items here, so with Ezie input the validation
            // handed back stays empty.
            Opmerkingen = new RegelgevingValidatie();

            double Q_W_nd = 0;
            double W_cook = 0;
            double W_nEPus_elk = 0;
            double Q_cook = 0;

            // With Ezie input present, the consumption comes from one call for the whole building;
            // otherwise it is built up zone by zone and summed.
            if (mEzieInput != null)
            {
                BepaalSpecifiekVerbruikEzie(out Q_W_nd, out W_nEPus_elk, out Q_cook, out W_cook);
            }
            else
            {
                foreach (Guid RekenzoneId in mRekenzones.Keys)
                {
                    // A zone without a matching EBuddyRekenzone is still processed, with null
                    // passed in its place.
                    EBuddyRekenzone ebz = null;
                    if (mEBuddyRekenzones.ContainsKey(RekenzoneId))
                        ebz = mEBuddyRekenzones[RekenzoneId];

                    double Q_W_nd_k, W_cook_k, W_nEPus_elk_k, Q_cook_k;
                    RegelgevingValidatie valid;
                    BepaalSpecifiekVerbruik(RekenzoneId, ebz, out Q_W_nd_k, out W_nEPus_elk_k, out Q_cook_k, out W_cook_k, out valid);

                    Q_W_nd += Q_W_nd_k;
                    W_cook += W_cook_k;
                    W_nEPus_elk += W_nEPus_elk_k;
                    Q_cook += Q_cook_k;

                    // The validation items of every zone are gathered into the single list
                    // returned through Opmerkingen.
                    Opmerkingen.Items.AddRange(valid.Items);
                }
            }

            // Water ends up with 13 values: the yearly total first, then twelve monthly shares.
            uitvoer.Water.Add(Q_W_nd);//Jaarwaarde
            for (int i = 0; i < 12; i++)
            {
                // Each month gets the yearly value times t(month) / t_an(). For example, a yearly
                // 1200 and a month whose t is one twelfth of t_an gives 100. Months are passed as
                // 1 to 12 while i runs from 0 to 11.
                uitvoer.Water.Add(Q_W_nd * Tabel21_1.t(i + 1) / Tabel21_1.t_an() );
            }

            // These three figures are scaled only after Water is filled, so the water series keeps
            // its unscaled values. 3.6 is the same factor that later divides Elek_tot into
            // Elek_tot_kWh.
            W_nEPus_elk = W_nEPus_elk * 3.6;
            // Q_cook is multiplied by 35.17, the factor by which Gas_tot is later divided to give
            // Gas_tot_m3.
            Q_cook = Q_cook * 35.17;
            W_cook = W_cook * 3.6;


            EzieUitvoerAardgas gas = new EzieUitvoerAardgas();
            // The yearly arrays are read at fixed positions: 1 for gas here, 0 for electricity, 2
            // for fuel oil, 3 for biomass, and 4 (heating, tap water) or 5 (cooling) for external
            // heat.
            int jaarIndex = 1;
            //jaar waarde
            gas.E_H = Resultaat.Verwarming.E_H[jaarIndex];
            gas.E_H_aux = 0d;
            gas.E_W = Resultaat.Tapwater.E_W[jaarIndex];
            gas.E_C = Resultaat.Koeling.E_C[jaarIndex];
            gas.E_cook = Q_cook;
            gas.Gas_tot = gas.E_H + gas.E_H_aux + gas.E_W + gas.E_C + gas.E_cook;
            gas.Gas_tot_m3 = gas.Gas_tot / 35.17;
            uitvoer.Aardgas.Add(gas);

            //per maand:
            int H_mi_ind = mResultaat.Verwarming.E_H_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Gas);
            // The positions are searched in mResultaat and then used on Resultaat's lists, so both
            // must list their carriers in the same order. A list without a gas entry gives -1, and
            // the indexing in the loop then throws.
            int H_H_aux_mi_ind = mResultaat.Verwarming.E_H_aux_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Gas);
            int W_mi_ind = mResultaat.Tapwater.E_W_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Gas);
            int C_mi_ind = mResultaat.Koeling.E_C_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Gas);

            for (int i = 0; i < 12; i++)
            {
                EzieUitvoerAardgas gasM = new EzieUitvoerAardgas();
                gasM.E_H = Resultaat.Verwarming.E_H_mi[H_mi_ind].Maandwaardes[i];
                gasM.E_H_aux = Resultaat.Verwarming.E_H_aux_mi[H_H_aux_mi_ind].Maandwaardes[i];
                gasM.E_W = Resultaat.Tapwater.E_W_mi[W_mi_ind].Maandwaardes[i];
                gasM.E_C = Resultaat.Koeling.E_C_mi[C_mi_ind].Maandwaardes[i];
                // Cooking has no month series, so it is spread with the same Tabel21_1 ratio as
                // the water.
                gasM.E_cook = Q_cook * Tabel21_1.t(i + 1) / Tabel21_1.t_an();
                gasM.Gas_tot = gasM.E_H + gasM.E_H_aux + gasM.E_W + gasM.E_C + gasM.E_cook;
                gasM.Gas_tot_m3 = gasM.Gas_tot / 35.17;
                uitvoer.Aardgas.Add(gasM);
            }


            EzieUitvoerElektriciteit elec = new EzieUitvoerElektriciteit();
            jaarIndex = 0;
            elec.E_H = Resultaat.Verwarming.E_H[jaarIndex];
            // The yearly auxiliary heating and tap water values start at zero and are built up
            // from the twelve monthly values in the loop below.
            elec.W_H_aux = 0d;
            elec.E_W = Resultaat.Tapwater.E_W[jaarIndex];
            elec.W_W_aux = 0d;
            elec.E_C = Resultaat.Koeling.E_C[jaarIndex];
            // Cooling auxiliary energy is not read from a carrier position in a yearly array, so
            // its yearly value is the sum of the W_C_aux series.
            elec.W_C_aux = Resultaat.Koeling.W_C_aux.Sum();
            elec.E_SC = 0d;
            elec.E_V = Resultaat.Ventilatie.E_V[jaarIndex];
            elec.E_L = Resultaat.Verlichting.E_L[jaarIndex];
            // Production has one yearly value and a plain month array, so it needs no carrier
            // lookup.
            elec.E_pr_el = Resultaat.Productie.E_pr_us_el;
            elec.E_nEPus_el = W_nEPus_elk;
            elec.E_cook = W_cook;
            uitvoer.Elektriciteit.Add(elec);


            //per maand:
            //jaarwaarde apart doen
            H_mi_ind = mResultaat.Verwarming.E_H_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            int W_H_aux_mi_ind = mResultaat.Verwarming.W_H_aux_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            W_mi_ind = mResultaat.Tapwater.E_W_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            int W_W_aux_mi_ind = mResultaat.Tapwater.W_W_aux_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            C_mi_ind = mResultaat.Koeling.E_C_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            int W_C_aux_mi_ind = mResultaat.Koeling.W_C_aux_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            int E_SC_mi_ind = mResultaat.Koeling.E_SC_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            int ElekV_mi_ind = mResultaat.Ventilatie.E_V_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);
            int E_L_mi_ind = mResultaat.Verlichting.E_L_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Elektriciteit);

            for (int i = 0; i < 12; i++)
            {
                EzieUitvoerElektriciteit electr = new EzieUitvoerElektriciteit();
                electr.E_H = Resultaat.Verwarming.E_H_mi[H_mi_ind].Maandwaardes[i];
                electr.W_H_aux = Resultaat.Verwarming.W_H_aux_mi[W_H_aux_mi_ind].Maandwaardes[i];
                electr.E_W = Resultaat.Tapwater.E_W_mi[W_mi_ind].Maandwaardes[i];
                electr.W_W_aux = Resultaat.Tapwater.W_W_aux_mi[W_W_aux_mi_ind].Maandwaardes[i];
                electr.E_C = Resultaat.Koeling.E_C_mi[C_mi_ind].Maandwaardes[i];
                electr.W_C_aux = Resultaat.Koeling.W_C_aux_mi[W_C_aux_mi_ind].Maandwaardes[i];
                electr.E_SC = 0d;
                electr.E_V = Resultaat.Ventilatie.E_V_mi[ElekV_mi_ind].Maandwaardes[i];
                electr.E_L = Resultaat.Verlichting.E_L_mi[E_L_mi_ind].Maandwaardes[i];
                electr.E_pr_el = Resultaat.Productie.E_pr_el_mi[i];
                electr.E_nEPus_el = W_nEPus_elk * Tabel21_1.t(i + 1) / Tabel21_1.t_an();
                electr.E_cook = W_cook * Tabel21_1.t(i + 1) / Tabel21_1.t_an();
                // Own production is subtracted, so a month that produces more than it uses gives a
                // negative Elek_tot.
                electr.Elek_tot = electr.E_H + electr.W_H_aux + electr.E_W + electr.W_W_aux + electr.E_C + electr.W_C_aux + electr.E_V + electr.E_L + electr.E_nEPus_el + electr.E_cook - electr.E_pr_el;
                electr.Elek_tot_kWh = electr.Elek_tot / 3.6;
                uitvoer.Elektriciteit.Add(electr);


                // Adding the monthly auxiliary values here is what fills the yearly record's
                // W_H_aux and W_W_aux.
                elec.W_H_aux += electr.W_H_aux;
                elec.W_W_aux += electr.W_W_aux;
            }
            // The yearly totals are computed only after the loop, once the auxiliary sums are
            // complete.
            elec.Elek_tot = elec.E_H + elec.W_H_aux + elec.E_W + elec.W_W_aux + elec.E_C + elec.W_C_aux + elec.E_V + elec.E_L + elec.E_nEPus_el + elec.E_cook - elec.E_pr_el;
            elec.Elek_tot_kWh = elec.Elek_tot / 3.6;
            // Slot 0 is the yearly entry added before the months, so the monthly records keep
            // positions 1 to 12.
            uitvoer.Elektriciteit[0] = elec; //Jaarwaarde apart inzetten (bovenstaande loopt er in mee)


            EzieUitvoerExterneEnergie ext = new EzieUitvoerExterneEnergie();
            // Cooling stores external heat one position further along than heating and tap water
            // do.
            int H_ind = 4;//Externe energie
            int W_ind = 4;//Externe energie
            int C_ind = 5;//Externe energie
            ext.E_H = Resultaat.Verwarming.E_H[H_ind];
            ext.E_W = Resultaat.Tapwater.E_W[W_ind];
            ext.E_C = Resultaat.Koeling.E_C[C_ind];
            ext.EL_tot = ext.E_H + ext.E_W + ext.E_C;
            ext.EL_tot_GJ = ext.EL_tot / 1000.0;//MJ <=> GJ = /1000
            uitvoer.ExterneEnergie.Add(ext);

            //per maand:
            H_mi_ind = mResultaat.Verwarming.E_H_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.ExterneWarmteLevering);
            // As with gas, each of these lists needs an ExterneWarmteLevering entry, or the lookup
            // gives -1 and the monthly indexing throws.
            W_mi_ind = mResultaat.Tapwater.E_W_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.ExterneWarmteLevering);
            C_mi_ind = mResultaat.Koeling.E_C_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.ExterneWarmteLevering);

            for (int i = 0; i < 12; i++)
            {
                EzieUitvoerExterneEnergie extE = new EzieUitvoerExterneEnergie();
                extE.E_H = Resultaat.Verwarming.E_H_mi[H_mi_ind].Maandwaardes[i];
                extE.E_W = Resultaat.Tapwater.E_W_mi[W_mi_ind].Maandwaardes[i];
                extE.E_C = Resultaat.Koeling.E_C_mi[C_mi_ind].Maandwaardes[i];
                extE.EL_tot = extE.E_H + extE.E_W + extE.E_C;
                extE.EL_tot_GJ = extE.EL_tot / 1000.0;//MJ <=> GJ = /1000
                uitvoer.ExterneEnergie.Add(extE);
            }


            EzieUitvoerStookolie stookolie = new EzieUitvoerStookolie();
            jaarIndex = 2;
            stookolie.E_H = Resultaat.Verwarming.E_H[jaarIndex];
            stookolie.E_H_aux = 0d;
            stookolie.E_W = Resultaat.Tapwater.E_W[jaarIndex];
            stookolie.E_C = Resultaat.Koeling.E_C[jaarIndex];
            stookolie.Olie_tot = stookolie.E_H + stookolie.E_H_aux + stookolie.E_W + stookolie.E_C;
            // Dividing by 37.9 gives the value stored as litres, in the same way Gas_tot_m3 uses
            // 35.17.
            stookolie.Olie_tot_l = stookolie.Olie_tot / 37.9;
            uitvoer.Stookolie.Add(stookolie);

            //per maand
            H_mi_ind     = mResultaat.Verwarming.E_H_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Stookolie);
            H_H_aux_mi_ind = mResultaat.Verwarming.E_H_aux_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Stookolie);
            W_mi_ind     = mResultaat.Tapwater.E_W_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Stookolie);
            C_mi_ind     = mResultaat.Koeling.E_C_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Stookolie);

            for (int i = 0; i < 12; i++)
            {
                EzieUitvoerStookolie stookolieM = new EzieUitvoerStookolie();
                stookolieM.E_H     = Resultaat.Verwarming.E_H_mi[H_mi_ind].Maandwaardes[i];
                stookolieM.E_H_aux = Resultaat.Verwarming.E_H_aux_mi[H_H_aux_mi_ind].Maandwaardes[i];
                stookolieM.E_W     = Resultaat.Tapwater.E_W_mi[W_mi_ind].Maandwaardes[i];
                stookolieM.E_C     = Resultaat.Koeling.E_C_mi[C_mi_ind].Maandwaardes[i];
                stookolieM.Olie_tot = stookolieM.E_H + stookolieM.E_H_aux + stookolieM.E_W + stookolieM.E_C;
                stookolieM.Olie_tot_l = stookolieM.Olie_tot / 37.9;
                uitvoer.Stookolie.Add(stookolieM);
            }

            EzieUitvoerBiomassaHout biomassa = new EzieUitvoerBiomassaHout();
            jaarIndex = 3;
            biomassa.E_H = Resultaat.Verwarming.E_H[jaarIndex];
            biomassa.E_W = Resultaat.Tapwater.E_W[jaarIndex];
            biomassa.E_C = Resultaat.Koeling.E_C[jaarIndex];
            biomassa.Bio_tot = biomassa.E_H + biomassa.E_W + biomassa.E_C;
            // Biomass has no auxiliary column; its total over 15.5 is stored as Bio_tot_kg.
            biomassa.Bio_tot_kg = biomassa.Bio_tot / 15.5;
            uitvoer.BiomassaHout.Add(biomassa);

            //per maand
            H_mi_ind = mResultaat.Verwarming.E_H_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Biomassa);
            W_mi_ind = mResultaat.Tapwater.E_W_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Biomassa);
            C_mi_ind = mResultaat.Koeling.E_C_mi.FindIndex(x => x.Energiedrager == EnergiedragerEnum.Biomassa);

            for (int i = 0; i < 12; i++)
            {
                EzieUitvoerBiomassaHout biomassaM = new EzieUitvoerBiomassaHout();
                biomassaM.E_H = Resultaat.Verwarming.E_H_mi[H_mi_ind].Maandwaardes[i];
                biomassaM.E_W = Resultaat.Tapwater.E_W_mi[W_mi_ind].Maandwaardes[i];
                biomassaM.E_C = Resultaat.Koeling.E_C_mi[C_mi_ind].Maandwaardes[i];
                biomassaM.Bio_tot = biomassaM.E_H + biomassaM.E_W + biomassaM.E_C;
                biomassaM.Bio_tot_kg = biomassaM.Bio_tot / 15.5;
                uitvoer.BiomassaHout.Add(biomassaM);
            }


            //Rendementen berekening Ezie hierm bepalen en gebruiken in deze specifieke staffel (dus NIET in NEN7120-algemeen)

            
            foreach (EPGResultaatVerwarmingSysteem verwarmingsSysteem in Resultaat.Verwarming.Systemen)
            {
                // Each system overwrites the values of the one before it, so the efficiencies of
                // the last system with generators remain. Its first generator is stored as
                // preferred and its second as non-preferred.
                if (verwarmingsSysteem.Opwekkers.Count > 0)
                {
                    uitvoer.Rendementen.n_H_gen_pref = verwarmingsSysteem.Opwekkers[0].Opwekkingsrendement;
                }
                if (verwarmingsSysteem.Opwekkers.Count > 1)
                {
                    uitvoer.Rendementen.n_H_gen_npref = verwarmingsSysteem.Opwekkers[1].Opwekkingsrendement;
                }
            }

            uitvoer.Rendementen.n_H_em = Resultaat.Verwarming.n_H_em;
            uitvoer.Rendementen.n_H_dis = Resultaat.Verwarming.n_H_dis;

            foreach (EPGResultaatKoelSysteem koelSysteem in Resultaat.Koeling.Systemen)
            {
                if (koelSysteem.Opwekkers.Count > 0)
                {
                    // As with heating, the last cooling system that has a generator supplies
                    // n_C_gen.
                    uitvoer.Rendementen.n_C_gen = koelSysteem.Opwekkers[0].Opwekkingsrendement;
                }
            }
            uitvoer.Rendementen.n_C_dis = Resultaat.Koeling.n_C_dis;
            uitvoer.Rendementen.n_C_em = Resultaat.Koeling.n_C_em;

            foreach (EPGResultaatTapwaterSysteem tapwaterSysteem in Resultaat.Tapwater.Systemen)
            {
                if (tapwaterSysteem.Opwekkers.Count > 0)
                {
                    // The last tap water system with a generator sets n_W_gen; the emission
                    // efficiency is taken from n_W_em_sys1.
                    uitvoer.Rendementen.n_W_gen = tapwaterSysteem.Opwekkers[0].Opwekkingsrendement;
                }
            }
            uitvoer.Rendementen.n_W_dis = Resultaat.Tapwater.n_W_dis;
            uitvoer.Rendementen.n_W_em = Resultaat.Tapwater.n_W_em_sys1;

            //Tussenresultaten
            uitvoer.Tussenresultaten.H_H_tr_adj_epg.Add(Resultaat.Verwarming.H_H_tr.Sum());
            // Each intermediate list uses the same layout as the energy lists: the yearly sum
            // first, then twelve monthly values, so each source array must hold at least 12
            // entries. H_H_tr feeds the _epg list and H_H_tr_adj feeds the _ezie list, and the
            // same holds for cooling.
            uitvoer.Tussenresultaten.H_H_tr_adj_ezie.Add(Resultaat.Verwarming.H_H_tr_adj.Sum());
            uitvoer.Tussenresultaten.Q_H_sol_ezie.Add(Resultaat.Verwarming.Q_H_sol.Sum());
            uitvoer.Tussenresultaten.H_C_tr_adj_epg.Add(Resultaat.Koeling.H_C_tr.Sum());
            uitvoer.Tussenresultaten.H_C_tr_adj_ezie.Add(Resultaat.Koeling.H_C_tr_adj.Sum());


            for (int i = 0; i < 12; i++)
            {
                uitvoer.Tussenresultaten.H_H_tr_adj_epg.Add(Resultaat.Verwarming.H_H_tr[i]);
                uitvoer.Tussenresultaten.H_H_tr_adj_ezie.Add(Resultaat.Verwarming.H_H_tr_adj[i]);
                uitvoer.Tussenresultaten.Q_H_sol_ezie.Add(Resultaat.Verwarming.Q_H_sol[i]);
                uitvoer.Tussenresultaten.H_C_tr_adj_epg.Add(Resultaat.Koeling.H_C_tr[i]);
                uitvoer.Tussenresultaten.H_C_tr_adj_ezie.Add(Resultaat.Koeling.H_C_tr_adj[i]);
            }

            return uitvoer;
        }

        /// <summary>
        /// Haalt het perimeterdeel op van opgegeven facade
        /// </summary>
        /// <param name="joint"></param>
        /// <returns></returns>
        private EPGPerimeter MaakPerimeter(DhInstantie joint) 
        {
            // Passes the joint's ObjectId to the overload that builds the perimeter part from an
            // id.
            return MaakPerimeter(joint.ObjectId);
        }
    }
}
