using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DhObject;
using LorsaLin;
using DhBerichtenService;
using DhGebouwModel;

namespace CYMELIA
{
  /// <summary>
  /// Controller voor de resultaten.
  /// </summary>
  public class ResultaatController
  {
    #region velden

    static private bool             mIsGeinitialiseerd = false;
    public   static readonly ReadOnlyCollection<eItemClassificatieType> cAlleDisciplines = DhItemClassificatie.DisciplineValues;
             static private DhItemClassificatie                         mActieveClassificatie = new DhItemClassificatie();

             protected DhInstantie    mInstantie;
             protected ZoekuitkomstInfo  mZoekInfo = null;
             protected bool              mIsCADVervangenBezig = false;
             protected bool              mIsNLSfBEigVoorgedefinieerd = false;
             private   eItemClassificatieType? mOpenDiscipline= null;
             private   OpbouwboomController    mOpbouwboomCntrllr;

    #endregion velden
    #region eigenschappen

    /// <summary>
    /// De actieve classificatie in de applicatie, deze bepaalt met welke disciplines
    /// er wordt gewerkt in de applicatie.
    /// </summary>
    static public DhItemClassificatie ActieveClassificatie
    {
      get { return mActieveClassificatie; }
      set
      {
        // The event fires only when the new classification is not equal to the current one.
        // Because the field is static, it is shared by all controllers.
        if (!mActieveClassificatie.Equals(value))
        {
          mActieveClassificatie = value;
          OnActieveClassificatieVeranderd();
        }
      }
    }
    /// <summary>
    /// Het model dat wordt getoond. Kan ook het selectiemodel zijn als er geen instantie bekend is.
    /// </summary>
    public DhModel Model
    {
      // Without an instance, the search model is shown instead.
      get { return ((mInstantie == null) ? Zoektocht.Model : mInstantie.Model); }
    }
    /// <summary>
    /// Houdt bij of het GebouwModel actief is of niet
    /// </summary>
    public bool GebouwModelActief { get; set; }
    /// <summary>
    /// De actieve instantie in de applicatie.
    /// </summary>
    public DhInstantie Instantie
    {
      get { return mInstantie; }
      // Order matters: Begin fires before anything changes, InstantieVeranderd fires once the new
      // instance and its derived values are in place, and Eind fires only after any old instance
      // has been removed. There is no equality check, so assigning the current instance runs the
      // full sequence again.
      protected set
      {
        // Pre
        OnInstantieVeranderdBegin();

        DhInstantie instantieOud = mInstantie;
        if (value != null)
        {
          string instantieNaam = "";
          // A failing Naam getter must not stop the change, so the stack trace entry then gets an
          // empty name.
          try { instantieNaam = value.Naam; } catch {}
          DhStackTrace.Push(DhStackTrace.LogFilter.Methoden, "Instantie", instantieNaam);
        }

        // Werk bij
        mInstantie = value;
        GeefWaardenDoor(mInstantie);
        BepaalInstantieafgeleiden();

        // Post
        OnInstantieVeranderd();

        // Evt. oude instantie uit het projectmodel verwijderen
        if (instantieOud != null && instantieOud != value && instantieOud.Model != null)
        {
          // The old instance is removed only when it differs from the new one and still has a
          // model. Removal is unconditional for the search model; for other models it depends on
          // WisOudeProjectInstanties.
          if (WisOudeProjectInstanties ||
              instantieOud.Model.ObjectId == Zoektocht.Model.ObjectId)
          {
            DhInstantiesModel instMod = DhInstantiesModel.GeefInstantiesModel( instantieOud );
            InstantieManager.WisInstantie(instantieOud.ObjectId, instMod);
          }
        }

        OnInstantieVeranderdEind();

        // Push and Pop are both tied to a non-null value, so they always pair up.
        if (value != null)
          DhStackTrace.Pop(null);
      }
    }
    /// <summary>
    /// De actieve zoekinfo in de applicatie, deze bepaalt de zoekopdracht en wat er 
    /// op het scherm wordt weergegeven.
    /// </summary>
    public ZoekuitkomstInfo ZoekInfo
    {
      get { return mZoekInfo; }
    }
    /// <summary>
    /// Geeft aan of er een vervanging van CAD-componenten bezig is.
    /// </summary>
    public bool IsCADVervangenBezig
    {
      get { return mIsCADVervangenBezig; }
      set { mIsCADVervangenBezig = value; }
    }
    /// <summary>
    /// Vraag op of de actieve instantie een waarde heeft voor het item "NL-SfB tabel 1".
    /// </summary>
    public bool IsNLSfBEigVoorgedefinieerd
    {
      get { return mIsNLSfBEigVoorgedefinieerd; }
    }
    /// <summary>
    /// De lijst met actieve disciplines zoals die momenteel in de applicatie wordt gebruikt.
    /// </summary>
    public ReadOnlyCollection<eItemClassificatieType> ActieveDisciplines
    {
      get
      {
        // A new list is built on each call, in the order of cAlleDisciplines, so callers get a
        // snapshot.
        List<eItemClassificatieType> lActieveDisciplines = new List<eItemClassificatieType>();
        foreach ( eItemClassificatieType discipline in cAlleDisciplines )
        {
          if (mActieveClassificatie[discipline])
            lActieveDisciplines.Add( discipline );
        }
        return (lActieveDisciplines.AsReadOnly());
      }
    }
    /// <summary>
    /// De discipline waarvoor momenteel de eigenschappen worden weergegeven.
    /// </summary>
    public eItemClassificatieType? OpenDiscipline
    {
      get { return mOpenDiscipline; }
      set
      {
        eItemClassificatieType? silentValue = mOpenDiscipline;
        if (silentValue != value)
        {
          // A value that is not a known discipline is stored as null. The event still fires
          // whenever the requested value differs from the old one, even when the stored value ends
          // up unchanged at null.
          if ((value == null) || (!cAlleDisciplines.Contains((eItemClassificatieType) value)))
            mOpenDiscipline = null;
          else
            mOpenDiscipline = value;
          OnOpenDisciplineVeranderd();
        }
      }
    }
    /// <summary>
    /// De actieve opbouwboom controller.
    /// </summary>
    public OpbouwboomController OpbouwboomCntrllr
    {
      get { return mOpbouwboomCntrllr; }
    }
    /// <summary>
    /// Naam van het huidige 2DModel zoals getoond in het opbouwboom
    /// </summary>
    public string Huidige2DModelNaam { get; set; }
    /// <summary>
    /// Geeft aan of een oude instantie altijd uit het projectmodel gewist moet worden.
    /// </summary>
    public bool WisOudeProjectInstanties { get; set; }
    #endregion eigenschappen
    #region events

