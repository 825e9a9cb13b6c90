using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DhGeometrie;

using Color = Autodesk.Revit.DB.Color;
using AcMateriaal = Autodesk.AutoCAD.DatabaseServices.Material;

namespace ZenneZo
{
    public partial class DhDhgToDwgConversie
    {
        /// <summary>
        /// Tekent de polygonen in de modelruimte op laag 0, die het materiaal draagt: elke polygoon als gesloten
        /// polylijn in zijn kleur (de kleuren in volgorde, zonder kleur zwart) en, tenzij alleen lijnen gevraagd
        /// zijn, als massieve arcering binnen die polylijn. Bogen worden in rechte stukken verdeeld.
        /// </summary>
        private bool TekenInDwgEnSchrijfweg(List<DhGePolylijn> polygons, List<Color> kleuren, Database database, DBDictionary pMaterialDict, AcMateriaal pMaterial, string materiaalNaam, bool alleenLijnen)
        {
            ObjectId pMaterialId = pMaterialDict.SetAt(string.IsNullOrEmpty(materiaalNaam) ? pMaterial.Name : materiaalNaam, pMaterial);
            if (pMaterialId == ObjectId.Null)
                return AfbrekenEnOpruimen();
            mTransaction.AddNewlyCreatedDBObject(pMaterial, true);

            LayerTable pLayerTable = transaction.GetObject(database.LayerTableId, OpenMode.ForRead) as LayerTable;
            LayerTableRecord pLayerRecord = transaction.GetObject(pLayerTable["0"], OpenMode.ForWrite) as LayerTableRecord;
            pLayerRecord.MaterialId = pMaterialId;

            BlockTable pBlockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
            BlockTableRecord pModelSpace = transaction.GetObject(pBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
            for (int i = 0; i < (polygons?.Count ?? 0); i++)
            {
                DhGePolylijn polygoon = polygons[i];
                var punten = new Point2dCollection();
                punten.AddRange((polygoon.BevatBoogSegmenten() ? polygoon.SplitsInLijnen(36, 1.0) : polygoon.PolylijnPunten).Select(p => new Point2d(p.x, p.y)));
                if (punten.Count > 1 && punten[0].Equals(punten[punten.Count - 1]))
                    punten.RemoveAt(punten.Count - 1);
                Color kleur = kleuren != null && i < kleuren.Count ? kleuren[i] : new Color(0, 0, 0);

                int aantal = pModelSpace.Cast<ObjectId>().Count();
                drawPolyline(pModelSpace, punten, pLayerRecord.ObjectId, kleur);
                if (alleenLijnen || pModelSpace.Cast<ObjectId>().Count() == aantal)
                    continue;
                var grens = new ObjectIdCollection { pModelSpace.Cast<ObjectId>().Last() };
                drawHatch(pModelSpace, grens, "SOLID", 0, 1, pLayerRecord.ObjectId, kleur);
            }
            return true;
        }

        /// <summary>
        /// Vult het materiaal voor de DWG: de materiaalnaam, de bitmap als diffuse afbeelding op de schaal van de
        /// vlaktextuur, en de kleur van het stempel (VulPropertiesInAutoCadMateriaal).
        /// </summary>
        private bool KopieerNaarMaterial(Autodesk.Revit.DB.Material bronMat, string bitmapNaam, AcMateriaal doelMat, DhGeVlakTexture vlakTexture, DhGeVlakMassief vlakMassief, DhGeAfbeeldStempel3D stempel)
        {
            if (!string.IsNullOrEmpty(MateriaalNaam))
                doelMat.Name = doelMat.Description = MateriaalNaam;
            if (vlakTexture != null)
            {
                SchaalX = vlakTexture.SchaalFactorX;
                SchaalY = vlakTexture.SchaalFactorY;
            }
            string padNaarBitmap = bitmapNaam;
            string padNaarBumpmap = bitmapNaam;
            MaterialMap kaart = VerwerkBitmapPaden(ref padNaarBitmap, ref padNaarBumpmap)
                ? new MaterialMap(Source.File, new ImageFileTexture { SourceFileName = padNaarBitmap }, 1, MaakDefaultMapper(SchaalX, SchaalY))
                : new MaterialMap();
            doelMat.Diffuse = new MaterialDiffuseComponent(doelMat.Diffuse.Color, kaart);
            return VulPropertiesInAutoCadMateriaal(bronMat, bitmapNaam, doelMat, stempel);
        }
    }
}
