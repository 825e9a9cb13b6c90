/*
 * Runs a caller-supplied action on a BackgroundWorker and presents it as an IRunViewModel. The
 * action receives the Runner itself, checks WilStoppen to honour a cancel from StopCommand and
 * calls VerhoogStap to count rounds. Actief mirrors the worker's busy state, and a change
 * notification for it is raised when the work completes.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
namespace CylaZo.Performance
{
  public class Runner : IRunViewModel, INotifyPropertyChanged
  {
    private int m_Stappen;
    private Action<Runner> m_Action;
    private BackgroundWorker m_Worker = new BackgroundWorker();

    public Runner(Action<Runner> action)
    {
      m_Action = action;
      // Replaces the worker made by the field initializer before any handlers are attached, so
      // only this one is used.
      m_Worker = new BackgroundWorker();
      m_Worker.WorkerSupportsCancellation = true;
      m_Worker.DoWork += new DoWorkEventHandler(m_Worker_DoWork);
      m_Worker.RunWorkerCompleted += (s, e) => this.OnPropertyChanged("Actief");
    }

    void m_Worker_DoWork(object sender, DoWorkEventArgs e)
    {
      m_Action(this);
    }

    public void VerhoogStap()
    {
      this.m_Stappen += 1;
      this.OnPropertyChanged("TotaalStappen");
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = this.PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public int TotaalStappen
    {
      get { return this.m_Stappen; }
    }

    public bool Actief
    {
      get { return m_Worker.IsBusy; }
    }

    public bool WilStoppen
    {
      get { return m_Worker.CancellationPending; }
    }

    /// <summary>
    /// CancelAsync only sets CancellationPending; the action stops only when it next checks
    /// WilStoppen.
    /// </summary>
    public RelayCommand StopCommand
    {
      get
      {
        return new RelayCommand(() =>
        {
          m_Worker.CancelAsync();
        });
      }
    }

    public string Naam
    {
      get { return "Runner"; }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    internal void Start()
    {
      this.m_Worker.RunWorkerAsync();
    }
  }
}
