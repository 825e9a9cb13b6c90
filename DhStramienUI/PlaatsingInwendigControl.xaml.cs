namespace DhStramienUI
{
  using DhStramien;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Control voor het plaatsen van een bekistingspaneel op een inwendige stramienpositie.
  /// </summary>
  public partial class PlaatsingInwendigControl : UserControl
  {
    #region Statische velden

    /// <summary>
    /// De dependency property voor een DhStramienPlaatsingInwendig.
    /// </summary>
    public static readonly DependencyProperty InwendigePlaatsingProperty = DependencyProperty.Register(
      "InwendigePlaatsing", typeof(DhStramienPlaatsingInwendig), typeof(PlaatsingInwendigControl),
        new PropertyMetadata(null, new PropertyChangedCallback(InwendigePlaatsingPropertyChanged)));

    /// <summary>
    /// Statische methode waarmee een standaard DhStramienPlaatsingInwendig property wordt gezet.
    /// </summary>
    private static void InwendigePlaatsingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as PlaatsingInwendigControl).InwendigePlaatsingPropertyChanged(e.NewValue as DhStramienPlaatsingInwendig);
    }

    #endregion

    #region Generated code

    /// <summary>
    /// Kept in a field and not as DataContext, so the control's own DataContext can still be
    /// inherited or set by the parent.
    /// </summary>
    private PlaatsingInwendigViewModel mViewModel;

    /// <summary>
    /// Constructor.
    /// </summary>
    public PlaatsingInwendigControl()
    {
      // Created before InitializeComponent, so the property callback always finds a view model,
      // even for a value set during loading.
      mViewModel = new PlaatsingInwendigViewModel();

      // Bouw de window zelf.
      InitializeComponent();
    }

    #region Properties

    /// <summary>
    /// Het viewmodel.
    /// </summary>
    public PlaatsingInwendigViewModel ViewModel
    {
      get
      {
        return mViewModel;
      }
    }

    /// <summary>
    /// De te wijzigen inwendige plaatsing van een bekisting op het stramien.
    /// </summary>
    public DhStramienPlaatsingInwendig InwendigePlaatsing
    {
      get
      {
        // Returns null when no placement is set or the stored value is of another type.
        return GetValue(InwendigePlaatsingProperty) as DhStramienPlaatsingInwendig;
      }
      set
      {
        // Goes through the dependency property, so a binding or style can also set the value; the
        // callback then passes it on.
        SetValue(InwendigePlaatsingProperty, value);
      }
    }

    /// <summary>
    /// De instantie die wordt aangeroepen bij het wijzigen van de InwendigePlaatsing.
    /// </summary>
    /// <param name="_Plaatsing">De te wijzigen waarde.</param>
    private void InwendigePlaatsingPropertyChanged(DhStramienPlaatsingInwendig _Plaatsing)
    {
      // Only called from the property callback; a null value, for example when the placement is
      // cleared, is passed to the view model unchanged.
      ViewModel.Plaatsing = _Plaatsing;
    }

    #endregion

    #endregion
  }
}
