using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Xml;

namespace TelroRix
{
    /// <summary>
    /// Maatbepalingsgegevens van een vulling
    /// </summary>
    public class DhKozijnMaatBepalingVulling
    {
        /// <summary>
        /// De klassenaam in XML.
        /// </summary>
        private String mKlasseNaam = "TelroRix.DhKozijnMaatBepalingVulling";

        /// <summary>
        /// De klasseversie in XML.
        /// </summary>
        private const Int32 mKlasseVersie = 1;

        #region Properties

        /// <summary>
        /// Id van de vulling in kwestie
        /// </summary>
        public Guid? Id { get; set; }

        /// <summary>
        /// De grid waarin de vulling zit
        /// </summary>
        public FrameGridCell GridVlak { get; set; }

        /// <summary>
        /// Berekende breedte
        /// </summary>
        public Double Breedte { get; set; }

        /// <summary>
        /// Berekende hoogte
        /// </summary>
        public Double Hoogte { get; set; }

        /// <summary>
        /// Minimale breedte van de vulling
        /// </summary>
        public Double MinBreedte { get; set; }

        /// <summary>
        /// Maximale breedte van de vulling
        /// </summary>
        public Double MaxBreedte { get; set; }

        /// <summary>
        /// Minimale hoogte van de vulling
        /// </summary>
        public Double MinHoogte { get; set; }

        /// <summary>
        /// Maximale hoogte van de vulling
        /// </summary>
        public Double MaxHoogte { get; set; }

        /// <summary>
        /// Grootte van de vulling voordat deze berekend is
        /// </summary>
        public DhGeBoundingBox Oud { get; set; }

        /// <summary>
        /// Grootte van de vulling nadat deze berekend is
        /// </summary>
        public DhGeBoundingBox Nieuw { get; set; }

        /// <summary>
        /// Status van de breedte-van-de-cel-berekening
        /// </summary>
        public DhKozijnMaatstatusEnum StatusBreedte { get; set; }

        /// <summary>
        /// Status van de hoogte-van-de-cel-berekening
        /// </summary>
        public DhKozijnMaatstatusEnum StatusHoogte { get; set; }

        /// <summary>
        /// Geeft de status voor sortering. Status sortering wordt in DhKozijnMaatBepalingRecept.MaakGridVlakken gebruikt om
        /// de matrix te vullen. En in DhKozijnMaatBepaling.BepaalOplossingenBinnen om de cellen te sorteren zodat er eerst
        /// een CheckLimietOmhoog wordt gedaan, en daarna pas een CheckLimietOmlaag.
        /// </summary>
        internal Int32 StatusSortering => StatusBreedte.Index() + StatusHoogte.Index();

        /// <summary>
        /// Afgeleide status van de breedte-van-de-cel-berekening
        /// </summary>
        public DhKozijnMaatstatusEnum AfgeleidBreedte { get; set; }

        /// <summary>
        /// Afgeleide status van de hoogte-van-de-cel-berekening
        /// </summary>
        public DhKozijnMaatstatusEnum AfgeleidHoogte { get; set; }

        /// <summary>
        /// TBreedtes and THoogtes are not written to XML. After reading they keep their constructor
        /// value, an empty list.
        /// </summary>
        public List<Double> TBreedtes { get; set; }

        public List<Double> THoogtes { get; set; }
        #endregion Properties

        /// <summary>
        /// Constructor voor het berekenen van afmetingen van kozijnen.
        /// </summary>
        public DhKozijnMaatBepalingVulling()
        {
            //------ Algemene bepalings-data
            Id = null;
            Breedte = 0;
            Hoogte = 0;
            StatusBreedte = DhKozijnMaatstatusEnum.Geen;
            StatusHoogte = DhKozijnMaatstatusEnum.Geen;
            AfgeleidBreedte = DhKozijnMaatstatusEnum.Geen;
            AfgeleidHoogte = DhKozijnMaatstatusEnum.Geen;
            // Min and max limits start at -1 rather than 0. They are saved and read back
            // unchanged.
            MinBreedte = -1;
            MinHoogte = -1;
            MaxBreedte = -1;
            MaxHoogte = -1;
            TBreedtes = new List<Double>();
            THoogtes = new List<Double>();
            Oud = new DhGeBoundingBox();
            Nieuw = new DhGeBoundingBox();
        }

