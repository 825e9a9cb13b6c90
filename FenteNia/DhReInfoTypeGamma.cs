using System;

using LorsaLin;

using TorleVel;
using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// Gamma is een string:
   /// de kleurbenaming van de toegewezen kleur zoals vastgelegd in de kleurendatabase (bijvoorbeeld G05)
   /// </summary>
   class DhReInfoTypeGamma : DhReInfoType
   {
      public DhReInfoTypeGamma()
         : base("Gamma", false, false)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         DhKleurverwijzing infoVarWaarde = InfoVar.Waarde as DhKleurverwijzing;
         if (infoVarWaarde == null) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
            return r;
         }
         // An empty or disconnected reference has no Kleur to read, so the code stops here before
         // dereferencing it.
         if (infoVarWaarde.IsEmptyOrDisconnected()) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " heeft geen kleur bij Geef info operatie";
            return r;
         }
         // The Gamma string is passed on unchanged; whether it may be null or empty depends on the
         // colour record.
         String info = infoVarWaarde.Kleur.Gamma;
         if (!ResultaatVar.ControleerEnZetWaarde(info)) {
            r.Resultaat = false;
            r.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
            return r;
         }
         return r;
      }

   }
}
