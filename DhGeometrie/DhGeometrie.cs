using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Diagnostics.CodeAnalysis;

using DhXml = System.Xml;
using LorsaLin;
using System.Xml;
using System.Drawing.Drawing2D;

//***************************************************************************


namespace DhGeometrie
{
   /// <summary>
   /// Implementatie van class DhGeometrie
   /// </summary>
   [Guid("42257E0B-EA66-4163-8B9C-A4DD565786F2")]
   [ClassInterface(ClassInterfaceType.None)]
   public class DhGeometrie : IDhGeometrie.IDhGeometrie
   {
      #region Public methods

      #region Landelijke methoden
      /// <summary>
      ///   Soort LijnType dat voor COM wordt gebruikt
      ///   Dit is nodig omdat het COM-type van Drawing2D.DashStyle
      ///   afwijkt van het Drawing2D.DashStyle-type
      /// </summary>
      [Guid("BD976F82-208D-422C-8F66-40149B5779EA")]
      public enum LijnTypeVoorCom
      {
         Custom,
         Dash,
         DashDot,
         DashDotDot,
         Dot,
         Solid
      }

      /// <summary>
      ///   methode DhDllOpstarten
      /// </summary>
      public void DhDllOpstarten()
      {
         // Both the DhBasis DLL and this library's DLL are started, in that order. Shutdown below
         // uses the same order.
         LorsaLin.DhDll.Opstarten();
         DhDll.Opstarten();
      }

      /// <summary>
      ///   methode DhDllAfsluiten
      /// </summary>
      public void DhDllAfsluiten()
      {
         LorsaLin.DhDll.Afsluiten();
         DhDll.Afsluiten();
      }

      /// <summary>
      /// Initialiseert de unmanaged DLLs die in DhBasis worden gebruikt.
      /// </summary>
      public void InitaliseerUnmanagedDll()
      {
         DhConfiguratie.InitieerUnmanagedDlls();
      }

      /// <summary>
      ///   methode New3DExtrusieOppervlak
      /// </summary>
      public DhGe3DExtrusie New3DExtrusieOppervlak(DhGeOppervlak Basis, DhGePunt BasisPunt, DhGeLijnSegment Lijn, DhGeRichting XRichting)
      {
         return new DhGe3DExtrusie(Basis, BasisPunt, Lijn, XRichting);
      }

      /// <summary>
      ///   methode New2DPiramide
      /// </summary>
      public DhGe2DPiramide New2DPiramide(DhGePunt Punt1Onder, DhGePunt Punt2Onder, DhGePunt Punt1Boven, DhGePunt Punt2Boven, DhGePunt RotatiePunt, DhGeHoogteInfo Hoogte)
      {
         // The pyramid is always built with the Z axis as its direction.
         return new DhGe2DPiramide(Punt1Onder, Punt2Onder, Punt1Boven, Punt2Boven, RotatiePunt, Hoogte, DhGeRichting.ZAs());
      }

      /// <summary>
      ///   methode New3DPiramide
      /// </summary>
      public DhGe3DPiramide New3DPiramide(DhGePunt Punt1Onder, DhGePunt Punt2Onder, DhGePunt Punt1Boven, DhGePunt Punt2Boven, DhGePunt RotatiePunt, DhGeHoogteInfo Hoogte)
      {
         return new DhGe3DPiramide(Punt1Onder, Punt2Onder, Punt1Boven, Punt2Boven, RotatiePunt, Hoogte, DhGeRichting.ZAs());
      }

      /// <summary>
      ///   methode NewTekenStijl
      /// </summary>
      public DhGeTekenStijl NewTekenStijl()
      {
         return new DhGeTekenStijl();
      }

      /// <summary>
      ///   methode New2DModel
      /// </summary>
      public DhGe2DModel New2DModel()
      {
         return new DhGe2DModel();
      }

      /// <summary>
      ///   methode New3DModel
      /// </summary>
      public DhGe3DModel New3DModel()
      {
         return new DhGe3DModel();
      }

      /// <summary>
      ///   methode NewInvalsHoek
      /// </summary>
      public DhGeInvalshoek NewInvalsHoek()
      {
         return new DhGeInvalshoek();
      }

      /// <summary>
      ///   methode NewInvalsHoek
      /// </summary>
      public DhGeInvalshoek NewInvalsHoek(DhGeBasisVlakPlat snedeVlak)
      {
         // The cutting plane is first reduced to its cut type, so only planes that map to a known
         // cut are meaningful.
         return new DhGeInvalshoek(DhGe2DModel.BasisVlakNaarSnede(snedeVlak));
      }

      /// <summary>
      ///   methode NewLijnSegment
      /// </summary>
      public DhGeLijnSegment NewLijnSegment(DhGePunt Begin, DhGePunt Eind)
      {
         return new DhGeLijnSegment(Begin, Eind);
      }

      /// <summary>
      ///   methode New2DElement
      /// </summary>
      public DhGe2DElement New2DElement(DhGeOppervlak Oppervlak)
      {
         return new DhGe2DElement(Oppervlak);
      }

      /// <summary>
      ///   methode NewPolygoonCirkel
      /// </summary>
      public DhGePolygoon NewPolygoonCirkel(DhGePunt MiddelPunt, double Straal, DhGeRichting Normaal)
      {
         return new DhGePolygoon(MiddelPunt, Straal, Normaal);
      }

      /// <summary>
      ///   methode NewPolylijnCirkel
      /// </summary>
      public DhGePolylijn NewPolylijnCirkel(DhGePunt MiddelPunt, double Straal, DhGeRichting Normaal)
      {
         return new DhGePolylijn(MiddelPunt, Straal, Normaal);
      }

      /// <summary>
      ///   methode NewPolygoonPunten
      /// </summary>
      public DhGePolygoon NewPolygoonPunten(DhGePunten Punten)
      {
         return new DhGePolygoon(Punten);
      }

      /// <summary>
      ///   methode NewOppervlakPolygoon
      /// </summary>
      public DhGeOppervlak NewOppervlakPolygoon(DhGePolygoon Polygoon)
      {
         return new DhGeOppervlak(Polygoon);
      }

