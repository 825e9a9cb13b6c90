/*
 * Reads a panel layout area back from XML text stored on an instance and normalises its outline so
 * that it starts at its leftmost, lowest point and runs in positive direction. It also replaces
 * panel-support links on a flat-roof layout with newly created supports where the linked instance
 * has no mounting frame. LeesPanelenLocatie calls MakeBottomLeftPointStartPoint, and the XML it
 * parses has the root element that SchrijfPanelenLocatie writes.
 */
using System;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalreLin;

namespace DhDaken
{
    public partial class DhZonnePanelen
    {
        /// <summary>
        /// Returns null for a null instance, or when neither location property holds text that
        /// parses into a surface.
        /// </summary>
        public static DhGeOppervlak LeesPanelenLocatie(DhInstantie bronInstantie)
        {
            if (bronInstantie == null)
                return null;

            DhGeOppervlak returnValue = null;
            // PartGridLocation holds only an outer polygon, so it is read as a DhGePolygoon and
            // wrapped in a surface without holes.
            if (bronInstantie.Items[Property.PartGridLocation] != null)
            {
                try
                {
                    string oppervlak = bronInstantie.GeefEigenschapWaarde(Property.PartGridLocation, (string)null);
                    // Only text beginning with "<DhGeOppervlak" in any letter case is parsed. Any
                    // exception while parsing is caught, so a malformed value leaves returnValue
                    // as it was.
                    if (oppervlak != null && oppervlak.StartsWith("<DhGeOppervlak", StringComparison.InvariantCultureIgnoreCase))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(oppervlak);
                        var outlineEl = DhXml.XmlGetElement(doc.FirstChild);
                        DhGePolygoon polygon = new DhGePolygoon();
                        polygon.XmlRead(outlineEl.FirstChild);
                        returnValue = new DhGeOppervlak(polygon);
                    }
                }
                catch (Exception)
                {
                }

            }
            // PartPanelLayoutGridPolygon holds the full surface including holes. It is read
            // second, so when both properties parse, this result replaces the outline-only one.
            if (bronInstantie.Items[Property.PartPanelLayoutGridPolygon] != null)
            {
                try
                {
                    string oppervlak = bronInstantie.GeefEigenschapWaarde(Property.PartPanelLayoutGridPolygon, (string)null);
                    if (oppervlak != null && oppervlak.StartsWith("<DhGeOppervlak", StringComparison.InvariantCultureIgnoreCase))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(oppervlak);
                        var outlineEl = DhXml.XmlGetElement(doc.FirstChild);
                        DhGeOppervlak polygon = new DhGeOppervlak();
                        polygon.XmlRead(outlineEl.FirstChild);
                        returnValue = new DhGeOppervlak(polygon);
                    }
                }
                catch (Exception)
                {
                }
            }
            if (returnValue != null)
            {
                // The start point is moved first; the outline is then reversed when Tekenrichting
                // reports a negative direction.
                returnValue.Buitenkant = MakeBottomLeftPointStartPoint(returnValue.Buitenkant);

                // Correct orientation
                if (returnValue.Buitenkant.Tekenrichting() < 0)
                    returnValue.Buitenkant.DraaiOm();
            }
            return returnValue;
        }

        /// <summary>
        /// Schuift de posities van de start van de polygon naar de puntenlijst
        /// De meest linkerpositie als eerste punt.
        /// Ingangspolygon moet in de juiste richting staan.
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static DhGePolygoon MakeBottomLeftPointStartPoint(DhGePolygoon polygon)
        {
            // Picks the point with the smallest x, and the smallest y among ties. For points
            // (4000,0), (4000,6000), (0,6000), (0,0), x = 0 ties between (0,6000) and (0,0), so
            // (0,0) at index 3 wins. With a repeated closing point, IndexOf returns its first
            // occurrence.
            var indx = polygon.PolylijnPunten.IndexOf(polygon.PolylijnPunten.OrderBy(p => p.x).ThenBy(p => p.y).First());

            var herschikt = new DhGePolylijn();

            // Rotates the segment list so the segment at the found index comes first; in the
            // example the order becomes 3, 0, 1, 2.
            foreach (var item in polygon.Segmenten.Skip(indx).Concat(polygon.Segmenten.Take(indx)))
            {
                herschikt.Add(item);
            }
            return new DhGePolygoon(herschikt);
        }

        public static double StandaardHoekPaneelOpPlatDak
        {
            get
            {
                return 20.0;
            }
        }

        public static void PlaatsFrameOnderPaneelVoorPlatDak(DhInstantie PVLayout, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // Returns when the layout has no PartPanelSupport item, or when its value is not a
            // relation.
            DhRelatie pvPanelCollection = PVLayout.GeefOpbouwItems()[StructureItem.PartPanelSupport]?.Waarde as DhRelatie;
            if (pvPanelCollection == null)
                return;

            for (int i = 0; i < pvPanelCollection.Count; i++)
            {
                // Entries that do not resolve to an instance in the layout's model are skipped.
                DhInstantie pvPanelInst = PVLayout.Model[pvPanelCollection[i]] as DhInstantie;
                if (pvPanelInst == null)
                    continue;
                // pak de frame
                if (pvPanelInst.GeefDeelObjectIds().Contains(GalreLin.ODOPB.Montageframe))
                    continue;

                // A new support is created for each entry that lacks a frame. If creation returns
                // null, the existing link stays unchanged.
                DhInstantie instPanelSupport = GalreLin.DhInstanceCreator.InstantiateFlatroofSolarpanelSupport(buildingModel, searchModel);
                if (instPanelSupport != null)
                {
                    // The old entry is unlinked from the PartPanelSupport item of the layout, and
                    // the new support is linked under the same item.
                    buildingModel.OntkoppelInstantie(pvPanelInst.ObjectId, StructureItem.PartPanelSupport, PVLayout.ObjectId);
                    buildingModel.KoppelInstantie(instPanelSupport.ObjectId, StructureItem.PartPanelSupport, PVLayout.ObjectId);
                }
            }
        }
    }
}
