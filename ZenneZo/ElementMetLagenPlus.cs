using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;                  //alles van de Revit API
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.Structure;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Selection;
using DhDocument2024;
using DhShortWUID;
using DhSlDynamic;

namespace ZenneZo
{
    //====================================================================================================================
    // ws37Plus Deze klasse bevat statische utilities functies voor vloeren, toposolids, plafonds en daken 
    //
    public partial class ElementMetLagen
    {
        //========================================================================================
        // ws37Plus Haalt het FloorType met een meegegeven naam uit. 
        //========================================================================================
        public static FloorType findFloorType(Document doc, string FloorTypeName)
        {
            // Each entry is cast to FloorType, so the helper must return only floor types; the
            // name match ignores case.
            List<Element> floorTypes = null;
            RevitVersieOndersteuning.getFloorTypes(doc, out floorTypes); //ws66 +
            foreach (FloorType aFloorType in floorTypes)
            {
                if (aFloorType.Name.Equals(FloorTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return aFloorType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws37Plus Haalt het ToposolidType met een meegegeven naam uit. 
        //========================================================================================
        public static ToposolidType findToposolidType(Document doc, string ToposolidTypeName)
        {
            // Same pattern as the floor lookup; the first name match ignoring case wins.
            List<Element> toposolidTypes = null;
            RevitVersieOndersteuning.getToposolidTypes(doc, out toposolidTypes); //ws66 +
            foreach (ToposolidType aToposolidType in toposolidTypes)
            {
                if (aToposolidType.Name.Equals(ToposolidTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return aToposolidType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws37Plus Haalt het CeilingType met een meegegeven naam uit. 
        //========================================================================================
        public static CeilingType findCeilingType(Document doc, string CeilingTypeName)
        {
            // Case-insensitive name match; the first match in list order is returned.
            List<Element> ceilingTypes = null;
            RevitVersieOndersteuning.getCeilingTypes(doc, out ceilingTypes); //ws66 +
            foreach (CeilingType aCeilingType in ceilingTypes)
            {
                if (aCeilingType.Name.Equals(CeilingTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return aCeilingType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws37Plus Haalt de eerste Floor van het meegegeven FloorType uit. 
        //========================================================================================
        public static Floor findFloor(Document doc, FloorType ft)
        {
            // Floors are filtered on their type parameter; the first matching floor in collector
            // order is returned, or null when there is none.
            ParameterValueProvider filterValueProvider = new ParameterValueProvider(new ElementId(BuiltInParameter.ELEM_TYPE_PARAM));
            // Set up an evaluator: in this case we test that a value does equal another value.
            FilterNumericRuleEvaluator filterRuleEvaluator = new FilterNumericEquals();
            // Finally, we need a value to compare against: the id of the floor type
            ElementId valueToMatch = ft.Id;
            // Create a rule given the parameter-based value provider, our evaluator and the test value,
            // and then create a filter with it.
            ElementParameterFilter filterRule = new ElementParameterFilter(new FilterElementIdRule(filterValueProvider, filterRuleEvaluator, valueToMatch));
            // Apply the filter to the elements in the active document
            Floor floor = new FilteredElementCollector(doc).OfClass(typeof(Floor))
                                                          .WherePasses(filterRule)
                                                          .FirstElement() as Floor;
            return floor;
        }

        //========================================================================================
        // ws37Plus geeft het eerste FloorType met lagen dat wel of geen funderingsplaat is
        //========================================================================================
        public static FloorType firstFloorType(Document doc, bool Fundering)
        {
            List<Element> floorTypes = null;
            RevitVersieOndersteuning.getFloorTypes(doc, out floorTypes); //ws66 +

            foreach (FloorType aFloorType in floorTypes)
            {
                // Types without a compound structure are skipped; the flag chooses between
                // foundation slabs and ordinary floors.
                if ((aFloorType.GetCompoundStructure() != null) && (aFloorType.IsFoundationSlab == Fundering))
                {
                    return aFloorType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws37Plus Haalt de eerste Toposolid van het meegegeven ToposolidType uit. 
        //========================================================================================
        public static Toposolid findToposolid(Document doc, ToposolidType tt)
        {
            // Same type-parameter filter as findFloor, applied to toposolids.
            ParameterValueProvider filterValueProvider = new ParameterValueProvider(new ElementId(BuiltInParameter.ELEM_TYPE_PARAM));
            // Set up an evaluator: in this case we test that a value does equal another value.
            FilterNumericRuleEvaluator filterRuleEvaluator = new FilterNumericEquals();
            // Finally, we need a value to compare against: the id of the toposolid type
            ElementId valueToMatch = tt.Id;
            // Create a rule given the parameter-based value provider, our evaluator and the test value,
            // and then create a filter with it.
            ElementParameterFilter filterRule = new ElementParameterFilter(new FilterElementIdRule(filterValueProvider, filterRuleEvaluator, valueToMatch));
            // Apply the filter to the elements in the active document
            Toposolid toposolid = new FilteredElementCollector(doc).OfClass(typeof(Toposolid))
                                                          .WherePasses(filterRule)
                                                          .FirstElement() as Toposolid;
            return toposolid;
        }

        //========================================================================================
        // ws37Plus geeft het eerste ToposolidType met lagen
        //========================================================================================
        public static ToposolidType firstToposolidType(Document doc)
        {
            List<Element> toposolidTypes = null;
            RevitVersieOndersteuning.getToposolidTypes(doc, out toposolidTypes); //ws66 +

            foreach (ToposolidType aToposolidType in toposolidTypes)
            {
                // The first type that has a compound structure wins.
                if (aToposolidType.GetCompoundStructure() != null)
                {
                    return aToposolidType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }
        //========================================================================================
        // ws37Plus geeft het eerste CeilingType met lagen
        //========================================================================================
        public static CeilingType firstCeilingType(Document doc, bool Fundering)
        {
            List<Element> ceilingTypes=null;
            RevitVersieOndersteuning.getCeilingTypes(doc, out ceilingTypes);

            foreach (CeilingType aCeilingType in ceilingTypes)
            {
                if (aCeilingType.GetCompoundStructure() != null )
                {
                    return aCeilingType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws37Plus Haalt het eerste RoofBase van het meegegeven RoofType uit. 
        //========================================================================================
        public static RoofBase findRoof(Document doc, RoofType rt)
        {
            // The class filter on RoofBase covers footprint and extrusion roofs alike.
            ParameterValueProvider filterValueProvider = new ParameterValueProvider(new ElementId(BuiltInParameter.ELEM_TYPE_PARAM));
            // Set up an evaluator: in this case we test that a value does equal another value.
            FilterNumericRuleEvaluator filterRuleEvaluator = new FilterNumericEquals();
            // Finally, we need a value to compare against: the id of the roof type
            ElementId valueToMatch = rt.Id;
            // Create a rule given the parameter-based value provider, our evaluator and the test value,
            // and then create a filter with it.
            ElementParameterFilter filterRule = new ElementParameterFilter(new FilterElementIdRule(filterValueProvider, filterRuleEvaluator, valueToMatch));
            // Apply the filter to the elements in the active document
            RoofBase roofBase = new FilteredElementCollector(doc).OfClass(typeof(RoofBase))
                                                          .WherePasses(filterRule)
                                                          .FirstElement() as RoofBase;
            return roofBase;
        }
        //========================================================================================
        // ws37Plus Haalt het RoofType met een meegegeven naam uit. 
        //========================================================================================
        public static RoofType findRoofType(Document doc, string RoofTypeName)
        {
            List<Element> roofTypes = null;
            RevitVersieOndersteuning.getRoofTypes(doc, out roofTypes);
            foreach (RoofType aRoofType in roofTypes)
            {
                // Case-insensitive name match in list order.
                if (aRoofType.Name.Equals(RoofTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return aRoofType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws37Plus geeft het eerste RoofType met lagen
        //========================================================================================
        public static RoofType firstRoofType(Document doc)
        {
            List<Element> roofTypes=null;
            RevitVersieOndersteuning.getRoofTypes(doc, out roofTypes);
            foreach (RoofType aRoofType in roofTypes)
            {
                // Types without a compound structure are skipped.
                if (aRoofType.GetCompoundStructure() != null)
                {
                    return aRoofType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

    }
}
