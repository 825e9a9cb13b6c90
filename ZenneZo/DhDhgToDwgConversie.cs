/*
 * Creates AutoCAD drawing files inside a DhRealDwgHost scope, in four ways: a DWG with one
 * textured material made from a bitmap, a DWG whose material is copied from a Revit material, a
 * drawing of polygons with an optional DXF export, or a DWG converted from an existing DXF. Each
 * Maak* method builds a fresh database and stores its transaction in mTransaction, so the
 * dictionary and drawing helpers share it; the method then commits, saves and records the output
 * paths in DwgPad or DxfPad. BitmapPad and MateriaalNaam are to be set before the material methods
 * run. The Verwijder methods and ConversieFout later use DwgPad, DxfPad, FilenameBase and the
 * static UsedFilenames list to find and delete the produced files, including their numbered and
 * _lines variants. AfbrekenEnOpruimen is the common failure exit: it aborts the transaction and
 * deletes those files.
 */
using System;
using System.Resources;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using DhDocument;
using DhGeometrie;
using LorsaLin;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Revit.Attributes;

using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
using Color = Autodesk.Revit.DB.Color;
using Material = Autodesk.Revit.DB.Material;

namespace ZenneZo
{
    public partial class DhDhgToDwgConversie
    {
        /// <summary>
        /// Suffix that marks the line-drawing variant of an output name. The delete methods strip
        /// it with Replace to reach the plain sibling file, so every occurrence of it anywhere in a
        /// path is removed.
        /// </summary>
        public static string FileNameAanvullingLines = "_lines";

        private bool m_GebruikViaDXF = false;
        /// <summary>
        /// Transaction of the database currently being built. The Maak* methods set it before
        /// calling the helpers, which reach it directly or through the private transaction
        /// property.
        /// </summary>
        private Transaction mTransaction = null;

