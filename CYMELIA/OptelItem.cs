/*
 * Converts groups of measurements to and from one XML string. SerializeNaarXML writes a single
 * "meting" root holding the shared settings, then one "geometrie" element per geometry group and
 * one "lokatie" element per location group, each with its "meetwaarde" children.
 * DeserializeGeometrieEnPositieVanXML reads that layout back as a tuple of the geometry and
 * location sequences. On reading, it copies the root settings into every group. Where a meetwaarde
 * has no TeMetenWaarde element, CorrigeerTeMetenWaardes derives the per-measurement kinds from the
 * group kind, the item count and the content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;

namespace CYMELIA
{
    /// <summary>
    /// One group of measurements with its summed value, area, file name and the settings shared by
    /// the whole meting. The order of Items matters because CorrigeerTeMetenWaardes looks at
    /// positions 0, 1 and 2.
    /// </summary>
    public class OptelItem
    {
        public List<DhMeetwaarde> Items { get; set; }
        public double Waarde { get; set; }
        public double Oppervlakte { get; set; }
        public string Bestandsnaam { get; set; }
        public string Eigenschap { get; set; }
        public DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }
        public DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType TeMetenWaardeType { get; set; }
        public int SchaalFactor { get; set; }

        public OptelItem()
        {
        }

        public OptelItem(List<DhMeetwaarde> items, double waarde, double oppervlakte, string bestandsnaam, string eigenschap,
            int schaalFactor, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType teMetenWaardeType)
        {
            Items = items;
            Waarde = waarde;
            Oppervlakte = oppervlakte;
            Bestandsnaam = bestandsnaam;
            Eigenschap = eigenschap;
            SchaalFactor = schaalFactor;
            TeMetenWaarde = teMetenWaarde;
            TeMetenWaardeType = teMetenWaardeType;
        }
    }

    public class OptelItemSerializer
    {
        /// <summary>
        /// Each sequence may be null, which writes no elements for that group. Enum values are
        /// written by name, and Enum.Parse reads those names back when deserializing.
        /// </summary>
        public static string SerializeNaarXML(
            IEnumerable<OptelItem> optelItemsGeometrie, 
            IEnumerable<OptelItem> optelItemslokatie,
            string eigenschap,
            int schaalFactor,
            DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde,
            DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType teMetenWaardeType)
        {
            var doc = new XmlDocument();
            // The helper closes over doc so every element it makes belongs to that document.
            // XmlDocument refuses to append nodes created by a different document.
            System.Func<string, string, XmlNode> nodeWithTextContent = (string name, string content) =>
            {
                var newElement = doc.CreateElement(name);
                newElement.InnerText = content;
                return newElement;
            };

            var metingNode = doc.CreateElement("meting");

            // The root versie is always written as "0". The reader never reads it; only the
            // per-meetwaarde versie is parsed.
            metingNode.AppendChild(nodeWithTextContent("versie", "0"));
            metingNode.AppendChild(nodeWithTextContent("eigenschap", eigenschap));
            metingNode.AppendChild(nodeWithTextContent("schaalFactor", schaalFactor.ToString()));
            metingNode.AppendChild(nodeWithTextContent("teMetenWaarde", teMetenWaarde.ToString()));
            metingNode.AppendChild(nodeWithTextContent("teMetenWaardeType", teMetenWaardeType.ToString()));

            SerializeOptelItemsNaarXML(doc, metingNode, "geometrie", optelItemsGeometrie, nodeWithTextContent);
            SerializeOptelItemsNaarXML(doc, metingNode, "lokatie", optelItemslokatie, nodeWithTextContent);

            // The root is attached only after all children are built. An XmlDocument allows just
            // one document element.
            doc.AppendChild(metingNode);
            return doc.OuterXml;
        }

        /// <summary>
        /// Appends one element named elementNaam per group directly under metingNode, in the order
        /// of the sequence.
        /// </summary>
        private static void SerializeOptelItemsNaarXML(
            XmlDocument doc, 
            XmlElement metingNode,
            string elementNaam,
            IEnumerable<OptelItem> optelItemsGeometrie,
            System.Func<string, string, XmlNode> nodeWithTextContent)
        {
            // A null sequence adds nothing. The reader then finds no elements of this name and
            // returns an empty list for it.
            if (optelItemsGeometrie == null)
            {
                return;
            }
            foreach (var optelItem in optelItemsGeometrie)
            {
                var optelItemNode = doc.CreateElement(elementNaam);

                // Doubles are formatted with the current culture, and double.Parse reads them with
                // the current culture. Reading them back therefore depends on the same culture
                // settings.
                optelItemNode.AppendChild(nodeWithTextContent("waarde", optelItem.Waarde.ToString()));
                optelItemNode.AppendChild(nodeWithTextContent("oppervlakte", optelItem.Oppervlakte.ToString()));
                optelItemNode.AppendChild(nodeWithTextContent("bestandsnaam", optelItem.Bestandsnaam));

                // Items must not be null here. Each group must carry a list, even an empty one.
                foreach (var item in optelItem.Items)
                {
                    var meetwaardeNode = doc.CreateElement("meetwaarde");

                    meetwaardeNode.AppendChild(nodeWithTextContent("versie", item.Versie.ToString()));
                    meetwaardeNode.AppendChild(nodeWithTextContent("waardeAlsDouble", item.GemetenWaardeAlsDouble.ToString()));
                    meetwaardeNode.AppendChild(nodeWithTextContent("waardeAlsString", item.GemetenWaardeAlsString));

                    var inhoudNode = doc.CreateElement("inhoud");

                    // A null Inhoud leaves an empty inhoud element. The reader sees no descendants
                    // and keeps a new DhGeInhoud, so null comes back as an empty object rather
                    // than null.
                    if (item.Inhoud != null)
                    {
                        item.Inhoud.XmlWrite(inhoudNode);
                    }

                    meetwaardeNode.AppendChild(inhoudNode);

                    // Each PAID becomes its own "paid" element, in list order. The reader collects
                    // these back into a list in the same order.
                    foreach (var paid in item.PAIDs)
                    {
                        meetwaardeNode.AppendChild(nodeWithTextContent("paid", paid));
                    }

                    meetwaardeNode.AppendChild(nodeWithTextContent("TeMetenWaarde", item.TeMetenWaarde.ToString()));

                    optelItemNode.AppendChild(meetwaardeNode);
                }

                metingNode.AppendChild(optelItemNode);
            }
        }

        /// <summary>
        /// Returns two empty sequences when the string is null, empty or not well-formed XML. Once
        /// parsing succeeds, a missing required element, a bad number or an unknown enum name
        /// throws instead.
        /// </summary>
        public static Tuple<IEnumerable<OptelItem>, IEnumerable<OptelItem>> DeserializeGeometrieEnPositieVanXML(string xml)
        {
            // default parsing om non-nullable list als return te geven
            var defaultOptelItemsWithError = Tuple.Create(new OptelItem[] { }.AsEnumerable(), new OptelItem[] { }.AsEnumerable());

            if (string.IsNullOrEmpty(xml))
            {
                return defaultOptelItemsWithError;
            }

            XDocument xdoc;

            // validate en lees met ongeldige xml is de rest van de functie overbodig. Laat dus direct returnen als input bad is
            // om fatal errors te voorkomen
            try
            {
                xdoc = XDocument.Parse(xml);
            }
            catch
            {
                // Any parse exception is swallowed here, so callers cannot tell invalid XML apart
                // from an empty input.
                return defaultOptelItemsWithError;
            }

            var metingNode = xdoc.Element("meting");

            var eigenschap = metingNode.Element("eigenschap").Value;
            var schaalFactor = int.Parse(metingNode.Element("schaalFactor").Value);
            var teMetenWaarde = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde)(System.Enum.Parse(typeof(DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde), metingNode.Element("teMetenWaarde").Value));
            var teMetenWaardeType = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType)(System.Enum.Parse(typeof(DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType), metingNode.Element("teMetenWaardeType").Value));

            var optelItemsGeometrie = DeserializeOptelItemsVanXML(xdoc, "geometrie", eigenschap, schaalFactor, teMetenWaarde, teMetenWaardeType);
            // Location groups ignore the root enums and always get DhLocatie and DhGetal as their
            // group kind and type.
            var optelItemslokatie = DeserializeOptelItemsVanXML(xdoc, "lokatie", eigenschap, schaalFactor, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhLocatie, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.DhGetal);

            return Tuple.Create(optelItemsGeometrie, optelItemslokatie);
        }

        private static IEnumerable<OptelItem> DeserializeOptelItemsVanXML(
            XDocument xdoc,
            string elementNaam,
            string eigenschap,
            int schaalFactor,
            DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde, 
            DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType teMetenWaardeType
            )
        {
            // Descendants matches the name anywhere in the tree. ToList runs every lambda right
            // away, so the conversion below happens once, while reading.
            return xdoc.Descendants(elementNaam).Select(item =>
            {
                var waarde = double.Parse(item.Element("waarde").Value);
                var oppervlakte = 0.0;
                // The oppervlakte element is optional and defaults to 0.0. The other group
                // elements are required.
                if (item.Element("oppervlakte") != null)
                {
                    oppervlakte = double.Parse(item.Element("oppervlakte").Value);
                }

                var bestandsnaam = item.Element("bestandsnaam").Value;

                // The inner lambda captures this flag and sets it when any meetwaarde lacks
                // TeMetenWaarde. The inner ToList runs before the constructor call, so the flag is
                // final by the time it is checked below.
                var conversieNodig = false;

                var optelItem = new OptelItem(
                    item.Descendants("meetwaarde").Select(meetwaarde =>
                    {
                        var inhoud = new DhGeInhoud();

                        // Only the first element under inhoud is loaded, as the root of a separate
                        // XmlDocument, and handed to DhGeInhoud.XmlRead.
                        if (meetwaarde.Element("inhoud").Descendants().Any())
                        {
                            var inhoudDoc = new XmlDocument();
                            using (var reader = meetwaarde.Element("inhoud").Descendants().First().CreateReader())
                            {
                                inhoudDoc.Load(reader);
                            }

                            inhoud.XmlRead(inhoudDoc);
                        }

                        // converteer naar lijst
                        var paids = meetwaarde.Descendants("paid").Select(paid => paid.Value).ToList();

                        // A meetwaarde without a versie element is read as version 1.
                        var versie = 1;
                        if (meetwaarde.Element("versie") != null)
                        {
                            // default versie = 1, anders de versie uit het bestand
                            versie = int.Parse(meetwaarde.Element("versie").Value);
                        }

                        // TeMetenWaarde starts as the group value passed in: the root enum for
                        // geometry, DhLocatie for location. It is replaced below when the element
                        // exists.
                        var resultItem = new DhMeetwaarde
                        {
                            Versie = versie,
                            GemetenWaardeAlsDouble = double.Parse(meetwaarde.Element("waardeAlsDouble").Value),
                            GemetenWaardeAlsString = meetwaarde.Element("waardeAlsString").Value,
                            Inhoud = inhoud,
                            PAIDs = paids,
                            TeMetenWaarde = teMetenWaarde
                        };

                        var teMetenWaardeElement = meetwaarde.Element("TeMetenWaarde");
                        if (teMetenWaardeElement == null)
                        {                           
                            conversieNodig = true; ;
                        }
                        else
                        {
                            resultItem.TeMetenWaarde = (DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde)System.Enum.Parse(typeof(DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde), teMetenWaardeElement.Value);
                        }


                        return resultItem;
                    }).ToList(), waarde, oppervlakte, bestandsnaam, eigenschap, schaalFactor, teMetenWaarde, teMetenWaardeType);

                // <summary>
                // Oude logica gebruikte deze enums niet maar sloot ze uit een aantal andere velden. Op metingen van voor versie 0 kunnen we de nieuwe logica niet
                // toepassen dus moeten we een garatie geven dat de instellingen daaruit gehaald kunnen worden.
                // Vandaar de conversiecode hieronder
                // </summary>
                if (conversieNodig)
                {
                    CorrigeerTeMetenWaardes(optelItem);
                }

                return optelItem;
            }).ToList();
        }

        /// <summary>
        /// Splits a combined group kind into per-measurement kinds, based on the group kind and the
        /// item count. Groups of any other kind or count are left unchanged.
        /// </summary>
        private static void CorrigeerTeMetenWaardes(OptelItem optelItem)
        {
            // Example: for GeometrieEnPositie with two items whose second item has no 2.5D models,
            // item 0 becomes GeometrieMetPositie and item 1 keeps the group value. If the second
            // item does have models, both items become GeometrieMetOriëntatie.
            if (optelItem.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieEnPositie && optelItem.Items.Count == 2)
            {
                if (optelItem.Items[1].Inhoud == null || optelItem.Items[1].Inhoud.Container.Model2D5.Count == 0)
                {
                    optelItem.Items[0].TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieMetPositie;
                }
                else
                {
                    foreach (var meetWaarde in optelItem.Items)
                    {
                        meetWaarde.TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieMetOriëntatie;
                    }
                }
            }
            else if (optelItem.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieEnOriëntatie)
            {
                // With three items, the first two become GeometrieMetOriëntatie and the third
                // keeps the group value. With two items, only the first is changed.
                if (optelItem.Items.Count == 3)
                {
                    optelItem.Items[0].TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieMetOriëntatie;
                    optelItem.Items[1].TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieMetOriëntatie;
                }
                else if (optelItem.Items.Count == 2)
                {
                    optelItem.Items[0].TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieMetOriëntatie;
                }
            }
        }
    }
}
