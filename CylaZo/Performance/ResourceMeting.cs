/*
 * Takes snapshots of wall-clock time and, when enabled, managed heap size, then subtracts a start
 * snapshot from a later one to get elapsed milliseconds and memory growth.
 */
using System;

namespace CylaZo.Performance
{
    public class ResourceMetingConfiguratie
    {
        public static Boolean GeheugenMetingActief { get; set; }
    }

    public class ResourceMeting
    {
        public Int64 GeheugenMeting;

        public DateTime TijdMeting;

        private static Int64 MeetGeheugen()
        {
            Int64 geheugen = 0;
            if (ResourceMetingConfiguratie.GeheugenMetingActief)
            {
                // Passing true lets a garbage collection run before reading, so each measurement
                // is slower but leaves out collectable garbage.
                geheugen = GC.GetTotalMemory(true);
            }

            return geheugen;
        }

        public Int64 GeheugenVerschil(ResourceMeting start)
        {
            return GeheugenMeting - start.GeheugenMeting;
        }

        public Int64 Tijdsverschil(ResourceMeting start)
        {
            // Convert.ToInt64 rounds to nearest even, so 2.5 ms becomes 2 and 3.5 ms becomes 4.
            return Convert.ToInt64((TijdMeting - start.TijdMeting).TotalMilliseconds);
        }

        public static ResourceMeting Meting
        {
            get
            {
                return new ResourceMeting
                {
                    TijdMeting = DateTime.Now,
                    GeheugenMeting = MeetGeheugen()
                };
            }
        }
    }
}
