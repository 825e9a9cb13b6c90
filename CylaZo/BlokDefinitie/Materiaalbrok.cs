/*
 * Groups a list of options, each of which may carry a material set, and offers the materials of
 * those options without duplicate names: either all of them, or only those a woning allows. The
 * setters raise a change only when the value really changes. The Opties setter and the two change
 * handlers keep every option's parent, its notifiers, its name and the dependency list in step
 * while options are added, replaced or edited. Copy builds a copy by writing fields directly and
 * wiring the handlers by hand, optionally binding typologies and camera positions to given
 * instances. MaakDefault creates a new brok with one option and a name not yet in use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using CylaZo.Dependencies;
using CylaZo.WoningInstantie;
using CylaZo.Serializatie;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace CylaZo.BlokDefinitie
{
  /// <summary>
  /// Een 'vaste' brok met opties voor de constructie van een Materiaalbrok. Dit brok representeert keuzes op het gebied van materialen (bijv. verdiepingsdak) en kleuren (bijv. bied- en opbouw).
  /// </summary>
  [DebuggerDisplay("{DebuggerDisplay,nq}")]
  public class Materiaalbrok : Gebouwbrok
  {
    /// <summary>
    /// Dependencies are recalculated only when the value actually differs, because
    /// GetPropertiesWithDependencies reads Vereist.
    /// </summary>
    public string Vereist
    {
      get
      {
        return this.mVereist;
      }
      set
      {
        string old = this.Vereist;
        this.mVereist = value;
        if (this.Vereist != old)
        {
          this.UpdateDependencies();
          this.OnPropertyChanged("Vereist");
        }
      }
    }

    /// <summary>
    /// The handler is attached only when a different dictionary instance is assigned, and the value
    /// must not be null, since the handler is attached to it.
    /// </summary>
    public ObservableDictionary<Typologie, String> AfbeeldnamenPerTypologie
    {
      get
      {
        return this.mAfbeeldnamenPerTypologie;
      }
      set
      {
        var old = this.AfbeeldnamenPerTypologie;
        this.mAfbeeldnamenPerTypologie = value;
        if (old != this.AfbeeldnamenPerTypologie)
        {
          this.mAfbeeldnamenPerTypologie.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.AfbeeldNamenPerTypologie_CollectionChanged);
          this.OnPropertyChanged("AfbeeldnamenPerTypologie");
        }
      }
    }

    /// <summary>
    /// Assigning null throws when the options are enumerated; dependencies are recalculated and
    /// Opties is raised only when a different instance is assigned.
    /// </summary>
    public ObservableCollection<MateriaalbrokOptie> Opties
    {
      get
      {
        return this.mOpties;
      }
      set
      {
        var old = this.Opties;
        this.mOpties = value;
        // Every option gets this brok as its parent, and its change notifiers are attached, even
        // when the same collection is assigned again; the old collection's notifiers are removed
        // first, so none is attached twice.
        foreach (var optie in this.Opties)
          optie.Parent = this;
        if (old != null)
        {
          old.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Opties_CollectionChanged);
          foreach (var optie in old)
            optie.PropertyChanged -= new PropertyChangedEventHandler(optie_PropertyChanged);
        }
        this.Opties.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Opties_CollectionChanged);
        this.AttachOptieNotifiers(this.Opties);
        if (old != this.Opties)
        {
          this.UpdateDependencies();
          this.OnPropertyChanged("Opties");
        }
      }
    }

    [EmitDefault]
    public WeergaveInMenu WeergaveStijl {
      get {
        return this.mWeergaveStijl;
      }
      set {
        var oudeWaarde = this.WeergaveStijl;
        this.mWeergaveStijl = value;
        if ( oudeWaarde != this.WeergaveStijl )
          this.OnPropertyChanged("WeergaveStijl");
      }
    }
    
    /// <summary>
    /// Values below 1 are clamped, so 0 or -3 become 1; no change notification is raised here.
    /// </summary>
    public int AantalKolommen {
      get {
        return this.mAantalKolommen;
      }
      set {
        this.mAantalKolommen = Math.Max(1, value);
      }
    }

    public CameraStandpunt CameraStandpunt
    {
      get
      {
        return this.mCameraStandpunt;
      }
      set
      {
        var oldValue = this.CameraStandpunt;
        this.mCameraStandpunt = value;
        if (this.CameraStandpunt != oldValue)
          this.OnPropertyChanged("CameraStandpunt");
      }
    }

    // Dit dienen dus uit alle opties samengebalde materialen, maar de eerste komt per naam maar een keer voor
    [IgnoreDataMember]
    public List<Materiaal> AlleMaterialenCached
    {
      // The list is built on first read and nothing in this class clears the field, so it keeps
      // the options as they were at that moment.
      get
      {
        if (mAlleMaterialenCached == null)
          mAlleMaterialenCached = AlleMaterialen.ToList();
        return mAlleMaterialenCached;
      }
    }
    [IgnoreDataMember]
    public IEnumerable<Materiaal> AlleMaterialen
    {
      get
      {
        // Options without a material set are skipped, and grouping by Naam keeps the first
        // material per name in option order: options A {x, y} and B {y, z} give x and y from A,
        // then z from B.
        return from optie in Opties
               where optie.MateriaalSet != null
               from materiaal in optie.MateriaalSet.Materialen
               group materiaal by materiaal.Naam into groep
               select groep.First();
      }
    }

    #region private/internal

    ObservableCollection<MateriaalbrokOptie> mOpties = new ObservableCollection<MateriaalbrokOptie>();
    int mAantalKolommen = 1;
    WeergaveInMenu mWeergaveStijl = WeergaveInMenu.Tekst;
    string mVereist;
    ObservableDictionary<Typologie, string> mAfbeeldnamenPerTypologie;
    CameraStandpunt mCameraStandpunt;
    List<Materiaal> mAlleMaterialenCached;
    #endregion

    /// <summary>
    /// Assigning through the setter rather than the field attaches the collection-changed handler
    /// to the initial dictionary.
    /// </summary>
    public Materiaalbrok() 
    {
      this.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>();
    }

    /// <summary>
    /// Geeft een enumerable terug met de materialen van deze Materiaalbrok die voldoen aan de selecties in woning.
    /// Deze methode wordt bijvoorbeeld gebruikt om de toestemmen materialen in een materialenmenu weer te geven.
    /// Voor elke optie wordt gekeken of deze toegestaat is in "woning".
    /// Deze optie gebruikt *niet* de gebruikt/uitgeschakeld-statussen van categorieën, representaties ect, omdat
    /// dit alleen van belang is voor een woning met alle data erin.
    /// Deze optie gebruikt *wel* de huidige selecties in de woning.
    /// </summary>
    /// <param name="woning">woning die gebruikt wordt om uit te vinden welke materialen toegestaan zijn</param>
    /// <param name="negeerParentToegestaan">zet op true als je wilt negeren wat de "parent" woning van "woning" toestaat, wat
    /// vrij zelden wordt gebruikt in dit project</param>
    /// <returns>enumerable met toegestane materialen, zonder dubbelingen (op naam)</returns>
    public IEnumerable<Materiaal> GeefToegestaneMaterialen(WoningInstantie.WoningInstantie woning, bool negeerParentToegestaan = false)
    {
      // Options without a material set are dropped before the woning is asked, so IsToegestaan is
      // never called for them.
      var opties = this.Opties.Where(optie => optie.MateriaalSet != null).Where(optie => woning.IsToegestaan(optie, negeerParentToegestaan));
      var materialen = from optie in opties
                       from materiaal in optie.MateriaalSet.Materialen
                       select new { optie, materiaal };
      // ToList evaluates the woning's permissions at call time instead of at each enumeration; the
      // option travels along in the pair but only the material is kept, first per name.
      return materialen.GroupBy(a => a.materiaal.Naam, a => a.materiaal).Select(g => g.First()).ToList();
    }

    public override Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null, IEnumerable<Typologie> typologieen = null, IEnumerable<MateriaalSet> materiaalSets = null, System.Collections.Generic.IEnumerable<Bouwlaag> bouwlagen = null)
    {
      // Fields are written directly to bypass the setters, so the copy raises no change
      // notifications and no dependency updates while it is being built; in return, parents and
      // handlers must be wired by hand below.
      var kopie = new Materiaalbrok();

      kopie.mNaam = this.Naam;
      kopie.mId = this.Id;
      kopie.mPersistenceId = this.PersistenceId;
      kopie.mVereist = this.Vereist;
      kopie.mOpties = new ObservableCollection<MateriaalbrokOptie>(this.Opties.Select(optie => optie.Copy(typologieen, materiaalSets)));
      foreach (var optie in kopie.mOpties)
        optie.Parent = kopie;
      kopie.mOpties.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(kopie.Opties_CollectionChanged);
      kopie.AttachOptieNotifiers(kopie.mOpties);
      // Without typologies the pairs are copied; with them, each key is replaced by the given
      // typology with the same ID, and First throws if none matches.
      if (typologieen == null)
        kopie.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(this.AfbeeldnamenPerTypologie.Select(kv => kv.Copy() /*de constructor accepteert ook bevroren kv's*/));
      else
        kopie.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(this.AfbeeldnamenPerTypologie.Select(kv => new ObservableKeyValuePair<Typologie, string>(typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));
      kopie.mAfbeeldnamenPerTypologie.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(kopie.AfbeeldNamenPerTypologie_CollectionChanged);
      // Each dependency is copied one by one, so the copy does not share dependency objects with
      // the original.
      kopie.mDependencies = new HashSet<PadDependency>(this.Dependencies.Select(dependency => dependency.Copy()));
      kopie.mWeergaveStijl = this.WeergaveStijl;
      kopie.mAantalKolommen = this.AantalKolommen;
      kopie.mUitgeschakeld = this.Uitgeschakeld;
      if (this.CameraStandpunt != null)
      {
        // With a given list, the camera position with the same name is taken, else the list's
        // first one, or null when the list is empty.
        if (cameraStandpunten == null)
          kopie.mCameraStandpunt = this.CameraStandpunt.Copy();
        else
          kopie.mCameraStandpunt = cameraStandpunten.FirstOrDefault(standpunt => standpunt.Naam == this.CameraStandpunt.Naam) ?? cameraStandpunten.FirstOrDefault();
      }

      return kopie;
    }

    /// <summary>
    /// Collects the brok's own Vereist plus, for each option, every image name as an Overig
    /// dependency and the option's Vereist.
    /// </summary>
    protected override IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies()
    {
      var result = new[]{
        new PropertyWithDependency(Vereist, DependencyType.Vereist),
      };
      IEnumerable<PropertyWithDependency> result2 = Opties != null 
        ? Opties.SelectMany(optie => 
          optie.AfbeeldingenPerTypologie.Select(kv => new PropertyWithDependency(kv.Value, DependencyType.Overig)).Concat(new PropertyWithDependency[] { new PropertyWithDependency(optie.Vereist, DependencyType.Vereist) }))
        : new PropertyWithDependency[0];

      return result.Concat(result2).ToList();
    }

    public string GeefAfbeeldnaam(WoningInstantie.WoningInstantie woning, bool gebruikFallback = true)
    {
      // With gebruikFallback the brok's Naam is passed as the fallback image name; otherwise null
      // is passed.
      return woning.GeefAfbeeldNaam(AfbeeldnamenPerTypologie, this, gebruikFallback ? this.Naam : null);
    }

    private void AfbeeldNamenPerTypologie_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      this.OnPropertyChanged("AfbeeldNamenPerTypologie");
    }

    private void Opties_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Removed or replaced options stop being tracked.
      if (e.OldItems != null && e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
      {
        foreach (var optie in e.OldItems.OfType<MateriaalbrokOptie>())
          optie.PropertyChanged -= new PropertyChangedEventHandler(optie_PropertyChanged);
      }
      // Removals and resets carry no new items, so they change no parents, only the dependencies.
      if (e.NewItems == null)
      {
        this.UpdateDependencies();
        return;
      }
      // A move keeps the same options, so parents, handlers and dependencies are left as they are.
      if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
      {
        foreach (var optie in e.NewItems.OfType<MateriaalbrokOptie>())
          optie.Parent = this;
        this.UpdateDependencies();
        this.AttachOptieNotifiers(e.NewItems.OfType<MateriaalbrokOptie>());
      }
    }

    /// <summary>
    /// Subscribes optie_PropertyChanged on each given option; callers detach old options themselves
    /// so that no option is subscribed twice.
    /// </summary>
    internal void AttachOptieNotifiers(IEnumerable<MateriaalbrokOptie> opties)
    {
      foreach (var optie in opties)
        optie.PropertyChanged += new PropertyChangedEventHandler(optie_PropertyChanged);
    }

    private void optie_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // When an option gets a new material set, it is renamed after that set.
      if (e.PropertyName == "MateriaalSet")
      {
        var optie = sender as MateriaalbrokOptie;
        if (optie.MateriaalSet != null)
        {
          var nieuweNaam = optie.MateriaalSet.Naam;
          // The option itself is part of Opties, so a clash with its own current name also counts:
          // options "Hout" and "Steen", where "Hout" gets set "Steen", make it "Steen 2", or
          // "Steen 3" if "Steen 2" exists.
          if (this.Opties.Any(otherOptie => otherOptie.Naam == nieuweNaam))
          {
            var i = 2;
            while (this.Opties.Any(otherOptie => otherOptie.Naam == nieuweNaam + " " + i))
              i++;
            nieuweNaam += " " + i;
          }
          optie.Naam = nieuweNaam;
        }
      }
      // Any property change of an option recalculates dependencies, but only changes to
      // MateriaalSet or Vereist are forwarded as a change of Opties.
      this.UpdateDependencies();
      if (new[] { "MateriaalSet", "Vereist" }.Contains(e.PropertyName))
        this.OnPropertyChanged("Opties");
    }

    public static Materiaalbrok MaakDefault(Woning woning, IEnumerable<Gebouwbrok> gebouwbrokkenInScope)
    {
      // First throws when the woning has no material sets; the initializer goes through the Opties
      // setter, which sets the option's parent and attaches the handlers.
      var brok = new Materiaalbrok()
      {
        PersistenceId = Guid.NewGuid(),
        Naam = GeefOngebruikteNaam(gebouwbrokkenInScope),
        Opties = new ObservableCollection<MateriaalbrokOptie>(new[]
        {
          new MateriaalbrokOptie { Naam = woning.MateriaalSets.First().Naam, MateriaalSet = woning.MateriaalSets.FirstOrDefault() }
        })
      };

      // Statuses are filled in after construction, once the option exists in the brok.
      ZetStatusPerTypologie(woning, brok);
      return brok;
    }

    /// <summary>
    /// For each option and typology, a standard typology gets the first status that is allowed but
    /// not the default, and any other typology gets the first status marked AlsStandaard; First
    /// throws if no such status exists.
    /// </summary>
    private static void ZetStatusPerTypologie(Woning woning, Materiaalbrok materiaalbrok)
    {
      foreach (var optie in materiaalbrok.Opties)
        foreach (var typologie in woning.Typologieen)
        {
          if (typologie.IsStandaard)
            optie.StatusPerTypologie.Add(typologie, GebouwdeelOptie.Statussen.First(status => status.IsToegestaan && !status.IsDefault));
          else
            optie.StatusPerTypologie.Add(typologie, GebouwdeelOptie.Statussen.First(status => status.AlsStandaard));
        }
    }

    /// <summary>
    /// Returns the lowest number from 1 whose name is unused: with "Materiaalselectie 1" and
    /// "Materiaalselectie 3" in scope, the result is "Materiaalselectie 2".
    /// </summary>
    private static string GeefOngebruikteNaam(IEnumerable<Gebouwbrok> gebouwbrokkenInScope)
    {
      int beschikbaar = 1;

      while (gebouwbrokkenInScope.Any(g => g.Naam == "Materiaalselectie " + beschikbaar))
        beschikbaar++;

      return string.Format("Materiaalselectie {0}", beschikbaar);
    }
  }
}
