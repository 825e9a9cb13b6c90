using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Room = Autodesk.Revit.DB.Architecture.Room;
using View = Autodesk.Revit.DB.View;
using SolbeDex;
using FamilyBeheer;
using ZenneZo;
using DhRevitDBBCommon.Family;
using Level = Autodesk.Revit.DB.Level;
using DhGeometrie;
using DhBerichtenService;
using DhRevitDBBCommon;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Returns true straight away when the family has no sweeps. Returns false when a sweep's
        /// ProfileSymbol has no profile, or when no sweep is shown at ProfielNaarProject. Otherwise
        /// returns true, even if loading the profile or setting its parameters throws, because
        /// those exceptions are caught. On success ProjectProfileId holds the id of the project
        /// type whose name matches the chosen profile.
        /// </summary>
        public bool HernoemEnGeefProfielen(converteer conversieData, Document famDocument, DetailNiveau ProfielNaarProject = DetailNiveau.None)
        {
            bool result = true;
            bool ZetProfielterug = false;

            // Putting a profile into the project needs both a requested detail level and an open
            // ProjectDocument; without either, no sweep can be chosen and the method ends with
            // false after renaming the profiles.
            ZetProfielterug = ProfielNaarProject != DetailNiveau.None;
            ZetProfielterug &= ProjectDocument != null;
            // Cleared first so that a caller reading ProjectProfileId after this call never sees
            // an id left over from an earlier conversion.
            this.ProjectProfileId = null;

            List<Element> lstSweeps = ZenneZo.Utils.GetElementsOfType(famDocument, typeof(Autodesk.Revit.DB.Sweep));
            if ((lstSweeps == null) || (lstSweeps.Count == 0))
            {
                return true;
            }

            bool bProjectHeeftAlteBasis = false;
            bool ProfielInFamilyDocumentGezet = false;
            Autodesk.Revit.DB.FamilySymbol sweepProfile = null;
            Document editProfile = null;
            Autodesk.Revit.DB.Family fam = null;
            var stempeltje3DWeergaveInBericht = Bericht.Inhoud.Container;
            String profielNaam = String.Empty;
            // The name comes from FamilynameOpbouw.Omschrijving and falls back to
            // Bericht.Omschrijving when that is null or empty.
            profielNaam = FamilynameOpbouw.Omschrijving;
            string sRevitTypeCatalogEntry = this.RevitTypeCatalogEntry;
            if (String.IsNullOrEmpty(profielNaam))
            {
                profielNaam = this.Bericht.Omschrijving;
            }
            // Passed by reference to WijzigFamProfileNaam, so a value can carry over from one
            // sweep to the next; sweeps limited to a single detail level reset it to -1 before the
            // call.
            int sweepBasisNr = -1;

            bool bHandledSweep = false;
            Autodesk.Revit.DB.Sweep sweep = null;
            for (int l = 0; l < lstSweeps.Count; l++)
            {
                sweep = (Autodesk.Revit.DB.Sweep)lstSweeps[l];
                if (sweep != null)
                {
                    Autodesk.Revit.DB.FamilySymbol profile = null;
                    if (sweep == null)
                    {
                        break;
                    }
                    // A sweep without a ProfileSymbol ends the scan, so later sweeps are neither
                    // renamed nor considered, while a ProfileSymbol without a profile makes the
                    // whole method return false.
                    if (sweep.ProfileSymbol == null)
                    {
                        break;
                    }
                    profile = sweep.ProfileSymbol.Profile;
                    if (profile == null)
                    {
                        return false;
                    }
                    Autodesk.Revit.DB.FamilyElementVisibility visConversie = sweep.GetVisibility();
                    converteer.DetailNiveau visConDetailNiveau = DetailNiveau.None;
                    // The if-chain takes the first level that is shown. For example, a sweep shown
                    // in Coarse and Fine but not Medium becomes Coarse, and a sweep hidden at
                    // every level stays None.
                    if (visConversie.IsShownInCoarse && visConversie.IsShownInMedium && visConversie.IsShownInFine)
                    {
                        visConDetailNiveau = DetailNiveau.All;
                    }
                    else if (visConversie.IsShownInCoarse)
                    {
                        visConDetailNiveau = DetailNiveau.Coarse;
                    }
                    else if (visConversie.IsShownInMedium)
                    {
                        visConDetailNiveau = DetailNiveau.Medium;
                    }
                    else if (visConversie.IsShownInFine)
                    {
                        visConDetailNiveau = DetailNiveau.Fine;
                    }

                    String sBasisFamilyName = profielNaam;
                    // Single-level sweeps get the level appended to the name, e.g. base name "X"
                    // shown only in Fine gives "X-Fine". Sweeps at All or None keep the base name,
                    // so they share it.
                    switch (visConDetailNiveau)
                    {
                        case DetailNiveau.None:
                        case DetailNiveau.All:
                            break;
                        default:
                            sBasisFamilyName = sBasisFamilyName + "-" + visConDetailNiveau.ToString();

                            sweepBasisNr = -1;
                            break;
                    }
                    WijzigFamProfileNaam(famDocument, profile, ref sweepBasisNr, sBasisFamilyName, sRevitTypeCatalogEntry);

                    fam = profile.Family;
                    // Only the first sweep whose visibility includes the requested level is taken
                    // for the project; once the flag is set, later sweeps are only renamed.
                    if (!ProfielInFamilyDocumentGezet)
                    {
                        if (ZetProfielterug)
                        {
                            // Only Medium, Fine and Coarse are matched here. A request for
                            // DetailNiveau.All selects no sweep, so the method returns false.
                            if (ProfielNaarProject == DetailNiveau.Medium)
                            {
                                if (visConversie.IsShownInMedium)
                                {
                                    ProfielInFamilyDocumentGezet = true;
                                }
                            }
                            else if (ProfielNaarProject == DetailNiveau.Fine)
                            {
                                if (visConversie.IsShownInFine)
                                {
                                    ProfielInFamilyDocumentGezet = true;
                                }
                            }
                            else if (ProfielNaarProject == DetailNiveau.Coarse)
                            {
                                if (visConversie.IsShownInCoarse)
                                {
                                    ProfielInFamilyDocumentGezet = true;
                                }
                            }
                        }

                        if (ProfielInFamilyDocumentGezet)
                        {
                            sweepProfile = profile;

                            // ProjectDocument is known to be non-null here, because the flag
                            // tested above can only be set while ZetProfielterug holds. A type
                            // with the profile's family name and catalog entry that already exists
                            // in the project is reused instead of loading the family again.
                            if (GebruikRfaBasis)
                            {
                                FilteredElementCollector profielCollector = new FilteredElementCollector(ProjectDocument);

                                FamilySymbol foundFamilySymbol = ZenneZo.Utils.GetFamilySymbolByName(profielCollector.OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).ToElements(), profile.FamilyName, sRevitTypeCatalogEntry);
                                bProjectHeeftAlteBasis = (foundFamilySymbol != null);
                                if (bProjectHeeftAlteBasis)
                                {
                                    sweepProfile = foundFamilySymbol;
                                }
                                bool HeeftZelfdeTypeCatalog = bProjectHeeftAlteBasis;
                                if (HeeftZelfdeTypeCatalog)
                                {
                                    // An existing type found under a name other than
                                    // sRevitTypeCatalogEntry is duplicated under that name. The
                                    // name comparison further down then finds a type carrying the
                                    // catalog entry.
                                    HeeftZelfdeTypeCatalog = foundFamilySymbol.Name.Equals(sRevitTypeCatalogEntry); //Dus het profiel is een andere versie en de omschrijving is toegevoegd.
                                }
                                if (bProjectHeeftAlteBasis && !HeeftZelfdeTypeCatalog)
                                {
                                    // Duplicating a type changes the project document, so it needs
                                    // its own transaction there; the duplicate replaces
                                    // sweepProfile.
                                    Transaction transaction = new Transaction(ProjectDocument);
                                    transaction.Start(@"BCB: Maak profieltype");

                                    sweepProfile = sweepProfile.Duplicate(sRevitTypeCatalogEntry) as FamilySymbol;

                                    transaction.Commit();
                                }

                                // nu doorgaan met hetgeen wat we altijd doen: Overschrijven.
                            }

                            bHandledSweep = true;
                            ProfielInFamilyDocumentGezet = true;
                        }
                    }
                }
            }

            if (!bHandledSweep)
                return false;

            // The polygons are gathered only to find a material, using the same flag and zero
            // angles that converteer3DGeometrieNaarLigger passes. The loop stops at the first
            // element and scale-set pair after which ElementMaterial is non-null.
            Dictionary<KeyValuePair<DhGeometrie.DhGeElement, DhGeometrie.DhGeSchaalSet>, DhGeometrie.DhGePolygonen> polygonenPerSchaalSet = new Dictionary<KeyValuePair<DhGeometrie.DhGeElement, DhGeometrie.DhGeSchaalSet>, DhGeometrie.DhGePolygonen>();
            GeefPolygonen(ref polygonenPerSchaalSet, stempeltje3DWeergaveInBericht, false, true, 0, 0);
            foreach (KeyValuePair<KeyValuePair<DhGeometrie.DhGeElement, DhGeometrie.DhGeSchaalSet>, DhGeometrie.DhGePolygonen> elementEnSchaalSetPolygonKeyValuePair in polygonenPerSchaalSet)
            {
                GeefMateriaalVanBericht(elementEnSchaalSetPolygonKeyValuePair, true);

                if (ElementMaterial != null)
                    break;
            }

            if (ProfielInFamilyDocumentGezet && sweepProfile != null)
            {
                try
                {
                    String profileName = sweepProfile.Name;
                    // With an existing project type no family document is opened; otherwise
                    // EditFamily opens the profile family from famDocument so it can be loaded
                    // into the project.
                    editProfile = bProjectHeeftAlteBasis ? null : famDocument.EditFamily(sweepProfile.Family);

                    if (editProfile != null || bProjectHeeftAlteBasis)
                    {
                        if (ProjectDocument != null)
                        {
                            ZetProfielterug = false;

                            if (bProjectHeeftAlteBasis)
                            {
                                fam = sweepProfile.Family;
                            }
                            else
                            {
                                // Loading with myLoadOptions returns the family as it exists in
                                // the project, whose type ids are searched below.
                                fam = editProfile.LoadFamily(ProjectDocument, new ZenneZo.Utils.myLoadOptions());
                            }

                            // ProjectProfileId moves through the family id and then each type id
                            // visited. It ends on the type whose name equals the chosen profile's
                            // name, or on the last type when none matches. For example, with types
                            // A and B and profile name B it ends on B.
                            ProjectProfileId = fam.Id;

                            foreach (ElementId profile in fam.GetFamilySymbolIds())
                            {
                                ProjectProfileId = profile;
                                FamilySymbol symbolFromProfile = ProjectDocument.GetElement(profile) as FamilySymbol;
                                if (symbolFromProfile != null && symbolFromProfile.Name == profileName)
                                {
                                    ProjectProfileId = profile;
                                    // Without dimension parameters the matching type id is kept
                                    // and nothing is written.
                                    if (FamilyDimensionParameters == null || FamilyDimensionParameters.Count <= 0)
                                        break;

                                    // HIER PARAMETERS ZETTEN VAN DE BASIS

                                    bool HeeftVeranderdeWaarden = false;

                                    // het profiel omzetten als er wel aanpassingen in het Family gedaan hebben.
                                    Autodesk.Revit.DB.Transaction t = new Transaction(ProjectDocument);
                                    TransactionStatus tr = t.Start(@"BCB: Zet profiel parameters");
                                    // Parameters are looked up by name and only double-valued ones
                                    // are written, and only when the value differs. A stored 0.3
                                    // with a requested 0.3 is left untouched and does not count as
                                    // a change. A failure on one parameter is caught so the rest
                                    // are still tried.
                                    foreach (FamilyDimensionParameter familyDimensionParameter in FamilyDimensionParameters)
                                    {
                                        Parameter paramOud = symbolFromProfile.get_Parameter(familyDimensionParameter.Naam);
                                        try
                                        {
                                            if (paramOud != null && paramOud.StorageType == StorageType.Double)
                                            {
                                                var oudeWaarde = paramOud.AsDouble();
                                                var str = paramOud.AsValueString();
                                                if (oudeWaarde != familyDimensionParameter.Value)
                                                {
                                                    paramOud.Set(familyDimensionParameter.Value);
                                                    HeeftVeranderdeWaarden = true;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string bericht = ex.Message;
                                        }
                                    }

                                    // The transaction is committed only when at least one value
                                    // changed; otherwise it is rolled back so the unchanged
                                    // transaction leaves nothing behind in the project.
                                    if (tr == Autodesk.Revit.DB.TransactionStatus.Started)
                                    {
                                        if (HeeftVeranderdeWaarden)
                                        {
                                            tr = t.Commit();
                                        }
                                        else
                                        {
                                            tr = t.RollBack();
                                        }
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string bericht = ex.Message;
                }
            }

            return result;
        }

        /// <summary>
        /// Redraws the beam family's sweep profiles from the message's polygons, one scale set at a
        /// time. It returns false only when the template has no sweep, the first sweep has no
        /// profile, or HaalProfileInDocument fails. Exceptions inside the main block are caught,
        /// after which the method still returns true.
        /// </summary>
        public bool converteer3DGeometrieNaarLigger(converteer conversieData, Autodesk.Revit.DB.Document famDocument, DetailNiveau ProfielNaarProject = DetailNiveau.None)
        {
            bool result = false;
            bool vulProfielIn = true;
            double rotatieHoek = 0;
            double scaleHoek = 0;

            Autodesk.Revit.DB.FamilyManager fmngr = famDocument.FamilyManager;
            var stempeltje3DWeergaveInBericht = Bericht.Inhoud.Container;
            bool ZetProfielterug = false;
            Document editProfile = null;
            List<ElementEnVis> sweepConversieMarkers = new List<ElementEnVis>();
            Autodesk.Revit.DB.Sweep sweep = null;
            Autodesk.Revit.DB.FamilySymbol profile = null;
            Autodesk.Revit.DB.Family fam = null;
            List<Element> lstSweeps = ZenneZo.Utils.GetElementsOfType(famDocument, typeof(Autodesk.Revit.DB.Sweep));
            String profielNaam = string.Empty;
            this.ProjectProfileId = null;

            // Same rule as in HernoemEnGeefProfielen: the profile goes to the project only when a
            // detail level is requested and ProjectDocument is open. The flag is cleared after the
            // first load so the profile is loaded at most once.
            ZetProfielterug = ProfielNaarProject != DetailNiveau.None;
            ZetProfielterug &= ProjectDocument != null;

            int sweepNr = 0;
            int sweepBasisNr = 0;
            int sweepCount = lstSweeps.Count;
            // Only the first sweep of the template is used; the others in the list are ignored.
            foreach (Element swp in lstSweeps)
            {
                sweep = (Autodesk.Revit.DB.Sweep)swp;
                break;
            }

            if (sweep == null)
            {
                TaakDialoogTonen("Fout", @"Bestaande sweep niet gevonden in ligger sjabloon.", "");
                return false;
            }

            profile = sweep.ProfileSymbol.Profile;
            if (profile == null)
            {
                return false;
            }

            // Both properties are read here, before they may be removed from BCBEigenschappen
            // further down, so they can still serve as a size fallback.
            var breedteEigenschap = GeefDimEigenschap("breedte", null);
            var hoogteEigenschap = GeefDimEigenschap("hoogte", null);

            sweepBasisNr = 1;
            profielNaam = this.Bericht.Omschrijving;
            WijzigFamProfileNaam(famDocument, profile, ref sweepBasisNr, profielNaam, "");

            // The document returned here receives the detail curves of the first scale set and is
            // closed at the end of that iteration.
            editProfile = MaakProfielLeeg(famDocument, profile);

            // The b and h formulas are written only when the family is not built on an rfa basis.
            if (!GebruikRfaBasis)
            {
                {
                    using (Transaction transaction = new Transaction(famDocument))
                    {
                        // stat is an instance field, so the status of the last transaction started
                        // or committed here stays visible to the rest of the class.
                        stat = transaction.Start(@"BCB: Afmetingen vastleggen");
                        FamilyParameter breedte = fmngr.get_Parameter("b");
                        FamilyParameter hoogte = fmngr.get_Parameter("h");
                        if (breedte != null || hoogte != null)
                        {
                            DhGeometrie.DhGeBoundingBox boundingBox = new DhGeometrie.DhGeBoundingBox();
                            try
                            {
                                // The 3D model's bounding box is preferred; if reading it throws,
                                // the 2.5D model is tried. If that throws too, the empty box
                                // created above remains.
                                boundingBox = stempeltje3DWeergaveInBericht.Model3D.GeefAfbeeldModel().BoundingBox;
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    boundingBox = stempeltje3DWeergaveInBericht.Model2D5.GeefAfbeeldModel().BoundingBox;
                                }
                                catch (Exception ex)
                                {
                                    string bericht = ex.Message;
                                }
                            }

                            double breedteMeters = 0;
                            double hoogteMeters = 0;
                            if (boundingBox != null && boundingBox.LinksBovenAchter != null)
                            {
                                // Width is the y span between two left-back corners and height the
                                // z span between the left-top back and front corners. For example,
                                // y 0.5 and 0.2 give a width of 0.3.
                                breedteMeters = (boundingBox.LinksBovenAchter.y - boundingBox.LinksOnderAchter.y);
                                hoogteMeters = (boundingBox.LinksBovenAchter.z - boundingBox.LinksBovenVoor.z);
                            }
                            else
                            {
                                // Without usable box corners the size comes from the message
                                // properties; a missing property leaves its dimension at 0, which
                                // is still written as a formula.
                                if (breedteEigenschap != null)
                                {
                                    breedteEigenschap.GeefDoubleWaarde(breedteEigenschap.Waarde, out double breedteDouble);
                                    breedteMeters = breedteDouble;
                                }

                                if (hoogteEigenschap != null)
                                {
                                    hoogteEigenschap.GeefDoubleWaarde(hoogteEigenschap.Waarde, out double hoogteDouble);
                                    hoogteMeters = hoogteDouble;
                                }
                            }

                            if (breedte != null)
                            {
                                // The invariant culture keeps a period as decimal separator, so
                                // 0.3 is written as "0.3" and not "0,3" under a Dutch locale.
                                fmngr.SetFormula(breedte, breedteMeters.ToString(CultureInfo.InvariantCulture));
                            }

                            if (hoogte != null)
                            {
                                fmngr.SetFormula(hoogte, hoogteMeters.ToString(CultureInfo.InvariantCulture));
                            }
                        }

                        if (transaction != null && transaction.HasStarted())
                        {
                            stat = transaction.Commit();
                        }
                    }
                }
            }

            if (!SOLRADEXAanroep)
            {
                // Width and height are removed from the exported properties unless the call comes
                // from SOLRADEX, as they are now carried by the family parameters.
                BCBEigenschappen.Eigenschappen.Remove(breedteEigenschap);
                BCBEigenschappen.Eigenschappen.Remove(hoogteEigenschap);
            }

            try
            {
                // Polygons are computed once and kept on the instance; a later call with a
                // non-empty cache reuses them and does not call GeefPolygonen again.
                if (this.polygonenPerSchaalSet == null || this.polygonenPerSchaalSet.Count <= 0)
                {
                    Dictionary<KeyValuePair<DhGeometrie.DhGeElement, DhGeometrie.DhGeSchaalSet>, DhGeometrie.DhGePolygonen> polygonenPerSchaalSet =  new Dictionary<KeyValuePair<DhGeometrie.DhGeElement, DhGeometrie.DhGeSchaalSet>, DhGeometrie.DhGePolygonen>();
                    GeefPolygonen(ref polygonenPerSchaalSet, stempeltje3DWeergaveInBericht, result, vulProfielIn, rotatieHoek, scaleHoek);
                    this.polygonenPerSchaalSet = polygonenPerSchaalSet;
                }
                bool bHandledRepeat = false;
                foreach (KeyValuePair<KeyValuePair<DhGeometrie.DhGeElement, DhGeometrie.DhGeSchaalSet>, DhGeometrie.DhGePolygonen> elementEnSchaalSetPolygonKeyValuePair in this.polygonenPerSchaalSet)
                {
                    bool HeeftMaatSwitchen = false;
                    // sweepNr counts scale sets. The first uses the template sweep and the profile
                    // document from MaakProfielLeeg, while each later set needs a fresh profile
                    // document.
                    sweepNr++;
                    if (sweepNr > 1)
                    {
                        // maak nieuwe sweep aan.
                        using (Transaction transaction = new Transaction(famDocument, "BCB: Wijzig sweep"))
                        {
                            stat = transaction.Start();

                            //Elementenen die aangepast zijn heeft nieuwe blauwdruk nodig.
                            if (!GebruikRfaBasis)
                            {
                                // Without an rfa basis the sweep is copied in place (zero offset)
                                // and the copy becomes the sweep for this set. With an rfa basis
                                // the same sweep is reused.
                                ElementId nID = ElementTransformUtils.CopyElement(famDocument, sweep.Id, XYZ.Zero).First();
                                sweep = famDocument.GetElement(nID) as Autodesk.Revit.DB.Sweep;
                            }

                            // A non-null new profile document makes this set link its profile
                            // through KoppelProfielEnOmschrijving instead of ZetProfileFlipped.
                            editProfile = LaadNieuwProfileDocument(famDocument, conversieData.ProjectDocument);
                            HeeftMaatSwitchen = editProfile != null;
                            if (transaction != null && transaction.HasStarted())
                            {
                                stat = transaction.Commit();
                            }
                        }
                    }

                    //Elementen aangepast en heeft tekening nodig
                    Autodesk.Revit.DB.CurveArrArray curveArray = new Autodesk.Revit.DB.CurveArrArray();
                    // Each polygon of the scale set becomes one curve loop; polygons for which
                    // MaakCurveArray returns null are left out of the profile.
                    for (int schaalSetElementen = 0; schaalSetElementen < elementEnSchaalSetPolygonKeyValuePair.Value.Count; ++schaalSetElementen)
                    {
                        CurveArray curveArr = MaakCurveArray(famDocument, elementEnSchaalSetPolygonKeyValuePair.Value[schaalSetElementen], false);
                        if (curveArr != null)
                        {
                            curveArray.Append(curveArr);
                        }
                    }

                    bool HeeftVeranderdeSchaalSetWaarden = false;
                    bool IsShownInThisScale = false;
                    // The key's scale set is indexed by the message's coarse, medium and fine
                    // scale keys to get this set's visibility.
                    bool IsShownInCoarse = elementEnSchaalSetPolygonKeyValuePair.Key.Value[Bericht.CoarseSchaal];
                    bool IsShownInMedium = elementEnSchaalSetPolygonKeyValuePair.Key.Value[Bericht.MediumSchaal];
                    bool IsShownInFine = elementEnSchaalSetPolygonKeyValuePair.Key.Value[Bericht.FineSchaal];

                    HeeftVeranderdeSchaalSetWaarden = false;
                    // IsShownInThisScale is true only when the requested level is shown by this
                    // scale set; with None or All it stays false here.
                    if (ProfielNaarProject == DetailNiveau.Medium & IsShownInMedium)
                    {
                        IsShownInThisScale = true;
                    }
                    else if (ProfielNaarProject == DetailNiveau.Coarse & IsShownInCoarse)
                    {
                        IsShownInThisScale = true;
                    }
                    else if (ProfielNaarProject == DetailNiveau.Fine & IsShownInFine)
                    {
                        IsShownInThisScale = true;
                    }

                    bool HandlePolygonWithThisScale = true;
                    // With an rfa basis, scale sets after the first that are not shown at the
                    // requested level are neither drawn nor given a material.
                    if (sweepNr > 1 && GebruikRfaBasis && !IsShownInThisScale)
                    {
                        HandlePolygonWithThisScale = false;
                    }

                    if (HandlePolygonWithThisScale)
                    {
                        using (Transaction transaction = new Transaction(editProfile))
                        {
                            stat = transaction.Start(@"BCB: Profiel tekenen");
                            // tekening creeren.
                            Autodesk.Revit.DB.View PlanView = ZenneZo.Utils.GetElementsOfType(editProfile, typeof(ViewPlan)).First() as View;

                            for (int i = 0; i < curveArray.Size; i++)
                            {
                                editProfile.FamilyCreate.NewDetailCurveArray(PlanView, curveArray[i]);
                            }

                            // The profile counts as changed only after a successful commit, and
                            // only then is it reloaded into the family; a failed reload ends the
                            // method with false.
                            if (stat == Autodesk.Revit.DB.TransactionStatus.Started && transaction != null && transaction.HasStarted())
                            {
                                stat = transaction.Commit();
                                // creatie tekening verrichtte.
                                HeeftVeranderdeSchaalSetWaarden = true;
                            }
                        }
                    }

                    if (HeeftVeranderdeSchaalSetWaarden)
                    {
                        if (!HaalProfileInDocument(editProfile, famDocument, out fam, false))
                        {
                            return false;
                        }
                    }

                    using (Transaction transaction = new Transaction(famDocument))
                    {
                        stat = transaction.Start(@"BCB: Zichtbaarheid en materiaal instellen");
                        // A sweep with a freshly loaded profile is linked to that profile under
                        // Bericht.Omschrijving, while a sweep that keeps its profile only has its
                        // flip state set.
                        if (HeeftMaatSwitchen)
                        {
                            profielNaam = this.Bericht.Omschrijving;
                            HeeftMaatSwitchen = !KoppelProfielEnOmschrijving(famDocument, fam, sweep, true, profielNaam, ref sweepBasisNr, false);
                        }
                        else
                        {
                            ZetProfileFlipped(famDocument, sweep, false);
                        }

                        Autodesk.Revit.DB.FamilyElementVisibility visConversie = sweep.GetVisibility();

                        // All three levels default to shown. Unless Forceer1Schaal is set they are
                        // then copied from the scale set, and an exception midway leaves the
                        // remaining levels shown.
                        visConversie.IsShownInCoarse = visConversie.IsShownInMedium = visConversie.IsShownInFine = true;
                        if (!Forceer1Schaal)
                        {
                            try
                            {
                                visConversie.IsShownInCoarse = elementEnSchaalSetPolygonKeyValuePair.Key.Value[Bericht.CoarseSchaal];
                                visConversie.IsShownInMedium = elementEnSchaalSetPolygonKeyValuePair.Key.Value[Bericht.MediumSchaal];
                                visConversie.IsShownInFine = elementEnSchaalSetPolygonKeyValuePair.Key.Value[Bericht.FineSchaal];
                            }
                            catch (Exception ex)
                            {
                                string bericht = ex.Message;
                            }
                        }

                        // The left/right elevation visibility is switched off when a 2D conversion
                        // is wanted.
                        visConversie.IsShownInLeftRight = !Bericht.Is2DConversieGewenst;
                        sweep.SetVisibility(visConversie);

                        // IsShownInThisScale can only be raised here, never lowered. With
                        // Forceer1Schaal every level is shown, so any requested Coarse, Medium or
                        // Fine matches.
                        if (ZetProfielterug)
                        {
                            if (ProfielNaarProject == DetailNiveau.Medium)
                            {
                                if (visConversie.IsShownInMedium)
                                {
                                    IsShownInThisScale = true;
                                }
                            }
                            else if (ProfielNaarProject == DetailNiveau.Coarse)
                            {
                                if (visConversie.IsShownInCoarse)
                                {
                                    IsShownInThisScale = true;
                                }
                            }
                            else if (ProfielNaarProject == DetailNiveau.Fine)
                            {
                                if (visConversie.IsShownInFine)
                                {
                                    IsShownInThisScale = true;
                                }
                            }
                        }

                        if (HandlePolygonWithThisScale)
                        {
                            Material materiaalGeometrie = GeefMateriaalVanBericht(elementEnSchaalSetPolygonKeyValuePair, true);

                            // With an rfa basis the material is resolved in the project document;
                            // otherwise it is set on the sweep itself, and the sweep is moved to
                            // SubCategoryName when that subcategory exists.
                            if (GebruikRfaBasis)
                            {
                                GeefElementMateriaal(this.ProjectDocument, this.materiaalId, this.stijlDefId, this.stijlObjectId, this.stempeltje3DWeergave, false);
                            }
                            else
                            {
                                materiaalGeometrie = null;  // deze proberen net als de originele sqripting met de tag die we toekennen..
                                ZetMaterialOpSweep(famDocument, this.materiaalId, materiaalGeometrie, sweep, this.stijlDefId, this.stijlObjectId, this.stempeltje3DWeergave);

                                Autodesk.Revit.DB.Category cat = DhRvCategory.GeefSubCategory(famDocument, famDocument.OwnerFamily.FamilyCategory.Name, this.SubCategoryName);

                                if (cat != null)
                                {
                                    try
                                    {
                                        sweep.Subcategory = cat;
                                    }
                                    catch (Exception ex)
                                    {
                                        string berichT = ex.Message;
                                    }
                                }
                            }
                        }

                        if (stat == Autodesk.Revit.DB.TransactionStatus.Started && transaction != null && transaction.HasStarted())
                        {
                            // Failures raised on commit go to the preprocessor. When it reports
                            // errors, the sweep is marked as not placed and the visibility repair
                            // pass is requested.
                            FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
                            FoutEnWaarschuwingAfhandeling preProcessor = new FoutEnWaarschuwingAfhandeling();
                            failureHandlingOptions.SetFailuresPreprocessor(preProcessor);
                            stat = transaction.Commit(failureHandlingOptions);

                            bool HeeftDoorgaanGelukt = true;

                            if (preProcessor.HeeftFouten)
                            {
                                bHandledRepeat = true;
                                HeeftDoorgaanGelukt = false;
                            }
                            ElementId sweepID = null;
                            // The sweep may no longer be valid after a failing commit; its marker
                            // then carries a null id, which the repair pass cannot look up.
                            if (sweep != null && sweep.IsValidObject)
                            {
                                sweepID = sweep.Id;
                            }

                            // Each marker holds the sweep id, the visibility object that was
                            // applied and whether the commit went without errors;
                            // CorrigeerFoutenMetSweeps works from this list.
                            ElementEnVis ElementEnVisSetPair = new ElementEnVis()
                            {
                                elemId = sweepID,
                                visibility = visConversie,
                                geplaatst = HeeftDoorgaanGelukt
                            };
                            sweepConversieMarkers.Add(ElementEnVisSetPair);
                        }
                    }

                    // The first handled scale set shown at the requested level loads the profile
                    // into the project. The family is renamed from RevitTypeCatalogEntry when
                    // present, else Bericht.Omschrijving, and a failed rename is rolled back.
                    if (ZetProfielterug & HandlePolygonWithThisScale)
                    {
                        if (IsShownInThisScale)
                        {
                            try
                            {
                                if (editProfile != null && ProjectDocument != null)
                                {
                                    ZetProfielterug = false;
                                    fam = editProfile.LoadFamily(ProjectDocument, new ZenneZo.Utils.myLoadOptions());
                                    using (Transaction paramTransaction = new Transaction(ProjectDocument, "BCB: Wijzig profielnaam"))
                                    {
                                        stat = paramTransaction.Start();
                                        try
                                        {
                                            profielNaam = this.Bericht.Omschrijving;
                                            if (!string.IsNullOrEmpty(this.RevitTypeCatalogEntry))
                                            {
                                                profielNaam = this.RevitTypeCatalogEntry;
                                                FamilynameOpbouw.Omschrijving = profielNaam;
                                                FamilynameOpbouw.HerbouwFamilyName(false, true);
                                            }

                                            fam.Name = GeefFamilyNaamProjectProfile(ProjectDocument, profielNaam);

                                            if (paramTransaction != null && paramTransaction.HasStarted())
                                            {
                                                stat = paramTransaction.Commit();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string bericht = ex.Message;
                                            if (paramTransaction != null && paramTransaction.HasStarted())
                                                paramTransaction.RollBack();
                                        }
                                    }

                                    // ProjectProfileId becomes the first type of the loaded
                                    // family, or stays the family id when the family has no types.
                                    ProjectProfileId = fam.Id;
                                    foreach (ElementId profileId in fam.GetFamilySymbolIds())
                                    {
                                        ProjectProfileId = profileId;
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                string bericht = ex.Message;
                            }
                        }
                    }
                    // The profile document is closed without saving after every scale set, so the
                    // next set starts from a fresh document.
                    if (editProfile != null && editProfile.IsValidObject)
                    {
                        editProfile.Close(false);
                    }
                } // for (in schaalSet, polygonen)

                #region VisibilityFix
                // The repair pass runs only when at least one commit reported failures.
                if (bHandledRepeat)
                {
                    CorrigeerFoutenMetSweeps(famDocument, sweepConversieMarkers);
                }
                #endregion
            }
            catch (Exception ex)
            {
                string bericht = ex.Message;
            }

            return true;
        }

        /// <summary>
        /// For each marker whose sweep failed, every placed sweep shown in Medium that differs from
        /// it in Coarse or Fine takes on the failed sweep's levels as well. For example, a failed
        /// Coarse-only sweep and a placed Medium+Fine sweep leave the placed one at Coarse, Medium
        /// and Fine. Levels are only added, never removed. The stored visibility objects are
        /// updated, so later failed markers compare against the widened values.
        /// </summary>
        private void CorrigeerFoutenMetSweeps(Autodesk.Revit.DB.Document famDocument, List<ElementEnVis> sweepCMF)
        {
            if (famDocument == null || !famDocument.IsValidObject)
            {
                return;
            }

            if (sweepCMF == null || sweepCMF.Count <= 0)
            {
                return;
            }

            using (Transaction transaction = new Transaction(famDocument))
            {
                FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
                FoutEnWaarschuwingAfhandeling preProcessor = new FoutEnWaarschuwingAfhandeling();
                failureHandlingOptions.SetFailuresPreprocessor(preProcessor);
                // The preprocessor is attached through the options passed to Commit, so failures
                // raised by the visibility changes are handled the same way as during conversion.
                stat = transaction.Start(@"BCB: Zichtbaarheid instellen");

                foreach (ElementEnVis mislukteSweep in sweepCMF)
                {
                    if (mislukteSweep.geplaatst)
                    {
                        continue;
                    }

                    foreach (ElementEnVis geplaatsteSweep in sweepCMF)
                    {
                        // Only sweeps that were placed and are shown in Medium can take over the
                        // levels of a failed sweep.
                        if (!geplaatsteSweep.geplaatst || !geplaatsteSweep.visibility.IsShownInMedium)
                        {
                            continue;
                        }

                        // A placed sweep already equal in Coarse and Fine is left as it is, even
                        // if Medium differs.
                        if (mislukteSweep.visibility.IsShownInCoarse == geplaatsteSweep.visibility.IsShownInCoarse &&
                            mislukteSweep.visibility.IsShownInFine == geplaatsteSweep.visibility.IsShownInFine)
                        {
                            continue;
                        }

                        if (mislukteSweep.visibility.IsShownInCoarse)
                        {
                            geplaatsteSweep.visibility.IsShownInCoarse = true;
                        }
                        if (mislukteSweep.visibility.IsShownInMedium)
                        {
                            geplaatsteSweep.visibility.IsShownInMedium = true;
                        }
                        if (mislukteSweep.visibility.IsShownInFine)
                        {
                            geplaatsteSweep.visibility.IsShownInFine = true;
                        }

                        // The element is looked up again by id; markers with a null or stale id
                        // are skipped.
                        Autodesk.Revit.DB.Sweep geplaatsteSweepElement = famDocument.GetElement(geplaatsteSweep.elemId) as Autodesk.Revit.DB.Sweep;
                        if (geplaatsteSweepElement != null && geplaatsteSweepElement.IsValidObject)
                        {
                            geplaatsteSweepElement.SetVisibility(geplaatsteSweep.visibility);
                        }
                    }
                }

                stat = transaction.Commit(failureHandlingOptions);
            }
        }
    }
}
