/*
 * Duplicates Revit views in two ways: by posting Revit's own duplicate commands and renaming the
 * new view once the command has run, or by copying views and their view-owned elements from one
 * document into another. On the posting path, DuplicateActiveView or DuplicateViewArray stores the
 * document, the source view name and a snapshot of the views, enables a view-addition updater,
 * attaches a one-shot RevitCommandEndedMonitor and posts the command. On a later Idling event,
 * OnDuplicateViewCommandEnded finds the new view and renames it through
 * WijzigViewNaamVolgensSOLRADEX. For a batch, it then calls DuplicateViewArray again with the next
 * index. All of this state lives in static fields, so the steps rely on one duplication being in
 * flight at a time.
 */
#region Namespaces
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using ZenneZo;
using SolsaRen;
using RevitRowSecChange;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion
namespace LanlaVo.Navigator
{
	#region Class for new request

	/// <summary>
	/// Utilities for duplicating views within and across documents
	/// </summary> 
	class DuplicateViewUtils
	{
		// A public variable is used to access from event handling object outside.
		public static Document doc = null;
		/// <summary>
		/// Must be set by the caller before either posting entry point is used; both return Failed
		/// while it is null.
		/// </summary>
		public static UIApplication UiApplication = null;
		/// <summary>
		/// Used only by MakeRequest, which does nothing unless both Handler and ExEvent are set.
		/// </summary>
		public static RequestHandler Handler = null;
		public static ExternalEvent ExEvent = null;
		/// <summary>
		/// Kept so the command-ended handler can disable the same updater that the entry points
		/// enabled.
		/// </summary>
		private static UpdaterId upViewDuplicateId = null;
		/// <summary>
		/// Name of the source view, captured before the command is posted; the handler compares it
		/// with the active view's name to detect a new view, and the renamer builds the new name
		/// from it.
		/// </summary>
		public static string ReserveViewname = null;
		/// <summary>
		/// Snapshot of the views taken before duplicating; the handler compares its count with a
		/// fresh collection and the renamer searches it for name clashes. The handler sets it back
		/// to null when it finishes.
		/// </summary>
		public static List<Element> currentViews;
		private static View m_LastDuplicatedView = null;
		/// <summary>
		/// Queue of source views for a batch; once non-null, DuplicateViewArray keeps this list and
		/// ignores the list passed in later calls.
		/// </summary>
		private static List<ElementId> m_DuplicatingViews = null;
		private static List<ElementId> m_ResultDuplicatedViews = null;
		/// <summary>
		/// Position in the batch; the handler only continues the batch when this is zero or more
		/// and the queue is set.
		/// </summary>
		public static int IndxDuplicatingViews = -1;
		/// <summary>
		/// Option stored when a batch starts and reused for every following view in that batch.
		/// </summary>
		private static bool DuplicateWithDetailling = true;
		/// <summary>
		/// Raised when DuplicateViewArray has nothing left to do: a null or family document, an
		/// empty list, or an index past the end.
		/// </summary>
		public static event EventHandler AfhandelingDuplicatedViews = null;

		public static List<ElementId> DuplicatingViews
		{
			get { return m_DuplicatingViews; }
			set { m_DuplicatingViews = value; }
		}

		public static List<ElementId> ResultDuplicatedViews
		{
			get { return m_ResultDuplicatedViews; }
			set { m_ResultDuplicatedViews = value; }
		}

		public static View LastDuplicatedView
		{
			get { return m_LastDuplicatedView; }
			set { m_LastDuplicatedView = value; }
		}

		/// <summary>
		/// Custom updater, used to modify necessary parameters for view duplication
		/// </summary>
		public class ViewDuplicateUpdater : IUpdater
		{
			/// <summary>
			/// Static, so every constructor call overwrites these with the same fixed GUID;
			/// GetUpdaterId therefore always returns the same id, which the IsUpdaterRegistered
			/// checks depend on.
			/// </summary>
			static AddInId _appId;
			static UpdaterId _updaterIdViewDuplicate;

			public ViewDuplicateUpdater(AddInId id)
			{
				_appId = id;
				_updaterIdViewDuplicate = new UpdaterId(_appId, new Guid("25B72E80-15A8-4ECF-BC54-204A0EBBEB93"));
			}

			public void Execute(UpdaterData data)
			{
				//do nothing, as the parameter needs to be modified after command is finished
			}

