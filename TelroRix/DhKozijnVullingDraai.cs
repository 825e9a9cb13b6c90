/*
 * Models one hinged sash as a set of wing profile sets and stolp profiles wrapped around an inner
 * infill, and describes it by kind (window or door) and by rebate side. The constructor builds a
 * display name from a chosen wing set; GeefPasvorm narrows the wing sets to those usable at an
 * angle and that also yield frame profiles, and GeefDefaultProfielSet relies on it for the
 * left-hand angle. XmlWrite stores only the kind and the first wing set's fit, and XmlRead uses
 * those two values to look up an existing instance in the active series rather than building a new
 * one.
 */
using System.Collections.Generic;

using System.Xml;

using System;
using System.Windows.Forms;
using System.Linq;

using LorsaLin;

namespace TelroRix {
   /// <summary>
   ///  Draaivulling, met groepingen 2 vleugelprofielen en 2 stolpprofielen. HIermee representeer je 1 vleugel.
   /// </summary>
   public class DhKozijnVullingDraai : DhKozijnVulling
   {
      private const string mKlasseNaam = "TelroRix.DhKozijnVullingDraai";
      private const int mKlasseVersie = 1;

      DhKozijnVulling mVulling = null;
      List<DhKozijnProfielSetVleugel> mVleugelProfielen = new List<DhKozijnProfielSetVleugel>();
      List<DhKozijnProfielStolp> mStolpProfielen = new List<DhKozijnProfielStolp>();
      DhKozijnVullingDraaiSoortEnum mSoort = DhKozijnVullingDraaiSoortEnum.Raam;

      
   public DhKozijnVullingDraai(List<DhKozijnProfielSetVleugel> profielen, List<DhKozijnProfielStolp> stolpprofielen, DhKozijnVulling vulling, DhKozijnVullingDraaiSoortEnum soort )
   {
      VleugelProfielen = profielen;
      StolpProfielen = stolpprofielen;
      Vulling = vulling;
      Soort = soort;

      // With no wing sets the name falls back to "Oeps" and no wing set is inspected.
      if ( profielen.Count > 0)
      {
         DhKozijnProfielSetVleugel vleugel = profielen[ 0 ];

         // Takes the first set usable at a right angle (PI / 2), otherwise keeps the first set in
         // the list.
         foreach ( DhKozijnProfielSetVleugel c in profielen )
         {
            if (c.KanOnderHoek(Math.PI / 2, false))
            {
               vleugel = c;
               break;
            }
         }

         // Toepassingsrichting (dus de breedte van de vleugel) wordt neergelegd op X-dimensie van de naam. 
         string dimensieX = vleugel.PasvormB.Xgewenst.ToString("N0");
         Naam = vleugel.PasvormB.ToString();
         // For example, SponningNaam "binnen" with a fit of 800 by 1200 gives "binnen in
         // 800x1200mm"; "N0" adds culture-dependent group separators above 999.
         Naam = SponningNaam + " in " + dimensieX + "x" + vleugel.PasvormB.Ygewenst.ToString("N0") + "mm";
      }
      else
         Naam = "Oeps";

   }

   internal override bool KanVerdelen
   {
     // Division is only possible when at least one stolp profile is present.
     get { return mStolpProfielen.Count > 0; }
   }

   public override string SponningNaam
   {
      get {
      string result = "draaiend";
      // Without wing sets the result stays "draaiend".
      if (mVleugelProfielen.Count > 0)
      {
            // The equality holds only when the type has no flag besides Binnen, including a zero
            // type, so a type that combines Binnen with other flags yields "buiten" here.
            if (mVleugelProfielen[0].PasvormB.Type == (mVleugelProfielen[0].PasvormB.Type & DhKozijnPasvormTypeEnum.Binnen))
               result = "binnen";
            else
               result = "buiten";
         }
       return result ;
      }
    }

    public override DhKozijnVullingSponningTypeEnum SponningType
   {
      get 
      {
         // Needs at least one wing set, or the list indexer throws. Binnen is tested first, so a
         // type carrying both flags counts as Binnen.
         DhKozijnPasvormTypeEnum type = this.VleugelProfielen[0].PasvormB.Type;
         if (DhKozijnPasvormTypeEnum.Binnen == (type & DhKozijnPasvormTypeEnum.Binnen))
         {
            return DhKozijnVullingSponningTypeEnum.Binnen;
         }
         else if (DhKozijnPasvormTypeEnum.Buiten == (type & DhKozijnPasvormTypeEnum.Buiten))
         {
            return DhKozijnVullingSponningTypeEnum.Buiten;
         }
         else
         {
            throw new DhKozijnException("Ongeldig sponningtype voor draaivulling.");
         }
      }
   }

   public DhKozijnVullingDraaiSoortEnum Soort
   {
      get
      {
         return mSoort;
      }

      set
      {
         mSoort = value;
      }
   }


   public bool IsDeur
   {
      get
      {
         return mSoort == DhKozijnVullingDraaiSoortEnum.Deur;        
      }
   }

   public List<DhKozijnProfielStolp> StolpProfielen
   {
      get { return mStolpProfielen; }
      private set  { mStolpProfielen = value;  }
   }

   public List<DhKozijnProfielSetVleugel> VleugelProfielen
   {
      get { return mVleugelProfielen; }
      private set { mVleugelProfielen = value; }
   }

