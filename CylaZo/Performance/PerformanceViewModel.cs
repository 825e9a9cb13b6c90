/*
 * Loads a house definition from a YAML file, sanitizes it and wraps it in one instance that every
 * simulator started here shares. Each simulator is started through VoegtoeSimulator, which gets
 * the static session manager lazily. All runs therefore share one manager until ZetNieuweManager
 * clears it, and the next start then builds a fresh one. Commands start one simulator with the UI
 * settings, four warm-up simulators, four with the UI settings, or a Runner that repeats rounds of
 * four warm-up simulators. Metrics per operation type fill Statistieken, and block operations
 * reported by MetriekenManager fill BlokOperaties unless they are cache log entries.
 */
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using CylaZo.Serializatie;
using CylaZo.BlokDefinitie;
using System;
using System.IO;
using System.Threading;
using CylaZo.Geometrie;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using System.Windows;
namespace CylaZo.Performance
{
  public class PerformanceViewModel : INotifyPropertyChanged
  {
    private ObservableCollection<VerzamelMetriek> m_Statistieken = new ObservableCollection<VerzamelMetriek>();
    /// <summary>
    /// Static, so every PerformanceViewModel instance shares one session manager; null means the
    /// next GeefSessieManager call creates a new one.
    /// </summary>
    private static SessieManager m_SessieManager;
    private static bool ms_RDFConnect;
    private IRunViewModel m_GeselecteerdeSimulator;
    private WoningInstantie.WoningInstantie m_WoningInstantie;
    private string m_Datapad;
    private string m_Foutmelding = "";


    public PerformanceViewModel(string definitieBestandsnaam)
    {
      string definitie = File.ReadAllText(definitieBestandsnaam);
      CylaZo.BlokDefinitie.Woning woning = CylaZo.Serializatie.DhYamlDeserializer.Deserialize<Woning>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, definitie); // de definitie is gevalideerd, dus hoeft dat hier niet meer

      // zorg dat alle vereiste objecten een naam hebben en oplosbaar zijn
      woning.Sanitize(definitieBestandsnaam, BlokDefinitie.BtwOverrides.Tarief2019, false);
      // The instance id is fixed at 1, and simulators and the report all work on this same
      // instance.
      m_WoningInstantie = new WoningInstantie.WoningInstantie(1, woning);
      m_Datapad = System.IO.Path.GetDirectoryName(definitieBestandsnaam);
      // The report folder is a "Rapport" subfolder next to the definition file, e.g.
      // defs/huis.yaml gives defs/Rapport.
      RapportDirectory = Path.Combine(Path.GetDirectoryName(definitieBestandsnaam), "Rapport");
      Patroon = 10;
      SessieMax = 50;
      Seed = 1;
      Simulatoren = new ObservableCollectionEx<IRunViewModel>();

      BlokOperaties = new ObservableCollectionEx<BlokOperatie>();
      // Every reported block operation passes through ToonBlok before it is added to the list.
      MetriekenManager.Subscribe((BlokOperatie blok, object o) => 
      {
        if (ToonBlok(blok))
          BlokOperaties.Add(blok);
      });

      // One metric per enum value, so Statistieken gets one entry per BlokOperatieType value; each
      // skips its first 40 duration samples, and only the Totaal metric computes a histogram and
      // is exposed as TotaalVerzamelMetriek.
      foreach (BlokOperatieType type in Enum.GetValues(typeof(BlokOperatieType)))
      {
        VerzamelMetriek m = MetriekenManager.GeefMetrieken(type);
        m.TijdsduurSamplesOverslaan = 40;
        this.Statistieken.Add(m);
        if (m.OperatieType == BlokOperatieType.Totaal)
        {
          TotaalVerzamelMetriek = m;
          m.BerekenHistogram = true;
        }
      }
    }

    /// <summary>
    /// Hides the three cache log types (miss, no cache, hit); every other log type is shown.
    /// </summary>
    private static bool ToonBlok(BlokOperatie blok)
    {
      bool show = true;
      switch (blok.LogType)
      {
        case LogType.CacheMiss:
        case LogType.NoCache:
        case LogType.CacheHit:
          show = false;
          break;
      }
      return show;
    }

    /// <summary>
    /// A new command is built on each get; Patroon, SessieMax and Seed are read when the command
    /// executes, not when it is created.
    /// </summary>
    public RelayCommand StartCommand { get { return new RelayCommand(() => { VoegtoeSimulator(GeefSimulatorArgsMetUIInstellingen()); }); } }

    private SimulatorRunArgs GeefSimulatorArgsMetUIInstellingen()
    {
      return new SimulatorRunArgs() { VastPatroon = Patroon, MaxSessieStappen = SessieMax, RandomSeed = Seed };
    }

    public RelayCommand VernieuwManager { get { return new RelayCommand(() => { ZetNieuweManager(); }); } }

