/*
 * Creates a family document from a template chosen by built-in category, works out the .rfa path
 * for a family name, deletes unneeded views, and saves the family before loading it into a
 * project. Template file names come from an embedded XML resource that maps category names to
 * files. Both the template folder and the family folder can be replaced by named library paths
 * from the Revit application. State is shared through the family name and the open family
 * document: MaakDefinitie or DefinitieBestaat sets the name, and VerwijderNietGebruikteViews and
 * SluitDefinitieEnLaadOpnieuwInProject then act on the document that MaakDefinitie created.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using DhGeometrie;
using System.IO;
using FamilyBeheer;
using DhRevitAlgemeen;
using System.Xml;
using System.Reflection;

namespace ImportVanDh
{
    class ModelDefinitie
    {
        #region Lokale variabelen

        /// <summary>
        /// Family document opened by MaakDefinitie; it is null before that call or after a failed
        /// creation.
        /// </summary>
        private Document mDocFam;
        /// <summary>
        /// Family name used to build the .rfa file name; both MaakDefinitie and DefinitieBestaat
        /// overwrite it.
        /// </summary>
        private string mFamilyNaam;
        /// <summary>
        /// The initial values of these two paths are replaced in the constructor, which also checks
        /// that both folders exist.
        /// </summary>
        private string mTemplateFilePad = Path.Combine(PluginBasisFolder.Pad, ImportVanDh.ImportVanDhConfig.Default.Templates);
        private string mFamilyFilePad = Path.Combine(PluginBasisFolder.Pad, ImportVanDh.ImportVanDhConfig.Default.FamilyInfo);

        #endregion Lokale variabelen
        #region constructor
        /// <summary>
        /// Throws when either configured folder is missing under the plugin base folder, so an
        /// instance can only be built when both exist.
        /// </summary>
        public ModelDefinitie()
        {
            this.mTemplateFilePad = Path.Combine(PluginBasisFolder.Pad, ImportVanDh.ImportVanDhConfig.Default.Templates);
            CheckPadBestaat(this.mTemplateFilePad);
            this.mFamilyFilePad = Path.Combine(PluginBasisFolder.Pad, ImportVanDh.ImportVanDhConfig.Default.Families);
            CheckPadBestaat(mFamilyFilePad);
        }
        private void CheckPadBestaat(string pad)
        {
            if (!Directory.Exists(pad))
            {
                throw new Exception(pad + " pad bestaat niet");
            }
        }
        #endregion

        #region properties
        private Document FamilyDocument
        {
            get { return this.mDocFam; }
            set { this.mDocFam = value; }
        }

        public string FamilyFileNaam
        {
            get
            {
                // Computed on every read, so the result depends on the current family name and on
                // whether a family document is open.
                return GetFamilyFileName();
            }
        }
        #endregion

        #region methoden

        /// <summary>
        /// Maak een model definitie aan met behulp van een .rft file
        /// </summary>
        /// <param name="App"></param>
        /// <param name="FamilyNaam">naam van de family te maken</param>
        /// <param name="Cat">de model categorie</param>
        /// <param name="IsModelDefinitie">is model of standaard</param>
        /// <returns></returns>
        /// 
        public Document MaakDefinitie(Autodesk.Revit.ApplicationServices.Application App, string FamilyNaam, string FamilyTypeNaam, BuiltInCategory Cat,  bool IsModelDefinitie)
        {
            // Any failure, including an unknown category or missing template file, is swallowed
            // and null is returned.
            try
            {
                this.mFamilyNaam = FamilyNaam;
                // Throws KeyNotFoundException when the category has no entry in the embedded XML;
                // the catch below turns that into a null result.
                string fileTemplateNaam = this.GeefFamilyTemplate(App, Cat);
                this.mDocFam = App.NewFamilyDocument(fileTemplateNaam);

                ElementCategoryFilter planfilter = new ElementCategoryFilter(BuiltInCategory.OST_Dimensions);

                ElementClassFilter dimFilter = new ElementClassFilter(typeof(Dimension));

                List<ElementFilter> lFilters = new List<ElementFilter>();
                lFilters.Add(planfilter);
                lFilters.Add(dimFilter);
                LogicalOrFilter Orfilter;
                Orfilter = new LogicalOrFilter(lFilters);


                FilteredElementCollector collector = new FilteredElementCollector(this.mDocFam);
                ElementClassFilter ifilter = new ElementClassFilter(typeof(Dimension));
                collector.WherePasses(Orfilter);
                collector.ToElements();


            }
            catch (Exception)
            {
                this.mDocFam = null;
            }
            return this.mDocFam;
        }
        /// <summary>
        /// Bestaat dit model al
        /// </summary>
        /// <param name="FamilyNaam"></param>
        /// <returns></returns>
        public bool DefinitieBestaat(string FamilyNaam)
        {
            bool bestaatModel = false;
            try
            {
                // Overwrites the stored family name, so later reads of FamilyFileNaam refer to
                // this name.
                this.mFamilyNaam = FamilyNaam;
                if (File.Exists(this.FamilyFileNaam))
                {
                    bestaatModel = true;
                }
            }
            catch (Exception)
            {
            }
            return bestaatModel;
        }


        public FamilySymbol MaakNieuwFamilyTypeNaam(string FamilyNaam, string FamilyTypeNaam)
        {
            FamilyTypeNaam = FamilyTypeNaam.Replace('*', '_');
            FamilyTypeNaam = FamilyTypeNaam.Replace('?', '_');

            return null;
        }


        /// <summary>
        /// verwijder alle niet gebruikte Family views
        /// </summary>
        /// <param name="Snedes">de 2d modellen</param>
        /// <param name="View2D">View 2D</param>
        public void VerwijderNietGebruikteViews(DhGe2DModellen Snedes, View View2D)
        {
            FilteredElementCollector collector = new FilteredElementCollector(this.mDocFam);
            ElementClassFilter viewFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.View));
            collector.WherePasses(viewFilter);
            // A view is kept when its name equals the SnedeNaam of any section model. When Snedes
            // is null, only the view named like View2D is kept, and View2D must then be non-null.
            foreach (View item in collector.ToElements() as List<Element>)
            {
                Boolean bestaatView = false;
                if (Snedes != null)
                {
                    for (int i = 0; i < Snedes.Count; i++)
                    {
                        if (item.Name == Snedes[i].SnedeNaam)
                        {
                            bestaatView = true;
                        }
                    }
                }
                else
                {
                    if (item.Name == View2D.Name)
                    {
                        bestaatView = true;
                    }
                }
                if (!bestaatView)
                {
                    // Deleting changes the family document, so a transaction must be open on it.
                    this.mDocFam.Delete(item.Id);
                }
            }
        }
        #region methoden

        /// <summary>
        /// Sluit de definitie en laad de family opnieuw in het model
        /// </summary>
        /// <returns></returns>
        /// 
        public Family SluitDefinitieEnLaadOpnieuwInProject(Document doc)
        {
            // Any existing file at the path is deleted first, so SaveAs never meets an existing
            // file.
            string familyFileNaam = FamilyFileNaam;
            if (File.Exists(familyFileNaam))
            {
                File.Delete(familyFileNaam);
            }
            this.mDocFam.SaveAs(familyFileNaam);
            // After Close the stored document can no longer be used, so any call that works on it
            // needs a new MaakDefinitie first.
            this.mDocFam.Close();


            // The lookup name is the file name without .rfa; for example, Balk.rfa gives Balk.
            string naam = Path.GetFileName(familyFileNaam).Replace(".rfa", "");
            return FamilyDocBeheer.HaalFamilyUitProjectOfBibliotheek(doc, naam, true);
        }

        #endregion

        #region private methoden

        /// <summary>
        /// Pad naar template
        /// </summary>
        /// <param name="App"></param>
        /// <param name="Cat"></param>
        /// <returns></returns>
        private string GeefFamilyTemplate(Application App, BuiltInCategory Cat)
        {
            // The category key is the enum name, such as OST_GenericModel, and it must match a
            // Name attribute in the embedded XML.
            string familyFileName = this.BepaalTemplates()[Cat.ToString()];
            string padFamilyTemplate = this.mTemplateFilePad;
            string naamlibpath = "CymeliaFamilyTemplates";
            App.GetLibraryPaths();
            // A library path named "CymeliaFamilyTemplates" overrides the configured template
            // folder.
            if (App.GetLibraryPaths().ContainsKey(naamlibpath))
            {
                padFamilyTemplate = App.GetLibraryPaths()[naamlibpath];
            }
            return Path.Combine(padFamilyTemplate, familyFileName);
        }


        /// <summary>
        /// Volleidigde filenaam met pad
        /// </summary>
        /// <returns></returns>
        private string GetFamilyFileName()
        {
            string sfamilyFilePad = this.mFamilyFilePad;

            string naamlibpath = "CymeliaFamilies";
            // Without an open family document the configured folder is used; otherwise a
            // "CymeliaFamilies" library path overrides it.
            if (this.mDocFam != null)
            {
                if (this.mDocFam.Application.GetLibraryPaths().ContainsKey(naamlibpath))
                {
                    sfamilyFilePad = this.mDocFam.Application.GetLibraryPaths()[naamlibpath];
                }
            }
            // Appends the family name plus .rfa to the chosen folder; for example, name Balk in
            // folder F gives F\Balk.rfa.
            return Path.Combine(sfamilyFilePad, this.mFamilyNaam + ".rfa");
        }


        /// <summary>
        /// Bepalen van de templates
        /// </summary>
        /// <returns></returns>
        private Dictionary<String, String> BepaalTemplates()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            XmlDocument xmlDoc = this.GetEmbeddedXml();
            // Starts at the first Category node and walks its following siblings. A repeated Name
            // throws, so each category maps to exactly one template file.
            XmlNode node = xmlDoc.SelectSingleNode("Categories/Category");
            while (node != null)
            {
                string cat = node.GetAttribute("Name");
                string file = node.GetAttribute("TemplateFile");
                if (!(d.ContainsKey(cat)))
                {
                    d.Add(cat, file);
                }
                else
                {
                    throw new Exception(cat + " meer dan een keer gedefinieerd in xml file");
                }
                node = node.NextSibling;
            }
            return d;
        }

        private XmlDocument GetEmbeddedXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The resource name is the default namespace plus the file name. If no such resource
            // exists, the stream is null and Load throws.
            Stream xmlFile = this.GetType().Assembly.GetManifestResourceStream("ImportVanDh.FamilyTemplates.xml");
            xmlDoc.Load(xmlFile);
            return xmlDoc;
        }

        #endregion
        #endregion
    }
}
