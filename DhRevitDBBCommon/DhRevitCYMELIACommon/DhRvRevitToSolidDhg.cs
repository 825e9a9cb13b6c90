/*
 * Converts the solid forms of a Revit family document, and of the families nested in it, into DhGe
 * geometry concepts and adds them to a DhGeGeometrie. ExportToGeometrie copies family parameters
 * into the model info, stores the segmentation precision and the document's connector elements in
 * fields, exports the top-level forms, and then walks nested instances through
 * VerwerkNestedFamilies and ExportFamilyInstance, each level composing its placement with the
 * parent transform. ExportDocument sorts a document's forms by detail level, turns each through
 * CreateConcept into a primitive, groups the results per material and detail level into massive
 * elements, and attaches drawing styles loaded by LeesTekenStijl. Error text accumulates in a
 * string passed by reference, while the boolean result tells whether the walk may continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenneZo;
using Autodesk.Revit.DB;
using DhGeometrie;
using DhRevitDBBCommon.Materialen;
using System.IO;
using DhAfbeeldstijl;
using DhDocument;
using LorsaLin;
using DhAppDhInfoLos;
using SolbeDex;
using Autodesk.Revit.UI;

namespace DhRevitDBBCommon
{
    /// <summary>
    /// Keeps per-export state in its fields, so one instance should serve one ExportToGeometrie
    /// run. The second ExportDocument overload copies that state into throwaway instances for each
    /// concept it builds.
    /// </summary>
    public class DhRvRevitToSolidDhg
    {
        #region Constructor & destructor

        /// <summary>
        /// When true, forms with neither a category nor a subcategory are skipped by the first
        /// ExportDocument overload and by CreateConcept. It defaults to false, and the throwaway
        /// instances created in the second ExportDocument overload never set it.
        /// </summary>
        public bool checkSubCat = false;

        /// <summary>
        /// Set by ExportToGeometrie from BCB_Segmentatie, or 0 when that parameter is missing or
        /// has no value. CreateConcept writes it into the static
        /// DhGeRDFEngineConcept.SegmentatiePrecisie after building a concept, so it must be set
        /// before any export starts.
        /// </summary>
        private double mCurrentSegmentationPrecision;

        /// <summary>
        /// Filled once by ExportToGeometrie with the ConnectorElements of the top-level family
        /// document. Nested documents never refresh it, so KoppelConnectors tests forms at every
        /// nesting level against these same top-level connectors.
        /// </summary>
        private IList<Element> mConnectors = new List<Element>();

        #endregion

        #region Begin- en eind codes

        /// <summary>
        /// Entry point for a whole family: writes the mapping, cut-with-voids and segmentation
        /// values, then exports the top level and all nested levels. A false result means a fatal
        /// failure. A true result can still come with text in foutmelding, because a badly filled
        /// parameter only adds a message and the export continues.
        /// </summary>
        public bool ExportToGeometrie(Document famDoc, DhGeGeometrie geometrie, out string foutmelding)
        {
            // Starts empty, so the Contains checks below can only find messages that this method
            // itself wrote.
            foutmelding = string.Empty;

            //BCB_3D2D5_Mapping
            string par3D2D5Mapping = "BCB_3D2D5_Mapping";
            // get_Parameter returns null when the family does not define the parameter, and then
            // no mapping info is written at all.
            FamilyParameter famPar3D2D5Mapping = famDoc.FamilyManager.get_Parameter(par3D2D5Mapping);
            if (famPar3D2D5Mapping != null)
            {
                // AsString can return null for an unset value, which is then treated as empty.
                string waarde = famDoc.FamilyManager.CurrentType.AsString(famPar3D2D5Mapping);

                //Controleer de waarde 
                string waardeControle = (waarde ?? string.Empty).ToUpper();
                // A valid value is exactly 15 characters, each C, M or F after upper-casing. For
                // example "cccmmmfffcccmmm" is stored as "CCCMMMFFFCCCMMM", while "CCX" plus
                // twelve more valid letters sets the error and nothing is stored.
                if (waardeControle.Length == 15)
                {
                    // The loop does not stop at the first bad character. The message is assigned,
                    // not appended, so several bad characters still give it only once.
                    for (int i = 0; i < 15; i++)
                        if (waardeControle[i] != 'C' && waardeControle[i] != 'M' && waardeControle[i] != 'F')
                            foutmelding = par3D2D5Mapping + " onjuist ingevuld. ";
                    // Because foutmelding was empty when this block started, the parameter name
                    // can only be in it when the loop above found a bad character.
                    if (!foutmelding.Contains(par3D2D5Mapping))
                        geometrie.Model3D.ZetInfo(par3D2D5Mapping, waardeControle);
                }
                else if (waardeControle == "")
                {
                    // An unset value (AsString returning null) and an empty string both end up
                    // here and are stored as the literal text "leeg".
                    geometrie.Model3D.ZetInfo(par3D2D5Mapping, "leeg");
                }
                else
                    foutmelding = "BCB_3D2D5_Mapping onjuist ingevuld. ";
            }

            // BCB_Segmentatie
            FamilyParameter famPar = Utils.BCBGetParameter(famDoc.FamilyManager, "BCB_Segmentatie");
            // A missing BCB_Segmentatie parameter leaves the precision at 0 through the else
            // branch below.
            if (famPar != null)
            {
                double waarde = 0;
                // FamilyType.AsDouble returns a nullable double, which is null when the current
                // type holds no value for the parameter.
                double? mijnWaarde = famDoc.FamilyManager.CurrentType.AsDouble(famPar);
                if (mijnWaarde != null)
                {
                    waarde = mijnWaarde.Value;
                }
                else
                {
                    // Appended rather than assigned, so a mapping error written above is kept
                    // alongside this one.
                    foutmelding += "BCB_Segmentatie onjuist ingevuld.";
                    mCurrentSegmentationPrecision = 0;
                }
                // Only this parameter's own message blocks the value. For example, the text
                // "BCB_3D2D5_Mapping onjuist ingevuld. " does not contain "BCB_Segmentatie", so a
                // mapping error still lets the precision be set.
                if (!foutmelding.Contains("BCB_Segmentatie"))
                    mCurrentSegmentationPrecision = waarde;
            }
            else
                mCurrentSegmentationPrecision = 0;

            // BCB_CutWithVoids
            Parameter voidPar = famDoc.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_ALLOW_CUT_WITH_VOIDS);
            // A null parameter writes no CutWithVoids info. Otherwise any nonzero integer is
            // stored as the text "true", and only 0 is stored as "false".
            if (voidPar != null)
            {
                int waarde = voidPar.AsInteger();
                geometrie.Model3D.ZetInfo("CutWithVoids", (waarde == 0 ? "false" : "true"));
            }



            // haal alle connectors op in de doc
            FilteredElementCollector fec = new FilteredElementCollector(famDoc);
            // Collected here once, before any export, because CreateConcept reads mConnectors
            // through KoppelConnectors for every concept at every nesting level.
            mConnectors = fec.OfClass(typeof(ConnectorElement)).ToElements();

            // Referentie Naar Origine
            DhGeTransformatie refOrigine = new DhGeTransformatie(-docNulpunt(famDoc));

            // haal top niveau solids op
            if (!ExportDocument(famDoc, geometrie, refOrigine, false, ref foutmelding))
                return false;

            // By this point the top-level forms have been exported with refOrigine, a translation
            // by minus the document's origin point from docNulpunt. Nested families receive that
            // same transform as their parent, so every level ends up relative to the top family's
            // origin point. The family parameter set is passed down unchanged.
            FamilyManager famManager = famDoc.FamilyManager;

            // doorloop geneste families
            return VerwerkNestedFamilies(famDoc, geometrie, refOrigine, famManager.Parameters, ref foutmelding);
        }

        /// <summary>
        /// Exports every family instance placed in Doc, recursing through ExportFamilyInstance. It
        /// stops and returns false at the first instance that fails, and returns true when Doc has
        /// no instances or all of them succeed.
        /// </summary>
        public bool VerwerkNestedFamilies(Document Doc, DhGeGeometrie geometrie, DhGeTransformatie transForm, FamilyParameterSet paramSet, ref string foutmelding)
        {
            IEnumerable<FamilyInstance> lstInstances = Utils.GetElements<FamilyInstance>(Doc);
            foreach (FamilyInstance famInstance in lstInstances)
            {
                // Controleren of de Family verborgen of uitgeschakeld is.
                Parameter paramUitgeschakeld = famInstance.get_Parameter(BuiltInParameter.GEOM_VISIBILITY_PARAM);
                // A missing visibility parameter counts as visible. Only an explicit value of 0
                // skips the instance together with everything nested inside it.
                if ((paramUitgeschakeld != null) && (paramUitgeschakeld.AsInteger() == 0))
                    continue;

                // Instances whose family symbol is not active are skipped, with their nested
                // content.
                if (!famInstance.Symbol.IsActive)
                    continue;

                // Each instance opens its own editable copy of its family, so siblings that share
                // a family are exported separately, each with its own parameter values.
                if (!ExportFamilyInstance(famInstance, Doc, geometrie, transForm, paramSet, ref foutmelding))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Exports one nested instance. It opens the instance's family for editing, copies the
        /// instance's type and parameter values into that copy, builds the instance placement from
        /// its orientations and origin composed with the parent transform, exports the copy's
        /// forms, and recurses into its own nested instances. The copy is closed without saving, so
        /// the changes made here never reach a family file.
        /// </summary>
        public bool ExportFamilyInstance(FamilyInstance famInstance, Document ownerFamilyDocument, DhGeGeometrie geometrie, DhGeTransformatie transForm, FamilyParameterSet paramSet, ref string foutmelding)
        {
            // EditFamily returns a separate editable document. Every exit path below closes it:
            // explicitly on an export failure, and otherwise in the finally block.
            Document famInstDoc = ownerFamilyDocument.EditFamily(famInstance.Symbol.Family);

            // Becomes true when the instance's BCB_Vormvast integer parameter equals 1.
            // ExportDocument then wraps this level's output in a definition plus placement instead
            // of adding loose elements.
            Boolean IsVormvast = false;

            try
            {
                // Parameter values can only be changed inside a transaction. It is committed
                // before the export so that the forms are regenerated with the copied values.
                Transaction t = new Transaction(famInstDoc, "Zet parameters");
                t.Start();

                FamilyManager famManager = famInstDoc.FamilyManager;

                FilteredElementCollector fecFams = new FilteredElementCollector(famInstDoc);
                // All families loaded in the nested document. The ElementId branch below uses them
                // to turn a "family : type" text back into a type of this document.
                List<Autodesk.Revit.DB.Family> lstSegumenFams = fecFams.OfClass(typeof(Autodesk.Revit.DB.Family)).Cast<Autodesk.Revit.DB.Family>().ToList();

                Parameter TypeParManager = famInstance.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
                // The Name of the element behind the type parameter is matched exactly against the
                // nested family's type names. That type is made current so type-level values match
                // the instance, and the current type is only switched when the names differ
                // ignoring case.
                if (TypeParManager.Element != null)
                {
                    string plNaam = TypeParManager.Element.Name;
                    FamilyType fPltype = famManager.Types.Cast<FamilyType>().Where(ft => ft.Name == plNaam).FirstOrDefault();
                    if (fPltype != null && !famManager.CurrentType.Name.Equals(fPltype.Name, StringComparison.InvariantCultureIgnoreCase))
                        famManager.CurrentType = fPltype;
                }

                // Copies each instance parameter, by definition name, into the family parameter of
                // the same name. Names with no matching family parameter are ignored.
                foreach (Parameter elPar in famInstance.Parameters)
                {
                    string sParDefName = elPar.Definition.Name;

                    // A parameter named "Label" in any casing is never copied.
                    if (sParDefName.Equals("Label", StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    FamilyParameter fPar = famManager.get_Parameter(sParDefName);
                    if (fPar != null)
                    {
                        // Reporting, read-only and formula-driven parameters get their values from
                        // the family itself, and a differing storage type would need a conversion.
                        // All of these are left untouched.
                        if (fPar.IsReporting)
                            continue;
                        if (fPar.IsReadOnly)
                            continue;
                        if (fPar.IsDeterminedByFormula)
                            continue;
                        else if (fPar.StorageType != elPar.StorageType)
                            continue;

                        // Each parameter is set under its own try, so one failing Set leaves that
                        // parameter unchanged and the loop continues with the next.
                        try
                        {
                            switch (elPar.StorageType)
                            {
                                case StorageType.Integer:
                                    {
                                        // AsInteger always yields a value, so intValue.Value below
                                        // cannot be empty.
                                        int? intValue = elPar.AsInteger();
                                        // The check accepts both the plain name and the name that
                                        // Upgrade.GeefUpgradedBCBParameternaam returns for it.
                                        // Only the value 1 marks the instance as shape-fixed.
                                        if (intValue == 1)
                                            if (elPar.Definition.Name == "BCB_Vormvast" || elPar.Definition.Name == Upgrade.GeefUpgradedBCBParameternaam("BCB_Vormvast"))
                                            {
                                                IsVormvast = true;
                                            }
                                        // The integer is copied whether or not it was the
                                        // BCB_Vormvast flag.
                                        famManager.Set(fPar, intValue.Value);
                                    }
                                    break;
                                case StorageType.Double:
                                    {
                                        double dblValue = elPar.AsDouble();
                                        famManager.Set(fPar, dblValue);
                                    }
                                    break;
                                case StorageType.String:
                                    {
                                        string strValue = elPar.AsString();
                                        famManager.Set(fPar, strValue);
                                    }
                                    break;
                                // Material parameters in the Materials definition group copy the
                                // element id directly. Any other ElementId parameter is copied
                                // through its display text, which is resolved to a family type of
                                // the nested document.
                                case StorageType.ElementId:
                                    {
                                        // haal daarvoor het "definition group" naam op en controleer of het "Materials" is
                                        if (Utils.DefinitionGroupIsMaterials(elPar.Definition) && Utils.ParDefIsMaterial(elPar))
                                        {
                                            ElementId matId = elPar.AsElementId();

                                            famManager.Set(fPar, matId);
                                        }
                                        else
                                        {
                                            // String formaat "<SegmentatieFamilyNaam> : <materiaal naam>

                                            string strValue = elPar.AsValueString();
                                            // Without a colon both names hold the whole text. For
                                            // example "Profiel : 100x50" gives sFam "Profiel" and
                                            // sMat "100x50". With more than one colon only the
                                            // first two parts are used.
                                            string sFam = strValue;
                                            string sMat = strValue;
                                            string[] strSplit = strValue.Split(':');
                                            if (strSplit.Length > 1)
                                            {
                                                sFam = strSplit[0].Trim();
                                                sMat = strSplit[1].Trim();
                                            }

                                            // The family is found by name ignoring case, but the
                                            // type name below must match exactly, case included.
                                            if (lstSegumenFams.FirstOrDefault(c => c.Name.Equals(sFam, StringComparison.InvariantCultureIgnoreCase)) != null)
                                            {
                                                FamilySymbol fSym2 = null;
                                                foreach (ElementId Id in lstSegumenFams.First(c => c.Name.Equals(sFam, StringComparison.InvariantCultureIgnoreCase)).GetFamilySymbolIds())
                                                {
                                                    FamilySymbol SegmentTypeFamily = famInstDoc.GetElement(Id) as FamilySymbol;
                                                    if (SegmentTypeFamily == null || SegmentTypeFamily.Name != sMat)
                                                        continue;
                                                    fSym2 = SegmentTypeFamily;
                                                    break;
                                                }

                                                // When no type with that name exists, the parameter
                                                // keeps its current value and nothing is reported.
                                                if (fSym2 != null)
                                                {
                                                    famManager.Set(fPar, fSym2.Id);
                                                }
                                            }
                                        }
                                        break;
                                    }
                                // Storage types not handled above are set from their display text,
                                // and only when that text is not blank.
                                default:
                                    {
                                        string fltValue = elPar.AsValueString();

                                        if (!string.IsNullOrWhiteSpace(fltValue))
                                        {
                                            famManager.SetValueString(fPar, fltValue);
                                        }
                                        break;
                                    }
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.ToString();
                        }
                    }

                }

                // The failures preprocessor lets FoutEnWaarschuwingAfhandeling deal with warnings
                // and errors raised by this commit, before the regenerated forms are read.
                FailureHandlingOptions opt = t.GetFailureHandlingOptions();
                opt.SetFailuresPreprocessor(new FoutEnWaarschuwingAfhandeling());

                t.Commit(opt);

                DhGePunt docNP = docNulpunt(famInstDoc);

                // The instance's placement in the parent document supplies the origin and Z basis,
                // while the hand and facing orientations supply the X and Y axes of the local
                // frame.
                Transform famInstanceTransform = famInstance.GetTransform();

                DhGeRichting handOriëntationRefToWall = GeoConv.convRichtingGeenGeoLenUnits(famInstance.HandOrientation);
                DhGeRichting facingOriëntationRefToWall = GeoConv.convRichtingGeenGeoLenUnits(famInstance.FacingOrientation);
                DhGeRichting ZAsRefToWall = GeoConv.convRichtingGeenGeoLenUnits(famInstanceTransform.BasisZ);
                DhGePunt posOrg = GeoConv.NaarPunt(famInstanceTransform.Origin);

                DhGeTransformatie locOriënt = new DhGeTransformatie(handOriëntationRefToWall, facingOriëntationRefToWall, ZAsRefToWall, posOrg);
                // Composing with the parent transform lets placements accumulate level by level.
                // The result is used both for this document's forms and as the parent transform of
                // its own nested instances.
                locOriënt = (locOriënt * transForm);

                // Exporteer Document
                if (!ExportDocument(famInstDoc, geometrie, locOriënt, IsVormvast, ref foutmelding))
                {
                    // The early close releases the copy at once. The finally block closes it again
                    // only when RevitVersieOndersteuning.isValid still accepts the document.
                    famInstDoc.Close(false);
                    return false;
                }

                // doorloop geneste families van deze familie
                return VerwerkNestedFamilies(famInstDoc, geometrie, locOriënt, paramSet, ref foutmelding);


            }
            catch (Exception ex)
            {
                // Any exception in this instance, including ones from the parameter transaction or
                // the recursion, ends the walk with this prefix added to the message text.
                foutmelding += ("Fout in geneste family: " + ex.Message);
                return false;
            }
            finally
            {
                // Runs on success, on failure and after the early close above. The validity check
                // keeps an already closed document from being closed twice.
                if (RevitVersieOndersteuning.isValid(famInstDoc))
                    famInstDoc.Close(false);
            }
        }

        /// <summary>
        /// Links an element parameter in FamDoc to a family parameter through the family manager.
        /// Returns true only when both parameters are non-null and the association call completed;
        /// otherwise nothing is changed and false is returned.
        /// </summary>
        public bool KoppelFamParamAanElemParam(Document FamDoc, Parameter ElemMatParam, FamilyParameter FamMatParam)
        {
            bool retVal = false;
            if (ElemMatParam != null)
            {
                if (FamMatParam != null)
                {
                    FamDoc.FamilyManager.AssociateElementParameterToFamilyParameter(ElemMatParam, FamMatParam);
                    retVal = true;
                }
            }

            return retVal;
        }
        #endregion

        #region private

        /// <summary>
        /// Finds a family document's origin point. It starts from where the three origin-defining
        /// reference planes meet, then adds the origin of a BCB-Nulpunt instance when there is one.
        /// When the planes are not exactly three, the default-constructed point is the starting
        /// value.
        /// </summary>
        private static DhGePunt docNulpunt(Document nestedDoc)
        {
            DhGePunt ret = new DhGePunt();

            // pak eerst de drie referentieassen uit de doc
            FilteredElementCollector fec = new FilteredElementCollector(nestedDoc);
            // Keeps only reference planes whose DATUM_PLANE_DEFINES_ORIGIN integer value equals 1.
            ElementParameterFilter epf = new ElementParameterFilter(new FilterIntegerRule(new ParameterValueProvider(
                                                                         new ElementId(BuiltInParameter.DATUM_PLANE_DEFINES_ORIGIN)), new FilterNumericEquals(), 1));
            List<ReferencePlane> refs = fec.OfClass(typeof(ReferencePlane))
                                       .WherePasses(epf).OfType<ReferencePlane>().ToList();
            // The intersection needs exactly three planes. With two or four the plane step is
            // skipped entirely rather than using a subset.
            if (refs.Count == 3)
            {
                Plane rp1 = refs[0].GetPlane();
                Plane rp2 = refs[1].GetPlane();
                Plane rp3 = refs[2].GetPlane();

                DhGeBasisVlakPlat pl1 = new DhGeBasisVlakPlat(GeoConv.convRichtingGeenGeoLenUnits(rp1.XVec), GeoConv.convRichtingGeenGeoLenUnits(rp1.YVec),
                                                               GeoConv.NaarPunt(rp1.Origin));
                DhGeBasisVlakPlat pl2 = new DhGeBasisVlakPlat(GeoConv.convRichtingGeenGeoLenUnits(rp2.XVec), GeoConv.convRichtingGeenGeoLenUnits(rp2.YVec),
                                                               GeoConv.NaarPunt(rp2.Origin));
                DhGeBasisVlakPlat pl3 = new DhGeBasisVlakPlat(GeoConv.convRichtingGeenGeoLenUnits(rp3.XVec), GeoConv.convRichtingGeenGeoLenUnits(rp3.YVec),
                                                               GeoConv.NaarPunt(rp3.Origin));

                // Two planes intersect in an unbounded line, cast to DhGeSegment, and that line
                // meets the third plane. The first returned point is taken.
                ret = ((DhGeSegment)pl1.SnijOneindig(pl2)).SnijOneindig(pl3)[0];
            }

            // maak een collector die alle nested family doorzoekt op 1e lvl 
            // en filtert op de familie "BCB-Nulpunt" 
            IEnumerable<Element> instances = new FilteredElementCollector(nestedDoc).OfClass(typeof(FamilyInstance))
                                            .Where(e => e.Name.Equals("BCB-Nulpunt", StringComparison.InvariantCultureIgnoreCase));

            // stel een maximum in op 1 BCB-Nulpunt
            int nrInstantsies = instances.Count();
            // More than one BCB-Nulpunt only shows a dialog. The export continues with the first
            // instance found.
            if (nrInstantsies > 1)
            {
                TaskDialog.Show("Error", "Er zitten " + nrInstantsies.ToString() + " " + "BCB-Nulpunten" + " in tekening:\n" + nestedDoc.Title);
            }

            // The instance origin is added to the plane intersection. For example, planes meeting
            // at (0,0,0) and a BCB-Nulpunt at (100,50,0) give (100,50,0), which ExportToGeometrie
            // negates into a shift of (-100,-50,0).
            FamilyInstance famInst = instances.FirstOrDefault() as FamilyInstance;
            if (famInst != null)
            {
                Transform famTransform = famInst.GetTransform();
                ret += GeoConv.NaarPunt(famTransform.Origin);
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Exports one document's forms into geometrie. It buckets forms by detail level, builds
        /// concepts for uncombined forms and for each GeomCombination, groups them per material and
        /// detail level into massive elements, transforms them, attaches drawing styles, and adds
        /// them loose or as one shape-fixed placement. The first failure rolls back the transaction
        /// this method started and returns false.
        /// </summary>
        public bool ExportDocument(Document Doc, DhGeGeometrie geometrie, DhGeTransformatie transformatie, bool vormvast, ref string foutmelding)
        {
            Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(Doc, "family uitlezen");
            // Only used to read a category material's transparency.
            Material mat = null;
            // A transaction is started only when the document is not already modifiable. The
            // status checks before every rollback make sure only a transaction started here is
            // rolled back. CreateConcept's sweep branch may commit it and start it again while it
            // opens a profile family.
            if (!Doc.IsModifiable)
            {
                try
                {
                    if (transaction.Start() != TransactionStatus.Started)
                        throw new Exception("Transactie kon niet gestart worden");
                }
                catch (Exception ex)
                {
                    foutmelding = ex.Message;
                    return false;
                }
            }

            // alle elementen met solids
            ElementClassFilter fltrSolid = new ElementClassFilter(typeof(GenericForm)); //GenericForm is een solid

            // Dictionary<Detailniveau, Lijst<solids>>
            FilteredElementIterator feiSolidsInDoc = new FilteredElementCollector(Doc).WherePasses(fltrSolid).GetElementIterator();
            // All four buckets are created in advance, so the indexer assignments below never hit
            // a missing key.
            Dictionary<RevitDetailLevel, List<GenericForm>> solidsPerDetailNivo = new Dictionary<RevitDetailLevel, List<GenericForm>>();
            solidsPerDetailNivo[RevitDetailLevel.Coarse] = new List<GenericForm>();
            solidsPerDetailNivo[RevitDetailLevel.Medium] = new List<GenericForm>();
            solidsPerDetailNivo[RevitDetailLevel.Fine] = new List<GenericForm>();
            solidsPerDetailNivo[RevitDetailLevel.Invisible] = new List<GenericForm>();

            // Forms whose category or subcategory is called "Hidden Lines" are dropped from every
            // bucket. Hidden forms go only to Invisible. A visible form goes to every level it is
            // shown at, so one shown in Medium and Fine is exported twice, once with each scale
            // set.
            while (!feiSolidsInDoc.IsDone())
            {
                // The collector is filtered on GenericForm, so this cast yields a form for each
                // element.
                GenericForm gfElementInDoc = feiSolidsInDoc.GetCurrent() as GenericForm;

                // vrij tekenobject is geen part van tekening
                if (gfElementInDoc.Category != null && gfElementInDoc.Category.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                {
                    feiSolidsInDoc.MoveNext();
                    continue;
                }
                if (gfElementInDoc.Subcategory != null && gfElementInDoc.Subcategory.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                {
                    feiSolidsInDoc.MoveNext();
                    continue;
                }

                if (!gfElementInDoc.Visible)
                {
                    solidsPerDetailNivo[RevitDetailLevel.Invisible].Add(gfElementInDoc);
                }
                else
                {
                    // bepaal detail niveau vrm detail lines
                    FamilyElementVisibility FEleVisDetailNiv = gfElementInDoc.GetVisibility();
                    if (FEleVisDetailNiv.IsShownInCoarse)
                        solidsPerDetailNivo[RevitDetailLevel.Coarse].Add(gfElementInDoc);
                    if (FEleVisDetailNiv.IsShownInMedium)
                        solidsPerDetailNivo[RevitDetailLevel.Medium].Add(gfElementInDoc);
                    if (FEleVisDetailNiv.IsShownInFine)
                        solidsPerDetailNivo[RevitDetailLevel.Fine].Add(gfElementInDoc);
                }
                feiSolidsInDoc.MoveNext();
            }

            // maak per materiaal-detailniveau een dhg-Element
            Dictionary<KeyValuePair<DhGrondstofInfo, RevitDetailLevel>, DhGeMassiefElement> lstMassiefElements =
                                    new Dictionary<KeyValuePair<DhGrondstofInfo, RevitDetailLevel>, DhGeMassiefElement>();

            // Achtergrond: zie redmine #4021
            foreach (KeyValuePair<RevitDetailLevel, List<GenericForm>> kvp in solidsPerDetailNivo)
            {
                // Each bucket gets its own scale-set indices: Fine sets 0 to 2, Medium 3 to 5,
                // Coarse 6 to 14, and Invisible turns on every set through the true constructor.
                DhGeSchaalSet schaalSets = new DhGeSchaalSet();
                switch (kvp.Key)
                {
                    case RevitDetailLevel.Fine:
                        schaalSets[0] = true;
                        schaalSets[1] = true;
                        schaalSets[2] = true;
                        break;
                    case RevitDetailLevel.Medium:
                        schaalSets[3] = true;
                        schaalSets[4] = true;
                        schaalSets[5] = true;
                        break;
                    case RevitDetailLevel.Coarse:
                        schaalSets[6] = true;
                        schaalSets[7] = true;
                        schaalSets[8] = true;
                        schaalSets[9] = true;
                        schaalSets[10] = true;
                        schaalSets[11] = true;
                        schaalSets[12] = true;
                        schaalSets[13] = true;
                        schaalSets[14] = true;
                        break;
                    case RevitDetailLevel.Invisible:
                        schaalSets = new DhGeSchaalSet(true); // voor invisible, gebruik dan ook altijd alle schaalsets
                        break;
                }

                // tik over alle support en 'solid element' 
                // vul een dictionary van Color and DhGeMateriaalInfo
                foreach (GenericForm gf1 in kvp.Value.Where(element => element.Combinations.Size == 0))
                {
                    // Only forms without combinations reach this loop. Forms that are part of a
                    // GeomCombination are handled in the second pass below, so no form is built
                    // twice within one bucket.
                    if (gf1 != null)
                    {
                        //Vrije vormen zijn altijd Solid
                        if (gf1.IsSolid)
                        {
                            // Niet zichtbaar, is niet gecombineerd: overbodig
                            if (!gf1.Visible)
                                continue;

                            // Reached only for visible solids, because the check above skips
                            // hidden solids. The Invisible bucket therefore contributes only
                            // voids, which skip these checks and are wrapped as loose voids by
                            // CreateConcept.
                            Autodesk.Revit.DB.Category cat = gf1.Category;
                            if (cat == null)
                                cat = gf1.Subcategory;
                            if (cat != null)
                            {
                                //Is het niveau onzichtbaar dan overslaan.
                                if (cat.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                                    continue;

                                // A category material with Transparency 100 marks a fully
                                // transparent form, which is left out.
                                mat = cat.Material;
                                if (mat != null)
                                {
                                    if (mat.Transparency == 100)
                                        continue;
                                }
                            }
                            else
                            {
                                // A solid without category and subcategory is kept unless
                                // checkSubCat asks to skip it.
                                if (checkSubCat)
                                    continue;
                            }
                        }

                        DhGrondstofInfo grdStInfo = null;
                        try
                        {
                            // A failing material lookup aborts the whole document, after rolling
                            // back the transaction this method started.
                            grdStInfo = GeefMateriaalId(Doc, gf1);
                        }
                        catch (Exception ex)
                        {
                            foutmelding += (ex.Message);
                            if (transaction.GetStatus() == TransactionStatus.Started)
                                transaction.RollBack();

                            return false;
                        }

                        Guid matId;
                        // An unresolved material gets placeholder info with the style
                        // "Onbepaald.dhg" and an empty id. A resolved one whose GrondstofId does
                        // not parse as a Guid also gets the empty id but keeps its own style.
                        if (grdStInfo == null)
                        {
                            matId = Guid.Empty;
                            grdStInfo = new DhGrondstofInfo();
                            grdStInfo.Afbeeldstijl = "Onbepaald.dhg";
                        }
                        else if (!Guid.TryParse(grdStInfo.GrondstofId, out matId))
                            matId = Guid.Empty;

                        DhGeObjectId doId = new DhGeObjectId(matId);

                        DhGeRDFEngineConcept concept;
                        try
                        {
                            // Voids (IsSolid false) are passed as loose voids, so CreateConcept
                            // returns them as a difference with no solids.
                            concept = CreateConcept(gf1, !gf1.IsSolid, transformatie, transaction);
                        }
                        catch (Exception ex)
                        {
                            foutmelding += (ex.Message);
                            if (transaction.GetStatus() == TransactionStatus.Started)
                                transaction.RollBack();

                            return false;
                        }
                        // A null concept, for example a hidden-lines category, a transparent
                        // material or a too thin extrusion, is dropped without a message.
                        if (concept != null)
                        {
                            KeyValuePair<DhGrondstofInfo, RevitDetailLevel> kvgrondstofDetailLevel = new KeyValuePair<DhGrondstofInfo, RevitDetailLevel>(grdStInfo, kvp.Key);
                            // The first concept for a material and detail-level pair creates the
                            // element with this bucket's scale sets, a fixed material id and an
                            // elevation view. Invisible elements are additionally marked with the
                            // Markering status. Later concepts for the same pair join its
                            // primitive collection.
                            if (!lstMassiefElements.ContainsKey(kvgrondstofDetailLevel))
                            {
                                lstMassiefElements[kvgrondstofDetailLevel] = new DhGeMassiefElement(schaalSets);
                                lstMassiefElements[kvgrondstofDetailLevel].Vorm = new DhGePrimitivesCollection();
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalId = doId;
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalOverschrijven = true;
                                lstMassiefElements[kvgrondstofDetailLevel].AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;

                                if (kvgrondstofDetailLevel.Value == RevitDetailLevel.Invisible)
                                    lstMassiefElements[kvgrondstofDetailLevel].WeergaveStatus = WeergaveStatusType.Markering;
                            }
                            (lstMassiefElements[kvgrondstofDetailLevel].Vorm as DhGePrimitivesCollection).Add(concept, true);
                        }
                    }
                }

                // tik alleen over vrije vormen die een boolean bevatten    
                if (kvp.Key != RevitDetailLevel.Invisible)
                {
                    // Combinations are collected again for every visible bucket, so each
                    // combination is rebuilt once per detail level, using only the members shown
                    // at that level.
                    FilteredElementCollector fecCombinations = new FilteredElementCollector(Doc);
                    ElementClassFilter filterCombinations = new ElementClassFilter(typeof(GeomCombination));
                    fecCombinations.WherePasses(filterCombinations);
                    foreach (Element elm in fecCombinations.ToElements())
                    {
                        CombinableElementArray ea = (elm as GeomCombination).AllMembers;
                        DhGePrimitivesCollection lstSolids = new DhGePrimitivesCollection();
                        DhGePrimitivesCollection lstHoles = new DhGePrimitivesCollection();
                        GenericForm gfEersteSolid = null;
                        mat = null;

                        foreach (GenericForm gf2 in ea)
                        {
                            // Members not shown at the current bucket's level are left out of this
                            // level's version of the combination.
                            FamilyElementVisibility FEleVisDetailNiv = gf2.GetVisibility();
                            if ((kvp.Key == RevitDetailLevel.Coarse && !FEleVisDetailNiv.IsShownInCoarse))
                                continue;
                            if (kvp.Key == RevitDetailLevel.Medium && !FEleVisDetailNiv.IsShownInMedium)
                                continue;
                            if (kvp.Key == RevitDetailLevel.Fine && !FEleVisDetailNiv.IsShownInFine)
                                continue;

                            // Solid members go through the same hidden, transparency and category
                            // checks as uncombined solids. The first accepted solid is remembered
                            // because it decides the material of the whole combination.
                            if (gf2.IsSolid)
                            {
                                if (!gf2.Visible) continue;
                                Autodesk.Revit.DB.Category cat = gf2.Category;
                                if (cat == null)
                                    cat = gf2.Subcategory;
                                if (cat != null)
                                {
                                    if (cat.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                                        continue;

                                    mat = cat.Material;
                                    if (mat != null)
                                    {
                                        if (mat.Transparency == 100)
                                            continue;
                                    }
                                }
                                else
                                {
                                    if (checkSubCat)
                                        continue;
                                }

                                DhGeRDFEngineConcept solidConcept;
                                try
                                {
                                    solidConcept = CreateConcept(gf2, false, transformatie, transaction);
                                }
                                catch (Exception ex)
                                {
                                    foutmelding += ex.Message;
                                    if (transaction.GetStatus() == TransactionStatus.Started)
                                        transaction.RollBack();

                                    return false;
                                }
                                if (solidConcept != null)
                                {
                                    lstSolids.Add(solidConcept, true);
                                    if (gfEersteSolid == null)
                                    {
                                        gfEersteSolid = gf2;
                                    }

                                }
                            }
                            else
                            {
                                // Void members are built without the loose-void wrapping, because
                                // they are subtracted as holes below.
                                DhGeRDFEngineConcept voidConcept;
                                try
                                {
                                    voidConcept = CreateConcept(gf2, false, transformatie, transaction);
                                }
                                catch (Exception ex)
                                {
                                    foutmelding += ex.Message;
                                    if (transaction.GetStatus() == TransactionStatus.Started)
                                        transaction.RollBack();

                                    return false;
                                }
                                if (voidConcept != null)
                                    lstHoles.Add(voidConcept, true);
                            }
                        }

                        // A combination with only voids, or whose solids were all filtered out,
                        // produces nothing.
                        if (lstSolids.Count > 0)
                        {
                            DhGrondstofInfo grdStInfo = null;
                            try
                            {
                                grdStInfo = GeefMateriaalId(Doc, gfEersteSolid);
                            }
                            catch (Exception ex)
                            {
                                foutmelding += (ex.Message);
                                if (transaction.GetStatus() == TransactionStatus.Started)
                                    transaction.RollBack();

                                return false;
                            }

                            Guid matId;
                            if (grdStInfo == null)
                            {
                                matId = Guid.Empty;
                                grdStInfo = new DhGrondstofInfo();
                                grdStInfo.Afbeeldstijl = "Onbepaald.dhg";
                            }
                            else if (!Guid.TryParse(grdStInfo.GrondstofId, out matId))
                                matId = Guid.Empty;

                            DhGeObjectId doId = new DhGeObjectId(matId);

                            DhGeRDFEngineConcept deelConcept;
                            // Holes make a difference of all solids minus all holes, several
                            // solids without holes make a union, and one lone solid is used
                            // directly. For example two solids and one void give difference(two
                            // solids, one hole).
                            if (lstHoles.Count > 0)
                                deelConcept = new DhGeBooleanOperation(lstSolids, lstHoles, DhGeBooleanOperationType.difference);
                            else if (lstSolids.Count > 1)
                                deelConcept = new DhGeBooleanOperation(lstSolids, null, DhGeBooleanOperationType.union);
                            else
                                deelConcept = lstSolids[0];

                            // Combination elements are created like the uncombined ones above,
                            // except that no view kind or Markering status is set on them.
                            KeyValuePair<DhGrondstofInfo, RevitDetailLevel> kvgrondstofDetailLevel = new KeyValuePair<DhGrondstofInfo, RevitDetailLevel>(grdStInfo, kvp.Key);
                            if (!lstMassiefElements.ContainsKey(kvgrondstofDetailLevel))
                            {
                                lstMassiefElements[kvgrondstofDetailLevel] = new DhGeMassiefElement(schaalSets);
                                lstMassiefElements[kvgrondstofDetailLevel].Vorm = new DhGePrimitivesCollection();
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalId = doId;
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalOverschrijven = true;
                            }
                            (lstMassiefElements[kvgrondstofDetailLevel].Vorm as DhGePrimitivesCollection).Add(deelConcept, true);
                        }
                    }
                }
            }


            // Each call creates a new definition with a fresh random Guid, so every exported
            // document or instance gets its own definition.
            DhGe3DVormvasteDefinitie plDef = new DhGe3DVormvasteDefinitie(Guid.NewGuid().ToString());
            foreach (KeyValuePair<KeyValuePair<DhGrondstofInfo, RevitDetailLevel>, DhGeMassiefElement> pairDhgeMat in lstMassiefElements)
            {
                DhGeMassiefElement mat2 = pairDhgeMat.Value;
                // Grouping happens in local coordinates, and the whole element is moved once into
                // the given transform.
                mat2.Transformeer(transformatie);

                Guid StijlIndentificatie;
                // An empty style path makes LeesTekenStijl use the configured style folder. The
                // out Guid is the id of the definition it loaded.
                DhGeGeometrie AfbeeldingsStijl = LeesTekenStijl(pairDhgeMat.Key.Key.Afbeeldstijl, "", out StijlIndentificatie);

                if (AfbeeldingsStijl != null)
                {
                    DhGeAfbeeldInfo niveau = new DhGeAfbeeldInfo();
                    niveau.Kijkwijze = KijkwijzeType.Aanzicht;
                    DhGeInvalshoek invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht);
                    // The style definition is searched for the drawing style of a 3D elevation
                    // view, and that style is linked to the element when one exists.
                    DhGeTekenStijlDefinitie ts = (AfbeeldingsStijl.AfbeeldDefinities[StijlIndentificatie] as DhGeAfbeeldstijlDefinitie).ZoekTekenStijlDef(niveau, invalshoek);

                    Guid StijlGelinkteAfbeelding = Guid.Empty;
                    if (ts != null)
                    {
                        //Id van TypedTekenStijl gevonden uit Dhg-file, dus hierbij linken
                        StijlGelinkteAfbeelding = ts.TekenStijl.ObjectId;
                        // The indexer returns null for an unknown id, so each drawing style and
                        // style definition is added to the target geometry only once, however many
                        // elements use it.
                        if (geometrie.AfbeeldDefinities[ts.TekenStijl.ObjectId] == null)
                        {
                            geometrie.AfbeeldDefinities.Add(ts.TekenStijl);
                        }
                    }

                    foreach (DhGeDefinitie dfn in AfbeeldingsStijl.AfbeeldDefinities)
                    {
                        if (geometrie.AfbeeldDefinities[dfn.ObjectId] == null)
                        {
                            geometrie.AfbeeldDefinities.Add(dfn);
                        }
                    }

                    mat2.StijlDefObjectId = StijlIndentificatie;
                    mat2.StijlObjectId = StijlGelinkteAfbeelding;
                }
                else
                    foutmelding += ("Kan tekenstijl '" + pairDhgeMat.Key.Key.Afbeeldstijl + "' niet vinden. ");

                plDef.Add(mat2);
            }

            // Shape-fixed output becomes one model definition plus one placement made from it.
            // Otherwise each element is added straight to the 3D model.
            if (vormvast)
            {
                geometrie.ModelDefinities.Add(plDef);
                DhGe3DVormvastePlaatsing plts = plDef.MaakPlaatsing() as DhGe3DVormvastePlaatsing;
                geometrie.Model3D.Add(plts);
            }
            else
                geometrie.Model3D.AddRange(plDef);

            // Everything the read-only pass changed in the document is thrown away, as long as the
            // transaction is still open.
            if (transaction.GetStatus() == TransactionStatus.Started)
                transaction.RollBack();

            return true;
        }

        /// <summary>
        /// Works like the other overload, with these differences: non-shape-fixed output goes into
        /// DhElementen instead of the 3D model, materials come from
        /// DhRvDhgMatNaarRevit.GeefMateriaalUitBCB, there is no checkSubCat test here, concepts are
        /// built by throwaway converter instances, and elements without a style name are left out
        /// of the result.
        /// </summary>
        public bool ExportDocument(Document Doc, DhGeGeometrie geometrie, DhGeElementen DhElementen, DhGeTransformatie transformatie, bool vormvast, ref string foutmelding)
        {
            Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(Doc, "family uitlezen");
            Material mat = null;
            if (!Doc.IsModifiable)
            {
                try
                {
                    if (transaction.Start() != TransactionStatus.Started)
                        throw new Exception("Transactie kon niet gestart worden");
                }
                catch (Exception ex)
                {
                    foutmelding = ex.Message;
                    return false;
                }
            }

            // alle elementen met solids
            ElementClassFilter fltrSolid = new ElementClassFilter(typeof(GenericForm)); //GenericForm is een solid

            // Dictionary<Detailniveau, Lijst<solids>>
            FilteredElementIterator feiSolidsInDoc = new FilteredElementCollector(Doc).WherePasses(fltrSolid).GetElementIterator();
            Dictionary<RevitDetailLevel, List<GenericForm>> solidsPerDetailNivo = new Dictionary<RevitDetailLevel, List<GenericForm>>();
            solidsPerDetailNivo[RevitDetailLevel.Coarse] = new List<GenericForm>();
            solidsPerDetailNivo[RevitDetailLevel.Medium] = new List<GenericForm>();
            solidsPerDetailNivo[RevitDetailLevel.Fine] = new List<GenericForm>();
            solidsPerDetailNivo[RevitDetailLevel.Invisible] = new List<GenericForm>();

            while (!feiSolidsInDoc.IsDone())
            {
                GenericForm gfElementInDoc = feiSolidsInDoc.GetCurrent() as GenericForm;

                // vrij tekenobject is geen part van tekening
                if (gfElementInDoc.Category != null && gfElementInDoc.Category.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                {
                    feiSolidsInDoc.MoveNext();
                    continue;
                }
                if (gfElementInDoc.Subcategory != null && gfElementInDoc.Subcategory.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                {
                    feiSolidsInDoc.MoveNext();
                    continue;
                }

                if (!gfElementInDoc.Visible)
                {
                    solidsPerDetailNivo[RevitDetailLevel.Invisible].Add(gfElementInDoc);
                }
                else
                {
                    // bepaal detail niveau vrm detail lines
                    FamilyElementVisibility FEleVisDetailNiv = gfElementInDoc.GetVisibility();
                    if (FEleVisDetailNiv.IsShownInCoarse)
                        solidsPerDetailNivo[RevitDetailLevel.Coarse].Add(gfElementInDoc);
                    if (FEleVisDetailNiv.IsShownInMedium)
                        solidsPerDetailNivo[RevitDetailLevel.Medium].Add(gfElementInDoc);
                    if (FEleVisDetailNiv.IsShownInFine)
                        solidsPerDetailNivo[RevitDetailLevel.Fine].Add(gfElementInDoc);
                }
                feiSolidsInDoc.MoveNext();
            }

            // maak per materiaal-detailniveau een dhg-Element
            Dictionary<KeyValuePair<Materialen.DhRvGrondstofInfo, RevitDetailLevel>, DhGeMassiefElement> lstMassiefElements =
                                    new Dictionary<KeyValuePair<Materialen.DhRvGrondstofInfo, RevitDetailLevel>, DhGeMassiefElement>();

            // Achtergrond: zie redmine #4021
            foreach (KeyValuePair<RevitDetailLevel, List<GenericForm>> kvp in solidsPerDetailNivo)
            {
                DhGeSchaalSet schaalSets = new DhGeSchaalSet();
                switch (kvp.Key)
                {
                    case RevitDetailLevel.Fine:
                        schaalSets[0] = true;
                        schaalSets[1] = true;
                        schaalSets[2] = true;
                        break;
                    case RevitDetailLevel.Medium:
                        schaalSets[3] = true;
                        schaalSets[4] = true;
                        schaalSets[5] = true;
                        break;
                    case RevitDetailLevel.Coarse:
                        schaalSets[6] = true;
                        schaalSets[7] = true;
                        schaalSets[8] = true;
                        schaalSets[9] = true;
                        schaalSets[10] = true;
                        schaalSets[11] = true;
                        schaalSets[12] = true;
                        schaalSets[13] = true;
                        schaalSets[14] = true;
                        break;
                    case RevitDetailLevel.Invisible:
                        schaalSets = new DhGeSchaalSet(true); // voor invisible, gebruik dan ook altijd alle schaalsets
                        break;
                }

                // tik over alle support en 'solid element' 
                // vul een dictionary van Color and DhGeMateriaalInfo
                foreach (GenericForm gf1 in kvp.Value.Where(element => element.Combinations.Size == 0))
                {
                    if (gf1 != null)
                    {
                        //Vrije vormen zijn altijd Solid
                        if (gf1.IsSolid)
                        {
                            // Niet zichtbaar, is niet gecombineerd: overbodig
                            if (!gf1.Visible)
                                continue;

                            Autodesk.Revit.DB.Category cat = gf1.Category;
                            if (cat == null)
                                cat = gf1.Subcategory;
                            if (cat != null)
                            {
                                //Is het niveau onzichtbaar dan overslaan.
                                if (cat.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                                    continue;

                                mat = cat.Material;
                                if (mat != null)
                                {
                                    if (mat.Transparency == 100)
                                        continue;
                                }
                            }
                        }

                        // Materials are resolved through DhRvDhgMatNaarRevit.GeefMateriaalUitBCB,
                        // which yields DhRvGrondstofInfo. These objects are also the first half of
                        // the grouping key.
                        Materialen.DhRvGrondstofInfo grdStInfo = null;
                        try
                        {
                            grdStInfo = Materialen.DhRvDhgMatNaarRevit.GeefMateriaalUitBCB(Doc, gf1);
                        }
                        catch (Exception ex)
                        {
                            foutmelding += (ex.Message);
                            if (transaction.GetStatus() == TransactionStatus.Started)
                                transaction.RollBack();

                            return false;
                        }

                        Guid matId;
                        if (grdStInfo == null)
                        {
                            matId = Guid.Empty;
                            grdStInfo = new Materialen.DhRvGrondstofInfo();
                            grdStInfo.Afbeeldstijl = "Onbepaald.dhg";
                        }
                        else if (!Guid.TryParse(grdStInfo.GrondstofId, out matId))
                            matId = Guid.Empty;

                        DhGeObjectId doId = new DhGeObjectId(matId);

                        DhGeRDFEngineConcept concept;
                        try
                        {
                            
                            // This overload exports through a fresh converter instance. That
                            // instance's checkSubCat stays at its default; it takes this
                            // instance's segmentation precision and connectors.
                            DhRvRevitToSolidDhg dhRvRevitToSolidDhg = new DhRvRevitToSolidDhg { mCurrentSegmentationPrecision = mCurrentSegmentationPrecision, mConnectors = mConnectors };
                            concept = dhRvRevitToSolidDhg.CreateConcept(gf1, !gf1.IsSolid, transformatie, transaction);
                        }
                        catch (Exception ex)
                        {
                            foutmelding += (ex.Message);
                            if (transaction.GetStatus() == TransactionStatus.Started)
                                transaction.RollBack();

                            return false;
                        }
                        if (concept != null)
                        {
                            KeyValuePair<Materialen.DhRvGrondstofInfo, RevitDetailLevel> kvgrondstofDetailLevel = new KeyValuePair<Materialen.DhRvGrondstofInfo, RevitDetailLevel>(grdStInfo, kvp.Key);
                            if (!lstMassiefElements.ContainsKey(kvgrondstofDetailLevel))
                            {
                                lstMassiefElements[kvgrondstofDetailLevel] = new DhGeMassiefElement(schaalSets);
                                lstMassiefElements[kvgrondstofDetailLevel].Vorm = new DhGePrimitivesCollection();
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalId = doId;
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalOverschrijven = true;
                                lstMassiefElements[kvgrondstofDetailLevel].AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;

                                if (kvgrondstofDetailLevel.Value == RevitDetailLevel.Invisible)
                                    lstMassiefElements[kvgrondstofDetailLevel].WeergaveStatus = WeergaveStatusType.Markering;
                            }
                            (lstMassiefElements[kvgrondstofDetailLevel].Vorm as DhGePrimitivesCollection).Add(concept, true);
                        }
                    }
                }

                // tik alleen over vrije vormen die een boolean bevatten    
                if (kvp.Key != RevitDetailLevel.Invisible)
                {
                    FilteredElementCollector fecCombinations = new FilteredElementCollector(Doc);
                    ElementClassFilter filterCombinations = new ElementClassFilter(typeof(GeomCombination));
                    fecCombinations.WherePasses(filterCombinations);
                    foreach (Element elm in fecCombinations.ToElements())
                    {
                        CombinableElementArray ea = (elm as GeomCombination).AllMembers;
                        DhGePrimitivesCollection lstSolids = new DhGePrimitivesCollection();
                        DhGePrimitivesCollection lstHoles = new DhGePrimitivesCollection();
                        GenericForm gfEersteSolid = null;
                        mat = null;

                        foreach (GenericForm gf2 in ea)
                        {
                            FamilyElementVisibility FEleVisDetailNiv = gf2.GetVisibility();
                            if ((kvp.Key == RevitDetailLevel.Coarse && !FEleVisDetailNiv.IsShownInCoarse))
                                continue;
                            if (kvp.Key == RevitDetailLevel.Medium && !FEleVisDetailNiv.IsShownInMedium)
                                continue;
                            if (kvp.Key == RevitDetailLevel.Fine && !FEleVisDetailNiv.IsShownInFine)
                                continue;

                            if (gf2.IsSolid)
                            {
                                if (!gf2.Visible) continue;
                                Autodesk.Revit.DB.Category cat = gf2.Category;
                                if (cat == null)
                                    cat = gf2.Subcategory;
                                if (cat != null)
                                {
                                    if (cat.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                                        continue;

                                    mat = cat.Material;
                                    if (mat != null)
                                    {
                                        if (mat.Transparency == 100)
                                            continue;
                                    }
                                }

                                DhGeRDFEngineConcept solidConcept;
                                try
                                {
                                    // Combination members are built by throwaway converters as
                                    // well, carrying over the precision and connectors but with
                                    // checkSubCat left at its default.
                                    DhRvRevitToSolidDhg dhRvRevitToSolidDhg = new DhRvRevitToSolidDhg { mCurrentSegmentationPrecision = mCurrentSegmentationPrecision, mConnectors = mConnectors };
                                    solidConcept = dhRvRevitToSolidDhg.CreateConcept(gf2, false, transformatie, transaction);
                                }
                                catch (Exception ex)
                                {
                                    foutmelding += ex.Message;
                                    if (transaction.GetStatus() == TransactionStatus.Started)
                                        transaction.RollBack();

                                    return false;
                                }
                                if (solidConcept != null)
                                {
                                    lstSolids.Add(solidConcept, true);
                                    if (gfEersteSolid == null)
                                    {
                                        gfEersteSolid = gf2;
                                    }

                                }
                            }
                            else
                            {
                                DhGeRDFEngineConcept voidConcept;
                                try
                                {
                                    // Voids use a throwaway converter too, and are not wrapped as
                                    // loose voids, because they become holes of the combination.
                                    DhRvRevitToSolidDhg dhRvRevitToSolidDhg = new DhRvRevitToSolidDhg { mCurrentSegmentationPrecision = mCurrentSegmentationPrecision, mConnectors = mConnectors };
                                    voidConcept = dhRvRevitToSolidDhg.CreateConcept(gf2, false, transformatie, transaction);
                                }
                                catch (Exception ex)
                                {
                                    foutmelding += ex.Message;
                                    if (transaction.GetStatus() == TransactionStatus.Started)
                                        transaction.RollBack();

                                    return false;
                                }
                                if (voidConcept != null)
                                    lstHoles.Add(voidConcept, true);
                            }
                        }

                        if (lstSolids.Count > 0)
                        {
                            Materialen.DhRvGrondstofInfo grdStInfo = null;
                            try
                            {
                                grdStInfo = Materialen.DhRvDhgMatNaarRevit.GeefMateriaalUitBCB(Doc, gfEersteSolid);
                            }
                            catch (Exception ex)
                            {
                                foutmelding += (ex.Message);
                                if (transaction.GetStatus() == TransactionStatus.Started)
                                    transaction.RollBack();

                                return false;
                            }

                            Guid matId;
                            if (grdStInfo == null)
                            {
                                matId = Guid.Empty;
                                grdStInfo = new Materialen.DhRvGrondstofInfo();
                                grdStInfo.Afbeeldstijl = "Onbepaald.dhg";
                            }
                            else if (!Guid.TryParse(grdStInfo.GrondstofId, out matId))
                                matId = Guid.Empty;

                            DhGeObjectId doId = new DhGeObjectId(matId);

                            DhGeRDFEngineConcept deelConcept;
                            if (lstHoles.Count > 0)
                                deelConcept = new DhGeBooleanOperation(lstSolids, lstHoles, DhGeBooleanOperationType.difference);
                            else if (lstSolids.Count > 1)
                                deelConcept = new DhGeBooleanOperation(lstSolids, null, DhGeBooleanOperationType.union);
                            else
                                deelConcept = lstSolids[0];

                            
                            KeyValuePair<Materialen.DhRvGrondstofInfo, RevitDetailLevel> kvgrondstofDetailLevel = new KeyValuePair<Materialen.DhRvGrondstofInfo, RevitDetailLevel>(grdStInfo, kvp.Key);
                            if (!lstMassiefElements.ContainsKey(kvgrondstofDetailLevel))
                            {
                                lstMassiefElements[kvgrondstofDetailLevel] = new DhGeMassiefElement(schaalSets);
                                lstMassiefElements[kvgrondstofDetailLevel].Vorm = new DhGePrimitivesCollection();
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalId = doId;
                                lstMassiefElements[kvgrondstofDetailLevel].MateriaalOverschrijven = true;
                            }
                            (lstMassiefElements[kvgrondstofDetailLevel].Vorm as DhGePrimitivesCollection).Add(deelConcept, true);
                        }
                    }
                }
            }


            DhGe3DVormvasteDefinitie plDef = new DhGe3DVormvasteDefinitie(Guid.NewGuid().ToString());
            foreach (KeyValuePair<KeyValuePair<Materialen.DhRvGrondstofInfo, RevitDetailLevel>, DhGeMassiefElement> pairDhgeMat in lstMassiefElements)
            {
                DhGeMassiefElement mat2 = pairDhgeMat.Value;
                mat2.Transformeer(transformatie);

                //Als geen uiterlijk opgegeven, slaan we het gewoon over
                //Dit is nodig omdat je anders de default bepaald overschrijft.
                if (pairDhgeMat.Key.Key.Afbeeldstijl != null)
                    if (pairDhgeMat.Key.Key.Afbeeldstijl != String.Empty)
                    {
                        // Only elements whose material info carries a non-empty style name reach
                        // this point. The placeholder "Onbepaald.dhg" given to unresolved
                        // materials counts as a name, so those elements are kept.
                        Guid StijlIndentificatie;
                        DhGeGeometrie AfbeeldingsStijl = LeesTekenStijl(pairDhgeMat.Key.Key.Afbeeldstijl, "", out StijlIndentificatie);

                        if (AfbeeldingsStijl != null)
                        {
                            DhGeAfbeeldInfo niveau = new DhGeAfbeeldInfo();
                            niveau.Kijkwijze = KijkwijzeType.Aanzicht;
                            DhGeInvalshoek invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht);
                            //Dus altijd het 1ste object nu met ID d11464ee-b99c-43be-af70-84a2fd600e75 ifv issue #22334, in plaats van StijlIndentificatie toen 
                            StijlIndentificatie = new Guid("d11464ee-b99c-43be-af70-84a2fd600e75");
                            // The definition lookup uses the fixed Guid set just above instead of
                            // the id returned by LeesTekenStijl. That same fixed Guid is also
                            // stored as the element's style definition id below.
                            DhGeTekenStijlDefinitie ts = (AfbeeldingsStijl.AfbeeldDefinities[StijlIndentificatie] as DhGeAfbeeldstijlDefinitie).ZoekTekenStijlDef(niveau, invalshoek);

                            Guid StijlGelinkteAfbeelding = Guid.Empty;
                            if (ts != null)
                            {
                                //Id van TypedTekenStijl gevonden uit Dhg-file, dus hierbij linken
                                StijlGelinkteAfbeelding = ts.TekenStijl.ObjectId;
                                if (geometrie.AfbeeldDefinities[ts.TekenStijl.ObjectId] == null)
                                {
                                    geometrie.AfbeeldDefinities.Add(ts.TekenStijl);
                                }
                            }

                            foreach (DhGeDefinitie dfn in AfbeeldingsStijl.AfbeeldDefinities)
                            {
                                if (geometrie.AfbeeldDefinities[dfn.ObjectId] == null)
                                {
                                    geometrie.AfbeeldDefinities.Add(dfn);
                                }
                            }

                            mat2.StijlDefObjectId = StijlIndentificatie;
                            mat2.StijlObjectId = StijlGelinkteAfbeelding;
                        }
                        else
                            foutmelding += ("Kan tekenstijl '" + pairDhgeMat.Key.Key.Afbeeldstijl + "' niet vinden. ");

                        // Adding inside the style check means an element without a style name
                        // never enters plDef and is missing from the output.
                        plDef.Add(mat2);
                    }
            }

            if (vormvast)
            {
                geometrie.ModelDefinities.Add(plDef);
                DhGe3DVormvastePlaatsing plts = plDef.MaakPlaatsing() as DhGe3DVormvastePlaatsing;
                geometrie.Model3D.Add(plts);
            }
            else
                DhElementen.AddRange(plDef);

            if (transaction.GetStatus() == TransactionStatus.Started)
                transaction.RollBack();

            return true;
        }

        /// <summary>
        /// Builds one concept for a form according to its Revit type: extrusion, sweep, revolve,
        /// blend or swept blend. It returns null for hidden-lines forms, fully transparent
        /// materials, forms without category when checkSubCat is set, forms with no solid geometry,
        /// extrusions thinner than 0.8 geometry units, and any other form type. Unsupported curves
        /// throw. The result gets connectors attached and, for loose voids, a difference wrapper.
        /// </summary>
        public DhGeRDFEngineConcept CreateConcept(GenericForm element, bool isLosseVoid, DhGeTransformatie naarglobaal, Autodesk.Revit.DB.Transaction transaction)
        {
            DhGeRDFEngineConcept concept = null;

            // These category checks repeat the ones in ExportDocument so that callers using
            // CreateConcept directly get the same filtering.
            Autodesk.Revit.DB.Category cat = element.Category;
            if (cat == null)
                cat = element.Subcategory;


            if (cat != null)
            {

                if (cat.Name.Equals("Hidden Lines", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                Material mat = cat.Material;
                if (mat != null)
                {
                    if (mat.Transparency == 100)
                        return null;
                }
            }
            else
            {
                if (checkSubCat)
                    return null;
            }

            // bepaal type van form
            if (element is Extrusion)
            {
                // An extrusion becomes an extruded polygon or an extrusion set in the sketch
                // plane's frame, with its direction taken from the actual solid faces.
                Extrusion exElement = element as Extrusion;

                // Only the first geometry object is used, and it must be a Solid. If not, the
                // still-null concept is returned.
                Solid solOnderlingVolume = exElement.get_Geometry(new Options() { IncludeNonVisibleObjects = true }).FirstOrDefault() as Solid;
                if (solOnderlingVolume == null)
                    return concept;

                Boolean IsFlipped = false;
                Plane asPlane = RevitVersieOndersteuning.getPlaneOfSketch(exElement.Sketch);
                // The offsets are put in order so the thickness is never negative. For example
                // StartOffset 10 and EndOffset -5 give min -5, max 10 and thickness 15.
                double minOffset = exElement.StartOffset;
                double maxOffset = exElement.EndOffset;
                if (maxOffset < minOffset)
                {
                    double minMaxTemp = minOffset;
                    minOffset = maxOffset;
                    maxOffset = minMaxTemp;
                }
                double extrusieDikte = maxOffset - minOffset;
                double extrusieDikteGeo = GeoConv.ToGeoLenUnits(extrusieDikte);

                // After conversion to geometry length units, anything thinner than 0.8 is dropped
                // as null.
                if (Math.Abs(extrusieDikteGeo) < 0.8)
                    return null;

                DhGeRichting Xras = GeoConv.convRichtingGeenGeoLenUnits(asPlane.XVec);
                DhGeRichting Yras = GeoConv.convRichtingGeenGeoLenUnits(asPlane.YVec);
                DhGeRichting Zras = GeoConv.convRichtingGeenGeoLenUnits(asPlane.Normal);
                DhGePunt planeOrigin = GeoConv.NaarPunt(asPlane.Origin);

                // The sketch plane's axes and origin form the local frame. Each profile loop is
                // moved by its inverse into plane-local coordinates.
                DhGeTransformatie extruOrientation = new DhGeTransformatie(Xras, Yras, Zras, planeOrigin);

                DhGePolygonen plgPol = new DhGePolygonen();
                foreach (CurveArray cv in exElement.Sketch.Profile)
                {
                    // A null polyline means the loop contains a curve type DhGeometrieHelpers
                    // cannot convert, which aborts the form.
                    DhGePolylijn ply = DhGeometrieHelpers.CreatePolylijn(cv);
                    if (ply == null)
                        throw new Exception("Niet ondersteund lijntype in profiel van extrusie (ID:" + ZenneZo.Utils.GetIdValue(exElement.Id).ToString() + ").");
                    DhGePolygoon polygone = new DhGePolygoon(ply);

                    polygone.Transformeer(extruOrientation.Inverteer());
                    plgPol.Add(polygone);
                }

                // Searches the planar faces parallel to the sketch normal for the two caps. Of the
                // first faces found, the one whose distance from the plane origin matches the max
                // offset becomes bottomFace and the one matching the min offset becomes topFace.
                // isBijnaGelijk compares absolute values, so the sign of each face normal does not
                // matter.
                double bottomOffSetValue = 0;
                DhGeRichting bottomFaceNormal = null;
                DhGeRichting topFaceNormal = null;
                PlanarFace bottomFace = null;
                PlanarFace topFace = null;
                // z-richting moet net als in Revit gaan, niet altijd in de richting van n van plane, dus bepaal eerst de richting van Negatieve of positieve vlak
                foreach (Face faceInSolid in solOnderlingVolume.Faces)
                {
                    PlanarFace plFace = faceInSolid as PlanarFace;
                    if (plFace == null)
                        continue;
                    XYZ faceNormal = plFace.FaceNormal();
                    // The signed distance of the face origin from the sketch plane, measured along
                    // the face's own normal. It is computed for every planar face, but only
                    // parallel faces use it.
                    bottomOffSetValue = (plFace.Origin - asPlane.Origin).DotProduct(faceNormal);

                    if (bottomFace == null)
                        if (isParallel(asPlane.Normal, faceNormal))
                            if (isBijnaGelijk(bottomOffSetValue, maxOffset))
                            {
                                bottomFaceNormal = GeoConv.convRichtingGeenGeoLenUnits(faceNormal);
                                bottomFace = plFace;
                            }

                    if (topFace == null)
                        if (isParallel(asPlane.Normal, faceNormal))
                            if (isBijnaGelijk(bottomOffSetValue, minOffset))
                                topFace = plFace;

                    if (bottomFaceNormal != null && topFaceNormal != null)
                        break;

                }

                // The direction from the top cap to the bottom cap follows the solid as Revit
                // built it. When it points against the sketch normal, it replaces Zras, so an
                // extrusion drawn toward the negative side keeps its real direction.
                DhGeRichting betweenPlaneNormal = GeoConv.convRichtingGeenGeoLenUnits(bottomFace.Origin - topFace.Origin).Genormaliseerd();
                if (Zras.InProduct(betweenPlaneNormal) < 0)
                    Zras = betweenPlaneNormal;

                // Both frames share the sketch axes. inverseExtruTrn carries the plane origin and
                // extruTrn has none. A nonzero min offset shifts both along local Z, for example
                // -5 moves the profile start 5 units (converted) below the sketch plane.
                DhGeTransformatie inverseExtruTrn = new DhGeTransformatie(Xras, Yras, Zras, planeOrigin);
                DhGeTransformatie extruTrn = new DhGeTransformatie(Xras, Yras, Zras, new DhGePunt());
                DhGeRichting offsetRelatif = new DhGeRichting(0.0, 0.0, GeoConv.ToGeoLenUnits(minOffset));
                if (minOffset != 0)
                {
                    extruTrn.Transformeer(offsetRelatif);
                    inverseExtruTrn.Verplaats(offsetRelatif);
                }

                // Mirrors the X axis while keeping Y and Z.
                DhGeTransformatie mirrorZAS = new DhGeTransformatie(new DhGePunt(-1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), new DhGePunt(0, 0, 0));

                // Als Handing T
                if (inverseExtruTrn.IsSpiegeling())
                {
                    plgPol.Transformeer(mirrorZAS);

                    DhGePunten toBeDuplicatedOrientation = inverseExtruTrn.GeefKolommen();
                    inverseExtruTrn = mirrorZAS.Inverteer() * extruTrn;
                    inverseExtruTrn.Verplaats(toBeDuplicatedOrientation[3]);

                }

                // maak nieuwe extrusion-binnenin-een-schaal element
                if (plgPol.Count == 1)
                    concept = new DhGeExtrudedPolygon(new DhGePolygoon(plgPol[0]), extrusieDikteGeo, inverseExtruTrn, extruOrientation, IsFlipped);
                else
                    concept = new DhGeExtrusionSet(plgPol, extrusieDikteGeo, inverseExtruTrn, extruOrientation, IsFlipped);
            }
            else if (element is Autodesk.Revit.DB.Sweep)
            {
                // A sweep becomes one DhGeSweep per profile loop along the first loop of its path,
                // in a host frame derived from the path.
                Autodesk.Revit.DB.Sweep sw = element as Autodesk.Revit.DB.Sweep;

                // haal path op
                CurveArray crvPath = null;
                Plane pl = null;

                // A path sketch also supplies the plane that defines the host frame below. A 3D
                // path leaves pl null, so the frame is derived from the path points instead.
                if (sw.PathSketch != null)
                {
                    crvPath = sw.PathSketch.Profile.get_Item(0);
                    pl = RevitVersieOndersteuning.getPlaneOfSketch(sw.PathSketch);
                }
                else if (sw.Path3d != null)
                    crvPath = sw.Path3d.get_CurveLoop(0);
                else if (sw.ProfileSymbol == null)
                    throw new Exception("Geen pad beschikbaar van sweep (ID:" + ZenneZo.Utils.GetIdValue(sw.Id).ToString() + ").");

                // The first path loop as a polyline. A curve type that cannot be converted aborts
                // the form.
                DhGePolylijn asPolylijn = DhGeometrieHelpers.CreatePolylijn(crvPath);
                if (asPolylijn == null)
                    throw new Exception("Niet ondersteund lijntype in pad van sweep (ID:" + ZenneZo.Utils.GetIdValue(sw.Id).ToString() + ").");

                // haal profielen op
                Dictionary<DhGePolygoon, DhGeTransformatie> polygonenMetTrafos = new Dictionary<DhGePolygoon, DhGeTransformatie>();
                DhGePolygoon polygoonBasis = null;
                DhGeRichting directionP = null;
                DhGeTransformatie profileTrn = null;
                // A profile from a loaded profile family is read from that family's own sketch,
                // using the symbol's angle, X and Y offsets and flip setting.
                if (sw.ProfileSketch == null)
                {
                    FamilySymbolProfile profFam = sw.ProfileSymbol;
                    double angle = profFam.Angle;
                    double offsetX = GeoConv.ToGeoLenUnits(profFam.XOffset);
                    double offsetY = GeoConv.ToGeoLenUnits(profFam.YOffset);
                    bool isFlipped = profFam.IsFlipped;
                    Autodesk.Revit.DB.Family famInNestedFamily = profFam.Profile.Family;

                    // EditFamily cannot run while a transaction is open on the document that owns
                    // the profile family, so the caller's transaction is committed first. Anything
                    // changed in it so far then stays committed instead of being rolled back at
                    // the end of ExportDocument.
                    TransactionStatus transStatus = TransactionStatus.Uninitialized;
                    if (famInNestedFamily.Document.IsModifiable)
                        transStatus = transaction.Commit();

                    // The profile family is opened as a separate document and closed without
                    // saving in the finally block below.
                    Document famDoc = famInNestedFamily.Document.EditFamily(famInNestedFamily);
                    try
                    {

                    // Haal Sketch van geneste family op om oriëntatie te bepalen
                    FilteredElementCollector fec3 = new FilteredElementCollector(famDoc);
                    IList<Element> lstSketches = fec3.OfClass(typeof(Sketch)).ToElements();
                    // The profile family must hold a single sketch, because its plane origin is
                    // the reference point for the profile offsets.
                    if (lstSketches.Count > 1)
                        throw new Exception("Meerdere sketches gevonden voor het profiel (ID:" + ZenneZo.Utils.GetIdValue(sw.Id).ToString() + ").");

                    Sketch sketch1 = lstSketches[0] as Sketch;
                    Plane pl1 = RevitVersieOndersteuning.getPlaneOfSketch(sketch1);
                    DhGePunt origin = GeoConv.NaarPunt(pl1.Origin);

                    // Only the first path segment decides the profile frame, so later path
                    // segments do not change it.
                    DhGeSegment asSegment = asPolylijn[0];

                    DhGeRichting segRichting = new DhGeRichting(asSegment.BeginPunt, asSegment.EindPunt).Genormaliseerd();

                    DhGeRichting pathRichting = null;
                    DhGeRichting colDir = null;
                    // When a component of the path direction is nearly zero, the matching negative
                    // axis is perpendicular to it. Otherwise the direction is turned a quarter
                    // turn in the XY plane with z zeroed.
                    if (Math.Abs(segRichting.x) < DhGeRichting.HoekTolerantie)
                        pathRichting = -(DhGeRichting.XAs());
                    else if (Math.Abs(segRichting.y) < DhGeRichting.HoekTolerantie)
                        pathRichting = -(DhGeRichting.YAs());
                    else if (Math.Abs(segRichting.z) < DhGeRichting.HoekTolerantie)
                        pathRichting = -(DhGeRichting.ZAs());
                    else
                        pathRichting = new DhGeRichting(-segRichting.y, segRichting.x, 0);
                    // As an example of the last branch, segRichting (0.48, 0.6, 0.64) has no
                    // component under tolerance and gives (-0.6, 0.48, 0), which normalises to
                    // about (-0.781, 0.625, 0).
                    pathRichting.Normaliseer();

                    // The profile frame uses pathRichting, colDir and the first segment's
                    // direction as its columns, with no translation.
                    colDir = segRichting.UitProduct(pathRichting);
                    colDir.Normaliseer();
                    profileTrn = new DhGeTransformatie(pathRichting, colDir, segRichting, new DhGePunt());

                    // creëer de polygonen
                    for (int i = 0; i < sketch1.Profile.Size; i++)
                    {
                        DhGePolylijn mijnPolylijn = DhGeometrieHelpers.CreatePolylijn(sketch1.Profile.get_Item(i));
                        if (mijnPolylijn == null)
                            throw new Exception("Niet ondersteund lijntype in profiel van sweep (ID:" + ZenneZo.Utils.GetIdValue(sw.Id).ToString() + ").");

                        polygoonBasis = new DhGePolygoon(mijnPolylijn);

                        // The vector from the profile sketch's plane origin to the loop's first
                        // point, taken before the polygon is flipped or rotated.
                        directionP = new DhGeRichting(origin, polygoonBasis.PolylijnPunten[0]);

                        // The polygon is mirrored in Y when the profile is flipped, then rotated
                        // about Z by the symbol angle. The transform keeps those steps and then
                        // also gets the first-point vector plus the X and Y offsets as its
                        // translation.
                        DhGeTransformatie planePlacementTrn = new DhGeTransformatie();
                        if (isFlipped)
                            planePlacementTrn.SpiegelY(0);
                        planePlacementTrn.RoteerZ(angle);
                        polygoonBasis.Transformeer(planePlacementTrn);

                        directionP += new DhGeRichting(offsetX, offsetY, 0);

                        planePlacementTrn.Verplaats(directionP);

                        // A polygon is the dictionary key, so each profile loop gets its own
                        // entry. Each sweep created below uses the polygon of its own entry.
                        polygonenMetTrafos.Add(polygoonBasis, planePlacementTrn);
                    }

                    }
                    finally
                    {
                        if (RevitVersieOndersteuning.isValid(famDoc))
                            famDoc.Close(false);
                    }

                    // Restarts the caller's transaction only when it was committed above, so
                    // ExportDocument finds it open again.
                    if (transStatus != TransactionStatus.Uninitialized)
                        transStatus = transaction.Start();
                }
                else
                {
                    // A profile drawn in the sweep itself uses its own sketch plane as the profile
                    // frame, with the translation left out.
                    Sketch sketch1 = sw.ProfileSketch;
                    Plane pl1 = RevitVersieOndersteuning.getPlaneOfSketch(sketch1);
                    DhGeRichting xRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.XVec);
                    DhGeRichting yRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.YVec);
                    DhGeRichting zRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.Normal);
                    DhGePunt origin = GeoConv.NaarPunt(pl1.Origin);
                    profileTrn = new DhGeTransformatie(xRicht, yRicht, zRicht, new DhGePunt());
                    // creëer de polygonen
                    for (int i = 0; i < sketch1.Profile.Size; i++)
                    {
                        DhGePolylijn mijnPolylijn = DhGeometrieHelpers.CreatePolylijn(sw.ProfileSketch.Profile.get_Item(i));
                        if (mijnPolylijn == null)
                            throw new Exception("Niet ondersteund lijntype in profiel van sweep (ID:" + ZenneZo.Utils.GetIdValue(sw.Id).ToString() + ").");

                        polygoonBasis = new DhGePolygoon(mijnPolylijn);

                        directionP = new DhGeRichting(origin, polygoonBasis.PolylijnPunten[0]);

                        // Moves the polygon into the sketch plane's local coordinates.
                        DhGeTransformatie pathTransformation = new DhGeTransformatie(xRicht, yRicht, zRicht, origin).Inverteer();
                        polygoonBasis.Transformeer(pathTransformation);

                        // Expresses the first-point vector in the profile frame, which then
                        // becomes the only content of the placement transform.
                        profileTrn.Inverteer().Transformeer(directionP);

                        DhGeTransformatie profilePlacementTrn = new DhGeTransformatie();

                        profilePlacementTrn.Verplaats(directionP);

                        polygonenMetTrafos.Add(polygoonBasis, profilePlacementTrn);

                    }
                }

                DhGeTransformatie padTrn = new DhGeTransformatie();
                DhGeTransformatie hostTransf = new DhGeTransformatie();

                // A path sketch plane gives the host frame's axes directly. Otherwise a plane
                // through the first three path points is used, with its origin moved to zero so
                // that only its orientation remains.
                if (pl != null)
                {
                    DhGeRichting xRicht = GeoConv.convRichtingGeenGeoLenUnits(pl.XVec);
                    DhGeRichting yRicht = GeoConv.convRichtingGeenGeoLenUnits(pl.YVec);
                    DhGeRichting zRicht = GeoConv.convRichtingGeenGeoLenUnits(pl.Normal);
                    hostTransf = new DhGeTransformatie(xRicht, yRicht, zRicht, new DhGePunt());
                }
                else
                {
                    hostTransf = new DhGeBasisVlakPlat(asPolylijn.PolylijnPunten[0], asPolylijn.PolylijnPunten[1], asPolylijn.PolylijnPunten[2]).NaarGlobaal;
                    hostTransf.VerplaatsRelatief(hostTransf.GeefKolommen()[3], new DhGePunt());
                }

                // The path start is copied before the path is transformed below, so padTrn is
                // placed at the original start point.
                DhGePunt segmentStart = asPolylijn.PolylijnPunten[0].Copy() as DhGePunt;


                // The path goes into host-local coordinates. The host frame is combined with the
                // inverse profile frame, and padTrn becomes the profile frame moved to the path
                // start.
                asPolylijn.Transformeer(hostTransf.Inverteer());
                hostTransf = hostTransf * profileTrn.Inverteer();
                padTrn = padTrn * profileTrn;

                padTrn.Verplaats(segmentStart);

                // maak nieuwe sweep-element
                concept = new DhGePrimitivesCollection();
                // Every loop is swept along the same path with the same host and path transforms
                // and differs only in its placement.
                foreach (KeyValuePair<DhGePolygoon, DhGeTransformatie> kvp in polygonenMetTrafos)
                {
                    DhGeTransformatie pltrn = kvp.Value;
                    (concept as DhGePrimitivesCollection).Add(new DhGeSweep(kvp.Key, asPolylijn, padTrn, hostTransf, pltrn), true);
                }
                // A single sweep is returned by itself instead of inside a one-item collection.
                if ((concept as DhGePrimitivesCollection).Count == 1)
                    concept = (concept as DhGePrimitivesCollection)[0];
            }
            else if (element is Autodesk.Revit.DB.Revolution)
            {
                // A revolve becomes one DhGeRevolve per profile loop, with a path built as
                // circular arcs around the axis in sketch-local coordinates.
                Revolution rElement = element as Autodesk.Revit.DB.Revolution;
                concept = new DhGePrimitivesCollection();

                //The revolution axis must be a straight line 
                DhGeLijnSegment theAxis = DhGeometrieHelpers.CreateSegment(rElement.Axis.GeometryCurve) as DhGeLijnSegment;

                // haal profiel op
                Plane pl1 = RevitVersieOndersteuning.getPlaneOfSketch(rElement.Sketch);
                DhGeRichting xRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.XVec);
                DhGeRichting yRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.YVec);
                DhGeRichting zRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.Normal);
                DhGePunt origin = GeoConv.NaarPunt(pl1.Origin);
                double StartHoek = rElement.StartAngle;
                double EndHoek = rElement.EndAngle;

                DhGeTransformatie orientation = new DhGeTransformatie(xRicht, yRicht, zRicht, origin);
                DhGeTransformatie revOrientation = new DhGeTransformatie(xRicht, yRicht, zRicht, new DhGePunt());
                DhGeTransformatie inverOrientation = orientation.Inverteer();
                // The axis and every profile below are moved into sketch-plane coordinates, so the
                // side tests and arcs work in that plane.
                theAxis.Transformeer(inverOrientation);
                DhGeRichting dir = DhGeRichting.ZAs();

                foreach (CurveArray cv in rElement.Sketch.Profile)
                {
                    DhGePolylijn mijnPolylijn = DhGeometrieHelpers.CreatePolylijn(cv);
                    if (mijnPolylijn == null)
                        throw new Exception("Niet ondersteund lijntype in profiel van revolve (ID:" + ZenneZo.Utils.GetIdValue(rElement.Id).ToString() + ").");
                    mijnPolylijn.Transformeer(inverOrientation);
                    // The axis direction is reversed when the profile lies on the positive side of
                    // the axis according to LigtProfielLinks, so the arcs turn the same way for
                    // profiles on either side.
                    DhGeRichting tempDir = new DhGeRichting(theAxis.BeginPunt, theAxis.EindPunt).Genormaliseerd();
                    if (LigtProfielLinks(theAxis, mijnPolylijn) > 0)
                        tempDir *= -1;
                    DhGePunt startPunt = null;

                    //Vind een punt van het profiel dat niet op de as ligt
                    double dist = 0.0;
                    DhGePunt puntOpAs = new DhGePunt();

                    // Walks the profile points until one lies at least PuntTolerantie from the
                    // axis, because an arc needs a nonzero radius. puntOpAs is its projection on
                    // the axis, which becomes the arc centre.
                    int checkPunt = 0;
                    while (dist < DhGePunt.PuntTolerantie)
                    {
                        startPunt = mijnPolylijn.PolylijnPunten[checkPunt];
                        puntOpAs = theAxis.Projecteer(startPunt);
                        dist = puntOpAs.Afstand(startPunt);
                        checkPunt++;
                    }

                    // The vector from the off-axis point to the profile's first point. It is taken
                    // before startPunt can be reassigned below and later becomes planeTrn.
                    DhGePunt Startvector = mijnPolylijn.PolylijnPunten[0] - startPunt;

                    DhGePolylijn profielInOrigin = new DhGePolylijn();

                    // A sweep angle within tolerance of 2π becomes a full circle made of two half
                    // arcs. The second half starts at the first half's third polyline point.
                    if (Math.PI * 2 - Math.Abs(EndHoek - StartHoek) < DhGeRichting.HoekTolerantie)
                    {
                        profielInOrigin.Add(new DhGeBoogSegment(startPunt, puntOpAs, Math.PI, tempDir));
                        profielInOrigin.Add(new DhGeBoogSegment(profielInOrigin.PolylijnPunten[2], puntOpAs, Math.PI, tempDir));
                    }
                    else
                    {
                        // Otherwise the angles are put in order and one arc is built through the
                        // end, middle and start angles. For example 0 and π/2 give a middle of
                        // π/4, and the points are rotated by -π/2, -π/4 and 0 about the axis
                        // direction.
                        if (StartHoek > EndHoek)
                        {
                            double tempHoek = StartHoek;
                            StartHoek = EndHoek;
                            EndHoek = tempHoek;
                        }
                        double middle = (EndHoek + StartHoek) * 0.5;

                        DhGeRichting center = new DhGeRichting(puntOpAs, startPunt);
                        DhGeTransformatie trnEnd = new DhGeTransformatie();
                        trnEnd.Roteer(tempDir, -EndHoek);
                        DhGePunt endBoog = puntOpAs + (DhGePunt)(center * trnEnd);

                        DhGeTransformatie trnMid = new DhGeTransformatie();
                        trnMid.Roteer(tempDir, -middle);
                        DhGePunt midBoog = puntOpAs + (DhGePunt)(center * trnMid);

                        DhGeTransformatie trnStart = new DhGeTransformatie();
                        trnStart.Roteer(tempDir, -StartHoek);
                        DhGePunt startBoog = puntOpAs + (DhGePunt)(center * trnStart);

                        DhGeBoogSegment boog = new DhGeBoogSegment(endBoog, midBoog, startBoog);

                        profielInOrigin.Add(boog);
                        // For a partial revolve the path direction follows the arc's start
                        // tangent, and the start point moves to the arc's first point, the point
                        // at the end angle.
                        dir = boog.GeefStartRichting().Genormaliseerd();
                        startPunt = profielInOrigin.PolylijnPunten[0];
                    }

                    // The path frame uses the axis-to-start direction, the path direction and the
                    // axis direction. The path is moved into it, while the plane transform is the
                    // sketch frame translated to the start point as seen from the plane origin.
                    DhGePunt profThreek = startPunt.Copy() as DhGePunt;
                    revOrientation.Transformeer(profThreek);
                    DhGeRichting newY = (new DhGeRichting(puntOpAs, startPunt)).Genormaliseerd();
                    DhGeTransformatie pathTRN = new DhGeTransformatie(newY, dir, tempDir, new DhGePunt());
                    DhGeTransformatie planeRevOrigintrn = orientation.Copy() as DhGeTransformatie;
                    DhGeTransformatie planeTrn = new DhGeTransformatie(Startvector);
                    planeRevOrigintrn.Verplaats(profThreek);
                    DhGeTransformatie pathRevOrigin = pathTRN.Copy() as DhGeTransformatie;
                    pathRevOrigin = pathRevOrigin.Inverteer();

                    // Transformeer pad naar origin
                    profielInOrigin.Transformeer(pathRevOrigin);

                    (concept as DhGePrimitivesCollection).Add(new DhGeRevolve(new DhGePolygoon(mijnPolylijn), profielInOrigin, planeRevOrigintrn, pathTRN, planeTrn, orientation, theAxis, rElement.StartAngle, rElement.EndAngle), true);
                }

                // A single revolve is returned directly instead of inside a one-item collection.
                if ((concept as DhGePrimitivesCollection).Count == 1)
                    concept = (concept as DhGePrimitivesCollection)[0];
            }
            else if (element is Blend)
            {

                // A blend becomes a DhGeBlend between the first loops of its bottom and top
                // sketches. The length is the top offset minus the bottom offset; for example
                // converted offsets 2 and 10 give a length of 8.
                Blend bElement = element as Blend;
                double pathLengtheGeo = GeoConv.ToGeoLenUnits(bElement.BottomOffset);
                double pathLength = GeoConv.ToGeoLenUnits(bElement.TopOffset) - pathLengtheGeo;

                VertexIndexPairArray vipArray = bElement.GetVertexConnectionMap();
                // The last vertex connection pair tells which top vertex is joined to which bottom
                // vertex. Their index difference is used below to rotate the top profile.
                VertexIndexPair vipEindHoofd = vipArray[vipArray.Size - 1];

                //Index op BottomSketch of TopSketch
                int vtxTopBeginHoofd = vipEindHoofd.Top;
                int vtxBotBeginHoofd = vipEindHoofd.Bottom;

                int geenIndex = vtxTopBeginHoofd - vtxBotBeginHoofd;


                // Only the first loop of each sketch is used, and both loops must have the same
                // number of segments, because segments are paired one to one.
                CurveArray BotCV = bElement.BottomSketch.Profile[0];
                CurveArray TopCV = bElement.TopSketch.Profile[0];

                if (BotCV.Size != TopCV.Size)
                    throw new Exception("Onder- en bovenprofiel van blend (ID:" + ZenneZo.Utils.GetIdValue(bElement.Id).ToString() + ") hebben verschillend aantal segmenten.");

                Plane pl1 = RevitVersieOndersteuning.getPlaneOfSketch(bElement.BottomSketch);

                DhGeTransformatie transformatie = new DhGeTransformatie();

                DhGePolylijn mijnBotPolylijn = DhGeometrieHelpers.CreatePolylijn(BotCV);
                DhGePolylijn mijnTopPolylijn = DhGeometrieHelpers.CreatePolylijn(TopCV);
                if (mijnBotPolylijn == null)
                    throw new Exception("Niet ondersteund lijntype in onderprofiel van blend (ID:" + ZenneZo.Utils.GetIdValue(bElement.Id).ToString() + ").");

                if (mijnTopPolylijn == null)
                    throw new Exception("Niet ondersteund lijntype in bovenprofiel van blend (ID:" + ZenneZo.Utils.GetIdValue(bElement.Id).ToString() + ").");

                DhGeRichting xRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.XVec);
                DhGeRichting yRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.YVec);
                DhGeRichting zRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.Normal);
                DhGePunt origin = GeoConv.NaarPunt(pl1.Origin);

                //22530 -> Solid bereken via SOLID
                Solid sol = element.get_Geometry(new Options() { IncludeNonVisibleObjects = true }).FirstOrDefault() as Solid;
                // Without a solid the still-null concept is returned.
                if (sol == null)
                    return concept;

                // The blend direction comes from the solid, not from the sketch. Face 1's normal
                // is scaled by the signed distance between the origins of faces 0 and 1, so zRicht
                // points from face 1 toward face 0's plane. A distance of -8 gives the reversed
                // normal.
                Autodesk.Revit.DB.PlanarFace frontFace = sol.Faces.get_Item(0) as PlanarFace;
                Autodesk.Revit.DB.PlanarFace bottomFace = sol.Faces.get_Item(1) as PlanarFace;

                XYZ frontFaceNorm = RevitVersieOndersteuning.PlanarFaceNormaal(bottomFace);
                XYZ frontFaceOrg = frontFace.Origin;
                XYZ bottomFaceOrg = bottomFace.Origin;

                XYZ translP = frontFaceOrg - bottomFaceOrg;
               
                double faceDiff = frontFaceNorm.DotProduct(translP);

                zRicht = GeoConv.convRichtingGeenGeoLenUnits(((frontFaceOrg + faceDiff * frontFaceNorm) - frontFaceOrg).Normalize());
                // Y is rebuilt from the new Z and the sketch X through UitProduct, so the frame
                // follows the corrected direction.
                yRicht = zRicht.UitProduct(xRicht);

                DhGeTransformatie blndInst = new DhGeTransformatie(xRicht, yRicht, zRicht, origin);
                // This copy keeps the frame before any offset or mirroring and is passed to
                // DhGeBlend as its last argument.
                transformatie = blndInst.Copy() as DhGeTransformatie;

                DhGeTransformatie blndMain = new DhGeTransformatie(xRicht, yRicht, zRicht, new DhGePunt());

                mijnBotPolylijn.Transformeer(blndInst.Inverteer());
                mijnTopPolylijn.Transformeer(blndInst.Inverteer());

                DhGePolygoon pol1 = new DhGePolygoon(mijnBotPolylijn);
                DhGePolygoon pol2 = new DhGePolygoon(mijnTopPolylijn);

                // A negative drawing direction is reversed, so both profiles have the same winding
                // before their segments are paired.
                int richting1 = pol1.Tekenrichting();
                int richting2 = pol2.Tekenrichting();
                if (richting2 < 0)
                    mijnTopPolylijn.DraaiOm();
                if (richting1 < 0)
                    mijnBotPolylijn.DraaiOm();

                // A negative shift wraps around the segment count. For example, with 4 segments a
                // shift of -1 becomes 3, and the top profile is reordered as segments 3, 0, 1, 2
                // so that its start lines up with the bottom start.
                geenIndex = vtxTopBeginHoofd - vtxBotBeginHoofd;

                //bepaal verschil tussen index
                if (geenIndex != 0)
                {
                    if (geenIndex < 0)
                        geenIndex = mijnTopPolylijn.Segmenten.Count + geenIndex;

                    DhGePolylijn reindexedPolylijn = new DhGePolylijn();
                    for (int i = geenIndex; i < mijnTopPolylijn.Segmenten.Count; i++)
                        reindexedPolylijn.Add(mijnTopPolylijn.Segmenten[i]);

                    for (int i = 0; i < geenIndex; i++)
                        reindexedPolylijn.Add(mijnTopPolylijn.Segmenten[i]);

                    mijnTopPolylijn = reindexedPolylijn;
                }

                // A nonzero bottom offset moves both frames along local Z to the bottom profile's
                // height.
                if (pathLengtheGeo != 0)
                {
                    DhGePunt verschil = new DhGePunt(0, 0, pathLengtheGeo);
                    blndMain.Transformeer(verschil);
                    blndInst.Verplaats(verschil);
                }

                DhGeTransformatie rotThreek = new DhGeTransformatie();
                rotThreek.Schakel3DUit();
                mijnBotPolylijn.Transformeer(rotThreek);
                mijnTopPolylijn.Transformeer(rotThreek);

                DhGeTransformatie mirrorZAS = new DhGeTransformatie(new DhGePunt(-1, 0, 0),
                                                                           new DhGePunt(0, 1, 0),
                                                                           new DhGePunt(0, 0, 1),
                                                                           new DhGePunt(0, 0, 0));
                // Als Handing T
                if (blndInst.IsSpiegeling())
                {
                    DhGePunten toBeDuplicatedOrientation = blndInst.GeefKolommen();
                    mijnBotPolylijn.Transformeer(mirrorZAS);
                    mijnTopPolylijn.Transformeer(mirrorZAS);

                    blndInst = mirrorZAS.Inverteer() * blndMain;
                    blndInst.Verplaats(toBeDuplicatedOrientation[3]);
                    blndMain = new DhGeTransformatie(blndInst.GeefKolommen()[0], blndInst.GeefKolommen()[1], blndInst.GeefKolommen()[2], new DhGePunt());
                }

                // Both frames move to the bottom profile's first point. The top's first point
                // relative to it becomes the translation of checkTrans.
                DhGePunt offset = mijnBotPolylijn.PolylijnPunten[0].Copy() as DhGePunt;
                DhGePunt topVerschil = mijnTopPolylijn.PolylijnPunten[0] - offset;
                blndMain.Transformeer(offset);
                blndInst.Verplaats(offset);

                DhGeTransformatie checkTrans = new DhGeTransformatie(new DhGePunt(1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), topVerschil);
                concept = new DhGeBlend(new DhGePolygoon(mijnBotPolylijn), new DhGePolygoon(mijnTopPolylijn), pathLength, blndInst, checkTrans, transformatie);
            }
            else if (element is SweptBlend)
            {
                // A swept blend along one straight line is built as a DhGeBlend like a plain
                // blend. Any other path is triangulated from the solid into a DhGeBrep.
                SweptBlend swbElement = element as SweptBlend;

                CurveArray BotCV = swbElement.BottomSketch.Profile[0];
                CurveArray TopCV = swbElement.TopSketch.Profile[0];

                CurveArrArray pathco = swbElement.PathSketch.Profile;

                CurveArray mainPath = null;
                Boolean IsLine = false;
                // Only a path sketch with exactly one loop made of a single Line counts as
                // straight.
                if (pathco.Size == 1)
                {
                    mainPath = pathco[0];

                    if (mainPath.Size == 1 && mainPath[0] is Line)
                    {
                        IsLine = true;
                    }
                }

                if (IsLine)
                {
                    // The length of the single path line, in geometry length units, is the blend
                    // length.
                    double pathLengte = GeoConv.ToGeoLenUnits(((mainPath.get_Item(0) as Line)).Length);
                    VertexIndexPairArray vipArray = swbElement.GetVertexConnectionMap();
                    VertexIndexPair vipEindHoofd = vipArray[vipArray.Size - 1];

                    //Index op BottomSketch of TopSketch
                    int vtxTopBeginHoofd = vipEindHoofd.Top;
                    int vtxBotBeginHoofd = vipEindHoofd.Bottom;

                    int geenIndex = vtxTopBeginHoofd - vtxBotBeginHoofd;

                    if (BotCV.Size != TopCV.Size)
                        throw new Exception("Onder- en bovenprofiel van blend (ID:" + ZenneZo.Utils.GetIdValue(swbElement.Id).ToString() + ") hebben verschillend aantal segmenten.");

                    Plane pl1 = RevitVersieOndersteuning.getPlaneOfSketch(swbElement.BottomSketch);
                    DhGeTransformatie transformatie = new DhGeTransformatie();

                    DhGePolylijn mijnBotPolylijn = DhGeometrieHelpers.CreatePolylijn(BotCV);
                    if (mijnBotPolylijn == null)
                        throw new Exception("Niet ondersteund lijntype in onderprofiel van blend (ID:" + ZenneZo.Utils.GetIdValue(swbElement.Id).ToString() + ").");

                    DhGePolylijn mijnTopPolylijn = DhGeometrieHelpers.CreatePolylijn(TopCV);
                    if (mijnTopPolylijn == null)
                        throw new Exception("Niet ondersteund lijntype in bovenprofiel van blend (ID:" + ZenneZo.Utils.GetIdValue(swbElement.Id).ToString() + ").");

                    DhGeRichting xRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.XVec);
                    DhGeRichting yRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.YVec);
                    DhGeRichting zRicht = GeoConv.convRichtingGeenGeoLenUnits(pl1.Normal);
                    DhGePunt origin = GeoConv.NaarPunt(pl1.Origin);

                    DhGeTransformatie blndInst = new DhGeTransformatie(xRicht, yRicht, zRicht, origin);
                    transformatie = blndInst.Copy() as DhGeTransformatie;

                    DhGeTransformatie blndMain = new DhGeTransformatie(xRicht, yRicht, zRicht, new DhGePunt());

                    mijnBotPolylijn.Transformeer(blndInst.Inverteer());
                    mijnTopPolylijn.Transformeer(blndInst.Inverteer());

                    DhGePolygoon pol1 = new DhGePolygoon(mijnBotPolylijn);
                    DhGePolygoon pol2 = new DhGePolygoon(mijnTopPolylijn);

                    int richting1 = pol1.Tekenrichting();
                    int richting2 = pol2.Tekenrichting();
                    if (richting2 < 0)
                        mijnTopPolylijn.DraaiOm();
                    if (richting1 < 0)
                        mijnBotPolylijn.DraaiOm();

                    Options geomOptions = new Options();
                    geomOptions.IncludeNonVisibleObjects = true;
                    Solid sol = element.get_Geometry(geomOptions).FirstOrDefault() as Solid;
                    if (sol != null)
                    {
                        // The normal of face 0 (face 1 for a non-positive length) is compared with
                        // the sketch normal. When they differ, the face normal becomes Z and the
                        // vertex shift is negated, so a shift of 1 becomes -1 and then wraps to
                        // the segment count minus 1.
                        Autodesk.Revit.DB.PlanarFace frontFace = sol.Faces.get_Item(pathLengte > 0 ? 0 : 1) as PlanarFace;
                        DhGeRichting normal = new DhGeRichting(frontFace.FaceNormal().X, frontFace.FaceNormal().Y, frontFace.FaceNormal().Z);
                        if (!zRicht.Equals(normal))
                        {
                            zRicht = normal;
                            geenIndex *= -1;
                        }

                        blndInst = new DhGeTransformatie(xRicht, yRicht, zRicht, origin);
                        blndMain = new DhGeTransformatie(xRicht, yRicht, zRicht, new DhGePunt()); 
                    }

                    // The top profile is reordered as in the plain blend, so its first segment
                    // pairs with the bottom's first segment.
                    if (geenIndex != 0)
                    {
                        if (geenIndex < 0)
                            geenIndex = mijnTopPolylijn.Segmenten.Count + geenIndex;

                        DhGePolylijn reindexedPolylijn = new DhGePolylijn();
                        for (int i = geenIndex; i < mijnTopPolylijn.Segmenten.Count; i++)
                            reindexedPolylijn.Add(mijnTopPolylijn.Segmenten[i]);

                        for (int i = 0; i < geenIndex; i++)
                            reindexedPolylijn.Add(mijnTopPolylijn.Segmenten[i]);

                        mijnTopPolylijn = reindexedPolylijn;
                    }


                    DhGeTransformatie rotThreek = new DhGeTransformatie();
                    rotThreek.Schakel3DUit();
                    mijnBotPolylijn.Transformeer(rotThreek);

                    mijnTopPolylijn.Transformeer(rotThreek);
                    
                    DhGeTransformatie mirrorZAS = new DhGeTransformatie(new DhGePunt(-1, 0, 0),
                                                                               new DhGePunt(0, 1, 0),
                                                                               new DhGePunt(0, 0, 1),
                                                                               new DhGePunt());
                    // Als Handing T
                    if (blndInst.IsSpiegeling())
                    {
                        DhGePunten toBeDuplicatedOrientation = blndInst.GeefKolommen();
                        DhGeTransformatie orientatieZonderOrigin = new DhGeTransformatie(toBeDuplicatedOrientation[0], toBeDuplicatedOrientation[1], toBeDuplicatedOrientation[2], new DhGePunt());
                        mijnBotPolylijn.Transformeer(mirrorZAS);
                        mijnTopPolylijn.Transformeer(mirrorZAS);

                        blndInst = mirrorZAS.Inverteer() * orientatieZonderOrigin;
                        blndInst.Verplaats(toBeDuplicatedOrientation[3]);
                        blndMain = new DhGeTransformatie(blndInst.GeefKolommen()[0], blndInst.GeefKolommen()[1], blndInst.GeefKolommen()[2], new DhGePunt());

                    }

                    // As in the plain blend, the frames move to the bottom's first point and
                    // checkTrans carries the top's offset from it.
                    DhGePunt offset = mijnBotPolylijn.PolylijnPunten[0].Copy() as DhGePunt;
                    DhGePunt topVerschil = mijnTopPolylijn.PolylijnPunten[0] - offset;

                    blndMain.Transformeer(offset);
                    blndInst.Verplaats(offset);

                    DhGeTransformatie checkTrans = new DhGeTransformatie(new DhGePunt(1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), topVerschil);


                    concept = new DhGeBlend(new DhGePolygoon(mijnBotPolylijn), new DhGePolygoon(mijnTopPolylijn), pathLengte, blndInst, checkTrans, transformatie);
                }
                else
                {
                    Options geomOptions = new Options();
                    geomOptions.IncludeNonVisibleObjects = true;
                    Solid sol = element.get_Geometry(geomOptions).FirstOrDefault() as Solid;

                    // Without a solid the concept stays null and CreateConcept returns null.
                    if (sol != null)
                    {
                        List<double> vertexOfNum = new List<double>();
                        List<int> lijnPointVert = new List<int>();

                        int meshId = 0;
                        foreach (Autodesk.Revit.DB.Face mFace in sol.Faces)
                        {
                            // Each face is triangulated separately and vertices are not shared.
                            // Every triangle adds nine coordinates, vertex 0 then 2 then 1, which
                            // reverses Revit's order.
                            Autodesk.Revit.DB.Mesh mPaniel = mFace.Triangulate();

                            for (int i = 0; i < mPaniel.NumTriangles; i++)
                            {
                                MeshTriangle triangle = mPaniel.get_Triangle(i);

                                DhGePunt mVertex = GeoConv.NaarPunt(triangle.get_Vertex(0));
                                DhGePunt mVertex3 = GeoConv.NaarPunt(triangle.get_Vertex(2));
                                DhGePunt mVertex2 = GeoConv.NaarPunt(triangle.get_Vertex(1));

                                vertexOfNum.Add(mVertex.x); vertexOfNum.Add(mVertex.y); vertexOfNum.Add(mVertex.z);
                                vertexOfNum.Add(mVertex3.x); vertexOfNum.Add(mVertex3.y); vertexOfNum.Add(mVertex3.z);
                                vertexOfNum.Add(mVertex2.x); vertexOfNum.Add(mVertex2.y); vertexOfNum.Add(mVertex2.z);


                                // Each triangle adds its three vertex indices followed by -1 as a
                                // separator. For example the second triangle (meshId 1) adds 3, 4,
                                // 5, -1.
                                lijnPointVert.Add(meshId * 3);
                                lijnPointVert.Add(meshId * 3 + 1);
                                lijnPointVert.Add(meshId * 3 + 2);
                                lijnPointVert.Add(-1);
                                ++meshId;
                            }
                        }
                        double[] vetCbr = vertexOfNum.ToArray();
                        int[] pointsCbr = lijnPointVert.ToArray();

                        concept = new DhGeBrep(vetCbr, pointsCbr);
                    }
                }
            }

            // The static precision is set for every form type that gets this far, before the null
            // check, so it also changes when no concept was made.
            DhGeRDFEngineConcept.SegmentatiePrecisie = mCurrentSegmentationPrecision;

            if (concept == null)
                return null;

            // haal alle connectors van dit element op
            if (!(concept is DhGeBrep))
                KoppelConnectors(concept, naarglobaal);

            // check of losse void moet toegevoegd worden
            if (isLosseVoid)
                concept = new DhGeBooleanOperation(null, concept, DhGeBooleanOperationType.difference);

            return concept;
        }

        /// <summary>
        /// Loads a drawing-style file by name and returns its geometry container. StijlObjectDefID
        /// receives the id of the definition it holds. Returns null when the file is missing or its
        /// content is not a DhGeInhoud.
        /// </summary>
        public DhGeGeometrie LeesTekenStijl(string TekenStijlNaam, string TekenStijlenPad, out Guid StijlObjectDefID)
        {
            StijlObjectDefID = Guid.Empty;
            DhAfbeeldstijlDocument mijnAfbeeldstijlDocument = new DhAfbeeldstijlDocument();

            // An empty path falls back to the configured style folder at the Buro level.
            if (TekenStijlenPad == "")
                TekenStijlenPad = DhConfiguratie.GeefAfbeeldstijlenPad(DhConfiguratie.NivoType.Buro);

            // The extension is taken from the given name and the name keeps only its bare file
            // name. For example "Onbepaald.dhg" gives ".dhg" and "Onbepaald", and any folder part
            // of the name is dropped.
            string extensie = Path.GetExtension(TekenStijlNaam).ToLower();
            TekenStijlNaam = Path.GetFileNameWithoutExtension(TekenStijlNaam);
            //Controls whether there is dhg extension defined in XML position and if not use dha. if it doesn't exist, fall back to DHG.
            if (extensie == "")
            {
                // Eerst dha proberen.
                extensie = ".dha";
                // A name without extension tries .dha, then .dhg, then .xml, in that order. For
                // example with only the .dhg file present, .dhg is chosen, and when none exists
                // the name ends up with .dha again.
                if (!DhBestandsSysteem.BestandBestaat(TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + extensie))
                {
                    // Dan dhg proberen.
                    extensie = ".dhg";
                    if (!DhBestandsSysteem.BestandBestaat(TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + extensie))
                    {
                        // Dan xml proberen.
                        extensie = ".xml";
                        if (!DhBestandsSysteem.BestandBestaat(TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + extensie))
                            extensie = ".dha"; // Dit is dan alle kans gefaald, daarom dan weer terug naar dha.
                    }
                }
            }
            string bestandsNaam = TekenStijlenPad + Path.DirectorySeparatorChar + TekenStijlNaam + extensie;


            ((DhBasisDocument)mijnAfbeeldstijlDocument).ForceerBestandsNaam(bestandsNaam);
            DhGeInhoud mijnInhoud = null;

            // en lees het
            if (DhBestandsSysteem.BestandBestaat(DhBestandsSysteem.GeefVolledigPad(((DhBasisDocument)mijnAfbeeldstijlDocument).BestandsNaam)))
            {
                // The document loads its content from the forced file name. Content of another
                // kind ends the call with null.
                mijnInhoud = (((DhBasisDocument)mijnAfbeeldstijlDocument).Inhoud as DhGeInhoud);
                if (mijnInhoud == null)
                    return null;
            }
            // als gelukt in de afbeeldstijlen laden
            if (mijnInhoud != null)
            {
                // Several definitions are wrapped into one definition named after the style, so
                // the file yields a single style definition.
                if (((DhBasisObjecten)mijnInhoud.Container.AfbeeldDefinities).Count > 1)
                {
                    DhGeAfbeeldstijlDefinitie tmpAfbeeldStijl = new DhGeAfbeeldstijlDefinitie(TekenStijlNaam, mijnInhoud.Container.AfbeeldDefinities);
                    ((DhBasisObjecten)mijnInhoud.Container.AfbeeldDefinities).Clear();
                    mijnInhoud.Container.AfbeeldDefinities.Add(tmpAfbeeldStijl);
                }


                // After the wrap the container holds one definition, so the last id seen is the id
                // of that definition.
                foreach (DhGeDefinitie def in mijnInhoud.Container.AfbeeldDefinities)
                    StijlObjectDefID = def.ObjectId;
                return mijnInhoud.Container;
            }
            else
                return null;
        }

        private DhGeAfbeeldstijlDefinitie GeefAfbeeldstijlDocument(string mijnAfbeeldstijl)
        {
            DhBasisDocumentReferentie mijnDocRef = new DhBasisDocumentReferentie();
            mijnDocRef.Document = new DhAfbeeldstijlDocument();
            mijnDocRef.Document.BestandsNaam = mijnAfbeeldstijl;
            DhGeInhoud mijnInhoud = (mijnDocRef.Document.Inhoud as DhGeInhoud);

            if (mijnInhoud != null)
            {
                return new DhGeAfbeeldstijlDefinitie(mijnAfbeeldstijl, mijnInhoud.Container.AfbeeldDefinities);
            }
            else
                return null;
        }

        /// <summary>
        /// Compares absolute values within 0.001, so 5 and -5 count as equal. This lets face
        /// distances match offsets whatever the sign of the face normal.
        /// </summary>
        private static bool isBijnaGelijk(double d1, double d2)
        {
            return Math.Abs(Math.Abs(d2) - Math.Abs(d1)) < 0.001;
        }


        /// <summary>
        /// For unit normals this accepts angles below about 25.8 degrees, and opposite normals
        /// count as parallel too, because the absolute value of the dot product is used.
        /// </summary>
        private static bool isParallel(XYZ n1, XYZ n2)
        {
            return Math.Abs(n2.DotProduct(n1)) > 0.9;
        }

        /// <summary>
        /// Adds to concept a connector for every connector element whose origin lies on one of the
        /// concept's outer surfaces and at that surface's bounding-box centre. The concept is
        /// wrapped in a temporary massive element moved by naarGlobaal, so the surfaces are tested
        /// in that frame.
        /// </summary>
        private void KoppelConnectors(DhGeRDFEngineConcept concept, DhGeTransformatie naarGlobaal)
        {
            DhGeMassiefElement el = new DhGeMassiefElement();
            el.Vorm = concept;
            el.Transformeer(naarGlobaal);

            DhGeOppervlakken buitenkant = el.GeefBuitenkantAlsOppervlakken();
            if (buitenkant.Count > 0)
            {
                foreach (DhGeOppervlak opp in buitenkant)
                {
                    foreach (ConnectorElement elem in mConnectors)
                    {
                        DhGePunt Pnt = GeoConv.NaarPunt(elem.Origin);

                        // A connector must first lie on the surface at the normal tolerance. Only
                        // then is it compared with the box centre at a tolerance of 1.0.
                        if (opp.PuntOp(Pnt))
                        {
                            //Revit-oppervlakken liggen niet altijd op Revit connectors
                            //Revit-connectors hebben slechte precisie
                            double mOldTol = DhGePunt.PuntTolerantie;
                            // PuntTolerantie is static, so the looser value affects every point
                            // comparison until it is restored after this block.
                            DhGePunt.PuntTolerantie = 1.0;
                            if (opp.BoundingBox.Midden.Equals(Pnt))
                            {
                                // CableTray is the default. Round cable-tray or conduit connectors
                                // become Conduit, the electrical, HVAC and piping domains map to
                                // Electrical, Duct and Pipe, and other domains keep the default.
                                DhGeometrie.ConnectorType ctType = DhGeometrie.ConnectorType.CableTray;
                                switch (elem.Domain)
                                {
                                    case Domain.DomainCableTrayConduit:
                                        if (elem.Shape == ConnectorProfileType.Round)
                                            ctType = DhGeometrie.ConnectorType.Conduit;
                                        else
                                            ctType = DhGeometrie.ConnectorType.CableTray;
                                        break;
                                    case Domain.DomainElectrical:
                                        ctType = DhGeometrie.ConnectorType.Electrical;
                                        break;
                                    case Domain.DomainHvac:
                                        ctType = DhGeometrie.ConnectorType.Duct;
                                        break;
                                    case Domain.DomainPiping:
                                        ctType = DhGeometrie.ConnectorType.Pipe;
                                        break;
                                }

                                DhGeConnectorElement mConn = new DhGeConnectorElement(GeoConv.NaarPunt(elem.Origin),
                                                             new DhGeRichting(elem.CoordinateSystem.BasisZ.X,
                                                                 elem.CoordinateSystem.BasisZ.Y, elem.CoordinateSystem.BasisZ.Z),
                                                             ctType);
                                try
                                {
                                    foreach (Parameter par in elem.Parameters)
                                    {
                                        if (par.HasValue)
                                        {
                                            string parName = par.Definition.Name;
                                            // Copies parameters that have a value and are either
                                            // named Radius or Diameter or writable. Doubles are
                                            // converted to geometry length units, and integers and
                                            // ids are written as text.
                                            if (parName == "Radius" || parName == "Diameter" || !par.IsReadOnly)
                                            {
                                                string pValue = par.Element.ToString();

                                                switch (par.StorageType)
                                                {
                                                    case StorageType.Integer:
                                                        {
                                                            pValue = par.AsInteger().ToString();
                                                            break;
                                                        }
                                                    case StorageType.Double:
                                                        {
                                                            pValue = GeoConv.ToGeoLenUnits(par.AsDouble()).ToString();
                                                            break;
                                                        }
                                                    case StorageType.ElementId:
                                                        {
                                                            pValue = par.AsElementId().ToString();
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            pValue = par.AsString();
                                                            break;
                                                        }
                                                }
                                                mConn.Parameters.Add(parName, pValue);
                                            }
                                        }
                                    }
                                }
                                catch (Exception parEx)
                                {
                                    // A failure while copying parameters keeps whatever was copied
                                    // so far, and the connector is still added.
                                    parEx.ToString();
                                }

                                concept.Connectors.Add(mConn);
                            }

                            DhGePunt.PuntTolerantie = mOldTol;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the material info of a form from its single material parameter. Zero or several
        /// material parameters give an empty name. The name "Default" returns info with an empty
        /// id, a name matching a systematic material name returns that table entry, and no match
        /// returns null.
        /// </summary>
        private DhGrondstofInfo GeefMateriaalId(Document Doc, Element element)
        {
            // pak alle materialen op uit de solids
            List<Parameter> materiaalPar = element.Parameters.Cast<Parameter>().Where(p => p.StorageType == StorageType.ElementId && Utils.ParDefIsMaterial(p)).ToList();

            string materialNaam;
            if (materiaalPar.Count == 1)
            {
                ElementId materialId = materiaalPar[0].AsElementId();

                // The invalid id (-1) falls back to the category material, and to an empty name
                // when there is none.
                if (Utils.GetIdValue(materialId) != -1)
                    materialNaam = (Doc.GetElement(materialId) as Autodesk.Revit.DB.Material).Name;
                else if (element.Category != null && element.Category.Material != null)
                    materialNaam = element.Category.Material.Name;
                else
                    materialNaam = string.Empty;
            }
            else
                materialNaam = string.Empty;

            // haal informatie op bij opgehaalde materiaal naam
            DhGrondstofInfo grondstofInfo = null;
            if (materialNaam != "Default")
            {
                // The first table entry whose systematic name, built from its description with an
                // empty Guid, equals the Revit material name exactly is used.
                foreach (DhGrondstofInfo mInfo in DhGrondstoffenDbInfo.GrondstoffenTabel.Values)
                {
                    if (Materialen.DhRvMatNaamgeving.GeefSystematischeMateriaalNaam(Guid.Empty, mInfo.Omschrijving) == materialNaam)
                    {
                        grondstofInfo = mInfo;
                        break;
                    }
                }
            }
            else
            {
                grondstofInfo = new DhGrondstofInfo();
                grondstofInfo.GrondstofId = Guid.Empty.ToString();
            }

            return grondstofInfo;
        }


        /// <summary>
        /// Takes the first profile point that lies off the axis line and reports its side through
        /// LigtLinks: -1, 0 or 1.
        /// </summary>
        private int LigtProfielLinks(DhGeSegment asSegment, DhGePolylijn profiel)
        {
            DhGePunt lijnBegin = asSegment.BeginPunt;
            DhGePunt lijnEind = asSegment.EindPunt;
            DhGePunt testPolylijnPosition = null;
            for (int i = 0; i < profiel.PolylijnPunten.Count; i++)
            {
                DhGePunt mProj = asSegment.Projecteer(profiel.PolylijnPunten[i]);
                if (new DhGeRichting(profiel.PolylijnPunten[i], mProj).Lengte() > DhGePunt.PuntTolerantie)
                {
                    testPolylijnPosition = profiel.PolylijnPunten[i];
                    break;
                }
            }
            return LigtLinks(lijnBegin, lijnEind, testPolylijnPosition);
        }

        /// <summary>
        /// Bepaal of testpunt aan linkerzijde of rechterzijde van segment(Begin, Eind) ligt
        /// </summary>
        /// <param name="Begin">start van segment</param>
        /// <param name="Eind">eind van segment</param>
        /// <param name="Punt">het te testen punt</param>
        /// <returns></returns>
        private int LigtLinks(DhGePunt Begin, DhGePunt Eind, DhGePunt Punt)
        {
            // This is the 2D determinant in the XY plane, and Z is ignored. For example, with the
            // segment from (0,0) to (1,0), the point (0,1) gives -1 and (0,-1) gives 1. Values
            // within HoekTolerantie of zero return 0.
            double det = (Punt.x - Begin.x) * (Eind.y - Begin.y) - (Punt.y - Begin.y) * (Eind.x - Begin.x);
            if (Math.Abs(det) < DhGeRichting.HoekTolerantie)
                det = 0;
            return Math.Sign(det);
        }

        private double TransformeerHoek(double hoek, DhGeTransformatie t)
        {
            double yVal = Math.Sin(hoek);
            DhGeRichting mijnHoek = new DhGeRichting(Math.Cos(hoek), yVal, 0);
            t.Transformeer(mijnHoek);

            return Math.Atan(mijnHoek.y / mijnHoek.x);
        }

        private void PuntVolgordeGelijk(DhGePolylijn lijn1, DhGePolylijn lijn2, out DhGePolylijn lijn1Nieuw, out DhGePolylijn lijn2Nieuw)
        {
            lijn1Nieuw = new DhGePolylijn();
            lijn2Nieuw = new DhGePolylijn();
        }
    }
}