      /// <summary>
      ///   methode NewPuntXYZ
      /// </summary>
      public DhGePunt NewPuntXYZ(double x, double y, double z)
      {
         return new DhGePunt(x, y, z);
      }

      /// <summary>
      ///   methode NewPuntCopy
      /// </summary>
      public DhGePunt NewPuntCopy(DhGePunt Punt)
      {
         return new DhGePunt(Punt);
      }

      public DhGeSchaalSet NewSchaalSetAlleWaarden(bool Waarde)
      {
         return new DhGeSchaalSet(Waarde);
      }

      /// <summary>
      ///   methode NewMaatElement
      /// </summary>
      public DhGeMaatElement NewMaatElement(DhGePunt Punt, DhGeRichting Richting, DhGeRichting Normaal)
      {
         return new DhGeMaatElement(Punt, Richting, Normaal);
      }

      /// <summary>
      ///   methode NewMaatElementBasisVlak
      /// </summary>
      public DhGeMaatElement NewMaatElementBasisVlak(DhGeBasisVlakPlat Basis)
      {
         return new DhGeMaatElement(Basis);
      }

      /// <summary>
      ///   Methode die een nultransformatie teruggeeft
      /// </summary>
      public DhGeTransformatie NewTransformatie()
      {
         return new DhGeTransformatie();
      }

      /// <summary>
      ///   Methode die een transformatie uit vier punten teruggeeft
      /// </summary>
      public DhGeTransformatie NewTransformatiePunten(DhGePunt X, DhGePunt Y, DhGePunt Z, DhGePunt T)
      {
         return new DhGeTransformatie(X,Y,Z,T);
      }

      /// <summary>
      ///   Methode die een kopie van een transformatie teruggeeft
      /// </summary>
      public DhGeTransformatie NewTransformatieVanObject(DhGeTransformatie Object)
      {
         return new DhGeTransformatie(Object);
      }

      /// <summary>
      ///   Methode die het product van twee transformaties teruggeeft
      /// </summary>
      public DhGeTransformatie NewTransformatieVermenigvuldig(DhGeTransformatie Trans1, DhGeTransformatie Trans2)
      {
         return Trans1 * Trans2;
      }

      /// <summary>
      ///   Methode die een eventuele spiegeling uit de transformatie haalt
      /// </summary>
      public DhGeTransformatie TransformatieOntspiegel(DhGeTransformatie Trans)
      {    
      // Haal de spieling als die er is
      DhGeTransformatie Spiegeling = new DhGeTransformatie(

                   new DhGePunt(-1, 0, 0),
                   new DhGePunt( 0, 1, 0), 
                   new DhGePunt( 0, 0, 1),
                   new DhGePunt( 0, 0, 0)); 

         // A transformation without mirroring is returned unchanged, as the same object and not a
         // copy.
         if(Trans.IsSpiegeling())
         {
            DhGePunten Kolommen = Trans.GeefKolommen();
            DhGeTransformatie Draaiing = new DhGeTransformatie(Kolommen[0], Kolommen[1], Kolommen[2], new DhGePunt(0, 0, 0)); // De eerste drie kolommen

            // Removes the mirroring by multiplying with the inverse of the X mirror, applied to
            // the rotation part only. The translation column was left out of the rotation matrix,
            // so it is not mirrored with it.
            Trans = Spiegeling.Inverteer()*Draaiing;
            // The translation taken from the fourth column is put back afterwards, so the result
            // keeps the original origin.
            Trans.Verplaats(Kolommen[3]); // Verplaats achteraf weer terug
         }
      
         return Trans;
      }


      /// <summary>
      ///   methode NewBasisVlakPlatNormaalPunt
      /// </summary>
      public DhGeBasisVlakPlat NewBasisVlakPlatNormaalPunt(DhGeRichting Normaal, DhGePunt Punt)
      {    
         return new DhGeBasisVlakPlat(Normaal, Punt);   
      }

      /// <summary>
      ///   methode NewBasisVlakPlat
      /// </summary>
      public DhGeBasisVlakPlat NewBasisVlakPlat(DhGeRichting X, DhGeRichting Y, DhGePunt Punt)
      {    
         return new DhGeBasisVlakPlat(X,Y,Punt);   
      }
  

      /// <summary>
      ///   methode NewTekstElement
      /// </summary>
      public DhGeTekstElement NewTekstElement(String Tekst, DhGePunt Punt, DhGeRichting Richting, DhGeRichting Normaal)
      {    
         return new DhGeTekstElement(Tekst, Punt, Richting, Normaal);   
      }

      /// <summary>
      ///   methode NewTekstElementBasisVlak
      /// </summary>
      public DhGeTekstElement NewTekstElementBasisVlak(String Tekst, DhGeBasisVlakPlat BasisVlak)
      {    
         return new DhGeTekstElement(Tekst, BasisVlak);   
      }
      
      public DhGeTekenStijl GetTekenStijl(
         DhGeDefinities          AfbeeldDefinities, 
         Guid ObjectGuid)
      {
         // Throws InvalidCastException when the guid refers to a definition that is not a drawing
         // style.
         return (DhGeTekenStijl)AfbeeldDefinities[ObjectGuid];
      }

      public DhGeVlakMassief ZoekStijlMassief(
         DhGeDefinities          AfbeeldDefinities, 
         int                     Schaal, 
         DhGeVlakStijl   VlakStijl)
      {
         DhGeVlakMassief massief =null;
         AfbeeldDefinities.ZoekStijl(VlakStijl,Schaal, out massief );
         
         return massief;
      }


      public DhGeVlakStijl ZoekStijlVlakArceringen(
         DhGeDefinities          AfbeeldDefinities, 
         int                     Schaal,
         DhGeVlakStijl VlakStijl)
      {
         DhGeVlakStijl           Vlakarceringen = null;

         List<DhGeVlakArcering>  LijstArceringen = null;

         AfbeeldDefinities.ZoekStijl(VlakStijl, Schaal, out LijstArceringen);

         // Returns null rather than an empty style when no hatchings are found for this scale.
         if((LijstArceringen != null) && (LijstArceringen.Count >0))
         {
            Vlakarceringen = new DhGeVlakStijl();

            for(int i=0;i<LijstArceringen.Count;i++)
            {
               Vlakarceringen.Add(LijstArceringen[i]);
            }
         }

         return Vlakarceringen;
      }

