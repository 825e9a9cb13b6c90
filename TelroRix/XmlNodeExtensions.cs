/*
 * Appends a child and returns the parent, so builder calls chain.
 */
using System.Xml;
namespace TelroRix
{
    public static class XmlNodeExtensions
    {
        public static XmlNode Add(this XmlNode node, XmlNode child) {
            node.AppendChild(child);
            return node;
        }
    }
}
