/*
 * Chooses a shell build-up object for a building instance and caches it, so a repeated request for
 * the same instance and alignment returns the object already made. ZoekPakketOpbouw asks the cache
 * first. On a miss it scans the instance's part objects to pick a wall, floor, roof or plain
 * build-up, then stores it under the instance as an alignment and build-up tuple. FindInCache
 * casts entries back to that tuple, so the stored shape and the lookup must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrieBewerkingen;
using DhGeometrie;
using DhObject;

namespace LantaLio
{
    class DhSchilOpbouwCache : DhGebouwModel.DhCacheClass<DhSchilOpbouwCache>
    {
        public DhSchilPakketOpbouw FindInCache(DhInstantie Instantie, DhSchilPakketOpbouw.UitlijningsOpties UitlijningWand)
        {
            DhSchilPakketOpbouw retValue = null;
            if (UseCache())
            {
                // A hit needs both the instance, compared with ==, and the alignment, compared
                // with Equals, so the same instance cached with another alignment is a miss. Each
                // entry's second item is expected to be the tuple that ZoekPakketOpbouw adds.
                var ch = ((List<Tuple<DhInstantie, object>>)GetThreadStaticList()).
                            Where(x => (x.Item1 == Instantie) && 
                                        (x.Item2 as Tuple<DhSchilPakketOpbouw.UitlijningsOpties, DhSchilPakketOpbouw>).Item1.Equals(UitlijningWand)).
                            FirstOrDefault();
                if (ch != null)
                    retValue = (ch.Item2 as Tuple<DhSchilPakketOpbouw.UitlijningsOpties, DhSchilPakketOpbouw>).Item2;
            }
            return retValue;
        }
    }

    public class DhSchilBewerking
    {

        public DhSchilBewerking()
        {

        }

        [Obsolete("ZoekPakketOpbouwViaSchilGeometrie is deprecated, please use ZoekPakketOpbouw instead.")]
        public static DhSchilPakketOpbouw ZoekPakketOpbouwViaSchilGeometrie(string Naam, double SchilUitlijning, double SchilDikte, DhSchilPakketOpbouw.eUitlijningSchil UitlijningWand, DhGeGeometrie SchilGeometrie)
        {
           return null;
        }



        /// <summary>
        /// Zoekt naar een pakketopbouw die een instantie als bron heeft.
        /// </summary>
        /// <param name="Instantie">De instantie waarvan doordefinieerd moet worden.</param>
        /// <param name="UitlijningWand">Uitlijning varend op eUitlijningSchil</param>
        /// <returns></returns>
        public static DhSchilPakketOpbouw ZoekPakketOpbouw(DhInstantie Instantie, DhSchilPakketOpbouw.UitlijningsOpties UitlijningWand)
        {
            var retValue = mSchilopbouwCache.FindInCache(Instantie, UitlijningWand);
            if (retValue == null)
            {

                // Only BDSO parts are inspected, and their lowercased names are tested by
                // substring in the fixed order wand, vloer, dak, plafond. For example, "Dakvloer"
                // becomes "dakvloer", which matches "vloer" before "dak" is tried, so a floor
                // build-up is made. A BDSO name matching none of these lets the scan go on.
                foreach (DhDbObject det in Instantie.GeefDeelObjecten())
                {
                    if (det.Klasse == DorviNo.DhDbKlasseEnum.BDSO)
                    {
                        var naam = det.Naam.ToLower();
                        if (naam.Contains("wand"))
                        {
                            retValue = new DhSchilPakketOpbouwWand(Instantie,  UitlijningWand);

                            break;
                        }
                        if (naam.Contains("vloer"))
                        {
                            retValue = new DhSchilPakketOpbouwVloer(Instantie, UitlijningWand);
                            break;
                        }
                        if (naam.Contains("dak"))
                        {
                            retValue = new DhSchilPakketOpbouwDak(Instantie, UitlijningWand);
                            break;
                        }
                        // A ceiling name ends the scan without a choice, so the plain build-up
                        // below is used.
                        if (naam.Contains("plafond"))
                        {
                            break;
                        }

                    }
                }
                if (retValue == null)
                    retValue = new DhSchilPakketOpbouw(Instantie, UitlijningWand);

                if (retValue != null)
                    mSchilopbouwCache.AddToCache(Instantie, Tuple.Create(UitlijningWand, retValue));
            }
            return retValue;
        }

        /// <summary>
        /// One static cache instance serves every call of ZoekPakketOpbouw.
        /// </summary>
        private static DhSchilOpbouwCache mSchilopbouwCache = new DhSchilOpbouwCache();

    }


}