      public void VoegTekenStijlToe(
         DhGeDefinities          AfbeeldDefinities, 
         DhGeTekenStijl TekenStijl)
      {
         AfbeeldDefinities.Add(TekenStijl);
      }

      public void VoegTekenStijlDefinitieToe(
         DhGeDefinities          AfbeeldDefinities, 
         DhGeTekenStijlDefinitie TekenStijlDefinitie)
      {
         AfbeeldDefinities.Add(TekenStijlDefinitie);
      }


      /// <summary>
      ///   methode PuntTolerantie
      /// </summary>
      public double PuntTolerantie
      {
         // This is static state, so changing it affects every point comparison in the process, not
         // just this instance.
         get{return DhGePunt.PuntTolerantie;}
         set{DhGePunt.PuntTolerantie = value;}
      }

      public double GeefSchaal(int Index)
      {
         return DhGeSchaalSet.GeefSchaal(Index);
      }

      /// <summary>
      /// De maximale hoek die richtingen mogen afwijken om identiek te zijn beschouwd te worden.
      /// </summary>
      public double HoekTolerantie
      {
         // This is static, so it is shared by every direction comparison in the process.
         get{return DhGeRichting.HoekTolerantie;}
         set{DhGeRichting.HoekTolerantie = value;}
      }

      /// <summary>
      ///   methode XAs
      /// </summary>
      public DhGeRichting XAs()
      {
         return DhGeRichting.XAs();  
      }

      /// <summary>
      ///   methode NewRichtingXYZ
      /// </summary>
      public DhGeRichting NewRichtingXYZ(double x, double y , double z)
      {
         return new DhGeRichting(x, y, z);  
      }

      /// <summary>
      ///   De richting Van-tot
      /// </summary>
      public DhGeRichting NewRichtingVanTot(DhGePunt Van, DhGePunt Tot)
      {
         return new DhGeRichting(Van, Tot);  
      }

      /// <summary>
      /// Het uitwendig product van de eenheidsvectoren van P1 en P2
      /// </summary>
      public DhGeRichting NewRichtingUitProduct(DhGeRichting P1, DhGeRichting P2)
      {
         return DhGeRichting.UitProduct(P1, P2);  
      }

      /// <summary>
      /// methode NewBoundingBoxPunten
      /// </summary>
      public DhGeBoundingBox NewBoundingBoxPunten(
      DhGePunt P1,
      DhGePunt P2)
      {
         return new DhGeBoundingBox(P1,P2);
      }

      #endregion
      #region Massieve stijlen --- de opdracht methode ---
     
      /// <summary>
      ///    Geeft de mengkleur van de texture
      /// </summary>
      public bool GeefMengKleur(DhGeVlakTexture VlakTexture, out byte Rood, out byte Groen, out byte Blauw, out byte Alpha)
      {
         // Opaque black is the default when the texture has no blend colour. The return value
         // tells whether a real colour was present.
         Rood  = 0;
         Groen = 0;
         Blauw = 0;
         Alpha = 255;

         if(VlakTexture.MengKleur != null) // Nullable
         {
            Rood  = ((System.Drawing.Color) VlakTexture.MengKleur).R;
            Groen = ((System.Drawing.Color) VlakTexture.MengKleur).G;
            Blauw = ((System.Drawing.Color) VlakTexture.MengKleur).B;
            Alpha = ((System.Drawing.Color) VlakTexture.MengKleur).A;
         }

         return (VlakTexture.MengKleur != null); // Nullable
      }

      /// <summary>
      ///    Geeft de massieve kleur 
      /// </summary>
      public void GeefMassieveKleur(
               DhGeVlakMassief VlakMassief, 
         out   byte Rood, 
         out   byte Groen, 
         out   byte Blauw, 
         out   byte Alpha)
      {
         System.Drawing.Color kleur = VlakMassief.KleurMetAlpha;
         Rood  = kleur.R;
         Groen = kleur.G;
         Blauw = kleur.B;
         Alpha = kleur.A;
      }

      public void ZetMassieveKleur(DhGeVlakMassief VlakMassief, 
               byte Rood, 
               byte Groen, 
               byte Blauw, 
               byte Alpha)
      {
         VlakMassief.KleurMetAlpha = System.Drawing.Color.FromArgb(Alpha,Rood, Groen, Blauw);
      }

      public bool GeefStempel3DKleur(DhGeGeometrie geom, DhGeElement element, out byte Rood, out byte Groen, out byte Blauw)
         {
            Rood = 0;
            Groen = 0;
            Blauw = 0;

            // Returns false and leaves the outputs black when there is no geometry, element,
            // non-empty 3D stamp or colour. Only DhException is swallowed.
            try
            {
               if (geom == null || element == null)
               {
                  return false;
               }

               // Haal de 3D-stempel op 
               Guid StijlDef = element.StijlDefObjectId;
               // Throws NullReferenceException, not DhException, when the style definition is
               // missing or of another type. The catch below does not handle that case.
               DhGeAfbeeldStempel3D Stempel3D = (geom.AfbeeldDefinities[StijlDef] as DhGeAfbeeldstijlDefinitie).Stempel3D;
               if (Stempel3D == null || Stempel3D.IsLeeg)
               {
                  return false;
               }

               if (Stempel3D.Kleur == null)
               {
                  return false;
               }

               System.Drawing.Color Kleur = (System.Drawing.Color)Stempel3D.Kleur; // Nullable
               Rood = Kleur.R;
               Groen = Kleur.G;
               Blauw = Kleur.B;

               return true;
            }
            catch (DhException) // Catch componenten exeptie
            {
            }

            return false;
         }