    /// <summary>
    /// Event voor als de instantie verandert.<br/>
    /// Begin: voor de verandering van de instantie.
    /// </summary>
    public event System.EventHandler InstantieVeranderdBegin;
    /// <summary>
    /// Event voor als de instantie verandert.
    /// </summary>
    public event System.EventHandler InstantieVeranderd;
    /// <summary>
    /// Event voor als de instantie verandert.<br/>
    /// Eind: na de verandering van de instantie.
    /// </summary>
    public event System.EventHandler InstantieVeranderdEind;
    /// <summary>
    /// Event voor als een item van de actieve instantie verandert.
    /// </summary>
    public delegate void InstantieItemVeranderdDelegate(DhItem item);
    public event InstantieItemVeranderdDelegate InstantieItemVeranderd;
    /// <summary>
    /// Event voor als de actieve classificatie verandert.
    /// </summary>
    static public event EventHandler ActieveClassificatieVeranderd;
    /// <summary>
    /// Event voor als de open discipline verandert.
    /// </summary>
    public event EventHandler OpenDisciplineVeranderd;
    /// <summary>
    /// Event voor als het actieve projectmagazijn verandert.
    /// </summary>
    public event EventHandler ActiefPakketVeranderd;

    /// <summary>
    /// Vraagt of er bezwaar is tegen het plaatsen van de instantie.
    /// </summary>
    public delegate bool BezwaarGevraagdDelegate(out string Melding);
    public event BezwaarGevraagdDelegate PlaatsenBezwaarGevraagd;
    /// <summary>
    /// Geeft de eigenschapitems van een discipline.
    /// </summary>
    public delegate List<DhItemEigenschap> GeefEigItemsDelegate(eItemClassificatieType Discipline, bool AlleenBepalende);
    /// <summary>
    /// Event voor als er gevraagd wordt een eigenschap te selecteren.
    /// </summary>
    public event ZoekController.SelecteerEigGevraagdDelegate SelecteerEigGevraagd;
    /// <summary>
    /// Event voor als er een GO is geplaatst in het DBB
    /// </summary>
    public delegate void InstantieGeplaatstDelegate(ePostAdres PlaatsingPakket, DhInstantie Instantie, ZoekuitkomstInfo ZoekInfo);
    public event InstantieGeplaatstDelegate InstantieGeplaatst;
    /// <summary>
    /// Event voor als de gebruiker de opdracht heeft gegeven het doelobject via eigenschappen te selecteren.
    /// </summary>
    public event ZoekController.SelecteerDONaamGevraagdDelegate SelecteerDOGevraagd;
    /// <summary>
    /// Event voor als de gebruiker de lijst met aanwezige licenties opnieuw wil opvragen
    /// </summary>
    public delegate void VerzoekOmLicentiesOptehalenDelegate();
    public event VerzoekOmLicentiesOptehalenDelegate StartVerzoekOmLicentiesOptehalen;

