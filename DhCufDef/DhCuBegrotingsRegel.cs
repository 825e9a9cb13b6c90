using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

using LorsaLin;

namespace DhCufDef
{
   /// <summary>
   /// Beschrijft een begrotingsregel
   /// </summary>
   [ClassInterface(ClassInterfaceType.None)]
   public class DhCuBegrotingsRegel : DhCuGeneriekeBundeling
   {
      private const string mKlasseNaam = "DhCufDef.DhCuBegrotingsRegel";

      /// <summary>
      /// Constructor 
      /// </summary>
      public DhCuBegrotingsRegel()
         : base() { }

      /// <summary>
      /// Copiconstructor
      /// </summary>
      public DhCuBegrotingsRegel(DhCuBegrotingsRegel Object)
         : base(Object) { }

      /// <summary>
      /// voergt DhCUvelden soortgelijkheid
      /// </summary>
      public override bool Equals(IDhBasisObject PA)
      {
         return base.Equals(PA);
      }

      /// <summary>
      /// Copieert het object
      /// </summary>
      public override IDhBasisObject Copy()
      {
         DhCuBegrotingsRegel Teller = new DhCuBegrotingsRegel(this);
         foreach (DhCuMamo item in Teller)
            item.Ouder = Teller;
         return Teller;
      }

      public override bool ContextEquals(IDhBasisObject Obj)
      {
         if (!(Obj is DhCuBegrotingsRegel))
            throw new DhException("Illegale aanroep van DhCuBegrotingsRegel.ContextEquals");
         // Unlike the other classes, this compares with Equals, which includes the base list
         // comparison.
         return Equals(Obj);
      }

      public override IDhBasisObject ContextCopy()
      {
         return new DhCuBegrotingsRegel(this);
      }

      public override void ContextReplace(IDhBasisObject Obj)
      {
         if (!(Obj is DhCuBegrotingsRegel))
            throw new DhException("Illegale aanroep van DhCuBegrotingsRegel.ContextReplace");
         base.ContextReplace(Obj);
      }

      /// <summary>
      /// indexer
      /// </summary>
      public new DhCuMamo this[int Index]
      {
         get { return base[Index] as DhCuMamo; }
         // Storing an item also makes this line its parent.
         set { base[Index] = value; value.Ouder = this; }
      }

      /// <summary>
      /// indexer via unieke id
      /// </summary>
      public new DhCuMamo this[Guid Id]
      {
         get
         {
            int i = IndexOf(Id);
            // A negative position is treated as not found.
            if (i < 0)
               return null;
            else
               return this[i];
         }
         set
         {
            int i = IndexOf(Id);
            if (i < 0)
               throw new DhException("Illegale guid in DhCuBegrotingsRegel");
            else
               this[i] = value;
         }
      }

      /// <summary>
      /// voegt aan het eind nieuwe rij toe. Zorgt daarbij dat het rij.Ouder goed gezet wordt
      /// </summary>
      public void Add(DhCuMamo obj)
      {
         base.Add(obj);
         obj.Ouder = this;
      }

      /// <summary>
      /// toevoegen container
      /// </summary>
      public void AddRange(DhCuBegrotingsRegel objs)
      {
         base.AddRange(objs);
         ZetOuder();
      }

      /// <summary>
      /// invoegen container
      /// </summary>
      public void Insert(int Index, DhCuMamo obj)
      {
         base.Insert(Index, obj);
         obj.Ouder = this;
      }

      /// <summary>
      /// toevoegen container
      /// </summary>
      public void InsertRange(int Index, DhCuBegrotingsRegel objs)
      {
         // As in DhCuBundeling, the range passed is 0 to Count - 1.
         base.InsertRange(Index, objs, 0, objs.Count - 1);
         ZetOuder();
      }

      /// <summary>
      /// Schrijft het object naar een Xml Node
      /// </summary>
      /// <param name="ParentNode">De node waaronder het Xml-object wordt geschreven</param>
      public override void XmlWrite(XmlNode ParentNode)
      {
         // Maak en vul de eigen node
         XmlElement Result = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

         // Schrijf de versie
         DhXml.XmlWriteVersion(Result, 1);

         // Daarna de childeren.
         base.XmlWrite(Result);
      }

      /// <summary>
      /// Leest het object uit een Xml Node
      /// </summary>
      /// <param name="Node">De node vanwaaruit het object wordt gelezen</param>
      public override void XmlRead(XmlNode Node)
      {
         // Lees de eigen node
         XmlElement XBegrotingsRegel = DhXml.XmlGetElement(Node);

         // Controle van de versie
         if (DhXml.XmlReadVersion(XBegrotingsRegel, 1, mKlasseNaam) >= 1)
         {
            base.XmlRead(XBegrotingsRegel.ChildNodes[0]);
            // Children built by the base read do not know their parent yet, so it is set after
            // reading.
            ZetOuder();
         }
      }

      /// <summary>
      /// betekent dat alle CuVelden gerekent kunnen worden
      /// </summary>
      public bool IsBerekenbaar()
      {
         if (!MagUitvoeren())
            return true;
         foreach (DhCuMamo mamo in this)
         {
            if (!mamo.IsBerekenbaar())
               return false;
         }
         return true;
      }

