/*
 * Option type for calculation zones. It holds the zone list and records whether every zone in it
 * is residential.
 */
using DhGebouwModel;
using Regelgeving.NEN7120;
using RegelgevingData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// 
    /// Optiegroep voor rekenzones
    /// 
    /// </summary>
    public class DhRekenZoneOptieType : SelvaToOptieType
    {

        private List<DhRekenZoneVast> mRekenZones;
        private bool mAlleZonesWoningBouw;

        public DhRekenZoneOptieType()
            : base(EPGOptimalisatieOptieType.RekenZone)
        {
            this.Naam = "Rekenzone";
            this.mRekenZones = new List<DhRekenZoneVast>();
            this.mAlleZonesWoningBouw = false;
        }

        /// <summary>
        /// Returns the list itself, so callers fill it directly before calling VerwerkRekenZones.
        /// </summary>
        public List<DhRekenZoneVast> RekenZones { get { return this.mRekenZones; } }
        /// <summary>
        /// Stays false until VerwerkRekenZones runs.
        /// </summary>
        public bool AlleZonesWoningBouw { get { return this.mAlleZonesWoningBouw; } }


        /// <summary>
        /// Starts from true and stops at the first zone whose IsWoningbouw is false, so an empty
        /// list yields true. With zones true, false, true, the loop ends after the second zone and
        /// the result is false.
        /// </summary>
        public void VerwerkRekenZones()
        {
            int jj;
            // Bepaal de initiele staat
            this.mAlleZonesWoningBouw = true;
            for (jj = 0; (jj < this.mRekenZones.Count) && (this.mAlleZonesWoningBouw); jj++)
            {
                this.mAlleZonesWoningBouw = this.mRekenZones[jj].IsWoningbouw;
            }       
        }
    }
}