      /// <summary>
      ///    Geeft de 3D-mengkleur op van het element
      /// </summary>
      public bool GeefStempel3DMengkleur(DhGeGeometrie geom, DhGeElement element, out byte Rood, out byte Groen, out byte Blauw)
      {
         Rood = 0;
         Groen = 0;
         Blauw = 0;
            
         try
         {
            if(geom == null || element == null)
            {
               return false;
            }
            
            // Haal de 3D-stempel op 
            Guid StijlDef = element.StijlDefObjectId;
            DhGeAfbeeldStempel3D  Stempel3D = (geom.AfbeeldDefinities[StijlDef] as DhGeAfbeeldstijlDefinitie).Stempel3D;
            if(Stempel3D == null || Stempel3D.IsLeeg)
            {
               return false;
            }
            
            if(Stempel3D.MengKleur == null)
            {
               return false;
            }

            System.Drawing.Color Kleur = (System.Drawing.Color)Stempel3D.MengKleur; // Nullable
            Rood  = Kleur.R;
            Groen = Kleur.G;
            Blauw = Kleur.B;
               
            return true;
         }
         catch(DhException) // Catch componenten exeptie
         {
         } 
            
         return false;
      }

      /// <summary>
      ///    Geeft de 3D-transparantie op van het element
      /// </summary>
      public bool GeefStempel3DTransparantie(DhGeGeometrie geom, DhGeElement element, out int transparantie)
      {
         transparantie = 0;
         
         try
         {
            if(geom == null || element == null)
            {
               return false;
            }
            
            // Haal de 3D-stempel op 
            Guid StijlDef = element.StijlDefObjectId;
            DhGeAfbeeldStempel3D  Stempel3D = (geom.AfbeeldDefinities[StijlDef] as DhGeAfbeeldstijlDefinitie).Stempel3D;
            if(Stempel3D == null || Stempel3D.IsLeeg)
            {
               return false;
            }
            
            if(Stempel3D.KleurTransparantie == null)
            {
               return false;
            }
            transparantie  = (int)Stempel3D.KleurTransparantie; // Nullable
               
            return true;
         }
         catch(DhException) // Catch componenten exeptie
         {
         } 
            
         return false;
      }

      /// <summary>
      ///    Geeft de 3D-weerschijnfactor op van het element
      /// </summary>
      public bool GeefStempel3DWeerschijnFactor(DhGeGeometrie geom, DhGeElement element, out int weerschijnFactor)
      {
         // Returns 50 when no reflection factor is available.
         weerschijnFactor = 50;
         
         try
         {
            if(geom == null || element == null)
            {
               return false;
            }
            
            // Haal de 3D-stempel op 
            Guid StijlDef = element.StijlDefObjectId;
            DhGeAfbeeldStempel3D  Stempel3D = (geom.AfbeeldDefinities[StijlDef] as DhGeAfbeeldstijlDefinitie).Stempel3D;
            if(Stempel3D == null || Stempel3D.IsLeeg)
            {
               return false;
            }
            
            if(Stempel3D.WeerschijnFactorKleur == null)
            {
               return false;
            }
            weerschijnFactor  = (int)Stempel3D.WeerschijnFactorKleur; // Nullable
               
            return true;
         }
         catch(DhException) // Catch componenten exeptie
         {
         } 
            
         return false;
      }

      /// <summary>
      ///    Geeft de parameterstring op van het element
      /// </summary>
      public string GeefStempel3DParameterString(DhGeGeometrie geom, DhGeElement element)
      {
         // The codes are evaluated against the element's material id. Any DhException leaves the
         // result empty.
         string parString = "";

         try
         {
            if (geom == null || element == null)
            {
               return "";
            }

            // Haal de 3D-stempel op 
            Guid StijlDef = element.StijlDefObjectId;
            DhGeAfbeeldStempel3D Stempel3D = (geom.AfbeeldDefinities[StijlDef] as DhGeAfbeeldstijlDefinitie).Stempel3D;
            if (Stempel3D == null || Stempel3D.IsLeeg)
            {
               return "";
            }

            // Evalueer de codes en vervang ze
            List<string> Info = Stempel3D.BepaalCodes(element.MateriaalId.Id);
            parString = DhGeModelPlaatsing.VervangParameterCodes(parString, Info);

         }
         catch (DhException) // Catch componenten exeptie
         {
         }

         return parString;
      }

      /// <summary>
      ///    Geeft de rood-groen-blauw waarden van een kleurstring
      ///    Werkt alleen als WaardeType = Color
      /// </summary>
      public void GeefRGBVanKleurString(string KleurStr, eItemWaardeType WaardeType, out byte Rood, out byte Groen, out byte Blauw, out byte Alpha)
      {
         // The outputs stay opaque black unless the type is Color and the string parses to a
         // colour.
         Rood  = 0;
         Groen = 0;
         Blauw = 0;
         Alpha = 255;

         if(WaardeType == eItemWaardeType.DhKleur)
         {
            System.Drawing.Color? Kleur = DhWaarde.StringToColor(KleurStr);
            if(Kleur != null)
            {
               System.Drawing.Color kl = (System.Drawing.Color) Kleur;
               Rood  = kl.R;
               Groen = kl.G;
               Blauw = kl.B;
               Alpha = kl.A;
            }
         }
      }

      #endregion

      #region LijnStijl

      /// <summary>
      ///    Geefthe kleur van de LijnStijl
      /// </summary>
      public void GeefKleur(DhGeSchaalLijnStijl LijnStijl, out byte Rood, out byte Groen, out byte Blauw, out byte Alpha)
      {
         System.Drawing.Color kleur = LijnStijl.Kleur;
         Rood  = kleur.R;
         Groen = kleur.G;
         Blauw = kleur.B;
         Alpha = kleur.A;
      }


      /// <summary>
      ///    Geeft de kleur van een tekst
      /// </summary>
      public void GeefTekstKleur(DhGeTekstStijl TekstStijl, out byte Rood, out byte Groen, out byte Blauw, out byte Alpha)
      {
         System.Drawing.Color kleur = TekstStijl.Kleur;
         Rood  = kleur.R;
         Groen = kleur.G;
         Blauw = kleur.B;
         Alpha = kleur.A;
      }

      /// <summary>
      ///    Zet de kleur van de LijnStijl.
      ///    De alfa-term heeft GEEN effect bij COM-gebruik
      /// </summary>
      public void ZetKleur(DhGeSchaalLijnStijl LijnStijl, byte Rood, byte Groen, byte Blauw, byte Alpha)
      {
         LijnStijl.Kleur= System.Drawing.Color.FromArgb(Alpha,Rood, Groen, Blauw);

      }

