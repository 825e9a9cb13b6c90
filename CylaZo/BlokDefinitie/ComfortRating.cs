/*
 * Pairs a ComfortOnderdeel with an integer rating; only Rating changes raise PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CylaZo.Annotations;

namespace CylaZo.BlokDefinitie
{
    public class ComfortRating : INotifyPropertyChanged
    {
        public ComfortOnderdeel Onderdeel { get; set; }
        private int mRating;
        public int Rating
        {
            get { return mRating; }
            set { var oldRating = Rating; mRating = value; if(oldRating != Rating) OnPropertyChanged(); }
        }

        public ComfortRating()
        {
        }

        public ComfortRating(ComfortOnderdeel onderdeel, int rating)
        {
            Onderdeel = onderdeel;
            Rating = rating;
        }

        /// <summary>
        /// Goes through the constructor, so the copy starts without subscribers.
        /// </summary>
        public ComfortRating Copy()
        {
            return new ComfortRating(Onderdeel, Rating);
        }
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
