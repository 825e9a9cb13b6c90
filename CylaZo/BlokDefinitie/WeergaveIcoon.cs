/*
 * Pairs a Relatie, which Weergave turns into a png path, with a Vereist condition. It also gives
 * the pair value equality, which Weergave relies on when comparing icon lists.
 */
using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
    public class WeergaveIcoon : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields start as empty strings, so a new icon counts as unconditional and
        /// GetHashCode can hash them without extra checks.
        /// </summary>
        private string mRelatie = "";
        private string mVereist = "";

        public string Relatie
        {
            get { return mRelatie; }
            set
            {
                if (mRelatie != value)
                {
                    mRelatie = value;
                    OnPropertyChanged("Relatie");
                }
            }
        }

        public string Vereist
        {
            get { return mVereist; }
            set
            {
                if (mVereist != value)
                {
                    mVereist = value;
                    OnPropertyChanged("Vereist");
                }
            }
        }

        public WeergaveIcoon Copy()
        {
            return new WeergaveIcoon
            {
                Relatie = Relatie,
                Vereist = Vereist
            };
        }

        public override int GetHashCode()
        {
            // Hashes exactly the two fields that Equals compares, so equal icons get equal hashes.
            // The hash changes whenever either property is reassigned.
            return Relatie.GetHashCode() ^ Vereist.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var ander = obj as WeergaveIcoon;
            return ander != null && Relatie == ander.Relatie && Vereist == ander.Vereist;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
