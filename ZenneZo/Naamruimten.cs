// Namespaces that 063's files bring in by using only: nothing of them is used, and no part declares them.
namespace DhDocument2024 { }
namespace DhSlDynamic { }
namespace DhBasis.Utils { }
