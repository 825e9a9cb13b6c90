/*
 * Turns imported object data into Revit families. MaakKolom builds a column or foundation pile
 * family, or, for a family already in the project, only updates its structural material.
 * MaakWandOpening builds a wall-hosted opening family with a nested 3D shape. Both make their
 * edits inside the shared transaction field, keep its status in the shared stat field, commit, and
 * return what SaveFamilyEnLaadFamilyInstance gives back. Material lookups go through
 * StructuralMateriaalVastLeggen, which keeps a static MateriaalIsGezet flag so a later call reuses
 * the material already on a symbol instead of the configured name.
 */
namespace RevitDBBImport {
    using DhBerichtenService;
    using DhGeometrie;
    using DhRevitAlgemeen;
    using ZenneZo;
    using DhRevitDBBCommon;
    using DhRevitDBBCommon.Family;
    using AlroVik;
    using System;
    using System.IO;
    using System.Linq;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.UI;
    using System.Windows.Forms;

    public partial class converteer {

        #region Import methoden
        #region Public methoden
        /// <summary>
        /// Maakt een kolom of funderingspaal family aan, of legt voor een bestaande family het materiaal vast.
        /// </summary>
        /// <param name="Rfa">Het eventueel aanwezige Revit object.</param>
        public FamilySymbol MaakKolom(FamilySymbol Rfa = null) {
            // The timer is disposed when the using block ends, so it also covers every early
            // return inside it.
            using (new PerfTimer("converteer.MaakKolom")) {
                FamilySymbol KolomRfa = Rfa;
                Document kolomDocument = null;
                // Three sources for the family document. In RFA mode without a symbol, the .rfa at
                // FileName is opened, and a missing file returns null. In RFA mode with a symbol,
                // that symbol's family is opened for editing. Otherwise a template document is
                // used.
                if (GebruikRfaBasis) {
                    if (KolomRfa == null) {
                        if (!File.Exists(FileName)) { return null; }
                        kolomDocument = ProjectDocument.Application.OpenDocumentFile(FileName);
                    } else {
                        kolomDocument = ProjectDocument.EditFamily(KolomRfa.Family);
                    }
                } else {
                    kolomDocument = GetTemplateEnLaadDocument("");
                }
                if (kolomDocument == null) { return null; }

                // Only template-based documents get geometry from the 3D model; an opened .rfa
                // keeps its own geometry.
                if (!GebruikRfaBasis) {
                    converteer3DGeometrieNaarKolom(kolomDocument);
                }
                // This holds for every newly built family: not RFA mode, or RFA mode without a
                // symbol. The else branch only handles an existing symbol in RFA mode.
                if (!GebruikRfaBasis || (GebruikRfaBasis && KolomRfa == null)) {
                    // Pile detection rests purely on the template name prefix, and drives both the
                    // transaction name and the pile symbol step below.
                    bool isFunderingspaal = (FamilySjabloonNaam.StartsWith("BCB Funderingspaal"));

                    string famtn = "BCB: Maak kolom";
                    if (isFunderingspaal) {
                        famtn = "BCB: Maak funderingspaal";
                    }
                    // The commit or rollback further down acts on this same shared field.
                    transaction = new Autodesk.Revit.DB.Transaction(kolomDocument);
                    stat = transaction.Start(famtn);
                    ZetOmschrijving(kolomDocument);
                    ZetMaterialBehaviour(kolomDocument);
                    BoundingBoxXYZ boundBoxXYZ = null;
                    VoegFlipControlsToe(boundBoxXYZ, kolomDocument);// Maakt nu gelijk voor alle nieuw gemaakte kolommen doorgeven van boundBoxXYZ als null
                    var isAlInProject = familybestaatinproject; //tbv koppeling parameters default true, regeneratie nodig zijn dan mislukken afmetingen
                    KoppelFamilyParameters(kolomDocument, isAlInProject);

                    if (isFunderingspaal) {
                        //        <enum value="1">gedraaid</enum>
                        //        <enum value="2">gelast</enum>
                        //        <enum value="3">geplempt</enum>
                        //        <enum value="4">gestort</enum>
                        //        <enum value="5">Geschroefd zonder toegang</enum>
                        //        <enum value="6">geschroefd met toegang</enum>
                        var uitvoering = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == "uitvoering");
                        // One-digit values are padded so they match two-character symbol type
                        // names: "5" becomes "05", while "12" is left as is.
                        if (uitvoering != null) {
                            string symboolnaam = uitvoering.Waarde.ToString();
                            if (symboolnaam.Length == 1) {
                                symboolnaam = "0" + symboolnaam; // 05 06
                            }
                            string familynaamGeplaatst = "Round Pile Symbols";
                            // Any template name containing "Vierkant" picks the square symbol
                            // family; every other pile uses the round one.
                            if (FamilySjabloonNaam.Contains("Vierkant")) {
                                familynaamGeplaatst = "Square Pile Symbols";
                            }
                            var familymgr = kolomDocument.FamilyManager;
                            FamilyParameter fpSymbolGeplaatst = null;
                            var paramnaam = "Symbool";
                            fpSymbolGeplaatst = familymgr.get_Parameter(paramnaam);
                            // The symbol can only be set through a parameter that stores an
                            // ElementId; otherwise this step is skipped without notice.
                            if (fpSymbolGeplaatst != null && fpSymbolGeplaatst.StorageType == StorageType.ElementId) {

                                FilteredElementCollector col1 = new FilteredElementCollector(kolomDocument);
                                FamilySymbol symgeplaatst = Utils.GetFamilySymbolByName(col1.OfClass(typeof(FamilySymbol)).ToElements(), familynaamGeplaatst, symboolnaam);
                                // The symbol is used only when its name is exactly the padded
                                // value; with no match, "Symbool" keeps its template value.
                                if (symgeplaatst != null && symgeplaatst.Name == symboolnaam) {
                                    try {
                                        familymgr.Set(fpSymbolGeplaatst, symgeplaatst.Id);
                                    } catch (System.Exception e) {
                                        var s = e.Message;
                                    }

                                }
                            }
                        }
                    }
                    // If the commit throws, the error is shown, the transaction is rolled back and
                    // disposed, and null is returned, so nothing is saved or loaded.
                    try {
                        if (transaction.HasStarted()) {
                            stat = transaction.Commit();
                        }
                    } catch (System.Exception ex) {
                        GeefExceptionDialoog(ex);
                        stat = transaction.RollBack();
                        transaction.Dispose();
                        return null;
                    }

                    // ElementMaterial is reset just before every newly built family is saved and
                    // loaded.
                    ElementMaterial = null;
                    KolomRfa = SaveFamilyEnLaadFamilyInstance(kolomDocument);
                } else if (KolomRfa != null) {
                    bool MateriaalGezet = false;
                    //Adoptie van bewerkt staal/prefab materiaal voor eerder gemaakte RFA kolom
                    var mat = StructuralMateriaalVastLeggen(ProjectDocument, KolomRfa, out MateriaalGezet);
                    // With no material found, the existing symbol is returned unchanged and its
                    // family is not opened.
                    if (mat != null) {
                        Document kolomdoc = null;
                        using (new PerfTimer("ProjectDocument.EditFamily")) {
                            kolomdoc = ProjectDocument.EditFamily(KolomRfa.Family);
                        }
                        if (kolomdoc != null) {
                            transaction = new Autodesk.Revit.DB.Transaction(kolomdoc);
                            stat = transaction.Start("BCB: Zet kolom eigenschappen");
                            string matnaam = string.Empty;
                            if (mat != null) {
                                matnaam = mat.Name;
                            }
                            // The material name serves as the behaviour text. A material named
                            // "Beton C30" contains "beton", so the family type becomes 2.
                            bool matopgezet = ZetMaterialBehaviour(kolomdoc, matnaam);
                            if (transaction.HasStarted()) {
                                // Commit only when ZetMaterialBehaviour really changed the value.
                                // An unchanged value rolls back and skips the save, leaving
                                // KolomRfa as it was.
                                if (matopgezet) {
                                    stat = transaction.Commit();
                                } else {
                                    stat = transaction.RollBack();
                                }

                            }
                            if (matopgezet) {
                                KolomRfa = SaveFamilyEnLaadFamilyInstance(kolomdoc);
                            }
                        }
                    }
                }
                // Null on a missing file, a missing document or a failed commit; otherwise the
                // newly loaded or the existing symbol.
                return KolomRfa;

            }
        }
        /// <summary>
        /// Hergebruik van koppeling kolom naar Project.
        /// </summary>
        /// <param name="famDocument">The fam document.</param>
        /// <param name="famSymbol">The fam symbol.</param>
        public FamilySymbol ControleerFamilyType(Document famDocument, FamilySymbol famSymbol, string famtypenaam = "") {
            FamilySymbol familytype = null;
            if (famSymbol != null && famSymbol.IsValidObject) {
                // && binds before ||. So this is true when the symbol name differs from
                // FamilyTypeNaam, or when famtypenaam and FamilyTypeNaam are both non-empty and
                // famtypenaam differs from the symbol name. Example: FamilyTypeNaam "K1", symbol
                // "K1", famtypenaam "" gives false, and the symbol is reused as is.
                if (famSymbol.Name != FamilyTypeNaam || (famtypenaam != famSymbol.Name) && (!string.IsNullOrEmpty(famtypenaam) && !string.IsNullOrEmpty(FamilyTypeNaam))) {
                    bool uniekenaam = true;
                    // A type of the same family already in the project is looked up. If it passes
                    // the same name test it is returned as is; if not, the rename still goes
                    // ahead.
                    familytype = GetFamilyType(ProjectDocument, famSymbol.Family);
                    if (familytype != null) {
                        uniekenaam = false;
                        if (familytype.Name != FamilyTypeNaam || (famtypenaam != familytype.Name) && (!string.IsNullOrEmpty(famtypenaam) && !string.IsNullOrEmpty(FamilyTypeNaam))) {
                            uniekenaam = true;
                        }
                    }
                    if (uniekenaam) {
                        // A non-empty result makes the renamed symbol the answer. An empty result
                        // leaves familytype as the looked-up type, which may be null.
                        if (HernoemFamilyType(famDocument, ref famSymbol, FamilyTypeNaam) != string.Empty) {
                            familytype = famSymbol;
                        }
                    }
                } else {
                    familytype = famSymbol;
                }
            }
            // Null when the symbol is null or no longer valid.
            return familytype;
        }