			public string GetAdditionalInformation()
			{
				return "SOLRADEX voor Revit, ViewDuplicateUpdater";
			}

			public ChangePriority GetChangePriority()
			{
				// Views priority places this updater with other view changes in Revit's updater
				// ordering.
				return ChangePriority.Views;
			}

			public UpdaterId GetUpdaterId()
			{
				return _updaterIdViewDuplicate;
			}

			public string GetUpdaterName()
			{
				return "ViewDuplicateUpdater";
			}
		}

		/// <summary>
		/// Class for creating event, useful when we need to make post commands
		/// </summary>
		public class RevitCommandEndedMonitor
		{
			public UIApplication _revitUiApplication;
			/// <summary>
			/// True until the first Idling callback has been skipped.
			/// </summary>
			bool _initializingCommandMonitor;

			public event EventHandler CommandEnded;

			/// <summary>
			/// Constructor, hooks up an event handler method that is triggered when idling     
			/// </summary>       
			public RevitCommandEndedMonitor(UIApplication revituiApplication)
			{
				_revitUiApplication = revituiApplication;
				_initializingCommandMonitor = true;
				// Subscribing here makes each monitor one-shot: it handles Idling until it fires
				// once and then unsubscribes.
				_revitUiApplication.Idling += OnRevitUiApplicationIdling;
			}

			/// <summary>
			/// Event handler when the UIApplication is idling,      
			/// which after the commmand has completed     
			/// </summary> 
			private void OnRevitUiApplicationIdling(object sender, IdlingEventArgs idlingEventArgs)
			{
				// Gets past the very first execution of idling event.   
				if (_initializingCommandMonitor)
				{
					// The event is raised on the second Idling callback after construction, not
					// the first.
					_initializingCommandMonitor = false;
					return;
				}

				// Unhook the event handler
				_revitUiApplication.Idling -= OnRevitUiApplicationIdling;

				// Raised only after unhooking, so each monitor raises CommandEnded at most once.
				OnCommandEnded();
			}          

