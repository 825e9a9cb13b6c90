/*
 * Keeps a group of mutually exclusive, checkable menu options, each a title paired with a tag, and
 * exposes them as MenuItem view models. Options added with VoegOptieToe before GeefMenuItems first
 * runs get an item; options added later never do. The selection is one index shared by the item
 * list and the tag list, so both lists must keep the same order. Clicking an item checks only that
 * item and raises SelectieGewijzigd with its tag. Setting Geselecteerd or calling ZetTag from code
 * updates the checks without raising the event.
 */
using System;
using System.Collections.Generic;

namespace JalviRix.ViewModel.Gedeeld
{
    public class MenuGroep
    {
        /// <summary>
        /// Parallel lists: the title and the tag at the same index belong to one option.
        /// </summary>
        List<string> m_Opties = new List<string>();
        List<object> m_Tags = new List<object>();
        /// <summary>
        /// Stays null until GeefMenuItems builds it, so the members that index it need that call
        /// first.
        /// </summary>
        List<MenuItem> m_MenuOpties;
        /// <summary>
        /// Starts at 0, so the first option is the selection until something else is chosen.
        /// </summary>
        int m_Geselecteerd;

        public MenuGroep(string titel)
        {
        }


        public event Action<object> SelectieGewijzigd;
        public int Geselecteerd
        {
            get { return m_Geselecteerd; }
            set
            {
                // An unchanged index does nothing. A change only moves the check marks once the
                // items exist and never raises SelectieGewijzigd.
                if (m_Geselecteerd != value)
                {
                    m_Geselecteerd = value;
                    if (m_MenuOpties != null)
                    {
                        MenuItem item= m_MenuOpties[value];
                        ZetMenuOpties( item); 
                    }

                }
            }
        }
        public void ZetTag(object tag)
        {
            // A tag that is not in the list gives index -1, and indexing the items with it throws.
            var index= m_Tags.IndexOf(tag);
            Geselecteerd= index;
        }

        public void ZetEnabled(object tag, bool enabled)
        {
            var index= m_Tags.IndexOf(tag);
            // Needs GeefMenuItems to have run, because the item list is null before that.
            m_MenuOpties[index].IsEnabled = enabled;
        }

        public void VoegOptieToe(string titel, object tag)
        {
            m_Opties.Add(titel);
            m_Tags.Add(tag);
        }


        /// <summary>
        /// Builds the items once, lazily; later calls return the same list and only check the item
        /// at the current selection again.
        /// </summary>
        public List<MenuItem> GeefMenuItems()
        {
            if (m_MenuOpties == null)
            {
                m_MenuOpties = new List<MenuItem>();
                foreach (var optie in m_Opties)
                {
                    var item= new MenuItem(optie);
                    item.IsCheckable = true; 
                    // The lambda captures this loop's item, so each command passes its own item to
                    // ZetOptie.
                    item.Command = new GalaSoft.MvvmLight.Command.RelayCommand(()=>ZetOptie(item)); 
                    m_MenuOpties.Add(item);
                }
            }

            m_MenuOpties[m_Geselecteerd].IsChecked = true;
            return m_MenuOpties;
        }

        /// <summary>
        /// Gives radio behaviour: the given item is checked and every other item is unchecked.
        /// </summary>
        private void ZetMenuOpties(MenuItem item)
        {
            foreach (var i in m_MenuOpties)
            {
                i.IsChecked = (i == item);
            }
        }

        private void ZetOptie(MenuItem item)
        {
            // Writes the field instead of going through the Geselecteerd setter, so the checks are
            // not set twice.
            m_Geselecteerd = m_MenuOpties.IndexOf(item);
            var tag= m_Tags[m_Geselecteerd];
            ZetMenuOpties(item);  
            // The event only fires when someone has subscribed.
            if(SelectieGewijzigd!=null)
            {
                SelectieGewijzigd(tag);   
            }
        }
    }

    public class MenuItem : VullenViewModelBase
    {
        private string _Text;
        public string Text
        {
            get { return _Text; }
            set { if (_Text != value)
                { _Text = value;
                RaisePropertyChanged("Text");
                }
            }
        }

        public List<MenuItem> Children { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand Command { get; set; }
        public bool IsCheckable { get; set; }

        bool m_IsEnabled = true;
        /// <summary>
        /// Raises a change notification on every set, even when the value is the same.
        /// </summary>
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set
            {
                m_IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { if (_IsChecked != value)
                {
                    _IsChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }

        public MenuItem(string item) 
        {
            Text = item;
            Children = new List<MenuItem>();
            IsEnabled = true;
        }
    }

    class MenuViewModel
    {
        public MenuViewModel()
        {
        }
    }
}
