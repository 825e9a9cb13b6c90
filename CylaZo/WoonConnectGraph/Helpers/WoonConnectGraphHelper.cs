using DorviNo;
using System;
using System.Collections.Generic;
using System.Linq;
using CylaZo.BlokDefinitie;
using ElriTra;
using NLog;

namespace CylaZo.WoonConnectGraph.Helpers
{
    /// <summary>
    /// Indices here are zero-based; the byte values are index + 1, so byte 0 is never produced for
    /// a found item.
    /// </summary>
    public static class WoonConnectGraphHelper
    {
        /// <summary>
        /// Geeft de woonconnect gebouwdeel optie naam bij de index id in een gebouwdeel
        /// </summary>
        /// <param name="gebouwdeel"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GeefOptieNaamObvIndexInGebouwdeel(Gebouwdeel gebouwdeel, int index)
        {
            string res = null;
            var gebouwdeelOptie = GeefOptieObvIndexInGebouwdeel(gebouwdeel, index);
            if (gebouwdeelOptie != null)
            {
                res = gebouwdeelOptie.Naam;
            }
            return res;
        }

        /// <summary>
        /// Geeft de woonconnect gebouwdeel optie bij de index id in een gebouwdeel
        /// </summary>
        /// <param name="gebouwdeel"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static GebouwdeelOptie GeefOptieObvIndexInGebouwdeel(this Gebouwdeel gebouwdeel, int index)
        {
            var res = (GebouwdeelOptie)null;
            // Out-of-range index, including negative, returns null instead of throwing.
            if (index >= 0 && index < gebouwdeel.Opties.Count)
            {
                res = gebouwdeel.Opties[index];
            }

            return res;
        }

        /// <summary>
        /// Geeft de woonconnect materiaalbrok optie bij de index id in een materiaalbrok
        /// </summary>
        /// <param name="materiaalbrok"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static MateriaalbrokOptie GeefOptieObvIndexInMateriaalbrok(Materiaalbrok materiaalbrok, int index)
        {
            var res = (MateriaalbrokOptie)null;
            if (index >= 0 && index < materiaalbrok.Opties.Count)
            {
                res = materiaalbrok.Opties[index];
            }
            return res;
        }

        /// <summary>
        /// Geeft de woonconnect materiaalnaam bij de bij de index id in een materiaalbrok
        /// </summary>
        /// <param name="materiaalbrok"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GeefMateriaalNaamObvIndexInMateriaalbrok(Materiaalbrok materiaalbrok, int index)
        {
            string res = null;
            var mat = GeefMateriaalObvIndexInMateriaalbrok(materiaalbrok, index);
            if (mat != null)
            {
                res = mat.Naam;
            }
            return res;
        }

        /// <summary>
        /// Geeft de woonconnect materiaal bij de bij de index id in een materiaalbrok
        /// </summary>
        /// <param name="materiaalbrok"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Materiaal GeefMateriaalObvIndexInMateriaalbrok(this Materiaalbrok materiaalbrok, int index)
        {
            Materiaal res = null;
            List<Materiaal> materialen = materiaalbrok.AlleMaterialenCached;
            // Count() and ElementAt on a List run in constant time through the IList fast path.
            if (index >= 0 && index < materialen.Count())
            {
                res = materialen.ElementAt(index);
            }
            return res;
        }

        /// <summary>
        /// Geeft index van een materiaal in een materiaalbrok, conform indexen van CylaZoEventNotification
        /// </summary>
        /// <param name="materiaalbrok"></param>
        /// <param name="materiaal"></param>
        /// <returns></returns>
        public static int GeefIndexObvMateriaalInMateriaalbrok(Materiaalbrok materiaalbrok, Materiaal materiaal)
        {
            // Matches by name, not by reference, so a different instance with the same name is
            // found; -1 if absent.
            int index = materiaalbrok.AlleMaterialenCached.FindIndex(m=>m.Naam == materiaal.Naam);
            return index;
        }

        /// <summary>
        /// Geeft de bytewaarde zoals CylaZoEventNotification het gebruikt
        /// </summary>
        /// <param name="materiaalbrok"></param>
        /// <param name="materiaal"></param>
        /// <returns></returns>
        public static byte GeefByteWaardeVanMateriaalInMateriaalbrok(this Materiaalbrok materiaalbrok, Materiaal materiaal)
        {
            // Index -1 for an absent material gives byte 0; an index of 255 or more wraps, e.g.
            // 255 + 1 = 256 becomes 0.
            return (byte)(GeefIndexObvMateriaalInMateriaalbrok(materiaalbrok, materiaal) + 1);
        }

        /// <summary>
        /// Geeft index van een optie in een gebouwdeel, conform indexen van CylaZoEventNotification
        /// </summary>
        /// <param name="gebouwdeel"></param>
        /// <param name="optie"></param>
        /// <returns></returns>
        public static int GeefIndexObvOptieInGebouwdeel(Gebouwdeel gebouwdeel, GebouwdeelOptie optie)
        {
            // Matches by reference equality, unlike the material lookup by name.
            int index = gebouwdeel.Opties.ToList().FindIndex(o => o == optie);
            return index;
        }

