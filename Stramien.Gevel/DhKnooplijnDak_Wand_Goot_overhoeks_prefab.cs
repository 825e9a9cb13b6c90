/*
 * Builds a variant of the sloped-gutter eaves detail with a prefab gutter box, handling only
 * gootbak, muurplaat and vogelschroot parts. The constructor maps parts after a successful base
 * analysis. BerekenBenodigdeWaardes derives pitch trigonometry, mOverstekCompDakVlak and a minimum
 * overhang, and each setback override and SetPropertiesAndValues runs it first. When the actual
 * overhang is below the minimum, the roof setbacks and the gutter and vogelschroot placements are
 * pulled back by the shortfall. VerwerkKnoopGeometrie reuses the stored values and ends with the
 * base geometry.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhObject;
using FenteNia;
using DhGeometrie;
using DhGebouwModel.Grid;
using GalreLin;

namespace Stramien.Gevel {
	internal class DhKnooplijnDak_Wand_Goot_overhoeks_prefab : DhKnooplijnDak_Wand_Dakvoet {
		#region Opbouw
		private DhKnoopLijnOnderdeelGootbak mGoot;
		private DhKnoopLijnOnderdeelMuurplaat mMuurplaat;
		private DhKnoopLijnOnderdeelVogelschroot mVogelschroot;
		#endregion

		#region Eigenschappen
		private double mDakPlaatDikte;
		private double mBuitenbladDikte;
		private double mBuitenwandDikteTotaal;
		private double mHoogteVoorzijdeMuurplaat;
		private double mDiepteAfschuiningMuurplaat;
		private double mMinOverstek;
		private double mMaxOverstek;
		private double mOverstek;
		private double mOverstekCompDakVlak;
		private double mHoogteBinnenzijdeGoot;
		private double mHoogteVoorzijdeGoot;
		private double mGootBreedte;
		private double mSpeling;
		private double mSinHoek;
		private double mCosHoek;
		private double mTanHoek;
		#endregion

		#region Constructor
		public DhKnooplijnDak_Wand_Goot_overhoeks_prefab(DhInstantie instantie) : base(instantie) {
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

			result.Add(ODOPB.PrefabGootOverhoeks);

			return result;
		}

		protected override Guid KenmerkGuidVoorHoek() {
			// Returns the same key that OnderscheidendeDOIDs adds.
			return KNKM.OnderleggerOverhoekseGoot;
		}

		protected override double GootBreedte() {
			if (mGoot == null) return 0.0;

			return mGoot.BreedteNaCorrectie;
		}

		#endregion

		#region Analyse
		private bool Analyseer() {
			foreach (var _tupleItem in GeefOpbouwItems()) {
				switch (_tupleItem.Item1) {
					case "goot": mGoot = new DhKnoopLijnOnderdeelGootbak(_tupleItem.Item2); break;
					case "muurplaat": mMuurplaat = new DhKnoopLijnOnderdeelMuurplaat(_tupleItem.Item2); break;
					case "vogelschroot": mVogelschroot = new DhKnoopLijnOnderdeelVogelschroot(_tupleItem.Item2); break;
				}
			}

			return true;
		}
		#endregion

		#region Terugleggingen		
		public override double TerugleggingDakvlak() {
			BerekenBenodigdeWaardes();

			// Below the minimum, the normal result is reduced by mMinOverstek / mCosHoek and
			// increased by mOverstek. Take 45°, plate 20, front 100 and gutter 150: compensation ≈
			// 91.9, minimum 206, normal result 10 + 10 + 130 = 150. With mOverstek 150 it becomes
			// −291.3 + 300 ≈ 8.7.
			if (mOverstek < mMinOverstek) return -(mMinOverstek / mCosHoek) + (10 + mSpeling + mOverstekCompDakVlak / mCosHoek + mOverstek);
			
			return 10 + mSpeling + mOverstekCompDakVlak / mCosHoek;
		}

		public override double TerugleggingDakAfwerking() {
			BerekenBenodigdeWaardes();

			// Uses the same shortfall rule, with gutter width less 25 as the constant part.
			if (mOverstek < mMinOverstek) return -(mMinOverstek / mCosHoek) + (mGootBreedte - 25 + mOverstekCompDakVlak / mCosHoek + mOverstek);
			
			return mGootBreedte - 25 + mOverstekCompDakVlak / mCosHoek;
		}

		public override double TerugleggingDakConstructie() {
			BerekenBenodigdeWaardes();

			// Horizontal overhang plus full wall thickness, both converted to slope lengths.
			return mOverstek / mCosHoek + mBuitenwandDikteTotaal / mCosHoek;
		}

		public override double TerugleggingBuitenblad() {
			BerekenBenodigdeWaardes();

			// Gives the vertical drop over the outer leaf at the pitch; Binnenblad and Isolatie
			// return the same value.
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
			BerekenBenodigdeWaardes();

			ZetOverstekBereik(mMinOverstek, mMaxOverstek);

			var _lengte = new DhGeLijnSegment(BovenkantDakPakket);

			if (mGoot != null) {
				var _hoogtekgb = new Guid("79757eef-cf39-409c-b847-a06a84e22874");
				// The inner height of the gutter box's nested item is set to the roof plate
				// thickness.
				mGoot.ZetEigenschapVanGenesteOpbouwItem(_hoogtekgb, mHoogteBinnenzijdeGoot, Property.MaterialInternalHeight);
				mGoot.ZetLengte(_lengte.Lengte() + LengteHoekoplossingCorrectie());
			}

			if (mMuurplaat != null) {
				mMuurplaat.ZetLengte(_lengte.Lengte());
				mMuurplaat.ZetEigenschap("diepte afschuining", mDiepteAfschuiningMuurplaat);
				mMuurplaat.ZetEigenschap("hoogte voorzijde", mHoogteVoorzijdeMuurplaat);
			}

			if (mVogelschroot != null) mVogelschroot.ZetLengte(_lengte.Lengte() + LengteHoekoplossingCorrectie());

			base.SetPropertiesAndValues();
		}

		private void BerekenBenodigdeWaardes() {
			mDakPlaatDikte = DakVlakDikte - DakAfwerkingDikte;
			mBuitenbladDikte = GeefDikteBuitenBlad();
			mBuitenwandDikteTotaal = GeefDikteWand();
			// The clearance here is 10, and it feeds both the minimum overhang and the Dakvlak
			// setback.
			mSpeling = 10;
			mSinHoek = Math.Sin(Helling);
			mCosHoek = Math.Cos(Helling);
			mTanHoek = Math.Tan(Helling);
			mOverstek = OverstekMaat;

			if (mGoot != null) {

				// Inner gutter height equals the roof plate thickness. With no gutter, this, the
				// front height and the width keep 0 or their earlier values.
				mHoogteBinnenzijdeGoot = mDakPlaatDikte;
				mHoogteVoorzijdeGoot = mGoot.HoogteVoorzijde;
				mGootBreedte = mGoot.Breedte;
			}

			// Here the compensation is a horizontal length: (front height + 10 + inner height) ×
			// sin. For example, (100 + 10 + 20) × 0.7071 ≈ 91.9.
			mOverstekCompDakVlak = (mHoogteVoorzijdeGoot + 10 + mHoogteBinnenzijdeGoot) * mSinHoek;

			if (mMuurplaat != null) {
				mDiepteAfschuiningMuurplaat = 25;
				mHoogteVoorzijdeMuurplaat = mMuurplaat.Hoogte - (mTanHoek * mDiepteAfschuiningMuurplaat);
			}

			// Adds the horizontal gutter width plus mSpeling to the compensation and rounds up:
			// 160 × 0.7071 + 91.9 ≈ 205.06 gives 206. The maximum is fixed at 3000.
			mMinOverstek = Math.Ceiling((mGootBreedte + mSpeling) * mCosHoek + mOverstekCompDakVlak);
			mMaxOverstek = 3000;
		}
		#endregion

		#region Geometrie	
		protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie) {
			var _stramienmidden = new DhGeLijnSegment(StramienKnooplijn);

			if (mGoot != null && !mGoot.IsOnderdeelObjectGeen) {
				var _gootPlaatsing = new DhGeTransformatie(OnderkantDakAfwerking);

				_gootPlaatsing.RoteerX(Helling, OnderkantDakAfwerking);
				// Moves the gutter to the end of its width up the slope plus the compensation; for
				// the vertical part, the compensation is first turned back into a slope length.
				_gootPlaatsing.Verplaats(new DhGePunt(0, mGootBreedte * mCosHoek + mOverstekCompDakVlak, (mGootBreedte + (mOverstekCompDakVlak / mCosHoek)) * mSinHoek));

				if (mOverstek < mMinOverstek) {
					// Pulls back horizontally by mMinOverstek − mOverstek and down by that amount
					// times tan, so the part stays on the slope line.
					_gootPlaatsing.Verplaats(new DhGePunt(0, -mMinOverstek + mOverstek, -((mMinOverstek - mOverstek) * mTanHoek)));
				}

				mGoot.GeefExtrusie(doelGeometrie, _gootPlaatsing);
			}

			if (mMuurplaat != null && !mMuurplaat.IsOnderdeelObjectGeen) {
				var _muurplaatPlaatsing = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), StramienKnooplijn.BeginPunt);

				_muurplaatPlaatsing.Verplaats(new DhGePunt(0, mMuurplaat.Breedte - mBuitenbladDikte + mMuurplaat.HoogteVoorzijde / mTanHoek, -(mTanHoek * mBuitenbladDikte)));

				doelGeometrie.Model3D.Add(mMuurplaat.TekenExtrusie(_stramienmidden, _muurplaatPlaatsing, doelGeometrie));
			}

			if (mVogelschroot != null && !mVogelschroot.IsOnderdeelObjectGeen && VogelSchrootTekenen) {
				var _vogelschrootPlaatsing = new DhGeTransformatie(OnderkantDakAfwerking);

				_vogelschrootPlaatsing.RoteerX(Helling, OnderkantDakAfwerking);
				// Uses the same offset and shortfall pull-back as the gutter, so both stay
				// aligned.
				_vogelschrootPlaatsing.Verplaats(new DhGePunt(0, mGootBreedte * mCosHoek + mOverstekCompDakVlak, (mGootBreedte + (mOverstekCompDakVlak / mCosHoek)) * mSinHoek));

				if (mOverstek < mMinOverstek) {
					_vogelschrootPlaatsing.Verplaats(new DhGePunt(0, -mMinOverstek + mOverstek, -((mMinOverstek - mOverstek) * mTanHoek)));
				}

				mVogelschroot.GeefExtrusie(doelGeometrie, _vogelschrootPlaatsing);
			}

			// Base geometry is added after the own parts.
			base.VerwerkKnoopGeometrie(doelGeometrie);
		}
		#endregion
	}
}
