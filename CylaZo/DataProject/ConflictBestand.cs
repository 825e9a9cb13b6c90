/*
 * Describes one file left in conflict after a merge and which version should win. The choice lives
 * in ConflictOplossing, and three boolean views over it let a UI bind one toggle per option. Each
 * write to any of them re-announces all three, so the displayed selection follows the stored
 * value. A new instance starts at GeenOplossing, the enum's default value, so
 * MergeOplossingOnbekend reads true until another option is chosen.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CylaZo.DataProject
{
    public class ConflictBestand : INotifyPropertyChanged
    {
        public class ConflictBestandMetaData
        {
            public DateTime Datum { get; set; }
        }

        public enum ConflictBestandStatus { Nieuw, Gewijzigd, Verwijderd };
        public enum ConflictOplossen { GeenOplossing, MijnVersie, NetwerkVersie }
        public ConflictOplossen ConflictOplossing { get; set; }
        /// <summary>
        /// The three bool properties act as a radio group over ConflictOplossing. Setting any of
        /// them to true selects its own option, and all three raise events so bound
        /// controls stay in step.
        /// </summary>
        public bool MergeOplossingOnzeVersie 
        {
            get
            {
                return ConflictOplossing == ConflictOplossen.MijnVersie;
            }
            set
            {
                // Setting false leaves ConflictOplossing unchanged, so a choice only moves when
                // another option is set true; the events fire anyway, so a toggle that cleared
                // itself is redrawn from the stored state.
                if (value)
                    ConflictOplossing = ConflictOplossen.MijnVersie;
                OnPropertyChanged("MergeOplossingOnzeVersie");
                OnPropertyChanged("MergeOplossingOnbekend");
                OnPropertyChanged("MergeOplossingCentraleVersie");
            }
        }
        public bool MergeOplossingOnbekend
        {
            get
            {
                return ConflictOplossing == ConflictOplossen.GeenOplossing;
            }
            set
            {
                if (value)
                    ConflictOplossing = ConflictOplossen.GeenOplossing;
                OnPropertyChanged("MergeOplossingOnzeVersie");
                OnPropertyChanged("MergeOplossingOnbekend");
                OnPropertyChanged("MergeOplossingCentraleVersie");
            }
        }
        public bool MergeOplossingCentraleVersie
        {
            get
            {
                return ConflictOplossing == ConflictOplossen.NetwerkVersie;
            }
            set
            {
                if (value)
                    ConflictOplossing = ConflictOplossen.NetwerkVersie;
                OnPropertyChanged("MergeOplossingOnzeVersie");
                OnPropertyChanged("MergeOplossingOnbekend");
                OnPropertyChanged("MergeOplossingCentraleVersie");
            }
        }

        public string StatusString
        {
            get
            {
                return Status.ToString();
            }
        }
        public string Bestandsnaam { get; set; }
        public string Folder { get; set; }
        /// <summary>
        /// Only a date is kept per version, and neither metadata object is created by this class,
        /// so both stay null until assigned.
        /// </summary>
        public ConflictBestandMetaData LokaleVersieMetaData { get; set; }
        public ConflictBestandMetaData NetwerkVersieMetaData { get; set; }
        /// <summary>
        /// Status raises no PropertyChanged, and StatusString is not announced when Status changes.
        /// </summary>
        public ConflictBestandStatus Status { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
