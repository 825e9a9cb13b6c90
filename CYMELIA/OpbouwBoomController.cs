using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;
using BelroRia;
using DorviNo;
using DhDbData;

using DhBerichtenService;
using System.Xml.Serialization;
using System.Web;

namespace CYMELIA
{
  /// <summary>
  /// OpbouwboomController
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Post Go-live background task, verminderen tenzij noodzakelijk")]
  public partial class OpbouwboomController
  {
    #region Private Fields✱✱✱

    private const string cOpbouwKeuzePrompt = "maak een keuze";
    private const string cEigKeuzePrompt = "geef waarde";
    private const string cEigBerekendPrompt = "(wordt berekend)";
    private const string cGeenKeuzePrompt = "onbepaald";
    private const string cVerplichtSymbool = "\u2588";
    private const string cIcoonMetenActief = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAA8AAAAJCAIAAABi7eEAAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAadEVYdFNvZnR3YXJlAFBhaW50Lk5FVCB2My41LjEwMPRyoQAAACxJREFUKFNjYCAV/H9YDtRCDAkymRh1EDVQ1UAOXA8uNrpqiDpcaNCpJj7EATE1sdU2ysBbAAAAAElFTkSuQmCC"; // base 64.
    private const string cIcoonMetenInactief = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAA8AAAAJCAIAAABi7eEAAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAadEVYdFNvZnR3YXJlAFBhaW50Lk5FVCB2My41LjEwMPRyoQAAACpJREFUKFNjaCAFMAAVnzlzhkiSLNVA4+E24GID7YeaDVGBHww61cSHOABG9Q5AFC5JYAAAAABJRU5ErkJggg=="; // base 64.

    private static bool mIsGeinitialiseerd = false;
    private static ePostAdres mPlaatsingPakket = ePostAdres.Powerbuilder;

    private OpbouwTak mOpbouwboom;
    private bool mBedrijfIsAbstract;
    private Hashtable mDisciplinesBijBepalendeItem = new Hashtable();
    private Hashtable mOpbouwOfEigItemBijID = new Hashtable();
    private List<DhItemEigenschap> mBerekendeEigItems = new List<DhItemEigenschap>();
    private Dictionary<eItemClassificatieType, bool?> mClassificatieIsAbstract = new Dictionary<eItemClassificatieType, bool?>();
    private bool mMethodenUitvoerenBijStatusBepaling = true;

    #endregion Private Fields

    #region Properties✱✱✱

    /// <summary>
    /// De opbouwboom.
    /// </summary>
    public OpbouwTak Opbouwboom
    {
      get
      {
        return mOpbouwboom;
      }
    }

    /// <summary>
    /// Indien waar worden altijd alle eigenschappen getoond.
    /// </summary>
    public bool AltijdAlleEigenschappenTonen
    {
      get;
      set;
    }

    /// <summary>
    /// Het model van de initiele instantie.
    /// </summary>
    private DhModel Model
    {
      get;
      set;
    }

    /// <summary>
    /// Plaatsing van het pakket.
    /// </summary>
    public static ePostAdres PlaatsingPakket
    {
      get
      {
        return mPlaatsingPakket;
      }
      set
      {
        mPlaatsingPakket = value;
      }
    }

    #endregion Properties

    #region Class Methods✱✱✱

