// Stand-in for the namespaces of the AmberCore IgmapPlus plug-ins that Autodesk names in usings
// (LASFileInfo.cs, GridCreator.cs) without calling any of their members.
namespace AmberCore.IgmapPlus.PlugIns.Lidar.LASv10 { internal static class PlugIn { } }
namespace AmberCore.IgmapPlus.PlugIns.Vector { internal static class PlugIn { } }
