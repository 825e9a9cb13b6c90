/*
 * Holds the data for one frame as public fields: names and material choices as strings that start
 * empty, and measurements as doubles that start at zero.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitClasses;

namespace LanlaVo.Kozijnen
{
    public class kozijn
    {
        public string naam = string.Empty;
        public string omschrijving = string.Empty;
        public string merk = string.Empty;
        public string Materiaalloos = string.Empty;
        public string Vastglas = string.Empty;
        public string Draaideelglas = string.Empty;
        public string Paneel = string.Empty;
        public string Raamdorpel = string.Empty;
        public string Vensterbank = string.Empty;
        public string LateiSet = string.Empty;
        public string LateiBlock = string.Empty;
        /// <summary>
        /// Koppenmaat through OStelRuimte have no initializer, so each reads 0 until it is
        /// assigned.
        /// </summary>
        public double Koppenmaat;
        public double Lagenmaat;
        public double Voegdikte;
        public double RaamdorpelInsteek;
        public double VensterbankInsteek;
        public double LateiHoogte;
        public double LateiInsteek;
        public double StelRuimte;
        public double HStelRuimte;
        public double BStelRuimte;
        public double OStelRuimte;

        /// <summary>
        /// hpnt and vpnt are created with each instance, so callers can add points without a null
        /// check.
        /// </summary>
        public List<XYZ> hpnt = new List<XYZ>();
        public List<XYZ> vpnt = new List<XYZ>();
    }
}