        #region XML

        // methode om over te gaan naar xml
        public void XmlWrite(XmlNode ParentNode)
        {
            // maak het xml document aan.
            XmlElement elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(elem, mKlasseVersie);

            // A null Id is written as an empty string, because Nullable ToString gives "" when
            // there is no value.
            DhXml.XmlWriteAttribute(elem, "Id", Id.ToString());
            DhXml.XmlWriteAttribute(elem, "MinBreedte", MinBreedte);
            DhXml.XmlWriteAttribute(elem, "MaxBreedte", MaxBreedte);
            DhXml.XmlWriteAttribute(elem, "MinHoogte", MinHoogte);
            DhXml.XmlWriteAttribute(elem, "MaxHoogte", MaxHoogte);
            // Statuses are saved as Index() and read back with an int-to-enum cast. Index() must
            // equal the enum's underlying value for the statuses to survive a round trip.
            DhXml.XmlWriteAttribute(elem, "StatusBreedte", StatusBreedte.Index());
            DhXml.XmlWriteAttribute(elem, "StatusHoogte", StatusHoogte.Index());
            DhXml.XmlWriteAttribute(elem, "AfgeleidBreedte", AfgeleidBreedte.Index());
            DhXml.XmlWriteAttribute(elem, "AfgeleidHoogte", AfgeleidHoogte.Index());
            DhXml.XmlWriteAttribute(elem, "Breedte", Breedte);
            DhXml.XmlWriteAttribute(elem, "Hoogte", Hoogte);
            // GridVlak is written under ParentNode, beside this element rather than inside it, and
            // must not be null here.
            GridVlak.XmlWrite(ParentNode);
        }

        // methode om uit xml te lezen
        private void XmlRead(XmlNode ParentNode)
        {
            // Oud, Nieuw, TBreedtes and THoogtes are not read back; they keep the values set in
            // the constructor.
            Id = DhXml.XmlReadGuid(ParentNode, "Id", mKlasseNaam);
            MinBreedte = DhXml.XmlReadDouble(ParentNode, "MinBreedte", mKlasseNaam);
            MaxBreedte = DhXml.XmlReadDouble(ParentNode, "MaxBreedte", mKlasseNaam);
            MinHoogte = DhXml.XmlReadDouble(ParentNode, "MinHoogte", mKlasseNaam);
            MaxHoogte = DhXml.XmlReadDouble(ParentNode, "MaxHoogte", mKlasseNaam);
            StatusBreedte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(ParentNode, "StatusBreedte", mKlasseNaam);
            StatusHoogte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(ParentNode, "StatusHoogte", mKlasseNaam);
            AfgeleidBreedte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(ParentNode, "AfgeleidBreedte", mKlasseNaam);
            AfgeleidHoogte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(ParentNode, "AfgeleidHoogte", mKlasseNaam);
            Breedte = DhXml.XmlReadDouble(ParentNode, "Breedte", mKlasseNaam);
            Hoogte = DhXml.XmlReadDouble(ParentNode, "Hoogte", mKlasseNaam);
            // The grid cell is built from the same node the attributes were read from.
            GridVlak = new FrameGridCell(ParentNode);
        }

        #endregion


        public DhKozijnMaatBepalingVulling Clone()
        {
            // This is a shallow copy. The clone shares GridVlak, Oud, Nieuw, TBreedtes and
            // THoogtes with the original, so changing list contents shows in both.
            return (DhKozijnMaatBepalingVulling)MemberwiseClone();
        }
    }
}
