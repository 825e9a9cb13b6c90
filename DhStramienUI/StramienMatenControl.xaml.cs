using System.Windows;
using System.Windows.Controls;

namespace DhStramienUI
{
    /// <summary>
    /// Interaction logic for StramienMatenControl.xaml
    /// </summary>
    public partial class StramienMatenControl : UserControl
    {
        public StramienMatenControl()
        {
            // The view model is set before InitializeComponent so bindings declared in the XAML
            // resolve against it immediately.
            DataContext = new StramienMatenViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// Het view model voor het weergeven van stramienmaten.
        /// </summary>
        public StramienMatenViewModel ViewModel
        {
            // Returns null if the DataContext has since been replaced by something other than a
            // StramienMatenViewModel.
            get { return DataContext as StramienMatenViewModel; }
        }
    }
}
