/*
 * Runs a BCB-to-object conversion inside Revit as a chain of external events, with one request
 * handled per event. Execute takes the pending request from ZenneZo.Utils.Request. The first
 * request converts the model and queues an entry for each unhandled item in
 * BCBConversieModule.ObjElems. Each later request converts one queued item, realigning walls to
 * their centerline first, and then queues the next unhandled item. The finishing request runs
 * post-processing, writes the buildings and closes down. The finally block of Execute pulls the
 * next request and raises the event again, so the chain goes on only while each step queues a
 * successor, and ReeksRequestResult carries the item being worked on between these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitWoonConnect.ConvertBELNELOR;
using RevitRalviTia.ConvertBCB;


namespace RevitWoonConnect.ConvertBCB
{
    // External Event Handler
    public class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// Static reference set in OnStartup; it points to the instance passed through OnStartup,
        /// not to the handler that ShowForm creates for the dialog.
        /// </summary>
        public static RequestHandler thisApp = null;
        public ExternalEvent ExEvent { get { return m_ExEvent; } set { m_ExEvent = value; } }
        /// <summary>
        /// Item of the conversion series currently being handled; the finally block of Execute
        /// passes it to Request.Update and replaces it with the payload of the next pulled request.
        /// </summary>
        ZenneZo.Utils.ObjectEnElements m_ReeksRequestResult;
        public ZenneZo.Utils.ObjectEnElements ReeksRequestResult { get { return m_ReeksRequestResult; } set { m_ReeksRequestResult = value; } }

        /// <summary>
        /// Dialog created by ShowForm; OnShutdown closes it only if it still exists and is visible.
        /// </summary>
        frmExternalEventDialog m_MyForm = null;
        ExternalEvent m_ExEvent;

        public Result OnShutdown()
        {
            if (m_MyForm != null && m_MyForm.Visible)
            {
                m_MyForm.Close();
            }
            return Result.Succeeded;
        }

        public Result OnStartup(UIControlledApplication application)
        {
            // Clearing the form makes the next ShowForm call build a new dialog; this instance is
            // also published as thisApp.
            m_MyForm = null;
            thisApp = this;
            return Result.Succeeded;
        }

        public void ShowForm(UIApplication uiapp)
        {
            // Only one dialog exists at a time: a new handler, external event and form are made
            // when there is none or the old one was disposed, and otherwise the call does nothing.
            // The form gets the new handler, not this instance.
            if (m_MyForm == null || m_MyForm.IsDisposed)
            {
                RequestHandler handler = new RequestHandler();
                ExEvent = ExternalEvent.Create(handler);
                m_MyForm = new frmExternalEventDialog(ExEvent, handler);
                m_MyForm.Show();
            }
        }

        public string GetName()
        {
            // Name Revit reports for this external event handler.
            return "External Event BCBConversie";
        }

        public void Execute(UIApplication uiapp)
        {
            // Returning here leaves raiseForNext unset, so no further event is raised and the
            // chain stops.
            if (uiapp == null || uiapp.IsValidObject == false)
            {
                return;
            }

            UIDocument uiDoc = uiapp.ActiveUIDocument;
            // Only the three known request cases set this flag; an unknown request falls to
            // default and does not raise a successor.
            bool raiseForNext = false;
            ZenneZo.CommonRequestId req = ZenneZo.CommonRequestId.None;
            // Take removes the current request; when it yields None, a second Take is tried before
            // dispatching.
            ZenneZo.CommonRequestId request = ZenneZo.Utils.Request.Take();
            if (request == ZenneZo.CommonRequestId.None)
            {
                request = ZenneZo.Utils.Request.Take();
            }

            string tekst = string.Empty;

            try
            {
                switch (request)
                {
                    case ZenneZo.CommonRequestId.ConvertBCBNaarBCBObjecten:
                        // Clears any leftover queue before it is filled with one entry per
                        // unhandled item.
                        ZenneZo.Utils.Request.Clear();

                        //Niet gelukt met ExEvent om elke BCB cg Rhi apart te verwerken
                        //lijkt wel te lukken met herhaalde ExEvent calls en een for loop
                        {
                            // VervangObjecten fills BCBConversieModule.ObjElems; the result is
                            // Succeeded whenever the document checks pass.
                            Result rGevonden = ConverteerNaarBCBObjecten(uiapp);
                            if (rGevonden == Result.Succeeded && BCBConversieModule.ObjElems != null && BCBConversieModule.ObjElems.Count > 0)
                            {
                                //Stap 1, Verwerk alle objecten een-voor-een
                                bool vulRequest = false;
                                // Reset so that Update in the finally block receives null for this
                                // first step.
                                ReeksRequestResult = null;
                                // Queues every unhandled item; for example, three items with one
                                // already handled queue two series requests. With no items, all
                                // handled, or a failed conversion, only the finishing request is
                                // queued.
                                foreach (ZenneZo.Utils.ObjectEnElements objEl in BCBConversieModule.ObjElems)
                                {
                                    if (objEl.Behandeld == false)
                                    {
                                        object x = objEl as object;
                                        if (x != null)
                                        {
                                            ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.ConvertBCBNaarBCBObjectUitReeks, x);
                                            vulRequest = true;
                                        }
                                    }
                                }
                                if (vulRequest == false)
                                {
                                    ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.ConvertBCBConversieAfronden, null);
                                }
                                raiseForNext = true;
                            }
                            else
                            {
                                ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.ConvertBCBConversieAfronden, null);
                                raiseForNext = true;

                            }
                        }
                        break;

                    case ZenneZo.CommonRequestId.ConvertBCBNaarBCBObjectUitReeks:
                        // The item for this step comes from the queue, as left by Pull in the
                        // previous finally block.
                        ReeksRequestResult = ZenneZo.Utils.Request.LastReeksRequestResult as ZenneZo.Utils.ObjectEnElements;
                        if (ReeksRequestResult != null)
                        {
                            bool vulRequest = false;

                            Result rGevonden = Result.Cancelled;
                            // An exception during the item conversion counts as Cancelled, so the
                            // series still moves on to the next item.
                            try
                            {
                                rGevonden = ConvertBCBNaarBCBObjectUitReeks(uiapp, ReeksRequestResult);
                            }
                            catch (Exception ex)
                            {
                                tekst = ex.Message;
                                rGevonden = Result.Cancelled;
                            }

                            //Nodig voor "while-loop tot einde reeks
                            if (rGevonden == Result.Succeeded || rGevonden == Result.Cancelled)
                            {
                                // Marking the item handled before the search keeps it from being
                                // queued again.
                                ReeksRequestResult.Behandeld = true;
                                uiDoc.RefreshActiveView();

                                //Stap 1, Verwerk alle objecten een-voor-een
                                foreach (ZenneZo.Utils.ObjectEnElements objEl in BCBConversieModule.ObjElems)
                                {
                                    if (objEl.Behandeld == false)
                                    {
                                        object x = objEl as object;
                                        if (x != null)
                                        {
                                            ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.ConvertBCBNaarBCBObjectUitReeks, x);
                                            vulRequest = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (vulRequest == false)
                            {
                                ZenneZo.Utils.Request.Push(ZenneZo.CommonRequestId.ConvertBCBConversieAfronden, null);
                            }
                            // Either push only queued a request; the finally block pulls and raises it.
                            raiseForNext = true;
                        }

                        break;

                    case ZenneZo.CommonRequestId.ConvertBCBConversieAfronden:
                        // Clears the queue, then runs post-processing, building output and
                        // close-down in that order; raiseForNext lets the finally block look for a
                        // further request afterwards.
                        ZenneZo.Utils.Request.Clear();
                        raiseForNext = true;

                        ConvertBCBNabehandeling(uiapp);
                        ConvertBCBCreateBuildings(uiapp);

                        ConvertBCBAfsluiten();
                        break;

                    default:
                        {
                            break;
                        }
                }

            }
            catch (Exception ex)
            {
                // Errors are only kept in tekst; the finally block still runs so that a queued
                // request can be raised.
                tekst = ex.Message;
            }

            finally
            {
                if (raiseForNext)
                {
                    // Update receives the current item, which is null after the first step, before
                    // the next request is pulled.
                    ZenneZo.Utils.Request.Update(ReeksRequestResult);

                    object obj;
                    // Pull yields the next request id and its payload; a payload that is an
                    // ObjectEnElements becomes the current item for the next Execute.
                    ZenneZo.Utils.Request.Pull(out req, out obj);
                    ZenneZo.Utils.ObjectEnElements reeksRequestResult = obj as ZenneZo.Utils.ObjectEnElements;
                    if (reeksRequestResult != null)
                    {
                        ReeksRequestResult = reeksRequestResult;
                    }

                    // Raise fires the external event again, and Revit then calls Execute for the
                    // pulled request. When no request is left, a pending end-of-array request with
                    // its own event is pulled and raised instead.
                    if (req != ZenneZo.CommonRequestId.None)
                    {
                        ZenneZo.Utils.Request.Raise();
                    }
                    else
                    {
                        ExternalEvent ev = null;
                        ZenneZo.CommonRequestId reqa = ZenneZo.Utils.Request.PullEndOfArrayRequest(out ev);
                        if (reqa != ZenneZo.CommonRequestId.None && ev != null)
                        {
                            ZenneZo.Utils.Request.ExEvent = ev;
                            object obj2;
                            ZenneZo.Utils.Request.Pull(out req, out obj2);
                            ZenneZo.Utils.Request.Raise();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns Failed when the application, active document or database document is missing or
        /// invalid; otherwise it runs VervangObjecten and returns Succeeded.
        /// </summary>
        public Result ConverteerNaarBCBObjecten(UIApplication uiApp)
        {
            Result r = Result.Failed;
            //Checks
            if (uiApp == null || uiApp.IsValidObject == false) return r;
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            if (uiDoc == null || uiDoc.IsValidObject == false) return r;
            Document doc = uiDoc.Document;
            if (doc == null || doc.IsValidObject == false) return r;

            BCBConversieModule conversie = new BCBConversieModule();
            conversie.VervangObjecten(uiApp);
            r = Result.Succeeded;

            return r;
        }

        /// <summary>
        /// Returns Failed only for an invalid application, Cancelled when there is nothing to
        /// convert or the item is skipped, and Succeeded after VervangObjectUitReeks has run.
        /// </summary>
        public Result ConvertBCBNaarBCBObjectUitReeks(UIApplication uiApp, ZenneZo.Utils.ObjectEnElements ObjElemRec)
        {
            Result r = Result.Failed;
            //Checks
            if (uiApp == null || uiApp.IsValidObject == false) return r;

            //Niks te doen.
            r = Result.Cancelled;
            // Null or already handled items are skipped as Cancelled.
            if (ObjElemRec == null || ObjElemRec.Behandeld)
            {
                return r;
            }

            //Wel wat te doen...
            if (ObjElemRec.Elements != null && ObjElemRec.Elements.Count > 0)
            {
                UIDocument uiDoc = uiApp.ActiveUIDocument;
                if (uiDoc == null || uiDoc.IsValidObject == false) return r;
                Document doc = uiDoc.Document;
                if (doc == null || doc.IsValidObject == false) return r;

                //Maak een nieuwe lijst met alle elementen 
                ZenneZo.Utils.ReserveSelectieVanElementen = new List<ElementId>();
                foreach (Element el in ObjElemRec.Elements)
                {
                    ElementId i = el.Id;
                    if (el != null && el.IsValidObject == true)
                    {
                        ZenneZo.Utils.ReserveSelectieVanElementen.Add(i);
                    }
                }

                if (ZenneZo.Utils.ReserveSelectieVanElementen != null && ZenneZo.Utils.ReserveSelectieVanElementen.Count > 0)
                {
                    //Zet de selectie op de actieve view
                    uiDoc.Selection.SetElementIds(ZenneZo.Utils.ReserveSelectieVanElementen);
                    uiDoc.RefreshActiveView();

                    //Neem het eerste element als referentie voor de selectie
                    ElementId id = ObjElemRec.ObjectId;
                    //Maar als die er om welke reden dan ook niet in zit...
                    if (id == null)
                    {
                        id = ZenneZo.Utils.ReserveSelectieVanElementen.First<ElementId>();
                        ObjElemRec.ObjectId = id;
                    }

                    //Selecteer het element in het model
                    Element selEl = null;
                    if (id != null)
                        selEl = doc.GetElement(id);

                    // An element that already has a WUID from ConversieUtils.GeefWuid counts as
                    // converted, so the item is skipped as Cancelled; a missing element is skipped
                    // the same way.
                    if (selEl != null && selEl.IsValidObject == true && string.IsNullOrEmpty(ConversieUtils.GeefWuid(selEl)) == false)
                    {
                        r = Result.Cancelled;
                        return r;
                    }
                    else if (selEl == null)
                    {
                        r = Result.Cancelled;
                        return r;
                    }

                    //Als barcode is muurinvoer, moet de muurvoering eerst worden veranderd naar de hartlijn van de wand
                    Wall wall = selEl as Wall;
                    // Realignment runs only when the reference element is a wall; then every
                    // selected element that is a wall gets its location line set to centerline in
                    // one transaction.
                    if (wall != null && wall != null && wall.IsValidObject == true)
                    {
                        ZenneZo.DBBTransaction.Create(doc, "BCB: Wijzig wanduitlijning");
                        if (ZenneZo.DBBTransaction.Start("") == true)
                        {
                            //Zet de WallLocationLineType op de hartlijn van de wand
                            foreach (ElementId wallElementId in ZenneZo.Utils.ReserveSelectieVanElementen)
                            {
                                if (wallElementId != null)
                                {
                                    wall = doc.GetElement(wallElementId) as Wall;
                                    if (wall != null && wall != null && wall.IsValidObject == true)
                                    {
                                        // An error on one wall is caught, so the other walls still
                                        // change and the transaction is committed.
                                        try
                                        {
                                            Parameter para = wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM);
                                            para.Set((int)(WallLocationLine.WallCenterline));
                                        }
                                        catch (Exception ex)
                                        {
                                            string tekstx3 = ex.Message;
                                        }
                                    }
                                }
                            }
                            ZenneZo.DBBTransaction.Commit();
                        }
                    }

                    // Conversion of the item runs after any realignment transaction has been
                    // committed.
                    BCBConversieModule conversie = new BCBConversieModule();
                    conversie.VervangObjectUitReeks(uiApp, ObjElemRec);
                    r = Result.Succeeded;

                }
            }

            return r;
        }

        /// <summary>
        /// Each finishing step creates its own BCBConversieModule instance.
        /// </summary>
        public void ConvertBCBNabehandeling(UIApplication uiApp)
        {
            BCBConversieModule conversie = new BCBConversieModule();
            conversie.Nabehandeling(uiApp);
        }

        public void ConvertBCBCreateBuildings(UIApplication uiApp)
        {
            BCBConversieModule conversie = new BCBConversieModule();
            conversie.WriteAllBuildings(uiApp);
        }

        public void ConvertBCBAfsluiten()
        {
            BCBConversieModule conversie = new BCBConversieModule();
            conversie.Afsluiten();
        }
    }
}
