/*
 * A view model holding only a constructor, a private method returning a new empty SortedList, and
 * the standard PropertyChanged plumbing.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalleNex
{
    public class ViewOpbouwViewModel : INotifyPropertyChanged
    {
  

        public ViewOpbouwViewModel()
        {}

        private SortedList GeefPlaatsingspunten()
        {
            return new SortedList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
