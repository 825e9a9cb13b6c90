/*
 * Reads floor and window-frame data from the building model into EPG calculation objects for the
 * energy calculation. VerzamelVloerGegevens fills an EPGVloer with perimeters, crawl-space walls
 * and floor, heat transfer resistances and a mid-floor U-value. The formulas used depend on
 * mNEN1068_2012. MaakPerimeter turns one linear component into an EPGPerimeter, and
 * BepaalPerimetersConstructie gathers perimeters of the non-floor components of a calculation
 * construction. VerzamelKozijnGegevens splits a frame into a transparent part and opaque panel and
 * door parts, and adds its ventilation openings to a running total. Problems are reported by
 * appending validation items to mOpmerkingen.
 */
using System;
using System.Collections.Generic;
using Regelgeving;
using LorsaLin;
using DhGebouwModel;
using DorviNo;
using GalreLin;
using AlbeNia;
using CYMELIA;
using DhRetourMeldingen;
using DhGeometrie;
using Regelgeving.Rapportage;
using Regelgeving.EZIEData;
using Regelgeving.Common;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN1068;
using Regelgeving.ISSO499;
using Regelgeving.ISSO51;

namespace Regelgeving.NEN7120{
	public partial class Berekening{

		/// <summary>
		/// Always assigns a new EPGVloer to Vloer. A missing perimeter only adds a validation item
		/// and does not stop the method. KruipruimteId may be Guid.Empty, in which case no
		/// crawl-space fields are filled.
		/// </summary>
		private void VerzamelVloerGegevens(Guid BouwdeelId, Guid KruipruimteId, BegrenzingTypeEnum Begrenzing, double Oppervlakte, out EPGVloer Vloer){
			Vloer=new EPGVloer();

			string naam=RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, BouwdeelId);
			// Epsilon stays 0 unless a crawl space is given; it is then set from the
			// ventilation-opening area.
			Vloer.Epsilon=0;
			List<EPGPerimeter> perims;
			if (this.BepaalPerimeters(BouwdeelId, out perims)){
				Vloer.Perimeters=perims;
			}
			else{
				string Melding="Vloer "+naam+" heeft geen perimeter of een perimeter zonder lengte";
				ValidatieResultaatEnum RetValType=ValidatieResultaatEnum.Waarschuwing;
				// A floor without perimeter is a warning by default. It becomes an error only
				// under the 2012 rules, and only when the floor borders something other than a
				// room or an unknown boundary.
				if (mNEN1068_2012 && Begrenzing!=BegrenzingTypeEnum.Ruimte && Begrenzing!=BegrenzingTypeEnum.Onbekend){
					RetValType=ValidatieResultaatEnum.Fout;
				}
				this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(RetValType, Melding, GeefEpgNaam(true), "Algemeen", BouwdeelId, " ", " "));
			}

