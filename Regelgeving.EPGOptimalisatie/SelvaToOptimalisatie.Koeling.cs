/*
 * Computes, for one candidate solution of the branch-and-bound search, the energy use for summer
 * comfort and for the cooling generator, each as a yearly total plus twelve monthly values. Both
 * Bepaal methods first read the chosen option of every option type out of the solution, using the
 * positions that mOptieTypePakket hands out. They then pass that full set of options to per-zone
 * calculations. BepaalEnergiegebruikKoeling gets monthly delivered cooling energy from
 * BerekenGeleverdeEnergieKoeling, converts it to generator energy with an efficiency, and adds
 * monthly auxiliary energy unless the generator's efficiency already covers it. No fields are
 * written; mOptieTypePakket is only read.
 */
using DhGebouwModel;
using DhGeometrie;
using DhOplosser;
using Regelgeving.EzieData;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.NEN1068;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.EPGOptimalisatie
{
    public partial class SelvaToOptimalisatie : DhBranchBound
    {
        /// <summary>
        /// Returns the yearly summer-comfort energy, built from one value per calculation zone, and
        /// fills E_SC_mi with twelve monthly values built from the Q_C_ctr list after all zones are
        /// processed. Both the yearly and the monthly figures use the same n_gen_ctr from
        /// Tabel17_1. For example, with two zones E_SC_EP_spec holds two values, and
        /// Formules.E_SC_el turns that pair into the total.
        /// </summary>
        private double BepaalEnergiegebruikZomercomfort(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing, out double[] E_SC_mi, RegelgevingTrace Trace)
        {
            // Selecteer de reeds geoptimaliseerde opties
            E_SC_mi = new double[12];
            int index;
            // GeefStartIndex gives the one position of a single-valued option type. Oplossing
            // holds the chosen option number there as a double, and the cast to int selects it
            // from Opties, so a value of 2.0 picks Opties[2].
            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.RekenZone);
            // The rekenzone type is kept as well as its chosen option, because its RekenZones list
            // drives the zone loop further down.
            DhRekenZoneOptieType RekenZoneType = Probleem.OptieTypes[index] as DhRekenZoneOptieType;
            // Each lookup uses an `as` cast, so an option of an unexpected type becomes null
            // rather than throwing here.
            DhRekenZoneOptie RekenZoneOptie = RekenZoneType.Opties[(int)Oplossing[index]] as DhRekenZoneOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieVoorziening);
            DhVentilatieVoorzieningOptie VentilatieVoorziening = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVentilatieVoorzieningOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieDistributie);
            DhVentilatieDistributieOptie VentilatieDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVentilatieDistributieOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Gebouw);
            DhGebouwOptie GebouwOptie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhGebouwOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingOpwekker);
            DhVerwarmingOpwekkerOptie VerwarmingOpwekker = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVerwarmingOpwekkerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingDistributie);
            DhVerwarmingDistributieOptie VerwarmingDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVerwarmingDistributieOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.OpenVerbrandingstoestel);
            DhOpenVerbrandingstoestelOptie OpenVerbrandingstoestel = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhOpenVerbrandingstoestelOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterOpwekker);
            DhTapwaterOpwekkerOptie TapwaterOpwekker = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhTapwaterOpwekkerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterDistributie);
            DhTapwaterDistributieOptie TapwaterDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhTapwaterDistributieOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterAfgifte);
            DhTapwaterAfgifteOptie TapwaterAfgifte = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhTapwaterAfgifteOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning);
            DhDoucheWarmteTerugwinningOptie DoucheWTW = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhDoucheWarmteTerugwinningOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Zonneboiler);
            DhZonneboilerOptie Zonneboiler = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhZonneboilerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingOpwekker);
            DhKoelingOpwekkerOptie KoelingOpwekker = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhKoelingOpwekkerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingDistributie);
            DhKoelingDistributieOptie KoelingDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhKoelingDistributieOptie;

            // Option types that can occupy several positions are read through GeefIndexen. Each
            // list keeps the order of the returned indices, holds one chosen option per position,
            // and stays empty when no index is returned.
            List<int> indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.DakIsolatie);
            List<DhDakIsolatieOptie> DakIsolaties = new List<DhDakIsolatieOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhDakIsolatieOptie DakIsolatie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhDakIsolatieOptie;
                DakIsolaties.Add(DakIsolatie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.GevelIsolatie);
            List<DhGevelIsolatieOptie> GevelIsolaties = new List<DhGevelIsolatieOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhGevelIsolatieOptie GevelIsolatie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhGevelIsolatieOptie;
                GevelIsolaties.Add(GevelIsolatie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnDeur);
            List<DhKozijnDeurOptie> KozijnDeurOpties = new List<DhKozijnDeurOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnDeurOptie KozijnDeurOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnDeurOptie;
                KozijnDeurOpties.Add(KozijnDeurOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnGlas);
            List<DhKozijnGlasOptie> KozijnGlasOpties = new List<DhKozijnGlasOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnGlasOptie KozijnGlasOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnGlasOptie;
                KozijnGlasOpties.Add(KozijnGlasOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnPaneel);
            List<DhKozijnPaneelOptie> KozijnPaneelOpties = new List<DhKozijnPaneelOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnPaneelOptie KozijnPaneelOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnPaneelOptie;
                KozijnPaneelOpties.Add(KozijnPaneelOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnProfiel);
            List<DhKozijnProfielOptie> KozijnProfielOpties = new List<DhKozijnProfielOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnProfielOptie KozijnProfielOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnProfielOptie;
                KozijnProfielOpties.Add(KozijnProfielOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.VloerIsolatie);
            List<DhVloerIsolatieOptie> VloerIsolaties = new List<DhVloerIsolatieOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhVloerIsolatieOptie VloerIsolatie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhVloerIsolatieOptie;
                VloerIsolaties.Add(VloerIsolatie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.Zonwering);
            List<DhZonweringOptie> ZonweringOpties = new List<DhZonweringOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhZonweringOptie ZonweringOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhZonweringOptie;
                ZonweringOpties.Add(ZonweringOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.Afstandhoudertje);
            List<DhAfstandhoudertjeOptie> AfstandhoudertjeOpties = new List<DhAfstandhoudertjeOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhAfstandhoudertjeOptie AfstandhoudertjeOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhAfstandhoudertjeOptie;
                AfstandhoudertjeOpties.Add(AfstandhoudertjeOptie);
            }

            // Starts at 0 and is replaced by the yearly result of Formules.E_SC_el after the zone
            // loop.
            double E_SC_el = 0;
            // Gets exactly one entry per zone, in the order of RekenZones, so it stays empty when
            // there are no zones.
            List<double> E_SC_EP_spec = new List<double>();
            List<double> Q_C_ctr = new List<double>();
            List<double> W_aux_cv_gen = new List<double>();
            List<double> W_aux_gen_delta_mi = new List<double>();
            // The three monthly lists are pre-filled with twelve zeros so that indices 0 to 11
            // exist before they are handed to the per-zone calculation.
            for (int i = 0; i < 12; i++)
            {
                W_aux_gen_delta_mi.Add(0.0);
                Q_C_ctr.Add(0.0);
                W_aux_cv_gen.Add(0.0);
            }

            // Every zone receives the same set of chosen options and the same three monthly lists;
            // only the zone argument differs between calls.
            foreach (DhRekenZoneVast Zone in RekenZoneType.RekenZones)
            {
                // Voeg de koelbehoefte per zone toe aan de lijst met benodigde energie koelzones
                E_SC_EP_spec.Add(BerekenBenodigdeEnergieKoelingZone(RekenZoneType, RekenZoneOptie, Zone, KoelingOpwekker,
                    KoelingDistributie, VerwarmingOpwekker, VerwarmingDistributie, VentilatieVoorziening,
                    VentilatieDistributie, GebouwOptie, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte,
                    DoucheWTW, Zonneboiler, OpenVerbrandingstoestel, DakIsolaties, GevelIsolaties,
                    VloerIsolaties, KozijnDeurOpties, KozijnGlasOpties, KozijnPaneelOpties,
                    KozijnProfielOpties, AfstandhoudertjeOpties, ZonweringOpties, Q_C_ctr, 
                    W_aux_cv_gen, W_aux_gen_delta_mi, Trace));
            }
            // This one generation value is reused for the yearly total and for every month, so the
            // two stay on the same basis.
            double n_gen_ctr = Tabel17_1.n_gen_SC();
            // Bereken de opgewekte energie voor alle koelzones
            E_SC_el = Formules.E_SC_el(E_SC_EP_spec, n_gen_ctr, Trace);
            // maak gelijk aan berekening voor tijdstapmethode (Q_gen_ctr * t / n_ctr)
            for (int i = 0; i < 12; i++)
            {
                // Each month's value is wrapped in a one-element list so the same list-based
                // Formules.E_SC_el can be applied to a single month.
                List<double> energie = new List<double>();
                energie.Add(Q_C_ctr[i]);
                // E_SC_mi starts as twelve zeros, so the += acts as a plain assignment of that
                // month's result.
                E_SC_mi[i] += Formules.E_SC_el(energie, n_gen_ctr, Trace);
            }
            // The yearly total comes from the per-zone return values, while the monthly array
            // comes from Q_C_ctr, so the return value is not computed as the sum of E_SC_mi.
            return E_SC_el;
        }

        /// <summary>
        /// Returns the cooling generator's energy use, with monthly values in E_C_mi, monthly
        /// auxiliary energy in W_C_aux_mi and the combined auxiliary energy in Hulpenergie.
        /// Everything is computed only when the generator's energy carrier equals energiedrager.
        /// Otherwise the return value is 0, both arrays stay at zero, and Hulpenergie is derived
        /// from two empty lists.
        /// </summary>
        private double BepaalEnergiegebruikKoeling(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing, EnergiedragerEnum energiedrager,
                              out double[] E_C_mi, out double[] W_C_aux_mi, out double Hulpenergie, RegelgevingTrace Trace)
        {
            // Pak de reeds geoptimaliseerde opties
            E_C_mi = new double[12];
            // Both monthly arrays start at zero so that months skipped by the conditions below
            // contribute nothing.
            W_C_aux_mi = new double[12];
            Hulpenergie = 0;
            // Stays 0 whenever the energy carrier does not match.
            double enrgiegebruik = 0;

            int index;
            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.RekenZone);
            DhRekenZoneOptieType RekenZoneType = Probleem.OptieTypes[index] as DhRekenZoneOptieType;
            DhRekenZoneOptie RekenZoneOptie = RekenZoneType.Opties[(int)Oplossing[index]] as DhRekenZoneOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieVoorziening);
            DhVentilatieVoorzieningOptie VentilatieVoorziening = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVentilatieVoorzieningOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieDistributie);
            DhVentilatieDistributieOptie VentilatieDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVentilatieDistributieOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Gebouw);
            DhGebouwOptie GebouwOptie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhGebouwOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingOpwekker);
            DhVerwarmingOpwekkerOptie VerwarmingOpwekker = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVerwarmingOpwekkerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingDistributie);
            DhVerwarmingDistributieOptie VerwarmingDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhVerwarmingDistributieOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.OpenVerbrandingstoestel);
            DhOpenVerbrandingstoestelOptie OpenVerbrandingstoestel = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhOpenVerbrandingstoestelOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterOpwekker);
            DhTapwaterOpwekkerOptie TapwaterOpwekker = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhTapwaterOpwekkerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterDistributie);
            DhTapwaterDistributieOptie TapwaterDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhTapwaterDistributieOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterAfgifte);
            DhTapwaterAfgifteOptie TapwaterAfgifte = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhTapwaterAfgifteOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning);
            DhDoucheWarmteTerugwinningOptie DoucheWTW = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhDoucheWarmteTerugwinningOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Zonneboiler);
            DhZonneboilerOptie Zonneboiler = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhZonneboilerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingOpwekker);
            DhKoelingOpwekkerOptie KoelingOpwekker = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhKoelingOpwekkerOptie;

            index = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingDistributie);
            DhKoelingDistributieOptie KoelingDistributie = Probleem.OptieTypes[index].Opties[(int)Oplossing[index]] as DhKoelingDistributieOptie;

            List<int> indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.DakIsolatie);
            List<DhDakIsolatieOptie> DakIsolaties = new List<DhDakIsolatieOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhDakIsolatieOptie DakIsolatie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhDakIsolatieOptie;
                DakIsolaties.Add(DakIsolatie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.GevelIsolatie);
            List<DhGevelIsolatieOptie> GevelIsolaties = new List<DhGevelIsolatieOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhGevelIsolatieOptie GevelIsolatie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhGevelIsolatieOptie;
                GevelIsolaties.Add(GevelIsolatie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnDeur);
            List<DhKozijnDeurOptie> KozijnDeurOpties = new List<DhKozijnDeurOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnDeurOptie KozijnDeurOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnDeurOptie;
                KozijnDeurOpties.Add(KozijnDeurOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnGlas);
            List<DhKozijnGlasOptie> KozijnGlasOpties = new List<DhKozijnGlasOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnGlasOptie KozijnGlasOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnGlasOptie;
                KozijnGlasOpties.Add(KozijnGlasOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnPaneel);
            List<DhKozijnPaneelOptie> KozijnPaneelOpties = new List<DhKozijnPaneelOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnPaneelOptie KozijnPaneelOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnPaneelOptie;
                KozijnPaneelOpties.Add(KozijnPaneelOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnProfiel);
            List<DhKozijnProfielOptie> KozijnProfielOpties = new List<DhKozijnProfielOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhKozijnProfielOptie KozijnProfielOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhKozijnProfielOptie;
                KozijnProfielOpties.Add(KozijnProfielOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.VloerIsolatie);
            List<DhVloerIsolatieOptie> VloerIsolaties = new List<DhVloerIsolatieOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhVloerIsolatieOptie VloerIsolatie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhVloerIsolatieOptie;
                VloerIsolaties.Add(VloerIsolatie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.Zonwering);
            List<DhZonweringOptie> ZonweringOpties = new List<DhZonweringOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhZonweringOptie ZonweringOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhZonweringOptie;
                ZonweringOpties.Add(ZonweringOptie);
            }

            indices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.Afstandhoudertje);
            List<DhAfstandhoudertjeOptie> AfstandhoudertjeOpties = new List<DhAfstandhoudertjeOptie>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                DhAfstandhoudertjeOptie AfstandhoudertjeOptie = Probleem.OptieTypes[indices[i]].Opties[(int)Oplossing[indices[i]]] as DhAfstandhoudertjeOptie;
                AfstandhoudertjeOpties.Add(AfstandhoudertjeOptie);
            }


            // These lists get one entry per computed month and are empty when the carrier differs,
            // when auxiliary energy is part of the efficiency, or when no month passes the count
            // and area checks.
            List<double> W_C_aux = new List<double>();
            List<double> W_aux_gen_delta_mi = new List<double>();

            // This carrier check gates both the generator energy and the auxiliary energy, so a
            // non-matching carrier yields zero for both.
            if (KoelingOpwekker.EnergieDrager == energiedrager)
            {
                // Bereken de geleverde energie
                List<double> Q_dis_nren_ctr = BerekenGeleverdeEnergieKoeling(RekenZoneType,
                    RekenZoneOptie, KoelingOpwekker, KoelingDistributie, VerwarmingOpwekker, VerwarmingDistributie,
                    VentilatieVoorziening, VentilatieDistributie, GebouwOptie, TapwaterOpwekker, TapwaterDistributie,
                    TapwaterAfgifte, DoucheWTW, Zonneboiler, OpenVerbrandingstoestel, DakIsolaties, GevelIsolaties,
                    VloerIsolaties, KozijnDeurOpties, KozijnGlasOpties, KozijnPaneelOpties,
                    KozijnProfielOpties, AfstandhoudertjeOpties, ZonweringOpties, Trace);

                // Bereken cumulatieve energielevering koeling
                double Q_dis_nren_ctr_cum = Q_dis_nren_ctr.Sum();

                // Voorkom delen door 0 in Formules.P_gen_tot
                double Q_gen_out = 1.8;     // Tabel 1.0.2.11
                // Only when every zone is residential is the value lowered from 1.8 to 0.9.
                if (RekenZoneType.AlleZonesWoningBouw)
                    Q_gen_out = 0.9;        // Tabel 1.0.2.11

                // P_gen_ctr is derived once from the yearly sum and is reused for every month's
                // operating time and as the fallback cooling capacity.
                double P_gen_ctr = Formules.P_gen_tot(Q_dis_nren_ctr_cum, Q_gen_out, Trace);

                double t_on_dummy = Formules.t_on(Q_dis_nren_ctr_cum, P_gen_ctr, Trace);

                // Only the nitrogen-cooling case is handled differently, in the auxiliary branch
                // below.
                KoelsysteemEnum TypeToestel = KoelingOpwekker.TypeToestel;

                // Bepaal het energiegebruik
                double n_gen_ctr = 1;
                bool isReductie = false;
                // The same efficiency feeds the yearly energy, the monthly energy and the source
                // power in formula 17.4.5.
                double rendement = BepaalOpwekkingsrendementKoeling(KoelingOpwekker, RekenZoneType.AlleZonesWoningBouw, out isReductie);
                // With n_gen_ctr fixed at 1, the result depends on the delivered energy and the
                // efficiency alone.
                enrgiegebruik = Formules.E(Q_dis_nren_ctr_cum, n_gen_ctr, rendement, Trace);
                // The loop runs tmi from 1 to 12 and reads index tmi - 1, so it expects
                // Q_dis_nren_ctr to hold twelve monthly entries.
                for (int tmi = 1; tmi <= 12; tmi++)
                {
                    E_C_mi[tmi - 1] += Formules.E(Q_dis_nren_ctr[tmi - 1], n_gen_ctr, rendement, Trace);
                }

                // Auxiliary energy is added separately only when the generator's efficiency does
                // not already include it.
                if (!KoelingOpwekker.HulpEnergieInRendement)
                {
                    // This control value is appended to aux_gen_control only when the generator
                    // does not also serve heating.
                    double aux_gen_int = 10;
                    bool IsDrogeKoeler = KoelingOpwekker.IsDrogeKoeler;
                    bool HeeftGeslotenCircuit = KoelingOpwekker.HeeftGeslotenCircuit;

                    List<double> P_aux_gen_spec = new List<double>();               //    [W/W]
                    List<double> P_gen_source = new List<double>();         //    [W]
                    List<double> aux_gen_control = new List<double>();       //    [[-], conform 1.0.2.11, tabel 21.1]

                    // If the thermal capacity is 0 or below, it falls back to P_gen_ctr *
                    // n_gen_ctr. Because n_gen_ctr is 1, a P_gen_ctr of 5 gives a capacity of 5.
                    double Q_gen_C_max = BepaalThermischKoelVermogen(KoelingOpwekker, rendement, Trace);
                    if (Q_gen_C_max <= 0) // Als dit nog niet bekend is, stel vast op 'equal capacity'
                    {
                        Q_gen_C_max = P_gen_ctr * n_gen_ctr;
                    }


                    // Bepaal stikstofkoeling
                    if (TypeToestel == KoelsysteemEnum.StikstofKoeling)
                    {
                        // Tabel 1.0.2.11, tabel 17.8
                        P_aux_gen_spec.Add(0);
                        // In both branches each of the two lists ends up with exactly one element,
                        // which is what Formules.W_aux_gen receives.
                        P_gen_source.Add(0);
                    }
                    else
                    {
                        // Tabel 1.0.2.11, tabel 17.8
                        P_aux_gen_spec.Add(Tabel17_8.P_aux_gen_spec(IsDrogeKoeler, HeeftGeslotenCircuit));

                        // Formule 17.4.5
                        P_gen_source.Add(Formules.P_gen_source(Q_gen_C_max, rendement, Trace));
                    }

                    // When the generator also heats, aux_gen_control stays empty and goes to
                    // Formules.W_aux_gen without an element.
                    if (!KoelingOpwekker.IsOpwekkerVerwarming)
                    {
                        aux_gen_control.Add(aux_gen_int);
                    }

                    // The combined floor area of all zones. The monthly auxiliary terms are only
                    // computed when it is above zero.
                    double A_zone = BerekenOppervlakteRekenzones(RekenZoneType.RekenZones);
                    // Without exactly twelve monthly values, no auxiliary energy is computed, and
                    // W_C_aux_mi and both lists stay empty or zero.
                    if (Q_dis_nren_ctr.Count == 12)
                    {
                        for (int tmi = 1; tmi <= 12; tmi++)
                        {
                            if (A_zone > 0)
                            {
                                // The operating time for each month compares that month's
                                // delivered energy with the power P_gen_ctr, which was derived
                                // from the yearly sum.
                                double t_on = Formules.t_on(Q_dis_nren_ctr[tmi - 1], P_gen_ctr, Trace);

                                // Formule 17.4.4
                                double Dt_on_aux_gen_mi = Tabel21_1.t(tmi);
                                // Tabel21_1.t is called with the month number from 1 to 12, not
                                // with the zero-based index.
                                double W_aux_gen = Formules.W_aux_gen(P_aux_gen_spec, P_gen_source, t_on, aux_gen_control, Dt_on_aux_gen_mi, Trace);
                                // W_C_aux and W_aux_gen_delta_mi each gain one entry per computed
                                // month, so they stay equal in length.
                                W_C_aux.Add(W_aux_gen);

                                // Formule 17.4.9
                                double f_ctr_aux = Tabel17_7.f_ngen_ctr(true);
                                // A fixed span of two hours goes into formula 17.4.9 for every
                                // month.
                                double Dt_on_ctr_mi = 2; /* uur */
                                // The factor comes from Tabel17_7 with its argument fixed at true,
                                // and it is combined with the total zone area and the month's
                                // operating time.
                                double W_C_aux_ngen = Formules.W_C_aux_ngen(f_ctr_aux, Dt_on_ctr_mi, A_zone, t_on, Trace);
                                W_aux_gen_delta_mi.Add(W_C_aux_ngen);
                                // The monthly array holds the sum of both auxiliary parts, while
                                // Hulpenergie below receives the same parts as two separate lists.
                                W_C_aux_mi[tmi - 1] += W_aux_gen + W_C_aux_ngen;
                            }
                        }
                    }
                }


            }
            // This runs on every path, including when the carrier differs or auxiliary energy is
            // inside the efficiency, in which case both lists are empty.
            Hulpenergie = Formules.W_aux(W_aux_gen_delta_mi, W_C_aux, Trace);
            // The yearly energy uses the summed delivered energy, not the sum of the monthly
            // E_C_mi values.
            return enrgiegebruik;
        }

        /// <summary>
        /// Returns the delivered cooling energy per month. The result has twelve entries when the
        /// three gain lists still hold twelve values after the zone calls, and is empty otherwise.
        /// It collects monthly gains from every zone, determines one distribution efficiency for
        /// the whole building, and applies it to each month separately.
        /// </summary>
        private List<double> BerekenGeleverdeEnergieKoeling(DhRekenZoneOptieType RekenZoneType, DhRekenZoneOptie RekenZoneOptie,
            DhKoelingOpwekkerOptie KoelingOpwekker, DhKoelingDistributieOptie KoelingDistributie, 
            DhVerwarmingOpwekkerOptie VerwarmingOpwekker, DhVerwarmingDistributieOptie VerwarmingDistributie,
            DhVentilatieVoorzieningOptie VentilatieVoorziening, DhVentilatieDistributieOptie VentilatieDistributie, DhGebouwOptie GebouwOptie,
            DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, DhTapwaterAfgifteOptie TapwaterAfgifte,
            DhDoucheWarmteTerugwinningOptie DoucheWTW, DhZonneboilerOptie Zonneboiler, DhOpenVerbrandingstoestelOptie OpenVerbrandingstoestel,
            List<DhDakIsolatieOptie> DakIsolaties, List<DhGevelIsolatieOptie> GevelIsolaties,
            List<DhVloerIsolatieOptie> VloerIsolaties, List<DhKozijnDeurOptie> KozijnDeurOpties,
            List<DhKozijnGlasOptie> KozijnGlasOpties, List<DhKozijnPaneelOptie> KozijnPaneelOpties,
            List<DhKozijnProfielOptie> KozijnProfielOpties, List<DhAfstandhoudertjeOptie> AfstandhoudertjeOpties,
            List<DhZonweringOptie> ZonweringOpties, RegelgevingTrace Trace)
        {

            List<double> Q_dis_nren_ctr = new List<double>();
            List<double> Q_dis_ctr = new List<double>();
            // Filled with 0.0 each month, so the second input to Formules.Q_dis_nren is always
            // zero here.
            List<double> Q_H_nd_dis_ctr_mi = new List<double>();
            List<double> Q_gn_ext_dis_ctr_mi = new List<double>();
            List<double> Q_gn_int_dis_ctr_mi = new List<double>();
            List<double> Q_gn_tet_dis_ctr_mi = new List<double>();
            // The three gain lists are pre-filled with twelve zeros before any zone call, so that
            // index-based access per month is possible.
            for(int i = 0; i < 12; i ++)
            {
                Q_gn_ext_dis_ctr_mi.Add(0);
                Q_gn_int_dis_ctr_mi.Add(0);
                Q_gn_tet_dis_ctr_mi.Add(0);
            }
            // Starts as true and is only set to false by a non-residential zone, so with no zones
            // it stays true.
            bool areAllRekenZonesWoning = true;
            // The zone calculation's return value is discarded here; only the three monthly gain
            // lists passed in are read afterwards.
            foreach (DhRekenZoneVast rekenzone in RekenZoneType.RekenZones)
            {
                if (!rekenzone.IsWoningbouw)
                    areAllRekenZonesWoning = false;

                // Bereken de energielevering voor koelbehoefte
                BerekenBenodigdeEnergieKoelingZone(RekenZoneType, RekenZoneOptie, rekenzone, KoelingOpwekker, KoelingDistributie,
                        VerwarmingOpwekker, VerwarmingDistributie, VentilatieVoorziening, VentilatieDistributie, GebouwOptie,
                        TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTW, Zonneboiler, OpenVerbrandingstoestel,
                        DakIsolaties, GevelIsolaties, VloerIsolaties, KozijnDeurOpties, KozijnGlasOpties, KozijnPaneelOpties,
                        KozijnProfielOpties, AfstandhoudertjeOpties, ZonweringOpties,
                        Q_gn_ext_dis_ctr_mi, Q_gn_int_dis_ctr_mi, Q_gn_tet_dis_ctr_mi, Trace);
            }
            // The distribution efficiency stays 1 unless every zone is residential and both
            // transport media are classified.
            double n_dis_ctr = 1;

            bool IsLageTemperatuur = VerwarmingOpwekker.IsLageTemperatuur;
            IsLageTemperatuur = KoelingOpwekker.IsLageTemperatuur;
            // The heating distribution medium takes part in the condition and the table lookup,
            // together with the cooling medium.
            TransportEnum TransportMedium = VerwarmingDistributie.TransportMedium;
            TransportEnum TransportMediumKoel = KoelingDistributie.TransportMedium;
            KoelsysteemEnum TypeToestel = KoelingOpwekker.TypeToestel;

            /// \attention Regelgeving zegt alleen woningbouw moeten worden toegevoegd aan de zonelijst
            if (areAllRekenZonesWoning == true && TransportMedium != TransportEnum.Ongeclassificeerd && TransportMediumKoel != TransportEnum.Ongeclassificeerd) // alle zones zijn woningen en het verwarmingsmiddel is bekend
            {
                // Bepaal distributiefactor
                double alpha_C_dis = 0;
                // A low-temperature radiator cooling medium keeps alpha_C_dis at 0 and skips the
                // table lookup.
                if (TransportMediumKoel != TransportEnum.Radiator_laagTemperatuur)
                {
                    // Tabel14_5 is indexed by the heating medium and the cooling medium together.
                    alpha_C_dis = Tabel14_5.a_C_dis(TransportMedium, TransportMediumKoel);
                }
                // The resulting efficiency is applied equally to all twelve months below.
                n_dis_ctr = Formules.n_dis_int(alpha_C_dis, Trace);
            }

            // Both of these efficiencies are fixed at 1 for every month.
            double n_dis_nren = 1;
            double n_dis_ctr_hulp = 1;
            

            // Bepaal energiegebruik voor koeling
            if(Q_gn_ext_dis_ctr_mi.Count == 12 &&  Q_gn_int_dis_ctr_mi.Count == 12 && Q_gn_tet_dis_ctr_mi.Count == 12){
                // Each month's three gains are wrapped in one-element lists so that the list-based
                // Formules.Q_dis gives one monthly value.
                for (int tmi = 0; tmi < 12; tmi++)
                {
                    List<double> Q_gn_ext_dis_ctr = new List<double>();
                    List<double> Q_gn_int_dis_ctr = new List<double>();
                    List<double> Q_gn_tet_dis_ctr = new List<double>();
                    Q_gn_ext_dis_ctr.Add(Q_gn_ext_dis_ctr_mi[tmi]);
                    Q_gn_int_dis_ctr.Add(Q_gn_int_dis_ctr_mi[tmi]);
                    Q_gn_tet_dis_ctr.Add(Q_gn_tet_dis_ctr_mi[tmi]);
                    // Q_dis_ctr grows by one entry per month, so index tmi in the next lines
                    // refers to the value just added.
                    Q_dis_ctr.Add(Formules.Q_dis(Q_gn_ext_dis_ctr, Q_gn_int_dis_ctr, Q_gn_tet_dis_ctr, n_dis_ctr, n_dis_ctr_hulp, n_dis_nren, Trace));
                    Q_H_nd_dis_ctr_mi.Add(0.0);
                    // The delivered non-renewable energy for the month combines that month's
                    // distribution energy with a zero heating term.
                    Q_dis_nren_ctr.Add(Formules.Q_dis_nren(Q_dis_ctr[tmi], Q_H_nd_dis_ctr_mi[tmi], Trace));
                }
            }
            // The caller sums this list for the yearly value and also reads it by month index.
            return Q_dis_nren_ctr;
        }
    }
}
