/*
 * Creates dimensions in a family document. Each overload gathers references from reference planes
 * or planar faces into a ReferenceArray, builds a bound line between two points taken from its
 * inputs, and calls FamilyCreate.NewDimension inside a SubTransaction. A SubTransaction needs an
 * outer transaction already open on the stored document, so callers must start one before calling
 * any overload. The stored application object is not read by these methods.
 */
using System.Linq;
using Autodesk.Revit.DB;

namespace ImportVanDh
{
    class CreateDimension
    {
        /// <summary>
        /// Document that receives every dimension, reached through its FamilyCreate factory.
        /// </summary>
        private Document m_document;
        private Autodesk.Revit.ApplicationServices.Application m_application;

        public CreateDimension(Autodesk.Revit.ApplicationServices.Application app, Document doc)
        {
            m_application = app;
            m_document = doc;
        }



        /// <summary>
        /// Dimensions across three reference planes, giving a chain with two segments. The
        /// dimension line runs from the free end of refPlane1 to the free end of refPlane2, so
        /// those two ends must be apart or Line.CreateBound throws.
        /// </summary>
        public Dimension AddDimension(Autodesk.Revit.DB.View view, ReferencePlane refPlane1, ReferencePlane refPlane2, ReferencePlane refPlane)
        {
            Autodesk.Revit.DB.XYZ start = Autodesk.Revit.DB.XYZ.Zero;
            Autodesk.Revit.DB.XYZ end = Autodesk.Revit.DB.XYZ.Zero;
            Autodesk.Revit.DB.Line line;

            Autodesk.Revit.DB.ReferenceArray refArray = new Autodesk.Revit.DB.ReferenceArray();
            Autodesk.Revit.DB.Reference refr1, refr2,refr3;
            refr1 = refPlane1.GetReference();
            refr2 = refPlane2.GetReference();
            refr3 = refPlane.GetReference();
            start = refPlane1.FreeEnd;
            end = refPlane2.FreeEnd;
            line = Autodesk.Revit.DB.Line.CreateBound(start, end);
            if (refr1 != null && refr2 != null && refr3!=null)
            {
                // The append order sets the segment order along the line: first plane, then the
                // middle plane refPlane, then the second plane.
                refArray.Append(refr1);
                refArray.Append(refr3);
                refArray.Append(refr2);
            }
            Autodesk.Revit.DB.SubTransaction st = new Autodesk.Revit.DB.SubTransaction(m_document);
            st.Start();
            Autodesk.Revit.DB.Dimension dim = m_document.FamilyCreate.NewDimension(view, line, refArray);
            st.Commit();
            return dim;


        }

        /// <summary>
        /// Dimensions from a reference plane to a planar face, so face must be a PlanarFace. The
        /// line starts at the plane's free end and keeps its X and Z, taking only Y from the face
        /// origin. It therefore always runs parallel to the Y axis: with start (2, 5, 0) and face
        /// origin Y 8, the line ends at (2, 8, 0).
        /// </summary>
        public Dimension AddDimension(Autodesk.Revit.DB.View view, ReferencePlane refPlane,Face face)
        {
            Autodesk.Revit.DB.XYZ start = Autodesk.Revit.DB.XYZ.Zero;
            Autodesk.Revit.DB.XYZ end = Autodesk.Revit.DB.XYZ.Zero;
            Autodesk.Revit.DB.ReferenceArray refArray = new Autodesk.Revit.DB.ReferenceArray();
            Autodesk.Revit.DB.Reference refr1, refr2;
            refr1 = refPlane.GetReference();
            PlanarFace plane1 = face as PlanarFace;
            refr2 = plane1.Reference;
            if (refr1 != null && refr2 != null)
            {
                refArray.Append(refr1);
                refArray.Append(refr2);
            }
            start = refPlane.FreeEnd;
            end = new XYZ(start.X, plane1.Origin.Y, start.Z);
            SubTransaction st = new Autodesk.Revit.DB.SubTransaction(m_document);
            st.Start();
            Autodesk.Revit.DB.Line dimLine;
            dimLine = Autodesk.Revit.DB.Line.CreateBound(start, end);
            Autodesk.Revit.DB.Dimension dim = m_document.FamilyCreate.NewDimension(view, dimLine, refArray);
            st.Commit();
            return dim;


        }

        /// <summary>
        /// Dimensions between two planar faces, using the same Y-only line as the plane-to-face
        /// overload but starting at the first face's origin. If both origins share the same Y,
        /// start and end coincide and CreateBound throws.
        /// </summary>
        public Dimension AddDimension(Autodesk.Revit.DB.View view, Face  face1, Face face2)
        {
            Autodesk.Revit.DB.XYZ start = Autodesk.Revit.DB.XYZ.Zero;
            Autodesk.Revit.DB.XYZ end = Autodesk.Revit.DB.XYZ.Zero;

            Autodesk.Revit.DB.ReferenceArray refArray = new Autodesk.Revit.DB.ReferenceArray();
            Autodesk.Revit.DB.Reference refr1, refr2;
            PlanarFace pface1 = face1 as PlanarFace;
            refr1 = pface1.Reference;
            PlanarFace plane2 = face2 as PlanarFace;
            refr2 = plane2.Reference;
            if (refr1 != null && refr2 != null)
            {
                refArray.Append(refr1);
                refArray.Append(refr2);
            }
            start = pface1.Origin;
            end = new XYZ(start.X, plane2.Origin.Y, start.Z);
            SubTransaction st = new Autodesk.Revit.DB.SubTransaction(m_document);
            st.Start();
            Autodesk.Revit.DB.Line dimLine;
            dimLine = Autodesk.Revit.DB.Line.CreateBound(start, end);
            Autodesk.Revit.DB.Dimension dim = m_document.FamilyCreate.NewDimension(view, dimLine, refArray);
            st.Commit();
            return dim;


        }
    }
}
