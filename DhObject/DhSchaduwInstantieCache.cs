using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using LorsaLin;
using DhDocument;

namespace DhObject
{
    //===============
    // DhSchaduwInstantieCache
    //===============
    public static class DhSchaduwInstantieCache
    {
        // Alle soorten caches worden ondersteund. Er zijn locking mechanismen ingebouwd
        // zodat het ook gebruikt kan worden in een multithreaded omgeving.
        //
        // - GeenCache:
        // Er wordt geen schaduw instantie hergebruikt. Er wordt telkens een nieuwe
        // schaduw instantie aangemaakt.
        //
        // - MemoryCache:
        // In de memory cache worden schaduw instanties in het werkgeheugen bewaard.
        //
        // - DiskCache:
        // In deze cache worden schaduwinstanties op schijf bewaard.
        // Optioneel wordt naast de disk een extra werkgeheugen structuur gebruikt
        // zodat niet telkens op disk gezocht hoeft te worden.
        // Werkt in multithreading modus.
        //

        private enum CacheType
        {
            GeenCache = 0,
            MemoryCache = 1,
            DiskCache = 2
        }

        static private CacheType mCacheType;
        static private Boolean mGebruikMemoryInDiskCache;
        static private string mCacheDirectoryNaam;
        /// <summary>
        /// The key is the Guid sequence of the build object and its sub-objects, compared by
        /// content through ListComparer, not by list reference.
        /// </summary>
        static private Dictionary<List<Guid>, DhInstantie> mMemoryCache;

        static private readonly object mLockObject;

        //-------------------------------
        // DhSchaduwInstantieCache
        //-------------------------------
        // Initialiseer de Instantie Cache op "GeenCache".
        //
        static DhSchaduwInstantieCache()
        {
            mLockObject = new object();
            // The cache starts with no caching until one of the Zet methods is called. These
            // setters take no lock, so they should not run at the same time as
            // GeefSchaduwInstantie.
            ZetGeenCache();
        }

        //------------------
        // ZetGeenCache
        //------------------
        // Deze functie kan ook bij afsluiting aangeroepen worden om VStudio
        // foutmeldingen te voorkomen in de situatie dat VStudio voortijdig
        // gestopt wordt met het uitvoeren van programma's.
        //
        static public void ZetGeenCache()
        {
            mCacheType = CacheType.GeenCache;
            mGebruikMemoryInDiskCache = false;
            mCacheDirectoryNaam = "";
            // Dropping the dictionary is also why the memory lookups only run in the modes that
            // created it.
            mMemoryCache = null;
        }

        //--------------------
        // ZetMemoryCache
        //--------------------
        static public void ZetMemoryCache()
        {
            mCacheType = CacheType.MemoryCache;
            mGebruikMemoryInDiskCache = false;
            mCacheDirectoryNaam = "";
            InitialiseerMemoryCache();
        }

        //------------------
        // ZetDiskCache
        //------------------
        static public void ZetDiskCache(string _CacheDirectoryNaam, Boolean _GebruikMemoryInDiskCache = false)
        {
            mCacheType = CacheType.DiskCache;
            mGebruikMemoryInDiskCache = _GebruikMemoryInDiskCache;
            mCacheDirectoryNaam = _CacheDirectoryNaam;
            DhBestandsSysteem.MaakDirectory(mCacheDirectoryNaam);

            // Memory cache kan gebruikt worden in combinatie met disk cache om 
            // te voorkomen dat telkens op disk gezocht moet worden.
            if (mGebruikMemoryInDiskCache)
                InitialiseerMemoryCache();
            else
                mMemoryCache = null;            
        }

