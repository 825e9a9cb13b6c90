using System.Xml;

namespace DhRevitAlgemeen
{
	public static class XmlNodeExtensies
	{
		/// <summary>
		/// The value of the node's attribute; empty when the node has no such attribute.
		/// </summary>
		public static string GetAttribute(this XmlNode node, string naam)
		{
			return node.Attributes?[naam]?.Value ?? string.Empty;
		}
	}
}
