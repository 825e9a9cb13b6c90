using DhStramien;
using System.Windows;
using System.Windows.Controls;

namespace DhStramienUI
{
  /// <summary>
  /// Control voor het tonen van de lijst van stramienen.
  /// </summary>
  public partial class StramienenLijstControl : UserControl
  {
    /// <summary>
    /// Verwerker van het gebeuren om naar het window te gaan waarmee een stramien kan worden gewijzigd.
    /// </summary>
    /// <param name="Model">Het stramienmodel waarop de wijziging wordt doorgevoerd.</param>
    /// <param name="Stramien">Het stramien dat moet worden gewijzigd.</param>
    public delegate void NaarStramienWindowHandler(IDhStramienModel Model, DhStramienObject Stramien);
    /// <summary>
    /// Public field and not an event, so any caller may overwrite or clear it; when null, editing
    /// does nothing.
    /// </summary>
    public NaarStramienWindowHandler NaarStramienWindow;

    #region Generated code

    /// <summary>
    /// Constructor.
    /// </summary>
    public StramienenLijstControl()
    {
      // Set before InitializeComponent, so the XAML bindings resolve against this view model.
      DataContext = new StramienenLijstViewModel();

      // Bouw de window zelf.
      InitializeComponent();
    }

    /// <summary>
    /// Beschikbaarstellen van het viewmodel.
    /// </summary>
    public StramienenLijstViewModel ViewModel
    {
      get
      {
        return DataContext as StramienenLijstViewModel;
      }
    }

    #region Event handling

    /// <summary>
    /// Verwerkt het klikken op de toevoegen knop.
    /// </summary>
    private void Toevoegen_Click(object sender, RoutedEventArgs e)
    {
      // Adding first makes the new line the chosen one, after which it opens at once in the edit
      // window.
      ViewModel.VoegToe();
      Wijzigen_Click(sender, e);
    }

    /// <summary>
    /// Verwerkt het dubbelklikken op een lijstitem.
    /// </summary>
    private void OnItemDoubleClick(object sender, RoutedEventArgs e)
    {
      Wijzigen_Click(sender, e);
    }

    /// <summary>
    /// Verwerkt het klikken op de verwijder knop.
    /// </summary>
    private void Verwijderen_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.Verwijder();
    }

    /// <summary>
    /// Verwerkt het klikken op de wijzigen knop.
    /// </summary>
    private void Wijzigen_Click(object sender, RoutedEventArgs e)
    {
      // The list is always refreshed after the call, so changes made by the handler show up; this
      // assumes the handler returns only after the edit is finished.
      NaarStramienWindow?.Invoke(ViewModel.Model, ViewModel.GekozenStramien);
      ViewModel.VerversStramienen();
    }

    #endregion

    #endregion
  }
}
