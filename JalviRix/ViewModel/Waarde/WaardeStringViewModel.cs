/*
 * Binds a string value of a WaardeProvider for editing. The getter shows the value's text, an
 * empty string when unset, or a placeholder while the provider is not current. The setter checks
 * non-empty input against the model and reports a rejection to the user; otherwise it stores or
 * removes the value on the object-document context and then refreshes on the UI context.
 */
using System;
using LorsaLin;
using DhGeometrie;
using GalaSoft.MvvmLight.Command;
using JalviRix.ViewModel.Events;

namespace JalviRix.ViewModel.Waarde
{
    public class WaardeStringViewModel : WaardeViewModel
    {
        public override string NaarBereikString(object o)
        {
            return o.ToString();
        }

        public override object VanBereikString(string s, out bool result)
        {
            // Every string is accepted unchanged as a range value.
            result = true;
            return s;
        }

        public static WaardeStringViewModel Maak()
        {
            return new WaardeStringViewModel();
        }

        public override void UpdateUI()
        {
            RaisePropertyChanged("StringWaarde");
        }


        public string StringWaarde
        {
            get
            {
                if (Provider.IsActueel)
                {
                    object ob = Provider.GeefWaarde();
                    if (ob != null)
                        return ob.ToString();

                    return "";
                }
                else
                {
                    return "<wordt berekend>";
                }
            }
            set
            {
                // Validity is reset here and never set to false in this class.
                WaardeIsGeldig = true;

                string fout;

                // checken of String geldig is
                if ((value != null) && (value.Length > 0) && !(Provider.IsGeldigVolgensModel(value, out fout)))
                {
                    GebruikerBerichtEvent.Stuur(fout, null);
                    // Re-raising makes the bound control read the stored value again, discarding
                    // the rejected input.
                    RaisePropertyChanged("StringWaarde");
                }
                else
                {
                    // Geldig opslaan
                    Context.SubmitObjectDocument(new Action(() =>
                    {
                        // Null or empty input removes the value rather than storing an empty
                        // string.
                        if ((value == null) || (value.Length == 0))
                        {
                            Provider.VerwijderWaarde();
                        }
                        else
                        {
                            Provider.ZetWaarde(value);
                        }



                        // Queued from inside the write, so the refresh reads the stored value.
                        Context.SubmitUI(new Action(() =>
                        {
                            UpdateUI();
                        }));
                    }));
                }
            }
        }

        public override bool IsTypeWijzigbaar()
        {
            return true;
        }

        /// <summary>
        /// Does nothing and returns false, unlike the other value view models here, which return
        /// true.
        /// </summary>
        public override bool DubbelKlik(bool voorBereik)
        {
            //niks doen
            return false;
        }
    }
}
