/*
 * Reads and writes the lower bound of a range, mirroring the Maximum handling. Reading accepts a
 * DhBereikRegel, a DhBereik or null and passes the minimum to the result variable. Writing needs a
 * DhBereikInterval, created first for an unset range-typed variable, and stores the value as
 * given.
 */
using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// Minimum:
   /// - is het benedengrens van het bereik.
   /// De waarde ervan kan alle eItemWaardeType.ReceptItem waarden en eItemWaardeType.DhOnbepaald hebben.
   /// </summary>
   class DhReInfoTypeMinimum : DhReInfoType
   {
      public DhReInfoTypeMinimum()
         : base("Minimum", false, true)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         object infoVarWaarde = InfoVar.Waarde;
         object info = null;
         // The DhBereikRegel test comes first, so it decides for a value that matches both range
         // types.
         if (infoVarWaarde is DhBereikRegel) {
            info = (infoVarWaarde as DhBereikRegel).GeefMinimum();
         }
         else if (infoVarWaarde is DhBereik) {
            info = (infoVarWaarde as DhBereik).GeefMinimum();
         }
         else if (infoVarWaarde == null) {
            info = null;
         }
         else {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
            return r;
         }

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
         // The new interval is stored in InfoVar at once, so writing a minimum to an unset range
         // variable creates the range with only this bound set.
         if ((infoVarWaarde == null) && (InfoVar.WaardeType == eItemWaardeType.DhBereik)) {
            infoVarWaarde = new DhBereikInterval();
            InfoVar.Waarde = infoVarWaarde;
         }
         if (!(infoVarWaarde is DhBereikInterval)) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
            return r;
         }
         DhBereikInterval bereik = infoVarWaarde as DhBereikInterval;
         // The value is stored unchecked, so null or any recipe value type becomes the lower
         // bound.
         bereik.Minimum = teZettenWaarde;
         return r;
      }

   }
}
