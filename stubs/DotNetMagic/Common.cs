// Stand-in for Crownwood DotNetMagic (Crownwood.DotNetMagic.Common), a commercial library that no
// registry serves: only the members that the program calls.
namespace Crownwood.DotNetMagic.Common
{
    public enum VisualStyle { IDE, Plain }
}
