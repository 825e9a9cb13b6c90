/*
 * Test wizard that builds one named test dwelling in the opened building model and can show its
 * geometry. Start opens the model, sets its type to Stramien and reads options from a dialog. It
 * copies those options onto a grid construction creator and onto roof offset overrides set through
 * static RoofMaker calls. It then calls RunDeTestWoning, which finds a public static TestDwellings
 * method by case-insensitive name through reflection and invokes it. The roof overrides are reset
 * right after that call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CYMELIA;
using DBBCommonUI;
using LorsaLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using TelroRix;
using DhObject;
using FenleRex;
using GalreLin;
using Stramien.Gebouw;

namespace TelroRixUI
{
	public class DhKozijnWzWoningKoningWoningen : DhKozijnWzKern, CYMELIA.IDhWzEntree
	{
		private const string mWizardNaam = "Woning koning test";

		public static string WizardNaam { get { return mWizardNaam; } }

		public static bool IsWizardInzetbaar
		{
			get { return GeefNamenVanInzetbareWizards().Contains(mWizardNaam); }
		}

		public string Naam
		{
			get { return mWizardNaam; }
		}

		public override DhWzResultaat Start(DhInstantie Target, DhWzCommunicatie Communicatie)
		{
			var controller = DhKozijnGebouwmodelCommunicator.Maak(Communicatie.GebouwController);
			// A null model aborts the wizard before the model type is changed or the dialog is
			// shown.
			var model = controller.Open(true);
			if (model == null)
			{
				return DhWzResultaat.MaakAfgebrokenResultaat();
			}

			var gebouwModel = model.GebouwModel;
			gebouwModel.ModelType = InstantiesModelType.Stramien;

			var testForm = new FormWoningKoningTest();

			if (testForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
			{
				return DhWzResultaat.MaakAfgebrokenResultaat();
			}

			var gridConstructionCreator = GridConstructionCreatorFactory.MakeGridConstructionCreator();

			gridConstructionCreator.DebugOverrides = new GridConstructionCreatorDebugOverrides
			{
				WithCommonWalls = testForm.WithCommonWalls,
				WithWindows = testForm.WithWindows,
				WithLoggia1 = testForm.WithLoggia1,
				WithLoggia2 = testForm.WithLoggia2,
				WithBalcony1 = testForm.WithBalcony1,
				WithBalcony2 = testForm.WithBalcony2,
				WithOverhang = testForm.WithOverhang,
				CommonWallAsFacade = testForm.WithCommonWallAsFacade
			};

			// One offset variable serves all three queries; each override is set only when its
			// query returns true, using offset as that call left it.
			int offset = 0;
			if (testForm.WithGutterOffset(ref offset))
			   { RoofMaker.SetGutterOffsetOverride(offset); }
			if (testForm.WithFacadeOffset(ref offset))
			   { RoofMaker.SetFacadeOffsetOverride(offset); }
			if (testForm.WithFlatroofOffset(ref offset))
			   { RoofMaker.SetFlatroofOffsetOverride(offset); }

			// Null here means no TestDwellings method matched the dialog's name, which leads to a
			// failed result below.
			var dwelling = RunDeTestWoning(testForm.TestWoningName(),
				gridConstructionCreator,
				gebouwModel,
				Zoektocht.Model);

			// Clears the overrides set above so they do not carry over to later RoofMaker use.
			RoofMaker.ResetOffsetOverrides();

			if (dwelling == null)
			{
				return DhWzResultaat.MaakGefaaldResultaat();
			}
			// Any result that is not a DwellingWithExpectedDimensions also counts as a failure.
			DwellingWithExpectedDimensions dim = dwelling as DwellingWithExpectedDimensions;
			if (dim == null)
			{
				return DhWzResultaat.MaakGefaaldResultaat();
			}

			var instance = dim.Instance;

			// rim is handed to DwellingSanitizer only when the basic layout is chosen, and is
			// merged into the shown geometry either way.
			DhGeGeometrie rim = new DhGeGeometrie();

			if (testForm.WithBasicLayout == true)
			{
				LayoutCreatorForTestDwelling.AddLayouts(InstanceDefaults.HardcodedDefaults,
					instance,
					gebouwModel,
					Zoektocht.Model,
					LayoutCreatorForTestDwelling.LayoutConfiguratieDwellingEnum.FrontBackRoom);

				DwellingSanitizer.UpdateDwelling(instance, gebouwModel, Zoektocht.Model, rim);
			}

			// Toon de geometrie
			if (instance != null && testForm.ShowGeometrieInViewer)
			{
				DhGeGeometrie geo = instance.GeefEigenschapWaarde<DhGeGeometrie>(Property.BuildingGeometrie, null, true, true);
				if (geo != null)
				{
					// Both the definitions and the Model2D5 items of rim are added to the instance
					// geometry before it is shown.
					geo.MergeDefinities(rim);
					geo.Model2D5.AddRange(rim.Model2D5);

					geo.Toon("geometrie");
				}
			}

			return DhWzResultaat.MaakGeslaagdResultaat(true, instance, true);
		}

		/// <summary>
		/// Resolves naam to a public method on TestDwellings and returns whatever that method
		/// returns, or null when no name matches.
		/// </summary>
		private object RunDeTestWoning(string naam,
			GridConstructionCreator gridConstructionCreator,
			DhInstantiesModel buildingModel,
			DhModel searchModel)
		{
			// Every type in the TestDwellings assembly is walked, but only TestDwellings itself is
			// searched.
			Assembly segLib = typeof(TestDwellings).Assembly;
			var types = segLib.GetTypes();

			foreach (var t in types)
			{
				if (t == typeof(TestDwellings))
				{
					MemberInfo[] infos = t.GetMethods();

					foreach (var inf in infos)
					{
						// Matching ignores case, so a dialog name differing from the method name
						// only in letter case still matches; the first such method wins.
						if (inf.ReflectedType.IsPublic && (string.Compare(inf.Name.ToString(), naam, true) == 0))
						{
							// This lookup uses the exact method name found by the match above.
							var method = t.GetMethod(inf.Name, BindingFlags.Public | BindingFlags.Static);

							// The matched method must be static and accept these four arguments in
							// this order; its return value is passed back unchanged.
							return method.Invoke(null, new object[] { InstanceDefaults.HardcodedDefaults, gridConstructionCreator, buildingModel, searchModel });
						}
					}
				}
			}

			// No match: Start turns this null into a failed result.
			return null;
		}
	}
}
