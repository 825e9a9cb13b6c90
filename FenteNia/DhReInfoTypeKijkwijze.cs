/*
 * Translates between a geometry element's view mode enum and text for recipe info operations.
 * Reading turns the element's Kijkwijze into a string with ToString. Writing takes a string,
 * matches it without regard to case against three prefixes, and stores the matching enum value in
 * the element's AfbeeldInfo. Only a single DhGeElement is accepted in either direction.
 */
using System;

using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// Kijkwijze is een tekenstring met als mogelijke waarden ‘Snede’ indien de omhullende is gemaakt vanuit een snede,
   /// “Aanzicht” indien vanuit een aanzicht, of “Onbekend”
   /// </summary>
   class DhReInfoTypeKijkwijze : DhReInfoType
   {
      public DhReInfoTypeKijkwijze()
         : base("Kijkwijze", false, true)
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
         // ToString yields the enum member name, so a view mode written as "Onbekend" reads back
         // as "Onbepaald".
         string info = (infoVarWaarde as DhGeElement).AfbeeldInfo.Kijkwijze.ToString();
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
            // Lower-casing makes the prefix tests case-insensitive: "Aanzicht" and "AANZICHT" both
            // become "aanzicht".
            waarde = waarde.ToLower();
         }
         else {
            r.Resultaat = false;
            r.Melding = "Waarde van verkeerd type bij Zet info operatie";
            return r;
         }
         // A geometry value that is not a single element passed the earlier check but is rejected
         // here.
         if (infoVarWaarde is DhGeElement) {
            DhGeElement geElement = infoVarWaarde as DhGeElement;
            KijkwijzeType kt = KijkwijzeType.Onbepaald;
            // StartsWith matches prefixes, so longer text is accepted too: "Snede A" lowercases to
            // "snede a" and maps to Snede, while "doorsnede" matches none and is rejected.
            if (waarde.StartsWith("snede")) {
               kt = KijkwijzeType.Snede;
            }
            else if (waarde.StartsWith("aanzicht")) {
               kt = KijkwijzeType.Aanzicht;
            }
            else if (waarde.StartsWith("onbekend")) {
               kt = KijkwijzeType.Onbepaald;
            }
            else {
               r.Resultaat = false;
               r.Melding = "Waarde is geen geldige Kijkwijze";
               return r;
            }
            geElement.AfbeeldInfo.Kijkwijze = kt;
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
