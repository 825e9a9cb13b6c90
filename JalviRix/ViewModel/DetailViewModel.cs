/*
 * Keeps a detail pane in step with the item chosen elsewhere. The constructor registers two
 * messenger handlers. On each item-details event, the handler copies the item strings, resolves
 * the HTML page to a local file URI, rebuilds the picture list, and forwards the bestek and, when
 * enabled, the geometry on a new ToonObjectUIEvent. GeometrieZichtbaar combines the WinForms
 * visibility flag with the user's geometry switch, so a change to either one also raises
 * GeometrieZichtbaar.
 */
using System;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Detail;
using DhObject;
using DhDocument;
using LorsaLin;

namespace JalviRix.ViewModel
{
    public class DetailViewModel : VullenViewModelBase
    {
        #region Properties voor UI
        public ObservableCollectionEx<DetailAfbeeldingViewModel> Plaatjes { get; private set; }
        #endregion Properties voor UI

        #region Private properties
        bool m_WinFormsZichtbaar;
        #endregion Private properties

        #region Constructors
        public DetailViewModel()
            : base()
        {
            // Registration happens in the constructor, so item-details events are handled from the
            // moment the view model exists.
            Context.Messenger.Register<ToonItemDetailsEvent>(this, ToonDetails);
            // Both WinFormsZichtbaar and GeometrieZichtbaar read this flag, so both are raised;
            // otherwise a view bound to GeometrieZichtbaar would keep its old value.
            Context.Messenger.Register<WinFormsZichtbaarEvent>(this, (e) => 
            {
                m_WinFormsZichtbaar = e.Zichtbaar;
                RaisePropertyChanged("WinFormsZichtbaar");
                RaisePropertyChanged("GeometrieZichtbaar");
            });
            Plaatjes = new ObservableCollectionEx<DetailAfbeeldingViewModel>();
            // The pane counts as visible until a WinFormsZichtbaarEvent reports otherwise.
            m_WinFormsZichtbaar = true;
        }
        #endregion Constructors

        #region Properties voor bouwobjectdetails
        public bool WinFormsZichtbaar { get { return m_WinFormsZichtbaar; } }
        /// <summary>
        /// True only when both flags are set; for example, a visible WinForms host with geometry
        /// switched off gives false.
        /// </summary>
        public bool GeometrieZichtbaar { get { return m_WinFormsZichtbaar && m_GeometrieGeactiveerd; } }
        /// <summary>
        /// Starts true, so geometry is forwarded by default.
        /// </summary>
        bool m_GeometrieGeactiveerd = true;
        public bool GeometrieGeactiveerd
        {
            get { return m_GeometrieGeactiveerd; }
            set
            {
                // Switching the flag takes effect on the next ToonDetails call; geometry already
                // sent is not withdrawn here.
                m_GeometrieGeactiveerd = value;
                RaisePropertyChanged("GeometrieGeactiveerd");
                RaisePropertyChanged("GeometrieZichtbaar");
            }
        }
        #endregion Properties voor bouwobjectdetails

        #region UI als WinForms control
            
        public string GeometrieItem { get; private set; }
        public string BestekItem { get; private set; }
        public string HTMLItem { get; private set; }
        public string PlaatjesItem { get; private set; }

        /// <summary>
        /// Handles a ToonItemDetailsEvent: it publishes the four item strings, then the HTML
        /// source, then the pictures, and finally passes bestek and geometry on to the object UI.
        /// </summary>
        private void ToonDetails(ToonItemDetailsEvent ev)
        {
            #region Bepaal of de details getoond moeten worden
            GeometrieItem = ev.GeometrieItem;
            BestekItem = ev.BestekItem;
            HTMLItem = ev.HTMLItem;
            PlaatjesItem = ev.PlaatjesItem;

            RaisePropertyChanged("GeometrieItem");
            RaisePropertyChanged("BestekItem");
            RaisePropertyChanged("HTMLItem");
            RaisePropertyChanged("PlaatjesItem");
            #endregion Bepaal of de details getoond moeten worden

            #region HTML document
            if (ev.HTML!=null)
            {
                // The cast requires ev.HTML to be a DhExterneReferentieLijst, and only the first
                // reference is shown.
                DhExterneReferentieLijst refs = (DhExterneReferentieLijst)ev.HTML;
                if (refs.Count > 0)
                {
                    string name = refs[0].Document.BestandsNaam;
                    // The file name is joined to the DigiHuis base path with a backslash.
                    string path = DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.DigiHuis) + "\\" + name;
                    // When the file is absent, the source is cleared, so the previous page does
                    // not stay visible.
                    if (System.IO.File.Exists(path))
                    {
                        HTMLSource = new Uri(path);
                    }
                    else
                    {
                        HTMLSource = null;
                    }
                }
                else
                {
                    HTMLSource = null;
                }
            }
            else
            {
                HTMLSource = null;
            }
            #endregion HTML document
                
            #region Plaatjes
            if (ev.Plaatjes != null)
            {
                // Clearing before refilling ensures the list holds only the pictures of the
                // current item.
                Plaatjes.Clear();
                foreach (DhExterneReferentie i in (ev.Plaatjes as DhExterneReferentieLijst))
                {
                    string name = i.Document.BestandsNaam;
                    Plaatjes.Add(new DetailAfbeeldingViewModel(name));    
                }
            }
            else
            {
                Plaatjes.Clear();
            }
            #endregion
                
            #region Geometrie en bestek
            // A fresh event is built on every call; when geometry is switched off, its Geometrie
            // stays at the default value.
            ToonObjectUIEvent ev2 = new ToonObjectUIEvent();
            ev2.Bestek = ev.Bestek;
            if (m_GeometrieGeactiveerd)
            {
                ev2.Geometrie = ev.Geometrie;
            }
            Context.Messenger.Send(ev2);    
            #endregion Geometrie en bestek
        }
        #endregion UI als WinForms control

        #region UI als XAML/Silverlight control
        Uri _HTMLSource;
        /// <summary>
        /// The setter raises a change on every assignment, even when the URI is unchanged.
        /// </summary>
        public Uri HTMLSource
        {
            get { return _HTMLSource; }
            set
            {
                _HTMLSource = value;
                RaisePropertyChanged("HTMLSource");
            }
        }
        
        #endregion UI als XAML/Silverlight control
    }
}
