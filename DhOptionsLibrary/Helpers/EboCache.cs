using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DhObject;

namespace DhOptionsLibrary.Helpers
{
    public class EboCache
    {
        /// <summary>
        /// Static caches, shared by every EboCache and kept for the life of the process. The
        /// entries are never invalidated, so changes to the search model are not reflected in them.
        /// </summary>
        private static ConcurrentDictionary<Guid, List<EBOVerzInfoCache>> m_GetEbosFromPartobjectCache =
            new ConcurrentDictionary<Guid, List<EBOVerzInfoCache>>();

        private static ConcurrentDictionary<string, List<EBOVerzInfoCache>> m_GetEbosFromPartobjectNameCache =
            new ConcurrentDictionary<string, List<EBOVerzInfoCache>>();

        private static ConcurrentDictionary<Tuple<Guid, Guid>, List<EBOVerzInfoCache>>
            m_GetEbosFromPartobjectStructureCache =
                    new ConcurrentDictionary<Tuple<Guid, Guid>, List<EBOVerzInfoCache>>();

        public DhModel SearchModel { get; set; }
        
        /// <summary>
        /// Writes one key per line for each cache, with blank lines separating the three sections:
        /// part object guids, then names, then "partobject item" guid pairs.
        /// </summary>
        public static List<string> GenerateCacheFile()
        {
            var ret = new List<string>();
             m_GetEbosFromPartobjectCache.Keys.ToList().ForEach(x => ret.Add(x.ToString()));
             ret.Add("");
             m_GetEbosFromPartobjectNameCache.Keys.ToList().ForEach(x => ret.Add(x));
             ret.Add("");
             m_GetEbosFromPartobjectStructureCache.Keys.ToList().ForEach(x => ret.Add(x.Item1.ToString() + " " + x.Item2.ToString()));
            return ret;
        }

        /// <summary>
        /// Reads a file written by GenerateCacheFile by running each lookup again to warm the
        /// caches. Each empty line moves on to the next section; a fourth section or more is
        /// ignored.
        /// </summary>
        public void ProcessCache(string[] lines)
        {
            int category = 0;
            foreach(var l in lines)
            {
                if(string.IsNullOrEmpty(l))
                {
                    category += 1;
                    continue;
                }
                switch(category)
                {
                    case 0:
                        {
                            GetEbosFromPartobject(Guid.Parse(l));
                            break;
                        }
                    case 1:
                        {
                            GetEbosFromPartobject(l);
                            break;
                        }
                    case 2:
                        {
                            // A line in the third section must hold two guids separated by a
                            // single space, otherwise parsing throws.
                            var arr = l.Split( new char[] { ' ' } );
                            GetEbosFromPartObjectIdStructureId(Guid.Parse(arr[0]), Guid.Parse(arr[1]));
                            break;
                        }
                }

            }

        }

        internal List<EBOVerzInfoCache> GetEbosFromPartobject(Guid partobjectGuid)
        {
            // A cache hit returns the shared list itself, so callers must not change it.
            if (m_GetEbosFromPartobjectCache.TryGetValue(partobjectGuid,
                out var ret))
            {
                return ret;
            }

            var zc = new ZoekController() { CYLEBEXZoekbaar = true };

            // An unknown guid gives a null selection, which is still passed on to SelecteerDO.
            DOSel s = SearchPartObjectSelection(partobjectGuid);
            zc.SelecteerDO(s);
            var list = BOTInfo.BOTDOTDOBoom.ConvertAll(c => c.ID);

            var eboList = zc.GeefActieveEBOs(list).Select(l => new EBOVerzInfoCache(l)).ToList();

            // TryAdd keeps whichever result came first if two threads compute the same key; both
            // threads still return their own list.
            m_GetEbosFromPartobjectCache.TryAdd(partobjectGuid, eboList);

            return eboList;
        }

