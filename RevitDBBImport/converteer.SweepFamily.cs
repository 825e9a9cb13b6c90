/*
 * Converts the message's 3D geometry into sweeps inside a family document, handling one group of
 * profile polygons per scale set. For each group it reuses or copies a template sweep and draws
 * the polygons as detail curves in a profile family document. It then loads that profile back into
 * the family, sets detail-level visibility, material and subcategory, and can also load the
 * profile into the project document. After the loop it corrects failed placements, writes the size
 * and angle parameters, and removes surplus sweeps. The work relies on shared members such as
 * polygonenPerSchaalSet, Bericht, stat, FamilyTypeName and ProjectProfileId, and the helpers below
 * supply profile reshaping, subcategory lookup, naming and polygon extraction.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Autodesk.Revit.UI;

using DhBerichtenService;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;


using AlroVik;
using System.Drawing;
using Autodesk.Revit.DB.Structure;
using System.CodeDom;
using System.Windows;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;
using ZenneZo;

namespace RevitDBBImport
{
    public partial class converteer
    {
        #region Private methods
        /// <summary>
        /// Returns false if the template has no sweep, the sweep has no profile, or loading a drawn
        /// profile back into the family fails; otherwise it returns true. ProfielNaarProject
        /// chooses which detail level, if any, causes one profile to be loaded into the project
        /// document. When MaakAlleenProfielFamily is set, only profile documents are built; the
        /// family's sweeps, materials and parameters are left unchanged.
        /// </summary>
        public bool converteer3DGeometrieNaarSweepFam(converteer conversieData, Document famDocument, bool ProfielCentreren,
            double ProfielRotatie, DetailNiveau ProfielNaarProject = DetailNiveau.None)
        {
            #region initialiseren

            // Always true here; it is passed on to ZetPolygonenPerSchaalSet when the polygon map
            // has to be built.
            bool ProfielSpiegelen = true;//Voorheen dubbele haak in groepen!
            // Becomes true as soon as any drawn loop reports an arc, and stays true for the rest
            // of the call. It later widens ty1 and ty2 by 1.5 on each side.
            bool bMaakCurveArrayHeeftBoog = false;

            // Stays true, so a rename transaction is always opened once the profile family is
            // loaded into the project.
            bool bKopieerNaarProjectDocument = true;
            // Counts the scale sets whose family commit reported failures.
            int numberInvalid = 0;

            // Can be null; bb then stays null and the size parameters fall back to the dimension
            // properties.
            var geom = Bericht.Inhoud.Container; //de 3d geometrie

            FamilyManager fammanager = famDocument.FamilyManager;
            Autodesk.Revit.DB.Document profileDocument = null;
            Autodesk.Revit.DB.FamilySymbol curFamProfile = null;
            Autodesk.Revit.DB.Family tempprofFam = null;

            string ProfielFamilyName = string.Empty;
            Autodesk.Revit.DB.Material revitmat = null;
            int mmdiameter = 1;

            // Reset on every call, so the id only reflects a profile that was loaded into the
            // project during this call.
            ProjectProfileId = null;
            // Copying to the project needs a detail level other than None, a project document, and
            // VoorstelNieuweConversieFunctie off. The flag is cleared at the first copy attempt,
            // so at most one scale set loads its profile into the project.
            bool bKopieerNaarProjectEnHaalOp = ProfielNaarProject != DetailNiveau.None && (ProjectDocument != null && !VoorstelNieuweConversieFunctie);

            var eigBreedte = GeefDimEigenschap("breedte");
            var eigDiameter = GeefDimEigenschap("diameter");
            var eigHoogte = GeefDimEigenschap("hoogte");
            // A missing "hoogte" property falls back to "dikte", both here and inside
            // VoorstelOmschrijvingProfiel.
            if (eigHoogte == null)
            {
                eigHoogte = GeefDimEigenschap("dikte");
            }
            DhGeBoundingBox bb = null;
            if (geom != null && geom.Model3D != null)
            {
                bb = geom.Model3D.BoundingBox;
            }
            double breedte = 0;
            double hoogte = 0;

            // Width is the y extent between two left-back corners, and height is the z difference
            // between the top-back and top-front corners. For example, y running from -25 to 25
            // gives breedte 50.
            if (bb != null && bb.LinksBovenAchter != null)
            {
                breedte = bb.LinksBovenAchter.y - bb.LinksOnderAchter.y;
                hoogte = bb.LinksBovenAchter.z - bb.LinksBovenVoor.z;
            }


            // True only when both Diepte and Lengte equal exactly 1000. In that case each polygon
            // is passed through CheckProfiel below; an exception while reading the box leaves the
            // flag false.
            bool Is1000x1000 = false;
            try
            {
                if (bb != null)
                {
                    if (bb.Diepte == 1000 && bb.Lengte == 1000)
                    {
                        Is1000x1000 = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            #endregion


            //Kijk of je de Sweep kunt 'copieren'
            var famElementen = ZenneZo.Utils.GetElementsOfType(famDocument, typeof(Autodesk.Revit.DB.Sweep));
            // Counts the scale sets processed so far; comparing it with AantalSweeps decides
            // whether a template sweep is reused or copied.
            int tellerSweeps = 0;
            int AantalSweeps = famElementen.Count;
            Autodesk.Revit.DB.Sweep orgSweep = null;
            // Only the first sweep of the template is taken here; later passes pick other sweeps
            // or make copies.
            foreach (var el in famElementen)
            {
                orgSweep = (Autodesk.Revit.DB.Sweep)el;
                break;
            }

            // Without a template sweep there is nothing to reshape, so the user is shown an error
            // and the call fails.
            if (orgSweep == null)
            {
                TaakDialoogTonen("Fout", "Bestaande sweep niet gevonden in sjabloon.", "");
                return false;
            }

            // The profile of the sweep's profile symbol becomes the starting profile that the
            // first pass renames and empties.
            curFamProfile = orgSweep.ProfileSymbol.Profile;
            if (curFamProfile == null)
            {
                return false; //Geen Sweep in een profile-Fam gevonden...
            }

            bool bZijnPolygonenGeforceerdAanGekoppeldAanSchaal = false;
            // The loop below walks polygonenPerSchaalSet, so the map is built here when it is
            // absent. The flag set alongside it later keeps mmdiameter at 1 instead of -1.
            if (polygonenPerSchaalSet == null)//-Dus als alle plolygonen aan een bepaalde schaalset moeten worden gekoppeld
            {
                ZetPolygonenPerSchaalSet(ProfielCentreren, ProfielSpiegelen, ProfielRotatie);
                bZijnPolygonenGeforceerdAanGekoppeldAanSchaal = true;
            }

            bool bZijnEenSchaalFoutenGevonden = false;
            List<ElementEnVis> plaatsingen = new List<ElementEnVis>();

            // Each key pairs an element with a scale-set map. The element gives the material and
            // style ids; the map, indexed by scale, gives the visibility per detail level. The
            // value holds the polygons for that set.
            foreach (var polyPerSchaalSet in polygonenPerSchaalSet)
            {

                bool bNieuwProfielDocGemaakt = false;

                //Als aanvullend op bestaande nog andere profielen geplaatst moeten worden.
                tellerSweeps += 1; //Indien 2 of meer schaalsetten moeten er nieuwe profielen in een tijdelijke familie worden geladen.
                if (tellerSweeps > 0)
                {
                    // From the second scale set on, a fresh profile document is loaded, so each
                    // set gets its own profile family.
                    if (tellerSweeps > 1)
                    {
                        //Laad nieuwe profile document                 
                        profileDocument = LaadNieuwProfileDocument(famDocument, conversieData.ProjectDocument);
                        bNieuwProfielDocGemaakt = profileDocument != null;
                    }

                    // There are more scale sets than template sweeps, so the current sweep is
                    // copied in place with a zero offset in its own transaction, and the copy
                    // takes over. For example, a template with 2 sweeps and 3 scale sets copies a
                    // sweep on the third pass.
                    if (tellerSweeps > AantalSweeps)
                    {
                        Transaction SubWeeptrans = null;
                        SubWeeptrans = new Transaction(famDocument, "BCB: Wijzig sweep");
                        stat = SubWeeptrans.Start();
                        ElementId id = ElementTransformUtils.CopyElement(famDocument, orgSweep.Id, XYZ.Zero).First();
                        orgSweep = famDocument.GetElement(id) as Autodesk.Revit.DB.Sweep;
                        stat = SubWeeptrans.Commit();
                    }
                    else
                    {
                        // Walks the template sweeps to the one whose position matches the counter;
                        // the second pass takes the second sweep.
                        if (tellerSweeps > 1)
                        {
                            //Nieuw profile is geladen. Pak de Sweep
                            int counter = 0;
                            foreach (var orgsweep in famElementen)
                            {
                                counter++;
                                orgSweep = (Autodesk.Revit.DB.Sweep)orgsweep;
                                if (counter == tellerSweeps) break;
                            }
                            curFamProfile = orgSweep.ProfileSymbol.Profile;
                        }

                        // The first pass names the profile, renames the existing profile family,
                        // and empties it into a new profile document.
                        if (tellerSweeps <= 1)
                        {
                            mmdiameter = 1;
                            // mmdiameter is passed by ref into WijzigFamProfileNaam and
                            // KoppelProfielEnOmschrijving. The -1 is only set when a single scale
                            // is forced for an SOLRADEX call and the polygons were not force-linked to
                            // a scale set here.
                            if (Forceer1Schaal && SOLRADEXAanroep && !bZijnPolygonenGeforceerdAanGekoppeldAanSchaal)
                            {
                                mmdiameter = -1;
                            }
                            // If the description contains both the type and the base kind, or
                            // equals the original description, it is cut back to the base kind.
                            // When FamilyOmschrijvingMerkType is null, both strings are empty;
                            // Contains of an empty string is true, so the name becomes empty and
                            // VoorstelOmschrijvingProfiel decides the final name.
                            ProfielFamilyName = Bericht.Omschrijving;
                            var basisSoort = FamilyOmschrijvingMerkType?.Omschrijving ?? "";
                            var type = FamilyOmschrijvingMerkType?.Type ?? "";
                            if (ProfielFamilyName.Contains(type) && ProfielFamilyName.Contains(basisSoort) || ProfielFamilyName == FamilyOmschrijvingMerkType?.OrgOmschrijving)
                            {
                                ProfielFamilyName = basisSoort;
                            }

                            ProfielFamilyName = VoorstelOmschrijvingProfiel(eigBreedte, eigDiameter, eigHoogte, eigDiameter, ProfielFamilyName);
                            // A successful rename turns off type renaming and makes the profile
                            // name the type name that is written into the profile document below.
                            if (WijzigFamProfileNaam(famDocument, curFamProfile, ref mmdiameter, ProfielFamilyName, ProfielFamilyName))
                            {
                                HernoemType = false;
                                FamilyTypeName = ProfielFamilyName;
                            }
                            // The profile's family is recorded so it can be linked or loaded
                            // later; MaakProfielLeeg supplies the document to draw into.
                            tempprofFam = curFamProfile.Family;
                            //Maak profiel in nieuw Family-doc met POLY tekenen
                            profileDocument = MaakProfielLeeg(famDocument, curFamProfile);
                        }
                    }


                }//einde tellerSweeps >=0

                Autodesk.Revit.DB.Transaction FamProfileTransact = null; //-Tekenen
                // Without a profile document nothing is drawn or loaded, and the sweep keeps
                // whatever profile it already has.
                if (profileDocument != null)
                {
                    FamProfileTransact = new Transaction(profileDocument, "BCB: Profiel tekenen");
                    // If Start throws, the transaction never starts and the commit check below
                    // skips it.
                    try
                    {
                        stat = FamProfileTransact.Start();
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }



                    DhGePolygonen polygonen = polyPerSchaalSet.Value;

                    //Teken eerst de polygon...
                    CurveArrArray curveArrayArray = new CurveArrArray();
                    for (int i = 0; i < polygonen.Count; i++)
                    {
                        DhGePolylijn polygoon = polygonen[i];

                        // CheckProfiel may replace a four-point polygon and overwrite breedte and
                        // hoogte. bb then becomes that polygon's box, which the parameter step at
                        // the end uses.
                        if (Is1000x1000)
                        {
                            polygoon = CheckProfiel(polygoon, ref eigBreedte, ref eigHoogte, out breedte, out hoogte);
                            bb = polygoon.BoundingBox;
                        }

                        // A null result means the polygon gives no loop and is skipped.
                        // MaakCurveArrayHeeftBoog is a member read after each call to note whether
                        // an arc occurred.
                        CurveArray profileOuterLoop = MaakCurveArray(profileDocument, polygoon);

                        if (profileOuterLoop != null)
                        {
                            curveArrayArray.Append(profileOuterLoop);
                            if (MaakCurveArrayHeeftBoog)
                            {
                                bMaakCurveArrayHeeftBoog = true;
                            }
                        }
                    }//einde for loop i - aantal polygonen

                    if (curveArrayArray.Size > 0)
                    {
                        // The detail curves are placed in the first plan view of the profile
                        // document. Each loop is created separately, so one failing loop does not
                        // stop the others.
                        View pv = new FilteredElementCollector(profileDocument).OfClass(typeof(Autodesk.Revit.DB.ViewPlan)).FirstElement() as View;
                        foreach (CurveArray curveArray in curveArrayArray)
                        {
                            try
                            { profileDocument.FamilyCreate.NewDetailCurveArray(pv, curveArray); }
                            catch (Exception ex)
                            {
                                string msg = ex.Message;
                            }
                        }
                    }

                    // The commit happens only if Start succeeded; otherwise the drawn curves are
                    // left in an unstarted transaction state.
                    if (FamProfileTransact != null && FamProfileTransact.HasStarted())
                    {
                        stat = FamProfileTransact.Commit();
                    }



                    // Type name aanpassen voor profile fam
                    if (!string.IsNullOrEmpty(FamilyTypeName))
                    {
                        Transaction FamProfTypNameTransact = null;
                        try
                        {
                            FamProfTypNameTransact = new Transaction(profileDocument, "BCB: Wijzig profiel typenaam");
                            stat = FamProfTypNameTransact.Start();

                            ZetFamilyType(profileDocument, false, FamilyTypeName);

                            stat = FamProfTypNameTransact.Commit();

                        }
                        catch (Exception ex)
                        {
                            string msg = ex.Message;
                        }

                        if (FamProfTypNameTransact != null && FamProfTypNameTransact.HasStarted())
                        {
                            stat = FamProfTypNameTransact.Commit();
                        }
                    }

                    // The drawn profile is loaded into the family document and returned as
                    // tempprofFam; failure ends the whole conversion with false.
                    if (!MaakAlleenProfielFamily)
                    {
                        if (!HaalProfileInDocument(profileDocument, famDocument, out tempprofFam))
                        {
                            return false;
                        }
                    }
                }

                Autodesk.Revit.DB.Transaction famTrans = null;
                // This transaction stays open through the profile link, visibility, material and
                // subcategory steps, and is committed with the warning handler further down.
                if (!MaakAlleenProfielFamily)
                {
                    famTrans = new Transaction(famDocument, "BCB: Zichtbaarheid en materiaal instellen");
                    stat = famTrans.Start();

                    //Als het nieuw gemaakte profiel er niet is ingekopieerd, zet het dan op de juiste plaats
                    if (bNieuwProfielDocGemaakt)
                    {
                        ProfielFamilyName = Bericht.Omschrijving;
                        bNieuwProfielDocGemaakt = !KoppelProfielEnOmschrijving(famDocument, tempprofFam, orgSweep, true, ProfielFamilyName,
                            ref mmdiameter);
                    }
                    else
                    {
                        ZetProfileFlipped(famDocument, orgSweep);//-1 ook voor standaard profielen doen!
                    }

                }

                // Visibility starts as shown at all three levels, and stays that way when one
                // scale is forced.
                var vis = orgSweep.GetVisibility();
                vis.IsShownInMedium = vis.IsShownInFine = vis.IsShownInCoarse = true;

                if (!Forceer1Schaal)
                {
                    try
                    {


                        // Levels are read in the order coarse, medium, fine, using Bericht's scale
                        // for each as the key. A missing key throws and is swallowed, so the
                        // levels not yet assigned stay visible.
                        vis.IsShownInCoarse = polyPerSchaalSet.Key.Value[Bericht.CoarseSchaal];
                        vis.IsShownInMedium = polyPerSchaalSet.Key.Value[Bericht.MediumSchaal];
                        vis.IsShownInFine = polyPerSchaalSet.Key.Value[Bericht.FineSchaal];
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }
                }
                // The visibility is applied only when the family is being built, but vis is still
                // used below to decide the copy to the project.
                if (!MaakAlleenProfielFamily)
                {
                    orgSweep.SetVisibility(vis);
                }

                // Tries to parse the first two characters of the placement layer as a number; a
                // layer of two characters or fewer is parsed whole.
                var levelobj = int.TryParse(m_Bericht.PlaatsingsLaag.Length > 2 ? m_Bericht.PlaatsingsLaag.Substring(0, 2) : m_Bericht.PlaatsingsLaag, out int DigihuisLaag);

                DhGeObjectId objectId = polyPerSchaalSet.Key.Key.MateriaalId;

                Guid StijlDefId = polyPerSchaalSet.Key.Key.StijlDefObjectId;
                Guid StijlId = polyPerSchaalSet.Key.Key.StijlObjectId;
                DhGeAfbeeldStempel3D stempel3D = null;
                // The subcategory is looked up by the family's category name and SubCategoryName;
                // ZetSubCategory resolves it further below.
                Category SubCategory = DhRvCategory.GeefSubCategory(famDocument, famDocument.OwnerFamily.FamilyCategory.Name, SubCategoryName);


                if (!MaakAlleenProfielFamily)
                {
                    //Revit materiaal
                    bool bDoeAltijdMoetAangemaaktWorden2022 = false; //Nu moet hij altijd aangemaakt worden
                    // Always true, so the material properties are written whenever the material
                    // parameter is set directly.
                    bDoeAltijdMoetAangemaaktWorden2022 = true;

                    // A new material holder is made for each scale set, with its raw-material
                    // properties looked up by the element's material id.
                    m_DhgMateriaal = new DhgRevitMateriaal();
                    m_DhgMateriaal.GrondstofEigenschappen = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstoffenEigenschappen, objectId.Id);

                    // An empty material id creates no Revit material. revitmat is declared outside
                    // the loop, so it then keeps the value from an earlier pass.
                    if (objectId.Id != Guid.Empty)
                    {
                        revitmat = DhRvDhgMatNaarRevit.MaakMaterialVanDhg(famDocument, objectId.Id, geom, StijlDefId, StijlId, stempel3D, m_DhgMateriaal.GrondstofEigenschappen);
                    }


                    //1-nov-2018 Verborgen materiaalparameter zichtbaar maken, zodat alle objecten eenzelfde materiaal krijgen.               
                    if (revitmat != null && !zetMateriaalInFamily(orgSweep, this, ProjectDocument, famDocument, revitmat))
                    {
                        Parameter matParam = orgSweep.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                        if (matParam != null)
                        {
                            if (!matParam.IsReadOnly)
                            {
                                matParam.Set(revitmat.Id);
                                if (bDoeAltijdMoetAangemaaktWorden2022)
                                {
                                    if (m_DhgMateriaal != null)
                                    {
                                        m_DhgMateriaal.ZetEigenschappen(famDocument, objectId.Id, geom, StijlDefId, StijlId, stempel3D, m_DhgMateriaal.GrondstofEigenschappen, Guid.Empty, string.Empty);
                                    }
                                }
                            }
                        }

                    }

                    // The found subcategory is matched to an existing or newly created one in the
                    // family before it is assigned. Any failure leaves the sweep's subcategory
                    // unchanged.
                    if (SubCategory != null)
                    {
                        try
                        {
                            SubCategory = ZetSubCategory(famDocument, SubCategory);
                            orgSweep.Subcategory = SubCategory;
                        }
                        catch (Exception ex)
                        {
                            string msg = ex.Message;
                        }

                    }
                    // Failures raised while committing go to FoutEnWaarschuwingAfhandeling. Its
                    // HeeftFouten flag, read after the commit, marks this placement as failed.
                    FailureHandlingOptions fho = famTrans.GetFailureHandlingOptions();
                    var warHandling = new FoutEnWaarschuwingAfhandeling();
                    fho.SetFailuresPreprocessor(warHandling);
                    stat = famTrans.Commit(fho);

                    #region Check for failures for deleting duplicated sweeps
                    // Each pass records its sweep id, visibility and placed state, and
                    // CorrigeerFoutenMetSweeps uses these records. The id stays null when the
                    // sweep is no longer valid after the commit.
                    bool bElementIsGeplaatst = true;
                    if (warHandling.HeeftFouten)
                    {
                        bZijnEenSchaalFoutenGevonden = true;
                        bElementIsGeplaatst = false;
                    }
                    ElementId sweepId = null;
                    if (orgSweep != null)
                    {
                        if (orgSweep.IsValidObject)
                        {
                            sweepId = orgSweep.Id;
                        }
                    }
                    plaatsingen.Add(new ElementEnVis { elemId = sweepId, visibility = vis, geplaatst = bElementIsGeplaatst });
                    #endregion


                    #region Check for polygon within area - can cause some unexpected errors one time. Keep this after the part for duplicated sweeps delete and the true/false array are filled!                    

                    if (warHandling != null)
                    {
                        if (warHandling.HeeftFouten)
                        {
                            numberInvalid += 1;
                        }
                    }
                    #endregion
                }

                // The profile is copied only when the sweep is visible at the requested level. For
                // example, with Medium requested, a set shown only at Fine is skipped, and a later
                // set may still qualify.
                if (bKopieerNaarProjectEnHaalOp)
                {
                    bool bKopieenaarSpecifiekDetailNiveau = false;
                    if (ProfielNaarProject == DetailNiveau.Medium && vis.IsShownInMedium)
                    {
                        bKopieenaarSpecifiekDetailNiveau = true;
                    }
                    else if (ProfielNaarProject == DetailNiveau.Coarse && vis.IsShownInCoarse)
                    {
                        bKopieenaarSpecifiekDetailNiveau = true;
                    }
                    else if (ProfielNaarProject == DetailNiveau.Fine && vis.IsShownInFine)
                    {
                        bKopieenaarSpecifiekDetailNiveau = true;
                    }

                    if (bKopieenaarSpecifiekDetailNiveau) //Ook kijken of een van de zichtbaarheden ingesteld is en dan kopiëren
                    {
                        try
                        {
                            if (profileDocument != null && ProjectDocument != null)
                            {
                                // Cleared before loading, so no later scale set tries again, even
                                // if this load fails.
                                bKopieerNaarProjectEnHaalOp = false;
                                Transaction kopieerTrans = null;
                                // LoadFamily is only called when the project is not in an open
                                // transaction. If the project is already modifiable, no family is
                                // loaded, and no rename or project profile id is set.
                                bool bFamilieGeladen = false;
                                if (!ProjectDocument.IsModifiable)
                                {
                                    tempprofFam = profileDocument.LoadFamily(ProjectDocument, new ZenneZo.Utils.myLoadOptions());
                                    bFamilieGeladen = tempprofFam != null;
                                    if (bKopieerNaarProjectDocument)
                                    {
                                        kopieerTrans = new Transaction(ProjectDocument, "BCB: Wijzig profielnaam");
                                        stat = kopieerTrans.Start();
                                    }
                                }
                                // The project-side name comes from GeefFamilyNaamProjectProfile.
                                // The transaction is committed only when the name actually changed
                                // and is rolled back otherwise; NaamProfielFamily records the
                                // final name in both cases.
                                if (bKopieerNaarProjectDocument && bFamilieGeladen)
                                {
                                    bool bProfileNaamIsGehandeld = false;
                                    try
                                    {
                                        ProfielFamilyName = Bericht.Omschrijving;
                                        ProfielFamilyName = VoorstelOmschrijvingProfiel(eigBreedte, eigDiameter, eigHoogte, eigDiameter, ProfielFamilyName);
                                        string newprofileName = GeefFamilyNaamProjectProfile(ProjectDocument, ProfielFamilyName);
                                        if (newprofileName != tempprofFam.Name)
                                        {
                                            tempprofFam.Name = newprofileName;
                                            bProfileNaamIsGehandeld = true;
                                        }
                                        NaamProfielFamily = tempprofFam.Name;
                                    }
                                    catch (Exception ex)
                                    {
                                        string msg = ex.Message;
                                    }
                                    if (kopieerTrans != null && kopieerTrans.HasStarted())
                                    {
                                        if (bProfileNaamIsGehandeld)
                                        {
                                            stat = kopieerTrans.Commit();
                                        }
                                        else
                                        {
                                            stat = kopieerTrans.RollBack();
                                        }
                                    }
                                }
                                // ProjectProfileId first holds the family id and is then replaced
                                // by its first type id, if the family has any types.
                                if (bFamilieGeladen)
                                {
                                    ProjectProfileId = tempprofFam.Id;
                                    foreach (var typeid in tempprofFam.GetFamilySymbolIds())
                                    {
                                        ProjectProfileId = typeid;
                                        break;
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            string msg = ex.Message;
                        }
                    }
                }

                // The profile document is closed without saving at the end of every pass; the next
                // pass loads or creates its own.
                if (profileDocument != null)
                {
                    if (profileDocument.IsValidObject)
                    {
                        profileDocument.Close(false);
                    }
                }

                // With one scale forced, only the first scale set is processed.
                if (Forceer1Schaal)
                {
                    break;
                }
            }

            // When only the profile family is wanted, the error correction and family parameter
            // steps are skipped.
            if (MaakAlleenProfielFamily)
            {
                return true;
            }


            //Maak van alle 'true' de eerste en verwijder de overige indien
            //bij aantal true/overige false een groter dan '3' is gevonden (Coarse,Medium,Fine)
            if (bZijnEenSchaalFoutenGevonden)
            {
                CorrigeerFoutenMetSweeps(famDocument, plaatsingen);
            }

            #region Lengte en breedte parameters aanpassen!
            // All size, offset and angle parameters are written in one transaction, committed at
            // the end with FailurePreproccessor.
            Autodesk.Revit.DB.Transaction det1Trans = null;
            det1Trans = new Transaction(famDocument, "BCB: Zet parameters");
            stat = det1Trans.Start();

            // bb may be the box of a polygon reshaped by CheckProfiel. Without a box, the
            // dimension properties are used, and the parsed value is taken whether or not parsing
            // succeeded.
            if (bb != null && bb.LinksBovenAchter != null)
            {
                breedte = bb.LinksBovenAchter.y - bb.LinksOnderAchter.y;
                hoogte = bb.LinksBovenAchter.z - bb.LinksBovenVoor.z;
            }
            else
            {
                if (eigBreedte != null)
                {
                    eigBreedte.GeefDoubleWaarde(eigBreedte.Waarde, out double realvalue);
                    breedte = realvalue;
                }
                if (eigHoogte != null)
                {
                    eigHoogte.GeefDoubleWaarde(eigHoogte.Waarde, out double realvalue);
                    hoogte = realvalue;
                }
            }

            // A height with magnitude under 0.1 is replaced by the width, so breedte 30 with
            // hoogte 0 writes 30 to both b and h.
            if (Math.Abs(hoogte) < 0.1)
            {
                hoogte = breedte;
            }

            // Values are divided by ZenneZo.Utils.Feet before being stored, because the family
            // parameters take Revit's internal length unit.
            ZenneZo.Utils.SetParamValue(fammanager, "b", breedte / ZenneZo.Utils.Feet);
            ZenneZo.Utils.SetParamValue(fammanager, "h", hoogte / ZenneZo.Utils.Feet);



            // Offsets and angles are set only for templates with several sweeps or a template name
            // containing "Verstek".
            if (AantalSweeps > 1 || FamilySjabloonNaam.Contains("Verstek"))
            {
                double addTotChildDimension = 0;
                if (bMaakCurveArrayHeeftBoog)
                {
                    addTotChildDimension = 1.5;
                }

                double dimHorizontaal1 = 50;
                double dimHorizontaal2 = -50;

                // ty1 is the top y plus the arc margin and ty2 the bottom y minus it. With y from
                // -20 to 30 and an arc, ty1 is 31.5 and ty2 is -21.5. Without a box, breedte 40
                // gives ty1 40 and ty2 -40.
                if (bb != null && bb.LinksBovenAchter != null)
                {
                    dimHorizontaal1 = bb.LinksBovenAchter.y + addTotChildDimension;
                    dimHorizontaal2 = bb.LinksOnderAchter.y - addTotChildDimension;
                }
                else
                {
                    dimHorizontaal1 = breedte + addTotChildDimension;
                    dimHorizontaal2 = -dimHorizontaal1;
                }

                //Dimensies aanpassen
                ZenneZo.Utils.SetParamValue(fammanager, "ty1", dimHorizontaal1 / ZenneZo.Utils.Feet);
                ZenneZo.Utils.SetParamValue(fammanager, "ty2", dimHorizontaal2 / ZenneZo.Utils.Feet);

                // Angles are read in degrees and stored in radians through DToR. The second angle
                // is only looked at when the first exists, and both properties are then removed
                // from BCBEigenschappen. Without the first angle, both angles are set to 0.
                var hoek1 = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "hoek (grd)").FirstOrDefault();
                if (hoek1 != null)
                {
                    if (hoek1.GeefDoubleWaarde(hoek1.Waarde, out double realvalue))
                    {
                        ZenneZo.Utils.SetParamValue(fammanager, "Hoek1", ZenneZo.Utils.DToR(realvalue));
                    }
                    var hoek2 = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "hoek (2de) (grd)").FirstOrDefault();
                    if (hoek2 != null)
                    {
                        if (hoek2.GeefDoubleWaarde(hoek2.Waarde, out realvalue))
                        {
                            ZenneZo.Utils.SetParamValue(fammanager, "Hoek2", ZenneZo.Utils.DToR(realvalue));
                        }
                    }

                    if (hoek1 != null)
                    {
                        BCBEigenschappen.Eigenschappen.Remove(hoek1);
                    }
                    if (hoek2 != null)
                    {
                        BCBEigenschappen.Eigenschappen.Remove(hoek2);
                    }
                }
                else
                {
                    ZenneZo.Utils.SetParamValue(fammanager, "Hoek1", 0d);
                    ZenneZo.Utils.SetParamValue(fammanager, "Hoek2", 0d);
                }
            }

            //Als de schaal 1 druk is maak 1 sweep aan en verwijder de andere!
            VerwijderOvertolligeSweeps(famDocument, tellerSweeps);

            if (det1Trans != null && det1Trans.HasStarted())
            {
                FailureHandlingOptions fho = det1Trans.GetFailureHandlingOptions();
                fho.SetFailuresPreprocessor(new FailurePreproccessor());
                stat = det1Trans.Commit(fho);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Rewrites a four-point polygon into a rectangle sized by the width and height properties.
        /// This happens only when both values parse, are not both 1000 or both 0, and the third
        /// point lies at 1000 in both x and y. Otherwise the input polygon is returned unchanged.
        /// breedte and hoogte return the parsed values, or 0 when the polygon does not have four
        /// points or a property is missing.
        /// </summary>
        private DhGePolylijn CheckProfiel(
            DhGePolylijn OrgPolygoon,
            ref EigenschapDh breedteeig,
            ref EigenschapDh hoogteeig,
            out double breedte,
            out double hoogte)
        {
            DhGePolylijn polygoon = OrgPolygoon;
            breedte = 0d;
            hoogte = 0d; 
            if (OrgPolygoon != null && OrgPolygoon.Count == 4)
            {
                if ((breedteeig == null) || (hoogteeig == null))
                {
                    return polygoon;
                }

                bool bNietsGevonden = false;
                // Both values must parse before anything is changed; if the first parses and the
                // second fails, breedte keeps the parsed value and the polygon is returned as is.
                if (breedteeig.GeefDoubleWaarde(breedteeig.Waarde, out breedte)
                    && hoogteeig.GeefDoubleWaarde(hoogteeig.Waarde, out hoogte))
                {
                    bNietsGevonden = true;
                }
                if (!bNietsGevonden)
                {
                    return polygoon;
                }

                if ((hoogte == 1000 && breedte == 1000) || (hoogte == 0 && breedte == 0))//Polyline correcte maten aan geven
                {
                    return polygoon;
                }
                DhGePunten punten = polygoon.PolylijnPunten;
                if (Math.Abs(punten[2].x) == 1000 && Math.Abs(punten[2].y) == 1000)
                {
                    // d1 is the smaller size clamped to at most 0, and d2 subtracts it from the
                    // larger size. With hoogte 100 and breedte 60, d1 becomes 0 and d2 is 100, so
                    // every point gets z 100.
                    double d1 = Math.Min(hoogte, breedte);
                    if (d1 > 0)
                    {
                        d1 = 0;
                    }
                    double d2 = Math.Max(hoogte, breedte) - d1;

                    int punttel = punten.Count;
                    ArrayList punts = new ArrayList();
                    for (int i = 0; i < punttel; i++)
                    {
                        DhGePunt punt = new DhGePunt();
                        punt.x = punten[i].x;
                        punt.y = punten[i].y;
                        punt.z = d2;
                        // The corners become (0,0), (-hoogte,0), (-hoogte,breedte) and
                        // (0,breedte). With hoogte 100 and breedte 60, the third point is
                        // (-100,60).
                        if (i == 0)  //0,0,2
                        {
                            punt.x = 0;
                            punt.y = 0;
                        }
                        else if (i == 1)
                        {
                            punt.x = 0 - hoogte;
                            punt.y = 0;
                        }
                        else if (i == 2)
                        {
                            punt.x = 0 - hoogte;
                            punt.y = breedte;
                        }
                        else if (i == 3)
                        {
                            punt.x = 0;
                            punt.y = breedte;
                        }
                        else if (i == 4)
                        {
                            punt.x = 0; //afsluiting
                            punt.y = 0;
                        }
                        punts.Add(punt);
                    }
                    punten = new DhGePunten(punts);
                    polygoon = new DhGePolylijn(punten);
                }
            }

            return polygoon;
        }

        /// <summary>
        /// Finds the subcategory under the family's own category whose name matches, ignoring case.
        /// If none matches, it creates one under that category with projection and cut line weights
        /// taken from DhRvCategory's pen numbers. Any failure returns the subcategory that was
        /// passed in, so the caller always gets a non-null value when a non-null one was given.
        /// </summary>
        private Autodesk.Revit.DB.Category ZetSubCategory(Document doc, Category SubCategory)
        {
            bool isgevonden = false;
            Category subc = SubCategory;
            string tekst = doc.OwnerFamily.FamilyCategory.Name;

            Category newcat = SubCategory;
            var cats = doc.Settings.Categories;
            if (cats != null)
            {
                // Only the first category whose name matches is searched; the loop stops after it
                // whether or not a subcategory was found.
                foreach (Category cat in cats)
                {
                    if (cat.Name.Equals(tekst, StringComparison.CurrentCultureIgnoreCase))
                    {
                        foreach (Category subcat in cat.SubCategories)
                        {
                            if (subcat.Name.Equals(subc.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                newcat = subcat;
                                isgevonden = true;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            if (!isgevonden)
            {
                try
                {
                    // Creating a subcategory changes the document, so this relies on the caller's
                    // open transaction; in this file that is the family transaction.
                    var cat = cats.get_Item(tekst);
                    newcat = cats.NewSubcategory(cat, subc.Name);
                    if (newcat != null)
                    {
                        try
                        {
                            newcat.SetLineWeight(DhRvCategory.PennummerAanzicht, GraphicsStyleType.Projection);
                            newcat.SetLineWeight(DhRvCategory.PennummerSnede, GraphicsStyleType.Cut);
                        }
                        catch (Exception ex)
                        {
                            string msg = ex.Message;
                        }
                    }

                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
            }


            // Falls back to the input subcategory when creation returned nothing.
            if (newcat == null)
            {

                newcat = subc;
            }

            return newcat;
        }


        /// <summary>
        /// Stelt een profielomschrijving voor op basis van breedte en hoogte.
        /// </summary>
        public string VoorstelOmschrijvingProfiel(EigenschapDh breedteeig, EigenschapDh breedte2eig,
            EigenschapDh hoogteeig, EigenschapDh hoogte2eig, string omschrijving)
        {
            // The name becomes the base kind followed by width x height, each formatted with at
            // most two decimals. For example, "koker" with 50 and 30 gives "koker 50x30", and
            // 50.125 is written as 50.13. If no positive width and height are found, or the result
            // is empty, Bericht.Omschrijving is returned.
            string familyomschrijving = omschrijving;
            EigenschapDh diameter = null;
            // Missing properties are looked up again. The diameter is used as the second width and
            // height source only in this branch, so the round-profile rule below applies only when
            // a width or height was not passed in.
            if (breedteeig == null || hoogteeig == null)
            {
                if (breedteeig == null)
                    breedteeig = GeefDimEigenschap("breedte");
                diameter = GeefDimEigenschap("diameter");
                if (hoogteeig == null)
                {
                    hoogteeig = GeefDimEigenschap("hoogte");
                }
                if (hoogteeig == null)
                {
                    hoogteeig = GeefDimEigenschap("dikte");
                }
                if (breedte2eig == null)
                    breedte2eig = diameter;
                if (hoogte2eig == null)
                    hoogte2eig = diameter;
            }

            bool bGevonden = false;
            if (breedteeig != null || breedte2eig != null)
            {//-Neem diameter als hoekbuis 50x50, onbekend bij omschrijving
                if (hoogteeig != null || hoogte2eig != null)
                {
                    string breedte = string.Empty;
                    string hoogte = string.Empty;
                    double realvalue = 0;
                    if (breedteeig != null)
                    {
                        if (breedteeig.GeefDoubleWaarde(breedteeig.Waarde, out realvalue))
                        {
                            if (realvalue > 0)
                            {
                                breedte = String.Format("{0:0.##}", realvalue);
                            }
                        }
                    }

                    // The second width source is used only when the first gives no positive value.
                    if (string.IsNullOrEmpty(breedte) && breedte2eig != null)
                    {
                        if (breedte2eig.GeefDoubleWaarde(breedte2eig.Waarde, out realvalue))
                        {
                            if (realvalue > 0)
                            {
                                breedte = String.Format("{0:0.##}", realvalue);
                            }
                        }
                    }

                    // Height is looked for only once a width exists; the second height source is
                    // tried only when the first gives no positive value.
                    if (!String.IsNullOrEmpty(breedte))
                    {
                        if (hoogteeig != null)
                        {
                            if (hoogteeig.GeefDoubleWaarde(hoogteeig.Waarde, out realvalue))
                            {
                                if (realvalue > 0)
                                {
                                    hoogte = String.Format("{0:0.##}", realvalue);
                                    bGevonden = true;
                                }
                            }
                        }
                    }

                    if (!bGevonden)
                    {
                        if (!String.IsNullOrEmpty(breedte))
                        {
                            if (string.IsNullOrEmpty(hoogte))
                            {
                                if (hoogte2eig != null)
                                {
                                    if (hoogte2eig.GeefDoubleWaarde(hoogte2eig.Waarde, out realvalue))
                                    {
                                        if (realvalue > 0)
                                        {
                                            hoogte = String.Format("{0:0.##}", realvalue);
                                            bGevonden = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (bGevonden)
                    {
                        //Omschrijving wordt dit
                        string basisSoort = Bericht.Soort;
                        // Bericht.Soort serves as the base only when the given description is
                        // empty and Soort is not empty.
                        if (string.IsNullOrEmpty(basisSoort) || !string.IsNullOrEmpty(omschrijving))
                        {
                            basisSoort = omschrijving;
                        }

                        // A base ending in "rond " followed by the diameter value is kept
                        // unchanged. A base starting with "stalen " keeps the description that was
                        // passed in, which the final check replaces with Bericht.Omschrijving if
                        // it is empty.
                        if (basisSoort.ToLower().Contains("rond ")
                            && diameter != null
                            && basisSoort.ToLower().EndsWith("rond " + diameter.Waarde.ToString()))
                        {
                            familyomschrijving = basisSoort;
                        }
                        else
                        if (!basisSoort.ToLower().StartsWith("stalen "))
                        {
                            familyomschrijving = basisSoort + " " + breedte + "x" + hoogte;
                        }
                        familyomschrijving = familyomschrijving.Trim();
                    }
                }
            }
            if (!bGevonden || string.IsNullOrEmpty(familyomschrijving))
            {
                familyomschrijving = Bericht.Omschrijving;
            }
            return familyomschrijving;
        }

        /// <summary>
        /// Fills the polygon map from the element's 3D model. If that throws, it tries the 3D
        /// model's display model, then the 2.5D model's display model. If all three throw, the map
        /// is left as it was.
        /// </summary>
        private void GeefPolygonen(ref Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen>
            polygonen, DhGeGeometrie geom,
            bool ProfielCentreren = false, bool ProfielSpiegelen = true, double x_verplaatsing = 0, double ProfielRotatie = 0)
        {
            try
            {
                polygonen =
                    GeefProfielPolygonen(geom.Model3D, null, ProfielCentreren, ProfielSpiegelen, x_verplaatsing, ProfielRotatie);
            }
            catch (Exception)
            {
                try
                {
                    polygonen =
                        GeefProfielPolygonen(geom.Model3D.GeefAfbeeldModel() as DhGe3DModel, 
                        null, ProfielCentreren,
                            ProfielSpiegelen, x_verplaatsing, ProfielRotatie);
                }
                catch (Exception)
                {
                    try
                    {
                        polygonen =
                            GeefProfielPolygonen(
                            geom.Model2D5.GeefAfbeeldModel() as DhGe3DModel,
                            null, ProfielCentreren,
                                ProfielSpiegelen, x_verplaatsing, ProfielRotatie);
                    }
                    catch (Exception)
                    {
                    }

                }
            }
        }
        #endregion
    }
}
