/*
 * Holds the six fields shared by bundlings and budget lines (code, description, quantity, unit,
 * comment, condition) on top of a child list, and supplies the copying, comparison, XML
 * persistence and CUF output that the derived classes build on. Derived XmlWrite and XmlRead wrap
 * this node in their own versioned element and then call down here, where the fields are written
 * before the children. The condition gates the work: MagUitvoeren decides whether a node is
 * processed, and BerekendeHoeveelheid falls back to a parent bundling's quantity when the own
 * quantity is empty. GeefVelden is the one list of fields that variable collection walks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

using LorsaLin;

namespace DhCufDef
{
   /// <summary>
   /// De basisclass van DhCuBundeling en DhCuBegrotingsregel
   /// </summary>
   [ClassInterface(ClassInterfaceType.None)]
   public class DhCuGeneriekeBundeling : DhBasisObjectenLijst
   {
      private const string mKlasseNaam = "DhCufDef.DhCuGeneriekeBundeling";

      /// <summary>
      /// Each field is listed by hand in the copy constructor, ContextReplace, Equals, XmlWrite,
      /// XmlRead and GeefVelden, so a new field must be added to each of them.
      /// </summary>
      private DhCuVeld<string> mCode = new DhCuVeld<string>();

      private DhCuVeld<string> mOmschrijving = new DhCuVeld<string>();

      private DhCuVeld<double> mHoeveelheid = new DhCuVeld<double>();

      protected DhCuVeld<string> mEenheid = new DhCuVeld<string>();

      private DhCuVeld<string> mCommentaar = new DhCuVeld<string>();

      private DhCuVeld<object> mConditie = new DhCuVeld<object>();

      /// <summary>
      /// Constructor
      /// </summary>
      public DhCuGeneriekeBundeling()
         : base() { }

      /// <summary>
      /// Copiconstructor
      /// </summary>
      public DhCuGeneriekeBundeling(DhCuGeneriekeBundeling Object)
         : base(Object)
      {
         // Each field gets its own new DhCuVeld built from the source's field; the child list is
         // copied by the base copy constructor.
         mCode = new DhCuVeld<string>(Object.mCode);
         mOmschrijving = new DhCuVeld<string>(Object.mOmschrijving);
         mHoeveelheid = new DhCuVeld<double>(Object.mHoeveelheid);
         mEenheid = new DhCuVeld<string>(Object.mEenheid);
         mCommentaar = new DhCuVeld<string>(Object.mCommentaar);
         mConditie = new DhCuVeld<object>(Object.mConditie);
      }

      public DhCuVeld<string> Code
      {
         get { return mCode; }
      }

      public DhCuVeld<string> Omschrijving
      {
         get { return mOmschrijving; }
      }

      public DhCuVeld<double> Hoeveelheid
      {
         get { return mHoeveelheid; }
      }

      public DhCuVeld<string> Eenheid
      {
         get { return mEenheid; }
      }

      public DhCuVeld<string> Commentaar
      {
         get { return mCommentaar; }
      }

      public DhCuVeld<object> Conditie
      {
         get { return mConditie; }
      }

      /// <summary>
      /// voergt DhCUvelden soortgelijkheid
      /// </summary>
      public override bool Equals(IDhBasisObject PA)
      {
         // When PA is not a DhCuGeneriekeBundeling the field checks are skipped and the base
         // comparison alone decides.
         if (PA is DhCuGeneriekeBundeling)
         {
            DhCuGeneriekeBundeling bundeling = PA as DhCuGeneriekeBundeling;
            if (!mCode.Equals(bundeling.mCode))
               return false;
            if (!mOmschrijving.Equals(bundeling.mOmschrijving))
               return false;
            if (!mHoeveelheid.Equals(bundeling.mHoeveelheid))
               return false;
            if (!mEenheid.Equals(bundeling.mEenheid))
               return false;
            if (!mCommentaar.Equals(bundeling.mCommentaar))
               return false;
            if (!mConditie.Equals(bundeling.mConditie))
               return false;
         }
         return base.Equals(PA);
      }

      /// <summary>
      /// Copieert het object
      /// </summary>
      public override IDhBasisObject Copy()
      {
         return new DhCuGeneriekeBundeling(this);
      }

      public override bool ContextEquals(IDhBasisObject Obj)
      {
         if (!(Obj is DhCuGeneriekeBundeling))
            throw new DhException("Illegale aanroep van DhCuGeneriekeBundeling.ContextEquals");
         // Equals is called on Obj with this as argument, so the Equals override of Obj's runtime
         // type is the one that runs.
         return (Obj as DhCuGeneriekeBundeling).Equals(this);
      }

      public override IDhBasisObject ContextCopy()
      {
         return new DhCuGeneriekeBundeling(this);
      }

      public override void ContextReplace(IDhBasisObject Obj)
      {
         if (!(Obj is DhCuGeneriekeBundeling))
            throw new DhException("Illegale aanroep van DhCuGeneriekeBundeling.ContextReplace");
         DhCuGeneriekeBundeling bundeling = Obj as DhCuGeneriekeBundeling;
         // Only the six fields are replaced; the base is not called, so the children of this list
         // stay as they are.
         mCode = new DhCuVeld<string>(bundeling.mCode);
         mOmschrijving = new DhCuVeld<string>(bundeling.mOmschrijving);
         mHoeveelheid = new DhCuVeld<double>(bundeling.mHoeveelheid);
         mEenheid = new DhCuVeld<string>(bundeling.mEenheid);
         mCommentaar = new DhCuVeld<string>(bundeling.mCommentaar);
         mConditie = new DhCuVeld<object>(bundeling.mConditie);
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
         // Dan eerst de velden
         mCode.SchrijfXml(Result, "Code");
         mOmschrijving.SchrijfXml(Result, "Omschrijving");
         mHoeveelheid.SchrijfXml(Result, "Hoeveelheid");
         mEenheid.SchrijfXml(Result, "Eenheid");
         mCommentaar.SchrijfXml(Result, "Commentaar");
         mConditie.SchrijfXml(Result, "Conditie");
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
         XmlElement GeneriekeBundeling = DhXml.XmlGetElement(Node);
         // Controle van de versie
         if (DhXml.XmlReadVersion(GeneriekeBundeling, 1, mKlasseNaam) >= 1)
         {
            // Fields are read only when the stored version is at least 1, in the same order and
            // under the same names as XmlWrite writes them.
            mCode.LeesXml(GeneriekeBundeling, "Code", mKlasseNaam);
            mOmschrijving.LeesXml(GeneriekeBundeling, "Omschrijving", mKlasseNaam);
            mHoeveelheid.LeesXml(GeneriekeBundeling, "Hoeveelheid", mKlasseNaam);
            mEenheid.LeesXml(GeneriekeBundeling, "Eenheid", mKlasseNaam);
            mCommentaar.LeesXml(GeneriekeBundeling, "Commentaar", mKlasseNaam);
            mConditie.LeesXml(GeneriekeBundeling, "Conditie", mKlasseNaam);
         }

         // The children are read from the first child node whatever the version check returned, so
         // XmlWrite must keep the base node as the first child element.
         base.XmlRead(GeneriekeBundeling.ChildNodes[0]);
      }

      /// <summary>
      /// Vind de waardestructs waarin de velden gedefinieerd zijn
      /// </summary>
      internal IEnumerable<DhCuVeld> GeefVelden()
      {
         // The order here is the order in which VerzamelGeneriekeVariabelen hands the fields to
         // VerzamelVariabele.
         yield return mCode;
         yield return mOmschrijving;
         yield return mHoeveelheid;
         yield return mEenheid;
         yield return mCommentaar;
         yield return mConditie;
      }

      /// <summary>
      /// Hulpmethode om de velden te vinden die een variabele gebruiken 
      /// </summary>
      protected void VerzamelGeneriekeVariabelen(Dictionary<string, List<DhCuVeld>> variabelen)
      {
         foreach (DhCuVeld veld in GeefVelden())
            veld.VerzamelVariabele(variabelen);
      }

      /// <summary>
      /// Bepaal of de inhoud van dit (begroting, bundeling, begrotingsregel, mamo) uitgevoerd moet worden
      /// </summary>
      internal bool MagUitvoeren()
      {
         // A condition without a variable always allows execution; only a condition bound to a
         // variable is evaluated, for example one whose value is false makes this node and its
         // totals skip.
         return !Conditie.HeeftVariabele || Conditie.GeefWaardeConditie();
      }

      /// <summary>
      /// Uitvoer van berekende Hoeveelheid
      /// </summary>
      public double BerekendeHoeveelheid
      {
         get
         {
            if (MagUitvoeren())
            {
               // The own quantity wins; if it is empty, the parent is used only when it is a
               // DhCuBundeling with a quantity, e.g. a budget line without a quantity under a
               // bundling with quantity 12 yields 12, and anything else yields 0.
               if (Hoeveelheid.HeeftWaarde())
                  return Hoeveelheid.GeefNumeriekeWaarde(1);
               DhCuBundeling bundeling = Ouder as DhCuBundeling;
               if (bundeling != null && bundeling.Hoeveelheid.HeeftWaarde())
                  return bundeling.BerekendeHoeveelheid;
            }
            return 0;
         }
      }

      /// <summary>
      /// Zet de velden om naar een Cufvervangingsmethode
      /// </summary>
      protected virtual void GenereerCufXmlVelden(XmlElement XElemBundeling)
      {
         // Unit and condition are not written here; the derived classes write the unit under their
         // own attribute name, EENHEID or HOEVEELHEID_EENHEID.
         mCode.SchrijfCufXml(XElemBundeling, "CODE");
         mOmschrijving.SchrijfCufXml(XElemBundeling, "OMSCHRIJVING");
         mHoeveelheid.SchrijfCufXml(XElemBundeling, "HOEVEELHEID");
         mCommentaar.SchrijfCufXml(XElemBundeling, "COMMENTAAR");
      }

      /// <summary>
      /// Zet de uitkomsten van berekeningen om naar Xmlvelden en voeg ze toe aan de CufXmlNode
      /// </summary>
      protected void GenereerCufOpgesomdeXmlVeld(XmlElement XElemBundeling, string cufnaam, double waarde)
      {
         // A zero total writes no attribute, so a line with only material costs carries no
         // LOONKOSTEN attribute; nonzero values are formatted by CufDoubleToString.
         if (waarde != 0)
            DhXml.XmlWriteAttribute(XElemBundeling, cufnaam, DhCuVeld.CufDoubleToString(waarde));
      }
   }
} 
