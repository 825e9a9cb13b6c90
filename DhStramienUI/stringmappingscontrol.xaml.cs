/*
 * Code-behind for a grid of string mappings. It forwards add and remove clicks to its
 * StringMappingsViewModel, tracks the selected mapping, and raises CellChanged when a cell edit is
 * committed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using LorsaLin;

namespace DhStramienUI
{
    /// <summary>
    /// Interaction logic for StringMappingsControl
    /// </summary>
    public partial class StringMappingsControl : UserControl
    {
        /// <summary>
        /// Raised only for committed cell edits. Adding or removing mappings through the buttons
        /// does not raise it.
        /// </summary>
        public event EventHandler CellChanged;

        public StringMappingsControl()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model.
            DataContext = new StringMappingsViewModel();
            InitializeComponent();
        }

        public StringMappingsViewModel ViewModel => DataContext as StringMappingsViewModel;

        private void Toevoegen_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.VoegStringMappingToe();
        }

        private void Verwijderen_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.VerwijderStringMapping();
        }

        private void StringMappingGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if(StringMappingGrid.SelectedItem is StringMappingViewModel)
            {
                ViewModel.HuidigeMapping = StringMappingGrid.SelectedItem as StringMappingViewModel;
            }    
            else
            {
                // Clears the current mapping when nothing is selected or the selected row is not a
                // mapping.
                ViewModel.HuidigeMapping = null;
            }
        }

        private void StringMappingGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Cancelled edits are ignored. This runs while the edit is ending, so a listener that
            // reads the bound mapping may still see the value from before the edit.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                OnCellChanged();
            }
        }

        private void OnCellChanged()
        {
            // The new EventArgs carries no detail, so listeners learn only that some cell changed.
            CellChanged?.Invoke(this, new EventArgs());
        }
    }
}
