using System;

using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// MateriaalId is een tekenstring met het ID dat in de materialendatabase wordt gebruikt
   /// om het materiaal aan te duiden dat aan het element is toegewezen.
   /// </summary>
   class DhReInfoTypeMateriaalId : DhReInfoType
   {
      /// <summary>
      /// Read-only: the second flag is false and there is no VoerZetUit.
      /// </summary>
      public DhReInfoTypeMateriaalId()
         : base("MateriaalId", false, false)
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
         String info = "";
         // The id is converted to text, so the result variable must accept a string.
         info = (infoVarWaarde as DhGeElement).MateriaalId.Id.ToString();
         if (!ResultaatVar.ControleerEnZetWaarde(info)) {
            r.Resultaat = false;
            r.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
            return r;
         }
         return r;
      }

   }
}
