/*
 * Models a roof node line with up to three parts, found by role name through the base analysis
 * followed by the local Analyseer. VerwerkKnoopGeometrie places the gording as an extrusion below
 * the line and spreads copies of the knikpan along the line's length. SetPropertiesAndValues sets
 * no values. Both roof setbacks are overridden: one follows half the angle reported by
 * GeefInwendigeHoek, and the other is fixed at −50.
 */
using System;
using System.Collections.Generic;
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
    [Serializable]
	public class DhKnooplijnDak_Dak_Mansarde_Knik : DhKnooplijnDak_Dak
	{
		public DhKnooplijnDak_Dak_Mansarde_Knik(DhInstantie instantie)
			: base(instantie)
		{
			if (((DhKnooplijn)this).Analyseer())
				Analyseer();
		}


		/// <summary>
		/// Adds the MansardeKnik identifier to the base list.
		/// </summary>
		public override List<Guid> OnderscheidendeDOIDs()
		{
			List<Guid> OnderscheidendeDOIDs = base.OnderscheidendeDOIDs();
			OnderscheidendeDOIDs.Add(KNST.MansardeKnik);
			return OnderscheidendeDOIDs;
		}


		/// <summary>
		/// Recognises the roles "dakpan", "gording" and "folie". Other roles are ignored, and a
		/// repeated role keeps the last item.
		/// </summary>
		bool Analyseer()
		{
			var dhPairs = GeefOpbouwItems();
			foreach (Tuple<string, DhInstantie, string> dhComp in dhPairs)
			{
				switch (dhComp.Item1)
				{
					case "dakpan":
						mKnikpan = new DhKnoopLijnOnderdeelKnikpan(dhComp.Item2);
						break;
					case "gording":
						mGording = new DhKnoopLijnOnderdeelGording(dhComp.Item2);
						break;
					case "folie":
						mFolie = new DhKnoopLijnOnderdeelFolie(dhComp.Item2);
						break;
				}
			}
			return true;
		}

        DhKnoopLijnOnderdeelGording mGording=null;
        DhKnoopLijnOnderdeelKnikpan mKnikpan=null;
		DhKnoopLijnOnderdeelFolie mFolie = null;

		public override void SetPropertiesAndValues()
        {
            BerekenAlleBenodigdeVariabelen();
        }

        private void BerekenAlleBenodigdeVariabelen()
        {
        }

		/// <summary>
		/// Uses half the angle reported by GeefInwendigeHoek. For example, a shell excess of 80
		/// with an angle of π/2 gives −80 · tan(π/4) = −80. If no angle is reported, the setback is
		/// 0.
		/// </summary>
		public override double TerugleggingDakAfwerking()
		{
			double DrietKnoopHoek = 0;
			if (GeefInwendigeHoek(ref DrietKnoopHoek))
			{
				return -((this.SchilDikte - this.SchilUitlijning) * Math.Tan(DrietKnoopHoek / 2));
			}
			else
			{
				return 0;
			}
		}

		public override double TerugleggingDakvlak()
		{
			return -50;
		}

		protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
		{
			BerekenAlleBenodigdeVariabelen();
			DhGeLijnSegment DakLijn = new DhGeLijnSegment(StramienKnooplijn);
			DhGeLijnSegment DakPakket = new DhGeLijnSegment(BovenkantDakPakket);
            DhGeElementen _holder = new DhGe3DModel();
			bool bIsDakAls = false;
			if (this.Parent == null)
			{
				bIsDakAls = true;
			}
			// Drawn only when there is no Parent. The gording hangs below the node line by its
			// height and is centred on its width.
			if (mGording != null && !mGording.IsOnderdeelObjectGeen && bIsDakAls)
			{
				var GordingDakOpbouw = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(),
														 DhGeRichting.XAs());

				GordingDakOpbouw.Verplaats(new DhGePunt(0, -mGording.Breedte / 2, -mGording.Hoogte));

				var GordingDakVlak = mGording.TekenExtrusie(DakLijn, GordingDakOpbouw, doelGeometrie);
				if (GordingDakVlak != null)
				{
					_holder.Add(GordingDakVlak);
				}
			}

			if (mKnikpan != null && !mKnikpan.IsOnderdeelObjectGeen && bIsDakAls)
			{
				double knikpanHoogte = 0;
				if (mKnikpan.WerkendeBreedte != mKnikpan.Breedte)
				{
					// The tolerance is 2% of the working width. For example, length 4850 with
					// working width 300 gives 16 whole widths and a band of 4704 to 4896. That
					// band holds 4850, so the step is stretched to 4850 / 16 = 303.125. A length
					// of 5000 falls outside the band and takes the else branch.
					double pankException = mKnikpan.WerkendeBreedte * 0.02;
					double originalpankException = mKnikpan.Breedte - mKnikpan.WerkendeBreedte;
					int nAantalWerkendeBreedte = (int)(DakLijn.Lengte() / mKnikpan.WerkendeBreedte);
					double pankMinimum = nAantalWerkendeBreedte * (mKnikpan.WerkendeBreedte - pankException);
					double pankMaximum = nAantalWerkendeBreedte * (mKnikpan.WerkendeBreedte + pankException);
					if (pankMinimum <= DakLijn.Lengte() && pankMaximum >= DakLijn.Lengte())
					{
						double overlap = DakLijn.Lengte() / nAantalWerkendeBreedte;
						DhGeTransformatie KnikAfstandOpsplitsing =
							new DhGeTransformatie(new DhGePunt(overlap, 0, 0));
						mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(-(originalpankException) + overlap, 0, knikpanHoogte)), nAantalWerkendeBreedte, KnikAfstandOpsplitsing);
					}
					else
					{
						// Places copies at the unchanged working width starting from one width in,
						// then one more copy at length minus one width, so the last piece ends at
						// the line's end.
						DhGeTransformatie KnikAfstandOpsplitsing =
							new DhGeTransformatie(new DhGePunt(mKnikpan.WerkendeBreedte, 0, 0));
						mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(mKnikpan.WerkendeBreedte, 0, knikpanHoogte)), nAantalWerkendeBreedte, KnikAfstandOpsplitsing);
						mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(DakLijn.Lengte() - mKnikpan.WerkendeBreedte, 0, knikpanHoogte)), 1);
					}
				}
				else
				{
					// When width equals working width, the count is rounded up and the overlap is
					// spread over the copies. For example, length 1000 and width 300 give 4
					// pieces, a width of 250 and an overlap of 50, so the step is (1000 − 50) / 4
					// = 237.5.
					double nominalPankBreedte = mKnikpan.Breedte;
					int aantaldakPanken = (int) Math.Ceiling(DakLijn.Lengte()/mKnikpan.Breedte);
					double WerkendeBreedte = DakLijn.Lengte()/aantaldakPanken;
					double pankOverlap = mKnikpan.Breedte - WerkendeBreedte;
					WerkendeBreedte = (DakLijn.Lengte() - pankOverlap)/aantaldakPanken;
					DhGeTransformatie KnikAfstandOpsplitsing =
						new DhGeTransformatie(new DhGePunt(WerkendeBreedte, 0, 0));
					// A length of 0 gives a count of 0, and then nothing is placed.
					if (aantaldakPanken > 0)
					{
						mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(WerkendeBreedte, 0,  knikpanHoogte)), aantaldakPanken, KnikAfstandOpsplitsing);
					}

				}
			}

			doelGeometrie.Model3D.AddRange(_holder);
			base.VerwerkKnoopGeometrie(doelGeometrie);
		}
	}
}
