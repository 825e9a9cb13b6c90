using System;
using System.Linq;

namespace LanlaVo.Kozijnen
{
	public class PragmaVlak
	{
		/// <summary>
		/// Starts as an unclassified panel: no lines, empty strings, function 1, and -1 or 0
		/// markers that later code reads as "not set".
		/// </summary>
		public PragmaVlak()
		{
			mList = new System.Collections.Generic.List<PragmaLine>();
			mFunction = 1;
			mVlaktype = string.Empty;
			mSuskast = string.Empty;
			mMateriaal = string.Empty;
			mType = -1;
			mKarakteristiek = -1;
			mModel = -1;
			mDraairichting = 0;
			mXSize = -1;
			mYSize = -1;
			mLowLeft = null;
		}

		public PragmaVlak(string type)
		{
			mList = new System.Collections.Generic.List<PragmaLine>();
			mFunction = 1;
			mVlaktype = type;
			mSuskast = string.Empty;
			mMateriaal = string.Empty;
			mType = -1;
			mKarakteristiek = -1;
			mModel = -1;
			mDraairichting = 0;
			mXSize = -1;
			mYSize = -1;
			mLowLeft = null;
		}

		public PragmaVlak(PragmaVlak vlak)
		{
			mList = new System.Collections.Generic.List<PragmaLine>();
			foreach (PragmaLine lin in vlak.mList)
			{
				mList.Add(new PragmaLine(lin));
			}
			mFunction = vlak.mFunction;
			mVlaktype = vlak.mVlaktype;
			mType = vlak.mType;
			mKarakteristiek = vlak.mKarakteristiek;
			mSuskast = vlak.mSuskast;
			mMateriaal = vlak.mMateriaal;
			mModel = vlak.mModel;
			mDraairichting = vlak.mDraairichting;
			mXSize = vlak.mXSize;
			mYSize = vlak.mYSize;
			mLowLeft = vlak.mLowLeft;
		}

		public int Count()
		{
			return mList.Count();
		}

		/// <summary>
		/// Returns null instead of throwing for an index outside 0..Count-1.
		/// </summary>
		public PragmaLine ElementAt(int idx)
		{
			if (idx < 0 || idx >= mList.Count())
			{
				return null;
			}
			return mList.ElementAt(idx);
		}

		/// <summary>
		/// First and Last use LINQ directly and throw on an empty panel, unlike ElementAt.
		/// </summary>
		public PragmaLine First()
		{
			return mList.First();
		}

		public PragmaLine Last()
		{
			return mList.Last();
		}

		public int draairichting()
		{
			return mDraairichting;
		}

		/// <summary>
		/// True once a non-empty type is set; Clear resets this to false.
		/// </summary>
		public bool hasType()
		{
			return mVlaktype.Length > 0;
		}

		public void Add(PragmaLine lin)
		{
			mList.Add(lin);
		}

		/// <summary>
		/// Finds the first entry that is the same object as after, then inserts lin right behind
		/// it; if after is not in the list, lin is appended.
		/// </summary>
		public void AddAfter(PragmaLine lin, PragmaLine after)
		{
			int idx = -1;
			for (int i = 0; idx < 0 && i < mList.Count(); i++)
			{
				if (mList.ElementAt(i) == after)
				{
					idx = i;
				}
			}
			if (idx < 0 || idx >= mList.Count())
			{
				mList.Add(lin);
				return;
			}
			mList.Insert(idx + 1, lin);
		}

		/// <summary>
		/// Index form of AddAfter: after = 0 inserts lin at position 1; a negative or too large
		/// index appends instead.
		/// </summary>
		public void AddAfter(PragmaLine lin, int after)
		{
			if (after < 0 || after >= mList.Count())
			{
				mList.Add(lin);
				return;
			}
			mList.Insert(after + 1, lin);
		}

		/// <summary>
		/// Only the lines and the type are reset; materials, sizes, mLowLeft and the numeric codes
		/// keep their values.
		/// </summary>
		public void Clear()
		{
			mList.Clear();
			mVlaktype = string.Empty;
		}

