/*
 * Writes plain-text parameter dumps, one file per element, named as the configured prefix plus the
 * element name plus ".txt". It covers each family and its types, each wall type, each
 * CeilingAndFloor element, and each element in a set of building categories. StreamParameters
 * writes one line per parameter for all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace FamilyBeheer
{
	// ---------------------------------------------------------------------------
	public static class FamilyExport
	{
		// ---------------------------------------------------------------------------
		private static string mFamilyInfoFilePad = FamilyConfig.Default.FamilyInfoUitvoer;

		// -------------------------------------------------
		public static void MaakFamilyParametersExport(Document Doc)
		{
			foreach (Family family in FamilyDocBeheer.BepaalFamilieDefinitieLijst(Doc))
			{
				// StreamWriter overwrites an existing file, so elements that share a name leave
				// only the last one's dump.
				TextWriter ttt = new StreamWriter(mFamilyInfoFilePad + family.Name + ".txt");
				StreamParameters(ttt, family.Parameters);
				// Each type gets a "Family symbol:" header line, and its parameters follow the
				// family's own.
				foreach (ElementId Id in family.GetFamilySymbolIds())
				{
					var symbol = Doc.GetElement(Id) as FamilySymbol;
					ttt.WriteLine("Family symbol: {0}", symbol.Name);
					StreamParameters(ttt, symbol.Parameters);
				}
				ttt.Close();
			}

			FilteredElementCollector collector = new FilteredElementCollector(Doc);
			var Filter = new ElementClassFilter(typeof(WallType)); // Filter op class elementtype
			collector.WherePasses(Filter);
			foreach (Element elm in collector.ToElements() as List<Element>)
			{
				var Element1 = elm as WallType;
				var ttt1 = new StreamWriter(mFamilyInfoFilePad + Element1.Name + ".txt");
				StreamParameters(ttt1, Element1.Parameters);
				ttt1.Close();
			}

			var collector1 = new FilteredElementCollector(Doc);
			var Filter1 = new ElementClassFilter(typeof(CeilingAndFloor)); // Filter op class elementtype
			collector1.WherePasses(Filter1);
			foreach (Element elm in collector1.ToElements() as List<Element>)
			{
				var Element1 = elm as CeilingAndFloor;
				var ttt1 = new StreamWriter(mFamilyInfoFilePad + Element1.Name + ".txt");
				StreamParameters(ttt1, Element1.Parameters);
				ttt1.Close();
			}

			// An element passes the OR filter if it is in any listed category or is a Family.
			// Family elements are skipped in the loop, so only category members are written.
			var Flt = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
			var fl3 = new ElementClassFilter(typeof(Family));
			var Fltsss = new ElementCategoryFilter(BuiltInCategory.OST_Ceilings);
			var Fltyyyy = new List<ElementFilter>();
			Fltyyyy.Add(Flt);
			Fltyyyy.Add(fl3);
			Fltyyyy.Add(Fltsss);
			Fltyyyy.Add(new ElementCategoryFilter(BuiltInCategory.OST_Roofs));
			Fltyyyy.Add(new ElementCategoryFilter(BuiltInCategory.OST_Stairs));
			Fltyyyy.Add(new ElementCategoryFilter(BuiltInCategory.OST_Mass));
			Fltyyyy.Add(new ElementCategoryFilter(BuiltInCategory.OST_Columns));
			Fltyyyy.Add(new ElementCategoryFilter(BuiltInCategory.OST_Doors));
			Fltyyyy.Add(new ElementCategoryFilter(BuiltInCategory.OST_Windows));
			var OrFltr = new LogicalOrFilter(Fltyyyy);
			var colcl = new FilteredElementCollector(Doc).WherePasses(OrFltr).GetElementIterator();
			colcl.Reset();
			while (colcl.MoveNext())
			{
				if (!(colcl.Current is Family))
				{
					TextWriter twr = new StreamWriter(mFamilyInfoFilePad + colcl.Current.Name + ".txt");
					// No space is written between the label and the name, so a wall gives
					// "CategoryWalls".
					twr.Write("Category");
					twr.WriteLine(colcl.Current.Category.Name);

					StreamParameters(twr, colcl.Current.Parameters);
					twr.Close();
				}
			}
		}

		// -------------------------------------------------
		private static void StreamParameters(TextWriter ttt, ParameterSet Params)
		{
			var ItrPar = Params.ForwardIterator();
			ItrPar.Reset();
			while (ItrPar.MoveNext())
			{
				var Par = ItrPar.Current as Parameter;
				if (Par != null)
				{
					string Sss = default(string);
					Sss = string.Empty;
					// Each line holds the name, group, parameter type and value, separated by
					// spaces.
					ttt.Write(Par.Definition.Name);
					ttt.Write(" ");
					ttt.Write(Par.Definition.ParameterGroup.ToString());
					ttt.Write(" ");
					Sss = Par.Definition.ParameterType.ToString();
					ttt.Write(Sss);
					ttt.Write(" ");
					switch (Par.StorageType)
					{
						case StorageType.Double:
							// AsDouble returns the value in Revit's internal units, not the
							// display units.
							ttt.Write(Par.AsDouble().ToString());
							break;
						case StorageType.Integer:
							ttt.Write(Par.AsInteger().ToString());
							break;
						case StorageType.ElementId:
							ttt.Write(Par.AsElementId().ToString());
							break;
						case StorageType.String:
							ttt.Write(Par.AsString());
							break;
						// With no stored value, the line ends after the parameter type and a
						// trailing space.
						case StorageType.None:
							break;
						default:
							ttt.Write("Onbekend storagetype");
							break;
					}

					ttt.WriteLine();
				}
			}
		}
	}
}