        /// <summary>
        /// Geeft de bytewaarde zoals CylaZoEventNotification het gebruikt
        /// </summary>
        /// <param name="gebouwdeel"></param>
        /// <param name="optie"></param>
        /// <returns></returns>
        public static byte GeefByteWaardeVanOptieInGebouwdeel(this Gebouwdeel gebouwdeel, GebouwdeelOptie optie)
        {
            // Same +1 mapping as for materials: not found gives 0, and it wraps at 256.
            return (byte)(GeefIndexObvOptieInGebouwdeel(gebouwdeel, optie) + 1);
        }

        /// <summary>
        /// Geeft de index van een keuze in een sitereferentie
        /// </summary>
        /// <param name="siteReferentie"></param>
        /// <param name="keuze"></param>
        /// <returns></returns>
        private static int GeefIndexObvKeuzeInSitereferentie(SiteReferentie siteReferentie, string keuze)
        {
            // Only choice-type site references have Keuzes indexed here; numeric and text ones
            // throw.
            if (siteReferentie.IsNumeriekeOptie || siteReferentie.IsTekstOptie)
            {
                throw new ApplicationException("SiteReferentie, alleen keuze sitereferentie wordt tot nu toe ondersteund");
            }
            // If no keuze matches, foundKeuze is null and IndexOf is -1 unless a null entry
            // exists, giving byte 0.
            var foundKeuze = siteReferentie.Keuzes.FirstOrDefault(k => k.Value == keuze);
            int res = siteReferentie.Keuzes.IndexOf(foundKeuze);
            return res;
        }

        public static byte GeefByteWaardeVanKeuzeInSitereferentie(this SiteReferentie siteReferentie, string keuze)
        {
            return (byte)(GeefIndexObvKeuzeInSitereferentie(siteReferentie, keuze) + 1);   
        }

        /// <summary>
        /// Geef de sitereferentie waarde uit een keuze gegeven de index nummer
        /// </summary>
        /// <param name="siteReferentie"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GeefsiteReferentieWaardeObvKeuzeIndexInSiteReferentie(this SiteReferentie siteReferentie, int index)
        {
            if (siteReferentie.IsNumeriekeOptie || siteReferentie.IsTekstOptie)
            {
                throw new ApplicationException("SiteReferentie, alleen keuze sitereferentie wordt tot nu toe ondersteund");
            }          
            // Index is zero-based here; a byte value from GeefByteWaardeVanKeuzeInSitereferentie
            // needs 1 subtracted first. Out of range throws ArgumentOutOfRangeException.
            return siteReferentie.Keuzes.ElementAt(index).Value;
        }

        /// <summary>
        /// Geeft een unieke optiebit voor een optie in een gebouwdeel
        /// </summary>
        /// <param name="gebouwdeelOpties"></param>
        /// <param name="optie"></param>
        /// <returns></returns>
        public static uint GeefOptiebit(this System.Collections.ObjectModel.Collection<GebouwdeelOptie> gebouwdeelOpties, GebouwdeelOptie optie)
        {
            return GeefOptiebit(gebouwdeelOpties.IndexOf(optie));

        }

        /// <summary>
        /// Geeft een unieke optiebit voor een optie in een materiaalbrok
        /// </summary>
        /// <param name="materiaalbrokOpties"></param>
        /// <param name="optie"></param>
        /// <returns></returns>
        public static uint GeefOptiebit(this System.Collections.ObjectModel.Collection<MateriaalbrokOptie> materiaalbrokOpties, MateriaalbrokOptie optie)
        {
            return GeefOptiebit(materiaalbrokOpties.IndexOf(optie));
            
        }

        /// <summary>
        /// Geef een waarde die als bitpatroon gelezen kan worden
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private static uint GeefOptiebit(int index)
        {
            // Shifted by one so bit 0 stays free, e.g. index 0 gives 2 and index 2 gives 8; a
            // not-found index of -1 gives 1. C# masks the shift count to 5 bits, so index 31 gives
            // 1 again.
            return (uint)1 << (index + 1);
        }

        public static void LogGraphException(this Exception e, Logger logger, string location)
        {
            string tag = "";
            // Adds the tag only for DhDbException, so log lines look like "...tijdens X|tag=T|".
            if (e is DhDbException)
                tag = string.Format("|tag={0}|", (e as DhDbException).Tag);
            logger.Error(e, "Exceptie in ElriTra tijdens {0}{1}", location, tag);
        }


        public static bool BevatMateriaal(this Materiaalbrok materiaalbrok, Materiaal materiaal)
        {
            // A null material returns false rather than throwing.
            return materiaal != null && materiaalbrok.AlleMaterialenCached.Any(m => m.Naam == materiaal.Naam);
        }
    }
}