    #endregion events
    #region methoden

    public ResultaatController()
    {
      mOpbouwboomCntrllr = new OpbouwboomController();

      GebouwModelActief = false;
    }

    static public void Initieer()
    {
      if (mIsGeinitialiseerd)
        return;
      try
      {
        OpbouwboomController.Initieer();
        // The flag is set only after a successful start, so a failed Initieer can be called again.
        mIsGeinitialiseerd = true;
      }
      catch (Exception e)
      {
        throw new CYMELIAException("Resultaatcontroller kon niet geïnitieerd worden.", e);
      }
    }

    static public void Sluit()
    {
      if (!mIsGeinitialiseerd)
        return;
      try
      {
        OpbouwboomController.Sluit();
      }
      catch (Exception e)
      {
        throw new CYMELIAException("Resultaatcontroller kon niet afgesloten worden.", e);
      }
      finally
      {
        // The flag is cleared even when closing fails, so a later Initieer will run again.
        mIsGeinitialiseerd = false;
      }
    }

    /// <summary>
    /// Vraag op of de twee instanties equivalent zijn;
    /// d.w.z. of ze dezelfde bron hebben en de deelobjecten van InstB ook in InstA voorkomen.
    /// </summary>
    static public bool Equivalent(DhInstantie InstA, DhInstantie InstB)
    {
      // Two nulls are equivalent, and one null is not. Otherwise this only checks that B's
      // sub-objects are a subset of A's, so Equivalent(A, B) can be true while Equivalent(B, A) is
      // false.
      if (InstA == null || InstB == null)
        return InstA == null && InstB == null;
      else if (InstA.BronVerwijzing != InstB.BronVerwijzing)
        return false;
      // Controleer de ObjectId's van de deelobjecten
      List<Guid> deelObjectIDs = new List<Guid>();
      DhDbObjectenLijst deelObjecten = InstA.GeefDeelObjecten();
      for (int i = 0; i < deelObjecten.Count; ++i)
        deelObjectIDs.Add( deelObjecten[i].ObjectId );
      deelObjecten = InstB.GeefDeelObjecten();
      for (int i = 0; i < deelObjecten.Count; ++i)
        if (!deelObjectIDs.Contains(deelObjecten[i].ObjectId))
          return false;
      return true;
    }

    static private void OnActieveClassificatieVeranderd()
    {
      // The event is static, so the sender is always null.
      if (ActieveClassificatieVeranderd != null)
        ActieveClassificatieVeranderd(null, new EventArgs());
    }

    static public void InvokeClassificatieVeranderd()
    {
      OnActieveClassificatieVeranderd();
    }

    /// <summary>
    /// Het resultaat, de instantie en zijn weergave, zetten.
    /// </summary>
    /// <param name="Instantie">De instantie.</param>
    /// <param name="ZoekInfo">De bijbehorende zoekinfo.</param>
    public void Set(DhInstantie Instantie, ZoekuitkomstInfo ZoekInfo)
    {
      // A null instance clears the search info as well, so the given ZoekInfo is ignored.
      if (Instantie != null)
      {
        mZoekInfo = ZoekInfo;
        // Let op: ook als de ingestelde resultaatinstantie al de actieve is!
        this.Instantie = Instantie;
      }
      else
        Clear();
    }

    /// <summary>
    /// Het resultaat, de instantie en zijn weergave, opruimen.
    /// </summary>
    public void Clear()
    {
      mZoekInfo = null;
      Instantie = null;
    }

