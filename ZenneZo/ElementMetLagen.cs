using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;                  //alles van de Revit API
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.IFC;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Selection;
using LorsaLin;
using DhDocument2024;
using DhShortWUID;
using DhSlDynamic;

namespace ZenneZo
{
    //============================================================================================
    // ws37 Deze klasse bevat statische utilities functies 
    // die helpen bij operaties rondom de WallType van Revit. 
    //============================================================================================
    public partial class ElementMetLagen
    {
        //========================================================================================
        // ws27 Haalt het WallType met een meegegeven naam uit. 
        //========================================================================================
        public static WallType findProjectWallType(Document doc
                                                  ,string WallTypeName)
        {
            // Only walls placed in the project are scanned, so a type with no instance is never
            // found here; findWallType searches the type list itself.
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(Wall));             //zoek alle wanden in het geladen project
            foreach (Wall aWall in collector)
            {
                WallType aWallType = aWall.WallType;
                // Only Basic walls qualify, so a curtain or stacked type with the requested name
                // is passed over; the name match ignores case.
                if (aWall.WallType.Kind == WallKind.Basic && aWallType.Name.Equals(WallTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    // A match shows a dialog before returning, so this must run where UI is
                    // allowed.
                    TaskDialog.Show("Revit", "Wall exist!");
                    return aWallType;
                }
            }
            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws27 Geeft een CurtainWallType, zonder naam maar wel met het meegegeven type. 
        // Revit filtert hier niet op naam maar neemt gewoon de eerste die het kan vinden. 
        //========================================================================================
        public static WallType findCurtainWallType(Document doc)
        {
            List<Element> wallTypes = null;
            // The list is filled by a version helper; each entry is cast to WallType in the loop
            // below.
            RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType aType in wallTypes)
            {
                // The first curtain type in list order wins, so the result depends on the order
                // the helper returns.
                if (WallKind.Curtain == aType.Kind)
                {
                    return aType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws27 Haalt het WallType met een meegegeven naam uit. 
        //========================================================================================
        public static WallType findWallType(Document doc, string WallTypeName)
        {
            List<Element> wallTypes = null;
            RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType aWallType in wallTypes)
            {
                string typeName = aWallType.Name;         // de naam van het walltype
                // Case-insensitive match limited to Basic walls; the first hit in list order is
                // returned.
                if (aWallType.Kind == WallKind.Basic && aWallType.Name.Equals(WallTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return aWallType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws27 Haalt het WallType met een meegegeven naam uit. Wordt die niet gevonden, dan 
        // wordt het WallType gezocht dat bij het opgegeven aantal lagen hoort. 
        //========================================================================================
        public static WallType findWallType(Document doc, string WallTypeName, int nrLagen)
        {
            List<Element> wallTypes = null;
            RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType aWallType in wallTypes)
            {
                string typeName = aWallType.Name;         // de naam van het walltype
                // The exact name is tried first; the numbered fallback is only reached when no
                // Basic type has this name.
                if (aWallType.Kind == WallKind.Basic && aWallType.Name.Equals(WallTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return aWallType;
                }
            }

            // Only 1 to 5 layers have a fallback type; anything outside that range shows a dialog
            // and returns null.
            if (nrLagen < 1 || 5 < nrLagen)
            {
                TaskDialog.Show("PragMa Info", "De wand bevat teveel bouwdeel lagen!");
                return null;
            }

            WallTypeName = "PragMa-" + nrLagen.ToString();
            foreach (WallType aWallType in wallTypes)
            {
                string typeName = aWallType.Name;         // de naam van het walltype
                if (aWallType.Kind == WallKind.Basic && aWallType.Name.Equals(WallTypeName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return aWallType;
                }
            }

            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws27 geeft het eerste wallType waarvan de wallkind WallKind.Basic is
        //========================================================================================
        public static WallType firstWallType(Document doc)
        {
            List<Element> wallTypes=null;
            RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType aWallType in wallTypes)
            {
                if (aWallType.Kind == WallKind.Basic)
                {
                    return aWallType;
                }
            }
            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws27 geeft het eerste wallType met het meegegeven aantal lagen als de wallkind van het 
        // wallType WallKind.Basic is. 
        //========================================================================================
        public static WallType firstWallType(Document doc, int aantal)
        {
            List<Element> wallTypes = null;
            RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType aWallType in wallTypes)
            {
                // GetCompoundStructure is dereferenced directly, so a Basic type without a
                // structure would throw here.
                if (aWallType.Kind == WallKind.Basic && aWallType.GetCompoundStructure().GetLayers().Count == aantal)
                {
                    return aWallType;
                }
            }
            return null;                                 //geeft null indien niet gevonden
        }

        //========================================================================================
        // ws36 geeft de WandVlaklus van een wand in een curve array. 
        //========================================================================================
        public static CurveArray GeefWandVlak(Document doc, Wall Wand, bool GeefBuitenWand, ref bool IsCounterClockwise, ref FoutafhandelingResultaat dhResultaat)
        {
            CurveArray curveVlak = null;
            try
            { 

            // Exterior is the default side; passing false selects the interior face.
            ShellLayerType wandzijde = ShellLayerType.Exterior;
            if (!GeefBuitenWand) wandzijde = ShellLayerType.Interior;
            IList<Reference> faceReferences = HostObjectUtils.GetSideFaces(Wand, wandzijde);
            Face wandvlak = null;

            // Only the first side face is used; a wall with several faces on that side gives just
            // one of them.
            wandvlak = Wand.GetGeometryObjectFromReference(faceReferences[0]) as Face;


            // The normal at (0,0) in face parameters serves as the reference for the winding test
            // below.
            XYZ normaalvector = wandvlak.ComputeNormal(new UV(0, 0));            //de normaalvector van het wandvlak
            Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(255, 0, 0);       //rood

            // SortCurveLoops groups loops into outer loops with their inner loops, so openings
            // come after their outer boundary.
            IList<IList<Autodesk.Revit.DB.CurveLoop>> wandvlakken = Autodesk.Revit.DB.IFC.ExporterIFCUtils.SortCurveLoops(wandvlak.GetEdgesAsCurveLoops());


            foreach (IList<CurveLoop> wandvlak2 in wandvlakken)
            { 
                foreach(CurveLoop aLoop in wandvlak2)
                {
                    // Winding is measured against the face normal, so the result is relative to
                    // the chosen side.
                    IsCounterClockwise = aLoop.IsCounterclockwise(normaalvector);

                    // Only the first loop of the first group, the outer boundary, is
                    // returned; the flag also reflects that loop.
                    curveVlak = new CurveArray();
                    foreach (Curve aCurve in aLoop)
                    {
                        curveVlak.Append(aCurve);
                    }
                    break;
                }
                break;
            }

            }
            catch
            { }

            return curveVlak;        //ws36 de geretourneerde curve zou later naar Doc kunnen worden gestuurd voor Testdoeleinden. 
        }

        //========================================================================================
        // ws36 geeft de View terug die de buitenkant van de Wand weergeeft. 
        //========================================================================================
        public static View ZoekBuitenAanzicht(Document Doc, Wall wand)
        {
            // Z up; crossing the wall direction with it gives the horizontal normal of the wall.
            XYZ lijnOmhoog = new XYZ(0, 0, 1);                 //in feet verticaal omhoog
            LocationCurve wandlijnXYuitlijngebied = wand.Location as LocationCurve;              //de lijn van de wand
            XYZ hoekPuntAlsBegin;
            XYZ hoekPuntAlsEind;

            // A flipped wall keeps its start to end order, an unflipped one is reversed, so the
            // cross product below points to the side treated as outside.
            if (wand.Flipped)
            {
                hoekPuntAlsBegin = RevitVersieOndersteuning.getEndpoint(wandlijnXYuitlijngebied.Curve, RevitVersieOndersteuning.Eindpunt.kStartpunt);
                hoekPuntAlsEind = RevitVersieOndersteuning.getEndpoint(wandlijnXYuitlijngebied.Curve, RevitVersieOndersteuning.Eindpunt.kEindpunt);
            }
            else
            {
                hoekPuntAlsBegin = RevitVersieOndersteuning.getEndpoint(wandlijnXYuitlijngebied.Curve, RevitVersieOndersteuning.Eindpunt.kEindpunt); ;
                hoekPuntAlsEind = RevitVersieOndersteuning.getEndpoint(wandlijnXYuitlijngebied.Curve, RevitVersieOndersteuning.Eindpunt.kStartpunt); ;

            }
            // Both points are scaled by the same factor, so the normalized direction is unchanged.
            hoekPuntAlsBegin = hoekPuntAlsBegin.Multiply(Utils.Feet);
            hoekPuntAlsEind = hoekPuntAlsEind.Multiply(Utils.Feet);
            XYZ actuelelengte = hoekPuntAlsEind - hoekPuntAlsBegin;               //XYZ lengte
            XYZ windwijzer = actuelelengte.Normalize();                           // de vector met XYZ lengte gedeeld door lengte is lengte 1
            // Example: a wall running along +X gives X cross Z = -Y as the view direction to
            // match.
            XYZ kijkBr = windwijzer.CrossProduct(lijnOmhoog);                     // horizontale richting loodrecht op de wand

            List<Element> aanzichten = (new FilteredElementCollector(Doc)
                .OfClass(typeof(View))
                .ToElements()).ToList();                                          // alle views in het project
            View aanzichtMetBuitenzijde = null;                                   // het aanzicht dat het best op de buitenkant van de wand kijkt
            View aanzichtVanBodem = null;                                         // eerste 3D view, als terugvaloptie
            // AngleTo returns at most pi, so a starting value of 10 lets the first elevation
            // always win.
            double max = 10;                                                      // kleinste hoek tot nu toe gevonden
            foreach (Element aanzicht in aanzichten)
            {
                View aanzichtMetCanBePrinted = aanzicht as View;
                // Templates and views that cannot be printed are skipped, for elevations and for
                // the 3D fallback alike.
                if (aanzichtMetCanBePrinted != null && aanzichtMetCanBePrinted.CanBePrinted && !aanzichtMetCanBePrinted.IsTemplate)
                {
                    if (aanzichtMetCanBePrinted.ViewType == ViewType.Elevation)
                    {
                        double kijkrichting = 0;
                        // Elevations are ranked by the angle between their view direction and the
                        // wall normal; the smallest angle wins.
                        kijkrichting = Math.Abs(aanzichtMetCanBePrinted.ViewDirection.AngleTo(kijkBr));
                        if (kijkrichting < max)                                    // Is de huidige gevonden kijkrichting kleiner dan de tot nu toe kleinste hoek? 
                        {
                            aanzichtMetBuitenzijde = aanzichtMetCanBePrinted;      // wand kijkrichting
                            max = kijkrichting;
                        }
                    }
                    else if (aanzichtMetCanBePrinted.ViewType == ViewType.ThreeD && aanzichtVanBodem == null)
                    {
                        aanzichtVanBodem = aanzichtMetCanBePrinted;
                    }
                }
            }
            // Null is returned when the project has neither a printable elevation nor a printable
            // 3D view.
            if (aanzichtMetBuitenzijde == null)        //  geen geschikt aanzicht gevonden, neem dan de 3D view
            {
                aanzichtMetBuitenzijde = aanzichtVanBodem;
            }

            return aanzichtMetBuitenzijde;        //: de geselecteerde kijkrichting wordt hier geretourneerd in de variabele aanzichtMetBuitenzijde.
        }

        //========================================================================================
        // ws66 Geeft een informatielijst van alle lagen die deel uitmaken van een wand. 
        // De informatielijst bevat per laag de wand-Id en de curve van het midden van de laag.
        //========================================================================================
        public static List<wandData> GeefOpbouw(Document Doc, Element ElementMetLagen, bool perlaagdikte = false)
        {
            Wall wand = null;
            WallType type = null;

            // Only a Wall is handled; any other element leaves wand null and the next lines throw.
            if (ElementMetLagen is Wall)
            {
                wand = ElementMetLagen as Wall;
                type = wand.WallType;
            }

            List<wandData> wandDataList = new List<wandData>();

            CompoundStructure structure = (wand).WallType.GetCompoundStructure();
            // The exterior core boundary index is stored as the lower bound and the interior one
            // as the upper bound of the core test below.
            int indexKernBinnenrand = structure.GetCoreBoundaryLayerIndex(ShellLayerType.Exterior);
            int indexKernBuitenrand = structure.GetCoreBoundaryLayerIndex(ShellLayerType.Interior);
            IList<CompoundStructureLayer> layers = structure.GetLayers();

            //-------------- Maak een List met wandData
            wandData wandLagenData = new wandData
            {
                Wandid = ElementMetLagen.Id,
                Levelid = ElementMetLagen.LevelId,
                wandType = wand.WallType,
                dikte = wand.Width,
                hoogte = ElementMetLagen.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(),
                PhaseCreted = ElementMetLagen.CreatedPhaseId,
                matStruct = structure.StructuralMaterialIndex,
                buitenkant = wand.Orientation,
            };

            // Layers are listed exterior first; a flipped wall reverses them so the offsets below
            // start from the correct face.
            if (wand.Flipped)
            {
                layers = layers.Reverse().ToList();      // Draai de volgorde van de lagen om
            }

            double wWidth = type.Width;                  //ws66 de wand kan maar 1 Width hebben
            // The location line is moved half the type width to one face; layer lines are then
            // offset back from that face.
            Curve wLocationCurve = (ElementMetLagen.Location as LocationCurve).Curve.CreateOffset(wWidth / 2, -XYZ.BasisZ);

            double LaagCurveOffset = 0;

            bool bMetEenheid = Utils.ProjectLengteInMillimeters(Doc);           // Milimeter
            int nrCurve = -1;
            int nrLaag = -1;
            foreach (CompoundStructureLayer structureLayer in layers)
            {
                nrLaag += 1;
                nrCurve += 1;
                // A layer counts as core when its index is above the exterior boundary and at most
                // the interior boundary.
                int indexOrigineel = wand.Flipped ? layers.Count - 1 - nrLaag : nrLaag;
                bool binCore = (indexOrigineel > indexKernBinnenrand) && (indexOrigineel <= indexKernBuitenrand);    //gevonden laag zit in de core
                // With both indices negative there is no core, and every layer is marked outside
                // the core.
                if ((indexKernBinnenrand < 0) && (indexKernBuitenrand < 0))
                {
                    binCore = false;        //bekijk de wand als geheel
                }

                double width = structureLayer.Width;
                // Zero-width layers such as membranes get no line and do not advance the offset.
                if (width != 0.0)
                {
                    // The converted value is used for the name and the per-layer thickness, while
                    // offsets below stay in internal units.
                    width = Utils.FToM(width);               // dit moet in meters worden doorgegeven

                    ElementId materialId = structureLayer.MaterialId;
                    Material mat = Doc.GetElement(materialId) as Material;
                    string Naam;
                    if (mat == null)
                    {
                        Naam = "<ByCategory>";                                 // op het moment van schrijven wordt lege materiaal naam altijd omgezet naar <ByCategory>
                    }
                    else
                    {
                        Naam = mat.Name;
                        if (!Naam.StartsWith("NLRS"))
                        {
                            // Names without the NLRS prefix are rebuilt from material, width and
                            // unit setting before the parts are extracted.
                            Naam = Utils.GenereerNLRSnaam(mat.Name, width, mat, bMetEenheid);
                        }
                    }
                    if (Naam.StartsWith("NLRS"))
                    {
                        string[] naamDelen = Naam.Split('_');
                        // Only names with at least three underscore parts are shortened, to the
                        // third part; shorter ones stay whole.
                        if (naamDelen.Count() > 2)
                        {
                            Naam = naamDelen[2];
                        }
                    }
                    //Bepaal de lijn van de laag met een offset vanaf de zijkant van de wand.
                    Curve lijn = wLocationCurve.CreateOffset(LaagCurveOffset + structureLayer.Width / 2, XYZ.BasisZ);

                    // The offset grows by the raw layer width in feet, keeping it in the same
                    // units as the curve.
                    LaagCurveOffset += structureLayer.Width;

                    double laagDikte = wandLagenData.dikte;
                    // The whole wall width is the default thickness; the flag switches to the
                    // layer width in meters.
                    if (perlaagdikte)
                    {
                        laagDikte = width;
                    }

                    //Vang de nieuwe wand curve vast in een Data container
                    wandLagenData.curveList.Add(new curveData()
                    {
                        curve = lijn,
                        wandType = type,
                        dikte = laagDikte,
                        materialName = Naam,
                        function = structureLayer.Function,
                        InCore = binCore,
                    });
                }
            }
            wandDataList.Add(wandLagenData);

            // Parts made from this wall are used to trim the layer lines to the bottom edges of
            // each part.
            IList<ElementId> partIds = PartUtils.GetAssociatedParts(Doc,ElementMetLagen.Id,false,false);
            foreach (ElementId id in partIds)
            {
                Part part = Doc.GetElement(id) as Part;
                if (Utils.BCBLookupParameter(part, "Thickness") != null)
                {
                    var pww = Utils.BCBLookupParameter(part, "Thickness").AsDouble();
                }
                GeometryElement geometryElement = part.get_Geometry(new Options());
                List<Curve> lijsten = new List<Curve>();
                foreach (GeometryObject geometryObject in geometryElement)          // itereren door alle structuur lagen in de muur 
                {
                    if (geometryObject is Solid)
                    {
                        foreach (Face face in (geometryObject as Solid).Faces)
                        {
                            var doppelgänger = face as PlanarFace;
                            // Only downward-facing planar faces are taken, so the bottom outline
                            // of the part gives the trim edges.
                            if (doppelgänger != null && doppelgänger.FaceNormal.IsAlmostEqualTo(-XYZ.BasisZ))
                            {
                                foreach (EdgeArray edgeArray in face.EdgeLoops)
                                {
                                    foreach (Edge edge in edgeArray)
                                    {
                                        Curve crv = edge.AsCurve();
                                        lijsten.Add(crv);
                                    }
                                }
                            }
                        }
                        //
                        // nieuwe laag optie 
                        //
                        var dopplers = new List<XYZ>();
                        foreach (curveData wLaag in wandLagenData.curveList)
                        {
                            Curve curve2 = wLaag.curve;
                            Curve curve3 = curve2.Clone();
                            // An unbound copy is intersected so that edges beyond the original
                            // line ends still produce hits.
                            curve3.MakeUnbound();

                            //
                            // zoek het begin en eindpunt van de laag
                            // en sla hen op
                            // 
                            foreach (var crv in lijsten)
                            {
                                try
                                {
                                    IntersectionResultArray tulip;
                                    // An intersection that throws is ignored and gives no point.
                                    curve3.Intersect(crv,out tulip);
                                    if(tulip!=null)
                                    {
                                        // Only the first intersection point of each edge is
                                        // recorded.
                                        dopplers.Add(tulip[0].XYZPoint);
                                    }
                                }
                                catch(Exception e)
                                { 
                                }
                            }
                            // A layer is replaced only when exactly two points were collected;
                            // points build up across layers because the list is not cleared per
                            // layer.
                            if(dopplers.Count==2)
                            {
                                //
                                // nieuwe lijn aanmaken : normaal perspendicular op het uiteindelijk diepteZicht
                                //
                                if (curve2 is Autodesk.Revit.DB.Line crvl)
                                {
                                    Autodesk.Revit.DB.Line line2;
                                    line2 = Autodesk.Revit.DB.Line.CreateBound(dopplers[0], dopplers[1]);
                                    wLaag.curve = line2;
                                    // After the first replacement the loop over layers ends, so
                                    // one layer per solid is updated.
                                    break;
                                }
                                else if (curve2 is Arc crva)
                                {
                                    // The arc midpoint keeps the trimmed arc on the same side.
                                    XYZ ahahaarcline = curve2.Evaluate(0.5, true);
                                    XYZ beginpunt = curve2.GetEndPoint(0);

                                    // The end points are ordered so that the first one lies
                                    // nearest the original start of the arc.
                                    if(dopplers[0].DistanceTo(beginpunt)>dopplers[1].DistanceTo(beginpunt))
                                    {
                                        dopplers.Reverse();
                                    }
                                    Autodesk.Revit.DB.Arc line3 = Autodesk.Revit.DB.Arc.Create(dopplers[0], dopplers[1], ahahaarcline);
                                    wLaag.curve = line3;

                                    break;
                                }
                                else
                                {
                                    //geen operatie
                                    break;
                                }
                            }
                        }
                    }
                }

                nrCurve += 1;
            }

            return wandDataList;
        }

        //========================================================================================
        // ws66 Geeft een informatielijst van de lagen van een wand of dak. 
        // De informatielijst bevat per laag het materiaal-Id en de curve van het midden van de laag.
        //========================================================================================
        public static List<ElementMetLagenData> GeefOpbouwElementMetLagen(Document Doc, HostObject ElementMetLagen)
        {
            ElementMetLagenData wandLagenData = new ElementMetLagenData
            {
                Wandid = ElementMetLagen.Id,
                Levelid = ElementMetLagen.LevelId,
                PhaseCreted = ElementMetLagen.CreatedPhaseId,
            };
            List<ElementMetLagenData> wandDataList = new List<ElementMetLagenData>();

            CompoundStructure structure = null;
            if(ElementMetLagen is Wall)
            {
                Wall wand = ElementMetLagen as Wall;
                WallType type = wand.WallType;
                // Only walls and roofs get a structure; any other HostObject leaves it null and
                // the next use throws.
                structure= (wand).WallType.GetCompoundStructure();
                wandLagenData.wandType = wand.WallType;
                wandLagenData.dikte = wand.Width;
                wandLagenData.hoogte = ElementMetLagen.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                wandLagenData.buitenkant = wand.Orientation;
            }
            else if (ElementMetLagen is RoofBase)
            {
                RoofBase wand = ElementMetLagen as RoofBase;
                structure = wand.RoofType.GetCompoundStructure();        
                // A roof has no height or exterior side, so those fields keep their defaults.
                wandLagenData.dikte = wand.RoofType.GetCompoundStructure().GetWidth();
            }


            wandLagenData.matStruct = structure.StructuralMaterialIndex;

            IList<CompoundStructureLayer> layers = structure.GetLayers();

            // The reversal applies only to flipped walls; roof layer order is left unchanged.
            if ((ElementMetLagen is Wall)&&(ElementMetLagen as Wall).Flipped)
            {
                layers = layers.Reverse().ToList();      // Draai de volgorde van de lagen om
            }
            double dikte = wandLagenData.dikte;
            Curve wLocationCurve=null;
            // Elements without a location curve, such as footprint roofs, get null layer lines but
            // still get their layer entries.
            if (ElementMetLagen.Location is LocationCurve)
            {
                wLocationCurve = ((ElementMetLagen).Location as LocationCurve).Curve.CreateOffset(dikte / 2, -XYZ.BasisZ);
            }
            double LaagCurveOffset = 0;

            int nrLaag = -1;
            foreach (CompoundStructureLayer structureLayer in layers)
            {
                nrLaag += 1;

                double width = structureLayer.Width;
                if (width != 0.0)
                {
                    ElementId materialId = structureLayer.MaterialId;       //ws66 ElementId
                    Material mat = Doc.GetElement(materialId) as Material;
                    bool bMetEenheid = Utils.ProjectLengteInMillimeters(Doc);           // Milimeter
                    if (mat != null)
                    {
                        // The generated name is discarded; the layer keeps only its material Id.
                        Utils.GenereerNLRSnaam(mat.Name, width, mat, bMetEenheid);
                    }

                    //Bepaal de lijn van de laag met een offset vanaf de zijkant van het element.
                    Curve lijn = null;
                    if (wLocationCurve != null)
                    {
                        lijn = wLocationCurve.CreateOffset(LaagCurveOffset + structureLayer.Width / 2, XYZ.BasisZ);
                    }
                    
                    LaagCurveOffset += structureLayer.Width;

                    //Vang de nieuwe wand in een Data container
                    wandLagenData.LagenList.Add(new LaagData()
                    {
                        curve = lijn,
                        matId = materialId,                        //ws66 ElementId
                        wandType = wandLagenData.wandType,            //ws66 dit zijn niet langer individuele walltype baseerd op laag count
                        dikte = wandLagenData.dikte,            //ws66 dit is de dikte van de hele wand
                    });
                }
            }
            wandDataList.Add(wandLagenData);


            IList<ElementId> partIds = PartUtils.GetAssociatedParts(Doc, ElementMetLagen.Id, false, false);
            foreach (ElementId id in partIds)
            {
                Part part = Doc.GetElement(id) as Part;
                if (Utils.BCBLookupParameter(part, "Thickness") != null)
                {
                    var pww = Utils.BCBLookupParameter(part, "Thickness").AsDouble();
                }
                GeometryElement geometryElement = part.get_Geometry(new Options());
                List<Curve> lijsten = new List<Curve>();
                foreach (GeometryObject geometryObject in geometryElement)          // itereren door alle structuur lagen in de muur 
                {
                    if (geometryObject is Solid)
                    {
                        foreach (Face face in (geometryObject as Solid).Faces)
                        {
                            var doppelgänger = face as PlanarFace;
                            if (doppelgänger != null && doppelgänger.FaceNormal.IsAlmostEqualTo(-XYZ.BasisZ))
                            {
                                foreach (EdgeArray edgeArray in face.EdgeLoops)
                                {
                                    foreach (Edge edge in edgeArray)
                                    {
                                        Curve crv = edge.AsCurve();
                                        lijsten.Add(crv);
                                    }
                                }
                            }
                        }
                    }
                }
                nrLaag++;
            }

            return wandDataList;
        }

    }
}
