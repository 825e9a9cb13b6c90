/*
 * Defines the record passed to every metrics listener, carrying the event kind, message,
 * operation, key, elapsed milliseconds and memory difference, plus a class holding a private list
 * of such records.
 */
using System;
using System.Collections.Generic;

namespace CylaZo.Performance
{
    public class BlokOperatie
    {
        public LogType LogType { get; set; }

        public String Melding { get; set; }

        public Int32 CacheHits { get; set; }

        public BlokOperatieType Operatie { get; set; }

        public String Invalshoek { get; set; }

        public String Sleutel { get; set; }

        public Uitvoer Uitvoer { get; set; }

        public Int64 TijdsduurMs { get; set; }

        public String Gebouwdeel { get; set; }

        public Int64 Geheugen { get; set; }
    }

    public class CacheMetrieken
    {
        private List<BlokOperatie> m_Operaties = new List<BlokOperatie>();
    }
}
