/*
 * Describes one changed file in the working folder: its path, status and date, plus a Doorvoeren
 * flag that is set on files before they are committed. Path parts are derived from Bestandsnaam.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace CylaZo.DataProject
{
    public class ProjectBestand : INotifyPropertyChanged
    {
        public enum ProjectBestandStatus : int {Nieuw=0, Gewijzigd=1, Verwijderd=2, }

        public string StatusString 
        { 
            get
            {
                return Status.ToString();
            }
        }
        public string Bestandsnaam { get; set; }
        /// <summary>
        /// Name, folder and extension are computed from Bestandsnaam on each read. Example:
        /// Data\plan.txt gives Folder Data, BestandsnaamZonderExtensie plan and Extensie .txt.
        /// </summary>
        public string BestandsnaamZonderExtensie 
        { 
            get
            {
                return Path.GetFileNameWithoutExtension(Bestandsnaam);
            }
        }
        public string Folder 
        {
            get
            {
                return Path.GetDirectoryName(Bestandsnaam);
            }
        }
        public string Extensie
        {
            get
            {
                return Path.GetExtension(Bestandsnaam);
            }
        }
        public DateTime Datum { get; set; }
        public ProjectBestandStatus Status { get; set; }
        private bool m_Doorvoeren;
        public bool Doorvoeren
        {
            get
            {
                return m_Doorvoeren;
            }
            // Raises the event on every assignment, even when the value is unchanged.
            set
            {
                m_Doorvoeren = value;
                OnPropertyChanged("Doorvoeren");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
