/*
 * Finds floors, roofs, window frames, rooms and areas in the active Revit document that have no
 * measured value yet, and turns each into a DhMeetwaarde; it also turns a drawn line into a
 * measured polygon and runs interactive line placement. The search methods get their candidates
 * from ElementenVanFase and skip any element whose UniqueId already appears in the PAIDs of
 * meetResultaat.Meetwaarden. A new floor, roof or window is put alone in AddedElements and handed
 * to pakMeetwaardenOpOmTeVersturen. Rooms and areas are appended straight to meetResultaat, and
 * only VerwerkGeplaatsteRoomsEnAreas sends them with Verstuur. The shared fields mInhoud,
 * m_GemetenWaarde and meetResultaat carry geometry and results between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Architecture;

using DhGeometrie;
using DhBerichtenService;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;

using ExtensionMethods = ZenneZo.ExtensionMethods;
using Utils = DhRevitCommon.Utils;
using DBBTransaction = ZenneZo.DBBTransaction;
using LorsaLin;

namespace RevitDBBImport
{
	public partial class BCBMetenInRevit
	{
		/// <summary>
		/// Measures each floor of the phase that is not yet in meetResultaat and, when
		/// ZoekNieuwInSelectie is set, is in ActieveSelectie. Each new floor is sent on its own
		/// through pakMeetwaardenOpOmTeVersturen.
		/// </summary>
		public void ZoekNieuweVloeren(DhBerichtMeetVerzoekNaarCAD MetenBericht)
		{
			UIDocument m_Uidoc = UIApplication.ActiveUIDocument;
			if (m_Uidoc == null || !m_Uidoc.IsValidObject)
				return;

			Document doc = m_Uidoc.Document;
			ElementId faseID = null;
			// faseID starts null and is passed by ref, so ElementenVanFase can fill it in; an
			// empty or null result ends the search at once.
			IList<Element> eList = ElementenVanFase(doc, MeetElementTypes.Vloeren, ref faseID);

			if (eList == null || eList.Count <= 0)
				return;

			foreach (Element elem in eList)
			{
				// Only real Floor elements go on; anything else in the list is skipped.
				Floor eFloor = elem as Floor;
				if (elem == null || eFloor == null)
					continue;
				
				ElementId WallId = elem.Id;
				bool OpnemenInResultaat = true;
				// With ZoekNieuwInSelectie false every element of the phase counts; otherwise only
				// the ids in ActieveSelectie do.
				if (ZoekNieuwInSelectie != false)
					OpnemenInResultaat = ActieveSelectie.Contains(elem.Id);
				if (OpnemenInResultaat)
				{
					string PAID = elem.UniqueId;
					bool GevondenInMeetwaarde = false;
					// Linear scan over all PAIDs of all measured values; the flag stays true only
					// on an exact UniqueId match, because the break runs right after the match.
					// With no results or an empty UniqueId the element counts as new.
					if (meetResultaat != null && meetResultaat.Meetwaarden.Count > 0 && !string.IsNullOrEmpty(PAID))
					{
						foreach (DhBerichtenService.DhMeetwaarde meetWaarde in meetResultaat.Meetwaarden)
						{
							foreach (string paid in meetWaarde.PAIDs)
							{
								GevondenInMeetwaarde = (paid == PAID);
								if (GevondenInMeetwaarde)
									break;
							}
							if (GevondenInMeetwaarde)
								break;
						}
					}

					if (!GevondenInMeetwaarde)
					{
						// An exception while measuring or sending one floor is caught here, so the
						// loop moves on to the next floor.
						try
						{
							DhMeetwaarde meetwaarde = new DhMeetwaarde();
							bool MeetWaardeToegevoegd = AddFaceElement(doc, WallId, out meetwaarde);
							if (MeetWaardeToegevoegd)
							{
								// AddedElements is cleared each time, so
								// pakMeetwaardenOpOmTeVersturen sees just this one element and its
								// value.
								AddedElements.Clear();
								ElementMeetWaarde em = new ElementMeetWaarde()
								{
									elem = elem,
									meetwaarde = meetwaarde
								};
								AddedElements.Add(em);
								// The request takes the kind of measurement that AddFaceElement
								// chose (TekenVlakken) before it is packed for sending.
								MetenBericht.TeMetenWaarde = meetwaarde.TeMetenWaarde;
								pakMeetwaardenOpOmTeVersturen(MetenBericht, false);
							}
						}
						catch (Exception ex)
						{
							
							string message = ex.Message;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same flow as ZoekNieuweVloeren, but for the roofs of the phase.
		/// </summary>
		public void ZoekNieuweDaken(DhBerichtMeetVerzoekNaarCAD MetenBericht)
		{
			UIDocument m_Uidoc = UIApplication.ActiveUIDocument;
			if (m_Uidoc == null || !m_Uidoc.IsValidObject)
				return;

			Document doc = m_Uidoc.Document;
			ElementId faseID = null;
			IList<Element> eList = ElementenVanFase(doc, MeetElementTypes.Daken, ref faseID);

			if (eList == null || eList.Count <= 0)
				return;

			foreach (Element elem in eList)
			{
				// There is no type check here: every non-null element ElementenVanFase returns for
				// Daken goes to AddFaceElement.
				if (elem == null)
					continue;
				
				ElementId WallId = elem.Id;
				bool OpnemenInResultaat = true;
				if (ZoekNieuwInSelectie != false)
					OpnemenInResultaat = ActieveSelectie.Contains(elem.Id);
				if (OpnemenInResultaat)
				{
					string PAID = elem.UniqueId;
					bool GevondenInMeetwaarde = false;
					if (meetResultaat != null && meetResultaat.Meetwaarden.Count > 0 && !string.IsNullOrEmpty(PAID))
					{
						foreach (DhBerichtenService.DhMeetwaarde meetWaarde in meetResultaat.Meetwaarden)
						{
							foreach (string paid in meetWaarde.PAIDs)
							{
								GevondenInMeetwaarde = (paid == PAID);
								if (GevondenInMeetwaarde)
									break;
							}
							if (GevondenInMeetwaarde)
								break;
						}
					}

					if (!GevondenInMeetwaarde)
					{
						try
						{
							DhMeetwaarde meetwaarde = new DhMeetwaarde();
							bool MeetWaardeToegevoegd = AddFaceElement(doc, WallId, out meetwaarde);
							if (MeetWaardeToegevoegd)
							{
								AddedElements.Clear();
								ElementMeetWaarde em = new ElementMeetWaarde()
								{
									elem = elem,
									meetwaarde = meetwaarde
								};
								AddedElements.Add(em);
								MetenBericht.TeMetenWaarde = meetwaarde.TeMetenWaarde;
								pakMeetwaardenOpOmTeVersturen(MetenBericht, false);
							}
						}
						catch (Exception ex)
						{
							
							string message = ex.Message;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Measures the window frames of the phase that are not yet in meetResultaat, keeping
		/// interior ones, exterior ones or both as the two flags say.
		/// </summary>
		public void ZoekNieuweKozijnen(DhBerichtMeetVerzoekNaarCAD MetenBericht, bool interieur, bool exterieur)
		{
			UIDocument m_Uidoc = UIApplication.ActiveUIDocument;
			if (m_Uidoc == null || !m_Uidoc.IsValidObject)
				return;

			// With both flags false nothing can pass the filter, so the method returns before it
			// queries the document.
			if (!interieur && !exterieur)
				return;

			Document doc = m_Uidoc.Document;
			ElementId faseID = null;
			IList<Element> eList = null;
			
				eList = ElementenVanFase(doc, MeetElementTypes.Kozijnen, ref faseID);

			if (eList == null || eList.Count <= 0)
				return;

			foreach (Element elem in eList)
			{
				if (elem == null)
					continue;

				// The interior/exterior filter runs only when exactly one flag is false; with both
				// true every frame passes.
				if (!interieur || !exterieur)
				{
					bool InterieurExterieur = false;
					// The element may be a type or an instance; for an instance its Symbol is
					// used, and an element that gives no valid type is skipped.
					FamilySymbol fs = elem as FamilySymbol;
					if (fs == null)
					{
						FamilyInstance fi = elem as FamilyInstance;
						if (fi != null && fi.IsValidObject)
							fs = fi.Symbol;
					}
					if (fs == null || !fs.IsValidObject)
						continue;

					// The type's UNIFORMAT_CODE is tried first. Any code of two or more characters
					// counts as classified, and then the family-name rule below does not apply.
					Parameter par = fs.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
					if (par != null && par.HasValue)
					{
						string catCode = par.AsString();
						if (!string.IsNullOrEmpty(catCode) && catCode.Length > 1)
							InterieurExterieur = true;
						if (InterieurExterieur)
						{
							// A code starting with "32" is dropped when interior is not wanted;
							// one starting with "30" or "31" is dropped when exterior is not
							// wanted. Other classified codes always pass.
							bool islgbouw = catCode.StartsWith("32");
							if ((!interieur && islgbouw) || (!exterieur && (catCode.StartsWith("30") || catCode.StartsWith("31"))))
								continue;
						}
					}
					// Fallback for unclassified types whose family name starts with "NLRS": the
					// part from the first underscore on decides.
					if (!InterieurExterieur && fs != null && fs.IsValidObject && fs.FamilyName.StartsWith("NLRS"))
					{
						string FamName = fs.FamilyName;
						int ind_ = FamName.IndexOf("_");
						if (ind_ > 3 && FamName.Length > 5)
						{
							// Remove(0, ind_) keeps the underscore, so for "NLRS_32abc" (ind_ = 4)
							// FamName becomes "_32abc" and counts as "_32". Any other suffix
							// counts as the other group.
							FamName = FamName.Remove(0, ind_);
							bool islgbouw = FamName.StartsWith("_32");
							if ((!interieur && islgbouw) || (!exterieur && !islgbouw))
								continue;
						}
					}
				}

				ElementId WallId = elem.Id;
				bool OpnemenInResultaat = true;
				if (ZoekNieuwInSelectie != false)
					OpnemenInResultaat = ActieveSelectie.Contains(elem.Id);
				if (OpnemenInResultaat)
				{
					string PAID = elem.UniqueId;
					bool toegevoegd = false;
					if (meetResultaat != null && meetResultaat.Meetwaarden.Count > 0 && !string.IsNullOrEmpty(PAID))
					{
						foreach (DhBerichtenService.DhMeetwaarde meetWaarde in meetResultaat.Meetwaarden)
						{
							foreach (string paid in meetWaarde.PAIDs)
							{
								toegevoegd = (paid == PAID);
								if (toegevoegd)
									break;
							}
							if (toegevoegd)
								break;
						}
					}

					if (!toegevoegd)
					{
						// Unlike the floor and roof search there is no try/catch here; AddWindow
						// catches its own exceptions and returns false.
						DhMeetwaarde meetwaarde = new DhMeetwaarde();
						bool MeetWaardeToegevoegd = AddWindow(doc, WallId, out meetwaarde);
						if (MeetWaardeToegevoegd)
						{
							AddedElements.Clear();
							ElementMeetWaarde em = new ElementMeetWaarde()
							{
								elem = elem,
								meetwaarde = meetwaarde
							};
							AddedElements.Add(em);
							MetenBericht.TeMetenWaarde = meetwaarde.TeMetenWaarde;
							pakMeetwaardenOpOmTeVersturen(MetenBericht, false);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds a DhMeetwaarde for one window element and returns true when measurement data was
		/// found. On success its TeMetenWaarde becomes TekenPC. It sets no PAIDs and does not add
		/// the value to meetResultaat; callers do that through AddedElements.
		/// </summary>
		public bool AddWindow(Document doc, ElementId windowId, out DhMeetwaarde meetWaarde, string naam="")
		{
			meetWaarde = null;
			bool windowAdded = false;
			// meetWaarde stays null on these early returns; after this point it is always a new
			// object, even when false is returned.
			if (doc == null || !doc.IsValidObject || windowId == null)
				return windowAdded;
			
			string Bestandsnaam = doc.PathName;
			
			// The document path is written into meetResultaat before any check on the element, so
			// it is set even when no window is found.
			meetResultaat.Bestandsnaam = Bestandsnaam;
			
			meetWaarde = new DhBerichtenService.DhMeetwaarde();
			if (!string.IsNullOrEmpty(naam))
				meetWaarde.Naam = naam;
			try
			{
				Element omhullend = doc.GetElement(windowId);
				if (omhullend == null || !omhullend.IsValidObject)
					return windowAdded;
				// Only elements the WindowElementFilter allows go on; the cast to FamilyInstance
				// that follows relies on this.
				WindowElementFilter filter = new WindowElementFilter();
				if (!filter.AllowElement(omhullend))
					return windowAdded;
				FamilyInstance fi = omhullend as FamilyInstance;
				// kozijnMeetData is tried first; only when it gives null is the XML built by
				// DhRvRevitToDhg.KozijnAlsXML (the outline it outputs is not used).
				XmlDocument xmlMeetDatum = kozijnMeetData(fi);
				if (xmlMeetDatum == null)
				{
					DhGePolygoon hartlijn = null;
					xmlMeetDatum = DhRvRevitToDhg.KozijnAlsXML(doc, fi, out hartlijn);
				}
				// This branch is taken only when the freshly created meetWaarde already has
				// TeMetenWaarde set to Richtingen. The direction points become a polyline in
				// mInhoud, and its length is the measured value.
				if (meetWaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Richtingen)
				{
					double hoogte = 0;
					List<DhGePunt> hoekpunten = DhRvRevitToDhg.GeefRichtingPuntenVanKozijn(doc, fi, out hoogte).ToList();
					DhGePolylijn pl = new DhGePolylijn(hoekpunten);
					DhGe1DElement ge1d = new DhGe1DElement(pl);
					// The layer name carries the height from GeefRichtingPuntenVanKozijn, for
					// example "wd=2.1" when hoogte is 2.1.
					ge1d.Laag.Naam = "wd=" + hoogte.ToString();
					mInhoud.Container.Model2D5.Add(ge1d);
					m_GemetenWaarde = pl.Lengte();
					windowAdded = true;
				}
				else if (xmlMeetDatum != null)
				{
					// Otherwise the measured value is the whole XML text; with no XML at all,
					// windowAdded stays false.
					m_GemetenWaardeAlsString = xmlMeetDatum.OuterXml;
					windowAdded = true;
				}
				try
				{
					string WUID = string.Empty;
					Parameter paramWuid = null;
					string logEntry = string.Empty;
					string bronId   = string.Empty;
					FamilyInstance FI = omhullend as FamilyInstance;
					// The WUID is read from the id data stored on the window's family. A failure
					// in this lookup is ignored and does not change windowAdded.
					DhIdData.GeefStoredIdData(doc, FI.Symbol.Family, out logEntry, out WUID, out bronId);
					if (string.IsNullOrEmpty(WUID))
					{
						//Fallback om te kijken of er een xsr parameter met BCB WUID aanwezig is
						paramWuid = Utils.BCBLookupParameter(FI.Symbol, "BCB WUID");
						if (paramWuid != null)
							WUID = paramWuid.AsString();
					}
					if (!string.IsNullOrEmpty(WUID))
					{
						meetWaarde.WUID = WUID;
					}
				}
				catch (Exception ex)
				{
				}
			}
			catch (Exception ex)
			{
				string ExMessage = ex.Message;
				
				windowAdded = false;
			}
			// TekenPC overwrites whatever kind was set before, so callers copy this kind into the
			// request.
			if (windowAdded)
				meetWaarde.TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.TekenPC;
			return windowAdded;
		}

		/// <summary>
		/// Measures the rooms and/or areas of the phase whose UniqueId is not yet in meetResultaat.
		/// AddRoomOrArea appends new ones straight to meetResultaat.Meetwaarden; nothing is sent
		/// here.
		/// </summary>
		public void ZoekNieuweRoomsEnAreas(DhBerichtMeetVerzoekNaarCAD MetenBericht, bool ZoekRooms, bool ZoekAreas)
		{
			UIDocument m_Uidoc = UIApplication.ActiveUIDocument;
			if (m_Uidoc == null || !m_Uidoc.IsValidObject)
				return;

			Document doc = m_Uidoc.Document;
			
			// The same faseID goes by ref into both ElementenVanFase calls, so the area search
			// receives whatever the room search stored in it.
			ElementId faseID = null;
			
			bool eersteVanNieuwteKeer = false;
			
			if (ZoekRooms)
			{
				IList<Element> eList = ElementenVanFase(doc, MeetElementTypes.Ruimtes, ref faseID);

				if (eList != null && eList.Count > 0)
				{
					foreach (Element elem in eList)
					{
						if (elem == null)
							continue;
						ElementId roomId = elem.Id;
						bool OpnemenInResultaat = true;
						if (ZoekNieuwInSelectie != false)
							OpnemenInResultaat = ActieveSelectie.Contains(roomId);
						if (OpnemenInResultaat)
						{
							string PAID = elem.UniqueId;
							bool GevondenInMeetwaarde = false;
							if (meetResultaat != null && meetResultaat.Meetwaarden.Count > 0 && !string.IsNullOrEmpty(PAID))
							{
								foreach (DhBerichtenService.DhMeetwaarde meetWaarde in meetResultaat.Meetwaarden)
								{
									foreach (string paid in meetWaarde.PAIDs)
									{
										GevondenInMeetwaarde = (paid == PAID);
										if (GevondenInMeetwaarde)
											break;
									}
									if (GevondenInMeetwaarde)
										break;
								}
							}

							if (!GevondenInMeetwaarde)
							{
								// AddRoomOrArea records the element's UniqueId in PAIDs, so a
								// later search skips it.
								bool nieuwToegevoegd = AddRoomOrArea(doc, roomId);
								if (nieuwToegevoegd)
									eersteVanNieuwteKeer = true;
							}
						}
					}
				}

			}
			if (ZoekAreas)
			{
				IList<Element> eList = ElementenVanFase(doc, MeetElementTypes.Gebieden, ref faseID);

				if (eList != null && eList.Count > 0)
				{
					foreach (Element elem in eList)
					{
						if (elem == null)
							continue;
						ElementId areaId = elem.Id;
						bool OpnemenInResultaat = true;
						if (ZoekNieuwInSelectie != false)
							OpnemenInResultaat = ActieveSelectie.Contains(areaId);
						if (OpnemenInResultaat)
						{
							string PAID = elem.UniqueId;
							bool GevondenInMeetwaarde = false;
							if (meetResultaat != null && meetResultaat.Meetwaarden.Count > 0 && !string.IsNullOrEmpty(PAID))
							{
								foreach (DhBerichtenService.DhMeetwaarde meetWaarde in meetResultaat.Meetwaarden)
								{
									foreach (string paid in meetWaarde.PAIDs)
									{
										GevondenInMeetwaarde = (paid == PAID);
										if (GevondenInMeetwaarde)
											break;
									}
									if (GevondenInMeetwaarde)
										break;
								}
							}

							if (!GevondenInMeetwaarde)
							{
								bool nieuwToegevoegd = AddRoomOrArea(doc, areaId);
								if (nieuwToegevoegd)
									eersteVanNieuwteKeer = true;
							}
						}
					}
				}

			}
		}
		
		/// <summary>
		/// Adds the given rooms or areas under the name Tag and sends meetResultaat once if at
		/// least one was added. An empty list sends nothing.
		/// </summary>
		public void VerwerkGeplaatsteRoomsEnAreas(List<ElementId> geplaatsteRooms, string Tag)
		{
			Document doc = UIApplication.ActiveUIDocument.Document;
			
			bool geplaatst = false;

			if (geplaatsteRooms.Count > 0)
			{
				foreach (ElementId elemId in geplaatsteRooms)
				{
					bool nieuwToegevoegd = AddRoomOrArea(doc, elemId, Tag);
					if (nieuwToegevoegd)
						geplaatst = true;
				}
				if (geplaatst)
				{
					// The result is marked Ok and sent only once, after all ids are processed, not
					// once per element.
					meetResultaat.MetenGelukt = DhBerichtMeetResultaatNaarDBB.eMetingGelukt.Ok;
					meetResultaat.Verstuur();
				}
			}
		}

		/// <summary>
		/// Builds a surface measurement for a wall, floor, roof, filled region or spatial element.
		/// Returns true only when at least one non-null 2D element was put into mInhoud, and then
		/// sets TekenVlakken.
		/// </summary>
		public bool AddFaceElement(Document doc, ElementId wallId, out DhMeetwaarde meetWaarde)
		{
			meetWaarde = null;
			if (doc == null || !doc.IsValidObject || wallId == null)
				return false;
			Element omhullend = doc.GetElement(wallId);
			if (omhullend == null || !omhullend.IsValidObject)
				return false;
			bool faceAdded = false;

			// mInhoud is replaced here, so geometry from an earlier call is not carried into this
			// value.
			mInhoud = new DhGeInhoud();

			if (omhullend is SpatialElement || omhullend is Wall || omhullend is Floor || omhullend is RoofBase || omhullend is FilledRegion)
			{
				// OppervlakteGeometrie is asked for the element's surfaces; a null result ends the
				// method with meetWaarde still null.
				IEnumerable<DhGe2DElement> vlakElementen = OppervlakteGeometrie(omhullend, true);
				if (vlakElementen == null)
					return false;
				foreach (DhGe2DElement ge2d in vlakElementen)
				{
					if (ge2d == null)
						continue;
					mInhoud.Container.Model2D5.Add(ge2d);
					faceAdded = true;
				}
			}

			Element elemType = null;
			if (doc != null && doc.IsValidObject)
			{
				// The type element is used for the description fallback and for the function
				// parameter in GeefSchilCode.
				ElementId typeId = omhullend.GetTypeId();
				elemType = doc.GetElement(typeId);
			}

			string s_element_naam = omhullend.Name;
			// FamilyNameOpbouw splits the element name into a description and a hash code; if the
			// hash is in the description it is removed and the rest is trimmed.
			converteer.FamilyNameOpbouw naamOpbouw = new converteer.FamilyNameOpbouw()
			{
				FamilyName = s_element_naam
			};
			string hashCode = naamOpbouw.HashCode;
			s_element_naam = naamOpbouw.Omschrijving;
			// Name fallbacks in order: cleaned description, then the type's model description,
			// then the raw element name.
			if (!string.IsNullOrEmpty(hashCode) && !string.IsNullOrEmpty(s_element_naam) && s_element_naam.Contains(hashCode))
				s_element_naam = s_element_naam.Replace(hashCode, string.Empty).Trim();
			if (string.IsNullOrEmpty(s_element_naam))
			{
				Parameter parOmschrijving = elemType.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION);
				if (parOmschrijving != null && parOmschrijving.HasValue)
					s_element_naam = parOmschrijving.AsString();
			}
			if (string.IsNullOrEmpty(s_element_naam))
				s_element_naam = omhullend.Name;

			// The shell code is put in front of the name, for example "vbu;" + name for a floor
			// whose type function is not 0.
			s_element_naam = GeefSchilCode(omhullend, elemType, s_element_naam) + s_element_naam;

			meetResultaat.Bestandsnaam = doc.PathName;

			meetWaarde = new DhBerichtenService.DhMeetwaarde();
			if (!string.IsNullOrEmpty(s_element_naam))
				meetWaarde.Naam = s_element_naam;

			// The value refers to the mInhoud object created in this call.
			meetWaarde.Inhoud = mInhoud;

			if (faceAdded)
				meetWaarde.TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.TekenVlakken;
			return faceAdded;
		}

		/// <summary>
		/// Builds a volume measurement for a room or area and, on success, adds it to
		/// meetResultaat.Meetwaarden with TekenVerticaleVlakken. When Tag is given, the element is
		/// first renamed to Tag inside its own transaction.
		/// </summary>
		public bool AddRoomOrArea(Document doc, ElementId roomId, string Tag = "")
		{
			if (doc == null || !doc.IsValidObject)
				return false;
			Element omhullend = doc.GetElement(roomId);
			if (omhullend == null || !omhullend.IsValidObject)
				return false;
			bool roomAdded = false;
			
			Autodesk.Revit.DB.Architecture.Room room = omhullend as Autodesk.Revit.DB.Architecture.Room;
			Autodesk.Revit.DB.Area area = omhullend as Autodesk.Revit.DB.Area;
			// The rename is committed only if Start reported success.
			if (!string.IsNullOrEmpty(Tag))
			{
				string transactieNaam = "BCB: Wijzig ruimtenaam";
				DBBTransaction.Create(doc, transactieNaam);
				bool transactieGestart = DBBTransaction.Start("");
				if (room != null)
				{
					room.Name = Tag;
				}
				else if (area != null)
				{
					area.Name = Tag;
				}
				if (transactieGestart)
					DBBTransaction.Commit(null);
			}

			// A given Tag becomes the measurement name as it is, with no room code. Without a Tag
			// the name is the room code plus the room name; for an area, the ROOM_NAME parameter
			// is used when it has a value.
			string s_element_naam = Tag;
			string ruimteCode = string.Empty;
			if (string.IsNullOrEmpty(s_element_naam))
			{
				if (room != null)
				{
					s_element_naam = room.Name;
					ruimteCode = GeefRuimteCode(s_element_naam);
					s_element_naam = ruimteCode + s_element_naam;
				}
				else if (area != null)
				{
					s_element_naam = area.Name;
					Parameter parAreaNaam = area.get_Parameter(BuiltInParameter.ROOM_NAME);
					if (parAreaNaam != null && parAreaNaam.HasValue)
						s_element_naam = parAreaNaam.AsString();
					ruimteCode = GeefRuimteCode(s_element_naam);
					s_element_naam = ruimteCode + s_element_naam;
				}
			}

			mInhoud = new DhGeInhoud();
			
			// Only a Room or an Area gives geometry; any other spatial element leaves roomAdded
			// false. VolumeGeometrie also writes the measured value into m_GemetenWaarde through
			// ref.
			if (omhullend is Room || omhullend is SpatialElement || omhullend is Area)
			{
				if (room != null)
				{
					IEnumerable<DhGe3DExtrusie> volumeElementen = DhRvRevitToDhg.VolumeGeometrie(omhullend as SpatialElement, ref m_GemetenWaarde);
					foreach (DhGe3DExtrusie ge3d in volumeElementen)
					{
						mInhoud.Container.Model2D5.Add(ge3d);
						roomAdded = true;
					}
				}
				else if (area != null)
				{
					double offset = 0;
					// The offset is non-zero only for areas whose name maps to "vbg;". With a Tag,
					// ruimteCode stays empty, so there is no offset.
					if (ruimteCode.ToLower() == "vbg;")
					{
						offset = Utils.MToF(2600);
					}
					IEnumerable<DhGe3DExtrusie> volumeElementen = DhRvRevitToDhg.VolumeGeometrie(omhullend as SpatialElement, ref m_GemetenWaarde, offset);
					foreach (DhGe3DExtrusie ge3d in volumeElementen)
					{
						mInhoud.Container.Model2D5.Add(ge3d);
						roomAdded = true;
					}
				}
			}
			
			string Bestandsnaam = doc.PathName;
			
			meetResultaat.Bestandsnaam = Bestandsnaam;
			
			DhMeetwaarde meetwaarde = new DhBerichtenService.DhMeetwaarde();
			if (!string.IsNullOrEmpty(s_element_naam))
				meetwaarde.Naam = s_element_naam;
			// Storing the UniqueId in PAIDs is what the duplicate scans in the search methods
			// match against.
			if (omhullend != null)
				meetwaarde.PAIDs = new List<string>{omhullend.UniqueId};
			
			meetwaarde.Inhoud = mInhoud;
			
			try
			{
				string WUID = string.Empty;
				Parameter paramWuid = null;
				string logEntry = string.Empty;
				string bronId   = string.Empty;
				IDictionary<int, string> adreslijn = null;
				// Same WUID lookup as in AddWindow, but read from the room or area itself, with
				// the "BCB WUID" parameter as fallback. Errors here are ignored.
				DhRevitDBBCommon.DhIdData.GeefStoredIdData(doc, omhullend, out logEntry, out WUID, out bronId, out adreslijn);
				if (string.IsNullOrEmpty(WUID))
				{
					//Fallback om te kijken of er een xsr parameter met BCB WUID aanwezig is
					paramWuid = Utils.BCBLookupParameter(omhullend, "BCB WUID");
					if (paramWuid != null)
						WUID = paramWuid.AsString();
				}
				if (!string.IsNullOrEmpty(WUID))
				{
					meetwaarde.WUID = WUID;
				}
			}
			catch (Exception ex)
			{
				
			}
			
			// Only a value with geometry is added to the results; otherwise it is thrown away and
			// false is returned.
			if (roomAdded)
			{
				
				meetwaarde.TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.TekenVerticaleVlakken;
				meetResultaat.Meetwaarden.Add(meetwaarde);
			}
			return roomAdded;
		}
		
		/// <summary>
		/// Maps a room name to a short code with ";" appended, or to an empty string when nothing
		/// matches. The name is trimmed and lower-cased first.
		/// </summary>
		private string GeefRuimteCode(string naam)
		{
			string ruimteCode = string.Empty;
			if (string.IsNullOrEmpty(naam))
				return ruimteCode;
			
			naam = naam.Trim().ToLower();
			
			// The first matching branch wins, so order matters. "Meterkast" gives "mtr;" even
			// though it also contains "kast", and "Badkamer 2" gives "bdr;", so the "bkt" branch
			// only catches names starting with "bkt".
			if (naam.StartsWith("rsg") || naam.Equals("rg") || naam.Contains("restgebied"))
				ruimteCode = "rsg";
			else if (naam.StartsWith("vbr") || naam.Equals("vr") || naam.StartsWith("verblijfsr") || naam.StartsWith("kamer") || naam.Contains("woonkamer") || naam.Contains("keuken") || naam.Contains("slaapkamer") || naam.Contains("slpk") || naam.Contains("room"))
				ruimteCode = "vbr";
			else if (naam.StartsWith("obr") || naam.Contains("onbenoemde ruimte"))
				ruimteCode = "obr";
			else if (naam.StartsWith("tlr") || naam.Contains("toilet") || naam.StartsWith("wc"))
				ruimteCode = "tlr";
			else if (naam.StartsWith("bdr") || naam.Contains("badruimte") || naam.Contains("badkamer"))
				ruimteCode = "bdr";
			else if (naam.StartsWith("bkt") || naam.Contains("badkamer"))
				ruimteCode = "bkt";
			else if (naam.StartsWith("tnr") || naam.Contains("technische ruimte"))
				ruimteCode = "tnr";
			else if (naam.StartsWith("mtr") || naam.Contains("meterruimte") || naam.Contains("meterkast") || naam.StartsWith("mk"))
				ruimteCode = "mtr";
			else if (naam.StartsWith("bub") || naam.Contains("berging") || naam.Contains("kast"))
				ruimteCode = "bub";
			else if (naam.StartsWith("ovr"))
				ruimteCode = "ovr";
			else if (naam.StartsWith("vkr") || naam.Contains("gang") || naam.Contains("overloop") || naam.Contains("hal") || naam.Contains("entree"))
				ruimteCode = "vkr";
			else if (naam.StartsWith("krr") || naam.Contains("kruipruimte") || naam.StartsWith("kr"))
				ruimteCode = "krr";
			else if (naam.StartsWith("bvo") || naam.Contains("bruto vloeroppervlak"))
				ruimteCode = "bvo";
			else if (naam.StartsWith("vbg") || naam.EndsWith("vbg") || naam.StartsWith("vg") || naam.EndsWith("vg") || naam.Equals("vg") || naam.Contains("verblijfsg"))
				ruimteCode = "vbg";
			else if (naam.StartsWith("gbo") || naam.Equals("go") || naam.Contains("gebruiksoppervlakte"))
				ruimteCode = "gbo";
			else if (naam.StartsWith("gfw") || naam.Equals("gf") || naam.Contains("woning"))
				ruimteCode = "gfw";
			// The ";" separates the code from the name it is put in front of, as in
			// "vbr;Woonkamer".
			if (!string.IsNullOrEmpty(ruimteCode))
				ruimteCode = ruimteCode + ";";
			return ruimteCode;
		}
		
		/// <summary>
		/// Gives a shell code with ";" for a wall, floor or roof, based on its kind, its name and
		/// its type's FUNCTION_PARAM; otherwise returns an empty string. An empty name or an
		/// invalid element gives an empty code.
		/// </summary>
		private string GeefSchilCode(Element elem, Element elemtype, string naam)
		{
			string schilcode = string.Empty;
			if (string.IsNullOrEmpty(naam) || elem == null || !elem.IsValidObject)
				return schilcode;
			// With no type given, the type is looked up in the active document.
			if (elemtype == null)
			{
				ElementId elemTypeId = elem.GetTypeId();
				if (UIApplication.ActiveUIDocument != null && UIApplication.ActiveUIDocument.Document != null && UIApplication.ActiveUIDocument.Document.IsValidObject)
					elemtype = UIApplication.ActiveUIDocument.Document.GetElement(elemTypeId);
			}

			naam = naam.Trim().ToLower();
			
			Wall wall = elem as Wall;
			Floor vloer = elem as Floor;
			RoofBase dak = elem as RoofBase;
			
			Parameter structureelPar = null;
			bool structureelBinnenop = true;
			// Only a FUNCTION_PARAM value of 0 clears the flag; a type without the parameter keeps
			// the default true.
			if (elemtype != null && elemtype.IsValidObject)
			{
				structureelPar = elemtype.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
				if (structureelPar != null && structureelPar.AsInteger() == 0)
					structureelBinnenop = false;
			}
			
			// Every wall ends in one of the first two branches: "wbu;" when the flag is set,
			// "wbi;" when it is not. A name containing "spouwmuur" or "binnenwand" also selects
			// these branches for elements that are not walls.
			if ((wall != null || naam.Contains("spouwmuur")) && structureelBinnenop)
			{
				schilcode = "wbu";
			}
			else if ((wall != null || naam.Contains("binnenwand")) && !structureelBinnenop)
			{
				schilcode = "wbi";
			}
			else if (vloer != null && naam.Contains("begane"))
			{
				schilcode = "bgv";
			}
			else if (vloer != null && structureelBinnenop)
			{
				schilcode = "vbu";
			}
			else if (vloer != null && !structureelBinnenop)
			{
				schilcode = "vbi";
			}
			else if (dak != null && structureelBinnenop)
			{
				schilcode = "dbi";
			}
			
			if (!string.IsNullOrEmpty(schilcode))
				schilcode = schilcode + ";";
			
			return schilcode;
		}
		
		/// <summary>
		/// Turns the line just drawn by tekenEnMeetEenPolylijn into a closed polygon and stores its
		/// area as the measured value. It relies on the last item in Model2D5 being a
		/// DhGe1DElement.
		/// </summary>
		public Result tekenEnMeetEenPolygoon()
		{
			Result resPl = this.tekenEnMeetEenPolylijn();
			
			DhGeElement lastline = mInhoud.Container.Model2D5.Last as DhGe1DElement;
			
			DhGePolylijn pl = (lastline as DhGe1DElement).Polylijn;
			
			// The polyline is closed only when the first and last of AddedPoints differ, so an
			// already closed line is not closed twice.
			if (AddedPoints.Count > 0 && !ExtensionMethods.EqualsPoint(AddedPoints.Last(), AddedPoints.First()))
			{
				pl.Sluit();
			}
			
			DhGePolygoon pg = new DhGePolygoon(pl);
			
			// The model is cleared, so only the polygon surface stays in mInhoud.
			mInhoud.Container.Model2D5.Clear();
			
			mInhoud.Container.Model2D5.Add(new DhGe2DElement(new DhGeOppervlak(pg)));
			
			// m_GemetenWaarde now holds the area instead of the line length; the result of the
			// line drawing is passed back unchanged.
			m_GemetenWaarde = pg.Oppervlakte();
			
			return resPl;
		}
		
		/// <summary>
		/// Makes a sketch plane through the active view's origin, perpendicular to its view
		/// direction, and sets it on the active view inside a transaction.
		/// </summary>
		private void SetActiveWorkPlane()
		{
			if (UIApplication == null || !UIApplication.IsValidObject)
				return;
			UIDocument m_Uidoc = UIApplication.ActiveUIDocument;
			Document doc = m_Uidoc.Document;
			if (doc == null || !doc.IsValidObject)
				return;
			
			String transactieNaam = "BCB: Zet werkvlak";
			DBBTransaction.Create(doc, transactieNaam);
			bool transactieGestart = DBBTransaction.Start(transactieNaam);
			transactieGestart = DBBTransaction.Start("");

			Plane plan = Plane.CreateByNormalAndOrigin(m_Uidoc.ActiveView.ViewDirection, m_Uidoc.ActiveView.Origin);
			
			SketchPlane sp = RevitVersieOndersteuning.createSketchPlane(doc, plan);
			
			m_Uidoc.ActiveView.SketchPlane = sp;
			
			DBBTransaction.Commit();
		}

		/// <summary>
		/// Runs the interactive placement of a "meetlijn". Placed lines go to
		/// VerwerkGeplaatsteLines, and document changes go to OnDocumentChanged while placement
		/// runs. It always returns Succeeded.
		/// </summary>
		public Result tekenEnMeetEenPolylijnNieuw()
		{
			UIApplication uiApp = UIApplication;
			UIDocument uidoc = UIApplication.ActiveUIDocument;
			Document doc = uidoc.Document;

			// The handler is attached before PlaatsLijn and removed after it returns, so only
			// changes made during this call reach OnDocumentChanged.
			uidoc.Application.Application.DocumentChanged += OnDocumentChanged;
			PlaatsInstantieUtils.VerwerkInstantiesDelegate backupMethod = new PlaatsInstantieUtils.VerwerkInstantiesDelegate(VerwerkGeplaatsteLines);

			List<ElementMeetWaarde> elementenDieWaardenKrijgen = AddedElements;
			lijnUI.PlaatsLijn(uiApp, "meetlijn", backupMethod);

			uidoc.Application.Application.DocumentChanged -= OnDocumentChanged;


			return Result.Succeeded;
		}
	}
}
