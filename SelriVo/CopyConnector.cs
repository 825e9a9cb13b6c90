/*
 * Copies a selected connector, together with the face-bearing element it sits on, from the active
 * family document into another open family document chosen by the user. Execute finds the first
 * selected ConnectorElement and uses its origin as a probe point. It then takes the first
 * FamilyInstance or GenericForm that has a planar face at that point and copies it into the
 * target. On that copy it creates a new connector of the same domain on the matching face and
 * transfers the writable parameter values. ConnectorOpElement and ConnectorOpGeometry search the
 * element's geometry for that face, and DuplicateTypesHandler settles type-name clashes during the
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Windows.Forms;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace SelriVo
{
    /// <summary>
    /// Manual mode means the command opens its own transactions; only the target document is
    /// changed, and the source document is only read.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CopyConnector : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            Document doc = uiapp.ActiveUIDocument.Document;

            // Only the first ConnectorElement in the selection is used; any other selected
            // elements are ignored.
            ICollection<ElementId> selectedIds = uiapp.ActiveUIDocument.Selection.GetElementIds();
            ConnectorElement conn = null;
            foreach (ElementId id in selectedIds)
            {
                Element elementSelected = doc.GetElement(id);
                if (elementSelected is ConnectorElement)
                {
                    conn = elementSelected as ConnectorElement;
                    break;
                }
            }

            // The command returns Succeeded even in this case, so the dialog is the only feedback
            // the user gets.
            if (conn == null)
            {
                TaskDialog.Show("Fout", "Geen connector geselecteerd!");
                return Result.Succeeded;
            }

            // This counts every open family document, including the source when it is one, so
            // fewer than two means there is no other family to copy into. The actual target is
            // picked later in the dialog.
            int nrdocs = 0;
            foreach (Document d in uiapp.Application.Documents)
            {
                if (d.IsFamilyDocument) nrdocs++;
            }
            if (nrdocs < 2)
            {
                TaskDialog.Show("Fout", "Geen doelfamilies gevonden!");
                return Result.Succeeded;
            }

            // The filter only tests bounding boxes, so it can return elements that do not touch
            // the connector; the face test in ConnectorOpElement decides which element really
            // carries it.
            BoundingBoxContainsPointFilter conTrueFilter = new BoundingBoxContainsPointFilter(conn.Origin);
            List<ElementId> boundIds = new FilteredElementCollector(doc).WherePasses(conTrueFilter).ToElementIds().ToList();
            List<ElementId> elemIds = new List<ElementId>();

            Face reqFace = null;

            // The search stops at the first FamilyInstance or GenericForm with a matching face, so
            // elemIds holds at most that one id.
            foreach (ElementId id in boundIds)
            {
                Element elem = doc.GetElement(id);
                if (elem is FamilyInstance || elem is GenericForm)
                {
                    reqFace = ConnectorOpElement(elem, conn);
                    if (reqFace != null)
                    {
                        elemIds.Add(id);
                        break;
                    }
                }
            }
            if (reqFace != null)
            {
                // The dialog receives all open documents and the source title, and returns the
                // chosen target through GeselecteerdeDocument.
                SelecteerDocument dialoog = new SelecteerDocument(uiapp.Application.Documents, doc.Title);
                dialoog.ShowDialog();
                if (dialoog.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    Document doel = dialoog.GeselecteerdeDocument;
                    // Elements are created in the target, so the copy needs a transaction on that
                    // document rather than on the source.
                    Transaction tcopy = new Transaction(doel, "copy elements");
                    tcopy.Start();
                    CopyPasteOptions cpo = new CopyPasteOptions();
                    IDuplicateTypeNamesHandler dhand = new DuplicateTypesHandler();
                    cpo.SetDuplicateTypeNamesHandler(dhand);
                    // Passing a null transform keeps the source coordinates in the target. This is
                    // why the source connector's origin can be reused below to find the same face
                    // on the copy.
                    List<ElementId> newIds = ElementTransformUtils.CopyElements(doc, elemIds, doel, null, cpo).ToList();
                    tcopy.Commit();

                    Element elemSearch = null;
                    foreach (ElementId id in newIds)
                    {
                        elemSearch = doel.GetElement(id);
                        if (elemSearch is GenericForm) break;
                        if (elemSearch is FamilyInstance) break;
                    }
                    if (elemSearch != null)
                    {
                        ConnectorElement conndest = null;
                        // Because ConnectorOpElement requests references, fd carries a Reference,
                        // which every Create*Connector call needs to host the connector on that
                        // face.
                        Face fd = ConnectorOpElement(elemSearch, conn);
                        Transaction tconndest = new Transaction(doel, "maak connector");
                        tconndest.Start();
                        // The domain chooses the factory method. For any domain not listed,
                        // conndest stays null and the parameter loop below sets nothing.
                        switch (conn.Domain)
                        {
                            // Electrical connectors start with an undefined system type, and duct
                            // connectors start as SupplyAir with the source connector's shape.
                            case Domain.DomainElectrical: conndest = ConnectorElement.CreateElectricalConnector(doel, ElectricalSystemType.UndefinedSystemType, fd.Reference); break;
                            case Domain.DomainHvac: conndest = ConnectorElement.CreateDuctConnector(doel, DuctSystemType.SupplyAir, conn.Shape, fd.Reference); break;
                            case Domain.DomainPiping:
                                // The pipe system type is read as an integer from the source
                                // parameter and cast to the enum; it stays undefined when that
                                // parameter is absent.
                                Parameter psys = conn.get_Parameter(BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM);
                                PipeSystemType pty = PipeSystemType.UndefinedSystemType;
                                if (psys != null)
                                {
                                    pty = (PipeSystemType)(psys.AsInteger());
                                }
                                conndest = ConnectorElement.CreatePipeConnector(doel, pty, fd.Reference);
                                break;
                            // A round profile gives a conduit connector; every other profile gives
                            // a cable tray connector.
                            case Domain.DomainCableTrayConduit: conndest = conn.Shape == ConnectorProfileType.Round ? ConnectorElement.CreateConduitConnector(doel, fd.Reference) : ConnectorElement.CreateCableTrayConnector(doel, fd.Reference); break;
                        }
                        // Each source parameter with a value is written to the parameter with the
                        // same definition on the new connector, when one exists and is writable.
                        // This runs after creation, so the values written here replace what the
                        // factory set.
                        foreach (Parameter param in conn.Parameters)
                        {
                            Parameter np = conndest == null ? null : conndest.get_Parameter(param.Definition);
                            if (param.HasValue && np != null && !np.IsReadOnly)
                            {
                                // Parameters with StorageType.None match no case and are skipped.
                                switch (param.StorageType)
                                {
                                    case StorageType.Double: np.Set(param.AsDouble()); break;
                                    case StorageType.ElementId: np.Set(param.AsElementId()); break;
                                    case StorageType.Integer: np.Set(param.AsInteger()); break;
                                    case StorageType.String: np.Set(param.AsString()); break;
                                }
                            }
                        }
                        // The transaction is committed before the UI switches to the target
                        // document.
                        tconndest.Commit();
                        //Zoomen naar dit element zodat je de connector kunt zien
                        if (!String.IsNullOrWhiteSpace(doel.PathName))
                        {
                            // An unsaved document has an empty PathName and cannot be reopened by
                            // path, which is why this branch needs a saved target.
                            uiapp.OpenAndActivateDocument(doel.PathName);
                            // The new connector id is added to the copied ids so that ShowElements
                            // frames both the copied element and the connector.
                            if (conndest != null) newIds.Add(conndest.Id);
                            uiapp.ActiveUIDocument.ShowElements(newIds);
                        }
                        else
                        {
                            //document is niet opgeslagen
                            TaskDialog.Show("Melding", "De connector met gekoppelde solid is gekopieerd.");
                        }
                        // When no copied element was found, the block above is skipped and control
                        // falls through to the error dialog at the end.
                        return Result.Succeeded;
                    }
                }
                else
                {
                    return Result.Succeeded;
                }
            }
            // This is reached when no face was found in the source, or when the copy produced no
            // element to place a connector on.
            TaskDialog.Show("Fout", "Kan geen solid vinden voor connector!");
            return Result.Succeeded;
        }

        /// <summary>
        /// ComputeReferences must be true; without it the returned face has no Reference and
        /// connector creation cannot host on it.
        /// </summary>
        private Face ConnectorOpElement(Element ele, ConnectorElement conn)
        {
            Options geomOptions = new Options();
            geomOptions.ComputeReferences = true;
            GeometryElement genEle = ele.get_Geometry(geomOptions);
            return ConnectorOpGeometry(genEle, conn.Origin);
        }

        /// <summary>
        /// Recursively walks the geometry and returns the first planar face that contains the
        /// point. GeometryElement children are searched in order, GeometryInstance recurses into
        /// its symbol geometry, and any other geometry object yields null.
        /// </summary>
        private Face ConnectorOpGeometry(GeometryObject geom, XYZ punt)
        {
            if (geom is GeometryElement)
            {
                foreach (GeometryObject geo in geom as GeometryElement)
                {
                    Face found = ConnectorOpGeometry(geo, punt);
                    if (found != null) return found;
                }
                return null;
            }
            if (geom is GeometryInstance)
            {
                GeometryInstance gi = geom as GeometryInstance;
                GeometryElement giel = gi.GetSymbolGeometry();
                // The inverse of the instance transform maps the point into symbol space, so a
                // rotated or scaled instance is handled as well.
                punt = gi.Transform.Inverse.OfPoint(punt);
                return ConnectorOpGeometry(giel, punt);
            }
            if (geom is Solid)
            {
                Solid s = geom as Solid;
                // Only planar faces are tested. The face's UV bounding box corners are evaluated
                // into 3D points, and the face is returned when PuntInRuim accepts the point for
                // the box built from those two corners.
                for (int n = 0; n < s.Faces.Size; n++)
                {
                    Face f = s.Faces[n];
                    if (f is PlanarFace)
                    {
                        BoundingBoxUV bb2 = f.GetBoundingBox();
                        XYZ pmin = f.Evaluate(bb2.Min);
                        XYZ pmax = f.Evaluate(bb2.Max);
                        DhGeometrie.DhGeBoundingBox db = new DhGeometrie.DhGeBoundingBox(SolbeDex.GeoConv.NaarPunt(pmin), SolbeDex.GeoConv.NaarPunt(pmax));
                        if (db.PuntInRuim(SolbeDex.GeoConv.NaarPunt(punt))) return f;
                    }
                }
                return null;
            }
            return null;
        }
    }

    /// <summary>
    /// Used as the duplicate-type handler for the copy, so a clash of type names does not stop the
    /// operation.
    /// </summary>
    public class DuplicateTypesHandler : IDuplicateTypeNamesHandler
    {
        public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
        {
            // When a type name already exists in the target, the target's own type is kept and the
            // copied element refers to it.
            return DuplicateTypeAction.UseDestinationTypes;
        }
    }
}
