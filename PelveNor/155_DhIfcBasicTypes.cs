/*
 * Creates IFC instances in one model through the native DhIfcDll sdai calls and caches them by
 * their DhIfcInstance description, so an equal description reuses the native handle already made.
 * AddInstance creates the native instance, writes GlobalId and OwnerHistory first when it is an
 * object, then passes each property to SetProperty. SetProperty writes primitive, list or
 * reference values and records every list it creates as a DhIfcAggregation, together with the
 * references appended to it. The cache entry keeps the handle with those aggregation records, and
 * FindInstance and cached AddInstance calls return them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;

namespace PelveNor
{
    public class DhIfcCacheManager
    {
        /// <summary>
        /// Native model handle used by every sdaiCreateInstanceBN call in this cache.
        /// </summary>
        private long mModel = 0;
        /// <summary>
        /// Set once to the local clock at construction and not read in this class.
        /// </summary>
        public DateTime Time { get; private set; }
        public String Application
        {
            get;
        }
        /// <summary>
        /// Holds only instances added without forceUnique. Lookup relies on how DhIfcInstance
        /// defines equality and hashing.
        /// </summary>
        private Dictionary<DhIfcInstance, DhIfcCacheEntry> mInstances = new Dictionary<DhIfcInstance, DhIfcCacheEntry>();

        public DhIfcCacheManager(long model, string application)
        {
            Time = DateTime.Now;
            mModel = model;
            Application = application;
        }

        /// <summary>
        /// Same as the overload below, but discards the aggregation records of the instance.
        /// </summary>
        public long AddInstance(DhIfcInstance instance, bool isObject = true, bool forceUnique = false)
        {
            Dictionary<string, DhIfcAggregation> aggr = null;
            return AddInstance(instance, out aggr, isObject, forceUnique);
        }

        /// <summary>
        /// Returns the native handle for the description, creating it on a cache miss. The out
        /// dictionary maps each list-valued property name to the aggregation created for it.
        /// </summary>
        public long AddInstance(DhIfcInstance instance, out Dictionary<string, DhIfcAggregation> aggregationReferences, bool isObject = true, bool forceUnique = false)
        {
            // On a hit, isObject is ignored and the stored handle and the same aggregation
            // dictionary object are returned. Nothing new is written to the model.
            if(!forceUnique && mInstances.ContainsKey(instance))
            {
                aggregationReferences = mInstances[instance].Aggregations;
                return mInstances[instance].Instance;
            }

            aggregationReferences = new Dictionary<string, DhIfcAggregation>();
            // A zero handle means creation failed, so the method throws before touching any
            // attribute.
            var ifcInstance = DhIfcDll.sdaiCreateInstanceBN(mModel, instance.EntityName);
            if (ifcInstance == 0)
                throw new DhException("Instantie " + instance.EntityName + " aanmaken niet gelukt");
            if(isObject)
            {
                // Als het een rootObject is, dan eerst de gids en dan ownerHistory toevoegen
                SetProperty(ifcInstance, "GlobalId", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.GlobalId, CreateCompressedGuidString()), aggregationReferences);
                SetProperty(ifcInstance, "OwnerHistory", new DhIfcRefValue(DhIfcCommonInstances.OwnerHistory(this)), aggregationReferences);
            }

            // Overige propertyvalue toevoegen
            foreach (var kv in instance.Properties)
                SetProperty(ifcInstance, kv.Key, kv.Value, aggregationReferences);

            // Forced instances are never cached, so FindInstance cannot find them and a later
            // equal description creates yet another instance.
            if(!forceUnique)
                mInstances.Add(instance, new DhIfcCacheEntry(ifcInstance, aggregationReferences));
            return ifcInstance;
        }

        /// <summary>
        /// Scans the cache in dictionary order and takes the first entry with the same entity name
        /// that has every given property with an Equals-equal value. Extra properties on the cached
        /// entry are allowed, so an empty propertyValues matches any cached instance of the class.
        /// If nothing matches, FirstOrDefault yields a default pair whose Key is null, and the
        /// method returns 0 with null aggregations.
        /// </summary>
        public long FindInstance(string ifcClass, Dictionary<string, DhIfcValue> propertyValues, out Dictionary<string, DhIfcAggregation> aggregations)
        {
            var node = mInstances.FirstOrDefault(kv => kv.Key.EntityName == ifcClass && propertyValues.All(propertyValue => kv.Key.Properties.ContainsKey(propertyValue.Key) && kv.Key.Properties[propertyValue.Key].Equals(propertyValue.Value))).Key;
            if(node == null)
            {
                aggregations = null;
                return 0;
            }
            aggregations = mInstances[node].Aggregations;
            return mInstances[node].Instance;
        }

        /// <summary>
        /// IFC's compressed form of a new GUID: its 128 bits, in the byte order of its hex string, as
        /// 1 character of the top 2 bits and 21 characters of 6 bits over IFC's 64 characters.
        /// </summary>
        private string CreateCompressedGuidString()
        {
            const string tekens = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";
            // Format "N" gives 32 hex digits without dashes, split into two 64-bit halves.
            string hex = Guid.NewGuid().ToString("N");
            ulong hoog = Convert.ToUInt64(hex.Substring(0, 16), 16), laag = Convert.ToUInt64(hex.Substring(16), 16);
            var uit = new char[22];
            // 22 characters of 6 bits make 132 bits, 4 more than the 128 available, so the first
            // character only takes the top 2 bits (index 0–3). Each pass emits the low 6 bits of
            // laag, then shifts the 128-bit pair right by 6, carrying hoog's low 6 bits into
            // laag's top. Example: if the hex ends in "01", the last character is tekens[1], '1'.
            for (int i = 21; i >= 0; i--)
            {
                uit[i] = tekens[(int)(laag & 63)];
                laag = (laag >> 6) | (hoog << 58);
                hoog >>= 6;
            }
            return new string(uit);
        }

        /// <summary>
        /// Writes one attribute. A primitive with a null Value and a reference of 0 are skipped
        /// silently, which leaves the attribute unset.
        /// </summary>
        public void SetProperty(long ifcInstance, string propertyName, DhIfcValue propertyValue, Dictionary<string, DhIfcAggregation> aggregationReferences)
        {
            if(propertyValue is DhIfcPrimitiveValue)
            {
                var propertyValuePrimitive = propertyValue as DhIfcPrimitiveValue;
                if(propertyValuePrimitive.Value != null)
                {
                    if (propertyValuePrimitive.Value is string)
                        DhIfcDll.sdaiPutAttrBN(ifcInstance, propertyName, (long)propertyValuePrimitive.Type, propertyValuePrimitive.Value as string);
                    else if (propertyValuePrimitive.Value is long)
                    {
                        Int64 a = (long)propertyValuePrimitive.Value;
                        DhIfcDll.sdaiPutAttrBN(ifcInstance, propertyName, (long)propertyValuePrimitive.Type, ref a);
                    }
                    else if (propertyValuePrimitive.Value is double)
                    {
                        Double a = (double)propertyValuePrimitive.Value;
                        DhIfcDll.sdaiPutAttrBN(ifcInstance, propertyName, (long)propertyValuePrimitive.Type, ref a);
                    }
                    else if (propertyValuePrimitive.Value is bool)
                    {
                        // A bool is stored as an integer, 1 for true and 0 for false, under the
                        // primitive's own type code.
                        Int64 value = ((bool)propertyValuePrimitive.Value == true ? 1 : 0);
                        DhIfcDll.sdaiPutAttrBN(ifcInstance, propertyName, (long)propertyValuePrimitive.Type, ref value);
                    }
                    else if (propertyValuePrimitive.Value is DhIfcADBValue)
                    {
                        // An ADB value is wrapped in a native ADB handle carrying adb.Path. That
                        // handle is written instead of the raw value.
                        var adb = propertyValuePrimitive.Value as DhIfcADBValue;
                        Int64 adb_value = 0;
                        if (adb.Value is string)
                            adb_value = DhIfcDll.sdaiCreateADB((long)adb.ValueType, (string)adb.Value);
                        else if (adb.Value is double)
                        {
                            Double x = (double)adb.Value;
                            adb_value = DhIfcDll.sdaiCreateADB((long)adb.ValueType, ref x);
                        }
                        DhIfcDll.sdaiPutADBTypePath(adb_value, 1, adb.Path);
                        DhIfcDll.sdaiPutAttrBN(ifcInstance, propertyName, 1, adb_value);
                    }
                    else
                        throw new DhException("Dit type waarde wordt nog niet ondersteund");
                }
            }
            else if(propertyValue is DhIfcListValue)
            {
                var propertyValueList = propertyValue as DhIfcListValue;
                // A fresh aggregation is created per list property. Because Dictionary.Add throws
                // on a duplicate key, a property name can hold only one list per aggregation
                // dictionary.
                long aggregation = DhIfcDll.sdaiCreateAggrBN(ifcInstance, propertyName);
                aggregationReferences.Add(propertyName, new DhIfcAggregation(aggregation));

                // Elements are appended in list order. Unlike top-level values, a null, bool or
                // ADB primitive inside a list throws.
                foreach(var value in propertyValueList.Values)
                {
                    if(value is DhIfcPrimitiveValue)
                    {
                        var valuePrimitive = value as DhIfcPrimitiveValue;
                        if (valuePrimitive.Value is string)
                            DhIfcDll.sdaiAppend(aggregation, (long)valuePrimitive.Type, valuePrimitive.Value as string);
                        else if (valuePrimitive.Value is long)
                        {
                            Int64 i = (long)valuePrimitive.Value;
                            DhIfcDll.sdaiAppend(aggregation, (long)valuePrimitive.Type, ref i);
                        }
                        else if (valuePrimitive.Value is double)
                        {
                            Double a = (double)valuePrimitive.Value;
                            DhIfcDll.sdaiAppend(aggregation, (long)valuePrimitive.Type, ref a);
                        }
                        else
                            throw new DhException("Dit type waarde wordt nog niet ondersteund");
                    }
                    else if(value is DhIfcRefValue)
                    {
                        // A zero reference is dropped from both the native list and Items. Since
                        // Items is a set, a reference appended twice is recorded once there.
                        if ((value as DhIfcRefValue).Reference != 0)
                        {
                            aggregationReferences[propertyName].Items.Add((value as DhIfcRefValue).Reference);
                            DhIfcDll.sdaiAppend(aggregation, (long)DhIfcPrimitiveValueType.Instance, (value as DhIfcRefValue).Reference);
                        }
                    }
                    else
                        throw new DhException("Lijsten in lijsten worden nog niet ondersteund");
                }
            }
            else if(propertyValue is DhIfcRefValue)
            {
                if((propertyValue as DhIfcRefValue).Reference != 0)
                    DhIfcDll.sdaiPutAttrBN(ifcInstance, propertyName, (long)DhIfcPrimitiveValueType.Instance, (propertyValue as DhIfcRefValue).Reference);
            }
        }
    }

    /// <summary>
    /// Pairs a native handle with its aggregation dictionary. AddInstance stores the same
    /// dictionary object it filled, so callers receiving it share it.
    /// </summary>
    public class DhIfcCacheEntry
    {
        public long Instance { get; private set; }
        public Dictionary<string, DhIfcAggregation> Aggregations { get; private set; }

        public DhIfcCacheEntry(long instance, Dictionary<string, DhIfcAggregation> aggregations)
        {
            Instance = instance;
            Aggregations = aggregations;
        }
    }

    /// <summary>
    /// Records a native aggregation handle in Id and the set of instance references appended to it.
    /// </summary>
    public class DhIfcAggregation
    {
        public long Id { get; private set; }
        public HashSet<long> Items { get; private set; }

        public DhIfcAggregation(long id, IEnumerable<long> items = null)
        {
            Id = id;
            // A null items argument gives an empty set. Otherwise the items are copied into a new
            // set, with duplicates removed.
            if(items == null)
                Items = new HashSet<long>();
            else
                Items = new HashSet<long>(items);
        }
    }
}
