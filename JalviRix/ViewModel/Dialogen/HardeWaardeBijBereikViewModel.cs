/*
 * Dialog view model for choosing how a hard value alongside ranges is handled; the choice is bound
 * as a string and converted to the enum when OK is pressed.
 */
using System;

namespace JalviRix.ViewModel.Dialogen
{
    public class HardeWaardeBijBereikViewModel : DialoogViewModel
    {
        public enum HardeWaardeBijBereikOplossing
        {
            Annuleren
            , VerwijderBereiken
            , VulAlsDefault
        }



        public String OplossingType { get; set; }

        public HardeWaardeBijBereikOplossing Oplossing { get; private set; }

        public static HardeWaardeBijBereikViewModel Maak()
        {
            return new HardeWaardeBijBereikViewModel()
            {
                OplossingType = HardeWaardeBijBereikOplossing.VerwijderBereiken.ToString()
            };
        }

        protected override bool OnOkCommand()
        {
            // Enum.Parse requires OplossingType to spell a member name exactly, matched
            // case-sensitively.
            Oplossing = (HardeWaardeBijBereikOplossing) (Enum.Parse(typeof (HardeWaardeBijBereikOplossing), OplossingType));
            return true;
        }
    }
}
