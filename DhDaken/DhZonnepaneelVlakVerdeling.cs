/*
 * Works out where rectangular solar panels fit on a roof face, and holds the layout settings that
 * steer that placement. Settings come from an instance through LeesEigenschappen, or from a copy
 * or a result object. SchrijfEigenschappen writes them back through the same string mappings, so a
 * write followed by a read keeps the values. VerdeelPaneel moves the face and obstacle outlines
 * into local coordinates and fills the offset face with a grid of panel-sized cells. It keeps the
 * cells that fit between consecutive horizontal scan lines, drops those that touch an offset
 * obstacle, and trims the rest to MaxPanelen.
 */
using DhObject;
using GalreLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhDaken
{
	public class DhZonnepaneelVlakVerdeling
	{
		/// <summary>
		/// Radians. LeesEigenschappen only ever stores 0 or Math.PI / 2 here, and VerdeelPaneel
		/// reads the rotation from the panel data rather than from this property.
		/// </summary>
		public double PaneelRotatie { get; set; }

		/// <summary>
		/// The default of 100 matches the fallback LeesEigenschappen passes for both distances, so
		/// a new object and a read of an empty instance agree.
		/// </summary>
		public double AfstandTotRand { get; set; } = 100;
		public double AfstandTotBelemmering { get; set; } = 100;

		/// <summary>
		/// These gaps are added to the panel footprint to give the grid pitch along local X and Y.
		/// </summary>
		public double OffsetTussenPanelenX { get; set; }
		public double OffsetTussenPanelenY { get; set; }

		/// <summary>
		/// Only LeesEigenschappen fills this, from the supporting construction's height, and
		/// SchrijfEigenschappen does not write it back.
		/// </summary>
		public double OffsetPaneelOmhoog { get; set; }

		public VerdelingHorizontaalStart VerdelingHorizontaal { get; set; }
		public VerdelingVerticaalStart VerdelingVerticaal { get; set; }

		/// <summary>
		/// In VerdeelPaneel a value of zero or less means no limit for each of these three caps.
		/// </summary>
		public int MaxPanelen { get; set; }
		public int MaxRijen { get; set; }
		public int MaxKolommen { get; set; }

		public enum VerdelingHorizontaalStart
		{
			VanuitLinks,
			VanuitRechts,
			VanuitMidden
		}

		public enum VerdelingVerticaalStart
		{
			VanafOnder,
			VanafBoven,
			VanuitMidden
		}

		public DhZonnepaneelVlakVerdeling()
		{

		}

		public DhZonnepaneelVlakVerdeling(DhZonnepaneelVlakVerdeling bron)
		{
			PaneelRotatie = bron.PaneelRotatie;
			MaxKolommen = bron.MaxKolommen;
			MaxRijen = bron.MaxRijen;
			MaxPanelen = bron.MaxPanelen;

			OffsetPaneelOmhoog = bron.OffsetPaneelOmhoog;
			OffsetTussenPanelenX = bron.OffsetTussenPanelenX;
			OffsetTussenPanelenY = bron.OffsetTussenPanelenY;
			AfstandTotBelemmering = bron.AfstandTotBelemmering;
			AfstandTotRand = bron.AfstandTotRand;

			VerdelingHorizontaal = bron.VerdelingHorizontaal;
			VerdelingVerticaal = bron.VerdelingVerticaal;
		}


		/// <summary>
		/// Only alignment and rotation are copied. Margins, gaps and caps keep their defaults, and
		/// a null argument leaves every setting at its default.
		/// </summary>
		public DhZonnepaneelVlakVerdeling(DhZonnepaneelVlakVerdelingResultaat invoer)
		{
			if (invoer != null)
			{
				VerdelingHorizontaal = invoer.VerdelingHorizontaal;
				VerdelingVerticaal = invoer.VerdelingVerticaal;

				PaneelRotatie = invoer.PaneelRotatie;
			}
		}

		public void LeesEigenschappen(DhInstantie Instantie, DhInstantie onderConstructie)
		{
			if (Instantie == null)
				return;

			MaxKolommen = Instantie.GeefEigenschapWaarde<int>(Property.PartPanelLayoutNumberOfColumns);
			MaxRijen = Instantie.GeefEigenschapWaarde<int>(Property.PartPanelLayoutNumberOfRows);

			VerdelingHorizontaal = MapVerdelingHorizontaal(Instantie.GeefEigenschapWaarde<string>(Property.PartPanelLayoutAlignmentHorizontal));
			VerdelingVerticaal = MapVerdelingVerticaal(Instantie.GeefEigenschapWaarde<string>(Property.PartPanelLayoutAlignmentVertical));

			PaneelRotatie = MapPaneelRotatie(Instantie.GeefEigenschapWaarde<string>(Property.PartPanelLayoutOrientatie));

			AfstandTotRand = Instantie.GeefEigenschapWaarde<double>(Property.PartPanelLayoutBreedteRand, 100);
			AfstandTotBelemmering = Instantie.GeefEigenschapWaarde<double>(Property.PartPanelLayoutBreedteBelemmering, 100);

			MaxPanelen = Instantie.GeefEigenschapWaarde<int>(Property.PartPanelLayoutMaxAantal);
			OffsetTussenPanelenX = Instantie.GeefEigenschapWaarde<double>(Property.PartPanelLayoutStootvoeg);
			OffsetTussenPanelenY = Instantie.GeefEigenschapWaarde<double>(Property.PartPanelLayoutLintvoeg);

			if (onderConstructie != null)
			{
				// The height is read as an int before it is stored in the double, so no fractional
				// part comes through.
				OffsetPaneelOmhoog = onderConstructie.GeefEigenschapWaarde<int>(Property.PartHeight);
			}
		}

		/// <summary>
		/// The reverse mappings produce the same strings that LeesEigenschappen parses, so the
		/// enums and the rotation survive a round trip.
		/// </summary>
		public void SchrijfEigenschappen(DhInstantie Instantie)
		{
			if (Instantie == null)
				return;

			Instantie.ZetEigenschap(Property.PartPanelLayoutNumberOfColumns, MaxKolommen);
			Instantie.ZetEigenschap(Property.PartPanelLayoutNumberOfRows, MaxRijen);

			Instantie.ZetEigenschap(Property.PartPanelLayoutAlignmentHorizontal, MapVerdelingHorizontaal(VerdelingHorizontaal));
			Instantie.ZetEigenschap(Property.PartPanelLayoutAlignmentVertical, MapVerdelingVerticaal(VerdelingVerticaal));

			Instantie.ZetEigenschap(Property.PartPanelLayoutOrientatie, MapPaneelRotatie(PaneelRotatie));

			Instantie.ZetEigenschap(Property.PartPanelLayoutBreedteRand, AfstandTotRand);
			Instantie.ZetEigenschap(Property.PartPanelLayoutBreedteBelemmering, AfstandTotBelemmering);

			Instantie.ZetEigenschap(Property.PartPanelLayoutMaxAantal, MaxPanelen);
			Instantie.ZetEigenschap(Property.PartPanelLayoutStootvoeg, OffsetTussenPanelenX);
			Instantie.ZetEigenschap(Property.PartPanelLayoutLintvoeg, OffsetTussenPanelenY);
		}

		/// <summary>
		/// Matching ignores case through ToLower. Null or unrecognised text falls back to
		/// VanuitLinks, the same value the reverse mapping uses for its default.
		/// </summary>
		public static VerdelingHorizontaalStart MapVerdelingHorizontaal(string invoer)
		{
			if (invoer != null)
			{
				switch (invoer.ToLower())
				{
					case "vanuit rechts":
						return VerdelingHorizontaalStart.VanuitRechts;

					case "vanuit midden":
						return VerdelingHorizontaalStart.VanuitMidden;

					case "vanuit links":
					default:
						return VerdelingHorizontaalStart.VanuitLinks;
				}
			}

			return VerdelingHorizontaalStart.VanuitLinks;
		}

		public static string MapVerdelingHorizontaal(VerdelingHorizontaalStart invoer)
		{
			switch (invoer)
			{
				case VerdelingHorizontaalStart.VanuitRechts:
					return "vanuit rechts";

				case VerdelingHorizontaalStart.VanuitMidden:
					return "vanuit midden";

				case VerdelingHorizontaalStart.VanuitLinks:
				default:
					return "vanuit links";
			}
		}

		/// <summary>
		/// The middle option is matched on the text "vanaf midden", which is the string
		/// MapVerdelingVerticaal(VerdelingVerticaalStart) writes for VanuitMidden.
		/// </summary>
		public static VerdelingVerticaalStart MapVerdelingVerticaal(string invoer)
		{
			if (invoer != null)
			{
				switch (invoer.ToLower())
				{
					case "vanaf boven":
						return VerdelingVerticaalStart.VanafBoven;

					case "vanaf midden":
						return VerdelingVerticaalStart.VanuitMidden;

					case "vanaf onder":
					default:
						return VerdelingVerticaalStart.VanafOnder;
				}
			}

			return VerdelingVerticaalStart.VanafOnder;
		}

		public static string MapVerdelingVerticaal(VerdelingVerticaalStart invoer)
		{
			switch (invoer)
			{
				case VerdelingVerticaalStart.VanafBoven:
					return "vanaf boven";

				case VerdelingVerticaalStart.VanuitMidden:
					return "vanaf midden";

				case VerdelingVerticaalStart.VanafOnder:
				default:
					return "vanaf onder";
			}
		}

		/// <summary>
		/// Only "horizontaal" and "verticaal" are recognised, ignoring case. Anything else,
		/// including null, gives 0.
		/// </summary>
		private double MapPaneelRotatie(string invoer)
		{
			if (invoer != null)
			{
				switch (invoer.ToLower())
				{
					case "horizontaal":
						return 0;
					case "verticaal":
						return Math.PI / 2;
				}
			}
			return 0;
		}

		private string MapPaneelRotatie(double invoer)
		{
			// The comparison is exact, so only a value equal to Math.PI / 2 becomes "verticaal".
			// The values produced by MapPaneelRotatie(string) always meet that.
			if (invoer == (Math.PI / 2))
				return "verticaal";
			return "horizontaal";
		}

		/// <summary>
		/// The bound is inclusive: 1.0000005 and 1 count as equal under the default fuzz, while
		/// 1.000002 and 1 do not.
		/// </summary>
		private static bool Fequal(double i, double j, double fuzz = 1e-6)
		{
			if (Math.Abs(i - j) <= fuzz)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns one placement point per panel in the local frame of naarGlobaal, ordered band by
		/// band from the lowest scan band and left to right within a band. posCor receives the
		/// alignment inset separately. Without a transformation, the identity is used.
		/// </summary>
		public DhGePunten VerdeelPaneel(DhGePolygoon polyVlakInput, DhGePolygonen gatenInput, DhZonnepaneelData paneelData, out DhGePunt posCor, DhGeTransformatie naarGlobaal = null)
		{
			if (naarGlobaal == null)
				naarGlobaal = new DhGeTransformatie();

			// Working on copies keeps DraaiOm and the obstacle transforms below from changing the
			// caller's geometry.
			DhGePolylijn polyVlak = polyVlakInput.Copy() as DhGePolygoon;
			DhGePolygonen gaten = gatenInput.Copy() as DhGePolygonen;

			//data van het paneel
			DhGeTransformatie rotatieUitlijning = new DhGeTransformatie();
			// A diagonal from the origin to (Breedte, Lengte) gives the panel's footprint once it
			// is rotated and boxed.
			DhGeLijnSegment paneelLijn = new DhGeLijnSegment(new DhGeRichting(paneelData.Breedte, paneelData.Lengte, 0));

			double rotatie = paneelData.Rotatie;

			// Any non-zero rotation is treated as a quarter turn.
			if (rotatie != 0)
				rotatie = (Math.PI / 2); //roteer paneel tegen de klok in om horizontaal uitgelijnd te zijn

			rotatieUitlijning.RoteerZ(rotatie);
			paneelLijn.Transformeer(rotatieUitlijning);
			DhGeBoundingBox paneelBox = paneelLijn.BerekenBoundingBox();

			// box1 moves the rotated box's lower-left corner to the origin. For Breedte 1000 and
			// Lengte 1700 turned a quarter turn, the box runs from (-1700, 0) to (0, 1000), so
			// box1 is (1700, 0).
			DhGePunt box1 = new DhGePunt() - paneelBox.LinksOnderVoor;
			DhGePunt boxEen = paneelBox.RechtsBovenVoor - paneelBox.LinksOnderVoor;
			DhGeRichting boxVecX = DhGeRichting.XAs() * boxEen.x;
			DhGeRichting boxVecY = DhGeRichting.YAs() * boxEen.y;

			//gebruik horizontaal uitgelijnde vorm voor maten
			double paneelX = paneelBox.Lengte;
			double paneelY = paneelBox.Hoogte;

			// Pitch is footprint plus gap. A footprint of 1700 with a gap of 20 steps 1720 per
			// panel.
			double offsetX = paneelX + OffsetTussenPanelenX;
			double offsetY = paneelY + OffsetTussenPanelenY;

			//roteer data naar de juiste invoer indien nodig
			DhGeTransformatie naarLokaal = naarGlobaal.Inverteer();
			polyVlak.DraaiOm();
			polyVlak.Transformeer(naarLokaal);

			DhGePolylijn rand1 = polyVlak.MaakOffset(DhGeRichting.ZAs(), this.AfstandTotRand);
			DhGePolylijn rand2 = polyVlak.MaakOffset(-DhGeRichting.ZAs(), this.AfstandTotRand);

			DhGePolygoon polyOffset1 = new DhGePolygoon(rand1);
			DhGePolygoon polyOffset2 = new DhGePolygoon(rand2);
			DhGeBoundingBox boxPoly = polyOffset2.BoundingBox;

			double vlakX = boxPoly.Lengte + OffsetTussenPanelenX;
			double vlakY = boxPoly.Hoogte + OffsetTussenPanelenY;

			// One gap is added to the area's extent so the last panel needs no trailing gap. With
			// a width of 5000, vlakX is 5020 and 5020 / 1720 truncates to 2. This count runs along
			// X and is capped by MaxKolommen.
			int rows = (int)(vlakX / offsetX);
			int cols = (int)(vlakY / offsetY);

			//maximum output
			if (this.MaxKolommen > 0 && this.MaxKolommen < rows)
				rows = this.MaxKolommen;
			if (this.MaxRijen > 0 && this.MaxRijen < cols)
				cols = this.MaxRijen;

			// The leftover space drives alignment. Continuing the example, 5020 - 3440 = 1580, so
			// VanuitMidden shifts the grid by 790.
			double restantRij = vlakX - (offsetX * rows);
			double restantKolom = vlakY - (offsetY * cols);

			double verschuifX = 0;
			double verschuifY = 0;
			double puntOffsetX = 0; //}
			double puntOffsetY = 0; //} allgemene offset, onafhankeljik van bulk verdeling

			// VanuitLinks and VanafOnder match no case, which leaves both the shift and the inset
			// at zero.
			switch (this.VerdelingHorizontaal)
			{
				case VerdelingHorizontaalStart.VanuitRechts:
					verschuifX = restantRij;
					puntOffsetX = OffsetTussenPanelenX; //inset begin
					break;

				case VerdelingHorizontaalStart.VanuitMidden:
					verschuifX = restantRij * 0.5;
					puntOffsetX = OffsetTussenPanelenX * 0.5;//inset begin
					break;
			}

			switch (this.VerdelingVerticaal)
			{
				case VerdelingVerticaalStart.VanafBoven:
					verschuifY = restantKolom;
					puntOffsetY = OffsetTussenPanelenY;//inset begin
					break;

				case VerdelingVerticaalStart.VanuitMidden:
					verschuifY = restantKolom * 0.5;
					puntOffsetY = OffsetTussenPanelenY * 0.5;//inset begin

					break;
			}


			posCor = new DhGePunt(puntOffsetX, puntOffsetY, 0);
			List<DhGeLijnSegment> kolommen = new List<DhGeLijnSegment>();

			//maak scanlijn
			DhGePolylijn scanLijn = new DhGePolylijn(boxPoly.LinksOnderVoor, boxPoly.RechtsOnderVoor);
			DhGeTransformatie verplaatsScanLijn = new DhGeTransformatie(new DhGePunt(0, verschuifY));
			scanLijn.Transformeer(verplaatsScanLijn);

			DhGeTransformatie scanLijnVerplaats = new DhGeTransformatie(new DhGePunt(0, offsetY));

			// Runs cols + 1 times because each band of panels needs a scan line at its bottom and
			// its top. Lines that do not cut the outline in exactly two points leave an empty
			// entry, so a band is lost where the outline is concave across that height.
			for (double j = 0; j < cols + 1; j++)
			{
				//snij met de scanlijn
				DhGePunten snijpunten = polyOffset2.Snij(scanLijn);
				if (snijpunten.Count == 2)
				{
					DhGeLijnSegment lijnSegment = new DhGeLijnSegment(snijpunten[0], snijpunten[1]);
					kolommen.Add(lijnSegment);
				}
				else
				{
					kolommen.Add(null);
				}
				scanLijn.Transformeer(scanLijnVerplaats);

			}

			//stel afstand van elke kolom vast
			//rij lijnen
			DhGePunt startPunt = new DhGePunt(boxPoly.LinksOnderVoor.x + verschuifX, boxPoly.LinksOnderVoor.y + verschuifY, 0);
			//maak eindpunten aan

			DhGePunten eindPunten = new DhGePunten();

			// Band k-1 lies between scan lines k-1 and k. A band is skipped when either line
			// produced no segment.
			for (int k = 1; k < kolommen.Count; k++)
			{
				DhGeLijnSegment l1 = kolommen[k - 1];
				DhGeLijnSegment l2 = kolommen[k];
				if (l1 == null || l2 == null)
					continue;

				for (int i = 0; i < rows; i++)
				{
					DhGePunt punt = new DhGePunt(offsetX * i, offsetY * (k - 1), 0);
					DhGePunt verplaatsing = startPunt + punt;
					double p1x = verplaatsing.x;
					double p2x = verplaatsing.x + paneelX;

					// A cell is kept only if its X span lies within both the lower and the upper
					// cut segment, with BeginPunt taken as the left bound and EindPunt as the
					// right. Fequal lets edges that touch within 1e-6 still pass.
					if ((l1.BeginPunt.x < p1x || Fequal(l1.BeginPunt.x, p1x)) &&
						(p2x < l1.EindPunt.x || Fequal(p2x, l1.EindPunt.x)))
					{
						//check voor l2
						if ((l2.BeginPunt.x < p1x || Fequal(l2.BeginPunt.x, p1x)) &&
							(p2x < l2.EindPunt.x || Fequal(p2x, l2.EindPunt.x)))
						{
							// Adding box1 turns the cell's lower-left corner into the point where
							// the rotated panel's origin must go.
							eindPunten.Add(verplaatsing + box1);
						}
					}
				}
			}

			//check punten met belemmeringen
			DhGePunt origin = new DhGePunt(0, 0);
			// The panel footprint as a closed rectangle at the origin. It is moved onto each cell
			// to test against the obstacles.
			DhGePunten pv = new DhGePunten()
			{
				origin,
				origin + boxVecX,
				origin + boxEen,
				origin + boxVecY
			};

			DhGePolygoon panelenLoc = new DhGePolygoon(pv);
			panelenLoc.Sluit();


			//onditfilteren van punten in uitsluitingen
			DhGePunten puntenUitsluiten = new DhGePunten();
			foreach (var gat in gaten)
			{
				(gat as DhGePolygoon).Transformeer(naarLokaal);
				DhGePolylijn offsetGat = (gat as DhGePolygoon).MaakOffset(-DhGeRichting.ZAs(), AfstandTotBelemmering);
				DhGeBoundingBox boxOffsetGat = offsetGat.BoundingBox;

				DhGePolygoon polyOffset3 = new DhGePolygoon(offsetGat);

				// A panel is excluded if any of its corners lies inside the offset obstacle, if
				// any obstacle vertex lies inside the panel, or if the two outlines cross.
				foreach (var punt in eindPunten)
				{
					DhGePolygoon poly1 = panelenLoc.Copy() as DhGePolygoon;

					poly1.Transformeer(new DhGeTransformatie(punt - box1));

					foreach (var pn in poly1.PolylijnPunten)
					{
						if (polyOffset3.PuntIn(pn))
						{
							puntenUitsluiten.Add(punt);
						}
					}

					foreach (var gatpn in polyOffset3.PolylijnPunten)
					{
						if (poly1.PuntIn(gatpn))
						{
							puntenUitsluiten.Add(punt);
						}
					}

					//snijd
					//we snijden het paneel met ons gat
					//als dit gat iets raakt dan zal het correct worden uitgesloten
					var snijList = poly1.Snij(offsetGat);
					if (snijList.Count > 0)
					{
						puntenUitsluiten.Add(punt);
					}

				}

				// The exclusion list is kept across obstacles and can hold the same point more
				// than once. It is applied after each obstacle, so later obstacles only test the
				// cells that remain.
				foreach (var dub in puntenUitsluiten)
				{
					eindPunten.Remove(dub);
				}
			}

			// Trimming removes points from the end of the list, which drops panels from the last
			// band first, starting at its right end.
			if (this.MaxPanelen > 0)
			{
				if (eindPunten.Count > MaxPanelen)
				{
					while (eindPunten.Count() > MaxPanelen)
					{
						eindPunten.RemoveLast();
					}
				}
			}

			return eindPunten;
		}
	}

	/// <summary>
	/// A small result holder: alignment, rotation and panel count. Its copy constructor copies all
	/// four values.
	/// </summary>
	public class DhZonnepaneelVlakVerdelingResultaat
	{
		public DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart VerdelingHorizontaal { get; set; }
		public DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart VerdelingVerticaal { get; set; }
		public double PaneelRotatie { get; set; }

		public int AantalPanelen { get; set; }


		public DhZonnepaneelVlakVerdelingResultaat()
		{

		}

		public DhZonnepaneelVlakVerdelingResultaat(DhZonnepaneelVlakVerdelingResultaat bron)
		{
			PaneelRotatie = bron.PaneelRotatie;

			AantalPanelen = bron.AantalPanelen;

			VerdelingHorizontaal = bron.VerdelingHorizontaal;
			VerdelingVerticaal = bron.VerdelingVerticaal;
		}
	}
}
