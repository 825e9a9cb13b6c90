/*
 * Reads and writes the layer name of a single geometry element for recipe info operations. Reading
 * returns the name of the element's Laag. Writing requires a string and replaces the element's
 * layer with a new DhGeLaag built from it. Other geometry values pass the first check but are
 * rejected before anything changes.
 */
using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// Laag is een tekenstring met de naam van de laag
   /// </summary>
   class DhReInfoTypeLaag : DhReInfoType
   {
      public DhReInfoTypeLaag()
         : base("Laag", false, true)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         object infoVarWaarde = InfoVar.Waarde;
         if (!(infoVarWaarde is DhGeElement)) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
            return r;
         }
         string info = "";
         // The result is the name of the layer object, so two elements on layers with the same
         // name give the same string.
         info = (infoVarWaarde as DhGeElement).Laag.Naam;
         if (!ResultaatVar.ControleerEnZetWaarde(info)) {
            r.Resultaat = false;
            r.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
            return r;
         }
         return r;
      }

      /// <summary>
      /// Zet de info-waarde van InfoVar op TeZettenWaarde.
      /// </summary>
      public override DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         object teZettenWaarde = TeZettenWaarde;
         object infoVarWaarde = InfoVar.Waarde;
         if (!DhReVariabele.IsGeometrieWaarde(infoVarWaarde)) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
            return r;
         }
         string waarde = "";
         if (teZettenWaarde is string) {
            waarde = (string)teZettenWaarde;
         }
         else {
            r.Resultaat = false;
            r.Melding = "Waarde van verkeerd type bij Zet info operatie";
            return r;
         }
         if (infoVarWaarde is DhGeElement) {
            DhGeElement geElement = infoVarWaarde as DhGeElement;
            // A fresh DhGeLaag is created from the name rather than renaming the existing layer
            // object, so only this element's Laag reference changes; an empty string is passed on
            // as is.
            geElement.Laag = new DhGeLaag(waarde);
         }
         else {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
            return r;
         }

         return r;
      }
   }
}
