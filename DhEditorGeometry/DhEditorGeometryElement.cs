/*
 * Base class for editor elements that holds a category, a name and two identifier strings, all of
 * which start as empty strings, never null.
 */
namespace DhEditorGeometry
{
    public class DhEditorGeometryElement
    {
        public DhEditorGeometryElement()
        {
            Category = "";
            Name = "";
            Wuid = "";
            ObjectId = "";
        }

        public string Category { get; set; }
        public string Name { get; set; }
        public string Wuid { get; set; }
        public string ObjectId { get; set; }
    };
}
