namespace DhStramien
{
    using System.Xml;
    using LorsaLin;
    using DhGeometrie;

   /// <summary>
   /// Stramienlokaties
   /// </summary>
   public class DhStramien0DPlaatsing
   {
      /// <summary>
      /// Gets or sets stramienlokatie van de primitieve.
      /// </summary>
      public DhStramienLokatie AangrijpingsPunt { get; set; }
      /// <summary>
      /// Gets or sets het referentiepunt van de primitieve.
      /// </summary>
      public eReferentiePunt ReferentiePunt { get; set; }
      /// <summary>
      /// Gets or sets HoekZ.
      /// </summary>
      public double HoekZ { get; set; }

      /// <summary>
      /// Initializes a new instance of the DhStramien0DPlaatsing class.
      /// </summary>
      public DhStramien0DPlaatsing()
      {
         //lege constructor
      }

      /// <summary>
      /// Initializes a new instance of the DhStramien0DPlaatsing class.
      /// </summary>
      /// <param name="aangrijpingsPunt">Aangrijpingspnt van de primitieve gaten.</param>
      /// <param name="referentiePunt">referentiePunt van de primitieve gaten.</param>
      /// <param name="hoekZ">hoek van ingalemmete gaten.</param>
      public DhStramien0DPlaatsing(DhStramienLokatie aangrijpingsPunt, eReferentiePunt referentiePunt, double hoekZ)
      {
         AangrijpingsPunt = aangrijpingsPunt;
         ReferentiePunt = referentiePunt;
         HoekZ = hoekZ;
      }
      /// <summary>
      /// Zet de klasse met zijn gegevens weg in Xml.
      /// </summary>
      /// <param name = "parentNode" >omhullende xml node.</param>
      public void XmlWrite(XmlNode parentNode)
      {
         XmlElement element = DhXml.XmlCreateElement(parentNode, "DhStramien0DPlaatsing");
         DhXml.XmlWriteVersion(element, 1);

         XmlElement lokatie = DhXml.XmlCreateElement(element, "AangrijpingsPunt");
         // The parameterless constructor leaves AangrijpingsPunt null, so it must be set before
         // writing. XmlRead expects it as the first child of the "AangrijpingsPunt" element.
         AangrijpingsPunt.XmlWrite(lokatie);

         // The enum is stored as its int value, so renumbering eReferentiePunt changes the meaning
         // of stored data.
         DhXml.XmlWriteAttribute(element, "ReferentiePunt", (int)ReferentiePunt);
         DhXml.XmlWriteAttribute(element, "HoekZ", HoekZ);
      }

      /// <summary>
      /// Geef de inhoud van de XmlNode weer.
      /// </summary>
      /// <returns>Inhoud van de XmlNode als inner string.</returns>
      public string XmlWriteString()
      {
         // Writing into an empty document makes this element the root, so InnerXml holds only this
         // placement.
         XmlDocument doc = new XmlDocument();
         this.XmlWrite(doc);
         return doc.InnerXml;
      }

      /// <summary>
      /// De Xml element uitlezen en de waarden in de eigen variabelen kopiëren.
      /// </summary>
      /// <param name="node">Het 'innernode' van de ParentNode waarvan de InnerXml wordt gelezen.</param>
      public void XmlRead(XmlNode node)
      {
         XmlElement element = DhXml.XmlGetElement(node);
         int InterneVersie = DhXml.XmlReadVersion(element, 1, "DhStramien0DPlaatsing");
         if (InterneVersie >= 1)
         {
            XmlElement XmlLokatie = DhXml.XmlGetElement(element, "AangrijpingsPunt", "DhStramien0DPlaatsing");
            AangrijpingsPunt = new DhStramienLokatie();
            AangrijpingsPunt.XmlRead(XmlLokatie.FirstChild);

            ReferentiePunt = (eReferentiePunt)DhXml.XmlReadInt(element, "ReferentiePunt", "DhStramien0DPlaatsing");
            HoekZ = DhXml.XmlReadDouble(element, "HoekZ", "DhStramien0DPlaatsing");
         }
      }
   }
}
