/*
 * Static helpers for a family document. One aligns faces of an extrusion to named reference
 * planes; the other two look up a reference plane or a view by its exact name. RekkenInEenRichting
 * first collects reference planes and non-template views by name. It then reads the extrusion's
 * solid faces with references computed, matches faces to plane directions, and creates alignments
 * in the reference level view. Both lookups return the first element whose name matches, or null.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using ZenneZo;

namespace ImportVanDh
{
    /// <summary>
    /// Beheert de parameters in een model
    /// </summary>
    class Parametrisering
    {
        #region Statische methoden
        #region RekkenInEenRichting
        /// <summary>
        /// Rekken/ Krimpen in een richting
        /// </summary>
        /// <param name="Doc">huidig document</param>
        /// <param name="OppervlakExtrusion">de extrusie</param>
        /// <param name="CreationFamily">nieuw maken</param>
        public static void RekkenInEenRichting(Document Doc, Extrusion OppervlakExtrusion, Autodesk.Revit.Creation.FamilyItemFactory CreationFamily)
        {
            //1.Pak eerst de rekken Referentieplannen
            ReferencePlane refLeft = null;
            ReferencePlane refRight = null;
            ReferencePlane refFront = null;
            Autodesk.Revit.DB.View refLevel = null;
            List<Element> refPlanes = new List<Element>();
            ElementClassFilter classRef = new ElementClassFilter(typeof(ReferencePlane));
            ElementClassFilter classView = new ElementClassFilter(typeof(Autodesk.Revit.DB.View));
            LogicalOrFilter orfilter = new LogicalOrFilter(classRef, classView);
            FilteredElementCollector collector = new FilteredElementCollector(Doc);

            // Reference planes and views come from one collector, so a single name switch can pick
            // both the planes and the level view.
            refPlanes.AddRange(collector.WherePasses(orfilter).ToElements());
            //==
            foreach (Element el in refPlanes)
            {
                Autodesk.Revit.DB.View view = el as Autodesk.Revit.DB.View;
                // Template views are skipped, so a template named Ref. Level cannot become the
                // alignment view.
                if (view == null || view.IsTemplate == false)
                {
                    switch (el.Name)
                    {
                        case "Top":
                            break;
                        case "Bottom":
                            // Bottom and Center (Front/Back) both set refFront, so whichever comes
                            // later in collector order wins.
                            refFront = el as ReferencePlane;
                            break;
                        case "achter":
                            break;
                        case "Center (Front/Back)":
                            refFront = el as ReferencePlane;
                            break;
                        case "Right":
                            // The ?? keeps an earlier plane when a view with the same name comes
                            // later, because the as cast gives null for a view.
                            refRight = el as ReferencePlane ?? refRight;
                            break;


                        case "Left":
                            refLeft = el as ReferencePlane ?? refLeft;
                            break;
                        case "Ref. Level":
                            refLevel = el as View;

                            break;

                    }
                }
            }

            // All three planes are needed for the alignments below.
            if (refLeft != null && refFront != null && refRight != null)
            {
                Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
                // ComputeReferences must be on so the face references read below are available to
                // NewAlignment.
                opt.ComputeReferences = true;
                opt.View = refLevel;

                FaceArray facar = null;
                // Regenerate brings the extrusion geometry up to date before it is read.
                Doc.Regenerate();
                IEnumerator<GeometryObject> ie = OppervlakExtrusion.get_Geometry(opt).GetEnumerator();
                // If the geometry holds several solids, only the faces of the last one are kept.
                while (ie.MoveNext())
                {
                    Solid sol = ie.Current as Solid;
                    if (sol != null)
                    {
                        facar = sol.Faces;
                    }
                }
                Face faceFront = null;
                Face faceBack = null;
                Face faceRight = null;


                foreach (Face face in facar)
                {
                    if (face is PlanarFace)
                    {
                        // Each face slot keeps the first planar face whose normal matches; later
                        // matches are ignored.
                        if (faceFront == null)
                        {
                            if (GeoHelper.IsSameDirection((face as PlanarFace).FaceNormal(), refFront.Direction))
                            {
                                faceFront = face;
                            }
                        }
                        if (faceBack == null)
                        {
                            // faceFront has the same normal direction as the front plane, while
                            // faceBack has the opposite direction.
                            if (GeoHelper.IsOppositeDirection((face as PlanarFace).FaceNormal(), refFront.Direction))
                            {
                                faceBack = face;
                            }
                        }
                        if (faceRight == null)
                        {
                            if (GeoHelper.IsSameDirection((face as PlanarFace).FaceNormal(), refRight.Direction))
                            {
                                faceRight = face;

                            }
                        }
                    }
                }
                if (faceFront != null)
                {
                    // The front face is aligned with the right plane and the back face with the
                    // left plane, both in refLevel; creating an alignment needs an open
                    // transaction on Doc.
                    CreationFamily.NewAlignment(refLevel, refRight.GetReference(), faceFront.Reference);
                }
                if (faceBack != null)
                {
                    CreationFamily.NewAlignment(refLevel, refLeft.GetReference(), faceBack.Reference);
                }
                if (faceRight != null)
                {
                    for (int i = 0; i < facar.Size; i++)
                    {
                        try
                        {
                            faceRight = facar.get_Item(i);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
        }
        #endregion

        #region GetRefPlaneByName
        /// <summary>
        /// Het ophalen van een referentieobject aan de hand van de naam
        /// </summary>
        /// <param name="name">De naam</param>
        /// <param name="Doc">Huidig document</param>
        /// <returns>Het referentievlak</returns>
        public static ReferencePlane GetRefPlaneByName(string name,Document Doc)
        {
            // Returns null when no name matches.
            ReferencePlane referencePlaneByName = null;

             
			FilteredElementCollector collector = new FilteredElementCollector(Doc);
			collector.OfClass(typeof(ReferencePlane));
			FilteredElementIterator iterator = collector.GetElementIterator();
			iterator.Reset();
            //==
			while (iterator.MoveNext())
			{
                referencePlaneByName = iterator.Current as ReferencePlane;
                // string.Equals is ordinal and case-sensitive, and the first match in collector
                // order is returned.
                if (referencePlaneByName.Name.Equals(name) == true) 
				{
                    return referencePlaneByName;
				}
			}
			return null;
        }
        #endregion

        #region GetViewByName
        /// <summary>
        /// Het ophalen van een referentieobject aan de hand van de naam
        /// </summary>
        /// <param name="name">De naam</param>
        /// <param name="Doc">Huidig document</param>
        /// <returns>De view</returns>
        public static View GetViewByName(string name, Document Doc)
        {
            View ReferenceViewByName = null;
			FilteredElementCollector collector = new FilteredElementCollector(Doc);
			collector.OfClass(typeof(View));
			FilteredElementIterator iterator = collector.GetElementIterator();
			iterator.Reset();
            //==
			while (iterator.MoveNext())
			{
                ReferenceViewByName = iterator.Current as View;
                // Unlike RekkenInEenRichting, this lookup includes template views, so a template
                // with the requested name can be returned.
                if (ReferenceViewByName.Name.Equals(name) == true)
				{
                    return ReferenceViewByName;
				}
			}
			return null;
        }
        #endregion
        #endregion
    }

}
