using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Woord dat bij het zoeken ook SynoniemVoor vindt, en omgekeerd
    /// </summary>
    public class Synoniem : CSObject<Synoniem, int>
    {
        public int SynoniemId { get; set; }
        public String Woord { get; set; }
        public String SynoniemVoor { get; set; }
    }
}