    /// <summary>
    /// Clears the shared manager first, so the first VoegtoeSimulator call creates a new manager
    /// and the other three reuse it.
    /// </summary>
    public RelayCommand TemplateStress4WarmDraaiers 
    { 
      get 
      { 
        return new RelayCommand(() => 
        {
          this.ZetNieuweManager();
          this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true }); // start de threads
          this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true });
          this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true });
          this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true });
        }); 
      } 
    }
    public RelayCommand TemplateStress4DraaiersContinue
    {
      get
      {
        return new RelayCommand(() =>
        {
          // Runs on the Runner's background worker: each round resets the manager, starts four
          // warm-up simulators, polls every 100 ms until none is Actief or a stop is requested,
          // then counts the round.
          Runner r = new Runner(
            (runner) =>
            {
              while (!runner.WilStoppen)
              {
                this.ZetNieuweManager();
                Simulator s1 = this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true }); // start de threads
                Simulator s2 = this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true });
                Simulator s3 = this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true });
                Simulator s4 = this.VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true });
                while (!runner.WilStoppen && (s1.Actief || s2.Actief || s3.Actief || s4.Actief))
                {
                  Thread.Sleep(100);
                }
                runner.VerhoogStap(); // door naar de volgende ronde

              }
            });
          r.Start();
          // The runner is listed alongside the simulators as an IRunViewModel, after it has been
          // started.
          this.Simulatoren.Add(r);
        });
      }
    }

    /// <summary>
    /// Same as the warm-up template, but each of the four simulators uses the UI settings.
    /// </summary>
    public RelayCommand TemplateStress4Draaiers
    {
      get
      {
        return new RelayCommand(() =>
        {
          this.ZetNieuweManager();
          this.VoegtoeSimulator(this.GeefSimulatorArgsMetUIInstellingen());
          this.VoegtoeSimulator(this.GeefSimulatorArgsMetUIInstellingen());
          this.VoegtoeSimulator(this.GeefSimulatorArgsMetUIInstellingen());
          this.VoegtoeSimulator(this.GeefSimulatorArgsMetUIInstellingen());
        });
      }
    }

    public RelayCommand GCCommand { get { return new RelayCommand(() => { GC.Collect(); }); } }

    public RelayCommand RapportCommand
    {
      get
      {
        return new RelayCommand(() =>
        {
          using (WoningRapport r = new WoningRapport(this.RapportDirectory))
          {
            r.MaakRapport(m_WoningInstantie);
          }
        });
      }
    }

    public ObservableCollection<VerzamelMetriek> Statistieken
    {
      get { return m_Statistieken; }
    }

    public int SessieMax { get; set; }
    public int Patroon { get; set; }
    public int Seed { get; set; }
    /// <summary>
    /// Only drops the shared reference; already started simulators keep the manager they were
    /// given.
    /// </summary>
    private void ZetNieuweManager()
    {
        m_SessieManager = null;
    }

    /// <summary>
    /// Creates the manager on first use, or after ZetNieuweManager, from the data path and
    /// GeometrieVersimpelaar.DefaultInvalshoeken; later calls return the same object.
    /// </summary>
    private static SessieManager GeefSessieManager(string datapad)
    {
      if (PerformanceViewModel.m_SessieManager == null)
      {
        PerformanceViewModel.m_SessieManager = new SessieManager(datapad, GeometrieVersimpelaar.DefaultInvalshoeken);
        ConnectRDFLog();
      }
      return PerformanceViewModel.m_SessieManager;
    }

    private static void ConnectRDFLog()
    {
    } 

    private static void RDFModelManager_LogEvent(string info)
    {
      MetriekenManager.Stats(info);
    }

    public RelayCommand DraaiWarmCommand
    {
      get
      {
        return new RelayCommand(() => { VoegtoeSimulator(new SimulatorRunArgs() { Warmdraaien = true }); });
      }
    }

    /// <summary>
    /// Starts a simulator with the shared manager and the single house instance, lists it in
    /// Simulatoren and returns it so callers can poll Actief.
    /// </summary>
    private Simulator VoegtoeSimulator(SimulatorRunArgs args)
    {
      Simulator s = Simulator.Start(GeefSessieManager(m_Datapad), m_WoningInstantie, m_Datapad, args);
      this.Simulatoren.Add(s);
      return s;
    }
    public ObservableCollection<IRunViewModel> Simulatoren { get; set; }

    public IRunViewModel GeselecteerdeSimulator
    {
      get { return m_GeselecteerdeSimulator; }
      set
      {
        m_GeselecteerdeSimulator = value;
        OnPropertyChanged("GeselecteerdeSimulator");
      }
    }

    public ObservableCollection<BlokOperatie> BlokOperaties { get; private set; }

    public string Foutmelding
    {
      get { return m_Foutmelding; }
      set
      {
        m_Foutmelding = value;
        OnPropertyChanged("Foutmelding");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public VerzamelMetriek TotaalVerzamelMetriek { get; set; }

    public string RapportDirectory { get; set; }
  }
}
