/*
 * Holds the material data of one raw material, identified by a Guid, and fills it from labelled
 * values taken from a property table. The first instance built fills a static table that maps
 * table labels to property names. ZetEigenschapWaarde drops a bracketed unit from a label, finds
 * the mapped property by reflection and sets it when the value's type text fits the property's
 * type. The static helpers search a Guid-keyed dictionary of these objects by name or CAD code, or
 * fetch one by Guid with a placeholder fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Reflection;


using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

using LorsaLin;

namespace DhRevitDBBCommon.Materialen
{
    public class DhRvGrondstofEigenschappen
    {

        /// <summary>
        /// Shared by all instances and maps a table label (key) to a property name (value). It is
        /// empty until the first constructor call fills it, and lookups use the default comparer,
        /// so a label must match a key exactly, case included.
        /// </summary>
        public static Dictionary<string, string> EigenschapPropertyMapping = new Dictionary<string, string>();

        Guid mMateriaalId;
        /// <summary>
        /// The static lookup helpers return this value, not the dictionary key under which the
        /// object is stored.
        /// </summary>
        public Guid MateriaalId { get { return (mMateriaalId); } set { mMateriaalId = value; } }

        string mNaam = string.Empty;
        public string Naam { get { return (mNaam); } set { mNaam = value; } }

        string mOmschrijving = string.Empty;
        public string Omschrijving { get { return (mOmschrijving); } set { mOmschrijving = value; } }

        string mNlSfbTabel3 = string.Empty;
        public string NlSfbTabel3 { get { return (mNlSfbTabel3); } set { mNlSfbTabel3 = value; } }

        /// <summary>
        /// Unlike the other text properties this one has no initializer and the constructor does
        /// not set it, so it stays null until a value is mapped to it.
        /// </summary>
        public string RevitMaterialClass { get; set; }

        string mFabrikant = string.Empty;
        public string Fabrikant { get { return (mFabrikant); } set { mFabrikant = value; } }

        double mEmissiecoëfficiënt = 0;
        public double Emissiecoëfficiënt { get { return (mEmissiecoëfficiënt); } set { mEmissiecoëfficiënt = value; } }

        double mDampdoorlatendheid = 0;
        public double Dampdoorlatendheid { get { return (mDampdoorlatendheid); } set { mDampdoorlatendheid = value; } }

        double mPorositeit = 0;
        public double Porositeit { get { return (mPorositeit); } set { mPorositeit = value; } }

        double mReflectiefactor = 0;
        public double Reflectiefactor { get { return (mReflectiefactor); } set { mReflectiefactor = value; } }

        bool mLTAWaarde = false;
        public bool LTAWaarde { get { return (mLTAWaarde); } set { mLTAWaarde = value; } }

        double mBuigsterkte = 0;
        public double Buigsterkte { get { return (mBuigsterkte); } set { mBuigsterkte = value; } }

        double mDruksterkte = 0;
        public double Druksterkte { get { return (mDruksterkte); } set { mDruksterkte = value; } }

        double mLineaireUitzettingscoëfficiënt = 0;
        public double LineaireUitzettingscoëfficiënt { get { return (mLineaireUitzettingscoëfficiënt); } set { mLineaireUitzettingscoëfficiënt = value; } }

        double mTreksterkte = 0;
        public double Treksterkte { get { return (mTreksterkte); } set { mTreksterkte = value; } }

        double mVloeigrens = 0;
        public double Vloeigrens { get { return (mVloeigrens); } set { mVloeigrens = value; } }

        double melasticiteitsmodulus = 0;
        public double elasticiteitsmodulus { get { return (melasticiteitsmodulus); } set { melasticiteitsmodulus = value; } }

        string mCadCode = string.Empty;
        public string CadCode { get { return (mCadCode); } set { mCadCode = value; } }

        int mALFACode = -1;
        public int ALFACode { get { return (mALFACode); } set { mALFACode = value; } }

        string mThermalAsset = string.Empty;
        public string ThermalAsset { get { return (mThermalAsset); } set { mThermalAsset = value; } }

        string mPhysicalAsset = string.Empty;
        public string PhysicalAsset { get { return (mPhysicalAsset); } set { mPhysicalAsset = value; } }

        /// <summary>
        /// Read-only alias of ALFACode with no mapping entry, so ZetEigenschapWaarde never writes
        /// through it.
        /// </summary>
        public int AlfaNr { get { return (ALFACode); } }

        //------------------------------
        public DhRvGrondstofEigenschappen(Guid MatId)
        {
            // Resets every field to its empty or zero value, with ALFACode at -1. It fills the
            // shared mapping only while that mapping is still empty; Dictionary.Add throws on a
            // duplicate key, so that Count check keeps later instances from adding the labels a
            // second time.
            MateriaalId = MatId;
            mNaam = string.Empty;
            mOmschrijving = string.Empty;
            mNlSfbTabel3 = string.Empty;
            mFabrikant = string.Empty;

            mEmissiecoëfficiënt = 0.0;
            mDampdoorlatendheid = 0.0;
            mPorositeit = 0.0;
            mReflectiefactor = 0.0;
            mLTAWaarde = false;

            mBuigsterkte = 0.0;
            mDruksterkte = 0.0;
            mLineaireUitzettingscoëfficiënt = 0.0;
            mTreksterkte = 0.0;
            mVloeigrens = 0.0;
            melasticiteitsmodulus = 0.0;

            mCadCode = string.Empty;
            mALFACode = -1;

            mThermalAsset = string.Empty;
            mPhysicalAsset = string.Empty;

            //bij eerste element zet mapping
            if (EigenschapPropertyMapping.Count == 0)
            {
                // [ Instance Properies Tabel - benaming ] - [ Code ]
                EigenschapPropertyMapping.Add("Naam", "Naam");
                EigenschapPropertyMapping.Add("Omschrijving", "Naam");
                EigenschapPropertyMapping.Add("NL-SfB tabel 3", "NlSfbTabel3");
                EigenschapPropertyMapping.Add("revit material class", "RevitMaterialClass");
                EigenschapPropertyMapping.Add("merk", "Fabrikant");
                EigenschapPropertyMapping.Add("emissiecoëfficiënt", "Emissiecoëfficiënt");
                EigenschapPropertyMapping.Add("dampdoorlatendheid", "Dampdoorlatendheid");
                EigenschapPropertyMapping.Add("porositeit", "Porositeit");
                EigenschapPropertyMapping.Add("reflectiefactor", "Reflectiefactor");
                // LTAWaarde is a bool; ZetEigenschapWaarde sets it from a bool value or from text
                // that parses as a bool.
                EigenschapPropertyMapping.Add("lta waarde", "LTAWaarde");
                EigenschapPropertyMapping.Add("buigsterkte", "Buigsterkte");
                EigenschapPropertyMapping.Add("druksterkte", "Druksterkte");
                EigenschapPropertyMapping.Add("lineaire uitzettingscoëfficiënt", "LineaireUitzettingscoëfficiënt");
                EigenschapPropertyMapping.Add("treksterkte", "Treksterkte");
                EigenschapPropertyMapping.Add("vloeigrens", "Vloeigrens");
                EigenschapPropertyMapping.Add("elasticiteitsmodulus", "elasticiteitsmodulus");
                // Labels keep their exact spelling, underscores and case included. Apart from
                // trimming a bracketed suffix, the incoming label must equal the key.
                EigenschapPropertyMapping.Add("ALFA_Code", "ALFACode");
                EigenschapPropertyMapping.Add("CadCode_Grondstof", "CadCode");
                EigenschapPropertyMapping.Add("revit Thermal Assets", "ThermalAsset");
                EigenschapPropertyMapping.Add("revit Physical Assets", "PhysicalAsset");
            }
        }//DhRvGrondstofEigenschappen

        /// <summary>
        /// EigWaardeType is compared with the text DhWaarde.TypeToString gives for string, double
        /// and int, and a value is written only when that text agrees with the property's CLR type.
        /// Bool properties are set whatever the type text. An unknown label, a mismatched type or
        /// an unparsable double leaves the object unchanged.
        /// </summary>
        public void ZetEigenschapWaarde(string EigNaam, string EigWaardeType, object EigWaarde)
        {

            //bij eenheden tussen een haakje altijd weghalen in naam
            if (EigNaam.LastIndexOf("(") >= 0)
            {
                // Cuts from the last '(' and trims trailing spaces, so "druksterkte (N/mm2)"
                // becomes "druksterkte". When there are two bracket groups, only the last one is
                // removed.
                EigNaam = EigNaam.Substring(0, EigNaam.LastIndexOf("(")).TrimEnd(new char[] { ' ' });
            }

            if (EigenschapPropertyMapping.ContainsKey(EigNaam))
            {
                string PropName = EigenschapPropertyMapping[EigNaam];
                foreach (PropertyInfo Pinfo in this.GetType().GetProperties())
                {
                    // The property name from the mapping is compared case-insensitively against
                    // every public property.
                    if ((Pinfo.CanRead) && (Pinfo.Name.ToLower() == PropName.ToLower()))
                    {

                        // For string properties the value must itself be a string, because the
                        // cast throws for any other object.
                        if ((Pinfo.PropertyType == typeof(string)) && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhString))) Pinfo.SetValue(this, (string)EigWaarde);
                        if ((Pinfo.PropertyType == typeof(double)) && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhDouble)))
                        {
                            double tempetxt;
                            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
                            provider.CurrencyDecimalSeparator = ".";
                            // Double values also arrive as text. They are parsed with
                            // NumberStyles.Any against a fresh NumberFormatInfo, whose decimal
                            // separator is the point, so "0.035" gives 0.035. If parsing fails,
                            // the property keeps its old value.
                            bool lukt = double.TryParse((string)EigWaarde, System.Globalization.NumberStyles.Any, provider, out tempetxt);
                            if (lukt) Pinfo.SetValue(this, tempetxt);
                        }
                        if ((Pinfo.PropertyType == typeof(int)) && (EigWaardeType == DhWaarde.TypeToString(eItemWaardeType.DhInt)))
                        {
                            // Convert.ToInt32 accepts a boxed number or numeric text and turns
                            // null into 0, so "12" gives 12. Text that is not a whole number
                            // throws.
                            int EigWaardeInt = Convert.ToInt32(EigWaarde);
                            Pinfo.SetValue(this, EigWaardeInt);
                        }
                        if (Pinfo.PropertyType == typeof(bool))
                        {
                            bool EigWaardeBool;
                            if (EigWaarde is bool) Pinfo.SetValue(this, (bool)EigWaarde);
                            else if ((EigWaarde != null) && bool.TryParse(EigWaarde.ToString().Trim(), out EigWaardeBool)) Pinfo.SetValue(this, EigWaardeBool);
                        }

                    }
                }
            }
        }
    
        /// <summary>
        /// Scans every entry without stopping at a match, so when several materials share a name,
        /// the Guid of the last one enumerated is returned. Guid.Empty means no match, and the
        /// comparison is exact and case-sensitive.
        /// </summary>
        public static Guid GeefMateriaalIdBijNaam(Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen, string MatNaam)
        {
            Guid nadelenthuisId = Guid.Empty;
            foreach (DhRvGrondstofEigenschappen gr in BCBGrondstoffenEigenschappen.Values)
            {
                if (gr.Naam == MatNaam)
                {
                    nadelenthuisId = gr.MateriaalId;


                }
            }
            return nadelenthuisId;
        } //DhRvGrondstofEigenschappen GeefMateriaalIdBijNaam(

        /// <summary>
        /// Same search on CadCode: the last exact match wins, and Guid.Empty comes back if there is
        /// none. Materials whose CadCode was never set hold an empty string, so an empty MatCadCode
        /// matches them.
        /// </summary>
        public static Guid GeefMateriaalIdBijCadCode(Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen, string MatCadCode)
        {
            Guid nadelenthuisId = Guid.Empty;
            foreach (DhRvGrondstofEigenschappen gr in BCBGrondstoffenEigenschappen.Values)
            {
                if (gr.CadCode == MatCadCode)
                {
                    nadelenthuisId = gr.MateriaalId;


                }
            }
            return nadelenthuisId;
        } //DhRvGrondstofEigenschappen GeefMateriaalIdBijCadCode(

        /// <summary>
        /// On a miss it returns a fresh object named "Abstract" with every other value at its
        /// default. That object is not added to the dictionary, so each miss builds a new one.
        /// </summary>
        public static DhRvGrondstofEigenschappen GeefGrondstofEigBijMateriaalId(Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen, Guid MateriaalId)
        {
            if (BCBGrondstoffenEigenschappen.ContainsKey(MateriaalId))
            {
                return (BCBGrondstoffenEigenschappen[MateriaalId]);
            }
            DhRvGrondstofEigenschappen eig = new DhRvGrondstofEigenschappen(MateriaalId);
            eig.Naam = "Abstract";
            return (eig);
        } //DhRvGrondstofEigenschappen GeefGrondstofEigBijMateriaalId(
    
    }//DhRvGrondstofEigenschappen
}
