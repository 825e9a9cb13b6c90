/*
 * Contract for objects that supply a list of menu options.
 */
using JalviRix.ObjectenLaag;
using System.Collections.Generic;

namespace JalviRix.ViewModel.Gedeeld
{
    public interface IMenuProvider
    {
        IEnumerable<MenuItem> MenuOpties { get; }
    }
}
