using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhGeometrieBewerkingen
{
	public partial class DhGeSnede
	{
		/// <summary>
		/// Builds a 2D section from the placements the plane sees or cuts. Only placements of 2D
		/// model definitions that contain placements or pyramids are used; all others are dropped
		/// before projection.
		/// </summary>
		public static DhGe2DModel MaakSnede(DhGe3DModel model, DhGeBasisVlakPlat snedeVlak, int schaalsetIndex = 2, int snedeSchaal = 2, bool toonSnedeElementen = true, string cadCodeGrondstof = "MA", Dictionary<DhGeModelPlaatsing, VerstekInfo> verstekInfo = null)
		{
			// Only exact unit normals are named; any other direction gives "onbekend", which only
			// affects debug file names and the debug filter.
			string snedeRichting = snedeVlak.Normaal.y == 1 ? "achter" : snedeVlak.Normaal.y == -1 ? "voor" : snedeVlak.Normaal.z == 1 ? "hori" : snedeVlak.Normaal.x == 1 ? "vert" : "onbekend";
			string snedeSchaalString = snedeSchaal == 2 ? "fijn" : "grof";
			bool doeDebug = false;
			bool doeDebugAlleenHoriOmdergrond = snedeRichting == "hori" && snedeSchaalString == "grof";

			string vlakStijlCode = "0" + cadCodeGrondstof + "----2";

			// The view plane faces opposite to the section plane, so projection and the front/back
			// tests look back towards the section plane.
			DhGeBasisVlakPlat kijkVlak = new DhGeBasisVlakPlat(-snedeVlak.Normaal, snedeVlak.Oorsprong) { YAs = snedeVlak.YAs };

			DhGeGeometrie geometrie = model.Parent as DhGeGeometrie;

			Guid vlakStijlId = DefaultVlakStijl(geometrie, schaalsetIndex).ObjectId;

			List<PlaatsingsGegevens> geplaatsteElementen = model
				.OfType<DhGeModelPlaatsing>()
				.ToList()
				.Where(plaatsing => (plaatsing is DhGe2DVormvastePlaatsing || plaatsing is DhGe2DVlakvormigePlaatsing || plaatsing is DhGe2DLijnvormigePlaatsing)
					//De eerste argumenten geven aan dat het object een plaatsing van een 2D model definitie is
					//De tweede argumenten geven aan of m'n model definitie plaatsingen of piramides bevat
					&& (geometrie.ModelDefinities[plaatsing.Code].Elementen.OfType<DhGeModelPlaatsing>().Any()
					|| geometrie.ModelDefinities[plaatsing.Code].Elementen.OfType<DhGe2DPiramide>().Any()))
				.Select(plaatsing =>
			   {
				   // Houd argumenten bij zodat we later nog weten dat het een lijnachtig object had
				   DhGeModelPlaatsing splitsingsElement = plaatsing;
				   if (plaatsing is DhGe2DLijnvormigePlaatsing)
				   {
					   // A linear placement is split, and the first planar part is used for the
					   // bounding box and the view. If the split gives no planar part, the
					   // original placement is kept.
					   DhGeElementen splitsingResultaat = plaatsing.Splits();
					   // De gesplitste objecten hadden geen parent
					   splitsingResultaat.Parent = plaatsing.Parent.Parent;
					   if (splitsingResultaat.OfType<DhGe2DVlakvormigePlaatsing>().Any())
					   {
						   splitsingsElement = splitsingResultaat.OfType<DhGe2DVlakvormigePlaatsing>().First();
					   }
				   }
				   // Hiermee bepalen we welk deel van de plaatsing (extreme links en rechts) we tekenen
				   DhGe3DModel plaatsingsModel = new DhGe3DModel(model.ModelType);
				   splitsingsElement.PlaatsAfhankelijkeElementen(plaatsingsModel);
				   // A placement is cut when its bounding box has corners on both sides of the
				   // view plane. If only one side is hit, it is seen but not cut, which gives the
				   // last constructor argument.
				   bool snijdtVanVoren = kijkVlak.PuntInNormaalRichting(plaatsingsModel.BoundingBox.LinksOnderVoor) > 0;
				   bool snijdtVanAchren = kijkVlak.PuntInNormaalRichting(plaatsingsModel.BoundingBox.RechtsBovenAchter) > 0;
					//Geen van beide houdt een corner case in waarbij de snedevlak exact over een (maas)punt loopt
					//We negeren dit voorkomen
					if (!snijdtVanAchren && !snijdtVanVoren)
				   {
					   // Neither corner strictly in front means the plane runs exactly through a
					   // point. These placements are dropped, and the null check below removes
					   // them.
					   return null;
				   }
				   return new PlaatsingsGegevens(splitsingsElement, geometrie.ModelDefinities[plaatsing.Code] as DhGe2DModelDefinitie, LokaleKijkrichting(kijkVlak.Normaal, splitsingsElement, geometrie.ModelDefinities), !(snijdtVanVoren && snijdtVanAchren));
			   })
				.Where(plaatsing => plaatsing != null)
				.ToList();

			//Een aanzicht is een door projectie aangemaakte datastructuur:
			// De projectie is: het 3d object omgezet naar 2d op een vlak
			// De andere eigenschappen worden gebruikt bij het corrigeren voor overlapping
			List<Tuple<UniekPlaatsingsKenmerk, SnedeAanzicht>> aanzichten = UniekeAanzichten(schaalsetIndex, geometrie, vlakStijlId, geplaatsteElementen, snedeSchaal, vlakStijlCode);
			List<Aanzicht> aangemaakteAanzichten = MaakAanzichten(kijkVlak, geometrie, vlakStijlId, geplaatsteElementen, aanzichten);

			// Kijk welke verstekken aan elkaar kleven en zaag met de hand de hoeken van verstekken af
			// (normaliter moet dit automatisch, maar soms blijkt dat ook een hoek echt als verstek wordt aanzien)
			List<Aanzicht> verstekMetGezaagdeHoeken = ZaagAllesVerstek(aangemaakteAanzichten, snedeVlak.Normaal.y > 0.5, verstekInfo ?? new Dictionary<DhGeModelPlaatsing, VerstekInfo>());

			// Mitres form one group each, and the other views form one group per placement code.
			// The groups are then grouped again by the code of their first view, giving code →
			// group → projections.
			List<List<List<Projectie>>> geplaatsteElementenGegroepeerdOpCad = SnijElementenZonderVerstekInfo(aangemaakteAanzichten, verstekMetGezaagdeHoeken, geometrie, kijkVlak).GroupBy(groep => groep.First().Code)
					.Select(codeGroup => 
						codeGroup.Select(groep =>
							groep.SelectMany(aanzicht => aanzicht.Projecties)
								.ToList())
						.ToList())
					.ToList();
			
			List<List<List<Projectie>>> uitTePainten = geplaatsteElementenGegroepeerdOpCad;
			if (doeDebug && doeDebugAlleenHoriOmdergrond)
				WriteDebugGeom(
					"PrePainter",
					uitTePainten.SelectMany(groep => groep)
						.SelectMany(groep => groep), 
					model, snedeRichting, snedeSchaalString);

			//Houd rekening met de overlappendheid van bepaalde plaatsingen
			//Dit geldt enkel als twee "verstek-gezaagde" elementen tegen elkaar aankomen kijkend naar de horizontale snede
			if (Math.Abs(snedeVlak.Normaal.y) < 0.5) 
			{
				// Only for non-front/back sections (|y| < 0.5). Inside each code, smaller groups
				// are ordered first before the painter step, and then the ends are trimmed per
				// group.
				List<List<Projectie>> uiteindelijkeProjectieGroepen = uitTePainten
					.Select(groep => PaintersAlgorithm(groep.OrderBy(g => g.Count).ToList()))
					.ToList();

				if (doeDebug && doeDebugAlleenHoriOmdergrond)
					for (int i = 0; i < uiteindelijkeProjectieGroepen.Count; i++)
						WriteDebugGeom("PainterPerGroep " + i, uiteindelijkeProjectieGroepen[i], model, snedeRichting, snedeSchaalString);

				//De uiteinden (en dus graatlijnen onder de verstekken) van verstek worden weggenomen
				if (doeDebug && doeDebugAlleenHoriOmdergrond)
					WriteDebugGeom("PreUiteindes", uiteindelijkeProjectieGroepen.SelectMany(groep => groep), model, snedeRichting, snedeSchaalString);

				uitTePainten = uiteindelijkeProjectieGroepen
					.Select(groep => new List<List<Projectie>> { SnijUiteindesAf(groep, geometrie, kijkVlak) })
					.ToList();
			}

			
			if (doeDebug && doeDebugAlleenHoriOmdergrond)
				WriteDebugGeom("PostUiteindes", uitTePainten.SelectMany(groep => groep)
						.SelectMany(groep => groep), 
					model, snedeRichting, snedeSchaalString);

			// The final painter pass runs over all groups, ordered by group size, so the overlap
			// order across codes is decided here.
			List<Projectie> geplaatsteElementenPostVerstekFix = PaintersAlgorithm(uitTePainten.SelectMany(groep => groep).OrderBy(g => g.Count).ToList());

			if (doeDebug && doeDebugAlleenHoriOmdergrond)
				WriteDebugGeom("PostPainter", geplaatsteElementenPostVerstekFix, model, snedeRichting, snedeSchaalString);

			DhGe2DModel snede = new DhGe2DModel
			{
				SnedeNaam = "aanzicht " + string.Format("{0} {1} {2}", snedeVlak.Normaal.x, snedeVlak.Normaal.y, snedeVlak.Normaal.z)
			};

			//Met een order by staan de lijnen boven de lijnvormige elementen, zodat we pas het element gaan knippen nadat we eerst de snede-lijnvormigen knippen
			foreach (Projectie projectie in geplaatsteElementenPostVerstekFix
				.OrderBy(projectie => projectie.Projectie2D is DhGe1DElement)
				.Where(elem => elem.Projectie2D is DhGe2DElement)
				.Where(projectie => toonSnedeElementen || !projectie.PlaatsingsGegevens.SnijdtSnedeVlak || ((DhGeElement)(projectie.Projectie2D as DhGe2DElement)).AfbeeldInfo.Kijkwijze == KijkwijzeType.Snede))
			{
				// The Y mirror is applied to the projection itself, so every output element is
				// mirrored exactly once in this loop.
				DhGeTransformatie spiegelY = new DhGeTransformatie();
				spiegelY.SpiegelY(0);
				projectie.Projectie2D.Transformeer(spiegelY);

				// Only the requested scale set index is switched on. Mitre line crossings depend
				// on this scale set.
				DhGeSchaalSet schaalSet = new DhGeSchaalSet(false);
				schaalSet[schaalsetIndex] = true;
				projectie.Projectie2D.SchaalSet = schaalSet; // nodig voor het kruisen van lijnen v.h. verstek afzetten.
				if (projectie.Projectie2D is DhGe2DElement)
				{
					string cadCode = projectie.CadCode;
					string vlakCode = MaakAanzichtCode(cadCode, geometrie);
					// Elements that are seen but not cut use the view code when the definition
					// exists. Cut elements keep the CAD code of the projection.
					if (!projectie.PlaatsingsGegevens.SnijdtSnedeVlak && geometrie.ModelDefinities[vlakCode] != null)
					{
						cadCode = vlakCode;
					}
					// The output is always marked as a section view, whatever the view mode of the
					// projection was.
					DhGe2DVlakvormigePlaatsing snedePlaatsing = new DhGe2DVlakvormigePlaatsing(cadCode, (projectie.Projectie2D as DhGe2DElement).Oppervlak)
					{
						SchaalSet = projectie.Projectie2D.SchaalSet,
						AfbeeldInfo = new DhGeAfbeeldInfo { Kijkwijze = KijkwijzeType.Snede },
						MateriaalId = projectie.Projectie2D.MateriaalId
					};
					snede.Add(snedePlaatsing);
				}
			}

			if (doeDebug && doeDebugAlleenHoriOmdergrond)
			{
				DhGeGeometrie resultaatGeometrie = model.Parent.Copy() as DhGeGeometrie;
				resultaatGeometrie.Model3D.Clear();
				resultaatGeometrie.Model2D5.Clear();
				resultaatGeometrie.Snedes.Clear();
				resultaatGeometrie.Snedes.Add(snede);
				resultaatGeometrie.Write($"F:/{snedeRichting} {snedeSchaalString} {DateTime.Now.ToString("HH-mm-ss-ffff")} - Return.dhg");
			}

			return snede;
		}

		/// <summary>
		/// Writes a copy of the parent geometry that holds only the given projections, both the 3D
		/// and the 2D ones, to a file named after direction, scale, time and phase. The model
		/// passed in is not changed.
		/// </summary>
		private static void WriteDebugGeom(string fase, IEnumerable<Projectie> projecties, DhGe3DModel model, string debugType, string debugSchaal)
		{
			DhGeGeometrie updateMeGeometrie = model.Parent.Copy() as DhGeGeometrie;
			updateMeGeometrie.Model3D.Clear();
			updateMeGeometrie.Model2D5.Clear();
			updateMeGeometrie.Snedes.Clear();
			updateMeGeometrie.Model3D.AddRange(projecties.Select(projectie => projectie.Projectie3D));
			updateMeGeometrie.Snedes.Add(new DhGe2DModel());
			updateMeGeometrie.Snedes[0].AddRange(projecties.Select(projectie => projectie.Projectie2D));
			updateMeGeometrie.Write($"F:/{debugType} {debugSchaal} {DateTime.Now.ToString("HH-mm-ss-ffff")} - {fase}.dhg");
		}

		private static List<List<Aanzicht>> SnijElementenZonderVerstekInfo(List<Aanzicht> geplaatsteAanzichten, List<Aanzicht> verstekken, DhGeGeometrie parent, DhGeBasisVlakPlat kijkVlak)
		{
			// Elk verstek vormt een eigen groep
			List<List<Aanzicht>> verstekGroepen = verstekken
				.Select(verstek => new List<Aanzicht> { verstek })
				.ToList();

			// De overige aanzichten worden per plaatsingscode samengevoegd en aan de uiteinden afgesneden
			List<List<Aanzicht>> overigeGroepen = geplaatsteAanzichten
				.Where(aanzicht => !verstekken.Contains(aanzicht))
				.ToList()
				.GroupBy(aanzicht => aanzicht.Projecties.First().PlaatsingsGegevens.Plaatsing.Code)
				.ToList()
				.Select(groep =>
				{
					// Each projection is first its own painter group, and then the ends of the
					// merged result are trimmed. The group key becomes the code of the new
					// combined view.
					List<Projectie> afgesnedenProjecties = SnijUiteindesAf(
						PaintersAlgorithm(groep.SelectMany(aanzicht => aanzicht.Projecties)
							.ToList()
							.Select(proj => new List<Projectie> { proj })
							.ToList()),
						parent, kijkVlak);
					return new List<Aanzicht> { new Aanzicht(groep.Key, afgesnedenProjecties) };
				})
				.ToList();

			// Mitre groups come first, then the other groups. The order of the groups feeds the
			// later grouping by code.
			return verstekGroepen.Concat(overigeGroepen).ToList();
		}
	}
}