		/// <summary>
		/// mDraairichting uses -1 for binnen, 1 for buiten and 0 for not set.
		/// </summary>
		public void setDraairichtingBinnen()
		{
			mDraairichting = -1;
		}

		public void setDraairichtingBuiten()
		{
			mDraairichting = 1;
		}

		public string suskast
		{
			get
			{
				return mSuskast;
			}
			// Null is stored as an empty string, so Contains and Length checks on these strings
			// never meet null.
			set
			{
				if (value == null)
				{
					mSuskast = string.Empty;
				}
				else
				{
					mSuskast = value;
				}
			}
		}

		public string materiaal
		{
			get
			{
				return mMateriaal;
			}
			set
			{
				if (value == null)
				{
					mMateriaal = string.Empty;
				}
				else
				{
					mMateriaal = value;
				}
			}
		}

		public string type
		{
			get
			{
				return mVlaktype;
			}
			set
			{
				if (value == null)
				{
					mVlaktype = string.Empty;
				}
				else
				{
					mVlaktype = value;
				}
			}
		}

		public int function
		{
			get
			{
				return mFunction;
			}
			set
			{
				mFunction = value;
			}
		}

		public int raamtype
		{
			get
			{
				return mType;
			}
			set
			{
				mType = value;
			}
		}

		public int karakteristiek
		{
			get
			{
				return mKarakteristiek;
			}
			set
			{
				mKarakteristiek = value;
			}
		}

		public int deurmodel
		{
			get
			{
				return mModel;
			}
			set
			{
				mModel = value;
			}
		}

		public double XSize
		{
			get
			{
				return mXSize;
			}
			set
			{
				mXSize = value;
			}
		}

		public double YSize
		{
			get
			{
				return mYSize;
			}
			set
			{
				mYSize = value;
			}
		}

		public Autodesk.Revit.DB.XYZ LowLeft
		{
			get
			{
				return mLowLeft;
			}
			set
			{
				mLowLeft = value;
			}
		}

		/// <summary>
		/// Rebuilds mList as one connected loop: lines are moved one by one into templist, each
		/// chosen because one of its ends touches the current end point within 1e-06.
		/// </summary>
		public void order()
		{
			if (mList.Count() > 0)
			{
				System.Collections.Generic.List<PragmaLine> templist = new System.Collections.Generic.List<PragmaLine>(mList.Count());
				double distance = -1;
				int pos = -1;

				// kijk welke lijn de eerste moet zijn...
				PragmaLine lin = mList.ElementAt(0);
				Autodesk.Revit.DB.XYZ pnt = lin.endPoint();
				// The first stored line seeds the chain and keeps its direction; its end point is
				// where the next line must start.
				mList.RemoveAt(0);
				templist.Add(lin);
				lin = null;

				while (mList.Count() > 0)
				{
					bool isNext = false;
					for (int i = 0; i < mList.Count(); i++)
					{
						PragmaLine ln = mList.ElementAt(i);
						if (pnt.DistanceTo(ln.startPoint()) < 1e-06)
						{
							isNext = true;
							mList.RemoveAt(i);
							templist.Add(ln);
							pnt = ln.endPoint();
							break;
						}
						else if (pnt.DistanceTo(ln.endPoint()) < 1e-06)
						{
							isNext = true;
							mList.RemoveAt(i);
							ln.invert();
							templist.Add(ln);
							pnt = ln.endPoint();
							break;
						}
					}

					// When no remaining line connects, the rest of mList is cleared and drops out
					// of the result, which keeps only the chained lines.
					if (!isNext)
					{
						mList.Clear();
					}
				}

				// A chain that isClockwise reports as clockwise is moved back unchanged; otherwise
				// it is moved back in reverse order with each line's start and end swapped, so
				// mList ends up clockwise either way.
				if (isClockwise(templist))
				{
					while (templist.Count() > 0)
					{
						lin = templist.ElementAt(0);
						templist.RemoveAt(0);
						mList.Add(lin);
					}
				}
				else
				{
					while (templist.Count() > 0)
					{
						int idx = templist.Count() - 1;
						PragmaLine ln = templist.ElementAt(idx);
						templist.RemoveAt(idx);
						pnt = ln.startPoint();
						ln.setStartPoint(ln.endPoint());
						ln.setEndPoint(pnt);
						mList.Add(ln);
					}
				}

				// mLowLeft is computed only when unset and is then kept, so later calls rotate
				// toward the same corner.
				if (mLowLeft == null)
				{
					lowleft(out mLowLeft);
				}
				distance = -1;
				pos = -1;
				for (int i = 0; i < mList.Count; i++)
				{
					double length = mList.ElementAt(i).startPoint().DistanceTo(mLowLeft);
					if (distance < 0 || length < distance)
					{
						pos = i;
						distance = length;
					}
				}
				// Rotates the loop so the line whose start point lies nearest mLowLeft comes
				// first; with pos = 2, two lines move from the front to the back.
				for (int i = 0; i < pos; i++)
				{
					PragmaLine ln = mList.ElementAt(0);
					mList.RemoveAt(0);
					mList.Add(ln);
				}
			}
		}

