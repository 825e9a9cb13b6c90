/*
 * Shows and edits a colour value held by a WaardeProvider. ZetKleurVerwijzing reads the provider's
 * colour reference, fills KleurNaam and a nullable drawing colour, clears the cached brush and
 * raises change notifications. The Kleur getter then converts the drawing colour into a WPF colour
 * and brush the first time it is read. Choosing a new colour sends a WijzigKleurEvent over the
 * messenger; its callback stores the choice on the object-document context and then re-reads it on
 * the UI context, so the display refreshes only after the value is written.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TorleVel;
using GalaSoft.MvvmLight.Command;
using DhObject;
using JalviRix.ViewModel.Events;
using System.Windows.Media;
using JalviRix.BouwModel;
using Color = System.Windows.Media.Color;

namespace JalviRix.ViewModel.Waarde
{
    public class WaardeKleurViewModel : WaardeViewModel
    {
        /// <summary>
        /// Holds a meaningful colour only while m_KleurGezet is true; the Kleur getter sets both
        /// together.
        /// </summary>
        private System.Windows.Media.Color m_Kleur;
        private bool m_KleurGezet = false;
        /// <summary>
        /// Source colour from the reference; it stays null when there is no reference, the
        /// reference has no colour, or the colour has no RGBA.
        /// </summary>
        private System.Nullable<System.Drawing.Color> m_DrawingColor;
        /// <summary>
        /// Cached brush; null makes the Kleur getter try to rebuild it from m_DrawingColor.
        /// </summary>
        private Brush _Kleur;

        private WaardeKleurViewModel()
        {
            KleurNaam = "";
        }

        public override List<JalviRix.ViewModel.Gedeeld.MenuItem> MijnMenuOpties()
        {
            // Options are offered only when the provider allows edits from the model; otherwise
            // null is returned instead of an empty list.
            if (Provider.IsWijzigbaarVanuitModel())
            {
                var lijst = new List<JalviRix.ViewModel.Gedeeld.MenuItem>();
                lijst.Add(new JalviRix.ViewModel.Gedeeld.MenuItem("Nieuwe kleur selecteren") { Command = KiesKleur });
                return lijst;
            }
            return null;
        }

        private void ToonWijzigKleurView()
        {
            WijzigKleurEvent e = new WijzigKleurEvent();

            e.MeerdereSelectie = false;
            // An item collection gets no original colour; a single item passes its current value,
            // or null through `as` when that value is not a DhKleurverwijzing.
            e.OorspronkelijkeKleurVerwijzing = Provider.GeefItem() is BouwModel.ItemVerzameling ? null : Provider.GeefItem().DhItem.Waarde as DhKleurverwijzing;
            e.Callback = new Action<List<DhKleurverwijzing>>( (List<DhKleurverwijzing> args) =>
                        {
                            // Only exactly one chosen reference is applied; a null, empty or
                            // multiple choice leaves the value unchanged.
                            if (args != null && args.Count == 1)
                            {
                                //zet nieuwe kleur
                                Context.SubmitObjectDocument(new Action(() =>
                                    {
                                        //zet nieuwe kleur
                                        Provider.ZetWaarde(args[0]);

                                        // Queued from inside the write, so the refresh reads the
                                        // newly stored reference.
                                        Context.SubmitUI(new Action(() =>
                                        {
                                            ZetKleurVerwijzing();
                                        }));
                                    }));
                            }
                        }
            );
            // The value changes only when the event's Callback is invoked with the choice.
            Context.Messenger.Send<WijzigKleurEvent>(e);
        }

        public static WaardeKleurViewModel Maak()
        {
            return new WaardeKleurViewModel();
        }

        public string KleurNaam { get; private set; }

        private void ZetKleurVerwijzing()
        {
            DhKleurverwijzing kleurVerwijzing = null;

            kleurVerwijzing = Provider.GeefWaarde() as TorleVel.DhKleurverwijzing;

            // Reset first, so a missing reference or colour clears the previous name and colour
            // instead of keeping them.
            KleurNaam = "";
            m_DrawingColor = null;

            if (kleurVerwijzing != null)
            {
                if (kleurVerwijzing.Kleur != null)
                {
                    KleurNaam = kleurVerwijzing.ToString("ng", null);
                    if (kleurVerwijzing.Kleur.RGBA != null)
                    {
                        m_DrawingColor = kleurVerwijzing.Kleur.RGBA;
                    }
                }
                else
                {
                    // A reference without a colour still gets a name, built from its plain text.
                    KleurNaam = "Onbekende kleur " + kleurVerwijzing.ToString();
                }
            }

            // Clearing the cache and the flag forces the Kleur getter to convert m_DrawingColor
            // again when bindings react to the "Kleur" notification.
            _Kleur = null;
            m_KleurGezet = false;


            RaisePropertyChanged("KleurNaam");
            RaisePropertyChanged("Kleur");
        }

        public override void UpdateUI()
        {
            if (Provider.IsActueel)
            {
                ZetKleurVerwijzing();
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand KiesKleur
        {
            get
            {
                return new RelayCommand(() => this.ToonWijzigKleurView());
            }
        }

        public override string ToString()
        {
            // Reports a colour only after the Kleur getter has converted it; before the first read
            // this says no colour even when one is available.
            if (m_KleurGezet)
                return m_Kleur.ToString();

            return "Geen kleur gezet";
        }

        public Brush Kleur
        {
            get
            {
                if (_Kleur == null)
                {
                    // Channels are copied one by one, e.g. A=255, R=0, G=128, B=255 gives the same
                    // WPF colour; without a drawing colour the getter returns null.
                    if ((m_KleurGezet == false) && (m_DrawingColor != null))
                    {
                        m_Kleur = Color.FromArgb(m_DrawingColor.Value.A, m_DrawingColor.Value.R, m_DrawingColor.Value.G, m_DrawingColor.Value.B);
                        m_KleurGezet = true;
                    }

                    if (m_KleurGezet)
                    {
                        _Kleur = new SolidColorBrush(m_Kleur);
                    }
                }
                return _Kleur;
            }
        }

        public override bool IsTypeWijzigbaar()
        {
            return true;
        }

        /// <summary>
        /// A double click always opens the colour choice and reports true.
        /// </summary>
        public override bool DubbelKlik(bool voorBereik)
        {
            this.ToonWijzigKleurView();
            return true;
        }
    }
}
