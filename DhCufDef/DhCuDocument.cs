using System.IO;
using System.Xml;
using LorsaLin;
using DhDocument;

namespace DhCufDef
{
   /// <summary>
   /// Klas voor Basis documenten
   /// </summary>
   public class DhCuDocument: DhBasisDocument
   {
      private const string mKlasseNaam = "DhCufDef.DhCuDocument";

      /// <summary>
      /// standaard constructor 
      /// </summary>
      public DhCuDocument():base(){ }

      /// <summary>
      /// copieerconstructor
      /// </summary>
      public DhCuDocument(DhCuDocument Doc):
         base(Doc){ }

      /// <summary>
      /// contextcopieerconstructor
      /// </summary>
      private DhCuDocument(DhBasisDocument Doc)
      {
         // The ObjectId is copied first, so the context copy keeps the identity of the source
         // document.
         ObjectId = Doc.ObjectId;
         ContextReplace(Doc);
      }


      /// <summary>
      /// Een copie naar een nieuw object
      /// </summary>
      public override IDhBasisObject Copy()
      {
         return new DhCuDocument(this);
      }


      /// <summary>
      /// Een contextcopie naar een nieuw object
      /// </summary>
      public override IDhBasisObject ContextCopy()
      {
         // The base context copy is wrapped so the result is a DhCuDocument again.
         return new DhCuDocument(base.ContextCopy() as DhBasisDocument);
      }


      /// <summary>
      /// Schrijft het object naar een binair bestand
      /// </summary>
      public override void Write(BinaryWriter Bestand)
      {
         int Versie = 1;
         // The version is written before the base data; Read expects this same order.
         Bestand.Write(Versie);
         base.Write(Bestand);
      }

      /// <summary>
      /// Leest het object uit een bestand
      /// </summary>
      public override void Read(BinaryReader Bestand)
      {
         // Lees het versienummer:
         int Versie = Bestand.ReadInt32();
         // Only version 1 is accepted; any other number throws before base data is read.
         if (Versie < 1 || Versie > 1)
            throw new DhException("Illegaal versienummer bij lezen van DhCuDocument");

         // After the check above this is always true.
         if (Versie >= 1)
            base.Read(Bestand);
      }

      /// <summary>
      /// Schrijft het object naar een Xml Node
      /// </summary>
      /// <param name="ParentNode">De node waaronder het Xml-object wordt geschreven</param> 
      public override void XmlWrite(XmlNode ParentNode)
      {
         // Maak en vul de eigen node
         XmlElement result = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

         // Schrijf de versie
         DhXml.XmlWriteVersion(result, 1);

         // Daarna de child node.
         base.XmlWrite(result);
      }

      /// <summary>
      /// Leest het object uit een Xml Node
      /// </summary>
      /// <param name="Node">De node vanwaaruit het object wordt gelezen</param>
      public override void XmlRead(XmlNode Node)
      {
         // Lees de eigen node
         XmlElement XDoc = DhXml.XmlGetElement(Node);

         // Controle van de versie
         if (DhXml.XmlReadVersion(XDoc, 1, mKlasseNaam) >= 1)
            base.XmlRead(XDoc.ChildNodes[0]);
      }
 

      #region Documentspecifieke methoden


      /// <summary>
      /// Schrijft het document weg in een Xml Node
      /// </summary>
      /// <param name="ParentNode">De node waaronder het Xml-object geschreven wordt</param>
      public override void XmlOpslaan(XmlNode ParentNode)
      {
         // Maak en vul de eigen node
         XmlElement result = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

         // Schrijf de versie
         DhXml.XmlWriteVersion(result, 1);

         // Daarna de child node.
         base.XmlOpslaan(result);
      }

      /// <summary>
      /// Leest het document uit een Xml Node
      /// </summary>
      /// <param name="Node">De node vanwaaruit het object wordt gelezen</param>
      public override void XmlLezen(XmlNode Node)
      {
         // Lees de eigen node
         XmlElement XDoc = DhXml.XmlGetElement(Node);

         // Controle van de versie
         if (DhXml.XmlReadVersion(XDoc, 1, mKlasseNaam) >= 1)
            base.XmlLezen(XDoc.ChildNodes[0]);
      }


      /// <summary>
      /// Schrijft document naar file en database indien gewenst.
      /// </summary>
      /// <returns>Het resultaat van het opslaan</returns>
      public override DhResultaat Opslaan()
      {
         // Adds nothing to the base save; the result is passed on unchanged.
         DhResultaat resultaat = base.Opslaan();
         return resultaat;
      }

      /// <summary>
      /// Lees document uit Database
      /// </summary>
      public override DhResultaat Lezen()
      {
         return base.Lezen();
      }

      /// <summary>
      /// Leest het document via de basisklasse
      /// </summary>
      public DhResultaat BaseLezen()
      {
         // This makes the base Lezen reachable even when a subclass overrides Lezen.
         return base.Lezen();
      }



      #endregion

   }
}
