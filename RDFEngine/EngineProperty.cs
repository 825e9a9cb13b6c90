/*
 * Resolves property handles in a model by fixed property name, one method per name. Each method is
 * a single call to EngineWrapper.GetPropertyByName, with the model handle passed through and the
 * result returned unchanged. The names cover dimensions, operands, point lists, matrix entries,
 * offsets, scaling and texture settings. Getting a handle does not read or write a value on any
 * instance, and the instances that EngineInstanceFactory creates are not involved. No result is
 * cached or checked, so every call repeats the lookup, and with no state the methods can be called
 * in any order.
 */
namespace RDFEngine
{
    /// <summary>
    /// The only inputs to each lookup are the model handle and the name string, so repeating a call
    /// on the same model asks the same question again; callers may keep the returned handle instead
    /// of calling once per use.
    /// </summary>
    public static class EngineProperty
    {
        public static long GetLengthProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "length");
        }
        public static long GetWidthProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "width");
        }
        public static long GetHeightProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "height");
        }
        public static long GetRadiusProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "radius");
        }
        public static long GetSegmentationPartsProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "segmentationParts");
        }
        /// <summary>
        /// The name "type" carries no class prefix, and this method does nothing to tie the handle
        /// to any particular class.
        /// </summary>
        public static long GetTypeProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "type");
        }
        public static long GetFirstObjectProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "firstObject");
        }
        public static long GetSecondObjectProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "secondObject");
        }
        public static long GetCountProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "count");
        }
        public static long GetOffsetProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "offset");
        }
        /// <summary>
        /// The name "points" is separate from "vertices", which GetVerticesProperty further down
        /// resolves.
        /// </summary>
        public static long GetPointsProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "points");
        }
        /// <summary>
        /// GetObjectProperty resolves the singular "object", while GetObjectsProperty further down
        /// resolves the plural "objects"; the two are looked up as different names.
        /// </summary>
        public static long GetObjectProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "object");
        }
        public static long GetExtrusionLengthProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "extrusionLength");
        }
        /// <summary>
        /// The twelve methods from here to Get43Property resolve the names "_11" to "_43": rows 1
        /// to 4 and columns 1 to 3 only, with no lookup for a fourth column such as "_14" or "_44".
        /// Each method name drops the leading underscore of the name it resolves, so Get23Property
        /// asks for "_23".
        /// </summary>
        public static long Get11Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_11");
        }
        public static long Get12Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_12");
        }
        public static long Get13Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_13");
        }
        public static long Get21Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_21");
        }
        public static long Get22Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_22");
        }
        public static long Get23Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_23");
        }
        public static long Get31Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_31");
        }
        public static long Get32Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_32");
        }
        public static long Get33Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_33");
        }
        /// <summary>
        /// Row 4, like each of the other rows, has exactly three entries here: "_41", "_42" and
        /// "_43".
        /// </summary>
        public static long Get41Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_41");
        }
        public static long Get42Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_42");
        }
        public static long Get43Property(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "_43");
        }
        public static long GetDirectionProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "direction");
        }
        /// <summary>
        /// "sweptArea" and the "sweptAreaSet" name resolved by GetSweptAreaSetProperty are distinct
        /// names, each needing its own handle.
        /// </summary>
        public static long GetSweptAreaProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "sweptArea");
        }
        public static long GetLinePartsProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "lineParts");
        }
        public static long GetObjectsProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "objects");
        }
        public static long GetSizeProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "size");
        }
        public static long GetStartProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "start");
        }
        /// <summary>
        /// "radiusI" and "radiusII" are names distinct from the plain "radius" that
        /// GetRadiusProperty resolves; that method does not return either of these.
        /// </summary>
        public static long GetRadiusIProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "radiusI");
        }
        public static long GetRadiusIIProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "radiusII");
        }
        /// <summary>
        /// The method name and the lookup name differ: the first polygon is the one named
        /// "bottomPolygon", and GetSecondPolygonProperty below resolves "topPolygon".
        /// </summary>
        public static long GetFirstPolygonProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "bottomPolygon");
        }
        public static long GetSecondPolygonProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "topPolygon");
        }
        public static long GetExtrusionAreaSetProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "extrusionAreaSet");
        }
        public static long GetSweptAreaSetProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "sweptAreaSet");
        }
        /// <summary>
        /// Here the axis letter moves to the end of the name: GetXOffsetProperty asks for "offsetX"
        /// and GetYOffsetProperty for "offsetY", both distinct from the plain "offset" resolved by
        /// GetOffsetProperty.
        /// </summary>
        public static long GetXOffsetProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "offsetX");
        }
        public static long GetYOffsetProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "offsetY");
        }
        /// <summary>
        /// The scale methods likewise resolve "scalingX" and "scalingY", so the stored name uses
        /// "scaling" where the method name says "Scale".
        /// </summary>
        public static long GetXScaleProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "scalingX");
        }
        public static long GetYScaleProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "scalingY");
        }
        /// <summary>
        /// The lookup name is plain "rotation"; the word "Texture" appears only in the method name.
        /// </summary>
        public static long GetTextureRotationProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "rotation");
        }
        public static long GetPlaneProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "plane");
        }
        public static long GetSolidProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "solid");
        }
        /// <summary>
        /// GetAProperty through GetDProperty resolve the single-letter names "A", "B", "C" and "D"
        /// exactly as written, in upper case.
        /// </summary>
        public static long GetAProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "A");
        }
        public static long GetBProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "B");
        }
        public static long GetCProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "C");
        }
        public static long GetDProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "D");
        }
        public static long GetFormatProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "format");
        }
        public static long GetMaterialProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "material");
        }
        public static long GetTexturesProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "textures");
        }
        public static long GetOriginProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "origin");
        }
        public static long GetInstanceReferenceProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "instanceReference");
        }
        /// <summary>
        /// "vertices" and "indices" are resolved by two independent calls; nothing here ties one
        /// handle to the other.
        /// </summary>
        public static long GetVerticesProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "vertices");
        }
        public static long GetIndicesProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "indices");
        }
        /// <summary>
        /// "matrix" is one property name, separate from the twelve "_11" to "_43" entry names
        /// resolved above, and this call returns only its handle.
        /// </summary>
        public static long GetMatrixProperty(long model)
        {
            return EngineWrapper.GetPropertyByName(model, "matrix");
        }
    }
}