      /// <summary>
      ///    Zet de kleur van het element.
      ///    De alfa-term heeft GEEN effect bij COM-gebruik
      /// </summary>
      public void ZetElementKleur(DhGe0DElement Element, byte Rood, byte Groen, byte Blauw, byte Alpha)
      {
         Element.Kleur= System.Drawing.Color.FromArgb(Alpha,Rood, Groen, Blauw);
      }

      /// <summary>
      ///    Zet de kleur van de tekststijl
      /// </summary>
      public void ZetTekstKleur(DhGeTekstStijl TekstStijl, byte Rood, byte Groen, byte Blauw, byte Alpha)
      {
         TekstStijl.Kleur= System.Drawing.Color.FromArgb(Alpha,Rood, Groen, Blauw);
      }

      /// <summary>
      ///    Geeft het type van LijnStijl op
      ///    De waarden staan gedefinieerd in LijnTypeVoorCom
      /// </summary>
      public int GeefLijnType(DhGeSchaalLijnStijl LijnStijl)
      {
         // Maps through the COM enum because its numeric values differ from DashStyle. Any style
         // not listed, such as DashStyle.Custom values outside the switch, is reported as Solid.
         switch(LijnStijl.LijnType)
         {
            case System.Drawing.Drawing2D.DashStyle.Custom     : return (int)LijnTypeVoorCom.Custom;
            case System.Drawing.Drawing2D.DashStyle.Dash       : return (int)LijnTypeVoorCom.Dash;
            case System.Drawing.Drawing2D.DashStyle.DashDot    : return (int)LijnTypeVoorCom.DashDot;
            case System.Drawing.Drawing2D.DashStyle.DashDotDot : return (int)LijnTypeVoorCom.DashDotDot;
            case System.Drawing.Drawing2D.DashStyle.Dot        : return (int)LijnTypeVoorCom.Dot;
            case System.Drawing.Drawing2D.DashStyle.Solid      : return (int)LijnTypeVoorCom.Solid;
         }
         return (int)LijnTypeVoorCom.Solid;
      }

      /// <summary>
      ///    Zet het LijnType van een LijnStijl.
      ///    De waarden zijn gedefinieerd in LijnTypeVoorCom
      /// </summary>
      public void ZetLijnType(DhGeSchaalLijnStijl LijnStijl, int ComLijnType)
      {
         // Unknown numbers fall back to Solid, so every int from COM yields a valid line type.
         switch(ComLijnType)
         {
            case (int)LijnTypeVoorCom.Custom      : LijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Custom   ;break;
            case (int)LijnTypeVoorCom.Dash        : LijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash     ;break;
            case (int)LijnTypeVoorCom.DashDot     : LijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.DashDot  ;break;
            case (int)LijnTypeVoorCom.DashDotDot  : LijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.DashDotDot;break;
            case (int)LijnTypeVoorCom.Dot         : LijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dot      ;break;
            case (int)LijnTypeVoorCom.Solid       : LijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Solid    ;break;
            default                               : LijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Solid    ;break;
         }
      }

      #endregion

      /// <summary>
      ///   methode XmlLeesGeometrie
      /// </summary>
      public DhGeGeometrie XmlLeesGeometrie(String GeometrieFileNaam, String ForceerDirectory)
      {    
         DhGeGeometrie Geometrie = null;

         try
         {
            DhGeDocument Doc= new DhGeDocument();
            String BestandsNaam = Path.GetFileNameWithoutExtension(GeometrieFileNaam);
            // With no forced directory, the directory of the given file is used, and the temp
            // directory if the name has none. The extension of the given name is always replaced
            // by ".xml".
            if(ForceerDirectory.Equals(String.Empty))
            {
               ForceerDirectory = Path.GetDirectoryName(GeometrieFileNaam);
               if(ForceerDirectory.Equals(String.Empty))
               {
                  ForceerDirectory = Path.GetTempPath();                     
               }
            }

            // Bouw de volledige bestandsnaam met omschrijving uit directory en bestandsnaam
            String VolledigeNaam = "";
            // A separator is added only when the directory does not already end with one. This
            // avoids a double separator.
            if(ForceerDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
               VolledigeNaam = ForceerDirectory      + BestandsNaam + ".xml";
            } else
            {      
               VolledigeNaam = ForceerDirectory + Path.DirectorySeparatorChar + BestandsNaam  + ".xml";
            }

            Doc.ForceerBestandsNaam(VolledigeNaam);
            DhGeInhoud Inhoud = Doc.Inhoud as DhGeInhoud;
            // Content that is not a DhGeInhoud yields null, the same result as a library
            // exception.
            if (Inhoud == null)
               Geometrie = null;
            else
               Geometrie = Inhoud.Container;
         }
         catch (DhException)
         {
            return null;
         }
         
         return Geometrie;
      }

      /// <summary>
      /// Ontleedt een XML-stuk met daarin DhGeInhoud-informatie en geeft de bijbehorende
      /// DhGeGeometrie terug.
      /// </summary>
      /// <param name="DhGeInhoudObject">De te ontleden XML-string.</param>
      /// <remarks>Deze methode is bedoeld voor gebruik vanuit de DDXL-omgeving.
      /// De DhGeInhoudObject moet worden doorgegeven als een string. In principe kan deze ook
      /// door DDXL zelf worden gegenereerd met de methodes ToXmlString of Clone.</remarks>
      /// <returns>Als het lukt wordt een DhGeGeometryObject teruggegeven (anders null).</returns>
      public DhGeGeometrie HaalGeometrieUitXmlString(String DhGeInhoudObject)
      {
         DhGeGeometrie Geometrie;
         try
         {
            DhGeInhoud Inhoud = null;
            LorsaLin.DhBasisObject Basis = LorsaLin.DhBasisObject.XmlReadString(DhGeInhoudObject) as LorsaLin.DhBasisObject;
            // Any object that is not a DhGeInhoud gives null rather than an exception.
            if (Basis != null && Basis is DhGeInhoud)
            {
               Inhoud = Basis as DhGeInhoud;
            }

            if (Inhoud != null)
            {
               Geometrie = Inhoud.Container;
            }
            else
            {
               Geometrie = null;
            }
         }
         catch (DhException)
         {
            return null;
         }

         return Geometrie;
      }
      

