/*
 * Splits each selected multi-layer floor into one floor per layer of nonzero width. Floors come
 * from the current selection, or, when nothing is selected, from an interactive pick limited by
 * VloerFilter. All changes happen inside one transaction. The first layer reuses the original
 * floor element with a new single-layer type, and each later layer gets a copy moved down by the
 * thickness above it. The resulting floors are then joined pairwise in layer order. Single-layer
 * types are looked up by a generated name, and are created by duplicating the original type when
 * none exists.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZenneZo;

using LanlaVo.Navigator;

namespace LanlaVo.Splitsen
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class SplitsVloeren : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            Selection selectie = commandData.Application.ActiveUIDocument.Selection;

            UIApplication uiApplication = commandData.Application;
            UIDocument uiDocument = uiApplication.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiApplication.Application;
            Document doc = uiDocument.Document;


            // zoek de vloeren op, zowel uit de current selection als een bulk selecting!
            List<ElementId> Vloeren = new List<ElementId>();
            ICollection<ElementId> col = uiDocument.Selection.GetElementIds();
            // Preselected elements that are not floors are dropped. If the selection holds only
            // such elements, no pick is offered and nothing is split.
            if (col.Count() > 0)
            {
                foreach (ElementId elemId in col)
                {
                    Element currentEl = doc.GetElement(elemId);
                    if (currentEl is Floor)
                    {
                        Vloeren.Add(elemId);
                    }
                }

            }
            else
            {
                // Select Vloeren

                IList<Reference> references = null;
                try
                {
                    string SelectMessage = "Selecteer te splitsen vloeren: Kies [Finish] in optionsbar on de selectie af te sluiten";
                    references = uiDocument.Selection.PickObjects(ObjectType.Element, new VloerFilter(), SelectMessage);
                }
                catch
                {
                    // Cancelling the pick ends the command with Succeeded and no changes.
                    return Result.Succeeded;
                }


                // Get element ids of selected elements
                foreach (Reference reference in references)
                {
                    Element refElem = doc.GetElement(reference);
                    Vloeren.Add(refElem.Id);
                }

            }

            List<FamilyInstance> Inserts = new List<FamilyInstance>();
            FilteredElementCollector allInst = new FilteredElementCollector(doc);

            foreach (Element elem in allInst.OfClass(typeof(FamilyInstance)))
            {
                FamilyInstance inst = elem as FamilyInstance;
                // doe alleen voor gekoppelde oan muren!
                if (inst != null)
                {
                    if (inst.Host != null)
                    {
                        Inserts.Add(inst);
                    }
                }
            }



            List<ElementId> NieuwePieces = new List<ElementId>();
            // One transaction covers all floors, so the splits are committed together.
            Transaction trans = new Transaction(doc, "SOLRADEX: Maak Vloeren");
            trans.Start();


            foreach (ElementId id in Vloeren)
            {

                Floor fl = doc.GetElement(id) as Floor;
                FloorType flType = fl.FloorType;
                CompoundStructure cs = flType.GetCompoundStructure();
                // Index of the structural layer in the original type, compared below with each
                // layer's position.
                int structureLayerOne = cs.StructuralMaterialIndex;
                IList<CompoundStructureLayer> layers = cs.GetLayers();
                string flName = fl.Name;
                double Offset = 0;
                // Floor types with fewer than two layers are left unchanged.
                if (layers.Count >= 2) // meerlagige vloeren only
                {
                    // Default name prefix. If the type name starts with "NLRS" (any case) and has
                    // more than four parts, the first five parts are used instead. For example,
                    // "NLRS_23_FL_Beton_200_x" gives "NLRS_23_FL_Beton_200".
                    string mijlpaal = "23";
                    string typeNLRS = "NLRS_" + mijlpaal + "_FL_";
                    string[] names = flType.Name.Split(new char[] {'_'});
                    if (names[0].Equals("NLRS", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (names.Length > 4)
                        {
                            typeNLRS = names[0] + "_" + names[1] + "_" + names[2] + "_" + names[3] + "_" + names[4];
                        }
                    }

                    List<Floor> newFloors = new List<Floor>();
                    int nlayerCount = 0;
                    // Counts every layer, including those of zero width, so that it matches the
                    // layer positions in cs and StructuralMaterialIndex.
                    int structureLayerIndex = -1;
                    foreach (CompoundStructureLayer layer in layers)
                    {
                        structureLayerIndex++;
                        double width = layer.Width;
                        if (width != 0) // skip 0 width layers
                        {
                            ElementId matLayer = layer.MaterialId;
                            Material matDimLayer = doc.GetElement(matLayer) as Material;
                            // The width is scaled by Utils.Feet and rounded to a whole number
                            // before it becomes part of the generated type name.
                            width = System.Math.Round((width * Utils.Feet), 0);
                            bool IsMM = SOLRADEXProjectUtils.ProjectEenheidInMillimeters(doc);
                            // vloertype aanwezig?
                            string nameLayerType =
                                SOLRADEXProjectUtils.GenereerNLRSnaam(doc, fl, typeNLRS, width, matDimLayer, IsMM);


                            // An existing type with the generated name is reused, so repeated
                            // layers of the same kind share one type.
                            FloorType flTypeUse = Utils.GetFirstFloorTypeNamed(doc, nameLayerType);
                            if (flTypeUse == null)
                            {
                                // Create a new floorType for this only
                                flTypeUse = fl.FloorType.Duplicate(nameLayerType) as FloorType;
                                IList<CompoundStructureLayer> strLayers = new List<CompoundStructureLayer>();
                                strLayers.Add(new CompoundStructureLayer(layer));
                                CompoundStructure cpdStructure = flTypeUse.GetCompoundStructure();
                                cpdStructure.SetLayers(strLayers);
                                // The new single-layer type is marked structural only when this
                                // layer was the structural one in the original type; -1 means no
                                // structural layer.
                                cpdStructure.StructuralMaterialIndex = 
                                    structureLayerIndex == structureLayerOne ? 0 : -1;

                                cpdStructure.SetNumberOfShellLayers(ShellLayerType.Exterior, 0);
                                cpdStructure.SetNumberOfShellLayers(ShellLayerType.Interior, 0);
                                // Layer 0 is the only layer of the new type.
                                cpdStructure.SetParticipatesInWrapping(0, true);
                                flTypeUse.SetCompoundStructure(cpdStructure);
                            }
                            // The first layer of nonzero width changes the original floor's type
                            // instead of making a copy.
                            if (nlayerCount == 0)
                            {
                                fl.FloorType = flTypeUse;
                                newFloors.Add(fl);
                            }
                            else
                            {
                                // kopiëre vloer iff meerdere lagen
                                ICollection<ElementId> eIDs = ElementTransformUtils.CopyElement(doc, id, new XYZ(0, 0, -Offset));
                                Floor flNew = doc.GetElement(eIDs.First()) as Floor;
                                flNew.FloorType = flTypeUse;
                                flNew.CreatedPhaseId = fl.CreatedPhaseId;
                                flNew.DemolishedPhaseId = fl.DemolishedPhaseId;
                                newFloors.Add(flNew);
                            }

                            // Offset adds the unrounded layer width in internal units, not the
                            // rounded width used in the name.
                            Offset += layer.Width;
                            nlayerCount++;
                        }

                    }

                    //                Koppel nu samen
                    bool joinit = true;
                    if (joinit)
                    {
                        try
                        {
                            if (joinit)
                            {
                                // The document is regenerated before joining so that the copied
                                // floors have up-to-date geometry. Each floor is then joined to
                                // the next one in layer order.
                                doc.Regenerate();
                                Floor masterFl = newFloors.First();
                                newFloors.Remove(masterFl);
                                foreach (Floor flx in newFloors)
                                {
                                    JoinGeometryUtils.JoinGeometry(doc, masterFl, flx);
                                    masterFl = flx;
                                }
                            }
                        }
                        catch (System.Exception eek)
                        {
                            // Exceptions are swallowed so that the other floors are still
                            // processed. This includes the one First throws when every layer has
                            // zero width and newFloors is empty.
                            eek.ToString();
                        }
                    }
                }
            }

            // All type changes, copies and joins for every floor are committed here in one step.
            trans.Commit();
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Limits interactive picking to Floor elements.
    /// </summary>
    public class VloerFilter : Autodesk.Revit.UI.Selection.ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return (elem is Floor);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // References are never accepted; PickObjects with ObjectType.Element relies on
            // AllowElement.
            return false;
        }
    }
}
