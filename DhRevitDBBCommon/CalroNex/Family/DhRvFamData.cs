/*
 * Static helpers that read names from a family property set and match family types to WUID codes
 * in a Revit document. GeefWuidVanFamily goes from names to a WUID. It looks for a loadable family
 * by name and a type by type name, or falls back to GeefSystemFamilyType for system types. It
 * reads the WUID from a parameter, the model URL or stored id data, and returns the found type
 * through elemFam. GeefSysteemFamilyTypeBijWuid goes the other way, scanning wall, floor and roof
 * types for one whose stored or parameter WUID matches.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using SolbeDex;
using Autodesk.Revit.Attributes;
using DhAfbeeldstijl;
using DhGeometrie;
using LorsaLin;
using System.Windows.Forms;
using System.Collections;
using System.Linq;
using DhAppDhInfoLos;
using ZenneZo;

namespace DhRevitDBBCommon.Family
{
    [Transaction(TransactionMode.Manual)]
    public class DhRvFamData
    {
        #region static public methodes
        /// <summary>
        /// Returns the category name, with an empty string in place of null.
        /// </summary>
        public static string GeefCategoryNaam(DhRvFamEigenschappen famEigenschappen)
        {
            string catNaam = famEigenschappen.CategoryNaam;

            if (String.IsNullOrEmpty(catNaam))
                catNaam = string.Empty;

            return catNaam;
        }

        /// <summary>
        /// Falls back to Soort when no subcategory name is set. For example, Soort "Ophanging" with
        /// an empty SubCategoryNaam yields "Ophanging".
        /// </summary>
        public static string GeefSubCategoryNaam(DhRvFamEigenschappen famEigenschappen)
        {
            string subCatNaam = famEigenschappen.SubCategoryNaam;
            if (String.IsNullOrEmpty(famEigenschappen.SubCategoryNaam))
                subCatNaam = famEigenschappen.Soort;

            return subCatNaam;
        }

        public static string GeefFamilyTypeNative(DhRvFamEigenschappen famEigenschappen)
        {
            string familyTypeNative = famEigenschappen.FamilyTypeUitNativeRvt;
            return familyTypeNative;
        }

        /// <summary>
        /// Geef het systeem family type
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Naam"></param>
        /// <returns></returns>
        public static Element GeefSystemFamilyType(Autodesk.Revit.DB.Document doc, string Naam)
        {

            // A null or invalid document, or an empty name, returns null without searching.
            if (doc == null || (!doc.IsValidObject))
            {
                return null;
            }

            if (string.IsNullOrEmpty(Naam))
            {
                return null;
            }

            FilteredElementCollector collector = new FilteredElementCollector(doc);
            System.Collections.Generic.List<ElementFilter> filters = new System.Collections.Generic.List<ElementFilter>();
            // Only six system type classes are searched: wall, floor, ceiling, roof, pipe and flex
            // pipe types. Other system types with this name are not found.
            filters.Add(new ElementClassFilter(typeof(WallType)));
            filters.Add(new ElementClassFilter(typeof(FloorType)));
            filters.Add(new ElementClassFilter(typeof(CeilingType)));
            filters.Add(new ElementClassFilter(typeof(RoofType)));
            filters.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Plumbing.PipeType)));
            filters.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Plumbing.FlexPipeType)));
            LogicalOrFilter logOrFilter = new LogicalOrFilter(filters);
            collector.WherePasses(logOrFilter);
            // The name match is exact and case-sensitive. When types of different classes share
            // the name, the first one in collector order wins.
            var foundIdElements = from element in collector
                                  where element.Name == Naam
                                  select element;

            if (foundIdElements != null)
                return foundIdElements.FirstOrDefault<Element>();

            return null;
        }

        /// <summary>
        /// Doorzoekt de rvtDoc op een family met naam Naam op,
        /// haalt vervolgens het family type type naam eruit
        /// Pakt de WUID uit het gevonden family type.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Naam"></param>
        /// <param name="TypeNaam"></param>
        /// <param name="elemFam"></param>
        /// <returns></returns>
        public static string GeefWuidVanFamily(Document doc, string Naam, string TypeNaam, ref Element elemFam, ref IDictionary<int, string> WuidList)
        {
            // Set only when a loadable family named Naam has a type named TypeNaam. Only then are
            // the WUID parameters and the model URL read below.
            ElementType elemFamType = null;
            Document RvtDoc = null;
            // RvtDoc is set only for a family document, which enables the FamilyManager branch
            // further down.
            if (doc.IsFamilyDocument)
            {
                RvtDoc = doc;
            }
            bool closeFamilyDocument = false;

            var Wuid = string.Empty;
            ElementClassFilter Filter = new ElementClassFilter(typeof(Autodesk.Revit.DB.Family));
            try
            {
                if (doc != null)
                {
                    FilteredElementCollector instances = new FilteredElementCollector(doc);
                    instances.WherePasses(Filter);
                    var foundIdElements = from element in instances
                                          where element.Name == Naam
                                          select element;

                    Autodesk.Revit.DB.Family elemFamily = null;
                    // FirstOrDefault gives null when no Family has this exact name. The code then
                    // takes the system-type fallback in the else branch.
                    if (foundIdElements != null)
                        elemFamily = foundIdElements.FirstOrDefault<Element>() as Autodesk.Revit.DB.Family;

                    if (elemFamily != null)
                    {
                        // Keeps the first type whose name equals TypeNaam exactly. With no match,
                        // elemFamType stays null and the result stays empty unless a later branch
                        // sets it.
                        foreach (ElementId elemFamId in elemFamily.GetFamilySymbolIds())
                        {
                            FamilySymbol famSym = elemFamily.Document.GetElement(elemFamId) as FamilySymbol;
                            if (famSym.Name.Equals(TypeNaam))
                            {
                                elemFamType = famSym;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // No loadable family has this name, so Naam is treated as a system type
                        // name. The type found is returned through elemFam, and its WUID comes
                        // from DhIdData, which also receives WuidList.
                        elemFam = GeefSystemFamilyType(doc, Naam);
                        if (elemFam != null)
                        {
                            Wuid = DhIdData.GeefWuidVanElement(doc, elemFam, ref WuidList);
                        }
                    }
                }
                if (RvtDoc != null)
                {
                    FamilyManager Faminfo = RvtDoc.FamilyManager;
                    // In a family document that has exactly one type, a type named TypeNaam makes
                    // the result that type name. With several types, this branch sets nothing.
                    if (Faminfo.Types.Size == 1)
                    {
                        foreach (FamilyType fi in Faminfo.Types)
                        {
                            if (fi.Name.Equals(TypeNaam))
                            {
                                Wuid = fi.Name;
                            }
                        }
                    }
                }
                if (elemFamType != null)
                {
                    // The parameter is tried first as "BCB Wuid" and then as "BCB WUID".
                    Parameter para = Utils.BCBLookupParameter(elemFamType, "BCB Wuid");
                    if(para==null)
                    { 
                        para = Utils.BCBLookupParameter(elemFamType, "BCB WUID"); 
                    }
                    if (para != null)
                    {


                        Wuid = para.AsString();
                        // When the parameter is empty, the WUID is taken from the model URL, but
                        // only if the URL starts with the fixed catalogue prefix. Everything after
                        // the prefix becomes the WUID, so a prefix followed by "ABC123" gives
                        // "ABC123".
                        if (string.IsNullOrEmpty(Wuid))
                        {
                            para = elemFamType.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
                            if (para != null)
                            {
                                var url = para.AsString();
                                var startStr = "https://catalogus.example?WUID=";
                                if (!string.IsNullOrEmpty(url))
                                {
                                    if(url.StartsWith(startStr))
                                    { 
                                        Wuid=url.Remove(0,startStr.Length);
                                    }
                                }
                            }
                        }
                        // The type is handed back through elemFam only when no element was set
                        // earlier. This happens only when one of the WUID parameters exists.
                        if(elemFamType!=null && elemFam==null)
                        {
                            elemFam = elemFamType;
                        }
                    }
                }
            }
            finally
            {
                if (RvtDoc != null && closeFamilyDocument)
                {
                    RvtDoc.Close(false);
                }
            }
            return Wuid;

        }

        /// <summary>
        /// Returns the first wall, floor or roof type whose WUID equals Wuid, or null when none
        /// matches or Doc is null. Ceiling and pipe types are not searched here.
        /// </summary>
        public static Element GeefSysteemFamilyTypeBijWuid(Autodesk.Revit.DB.Document Doc, string Wuid)
        {
            if (Doc != null)
            {
                FilteredElementCollector instances = new FilteredElementCollector(Doc);
                System.Collections.Generic.List<ElementFilter> filters = new System.Collections.Generic.List<ElementFilter>();
                filters.Add(new ElementClassFilter(typeof(WallType)));
                filters.Add(new ElementClassFilter(typeof(FloorType)));
                filters.Add(new ElementClassFilter(typeof(RoofType)));
                LogicalOrFilter logOrFilter = new LogicalOrFilter(filters);
                instances.WherePasses(logOrFilter);

                foreach (Autodesk.Revit.DB.Element dieElement in instances)
                {

                    if (dieElement != null)
                    {
                        string DhcPad = string.Empty;
                        string systemWuidJson = string.Empty;
                        string systeemLaagWuid = string.Empty;
                        IDictionary<int, string> wuidDict = null;

                        // The stored id data is read first. Only the system WUID value is used for
                        // the comparison.
                        DhIdData.GeefStoredIdData(Doc, dieElement,
                                                    out DhcPad, out systemWuidJson, out systeemLaagWuid,
                                                    out wuidDict);


                        // Without a stored value, the code falls back to the "BCB WUID" parameter,
                        // in this spelling only.
                        if (string.IsNullOrEmpty(systemWuidJson))
                        {
                            Parameter para = Utils.BCBLookupParameter(dieElement, "BCB WUID");
                            if (para != null)
                                systemWuidJson = para.AsString();
                        }

                        // The comparison is exact, and an empty stored value never matches, so an
                        // empty Wuid argument always gives null.
                        if (!string.IsNullOrEmpty(systemWuidJson) & systemWuidJson == Wuid)
                        {
                            return dieElement;
                        }
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