        //-------------------------
        // GeefSchaduwInstantie
        //-------------------------
        //
        static public DhInstantie GeefSchaduwInstantie(DhInstantie Instantie, DhModel SchaduwModel)
        {
            DhInstantie SchaduwInstantie = null;
            DhModel OerModel = null;
            Boolean GebruikDhInstantie = false;

            switch (mCacheType)
            {
                case CacheType.GeenCache:
                    OerModel = SchaduwModel;
                    SchaduwInstantie = MaakSchaduwInstantie(Instantie, SchaduwModel);
                    break;

                case CacheType.MemoryCache:
                    {
                        // Cached instances are attached to the root model at the end, not to the
                        // shadow model they were built in, so they can be shared between shadow
                        // models.
                        OerModel = BepaalOerModel(SchaduwModel);
                        List<Guid> SchaduwGuids = NaarGuidLijst(Instantie);

                        // First lookup under the lock too, since a Dictionary read during another
                        // thread's Add may fail. It is repeated under the lock before creating, so
                        // two threads do not both build and add the same key, since Dictionary.Add
                        // would throw on a duplicate.
                        lock (mLockObject)
                            SchaduwInstantie = ZoekInMemoryCache(SchaduwGuids);

                        if (SchaduwInstantie == null)
                        {
                            Object lockObject = mLockObject;
                            Boolean lockTaken = false;
                            try
                            {
                                Monitor.Enter(lockObject, ref lockTaken);

                                // Double-checked: another thread may have added this key between
                                // the unlocked lookup and acquiring the lock.
                                SchaduwInstantie = ZoekInMemoryCache(SchaduwGuids);
                                if (SchaduwInstantie == null)
                                {
                                    SchaduwInstantie = MaakSchaduwInstantie(Instantie, SchaduwModel);
                                    VoegToeInMemoryCache(SchaduwGuids, SchaduwInstantie);
                                }
                            }
                            finally
                            {
                                if (lockTaken)
                                    Monitor.Exit(lockObject);
                            }
                        }
                    }
                    break;

                case CacheType.DiskCache:
                    {
                        OerModel = BepaalOerModel(SchaduwModel);

                        // Ter optimalisatie staat een extra indirectie memory cache toe.
                        // Deze SchaduwGuids worden gecached.
                        if (mGebruikMemoryInDiskCache)
                        {
                            List<Guid> SchaduwGuids = NaarGuidLijst(Instantie);

                            lock (mLockObject)
                                SchaduwInstantie = ZoekInMemoryCache(SchaduwGuids);

                            if (SchaduwInstantie == null)
                            {
                                string BestandsNaam = NaarBestandsNaam(Instantie);
                                // Under the lock, so the file is not read while another thread writes it.
                                lock (mLockObject)
                                    SchaduwInstantie = ZoekInDiskCache(BestandsNaam);
                                if (SchaduwInstantie == null)
                                {
                                    Object lockObject = mLockObject;
                                    Boolean lockTaken = false;

                                    try
                                    {
                                        Monitor.Enter(lockObject, ref lockTaken);

                                        // Checked again under the lock so that only one thread
                                        // writes the file for this name.
                                        SchaduwInstantie = ZoekInDiskCache(BestandsNaam);
                                        if (SchaduwInstantie == null)
                                        {
                                            SchaduwInstantie = MaakSchaduwInstantie(Instantie, SchaduwModel);
                                            VoegToeInDiskCache(BestandsNaam, SchaduwInstantie);
                                        }
                                        else
                                            GebruikDhInstantie = true;
                                    }
                                    finally
                                    {
                                        if (lockTaken)
                                            Monitor.Exit(lockObject);
                                    }
                                }
                                else
                                    GebruikDhInstantie = true;

                                {
                                    Object lockObject = mLockObject;
                                    Boolean lockTaken = false;
                                    try
                                    {
                                        Monitor.Enter(lockObject, ref lockTaken);

                                        // Memory entries are added only under the lock, and only
                                        // when they are absent, because concurrent Add calls on a
                                        // Dictionary, or a duplicate key, would fail.
                                        if (ZoekInMemoryCache(SchaduwGuids) == null)
                                            VoegToeInMemoryCache(SchaduwGuids, SchaduwInstantie);
                                    }
                                    finally
                                    {
                                        if (lockTaken)
                                            Monitor.Exit(lockObject);
                                    }
                                }
                            }
                        }
                        else
                        {
                            string BestandsNaam = NaarBestandsNaam(Instantie);
                            lock (mLockObject)
                                SchaduwInstantie = ZoekInDiskCache(BestandsNaam);
                            if (SchaduwInstantie == null)
                            {
                                Object lockObject = mLockObject;
                                Boolean lockTaken = false;

                                try
                                {
                                    Monitor.Enter(lockObject, ref lockTaken);

                                    SchaduwInstantie = ZoekInDiskCache(BestandsNaam);
                                    if (SchaduwInstantie == null)
                                    {
                                        SchaduwInstantie = MaakSchaduwInstantie(Instantie, SchaduwModel);
                                        VoegToeInDiskCache(BestandsNaam, SchaduwInstantie);
                                    }
                                    else
                                        GebruikDhInstantie = true;
                                }
                                finally
                                {
                                    if (lockTaken)
                                        Monitor.Exit(lockObject);
                                }
                            }
                            else
                                GebruikDhInstantie = true;
                        }
                    }
                    break;
        
            }

            // Every result, whether new or cached, is attached to the root model's object
            // collection before it is returned.
            SchaduwInstantie.Ouder = OerModel.Objecten;
            if (GebruikDhInstantie)
                SchaduwInstantie.BepaalBronnen();

            return SchaduwInstantie;
        }

