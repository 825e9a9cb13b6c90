using System.Xml;

namespace TelroRix {
    using System.IO;
    using LorsaLin;
    using DhDocument;
    using DhGeometrie;
    
    //
    // DhKozijnDocument (van DhBasisDocument) versie 1
    //
    public class DhKozijnDocument : DhBasisDocument {
        // de constanten
        private const string mKlasseNaam = "TelroRix.DhKozijnDocument";

        //
        // constructoren
        //
        public DhKozijnDocument()
        {
        }

        // kopieer-constructor
        public DhKozijnDocument(DhKozijnDocument Doc) : base(Doc) {
        }
        
        /// <summary>
        /// Wraps a context copy taken through the base class so that ContextCopy still returns a
        /// DhKozijnDocument; the ObjectId and context objects are taken over from that copy.
        /// </summary>
        private DhKozijnDocument(DhBasisDocument Doc) {
            ObjectId = Doc.ObjectId;
            ContextReplace(Doc);
        }

        //
        // properties en methoden
        //
        
        // maak een kopie van dit object
        public override IDhBasisObject Copy() {
            return new DhKozijnDocument(this);
        }

        // maak een kopie van dit object incl Contextobjecten
        public override IDhBasisObject ContextCopy() {
            // The base ContextCopy result is cast with "as"; when it is not a DhBasisDocument, the
            // private constructor receives null.
            return new DhKozijnDocument(base.ContextCopy() as DhBasisDocument);
        }

        // zet object weg in een BinaryWriter
        public override void Write(BinaryWriter Bestand) {
            // The version number is written before the base data, so Read must consume it first;
            // raise it together with the check in Read.
            const int klVersie = 1;
            Bestand.Write(klVersie);
            base.Write(Bestand);
        }

        // lees object uit een BinaryReader
        public override void Read(BinaryReader Bestand) {
            int klVersie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number stops reading with an exception before
            // base data is touched.
            if (klVersie < 1 || klVersie > 1) {
                throw new DhException("Illegaal versienummer bij lezen van DhPPItemSetDocument");
            }
            // Version gate for base data; newer versions would add their own branches here.
            if (klVersie >= 1) {
                base.Read(Bestand);
            }
        }

        // schrijf de eigenschappen van dit object in Xml-formaat weg
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Wraps the base XML in an element named after this class and stamps it with version
            // 1.
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }

        // lees de eigenschappen van dit object in Xml-formaat
        public override void XmlRead(XmlNode Node)
        {
            XmlElement xmlNode = DhXml.XmlGetElement(Node);
            int klVersie = DhXml.XmlReadVersion(xmlNode, 1, mKlasseNaam);
            if (klVersie >= 1)
            {
                // The base content is expected as the first child of this class element, matching
                // the order written by XmlWrite.
                base.XmlRead(xmlNode.ChildNodes[0]);
            }
        }

        // schrijf de eigenschappen van dit object in Xml-formaat weg
        public override void XmlOpslaan(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlOpslaan(Node);
        }

        // lees de eigenschappen van dit object in Xml-formaat
        public override void XmlLezen(XmlNode Node)
        {
            XmlElement xmlNode = DhXml.XmlGetElement(Node);
            int klVersie = DhXml.XmlReadVersion(xmlNode, 1, mKlasseNaam);
            if (klVersie >= 1)
            {
                // Like XmlRead, the base data must be the first child node written by XmlOpslaan.
                base.XmlLezen(xmlNode.ChildNodes[0]);
            }
        }

        // sla model op
        public override DhResultaat Opslaan() {
            return base.Opslaan();
        }
    }
}
