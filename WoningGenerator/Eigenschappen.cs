/*
 * Defines small model types for a generator: a relation with its post-processing recipes, a
 * level-counted cache of allowed/not-allowed results, two consequence types that raise change
 * notifications, and a view angle whose layer names are rewritten when it is constructed.
 * ToegestaanCache only works when calls come in pairs: a lookup that misses raises the level, and
 * the following BewaarToestand stores the value and lowers the level again. Invalshoek converts
 * each layer entry through two static tables, once, inside its constructors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Array = System.Array;
using LorsaLin;
using DhDocument;
using BelvoRia;

namespace WoningGenerator
{
    [DebuggerDisplay("{Relatie} ({NabewerkingsRecept})")]
    public class Relaties
    {
        public string Relatie { get; private set; }
        public List<string> NabewerkingsRecepten { get; private set; }

        public Relaties(string relatie, IEnumerable<string> nabewerkingsRecepten)
        {
            Relatie = relatie;
            // ToList takes a snapshot, so later changes to the passed sequence do not affect this
            // instance; a null sequence makes ToList throw.
            NabewerkingsRecepten = nabewerkingsRecepten.ToList();
        }

        public override string ToString()
        {
            // For example, Relatie "A" with recipes "x" and "y" gives "A (x, y)".
            return Relatie + " (" + string.Join(", ", NabewerkingsRecepten) + ")";
        }
    }


    /// <summary>
    /// Caches a bool per object key, but only while the level is above zero; the level counts
    /// lookups that missed and are still waiting for their BewaarToestand.
    /// </summary>
    public class ToegestaanCache
    {
        uint mCacheNivo = 0;
        Dictionary<object, bool> mCache = new Dictionary<object, bool>();

        public ToegestaanCache()
        {
            mCacheNivo = 0;
            mCache = new Dictionary<object, Boolean>();
        }

        public void VerhoogCacheNivo()
        {
            ++mCacheNivo;
        }

        /// <summary>
        /// Going from 1 to 0 runs through ResetCacheNivo, so the entries are cleared whenever the
        /// cache becomes inactive; at 0 the call does nothing, so the uint never wraps around.
        /// </summary>
        public void VerlaagCacheNivo()
        {
            switch (mCacheNivo)
            {
                case 0:
                    break;
                case 1:
                    ResetCacheNivo();
                    break;
                default:
                    --mCacheNivo;
                    break;
            }
        }

        public void ClearCacheInhoud()
        {
            // At level 0 the dictionary is already empty, because the constructor and
            // ResetCacheNivo are the only ways back to level 0, and both leave it empty.
            if (mCacheNivo != 0) // i.g.m. met Keuzemenu.CleanUp, anders is alles altijd False
                mCache.Clear();
        }

        public void ResetCacheNivo()
        {
            mCache.Clear();
            mCacheNivo = 0;
        }

        /// <summary>
        /// A miss returns false and raises the level, including any lookup at level 0, so the
        /// caller is expected to compute the value and pass it to BewaarToestand; a hit leaves the
        /// level unchanged. Trace: level 0, lookup gives false and level 1; a nested miss gives
        /// level 2; storing at 2 writes the entry and drops to 1; storing at 1 writes nothing and
        /// clears everything.
        /// </summary>
        public bool TryGetToestand(object Obj, out bool Toegestaan)
        {
            if (mCacheNivo == 0)
            {
                VerhoogCacheNivo();
                Toegestaan = false;
                return false;
            }

            var res = mCache.TryGetValue(Obj, out Toegestaan);
            if (!res)
                VerhoogCacheNivo();
            return res;
        }

        public void BewaarToestand(object Obj, bool IsToegestaan)
        {
            switch (mCacheNivo)
            {
                case 0:
                    // Level 0 means BewaarToestand was called without a preceding miss.
                    throw new DhException("ToegestaanCache heeft CacheNivo=0");
                case 1:
                    // The outermost result is never stored, since lowering from 1 clears the whole
                    // cache.
                    VerlaagCacheNivo();
                    break;
                default:
                    mCache[Obj] = IsToegestaan;
                    VerlaagCacheNivo();
                    break;
            }
        }

        public uint CacheNivo
        {
            get { return mCacheNivo; }
        }
    }

    /// <summary>
    /// Holds one required Keuze for a Gebouwdeel.
    /// </summary>
    public class GevolgVerplicht : Gevolg
    {
        string mKeuze;
        public string Keuze
        {
            get { return mKeuze; }
            set
            {
                var oudKeuze = Keuze;
                mKeuze = value;
                // Notifies only on a real change; string comparison is by value, so assigning an
                // equal string stays silent.
                if (oudKeuze != Keuze)
                    OnPropertyChanged("Keuze");
            }
        }

        public GevolgVerplicht()
        {
        }

        public GevolgVerplicht(string gebouwdeel, string keuze)
        {
            Gebouwdeel = gebouwdeel;
            Keuze = keuze;
        }

        public override Gevolg Copy()
        {
            // Copy writes the backing fields directly, so building the copy raises no change
            // notifications.
            return new GevolgVerplicht
            {
                mGebouwdeel = Gebouwdeel,
                mKeuze = Keuze,
            };
        }
    }

    /// <summary>
    /// Keeps the forbidden values as StringWrapper items and reports any change to the list, or to
    /// an item, as a change of "Verboden".
    /// </summary>
    public class GevolgVerboden : Gevolg
    {
        ObservableCollection<StringWrapper> mVerboden;

        public ObservableCollection<StringWrapper> Verboden
        {
            get { return mVerboden; }
            set
            {
                var oudVerboden = Verboden;
                mVerboden = value;
                // Assigning the same instance does nothing; a new collection gets a collection
                // handler plus a handler on each item it already contains.
                if (oudVerboden != Verboden)
                {
                    Verboden.CollectionChanged += Verboden_CollectionChanged;
                    AttachNotifiers(Verboden);
                    OnPropertyChanged("Verboden");
                }
            }
        }

        void AttachNotifiers(IEnumerable<StringWrapper> verboden)
        {
            foreach (var verbod in verboden)
            {
                verbod.PropertyChanged += verbod_PropertyChanged;
            }
        }

        void verbod_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Verboden");
        }

        void Verboden_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only added items get a subscription; every action, including remove and reset, still
            // reports Verboden as changed.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                AttachNotifiers(e.NewItems.OfType<StringWrapper>());
            OnPropertyChanged("Verboden");
        }

        public GevolgVerboden()
        {
        }

        public GevolgVerboden(string gebouwdeel, IEnumerable<string> verboden)
        {
            Gebouwdeel = gebouwdeel;
            Verboden = new ObservableCollection<StringWrapper>(verboden.Select(verbod => new StringWrapper(verbod)));
        }

        public override Gevolg Copy()
        {
            return new GevolgVerboden
            {
                mGebouwdeel = Gebouwdeel,
                Verboden = mVerboden == null ? null : new ObservableCollection<StringWrapper>(mVerboden.Select(verbod => new StringWrapper(verbod.Value))),
            };
        }
    }

    /// <summary>
    /// A view angle: a name, flags per scale, layers to remove and a 3D flag.
    /// </summary>
    public class Invalshoek
    {
        public string Naam { get; set; }
        public bool[] Schalen { get; set; }
        public List<string> TeVerwijderenLagen { get; set; }
        public bool Is3DInvalshoek { get; set; }
        /// <summary>
        /// Maps the numeric suffix after a dot to a sub-layer name.
        /// </summary>
        static Dictionary<string, string> subLagen = new Dictionary<string, string>() {
            {"1", "Standaard"},
            {"2", "StandaardSpecifiek"},
            {"3", "Tekst"},
            {"4", "TekstSpecifiek"},
            {"5", "Maat"},
            {"6", "MaatSpecifiek"},
            {"7", "Symbool"},
            {"8", "SymboolSpecifiek"},
            {"9", "Systeem"},
        };

        /// <summary>
        /// Maps whole numeric layer names to two-character codes.
        /// </summary>
        static Dictionary<string, string> letterLagen = new Dictionary<string, string>() {
            {"3",   "ZA"},
            {"4",   "ZC"},
            {"5",   "ZB"},
            {"15",  "AA"},
            {"25",  "AB"},
            {"35",  "YJ"},
            {"36",  "YI"},
            {"46",  "YC"},
            {"68",  "YE"},
            {"102", "YF"},
            {"103", "YG"},
            {"106", "YA"},
            {"107", "YB"},
            {"108", "YD"},
            {"109", "K1"},
            {"110", "BA"},
            {"112", "BC"},
            {"113", "BD"},
            {"114", "YH"},
            {"115", "YK"},
            {"117", "K2"},
            {"118", "BZ"},
            {"119", "K3"},
            {"120", "CA"},
            {"121", "DA"},
            {"122", "DB"},
            {"123", "DC"},
            {"124", "DD"},
            {"125", "DE"},
            {"126", "DG"},
            {"127", "DH"},
        };

        public Invalshoek()
        {
        }

        public Invalshoek(string naam, int schaalIndex, bool is3DInvalshoek, IEnumerable<string> teVerwijderenLagen)
        {
            Naam = naam;
            // Always 15 scale flags; schaalIndex must be 0 to 14, or the array index throws.
            Schalen = new bool[15];
            Schalen[schaalIndex] = true;
            Is3DInvalshoek = is3DInvalshoek;
            TeVerwijderenLagen = PreprocessInvalslagen(teVerwijderenLagen);
        }

        public Invalshoek(string naam, bool[] schalen, bool is3DInvalshoek, IEnumerable<string> teVerwijderenLagen)
        {
            Naam = naam;
            // The caller's array is stored by reference, so later changes to it show up here.
            Schalen = schalen;
            Is3DInvalshoek = is3DInvalshoek;
            TeVerwijderenLagen = PreprocessInvalslagen(teVerwijderenLagen);
        }

        /// <summary>
        /// In de DB komen de woorden 'Standaard', 'StandaardSpecifiek', 'Tekst', 'TekstSpecifiek', 'Maat',
        /// 'MaatSpecifiek', 'Symbool', 'SymboolSpecifiek', en 'Systeem' niet meer voor; en omdat in het DXML
        /// van de DB om gegaan wordt met codes ipv namen, moet de tekst naar de code worden vertaald.
        /// </summary>
        /// <param name="lagen"></param>
        private List<string> PreprocessInvalslagen(IEnumerable<string> lagen)
        {
            return lagen.Select(laag =>
                {
                    if (laag.Contains('.'))
                    {    //  codes: LWARMTEDIEN.Standaard    (laag.subLaag)
                        // Only the first two dot-separated parts are kept, e.g. "LWARMTEDIEN.3"
                        // becomes "LWARMTEDIEN.Tekst"; a suffix missing from subLagen throws
                        // KeyNotFoundException.
                        return laag.Split('.')[0] + "." + subLagen[laag.Split('.')[1]];
                    }
                    else
                    {
                        // Without a dot, the first key equal to the whole name is used.
                        var key = 
                            letterLagen.Keys.FirstOrDefault(_ => {
                                return laag.StartsWith(_ + ".") || laag == _;
                            });

                        if (!string.IsNullOrEmpty(key))
                        {
                            // Because the name equals the key, this swaps the whole name: "15"
                            // becomes "AA".
                            return laag.Replace(key, letterLagen[key]);
                        }
                        else
                        {
                            // Names without a matching key pass through unchanged, e.g. "LWAND"
                            // stays "LWAND".
                            return laag;
                        }
                    }
                }).ToList();
        }
    }

}