    /// <summary>
    /// Initieer
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Zet dbbfoutcodes om in methodes hoger in keten."),
     SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Tijdens x_Initieer")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Geen onderscheid voor singleton-aspecten")]
    public static void Initieer()
    {
      if (mIsGeinitialiseerd)
      {
        return;
      }

      try
      {
        mIsGeinitialiseerd = true;
      }
      catch (Exception lException)
      {
        throw new CYMELIAException("OpbouwboomController kon niet geïnitieerd worden.", lException);
      }

    }

    /// <summary>
    /// Sluit
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Zet dbbfoutcodes om in methodes hoger in keten.")]
    public static void Sluit()
    {
      if (!mIsGeinitialiseerd)
      {
        return;
      }

      try
      {
      }
      finally
      {
        mIsGeinitialiseerd = false;
      }

    }

    /// <summary>
    /// Controleert of twee disciplines over elkaar heenvallen.
    /// </summary>
    /// <param name="A">Te testen classificatie</param>
    /// <param name="B">Te testen classificatie</param>
    /// <param name="T">Te testen discipline</param>
    /// <returns>
    /// <c>True</c> indien te testen classificaties overeenkomen voor de te testen discipline.
    /// </returns>
    public static bool MatchClassificatieType(DhItemClassificatie A, DhItemClassificatie B, eItemClassificatieType T)
    {
      return A[T] && B[T];
    }

    /// <summary>
    /// Controleert of twee disciplines overeenstemmen/overeenkomen.
    /// </summary>
    /// <param name="A">Te testen classificatie</param>
    /// <param name="B">Te testen classificatie</param>
    /// <returns>
    /// <c>True</c> indien te testen classificaties overeenkomen.
    /// </returns>
    public static bool MatchDisciplines(DhItemClassificatie A, DhItemClassificatie B)
    {
      return MatchClassificatieType(A, B, eItemClassificatieType.DhAppTekenen) ||
        MatchClassificatieType(A, B, eItemClassificatieType.DhFaseUitwerking) ||
        MatchClassificatieType(A, B, eItemClassificatieType.DhIntBouwtechnisch) ||
        MatchClassificatieType(A, B, eItemClassificatieType.DhIntConstructie) ||
        MatchClassificatieType(A, B, eItemClassificatieType.DhAppBegroten);
    }

    /// <summary>
    /// Controleert of waarde van een eigenschap mag worden gewijzigd.
    /// </summary>
    /// <param name="Itm">Te testen item</param>
    /// <param name="IsNooitWijzigbaar">Waar indien eigenschap-item altijd niet-wijzigbaar is</param>
    /// <param name="MethodenOpvragenBijStatusBepaling">Indien waar dan wordt er een waarde opgevraagd, nu met in achtneming van de bronafhankelijkheid</param>
    /// <returns>
    /// <c>Waar</c> indien item wijzigbaar is
    /// </returns>
    public static bool IsWijzigbaarVolgensModel(DhItemEigenschap Itm, bool IsNooitWijzigbaar, bool MethodenOpvragenBijStatusBepaling = true)
    {
      // Alleen wijzigbaar indien de eigenschap geen waarde heeft, of een eigen waarde zonder eigen methode.
      if ((!DataExtractor.ItemHeeftWaarde(Itm, MethodenOpvragenBijStatusBepaling)) ||
          (Itm.HeeftEigenWaarde && !Itm.HeeftEigenMethode))
      {
        // Niet bij een berekende of volgens bereik bepaalde waarde.
        if (Itm.WaardeStatus != eItemWaardeStatus.DhBerekend && Itm.WaardeStatus != eItemWaardeStatus.DhOnbepaald)
        {
          return !IsNooitWijzigbaar;
        }
      }

      return false;
    }

    #endregion Class Methods

    #region Constructors✱✱✱

    /// <summary>
    /// Constructor van de klasse
    /// </summary>
    public OpbouwboomController()
    {
    }
    #endregion Constructor

    #region Methods✱✱✱

    /// <summary>
    /// Initialiseer.
    /// </summary>
    /// <param name="Instantie">De initiele instantie.</param>
    public void Set(DhInstantie Instantie)
    {
      if (Instantie != null)
      {
        DhStackTrace.Push(DhStackTrace.LogFilter.Methoden, "OpbouwboomController verversen");

        Model = Instantie.Model;

        mOpbouwboom = new OpbouwTak(Instantie, mMethodenUitvoerenBijStatusBepaling);

        // volgorde belangrijk, BepaalBedrijf gebruikt mOpbouwboom
        BepaalBedrijf();

        BepaalBepalendeItems();

        BepaalBerekendeItems();

        mOpbouwOfEigItemBijID.Clear();

        DhStackTrace.Pop();
      }
      else
      {
        Clear();
      }
    }

    /// <summary>
    /// Maak leeg.
    /// </summary>
    public void Clear()
    {
      mOpbouwboom = null;
      mDisciplinesBijBepalendeItem.Clear();
      mOpbouwOfEigItemBijID.Clear();
      mBerekendeEigItems.Clear();
    }

    /// <summary>
    /// Ververs opbouwboom
    /// </summary>
    /// <param name="Tak">Huidige tak</param>
    /// <param name="Discipline">Eventueel op te leggen discipline.</param>
    /// <param name="AlleenBepalende">Alleen de bepalende discipline tonen of niet</param>
    /// <param name="AlleenLezen">If true, all cells are read only</param>
    /// <param name="Recs">De records voor verder verwerking in de view</param>
    /// <param name="RecsUitgeklapt">De te expanderen records voor verder verwerking in de view</param>
    /// <param name="OpbouwOfEigItemBijID">De opbouwtakken en eigenschapbladen per record-ID</param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Bij uitzondering opnemen in trace."),
     SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public void VerversTak(OpbouwTak Tak, eItemClassificatieType? Discipline, bool AlleenBepalende, bool AlleenLezen, out List<OpbouwboomRecord> Recs, out List<OpbouwboomRecord> RecsUitgeklapt, out Hashtable OpbouwOfEigItemBijID)
    {
      if (mOpbouwboom == null)
      {
        Recs = null;
        RecsUitgeklapt = null;
        mOpbouwOfEigItemBijID.Clear();
        OpbouwOfEigItemBijID = mOpbouwOfEigItemBijID;
        return;
      }

      DhItemClassificatie TestClassificatie;
      if (Discipline.HasValue)
      {
        TestClassificatie = new DhItemClassificatie();
        TestClassificatie[Discipline.Value] = true;
      }
      else
      {
        TestClassificatie = ResultaatController.ActieveClassificatie;
      }
      // Bouwkunde also switches on OpBouw, so opbouw-classified items match when building physics
      // is active. With no Discipline, this sets the flag on the shared ActieveClassificatie
      // object itself.
      if (TestClassificatie[eItemClassificatieType.DhIntBouwtechnisch])
      {
        TestClassificatie[eItemClassificatieType.DhIntConstructie] = true;
      }

      // tree root
      if (Tak == mOpbouwboom)
      {
        mOpbouwOfEigItemBijID.Clear();
      }
      string Veld;
      bool AbstractItemMetBedrijf = BepaalAbstractItemMetBedrijf(Discipline);

      List<OpbouwboomRecord> BepalendeRecs = new List<OpbouwboomRecord>();
      List<OpbouwboomRecord> OnbepalendeRecs = new List<OpbouwboomRecord>();
      List<OpbouwboomRecord> BepalendeEigRecs = new List<OpbouwboomRecord>();
      List<OpbouwboomRecord> OnbepalendeEigRecs = new List<OpbouwboomRecord>();

      RecsUitgeklapt = new List<OpbouwboomRecord>();

      DhStackTrace.Push(DhStackTrace.LogFilter.Methoden, "OpbouwBoom verversen");

      // opbouwitemtakken
      foreach (OpbouwTak T in Tak.InstantieOpbouwItms)
      {
        if (T.OpbouwItm.Verborgen)
        {
          continue;
        }

        bool ItmIsBepalend = IsBepalend(T.OpbouwItm, TestClassificatie);
        if (!ItmIsBepalend && AlleenBepalende)
        {
          continue;
        }

        var Rec = new OpbouwboomRecord();
        Rec.ID = T.ID;
        // The same tak ID can be seen again on a later refresh; its old entry is removed first so
        // Add does not throw on a duplicate key.
        if (mOpbouwOfEigItemBijID.ContainsKey(Rec.ID))
        {
          mOpbouwOfEigItemBijID.Remove(Rec.ID);
        }

        mOpbouwOfEigItemBijID.Add(Rec.ID, T);
        if (!Tak.IsRoot)
        {
          Rec.OuderID = Tak.ID;
        }

        Rec.HeeftKinderen = false;

        // naam
        Veld = T.OpbouwItm.Naam;
        Veld = ItmIsBepalend ? MaakOpAlsBepalend(Veld) : Veld;
        Rec.Velden.Add(new OpbouwboomVeld(Veld, false));

        // verplicht
        Rec.Velden.Add(new OpbouwboomVeld(T.OpbouwItm.Verplicht ? cVerplichtSymbool : string.Empty, false));

        // meerdere keuzes
        if (T.OpbouwItm.MeerMag && T.HeeftMagazijnOpbouwKeuze())
        {
          Rec.Velden.Add(new OpbouwboomVeld("<a href='javascript:void(0)' style='text-decoration:none' alt='Nieuwe opbouw' title='Nieuwe opbouw' onclick='window.external.JavaScriptOnCelKlik(\"" + Rec.ID + "\", 2)'>+</a>", false));
        }
        else
        {
          Rec.Velden.Add(new OpbouwboomVeld("", false));
        }

        // waarde
        if (T.Instantie != null)
        {
          bool IsDefaultInstantie = InstantieManager.IsDefaultInstantie(T.OpbouwItm, T.Instantie);
          bool IsEnkelvoudig = InstantieManager.IsEnkelvoudigBO(T.Instantie.ObjectId);

          Rec.HeeftNogLegeWaarden = false;
          // Empty-value marking is only worked out when a single discipline is imposed. A
          // determining default instance always counts as still having empty values.
          if (Discipline.HasValue)
          {
            if (ItmIsBepalend && IsDefaultInstantie)
            {
              Rec.HeeftNogLegeWaarden = true;
            }
            else
            {
              Rec.HeeftNogLegeWaarden = HeeftNogLegeWaarden(T.Instantie, TestClassificatie, true, AbstractItemMetBedrijf);
            }
          }

          Veld = HttpUtility.HtmlEncode(T.ItemwaardeToString);
          Veld = IsDefaultInstantie ? MaakOpAlsDefault(Veld) : Veld;
          if (!AlleenLezen)
          {
            // Single (enkelvoudig) objects, or items without a warehouse choice, keep their value
            // cell editable but are not underlined as changeable.
            if (!IsEnkelvoudig && T.HeeftMagazijnOpbouwKeuze())
            {
              Veld = MaakOpAlsWijzigbaar(Veld);
            }
            Rec.Velden.Add(new OpbouwboomVeld(Veld, true));
          }
          else
          {
            Rec.Velden.Add(new OpbouwboomVeld(Veld, false));
          }
          Rec.HeeftKinderen = true;
        }
        else
        {
          if (!AlleenLezen)
          {
            Rec.Velden.Add(new OpbouwboomVeld(MaakOpAlsWijzigbaar(cOpbouwKeuzePrompt), true));
          }
          else
          {
            Rec.Velden.Add(new OpbouwboomVeld(cGeenKeuzePrompt, false));
          }

          // No instance chosen yet, so the row gets an expander but no children.
          Rec.KanKinderenHebben = true;
        }

        if (ItmIsBepalend)
        {
          BepalendeRecs.Add(Rec);
        }
        else
        {
          OnbepalendeRecs.Add(Rec);
        }

        if (Rec.HeeftKinderen && T.IsUitgeklapt)
        {
          RecsUitgeklapt.Add(Rec);
        }

      }

      foreach (EigBlad B in Tak.InstantieEigItms)
      {
        bool ItmIsBepalend = IsBepalend(B.EigItm, TestClassificatie);
        if (!ItmIsBepalend && AlleenBepalende)
        {
          continue;
        }

        // Runs before the visibility test, so the corrected default can already count as "has a
        // default value" in IsToonbaar.
        ZetDefaultWaardeVolgensDynamischBereik(B.EigItm);

        if (!IsToonbaar(AltijdAlleEigenschappenTonen, B.EigItm, TestClassificatie, ItmIsBepalend, AbstractItemMetBedrijf))
        {
          // A hidden "waardendoorgeven" property still has its value read, which can start its
          // computation even though it gets no row.
          if (B.EigItm.Naam == "waardendoorgeven")
          {
            // buiten view forceer waarde opvragen
            ForceerWaardeOpvraging(B.EigItm);
          }
          continue;
        }

        // Calculated outputs are made read-only before any editability is read below.
        B.WijzigbaarheidOnderdrukken = IsBerekend(B.EigItm);

        var Rec = new OpbouwboomRecord();
        Rec.ID = B.ID;
        if (mOpbouwOfEigItemBijID.ContainsKey(Rec.ID))
        {
          mOpbouwOfEigItemBijID.Remove(Rec.ID);
        }

        mOpbouwOfEigItemBijID.Add(Rec.ID, B);
        if (!Tak.IsRoot)
        {
          Rec.OuderID = Tak.ID;
        }

        Rec.HeeftKinderen = false;

        // naam
        Veld = B.Eenheid;
        if (!string.IsNullOrEmpty(Veld))
        {
          // waarde heeft een eenheid.
          Veld = String.Format("{0}   ({1})", B.EigItm.Naam, Veld);
        }
        else
        {
          Veld = B.EigItm.Naam;
        }
        Veld = ItmIsBepalend ? MaakOpAlsBepalend(Veld) : Veld;
        if (AltijdAlleEigenschappenTonen)
        {
          // With the show-all flag set, items that would otherwise be hidden are shown in orange
          // so the user can pick them out.
          Veld = !IsToonbaar(false, B.EigItm, TestClassificatie, ItmIsBepalend, AbstractItemMetBedrijf) ? MaakOpAlsGetoondDoorVlag(Veld) : Veld;
        }
        Rec.Velden.Add(new OpbouwboomVeld(Veld, false));

        // leeg (voorheen 'verplicht')
        Rec.Velden.Add(new OpbouwboomVeld(string.Empty, false));

        // waarde
        if (!AlleenLezen)
        {
          Veld = B.ItemwaardeToString();
          Veld = B.IsWijzigbaar ? MaakOpAlsWijzigbaar(Veld) : Veld;

          // info-icoon
          var ValidUnits = BepaalValidUnits();

          if (B.IsWijzigbaar)
          {
            var Bereik = B.EigItm.StrengsteBereik;

            if (Bereik != null)
            {
              // Colour values get 100 as the second argument; every other type gets -1.
              string Tooltip = Bereik.BereikToString("waarde", B.EigItm.WaardeType == eItemWaardeType.DhKleur ? 100 : -1);
              Veld = MaakOpMetTooltip(Veld, Tooltip);
            }
          }

          // The measure icon is only shown for editable length or angle units, and never when the
          // package is placed in Powerbuilder. The icon is drawn active when MeetFlexData holds a
          // value.
          if (ValidUnits.Contains(B.Eenheid) && B.IsWijzigbaar && PlaatsingPakket != ePostAdres.Powerbuilder)
          {
            var StyleInactief = string.IsNullOrEmpty(B.EigItm.MeetFlexData) ? cIcoonMetenInactief : cIcoonMetenActief;
            var Html = "<img style='cursor: pointer;' alt='Meten' title='Meten' onclick='window.external.JavaScriptOnCelKlik(\"" + Rec.ID + "\", 2)' src='" + StyleInactief + "' />";
            Rec.Velden.Add(new OpbouwboomVeld(Html, false));
          }
          else if (B.EigItm.WaardeType == eItemWaardeType.DhKleur)
          {
            var Html = "";

            // A colour swatch uses the actual value, falling back to the default. With no RGBA, or
            // an empty or disconnected colour, the cell stays empty.
            if (B.EigItm.Waarde != null || B.EigItm.DefaultWaarde != null)
            {
              DhKleurverwijzing Kleur = B.EigItm.Waarde as DhKleurverwijzing;

              if (B.EigItm.Waarde == null)
              {
                Kleur = B.EigItm.DefaultWaarde as DhKleurverwijzing;
              }

              if (Kleur != null && !Kleur.IsEmptyOrDisconnected())
              {
                if (Kleur.Kleur.RGBA.HasValue)
                {
                  // Builds a #RRGGBB string from the channels; alpha is dropped. For example,
                  // R=255, G=128, B=0 gives "#FF8000".
                  String Color = String.Format("#{0:X2}{1:X2}{2:X2}", Kleur.Kleur.RGBA.Value.R, Kleur.Kleur.RGBA.Value.G, Kleur.Kleur.RGBA.Value.B);
                  Html = "<div style=\"border:1px solid black;background-color:" + Color + ";width:15px;height:9px;";
                  if (B.IsWijzigbaar)
                  {
                    Html += "cursor:pointer;\" onclick='window.external.JavaScriptOnCelKlik(\"" + Rec.ID + "\", 2)'></div>";
                  }
                  else
                  {
                    Html += "\"></div>";
                  }
                }
              }
            }

            Rec.Velden.Add(new OpbouwboomVeld(Html, false));
          }
          else
          {
            Rec.Velden.Add(new OpbouwboomVeld("", false));
          }

          Rec.Velden.Add(new OpbouwboomVeld(Veld, B.IsWijzigbaar));
        }
        else
        {
          // In read-only mode an editable property shows "onbepaald" and not its value.
          Veld = B.IsWijzigbaar ? cGeenKeuzePrompt : B.ItemwaardeToString();
          Rec.Velden.Add(new OpbouwboomVeld(Veld, false));
        }

        if (ItmIsBepalend)
        {
          BepalendeEigRecs.Add(Rec);
        }
        else
        {
          OnbepalendeEigRecs.Add(Rec);
        }
      }

      DhStackTrace.Pop();

      // Row order is: determining opbouw, other opbouw, determining properties, other properties.
      // Recs reuses the BepalendeRecs list.
      Recs = BepalendeRecs;
      Recs.AddRange(OnbepalendeRecs);
      Recs.AddRange(BepalendeEigRecs);
      Recs.AddRange(OnbepalendeEigRecs);

      // The caller gets the controller's own map, not a copy, so later refreshes change what the
      // caller holds.
      OpbouwOfEigItemBijID = mOpbouwOfEigItemBijID;
    }

    public OpbouwTak BepaalGewijzigeOpbouwTak(OpbouwTak rootTak, DhItem item, Guid instantieId)
    {
      if (rootTak == null)
      {
        return null;
      }

      // Zoek in instantieitems
      OpbouwTak gewijzigdeTak = null;
      if (item is DhItemEigenschap)
      {
        // The instantieId test is on the root's instance, not on the item, so a matching property
        // only counts when the root instance has that ID.
        if (rootTak.InstantieEigItms.Where(x => x.EigItm.ObjectId == item.ObjectId && rootTak.Instantie.ObjectId == instantieId).ToList().Count > 0)
        {
          gewijzigdeTak = rootTak;
        }
      }
      else if (item is DhItemOpbouw)
      {
        var opbouwTak = rootTak.InstantieOpbouwItms.Where(x => x.OpbouwItm.ObjectId == item.ObjectId).ToList();
        if (opbouwTak.Count > 0)
        {
          gewijzigdeTak = opbouwTak[0];
        }
      }

      if (gewijzigdeTak != null)
      {
        return gewijzigdeTak;
      }

      // ga niveau dieper recursief op zoek
      foreach (var instantieOpbouwItem in rootTak.InstantieOpbouwItms)
      {
        // Depth-first search; the first branch found wins.
        gewijzigdeTak = this.BepaalGewijzigeOpbouwTak(instantieOpbouwItem, item, instantieId);

        if (gewijzigdeTak != null)
        {
          break;
        }
      }

      return gewijzigdeTak;
    }

    /// <summary>
    /// Controleert of er in het gehele object, verwijzende instanties inclusief, nog lege waarden zijn van toonbare eigenschappen.
    /// </summary>
    /// <param name="Instantie">De Te beoordelen instantie.</param>
    /// <param name="TestClassificatie">De te volgen discipline</param>
    /// <param name="AlleenBepalende">Waar indien alleen eigenschappen van bepalende items worden opgevraagd.</param>
    /// <param name="AbstractItemMetBedrijf">Waar indien de methode abstract is bij een concreet bedrijf.</param>
    /// <returns><c>Waar</c> indien in het gehele Object nog lege waarden zijn.</returns>
    private bool HeeftNogLegeWaarden(DhInstantie Instantie, DhItemClassificatie TestClassificatie, bool AlleenBepalende, bool AbstractItemMetBedrijf)
    {
      bool NaarInstantie = false;

      foreach (DhItemOpbouw IOp in ((DhDbObject)Instantie).Items.OfType<DhItemOpbouw>())
      {
        if (IsBepalend(IOp, TestClassificatie) || !AlleenBepalende)
        {
          // Follows the chosen instances and stops at the first one that is a default instance or
          // still has empty values further down.
          if (IOp.Waarde != null && IOp.Waarde is DhRelatie && (IOp.Waarde as DhRelatie).Count > 0)
          {

            int I = 0;
            while (!NaarInstantie && I < (IOp.Waarde as DhRelatie).Count)
            {
              var InstOb = Instantie.Model[(IOp.Waarde as DhRelatie)[I++]];
              var IInst = InstOb as DhInstantie;

              // A default instance counts as not yet filled in, so it is not searched further.
              if (InstantieManager.IsDefaultInstantie(IOp, IInst))
              {
                NaarInstantie = true;
              }
              else
              {
                NaarInstantie = HeeftNogLegeWaarden(IInst, TestClassificatie, AlleenBepalende, AbstractItemMetBedrijf);
              }
            }
          }
        }
      }

      if (NaarInstantie)
      {
        return true;
      }

      foreach (DhItemEigenschap IEg in ((DhDbObject)Instantie).Items.OfType<DhItemEigenschap>())
      {
        if (IsToonbaar(false, IEg, TestClassificatie, true, AbstractItemMetBedrijf))
        {
          if (IsBepalend(IEg, TestClassificatie) || !AlleenBepalende)
          {
            if (IEg.WaardeStatus == eItemWaardeStatus.DhOnbepaald)
            {
              // The second part of this condition is already covered by the first, so in effect
              // any missing value counts as empty, even if a default is present.
              if (IEg.Waarde == null || (IEg.Waarde == null && IEg.DefaultWaarde != null))
              {
                NaarInstantie = true;
                break;
              }
            }
          }
        }
      }

      return NaarInstantie;
    }

    /// <summary>
    /// BepaalAbstractItemMetBedrijf
    /// </summary>
    /// <param name="Discipline">Discipline</param>
    /// <returns>Waar indien methode uit abstract item heeft geleverd bij concreet bedrijf</returns>
    private bool BepaalAbstractItemMetBedrijf(eItemClassificatieType Discipline)
    {
      // Opbouw wordt beoordeeld als bouwkunde.
      if (Discipline == eItemClassificatieType.DhIntConstructie)
      {
        Discipline = eItemClassificatieType.DhIntBouwtechnisch;
      }

      // With an abstract company the result is always false. Otherwise the stored flag for the
      // discipline applies, and null counts as false. The indexer throws if BepaalBepalendeItems
      // never stored the discipline.
      return (!mBedrijfIsAbstract) ? mClassificatieIsAbstract[Discipline] ?? false : false;
    }

    /// <summary>
    /// BepaalAbstractItemMetBedrijf
    /// </summary>
    /// <param name="Discipline">discipline</param>
    /// <returns>Waar indien methode uit abstract item heeft geleverd bij concreet bedrijf</returns>
    private bool BepaalAbstractItemMetBedrijf(eItemClassificatieType? Discipline)
    {
      var BedrMethodeAbstractItemConcreet = false;
      if (Discipline.HasValue)
      {
        BedrMethodeAbstractItemConcreet = BepaalAbstractItemMetBedrijf(Discipline.Value);
      }
      else
      {
        // Waar indien dit voor een van de actieve disciplines geldt.
        foreach (int intClassDisc in Enum.GetValues(typeof(eItemClassificatieType)))
        {
          var eClassDisc = (eItemClassificatieType)intClassDisc;
          // Uitvoer is skipped, since it has no calculation items of its own, and so is the end marker.
          if (eClassDisc == eItemClassificatieType.DhFaseUitvoering || eClassDisc == eItemClassificatieType.DhLaatste)
          {
            continue;
          }

          if (ResultaatController.ActieveClassificatie[eClassDisc])
          {
            if (BepaalAbstractItemMetBedrijf((eItemClassificatieType)intClassDisc))
            {
              BedrMethodeAbstractItemConcreet = true;
            }
          }
        }
      }

      return BedrMethodeAbstractItemConcreet;
    }

    /// <summary>
    /// The valid units
    /// </summary>
    /// <returns>A list of valid units as string.</returns>
    private static IEnumerable<string> BepaalValidUnits()
    {
      var Units = new string[] { "grd", "m", "dm", "cm", "mm" };
      var Powers = new string[] { "", "2", "3", "²", "³" };
      // Each unit combined with each power: 5 × 5 = 25 strings, for example "m", "m2", "m³",
      // "grd3".
      var UnitPowers = Units.SelectMany(baseUnit => Powers.Select(power => baseUnit + power));
      return UnitPowers;
    }


    /// <summary>
    /// Vraagt de waarde op.
    /// </summary>
    /// <param name="dhItemEigenschap">Op te vragen eigenschap.</param>
    private void ForceerWaardeOpvraging(DhItemEigenschap dhItemEigenschap)
    {
      // Reading Waarde is done only for its side effects, such as starting the computation.
      _ = dhItemEigenschap.Waarde;
    }

    /// <summary>
    /// Maakt een item de wijzigbaar.
    /// </summary>
    /// <param name="Tekst">Op te maken tekst.</param>
    /// <returns>Tekst voorzien van HTML-tag</returns>
    internal static string MaakOpAlsWijzigbaar(string Tekst)
    {
      return "<span style=\"text-decoration:underline\">" + Tekst + "</span>";

    }

    /// <summary>
    /// Maakt een item als bepalend.
    /// </summary>
    /// <param name="Tekst">Op te maken tekst.</param>
    /// <returns>Tekst voorzien van HTML-tag</returns>
    internal static string MaakOpAlsBepalend(string Tekst)
    {
      return "<b>" + Tekst + "</b>";
    }

    /// <summary>
    /// Maakt een item als getoond door de vlag.
    /// </summary>
    /// <param name="Tekst">Op te maken tekst.</param>
    /// <returns>Tekst voorzien van HTML-tag</returns>
    internal static string MaakOpAlsGetoondDoorVlag(string Tekst)
    {
      return "<span style=\"color:#F88017\">" + Tekst + "</span>";
    }

    /// <summary>
    /// Maakt een item als met tooltip.
    /// </summary>
    /// <param name="Tekst">Te tonen tekst.</param>
    /// <param name="Tooltip">Op te maken tekst.</param>
    /// <returns>Tekst voorzien van HTML-tag</returns>
    internal static string MaakOpMetTooltip(string Tekst, string Tooltip)
    {
      return "<div title=\"" + Tooltip + "\">" + Tekst + "</div>";
    }

    /// <summary>
    /// Maakt een item als default.
    /// </summary>
    /// <param name="Tekst">Op te maken tekst.</param>
    /// <returns>Tekst voorzien van HTML-tag</returns>
    internal static string MaakOpAlsDefault(string Tekst)
    {
      return "<span style=\"color:Blue\">" + Tekst + "</span>";
    }

    /// <summary>
    /// Maakt een item als forfaitair.
    /// </summary>
    /// <param name="Tekst">Op te maken tekst.</param>
    /// <returns>Tekst voorzien van HTML-tag</returns>
    internal static string MaakOpAlsForfaitaire(string Tekst)
    {
      return "<span style=\"color:Blue\">" + Tekst + "</span>";
    }

    /// <summary>
    /// Maakt tekst op als een melding van een lege waarde.
    /// </summary>
    /// <param name="Tekst">Op te maken tekst.</param>
    /// <returns>Tekst voorzien van HTML-tag</returns>
    public static string MaakOpAlsLegeWaarden(string Tekst)
    {
      return "<span style=\"color:red\">" + Tekst + "</span>";
    }

    /// <summary>
    /// Geeft uit het uitgeklapte object de lijst met bijbehorende eigenschap-items.
    /// </summary>
    /// <param name="Discipline">De te volgen discipline</param>
    /// <param name="AlleenBepalende">Waar indien alleen eigenschappen van bepalende items worden opgevraagd.</param>
    /// <returns>De gevraagde lijst.</returns>
    public List<DhItemEigenschap> GeefEigItems(eItemClassificatieType Discipline, bool AlleenBepalende)
    {
      var Res = new List<DhItemEigenschap>();

      if (mOpbouwboom == null || (Discipline != eItemClassificatieType.DhAppTekenen && Discipline != eItemClassificatieType.DhFaseUitwerking && Discipline != eItemClassificatieType.DhIntBouwtechnisch && Discipline != eItemClassificatieType.DhAppBegroten))
      {
        return Res;
      }

      DhItemClassificatie TestClassificatie = new DhItemClassificatie();
      TestClassificatie[Discipline] = true;

      foreach (EigBlad instantieEigenschap in mOpbouwboom.InstantieEigItms)
      {
        bool ItmIsBepalend = IsBepalend(instantieEigenschap.EigItm, TestClassificatie);

        instantieEigenschap.WijzigbaarheidOnderdrukken = IsBerekend(instantieEigenschap.EigItm);

        bool Wijzigbaar = instantieEigenschap.IsWijzigbaar;

        if (!AlleenBepalende || ItmIsBepalend)
        {
          bool AbstractItemMetBedrijf = BepaalAbstractItemMetBedrijf(Discipline);
          if (IsToonbaar(AltijdAlleEigenschappenTonen, instantieEigenschap.EigItm, TestClassificatie, ItmIsBepalend, AbstractItemMetBedrijf))
          {
            Res.Add(instantieEigenschap.EigItm);
          }
        }
      }

      return Res;
    }

    /// <summary>
    /// Geeft informatie over de opbouw-items van de opbouwboom.
    /// </summary>
    /// <param name="Disciplines">The disciplines.</param>
    /// <param name="AlleenBepalende">if set to <c>true</c> [alleen bepalende].</param>
    /// <returns>Lijst van items.</returns>
    public List<DhItemOpbouwInfo> GeefOpbouwItemsInfo(List<eItemClassificatieType> Disciplines, bool AlleenBepalende)
    {
      var result = new List<DhItemOpbouwInfo>();

      if (this.mOpbouwboom == null)
      {
        return result;
      }

      var testClassificatie = new DhItemClassificatie();
      foreach (var discipline in Disciplines)
      {
        testClassificatie[discipline] = true;
      }

      foreach (var instantieOpbouwItem in this.mOpbouwboom.InstantieOpbouwItms)
      {
        bool opbouwIsBepalend = this.IsBepalend(instantieOpbouwItem.OpbouwItm, testClassificatie);

        if (!AlleenBepalende || opbouwIsBepalend)
        {
          foreach (var discipline in Disciplines)
          {
            bool AbstractItemMetBedrijf = this.BepaalAbstractItemMetBedrijf(discipline);

            if (AbstractItemMetBedrijf)
            {
              break;
            }
          }

          result.Add(new DhItemOpbouwInfo(instantieOpbouwItem.OpbouwItm, opbouwIsBepalend, true));
        }
      }

      return result;
    }

    /// <summary>
    /// Geeft informatie over de toonbare eigenschap-items van de opbouwboom.
    /// </summary>
    /// <param name="Disciplines">bepalende discipline</param>
    /// <param name="AlleenBepalende">Waar indien alleen eigenschappen van bepalende items worden opgevraagd.</param>
    /// <returns>Lijst met eigenschap-informatie, zonder dubbele namen.</returns>
    public List<DhItemEigenschapInfo> GeefEigItemsInfo(List<eItemClassificatieType> Disciplines, bool AlleenBepalende)
    {
      var result = new List<DhItemEigenschapInfo>();

      if (this.mOpbouwboom == null)
      {
        return result;
      }

      var testClassificatie = new DhItemClassificatie();
      foreach (var discipline in Disciplines)
      {
        testClassificatie[discipline] = true;
      }

      foreach (EigBlad instantieEigenschap in this.mOpbouwboom.InstantieEigItms)
      {
        bool isBepalend = this.IsBepalend(instantieEigenschap.EigItm, testClassificatie);

        if (!AlleenBepalende || isBepalend)
        {
          bool AbstractItemMetBedrijf = false;
          foreach (var discipline in Disciplines)
          {
            AbstractItemMetBedrijf = this.BepaalAbstractItemMetBedrijf(discipline);
            if (AbstractItemMetBedrijf)
            {
              break;
            }
          }

          if (this.IsToonbaar(this.AltijdAlleEigenschappenTonen, instantieEigenschap.EigItm, testClassificatie, isBepalend, AbstractItemMetBedrijf))
          {
            instantieEigenschap.WijzigbaarheidOnderdrukken = this.IsBerekend(instantieEigenschap.EigItm);

            var eigenschapInfo = new DhItemEigenschapInfo(instantieEigenschap.EigItm, isBepalend, instantieEigenschap.IsWijzigbaar);

            bool duplicaat = false;

            foreach (var item in result)
            {
              if (item.Naam == eigenschapInfo.Naam)
              {
                duplicaat = true;
                break;
              }
            }

            if (duplicaat)
            {
              eigenschapInfo = null;
            }
            else
            {
              result.Add(eigenschapInfo);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Verzamel instanties
    /// </summary>
    /// <param name="Tak">Opbouwtak</param>
    /// <param name="Insts">Referentielijst van instanties</param>
    private void VerzamelInstanties(OpbouwTak Tak, List<DhInstantie> Insts)
    {
      if (Tak.Instantie != null && Tak.Instantie.Model != null)
      {
        Insts.Add(Tak.Instantie);
      }

      foreach (OpbouwTak T in Tak.InstantieOpbouwItms)
      {
        VerzamelInstanties(T, Insts);
      }
    }

    /// <summary>
    /// Bepaal de berekeningsitems van een instantie voor een discipline.
    /// </summary>
    /// <param name="Inst">De instantie waar de methode vermoedt wordt.</param>
    /// <returns>Lijst met berekeningsitems.</returns>
    /// <param name="ClassifType">Classificatietype(Disciplines) te onderzoeken(uit array cAlleDisciplines)</param>
    /// <param name="IsAbstract">Of de gekozen methode abstract is (null als hij nog niet gedefinieerd kan worden).</param>
    private List<DhItemEigenschap> BepaalBerekeningItems(DhInstantie Inst, eItemClassificatieType ClassifType,
                                                         out bool? IsAbstract)
    {
      var BerekeningsItems = new List<DhItemEigenschap>();
      IsAbstract = null;
      switch (ClassifType)
      {
        case eItemClassificatieType.DhAppTekenen:
          DhItem GeoItm = null;
          // First try the concrete geometry item, then the abstract one. It is only used if it has
          // a value and a method. Otherwise IsAbstract stays null, but a found item is still
          // returned.
          try
          {
            // eerste poging: concreet
            GeoItm = DataExtractor.BepaalGeometrieItm(Inst, true, true);
            if (GeoItm != null && DataExtractor.ItemHeeftWaarde(GeoItm, mMethodenUitvoerenBijStatusBepaling) &&
                GeoItm.Methode != null)
            {
              IsAbstract = false;
            }
            else
            {
              // tweede poging: abstract
              GeoItm = DataExtractor.BepaalGeometrieItm(Inst, true, false);
              if (GeoItm != null && DataExtractor.ItemHeeftWaarde(GeoItm, mMethodenUitvoerenBijStatusBepaling) &&
                  GeoItm.Methode != null)
              {
                IsAbstract = true;
              }
            }
          }
          catch (Exception E)
          {
            Trace.Fail("Geometrie ophalen is niet gelukt.", E.Message);
            GeoItm = null;
          }
          if (GeoItm != null)
          {
            BerekeningsItems.Add(GeoItm as DhItemEigenschap);
          }

          break;
        case eItemClassificatieType.DhFaseUitwerking:
          DhItemEigenschap Bewerking;
          bool AbstractItem;
          Bewerking = DataExtractor.BepaalBestekItm(Inst, mMethodenUitvoerenBijStatusBepaling, out AbstractItem) as DhItemEigenschap;
          if (Bewerking != null)
          {
            BerekeningsItems.Add(Bewerking);

            // The abstract flag is set when the bestek item has a value or a method; in both cases
            // the item itself is returned.
            if (DataExtractor.ItemHeeftWaarde(Bewerking, mMethodenUitvoerenBijStatusBepaling) ||
                Bewerking.Methode != null)
            {
              IsAbstract = AbstractItem;
            }
          }

          break;
        case eItemClassificatieType.DhIntBouwtechnisch:
          List<DhItemEigenschap> BouwfysicaItems = DataExtractor.BepaalBouwfysicaItems(Inst);
          if (BouwfysicaItems != null && BouwfysicaItems.Count > 0)
          {
            BerekeningsItems.AddRange(BouwfysicaItems);
          }

          break;
        case eItemClassificatieType.DhAppBegroten:
          List<DhItemEigenschap> PrijsItems =
            DataExtractor.BepaalPrijsItms(Inst, mMethodenUitvoerenBijStatusBepaling);
          if (PrijsItems != null && PrijsItems.Count > 0)
          {
            IsAbstract = DataExtractor.BepaalIsPrijsAbstract(Inst);

            BerekeningsItems.AddRange(PrijsItems);
          }

          break;
        default:
          break;
      }

      return BerekeningsItems;

    }

    public void MethodenUitvoerenBijStatusBepaling(bool WaardenOpvragen)
    {
      mMethodenUitvoerenBijStatusBepaling = WaardenOpvragen;
    }
    /// <summary>
    /// TraceBepalend
    /// </summary>
    /// <param name="p">Te traceren status</param>
    /// <param name="bronItem">Item met vervangen nieuwItem</param>
    /// <param name="nieuwItem">Vervangend item</param>
    [Conditional("DEBUG")]
    private void TraceBepalend(string p, DhItem bronItem, DhItem nieuwItem)
    {
    }
    /// <summary>
    /// BepaalBedrijf
    /// </summary>
    private void BepaalBedrijf()
    {

      // BepaalBedrijf reads the root instance, so Set must have built mOpbouwboom before calling
      // it.
      if (mOpbouwboom == null)
      {
        return;
      }

      // Assume an abstract company unless BepaalBedrijf gives a company info.
      mBedrijfIsAbstract = true;

      var BedrInf = DataExtractor.BepaalBedrijf(mOpbouwboom.Instantie);
      if (BedrInf != null)
      {
        mBedrijfIsAbstract = BedrInf == BedrInfo.AbstractBedr;
      }
    }

    /// <summary>
    /// Bepaal bepalende items
    /// </summary>
    public void BepaalBepalendeItems()
    {
      if (mOpbouwboom == null)
      {
        return;
      }

      mDisciplinesBijBepalendeItem.Clear();

      var Inst = mOpbouwboom.Instantie;

      // voor elke discipline
      foreach (eItemClassificatieType classDisc in ResultaatController.cAlleDisciplines)
      {
        var MetBerekeningsItems = new List<DhItemEigenschap>();
        bool? IsAbstract;
        // hier constructie gemaakt dat berekeningsitems van een specifieke
        // discipline kunnen worden gevonden
        var BerekItems = BepaalBerekeningItems(Inst, classDisc, out IsAbstract);
        // Stores the abstract flag per discipline, null when no method could be found.
        // BepaalAbstractItemMetBedrijf reads this later with the indexer, so every discipline it
        // is asked about must be filled here first.
        mClassificatieIsAbstract[classDisc] = IsAbstract;
        foreach (DhItemEigenschap E in BerekItems)
        {
          MetBerekeningsItems.Add(E);
        }

        // loop over berekeningen of er waardendoorgaven in zitten op die discipline

        // speciale-item-bewaker-1/9
        var BepalendeItems = new List<DhItem>();
        // "NL-SfB tabel 1" counts as determining for geometry only, whether or not a calculation
        // uses it.
        DhItem NL1 = Inst.Items["NL-SfB tabel 1"];
        if (NL1 != null && classDisc == eItemClassificatieType.DhAppTekenen)
        {
          BepalendeItems.Add(NL1);
        }

        // Worklist of calculation items: each input that is itself a property is pushed back and
        // expanded in turn, so the whole input chain becomes determining. An item is only pushed
        // if it is not already in the list, but an item that was popped earlier can be pushed
        // again; termination depends on the input chains not cycling.
        while (MetBerekeningsItems.Count > 0)
        {
          DhItemEigenschap IE = MetBerekeningsItems[MetBerekeningsItems.Count - 1];
          MetBerekeningsItems.RemoveAt(MetBerekeningsItems.Count - 1);

          // Remember where this pass started adding items, so the brongeometrie search below only
          // looks at inputs found for the current item.
          int PrevCount = BepalendeItems.Count;
          var InvoerItems = BepaalBerekeninginvoerItems(IE);
          foreach (var Item in InvoerItems)
          {
            if (!BepalendeItems.Contains(Item))
            {
              BepalendeItems.Add(Item);
            }

            if (Item is DhItemEigenschap && !MetBerekeningsItems.Contains(Item as DhItemEigenschap))
            {
              MetBerekeningsItems.Add(Item as DhItemEigenschap);
            }
          }

          // speciale-item-bewaker-2/9
          if (IE.Naam.ToLower() == "geometrie")
          {
            // indien de brongeometrie van de fabrikant een waarde heeft, vervalt de brongeometrie
            // als bepalend item.
            DhItemEigenschap IEgBrongeoZnd = null;
            DhItemEigenschap IEgBrongeoFzt = null;
            // Every item added from PrevCount on is cast to a property; an opbouw item in this
            // range gives null and is skipped.
            for (int I = PrevCount; I < BepalendeItems.Count; I++)
            {
              var itm = BepalendeItems[I] as DhItemEigenschap;
              if (itm == null)
              {
                continue;
              }
              if (itm.Naam.ToLower() == "brongeometrie")
              {
                IEgBrongeoZnd = itm;
              }
              else if (itm.Naam.ToLower() == "brongeometrie fabrikant")
              {
                IEgBrongeoFzt = itm;
              }

              if (IEgBrongeoFzt != null && IEgBrongeoZnd != null)
              {
                break;
              }
            }

            // Drop "brongeometrie" from the determining items only when both items were found in
            // this pass and "brongeometrie fabrikant" has a value.
            if (IEgBrongeoFzt != null && IEgBrongeoZnd != null && DataExtractor.ItemHeeftWaarde(IEgBrongeoFzt, mMethodenUitvoerenBijStatusBepaling))
            {
              BepalendeItems.Remove(IEgBrongeoZnd);
              MetBerekeningsItems.Remove(IEgBrongeoZnd);
            }
          }
        }

        // voeg in de hashtable per bepalend item de discipline toe
        foreach (DhItem E in BepalendeItems)
        {
          if (!mDisciplinesBijBepalendeItem.ContainsKey(E))
          {
            DhItemClassificatie Clss = new DhItemClassificatie();
            mDisciplinesBijBepalendeItem.Add(E, Clss);
          }

          (mDisciplinesBijBepalendeItem[E] as DhItemClassificatie)[classDisc] = true;
        }
      }
    }

    private DhItem GeefOpbouwItem(DhInstantie instantie, string Eigenschapsnaam)
    {
      if (instantie == null)
      {
        return null;
      }

      if (Eigenschapsnaam != null && Eigenschapsnaam.Length > 0)
      {
        // parsing
        var elementen = Eigenschapsnaam.Split('.').ToList<string>();
        // A dotted name such as "a.b.c" walks opbouw items level by level. Each level must point
        // to exactly one instance, or the result is null.
        return GeefOpbouwItem(instantie, elementen);
      }

      return null;
    }

    private DhItem GeefOpbouwItem(DhInstantie instantie, List<string> elementenIn)
    {
      // Works on a copy, so the caller's list is left unchanged.
      var elementen = elementenIn.ToList<string>();

      if (elementen.Count > 1)
      {
        var opbouwItm = instantie.Items[elementen[0]];

        if (opbouwItm is DhItemOpbouw && opbouwItm.Waarde != null &&
            opbouwItm.Waarde is DhRelatie && (opbouwItm.Waarde as DhRelatie).Count == 1)
        {

          Guid InstId = (opbouwItm.Waarde as DhRelatie)[0];
          DhInstantie InstRef = instantie.Model[InstId] as DhInstantie;
          elementen.RemoveAt(0);
          return this.GeefOpbouwItem(InstRef, elementen);
        }

        return null;
      }
      else
      {
        foreach (DhItem itm in instantie.Items)
        {
          if (itm is DhItemOpbouw)
          {
            // The last part of the name is compared ignoring case.
            if (string.Compare(itm.Naam, elementen[0], true) == 0)
            {
              return itm;
            }
          }
        }

        return null;
      }
    }

    /// <summary>
    /// Bepaal de berekeningsitems van de meest recente invullingen.
    /// </summary>
    public void BepaalBerekendeItems()
    {
      if (mOpbouwboom == null)
      {
        return;
      }

      mBerekendeEigItems.Clear();

      // de instanties onder de opbouwboom
      var Insts = new List<DhInstantie>();
      VerzamelInstanties(mOpbouwboom, Insts);

      // voor elke instantie
      foreach (DhInstantie Inst in Insts)
      {
        // voor elke discipline
        foreach (eItemClassificatieType classDisc in ResultaatController.cAlleDisciplines)
        {
          bool? IsAbstract;
          // hier constructie gemaakt dat berekeningsitems van een specifieke
          // discipline kunnen worden gevonden
          var BerekItems = BepaalBerekeningItems(Inst, classDisc, out IsAbstract);
          // Outputs of every discipline's calculations, over every instance in the tree, are
          // marked as calculated and shown read-only.
          foreach (DhItemEigenschap BerekeningItm in BerekItems)
          {
            var UitvoerItms = BepaalBerekeninguitvoerItems(BerekeningItm);
            foreach (var Item in UitvoerItms)
            {
              if (!mBerekendeEigItems.Contains(Item))
              {
                mBerekendeEigItems.Add(Item);
              }
            }
          }
        }

        // waardendoorgeven ivm COMP0607
        DhItemEigenschap DoorgeefItm = Inst.GeefItem("waardendoorgeven") as DhItemEigenschap;
        if (DoorgeefItm != null)
        {
          var UitvoerItms = BepaalBerekeninguitvoerItems(DoorgeefItm);
          foreach (var Item in UitvoerItms)
          {
            if (!mBerekendeEigItems.Contains(Item))
            {
              mBerekendeEigItems.Add(Item);
            }
          }
        }
      }
    }

    private List<DhItemEigenschap> BepaalBerekeninguitvoerItems(DhItemEigenschap BerekeningItm)
    {
      List<DhItemEigenschap> BerekenDeUits = new List<DhItemEigenschap>();

      if (BerekeningItm == null)
      {
        return BerekenDeUits;
      }

      var Inst = BerekeningItm.DbObject as DhInstantie;
      if (Inst == null)
      {
        return BerekenDeUits;
      }

      // directe uitvoer
      if (BerekeningItm != null && BerekeningItm.Methode != null)
      {
        var Mtd = BerekeningItm.Methode;

        if (Mtd is DhMethodeRecept)
        {
          var lMtdRec = Mtd as DhMethodeRecept;
          var lRec = lMtdRec.GeefRecept();

          if (lRec != null)
          {
            for (int I = 0; I < lRec.GeefAantalVariabelen(); I++)
            {
              var lVar = lRec.GeefVariabele(I);
              if (lVar.IsUitvoer)
              {
                var Ref = Mtd.Mapping[lVar.Naam];
                // References whose indication is a dynamic range are skipped; they are not counted
                // as calculated outputs.
                if (Ref != null && !ReferentieIsDynamischBereik(Ref))
                {
                  var Items = (DhBasisObjectenLijst)Ref.GeefItemPad(Model, Inst);
                  foreach (DhItem Item in Items)
                  {
                    if (Item is DhItemEigenschap && !BerekenDeUits.Contains(Item as DhItemEigenschap))
                    {
                      BerekenDeUits.Add(Item as DhItemEigenschap);
                    }
                  }
                }
              }
            }
          }
        }
      }

      return BerekenDeUits;
    }

    private static bool ReferentieIsDynamischBereik(DhReferentie Ref)
    {
      var RelRef = Ref as DhRelatieveReferentie;
      return RelRef != null && RelRef.Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie;
    }

    /// <summary>
    /// Controleer of het item bepalend is voor de opgelegde discipline
    /// </summary>
    /// <param name="EigOfOpbouwItem">Item bepalend of anderszins</param>
    /// <param name="OpgelegdeClassificatie">Discipline</param>
    /// <returns><c>Waar</c> indien item gelinkt is met discipline.</returns>
    public bool IsBepalend(DhItem EigOfOpbouwItem, DhItemClassificatie OpgelegdeClassificatie)
    {
      if (mOpbouwboom == null)
      {
        return false;
      }

      // indien item in berekeningsketens voor geometrie, bouwkunde, bestek of prijs
      // dan controleer of de benodigde methode is gevonden voor opgelegde discipline
      if (mDisciplinesBijBepalendeItem.ContainsKey(EigOfOpbouwItem))
      {
        DhItemClassificatie ItmClassificatie = mDisciplinesBijBepalendeItem[EigOfOpbouwItem] as DhItemClassificatie;

        // Determining only when a discipline recorded for the item overlaps a discipline of the
        // imposed classification.
        if (ItmClassificatie != null && MatchDisciplines(OpgelegdeClassificatie, ItmClassificatie))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Bepaalt of eigenschapitem door berekening is bepaald.
    /// </summary>
    /// <param name="EigItem">Van te bepalen berekend-item-status.</param>
    /// <returns><c>Waar</c> indien het eigenschap-item een berekening bevat.</returns>
    public bool IsBerekend(DhItemEigenschap EigItem)
    {
      if (mOpbouwboom == null)
      {
        return false;
      }

      return mBerekendeEigItems.Contains(EigItem);
    }


    /// <summary>
    /// Controleert of het item vanwege zijn bereik getoond mag worden.
    /// </summary>
    /// <param name="EigItem">Te testen item.</param>
    /// <returns>Waar indien item onder View-regels te tonen is.</returns>
    private bool MagTonenVoorBereik(DhItemEigenschap EigItem)
    {
      // optie 1: het item heeft een dynamisch bereik -> getoond
      if (EigItem.DynamischBereik != null)
      {
        return true;
      }

      // optie 2: het item heeft een bouwkundig bereik, dat geen grondstofeigenschap is -> getoond
      // OF het item heeft een courant bereik, dat geen grondstofeigenschap is -> getoond
      if (EigItem.HeeftBouwkundigBereik || EigItem.CourantBereik != null)
      {
        if (!IsGrondstofEigenschap(EigItem))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Wijzigt de defaultwaarde op basis van het dynamische bereik.
    /// </summary>
    /// <param name="EigItem">De te corrigeren defaultwaarde.</param>
    private static void ZetDefaultWaardeVolgensDynamischBereik(DhItemEigenschap EigItem)
    {
      if (EigItem.DynamischBereik == null)
      {
        return;
      }

      if (EigItem.DefaultWaarde != null)
      {
        object waarde = null;
        // The default is only corrected when it fails the ranges. The item is then marked changed.
        if (!InstantieManager.VoldoetWaardeAanBereiken(EigItem, EigItem.DefaultWaarde))
        {
          waarde = EigItem.DynamischBereik.CorrigeerWaarde(EigItem.DefaultWaarde, EigItem.WaardeType);
          if (waarde != null)
          {
            EigItem.DefaultWaarde = DhWaarde.Copy(EigItem.WaardeType, waarde);
            ((DhBasisObject)EigItem).WijzigStatus = eWijzigStatus.DhGewijzigd;
          }
        }
      }
    }

    /// <summary>
    /// Controleert of het item grondstofeigenschap is
    /// </summary>
    /// <param name="EigItem">Testitem</param>
    /// <returns>Waar indien grondstofeigenschap</returns>
    private static bool IsGrondstofEigenschap(DhItemEigenschap EigItem)
    {
      // ga uit van eigenschappen die geheel tot een grondstof behoren
      DhItem Container = EigItem.GeefContainerItem();
      // A property counts as a raw-material property when the owner two levels above its container
      // is a DbObject of class Grondstof.
      if (Container == null || Container.Ouder == null || Container.Ouder.Ouder == null)
      {
        return false;
      }

      // controleer of de eigenschap in de invulling van een grondstof is
      DhDbObject DbO = Container.Ouder.Ouder as DhDbObject;
      if (DbO == null)
      {
        return false;
      }

      return DbO.Klasse == DhDbKlasseEnum.Grondstof;
    }

    /// <summary>
    /// Controleer indien de eigenschap op opgelegde discipline zichtbaar is.
    /// </summary>
    /// <param name="altijdAlleEigenschappenTonen">Waar indien altijd alle eigenschappen getoond worden</param>
    /// <param name="EigItem">Test-eigenschap</param>
    /// <param name="OpgelegdeClassificatie">Discipline</param>
    /// <param name="IsBepalend">Waar indien ItemIsBepalend conform de Discipline</param>
    /// <param name="ItemUitAbstractMethodeBijConcreetBedrijf">Waar indien Item uit Abstracte regels en concreet akkoordbedrijf</param>
    /// <returns><c>Waar</c> indien de eigenschap zichtbaar moet zijn in de opbouwboom.</returns>
    public bool IsToonbaar(bool altijdAlleEigenschappenTonen, DhItemEigenschap EigItem, DhItemClassificatie OpgelegdeClassificatie, bool IsBepalend, bool ItemUitAbstractMethodeBijConcreetBedrijf)
    {
      // The show-all flag shows every property, whatever its classification.
      if (altijdAlleEigenschappenTonen) return true;

      if (EigItem.Classificatie == null)
      {
        return false;
      }

      if (!MatchedEenDiscipline(EigItem))
      {
        return false;
      }

      // Items of the imposed discipline are shown when they are marked always-show, have a value,
      // have a range that may be shown, are calculated, or have a flat-rate or default value.
      if (MatchDisciplines(OpgelegdeClassificatie, EigItem.Classificatie))
      {
        if (EigItem.AltijdTonen)
        {
          return true;
        }

        if (DataExtractor.ItemHeeftWaarde(EigItem, mMethodenUitvoerenBijStatusBepaling))
        {
          return true;
        }

        if (MagTonenVoorBereik(EigItem))
        {
          return true;
        }

        if (EigItem.WaardeStatus == eItemWaardeStatus.DhBerekend)
        {
          return true;
        }

        if (EigItem.ForfaitaireWaarde != null || EigItem.DefaultWaarde != null)
        {
          return true;
        }
      }

      // Determining items are always shown with a concrete method. With an abstract method at a
      // concrete company, they are only shown when they have some value or a range that may be
      // shown.
      if (IsBepalend)
      {
        if (ItemUitAbstractMethodeBijConcreetBedrijf)
        {
          if (EigItem.ForfaitaireWaarde != null || EigItem.DefaultWaarde != null ||
              DataExtractor.ItemHeeftWaarde(EigItem, mMethodenUitvoerenBijStatusBepaling))
          {
            return true;
          }

          if (MagTonenVoorBereik(EigItem))
          {
            return true;
          }
        }
        else
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Kijkt of item in een van de disciplines voorkomt.
    /// Geometrie, Prijs, Bestek, Opbouw of Bouwkunde
    /// </summary>
    /// <param name="EigItem">Te testen item</param>
    /// <returns><c>Waar</c> als het bij een discipline hoort.</returns>
    private static bool MatchedEenDiscipline(DhItemEigenschap EigItem)
    {
      return EigItem.Classificatie[eItemClassificatieType.DhAppTekenen] ||
        EigItem.Classificatie[eItemClassificatieType.DhAppBegroten] ||
        EigItem.Classificatie[eItemClassificatieType.DhFaseUitwerking] ||
        EigItem.Classificatie[eItemClassificatieType.DhIntBouwtechnisch] ||
        EigItem.Classificatie[eItemClassificatieType.DhIntConstructie];
    }
    #endregion  // Methods

    #region STATIC vlag onderzoek**
    /// <summary>
    /// Klasse EigBlad.
    /// </summary>
    [DebuggerDisplay("EigBlad, ItmNaam={EigItm.Naam}, Wijzigbaar={IsWijzigbaar}")]
    public class EigBlad
    {
      #region Fields

      private readonly string mID = Guid.NewGuid().ToString();
      private readonly DhItemEigenschap mEigItm;
      private bool mIsWijzigbaarVolgensBCB = true;
      private bool mIsWijzigbaarVolgensModel;
      private bool mIsVerplicht;
      private readonly string mEenheid = string.Empty;

      #endregion  // Fields

      #region Properties

      /// <summary>
      /// ID
      /// </summary>
      public string ID
      {
        get
        {
          return mID;
        }
      }

      /// <summary>
      /// Het eigenschapitem.
      /// </summary>
      public DhItemEigenschap EigItm
      {
        get
        {
          return mEigItm;
        }
      }

      /// <summary>
      /// Wijzigbaarheidonderdrukken
      /// </summary>
      public bool WijzigbaarheidOnderdrukken
      {
        get
        {
          // True (suppressed) overrules the model result; IsWijzigbaar needs both flags.
          return (!mIsWijzigbaarVolgensBCB);
        }
        set
        {
          mIsWijzigbaarVolgensBCB = !value;
        }
      }


      /// <summary>
      /// Indicatie if wijzigbaar.
      /// </summary>
      public bool IsWijzigbaar
      {
        get
        {
          if (!mIsWijzigbaarVolgensBCB)
          {
            return false;
          }
          if (!mIsWijzigbaarVolgensModel)
          {
            return false;
          }
          return true;
        }
      }

      /// <summary>
      /// Indicatie if verplicht.
      /// </summary>
      public bool IsVerplicht
      {
        get
        {
          return mIsVerplicht;
        }
      }

      /// <summary>
      /// Eenheid
      /// </summary>
      public string Eenheid
      {
        get
        {
          return mEenheid;
        }
      }

      #endregion  // Properties

      #region Constructors

      /// <summary>
      /// Maak instance van the <see cref="EigBlad"/> class.
      /// </summary>
      /// <param name="Itm">Te prepareren eigenschap.</param>
      internal EigBlad(DhItemEigenschap Itm)
        : this(Itm, false, true)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="EigBlad"/> class.
      /// </summary>
      /// <param name="Itm">The eigenschapitem.</param>
      /// <param name="IsNooitWijzigbaar">Waar indien item daadwerkelijk nooit wijzigbaar gemaakt kan worden.</param>
      /// <param name="MethodenOpvragenBijStatusBepaling">Indien waar dan wordt er een waarde opgevraagd, nu met in achtneming van de bronafhankelijkheid.</param>
      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Foutmelding bij geen argument, voldoende Resharper controle")]
      internal EigBlad(DhItemEigenschap Itm, bool IsNooitWijzigbaar, bool MethodenOpvragenBijStatusBepaling)
      {
        if (Itm == null)
        {
          throw new CYMELIAArgumentNullException("Geen eigenschap-item aangeleverd.");
        }

        mEigItm = Itm;
        mEenheid = mEigItm.GeefInfo("Eenheid");
        mIsWijzigbaarVolgensModel = IsWijzigbaarVolgensModel(mEigItm, IsNooitWijzigbaar, MethodenOpvragenBijStatusBepaling);
      }
      #endregion  Constructors

      #region Methods

      /// <summary>
      /// Geeft waarde van item als string
      /// </summary>
      /// <returns>Itemwaarde als string</returns>
      public string ItemwaardeToString()
      {
        string Res = string.Empty;
        bool IsForfaitair = false;
        bool IsDefault = false;
        if (mEigItm.Waarde == null)
        {
          // Without a value, the order of choice is: calculated prompt, flat-rate value, default
          // value, input prompt, calculated prompt.
          if (WijzigbaarheidOnderdrukken || mEigItm.WaardeStatus == eItemWaardeStatus.DhBerekend || mEigItm.WaardeStatus == eItemWaardeStatus.DhHerbereken || mEigItm.WaardeStatus == eItemWaardeStatus.DhVast)
          {
            Res = cEigBerekendPrompt;
          }
          else if (IsForfaitaireWaarde())
          {
            IsForfaitair = true;
            Res = GeefTeTonenTekst(mEigItm.WaardeType, mEigItm.ForfaitaireWaarde);
          }
          else if (IsDefaultWaarde())
          {
            IsDefault = true;
            Res = GeefTeTonenTekst(mEigItm.WaardeType, mEigItm.DefaultWaarde);
          }
          else if (IsWijzigbaar)
          {
            Res = cEigKeuzePrompt;
          }
          else
          {
            Res = cEigBerekendPrompt;
          }
        }
        else
        {
          Res = GeefTeTonenTekst(mEigItm.WaardeType, mEigItm.Waarde);
        }

        // Encoded before any markup is added, so only the value text is escaped and the span tags
        // stay intact.
        Res = HttpUtility.HtmlEncode(Res);
        if (IsDefault)
        {
          Res = OpbouwboomController.MaakOpAlsDefault(Res);
        }
        else if (IsForfaitair)
        {
          Res = OpbouwboomController.MaakOpAlsForfaitaire(Res);
        }

        return Res;
      }

      private string GeefTeTonenTekst(eItemWaardeType waardeType, object waarde)
      {
        var Res = string.Empty;
        switch (waardeType)
        {
          case eItemWaardeType.DhRelatie:
            Res = LorsaLin.DhWaarde.WaardeToString(waardeType, waarde);
            break;
          case eItemWaardeType.DhKleur:
            if ((waarde is DhKleurverwijzing Verw) && !Verw.IsEmptyOrDisconnected())
            {
              Res = Verw.Kleur.Naam;
            }
            else
            {
              Res = IsWijzigbaar ? cEigKeuzePrompt : cEigBerekendPrompt;
            }
            break;
          case eItemWaardeType.DhBool:
            // Logical values are expected to be stored as bool; anything else throws when cast.
            Res = ((bool)waarde) ? "ja" : "nee";
            break;
          case eItemWaardeType.DhString:
            Res = waarde as string;
            break;
          case eItemWaardeType.DhInt:
          case eItemWaardeType.DhDouble:
            Res = LorsaLin.DhWaarde.WaardeToString(waardeType, waarde);
            break;
          default:
            // Value types the grid does not handle throw here.
            throw new CYMELIAException("Onbekend of irrelevant datatype in grid.");
        }

        return Res;
      }

      /// <summary>
      /// Controleert of eigenschap geen waarde maar wel een forfaitaire waarde heeft.
      /// </summary>
      /// <returns><c>Waar</c> indien eigenschap een forfaitaire waarde heeft.</returns>
      public bool IsForfaitaireWaarde()
      {
        return (mEigItm.Waarde == null && mEigItm.ForfaitaireWaarde != null);
      }

      /// <summary>
      /// Controleert of eigenschap geen waarde maar wel een default waarde heeft.
      /// </summary>
      /// <returns><c>Waar</c> indien eigenschap een default waarde heeft.</returns>
      public bool IsDefaultWaarde()
      {
        return (mEigItm.Waarde == null && mEigItm.DefaultWaarde != null);
      }
      #endregion  // Methods
    }

    /// <summary>
    /// OpbouwTak
    /// </summary>
    [DebuggerDisplay("OpbouwTak, ItmNaam={OpbouwItm.Naam}, Wisbaar={IsWisbaar}")]
    public class OpbouwTak
    {
      #region Private Fields✱✱✱

      private readonly string mID = Guid.NewGuid().ToString();
      private readonly DhItemOpbouw mOpbouwItm;
      private readonly DOInfo mOpbouwDO;
      private DhInstantie mInstantie;
      private bool mIsWisbaar;
      private readonly bool mMethodenOpvragenBijStatusBepaling;
      private bool mIsUitgeklapt;

      #endregion Private Fields

      #region Properties✱✱✱

      /// <summary>
      /// Gets the ID.
      /// </summary>
      public string ID
      {
        get
        {
          return mID;
        }
      }

      /// <summary>
      /// Gets the opbouwitem.
      /// </summary>
      public DhItemOpbouw OpbouwItm
      {
        get
        {
          return mOpbouwItm;
        }
      }

      /// <summary>
      /// Gets the opbouwdo.
      /// </summary>
      public DOInfo OpbouwDO
      {
        get
        {
          return mOpbouwDO;
        }
      }

      /// <summary>
      /// WijzigInstantie
      /// </summary>
      /// <param name="nieuweInstantie">De te wijzigen instantie</param>
      /// <returns>De oude instantie</returns>
      public DhInstantie WijzigInstantie(DhInstantie nieuweInstantie)
      {
        return this.ZetInstantie(nieuweInstantie, false, false);
      }

      /// <summary>
      /// Stel nieuw instantie in. Ruim de oude instantie op indien gevraagd.
      /// </summary>
      /// <param name="nieuweInstantie">Nieuw te koppelen instantie, of null om de keuze te verwijderen.</param>
      /// <param name="verwijderOudeInstantie">Wis de oude instantie indien waar (default).</param>
      /// <param name="PropageerInstantieEigenschappen">Write to parent</param>
      /// <returns>De oude instantie indien deze niet verwijderd is, anders null.</returns>
      public DhInstantie ZetInstantie(DhInstantie nieuweInstantie, bool verwijderOudeInstantie = true, bool PropageerInstantieEigenschappen = true)
      {
        // The root tak has no opbouw item, so its instance cannot be replaced.
        if (IsRoot)
        {
          throw new CYMELIAArgumentException("Root-instantie kan niet gewijzigd worden.");
        }

        DhInstantie oudeInstantie = mInstantie;
        mInstantie = nieuweInstantie;
        // Child branches are rebuilt right away for the new instance; with null both lists become
        // empty.
        InstantieEigItms = BepaalEigItms();
        InstantieOpbouwItms = BepaalOpbouwItms();
        DhRelatie oudeOpbouwRelatie = OpbouwItm.Waarde as DhRelatie;

        if (mInstantie != null)
        {
          DhRelatie nieuweRelatie = VervangOpbouwRelatie(oudeInstantie, oudeOpbouwRelatie);
          OpbouwItm.Waarde = nieuweRelatie;
          OpbouwItm.Vastgelegd = true;
          OpbouwItm.WijzigStatus = eWijzigStatus.DhNieuw;

          if (PropageerInstantieEigenschappen)
          {
            InstantieManager.PropageerInstantieEigenschappen(mInstantie, oudeInstantie);
          }
        }
        else
        {
          DhRelatie OpbouwKeuze = OpbouwItm.Waarde as DhRelatie;
          if (OpbouwKeuze != null)
          {
            // Clearing the choice removes the old instance from the relation. When none remain,
            // the item value itself is cleared and the item is no longer fixed. With no old
            // instance nothing is removed.
            if (oudeInstantie != null)
            {
              OpbouwKeuze.Remove(oudeInstantie.ObjectId);
            }
            if (OpbouwKeuze.Count == 0)
            {
              // verwijder eigen opbouw eigenschap
              ((DhItem)OpbouwItm).Waarde = null;
              OpbouwItm.Vastgelegd = false;
              OpbouwItm.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
            mIsUitgeklapt = false;
          }
        }

        if (oudeInstantie != null)
        {
          // Either the old instance is deleted, or it is handed back to the caller, who then owns
          // it.
          if (verwijderOudeInstantie)
          {
            // ruim absolute instantie op.
            InstantieManager.WisInstantie(oudeInstantie.ObjectId, DhInstantiesModel.GeefInstantiesModel(oudeInstantie));
          }
          else
          {
            return oudeInstantie;
          }
        }
        return null;
      }

      /// <summary>
      /// Vervang Opbouw Relatie
      /// </summary>
      /// <param name="oudeInstantie">Vervangen instantie</param>
      /// <param name="OudeVerwijzing">Te onderzoeken</param>
      /// <returns>Nieuwe relatie</returns>
      private DhRelatie VervangOpbouwRelatie(DhInstantie oudeInstantie, DhRelatie OudeVerwijzing)
      {
        DhRelatie NieuweRelatie = new DhRelatie();
        bool ReedsAngekruist = false;

        // vervang de verwijzing naar de oude instantie door de nieuwe
        if (OudeVerwijzing != null)
        {
          for (int I = 0; I < OudeVerwijzing.Count; I++)
          {
            // The old instance is swapped in place, so the order in the relation is kept. Other
            // entries are kept only if they still exist in the model, without duplicates.
            if (oudeInstantie != null && OudeVerwijzing[I] == oudeInstantie.ObjectId)
            {
              // vervang de relatie
              NieuweRelatie.Add(mInstantie.ObjectId);
              ReedsAngekruist = true;
            }
            else
            {
              // een van directe overige instanties
              if (OudeVerwijzing.Model[OudeVerwijzing[I]] != null && NieuweRelatie.IndexOf(OudeVerwijzing[I]) < 0)
              {
                NieuweRelatie.Add(OudeVerwijzing[I]);
              }
            }
          }
        }

        // If the old instance was not in the relation, the new one is added at the end.
        if (!ReedsAngekruist && NieuweRelatie.IndexOf(mInstantie.ObjectId) < 0)
        {
          NieuweRelatie.Add(mInstantie.ObjectId);
        }

        return NieuweRelatie;
      }

      /// <summary>
      ///HeeftMagazijnOpbouwKeuze
      /// </summary>
      /// <returns>Waar indien magazijn opbouw keuze.</returns>
      public bool HeeftMagazijnOpbouwKeuze()
      {
        return (BepaalOrigineleOpbouwRelatie(mOpbouwItm) != null);
      }

      /// <summary>
      ///BepaalOrigineleOpbouwRelatie
      /// </summary>
      /// <param name="opbouwItem">Te onderzoeken item</param>
      /// <returns>Relatie van oorspronkelijke Opbouw</returns>
      private DhRelatie BepaalOrigineleOpbouwRelatie(DhItemOpbouw opbouwItem)
      {
        DhItemOpbouw itemMetRelatie = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, opbouwItem);
        if (itemMetRelatie == null)
        {
          return null;
        }

        return itemMetRelatie.Waarde as DhRelatie;
      }

      /// <summary>
      /// Gets the instantie.
      /// </summary>
      public DhInstantie Instantie
      {
        get
        {
          return mInstantie;
        }
      }

      /// <summary>
      /// Gets a value indicating whether [is wisbaar].
      /// </summary>
      public bool IsWisbaar
      {
        get
        {
          return mIsWisbaar;
        }
      }

      /// <summary>
      /// Gets the ouder.
      /// </summary>
      public OpbouwTak Ouder
      {
        get; private set;
      }

      /// <summary>
      /// Gets a value indicating whether this instance is root.
      /// </summary>
      public bool IsRoot
      {
        get
        {
          // A tak without an opbouw item is the root.
          return mOpbouwItm == null;
        }
      }

      /// <summary>
      /// Gets the itemwaarde to string.
      /// </summary>
      public string ItemwaardeToString
      {
        get
        {
          if (mInstantie != null)
          {
            return mInstantie.Naam;
          }
          else
          {
            return string.Empty;
          }
        }
      }

      /// <summary>
      /// Gets  InstantieEigItms
      /// </summary>
      public List<EigBlad> InstantieEigItms
      {
        get;
        private set;
      } = new List<EigBlad>();

      /// <summary>
      /// Gets  de opbouw-items van de instantie.
      /// </summary>
      public List<OpbouwTak> InstantieOpbouwItms
      {
        get;
        private set;
      } = new List<OpbouwTak>();

      /// <summary>
      /// Gets or sets a value indicating whether this instance is uitgeklapt.
      /// </summary>
      public bool IsUitgeklapt
      {
        get
        {
          return mIsUitgeklapt;
        }

        set
        {
          mIsUitgeklapt = value;
        }
      }

      #endregion Properties

      #region Constructors✱✱✱

      /// <summary>
      /// Initializes a new instance of the <see cref="OpbouwTak"/> class.
      /// </summary>
      /// <param name="Instantie">Geselecteerde instantie.</param>
      /// <param name="MethodenOpvragenBijStatusBepaling">Indien waar dan worden waarden op deze niveaus per methode opgevraagd in de (on-)Verborgen context.</param>        
      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Foutmelding bij geen argument, voldoende Resharper controle")]
      public OpbouwTak(DhInstantie Instantie, bool MethodenOpvragenBijStatusBepaling = true)
      {
        if (Instantie == null)
        {
          throw new CYMELIAArgumentNullException("Geen argument aangeleverd.");
        }

        mInstantie = Instantie;
        mMethodenOpvragenBijStatusBepaling = MethodenOpvragenBijStatusBepaling;
        InstantieEigItms = BepaalEigItms();
        InstantieOpbouwItms = BepaalOpbouwItms();

      }

      private DhModel Model
      {
        get
        {
          if (mInstantie != null && mInstantie.Model != null)
          {
            return mInstantie.Model;
          }
          return Zoektocht.Model;
        }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="OpbouwTak"/> class.
      /// Deze constructor wordt aangeroepen uit BepaalOpbouwItms() voor alle opbouwitems.
      /// </summary>
      /// <param name="ouder">De ouder.</param>
      /// <param name="OpbouwItm">The opbouwitem.</param>
      /// <param name="OpbouwDO">The opbouwdo.</param>
      /// <param name="instantie">te wijzigen instantie.</param>
      /// <param name="MethodenOpvragenBijStatusBepaling">Indien waar dan worden waarden op deze niveaus per methode opgevraagd in de (on-)Verborgen context.</param>
      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Toekenning met of zonder DOInfo")]
      public OpbouwTak(OpbouwTak ouder, DhItemOpbouw OpbouwItm, DOInfo OpbouwDO, DhInstantie instantie, bool MethodenOpvragenBijStatusBepaling = true)
      {
        if (OpbouwItm == null || OpbouwDO == null)
        {
          throw new CYMELIAArgumentNullException("Geen argument aangeleverd.");
        }

        mOpbouwItm = OpbouwItm;
        mOpbouwDO = OpbouwDO;
        mMethodenOpvragenBijStatusBepaling = MethodenOpvragenBijStatusBepaling;
        Ouder = ouder;

        // als laatste de IsWisbaar zetten
        if (instantie != null)
        {
          mInstantie = instantie as DhInstantie;
          InstantieEigItms = BepaalEigItms();
          InstantieOpbouwItms = BepaalOpbouwItms();
          mIsWisbaar = true;
        }
        else
        {
          // haal de kandidaten op voor dit opbouw item en selecteer de eerste kandidaat (het opbouw item
          // dat verderop gebruikt wordt kan maar 1 kandidaat hebben voor de gereconstrueerde modelstructuur)
          DhRelatie lRelatie = mOpbouwItm.Relatie;
          // With exactly one candidate it is used directly. An uninstantiated single object is an
          // error, and an unknown object only gives a trace.
          if (lRelatie != null && lRelatie.Count == 1)
          {
            DhModel CtxModel = (OpbouwItm.Ouder.Ouder as DhInstantie).Model;

            if (CtxModel == null)
            {
              CtxModel = Zoektocht.Model;
            }

            Object Obj = CtxModel[mOpbouwItm.Relatie[0]];

            if (Obj != null)
            {
              if (Obj is DhInstantie)
              {
                mInstantie = Obj as DhInstantie;
                InstantieEigItms = BepaalEigItms();
                InstantieOpbouwItms = BepaalOpbouwItms();
                mIsWisbaar = false;

                if (this.BepaalOrigineleOpbouwOptioneel(mOpbouwItm))
                {
                  mIsWisbaar = true;
                }
              }
              else if (Obj is DhBouwObject && this.IsBOEnkelvoudig(Obj as DhBouwObject))
              {
                throw new CYMELIAException("Opbouwrelatie van opbouw-item \"" + mOpbouwItm.Naam + "\" verwijst naar ongeinstantieerde (pseudo-)EBO.");
              }
              else
              {
                mIsWisbaar = true;
              }
            }
            else
            {
              Trace.Fail("Opbouwrelatie van opbouw-item \"" + mOpbouwItm.Naam + "\" verwijst naar een onbekend object.");
            }
          }
          else
          {
            // With no or several candidates, the branch can be deleted when the warehouse source
            // has at least one option.
            DhRelatie OrigelRelatie = BepaalOrigineleOpbouwRelatie(mOpbouwItm);
            if (OrigelRelatie != null && OrigelRelatie.Count > 0)
            {
              mIsWisbaar = true;
            }
          }
        }
      }

      /// <summary>
      /// BepaalOrigineleOpbouwOptioneel
      /// </summary>
      /// <param name="opbouwItm">Item te beoordelen</param>
      /// <returns>Waar indien de keuze optioneel is</returns>
      private bool BepaalOrigineleOpbouwOptioneel(DhItemOpbouw opbouwItm)
      {
        //indien geen item terug gevonden return true
        DhItemOpbouw itemMetRelatie = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, opbouwItm);
        // With no source item or no options, the choice is optional.
        if (itemMetRelatie == null || itemMetRelatie.Relatie == null || itemMetRelatie.Relatie.Count == 0)
        {
          return true; // wisbare keuze is optioneel; altijd tonen
        }

        DhRelatie opbouwRelatie = itemMetRelatie.Relatie;
        for (int i = 0; i < opbouwRelatie.Count; i++)
        {
          // A default option that points to a single object makes the choice mandatory.
          if (itemMetRelatie.IsDefault(opbouwRelatie[i]))
          {
            DhBouwObject lBouwObj = Zoektocht.Model[opbouwRelatie[i]] as DhBouwObject;
            if (lBouwObj != null && IsBOEnkelvoudig(lBouwObj))
            {
              return false; // wisbare keuze is verplicht (omdat pseudo-EBO)  
            }
          }
        }

        // meerdere keuzes: de keuze is optioneel.
        if (opbouwRelatie.Count > 1)
        {
          return true;
        }

        // One option left: optional, unless it is a single object.
        DhBouwObject BouwObj = Zoektocht.Model[opbouwRelatie[0]] as DhBouwObject;

        // een enkelvoudig BO is niet wisbaar.
        return (BouwObj != null ? !this.IsBOEnkelvoudig(BouwObj) : true);
      }

      /// <summary>
      /// Voegt tak toe als opbouwitem met meerdere keuzemogelijkheden
      /// </summary>
      /// <param name="tak">Te dupliceren tak</param>
      /// <param name="instantie">Nieuw te gebruiken instance</param>
      /// <returns>Gewijzigde tak</returns>
      public OpbouwTak VoegTakToe(OpbouwTak tak, DhInstantie instantie)
      {
        // maak nieuwe tak met zelfde ouder en opbouwitem
        var nieuweTak = new OpbouwTak(tak.Ouder, tak.OpbouwItm, tak.OpbouwDO, instantie);

        // zorg voor een opbouw-relatie met de nieuwe instantie
        var opbouwRelatie = ((DhItem)nieuweTak.OpbouwItm).Waarde as DhRelatie;
        if (opbouwRelatie == null)
        {
          opbouwRelatie = new DhRelatie();
          ((DhItem)nieuweTak.OpbouwItm).Waarde = opbouwRelatie;
        }

        bool Nieuw = true;
        for (int i = 0; i < opbouwRelatie.Count; i++)
        {
          if (opbouwRelatie[i] == instantie.ObjectId)
          {
            Nieuw = false;
            break;
          }
        }

        if (Nieuw)
        {
          opbouwRelatie.Add(instantie.ObjectId);
        }

        // voeg instantie-tak in al bestaande lijst in, op volgende positie.
        var mOpbIdx = tak.Ouder.InstantieOpbouwItms.IndexOf(tak);
        // The new branch goes right after the one it was copied from; tak.Ouder must not be null,
        // so the root cannot be duplicated.
        tak.Ouder.InstantieOpbouwItms.Insert(mOpbIdx + 1, nieuweTak);
        opbouwRelatie.WijzigStatus = eWijzigStatus.DhGewijzigd;

        return nieuweTak;
      }

      /// <summary>
      /// Geeft lijst van verplichte items die niet voldaan zijn, met hun paden.
      /// </summary>
      /// <param name="InclusiefSubTakken">Alle takken.</param>
      /// <param name="OuderPad">Het path naar de ouder van de huidige, aangeroepen, tak.</param>
      /// <param name="ItmsInGebreke">Lijst van items verplicht maar niet voldaan.</param>
      /// <param name="PadenInGebreke">Lijst van paden naar tekortkomingen tot en met de aangeroepen tak.</param>
      [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
      public void VerplichtVoldaan(bool InclusiefSubTakken, string OuderPad, List<DhItem> ItmsInGebreke, List<string> PadenInGebreke)
      {
        // Path format: the name alone at the top, "parent >> name" below it. For example "Kozijn
        // >> Glas".
        string Serial = String.IsNullOrEmpty(OuderPad) ? "{1}" : "{0} >> {1}";

        // alle opbouwitemtakken
        foreach (OpbouwTak Tak in InstantieOpbouwItms)
        {
          string ThisPad = string.Format(Serial, OuderPad, Tak.OpbouwItm.Naam);

          // opbouw is verplicht maar er is geen keuze gemaakt
          if (Tak.OpbouwItm.Verplicht && (Tak.Instantie == null))
          {
            ItmsInGebreke.Add(Tak.OpbouwItm);
            PadenInGebreke.Add("opbouw: " + ThisPad);
          }
          // subinstanties
          if (InclusiefSubTakken)
          {
            Tak.VerplichtVoldaan(InclusiefSubTakken, ThisPad, ItmsInGebreke, PadenInGebreke);
          }
        }
        // alle eigenschapitemtakken
        foreach (EigBlad B in InstantieEigItms)
        {
          // eigenschap verplicht maar er is geen keuze gemaakt
          if (B.IsVerplicht && (B.EigItm.Waarde == null))
          {
            string ThisPad = string.Format(Serial, OuderPad, B.EigItm.Naam);
            ItmsInGebreke.Add(B.EigItm);
            PadenInGebreke.Add("eigenschap: " + ThisPad);
          }
        }
      }
      #endregion Constructors

      #region Methods✱✱✱

      /// <summary>
      /// Geeft lijst van eigenschapitems van deze tak.
      /// </summary>
      /// <returns>De gevraagde lijst.</returns>
      private List<EigBlad> BepaalEigItms()
      {
        List<EigBlad> lEigItms = new List<EigBlad>();

        if (mInstantie == null)
        {
          return lEigItms;
        }

        // verzamel alle eigenschapitems van dit object
        foreach (DhItem EigOfOpbouwItm in mInstantie.Items)
        {
          try
          {
            // Properties whose reading throws are skipped with a trace, so one bad item does not
            // stop the list.
            if (EigOfOpbouwItm.DbItemType == DhDbItemType.Eigenschap && EigOfOpbouwItm is DhItemEigenschap)
            {
              if (EigInfo.IsWaardetypeRelevant(EigOfOpbouwItm.WaardeType))
              {
                lEigItms.Add(new EigBlad(EigOfOpbouwItm as DhItemEigenschap, false, mMethodenOpvragenBijStatusBepaling));
              }
            }
          }
          catch (Exception ex)
          {
            Trace.Fail("Opvragen van waarde van item \"" + EigOfOpbouwItm.Naam + "\" mislukt.", ex.Message);
          }
        }

        // sorteer de eigenschapitems
        lEigItms.Sort(delegate (EigBlad A, EigBlad B) { return string.Compare(A.EigItm.Naam, B.EigItm.Naam); });

        return lEigItms;
      }

      /// <summary>
      /// Geeft lijst van opbouwtakken van de instantie van deze tak.
      /// </summary>
      /// <returns>De gevraagde lijst.</returns>
      private List<OpbouwTak> BepaalOpbouwItms()
      {
        List<OpbouwTak> lOpbouwTakken = new List<OpbouwTak>();

        if (mInstantie == null || mInstantie.Model == null)
        {
          return lOpbouwTakken;
        }

        List<DhItemOpbouw> lOpbouwItms = new List<DhItemOpbouw>();

        // eerst alle opbouwitems verzamelen -> sorteren op volgnummer
        foreach (DhItem IOp in mInstantie.GeefOpbouwItems())
        {
          if (IOp is DhItemOpbouw)
          {
            lOpbouwItms.Add(IOp as DhItemOpbouw);
          }
        }
        lOpbouwItms.Sort(delegate (DhItemOpbouw OI1, DhItemOpbouw OI2)
          {
            return (OI1.VolgNummer < OI2.VolgNummer) ? -1 : (OI1.VolgNummer == OI2.VolgNummer) ? 0 : 1;
          });

        DhDbObjectType lEnumObjType = AldeRenDictionary.ObjectType(mInstantie.Klasse);

        foreach (DhItemOpbouw lOpbI in lOpbouwItms)
        {
          // Special instance relations for this object type get no branch.
          if (lOpbI.IsSpecialeInstantieRelatie(lEnumObjType))
          {
            continue;
          }

          DhItem Itm = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, lOpbI);
          if (Itm != null)
          {
            if (Itm.Waarde != null || lOpbI.Waarde != null)
            {
              DOInfo subtakDO = null;
              if (Itm is DhItemOpbouw && Itm.DbObject != null)
              {
                subtakDO = DOInfo.DOBijDOID[Itm.DbObject.ObjectId] as DOInfo;
              }

              if (subtakDO == null)
              {
                Trace.Fail("Verwijzing aangetroffen in opbouw-item \"" + lOpbI.Naam + "\" naar onbekend deelobject of non-deelobject.");
              }
              else
              {
                // bij meerdere gekozen instanties een tak per instantie, anders één tak.
                var LaatsteTijdstempel = true;
                if (lOpbI != null)
                {
                  DhModel ctxModel = ((lOpbI.Ouder.Ouder as DhInstantie).Model);
                  if (ctxModel == null)
                  {
                    ctxModel = Zoektocht.Model;
                  }

                  DhRelatie lOpRel = lOpbI.Relatie;
                  // With several chosen instances there is one branch per instance. Otherwise, or
                  // if none of them resolves, there is a single branch without a preset instance.
                  if (lOpRel != null && lOpRel.Count > 1)
                  {
                    for (int j = 0; j < lOpRel.Count; j++)
                    {
                      DhInstantie Inst = ctxModel[lOpRel[j]] as DhInstantie;
                      if (Inst != null)
                      {
                        LaatsteTijdstempel = false;

                        lOpbouwTakken.Add(new OpbouwTak(this, lOpbI, subtakDO, Inst));
                      }
                      else
                      {
                        // A missing entry after an instance was found means instances and
                        // definitions are mixed.
                        if (j > 0 && LaatsteTijdstempel == false)
                        {
                          Trace.Fail("Opbouw bevat instanties en definities door elkaar.");
                        }
                      }
                    }
                  }
                }

                if (LaatsteTijdstempel)
                {
                  lOpbouwTakken.Add(new OpbouwTak(this, lOpbI, subtakDO, null, mMethodenOpvragenBijStatusBepaling));
                }
              }
            }
          }
        }
        return lOpbouwTakken;
      }
      #endregion  // Methods

      #region STATIC hulpfuncties✱✱✱
      /// <summary>
      /// Controleert of het BO een EBO is, dus enkelvoudig(is geinstantieerd en niet meerdere PMV butonts heeft).
      /// </summary>
      /// <param name="BO">Het te testen BO.</param>
      /// <returns>Waar indien het BO EBO is.</returns>
      private bool IsBOEnkelvoudig(DhBouwObject BO)
      {
        // Only ebo and knijf types can be single; every other type is not.
        if (BO.ObjectType == DhDbAlgObjectType.Bouwobject)
        {
          return DhDbZoekApi.BouwobjectHeeftExact1Ebo(BO.ObjectId, Zoektocht.DBProjectID, 0);
        }
        else if (BO.ObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
        {
          return InstantieManager.HeeftKnijpfilterExact1Ebo(BO as DhKnijpFilter);
        }

        return false;
      }

      #endregion Hulpfuncties
    }

    /// <summary>
    /// Represents a field of an opbouwboom record.
    /// </summary>
    public class OpbouwboomVeld
    {
      /// <summary>
      /// The wijzigbaar flag.
      /// </summary>
      public bool Wijzigbaar;

      /// <summary>
      /// The tonen waarde.
      /// </summary>
      public string Waarde = string.Empty;

      /// <summary>
      /// Initializes a new instance of the <see cref="OpbouwboomVeld"/> class.
      /// </summary>
      /// <param name="Waarde">The tonen waarde.</param>
      /// <param name="Wijzigbaar">Editable on view</param>
      public OpbouwboomVeld(string Waarde, bool Wijzigbaar)
      {
        this.Waarde = Waarde;
        this.Wijzigbaar = Wijzigbaar;
      }
    }

    /// <summary>
    /// Represents a record for an opbouwboom view.
    /// </summary>
    public class OpbouwboomRecord
    {
      /// <summary>
      /// Heeft kinderen.
      /// </summary>
      public bool HeeftKinderen;

      /// <summary>
      /// Kan kinderen hebben.
      /// </summary>
      public bool KanKinderenHebben;

      /// <summary>
      /// Heeft nog lege waarden.
      /// </summary>
      public bool HeeftNogLegeWaarden;

      /// <summary>
      /// De ID
      /// </summary>
      public string ID = string.Empty;

      /// <summary>
      /// De ouder ID
      /// </summary>
      public string OuderID = string.Empty;

      /// <summary>
      /// Lijst van velden.
      /// </summary>
      public List<OpbouwboomVeld> Velden = new List<OpbouwboomVeld>();

      /// <summary>
      /// Initializes a new instance of the <see cref="OpbouwboomRecord"/> class.
      /// </summary>
      public OpbouwboomRecord()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="OpbouwboomRecord"/> class.
      /// </summary>
      /// <param name="ID">The ID.</param>
      /// <param name="OuderID">The ouder ID.</param>
      /// <param name="HeeftKinderen">Heeft kinderen.</param>
      /// <param name="KanKinderenHebben">Kan kinderen hebben.</param>
      /// <param name="Velden">Lijst van velden.</param>
      /// <param name="HeeftNogLegeWaarden">Heeft nog lege waarden.</param>
      public OpbouwboomRecord(string ID, string OuderID, bool HeeftKinderen, bool KanKinderenHebben, List<OpbouwboomVeld> Velden, bool HeeftNogLegeWaarden)
      {
        this.ID = ID;
        this.OuderID = OuderID;
        this.HeeftKinderen = HeeftKinderen;
        this.KanKinderenHebben = KanKinderenHebben;
        this.HeeftNogLegeWaarden = HeeftNogLegeWaarden;
        this.Velden.AddRange(Velden);
      }
    }
    /// <summary>
    /// Class DhItemEigenschapInfo.
    /// </summary>
    public class DhItemEigenschapInfo : DhItemEigenschap
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="DhItemEigenschapInfo"/> class.
      /// </summary>
      /// <param name="item">De eigenschap</param>
      /// <param name="bepalend">if set to <c>true</c> als bepalend.</param>
      /// <param name="wijzigbaar">if set to <c>true</c> als wijzigbaar.</param>
      internal DhItemEigenschapInfo(DhItemEigenschap item, bool bepalend, bool wijzigbaar)
        : base(item)
      {
        this.Bepalend = bepalend;
        this.Wijzigbaar = wijzigbaar;
      }

      /// <summary>
      /// Gets a value indicating whether this <see cref="DhItemEigenschapInfo"/> is bepalend.
      /// </summary>
      /// <value><c>true</c> als bepalend; otherwise, <c>false</c>.</value>
      public bool Bepalend { get; private set; }

      /// <summary>
      /// Gets a value indicating whether this <see cref="DhItemEigenschapInfo"/> is wijzigbaar.
      /// </summary>
      /// <value><c>true</c> als wijzigbaar; otherwise, <c>false</c>.</value>
      public bool Wijzigbaar { get; private set; }
    }

    /// <summary>
    /// Class DhItemOpbouwInfo.
    /// </summary>
    public class DhItemOpbouwInfo : DhItemOpbouw
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="DhItemOpbouwInfo"/> class.
      /// </summary>
      /// <param name="item">Het opbouw-item</param>
      /// <param name="bepalend">if set to <c>true</c> als bepalend.</param>
      /// <param name="wijzigbaar">if set to <c>true</c> als wijzigbaar.</param>
      internal DhItemOpbouwInfo(DhItemOpbouw item, bool bepalend, bool wijzigbaar)
        : base(item)
      {
        this.Bepalend = bepalend;
        this.Wijzigbaar = wijzigbaar;
      }

      /// <summary>
      /// Gets a value indicating whether this <see cref="DhItemOpbouwInfo"/> is bepalend.
      /// </summary>
      /// <value><c>true</c> als bepalend; otherwise, <c>false</c>.</value>
      public bool Bepalend { get; private set; }

      /// <summary>
      /// Gets a value indicating whether this <see cref="DhItemOpbouwInfo"/> is wijzigbaar.
      /// </summary>
      /// <value><c>true</c> als wijzigbaar; otherwise, <c>false</c>.</value>
      public bool Wijzigbaar { get; private set; }
    }

    #endregion  // STATIC hulpfuncties
  }
}
