/*
 * Builds Revit floor, ceiling and wall types from a building-component layer package, draws a
 * large and a small symbol family, and sets up a converter from a placement message. MaakVloer,
 * MaakPlafond and MaakWand follow the same path. Each one fetches the layers and derives a
 * thickness-corrected type name. It returns an existing type of that name unless Forceer is set.
 * Otherwise it duplicates a template type inside a DBBTransaction, writes the compound structure,
 * blanks identity parameters and, for headless requests, saves the project under HeadlessGuid and
 * closes it. The constructor turns the message into stretch, free-draw and SOLRADEX flags before
 * VulConverteerVanuitBericht runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhRevitAlgemeen;
using ZenneZo;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Materialen;
using AlroVik;
using DhObject;
using TorleVel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SolbeDex;
using DhRevitDBBCommon.Family;
using System.IO;
using DhBerichtenService;
using DhRevitDBBCommon.OpbouwPakket;
using SharedParameters;
using BladOpbouw = DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw;

namespace RevitDBBImport
{
    public partial class converteer
    {
        #region Properties
        /// <summary>
        /// Static, so the value is shared by every converter instance rather than held per
        /// conversion.
        /// </summary>
        public static StructuurStandaard DefaultStructuur { get { return m_DefaultStructuur; } set { m_DefaultStructuur = value; } }
        public static OmschrijvingMerkType FamilyOmschrijvingMerkType { get { return m_FamilyOmschrijvingMerkType; } set { m_FamilyOmschrijvingMerkType = value; } }
        /// <summary>
        /// Prefix that falls back to "NLRS_" when FamilynameOpbouw is null or carries an empty NLRS
        /// value.
        /// </summary>
        public static string NLRS
        {
            get
            {
                string nlrs = "NLRS_";
                if (FamilynameOpbouw != null && !String.IsNullOrEmpty(FamilynameOpbouw.NLRS))
                    nlrs = FamilynameOpbouw.NLRS;
                return nlrs;
            }
        }
        public static FamilyNameOpbouw FamilynameOpbouw { get { return m_FamilynameOpbouw; } set { m_FamilynameOpbouw = value; } }
        public DhBerichtPlaatsingNaarRevit Bericht { get { return m_Bericht; } set { m_Bericht = value; } }
        /// <summary>
        /// These free-draw flags have private setters, so only this class can change them; the
        /// constructor below derives them from the placement message.
        /// </summary>
        public bool IsVrijTekenenMateriaal { get { return m_IsVrijtekenenMateriaal; } private set { m_IsVrijtekenenMateriaal = value; } }
        public bool IsVrijTekenenObject { get { return m_IsVrijTekenenObject; } private set { m_IsVrijTekenenObject = value; } }
        public bool IsVrijTekenenPresentatie { get { return m_IsVrijtekenenPresentatie; } private set { m_IsVrijtekenenPresentatie = value; } }
        public bool IsVrijTekenenMetDikte { get { return m_IsVrijtekenenMetDikte; } private set { m_IsVrijtekenenMetDikte = value; } }
        public bool VoorstelNieuweConversieFunctie { get { return m_VoorstelNieuweConversieFunctie; } set { m_VoorstelNieuweConversieFunctie = value; } }
        public String Wuid { get { return m_Wuid; } set { m_Wuid = value; } }
        public Boolean GenereerFamilyNaamOpnieuw { get { return m_GenereerFamilyNaamOpnieuw; } set { m_GenereerFamilyNaamOpnieuw = value; } }
        #endregion Properties
        /// <summary>
        /// Maak van een 2D-tekening een 2 temp symbolen
        /// </summary>
        /// <param name="famDocument">Het family document waarin het symbool aangemaakt moet worden.</param>
        /// <param name="symboolGroot">Het symbool</param>
        private bool MaakSymboolMetGrootEnKlein(double SchaalFactor, Document SymboolDoc, Document famDocument, FamilyInstance symboolGroot, FamilyInstance symboolKlein,
            out Family groot, out Family klein)
        {
            // When symboolGroot is null, the method returns true straight away with both out
            // families null, so a caller cannot tell "nothing to draw" from a successful load by
            // the return value alone.
            bool loadSuccess = true;
            groot = null;
            klein = null;
            if (symboolGroot == null)
                return loadSuccess;
            // The incoming SchaalFactor argument is discarded: the scale always starts from 4 and
            // goes through GetSymboolSchaal and a division by 10, so if GetSymboolSchaal returned
            // 4 unchanged, the large symbol would be drawn at 0.4.
            SchaalFactor = 4;
            SchaalFactor = GetSymboolSchaal(SchaalFactor);
            // hier is Revit iets vreemds met factor 10 groter voor symbooldetailitem dan 3d shapes.
            SchaalFactor = SchaalFactor / 10;

            using (var perfTimer = new PerfTimer("FamDoc.EditFamily"))
            {
                // The shared transaction field is committed before EditFamily, which Revit refuses
                // while the host document has an open transaction; stat keeps this status, so if
                // no family document opens, the small-symbol check below tests this commit.
                stat = transaction.Commit();
                SymboolDoc = famDocument.EditFamily(symboolGroot.Symbol.Family);
            }
            if (SymboolDoc != null)
            {
                // From here the transaction field refers to the family document, not to
                // famDocument.
                transaction = new Transaction(SymboolDoc, "BCB: Teken symbool groot");
                stat = transaction.Start();
                TekenDetailElementen(SymboolDoc, null, 0, SchaalFactor);
                stat = transaction.Commit();
                ConversieFout();

                using (var perfTimer = new PerfTimer("SymboolDoc.LoadFamily"))
                {
                    // Edits reach famDocument only through this reload; converteerLoadOptions
                    // decides how an already loaded family of the same name is handled.
                    groot = SymboolDoc.LoadFamily(famDocument, converteerLoadOptions());
                }
                // The family document is closed without saving, and loadSuccess takes the result
                // of this close.
                loadSuccess = SymboolDoc.Close(false);
            }
            // The small symbol is drawn only when the last commit succeeded and the small
            // instance's family can be opened for editing.
            if ((stat == TransactionStatus.Committed) &&
                symboolKlein != null && symboolKlein.Symbol.Family.IsEditable)
            {
                // Halves the drawing scale, e.g. 0.4 becomes 0.2; the DWG import path below uses
                // this 0.5 factor directly instead of SchaalFactor.
                var factor = 0.5;
                SchaalFactor = SchaalFactor * factor;

                using (var perfTimer = new PerfTimer("FamDoc.EditFamily"))
                {
                    SymboolDoc = famDocument.EditFamily(symboolKlein.Symbol.Family);
                }
                if (SymboolDoc != null)
                {
                    transaction = new Transaction(SymboolDoc, "BCB: Teken symbool klein");
                    stat = transaction.Start();
                    // With no DWG conversion, no DWG path or a missing DWG file, the small symbol
                    // is drawn from the same detail elements as the large one, only at half scale.
                    if ((DhRvMaterialen.DhgToDwgConversie == null) ||
                        (String.IsNullOrEmpty(DhRvMaterialen.DhgToDwgConversie.DwgPad)) ||
                        (!File.Exists(DhRvMaterialen.DhgToDwgConversie.DwgPad)))
                    {
                        //bovenstaande is alleen als men de 2d autocad tekening bewerkt is en opgeslagen.
                        // pak tekening uit OpvullingVolledig
                        TekenDetailElementen(SymboolDoc, null, 0, SchaalFactor);
                    }
                    else
                    {
                        // pak tekening uit *.dwg
                        XYZ basisPt = null;
                        String pad = DhRvMaterialen.DhgToDwgConversie.DwgPad;
                        if (String.IsNullOrEmpty(pad) || !File.Exists(pad))
                            pad = DhRvMaterialen.DhgToDwgConversie.DxfPad;
                        // When the path holds the lines marker just before its extension, that
                        // lines file is imported first with its group kept; removing the marker
                        // then yields the main drawing path, e.g. "plan" + marker + ".dwg" becomes
                        // "plan.dwg".
                        if (!String.IsNullOrEmpty(pad) &&
                            pad.Contains(DhDhgToDwgConversie.FileNameAanvullingLines + "."))
                        {
                            var padDwg = pad;
                            if ((!String.IsNullOrEmpty(padDwg)) && (File.Exists(padDwg)))
                                DhRvMaterialen.importeerAutoCADTekening(SymboolDoc, padDwg,
                                    factor, basisPt, false);
                            pad = pad.Replace(DhDhgToDwgConversie.FileNameAanvullingLines, "");
                        }
                        // The main drawing is imported with its group deleted, unlike the lines
                        // file above.
                        bool deleteGroup = true;
                        if (!String.IsNullOrEmpty(pad) && File.Exists(pad))
                            DhRvMaterialen.importeerAutoCADTekening(SymboolDoc, pad, factor, basisPt, deleteGroup);
                    }
                    stat = transaction.Commit();
                    ConversieFout();

                    using (var perfTimer = new PerfTimer("SymboolDoc.LoadFamily"))
                    {
                        klein = SymboolDoc.LoadFamily(famDocument, converteerLoadOptions());
                    }
                    // loadSuccess is overwritten here, so when both symbols are made the return
                    // value reflects only the small family's close.
                    loadSuccess = SymboolDoc.Close(false);
                }
            }
            return loadSuccess;
        }  // end MaakSymboolMetGrootEnKlein

        public FloorType MaakVloer(out List<BladOpbouw> vloerOpbouwLagen)
        {
            // The out list is always non-null, even on the early return for family documents.
            vloerOpbouwLagen = new List<BladOpbouw>();
            var familyNaam = FamilyNaam;
            // Floor types exist only in projects, so family documents get null and an empty layer
            // list.
            if (isFamilyDocument())
                return null;
            geefOpbouwVloerPakket(vloerOpbouwLagen);
            var nieuweFamilyNaamZonderDikte = familyNaam;
            // The corrected name is both the lookup key for an existing type and the name given to
            // a new duplicate.
            nieuweFamilyNaamZonderDikte = GeefFamilyNaamGecorrigeerdeDikte(vloerOpbouwLagen, nieuweFamilyNaamZonderDikte);
            
            var FT = ZenneZo.ElementMetLagen.findFloorType(ProjectDocument, nieuweFamilyNaamZonderDikte);
            FloorType FT2 = null;
            var instantieBestaat = (FT != null);
            // An existing type is returned untouched unless Forceer is set; with Forceer it
            // becomes the target that is rebuilt in place.
            if (instantieBestaat)
            {
                if (!Forceer)
                    return FT;
                FT2 = FT;
            }
            else
                FT2 = ZenneZo.ElementMetLagen.firstFloorType(ProjectDocument, false);
            
            FloorType FloorType = null;
            var TotaleDikte = 0.0;
            if (vloerOpbouwLagen != null)
                foreach (var opbouwLaag in vloerOpbouwLagen)
                {
                    // Membrane layers thinner than 1 get thickness 0; thicker ones are
                    // reclassified as Finish2 and keep their thickness, e.g. 0.5 becomes 0 and 3
                    // stays 3 as Finish2. The changes stay in the list returned to the caller.
                    if (opbouwLaag.functieIndex == MaterialFunctionAssignment.Membrane)
                    {
                        if (opbouwLaag.dikte < 1)  // dikte kleiner dan 1 mm
                            //waterdicht membraan...
                            opbouwLaag.dikte = 0;
                        else
                            opbouwLaag.functieIndex = MaterialFunctionAssignment.Finish2;
                    }
                    TotaleDikte += opbouwLaag.dikte;
                }
            // The type is only built or rebuilt when the summed thickness exceeds 0.2; otherwise
            // FloorType stays null and null is returned, even when an existing type was found
            // under Forceer.
            if (TotaleDikte > 0.2)    // klinkerlaag is maximaal 20mm
            {
                DBBTransaction.Create(ProjectDocument, "BCB: Maak vloertype");
                // If the transaction cannot start, null is returned before anything is duplicated.
                if (!DBBTransaction.Start(""))
                    return null;
                // A failing Duplicate is swallowed; FloorType then stays null, so the structure
                // and parameter steps are skipped and null is returned.
                try
                {
                    if (!instantieBestaat)
                        FloorType = FT2.Duplicate(nieuweFamilyNaamZonderDikte) as FloorType;
                    else
                        FloorType = FT2;
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                }
                if (FloorType != null)
                {
                    var CS = FloorType.GetCompoundStructure();
                    // CS is null bij wandsystemen !!!!
                    if (CS == null) return null;
                    try
                    {
                        // The revit_schil and revit_core property values from the BCB data steer
                        // how GeefOpbouwLagenPakket rewrites CS, which it receives by reference.
                        var schil = geefEigenschapUitBCB("revit_schil");
                        var core = geefEigenschapUitBCB("revit_core");
                        DhRvOpbouwPakketToRevit.GeefOpbouwLagenPakket(ProjectDocument, BcbGeometrie, vloerOpbouwLagen, ref CS, schil, core, BCBGrondstoffenEigenschappen, IsHeadlessVerzoek);
                        FloorType.SetCompoundStructure(CS);
                    }
                    catch (Exception e)
                    {
                        TaakDialoogTonen("Fout", e.ToString(), "");
                    }

                    // Manufacturer, model, type mark and Description are cleared so a duplicate
                    // does not keep the template type's values.
                    var p1 = FloorType.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                    if (p1 != null)
                        p1.Set("");
                    p1 = FloorType.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                    if (p1 != null)
                        p1.Set("");
                    p1 = FloorType.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                    if (p1 != null)
                        p1.Set("");
                    p1 = FloorType.LookupParameter("Description");
                    if (p1 != null) p1.Set("");
                    // Parameter coupling runs inside the same transaction, before the commit.
                    KoppelFloorParameters(ProjectDocument, FloorType);
                    DBBTransaction.Commit();
                    // Headless example: FileName "D:\p\a.rfa" becomes "D:\p\a.rvt"; the project is
                    // saved as "D:\p\" + HeadlessGuid + ".rvt" and a "D:\p\" + HeadlessGuid +
                    // ".txt" file holding "D:\p\a.rvt" is written next to it, then the project
                    // closes.
                    if (IsHeadlessVerzoek)
                    {
                        FileName = FileName.Replace(".rfa", ".rvt");
                        ProjectDocument.SaveAs(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf(".")));
                        File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt", FileName);
                        ProjectDocument.Close(false);
                    }
                }
            }
            // Runs on every path that reaches it, including when no transaction was started
            // because the layers were too thin.
            DBBTransaction.Commit();
            return FloorType;
        }
        /// <summary>
        /// Same flow as MaakVloer, applied to ceiling types: same membrane rule, same 0.2
        /// threshold, same swallowed Duplicate failure and same headless save.
        /// </summary>
        public CeilingType MaakPlafond(out List<BladOpbouw> plafondOpbouwLagen)
        {
            plafondOpbouwLagen = new List<BladOpbouw>();
            var familyNaam = FamilyNaam;
            if (isFamilyDocument())
                return null;
            geefOpbouwPlafondPakket(plafondOpbouwLagen);
            var nieuweFamilyNaamZonderDikte = familyNaam;
            nieuweFamilyNaamZonderDikte = GeefFamilyNaamGecorrigeerdeDikte(plafondOpbouwLagen, nieuweFamilyNaamZonderDikte);
            
            var CT = ZenneZo.ElementMetLagen.findCeilingType(ProjectDocument, nieuweFamilyNaamZonderDikte);
            CeilingType CT2 = null;
            var instantieBestaat = (CT != null);
            if (instantieBestaat)
            {
                if (!Forceer)
                    return CT;
                CT2 = CT;
            }
            else
                CT2 = ZenneZo.ElementMetLagen.firstCeilingType(ProjectDocument, false);
            CeilingType CeilingType = null;
            var TotaleDikte = 0.0;
            if (plafondOpbouwLagen != null)
                foreach (var opbouwLaag in plafondOpbouwLagen)
                {
                    // Same membrane rule as for floors: under 1 becomes zero thickness, otherwise
                    // the layer becomes Finish2.
                    if (opbouwLaag.functieIndex == MaterialFunctionAssignment.Membrane)
                    {
                        if (opbouwLaag.dikte < 1)  // dikte kleiner dan 1 mm
                            //waterdicht membraan...
                            opbouwLaag.dikte = 0;
                        else
                            opbouwLaag.functieIndex = MaterialFunctionAssignment.Finish2;
                    }
                    TotaleDikte += opbouwLaag.dikte;
                }
            // With a total of 0.2 or less, no ceiling type is built and null is returned.
            if (TotaleDikte > 0.2)    // klinkerlaag is maximaal 20mm
            {
                DBBTransaction.Create(ProjectDocument, "BCB: Maak plafondtype");
                if (!DBBTransaction.Start(""))
                    return null;
                try
                {
                    if (!instantieBestaat)
                        CeilingType = CT2.Duplicate(nieuweFamilyNaamZonderDikte) as CeilingType;
                    else
                        CeilingType = CT2;
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                }
                if (CeilingType != null)
                {
                    var CS = CeilingType.GetCompoundStructure();
                    // CS is null bij wandsystemen !!!!
                    if (CS == null) return null;
                    try
                    {
                        var schil = geefEigenschapUitBCB("revit_schil");
                        var core = geefEigenschapUitBCB("revit_core");
                        DhRvOpbouwPakketToRevit.GeefOpbouwLagenPakket(ProjectDocument, BcbGeometrie, plafondOpbouwLagen, ref CS, schil, core, BCBGrondstoffenEigenschappen, IsHeadlessVerzoek);
                        CeilingType.SetCompoundStructure(CS);
                    }
                    catch (Exception e)
                    {
                        // A failing layer build is only reported; parameter blanking and commit
                        // still follow.
                        TaakDialoogTonen("Fout", e.ToString(), "");
                    }

                    var p1 = CeilingType.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                    if (p1 != null)
                        p1.Set("");
                    p1 = CeilingType.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                    if (p1 != null)
                        p1.Set("");
                    p1 = CeilingType.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                    if (p1 != null)
                        p1.Set("");
                    p1 = CeilingType.LookupParameter("Description");
                    if (p1 != null) p1.Set("");
                    // Couples the ceiling parameters before the commit, in the same transaction.
                    KoppelCeilingParameters(ProjectDocument, CeilingType);
                    DBBTransaction.Commit();
                    // Headless requests save under HeadlessGuid with a matching .txt file holding
                    // the project path, then close the project, exactly as for floors.
                    if (IsHeadlessVerzoek)
                    {
                        FileName = FileName.Replace(".rfa", ".rvt");
                        ProjectDocument.SaveAs(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf(".")));
                        File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt", FileName);
                        ProjectDocument.Close(false);
                    }
                }
            }
            DBBTransaction.Commit();
            return CeilingType;
        }
        /// <summary>
        /// Wall version of the same flow. It reuses an open transaction if there is one, gives no
        /// wall type the structure when Duplicate fails, and retries the layers with a core string
        /// built from the layer count when the BCB core is rejected.
        /// </summary>
        public WallType MaakWand(out List<BladOpbouw> wandOpbouwLagen)
        {
            wandOpbouwLagen = new List<BladOpbouw>();
            var familyNaam = FamilyNaam;
            if (isFamilyDocument())
                return null;
            geefOpbouwWandPakket(wandOpbouwLagen);
            var nieuweFamilyNaamZonderDikte = familyNaam;
            nieuweFamilyNaamZonderDikte = GeefFamilyNaamGecorrigeerdeDikte(wandOpbouwLagen, nieuweFamilyNaamZonderDikte);
            var bestaat = false;
            
            var WT = FindWallType(ProjectDocument, nieuweFamilyNaamZonderDikte);
            WallType wallType2 = null;
            // Assignment inside the condition: bestaat records whether a wall type of the
            // corrected name was found.
            if (bestaat = WT != null)
            {
                if (!Forceer)
                    return WT;
                wallType2 = WT;
            }
            else
                wallType2 = FirstWallType(ProjectDocument);
            WallType wallType = null;
            var totaleDikte = 0.0;
            if (wandOpbouwLagen != null)
                foreach (var opbouwLaag in wandOpbouwLagen)
                {
                    // IsMembrane may mark a layer as membrane first, so it then falls under the
                    // same under-1 and Finish2 rule as the other membrane layers.
                    if (DhRvOpbouwPakketToRevit.IsMembrane(opbouwLaag.functieIndex, opbouwLaag.dikte))
                    {
                        //waterdicht membraan...
                        opbouwLaag.functieIndex = MaterialFunctionAssignment.Membrane;
                    }
                    if (opbouwLaag.functieIndex == MaterialFunctionAssignment.Membrane)
                    {
                        if (opbouwLaag.dikte < 1)  // dikte kleiner dan 1 mm
                            opbouwLaag.dikte = 0;
                        else
                            opbouwLaag.functieIndex = MaterialFunctionAssignment.Finish2;
                    }
                    totaleDikte += opbouwLaag.dikte;
                }
            if (totaleDikte > 0.2)    // klinkerlaag is maximaal 20mm
            {
                // A new transaction is created only when the document is not already modifiable;
                // otherwise an open transaction is detected and reused.
                if (!ProjectDocument.IsModifiable)
                    DBBTransaction.Create(ProjectDocument, "BCB: Maak wandtype");
                var transactionOpen = DBBTransaction.HasStarted();
                if (!transactionOpen)
                   transactionOpen = DBBTransaction.Start("");               
                // If no transaction is open, the existing type found by name, or null, is returned
                // unchanged.
                if (!transactionOpen)
                   return WT;
                try
                {
                    if (!bestaat)
                        wallType = wallType2.Duplicate(nieuweFamilyNaamZonderDikte) as WallType;
                    else
                        wallType = wallType2;
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                }
                if (wallType != null)
                {
                    var CS = wallType.GetCompoundStructure();
                    // CS is null bij wandsystemen !!!!
                    if (CS == null) return null;
                    try
                    {
                        var schil = geefEigenschapUitBCB("revit_schil");
                        var core = geefEigenschapUitBCB("revit_core");
                        var archiCore = string.Empty;
                        // Without a BCB core value, the generated core string is used directly;
                        // with one, the generated string is kept as archiCore for a second
                        // attempt.
                        if (String.IsNullOrEmpty(core))
                            core = MakeKernStringUitNiets(wandOpbouwLagen);
                        else
                             archiCore = MakeKernStringUitNiets(wandOpbouwLagen);

                        var ok1 = false;

                        // A false result from the layer build ends the method with null before the
                        // structure is applied.
                        if (!DhRvOpbouwPakketToRevit.GeefOpbouwLagenPakket(ProjectDocument, BcbGeometrie, wandOpbouwLagen, ref CS, schil, core, BCBGrondstoffenEigenschappen, IsHeadlessVerzoek))
                            return null;                        
                        try
                        {
                            wallType.SetCompoundStructure(CS);
                            ok1 = true;
                        }
                        catch (Exception e1) 
                        {
                            ok1 = false;
                            if (core == archiCore || string.IsNullOrEmpty(archiCore))
                                throw;
                        }
                        // Second attempt: the layers are rebuilt with the core string derived from
                        // the layer count, then applied again; a failure here also goes to the
                        // outer catch.
                        if (!ok1 && core != archiCore && !string.IsNullOrEmpty(archiCore))
                        {
                            if (!DhRvOpbouwPakketToRevit.GeefOpbouwLagenPakket(ProjectDocument, BcbGeometrie, wandOpbouwLagen, ref CS, schil, archiCore, BCBGrondstoffenEigenschappen, IsHeadlessVerzoek))
                                return null;
                            wallType.SetCompoundStructure(CS);
                        }
                    }
                    catch (Exception ex)
                    {
                        var msg = ex.Message;
                        TaakDialoogTonen("Laag opbouw fout", "Er is een fout opgetreden bij het aanmaken van de opbouw. Kies een andere samenstelling.", "");
                        return null;
                    }

                    var p1 = wallType.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                    // Unlike floors and ceilings, each parameter is written only when it exists
                    // and is writable.
                    if (p1 != null && !p1.IsReadOnly)
                        p1.Set("");
                    p1 = wallType.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                    if (p1 != null && !p1.IsReadOnly)
                        p1.Set("");
                    p1 = wallType.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                    if (p1 != null && !p1.IsReadOnly)
                        p1.Set("");
                    p1 = wallType.LookupParameter("Description");
                    // Description is set to Omschrijving instead of being cleared.
                    if (p1 != null && !p1.IsReadOnly)
                        p1.Set(Omschrijving);
                    p1 = wallType.LookupParameter("Function");
                    if (p1 != null && !p1.IsReadOnly && !String.IsNullOrEmpty(NlSfbCode))
                    {
                        // NlSfbCode is shortened to its first two characters in place, so the
                        // property keeps the shortened value after this call.
                        if (NlSfbCode.Length > 2)
                            NlSfbCode = NlSfbCode.Remove(2);
                        int i;
                        int.TryParse(NlSfbCode, out i);
                        // Function becomes 1 for code 21 and 0 otherwise: "21.12" gives 1, "22"
                        // gives 0, and a non-numeric code parses to 0.
                        var intNlsfb = i == 21 ? 1 : 0;
                        p1.Set(intNlsfb);
                    }

                    KoppelWallParameters(ProjectDocument, wallType);
                    DBBTransaction.Commit();
                    if (IsHeadlessVerzoek)
                    {
                        FileName = FileName.Replace(".rfa", ".rvt");
                        ProjectDocument.SaveAs(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf(".")));
                        File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt", FileName);
                        ProjectDocument.Close(false);
                    }
                }
            }
            DBBTransaction.Commit();
            // When nothing was built, for example when the layers total 0.2 or less under Forceer,
            // the existing type found by name is still returned.
            if (wallType == null && bestaat && WT != null)
                wallType = WT;
            return wallType;
        }

        /// <summary>
        /// Builds a core pattern from the layer count: "x", then Count-2 dashes, then a closing "x"
        /// when Count is above 2. Counts 0, 1 and 2 give "x", 3 gives "x-x" and 5 gives "x---x".
        /// </summary>
        public string MakeKernStringUitNiets(List<BladOpbouw> wandOpbouwLagen)
        {
            string s = string.Empty;
            s = "x";
            for (int i = 1; i < wandOpbouwLagen.Count - 1; i++)
                s += "-";
            if (wandOpbouwLagen.Count > 2)
                s += "x";
            return s;
        }
        /// <summary>
        /// Returns the first Basic wall type whose name matches, ignoring case, or null when none
        /// matches.
        /// </summary>
        public WallType FindWallType(Document doc, String WallTypeName)
        {
            List<Element> wallTypes;
            ZenneZo.RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType wallType in wallTypes)
            {
                if (wallType.Kind == WallKind.Basic
                 && (wallType.Name.Equals(WallTypeName, System.StringComparison.OrdinalIgnoreCase)))
                    return wallType;
            }
            return null;

        }
        /// <summary>
        /// Returns the first Basic wall type in the order getWallTypes supplies, or null if there
        /// is none.
        /// </summary>
        public WallType FirstWallType(Document doc)
        {
            List<Element> wallTypes = null;
            ZenneZo.RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType wallType in wallTypes)
            {
                if (wallType.Kind == WallKind.Basic)
                    return wallType;
            }
            return null;

        }
        /// <summary>
        /// Reads the placement message: family name, stretchability, the three free-draw flags and
        /// the SOLRADEX call type.
        /// </summary>
        public converteer(Document doc, String famName, DhBerichtPlaatsingNaarRevit RevitBericht)
        {
            // Resets the per-conversion state; the free-draw flags start false and are only raised
            // by the checks below.
            m_FamilyNaam = famName;
            ProjectDocument = doc;
            LoggingVoorWoonConnect = false;
            m_GebruikRfaBasis = false;
            ToonDialoogVariantPlaatsingen = true;
            DialoogVariantPlaatsingenUitsluiten = false;
            m_CurrentRfaParametersData = null;
            m_CurrentRfaData = null;
            m_FamilyParametersReadOnly = RevitBericht.FamilyParametersReadOnly;
            m_IsRekbaarInEenRichting = false;
            m_IsVrijtekenenMateriaal = false;
            m_IsVrijtekenenPresentatie = false;
            m_IsVrijTekenenObject = false;
            m_IsVrijtekenenMetDikte = false;
            DhGeRichtingen vrijheid = null;
            // Messages from the AutoCAD add-in mark this as a SOLRADEX call; for other senders the
            // BCB properties are cleared.
            if (RevitBericht.Afzender == ePostAdres.AutocadAddInApplicatie)
                SOLRADEXAanroep = true;
            if (!SOLRADEXAanroep)
                BCBEigenschappen = null;
            if (RevitBericht != null && RevitBericht.Inhoud != null && RevitBericht.Inhoud.Container != null)
            {
                vrijheid = RevitBericht.Inhoud.Container.GeefVrijheidsRichtingen();
                // Any free direction makes the element stretchable in one direction.
                m_IsRekbaarInEenRichting = (vrijheid != null && vrijheid.Count > 0);
                // More than four free directions only make the element a free-draw candidate; it
                // is confirmed by IFC class, keynote or the generic-placement test below.
                var vrijTekenen = (vrijheid != null && vrijheid.Count > 4);
                if (vrijTekenen)
                {
                    vrijTekenen = RevitBericht.IFCKlasse == "IFCBUILDINGELEMENTPROXY"
                                  || RevitBericht.KeyNote.StartsWith("vrij tekenen");
                    
                    // A generic conversion placing a plain element without a system parameter
                    // string or RFA data also counts as free drawing and additionally sets
                    // IsVrijTekenenObject.
                    if (!vrijTekenen && ConversieFunctie == DhRvTemplateFunctionData.ConverteerFunctie.Generiek
                        && RevitBericht.PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsElement
                        && String.IsNullOrEmpty(RevitBericht.RevitSysteemParamModelStr)
                        && RevitBericht.RfaData == null)
                    {
                        vrijTekenen = true;
                        IsVrijTekenenObject = true;
                    }
                    if (vrijTekenen)
                    {
                        m_IsVrijtekenenMateriaal = true;
                        RevitBericht.IsVrijTekenen = true;
                    }
                }
                // When the free directions do not make the element stretchable, the BCB property
                // "plaatsoptie SOLRADEX lijnvormig" can still do so.
                if (!IsRekbaarInEenRichting)
                    m_IsRekbaarInEenRichting = EigenschapDh.GeefLogischeWaarde(geefEigenschapUitBCB("plaatsoptie SOLRADEX lijnvormig"));  // registratie in db sinds versie 2012.1
                // Gaan we lijnvormig plaatsen onder SOLRADEX ?
                string[] elementenVast ={ "raatligger", "zonnerooster", "zonwering" };
                String omschrijving = RevitBericht.Omschrijving.ToLower(); // 'R'atligger, 'Z'onnerooster en 'Z'onwering moeten vast in SOLRADEX
                // A description containing any of these words forces a fixed SOLRADEX shape and
                // cancels stretching, which takes precedence over the linear call type below.
                foreach (String el in elementenVast)
                {
                    if (omschrijving.Contains(el))
                    {
                        m_IsRekbaarInEenRichting = false;
                        SOLRADEXAanroepType = eSOLRADEXAanroep.SOLRADEXVormVast;
                        break;
                    }
                }
                // When no word matched and the element is stretchable, the call type is linear;
                // otherwise SOLRADEXAanroepType keeps its earlier value.
                if (IsRekbaarInEenRichting)
                    SOLRADEXAanroepType = eSOLRADEXAanroep.SOLRADEXLijnvormig;
            }
            m_VoorstelNieuweConversieFunctie = false;
            // Runs after the flags above; the next block reads GebruikRfaBasis only after this
            // call, so it sees the value this call leaves.
            VulConverteerVanuitBericht(RevitBericht);

            if (!GebruikRfaBasis && RevitBericht != null && RevitBericht.Inhoud != null && RevitBericht.Inhoud.Container != null)
            {
                // Free drawing with thickness needs more than two free directions, plus one of two
                // confirmations.
                bool vrijTekenenMetDikte = (vrijheid != null && vrijheid.Count > 2);
                if (vrijTekenenMetDikte)
                {
                    // First confirmation: proxy IFC class with the keynote exactly "vrij tekenen
                    // met dikte".
                    vrijTekenenMetDikte = RevitBericht.IFCKlasse == "IFCBUILDINGELEMENTPROXY" && RevitBericht.KeyNote == "vrij tekenen met dikte";
                    
                    if (!vrijTekenenMetDikte)
                    {
                        // Second confirmation: an Abstract brand in a generic model category that
                        // has a "dikte" dimension property.
                        vrijTekenenMetDikte = (RevitBericht.Merk == "Abstract" && RevitBericht.RevitCategory.ToUpper().StartsWith("GENERIC MODEL"));  // SOLRADEX Tool
                        if (vrijTekenenMetDikte)
                        {
                            vrijTekenenMetDikte = (GeefDimEigenschap("dikte", null) != null);
                            // When Soort names a linear placement found at level 1 or 2, that
                            // replacement takes over and free drawing with thickness is cancelled.
                            if (vrijTekenenMetDikte && !String.IsNullOrEmpty(RevitBericht.Soort))
                            {
                                // De colonne Soort bevat een vervang naam ?
                                String idConLogon;
                                String vervangNaam = GeefLijnvormigePlaatsing(RevitBericht.Soort, 1, out idConLogon);
                                if (String.IsNullOrEmpty(vervangNaam))
                                    vervangNaam = GeefLijnvormigePlaatsing(RevitBericht.Soort, 2, out idConLogon);
                                if (!String.IsNullOrEmpty(vervangNaam))
                                    vrijTekenenMetDikte = false;
                            }
                        }
                    }
                    if (vrijTekenenMetDikte)
                        m_IsVrijtekenenMetDikte = true;
                }
            }
        }
    }
}
