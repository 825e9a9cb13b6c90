/*
 * Builds a sloped-gutter eaves detail at a roof–wall node line on top of
 * DhKnooplijnDak_Wand_Dakvoet. The constructor runs the base analysis and, only if that succeeds,
 * maps the named build-up items to part objects. BerekenBenodigdeWaardes derives thicknesses,
 * pitch trigonometry, the compensation length mOverstekCompDakVlak and the offset
 * mVerplaatsingOverstekComp from those parts. Every setback override and SetPropertiesAndValues
 * calls it first. SetPropertiesAndValues pushes lengths and nested properties onto the parts, and
 * VerwerkKnoopGeometrie places each present part with transforms built from the stored values
 * before handing over to the base.
 */
using System;
using System.Collections.Generic;

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGebouwModel;
using DhObject;
using FenteNia;
using DorviNo;
using GalreLin;

namespace Stramien.Gevel {
	public class DhKnooplijnDak_Wand_Goot_overhoeks : DhKnooplijnDak_Wand_Dakvoet {
		#region Bekende Opbouwitems
		/// <summary>
		/// Part wrappers filled by Analyseer. Each stays null when the build-up has no item with
		/// the matching name, and later code checks for null before using it.
		/// </summary>
		private DhKnoopLijnOnderdeelMuurplaat mMuurplaat;
		private DhKnoopLijnOnderdeelGoot mGoot;
		private DhKnoopLijnOnderdeelBoei mBoei;
		private DhKnoopLijnOnderdeelBinnenBoeiboord mBinnenBoei;
		private DhKnoopLijnOnderdeelRegel mRegel;
		private DhKnoopLijnOnderdeelAfwerking mAfwerking;
		private DhKnoopLijnOnderdeelVogelschroot mVogelschroot;
		#endregion

		#region NDV
		/// <summary>
		/// Values derived by BerekenBenodigdeWaardes. Those read from a part are only assigned
		/// inside that part's null check, so with the part absent they keep 0 or their previous
		/// value.
		/// </summary>
		private double mDakPlaatDikte;
		private double mBuitenbladDikte;
		private double mBuitenwandDikteTotaal;
		private double mHoogteVoorzijdeMuurplaat;
		private double mDiepteAfschuiningMuurplaat;
		private double mHoogteVoorzijdeGoot;
		private double mKraalMaat;
		private double mGootBreedte;
		private double mRegelBreedte;
		private double mRegelHoogte;
		private double mBoeiHoogte;
		private double mBoeiDikte;
		private double mAfwerkingDikte;
		private double mAfwerkingBreedte;
		private double mSpeling;
		private double mSinHoek;
		private double mCosHoek;
		private double mTanHoek;
		private double mMinOverstek;
		private double mMaxOverstek;
		private double mOverstek;
		private double mOverstekCompDakVlak;
		/// <summary>
		/// Offset up the roof slope applied to the gutter, fascia, battens, finish and
		/// vogelschroot; it is null until BerekenBenodigdeWaardes has run once.
		/// </summary>
		private DhGePunt mVerplaatsingOverstekComp;
		#endregion

		#region Constructor
		public DhKnooplijnDak_Wand_Goot_overhoeks(DhInstantie instantie) : base(instantie) {
			// With a failed base analysis, all part fields stay null and every later step skips
			// them.
			if (base.Analyseer()) Analyseer();
		}
		#endregion

		#region Overrides
		public override List<Guid> OnderscheidendeDOIDs() {
			var result = base.OnderscheidendeDOIDs();

			result.Add(KNKM.OnderleggerOverhoekseGoot);

			return result;
		}

		public override List<Guid> OnderscheidendeSamenstellingDOIDS() {
			var result = base.OnderscheidendeSamenstellingDOIDS();

			result.Add(ODOPB.GootOverhoeks);

			return result;
		}

		protected override Guid KenmerkGuidVoorHoek() {			
			return Guid.Empty;
		}

		protected override double GootBreedte() {
			if (mGoot == null) return 0.0;

			return mGoot.BreedteNaCorrectie;
		}

		#endregion

