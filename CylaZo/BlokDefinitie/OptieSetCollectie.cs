/*
 * Keeps an ordered list of option sets and raises PropertyChanged when that list is replaced. Copy
 * and VulAan each build a new collection by applying the matching OptieSet operation to every set
 * in order, leaving this instance unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
    public class OptieSetCollectie : INotifyPropertyChanged
    {

        private ObservableCollection<OptieSet> mOptieSets = new ObservableCollection<OptieSet>();
        public ObservableCollection<OptieSet> OptieSets 
        {
            get { return mOptieSets; }
            set
            {
                var oudeValue = OptieSets;
                mOptieSets = value;
                // Only replacing the whole list raises the event; adding or removing sets is
                // reported by the ObservableCollection itself.
                if (oudeValue != OptieSets)
                {
                    OnPropertyChanged();
                }
            }
        }

        public OptieSetCollectie()
        {
        }

        public OptieSetCollectie(ObservableCollection<OptieSet> optieSets)
        {
            OptieSets = optieSets;
        }

        /// <summary>
        /// All sets are rebound to the same gebouwdelen, so every Id used in any set must be found
        /// there.
        /// </summary>
        public OptieSetCollectie Copy(IEnumerable<Gebouwdeel> gebouwdelen)
        {
            return new OptieSetCollectie(
                new ObservableCollection<OptieSet>(OptieSets.Select(optieSet => optieSet.Copy(gebouwdelen)))
            );
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each set is reordered and completed against the same Woning; the count and order of sets
        /// stay the same.
        /// </summary>
        public OptieSetCollectie VulAan(Woning definitie)
        {
            return
                new OptieSetCollectie(
                    new ObservableCollection<OptieSet>(
                        OptieSets.Select(
                            optieSet =>
                                optieSet.VulAan(
                                    definitie
                                )
                            )
                        )
                    );
        }
    }
}
