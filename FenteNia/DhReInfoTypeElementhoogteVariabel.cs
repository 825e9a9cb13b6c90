/*
 * Reads and writes the ElementhoogteVariabel flag of a geometry element's height info for recipe
 * Geef and Zet info operations. Reading copies the flag into the result variable. Writing either
 * stores a boolean, creating the height info when needed, or removes the height info when the
 * value is null. Each failure is reported through a DhResultaat with Resultaat false and a
 * Melding, not by throwing.
 */
using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// ElementhoogteVariabel is een Boole-waarde:
   /// true: de hoogte en/of de positie van het element wordt bepaald door een formule
   /// false: de hoogte en de positie van het object wordt bepaald door de absolute waarden.
   /// </summary>
   class DhReInfoTypeElementhoogteVariabel : DhReInfoType
   {
      public DhReInfoTypeElementhoogteVariabel()
         : base("ElementhoogteVariabel", false, true)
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
         object info = null;
         DhGeElement geElement = infoVarWaarde as DhGeElement;
         // An element without height info is not an error: info stays null, and
         // ControleerEnZetWaarde decides whether the result variable accepts null.
         if (geElement.HoogteInfo != null) {
            info = geElement.HoogteInfo.ElementHoogteVariabel;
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
         // The geometry check is broad, so any geometry value other than a single DhGeElement
         // passes here and is rejected further down.
         if (!DhReVariabele.IsGeometrieWaarde(infoVarWaarde)) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
            return r;
         }
         // This default never reaches the element: a null value takes the branch that clears
         // HoogteInfo, and every non-null value is either a bool that overwrites it or is
         // rejected.
         bool waarde = true;
         if (teZettenWaarde != null) {
            if (teZettenWaarde is bool) {
               waarde = (bool)teZettenWaarde;
            }
            else {
               r.Resultaat = false;
               r.Melding = "Waarde van verkeerd type bij Zet info operatie";
               return r;
            }
         }
         if (infoVarWaarde is DhGeElement) {
            DhGeElement geElement = infoVarWaarde as DhGeElement;
            // Setting null removes the whole height info object, not just the flag, so a later
            // Geef on this element yields null rather than false.
            if (teZettenWaarde == null) {
               geElement.HoogteInfo = null;
            }
            else {
               // The height info is created only when missing, so an existing one keeps its other
               // data and only the flag changes.
               if (geElement.HoogteInfo == null) {
                  geElement.HoogteInfo = new DhGeHoogteInfo();
               }
               geElement.HoogteInfo.ElementHoogteVariabel = waarde;
            }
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
