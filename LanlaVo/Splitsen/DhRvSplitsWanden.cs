/*
 * Captures an existing wall's properties and its hosted windows and doors into a WandElement, and
 * builds new walls from such data. It also reads and writes single parameters on walls, inserts
 * and family instances. GetWandData and GetWandInserts fill a WandElement from a wall.
 * MaakNieuweWand later creates a wall from a curve plus that data, then applies
 * ZetWandTopConstraint, ZetWandOffsetBK and ZetWandHellingshoek in that order.
 * GeefInstanceParameters and ZetInstanceParameters are a read/write pair over a name-to-value
 * dictionary, so instance values read from one family instance can be written to another.
 * GeefInsertOrientation and ZetInsertOrientation do the same for the hand-flipped flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using ZenneZo;

namespace LanlaVo.Splitsen
{
    class DhRvSplitsWanden
    {
        public static void SplitsWanden(Autodesk.Revit.DB.Document werkDocument)
        {
        }
        /// <summary>
        /// Returns a map from parameter name to value for fi, or null when doc or fi is missing or
        /// no longer valid. If the family can be opened for editing, the names come from its own
        /// instance parameters. When that gives no names, they come from the writable parameters
        /// listed in insertdata.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, object> GeefInstanceParameters(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.FamilyInstance fi, InsertData insertdata)
        {
            if (doc == null || !doc.IsValidObject || fi == null || !fi.IsValidObject)
                return null;

            Dictionary<string, Object> instParameters = new Dictionary<string, Object>();

            Family fam = null;
            List<string> paramsToRead = new List<string>();
            fam = fi.Symbol.Family;
            if (fam != null && fam.IsEditable)
            {
                // haal de paramters op!
                Document famDoc = null;
                bool closeSucceeded = false;

                // Any exception while opening the family or reading its FamilyManager is
                // swallowed. The method then continues with whatever names were collected before
                // the failure.
                try
                {
                    famDoc = doc.EditFamily(fam);
                    // The flag is set only after EditFamily has returned, so the finally block
                    // closes a family document only when one was actually opened.
                    closeSucceeded = true;

                    foreach (FamilyParameter fp in famDoc.FamilyManager.Parameters)
                    {
                        if (fp.IsInstance)
                        {
                            paramsToRead.Add(fp.Definition.Name);
                        }
                    }
                }
                catch (Exception eek)
                {
                    eek.Message.ToString();
                }
                finally
                {
                    // Close the family document, if it was opened successfully.
                    if (closeSucceeded && famDoc != null)
                    {
                        // Close(false) discards the family document without saving, so the
                        // project's family is not modified by this read.
                        if (famDoc.Close(false))
                            closeSucceeded = false;
                    }
                }
            }

            // indien lege lijst vanuit attributen
            if (paramsToRead.Count <= 0)
            {
                // Fallback for families that cannot be edited or have no instance parameters.
                // Read-only and null entries in insertdata.Parameters are skipped.
                if (insertdata != null)
                {
                    if (insertdata.Parameters.Count > 0)
                    {
                        foreach (Parameter p in insertdata.Parameters)
                        {
                            if (p != null)
                            {
                                if (!p.IsReadOnly)
                                {
                                    paramsToRead.Add(p.Definition.Name);
                                }
                            }
                        }

                    }
                }
            }

            // Each name is looked up on fi itself, and names that fi lacks are skipped. A
            // parameter with StorageType None still gets an entry, with a null value. If a name
            // occurs twice, only the first value is kept. Doubles are stored as AsDouble returns
            // them, in Revit internal units.
            foreach (string s in paramsToRead)
            {
                Object value = null;
                Parameter fiParameter = fi.get_Parameter(s);
                if (fiParameter != null)
                {
                    if (fiParameter.StorageType == StorageType.Double)
                    {
                        value = fiParameter.AsDouble();
                    }
                    if (fiParameter.StorageType == StorageType.String)
                    {
                        value = fiParameter.AsString();
                    }
                    if (fiParameter.StorageType == StorageType.Integer)
                    {
                        value = fiParameter.AsInteger();
                    }
                    if (fiParameter.StorageType == StorageType.ElementId)
                    {
                        value = fiParameter.AsElementId();
                    }
                    if (instParameters != null)
                    {
                        if (!instParameters.ContainsKey(s))
                            instParameters.Add(s, value);
                    }
                }
            }

            return instParameters;
        }
        /// <summary>
        /// Writes each dictionary entry to the parameter of fi with the same name. Names fi lacks,
        /// read-only parameters and null values are skipped. Returns true as soon as at least one
        /// Set call has been made. Values are converted to the target storage type. For example, an
        /// int 3 written to a Double parameter becomes 3.0, a string "12" written to an Integer
        /// parameter becomes 12, and a value that is not IConvertible becomes 0 or 0.0.
        /// </summary>
        public static bool ZetInstanceParameters(Autodesk.Revit.DB.FamilyInstance fi, Dictionary<string, Object> instParm)
        {
            bool ret = false;
            if (instParm != null)
            {
                if (instParm.Count > 0)
                {
                    foreach (string s in instParm.Keys)
                    {
                        Object value = null;
                        Parameter fiParameter = fi.get_Parameter(s);
                        if (fiParameter != null)
                        {
                            if (!fiParameter.IsReadOnly)
                            {
                                // toegestane parameter

                                if (value == null)
                                {
                                    // value was just declared null, so this lookup runs for every
                                    // writable parameter.
                                    instParm.TryGetValue(s, out value);
                                }
                                if (value != null)
                                {
                                    if (fiParameter.StorageType == StorageType.Double)
                                    {
                                        var number = value as IConvertible;
                                        double doublevar = number != null
                                            ? number.ToDouble(null)
                                            : 0.0;
                                        fiParameter.Set(doublevar);
                                    }
                                    if (fiParameter.StorageType == StorageType.Integer)
                                    {
                                        var number = value as IConvertible;
                                        int intValue = number != null
                                            ? number.ToInt32(null)
                                            : 0;
                                        fiParameter.Set(intValue);
                                    }
                                    if (fiParameter.StorageType == StorageType.String)
                                    {
                                        fiParameter.Set(value.ToString());
                                    }
                                    if (fiParameter.StorageType == StorageType.ElementId)
                                    {
                                        // An ElementId target receives the value only through an
                                        // as-cast, so the stored object must already be an
                                        // ElementId.
                                        fiParameter.Set(value as ElementId);
                                    }

                                    ret = true;
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Deze functie geeft de orientatie van het insert element terug
        /// </summary>
        /// <param name="insert"></param>
        /// <returns></returns>
        public static bool GeefInsertOrientation(Element insert)
        {
            // Reads WINDOW_HAND_FLIPPED as a flag: any nonzero integer gives true. A null insert,
            // or an element without that parameter, gives false.
            bool ret = false;
            if (insert == null)
                return ret;
            Parameter Orientation = insert.get_Parameter(BuiltInParameter.WINDOW_HAND_FLIPPED);
            if (Orientation != null)
            {
                ret = (Orientation.AsInteger() != 0) ? true : false;
            }
            return ret;
        }
        /// <summary>
        /// Deze functie zet de waarde van de orientatie van het insert element terug
        /// </summary>
        /// <param name="insert"></param>
        public static void ZetInsertOrientation(ref Element insert, bool orientation)
        {
            if (insert == null)
                return;
            // Writes the flag as 1 or 0. Elements without WINDOW_HAND_FLIPPED are left unchanged.
            Parameter Orientation = insert.get_Parameter(BuiltInParameter.WINDOW_HAND_FLIPPED);
            if (Orientation != null)
            {
                if (orientation)
                    Orientation.Set(1);
                else
                    Orientation.Set(0);
            }
        }
        /// <summary>
        /// Returns the wall's WALL_TOP_OFFSET value in internal units, or 0 when the wall or the
        /// parameter is missing. GetWandData stores this same value both as hellingshoek and as
        /// offsetBK.
        /// </summary>
        public static double GeefWandHellingshoek(Wall wand)
        {
            double ret = 0;
            if (wand == null)
                return ret;
            Parameter Hellingshoek = wand.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
            if (Hellingshoek != null)
            {
                ret = Hellingshoek.AsDouble();
            }
            return ret;
        }
        /// <summary>
        /// Deze functie zet de hellingshoek 
        /// </summary>
        /// <param name="wand"></param>
        /// <param name="hellingshoek"></param>
        public static void ZetWandHellingshoek(ref Wall wand, double hellingshoek)
        {
            // A nonzero hellingshoek first sets WALL_TOP_IS_ATTACHED to 0 and then writes the
            // value into WALL_TOP_OFFSET. Both writes happen only if the attach parameter exists
            // and is writable. A zero hellingshoek changes only WALL_TOP_IS_ATTACHED, setting it
            // to 1 when the current top offset is not 0.
            if (wand == null)
                return;
            // ga nu hellingshoek op top constraint zetten iff
            if (Math.Abs(hellingshoek) > 0)
            {
                Parameter updown = wand.get_Parameter(BuiltInParameter.WALL_TOP_IS_ATTACHED);
                if (updown != null)
                {
                    if (!updown.IsReadOnly)
                    {
                        updown.Set(0);
                        Parameter Hellingshoek = wand.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                        if (Hellingshoek != null)
                        {
                            if (!Hellingshoek.IsReadOnly)
                            {
                                Hellingshoek.Set(hellingshoek);
                            }
                        }
                    }
                }
            }
            else
            {
                // controle of er wel een hellingshoek had gestaan, check of je dan up moet zetten!
                double currentHellingShoek = GeefWandHellingshoek(wand);
                // Example: MaakNieuweWand has just set the top offset to 0.5 and passes
                // hellingshoek 0. Since 0.5 differs from 0, WALL_TOP_IS_ATTACHED is set to 1. If
                // the current offset is already 0, nothing is written.
                if (currentHellingShoek != hellingshoek)
                {
                    Parameter updown = wand.get_Parameter(BuiltInParameter.WALL_TOP_IS_ATTACHED);
                    if (updown != null)
                    {
                        if (!updown.IsReadOnly)
                        {
                            updown.Set(1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes WALL_TOP_OFFSET, but only when that parameter exists and is writable.
        /// </summary>
        public static void ZetWandOffsetBK(ref Wall wand, double offset)
        {
            if (wand == null)
                return;
            Parameter wallOffset = wand.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
            if (wallOffset != null)
            {
                if (!wallOffset.IsReadOnly)
                {
                    wallOffset.Set(offset);
                }
            }
        }
        /// <summary>
        /// Writes WALL_BASE_OFFSET under the same conditions as the top offset.
        /// </summary>
        public static void ZetWandOffsetOK(ref Wall wand, double offset)
        {
            if (wand == null)
                return;
            Parameter wallOffset = wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
            if (wallOffset != null)
            {
                if (!wallOffset.IsReadOnly)
                {
                    wallOffset.Set(offset);
                }
            }
        }
        /// <summary>
        /// Sets WALL_HEIGHT_TYPE to the given id. MaakNieuweWand passes the id that GetWandData
        /// read from the same parameter on the source wall.
        /// </summary>
        public static void ZetWandTopConstraint(ref Wall wand, ElementId constraint)
        {
            if (wand == null)
                return;
            Parameter wallTopConstraint = wand.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
            if (wallTopConstraint != null)
            {
                if (!wallTopConstraint.IsReadOnly)
                {
                    ElementId eidc = constraint;
                    wallTopConstraint.Set(eidc);
                }
            }
        }

        /// <summary>
        /// Returns false when the name contains "_WA_" (case-sensitive) together with "_lucht" (any
        /// case), or when the name equals "lucht" ignoring case; otherwise returns true. Examples:
        /// "NLRS_23_WA_Lucht" gives false, "Lucht" gives false, and "NLRS_wa_lucht" gives true
        /// because "_wa_" does not match "_WA_".
        /// </summary>
        public static bool SchilOnderdeelPlaatsen(string naam)
        {
            bool ret = naam.Contains("_WA_") && (naam.ToLower().Contains("_lucht"));
            if (!ret)
                ret = naam.Equals("lucht", StringComparison.CurrentCultureIgnoreCase); // voor wanden iff the lucht layers
            return !ret;
        }

        /// <summary>
        /// Creates a wall on curvedata.curve with curvedata.wandType, at wandelement's level,
        /// height and base offset, and returns it through createdWall. When ZetOK is false, the
        /// base offset is forced to 0. A dummy wall gets only its curve and WALL_KEY_REF_PARAM set.
        /// A regular wall also receives the captured phases, top constraint, top offset and
        /// hellingshoek.
        /// </summary>
        public static void MaakNieuweWand(Document Doc, ref Wall createdWall, curveData curvedata, WandElement wandelement, bool Dummy = false, bool ZetOK = true, bool Roteer180 = false)
        {
            double height = wandelement.hoogte;
            double offset = wandelement.offsetOK;
            if (!ZetOK)
                offset = 0;
            double offsetBk = wandelement.offsetBK;
            bool flipped = wandelement.Flipped;
            
            // check evt flipped omdat wand anders is neergezet
            XYZ orientation = (curvedata.curve.GetEndPoint(1) - curvedata.curve.GetEndPoint(0)).CrossProduct(XYZ.BasisZ).Normalize();
            if (wandelement.buitenkant.IsAlmostEqualTo(orientation))
                flipped = true;
            
            // Rotating about the Z axis by π around the chord midpoint swaps the end points. For
            // example, a line from (0,0) to (4,0) becomes one from (4,0) to (0,0), reversing its
            // direction. The rotated curve replaces curvedata.curve and is the curve used for
            // creation.
            if (Roteer180)
            {
                // rotate wall 180 graden indien zestop en zestart beide 0.0000
                XYZ centerpoint = (curvedata.curve.GetEndPoint(1) + curvedata.curve.GetEndPoint(0)) / 2;
                XYZ axis = new XYZ(0.0, 0.0, 1.0);
                double angle = System.Math.PI;
                Transform rot180 = Transform.CreateRotationAtPoint(axis, angle, centerpoint);
                curvedata.curve = curvedata.curve.CreateTransformed(rot180);
            }


            // The final false creates a non-structural wall, and flipped is passed as the flip
            // argument.
            createdWall = Autodesk.Revit.DB.Wall.Create(Doc, curvedata.curve, curvedata.wandType.Id, wandelement.Levelid, height, offset, flipped, false);
            if (createdWall != null)
            {
                // For a dummy wall, the location curve is assigned again after WALL_KEY_REF_PARAM
                // is set to 0, so the location curve ends up equal to curvedata.curve.
                if (Dummy)
                {
                    // zet de exlusie op de wand
                    createdWall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).Set(0);
                    (createdWall.Location as Autodesk.Revit.DB.LocationCurve).Curve = curvedata.curve;
                }
                else
                {
                    // zet de orginele waardes
                    createdWall.CreatedPhaseId = wandelement.PhaseCreated;
                    createdWall.DemolishedPhaseId = wandelement.PhaseDemolished;
                    // maak het wand niet dummy nu, zet de top constraints
                    ElementId eidc = wandelement.TopConstraint;
                    // The three setters run only when a top constraint id was captured. Their
                    // order matters: ZetWandHellingshoek either overwrites the top offset just
                    // written (for a nonzero value) or compares against it (for zero).
                    if (eidc != null)
                    {
                        ZetWandTopConstraint(ref createdWall, wandelement.TopConstraint);
                        ZetWandOffsetBK(ref createdWall, offsetBk);
                        ZetWandHellingshoek(ref createdWall, wandelement.hellingshoek);
                    }
                }
            }

        }
        /// <summary>
        /// Deze functie controleeert op 1 inserts aan de wand hangen!
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public static IEnumerable<Element> vindKoppelingen(Document doc, ElementId memberId)
        {
            // Categories are compared by their built-in Windows and Doors ids. The query is lazy
            // and runs again each time it is enumerated.
            var Inserts = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance))
                .Where(m =>
                ((m as FamilyInstance).Host != null) &&
                    ((m as FamilyInstance).Host.Id == memberId)
                    && ((((m as FamilyInstance).Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows))) ||
                    (((m as FamilyInstance).Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors))))))
                );
            // Returns the query unevaluated; GetWandInserts turns it into a fixed list of ids.
            return Inserts;
        }

        /// <summary>
        /// Copies the wall's ids, constraints, a clone of its location curve, type, width, height,
        /// offsets, phases, orientation and flip state into wandelement. Returns false, changing
        /// nothing, when either argument is null.
        /// </summary>
        public static bool GetWandData(Document doc, ref WandElement wandelement, Wall wand)
        {
            bool ret = (wandelement != null) && (wand != null);

            if (ret)
            {
                wandelement.Wandid = wand.Id;
                wandelement.Levelid = wand.LevelId;
                wandelement.BaseConstraint = wand.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId();
                wandelement.TopConstraint = wand.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
                Autodesk.Revit.DB.Curve curve = (wand.Location as Autodesk.Revit.DB.LocationCurve).Curve;
                // The clone keeps the captured curve separate from the wall's own location curve.
                wandelement.curve = curve.Clone();
                wandelement.wandType = wand.WallType;
                wandelement.dikte = wand.Width;
                wandelement.hellingshoek = 0;
                // This reads WALL_TOP_OFFSET, the same parameter read into offsetBK below, so both
                // fields hold the same value.
                wandelement.hellingshoek = GeefWandHellingshoek(wand);
                wandelement.hoogte = wand.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                wandelement.offsetOK = wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
                wandelement.offsetBK = wand.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
                wandelement.PhaseCreated = wand.CreatedPhaseId;
                wandelement.PhaseDemolished = wand.DemolishedPhaseId;
                // matStruct is set only when the wall type has a compound structure; otherwise it
                // keeps its previous value.
                CompoundStructure oudetype = wand.WallType.GetCompoundStructure();
                if (oudetype != null)
                    wandelement.matStruct = oudetype.StructuralMaterialIndex;
                wandelement.buitenkant = wand.Orientation;
                wandelement.Flipped = wand.Flipped;
                // Every writable wall parameter is appended to wandelement.Parameters, after any
                // entries the list already holds.
                foreach (Autodesk.Revit.DB.Parameter pm in wand.Parameters)
                {
                    if (!pm.IsReadOnly)
                    {
                        wandelement.Parameters.Add(pm);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Runs vindKoppelingen once and stores the ids of the hosted windows and doors as
        /// wandInserts, replacing any earlier list. Returns false, changing nothing, when either
        /// argument is null.
        /// </summary>
        public static bool GetWandInserts(Document doc, ref WandElement wandelement, Wall wand)
        {
            bool ret = (wandelement != null) && (wand != null);
            if (ret)
            {
                var Inserts = vindKoppelingen(doc, wand.Id);
                if (Inserts != null)
                {
                    List<ElementId> eIds = new List<ElementId>();
                    foreach (Element pm in Inserts)
                    {
                        eIds.Add(pm.Id);
                    }
                    wandelement.wandInserts = eIds;
                }
            }
            return ret;
        }

    }
}
