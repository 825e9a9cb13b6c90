/*
 * Wraps EBOInfo and EBOVerzInfo by reading their identifiers and part-object lists once at
 * construction and keeping them in get-only properties. EBOVerzInfoCache builds one EBOInfoCache
 * for each EBO it contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using static CYMELIA.EBOVerzInfo;

namespace DhOptionsLibrary.Helpers
{
    /// <summary>
    /// Wrapper class around EBOInfo
    /// </summary>
    public class EBOInfoCache
    {
        public Guid BOID
        {
            get;
        }

        public List<DOInfo> DOs
        {
            get;
        }

        public DOInfo KenmerkDO
        {
            get;
        }

        public EBOInfoCache(EBOInfo x)
        {
            BOID = x.BOID;
            DOs = x.GeefDOs();
            KenmerkDO= x.KenmerkDO;
        }

        internal List<DOInfo> GeefDOs()
        {
            return DOs;
        }
    }

    /// <summary>
    /// Wrapper class around EBOVerzInfo
    /// </summary>
    public class EBOVerzInfoCache
    {
        public IEnumerable<DOInfo> NonKenmerkDOs
        {
            get;
        }

        public List<EBOInfoCache> EBOs {get;}

        public EBOVerzInfoCache(EBOVerzInfo l)
        {
            NonKenmerkDOs = l.NonKenmerkDOs;
            // Each EBO is wrapped eagerly, so this list has the same length and order as l.EBOs.
            EBOs = l.EBOs.Select(x => new EBOInfoCache(x)).ToList();
        }
    }
}
