using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
namespace TelroRix
{
	/// <summary>
	/// Profielplaatsing op een kozijn
	/// </summary>
	public class DhKozijnProfielVleugelPlaatsing : DhKozijnProfielPlaatsing
	{
		private const string mKlasseNaam = "TelroRix.DhKozijnProfielVleugelPlaatsing";
		private const int mKlasseVersie = 1;
		#region constructoren
		/// <summary>
		/// Initialiseert een nieuwe instantie van de DhKozijnProfielPlaatsing class.
		/// </summary>
		/// <param name="Profiel"></param>
		/// <param name="Varianten"></param>
		/// <param name="OudePlaatsing"></param>
		public DhKozijnProfielVleugelPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhKozijnProfielPlaatsing oudePlaatsing)
			: base(profiel, varianten, oudePlaatsing) { }
		/// <summary>
		/// Initialiseert een nieuwe instantie van de DhKozijnProfielPlaatsing class.
		/// </summary>
		/// <param name="Profiel"></param>
		/// <param name="Varianten"></param>
		/// <param name="OudePlaatsing"></param>
		public DhKozijnProfielVleugelPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSetVleugel> varianten, DhKozijnProfielPlaatsing oudePlaatsing)
			: base(profiel, varianten.Cast<DhKozijnProfielSet>().ToList(), oudePlaatsing) { }
		/// <summary>
		/// Initialiseert een nieuwe instantie van de DhKozijnProfielPlaatsing class.
		/// </summary>
		/// <param name="Profiel"></param>
		/// <param name="Varianten"></param>
		/// <param name="OudePlaatsing"></param>
		public DhKozijnProfielVleugelPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielUitlijning uitlijning)
			: base(profiel, varianten, oudePlaatsing, uitlijning) { }
		/// <summary>
		/// Initialiseert een nieuwe instantie van de DhKozijnProfielPlaatsing class.
		/// </summary>
		/// <param name="Profiel"></param>
		/// <param name="Varianten"></param>
		/// <param name="OudePlaatsing"></param>
		public DhKozijnProfielVleugelPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSetVleugel> varianten, DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielUitlijning uitlijning)
			: base(profiel, varianten.Cast<DhKozijnProfielSet>().ToList(), oudePlaatsing, uitlijning) { }

		/// <summary>
		/// Initialiseert een nieuwe instantie van de DhKozijnProfielPlaatsing class.
		/// </summary>
		/// <param name="profiel"></param>
		/// <param name="varianten"></param>
		/// <param name="basisvlak"></param>
		/// <param name="segment"></param>
		/// <param name="uitlijning"></param>
		/// <param name="tekenstijl"></param>
		public DhKozijnProfielVleugelPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhGe2DElement basisvlak, DhGeSegment segment, DhKozijnProfielUitlijning uitlijning, DhGeTekenStijl tekenstijl)
			: base(profiel, varianten, basisvlak, segment, uitlijning, tekenstijl) { }
		/// <summary>
		/// Initialiseert een nieuwe instantie van de DhKozijnProfielPlaatsing class.
		/// </summary>
		/// <param name="profiel"></param>
		/// <param name="varianten"></param>
		/// <param name="basisvlak"></param>
		/// <param name="segment"></param>
		/// <param name="uitlijning"></param>
		/// <param name="tekenstijl"></param>
		public DhKozijnProfielVleugelPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSetVleugel> varianten, DhGe2DElement basisvlak, DhGeSegment segment, DhKozijnProfielUitlijning uitlijning, DhGeTekenStijl tekenstijl)
			: base(profiel, varianten.Cast<DhKozijnProfielSet>().ToList(), basisvlak, segment, uitlijning, tekenstijl) { }

		/// <summary>
		/// Constructor op basis van Xml
		/// </summary>
		/// <param name="ParentNode"></param>
		public DhKozijnProfielVleugelPlaatsing(System.Xml.XmlNode ParentNode)
		{
			// The class data is inside the first child of the given node, the element that
			// XmlWrite creates with the class name.
			this.XmlRead(ParentNode.FirstChild);
		}

		/// <summary>
		/// Constructor op basis van andere object
		/// </summary>
		/// <param name="bron"></param>
		protected DhKozijnProfielVleugelPlaatsing(DhKozijnProfielVleugelPlaatsing bron) : base(bron) { }
		#endregion
		#region properties
		/// <summary>
		/// For a vertical middle placement, the type of the base profile decides the text. The
		/// stolp profile check comes before the stolp sash check.
		/// </summary>
		public override string ToepassingOmschrijving
		{
			get
			{
				switch (ToepassingRichting)
				{
					case DhKozijnOrientatieEnum.Links:
						return "Linker vleugel";
					case DhKozijnOrientatieEnum.Rechts:
						return "Rechter vleugel";
					case DhKozijnOrientatieEnum.Boven:
						return "Boven vleugel";
					case DhKozijnOrientatieEnum.Onder:
						return "Onder vleugel";
					case DhKozijnOrientatieEnum.TussenHorizontaal:
						return "Stolp horizontaal";
					case DhKozijnOrientatieEnum.TussenVerticaal:
						if (ProfielSet.BasisProfiel is DhKozijnProfielStolp)
							return "Stolpprofiel";
						if (ProfielSet.BasisProfiel is DhKozijnProfielStolpVleugel)
							return "Stolpvleugel";
						return "Stolp verticaal";
					default:
						return "Onbekend";
				}
			}
		}
		#endregion
		#region publieke methoden
		/// <summary>
		/// Clonen van het object
		/// </summary>
		/// <returns></returns>
		public override DhKozijnPlaatsing Copy() => new DhKozijnProfielVleugelPlaatsing(this);

		public override DhGeGeometrie GeefGeometrie3DGezaagd()
		{
			// The sawn result is cached. It is only rebuilt when no 3D geometry exists yet or its
			// worked version is gone, and BepaalProfielGeometrie must run before any cutting.
			if (mProfielGeometrie3D == null || !mProfielGeometrie3D.HeeftBewerkteGeometrie)
			{
				var huidig = DhKozijnSessieFactory.Huidig();
				BepaalProfielGeometrie();
				var lZaagGeometrieLijst = new List<DhGeGeometrie>();

				var lBuurplaatsingen = new List<DhKozijnProfielPlaatsing>();
				lBuurplaatsingen.Add(Relatie.BevatRandVorige);
				lBuurplaatsingen.Add(Relatie.BevatRandVolgende);

				var lZaagBBRand = false;
				var lZaagBERand = false;

				// Mitre cuts are only used for series that are not made of wood. Wooden series
				// always take the straight cut of the neighbour.
				var heeftVerstek = huidig.Kozijn.ActiefSegment.Serie.HoofdMateriaal != DhKozijnHoofdMateriaalEnum.Hout;

				// Index 0 is the previous edge neighbour and index 1 the next one. The flags set
				// below depend on that order.
				for (var i = 0; i < lBuurplaatsingen.Count; i++)
				{
					var buur = lBuurplaatsingen[i];
					// A mitre is cut only against a neighbour with the same base profile
					// structure. The 500 is passed on to GeefVerstekZaag unchanged.
					if (ProfielSet.BasisProfiel.EqualsStructuur(buur.ProfielSet.BasisProfiel) && heeftVerstek)
					{
						lZaagGeometrieLijst.Add(
							DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(ProfielSet.IndexBasisProfiel),
								GeefBasisvlakVerstek(ProfielSet.IndexBasisProfiel, buur, buur.ProfielSet.IndexBasisProfiel),
								500));
						if (i == 0) lZaagBBRand = true;
						else lZaagBERand = true;
					}
					else if (IsVerticaal())
					{
						// A vertical side is cut against the hole saw of the neighbour. When the
						// neighbour carries changeover profiles, the hole saw of its first B
						// changeover profile is used instead, placed where the neighbour placed
						// that profile, and if it has none (or is no sash placement, which places
						// no changeover profiles), nothing is cut on that end.
						if (!buur.GeometrieProfiel.HeeftWisselprofielen)
							lZaagGeometrieLijst.Add(buur.GeometrieProfiel.GeefGatZaag());
						else
						{
							var aantalB = buur.ProfielSet.WisselProfielenB.Count();

							if (aantalB > 0)
							{
								var pl = buur.ProfielSet.WisselProfielenB.First();
								var buurVleugel = buur as DhKozijnProfielVleugelPlaatsing;
								var lGatZaagGeometrie = buurVleugel?.PlaatsProfielOverSegment3D(buurVleugel.PlaatsingInfo[buur.ProfielSet.IndexBasisProfiel + 1].Segment, pl.GatZaagGeometrie, pl.Transformatie3D);
								lZaagGeometrieLijst.Add(lGatZaagGeometrie);
							}
						}
					}
					else
						lZaagGeometrieLijst.Add(buur.GeometrieProfiel.GeefZaag());
				}

				ZaagAf(ProfielSet.IndexBasisProfiel, lZaagGeometrieLijst);

				// On non-vertical sides the stacked changeover profiles are cut as well, but only
				// against neighbours that did not already get a mitre. Their indices follow the
				// base profile directly (base + 1 + i).
				if (!IsVerticaal())
				{
					lZaagGeometrieLijst.Clear();
					if (!lZaagBBRand)
						lZaagGeometrieLijst.Add(lBuurplaatsingen[0].GeometrieProfiel.GeefZaag());
					if (!lZaagBERand)
						lZaagGeometrieLijst.Add(lBuurplaatsingen[1].GeometrieProfiel.GeefZaag());

					if (lZaagGeometrieLijst.Count > 0)
					{
						for (var i = 0; i < ProfielSet.WisselProfielenB.Count; i++)
							ZaagAf(ProfielSet.IndexBasisProfiel + 1 + i, lZaagGeometrieLijst);
					}
				}
			}
			return mProfielGeometrie3D.GeefBewerkt();
		}

		/// <summary>
		/// GeefSegment3D
		/// </summary>
		/// <param name="knippen"></param>
		/// <returns></returns>
		public override DhGeSegment GeefSegment3D(bool knippen = true)
		{
			// The segment is worked out once and cached. Every call returns a copy with
			// Segment3DCorrectie applied, so callers can change the result without affecting the
			// cache.
			if (mSegment3D == null)
			{
				var huidig = DhKozijnSessieFactory.Huidig();

				//Deze relatie is nodig om de positie te bepalen
				if (Relatie == null)
					return null;
				var montageProfiel = Relatie.BevatMontageProfiel;
				if (montageProfiel == null)
					throw new DhKozijnException(string.Format("{0} {1} heeft geen parentplaatsing. Kan segment 3D niet bepalen.", ProfielSet.Naam,
						ToepassingOmschrijving));
				// Assumes the sash lies in a turning infill. Any other infill type gives null here
				// and throws on Basisvlak.
				var vullingDraai = Relatie.ZitInVulling as DhKozijnVullingDraaiPlaatsing;
				var midden = vullingDraai.Basisvlak.Oppervlak.BoundingBox.Midden;
				// uitlijning aan de montageprofiel
				var montage3DSegmentKopie = montageProfiel.GeefSegment3D().Copy() as DhGeSegment;
				var verschuivingBeginPunt = montageProfiel.ProfielSet.PasvormA.Ankerpunt;
				DhGePunt verschuivingEindPunt = null;
				var isTegenDeKlok = false;
				// When the mounting segment runs counter-clockwise around the infill centre, it is
				// reversed and the anchor of fitting B is used instead of fitting A.
				if (DhKozijnGeometrieHelper.IsTegenDeKlok(montage3DSegmentKopie, midden, DhGeRichting.ZAs()))
				{
					montage3DSegmentKopie.DraaiOm();
					verschuivingBeginPunt = montageProfiel.ProfielSet.PasvormB.Ankerpunt;
					verschuivingEindPunt = verschuivingBeginPunt;
					isTegenDeKlok = true;
				}

				// Ankerpunt gives a new point, so this changes the y of that copy by the slope factor.
				verschuivingBeginPunt.y *= GeefSchuineFactor();
				var verschuivingBeginY = verschuivingBeginPunt.y;

				/* De werkelijke montagepasvorm wordt gemeten in de 3D positie
				 * van de montageprofiel. De verschuiving is in de 2D toepassing
				 * gemeten. We moeten de verschuiving dus eerst transformeren naar
				 * 3D ruimte voor het berekenen van eventuele andere verschuivingen.
				*/
				verschuivingBeginPunt *= montageProfiel.TransformatieMatrix;
				verschuivingBeginPunt = huidig.Aanzicht.AanzichtSchematisch.Snedes[SnedeType.VoorAanzicht].TransformeerNaarLokaal(verschuivingBeginPunt);

				/* De pasvorm van B van de montageprofiel moet gecorrigeerd worden met zijn
				 * eigen wisselprofielen. De ankerpunten van de
				 * pasvormen zijn namelijk ook verschoven ten opzichte
				 * van de 2D origine naar begin sponning en terugvervoegd in nieuwe resultaat.
				 * Deze moeten worden teruggecorrigeerd
				*/
				var ankerpuntMontageCorrectieB = new DhGePunt();
				if (ProfielSet.PasvormB?.AnkerpuntVleugel != null)
					ankerpuntMontageCorrectieB = ProfielSet.PasvormB.AnkerpuntVleugel;

				var montageProfielSet = montageProfiel.ProfielSet;
				// Only for a reversed mounting profile whose B fitting lies outside and which
				// carries B changeover profiles: the vleugel anchor is first moved by the end
				// anchor y and then back by the shifted origin of each changeover profile, last
				// one first.
				if (isTegenDeKlok && montageProfielSet.WisselProfielenB.Count > 0 && montageProfielSet.PasvormB.Type == DhKozijnPasvormTypeEnum.Buiten)
				{
					ankerpuntMontageCorrectieB *= new DhGeTransformatie(new DhGePunt(0, verschuivingEindPunt.y, 0));
					for (var i = montageProfielSet.WisselProfielenB.Count - 1; i >= 0; i--)
					{
						var wisselprofiel = montageProfielSet.WisselProfielenB[i];

						// A changeover profile without a shifted origin gets its B fitting rebuilt
						// and an origin of 33 in y before it is used.
						if (wisselprofiel.VerplaatsteOorsprong == null)
						{
							montageProfielSet.GeefPasvormB(montageProfielSet.WisselProfielenB.Count);
							wisselprofiel.VerplaatsteOorsprong = new DhGePunt(0, 33, 0);
						}

						var oorsprong = wisselprofiel.VerplaatsteOorsprong;
						var verplaatsWisselprofiel = new DhGeTransformatie(new DhGePunt(0, -oorsprong.y, 0));
						ankerpuntMontageCorrectieB *= verplaatsWisselprofiel;
					}
				}



				// Only absolute values are added, so the segment always moves in the negative
				// Z-axis direction. With a correction of -12 and a begin y of 8, it moves by 20.
				var verplaatsingMontage = Math.Abs(ankerpuntMontageCorrectieB.y) + Math.Abs(verschuivingBeginY);

				// Het segment helemaal verplaatsen uit het hart
				var verplaatsing = montage3DSegmentKopie.MaakOffset(DhGeRichting.ZAs(), -verplaatsingMontage);

				var A = montageProfiel.ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(verschuivingBeginPunt);
				var B = ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(ankerpuntMontageCorrectieB);

				// The height offset is the sum of the mounting anchor and the sash anchor, each
				// taken in its own end section.
				var hoogteVerplaatsing = B.y + A.y;
				var transformatie = new DhGeTransformatie(new DhGePunt(0, 0, hoogteVerplaatsing));
				// Het resultaat onderin de glaslat plaatsen
				verplaatsing.Transformeer(transformatie);
				mSegment3D = verplaatsing;

				// Verschuiven opgeleverde vleugel din de rect plaatsing van het draaikozijn
				DhKozijnProfielPlaatsing profielPlaatsingTegenOvergelegenGlaslat = null;
				DhKozijnVullingPlaatsing vullingMetTegenOvergelegenGlaslat = null;
				var gezochtProfielplaatsingTegenOvergelegenGlaslat = false;
				// Only the first other sash profile of the same infill that already has a 3D
				// segment is used as the reference; the rest are skipped.
				foreach (var vleugelprofiel in vullingDraai.Vleugelprofielen)
				{
					if (vleugelprofiel != this && !gezochtProfielplaatsingTegenOvergelegenGlaslat &&
						 vleugelprofiel.HeefSegment3D)
					{
						profielPlaatsingTegenOvergelegenGlaslat = vleugelprofiel;
						vullingMetTegenOvergelegenGlaslat = vullingDraai;
						gezochtProfielplaatsingTegenOvergelegenGlaslat = true;
					}
				}

				if (profielPlaatsingTegenOvergelegenGlaslat != null && vullingMetTegenOvergelegenGlaslat != null)
				{
					midden = vullingMetTegenOvergelegenGlaslat.Basisvlak.Oppervlak.BoundingBox.Midden;
					var pasvormenVanDezeProfielplaatsing = ProfielSet.PasvormA;

					if (IsTussenPlaatsing && IsTegenDeKlok(midden))
					{
						pasvormenVanDezeProfielplaatsing = ProfielSet.PasvormB;
					}

					var pasvormenVanDedDeProfielPlaatsingTegenOvergelegenGlaslat = profielPlaatsingTegenOvergelegenGlaslat.ProfielSet.PasvormA;
					if (profielPlaatsingTegenOvergelegenGlaslat.IsTegenDeKlok(midden))
					{
						pasvormenVanDedDeProfielPlaatsingTegenOvergelegenGlaslat = profielPlaatsingTegenOvergelegenGlaslat.ProfielSet.PasvormB;
					}
					var weergaveDeelStijl = pasvormenVanDezeProfielplaatsing.Ankerpunt;
					// The z of this sash is aligned with the reference: the z difference of the
					// two fitting anchors plus the z difference of the two segment start points.
					// Nothing is corrected when this is zero within tolerance.
					var verschilInZ1 = pasvormenVanDedDeProfielPlaatsingTegenOvergelegenGlaslat.Ankerpunt.z - weergaveDeelStijl.z;
					var verschilInZ2 = profielPlaatsingTegenOvergelegenGlaslat.GeefSegment3D().BeginPunt.z - mSegment3D.BeginPunt.z; // verschil wegens corrigeer positie over segment3d
					var verschilInZ3 = verschilInZ1 + verschilInZ2;
					if (!verschilInZ3.EqualsMetTolerantie(0))
					{
						var correctiePunt = new DhGePunt(0, 0, verschilInZ3);
						CorrigeerSegment3D(correctiePunt);
					}
				}

				var contourPolygoon = DhKozijnGeometrieHelper.BepaalContourPolygoon(vullingDraai.Vleugelprofielen, vullingDraai, heeftHoekpositie: false, bijzonderGehuld: false);
				// The segment is trimmed last, against the contour of all sash profiles of the
				// infill, after all offsets have been applied.
				mSegment3D.Inkorten(contourPolygoon);
			}

			var tmp = mSegment3D.Copy() as DhGeSegment;
			if (Segment3DCorrectie != null)
				tmp.Transformeer(Segment3DCorrectie);

			return tmp;
		}

		public DhGeSegment GeefSegment3D_old(bool knippen = true)
		{
			if (mSegment3D == null)
			{
				var huidig = DhKozijnSessieFactory.Huidig();

				//Deze relatie is nodig om de positie te bepalen
				if (Relatie == null)
					return null;
				var montageProfiel = Relatie.BevatMontageProfiel;
				if (montageProfiel == null)
					throw new DhKozijnException(string.Format("{0} {1} heeft geen parentplaatsing. Kan segment 3D niet bepalen.", ProfielSet.Naam,
						ToepassingOmschrijving));
				var vullingDraai = Relatie.ZitInVulling as DhKozijnVullingDraaiPlaatsing;
				var midden = vullingDraai.Basisvlak.Oppervlak.BoundingBox.Midden;
				// uitlijning aan de montageprofiel
				montageProfiel.GeefSegment3D();
				var montage3DSegmentKopie = montageProfiel.GeefSegment3D().Copy() as DhGeSegment;
				var verschuivingBeginPunt = montageProfiel.ProfielSet.PasvormA.Ankerpunt;
				DhGePunt verschuivingEindPunt = null;
				var isTegenDeKlok = false;
				if (montage3DSegmentKopie.GeefStartRichting().Genormaliseerd().InProduct(Segment.GeefStartRichting().Genormaliseerd()) < -.9)
				{
					montage3DSegmentKopie.DraaiOm();
					verschuivingBeginPunt = montageProfiel.ProfielSet.PasvormB.Ankerpunt;
					verschuivingEindPunt = verschuivingBeginPunt;
					isTegenDeKlok = true;
				}

				verschuivingBeginPunt.y *= GeefSchuineFactor();
				var verschipgBegin = montageProfiel.ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(verschuivingBeginPunt);

				/* De werkelijke montagepasvorm wordt gemeten in de 3D positie
				 * van de montageprofiel. De verschuiving is in de 2D toepassing
				 * gemeten. We moeten de verschuiving dus eerst transformeren naar
				 * 3D ruimte voor het berekenen van eventuele andere verschuivingen.
				*/
				verschuivingBeginPunt *= montageProfiel.TransformatieMatrix;
				verschuivingBeginPunt = huidig.Aanzicht.AanzichtSchematisch.Snedes[SnedeType.VoorAanzicht].TransformeerNaarLokaal(verschuivingBeginPunt);


				var montageSegmentVerschoven = montage3DSegmentKopie.Copy() as DhGeSegment;
				var verschuiving3DMontage = new DhGeTransformatie(verschuivingBeginPunt);
				montageSegmentVerschoven.Transformeer(verschuiving3DMontage);

				/* De pasvorm van B van de montageprofiel moet gecorrigeerd worden met zijn
				 * eigen wisselprofielen. De ankerpunten van de
				 * pasvormen zijn namelijk ook verschoven ten opzichte
				 * van de 2D origine naar begin sponning en terugvervoegd in nieuwe resultaat.
				 * Deze moeten worden teruggecorrigeerd
				*/
				var ankerpuntCorrectieB = new DhGePunt();
				var ankerpuntMontageCorrectieB = new DhGePunt();
				if (ProfielSet.PasvormB != null && ProfielSet.PasvormB.Plaatsing != null)
					ankerpuntMontageCorrectieB = ProfielSet.PasvormB.AnkerpuntVleugel;

				var montageProfielSet = montageProfiel.ProfielSet;
				if (isTegenDeKlok && montageProfielSet.WisselProfielenB.Count > 0 && montageProfielSet.PasvormB.Type == DhKozijnPasvormTypeEnum.Buiten)
				{
					ankerpuntMontageCorrectieB *= new DhGeTransformatie(new DhGePunt(0, -verschuivingEindPunt.y, 0));
					for (var i = montageProfielSet.WisselProfielenB.Count - 1; i >= 0; i--)
					{
						var wisselprofiel = montageProfielSet.WisselProfielenB[i];

						if (wisselprofiel.VerplaatsteOorsprong == null)
						{
							montageProfielSet.GeefPasvormB(montageProfielSet.WisselProfielenB.Count);
							wisselprofiel.VerplaatsteOorsprong = new DhGePunt(0, 33, 0);
						}

						var oorsprong = wisselprofiel.VerplaatsteOorsprong;
						var verplaatsWisselprofiel = new DhGeTransformatie(new DhGePunt(0, -oorsprong.y, 0));
						ankerpuntMontageCorrectieB *= verplaatsWisselprofiel;
					}
				}



				// Ankerpunt corrigeren voor de montageprofiel
				var ankerpuntCorrigeren = ankerpuntCorrectieB - ankerpuntMontageCorrectieB;

				/* Het ankerpunt corrigeren, eerst de schaling uitwisselen,
				 * this is already done in segment method maar berekeningen van PasvormA/B zijn voor dat dingen al in 2D gedaan.
				 * Hiervoor hebben we de 3D positie nodig.
				 * */
				montageProfiel.ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(ankerpuntCorrigeren);
				// 2) Dan pas positie corrigeren naar de eigen profielpositie
				var toegepasteVoorAchterwisselingen = ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(ankerpuntCorrigeren);
				Verplaatsing = new DhGeTransformatie();
				Verplaatsing.Verplaats(verschipgBegin + toegepasteVoorAchterwisselingen);

				// het ankerpunt gecorrigeerd in 3D ruimte voor het bepalen
				// van correctieverplaatsingen
				ankerpuntCorrigeren *= TransformatieMatrix;
				ankerpuntCorrigeren = huidig.Aanzicht.AanzichtSchematisch.Snedes[SnedeType.VoorAanzicht].TransformeerNaarLokaal(ankerpuntCorrigeren);


				var segment3D = montageSegmentVerschoven.Copy() as DhGeSegment;
				var verplaatsing = new DhGeTransformatie(ankerpuntCorrigeren);
				segment3D.Transformeer(verplaatsing);
				mSegment3D = segment3D;

				// Verschuiven opgeleverde vleugel din de rect plaatsing van het draaikozijn
				DhKozijnProfielPlaatsing profielPlaatsingTegenOvergelegenGlaslat = null;
				DhKozijnVullingPlaatsing vullingMetTegenOvergelegenGlaslat = null;
				var gezochtProfielplaatsingTegenOvergelegenGlaslat = false;
				foreach (var vleugelprofiel in vullingDraai.Vleugelprofielen)
				{
					if (vleugelprofiel != this && !gezochtProfielplaatsingTegenOvergelegenGlaslat &&
						 vleugelprofiel.HeefSegment3D)
					{
						profielPlaatsingTegenOvergelegenGlaslat = vleugelprofiel;
						vullingMetTegenOvergelegenGlaslat = vullingDraai;
						gezochtProfielplaatsingTegenOvergelegenGlaslat = true;
					}
				}

				if (profielPlaatsingTegenOvergelegenGlaslat != null && vullingMetTegenOvergelegenGlaslat != null)
				{
					midden = vullingMetTegenOvergelegenGlaslat.Basisvlak.Oppervlak.BoundingBox.Midden;
					var pasvormenVanDezeProfielplaatsing = ProfielSet.PasvormA;

					if (IsTussenPlaatsing && IsTegenDeKlok(midden))
					{
						pasvormenVanDezeProfielplaatsing = ProfielSet.PasvormB;
					}

					var pasvormenVanDedDeProfielPlaatsingTegenOvergelegenGlaslat = profielPlaatsingTegenOvergelegenGlaslat.ProfielSet.PasvormA;
					if (profielPlaatsingTegenOvergelegenGlaslat.IsTegenDeKlok(midden))
					{
						pasvormenVanDedDeProfielPlaatsingTegenOvergelegenGlaslat = profielPlaatsingTegenOvergelegenGlaslat.ProfielSet.PasvormB;
					}
					var weergaveDeelStijl = pasvormenVanDezeProfielplaatsing.Ankerpunt;
					var verschilInZ1 = pasvormenVanDedDeProfielPlaatsingTegenOvergelegenGlaslat.Ankerpunt.z - weergaveDeelStijl.z;
					var verschilInZ2 = profielPlaatsingTegenOvergelegenGlaslat.GeefSegment3D().BeginPunt.z - mSegment3D.BeginPunt.z; // verschil wegens corrigeer positie over segment3d
					var verschilInZ3 = verschilInZ1 + verschilInZ2;
					if (!verschilInZ3.EqualsMetTolerantie(0))
					{
						var correctiePunt = new DhGePunt(0, 0, verschilInZ3);
						CorrigeerSegment3D(correctiePunt);
					}
				}

				var contourPolygoon = DhKozijnGeometrieHelper.BepaalContourPolygoon(vullingDraai.Vleugelprofielen, vullingDraai, heeftHoekpositie: false, bijzonderGehuld: false);
				mSegment3D.Inkorten(contourPolygoon);
			}

			var tmp = mSegment3D.Copy() as DhGeSegment;
			if (Segment3DCorrectie != null)
				tmp.Transformeer(Segment3DCorrectie);

			return tmp;
		}
		#endregion
		#region protected
		/// <summary>
		/// Lees de plaatsing in vanuit Xml
		/// </summary>
		internal override void XmlRead(System.Xml.XmlNode ParentNode)
		{
			base.XmlRead(ParentNode);
			// The drawing style is not read from XML. It always comes from the colour scheme of
			// the current session.
			Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielVleugel;
		}

		/// <summary>
		/// Schrijf de profielgeometrie weg.
		/// </summary>
		/// <param name="ParentNode"></param>
		internal override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			// The class element with its version wraps the base data, so the XML constructor reads
			// through FirstChild.
			var lKlasseNode = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			LorsaLin.DhXml.XmlWriteVersion(lKlasseNode, mKlasseVersie);
			base.XmlWrite(lKlasseNode);
		}

		/// <summary>
		/// Ombouwen naar de 3D-geometrie.
		/// </summary>
		protected override void BepaalProfielGeometrie()
		{
			// Always replaces the previous 3D geometry, also when the base profile has no
			// geometry, so the early return leaves an empty container instead of stale shapes.
			mProfielGeometrie3D = new DhKozijnProfielGeometrie3D(this);
			if (ProfielSet.BasisProfiel.Geometrie == null)
				return;

			var huidig = DhKozijnSessieFactory.Huidig();
			var segm = GeefSegment3D();

			// het eerste profiel
			var idx = ProfielSet.IndexBasisProfiel;
			var profiel = ProfielSet.Profielen[idx];
			PlaatsingInfo[idx].Segment = segm;
			var originalePlaatsing = PlaatsProfielOverSegment3D(segm, profiel.Geometrie, profiel.Transformatie3D);
			GeometrieProfiel.ZetOrigineel(idx, originalePlaatsing);
			var originaleZaagPlaatsing = PlaatsProfielOverSegment3D(segm, profiel.ZaagGeometrie, profiel.Transformatie3D);
			GeometrieProfiel.ZetZaag(idx, originaleZaagPlaatsing);
			var originaleZaagGatPlaatsing = PlaatsProfielOverSegment3D(segm, profiel.GatZaagGeometrie, profiel.Transformatie3D);
			GeometrieProfiel.ZetGatZaag(idx, originaleZaagGatPlaatsing);

			var segm_copy = segm.Copy() as DhGeSegment;

			// de wisselprofielen / basisprofielen erachteraan
			for (var i = idx + 1; i < ProfielSet.Profielen.Count; i++)
			{
				profiel = ProfielSet.Profielen[i];

				if (profiel.Geometrie == null)
					continue;

				var verplaats = new DhGeTransformatie();

				DhGePunt pasvormB;

				//en wat is de voorganger
				var vorigeProfiel = ProfielSet.Profielen[i - 1];

				// The anchor of the previous profile is its rebate B fitting when it is a sash
				// profile and its rebate A fitting when it is a changeover profile. Any other
				// profile type gives a null p and throws here.
				if (vorigeProfiel is DhKozijnProfielVleugel)
				{
					var p = vorigeProfiel as DhKozijnProfielVleugel;
					pasvormB = p.PasvormSponningB.Ankerpunt;
				}
				else
				{
					var p = vorigeProfiel as DhKozijnProfielWissel;
					pasvormB = p.PasvormSponningA.Ankerpunt;
				}

				// Every profile after the base profile is expected to be a DhKozijnProfielWissel.
				// Another type makes wisselProfiel null and throws on PasvormContraB.
				var wisselProfiel = ProfielSet.Profielen[i] as DhKozijnProfielWissel;
				var pasvormContraB = wisselProfiel.PasvormContraB.Ankerpunt;
				// The offset is the distance from the counter fitting of this changeover profile
				// to the fitting of its predecessor, taken in 2D profile space and then moved into
				// the section and the schematic view.
				var ankerpunten = pasvormB - pasvormContraB;
				// Linker schuine goot(Ronde profiel)
				// Let op het ankerpunt wordt en alleen gebruikt
				// als word van de breedte van het profiel
				// daarnaast word er in het stolpvak profielen gewisselt en alleen bij buitenliggend
				// kunnen we wat dat betreft geen fouten maken.
				// ander nadeel is dat schuine goot niet wisselend is.
				ankerpunten = profiel.Geometrie.Snedes[profiel.Snedetype].TransformeerNaarLokaal(ankerpunten);
				ankerpunten = huidig.Aanzicht.AanzichtSchematisch.Snedes[0].TransformeerNaarLokaal(ankerpunten);
				// The x is mirrored for a vertical segment that does not run in the negative
				// direction, and for a non-vertical segment that does, so the stack always goes to
				// the same side of the sash.
				if ((!segm.GeefStartRichting().IsNegatief() && IsVerticaal()) || (segm.GeefStartRichting().IsNegatief() && !IsVerticaal()))
				{
					// de x spiegelen
					ankerpunten = new DhGePunt(ankerpunten.x * -1, ankerpunten.y, ankerpunten.z);
				}

				// For a non-vertical side the 2D x and y swap roles, so the offset is turned a
				// quarter before it is applied.
				if (!IsVerticaal())
				{
					// swap de x voor de y
					ankerpunten = new DhGePunt(ankerpunten.y, ankerpunten.x, ankerpunten.z);
				}

				verplaats.Verplaats(ankerpunten);

				var nieuwSegment = segm_copy.Copy() as DhGeSegment;
				nieuwSegment.Transformeer(verplaats);
				segm_copy = nieuwSegment.Copy() as DhGeSegment;
				var plaats = profiel.Geometrie.Copy() as DhGeGeometrie;
				PlaatsingInfo[i].Segment = nieuwSegment;
				PlaatsingInfo[i].Transformatie = verplaats;
				var plSubElement = PlaatsProfielOverSegment3D(nieuwSegment, plaats, ProfielSet.Profielen[i].Transformatie3D);
				var plExtrusie = PlaatsProfielAlsExtrusie(nieuwSegment, plaats, ProfielSet.Profielen[i].Transformatie3D, ProfielSet.Profielen[i].SpiegelX);
				GeometrieProfiel.ZetOrigineel(i, plSubElement);
				GeometrieProfiel.ZetExtrusie(i, plExtrusie);
				// The placed profile itself is also stored as the saw geometry of changeover
				// profiles; no separate saw shape is built for them.
				GeometrieProfiel.ZetZaag(i, plSubElement);
			}
		}
		#endregion
	}
}
