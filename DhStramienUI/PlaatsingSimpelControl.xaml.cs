namespace DhStramienUI
{
  using System.Windows.Controls;

  /// <summary>
  /// Control om de plaatsing van een bekistingspaneel op een onafhankelijke stramienpositie te verzorgen.
  /// </summary>
  public partial class PlaatsingSimpelControl : UserControl
  {
    #region Generated Code

    /// <summary>
    /// Constructor.
    /// </summary>
    public PlaatsingSimpelControl()
    {
      // Het viewmodel kan al gezet worden, daar er nog geen schrijfverzoek is gedaan.
      DataContext = new PlaatsingSimpelViewModel();

      // Bouw de window zelf.
      InitializeComponent();
    }

    #region Properties

    /// <summary>
    /// Beschikbaarstellen van het viewmodel.
    /// </summary>
    public PlaatsingSimpelViewModel ViewModel
    {
      // The cast with "as" gives null instead of an exception when the DataContext has been
      // replaced by an object of another type, so callers must check for null.
      get
      {
        // The DataContext is set before InitializeComponent, so bindings in the XAML resolve
        // against this view model from the start.
        return DataContext as PlaatsingSimpelViewModel;
      }
    }

    #endregion

    #endregion
  }
}
