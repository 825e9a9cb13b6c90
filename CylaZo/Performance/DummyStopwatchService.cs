using System.Diagnostics;

namespace CylaZo.Performance
{
    /// <summary>
    /// Times without recording anywhere: for a run that keeps no metrics.
    /// </summary>
    public class DummyStopwatchService : IStopwatchService
    {
        public IStopwatch StartStopwatch(string naam)
        {
            return new DummyStopwatch();
        }

        private class DummyStopwatch : IStopwatch
        {
            private readonly Stopwatch mStopwatch = Stopwatch.StartNew();

            public long Stop()
            {
                mStopwatch.Stop();
                return mStopwatch.ElapsedMilliseconds;
            }
        }
    }
}
