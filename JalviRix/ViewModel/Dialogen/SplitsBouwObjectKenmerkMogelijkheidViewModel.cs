/*
 * Describes one choice in a split dialog: whether a value is left in place, copied or moved. Naam
 * turns the action into display text, with "?" for any value outside the three named ones.
 */
using DhObject;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Dialogen
{
    public class SplitsBouwObjectKenmerkMogelijkheidViewModel : VullenViewModelBase
    {
        public enum SplitsActie
        {
            LaatStaan,
            Kopieer,
            Verplaats,
        }

        public string Naam => ActieToString(Actie);

        public string ActieToString(SplitsActie actie) => actie switch
        {
            SplitsActie.LaatStaan => "Laat staan",
            SplitsActie.Verplaats => "Verplaats",
            SplitsActie.Kopieer => "Kopieer",
            _ => "?"
        };

        public SplitsActie Actie { get; private set; }

        /// <summary>
        /// The only way to set Actie, which is fixed after creation.
        /// </summary>
        internal static SplitsBouwObjectKenmerkMogelijkheidViewModel Maak(SplitsActie p)
        {
            return new SplitsBouwObjectKenmerkMogelijkheidViewModel { Actie = p };
        }
    }
}
