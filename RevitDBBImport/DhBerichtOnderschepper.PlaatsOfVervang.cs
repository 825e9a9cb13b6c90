/*
 * Replaces or places family types in a Revit model and carries parameter values across the swap.
 * PlaatsOfVervang drives the flow. For each selected element it captures instance parameters and,
 * for window or door targets, a cached set of type parameters; VervangInstantieFamilySymbool then
 * swaps the symbol in one transaction, re-centres the element and writes the captured values back
 * in further transactions. An empty selection, or a retry chosen in the error dialog, posts an
 * interactive placement request instead. The static KozijnTypeParameters cache is shared between
 * calls and cleared once type values have been committed; the remaining methods manage
 * DocumentChanged subscriptions and purge a family symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using ZenneZo;
using DhRevitDBBCommon.Family;
using Floor = Autodesk.Revit.DB.Floor;
using View = Autodesk.Revit.DB.View;

namespace RevitDBBImport
{
	public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cache of window/door type parameter values, filled by GeefKozijnTypeParameters and
		/// reused by PlaatsOfVervang across selected elements until a type-parameter transaction
		/// has committed.
		/// </summary>
		public static Dictionary<string, object> KozijnTypeParameters
		{
			get { return m_KozijnTypeParameters; }
			private set { m_KozijnTypeParameters = value; }
		}

		/// <summary>
		/// Reads a fixed list of window/door type parameters from the symbol of the instance
		/// SourceId and returns name-to-value pairs, also storing them in KozijnTypeParameters.
		/// Returns null for an invalid document without touching the cache. When SourceId is not a
		/// valid family instance, or its symbol has none of the listed names, it returns and caches
		/// an empty dictionary.
		/// </summary>
		public static Dictionary<string, object> GeefKozijnTypeParameters(Document doc, ElementId SourceId)
		{
			if (doc == null || !doc.IsValidObject)
			{
				return null;
			}
			Dictionary<string, object> retParam = new Dictionary<string, object>();

			FamilyInstance fi = doc.GetElement(SourceId) as FamilyInstance;
			if (fi != null && fi.IsValidObject)
			{
				// Semicolon-separated names; the trailing separator yields an empty entry that the
				// loop below skips.
				string typeInstParams = "LateiType;RaamDorpelType;RollaagType;VensterbankType;KantplankType;SparingBiRe;SparingBiLi;SparingBiOn;SparingBiBo;SparingBuRe;SparingBuLi;SparingBuOn;SparingBuBo;" +
				 "PositieBuitenLatei;PositieRaamdorpelTotKozijn;PositieVensterbankOnderkantKozijn;PositieRaamdorpelOnderKozijn;PositieSpouwlatOnder;PositieVensterbankTotKozijn;" +
				 "DikteHoekstijl;DikteHoekwand;HoekOffsetRollaag;HoekOffsetBuitenLatei;HoekOffsetRaamdorpel;HoekOffsetVensterbank;HoekaansluitingLinks;HoekaansluitingRechts;" +
				 "KozijnMaat;OpleglengteBuitenLatei;OffsetOpeningBi;OffsetOpeningBu;";
				string[] typeInstParamsArr = typeInstParams.Split(';');
				if (typeInstParamsArr.Count() < 1)
					return null;

				bool createBCBConformParameterNaamMetUnderstores = false;
				// Every name whose underscore form differs is appended, so parameters match
				// whether the family uses the plain or the underscore spelling. Appending after
				// the trailing ';' adds an empty entry, which matches no parameter name.
				foreach (string s in typeInstParamsArr)
				{
					if (!string.IsNullOrEmpty(s))
					{
						string parmNaamMetUnderscores = Utils.ParameterNaamMetUnderscores(s.Trim());
						if (!parmNaamMetUnderscores.Equals(s))
						{
							typeInstParams = typeInstParams + ";" + parmNaamMetUnderscores;
							createBCBConformParameterNaamMetUnderstores = true;
						}
					}
				}
				if (createBCBConformParameterNaamMetUnderstores)
				{
					// Re-split only when names were added, so the lookup array includes the
					// underscore variants.
					typeInstParamsArr = typeInstParams.Split(';');
				}
				List<string> bestaandeParams = new List<string>();

				FamilySymbol fs = fi.Symbol;
				if (fs != null && fs.IsValidObject)
				{
					// Names are collected first. Values are read from the type, not the instance,
					// so they describe the symbol that is about to be replaced.
					foreach (Parameter par in fs.Parameters)
					{
						string pnaam = par.Definition.Name;
						if (typeInstParamsArr.Contains(pnaam))
						{
							bestaandeParams.Add(par.Definition.Name);
						}
					}

					foreach (string paramName in bestaandeParams)
					{
						object waarde = null;
						Parameter fiPar = fs.get_Parameter(paramName);
						if (fiPar != null)
						{
							// Values are boxed by storage type and doubles stay in Revit internal
							// units. A parameter with another storage type is stored with a null
							// value. ContainsKey guards against a name that appears twice.
							if (fiPar.StorageType == StorageType.Double)
							{
								waarde = fiPar.AsDouble();
							}
							else if (fiPar.StorageType == StorageType.String)
							{
								waarde = fiPar.AsString();
							}
							else if (fiPar.StorageType == StorageType.Integer)
							{
								waarde = fiPar.AsInteger();
							}
							else if (fiPar.StorageType == StorageType.ElementId)
							{
								waarde = fiPar.AsElementId();
							}
							if (!retParam.ContainsKey(paramName))
							{
								retParam.Add(paramName, waarde);
							}
						}
					}
				}
			}
			KozijnTypeParameters = retParam;
			return retParam;
		}

		/// <summary>
		/// Convenience overload that unwraps the UIDocument's Document and delegates; returns false
		/// if either is invalid.
		/// </summary>
		public static bool ZetTypeParameters(UIDocument uidoc, ElementId SourceId, Dictionary<string, object> typeParm)
		{
			if (uidoc == null || !uidoc.IsValidObject)
			{
				return false;
			}
			Document doc = uidoc.Document;
			if (doc == null || !doc.IsValidObject)
			{
				return false;
			}
			return ZetTypeParameters(doc, SourceId, typeParm);
		}
		/// <summary>
		/// Writes name-to-value pairs onto a family type. SourceId may name the FamilySymbol itself
		/// or a FamilyInstance, whose current Symbol is then used. Names that are absent or
		/// read-only on the type are skipped, and the result is true as soon as one value has been
		/// written. No transaction is opened here, so the caller must have one running.
		/// </summary>
		public static bool ZetTypeParameters(Document doc, ElementId SourceId, Dictionary<string, object> typeParm)
		{
			if (doc == null || !doc.IsValidObject)
			{
				return false;
			}
			bool retValue = false;

			var thisFamSym = doc.GetElement(SourceId) as FamilySymbol;
			FamilyInstance fi = doc.GetElement(SourceId) as FamilyInstance;
			if (fi != null && fi.IsValidObject && thisFamSym == null)
			{
				thisFamSym = fi.Symbol;
			}
			if (thisFamSym != null && thisFamSym.IsValidObject && typeParm != null && typeParm.Count > 0)
			{
				foreach (string paramName in typeParm.Keys)
				{
					object waarde = null;
					Parameter param = null;
					param = thisFamSym.get_Parameter(paramName);
					if (param != null && !param.IsReadOnly)
					{
						if (waarde == null)
						{
							typeParm.TryGetValue(paramName, out waarde);
						}
						if (waarde != null)
						{
							// Numbers go through IConvertible with a null format provider, so a
							// string such as "2.5" is parsed with the current culture. A value
							// that is not IConvertible is written as 0.
							if (param.StorageType == StorageType.Double)
							{
								double getal = 0;
								IConvertible cnv = waarde as IConvertible;
								if (cnv != null) { getal = cnv.ToDouble(null); }
								param.Set(getal);
							}
							else if (param.StorageType == StorageType.Integer)
							{
								int getal = 0;
								IConvertible cnv = waarde as IConvertible;
								if (cnv != null) { getal = cnv.ToInt32(null); }
								param.Set(getal);
							}
							else if (param.StorageType == StorageType.String)
							{
								param.Set(waarde.ToString());
							}
							else if (param.StorageType == StorageType.ElementId)
							{
								param.Set(waarde as ElementId);
							}
							retValue = true;
						}
					}
				}
			}
			return retValue;
		}
		/// <summary>
		/// Deletes a family type through the purge helper inside its own named transaction, using a
		/// default transaction name when toelichting is empty. Returns the purge result; on failure
		/// the transaction is rolled back.
		/// </summary>
		public static bool VerwijderFamilySymbol(UIDocument uidoc, FamilySymbol fs, string toelichting)
		{
			if (uidoc == null || !uidoc.IsValidObject)
			{
				return false;
			}
			if (fs == null || !fs.IsValidObject)
			{
				return false;
			}
			Document doc = uidoc.Document;

			if (string.IsNullOrEmpty(toelichting))
			{
				toelichting = "BCB: Verwijder element";
			}
			ZenneZo.DBBTransaction.Create(doc, toelichting);
			ZenneZo.DBBTransaction.Start("");
			bool goed = ZenneZo.Utils.Purge(doc, fs);
			if (goed)
			{
				ZenneZo.DBBTransaction.Commit();
				return goed;
			}
			else
			{
				ZenneZo.DBBTransaction.RollBack();
				return goed;
			}
		}

		/// <summary>
		/// Subscribes OnDocumentChangedVrijTekenen to the application's DocumentChanged event and
		/// counts the subscription. Reaching the application requires an active UI document.
		/// </summary>
		public void AddOnDocChangedVrijTekenen(UIApplication UIApp)
		{
			if (UIApp == null || !UIApp.IsValidObject)
			{
				return;
			}
			UIApp.ActiveUIDocument.Application.Application.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(OnDocumentChangedVrijTekenen);
			m_OnDocChangedVrijTekCounter++;
		}
		public void RemoveOnDocChangedVrijTekenen(UIApplication UIApp)
		{
			if (UIApp == null || !UIApp.IsValidObject)
			{
				return;
			}
			// Removing with a new delegate works because delegates to the same method on the same
			// instance compare equal. The counter is clamped at zero, so extra removals cannot
			// drive it negative.
			UIApp.ActiveUIDocument.Application.Application.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChangedVrijTekenen);
			m_OnDocChangedVrijTekCounter--;
			if (m_OnDocChangedVrijTekCounter < 0)
			{
				m_OnDocChangedVrijTekCounter = 0;
			}
		}
		/// <summary>
		/// Same pattern for OnDocumentChangedFamilyInstance, with its own counter.
		/// </summary>
		public void AddOnDocChangeFamInstance(UIApplication UIApp)
		{
			if (UIApp == null || !UIApp.IsValidObject)
			{
				return;
			}
			UIApp.ActiveUIDocument.Application.Application.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(OnDocumentChangedFamilyInstance);
			m_OnDocChangedFamInstCounter++;
		}
		public void RemoveOnDocChangeFamInstance(UIApplication UIApp)
		{
			if (UIApp == null || !UIApp.IsValidObject)
			{
				return;
			}
			UIApp.ActiveUIDocument.Application.Application.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChangedFamilyInstance);
			m_OnDocChangedFamInstCounter--;
			if (m_OnDocChangedFamInstCounter < 0)
			{
				m_OnDocChangedFamInstCounter = 0;
			}
		}
		/// <summary>
		/// Same pattern for OnDocumentChanged, with its own counter.
		/// </summary>
		public void AddOnDocChanged(UIApplication UIApp)
		{
			if (UIApp == null || !UIApp.IsValidObject)
			{
				return;
			}
			UIApp.ActiveUIDocument.Application.Application.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);
			m_OnDocChangedCounter++;
		}
		public void RemoveOnDocChanged(UIApplication UIApp)
		{
			if (UIApp == null || !UIApp.IsValidObject)
			{
				return;
			}
			UIApp.ActiveUIDocument.Application.Application.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChanged);
			m_OnDocChangedCounter--;
			if (m_OnDocChangedCounter < 0)
			{
				m_OnDocChangedCounter = 0;
			}
		}

		/// <summary>
		/// Replaces each selected element with the type fs, or starts interactive placement of fs
		/// when nothing is selected. The while loop normally runs once. It repeats only when the
		/// error dialog sets runPlaats through its ref argument, and that repeat pass ignores the
		/// selection and posts a placement request. Selected ids that could not be replaced by any
		/// route are returned in FailedSelectedElems, and HeadlessVerzoek suppresses the placement
		/// request.
		/// </summary>
		public static bool PlaatsOfVervang(DhBerichtOnderschepper Berichtonderschepper, UIApplication UIApp, UIDocument uidoc, FamilySymbol fs, out List<ElementId> FailedSelectedElems, bool HeadlessVerzoek = false)
		{
			bool ongoed = true;
			FailedSelectedElems = new List<ElementId>();
			using (PerfTimer pt = new PerfTimer("DhBerichtOnderschepper.PlaatsOfVervang"))
			{
				bool formSluiten = false;
				int intRunCount = 0;
				bool runPlaats = true;
				while (runPlaats)
				{
					intRunCount++;
					runPlaats = false;
					List<ElementId> selectedElems = new List<ElementId>();
					// Only the first pass reads the selection; intRunCount > 1 means the user
					// asked to place again.
					if (intRunCount <= 1)
					{
						selectedElems = uidoc.Selection.GetElementIds().ToList();
					}
					if (intRunCount > 1 || selectedElems.Count == 0)
					{
						try
						{
							if (!HeadlessVerzoek)
							{
								// Revit runs the queued placement request after the current
								// command. The continue also skips the Commit at the end of the
								// loop body, and since runPlaats is false the loop then ends.
								uidoc.PostRequestForElementTypePlacement(fs);
							}
							continue; //next
						}
						catch (Exception e)
						{
							string errMsg = e.Message;
							continue;
						}
					}

					try
					{
						foreach (ElementId selectedId in selectedElems)
						{
							Dictionary<string, object> instParm;
							Dictionary<string, object> typeParm;
							
							ElementId doelFsCatId = ElementId.InvalidElementId;
							try
							{
								// Any exception while reading the family category leaves
								// doelFsCatId invalid, so the target then counts as neither window
								// nor door.
								if (fs != null && fs.Family != null && fs.Family.FamilyCategory != null && fs.IsValidObject)
								{
									doelFsCatId = fs.Family.FamilyCategory.Id;
								}
							}
							catch (Exception)
							{
							}
							Document doc = uidoc.Document;
							// Compared with the built-in Windows and Doors category ids, so the
							// check does not depend on the Revit language.
							bool isKozijnType = doelFsCatId.Equals(new ElementId(BuiltInCategory.OST_Windows)) || doelFsCatId.Equals(new ElementId(BuiltInCategory.OST_Doors));
							if (isKozijnType)
							{
								// For windows and doors the type values are captured once and
								// reused for the remaining selected elements until they have been
								// committed.
								instParm = GeefKozijnInstanceParameters(uidoc, selectedId);
							if (KozijnTypeParameters == null || KozijnTypeParameters.Count == 0)
								typeParm = GeefKozijnTypeParameters(uidoc, selectedId);
							else
								typeParm = KozijnTypeParameters;
							}
							else
							{
								instParm = GeefInstanceParameters(uidoc, selectedId);
								typeParm = null;
							}

							Element el = doc.GetElement(selectedId);
							var thisFamIns = el as FamilyInstance;

							// Returns false without changes when the categories differ, when the
							// host is incompatible, or when the element is not a family instance
							// (thisFamIns is null).
							bool gelukt = VervangInstantieFamilySymbool(uidoc, thisFamIns, fs, instParm, typeParm);
							// VervangInstantieFamilySymbool sets this flag after its
							// type-parameter transaction commits. Clearing the cache then makes
							// the next window or door read fresh values.
							if (isKozijnType && converteer.KozijnTypeParametersVerwerkt)
							{
								KozijnTypeParameters.Clear();
							}
							// When the direct swap failed, a fallback is chosen by the category
							// name of the selected element: a wall is replaced as a curtain wall
							// by the window or door, and the listed loose model categories go
							// through another replacement route.
							if (!gelukt && el != null && el.IsValidObject && el.Category != null)
							{
								string orgCategoryName = el.Category.Name;
								bool vervangCurtainWall = false;
								string msgDoorVervWindoor = string.Empty;
								// Category names are compared as plain English text.
								if (orgCategoryName == "Walls" && isKozijnType)
								{
									bool curtainIsPanelWall;
									// curtainIsPanelWall tells whether the failed wall was a panel
									// wall. Only when it is false is the explanatory message set,
									// saying that a free-standing curtain wall cannot be replaced
									// by a wall-hosted frame and that retrying places without
									// replacing.
									vervangCurtainWall = VervangCurtainWallVoorWindowDoor(uidoc, el, fs, out curtainIsPanelWall);
									if (!vervangCurtainWall)
									{
										if (!curtainIsPanelWall)
										{
											msgDoorVervWindoor = "Een Curtain Wall die vrij geplaatst staat kan niet\nvervangen worden door een vormvast kozijn die in een\nwand geplaatst moet worden." + "\n\n" + "Kies 'Opnieuw' om het kozijn te plaatsen\nzonder te vervangen.";
										}
									}
								}
								else
								{
									if (orgCategoryName == "Generic Models" ||
										orgCategoryName == "Furniture" || orgCategoryName == "Furniture Systems" || orgCategoryName == "Casework" ||
										orgCategoryName == "Mechanical Equipment" || orgCategoryName == "Food Service Equipment" ||
										orgCategoryName == "Hardscape" || orgCategoryName == "Specialty Equipment" ||
										orgCategoryName == "Medical Equipment" || orgCategoryName == "Planting" || orgCategoryName == "Plumbing Fixtures")
									{
										vervangCurtainWall = VervangElementAndereOpzet(uidoc, el, fs);
									}
								}
								if (!vervangCurtainWall)
								{
									// formSluiten limits the error dialog to one appearance per
									// call, even when several selected elements fail.
									if (!formSluiten)
									{
										// Toon foutmelding bij vervanging
										ToonPlaatsVervangFoutDialoog(uidoc, "", "", msgDoorVervWindoor, "", ref runPlaats);
										formSluiten = true;
									}
								}
								if (!vervangCurtainWall)
								{
									// Only elements for which both the swap and the fallback
									// failed are reported.
									FailedSelectedElems.Add(selectedId);
								}
							}
						}
					}
					catch (Exception e)
					{
						// An exception anywhere in the selection loop stops processing the
						// remaining ids. It shows the dialog with the exception message if no
						// dialog has appeared yet.
						if (!formSluiten)
						{
							ToonPlaatsVervangFoutDialoog(uidoc, e.Message, "", "", "", ref runPlaats);
							formSluiten = true;
						}
					}
					ZenneZo.DBBTransaction.Commit();
				}
			}
			return ongoed;
		}

		/// <summary>
		/// Swaps the type of fiDoel to fsBron, then restores the captured instance and type values.
		/// The swap runs in its own transaction. Instance values and type values each get a further
		/// transaction, and both are attempted only when the swap succeeded. Returns whether the
		/// swap succeeded, regardless of the later parameter steps.
		/// </summary>
		private static bool VervangInstantieFamilySymbool(UIDocument uidoc, FamilyInstance fiDoel, FamilySymbol fsBron, Dictionary<string, object> instParm, Dictionary<string, object> typeParm)
		{
			bool retValue = false;
			if (uidoc == null || fiDoel == null || !fiDoel.IsValidObject || fsBron == null || !fsBron.IsValidObject)
			{
				return retValue;
			}
			Document doc = uidoc.Document;
			string msg = fiDoel.Name;
			// Only a type of the same category can replace the instance; category names are
			// compared, not ids.
			if (fiDoel.Category.Name.ToString() != fsBron.Category.Name.ToString())
			{
				return retValue;
			}

			Element e = fiDoel.Host;

			// A hosted instance is checked against the hosting mode of the current conversion.
			// NietHosted and WandGastBasis refuse any host, a wall host needs WandGastBoth and a
			// roof host needs DakGast. Hosts of other kinds pass for the remaining modes.
			if (e != null)
			{
				DhRvTemplateFunctionData.HostedPlaatsingsWijze hpc = converteer.FamilynameOpbouw.HostedWijze;
				if (hpc == DhRvTemplateFunctionData.HostedPlaatsingsWijze.NietHosted || hpc == DhRvTemplateFunctionData.HostedPlaatsingsWijze.WandGastBasis ||
					(e is Wall && hpc != DhRvTemplateFunctionData.HostedPlaatsingsWijze.WandGastBoth) ||
					(e is RoofBase && hpc != DhRvTemplateFunctionData.HostedPlaatsingsWijze.DakGast))
				{
					return retValue;
				}
			}

			using (PerfTimer pt = new PerfTimer("DhBerichtOnderschepper.VervangInstantieFamilySymbool"))
			{
				ZenneZo.DBBTransaction.Create(doc, "BCB: Vervang " + msg);
				bool allesOK = ZenneZo.DBBTransaction.Start("");
				try
				{
					// The bounding box in the active view is captured before the swap, and only
					// for elements with a WUID, because re-centring needs the old extent.
					string doelWuid = GeefWuid(fiDoel);
					BoundingBoxXYZ bbox = null;
					View av = null;
					if (!string.IsNullOrEmpty(doelWuid))
					{
						av = doc.ActiveView;
						if (av != null && av.IsValidObject)
						{
							bbox = fiDoel.get_BoundingBox(av);
						}
					}
					// Vervangt de familie met behoud van material instellingen en parameters
					fiDoel.Symbol = fsBron;
					// The swap counts as successful once the assignment returns, so an exception
					// in re-centring or in setting specific parameters still commits it. An
					// exception from the assignment itself leaves retValue false, and the finally
					// block rolls back.
					retValue = true;

					if (!string.IsNullOrEmpty(doelWuid) && av != null && bbox != null)
					{
						ZetMiddelPuntGelijk(doc, fiDoel, av, bbox);
						ZetSpecifiekeParameters(fiDoel);
					}
				}
				catch (Exception e2)
				{
					string strFout = e2.Message;
				}
				finally
				{
					// allesOK records whether this method's transaction was started. After the
					// commit or rollback it is reset, so each following block creates its own
					// transaction.
					if (allesOK)
					{
						if (retValue)
						{
							ZenneZo.DBBTransaction.Commit();
						}
						else
						{
							ZenneZo.DBBTransaction.RollBack();
						}
						allesOK = false;
					}
				}
				// Instance values are applied by ZetInstanceParameters in a new transaction. It is
				// committed only if they were set and rolled back otherwise, while the swap stays
				// committed.
				if (retValue && instParm != null && instParm.Count > 0)
				{
					if (!allesOK)
					{
						ZenneZo.DBBTransaction.Create(doc, "BCB: Zet instantie-parameters " + msg);
						allesOK = ZenneZo.DBBTransaction.Start("");
					}
					bool instanceparametersGezet = ZetInstanceParameters(uidoc, fiDoel.Id, instParm);
					if (allesOK)
					{
						if (retValue & instanceparametersGezet)
						{
							ZenneZo.DBBTransaction.Commit();
						}
						else
						{
							ZenneZo.DBBTransaction.RollBack();
						}
						allesOK = false;
					}
				}
				if (retValue && typeParm != null && typeParm.Count > 0)
				{
					if (!allesOK)
					{
						ZenneZo.DBBTransaction.Create(doc, "BCB: Zet type-parameters " + msg);
						allesOK = ZenneZo.DBBTransaction.Start("");
					}
					// fiDoel.Id is an instance id. ZetTypeParameters resolves it to the instance's
					// symbol, which is now fsBron, so the captured values land on the new type. A
					// commit marks them processed so that PlaatsOfVervang clears the cache.
					bool typeParametersGezet = ZetTypeParameters(uidoc, fiDoel.Id, typeParm);
					if (allesOK)
					{
						if (retValue & typeParametersGezet)
						{
							ZenneZo.DBBTransaction.Commit();
							converteer.KozijnTypeParametersVerwerkt = true;
						}
						else
						{
							ZenneZo.DBBTransaction.RollBack();
						}
						allesOK = false;
					}
				}
			}

			return retValue;
		}

		/// <summary>
		/// Applies the request-specific parameters only when the last series request result asks
		/// for them; the Element overload repeats the check.
		/// </summary>
		private static void ZetSpecifiekeParameters(FamilyInstance fi)
		{
			if (fi == null || !fi.IsValidObject)
			{
				return;
			}
			if (Utils.Request != null)
			{
				Utils.ObjectEnElements oee = Utils.Request.LastReeksRequestResult as Utils.ObjectEnElements;
				if (oee != null && oee.ZetSpecifiekeParams)
				{
					ZetSpecifiekeParameters(fi as Element);
				}
			}
		}
		/// <summary>
		/// Writes values from the last request result: the function (exterior or interior) of the
		/// family, floor, wall or roof type, the first two characters of oee.NlSfb into the
		/// Uniformat code, and the Structural flag. Each step is skipped when its parameter is
		/// absent or read-only, and the caller must have a transaction open.
		/// </summary>
		private static void ZetSpecifiekeParameters(Element elem)
		{
			if (elem == null || !elem.IsValidObject)
			{
				return;
			}
			if (Utils.Request != null)
			{
				using (PerfTimer pt = new PerfTimer("DhBerichtOnderschepper.ZetSpecifiekeParameters"))
				{
					Utils.ObjectEnElements oee = Utils.Request.LastReeksRequestResult as Utils.ObjectEnElements;
					if (oee != null && oee.ZetSpecifiekeParams)
					{
						Parameter par = null;
						FamilyInstance fi = elem as FamilyInstance;
						FamilySymbol fsBron = null;
						if (fi != null && fi.IsValidObject)
						{
							fsBron = fi.Symbol;
						}
						FloorType floorType = null;
						if (elem is Floor)
						{
							floorType = (elem as Floor).FloorType;
						}
						WallType wallType = null;
						if (elem is Wall)
						{
							wallType = (elem as Wall).WallType;
						}
						RoofType roofType = null;
						if (elem is RoofBase)
						{
							roofType = (elem as RoofBase).RoofType;
						}
						// A family type takes precedence. Floor, wall and roof types are used only
						// for non-family elements, and at most one type is changed.
						if (fsBron != null && fsBron.IsValidObject)
						{
							SetTypeFunction(fsBron, oee.IsExternal);
						}
						else if (floorType != null)
						{
							SetTypeFunction(floorType, oee.IsExternal);
						}
						else if (wallType != null)
						{
							SetTypeFunction(wallType, oee.IsExternal);
						}
						else if (roofType != null)
						{
							SetTypeFunction(roofType, oee.IsExternal);
						}

						// Only the first two characters of the existing code are replaced.
						// Example: NlSfb "2154" and a current value "37.22" give "21" + ".22" =
						// "21.22". A current value that is null or shorter than two characters
						// gives just "21".
						if (!string.IsNullOrEmpty(oee.NlSfb) && oee.NlSfb.Length >= 2)
						{
							par = elem.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
							if (par != null && !par.IsReadOnly)
							{
								string strIstNlSfb = par.AsString();
								string strSetNlSfb = oee.NlSfb;
								if (strSetNlSfb.Length >= 2)
								{
									strSetNlSfb = strSetNlSfb.Remove(2);
								}
								string strIstRest = (strIstNlSfb != null && strIstNlSfb.Length >= 2) ? strIstNlSfb.Remove(0, 2) : string.Empty;
								strIstNlSfb = strSetNlSfb + strIstRest;
								par.Set(strIstNlSfb);
							}
						}

						// Looked up by name, so this acts only on elements with a parameter called
						// Structural, which is set to 1 or 0.
						par = elem.LookupParameter("Structural");
						if (par != null && !par.IsReadOnly)
						{
							if (oee.IsLoadBearing)
							{
								par.Set(1);
							}
							else
							{
								par.Set(0);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns the last request result only when it asks for specific parameters, otherwise
		/// null.
		/// </summary>
		private static Utils.ObjectEnElements GeefObjectEnElementsVoorSpecifiekeParams()
		{
			Utils.ObjectEnElements oee = null;
			if (Utils.Request != null)
			{
				oee = Utils.Request.LastReeksRequestResult as Utils.ObjectEnElements;
				if (oee != null && !oee.ZetSpecifiekeParams)
				{
					oee = null;
				}
			}
			return oee;
		}
		/// <summary>
		/// Sets the built-in function parameter of a type. FamilySymbol is tried first, then floor,
		/// wall and roof types; any other element is left unchanged.
		/// </summary>
		private static void SetTypeFunction(Element elem, bool IsExternal)
		{
			var fs = elem as FamilySymbol;
			var ft = elem as FloorType;
			var wt = elem as WallType;
			var rt = elem as RoofType;
			Parameter par = null;
			if (fs != null && fs.IsValidObject)
			{
				par = fs.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
			}
			else if (ft != null)
			{
				par = ft.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
			}
			else if (wt != null)
			{
				par = wt.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
			}
			else if (rt != null)
			{
				par = rt.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
			}
			if (par != null && !par.IsReadOnly)
			{
				if (IsExternal)
				{
					par.Set(1); //exterior
				}
				else
				{
					par.Set(0); //interior
				}
			}
		}
		/// <summary>
		/// Moves the instance so its new bounding box lines up with the box captured before the
		/// swap: X and Y by the difference of the box midpoints, Z by the difference of the box
		/// bottoms. Example: an old box (0,0,0)-(4,2,3) and a new box (1,0,1)-(4,2,3) give
		/// midpoints (2,1,1.5) and (2.5,1,2), so the offset is (-0.5, 0, 0-1 = -1).
		/// </summary>
		private static void ZetMiddelPuntGelijk(Document doc, FamilyInstance fiDoel, View view, BoundingBoxXYZ DoelBox)
		{
			if (DoelBox == null)
			{
				return;
			}
			BoundingBoxXYZ OrgBox = null;
			if (view != null && view.IsValidObject)
			{
				OrgBox = fiDoel.get_BoundingBox(view);
			}
			if (OrgBox != null)
			{
				XYZ fiDoelMidpoint = GeefMiddelpunt(DoelBox);
				XYZ fiOrgMidpoint = GeefMiddelpunt(OrgBox);
				if (fiDoelMidpoint != null && fiOrgMidpoint != null && fiDoelMidpoint != fiOrgMidpoint)
				{
					XYZ offSet = fiDoelMidpoint - fiOrgMidpoint;

					double za = DoelBox.Min.Z - OrgBox.Min.Z;
					offSet = new XYZ(offSet.X, offSet.Y, za);

					// A move happens only when X or Y differs by more than 0.01 feet; a Z
					// difference alone does not move the element.
					if (Math.Abs(offSet.X) > 0.01 || Math.Abs(offSet.Y) > 0.01) //dit kunnen rekenfouten zijn wegens rounding errors bij invoer
					{
						ElementTransformUtils.MoveElement(doc, fiDoel.Id, offSet);
					}

				}
			}
		}
		/// <summary>
		/// Midpoint of the two box corners, or null for a null box.
		/// </summary>
		private static XYZ GeefMiddelpunt(BoundingBoxXYZ Box)
		{
			XYZ retValue = null;
			if (Box != null)
			{
				retValue = (Box.Min + Box.Max) / 2.0;
			}
			return retValue;
		}
		/// <summary>
		/// Returns the WUID that identifies an element's type, or an empty string. Walls and floors
		/// use their type. A family instance uses its symbol, unless it is hosted by a beam system,
		/// in which case the host is used.
		/// </summary>
		private static string GeefWuid(Element elem)
		{
			string retValue = string.Empty;
			if (elem is Wall)
			{
				elem = (elem as Wall).WallType;  // om met de doelWuid te kunnen vergelijken wel de WallType nodig
			}
			else if (elem is Floor)
			{
				elem = (elem as Floor).FloorType;// om met de doelWuid te kunnen vergelijken wel de FloorType nodig
			}
			if (elem is WallType)
			{
				elem = elem as WallType;
			}
			else if (elem is FloorType)
			{
				elem = elem as FloorType;
			}
			else if (elem is FamilyInstance)
			{
				FamilyInstance fi = elem as FamilyInstance;
				if (fi.Host is BeamSystem)
				{
					elem = fi.Host;
				}
				else if (string.IsNullOrEmpty(retValue))
				{
					elem = fi.Symbol;
				}
			}
			// The WUID text parameter is tried in upper case, then in mixed case. When both are
			// absent or empty, the model URL parameter is read, and if it starts with the fixed
			// prefix, everything after the prefix is returned.
			if (string.IsNullOrEmpty(retValue) && string.IsNullOrEmpty(retValue))
			{
				Parameter par = Utils.BCBLookupParameter(elem, "BCB WUID");
				if (par == null)
				{
					par = Utils.BCBLookupParameter(elem, "BCB Wuid");
				}
				if (par != null)
				{
					retValue = par.AsString();
				}
				if (par == null || string.IsNullOrEmpty(retValue))
				{
					par = elem.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
					if (par != null)
					{
						string url = par.AsString();
						if (!string.IsNullOrEmpty(url) && url.StartsWith("https://bcb-online.nl?WUID="))
						{
							retValue = url.Remove(0, "https://bcb-online.nl?WUID=".Length);
						}
					}
				}
			}
			return retValue;
		}
	}
}
