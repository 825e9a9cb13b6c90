/*
 * Models one kind of roof node line as a set of optional part objects, and sizes and draws each
 * part along the node line. The constructor runs the base class's analysis and, if it succeeds,
 * the local Analyseer, which fills the part fields from the build-up items by role name.
 * SetPropertiesAndValues then sets lengths, angles and spacing on the parts found, and
 * VerwerkKnoopGeometrie places their geometry. The two steps share state: ruiterDragerNaam,
 * mWerkendeLengte, bkDakConstructie and ruiterHoogte are written by SetPropertiesAndValues and
 * read while drawing. If SetPropertiesAndValues has not run first, those values are still 0 or
 * empty.
 */
using System;
using System.Collections.Generic;
using DhGebouwModel;
using DhGebouwModel;
using DhGebouwModel;
using DhGebouwModel;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Ruimte;

namespace Stramien.Gevel
{
	public class DhKnooplijnDak_Dak_Lood_op_ruiter : DhKnooplijnDak_Dak
	{
		public DhKnooplijnDak_Dak_Lood_op_ruiter(DhInstantie instantie)
			: base(instantie)
		{
			// Set to a non-null value so the later Contains("nagel") checks do not fail when no
			// ruiterdrager part exists; the "nagel" branches are then not taken.
			ruiterDragerNaam = "";
			// The cast selects the base class's Analyseer, because the private one below does not
			// override it. The local parts are read only when the base analysis returns true.
			if (((DhKnooplijn)this).Analyseer())
				Analyseer();
		}

	    private string ruiterDragerNaam;

        /// <summary>
        /// Adds this type's two identifiers to the base list, so the node line can be told apart
        /// from other roof node lines.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
		{
			List<Guid> OnderscheidendeDOIDs = base.OnderscheidendeDOIDs();
			OnderscheidendeDOIDs.Add(KNST.Nok);
			OnderscheidendeDOIDs.Add(KNKM.OnderleggerNokLood);
			return OnderscheidendeDOIDs;
		}

		/// <summary>
		/// Maps each build-up item to a part field by the role in Item1. Unknown roles are ignored,
		/// a repeated role overwrites the earlier part, and missing roles leave their field null.
		/// It always returns true.
		/// </summary>
		bool Analyseer()
		{
			var dhPairs = GeefOpbouwItems();
			foreach (Tuple<string, DhInstantie, string> dhComp in dhPairs)
			{
				switch (dhComp.Item1)
				{
					case "afdekking":
						mLood = new DhKnoopLijnOnderdeelLoodAfdekking(dhComp.Item2);
						break;
					case "profiel":
						mProfiel = new DhKnoopLijnOnderdeelNokProfiel(dhComp.Item2);
						break;
					case "ruiter":
						mRuiter = new DhKnoopLijnOnderdeelRuiter(dhComp.Item2);
						break;
					case "ruiterdrager":
						mRuiterDrager = new DhKnoopLijnOnderdeelRuiterDrager(dhComp.Item2);
						break;
					case "nokgording":
						mNokGording = new DhKnoopLijnOnderdeelNokGording(dhComp.Item2);
						break;
				}
			}
			return true;
		}
		/// <summary>
		/// Centre spacing of the ruiterdrager copies, copied from HOHmaat. It stays 0 when there is
		/// no ruiterdrager.
		/// </summary>
		private double mWerkendeLengte;
        /// <summary>
        /// Written only when mRuiter exists and the drager name lacks "nagel". It is used as the
        /// height offset for the ruiter, the drager and the lood.
        /// </summary>
        double bkDakConstructie;
        double ruiterHoogte;

        DhKnoopLijnOnderdeelLoodAfdekking mLood = null;
	    DhKnoopLijnOnderdeelNokProfiel mProfiel = null;
	    DhKnoopLijnOnderdeelRuiter mRuiter = null;
        DhKnoopLijnOnderdeelRuiterDrager mRuiterDrager = null;
	    DhKnoopLijnOnderdeelNokGording mNokGording = null;
        