        private DOSel SearchPartObjectSelection(Guid guid)
        {
            foreach (DOInfo l in DOInfo.DOBijDOID.Values)
            {
                if (l.ID == guid)
                {
                    return new DOSel(l, l.SysNaam, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Matches the system name exactly. When BOT is given, the class of the owning BOT must
        /// also match by its enum name. The first match wins.
        /// </summary>
        private DOSel SearchPartObjectSelection(string name, string BOT = null)
        {
            foreach (DOInfo l in DOInfo.DOBijDOID.Values)
            {
                bool check = l.SysNaam == (name);
                if (BOT != null && check)
                {
                    check = l.DOT.BOT.KlasseEnum.ToString() == BOT;
                }

                if (check)
                {
                    return new DOSel(l, name, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads all mogelijkheden to realize a deelobject. Returns a lijst of mogelijkheden
        /// </summary>
        /// <param name="partobject">The search part object that must be realized</param>
        /// <returns>All EBOs that satisfy the recognition of this part object</returns>
        internal List<EBOVerzInfoCache> GetEbosFromPartobject(string partobject)
        {
            if (m_GetEbosFromPartobjectNameCache.TryGetValue(partobject,
                out var ret))
            {
                return ret;
            }

            var zc = new ZoekController() { CYLEBEXZoekbaar = true };

            DOSel s = SearchPartObjectSelection(partobject);
            zc.SelecteerDO(s);
            var list = BOTInfo.BOTDOTDOBoom.ConvertAll(c => c.ID);

            var eboList = zc.GeefActieveEBOs(list).Select(l => new EBOVerzInfoCache(l)).ToList();

            m_GetEbosFromPartobjectNameCache.TryAdd(partobject, eboList);

            return eboList;
        }

        /// <summary>
        /// Retrieves all possible EBO's for a given subscribe and instance in the form of a list of EBO's, which are list of
        /// basic information histories.
        /// </summary>
        /// <param name="instance">The instance of which an Opbouw is active and where the influence of the structure is sought over other EBO's</param>
        /// <param name="itemid">The ID of the item to check</param>
        internal List<EBOVerzInfoCache> GetEbosFromItem(DhInstantie instance, Guid itemid)
        {
            DhItem opbouwItem = instance.GeefItem(itemid);

            if (opbouwItem == null)
            {
                return new List<EBOVerzInfoCache>();
            }

            DhDeelObject searchPartObject = DhOptionHelperUtils.GetDefiningObject(SearchModel, opbouwItem);
            if (searchPartObject == null)
            {
                return new List<EBOVerzInfoCache>();
            }

            return GetEbosFromPartObjectIdStructureId(searchPartObject.ObjectId, opbouwItem.ObjectId);
        }

        /// <summary>
        /// Retrieves all possible EBO's for a given subscribe and instance in the form of a list of EBO's, which are list of
        /// basic information histories.
        /// </summary>
        /// <param name="definingObject">The instance of which an Opbouw is active and where the influence of the structure is sought over other EBO's</param>
        /// <param name="item">The ID of the item on the DhInstantie for which the structure is of interest</param>
        /// <returns>The possible instances for providing a realization of the part object.</returns>
        private static List<EBOVerzInfoCache> GetEbosFromPartObjectIdStructureId(Guid definingObject, Guid item)
        {
            // The key is the pair (defining part object, Opbouw item), since the same item can
            // give different candidates under another part object.
            Tuple<Guid, Guid> key = new Tuple<Guid, Guid>(definingObject, item);
            if (m_GetEbosFromPartobjectStructureCache.TryGetValue(key,
                out var ret))
            {
                return ret;
            }

            // The lookup is limited to the structure of this item, without any extra part-object
            // selections.
            ZoekController zc = new ZoekController(definingObject, item, new List<DOSel>(), false);

            

            var list = BOTInfo.BOTDOTDOBoom.ConvertAll(c => c.ID);

            var eboList = zc.GeefActieveEBOs(list).Select(l => new EBOVerzInfoCache(l)).ToList();

            m_GetEbosFromPartobjectStructureCache.TryAdd(key, eboList);

            return eboList;
        }
    }
}
