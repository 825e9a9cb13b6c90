namespace DhStramienUI
{
  using System.Windows.Controls;

  /// <summary>
  /// Control om een onafhankelijke stramienpositie te verzorgen.
  /// </summary>
  public partial class PlaatsingOnafhankelijkControl : UserControl
  {
    #region Generated Code

    /// <summary>
    /// Constructor.
    /// </summary>
    public PlaatsingOnafhankelijkControl()
    {
      // Het viewmodel kan al gezet worden, daar er nog geen schrijfverzoek is gedaan.
      DataContext = new PlaatsingOnafhankelijkViewModel();

      // Bouw de window zelf.
      InitializeComponent();
    }

    #region Properties

    /// <summary>
    /// Beschikbaarstellen van het viewmodel.
    /// </summary>
    public PlaatsingOnafhankelijkViewModel ViewModel
    {
      // Gives null once the DataContext holds anything other than this view model.
      get
      {
        // The view model is set before InitializeComponent, so XAML bindings see it at once.
        return DataContext as PlaatsingOnafhankelijkViewModel;
      }
    }

    #endregion

    #endregion
  }
}