    /// <summary>
    /// Bepaalt welke afgeleide waarden de mInstantie moet hebben.
    /// </summary>
    private void BepaalInstantieafgeleiden()
    {
      // Reset first so that a null instance, or a missing or empty item, leaves this false.
      mIsNLSfBEigVoorgedefinieerd = false;
      if (mInstantie != null)
      {
        DhItem item = mInstantie.Items["NL-SfB tabel 1"];
        if ((item != null) && (item.Waarde != null))
          mIsNLSfBEigVoorgedefinieerd = true;
      }
    }

    /// <summary>
    /// Loopt de opbouwitems van de instantie en de onderliggende instanties recursief door.
    /// </summary>
    /// <param name="instantie">De instantie.</param>
    private void GeefWaardenDoor( DhInstantie instantie )
    {
      if ( instantie == null )
        return;

      foreach (DhItem item in instantie.Items)
      {
        if (item is DhItemOpbouw)
        {
          DhRelatie relatie = (item as DhItemOpbouw).Relatie;
          if ( relatie is DhRelatie )
          {
            for (int relIdx = 0; relIdx < relatie.Count; ++relIdx)
            {
              Guid instID = relatie[relIdx];
              if (instantie.Model != null)
              {
                DhInstantie relInstantie = instantie.Model[instID] as DhInstantie;
                if ( relInstantie != null )
                  GeefWaardenDoor( relInstantie );
              }
            }
          }
        }
      }
    }

    // Methods raising the event
    private void OnInstantieVeranderdBegin()
    {
      // As with the other instance events, the sender is null rather than this controller.
      if (InstantieVeranderdBegin != null)
        InstantieVeranderdBegin(null, new EventArgs());
    }

    private void OnInstantieVeranderd()
    {
      if (InstantieVeranderd != null)
        InstantieVeranderd(null, new EventArgs());
    }

    private void OnInstantieVeranderdEind()
    {
      if (InstantieVeranderdEind != null)
        InstantieVeranderdEind(null, new EventArgs());
    }

    /// <summary>
    /// Deze functie bundelt die taken die ook worden gedaan bij een instantieverandering,
    /// maar ze geeft ook door naar alle InstantieItemOpbouwen om bij te werken.
    /// </summary>
    public void InvokeInstantieUpdate()
    {
      // Only InstantieVeranderd fires here. Begin and Eind are not raised, and no old instance is
      // removed.
      GeefWaardenDoor( mInstantie );
      OnInstantieVeranderd();
    }

    /// <summary>
    /// Het event voor als een item van de actieve instantie verandert.
    /// </summary>
    /// <param name="item">Het veranderde item.</param>
    public void InvokeInstantieItemVeranderd( DhItem item )
    {
      if ( InstantieItemVeranderd != null )
        InstantieItemVeranderd.Invoke( item );
    }

    private void OnOpenDisciplineVeranderd()
    {
      if (OpenDisciplineVeranderd != null)
        OpenDisciplineVeranderd(null, new EventArgs());
    }

    private void OnActiefPakketVeranderd()
    {
      if (ActiefPakketVeranderd != null)
        ActiefPakketVeranderd(null, new EventArgs());
    }

    public void InvokeActiefPakketUpdate()
    {
      OnActiefPakketVeranderd();
    }

    private void OnInstantieGeplaatst( ePostAdres PlaatsingPakket, DhInstantie Instantie, ZoekuitkomstInfo ZoekInfo )
    {
      if ( InstantieGeplaatst != null )
        InstantieGeplaatst( PlaatsingPakket, Instantie, ZoekInfo );
    }

    /// <summary>
    /// Meldt dat een instantie is geplaatst.
    /// </summary>
    public void InvokeInstantieGeplaatst( ePostAdres PlaatsingPakket, DhInstantie Instantie, ZoekuitkomstInfo ZoekInfo )
    {
      OnInstantieGeplaatst( PlaatsingPakket, Instantie, ZoekInfo );
    }

