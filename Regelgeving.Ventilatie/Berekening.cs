/*
 * Checks a building model's ventilation against minimum capacities and turns the outcome into
 * validation items, a report chapter and lists of supply and extraction points. VoldoetVentilatie
 * is the entry point: it resets the shared result, splits the building's use functions into
 * dwelling functions and other functions, and runs a two-pass balance per group. The first pass
 * totals grille supply, required extraction and surpluses; the second lets short rooms and areas
 * borrow from those surplus pools. Every pass appends area, room and grille records to mResultaat,
 * and the report, export and supply/extraction lists read those records, so they must run after a
 * calculation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYMELIA;
using CYMELIA.RegelgevingDienst;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.Bouwbesluit;
using Regelgeving.Rapportage;

namespace Regelgeving.Ventilatie
{
  /// <summary>
  /// One instance holds the model, the building id and the result of the latest calculation.
  /// mResultaat is replaced on every VoldoetVentilatie call and filled by the private methods, so
  /// an instance handles one calculation at a time.
  /// </summary>
  public class Berekening
  {
    /// <summary>
    /// Cached building id. Guid.Empty means it is not resolved yet, and while it stays empty the
    /// GebouwId getter retries the model lookup on each read.
    /// </summary>
    private Guid mGebouwId;
    private RegelgevingValidatie mOpmerkingen;
    /// <summary>
    /// Result of the latest VoldoetVentilatie call and null before the first one. The report, the
    /// export and BepaalToevoerEnAfvoer read its lists, so they depend on a prior calculation.
    /// </summary>
    private Resultaat mResultaat;

    /// <summary>
    /// Article references stored on validation items. The first goes on the per-room and per-area
    /// capacity checks and on the room shortage error. The second goes only on the error for too
    /// little supply straight from outside.
    /// </summary>
    private const string cArtikelAlgemeen = "3.28";
    private const string cArtikelKwaliteit = "3.34";

    private const string cBerekeningNaam = "Ventilatie";
    private const string cOnderdeelAlgemeen = "Algemeen";

    /// <summary>
    /// Labels used as the onderdeel text of validation items. For each room the label is chosen in
    /// a fixed order: kitchen first, then bath, then toilet, otherwise the plain room label.
    /// </summary>
    private const string cOnderdeelGebied = "verblijfsgebied";
    private const string cOnderdeelRuimte = "verblijfsruimte";
    private const string cOnderdeelRuimteMetKook = "verblijfsruimte met opstelplaats voor kooktoestel";
    private const string cOnderdeelBadruimte = "badruimte";
    private const string cOnderdeelToiletruimte = "toiletruimte";

    /// <summary>
    /// Leaves the model unset. VoldoetVentilatie throws until Gebouwmodel is assigned, and GebouwId
    /// stays empty until the model or an id is given.
    /// </summary>
    public Berekening()
    {
      this.Gebouwmodel = null;
      this.mGebouwId = Guid.Empty;
      this.mOpmerkingen = new RegelgevingValidatie();
    }

    /// <summary>
    /// Gebouwmodel waar de berekening op uitgevoerd moet worden 
    /// </summary>
    public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

    /// <summary>
    /// Het id van het te berekenen gebouw
    /// </summary>
    public Guid GebouwId
    {
      // Resolves the id lazily. When no id was set and a model is present, it asks the model for
      // every instance of the building type and keeps the id only if exactly one exists. With zero
      // or several buildings the id stays Guid.Empty, the function lookup in
      // BepaalGebruiksfuncties then runs with an empty id, and the search is repeated on the next
      // read.
      get
      {
        if (this.mGebouwId == Guid.Empty && this.Gebouwmodel != null)
        {
          DhBasisGuidLijst vBouwdeelTypes = new DhBasisGuidLijst();
          vBouwdeelTypes.Add(DeelObjectIds.GebouwType);

          DhBasisGuidLijst vGebouwIds = this.Gebouwmodel.GeefAlleInstanties(vBouwdeelTypes);

          if (vGebouwIds.Count == 1)
            this.mGebouwId = vGebouwIds[0];
        }
        return this.mGebouwId;
      }
      // An explicit id skips the model lookup. Assigning Guid.Empty makes the getter search the
      // model again.
      set
      {
        this.mGebouwId = value;
      }
    }

    /// <summary>
    /// Opmerkingen always receives a fresh list, separate from any earlier call. The method returns
    /// false only when BerekenVentilatie produced at least one error item; OK and warning items do
    /// not change the verdict. The report is written only when Rapport is not null, and it is built
    /// from the same mResultaat this call fills.
    /// </summary>
    public bool VoldoetVentilatie(RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
    {
      bool vVoldoet = true;

      if (this.Gebouwmodel == null)
        throw new LorsaLin.DhException("Er is nog geen gebouwmodel geopend");

      // Must be reset before BerekenVentilatie because every pass only appends to its lists.
      // Without the reset, a second call on the same instance would report every area, room and
      // grille twice.
      this.mResultaat = new Resultaat();

      Opmerkingen = new RegelgevingValidatie();

      this.BerekenVentilatie(Opmerkingen);

      // The verdict rests on the error list alone. The general summary error is appended after
      // this check, so it cannot trigger itself.
      if (Opmerkingen.Fouten.Count > 0)
      {
        string vOpmerking = "Het gebouw voldoet niet aan de Bouwbesluiteisen voor ventilatie";
        RegelgevingValidatieItem vItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                                    vOpmerking,
                                                                    cBerekeningNaam,
                                                                    cOnderdeelAlgemeen,
                                                                    null,
                                                                    " ",
                                                                    " ");
        Opmerkingen.Items.Add(vItem);

        vVoldoet = false;
      }

      if (Rapport != null)
        this.MaakRapportVentilatie(Rapport);

      return vVoldoet;
    }

    /// <summary>
    /// Same check as the overload above, plus the supply and extraction lists built from
    /// mResultaat. BepaalToevoerEnAfvoer runs after the calculation because it only copies what the
    /// calculation recorded.
    /// </summary>
    public bool VoldoetVentilatie(RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen, out List<IVentilatieToevoer> ToevoerPunten, out List<IVentilatieAfvoer> AfvoerPunten)
    {
      bool vVoldoet = this.VoldoetVentilatie(Rapport, out Opmerkingen);

      this.BepaalToevoerEnAfvoer(out ToevoerPunten, out AfvoerPunten);

      return vVoldoet;
    }

    /// <summary>
    /// Bepaal de benodigde ventilatiecapaciteit, op basis van de 
    /// vereiste capaciteiten per gebied
    /// </summary>
    /// <param name="FunctieIds"></param>
    /// <returns></returns>
    public Double BepaalVereisteVentilatiecapaciteit(DhBasisGuidLijst FunctieIds)
    {
      // Sums requirements over all given functions. Each area adds its own requirement, and each
      // bath or toilet room in it adds its room requirement separately; habitable rooms are not
      // added individually because their need is part of the area figure. Opmerkingen is null, so
      // no validation items are produced. Example with made-up values: an area needing 30 with a
      // bath needing 14 and a toilet needing 7 gives 51.
      double vCapaciteit = 0.0;

      for (int i = 0; i < FunctieIds.Count; i++)
      {

        GebruiksfunctieEnum vFunctie =
          RegelgevingDataExtractor.BepaalGebruiksfunctie(this.Gebouwmodel, FunctieIds[i]);

        DhBasisGuidLijst vGebieden =
          RegelgevingDataExtractor.GeefGebieden(this.Gebouwmodel, FunctieIds[i]);

        for (int j = 0; j < vGebieden.Count; j++)
        {
          int vAantalPersonen = 0;
          vCapaciteit += this.BepaalVereisteCapaciteit(vGebieden[j], vFunctie,
                                                      out vAantalPersonen,
                                                      null);

          DhBasisGuidLijst vRuimteIds = this.GeefVentilatieRuimtes(vGebieden[j]);

          for (int k = 0; k < vRuimteIds.Count; k++)
          {
            if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel, vRuimteIds[k]) ||
              RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel, vRuimteIds[k]))
            {
              int vAantalPersonenRuimte = -1;
              vCapaciteit += this.BepaalVereisteCapaciteit(vRuimteIds[k], vFunctie,
                                                          out vAantalPersonenRuimte,
                                                          null);
            }
          }
        }
      }

      return vCapaciteit;
    }

    public Double BepaalVereisteVentilatiecapaciteit(Guid ObjectId, GebruiksfunctieEnum Gebruiksfunctie, out double ToevoerCapaciteit)
    {
      // The requirement is computed the same way for areas and rooms. Measured grille supply is
      // returned only when the object is a room, and the grilles found are not stored in
      // mResultaat; for an area, ToevoerCapaciteit stays 0.
      ToevoerCapaciteit = 0.0;

      int vAantalPersonen;
      double vCapaciteit = this.BepaalVereisteCapaciteit(ObjectId, Gebruiksfunctie,
                                                        out vAantalPersonen,
                                                        null);
      if (RegelgevingDataExtractor.IsRuimte(this.Gebouwmodel, ObjectId))
      {
        ToevoerCapaciteit = this.BepaalVentilatieToevoer(ObjectId, null, false);
      }

      return vCapaciteit;
    }

    /// <summary>
    /// Bepaal de lijsten met woon- en overige gebruiksfuncties 
    /// voor de te behandelen situatie
    /// </summary>
    /// <param name="Woonfuncties"></param>
    /// <param name="OverigeFuncties"></param>
    private void BepaalGebruiksfuncties(out DhBasisGuidLijst Woonfuncties, out DhBasisGuidLijst OverigeFuncties)
    {
      // A function counts as a dwelling when any of the three dwelling predicates holds; every
      // other function goes to OverigeFuncties. Each function id therefore lands in exactly one of
      // the two lists, in the order the model returns them.
      Woonfuncties = new DhBasisGuidLijst();
      OverigeFuncties = new DhBasisGuidLijst();

      DhBasisGuidLijst vFuncties =
        RegelgevingDataExtractor.GeefGebruiksfuncties(this.Gebouwmodel, this.GebouwId);

      for (int i = 0; i < vFuncties.Count; i++)
      {
        if (RegelgevingDataExtractor.IsWoonfunctie(this.Gebouwmodel,
                                                  vFuncties[i]) ||
          RegelgevingDataExtractor.IsWoonfunctieVanEenWoonwagen(this.Gebouwmodel,
                                                                vFuncties[i]) ||
          RegelgevingDataExtractor.IsWoonfunctieGelegenInWoongebouw(this.Gebouwmodel,
                                                                    vFuncties[i]))
        {
          Woonfuncties.Add(vFuncties[i]);
        }
        else
        {
          OverigeFuncties.Add(vFuncties[i]);
        }
      }
    }

    /// <summary>
    /// Bepaal het resultaat van de ventilatieberekening op basis van
    /// het gebouwmodel
    /// </summary>
    /// <param name="Opmerkingen">overige meldingen</param>
    private void BerekenVentilatie(RegelgevingValidatie Opmerkingen)
    {
      DhBasisGuidLijst vWoonfuncties, vOverigefuncties;
      // Each dwelling function is calculated as its own group, so surplus supply in one dwelling
      // can never cover a shortfall in another. All other functions share one group and one set of
      // pools. An empty group adds nothing: its loops do not run, and the no-grilles message
      // requires at least one function.
      this.BepaalGebruiksfuncties(out vWoonfuncties, out vOverigefuncties);

      //maak van alle woonfuncties een eigen groep, voor het bepalen van overschotten bij 
      //het balanceren van toevoer tussen de ruimtes onderling
      for (int i = 0; i < vWoonfuncties.Count; i++)
      {
        DhBasisGuidLijst vFunctieIds = new DhBasisGuidLijst();
        vFunctieIds.Add(vWoonfuncties[i]);

        this.BerekenVentilatieGebruiksfuncties(vFunctieIds, Opmerkingen);
      }

      //De overige gebruiksfuncties worden samengevoegd in één groep
      this.BerekenVentilatieGebruiksfuncties(vOverigefuncties, Opmerkingen);
    }

    /// <summary>
    /// Bepaal het resultaat van de ventilatieberekening op basis van
    /// het gebouwmodel
    /// </summary>
    /// <param name="Opmerkingen">overige meldingen</param>
    private void BerekenVentilatieGebruiksfuncties(DhBasisGuidLijst FunctieIds, RegelgevingValidatie Opmerkingen)
    {
      // Group totals for the first pass. rTotaalEis actually sums measured grille supply.
      // rTotaalOverschot pools positive room surpluses (supply minus extraction), and
      // rTotaalOverdruk pools positive area surpluses. rVereistVanBuiten keeps the largest single
      // area requirement and rTotaalVereistVanBuiten their sum. rToilBadAfvoerMaxOverloop sums
      // bath and toilet extraction. rTotaalToevoer and rTotaalAfvoerMaxOverloop are filled in the
      // second pass.
      double rTotaalToevoer = 0.0;

      double rTotaalEis = 0.0;
      double rTotaalAfvoerMaxOverloop = 0.0;
      double rTotaalOverschot = 0.0;
      double rTotaalOverdruk = 0.0;
      double rVereistVanBuiten = 0.0;
      double rTotaalVereistVanBuiten = 0.0;
      double rToilBadAfvoerMaxOverloop = 0.0;

      for (int i = 0; i < FunctieIds.Count; i++)
      {
        GebruiksfunctieEnum vFunctie =
          RegelgevingDataExtractor.BepaalGebruiksfunctie(this.Gebouwmodel, FunctieIds[i]);

        // The outside share depends only on the function's enum value: 50 for the two dwelling
        // values and 100 for every other value.
        double rPerBuitenFunctie = BepaalPercentageVanBuiten(vFunctie);
        DhBasisGuidLijst vGebieden =
          RegelgevingDataExtractor.GeefGebieden(this.Gebouwmodel, FunctieIds[i]);
        for (int j = 0; j < vGebieden.Count; j++)
        {
          double rTotaalCapaGebied = 0.0;
          double rTotaalAfvoerGebied = 0.0;

          DhBasisGuidLijst vRuimteIds = this.GeefVentilatieRuimtes(vGebieden[j]);
          for (int k = 0; k < vRuimteIds.Count; k++)
          {
            double rCapaToevoer = this.BepaalVentilatieToevoer(vRuimteIds[k],
                                                              Opmerkingen, false);

            //afvoercapaciteit
            double rAfvoercapaciteit = this.BepaalVentilatieAfvoer(vRuimteIds[k],
                                                                  vFunctie,
                                                                  Opmerkingen);
            // The room surplus is taken before the kitchen minimum below adjusts the extraction.
            // The overschot pool therefore uses the unadjusted extraction, while the area
            // extraction total uses the adjusted one.
            double rOverschot = rCapaToevoer - rAfvoercapaciteit;

            if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel,
                                                                  vRuimteIds[k]))
            {
              //minimale afvoer is 21 dm3/s, ook als percentage van buiten 
              //eigenlijk geen afvoer nodig is (in vakantiewoning e.d.)
              if ((rAfvoercapaciteit * rPerBuitenFunctie / 100.0) < Constanten.MinCapaKook)
              {
                rAfvoercapaciteit = Constanten.MinCapaKook;
              }
            }

            if (rOverschot > 0)
              rTotaalOverschot += rOverschot;

            rTotaalCapaGebied += rCapaToevoer;
            rTotaalAfvoerGebied += rAfvoercapaciteit;

            if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel,
                                                    vRuimteIds[k]) ||
              RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel,
                                                      vRuimteIds[k]))
            {
              rToilBadAfvoerMaxOverloop += rAfvoercapaciteit;
            }
          }

          //overschot verdelen over de gebieden
          double rOverschotGebied = rTotaalCapaGebied - rTotaalAfvoerGebied;
          if (rOverschotGebied > 0)
            rTotaalOverdruk += rOverschotGebied;

          int vAantalPersonen = 0;
          double rVereisteCapaciteit = this.BepaalVereisteCapaciteit(vGebieden[j],
                                                                    vFunctie,
                                                                    out vAantalPersonen,
                                                                    Opmerkingen);

          // The largest and the summed area requirements feed the 70 percent rule applied after
          // this pass.
          if (rVereisteCapaciteit > rVereistVanBuiten)
            rVereistVanBuiten = rVereisteCapaciteit;

          rTotaalVereistVanBuiten += rVereisteCapaciteit;

          // Because this sums supply, the check below really tests whether the group has any
          // grille capacity at all.
          rTotaalEis += rTotaalCapaGebied;
        }
      }

      // When the group has functions but no grille supply, an OK item explains that only
      // requirements follow, and BepaalVentilatieEisen records them with -1 placeholders for the
      // measured values. Returning here also skips the second pass and the balance warning for
      // this group.
      if (FunctieIds.Count > 0 && rTotaalEis <= 0)
      {
        string vOpmerking = "Geen toevoerroosters gevonden; alleen de vereiste ventilatiecapaciteit wordt getoond.";
        RegelgevingValidatieItem vItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK,
                                                                    vOpmerking,
                                                                    cBerekeningNaam,
                                                                    cOnderdeelAlgemeen,
                                                                    null,
                                                                    " ",
                                                                    " ");
        Opmerkingen.Items.Add(vItem);

        //bepaal hierna alleen de benodigde capaciteiten
        this.BepaalVentilatieEisen(FunctieIds, Opmerkingen);
        return;
      }

      // Example: areas needing 30, 20 and 20 give a total of 70, and 70 percent of that is 49. The
      // largest single area, 30, is below 49, so rVereistVanBuiten becomes 49. This value is used
      // only by the first kitchen area in the second pass.
      if (rVereistVanBuiten < 0.7 * rTotaalVereistVanBuiten)
      {
        //als de grootste vereiste capaciteit van buiten kleiner is dan 70% van 
        //het totaal, wordt deze vergroot naar 70% van het totaal
        rVereistVanBuiten = 0.7 * rTotaalVereistVanBuiten;
      }

      //wederom per gebruiksfunctie berekenen hoe de 'over' van ruimtes gebruikt kan 
      //worden voor het 'tekort' van ruimtes
      for (int i = 0; i < FunctieIds.Count; i++)
      {
        GebruiksfunctieEnum vFunctie =
          RegelgevingDataExtractor.BepaalGebruiksfunctie(this.Gebouwmodel, FunctieIds[i]);

        double rPerBuitenBalansFunctie = BepaalPercentageVanBuiten(vFunctie);
        DhBasisGuidLijst vGebieden =
          RegelgevingDataExtractor.GeefGebieden(this.Gebouwmodel, FunctieIds[i]);

        for (int j = 0; j < vGebieden.Count; j++)
        {
          // Second pass. Every area gets a GebiedInfo, but rooms are added to it only when the
          // room or the area has a positive requirement. The surplus pools from the first pass
          // keep shrinking as rooms and areas borrow from them.
          GebiedInfo vGebiedInfo = new GebiedInfo();
          vGebiedInfo.Ruimtes = new List<RuimteInfo>();

          bool rHeeftKookgelegenheid = false;
          int vAantalPersonenEis = 0;
          double rBerekendeVereisteCapaBuitenBal = this.BepaalVereisteCapaciteit(vGebieden[j],
                                                                                vFunctie,
                                                                                out vAantalPersonenEis,
                                                                                Opmerkingen);
          double rTotaalAfvoergebied = 0.0;
          double rTotaalToevoergebied = 0.0;

          // The area share starts at the function's share. It is forced to 100 after the room loop
          // when the area has neither bath or toilet extraction nor a kitchen.
          double rPercentageBuitenGebied = rPerBuitenBalansFunctie;

          DhBasisGuidLijst vRuimteIds = this.GeefVentilatieRuimtes(vGebieden[j]);
          for (int k = 0; k < vRuimteIds.Count; k++)
          {
            //wat zijn de minimale eisen per ruimte?
            int vAantalPersonenRuimte = -1;
            double rBerekendeVereisteCapaBuitenBalRuimte =
              this.BepaalVereisteCapaciteit(vRuimteIds[k],
                                            vFunctie,
                                            out vAantalPersonenRuimte,
                                            Opmerkingen);

            // Room outside share. Bath and toilet rooms get 0, so their whole requirement may be
            // borrowed, and their extraction adds to both the area total and the group overloop
            // total. Kitchen rooms keep the function share. Any other room without extraction gets
            // 100, so nothing may be borrowed for it.
            bool rIsToiletBadRuimte = false;
            double rPercentageBuitenRuimteBal = rPerBuitenBalansFunctie;
            double rAfvoerRuimte = this.BepaalVentilatieAfvoer(vRuimteIds[k],
                                                              vFunctie,
                                                              Opmerkingen);
            if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel,
                                                    vRuimteIds[k]) ||
              RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel,
                                                      vRuimteIds[k]))
            {
              //afvoer uit badruimte
              rIsToiletBadRuimte = true;
              rPercentageBuitenRuimteBal = 0;
              rTotaalAfvoergebied += rAfvoerRuimte;
              rTotaalAfvoerMaxOverloop += rAfvoerRuimte;
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel,
                                                                      vRuimteIds[k]))
            {
              rHeeftKookgelegenheid = true;
            }
            else if (rAfvoerRuimte <= 0)
            {
              //geen toilet, badruimte of keuken en geen afvoer: volledig 
              //vanuit buiten toevoeren
              rPercentageBuitenRuimteBal = 100.0;
            }

            //eis capaciteit toevoerroosters
            double rCapaToevoer = this.BepaalVentilatieToevoer(vRuimteIds[k],
                                                              Opmerkingen, true);
            // Example: a requirement of 20 at 50 percent needs 10 from outside and allows 10 to be
            // borrowed. Grilles giving 6 leave a shortfall of 14, which is capped at 10. When
            // grilles supply more than the requirement, the maximum turns negative and nothing is
            // borrowed.
            double rMinimaalVanBuiten = (rPercentageBuitenRuimteBal / 100.0) *
                                        rBerekendeVereisteCapaBuitenBalRuimte;
            double rMinimaalUitlenen = rBerekendeVereisteCapaBuitenBalRuimte -
                                        rMinimaalVanBuiten;

            //feitelijke te lenen capaciteit
            double rMaximaalUitlenen = rBerekendeVereisteCapaBuitenBalRuimte - rCapaToevoer;
            if (rMaximaalUitlenen > rMinimaalUitlenen)
              rMaximaalUitlenen = rMinimaalUitlenen;

            double rTeLenen = 0.0;

            // Bath and toilet rooms borrow from overdruk (area surpluses); other rooms borrow from
            // overschot (room surpluses). Both pools are shared by every area and function in the
            // group and are drained in iteration order, so earlier rooms are served first. Neither
            // pool drops below zero. Example: a pool of 8 with a room able to borrow 10 lends 8
            // and empties the pool.
            if (rMaximaalUitlenen > 0 &&
              rPercentageBuitenRuimteBal < 100.0)
            {
              if (rIsToiletBadRuimte)
              {
                //haal het ontbrekende uit de overdruk van de gebieden
                if (rTotaalOverdruk > rMaximaalUitlenen)
                {
                  rTeLenen = rMaximaalUitlenen;
                  rTotaalOverdruk -= rMaximaalUitlenen;
                }
                else
                {
                  rTeLenen = rTotaalOverdruk;
                  rTotaalOverdruk = 0;
                }
              }
              else
              {
                //anders uit verblijfsruimte...
                if (rTotaalOverschot > rMaximaalUitlenen)
                {
                  rTeLenen = rMaximaalUitlenen;
                  rTotaalOverschot -= rMaximaalUitlenen;
                }
                else
                {
                  rTeLenen = rTotaalOverschot;
                  rTotaalOverschot = 0;
                }
              }
            }

            rTotaalToevoergebied += rCapaToevoer;

            // Rooms whose requirement and area requirement are both zero get no validation items
            // and no RuimteInfo, so they are absent from the report and the export.
            if (rBerekendeVereisteCapaBuitenBalRuimte > 0 ||
              rBerekendeVereisteCapaBuitenBal > 0)
            {
              string vRuimteNaam = string.Empty;
              double rRuimteOppervlakte = 0;

              RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                            vRuimteIds[k], "naam",
                                                            out vRuimteNaam, null);
              RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                            vRuimteIds[k], "vloeroppervlakte",
                                                            out rRuimteOppervlakte, null);

              // Without Opmerkingen the items are skipped, but the RuimteInfo below is still
              // recorded.
              if (Opmerkingen != null)
              {
                //voldoet de ruimte wel?
                string vBenaming = cOnderdeelRuimte;
                if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel,
                                                                vRuimteIds[k]))
                {
                  vBenaming = cOnderdeelRuimteMetKook;
                }
                else if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel,
                                                              vRuimteIds[k]))
                {
                  vBenaming = cOnderdeelBadruimte;
                }
                else if (RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel,
                                                                vRuimteIds[k]))
                {
                  vBenaming = cOnderdeelToiletruimte;
                }

                string vOpmerking = "Minimaal vereiste ventilatiecapaciteit van een " +
                                    vBenaming;
                RegelgevingValidatieItem vItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK,
                                                                              vOpmerking,
                                                                              cBerekeningNaam,
                                                                              vRuimteNaam,
                                                                              vRuimteIds[k],
                                                                              rBerekendeVereisteCapaBuitenBalRuimte.ToString("F1"),
                                                                              (rCapaToevoer + rTeLenen).ToString("F1"),
                                                                              vFunctie.ToStringNL(),
                                                                              cArtikelAlgemeen);
                Opmerkingen.Items.Add(vItem);

                //voldoet de ruimte niet?
                if (rCapaToevoer + rTeLenen < rBerekendeVereisteCapaBuitenBalRuimte)
                {
                  vOpmerking = vRuimteNaam + " voldoet niet; er moet nog " +
                                (rBerekendeVereisteCapaBuitenBalRuimte - rCapaToevoer - rTeLenen).ToString("F1") +
                                " dm3/s worden toegevoerd";
                  vItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                      vOpmerking,
                                                      cBerekeningNaam,
                                                      vBenaming,
                                                      vRuimteIds[k],
                                                      rBerekendeVereisteCapaBuitenBalRuimte.ToString("F1"),
                                                      (rCapaToevoer + rTeLenen).ToString("F1"),
                                                      vFunctie.ToStringNL(),
                                                      cArtikelAlgemeen);
                  Opmerkingen.Items.Add(vItem);
                }

                //voldoet de kwaliteit van de ruimte niet?
                if (rCapaToevoer < rMinimaalVanBuiten)
                {
                  vOpmerking = vRuimteNaam + " voldoet niet; er moet nog " +
                                (rMinimaalVanBuiten - rCapaToevoer).ToString("F1") +
                                " dm3/s rechtstreeks van buiten worden toegevoerd";
                  vItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                      vOpmerking,
                                                      cBerekeningNaam,
                                                      vBenaming,
                                                      vRuimteIds[k],
                                                      rMinimaalVanBuiten.ToString("F1"),
                                                      rCapaToevoer.ToString("F1"),
                                                      vFunctie.ToStringNL(),
                                                      cArtikelKwaliteit);
                  Opmerkingen.Items.Add(vItem);
                }
              }

              RuimteInfo vRuimteInfo = new RuimteInfo();
              vRuimteInfo.Naam = vRuimteNaam;
              vRuimteInfo.Oppervlakte = rRuimteOppervlakte;
              vRuimteInfo.AantalPersonen = vAantalPersonenRuimte;
              vRuimteInfo.PercentageBuiten = rPercentageBuitenRuimteBal;
              vRuimteInfo.Eis = rBerekendeVereisteCapaBuitenBalRuimte;
              vRuimteInfo.Aanvoer = rCapaToevoer;
              // Both values subtract the room's extraction and are clamped at zero. Example:
              // supply 25 with extraction 14 gives MaxUitlenen 11. These fill the report's
              // overflow column and the export's overflow value.
              vRuimteInfo.MinUitlenen = rBerekendeVereisteCapaBuitenBalRuimte - rAfvoerRuimte;
              if (vRuimteInfo.MinUitlenen < 0)
                vRuimteInfo.MinUitlenen = 0;
              vRuimteInfo.MaxUitlenen = rCapaToevoer - rAfvoerRuimte;
              if (vRuimteInfo.MaxUitlenen < 0)
                vRuimteInfo.MaxUitlenen = 0;
              vRuimteInfo.Geleend = rTeLenen;
              vRuimteInfo.Afvoer = rAfvoerRuimte;
              vRuimteInfo.IsToiletOfBadruimte = rIsToiletBadRuimte;
              vGebiedInfo.Ruimtes.Add(vRuimteInfo);
            }
          }

          // Area supply is added after Afronden(1), the same call the report uses for its totals.
          rTotaalToevoer += rTotaalToevoergebied.Afronden(1);

          // With no bath or toilet extraction and no kitchen, the area must take its whole
          // requirement from outside, so area-level borrowing is switched off.
          if (rTotaalAfvoergebied <= 0.0 && !rHeeftKookgelegenheid)
          {
            //geen afvoer gedetecteerd, dan geen percentage van buiten
            rPercentageBuitenGebied = 100.0;
          }

          // Area-level borrowing follows the room rules, but the area always borrows from the
          // overdruk pool. The amount ends up as the area's Geleend.
          double rVanBuiten = (rPercentageBuitenGebied / 100.0) *
                              rBerekendeVereisteCapaBuitenBal;
          double rMinUitlenen = rBerekendeVereisteCapaBuitenBal -
                                rVanBuiten;

          //feitelijke te lenen capaciteit
          double rMaxUitlenen = rBerekendeVereisteCapaBuitenBal -
                                rTotaalToevoergebied;
          if (rMaxUitlenen > rMinUitlenen)
            rMaxUitlenen = rMinUitlenen;

          double rTeLenen2 = 0.0;

          if (rMaxUitlenen > 0 &&
            rPercentageBuitenGebied < 100.0)
          {
            if (rTotaalOverdruk > rMaxUitlenen)
            {
              rTeLenen2 = rMaxUitlenen;
              rTotaalOverdruk -= rMaxUitlenen;
            }
            else
            {
              rTeLenen2 = rTotaalOverdruk;
              rTotaalOverdruk = 0;
            }
          }

          // Kitchen areas: their extraction is set to the area requirement when borrowing was
          // possible, otherwise to MinCapaKook. It is then raised to cover rVereistVanBuiten minus
          // the group's bath and toilet extraction. Example: 49 minus 35 is 14, so an extraction
          // of 10 becomes 14. Zeroing rVereistVanBuiten means only the first kitchen area in the
          // group gets this raise.
          if (rHeeftKookgelegenheid)
          {
            if (rMaxUitlenen > 0)
              rTotaalAfvoergebied = rBerekendeVereisteCapaBuitenBal;
            else
              rTotaalAfvoergebied = Constanten.MinCapaKook;

            if (rTotaalAfvoergebied < (rVereistVanBuiten - rToilBadAfvoerMaxOverloop))
            {
              rTotaalAfvoergebied = rVereistVanBuiten - rToilBadAfvoerMaxOverloop;
              rVereistVanBuiten = 0;
            }

            rTotaalAfvoerMaxOverloop += rTotaalAfvoergebied.Afronden(1);
          }

          string vGebiedNaam = string.Empty;
          double rGebiedOppervlakte = 0;

          RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                        vGebieden[j], "naam",
                                                        out vGebiedNaam, null);
          RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                        vGebieden[j], "vloeroppervlakte",
                                                        out rGebiedOppervlakte, null);

          // Areas with a positive requirement get an OK item showing requirement against supply
          // plus borrowed, and an error item with the missing amount when they fall short.
          if (Opmerkingen != null && rBerekendeVereisteCapaBuitenBal > 0)
          {
            double rToevoer = rTotaalToevoergebied + rTeLenen2;

            //voldoet het gebied wel?
            string vOpmerking = "Minimaal vereiste ventilatiecapaciteit van een " +
                                cOnderdeelGebied;
            RegelgevingValidatieItem vGebiedItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK,
                                                                                vOpmerking,
                                                                                cBerekeningNaam,
                                                                                vGebiedNaam,
                                                                                vGebieden[j],
                                                                                rBerekendeVereisteCapaBuitenBal.ToString("F1"),
                                                                                rToevoer.ToString("F1"),
                                                                                vFunctie.ToStringNL(),
                                                                                cArtikelAlgemeen);
            Opmerkingen.Items.Add(vGebiedItem);

            //voldoet het gebied niet?
            if (rToevoer < rBerekendeVereisteCapaBuitenBal)
            {
              vOpmerking = vGebiedNaam + " voldoet niet; er moet nog " +
                            (rBerekendeVereisteCapaBuitenBal - rToevoer).ToString("F1") +
                            " dm3/s worden toegevoerd";
              vGebiedItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                        vOpmerking,
                                                        cBerekeningNaam,
                                                        cOnderdeelGebied,
                                                        vGebieden[j],
                                                        rBerekendeVereisteCapaBuitenBal.ToString("F1"),
                                                        (rToevoer).ToString("F1"),
                                                        vFunctie.ToStringNL(),
                                                        cArtikelAlgemeen);
              Opmerkingen.Items.Add(vGebiedItem);
            }
          }

          // GebiedInfo is recorded for every area, including areas with zero requirement. The
          // report prints an area row only when Eis is positive.
          vGebiedInfo.FunctieNaam =
              RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, FunctieIds[i]);
          vGebiedInfo.Naam = vGebiedNaam;
          vGebiedInfo.Oppervlakte = rGebiedOppervlakte;
          vGebiedInfo.AantalPersonen = vAantalPersonenEis;
          vGebiedInfo.PercentageBuiten = rPercentageBuitenGebied;
          vGebiedInfo.Eis = rBerekendeVereisteCapaBuitenBal;
          vGebiedInfo.Capaciteit = rTotaalToevoergebied;
          vGebiedInfo.MinUitlenen = rBerekendeVereisteCapaBuitenBal - rTotaalAfvoergebied;
          if (vGebiedInfo.MinUitlenen < 0)
            vGebiedInfo.MinUitlenen = 0;
          vGebiedInfo.MaxUitlenen = rTotaalToevoergebied - rTotaalAfvoergebied;
          if (vGebiedInfo.MaxUitlenen < 0)
            vGebiedInfo.MaxUitlenen = 0;
          vGebiedInfo.Afvoer = rTotaalAfvoergebied;
          vGebiedInfo.Geleend = rTeLenen2;

          this.mResultaat.Gebieden.Add(vGebiedInfo);
        }

        //voor de gebruiksfunctie met overschot maar onvoldoende afvoer balanceren 
        //dmv afvoer naar buiten!
        if (rTotaalAfvoerMaxOverloop < rTotaalToevoer &&
          Opmerkingen != null)
        {
          string vOpmerking = "Voor een ventilatiebalans moet er nog " +
                              (rTotaalToevoer - rTotaalAfvoerMaxOverloop).ToString("F1") +
                              " dm3/s direct naar buiten afgevoerd worden";
          RegelgevingValidatieItem vItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing,
                                                                              vOpmerking,
                                                                              cBerekeningNaam,
                                                                              cOnderdeelAlgemeen,
                                                                              FunctieIds[i],
                                                                              rTotaalToevoer.ToString("F1"),
                                                                              rTotaalAfvoerMaxOverloop.ToString("F1"),
                                                                              vFunctie.ToStringNL());
          Opmerkingen.Items.Add(vItem);

          this.mResultaat.ExtraAfzuiging = rTotaalToevoer - rTotaalAfvoerMaxOverloop;
          this.mResultaat.ExtraMelding = vOpmerking;
        }
      }
    }

    /// <summary>
    /// Bepaal de vereiste capaciteiten van de gebieden en ruimtes
    /// zonder toevoerroosters. Wordt gehanteerd indien er niet is 
    /// gekeken naar de 'balans' van een ruimte/woning
    /// </summary>
    /// <param name="FunctieIds"></param>
    /// <param name="Opmerkingen"></param>
    private void BepaalVentilatieEisen(DhBasisGuidLijst FunctieIds, RegelgevingValidatie Opmerkingen)
    {
      // Requirement-only variant used when a group has no grille supply. Rooms are classified the
      // same way as in the balance pass, but every room gets a RuimteInfo regardless of its
      // requirement. Measured values are set to -1, which the report shows as a dash, and the room
      // items leave the supplied value blank.
      for (int i = 0; i < FunctieIds.Count; i++)
      {
        GebruiksfunctieEnum vFunctie =
          RegelgevingDataExtractor.BepaalGebruiksfunctie(this.Gebouwmodel, FunctieIds[i]);

        double rPercentageBuiten = BepaalPercentageVanBuiten(vFunctie);
        DhBasisGuidLijst vGebieden =
          RegelgevingDataExtractor.GeefGebieden(this.Gebouwmodel, FunctieIds[i]);
        for (int j = 0; j < vGebieden.Count; j++)
        {
          bool rHeeftKookgelegenheid = false;
          double rTotaalAfvoergebied = 0.0;

          double rPercentageBuitenGebied = rPercentageBuiten;

          GebiedInfo vGebiedInfo = new GebiedInfo();
          vGebiedInfo.Ruimtes = new List<RuimteInfo>();

          DhBasisGuidLijst vRuimteIds = this.GeefVentilatieRuimtes(vGebieden[j]);
          for (int k = 0; k < vRuimteIds.Count; k++)
          {
            double rPercentageBuitenRuimte = rPercentageBuiten;
            string vRuimteNaam = string.Empty;
            double rRuimteOppervlakte = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                                vRuimteIds[k], "naam",
                                                                out vRuimteNaam, null);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                                  vRuimteIds[k], "vloeroppervlakte",
                                                                  out rRuimteOppervlakte, null);

            //wat zijn de minimale eisen per ruimte?
            int vAantalPersonenRuimte = -1;
            double rBerekendeVereisteCapaRuimte =
              this.BepaalVereisteCapaciteit(vRuimteIds[k],
                                            vFunctie,
                                            out vAantalPersonenRuimte,
                                            Opmerkingen);

            bool rIsToiletBadRuimte = false;
            double rAfvoerRuimte = this.BepaalVentilatieAfvoer(vRuimteIds[k],
                                                              vFunctie,
                                                              Opmerkingen);
            if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel,
                                                    vRuimteIds[k]) ||
              RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel,
                                                      vRuimteIds[k]))
            {
              //afvoer uit badruimte
              rIsToiletBadRuimte = true;
              rPercentageBuitenRuimte = 0;
              rTotaalAfvoergebied += rAfvoerRuimte;
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel,
                                                                      vRuimteIds[k]))
            {
              rHeeftKookgelegenheid = true;
            }
            else if (rAfvoerRuimte <= 0)
            {
              //geen toilet, badruimte of keuken en geen afvoer: volledig 
              //vanuit buiten toevoeren
              rPercentageBuitenRuimte = 100;
            }

            if (Opmerkingen != null)
            {
              //voldoet de ruimte wel?
              string vBenaming = cOnderdeelRuimte;
              if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel,
                                                                    vRuimteIds[k]))
              {
                vBenaming = cOnderdeelRuimteMetKook;
              }
              else if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel,
                                                            vRuimteIds[k]))
              {
                vBenaming = cOnderdeelBadruimte;
              }
              else if (RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel,
                                                              vRuimteIds[k]))
              {
                vBenaming = cOnderdeelToiletruimte;
              }

              string vOpmerking = "Minimaal vereiste ventilatiecapaciteit van een " +
                                  vBenaming;
              RegelgevingValidatieItem vItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK,
                                                                            vOpmerking,
                                                                            cBerekeningNaam,
                                                                            vRuimteNaam,
                                                                            vRuimteIds[k],
                                                                            rBerekendeVereisteCapaRuimte.ToString("F1"),
                                                                            " ",
                                                                            vFunctie.ToStringNL(),
                                                                            cArtikelAlgemeen);
              Opmerkingen.Items.Add(vItem);
            }

            RuimteInfo vRuimteInfo = new RuimteInfo();
            vRuimteInfo.Naam = vRuimteNaam;
            vRuimteInfo.Oppervlakte = rRuimteOppervlakte;
            vRuimteInfo.AantalPersonen = vAantalPersonenRuimte;
            vRuimteInfo.PercentageBuiten = rPercentageBuitenRuimte;
            vRuimteInfo.Eis = rBerekendeVereisteCapaRuimte;
            vRuimteInfo.Aanvoer = -1;
            vRuimteInfo.MinUitlenen = -1;
            vRuimteInfo.MaxUitlenen = -1;
            vRuimteInfo.Geleend = -1;
            vRuimteInfo.Afvoer = -1;
            vRuimteInfo.IsToiletOfBadruimte = rIsToiletBadRuimte;

            vGebiedInfo.Ruimtes.Add(vRuimteInfo);
          }

          // Same rule as in the balance pass: without bath or toilet extraction and without a
          // kitchen, the area's share becomes 100.
          if (rTotaalAfvoergebied <= 0.0 && !rHeeftKookgelegenheid)
          {
            //geen afvoer gedetecteerd, dan geen percentage van buiten
            rPercentageBuitenGebied = 100;
          }

          int vAantalPersonenGebied = 0;
          double rBerekendVereistegebied = this.BepaalVereisteCapaciteit(vGebieden[j],
                                                                        vFunctie,
                                                                        out vAantalPersonenGebied,
                                                                        Opmerkingen);

          string vGebiedNaam = string.Empty;
          double rGebiedOppervlakte = 0;
          RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                              vGebieden[j], "naam",
                                                              out vGebiedNaam, null);
          RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                              vGebieden[j], "vloeroppervlakte",
                                                              out rGebiedOppervlakte, null);

          if (Opmerkingen != null && rBerekendVereistegebied > 0)
          {
            //voldoet het gebied wel?
            string vOpmerking = "Minimaal vereiste ventilatiecapaciteit van een " +
                                cOnderdeelGebied;
            RegelgevingValidatieItem vGebiedItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.OK,
                                                                                vOpmerking,
                                                                                cBerekeningNaam,
                                                                                vGebiedNaam,
                                                                                vGebieden[j],
                                                                                rBerekendVereistegebied.ToString("F1"),
                                                                                " ",
                                                                                vFunctie.ToStringNL(),
                                                                                cArtikelAlgemeen);
            Opmerkingen.Items.Add(vGebiedItem);
          }

          vGebiedInfo.FunctieNaam =
            RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, FunctieIds[i]);
          vGebiedInfo.Naam = vGebiedNaam;
          vGebiedInfo.Oppervlakte = rGebiedOppervlakte;
          vGebiedInfo.AantalPersonen = vAantalPersonenGebied;
          vGebiedInfo.PercentageBuiten = rPercentageBuitenGebied;
          vGebiedInfo.Eis = rBerekendVereistegebied;
          vGebiedInfo.Capaciteit = -1;
          vGebiedInfo.MinUitlenen = -1;
          vGebiedInfo.MaxUitlenen = -1;
          vGebiedInfo.Afvoer = -1;
          vGebiedInfo.Geleend = -1;

          this.mResultaat.Gebieden.Add(vGebiedInfo);
        }
      }
    }

    /// <summary>
    /// Bepaal percentage lucht uit buitenlucht
    /// </summary>
    /// <param name="Functie"></param>
    /// <returns></returns>
    private static double BepaalPercentageVanBuiten(GebruiksfunctieEnum Functie)
    {
      // A 50% outside share applies only to the two dwelling functions listed. Every other function must
      // take all its air from outside.
      double rPercentageBuiten = 100;
      switch (Functie)
      {
        case GebruiksfunctieEnum.Woonfunctie:
        case GebruiksfunctieEnum.WoonfunctieWoonwagen:
          rPercentageBuiten = 50.0;
          break;
      }

      return rPercentageBuiten;
    }
    /// <summary>
    /// Room supply minus room extraction; a positive result is a surplus. Grilles are not stored
    /// because RoostersBewaren is false.
    /// </summary>
    private double BepaalOverschotRuimte(Guid RuimteId, GebruiksfunctieEnum Functie,
                                        RegelgevingValidatie Opmerkingen)
    {
      double rCapaToevoer = this.BepaalVentilatieToevoer(RuimteId, Opmerkingen, false);
      double rAfvoercapaciteit = this.BepaalVentilatieAfvoer(RuimteId, Functie,
                                                            Opmerkingen);

      return rCapaToevoer - rAfvoercapaciteit;
    }

    /// <summary>
    /// Measured supply of the area's rooms minus the area's requirement. A negative result is a
    /// shortfall. Grilles are not stored.
    /// </summary>
    private double BepaalOverschotGebied(Guid GebiedId, GebruiksfunctieEnum Functie,
                                      RegelgevingValidatie Opmerkingen)
    {
      int vAantalPersonen;
      double rVereisteCapaciteit = this.BepaalVereisteCapaciteit(GebiedId,
                                                                Functie,
                                                                out vAantalPersonen,
                                                                Opmerkingen);
      double rCapaciteit = 0.0;

      DhBasisGuidLijst vRuimteIds = this.GeefVentilatieRuimtes(GebiedId);
      for (int i = 0; i < vRuimteIds.Count; i++)
      {
        rCapaciteit += this.BepaalVentilatieToevoer(vRuimteIds[i],
                                                    Opmerkingen, false);
      }

      return rCapaciteit - rVereisteCapaciteit;
    }

    /// <summary>
    /// Bepaal de feitelijke toevoercapaciteit van de roosters van de ruimte
    /// </summary>
    /// <param name="RuimteId"></param>
    /// <param name="Opmerkingen"></param>
    /// <returns></returns>
    private double BepaalVentilatieToevoer(Guid RuimteId,
                                            RegelgevingValidatie Opmerkingen,
                                            bool RoostersBewaren)
    {
      // For each grille, an explicit capacity takes precedence; otherwise capacity per metre times
      // length is used. Example: capacity 0, 12 per metre and a length of 1.5 m give 18. Grilles
      // that end up at zero or below add nothing and are never recorded.
      double rVentilatiecapaciteit = 0;
      DhBasisGuidLijst vVentilatieRoosters = this.GeefVentilatieRoosters(RuimteId,
                                                                        Opmerkingen);
      for (int i = 0; i < vVentilatieRoosters.Count; i++)
      {
        double rCapaciteit = 0;
        double rVentilatiecapaciteitPerM = 0;
        double rLengte = 0;

        //eerst kijken naar specifieke capaciteit van het rooster
        //Specifieke rooster heeft voorrang
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                            vVentilatieRoosters[i],
                                                            "ventilatiecapaciteit",
                                                            out rCapaciteit,
                                                            Opmerkingen);
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                                            vVentilatieRoosters[i],
                                                            "ventilatiecapaciteit per m",
                                                            out rVentilatiecapaciteitPerM,
                                                            Opmerkingen);
        RegelgevingDataExtractor.GeefAfstandInMeter(this.Gebouwmodel,
                                                    vVentilatieRoosters[i],
                                                    "lengte", false, false,
                                                    out rLengte,
                                                    Opmerkingen);

        if (rCapaciteit <= 0)
          rCapaciteit = rVentilatiecapaciteitPerM * rLengte;

        if (rCapaciteit > 0)
        {
          rVentilatiecapaciteit += rCapaciteit;
          if (RoostersBewaren)
          {
            // Returns Guid.Empty unless exactly one frame is found, in which case the frame name
            // stays empty in the report and export.
            Guid vKozijnId = GeefKozijnBijRooster(vVentilatieRoosters[i]);
            RoosterInfo vRoosterInfo = new RoosterInfo();
            vRoosterInfo.RuimteNaam =
                  RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel,
                                                            RuimteId);
            vRoosterInfo.KozijnNaam = string.Empty;
            if (vKozijnId != Guid.Empty)
              vRoosterInfo.KozijnNaam =
                  RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel,
                                                            vKozijnId);

            vRoosterInfo.RoosterNaam =
              RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel,
                                                            vVentilatieRoosters[i]);
            // When a grille has no instance name, the model's part-object name for the grille
            // class is used, so the inventory table still has a label.
            if (string.IsNullOrWhiteSpace(vRoosterInfo.RoosterNaam))
            {
              vRoosterInfo.RoosterNaam =
                this.Gebouwmodel.GeefInstantieDeelObjectNaam(vVentilatieRoosters[i],
                                                              DhDbKlasseEnum.Rooster);
            }

            vRoosterInfo.CapaciteitPerMeter = rVentilatiecapaciteitPerM;
            vRoosterInfo.Lengte = rLengte;
            vRoosterInfo.Capaciteit = rCapaciteit;

            this.mResultaat.Roosters.Add(vRoosterInfo);
          }
        }
      }

      return rVentilatiecapaciteit;
    }

    /// <summary>
    /// Bepaal de theoretische minimale capaciteit die naar buiten kan worden afgevoerd
    /// </summary>
    /// <param name="RuimteId"></param>
    /// <param name="Functie"></param>
    /// <param name="Opmerkingen"></param>
    /// <returns></returns>
    private double BepaalVentilatieAfvoer(Guid RuimteId,
                                          GebruiksfunctieEnum Functie,
                                          RegelgevingValidatie Opmerkingen)
    {
      // Only bath, toilet and kitchen rooms extract, and their extraction equals their
      // requirement. Every other room returns 0, which in the second pass makes a plain habitable
      // room take everything from outside.
      double rAfvoer = 0;

      if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel, RuimteId) ||
        RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel, RuimteId) ||
        RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel, RuimteId))
      {
        int vAantalPersonen = 0;
        rAfvoer = this.BepaalVereisteCapaciteit(RuimteId, Functie,
                                                out vAantalPersonen,
                                                Opmerkingen);
      }

      return rAfvoer;
    }

    /// <summary>
    /// Bepaal de ventilatieroosters van de opgegeven ruimte
    /// </summary>
    /// <param name="RuimteId"></param>
    /// <param name="Opmerkingen"></param>
    /// <returns></returns>
    private DhBasisGuidLijst GeefVentilatieRoosters(Guid RuimteId,
                                                  RegelgevingValidatie Opmerkingen)
    {
      // Grilles are collected from three sources: parts of openings in constructions bordering
      // outside air, grilles reached through those openings' fillings or ventilation relations,
      // and parts attached to the room itself whatever its boundaries.
      DhBasisGuidLijst vRooster = new DhBasisGuidLijst();

      //alle constructies van de ruimte
      foreach (Guid vConstructieId in
              this.Gebouwmodel.GeefRuimteConstructies(RuimteId))
      {
        // Only constructions whose boundary type is BuitenLucht are searched for
        // grilles through their frames.
        if (RegelgevingDataExtractor.BepaalBegrenzing(this.Gebouwmodel,
                                                      RuimteId, vConstructieId) ==
          BegrenzingTypeEnum.BuitenLucht)
        {
          foreach (Guid vGatKnoopLijnId in
                    this.Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(vConstructieId))
          {
            DhBasisGuidLijst vOnderdeelIds =
              this.Gebouwmodel.GeefBouwdeelOnderdelen(vGatKnoopLijnId);

            for (int i = 0; i < vOnderdeelIds.Count; i++)
            {
              if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(this.Gebouwmodel,
                                                                        vOnderdeelIds[i]))
              {
                vRooster.Add(vOnderdeelIds[i]);
              }
            }

            // BCB frames are searched through their fillings, recursively. Other openings are
            // searched through every relation whose name contains "ventilatie", ignoring case
            // because of ToLower.
            if (GebouwModelDataExtractor.IsBCBKozijn(this.Gebouwmodel, vGatKnoopLijnId))
            {
              DhBasisGuidLijst vVullingIds =
                this.Gebouwmodel.GeefBouwdeelOnderdelen(vGatKnoopLijnId, "vullingen");
              foreach (Guid vVullingId in vVullingIds)
              {
                this.BepaalRoostersBijVulling(vRooster, vVullingId);
              }
            }
            else
            {
              foreach (string vRelatieNaam in this.Gebouwmodel.GeefInstantieRelatieNamen(vGatKnoopLijnId))
              {
                if (vRelatieNaam.ToLower().Contains("ventilatie"))
                {
                  vOnderdeelIds =
                    this.Gebouwmodel.GeefInstantieSubInstanties(vGatKnoopLijnId,
                                                                DhDbKlasseEnum.Bouwdeel,
                                                                vRelatieNaam);
                  for (int i = 0; i < vOnderdeelIds.Count; i++)
                  {
                    if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(this.Gebouwmodel,
                                                                              vOnderdeelIds[i]))
                    {
                      vRooster.Add(vOnderdeelIds[i]);
                    }
                  }
                }
              }
            }
          }
        }
      }

      //Voorzieningen die als ruimteonderdeel bij de ruimte zitten
      DhBasisGuidLijst vRuimteOnderdelen =
        this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
      // Room parts are added regardless of which constructions border outside air.
      for (int i = 0; i < vRuimteOnderdelen.Count; i++)
      {
        if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(this.Gebouwmodel,
                                                                  vRuimteOnderdelen[i]))
        {
          vRooster.Add(vRuimteOnderdelen[i]);
        }
      }

      return vRooster;
    }

    private void BepaalRoostersBijVulling(DhBasisGuidLijst RoosterIds, Guid VullingId)
    {
      // Adds grilles found under the "roosters" relation, then recurses into nested "vullingen" to
      // any depth, appending to the same list the caller passed in.
      if (RegelgevingDataExtractor.HeeftRelatie(this.Gebouwmodel, VullingId, "roosters"))
      {
        DhBasisGuidLijst vVulBouwdelen =
          this.Gebouwmodel.GeefInstantieSubInstanties(VullingId, DhDbKlasseEnum.Bouwdeel,
                                                        "roosters");

        for (int i = 0; i < vVulBouwdelen.Count; i++)
        {
          if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(this.Gebouwmodel,
                                                                    vVulBouwdelen[i]))
          {
            RoosterIds.Add(vVulBouwdelen[i]);
          }
        }
      }
      if (RegelgevingDataExtractor.HeeftRelatie(this.Gebouwmodel, VullingId, "vullingen"))
      {
        DhBasisGuidLijst vVulBouwdelen =
          this.Gebouwmodel.GeefInstantieSubInstanties(VullingId, DhDbKlasseEnum.Bouwdeel,
                                                        "vullingen");

        for (int i = 0; i < vVulBouwdelen.Count; i++)
        {
          this.BepaalRoostersBijVulling(RoosterIds, vVulBouwdelen[i]);
        }
      }
    }

    /// <summary>
    /// Bepaal de ventilatievoorzieningen die aanwezig zijn bij de ruimte
    /// </summary>
    /// <param name="RuimteId"></param>
    /// <param name="Opmerkingen"></param>
    /// <returns></returns>
    private DhBasisGuidLijst GeefVentilatieVoorzieningen(Guid RuimteId,
                                                        RegelgevingValidatie Opmerkingen)
    {
      // Gathers a wider set than GeefVentilatieRoosters: parts of every frame in the openings of
      // all the room's constructions, with no outside-air filter, plus openings looked up on the
      // room id itself. The relation-name match here is case-sensitive. Everything is filtered
      // once at the end.
      DhBasisGuidLijst vVoorzieningen = new DhBasisGuidLijst();

      DhBasisGuidLijst vOnderdeelIds = new DhBasisGuidLijst();
      DhBasisGuidLijst vBouwdeelIds = new DhBasisGuidLijst();

      vOnderdeelIds.AddRange(this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId));

      DhBasisGuidLijst vRuimteKnooplijnen =
        this.Gebouwmodel.GeefRuimteConstructies(RuimteId);

      for (int i = 0; i < vRuimteKnooplijnen.Count; i++)
      {
        vBouwdeelIds.AddRange(this.Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(
                              vRuimteKnooplijnen[i]));
      }
      vBouwdeelIds.AddRange(this.Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(
                            RuimteId));

      for (int i = 0; i < vBouwdeelIds.Count; i++)
      {
        if (RegelgevingDataExtractor.IsKozijn(this.Gebouwmodel, vBouwdeelIds[i]))
        {
          vOnderdeelIds.AddRange(this.Gebouwmodel.GeefBouwdeelOnderdelen(vBouwdeelIds[i]));

          foreach (string vRelatieNaam in this.Gebouwmodel.GeefInstantieRelatieNamen(vBouwdeelIds[i]))
          {
            if (vRelatieNaam.Contains("ventilatie"))
            {
              vOnderdeelIds.AddRange(this.Gebouwmodel.GeefInstantieSubInstanties(vBouwdeelIds[i],
                                              DhDbKlasseEnum.Bouwdeel,
                                              vRelatieNaam));
            }
          }
        }
      }

      for (int i = 0; i < vOnderdeelIds.Count; i++)
      {
        if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(this.Gebouwmodel,
                                                                  vOnderdeelIds[i]))
        {
          vVoorzieningen.Add(vOnderdeelIds[i]);
        }
      }

      return vVoorzieningen;
    }

    /// <summary>
    /// Bepaal de theoretische eis van het actuele gebied of de actuele ruimte
    /// </summary>
    /// <param name="ObjectId"></param>
    /// <param name="Functie"></param>
    /// <param name="AantalPersonen"></param>
    /// <param name="Opmerkingen"></param>
    /// <returns></returns>
    private double BepaalVereisteCapaciteit(Guid ObjectId,
                                            GebruiksfunctieEnum Functie,
                                            out Int32 AantalPersonen,
                                            RegelgevingValidatie Opmerkingen)
    {
      // Dwelling functions: habitable areas and rooms need floor area times a per-area rate, with
      // a fixed minimum. Other functions: the table rate per person times the person count, but
      // only when the rate is positive and the count can be read. AantalPersonen stays -1
      // otherwise, and a failed read leaves the requirement at 0. The kitchen, bath and toilet
      // minimums below can still raise it.
      double rVereisteCapaciteit = 0;
      AantalPersonen = -1;

      if (Functie == GebruiksfunctieEnum.Woonfunctie ||
        Functie == GebruiksfunctieEnum.WoonfunctieWoonwagen)
      {
        if (RegelgevingDataExtractor.IsVerblijfsgebied(this.Gebouwmodel, ObjectId) ||
          RegelgevingDataExtractor.IsVerblijfsruimte(this.Gebouwmodel, ObjectId))
        {
          double rRuimteOppervlakte = 0;
          if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                                            ObjectId, "vloeroppervlakte",
                                            out rRuimteOppervlakte, Opmerkingen))
          {
            if (RegelgevingDataExtractor.IsVerblijfsruimte(this.Gebouwmodel, ObjectId))
            {
              rVereisteCapaciteit = Constanten.MinCapaOppVR * rRuimteOppervlakte;
              if (rVereisteCapaciteit < Constanten.MinCapaVR)
              {
                rVereisteCapaciteit = Constanten.MinCapaVR;
              }
            }
            else
            {
              rVereisteCapaciteit = Constanten.MinCapaOppVG * rRuimteOppervlakte;
              if (rVereisteCapaciteit < Constanten.MinCapaVG)
              {
                rVereisteCapaciteit = Constanten.MinCapaVG;
              }
            }
          }
        }
      }
      else if (RegelgevingDataExtractor.IsVerblijfsgebied(this.Gebouwmodel, ObjectId) ||
        RegelgevingDataExtractor.IsVerblijfsruimte(this.Gebouwmodel, ObjectId))
      {
        double rMinVentilatiecapaciteitPersoon;
        rMinVentilatiecapaciteitPersoon = Tabel3_28.MinCapaPersoon(Functie);
        if (rMinVentilatiecapaciteitPersoon > 0)
        {
          if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel,
                             ObjectId, "aantal personen",
                             out AantalPersonen, Opmerkingen))
          {
            rVereisteCapaciteit = rMinVentilatiecapaciteitPersoon * AantalPersonen;
          }
        }
      }

      // An area is raised to MinCapaKook as soon as one of its habitable rooms has a kitchen; the
      // loop stops there. Because of the else-if chain, an area is never tested as a bath or
      // toilet, and a kitchen room never as a bath.
      if (RegelgevingDataExtractor.IsVerblijfsgebied(this.Gebouwmodel, ObjectId))
      {
        DhBasisGuidLijst vRuimteIds = RegelgevingDataExtractor.GeefVerblijfsruimtes(this.Gebouwmodel,
                                                                                  ObjectId);
        for (int i = 0; i < vRuimteIds.Count; i++)
        {
          if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel, vRuimteIds[i]))
          {
            if (rVereisteCapaciteit < Constanten.MinCapaKook)
            {
              rVereisteCapaciteit = Constanten.MinCapaKook;
            }
            break;
          }
        }
      }
      else if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel, ObjectId))
      {
        if (rVereisteCapaciteit < Constanten.MinCapaKook)
        {
          rVereisteCapaciteit = Constanten.MinCapaKook;
        }
      }
      else if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel, ObjectId))
      {
        if (rVereisteCapaciteit < Constanten.MinCapaBad)
        {
          rVereisteCapaciteit = Constanten.MinCapaBad;
        }
      }
      else if (RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel, ObjectId))
      {
        if (rVereisteCapaciteit < Constanten.MinCapaToilet)
        {
          rVereisteCapaciteit = Constanten.MinCapaToilet;
        }
      }

      return rVereisteCapaciteit;
    }

    /// <summary>
    /// Bepaal de te controleren verblijfsruimtes van het gebied
    /// </summary>
    /// <param name="GebiedId"></param>
    /// <returns></returns>
    private DhBasisGuidLijst GeefVentilatieRuimtes(Guid GebiedId)
    {
      // Keeps only the habitable, toilet and bath rooms of the area, in the order the model
      // returns them. Other rooms are left out of every balance.
      DhBasisGuidLijst vRuimteIds = new DhBasisGuidLijst();
      DhBasisGuidLijst vOnderdelen =
        this.Gebouwmodel.GeefRuimtegroepRuimtes(GebiedId);

      for (int i = 0; i < vOnderdelen.Count; i++)
      {
        if (RegelgevingDataExtractor.IsVerblijfsruimte(this.Gebouwmodel, vOnderdelen[i]) ||
          RegelgevingDataExtractor.IsToiletruimte(this.Gebouwmodel, vOnderdelen[i]) ||
          RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel, vOnderdelen[i]))
        {
          vRuimteIds.Add(vOnderdelen[i]);
        }
      }

      return vRuimteIds;
    }

    /// <summary>
    /// Three lookups are tried in turn: a direct frame, a frame via the grille relation, then a
    /// frame via the fillings relation or via sub-grilles. The first non-empty result is used.
    /// Exactly one match returns its id; two frames, for example, give Guid.Empty.
    /// </summary>
    private Guid GeefKozijnBijRooster(Guid RoosterId)
    {
      //een rooster zit soms in een vulling, maar soms ook 
      //in een kozijn
      DhBasisGuidLijst vKozijnIds =
        this.Gebouwmodel.GeefOnderdeelBouwdelen(RoosterId);

      if (vKozijnIds.Count <= 0)
      {
        vKozijnIds =
          this.Gebouwmodel.GeefOnderdeelBouwdelen(RoosterId, "ventilatierooster");
      }
      if (vKozijnIds.Count <= 0)
      {
        vKozijnIds =
          this.Gebouwmodel.GeefOnderdeelBouwdelen(RoosterId, "vullingen");
      }
      if (vKozijnIds.Count <= 0)
      {
        DhBasisGuidLijst vSubRooosterIds =
          this.Gebouwmodel.GeefSubOnderdeelOnderdelen(RoosterId, "roosters");
        foreach (Guid vSubRoosterId in vSubRooosterIds)
        {
          vKozijnIds.AddRange(this.Gebouwmodel.GeefOnderdeelBouwdelen(vSubRoosterId,
                                                                        "vullingen"));
        }
      }

      if (vKozijnIds.Count == 1)
        return vKozijnIds[0];
      else
        return Guid.Empty;
    }

    private void MaakRapportVentilatie(RegelgevingRapport Rapport)
    {
      // Builds three tables from mResultaat: areas with their bath and toilet rooms, habitable
      // rooms, and a grille inventory. Each table is skipped when its list is empty.
      Rapport.NieuwHoofdstuk("Ventilatie volgens NEN 1087");
      Rapport.LegeRegel();

      if (this.mResultaat.Gebieden.Count > 0)
      {
        double rTotaalToevoer = 0;
        double rTotaalAfvoer = 0;

        //Tabel maken van één niveau met verblijfsgebieden
        List<string> vKolomTitels = new List<string>();
        vKolomTitels.Add("\n\nnaam\n ");
        vKolomTitels.Add("\n\nopp.\n[m2]");
        vKolomTitels.Add("\naantal personen\n ");
        vKolomTitels.Add("perc. capa. van buiten\n[%]");
        vKolomTitels.Add("vereiste capa. van buiten\n[dm3/s]");
        vKolomTitels.Add("\nvereiste capaciteit\n[dm3/s]");
        vKolomTitels.Add("\nmax. toev. van buiten\n[dm3/s]");
        vKolomTitels.Add("max. afv. naar overloop\n[dm3/s]");
        vKolomTitels.Add("\ntoev. van overloop\n[dm3/s]");
        vKolomTitels.Add("\nafv. direct naar buiten\n[dm3/s]");
        vKolomTitels.Add("\n\nconclusie\n ");

        Rapport.NieuweTabel("Ventilatiecapaciteit van verblijfsgebieden, toilet- en badruimten", vKolomTitels);

        String vGroepNaam = string.Empty;
        // Sorting on function name plus area name keeps areas of the same function together. A
        // bold group row is written whenever the function name changes.
        foreach (GebiedInfo vGebiedInfo in this.mResultaat.Gebieden.OrderBy(x => x.FunctieNaam + x.Naam))
        {
          if (vGroepNaam == string.Empty || vGroepNaam != vGebiedInfo.FunctieNaam)
          {
            vGroepNaam = vGebiedInfo.FunctieNaam;

            Rapport.NieuweTabelRij(vGroepNaam);
            Rapport.MaakCelBold(0);
          }

          // Only areas with a positive requirement get a row. The conclusion is given only when
          // Capaciteit is not negative, so the -1 placeholder from the requirement-only path shows
          // a dash.
          if (vGebiedInfo.Eis > 0)
          {
            Rapport.NieuweTabelRij("  " + vGebiedInfo.Naam);
            List<String> vRegels = new List<String>();
            vRegels.Add("");
            vRegels.Add(vGebiedInfo.Oppervlakte.ToString("F2"));
            vRegels.Add(vGebiedInfo.AantalPersonen < 0 ? "-" : (vGebiedInfo.AantalPersonen.ToString()));
            vRegels.Add(vGebiedInfo.PercentageBuiten > 0.0 ? vGebiedInfo.PercentageBuiten.ToString("F0") : "-");
            // The outside requirement column is Eis times the share. Example: 30 at 50 percent
            // shows 15.0. A share of zero shows a dash in both columns.
            vRegels.Add(vGebiedInfo.PercentageBuiten > 0.0 ? (vGebiedInfo.Eis * (vGebiedInfo.PercentageBuiten / 100)).ToString("F1") : "-");
            vRegels.Add(vGebiedInfo.Eis.ToString("F1"));
            vRegels.Add(vGebiedInfo.Capaciteit > 0 ? vGebiedInfo.Capaciteit.ToString("F1") : "-");
            vRegels.Add(vGebiedInfo.MaxUitlenen > 0 ? vGebiedInfo.MaxUitlenen.ToString("F1") : "-");
            vRegels.Add(vGebiedInfo.Geleend > 0 ? vGebiedInfo.Geleend.ToString("F1") : "-");
            vRegels.Add(vGebiedInfo.Afvoer > 0 ? vGebiedInfo.Afvoer.ToString("F1") : "-");
            if (vGebiedInfo.Capaciteit >= 0)
            {
              if (vGebiedInfo.Capaciteit + vGebiedInfo.Geleend >= vGebiedInfo.Eis)
              {
                vRegels.Add("voldoet");
              }
              else
              {
                vRegels.Add("voldoet niet");
              }
            }
            else
            {
              vRegels.Add("-");
            }

            Rapport.NieuweTabelRij(vRegels);

            // Area values enter the totals through Afronden(1), while room values are added as
            // they are. A -1 placeholder lowers the sum, and a negative total prints as an empty
            // cell.
            rTotaalToevoer += vGebiedInfo.Capaciteit.Afronden(1);
            rTotaalAfvoer += vGebiedInfo.Afvoer.Afronden(1);
          }

          foreach (RuimteInfo vRuimteInfo in vGebiedInfo.Ruimtes.OrderBy(x => x.Naam))
          {
            if (vRuimteInfo.IsToiletOfBadruimte)
            {
              Rapport.NieuweTabelRij("  " + vRuimteInfo.Naam);

              List<String> vRegels = new List<String>();
              vRegels.Add("");
              vRegels.Add(vRuimteInfo.Oppervlakte.ToString("F2"));
              vRegels.Add(vRuimteInfo.AantalPersonen < 0 ? "-" : (vRuimteInfo.AantalPersonen.ToString()));
              vRegels.Add(vRuimteInfo.PercentageBuiten > 0.0 ? vRuimteInfo.PercentageBuiten.ToString("F0") : "-");
              vRegels.Add(vRuimteInfo.PercentageBuiten > 0.0 ? (vRuimteInfo.Eis * (vRuimteInfo.PercentageBuiten / 100)).ToString("F1") : "-");
              vRegels.Add(vRuimteInfo.Eis.ToString("F1"));
              vRegels.Add(vRuimteInfo.Aanvoer > 0 ? vRuimteInfo.Aanvoer.ToString("F1") : "-");
              vRegels.Add(vRuimteInfo.MaxUitlenen > 0 ? vRuimteInfo.MaxUitlenen.ToString("F1") : "-");
              vRegels.Add(vRuimteInfo.Geleend > 0 ? vRuimteInfo.Geleend.ToString("F1") : "-");
              vRegels.Add(vRuimteInfo.Afvoer > 0 ? vRuimteInfo.Afvoer.ToString("F1") : "-");
              // Aanvoer plus Geleend is -2 for requirement-only rooms, so the conclusion shows a
              // dash for them.
              if (vRuimteInfo.Aanvoer + vRuimteInfo.Geleend >= 0)
              {
                if (vRuimteInfo.Aanvoer + vRuimteInfo.Geleend >= vRuimteInfo.Eis)
                {
                  vRegels.Add("voldoet");
                }
                else
                {
                  vRegels.Add("voldoet niet");
                }
              }
              else
              {
                vRegels.Add("-");
              }

              Rapport.NieuweTabelRij(vRegels);

              rTotaalToevoer += vRuimteInfo.Aanvoer;
              rTotaalAfvoer += vRuimteInfo.Afvoer;
            }
          }
        }

        Rapport.LegeTabelRij();
        List<String> vTotaalRegels = new List<String>();
        vTotaalRegels.Add("");
        vTotaalRegels.Add("");
        vTotaalRegels.Add("");
        vTotaalRegels.Add("");
        vTotaalRegels.Add("");
        vTotaalRegels.Add("");
        // Only the supply and extraction columns get totals, at positions 6 and 9, which are then
        // made bold.
        vTotaalRegels.Add(rTotaalToevoer >= 0 ? rTotaalToevoer.ToString("F1") : "");
        vTotaalRegels.Add("");
        vTotaalRegels.Add("");
        vTotaalRegels.Add(rTotaalAfvoer >= 0 ? rTotaalAfvoer.ToString("F1") : "");
        vTotaalRegels.Add("");
        Rapport.NieuweTabelRij(vTotaalRegels);
        Rapport.MaakCelBold(6);
        Rapport.MaakCelBold(9);

        Rapport.SluitTabel();

        if (this.mResultaat.ExtraMelding != "")
          Rapport.TekstRegel(this.mResultaat.ExtraMelding);

        Rapport.LegeRegel();
      }

      if (this.mResultaat.Gebieden.Count > 0)
      {
        List<String> vKolomTitels = new List<string>();
        vKolomTitels.Add("\nnaam\n ");
        vKolomTitels.Add("\nopp.\n[m2]");
        vKolomTitels.Add("aantal\npersonen\n ");
        vKolomTitels.Add("perc. capa.\nvan buiten\n[%]");
        vKolomTitels.Add("vereiste capa.\nvan buiten\n[dm3/s]");
        vKolomTitels.Add("max. toev.\nvan buiten\n[dm3/s]");
        vKolomTitels.Add("\nconclusie\n");

        Rapport.NieuweTabel("Ventilatiecapaciteit van verblijfsruimten", vKolomTitels);
  
        String vGroepNaam = string.Empty;
        foreach (GebiedInfo vGebiedInfo in this.mResultaat.Gebieden.OrderBy(x => x.FunctieNaam + x.Naam))
        {
          if (vGroepNaam == string.Empty || vGroepNaam != vGebiedInfo.FunctieNaam)
          {
            vGroepNaam = vGebiedInfo.FunctieNaam;

            Rapport.NieuweTabelRij(vGroepNaam);
            Rapport.MaakCelBold(0);
          }

          bool rGebiednaam = false;
          // The area name row is printed once, before its first habitable room. Areas containing
          // only bath or toilet rooms print no row in this table.
          foreach (RuimteInfo vRuimteInfo in vGebiedInfo.Ruimtes.OrderBy(x => x.Naam))
          {
            if (!vRuimteInfo.IsToiletOfBadruimte)
            {
              if (!rGebiednaam)
              {
                Rapport.NieuweTabelRij("  " + vGebiedInfo.Naam);
                rGebiednaam = true;
              }

              Rapport.NieuweTabelRij("    " + vRuimteInfo.Naam);

              List<String> vRegels = new List<String>();
              vRegels.Add("");
              vRegels.Add(vRuimteInfo.Oppervlakte.ToString("F2"));
              if (vRuimteInfo.AantalPersonen < 0)
              {
                vRegels.Add("-");
              }
              else
              {
                vRegels.Add(vRuimteInfo.AantalPersonen.ToString());
              }

              if (vRuimteInfo.PercentageBuiten > 0)
              {
                vRegels.Add(vRuimteInfo.PercentageBuiten.ToString("F0"));
                vRegels.Add((vRuimteInfo.Eis *
                            (vRuimteInfo.PercentageBuiten / 100.0)).ToString("F1"));
              }
              else
              {
                vRegels.Add("-");
                vRegels.Add("-");
              }

              vRegels.Add(vRuimteInfo.Aanvoer >= 0 ? vRuimteInfo.Aanvoer.ToString("F1") : "-");

              // Unlike the first table, this test uses greater than zero, so a room with no supply
              // and nothing borrowed also shows a dash.
              if (vRuimteInfo.Aanvoer + vRuimteInfo.Geleend > 0)
              {
                if (vRuimteInfo.Aanvoer + vRuimteInfo.Geleend >= vRuimteInfo.Eis)
                {
                  vRegels.Add("voldoet");
                }
                else
                {
                  vRegels.Add("voldoet niet");
                }
              }
              else
              {
                vRegels.Add("-");
              }

              Rapport.NieuweTabelRij(vRegels);
            }
          }
        }

        Rapport.SluitTabel();

        Rapport.LegeRegel();
      }

      if (this.mResultaat.Roosters.Count > 0)
      {
        List<String> vKolomTitels = new List<string>();
        vKolomTitels.Add("\nnaam\n ");
        vKolomTitels.Add("\ncapaciteit per meter\nc [dm3/s.m]");
        vKolomTitels.Add("\nlengte\nl [m]");
        vKolomTitels.Add("\nventilatiecapaciteit\nl*c [dm3/s]");

        Rapport.NieuweTabel("Inventarisatie van de ventilatieroosters", vKolomTitels);

        string vRuimteNaam = string.Empty;
        string vKozijnNaam = string.Empty;
        // Sorted by room, then frame, then grille name. A room row is written when the room
        // changes; the frame row is repeated for every grille.
        foreach (RoosterInfo vRoosterInfo in this.mResultaat.Roosters.OrderBy(x => x.RuimteNaam + x.KozijnNaam + x.RoosterNaam))
        {
          if (vRuimteNaam == string.Empty || vRuimteNaam != vRoosterInfo.RuimteNaam)
          {
            vRuimteNaam = vRoosterInfo.RuimteNaam;

            Rapport.NieuweTabelRij(vRuimteNaam);
          }

          vKozijnNaam = vRoosterInfo.KozijnNaam;
          Rapport.NieuweTabelRij("  " + vKozijnNaam);
          Rapport.NieuweTabelRij("    " + vRoosterInfo.RoosterNaam);

          List<String> vRegels = new List<String>();
          vRegels.Add(" ");
          // Per-metre and length columns stay blank when no positive per-metre capacity was read,
          // for example when an explicit capacity was used.
          if (vRoosterInfo.CapaciteitPerMeter > 0)
          {
            vRegels.Add(vRoosterInfo.CapaciteitPerMeter.ToString("F1"));
            vRegels.Add(vRoosterInfo.Lengte.ToString("F2"));
          }
          else
          {
            vRegels.Add(" ");
            vRegels.Add(" ");
          }

          vRegels.Add(vRoosterInfo.Capaciteit.ToString("F1"));

          Rapport.NieuweTabelRij(vRegels);
        }

        Rapport.SluitTabel();

        Rapport.LegeRegel();
      }
    }

    /// <summary>
    /// Exporteer de te ventileren hoeveelheid per ruimte naar de projectmap
    /// </summary>
    private void MaakExportVentilatie()
    {
      // Writes two tab-separated files in the project data folder under Gebouwmodellen, creating
      // the folder if needed. FileMode.Create overwrites both files on every run.
      string vPath = Path.Combine(DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Project),
                                  "Gebouwmodellen");
      if (!Directory.Exists(vPath))
        Directory.CreateDirectory(vPath);

      System.IO.StreamWriter vWriter = new System.IO.StreamWriter(new System.IO.FileStream(Path.Combine(vPath, "VentilatieAfvoer.txt"), FileMode.Create));
      vWriter.WriteLine("naam\tnaar buiten\tnaar overstroom\tvan overstroom");

      if (this.mResultaat.Gebieden.Count > 0)
      {
        foreach (GebiedInfo vGebiedInfo in mResultaat.Gebieden)
        {
          if (vGebiedInfo.Eis > 0)
          {
            // Names are lowercased with spaces and tabs removed, so they fit in one column and
            // cannot break the tab layout.
            string vRegel = vGebiedInfo.Naam.ToLower().Replace(" ", "").Replace("\t", "");
            vRegel += "\t";
            vRegel += vGebiedInfo.Afvoer.ToString("F1");
            vRegel += "\t";
            vRegel += vGebiedInfo.MaxUitlenen.ToString("F1");
            vRegel += "\t";
            vRegel += vGebiedInfo.Geleend.ToString("F1");
            vWriter.WriteLine(vRegel);
          }

          foreach (RuimteInfo vRuimteInfo in vGebiedInfo.Ruimtes)
          {
            if (vRuimteInfo.IsToiletOfBadruimte)
            {
              string vRegel = vRuimteInfo.Naam.ToLower().Replace(" ", "").Replace("\t", "");
              vRegel += "\t";
              vRegel += vRuimteInfo.Afvoer.ToString("F1");
              vRegel += "\t";
              vRegel += vRuimteInfo.MaxUitlenen.ToString("F1");
              vRegel += "\t";
              vRegel += vRuimteInfo.Geleend.ToString("F1");
              vWriter.WriteLine(vRegel);
            }
          }
        }

        if (this.mResultaat.ExtraAfzuiging > 0)
        {
          // Extra extraction is written with the same amount going to outside and coming from
          // overflow, and 0 sent to overflow.
          string vRegel = "extraafvoer";
          vRegel += "\t";
          vRegel += this.mResultaat.ExtraAfzuiging.ToString("F1");
          vRegel += "\t";
          vRegel += "0";
          vRegel += "\t";
          vRegel += this.mResultaat.ExtraAfzuiging.ToString("F1");
          vWriter.WriteLine(vRegel);
        }
      }
      vWriter.Close();

      StreamWriter vWriter2 =
        new System.IO.StreamWriter(new System.IO.FileStream(Path.Combine(vPath,
                                                                     "VentilatieToevoer.txt"),
                                                            FileMode.Create));
      vWriter2.WriteLine("naam\troosternaam\tlengte\tcapaciteit");

      if (this.mResultaat.Roosters.Count > 0)
      {
        foreach (RoosterInfo vRoosterInfo in this.mResultaat.Roosters)
        {
          string vRegel = vRoosterInfo.KozijnNaam;
          vRegel += "\t";
          vRegel += vRoosterInfo.RoosterNaam;
          vRegel += "\t";
          vRegel += vRoosterInfo.Lengte.ToString("F2");
          vRegel += "\t";
          vRegel += vRoosterInfo.Capaciteit.ToString("F1");
          vWriter2.WriteLine(vRegel);
        }
      }
      vWriter2.Close();
    }

    private void BepaalToevoerEnAfvoer(out List<IVentilatieToevoer> ToevoerComponenten, out List<IVentilatieAfvoer> AfvoerComponenten)
    {
      // Mirrors the export without touching files. Every stored grille becomes a supply point
      // named after its frame. Areas with a positive requirement, bath and toilet rooms, and any
      // extra extraction become extraction points, named and filled as in the export.
      ToevoerComponenten = new List<IVentilatieToevoer>();
      AfvoerComponenten = new List<IVentilatieAfvoer>();

      if (this.mResultaat.Roosters.Count > 0)
      {
        foreach (RoosterInfo vRoosterInfo in this.mResultaat.Roosters)
        {
          VentilatieToevoer vVentilatieToevoer = new VentilatieToevoer();
          vVentilatieToevoer.Naam = vRoosterInfo.KozijnNaam;
          vVentilatieToevoer.RoosterNaam = vRoosterInfo.RoosterNaam;
          vVentilatieToevoer.Lengte = vRoosterInfo.Lengte;
          vVentilatieToevoer.Capaciteit = vRoosterInfo.Capaciteit;

          ToevoerComponenten.Add(vVentilatieToevoer);
        }
      }

      if (this.mResultaat.Gebieden.Count > 0)
      {
        foreach (GebiedInfo vGebiedInfo in mResultaat.Gebieden)
        {
          if (vGebiedInfo.Eis > 0)
          {
            VentilatieAfvoer vVentilatieAfvoer = new VentilatieAfvoer();
            vVentilatieAfvoer.Naam = vGebiedInfo.Naam.ToLower().Replace(" ", "").Replace("\t", "");
            vVentilatieAfvoer.NaarBuiten = vGebiedInfo.Afvoer;
            vVentilatieAfvoer.NaarOverstroom = vGebiedInfo.MaxUitlenen;
            vVentilatieAfvoer.VanOverstroom = vGebiedInfo.Geleend;

            AfvoerComponenten.Add(vVentilatieAfvoer);
          }

          foreach (RuimteInfo vRuimteInfo in vGebiedInfo.Ruimtes)
          {
            if (vRuimteInfo.IsToiletOfBadruimte)
            {
              VentilatieAfvoer vVentilatieAfvoer = new VentilatieAfvoer();
              vVentilatieAfvoer.Naam = vRuimteInfo.Naam.ToLower().Replace(" ", "").Replace("\t", "");
              vVentilatieAfvoer.NaarBuiten = vRuimteInfo.Afvoer;
              vVentilatieAfvoer.NaarOverstroom = vRuimteInfo.MaxUitlenen;
              vVentilatieAfvoer.VanOverstroom = vRuimteInfo.Geleend;

              AfvoerComponenten.Add(vVentilatieAfvoer);
            }
          }
        }

        if (this.mResultaat.ExtraAfzuiging > 0)
        {
          VentilatieAfvoer vVentilatieAfvoer = new VentilatieAfvoer();
          vVentilatieAfvoer.Naam = "extraafvoer";
          vVentilatieAfvoer.NaarBuiten = this.mResultaat.ExtraAfzuiging;
          vVentilatieAfvoer.NaarOverstroom = 0;
          vVentilatieAfvoer.VanOverstroom = this.mResultaat.ExtraAfzuiging;

          AfvoerComponenten.Add(vVentilatieAfvoer);
        }
      }
    }
  }
}
