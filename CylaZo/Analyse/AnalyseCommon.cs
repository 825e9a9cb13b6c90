/*
 * Static helpers for building analysis work on CylaZo. They turn a CAD code into a readable label
 * by looking it up in the material, part, building-part or sphere tables, and add a rental-floor
 * notation. They do plane geometry: angles between directions, transformed copies, matching a
 * window-frame segment to a room segment, and splitting extrusion surfaces into ground planes.
 * Instances are resolved from a wuid string through a caller-supplied cache. Room measurement
 * surfaces are stored as XML on an instance property; UpdateGeometrischeOppervlakte first reads
 * the stored surfaces through GeefMeetDataOppervlakken, then writes the whole set back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using LorsaLin;
using DhGebouwModel;
using DhStramien;
using System.Xml;
using DhObject;
using CYMELIA;
using DhAppDhInfoLos;
using DorviNo;
using NLog;

namespace CylaZo.Analyse
{
	public class AnalyseCommon
	{
		/// <summary>
		/// Shared by all calls; used only to warn when an instance cannot be made from a wuid.
		/// </summary>
		static private NLog.Logger m_Logger = NLog.LogManager.GetCurrentClassLogger();

		#region Variabele publieke eigenschappen
		/// <summary>
		/// Public static settings, so a change applies to every caller for the rest of the process.
		/// </summary>
		static public int MinimaleRuimteHoogteVoorHuurpunten = 1500;
		static public int MinimaleRuimteHoogteVoorBPT = 2100;
		#endregion

		#region De gespecialiseerde controles
		/// <summary>
		/// The first character picks the table, and the compared substring depends on it: for 3-5
		/// it is the first 7 characters, for 9 it is characters 3-4, otherwise characters 1-2. The
		/// code must be long enough for the substring taken. Descriptions found are placed before
		/// the shortened code, e.g. "Deur (3xxxxxx...)".
		/// </summary>
		public static string GeefCodeInfo(string code)
		{
			List<string> lijst = new List<string>();
			if (!string.IsNullOrEmpty(code))
			{
				if ("012".Contains(code[0]))
				{
					DhGrondstofInfo grondstof = DhGrondstoffenDbInfo.GrondstoffenTabel.Values.Cast<DhGrondstofInfo>().FirstOrDefault(info => info.CadCode == code.Substring(1, 2));
					if (grondstof != null)
					{
						lijst.Add(grondstof.Omschrijving);
					}
				}
				else if ("345".Contains(code[0]))
				{
					DhOnderdeelInfo onderdeel = DhOnderdelenDbInfo.OnderdelenTabel.Values.Cast<DhOnderdeelInfo>().FirstOrDefault(info => info.CadCode == code.Substring(0, 7));
					if (onderdeel != null)
					{
						lijst.Add(onderdeel.Omschrijving);
					}
				}
				else if ("678".Contains(code[0]))
				{
					DhBouwdeelInfo bouwdeel = DhBouwdelenDbInfo.BouwdelenTabel.Values.Cast<DhBouwdeelInfo>().FirstOrDefault(info => info.CadCode == code.Substring(1, 2));
					if (bouwdeel != null)
					{
						lijst.Add(bouwdeel.Omschrijving);
					}
				}
				else if ("9".Contains(code[0]))
				{
					DhSfeerInfo sfeer = DhSferenDbInfo.SferenTabel.Values.Cast<DhSfeerInfo>().FirstOrDefault(info => info.CadCode == code.Substring(3, 2));
					if (sfeer != null)
					{
						lijst.Add(sfeer.Omschrijving);
					}
				}
				else if ("-".Contains(code[0]))
				{
					DhSfeerInfo onderSfeer = DhSferenDbInfo.SferenTabel.Values.Cast<DhSfeerInfo>().FirstOrDefault(info => info.CadCode == code.Substring(1, 2));
					if (onderSfeer != null)
					{
						lijst.Add(onderSfeer.Omschrijving);
					}
				}
				#region huurverdieping
				// Only for codes of at least 8 characters whose character at index 7 is 6, 7 or 8.
				// Characters 3-6 hold leading digits for the floor and trailing letters A-J for
				// the sub-floor. Example "002B": floor "002" becomes "2", and 'B' (66) minus 17
				// gives '1', so "2,1" is added; A-J map to 0-9.
				if (code.Length >= 8 && "0123456789-".Contains(code[0]) && "678".Contains(code[7]))
				{
					string huurverdieping = code.Substring(3, 4);
					//hierbij wordt er gehuurverdiep en evt subcode opgesplitst 
					string verdieping = System.Text.RegularExpressions.Regex.Match(huurverdieping, @"^([\d]*)").Groups[1].Value;
					string subverdiep = System.Text.RegularExpressions.Regex.Match(huurverdieping, @"([A-J]*)$").Groups[1].Value;
					if (verdieping != "" || subverdiep != "")
					{
						string csverdieping = verdieping == "" ? "0" : verdieping.TrimStart(new char[] { '0' });
						if (subverdiep != "")
						{
							csverdieping += "," + new string(subverdiep.Select(c => (char)(c - 17)).ToArray());
						}
						lijst.Add(csverdieping);
					}
				}
				#endregion
			}
			string result = KortCodeIn(code);
			if (lijst.Any())
			{
				result = string.Format("{0} ({1})", string.Join(" ", lijst), result);
			}
			return result;
		}

		/// <summary>
		/// Codes over 33 characters become the first 20, "..." and the last 10, which is 33
		/// characters again; e.g. a 40-character code keeps characters 0-19 and 30-39.
		/// </summary>
		public static string KortCodeIn(string code)
		{
			if (code.Length > 33)
			{
				return code.Substring(0, 20) + "..." + code.Substring(code.Length - 10);
			}
			return code;
		}

		/// <summary>
		/// Atan2 of the cross and dot products of the x/y parts gives the signed angle from v1 to
		/// v2 in (-π, π]. Negative values are shifted into [0, 2π). Example: v1=(1,0), v2=(0,-1)
		/// gives cross -1 and dot 0, so -π/2, which becomes 3π/2.
		/// </summary>
		public static double HoekCCW(DhGeRichting v1, DhGeRichting v2)
		{
			double hoek = Math.Atan2(v1.x * v2.y - v1.y * v2.x, v1.x * v2.x + v1.y * v2.y);
			if (hoek < 0)
			{
				hoek += Math.PI * 2;
			}
			return hoek;
		}

		/// <summary>
		/// The transformation is applied to the object returned by Copy, not to element. The parent
		/// is set on the copy before transforming.
		/// </summary>
		public static DhGeElement TransformeerElement(DhGeElement element, DhGeTransformatie transformatie)
		{
			DhGeElement copyElement = element.Copy() as DhGeElement;
			copyElement.Parent = element.Parent;
			copyElement.Transformeer(transformatie);
			return copyElement;
		}

		/// <summary>
		/// Each wuid is resolved at most once per cache, and a null result is cached as well, so a
		/// failing wuid is not retried.
		/// </summary>
		public static DhInstantie MaakInstantieUitWuid(string wuid, PlaatsingsInfo info, DhInstantiesModel instantiesmodel, Dictionary<string, DhInstantie> wuidCache)
		{
			if (wuidCache.ContainsKey(wuid))
			{
				return wuidCache[wuid];
			}
			string foutmelding = "";
			DhInstantie instantie = MaakInstantieUitWuid(wuid, "WOONCONNECT_UITTREKSTAAT", instantiesmodel, out foutmelding);

			if (foutmelding != "")
			{
				m_Logger.Warn($"Kon bij uittrekstaat de instantie {foutmelding} niet maken. Deze wuid werd gevonden in {info.Relaties.Relatie}.dhg");
			}
			wuidCache.Add(wuid, instantie);
			return instantie;

		}

		/// <summary>
		/// The wuid is added to Zoektocht.ProjectMagazijn, not to instantiesmodel. When that call
		/// returns a non-empty collection, the instance is repaired by WuidInstantieerder, and the
		/// number of candidates it found is logged at trace level under LogNaam. A non-null result
		/// gets the plus filter applied with false.
		/// </summary>
		public static DhInstantie MaakInstantieUitWuid(string wuid, string LogNaam, DhInstantiesModel instantiesmodel, out string Foutmelding)
		{
			//ophalen byte[] voor instantie
			byte[] WuidAsBytes = DhWaarde.WuidStringNaarCompact(wuid);
			Foutmelding = "";
			DhInstantie instantie = null;//deze wordt ingevuld via VoegWuidStringToe
			if (((DhInstantiesModel)Zoektocht.ProjectMagazijn).VoegWuidStringToe(wuid, out instantie).Count > 0)
			{
				WuidInstantieerder wuidInstantieerder = new WuidInstantieerder();
				instantie = wuidInstantieerder.HerstelIncompleteInstantie(instantie, WuidAsBytes, (DhInstantiesModel)Zoektocht.ProjectMagazijn, new ZoekController());
				int aantalwuidinstantierederalternatives = wuidInstantieerder.AantalMogelijkheden;
				string wuidSearchLogMessage = $"WUID herstellen: Aantal gevonden={aantalwuidinstantierederalternatives}, WUID={wuid}";
				DhDbLog.LogTrace(LogNaam, DhDbLogSeverity.Trace, wuidSearchLogMessage);
			}
			if (instantie != null)
			{
				InstantieManager.PasPlusfilterToe(instantie, false);
			}
			return instantie;
		}
		/// <summary>
		/// Kijkt of 2 segmenten evenwijdig zijn binnen een bepaalde tolerantie en of de afstand binnen een bepaalde tolerantie is.
		/// </summary>
		/// <param name="kozijnSegment"> het kozijn segment</param>
		/// <param name="ruimteSegment">het ruimte segment</param>
		/// <returns></returns>
		public static bool HoortKozijnSegmentBijRuimteSegment(DhGeSegment kozijnSegment, DhGeSegment ruimteSegment)
		{
			// Parallel means |sin| of the angle is below the point tolerance, so same and opposite
			// directions both pass. Each frame end point must project onto the room segment or lie
			// within 100 of it. The frame start point, lifted to the room segment's z, must be
			// within 500. Example: a parallel frame 50 beside the room wall passes the distance
			// test at any height.
			int maxDistanceTolerance = 500;
			int ruimteXYTollerantie = 100;
			//Zijn ze evenwijdig get sinus van de hoeken die ze met het ruimte segment maken kijken
			bool isParallel = Math.Abs(Math.Sin(ruimteSegment.GeefStartRichting().Hoek(kozijnSegment.GeefStartRichting()))) < DhGePunt.PuntTolerantie;

			//onmiddelijke oplossing => let wel op ruimteXYTollerantie
			bool BeginPuntOpRuimteSegment = (ruimteSegment.PuntOp(ruimteSegment.Projecteer(kozijnSegment.BeginPunt)) || (ruimteSegment.BepaalAfstand(ruimteSegment.Projecteer(kozijnSegment.BeginPunt)) <= ruimteXYTollerantie + DhGePunt.PuntTolerantie));
			bool EindPuntOpRuimtemasker = (ruimteSegment.PuntOp(ruimteSegment.Projecteer(kozijnSegment.EindPunt)) || (ruimteSegment.BepaalAfstand(ruimteSegment.Projecteer(kozijnSegment.EindPunt)) <= ruimteXYTollerantie + DhGePunt.PuntTolerantie));

			//Als in z-vlak het ruimtesegment en het kozijnsegment relatief dicht bij elkaar liggen
			bool zInVlakIsDichtBijElkaar = ruimteSegment.BepaalAfstand(new DhGePunt(kozijnSegment.BeginPunt.x, kozijnSegment.BeginPunt.y, ruimteSegment.BeginPunt.z)) <= maxDistanceTolerance + DhGePunt.PuntTolerantie;

			return isParallel && BeginPuntOpRuimteSegment && EindPuntOpRuimtemasker && zInVlakIsDichtBijElkaar;
		}

		/// <summary>
		/// Divides, then rounds to two decimals; e.g. 1234567 with schaal 1000 gives 1234.57.
		/// </summary>
		public static double SchaalEnRondAf(double waarde, int schaal)
		{
			return Math.Round(waarde / schaal, 2);
		}

		/// <summary>
		/// Name priority is woongebouw, then woning, then utiliteitsgebouw; returns null when none
		/// match or the sequence is empty.
		/// </summary>
		public static DhInstantie GeefGebouwInstantie(IEnumerable<DhInstantie> alleGebouwInstanties)
		{
			DhInstantie resultaat = alleGebouwInstanties.FirstOrDefault(instantie => instantie.Naam == "woongebouw");
			if (resultaat == null)
			{
				resultaat = alleGebouwInstanties.FirstOrDefault(instantie => instantie.Naam == "woning");
			}
			if (resultaat == null)
			{
				resultaat = alleGebouwInstanties.FirstOrDefault(instantie => instantie.Naam == "utiliteitsgebouw");
			}
			return resultaat;
		}

		/// <summary>
		/// The outer surfaces are read as consecutive groups: a base surface with n boundary
		/// segments, then n side surfaces, then the top at i+n+1, so the next group starts at
		/// i+n+2. Height is top ZMax minus base ZMax. Example: a rectangular base uses surfaces
		/// i..i+5, with the top at i+5. Groups under the given minimal height are skipped, and
		/// results are produced lazily.
		/// </summary>
		public static IEnumerable<Grondvlak> GeefGrondVlakken(DhGe3DElement element, double? minimaleElementHoogte = null)
		{
			DhGeOppervlakken oppervlakken = element.Buitenkant.Oppervlakken;
			for (int i = 0; i < oppervlakken.Count;)
			{
				int aantalSegmenten = oppervlakken[i].Buitenkant.Count;

				double referentieHoogte = oppervlakken[i].BoundingBox.ZMax;
				double elementHoogte = oppervlakken[i + aantalSegmenten + 1].BoundingBox.ZMax - referentieHoogte;

				if (!minimaleElementHoogte.HasValue || elementHoogte >= minimaleElementHoogte.Value)
				{
					yield return new Grondvlak(oppervlakken[i], referentieHoogte, elementHoogte);
				}
				i += aantalSegmenten + 2;
			}
		}

		/// <summary>
		/// The extrusion bases are appended to the surfaces already stored. Each surface is wrapped
		/// in a 2D element, and the whole model replaces the stored measurement XML.
		/// </summary>
		public static void UpdateGeometrischeOppervlakte(DhInstantiesModel gebouwModel, Guid ruimteId, Guid eigenschapId, IEnumerable<DhGe3DExtrusie> delen)
		{
			DhGeOppervlakken oppervlakken = GeefMeetDataOppervlakken(gebouwModel, ruimteId, eigenschapId);
			foreach (DhGe3DExtrusie deel in delen)
			{
				oppervlakken.Add(deel.Basis);
			}
			DhGe3DModel model = new DhGe3DModel();
			foreach (DhGeOppervlak oppervlak in oppervlakken)
			{
				model.Add(new DhGe2DElement(oppervlak));
			}
			XmlDocument xml = new XmlDocument();
			model.XmlWrite(xml);
			gebouwModel.WijzigInstantieEigenschapMeetData(ruimteId, eigenschapId, xml.OuterXml);
		}

		/// <summary>
		/// Empty or missing measurement data gives an empty list; only 2D elements in the stored
		/// model contribute surfaces.
		/// </summary>
		public static DhGeOppervlakken GeefMeetDataOppervlakken(DhInstantiesModel gebouwModel, Guid ruimteId, Guid eigenschapId)
		{
			DhGe3DModel model = new DhGe3DModel();
			DhGeOppervlakken oppervlakken = new DhGeOppervlakken();

			string meetdata = gebouwModel.GeefInstantieEigenschapMeetData(ruimteId, eigenschapId);
			if (!string.IsNullOrEmpty(meetdata))
			{
				XmlDocument xml = new XmlDocument();
				xml.LoadXml(meetdata);
				model.XmlRead(xml.DocumentElement);
			}
			foreach (DhGe2DElement element in model.OfType<DhGe2DElement>())
			{
				oppervlakken.Add(element.Oppervlak);
			}
			return oppervlakken;
		}

		/// <summary>
		/// The mirrored suffix appears only when the placement is mirrored and shape-fixed (2D or
		/// 3D), Laag starts with 31 or 32, and STABU, which may be null, does not start with 30.80.
		/// Label priority is Instantie with suffix, then the first non-empty part of Omschrijving
		/// before "//" (e.g. "Deur // x" gives "Deur"), then CadCodeInfo.
		/// </summary>
		public static string ElementBeschrijving(BIMNode node)
		{
			var plaatsing = node["Plaatsing"] as DhGeModelPlaatsing;
			//Let op dat je elementen met STABU30.80 niet mirrort omdat dit vaktechnisch niet kan. 
			var isGespiegeld = plaatsing.PlaatsingIsGespiegeld;
			if (isGespiegeld
				&& (plaatsing is DhGeometrie.DhGe2DVormvastePlaatsing || plaatsing is DhGeometrie.DhGe3DVormvastePlaatsing)
				&& ((node["Laag"] as string).StartsWith("31") || ((node["Laag"]) as string).StartsWith("32"))
				&& ((node["STABU"] as string)?.StartsWith("30.80") != true))
			{
				isGespiegeld = true;
			}
			else
			{
				isGespiegeld = false;
			}

			if (!string.IsNullOrEmpty(node["Instantie"] as string))
			{
				string postfix = isGespiegeld ? " (gespiegeld)" : "";
				return (node["Instantie"] as string) + postfix;
			}
			if (!string.IsNullOrEmpty(node["Omschrijving"] as string))
			{
				return (node["Omschrijving"] as string).Split(new string[] { "//" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
			}
			return node["CadCodeInfo"] as string;
		}

		/// <summary>
		/// Projects the surface onto a plane with the same origin and the opposite normal; the base
		/// plane must be flat.
		/// </summary>
		public static DhGeOppervlak MirrorSurface(DhGeOppervlak surface)
		{
			var basisVlak = surface.BasisVlak as DhGeBasisVlakPlat;
			return surface.Projecteer(new DhGeBasisVlakPlat(-basisVlak.Normaal, basisVlak.Oorsprong)) as DhGeOppervlak;
		}

		/// <summary>
		/// Surfaces returned by Init are mirrored, and the last outer surface is appended
		/// unchanged.
		/// </summary>
		public static List<DhGeOppervlak> ExtrusionSurfaces(DhGe3DExtrusie extrusion)
		{
			return extrusion.Buitenkant.Oppervlakken.Init().Select(MirrorSurface).Append(extrusion.Buitenkant.Oppervlakken.Last).ToList();
		}
		#endregion

	}

	/// <summary>
	/// One ground plane from GeefGrondVlakken; the polygon is the outer boundary converted to
	/// global coordinates when it is constructed.
	/// </summary>
	public class Grondvlak
	{
		public DhGeOppervlak Oppervlak { get; }
		public DhGePolygoon Polygoon { get; }
		public double ReferentieHoogte { get; }
		public double ElementHoogte { get; }

		public Grondvlak(DhGeOppervlak oppervlak, double referentieHoogte, double elementHoogte)
		{
			this.Oppervlak = oppervlak;
			this.Polygoon = oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Buitenkant);
			this.ReferentieHoogte = referentieHoogte;
			this.ElementHoogte = elementHoogte;
		}
	}

	/// <summary>
	/// Pairs a surface with the instance it belongs to.
	/// </summary>
	public class Construction
	{
		public Construction(DhGeOppervlak surface, DhInstantie instance)
		{
			Surface = surface;
			Instance = instance;
		}

		public DhGeOppervlak Surface { get; }

		public DhInstantie Instance { get; }
	}
}
