/*
 * Reads and writes the KoppelId GUID of geometry in recipe info operations, working on a whole
 * geometry, an element list or a single element. Reading takes the id of one representative
 * element and returns it as a GUID string. When nothing is found it returns the empty GUID.
 * Writing parses a string into one DhGeObjectId and assigns that to every element the value
 * contains, including all 3D, 2.5D and section elements of a geometry. Null or an empty string
 * writes the empty GUID.
 */
using System;
using System.Linq;

using LorsaLin;

using DhObject;

using DhGeometrie;

namespace FenteNia
{
   /// <summary>
   /// KoppelId is een tekenstring die de KoppelId aangeeft.
   /// Bij Geef info wordt eerst in het 3D-model naar een element gezocht, daarna in het 2,5D-model
   /// en als laatste in de snedes. Het gevonden element levert de koppelID op.
   /// Bij het Zet zal de waarde direct worden gezet voor alle elementen.
   /// Alleen Elementen, GeGeometrie en Element kunnen worden gebruikt. De waarde van Variabele kan
   /// bij GeGeometrie of bij zijn elementen worden gezet.
   /// </summary>
   class DhReInfoTypeKoppelId : DhReInfoType
   {
      public DhReInfoTypeKoppelId()
         : base("KoppelId", false, true)
      {
      }

      /// <summary>
      /// Bepaalt de info-waarde van InfoVar en kent deze toe aan ResultaatVar.
      /// </summary>
      public override DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst) {
         DhResultaat r = new DhResultaat();
         object infoVarWaarde = InfoVar.Waarde;
         if (!DhReVariabele.IsGeometrieWaarde(infoVarWaarde)) {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
            return r;
         }
         Guid gid = Guid.Empty;
         // Search order for a geometry is the first 3D element, otherwise the first 2.5D element,
         // otherwise the first element of a section; a later model is consulted only when every
         // earlier one is empty.
         if (infoVarWaarde is DhGeGeometrie) {
            DhGeGeometrie geGeometrieIn = infoVarWaarde as DhGeGeometrie;
            if (geGeometrieIn.Model3D.Count > 0) {
               gid = geGeometrieIn.Model3D[0].KoppelId.Id;
            }
            else if (geGeometrieIn.Model2D5.Count > 0) {
               gid = geGeometrieIn.Model2D5[0].KoppelId.Id;
            }
            else if (geGeometrieIn.Snedes.Count > 0) {
               // The loop skips empty sections and stops once a non-empty id is found; a section
               // whose first element has the empty GUID also lets the search move on to the next
               // section.
               for (int i = 0; ((gid == Guid.Empty) && (i < geGeometrieIn.Snedes.Count)); i++) {
                  if (geGeometrieIn.Snedes[i].Count > 0) {
                     gid = geGeometrieIn.Snedes[i][0].KoppelId.Id;
                  }
               }
            }
         }
         else if (infoVarWaarde is DhGeElementen) {
            DhGeElementen geElementenIn = infoVarWaarde as DhGeElementen;
            if (geElementenIn.Count > 0) {
               gid = geElementenIn[0].KoppelId.Id;
            }
         }
         else if (infoVarWaarde is DhGeElement) {
            gid = (infoVarWaarde as DhGeElement).KoppelId.Id;
         }
         else {
            r.Resultaat = false;
            r.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
            return r;
         }
         // Guid.ToString gives the hyphenated 36-character form, so an empty geometry or empty
         // element list yields "00000000-0000-0000-0000-000000000000".
         String info = gid.ToString();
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
         Guid gid = Guid.Empty;
         DhGeObjectId objId;
         // A null value skips parsing and leaves gid empty, so Zet with null writes the empty GUID
         // to every element.
         if (teZettenWaarde != null) {
            string waarde = "";
            if (teZettenWaarde is string) {
               waarde = (string)teZettenWaarde;
            }
            else {
               r.Resultaat = false;
               r.Melding = "Waarde van verkeerd type bij Zet info operatie";
               return r;
            }
            // An empty string also leaves gid empty; any other string must be in a format the
            // Guid(string) constructor accepts, such as 32 hex digits with or without hyphens, or
            // the catch reports it.
            if (waarde != "") {
               try {
                  gid = new Guid(waarde);
               }
               catch {
                  r.Resultaat = false;
                  r.Melding = waarde + " representeert geen GUID bij Zet info operatie";
                  return r;
               }
            }
         }
         if (gid == Guid.Empty) {
            gid = new Guid();
         }
         // The object is built once, before the type dispatch, and that single objId is assigned
         // to every element below.
         objId = new DhGeObjectId(gid);

         // For a geometry all three models are written, unlike Geef, which reads from only the
         // first non-empty one.
         if (infoVarWaarde is DhGeGeometrie) {
            DhGeGeometrie geGeometrieIn = infoVarWaarde as DhGeGeometrie;
            for (int n = 0; n < geGeometrieIn.Model3D.Count; n++) {
               geGeometrieIn.Model3D[n].KoppelId = objId;
            }
            for (int n = 0; n < geGeometrieIn.Model2D5.Count; n++) {
               geGeometrieIn.Model2D5[n].KoppelId = objId;
            }
            for (int n = 0; n < geGeometrieIn.Snedes.Count; n++) {
               for (int m = 0; m < geGeometrieIn.Snedes[n].Count; m++) {
                  geGeometrieIn.Snedes[n][m].KoppelId = objId;
               }
            }
         }
         else if (infoVarWaarde is DhGeElementen) {
            DhGeElementen geElementenIn = infoVarWaarde as DhGeElementen;
            for (int n = 0; n < geElementenIn.Count; n++) {
               geElementenIn[n].KoppelId = objId;
            }
         }
         else if (infoVarWaarde is DhGeElement) {
            (infoVarWaarde as DhGeElement).KoppelId = objId;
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
