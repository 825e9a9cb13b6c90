/*
 * Holds one list-view row that describes a Revit element. Most members are plain settable fields.
 * Code and Gespiegeld are read live from the element each time, and only when the element is a
 * valid FamilySymbol; otherwise they return an empty string or false. Omtrek falls back to a
 * rectangle perimeter built from Hoogte and Breedte.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using ZenneZo;
#endregion

namespace DhRevitDBBCommon.Family.UI
{
    public class DhKozijnListViewRecord
    {
        private string m_Serie = string.Empty;
        private string m_Sjabloon = string.Empty;
        private string m_WUID = string.Empty;

        private double m_breedte = 0;
        private double m_hoogte = 0;
        private double m_omtrek = 0;
        private double m_oppervlakte = 0;
        private double m_UWaarde = 0;

        private Element m_Elem = null;
        private bool m_binnenkozijn = false;

        /// <summary>
        /// Starts from the family name and uses the type mark instead when that parameter has a
        /// value. For a mirrored type it strips a trailing "_sp", so "K12_sp" becomes "K12". The
        /// length check leaves a bare "_sp" unchanged.
        /// </summary>
        public string Code
        {
            get
            {
                var result = string.Empty;
                // IsValidObject is false for an element that has been deleted or is otherwise
                // unusable. Checking it here stops the API from being called on such an element.
                if (m_Elem != null && m_Elem.IsValidObject)
                {
                    var elemType = m_Elem as FamilySymbol;
                    if (elemType != null && elemType.IsValidObject)
                    {
                        result = elemType.FamilyName;
                        var paraFormaat = elemType.get_Parameter(
                            BuiltInParameter.ALL_MODEL_TYPE_MARK);
                        if (paraFormaat != null && paraFormaat.HasValue)
                            result = paraFormaat.AsString();

                        if (Gespiegeld == true && result.EndsWith("_sp") && result.Length > 3)
                            result = result.Remove(result.Length - 3);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// True only when the parameter found through BCBLookupParameter has a value and that value
        /// is the integer 1. A missing parameter or any other value gives false.
        /// </summary>
        public bool Gespiegeld
        {
            get
            {
                var result = false;
                if (m_Elem != null && m_Elem.IsValidObject)
                {
                    var elemType = m_Elem as FamilySymbol;
                    if (elemType != null && elemType.IsValidObject)
                    {
                        var pGespiegeld = ZenneZo.Utils.BCBLookupParameter(elemType, ZenneZo.Utils.BCB_Gespiegeld);
                        if (pGespiegeld != null && pGespiegeld.HasValue && pGespiegeld.AsInteger() == 1)
                            result = true;
                    }
                }
                return result;
            }
        }

        public string Serie
        {
            get { return m_Serie; }
            set { m_Serie = value; }
        }

        public string Sjabloon
        {
            get { return m_Sjabloon; }
            set { m_Sjabloon = value; }
        }

        public string WUID
        {
            get { return m_WUID; }
            set { m_WUID = value; }
        }

        public Element Elem
        {
            get { return m_Elem; }
            set { m_Elem = value; }
        }

        public double Breedte
        {
            get { return m_breedte; }
            set { m_breedte = value; }
        }

        public double Hoogte
        {
            get { return m_hoogte; }
            set { m_hoogte = value; }
        }

        public double Omtrek
        {
            get
            {
                // A zero or negative stored value, including the default when it was never set,
                // means the perimeter is computed: Breedte 900 and Hoogte 2100 give 2*2100 + 2*900
                // = 6000.
                if (m_omtrek <= 0)
                    return (m_hoogte * 2) + (m_breedte * 2);
                else
                    return m_omtrek;
            }
            set { m_omtrek = value; }
        }

        public double Oppervlakte
        {
            get { return m_oppervlakte; }
            set { m_oppervlakte = value; }
        }

        public double UWaarde
        {
            get { return m_UWaarde; }
            set { m_UWaarde = value; }
        }

        public bool Binnenkozijn
        {
            get { return m_binnenkozijn; }
            set { m_binnenkozijn = value; }
        }
    }
}
