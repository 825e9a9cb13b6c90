/*
 * Groups a list of DhDeelObject items into one row whose display name joins their string forms
 * with "|". The name is fixed when Maak runs, and it is used both for sorting through the static
 * Compare and for text filtering through VoldoetAan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhObject;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel;
using JalviRix.ViewModel.Dialogen;

namespace JalviRix.ViewModel.Dialogen
{ 
    /// <summary>
    /// Een Ebo viewmodel combineeert opeenvolgende deelobjecten in een rij.
    /// </summary>
    public class EboViewModel : VullenViewModelBase
    {
        List<DhDeelObject> DeelObjecten;
        public string Naam { get; private set; }

        /// <summary>
        /// Keeps the list it is given and builds Naam from it: parts A, B and C give "A|B|C", and
        /// an empty list gives "".
        /// </summary>
        public static EboViewModel Maak(List<DhDeelObject> deelobjecten)
        {
            EboViewModel model = new EboViewModel();
            model.DeelObjecten = deelobjecten;

            string naam = "";
            foreach (var d in model.DeelObjecten)
            {
                if (naam.Length > 0)
                {
                    naam += "|";
                }
                naam += d;
            }
            model.Naam = naam;
            return model;
        }

        internal List<DhDeelObject> GeefDeelObjecten()
        {
            // Returns a copy, so callers can add or remove items without changing this row's list
            // or its name.
            return new List<DhDeelObject>( DeelObjecten);
        }
        /// <summary>
        /// Orders two rows by name with string.CompareTo. Any other pair of objects is treated as
        /// equal (0), so mixed lists are not reordered by this comparer.
        /// </summary>
        public static int Compare(object x, object y)
        {
            if (x is EboViewModel && y is EboViewModel)
            {
                var x1 = x as EboViewModel;
                var y1 = y as EboViewModel;
                return x1.Naam.CompareTo(y1.Naam);
            }
            return 0;
        }

        /// <summary>
        /// Controlleert of filter waarde aanwezig is.
        /// </summary>
        public bool VoldoetAan(string Filter)
        {
            if (string.IsNullOrEmpty(Filter))
            {
                return true;
            }
            // A case-sensitive substring test on the joined name, so a filter can match across the
            // "|" separator.
            return Naam.Contains(Filter);
        }
    }
}
