/*
 * Places a draught-strip profile along a mounting profile and builds its sawn 3D geometry. The
 * static ProbeerPlaatsing checks a draught point, shifted by the mounting profile's displacement,
 * against excluded boxes and the target box. It then picks the first series draught profile that
 * fits the box thickness and returns a new placement with the computed transformation. The 3D
 * geometry is laid over the segment stored by ZetSegment3D, because GeefSegment3D returns that
 * stored segment. BepaalRandVolgorde records the neighbours that GeefGeometrie3DGezaagd later uses
 * to mitre or cut the ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using DhObject;

namespace TelroRix
{
	public class DhKozijnProfielTochtPlaatsing : DhKozijnProfielPlaatsing
	{
		private const string mKlasseNaam = "TelroRix.DhKozijnProfielTochtPlaatsing";
		private const int mKlasseVersie = 1;

		/// <summary>
		/// Neighbours in the surrounding ring, filled by BepaalRandVolgorde; while null they are
		/// skipped when sawing.
		/// </summary>
		private DhKozijnProfielPlaatsing mVorige;
		private DhKozijnProfielPlaatsing mVolgende;
		private DhKozijnProfielPlaatsing mMontageProfiel;

		public DhKozijnProfielTochtPlaatsing(DhKozijnProfielSet profiel, DhKozijnProfielPlaatsing montageProfiel) : base(profiel, new List<DhKozijnProfielSet>(), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfiel)
		{
			mMontageProfiel = montageProfiel;
		}

		/// <summary>
		/// Copies only the mounting profile reference, so mVorige and mVolgende start null on the
		/// copy until BepaalRandVolgorde runs again.
		/// </summary>
		private DhKozijnProfielTochtPlaatsing(DhKozijnProfielTochtPlaatsing bron) : base((DhKozijnProfielPlaatsing)bron)
		{
			mMontageProfiel = bron.mMontageProfiel;
		}

		public override DhGeGeometrie AanzichtSchematisch
		{
			get
			{
				// The schematic view is built once, as one geometry holding a single right-facing
				// section model, and cached in the base property.
				if (base.AanzichtSchematisch == null)
				{
					DhGeGeometrie geom = new DhGeGeometrie();
					DhGe2DModel model = new DhGe2DModel(SnedeType.SnedeNaarRechts);

					geom.Snedes.Add(model);

					base.AanzichtSchematisch = geom;
				}

				return base.AanzichtSchematisch;
			}
		}

		public DhKozijnProfielPlaatsing MontageProfiel
		{
			get
			{
				return mMontageProfiel;
			}
		}

		public override DhGeObjectIds ObjectIds
		{
			get
			{
				return base.ObjectIds;
			}
		}

		public override string ToepassingOmschrijving
		{
			get
			{
				return "Tochtprofiel";
			}
		}

		protected override void BepaalProfielGeometrie()
		{
			// Runs only while no 3D geometry exists and the base profile has geometry. Both the
			// original and the saw geometry are placed over the same segment with the profile's 3D
			// transformation.
			if ((ProfielSet.BasisProfiel.Geometrie != null) && (mProfielGeometrie3D == null))
			{
				mProfielGeometrie3D = new DhKozijnProfielGeometrie3D(this);

				DhKozijnBasisProfiel profiel = ProfielSet.Profielen[ProfielSet.IndexBasisProfiel];

				DhGeSegment segment = GeefSegment3D();
				PlaatsingInfo[ProfielSet.IndexBasisProfiel].Segment = segment;
				DhGeGeometrie orig = PlaatsProfielOverSegment3D(segment, profiel.Geometrie, profiel.Transformatie3D);

				mProfielGeometrie3D.ZetOrigineel(ProfielSet.IndexBasisProfiel, orig);

				DhGeGeometrie zaag = PlaatsProfielOverSegment3D(segment, profiel.ZaagGeometrie, profiel.Transformatie3D);
				mProfielGeometrie3D.ZetZaag(ProfielSet.IndexBasisProfiel, zaag);
			}
		}

		public void BepaalRandVolgorde(List<DhKozijnProfielPlaatsing> rand)
		{
			// The ring wraps around. With 4 entries, index 0 gets previous 3 and next 1, and index
			// 3 gets next 0. With a single entry, both neighbours are this placement itself.
			int idx = rand.IndexOfProfiel(this);
			int idxvorige = idx - 1;
			int idxvolgende = idx + 1;
			if (idxvorige < 0)
			{
				idxvorige = rand.Count - 1;
			}
			if (idxvolgende >= rand.Count)
			{
				idxvolgende = 0;
			}

			mVorige = rand[idxvorige];
			mVolgende = rand[idxvolgende];
		}

		/// <summary>
		/// Tochtprofielen hebben een offset van 0 t.o.v. het raamprofiel.
		/// </summary>
		/// <returns></returns>
		public override double GeefOffset3D()
		{
			return 0.0;
		}

		public override DhGeGeometrie GeefGeometrie3DGezaagd()
		{
			// Sawing runs only until processed geometry exists; later calls return the stored
			// result.
			if ((mProfielGeometrie3D == null) || !mProfielGeometrie3D.HeeftBewerkteGeometrie)
			{
				BepaalProfielGeometrie();

				List<DhGeGeometrie> zaagWerkstukken = new List<DhGeGeometrie>();
				List<DhKozijnProfielPlaatsing> werkstukken = new List<DhKozijnProfielPlaatsing>();
				if (mVorige != null)
				{
					werkstukken.Add(mVorige);
				}
				if (mVolgende != null)
				{
					werkstukken.Add(mVolgende);
				}

				foreach (DhKozijnProfielPlaatsing plaatsing in werkstukken)
				{
					// A neighbour with the same profile structure gets a mitre cut through the
					// plane between the two. Otherwise, only when this profile is vertical, the
					// neighbour's saw geometry is cut away.
					if (ProfielSet.EqualsStructuur(plaatsing.ProfielSet) && GeometrieProfiel != null)
					{
						DhGeBasisVlakPlat vlak = GeefBasisvlakVerstek(0,plaatsing, 0);
						if (vlak != null)
						{
							zaagWerkstukken.Add(DhKozijnGeometrieHelper.GeefVerstekZaag(
								GeometrieProfiel.GeefOrigineel(),
								vlak,
								500));
						}
					}
					else if (IsVerticaal(true) && plaatsing.GeometrieProfiel != null)
					{
						zaagWerkstukken.Add(plaatsing.GeometrieProfiel.GeefZaag());
					}
				}

				// All collected cut bodies are applied to the profile at index 0 in one call.
				ZaagAf(0, zaagWerkstukken);
			}

			// Returns null when no geometry could be built, for example when the base profile has
			// no geometry.
			return mProfielGeometrie3D?.GeefBewerkt();
		}

		/// <summary>
		/// Deze methode genereert het te tekenen segment
		/// voor de 3d plaatsing in een specifiek aanzicht (knippen wordt hierbij niet gedaan).
		/// </summary>
		/// <returns></returns>
		public override DhGeSegment GeefSegment3D(bool knippen = true)
		{
			// The knippen argument is ignored; the segment set by ZetSegment3D is returned
			// unchanged.
			return mSegment3D;
		}

		public override void Herteken()
		{
			base.Herteken();
		}

		/// <summary>
		/// Geeft true terug als het profiel tegen de klok in getekend moet
		/// worden (voor het frame)
		/// of met de klok mee (voor de vulling)
		/// </summary>
		/// <param name="vulling">Kijkt dit antwoord aan vanuit deze vulling. Dit parameter wordt niet meer gebruikt.</param>
		/// <returns></returns>
		public override bool IsTegenDeKlok(DhKozijnVullingPlaatsing vulling)
		{
			return false;
		}

		public override DhGeElement ModelLocatie()
		{
			return base.ModelLocatie();
		}

		public override bool OpslaanIn(DhGebouwModel.DhInstantiesModel project, DhItemOpbouw opbouwrelatie, DhInstantie ouder)
		{
			bool resultaat = base.OpslaanIn(project, opbouwrelatie, ouder);

			return resultaat;
		}

		internal static bool ProbeerPlaatsing(DhGeBoundingBox vak, DhKozijnTochtPunt tochtpunt, DhKozijnProfielPlaatsing montageProfiel, out DhKozijnProfielTochtPlaatsing plaatsing)
		{
			return ProbeerPlaatsing(vak, new List<DhGeBoundingBox>(), tochtpunt, montageProfiel, out plaatsing);
		}

		internal static bool ProbeerPlaatsing(DhGeBoundingBox vak, List<DhGeBoundingBox> minVakken, DhKozijnTochtPunt tochtpunt, DhKozijnProfielPlaatsing montageProfiel, out DhKozijnProfielTochtPlaatsing plaatsing)
		{
			plaatsing = null;

			DhKozijnSessie kozijnSessie = DhKozijnSessieFactory.Huidig();
			DhGePolygoon polygoon = vak.PolygoonLokaal();

			// controleer de verplaatste positie
			DhGePunt plaatsPunt = tochtpunt.Punt;
			if (montageProfiel.Verplaatsing != null)
			{
				// The draught point is moved with the mounting profile so that it is tested where
				// that profile actually sits.
				plaatsPunt = plaatsPunt * montageProfiel.Verplaatsing;
			}
			// Set when the point lies on or inside any excluded box, tested with a looser 0.05
			// tolerance. Any exception in that test is swallowed, and the flag keeps whatever
			// value it had reached.
			bool heeftOngemotiveerdePlaats = false;
			using (DhGePuntTolerantieOverride tols = new DhGePuntTolerantieOverride(0.05))
			{
				try
				{
					foreach (DhGeBoundingBox minVak in minVakken)
					{
						DhGePolygoon minPoly = minVak.PolygoonLokaal();
						if ((minPoly.PuntOp(plaatsPunt) != -1) || minPoly.PuntIn(plaatsPunt))
						{
							heeftOngemotiveerdePlaats = true;
							break;
						}
					}
				}
				catch (Exception)
				{
				}
			}

			// The target box is tested with a tighter 0.01 tolerance. If any excluded box matched,
			// no placement is attempted and false is returned.
			using (DhGePuntTolerantieOverride tols = new DhGePuntTolerantieOverride(0.01))
			{
				if (!heeftOngemotiveerdePlaats)
				{
					bool isOpVlak = false;
					bool isInVlak = false;
					try
					{
						isOpVlak = polygoon.PuntOp(plaatsPunt) != -1;
						isInVlak = polygoon.PuntIn(plaatsPunt);
					}
					catch
					{
						// catch to allow dev to check in some debug sessions
					}

					if (isOpVlak || isInVlak)
					{
						// haal de dikte op
						double dikte = 0.0;
						// Thickness is taken across the draught direction. A direction of (0, 1)
						// has x equal to 0, so the box height is used; any other direction uses
						// the length.
						if (tochtpunt.Richting.x.EqualsMetTolerantie(0))
						{
							dikte = vak.Hoogte;
						}
						else
						{
							dikte = vak.Lengte;
						}

						// Haal basissprofiel op
						DhKozijnProfielTocht basisTochtprofiel = kozijnSessie.ActieveSerie.Tochtprofielen
							.Where(c => (c.PasvormSponningB.Y.HeeftBouwkundigBereik && c.PasvormSponningB.Y.BouwkundigBereik.VoldoetWaarde(dikte, LorsaLin.eItemWaardeType.DhDouble)) || (c.PasvormSponningB.Ygewenst.EqualsMetTolerantie(dikte, DhGePunt.PuntTolerantie)))
							.FirstOrDefault();
						// The series profile chosen is the first whose sponning B Y range accepts
						// the thickness, or whose desired Y equals it within the point tolerance.
						if (basisTochtprofiel != null)
						{
							// Works on a copy, so the transformation set below does not change the
							// series profile itself.
							DhKozijnProfielTocht profiel = basisTochtprofiel.Copy() as DhKozijnProfielTocht;

							DhGeTransformatie transformatie;
							if (profiel.Tochtpunt == null)
							{
								DhKozijnError err = new DhKozijnError(DhKozijnErrorEnum.Fout, "Tochtprofiel", string.Format("Tochtprofiel {0} heeft geen oriëntatiepunt.", profiel.Naam), @"ProbeerPlaatsing", "DhKozijnProfielTochtPlaatsing", profiel);
								kozijnSessie.Errors.Add(err);
								return false;
							}

							// The inverse of the profile's own orientation point, followed by the
							// draught point's transform, maps that orientation point onto the
							// draught point.
							transformatie = profiel.Tochtpunt.Transformatie.Inverteer() * tochtpunt.Transformatie;

							DhKozijnBasisProfiel profiel3d = montageProfiel.ProfielSet.BasisProfiel;
							// Mirroring of the mounting profile is carried over, so the draught
							// strip follows the same orientation.
							if (profiel3d.SpiegelX)
							{
								transformatie.SpiegelX(Math.PI / 2);
							}
							if (profiel3d.SpiegelY)
							{
								transformatie.SpiegelY(0);
							}

							DhKozijnProfielSetTocht profielSet = new DhKozijnProfielSetTocht(profiel);
							profielSet.ZetTransformatie(transformatie);
							plaatsing = new DhKozijnProfielTochtPlaatsing(profielSet, montageProfiel);
						}
						else
						{
							// Only a warning is logged. The out parameter stays null and the
							// method returns false.
							kozijnSessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Tochtwering", $"Kan geen tochtprofiel vinden met dikte {dikte} op locatie {DhWaarde.WaardeToString(eItemWaardeType.DhDouble, tochtpunt.Punt)}", "ProbeerPlaatsing", "DhKozijnProfielTochtPlaatsing", montageProfiel));
						}
					}
				}
			}

			return plaatsing != null;
		}

		internal void ZetSegment3D(DhGeSegment segment3D)
		{
			// Updates both the stored 3D segment and the base Segment, so the geometry and the 2D
			// drawing use the same line.
			mSegment3D = segment3D;
			Segment = segment3D;
		}
	}
}
