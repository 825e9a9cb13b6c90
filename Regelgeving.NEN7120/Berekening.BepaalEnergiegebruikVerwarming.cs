/*
 * Computes annual and monthly delivered energy for space heating for one energy carrier from the
 * building model, together with humidification energy and generator and distribution auxiliary
 * energy. BepaalEnergiegebruikVerwarming walks the carrier's heating systems. For each one it sums
 * monthly heat demand, reduced by any solar share, and finds the preferred and the optional
 * non-preferred generator. It splits demand between them by an energy fraction and divides each
 * part by that generator's efficiency. The auxiliary-energy helpers then add into shared monthly
 * arrays and into mResultaat, and each system's result is appended to
 * mResultaat.Verwarming.Systemen. The two id helpers gather ventilation component ids from a
 * system's relations.
 */
using LorsaLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using Regelgeving.CommonData;
using Regelgeving.EzieData;
using Regelgeving.NEN1068Data;
using Regelgeving.NEN8088;
using Regelgeving.NEN8088Data;
using Regelgeving.NEN7120Data;
using Regelgeving.V2;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN7120
{
  public partial class Berekening
  {
    /// <summary>
    /// Gathers fan ids from the system's four mechanical exhaust and supply relations, central and
    /// decentral. It also adds the fans that hang as sub-components under each central or decentral
    /// WTW unit of the system. The result is empty when no relation is present. Ids reached through
    /// more than one relation appear more than once, because the list is only appended to.
    /// </summary>
    private DhBasisGuidLijst BepaalVentilatorIds(Guid SysteemId)
    {
      DhBasisGuidLijst lVentIds = new DhBasisGuidLijst();

      // Ventilatoren onder het systeem.

      DhBasisGuidLijst lVentIdsUitSysteem = new DhBasisGuidLijst();
      // Each relation is checked with HeeftRelatie before its components are fetched, and a null
      // component list is skipped, so a missing relation simply adds nothing.
      if (HeeftRelatie(SysteemId, cRelatieVentilatieMechAfCent))
      {
        lVentIdsUitSysteem = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechAfCent);
        if (lVentIdsUitSysteem != null)
        {
          lVentIds.AddRange(lVentIdsUitSysteem);
        }
      }
      if (HeeftRelatie(SysteemId, cRelatieVentilatieMechAfDec))
      {
        lVentIdsUitSysteem = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechAfDec);
        if (lVentIdsUitSysteem != null)
        {
          lVentIds.AddRange(lVentIdsUitSysteem);
        }
      }
      if (HeeftRelatie(SysteemId, cRelatieVentilatieMechToeCent))
      {
        lVentIdsUitSysteem = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechToeCent);
        if (lVentIdsUitSysteem != null)
        {
          lVentIds.AddRange(lVentIdsUitSysteem);
        }
      }
      if (HeeftRelatie(SysteemId, cRelatieVentilatieMechToeDec))
      {
        lVentIdsUitSysteem = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieMechToeDec);
        if (lVentIdsUitSysteem != null)
        {
          lVentIds.AddRange(lVentIdsUitSysteem);
        }
      }

      // Ventilatoren onder de WTW's.
      DhBasisGuidLijst lWtwIds = new DhBasisGuidLijst();
      if (HeeftRelatie(SysteemId, cRelatieWTWCentraal))
      {
        lWtwIds.AddRange(Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal));
      }
      if (HeeftRelatie(SysteemId, cRelatieWTWDecentraal))
      {
        lWtwIds.AddRange(Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWDecentraal));
      }
      if (lWtwIds.Count > 0)
      {
        // Fans are one level deeper here: they come from GeefOnderdeelSubOnderdelen on each WTW
        // id, not from the system itself.
        foreach (Guid lWtwId in lWtwIds)
        {
          if (HeeftRelatie(lWtwId, cRelatieVentilatoren))
          {
            DhBasisGuidLijst lSubOnderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(lWtwId, cRelatieVentilatoren);
            if (lSubOnderdelen != null)
            {
              lVentIds.AddRange(lSubOnderdelen);
            }
          }
        }
      }
      return lVentIds;
    }

    /// <summary>
    /// Collects the ids of natural supply and natural exhaust components (grilles) of the system,
    /// in that order. The list is empty when neither relation exists.
    /// </summary>
    private DhBasisGuidLijst BepaalVentilatieroosterIds(Guid SysteemId)
    {
      DhBasisGuidLijst lVentRoosIds = new DhBasisGuidLijst();

      DhBasisGuidLijst lVentIdsUitSysteem = new DhBasisGuidLijst();
      if (HeeftRelatie(SysteemId, cRelatieVentilatieNatToe))
      {
        lVentIdsUitSysteem = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieNatToe);
        if (lVentIdsUitSysteem != null)
        {
          lVentRoosIds.AddRange(lVentIdsUitSysteem);
        }
      }
      if (HeeftRelatie(SysteemId, cRelatieVentilatieNatAf))
      {
        lVentIdsUitSysteem = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieVentilatieNatAf);
        if (lVentIdsUitSysteem != null)
        {
          lVentRoosIds.AddRange(lVentIdsUitSysteem);
        }
      }

      return lVentRoosIds;
    }

    /// <summary>
    /// Returns the yearly humidification need of one zone for one system, summed over 12 months. It
    /// returns 0.0 when the system has no humidifier relation or the relation lists no component.
    /// Only the first humidifier found is used.
    /// </summary>
    private double BepaalEnergiebehoefteBevochtiging(Guid RekenzoneId, Guid SysteemId, RegelgevingTrace Trace)
    {
      double Hulpenergie = 0.0;

      Guid BevochtigerId = Guid.Empty;
      {
        if (HeeftRelatie(SysteemId, cRelatieLuchtbevochtiging))
        {
        DhBasisGuidLijst lIds = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieLuchtbevochtiging);
        if (lIds.Count > 0)
        {
          BevochtigerId = lIds[0];
        }
      }
      }

      if(BevochtigerId != Guid.Empty)
      {
        // Deze methode is alleen aan te roepen als er een luchtbevochtiger is bepaald.

        double Ag_z = mRekenzones[RekenzoneId].Gebruiksoppervlakte;
        // Ag_z_func is the total floor area of the zone's use functions. It is the denominator
        // that turns each function's area into a share in the F_k sum below.
        double Ag_z_func = mRekenzones[RekenzoneId].GebruiksoppervlakteFuncties;

        double F_k = 0.0;
        DhBasisGuidLijst lGebruiksfuncties = GeefRekenzoneGebruiksfuncties(RekenzoneId);
        if (lGebruiksfuncties.Count > 0)
        {
          for (int ii = 0; ii < lGebruiksfuncties.Count; ii++)
          {
            double F_a_gebrfunc_ondergrens = 0.0;
            GebruiksfunctieEnum ieGebruiksfunctieEnum = BepaalGebruiksfunctie(lGebruiksfuncties[ii]);
            // Functions in TeNegerenGebruiksfuncties contribute nothing. The others add area share
            // times their Tabel18_1 X_hum value. Example: a 40 m² function in a zone whose
            // functions total 100 m², with X_hum 0.5, adds 0.4 × 0.5 = 0.2 to F_k.
            if (!TeNegerenGebruiksfuncties().Contains(ieGebruiksfunctieEnum))
            {
              F_a_gebrfunc_ondergrens = Tabel18_1.X_hum(ieGebruiksfunctieEnum);
              double F_a_gebrfunc_oppervlakte = BepaalGebruiksfunctieOppervlakte(lGebruiksfuncties[ii]);

              F_k += (F_a_gebrfunc_oppervlakte / Ag_z_func) * F_a_gebrfunc_ondergrens;
            }
          }
        }

        double Gc = 0.0;
        String strCode = String.Empty;
        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BevochtigerId, "uitvoering", out strCode))
        {
          // The comparison is case-insensitive through ToLower. Any other value, or a missing
          // property, leaves Gc at 0.0, so only humidifiers "met vochtterugwinning" get the 0.55
          // factor.
          if(strCode.ToLower() == "met vochtterugwinning")
          {
            Gc = 0.55;
          }
        }

        // Months run 1 to 12, matching the month argument that Tabel18.f_hum and Bereken_q_ve_sys
        // take.
        for (int ii = 1; ii <= 12; ii++)
        {
          // Tabel 18.4. Maandelijkse correctiefactoren voor binnentemperatuur.
          double f_hum = Tabel18.f_hum(ii);

          // tabel 21.5 Bepalen van toe te kennen aandeel van het ventilatiedebiet voor de afvoer van vocht toe te rekenen aan het systeem.
          // q_hum_dis,out,r,s,j 
          bool EDAanwezig = false;

          Guid VentilatiesysteemId = mRekenzones[RekenzoneId].VentilatiesysteemId;
          {
            VentilatiesysteemEnum eVentsysteem = BepaalSysteemVentilatie(SysteemId);
            // Bereken_q_ve_inf is called here only for its EDAanwezig output, which is then passed
            // to Bereken_q_ve_sys. Its own return value is not used.
            Bereken_q_ve_inf(RekenzoneId, eVentsysteem, out EDAanwezig, Trace);
          }

          double q_ve_sys = Bereken_q_ve_sys(RekenzoneId, ii, false, EDAanwezig, SysteemId, Trace);

                  double OppVerdeling = 1.0;
          // The airflow is scaled only for a fraction strictly between 0 and 1. Example: 0.6 turns
          // 100 into 60. A value of 0, 1 or above, or a missing property, leaves the full airflow.
          if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BevochtigerId, "fractie gebruiksoppervlak", out OppVerdeling) && OppVerdeling > 0 && OppVerdeling < 1)
          {
            q_ve_sys = q_ve_sys * OppVerdeling;
          }
          // Each month's need from Formules.Q_hum_nd is added into Hulpenergie, which here holds
          // the humidification need, not auxiliary energy.
          double phi_z = Formules.Q_hum_nd(f_hum, Gc, q_ve_sys, F_k, Trace);

          Hulpenergie += phi_z;
        }
      }

      return Hulpenergie;
    }

    /// <summary>
    /// Returns the preferred generators' yearly heating energy for carrier ci, summed over all its
    /// systems. Non-preferred energy, humidification split, primary electricity and monthly series
    /// come back through the out parameters. It also appends per-system results to mResultaat and
    /// writes heat demand into the model. It returns 0 at once when a system lacks parts or its
    /// type or emitters cannot be determined. The out values and results already added for earlier
    /// systems stay as they were.
    /// </summary>
    private double BepaalEnergiegebruikVerwarming(
        EnergiedragerEnum ci, 
        out double E_H_npref, out EnergiedragerEnum ci_H_npref, 
        out double E_hum_pref, out double E_hum_npref, out double E_pr_el, 
        out double[] E_H_mi, out double[] E_H_npref_mi, out double[] E_H_aux_mi, out double[] W_H_aux_mi, out double Hulpenergie, 
        RegelgevingTrace Trace)
    {
      E_H_npref = 0.0;
      ci_H_npref = EnergiedragerEnum.Onbekend;
      E_hum_pref = 0;
      E_hum_npref = 0;
      E_pr_el = 0;
      E_H_mi = new double[12];
      E_H_npref_mi = new double[12];
      E_H_aux_mi = new double[12];
      W_H_aux_mi = new double[12];

      double E_H = 0;
      Hulpenergie = 0.0;

      // These lists gather one value per system for the final Formules.W_aux call. WV_wtw gets the
      // generator auxiliary energy, WV_cv the distribution auxiliary energy and WV_Aux the solar
      // auxiliary energy.
      List<double> WV_cv = new List<double>();
      List<double> WV_wtw = new List<double>();
      List<double> WV_Aux = new List<double>();

      DhBasisGuidLijst lSysteemIds = GeefAlleVerwarmingssystemen(ci);
      for (int ii = 0; ii < lSysteemIds.Count; ii++)
      {
        // A system counts as residential only if every zone it serves is residential.
        // AantalWeenheden sums the dwelling counts of those zones.
        bool IsWoningbouw = true;
        double AantalWeenheden = 0.0;

        EPGResultaatVerwarmingSysteem SysteemResult = new EPGResultaatVerwarmingSysteem();
        // The index is the system's position in mSystemen. It is also written into each served
        // zone below, so zone results can point back to this system.
        SysteemResult.Index = mSystemen.IndexOf(lSysteemIds[ii]);

        List<double> lAg_zone = new List<double>();
        DhBasisGuidLijst lRekenzones = GeefSysteemRekenzones(lSysteemIds[ii]);
        for (int jj = 0; jj < lRekenzones.Count; jj++)
        {
          // Het verwarmingssysteemindex van de rekenzone op het systeemindex zetten.
          mRekenzones[lRekenzones[jj]].VerwarmingsysteemIndex = SysteemResult.Index;

          double Ag_zone = mRekenzones[lRekenzones[jj]].Gebruiksoppervlakte;
          lAg_zone.Add(Ag_zone);

          if (mRekenzones[lRekenzones[jj]].IsWoningbouw == false)
          {
            IsWoningbouw = false;
          }

          AantalWeenheden += mRekenzones[lRekenzones[jj]].AantalWooneenheden;
        }

        // De energiebehoefte voor verwarming.
        List<double> lQ_H_nd = new List<double>();
        List<double> lQ_H_NREn = new List<double>();
        for (int iMonth = 0; iMonth < 12; iMonth++)
        {
          // Monthly demand comes from BerekenGeleverdeEnergieVerwarming with month numbers 1 to
          // 12. The list index runs 0 to 11.
          lQ_H_nd.Add(BerekenGeleverdeEnergieVerwarming(lSysteemIds[ii], iMonth + 1, IsWoningbouw, SysteemResult, Trace));
        }
        // The solar share is only calculated when the system has a solar installation for heating
        // and tap water. It uses emission and distribution amounts per month, and lQ_H_NREn stays
        // empty otherwise.
        if (RegelgevingDataExtractor.HeeftZonneEnergieSysteemVoorVerwarmenEnTapwater(Gebouwmodel, lSysteemIds[ii]))
        {
          List<double> lQ_em = Bereken_Q_em(lSysteemIds[ii]);
          List<double> lQ_dist = new List<double>();
          for (int iMonth = 0; iMonth < 12; iMonth++)
          {
            lQ_dist.Add(Bereken_Q_dis(lSysteemIds[ii], iMonth + 1, lQ_em, IsWoningbouw));
          }
          lQ_H_NREn = BepaalBijdrageZonneEnergie(lSysteemIds[ii], lQ_H_nd, lQ_dist, Trace);
        }
        double Q_H_nd = 0.0;
        List<double> lQ_dis_nren = new List<double>();
        for (int iMonth = 0; iMonth < 12; iMonth++)
        {
          double Qdis = lQ_H_nd[iMonth];

          // The solar share is applied only when there are exactly 12 monthly values. Q_dis_nren
          // reduces that month's demand, and the solar part is added to the renewable total in
          // mResultaat. Otherwise the demand is used unchanged.
          if (lQ_H_NREn.Count == 12)
          {
            Qdis = Formules.Q_dis_nren(lQ_H_nd[iMonth], lQ_H_NREn[iMonth], Trace);
            mResultaat.Verwarming.Q_H_ren[iMonth] += lQ_H_NREn[iMonth];
          }

          lQ_dis_nren.Add(Qdis);
          Q_H_nd += Qdis;
        }

        // P_em is derived from the non-renewable monthly demand. It is used later for the
        // generator sizing ratio and for distribution pump running time.
        double P_em = Formules.P_em(lQ_dis_nren, Trace);

        VerwarmingssysteemEnum SystemType = VerwarmingssysteemEnum.Onbekend;
        List<Regelgeving.NEN7120Data.WarmteAfgifteEnum> lAfgftes = new List<WarmteAfgifteEnum>();
        double temp = 0;
        bool IsVloerverwarmingIndustrieelGebruik = false;

        // De instanties waar we iets mee moeten.
        Guid OpwekkerPreferentId = Guid.Empty; 
        Guid OpwekkerNietPreferentId = Guid.Empty;
        Guid DistributieId = Guid.Empty;
        Guid AfgifteId = Guid.Empty;
        // The generator, distribution and emission instances are resolved first. Everything after
        // this depends on them, so an incomplete system records an error and ends the whole
        // method.
        if(BepaalSysteemIdsVerwarming(lSysteemIds[ii], out OpwekkerPreferentId, out OpwekkerNietPreferentId, out DistributieId, out AfgifteId) == false)
        {
          //Als het systeem niet compleet is wordt er niets gerekend.
          mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Het verwarmingssysteem is niet compleet", GeefEpgNaam(true), "Energiegebruik verwarming", lSysteemIds[ii], " ", " "));
          return 0;
        }

        {
          BepaalSysteemVerwarming(lSysteemIds[ii], DistributieId, out SystemType);

          BepaalAfgifteVerwarming(lSysteemIds[ii], AfgifteId, out lAfgftes, out temp, out IsVloerverwarmingIndustrieelGebruik);
          // && binds tighter than ||. The check fails when the type is Onbekend, or when the type
          // is not NWIT and no emitter types were found. An NWIT system may therefore have no
          // emitters.
          if (SystemType == VerwarmingssysteemEnum.Onbekend || SystemType != VerwarmingssysteemEnum.NWIT && lAfgftes.Count <= 0)
          {
            //Als het systeem niet compleet is wordt er niets gerekend.
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Type verwarmingssysteem en/of afgiftesysteem kan niet bepaald worden", GeefEpgNaam(true), "Energiegebruik verwarming", lSysteemIds[ii], " ", " "));
            return 0;
          }
        }

        // This area is the sum of floor areas of the zones served. It guards the division for
        // demand per m².
        double WoonFunctieOppervlakte = lAg_zone.Sum();
        if (WoonFunctieOppervlakte > 0.0)
        {
          double Qnd100 = Q_H_nd / WoonFunctieOppervlakte;
          // Both values are written onto the preferred generator in the model before the
          // efficiency calls below. Example: 12000 over 100 m² gives 120.00 per m², rounded to two
          // decimals.
          Gebouwmodel.WijzigInstantieEigenschapWaarde(OpwekkerPreferentId, "warmtebehoefte", Q_H_nd);
          Gebouwmodel.WijzigInstantieEigenschapWaarde(OpwekkerPreferentId, "warmtebehoefte per m²", Qnd100.Afronden(2)); //needed for hybrid heatpump calculation
        }

        EPGResultaatVerwarmingOpwekker ResultaatVerwarmingOpwekkerPreferent = new EPGResultaatVerwarmingOpwekker();
        ResultaatVerwarmingOpwekkerPreferent.PHgen = 0.0;
        ResultaatVerwarmingOpwekkerPreferent.PHgenForfaitair = true;

        // FGen is the preferred generator's share of demand and FGenOver the rest. Without any
        // source below they stay 1 and 0, so the preferred generator takes all demand.
        double FGen = 1.0;
        double FGenOver = 0.0;
        double eta_H = 0;
        double eta_H_npref = 0;

        bool VastItem = !IsSysteemCollectief(lSysteemIds[ii]);
        bool EnergiefractieBerekenen = IsHybrideSysteem(lSysteemIds[ii]);
        bool GeenF_gen = true;

        double EnergieFractieReken = 0; 
        // A positive "energiefractie verwarming reken" takes priority over every other source.
        // Example: 0.7 gives FGen 0.7 and FGenOver 0.3.
        if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerPreferentId, "energiefractie verwarming reken", out EnergieFractieReken) && EnergieFractieReken > 0)
                {
          if(EnergieFractieReken > 1)
          {
            EnergieFractieReken = 1; // Onmogelijk energiefractie groter dan 1 bijvoorbeeld 1.25 door rekentoerustingen.
          }
          FGen = EnergieFractieReken;
          FGenOver = 1 - EnergieFractieReken;
          GeenF_gen = false;
        }

        // EPG-10141 Vaste waarde als energiefractie verwarming opgegeven en energiefractie verwarming reken niet.
        if(EnergiefractieBerekenen && EnergieFractieReken <= 0)
        {
          double EnergiefractieVerwarming = 0.0;
          if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerPreferentId, "energiefractie verwarming", out EnergiefractieVerwarming) && EnergiefractieVerwarming > 0)
          {
            if(EnergiefractieVerwarming > 1)
            {
              EnergiefractieVerwarming = 1; // Onmogelijk energiefractie groter dan 1 bijvoorbeeld 1.25 door rekentoerustingen.
            }
            FGen = EnergiefractieVerwarming;
            FGenOver = 1 - EnergiefractieVerwarming;
            GeenF_gen = false;
          }
        }

        // Only when no fraction was found is it derived from generator power against P_em. This
        // needs a positive nominal power and a positive P_em.
        if(GeenF_gen)
        {
          double PVermogen = 0;
          if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerPreferentId, "nominaal vermogen", out PVermogen) && PVermogen > 0 && P_em > 0)
          {
            // In a residential building the stated power is scaled by the dwelling count. Example:
            // 8 kW across 10 dwellings becomes 80 kW before the ratio is formed.
            if(mIsWoongebouw && AantalWeenheden > 1)
            {
              PVermogen = PVermogen * AantalWeenheden;
            }
            double b_gen_H = Formules.b_gen_H(PVermogen, P_em, Trace);
            // The lookup in Tabel14_9 distinguishes residential non-collective systems from all
            // others. The remainder for the additional generator comes from Formules.F_gen.
            FGen = Tabel14_9.F_gen(b_gen_H, IsWoningbouw && VastItem);
            FGenOver = Formules.F_gen(FGen, Trace);

            ResultaatVerwarmingOpwekkerPreferent.BetaHgen = b_gen_H;
            ResultaatVerwarmingOpwekkerPreferent.PHgen = PVermogen.Afronden(4);
            ResultaatVerwarmingOpwekkerPreferent.PHgenForfaitair = false;
          }
        }

        // Hybrid systems first try the hybrid efficiency, which receives the served area. When
        // that yields no positive value, they use the standard efficiency, as non-hybrid systems
        // always do.
        if(EnergiefractieBerekenen)
        {
          eta_H = BepaalOpwekkingsrendementVerwarmingHybride(OpwekkerPreferentId, WoonFunctieOppervlakte, ResultaatVerwarmingOpwekkerPreferent);
          if(eta_H <= 0)
          {
            eta_H = BepaalOpwekkingsrendementVerwarming(OpwekkerPreferentId, Guid.Empty, SystemType, IsWoningbouw, ResultaatVerwarmingOpwekkerPreferent);
          }
          ResultaatVerwarmingOpwekkerPreferent.AdditioneelToestel = false;
          ResultaatVerwarmingOpwekkerPreferent.Energiefractie = FGen;
          SysteemResult.Opwekkers.Add(ResultaatVerwarmingOpwekkerPreferent);
        }
        else
        {
          eta_H = BepaalOpwekkingsrendementVerwarming(OpwekkerPreferentId, Guid.Empty, SystemType, IsWoningbouw, ResultaatVerwarmingOpwekkerPreferent);
          ResultaatVerwarmingOpwekkerPreferent.AdditioneelToestel = false;
          ResultaatVerwarmingOpwekkerPreferent.Energiefractie = FGen;
          SysteemResult.Opwekkers.Add(ResultaatVerwarmingOpwekkerPreferent);
        }

        // Only an error is recorded and the calculation continues. With eta_H at or below 0, the
        // preferred energy and its monthly values are skipped below.
        if(eta_H <= 0)
        {
          //Het opwekkingsrendement kan niet bepaald worden.
          mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Het opwekkingsrendement van de preferente opwekker kan niet bepaald worden", GeefEpgNaam(true), "Energiegebruik verwarming", OpwekkerPreferentId, " ", " "));
        }

        if(OpwekkerNietPreferentId != Guid.Empty)
        {
          EPGResultaatVerwarmingOpwekker ResultaatVerwarmingOpwekkerNietPreferent = new EPGResultaatVerwarmingOpwekker();
          // The non-preferred efficiency is determined with the preferred generator's id as second
          // argument, and it is assigned the FGenOver share.
          eta_H_npref = BepaalOpwekkingsrendementVerwarming(OpwekkerNietPreferentId, OpwekkerPreferentId, SystemType, IsWoningbouw, ResultaatVerwarmingOpwekkerNietPreferent);
          ResultaatVerwarmingOpwekkerNietPreferent.AdditioneelToestel = true;
          ResultaatVerwarmingOpwekkerNietPreferent.Energiefractie = FGenOver;
          SysteemResult.Opwekkers.Add(ResultaatVerwarmingOpwekkerNietPreferent);
        }
        else if(FGen < 1)
        {
          //Er moet een additioneel toestel aanwezig zijn.
          mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Een additioneel toestel is nodig omdat de energiefractie kleiner is dan 1,00", GeefEpgNaam(true), "Energiegebruik verwarming", lSysteemIds[ii], " ", " "));
        }

        // Ok, iets te gek om alleen bij een preferent toestel te tellen, maar het kan.
        double E_H_sys = 0;
        double E_H_npref_sys = 0;
        if(eta_H > 0)
        {
          // Prefererend.
          E_H_sys = Formules.E(Q_H_nd, FGen, eta_H, Trace);
          E_H += E_H_sys;
        }
        if(eta_H_npref > 0)
        {
          // Externe productie
          ci_H_npref = BepaalEnergiedragerOpwekker(OpwekkerNietPreferentId);
          E_H_npref_sys = Formules.E(Q_H_nd, FGenOver, eta_H_npref, Trace);
          E_H_npref += E_H_npref_sys;
        }

        bool HeeftWaakvlam = this.HeeftWaakvlam(OpwekkerPreferentId);
        if(HeeftWaakvlam)
        {
          // A pilot flame adds 2500 to the yearly preferred energy. Month by month it goes into
          // E_H_aux_mi, not E_H_mi, spread by the Tabel21_1 month length over the yearly total.
          E_H += 2500;
          E_H_sys += 2500;
        }

        // Energie per maand
        for (int iMonth = 1; iMonth <= 12; iMonth++)
        {
          // Monthly energies use the same formula as the yearly one, applied to each month's
          // non-renewable demand, and are accumulated across systems.
          if(eta_H > 0)
          { 
            E_H_mi[iMonth - 1] += Formules.E(lQ_dis_nren[iMonth - 1], FGen, eta_H, Trace);
          }
          if(eta_H_npref > 0)
          { 
            E_H_npref_mi[iMonth - 1] += Formules.E(lQ_dis_nren[iMonth - 1], FGenOver, eta_H_npref, Trace);
          }
          if(HeeftWaakvlam)
          { 
            E_H_aux_mi[iMonth - 1] += 2500 * (Tabel21_1.t(iMonth) / Tabel21_1.t_an());
          }
        }

        bool IsTotaal = false;
        double WHauxGenPref = 0;
        double WHauxGenNPref = 0;
        double WHauxGenSol = 0;

        // Op basis van maandelijkse hulpenergie, bepalen jaargemiddeld.
        WHauxGenPref = BepaalHulpenergieVerwarmingOpwekker(OpwekkerPreferentId, SystemType, true, (OpwekkerNietPreferentId == Guid.Empty), E_H_sys, FGen, lQ_dis_nren, out IsTotaal, W_H_aux_mi, SysteemResult, Trace);
        
        if (OpwekkerNietPreferentId != Guid.Empty)
        {
          // The second call overwrites IsTotaal, so the distribution check below sees the
          // non-preferred generator's result when one exists.
          WHauxGenPref += BepaalHulpenergieVerwarmingOpwekker(OpwekkerNietPreferentId, SystemType, false, (OpwekkerNietPreferentId == Guid.Empty), E_H_npref_sys, FGenOver, lQ_dis_nren, out IsTotaal, W_H_aux_mi, SysteemResult, Trace);
        }

        VerwarmingstoestelEnum ToestelType = VerwarmingstoestelEnum.Onbekend;
        BepaalToestelVerwarming(OpwekkerPreferentId, out ToestelType);
        // Distribution pump energy is added only when the generator value is not a total and the
        // system is not NWIT.
        if(IsTotaal == false && SystemType != VerwarmingssysteemEnum.NWIT) // en er geen collectieve toestel is en het geen NWIT is.
        {
          WHauxGenNPref = BepaalHulpenergieVerwarmingDistributie(DistributieId, SystemType, ToestelType, lAfgftes, P_em, IsWoningbouw, lAg_zone, lQ_dis_nren, W_H_aux_mi, SysteemResult, Trace);
        }

        // BepaalHulpenergieVerwarmingZon returns 0.0 for any system.
        WHauxGenSol = BepaalHulpenergieVerwarmingZon(lSysteemIds[ii]);

        WV_wtw.Add(WHauxGenPref);
        WV_cv.Add(WHauxGenNPref);
        WV_Aux.Add(WHauxGenSol);

        ModelOpbouw MO = new ModelOpbouw(Gebouwmodel);
        // The extra electricity term is calculated only when ModelOpbouw reports IsHRElektraKetel
        // for the preferred generator and both conversion numbers are positive.
        if(MO.IsHRElektraKetel(OpwekkerPreferentId) == true)
        {
          EPGResultaatVerwarmingOpwekker lResultaat = new EPGResultaatVerwarmingOpwekker();
          double eta_pr_num = 0.0;
          double eta_pr_denum = 0.0;
          BepaalOmzettingsgetallen(OpwekkerPreferentId, lResultaat, out eta_pr_num, out eta_pr_denum);
          if (eta_pr_num > 0.0 && eta_pr_denum > 0.0)
          {
            double E_pr_el_jaar = Formules.E_pr_el(FGen, Q_H_nd, eta_pr_num, eta_pr_denum, Trace);
            E_pr_el += E_pr_el_jaar;
          }
        }

        // Humidification need is summed over every zone the system serves, each with this system's
        // humidifier.
        double pphum = 0.0;
        for (int i = 0; i < lRekenzones.Count; i++)
        {
          pphum += BepaalEnergiebehoefteBevochtiging(lRekenzones[i], lSysteemIds[ii], Trace);
        }

        if (pphum > 0.0)
        {
          // Q_hum_nd is assigned, not added, so it holds the value of the last system with
          // positive humidification. The energy is split by the generator shares and efficiencies.
          // Example: 1000 × 0.8 / 0.9 ≈ 888.9.
          mResultaat.Bevochtiging.Q_hum_nd = pphum;
          if (eta_H > 0)
          {
            E_hum_pref += FGen * pphum / eta_H;
          }
          if (eta_H_npref > 0)
          {
            E_hum_npref += FGenOver * pphum / eta_H_npref;
          }
        }

        Regelgeving.NEN7120Data.TransportEnum TransportHoofdleiding = TransportEnum.Onbekend;
        Regelgeving.NEN7120Data.TransportEnum TransportAftakleiding = TransportEnum.Onbekend;
        bool IsVloerverwarmingInR = false;
        bool OverwegendeVloerverwarmingInR = false;
        // Only the main-pipe transport type is used from this call. It is stored in the system
        // result.
        BepaalTransportSysteem(lSysteemIds[ii], Guid.Empty, out TransportHoofdleiding, out TransportAftakleiding, out IsVloerverwarmingInR, out OverwegendeVloerverwarmingInR);

        SysteemResult.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, lSysteemIds[ii]);
        // Individueel is true when the type is neither Individueel nor MeerdereCV.
        SysteemResult.Individueel = (SystemType != VerwarmingssysteemEnum.Individueel && SystemType != VerwarmingssysteemEnum.MeerdereCV);
        SysteemResult.SysteemType = SystemType;
        SysteemResult.Transport = TransportHoofdleiding;
        SysteemResult.Energiefractie = FGen;
        SysteemResult.Q_dis_nren_an = Q_H_nd;
        SysteemResult.Q_ren_an = lQ_H_NREn.Sum();
        mResultaat.Verwarming.Systemen.Add(SysteemResult);
      }
      // The three lists are combined only after all systems have run. The order of the arguments
      // is cv, wtw, aux.
      Hulpenergie = Formules.W_aux(WV_cv, WV_wtw, WV_Aux, Trace);
      return E_H;
    }

    /// <summary>
    /// Returns a generator's yearly auxiliary energy and adds the monthly split into W_H_aux_mi and
    /// mResultaat. It tries, in order: an efficiency that already includes auxiliary energy, which
    /// gives 0; a given "hulpenergie reken" value; the A/B/C/B_nom formula; and finally a monthly
    /// estimate from power and running time. IsTotaal is true only for the second and third routes.
    /// </summary>
    private double BepaalHulpenergieVerwarmingOpwekker(
      Guid Opwekker, 
      VerwarmingssysteemEnum Systeem, 
      bool IsPreferent, 
      bool VermogenForfaitair, 
      double E_H, 
      double F_gen, 
      List<double> Q_dis_nren, 
      out bool IsTotaal, 
      double[] W_H_aux_mi, 
      EPGResultaatVerwarmingSysteem SysteemResult,
      RegelgevingTrace Trace)
    {
      IsTotaal = false;

      double Hulpenergie = 0.0;

      // Voor het bepalen van de resultaten.
      EPGResultaatVerwarmingHulpenergie HE_Result = new EPGResultaatVerwarmingHulpenergie();
      HE_Result.Opwekker = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Opwekker);
      // The result record is added before any early return, so a generator whose efficiency
      // includes auxiliary energy still shows up, with only its name filled.
      SysteemResult.HulpenergieOpwekkers.Add(HE_Result);

      bool bRendementInclusiefHulpenergie = false;
      if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Opwekker, "rendement incl. hulpenergie", out bRendementInclusiefHulpenergie))
      {
        if(bRendementInclusiefHulpenergie)
        {
          return 0.0;  // *** RETURN ***
        }
      }

      // Hulpenergie bepalen (reken).
      if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Opwekker, "hulpenergie reken", out Hulpenergie) && Hulpenergie > 0)
      {
        mResultaat.Verwarming.W_H_aux += Hulpenergie;

        for (int iMonth = 1; iMonth <= 12; iMonth++)
        {
          double h = Hulpenergie * (Tabel21_1.t(iMonth) / Tabel21_1.t_an());

          W_H_aux_mi[iMonth - 1] += h;
          if (IsPreferent)
          {
            mResultaat.Verwarming.W_H_aux_gen_pref[iMonth - 1] += h;
          }
          else
          {
            mResultaat.Verwarming.W_H_aux_gen_npref1[iMonth - 1] += h;
          }

          HE_Result.W_H_aux_gen[iMonth - 1] = h;
        }
        IsTotaal = true;
      }
      // This branch runs when the property is missing or not positive, in which case Hulpenergie
      // may hold whatever non-positive value was read.
      if (Hulpenergie <= 0)
      {
        Regelgeving.NEN7120Data.EnergiedragerEnum EnergieDrager = BepaalEnergiedragerOpwekker(Opwekker);
        double A = 0.0;
        double B = 0.0;
        double C = 0.0;
        double B_nom = 0.0;

        // Hulpenergie op basis van aanwezige formule parameters.
        if (GeefOpwekkerHulpenergieEigenschappen(Opwekker, out A, out B, out C, out B_nom))
        {
          // The formula is called with ñ fixed at 1 and with the carrier's f_P_del from Tabel5_4.
          int ñ = 1;
          double f_P_del = Tabel5_4.f_P_del(EnergieDrager);

          Hulpenergie = Formules.W_aux(A, B, C, B_nom, ñ, E_H, f_P_del, Trace);

          HE_Result.A = A;
          HE_Result.B = B;
          HE_Result.C = C;
          HE_Result.B_nom = B_nom;
          HE_Result.E_H = E_H;
          HE_Result.f_P_del = f_P_del;

          mResultaat.Verwarming.W_H_aux += Hulpenergie;

          for (int iMonth = 1; iMonth <= 12; iMonth++)
          {
            double h = Hulpenergie * (Tabel21_1.t(iMonth) / Tabel21_1.t_an());

            W_H_aux_mi[iMonth - 1] += h;
            if (IsPreferent)
            {
              mResultaat.Verwarming.W_H_aux_gen_pref[iMonth - 1] += h;
            }
            else
            {
              mResultaat.Verwarming.W_H_aux_gen_npref1[iMonth - 1] += h;
            }

            HE_Result.W_H_aux_gen[iMonth - 1] = h;
          }
          IsTotaal = true;
        }
        else // (EPG-4417) Aan de hand van het vermogen en de ondergrens de hulpenergie berekenen.
        {
          Regelgeving.NEN7120Data.BioToestelTypeEnum ToestelType = BepaalBioToestelType(Opwekker);

          double P_H_aux_gen_E = 10;
          double P_H_aux_gen_spec = 1;
          // Any recognised bio device type raises the specific auxiliary power from 1 to 10.
          if (ToestelType != Regelgeving.NEN7120Data.BioToestelTypeEnum.Onbekend)
          {
            P_H_aux_gen_spec = 10;
          }

          double P_H_aux_sol = 0.0;


          // Nominal power is looked up with the yearly non-renewable demand. VermogenForfaitair is
          // passed through to that lookup.
          double P_gen_ctr = GeefNominaalVermogen(Opwekker, VermogenForfaitair, Q_dis_nren.Sum(), Trace);

          double f_H_gen_ctr_min = 1;

          ModelOpbouw MO = new ModelOpbouw(Gebouwmodel);

          // Existing buildings do not read a modulation bound. They choose fixed values by device:
          // heat pumps get no specific power, and non-bio conventional or HR boilers get a lower
          // bound of 0.4.
          if(mBestaandeBouw)
          {
            VerwarmingstoestelEnum eToestel = VerwarmingstoestelEnum.Onbekend;
            BepaalToestelVerwarming(Opwekker, out eToestel);

            string Energiedrager = "";
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Opwekker, "energiedrager", out Energiedrager);
            EnergiedragerEnum EnergiedragerId = VanStringNaarEnergiedrager(Energiedrager);
            if(Systeem == VerwarmingssysteemEnum.NWIT && EnergiedragerId == EnergiedragerEnum.Gas)
            {
              // Constante circulatie
              P_H_aux_gen_E = 0.0;
              P_H_aux_gen_spec = 0.0;
            }
            else if(MO.IsWarmtepomp(Opwekker))
            {
              P_H_aux_gen_spec = 0;
            }
            else if(ToestelType == Regelgeving.NEN7120Data.BioToestelTypeEnum.Onbekend && (eToestel == VerwarmingstoestelEnum.CV_Ketel || eToestel == VerwarmingstoestelEnum.DirecterVuurtoestelCV || eToestel == VerwarmingstoestelEnum.HRCV_Ketel))
            {
              f_H_gen_ctr_min = 0.4;
            }
            HE_Result.m_Min = f_H_gen_ctr_min;
          }
          else
          {
            // Ondergrens van de modulatie bepalen.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Opwekker, "ondergrens van de modulatie", out f_H_gen_ctr_min);
            // The stored bound is clamped. Example: 0.3 becomes 0.4, 0.6 stays, and 0, a negative
            // value, 1.2 or a missing property become 1.
            if(f_H_gen_ctr_min > 0 && f_H_gen_ctr_min < 0.4)
            {
              f_H_gen_ctr_min = 0.4; // Ondergrens in de methode is 0.4.
            }
            else if(f_H_gen_ctr_min <= 0 || f_H_gen_ctr_min > 1)
            {
              f_H_gen_ctr_min = 1; 
            }
            // Heat pumps override the bound to 1 and drop the specific power. Sorption heat pumps
            // add 10 as P_H_aux_sol.
            if(MO.IsWarmtepomp(Opwekker))
            {
              // geen modulatie voor warmtepompen
              f_H_gen_ctr_min = 1;
              P_H_aux_gen_spec = 0;

              // Extra vermogen voor een sorptiewarmtepomp
              if (MO.IsSorptieWarmtepomp(Opwekker))
              {
                P_H_aux_sol = 10;
              }
            }
            HE_Result.m_Min = f_H_gen_ctr_min;
          }

          HE_Result.P_H_aux_gen_E = P_H_aux_gen_E;
          HE_Result.P_H_aux_gen_spec = P_H_aux_gen_spec + P_H_aux_sol;
          HE_Result.f_H_gen_ctr = f_H_gen_ctr_min;

          // Berekenen.
          bool IsExterneWarmtelevering = this.IsExterneWarmtelevering(Opwekker);
          // External heat delivery keeps h at 0 each month, but the zero is still recorded in the
          // monthly arrays and in HE_Result.
          for (int iMonth = 1; iMonth <= 12; iMonth++)
          {
            double t_iMonth = Tabel21_1.t(iMonth);
            // Running time depends on the month's demand, the generator's share, its power, the
            // modulation bound and the month length.
            double q_t = Formules.t_on(Q_dis_nren[iMonth - 1], F_gen, P_gen_ctr, f_H_gen_ctr_min, t_iMonth, Trace);

            double h = 0;
            if (!IsExterneWarmtelevering)
            {
              h = Formules.W_aux_gen(P_H_aux_gen_E, t_iMonth, P_H_aux_gen_spec, P_H_aux_sol, P_gen_ctr, q_t, Trace);
            }

            Hulpenergie += h;
            if (IsPreferent)
            {
              mResultaat.Verwarming.W_H_aux_gen_pref[iMonth - 1] += h;
            }
            else
            {
              mResultaat.Verwarming.W_H_aux_gen_npref1[iMonth - 1] += h;
            }
            mResultaat.Verwarming.W_H_aux_gen_npref2[iMonth - 1] += 0;
            mResultaat.Verwarming.W_H_aux_sol[iMonth - 1] += 0;
            W_H_aux_mi[iMonth - 1] += h;
            HE_Result.W_H_aux_gen[iMonth - 1] = h;
          }
        }
      }
      return Hulpenergie;
    }

    /// <summary>
    /// Returns the yearly circulation pump energy of a distribution system and adds each month into
    /// mResultaat and W_H_aux_mi. It uses a main pump power of at least 70, an optional additional
    /// pump power of at least 50, and running times reduced by pump control.
    /// </summary>
    private double BepaalHulpenergieVerwarmingDistributie(
      Guid DistributieId, 
      VerwarmingssysteemEnum Systeem, 
      VerwarmingstoestelEnum Toestel, 
      List<WarmteAfgifteEnum> Afgiftes, 
      double P_em, 
      bool Woningbouw, 
      List<double> A_g_zone, 
      List<double> Q_dis_nren, 
      double[] W_H_aux_mi,
      EPGResultaatVerwarmingSysteem SysteemResult,
      RegelgevingTrace Trace)
    {
      double Hulpenergie = 0.0;
      Guid HoofdCirculatiePomp = Guid.Empty;
      Guid AanvullendeCirculatiePomp = Guid.Empty;

      if (mBestaandeBouw == false || 
            // Energielabel is een uitzondering: Altijd rekenen zoals nieuwbouw (waarbij bij elk ander ToestelType als pomp wordt gerekend).
            Toestel == VerwarmingstoestelEnum.CA_Ketel ||
            Toestel == VerwarmingstoestelEnum.RegeneratiefCacLabel ||
            //     Alle ruimteverwarmers
            Afgiftes.Contains(Regelgeving.NEN7120Data.WarmteAfgifteEnum.InfraroodElektrisch) ||
            Afgiftes.Contains(Regelgeving.NEN7120Data.WarmteAfgifteEnum.InfraroodGas) ||
            Afgiftes.Contains(Regelgeving.NEN7120Data.WarmteAfgifteEnum.ElektrischeDirecteVoorstraling) ||
            Afgiftes.Contains(Regelgeving.NEN7120Data.WarmteAfgifteEnum.GasVoorstraling))
      {
        // In existing buildings without these device or emitter types, no pump ids are fetched,
        // and both pumps stay Guid.Empty.
        RegelgevingDataExtractor.BepaalCirculatiePompIds(Gebouwmodel, DistributieId, out HoofdCirculatiePomp, out AanvullendeCirculatiePomp);
      }

      // The main pump power is the larger of 70 and the area-based formula with factor 0.25.
      // Example: a formula result of 40 becomes 70.
      double PAuxPu = Math.Max(70, Formules.P_aux_pu_hd(0.25, A_g_zone, Trace));
      double PAuxPuw = 0;
      bool HoofdPompRegeling = false;
      bool AanvullendePompRegeling = false;
      if(mBestaandeBouw)
      {
        // In existing buildings control is assumed whenever the device differs from the enum's
        // default value. No pump lookup is involved.
        if (Toestel != default(VerwarmingstoestelEnum))
        { 
          // Met pompregeling. 
          HoofdPompRegeling = true;
        }
      }
      else
      {
        // In new buildings control is read from the main pump, or from the distribution itself
        // when no main pump was found.
        if(HoofdCirculatiePomp != Guid.Empty)
        {
          HoofdPompRegeling = this.HeeftPompregeling(HoofdCirculatiePomp);
        }
        else // EPG-4419
        {
          HoofdPompRegeling = this.HeeftPompregeling(DistributieId);
        }
        // Only a present additional pump gets a power. Otherwise PAuxPuw stays 0.
        if (AanvullendeCirculatiePomp != Guid.Empty)
        {
          AanvullendePompRegeling = this.HeeftPompregeling(AanvullendeCirculatiePomp);
          PAuxPuw = Math.Max(50, Formules.P_aux_pu_ad(1.0, A_g_zone, Trace));
        }
      }
      // The calculation counts as individual when residential and the type is neither Individueel
      // nor MeerdereCV. Otherwise it counts as individual only when the distribution's "type" is
      // exactly "hulpenergie individueel".
      bool Individueel = (Woningbouw && Systeem != VerwarmingssysteemEnum.Individueel && Systeem != VerwarmingssysteemEnum.MeerdereCV);
      if(Individueel == false)
      {
        string AfgifteType = string.Empty;
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, DistributieId, "type", out AfgifteType);
        Individueel = (AfgifteType == "hulpenergie individueel");
      }

      for (int iMonth = 1; iMonth <= 12; iMonth++)
      {
        double ti = Tabel21_1.t(iMonth);

        // hulppompenergie mengventielcircuit en hoofdleiding
        double WpuD = ti;
        // Without control the pump runs the whole month. Controlled individual systems use a
        // demand-based running time, which is 0 when P_em is 0. Controlled non-individual systems
        // run half the month.
        if (HoofdPompRegeling)
        {
          if(Individueel)
          {
            WpuD = 0;
            if (P_em > 0)
            {
              WpuD = Formules.t_aux_pu_hd(Q_dis_nren[iMonth - 1], P_em, ti, Trace);
            }
          }
          else
          {
            WpuD = ti * 0.5;
          }
        }

        // hulppompenergie wtw aftakleiding
        double WpuW = ti;
        // The additional circuit runs the full month unless its pump has control, which gives 0.3
        // of the month length.
        if (AanvullendeCirculatiePomp != Guid.Empty)
        {
          if (AanvullendePompRegeling)
          {
            WpuW = ti * 0.3;
          }
        }

        // maandenergie hulppompenergie emissie en distributie verwarming
        double whh = Formules.W_aux_ngen(PAuxPu, WpuD, PAuxPuw, WpuW, Trace);

        Hulpenergie += whh;
        mResultaat.Verwarming.W_H_aux_ngen[iMonth - 1] += whh;
        W_H_aux_mi[iMonth - 1] += whh;
      }

      // The main pump is reported as present when one was found or when control was assumed, as
      // happens for existing buildings.
      SysteemResult.HoofdCirculatiePomp = HoofdPompRegeling || HoofdCirculatiePomp != Guid.Empty;
      SysteemResult.PompRegelingHoofdPomp = HoofdPompRegeling;
      SysteemResult.AanvullendeCirculatiePomp = AanvullendeCirculatiePomp != Guid.Empty;
      SysteemResult.PompRegelingAanvullendePomp = AanvullendePompRegeling;

      return Hulpenergie; 
    }

    /// <summary>
    /// Returns 0.0 for any system. The solar auxiliary term added per system is therefore zero.
    /// </summary>
    private double BepaalHulpenergieVerwarmingZon(Guid SysteemId)
    {
      double Hulpenergie = 0.0;
      return Hulpenergie;
    }
  }
}