        /// <summary>
        /// BerekenAlleBenodigdeVariabelen reads the spacing of mRuiterDrager only when a roll
        /// support part is present.
        /// </summary>
        public override void SetPropertiesAndValues()
        {
            BerekenAlleBenodigdeVariabelen();
            DhGeLijnSegment DakLijn = new DhGeLijnSegment(StramienKnooplijn);
            if (mRuiterDrager != null)
            {
                ruiterDragerNaam = mRuiterDrager.OpbouwInstantie.Naam;
                // Parts per metre comes from the spacing in millimetres: a spacing of 400 gives
                // 1000 / 400 = 2.5.
                double NewPartsPerMeter = Math.Round(1000 / mWerkendeLengte, 2);
                mRuiterDrager.ZetEigenschap(Property.PartNumberOfPartsPerMeter, NewPartsPerMeter);
                // The complement of the slope, so a 30° slope gives 60.
                mRuiterDrager.ZetEigenschap("hoek", 90 - HellingGrad);
                if (mRuiter != null)
                    mRuiterDrager.ZetEigenschap("kopbreedte", mRuiter.Breedte);
            }
            if (mRuiter != null)
            {
                mRuiter.ZetLengte(DakLijn.Lengte());
                // With a "nagel" drager the height is the ridge height minus half the ruiter width
                // times tan of the slope; for example, width 100 at 45° gives z − 50. Otherwise
                // the height works out to DakAfwerkingDikte / cos(slope) − 10; for example,
                // thickness 40 at 60° gives 80 − 10 = 70.
                if (ruiterDragerNaam.Contains("nagel"))
                {
                    ruiterHoogte = NokSegment.BeginPunt.z - mRuiter.Breedte / 2 * Math.Tan(Helling);
                }
                else
                {
                    bkDakConstructie = NokSegment.BeginPunt.z - DakAfwerkingDikte / Math.Cos(Helling);
                    ruiterHoogte = NokSegment.BeginPunt.z - (bkDakConstructie + 10);
                }
                mRuiter.ZetHoogte(ruiterHoogte);
            }
            if (mNokGording != null)
            {
                mNokGording.ZetLengte(DakLijn.Lengte());
            }
            if (mLood != null)
            {
                mLood.ZetLengte(DakLijn.Lengte());
                // The lead cover takes the roll's width when a roll part is present.
                if (mRuiter != null)
                    mLood.ZetBreedte(mRuiter.Breedte);
                mLood.ZetEigenschap("hoek", 90 - HellingGrad);
            }
            if (mProfiel != null)
            {
                mProfiel.ZetLengte(DakLijn.Lengte());
            }
        }

        #region nokken

        /// <summary>
        /// Lifts the node line by (SchilDikte − SchilUitlijning) / cos(slope); for example, 100 −
        /// 20 = 80 at 60° gives 160. If the cosine is 0 or NaN, the line is returned unshifted.
        /// </summary>
        public override DhGeLijnSegment NokSegment
        {
            get
            {
                DhGeLijnSegment _totaalRuiterSegment = new DhGeLijnSegment(this.StramienKnooplijn);
                var _trans = new DhGePunt();
                if( Math.Cos(Helling) != 0 && !double.IsNaN(Math.Cos(Helling)))
                    _trans.z += (SchilDikte - SchilUitlijning) / Math.Cos(Helling);
                _totaalRuiterSegment.Transformeer(new DhGeTransformatie(_trans));
                return _totaalRuiterSegment;
            }
        }
        #endregion

        #region overige methode

        /// <summary>
        /// For example, (SchilDikte − SchilUitlijning) = 80 at 45° gives −80.
        /// </summary>
        public override double TerugleggingDakAfwerking()
        {
            return -((SchilDikte - SchilUitlijning) * Math.Tan(mHelling));
        }

        /// <summary>
        /// The same as TerugleggingDakAfwerking, but DakAfwerkingDikte is first taken off the shell
        /// thickness.
        /// </summary>
        public override double TerugleggingDakvlak()
        {
            return -((SchilDikte - SchilUitlijning - DakAfwerkingDikte) * Math.Tan(mHelling));

        }

        public override double TerugleggingDakConstructie()
        {
            return 50;
        }

        #endregion

        #region private methodes
        /// <summary>
        /// Must run before the parts-per-metre step in SetPropertiesAndValues, which divides by
        /// mWerkendeLengte.
        /// </summary>
        private void BerekenAlleBenodigdeVariabelen()
        {
            if (mRuiterDrager != null)
                mWerkendeLengte = mRuiterDrager.HOHmaat;
        }
        #endregion

        /// <summary>
        /// Structural parts (ruiter, ruiterdrager, nokgording) are drawn only when the node line
        /// has no Parent. The lood and the profiel are drawn in every case. Extrusions are
        /// collected in _holder and added to the model before the base class draws its own
        /// geometry.
        /// </summary>
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            DhGeLijnSegment DakLijn = new DhGeLijnSegment(StramienKnooplijn);
            DhGeLijnSegment DakPakket = new DhGeLijnSegment(BovenkantDakPakket);
            DhGeElementen _holder = new DhGe3DModel();