		/// <summary>
		/// Each product is non-negative when the test coordinate lies between the two box
		/// coordinates, whichever of b1 and b2 is larger; the Y test alone allows 1e-06 of slack.
		/// </summary>
		public bool pointInBox(Autodesk.Revit.DB.XYZ b1, Autodesk.Revit.DB.XYZ b2, Autodesk.Revit.DB.XYZ testPt)
		{
			double ERR = -1e-06;
			return (b1.X - testPt.X) * (testPt.X - b2.X) >= 0 && (b1.Y - testPt.Y) * (testPt.Y - b2.Y) >= ERR;
		}

		/// <summary>
		/// Ray-casting test: a segment from pnt 100000 units toward +X is intersected with the
		/// outline and an odd number of crossings means inside.
		/// </summary>
		public bool pointIsInFrame(Autodesk.Revit.DB.XYZ pnt)
		{
			PragmaLine tstLn = new PragmaLine(pnt, pnt + new Autodesk.Revit.DB.XYZ(100000.0, 0.0, 0.0));
			System.Collections.Generic.List<double> isectX = new System.Collections.Generic.List<double>();
			for (int i = 0; i < mList.Count(); i++)
			{
				PragmaLine line = mList.ElementAt(i);
				line.bulge();
				// Curves are always tested; a straight line is tested only when pnt.Y lies within
				// its Y range, endpoints included, because the product is then zero or positive.
				if (line.isCurve() || !((line.startPoint().Y - pnt.Y) * (pnt.Y - line.endPoint().Y) < 0))
				{
					System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> ps = new System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>();
					if (tstLn.IntersectWith(line, ref ps))
					{
						foreach (Autodesk.Revit.DB.XYZ p in ps)
						{
							// Crossings are kept by distinct X value, so a ray through a vertex
							// shared by two lines counts once.
							if (!isectX.Contains(p.X))
							{
								isectX.Add(p.X);
							}
						}
					}
				}
			}
			return (isectX.Count & 1) == 1;
		}

		/// <summary>
		/// Returns the centre of the bounding box of all line endpoints at Z = 0; an empty panel
		/// gives the origin. A box from (0,0) to (900,2100) gives (450,1050).
		/// </summary>
		public Autodesk.Revit.DB.XYZ midpoint()
		{
			Autodesk.Revit.DB.XYZ mp = new Autodesk.Revit.DB.XYZ(0, 0, 0);
			if (mList.Count() > 0)
			{
				double minX, minY, maxX, maxY;
				Autodesk.Revit.DB.XYZ vec = mList.First().startPoint();
				minX = vec.X;
				minY = vec.Y;
				maxX = vec.X;
				maxY = vec.Y;
				vec = mList.First().endPoint();
				// The first line's end point is compared once against the start point, so one of
				// min or max comes from each coordinate.
				if (vec.X < minX)
				{
					minX = vec.X;
				}
				else
				{
					maxX = vec.X;
				}
				if (vec.Y < minY)
				{
					minY = vec.Y;
				}
				else
				{
					maxY = vec.Y;
				}
				for (int i = 1; i < mList.Count(); i++)
				{
					PragmaLine line = mList.ElementAt(i);
					Autodesk.Revit.DB.XYZ pnt = line.startPoint();
					Autodesk.Revit.DB.XYZ pnt2 = line.endPoint();
					if (pnt.X < minX)
					{
						minX = pnt.X;
					}
					if (pnt.X > maxX)
					{
						maxX = pnt.X;
					}
					if (pnt.Y < minY)
					{
						minY = pnt.Y;
					}
					if (pnt.Y > maxY)
					{
						maxY = pnt.Y;
					}
					if (pnt2.X < minX)
					{
						minX = pnt2.X;
					}
					if (pnt2.X > maxX)
					{
						maxX = pnt2.X;
					}
					if (pnt2.Y < minY)
					{
						minY = pnt2.Y;
					}
					if (pnt2.Y > maxY)
					{
						maxY = pnt2.Y;
					}
				}
				mp = new Autodesk.Revit.DB.XYZ((minX + maxX) / 2, (minY + maxY) / 2, 0);
			}
			return mp;
		}

