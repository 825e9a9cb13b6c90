using LorsaLin;

using TorleVel;
using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// Naam is een tekenstring met ofwel de naam der toegewezen kleur, ofwel die van het object
   /// </summary>
   class DhReInfoTypeNaam : DhReInfoType
   {
      public DhReInfoTypeNaam()
         : base("Naam", false, false)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         string info = "";
         // A colour reference is tested first; any other DhDbObject gives its own name.
         if (InfoVar.Waarde is DhKleurverwijzing) {
            DhKleurverwijzing kleurverwijzingIn = InfoVar.Waarde as DhKleurverwijzing;
            // An empty or disconnected reference has no Kleur to read, so the code returns an
            // error before dereferencing it.
            if (kleurverwijzingIn.IsEmptyOrDisconnected()) {
               r.Resultaat = false;
               r.Melding = InfoVar.Naam + " heeft geen kleur bij Geef info operatie";
               return r;
            }
            info = kleurverwijzingIn.Kleur.Naam;
         }
         else if (InfoVar.Waarde is DhDbObject) {
            info = (InfoVar.Waarde as DhDbObject).Naam;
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

   }
}
