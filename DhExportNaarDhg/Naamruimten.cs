// Namespaces that 036's files bring in by using only: nothing of them is used, and no part declares them.
namespace DhRevitDBBImport { }
namespace ImportDh.Data { }
