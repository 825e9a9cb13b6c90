// Namespaces of the missing DhRevitCommon library that 082's files bring in by using only: nothing of
// them is used. DhBasis.Definities.NBCALifecycle is declared by no part either.
namespace DhBasis.Definities.NBCALifecycle { }
namespace DhRevitCommon.QtoLagen { }
namespace DhRevitCommon.UITools { }
