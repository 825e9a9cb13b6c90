/*
 * Describes one view: its WeergaveType, Koppeling, Invalshoek, Niveau and a list of conditional
 * icons. For a given dwelling, the first icon whose Vereist is empty or evaluates to true wins,
 * and that icon's Relatie becomes the image path. Copy clones every icon individually. IsGelijkAan
 * compares type, Koppeling, Invalshoek and icons by value but ignores Niveau.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CylaZo.WoningInstantie;

namespace CylaZo.BlokDefinitie
{
    public class Weergave : INotifyPropertyChanged
    {
        /// <summary>
        /// These two strings are the only values the constructor stores in WeergaveType, but the
        /// property itself accepts any string.
        /// </summary>
        public const string WeergaveType3D = "Camera";
        public const string WeergaveType2D = "Tekening";

        private string mWeergaveType;
        private string mKoppeling;
        private string mInvalshoek;
        private GebouwdeelGroepNiveau mNiveau;
        /// <summary>
        /// Initialised so that a view made with the parameterless constructor has a non-null, empty
        /// icon list that Add and the LINQ calls below can use.
        /// </summary>
        private ObservableCollection<WeergaveIcoon> mIconen = new ObservableCollection<WeergaveIcoon>();

        public string WeergaveType
        {
            get { return mWeergaveType; }
            set
            {
                if (mWeergaveType != value)
                {
                    mWeergaveType = value;
                    OnPropertyChanged("WeergaveType");
                }
            }
        }

        public string Koppeling
        {
            get { return mKoppeling; }
            set
            {
                if (mKoppeling != value)
                {
                    mKoppeling = value;
                    OnPropertyChanged("Koppeling");
                }
            }
        }

        public string Invalshoek
        {
            get { return mInvalshoek; }
            set
            {
                if (mInvalshoek != value)
                {
                    mInvalshoek = value;
                    OnPropertyChanged("Invalshoek");
                }
            }
        }

        public ObservableCollection<WeergaveIcoon> Iconen
        {
            get { return mIconen; }
            set
            {
                // This compares references, so assigning a different collection holding equal
                // icons still raises the event.
                if (Iconen != value)
                {
                    mIconen = value;
                    OnPropertyChanged("Iconen");
                }
            }
        }

        public GebouwdeelGroepNiveau Niveau
        {
            get { return mNiveau; }
            set
            {
                if (mNiveau != value)
                {
                    mNiveau = value;
                    OnPropertyChanged("Niveau");
                }
            }
        }

        public Weergave() { }

        public Weergave(bool isCamera, string koppeling, string invalshoek)
        {
            WeergaveType = isCamera ? WeergaveType3D : WeergaveType2D;
            Koppeling = koppeling;
            Invalshoek = invalshoek;
            // Each view built this way starts with one default icon whose Vereist is empty, so
            // that icon matches without any condition.
            Iconen.Add(new WeergaveIcoon());
        }

        public WeergaveIcoon GeefActiefIcoon(WoningInstantie.WoningInstantie woning)
        {
            // An empty Vereist matches without evaluation. Otherwise the expression is evaluated
            // for the dwelling, and the first Or branch always yields false. Only a value reaching
            // the second branch as boolean true selects the icon. Returns null if no icon
            // qualifies.
            return Iconen.FirstOrDefault(icoon => string.IsNullOrEmpty(icoon.Vereist) || woning.Eval(icoon.Vereist, null, null, true, null, false).Or(_ => false, b => b as bool? ?? false));
        }

        public string GeefRelatiefAfbeeldingPad(WoningInstantie.WoningInstantie woning)
        {
            var icoon = GeefActiefIcoon(woning);
            // Example: an active icon with Relatie "keuken" gives "keuken.png". No active icon, or
            // an empty Relatie, gives an empty string rather than null.
            return (icoon == null || string.IsNullOrEmpty(icoon.Relatie)) ? "" : icoon.Relatie + ".png";
        }

        public Weergave Copy()
        {
            // Icons are cloned one by one, so editing an icon in the copy leaves the original
            // untouched, while Niveau is assigned as-is.
            return new Weergave
            {
                Invalshoek = Invalshoek,
                WeergaveType = WeergaveType, 
                Koppeling = Koppeling, 
                Iconen = new ObservableCollection<WeergaveIcoon>(Iconen.Select(icoon => icoon.Copy())),
                Niveau = Niveau
            };
        }

        public bool IsGelijkAan(Weergave weergave)
        {
            // SequenceEqual uses WeergaveIcoon.Equals, so icons must match by Relatie and Vereist
            // in the same order and count. A null argument throws when its WeergaveType is read.
            return ZijnGelijk(WeergaveType, weergave.WeergaveType)
                   && ZijnGelijk(Koppeling, weergave.Koppeling)
                   && ZijnGelijk(Invalshoek, weergave.Invalshoek)
                   && Iconen.SequenceEqual(weergave.Iconen);
        }
        
        private bool ZijnGelijk(object o1, object o2)
        {
            // Two nulls count as equal, and a null paired with a non-null does not.
            return o1 == null ? o2 == null : o1.Equals(o2);
        }

        public event PropertyChangedEventHandler PropertyChanged; 

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
