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
	/// DhOptionDefinition waarbij een vlak dak aan de buitenzijde wordt geïsoleerd.
	/// </summary>
	public class DhOptionInsulationFlatRoofExterior : DhOptionInsulationRoofExterior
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
		/// Threshold below which the Good group is offered; it equals mMatigRC, so in Advice mode
		/// every qualifying roof also receives a Good candidate.
		/// </summary>
		private double mMinRC = 2.5;
		private double mMatigRC = 2.5;

		/// <summary>
		/// Default constructor (allow creation in XML file)
		/// </summary>
		public DhOptionInsulationFlatRoofExterior() : base()
		{
			OptionCategory = DhOptionCategory.Roof_Flat;
			Name = "Vlak dak isoleren buitenzijde";
			PresentationFilename = "InsulateFlatRoofOutside";
			Code = 72;
			#region Grouping Isolatie
			mInsulationCollection = this.AddGrouping("Insulation");
			{
				// Groups are added in the order Moderate, Good, VeryGood; the copy constructor
				// copies each group separately, so all three fields must stay in step with this
				// collection.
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
		protected DhOptionInsulationFlatRoofExterior(DhOptionInsulationFlatRoofExterior Another) : base(Another)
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
			return new DhOptionInsulationFlatRoofExterior(this);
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

			// Only roof building parts whose parts include a flat roof qualify; anything else
			// yields null so the option is not offered.
			if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.BD)
				return null;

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
				// Advice only considers roofs below 2.5, while NewStatus accepts anything below
				// 4.5; for example Rc 3.0 qualifies for NewStatus but not for Advice.
				if (rcValue >= mMatigRC)
					return null;
			}

			// Alleen toepassen wanneer er geen isolatie invulling en -laag zit
			if (!InstanceInOption.Instance.Naam.Contains("ongeïsoleerd"))
				return null;

			// A new wrapper is returned instead of the argument, so the caller receives its own
			// instance for this option.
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
			// Instances are grouped only under an option with the same Code (72), whatever the
			// instance itself is.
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

			// All instances in the group are assumed to share the Rc of the first one; an empty
			// group throws here or earlier.
			var rc = InstanceGroup.Instances.First().Instance.GeefEigenschapWaarde<double>(Property.RcValue(InstanceGroup.Instances.First().Instance));

			var ebosencode72 = Helper.GetEbosFromItem(newInstance, StructureItem.BuildingPartInsulation);
			foreach (var codes in ebosencode72)
			{
				// Single throws when a combination has zero or several profile-or-composite parts,
				// so every combination must carry exactly one.
				var dodCode72 = codes.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ProfileOrComposite);
				if (dodCode72.ID != ODSO.Isolatie)
					continue;

				foreach (var ebos in codes.EBOs)
				{
					var insttest = Helper.CreateInstanceFromEbo(ebos);
					// Takes the first composite part; a product without one throws, and only
					// products whose name contains PUR are used.
					var subinst = insttest.GeefDeelObjecten(DhDbKlasseEnum.Composite)[0];
					if (subinst.Naam.Contains("PUR"))
					{
						var sellingprice = (decimal)insttest.GeefEigenschapWaarde<double>(Property.SellingPrice(insttest));
						// In NewStatus a product with no selling price is skipped, so every
						// offered product has a price; Advice still offers zero-priced products.
						if (solutionTypes == SolutionTypes.NewStatus && sellingprice == decimal.Zero)
							continue;

						// Determine options of thickness insulation layer
						if (rc < mMaxRC)
						{
							// The VeryGood variant reuses insttest itself, while the Good and
							// Moderate variants take a tree copy first so that each solution has
							// its own thickness.
							SetInsulationThickness(insttest, 6, rc);
							var optionInstance = new DhOptionSolution(insttest);
							optionInstance.AddGrouping(mZeerGoed);
							ret.Add(optionInstance);
						}
						// Determine options of thickness insulation layer
						if (rc < mMinRC)
						{
							var newInst = Helper.TargetModel.KopieerInstantieBoom(insttest);
							SetInsulationThickness(newInst, 3.5, rc);
							var optionInstance = new DhOptionSolution(newInst);
							optionInstance.AddGrouping(mGoed);
							ret.Add(optionInstance);
						}
						// Determine options of thickness insulation layer
						if (solutionTypes == SolutionTypes.Advice)
						{
							var newInst = Helper.TargetModel.KopieerInstantieBoom(insttest);
							SetInsulationThickness(newInst, mMatigRC, rc);
							var optionInstance = new DhOptionSolution(newInst);
							optionInstance.AddGrouping(mMatig);
							ret.Add(optionInstance);
						}
					} // einde PUR
				} // einde EBOs
			} // einde dodCode72 ID == ODSO.Isolatie

			return ret;
		}

		public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
		{
			if (this.SolutionInstance == null) return new DhOptionCost();

			double MateriaalLevering = 0;
			foreach (var instance in InstanceGroup.Instances)
			{
				// The quantity is the sum of the wall-area-minus-openings figure for each grouped
				// instance; for example 20 m² and 15 m² give 35 m², which is used for both
				// material and labour.
				var aantalm2 = DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(instance.Instance);
				MateriaalLevering = MateriaalLevering + aantalm2;
			}

			var DhOptionCost = new DhOptionCost();

			DhOptionActivity DhOptionActivity;
			DhOptionActivity = new DhOptionActivity("Vlak dak aan de buitenzijde isoleren");
			var Aktiviteit = AKT.DiverseAktiviteitenBijElkaar;
			var Gebruiksplaats = AKTSO.PlatDakNaisolerenBuitenzijde;
			// Material is priced at the selling price of the chosen solution for the summed area
			// at the high tax rate.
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
