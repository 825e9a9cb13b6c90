namespace DhStramien
{
    using System.Collections.Generic;
    using System.Xml;
    using DorviNo;
    using DhObject;

    /// <summary>
   /// Een gebouw met een stramienverwijzing.
   /// Een gebouw kan meerdere stramienen hebben, maar het eerste stramienobject in de lijst is van het laag niveau, en wordt daarom hier als enigste als plaatsbepaling gebruikt.
   /// </summary>
   public class DhGebouw : LorsaLin.DhBasisObject
   {
      /// <summary>
      /// Voor elk gebouw een eigen naam.
      /// </summary>
      private string mNaam;
      /// <summary>
      /// De verwijzing naar de BouwObject onderliggende gebouw.
      /// </summary>
      private DhObject.DhBouwObject mBouwObject;
      /// <summary>
      /// De verwijzing naar de instantie van een BouwObject onderliggende gebouw.
      /// </summary>
      private DhObject.DhInstantie mInstantie;
      /// <summary>
      /// De verwijzing naar de onderliggende stramienen (kan er meer dan 1 zijn).
      /// </summary>
      private List<DhStramienObject> mStramienDeelObjecten;

      /// <summary>
      /// Standaard DhGebouw constructor.
      /// </summary>
      public DhGebouw()
      {
         mNaam = "<Nieuw>";
         mStramienDeelObjecten = new List<DhStramienObject>();
         mBouwObject = null;
         mInstantie = null;
      }

      /// <summary>
      /// Constructor voor DhGebouw, wordt gebruikt bij het converteren van BouwObject naar DhGebouw.
      /// </summary>
      /// <param name="_DbObject">De BouwObject waaruit de DhGebouw wordt gemaakt.</param>
      public DhGebouw(DhBouwObject _DbObject)
      {
         mNaam = _DbObject.Naam;
         // For an instance, the building object is looked up in the instance's model through its
         // BronVerwijzing. The name still comes from the instance itself. The "as" cast gives null
         // when that model entry is not a DhBouwObject.
         if (_DbObject is DhInstantie)
         {
            mInstantie = _DbObject as DhInstantie;
            mBouwObject = mInstantie.Model[mInstantie.BronVerwijzing] as DhBouwObject;
         }
         else
         {
            mBouwObject = _DbObject;
            mInstantie = null;
         }

         // haal de lijst met stramienen op
         DhDbObjectenLijst StramienLijst = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.StramienDeelObject);
         mStramienDeelObjecten = new List<DhStramienObject>(StramienLijst.Count);

         // alle stramienen ophalen en opslaan in deze lijst.
         foreach (DhDeelObject DeelObject in StramienLijst)
         {
            // Only the ObjectId is carried over into a fresh DhStramienObject.
            // HeeftStramienVerwijzing uses List.Contains, so it depends on how DhStramienObject
            // defines equality.
            DhStramienObject Test = new DhStramienObject();
            Test.ObjectId = DeelObject.ObjectId;
            mStramienDeelObjecten.Add(Test);       // Niet de WPF klasse toevoegen omdat memory lebels dan niet freed worden.
         }
      }

      /// <summary>
      /// Gets or sets de gebouw naam.
      /// </summary>
      public string Naam
      {
         get { return mNaam; }

         set { mNaam = value; }
      }

      /// <summary>
      /// Gets een lijst met stramien objecten.
      /// </summary>
      public List<DhStramienObject> StramienDeelObjecten
      {
         get { return mStramienDeelObjecten; }
      }

      /// <summary>
      /// Gets de verwijzing naar het gouden object.
      /// Wordt gebruikt alvorens het stramien object wordt omgezet naar ObjectId's.
      /// </summary>
      public DhBouwObject BouwObject
      {
         get { return mBouwObject; }
      }

      /// <summary>
      /// Zet de klasse met zijn ruimtelijke gegevens weg in Xml.
      /// </summary>
      /// <param name="ParentNode">omhullende xml element.</param>
      public override void XmlWrite(System.Xml.XmlNode ParentNode)
      {
         // basis klasse
         System.Xml.XmlElement Element = LorsaLin.DhXml.XmlCreateElement(ParentNode, "DhGebouw");
         LorsaLin.DhXml.XmlWriteVersion(Element, 1);

         LorsaLin.DhXml.XmlWriteAttribute(Element, "Naam", mNaam);
         // mBouwObject and mInstantie are not written. After XmlRead, BouwObject keeps whatever
         // value it had before, which is null for an object made with the default constructor.
         LorsaLin.DhXml.XmlWriteAttribute(Element, "ObjectId", this.ObjectId);

         // This element name, with its lowercase "o", must match the name XmlRead looks up
         // exactly.
         System.Xml.XmlElement StramienElement = LorsaLin.DhXml.XmlCreateElement(Element, "StramienDeelobjecten");
         foreach (DhStramienObject Stramien in mStramienDeelObjecten)
         {
            System.Xml.XmlElement ObjectVerwijzing = LorsaLin.DhXml.XmlCreateElement(StramienElement, "DhStramien");
            LorsaLin.DhXml.XmlWriteVersion(ObjectVerwijzing, 1);
            LorsaLin.DhXml.XmlWriteAttribute(ObjectVerwijzing, "ObjectId", Stramien.ObjectId);
         }
      }

      /// <summary>
      /// Lees de ruimtelijke gegevens van deze klasse uit Xml.
      /// </summary>
      /// <param name="Node">Xml definitie waarvan uit gelezen moet worden.</param>
      public override void XmlRead(System.Xml.XmlNode Node)
      {
         System.Xml.XmlElement Element = LorsaLin.DhXml.XmlGetElement(Node);
         int InterneVersie = LorsaLin.DhXml.XmlReadVersion(Element, 1, "DhGebouw");
         // Fields are only read for version 1 and up. For a lower version the object is left
         // unchanged.
         if (InterneVersie >= 1)
         {
            mNaam = LorsaLin.DhXml.XmlReadString(Element, "Naam", "DhGebouw");
            ObjectId = LorsaLin.DhXml.XmlReadGuid(Element, "ObjectId", "DhGebouw");

            XmlElement StramienDeelObjectenElement = LorsaLin.DhXml.XmlGetElement(Element, "StramienDeelobjecten", "DhGebouw");
            // The list is replaced, not appended to, so stramienen present before the read are
            // dropped. The written order is kept.
            mStramienDeelObjecten = new List<DhStramienObject>();
            foreach (XmlNode node in StramienDeelObjectenElement.ChildNodes)
            {
               DhStramienObject StramienObject = new DhStramienObject();
               StramienObject.ObjectId = LorsaLin.DhXml.XmlReadGuid(node, "ObjectId", "DhStramien");
               mStramienDeelObjecten.Add(StramienObject);
            }
         }
      }
      /// <summary>
      /// Of het gebouw een bepaald stramien als deelobject heeft.
      /// </summary>
      /// <param name="Stramien">Het stramien</param>
      /// <returns>True als het stramien aanwezig is, false indien niet.</returns>
      public bool HeeftStramienVerwijzing(DhStramienObject Stramien)
      {
         return mStramienDeelObjecten.Contains(Stramien);
      }
   }
}
