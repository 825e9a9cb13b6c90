using System.Collections.Generic;
using System.IO;
using DhGeometrie;
using DhObject;

namespace PelveNor
{
    /// <summary>
    /// An IFC document (IFC2X3) made through the IFC builders: a project and its products.
    /// </summary>
    public class DhIfcDocument
    {
        private readonly long mModel;

        public DhIfcDocument(string ProjectNaam, string Applicatie, string Beschrijving)
        {
            mModel = DhIfcDll.sdaiCreateModelBN(0, "", "IFC2X3");
            CacheManager = new DhIfcCacheManager(mModel, Applicatie);
            Project = DhIfcCommonInstances.Project(ProjectNaam, Beschrijving, CacheManager);
        }

        public DhIfcCacheManager CacheManager { get; }

        public long Project { get; }

        /// <summary>
        /// A document holding the instance as one building element, with the outer sizes of its 3D model (mm) as
        /// properties.
        /// </summary>
        public static DhIfcDocument MaakDocumentVanInstantie(DhInstantie Instantie, DhGe3DModel Model3D, int AnnotatieCentimeters)
        {
            var doc = new DhIfcDocument(Instantie.Naam, "Dh", "");
            var product = DhIfcCommonInstances.Product("IFCBUILDINGELEMENTPROXY", Instantie.Naam, new DhGeTransformatie(), 0, doc.CacheManager);
            DhIfcCommonInstances.RelAggregates("Project", "", doc.Project, product.Id, doc.CacheManager);
            if (Model3D != null)
            {
                DhGeBoundingBox box = Model3D.BoundingBox;
                var maten = new List<DhIfcProperty> { new DhIfcProperty("Lengte", box.Lengte, "mm"), new DhIfcProperty("Diepte", box.Diepte, "mm"), new DhIfcProperty("Hoogte", box.Hoogte, "mm") };
                DhIfcCommonInstances.RelDefinesByProperties("Afmetingen", product.Id, DhIfcCommonInstances.PropertySet("Pset_Dh", product.Id, maten, doc.CacheManager), doc.CacheManager);
            }
            return doc;
        }

        /// <summary>
        /// Saves the document as an IFC file; true when the file was written.
        /// </summary>
        public bool Opslaan(string Pad, string Applicatie)
        {
            DhIfcDll.sdaiSaveModelBN(mModel, Pad);
            return File.Exists(Pad);
        }
    }
}
