/*
 * One conditional icon of a view: Relatie names the image, and Vereist is the condition under
 * which the icon is active.
 */
using System.ComponentModel;

namespace WoningGenerator
{
    public class WeergaveIcoon : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields start as empty strings, which Weergave treats as an unconditional icon
        /// without an image. The setters still accept null, which its IsNullOrEmpty checks treat
        /// the same way.
        /// </summary>
        private string mRelatie = "";
        public string Relatie
        {
            get { return mRelatie; }
            set
            {
                var oldValue = Relatie;
                mRelatie = value;
                if (oldValue != Relatie)
                    OnPropertyChanged("Relatie");
            }
        }

        private string mVereist = "";
        public string Vereist
        {
            get { return mVereist; }
            set
            {
                var oldValue = Vereist;
                mVereist = value;
                if (oldValue != Vereist)
                    OnPropertyChanged("Vereist");
            }
        }

        public WeergaveIcoon() { }

        /// <summary>
        /// Both strings are immutable, so the copy is independent of the original.
        /// </summary>
        public WeergaveIcoon Copy()
            => new WeergaveIcoon
            {
                mRelatie = Relatie,
                mVereist = Vereist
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
