/*
 * Describes a grid column by header object, tag, width and a WPF Binding built from a property
 * path; Maak fills all four in a single call.
 */
using System.Windows.Data;

namespace JalviRix.Controls
{
    public class CustomColumn
    {
        public object Naam { get; set; }

        public static CustomColumn Maak(object naam, string columnbinding, object tag, int width)
        {
            var customcolumn = new CustomColumn { Naam = naam, Tag = tag };

            var binding = new Binding(columnbinding);
            customcolumn.Binding = binding;
            customcolumn.Width = width;

            return customcolumn;
        }

        public int Width { get; set; }
        public object Tag { get; set; }
        public BindingBase Binding { get; set; }
    }
}
