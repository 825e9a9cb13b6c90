/*
 * Creates new engine instances of geometry, material and helper classes inside a model, one public
 * method per class. Each method looks up a fixed class name in the given model through
 * EngineWrapper.GetClassByName and passes the resulting class handle straight to
 * EngineWrapper.CreateInstance, returning whatever handle that call produces. Nothing is cached or
 * validated here: every call repeats the class lookup and calls CreateInstance again, and the
 * model handle and both returned values pass through unchanged. The class keeps no state, so its
 * methods can be called in any order once the caller has a model handle.
 */
namespace RDFEngine
{
    /// <summary>
    /// Holds no fields. Every method has the same lookup-then-create shape over one hard-coded
    /// class name, so supporting another class means adding another method of that shape with the
    /// exact class name the model uses.
    /// </summary>
    public static class EngineInstanceFactory
    {
        /// <summary>
        /// CreateInstance is called anew on every call, so a caller that needs to refer to the same
        /// cube later must keep the returned handle rather than call this again.
        /// </summary>
        public static long GetCube(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Cube"));
        }
        public static long GetBox(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Box"));
        }
        public static long GetCylinder(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Cylinder"));
        }
        public static long GetSphere(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Sphere"));
        }
        public static long GetExtrudedPolygon(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "ExtrudedPolygon"));
        }
        public static long GetCone(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Cone"));
        }
        public static long GetPyramid(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Pyramid"));
        }
        /// <summary>
        /// The new instance gets no property values in this method. EngineProperty only returns
        /// property handles and sets nothing either, so nothing in these two classes assigns an
        /// operand.
        /// </summary>
        public static long GetBooleanOperation(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "BooleanOperation"));
        }
        public static long GetTransformation(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Transformation"));
        }
        public static long GetLinearRepetition(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "LinearRepetition"));
        }
        public static long GetClippedPyramid(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "ClippedPyramid"));
        }
        public static long GetBoundaryRepresentation(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "BoundaryRepresentation"));
        }
        public static long GetSweptAreaSolid(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "SweptAreaSolid"));
        }
        public static long GetBlend(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Blend"));
        }
        public static long GetCollection(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Collection"));
        }
        public static long GetPolygon2D(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Polygon2D"));
        }
        public static long GetPolygon3D(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Polygon3D"));
        }
        public static long GetLine3D(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Line3Dn"));
        }
        public static long GetArc3D(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Arc3D"));
        }
        public static long GetEllipse(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Ellipse"));
        }
        public static long GetExtrusionAreaSolidSet(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "ExtrusionAreaSolidSet"));
        }
        public static long GetSweptAreaSolidSet(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "SweptAreaSolidSet"));
        }
        /// <summary>
        /// The lookup string is "Clipping", not the method's own wording, so the method name alone
        /// does not give the class name the model is searched for.
        /// </summary>
        public static long GetClippingOperation(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Clipping"));
        }
        public static long GetPlane(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Plane"));
        }
        /// <summary>
        /// Material and Texture instances are created the same way as the shape classes above; the
        /// factory draws no line between geometry and non-geometry classes.
        /// </summary>
        public static long GetMaterial(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Material"));
        }
        public static long GetTexture(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Texture"));
        }
        public static long GetCopy(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Copy"));
        }
        /// <summary>
        /// The last factory method follows the same two-step pattern, and its result is independent
        /// of GetMatrixProperty in EngineProperty, which resolves a property handle rather than
        /// creating an instance.
        /// </summary>
        public static long GetMatrix(long model)
        {
            return EngineWrapper.CreateInstance(EngineWrapper.GetClassByName(model, "Matrix"));
        }
    }
}