			/// <summary>
			/// Throws the CommandEnded event     
			/// </summary> 
			protected virtual void OnCommandEnded()
			{
				if (CommandEnded != null)
				{
					CommandEnded(this, EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Duplicates current active view and assigns name, in accordance with SOLRADEX implied logic
		/// </summary>
		/// <param name="document"></param>
		/// <param name="AnnotatieDependet"></param>
		/// <returns></returns>
		public enum DuplicateViewOption { Duplicate, DuplicateWithDetailing, DuplicateAsDependent }
		/// <summary>
		/// The cast maps the enum in declaration order: Duplicate to 0, DuplicateWithDetailing to
		/// 1, DuplicateAsDependent to 2.
		/// </summary>
		public static Result DuplicateActiveView(Document document, DuplicateViewOption optie) => DuplicateActiveView(document, (int)optie);
		/// <summary>
		/// Any value other than 0, 1 or 2 posts no command but still returns Succeeded, and the
		/// monitor stays attached, so the handler still runs on a later idle.
		/// </summary>
		public static Result DuplicateActiveView(Document document, int AnnotatieDependet)
		{
			//Validation
			if (document == null || document.IsFamilyDocument)
			{
				return Result.Failed;
			}
			// Stored in the static field because OnDuplicateViewCommandEnded reads the document
			// from here.
			doc = document;
			//Validation
			if (UiApplication == null || doc == null)
			{
				return Result.Failed;
			}

			ViewDuplicateUpdater duplicateUpdater = new ViewDuplicateUpdater(UiApplication.ActiveAddInId);
			// Captured before posting, because after the command the active view may already be
			// the new one.
			ReserveViewname = document.ActiveView.getViewName();

			// The handler treats a higher view count than this snapshot as proof that a view was
			// added.
			currentViews = ViewCommon.ViewsCollectorInPhase(doc).ToList<Element>();
			upViewDuplicateId = duplicateUpdater.GetUpdaterId();
			// Registered and given its view-addition trigger only once per session; later calls
			// just enable it again.
			if (!UpdaterRegistry.IsUpdaterRegistered(upViewDuplicateId))
			{
				UpdaterRegistry.RegisterUpdater(duplicateUpdater);
				ElementCategoryFilter dpElementCategoryFilter =
					new ElementCategoryFilter(BuiltInCategory.OST_Views);
				//Only worksharing updaters can be triggered by links
				UpdaterRegistry.AddTrigger(upViewDuplicateId, dpElementCategoryFilter, Element.GetChangeTypeElementAddition());
			}
			// Enabled for each duplication and disabled again at the start of the handler.
			UpdaterRegistry.EnableUpdater(upViewDuplicateId);
			// A new monitor per call; its handler runs on the second Idling event after this call,
			// by which point the posted command is expected to have run.
			RevitCommandEndedMonitor _commandEndedMonitor = new RevitCommandEndedMonitor(UiApplication);
			_commandEndedMonitor.CommandEnded += OnDuplicateViewCommandEnded;
			RevitCommandId cmd = null;
			if (AnnotatieDependet == 0)
				cmd = RevitCommandId.LookupPostableCommandId(PostableCommand.DuplicateView);
			else if (AnnotatieDependet == 1)
				cmd = RevitCommandId.LookupPostableCommandId(PostableCommand.DuplicateWithDetailing);
			else if (AnnotatieDependet == 2)
				cmd = RevitCommandId.LookupPostableCommandId(PostableCommand.DuplicateAsDependent);

			if (cmd != null)
				UiApplication.PostCommand(cmd);

			return Result.Succeeded;
		}

		/// <summary>
		/// Duplicates views from array, one by one, using post events
		/// </summary>
		/// <param name="document"></param>
		/// <param name="metAnnotatie"></param>
		/// <param name="Views"></param>
		/// <param name="Indx"></param>
		/// <returns></returns>
		public static Result DuplicateViewArray(Document document, bool metAnnotatie, List<ElementId> Views, int Indx = 0)
		{
			//Validation
			if (document == null || document.IsFamilyDocument)
			{
				// Each early exit signals completion instead of failing, so a caller waiting on
				// AfhandelingDuplicatedViews is always released.
				AfhandelingDuplicatedViews?.Invoke(null, EventArgs.Empty);
				return Result.Succeeded;
			}
			if (Views == null || Views.Count < 1)
			{
				AfhandelingDuplicatedViews?.Invoke(null, EventArgs.Empty);
				return Result.Succeeded;
			}
			// This is the normal end of a batch: the handler increments the index and calls again.
			// With three views, calls use indices 0, 1 and 2, and the call with 3 ends here.
			if(Indx >= Views.Count)
			{
				AfhandelingDuplicatedViews?.Invoke(null, EventArgs.Empty);
				return Result.Succeeded;
			}
			doc = document;
			//Validation
			if (UiApplication == null || doc == null)
			{
				return Result.Failed;
			}
			// Only the first call of a batch stores the list, the option and a fresh result list.
			if (DuplicatingViews == null)
			{
				DuplicatingViews = Views;
				DuplicateWithDetailling = metAnnotatie;
				ResultDuplicatedViews = new List<ElementId>();
			}

			ViewDuplicateUpdater duplicateUpdater = new ViewDuplicateUpdater(UiApplication.ActiveAddInId);

			IndxDuplicatingViews = Indx;
			// The id at the current index may not be a View; in that case the element's plain Name
			// serves as the reserve name.
			Element actieveView = doc.GetElement(Views[IndxDuplicatingViews]);
			View duplicatingView = actieveView as View;
			if (duplicatingView != null)
			{
				ReserveViewname = duplicatingView.getViewName();

			}
			else
			{
				ReserveViewname = actieveView.Name;
			}

			upViewDuplicateId = duplicateUpdater.GetUpdaterId();
			if (!UpdaterRegistry.IsUpdaterRegistered(upViewDuplicateId))
			{
				UpdaterRegistry.RegisterUpdater(duplicateUpdater);
				ElementCategoryFilter dpElementCategoryFilter =
					new ElementCategoryFilter(BuiltInCategory.OST_Views);
				//Only worksharing updaters can be triggered by links
				UpdaterRegistry.AddTrigger(upViewDuplicateId, dpElementCategoryFilter, Element.GetChangeTypeElementAddition());
			}
			UpdaterRegistry.EnableUpdater(upViewDuplicateId);
			RevitCommandEndedMonitor _commandEndedMonitor = new RevitCommandEndedMonitor(UiApplication);
			_commandEndedMonitor.CommandEnded += OnDuplicateViewCommandEnded;
			RevitCommandId cmd = null;

			// true posts plain DuplicateView and false posts DuplicateWithDetailing.
			if (metAnnotatie)
			{
				cmd = RevitCommandId.LookupPostableCommandId(PostableCommand.DuplicateView);
			}
			else
			{
				cmd = RevitCommandId.LookupPostableCommandId(PostableCommand.DuplicateWithDetailing);
			}
			if (cmd != null)
			{
				UiApplication.PostCommand(cmd);
			}

			return Result.Succeeded;
		}

		/// <summary>
		/// CommandEnded event for duplicating view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private static void OnDuplicateViewCommandEnded(object sender, EventArgs eventArgs)
		{
			// A null document means no duplication was started through this class.
			if (doc == null)
			{
				return;
			}
			// Disabled before anything else, so the renaming transaction below does not trigger
			// the updater.
			UpdaterRegistry.DisableUpdater(upViewDuplicateId);
			View actieveView = doc.ActiveView;
			string duplicatedViewname = actieveView.getViewName();
			FilteredElementCollector collector = null;
			// First test: the active view counts as the new view when its name is not empty and
			// differs from the source name.
			bool gedupliceerd = !String.IsNullOrEmpty(duplicatedViewname) && duplicatedViewname != ReserveViewname;

			if (!gedupliceerd)
			{
				if(collector == null)
				{
					collector = ViewCommon.ViewsCollectorInPhase(doc);					
				}
				List<Element> viewsAfterDuplicated = collector.ToList<Element>();
				// Fallback test: if the collection now holds more views, the element at the old
				// count is taken as the new one. For example, 40 views before and 41 after gives
				// index 40. This relies on the collector returning the new view after the existing
				// ones.
				gedupliceerd = viewsAfterDuplicated.Count > currentViews.Count;
				if (gedupliceerd)
				{
					actieveView = viewsAfterDuplicated[currentViews.Count] as View;
					duplicatedViewname = actieveView.getViewName();
					gedupliceerd = duplicatedViewname != ReserveViewname;
				}
				// Shown when neither test finds a newly named view; the dialog text is in Dutch.
				if (!gedupliceerd)
				{
					TaskDialog errorDialog = new TaskDialog("View dupliceren")
					{
						MainInstruction = "Dupliceerfout.",
						MainContent = "Bij het dupliceren van view '"
							+ ReserveViewname + "' is iets mis gegaan.",
						CommonButtons = TaskDialogCommonButtons.Close,
						DefaultButton = TaskDialogResult.Close
					};
					errorDialog.Show();
				}
			}
			if (gedupliceerd)
			{
				if (collector == null)
				{
					collector = ViewCommon.ViewsCollectorInPhase(doc);
				}
				// The snapshot is refreshed before renaming so that the name-clash search also
				// sees the new view.
				currentViews = collector.ToList<Element>();
				WijzigViewNaamVolgensSOLRADEX(actieveView);
				LastDuplicatedView = actieveView;
				if(ResultDuplicatedViews!=null)
					ResultDuplicatedViews.Add(actieveView.Id);
				// Continues a batch by moving to the next index; DuplicateViewArray ends the batch
				// once the index passes the list length.
				if (IndxDuplicatingViews >= 0 && DuplicatingViews!=null)
				{
					++IndxDuplicatingViews;
					DuplicateViewArray(doc, DuplicateWithDetailling, DuplicatingViews, IndxDuplicatingViews);
				}
			}
			// Queues a list refresh through the external event, whether or not the duplication
			// succeeded.
			MakeRequest(RequestId.Ververslijsten);
			currentViews = null;
		}

		/// <summary>
		/// Changes view name according to SOLRADEX logic
		/// </summary>
		/// <param name="actieveView"></param>
		public static string WijzigViewNaamVolgensSOLRADEX(View actieveView)
		{
			// Filled by StripIndexFromName through ref; Viewdetail is appended again to every
			// candidate name.
			string Viewplaatsing, Viewdetail;
			Viewplaatsing = Viewdetail = String.Empty;
			string VoorstelNieuweViewname = String.Empty;
			string String1 = ReserveViewname;
			// Decided from the unstripped source name: numeric names get letter suffixes, other
			// names get number suffixes.
			bool viewNumeriek = ViewCommon.ViewNameIsNumeric(String1);
			// Suffix stripping applies only to views that are neither of type Detail nor
			// recognised by IsDetailView.
			if (actieveView.ViewType != ViewType.Detail)
			{
				if (!ViewCommon.IsDetailView(doc, actieveView))
				{
					String1 = ViewCommon.StripIndexFromName(ReserveViewname, ref Viewplaatsing, ref Viewdetail);
					// Text from the found "Copy" or "- Dependent" onward is removed, and the rest
					// is stripped of its index again.
					if (String1.Trim().EndsWith("Copy") || String1.Trim().EndsWith("- Copy") || String1.Trim().EndsWith("- Dependent"))
					{
						int overtollig = String1.IndexOf("Copy");
						if (overtollig<0)
							overtollig = String1.IndexOf("- Copy");
						if (overtollig < 0)
							overtollig = String1.IndexOf("- Dependent");
						String1=String1.Remove(overtollig);
						String1 = String1.Trim();
						String1 = ViewCommon.StripIndexFromName(String1, ref Viewplaatsing, ref Viewdetail);
					}
				}
			}
			// Braces are removed from the base before any suffix is added.
			String1 = String1.Replace("{", "");
			String1 = String1.Replace("}", "");

			const string literal = "abcdefghijklmnopqrstuvwxyz";
			// The first candidate is base + "1" + Viewdetail, or base + "a" + Viewdetail for
			// numeric names.
			int i = 1;
			string t = i.ToString();
			if (viewNumeriek)
			{
				t = "a";
			}
			VoorstelNieuweViewname = String1 + t + Viewdetail;
			Element viewToDelete = currentViews.Find(x => x.Name == VoorstelNieuweViewname);
			// The suffix is increased until no view in the snapshot has the candidate name. For
			// numeric base "101" with "101a" taken, the next try is "101b". Letters run up to i =
			// 26 ("z"), after which plain numbers such as "27" are used.
			while (viewToDelete != null)
			{
				i++;
				t = i.ToString();
				if (viewNumeriek && i <= literal.Length)
				{
					t = literal[i - 1].ToString();
				}
				VoorstelNieuweViewname = String1 + t + Viewdetail;
				viewToDelete = currentViews.Find(x => x.Name == VoorstelNieuweViewname);
			}
			// Renamed in its own transaction; this works here because the handler runs from
			// Idling, outside any open transaction.
			if (!String.IsNullOrEmpty(VoorstelNieuweViewname))//wijzig view naam in de gewenste
			{
				using (Transaction transaction = new Transaction(doc, "SOLRADEX: Wijzig viewnaam"))
				{
					transaction.Start();
					ExtensionMethods.setViewName(ref actieveView, VoorstelNieuweViewname);
					transaction.Commit();
				}
			}
			return VoorstelNieuweViewname;
		}

		/// <summary>
		/// Stores the request in the handler and raises the external event; Revit calls the handler
		/// later, when it can.
		/// </summary>
		public static void MakeRequest(RequestId request)
		{
			if (Handler != null && ExEvent != null)
			{
				Handler.Request.Make(request);
				ExEvent.Raise();
			}
		}

		/// <summary>
		/// Copies the schedules without name matching; the returned mapping is not used.
		/// </summary>
		public static void DuplicateSchedules(Document fromDocument, IEnumerable<ViewSchedule> views, Document toDocument)
		{
			List<ElementId> viewids = views.AsEnumerable<View>().ToList<View>().ConvertAll(ViewConvertToElementId);

			// Now duplicate the element we copied.
			DuplicateElementsAcrossDocuments(fromDocument, viewids, toDocument, false);
		}

		/// <summary>
		/// Wraps the copy and any detailing copies in one transaction group, assimilated into a
		/// single undo step. Returns the last copied view found in the mapping, or null when
		/// nothing maps.
		/// </summary>
		public static View DuplicateDraftingViews(Document fromDocument, List<ElementId> viewids, Document toDocument, bool WithDetailing = false)
		{
			View result = null;
			int aantalIngevoegd = 0;
			using (TransactionGroup transactionGroup = new TransactionGroup(toDocument, "SOLRADEX: Dupliceer view"))
			{
				transactionGroup.Start();
				Dictionary<ElementId, ElementId> dictionaryCopiedElements = new Dictionary<ElementId, ElementId>();
				dictionaryCopiedElements = DuplicateElementsAcrossDocuments(fromDocument, viewids, toDocument, true);

				if (dictionaryCopiedElements != null)
				{
					foreach (ElementId fromElementId in dictionaryCopiedElements.Keys)
					{
						// Only pairs whose source and copy are both views are used.
						View fromView = fromDocument.GetElement(fromElementId) as View;
						if (fromView != null)
						{
							View toView = toDocument.GetElement(dictionaryCopiedElements[fromElementId]) as View;
							if (toView != null)
							{
								if (WithDetailing)
								{
									aantalIngevoegd = aantalIngevoegd + DuplicateDetailingAcrossViews(fromView, toView);
								}
								result = toView;
							}
						}
					}
				}
				transactionGroup.Assimilate();
			}
			return result;
		}

		/// <summary>
		/// Returns the number of detail elements copied into the new views; this is 0 when
		/// WithDetailing is false.
		/// </summary>
		public static int DuplicateDraftingViews(Document fromDocument, IEnumerable<ViewDrafting> views, Document toDocument, bool WithDetailing = false)
		{
			int aantalIngevoegd = 0;
			using (TransactionGroup transactionGroup = new TransactionGroup(toDocument, "SOLRADEX: Dupliceer view"))
			{
				transactionGroup.Start();
				List<ElementId> viewids = views.AsEnumerable<View>().ToList<View>().ConvertAll(ViewConvertToElementId);
				Dictionary<ElementId, ElementId> dictionaryCopiedElements = new Dictionary<ElementId, ElementId>();
				dictionaryCopiedElements = DuplicateElementsAcrossDocuments(fromDocument, viewids, toDocument, true);
				foreach (ElementId fromElementId in dictionaryCopiedElements.Keys)
				{
					View fromView = fromDocument.GetElement(fromElementId) as View;
					View toView = toDocument.GetElement(dictionaryCopiedElements[fromElementId]) as View;
					if (WithDetailing)
					{
						aantalIngevoegd = aantalIngevoegd + DuplicateDetailingAcrossViews(fromView, toView);
					}
				}
				transactionGroup.Assimilate();
			}
			return aantalIngevoegd;
		}

		#region Intern

		private static Dictionary<ElementId, ElementId> DuplicateElementsAcrossDocuments(Document fromDocument, ICollection<ElementId> elementIds, Document toDocument, bool findMatchingElements)
		{
			Dictionary<ElementId, ElementId> resultDictionary = new Dictionary<ElementId, ElementId>();
			bool transactieGelukt = false;
			System.Collections.Generic.ICollection<Autodesk.Revit.DB.ElementId> result = null;
			using (Transaction transaction = new Transaction(toDocument, "SOLRADEX: Dupliceer elementen"))
			{
				transaction.Start();
				CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
				// When type names clash, the destination document's types are kept and no prompt
				// is shown.
				copyPasteOptions.SetDuplicateTypeNamesHandler(new HideAndAcceptDuplicateTypeNamesHandler());
				try
				{
					result = ElementTransformUtils.CopyElements(fromDocument, elementIds, toDocument, Transform.Identity, copyPasteOptions);
					transactieGelukt = true;

				}
				catch (Exception)
				{
					transactieGelukt = false;
				}
				if (transactieGelukt)
				{
					FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
					// The preprocessor deletes the copy-duplicates warnings so the commit is not
					// held up by them.
					failOpt.SetFailuresPreprocessor(new HidePasteDuplicateTypesPreprocessor());
					transaction.Commit(failOpt);
				}
				else
				{
					transaction.RollBack();
				}
			}
			if (transactieGelukt)
			{
				if (findMatchingElements)
				{
					// Keyed by element name; Dictionary.Add throws when two elements share a name.
					Dictionary<string, ElementId> viewScheduleElementsFrom = new Dictionary<string, ElementId>();
					// The first Elevation or Section view on each side is recorded as a root, and
					// the two roots are paired at the end.
					bool firstTimeRoot = true;
					ElementId vsRootIdFrom =null;
					foreach (ElementId elemId in elementIds)
					{
						Element viewScheduleElement = fromDocument.GetElement(elemId);
						string name = viewScheduleElement.Name;
						if (!String.IsNullOrEmpty(name))
						{
							viewScheduleElementsFrom.Add(name, elemId);
							if (firstTimeRoot)
							{
								View aView = viewScheduleElement as View;
								if (aView != null)
								{
									ViewType viewtype = aView.ViewType;
									if (viewtype.ToString() == "Elevation" || viewtype.ToString() == "Section")
									{
										firstTimeRoot = false;
										vsRootIdFrom = elemId;
									}
								}
							}
						}
					}
					Dictionary<string, ElementId> viewScheduleElementsTo = new Dictionary<string, ElementId>();
					firstTimeRoot = true;
					ElementId vsRootIdTo = null;
					ICollection<Autodesk.Revit.DB.ElementId> ElementsResult = result;
					foreach (ElementId elemId in ElementsResult)
					{
						Element viewScheduleElement = toDocument.GetElement(elemId);
						string name = viewScheduleElement.Name;
						if (!String.IsNullOrEmpty(name))
						{
							viewScheduleElementsTo.Add(name, elemId);
							if (firstTimeRoot)
							{
								View aView = viewScheduleElement as View;
								if (aView != null)
								{
									ViewType viewtype = aView.ViewType;
									if (viewtype.ToString() == "Elevation" || viewtype.ToString() == "Section")
									{
										firstTimeRoot = false;
										vsRootIdTo = elemId;
									}
								}
							}
						}
					}
					if (viewScheduleElementsTo.Count < 1)
					{
						foreach (string name in viewScheduleElementsFrom.Keys)
						{
							ElementId toId;
							if (viewScheduleElementsTo.TryGetValue(name, out toId))
							{
								resultDictionary.Add(viewScheduleElementsFrom[name], toId);
							}
							else
							{
								//search for elements with different names
								foreach (string nameTo in viewScheduleElementsTo.Keys)
								{
									// Fallback match by prefix: a copy whose name is longer than
									// the source name and starts with it, for source names of two
									// or more characters. For example, "Detail 3" matches "Detail
									// 3 2".
									if(nameTo.Length > name.Length && name.Length > 1)
									{
										string lead = nameTo.Remove(name.Length);
										if (name == lead && viewScheduleElementsTo.TryGetValue(nameTo, out toId))
										{
											Element toEl = toDocument.GetElement(toId);
											View viewDuplicated = toEl as View;
											if(viewDuplicated != null)
											{
												resultDictionary.Add(viewScheduleElementsFrom[name], toId);
											}
										}
									}
								}
							}
						}
					}

					// Add throws if the source root has already been paired above.
					if (vsRootIdTo != null && vsRootIdFrom != null)
					{
						resultDictionary.Add(vsRootIdFrom, vsRootIdTo);
					}
				}
			}
			return resultDictionary;
		}

		// To duplicate detailing, viewsupplements, filled regions
		public static int DuplicateDetailingAcrossViews(View fromView, View toView)
		{
			// Collects the elements owned by fromView; the inverted filter on InvalidElementId
			// keeps only elements that have a category.
			FilteredElementCollector viewDetails = new FilteredElementCollector(
				fromView.Document, fromView.Id);

			viewDetails.WherePasses(
			   new ElementCategoryFilter(ElementId.InvalidElementId, true));

			ICollection<ElementId> viewDetailIds = viewDetails.ToElementIds();

			int tijdelijk = 0;
			// When there is nothing to copy, no transaction is opened and 0 is returned.
			if (viewDetailIds.Count > 0)
			{
				using (Transaction transaction = new Transaction(toView.Document, "SOLRADEX: Dupliceer annotatie"))
				{
					transaction.Start();

					CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
					copyPasteOptions.SetDuplicateTypeNamesHandler(new HideAndAcceptDuplicateTypeNamesHandler());

					// The view-to-view overload places copies in toView; the count of new ids is
					// the return value.
					tijdelijk = ElementTransformUtils.CopyElements(fromView, viewDetailIds, toView, Transform.Identity, copyPasteOptions).Count;
					FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
					failOpt.SetFailuresPreprocessor(new HidePasteDuplicateTypesPreprocessor());
					transaction.Commit(failOpt);
				}
			}

			return tijdelijk;
		}

		static ElementId ViewConvertToElementId(View view)
		{
			return (view.Id);
		}

		/// <summary>
		/// Makes the view active and posts DuplicateWithDetailing; no monitor is attached, so the
		/// copy is not renamed.
		/// </summary>
		public static Result DuplicateViewWithDetailing(UIApplication UiApplication, View viewtocopy)
		{
			if (UiApplication == null || viewtocopy == null)
			{
				return Result.Failed;
			}
			if (viewtocopy != null)
			{
				UiApplication.ActiveUIDocument.ActiveView = viewtocopy;
				RevitCommandId cmd = RevitCommandId.LookupPostableCommandId(PostableCommand.DuplicateWithDetailing);
				UiApplication.PostCommand(cmd);
			}
			return Result.Succeeded;
		}
		#endregion
	}
	#endregion
}
