/*
 * Offers a fixed list of status filters the user can tick. It shows the one-character
 * abbreviations of the ticked ones as a heading and stores the ticks as a string of those
 * characters under a configuration key. PopulariteitViewModel owns the items, and each item keeps
 * a back reference. When an item's IsSelected changes, the item calls SelectieGewijzigd, which
 * rebuilds the heading, saves the string and passes the selected BouwObjectStatus values to
 * SelectieGewijzigdEvent. Restoring from configuration goes through ZetGeselecteerdViaLaden
 * instead, so loading neither saves nor fires the event. SelectieLijst is only filled by
 * MaakPopulariteitModel.
 */
using BouwObjectStatus = JalviRix.BouwModel.BouwObject.BouwObjectStatus;
using JalviRix.Support;
using System;
using System.Collections.Generic;

namespace JalviRix.ViewModel.Gedeeld
{
    public class PopulariteitSelectieViewModel : VullenViewModelBase
    {
        bool m_IsSelected;
        /// <summary>
        /// Back reference used by the IsSelected setter. It must be set before IsSelected is
        /// assigned.
        /// </summary>
        PopulariteitViewModel m_PopulariteitViewModel;
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                // A real change saves the configuration and notifies listeners through the parent.
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    RaisePropertyChanged("IsSelected");
                    m_PopulariteitViewModel.SelectieGewijzigd();
                }
            }
        }
        string _Titel;
        public string Titel
        {
            get { return _Titel; }
            set
            {
                if (_Titel != value)
                {
                    _Titel = value;
                    RaisePropertyChanged("Titel");
                }
            }
        }

        public char AfkortingKarakter { get; private set; }
        /// <summary>
        /// Single-character string; LaadConfiguratie compares its first character with the stored
        /// characters.
        /// </summary>
        public string Afkorting { get{ return AfkortingKarakter.ToString(); } }
        public object Tag { get; private set; }

        /// <summary>
        /// Returns the parent's shared heading, so every item prints the same text.
        /// </summary>
        public override string ToString()
        {
            return m_PopulariteitViewModel.Kopje; 
        }

        public static PopulariteitSelectieViewModel MaakPopulariteitsItem(PopulariteitViewModel popModel, bool check, char afkorting, string titel, object tag)
        {
            // The initializer sets the back reference first because the IsSelected setter calls
            // into it. Every item here passes false, which equals the default, so the setter does
            // nothing at creation.
            return new PopulariteitSelectieViewModel()
            {
                m_PopulariteitViewModel= popModel, 
                Tag = tag, 
                AfkortingKarakter= afkorting, 
                IsSelected = check,
                Titel = titel
            };
        }

        /// <summary>
        /// Sets the tick without calling the parent, so nothing is saved and no event is raised.
        /// </summary>
        internal void ZetGeselecteerdViaLaden(bool v)
        {
            m_IsSelected = v; 
            RaisePropertyChanged("IsSelected");
        }
    }

    public class PopulariteitViewModel : VullenViewModelBase
    {
        public List<PopulariteitSelectieViewModel> SelectieLijst { get; private set; }

        string m_Kopje;
        public string Kopje
        {
            get { return m_Kopje; }
            set { if (m_Kopje != value)
                {
                    m_Kopje = value;
                    RaisePropertyChanged("Kopje");
                }
            }
        }

        /// <summary>
        /// Order matters. The items must exist and the key must be set before loading, and the
        /// heading is computed from the loaded ticks.
        /// </summary>
        public static PopulariteitViewModel MaakPopulariteitModel(string opslagConfiguratie)
        {
            var popModel = new PopulariteitViewModel();  
            popModel.SelectieLijst = popModel.MaakPopulariteitsLijst();
            popModel.OpslagConfiguratie = opslagConfiguratie; 
            
            popModel.LaadConfiguratie();
            popModel.Kopje = popModel.BepaalKop();

            return popModel;
        }

        /// <summary>
        /// Clears every tick without saving or raising the event.
        /// </summary>
        public void ResetConfiguratie()
        {
            foreach (var item in SelectieLijst)
            {
                item.ZetGeselecteerdViaLaden(false);
            }
        }

        private void LaadConfiguratie()
        {
            // With a null or empty key nothing is loaded and every tick stays off.
            if(string.IsNullOrEmpty(OpslagConfiguratie))
            {
                return;
            }
            var lijst= VullenConfiguratie.GeefLaatsteZoekPopulariteit(OpslagConfiguratie);
            // Each stored character ticks the item with that abbreviation, and unknown characters
            // are ignored. For example, "N+G" ticks Normaal, Nieuw and Goudengids.
            for (int i = 0; i < lijst.Length; i++)
            {
                var karakter = lijst[i];
                foreach (var item in SelectieLijst)
                {
                    if(item.Afkorting[0] == karakter)
                    {
                        item.ZetGeselecteerdViaLaden(true);   
                    }


                }
            }
        }

        private void SlaConfiguratieOp()
        {
            var lijst = "";
            // Concatenates the abbreviations in list order, so N and G ticked gives "NG".
            foreach (var item in SelectieLijst)
            {
                if (item.IsSelected)
                {
                    lijst += item.AfkortingKarakter.ToString();
                }
            }
            VullenConfiguratie.ZetLaatsteZoekPopulariteit(OpslagConfiguratie, lijst);
        }

        private List<PopulariteitSelectieViewModel> MaakPopulariteitsLijst()
        {
            // Eleven options. Their order fixes the order of the heading, the stored string and
            // the status list.
            return new List<PopulariteitSelectieViewModel>()
            {
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this, false, 'N', "(N) Normaal", BouwObjectStatus.Normaal),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, '-', "(-) TeVerwijderen", BouwObjectStatus.TeVerwijderen),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, '+', "(+) Nieuw", BouwObjectStatus.Nieuw),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, 'R', "(R) Rommel", BouwObjectStatus.Rommel) ,
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, 'G', "(G) Goudengids", BouwObjectStatus.GoudenGids),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, 'Z', "(Z) Sub ook via filter", BouwObjectStatus.SubBouwObjectZonderCad),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, 'C', "(C) Sub enkel via harde relatie", BouwObjectStatus.SubBouwObjectMetCad),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, 'F', "(F) Filters", BouwObjectStatus.Filter),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, 'U', "(U) Uit produktie", BouwObjectStatus.UitProduktie),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, 'S', "(S) Sjabloon", BouwObjectStatus.Sjabloon),
                PopulariteitSelectieViewModel.MaakPopulariteitsItem(this,false, '?', "(?) Onbekend", BouwObjectStatus.Onbekend),
            };
        }

        public Action<List<BouwObjectStatus>> SelectieGewijzigdEvent { get; set; }

        internal void SelectieGewijzigd()
        {
            var lLijst = GeefStatussen();
            // Writes the field and raises the notification itself, so the heading always
            // refreshes.
            m_Kopje = BepaalKop();
            RaisePropertyChanged("Kopje");
            SlaConfiguratieOp(); 

            if (SelectieGewijzigdEvent != null)
            {
                SelectieGewijzigdEvent(lLijst);
            }            
        }

        private string BepaalKop()
        {
            string authString = "";
            // Separates the abbreviations with spaces, so N, + and G ticked give "N + G". With
            // nothing ticked the result is an empty string.
            foreach (var item in SelectieLijst)
            {
                if (item.IsSelected)
                {
                    if (authString.Length > 0)
                    {
                        authString += " ";
                    }
                    authString += item.Afkorting;
                }
            }
            return authString;
        }

        internal List<BouwObjectStatus> GeefStatussen()
        {
            var lLijst = new List<BouwObjectStatus>();
            foreach (var item in SelectieLijst)
            {
                if (item.IsSelected)
                {
                    // The cast holds for these items because each tag is a BouwObjectStatus set in
                    // MaakPopulariteitsLijst.
                    var statusObj = (BouwObjectStatus)item.Tag;
                        lLijst.Add(statusObj);
                }
            }
            return lLijst;
        }

        public string OpslagConfiguratie { get; set; }

        internal void ZetNieuweConfiguratie(string p)
        {
            OpslagConfiguratie = p;
            // Clears the ticks first, so ticks from the previous key do not carry over. The switch
            // neither saves nor raises the event.
            ResetConfiguratie();
            LaadConfiguratie();
            Kopje = BepaalKop();
            // Raised again because the Kopje setter stays silent when the text is unchanged.
            RaisePropertyChanged("Kopje");
        }


    }





}
