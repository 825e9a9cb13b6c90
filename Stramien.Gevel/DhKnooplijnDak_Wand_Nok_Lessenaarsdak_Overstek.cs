/*
 * Builds the ridge node of a mono-pitch roof with an overhang against a wall, adding a fascia,
 * soffit finishing, brackets, ridge tiles, a wall plate and battens to the base node. The
 * constructor sorts the build-up items into part fields by name. BerekenBenodigdeWaardes turns the
 * slope, layer thicknesses and overhang into shared cached sizes and counts, and writes several of
 * them back onto the parts. Most overrides call it first, so those fields are current when a
 * setback is returned or geometry is placed. VerwerkKnoopGeometrie then calls one Plaats method
 * per present part before handing over to the base geometry.
 */
using Stramien.Geometrie;

using DhObject;

using DhGeometrie;

namespace Stramien.Gevel
{
	/// <summary>
	/// Each part field stays null when the build-up has no item of that name. Several formulas read
	/// mRegel and mBoei without a null check, so those items must be present whenever such a branch
	/// runs.
	/// </summary>
	public class DhKnooplijnDak_Wand_Nok_Lessenaarsdak_Overstek : DhKnooplijnDak_Wand_Nok_Lessenaarsdak
	{
		/// <summary>
		/// The cosine, sine and tangent of Helling are cached here by BerekenBenodigdeWaardes and
		/// read by the setback and placement methods.
		/// </summary>
		private double mCosHoek;
		private double mSinHoek;
		private double mTanHoek;
		private double mBreedteBoei;
		private double mDikteBuitenblad;
		private double mDakplaatDikte;
		private double mBinnenzijdeWand;
		private double mDikteBinnenblad;
		/// <summary>
		/// Copied from OverstekMaat. The soffit and the brackets are only sized and placed when
		/// this exceeds 50.
		/// </summary>
		private double mOverstek;
		/// <summary>
		/// The tile's working width, in millimetres as the tiles-per-metre formula shows. When the
		/// part reports zero, the tile width minus 40 is used instead.
		/// </summary>
		private double mWerkendeBreedte;
		private double mHoogteVoorzijdeMuurplaat;
		private double mDiepteAfschuiningMuurplaat;
		private int mAantalPannen;
		private int mAantalRegels;
		private double mKlosLengte;
		private int mAantalKlossen;
		private double mBreedteAfwerking;

		private string mOpbouwNaam;
		/// <summary>
		/// Computed as 0 divided by the cosine, so it is zero for any slope whose cosine is not
		/// zero.
		/// </summary>
		private double mCorrectieWandDikte;
		private readonly bool mEindpanPlaatsen;
		private string mKenmerkendeGrondstof;
		/// <summary>
		/// Read from the joint composition. It switches fascia, soffit, batten and bracket between
		/// the trimmed and untrimmed formulas.
		/// </summary>
		private bool isRoofingSlabTrimmed;

		private DhKnoopLijnOnderdeelBoei mBoei = null;
		private DhKnoopLijnOnderdeelAfwerking mAfwerking = null;
		private DhKnoopLijnOnderdeelKlos mKlos = null;
		private DhKnoopLijnOnderdeelChaperonePan mChaperonePan = null;
		private DhKnoopLijnOnderdeelMuurplaat mMuurplaat = null;
		private DhKnoopLijnOnderdeelRegel mRegel = null;

		/// <summary>
		/// The batten and bracket spacings start at 300 and 600 and are overwritten with the
		/// stretched spacing on every recalculation. The ventilation gap is 10 and the extra fascia
		/// length is 5.
		/// </summary>
		private double mHOHmaatRegel = 300;
		private double mHOHmaatKlos = 600;
		private double mVentilatiekier = 10;
		private double mOverlengte = 5;

		public DhKnooplijnDak_Wand_Nok_Lessenaarsdak_Overstek(DhInstantie instantie)
			: base(instantie)
		{
			mHOHmaatRegel = 300;
			mHOHmaatKlos = 600;
			mVentilatiekier = 10;
			mOverlengte = 5;
			// The part fields are only filled when the base analysis succeeds; otherwise they all
			// stay null.
			if(base.Analyseer())
			{
				Analyseer();
			}
		}

