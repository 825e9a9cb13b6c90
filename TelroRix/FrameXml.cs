/*
 * Static helpers that write model instances, item values and geometry objects into XML and read
 * them back, using the DhXml calls. Writers create a named child element under the given parent,
 * then fill it or let the object write itself into it; a null object writes nothing. Most readers
 * find the named child with SelectSingleNode and return null, or an empty Size, when the parent or
 * child is missing. Otherwise they let a new object read itself from that child's first node.
 * Instances come back either by handing a stored WUID string to the session model, or by building
 * them through InstantieManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorsaLin;
using DhDbData;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using DhOplosser;
using GalreLin;
using CYMELIA;
using System.Xml;
using DhDocument;

namespace TelroRix
{
    public class FrameXml
    {
        /// <summary>
        /// Holds no state; every helper is static.
        /// </summary>
        public FrameXml()
        {
            ;
        }

        /// <summary>
        /// Creates the element under Node through DhXml and sets its text content.
        /// </summary>
        internal static XmlElement XmlCreateElement(System.Xml.XmlNode Node, string Naam, string InnerText)
        {
            System.Xml.XmlElement e = DhXml.XmlCreateElement(Node, Naam);
            e.InnerText = InnerText;
            return e;
        }

        internal static void XmlWriteInstantie(System.Xml.XmlNode ParentNode, DhInstantie Instantie)
        {
            if (Instantie != null)
            {
                // Writes an Instantie element with a BronVerwijzing attribute, one Deelobject
                // child per part carrying its ObjectId, and a WUID attribute. XmlReadInstantie
                // reads this layout back.
                System.Xml.XmlElement nodeInstantie = DhXml.XmlCreateElement(ParentNode, "Instantie");
                DhXml.XmlWriteAttribute(nodeInstantie, "BronVerwijzing", Instantie.BronVerwijzing);
                DhDbObjectenLijst Deelobjecten = Instantie.GeefDeelObjecten();
                for (int i = 0; i < Deelobjecten.Count; i++)
                {
                    System.Xml.XmlElement nodeDeelobject = DhXml.XmlCreateElement(nodeInstantie, "Deelobject");
                    DhXml.XmlWriteAttribute(nodeDeelobject, "ObjectId", Deelobjecten[i].ObjectId);
                }
                DhXml.XmlWriteAttribute(nodeInstantie,"WUID", Instantie.WriteWuidString());
            }
        }

        internal static void XmlWriteInstantieCompleet(System.Xml.XmlNode ParentNode, DhInstantie Instantie)
        {
            if (Instantie != null)
            {
                System.Xml.XmlElement nodeInstantieCompleet = DhXml.XmlCreateElement(ParentNode, "InstantieCompleet");
                // The outer Instantie element receives the real Instantie element as its first
                // child, followed by Eigenschappen. XmlReadInstantieCompleet depends on that order
                // when it reads child.FirstChild.
                System.Xml.XmlElement nodeInstantie = DhXml.XmlCreateElement(nodeInstantieCompleet, "Instantie");
                XmlWriteInstantie(nodeInstantie, Instantie);
                System.Xml.XmlElement nodeEigenschappen = DhXml.XmlCreateElement(nodeInstantie, "Eigenschappen");
                foreach (DhItem item in Instantie.GeefOnafhankelijkeItems())
                {
                    // Only property items are written, each as an Eigenschap element holding an
                    // ObjectId and a value.
                    if (item is DhItemEigenschap)
                    {
                            FrameXml.XmlWrite(nodeEigenschappen, item, "Eigenschap");
                    }
                }
            }
        }

        internal static DhInstantie XmlReadInstantieCompleet(System.Xml.XmlNode ParentNode)
        {
            // This empty DhInstantieDefinitie is returned when no child is named instantie, in any
            // letter case. When several such children exist, the last one read wins.
            DhInstantie result = new DhInstantieDefinitie();
            System.Xml.XmlNodeList children = ParentNode.ChildNodes;
            for (int i = 0; i < children.Count; i++)
            {
                System.Xml.XmlNode child = children[i];
                if (child.Name.ToLower() == "instantie")
                {
                    // The first child is the Instantie element that XmlWriteInstantie wrote.
                    result = XmlReadInstantie(child.FirstChild);
                    // The instantie element is expected to contain an Eigenschappen child, because
                    // its ChildNodes are read directly.
                    System.Xml.XmlNode nodeEigenschappen = child.SelectSingleNode("Eigenschappen");
                    for (int j = 0; j < nodeEigenschappen.ChildNodes.Count; j++)
                    {
						var itemId = DhXml.XmlReadGuid(nodeEigenschappen.ChildNodes[j], "ObjectId", "Eigenschap");
						object itemWaarde = DhXml.XmlReadObject(nodeEigenschappen.ChildNodes[j], "Waarde", "WaardeType", "Eigenschap");

                        // The read instance must be a DhDbObject. Stored properties whose lookup
                        // gives null are skipped.
                        DhItem i1 = ((DhDbObject)result).Items[itemId];
                        if (i1 != null)
                        {
                            i1.Waarde = itemWaarde;
                        }
                    }
                    // Runs once, after every stored value has been set on the instance.
                    DhKozijnExtensions.WaardeDoorgeven(result);
                }
            }
            return result;
        }

        internal static List<DhInstantie> XmlReadInstanties(XmlNode node)
        {
            var result = new List<DhInstantie>();
            // Only direct children named exactly "Instantie" are read. This match is
            // case-sensitive, unlike the lower-cased name checks elsewhere in this class.
            var instantiesNodes = node
                .ChildNodes
                .OfType<XmlNode>()
                .Where(c => c.Name == "Instantie")
                .ToList();

            foreach (XmlNode instantieNode in instantiesNodes)
            {
                DhInstantie instantie = XmlReadInstantie(instantieNode);
                result.Add(instantie);
            }

            return result;
        }

        internal static DhInstantie XmlReadInstantie(System.Xml.XmlNode node)
        {
            if (node != null)
            {
                var bronItem = DhXml.XmlReadGuid(node, "BronVerwijzing", "Instantie");

                var deelobjectenLijst = new DhBasisGuidLijst();
                // Every child node is read as a Deelobject, so the element is expected to hold
                // only the Deelobject children that XmlWriteInstantie writes.
                foreach (object child in node.ChildNodes)
                {
                    var deelobjectGuid = DhXml.XmlReadGuid((System.Xml.XmlNode)child, "ObjectId", "Deelobject");
                    deelobjectenLijst.Add(deelobjectGuid);
                }

                string wuid = string.Empty;
                // WUID is optional. Data without the attribute, or with an empty value, takes the
                // InstantieManager path.
                if (DhXml.XmlExistsAttribute(node, "WUID"))
                {
                    wuid = DhXml.XmlReadString(node, "WUID", "Instantie");
                }
                DhInstantie instantie;
                if (!string.IsNullOrEmpty(wuid))
                {
                    // The stored WUID string goes to the current session's model, which supplies
                    // the instance through the out parameter.
                    DhKozijnSessieFactory.Huidig().KozijnModel.VoegWuidStringToe(wuid, out instantie);
                }
                else
                {
                    // Builds the instance from the source reference and the part ids against the
                    // session model, passing null or empty values for the remaining arguments.
                    instantie = InstantieManager.MaakInstantie(Zoektocht.Model, bronItem, deelobjectenLijst, DhKozijnSessieFactory.Huidig().KozijnModel, (List<DOSel>)null, (DhObject.DhInstantie)null, new Guid?(), new Guid?());
                }

                return instantie;
            }
            else
            {
                // A null node gives null rather than an exception.
                return null;
            }
        }

        internal static DhGe2DElement XmlRead2DElement(System.Xml.XmlNode ParentNode, string Member)
        {
            if (ParentNode == null)
            {
                return null;
            }
            System.Xml.XmlNode node = ParentNode.SelectSingleNode(Member);
            if (node == null)
            {
                return null;
            }
            return XmlRead2DElement(node);
        }

        internal static DhGe2DElement XmlRead2DElement(System.Xml.XmlNode Node)
        {
            // Expects the layout that XmlWrite(DhGe2DElement) produces: the element's first child,
            // DhKozijn2DElement, holds Oppervlak and SchaalSet, and each of these is read from its
            // own first child.
            System.Xml.XmlNode node2D = Node.FirstChild;
            System.Xml.XmlNode nodeOppervlak = node2D.SelectSingleNode("Oppervlak");
            DhGeOppervlak Oppervlak = new DhGeOppervlak();
            Oppervlak.XmlRead(nodeOppervlak.FirstChild);
            System.Xml.XmlNode nodeSchaalSet = node2D.SelectSingleNode("SchaalSet");
            DhGeSchaalSet SchaalSet = new DhGeSchaalSet();
            SchaalSet.XmlRead(nodeSchaalSet.FirstChild);
            return new DhGeometrie.DhGe2DElement(Oppervlak, SchaalSet);
        }

        internal static DhBereik XmlReadBereik(System.Xml.XmlNode ParentNode, string Member)
        {
            if (ParentNode == null)
            {
                return null;
            }
            System.Xml.XmlNode node = ParentNode.SelectSingleNode(Member);
            if (node == null)
            {
                return null;
            }
            // Reading starts at the first child of the named element, not at the element itself.
            DhBereik result = new DhBereik();
            result.XmlRead(node.FirstChild);
            return result;
        }

        internal static DhGePolygoon XmlReadPolygoon(System.Xml.XmlNode ParentNode, string Member)
        {
            if (ParentNode == null)
            {
                return null;
            }
            System.Xml.XmlNode node = ParentNode.SelectSingleNode(Member);
            if (node == null)
            {
                return null;
            }
            DhGePolygoon result = new DhGePolygoon();
            result.XmlRead(node.FirstChild);
            return result;
        }

        internal static DhGePunt XmlReadPunt(System.Xml.XmlNode ParentNode, string Member)
        {
            if (ParentNode == null)
            {
                return null;
            }
            System.Xml.XmlNode node = ParentNode.SelectSingleNode(Member);
            if (node == null)
            {
                return null;
            }
            DhGePunt result = new DhGePunt();
            result.XmlRead(node.FirstChild);
            return result;
        }

        internal static DhGeSegment XmlReadSegment(System.Xml.XmlNode ParentNode, string Member)
        {
            if (ParentNode == null)
            {
                return null;
            }
            System.Xml.XmlNode node = ParentNode.SelectSingleNode(Member);
            if (node == null)
            {
                return null;
            }
            // The segment's concrete type comes from the class name of the stored first child,
            // created through DhRegistratie. The stored class must be a DhGeSegment, because the
            // as-cast gives null for anything else and the next call would then fail.
            DhGeSegment result = DhRegistratie.Maak(DhXml.XmlGetClassName(node.FirstChild)) as DhGeSegment;
            result.XmlRead(node.FirstChild);
            return result;
        }

        internal static Size XmlReadSize(System.Xml.XmlNode ParentNode, string Member)
        {
            int w = 0;
            int h = 0;
            // Missing data gives a 0 by 0 size rather than null, because Size is a value type.
            if (ParentNode == null)
            {
                return new Size(0, 0);
            }
            System.Xml.XmlNode node = ParentNode.SelectSingleNode(Member);
            if (node == null)
            {
                return new Size(0, 0);
            }
            // Reads the Breedte and Hoogte values that XmlWrite(Size) writes.
            w = DhXml.XmlReadInt(node, "Breedte", "");
            h = DhXml.XmlReadInt(node, "Hoogte", "");
            return new Size(w, h);
        }

        internal static DhGeTransformatie XmlReadTransformatie(System.Xml.XmlNode ParentNode, string Member)
        {
            if (ParentNode == null)
            {
                return null;
            }
            System.Xml.XmlNode node = ParentNode.SelectSingleNode(Member);
            if (node == null)
            {
                return null;
            }
            DhGeTransformatie result = new DhGeTransformatie();
            result.XmlRead(node.FirstChild);
            return result;
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhGeSegment Segment, string Name)
        {
            if (Segment != null)
            {
                // A null segment writes no element, so the matching reader later returns null for
                // that member.
                System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
                Segment.XmlWrite(node);
            }
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhGePolygoon Polygoon, string Name)
        {
            if (Polygoon != null)
            {
                System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
                Polygoon.XmlWrite(node);
            }
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhGePolylijn Polylijn, string Name)
        {
            if (Polylijn != null)
            {
                System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
                Polylijn.XmlWrite(node);
            }
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhGePunt Punt, string Name)
        {
            if (Punt != null)
            {
                System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
                Punt.XmlWrite(node);
            }
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhGeTransformatie Transformatie, string Name)
        {
            if (Transformatie != null)
            {
                System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
                Transformatie.XmlWrite(node);
            }
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhGe2DElement Element, string Name)
        {
            if (Element != null)
            {
                System.Xml.XmlElement nodeElement = DhXml.XmlCreateElement(ParentNode, Name);
                // The wrapper name is fixed; XmlRead2DElement reads this node as the first child
                // of the named element.
                System.Xml.XmlElement node2D = DhXml.XmlCreateElement(nodeElement, "DhKozijn2DElement");
                System.Xml.XmlElement nodeOppervlak = DhXml.XmlCreateElement(node2D, "Oppervlak");
                Element.Oppervlak.XmlWrite(nodeOppervlak);
                System.Xml.XmlElement nodeSchaalSet = DhXml.XmlCreateElement(node2D, "SchaalSet");
                Element.SchaalSet.XmlWrite(nodeSchaalSet);
            }
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhBereik bereik, string Name)
        {
            if (bereik != null)
            {
                System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
                bereik.XmlWrite(node);
            }
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, Size Afmeting, string Name)
        {
            // Always writes, since a Size cannot be null; for example, 800 by 600 stores Breedte
            // 800 and Hoogte 600.
            System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
            DhXml.XmlWriteAttribute(node, "Breedte", Afmeting.Width);
            DhXml.XmlWriteAttribute(node, "Hoogte", Afmeting.Height);
        }

        internal static void XmlWrite(System.Xml.XmlNode ParentNode, DhItem item, string Name)
        {
            // Written as an ObjectId plus a value and its value type, the shape that
            // XmlReadInstantieCompleet reads back for each Eigenschap.
            XmlElement eItem = DhXml.XmlCreateElement(ParentNode, Name);
            DhXml.XmlWriteAttribute(eItem, "ObjectId", item.ObjectId);
            DhXml.XmlWriteObject(eItem, "Waarde", "WaardeType", item.Waarde);
        }

        /// <summary>
        /// Accepts three stored forms under the named node. The first is a child element named
        /// klassenaam holding a Blob. The second is a Base64 Blob attribute on the node itself.
        /// With neither, the object reads itself from ParentNode, not from the named node. Returns
        /// whether the named node was found.
        /// </summary>
        private static bool XmlReadObject(DhGeObject obj, XmlNode ParentNode, string nodename, string klassenaam)
        {
            if (ParentNode == null)
            {
                return false;
            }

            XmlNode node = ParentNode.SelectSingleNode(nodename);
            if (node != null)
            {
                if (node.SelectSingleNode(klassenaam) != null)
                {
                    // Once a klassenaam child exists, the first child cannot be null, so the
                    // method still returns true.
                    node = node.FirstChild;
                    byte[] b = DhXml.XmlReadBytes(node, "Blob", klassenaam);
                    obj.Blob2Geo(b);
                }
                else
                {
                    XmlAttribute attrib = node.Attributes["Blob"];
                    if (attrib != null)
                    {
                        byte[] b = System.Convert.FromBase64String(attrib.Value);
                        obj.Blob2Geo(b);
                    }
                    else
                    {
                        obj.XmlRead(ParentNode);
                    }
                }
            }
            return node != null;
        }

        private static void XmlWriteGeometrieObject(System.Xml.XmlNode ParentNode, DhGeObject Obj, string Name)
        {
            if (Obj != null)
            {
                System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, Name);
                // The Blob comes from Geo2Blob; XmlReadObject's attribute branch decodes such an
                // attribute with Convert.FromBase64String.
                DhXml.XmlWriteAttribute(node, "Blob", Obj.Geo2Blob());
            }
        }

        private static void XmlWriteGeometrieObject(System.Xml.XmlNode ParentNode, DhGeObject geo)
        {
            if (geo != null)
            {
                // The element is named after the object's full type name, including its namespace.
                XmlWriteGeometrieObject(ParentNode, geo, geo.GetType().FullName);
            }
        }

        private static void XmlReadInstantieCompleetIntern(System.Xml.XmlNode ParentNode)
        {
            // Walks nested OpbouwItem elements recursively, matching names in any letter case, and
            // reads each InstantieCompleet it meets. The results are not collected, so the effect
            // lies in what the reading does, such as handing stored WUID strings to the session
            // model.
            for (int i = 0; i < ParentNode.ChildNodes.Count; i++)
            {
                if (ParentNode.ChildNodes[i].Name.ToLower() == "opbouwitem")
                {
                    XmlReadInstantieCompleetIntern(ParentNode.ChildNodes[i]);
                }
                if (ParentNode.ChildNodes[i].Name.ToLower() == "instantiecompleet")
                {
                    XmlReadInstantieCompleet(ParentNode.ChildNodes[i]);
                }
            }
        }

        private static void XmlWriteInstantieOpbouwItem(System.Xml.XmlNode ParentNode, DhItemOpbouw opbouwItem)
        {
            if (opbouwItem != null)
            {
                // Writes an OpbouwItem element holding the item's own XML and, when the item has
                // relations, an InstantieCompleet for the related instance.
                System.Xml.XmlElement nodeInstantieOpbouw = DhXml.XmlCreateElement(ParentNode, "OpbouwItem");
                opbouwItem.XmlWrite(nodeInstantieOpbouw);
                if (opbouwItem.Relatie != null && opbouwItem.Relatie.Count > 0)
                {
                    // Only the first related instance is written, looked up in the current
                    // session's model.
                    XmlWriteInstantieCompleet(nodeInstantieOpbouw, DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(opbouwItem.Relatie[0]));
                }
            }
        }
    }
}
