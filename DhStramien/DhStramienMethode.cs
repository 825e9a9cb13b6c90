/*
 * Base for stramien methods that read and write themselves as XML nodes.
 */
namespace DhStramien
{
    using System.Xml;

    public abstract class DhStramienMethode
    {
        public DhStramienMethode()
        {
        }

        public abstract void XmlRead(XmlNode Node);
        public abstract void XmlWrite(XmlNode ParentNode);
    }
}
