/*
 * Code-behind for a parameter grid. It forwards add and remove clicks to its ParametersViewModel,
 * keeps the model's current parameter in step with the grid selection, and blocks editing of rows
 * the model marks as not changeable.
 */
using System.Windows;
using System.Windows.Controls;

using LorsaLin;

namespace DhStramienUI
{
    /// <summary>
    /// Interaction logic for ParametersControl.xaml
    /// </summary>
    public partial class ParametersControl : UserControl
    {
        public ParametersControl()
        {
            // The view model is set before InitializeComponent so the XAML bindings find it as
            // soon as they are created.
            DataContext = new ParametersViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Returns null if DataContext is later replaced by an object of another type.
        /// </summary>
        public ParametersViewModel ViewModel => DataContext as ParametersViewModel;

        private void Toevoegen_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.VoegParameterToe();
        }

        private void Verwijderen_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.VerwijderParameter();
        }

        private void ParameterGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (ParameterGrid.SelectedItem is ParameterViewModel)
            {
                ViewModel.HuidigeParameter = ParameterGrid.SelectedItem as ParameterViewModel;
            }
            else
            {
                // Any selection that is not a parameter, including an empty one, clears the
                // current parameter.
                ViewModel.HuidigeParameter = null;
            }
        }

        private void ParameterGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            e.Cancel = false;

            ParameterViewModel huidigeParameter = e.Row.Item as ParameterViewModel;
            if (huidigeParameter != null)
            {
                // Rows whose item is not a ParameterViewModel stay editable; for the others,
                // Wijzigbaar decides.
                e.Cancel = !huidigeParameter.Wijzigbaar;
            }
        }
    }
}
