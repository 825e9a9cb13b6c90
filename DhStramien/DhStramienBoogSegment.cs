namespace DhStramien
{
    using System.Collections.Generic;
    using System.Xml;
    using LorsaLin;
    using DhGeometrie;

   /// <summary>
   /// een boogsegment.
   /// </summary>
   public class DhStramienBoogSegment : DhStramienSegment
   {
      /// <summary>
      /// het tussenpunt van de boog.
      /// </summary>
      private DhStramienLokatie mTussenPunt;
      /// <summary>
      /// Klasse naam voor fouitieberichten.
      /// </summary>
      private const string mKlasseNaam = "DhStramien.DhStramienBoogSegment";

      /// <summary>
      /// Initializes a new instance of the DhStramienBoogSegment class.
      /// </summary>
      public DhStramienBoogSegment()
      {
         mTussenPunt = new DhStramienLokatie();
      }

      /// <summary>
      /// Initializes a new instance of the DhStramienBoogSegment class.
      /// </summary>
      /// <param name="Object">Van dit object wordt een kopie gemaakt.</param>
      public DhStramienBoogSegment(DhStramienBoogSegment Object)
         : base(Object)
      {
         // The tussenpunt is copied as a new DhStramienLokatie. The three-point constructor below
         // stores the passed Tussen without copying it.
         mTussenPunt = new DhStramienLokatie(Object.mTussenPunt);
      }

      /// <summary>
      /// Initializes a new instance of the DhStramienBoogSegment class.
      /// </summary>
      /// <param name="Begin">Positie van het begin van de booglijn.</param>
      /// <param name="Tussen">Positie van het tussenpunt van de boogsegment.</param>
      /// <param name="Eind">Positie van het eind van de booglijn.</param>
      public DhStramienBoogSegment(DhStramienLokatie Begin, DhStramienLokatie Tussen, DhStramienLokatie Eind)
         : base(Begin, Eind)
      {
         mTussenPunt = Tussen;
      }

      /// <summary>
      /// Gets or sets het punt van de boogverwijzing.
      /// </summary>
      public DhStramienLokatie TussenPunt
      {
         get { return mTussenPunt; }
         set { mTussenPunt = value; }
      }

      /// <summary>
      /// Lees de ruimtelijke gegevens van deze klasse uit Xml.
      /// </summary>
      /// <param name="Node">Xml definitie waarvan uit gelezen moet worden.</param>
      public override void XmlRead(XmlNode Node)
      {
         XmlElement element = DhXml.XmlGetElement(Node);
         int InterneVersie = DhXml.XmlReadVersion(element, 1, mKlasseNaam);

         // Base data is read from the first child, because XmlWrite writes the base class before
         // TussenPunt. Both must keep this order.
         base.XmlRead(element.FirstChild);

         // TussenPunt is read only for exactly version 1. Any other version leaves mTussenPunt as
         // it was.
         if (InterneVersie == 1)
         {
            XmlElement XmlLokatie = DhXml.XmlGetElement(element, "TussenPunt", mKlasseNaam);
            mTussenPunt = new DhStramienLokatie();
            mTussenPunt.XmlRead(XmlLokatie.FirstChild);
         }
      }

      /// <summary>
      /// Zet de klasse met zijn ruimtelijke gegevens weg in Xml.
      /// </summary>
      /// <param name="ParentNode">omhullende xml element.</param>
      public override void XmlWrite(XmlNode ParentNode)
      {
         // basis klasse
         XmlElement MijnNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
         DhXml.XmlWriteVersion(MijnNode, 1);

         base.XmlWrite(MijnNode);

         XmlElement XmlLokatie = DhXml.XmlCreateElement(MijnNode, "TussenPunt");
         mTussenPunt.XmlWrite(XmlLokatie);
      }

      /// <summary>
      /// Deep copy van dit!
      /// Kopieer dit segment.
      /// </summary>
      /// <returns>Kopie van dit object.</returns>
      public override LorsaLin.IDhBasisObject Copy()
      {
         return new DhStramienBoogSegment(this);
      }

      /// <summary>
      /// de lijst met alle punten waarmee het segment bepaald is. Een cirkelboog heeft twee punten, een boogsegment drie punten...
      /// </summary>
      /// <returns>De lijst met bepalende punten van dit segment.</returns>
      public override List<DhStramienLokatie> GeefBepalendePunten()
      {
         return new List<DhStramienLokatie> { BeginPunt, TussenPunt, EindPunt };
      }

      /// <summary>
      /// bereken het boogsegment.
      /// </summary>
      /// <param name="Stramien">De omhullende klasse.</param>
      /// <param name="Parameters">De berekeningsparameters.</param>
      /// <returns>Het juiste segment.</returns>
      public override DhGeSegment BerekenSegment(DhStramienObject Stramien, DhStramienParameters Parameters)
      {
         DhGePunt p0 = BeginPunt.BerekenLokatie(Stramien, Parameters);
         DhGePunt p1 = EindPunt.BerekenLokatie(Stramien, Parameters);
         // Coinciding begin and end points yield null, so callers must handle a missing segment.
         // The tussenpunt is not computed in that case.
         if (p0.Equals(p1))
         {
            return null;
         }

         DhGePunt p = TussenPunt.BerekenLokatie(Stramien, Parameters);

         // kan er een boog geconstrueerd worden?
         if (DhGeBoogSegment.IsValide(p0, p, p1))
         {
            return new DhGeBoogSegment(p0, p, p1);
         }
         else
         {
            // nee dan een lijnsegment...
            return new DhGeLijnSegment(p0, p1);
         }
      }
   }
}
