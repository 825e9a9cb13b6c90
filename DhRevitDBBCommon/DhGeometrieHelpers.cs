/*
 * Helpers over the DhGe geometry model and for turning Revit curves into DhGe segments. The
 * material lookups follow placement codes through Geom.ModelDefinities, and each step replaces the
 * current element list with the definition that a code names. They stop at a placement with an
 * empty code or when no further definition exists, and return their results through ref
 * parameters. Section checks classify entries of Geom.Snedes by index. CreateSegment maps Line,
 * Arc and Ellipse to DhGe segments, which CreatePolylijn and MaakDhPolygoon chain into polylines
 * and polygons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using DhGeometrie;
using ZenneZo;
using DhRevitDBBCommon.Materialen;
using SolbeDex;

namespace DhRevitDBBCommon
{
	public class DhGeometrieHelpers
	{
		/// <summary>
		/// Walks from Modeldef down a chain of offset placements and returns the material of the
		/// first one with an empty code, also filling its style ids, view mode and overwrite flag.
		/// It returns Guid.Empty when no such placement is reached. DhElement receives the last
		/// placement examined and keeps its old value when none is found.
		/// </summary>
		public static Guid GeefMateriaalIdVrijTekenen(DhGeGeometrie Geo,
			DhGeElementen Modeldef,
			ref Guid StijlDefObjectId,
			ref Guid StijlObjectId,
			ref KijkwijzeType Kijkwijze,
			ref bool IsMateriaal,
			ref bool MateriaalOverschrijven,
			ref DhGeElement DhElement)
		{
			var Materiaal = Guid.Empty;

			DhGeModelPlaatsing DhModelplaatsing = null;

			var CadCode = string.Empty;
			do
			{
				var plaatsingGevonden = false;
				// There is no break, so the last model placement in the list wins.
				foreach (var item in Modeldef)
				{
					if (item is DhGeModelPlaatsing)
					{
						DhModelplaatsing = item as DhGeModelPlaatsing;
						plaatsingGevonden = true;
					}
				}

				if (!plaatsingGevonden)
					break;

				// CadCode takes the definition's own code when it is a 2D surface or line
				// definition, and IsMateriaal below tests that code.
				if (Modeldef is DhGe2DVlakvormigeDefinitie || Modeldef is DhGe2DLijnvormigeDefinitie)
					CadCode = Modeldef is DhGe2DVlakvormigeDefinitie
					? (Modeldef as DhGe2DVlakvormigeDefinitie).Code
					: (Modeldef as DhGe2DLijnvormigeDefinitie).Code;

				if (DhModelplaatsing is DhGe2DOffsetPlaatsing)
				{
					// An empty code ends the chain here: the materials are read and CadCode
					// becomes empty, which stops the loop.
					if (DhModelplaatsing.Code == "")
					{
						Materiaal = DhModelplaatsing.MateriaalId.Id;
						StijlDefObjectId = DhModelplaatsing.StijlDefObjectId;
						StijlObjectId = DhModelplaatsing.StijlObjectId;
						Kijkwijze = DhModelplaatsing.AfbeeldInfo.Kijkwijze;

						IsMateriaal =
							DhModelplaatsing.IsMateriaal &&
							DhRvDhgMatNaarRevit.IsGrondstofMateriaal(CadCode);

						MateriaalOverschrijven = DhModelplaatsing.MateriaalOverschrijven;
						CadCode = DhModelplaatsing.Code;
					}
					else
					{
						CadCode = DhModelplaatsing.Code;
						// A non-empty code leads to the next definition; a missing or non-element
						// definition gives null and ends the loop.
						Modeldef = Geo.ModelDefinities[CadCode] as DhGeElementen;
					}
				}
				else
					break;
			} while (CadCode != "" && Modeldef != null);

			if (DhModelplaatsing != null)
				DhElement = DhModelplaatsing;

			return Materiaal;
		}

		public static bool IsVrijTekenenGeometrie(DhGeGeometrie Geom, int ModelIndex)
		{
			// An index outside Snedes gives false. The name test ignores case but needs the comma,
			// so "Aanzicht, links" matches while "aanzicht" alone does not.
			if (ModelIndex >= 0 && ModelIndex < Geom.Snedes.Count)
			{
				var Sned = Geom.Snedes[ModelIndex];
				if (Sned.SnedeNaam.ToLower().Contains("aanzicht,") ||
					Sned.SnedeNaam.ToLower().Contains("snede,"))
				{
					return true;
				}

				return false;
			}
			return false;
		}

		public static bool IsLijnVormig(DhGeGeometrie Geo, int ModelIndex)
		{
			// There is no range check here, so ModelIndex must be a valid index into Snedes.
			if (Geo.Snedes[ModelIndex] is DhGe2DLijnvormigeDefinitie)
			{
				return true;
			}

			return false;
		}

		public static bool IsSymboolSnede(DhGeGeometrie Geo, int ModelIndex)
		{
			if (Geo.Snedes[ModelIndex] is DhGe2DSymboolDefinitie)
			{
				return true;
			}

			return false;
		}

		private static List<string> GeefWuidsVanSubSchillen(DhGeElementen dhElementen)
		{
			var result = new List<string>();

			// Collects the WUIDs of schil placements in list order; empty WUIDs are skipped and
			// duplicates are kept.
			foreach (var dhElement in dhElementen)
			{
				if (dhElement is DhGeModelPlaatsing)
				{
					var Code = (dhElement as DhGeModelPlaatsing).Code;
					if (BCBCodering.IsHDHSchilCode(Code))
					{
						var wuid = BCBCodering.GeefWuidUitCode(Code);
						if (wuid != "")
							result.Add(wuid);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the placement only when exactly one model placement is found; scanning stops
		/// after the third, and two or three placements give null. SnedeKarakter takes index 7 of
		/// each scanned code longer than 7 characters, so it is set even when null is returned.
		/// </summary>
		public static DhGeModelPlaatsing GeefEnkeleModelPlaatsing(DhGeElementen geElementen, ref string SnedeKarakter)
		{
			DhGeModelPlaatsing result = null;
			if (geElementen != null)
			{
				var ElementIndex = 0;
				for (var index = 0; index < geElementen.Count && ElementIndex < 3; index++)
				{
					if (geElementen[index] is DhGeModelPlaatsing)
					{
						if ((geElementen[index] as DhGeModelPlaatsing).Code.Length > 7)
							SnedeKarakter = (geElementen[index] as DhGeModelPlaatsing).Code.Substring(7, 1);

						ElementIndex++;
						result = geElementen[index] as DhGeModelPlaatsing;
					}
				}

				if (ElementIndex > 1)
					result = null;
			}

			return result;
		}

		/// <summary>
		/// Finds the raw-material properties behind a schil. It starts from DhElement's material,
		/// or from the Guid in OrigineelMateriaalId for a massive element. It then searches
		/// Model2D5 for the schil code, follows that code to a dimension definition, and takes the
		/// 2D style and, if needed, a material from the offset placements found there.
		/// </summary>
		public static DhRvGrondstofEigenschappen GeefOrigineleGrondstofVoorSchil(DhGeGeometrie Geom,
			DhGeElement DhElement,
			int Model2D5Index,
			Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen,
			ref Guid MateriaalId,
			ref Guid StijlDefObjectId,
			ref Guid StijlDefObjectId2D,
			ref DhGeAfbeeldStempel3D Stempel3DWeergave,
			ref string CadCode)
		{
			DhRvGrondstofEigenschappen Result = null;

			MateriaalId = DhElement.MateriaalId.Id;
			StijlDefObjectId = DhElement.StijlDefObjectId;
			StijlDefObjectId2D = DhElement.StijlDefObjectId;
			Stempel3DWeergave = null;

			var OrigMatIdString = string.Empty;
			if (DhElement is DhGeMassiefElement)
				OrigMatIdString = (DhElement as DhGeMassiefElement).GeefInfo("OrigineelMateriaalId");


			if (!string.IsNullOrEmpty(OrigMatIdString))
				MateriaalId = new Guid(OrigMatIdString);

			CadCode = string.Empty;
			// Result comes from the dictionary lookup for this material; later steps set its
			// CadCode and may replace it.
			Result = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstoffenEigenschappen, MateriaalId);

			DhGeElementen dhGeElementen = Geom.Model2D5;
			for (var plaatsingIndex = 0; dhGeElementen != null && plaatsingIndex < dhGeElementen.Count && string.IsNullOrEmpty(CadCode); plaatsingIndex++)
			{
				if (dhGeElementen[plaatsingIndex] is DhGeModelPlaatsing)
				{
					var plaatsing = dhGeElementen[plaatsingIndex] as DhGeModelPlaatsing;

					var CadCodes = plaatsing.Code.Split('|');
					if (CadCodes.Count() > 0)
					{
						// nu kan het zijn dat we een adres hebben naar de ModelDefinitie van het 3D element. In dat geval moeten we naar de echte gegevens (geometrie)
						// van het kozijn kijken. Dit doen we om de adressen van de sleuf(en) te achterhalen
						var DhGeSned = Geom.Snedes.Where(s => s.SnedeNaam.Contains("aanzicht")).FirstOrDefault();
						string snedkar = "";
						// When the view section holds exactly one placement, its first 8
						// characters give the code; otherwise a schil is searched for from
						// Model2D5Index on.
						var DhGeEnkeleModPlaatsing = GeefEnkeleModelPlaatsing(DhGeSned, ref snedkar);
						string code = "";
						if (DhGeEnkeleModPlaatsing != null)
						{
							code = DhGeEnkeleModPlaatsing.Code.Substring(0, 8);
						}
						else
						{
							// pak de eerste schil uit dhgeelementen
							var schilGevonden = false;
							for (var index = Model2D5Index; DhGeSned != null && index < DhGeSned.Count && !schilGevonden; index++)
							{
								if (index >= dhGeElementen.Count)
									break;

								var plaats = dhGeElementen[index] as DhGeModelPlaatsing;
								if (plaats != null)
								{
									var codesnew = plaats.Code.Split('|');
									// A candidate is tested with '8' placed at index 7, so
									// "0181140" plus "8" gives "01811408", from which
									// Result.CadCode later becomes "18".
									if (dhGeElementen[index] is DhGeModelPlaatsing && codesnew[0].Length >= 7 && BCBCodering.IsHDHSchilCode(codesnew[0].Substring(0, 7) + "8"))
									{
										CadCodes = codesnew;
										code = CadCodes[0].Substring(0, 7) + "8";
										schilGevonden = true;
									}
								}
							}
							// nu hebben we de schil gevonden, bepaal vanuit die schil de sleuf
							if (!schilGevonden && CadCodes[0].Length >= 7)
								code = (CadCodes[0].Substring(0, 7) + "8");
						}

						if (BCBCodering.IsHDHSchilCode(code))
						{
							Result.CadCode = code.Substring(1, 2); // 018114!
							if (CadCodes.Count() > 1)
							{
								if (DhGeEnkeleModPlaatsing != null)
								{
									CadCode = DhGeEnkeleModPlaatsing.Code;
								}
								else
								{
									// heb de eerste schil gevonden. Vanuit die schil zoeken we de sleuf
									CadCode = code + "|" + CadCodes[1];
								}
								// After switching to the named definition, CadCode is no longer
								// empty, so the loop ends rather than restarting at index 0.
								dhGeElementen = Geom.ModelDefinities[CadCode] as DhGeElementen;
								plaatsingIndex = -1;
							}
						}
						else if (dhGeElementen[plaatsingIndex] is DhGe3DVormvastePlaatsing)
						{
							dhGeElementen = Geom.ModelDefinities[(dhGeElementen[plaatsingIndex] as DhGe3DVormvastePlaatsing).Code] as DhGeElementen;
							// A 3D placement leads into its definition, and -1 makes the loop
							// start again at index 0 of that list, because CadCode is still empty.
							plaatsingIndex = -1;
						}
					}
					// The index check skips this test right after a restart; a placement whose
					// characters 1-2 equal Result.CadCode supplies CadCode and ends the loop.
					if ((	plaatsingIndex >= 0 && 
							(dhGeElementen[plaatsingIndex] as DhGeModelPlaatsing).Code.Length > 3) && 
							(dhGeElementen[plaatsingIndex] as DhGeModelPlaatsing).Code.Substring(1,2) == Result.CadCode)
					{
						CadCode = (dhGeElementen[plaatsingIndex] as DhGeModelPlaatsing).Code;
					}
				}
			}
			// Dimension definitions are tried in the order ----5, ----2, ----1 and then CadCode
			// itself, e.g. "018----5" for CadCode "18"; each null result moves on to the next
			// candidate.
			var maatvoerInfo = Geom.ModelDefinities["0" + Result.CadCode + "----5"];
			if (maatvoerInfo == null)
				maatvoerInfo = Geom.ModelDefinities["0" + Result.CadCode + "----2"];
			if (maatvoerInfo == null)
				maatvoerInfo = Geom.ModelDefinities["0" + Result.CadCode + "----1"];

			if (maatvoerInfo == null)
				maatvoerInfo = Geom.ModelDefinities[CadCode];

			if (maatvoerInfo != null)
			{
				DhGe2DOffsetPlaatsing OffsetPlaatsing = null;
				do
				{
					// Only a 2D surface definition can supply an offset placement, and the first
					// one in it is taken.
					OffsetPlaatsing = maatvoerInfo is DhGe2DVlakvormigeDefinitie
						? (maatvoerInfo as DhGe2DVlakvormigeDefinitie).FirstOrDefault(p => p is DhGe2DOffsetPlaatsing) as DhGe2DOffsetPlaatsing
						: null;
					if (OffsetPlaatsing != null)
					{
						StijlDefObjectId2D = OffsetPlaatsing.StijlDefObjectId;
						if (Result.MateriaalId.Equals(DhGeElement.ZonderMateriaalId.Id))// Deze nodig voor bepalen HDH_Afbeelding in renderfamilies
						{
							MateriaalId = OffsetPlaatsing.MateriaalId.Id;
						}

						// A placement with a code moves CadCode on to that code, and the loop
						// repeats while such a placement is found.
						if (OffsetPlaatsing.Code != "")
						{
							maatvoerInfo = Geom.ModelDefinities[CadCode];
							CadCode = OffsetPlaatsing.Code;
						}
					}
				} while (	OffsetPlaatsing != null && 
							!string.IsNullOrEmpty(OffsetPlaatsing.Code));

				// When Result carries no material but an offset placement supplied one, the
				// properties are looked up again for that new id.
				if (Result.MateriaalId.Equals(DhGeElement.ZonderMateriaalId.Id) && !MateriaalId.Equals(DhGeElement.ZonderMateriaalId.Id))
				{
					Result = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstoffenEigenschappen, MateriaalId);
				}
			}

			return Result;
		}

		public static DhGePolylijn CreatePolylijn(CurveArray curveArray)
		{
			var polylijn = new DhGePolylijn();

			// Any curve that CreateSegment cannot convert makes the whole polyline null.
			foreach (var curve in curveArray)
			{
				var segment = CreateSegment(curve as Curve);

				if (segment == null)
					return null;

				polylijn.Add(segment);
			}
			return polylijn;
		}

		public static DhGePolygoon MaakDhPolygoonVanFace(Autodesk.Revit.DB.Face face)
		{
			// SortCurveLoops groups the face's edge loops, and all curves are flattened into one
			// array in group order.
			var sortedloops = ExporterIFCUtils.SortCurveLoops(face.GetEdgesAsCurveLoops());
			var curvearray = new CurveArray();

			foreach (var curveloop in sortedloops)
			{
				foreach (var curveloops in curveloop)
				{
					foreach (var curve in curveloops)
						curvearray.Append(curve);
				}
			}
			return MaakDhPolygoon(curvearray);
		}

		public static DhGePolygoon MaakDhPolygoon(CurveArray curveArray)
		{
			var polygoon = new DhGePolygoon();
			// Unsupported curves are skipped here. A segment is appended only when it starts at
			// the current end point. A segment that instead ends at the polygon's start clears the
			// polygon, and any other segment is dropped.
			foreach (var curve in curveArray)
			{
				var segment = CreateSegment(curve as Curve);
				if (segment != null)
				{
					if (polygoon.Count == 0 || segment.BeginPunt.Equals(polygoon.Last.EindPunt))
					{
						polygoon.Add(segment);
					}
					else if (polygoon.Count > 0 && polygoon.GeefStartPunt().Equals( segment.EindPunt))
					{
						polygoon = new DhGePolygoon();
					}
				}
			}
			return polygoon;
		}

		/// <summary>
		/// Converts a Revit curve to a DhGe segment; any curve other than a Line, Arc or Ellipse
		/// gives null.
		/// </summary>
		public static DhGeSegment CreateSegment(Curve curve)
		{
			DhGeSegment result = null;

			if (curve is Line)
			{
				var line = curve as Line;
				var p1 = GeoConv.ToDhGePunt(RevitVersieOndersteuning.getEndpoint(line, RevitVersieOndersteuning.Eindpunt.kStartpunt));
				var p2 = GeoConv.ToDhGePunt(RevitVersieOndersteuning.getEndpoint(line, RevitVersieOndersteuning.Eindpunt.kEindpunt));
				result = new DhGeLijnSegment(p1, p2);
			}
			else if (curve is Arc)
			{
				var arc = curve as Arc;
				var middelpunt = GeoConv.ToDhGePunt(arc.Center);
				var straal = arc.Radius;
				var richtingsvector = new DhGeRichting(arc.Normal.X, arc.Normal.Y, arc.Normal.Z);
				var p1 = GeoConv.ToDhGePunt(RevitVersieOndersteuning.getEndpoint(arc, RevitVersieOndersteuning.Eindpunt.kStartpunt));
				var p2 = GeoConv.ToDhGePunt(RevitVersieOndersteuning.getEndpoint(arc, RevitVersieOndersteuning.Eindpunt.kEindpunt));
				result = new DhGeBoogSegment(p1, p2, middelpunt, richtingsvector);
			}
			else if (curve is Ellipse)
			{
				var ellipse = curve as Ellipse;
				var middelpunt = GeoConv.ToDhGePunt(ellipse.Center);
				var halveGrootteAs = GeoConv.ToGeoLenUnits(ellipse.RadiusX);
				var halveKleineAs = GeoConv.ToGeoLenUnits(ellipse.RadiusY);
				var middenPunt = GeoConv.ToDhGePunt(ellipse.Evaluate((ellipse.GetEndParameter(0) + ellipse.GetEndParameter(1)) / 2, false));
				var startPunt = GeoConv.ToDhGePunt(ellipse.GetEndPoint(0));
				var eindPunt = GeoConv.ToDhGePunt(ellipse.GetEndPoint(1));
				var pntHGA = GeoConv.ToDhGePunt(ellipse.Evaluate(0, false));
				var pntKGB = GeoConv.ToDhGePunt(ellipse.Evaluate(Math.PI / 2, false));
				var pntHGC = GeoConv.ToDhGePunt(ellipse.Evaluate(Math.PI, false));
				var pntKGD = GeoConv.ToDhGePunt(ellipse.Evaluate(3 * Math.PI / 2, false));

				double hga;
				double kga;
				DhGeRichting dhRicht;
				// The larger radius becomes hga, and the direction runs along that axis, between
				// the points at parameters π and 0, or π/2 and 3π/2.
				if (halveGrootteAs > halveKleineAs)
				{
					hga = halveGrootteAs;
					kga = halveKleineAs;
					dhRicht = new DhGeRichting(pntHGC, pntHGA);
				}
				else
				{
					hga = halveKleineAs;
					kga = halveGrootteAs;
					dhRicht = new DhGeRichting(pntKGB, pntKGD);
				}
				dhRicht.Normaliseer();
				// Radii 2 and 1 give (2/1 - 1) * 100 = 100. Equal radii give 0, so dhCenter
				// coincides with startPunt and a three-point arc is built instead of an ellipse
				// segment.
				var EllipsFactor = ((hga / kga) - 1) * 100;
				DhGePunt dhCenter;
				dhCenter =  startPunt + (DhGePunt)(EllipsFactor * dhRicht);
				if ((startPunt - dhCenter).Afstand() < DhGePunt.PuntTolerantie)
				{
					result = new DhGeBoogSegment(startPunt, middenPunt, eindPunt);
				}
				else
				{
					result = new DhGeEllipsSegment(startPunt, middenPunt, dhCenter, eindPunt);
				}
			}
			return result;
		}
	}
}
