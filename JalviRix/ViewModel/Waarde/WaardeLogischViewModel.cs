/*
 * Presents a boolean value of a WaardeProvider as on/off. Reads go through WaardeLogisch, which
 * marks the value as requested and yields null when the provider is not current or holds nothing;
 * WaardeTekst and ToString derive their text from it. Toggle, reached from the menu, a double
 * click or the mouse command, writes the inverted value, or true when unset, on the
 * object-document context. UpdateUI only raises notifications for both read properties.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using LorsaLin;
using System.Windows.Input;
using JalviRix.ViewModel.Items.WaardeProvider;

namespace JalviRix.ViewModel.Waarde
{
    class WaardeLogischViewModel : WaardeViewModel
    {
        public static WaardeLogischViewModel Maak()
        {
            return new WaardeLogischViewModel();
        }

        public override List<JalviRix.ViewModel.Gedeeld.MenuItem> MijnMenuOpties()
        {
            var lijst = new List<JalviRix.ViewModel.Gedeeld.MenuItem>();
            lijst.Add(new JalviRix.ViewModel.Gedeeld.MenuItem("Aan/uit zetten") { Command = WijzigCommand });
            return lijst;
        }

        public RelayCommand WijzigCommand
        {
            get
            {
                return new RelayCommand(
                    () => Toggle());
            }
        }
        public override string NaarBereikString(object o)
        {
            // Calls ToString on the argument, so a null value throws.
            return o.ToString();
        }

        public override object VanBereikString(string s, out bool result)
        {
            // Text is converted only when DhWaarde.Check accepts it for DhBool; otherwise result
            // is false and null is returned.
            if (DhWaarde.Check(eItemWaardeType.DhBool, s).Resultaat)
            {
                result = true;
                return LorsaLin.DhWaarde.WaardeFromString(eItemWaardeType.DhBool, s);
            }

            result = false;
            return null;
        }

        private void Toggle()
        {
            if (WaardeLogisch != null)
            {
                // Unset becomes true, true becomes false and false becomes true.
                ZetLogisch(WaardeLogisch.Value ? false : true);
            }
            else
            {
                ZetLogisch(true);
            }
        }

        private void ZetLogisch(Boolean b)
        {
            // Only the write is queued; no UI refresh is queued here.
            Context.SubmitObjectDocument(new Action(() =>
                {
                    object ob = b;
                    Provider.ZetWaarde(ob);
                }));
        }

        public Boolean? WaardeLogisch
        {
            // Assignments are discarded; the value changes only through Toggle.
            set
            {
            }
            get
            {
                // Marks the value as shown before the currency check, so even a read of a
                // non-current provider counts.
                WaardeOpgevraagd();
                if (Provider.IsActueel)
                {
                    object b = Provider.GeefWaarde();
                    if (b != null)
                    {
                        // A non-null provider value is cast to Boolean, so it must be a boolean.
                        if ((Boolean)b)
                            return true;
                        else
                            return false;
                    }
                }
                return null;
            }
        }

        public string WaardeTekst
        {
            get 
            {
                Boolean? b = WaardeLogisch;
                if (b != null)
                {
                    if ((Boolean)b == true)
                        return "Aan";
                    else
                        return "Uit";
                }
                return "";
            }
        }

        public override void UpdateUI()
        {
            RaisePropertyChanged("WaardeLogisch");
            RaisePropertyChanged("WaardeTekst");
        }

        public RelayCommand<MouseEventArgs> DoubleClickCommand
        {
            get
            {
                return new RelayCommand<MouseEventArgs>((MouseEventArgs e) =>
                    {
                        // Mouse handling applies only to a KnijpfilterPlusWaardeProvider: any
                        // middle-button press toggles, a left press toggles only on a second
                        // click.
                        if (IsKnijpfilterProvider())
                        {
                            MouseButtonEventArgs me = e as MouseButtonEventArgs;

                            if (e.MiddleButton == MouseButtonState.Pressed)
                            {
                                DubbelKlik(false);
                            }
                            else if (e.LeftButton == MouseButtonState.Pressed)
                            {
                                if ((me != null) && (me.ClickCount == 2))
                                {
                                    DubbelKlik(false);
                                }
                            }
                        }
                    });
            }
        }


        private bool IsKnijpfilterProvider()
        {
            if (Provider is KnijpfilterPlusWaardeProvider)
                return true;

            return false;
        }

        public bool WaardeGezet
        {
            get
            {
                // False both when the provider is not current and when it holds no value.
                if (!Provider.IsActueel) return false;
                return Provider.GeefWaarde() != null;
            }
        }

        public override string ToString()
        {
            // Null gives "Niet gezet", false gives "Onwaar", true gives "Waar".
            if (WaardeLogisch == null)
                return "Niet gezet";
            if(WaardeLogisch == false)
                return "Onwaar";

            return "Waar";
        }

        public override bool IsTypeWijzigbaar()
        {
            return true;
        }

        public override bool DubbelKlik(bool voorBereik)
        {
            this.Toggle();
            return true;
        }
    }
}
