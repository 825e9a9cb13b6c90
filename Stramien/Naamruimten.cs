// Namespaces that 024's files bring in by using only: nothing of them is used.
namespace DhBasis.DhHulpObjecten { }
namespace Stramien.Gevel.RuimteBron { }