    /// <summary>
    /// Het event om het plaatsen van de instantie te bezwaren.
    /// </summary>
    /// <param name="Melding">De melding van het eerste bezwaar.</param>
    /// <returns>True als er bezwaar is.</returns>
    public bool IsPlaatsenBezwaarlijk( out string Melding )
    {
      // With no handlers, the result is false and Melding stays empty.
      Melding = string.Empty;
      
      if (PlaatsenBezwaarGevraagd != null)
      {
        // Each handler is called on its own because invoking the multicast delegate directly would
        // return only the last handler's result. The first objection stops the loop and its
        // message is left in Melding.
        foreach( Delegate d in PlaatsenBezwaarGevraagd.GetInvocationList() )
        {
          if ((d as BezwaarGevraagdDelegate)(out Melding))
            return true;
        }
      }

      return false;
    }
    /// <summary>
    /// Het event om eigenschappen te selecteren.
    /// </summary>
    private void OnSelecteerEigGevraagd(EigInfo SelectieEig, DhBereikRegel Bereikcriterium, int Index, bool UndoRedo)
    {
      if (SelecteerEigGevraagd != null)
        SelecteerEigGevraagd(SelectieEig, Bereikcriterium, Index, UndoRedo);
    }
    /// <summary>
    /// Zoekt naar objecten die geschikt zijn om te selecteren
    /// </summary>
    /// <param name="EigID">Het id van de eigenschap.</param>
    /// <param name="Waarde">De waarde van de eigenschap.</param>
    public void SelecteerEig( Guid EigID, object Waarde)
    {
      // Unknown property ids are ignored without raising any event.
      EigInfo selectieEig = EigInfo.EigBijEigID[ EigID ] as EigInfo;
      if ( selectieEig == null )
        return;
      
      DhBereikRegel bereik;
      // Without a value, the range is an interval with no bounds set.
      if (Waarde == null)
        bereik = new DhBereikInterval();
      else
      {
        // The value's type must match the property's value type, otherwise this throws before any
        // event fires.
        if ( selectieEig.Waardetype != DhWaarde.WaardeToType(Waarde) )
          throw new CYMELIAArgumentException("Ongeldige waarde voor het waardetype.");
      
        // Numbers only set an inclusive lower bound. For example, 5 selects everything from 5
        // upward. Any other type selects exactly that one value.
        if (Waarde is Int32 || Waarde is double)
          bereik = new DhBereikInterval() { Minimum = Waarde, InclusiefMinimum = true };
        else
          bereik = new DhBereikLijst() { Waarden = { Waarde } };
      }
      
      // An index of -1 and UndoRedo false mark a fresh selection request.
      OnSelecteerEigGevraagd(selectieEig, bereik, -1, false);
    }

    /// <summary>
    /// Zoekt naar objecten die geschikt zijn om te selecteren
    /// </summary>
    /// <param name="EigID">Het id van de eigenschap.</param>
    public void SelecteerEig(Guid EigID)
    {
      EigInfo selectieEig = EigInfo.EigBijEigID[EigID] as EigInfo;
      if (selectieEig == null)
        return;
      
      // A null range means no value criterion is passed along with the property.
      OnSelecteerEigGevraagd(selectieEig, null, -1, false);
    }

    /// <summary>
    /// Het event om een DO van deze naam te selecteren.
    /// </summary>
    /// <param name="doNaam">De naam van het DO.</param>
    public void SelecteerDONaam(string doNaam)
    {
      if ( SelecteerDOGevraagd != null )
        SelecteerDOGevraagd(doNaam);
    }

    /// <summary>
    /// Het event om de licenties in het dbb opnieuw op te vragen en de knoppen bij te werken.
    /// </summary>
    public void LicentiesOpvragen()
    {
      if( StartVerzoekOmLicentiesOptehalen != null )
        StartVerzoekOmLicentiesOptehalen();
    }

    /// <summary>
    /// Plaats de instantie in het projectmagazijn.
    /// </summary>
    /// <param name="Wuid">Het wuid van de plaatsing.</param>
    public void PlaatsInProjectMagazijn(byte[] Wuid)
    {
      // The user is only asked to open a project store when stores are enabled. Placement is
      // skipped if none is open afterwards, for example when the user declines.
      if (!DhProjectMagazijnManager.IsGeopend && DhProjectMagazijnManager.ProjectMagazijnenEnabled)
        DhProjectMagazijnManager.VraagOmProjectMagazijn();

      if (DhProjectMagazijnManager.IsGeopend)
      {
        // mInstantie and its model must not be null here.
        DhProjectMagazijnManager.PlaatsInstantie(
          mInstantie.Model.InstantiesModel as DhInstantiesModel,
          mInstantie.ObjectId,
          Wuid);
      }
    }

    #endregion methoden
  }
}