      /// <summary>
      /// Schrijft de geometrie naar een XML-string
      /// </summary>
      /// <param name="Geo">Een DhGeGeometrie-object</param>
      /// <remarks>Deze methode is bedoeld voor gebruik vanuit Las en Gis.
      /// De aanroepende omgeving moet zelf een DhGeInhoud-object genereren met daarin
      /// het DhGeGeometrie-object van belang.</remarks>
      /// <returns>Een string met daarin de XMl.</returns>
      public String SchrijfGeometrieNaarXmlString(DhGeGeometrie Geo)
      {
         // The geometry is wrapped in a new DhGeInhoud before writing, so the string can be read
         // back by HaalGeometrieUitXmlString.
         DhGeInhoud Geometrie = new DhGeInhoud();
         Geometrie.Container = Geo;
         var Ret = Geometrie.XmlWriteString();
         return Ret;
      }

      /// <summary>
      ///   Schrijft een BasisVlakPlat naar een xml-String.
      /// </summary>
      public String SchrijfBasisVlakPlatNaarXmlString(DhGeBasisVlakPlat BasisVlak)
      {
         XmlDocument XmlDoc = new XmlDocument();
         BasisVlak.XmlWrite(XmlDoc);
         return XmlDoc.InnerXml;
      }


      /// <summary>
      ///   methode XmlSchrijfGeometrie
      /// </summary>
      public void  XmlSchrijfGeometrie(
      DhGeGeometrie Geometrie,
      String GeometrieFileNaam, 
      String ForceerDirectory)
      {    
         DhGeDocument    Document    = new DhGeDocument();
         String BestandsNaam = Path.GetFileNameWithoutExtension(GeometrieFileNaam);
         
         // Without a forced directory, the file is written under the root CAD path and always gets
         // ".xml". Only with a forced directory is the original extension kept.
         if (ForceerDirectory.Equals(String.Empty))
         {
            Document.BestandsNaam = DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.DigiHuis) + Path.DirectorySeparatorChar + BestandsNaam + ".xml";                     
         } else
         {
            // Bouw de volledige bestandsnaam met omschrijving uit directory en bestandsnaam
            String VolledigeNaam = "";
            if(ForceerDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
               VolledigeNaam = ForceerDirectory      + BestandsNaam + ".xml";
            } else
            {
               if(Path.GetExtension(GeometrieFileNaam) == "")
               {
                  VolledigeNaam = ForceerDirectory + Path.DirectorySeparatorChar + BestandsNaam + ".xml";
               }
               else
               {
                  VolledigeNaam = ForceerDirectory + Path.DirectorySeparatorChar + BestandsNaam + Path.GetExtension(GeometrieFileNaam);
               }
            }

            Document.ForceerBestandsNaam(VolledigeNaam);
         }

         // The description is the bare file name without directory or extension.
         Document.Omschrijving = BestandsNaam;

         DhGeInhoud Inhoud = new DhGeInhoud();
         Inhoud.Container = Geometrie;
         Document.Inhoud   = Inhoud;

         Document.Opslaan(); 
      }

      /// <summary>
      ///   methode GeefAantalParameterPunten
      /// </summary>
      public int GeefAantalParameterPunten(DhGeElementen Model)
      {
         return Model.GeefParameterPunten().Length;
      }


      /// <summary>
      ///   methode GeefParameterPunt
      /// </summary>
      public DhGeParameterPunt GeefParameterPunt(DhGeElementen Model, int Index)
      {
         // The parameter points are recomputed on every call, so looping over all indices repeats
         // that work each time.
         return Model.GeefParameterPunten()[Index];
      }

      /// <summary>
      ///   methode ZonderMateriaalId
      /// </summary>
      public DhGeObjectId ZonderMateriaalId()
      {
         return DhGeElement.ZonderMateriaalId;
      }

      /*************************Methoden SnedeType en DhGe2DModel bv******************/
      /// <summary>
      ///   Methode die de naam van een snede teruggeeft, gegeven het snedetype
      /// </summary>
      public String SnedeNaarString(SnedeType Snede)
      {
         return DhGe2DModel.SnedeNaarString(Snede);
      }

      /// <summary>
      ///   Methode die het snedetype teruggeeft, gegeven de naam van een snede.
      /// </summary>
      public SnedeType StringNaarSnede(String Naam)
      {
         return DhGe2DModel.StringNaarSnede(Naam);
      }

      /// <summary>
      ///   Methode die het basisvlak van een snede teruggeeft, gegeven het snedetype
      /// </summary>
      public DhGeBasisVlak SnedeNaarBasisVlak(SnedeType Snede)
      {
         return DhGe2DModel.SnedeNaarBasisVlak(Snede);
      }


      /// <summary>
      ///   Methode die het snedetype teruggeeft, gegeven een basisvlak
      /// </summary>
      public SnedeType BasisVlakNaarSnede(DhGeBasisVlakPlat Plat)
      {
         return DhGe2DModel.BasisVlakNaarSnede(Plat);
      }

      /*************************Methoden DhGeModelPlaatsing**************************************/

      /// <summary>
      /// Geeft het aantal tekstwaardes van een ModelPlaatsing
      /// </summary>
      public int AantalTekstwaardes(DhGeModelPlaatsing ModelPlaatsing)
      {
         int retwaarde = 0;
         if(ModelPlaatsing.TekstWaardes != null)
         {
            retwaarde =  ModelPlaatsing.TekstWaardes.Count;
         }
         return retwaarde;
      }

      /// <summary>
      ///    Geeft de code van een tekstwaarde in de ModelPlaatsing
      /// </summary>
      public String GeefTekstWaardeCode(DhGeModelPlaatsing ModelPlaatsing, int Index)
      {
         // Only the upper bound is checked. A negative index throws, and a null TekstWaardes list
         // also throws here, unlike in AantalTekstwaardes.
         if(Index < ModelPlaatsing.TekstWaardes.Count)
         {
            return ModelPlaatsing.TekstWaardes[Index].Bron;
         }
         return "";
      }