		/// <summary>
		/// Takes the smallest X and smallest Y of the start points separately, so the result need
		/// not be a vertex; with no lines it is (0,0,0).
		/// </summary>
		public void lowleft(out Autodesk.Revit.DB.XYZ point)
		{
			double x = 0;
			double y = 0;
			bool first = true;
			for (int i = 0; i < mList.Count(); i++)
			{
				PragmaLine lin = mList.ElementAt(i);
				if (first)
				{
					x = lin.startPoint().X;
					y = lin.startPoint().Y;
					first = false;
				}
				else
				{
					if (lin.startPoint().X < x)
					{
						x = lin.startPoint().X;
					}
					if (lin.startPoint().Y < y)
					{
						y = lin.startPoint().Y;
					}
				}
			}
			point = new Autodesk.Revit.DB.XYZ(x, y, 0);
		}

		/// <summary>
		/// Stored sizes win only when both are positive; a door's XData can fill them in
		/// parseFamilyName, and otherwise the bounding box is used.
		/// </summary>
		public void size(out double xSize, out double ySize)
		{
			if (mXSize > 0 && mYSize > 0)
			{
				xSize = mXSize;
				ySize = mYSize;
				return;
			}
			// These values are returned unchanged when the panel has no lines.
			xSize = 880.0;
			ySize = 2315.0;
			if (mList.Count() > 0)
			{
				double minX, minY, maxX, maxY;
				Autodesk.Revit.DB.XYZ vec = mList.First().startPoint();
				minX = vec.X;
				minY = vec.Y;
				maxX = vec.X;
				maxY = vec.Y;
				vec = mList.First().endPoint();
				if (vec.X < minX)
				{
					minX = vec.X;
				}
				else
				{
					maxX = vec.X;
				}
				if (vec.Y < minY)
				{
					minY = vec.Y;
				}
				else
				{
					maxY = vec.Y;
				}
				for (int i = 1; i < mList.Count(); i++)
				{
					PragmaLine line = mList.ElementAt(i);
					Autodesk.Revit.DB.XYZ pnt = line.startPoint();
					Autodesk.Revit.DB.XYZ pnt2 = line.endPoint();
					if (pnt.X < minX)
					{
						minX = pnt.X;
					}
					if (pnt.X > maxX)
					{
						maxX = pnt.X;
					}
					if (pnt.Y < minY)
					{
						minY = pnt.Y;
					}
					if (pnt.Y > maxY)
					{
						maxY = pnt.Y;
					}
					if (pnt2.X < minX)
					{
						minX = pnt2.X;
					}
					if (pnt2.X > maxX)
					{
						maxX = pnt2.X;
					}
					if (pnt2.Y < minY)
					{
						minY = pnt2.Y;
					}
					if (pnt2.Y > maxY)
					{
						maxY = pnt2.Y;
					}
				}
				xSize = maxX - minX;
				ySize = maxY - minY;
				// The box size is reduced by fixed margins: a 1000 x 2400 box yields 963 x 2381.5.
				xSize -= 37.0;
				ySize -= 18.5;
			}
		}

