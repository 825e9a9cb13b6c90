// Namespaces that 062's BatchConvert.cs brings in by using only: nothing of them is used, and no part declares them.
namespace XmlUtility { }
namespace DhDataBasis { }
