/*
 * Maps a DhInstantie to the concrete DhKnooplijn subclass whose distinguishing sub-object ids it
 * carries, then builds and caches one object of that subclass per instance. When the definition
 * list is empty, each concrete DhKnooplijn subclass in the executing assembly is created with a
 * null instance to record its distinguishing id lists. ZoekDefinitie scores every definition
 * against the instance's sub-object ids and those of its first joint, and the highest score wins.
 * GeefKnoopLijn and IsKnoopVanType share that definition list, and VoerUitStramienEvent runs the
 * lookup from recipe runtime data and writes the geometry to the output variable.
 */
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using FenteNia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Stramien.Gevel
{
    public class DhKnooplijnManager
    {
        public static DhKnooplijn GeefKnoopLijn(DhInstantie Instantie)
        {
            if (Instantie == null)
            {
                return null;
            }

            LeesAlleKnooplijnGegevens();

            // A cache hit skips the definition search and returns the object built on an earlier
            // call for this instance.
            DhKnooplijn knoop = mKnooplijnCache.FindInCache(Instantie);
            if (knoop != null)
            {
                return knoop;
            }

            Type type = ZoekDefinitie(Instantie);
            if (type != null)
            {
                // The chosen subclass needs a constructor that takes the instance as its single
                // argument.
                knoop = Activator.CreateInstance(type, Instantie) as DhKnooplijn;
                mKnooplijnCache.AddToCache(Instantie, knoop);
                return knoop;
            }

            // A failed search is not cached, so the search runs again on the next call for the
            // same instance.
            return null;
        }

        private static Type ZoekDefinitie(DhInstantie Instantie)
        {
            if (Instantie == null)
            {
                return null;
            }

            DhBasisGuidLijst DeelObjectenIds = Instantie.GeefDeelObjectIds();
            if (DeelObjectenIds == null)
            {
                return null;
            }
            if (DeelObjectenIds.Count == 0)
            {
                return null;
            }

            // Stays null when no JointComposition item exists, its relation list is empty, or the
            // first related object is not a DhInstantie; the joint check is then skipped.
            DhBasisGuidLijst DeelObjectEersteJointInstantie = null;
            foreach (DhItemOpbouw item in Instantie.GeefOpbouwItems())
            {
                if (item.ObjectId == GalreLin.Property.JointComposition)
                {
                    if (item.Relatie == null || item.Relatie.Count == 0)
                    {
                        break;
                    }

                    DhInstantie EersteJoint = Instantie.Model[item.Relatie[0]] as DhInstantie;
                    if (EersteJoint == null)
                    {
                        break;
                    }

                    DeelObjectEersteJointInstantie = EersteJoint.GeefDeelObjectIds();
                    break;
                }
            }

            // Score is the number of required ids, plus one when the joint check passes or is
            // skipped. Example: a definition needing 2 ids whose joint ids are missing scores 2,
            // one needing 1 id that passes also scores 2, and one needing 3 that passes scores 4
            // and wins.
            var kandidaten = new List<Tuple<Type, int>>();
            foreach (Tuple<Type, List<Guid>, List<Guid>> knooplijndef in mKnoopLijnDefinities)
            {
                bool bResultaat = true;
                foreach (Guid Id in knooplijndef.Item2)
                {
                    if (!DeelObjectenIds.Contains(Id))
                    {
                        bResultaat = false;
                        break;
                    }
                }


                if (bResultaat)
                {
                    if (DeelObjectEersteJointInstantie != null)
                    {
                        bool bResultaat2 = true;
                        foreach (Guid Id in knooplijndef.Item3)
                        {
                            if (!DeelObjectEersteJointInstantie.Contains(Id))
                            {
                                bResultaat2 = false;
                                break;
                            }
                        }

                        if (!bResultaat2)
                        {
                            bResultaat = false;
                            // A failed joint check keeps the definition as a candidate, only one
                            // point lower.
                            kandidaten.Add(Tuple.Create(knooplijndef.Item1, knooplijndef.Item2.Count));
                        }
                    }

                    if (bResultaat)
                    {
                        kandidaten.Add(Tuple.Create(knooplijndef.Item1, knooplijndef.Item2.Count + 1));
                    }


                }

            }

            if (kandidaten.Count == 0)
            {
                return null;
            }

            // Sorts by descending score; List.Sort is unstable, so the winner among equal scores
            // is not fixed.
            kandidaten.Sort((x, y) => y.Item2.CompareTo(x.Item2));
            return kandidaten.FirstOrDefault()?.Item1;
        }

        public static bool IsKnoopVanType(DhInstantie Instantie, Type item)
        {
            LeesAlleKnooplijnGegevens();

            if (Instantie == null)
            {
                return false;
            }

            // Runs the definition search directly instead of going through the cache used by
            // GeefKnoopLijn.
            Type knooptype = ZoekDefinitie(Instantie);


            if (knooptype != null)
            {
                if (item.IsAssignableFrom(knooptype))
                {
                    return true;
                }
            }

            return false;
        }

        internal static bool VoerUitStramienEvent(DhReRuntimeRecept RuntimeData)
        {
            DhGeGeometrie geo = null;

            // A missing or non-DhInstantie variable value gives a null instance, so GeefKnoopLijn
            // returns null and geo stays null.
            DhKnooplijn Knoop = DhKnooplijnManager.GeefKnoopLijn(RuntimeData.Variabelen.GeefWaarde(DhReOperatieParametriseerKnooplijn.KnoopInstantie) as DhInstantie);
            if (Knoop != null)
            {
                // Properties are set here only for a knooplijn without a parent.
                if (!Knoop.HeeftParent)
                {
                    Knoop.SetPropertiesAndValues();
                }

                geo = Knoop.Geometrie();
            }


            // The output variable must exist; otherwise an error result is stored and popped from
            // DhStackTrace before returning false.
            DhReVariabele UitputVariabele = RuntimeData.Variabelen[DhReOperatieParametriseerKnooplijn.DhgUit];
            if (UitputVariabele == null)
            {
                RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Melding = DhReOperatieParametriseerKnooplijn.DhgUit + " variabele bestaat niet bij GeveldeelMaterialisatie operatie" };
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            // Writes geo, possibly null, into the output variable; a rejected value produces an
            // error result.
            if (!UitputVariabele.ControleerEnZetWaarde(geo))
            {
                RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Melding = "Variabele " + UitputVariabele.Naam + " krijgt een niet-compatibele waarde" };
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            return true;
        }

        private static void LeesAlleKnooplijnGegevens()
        {
            // Locking the shared list keeps concurrent first calls from filling it twice.
            lock (mKnoopLijnDefinities)
            {
                if (mKnoopLijnDefinities.Count == 0)
                {
                    DhInstantie instantie = null;
                    foreach (Type tp in Assembly.GetExecutingAssembly().GetTypes())
                    {
                        if (tp.IsSubclassOf(typeof(DhKnooplijn)) && !tp.IsAbstract)
                        {
                            // The null instance only lets the subclass report its id lists;
                            // duplicates are removed before storing.
                            DhKnooplijn knoopli = Activator.CreateInstance(tp, instantie) as DhKnooplijn;
                            mKnoopLijnDefinities.Add(Tuple.Create(tp, knoopli.OnderscheidendeDOIDs().Distinct().ToList(), knoopli.OnderscheidendeSamenstellingDOIDS().Distinct().ToList()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by all callers; entries are keyed by instance.
        /// </summary>
        static DhKnooplijnCache mKnooplijnCache = new DhKnooplijnCache();
        /// <summary>
        /// Each entry holds the subclass, ids required on the instance itself, and ids required on
        /// its first joint.
        /// </summary>
        private static readonly List<Tuple<Type, List<Guid>, List<Guid>>> mKnoopLijnDefinities = new List<Tuple<Type, List<Guid>, List<Guid>>>();
    }

    class DhKnooplijnCache : DhCacheClass<DhKnooplijnCache>
    {
        public DhKnooplijnCache()
            : base()
        { }

        public DhKnooplijn FindInCache(DhInstantie Instantie)
        {
            DhKnooplijn knoopli = null;

            // Returns null when caching is off, the instance is not found, or the stored value is
            // not a DhKnooplijn.
            if (UseCache())
            {
                object cachedata = FindInList(Instantie);
                if (cachedata != null)
                {
                    knoopli = cachedata as DhKnooplijn;
                }
            }

            return knoopli;
        }
    }
}
