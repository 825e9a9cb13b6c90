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
	/// DhOptionDefinition waarbij een hellend dak aan de buitenzijde wordt geïsoleerd.
	/// </summary>
	public class DhOptionInsulationPitchedRoofExterior : DhOptionInsulationRoofExterior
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
		/// Below 2.5 the Good candidate at Rc 3.5 is also created; mMinRC and mMatigRC are equal,
		/// so Advice roofs always qualify for Good.
		/// </summary>
		private double mMinRC = 2.5;
		private double mMatigRC = 2.5;

		/// <summary>
		/// Default constructor (allow creation in XML file)
		/// </summary>
		public DhOptionInsulationPitchedRoofExterior() : base()
		{
			OptionCategory = DhOptionCategory.Roof_Pitched;
			Name = "Hellend dak isoleren buitenzijde";
			PresentationFilename = "InsulatePitchedRoofOutside";
			Code = 1158;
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
		protected DhOptionInsulationPitchedRoofExterior(DhOptionInsulationPitchedRoofExterior Another) : base(Another)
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
			return new DhOptionInsulationPitchedRoofExterior(this);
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

			// Only building parts with a pitched-roof part are accepted.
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
			if (!InstanceInOption.Instance.Naam.Contains("ongeïsoleerd"))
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

			// The result is not checked for null before it is passed to GetEbosFromItem.
			var instInsulation = Helper.GetStructureInstance(newInstance, StructureItem.BuildingPartInsulation);

			var ebosencode78 = Helper.GetEbosFromItem(instInsulation, StructureItem.PartElement);
			foreach (var codes in ebosencode78)
			{
				var dodCode = codes.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk);

				var dodCode72 = codes.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ProfileOrComposite);
				// Only combinations whose group-characteristic part has an empty or null system
				// name are kept.
				if (!string.IsNullOrEmpty(dodCode.SysNaam))
					continue;

				foreach (var ebos in codes.EBOs)
				{
					// Products must contain "variabele Rc" in their name; the two Contains checks
					// below exclude some of those products.
					if (!ebos.KenmerkDO.SysNaam.Contains("variabele Rc"))
						continue;

					if (ebos.KenmerkDO.SysNaam.Contains("boeiverjonging"))
						continue;

					if (ebos.KenmerkDO.SysNaam.Contains("gootverjonging"))
						continue;

					// The current Rc is read from the first grouped instance, so all instances are
					// judged by that one value.
					var currentRc = InstanceGroup.Instances.First().Instance.GeefEigenschapWaarde<double>(Property.RcValue(InstanceGroup.Instances.First().Instance));

					// Determine options of rc value
					if (currentRc < mMaxRC)
					{
						var instBuildingPartInsulation = Helper.CreateInstanceInConstruction(newInstance, StructureItem.BuildingPartInsulation, ebos);
						// Unlike the flat roof, the insulation is applied by setting the Rc value
						// directly (6, 3.5 or 2.5) instead of a thickness.
						instBuildingPartInsulation.ZetEigenschap(Property.RcValue(instBuildingPartInsulation), 6d);
						var optionSolution = new DhOptionSolution(instBuildingPartInsulation);
						optionSolution.AddGrouping(mZeerGoed);
						ret.Add(optionSolution);
					}
					// Determine options of rc value
					if (currentRc < mMinRC)
					{
						var instBuildingPartInsulation = Helper.CreateInstanceInConstruction(newInstance, StructureItem.BuildingPartInsulation, ebos);
						instBuildingPartInsulation.ZetEigenschap(Property.RcValue(instBuildingPartInsulation), 3.5);
						var optionSolution = new DhOptionSolution(instBuildingPartInsulation);
						optionSolution.AddGrouping(mGoed);
						ret.Add(optionSolution);
					}
					// Determine options of rc value
					if (solutionTypes == SolutionTypes.Advice)
					{
						var instBuildingPartInsulation = Helper.CreateInstanceInConstruction(newInstance, StructureItem.BuildingPartInsulation, ebos);
						instBuildingPartInsulation.ZetEigenschap(Property.RcValue(instBuildingPartInsulation), mMatigRC);
						var optionSolution = new DhOptionSolution(instBuildingPartInsulation);
						optionSolution.AddGrouping(mMatig);
						ret.Add(optionSolution);
					}
				} // einde EBOs
			} // einde codes
			// The temporary clone is removed once its insulation instances have been created from
			// it.
			Helper.RemoveObject(newInstance);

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
			DhOptionActivity = new DhOptionActivity("Hellend dak isoleren aan de buitenzijde");
			var Aktiviteit = AKT.DiverseAktiviteitenBijElkaar;
			var Gebruiksplaats = AKTSO.InsulatingPitchedRoofExterior;
			var materialPrice = (decimal)SolutionInstance.Instance.GeefEigenschapWaarde<double>(Property.SellingPrice(SolutionInstance.Instance));
			// A zero price is replaced by 1 so the material line never ends up at zero cost.
			if (materialPrice == decimal.Zero)
				materialPrice = decimal.One;
			DhOptionActivity.AddActivity(EfficacyType.Material,
										 MateriaalLevering: materialPrice,
										 Eenheid: Helper.GetUnit(this.SolutionInstance.Instance),
										 Hoeveelheid: (decimal)MateriaalLevering,
										 Belasting: TaxType.High);
			// Labour and the explanation text are added only when the activity id is non-empty.
			if (Aktiviteit != Guid.Empty)
			{
				Helper.AddActivityLabour(Aktiviteit, DhOptionActivity, MateriaalLevering, Gebruiksplaats);

				var ActObject = Helper.AddActivityObject(Aktiviteit, Gebruiksplaats);
				DhOptionActivity.Explanation = ActObject.GeefEigenschapWaarde<string>(Property.ActivityJobDescription);
			}

			var instanceMat = Helper.GetInstancePartObject(SolutionInstance.Instance, DhDbKlasseEnum.Accessory);
			var rc = SolutionInstance.Instance.GeefEigenschapWaarde<double>(Property.RcValue(SolutionInstance.Instance));
			// The cost name joins the accessory part name with the Rc, for example "<part> RC
			// 3.5"; a missing accessory part throws here.
			DhOptionCost.Name = instanceMat.Naam + " RC " + rc;
			DhOptionCost.Activities.Add(DhOptionActivity);
			return DhOptionCost;
		}
	}
}
