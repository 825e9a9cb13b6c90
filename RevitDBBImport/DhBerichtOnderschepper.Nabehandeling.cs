/*
 * Handles the follow-up work after elements are placed into Revit from a received message.
 * DocumentChanged handlers collect the ids of added or modified elements into the shared
 * AddedElementIds list, detach themselves, and raise mPlaatsEvent. NabehandelingInstanties then
 * applies the step that matches the placement kind and empties the list. The file also prepares
 * message geometry before conversion and reads hatch and bitmap settings into converteer. It sets
 * the spacing of new beam systems through an Idling handler and a dialog. Static helpers read and
 * write instance and Kozijn parameters of family elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using AlroVik;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhRevitAlgemeen;
using DhRevitCommonUI;
using DhRevitDBBCommon.Annotation;
using Element = Autodesk.Revit.DB.Element;
using Rectangle = System.Drawing.Rectangle;
using ZenneZo;
using DhRevitDBBCommon.RoomArea;
using DhBerichtenService;
using LorsaLin;
using static DhRevitDBBCommon.RoomArea.DhRvRoomAreaData;
using System.IO;
using TorleVel;
namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        // public members -------------------------------------------------------------------------------------- 
        public DhRevitCommonUI.PlaatsInstantieUtils.VerwerkInstantiesDelegate DoVerwerkInstantieIds
        {
            // Created lazily and bound to VerwerkGeplaatsteInstanties when nothing has been
            // assigned. Assigning null through the setter makes the next read create that default
            // delegate again.
            get
            {
                if (mDoVerwerkInstantiesFunctie == null) { mDoVerwerkInstantiesFunctie = new DhRevitCommonUI.PlaatsInstantieUtils.VerwerkInstantiesDelegate(VerwerkGeplaatsteInstanties); }
                return mDoVerwerkInstantiesFunctie;
            }
            set { mDoVerwerkInstantiesFunctie = value; }
        }

        /// <summary>
        /// Keeps only the Areas and Rooms among the placed ids, appends them to the shared
        /// AddedElementIds, and stores the message's WUID and search history on the whole list.
        /// </summary>
        public void VerwerkGeplaatsteInstanties(List<ElementId> elementen, string Tag)
        {
            // With an empty list nothing is added and no search history is written.
            if (elementen.Count> 0)
            {
                foreach (var ElementId in elementen)
                {
                    var elem = RevitDocument.GetElement(ElementId);

                    if (elem is Area || elem is Autodesk.Revit.DB.Architecture.Room)
                    {
                        AddedElementIds.Add(ElementId);
                    }
                }
                // The full AddedElementIds is passed, not only this batch, because the list is not
                // cleared here and may still hold ids from earlier calls.
                OpslaanZoekGeschiedenisInElementen(RevitDocument, GelezenBericht, AddedElementIds, "", null, GelezenBericht.WUIDAlsString, GelezenBericht.ZoekgeschiedenisAlsString);
            }
        }

        /// <summary>
        /// Plaats in zowel de Rooms alsmede in de Areas de CAD object id
        /// </summary>
        public void VerwerkGeplaatsteRoomsEnAreas(List<ElementId> elementen, string Tag)
        {
            // Filters and stores the history first. The property set is then written to every
            // given element, not only to the Rooms and Areas kept above.
            VerwerkGeplaatsteInstanties(elementen, Tag);

            if (elementen.Count> 0)
            {
                // The property set is keyed on the message's WUID and filled with every BCB
                // property held by converteer, copying name, value type and value.
                var ep = new DhRvRoomAreaEigenschappen(GelezenBericht.WUIDAlsString);
                foreach (var Eigenschap in converteer.BCBEigenschappen.Eigenschappen)
                { ep.ZetEigenschapWaarde(Eigenschap.Naam, Eigenschap.WaardeType, Eigenschap.Waarde); }
                ZetInstantieProperties(RevitDocument, elementen, ep, Tag);
            }
        }

        /// <summary>
        /// Static, so the last conversion result is shared by all instances of this form.
        /// </summary>
        private static ConversieResultaat LastConvRslt
        {
            get { return m_LastConvRslt; }
            set { m_LastConvRslt = value; }
        }
        /// <summary>
        /// Static, so the pending follow-up task is shared by all instances of this form and
        /// survives between placements.
        /// </summary>
        public static eNabehandeling NabehandelingsOpdracht
        {
            get { return m_NabehandelingsOpdracht; }
            set { m_NabehandelingsOpdracht = value; }
        }

        /// <summary>
        /// Runs only for interactive requests that collected ids. Each branch first detaches its
        /// DocumentChanged handler, so edits made here are not collected again. It then touches
        /// only elements of the expected class. Any other eNabehandeling value does nothing except
        /// clear the list.
        /// </summary>
        private void NabehandelingInstanties(UIDocument uidoc, ConversieResultaat convrslt, eNabehandeling nabehandeling)
        {
            if ((!IsHeadlessVerzoek) && (AddedElementIds.Count > 0))
            {
                if (nabehandeling == eNabehandeling.nbFilledRegion)
                {
                    // Detached before the loop, because setting the line style changes
                    // FilledRegions and would otherwise re-enter the sketch handler.
                    RemoveOnDocChangedVrijTekenen(UIApplication);
                    foreach (ElementId id in AddedElementIds)
                    {
                        Element element = uidoc.Document.GetElement(id);

                        if (element is FilledRegion) // alleen FilledRegions
                        {
                            // The boundary line style comes from the line style category in the
                            // conversion result.
                            DhRvFilledRegion.ZetBoundaryLineStyle(uidoc.Document, element as FilledRegion, convrslt.LineStyleCat);
                        }
                    }
                }
                else if (nabehandeling == eNabehandeling.nbBeam)
                {
                    RemoveOnDocChangeFamInstance(UIApplication);
                    foreach (ElementId id in AddedElementIds)
                    {
                        Element element = uidoc.Document.GetElement(id);

                        if (element is FamilyInstance) // alleen FamilyInstances
                        {
                            bool IsToegekend;

                            // The first call records the structural material. The second call,
                            // which targets the "NLRS_C_materiaal" parameter, runs only when
                            // converteer reports a material was set and the first call assigned
                            // one.
                            StructuralMateriaalVastLeggen(uidoc.Document, element as FamilyInstance, out IsToegekend);
                            if ((converteer.MateriaalIsGezet) && (IsToegekend))
                            {
                                StructuralMateriaalVastLeggen(uidoc.Document, element as FamilyInstance, out IsToegekend, "NLRS_C_materiaal", true);
                            }
                        }
                    }
                }
                else if (nabehandeling == eNabehandeling.nbWindowDoor)
                {
                    RemoveOnDocChangeFamInstance(UIApplication);
                    foreach (ElementId id in AddedElementIds)
                    {
                        Element element = uidoc.Document.GetElement(id);

                        if (element is FamilyInstance) // alleen FamilyInstances
                        {
                            // Windows and doors share one branch, because both arrive as
                            // FamilyInstances from OnDocumentChangedFamilyInstance.
                            SetWindowDoorParameters(uidoc.Document, element as FamilyInstance);
                        }
                    }
                }
                // Clearing here lets the next placement start from an empty list. For headless
                // requests the list is left as it is.
                AddedElementIds.Clear();
            }
        }

        /// <summary>
        /// Collects every added FamilyInstance. Unlike the other handlers, it neither detaches
        /// itself nor raises mPlaatsEvent.
        /// </summary>
        public void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            foreach (ElementId id in e.GetAddedElementIds() as System.Collections.Generic.List<ElementId>)
            {
                Element element = e.GetDocument().GetElement(id);

                if (element is FamilyInstance)
                {
                    AddedElementIds.Add(id);
                }
            }
        }

        /// <summary>
        /// Waits for the transaction named "Finish sketch" and then detaches, so one sketch session
        /// gives one round of processing. Modified FilledRegions come first. Inserted ids of any
        /// type are used only when the list is still empty.
        /// </summary>
        private void OnDocumentChangedVrijTekenen(object sender, DocumentChangedEventArgs e)
        {
            ICollection<ElementId> inserted = e.GetAddedElementIds() as System.Collections.Generic.List<ElementId>;
            ICollection<ElementId> modified = e.GetModifiedElementIds() as System.Collections.Generic.List<ElementId>;
            IList<string> ts = e.GetTransactionNames();

            // Transactions with other names are ignored, and the handler stays attached for the
            // next one.
            if (ts.Count > 0)
            {
                if (ts[0] == "Finish sketch") // komt altijd aan het einde
                {
                    // Removing with a new delegate instance works, because delegates compare equal
                    // when their target and method match.
                    UIApplication.ActiveUIDocument.Application.Application.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnDocumentChangedVrijTekenen);

                    if ((inserted.Count > 0) || (modified.Count > 0))
                    {
                        // Finishing a sketch can report the region under modified ids, so those
                        // are checked for FilledRegion first.
                        foreach (ElementId id in modified)
                        {
                            Element element = e.GetDocument().GetElement(id);

                            if (element is FilledRegion)
                            {
                                // add a newly modified element if it's  a FilledRegion
                                AddedElementIds.Add(id);
                            }
                        }
                        // The fallback counts ids left over from earlier rounds too. It runs only
                        // when the whole list is empty, and then takes every inserted id
                        // regardless of class.
                        if (AddedElementIds.Count == 0)
                        {
                            foreach (ElementId id in inserted)
                            {
                                Element element = e.GetDocument().GetElement(id);
                                AddedElementIds.Add(id);
                            }
                        }
                        // Raised whenever the transaction inserted or modified anything, even if
                        // no id ended up in the list.
                        mPlaatsEvent.Raise();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same pattern as the sketch handler, keyed on the first transaction name. "Beam"
        /// and "Structural Column" form one group, "Window" and "Door" the other. Any other name,
        /// or a missing UIApplication or name list, leaves the handler attached.
        /// </summary>
        public void OnDocumentChangedFamilyInstance(object sender, DocumentChangedEventArgs e)
        {
            if (UIApplication == null)
                return;

            ICollection<ElementId> inserted = e.GetAddedElementIds() as System.Collections.Generic.List<ElementId>;
            ICollection<ElementId> modified = e.GetModifiedElementIds() as System.Collections.Generic.List<ElementId>;
            IList<string> ts = e.GetTransactionNames();

            if (ts.Count <= 0)
                return;

            if (ts[0] == "Beam" || ts[0] == "Structural Column")
            {
                // Detached as soon as a matching transaction is seen, even if it turns out to have
                // changed nothing.
                RemoveOnDocChangeFamInstance(UIApplication);
                if ((inserted.Count > 0) || (modified.Count > 0))
                {
                    foreach (ElementId id in modified)
                    {
                        Element element = e.GetDocument().GetElement(id);

                        if (element is FamilyInstance)
                        {
                            // add a newly modified element if it's a FamilyInstance
                            AddedElementIds.Add(id);
                        }
                    }
                    // This fallback is the same as in the sketch handler: inserted ids of any
                    // class are taken only when nothing is collected yet.
                    if (AddedElementIds.Count == 0)
                    {
                        foreach (ElementId id in inserted)
                        {
                            Element element = e.GetDocument().GetElement(id);
                            AddedElementIds.Add(id);
                        }
                    }

                    // Hands the collected ids on to mPlaatsEvent. NabehandelingInstanties is the
                    // step that processes and clears them.
                    mPlaatsEvent.Raise();
                }
            }
            else if (ts[0] == "Window" || ts[0] == "Door")
            {
                // This group uses the same handler removal as the beam group, so only one
                // placement round is caught.
                RemoveOnDocChangeFamInstance(UIApplication);
                if ((inserted.Count > 0) || (modified.Count > 0))
                {
                    foreach (ElementId id in modified)
                    {
                        Element element = e.GetDocument().GetElement(id);

                        if (element is FamilyInstance)
                        {
                            // add a newly modified element if it's a FamilyInstance
                            AddedElementIds.Add(id);
                        }
                    }
                    if (AddedElementIds.Count == 0)
                    {
                        foreach (ElementId id in inserted)
                        {
                            Element element = e.GetDocument().GetElement(id);
                            AddedElementIds.Add(id);
                        }
                    }

                    mPlaatsEvent.Raise();
                }
            }
        }

        /// <summary>
        /// Acts only on a non-null group that has started and whose status is still Started. Commit
        /// names the group after Toelichting and assimilates it into one undo step, otherwise it is
        /// rolled back. The new status goes back through ref, so a second call does nothing.
        /// </summary>
        private void SluitBerichtAfhandelingTransactie(ref TransactionGroup transberichtafhandeling, ref TransactionStatus status, string Toelichting, bool Commit = true)
        {
            if (transberichtafhandeling != null)
            {
                if (transberichtafhandeling.HasStarted())
                {
                    if (status == TransactionStatus.Started)
                    {
                        if (Commit)
                        {
                            transberichtafhandeling.SetName(Toelichting);
                            status = transberichtafhandeling.Assimilate();
                        }
                        else
                        {
                            status = transberichtafhandeling.RollBack();               
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shows the full exception text, including the stack trace, in a Revit task dialog titled
        /// "Fout".
        /// </summary>
        static void GeefExceptionDialoog(Exception ex)
        {
            TaskDialog.Show("Fout", ex.ToString());
        }

        /// <summary>
        /// Counts the DhGe3DVormvastePlaatsing elements and copies their text values. With nested
        /// families and exactly one placement, Model3D is replaced by that placement's definition.
        /// In every other case it becomes a new model filled without those placements. Example:
        /// MetGenesteFamilies true with two placements takes the second path. Thickening follows
        /// only when requested and the model is not empty.
        /// </summary>
        public static void VoorbereidingDhgNaarRevit(DhGeGeometrie DhGeometrie, bool MoetIkVerdikken, bool MetGenesteFamilies, int CoarseSchaal, int MediumSchaal, int FineSchaal)
        {
            var aantalVormvastePlaatsingen = 0;
            foreach (DhGeElement e in DhGeometrie.Model3D)
            {
                if (e is DhGe3DVormvastePlaatsing)
                {
                    aantalVormvastePlaatsingen++;
                    KopieTekstwaardes(e as DhGe3DVormvastePlaatsing);
                }
            }

            // Created up front with DhGeometrie as parent, but used only in the else branch.
            var modelmetonderdeelclasm = new DhGe3DModel {Parent = DhGeometrie};
            if (MetGenesteFamilies && aantalVormvastePlaatsingen == 1)
            {
                var model = DhGeometrie.Model3D.OfType<DhGe3DVormvastePlaatsing>().First();
                // The definition is looked up by the placement's Code before Model3D is cleared,
                // so it is still reachable for AddRange.
                var def = DhGeometrie.ModelDefinities[model.Code] as DhGe3DVormvasteDefinitie;
                DhGeometrie.Model3D.Clear();
                DhGeometrie.Model3D.AddRange(def);
            }
            else
            {
                // The predicate rejects every DhGe3DVormvastePlaatsing, so the placements
                // themselves do not end up in the new model.
                DhGeometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(modelmetonderdeelclasm,
                    (e, d) => !(e is DhGe3DVormvastePlaatsing));
                DhGeometrie.Model3D = modelmetonderdeelclasm;
            }
            ;
            // Runs after the model swap, so it thickens whichever model was chosen above, with the
            // three scale values passed in.
            if (MoetIkVerdikken && DhGeometrie.Model3D.Count > 0)
            {
                converteer.VerdikMe(DhGeometrie, CoarseSchaal, MediumSchaal, FineSchaal);
            }
        }

        /// <summary>
        /// Iterates the massive elements of GelezenBericht but resolves their style definitions in
        /// RevitBericht. For each definition with a matching section drawing style, it copies
        /// either bitmap settings or a hatch pattern into ConverteerInterface. Later elements
        /// overwrite earlier ones, so the last match wins.
        /// </summary>
        private void LeesArceerEnBitmapWaardesUitDefinitie(DhBerichtPlaatsingNaarRevit RevitBericht, converteer ConverteerInterface)
        {
            foreach (DhGeElement e in GelezenBericht.Inhoud.Container.Model3D)
            {
                if (e is DhGeMassiefElement me)
                {
                    Guid DefId = me.StijlDefObjectId;
                    DhGeAfbeeldstijlDefinitie def = RevitBericht.Inhoud.Container.AfbeeldDefinities[DefId] as DhGeAfbeeldstijlDefinitie;

                    if (def != null)
                    {
                        // The view angle is always a section, in 3D when the element is shown in
                        // 3D and otherwise in 2D.
                        DhGeInvalshoek invalshoek = new DhGeInvalshoek
                        {
                            Dimensie = me.AfbeeldenIn3D ? DimensieType.Dimensie3D : DimensieType.Dimensie2D,
                            Kijkwijze = KijkwijzeType.Snede
                        };

                        DhGeTekenStijlDefinitie tekenstijldef = def.ZoekTekenStijlDef(me.AfbeeldInfo, invalshoek);
                        if (tekenstijldef != null)
                        {
                            // A "Bitmap" parameter takes precedence. "ArceerPatroon" is consulted
                            // only when the definition has no Bitmap parameter.
                            if (def.Parameters["Bitmap"] is DhBasisVariabele param)
                            {
                                // Stays 0 when the style has no texture layer. Only the first
                                // DhGeVlakTexture layer supplies the angle.
                                double angle = 0.0;
                                // de eerste arceer laag wordt als bron genomen
                                if ((tekenstijldef.TekenStijl != null) && (tekenstijldef.TekenStijl.VlakStijl != null))
                                {
                                    DhGeVlakStijl vs = tekenstijldef.TekenStijl.VlakStijl;
                                    if (vs != null)
                                    {
                                        for (int i = 0; i < vs.Count; i++)
                                        {
                                            if (vs[i] is DhGeVlakTexture)
                                            {
                                                angle = (vs[i] as DhGeVlakTexture).Hoek;
                                                break;
                                            }
                                        }
                                    }
                                }

                                var pad = param.Waarde.ToString();
                                // Empty or relative paths leave all four bitmap values in
                                // ConverteerInterface untouched.
                                if (!string.IsNullOrEmpty(pad) && Path.IsPathRooted(pad))
                                {
                                    // The scale factors default to 1 when a Schaalfactor parameter
                                    // is absent.
                                    int scalex = 1;
                                    int scaley = 1;
                                    
                                    if (def.Parameters["Schaalfactor X"] is DhBasisVariabele schaalParam)
                                    {
                                        // int.TryParse sets the out value to 0 on failure. So "2"
                                        // gives 2, but "1.5" or "" gives 0 rather than keeping the
                                        // default 1.
                                        try { int.TryParse(schaalParam.Waarde.ToString(), out scalex); } catch (Exception e1) { }
                                    }
                                        
                                    if (def.Parameters["Schaalfactor Y"] is DhBasisVariabele schaalParam2)
                                    {
                                        try { int.TryParse(schaalParam2.Waarde.ToString(), out scaley); } catch (Exception e1) { }
                                    }
                                    
                                    ConverteerInterface.BitmapNaam = pad;
                                    ConverteerInterface.BitmapXschaal = scalex;
                                    ConverteerInterface.BitmapYschaal = scaley;
                                    ConverteerInterface.BitmapHoek = angle;
                                }
                            }
                            else if (def.Parameters["ArceerPatroon"] is DhBasisVariabele param1)
                            {
                                if (param1.Waarde != null)
                                {
                                    // Only a non-null value is copied, as text.
                                    ConverteerInterface.ArceerPatroon = param1.Waarde.ToString();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches on the first change event it sees, whatever that event contains, so it fires
        /// only once. It collects the new BeamSystems into m_added_element_ids, after clearing it.
        /// Editing is deferred to Idling, because a DocumentChanged handler cannot modify the
        /// document.
        /// </summary>
        private void OnBeamSystemAdded(object sender, DocumentChangedEventArgs e)
        {
            Autodesk.Revit.ApplicationServices.Application app = sender as Autodesk.Revit.ApplicationServices.Application; // corrspondeert met uidoc van Idling van Repeteren
            if (app == null)
                return;

            UIApplication uiapp = new UIApplication(app);
            Document doc = e.GetDocument();

            uiapp.Application.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(OnBeamSystemAdded);
            m_added_element_ids.Clear();
            foreach (ElementId id in e.GetAddedElementIds())
            {
                Element element = doc.GetElement(id);
                if (element as BeamSystem != null) // alleen BeamSystems
                {
                    m_added_element_ids.Add(id);
                }
            }

            // Without a new BeamSystem, no Idling handler is attached and nothing more happens.
            if (m_added_element_ids.Count > 0) // Toon dan onze dialoog en zet de bredte goed
            {
                uiapp.Idling += new EventHandler<IdlingEventArgs>(OnBeamIdling);
            }
        }

        /// <summary>
        /// Waits while the active document is read-only and stays attached until then. It then
        /// detaches and proposes the Y extent of drawBeam's bounding box as the spacing. The dialog
        /// result is written to the spacing of each collected beam system.
        /// </summary>
        private void OnBeamIdling(object sender, IdlingEventArgs e)
        {
            UIApplication uiapp = sender as UIApplication;
            Document doc = uiapp.ActiveUIDocument.Document;

            if (doc.IsReadOnly)
                return;

            uiapp.Idling -= new EventHandler<IdlingEventArgs>(OnBeamIdling);

            BoundingBoxXYZ bb = drawBeam.get_BoundingBox(doc.ActiveView);
            // Example: a box from Min.Y 0 to Max.Y 0.5 gives a width of 0.5 in model units. FToM
            // converts it for the dialog, and MToF converts the edited value back.
            double width = bb.Max.Y - bb.Min.Y;

            BeamsystemRepeteerAfstand dialoog = new BeamsystemRepeteerAfstand();
            dialoog.Breedte = ZenneZo.Utils.FToM(width);
            dialoog.ShowDialog();
            width = ZenneZo.Utils.MToF(dialoog.Breedte);

            foreach (ElementId id in m_added_element_ids)
            {
                Element element = doc.GetElement(id);
                BeamSystem bs = element as BeamSystem;

                // Each beam system gets its own transaction, so one commit per system.
                if (element != null)
                {
                    DBBTransaction.Create(doc, "BCB: Beamsystem instellen");
                    DBBTransaction.Start();
                    // The beam type is set directly, which is why the "Beam Type" parameter case
                    // below is skipped.
                    bs.BeamType = drawBeam;
                    foreach (Parameter param in bs.Parameters)
                    {
                        if (param.IsReadOnly == false)
                        {
                            switch (param.Definition.Name)
                            {
                                case "Beam Type":
                                    // taken care off 
                                    break;
                                // Both spacing parameters receive the same width. Only writable
                                // parameters are touched.
                                case "Centerline Spacing":
                                    param.Set(width);
                                    break;
                                case "Fixed Spacing":
                                    param.Set(width);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    DBBTransaction.Commit(null);
                }
            }

            // Aan de app.document hangen, zelfs als we een headless verzoek hebben                      
            OpslaanZoekGeschiedenisInElementen(RevitDocument, GelezenBericht, m_added_element_ids, "", null, "", "");
        }

        /// <summary>
        /// Bij het verdikken komen er ook markeerpunten en vlakken in het model te zitten, die haal je hier weg
        /// </summary>
        private void VerwijderMarkeerPuntenEnVlakken(IDhGeModelDefinitie modelDef, DhGeModelDefinities definities)
        {
            // Iterates over a ToList snapshot so children can be removed during the loop.
            // Placements whose Code starts with "SMARK" are removed. Every placement with a
            // non-empty Code, removed ones included, has its definition cleaned the same way.
            foreach (DhGeElement child in modelDef.Elementen.AsEnumerable().ToList())
            {
                if (child is DhGeModelPlaatsing)
                {
                    DhGeModelPlaatsing model = child as DhGeModelPlaatsing;
                    if (model.Code.StartsWith("SMARK")) // Markeerpunten
                    {
                        modelDef.Elementen.Remove(child.ObjectId);
                    }

                    // Doe dit ook voor geneste modelleerelementen
                    if (!string.IsNullOrEmpty(model.Code))
                    {
                        VerwijderMarkeerPuntenEnVlakken(definities[model.Code], definities);
                    }
                }
            }
        }

        // Wrappers die de uidoc controleren, zodat we niet steeds hoeven te kijken naar nulls en invalidity.
        public static Dictionary<string, object> GeefInstanceParameters(UIDocument uidoc, ElementId SourceId)
        {
            // Returns null rather than an empty dictionary when uidoc or its document is missing
            // or invalid, so callers can tell "no document" apart from "no parameters".
            if (uidoc == null || !uidoc.IsValidObject)
            {
                return null;
            }

            Document doc = uidoc.Document;

            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }

            return GeefInstanceParameters(doc, SourceId);
        }

        public static Dictionary<string, object> GeefKozijnInstanceParameters(UIDocument uidoc, ElementId SourceId)
        {
            if (uidoc == null || !uidoc.IsValidObject)
            {
                return null;
            }

            Document doc = uidoc.Document;

            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }

            // OnlyYesNo is false and the default Kozijn name list is used.
            return GeefKozijnInstanceParameters(doc, SourceId, false);
        }

        public static Dictionary<string, object> GeefKozijnTypeParameters(UIDocument uidoc, ElementId SourceId)
        {
            if (uidoc == null || !uidoc.IsValidObject)
            {
                return null;
            }

            Document doc = uidoc.Document;

            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }

            // Same null and validity guards as the other UIDocument overloads, before delegating
            // to the Document version.
            return GeefKozijnTypeParameters(doc, SourceId);
        }
        /// <summary>
        /// Opens the family of the instance in the family editor to learn which parameters are
        /// instance parameters, closes it, then reads those values from the project instance. The
        /// dictionary is empty when SourceId is not a FamilyInstance or the family cannot be
        /// edited.
        /// </summary>
        public static Dictionary<string, object> GeefInstanceParameters(Document doc, ElementId SourceId)
        {
            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }

            Dictionary<string, object> retval = new Dictionary<string, object>();
            FamilyInstance fi = doc.GetElement(SourceId) as FamilyInstance;
            Family fam = null;
            List<string> targets = new List<string>();

            if (fi != null)
            {
                fam = fi.Symbol.Family;
            }
            
            if (fam != null && fam.IsEditable)
            {
                Document famDoc = null;
                bool familyEditIsBusy = false;

                try
                {
                    famDoc = doc.EditFamily(fam);
                    // Set only after EditFamily succeeds, so the finally block closes only a
                    // document that was actually opened.
                    familyEditIsBusy = true;

                    // Nu haalt hij ze uit de fammanager
                    foreach (FamilyParameter famparm in famDoc.FamilyManager.Parameters)
                    {
                        if (famparm.IsInstance)
                        {
                            targets.Add(famparm.Definition.Name);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error while opening or reading the family is caught. Names gathered
                    // before the error are still read below.
                    string s = ex.Message;
                }
                finally
                {
                    if (familyEditIsBusy)
                    {
                        if (famDoc != null)
                        {
                            // Closing with false discards any change to the family document.
                            if (famDoc.Close(false))
                            {
                                familyEditIsBusy = false;
                            }
                        }
                    }
                }

                // Names come from the family document, but the values are read from the instance
                // in the project document.
                foreach (string t in targets)
                {
                    object val = null;
                    Parameter param = fi.get_Parameter(t);

                    if (param != null)
                    {
                        // A parameter has one StorageType, so at most one branch matches. Other
                        // storage types are still added, with a null value.
                        if (param.StorageType == StorageType.Double)
                        {
                            val = param.AsDouble();
                        }
                        if (param.StorageType == StorageType.String)
                        {
                            val = param.AsString();
                        }
                        if (param.StorageType == StorageType.Integer)
                        {
                            val = param.AsInteger();
                        }
                        if (param.StorageType == StorageType.ElementId)
                        {
                            val = param.AsElementId();
                        }
                        
                        retval.Add(t, val);
                    }
                }
            }
            
            return retval;
        }

        /// <summary>
        /// Returns false when uidoc or its document is missing or invalid, and otherwise returns
        /// the Document overload's result.
        /// </summary>
        public static bool ZetInstanceParameters(UIDocument uidoc, ElementId SourceId, Dictionary<string, object> instParm)
        {
            if (uidoc == null || !uidoc.IsValidObject)
            {
                return false;
            }

            Document doc = uidoc.Document;

            if (doc == null || !doc.IsValidObject)
            {
                return false;
            }

            return ZetInstanceParameters(doc, SourceId, instParm);
        }

        /// <summary>
        /// Writes dictionary values onto the parameters of an instance, or of a symbol when
        /// SourceId is a FamilySymbol. Returns true once a material is assigned or any value
        /// reaches a writable parameter. Parameter.Set needs an open transaction in the document,
        /// and this method starts none.
        /// </summary>
        public static bool ZetInstanceParameters(Document doc, ElementId SourceId, Dictionary<string, object> instParm)
        {
            if (doc == null || !doc.IsValidObject)
            {
                return false;
            }

            bool ok = false;
            FamilySymbol fs = doc.GetElement(SourceId) as FamilySymbol;
            FamilyInstance fi = doc.GetElement(SourceId) as FamilyInstance;
            if (instParm != null)
            {
                if (instParm.Count > 0)
                {
                    string naam;
                    object waarde = null;
                    double dWaarde;
                    int iWaarde;
                    Parameter param;

                    foreach (var itemS in instParm.Keys)
                    {
                        naam = itemS;
                        waarde = null;
                        // The dictionary value for "Structural Material" is not used. The material
                        // comes from converteer.ElementMaterial, or is assigned directly when none
                        // is known yet.
                        if (naam == "Structural Material")
                        {
                            if (converteer.ElementMaterial == null)
                            {
                                bool IsToegekend;
                                FamilySymbol e = fs;

                                if (fi != null && fi.IsValidObject)
                                {
                                    // For an instance the material is assigned on its type, not on
                                    // the instance itself.
                                    e = fi.Symbol;
                                }
                                converteer.StructuralMateriaalVastLeggen(doc, e, out IsToegekend);
                                // A successful direct assignment counts as a write and skips the
                                // parameter lookup for this key.
                                if (IsToegekend)
                                {
                                    ok = true;
                                    continue;
                                }
                            }

                            if (converteer.ElementMaterial != null)
                            {
                                waarde = converteer.ElementMaterial.Id;
                            }
                        }
                        else if (naam == "Coefficient of Utilization")
                        {
                            instParm.TryGetValue(naam, out waarde);
                            try
                            {
                                double db = (double)waarde;
                                // Only values strictly between 0 and 1 are written. Example: 0.8
                                // is written, while 0.0 and 1.0 are skipped.
                                if (db <= 0.0 || db >= 1.0)
                                {
                                    continue;
                                }
                            }
                            catch (Exception e1)
                            {
                                string st = e1.Message;
                            }
                        }

                        param = null;
                        // Instances are looked up by name only. For symbols, a failed name lookup
                        // falls back to scanning all parameters for a matching definition name.
                        if (fi != null && fi.IsValidObject)
                        {
                            param = fi.get_Parameter(naam);
                        }
                        else if (fs != null && fs.IsValidObject)
                        {
                            param = fs.get_Parameter(naam);
                            if (param == null)
                            {
                                foreach (Parameter p in fs.Parameters)
                                {
                                    if (p.Definition.Name == naam)
                                    {
                                        param = p;
                                        break;
                                    }
                                }
                            }
                        }

                        if (param != null)
                        {
                            if (!param.IsReadOnly)
                            {
                                // The value is already set for the material and coefficient keys.
                                // All other keys read it from the dictionary here.
                                if (waarde == null) // Als je hem zelf ermee bent gestopt dan heb je het al
                                {
                                    instParm.TryGetValue(naam, out waarde);
                                }

                                //o, no value
                                //1, integer
                                //2, double
                                //3, string
                                //4, element id
                                if (waarde != null)
                                {
                                    if (param.StorageType == StorageType.Double)
                                    {
                                        // Non-convertible values become 0.0. Example: a boxed int
                                        // 3 is written as 3.0.
                                        dWaarde = waarde is IConvertible cd ? cd.ToDouble(null) : 0.0;
                                        param.Set(dWaarde);
                                    }
                                    else if (param.StorageType == StorageType.Integer)
                                    {
                                        // Integer parameters take the value through IConvertible,
                                        // and non-convertible values become 0.
                                        iWaarde = waarde is IConvertible ci ? ci.ToInt32(null) : 0;
                                        param.Set(iWaarde);
                                    }
                                    else if (param.StorageType == StorageType.String)
                                    {
                                        param.Set(waarde.ToString());
                                    }
                                    else if (param.StorageType == StorageType.ElementId)
                                    {
                                        param.Set(waarde as ElementId);
                                    }
                                    // Set after any non-null value reaches a writable parameter,
                                    // even if none of the four storage types matched.
                                    ok = true;
                                }
                            }
                        }
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Reads the instance parameters named in KozijnParms, a semicolon-separated list that
        /// falls back to a built-in default. With OnlyYesNo true, only Yes/No parameters are kept.
        /// Returns null for a missing or invalid document, and an empty dictionary when SourceId is
        /// no valid FamilyInstance.
        /// </summary>
        public static Dictionary<string, object> GeefKozijnInstanceParameters(Document doc, ElementId SourceId, bool OnlyYesNo, string KozijnParms = "")
        {
            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }
            
            Dictionary<string, object> retval = new Dictionary<string, object>();
            FamilyInstance fi = doc.GetElement(SourceId) as FamilyInstance;

            if (fi != null && fi.IsValidObject)
            {
                if (string.IsNullOrEmpty(KozijnParms))
                {
                    // The trailing semicolon yields an empty last entry after Split, which the
                    // IsNullOrEmpty check below skips.
                    KozijnParms = "" +
                                    "LateiBuiten;LateiBinnen;Rollaag;Kantplank;SpouwlatOnder;SpouwlatBoven;" +
                                    "SpouwlatLinks;SpouwlatRechts;Afwerklat;Raamdorpel;Vensterbank;Lekdorpel;" +
                                    "Sill Height;Negge;DikteBuitenafwerking;DikteHechtlaag;DikteBuitenblad;" +
                                    "DikteBinnenblad;DikteIsolatie;DikteLuchtspouw;BinnenbladOmzetten;" +
                                    "BuitenbladOmzetten;SparingRollaag;BreedteSpouwlat;RekjeBoven;SparingRekje;" +
                                    "SparingVentilatieBu;VentRooster;InbouwVentilatieRooster;SparingMetKantplank;" +
                                    "SparingZonderKantplank;SparingMetWaterslag;SparingZonderWaterslag;SparingMetRaamdorpel;" +
                                    "SparingZonderRaamdorpel;";
                }

                string[] kozijnparameters = KozijnParms.Split(';');
                if (kozijnparameters.Count() < 1)
                {
                    return null;
                }

                bool namenAangepast = false;
                foreach (var s in kozijnparameters)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        // Each name also gets its ParameterNaamMetUnderscores form. Because the
                        // trimmed name is compared with the untrimmed one, " Negge" is always
                        // appended in converted form even if no underscore changed.
                        var t = ZenneZo.Utils.ParameterNaamMetUnderscores(s.Trim());
                        if (!t.Equals(s))
                        {
                            KozijnParms += (";" + t);
                            namenAangepast = true;
                        }
                    }
                }
                // Als de doelparameters aangevuld met de hypotheses voor de conversie undersccore-problematiek
                if (namenAangepast)
                {
                    // Re-split only when names were appended, so the list holds both the given and
                    // the converted spellings.
                    kozijnparameters = KozijnParms.Split(';');
                }

                List<string> targets = new List<string>();
                foreach (Parameter instparm in fi.Parameters)
                {
                    if (!OnlyYesNo || (ZenneZo.Utils.ParDefIsYesNo(instparm)))
                    {
                        string parnaam = instparm.Definition.Name;
                        // Contains is an exact, case-sensitive match on the definition name.
                        if (kozijnparameters.Contains(parnaam))
                        {
                            targets.Add(instparm.Definition.Name);
                        }
                    }
                }

                foreach (string t in targets)
                {
                    object val = null;
                    Parameter param = fi.get_Parameter(t);

                    if (param != null)
                    {
                        StorageType storagetype = param.StorageType;
                        if (storagetype == StorageType.Double)
                        {
                            val = param.AsDouble();
                        }
                        else if (storagetype == StorageType.String)
                        {
                            val = param.AsString();
                        }
                        else if (storagetype == StorageType.Integer)
                        {
                            val = param.AsInteger();
                        }
                        else if (storagetype == StorageType.ElementId)
                        {
                            val = param.AsElementId();
                        }
                        // Parameters sharing a name can put the same name in targets more than
                        // once, but only the first is stored. get_Parameter returns one parameter
                        // for that name in any case.
                        if (!retval.ContainsKey(t))
                        {
                            retval.Add(t, val);
                        }
                    }
                }
            }
            return retval;
        }

    }
}
