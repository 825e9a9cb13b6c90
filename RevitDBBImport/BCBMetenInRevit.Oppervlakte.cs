/*
 * Measures Revit elements for a quantity takeoff: it turns rooms and spaces, filled regions,
 * floors, roofs and walls into DhGe surface geometry, and the selection commands turn volume,
 * linear and window elements into extrusions, polylines or XML. The measured quantity is left in
 * shared state (m_GemetenWaarde or m_GemetenWaardeAlsString) instead of being returned. Each
 * selection method first calls selecteerEenElement, then reads AddedElements; the volume and
 * length paths add their geometry to mInhoud.Container.Model2D5, while OppervlakteGeometrie
 * returns its geometry to the caller. The filled-region path also appends to AddedPoints and sets
 * the slope state through GeefHellingshoek or m_Hellingshoek.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;
using SolbeDex;
using FamilyBeheer;
using AlroVik;
using SharedParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RevitDBBImport
{
	public partial class BCBMetenInRevit
	{
		/// <summary>
		/// Picks a branch by the element's runtime type and returns its outline surfaces. Spatial
		/// elements, filled regions, flat footprint roofs and walls also set m_GemetenWaarde to an
		/// area in m²; the floor and sloped-roof branches leave it untouched. Returns null for a
		/// RoofBase that is not a FootPrintRoof and for any other element that is not a Wall. For
		/// footprint roofs, plat chooses between the sketch profiles and the solid geometry.
		/// </summary>
		public IEnumerable<DhGe2DElement> OppervlakteGeometrie(Element element, bool plat = true)
		{
			if (element is SpatialElement)
			{
				SpatialElement _Spatial = element as SpatialElement;
				// Area comes in Revit's internal square feet and is converted to m² on the next
				// line.
				this.m_GemetenWaarde = _Spatial.Area;
				this.m_GemetenWaarde = Utils.F2ToM2(this.m_GemetenWaarde);
				// Each boundary loop becomes one polygon made of its segments' start points. End
				// points are not needed when the loop is closed, because each segment's end is the
				// next segment's start.
				return from segments in _Spatial.GetBoundarySegments(new SpatialElementBoundaryOptions())
				select new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(from segment in segments
				select GeoConv.NaarPunt(RevitVersieOndersteuning.getEndpoint(segment.GetCurve(), RevitVersieOndersteuning.Eindpunt.Start)))));
			}
			else if (element is FilledRegion)
			{
				XYZ beginPt = null;
				XYZ needPunt = null;
				IList<CurveLoop> boundaries = (element as FilledRegion).GetBoundaries();
				List<XYZ> polylijnPunten = new List<XYZ>();
				// Only the first boundary loop is read, so further loops of the region are not
				// part of the result.
				foreach (Curve crl in boundaries[0])
				{
					Line _lijn = crl as Line;
					if (_lijn != null)
					{
						beginPt = RevitVersieOndersteuning.getEndpoint(crl, RevitVersieOndersteuning.Eindpunt.Start);
						polylijnPunten.Add(beginPt);
					}
					else
					{
						// Non-line curves are tessellated and every point except the last is kept.
						// The last point coincides with the next curve's start. For example, an
						// arc tessellated into 5 points contributes 4.
						IList<XYZ> ptsHulp = crl.Tessellate();
						int i = 0;
						while (i < ptsHulp.Count - 1)
						{
							beginPt = ptsHulp[i];
							polylijnPunten.Add(beginPt);
							i++;
						}
					}
				}
				// inVlak defaults to 3 when no slope is asked for. Otherwise GeefAsPlatteVlak
				// supplies it, and asX becomes 2 only when inVlak is 1.
				int inVlak = 3;
				if (this.VraagHellinghoek)
				{
					inVlak = this.GeefAsPlatteVlak(polylijnPunten);
					int asX = 0;
					if (inVlak == 1)
					{
						asX = 2;
					}
					this.GeefHellingshoek(asX, 0, inVlak);
					needPunt = this.GeefUiterstePunt(polylijnPunten);
				}
				else
				{
					this.m_Hellingshoek = 0;
				}
				// Every point is shifted relative to needPunt. Without a slope query, needPunt is
				// the first point. The polygon below is built from all of AddedPoints, including
				// any entries it already held before this call.
				foreach (XYZ xyz in polylijnPunten)
				{
					beginPt = xyz;
					if (needPunt == null)
					{
						needPunt = beginPt;
					}
					beginPt = this.VerplaatstPuntVolgensHellingshoek(beginPt, needPunt, inVlak);
					this.AddedPoints.Add(beginPt);
				}
				DhGeOppervlak oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(from point in this.AddedPoints
				select GeoConv.NaarPunt(point)));
				this.m_GemetenWaarde = oppervlak.Oppervlakte();
				this.m_GemetenWaarde = Utils.F2ToM2(this.m_GemetenWaarde);
				// Yields one element per boundary loop, and every element wraps the same single
				// surface.
				return (from segments in (element as FilledRegion).GetBoundaries()
				select new DhGe2DElement(oppervlak)).ToList<DhGe2DElement>();
			}
			else if (element is Floor)
			{
				List<DhGe2DElement> elements = new List<DhGe2DElement>();
				Floor floor = element as Floor;
				Options opts = new Options
				{
					ComputeReferences = true,
					DetailLevel = ViewDetailLevel.Coarse,
					IncludeNonVisibleObjects = false
				};
				IEnumerable<Solid> solids = from gometryObj in floor.get_Geometry(opts).Cast<GeometryObject>()
				where gometryObj is Solid
				select gometryObj as Solid;
				// Keeps only faces whose normal at UV (0,0) is almost exactly (0,0,-1), meaning
				// the downward-facing faces. Their edges are taken in the face's orientation.
				IEnumerable<Curve> outline = from solid in solids
				from face in solid.Faces.Cast<Face>()
				where face.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0.0, 0.0, -1.0))
				from edgeArr in face.EdgeLoops.Cast<EdgeArray>()
				from edge in edgeArr.Cast<Edge>()
				select edge.AsCurveFollowingFace(face);
				// Segments are chained into a polygon. A segment is appended when the polygon is
				// empty or when it starts where the last one ends. If it instead ends at the
				// polygon's start, the partial polygon is discarded. Any other segment is dropped.
				DhGePolygoon polygon = new DhGePolygoon();
				foreach (Curve curv in outline)
				{
					DhGeSegment dhcurve = DhGeometrieHelpers.CreateSegment(curv);
					if (dhcurve != null)
					{
						if (polygon.Count == 0 || dhcurve.BeginPunt.Equals(polygon.Last.EindPunt))
						{
							polygon.Add(dhcurve);
						}
						else if (polygon.Count > 0 && polygon.GeefStartPunt().Equals(dhcurve.EindPunt))
						{
							polygon = new DhGePolygoon();
						}
						// Once the chain closes, it is emitted and a fresh polygon starts, so each
						// closed loop yields one element.
						if (polygon.IsGesloten())
						{
							Parameter par10 = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
							Parameter par11 = floor.get_Parameter(BuiltInParameter.LEVEL_PARAM);
							Parameter par12 = floor.get_Parameter(BuiltInParameter.LEVEL_OFFSET_PARAM);
							Parameter par13 = floor.get_Parameter(BuiltInParameter.VERTICAL_ASSOCIATION);
							DhGeOppervlak plvak = new DhGeOppervlak(polygon);
							// ffh is the total compound-structure width, and boph is the level
							// elevation converted from feet. The height info is built as (boph −
							// ffh, ffh).
							double ffh = GeoConv.ToGeoLenUnits(floor.FloorType.GetCompoundStructure().GetWidth());
							double boph = Utils.FToM((this.UIApplication.ActiveUIDocument.Document.GetElement(floor.LevelId) as Level).Elevation);
							elements.Add(new DhGe2DElement(plvak)
							{
								HoogteInfo = new DhGeHoogteInfo(boph - ffh, ffh)
							});
							polygon = new DhGePolygoon();
						}
					}
				}
				return elements;
			}
			else if (element is RoofBase)
			{
				// The flat footprint-roof path reads the roof's sketch profiles instead of its
				// solid geometry.
				if (element is FootPrintRoof && plat)
				{
					Document document = this.UIApplication.ActiveUIDocument.Document;
					double area = 0.0;
					// If the roof has no parameter named "Area", the area stays 0.
					Parameter areaP = (element as RoofBase).LookupParameter("Area");
					if (areaP != null)
					{
						area = areaP.AsDouble();
					}
					this.m_GemetenWaarde = area;
					this.m_GemetenWaarde = Utils.F2ToM2(this.m_GemetenWaarde);
					List<DhGePunt> polylijnPunten = new List<DhGePunt>();
					List<DhGe2DElement> elements = new List<DhGe2DElement>();
					// Index 0 selects the start point and anything else selects the end point.
					// Only 0 is passed, so each rib contributes its start point.
					Func<Curve, int, XYZ> getPoint = (Curve curve, int i) => RevitVersieOndersteuning.getEndpoint(curve, (i == 0) ? RevitVersieOndersteuning.Eindpunt.Start : RevitVersieOndersteuning.Eindpunt.End);
					Action<Curve, int> addPoint = delegate(Curve curve, int i)
					{
						polylijnPunten.Add(GeoConv.NaarPunt(getPoint(curve, i)));
					};
					Action<Element, int> getCurve = delegate(Element elem, int i)
					{
						// Model curves use their GeometryCurve; any other element must have a
						// LocationCurve.
						addPoint((elem is ModelCurve) ? (elem as ModelCurve).GeometryCurve : (elem.Location as LocationCurve).Curve, i);
					};
					foreach (ModelCurveArray profielLijn in (element as FootPrintRoof).GetProfiles())
					{
						// The closure captures the variable polylijnPunten rather than the list
						// itself. Reassigning it here therefore sends each profile's points to a
						// new list.
						polylijnPunten = new List<DhGePunt>();
						DhGePolylijn polyline = null;
						foreach (Element rib in profielLijn)
						{
							getCurve(rib, 0);
						}
						polyline = new DhGePolylijn(polylijnPunten);
						// Sluit closes the polyline. Every profile then gets the same fixed height
						// info of 2500.0.
						polyline.Sluit();
						DhGeOppervlak plvak = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(polyline));
						elements.Add(new DhGe2DElement(plvak)
						{
							HoogteInfo = new DhGeHoogteInfo(2500.0)
						});
					}
					return elements;
				}
				if (element is FootPrintRoof)
				{
					List<DhGe2DElement> elements = new List<DhGe2DElement>();
					RoofBase roof = element as RoofBase;
					Parameter slope = roof.LookupParameter("Slope");
					if (slope != null && slope.HasValue)
					{
						Utils.RToD(slope.AsDouble());
					}
					Options opts = new Options
					{
						ComputeReferences = true,
						DetailLevel = ViewDetailLevel.Coarse,
						IncludeNonVisibleObjects = false
					};
					IEnumerable<Solid> solids = from gometryObj in roof.get_Geometry(opts).Cast<GeometryObject>()
					where gometryObj is Solid
					select gometryObj as Solid;
					// Unlike the floor branch, faces are not filtered by normal, so edges of every
					// face are fed into the chaining below.
					IEnumerable<Curve> outline = from solid in solids
					from face in solid.Faces.Cast<Face>()
					from edgeArr in face.EdgeLoops.Cast<EdgeArray>()
					from edge in edgeArr.Cast<Edge>()
					select edge.AsCurveFollowingFace(face);
					DhGePolygoon polygon = new DhGePolygoon();
					foreach (Curve curv in outline)
					{
						DhGeSegment dhcurve = DhGeometrieHelpers.CreateSegment(curv);
						if (dhcurve != null)
						{
							if (polygon.Count == 0 || dhcurve.BeginPunt.Equals(polygon.Last.EindPunt))
							{
								polygon.Add(dhcurve);
							}
							else if (polygon.Count > 0 && polygon.GeefStartPunt().Equals(dhcurve.EindPunt))
							{
								polygon = new DhGePolygoon();
							}
							if (polygon.IsGesloten())
							{
								Parameter par10 = roof.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
								Parameter par11 = roof.get_Parameter(BuiltInParameter.LEVEL_PARAM);
								Parameter par12 = roof.get_Parameter(BuiltInParameter.LEVEL_OFFSET_PARAM);
								Parameter par13 = roof.get_Parameter(BuiltInParameter.VERTICAL_ASSOCIATION);
								DhGeOppervlak plvak = new DhGeOppervlak(polygon);
								double ffh = GeoConv.ToGeoLenUnits(roof.RoofType.GetCompoundStructure().GetWidth());
								double boph = Utils.FToM((this.UIApplication.ActiveUIDocument.Document.GetElement(roof.LevelId) as Level).Elevation);
								elements.Add(new DhGe2DElement(plvak)
								{
									HoogteInfo = new DhGeHoogteInfo(boph - ffh, ffh)
								});
								polygon = new DhGePolygoon();
							}
						}
					}
					return elements;
				}
				return null;
			}
			else
			{
				Wall _wall = element as Wall;
				if (_wall == null)
				{
					return null;
				}
				// Area is read by parameter name and converted from ft² to m².
				this.m_GemetenWaarde = _wall.LookupParameter("Area").AsDouble();
				this.m_GemetenWaarde = Utils.F2ToM2(this.m_GemetenWaarde);
				GeometryElement geometryElement = _wall.get_Geometry(new Options());
				IEnumerable<DhGe2DElement> result = null;
				try
				{
					// For each solid, the largest face by area is used, with ties going to the
					// face with more edge loops. Its loops become polygons sorted by area,
					// descending: the first is the outline and the rest are holes. ToList forces
					// evaluation inside the try, so any exception is caught here and result stays
					// null.
					IEnumerable<Solid> solids = geometryElement.OfType<Solid>();
					result = solids.Select((Solid solid) =>
					{
						Face grootsteVlak = (from face in solid.Faces.Cast<Face>()
						orderby face.Area descending, face.EdgeLoops.Size descending
						select face).First<Face>();
						List<DhGePolygoon> polygonen = (from edgeloop in grootsteVlak.EdgeLoops.Cast<EdgeArray>()
						select new DhGePolygoon(from edge in edgeloop.Cast<Edge>()
						select GeoConv.NaarPunt(RevitVersieOndersteuning.getEndpoint(edge.AsCurveFollowingFace(grootsteVlak), RevitVersieOndersteuning.Eindpunt.Start))) into poly
						orderby poly.Oppervlakte() descending
						select poly).ToList<DhGePolygoon>();
						DhGeOppervlak vlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), polygonen.First<DhGePolygoon>());
						foreach (DhGePolygoon gat in polygonen.Skip(1))
						{
							vlak.Gaten.Add(gat);
						}
						return new DhGe2DElement(vlak);
					}).ToList<DhGe2DElement>();
				}
				catch (Exception exc)
				{
					string mess = exc.Message;
				}
				return result;
			}
		}

		/// <summary>
		/// Selects through the volume filter. Whether it takes the spatial or the family-instance
		/// path depends only on the first added element. Within each path, elements of another type
		/// are skipped by the casts.
		/// </summary>
		public Result selecteerEenVolumeElement(string statusPrompt)
		{
			bool zonderIsolatieLaag = false;
			Result ret = this.selecteerEenElement(statusPrompt, new VolumeElementFilter(), "Volume", zonderIsolatieLaag);
			if (ret != Result.Succeeded)
			{
				return ret;
			}
			Element _El = this.AddedElements.First<BCBMetenInRevit.ElementMeetWaarde>().elem;
			FamilyInstance famInst = _El as FamilyInstance;
			if (_El is SpatialElement)
			{
				foreach (BCBMetenInRevit.ElementMeetWaarde el in this.AddedElements)
				{
					SpatialElement bkr = el.elem as SpatialElement;
					if (bkr != null)
					{
						// VolumeGeometrie receives m_GemetenWaarde by ref, so the measured volume
						// comes back through that field.
						IEnumerable<DhGe3DExtrusie> objects = DhRvRevitToDhg.VolumeGeometrie(bkr, ref this.m_GemetenWaarde, 0.0);
						foreach (DhGe3DExtrusie obj in objects)
						{
							this.mInhoud.Container.Model2D5.Add(obj);
						}
					}
				}
			}
			else if (famInst != null)
			{
				foreach (BCBMetenInRevit.ElementMeetWaarde el in this.AddedElements)
				{
					FamilyInstance fi = el.elem as FamilyInstance;
					if (fi != null)
					{
						ElementId eleid = fi.Id;
						MassVolume mv = new MassVolume();
						Options opt = this.UIApplication.Application.Create.NewGeometryOptions();
						Element ele = this.UIApplication.ActiveUIDocument.Document.GetElement(eleid);
						CentroidVolume cv = mv.GetCentroid(ele, opt);
						// Volume is taken from the MassVolume centroid computation. Each instance
						// overwrites m_GemetenWaarde, so the last instance's volume remains.
						this.m_GemetenWaarde = GeoConv.ToGeoVolumeUnits(cv.Volume);
						IEnumerable<DhGe3DExtrusie> objects = DhRvRevitToDhg.VolumeGeometrie(cv.AllFaces, this.m_GemetenWaarde);
						foreach (DhGe3DExtrusie obj in objects)
						{
							this.mInhoud.Container.Model2D5.Add(obj);
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Only a straight Line location curve produces geometry and a length. For any other curve,
		/// m_GemetenWaarde is left as it was. The first element's Location is assumed to be a
		/// LocationCurve.
		/// </summary>
		public Result selecteerEenLengteElement(string statusPrompt)
		{
			Result ret = this.selecteerEenElement(statusPrompt, new LinearElementFilter(), "Length", false);
			if (ret != Result.Succeeded)
			{
				return ret;
			}
			LocationCurve curve = this.AddedElements.First<BCBMetenInRevit.ElementMeetWaarde>().elem.Location as LocationCurve;
			Curve cr = curve.Curve;
			Line l = cr as Line;
			if (l != null)
			{
				List<DhGePunt> punten = new List<DhGePunt>
				{
					GeoConv.NaarPunt(l.Origin),
					GeoConv.NaarPunt(RevitVersieOndersteuning.getEndpoint(l, RevitVersieOndersteuning.Eindpunt.End))
				};
				DhGePolylijn polylijn = new DhGePolylijn(punten);
				this.mInhoud.Container.Model2D5.Add(new DhGe1DElement(polylijn));
				this.m_GemetenWaarde = polylijn.Lengte();
			}
			return ret;
		}

		/// <summary>
		/// Uses the XML from kozijnMeetData for the first selected element. If that returns null,
		/// it falls back to KozijnAlsXML and discards its rectangle output. The XML text is stored
		/// in m_GemetenWaardeAlsString.
		/// </summary>
		public Result selecteerEenKozijn(string statusPrompt)
		{
			Result ret = this.selecteerEenElement(statusPrompt, new WindowElementFilter(), "Window", false);
			if (ret != Result.Succeeded)
			{
				return ret;
			}
			if (this.AddedElements.Count > 0)
			{
				XmlDocument kozData = this.kozijnMeetData(this.AddedElements.First<BCBMetenInRevit.ElementMeetWaarde>().elem as FamilyInstance);
				if (kozData == null)
				{
					DhGePolygoon needRect = null;
					kozData = DhRvRevitToDhg.KozijnAlsXML(this.UIApplication.ActiveUIDocument.Document, this.AddedElements.First<BCBMetenInRevit.ElementMeetWaarde>().elem as FamilyInstance, out needRect);
				}
				this.m_GemetenWaardeAlsString = kozData.OuterXml;
			}
			return ret;
		}

		/// <summary>
		/// Exposes the backing list itself, so callers can modify it.
		/// </summary>
		public List<string> MeetDataOntbreektLijst
		{
			get
			{
				return this.m_MeetDataOntbreektLijst;
			}
		}

		/// <summary>
		/// Plain read/write access to m_GeefDataOntbreektMelding.
		/// </summary>
		public bool GeefDataOntbreektMelding
		{
			get
			{
				return this.m_GeefDataOntbreektMelding;
			}
			set
			{
				this.m_GeefDataOntbreektMelding = value;
			}
		}
	}
}