        /// <summary>
        /// Returns the structural material for a symbol and reports in MateriaalGezet whether the
        /// symbol's parameter holds it. A non-empty parameternaam reads that named parameter
        /// instead of the built-in structural material.
        /// </summary>
        public static Material StructuralMateriaalVastLeggen(Document doc, FamilySymbol famSymbol, out bool MateriaalGezet, string parameternaam = null) {
            MateriaalGezet = MateriaalIsGezet;
            // Reuse mode: the material already on the symbol is read and returned. No configured
            // name is used, nothing is written, and the static flag is not changed in this branch.
            if (MateriaalIsGezet) {
                if (doc != null && famSymbol != null) {
                    Parameter materiaalpar = null;
                    if (string.IsNullOrEmpty(parameternaam)) {
                        materiaalpar = famSymbol.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM); //StrucMatParamId
                    } else {
                        materiaalpar = famSymbol.get_Parameter(parameternaam);
                    }
                    if (materiaalpar != null && !materiaalpar.IsReadOnly) {
                        ElementId materiaalId = materiaalpar.AsElementId();
                        // Only a valid, positive id is accepted. Anything else falls through to
                        // MateriaalGezet false and a null result.
                        if (materiaalId != null && materiaalId != ElementId.InvalidElementId && Utils.GetIdValue(materiaalId) > 0) {
                            var materiaal = doc.GetElement(materiaalId) as Material;
                            MateriaalGezet = materiaal != null;
                            return materiaal;
                        }
                    }
                }
                MateriaalGezet = false;
                return null;
            }
            // Otherwise the material comes from StrucMaterialNaam. An empty name or unknown
            // material leaves mat null, so MateriaalGezet stays false and null is returned.
            var mname = StrucMaterialNaam;
            Material mat = null;
            if (!string.IsNullOrEmpty(mname)) {
                mat = Utils.GeefMateriaalMetNaam(doc, mname);
            }
            if (famSymbol != null && mat != null && mat.IsValidObject) {
                bool flag = false;
                ElementId matid = null;
                Parameter materiaalpar = null;
                if (string.IsNullOrEmpty(parameternaam)) {
                    materiaalpar = famSymbol.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM); //StrucMatParamId
                } else {
                    materiaalpar = famSymbol.get_Parameter(parameternaam);
                }
                if (materiaalpar != null && !materiaalpar.IsReadOnly) {
                    matid = materiaalpar.AsElementId();
                    // The parameter is only written when it differs, inside its own transaction on
                    // doc.
                    if (mat.Id != matid) {
                        using (var tx = new Transaction(doc, "BCB: Zet Structural Material")) {
                            var stat = tx.Start("BCB: Zet Structural Material");
                            try {
                                materiaalpar.Set(mat.Id);
                                matid = materiaalpar.AsElementId();
                                // The value is read back. The commit happens only if it now holds
                                // mat.Id; otherwise the write is rolled back.
                                if (matid == mat.Id) {
                                    flag = true;
                                }
                                if (stat == TransactionStatus.Started) {
                                    if (tx != null && tx.HasStarted()) {
                                        if (flag) {
                                            stat = tx.Commit();
                                        } else {
                                            stat = tx.RollBack();
                                        }
                                    }
                                }
                            } catch (System.Exception ex) {
                                if (stat == TransactionStatus.Started) {
                                    if (tx != null && tx.HasStarted()) {
                                        stat = tx.RollBack();
                                    }
                                }
                            }
                        }
                    }

                    // DhgMateriaal is updated whenever the parameter exists and is writable,
                    // whether or not the write succeeded.
                    if (DhgMateriaal != null) {
                        DhgMateriaal.Material = mat;
                        DhgMateriaal.MaterialId = mat.Id;
                    }
                }
                // True only when the parameter now holds mat.Id. A missing or read-only parameter
                // leaves matid null, which gives false.
                MateriaalGezet = matid == mat.Id;
            }
            // Only calls on the built-in structural material parameter update the static flag, and
            // so switch later calls into reuse mode.
            if (string.IsNullOrEmpty(parameternaam)) {
                MateriaalIsGezet = MateriaalGezet;
            }
            // mat is returned even when it could not be applied; callers must check
            // MateriaalGezet.
            return mat;
        }
        /// <summary>
        /// Sets the owner family's structural material type from a material text. It returns true
        /// only when the stored value was actually changed.
        /// </summary>
        public bool ZetMaterialBehaviour(Document famDocument, string materiaalbehaviour = "") {
            bool matopgezet = false;
            // With no text given, the "kenmerkende grondstof" property is used, falling back to
            // the property named "Naam"; if neither exists, the text stays empty.
            if (string.IsNullOrEmpty(materiaalbehaviour)) {
                var matbehav = BCBEigenschappen.Eigenschappen.Find(x => (x.OrgParameterNaamEx == "kenmerkende grondstof"));
                if (matbehav == null) {
                    matbehav = BCBEigenschappen.Eigenschappen.FirstOrDefault<EigenschapDh>(c => c.Naam == "Naam");
                }
                if (matbehav != null) {
                    materiaalbehaviour = matbehav.RevitWaarde.ToString();
                }
            }
            bool prefab = false;
            var prfb = BCBEigenschappen.Eigenschappen.Find(x => (x.OrgParameterNaamEx == "prefab"));
            if (prfb != null) {
                prefab = EigenschapDh.GeefLogischeWaarde(prfb.RevitWaarde.ToString());
            }
            // This check runs before lowering, so it is case-sensitive: "Beton" with a capital is
            // not prefixed here.
            if (prefab && materiaalbehaviour.Contains("beton") && !materiaalbehaviour.Contains("prefab")) {
                materiaalbehaviour = @"prefab " + materiaalbehaviour;
            }
            materiaalbehaviour = materiaalbehaviour.ToLower();
            if (!string.IsNullOrEmpty(materiaalbehaviour)) {
                // Only these four keywords lead to a change; any other text returns false without
                // touching the family.
                if (materiaalbehaviour.Contains("prefab") || materiaalbehaviour.Contains("beton") || materiaalbehaviour.Contains("staal") || materiaalbehaviour.Contains("hout")) {
                    var frambpar = famDocument.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_STRUCT_MATERIAL_TYPE);
                    if (frambpar != null && !frambpar.IsReadOnly) {
                        try {
                            int framb = frambpar.AsInteger();
                            int frambOrig = framb;
                            // The order decides: "prefab beton" maps to 5, not 2, and "staal hout"
                            // maps to 1.
                            if (materiaalbehaviour.Contains("prefab")) { framb = 5; }
                            else if (materiaalbehaviour.Contains("beton")) { framb = 2; }
                            else if (materiaalbehaviour.Contains("staal")) { framb = 1; }
                            else if (materiaalbehaviour.Contains("hout")) { framb = 3; }
                            if (framb != frambOrig) {
                                frambpar.Set(framb);
                            }
                            // A value that already matches returns false. In MaakKolom that means
                            // a rollback and no save.
                            matopgezet = framb != frambOrig;
                        } catch (System.Exception ex) {
                            var s = ex.Message;
                        }
                    }
                }
            }
            return matopgezet;
        }

        #endregion

        #region Private methoden
        public FamilySymbol MaakWandOpening() {
            FamilySymbol Rfa = null;
            using (new PerfTimer("converteer.MaakWandOpening")) {
                Document famDocument = GetTemplateEnLaadDocument("");
                FamilyInstance famInstance3D = null;
                // The current type name goes through ZetFamilyType, and the updated name is kept
                // in the local copy.
                var oorsFamilyTypeNaam = FamilyTypeNaam;
                transaction = new Autodesk.Revit.DB.Transaction(famDocument, FamilyNaam);
                stat = transaction.Start();

                //voorraamopening: TypeNaam == omschrijving == materiaalkeuze
                bool equal = false;
                oorsFamilyTypeNaam = ZetFamilyType(famDocument, out equal, false, oorsFamilyTypeNaam);
                ZetOmschrijving(famDocument);

                // Takes the first nested instance named "3Dvorm", ignoring case. Without one,
                // nothing is renamed and null is passed to Genereer3DGegevens.
                foreach (var parinstance in Utils.GetElementsOfType(famDocument, typeof(FamilyInstance))) {
                    if (parinstance.Name.Equals("3Dvorm", StringComparison.CurrentCultureIgnoreCase)) {
                        famInstance3D = (FamilyInstance)parinstance;
                        break;
                    }
                }
                if (famInstance3D != null) {
                    // A structured name is built only when FamilynameOpbouw describes this same
                    // family. It gets "_3D" appended to its description, a category code from the
                    // owner category, and wall hosting; otherwise the plain suffix "_3D" is used.
                    if (FamilynameOpbouw != null && FamilyNaam == FamilynameOpbouw.FamilyName) {
                        var fn3D = new FamilyNameOpbouw();
                        fn3D.CopyFrom(FamilynameOpbouw);
                        fn3D.Omschrijving = fn3D.Omschrijving + "_3D";
                        if (famDocument.OwnerFamily.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Doors))) {
                            fn3D.CategoryCode = "_DO";
                        } else if (famDocument.OwnerFamily.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Windows))) {
                            fn3D.CategoryCode = "_WIN";
                        } else if (famDocument.OwnerFamily.FamilyCategory.Name == "Generic Models") {
                            fn3D.CategoryCode = "_GM";
                        }
                        fn3D.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wall;
                        fn3D.HerbouwFamilyName(false, true);
                        var famnaam_3D = fn3D.FamilyName;
                        famInstance3D.Symbol.Family.Name = famnaam_3D;
                    } else {
                        famInstance3D.Symbol.Family.Name = FamilyNaam + "_3D";
                    }
                }

                // The first stage is committed, then the same transaction object is started again
                // for the category and parameter stage.
                if (transaction.HasStarted()) {
                    stat = transaction.Commit();
                }
                if (transaction == null) {
                    transaction = new Autodesk.Revit.DB.Transaction(famDocument, FamilyNaam);
                }
                if (!transaction.HasStarted()) {
                    stat = transaction.Start();
                }
                //Opzetten categorie
                ZetFamilyCategoryName(famDocument, CategoryName);

                #region familyparameters dagmaten kozijn                
                converteer.GatDefinitieInformatie ret = null;
                // Any exception while deriving the opening sizes or linking parameters is
                // shown to the user. The method then carries on with ret still null.
                try {
                    // Without a Bericht, ret stays null, and the family document is closed unsaved
                    // further down.
                    if (Bericht != null) {
                        double xyprofbreedte = 0;
                        double xyprofdikte = 0;
                        bool isXYdefbreedte;
                        EigenschapDh xyprofbreedteEd = null;
                        EigenschapDh xyprofdikteEd = null;
                        double xyrot;
                        isXYdefbreedte = GeefGatParameters(out xyprofbreedteEd, out xyprofdikteEd, out xyrot);
                        // Profile width and thickness are read only when GeefGatParameters reports
                        // an XY-defined width; otherwise both stay 0.
                        if (isXYdefbreedte) {
                            xyprofbreedteEd.GeefDoubleWaarde(xyprofbreedteEd.Waarde, out xyprofbreedte);
                            xyprofdikteEd.GeefDoubleWaarde(xyprofdikteEd.Waarde, out xyprofdikte);
                        }
                        double gatbreedte, gathoogte;
                        ret = GeefGatAfmeting(famDocument, xyprofbreedte, xyprofdikte, xyrot, isXYdefbreedte, out gatbreedte, out gathoogte, false);
                        // For dagmaathoogte, dagmaatlengte is tried first, and lengte only when
                        // that call returns false.
                        var dmtb = ControleerSjabloonParameter(famDocument, "dagmaathoogte", "dagmaatlengte", false);
                        if (!dmtb) {
                            var dmh = ControleerSjabloonParameter(famDocument, "dagmaathoogte", "lengte");
                        }
                        var dmth = GeefDimEigenschap("dagmaatbreedte");
                        if (dmth == null) {
                            var dmh = ControleerSjabloonParameter(famDocument, "dagmaatbreedte", "breedte");
                        }
                        // For dagmaathoogte, hoogte is only used when there is no dagmaathoogte
                        // property but a hoogte one exists.
                        dmth = GeefDimEigenschap("dagmaathoogte");
                        if (dmth == null && GeefDimEigenschap("hoogte") != null) {
                            ControleerSjabloonParameter(famDocument, "dagmaathoogte", "hoogte");
                        }
                        var omsch = Bericht.Omschrijving;
                        if (string.IsNullOrEmpty(omsch)) {
                            omsch = Bericht.Omschrijving;
                        }
                        IFCKlasse = Bericht.IFCKlasse;
                        KoppelFamilyParameters(Bericht.WUIDAlsString, this, famDocument, true, Bericht.Merk, omsch, true);
                    }
                } catch (System.Exception ex) {
                    GeefExceptionDialoog(ex);
                }

                #endregion familyparameters dagmaten kozijn
                // Commits the parameter stage. ret holds hoogte, oorsprong and dMin, which drive
                // the placement below.
                if (transaction.HasStarted()) {
                    stat = transaction.Commit();
                }
                Document chFamilyDocument = null;
                var levelHeight = 0.0;

                if (ret != null) {
                    var bbox3d = Bericht.Inhoud.Container.Model3D.BoundingBox;
                    // The opening's height becomes the level offset only when the model hangs
                    // mostly below z=0. Example: ZMin -2.0 and ZMax 0.5 give ret.hoogte; ZMin -0.2
                    // and ZMax 2.0 keep 0.
                    if ((bbox3d.ZMin < 0) && (Math.Abs(bbox3d.ZMin) > Math.Abs(bbox3d.ZMax))) {
                        levelHeight = ret.hoogte; //(tafelblad tot wand) ==> meet vanaf z-as op tafelbladhoogte naar beneden
                    }
                }
                XYZ OriginTransform = XYZ.Zero;
                // When the earlier block left ret null, no family is made and null is returned.
                if (ret == null) {
                    // The template document is closed without saving, so no family is created.
                    famDocument.Close(false);
                    return null;
                }
                // Only the x and y of the origin are converted with FToM; z is fixed at 0.
                var dorspnt = NaarXYZ(new DhGePunt(Utils.FToM(ret.oorsprong.x), Utils.FToM(ret.oorsprong.y), 0));

                // Example: origin Y 0.004 and dMin -0.15 give OriginTransform (0, 0.15,
                // levelHeight); origin Y 0.3 gives (0, -0.3, levelHeight).
                if (Math.Abs(dorspnt.Y) < 0.01 && ret.dMin < 0) {
                    OriginTransform = new Autodesk.Revit.DB.XYZ(0, -ret.dMin, levelHeight);
                } else {
                    OriginTransform = new Autodesk.Revit.DB.XYZ(0, -dorspnt.Y, levelHeight);
                }
                // -90 degrees is converted to radians and stored on IModelleer.X_Rotatie before
                // Genereer3DGegevens runs.
                var EWRot = -90.0;
                IModelleer.X_Rotatie = EWRot.DToR();
                // The position of the kozijn section in the list of sections is passed to the
                // geometry generation.
                var snede = Bericht.Inhoud.Container.Snedes.IndexOf(SnedeType.kozijn);

                chFamilyDocument = Genereer3DGegevens(famInstance3D, famDocument, BcbGeometrie, OriginTransform, snede);

                // The transaction is restarted when needed, and the generated child document is
                // closed without saving.
                if (!transaction.HasStarted()) {
                    stat = transaction.Start();
                }
                if (chFamilyDocument != null && chFamilyDocument.IsValidObject) {
                    chFamilyDocument.Close(false);
                }
                // A failed final commit shows the error, rolls back, disposes the transaction and
                // returns null without saving the family.
                try {
                    if (transaction.HasStarted()) {
                        stat = transaction.Commit();
                    }
                } catch (Exception ex) {
                    GeefExceptionDialoog(ex);
                    stat = transaction.RollBack();
                    transaction.Dispose();
                    return null;
                }

                // Saves the family and loads it into the project; the resulting symbol is the
                // return value.
                Rfa = SaveFamilyEnLaadFamilyInstance(famDocument);
            }
            return Rfa;
        }

        /// <summary>
        /// The getter normalises the backing field itself: empty becomes "BCB Kozijn.rft".
        /// </summary>
        public static string DefaultKozijnSjabloon {
            get {
                if (string.IsNullOrEmpty(m_DefaultKozijnSjabloon)) {
                    m_DefaultKozijnSjabloon = "BCB Kozijn.rft";
                } else if (string.IsNullOrEmpty(Path.GetExtension(m_DefaultKozijnSjabloon.ToLower()))) {
                    m_DefaultKozijnSjabloon += ".rft";
                }
                return m_DefaultKozijnSjabloon;
            }
            set {
                m_DefaultKozijnSjabloon = value;
            }
        }
        #endregion
        #endregion Import methoden

    }

}
