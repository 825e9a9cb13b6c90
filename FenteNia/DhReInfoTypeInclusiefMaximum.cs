/*
 * Reads and writes whether a range interval includes its upper bound. Reading accepts a
 * DhBereikInterval or null, and reports true for null. Writing accepts only a bool, and first
 * creates and stores an empty interval when the variable is declared as a range but still has no
 * value.
 */
using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// InclusiefMaximum:
   /// - Is true als het bereik inclusief het maximum is.
   /// </summary>
   class DhReInfoTypeInclusiefMaximum : DhReInfoType
   {
      public DhReInfoTypeInclusiefMaximum()
         : base("InclusiefMaximum", false, true)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         object infoVarWaarde = InfoVar.Waarde;
         // An unset variable (null) reports true, so an absent range counts as inclusive at the
         // top; any other non-interval value is an error.
         bool info = true;
         if (infoVarWaarde is DhBereikInterval) {
            info = (infoVarWaarde as DhBereikInterval).InclusiefMaximum;
         }
         else if (infoVarWaarde != null) {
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
         // This creation happens before the value is checked, so a rejected non-bool value still
         // leaves a new, empty DhBereikInterval stored in InfoVar.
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
         bool waarde = true;
         // A null value fails this test and is rejected, so the flag cannot be cleared, only set
         // to true or false.
         if (teZettenWaarde is bool) {
            waarde = (bool)teZettenWaarde;
         }
         else {
            r.Resultaat = false;
            r.Melding = "Waarde van verkeerd type bij Zet info operatie";
            return r;
         }
         bereik.InclusiefMaximum = waarde;
         return r;
      }

   }
}
