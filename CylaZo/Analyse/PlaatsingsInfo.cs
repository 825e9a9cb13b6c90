/*
 * Groups one model placement with its building part, relations, model definition, optional mirror
 * value and optional section name. All properties have private setters and are assigned only in
 * the constructor, so the values cannot be changed from outside after creation.
 */
using DhGeometrie;
using CylaZo.BlokDefinitie;
using System.Diagnostics;

namespace CylaZo.Analyse
{
    [DebuggerDisplay("{Relaties.Relatie}: {Plaatsing.Code}")]
    public class PlaatsingsInfo
    {
        public CylaZo.BlokDefinitie.Gebouwdeel Gebouwdeel { get; private set; }
        public CylaZo.BlokDefinitie.Relaties Relaties { get; private set;  }
        public DhGeModelPlaatsing Plaatsing { get; private set; }
        public IDhGeModelDefinitie Definitie { get; private set; }
        public double? SpiegelX { get; private set; }
        public string SnedeNaam { get; private set; }

        /// <summary>
        /// When snedeNaam is omitted, SnedeNaam stays null.
        /// </summary>
        public PlaatsingsInfo(Gebouwdeel gebouwdeel, Relaties relaties, DhGeModelPlaatsing plaatsing, IDhGeModelDefinitie definitie, double? spiegelX, string snedeNaam = null)
        {
            this.Gebouwdeel = gebouwdeel;
            this.Relaties = relaties;
            this.Plaatsing = plaatsing;
            this.Definitie = definitie;
            this.SpiegelX = spiegelX;
            this.SnedeNaam = snedeNaam;
        }
    }
}
