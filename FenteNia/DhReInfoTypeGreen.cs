/*
 * Gives the green channel of the colour that a colour reference points to, as an integer. It only
 * reads, rejecting values that are not colour references and references that are empty or
 * disconnected.
 */
using System.Drawing;
using LorsaLin;

using TorleVel;
using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// Green is een integer waarde:
   /// de Groen-waarde van de toegewezen kleur
   /// </summary>
   class DhReInfoTypeGreen : DhReInfoType
   {
      public DhReInfoTypeGreen()
         : base("Green", false, false)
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
         if (infoVarWaarde.IsEmptyOrDisconnected()) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " heeft geen kleur bij Geef info operatie";
            return r;
         }
         // The stored RGBA value is cast to System.Drawing.Color, whose G is a byte from 0 to 255
         // widened to int; a colour with green 128 yields 128.
         Color c = (Color)(infoVarWaarde.Kleur.RGBA);
         int info = c.G;
         if (!ResultaatVar.ControleerEnZetWaarde(info)) {
            r.Resultaat = false;
            r.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
            return r;
         }
         return r;
      }

   }
}
