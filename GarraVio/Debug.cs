/*
 * Times a run with one shared stopwatch and prints elapsed-time lines to the console; StartTimer
 * must run first, since only it creates the stopwatch.
 */
using System;

namespace GarraVio
{
    class Debug
    {
        private static System.Diagnostics.Stopwatch stopWatch;

        public static void StartTimer()
        {
            stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Reset();
            stopWatch.Start();
            UpdateTimer("");
        }
        public static void UpdateTimer(string call)
        {
            TimeSpan ts = stopWatch.Elapsed;
            // Milliseconds / 10 gives hundredths, so 1.234 s prints 00:00:01.23 followed by ";"
            // and the call text.
            Console.WriteLine(String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
              ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10) + ";" + call);
        }
        public static void StopTimer()
        {
            UpdateTimer("");
            stopWatch.Stop();
        }
    }
}
