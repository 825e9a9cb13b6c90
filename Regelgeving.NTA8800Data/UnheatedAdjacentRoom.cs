/*
 * Groups the envelope of one unheated adjacent room by kind: floors and windows keep their NTA
 * 8800 subclasses with the extra ground and window values, while facades, roofs, doors and panels
 * stay plain EnvelopePart.
 */
using System;
using System.Collections.Generic;
using Regelgeving.CommonData;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Unheated room (or conservatory) next to a calculation zone, with its own envelope parts.
    /// </summary>
    public class UnheatedAdjacentRoom
    {
        public UnheatedAdjacentRoom()
        {
            // Guid.Empty marks a room without an id; each list starts empty, not null, so parts
            // can be added to a new room right away.
            RoomId = Guid.Empty;
            Description = string.Empty;
            Floors = new List<NTA8800Floor>();
            Facades = new List<EnvelopePart>();
            Roofs = new List<EnvelopePart>();
            Windows = new List<NTA8800Window>();
            Doors = new List<EnvelopePart>();
            Panels = new List<EnvelopePart>();
        }

        public Guid RoomId { get; set; }
        public string Description { get; set; }
        public List<NTA8800Floor> Floors { get; set; }
        public List<EnvelopePart> Facades { get; set; }
        public List<EnvelopePart> Roofs { get; set; }
        public List<NTA8800Window> Windows { get; set; }
        public List<EnvelopePart> Doors { get; set; }
        public List<EnvelopePart> Panels { get; set; }
    }
}