		#region Analyse
		private bool Analyseer() {
			// Item names are matched exactly, unknown names are ignored, and a repeated name
			// replaces the earlier part. The method always returns true.
			foreach (var _tupleItem in GeefOpbouwItems()) {
				switch (_tupleItem.Item1) {
					case "muurplaat":  mMuurplaat = new DhKnoopLijnOnderdeelMuurplaat(_tupleItem.Item2); break;
					case "goot": mGoot = new DhKnoopLijnOnderdeelGoot(_tupleItem.Item2); break;
					case "boeiboord": mBoei = new DhKnoopLijnOnderdeelBoei(_tupleItem.Item2); break;
					case "binnenboeiboord": mBinnenBoei = new DhKnoopLijnOnderdeelBinnenBoeiboord(_tupleItem.Item2); break;
					case "regel": mRegel = new DhKnoopLijnOnderdeelRegel(_tupleItem.Item2); break;
					case "afwerking": mAfwerking = new DhKnoopLijnOnderdeelAfwerking(_tupleItem.Item2); break;
					case "vogelschroot": mVogelschroot = new DhKnoopLijnOnderdeelVogelschroot(_tupleItem.Item2); break;
				}
			}

			return true;
		}
		#endregion

		#region Terugleggingen		
		public override double TerugleggingDakvlak() {
			BerekenBenodigdeWaardes();
			
			// Once OverstekMaat reaches mOverstekCompDakVlak, the compensation itself is returned.
			// Below that, the horizontal overhang is converted to a slope length. For example, at
			// 45° with compensation 160, OverstekMaat 100 gives 100 / 0.7071 ≈ 141.4.
			if (OverstekMaat >= mOverstekCompDakVlak) return mOverstekCompDakVlak;
			return mOverstek / mCosHoek;
		}

		/// <summary>
		/// This recomputes mOverstek and mCosHoek first, like the other setbacks, so it does not
		/// depend on an earlier call having filled them.
		/// </summary>
		public override double TerugleggingDakConstructie() {
			BerekenBenodigdeWaardes();

			// Horizontal overhang plus full wall thickness, both divided by the cosine to give a
			// length along the slope.
			return mOverstek / mCosHoek + mBuitenwandDikteTotaal / mCosHoek;
		}

		public override double TerugleggingDakAfwerking() {
			BerekenBenodigdeWaardes();

			// Applies the same cap as TerugleggingDakvlak, with the gutter width added in both
			// branches.
			if (OverstekMaat >= mOverstekCompDakVlak) return mOverstekCompDakVlak + mGootBreedte;
			return mOverstek / mCosHoek + mGootBreedte;
		}

		public override double TerugleggingBuitenblad() {
			BerekenBenodigdeWaardes();

			// Gives the vertical drop over the outer leaf thickness at the roof pitch; the
			// Binnenblad and Isolatie overrides below return the same value.
			return mTanHoek * mBuitenbladDikte;
		}

		public override double TerugleggingBinnenblad() {
			BerekenBenodigdeWaardes();

			return mTanHoek * mBuitenbladDikte;
		}

		public override double TerugleggingIsolatie() {
			BerekenBenodigdeWaardes();

			return mTanHoek * mBuitenbladDikte;
		}
		#endregion

		#region Properties
		public override void SetPropertiesAndValues() {
			// Values are recomputed before ZetOverstekBereik, so the allowed overhang range
			// follows the current pitch and parts.
			BerekenBenodigdeWaardes();
			ZetOverstekBereik(mMinOverstek, mMaxOverstek);

			var _lengte = new DhGeLijnSegment(BovenkantDakPakket);

			if (mMuurplaat != null) {
				mMuurplaat.ZetLengte(_lengte.Lengte());
				mMuurplaat.ZetEigenschap("diepte afschuining", mDiepteAfschuiningMuurplaat);
				mMuurplaat.ZetEigenschap("hoogte voorzijde", mHoogteVoorzijdeMuurplaat);
			}

			if (mGoot != null) {
				// Gutter, fascia and vogelschroot run the BovenkantDakPakket length plus the
				// corner correction, whereas muurplaat, regel and afwerking use the plain length.
				mGoot.ZetLengte(BovenkantDakPakket.Lengte() + LengteHoekoplossingCorrectie());

				var _overstuktegenprofiel = new Guid("79757eef-cf39-409c-b847-a06a84e22874");

				var _lengteheredGuid = new Guid("d2507e04-9d37-41d2-b47c-462936cc4306");			
				// All three nested properties target the same nested item, _overstuktegenprofiel.
				// The last one is the stacked depth of fascia thickness, batten height and
				// mKraalMaat.
				mGoot.ZetEigenschapVanGenesteOpbouwItem(_lengteheredGuid, mHoogteVoorzijdeGoot, _overstuktegenprofiel);

				var _tengeldikte = new Guid("07b215a2-01f3-4e6a-844e-830bcb22c467");	
				mGoot.ZetEigenschapVanGenesteOpbouwItem(_tengeldikte, TengelDikte, _overstuktegenprofiel);

				var _dakvlaksamanstelling = new Guid("e2094a19-82d0-4b53-a869-0071e0cb91fc");
				mGoot.ZetEigenschapVanGenesteOpbouwItem(_dakvlaksamanstelling, mBoeiDikte + mRegelHoogte + mKraalMaat, _overstuktegenprofiel);
			}

			if (mBoei != null && mGoot != null) {
				// Fascia height is the gutter's front height less its body thickness, plus roof
				// plate, batten width and finish thickness. It reads mAfwerkingDikte, which is
				// only updated when an afwerking part exists.
				mBoei.ZetHoogte(mGoot.HoogteVoorzijde - mGoot.LijfDikte + mDakPlaatDikte + mRegelBreedte + mAfwerkingDikte);
				mBoei.ZetLengte(BovenkantDakPakket.Lengte() + LengteHoekoplossingCorrectie());
			}

			if (mRegel != null) mRegel.ZetLengte(_lengte.Lengte());
			if (mAfwerking != null) {
				mAfwerking.ZetLengte(_lengte.Lengte());
				mAfwerking.ZetBreedte(mAfwerkingBreedte);
			}
			if (mVogelschroot != null) mVogelschroot.ZetLengte(_lengte.Lengte() + LengteHoekoplossingCorrectie());

			// The base call comes last, after all part values are set.
			base.SetPropertiesAndValues();
		}

