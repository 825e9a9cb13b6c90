/*
 * Holds the starting-point texts for an EPG report and small helpers that inspect a tap water
 * system's generators. EpgUitgangspunten gathers per-category lists. Building parts such as
 * facades, floors, roofs, frames, doors, glazing and PV panels carry EpgUitgangspunt items, while
 * heating, tap water, cooling, ventilation and general carry plain strings. Hulpfuncties splits a
 * system's generators by their AdditioneelToestel flag into a preferred one and an additional one.
 * IsTapwaterSysteemVoorHeleWoning combines both lookups into one yes/no answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel;
using Regelgeving.NEN1068;
using Regelgeving.NEN8088;
using Regelgeving.NEN7120Data;
using CYMELIA.RegelgevingDienst;
using DhObject;
using DhGebouwModel.Grid;
using DhGeometrie;
using LorsaLin;
using AlbeNia;
using Regelgeving.Rapportage;
using Regelgeving.ISSO51;
using Regelgeving.CommonData;
using Regelgeving.Ventilatie;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Adds the category lists below to RegelgevingEpgUitgangspunten; the base constructor runs
    /// before they are created.
    /// </summary>
    public class EpgUitgangspunten : RegelgevingEpgUitgangspunten
    {
        /// <summary>
        /// Every list starts empty rather than null, so callers can add to any category right after
        /// construction without checking it first.
        /// </summary>
        public EpgUitgangspunten():base()
        {
            this.Gevels = new List<EpgUitgangspunt>();
            this.Vloeren = new List<EpgUitgangspunt>();
            this.Daken = new List<EpgUitgangspunt>();
            this.Kozijnen = new List<EpgUitgangspunt>();
            this.Deuren = new List<EpgUitgangspunt>();
            this.BeglazingU = new List<EpgUitgangspunt>();
            this.BeglazingZTA = new List<EpgUitgangspunt>();
            this.PVPanelen = new List<EpgUitgangspunt>();
            this.Verwarming = new List<string>();
            this.Tapwater = new List<string>();
            this.Koeling = new List<string>();
            this.Ventilatie = new List<string>();
            this.Algemeen = new List<string>();
        }

        /// <summary>
        /// EpgUitgangspunten voor gevels
        /// </summary>
        public List<EpgUitgangspunt> Gevels { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor vloeren
        /// </summary>
        public List<EpgUitgangspunt> Vloeren { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor daken
        /// </summary>
        public List<EpgUitgangspunt> Daken { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor kozijnen
        /// </summary>
        public List<EpgUitgangspunt> Kozijnen { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor deuren
        /// </summary>
        public List<EpgUitgangspunt> Deuren { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor beglazingen met U waarde
        /// </summary>
        public List<EpgUitgangspunt> BeglazingU { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor beglazingen met ZTA waarde
        /// </summary>
        public List<EpgUitgangspunt> BeglazingZTA { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor pv panelen
        /// </summary>
        public List<EpgUitgangspunt> PVPanelen { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor verwarming
        /// </summary>
        public List<string> Verwarming { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor tapwater
        /// </summary>
        public List<string> Tapwater { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor koeling
        /// </summary>
        public List<string> Koeling { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor ventilatie
        /// </summary>
        public List<string> Ventilatie { get; set; }

        /// <summary>
        /// EpgUitgangspunten voor algemeen
        /// </summary>
        public List<string> Algemeen { get; set; }
    }

    internal static class Hulpfuncties
    {
        /// <summary>
        /// Returns the first generator in Opwekkers whose AdditioneelToestel flag is false, or null
        /// when the system is null or has no such generator.
        /// </summary>
        internal static EPGResultaatTapwaterOpwekker BepaalPreferenteOpwekkerTapwater(EPGResultaatTapwaterSysteem TapSysteem)
        {
            EPGResultaatTapwaterOpwekker item = null;
            if (TapSysteem != null)
            {
                var opwekkerRange = TapSysteem.Opwekkers.Where(x => x.AdditioneelToestel == false);
                if (opwekkerRange.Count() > 0)
                {
                    // Only the first match is kept; any further non-additional generators are
                    // ignored.
                    item = opwekkerRange.ElementAt(0);
                }
            }
            return item;
        }

        /// <summary>
        /// Mirrors the preferred lookup: returns the first generator flagged as additional, or null
        /// when the system is null or none is flagged.
        /// </summary>
        internal static EPGResultaatTapwaterOpwekker BepaalAdditioneleOpwekkerTapwater(EPGResultaatTapwaterSysteem TapSysteem)
        {
            EPGResultaatTapwaterOpwekker item = null;
            if (TapSysteem != null)
            {
                var opwekkerRange = TapSysteem.Opwekkers.Where(x => x.AdditioneelToestel == true);
                if (opwekkerRange.Count() > 0)
                {
                    item = opwekkerRange.ElementAt(0);
                }
            }
            return item;
        }

        /// <summary>
        /// Without a preferred generator the answer is false, even if an additional generator
        /// exists.
        /// </summary>
        internal static bool IsTapwaterSysteemVoorHeleWoning(EPGResultaatTapwaterSysteem TapSysteem)
        {
            EPGResultaatTapwaterOpwekker preferentOpwekker = BepaalPreferenteOpwekkerTapwater(TapSysteem);
            EPGResultaatTapwaterOpwekker additioneleOpwekker = BepaalAdditioneleOpwekkerTapwater(TapSysteem);
            bool isTapwaterSysteem = false;
            if (preferentOpwekker != null)
            {
                // True when there is no additional generator, or when the preferred generator's
                // Toestelnummer differs from 8. For example, a preferred generator with number 8
                // plus an additional generator gives false, while the same preferred generator
                // alone gives true.
                isTapwaterSysteem = (additioneleOpwekker == null || preferentOpwekker.Toestelnummer != 8);
            }
            return isTapwaterSysteem;
        }
    }
}