   /// <summary>
   /// Vulling die de vleugelset vult.
   /// </summary>
   public DhKozijnVulling Vulling
   {
      get { return mVulling; }
      private set { mVulling = value; }
   }

   public override bool GeefDefaultProfielSet(out DhKozijnProfielSet voorkeur, out List<DhKozijnProfielSet> varianten)
      {
      // De default pasvorm moet geschikt zijn voor sponning aan links.
      // Bij draaiende vulling is er geen kijkrichting. Gebruik dus alleen links.
      double toepassingHoek = DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Links);
         // The variants are built from the fit that GeefPasvorm picks for the left-hand angle.
         varianten = DhKozijnProfielSetVleugel.Maak( null, GeefPasvorm( toepassingHoek )).Cast<DhKozijnProfielSet>().ToList();

         // Kies de varianten die relatief zo dicht mogelijk bij de top zitten.
         varianten.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);

         // Prefers the variant whose lowest profile VolgNummer is smallest, then the one with
         // fewer profiles. OrderBy is stable, so the earlier Sorteer order settles any remaining
         // ties. The result is null when there are no variants.
         voorkeur = varianten.OrderBy(c => c.Profielen.Min(p => p.VolgNummer)).ThenBy(c => c.Profielen.Count).FirstOrDefault();

         return varianten.Count > 0;
      }

   public override DhKozijnPasvorm GeefPasvorm(double toepassingOrientatie)
      {
      DhKozijnSessieFactory.Huidig().Errors.Trace( string.Format( "Geefpasvorm van {0} onder hoek {1} [{2}].", this.Naam, DhKozijnGeometrieHelper.GeefToepassingHoek(toepassingOrientatie, false), (DhKozijnGeometrieHelper.ToepassingHoekToString(toepassingOrientatie)))) ;

      // Kies alleen de profielen die binnen deze hoek passen.
      List<DhKozijnProfielSetVleugel> sets = mVleugelProfielen.Where(c => c.KanOnderHoek(toepassingOrientatie, false)).ToList();

      DhKozijnProfielSet pasvorm = null;

      // Duplicates are filtered relative to the same angle used for the selection above.
      List<DhKozijnProfielSetVleugel> selectie = sets.FilterDubbelenOnderHoek(toepassingOrientatie );

      DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Filter mogelijke vleugelprofielen. Van {0} naar {1}.", sets.Count, selectie.Count));

      // Zorg ervoor dat er kader-profielen gevonden kunnen worden bij deze com.
      for (int i = selectie.Count - 1; i >=0 ; i-- )
      {
         if (DhKozijnProfielSetKader.Maak(selectie[i].PasvormB, null, toepassingOrientatie, false).Count == 0)
         {
            DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Geen kaderprofielen gevonden bij vleugelprofiel {0}.", selectie[i].Naam));
            selectie.RemoveAt(i);
         }
      }

      // If every candidate lacks frame profiles, the first angle-compatible set is used anyway.
      // The result is null only when no set fits the angle at all.
      if (selectie.Count > 0)
         pasvorm = selectie[0];
      else 
         if (sets.Count > 0)
            pasvorm = sets[0];

      if ( pasvorm != null )
      {
         return pasvorm.PasvormB;
      }
      else
      return null;
   }

    internal override void XmlWrite(XmlNode ParentNode)
   {
      XmlElement pe = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion( pe, mKlasseVersie );
       
       // The kind is stored as its index, and XmlRead casts it back to the enum.
       DhXml.XmlWriteAttribute( pe, "Soort", mSoort.Index() );

      XmlElement node = DhXml.XmlCreateElement( pe, "Pasvorm");
      // Only the first wing set's fit is written, so at least one wing set is required. XmlRead
      // matches on exactly this fit.
      VleugelProfielen[ 0 ].PasvormB.XmlWrite( node );

      // The base class data is written inside the same element as this class's data.
      base.XmlWrite(pe);      
   }

   /// <summary>
   ///  Lees Xml-Blok in om object terug te vinden.
   /// </summary>
   internal static DhKozijnVullingDraai XmlRead(XmlNode Node)
    {
       DhKozijnVullingDraaiSoortEnum soort = (DhKozijnVullingDraaiSoortEnum)DhXml.XmlReadInt(Node, "Soort", mKlasseNaam);
       DhKozijnPasvorm pasvorm = new DhKozijnPasvorm( Node.SelectSingleNode( "Pasvorm" ), null);

       DhKozijnVullingDraai result = null;

       DhKozijnSessie huidig = DhKozijnSessieFactory.Huidig();

      // Only Raam and Deur are searched. Any other stored value leaves the result null.
      switch ( soort )
      {
         case  DhKozijnVullingDraaiSoortEnum.Raam:
         // List.Find returns null when no raam in the active series has a first wing fit that is
         // EqualsUniek to the stored one.
         result = huidig.ActieveSerie.VullingVleugelRaam.Find(c=>c.VleugelProfielen[ 0 ].PasvormB.EqualsUniek(pasvorm));
            break;
         case  DhKozijnVullingDraaiSoortEnum.Deur:
         result = huidig.ActieveSerie.VullingVleugelDeur.Find(c=>c.VleugelProfielen[ 0 ].PasvormB.EqualsUniek(pasvorm));
            break;
      }

       
      return result;
    }
   }
}