			double Rc=0;
			double dKruipruimte=0;
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "Rc-waarde", out Rc);
			if (KruipruimteId!=Guid.Empty){
				RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, KruipruimteId, "hoogte", out dKruipruimte);
				double dEps;
				// When the ventilation-opening property cannot be read, the fixed value 0.0012 is
				// used.
				if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KruipruimteId, "oppervlakte ventilatie openingen", out dEps)){
					dEps=0.0012;
				}
				Vloer.Epsilon=dEps;

				//Kruipruimte
				if(mNEN1068_2012||this.mEzieMix){ // in 2012: ook kruipruimtes zonder vloer rekenen
					double dz=0;
					RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, KruipruimteId, "vloerhoogte t.o.v. meetniveau", out dz);
					// The height relative to the measuring level is stored as a magnitude, so a
					// value of -0.6 becomes 0.6.
					Vloer.Kruipruimte_z_Vloer=System.Math.Abs(dz);
					double dRw=2;
					// These fields are reset before the loop because the areas are summed with +=
					// and the Rc fields use 0 as their "not yet set" marker.
					Vloer.d_bf_eq=0;
					Vloer.Kruipruimte_A_WandLucht=0;
					Vloer.Kruipruimte_Rc_WandLucht=0;
					Vloer.Kruipruimte_d_bw_eq=0;
					Vloer.Kruipruimte_A_WandGrond=0;
					Vloer.Kruipruimte_Rc_WandGrond=0;
					Vloer.Kruipruimte_A_Vloer=0;
					Vloer.Kruipruimte_Rc_Vloer=0;
					// wv_dikte keeps the thickest wall found around the crawl space, whatever its
					// boundary type. vl_d_bw_eq keeps the equivalent thickness of the ground floor
					// with the lowest Rc.
					double wv_dikte=0;
					double vl_d_bw_eq=0;
					// Each room construction of the crawl space gets its own boundary type. Every
					// component inside it is classified as a wall or a floor.
					foreach(Guid gk in ((DhInstantiesModel)Gebouwmodel).GeefRuimteConstructies(KruipruimteId)){
						BegrenzingTypeEnum bg=RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, KruipruimteId, gk);
						foreach(Guid bs in CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen((DhInstantiesModel)Gebouwmodel, gk, false)){
							if(RegelgevingDataExtractor.IsBuitenwand(Gebouwmodel, bs)||RegelgevingDataExtractor.IsWand(Gebouwmodel, bs)||RegelgevingDataExtractor.IsKelderwand(Gebouwmodel, bs)){
								double dkg=0;
								RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, bs, "dikte", out dkg);
								if (dkg>wv_dikte){
									wv_dikte=dkg;
								}
								if (bg==BegrenzingTypeEnum.Buitenlucht){
									double A=0;
									double ComponentRc=0;
									double Helling=0;
									// The area comes from the room construction gk, not from the
									// wall component bs.
									RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, gk, out A);
									RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, bs, "Rc-waarde", out ComponentRc);
									RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, bs, "hellingshoek", out Helling);
									Vloer.Kruipruimte_A_WandLucht+=A;
									// Keeps the smallest Rc over all air-facing walls, and a value
									// of 0 or below counts as unset. For example, walls with Rc
									// 3.5 and then 2.0 leave 2.0.
									if((Vloer.Kruipruimte_Rc_WandLucht<=0)||(ComponentRc<Vloer.Kruipruimte_Rc_WandLucht)){
										Vloer.Kruipruimte_Rc_WandLucht=ComponentRc;
									}
								}
								if (bg==BegrenzingTypeEnum.BuitenGrond){
									double A=0;
									double ComponentRc=0;
									double Helling=0;
									RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, gk, out A);
									RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, bs, "Rc-waarde", out ComponentRc);
									RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, bs, "hellingshoek", out Helling);
									double Rsi=0.13, Rse=0.04;
									// The start values of Rsi and Rse are replaced through the out
									// parameters before they are used.
									BepaalWarmteovergangsweerstanden(bs, bg, Helling, out Rsi, out Rse);
									Vloer.Kruipruimte_A_WandGrond+=A;
									// The equivalent thickness is recomputed only when this wall
									// sets a new lowest Rc. This keeps Kruipruimte_d_bw_eq tied to
									// the weakest ground-facing wall.
									if((Vloer.Kruipruimte_Rc_WandGrond<=0)||(ComponentRc<Vloer.Kruipruimte_Rc_WandGrond)){
										Vloer.Kruipruimte_Rc_WandGrond=ComponentRc;
										Vloer.Kruipruimte_d_bw_eq=Formules2012.d_bw_eq(dRw, Rsi, ComponentRc, Rse);
									}
								}
							}
							else if(RegelgevingDataExtractor.IsVloer(Gebouwmodel, bs)||RegelgevingDataExtractor.IsBeganeGrondvloer(Gebouwmodel, bs)||RegelgevingDataExtractor.IsVerdiepingsvloer(Gebouwmodel, bs)){
								// Floors count only when they border the ground; floors with any
								// other boundary are ignored here.
								if(bg==BegrenzingTypeEnum.BuitenGrond){
									double A=0;
									double ComponentRc=0;
									RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, gk, out A);
									RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, bs, "Rc-waarde", out ComponentRc);
									double Rsi=0, Rse=0;
									BepaalWarmteovergangsweerstanden(bs, bg, 0, out Rsi, out Rse);
									Vloer.Kruipruimte_A_Vloer+=A;
									if((Vloer.Kruipruimte_Rc_Vloer<=0)||(ComponentRc<Vloer.Kruipruimte_Rc_Vloer)){
										Vloer.Kruipruimte_Rc_Vloer=ComponentRc;
										vl_d_bw_eq=Formules2012.d_bw_eq(dRw, Rsi, ComponentRc, Rse);
									}
								}
							}
						}
					}
					// If no ground floor was found, a default equivalent thickness is computed
					// with Rsi 0.17, Rc 0 and Rse 0.04.
					if(vl_d_bw_eq<=0){
						vl_d_bw_eq=Formules2012.d_bw_eq(dRw, 0.17, 0.0, 0.04);
					}
					// Because d_bf_eq was reset to 0 above, this sets it to the thickest wall plus
					// the floor's equivalent thickness.
					Vloer.d_bf_eq+=wv_dikte+vl_d_bw_eq;
					Vloer.Kruipruimte_d_bw=wv_dikte;
					// When no ground-facing floor area was found, the floor's own area Oppervlakte
					// is used as the crawl-space floor area.
					if(Vloer.Kruipruimte_A_Vloer<=0){
						Vloer.Kruipruimte_A_Vloer=Oppervlakte;
					}
				}
			}


			Vloer.Naam=naam;
			Vloer.Amidden=Oppervlakte;
			// Hierbij wordt de kruipruimte niet meegenomen, dus de U-waarde van BouwdeelId is bepalend
			Vloer.Rsi=0.17;
			// These 0.17 values are defaults for the pre-2012 branch; the 2012 branch replaces
			// both.
			Vloer.Rse=0.17;
			if(mNEN1068_2012){
				double hel=0;
				double Rsi=0, Rse=0;
				// Under the 2012 rules the resistances follow from the boundary type with slope 0.
				// The U-value is then computed from the single layer Rc.
				BepaalWarmteovergangsweerstanden(BouwdeelId, Begrenzing, hel, out Rsi, out Rse);
				Vloer.Rsi=Rsi;
				Vloer.Rse=Rse;
				List<double> Rcs=new List<double>();
				Rcs.Add(Rc);
				Vloer.Umidden=Formules2012.U_T(Vloer.Rsi, Rcs, Vloer.Rse);
				// From calculation version 1 onward the U-value is rounded up to two decimals,
				// with tolerance.
				if(mVersie7120>=1){
					Vloer.Umidden=Vloer.Umidden.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
				}
			}
			else{
				// Pre-2012: a floor over outside air gets Rse 0.04, a floor over a crawl space
				// gets 0.13 on both sides, and other boundaries keep 0.17/0.17.
				if (Begrenzing==BegrenzingTypeEnum.Buitenlucht){
					Vloer.Rse=0.04;
				}
				else if(Begrenzing==BegrenzingTypeEnum.Kruipruimte){
					Vloer.Rsi=0.13;
					Vloer.Rse=0.13;
				}
				Vloer.Umidden=NEN1068.Formules.U(Rc, Vloer.Rsi, Vloer.Rse);
				// Uvl_gr is filled only in this pre-2012 branch. It uses the crawl-space height,
				// which is 0 when no crawl space was given.
				Vloer.Uvl_gr=NEN1068.Formules.U_vlgr_U(Vloer.Umidden, dKruipruimte, Vloer.Rse);
			}
			Vloer.Rc=Rc;


		}


		
		/// <summary>
		/// Returns null when the length is 0 or below. Otherwise it returns a perimeter carrying
		/// its psi values, its source type and its surcharge flag.
		/// </summary>
		private EPGPerimeter MaakPerimeter(Guid onderdeelId){
			double lengte=0;
			RegelgevingDataExtractor.GeefLengteInMeter(Gebouwmodel, onderdeelId, out lengte);
			if (lengte>0){
				EPGPerimeter p=new EPGPerimeter();
				string naam=RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, onderdeelId);
				string tekst="";
				double psiE=0.90;
				double psiGr=-0.1;
				bool forf=false;
				RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "type", out tekst);
				// The surcharge flag is read from a second property name when the first one cannot
				// be read.
				if(!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "25% toeslag", out forf)){
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "25% toeslag psi-waarde", out forf);
				}
				// Each psi value tries three property names in turn, and the first that reads
				// successfully is used.
				if(!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "psi-waarde reken", out psiE)){
					if(!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "psi-waarde", out psiE)){
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "lineaire warmtedoorgangscoëfficiënt", out psiE);
					}
				}
				if(!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "psi-waarde grond reken", out psiGr)){
					if(!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "psi-waarde grond", out psiGr)){
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, onderdeelId, "lineaire warmtedoorgangscoëfficiënt 2", out psiGr);
					}
				}
				// Under the 2012 rules without the extended method, the model's psi values are
				// overridden with 0.5 and 0.
				if (this.mNEN1068_2012&&!this.mUitgebreid){
					psiE=0.5;
					psiGr=0;
				}
				p.Naam=naam;
				p.Lengte=lengte;
				p.Psi_e=psiE;
				p.Psi_gr=psiGr;
				p.Bron=tekst;
				p.ForfaitaireToeslag=forf;
				return p;
			}
			return null;
		}


		/// <summary>
		/// Bepaalt de perimeters van de bouwdelen van de Constructie; begrenzende vloeren worden overgeslagen.
		/// </summary>
		private bool BepaalPerimetersConstructie(Guid ConstructieId, ref List<EPGPerimeter> Perimeters){ 
			// Only calculation constructions contribute components; for anything else the list
			// stays empty.
			DhBasisGuidLijst bsIds=new DhBasisGuidLijst();
			if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, ConstructieId)){
				bsIds.AddRange(CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen((DhInstantiesModel)this.Gebouwmodel, ConstructieId, false));
			}
			foreach(Guid bsId in bsIds){
				// Floors are skipped so that only the perimeters of walls and other non-floor
				// components are collected.
				if (!RegelgevingDataExtractor.IsBeganeGrondvloer(Gebouwmodel, bsId)&&!RegelgevingDataExtractor.IsVloer(Gebouwmodel, bsId)&&!RegelgevingDataExtractor.IsVerdiepingsvloer(Gebouwmodel, bsId)){
					List<EPGPerimeter> bsperims;
					if(BepaalPerimeters(bsId, out bsperims)){
						Perimeters.AddRange(bsperims);
					}
				}
			}
			// Perimeters is appended to, not cleared, so entries present before the call also make
			// this return true. The list must not be null.
			return Perimeters.Count>0;
		}


		/// <summary>
		/// Ventilatiecapaciteit is a running total: each ventilation provision found in this frame
		/// is added to the value passed in. TransparantDeel and DichteDelen are always assigned,
		/// even when the frame has no glass, panels or doors.
		/// </summary>
		private void VerzamelKozijnGegevens(Guid RuimteId, Guid BouwdeelId, double Oppervlakte, out EPGDaglichtopening TransparantDeel, out List<EPGConstructie> DichteDelen, ref double Ventilatiecapaciteit){
			string orName="";
			string natuurlijke_ventilatie="";
			string zonwering="";
			string ontwerp_openingstype="";
			bool bZonwering=false;
			bool bZonweringAutomatisch=false;
			double Helling=90;
			double A_w=Oppervlakte;
			double A_gl=0;
			double A_paneel=0;
			double A_deur=0;
			double g_gl=0;
			double U_kozijn=0;
			double U_gl=0;
			double U_paneel=0;
			double Rc_paneel=0;
			double U_deur=0;
			double Rc_deur=0;
			double U_fr=0;
			OrientatieEnum oriEnum=OrientatieEnum.Undefined;
			BeschaduwingSituatieEnum BeschaduwigsSituatieEnum=BeschaduwingSituatieEnum.Undefined;
			string BouwdeelNaam=RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, BouwdeelId);
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "oriëntatie", out orName);
			oriEnum=Enumeratie.VanStringNaarOrientatie(orName);
			BeschaduwigsSituatieEnum=GeefBeschaduwingSituatie(BouwdeelId);
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "beweegbare zonwering", out zonwering);
			// The shading text is matched case-insensitively. "automatisch" sets both flags, while
			// "handmatig" sets only bZonwering.
			bZonwering = zonwering.ToLower().Contains("automatisch")||zonwering.ToLower().Contains("handmatig");
			bZonweringAutomatisch=zonwering.ToLower().Contains("automatisch");
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "hellingshoek", out Helling);
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "U-waarde", out U_kozijn);
			double RbVrZ=0;
			double RbVrZon=0;
			double RbVrZgl=0;
			bool VoorKool=true;
			// The shading values are determined once per frame and shared by the glass, panel and
			// door results.
			BepaalRelatieveWaardesBeschaduwing(RuimteId, BouwdeelId, out RbVrZ, out RbVrZon, out RbVrZgl, out VoorKool);
			DhBasisGuidLijst OnderdeelIds=new DhBasisGuidLijst();
			// The frame's parts are extended with sub-instances of the ISSO51BINLUCHTSPLIT class
			// found under each of the frame's relation names.
			OnderdeelIds=mGebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId);
			foreach(string rel in mGebouwmodel.GeefInstantieRelatieNamen(BouwdeelId)){
				OnderdeelIds.AddRange(((DhInstantiesModel)mGebouwmodel).GeefInstantieSubInstanties(BouwdeelId, DhDbKlasseEnum.ISSO51BINLUCHTSPLIT, rel));
			}
			for(int j=0;j<OnderdeelIds.Count;j++){
				// The order of the branches decides the classification. Ventilation provisions
				// come first, and glass that is also a door is not treated as glass.
				if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(Gebouwmodel, OnderdeelIds[j])){
					double dfVent=0;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "ventilatiecapaciteit", out dfVent);
					Ventilatiecapaciteit=Ventilatiecapaciteit+dfVent;
				}
				else if (RegelgevingDataExtractor.IsGlasvlak(Gebouwmodel, OnderdeelIds[j])&&!RegelgevingDataExtractor.IsDeur(Gebouwmodel, OnderdeelIds[j])){
					double glO=0;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "daglichtoppervlakte", out glO);
					if (glO>0){
						double Ztaw=0;
						double glU=0;
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "ZTA waarde", out Ztaw, null);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "U-waarde", out glU);
						// The pane with the highest U sets U_gl, g_gl and the opening type, while
						// the daylight area is summed over all panes. The ZTA is rounded down to a
						// multiple of 0.05, so 0.63 gives 0.60. The added tolerance lets a value a
						// hair below a multiple land on that multiple.
						if(glU>U_gl){
							U_gl=glU;
							g_gl=(Ztaw+cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
							string n1, n2, n3, n4, n5;
							Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelIds[j], out n1, out n2, out n3, out n4, out n5);
							ontwerp_openingstype=n3+" | "+n5;
						}
						A_gl+=glO;
					}
				}
				else if(RegelgevingDataExtractor.IsPaneel(Gebouwmodel, OnderdeelIds[j])){
					double paO=0;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "oppervlakte", out paO);
					if(paO>0){
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "Rc-waarde", out Rc_paneel);
						double Rsi=0.13;
						double Rse=0.04;
						// Components at a slope of 75 degrees or less use Rsi 0.10 instead of
						// 0.13.
						if(Helling<=75){
							Rsi=0.10;
							Rse=0.04;
						}
						double paU=0; //inclusief warmteovergangsweerstanden
						// The U-value property is read only when no positive Rc is given. If it is
						// still 0 or below, U is computed from Rc and the resistances.
						if(Rc_paneel<=0){
							RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "U-waarde", out paU);
						}
						if(paU<=0){
							paU=NEN1068.Formules.U(Rc_paneel, Rsi, Rse);
						}
						// The highest panel U is kept, while Rc_paneel holds the Rc of the last
						// panel read.
						if (paU>U_paneel){
							U_paneel=paU;
						}
						A_paneel+=paO;
					}
				}
				else if (RegelgevingDataExtractor.IsDeur(Gebouwmodel, OnderdeelIds[j])){
					double dO=0;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "oppervlakte", out dO);
					if (dO>0){
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "Rc-waarde", out Rc_deur);
						double Rsi=0.13;
						double Rse=0.04;
						if(Helling<=75){
							Rsi=0.10;
							Rse=0.04;
						}
						double dU=0;
						if(Rc_deur<=0){
							RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "U-waarde", out dU);
						}
						if (dU<=0){
							dU=NEN1068.Formules.U(Rc_deur, Rsi, Rse);
						}
						if (dU>U_deur){
							U_deur=dU;
						}
						A_deur+=dO;
					}
				}
				else if(RegelgevingDataExtractor.IsKozijnprofiel(Gebouwmodel, OnderdeelIds[j])){
					// For frame profiles the last one processed sets U_fr and the
					// natural-ventilation label.
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelIds[j], "U-waarde", out U_fr);
					string t1, t2, t3, t4, t5;
					Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelIds[j], out t1, out t2, out t3, out t4, out t5);
					natuurlijke_ventilatie=t5;
				}
			}
			// This runs after the loop because the calculation needs the U_gl and U_fr collected
			// above.
			if (U_kozijn<=0){ //toegevoegde kozijnen hebben deze eigenschap niet
				U_kozijn=this.Bereken_Ukozijn(BouwdeelId, U_gl, U_fr);
			}
			// For new buildings, a frame U above 1.65 is reported as an error. The calculation
			// still continues with this value.
			if (!this.mBestaandeBouw && U_kozijn>1.65){
				string lTekst="De U-waarde van kozijn "+BouwdeelNaam+" is hoger dan de maximaal toegestane waarde";
				this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, lTekst, GeefEpgNaam(true), "Algemeen", BouwdeelId, 1.65.ToString(2), U_kozijn.ToString(2)));
			}
			double A_open=A_paneel+A_deur+A_gl;
			// When the parts add up to more than the frame, A_w is raised to their sum so the
			// remainder shared out below becomes 0.
			if (Oppervlakte<A_open){
				A_w=A_open;
				string lTekst="Bij kozijn "+BouwdeelNaam+" is de oppervlakte van de onderdelen groter dan de totale oppervlakte";
				this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, lTekst, GeefEpgNaam(true), "Algemeen", BouwdeelId, " ", " "));
			}
			TransparantDeel=new EPGDaglichtopening();
			if (A_gl>0){
				// The frame area left over after the parts is split over glass, panel and door in
				// proportion to their areas. For example, with A_w 3.0, glass 1.5 and panel 0.5,
				// A_open is 2.0, so the glass gets 1.5+0.75 and the panel 0.5+0.25. A_open is
				// positive here because A_gl is.
				double rest=(A_w-A_open)*(A_gl/A_open);
				TransparantDeel.Naam=BouwdeelNaam;
				TransparantDeel.OpeningType=ontwerp_openingstype;
				TransparantDeel.KozijnType=natuurlijke_ventilatie;
				TransparantDeel.A_w=A_gl+rest;
				TransparantDeel.A_gl=A_gl;
				TransparantDeel.U=U_kozijn;
				TransparantDeel.U_gl=U_gl;
				TransparantDeel.U_fr=U_fr;
				TransparantDeel.Helling=Helling;
				TransparantDeel.Orientatie=oriEnum;
				TransparantDeel.g_gl=g_gl;
				TransparantDeel.SituatieBeschaduwing=BeschaduwigsSituatieEnum;
				TransparantDeel.RelatieveWaardeBeschaduwing=this.BepaalRelatieveWaardeBeschaduwing(BeschaduwigsSituatieEnum, RbVrZ, RbVrZon, RbVrZgl);
				TransparantDeel.BeschaduwingVoorKoeling=VoorKool;
				TransparantDeel.Zonwering=bZonwering;
				TransparantDeel.ZonweringAutomatisch=bZonweringAutomatisch;
			}
			// DichteDelen holds at most one panel entry and one door entry, and is empty when the
			// frame has neither.
			DichteDelen=new List<EPGConstructie>();
			if (A_paneel>0){
				EPGConstructie ct=new EPGConstructie();
				double rest=(A_w-A_open)*(A_paneel/A_open);
				ct.Naam=BouwdeelNaam;
				ct.ConstructieType="Paneel";
				ct.Kenmerk=natuurlijke_ventilatie;
				ct.A=A_paneel+rest;
				ct.U=U_paneel;
				ct.Rc=Rc_paneel;
				ct.Helling=Helling;
				ct.Orientatie=oriEnum;
				ct.SituatieBeschaduwing=BeschaduwigsSituatieEnum;
				ct.RelatieveWaardeBeschaduwing=this.BepaalRelatieveWaardeBeschaduwing(BeschaduwigsSituatieEnum, RbVrZ, RbVrZon, RbVrZgl);
				ct.BeschaduwingVoorKoeling=VoorKool;
				DichteDelen.Add(ct);
			}
			if (A_deur>0){
				EPGConstructie ct=new EPGConstructie();
				double rest=(A_w-A_open)*(A_deur/A_open);
				ct.Naam=BouwdeelNaam;
				ct.ConstructieType="Deur";
				ct.Kenmerk=natuurlijke_ventilatie;
				ct.A=A_deur+rest;
				ct.U=U_deur;
				ct.Rc=Rc_deur;
				ct.Helling=Helling;
				ct.Orientatie=oriEnum;
				ct.SituatieBeschaduwing=BeschaduwigsSituatieEnum;
				ct.RelatieveWaardeBeschaduwing=this.BepaalRelatieveWaardeBeschaduwing(BeschaduwigsSituatieEnum, RbVrZ, RbVrZon, RbVrZgl);
				ct.BeschaduwingVoorKoeling=VoorKool;
				DichteDelen.Add(ct);
			}
		}
	}
}