      /// <summary>
      ///   Geeft de waarde van een tekstwaarde in de ModelPlaatsing
      /// </summary>
      public String  GeefTekstWaarde(DhGeModelPlaatsing ModelPlaatsing,int Index)
      {
         if(Index < ModelPlaatsing.TekstWaardes.Count)
         {
            return ModelPlaatsing.TekstWaardes[Index].Doel;
         }
         return "";
      }

      /// <summary>
      ///   Bepaalt de piramide dimensie
      /// </summary>
      public int BepaalPiramideDimensie(DhGePunt Punt1Onder, DhGePunt Punt2Onder, DhGePunt Punt1Boven, DhGePunt Punt2Boven,
                                        DhGePunt RotatiePunt, DhGeHoogteInfo Hoogte)
      {
         return DhGe3DPiramide.BepaalDimensie(Punt1Onder, Punt2Onder, Punt1Boven, Punt2Boven, 
                                              RotatiePunt, Hoogte, DhGeRichting.ZAs());
      }

      /// <summary>
      ///   Zet font types
      /// </summary>
      public void ZetFontType(DhGeTekstStijl TekstStijl,
                              bool Regular, bool Bold, bool Italic, bool Strikeout, bool Underline)
      {
         // Regular first clears all styles. The other flags are only added, and passing false
         // for them keeps any style already set.
         if(Regular)
         {
            TekstStijl.TekstType = FontStyle.Regular;
         }

         if (Bold)
         {
            TekstStijl.TekstType |= FontStyle.Bold;
         }

         if (Italic)
         {
            TekstStijl.TekstType |= FontStyle.Italic;
         }

         if (Strikeout)
         {
            TekstStijl.TekstType |= FontStyle.Strikeout;
         }

         if (Underline)
         {
            TekstStijl.TekstType |= FontStyle.Underline;
         }
      }


      /// <summary>
      ///   isBold
      /// </summary>
      public bool IsFontBold(DhGeTekstStijl TekstStijl)
      {
         if((TekstStijl.TekstType & FontStyle.Bold) == FontStyle.Bold)
         {
            return true;
         }
         return false;
      }
      /// <summary>
      ///   IsFontItalic
      /// </summary>
      public bool IsFontItalic(DhGeTekstStijl TekstStijl)
      {
         if((TekstStijl.TekstType & FontStyle.Italic) == FontStyle.Italic)
         {
            return true;
         }
         return false;
      }

      /// <summary>
      ///   IsStrikeout
      /// </summary>
      public bool IsFontStrikeout(DhGeTekstStijl TekstStijl)
      {
         if((TekstStijl.TekstType & FontStyle.Strikeout) == FontStyle.Strikeout)
         {
            return true;
         }
         return false;
      }

      /// <summary>
      ///   IsUnderline
      /// </summary>
      public bool IsFontUnderline(DhGeTekstStijl TekstStijl)
      {
         if((TekstStijl.TekstType & FontStyle.Underline) == FontStyle.Underline)
         {
            return true;
         }
         return false;
      }

      public void ZetIsRechtsDraaiend(DhGeElementen Elementen, bool IsRechtsDraaiend)
      {
         for (int i = 0; i < Elementen.Count; i++)
         {
            if (Elementen[i] is DhGeModelPlaatsing)
            {
               DhGeModelPlaatsing ModelPlaatsing = Elementen[i] as DhGeModelPlaatsing;
               DhGeRichting normaal = ModelPlaatsing.Normaal;
               // Only elements whose normal has a negative component sum and whose height is
               // variable are changed. For example, a normal of (0, 0, -1) qualifies and (0, 0, 1)
               // does not.
               if (normaal.x + normaal.y + normaal.z < 0 && ModelPlaatsing.HoogteInfo.ElementHoogteVariabel)
               {
                  ModelPlaatsing.IsRechtsDraaiend = IsRechtsDraaiend;
               }
            }
            else if (Elementen[i] is DhGe2DPiramide)
            {
               DhGe2DPiramide piramide2D = Elementen[i] as DhGe2DPiramide;
               DhGeRichting normaal = piramide2D.LokaalStelsel.Normaal;
               if (normaal.x + normaal.y + normaal.z < 0 && piramide2D.HoogteInfo.ElementHoogteVariabel)
               {
                  piramide2D.LokaalStelsel.IsRechtsDraaiend = IsRechtsDraaiend;
               }
            }
            else if (Elementen[i] is DhGe3DPiramide)
            {
               DhGe3DPiramide piramide3D = Elementen[i] as DhGe3DPiramide;
               DhGeRichting normaal = piramide3D.LokaalStelsel.Normaal;
               if (normaal.x + normaal.y + normaal.z < 0 && piramide3D.HoogteInfo.ElementHoogteVariabel)
               {
                  piramide3D.LokaalStelsel.IsRechtsDraaiend = IsRechtsDraaiend;
               }
            }
         }
      }

      public DhGe2DVlakvormigePlaatsing New2DVlakvormigePlaatsing(DhGeElement Element, DhGeAfbeeldInfo AfbInfo)
      {
         return new DhGe2DVlakvormigePlaatsing(Element, AfbInfo);
      }

      public DhGe2DLijnvormigePlaatsing New2DLijnvormigePlaatsing(DhGeElement Element, DhGeAfbeeldInfo AfbInfo)
      {
         return new DhGe2DLijnvormigePlaatsing(Element, AfbInfo);
      }

      /// <summary>
      ///    Als dat mogelijk is veranderd de piramide in een 2D piramide. Dit is alleen mogelijk als het een 2D element betreft.
      /// </summary>
      public DhGeElementen Maak2DPiramidesIndienMogelijk(DhGeElementen Elementen)
      {
         // The list is walked backwards so that replacing an entry at index i keeps the indices
         // still to be visited valid.
         for (int i = Elementen.Count - 1; i >= 0; i--)
         {
            if (Elementen[i] is DhGe2DElement && !(Elementen[i] is DhGe2DPiramide))
            {
               DhGe2DElement Element2D = Elementen[i] as DhGe2DElement;
               double a = 0;
               double b = 0;
               if (Element2D.HoogteInfo != null)
               {
                  Element2D.HoogteInfo.GeefAfbeeldHoogte(out a, out b);
               }
               // Only elements whose second display height is 0 are turned into a 2D pyramid.
               // Elements with no height info count as 0 here.
               if (b == 0 && DhGe2DPiramide.Is2DPiramide(Element2D.Oppervlak))
               {
                  DhGe2DPiramide piramide2D = new DhGe2DPiramide(Element2D);
                  // The converted element takes the same position in the list, so the order of the
                  // elements stays the same.
                  Elementen.RemoveAt(i);
                  Elementen.Insert(i, piramide2D);
               }
            }
         }
         return Elementen;
      }

