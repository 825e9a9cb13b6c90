/*
 * Checks whether a building meets the energy performance requirement and reports the outcome.
 * VoldoetEPC drives the calculation: it resets the per-run fields, reads the climate data,
 * collects the calculation zones, and sums usable and loss areas per usage function into a
 * residential group and a non-residential group. It then compares the computed total energy use
 * with the sum of both groups' allowable energy use. The result, the areas and the validation
 * messages are kept in fields such as mResultaat, mOpmerkingen, mAgWoon and mAgUtiliteit. The
 * other public getters only read mResultaat, so they return zeros or "onbekend" until a
 * calculation has run.
 */
using System;
using System.Collections.Generic;
using DBBCommon;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using Regelgeving;
using Regelgeving.Bouwbesluit;
using Regelgeving.EzieData;
using Regelgeving.ISSO51;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;
using Regelgeving.Ventilatie;
using System.Linq;

namespace Regelgeving.NEN7120
{

	public partial class Berekening
	{
		/// <summary>
		/// Returns true only when total characteristic energy use divided by the combined allowable
		/// use is at most 1 and the allowable use is positive. Every message gathered in
		/// mOpmerkingen is copied into Opmerkingen, including on the early return after zone
		/// collection fails.
		/// </summary>
		public bool VoldoetEPC(Boolean Uitgebreid, RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
		{
			// Stays false on the early return, when no usage functions exist, and when the
			// allowable energy use cannot be determined.
			Boolean bVoldoetEPC = false;

			// These fields are reset on every call so that a repeated calculation does not carry
			// over results, messages or flags from the previous run.
			mBestaandeBouw = false;
			mUitgebreid = Uitgebreid;
			Opmerkingen = new RegelgevingValidatie();
			mOpmerkingen = new RegelgevingValidatie();
			mResultaat = new EPGResultaat();
			// Certificates are only collected when a report is requested; otherwise the list stays
			// null.
			mCertificaten = null;
			if (Rapport != null)
				mCertificaten = new List<string>();

			// The Formules calls below receive this trace, and the step-by-step chapter at the end
			// of the method only runs when it is non-null.
			RegelgevingTrace trace = null;
			mHeeftGemeenschappelijk = HeeftGemeenschappelijkeFunctie();

			mGebruikteDakvlakken = new Dictionary<Guid, double>();

			// The climate file and station are set and read before zones are collected and
			// calculated, because those steps run after this point.
			mKlimaatData.Bestandsnaam = mKlimaatBestand;
			mKlimaatData.Stationnummer = mKlimaatStation;
			mKlimaatData.Inlezen();

			if (mNEN1068_2012 == false)
				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "LET OP: Er wordt gerekend volgens NEN1068:2001!", GeefEpgNaam(true), EPCNAAM, null, " ", " "));

