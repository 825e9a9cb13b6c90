/*
 * Holds one undo or redo entry: an action name plus either a frame document or an XML node,
 * depending on the constructor used. The private copy constructor carries the name and document
 * but not the XML node.
 */
using System.Diagnostics;
using System.Xml;

namespace TelroRix
{
    [DebuggerDisplay("{Actie}")]
    public class DhKozijnUndoRedo
    {
        private string mActie = string.Empty;
        private DhKozijnDocument mKozijn;
        /// <summary>
        /// Stays null for entries built from a document.
        /// </summary>
        private XmlNode mXml = null;

        public DhKozijnUndoRedo(string actie, DhKozijnDocument kozijn)
        {
            mActie = actie;
            mKozijn = kozijn;
        }

        internal DhKozijnUndoRedo(string actie, XmlNode xml)
        {
            mActie = actie;
            mXml = xml;
        }

        private DhKozijnUndoRedo(DhKozijnUndoRedo bron)
        {
            mActie = bron.mActie;
            mKozijn = bron.mKozijn;
        }

        public string Actie
        {
            get
            {
                return mActie;
            }
        }
        public DhKozijnDocument Kozijn
        {
            get
            {
                return mKozijn;
            }
        }

        internal XmlNode Xml
        {
            get
            {
                return mXml;
            }
        }
    }
}
