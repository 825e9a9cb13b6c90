using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// Modeldefinities is een tekenstring met de modeldefinities van de geometrie.
   /// </summary>
   class DhReInfoTypeModeldefinities : DhReInfoType
   {
      public DhReInfoTypeModeldefinities()
         : base("Modeldefinities", false, false)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         object infoVarWaarde = InfoVar.Waarde;
         if (!(infoVarWaarde is DhGeGeometrie)) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
            return r;
         }
         DhGeGeometrie geGeom = infoVarWaarde as DhGeGeometrie;
         // The result type is checked directly and Waarde is assigned, instead of going through
         // ControleerEnZetWaarde as the other types do.
         if (ResultaatVar.WaardeType != eItemWaardeType.DhString) {
            r.Resultaat = false;
            r.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
            return r;
         }
         ResultaatVar.Waarde = geGeom.ModelDefinities;
         return r;
      }

   }
}