      internal static void KopieTekstwaardes(DhGe3DVormvastePlaatsing vormvast, DhStringMappings info = null)
      {
         // An explicit info passed by the caller wins over the placement's own text values. The
         // outer values are therefore not overwritten by nested ones.
         if (vormvast.TekstWaardes != null && info == null)
         {
            info = vormvast.TekstWaardes;
         }
         // Walks the elements of the definition behind this placement. Nested placements are
         // handled recursively and pass down the text values of the outermost placement that has
         // them.
         foreach (var elem in (vormvast.NaarContainer().ModelDefinities[vormvast.Code] as DhGe3DVormvasteDefinitie).Elementen)
         {
            if (elem is DhGe3DVormvastePlaatsing)
            {
               KopieTekstwaardes(elem as DhGe3DVormvastePlaatsing, info);
            }
            else if (elem is DhGeMassiefElement && info != null)
            {
               for (int i = 0; i < info.Count; i++)
               {
                  (elem as DhGeMassiefElement).ZetInfo(info[i].Bron, info[i].Doel);
               }
            }
         }
      }

      /// <summary>
      ///    Geeft het arceerpatroon dat zich bevindt in een DhGeMassiefElement. Als er meerdere DhGeMassiefElementen zijn
      ///    dan wordt het eerst gevonden arceerpatroon gegeven. Als er geen arceerpatroon is, dan wordt een lege string terug
      ///    gegeven.
      /// </summary>
      /// <param name="geom">Geometrie object dat het Model3D bevat.</param>
      public String GeefArceerPatroonUitModel3D(DhGeGeometrie geom)
      {
         string retval = "";

         // The text values are copied into the massive elements first, so the "ArceerPatroon" info
         // can be read after expansion.
         foreach (DhGeElement elem in geom.Model3D)
         {
            if (elem is DhGe3DVormvastePlaatsing)
            {
               KopieTekstwaardes(elem as DhGe3DVormvastePlaatsing);
            }
         }

         DhGe3DModel Model3D = new DhGe3DModel()
         {
            Parent = geom,
         };
         // The dependent elements are expanded into a temporary model. The shape-fixed placements
         // themselves are filtered out, which leaves their expanded elements to search.
         geom.Model3D.PlaatsAfhankelijkeElementenPartieel(Model3D, (e, _) => !(e is DhGe3DVormvastePlaatsing));
         foreach (DhGeElement element in Model3D)
         {
            if (element is DhGeMassiefElement)
            {
               string arceerpatroon = (element as DhGeMassiefElement).GeefInfo("ArceerPatroon");
               if (arceerpatroon != null)
               {
                  retval = arceerpatroon;
                  // Stops at the first element that has a pattern. Later elements are ignored.
                  break;
               }
            }
         }
         return retval;
      }

      public DhGe2DVlakvormigePlaatsing VerdikLijnvormigePlaatsing(DhGeGeometrie Geometrie, DhGe2DLijnvormigePlaatsing lvp)
      {
         DhGe2DVlakvormigePlaatsing vlv = null;
         // The offset contour is built on the other side of the polyline, using the negated Z axis
         // as the side. It becomes either the hole or the return path of the thickened shape.
         DhGePolylijn contour = lvp.Polylijn.MaakOffset(-(DhGeRichting)DhGeRichting.ZAs());
         DhGe2DVlakvormigeDefinitie vvd = null;
         foreach (IDhGeModelDefinitie def in Geometrie.ModelDefinities)
         {
            // A definition matches when its code starts with the first three characters of the
            // placement code and the viewing mode is the same. The first match wins. A placement
            // code shorter than three characters makes Substring throw.
            if (def is DhGe2DVlakvormigeDefinitie && def.Code.StartsWith(lvp.Code.Substring(0, 3) /* Uitgangscode */) && lvp.AfbeeldInfo.Kijkwijze == (def as DhGe2DVlakvormigeDefinitie).PlaatsAfbeeldInfo.Kijkwijze)
            {
               vvd = def as DhGe2DVlakvormigeDefinitie;
               break;
            }
         }
         if (vvd != null)
         {
            vlv = vvd.MaakPlaatsing() as DhGe2DVlakvormigePlaatsing;
            vlv.StijlObjectId = lvp.StijlObjectId;
            vlv.StijlDefObjectId = lvp.StijlDefObjectId;
            vlv.MateriaalId = lvp.MateriaalId;
            vlv.MateriaalOverschrijven = lvp.MateriaalOverschrijven;
            vlv.AfbeeldInfo = lvp.AfbeeldInfo;
            vlv.Laag = lvp.Laag;
            vlv.SchaalSet = lvp.SchaalSet;

            if (lvp.Polylijn.IsGesloten())
            {
               DhGeOppervlak vlak = new DhGeOppervlak(new DhGePolygoon(lvp.Polylijn));
               DhGeTransformatie b = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.YAs(), DhGeRichting.ZAs(), -(vlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong);
               contour.Transformeer(b);
               vlak.Gaten.Add(new DhGePolygoon(contour));
               vlv.Oppervlak = vlak;
            }
            else
            {
               contour.DraaiOm();
               DhGePolylijn pl = new DhGePolylijn(lvp.Polylijn);
               pl.AddLijn(new DhGePunt(contour.GeefStartPunt()));
               pl.Add(contour);
               pl.Sluit();
               vlv.Oppervlak.Buitenkant = new DhGePolygoon(pl);
            }

            // The shape was built in local coordinates. Only this step moves it to the global
            // position of the original placement.
            vlv.Transformeer(lvp.NaarGlobaal);
         }

         // Null when no matching surface definition was found.
         return vlv;
      }
      #endregion

   }
}
