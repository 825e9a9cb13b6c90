using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    #region DhGeSnede
    /// <summary>
    /// Deze class implementeert de geometrische bewerkingen die nodig zijn om van een driedimensionaal model 
    /// tweedimensionale snedes en aanzichten te maken, zowel deminsionale als dimensie vrije snedes en aanzichten.
    /// </summary>
    public partial class DhGeSnede
    {
        #region fields en attributen

        /// <summary>
        /// Hulp class voor het bijhouden van de informatie die nodig is bij het projecteren van elementen.
        /// </summary>
        private partial class UniekPlaatsingsKenmerk
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            public UniekPlaatsingsKenmerk(string code, DhGeRichting lokaleKijkrichting, bool snijdtSnedeVlak, DhGe2DVlakvormigePlaatsing vlakPlaatsing)
            {
                Code = code;
                LokaleKijkrichting = lokaleKijkrichting;
                SnijdtSnedeVlak = snijdtSnedeVlak;
                VlakPlaatsing = vlakPlaatsing;
                return;
            }

            /// <summary>
            /// Comparer.
            /// </summary>
            public override bool Equals(object obj)
            {
                // A null argument also fails this type test, so Equals(null) returns false instead
                // of throwing.
                if (!(obj is UniekPlaatsingsKenmerk))
                {
                    return false;
                }

                var oth = obj as UniekPlaatsingsKenmerk;
                // All four parts must match. Code uses string value equality, so two null codes
                // count as equal.
                return
                    Code == oth.Code &&
                    LokaleKijkrichting.Equals(oth.LokaleKijkrichting) &&
                    SnijdtSnedeVlak == oth.SnijdtSnedeVlak &&
                    VlakPlaatsing == oth.VlakPlaatsing;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Debug text. A missing plane placement prints "null" instead of its height info, but
            /// the view direction is always read.
            /// </summary>
            public override string ToString()
            {
                // {1:F} to {3:F} print the view direction components with the current culture's
                // fixed-point format.
                return string.Format("{0}, ({1:F} {2:F} {3:F}), {4}, {5}", Code, LokaleKijkrichting.x, LokaleKijkrichting.y, LokaleKijkrichting.z, SnijdtSnedeVlak,
                    VlakPlaatsing == null ? "null" : string.Format("{0} {1}", VlakPlaatsing.HoogteInfo.ElementHoogte, VlakPlaatsing.HoogteInfo.ReferentieHoogte));
            }
        }

        /// <summary>
        /// Hulp class voor het opslaan van een verstek oplossing
        /// </summary>
        private class Verstek
        {
            public Aanzicht Aanzicht1 { get; private set; }
            public Aanzicht Aanzicht2 { get; private set; }
            public DhGeBasisVlakPlat VerstekVlak { get; private set; }

            /// <summary>
            /// Stores the two views that meet in a mitre and the flat plane that separates them.
            /// Nothing is checked or copied.
            /// </summary>
            public Verstek(Aanzicht aanzicht1, Aanzicht aanzicht2, DhGeBasisVlakPlat verstekVlak)
            {
                Aanzicht1 = aanzicht1;
                Aanzicht2 = aanzicht2;
                VerstekVlak = verstekVlak;
            }

            /// <summary>
            /// Reads Code from both views, so both must be set before this is called.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0} en {1}", Aanzicht1.Code, Aanzicht2.Code);
            }
        }

        /// <summary>
        /// Hulp class voor het opslaan van het resultaat van een projectie.
        /// </summary>
        private class SnedeAanzicht
        {
            /// <summary>
            /// De code van de plaatsing die centraal staat in deze SnedeAanzicht.
            /// </summary>
            public string HoofdPlaatsingsCode { get; private set; }

            /// <summary>
            /// De elementen van het onderdeel die gesneden worden.
            /// </summary>
            public List<Tuple<string, DhGeElement>> Snede { get; private set; }

            /// <summary>
            /// De delen van het onderdeel die niet gesneden worden.
            /// </summary>
            public List<Tuple<string, DhGeSegment, DhGeObjectId>> Aanzicht { get; private set; }

            /// <summary>
            /// Geeft aan of dit resultaat een snede is (true) of een aanzicht (false).
            /// </summary>
            public bool extrusieInKijkrichting { get; private set; }

            /// <summary>
            /// Constructor voor een snede
            /// </summary>
            public SnedeAanzicht(string hoofdPlaatsingsCode, List<Tuple<string, DhGeElement>> snede)
            {
                // This constructor fills only Snede and leaves Aanzicht null. The flag set below
                // tells callers which list holds the result.
                HoofdPlaatsingsCode = hoofdPlaatsingsCode;
                Snede = snede;
                extrusieInKijkrichting = true;
            }

            /// <summary>
            /// Constructor voor een aanzicht.
            /// </summary>
            public SnedeAanzicht(string code, List<Tuple<string, DhGeSegment, DhGeObjectId>> aanzicht)
            {
                // The flag is left at its default false, which marks an elevation. Only Aanzicht
                // is filled, and Snede stays null.
                HoofdPlaatsingsCode = code;
                Aanzicht = aanzicht;
            }

            /// <summary>
            /// Debug info string.
            /// </summary>
            public override string ToString()
            {
                // Counts only the list that matches the flag, because the other list is null for
                // this kind of result.
                return string.Format("{0} {1} {2}", HoofdPlaatsingsCode, extrusieInKijkrichting, extrusieInKijkrichting ? Snede.Count : Aanzicht.Count);
            }
        }

        /// <summary>
        /// Opties voor het maken van snedes en aanzichten.
        /// </summary>
        public enum DoorsnedeOpties
        {
            /// <summary>
            /// Snede en aanzicht.
            /// </summary>
            SnedeEnAanzicht,

            /// <summary>
            /// Alleen snede.
            /// </summary>
            Snede,

            /// <summary>
            /// Alleen aanzicht.
            /// </summary>
            Aanzicht
        }
        #endregion

        #region operations
        #endregion
    }
    #endregion
}