		/// <summary>
		/// Recomputes every derived value from the current parts and base properties.
		/// VerwerkKnoopGeometrie does not call this and relies on the values it left behind.
		/// </summary>
		private void BerekenBenodigdeWaardes() {
			if (mGoot != null) {
				var _overstuksGUID = new Guid("79757eef-cf39-409c-b847-a06a84e22874");
				var _kraalmaaatGuid = new Guid("0d492cbe-5294-4fa8-af9f-37a065493e11");

				mKraalMaat = (double)mGoot.GeefEigenschapVanGenesteOpbouwItem(_kraalmaaatGuid, _overstuksGUID);
				
				// The gutter front height is a fixed 100. It feeds both mOverstekCompDakVlak and
				// the nested property set in SetPropertiesAndValues.
				mHoogteVoorzijdeGoot = 100;
				mGootBreedte = mGoot.Breedte;
			}

			if (mRegel != null) {
				mRegelBreedte = mRegel.Breedte;
				mRegelHoogte = mRegel.Hoogte;
			}

			if (mBoei != null) {
				mBoeiDikte = mBoei.Dikte;
				mBoeiHoogte = mBoei.Hoogte;
			}

			mDakPlaatDikte = DakVlakDikte - DakAfwerkingDikte;
			mBuitenbladDikte = GeefDikteBuitenBlad();
			mBuitenwandDikteTotaal = GeefDikteWand();
			mSpeling = 5;
			// Helling is treated as radians. The divisions by mCosHoek throughout assume a pitch
			// below 90°.
			mSinHoek = Math.Sin(Helling);
			mCosHoek = Math.Cos(Helling);
			mTanHoek = Math.Tan(Helling);

			// The vertical stack of gutter front height plus roof plate is multiplied by the
			// tangent of the pitch, then batten height and fascia thickness are added. For
			// example, at 45° with plate 20, batten 22 and fascia 18: (100 + 20) × 1 + 40 = 160.
			mOverstekCompDakVlak = (mHoogteVoorzijdeGoot + mDakPlaatDikte) * mSinHoek / mCosHoek + (mRegelHoogte + mBoeiDikte);

			// The compensation is projected to horizontal and rounded up, so 160 × 0.7071 ≈ 113.1
			// gives 114.
			mMinOverstek = Math.Ceiling(mOverstekCompDakVlak * mCosHoek);
			mMaxOverstek = 3000;
			mOverstek = OverstekMaat;
			if (mMuurplaat != null) {			
				mDiepteAfschuiningMuurplaat = 25;
				mHoogteVoorzijdeMuurplaat = mMuurplaat.Hoogte - (mTanHoek * mDiepteAfschuiningMuurplaat);
			}
			if (mAfwerking != null) {
				mAfwerkingDikte = mAfwerking.Dikte;
				// Finish width is the overhang's slope length minus the compensation. At 45° with
				// OverstekMaat 300 this is 424.3 − 160 = 264.3. It goes negative for short
				// overhangs, and VerwerkKnoopGeometrie only draws the finish above a threshold.
				mAfwerkingBreedte = OverstekMaat / mCosHoek - mOverstekCompDakVlak;
			}

			// The offset is a vector up the slope whose length is the smaller of the compensation
			// and mOverstek / mCosHoek. With compensation 160 at 45°, mOverstek 100 gives (0, 100,
			// 100), while mOverstek 200 gives (0, 113.1, 113.1).
			if(mOverstek > mOverstekCompDakVlak * mCosHoek)  {
				mVerplaatsingOverstekComp = new DhGePunt(0, mOverstekCompDakVlak * mCosHoek, mOverstekCompDakVlak * mSinHoek);
			} else {
				mVerplaatsingOverstekComp = new DhGePunt(0, mOverstek / mCosHoek * mCosHoek, mOverstek / mCosHoek * mSinHoek);
			}
		}
		#endregion

