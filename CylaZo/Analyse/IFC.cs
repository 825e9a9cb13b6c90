using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using PelveNor;
using DhStramien;
using CylaZo.Geometrie;
using CylaZo.WoningInstantie;

namespace CylaZo.Analyse
{
    public partial class IFC
    {
        private DhGeGeometrie mIfcGeom;
        private WoningInstantie.WoningInstantie mWoning;
        private Sessie.Sessie mSessie;
        private Sessie.SessieManager mSessieManager;
        public DhGeGeometrie WoningGeometrie { get; set; }

        /// <summary>
        /// Only stores the references; the geometry is loaded later by LaadWoningGeometrie.
        /// </summary>
        public IFC(WoningInstantie.WoningInstantie woningInstantie, Sessie.Sessie sessie, Sessie.SessieManager sessieManager)
        {
            mWoning = woningInstantie;
            mSessie = sessie;
            mSessieManager = sessieManager;
        }

        private void LaadWoningGeometrie()
        {
            // Wall-clock timing covers only the geometry determination; the merging and conversion
            // below are not measured.
            var start = DateTime.Now;
            // Looks up the 3D view whose definition is named "3D Uittrekstaat" and uses that
            // view's own name. If no such view exists, the definition name itself is passed on as
            // the fallback.
            var invalshoekNaam = mSessie.Invalshoeken3D.FirstOrDefault(i => i.Definitie.Naam == "3D Uittrekstaat")?.Naam ?? "3D Uittrekstaat";
            var wgd = mSessie.BepaalWoningGeometrie3D(invalshoekNaam, GeometrieType.Uittrekstaat);

            var eind = DateTime.Now;

            Console.WriteLine($"Bepalen uittrekstaatgeometrieën duurde {(eind - start).TotalMilliseconds} ms");

            // A fresh geometry is created on every call, so a repeated load replaces
            // WoningGeometrie instead of adding to it.
            WoningGeometrie = new DhGeGeometrie();
            WoningGeometrie.AfbeeldDefinities.Merge(wgd.AfbeeldDefinities);
            WoningGeometrie.ModelDefinities.Merge(wgd.ModelDefinities);

            foreach (var deelmodel in wgd.Deelmodellen3D)
            {
                deelmodel.MaakDh3DUitvoerModel(mSessie, WoningGeometrie,true);

                foreach (var element in deelmodel.UitvoerModel)
                {
                    // The link id combines the placement id with the building-part id. The same
                    // placement can occur in several building parts, so this keeps the ids of
                    // those elements apart.
                    element.KoppelId = new DhGeObjectId(XorGuids(element.ModelPlaatsingId.Id, deelmodel.GebouwdeelId));
                }

                WoningGeometrie.Model3D.AddRange(deelmodel.UitvoerModel);
            }

            // Runs only after every sub-model has been added, so that elements from all building
            // parts are included.
            WoningGeometrie.Model3D.MaakElementenOnafhankelijk();
        }

        /// <summary>
        /// Maakt de IFC-file van de WoningInstantie
        /// </summary>
        /// <param name="projectNaam">Projectnaam is verplicht</param>
        /// <param name="kavelNaam">Kavelnaam is verplicht</param>
        /// <param name="adres">Adres van het gebouw is verplicht</param>
        /// <param name="postcode">Postcode van gebouw is verplicht</param>
        /// <param name="stad">Stad van het gebouw is verplicht</param>
        /// <param name="latLongCoordinaten">Lattitude en Longitude van het gebouw zijn optioneel</param>
        /// <param name="projectBeschrijving">Project beschrijving is optioneel</param>
        /// <param name="land">Land van het gebouw is verplicht maar is "Nederland" by default</param>
        public DhIfcDocument ExporteerIfc(string projectNaam, string kavelNaam, string adres, string postcode, string stad,
            DhIfcLatLong latLongCoordinaten = null, string projectBeschrijving = "", string land = "Nederland")
        {
            var ifcDocument = new DhIfcDocument(projectNaam, "WoonConnect", projectBeschrijving);
            // Exports with an identity transformation, so the dwelling stays in its own coordinate
            // system.
            ExporteerWoning(ifcDocument, new DhGeTransformatie(), kavelNaam, adres, postcode, stad, latLongCoordinaten, land, true, 'A');

            return ifcDocument;
        }
    }
}
