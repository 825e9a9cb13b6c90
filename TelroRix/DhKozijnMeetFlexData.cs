/*
 * Builds an XML text that describes a frame: its brand and name, the hole polygon it is given, and
 * the daylight surface of each see-through filling large enough to count. Genereer builds the
 * document with the chaining Add extension and calls KozijnOnderdeel once for each part.
 * KozijnOnderdeel serialises a polygon through the geometry container and imports the result into
 * the same document. The brand and name come from the active session, not from the arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnMeetFlexData
    {

        public static string Genereer(DhGePolygoon gat, List<DhKozijnProfielKaderPlaatsing> profielen, List<DhKozijnVullingPlaatsing> vullingen)
        {
            // Brand and name are read from the active session's frame, so a session must be active
            // before this is called.
            DhKozijn kozijn = DhKozijnSessieFactory.ActieveKozijnSessie.Kozijn;
            String merk = kozijn.KozijnMerk;
            String naam = kozijn.Naam;

            XmlDocument doc = new XmlDocument();

            XmlNode n1 = doc.CreateElement("Kozijn")
                        .Add(doc.CreateElement("Merk").Add(doc.CreateTextNode(merk)))
                        .Add(doc.CreateElement("Omschrijving").Add(doc.CreateTextNode(naam)));

            doc.Add(n1);

            n1.Add(KozijnOnderdeel(doc, "Gat", gat));

            foreach (DhKozijnVullingPlaatsing vulling in vullingen)
            {
                // Each filling is classified by its placement type. Fixed placements are used
                // directly. DhKozijnVullingDraaiPlaatsing and
                // DhKozijnVullingRekkendeRechthoekPlaatsing are checked through their inner fixed
                // placement and skipped with continue when there is none.
                String type = "";
                DhKozijnVullingVastPlaatsing v = null;
                if (vulling is DhKozijnVullingVastPlaatsing)
                {
                    v = vulling as DhKozijnVullingVastPlaatsing;
                    type = v.InbouwElement.IsDoorzichtig ? "Vast glas" : "Paneel";
                }
                else if (vulling is DhKozijnVullingDraaiPlaatsing)
                {
                    v = vulling.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                    if (v == null)
                        continue;
                    type = v.InbouwElement.IsDoorzichtig ? "Raam" : "Paneel";
                }
                else if (vulling is DhKozijnVullingRekkendeRechthoekPlaatsing)
                {
                    type = "Deur";
                    v = vulling.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                    if (v == null)
                        continue;

                    // For a DhKozijnVullingRekkendeRechthoek, Soort decides the label: Raam gives
                    // "Raam" and any other Soort gives "Deur", with "Paneel" when the element is
                    // not see-through.
                    if ((vulling.Vulling as DhKozijnVullingRekkendeRechthoek).Soort == DhKozijnVullingDraaiSoortEnum.Raam)
                        type = v.InbouwElement.IsDoorzichtig ? "Raam" : "Paneel";
                    else
                        type = v.InbouwElement.IsDoorzichtig ? "Deur" : "Paneel";

                }

                // Only see-through elements whose 2D bounds exceed 40 in both length and height
                // are written: a 40 by 100 pane is skipped and a 41 by 100 pane is kept. Other
                // placement types leave v null and stop here.
                if (v != null && v.InbouwElement != null && v.InbouwElement.IsDoorzichtig && v.InbouwElement.Bounds2D.Lengte > 40 && v.InbouwElement.Bounds2D.Hoogte > 40)
                {
                    var p = v.GeefDaglichtOppervlak();
                    if (p.PolylijnPunten.Count > 0)
                    {
                        var p1 = p.PolylijnPunten[0];
                        // Shifts the daylight polygon along z by minus the z of its first point,
                        // so that point lands at z = 0. A first point at z 68 gives a shift of (0,
                        // 0, -68). An empty polygon is written unshifted.
                        DhGeTransformatie v1 = new DhGeTransformatie(new DhGePunt(0, 0, -p1.z));
                        p.Transformeer(v1);
                    }

                    n1.Add(KozijnOnderdeel(doc, type, p));
                }
            }

            return doc.InnerXml;
        }

        private static XmlNode KozijnOnderdeel(XmlDocument doc, string type, DhGePolygoon poly)
        {

            DhGe2DVormvasteDefinitie snede = new DhGe2DVormvasteDefinitie();
            snede.Elementen.Add(new DhGe2DElement(new DhGeOppervlak(poly)));

            DhGeInhoud container = new DhGeInhoud();
            container.Container.Snedes.Add(snede);

            // The container's XML string is parsed with ReadNode against doc, so the geometry node
            // belongs to this document; AppendChild throws for a node created by another document.
            XmlNode geometrie = doc.ReadNode(new XmlTextReader(new StringReader(container.XmlWriteString())));

            // Only Type and Geometrie get content; every other child element is written empty.
            return doc.CreateElement("Kozijnonderdeel")
                .Add(doc.CreateElement("Type").Add(doc.CreateTextNode(type)))
                .Add(doc.CreateElement("Omschrijving"))
                .Add(doc.CreateElement("Geometrie").Add(geometrie))
                .Add(doc.CreateElement("ZTA-waarde"))
                .Add(doc.CreateElement("U-waarde"))
                .Add(doc.CreateElement("VentCap"))
                .Add(doc.CreateElement("GeluidIso-h63"))
                .Add(doc.CreateElement("GeluidIso-h125"))
                .Add(doc.CreateElement("GeluidIso-h250"))
                .Add(doc.CreateElement("GeluidIso-h500"))
                .Add(doc.CreateElement("GeluidIso-h1000"))
                .Add(doc.CreateElement("GeluidIso-h2000"));


        }
    }
}
