/*
 * Splits multi-layer basic walls into one wall per layer of thickness. Execute takes the walls
 * from the selection, or lets the user pick them. Splits, which PlaatsEnSplitsWand also calls
 * directly, runs in one transaction group with a transaction per wall. Each layer that has a width
 * gets a one-layer type and a centerline shifted to that layer's middle. The first such layer
 * keeps the original wall, the other layers become new walls, and neighbouring walls are joined.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using LanlaVo.Navigator;
using ZenneZo;

namespace LanlaVo.Splitsen
{
    public partial class SplitsWanden
    {
        /// <summary>
        /// Splitst elke meerlagige wand (de selectie, anders gekozen) in een wand per laag van dikte, zoals SplitsVloeren
        /// dat met vloeren doet: de eerste laag houdt de oorspronkelijke wand, de andere lagen worden nieuwe wanden op
        /// hun eigen hartlijn met een eenlaags NLRS-type, en de wanden worden aan elkaar gekoppeld. Alles in een
        /// transactiegroep, die bij een fout teruggedraaid wordt.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDocument = commandData.Application.ActiveUIDocument;
            Document doc = uiDocument.Document;
            List<Wall> wanden = uiDocument.Selection.GetElementIds().Select(id => doc.GetElement(id)).OfType<Wall>().ToList();
            // Only the raw selection count decides on picking: a selection with no walls, say a
            // single floor, gives an empty list and nothing is split.
            if (uiDocument.Selection.GetElementIds().Count == 0)
            {
                try
                {
                    wanden = uiDocument.Selection.PickObjects(ObjectType.Element, new WandFilter(), "Selecteer te splitsen wanden: Kies [Finish] in optionsbar on de selectie af te sluiten")
                        .Select(r => doc.GetElement(r)).OfType<Wall>().ToList();
                }
                catch
                {
                    // Cancelling the pick throws; the command then ends as succeeded with nothing
                    // changed.
                    return Result.Succeeded;
                }
            }

            return Splits(doc, wanden, ref message);
        }

        internal Result Splits(Document doc, IEnumerable<Wall> wanden, ref string message)
        {
            var groep = new TransactionGroup(doc, "SOLRADEX: Splits Wanden");
            TransactionStatus status = groep.Start();
            try
            {
                // Non-basic walls and single-layer walls are skipped, so walls that are already
                // split are left alone.
                foreach (Wall origineel in wanden.Where(w => w.WallType.Kind == WallKind.Basic && w.WallType.GetCompoundStructure().GetLayers().Count > 1))
                {
                    // A copy of the loop variable, because a foreach variable cannot be passed by
                    // ref to ZetWandOngespiegeld.
                    Wall wand = origineel;
                    var trans = new Transaction(doc, "SOLRADEX: Splits Wand");
                    trans.Start();
                    ZetWandOngespiegeld(ref wand);
                    var wandelement = new WandElement();
                    DhRvSplitsWanden.GetWandData(doc, ref wandelement, wand);
                    DhRvSplitsWanden.GetWandInserts(doc, ref wandelement, wand);

                    CompoundStructure cs = wandelement.wandType.GetCompoundStructure();
                    bool IsMM = SOLRADEXProjectUtils.ProjectEenheidInMillimeters(doc);
                    var nieuweWanden = new List<Wall>();
                    // the layers run from the exterior (the side the orientation points at) inwards
                    double afstand = wandelement.dikte / 2;
                    // Counts every layer, zero-width ones too, so it stays the layer's position in
                    // cs for the comparison with matStruct.
                    int index = -1;
                    foreach (CompoundStructureLayer laag in cs.GetLayers())
                    {
                        index++;
                        if (laag.Width == 0) continue;
                        var mat = doc.GetElement(laag.MaterialId) as Material;
                        string naam = SOLRADEXProjectUtils.GenereerNLRSnaam(doc, wand, "NLRS_23_WA_", System.Math.Round(laag.Width * Utils.Feet, 0), mat, IsMM);
                        // An existing type with the generated name is reused; a type is duplicated
                        // only when none exists.
                        WallType type = Utils.GetFirstWallTypeNamed(doc, naam);
                        if (type == null)
                        {
                            type = wandelement.wandType.Duplicate(naam) as WallType;
                            CompoundStructure enkel = type.GetCompoundStructure();
                            enkel.SetLayers(new List<CompoundStructureLayer> { new CompoundStructureLayer(laag) });
                            // The single layer is structural only when it was the structural layer
                            // of the original type; the shell counts are reset to zero to fit a
                            // one-layer structure.
                            enkel.StructuralMaterialIndex = index == wandelement.matStruct ? 0 : -1;
                            enkel.SetNumberOfShellLayers(ShellLayerType.Exterior, 0);
                            enkel.SetNumberOfShellLayers(ShellLayerType.Interior, 0);
                            type.SetCompoundStructure(enkel);
                        }
                        // Shift of this layer's middle toward the exterior. Example: layers 100
                        // and 200 thick, dikte 300: afstand 150 gives 150 - 50 = 100 outward, then
                        // afstand 50 gives 50 - 100 = -50, so 50 inward.
                        XYZ verschuiving = wandelement.buitenkant * (afstand - laag.Width / 2);
                        afstand -= laag.Width;
                        var hartlijn = new curveData { curve = wandelement.curve.CreateTransformed(Transform.CreateTranslation(verschuiving)), matId = laag.MaterialId, matNaam = mat?.Name ?? "", dikte = laag.Width, wandType = type, matStruct = index == wandelement.matStruct };
                        wandelement.hartlijnen.Add(hartlijn);
                        // The first layer with a width reuses the original wall, retyped and moved
                        // onto its own centerline, so that element stays in the model.
                        if (nieuweWanden.Count == 0)
                        {
                            wand.WallType = type;
                            ((LocationCurve)wand.Location).Curve = hartlijn.curve;
                            nieuweWanden.Add(wand);
                        }
                        else
                        {
                            Wall nieuw = null;
                            DhRvSplitsWanden.MaakNieuweWand(doc, ref nieuw, hartlijn, wandelement);
                            nieuweWanden.Add(nieuw);
                        }
                    }
                    doc.Regenerate();
                    // Joins each wall to the next one inward; three walls give the pairs 0-1 and
                    // 1-2.
                    for (int i = 1; i < nieuweWanden.Count; i++)
                        JoinGeometryUtils.JoinGeometry(doc, nieuweWanden[i - 1], nieuweWanden[i]);
                    trans.Commit();
                }
                SluitGroupTransactie(ref groep, ref status, "SOLRADEX: Splits Wanden");
                return Result.Succeeded;
            }
            catch (System.Exception e)
            {
                // Closing with false undoes the work on every wall in this run; the error text
                // goes into message.
                SluitGroupTransactie(ref groep, ref status, "SOLRADEX: Splits Wanden", false);
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
