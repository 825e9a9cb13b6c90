/*
 * Builds the fascia boards (boeiborden) of a dormer, and the bitumen edge of its flat roof, into a
 * DhGeGeometrie passed in by the caller, then returns that same object. MaakBoeiboorden handles
 * the left, right and front boards. Each gets a closed outline from the precomputed
 * m_PuntenBoeiboord* point sets, a 3D placement through VoegBoeiboordToe, and a 2D planar
 * placement in a section. MaakBoeiboordenZadeldak builds only 3D boards, for a gable front split
 * at the ridge point MB. MaakMastiekRand sweeps a rib profile along the flat-roof perimeter.
 * MaakBuitenzijdeOKDakvlak adds boards under the side and front overhangs, where the side results
 * feed the front board.
 */
using System;
using System.Drawing;

using LorsaLin;
using Stramien.Geometrie;
using DhGe = DhGeometrie;


namespace Stramien.Dakkapel
{
	#region Class DhDakkapel

	/// <summary>
	/// Class die de gegevens van een dakkapel afhandelt
	/// </summary>
	public partial class DhDakkapel
	{
		#region Geometrie boeiborden

		/// <summary>
		/// Vult de geometrie objecten voor de boeiborden, aan de hand van de 3D posities en dimensies
		/// </summary>
		/// <param name="GeoIn"></param>
		/// <returns></returns>
		private DhGe.DhGeGeometrie MaakBoeiboorden(DhGe.DhGeGeometrie GeoIn)
		{
			// Sets up the base planar definition named "BoeiBoord" in GeoIn with colBoeiBoord
			// before any of the three placements below refers to that name.
			MaakBasisDefinitieVlakVormigVlak("BoeiBoord", GeoIn, colBoeiBoord);
 
			// Geo is the same object as GeoIn, not a copy, so everything added below ends up in
			// the caller's geometry, which is also what gets returned.
			DhGe.DhGeGeometrie Geo = GeoIn;
 
			// The left outline is walked as LB, RB, the optional horizontal point, RO, the
			// optional intermediate pair, then LO. Sluit closes it from LO back to LB, so the
			// order of the points decides the polygon's shape.
			DhGe.DhGePunten Pnt = new DhGe.DhGePunten();
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.LB.x, m_PuntenBoeiboordLinks.LB.y, m_PuntenBoeiboordLinks.LB.z));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.RB.x, m_PuntenBoeiboordLinks.RB.y, m_PuntenBoeiboordLinks.RB.z));
 
			if (m_PuntenBoeiboordLinks.VOHorizontaalDoorgetrokken != null)
			{
				Pnt.Add(m_PuntenBoeiboordLinks.VOHorizontaalDoorgetrokken);
			}
 
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.RO.x, m_PuntenBoeiboordLinks.RO.y, m_PuntenBoeiboordLinks.RO.z));
 
			if (m_PuntenBoeiboordLinks.TussenPuntBoven != null)
			{
				// Only TussenPuntBoven is tested, yet TussenPuntOnder is read as well, so both
				// intermediate points must be set together. Onder is added before Boven so the
				// outline runs from RO through them to LO.
				Pnt.Add(new DhGe.DhGePunt((m_PuntenBoeiboordLinks.TussenPuntOnder.x), (m_PuntenBoeiboordLinks.TussenPuntOnder.y), (m_PuntenBoeiboordLinks.TussenPuntOnder.z)));
				Pnt.Add(new DhGe.DhGePunt((m_PuntenBoeiboordLinks.TussenPuntBoven.x), (m_PuntenBoeiboordLinks.TussenPuntBoven.y), (m_PuntenBoeiboordLinks.TussenPuntBoven.z)));
			}
 
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.LO.x, m_PuntenBoeiboordLinks.LO.y, m_PuntenBoeiboordLinks.LO.z));
			DhGe.DhGePolylijn BoeiBoordOmtrek = new DhGe.DhGePolylijn(Pnt);
			BoeiBoordOmtrek.Sluit();

			// The 2D representation has a height range of 0 to SchilDikte. The left placement goes
			// into the VleugelHellingen section without trf2, whereas the right and front
			// placements are rotated by trf2 first.
			DhGe.DhGeOppervlak OK_BoeiBoord = new DhGe.DhGeOppervlak(new DhGe.DhGePolygoon(BoeiBoordOmtrek));
			DhGe.DhGe2DVlakvormigePlaatsing PlVlak_BoeiBoord = new DhGe.DhGe2DVlakvormigePlaatsing("BoeiBoord", OK_BoeiBoord, new DhGe.DhGeSchaalSet(true));
			PlVlak_BoeiBoord.HoogteInfo = new DhGe.DhGeHoogteInfo(0, DakkapelDakFrame.SchilDikte);
			// trf2 is a -90° rotation about Z around the origin, built once here and reused for
			// the right and front 2D placements.
			double hoek3d = DhGe.DhGeRichting.GradNaarRad(-90);
			DhGe.DhGeTransformatie trf2 = new DhGe.DhGeTransformatie();
			trf2.RoteerZ(hoek3d, new DhGe.DhGePunt());
			// The 3D placement starts at (0, rareVasteCorrectieWaarde, 0), is flipped 180° about
			// X, and is then moved to the FixCoordinaat result for LB.
			DhGe.DhGeTransformatie trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
			trf.RoteerX(Math.PI);
			trf.Verplaats(FixCoordinaat(m_PuntenBoeiboordLinks.LB));
			VoegBoeiboordToe(Geo, BoeiBoordOmtrek, trf);
			VoegVlakvormigePlaatsingToeAanSnede(PlVlak_BoeiBoord, Geo.Snedes[DhGe.SnedeType.VleugelHellingen]);
 
			#region boeiboord rechts
			Pnt = new DhGe.DhGePunten();
			// For LB, RB and RO the y comes from LB.y minus SchilDikte, while LO uses its own y
			// minus SchilDikte. For example, LB.y 1000 with SchilDikte 18 gives y 982 for the
			// first three points.
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.LB.x, m_PuntenBoeiboordRechts.LB.y - DakkapelDakFrame.SchilDikte, m_PuntenBoeiboordRechts.LB.z));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.RB.x, m_PuntenBoeiboordRechts.LB.y - DakkapelDakFrame.SchilDikte, m_PuntenBoeiboordRechts.RB.z));
 
			if (m_PuntenBoeiboordRechts.VOHorizontaalDoorgetrokken != null)
			{
				Pnt.Add(m_PuntenBoeiboordRechts.VOHorizontaalDoorgetrokken);
			}
 
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.RO.x, m_PuntenBoeiboordRechts.LB.y - DakkapelDakFrame.SchilDikte, m_PuntenBoeiboordRechts.RO.z));
 
			if (m_PuntenBoeiboordRechts.TussenPuntBoven != null)
			{
				// The intermediate points are shifted by only half the shell thickness: with
				// SchilDikte 18, each y drops by 9.
				Pnt.Add(new DhGe.DhGePunt((m_PuntenBoeiboordRechts.TussenPuntOnder.x), (m_PuntenBoeiboordRechts.TussenPuntOnder.y - DakkapelDakFrame.SchilDikte / 2), (m_PuntenBoeiboordRechts.TussenPuntOnder.z)));
				Pnt.Add(new DhGe.DhGePunt((m_PuntenBoeiboordRechts.TussenPuntBoven.x), (m_PuntenBoeiboordRechts.TussenPuntBoven.y - DakkapelDakFrame.SchilDikte / 2), (m_PuntenBoeiboordRechts.TussenPuntBoven.z)));
			}
 
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.LO.x, m_PuntenBoeiboordRechts.LO.y - DakkapelDakFrame.SchilDikte, m_PuntenBoeiboordRechts.LO.z));
			DhGe.DhGePolylijn BoeiBoordOmtrekR = new DhGe.DhGePolylijn(Pnt);
			BoeiBoordOmtrekR.Sluit();
 
			DhGe.DhGeOppervlak OK_BoeiBoordR = new DhGe.DhGeOppervlak(new DhGe.DhGePolygoon(BoeiBoordOmtrekR));
			DhGe.DhGe2DVlakvormigePlaatsing PlVlak_BoeiBoordR = new DhGe.DhGe2DVlakvormigePlaatsing("BoeiBoord", OK_BoeiBoordR, new DhGe.DhGeSchaalSet(true));
			PlVlak_BoeiBoordR.HoogteInfo = new DhGe.DhGeHoogteInfo(0, DakkapelDakFrame.SchilDikte);
			PlVlak_BoeiBoordR.Transformeer(trf2);
			VoegVlakvormigePlaatsingToeAanSnede(PlVlak_BoeiBoordR, Geo.Snedes[DhGe.SnedeType.VleugelHellingenRechts]);
 
			trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
			trf.RoteerX(Math.PI);
			// Unlike the left board, the right one gets an extra shift of -BoeiboordDikte along x
			// before it is moved to its LB corner.
			trf.Verplaats(new DhGe.DhGePunt(-(DakkapelDakFrame.BoeiboordDikte), 0, 0));
			trf.Verplaats(FixCoordinaat(m_PuntenBoeiboordRechts.LB));
			VoegBoeiboordToe(Geo, BoeiBoordOmtrekR, trf);
			#endregion boeiboord rechts
 
			#region boeiboord voor
			Pnt = new DhGe.DhGePunten();
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.LB.x, m_PuntenBoeiboordVoor.LB.y, m_PuntenBoeiboordVoor.LB.z));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.RB.x, m_PuntenBoeiboordVoor.RB.y, m_PuntenBoeiboordVoor.RB.z));
 
			// The right board's horizontal point decides the branch, but both sides' points are
			// then added, right then left, so the outline runs LB, RB, right point, left point.
			// Without them, RO and LO close a four-point outline.
			if (m_PuntenBoeiboordRechts.VOHorizontaalDoorgetrokken != null)
			{
				Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.VOHorizontaalDoorgetrokken));
				Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.VOHorizontaalDoorgetrokken));
			}
			else
			{
				Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.RO.x, m_PuntenBoeiboordVoor.RO.y, m_PuntenBoeiboordVoor.RO.z));
				Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.LO.x, m_PuntenBoeiboordVoor.LO.y, m_PuntenBoeiboordVoor.LO.z));
			}
			DhGe.DhGePolylijn BoeiBoordOmtrekV = new DhGe.DhGePolylijn(Pnt);
			BoeiBoordOmtrekV.Sluit();
 
			DhGe.DhGeOppervlak OK_BoeiBoordV = new DhGe.DhGeOppervlak(new DhGe.DhGePolygoon(BoeiBoordOmtrekV));
			DhGe.DhGe2DVlakvormigePlaatsing PlVlak_BoeiBoordV = new DhGe.DhGe2DVlakvormigePlaatsing("BoeiBoord", OK_BoeiBoordV, new DhGe.DhGeSchaalSet(true));
			PlVlak_BoeiBoordV.HoogteInfo = new DhGe.DhGeHoogteInfo(0, DakkapelDakFrame.SchilDikte);
			PlVlak_BoeiBoordV.Transformeer(trf2);
 
			// Only a Sleep dormer tilts the front board by the side slope. Other types use the
			// same rotation and shift without that tilt.
			if (DakkapelAlgemeen.DakkapelType == TypeDakkapel.Sleep)
			{
				trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
				trf.RoteerZ(-Math.PI / 2);
				trf.Verplaats(new DhGe.DhGePunt(0, DakkapelDakFrame.BoeiboordDikte, 0));
 
				// hoekzij is the slope from LO up to LB in the xz plane. For example, dx 1000 and
				// dz 577 give atan(0.577), about 30°, so the X rotation is 90° − 30° = 60°. With
				// dx 0 the double division gives infinity, or NaN for 0/0.
				double xlengte = m_PuntenBoeiboordVoor.LB.x - m_PuntenBoeiboordVoor.LO.x;
				double hoekzij = Math.Atan((m_PuntenBoeiboordVoor.LB.z - m_PuntenBoeiboordVoor.LO.z) / xlengte);
				trf.RoteerX(Math.PI / 2 - hoekzij);
				trf.Verplaats(FixCoordinaat(m_PuntenBoeiboordVoor.LO));
				VoegBoeiboordToe(Geo, BoeiBoordOmtrekV, trf);
			}
			else
			{
				trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
				trf.RoteerZ(-Math.PI / 2);
				trf.Verplaats(new DhGe.DhGePunt(0, DakkapelDakFrame.BoeiboordDikte, 0));
				trf.Verplaats(FixCoordinaat(m_PuntenBoeiboordVoor.LO));
				VoegBoeiboordToe(Geo, BoeiBoordOmtrekV, trf);
			}
 
			// The front 2D placement, already rotated by trf2, is added to the
			// VleugelVoorRechtsdraaiend section.
			VoegVlakvormigePlaatsingToeAanSnede(PlVlak_BoeiBoordV, Geo.Snedes[DhGe.SnedeType.VleugelVoorRechtsdraaiend]);
			#endregion boeiboord voor
			return Geo;
		}

		// Aanmaak bij een zadeldak
		private DhGe.DhGeGeometrie MaakBoeiboordenZadeldak(DhGe.DhGeGeometrie GeoIn)
		{
			MaakBasisDefinitieVlakVormigVlak("BoeiBoord", GeoIn, colBoeiBoord);
 
			DhGe.DhGeGeometrie Geo = GeoIn;
 
            _ = DakkapelDakvlakLinks.SchilDikte;
            _ = DakkapelDakFrame.BoeiboordRuimteOnderDakPakket;
            _ = DakkapelDakFrame.BoeiboordDikte;
			// The slope of the gable half runs from the ridge point MB down to RB. For example,
			// MB.z − RB.z = 1500 over RB.x − MB.x = 1500 gives 45°. The same hoekzij tilts both
			// side boards below.
			double xlengte = m_PuntenBoeiboordVoor.RB.x - m_PuntenBoeiboordVoor.MB.x;
			double hoekzij = Math.Atan((m_PuntenBoeiboordVoor.MB.z - m_PuntenBoeiboordVoor.RB.z) / xlengte);
			DhGe.DhGeTransformatie trf;
 
			#region boeiboord voor
			// The right half of the front gable is MB, RB, RO, MO. A DhGePolygoon is held in a
			// DhGePolylijn variable and closed the same way as the outlines in MaakBoeiboorden.
			DhGe.DhGePunten Pnt = new DhGe.DhGePunten();
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.MB));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.RB));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.RO));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.MO));
 
			DhGe.DhGePolylijn BoeiBoordOmtrekV = new DhGe.DhGePolygoon(Pnt);
			BoeiBoordOmtrekV.Sluit();
			// This half is flipped 180° about X and placed at MB. The other half below is not
			// flipped but is shifted BoeiboordDikte in y after being placed at MB. Points go to
			// Verplaats directly, without FixCoordinaat.
			trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
			trf.RoteerZ(-Math.PI / 2);
			trf.RoteerX(Math.PI);
			trf.Verplaats(m_PuntenBoeiboordVoor.MB);
			VoegBoeiboordToe(Geo, BoeiBoordOmtrekV, trf);
 
			/* plaatsten boeiboord voorzijde rechtsdraaiend */
			Pnt = new DhGe.DhGePunten();
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.MB));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.LB));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.LO));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordVoor.MO));
 
			BoeiBoordOmtrekV = new DhGe.DhGePolygoon(Pnt);
			BoeiBoordOmtrekV.Sluit();
			trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
			trf.RoteerZ(-Math.PI / 2);
			trf.Verplaats(m_PuntenBoeiboordVoor.MB);
			trf.Verplaats(new DhGe.DhGePunt(0, DakkapelDakFrame.BoeiboordDikte, 0));
			VoegBoeiboordToe(Geo, BoeiBoordOmtrekV, trf);
			#endregion boeiboord voor
 
			/* plaatsten boeiboord linkerzijde */
			Pnt = new DhGe.DhGePunten();
			// The side outlines run RB, RO, LO, LB. The left board is tilted by -hoekzij about Y.
			// The right board is turned 180° about Y and then tilted by +hoekzij, and each is
			// placed at its own RB.
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.RB));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.RO));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.LO));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordLinks.LB));
 
			DhGe.DhGePolylijn BoeiBoordOmtrekZ = new DhGe.DhGePolygoon(Pnt);
			BoeiBoordOmtrekZ.Sluit();
			trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
			trf.RoteerY(-hoekzij);
			trf.Verplaats(m_PuntenBoeiboordLinks.RB);
			VoegBoeiboordToe(Geo, BoeiBoordOmtrekZ, trf);
 
			/* plaatsten boeiboord rechterzijde */
			Pnt = new DhGe.DhGePunten();
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.RB));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.RO));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.LO));
			Pnt.Add(new DhGe.DhGePunt(m_PuntenBoeiboordRechts.LB));
 
			DhGe.DhGePolylijn BoeiBoordOmtrekZR = new DhGe.DhGePolygoon(Pnt);
			BoeiBoordOmtrekZR.Sluit();
			trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
			trf.RoteerY(Math.PI);
			trf.RoteerY(hoekzij);
			trf.Verplaats(m_PuntenBoeiboordRechts.RB);
			VoegBoeiboordToe(Geo, BoeiBoordOmtrekZR, trf);
 
			// Unlike MaakBoeiboorden, this method adds no 2D section placements.
			return Geo;
		}
		#endregion Geometrie boeiborden

		#region Geometrie platdak mastiekranden
		/// <summary>
		/// Vult de geometrie objecten aan de hand van de 3D posities en dimensies mastiekranden van het platdak
		/// </summary>
		/// <param name="GeoIn"></param>
		/// <returns></returns>
		private DhGe.DhGeGeometrie MaakMastiekRand(DhGe.DhGeGeometrie GeoIn)
		{
			DhGe.DhGeGeometrie Geo = GeoIn;
			// Color.FromArgb takes alpha first, so this is alpha 60 with RGB 60, 60, 255. It is
			// used only when the bitumen instance lacks the definition.
			Color LaagKleur = Color.FromArgb(60, 60, 60, 255);
			string tDefinitieID = "0DB----2";

			// If the bitumen instance already holds a model definition under tDefinitieID, all its
			// definitions are merged into Geo. Otherwise a base planar definition is created under
			// that same ID.
			if (DakvlakInstantie.BitumenOverRib.ModelDefinities[tDefinitieID] != null)
            {
				Geo.MergeDefinities(DakvlakInstantie.BitumenOverRib);
				tDefinitieID = "0DB----2";
			}
			else
			{
				MaakBasisDefinitieVlakVormigVlak(tDefinitieID, Geo, LaagKleur);
			}

 
			DhGe.DhGePunten Pnt = new DhGe.DhGePunten();
			// Each corner is mapped (x, y, z) → (y, −x, z), a quarter turn about Z: for example,
			// (100, 200, 0) becomes (200, −100, 0). The path LA → LV → RV → RA is not closed, so
			// the sweep follows three edges.
			DhGe.DhGePunt LinksAchter = new DhGe.DhGePunt(m_PuntenPlatDakMastiek.LA.y, -m_PuntenPlatDakMastiek.LA.x, m_PuntenPlatDakMastiek.LA.z);
			DhGe.DhGePunt LinksVoor = new DhGe.DhGePunt(m_PuntenPlatDakMastiek.LV.y, -m_PuntenPlatDakMastiek.LV.x, m_PuntenPlatDakMastiek.LV.z);
			DhGe.DhGePunt RechtsVoor = new DhGe.DhGePunt(m_PuntenPlatDakMastiek.RV.y, -m_PuntenPlatDakMastiek.RV.x, m_PuntenPlatDakMastiek.RV.z);
			DhGe.DhGePunt RechtsAchter = new DhGe.DhGePunt(m_PuntenPlatDakMastiek.RA.y, -m_PuntenPlatDakMastiek.RA.x, m_PuntenPlatDakMastiek.RA.z);
			Pnt.Add(LinksAchter);
			Pnt.Add(LinksVoor);
			Pnt.Add(RechtsVoor);
			Pnt.Add(RechtsAchter);
			DhGe.DhGePolylijn MastiekVlak = new DhGe.DhGePolylijn(Pnt);
 
 
			// The solid from the MastiekRib copy supplies the profile, and the solid from
			// BitumenOverRib receives the swept shape. The rib definitions are merged whether or
			// not a solid is found.
			DhGe.DhGeGeometrie GeoRib = new DhGe.DhGeGeometrie(DakvlakInstantie.MastiekRib);
			DhGe.DhGeElement el = GeometrieBewerking.GeefMassiefElementUitModel3D(GeoRib, GeoRib.Model3D);
			DhGe.DhGeElement l1 = GeometrieBewerking.GeefMassiefElementUitModel3D(DakvlakInstantie.BitumenOverRib, DakvlakInstantie.BitumenOverRib.Model3D);
			Geo.MergeDefinities(GeoRib);
			// If the rib yields no massive element, nothing is added to Model3D and Geo comes back
			// with only the merged definitions.
			if (el != null && el is DhGe.DhGeMassiefElement)
			{
				DhGe.DhGeMassiefElement xel = el as DhGe.DhGeMassiefElement;
				DhGe.DhGeTransformatie trf = new DhGe.DhGeTransformatie();
				trf.RoteerX(Math.PI);
				// The profile comes from the first primitive, read as an extruded polygon. A 180°
				// X rotation, a 90° Z rotation and a mirror are applied to it before it becomes
				// the sweep's cross-section.
				DhGe.DhGePrimitivesCollection pc = xel.Vorm as DhGe.DhGePrimitivesCollection;
				DhGe.DhGeExtrudedPolygon ptgn2 = null;
				if (pc != null)
				{
					ptgn2 = pc[0] as DhGe.DhGeExtrudedPolygon;
				}
				trf.RoteerZ(Math.PI / 2);
				trf.SpiegelZ(Math.PI);
				ptgn2.Profiel.Transformeer(trf);
				DhGe.DhGeSweep Swp2 = new DhGe.DhGeSweep(ptgn2.Profiel, MastiekVlak);
 
				if (l1 is DhGe.DhGeMassiefElement)
				{
					// The layer is put on the roof layer and added to Model3D, then given the
					// sweep as its shape. It is moved to LinksAchter offset by −SchilDikte in y:
					// (200, −100, 0) with 18 becomes (200, −118, 0).
					DhGe.DhGeMassiefElement Laag = l1 as DhGe.DhGeMassiefElement;
					ZetOpDaklayer(Laag);
					Geo.Model3D.Add(Laag);
					Laag.Vorm = Swp2;
					DhGe.DhGeTransformatie tTrf = new DhGe.DhGeTransformatie();
					DhGe.DhGePunt pMastiekPos = new DhGe.DhGePunt(0, -DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, 0);
					tTrf.Verplaats(LinksAchter + pMastiekPos);
					Laag.Transformeer(tTrf);
				}
			}
			return Geo;
		}
		#endregion Geometrie platdak mastiekranden
 
		#region Geometrie buitenzijde OK-dakvlak
		/// <summary>
		/// Vult de geometrie objecten aan de hand van de 3D posities en dimensies boeiborden aan de buitenzijde van het dakvlak
		/// </summary>
		/// <param name="GeoIn"></param>
		/// <returns></returns>
		private DhGe.DhGeGeometrie MaakBuitenzijdeOKDakvlak(DhGe.DhGeGeometrie GeoIn)
		{
			DhGe.DhGeGeometrie Geo = GeoIn;
			// pLinksMax and pRechtsMax stay null unless the matching side overhang is positive.
			// The front board falls back on wall points in that case.
			double fve = DakkapelDakFrame.BoeiboordDikte;
			DhGe.DhGePunt pLinksMax = null;
			DhGe.DhGePunt pRechtsMax = null;
 
			#region Linkerzijde
			// A zero or negative left overhang produces no left board.
			if (DakkapelAlgemeen.OverstekLinks > 0)
			{
				// Pk adds the Bovenaansluiting shell thickness in y to the front wall corner.
				DhGe.DhGePunt Pk = new DhGe.DhGePunt(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, 0);
 
				// Wall points are mapped (x, y, z) → (y, x, z), a plain swap, unlike the (y, −x,
				// z) mapping in MaakMastiekRand.
				DhGe.DhGePunt bl = new DhGe.DhGePunt(m_PuntenWangLinks.LAB.y, m_PuntenWangLinks.LAB.x, m_PuntenWangLinks.LAB.z);
				DhGe.DhGePunt bl2 = new DhGe.DhGePunt(m_PuntenWangLinks.LVB.y, m_PuntenWangLinks.LVB.x, m_PuntenWangLinks.LVB.z) + Pk;
				// The outward offset is −(overhang − board thickness − mAftimmerRuimte): for
				// example, 300, 20 and 10 give x −270. The outline is bl, bl2, bl2 plus offset, bl
				// plus offset.
				DhGe.DhGePunt column13 = new DhGe.DhGePunt(-((DakkapelAlgemeen.OverstekLinks - fve)-mAftimmerRuimte), 0, 0);
				DhGe.DhGePunt column12 = new DhGe.DhGePunt(bl + column13);
 
				// The offset front corner is kept so the front board can start exactly at the left
				// board's outer edge.
				pLinksMax = new DhGe.DhGePunt(bl2 + column13);
 
				DhGe.DhGePunten Pnt = new DhGe.DhGePunten();
				Pnt.Add(bl);
				Pnt.Add(bl2);
				Pnt.Add(pLinksMax);
				Pnt.Add(column12);
				DhGe.DhGePolylijn BoeiBoordOmtrekL = new DhGe.DhGePolylijn(Pnt);
				BoeiBoordOmtrekL.Sluit();
 
				DhGe.DhGeTransformatie trf = new DhGe.DhGeTransformatie();
 
				// The 3D transform starts at (0, rareVasteCorrectieWaarde, 0), rotates −90° about
				// Z and 90° about X, then moves to the FixCoordinaat result for LAB. The right
				// side uses the same steps.
				trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
				trf.RoteerZ(-Math.PI / 2);
				trf.RoteerX(Math.PI / 2);
				trf.Verplaats(FixCoordinaat(m_PuntenWangLinks.LAB));
				VoegBoeiboordToe(Geo, BoeiBoordOmtrekL, trf);
			}
			#endregion
 
			#region Rechterzijde
			if (DakkapelAlgemeen.OverstekRechts > 0)
			{
				DhGe.DhGePunt Pk = new DhGe.DhGePunt(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, 0);
 
				DhGe.DhGePunt bl = new DhGe.DhGePunt(m_PuntenWangRechts.LAB.y, m_PuntenWangRechts.LAB.x, m_PuntenWangRechts.LAB.z);
				DhGe.DhGePunt bl2 = new DhGe.DhGePunt(m_PuntenWangRechts.LVB.y, m_PuntenWangRechts.LVB.x, m_PuntenWangRechts.LVB.z) + Pk;
				// The right offset is positive: with the same numbers as the left example it is
				// +270 on x.
				DhGe.DhGePunt column13 = new DhGe.DhGePunt(DakkapelAlgemeen.OverstekRechts - DakkapelDakFrame.BoeiboordDikte - mAftimmerRuimte, 0, 0);
				DhGe.DhGePunt column12 = new DhGe.DhGePunt(bl + column13);
 
				pRechtsMax = new DhGe.DhGePunt(bl2 + column13);
 
				DhGe.DhGePunten Pnt = new DhGe.DhGePunten();
				Pnt.Add(bl);
				Pnt.Add(bl2);
				Pnt.Add(pRechtsMax);
				Pnt.Add(column12);
				DhGe.DhGePolylijn BoeiBoordOmtrekR = new DhGe.DhGePolylijn(Pnt);
				BoeiBoordOmtrekR.Sluit();
 
				DhGe.DhGeTransformatie trf = new DhGe.DhGeTransformatie();
 
				trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
				trf.RoteerZ(-Math.PI / 2);
				trf.RoteerX(Math.PI / 2);
				trf.Verplaats(FixCoordinaat(m_PuntenWangRechts.LAB));
				VoegBoeiboordToe(Geo, BoeiBoordOmtrekR, trf);
			}
			#endregion
 
			#region Achterzijde
			// This region is governed by OverstekVoor. It runs after both sides so it can reuse
			// their outer corners.
			if (DakkapelAlgemeen.OverstekVoor > 0)
			{
				DhGe.DhGePunt Pk = new DhGe.DhGePunt(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, 0);
 
				DhGe.DhGePunt bl;
				if (pLinksMax != null)
				{
					bl = new DhGe.DhGePunt(pLinksMax);
				}
				else
				{
					// Without a left board, the front wall corner is moved +(fve +
					// mAftimmerRuimte) on x, and the right one below by the same amount in −x: for
					// example, LVB.y 0 becomes 30.
					bl = new DhGe.DhGePunt(m_PuntenWangLinks.LVB.y + fve + mAftimmerRuimte, m_PuntenWangLinks.LVB.x, m_PuntenWangLinks.LVB.z) + Pk;
				}
 
				DhGe.DhGePunt bl2;
				if (pRechtsMax != null)
				{
					bl2 = new DhGe.DhGePunt(pRechtsMax);
				}
				else
				{
					bl2 = new DhGe.DhGePunt(m_PuntenWangRechts.LVB.y - fve - mAftimmerRuimte, m_PuntenWangRechts.LVB.x, m_PuntenWangRechts.LVB.z) + Pk;
				}
 
				// ddy is the front overhang minus board thickness and mAftimmerRuimte: for
				// example, 250 − 20 − 10 = 220, added in y to both corners.
				double ddy = DakkapelAlgemeen.OverstekVoor - DakkapelDakFrame.BoeiboordDikte - mAftimmerRuimte;
				DhGe.DhGePunt column13 = new DhGe.DhGePunt(0, ddy, 0);
				DhGe.DhGePunt column12 = new DhGe.DhGePunt(bl) + column13;
				DhGe.DhGePunt column3 = new DhGe.DhGePunt(bl2) + column13;
 
 
				DhGe.DhGePunten Pnt = new DhGe.DhGePunten();
				// The outline is bl, bl shifted, bl2 shifted, bl2, so Sluit closes it along the
				// wall edge.
				Pnt.Add(bl);
				Pnt.Add(column12);
				Pnt.Add(column3);
				Pnt.Add(bl2);
				DhGe.DhGePolylijn BoeiBoordOmtrekV = new DhGe.DhGePolylijn(Pnt);
				BoeiBoordOmtrekV.Sluit();
 
				DhGe.DhGeTransformatie trf = new DhGe.DhGeTransformatie();
				trf = new DhGe.DhGeTransformatie(new DhGe.DhGePunt(0, rareVasteCorrectieWaarde, 0));
				trf.RoteerZ(-Math.PI / 2);
				trf.RoteerX(Math.PI / 2);
				// The x move is derived from OverstekLinks even when no left board was built. With
				// OverstekLinks 0, fve 20 and mAftimmerRuimte 10 it is +30, and z is taken from
				// bl.
				trf.Verplaats(new DhGe.DhGePunt(-(DakkapelAlgemeen.OverstekLinks - fve - mAftimmerRuimte), 0, bl.z));
				VoegBoeiboordToe(Geo, BoeiBoordOmtrekV, trf);
			}
			#endregion
			return Geo;
		}
		#endregion Geometrie buitenzijde OK-dakvlak
	}
	#endregion Class DhDakkapel
}
