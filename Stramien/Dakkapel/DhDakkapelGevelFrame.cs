/*
 * Builds a dormer front frame from a model instance by walking its build-up items and wrapping the
 * related sub-instance of each item whose identifier matches one of four fixed values as a bottom,
 * left, right or top connection part. A connection whose item is absent or has no relation stays
 * null.
 */
using System;
using DhObject;
using LorsaLin;
using TelroRix;
using DhGeometrie;

namespace Stramien.Dakkapel
{   
    class DhDakkapelGevelFrame : DhDakkapelOnderdeel
    {
        /// <summary>
        /// Each constant is parsed into a Guid and compared with an item's ObjectId to pick which
        /// connection property to fill.
        /// </summary>
        private const string OpbouwGevelframeOnderaansluiting = "4764cfa6-5c43-42b7-9031-42df4842a639";
        private const string OpbouwGevelframeAansluitingrechts = "a0100dbb-3571-46ed-9068-ea7930b8684d";
        private const string OpbouwGevelframeAansluitinglinks = "918beb76-94b9-4ff7-991f-74dcfde51c7a";
        private const string OpbouwGevelframeBovenaansluiting = "7f3e1db6-4b2a-4a52-b070-495a798d2064";

        public DhDakkapelGevelOnderdeel Onderaansluiting { get; set; }
        public DhDakkapelGevelOnderdeel Aansluitingrechts { get; set; }
        public DhDakkapelGevelOnderdeel Aansluitinglinks { get; set; }
        public DhDakkapelGevelOnderdeel Bovenaansluiting { get; set; }

        public DhDakkapelGevelFrame(DhInstantie instantie) : base(instantie)
        {
            // When two items share an identifier, the later one wins, since each match overwrites
            // its property.
            foreach (DhItemOpbouw items in (DhBasisObjectenLijst)Instantie.GeefOpbouwItems())
            {
                if (items.Relatie != null)
                {
                    // Only the first related object is used, and an entry that is not a
                    // DhInstantie reaches the part as null.
                    DhInstantie subinstantie = Instantie.Model[items.Relatie[0]] as DhInstantie;
                    if (items.ObjectId == new Guid(OpbouwGevelframeOnderaansluiting)) { Onderaansluiting = new DhDakkapelGevelOnderdeel(subinstantie, DhDakkapelGevelOnderdeel.WelkeGevelFrameAansluiting.Onder); }
                    else if (items.ObjectId == new Guid(OpbouwGevelframeAansluitinglinks)) { Aansluitinglinks = new DhDakkapelGevelOnderdeel(subinstantie, DhDakkapelGevelOnderdeel.WelkeGevelFrameAansluiting.Links); }
                    else if (items.ObjectId == new Guid(OpbouwGevelframeAansluitingrechts)) { Aansluitingrechts = new DhDakkapelGevelOnderdeel(subinstantie, DhDakkapelGevelOnderdeel.WelkeGevelFrameAansluiting.Rechts); }
                    else if (items.ObjectId == new Guid(OpbouwGevelframeBovenaansluiting)) { Bovenaansluiting = new DhDakkapelGevelOnderdeel(subinstantie, DhDakkapelGevelOnderdeel.WelkeGevelFrameAansluiting.Boven); }
                }
            }
        }
    }
}
