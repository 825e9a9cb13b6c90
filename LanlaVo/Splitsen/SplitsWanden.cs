/*
 * Holds the shared pieces of a wall-splitting command. These are a helper that closes a
 * transaction group, a helper that turns a flipped wall back to unflipped, and a failure
 * preprocessor that clears warnings and resolves errors during commits. The data classes below
 * carry a wall's geometry, constraints, phases, layer centrelines and hosted inserts as plain
 * fields, and WandFilter limits interactive picking to walls. The wall helper changes the model,
 * so it must run inside an open transaction.
 */
#region Namespaces
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using SolbeDex;

#endregion // Namespaces

namespace LanlaVo.Splitsen
{
	[Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public partial class SplitsWanden : IExternalCommand
	{
		#region Methodes
		/// <summary>
		/// Acts only while the group is started and status still says Started, so a repeated call
		/// does nothing once status has been updated. Committing renames the group and assimilates
		/// its transactions into one undo entry; otherwise everything is rolled back.
		/// </summary>
		private void SluitGroupTransactie(ref TransactionGroup transgroup, ref TransactionStatus status, string Toelichting, bool Commit = true)
		{
			if (transgroup != null && transgroup.HasStarted() == true && status == TransactionStatus.Started)
			{
				if (Commit == true)
				{
					transgroup.SetName(Toelichting);
					status = transgroup.Assimilate();
				}
				else
				{
					status = transgroup.RollBack();
				}
			}
		}
		private bool ZetWandOngespiegeld(ref Wall wand)
		{
			bool success = false;
			if (wand == null)
			{
				return success;
			}


			// Pinned walls are left untouched and reported as a failure.
			if (wand.Flipped == true && wand.Pinned == false)
			{
				wand.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).Set(0);
				Autodesk.Revit.DB.Location loc = wand.Location;
				if (loc != null)
				{
					// Reversing the location curve and calling Flip together change the wall's
					// orientation. The slant angle is then negated, and zero angles are left as
					// they are.
					Autodesk.Revit.DB.Curve reversedCurve = (loc as LocationCurve).Curve.CreateReversed();
					(loc as LocationCurve).Curve = reversedCurve;
					wand.Flip();

					double hellingshoek = DhRvSplitsWanden.GeefWandHellingshoek(wand);
					if (Math.Abs(hellingshoek) > 0)
					{
						DhRvSplitsWanden.ZetWandHellingshoek(ref wand, -hellingshoek);
					}
					// Success is reported only when the wall actually reads unflipped afterwards.
					if (wand.Flipped == false)
					{
						success = true;
					}

				}
			}
			return success;
		}
		#endregion //Methodes
		public class FailurePreproccessor : IFailuresPreprocessor
		{
			public string ErrorMessage { get; set; } = "";
			public string ErrorSeverity { get; set; } = "";
			public FailurePreproccessor()
			{
				ErrorMessage = string.Empty;
				ErrorSeverity = string.Empty;
			}
			/// <summary>
			/// Warnings are deleted and anything more severe is resolved, so ErrorMessage and
			/// ErrorSeverity end up holding the last failure seen. Returning ProceedWithCommit
			/// after a resolution asks Revit to commit again; otherwise Continue lets processing
			/// carry on.
			/// </summary>
			public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
			{
				IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();
				bool deleted = false;
				foreach (FailureMessageAccessor failure in failures)
				{
					FailureDefinitionId id = failure.GetFailureDefinitionId();
					try
					{
						ErrorMessage = failure.GetDescriptionText();
					}
					catch
					{
						ErrorMessage = "Onbekende fout";
					}
					try
					{
						FailureSeverity fseverity = failure.GetSeverity();
						ErrorSeverity = fseverity.ToString();
						if (fseverity == FailureSeverity.Warning)
						{
							failuresAccessor.DeleteWarning(failure);
						}
						else
						{
							failuresAccessor.ResolveFailure(failure);
							deleted = true;
						}
					}
					catch { }
				}

				if (deleted)
				{
					return FailureProcessingResult.ProceedWithCommit;
				}
				else
				{
					return FailureProcessingResult.Continue;
				}
			}
		}
	}
	/// <summary>
	/// Flat record of one wall's settings. The fields hartlijnen, Parameters and openingen start as
	/// empty lists, while the other reference fields start null.
	/// </summary>
	public class WandElement
	{
		public ElementId Wandid;
		public double dikte;
		public double hoogte;
		public double offsetOK;
		public double offsetBK;
		public double hellingshoek;
		public ElementId Levelid;
		public ElementId BaseConstraint;
		public ElementId TopConstraint;
		public Curve curve;
		public WallType wandType;
		public List<ElementId> wandInserts;
		public List<Element> koppelingen;
		public ElementId PhaseCreated;
		public ElementId PhaseDemolished;
		public List<curveData> hartlijnen = new List<curveData>();
		public List<Parameter> Parameters = new List<Parameter>();
		public List<InsertData> openingen = new List<InsertData>();
		public int matStruct;
		public XYZ buitenkant;
		public bool Flipped;
	}
	public class InsertData
	{
		public ElementId Wandid;
		public XYZ LocatiePunt;
		public double rotatie;
		public Curve locatieCurve;
		public FamilySymbol symbool;
		public bool Zijde;
		public bool handFlip;
		public bool facingFlip;
		public XYZ handRichting;
		public XYZ faceRichting;
		public bool orientation;
		public XYZ tweedePunt;
		public ElementId PhaseCreated;
		public ElementId PhaseDemolished;
		public ElementId laagId;
		public List<Parameter> Parameters = new List<Parameter>();
		public Dictionary<string, object> instParm = new Dictionary<string, object>();
	}
	public class curveData
	{
		public Curve curve;
		private string m_matNaam = string.Empty;
		public string matNaam
		{
			get
			{
				return m_matNaam;
			}
			set
			{
				m_matNaam = value;
			}
		}
		public ElementId matId;
		public double dikte;
		public WallType wandType;
		public bool matStruct;
	}
	public class WandFilter : ISelectionFilter
	{
		#region ISelectionFilter Members
		/// <summary>
		/// Only walls can be picked, and AllowReference rejects every reference, so faces and edges
		/// cannot be selected.
		/// </summary>
		public bool AllowElement(Element elem)
		{
			if (elem is Wall)
				return true;

			return false;
		}
		public bool AllowReference(Reference reference, XYZ position)
		{
			return false;
		}
		#endregion //ISelectionFilter Members
	}
}
