using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

using LorsaLin;

namespace DhCufDef
{
   /// <summary>
   /// Beschrijft een bundeling
   /// </summary>
   [ClassInterface(ClassInterfaceType.None)]
   public class DhCuBundeling : DhCuGeneriekeBundeling
   {
      private const string mKlasseNaam = "DhCufDef.DhCuBundeling";

      /// <summary>
      /// Constructor
      /// </summary>
      public DhCuBundeling() : base() { }

      /// <summary>
      /// Copiconstructor
      /// </summary>
      public DhCuBundeling(DhCuBundeling Object)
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
         // The copy constructor copies the child lines, so each child's Ouder is pointed at the
         // new copy; otherwise the children would still report this original as their parent.
         DhCuBundeling Teller = new DhCuBundeling(this);
         foreach (DhCuBegrotingsRegel BR in Teller)
            BR.Ouder = Teller;
         return Teller;
      }

      public override bool ContextEquals(IDhBasisObject Obj)
      {
         // Only another DhCuBundeling may be compared or replaced in context; any other type is
         // treated as a caller error and throws.
         if (!(Obj is DhCuBundeling))
            throw new DhException("Illegale aanroep van DhCuBundeling.ContextEquals");
         return base.ContextEquals(Obj);
      }

      public override IDhBasisObject ContextCopy()
      {
         // Unlike Copy, this does not re-point the children's Ouder at the new object.
         return new DhCuBundeling(this);
      }

      public override void ContextReplace(IDhBasisObject Obj)
      {
         if (!(Obj is DhCuBundeling))
            throw new DhException("Illegale aanroep van DhCuBundeling.ContextReplace");
         base.ContextReplace(Obj);
      }

      /// <summary>
      /// Indexer voor DhCuBegrotingsRegel
      /// </summary>
      public new DhCuBegrotingsRegel this[int Index]
      {
         // Returns null if the element at Index is not a DhCuBegrotingsRegel.
         get { return base[Index] as DhCuBegrotingsRegel; }
         // Storing a line also makes this bundling its parent, so parent lookups such as
         // BerekendeHoeveelheid keep working.
         set { base[Index] = value; value.Ouder = this; }
      }

      /// <summary>
      /// Indexer voor DhCuBegrotingsRegel via uniek id
      /// </summary>
      public new DhCuBegrotingsRegel this[Guid Id]
      {
         get
         {
            int i = IndexOf(Id);
            // A negative index means the Id is not found, which yields null.
            if (i < 0)
               return null;
            else
               return this[i];
         }
         set
         {
            int i = IndexOf(Id);
            // A missing Id makes setting it by Id throw.
            if (i < 0)
               throw new DhException("Illegale guid in DhCuBundeling");
            else
               this[i] = value;
         }
      }

      /// <summary>
      /// voegt begrotingsregel toe
      /// </summary>
      public void Add(DhCuBegrotingsRegel obj)
      {
         base.Add(obj);
         // The parent is set after the base insert, so the child only points here once it is in
         // the list.
         obj.Ouder = this;
      }

      /// <summary>
      /// toevoegen container
      /// </summary>
      public void AddRange(DhCuBundeling objs)
      {
         base.AddRange(objs);
         // ZetOuder runs on this container, so the children just added point at this bundling.
         ZetOuder();
      }

      /// <summary>
      /// invoegen container
      /// </summary>
      public void Insert(int Index, DhCuBegrotingsRegel obj)
      {
         base.Insert(Index, obj);
         obj.Ouder = this;
      }

      /// <summary>
      /// toevoegen container
      /// </summary>
      public void InsertRange(int Index, DhCuBundeling objs)
      {
         // The range passed is 0 to Count - 1 of the source; for an empty source this becomes 0 to
         // -1.
         base.InsertRange(Index, objs, 0, objs.Count - 1);
         ZetOuder();
      }


      /// <summary>
      /// Schrijft het object naar een Xml Node
      /// </summary>
      /// <param name="ParentNode">De node waaronder het Xml-object wordt geschreven</param>
      public override void XmlWrite(XmlNode ParentNode)
      {
         XmlElement Result = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
         DhXml.XmlWriteVersion(Result, 1);
         base.XmlWrite(Result);
      }

