using System.IO;

namespace DhRevitAlgemeen
{
	/// <summary>
	/// The base folder of the plug-in: the folder of its assembly, unless the host sets another. The
	/// library folders (Families, Family Templates, temp\Materials) lie under it.
	/// </summary>
	public static class PluginBasisFolder
	{
		public static string Pad { get; set; } = Path.GetDirectoryName(typeof(PluginBasisFolder).Assembly.Location);

		public static string GetFileName(this string pad)
		{
			return Path.GetFileName(pad);
		}
	}
}
