/*
 * Keeps a bindable list of stramien objects loaded from a model and tracks which one is selected,
 * so a WPF view can show, add and remove them. Loading happens in VulLijst, which runs at
 * construction against a stub model and again whenever Model is replaced. VoegToe and Verwijder
 * change the model first and then the local list, refresh bindings and call
 * StramienMagazijnGewijzigd. Changing the selection calls GekozenStramienGewijzigd.
 */
using DhStramien;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;


namespace DhStramienUI
{
  public class StramienenLijstViewModel : INotifyPropertyChanged
  {
    private IDhStramienModel mModel;
    private DhStramienObject mHuidigStramien;
    private BindingList<DhStramienObject> mStramienen;
    private Visibility mToevoegenZichtbaar = Visibility.Visible;
    private Visibility mVerwijderenZichtbaar = Visibility.Visible;
    private string mTitel = "Stramienen";

    /// <summary>
    /// Starts with a stub model, so the list is already filled before a real Model is assigned;
    /// assigning Model later reloads it.
    /// </summary>
    public StramienenLijstViewModel()
    {
      mModel = new DhStramienStub();
      mStramienen = new BindingList<DhStramienObject>();
      mHuidigStramien = null;
      VulLijst();
    }

    public string Titel
    {
      get { return mTitel; }
      set
      {
        mTitel = value;
        OnPropertyChanged("Titel");
      }
    }

    public Visibility ToevoegenZichtbaar
    {
      get { return mToevoegenZichtbaar; }
      set
      {
        mToevoegenZichtbaar = value;
        OnPropertyChanged("ToevoegenZichtbaar");
      }
    }

    public Visibility VerwijderenZichtbaar
    {
      get { return mVerwijderenZichtbaar; }
      set
      {
        mVerwijderenZichtbaar = value;
        OnPropertyChanged("VerwijderenZichtbaar");
      }
    }

    public IDhStramienModel Model { 
      get => mModel; 
      set {
        mModel = value;
        VulLijst();
       } 
    }

    public BindingList<DhStramienObject> Stramienen
    {
      get => mStramienen;
      set
      {
        mStramienen = value;
        OnPropertyChanged("Stramienen");
      }
    }

    /// <summary>
    /// The setter notifies IetsGekozen and VerwijderenMag, which both derive from the selection,
    /// and then calls the callback; it raises no change for GekozenStramien itself.
    /// </summary>
    public DhStramienObject GekozenStramien
    {
      get => mHuidigStramien;
      set
      {
        mHuidigStramien = value;
        OnPropertyChanged("IetsGekozen");
        OnPropertyChanged("VerwijderenMag");
        GekozenStramienGewijzigd?.Invoke();
      }
    }

    public bool IetsGekozen
    {
      get { return mHuidigStramien != null; }
    }

    public bool VerwijderenMag
    {
      get
      {
        if (mModel == null)
          return false;
        // This is evaluated on demand, is raised when GekozenStramien is set, and may pass a
        // null selection.
        return mModel.MagStramienVerwijderdWorden(mHuidigStramien);
      }
    }

    /// <summary>
    /// The new object is passed to the model before its WijzigStatus is set to DhNieuw; it is then
    /// appended and made the current selection.
    /// </summary>
    public void VoegToe()
    {
      DhStramienObject stramien = new DhStramienObject();
      mModel.VoegStramienToe(stramien);
      stramien.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
      mStramienen.Add(stramien);
      // The last index is the item just added, e.g. Count 3 gives index 2.
      mHuidigStramien = mStramienen[mStramienen.Count - 1];
      VerversStramienen();
      OnPropertyChanged("GekozenStramien");
      StramienMagazijnGewijzigd?.Invoke();
    }
    public void Verwijder()
    {
      // Removal needs both a selection and the model's consent; otherwise nothing changes and no
      // callback fires.
      if (mHuidigStramien != null && VerwijderenMag)
      {
        mModel.VerwijderStramien(mHuidigStramien);
        mStramienen.Remove(mHuidigStramien);
        mHuidigStramien = null;
        // After a removal the model itself is marked as changed, whereas VoegToe marks only the
        // new object.
        mModel.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
        VerversStramienen();
        OnPropertyChanged("GekozenStramien");
        StramienMagazijnGewijzigd?.Invoke();
      }
    }

    /// <summary>
    /// ResetBindings makes list-bound controls re-read every item, and the property event makes
    /// bindings re-read the Stramienen reference.
    /// </summary>
    public void VerversStramienen()
    {
      mStramienen.ResetBindings();
      OnPropertyChanged("Stramienen");
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Builds a new BindingList from the model's items, so a reference to the previous list no
    /// longer follows this view model; an empty model leaves the selection null.
    /// </summary>
    private void VulLijst()
    {
      mStramienen = new BindingList<DhStramienObject>(mModel.GeefAlleStramienen());
      mHuidigStramien = null;
      if (mStramienen.Count > 0)
      {
        mHuidigStramien = mStramienen[0];
      }
      OnPropertyChanged("Stramienen");
      OnPropertyChanged("GekozenStramien");
    }

    public delegate void GekozenStramienGewijzigdHandler();
    public GekozenStramienGewijzigdHandler GekozenStramienGewijzigd;
    public delegate void StramienMagazijnGewijzigdHandler();
    public StramienMagazijnGewijzigdHandler StramienMagazijnGewijzigd;
  }
}
