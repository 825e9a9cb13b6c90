using CYMELIA;
using DorviNo;
using DhGebouwModel.Grid;
using DhObject;
using DhOptionsLibrary.Helpers;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhOptionsLibrary.Roof
{
	/// <summary>
	/// DhOptionDefinition waarbij een hellend dak aan de binnenzijde wordt geïsoleerd.
	/// </summary>
	public class DhOptionInsulationPitchedRoofInside : DhOptionInsulationRoofInterior
	{
		private readonly DhOptionSolutionGroupCollection mInsulationCollection;
		private readonly DhOptionSolutionGroup mMatig;
		private readonly DhOptionSolutionGroup mGoed;
		private readonly DhOptionSolutionGroup mZeerGoed;

		/// <summary>
		/// Max Rc for hellend dak is 4.5
		/// </summary>
		private double mMaxRC = 4.5;
		/// <summary>
		/// There is no minimum Rc threshold, so no Good solutions are produced for this option.
		/// </summary>
		private double mMatigRC = 2.5;

		/// <summary>
		/// Default constructor (allow creation in XML file)
		/// </summary>
		public DhOptionInsulationPitchedRoofInside() : base()
		{
			OptionCategory = DhOptionCategory.Roof_Pitched;
			Name = "Hellend dak isoleren binnenzijde";
			PresentationFilename = "InsulatePitchedRoofInside";
			Code = 70;
			#region Grouping Isolatie
			mInsulationCollection = this.AddGrouping("Insulation");
			{
				mMatig = mInsulationCollection.AddGroup("Moderate");
				mGoed = mInsulationCollection.AddGroup("Good");
				mZeerGoed = mInsulationCollection.AddGroup("VeryGood");
			}
			#endregion
		}

		/// <summary>
		/// Copy constructor (for getting an option from a base option)
		/// </summary>
		/// <param name="Another"></param>
		protected DhOptionInsulationPitchedRoofInside(DhOptionInsulationPitchedRoofInside Another) : base(Another)
		{
			// You need to create copies of the objects that should not be referred to the base object
			mInsulationCollection = new DhOptionSolutionGroupCollection(Another.mInsulationCollection);
			mMatig = new DhOptionSolutionGroup(Another.mMatig);
			mGoed = new DhOptionSolutionGroup(Another.mGoed);
			mZeerGoed = new DhOptionSolutionGroup(Another.mZeerGoed);
		}

		/// <summary>
		/// Creates a copy of this option
		/// </summary>
		/// <returns></returns>
		public override DhOptionDefinition Copy()
		{
			return new DhOptionInsulationPitchedRoofInside(this);
		}

		/// <summary>
		/// Returns if this instance has the expected structure (top levels only)
		/// </summary>
		/// <param name="InstanceInOption"></param>
		/// <param name="solutionTypes"></param>
		/// <returns></returns>
		public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
		{
			if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
				return null;

			if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.BD)
				return null;

			// Only building parts with a pitched-roof part are accepted; the Rc and
			// existing-insulation checks follow.
			if (!InstanceInOption.Instance.GeefDeelObjectIds().Contains(BDSO.HellendDak))
				return null;

			var rcGuid = Property.RcValue(InstanceInOption.Instance);
			var rcValue = InstanceInOption.Instance.GeefEigenschapWaarde<double>(rcGuid);

			// SolutionType NewStatus, alle oplossingen kijken naar RC waarde
			if (solutionTypes == SolutionTypes.NewStatus)
			{
				// Als de rc bovenstaande waarde heeft komt de optie niet in aanmerking
				if (rcValue >= mMaxRC)
					return null;
			}
			// SolutionType Advice, alle oplossingen met lage en gemiddelde Rc's kijken naar RC waarde
			else
			{
				if (rcValue >= mMatigRC)
					return null;
			}

			// Alleen toepassen wanneer er geen isolatie invulling en -laag zit
			var roofconstruction = Helper.GetStructureInstance(InstanceInOption.Instance, StructureItem.BuildingPartRoofConstruction);
			// An existing insulation part below the roof construction rules the option out; a roof
			// with no construction part is rejected as well.
			if (roofconstruction == null)
				return null;

			if (Helper.GetStructureInstance(roofconstruction, StructureItem.PartInsulation) != null)
				return null;

			return new DhInstanceInOption(InstanceInOption);
		}

		/// <summary>
		/// Returns True when this Instance can be in the same group of instances.
		/// </summary>
		/// <param name="Instance"></param>
		/// <param name="InstanceGroup"></param>
		/// <returns></returns>
		public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
		{
			if (InstanceGroup.OptionDefinition.Code != this.Code) return false;

			return true;
		}

		/// <summary>
		/// Returns the set of possible DhOptionSolutions
		/// </summary>
		/// <returns></returns>
		public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
		{
			var ret = new List<DhOptionSolution>();

			// Clone from exisiting instance
			var newInstance = base.CreateInsulationRoofInstance(InstanceGroup.Instances.First());
			if (newInstance == null)
				return ret;

			// The roof-construction thickness limits which insulation thicknesses
			// GetBestThicknessInsulation returns.
			var structureInst = Helper.GetStructureInstance(newInstance, StructureItem.BuildingPartRoofConstruction);
			if (structureInst == null)
				return ret;

			// Current Thickness of roof
			var thickness = structureInst.GeefEigenschapWaarde<double>(Property.Thickness(structureInst));

			var ebosencode72 = Helper.GetEbosFromItem(structureInst, StructureItem.PartInsulation);
			foreach (var codes in ebosencode72)
			{
				var dodCode75 = codes.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk);
				if (dodCode75.SysNaam.Contains("steenwol"))
				{
					var dodCode72 = codes.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ProfileOrComposite);
					if (dodCode72.SysNaam.Contains("isolatiedeken"))
					{
						// Monoliet
						var dodCode74 = codes.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.Accessory);
						if (dodCode74.SysNaam.Contains("monoliet"))
						{
							foreach (var insttest in GetBestThicknessInsulation(thickness, codes))
							{
								var newThickness = insttest.GeefEigenschapWaarde<double>(Property.Thickness(insttest));
								// Thicknesses above 100 become VeryGood; thinner ones appear only
								// in Advice, as Moderate.
								if (newThickness > 100)
								{
									var sellingprice = (decimal)insttest.GeefEigenschapWaarde<double>(Property.SellingPrice(insttest));
									if (solutionTypes == SolutionTypes.NewStatus && sellingprice == decimal.Zero)
										continue;

									var optionInstance = new DhOptionSolution(insttest);
									optionInstance.AddGrouping(mZeerGoed);
									ret.Add(optionInstance);
								}
								else if (solutionTypes == SolutionTypes.Advice)
								{
									var optionInstance = new DhOptionSolution(insttest);
									optionInstance.AddGrouping(mMatig);
									ret.Add(optionInstance);
								}
							} // einde ebos
						} // einde monoliet
					} // einde isolatiedeken
				} // einde steenwol
			} // einde codes

			return ret;
		}

		public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
		{
			if (this.SolutionInstance == null) return new DhOptionCost();

			double MateriaalLevering = 0;
			foreach (var instance in InstanceGroup.Instances)
			{
				var aantalm2 = DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(instance.Instance);
				MateriaalLevering = MateriaalLevering + aantalm2;
			}

			var DhOptionCost = new DhOptionCost();

			DhOptionActivity DhOptionActivity;
			DhOptionActivity = new DhOptionActivity("Hellend dak isoleren aan de binnenzijde");
			// This uses its own activity id and overloads without a usage-place argument, unlike
			// the other roof options.
			var Aktiviteit = AKT.InsulatingPitchedRoofInside;
			var materialPrice = Helper.GetUnit(this.SolutionInstance.Instance);
			// A solution without a unit yields an empty cost, and nothing is added for labour.
			if (materialPrice == null)
				return new DhOptionCost();
			// Labour is added before material here, so the activity order differs from the other
			// roof options.
			Helper.AddActivityLabour(Aktiviteit, DhOptionActivity, MateriaalLevering);
			DhOptionActivity.AddActivity(EfficacyType.Material, MateriaalLevering: Helper.GetSellingPrice(this.SolutionInstance.Instance),
													Eenheid: materialPrice,
													Hoeveelheid: (decimal)MateriaalLevering,
													Belasting: TaxType.High);
			var ActObject = Helper.AddActivityObject(Aktiviteit);
			DhOptionActivity.Explanation = ActObject.GeefEigenschapWaarde<string>(Property.ActivityJobDescription);

			DhOptionCost.Name = this.SolutionInstance.Instance.Naam;
			DhOptionCost.Activities.Add(DhOptionActivity);
			return DhOptionCost;
		}
	}
}
