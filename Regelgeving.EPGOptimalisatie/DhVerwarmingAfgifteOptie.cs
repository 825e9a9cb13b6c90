/*
 * Reads, for one heat-emission part of the building model, its emission efficiency, individual
 * control and metering flags, and the list of its heating body types. Initialiseer resets these
 * values and reads the efficiency, which is rounded only when the read succeeds. It then either
 * records a single air-heating entry or walks every heating body sub-part, mapping its class name
 * and position text to a WarmteAfgifteEnum. Bodies that match no class test are left out of the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;
using DhGebouwModel;
using DhOplosser;
using Regelgeving.NEN7120Data;

namespace Regelgeving.EPGOptimalisatie
{
   public class DhVerwarmingAfgifteOptie : SelvaToOptie
   {
      #region Variablen

      private bool mIndividueleBemetering;
      private bool mIndividueleRegeling;
      /// <summary>
      /// One entry per recognised heating body, with duplicates kept. Initialiseer replaces this
      /// list with a new instance, so a reference taken earlier from AfgifteLichamen does not see
      /// the new entries.
      /// </summary>
      private List<WarmteAfgifteEnum> mAfgifteLichamen;
      private double mAfgifteRendement;

      #endregion

      #region Constructie

      public DhVerwarmingAfgifteOptie()
      {
         mAfgifteLichamen = new List<WarmteAfgifteEnum>();
         mAfgifteRendement = 0.0;
         mIndividueleBemetering = false;
         mIndividueleRegeling = false;
      }

      #endregion

      #region Eigenschappen

      public List<WarmteAfgifteEnum> AfgifteLichamen
      {
         get { return mAfgifteLichamen; }
      }

      public double AfgifteRendement
      {
         get { return mAfgifteRendement; }
      }

      public bool IndividueleBemetering
      {
         get { return mIndividueleBemetering; }
      }

      public bool IndividueleRegeling
      {
         get { return mIndividueleRegeling; }
      }

      #endregion

      #region Publieke methoden

      /// <summary>
      /// Can be called again on the same object: name, list, metering flag and efficiency are reset
      /// first, and the control flag is overwritten by its read.
      /// </summary>
      public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid AfgifteId)
      {
         // Values default initialiseren
         Naam = GebouwModel.GeefInstantieNaam(AfgifteId);
         mAfgifteLichamen = new List<WarmteAfgifteEnum>();
         mIndividueleBemetering = false;
         mAfgifteRendement = 0.0;

         // Rounding happens only when the read reports success. By the method name and the
         // comment, the value goes down to a multiple of 0.05, so 0.93 would become 0.90.
         if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, AfgifteId, "afgifterendement", out mAfgifteRendement))
         {
            // Volgens EPA waren we verplicht om af te ronden naar beneden.
            // Om een deling door 0 te voorkomen moet de modulo groter zijn dan 0.
            mAfgifteRendement = mAfgifteRendement.AfrondenOpVeelVoudNaarOnder(0.05);
         }
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, AfgifteId, "regeling warmteafgifte", out mIndividueleRegeling);
         
         // Onderdeel ophalen
         String OnderdeelKlasse = "";
         String _deelObject1 = "";
         String _deelObject2 = "";
         String _deelObject3 = "";
         String _deelObject4 = "";

         GebouwModel.GeefOnderdeelDeelObjecten(AfgifteId, out OnderdeelKlasse, out _deelObject1, out _deelObject2, out _deelObject3, out _deelObject4);
         // True only when the second sub-object matches the whole phrase exactly, ignoring case.
         mIndividueleBemetering = (_deelObject2.ToLower() == "individueel of collectief individueel bemeterd");

         // Air heating gets one Warmtepomp_lucht entry, and no heating body sub-parts are read.
         if (_deelObject2.ToLower() == "luchtverwarming")
         {
            // Nog geen verwarmingslichamen aanwezig dit is hard-coded
            WarmteAfgifteEnum _temp = WarmteAfgifteEnum.Warmtepomp_lucht;
            mAfgifteLichamen.Add(_temp);
         }
         else
         {
            // er zijn verwarmingslichamen aanwezig. Deze ophalen
            DhBasisGuidLijst _verwarmingslichamen = GebouwModel.GeefOnderdeelSubOnderdelen(AfgifteId, "verwarmingslichaam");

            // Per verwarmingslichaam bepalen wat voor verwarmingslichaam is.
            for (int i = 0; i < _verwarmingslichamen.Count; i++)
            {
               // Stays GeenWaarde when none of the class tests below matches, which keeps this
               // body out of the list.
               WarmteAfgifteEnum _verwarmingsLichaam = WarmteAfgifteEnum.GeenWaarde;
               String _positie = "";

               RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, _verwarmingslichamen[i], "positie", out _positie);

               // Reuses the outer class and sub-object locals, overwriting the emission part's own
               // values read earlier.
               GebouwModel.GeefOnderdeelDeelObjecten(_verwarmingslichamen[i], out OnderdeelKlasse, out _deelObject1, out _deelObject2, out _deelObject3, out _deelObject4);

               // Per deelobject bepalen om wat voor verwarmingslichaam het foar is.
               if (OnderdeelKlasse.ToLower().Contains("betonkernactivering"))
               {
                  // A position containing ">= 2,5", or exactly equal to "grenzend aan buiten
                  // vloer/wand", selects the outer variant; the vloer and wand tests below use the
                  // same rule.
                  if (_positie.ToLower().Contains(">= 2,5") || _positie.ToLower() == "grenzend aan buiten vloer/wand")
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Betonkernactivering_buitenvloer;
                  }
                  else
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Betonkernactivering;
                  }
               }
               else if (OnderdeelKlasse.ToLower().Contains("convector"))
               {
                  // The window tests come before the outer-wall test. A position mentioning a
                  // window with a screen therefore gives the screened variant even if it also
                  // contains ">= 2,5".
                  if (_positie.ToLower().Contains("buitenraam met stralingsscherm"))
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Convector_met_stralingsscherm;
                  }
                  else if (_positie.ToLower().Contains("buitenraam zonder stralingsscherm"))
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Convector_zonder_stralingsscherm;
                  }
                  else if (_positie.ToLower().Contains(">= 2,5") || _positie.ToLower() == "voor buitenwand")
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Convector_buitenwand;
                  }
                  else
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Convector_binnenwand;
                  }
               }
               else if (OnderdeelKlasse.ToLower().Contains("infrarood"))
               {
                  // Infrarood, warmwaterstraling, zwartebuis and any other class containing
                  // "straling" all map to Stralingsnet.
                  _verwarmingsLichaam = WarmteAfgifteEnum.Stralingsnet;
               }
               else if (OnderdeelKlasse.ToLower().Contains("lucht"))
               {
                  // Tested before radiator, vloer and wand, so a class containing "lucht" together
                  // with one of those words gives Warmtepomp_lucht.
                  _verwarmingsLichaam = WarmteAfgifteEnum.Warmtepomp_lucht;
               }
               else if (OnderdeelKlasse.ToLower().Contains("radiator"))
               {
                  if (_positie.ToLower().Contains("buitenraam met stralingsscherm"))
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Radiator_met_stralingsscherm;
                  }
                  else if (_positie.ToLower().Contains("buitenraam zonder stralingsscherm"))
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Radiator_zonder_stralingsscherm;
                  }
                  else if (_positie.ToLower().Contains(">= 2,5") || _positie.ToLower() == "voor buitenwand")
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Radiator_buitenwand;
                  }
                  else
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Radiator_binnenwand;
                  }
               }
               else if (OnderdeelKlasse.ToLower().Contains("vloer"))
               {
                  // Checked before "wand", so a class containing both words counts as floor
                  // heating.
                  if (_positie.ToLower().Contains(">= 2,5") || _positie.ToLower() == "grenzend aan buiten vloer/wand")
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Vloerverwarming_buitenvloer;
                  }
                  else
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Vloerverwarming;
                  }

               }
               else if (OnderdeelKlasse.ToLower().Contains("wand"))
               {
                  if (_positie.ToLower().Contains(">= 2,5") || _positie.ToLower() == "grenzend aan buiten vloer/wand")
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Wandverwarming_buitenwand;
                  }
                  else
                  {
                     _verwarmingsLichaam = WarmteAfgifteEnum.Wandverwarming;
                  }
               }
               else if (OnderdeelKlasse.ToLower().Contains("warmwaterstraling"))
               {
                  // Dit valt tegenwoordig ook onder straling.
                  _verwarmingsLichaam = WarmteAfgifteEnum.Stralingsnet;
               }
               else if (OnderdeelKlasse.ToLower().Contains("zwartebuis"))
               {
                  _verwarmingsLichaam = WarmteAfgifteEnum.Stralingsnet;
               }
               else if (OnderdeelKlasse.ToLower().Contains("straling"))
               {
                  _verwarmingsLichaam = WarmteAfgifteEnum.Stralingsnet;
               }

               // Alleen een herkend verwarmingslichaam aan de lijst toevoegen.
               if (_verwarmingsLichaam != WarmteAfgifteEnum.GeenWaarde)
               {
                  mAfgifteLichamen.Add(_verwarmingsLichaam);
               }
            }
         }
      }

      #endregion
   }
}