        /// <summary>
        /// Native entry point used only by ConverteerViaC; it receives the scales already truncated
        /// to int.
        /// </summary>
        [DllImport("PragmaLoader.dll", EntryPoint = "ImporteerBitmapInDwg2", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int ImporteerBitmapInDwg2(string padNaadBitMap, int schaalX, int schaalY, string naamVanMateriaal);
        /// <summary>
        /// Current output name without extension. MaakTekeningInDWG replaces it with a free variant
        /// from FileNaamVariant and writes both the .dwg and the .dxf under it.
        /// </summary>
        string m_filename = "bcb_revit_autocad";
        /// <summary>
        /// Base name that the no-argument delete methods count from: base_lines, then base1_lines,
        /// base2_lines and so on.
        /// </summary>
        string m_filenamebase = "bcb_revit_autocad";
        private string mDwgPad = String.Empty;
        private string mDxfPad = String.Empty;
        /// <summary>
        /// Static, so one list is shared by every instance. ConversieFout and Verwijder look up its
        /// GUIDs in the directory of DwgPad, and Verwijder clears it.
        /// </summary>
        private static List<Guid> m_UsedFilenames = new List<Guid>();

        public DhDhgToDwgConversie()
        {
            // Scales start at 1, so the texture mapper gets a usable scale without further setup.
            SchaalX = 1;
            SchaalY = 1;
            BitmapHoek = 0;
        }

        #region properties
        public string BitmapPad { get; set; }
        public string MateriaalNaam { get; set; }
        public double SchaalX { get; set; }
        public double SchaalY { get; set; }
        public double BitmapHoek { get; set; }
        /// <summary>
        /// Path of the last DWG written or looked for. It is set only inside this class and read by
        /// the delete methods and ConversieFout.
        /// </summary>
        public string DwgPad
        {
            get { return mDwgPad; }
            private set { mDwgPad = value; }
        }

        /// <summary>
        /// Path of the DXF written or read. Verwijder fills it from DwgPad when it is empty.
        /// </summary>
        public string DxfPad
        {
            get { return mDxfPad; }
            private set { mDxfPad = value; }
        }

        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        public string FilenameBase
        {
            get { return m_filenamebase; }
            set { m_filenamebase = value; }
        }

        public static List<Guid> UsedFilenames
        {
            get { return m_UsedFilenames; }
            private set { m_UsedFilenames = value; }
        }

        /// <summary>
        /// When true, MaakTekeningInDWG also exports a DXF beside the DWG.
        /// </summary>
        public bool GebruikViaDXF
        {
            get { return m_GebruikViaDXF; }
            set { m_GebruikViaDXF = value; }
        }

        #endregion
        #region methods

        /// <summary>
        /// Writes a DWG holding one textured material named MateriaalNaam, built from BitmapPad. It
        /// returns true when DwgPad ends up non-empty.
        /// </summary>
        public bool MaakMateriaalInDWG()
        {
            string padNaarBitmap = BitmapPad;
            string padNaarBumpmap = BitmapPad;

            // Replaces both paths with the copies in Temp. When this step returns early, both keep
            // the raw BitmapPad value assigned above.
            VerwerkBitmapPaden(ref padNaarBitmap, ref padNaarBumpmap);

            try
            {

                using (DhRealDwgHost dwgHost = new DhRealDwgHost())
                {
                    dwgHost.PadNaarRealDwgHostDlls = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\";
                    using (Autodesk.AutoCAD.DatabaseServices.Database database = new Autodesk.AutoCAD.DatabaseServices.Database(true, true))
                    {
                        // The transaction is also stored in the field, so
                        // VoegAanDwgToeEnSchrijfweg and AfbrekenEnOpruimen work on this same
                        // transaction.
                        Transaction transaction = mTransaction = database.TransactionManager.StartTransaction();
                        try
                        {
                            DBDictionary pMaterialDict = transaction.GetObject(database.MaterialDictionaryId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as DBDictionary;
                            // Failure exit: the transaction is aborted, earlier output files are
                            // deleted and false is returned. The finally block still disposes the
                            // transaction.
                            if (pMaterialDict == null)
                                return AfbrekenEnOpruimen();

                            //Create a new material
                            if (SchaalX == 0) SchaalX = 1;   //schalen ongedefinieerd, dan gebruiken we 1 als default;
                            if (SchaalY == 0) SchaalY = 1;   //schalen ongedefinieerd, dan gebruiken we 1 als default;

                            // The zero checks above write 1 back into the properties, so a later
                            // call sees 1 instead of 0.
                            Mapper mapper = MaakDefaultMapper(SchaalX, SchaalY);


                            Autodesk.AutoCAD.DatabaseServices.Material pMaterial = MaakDefaultMateriaal(MateriaalNaam);
                            // The diffuse map at full strength and the bump map from the _height
                            // copy share one mapper, so both tile at the same scale.
                            MaterialMap pMapDiffuse = new MaterialMap(Source.File, new ImageFileTexture { SourceFileName = padNaarBitmap }, 1f, mapper);
                            MaterialMap pMapBump = new MaterialMap(Source.File, new ImageFileTexture { SourceFileName = padNaarBumpmap }, 0.5049999952316285f, mapper);
                            Autodesk.AutoCAD.Colors.EntityColor color = new Autodesk.AutoCAD.Colors.EntityColor(128, 128, 128);
                            MaterialColor materialColor = new MaterialColor(Method.Inherit, 1, color);
                            pMaterial.Diffuse = new MaterialDiffuseComponent(materialColor, pMapDiffuse);
                            pMaterial.Bump = pMapBump;
                            pMaterial.Ambient = materialColor;
                            pMaterial.Specular = new MaterialSpecularComponent(materialColor, new MaterialMap(), 0.5);

                            VoegAanDwgToeEnSchrijfweg(pMaterialDict, pMaterial, database, MateriaalNaam);

                            // The commit happens before SaveAs, so the saved file contains the
                            // material, the layer change and the circle.
                            transaction.Commit();
                        }
                        finally
                        {
                            transaction?.Dispose();
                        }
                        // The DWG is named after the processed bitmap: ...\Temp\tex.png gives
                        // ...\Temp\tex.dwg. With no dot after the first character, DwgPad keeps
                        // its earlier value.
                        int i = padNaarBitmap.LastIndexOf(".");
                        if (i > 0)
                        {
                            string padNaarDwg = padNaarBitmap.Substring(0, i + 1) + "dwg";
                            DwgPad = padNaarDwg;
                        }
                        database.SaveAs(this.DwgPad, Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1032);

                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                return false;
            }
            catch (System.Exception ex)
            {
                return false;
            }

            // This line is reached only without an exception; both catch branches return before
            // it.
            mTransaction = null;

            return !string.IsNullOrEmpty(DwgPad);
        }

        /// <summary>
        /// Returns the first name whose file does not exist in pad: naam itself, then naam1, naam2
        /// and so on. For example, with x.dwg and x1.dwg present, FileNaamVariant(pad, "x", ".dwg")
        /// returns "x2". Only the name without extension is returned, and no file is created.
        /// </summary>
        public string FileNaamVariant(string pad, string naam, string ext)
        {
            string nieuweNaam = naam;
            string nieuwFN = Path.Combine(pad, naam + ext);

            int i = 0;
            while (File.Exists(nieuwFN))
            {
                i++;
                nieuweNaam = naam + i.ToString();
                nieuwFN = Path.Combine(pad, nieuweNaam + ext);
            }

            return nieuweNaam;
        }

        /// <summary>
        /// Reports a failed conversion by looking, for each GUID in UsedFilenames, for a
        /// &lt;guid&gt;.$$$ file in the directory of DwgPad. The first one found is deleted,
        /// ignoring delete errors, and the search stops there, so at most one such file is removed
        /// per call. With no GUIDs or an empty DwgPad the result is false.
        /// </summary>
        public bool ConversieFout()
        {
            bool heeftEenFoutOpgetreden = false;
            if (UsedFilenames != null && UsedFilenames.Count() > 0 && !string.IsNullOrEmpty(DwgPad))
            {
                foreach (Guid fn in UsedFilenames)
                {
                    string dir = Path.GetDirectoryName(DwgPad);
                    string f = fn.ToString();
                    string p = Path.Combine(dir, f + ".$$$");
                    if (!string.IsNullOrEmpty(p))
                    {
                        if (File.Exists(p))
                        {
                            heeftEenFoutOpgetreden = true;
                            try
                            {
                                File.Delete(p);
                            }
                            catch (System.Exception e) { }
                            break;
                        }
                    }
                }
            }
            return heeftEenFoutOpgetreden;
        }

        /// <summary>
        /// Deletes this instance's output in order. First the DWG family goes, then the DXF family
        /// if any DWG was removed, then the &lt;guid&gt;_lines.dwg and .dxf files beside DwgPad for
        /// each used GUID. The GUID list is cleared even when those files were absent. The result
        /// tells whether a DWG was removed.
        /// </summary>
        public bool Verwijder()
        {
            bool dwgGezien = VerwijderDWG();
            if (dwgGezien)
            {
                // When no DXF was recorded, the DWG path is reused, so VerwijderDXF still gets the
                // directory for the numbered _lines.dxf files.
                if (String.IsNullOrEmpty(DxfPad))
                    DxfPad = DwgPad;
                VerwijderDXF();
            }

            // Each GUID is combined with the directory of DwgPad, so the GUID files are looked for
            // only there.
            foreach (Guid fn in UsedFilenames)
            {
                string dir = Path.GetDirectoryName(DwgPad);
                string f = fn.ToString();
                string p = Path.Combine(dir, f);

                VerwijderDWG(p + FileNameAanvullingLines + ".dwg");
                VerwijderDXF(p + FileNameAanvullingLines + ".dxf");
            }

            UsedFilenames.Clear();
            return dwgGezien;
        }

        /// <summary>
        /// Deletes dwgpad and, when its name holds the _lines suffix, also the plain sibling and
        /// that sibling's .log file. The result tells whether a deletion took place, judged by the
        /// file being gone afterwards.
        /// </summary>
        public bool VerwijderDWG(string dwgpad = "")
        {
            bool dwgGezien = false;
            if (String.IsNullOrEmpty(dwgpad))
            {
                //Als er geen pad wordt meegegeven, gaat hij er van uit dat
                //dit deel van het bestand is aangemaakt, en hij zal dus
                //zowel de variant met als zonder lines verwijderen.
                dwgpad = DwgPad;
                if (String.IsNullOrEmpty(dwgpad))
                    return dwgGezien;

                // Walks the numbered series with base b: it deletes b_lines.dwg (and b.dwg), then
                // b1_lines.dwg, b2_lines.dwg and so on. It stops at the first name for which
                // nothing was deleted, so a gap ends the walk even when higher numbers exist.
                string dir = Path.GetDirectoryName(dwgpad);
                string f = FilenameBase;
                string p = Path.Combine(dir, f + FileNameAanvullingLines + ".dwg");
                int aantalRunden = 0;
                // The recursive call gets a non-empty path, so it runs only the delete block below
                // and does not start another walk.
                while (VerwijderDWG(p))
                {
                    aantalRunden++;
                    f = FilenameBase + aantalRunden.ToString();
                    p = Path.Combine(dir, f + FileNameAanvullingLines + ".dwg");
                    dwgGezien = true;
                }
            }

            // After the walk, the given path itself is deleted; for the no-argument call that path
            // is DwgPad.
            if (!String.IsNullOrEmpty(dwgpad))
            {
                if (File.Exists(dwgpad))
                {
                    File.Delete(dwgpad);
                    // The flag follows the last deletion attempted, so a sibling deletion below
                    // overwrites this value.
                    dwgGezien = !File.Exists(dwgpad);
                }

                string p = dwgpad;
                if (!string.IsNullOrEmpty(p) && p.Contains(FileNameAanvullingLines))
                {
                    // For example, C:\tmp\b_lines.dwg becomes C:\tmp\b.dwg, and C:\tmp\b.log is
                    // removed with it.
                    p = p.Replace(FileNameAanvullingLines, String.Empty);
                    if (File.Exists(p))
                    {
                        File.Delete(p);
                        dwgGezien = !File.Exists(p);
                        string log = Path.Combine(Path.GetDirectoryName(p), Path.GetFileNameWithoutExtension(p) + ".log");
                        if (File.Exists(log))
                            File.Delete(log);
                    }
                }
            }

            return dwgGezien;
        }

        /// <summary>
        /// Follows the same pattern as VerwijderDWG for .dxf files, with two differences. The plain
        /// sibling is handled only when dxfpad itself existed, and no .log file is deleted.
        /// </summary>
        public bool VerwijderDXF(string dxfpad = "")
        {
            bool dxfGezien = false;
            if (String.IsNullOrEmpty(dxfpad))
            {
                //Als er geen pad wordt meegegeven, gaat hij er van uit dat
                //dit deel van het bestand is aangemaakt, en hij zal dus
                //zowel de variant met als zonder lines verwijderen.
                dxfpad = DxfPad;
                if (String.IsNullOrEmpty(dxfpad))
                    return dxfGezien;

                string dir = Path.GetDirectoryName(dxfpad);
                string f = FilenameBase;
                string p = Path.Combine(dir, f + FileNameAanvullingLines + ".dxf");
                int aantalRunden = 0;
                while (VerwijderDXF(p))
                {
                    aantalRunden++;
                    f = FilenameBase + aantalRunden.ToString();
                    p = Path.Combine(dir, f + FileNameAanvullingLines + ".dxf");
                    dxfGezien = true;
                }
            }

            if (!String.IsNullOrEmpty(dxfpad) && File.Exists(dxfpad))
            {
                File.Delete(dxfpad);
                dxfGezien = !File.Exists(dxfpad);

                string p = dxfpad;
                if (!string.IsNullOrEmpty(p) && p.Contains(FileNameAanvullingLines))
                {
                    p = p.Replace(FileNameAanvullingLines, String.Empty);
                    if (File.Exists(p))
                    {
                        File.Delete(p);
                        dxfGezien = !File.Exists(p);
                    }
                }
            }

            return dxfGezien;
        }

        /// <summary>
        /// Adds a closed polyline through colPt to pRec inside mTransaction, which must already be
        /// set. Two points or fewer draw nothing.
        /// </summary>
        void drawPolyline(BlockTableRecord pRec, Point2dCollection colPt, ObjectId layerid, Color color)
        {
            if (colPt.Count <= 2)
                return;

            using (Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline())
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // Defaults are applied first, so the layer and colour set below override them.
                pl.SetDatabaseDefaults();
#pragma warning restore CS0618 // Type or member is obsolete

                // The vertex index counts up from 0, and the first point is appended again at the
                // end, so three points give four vertices.
                int i = 0;

                foreach (Point2d pnt in colPt)
                {
                    pl.AddVertexAt(i, pnt, 0.0, 0.0, 0.0);
                    i++;
                }

                // Loop terug naar te eerste punt:
                pl.AddVertexAt(i, colPt[0], 0.0, 0.0, 0.0);

                pl.LayerId = layerid;

                // The Revit colour is copied channel by channel into an AutoCAD true colour.
                Autodesk.AutoCAD.Colors.EntityColor pAcColor = new Autodesk.AutoCAD.Colors.EntityColor(color.Red, color.Green, color.Blue);
#pragma warning disable CS0618 // Type or member is obsolete
                pl.Color = Autodesk.AutoCAD.Colors.Color.FromEntityColor(pAcColor);
#pragma warning restore CS0618 // Type or member is obsolete
                // A thickness of 100 extrudes the outline by 100 drawing units along its normal.
                pl.Thickness = 100;

                pRec.AppendEntity(pl);
                mTransaction.AddNewlyCreatedDBObject(pl, true);
            }
        }

        /// <summary>
        /// Adds a hatch with a predefined pattern, bounded by the entities in idcBoundary, on the
        /// given layer inside mTransaction. pRec is upgraded to write mode when it was opened for
        /// read.
        /// </summary>
        void drawHatch(BlockTableRecord pRec, ObjectIdCollection idcBoundary, string pattern, double angle, double scale, ObjectId layerid, Color color)
        {
            // Create a hatch object
            Hatch pHatch = new Hatch();

            if (!pRec.IsWriteEnabled)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                pRec.UpgradeOpen();
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // Add the new object to the block table record and the transaction
            pRec.AppendEntity(pHatch);
            // The hatch is appended and registered before its pattern, colour and loop are set, so
            // the boundary is attached to a hatch that is already in the database.
            mTransaction.AddNewlyCreatedDBObject(pHatch, true);

            // Set the properties of the hatch object
            pHatch.SetHatchPattern(HatchPatternType.PreDefined, pattern);

            pHatch.LayerId = layerid;
            if (color == null || (color.Red == 255 && color.Green == 255 && color.Blue == 255))
            {
                // Bij 'null' of bij wit gebruiken we lichtgrijs, want wit is onzichtbaar op wit
                color = new Color(230, 230, 230);
            }
            Autodesk.AutoCAD.Colors.EntityColor pEntityColor = new Autodesk.AutoCAD.Colors.EntityColor(color.Red, color.Green, color.Blue);
            // A colour that still maps to index 7, which AutoCAD shows as white or black depending
            // on the background, is replaced by the same light grey.
            if (pEntityColor.ColorIndex == 7)
            {
                color = new Color(230, 230, 230);
                pEntityColor = new Autodesk.AutoCAD.Colors.EntityColor(color.Red, color.Green, color.Blue);
            }
            pHatch.Color = Autodesk.AutoCAD.Colors.Color.FromEntityColor(pEntityColor);

            // EvaluateHatch computes the fill from the loop just appended, so it has to follow
            // AppendLoop.
            pHatch.AppendLoop(HatchLoopTypes.External, idcBoundary);
            pHatch.EvaluateHatch(true);
        }

        /// <summary>
        /// Puts pMaterial into the material dictionary under materiaalNaam, assigns it to layer 0
        /// and adds a circle on that layer, all inside the current transaction. The caller commits
        /// and saves. It returns false through AfbrekenEnOpruimen when the dictionary gives no id.
        /// </summary>
        private bool VoegAanDwgToeEnSchrijfweg(DBDictionary pMaterialDict, Autodesk.AutoCAD.DatabaseServices.Material pMaterial, Autodesk.AutoCAD.DatabaseServices.Database database, string materiaalNaam)
        {
            // Add the material into the dictionary
            ObjectId pMaterialId = pMaterialDict.SetAt(materiaalNaam, pMaterial);
            if (pMaterialId == ObjectId.Null)
                return AfbrekenEnOpruimen();
            mTransaction.AddNewlyCreatedDBObject(pMaterial, true);


#pragma warning disable CS0618 // Type or member is obsolete
            ObjectId layerId;
            // transaction is the property over mTransaction, so the field must be set before this
            // method runs.
            using (LayerTable pLayerTable = transaction.GetObject(database.LayerTableId, OpenMode.ForRead) as LayerTable)
            {
                using (LayerTableRecord pLayerRecord = transaction.GetObject(pLayerTable["0"], OpenMode.ForWrite) as LayerTableRecord)
                {
                    layerId = pLayerRecord.ObjectId;
                    // Layer 0 carries the material, so entities on that layer that take their
                    // material from the layer show it.
                    pLayerRecord.MaterialId = pMaterialId;
                }
            }

            // Write material in DWG     (NOTE: will not work unless dwg file contain at least 1 dwg object)
            using (BlockTable pBlockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable)
            {
                using (BlockTableRecord pModelSpace = transaction.GetObject(pBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                {
                    // A circle of radius 300 at the origin, with thickness 100, is placed on layer
                    // 0, so the saved drawing has an entity that carries the material through its
                    // layer.
                    Circle pCircle = new Circle(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), 300);
                    pCircle.Thickness = 100;
                    pCircle.LayerId = layerId;
                    pModelSpace.AppendEntity(pCircle);
                    mTransaction.AddNewlyCreatedDBObject(pCircle, true);
                }
            }
#pragma warning restore CS0618 // Type or member is obsolete

            return true;
        }

        /// <summary>
        /// Builds a material that is not yet in any database, with no translucence,
        /// self-illumination or reflectivity, refraction 1 and realistic mode. A null or empty name
        /// is replaced by the text of Guid.Empty, so Name and Description are always set.
        /// </summary>
        private Autodesk.AutoCAD.DatabaseServices.Material MaakDefaultMateriaal(string naamVoorMateriaal = null)
        {
            string naam = string.IsNullOrEmpty(naamVoorMateriaal) ? Guid.Empty.ToString() : naamVoorMateriaal;

            // Create a new material with default settings
            return new Autodesk.AutoCAD.DatabaseServices.Material { Name = naam, Description = naam, Translucence = 0, SelfIllumination = 0, Reflectivity = 0, Refraction = new MaterialRefractionComponent(1.0, new MaterialMap()), Mode = Autodesk.AutoCAD.GraphicsInterface.Mode.Realistic };
        }

        /// <summary>
        /// Builds a tiled box-projection mapper whose transform scales X and Y by 25.4 / scale. For
        /// example, sx = 2 and sy = 0.5 give entries 0 and 5 of 12.7 and 50.8; a zero scale counts
        /// as 1 and gives 25.4.
        /// </summary>
        private Mapper MaakDefaultMapper(double sx = 0, double sy = 0)
        {
            double mmPerInch = 25.4;
            double schaalX = sx;
            double schaalY = sy;
            if (schaalX == 0) schaalX = 1;   //schalen ongedefinieerd, dan gebruiken we 1 als default;
            if (schaalY == 0) schaalY = 1;   //schalen ongedefinieerd, dan gebruiken we 1 als default;

            // The matrix is taken apart into its 16 array values, the X and Y scale entries are
            // overwritten, and it is rebuilt. All other entries keep the values of the identity
            // matrix.
            Matrix3d pTransform = Matrix3d.Identity;
            double[] tmpMatrix = new double[pTransform.ToArray().Length];


            //De X= schaal in breedte
            //De Y = schaal in hoogte
            tmpMatrix = pTransform.ToArray();
            tmpMatrix[0] = 1 / schaalX * mmPerInch;
            tmpMatrix[1] = 0;

            tmpMatrix[4] = 0;
            tmpMatrix[5] = 1 / schaalY * mmPerInch; ;

            // -0 is the integer zero, so entries 6 and 9 hold 0, as in the identity matrix.
            tmpMatrix[6] = tmpMatrix[9] = -0;

            pTransform = new Matrix3d(tmpMatrix);

            // Tiling in both directions repeats the image across the surface instead of showing a
            // single tile.
            return new Mapper(Projection.Box, Tiling.Tile, Tiling.Tile, AutoTransform.None, pTransform);
        }

        /// <summary>
        /// Builds a DWG whose one material is filled by KopieerNaarMaterial from a Revit material
        /// and the surface data. It saves the DWG as &lt;LocalAppData&gt;\&lt;MateriaalNaam&gt;.dwg
        /// and returns true when DwgPad is set. The material's own Name falls back to the text of
        /// Guid.Empty, while the dictionary entry uses MateriaalNaam.
        /// </summary>
        public bool MaakMateriaalInDWG(Material bronMat, DhGeVlakTexture VlakTexture, DhGeVlakMassief VlakMassief, DhGeAfbeeldStempel3D stempel)
        {
            try
            {
                using (DhRealDwgHost dwgHost = new DhRealDwgHost())
                {
                    dwgHost.PadNaarRealDwgHostDlls = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\";

                    using (Autodesk.AutoCAD.DatabaseServices.Database database = new Autodesk.AutoCAD.DatabaseServices.Database(true, true))
                    {
                        string filenaam = String.Empty;

                        // The using block commits and disposes the transaction before SaveAs
                        // writes the database.
                        using (Transaction transaction = mTransaction = database.TransactionManager.StartTransaction())
                        {
                            DBDictionary pMaterialDict = transaction.GetObject(database.MaterialDictionaryId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as DBDictionary;
                            if (pMaterialDict == null)
                                return AfbrekenEnOpruimen();

                            //Create a new material
                            Autodesk.AutoCAD.DatabaseServices.Material pMaterial = MaakDefaultMateriaal();
                            KopieerNaarMaterial(bronMat, BitmapPad, pMaterial, VlakTexture, VlakMassief, stempel);

                            // The file name is taken from MateriaalNaam here, so the saved DWG and
                            // the dictionary entry share that name.
                            filenaam = MateriaalNaam;
                            VoegAanDwgToeEnSchrijfweg(pMaterialDict, pMaterial, database, MateriaalNaam);

                            transaction.Commit();
                        }

                        string pad = System.Environment.GetEnvironmentVariable("LocalAppData") + @"\";
                        this.DwgPad = Path.Combine(pad, filenaam + ".dwg");

                        database.SaveAs(this.DwgPad, Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1032);
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                return false;
            }
            catch (System.Exception ex)
            {
                string n = ex.Message;
                return false;
            }

            mTransaction = null;

            return !string.IsNullOrEmpty(DwgPad);
        }

        /// <summary>
        /// Draws Polygons into a new database through TekenInDwgEnSchrijfweg, using Kleuren as
        /// colours or drawing lines only. It saves the result under a free name in LocalAppData
        /// and, with GebruikViaDXF, also exports a DXF next to it. Success needs the files to exist
        /// on disk, not just the absence of exceptions.
        /// </summary>
        public bool MaakTekeningInDWG(List<DhGePolylijn> Polygons, List<Color> Kleuren, bool AlleenLijnen = false)
        {
            bool Succes = false;
            try
            {
                using (DhRealDwgHost dwgHost = new DhRealDwgHost())
                {
                    dwgHost.PadNaarRealDwgHostDlls = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\";
                    using (Autodesk.AutoCAD.DatabaseServices.Database database = new Autodesk.AutoCAD.DatabaseServices.Database(true, true))
                    {
                        using (Transaction transaction = mTransaction = database.TransactionManager.StartTransaction())
                        {
                            DBDictionary pMaterialDict = transaction.GetObject(database.MaterialDictionaryId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as DBDictionary;
                            if (pMaterialDict == null)
                                return AfbrekenEnOpruimen();

                            //Create a new material
                            Autodesk.AutoCAD.DatabaseServices.Material pMaterial = MaakDefaultMateriaal();

                            // Without colours only lines are drawn, whatever the caller passed.
                            if (Kleuren == null || Kleuren.Count <= 0)
                                AlleenLijnen = true;

                            TekenInDwgEnSchrijfweg(Polygons, Kleuren, database, pMaterialDict, pMaterial, MateriaalNaam, AlleenLijnen);

                            transaction.Commit();
                        }

                        string pad = System.Environment.GetEnvironmentVariable("LocalAppData"); // Pad voor de hele aanmaak actie
                        if (!System.IO.Directory.Exists(pad))
                        {
                            // Dir bestaat niet, aanmaken
                            MaakDirectory(pad);
                        }
                        pad = pad + @"\";

                        // For example, with bcb_revit_autocad.dwg already present, Filename
                        // becomes bcb_revit_autocad1. The new name is stored, so the DXF below
                        // gets the same name.
                        Filename = FileNaamVariant(pad, Filename, ".dwg");

                        DwgPad = Path.Combine(pad, Filename + ".dwg");

                        database.SaveAs(DwgPad, Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1032);

                        // Success is judged by the file on disk; the DXF step runs only after the
                        // DWG exists.
                        Succes = File.Exists(DwgPad);
                        if (Succes)
                        {
                            if (GebruikViaDXF)
                            {
                                string dxfpath = Path.Combine(pad, Filename + ".dxf");
                                database.DxfOut(dxfpath, 10, DwgVersion.AC1009);
                                // With the DXF export, the result follows the DXF file, and DxfPad
                                // is set only when that file exists.
                                Succes = File.Exists(dxfpath);
                                if (Succes)
                                    DxfPad = dxfpath;
                            }
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex1)
            {
                string msg = ex1.Message;
                Succes = false;
            }
            catch (System.Exception ex2)
            {
                string msg = ex2.Message;
                Succes = false;
            }

            // This runs on the normal path and after either catch, so the field does not keep the
            // finished transaction.
            if (mTransaction != null)
            {
                mTransaction.Dispose();
                mTransaction = null;
            }

            if (Succes)
            {
                // The two checks below repeat the existence test for whichever of DwgPad and
                // DxfPad is set.
                Succes = !string.IsNullOrEmpty(DwgPad) || !string.IsNullOrEmpty(DxfPad);
            }
            if (Succes)
            {
                Succes = File.Exists(DwgPad) || File.Exists(DxfPad);
            }

            return Succes;
        }

        /// <summary>
        /// Creates the parent of the given path (Path.GetDirectoryName), not the path itself. It
        /// returns that parent when it exists afterwards and an empty string otherwise, and it
        /// swallows errors. For example, C:\a\b gives C:\a.
        /// </summary>
        private static string MaakDirectory(string directory)
        {
            string dir = string.Empty;
            string directoryNaam = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(directory))
                {
                    directoryNaam = Path.GetDirectoryName(directory);

                    if (!string.IsNullOrEmpty(directoryNaam))
                    {
                        try
                        {
                            if (!System.IO.Directory.Exists(directoryNaam))
                                System.IO.Directory.CreateDirectory(directoryNaam);
                        }
                        catch (System.Exception ex)
                        {
                            var m = ex.Message;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                var m = ex.Message;
            }

            if (!string.IsNullOrEmpty(directoryNaam) && System.IO.Directory.Exists(directoryNaam))
            {
                dir = directoryNaam;
            }
            return dir;
        }

        /// <summary>
        /// Reads &lt;padNaarTekening&gt;\&lt;filename&gt;.dxf into a new database, writes the
        /// import log to &lt;filename&gt;.log and saves the result as &lt;filename&gt;.dwg in the
        /// same folder. It returns true only when that DWG exists afterwards. A missing DXF gives
        /// false, and DxfPad still points at the missing file.
        /// </summary>
        public bool MaakTekeningViaImportDxf(string padNaarTekening, string filename)
        {
            bool Succes = false;
            try
            {
                using (DhRealDwgHost dwgHost = new DhRealDwgHost())
                {
                    dwgHost.PadNaarRealDwgHostDlls = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\";
                    // DxfIn needs an empty database, so it is built without a default drawing; the
                    // material dictionary comes with the imported drawing.
                    using (Autodesk.AutoCAD.DatabaseServices.Database database = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
                    {
                        using (Transaction transaction = mTransaction = database.TransactionManager.StartTransaction())
                        {
                            DxfPad = Path.Combine(padNaarTekening, filename + ".dxf");
                            if (File.Exists(DxfPad))
                            {
                                string logFilePath = Path.Combine(padNaarTekening, filename + ".log");
                                // The log written here is the .log file that VerwijderDWG deletes
                                // beside a plain DWG.
                                database.DxfIn(DxfPad, logFilePath);

                                DBDictionary pMaterialDict = transaction.GetObject(database.MaterialDictionaryId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as DBDictionary;
                                if (pMaterialDict == null)
                                    return AfbrekenEnOpruimen();

                                //Create a new material
                                Autodesk.AutoCAD.DatabaseServices.Material pMaterial = MaakDefaultMateriaal();

                                DwgPad = Path.Combine(padNaarTekening, filename + ".dwg");
                                database.SaveAs(DwgPad, Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1032);

                                Succes = File.Exists(DwgPad);
                            }

                            // The commit comes after SaveAs here, so the saved file reflects the
                            // database right after DxfIn.
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex1)
            {
                string msg = ex1.Message;
                Succes = false;
            }
            catch (System.Exception ex2)
            {
                string msg = ex2.Message;
                Succes = false;
            }

            if (mTransaction != null)
            {
                mTransaction.Dispose();
                mTransaction = null;
            }

            return Succes;
        }
        /// <summary>
        /// Resolves BitmapPad, derives the bump map name and copies both images to
        /// &lt;LocalAppData&gt;\Temp, returning the copies through the ref parameters. It returns
        /// false, leaving the parameters untouched, when BitmapPad or MateriaalNaam is empty or the
        /// bitmap can't be found.
        /// </summary>
        private bool VerwerkBitmapPaden(ref string padNaarBitmap, ref string padNaarBumpmap)
        {
            if (String.IsNullOrEmpty(BitmapPad))
                return false;

            if (String.IsNullOrEmpty(MateriaalNaam))
                return false;

            // A relative BitmapPad is looked up under the configured base folder; when the file is
            // found there, BitmapPad is replaced by that full path.
            if (!System.IO.Path.IsPathRooted(BitmapPad))
            {
                string zoekinstyle = DhConfiguratie.GeefDigiHuisPad();
                string padStyle = System.IO.Path.Combine(zoekinstyle, this.BitmapPad);
                if (DhBestandsSysteem.BestandBestaat(padStyle))
                    this.BitmapPad = padStyle;
            }

            if (!DhBestandsSysteem.BestandBestaat(BitmapPad))
                return false;

            padNaarBitmap = BitmapPad;
            padNaarBumpmap = BitmapPad;

            // The bump map has the same name with _height before the extension: tex.jpg gives
            // tex_height.jpg. A name without a dot after its first character gets no bump map.
            int lp = padNaarBumpmap.LastIndexOf('.');
            if (lp > 0)
                padNaarBumpmap = padNaarBumpmap.Insert(lp, "_height");
            else
                padNaarBumpmap = String.Empty;

            string nieuwepadNaarBitmap = System.Environment.GetEnvironmentVariable("LocalAppData") + @"\Temp\";
            string nieuwepadNaarBumpmap = nieuwepadNaarBitmap;
            // Only the file name is kept, so C:\a\tex.jpg is copied to
            // <LocalAppData>\Temp\tex.jpg. A path without a backslash leaves just the folder.
            int i = padNaarBitmap.LastIndexOf('\\');
            if (i > -1)
                nieuwepadNaarBitmap += padNaarBitmap.Substring(i + 1);
            i = padNaarBumpmap.LastIndexOf('\\');
            if (i > -1)
                nieuwepadNaarBumpmap += padNaarBumpmap.Substring(i + 1);

            try
            {
                // A copy already in Temp is reused as it is.
                if (!File.Exists(nieuwepadNaarBitmap))
                    DhBestandsSysteem.KopieerBestand(padNaarBitmap, nieuwepadNaarBitmap, true);

                // Non-PNG images are saved again as PNG beside the copy, and that PNG becomes the
                // diffuse map: tex.jpg gives Temp\tex.png. The extension test is case-sensitive,
                // so a .PNG file is converted too.
                if (Path.GetExtension(nieuwepadNaarBitmap) != ".png")
                {
                    string fn = Path.Combine(Path.GetDirectoryName(nieuwepadNaarBitmap), Path.GetFileNameWithoutExtension(nieuwepadNaarBitmap) + ".png");
                    Bitmap bitmap = new Bitmap(nieuwepadNaarBitmap);
                    bitmap.Save(fn, ImageFormat.Png);
                    nieuwepadNaarBitmap = fn;
                    padNaarBitmap = fn;
                }
            }
            catch (System.SystemException ex)
            {
                // Any failure while copying or converting leaves an empty diffuse map path.
                padNaarBitmap = String.Empty;
            }

            try
            {
                // A missing bump source gives an empty bump path, and the method still returns
                // true.
                if (!File.Exists(nieuwepadNaarBumpmap))
                {
                    if (DhBestandsSysteem.BestandBestaat(padNaarBumpmap))
                        DhBestandsSysteem.KopieerBestand(padNaarBumpmap, nieuwepadNaarBumpmap, true);
                    else
                        nieuwepadNaarBumpmap = String.Empty;
                }
                padNaarBumpmap = nieuwepadNaarBumpmap;
            }
            catch (System.SystemException ex)
            {
                padNaarBumpmap = String.Empty;
            }
            return true;
        }

        /// <summary>
        /// Overrides the diffuse colour of doelMat with the stamp's colour, or with Azure when the
        /// stamp has none, and keeps the diffuse map already set.
        /// </summary>
        private bool VulPropertiesInAutoCadMateriaal(Material bronMat, string BitmapNaam, Autodesk.AutoCAD.DatabaseServices.Material doelMat, DhGeAfbeeldStempel3D stempel)
        {
            if (string.Compare("generic_diffuse", "generic_diffuse", true) == 0)
            {
                System.Drawing.Color c = System.Drawing.Color.Azure;
                byte red = c.R;
                byte green = c.G;
                byte blue = c.B;
                if (stempel != null && stempel.Kleur.HasValue)
                {
                    red = stempel.Kleur.Value.R;
                    green = stempel.Kleur.Value.G;
                    blue = stempel.Kleur.Value.B;
                }
                Autodesk.AutoCAD.Colors.EntityColor color = new Autodesk.AutoCAD.Colors.EntityColor(red, green, blue);
                MaterialColor materialColor = new MaterialColor(Method.Override, 1, color);
                doelMat.Diffuse = new MaterialDiffuseComponent(materialColor, doelMat.Diffuse.Map);
            }

            return true;
        }

        /// <summary>
        /// Takes the other route, through the native import. The scales are truncated to int (2.7
        /// becomes 2, 0.5 becomes 0), and DwgPad is then read from the registry. An exception
        /// leaves DwgPad unchanged, and the result tells whether DwgPad is non-empty.
        /// </summary>
        private bool ConverteerViaC()
        {
            try
            {
                string padNaarBitmap = this.BitmapPad;
                string materiaalnaam = this.MateriaalNaam;

                ImporteerBitmapInDwg2(padNaarBitmap, (int)SchaalX, (int)SchaalY, materiaalnaam);

                DwgPad = leesWaardeUitRegister();
            }
            catch (System.Exception e)
            {
            }

            return !string.IsNullOrEmpty(DwgPad);
        }

        /// <summary>
        /// Opens a subkey under HKEY_CURRENT_USER, creating it when missing, and returns its value
        /// named StringFromC++. The result is null when that value is absent and an empty string
        /// when an exception occurs.
        /// </summary>
        internal static string leesWaardeUitRegister()
        {
            string s = string.Empty;
            try
            {
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Alfa Development\Pragma\Exchange");
                if (regKey != null)
                    s = (string)regKey.GetValue("StringFromC++");
                regKey.Close();
            }
            catch (System.Exception e)
            {
            }
            return s;
        }

        #endregion
        #region Privé-methodes

        /// <summary>
        /// Read-only view of mTransaction, used by VoegAanDwgToeEnSchrijfweg.
        /// </summary>
        private Transaction transaction
        {
            get { return mTransaction; }
        }
        /// <summary>
        /// Shared failure exit. It aborts the current transaction if there is one, deletes this
        /// instance's output files through Verwijder and returns false, so callers can write return
        /// AfbrekenEnOpruimen().
        /// </summary>
        private bool AfbrekenEnOpruimen()
        {
            if (mTransaction != null)
                mTransaction.Abort();

            Verwijder();

            return false;
        }
        #endregion
    }
}
