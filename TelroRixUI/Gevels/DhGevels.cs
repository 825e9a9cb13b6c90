/*
 * Writes a facade description to an XML file: a root "gevel" element with a name and version, a
 * "Punten" outline and a "Gaten" list of openings. MaakXml stores the path, grid and fill
 * placements in fields and builds a fresh document. The private writers read those fields, so they
 * work only after MaakXml has set them. Fills that lie inside another fill are left out, so only
 * the outer ones become holes.
 */
using System;
using System.Collections.Generic;
using TelroRix;
using System.IO;
using DhGeometrie;
using System.Globalization;
using System.Xml;

namespace TelroRixUI.Gevels
{
    class DhGevels
    {
        String m_Bestand;

        DhKozijnGrid m_Grid;

        List<DhKozijnVullingPlaatsing> m_Vullingen;

        XmlDocument m_doc;

        NumberFormatInfo m_NumberFI = new NumberFormatInfo { CurrencyDecimalSeparator = "." };

        public Boolean MaakXml(String Pad, DhKozijnGrid grid, List<DhKozijnVullingPlaatsing> vullingen)
        {
            // An empty path or a null grid returns false before anything is created or written.
            if (String.IsNullOrEmpty(Pad)) return false;
            if (grid == null) return false;

            m_Bestand = Pad;
            m_Grid = grid;
            m_Vullingen = vullingen;


            m_doc = new XmlDocument();
            XmlNode declarationNode = m_doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            m_doc.AppendChild(declarationNode);

            // The name attribute is the file name without its extension, so "voorgevel.xml" gives
            // Naam "voorgevel".
            XmlWiteGevelInfo(Path.GetFileNameWithoutExtension(Pad), "1");

            // The whole document is built in memory first and written to the path only here.
            m_doc.Save(m_Bestand);

            return true;
        }

        private void XmlWiteGevelInfo(String Naam, String Versie)
        {
            XmlNode gevelNode = m_doc.CreateElement("gevel");
            XmlAttribute a1 = m_doc.CreateAttribute("Naam");
            a1.Value = Naam;
            gevelNode.Attributes.Append(a1);

            XmlAttribute a2 = m_doc.CreateAttribute("Versie");
            a2.Value = Versie;
            gevelNode.Attributes.Append(a2);

            DhGePolygoon poly = m_Grid.Buitenkant;

            //Punten
            XmlNode puntenNode = m_doc.CreateElement("Punten");
            // The outline is not copied from the polygon; it is a rectangle at the origin sized by
            // the bounding box, with the first point repeated to close it. For example, Lengte
            // 3000 and Hoogte 2500 give (0,0), (0,2500), (3000,2500), (3000,0), (0,0).
            DhGeBoundingBox b = poly.BoundingBox;
            Double H = b.Hoogte;
            Double L = b.Lengte;
            XmlWritePunt(puntenNode, new DhGePunt(0, 0, 0));
            XmlWritePunt(puntenNode, new DhGePunt(0, H, 0));
            XmlWritePunt(puntenNode, new DhGePunt(L, H, 0));
            XmlWritePunt(puntenNode, new DhGePunt(L, 0, 0));
            XmlWritePunt(puntenNode, new DhGePunt(0, 0, 0));
            gevelNode.AppendChild(puntenNode);

            //Gaten
            XmlNode gatenNode = m_doc.CreateElement("Gaten");
            foreach (DhKozijnVullingPlaatsing item in m_Vullingen)
            {
                Boolean Sluiten = true;
                for (int i = 0;i<m_Vullingen.Count;i++)
                {
                    // ReferenceEquals keeps a fill from being tested against itself; one enclosing
                    // fill is enough to drop it.
                    if (!ReferenceEquals(item, m_Vullingen[i]) && item.Buitenkant.IsIngeslotenDoor(m_Vullingen[i].Buitenkant, true))
                    {
                        Sluiten = false;
                        break;
                    }
                }
                if (Sluiten)
                {
                    // Fixed placements are named "Vast: " plus their element's name, and other
                    // fills use their description.
                    DhKozijnVullingVastPlaatsing p = item as DhKozijnVullingVastPlaatsing;
                    if (p  != null)
                    {
                        String id = p.InbouwElement.Naam;
                        XmlWriteGat(gatenNode,"Vast: "+id, item);
                    }
                    else
                    {
                        XmlWriteGat(gatenNode, item.ToepassingOmschrijving, item);
                    }
                }
            }
            gevelNode.AppendChild(gatenNode);

            //gevel toevoegen
            m_doc.AppendChild(gevelNode);
        }

        private void XmlWritePunt(XmlNode ParentNode , DhGePunt punt)
        {
            XmlNode puntNode = m_doc.CreateElement("punt");
            XmlAttribute x = m_doc.CreateAttribute("x");
            // Only x and y are written; any z value is dropped.
            x.Value = punt.x.ToString(m_NumberFI);
            puntNode.Attributes.Append(x);

            XmlAttribute y = m_doc.CreateAttribute("y");
            y.Value = punt.y.ToString(m_NumberFI);
            puntNode.Attributes.Append(y);

            ParentNode.AppendChild(puntNode);
        }

        private void XmlWriteGat(XmlNode ParentNode, String Naam, DhKozijnVullingPlaatsing Vulling)
        {
            XmlNode gatNode = m_doc.CreateElement("gat");
            XmlAttribute n = m_doc.CreateAttribute("Naam");
            n.Value = Naam;
            gatNode.Attributes.Append(n);

            // Hole points are written in polyline order, straight from the fill's outline.
            foreach (DhGePunt item in Vulling.Buitenkant.PolylijnPunten)
            {
                XmlWritePunt(gatNode, item);
            }
            ParentNode.AppendChild(gatNode);
        }

    }

    


}
