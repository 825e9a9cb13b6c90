// Namespaces that 121's files bring in by using only: nothing of them is used.
namespace LanlaVo.DB { }
