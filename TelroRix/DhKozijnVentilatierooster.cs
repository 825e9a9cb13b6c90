/*
 * Wraps a window-frame instance and exposes values stored in its items, each looked up by a fixed
 * GUID key. The getters fall back to defaults when an item is absent or has no value. Setting
 * Lengte stores the value in its item and then calls Ververs. Writing to XML nests the base
 * content inside an element named after the class, and reading steps down two levels before
 * handing over to the base.
 */
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using System;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnVentilatierooster : DhKozijnBasisObject
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnVentilatierooster";
        private const int mKlasseVersie = 1;


        /// <summary>
        /// Any exception from XmlRead is discarded, so construction still completes when the
        /// expected child nodes are missing.
        /// </summary>
        public DhKozijnVentilatierooster(XmlNode parentNode)
        {
            XmlRead(parentNode);
        }

        public DhKozijnVentilatierooster(DhInstantie instantie) : base(instantie) {}
        internal DhKozijnVentilatierooster(DhInstantie instantie, DhInstantiesModel project) : base(instantie, project) { }

        private DhKozijnVentilatierooster(DhKozijnVentilatierooster bron, bool tijdelijk = false) : base(bron, tijdelijk) {}

        public double Capaciteit
        {
            get
            {
                DhItem item = Instantie.Items[new Guid("21e0638c-5e3c-415e-9f65-637930e15346")];
                if (item != null && item.Waarde != null)
                {
                    // If the text does not parse, TryParse sets waarde to 0, so an item holding
                    // "abc" yields 0.
                    double.TryParse(item.Waarde.ToString(), out double waarde);
                    return waarde;
                }
                else
                {
                    return 0;
                }
            }
        }

        public double Glasaftrek
        {
            get
            {
              // The default of 50 applies only when the item or its value is missing, because a
              // failed TryParse overwrites waarde with 0.
              double waarde = 50;
              DhItem item = Instantie.Items[new Guid("09759dcb-f44a-4b56-b8c9-facfe95987ef")];
              if (item != null && item.Waarde != null)
              {
                double.TryParse(item.Waarde.ToString(), out waarde);
              }
              return waarde;
            }
        }

      internal DhGeBoundingBox GlasaftrekPlaatsing
      {
        get
        {
          DhGeModelPlaatsing gaPlaatsing = GeefGlasaftrek();
          if (gaPlaatsing != null)
          {
            // The placement point and its global control points are gathered, transformed from the
            // section plane to global coordinates, and then enclosed in a bounding box.
            DhGePunten punten = new DhGePunten();
            DhGe2DObleroParametrischePlaatsing p2Dplm = gaPlaatsing as DhGe2DObleroParametrischePlaatsing;
            punten.Add(p2Dplm.Punt);
            punten.AddRange(p2Dplm.GlobaleControlePunten);
            punten = Geometrie.Snedes[Snedetype].SnedeVlak.TransformeerNaarGlobaal(punten);
            return new DhGeBoundingBox(punten);
          }
          return null;
        }
      }

        public double Lengte
        {
            get
            {
                DhItem item = Instantie.Items[new Guid("5ac0f73a-b772-4fe1-b5c5-81b51e8727ce")];
                if (item != null && item.Waarde != null)
                {
                    return Convert.ToDouble(item.Waarde);
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                DhItem item = Instantie.Items[new Guid("5ac0f73a-b772-4fe1-b5c5-81b51e8727ce")];
                if (item != null)
                {
                    // When the item is missing, the value is dropped, but Ververs still runs.
                    item.Waarde = value;
                }
                Ververs();
            }
        }

        public string RoosterNaam
        {
            get
            {
                DhItem itemsoort = Instantie.Items[new Guid("f315ed5a-7681-493b-82ee-ffbb70861df8")];
                DhItem itemnaam = Instantie.Items[new Guid("96487b24-a116-463b-9d09-0d410a2e5ea8")];
                // Missing parts become empty strings while their spaces remain, so a missing soort
                // and naam give two leading spaces before KenmerkNaam.
                return string.Format("{0} {1} {2}", itemsoort?.Waarde != null ? itemsoort.Waarde.ToString() : "",
                                     itemnaam?.Waarde != null ? itemnaam.Waarde.ToString() : "",
                                                     KenmerkNaam);
            }
        }

        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnVentilatierooster(this);
        }

        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnVentilatierooster(this, tijdelijk);
        }

        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);
            base.XmlWrite(node);
        }

        internal override void XmlRead(XmlNode ParentNode)
        {
            try
            {
                // The two FirstChild steps assume that the class element is the first child of
                // ParentNode and that the base content is its first child.
                base.XmlRead(ParentNode.FirstChild.FirstChild);
            }
            catch (Exception)
            {
            }
        }
    }
}
