/*
 * Holds the descriptive properties of a family, identified by WUID code and kind, and fills them
 * by reflection from named property values. A static table maps external property names to
 * properties of this class. The first constructor call fills the table. ZetEigenschapWaarde uses
 * it to route incoming values, and VulOpvragenEigenschappenBericht adds its keys to a request
 * message, so exactly these properties are requested. Category names starting with "Generic Modal"
 * are stored as "Generic Models".
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using LorsaLin;
using DhBerichtenService;
using SolbeDex;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DhRevitDBBCommon.Family
{
    [Transaction(TransactionMode.Manual)]
    public class DhRvFamEigenschappen
    {
        #region propertyMethodes
        /// <summary>
        /// Shared by all instances and filled once by the first constructor. Keys are external
        /// property names and values are property names of this class; two keys, "Naam" and
        /// "Omschrijving", both route to Naam.
        /// </summary>
        public static Dictionary<string, string> EigenschapPropertyMapping = new Dictionary<string, string>();

        private string mWuidCode = string.Empty;
        public string WuidCode
        {
            get { return mWuidCode; }
            set { mWuidCode = value; }
        }

        private string mSoort;
        /// <summary>
        /// Soort also serves as the subcategory name fallback in DhRvFamData.GeefSubCategoryNaam.
        /// </summary>
        public string Soort
        {
            get { return mSoort; }
            set { mSoort = value; }
        }

        private string mNaam = string.Empty;
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        private string mOmschrijving = string.Empty;
        public string Omschrijving
        {
            get { return mOmschrijving; }
            set { mOmschrijving = value; }
        }

        private string mNlSfbTabel1 = string.Empty;
        /// <summary>
        /// NLSfB tabel1 Naam of Nr
        /// </summary>
        public string NlSfbTabel1
        {
            get { return mNlSfbTabel1; }
            set { mNlSfbTabel1 = value; }
        }

        private string mFabrikant = string.Empty;
        public string Fabrikant
        {
            get { return mFabrikant; }
            set { mFabrikant = value; }
        }

        private string mTypeOms = string.Empty;
        public string TypeOms
        {
            get { return mTypeOms; }
            set { mTypeOms = value; }
        }

        private string mKenmerkenHoofdgrdMateriaal = string.Empty;
        public string KenmerkenHoofdgrdMateriaal
        {
            get { return mKenmerkenHoofdgrdMateriaal; }
            set { mKenmerkenHoofdgrdMateriaal = value; }
        }

        private string mCategoryNaam = string.Empty;
        /// <summary>
        /// The normalisation runs on both set and get and ignores case, so "generic modals" becomes
        /// "Generic Models". The value must not be null, because StartsWith is called on it.
        /// </summary>
        public string CategoryNaam
        {
            get
            {
                if (mCategoryNaam.StartsWith("Generic Modal", StringComparison.CurrentCultureIgnoreCase))
                {
                    mCategoryNaam = "Generic Models";
                }
                return mCategoryNaam;
            }
            set
            {
                mCategoryNaam = value;
                if (mCategoryNaam.StartsWith("Generic Modal", StringComparison.CurrentCultureIgnoreCase))
                {
                    mCategoryNaam = "Generic Models";
                }
            }
        }

        private string mSubCategoryNaam = string.Empty;
        public string SubCategoryNaam
        {
            get { return mSubCategoryNaam; }
            set { mSubCategoryNaam = value; }
        }

        private string mFamilyTypeUitNativeRvt = string.Empty;
        public string FamilyTypeUitNativeRvt
        {
            get { return mFamilyTypeUitNativeRvt; }
            set { mFamilyTypeUitNativeRvt = value; }
        }
    
        #endregion

        #region constructor
        public DhRvFamEigenschappen(string WuidCode, string Soort)
        {
            mWuidCode = WuidCode;
            mSoort = Soort;

            mNaam = string.Empty;
            mOmschrijving = string.Empty;
            mNlSfbTabel1 = string.Empty;
            mFabrikant = string.Empty;
            mTypeOms = string.Empty;
            mKenmerkenHoofdgrdMateriaal = string.Empty;
            mCategoryNaam = string.Empty;
            mSubCategoryNaam = string.Empty;
            mFamilyTypeUitNativeRvt = string.Empty;

            // The table is filled only while empty, so later constructions do not add duplicate
            // keys, which Dictionary.Add would reject with an exception.
            if (EigenschapPropertyMapping.Count == 0)
            {
                EigenschapPropertyMapping.Add("Naam", "Naam");
                // A value received as "Omschrijving" is written to the Naam property, not to
                // Omschrijving.
                EigenschapPropertyMapping.Add("Omschrijving", "Naam");
                EigenschapPropertyMapping.Add("NL-SfB tabel 1", "NlSfbTabel1");
                EigenschapPropertyMapping.Add("merk", "Fabrikant");
                EigenschapPropertyMapping.Add("type", "TypeOms");
                EigenschapPropertyMapping.Add("kenmerkende hoofdgrd.", "KenmerkenHoofdgrdMateriaal");
                EigenschapPropertyMapping.Add("revit_category", "CategoryNaam");
                EigenschapPropertyMapping.Add("revit_subcategory", "SubCategoryNaam");
                EigenschapPropertyMapping.Add("revit_family_type", "FamilyTypeUitNativeRvt");
            }
        }
        #endregion

        #region publicMethodes
        public void ZetEigenschapWaarde(string EigNaam, string EigWaardeType, object EigWaarde)
        {
            // A trailing parenthesised part is removed before lookup, so "merk (tekst)" becomes
            // "merk". Only the last "(" counts, so "a (b) (c)" becomes "a (b)".
            if (0 <= EigNaam.LastIndexOf("("))
            {
                EigNaam = EigNaam.Substring(0, EigNaam.LastIndexOf("(")).TrimEnd(new char[] { ' ' });
            }
            // Names not in the table are ignored without error.
            if (EigenschapPropertyMapping.ContainsKey(EigNaam))
            {
                // Bestaat de eigenschap?
                var eigPropName = EigenschapPropertyMapping[EigNaam];

                foreach (var prop in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (prop.CanRead)
                    {
                        // The property name is matched case-insensitively against the mapped name.
                        if (prop.Name.ToLower() == eigPropName.ToLower())
                        {
                            // A value is set only when both the property type and the declared
                            // value type agree. On any mismatch the property is left unchanged.
                            if ((prop.PropertyType == typeof(string)) && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhString)))
                            {
                                prop.SetValue(this, (string)EigWaarde);
                                return;
                            }
                            else if ((prop.PropertyType == typeof(double))
                                && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhDouble)))
                            {
                                // Parsing uses a new NumberFormatInfo, whose decimal separator is
                                // ".", so "3.5" becomes 3.5. When the parse fails, the property is
                                // left unchanged.
                                NumberFormatInfo provider = new NumberFormatInfo();
                                provider.CurrencyDecimalSeparator = ".";
                                double eigExactWaarde;
                                if (double.TryParse((string)EigWaarde, NumberStyles.Any, provider, out eigExactWaarde))
                                {
                                    prop.SetValue(this, eigExactWaarde);
                                    return;
                                }
                            }
                            else if ((prop.PropertyType == typeof(int))
                                && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhInt)))
                            {

                                // Convert.ToInt32 throws on text that is not numeric, unlike the
                                // double branch, which skips such values.
                                int eigInt32Waarde = Convert.ToInt32(EigWaarde);
                                prop.SetValue(this, eigInt32Waarde);
                                return;
                            }
                        }
                    }
                }
            }
            return;

        }

        public void VulOpvragenEigenschappenBericht(DhBerichtenService.DhBerichtEigenschapVerzoekNaarDBB Bericht)
        {
            // Adds every external property name in the table. The table is filled by the time any
            // instance exists.
            foreach (var EigenschapNaam in EigenschapPropertyMapping.Keys)
            {
                Bericht.Eigenschappen.Add(EigenschapNaam);
            }
        }

        #endregion
    }
}