            bool bIsDakAls = false;
            if (this.Parent == null)
            {
                bIsDakAls = true;
            }

            if (mRuiter != null && !mRuiter.IsOnderdeelObjectGeen && bIsDakAls)
            {
                // The axis swap makes the extrusion run along the node line. The offset centres
                // the ruiter on its width and raises it to bkDakConstructie.
                var RuiterOpbouw = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs());
                RuiterOpbouw.Verplaats(new DhGePunt(0, -mRuiter.Breedte / 2, bkDakConstructie));
                var RuiterDakVlak = mRuiter.TekenExtrusie(DakLijn, RuiterOpbouw, doelGeometrie);
                if (RuiterDakVlak != null)
                {
                    _holder.Add(RuiterDakVlak);
                }
            }

            if (mRuiterDrager != null && !mRuiterDrager.IsOnderdeelObjectGeen && bIsDakAls)
            {
                double hoogte = 0;
                // A "nagel" drager is placed at height 0, and other drager kinds at
                // bkDakConstructie.
                if (!ruiterDragerNaam.Contains("nagel"))
                {
                    hoogte = bkDakConstructie;
                }
                var LoodlatRuiterOpsplitsing = new DhGeTransformatie(new DhGePunt(mWerkendeLengte, 0, 0));

                double RuiterKopbreedte = mRuiterDrager.Kopbreedte;
                // Whole spacings fit after the head width, and the leftover is split over both
                // ends. For example, length 3000, head 50 and spacing 600 give floor(2950 / 600) =
                // 4 and a start of (3000 − 2400) / 2 = 300. The increment then places 5 copies, at
                // 300, 900 … 2700.
                int nAantal = (int)Math.Floor((DakLijn.Lengte() - (RuiterKopbreedte))
                                              / mWerkendeLengte); //Alleen hele schaarsen
                var RuiterOpbouw = new DhGeTransformatie(new DhGePunt((DakLijn.Lengte() -
                                                                      mWerkendeLengte * nAantal) * 0.5, 0, hoogte));
                nAantal++;
                mRuiterDrager.Plaats(doelGeometrie, RuiterOpbouw, nAantal, LoodlatRuiterOpsplitsing);
            }

            if (mNokGording != null && !mNokGording.IsOnderdeelObjectGeen && bIsDakAls)
            {
                var NokgordingDakOpbouw = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs());
                // The nokgording hangs below the node line, shifted down by its own height and
                // centred on its width.
                NokgordingDakOpbouw.Verplaats(new DhGePunt(0, -mNokGording.Breedte / 2, -mNokGording.Hoogte));
                var NokgordingDakVlak =
                    mNokGording.TekenExtrusie(DakLijn,  NokgordingDakOpbouw, doelGeometrie);
                if (NokgordingDakVlak != null)
                {
                    _holder.Add(NokgordingDakVlak);
                }
            }
            if (mLood != null && !mLood.IsOnderdeelObjectGeen)
            {
                DhGeTransformatie aloodoffset = new DhGeTransformatie();

                // The lood sits on top of the ruiter. For drager kinds other than "nagel" it is
                // raised further by bkDakConstructie.
                if (ruiterDragerNaam.Contains("nagel"))
                {
                    aloodoffset.Verplaats(new DhGePunt(0, 0, (mRuiter != null ? mRuiter.Hoogte : 0)));
                }
                else
                {
                    aloodoffset.Verplaats(new DhGePunt(0, 0, bkDakConstructie + (mRuiter != null ? mRuiter.Hoogte : 0)));
                }
                mLood.GeefExtrusie(doelGeometrie, aloodoffset);
            }
            if (mProfiel != null && !mProfiel.IsOnderdeelObjectGeen)
            {
                // The profiel is centred on its width and placed 30 above the ruiter height, or at
                // 30 when there is no ruiter.
                DhGePunt NokofsetPt1 = new DhGePunt(0, -mProfiel.Breedte / 2,
                                                    (mRuiter != null ? mRuiter.Hoogte : 0) + 30);
                DhGeTransformatie NokofsetTrans = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.ZAs(), DhGeRichting.YAs(), NokofsetPt1);

                mProfiel.GeefExtrusie(doelGeometrie, NokofsetTrans);
            }
            doelGeometrie.Model3D.AddRange(_holder);
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
    }
}
