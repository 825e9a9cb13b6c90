/*
 * Provides two static helpers. The first turns a property value into a display string with a unit
 * suffix. The second maps property codes to Revit shared-parameter information, held in a static
 * Hashtable filled on first access from an embedded XML resource. Each child of the dataroot
 * element becomes one RevitGGSharedParamInfo, keyed by its EigenschapNaam text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using AlroVik;
using LorsaLin;

namespace AlroVik
{
    /// <summary>
    /// Deze verzameling core-classes staan los van het mechanisme waarmee de gegevens gevraagd worden.
    /// </summary>
    public class MaterialEigenschappen
    {
		/// <summary>
		/// A null or empty unit is replaced by a suffix chosen from WaardeType: "=0" for bool, "=2"
		/// for string, "=1" otherwise. Doubles and unlisted types print with two decimals in the
		/// current culture, a null value counting as 0, e.g. 3.5 with no unit gives "3.50=1". Bools
		/// print the value as an integer plus the suffix. Strings return the value with no suffix.
		/// A null bool or string value gives an empty string.
		/// </summary>
		public static string MaakValueStringVanGrondstofEigenschap(EigenschapDh eigDh, string unit)
        {
            string valstr = string.Empty;
            double dvalstr = 0;
            if(unit == null || unit.Length <= 0)
            {
                if (eigDh.WaardeType == eItemWaardeType.DhBool.ToString())
                    unit = "=0";
                else if (eigDh.WaardeType == eItemWaardeType.DhString.ToString())
                    unit = "=2";
                else
                    unit = "=1";
            }
            if (eigDh.WaardeType == eItemWaardeType.DhDouble.ToString())
            {
                if (eigDh.Waarde != null)
                    dvalstr = (double)eigDh.Waarde;
                valstr = string.Format("{0}{1}", dvalstr.ToString("N2"), unit);
            }
            else if (eigDh.WaardeType == eItemWaardeType.DhBool.ToString())
            {
                if (eigDh.Waarde != null)
                    valstr = string.Format("{0}{1}", (int)eigDh.Waarde, unit);
            }
            else if (eigDh.WaardeType == eItemWaardeType.DhString.ToString())
            {
                if (eigDh.Waarde != null)
                    valstr = eigDh.Waarde as string;
            }
            else
            {
                if (eigDh.Waarde != null)
                    dvalstr = (double)eigDh.Waarde;
                else
                    dvalstr = 0;
                valstr = string.Format("{0}{1}", dvalstr.ToString("N2"), unit);
            }
            return valstr;
        }
    }

    public static class EigenschapParamMapping
    {
        /// <summary>
        /// Returns null for a code not in the table; the table is filled on the first call.
        /// </summary>
        public static RevitGGSharedParamInfo GetParamInfo(string Code)
        {
            return EigenschParamMapping[Code] as RevitGGSharedParamInfo;
        }

        static System.Collections.Hashtable mEigenschapParamMapping = new System.Collections.Hashtable();

        private static System.Collections.Hashtable EigenschParamMapping
        {
            get
            {
                // If filling yields nothing, every later access repeats the XML read.
                if (mEigenschapParamMapping.Count <= 0)
                {
                    VulEigenschapParamMapping();
                }
                return mEigenschapParamMapping;
            }
        }

        private static void VulEigenschapParamMapping()
        {
            mEigenschapParamMapping.Clear();
            XmlDocument doc = GetEmbeddedXml() as XmlDocument;
            XmlNode rootNode = doc.SelectSingleNode("dataroot");
            if (rootNode != null)
                rootNode = rootNode.FirstChild;
            while (rootNode != null)
            {
                RevitGGSharedParamInfo revitGGparaminfo = new RevitGGSharedParamInfo();
                string eigCode = MaakParamInfo(rootNode, revitGGparaminfo);
                // Records without an EigenschapNaam are skipped, and for a repeated code the first
                // record is kept.
                if (eigCode != "" && !mEigenschapParamMapping.ContainsKey(eigCode))
                {
                    mEigenschapParamMapping.Add(eigCode, revitGGparaminfo);
                }
                rootNode = rootNode.NextSibling;
            }

        }
        private static XmlDocument GetEmbeddedXml()
        {
            XmlDocument doc = new XmlDocument();
            Stream stream = null;

            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ImportDhData.DBBRevitParamMapping.xml");

            doc.Load(stream);
            return doc;
        }

        /// <summary>
        /// Opvullen ParamInfo.
        /// </summary>
        private static string MaakParamInfo(XmlNode xNode, RevitGGSharedParamInfo revitGGparaminfo)
        {
            string eigCode = string.Empty;
            XmlNode tmpNode = null;
            if (xNode != null)
                tmpNode = xNode.FirstChild;

            // If a record contains the same element twice, the later one wins; InnerXml keeps any
            // markup inside the element.
            while (tmpNode != null)
            {
                if (tmpNode.Name == "EigenschapNaam")
                { 
                    eigCode = tmpNode.InnerXml; 
                }

                if (tmpNode.Name == "RevitParamNaam")
                {
                    revitGGparaminfo.Naam = tmpNode.InnerXml;
                }

                tmpNode = tmpNode.NextSibling;
            }
            // Every entry gets these same fixed values, whatever the XML holds.
            revitGGparaminfo.IsInstance = false;
            revitGGparaminfo.ParameterGroup = (Autodesk.Revit.DB.BuiltInParameterGroup)(-5000101);
            return eigCode;
        }

    }

    /// <summary>
    /// Plain data holder filled by MaakParamInfo and handed out by GetParamInfo.
    /// </summary>
    public class RevitGGSharedParamInfo
    {
        public string Naam { get; set; }
        public Autodesk.Revit.DB.BuiltInParameterGroup ParameterGroup { get; set; }
        public bool IsInstance { get; set; }
    }    

}