        //-----------------------------
        // VerwijderSchaduwInstantie
        //-----------------------------
        // Deze functie wordt niet gebruikt maar staat open voor toekomstig gebruik.
        static public void VerwijderSchaduwInstantie(DhInstantie Instantie)
        {
        }

        //----------------------------------------------------------------------
        // Schaduw Instantie Cache methodes voor het memory gebruik (Private)
        //----------------------------------------------------------------------
        static private void InitialiseerMemoryCache()
        {
            mMemoryCache = new Dictionary<List<Guid>, DhInstantie>(new ListComparer<Guid>());
        }

        // Ontcijfer een DhInstantie naar een unieke lijst van Guids.
        // Gebaseerd op de bron verwijzing en de deelobjecten.
        // Het eerste element is de guid van het bouwobject, het tweede t/m laatste element 
        // de guids van de deelobjecten.
        static private List<Guid> NaarGuidLijst(DhInstantie Instantie)
        {
            // The first element is the build object's Guid, followed by the sub-objects in order,
            // so the same parts in a different order give a different key.
            DhBouwObject BouwObject = Instantie.Model[Instantie.BronVerwijzing] as DhBouwObject;
            DhDbObjectenLijst DeelObjecten = Instantie.GeefDeelObjecten();

            List<Guid> Resultaat = new List<Guid>(DeelObjecten.Count + 1);
            Resultaat.Add(BouwObject.ObjectId);
            for (int i = 0; i < DeelObjecten.Count; ++i)
                Resultaat.Add(DeelObjecten[i].ObjectId);

            return Resultaat;
        }

        // Maak een schaduwinstantie aan.
        static private DhInstantie MaakSchaduwInstantie(DhInstantie Instantie, DhModel SchaduwModel)
        {
            DhDbObjectenLijst DeelObjecten = Instantie.GeefDeelObjecten();

            DhBasisGuidLijst DeelObjectGuids = new DhBasisGuidLijst();
            DeelObjectGuids.AddRange(DeelObjecten);

            DhInstantieDefinitie SchaduwInstantie = new DhInstantieDefinitie();
            SchaduwInstantie.VulInstantie(SchaduwModel, Instantie.BronVerwijzing, DeelObjectGuids, true, true);
            SchaduwInstantie.Ouder = SchaduwModel.Objecten;

            return SchaduwInstantie;
        }

        // Zoek schaduwinstantie in het memory gebruik.
        static private DhInstantie ZoekInMemoryCache(List<Guid> SchaduwGuids)
        {
            DhInstantie Instantie = null;
            if (mMemoryCache.TryGetValue(SchaduwGuids, out Instantie))
                return Instantie;
            else
                return null;
        }

        // Voeg toe aan memory.
        static private void VoegToeInMemoryCache(List<Guid> SchaduwGuids, DhInstantie Instantie)
        {
            mMemoryCache.Add(SchaduwGuids, Instantie);
        }