      /// <summary>
      /// Hulpmethode om Ouder te zetten van zijn kinderen 
      /// </summary>
      private void ZetOuder()
      {
         for (int i = 0; i < Count; i++)
            this[i].Ouder = this;
      }

      /// <summary>
      /// Hulpmethode om de velden te vinden die een variabele gebruiken 
      /// </summary>
      internal void VerzamelVariabelen(Dictionary<string, List<DhCuVeld>> variabelen)
      {
         VerzamelGeneriekeVariabelen(variabelen);
         foreach (DhCuMamo mamo in this)
            mamo.VerzamelVariabelen(variabelen);
      }

      /// <summary>
      /// Zet de velden om naar een Cufvervangingsmethode
      /// </summary>
      protected override void GenereerCufXmlVelden(XmlElement XElemBundeling)
      {
         base.GenereerCufXmlVelden(XElemBundeling);
         // The VAT attribute is always written with the fixed value 19.
         DhXml.XmlWriteAttribute(XElemBundeling, "BTW", "19");
         Eenheid.SchrijfCufXml(XElemBundeling, "HOEVEELHEID_EENHEID");
      }

      /// <summary>
      /// Zet de uitkomsten van berekeningen om naar Xmlvelden en voeg ze toe aan de CufXmlNode
      /// </summary>
      protected void GenereerCufOpgesomdeXmlVelden(XmlElement XElemBundeling, double loonkosten, double materiaalkosten, double materieelkosten, double onderaanneming, double norm)
      {
         // The computed quantity may come from the parent bundling when this line has none, and is
         // 0 when the condition is false.
         double hoeveelheid = BerekendeHoeveelheid;
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "LOONKOSTEN", loonkosten);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "ONDERAANNEMING", onderaanneming);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIAALKOSTEN", materiaalkosten);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIEELKOSTEN", materieelkosten);
         // The totals are divided by the quantity to give a per-unit price. With a quantity of 0,
         // the double division gives infinity or NaN rather than throwing.
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIAALPRIJS", materiaalkosten / hoeveelheid);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIEELPRIJS", materieelkosten / hoeveelheid);

         // The summed norm becomes hours per unit. Example: norm 8 over quantity 4 gives 2.
         norm /= hoeveelheid;
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "UUR_NORM", norm);
         // The hourly rate is only written when there are hours. Example: labour 400, norm 2,
         // quantity 4 gives 400 / 8 = 50.
         if (norm > 0)
            GenereerCufOpgesomdeXmlVeld(XElemBundeling, "UUR_TARIEF", loonkosten / (norm * hoeveelheid));
      }

      /// <summary>
      /// Zet de uitkomsten van berekeningen om naar een Cufvervangingsmethode
      /// </summary>
      internal void GenereerCufXml(XmlElement XElemBundeling, out double loonkosten, out double materiaalkosten, out double materieelkosten, out double onderaannemingkosten, out double uren)
      {
         loonkosten = 0;
         materiaalkosten = 0;
         materieelkosten = 0;
         onderaannemingkosten = 0;
         uren = 0;

         // The norm is summed only from labour rows.
         double norm = 0;     // Norm -> arbeidsuren per eenheid -> nodig voor de berekening van uurloon.

         // Pas uit te voeren als conditie waar is
         if (!MagUitvoeren())
            return;

         // Een cufnode maken voor deze Begrotingsregel
         XmlElement XElemBegrotingsregel = DhXml.XmlCreateElement(XElemBundeling, "BEGROTINGSREGEL");
         GenereerCufXmlVelden(XElemBegrotingsregel);

         // Daaronder worden de mamo's gemaakt; eerst worden ze berekend, daarna omgezet naar een cufvervangingsmethode
         foreach (DhCuMamo rij in this)
         {
            rij.GenereerCufXml(XElemBegrotingsregel);

            // voor de opmaak van de catogorie CufRij; de cufvelden van de Mamo worden toegevoegd aan de node
            switch (rij.KostenSoort)
            {
               case DhCuMamo.DhCuMamoKostenSoort.DhCuLoon:
                  loonkosten += rij.Loonkosten;
                  uren += rij.Uren;
                  norm += rij.Norm;
                  break;
               case DhCuMamo.DhCuMamoKostenSoort.DhCumateriaal:
                  materiaalkosten += rij.Materiaalkosten;
                  break;
               case DhCuMamo.DhCuMamoKostenSoort.DhCuMaterieel:
                  materieelkosten += rij.Materieelkosten;
                  break;
               case DhCuMamo.DhCuMamoKostenSoort.DhCuOnderaanneming:
                  onderaannemingkosten += rij.OnderaannemingKosten;
                  break;
            }

         }
         // The norm total is passed where the method's last parameter is named norm, while the out
         // value uren holds the summed hours.
         GenereerCufOpgesomdeXmlVelden(XElemBegrotingsregel, loonkosten, materiaalkosten, materieelkosten, onderaannemingkosten, norm);
      }
   }
}
