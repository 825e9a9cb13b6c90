/*
 * Finds or creates the Revit filled region type, and the fill pattern behind it, that match a
 * drawing style from the DhGeometrie model. It also sets boundary line styles on filled regions.
 * GeefFilledRegionType resolves material and style from the geometry and passes them to
 * GeefFilledRegionTypeNieuw. That method reads the hatch layers or solid colour for the scale,
 * builds names through DhRvFilledRegionNaamgeving, reuses document elements with those names, and
 * otherwise creates them. Names are the only key for reuse, so two styles that produce the same
 * name share one pattern and one region type. Some steps open their own transaction, while others
 * rely on one already open in the document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using DhGeometrie;
using DhRevitDBBCommon.Materialen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhRevitDBBCommon.Annotation
{
    /// <summary>
    /// Only static helpers; the class holds no state, so each call works from its arguments and the
    /// current contents of the document.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class DhRvFilledRegion
    {
        /// <summary>
        /// Millimetres per foot, the ratio between metric sizes and Revit's internal feet.
        /// </summary>
        private const double FEETFACTOR = 304.8;

        #region Public methods

        /// <summary>
        /// Resolves the material id, style id, view kind and material flags for free drawing from
        /// Geo and Modeldef, then builds or reuses the matching type. The locals below are defaults
        /// that the helper may overwrite through ref. If it leaves them alone, the request is a
        /// material section (Snede) with material overriding on.
        /// </summary>
        public static FilledRegionType GeefFilledRegionType(Document Doc, DhGeGeometrie Geo, DhGeElementen Modeldef, int Schaal, Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstofEigenschappen, string SoortNaam)
        {
            KijkwijzeType kijkwijzeType = KijkwijzeType.Snede;
            Guid gevondenMateriaalId = Guid.Empty;
            Guid stijlId = Guid.Empty;
            bool isMateriaal = true;
            bool materiaalOverschrijven = true;
            DhGeElement tekenElement = null;
            Guid materiaalId = DhGeometrieHelpers.GeefMateriaalIdVrijTekenen(Geo, Modeldef, ref gevondenMateriaalId, ref stijlId, ref kijkwijzeType, ref isMateriaal, ref materiaalOverschrijven, ref tekenElement);

            DhRvGrondstofEigenschappen GrondstofEigenschappen = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstofEigenschappen, materiaalId);
            // The cast gives null when the definition under stijlId is of another type, and the
            // next method reads tekenStijl.VlakStijl at once, so stijlId must name a
            // DhGeTekenStijl.
            DhGeTekenStijl tekenStijl = Geo.AfbeeldDefinities[stijlId] as DhGeometrie.DhGeTekenStijl;

            return GeefFilledRegionTypeNieuw(Doc, Geo, Schaal, tekenStijl, GrondstofEigenschappen, SoortNaam, isMateriaal, materiaalOverschrijven, kijkwijzeType);
        }

        /// <summary>
        /// Zet de lijnstijl van de randarcering.
        /// </summary>
        /// <param name="doc">Het document waarin de arcering en lijnstijl staan.</param>
        /// <param name="arcering">De gevulde regio waarvan de lijnstijl veranderd moet worden.</param>
        /// <param name="SubCategory">De categorie met de gewenste lijnstijl.</param>
        public static void ZetBoundaryLineStyle(Document doc, FilledRegion arcering, Category SubCategory)
        {
            // A null or invalid document ends the call without changes.
            if (doc == null || !doc.IsValidObject) { return; }
            string lineSyleName = SubCategory.Name;
            // Every valid style is checked and nothing leaves the loop early, so if several styles
            // match the name, each is applied in turn and the last one in collector order stays.
            foreach (ElementId lijnstijlElID in FilledRegion.GetValidLineStyleIdsForFilledRegion(doc))
            {
                GraphicsStyle gs = doc.GetElement(lijnstijlElID) as GraphicsStyle;
                if (gs != null && !string.IsNullOrEmpty(gs.Name))
                {
                    // The Dutch name for invisible is mapped to Revit's built-in invisible line
                    // style name; once renamed it no longer equals "Onzichtbaar", so this only
                    // changes it on the first pass.
                    if (lineSyleName.Equals("Onzichtbaar", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lineSyleName = "<Invisible lines>";
                    }

                    if (gs.Name.Equals(lineSyleName, System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Each match gets its own transaction. If Start throws, the call goes on
                        // and sets the style inside whatever transaction is already open, and it
                        // commits only when this transaction really started. Any other exception
                        // is swallowed.
                        try
                        {
                            Transaction t = new Autodesk.Revit.DB.Transaction(doc, "BCB: Randarcering aanpassen");
                            try
                            {
                                t.Start();
                            }
                            catch { }

                            if (arcering != null) { arcering.SetLineStyleId(lijnstijlElID); }

                            if (t != null && t.HasStarted()) { t.Commit(); }
                        }
                        catch (Exception)
                        { }
                    }
                }
            }
        }

        public static void ZetBoundaryLineStyle(Document doc, FilledRegionType arcering, Category LineStyleCat)
        {
            // Collects every filled region in the document and applies the line style to those
            // whose type id equals the given type's id; each region gets its own transaction
            // through the other overload.
            foreach (FilledRegion reg in new FilteredElementCollector(doc).OfClass(typeof(FilledRegion)))
            {
                if (reg != null && reg.GetTypeId() == arcering.Id)
                {
                    ZetBoundaryLineStyle(doc, reg, LineStyleCat);
                }
            }
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Maps view kind and absolute hatch spacing to three settings: scale in the name, pattern
        /// target, and division by scale. Snede always uses a drafting pattern with the scale in
        /// the name, dividing by scale only for relative spacing. Aanzicht never divides: absolute
        /// spacing gives a drafting pattern named per scale, relative spacing a model pattern
        /// without scale. Any other kind gets drafting, scale in name and no division, and returns
        /// false.
        /// </summary>
        private static bool BepaalArceringParameters(KijkwijzeType Kijkwijze, bool AbsoluteArceerAfstand
            , out bool SchaalInNaam
            , out FillPatternTarget FillPatern
            , out bool DelenDoorSchaal)
        {
            if (Kijkwijze == KijkwijzeType.Snede)
            {
                SchaalInNaam = true;
                FillPatern = FillPatternTarget.Drafting;
                if (AbsoluteArceerAfstand)
                {
                    DelenDoorSchaal = false;
                }
                else
                {
                    DelenDoorSchaal = true;
                }
                return true;

            }
            else if (Kijkwijze == KijkwijzeType.Aanzicht)
            {
                DelenDoorSchaal = false;
                if (AbsoluteArceerAfstand)
                {
                    FillPatern = FillPatternTarget.Drafting;
                    SchaalInNaam = true;
                }
                else
                {
                    FillPatern = FillPatternTarget.Model;
                    SchaalInNaam = false;
                }
                return true;
            }
            FillPatern = FillPatternTarget.Drafting;
            SchaalInNaam = true;
            DelenDoorSchaal = false;
            return false;


        }
        #endregion Private methods

        /// <summary>
        /// Deze methode geeft een bestaande FilledRegionType of maakt er een nieuwe aan.
        /// </summary>
        /// <param name="SoortNaam"> bv 'detail' </param>
        public static FilledRegionType GeefFilledRegionTypeNieuw(Document Doc, DhGeGeometrie Geo, int Schaal, DhGeTekenStijl tekenStijl, DhRvGrondstofEigenschappen GrondstofEigenschappen, string SoortNaam, bool IsMateriaal, bool MateriaalOverschrijven, KijkwijzeType Kijkwijze)
        {
            FillPatternElement fillPattern = null;
            FilledRegionType filledRegionType = null;

            // Hier kijken we of we te maken hebben met arcering
            List<DhGeVlakArcering> arcVakJlAf;
            DhGeVlakMassief vlakPen;
            // Looks up the area style of the drawing style at this scale twice, once for hatch
            // layers and once for a solid fill pen; either result may be null.
            Geo.AfbeeldDefinities.ZoekStijl(tekenStijl.VlakStijl, Schaal, out arcVakJlAf);
            Geo.AfbeeldDefinities.ZoekStijl(tekenStijl.VlakStijl, Schaal, out vlakPen);

            bool absoluteArceerAfstand = true;  //Is het een schaalafhankelijk patroon of niet
            FillPatternTarget fpTarget;

            bool SchaalInNaam = false; bool DelenDoorSchaal = false;
            if (arcVakJlAf != null && arcVakJlAf.Count > 0)
            {
                // Only the first hatch layer decides whether spacing is absolute for the whole
                // pattern.
                absoluteArceerAfstand = arcVakJlAf[0].AfstandAbsoluut;
            }

            // Hier worden de parameters voor de Arcering bepaalt afhankelijk van gebruikte parameters en Projectieschaal
            BepaalArceringParameters(Kijkwijze, absoluteArceerAfstand, out SchaalInNaam, out fpTarget, out DelenDoorSchaal);

            // Any hatch layer makes this a hatch; otherwise the region is a solid colour.
            bool isArcering = (arcVakJlAf != null && arcVakJlAf.Count > 0);

            Color patternColor = null;
            // Solid regions take the pen colour, or white when the style has no solid pen. Hatched
            // regions keep patternColor null, which also leaves colour out of both names.
            if (!isArcering)
            {
                if (vlakPen != null)
                {
                    patternColor = new Autodesk.Revit.DB.Color(vlakPen.Kleur.R, vlakPen.Kleur.G, vlakPen.Kleur.B);
                }
                else
                {
                    patternColor = new Autodesk.Revit.DB.Color(255, 255, 255);
                }
            }



            // The scale name is used only for hatches, so solid regions get names that do not
            // depend on scale.
            double prScaleFactor = DhGeSchaalSet.GeefSchaal(Schaal);
            //Schaal naar string
            string sSchaal = isArcering ? DhGeSchaalSet.GeefSchaalNaam(Schaal) : "";

            // Both names come from the same inputs, so asking for a style again at the same scale
            // yields the same names and finds the elements made the first time.
            string fillPatternNaam = DhRvFilledRegionNaamgeving.GeefFillPatternNaam(GrondstofEigenschappen, SoortNaam, fpTarget, isArcering, sSchaal, SchaalInNaam, patternColor, IsMateriaal, MateriaalOverschrijven);
            string fillRegionTypeNaam = DhRvFilledRegionNaamgeving.GeefFilledRegionNaam(GrondstofEigenschappen, SoortNaam, isArcering, sSchaal, SchaalInNaam, patternColor, IsMateriaal, MateriaalOverschrijven, Kijkwijze);

            Color lineColor = null;
            List<FillGrid> fillGrids = new List<FillGrid>();

            #region Patterns

            if (isArcering)
            {
                #region foreach
                // One FillGrid per hatch layer. lineColor is overwritten on each pass, so the
                // colour of the last layer is the one later applied to the region type.
                for (int ArcLayNr = 0; ArcLayNr < arcVakJlAf.Count; ArcLayNr++)
                {
                    /*
                     * Omdat we te maken hebben met meerdere Gridlagen voor het FillGrid. Maken we mutliple FillGrids aan.
                     */

                    FillGrid fillGrid = DhRvMaterialen.MaakFillGrid(arcVakJlAf[ArcLayNr], prScaleFactor, DelenDoorSchaal, out lineColor);
                    fillGrids.Add(fillGrid);
                }
                #endregion foreach
            }
            #endregion Patterns

            //*****************************************************************
            //* Er is misschien al een Fill Pattern in het document aanwezig *
            //*****************************************************************

            #region Bestaat document fill pattern

            //Try to get existing fill pattern
            FilteredElementCollector collector = new FilteredElementCollector(Doc);
            IList<Element> Patterns = collector.OfClass(typeof(FillPatternElement)).ToElements();
            // Only a pattern whose name equals the generated name, case-insensitively, is reused.
            IEnumerable<FillPatternElement> fillPatternsBypartNaam =
               Patterns.Cast<FillPatternElement>().Where(pattern => pattern.Name.Equals(fillPatternNaam, StringComparison.OrdinalIgnoreCase));

            if (fillPatternsBypartNaam.Count() > 0)
            {
                fillPattern = fillPatternsBypartNaam.First();
            }
            else
            {
                foreach (FillPatternElement fpe in Patterns)
                {
                    if (fpe != null && fpe.Name.Equals(fillPatternNaam, StringComparison.OrdinalIgnoreCase))
                    {
                        fillPattern = fpe;
                        break;
                    }
                }
            }
            #endregion Bestaat document fill pattern

            #region Fill pattern maken

            // A pattern is created only when none with the name exists and there is at least one
            // grid; a solid request has no grids, so nothing is created for it.
            if (fillPattern == null)
            {
                if (fillGrids.Count > 0) //alleen aanmaken als er tenminste 1 FillGrid is
                {
                    FillPattern fp = new FillPattern(fillPatternNaam, fpTarget, FillPatternHostOrientation.ToHost);
                    fp.SetFillGrids(fillGrids);
                    // In a family document the pattern is made inside a SubTransaction, which
                    // needs a transaction already open; the grids are then set again on the
                    // created element's pattern.
                    if (Doc.IsFamilyDocument)
                    {
                        SubTransaction t = new SubTransaction(Doc);
                        t.Start();

                        fillPattern = FillPatternElement.Create(Doc, fp);
                        fillPattern.GetFillPattern().SetFillGrids(fillGrids);

                        // Hier wordt de transactie beëindigd
                        t.Commit();
                    }
                    else
                    {
                        // In a project document a new transaction is tried; if Start throws, the
                        // pattern is created in the transaction already open and nothing is
                        // committed here.
                        Autodesk.Revit.DB.Transaction t = new Autodesk.Revit.DB.Transaction(Doc, "Arceerpatroonelement maken.");
                        bool transStarted = false;
                        try
                        {
                            t.Start();
                            transStarted = true;
                        }
                        catch { }

                        fillPattern = FillPatternElement.Create(Doc, fp);
                        if (transStarted)
                        {
                            t.Commit();
                        }

                    }

                }
            }
            // Solid requests never use a hatch pattern, even if one with the generated name was
            // found, so the solid branch further down is taken for them.
            if (isArcering == false)
            {
                fillPattern = null;
            }

            #endregion Fill pattern maken

            #region Fill Region Maken

            // An empty type name leaves the result null.
            if (!string.IsNullOrEmpty(fillRegionTypeNaam))
            {
                FilteredElementCollector FillerTypes = new FilteredElementCollector(Doc);
                IList<Element> dRtypes = FillerTypes.OfClass(typeof(FilledRegionType)).ToElements();

                FilledRegionType FilledRegionSimilar = null;
                // Unlike the pattern lookup, this name match is case-sensitive.
                var regTypes = dRtypes.Cast<FilledRegionType>().Where(pattern => pattern.Name.Equals(fillRegionTypeNaam));
                if (regTypes.Count() == 0)
                {
                    // A new type is a duplicate of the first filled region type in the document,
                    // so settings not overwritten below come from that type. With no such type the
                    // result stays null. Duplicate runs before the optional transaction further
                    // down, so it needs the document to be modifiable already.
                    if (dRtypes.Count > 0)
                    {
                        FilledRegionSimilar = dRtypes.First() as FilledRegionType;
                    }
                    if (FilledRegionSimilar != null)
                    {
                        filledRegionType = FilledRegionSimilar.Duplicate(fillRegionTypeNaam) as FilledRegionType;
                        filledRegionType.Name = fillRegionTypeNaam;
                    }

                    if (filledRegionType != null)
                    {
                        if (fillPattern != null)
                        {
                            // Hatched types get the pattern, line weight 1 and the last layer's
                            // colour. Black is skipped, leaving the colour of the duplicated type,
                            // and failures in these setters are swallowed.
                            filledRegionType.ForegroundPatternId = fillPattern.Id;
                            int lw = 1;
                            try
                            {
                                filledRegionType.LineWeight = lw;
                            }
                            catch (Exception)
                            { }

                            try
                            {
                                if (lineColor.IsValid && lineColor != new Color(0, 0, 0))
                                {
                                    filledRegionType.ForegroundPatternColor = new Color(lineColor.Red, lineColor.Green, lineColor.Blue);
                                }
                            }
                            catch (Exception)
                            { }
                        }
                        else if (patternColor != null)
                        {
                            // A transaction is opened only if the document is not already
                            // modifiable, and it is committed at the end of this branch.
                            Autodesk.Revit.DB.Transaction trans2 = null;
                            if (!Doc.IsModifiable) { trans2 = new Autodesk.Revit.DB.Transaction(Doc); trans2.Start(); }
                            try
                            {
                                filledRegionType.ForegroundPatternColor = patternColor;
                            }
                            catch (Exception)
                            { }
                            string solidFillNaam = "Solid fill";
                            // Matches by substring, so any pattern whose name contains the text
                            // qualifies, and the first in collector order is taken.
                            var patterns = Patterns.Cast<FillPatternElement>().Where(pattern => pattern.Name.Contains(solidFillNaam));
                            FillPatternElement solidFill = null;
                            // Falls back to the first solid fill pattern in the document when none has
                            // "Solid fill" in its name.
                            if (patterns.Count() > 0) { solidFill = patterns.First(); } else { solidFill = Patterns.Cast<FillPatternElement>().FirstOrDefault(pattern => pattern.GetFillPattern() != null && pattern.GetFillPattern().IsSolidFill); }
                            // With no solid pattern at all, the duplicated type keeps its own
                            // foreground pattern.
                            if (solidFill != null)
                            {
                                filledRegionType.ForegroundPatternId = solidFill.Id;
                            }
                            if (trans2 != null) { trans2.Commit(); trans2 = null; }
                        }

                    }
                }
                else
                {
                    // An existing type with the name is returned as it is; its pattern and colour
                    // are not updated.
                    filledRegionType = regTypes.First();
                }
            }

            #endregion Fill Region Maken

            // Null when no type name was made or no type existed to duplicate.
            return filledRegionType;
        }
    }
}