		/// <summary>
		/// Name parsing works on the lowercased name; Bericht stays empty unless a name outside the
		/// recognised forms is turned into fixed glass.
		/// </summary>
		public void parseFamilyName(string name, Autodesk.Revit.DB.Element elem, Autodesk.Revit.DB.Wall wand, out string Bericht)
		{
			Bericht = string.Empty;

			if (elem == null || !elem.IsValidObject)
			{
				return;
			}
			name = name.ToLower();
			Autodesk.Revit.DB.FamilyInstance fi = elem as Autodesk.Revit.DB.FamilyInstance;
			Autodesk.Revit.DB.Document doc = elem.Document;
			Autodesk.Revit.DB.ElementType eType = doc.GetElement(elem.GetTypeId()) as Autodesk.Revit.DB.ElementType;
			// function is taken from the element type's MODEL_OR_SYMBOL integer parameter when it
			// has a value, and otherwise keeps its current value.
			Autodesk.Revit.DB.Parameter para = eType.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.MODEL_OR_SYMBOL);
			if (para != null && para.HasValue)
			{
				function = para.AsInteger();
			}

			// Names not starting with "bcb" are first looked up in the mapping list, which can
			// turn them into a "bcb" name that the branch below then handles.
			if (!name.StartsWith("bcb"))
			{
				OntwerpKozijn.RevitDocument = doc; // revitDocument wordt nodig voor het gebruik van Global Parameters en Shared Parameters
				if (OntwerpKozijn.KozijnvullingenMappinglijst != null && OntwerpKozijn.KozijnvullingenMappinglijst.Count > 0)
				{
					string type = string.Empty;
					if (fi != null)
					{
						// Keys instantieparameter1, instantieparameter2 and so on name instance
						// parameters; the first one with a non-empty value string ends the search,
						// and text up to the first colon is dropped, so "a: b" becomes "b".
						int i = 1;
						string key = "instantieparameter" + i.ToString();

						while (OntwerpKozijn.KozijnvullingenMappinglijst.TryGetValue(key, out type))
						{
							para = fi.LookupParameter(type);
							if (para != null && para.HasValue)
							{
								type = para.AsValueString().ToLower();

								if (!string.IsNullOrEmpty(type))
								{
									int pos = type.IndexOf(":");
									if (pos >= 1)
									{
										type = type.Remove(0, pos + 1);
										type = type.Trim();
									}
									break;
								}
							}
							i++;
							key = "instantieparameter" + i.ToString();
						}
					}

					string naam = string.Empty;
					// A direct name match is tried first, then the combined "name:type" key.
					if (OntwerpKozijn.KozijnvullingenMappinglijst.TryGetValue(name, out naam))
					{
						name = naam.ToLower();
					}
					else if (!string.IsNullOrWhiteSpace(type) && OntwerpKozijn.KozijnvullingenMappinglijst.TryGetValue(name + ":" + type, out naam))
					{
						name = naam.ToLower();
					}
				}
			}