		#region Geometrie	
		/// <summary>
		/// Every offset here uses the fields from the last BerekenBenodigdeWaardes run. A part is
		/// drawn only when present and not flagged IsOnderdeelObjectGeen.
		/// </summary>
		protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie) {
			var _stramienmidden = new DhGeLijnSegment(StramienKnooplijn);

			if (mMuurplaat != null && !mMuurplaat.IsOnderdeelObjectGeen) {
				var _muurplaatPlaatsing = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), StramienKnooplijn.BeginPunt);

				// The frame has axes Y, Z, X at the node line's start. It is shifted by the
				// muurplaat width less the outer leaf plus front height over tan, and lowered by
				// the same outer-leaf drop that TerugleggingBuitenblad returns.
				_muurplaatPlaatsing.Verplaats(new DhGePunt(0, mMuurplaat.Breedte - mBuitenbladDikte + mMuurplaat.HoogteVoorzijde / mTanHoek, -(mTanHoek * mBuitenbladDikte)));
 
				doelGeometrie.Model3D.Add(mMuurplaat.TekenExtrusie(_stramienmidden, _muurplaatPlaatsing, doelGeometrie));
			}

			if (mGoot != null && !mGoot.IsOnderdeelObjectGeen) {
				// Starts at the roof finish underside plus the corner correction and is rotated by
				// the pitch. It is then moved up the slope by the gutter width and by the
				// compensation offset.
				var _gootPlaatsing = new DhGeTransformatie(OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());

				_gootPlaatsing.RoteerX(Helling, OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
				_gootPlaatsing.Verplaats(new DhGePunt(0, mGootBreedte * mCosHoek, mGootBreedte * mSinHoek));

				_gootPlaatsing.Verplaats(mVerplaatsingOverstekComp);

				mGoot.GeefExtrusie(doelGeometrie, _gootPlaatsing);
			}

			if (mBoei != null && !mBoei.IsOnderdeelObjectGeen) {
				var _boeiPlaatsing = new DhGeTransformatie(OnderkantDakvlak);

				_boeiPlaatsing.RoteerX(Helling, OnderkantDakvlak);
				_boeiPlaatsing.Verplaats(new DhGePunt(0, -(mRegelHoogte * mCosHoek), -(mRegelHoogte * mSinHoek)));
				_boeiPlaatsing.Verplaats(mVerplaatsingOverstekComp);

				// cos(π/2 − Helling) equals sin(Helling), so this steps downward perpendicular to
				// the slope by batten width plus finish thickness.
				_boeiPlaatsing.Verplaats(new DhGePunt(0, Math.Cos(Math.PI / 2 - Helling) * (mRegelBreedte + mAfwerkingDikte), -(Math.Sin(Math.PI / 2 - Helling) * (mRegelBreedte + mAfwerkingDikte))));

				mBoei.GeefExtrusieMassiefElement(doelGeometrie, _boeiPlaatsing);
			}

			if (mRegel != null && !mRegel.IsOnderdeelObjectGeen) {
				var _regelPlaatsing = new DhGeTransformatie(OnderkantDakvlak);

				// Rotating by the pitch less 90° stands the batten section square to the slope.
				_regelPlaatsing.RoteerX(Helling - DhGeRichting.GradNaarRad(90), OnderkantDakvlak);
				_regelPlaatsing.Verplaats(new DhGePunt(0, -(mRegelHoogte * mCosHoek), -(mRegelHoogte * mSinHoek)));
				_regelPlaatsing.Verplaats(mVerplaatsingOverstekComp);

				// Moves the first batten the opposite way along the slope normal by fascia height
				// less batten width and finish thickness. The second batten below keeps only the
				// shared offsets.
				_regelPlaatsing.Verplaats(new DhGePunt(0, -(Math.Cos(Math.PI / 2 - Helling) * (mBoeiHoogte - mRegelBreedte - mAfwerkingDikte)), Math.Sin(Math.PI / 2 - Helling) * (mBoeiHoogte - mRegelBreedte - mAfwerkingDikte)));

				mRegel.GeefExtrusie(doelGeometrie, _regelPlaatsing);

				var _regel2Plaatsing = new DhGeTransformatie(OnderkantDakvlak);

				_regel2Plaatsing.RoteerX(Helling - DhGeRichting.GradNaarRad(90), OnderkantDakvlak);
				_regel2Plaatsing.Verplaats(new DhGePunt(0, -(mRegelHoogte * mCosHoek), -(mRegelHoogte * mSinHoek)));
				_regel2Plaatsing.Verplaats(mVerplaatsingOverstekComp);

				mRegel.GeefExtrusie(doelGeometrie, _regel2Plaatsing);

				// Regel tegen aankant 
				if (OverstekMaat >= mRegelHoogte + mOverstekCompDakVlak) {
					// Only when OverstekMaat covers batten height plus compensation. The batten is
					// placed on the slope at OverstekMaat less mSpeling horizontally, pulled back
					// by its height along the slope, then shifted further back along the slope by
					// sin × its width.
					var _regel3Plaatsing = new DhGeTransformatie(OnderkantDakvlak);

					_regel3Plaatsing.RoteerX(Helling - DhGeRichting.GradNaarRad(90), OnderkantDakvlak);
					_regel3Plaatsing.Verplaats(new DhGePunt(0, OverstekMaat - mSpeling - mCosHoek * mRegelHoogte, mTanHoek * (OverstekMaat - mSpeling)
						- (mSinHoek * mRegelHoogte)));

					_regel3Plaatsing.Verplaats(new DhGePunt(0, -(mSinHoek * mRegelBreedte), -(mTanHoek * (mSinHoek * mRegelBreedte))));
					
					mRegel.GeefExtrusie(doelGeometrie, _regel3Plaatsing);
				}
			}

			// Uses the same threshold as the third batten but tests mOverstek. The finish is
			// turned 90° about Y before the pitch rotation, moved up the slope by its width less
			// batten height plus mSpeling, and moved off the slope by the batten width.
			if(mAfwerking != null && !mAfwerking.IsOnderdeelObjectGeen && mOverstek >= mRegelHoogte + mOverstekCompDakVlak) {
				var _afwertkingPlaatsing = new DhGeTransformatie(OnderkantDakvlak);

				_afwertkingPlaatsing.RoteerY(DhGeRichting.GradNaarRad(90), OnderkantDakvlak);
				_afwertkingPlaatsing.RoteerX(Helling, OnderkantDakvlak);
				_afwertkingPlaatsing.Verplaats(new DhGePunt(0, (mAfwerkingBreedte - mRegelHoogte + mSpeling) * mCosHoek,(mAfwerkingBreedte - mRegelHoogte + mSpeling) * mSinHoek));
				_afwertkingPlaatsing.Verplaats(new DhGePunt(0, Math.Cos(Math.PI / 2 - Helling) * mRegelBreedte, -(Math.Sin(Math.PI / 2 - Helling) * mRegelBreedte)));

				_afwertkingPlaatsing.Verplaats(mVerplaatsingOverstekComp);

				mAfwerking.GeefExtrusieMassiefElement(doelGeometrie, _afwertkingPlaatsing);
			}

			if (mVogelschroot != null && !mVogelschroot.IsOnderdeelObjectGeen && VogelSchrootTekenen) {
				var _vogelschrootPlaastsing = new DhGeTransformatie(OnderkantDakAfwerking);

				_vogelschrootPlaastsing.RoteerX(Helling, OnderkantDakAfwerking);
				// Sits mSpeling beyond the gutter width up the slope, then takes the compensation
				// offset. It is drawn only while VogelSchrootTekenen is set.
				_vogelschrootPlaastsing.Verplaats(new DhGePunt(0, (mSpeling + mGootBreedte) * mCosHoek, (mSpeling + mGootBreedte) * mSinHoek));
				
				_vogelschrootPlaastsing.Verplaats(mVerplaatsingOverstekComp);

				mVogelschroot.GeefExtrusie(doelGeometrie, _vogelschrootPlaastsing );
			}

			base.VerwerkKnoopGeometrie(doelGeometrie);
		}
		#endregion
	}
}
