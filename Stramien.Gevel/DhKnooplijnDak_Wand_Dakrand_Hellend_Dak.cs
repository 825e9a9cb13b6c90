/*
 * Models a sloped-roof edge piece that builds the 2D profile polygon of its edge board and clips
 * its 3D solids where it meets another roof. The constructor scans the composition for lower and
 * upper end connections. These connections set the end shapes and box size that
 * BepaalBoeiboordPolygoon uses. TestOpKnooppunten runs once, on first use. It looks for corner
 * joints and, for each side it finds, rotates that side's clip direction and sets a 300 extension.
 * The polygon methods trigger it through VerlengingGootkant/VerlengingNokkant.
 * VerwerkKnoopGeometrie only clips when that test has already set the clip flags, so the order of
 * these calls decides whether clipping happens.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Stramien.Geometrie;
using GalreLin;
using DhObject;
using DhGeometrie;
using DhGebouwModel;
using LorsaLin;
using FenteNia;
using Stramien.Ruimte;
using DhGebouwModel.Grid;


namespace Stramien.Gevel
{
	public abstract class DhKnooplijnDak_Wand_Dakrand_Hellend_Dak : DhKnooplijnDak_Wand_Dakrand
	{
		public enum BoeiboordBeeindiging { Geen, Horizontaal, Verticaal, Haaks, Bakvorm };

		protected DhKnooplijnDak_Wand_Dakrand_kopstuk mAansluitingBoven;
		protected DhKnooplijnDak_Wand_Dakrand_kopstuk mAansluitingOnder;

		public DhKnooplijnDak_Wand_Dakrand_Hellend_Dak(DhInstantie instantie) : base(instantie) {
            // These are the unrotated clip directions along -X and +X. CalculateJointAngleValues
            // later rotates them in place through its ref parameter.
            mDirStartPointJoint = new DhGeRichting(-1, 0, 0);
            mDirEndPointJoint = new DhGeRichting(1, 0, 0);

			if (base.Analyseer()) {
				Analyseer ();
			}
		}

		private DhGeRichting mDirStartPointJoint;
		private DhGeRichting mDirEndPointJoint;

		bool mTestOpKnopenGedaan;
		double mExtendStartPointJoint;
		double mExtendEndPointJoint;
		bool mClipStart;
		bool mClipEinde;

		protected abstract Guid KenmerkGuidVoorHoek();

		public override List<Guid> OnderscheidendeDOIDs() {
			List<Guid> lijst = base.OnderscheidendeDOIDs ();
			lijst.Add (KNST.ZijkantSchuinDak);
			return lijst;
		}

		/// <summary>
		/// If there is no instance or no composition, it returns true and leaves both connections
		/// null, so BakLengte/BakHoogte fall back to 100 and both end shapes become Geen.
		/// </summary>
		bool Analyseer() {
			if (Instantie == null) {
				return true;
			}

			var samenstelling = SamenstellingInstantie;
			if (samenstelling == null) {
				return true;
			}

			foreach (DhItemOpbouw opb in samenstelling.GeefOpbouwItems ()) {
				// Only the first related id of each item is used. Related objects that are not
				// DhInstantie are skipped. A later item with the same object id replaces an
				// earlier connection.
				if (opb.Relatie != null && opb.Relatie.Count != 0 ) {
					var relatieInstantie = Instantie.Model [opb.Relatie [0]] as DhInstantie;
					if (relatieInstantie != null) {
						if (string.Compare (opb.ObjectId.ToString (), DhKnooplijnDak_Wand_Dakrand_kopstuk.opbouwAansluitingOnder) == 0) {
							mAansluitingOnder = new DhKnooplijnDak_Wand_Dakrand_kopstuk (relatieInstantie);
						} else if (string.Compare (opb.ObjectId.ToString (), DhKnooplijnDak_Wand_Dakrand_kopstuk.opbouwAansluitingBoven) == 0) {
							mAansluitingBoven = new DhKnooplijnDak_Wand_Dakrand_kopstuk (relatieInstantie);
						}
					}
				}
			}

			return true;
		}

		protected void TestOpKnooppunten() {
			// The guard is needed because the directions are rotated in place; a second run would
			// rotate them again. It also means joints added after the first call are never picked
			// up.
			if (mTestOpKnopenGedaan) {
				return;
			}

			// This keeps joints whose sub-object ids include the subclass's corner feature guid.
			// Item2 marks whether the joint sits at the start point, and only the first match per
			// side is used.
			var allJoints = KnooplijnenOpKnooppunten.Where (x => KenmerkGuidVoorHoek() != Guid.Empty && x.Item1.GeefDeelObjectIds().Contains(KenmerkGuidVoorHoek()));
			var startjoint = allJoints.Where(x => (x.Item2 == true)).FirstOrDefault();
			var endJoint = allJoints.Where(x => (x.Item2 != true)).FirstOrDefault();
			if (startjoint == null && endJoint == null) {
				// The flag is set even when nothing matches, so the search is not repeated; both
				// extensions then stay 0 and no clipping is done.
				mTestOpKnopenGedaan = true;
				return;
			}

			if (startjoint != null) {
				if (CalculateJointAngleValues (startjoint.Item1, startjoint.Item2, ref mDirStartPointJoint, ref mExtendStartPointJoint)) {
					mClipStart = true;
				}
			}
			if (endJoint != null) {
				if (CalculateJointAngleValues (endJoint.Item1, endJoint.Item2, ref mDirEndPointJoint, ref mExtendEndPointJoint)) {
					mClipEinde = true;
				}
			}
			mTestOpKnopenGedaan = true;
		}

		/// <summary>
		/// Rotates the passed direction about Y by half the angle between the two roof-plane
		/// normals, with opposite signs for start and end, giving the mitre plane between both
		/// roofs. Returns false, leaving direction and extension untouched, when either side has no
		/// parent or flat world surface.
		/// </summary>
		bool CalculateJointAngleValues(DhInstantie otherJoint, bool startpoint, ref DhGeRichting angle, ref double afstand) {
			var thisJointsParents = GeefParentsVanType(ParentTypes().FirstOrDefault());
			var otherJointsParents = DhKnooplijn.GeefParentsVanType(otherJoint, ParentTypes().FirstOrDefault());
			if (thisJointsParents.Count < 1) {
				return false;
			}
			if (otherJointsParents.Count < 1) {
				return false;
			}

			var thisFace = ConstructionGeometry.GetWorldSurface(thisJointsParents.First());
			if (thisFace == null) {
				return false;
			}
			var otherFace = ConstructionGeometry.GetWorldSurface(otherJointsParents.First());
			if (otherFace == null) {
				return false;
			}

			var thisBasisVlak = thisFace.BasisVlak as DhGeBasisVlakPlat;
			var otherBasisVlak = otherFace.BasisVlak as DhGeBasisVlakPlat;
			if (thisBasisVlak == null || otherBasisVlak == null) {
				return false;
			}
			// For example, normals 60° apart give a rotation of -30° about Y for the start
			// direction and +30° for the end direction.
			double rotatiehoek = thisBasisVlak.Normaal.Hoek (otherBasisVlak.Normaal);

			DhGeTransformatie trans = new DhGeTransformatie ();
			if (startpoint) {
				trans.RoteerY (-(rotatiehoek / 2));
			} else {
				trans.RoteerY ((rotatiehoek / 2));
			}
			trans.Transformeer (angle);
			// After a successful calculation the extension is always this fixed 300, whatever the
			// angle.
			afstand = 300;
			return true;
		}

		public override void SetPropertiesAndValues ()
		{
			base.SetPropertiesAndValues ();
		}

		public double VerlengingGootkant () {
			// This returns the start-joint extension: 0 unless a start joint was found, and then
			// 300.
			TestOpKnooppunten ();
			return mExtendStartPointJoint;
		}

		public double VerlengingNokkant () {
			// This returns the end-joint extension: 0 unless an end joint was found, and then 300.
			TestOpKnooppunten ();
			return mExtendEndPointJoint;
		}

		public double BakLengte () {
			if (mAansluitingOnder == null) {
				return 100;
			}
			return mAansluitingOnder.Lengte;
		}

		public double BakHoogte () {
			if (mAansluitingOnder == null) {
				return 100;
			}
			return mAansluitingOnder.Hoogte;
		}
			
		public BoeiboordBeeindiging BoeiVormGoot {
			get {
				// The flags are checked in a fixed order and the first one that is true wins, so
				// Horizontaal takes precedence over the others.
				if (mAansluitingOnder == null) {
					return BoeiboordBeeindiging.Geen;
				}
				if (mAansluitingOnder.HorizontaalEinde) {
					return BoeiboordBeeindiging.Horizontaal;
				}
				if (mAansluitingOnder.VerticaalEinde) {
					return BoeiboordBeeindiging.Verticaal;
				}
				if (mAansluitingOnder.HoekEinde) {
					return BoeiboordBeeindiging.Haaks;
				}
				if (mAansluitingOnder.BakEinde) {
					return BoeiboordBeeindiging.Bakvorm;
				}
				return BoeiboordBeeindiging.Geen;
			}
		}

		public BoeiboordBeeindiging BoeiVormNok {
			get {
				// BakEinde is not checked here, so the upper end never yields Bakvorm.
				if (mAansluitingBoven == null) {
					return BoeiboordBeeindiging.Geen;
				}
				if (mAansluitingBoven.HorizontaalEinde) {
					return BoeiboordBeeindiging.Horizontaal;
				}
				if (mAansluitingBoven.VerticaalEinde) {
					return BoeiboordBeeindiging.Verticaal;
				}
				if (mAansluitingBoven.HoekEinde) {
					return BoeiboordBeeindiging.Haaks;
				}
				return BoeiboordBeeindiging.Geen;
			}
		}

		public bool IsStartpuntGootkant {
			get {
				if (RoofParent == null)
					return true;

				// A negative z means the segment runs downward, so its start is the higher end.
				// Without a roof parent, the start counts as the lower end.
				if (SegmentRichting.z < 0) {
					return false;
				}
				return true;
			}
		}

		//.......Functie voor het berekenen een punt op afstand dis en onder hoek ang met het punt invoer .
		private DhGePunt Polar (DhGePunt inv, double ang, double dis)
		{   DhGePunt res = new DhGePunt (inv);
			// Only x and y move and z is kept from the input. For example, angle π/2 and distance
			// 100 raise y by 100.
			res.x += Math.Cos(ang) * dis;
			res.y += Math.Sin(ang) * dis;
			return res;
		}		// end Polar

		protected override void VerwerkKnoopGeometrie (DhGeGeometrie doelGeometrie)
		{
			base.VerwerkKnoopGeometrie (doelGeometrie);

			// The base geometry must exist first, because the corner clipping replaces the shapes
			// of the elements it produced.
			CorrigeerVoorHoekOplossingen (doelGeometrie);
		}

		protected void CorrigeerVoorHoekOplossingen (DhGeGeometrie geom) {
			if (geom == null || geom.Model3D == null || geom.Model3D.Count == 0) {
				return;
			}

			var model3D = geom.Model3D.OfType<DhGeMassiefElement> ().ToList();
			List<DhGeMassiefElement> originalen = new List<DhGeMassiefElement>();

			foreach (var elm in model3D) {
				DhGeRDFEngineConcept cpp = null;
				// The start plane is applied in the element's own coordinates, with no
				// translation.
				if (mClipStart) {
					cpp = new DhGeClippingOperation (0, mDirStartPointJoint, false, elm.Vorm.Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());
					if (cpp != null) {
						elm.Vorm = cpp;
					}
				}

				if (mClipEinde) {
					//Clippen tegen HelpPunt
					var trans = new DhGeTransformatie (-StramienKnooplijn.EindPunt);
					var transTerug = new DhGeTransformatie (StramienKnooplijn.EindPunt);
					elm.Vorm.Transformeer (trans);

					cpp = new DhGeClippingOperation (0, mDirEndPointJoint, false, elm.Vorm.Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());
					if (cpp != null) {
						elm.Vorm = cpp;
					}

					elm.Vorm.Transformeer (transTerug);
				}
			}

			geom.Model3D.AddRange (originalen);
		}

		/// <summary>
		/// This intersects the infinite line through hulppunt at angle hoek with the horizontal
		/// line through teberekenen. For example, hulppunt (0,0), hoek π/2 and teberekenen (5,-3)
		/// give (0,-3). Parallel lines yield no intersection, so an unchanged copy is returned.
		/// </summary>
		DhGePunt BepaalHaaksPunt(DhGePunt teberekenen, double hoek, DhGePunt hulppunt) {
			DhGePunt resultaat = new DhGePunt(teberekenen);
			DhGePunt juistePlekHulppunt = Polar (hulppunt, hoek, 100);
			DhGePunt juistePlekTeberekenen = Polar (resultaat, 0, 100);

			DhGeLijnSegment lijnHerberekenen = new DhGeLijnSegment(hulppunt, juistePlekHulppunt);
			DhGeLijnSegment lijnResultaat = new DhGeLijnSegment(resultaat, juistePlekTeberekenen);

			DhGePunten q = lijnHerberekenen.SnijOneindig(lijnResultaat);
			if (q.Count != 0) {
				resultaat = q.First();
			}

			return resultaat;
		}

		/// <summary>
		/// The polygon runs from the start top edge (y=0) to the end top, down to y=-hoogte, back
		/// along the bottom and up to the start. Take invoerLengte 1000, verlengingBijNok 0, no
		/// joints, Geen at both ends and the start at the lower end. The corners are (0,0),
		/// (1000,0), (1000,-h), (0,-h), (0,0).
		/// </summary>
		protected DhGePolygoon BepaalBoeiboordPolygoon(double invoerLengte, double hoogte, double verlengingBijNok) {
			double lengte = invoerLengte + Math.Abs(verlengingBijNok);

			// For example, HoekZ π/4 and hoogte 200 give 200 for both midden and buitenkant. These
			// are the horizontal offsets of the bottom corner for vertical and horizontal end
			// cuts.
			double midden = Math.Tan(this.SegmentRichting.HoekZ ()) * hoogte;
			double buitenkant = Math.Tan(DhKnooplijn.HalfPI - this.SegmentRichting.HoekZ ()) * hoogte;
			double hellingInRad = Helling;
			// Without a roof parent, the slope comes from the JointSlopeX property, converted with
			// GradNaarRad.
			if (RoofParent == null)
				hellingInRad = DhGeRichting.GradNaarRad(Instantie.GeefEigenschapWaarde<double>(Property.JointSlopeX, 0, true, true));

			DhGePunten punten = new DhGePunten()
			{
				new DhGePunt((IsStartpuntGootkant ? 0.0 : -Math.Abs(verlengingBijNok)), 0, 0)
			};

			// The start and end shapes swap when the start is the upper end, so the lower
			// connection's shape always lands at the lower end.
			var startBeeindiging = IsStartpuntGootkant ? BoeiVormGoot : BoeiVormNok;
			var eindBeeindiging = IsStartpuntGootkant ? BoeiVormNok : BoeiVormGoot;

			switch (eindBeeindiging) {
			case BoeiboordBeeindiging.Horizontaal:
				punten.Add (new DhGePunt(lengte + (IsStartpuntGootkant ? (VerlengingNokkant ()) : VerlengingGootkant()), 0, 0));
				punten.Add (new DhGePunt ( lengte + (IsStartpuntGootkant ? (VerlengingNokkant () + buitenkant) : VerlengingGootkant() + buitenkant), -hoogte, 0 ));
				break;
			case BoeiboordBeeindiging.Verticaal:
				punten.Add (new DhGePunt (lengte + (IsStartpuntGootkant ? (VerlengingNokkant ()) : VerlengingGootkant ()), 0, 0));
				punten.Add (new DhGePunt (lengte  - midden + (IsStartpuntGootkant ? (VerlengingNokkant ()) : VerlengingGootkant ()), -hoogte, 0));
				break;
			case BoeiboordBeeindiging.Haaks:
			case BoeiboordBeeindiging.Bakvorm: {
					{
						// basis is the top end corner. hulppunt lies BakHoogte away from it in a
						// slope-dependent direction. haak, the bottom corner, is slid horizontally
						// onto the line through hulppunt at angle hoek, which squares the end
						// against the slope.
						var extra = IsStartpuntGootkant ? lengte + (VerlengingNokkant ()) : lengte + (VerlengingGootkant ());

						DhGePunt basis = new DhGePunt (extra, 0, 0);
						DhGePunt haak = new DhGePunt (extra, -hoogte, 0);

						DhGePunt hulppunt;
						double hoek;
						if (IsStartpuntGootkant) {
							hulppunt = Polar (basis, -hellingInRad, BakHoogte ());
							hoek = -hellingInRad - DhKnooplijn.HalfPI;
						} else {
							hulppunt = Polar (basis, hellingInRad - DhKnooplijn.HalfPI, BakHoogte ());
							hoek = hellingInRad;
						}

						haak = BepaalHaaksPunt (haak, hoek, hulppunt);

						punten.Add (basis);
						// Bakvorm adds two points, each BakLengte along the slope from basis and
						// from hulppunt, which outline the box before closing through hulppunt.
						if (eindBeeindiging == BoeiboordBeeindiging.Bakvorm) {
							DhGePunt bakovereind = Polar (basis, (hellingInRad), BakLengte ());
							DhGePunt bakgesloten = Polar (hulppunt, (hellingInRad), BakLengte ());
							punten.Add (bakovereind);
							punten.Add (bakgesloten);
						}
						punten.Add (hulppunt);
						punten.Add (haak);
					}
					break;
				}
			case BoeiboordBeeindiging.Geen:
			default:
				punten.Add (new DhGePunt (lengte + (IsStartpuntGootkant ? (VerlengingNokkant ()) : VerlengingGootkant ()), 0, 0));
				punten.Add (new DhGePunt (lengte + (IsStartpuntGootkant ? (VerlengingNokkant ()) : VerlengingGootkant ()), -hoogte, 0));
				break;
			}

			switch (startBeeindiging) {
			case BoeiboordBeeindiging.Horizontaal:
				punten.Add (new DhGePunt ( (IsStartpuntGootkant ? -VerlengingGootkant () + buitenkant : -VerlengingNokkant() + buitenkant ), -hoogte, 0 ));
				punten.Add (new DhGePunt ((IsStartpuntGootkant ? -VerlengingGootkant () : -VerlengingNokkant())  , 0, 0 ));
				break;
			case BoeiboordBeeindiging.Verticaal:
				punten.Add (new DhGePunt ( -midden + (IsStartpuntGootkant ? -VerlengingGootkant () : -VerlengingNokkant()), -hoogte, 0 ));
				punten.Add (new DhGePunt ((IsStartpuntGootkant ? -VerlengingGootkant () : -VerlengingNokkant())  , 0, 0 ));
				break;
			case BoeiboordBeeindiging.Haaks:
			case BoeiboordBeeindiging.Bakvorm: {
					{
						// This mirrors the end case with the corners swapped: basis is the bottom
						// corner and haak the top one. The negative distances make Polar step in
						// the opposite direction.
						double extra = IsStartpuntGootkant ? VerlengingGootkant () : VerlengingNokkant ();
						DhGePunt basis = new DhGePunt (-extra, -hoogte, 0);
						DhGePunt haak = new DhGePunt (-extra, 0, 0);

						DhGePunt hulppunt;
						double hoek;
						if (IsStartpuntGootkant) {
							hulppunt = Polar (haak, -hellingInRad + DhKnooplijn.HalfPI, -BakHoogte ());
							hoek = -hellingInRad;
						} else {
							hulppunt = Polar (haak, hellingInRad, -BakHoogte ());
							hoek = hellingInRad - DhKnooplijn.HalfPI;
						}

						basis = BepaalHaaksPunt (basis, hoek, hulppunt);

						punten.Add (basis);
						punten.Add (hulppunt);
						if (startBeeindiging == BoeiboordBeeindiging.Bakvorm) {
							DhGePunt bakovereind = Polar (hulppunt, (-hellingInRad), -BakLengte ());
							DhGePunt bakgesloten = Polar (haak, (-hellingInRad), -BakLengte ());
							punten.Add (bakovereind);
							punten.Add (bakgesloten);
						}
						punten.Add (haak);
					}
					break;
				}
			case BoeiboordBeeindiging.Geen:
			default:
				// The final top point returns to x equal to minus the start extension, which
				// closes the outline back toward the first point.
				punten.Add (new DhGePunt (IsStartpuntGootkant ? -VerlengingGootkant() : -VerlengingNokkant(), -hoogte, 0));
				punten.Add (new DhGePunt (IsStartpuntGootkant ? -VerlengingGootkant() : -VerlengingNokkant(), 0, 0));
				break;
			}

			DhGePolygoon voorRand = new DhGePolygoon (punten);
			return voorRand;
		}
	}
}
