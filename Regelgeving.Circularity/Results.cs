using Newtonsoft.Json;
using Regelgeving.CommonData;
using System.Collections.Generic;

// ReSharper disable StringLiteralTypo

namespace Regelgeving.Circularity
{
    /// <summary>
    /// A class holding all results object.
    /// This class can itself be serialized.
    /// </summary>
    public class Results
    {
        #region Properties

        /// <summary>
        /// Building circularity index (BCI)
        /// </summary>
        public double BCI { get; internal set; }

        /// <summary>
        /// Material Circularity Indicator (MCI)
        /// </summary>
        public double OverallMCI { get; internal set; }

        /// <summary>
        /// Design for Disassembly (DfD)
        /// </summary>
        public double OverallDP { get; internal set; }

        /// <summary>
        /// Total cost of shadow
        /// </summary>
        public double Schaduwkosten { get; internal set; }

        /// <summary>
        /// Input Virgin
        /// </summary>
        public double InputVirgin { get; internal set; }

        /// <summary>
        /// Input Reused
        /// </summary>
        public double InputReused { get; internal set; }

        /// <summary>
        /// Input Recycled
        /// </summary>
        public double InputRecycled { get; internal set; }

        /// <summary>
        /// Output Reused
        /// </summary>
        public double OutputReused { get; internal set; }

        /// <summary>
        /// Output Recycled
        /// </summary>
        public double OutputRecycled { get; internal set; }

        /// <summary>
        /// Output Landfilled
        /// </summary>
        public double OutputLandfill { get; internal set; }

        /// <summary>
        /// Floor area
        /// </summary>
        public double FloorArea { get; internal set; }

        /// <summary>
        /// Total weight
        /// </summary>
        public double TotalWeight { get; internal set; }

        /// <summary>
        /// The number of mapped objects
        /// </summary>
        public int NrObjects { get; internal set; }

        /// <summary>
        /// The system results for the site.
        /// </summary>
        public TheSystem Site { get; internal set; }

        /// <summary>
        /// The system results for the structure.
        /// </summary>
        public TheSystem Structure { get; internal set; }

        /// <summary>
        /// The system results for the skin.
        /// </summary>
        public TheSystem Skin { get; internal set; }

        /// <summary>
        /// The system results for services.
        /// </summary>
        public TheSystem Services { get; internal set; }

        /// <summary>
        /// The system results for the space plan.
        /// </summary>
        public TheSystem SpacePlan { get; internal set; }

        /// <summary>
        /// The system results for stuff. (furniture)
        /// </summary>
        public TheSystem Stuff { get; internal set; }
        
        /// <summary>
        /// The system results for other.
        /// </summary>
        public TheSystem Other { get; internal set; }

        /// <summary>
        /// The reusable items.
        /// </summary>
        public List<object> Reusable { get; internal set; }

        /// <summary>
        /// The non-mapped items.
        /// </summary>
        public List<TheObject> NonMapped { get; internal set; }

        /// <summary>
        /// The json string for storage.
        /// </summary>
        public string JsonOutput { get; internal set;  }

        #endregion

        #region Construction

        /// <summary>
        /// Constructs an empty result. Every scalar score, share, floor area and weight starts at
        /// zero and every system result starts as null; the setters are internal, so only code in
        /// this assembly fills them in.
        /// </summary>
        public Results()
        {
            // Starts the non-mapped list empty rather than null, so callers can enumerate or count
            // it and serialization writes an empty array when nothing was left unmapped.
            NonMapped = new List<TheObject>();
            // The reusable list holds plain objects, so Newtonsoft.Json serializes each item by
            // its runtime type. It also starts empty rather than null, so a result without
            // reusable items can still be read and serialized.
            Reusable = new List<object>();
        }
        
        #endregion

    }
}
