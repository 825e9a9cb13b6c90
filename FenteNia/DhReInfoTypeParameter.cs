using System;
using System.Text.RegularExpressions;

using LorsaLin;

using DhObject;

using DhGeometrie;

using DhDocument;

namespace FenteNia
{
   /// <summary>
   /// Parameter[:Naam] is de waarde van de parameter met deze naam. Indien de Parameter niet bestaat is de waarde leeg en wordt geen gemelding gegeven.
   /// </summary>
   class DhReInfoTypeParameter : DhReInfoType
   {
      /// <summary>
      /// The first flag is true only here, for the bracketed form whose name is taken from
      /// InfoTypeString.
      /// </summary>
      public DhReInfoTypeParameter()
         : base("Parameter[]", true, false)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         DhGeGeometrie geometrieIn = InfoVar.Waarde as DhGeGeometrie;
         if (geometrieIn == null) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie.\r\n" + InfoVar.Naam + " moet zijn van het type: Geometrie.";
            return r;
         }
         // Haal parameter
         string parameter = Regex.Replace(InfoTypeString, @"^Parameter\[(?<waarde>.+)\]$", @"${waarde}");
         object info = null;
         // A missing parameter leaves info null, so the result becomes empty without an error
         // message, as the summary states.
         if (geometrieIn.Parameters[parameter] != null) {
            info = ((DhBasisVariabele)geometrieIn.Parameters[parameter]).Waarde;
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