			if (name.StartsWith("bcb"))
			{
				bool facinglipped = false;
				bool handlipped = false;
				if (fi != null)
				{
					facinglipped = fi.FacingFlipped;
					handlipped = fi.HandFlipped;
				}

				// A flipped wall inverts the facing flip, so the two flips together act as an
				// exclusive or.
				if (wand.Flipped)
				{
					facinglipped = !facinglipped;
				}

				// Flips swap the words in the name itself, so every keyword test below already
				// sees the mirrored side.
				if (facinglipped)
				{
					if (name.Contains("buiten"))
					{
						name = name.Replace("buiten", "binnen");
					}
					else if (name.Contains("binnen"))
					{
						name = name.Replace("binnen", "buiten");
					}
				}
				if (handlipped)
				{
					if (name.Contains("links"))
					{
						name = name.Replace("links", "rechts");
					}
					else if (name.Contains("rechts"))
					{
						name = name.Replace("rechts", "links");
					}
				}

				if (name.Contains("deur"))
				{
					PragmaXml phelem = null;
					if (PragmaXml.getXData(elem, out phelem))
					{
						PragmaXml el = null;
						el = phelem.element("Deur", true);
						if (el != null)
						{
							// Missing breedte or hoogte attributes parse as -1, which size()
							// treats as not set.
							XSize = ZenneZo.Utils.doubleParse(el.attribute("breedte", "-1.0", false));
							YSize = ZenneZo.Utils.doubleParse(el.attribute("hoogte", "-1.0", false));
						}
					}
				}

				if (name.Contains("suskast") || name.Contains("rabatdeel") || name.Contains("paneel"))
				{
					// These defaults only take effect when the element has XData; without it
					// suskast and materiaal are left as they were.
					string str = "Aralco 150-S";
					string strSK = "Sandwichpaneel 30mm";
					PragmaXml phelem = null;
					if (PragmaXml.getXData(elem, out phelem))
					{
						PragmaXml element = null;
						if (name.Contains("suskast"))
						{
							setDraairichtingBuiten();
							element = phelem.element("Suskast", true);
							if (element != null)
							{
								str = element.value();
							}
							suskast = str;
						}
						if (name.Contains("rabatdeel") || name.Contains("paneel"))
						{
							if (name.Contains("horizontaal"))
							{
								strSK = "Rabat 16mm horiz. h67x114+17";
							}
							else if (name.Contains("verticaal"))
							{
								strSK = "Rabat 16mm vert. h67x114+17";
							}
							else
							{
								strSK = "Sandwichpaneel 30mm";
							}
							element = phelem.element("Materiaal", true);
							if (element != null)
							{
								strSK = element.value();
							}
							materiaal = strSK;
						}
					}
				}
				else
				{
					PragmaXml phelem = null;
					string matstr = string.Empty;
					// For other fills the direction follows the name; the window branch below can
					// override it for uitzetraam and valraam.
					if (name.Contains("buiten"))
					{
						setDraairichtingBuiten();
					}
					else
					{
						setDraairichtingBinnen();
					}
					if (PragmaXml.getXData(elem, out phelem))
					{
						PragmaXml element = null;
						element = phelem.element("Materiaal", true);
						if (element != null)
						{
							matstr = element.value();
						}
						// Runs only when XData was found, and then sets an empty material if there
						// is no Materiaal element.
						materiaal = matstr;
					}
				}

				TelroRix.DhKozijnVullingDraaiRichtingEnum karaktr = TelroRix.DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
				// binnen is true when the name contains "buiten", and it is passed as
				// getKarakteristiek's buiten argument.
				bool binnen = name.Contains("buiten");
				bool links = name.Contains("links");
				bool rechts = name.Contains("rechts");
				bool uitzetraam = name.Contains("uitzetraam");
				bool valraam = name.Contains("valraam");
				bool draaikiepraam = name.Contains("draaikiepraam");

				// Branch order decides the kind, so a name containing both "deur" and "raam" is
				// classed as a door.
				if (name.Contains("deur"))
				{
					type = "Deur";
					int ctmp = 0;

					bool facinghinged = false;
					if (binnen)
					{
						facinghinged = true;
					}
					// ctmp is 1 only for a links name without "buiten"; "deur links binnen" gives
					// raamtype 1, "draaikiepdeur links" gives 3.
					if (links && !facinghinged)
					{
						ctmp = 1;
					}
					if (name.Contains("draaikiepdeur"))
					{
						raamtype = 2 + ctmp;
					}
					else if (name.Contains("dubbeledeur"))
					{
						raamtype = 4;
					}
					else
					{
						raamtype = ctmp;
					}
					// The first matching keyword wins, so "dubbeledeur" without an earlier keyword
					// gets deurmodel 2.
					if (name.Contains("dicht"))
					{
						deurmodel = 0;
					}
					else if (name.Contains("half raam") || name.Contains("groot"))
					{
						deurmodel = 1;
					}
					else if (name.Contains("dubbel") || name.Contains("twee"))
					{
						deurmodel = 2;
					}
					else if (name.Contains("patrijspoort") || name.Contains("rond"))
					{
						deurmodel = 3;
					}
					else if (name.Contains("keuken"))
					{
						deurmodel = 4;
					}
					else
					{
						deurmodel = 0;
					}
					karakteristiek = getKarakteristiek(binnen, links, rechts, uitzetraam, valraam, draaikiepraam);
					return;
				}
				else if (name.Contains("paneel"))
				{
					type = "Paneel";
					karakteristiek = (int)karaktr;
					return;
				}
				else if (name.Contains("rabatdeel"))
				{
					type = "Rabatdeel";
					karakteristiek = (int)karaktr;
					return;
				}
				else if (name.Contains("raam"))
				{
					bool facinghinged = false;
					type = "Raam";
					int ctmp = 0;
					if (binnen)
					{
						facinghinged = true;
					}
					if (links && !facinghinged)
					{
						ctmp = 1;
					}
					// Window codes: dubbelraam 9, stolpraam 10, uitzetraam 2, valraam 3,
					// tuimelraam 8, draaikiepraam 4 or 5, taatsraam 6 or 7, otherwise 0 or 1, with
					// ctmp adding the links offset.
					if (name.Contains("dubbelraam"))
					{
						raamtype = 9;
					}
					else if (name.Contains("stolpraam"))
					{
						raamtype = 10;
					}
					else if (uitzetraam)
					{
						raamtype = 2;
						setDraairichtingBuiten();
					}
					else if (valraam)
					{
						raamtype = 3;
						setDraairichtingBinnen();
					}
					else if (name.Contains("tuimelraam"))
					{
						raamtype = 8;
					}
					else if (draaikiepraam)
					{
						raamtype = 4 + ctmp;
					}
					else if (name.Contains("taatsraam"))
					{
						raamtype = 6 + ctmp;
					}
					else
					{
						raamtype = ctmp;
					}
					karakteristiek = getKarakteristiek(binnen, links, rechts, uitzetraam, valraam, draaikiepraam);
					return;
				}
				else
				{
					type = "Vast";
					karakteristiek = (int)karaktr;
					return;
				}
			}
			// Every path that reaches this point is stored as fixed glass; only names containing
			// both "vast" and "glas" avoid the warning.
			if (name.Contains("vast") && name.Contains("glas"))
			{
				Bericht = string.Empty;
			}
			else
			{
				Bericht = "Let op! Er zijn onbekende vullingen omgezet naar vast glas panelen";
			}