      /// <summary>
      /// Leest het object uit een Xml Node
      /// </summary>
      /// <param name="Node">De node vanwaaruit het object wordt gelezen</param>
      public override void XmlRead(XmlNode Node)
      {
         XmlElement XBundeling = DhXml.XmlGetElement(Node);
         // Versions below 1 are skipped, and the children then keep their current Ouder.
         if (DhXml.XmlReadVersion(XBundeling, 1, mKlasseNaam) >= 1)
         {
            base.XmlRead(XBundeling.ChildNodes[0]);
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
         // A bundling whose condition is false is not executed and so never blocks the
         // calculation; it counts as calculable.
         if (!MagUitvoeren())
            return true;
         foreach (DhCuBegrotingsRegel Relatienummer in this)
         {
            if (!Relatienummer.IsBerekenbaar())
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
         // Velden van dit object die gevuld kunnen zijn met een variabele
         VerzamelGeneriekeVariabelen(variabelen);

         // Collects the variables of this bundling first, then of every line, into the same
         // dictionary.
         foreach (DhCuBegrotingsRegel regel in this)
            regel.VerzamelVariabelen(variabelen);
      }

      /// <summary>
      /// Zet de uitkomsten van berekeningen om naar Xmlvelden en voeg ze toe aan de CufXmlNode
      /// </summary>
      protected void GenereerCufOpgesomdeXmlVelden(XmlElement XElemBundeling, double loonkosten, double materiaalkosten, double materieelkosten, double onderaanneming, double uren)
      {
         // Totals that are exactly zero are left out as attributes by GenereerCufOpgesomdeXmlVeld.
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "LOONKOSTEN", loonkosten);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "ONDERAANNEMING", onderaanneming);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIAALKOSTEN", materiaalkosten);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIEELKOSTEN", materieelkosten);
         GenereerCufOpgesomdeXmlVeld(XElemBundeling, "UREN", uren);
      }

      /// <summary>
      /// Zet de velden om naar een Cufvervangingsmethode
      /// </summary>
      protected override void GenereerCufXmlVelden(XmlElement XElemBundeling)
      {
         base.GenereerCufXmlVelden(XElemBundeling);
         DhXml.XmlWriteAttribute(XElemBundeling, "CODERING_METHODE", "NLSFB");

         Eenheid.SchrijfCufXml(XElemBundeling, "EENHEID");
      }

      /// <summary>
      /// Zet de uitkomsten van berekeningen om naar een Cufvervangingsmethode
      /// </summary>
      internal void GenereerCufXml(XmlElement XElemBegroting, out double loonkosten, out double materiaalkosten, out double materieelkosten, out double onderaannemingkosten, out double uren)
      {
         // The out totals are set to zero first, so a skipped bundling contributes nothing to the
         // estimate totals.
         loonkosten = 0;
         materiaalkosten = 0;
         materieelkosten = 0;
         onderaannemingkosten = 0;
         uren = 0;

         // Pas uit te voeren als conditie waar is
         if (!MagUitvoeren())
            return;

         // Een cufnode maken voor deze Bundeling
         XmlElement XElemBundeling = DhXml.XmlCreateElement(XElemBegroting, "BUNDELING");
         // The fields are written before the child lines, so they come first on the element, ahead
         // of the summed totals added at the end.
         GenereerCufXmlVelden(XElemBundeling);

         // Daaronder worden de begrotingsregels gemaakt; eerst worden ze berekend, daarna omgezet naar een cufvervangingsmethode
         foreach (DhCuBegrotingsRegel regel in this)
         {
            double lk, mak, mek, okk, u;
            regel.GenereerCufXml(XElemBundeling, out lk, out mak, out mek, out okk, out u);
            // Example: two lines with labour 100 and 250 give a bundling labour total of 350.
            loonkosten += lk;
            materiaalkosten += mak;
            materieelkosten += mek;
            onderaannemingkosten += okk;
            uren += u;
         }
         // De optelling onderaan toevoegen
         GenereerCufOpgesomdeXmlVelden(XElemBundeling, loonkosten, materiaalkosten, materieelkosten, onderaannemingkosten, uren);
      }
   }
}