        //------------------------------------------------------------
        // Schaduw Instantie Cache methodes voor het disk gebruik (Private)
        //------------------------------------------------------------
        //
        // Ontcijfer bron verwijzing en de deelobjecten naar een bestandsnaam.
        // Het eerste deel is het bouwobject, de volgende delen
        // de deelobjecten.
        static private string NaarBestandsNaam(DhInstantie Instantie)
        {
            DhBouwObject BouwObject = Instantie.Model[Instantie.BronVerwijzing] as DhBouwObject;
            DhDbObjectenLijst DeelObjecten = Instantie.GeefDeelObjecten();

            return GenereerBestandsNaam(BouwObject, DeelObjecten);
        }

        //-----------
        // Zoek schaduwinstantie op de disk.
        // Als het bestand niet bestaat wordt null teruggegeven.
        static private DhInstantie ZoekInDiskCache(string BestandsNaam)
        {
            if (DhBestandsSysteem.BestandBestaat(BestandsNaam))
            {
                DhInstantieDefinitie SchaduwInstantie = new DhInstantieDefinitie();
                DhBestandsSysteem.LeesBinair(SchaduwInstantie, BestandsNaam);
                return SchaduwInstantie;
            }

            return null;
        }

        // Voeg toe aan disk.
        static private void VoegToeInDiskCache(string BestandsNaam, DhInstantie Instantie)
        {
            DhBestandsSysteem.SchrijfBinair(Instantie, BestandsNaam);
            // Clears whatever BestandBestaat remembers for this name, so the next lookup sees the
            // file that was just written.
            DhBestandsSysteem.VergeetBestandBestaat(BestandsNaam);
        }

        // Deze functie wordt gebruikt om van een lijst van deelobjecten en een DhBouwObject
        // een bestandsnaam voor de opslag op disk te maken.
        static private string GenereerBestandsNaam(DhBouwObject BouwObject, DhDbObjectenLijst DeelObjecten)
        {
            const string SEP = "_";


            // Bepaal een onderscheidende bouwnaam. Het databasenummer geeft meer
            // stabiliteit dan de Guid. In de periode dat het object niet in de
            // database zit, wordt de Guid gebruikt.

            StringBuilder BestandsNaam = new StringBuilder();
            // A DbVolgNr of 0 means the object has no database number yet, so the Guid is used
            // instead. Example: build object 12 with sub-objects 40 and 41 gives "12_40_41.dho".
            if (BouwObject.DbVolgNr == 0)
                BestandsNaam.Append(BouwObject.ObjectId.ToString());
            else
                BestandsNaam.Append(BouwObject.DbVolgNr.ToString());

            for (int i = 0; i < DeelObjecten.Count; ++i)
            {
                BestandsNaam.Append(SEP);
                if (DeelObjecten[i].DbVolgNr == 0)
                    BestandsNaam.Append(DeelObjecten[i].ObjectId.ToString());
                else
                    BestandsNaam.Append(DeelObjecten[i].DbVolgNr.ToString());
            }

            BestandsNaam.Append(".dho");

            return Path.Combine(mCacheDirectoryNaam, BestandsNaam.ToString());
        }

        //--------------------------------
        // BepaalOerModel (Private)
        //--------------------------------
        static private DhModel BepaalOerModel(DhModel Model)
        {
            DhModel OerModel = Model;
            // Walks the BronModel chain up to the model that has no source.
            while (OerModel.BronModel != null)
                OerModel = OerModel.BronModel;

            return OerModel;
        }
    }



    //===============
    // ListComparer
    //===============
    internal class ListComparer<T> : IEqualityComparer<List<T>>
    {
        public bool Equals(List<T> x, List<T> y)
        {
            return x.SequenceEqual(y);
        }

        public int GetHashCode(List<T> obj)
        {
            // An XOR of the element hashes ignores order and cancels out duplicate Guids. Equals
            // still compares the full sequence, so this only affects how keys spread across
            // buckets.
            int Hash = 0;
            foreach (T element in obj)
                Hash = Hash ^ element.GetHashCode();
            return Hash;
        }
    }
}