			type = "Vast";
			TelroRix.DhKozijnVullingDraaiRichtingEnum karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
			karakteristiek = (int)karakter;
			PragmaXml ph = null;
			if (PragmaXml.getXData(elem, out ph))
			{
				PragmaXml el = null;
				el = ph.element("Materiaal", true);
				if (el != null)
				{
					materiaal = el.value();
				}
			}
		}

		/// <summary>
		/// Checks run in priority order: draaikiep with a side first, then side with buiten, then
		/// side alone, and uitzet or val only when neither links nor rechts is set; draaikiep and
		/// rechts with buiten gives DraaiBinnenRechtsVal.
		/// </summary>
		public int getKarakteristiek(bool buiten, bool links, bool rechts, bool uitzet, bool val, bool draaikiep)
		{
			TelroRix.DhKozijnVullingDraaiRichtingEnum karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
			if (draaikiep & links)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
			}
			else if (draaikiep & rechts)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
			}
			else if (links & buiten)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
			}
			else if (links && !buiten)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
			}
			else if (rechts & buiten)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
			}
			else if (rechts && !buiten)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
			}
			else if (uitzet)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet;
			}
			else if (val)
			{
				karakter = TelroRix.DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal;
			}
			return (int)karakter;
		}

		/// <summary>
		/// Computes a signed area, with null meaning the panel's own lines, and a negative total
		/// means clockwise.
		/// </summary>
		public bool isClockwise(System.Collections.Generic.List<PragmaLine> list)
		{
			double sum = 0;
			Autodesk.Revit.DB.XYZ p1, p2;
			double s, bulge;
			int i = 0;

			if (list == null)
			{
				list = mList;
			}
			int n_vertices = list.Count();
			// Two lines can only enclose area through an arc, so only the first line's bulge sign
			// decides; fewer lines are never clockwise.
			if (n_vertices < 2)
			{
				return false;
			}
			else if (n_vertices == 2)
			{
				bulge = list.ElementAt(0).bulge();
				if (Math.Abs(bulge) > 1e-06 && bulge < 0)
				{
					return true;
				}
				return false;
			}

			System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> vertices = new System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>(n_vertices);
			for (i = 0; i < list.Count(); i++)
			{
				vertices.Add(list.ElementAt(i).startPoint());
			}

			p1 = vertices.ElementAt(0);
			for (i = 0; i < n_vertices; i++)
			{
				p2 = vertices.ElementAt(i);
				if (i != 0)
				{
					bulge = list.ElementAt(i - 1).bulge();
				}
				else
				{
					bulge = list.ElementAt(n_vertices - 1).bulge();
				}
				// For an arced line the circular segment area is added: with the bulge taken as
				// the tangent of a quarter of the arc angle, s is that angle and (s - sin s)(b² +
				// 2 + 1/b²)·c²/32 equals the segment area, with c² the squared chord.
				if (Math.Abs(bulge) > 1e-06)
				{
					p1 -= p2;
					s = 4 * Math.Atan(bulge);
					bulge *= bulge;
					double v = p1.X * p1.X + p1.Y * p1.Y;
					sum += (s - Math.Sin(s)) * (bulge + 2 + (1 / bulge)) * (v / 32.0);
				}
				p1 = p2;
			}
			// Shoelace area as a fan of triangles from vertex 0; the square
			// (0,0),(0,10),(10,10),(10,0) sums to -100 and counts as clockwise.
			for (i = 2; i < n_vertices; i++)
			{
				p1 = vertices.ElementAt(i - 1) - vertices.ElementAt(0);
				p2 = vertices.ElementAt(i) - vertices.ElementAt(0);
				sum += 0.5 * (p1.X * p2.Y - p1.Y * p2.X);
			}

			return sum < 0;
		}

		public bool lineIsParallelTo(PragmaLine line, bool strict)
		{
			bool parallel = false;
			foreach (PragmaLine vlaklijn in mList)
			{
				parallel = vlaklijn.isParallelTo(line, strict);
				if (parallel)
				{
					break;
				}
			}
			return parallel;
		}

		public bool isChildSide(PragmaLine line)
		{
			// geef aan of de opgegeven lijn ingroeft in het vlak
			Autodesk.Revit.DB.XYZ mid = midpoint();
			// allow is the line's direction made to point toward +X when mostly horizontal, or
			// toward -Y otherwise, so both directions of one line give the same answer.
			Autodesk.Revit.DB.XYZ allow = line.endPoint() - line.startPoint();
			allow.Normalize();
			if (Math.Abs(allow.X) > Math.Abs(allow.Y))
			{
				if (allow.X < 0)
				{
					allow *= -1;
				}
			}
			else if (allow.Y > 0)
			{
				allow *= -1;
			}
			Autodesk.Revit.DB.XYZ test = mid - line.startPoint();
			test.Normalize();
			// A positive Z means the midpoint lies left of allow; for a line from (10,0) to (0,0)
			// and midpoint (5,5), allow is (1,0), the cross product Z is positive and the result
			// is true.
			return allow.CrossProduct(test).Z > 0 ? true : false;
		}

		#region private
		/// <summary>
		/// Edges in chain order once order() has run; other methods read start and end points from
		/// it.
		/// </summary>
		private System.Collections.Generic.List<PragmaLine> mList;
		private int mFunction;
		private string mVlaktype;
		private string mSuskast;
		private string mMateriaal;
		/// <summary>
		/// mType, mModel and mKarakteristiek are -1 until parseFamilyName or a setter assigns them.
		/// </summary>
		private int mType;
		private int mModel;
		private int mKarakteristiek;
		private int mDraairichting;
		/// <summary>
		/// -1 means unknown, making size() fall back to the outline's bounding box.
		/// </summary>
		private double mXSize;
		private double mYSize;
		/// <summary>
		/// Null until set or until order() computes it with lowleft.
		/// </summary>
		private Autodesk.Revit.DB.XYZ mLowLeft;
		#endregion
	}
}
