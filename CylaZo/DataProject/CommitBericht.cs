/*
 * Holds one commit for display: its ID, author, message, time and the files it touched, with the
 * file count and the status text derived from those values on each read. None of the setters raise
 * PropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CylaZo.DataProject
{
    public class CommitBericht : INotifyPropertyChanged
    {
        public enum CommitBerichtStatus { Nieuw, Gewijzigd, Verwijderd };
        
        /// <summary>
        /// The list is created here so AantalWijzigingen can count it on a fresh instance; setting
        /// Bestanden to null later makes that count throw.
        /// </summary>
        public CommitBericht()
        {
            this.Bestanden = new List<CommitBerichtBestand>();
        }

        public Project Project { get; set; }
        public List<CommitBerichtBestand> Bestanden { get; set; }
        public int AantalWijzigingen
        {
            get
            {
                return Bestanden.Count;
            }
        }
        public string ID { get; set; }
        public CommitBerichtStatus Status { get; set; }
        public string StatusString
        {
            get
            {
                return Status.ToString();
            }
        }
        public string Auteur { get; set; }
        public string Bericht { get; set; }
        public string Tijdstip { get; set; }

        public string Info { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