		/// <summary>
		/// Appends the overhang ridge underlay id to the base list, so this variant has its own
		/// distinguishing set.
		/// </summary>
		public override System.Collections.Generic.List<System.Guid> OnderscheidendeDOIDs()
		{
			System.Collections.Generic.List<System.Guid> doids = base.OnderscheidendeDOIDs();
			doids.Add(GalreLin.KNKM.OnderleggerNokMetOverstek);
			return doids;
		}

		/// <summary>
		/// Matches each build-up item on its exact name. Unknown names are skipped, and for a
		/// repeated name the last item wins. It always returns true.
		/// </summary>
		private bool Analyseer()
		{
			foreach(var tupple in GeefOpbouwItems())
			{
				switch(tupple.Item1)
				{
					case "boeiboord":
						mBoei = new DhKnoopLijnOnderdeelBoei(tupple.Item2);
						break;
					case "afwerking":
						mAfwerking = new DhKnoopLijnOnderdeelAfwerking(tupple.Item2);
						break;
					case "nok-, kepervorst":
						mChaperonePan = new DhKnoopLijnOnderdeelChaperonePan(tupple.Item2);
						break;
					case "muurplaat":
						mMuurplaat = new DhKnoopLijnOnderdeelMuurplaat(tupple.Item2);
						break;
					case "regel":
						mRegel = new DhKnoopLijnOnderdeelRegel(tupple.Item2);
						break;
					case "klos":
						mKlos = new DhKnoopLijnOnderdeelKlos(tupple.Item2);
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns 0 without ridge tiles. Otherwise it picks one of four formulas from
		/// mEindpanPlaatsen and whether the build-up name contains "haaks". mOpbouwNaam is only
		/// filled by PlaatsChaperonePan, so before placement the "haaks" branches are not taken.
		/// Example for the last formula: at 45° with a slab of 100 and a batten width of 50, the
		/// result is 0 - 100 + 50 / 0.7071 ≈ -29.3.
		/// </summary>
		public override double TerugleggingDakAfwerking()
		{
			BerekenBenodigdeWaardes();
			if(mChaperonePan == null)
			{
				return 0;
			}

			if(mEindpanPlaatsen && (mOpbouwNaam?.Contains("haaks") ?? false))
			{
				return -mCorrectieWandDikte - mRegel.Breedte + 216 - mBoei.Dikte;
			}
			else if(mEindpanPlaatsen)
			{
				return -mCorrectieWandDikte - mTanHoek * mDakplaatDikte + mRegel.Breedte / mCosHoek + 216;
			}
			else if(mOpbouwNaam?.Contains("haaks") ?? false)
			{
				return -mCorrectieWandDikte - mRegel.Breedte - mBoei.Dikte;
			}

			return -mCorrectieWandDikte - mTanHoek * mDakplaatDikte + mRegel.Breedte / mCosHoek;
		}

		/// <summary>
		/// Does not recalculate; it uses the trim flag and cosine from the last
		/// BerekenBenodigdeWaardes call. When trimmed, the setback is the batten width minus the
		/// gap, measured along the slope: (50 - 10) / cos 45° ≈ 56.6.
		/// </summary>
		public override double TerugleggingDakvlak()
		{
			if(isRoofingSlabTrimmed)
			{
				return -mCorrectieWandDikte + (mRegel.Breedte - mVentilatiekier) / mCosHoek;
			}

			return -mCorrectieWandDikte;
		}

		/// <summary>
		/// Projects the horizontal wall thickness plus the overhang onto the slope. Example: (300 +
		/// 400) / cos 60° = 1400.
		/// </summary>
		public override double TerugleggingDakConstructie()
		{
			BerekenBenodigdeWaardes();
			return (GeefDikteWand() + mOverstek) / mCosHoek;
		}

		/// <summary>
		/// The vertical rise over the offset to the inner wall face, plus the wall plate's front
		/// height when a wall plate is present.
		/// </summary>
		public override double TerugleggingBinnenblad()
		{
			BerekenBenodigdeWaardes();
			if(mMuurplaat != null)
			{
				return mTanHoek * mBinnenzijdeWand + mHoogteVoorzijdeMuurplaat;
			}
			return mTanHoek * mBinnenzijdeWand;
		}

		/// <summary>
		/// With a wall plate this equals the inner-leaf setback. Without one, the rise is taken
		/// over the offset minus the inner-leaf thickness.
		/// </summary>
		public override double TerugleggingIsolatie()
		{
			BerekenBenodigdeWaardes();
			if(mMuurplaat != null)
			{
				return mTanHoek * mBinnenzijdeWand + mHoogteVoorzijdeMuurplaat;
			}
			return mTanHoek * (mBinnenzijdeWand - mDikteBinnenblad);
		}

		/// <summary>
		/// A unit vector in the YZ plane tilted by mHelling. It is normalised even though (0, sin,
		/// cos) already has length one.
		/// </summary>
		protected override DhGeRichting HaaksDakHoek
		{
			get
			{
				var yAs = System.Math.Sin(mHelling);
				var zAs = System.Math.Cos(mHelling);
				return new DhGeRichting(0, yAs, zAs).Genormaliseerd();
			}
		}

		/// <summary>
		/// Runs after the base properties and after a recalculation, so the tile working width and
		/// the wall-plate values are current.
		/// </summary>
		public override void SetPropertiesAndValues()
		{
			// valideer geometrie
			DhGeLijnSegment baseLijn = new DhGeLijnSegment(StramienKnooplijn);

			// roep Basis class aan
			base.SetPropertiesAndValues();

			//werkende breedte
			BerekenBenodigdeWaardes();

			//pannen
			if(mChaperonePan != null)
			{
				// The number of tiles per meter follows from the working width in millimetres.
				mChaperonePan.ZetEigenschap(GalreLin.Property.PartNumberOfPartsPerMeter, 1000.0 / mWerkendeBreedte);
			}

			// Boei
			if(mBoei != null)
			{
				// The fascia runs the full length of the top line of the roof package.
				mBoei.ZetLengte(BovenkantDakPakket.Lengte());
			}

			//muurplaat
			if(mMuurplaat != null)
			{
				mMuurplaat.ZetLengte(BovenkantDakPakket.Lengte());
				mMuurplaat.ZetEigenschap("hoogte voorzijde", mHoogteVoorzijdeMuurplaat);
				mMuurplaat.ZetEigenschap("diepte afschuining", mDiepteAfschuiningMuurplaat);
			}

			//Klos
			if(mKlos != null)
			{
				// Reads the bracket length back from the part after BerekenBenodigdeWaardes has
				// set it.
				mKlosLengte = mKlos.Lengte;
			}
		}

		/// <summary>
		/// The order of steps matters. Trig values come first, then the fascia width, then the
		/// soffit width, which uses mBoei.Dikte and mRegel.Breedte. Tiles, wall plate and battens
		/// follow, with batten length taken from the fascia width, and finally the brackets, whose
		/// length comes from the soffit width. With an overhang of 50 or less, mBreedteAfwerking
		/// and the bracket count keep their previous values.
		/// </summary>
		public void BerekenBenodigdeWaardes()
		{
			var jointComP = Instantie.GeefOpbouwItems()[GalreLin.Property.JointComposition];
			if((jointComP?.Waarde as DhRelatie)?.Count > 0)
			{
				var jointCom = Instantie.Model[(jointComP.Waarde as DhRelatie)[0]];

				// The trim flag from the joint composition is only read when that item holds a
				// composition. A missing flag value counts as trimmed. Without it, the value from
				// an earlier call stays.
				isRoofingSlabTrimmed = (bool?)jointCom.Items[GalreLin.Property.RoofingSlabTrim].Waarde ?? true;
			}

			mCosHoek = System.Math.Cos(Helling);
			mSinHoek = System.Math.Sin(Helling);
			mTanHoek = System.Math.Tan(Helling);
			// This is the slab thickness without the finishing layer; it is the basis of the
			// fascia width.
			mDakplaatDikte = DakVlakDikte - DakAfwerkingDikte;
			mDikteBuitenblad = GeefDikteBuitenBlad();
			mBinnenzijdeWand = GeefOffsetTotBinnenzijdeWand();
			mDikteBinnenblad = GeefDikteBinnenBlad();
			mCorrectieWandDikte = (0 / mCosHoek);



			//Boei
			if(isRoofingSlabTrimmed)
			{
				// Without a "klos" item in the build-up no bracket height is added.
				if(mKlos != null && mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
				{
					// For a "gootklos" the bracket height is left out. Because the slab is
					// trimmed, the thickness is measured along the slope. Example: 100 / cos 45° +
					// 5 ≈ 146.4.
					mBreedteBoei = (mDakplaatDikte / mCosHoek) + mOverlengte;
				}
				else
				{
					mBreedteBoei = ((mDakplaatDikte + (mKlos?.Hoogte ?? 0)) / mCosHoek) + mOverlengte;
				}
			}
			else if(mKlos != null && mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
			{
				// Untrimmed, the widths add the finishing thickness as plain heights, without
				// dividing by the cosine.
				mBreedteBoei = mDakplaatDikte + (mAfwerking?.Dikte ?? 0) + mOverlengte;
			}
			else
			{
				mBreedteBoei = mDakplaatDikte + (mAfwerking?.Dikte ?? 0) + mOverlengte + (mKlos?.Hoogte ?? 0);
			}
			mBoei?.ZetBreedte(mBreedteBoei);

			//overstek maat afwerking

			mOverstek = OverstekMaat;
			// Overhangs of 50 or less get no soffit finishing, and mBreedteAfwerking is not
			// recomputed.
			if(mOverstek > 50)
			{
				mAfwerking?.ZetLengte(BovenkantDakPakket.Lengte());
				if(isRoofingSlabTrimmed)
				{
					// Example: overhang 400, fascia thickness 22, slope 60° and batten width 50
					// give (400 - 22 - 10) / 0.5 + 50 = 786.
					mBreedteAfwerking = ((mOverstek - mBoei.Dikte - mVentilatiekier) / mCosHoek) + mRegel.Breedte;
				}
				else if(mKlos != null && mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
				{
					mBreedteAfwerking = ((mOverstek + mRegel.Breedte - mVentilatiekier) / mCosHoek);
				}
				else
				{
					mBreedteAfwerking = ((mOverstek - mBoei.Dikte - mVentilatiekier) / mCosHoek) + (mTanHoek * mDakplaatDikte) + mRegel.Breedte;
				}
				mAfwerking?.ZetBreedte(mBreedteAfwerking);
				// The soffit's height is taken from the fascia thickness.
				mAfwerking?.ZetHoogte(mBoei.Dikte);
			}


			//pannen
			if(mChaperonePan != null)
			{
				mWerkendeBreedte = mChaperonePan.WerkendeBreedte;
				if(mWerkendeBreedte == 0)
				{
					mWerkendeBreedte = mChaperonePan.Breedte - 40;
				}
				// Truncates to whole tiles: 3100 / 300 gives 10.
				mAantalPannen = (int)(BovenkantDakPakket.Lengte() / mWerkendeBreedte);//rond altijd af naar beneden
			}

			//muurplaat
			if(mMuurplaat != null)
			{
				//hoogte voorzijde muurplaat
				mHoogteVoorzijdeMuurplaat = mMuurplaat.HoogteVoorzijde;

				//bepaal diepte schuine zijde muurplaat 
				mDiepteAfschuiningMuurplaat = (mMuurplaat.Hoogte - mHoogteVoorzijdeMuurplaat) / mTanHoek;
				// The result is NaN for 0 / 0, at zero slope with equal heights. It is clamped to
				// the plate width. Example: height 100, front 60, 45° gives 40.
				if(double.IsNaN(mDiepteAfschuiningMuurplaat) || mDiepteAfschuiningMuurplaat > mMuurplaat.Breedte)
				{
					mDiepteAfschuiningMuurplaat = mMuurplaat.Breedte;
				}

				// When the chamfer fills the full plate width, the front height is recomputed so
				// that the slope ends exactly at the back edge. Example: height 100, width 70, 45°
				// gives a front height of 30.
				if(mDiepteAfschuiningMuurplaat >= mMuurplaat.Breedte)
				{
					mDiepteAfschuiningMuurplaat = mMuurplaat.Breedte;
					mHoogteVoorzijdeMuurplaat = mMuurplaat.Hoogte - (mMuurplaat.Breedte * mTanHoek);
				}
			}

			if(mRegel != null)
			{
				if(isRoofingSlabTrimmed)
				{
					// Trimmed battens are the fascia width minus 50. Untrimmed battens also lose
					// the finishing thickness and 1.5 times the extra length.
					mRegel.ZetLengte(mBreedteBoei - 50);
				}
				else
				{
					mRegel.ZetLengte(mBreedteBoei - (mAfwerking?.Dikte ?? 0) - (mOverlengte * 1.5));
				}

				//bereken aantal regels
				mAantalRegels = (int)((BovenkantDakPakket.Lengte() - mRegel.Breedte) / mHOHmaatRegel);//bepaal aantal regels obv HOH regels te beperkt van elkaar af.
				// This guard avoids a division by zero. When not even one spacing fits, the
				// previous spacing stays. Example: (3000 - 50) / 300 gives 9 spacings of about
				// 327.8; PlaatsRegel then places 10 battens.
				if(mAantalRegels > 0)
				{
					mHOHmaatRegel = (BovenkantDakPakket.Lengte() - mRegel.Breedte) / mAantalRegels;//bepaal aantal regels obv HOH regels te beperkt van elkaar af.
				}
			}

			//klossen
			if(mKlos != null)
			{
				if(isRoofingSlabTrimmed)
				{
					// The bracket length is the soffit width plus the slope rise over the bracket
					// height, minus the gap projected by the cosine. Untrimmed, the fascia
					// thickness and batten width are also subtracted.
					mKlosLengte = mBreedteAfwerking + (mTanHoek * mKlos.Hoogte) - (mCosHoek * mVentilatiekier);
				}
				else
				{
					mKlosLengte = mBreedteAfwerking + (mTanHoek * mKlos.Hoogte) - (mCosHoek * mVentilatiekier) - mBoei.Dikte - mRegel.Breedte;
				}
				mKlos.ZetLengte(mKlosLengte);

				if(mKlos != null && mOverstek > 50)
				{
					//bereken aantal klossen
					mAantalKlossen = (int)((BovenkantDakPakket.Lengte() - mKlos.Breedte) / mHOHmaatKlos);//bepaal aantal klossen obv HOH klossen te beperkt van elkaar af.
					if(mAantalKlossen > 0)
					{
						// This stretches the bracket spacing the same way. Example: (3000 - 50) /
						// 600 gives 4 spacings of 737.5.
						mHOHmaatKlos = (BovenkantDakPakket.Lengte() - mKlos.Breedte) / mAantalKlossen;//bepaal aantal klossen obv HOH klossen te beperkt van elkaar af.
					}
				}
			}
		}

		/// <summary>
		/// Values are recalculated first because each Plaats method reads the cached sizes, counts
		/// and spacings. The parts are placed in this order: tile, fascia with soffit, wall plate,
		/// battens, brackets, then the base geometry.
		/// </summary>
		protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie)
		{
			DhGeLijnSegment baseLijn = new DhGeLijnSegment(StramienKnooplijn);
			DhGeLijnSegment overstekLijn = new DhGeLijnSegment(BovenkantDakPakket);

			BerekenBenodigdeWaardes();
			//roteer 
			DhGeTransformatie transformatieRoteerX = new DhGeTransformatie();
			transformatieRoteerX.RoteerX(-Helling);

			// zet chaperonpan
			if(mChaperonePan != null)
			{
				PlaatsChaperonePan(doelGeometrie);
			}

			//plaats boeiboord
			if(mBoei != null)
			{
				PlaatsBoei(doelGeometrie);
			}

			//plaats muurplaat
			if(mMuurplaat != null)
			{
				PlaatsMuurplaat(doelGeometrie, baseLijn);
			}

			//plaats de regels
			if(mRegel != null)
			{
				PlaatsRegel(doelGeometrie);
			}

			//plaats de klossen
			if(mKlos != null && mOverstek > 50)
			{
				PlaatsKlos(doelGeometrie);
			}

			base.VerwerkKnoopGeometrie(doelGeometrie);
		}

		/// <summary>
		/// Both variants rotate about the underside of the roof plane by pi minus the slope. A
		/// "gootklos" uses mirrored Y and Z axes, is centred on its own width, and is lowered by
		/// the sine and cosine parts of the finishing thickness.
		/// </summary>
		private void PlaatsKlos(DhGeGeometrie doelGeometrie)
		{
			DhGeTransformatie transformatieKlos;

			if(mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
			{
				//roteer eerst eenmaal om X over 90 graden en vervolgens op het hoektoelopende vlak om de bepaalde helling
				transformatieKlos = new DhGeTransformatie(DhGeRichting.XAs(), -DhGeRichting.YAs(), -DhGeRichting.ZAs(), OnderkantDakvlak);
				transformatieKlos.RoteerX(-Helling + System.Math.PI, OnderkantDakvlak);
				transformatieKlos.Verplaats(new DhGePunt(mKlos.Breedte / 2, mOverstek + (mTanHoek * mKlos.Hoogte) - ((mAfwerking?.Dikte ?? 0) * mSinHoek), (mTanHoek * -(mOverstek + (mTanHoek * mKlos.Hoogte))) - ((mAfwerking?.Dikte ?? 0) * mCosHoek)));
			}
			else
			{
				//roteer eerst eenmaal om X over 90 graden en vervolgens op het hoektoelopende vlak om de bepaalde helling
				transformatieKlos = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.XAs(), DhGeRichting.ZAs(), OnderkantDakvlak);
				transformatieKlos.RoteerX(-Helling + System.Math.PI, OnderkantDakvlak);
				transformatieKlos.Verplaats(new DhGePunt(0, mOverstek + (mTanHoek * mKlos.Hoogte), (mTanHoek * -(mOverstek + (mTanHoek * mKlos.Hoogte)))));
			}

			//alle klossen op afstand van X
			if(mAantalKlossen > 0)
			{
				DhGeMassiefElement elementKlos = mKlos.GeefMassiefElement(doelGeometrie, transformatieKlos);


				//Voorkom boeistuk te zien door klossen, clip de klossen
				elementKlos.Vorm = new DhGeClippingOperation(-100, DhGeRichting.YAs(), true, elementKlos.Vorm, new DhGeExtrudedPolygon());

				//Bij beriveltering gaat de klos tot aan het eind van de regel wat resulteert in het zien van de plint
				if(isRoofingSlabTrimmed && !mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
				{

					// The second cut plane moves with the overhang, batten width and ventilation
					// gap, so the trimmed bracket ends at the batten.
					elementKlos.Vorm = new DhGeClippingOperation(-100 - mOverstek + mRegel.Breedte - (mVentilatiekier), -DhGeRichting.YAs(), true, elementKlos.Vorm, new DhGeExtrudedPolygon());
				}

				for(int i = 0; i <= mAantalKlossen; i++)
				{
					DhGeMassiefElement element = elementKlos.Copy() as DhGeMassiefElement;
					DhGeTransformatie transformatieHohKlos = new DhGeTransformatie(new DhGePunt((i * mHOHmaatKlos), 0, 0));
					element.Transformeer(transformatieHohKlos);
					doelGeometrie.Model3D.Add(element);
				}
			}
		}

		/// <summary>
		/// Trimmed battens keep their axes unrotated and are offset by the gap and the slab
		/// projections. Untrimmed battens are tilted with the slope and pulled back by their length
		/// along it.
		/// </summary>
		private void PlaatsRegel(DhGeGeometrie doelGeometrie)
		{
			DhGeTransformatie transformatieregel = new DhGeTransformatie(DhGeRichting.ZAs(), -DhGeRichting.YAs(), -DhGeRichting.XAs(), OnderkantDakAfwerking);
			if(isRoofingSlabTrimmed)
			{
				transformatieregel.Verplaats(new DhGePunt(mRegel.Hoogte, mRegel.Breedte - mVentilatiekier - (mDakplaatDikte * mSinHoek), -((mRegel.Breedte - mVentilatiekier) * mTanHoek) + (mDakplaatDikte * mSinHoek * mTanHoek) - (mRegel.Lengte)));
			}
			else
			{
				transformatieregel.RoteerX(-Helling, OnderkantDakAfwerking);
				transformatieregel.Verplaats(new DhGePunt(mRegel.Hoogte, -mRegel.Lengte * mSinHoek, -mRegel.Lengte * mCosHoek));
			}
			// Places one more batten than the number of spacings, each at the stretched spacing.
			mRegel.Plaats(doelGeometrie, transformatieregel, mAantalRegels + 1, mHOHmaatRegel);
		}

		private void PlaatsMuurplaat(DhGeGeometrie doelGeometrie, DhGeLijnSegment segment)
		{
			DhGeTransformatie transformatieMuurplaat = new DhGeTransformatie(-DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), BinnenkantWand);
			// Lowers the plate by the same rise-plus-front-height that TerugleggingBinnenblad
			// returns, so the plate and the inner leaf meet.
			transformatieMuurplaat.Verplaats(new DhGePunt(0, -mMuurplaat.Breedte, -(mTanHoek * mBinnenzijdeWand) - mHoogteVoorzijdeMuurplaat));
			var muurplaat = mMuurplaat.TekenExtrusie(segment, transformatieMuurplaat, doelGeometrie);

			mMuurplaat.TekenExtrusie(segment, transformatieMuurplaat, doelGeometrie);
			if(muurplaat != null)
			{
				doelGeometrie.Model3D.Add(muurplaat);
			}
		}

		/// <summary>
		/// A trimmed fascia stays unrotated and is shifted by the gap and slab projections. An
		/// untrimmed fascia is tilted with the slope, with the batten width and fascia height split
		/// into sine and cosine parts.
		/// </summary>
		private void PlaatsBoei(DhGeGeometrie doelGeometrie)
		{
			//plaats boeiboord
			DhGePunt draaipunt = new DhGePunt(OnderkantDakAfwerking);
			DhGeTransformatie transformatieboei = new DhGeTransformatie(draaipunt);
			if(isRoofingSlabTrimmed)
			{
				transformatieboei.Verplaats(new DhGePunt(0, -mVentilatiekier - (mDakplaatDikte * mSinHoek), -((mRegel.Breedte - mVentilatiekier) * mTanHoek) + (mDakplaatDikte * mSinHoek * mTanHoek) - mBoei.Hoogte - mVentilatiekier));
			}
			else
			{
				transformatieboei.RoteerX(-Helling, draaipunt);
				transformatieboei.Verplaats(new DhGePunt(0, -mRegel.Breedte * mCosHoek - (mBoei.Hoogte * mSinHoek), mRegel.Breedte * mSinHoek - (mBoei.Hoogte * mCosHoek)));
			}
			mBoei.GeefExtrusieMassiefElement(doelGeometrie, transformatieboei);

			// plaats afwerking onder overstek
			if(mAfwerking != null && mOverstek > 50)
			{

				//roteer eerst eenmaal om X over 90 graden en vervolgens op het hoektoelopende vlak om de bepaalde helling
				DhGeTransformatie transformatieafwerking = new DhGeTransformatie(DhGeRichting.YAs(), -DhGeRichting.ZAs(), DhGeRichting.XAs(), OnderkantDakvlak);
				transformatieafwerking.RoteerX(-Helling + DhKnooplijn.HalfPI, OnderkantDakvlak);
				if(mKlos != null && mKlos.OpbouwInstantie.Naam.Contains("gootklos"))
				{
					transformatieafwerking.Verplaats(new DhGePunt(0, mOverstek - (mVentilatiekier), (mTanHoek * -(mOverstek - (mVentilatiekier))) - (mAfwerking.Dikte / mCosHoek)));
				}
				else
				{
					transformatieafwerking.Verplaats(new DhGePunt(0, mOverstek - (mVentilatiekier), (mTanHoek * -(mOverstek - (mVentilatiekier))) - (((mKlos?.Hoogte ?? 0) + mAfwerking.Dikte) / mCosHoek)));
				}
				mAfwerking.GeefExtrusieMassiefElement(doelGeometrie, transformatieafwerking);
			}

		}

		/// <summary>
		/// Sets mOpbouwNaam and mKenmerkendeGrondstof, which TerugleggingDakAfwerking reads on
		/// later calls.
		/// </summary>
		private void PlaatsChaperonePan(DhGeGeometrie doelGeometrie)
		{
			//roteer 
			DhGeTransformatie transformatieNokpan = new DhGeTransformatie(OnderkantDakAfwerking);
			// Each next tile is shifted along X by the working width.
			DhGeTransformatie transformatieRichting = new DhGeTransformatie(new DhGePunt(mWerkendeBreedte, 0, 0));

			//controleer de opbouw naam
			mOpbouwNaam = mChaperonePan.OpbouwInstantie.Naam;
			mKenmerkendeGrondstof = mChaperonePan.OpbouwInstantie.GeefEigenschapWaarde<string>(new System.Guid("10cb25a9-bf8f-41b5-8716-8fa643cb97eb"), null, true, true);

			if(mEindpanPlaatsen)
			{
				transformatieNokpan.RoteerZ(System.Math.PI, OnderkantDakAfwerking);
				transformatieNokpan.RoteerX(-Helling, OnderkantDakAfwerking);
				if(mOpbouwNaam.Contains("haaks"))
				{
					transformatieNokpan.Verplaats(new DhGePunt(0, -(mRegel.Breedte + mBoei.Dikte) * mCosHoek, (mRegel.Breedte + mBoei.Dikte) * mSinHoek));
				}
				else
				{
					transformatieNokpan.Verplaats(new DhGePunt(0, -(mSinHoek * mDakplaatDikte) + mRegel.Breedte, mTanHoek * ((mSinHoek * mDakplaatDikte) - mRegel.Breedte)));
				}
				mChaperonePan.Plaats(doelGeometrie, transformatieNokpan, mAantalPannen, transformatieRichting);
			}
			else
			{

				// With mEindpanPlaatsen false and no "chaperonpan" in the build-up name, no tile
				// is placed.
				if(mOpbouwNaam.Contains("chaperonpan"))
				{
					var schil = GeefSchilOpbouw(RoofParent) as LantaLio.DhSchilPakketOpbouwDak;

					//transformeer
					transformatieNokpan.RoteerX(-Helling, OnderkantDakAfwerking);

					var polylijn = new DhGePolylijn();

					// Without a raw-material value the general profile is used.
					if(mOpbouwNaam.Contains("haaks") && (mKenmerkendeGrondstof?.ToLower().Contains("terracotta") ?? false))
					{
						transformatieNokpan.Verplaats(new DhGePunt(0, -(mRegel.Breedte + mBoei.Dikte) * mCosHoek, (mRegel.Breedte + mBoei.Dikte) * mSinHoek));
						DhGePunten punten = new DhGePunten();
						punten.Add(new DhGePunt(0, 0, 0));
						punten.Add(new DhGePunt(0, DakAfwerkingDikte, 0));
						punten.Add(new DhGePunt(DakAfwerkingDikte, DakAfwerkingDikte, 0));
						punten.Add(new DhGePunt(DakAfwerkingDikte, -80, 0));
						punten.Add(new DhGePunt(0, -80, 0));
						polylijn = new DhGePolylijn(punten);
						polylijn.Sluit();
					}
					else if(mOpbouwNaam.Contains("haaks") && (mKenmerkendeGrondstof?.ToLower().Contains("betonnen") ?? false))
					{
						transformatieNokpan.Verplaats(new DhGePunt(0, -(mRegel.Breedte + mBoei.Dikte) * mCosHoek, (mRegel.Breedte + mBoei.Dikte) * mSinHoek));
						DhGePunten punten = new DhGePunten();
						punten.Add(new DhGePunt(0, 0, 0));
						punten.Add(new DhGePunt(0, DakAfwerkingDikte, 0));
						punten.Add(new DhGePunt(25, DakAfwerkingDikte, 0));
						punten.Add(new DhGePunt(25, -45, 0));
						punten.Add(new DhGePunt(0, -45, 0));
						polylijn = new DhGePolylijn(punten);
						polylijn.Sluit();
					}
					else
					{
						transformatieNokpan.Verplaats(new DhGePunt(0, -(mSinHoek * mDakplaatDikte) + mRegel.Breedte, mTanHoek * ((mSinHoek * mDakplaatDikte) - mRegel.Breedte)));
						DhGePunten punten = new DhGePunten();
						punten.Add(new DhGePunt(0, 0, 0));
						punten.Add(new DhGePunt(0, DakAfwerkingDikte, 0));
						punten.Add(new DhGePunt(DakAfwerkingDikte + 40, DakAfwerkingDikte, 0));
						punten.Add(new DhGePunt(DakAfwerkingDikte + 40, -15, 0));
						punten.Add(new DhGePunt((DakAfwerkingDikte * mCosHoek) + 10, -(DakAfwerkingDikte * mSinHoek) - 90, 0));
						punten.Add(new DhGePunt(10, -90, 0));
						punten.Add(new DhGePunt(40, -20, 0));
						punten.Add(new DhGePunt(40, 0, 0));
						polylijn = new DhGePolylijn(punten);
						polylijn.Sluit();
					}

					LantaLio.DhSchilLaag extrusieSchil = null;
					// Without a roof shell build-up, a null layer is passed to the extrusion.
					if(schil != null)
					{
						extrusieSchil = schil.DakAfwerking();
					}
					// The chosen profile is extruded over the full length of the top line of the
					// roof package.
					mChaperonePan.PlaatsAlsExtrusie(doelGeometrie, transformatieNokpan, extrusieSchil, polylijn, BovenkantDakPakket.Lengte());

				}
			}
		}
	}
}
