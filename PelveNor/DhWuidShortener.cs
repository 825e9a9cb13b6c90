/*
 * Maps each distinct WUID string to its short form by making one batch call to an external
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhShortWUID;

namespace PelveNor
{
    public class DhWuidShortener
    {
        public static Dictionary<string, string> ShortenWuids(IEnumerable<string> wuids)
        {
            var uniqueWuids = wuids.Distinct().ToArray();
            var service = new ServiceWrapper(60, "https://services.wuid.nl/WUIDService.svc");
            var geefShortWuids = service.GeefShortWUIDs(uniqueWuids);
            // Results are paired with inputs by position, so the service must return them in input
            // order; Distinct keeps ToDictionary free of duplicate keys.
            return geefShortWuids.Zip(uniqueWuids, Tuple.Create).ToDictionary(t => t.Item2, t => t.Item1.ShortWUID);
        }
    }
}