			// Any version above 0 selects the 2015 rules; BepaalEpcEis and BepaalCEpc split on the
			// same boundary with Versie7120 < 1.
			if (mVersie7120 > 0)
				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "Er wordt gerekend volgens de eisen vanaf 1 januari 2015", GeefEpgNaam(true), EPCNAAM, null, " ", " "));

			// On failure the version warnings and any zone messages gathered so far are still
			// handed back before returning false.
			if (VerzamelGegevensRekenzones(trace) == false)
			{
				Opmerkingen.Items.AddRange(mOpmerkingen.Items);
				return bVoldoetEPC;
			}

			// The collected starting points are only gathered when a report is requested; the out
			// value is not used further in this method.
			if (Rapport != null)
			{
				CYMELIA.RegelgevingDienst.RegelgevingEpgUitgangspunten rekenUitgangspunten;
				VerzamelUitgangspunten(out rekenUitgangspunten, 1);
			}

			// Each triple of lists is parallel: index i of the area, EPC and requirement lists
			// describes the same usage function, and CEPC_EPCreq combines them.
			List<double> VloerOppAll = new List<double>();
			List<double> EpcVloerOppAll = new List<double>();
			List<double> EpcreqVloerOppAll = new List<double>();


			List<double> VloerOppWoon = new List<double>();
			List<double> EpcVloerOppWoon = new List<double>();
			List<double> EpcreqVloerOppWoon = new List<double>();

			// AG sums usable floor area and AL sums loss area, kept separately for the residential
			// and non-residential groups.
			double AGUtil = 0;
			double ALUtil = 0;
			double AGWoon = 0;
			double ALWoon = 0;

			double Epc_req = 0;
			double Epc_req_woon = 0;

			List<GebruiksfunctieEnum> gebrFuncties = GeefGebruikteFuncties();
            
			if (gebrFuncties.Count > 0)
			{
				foreach (GebruiksfunctieEnum gebrFunctie in gebrFuncties)
				{
					// A communal function adds only its loss area, to the non-residential total;
					// it has no EPC values of its own.
					if (gebrFunctie == GebruiksfunctieEnum.Gemeenschappelijk)
					{
						double OppWoon = 0;
						double OppUtil = 0;

						BepaalOppervlaktes(gebrFunctie, out OppWoon, out OppUtil);
						ALUtil += OppUtil;
					}
					else if (gebrFunctie != GebruiksfunctieEnum.Onbekend)
					{
						double Epc = BepaalCEpc(gebrFunctie, mVersie7120);
						double Epc_eis = BepaalEpcEis(gebrFunctie, mVersie7120);

						// A negative result from either table lookup drops the function
						// completely, so its areas are counted nowhere.
						if ((Epc >= 0) && (Epc_eis >= 0))
						{
							double OppWoon = 0;
							double OppUtil = 0;

							BepaalOppervlaktes(gebrFunctie, out OppWoon, out OppUtil);

							if (HoortBijWoningbouw(gebrFunctie))
							{
								AGWoon += OppWoon;
								VloerOppWoon.Add(OppWoon);
								EpcVloerOppWoon.Add(Epc);
								EpcreqVloerOppWoon.Add(Epc_eis);
								ALWoon += OppUtil;
							}
							else
							{
								AGUtil += OppWoon;
								VloerOppAll.Add(OppWoon);
								EpcVloerOppAll.Add(Epc);
								EpcreqVloerOppAll.Add(Epc_eis);
								ALUtil += OppUtil;
							}
						}
					}
				}

				// Stored for BepaalBengIndicatoren, which checks for a purely residential building
				// with these fields.
				mAgWoon = AGWoon;
				mAgUtiliteit = AGUtil;
				mResultaat.Gebruiksoppervlakte = AGWoon + AGUtil;
				mResultaat.Verliesoppervlakte = ALWoon + ALUtil;

				BerekenRekenzones(trace);

				
				Epc_req = Formules.CEPC_EPCreq(VloerOppAll, EpcVloerOppAll, EpcreqVloerOppAll, trace);

				// 310 and the 2000 cap apply to the non-residential call. Example: ALUtil 2500
				// gives Aldek 2000, while the unchanged ALUtil is still reported as loss area.
				double A_g_tot = 310;
				double Aldek = ALUtil;
				if (Aldek > 2000)
					Aldek = 2000;

				double E_P_adm_tot_nb = Formules.E_P_adm_tot_nb(A_g_tot, AGUtil, 85, Aldek, 0, 0, Epc_req, trace);

				Epc_req_woon = Formules.CEPC_EPCreq(VloerOppWoon, EpcVloerOppWoon, EpcreqVloerOppWoon, trace);
				
				// A_g_tot switches from 310 to 160 and A_ls from 9000 to 19500 only when the
				// average usable area per unit is below 70. Example: 3 units with AGWoon 180 gives
				// 60, so the switch applies. With n at 0 the average is not computed and the
				// defaults stay.
				int n = BepaalAantalWoningbouwEenheden();
				double A_ls = 9000;
				if (n > 0)
				{
					if (AGWoon / n < 70)
					{
						A_g_tot = 160;
						A_ls = 19500;
					}
				}

				double E_P_adm_tot_nb_woon = Formules.E_P_adm_tot_nb(A_g_tot, AGWoon, 85, ALWoon, A_ls, n, Epc_req_woon, trace);

				// The building's allowable use is the plain sum of the non-residential and
				// residential allowances.
				double E_P_adm_tot_nb_gebouw = E_P_adm_tot_nb + E_P_adm_tot_nb_woon;

                double E_P_tot = BepaalTotaalEnergiegebruik(true, trace, 1);

				mResultaat.Toelaatbar = E_P_adm_tot_nb_gebouw;
				mResultaat.Totaal = E_P_tot;

				// The guard keeps the ratio below from dividing by zero or by a negative
				// allowance. Example: E_P_tot 900 against 1000 gives 0.9, which passes.
				if (E_P_adm_tot_nb_gebouw > 0)
				{
					bVoldoetEPC = (E_P_tot / E_P_adm_tot_nb_gebouw <= 1);

					mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Karakteristiek energiegebruik, E;P;tot", GeefEpgNaam(true), EPNAAM, null, " ", E_P_tot.ToString(0), TOTAALNAAM));
					mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Toelaatbaar energiegebruik, E;P;adm;tot;nb", GeefEpgNaam(true), EPNAAM, null, " ", E_P_adm_tot_nb_gebouw.ToString(0), TOTAALNAAM));

					// With one usage function the outcome is expressed as an EPC through EPC_usi
					// against that function's requirement. It is shown rounded up to 3 and to 2
					// decimals, and the 2-decimal value is stored.
					if (gebrFuncties.Count == 1)
					{
						double EPC_eis = BepaalEpcEis(gebrFuncties[0], mVersie7120);
						double EPC_eis_value = Formules.EPC_usi(E_P_tot, E_P_adm_tot_nb_gebouw, EPC_eis, trace);
						string functie = gebrFuncties[0].ToStringNL();

						mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "EPC", GeefEpgNaam(true), EPCNAAM, null, EPC_eis.ToString(2), EPC_eis_value.AfrondenNaarBovenMetTolerantie(3, cTolerantie).ToString(3), functie, cArtikelNr));
						mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "EPC", GeefEpgNaam(true), EPCNAAM, null, EPC_eis.ToString(2), EPC_eis_value.AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2), functie, cArtikelNr));

						if (bVoldoetEPC == false)
							mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "De EPC voldoet niet aan de eis uit het Bouwbesluit", GeefEpgNaam(true), EPCNAAM, null, EPC_eis.ToString(2), EPC_eis_value.AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2), functie, cArtikelNr));

						mResultaat.EPC = EPC_eis_value.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
						mResultaat.EPCeis = EPC_eis;
						mResultaat.EPCfunctie = functie;
					}
					else
					{
                        // With several functions the ratio itself is reported and stored, against
                        // a fixed requirement of 1.
                        mResultaat.EPC = (E_P_tot / E_P_adm_tot_nb_gebouw).AfrondenNaarBovenMetTolerantie(2, cTolerantie);
 						mResultaat.EPCeis = 1;

						if (bVoldoetEPC == false)
							mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "E;P;tot / E;P;adm;tot;nb voldoet niet aan de eis uit het Bouwbesluit", GeefEpgNaam(true), EPNAAM, null, mResultaat.EPCeis, mResultaat.EPC, TOTAALNAAM, cArtikelNr));

						mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "E;P;tot / E;P;adm;tot;nb", GeefEpgNaam(true), EPNAAM, null, mResultaat.EPCeis, mResultaat.EPC, TOTAALNAAM, cArtikelNr));
					}
				}
				else
				{
					// Reached when the summed allowance is zero or negative; the method then
					// returns false.
					mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Het toelaatbare karakteristieke energiegebruik kan niet bepaald worden", GeefEpgNaam(true), EPNAAM, null, " ", " ", TOTAALNAAM));
				}

				double ag_all = AGWoon + AGUtil;

				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, " ", " ", " ", null, " ", " ", " "));
				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "INFORMATIEF", " ", " ", null, " ", " ", " "));
				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Gebruiksoppervlakte, Ag [m²]", GeefEpgNaam(true), EPNAAM, null, " ", ag_all.ToStringOpp(), TOTAALNAAM));
				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Verliesoppervlakte, Als [m²]", GeefEpgNaam(true), EPNAAM, null, " ", (ALWoon + ALUtil).ToStringOpp(), TOTAALNAAM));

				double CO2Aardgas;
				double CO2Elektriciteit;
				double CO2ExterneWarmte;

				// Uses the three-carrier overload, which leaves out non-EP electricity use.
				double CO2tot = BepaalCO2emissie(out CO2Aardgas, out CO2Elektriciteit, out CO2ExterneWarmte);
				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Totale CO2-uitstoot [kg/jaar]", GeefEpgNaam(true), EPNAAM, null, " ", CO2tot.ToString("f0"), TOTAALNAAM));

				// BENG indicators are only reported for a building with residential usable area
				// and no non-residential usable area.
				if (ag_all > 0 && AGUtil <= 0)
				{
					double Beng1 = 0;
					double Beng2 = 0;
					double Beng3 = 0;
					if (BepaalBengIndicatoren(out Beng1, out Beng2, out Beng3, trace))
					{
						mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Energiebehoefte gebouw [kWh/m²]", BENGNAAM, BENG1NAAM, null, " ", Beng1.ToString("f2"), TOTAALNAAM));
						mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Primair energiegebruik [kWh/m²]", BENGNAAM, BENG2NAAM, null, " ", Beng2.ToString("f2"), TOTAALNAAM));
						mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Aandeel hernieuwbare energie [%]", BENGNAAM, BENG3NAAM, null, " ", Beng3.ToString("f0"), TOTAALNAAM));
					}
				}

			}
			else
			{
				mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Er zijn geen gebruiksfuncties aangegeven", GeefEpgNaam(true), EPNAAM, null, " ", " "));
			}

			Opmerkingen.Items.AddRange(mOpmerkingen.Items);

			// The report body is written before the certificates collected during the run are
			// added to it.
			if ((Rapport != null) && (mEzie == false))
			{
				MaakRapportEPG(Rapport);
				Rapport.VoegCertificatenToe(mCertificaten);
			}

			// Each trace item becomes one table row with its description, formula input and
			// result.
			if ((trace != null) && (Rapport != null))
			{
				Rapport.NieuwHoofdstuk("EPG berekening stap voor stap");
				Rapport.LegeRegel();
				List<string> kolomopmaak = new List<string>();
				kolomopmaak.Add("Omschrijving");
				kolomopmaak.Add("Formule");
				kolomopmaak.Add("Uitkomst");
				Rapport.NieuweTabel("EPG formuleresultaten", kolomopmaak);
				for (int x = 0; x < trace.Items.Count; x++)
				{
					List<string> data = new List<string>();
					data.Add(trace.Items[x].Omschrijving);
					data.Add(trace.Items[x].Invoer);
					data.Add(trace.Items[x].Uitvoer);

					Rapport.NieuweTabelRij(data, 0);
				}
				Rapport.SluitTabel();
				Rapport.LegeRegel();
				Rapport.TekstRegel("== einde ==");
			}

			return bVoldoetEPC;
		}

		/// <summary>
		/// Returns true when any usage function of the building is communal. An empty GebouwId
		/// gives false without querying the model.
		/// </summary>
		private Boolean HeeftGemeenschappelijkeFunctie()
		{
			Boolean heeftGemeenschappelijk = false;

			if (GebouwId != Guid.Empty)
			{
				foreach (Guid gebruiksfunctieId in RegelgevingDataExtractor.GeefGebruiksfuncties(Gebouwmodel, GebouwId))
				{
					if (RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, gebruiksfunctieId) == GebruiksfunctieEnum.Gemeenschappelijk)
						heeftGemeenschappelijk = true;
				}
			}
			return heeftGemeenschappelijk;
		}

		/// <summary>
		/// Needs the results of a prior VoldoetEPC run. It returns false with all three outputs at
		/// 0 unless the building is purely residential. Beng1 is computed from heating and cooling
		/// need per usable area. Beng2 is primary energy corrected for own use and surplus of
		/// produced electricity. Beng3 is the renewable share measured against Beng2.
		/// </summary>
		public Boolean BepaalBengIndicatoren(out double Beng1, out double Beng2, out double Beng3, RegelgevingTrace Trace = null)
		{
			Beng1 = 0;
			Beng2 = 0;
			Beng3 = 0;

			double ag = mAgWoon;
			if ((ag > 0) && (mAgUtiliteit <= 0))
			{
				double QHnd = mResultaat.Verwarming.Q_H_nd.Sum();
				// The useful heat and both building-usage terms are passed to Beng1 as 0.
				double QHu = 0;
				double QCnd = mResultaat.Koeling.Q_C_nd.Sum();
				double tQHbu = 0;
				double tQCbu = 0;

				Beng1 = Formules.Beng1(QHnd, QHu, QCnd, tQHbu, tQCbu, ag, Trace);

				double EPH = mResultaat.Verwarming.E_P_H;
				double EPW = mResultaat.Tapwater.E_P_W;
				double EPC = mResultaat.Koeling.E_P_C + mResultaat.Koeling.E_P_SC;
				double EPV = mResultaat.Ventilatie.E_P_V;

				// The heating, tap water and cooling arrays are indexed by the carrier's fixed
				// Index(). Auxiliary energy is instead indexed by the position of electricity in
				// its own Energiedrager list.
				double f_P_del_el = Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit);
				int index = mResultaat.Hulpenergie.Energiedrager.IndexOf(EnergiedragerEnum.Elektriciteit);
				double E_P_H_el = Formules.E_P_del(mResultaat.Verwarming.E_H[EnergiedragerEnum.Elektriciteit.Index()] + mResultaat.Hulpenergie.W_H_aux[index], f_P_del_el, Trace);
				double E_P_W_el = Formules.E_P_del(mResultaat.Tapwater.E_W[EnergiedragerEnum.Elektriciteit.Index()] + mResultaat.Hulpenergie.W_W_aux[index], f_P_del_el, Trace);
				double E_P_C_el = Formules.E_P_del(mResultaat.Koeling.E_C[EnergiedragerEnum.Elektriciteit.Index()] + mResultaat.Koeling.E_SC[EnergiedragerEnum.Elektriciteit.Index()] + mResultaat.Hulpenergie.W_C_aux[index], f_P_del_el, Trace);
				// Ventilation is taken directly as a primary value, so it is not passed through
				// E_P_del like the other uses.
				double E_P_V_el = mResultaat.Ventilatie.E_P_V;
				double EP_exp_el = mResultaat.Productie.EP_exp_el;
				double E_P_pr_us_el = Formules.E_P_del(mResultaat.Productie.E_pr_us_el, f_P_del_el, Trace);
				// The sum of primary own-use production and primary export is divided by 3.6
				// before being split into own use and surplus.
				double E_onttr_us = (E_P_pr_us_el + EP_exp_el) / 3.6;
				double E_us = Formules.ProductieEigenGebruik(E_P_H_el, E_P_W_el, E_P_C_el, E_P_V_el, E_onttr_us, Trace);
				double E_ov = Formules.ProductieOverschot(EP_exp_el, E_P_pr_us_el, E_us, Trace);

				Beng2 = Formules.Beng2(EPH, EPW, EPC, EPV, ag, E_us, E_ov, Trace);

				double f_P_exp_el = Tabel5_4.f_P_exp(EnergiedragerEnum.Elektriciteit);
				// Combines own-use production converted back by the delivery factor with export
				// converted by the export factor, minus the non-renewable part of own-use
				// production.
				double eta_H_OPWt_ALL = E_P_pr_us_el / f_P_del_el + EP_exp_el / f_P_exp_el - mResultaat.Productie.E_pr_us_el_nren;

				double Q_H_ndu = 0;
				double Q_H_aux_nren_an = 0;
				// Per heating system only the first non-additional generator counts. It
				// contributes only when it is an outdoor-air or ground/water heat pump whose
				// source is neither Geen nor Rendement, and its efficiency is positive.
				foreach (EPGResultaatVerwarmingSysteem systeem in mResultaat.Verwarming.Systemen)
				{
					EPGResultaatVerwarmingOpwekker opwekker = systeem.Opwekkers.FirstOrDefault(x => x.AdditioneelToestel == false);
					if (opwekker != null)
					{
						if ((opwekker.ToestelType == VerwarmingstoestelEnum.WarmtePompBuitenlucht) || (opwekker.ToestelType == VerwarmingstoestelEnum.WarmtePompBodemWater))
						{
							if ((opwekker.WarmtepompBron != WarmtepompTypeEnum.Geen) && (opwekker.WarmtepompBron != WarmtepompTypeEnum.Rendement))
							{
								double et_opw = opwekker.Opwekkingsrendement;
								if (et_opw > 0)
								{
									// The system's non-renewable distributed heat is scaled by the
									// fraction of energy this generator supplies.
									double Q_Hd_nren = systeem.Q_dis_nren_an * opwekker.Energiefractie; 
									Q_H_aux_nren_an += Formules.OpwekkingNietDuurzaam(Q_Hd_nren, et_opw, Trace);
									Q_H_ndu += systeem.Q_ren_an;
								}
							}
						}
					}					
				}

				double Q_W_del_nd = 0;
				foreach (EPGResultaatTapwaterSysteem systeem in mResultaat.Tapwater.Systemen)
				{
					EPGResultaatTapwaterOpwekker opwekker = systeem.Opwekkers.FirstOrDefault(x => x.AdditioneelToestel == false);
					// Only a first non-additional tap water generator with Toestelnummer 12 and a
					// positive efficiency contributes.
					if ((opwekker != null) && (opwekker.Toestelnummer == 12))
					{
						double et_opw = opwekker.Opwekkingsrendement;
						if (et_opw > 0)
						{
							double Q_Wd_nren = systeem.Q_W_dis_nren;
							Q_W_del_nd += Formules.OpwekkingNietDuurzaam(Q_Wd_nren, et_opw, Trace);
						}
					}
				}

				double Q_W_sol = mResultaat.Tapwater.Q_W_sol.Sum();
				double Eh_ren_b = Formules.BrutoHernieuwbareEnergie(eta_H_OPWt_ALL, Q_H_aux_nren_an, Q_W_del_nd, Q_W_sol, Q_H_ndu, ag, Trace);
				// The renewable share is taken relative to Beng2 rather than to the building's
				// total primary energy.
				double EP_tot = Beng2;

				Beng3 = Formules.Beng3(Eh_ren_b, EP_tot, Trace);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Versie7120 below 1 reads the older table 5.1; any higher value reads the 2015 table.
		/// </summary>
		public static double BepaalEpcEis(GebruiksfunctieEnum Gebruiksfunctie, int Versie7120)
		{
			if (Versie7120 < 1)
				return Tabel5_1.EPC_req_nb(Gebruiksfunctie);

			return Tabel5_1_2015.EPC_req_nb(Gebruiksfunctie);
		}

		public static double BepaalCEpc(GebruiksfunctieEnum Gebruiksfunctie, int Versie7120)
		{
			if (Versie7120 < 1)
				return Tabel5_1.C_EPC(Gebruiksfunctie);

			return Tabel5_1_2015.C_EPC(Gebruiksfunctie);
		}

		/// <summary>
		/// Returns the stored EPC. Gas is the carrier value divided by 35.17, electricity is
		/// divided by the delivery factor and then by 3.6, and external heat is divided by 1000.
		/// All outputs stay 0 when no result exists.
		/// </summary>
		public double GeefEPC(out double TotaalVerbruik, out double VerbruikGas, out double VerbruikElektra, out double VerbruikWarmte, out double CO2totaal)
		{
			TotaalVerbruik = 0;
			VerbruikGas = 0;
			VerbruikElektra = 0;
			VerbruikWarmte = 0;
			CO2totaal = 0;

			double epc = 0;
            
            if (mResultaat != null)
            {
				TotaalVerbruik = mResultaat.Totaal;
				VerbruikGas = mResultaat.EP_tot_ci[EnergiedragerEnum.Gas.Index()] / 35.17;
				VerbruikElektra = mResultaat.EP_tot_ci[EnergiedragerEnum.Elektriciteit.Index()] / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) / 3.6;
				VerbruikWarmte = mResultaat.EP_tot_ci[EnergiedragerEnum.ExterneWarmteLevering.Index()] / 1000.0;

				double CO2Aardgas;
				double CO2Elektriciteit;
				double CO2ExterneWarmte;
				// Only the CO2 total is passed out; the per-carrier parts are discarded.
				CO2totaal = BepaalCO2emissie(out CO2Aardgas, out CO2Elektriciteit, out CO2ExterneWarmte);
				epc = mResultaat.EPC;
            }
            return epc;
        }

		/// <summary>
		/// Splits the building totals over usage functions in proportion to usable area. Example:
		/// 120 m² of 400 m² gives a share of 0.3, so each value for that function is 30% of the
		/// total. Functions without usable area are left out.
		/// </summary>
		public double GeefOpgesplitstVerbruik(out List<string> Gebruiksfuncties, out List<double> TotaalVerbruik, out List<double> VerbruikGas, out List<double> VerbruikElektra, out List<double> VerbruikWarmte, out List<double> CO2totaal)
		{
			Gebruiksfuncties = new List<string>();
			TotaalVerbruik = new List<double>();
			VerbruikGas = new List<double>();
			VerbruikElektra = new List<double>();
			VerbruikWarmte = new List<double>();
			CO2totaal = new List<double>();

			double epc = 0;

			if (mResultaat != null)
			{
				double TotaalVerbruikAll = mResultaat.Totaal;
				double VerbruikGasAll = mResultaat.EP_tot_ci[EnergiedragerEnum.Gas.Index()] / 35.17;
				double VerbruikElektraAll = mResultaat.EP_tot_ci[EnergiedragerEnum.Elektriciteit.Index()] / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) / 3.6;
				double VerbruikWarmteAll = mResultaat.EP_tot_ci[EnergiedragerEnum.ExterneWarmteLevering.Index()] / 1000.0;

				double CO2Aardgas;
				double CO2Elektriciteit;
				double CO2ExterneWarmte;
				double CO2totaalAll = BepaalCO2emissie(out CO2Aardgas, out CO2Elektriciteit, out CO2ExterneWarmte);
				epc = mResultaat.EPC;
                

                List<GebruiksfunctieEnum> gebrFuncties = GeefGebruikteFuncties();

                foreach (GebruiksfunctieEnum gebrFunctie in gebrFuncties)
				{
					double OppWoon, OppUtil;
					BepaalOppervlaktes(gebrFunctie, out OppWoon, out OppUtil);
					if (OppWoon > 0)
					{
						// The denominator is the usable area stored by VoldoetEPC, which excludes
						// functions skipped there.
						double deel = OppWoon / mResultaat.Gebruiksoppervlakte;
						Gebruiksfuncties.Add(gebrFunctie.ToStringNL());
						TotaalVerbruik.Add(deel * TotaalVerbruikAll);
						VerbruikGas.Add(deel * VerbruikGasAll);
						VerbruikElektra.Add(deel * VerbruikElektraAll);
						VerbruikWarmte.Add(deel * VerbruikWarmteAll);
						CO2totaal.Add(deel * CO2totaalAll);
					}
				}
			}
			return epc;
		}

		/// <summary>
		/// Collects zones first when none are loaded, so this can be called without a prior
		/// calculation. The three lists stay parallel and include only functions with usable area.
		/// </summary>
		public void BepaalGebruiksfunctieOppervlaktes(out List<string> Gebruiksfuncties, out List<double> Gebruiksoppervlaktes, out List<double> Verliesoppervlaktes)
		{
			Gebruiksfuncties = new List<string>();
			Gebruiksoppervlaktes = new List<double>();
			Verliesoppervlaktes = new List<double>();

			if (mRekenzones.Count <= 0)
				VerzamelGegevensRekenzones(null);

			List<GebruiksfunctieEnum> gebrFuncties = GeefGebruikteFuncties();

			foreach (GebruiksfunctieEnum gebrFunctie in gebrFuncties)
			{
				double OppWoon, OppUtil;
				BepaalOppervlaktes(gebrFunctie, out OppWoon, out OppUtil);
				if (OppWoon > 0)
				{
					Gebruiksfuncties.Add(gebrFunctie.ToStringNL());
					Gebruiksoppervlaktes.Add(OppWoon);
					Verliesoppervlaktes.Add(OppUtil);
				}
			}
		}

		/// <summary>
		/// Converts EP and non-EP electricity production with the same delivery factor and 3.6
		/// divisor used for consumption, and returns their sum.
		/// </summary>
		public double GeefProductieElektriciteit(out double ProductieEPG, out double ProductieNietEPG)
		{
			ProductieEPG = 0;
			ProductieNietEPG = 0;

			double opgewVertruik = 0;
            
			if (mResultaat != null)
			{
                ProductieEPG = mResultaat.Productie.EP_pr_EP_el / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) / 3.6;
				ProductieNietEPG = mResultaat.Productie.EP_pr_nEP_el / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) / 3.6;
				opgewVertruik = ProductieEPG + ProductieNietEPG;
			}
			return opgewVertruik;
		}

        /// <summary>
        /// Electricity here adds non-EP use and subtracts non-EP production before conversion. The
        /// label class comes from the stored EPC, and "onbekend" is returned when no result exists.
        /// </summary>
        public string BepaalEnergielabel(out double EPC, out double EPtot, out double Aardgas, out double Elektriciteit, out double CO2tot)
		{
            string labelstr = "onbekend";
			EPC = 0;
			EPtot = 0;
			Aardgas = 0;
			Elektriciteit = 0;
			CO2tot = 0;

			if (mResultaat != null)
			{
				EPC = mResultaat.EPC;
				EPtot = mResultaat.Totaal;
				Aardgas = mResultaat.EP_tot_ci[EnergiedragerEnum.Gas.Index()] / 35.17;
				Elektriciteit = (mResultaat.EP_tot_ci[EnergiedragerEnum.Elektriciteit.Index()] + mResultaat.E_nEPus_el - mResultaat.Productie.EP_pr_nEP_el) / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) / 3.6;

				double CO2Aardgas;
				double CO2Elektriciteit;
				double CO2Elektriciteit_nEP;
				double CO2ExterneWarmte;
				CO2tot = BepaalCO2emissie(out CO2Aardgas, out CO2Elektriciteit, out CO2Elektriciteit_nEP, out CO2ExterneWarmte);
				labelstr = TabelEnergielabel.LabelKlasseIndicatief(EPC);
			}
			return labelstr;
        }

        public string BepaalEnergielabelNV(double EI)
        {
            return TabelEnergielabel.LabelKlasseNV(EI);
        }

        /// <summary>
        /// The out value is created up front, so callers receive an empty object when zone
        /// collection fails and false is returned.
        /// </summary>
        public Boolean BepaalUitgangspunten(out CYMELIA.RegelgevingDienst.RegelgevingEpgUitgangspunten Uitgangspunten)
		{
			Uitgangspunten = new EpgUitgangspunten();
			if (VerzamelGegevensRekenzones(null))
			{
				VerzamelUitgangspunten(out Uitgangspunten, 1);
				return true;
			}
			return false;
		}


        /// <summary>
        /// Multiplies each carrier's stored primary value by that carrier's CO2 factor. Without a
        /// result all parts and the total are 0.
        /// </summary>
        private double BepaalCO2emissie(out double CO2Aardgas, out double CO2Elektriciteit, out double CO2ExterneWarmte)
        {
			CO2Aardgas = 0;
			CO2Elektriciteit = 0;
			CO2ExterneWarmte = 0;

			if (mResultaat != null)
			{
				CO2Aardgas = mResultaat.EP_tot_ci[EnergiedragerEnum.Gas.Index()] * Tabel5_5.K_CO2(EnergiedragerEnum.Gas);
				CO2Elektriciteit = mResultaat.EP_tot_ci[EnergiedragerEnum.Elektriciteit.Index()] * Tabel5_5.K_CO2(EnergiedragerEnum.Elektriciteit);
				CO2ExterneWarmte = mResultaat.EP_tot_ci[EnergiedragerEnum.ExterneWarmteLevering.Index()] * Tabel5_5.K_CO2(EnergiedragerEnum.ExterneWarmteLevering);
			}
			return CO2Aardgas + CO2Elektriciteit + CO2ExterneWarmte;
		}

		/// <summary>
		/// Same as the three-carrier version, plus non-EP electricity use at the electricity CO2
		/// factor.
		/// </summary>
		private double BepaalCO2emissie(out double CO2Aardgas, out double CO2Elektriciteit, out double CO2Elektriciteit_nEP, out double CO2ExterneWarmte)
		{
			CO2Aardgas = 0;
			CO2Elektriciteit = 0;
			CO2Elektriciteit_nEP = 0;
			CO2ExterneWarmte = 0;

			if (mResultaat != null)
			{
				CO2Aardgas = mResultaat.EP_tot_ci[EnergiedragerEnum.Gas.Index()] * Tabel5_5.K_CO2(EnergiedragerEnum.Gas);
				CO2Elektriciteit = mResultaat.EP_tot_ci[EnergiedragerEnum.Elektriciteit.Index()] * Tabel5_5.K_CO2(EnergiedragerEnum.Elektriciteit);
				CO2Elektriciteit_nEP = mResultaat.E_nEPus_el * Tabel5_5.K_CO2(EnergiedragerEnum.Elektriciteit);
				CO2ExterneWarmte = mResultaat.EP_tot_ci[EnergiedragerEnum.ExterneWarmteLevering.Index()] * Tabel5_5.K_CO2(EnergiedragerEnum.ExterneWarmteLevering);
			}
			return CO2Aardgas + CO2Elektriciteit + CO2Elektriciteit_nEP + CO2ExterneWarmte;
		}

        /// <summary>
        /// Writes the CO2 value of every carrier into the result's CO2_tot_ci array before summing
        /// it, so calling this changes mResultaat.
        /// </summary>
        private double BepaalTotaleCO2emissie()
        {
            double CO2TOT = 0;

            if (mResultaat != null)
			{
				foreach (EnergiedragerEnum ed in NEN7120Data.Enumeratie.Energiedragers())
				{
					mResultaat.CO2_tot_ci[ed.Index()] = mResultaat.EP_tot_ci[ed.Index()] * Tabel5_5.K_CO2(ed);
				}
				CO2TOT = mResultaat.CO2_tot_ci.Sum();
			}

			return CO2TOT;
        }
    }
}
