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
	/// DhOptionDefinition waarbij een vlak dak aan de binnenzijde wordt geïsoleerd.
	/// </summary>
	public class DhOptionInsulationFlatRoofInterior : DhOptionInsulationRoofInterior
	{
		private readonly DhOptionSolutionGroupCollection mInsulationCollection;
		private readonly DhOptionSolutionGroup mMatig;
		private readonly DhOptionSolutionGroup mGoed;
		private readonly DhOptionSolutionGroup mZeerGoed;

		/// <summary>
		/// Max Rc for plat dak is 4.5
		/// </summary>
		private double mMaxRC = 4.5;
		/// <summary>
		/// There is no separate minimum Rc here, so this option never produces a Good group.
		/// </summary>
		private double mMatigRC = 2.5;

		/// <summary>
		/// Default constructor (allow creation in XML file)
		/// </summary>
		public DhOptionInsulationFlatRoofInterior() : base()
		{
			OptionCategory = DhOptionCategory.Roof_Flat;
			Name = "Vlak dak isoleren binnenzijde";
			PresentationFilename = "InsulateFlatRoofInside";
			Code = 1166;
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
		protected DhOptionInsulationFlatRoofInterior(DhOptionInsulationFlatRoofInterior Another) : base(Another)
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
			return new DhOptionInsulationFlatRoofInterior(this);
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

			// The option stays on offer only while the roof construction has no insulation part of
			// its own.
			if (!InstanceInOption.Instance.GeefDeelObjectIds().Contains(BDSO.VlakDak))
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
			// A roof with no roof-construction part is rejected, because the insulation check
			// below needs that part.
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

			var structureInst = Helper.GetStructureInstance(newInstance, StructureItem.BuildingPartRoofConstruction);
			if (structureInst == null)
				return ret;

			// Current Thickness of roof
			var thickness = structureInst.GeefEigenschapWaarde<double>(Property.Thickness(structureInst));

			var ebosencode75 = Helper.GetEbosFromItem(structureInst, StructureItem.PartInsulation);
			foreach (var codes in ebosencode75)
			{
				// Each product combination must have exactly one group-characteristic part, one
				// profile-or-composite part and one accessory part, otherwise Single throws; only
				// stone-wool monolith blankets pass the name filters.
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
								// Products thicker than 100 go into VeryGood; thinner ones are
								// offered only in Advice mode, as Moderate.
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
				// The summed area is used for both the material quantity and the labour quantity.
				var aantalm2 = DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(instance.Instance);
				MateriaalLevering = MateriaalLevering + aantalm2;
			}

			var DhOptionCost = new DhOptionCost();

			DhOptionActivity DhOptionActivity;
			DhOptionActivity = new DhOptionActivity("Vlak dak aan de binnenzijde isoleren");
			var Aktiviteit = AKT.DiverseAktiviteitenBijElkaar;
			var Gebruiksplaats = AKTSO.PlatDakNaisolerenBinnenzijde;
			DhOptionActivity.AddActivity(EfficacyType.Material,
										 MateriaalLevering: Helper.GetSellingPrice(this.SolutionInstance.Instance),
										 Eenheid: Helper.GetUnit(this.SolutionInstance.Instance),
										 Hoeveelheid: (decimal)MateriaalLevering,
										 Belasting: TaxType.High);
			Helper.AddActivityLabour(Aktiviteit, DhOptionActivity, MateriaalLevering, Gebruiksplaats);

			var ActObject = Helper.AddActivityObject(Aktiviteit, Gebruiksplaats);
			DhOptionActivity.Explanation = ActObject.GeefEigenschapWaarde<string>(Property.ActivityJobDescription);

			DhOptionCost.Name = this.SolutionInstance.Instance.Naam;
			DhOptionCost.Activities.Add(DhOptionActivity);
			return DhOptionCost;
		}
	}
}
