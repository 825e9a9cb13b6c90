/*
 * Drives a dialog that either edits one object's definition (name, language rule, synonyms,
 * popularity) or, when built by MaakVoorAlleTaalregels, only edits a language rule that is handed
 * back through a callback. The static factories are the only entry points. Maak loads the object's
 * values into the properties, and every change to TaalRegel runs ControleerTaalRegel, which parses
 * the bracketed parts, looks each one up and sets KanOk and Foutmelding. OK either calls the
 * callback or saves. Save writes the properties back inside Context.InvokeSyncObjectDocument,
 * marks the document dirty and announces the change with an ObjectDefinitieGewijzigdEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using DhObject;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Dialogen;
using GalaSoft.MvvmLight;

namespace JalviRix.ViewModel
{
    public class ObjectDefinitieViewModel : DialoogViewModel
    {
        #region UI
        public string Naam { get; set; }
        public string Foutmelding { get; private set; }

        private string _TaalRegel;
        public string TaalRegel
        {
            get { return _TaalRegel; }
            set
            {
                // Only a real change triggers the check and the notifications; assigning the same
                // text again leaves Foutmelding as it was.
                if (_TaalRegel != value)
                {
                    _TaalRegel = value;
                    // The check runs before the notifications, so KanOk and Foutmelding are
                    // already current when the view rereads. NaamReadOnly is raised because it
                    // depends on the rule's length.
                    ControleerTaalRegel();
                    RaisePropertyChanged("TaalRegel");
                    RaisePropertyChanged("NaamReadOnly");
                }
            }
        }
        public string Synoniemen { get; set; }
        public string Populariteit { get; set; }
        public bool Filter { get; set; }
        public bool IsBouwObject { get; set; }

        #region BouwObject
        
        private List<string> _BouwObjectSoorten;
        /// <summary>
        /// Built lazily on first read. The order 0 Normaal, 1 Filter, 2 Sjabloon matches the
        /// indices that Load assigns.
        /// </summary>
        public List<string> BouwObjectSoorten
        {
            get
            {
                if (_BouwObjectSoorten == null)
                {
                    _BouwObjectSoorten = new List<string>();
                    _BouwObjectSoorten.Add("Normaal");
                    _BouwObjectSoorten.Add("Filter");
                    _BouwObjectSoorten.Add("Sjabloon");
                }
                return _BouwObjectSoorten;
            }
        }

        private int _BouwObjectSoortIndex;
        private int BouwObjectSoortIndexOorspronkelijk;
        public int BouwObjectSoortIndex 
        { 
            get
            {
                return _BouwObjectSoortIndex;
            }
            set
            {
                if (_BouwObjectSoortIndex!=value)
                {
                    _BouwObjectSoortIndex = value;
                    RaisePropertyChanged("BouwObjectSoortIndex");
                }
            }
        }

        /// <summary>
        /// Maps the index to its label; for example, 1 gives "Filter", and any negative index gives
        /// an empty string.
        /// </summary>
        public string BouwObjectSoort 
        { 
            get
            {
                if (BouwObjectSoortIndex >= 0)
                {
                    return BouwObjectSoorten[BouwObjectSoortIndex];
                }
                else
                {
                    return ""; 
                }
            }
        } 
        #endregion BouwObject

        /// <summary>
        /// In rule-only mode there is no object, so the id is empty; otherwise it comes from the
        /// underlying database object.
        /// </summary>
        public string ObjectId
        {
            get
            {
                if (IsAlleenTaalregel)
                {
                    return "";
                }
                else
                {
                    return m_AlgemeenObject.DhDbObject.ObjectId.ToString();
                }
            }
        }
        #endregion UI

        #region initialisatie
        private AlgemeenObject m_AlgemeenObject;
        private BouwObject m_BouwObjectContext;
        
        private Action<string> m_TaalregelCallback;
        /// <summary>
        /// Both factories go through this constructor. Load runs only when an object is supplied,
        /// so in rule-only mode all edit fields keep their defaults.
        /// </summary>
        private ObjectDefinitieViewModel(AlgemeenObject algemeenobject, BouwObject bouwobjectContext)
        {
            m_AlgemeenObject = algemeenobject;
            m_BouwObjectContext = bouwobjectContext;

            if (m_AlgemeenObject != null)
            {
                Load();
            }
        }
        public static ObjectDefinitieViewModel Maak(AlgemeenObject algemeenobject, BouwObject bouwobjectContext)
        {
            return new ObjectDefinitieViewModel(algemeenobject, bouwobjectContext);
        }
        public static ObjectDefinitieViewModel MaakVoorAlleTaalregels(BouwObject bouwobjectContext, Action<string> callback)
        {
            // The object initializer sets the callback after the constructor has run; the non-null
            // callback is what makes IsAlleenTaalregel true.
            return new ObjectDefinitieViewModel(null, bouwobjectContext) { m_TaalregelCallback = callback };
        }
        #endregion initialisatie

        #region publieke interface
        public bool IsAlleenTaalregel { get { return m_TaalregelCallback != null; } }
        /// <summary>
        /// Rule-only mode always locks the name. Otherwise the name is locked for a normal part
        /// object, or whenever a language rule is filled in, because Save then takes the name from
        /// the object instead.
        /// </summary>
        public bool NaamReadOnly 
        { 
            get 
            {
                if (IsAlleenTaalregel) { return true; }
                return IsNormaalDeelObject || TaalRegel.Length > 0; 
            } 
        }
        public bool TaalRegelReadOnly
        {
            get 
            {
                if (IsAlleenTaalregel) { return false; }
                return IsNormaalDeelObject; 
            }
        }



        /// <summary>
        /// In rule-only mode the rule text goes to the callback and nothing is saved; otherwise
        /// Apply saves. Either way, the base result decides how the dialog closes.
        /// </summary>
        protected override bool OnOkCommand()
        {
            if (IsAlleenTaalregel)
            {
                m_TaalregelCallback(TaalRegel);
            }
            else
            {
                Apply();
            }
            return base.OnOkCommand();
        }
        /// <summary>
        /// A new command is built on every read. No can-execute delegate is passed, so KanOk does
        /// not gate this command.
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return new RelayCommand(() => { Apply(); });
            }
        }
        #endregion publieke interface

        #region Private properties
        private void Load()
        {
            // Popularity is held as text for binding, and Save converts it back with
            // Convert.ToInt32.
            Populariteit = m_AlgemeenObject.Populariteit.ToString();
            Naam = m_AlgemeenObject.NaamZonderTaalRegel;
            Synoniemen = m_AlgemeenObject.Synoniemen;
            // Assigned through the property so that ControleerTaalRegel runs and Foutmelding is
            // already valid when the dialog opens.
            TaalRegel = m_AlgemeenObject.TaalRegel;
            
            BouwObject bo = m_AlgemeenObject as BouwObject;
            if (bo != null)
            {
                IsBouwObject = true;
                // Filter is tested first, so an object flagged as both filter and sjabloon shows
                // Filter; with neither flag, the index keeps its default of 0 (Normaal).
                if (bo.DhBouwObject.IsFilter)
                {
                    BouwObjectSoortIndex = 1;
                }
                else if (bo.DhBouwObject.IsSjabloon)
                {
                    BouwObjectSoortIndex = 2;
                }
                BouwObjectSoortIndexOorspronkelijk = BouwObjectSoortIndex;
            }
        }

        private void Save()
        {
            // All writes to the object, and the events that follow them, happen inside the
            // synchronised document call.
            Context.InvokeSyncObjectDocument(() =>
            {
                // Convert.ToInt32 throws FormatException on non-numeric text and gives 0 for null.
                m_AlgemeenObject.Populariteit = Convert.ToInt32(Populariteit);
                m_AlgemeenObject.TaalRegel = TaalRegel;
                #region Diverse declaraties
                // The rule is assigned before this test, so the test sees the new rule. With a
                // rule, the name is read back from the object into Naam; without one, the typed
                // name is written to the object. HerberekenNaam runs in both cases.
                if (m_AlgemeenObject.TaalRegel.Length != 0)
                {
                    #region taalregels
                    Naam = m_AlgemeenObject.Naam;
                    #endregion taalregels
                }
                else
                {
                    #region standaard item
                    m_AlgemeenObject.Naam = Naam;
                    #endregion standaard item
                }
                #endregion Diverse declaraties
                m_AlgemeenObject.HerberekenNaam();    
                m_AlgemeenObject.Synoniemen = Synoniemen;

                // The document is marked dirty only after every field has been written, and the
                // change event follows.
                DirtyEvent.Stuur();

                Context.Messenger.Send(new ObjectDefinitieGewijzigdEvent()
                    {
                        AlgemeenObject = m_AlgemeenObject
                    });
            });
        }

        /// <summary>
        /// Naam is raised because Save may have replaced it with the object's name.
        /// </summary>
        private void Apply()
        {
            Save();
            RaisePropertyChanged("Naam");
        }

        /// <summary>
        /// Any DeelObject counts as a normal part object unless it is also a Kenmerk or a
        /// GroepsKenmerk; no object at all gives false.
        /// </summary>
        public bool IsNormaalDeelObject
        {
            get
            {
                if (m_AlgemeenObject is DeelObject)
                {
                    if (m_AlgemeenObject is Kenmerk)
                    {
                        return false;
                    }
                    if (m_AlgemeenObject is GroepsKenmerk)
                    {
                        return false;
                    }
                    return true;     
                }
                return false;
            }
        }
        #endregion Private properties

        #region taalregels
        /// <summary>
        /// In rule-only mode, the context building object must know the name. Otherwise the object
        /// itself is asked first, and for a building object the names of its part-object types are
        /// then compared, ignoring case in the current culture.
        /// </summary>
        private bool TaalStukjeOk(string stukje)
        {
            // eigen naam?
            if (m_AlgemeenObject == null)
            {
                if (m_BouwObjectContext.GeefItemViaNaam(stukje) == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (m_AlgemeenObject.GeefItemViaNaam(stukje) != null)
                {
                    return true;
                }

                // deelobjecttypes?
                if (m_AlgemeenObject is BouwObject)
                {
                    foreach (DeelObjectType dt in (m_AlgemeenObject as BouwObject).BouwObjectType.DeelObjectTypen)
                    {
                        if (dt.Naam.Equals(stukje, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Collects the text between each '[' and the next ']'. For example, "a[b]c[d]" gives b and
        /// d with parseOk true; "[x][y" gives x with parseOk false; text without '[' gives an empty
        /// list with parseOk true; "[a[b]" gives "a[b".
        /// </summary>
        private List<string> ParseTaalRegel(string s, out bool parseOk)
        {
            parseOk = true;
            List<string> items = new List<string>();
            while (s.Length > 0)
            {
                int openpos = s.IndexOf('[');
                if (openpos == -1)
                {
                    return items;
                }

                s = s.Substring(openpos + 1);
                int closepos = s.IndexOf(']');
                if (closepos == -1)
                {
                    parseOk = false;
                    return items;
                }

                string item = s.Substring(0, closepos);
                s = s.Substring(closepos + 1);
                items.Add(item);
            }
            return items;
        }

        private void ControleerTaalRegel()
        {
            bool parseOk;
            
            // An empty rule yields no items, so KanOk becomes true and the message is empty.
            List<string> items = ParseTaalRegel(TaalRegel, out parseOk);
            
            List<string> nietGevondenItems = new List<string>();
            foreach (string item in items)
            {
                if (!TaalStukjeOk(item))
                {
                    nietGevondenItems.Add(item);
                }
            }
                
            // Unknown names take priority in the message: when there are unknown names and a
            // syntax error, only the names are reported.
            KanOk = (nietGevondenItems.Count==0) & parseOk;

            string melding = "";
            if (!KanOk)
            {
                if (nietGevondenItems.Count > 0)
                {
                    // For example, "Kan taalregel niet uitvoeren voor: x, y".
                    melding += "Kan taalregel niet uitvoeren voor: " + string.Join(", ", nietGevondenItems.ToArray());
                }
                else 
                {
                    melding += "Taalregel niet correct opgegeven";
                }
            }
            Foutmelding = melding;
            RaisePropertyChanged("Foutmelding");
        }
        #endregion taalregels

    }
}
