using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// A consequence of a Gebouwconstraint for one building part (GevolgVerplicht: a choice it
    /// must take, GevolgVerboden: choices it may not take).
    /// </summary>
    public abstract class Gevolg : INotifyPropertyChanged
    {
        protected string mGebouwdeel;

        public string Gebouwdeel
        {
            get { return mGebouwdeel; }
            set { var oudGebouwdeel = Gebouwdeel; mGebouwdeel = value; if (oudGebouwdeel != Gebouwdeel) OnPropertyChanged("Gebouwdeel"); }
        }

        public abstract Gevolg Copy();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
