/*
 * A view, either camera or drawing, tied to a Koppeling and an Invalshoek, with an ordered list of
 * conditional icons. For a given woning, the first icon whose condition is empty or evaluates to
 * true is active, and its Relatie gives the relative image path.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace WoningGenerator
{
    public class Weergave : INotifyPropertyChanged
    {
        private string mWeergaveType;
        private string mKoppeling;
        private string mInvalshoek;
        private ObservableCollection<WeergaveIcoon> mIconen = new ObservableCollection<WeergaveIcoon>();

        public string WeergaveType
        {
            get { return mWeergaveType; }
            set
            {
                var oldValue = WeergaveType;
                mWeergaveType = value;
                if (oldValue != WeergaveType)
                    OnPropertyChanged("WeergaveType");
            }
        }

        public string Koppeling
        {
            get { return mKoppeling; }
            set
            {
                var oldValue = Koppeling;
                mKoppeling = value;
                if (oldValue != Koppeling)
                    OnPropertyChanged("Koppeling");
            }
        }

        public string Invalshoek
        {
            get { return mInvalshoek; }
            set
            {
                var oldValue = Invalshoek;
                mInvalshoek = value;
                if (oldValue != Invalshoek)
                    OnPropertyChanged("Invalshoek");
            }
        }

        /// <summary>
        /// Replacing the collection raises Iconen; adding or removing icons raises only the
        /// collection's own events.
        /// </summary>
        public ObservableCollection<WeergaveIcoon> Iconen
        {
            get { return mIconen; }
            set
            {
                var oldValue = Iconen;
                mIconen = value;
                if (oldValue != Iconen)
                    OnPropertyChanged("Iconen");
            }
        }

        public Weergave() { }
        public Weergave(bool isCamera, string koppeling, string invalshoek)
            : this()
        {
            // Only "Camera" and "Tekening" are produced here; the parameterless constructor leaves
            // WeergaveType null.
            WeergaveType = isCamera ? "Camera" : "Tekening";
            Koppeling = koppeling;
            Invalshoek = invalshoek;
            // The default icon has an empty Relatie and an empty Vereist, so while it is first it
            // is active for every woning and yields no image path.
            Iconen.Add(new WeergaveIcoon());
        }

        /// <summary>
        /// Geeft het actieve icoon dat voldoet aan de gestelde voorwaarde.
        /// </summary>
        public WeergaveIcoon GeefActiefIcoon(Woning woning)
            => Iconen.FirstOrDefault(icoon => string.IsNullOrEmpty(icoon.Vereist)
                || woning.Eval(icoon.Vereist).Or(_ => false, b => b is bool ? (bool)b : false));

        /// <summary>
        /// An icon counts only if its condition is empty or evaluates to a bool true; any other
        /// result counts as false. An empty string means no image, both when no icon is active and
        /// when the active one has no Relatie; otherwise ".png" is appended, so Relatie "deur"
        /// gives "deur.png".
        /// </summary>
        public string GeefRelatiefAfbeeldingPad(Woning woning)
        {
            var icoon = GeefActiefIcoon(woning);

            if (icoon == null || string.IsNullOrEmpty(icoon.Relatie))
                return "";
            else
                return icoon.Relatie + ".png";
        }

        /// <summary>
        /// Icons are copied one by one into a new collection, so editing the copy's icons leaves
        /// this view untouched; fields are written directly, so no events fire.
        /// </summary>
        public Weergave Copy()
            => new Weergave
            {
                mInvalshoek = Invalshoek,
                mWeergaveType = WeergaveType,
                mKoppeling = Koppeling,
                mIconen = new ObservableCollection<WeergaveIcoon>(Iconen.Select(icoon => icoon.Copy()))
            };

        #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
