/*
 * Accumulates cache hit and miss statistics from BlokOperatie notifications and exposes them as
 * bindable properties. Notify keeps only hit and miss entries, adds their memory and duration to
 * running totals, can record each duration as a histogram sample, updates the averages and hit
 * percentage, and then calls RaiseProperties. RaiseProperties does work only on every eleventh
 * call: it raises change notifications and, when a histogram is wanted, smooths the samples and
 * builds a PointCollection through PointsDispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace CylaZo.Performance
{
    public class VerzamelMetriek : INotifyPropertyChanged
    {
        public BlokOperatieType OperatieType { get; set; }

        public string Operatie
        {
            get { return OperatieType.ToString(); }
        }

        public int Hits { get; set; }
        public int Misses { get; set; }
        public long TotaalGeheugen { get; set; }
        public long TotaalTijdsduur { get; set; }
        public long GeheugenGemiddeld { get; set; }
        public long TijdsduurGemiddeld { get; set; }
        public long TijdsduurSamplesOverslaan { get; set; }

        public int HitsPerc { get; set; }

        public bool BerekenHistogram { get; set; }
        /// <summary>
        /// Notify creates this list on the first hit or miss while BerekenHistogram is true. It
        /// holds durations in arrival order, truncated to int.
        /// </summary>
        public List<int> m_AlleTijdsduurSamples = null; 

        private int m_TijdsduurSamplesOvergeslagen = 0;

        /// <summary>
        /// Counts RaiseProperties calls. The body runs once this passes 10, which is on the 11th
        /// call, and then resets it to 0.
        /// </summary>
        private int UpdateInterval = 0;

        public void RaiseProperties()
        {
            UpdateInterval++;
            if (UpdateInterval > 10)
            {
                if (m_TijdsduurSamplesOvergeslagen < TijdsduurSamplesOverslaan)
                {
                    int totaal = Hits + Misses;
                    if (Misses > 0)
                    {
                        GeheugenGemiddeld = TotaalGeheugen / Misses;
                        TijdsduurGemiddeld = TotaalTijdsduur / Misses;
                    }
                    else
                    {
                        GeheugenGemiddeld = 0;
                        TijdsduurGemiddeld = 0;
                    }
                    HitsPerc = (Hits * 100) / totaal;
                }
                else
                {
                    m_TijdsduurSamplesOvergeslagen++;
                }

                if (BerekenHistogram)
                {
                    var histogram = SmoothHistogram(m_AlleTijdsduurSamples);
                    if (PointsDispatcher != null)
                    {
                        PointsDispatcher.BeginInvoke(new Action(() =>
                        {
                            // Building the points inside the dispatcher callback creates the
                            // PointCollection on that dispatcher's thread. Y is flipped as nMax
                            // minus the value, so larger values sit higher on screen. The extra
                            // first and last points at height nMax drop the outline to the
                            // baseline at both ends.
                            var nMax = histogram.Max();
                            var pc = new PointCollection();
                            pc.Add(new Point(0, nMax));
                            for (int i = 0; i < histogram.Length; i++)
                            {
                                pc.Add(new Point(i, nMax - histogram[i]));
                            }

                            pc.Add(new Point(histogram.Length - 1, nMax));

                            TotaalHistogram = pc;
                            OnPropertyChanged("TotaalHistogram");
                        }));
                    }
                }

                OnPropertyChanged("Hits");
                OnPropertyChanged("Misses");
                OnPropertyChanged("TotaalGeheugen");
                OnPropertyChanged("TotaalTijdsduur");
                OnPropertyChanged("GeheugenGemiddeld");
                OnPropertyChanged("TijdsduurGemiddeld");
                OnPropertyChanged("HitsPerc");

                UpdateInterval = 0;
            }

        }
        public System.Windows.Media.PointCollection TotaalHistogram { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copying the delegate to a local means a subscriber removed on another thread between the
        /// null check and the call cannot cause a null reference.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Dispatcher that receives the histogram points. When it is null, the histogram is still
        /// computed but never published.
        /// </summary>
        public System.Windows.Threading.Dispatcher PointsDispatcher;

        /// <summary>
        /// Applies a 0.25/0.5/0.25 moving average across the samples in arrival order. The output
        /// has the same length, and its first and last entries stay 0. For example, samples 4, 8,
        /// 12 give 0, 8, 0, where the middle value is 1 + 4 + 3.
        /// </summary>
        private int[] SmoothHistogram(List<int> originalValues)
        {
            double[] mask = { 0.25, 0.5, 0.25 };

            int[] smoothedValues = new int[originalValues.Count];

            // the first and last original values are skipped
            // to avoid index out of bounds exceptions when using the mask
            for (int i = 1; i < originalValues.Count - 1; i++)
            {
                double smoothValue = 0;
                for (int x = 0; x < mask.Length; x++)
                {
                    smoothValue += (originalValues[i - 1 + x] * mask[x]);
                }
                smoothedValues[i] = (int)smoothValue;
            }

            return smoothedValues;
        }

        internal void Notify(BlokOperatie blok, object subject)
        {
            // Any other log type leaves every counter untouched and raises no notifications.
            if (blok.LogType != LogType.CacheHit && blok.LogType != LogType.CacheMiss) return;

            if (blok.LogType == LogType.CacheHit)
                Hits++;
            else if (blok.LogType == LogType.CacheMiss)
                Misses++;

            TotaalGeheugen += blok.Geheugen;
            TotaalTijdsduur += blok.TijdsduurMs;

            if (BerekenHistogram)
            {
                if (m_AlleTijdsduurSamples == null)
                    m_AlleTijdsduurSamples = new List<int>();
                m_AlleTijdsduurSamples.Add((int)blok.TijdsduurMs);
            }

            // Averages are updated only after TijdsduurSamplesOverslaan notifications have been
            // counted as skipped, so the earliest ones do not set them.
            if (m_TijdsduurSamplesOvergeslagen >= TijdsduurSamplesOverslaan)
            {
                int totaal = Hits + Misses;
                if (Misses > 0)
                {
                    // Averages are taken over misses only: totals of 300 ms over 3 misses give
                    // 100. Hits still add to the totals.
                    GeheugenGemiddeld = TotaalGeheugen / Misses;
                    TijdsduurGemiddeld = TotaalTijdsduur / Misses;
                }
                else
                {
                    GeheugenGemiddeld = 0;
                    TijdsduurGemiddeld = 0;
                }
                // totaal is at least 1 here because this call has just counted a hit or a miss.
                // For example, 7 hits and 3 misses give 70, and 2 hits of 3 give 66 after
                // truncation.
                HitsPerc = (Hits * 100) / totaal;
            }
            else
            {
                m_TijdsduurSamplesOvergeslagen++;
            }

            RaiseProperties();
        }
    }
}
