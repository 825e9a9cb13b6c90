/*
 * Finds every family instance in the active document whose orientation reads as mirrored and makes
 * those instances the current selection. The constructor captures the application and the active
 * document. SelecteerGespiegeldeObjecten collects all FamilyInstance elements and asks
 * ElementIsMirrored about each one. It then passes the matching ids to ChangeSelection, which
 * replaces whatever was selected before.
 */
#region Namespaces
using System.Collections.Generic; 

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
#endregion // Namespaces

namespace LanlaVo.SelecteerFilter
{
    internal class SOLRADEXSelecteer 
	{
		#region Properties
		Document m_doc;
		UIApplication m_UIApp;
		public Document doc
		{
			get
			{
				return m_doc;
			}
			private set
			{
				m_doc = value;
			}
		}
		public UIApplication UIApp
		{
			get
			{
				return m_UIApp;
			}
			private set
			{
				m_UIApp = value;
			}
		}
		#endregion //Properties

		#region Constructor
		/// <summary>
		/// A null application or a missing active UI document leaves doc null, and
		/// SelecteerGespiegeldeObjecten then returns at once without touching the selection.
		/// </summary>
		public SOLRADEXSelecteer(UIApplication uiApp)
		{
			if (uiApp == null)
			{
				return;
			}
			UIApp = uiApp;
			if (UIApp.ActiveUIDocument != null)
			{
				doc = UIApp.ActiveUIDocument.Document;
			} 
		} 
		#endregion //Constructor
		#region Hulpmethodes
		public bool SelecteerGespiegeldeObjecten()
		{
			bool success = false;

			if (doc == null || doc.IsValidObject == false)
			{
				return success;
			}

			UIDocument uidoc = UIApp.ActiveUIDocument;
			if (uidoc == null || uidoc.IsValidObject == false)
			{
				return success;
			}
			// Only family instances are gathered, so walls and other system elements never reach
			// the mirror test.
			ElementClassFilter filter = new ElementClassFilter(typeof(FamilyInstance));
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			List<Element> objects = collector.WherePasses(filter).ToElements() as List<Element>;

			List<ElementId> mirroredelements = new List<ElementId>();
			foreach (Element keuteneiland in objects)
			{
				if (keuteneiland != null && keuteneiland.IsValidObject && ElementIsMirrored(keuteneiland) != 0)
				{
					mirroredelements.Add(keuteneiland.Id);
				}
			}
			// With no matches the current selection is left as it was.
			if (mirroredelements.Count > 0)
			{
				ChangeSelection(uidoc, ref mirroredelements);
			}


			return success;
		}
		/// <summary>
		/// Returns 1 for mirrored, 0 otherwise; a set type-level flip parameter inverts the
		/// instance result.
		/// </summary>
		int ElementIsMirrored(Element element)
		{
			int Mirrored = 0;
			if (element == null || element.IsValidObject == false)
			{
				return Mirrored;
			}

			FamilySymbol familyType = null;
			FamilyInstance element_FamInst = element as FamilyInstance;
			if (element_FamInst != null && element_FamInst.IsValidObject == true)
			{
				familyType = element_FamInst.Symbol;
			}

			// Elements that are not family instances have no symbol and fall through with 0.
			if (familyType != null && familyType.IsValidObject == true)
			{
				Parameter flipParm = familyType.get_Parameter(BuiltInParameter.FAMILY_ASYMMETRIC_PART_FLIP_VERT_FROM_CLOSED_LEFT_RIGHT);
				bool typeFlipped = false;
				if (flipParm != null && flipParm.HasValue)
				{
					typeFlipped = flipParm.AsInteger() != 0;
				}
				{
					bool isFaceFlipped = false;
					bool isHandFlipped = false;
					if (element_FamInst != null)
					{
						isFaceFlipped = element_FamInst.FacingFlipped;
						isHandFlipped = element_FamInst.HandFlipped;
					}
					if (element is Wall wal && wal.Flipped == true)
					{
						isFaceFlipped = !isFaceFlipped;
					}

					// Facing and hand flipped together amount to a rotation, so only a single flip
					// counts, and the type flag then inverts the answer. Example: FacingFlipped
					// true and HandFlipped false give true, so with the flag at 0 the result is 1,
					// and with the flag set it becomes 0.
					if ((isFaceFlipped != isHandFlipped) != typeFlipped)
					{
						Mirrored = 1;
					}
				}
			}
			return Mirrored;
		}
		private void ChangeSelection(UIDocument uidoc, ref List<ElementId> elements)
		{
			ICollection<ElementId> selectedElements = uidoc.Selection.GetElementIds();
			// SetElementIds replaces the whole selection with the given ids rather than adding to
			// it.
			uidoc.Selection.SetElementIds(elements);

			if (elements.Count == 0)
			{
				TaskDialog.Show("SOLRADEX Selecteer", "Er zijn geen elementen gevonden!");
			}


		}

		#endregion //Hulpmethodes
	}
}
