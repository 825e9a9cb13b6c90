/*
 * Keeps a whole model in memory: a keyed set of database objects (one of them a model-info object
 * found by a fixed Guid, which owns the item containers and the item table) and an index of back
 * references that records, for each target, who points at it and by which reference type. The set
 * is filled from the database (Lezen for everything, LezenIncompleet and LezenUitBron for only
 * containers and model info), from a binary stream or from XML. Each of these loaders rebuilds the
 * model info, and most then run Converteer to lift the stored model version step by step to the
 * expected one. Edits go through VoegObjectToe and VerwijderObject, which keep the back-reference
 * index in step and collect removed ids in mVerwijderd. Opslaan checks change statuses, works out
 * what has to be deleted, writes to the database in a fixed order and then resets the statuses.
 * The query methods return Guid lists, built either by scanning the objects or by reading
 * back-reference entries.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Common.Logging;
using LorsaLin;
using DhDbData;
using DhDbData.Info;
using DorviNo;

namespace DhObject
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients get no generated class interface, so only
    /// interfaces the class implements explicitly are reachable through COM.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhModel : DhBasisObject
    {
        /// <summary>
        /// Used as the XML element name for the model and as context in XML version errors.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhModel";
        /// <summary>
        /// Id of the single model-info object inside mObjecten. The constructors, VulModelInfo and
        /// Converteer all look the info object up by this key.
        /// </summary>
        private static readonly Guid mInfoGuid = new Guid("180B5642-A406-4ab6-9C6C-586007F033A4");

        /// <summary>
        /// Name that GeefItemContainer gives to every item container it creates.
        /// </summary>
        private const string mItemContainerNaam = "_Standaard";

        //Als het model met een verhoogt model, verhoog dan ook deze versie!
        //Dit beïnvloedt ook andere programma's waar geen conversieprocedures
        //beschikbaar zijn!
        private const int mVerwachteModelVersie = 18;

        /// <summary>
        /// Every object of the model keyed by ObjectId, including the model-info object and all
        /// item containers. Bulk loaders clear it and refill it.
        /// </summary>
        private DhDbObjecten mObjecten;
        /// <summary>
        /// Database the model reads from and writes to. LeesObjectUitDb, Opslaan and the completion
        /// methods pass it to the data layer.
        /// </summary>
        private Guid mDatabaseId;
        /// <summary>
        /// Group database. LezenIncompleet reads from it, and DatabaseSpecIdVoorWuids prefers it
        /// over mDatabaseId.
        /// </summary>
        private Guid mDatabaseGroepId;
        /// <summary>
        /// Change counter starting at 1. It is raised by VerhoogWijzigNummer, and by the
        /// WijzigNummer getter when the source model's counter has moved.
        /// </summary>
        private int mWijzigNummer = 1;
        /// <summary>
        /// Ids of objects removed since the last save. Opslaan deletes these from the database and
        /// then empties the set. ZoekHetOpslaanWerkUit drops ids that were re-added as new or that
        /// no longer exist in the database.
        /// </summary>
        private HashSet<Guid> mVerwijderd;
        /// <summary>
        /// Back-reference index: per target object, lists of referrers grouped by reference type.
        /// MaakCacheVerwijzingen, MaakTerugVerwijzingen and Merge rebuild it from the objects' own
        /// references.
        /// </summary>
        private DhDbObjectenTerugVerwijzingen mTerugVerwijzingen;
        private string mNaam;
        /// <summary>
        /// Cached pointer to the info object held in mObjecten. VulModelInfo and Converteer refresh
        /// it after every load, so it never points into an earlier object set.
        /// </summary>
        private DhModelInfo mModelInfo;
        /// <summary>
        /// True after a full load, a stream read or LezenUitBron; false after LezenIncompleet or
        /// MaakHetTochPartieel. MaakTerugVerwijzingCompleet only queries the database for relations
        /// while this is false.
        /// </summary>
        private bool mIsCompleet;
        /// <summary>
        /// Optional source model. DatabaseSpecIdVoorWuids takes its id first, and WijzigNummer
        /// follows its change counter.
        /// </summary>
        private DhModel mBronModel;
        private object mInstantiesModel;
        /// <summary>
        /// Source change counter seen at the last WijzigNummer read, used to notice that the source
        /// moved since then.
        /// </summary>
        private int mBronWijzigNummer;

        static ILog mLogger = LogManager.GetLogger<DhModel>();

        /// <summary>
        /// Creates an empty model whose only object is a fresh model-info object at the expected
        /// version.
        /// </summary>
        public DhModel() : this(true)
        {
        }

        /// <summary>
        /// Sets up empty collections linked back to this model and places a new model-info object,
        /// marked new, in the object set. Saving the model therefore inserts the info object like
        /// any other object.
        /// </summary>
        private DhModel(bool maakSchaduwModel)
        {
            mObjecten = new DhDbObjecten();
            mVerwijderd = new HashSet<Guid>();
            mTerugVerwijzingen = new DhDbObjectenTerugVerwijzingen();
            mTerugVerwijzingen.Ouder = this;
            mModelInfo = new DhModelInfo(mInfoGuid);
            mModelInfo.WijzigStatus = eWijzigStatus.DhNieuw;
            mModelInfo.ModelVersie = mVerwachteModelVersie;
            // The info object lives in the object set itself, so serialisation, equality and
            // Opslaan handle it along with the rest.
            mObjecten.Add(mModelInfo);
            mObjecten.Ouder = this;
            mIsCompleet = true;
            mBronModel = null;
            mDatabaseId = Guid.Empty;
            mNaam = "";
        }

        /// <summary>
        /// Copy constructor. Builds new collections from the other model's objects, deleted ids and
        /// back references, then calls VulModelInfo so mModelInfo refers to the info object in the
        /// new collection. mDatabaseGroepId, the change counter and InstantiesModel are not taken
        /// over and keep their defaults.
        /// </summary>
        public DhModel(DhModel Object)
            : base(Object)
        {
            mObjecten = new DhDbObjecten(Object.mObjecten);
            // The new object collection must point to this model as its parent, not to the model
            // it was copied from.
            mObjecten.Ouder = this;
            mVerwijderd = new HashSet<Guid>(Object.mVerwijderd);
            mTerugVerwijzingen = new DhDbObjectenTerugVerwijzingen(Object.mTerugVerwijzingen);
            mIsCompleet = Object.mIsCompleet;
            VulModelInfo();
            mBronModel = Object.mBronModel;
            mDatabaseId = Object.mDatabaseId;
            mNaam = Object.mNaam;
        }

        public DhDbObjecten Objecten
        {
            get { return mObjecten; }
        }

        /// <summary>
        /// Plain lookup by object id in the object set.
        /// </summary>
        public DhDbObject this[Guid ObjId]
        {
            get
            {
                return mObjecten[ObjId];
            }
        }

        /// <summary>
        /// Chooses the matching typed indexer from the runtime type of the reference. Reference
        /// types not tested here give null.
        /// </summary>
        public DhBasisObject this[DhReferentie Referentie]
        {
            get
            {
                if (Referentie is DhDbObjectReferentie)
                {
                    DhDbObjectReferentie R = Referentie as DhDbObjectReferentie;
                    return this[R];
                }
                else if (Referentie is DhItemReferentie)
                {
                    DhItemReferentie R = Referentie as DhItemReferentie;
                    return this[R];
                }
                else if (Referentie is DhAbsoluteReferentie)
                {
                    DhAbsoluteReferentie R = Referentie as DhAbsoluteReferentie;
                    return this[R];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Resolves only the object part of the reference and returns the whole object.
        /// </summary>
        public DhDbObject this[DhDbObjectReferentie Referentie]
        {
            get
            {
                return mObjecten[Referentie.ObjectId];
            }
        }

        /// <summary>
        /// Returns null when the owning object is not in the model. Otherwise it looks the item up
        /// among that object's items by ItemId.
        /// </summary>
        public DhItem this[DhItemReferentie Referentie]
        {
            get
            {
                DhDbObject D = mObjecten[Referentie.ObjectId];
                if (D == null)
                {
                    return null;
                }
                else
                {
                    return D.Items[Referentie.ItemId];
                }
            }
        }

        /// <summary>
        /// An absolute reference with an empty ItemId targets the object itself. Any other ItemId
        /// selects an item of that object, and an unknown object gives null.
        /// </summary>
        public DhBasisObject this[DhAbsoluteReferentie Referentie]
        {
            get
            {
                DhDbObject D = mObjecten[Referentie.ObjectId];
                if (D == null)
                {
                    return null;
                }
                else if (Referentie.ItemId == Guid.Empty)
                {
                    return D;
                }
                else
                {
                    return D.Items[Referentie.ItemId];
                }
            }
        }

        public Guid DatabaseId
        {
            get { return mDatabaseId; }
            set { mDatabaseId = value; }
        }

        public Guid DatabaseGroepId
        {
            get { return mDatabaseGroepId; }
            set { mDatabaseGroepId = value; }
        }

        /// <summary>
        /// Picks the first non-empty id in this order: the source model's own value (which recurses
        /// up a chain of source models), the group id, the database id, and otherwise Guid.Empty.
        /// For example, with no source model, an empty group id and database id D, the result is D.
        /// </summary>
        public Guid DatabaseSpecIdVoorWuids
        {
            get
            {
                if (mBronModel != null && mBronModel.DatabaseSpecIdVoorWuids != Guid.Empty)
                {
                    return mBronModel.DatabaseSpecIdVoorWuids;
                }
                else if (mDatabaseGroepId != Guid.Empty)
                {
                    return mDatabaseGroepId;
                }
                else if (mDatabaseId != Guid.Empty)
                {
                    return mDatabaseId;
                }
                else
                {
                    return Guid.Empty;
                }
            }
        }

        public bool IsCompleet
        {
            get { return mIsCompleet; }
        }

        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public DhModel BronModel
        {
            get { return mBronModel; }
            set { mBronModel = value; }
        }

        /// <summary>
        /// Both setters and the ModelType setter below also mark the info object changed, so the
        /// next Opslaan writes it.
        /// </summary>
        public string BCBDataVersieInfo
        {
            get
            {
                return mModelInfo.BCBDataVersieInfo;
            }

            set
            {
                mModelInfo.BCBDataVersieInfo = value;
                mModelInfo.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }

        public string ConfiguratorInfo
        {
            get
            {
                return mModelInfo.ConfiguratorInfo;
            }

            set
            {
                mModelInfo.ConfiguratorInfo = value;
                mModelInfo.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }

        public InstantiesModelType ModelTypeInfo
        {
            get
            {
                return mModelInfo.ModelType;
            }

            set
            {
                mModelInfo.ModelType = value;
                mModelInfo.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }

        /// <summary>
        /// Held and handed back as given; nothing else in this class reads it.
        /// </summary>
        public object InstantiesModel
        {
            get { return mInstantiesModel; }
            set { mInstantiesModel = value; }
        }

        public static string ItemContainerNaam
        {
            get { return mItemContainerNaam; }
        }

        /// <summary>
        /// Each read compares the source model's counter with the last one seen and raises the own
        /// counter once when they differ. If the source goes from 3 to 5 between two reads, this
        /// counter rises by one, say from 1 to 2, not by two.
        /// </summary>
        public int WijzigNummer
        {
            get
            {
                if (BronModel != null && BronModel.WijzigNummer != mBronWijzigNummer)
                {
                    mWijzigNummer++;
                    mBronWijzigNummer = BronModel.WijzigNummer;
                }
                return mWijzigNummer;
            }
        }

        /// <summary>
        /// Two models differ as soon as their object sets differ. Otherwise, and for arguments that
        /// are not models, the decision is left to the base comparison.
        /// </summary>
        public override bool Equals(IDhBasisObject PA)
        {
            if (PA is DhModel)
            {
                DhModel D = PA as DhModel;
                if (!mObjecten.Equals(D.mObjecten))
                {
                    return false; // object-en-array
                }
            }
            return base.Equals(PA);
        }

        public override IDhBasisObject Copy()
        {
            return new DhModel(this);
        }

        /// <summary>
        /// Any two models are equal in context, since nothing but the type is checked. Passing a
        /// non-model throws.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (!(Obj is DhModel))
            {
                throw new DhException("Illegale aanroep van DhModel.ContextEquals");
            }

            return true;
        }

        /// <summary>
        /// Context copy: a new model holding only a fresh info object, with the same ObjectId and
        /// parent. The objects themselves are not carried over.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhModel M = new DhModel();
            M.ObjectId = ObjectId;
            M.Ouder = Ouder;
            return M;
        }

        /// <summary>
        /// Only the parent link is taken over, and only when both models share the same ObjectId; a
        /// type or id mismatch throws.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhModel))
            {
                throw new DhException("Illegale aanroep van DhModel.ContextReplace");
            }
            DhModel M = Obj as DhModel;
            if (ObjectId != M.ObjectId)
            {
                throw new DhException("ObjectId verandert bij DhModel.ContextReplace");
            }
            Ouder = M.Ouder;
        }

        /// <summary>
        /// Binary layout: a format number (1), then the objects, the back references and finally
        /// the base data. Read consumes them in exactly this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int V;

            V = 1; // versienr
            Bestand.Write(V);

            mObjecten.Write(Bestand);
            mTerugVerwijzingen.Write(Bestand);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int V;

            V = Bestand.ReadInt32(); // Versie
            // Format 1 is the only number accepted; anything else stops the read before any data
            // is consumed.
            if (V < 1 || V > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhModel");
            }
            if (V >= 1)
            {
                mObjecten.Read(Bestand);
                mTerugVerwijzingen.Read(Bestand);

                base.Read(Bestand);
            }
            // After any stream read the model counts as complete, the info pointer is refreshed
            // and the stored model version is converted. Conversion progress is logged to
            // conversie.txt in the data path.
            mIsCompleet = true;
            VulModelInfo();
            Converteer(DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro) + Path.DirectorySeparatorChar + "conversie.txt");
        }

        /// <summary>
        /// XML layout: version 2, then the base data as the first child, then the Objecten element,
        /// then TerugVerwijzingen. XmlRead reads the children by these positions.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(Node, 2);

            base.XmlWrite(Node);

            XmlElement ObjectenNode = DhXml.XmlCreateElement(Node, "Objecten");
            mObjecten.XmlWrite(ObjectenNode);

            XmlElement TerugNode = DhXml.XmlCreateElement(Node, "TerugVerwijzingen");
            mTerugVerwijzingen.XmlWrite(TerugNode);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement E = DhXml.XmlGetElement(Node);
            int V = DhXml.XmlReadVersion(E, 2, mKlasseNaam);

            // Version 1 XML already has the base data at child 0 and the objects under the element
            // at position 1.
            if (V >= 1)
            {
                base.XmlRead(E.ChildNodes[0]);
                XmlElement ObjectenNode = DhXml.XmlGetElement(E, 1, "Objecten", mKlasseNaam);
                mObjecten.XmlRead(ObjectenNode.ChildNodes[0]);
            }
            // Only version 2 XML carries back references. For older XML the index is emptied and
            // Converteer's version steps fill it again where they call MaakTerugVerwijzingen.
            if (V >= 2)
            {
                XmlElement TerugNode = DhXml.XmlGetElement(E, 2, "TerugVerwijzingen", mKlasseNaam);
                mTerugVerwijzingen.XmlRead(TerugNode.ChildNodes[0]);
            }
            else
            {
                mTerugVerwijzingen.Clear();
            }

            mIsCompleet = true;
            VulModelInfo();
            Converteer(DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro) + Path.DirectorySeparatorChar + "conversie.txt");
        }

        /// <summary>
        /// Returns the item container for a class, creating it on first request. A new container
        /// gets an empty language rule and the standard name, is registered with model info before
        /// it joins the object set, is maintained, and is marked new so the next Opslaan inserts
        /// it.
        /// </summary>
        public DhDbObject GeefItemContainer(DhDbKlasseEnum KlasseEnum)
        {
            DhDbObject O = mModelInfo.GeefItemContainer(KlasseEnum);

            if (O == null)
            {
                //bestaat nog niet, dus maken
                O = MaakObject(KlasseEnum);
                O.NaamTaalRegel = "";
                O.Naam = mItemContainerNaam;
                mModelInfo.VoegItemContainerToe(O);
                mObjecten.Add(O);
                O.OnderhoudItemContainer();
                O.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            return O;
        }

        /// <summary>
        /// An item already tied to a model finds its container through its container item. A loose
        /// item is looked up by its own id in model info.
        /// </summary>
        public DhDbObject GeefItemContainer(DhItem Item)
        {
            if (Item.Model != null)
            {
                return Item.GeefContainerItem().DbObject;
            }
            else
            {
                return mModelInfo.GeefItemContainer(Item.ObjectId);
            }
        }

        public DhDbObject GeefItemContainer(Guid ItemGuid)
        {
            return mModelInfo.GeefItemContainer(ItemGuid);
        }

        public DhDbObjectenLijst GeefAlleItemContainers()
        {
            return mModelInfo.ItemContainers;
        }

        /// <summary>
        /// Goes by the object's own flag; the model is not consulted.
        /// </summary>
        public bool IsItemContainer(DhDbObject Object)
        {
            return Object.IsItemContainer;
        }

        public Hashtable GeefItemTabel()
        {
            return mModelInfo.ItemTabel;
        }

        /// <summary>
        /// Returns the tree children of Vader, that is, the referrers registered in the index under
        /// the tree reference type. An empty Vader means the class's item container, which is
        /// created if missing. The list is empty when no entry exists.
        /// </summary>
        public DhBasisGuidLijst GeefObjecten(Guid Vader, DhDbKlasseEnum KlasseEnum)
        {
            // Ik vertrouw hier op de default-werking van GeefItemContainer in andere gevallen.
            // Er zit een verschil tussen Guid.Empty en een ongedefineerde Guid.
            DhBasisGuidLijst GL = new DhBasisGuidLijst();
            Guid Id = Vader;

            if (Vader == Guid.Empty)
            {
                Id = GeefItemContainer(KlasseEnum).ObjectId;
            }

            DhDbObjectReferentie DoelRef = new DhDbObjectReferentie(Id);
            DhTerugVerwijzingen TV = mTerugVerwijzingen.GeefTerugVerwijzingen(DoelRef, eVerwijzingsType.DhBoom);
            if (TV != null)
            {
                for (int I = 0; I < TV.Verwijzers.Count; I++)
                {
                    GL.Add(TV.Verwijzers[I].ObjectId);
                }
            }
            return GL;
        }

        /// <summary>
        /// Linear scan over all objects; item containers never appear in the result even when their
        /// class matches.
        /// </summary>
        public DhBasisGuidLijst GeefObjecten(DhDbKlasseEnum KlasseEnum)
        {
            //loop door alle objekten en kies de gewenste uit
            DhBasisGuidLijst GL = new DhBasisGuidLijst();
            foreach (DhDbObject O in Objecten)
            {
                if (O.Klasse == KlasseEnum && !IsItemContainer(O))
                {
                    GL.Add(O.ObjectId);
                }
            }
            return GL;
        }

        /// <summary>
        /// Same scan as above, also requiring BevatNaam(ZoekString) on the object itself.
        /// </summary>
        public DhBasisGuidLijst GeefObjecten(string ZoekString, DhDbKlasseEnum KlasseEnum)
        {
            //pakt alle objekten die ZoekString bevatten
            DhBasisGuidLijst GL = new DhBasisGuidLijst();
            foreach (DhDbObject O in Objecten)
            {
                if (O.Klasse == KlasseEnum && !IsItemContainer(O) && O.BevatNaam(ZoekString))
                {
                    GL.Add(O.ObjectId);
                }
            }
            return GL;
        }

        /// <summary>
        /// An object qualifies when it, or any of its tree ancestors, contains the search string.
        /// The walk follows BoomOuder until Guid.Empty. For example, if A does not match but its
        /// parent P does, A is returned.
        /// </summary>
        public DhBasisGuidLijst GeefObjectenMetBoomKinderen(string ZoekString, DhDbKlasseEnum KlasseEnum)
        {
            //pakt alle objekten die ZoekString bevatten
            DhBasisGuidLijst GL = new DhBasisGuidLijst();
            foreach (DhDbObject O in Objecten)
            {
                if (O.Klasse == KlasseEnum && !IsItemContainer(O))
                {
                    Guid Id = O.ObjectId;
                    bool Gevonden = false;
                    while (Id != Guid.Empty && !Gevonden)
                    {
                        // Every ancestor on the chain is expected to be in the object set, since B
                        // is used without a null check.
                        DhDbObject B = Objecten[Id];
                        if (B.BevatNaam(ZoekString))
                        {
                            Gevonden = true;
                        }
                        else
                        {
                            Id = B.BoomOuder;
                        }
                    }
                    if (Gevonden)
                    {
                        GL.Add(O.ObjectId);
                    }
                }
            }
            return GL;
        }

        /// <summary>
        /// Returns objects of the class that hold an item with the given item's id.
        /// </summary>
        public DhBasisGuidLijst GeefObjecten(DhItem Item, DhDbKlasseEnum KlasseEnum)
        {
            //loop door alle objekten en kijk of het item bij een object hoort
            //en dat die van de goede klasse zijn

            DhBasisGuidLijst GL = new DhBasisGuidLijst();
            foreach (DhDbObject O in Objecten)
            {
                if (O.Klasse == KlasseEnum && !IsItemContainer(O))
                {
                    if (O.Items.Contains(Item.ObjectId))
                    {
                        GL.Add(O.ObjectId);
                    }
                }
            }
            return GL;
        }

        /// <summary>
        /// Counts every deel-object referrer of the given deel object, whatever class the referring
        /// object has. Without an index entry the count is 0.
        /// </summary>
        public int GeefAantalObjecten(DhDeelObject DeelObject, DhDbKlasseEnum KlasseEnum)
        {
            DhTerugVerwijzingen TV = GeefTerugVerwijzingen(DeelObject, eVerwijzingsType.DhDeelObject);

            if (TV == null)
            {
                return 0;
            }
            else
            {
                return TV.Verwijzers.Count;
            }
        }

        /// <summary>
        /// Each referrer is an item reference. It is resolved to the item, and the item's owning
        /// object is kept when its class matches and it is not a container.
        /// </summary>
        public DhBasisGuidLijst GeefObjecten(DhDeelObject DeelObject, DhDbKlasseEnum KlasseEnum)
        {
            DhBasisGuidLijst GL = new DhBasisGuidLijst();
            DhTerugVerwijzingen TV = GeefTerugVerwijzingen(DeelObject, eVerwijzingsType.DhDeelObject);

            if (TV == null)
            {
                return GL;
            }
            else
            {
                for (int I = 0; I < TV.Verwijzers.Count; I++)
                {
                    DhDbObject O = (this[TV.Verwijzers[I]] as DhItem).DbObject;
                    if (O.Klasse == KlasseEnum && !IsItemContainer(O))
                    {
                        GL.Add(O.ObjectId);
                    }
                }
            }
            return GL;
        }

        /// <summary>
        /// Starts from the class's top-level objects (the tree children of its container). For each
        /// deel-object item of BouwObject that has a non-empty relation, a candidate stays only if
        /// its own item with the same id holds a non-empty relation for which
        /// JR.IsDeelVerzameling(R) is true. Candidates lacking that item, or with an empty relation
        /// there, are dropped.
        /// </summary>
        public DhBasisGuidLijst GeefObjecten(DhBouwObject BouwObject, DhDbKlasseEnum KlasseEnum)
        {
            //pakt alle objekten die KlasseEnum zijn en alle eigeschappen van Object bevatten

            DhBasisGuidLijst GL = GeefObjecten(Guid.Empty, KlasseEnum);

            DhItemLijst CL = BouwObject.GeefDeelObjectItems();
            for (int I = 0; I < CL.Count; I++)
            {
                //pak alle deelobjecten en kijk wat daar inzit
                DhRelatie R = CL[I].Waarde as DhRelatie;
                if (R != null && R.Count > 0)
                {
                    // Walks backwards so that RemoveAt does not shift positions still to be
                    // visited. Removing index 1 of [a,b,c] leaves a at index 0 unchanged.
                    for (int J = GL.Count - 1; J >= 0; J--)
                    {
                        bool EnkeleBevatZoveelAls = false;
                        DhItem JI = this[GL[J]].ItemsIncompleet[CL[I].ObjectId];
                        if (JI != null)
                        {
                            DhRelatie JR = JI.Waarde as DhRelatie;
                            if (JR != null && JR.Count > 0)
                            {
                                EnkeleBevatZoveelAls = JR.IsDeelVerzameling(R);
                            }
                        }

                        if (!EnkeleBevatZoveelAls)
                        {
                            GL.RemoveAt(J);
                        }
                    }
                }
            }

            return GL;
        }

        /// <summary>
        /// Returns the ancestors nearest first, excluding the object itself. For A with parent P
        /// and grandparent R the result is [P, R]. The object and every ancestor must be present in
        /// the set.
        /// </summary>
        public DhBasisGuidLijst GeefBoomOuders(Guid ObjectId)
        {
            //pakt alle objekten die de boomouders van achter naar voor zijn
            //dus met het hoogste object als laatste
            DhBasisGuidLijst GL = new DhBasisGuidLijst();
            Guid Id;
            for (Id = Objecten[ObjectId].BoomOuder; Id != Guid.Empty; Id = Objecten[Id].BoomOuder)
            {
                GL.Add(Id);
            }

            return GL;
        }

        /// <summary>
        /// Unknown ids give an empty string instead of null.
        /// </summary>
        public string GeefObjectNaam(Guid ObjectId)
        {
            DhDbObject O = mObjecten[ObjectId];

            if (O == null)
            {
                return "";
            }
            else
            {
                return O.Naam;
            }
        }

        /// <summary>
        /// Adds the object and registers every reference it makes in the back-reference index, so
        /// queries over the index see it at once.
        /// </summary>
        public void VoegObjectToe(DhDbObject Object)
        {
            mObjecten.AddOnly(Object);
            DhTerugVerwijzingenLijst TV = Object.MaakAlleTerugVerwijzingen();
            mTerugVerwijzingen.VoegToe(TV);
        }

        /// <summary>
        /// Removal is refused while anything still points at the object. For partial models,
        /// GeefAlleTerugVerwijzingen first pulls the referrers from the database. Afterwards the
        /// object's own outgoing references are removed from the index, the object leaves the set
        /// and its id is recorded for deletion at the next Opslaan.
        /// </summary>
        public void VerwijderObject(Guid ObjectId)
        {
            DhDbObjectTerugVerwijzingen DTV = GeefAlleTerugVerwijzingen(ObjectId);
            if (DTV != null)
            {
                for (int I = 0; I < DTV.Count; I++)
                {
                    DhTerugVerwijzingen TV = DTV[I];
                    // A non-empty list of any reference type makes the call throw: the four known
                    // types with a message naming the object, any other type with a message about
                    // an illegal type.
                    if (TV.Verwijzers.Count > 0)
                    {
                        switch (TV.VerwijzingsType)
                        {
                            case eVerwijzingsType.DhBoom:
                            case eVerwijzingsType.DhDeelObject:
                            case eVerwijzingsType.DhOpbouw:
                            case eVerwijzingsType.DhKnijpfilter:
                                throw new DhException("Object " + ObjectId.ToString() + " mag niet verwijderd worden");
                            default:
                                throw new DhException("Illegaal verwijzingstype in DhModel.VerwijderObject");
                        }
                    }
                }
            }
            // Outgoing references have to be computed from the object before it is taken out of
            // the set.
            DhTerugVerwijzingenLijst GVL = mObjecten[ObjectId].MaakAlleTerugVerwijzingen();
            mTerugVerwijzingen.Verwijder(GVL);
            mObjecten.RemoveOnly(ObjectId);
            if (!mVerwijderd.Contains(ObjectId))
            {
                mVerwijderd.Add(ObjectId);
            }
        }

        internal bool IsObjectVerwijderd(Guid ObjectId)
        {
            return mVerwijderd.Contains(ObjectId);
        }

        /// <summary>
        /// Loads one object from the database using the container of its class and model info's
        /// item table, then adds it to the set. Returns null when the database has no record for
        /// the id.
        /// </summary>
        public DhDbObject LeesObjectUitDb(Guid Id)
        {
            // roept DbLees aan. Instantieert een class voor het te lezen object. Roept GemaakObject aan om het huidige object aan te maken.
            // initialiseerd eventuele ObjectItem- en Objectlink klassen.
            DhDbInfoAlgObject AI = DhDbAlgObject.Lees(Id, mDatabaseId);

            if (AI != null)
            {
                DhDbObject D = MaakObject(AI.Record);
                DhDbObject ContainerD = mModelInfo.GeefItemContainer(D.Klasse);
                D.DbLees(AI.Record, ContainerD, mModelInfo.ItemTabel, mModelInfo, mDatabaseId, mDatabaseGroepId);
                Objecten.Add(D);

                return D;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Saving runs in three phases. First the change statuses are checked, and offending
        /// objects or items are reset to Onbepaald so that they are skipped. Second, if no check
        /// failed, deletions are worked out and the database is written in a fixed order. Third,
        /// all statuses are reset.
        /// </summary>
        public DhResultaat Opslaan()
        {
            DhResultaat Resultaat = new DhResultaat();

            // wijzigstatussen testen op fouten
            foreach (DhDbObject O in mObjecten)
            {
                // Only objects judged to already exist in the database are checked against the
                // physical database below.
                bool ObjectInDBAanwezig = false;

                // A new object counts as present only when it was also removed in this session and
                // the database still holds it.
                if (O.WijzigStatus == eWijzigStatus.DhNieuw)
                {
                    // eerst testen op fouten in de gegevens-set
                    if (mVerwijderd.Contains(O.ObjectId))
                    {
                        // een nieuw  toegevoegd object is ook verwijderd.
                        ObjectInDBAanwezig = DhDbAlgObject.Bestaat(O.ObjectId, mDatabaseId);
                    }
                }
                else if (O.WijzigStatus == eWijzigStatus.DhGewijzigd)
                {
                    ObjectInDBAanwezig = true;
                }

                if (ObjectInDBAanwezig)
                {
                    // A present object must still exist physically. If it does, file-reference
                    // lists are checked for duplicate ids; if it does not, the object is reset to
                    // Onbepaald and reported.
                    if (DhDbAlgObject.BestaatInFysiekeDb(O.ObjectId, mDatabaseId))
                    {
                        // eigenschappen met dubbele bestandsverwijzingen worden niet opgeslagen
                        foreach (DhItem Item in O.ItemsIncompleet)
                        {
                            if (Item.WijzigStatus != eWijzigStatus.DhOnbepaald && Item.WaardeZonderBerekeningen is DhExterneReferentieLijst)
                            {
                                DhExterneReferentieLijst L = Item.WaardeZonderBerekeningen as DhExterneReferentieLijst;
                                bool Dubbel = false;
                                // Pairwise comparison, stopping at the first duplicate. For [x, y,
                                // x] the pair at positions 0 and 2 matches, the item is reported
                                // and reset, and the other items of the object are still saved.
                                for (int I = 0; I < L.Count && !Dubbel; I++)
                                {
                                    for (int J = I + 1; J < L.Count && !Dubbel; J++)
                                    {
                                        if (L[I].ObjectId == L[J].ObjectId)
                                        {
                                            Dubbel = true;
                                            Resultaat.Resultaat = false;
                                            Resultaat.Melding += "De wijzigingen in object " + O.Naam + "\neigenschap " + Item.Naam + " \nworden niet opgeslagen, want die heeft dubbele objectids!\n";
                                            Item.WijzigStatus = eWijzigStatus.DhOnbepaald;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Resultaat.Resultaat = false;
                        Resultaat.Melding += "De wijzigingen in object " + O.Naam + "\nworden niet opgeslagen, want het bestaat niet meer in de fysieke database\n";
                        O.WijzigStatus = eWijzigStatus.DhOnbepaald;
                    }
                }
            }

            // Once any check has cleared the flag, nothing at all is written. The user is asked to
            // save again, and because the offending parts were reset to Onbepaald, the second
            // attempt writes the rest.
            if (!Resultaat.Resultaat)
            {
                Resultaat.Melding += "\nSla nog een keer op om de andere wijzigingen wel door te voeren";
                return Resultaat;
            }

            // Item containers are written before any object so that their items exist when objects
            // refer to them.
            mModelInfo.DbSchrijfItemContainers(mDatabaseId);

            DhDbObjectenLijst TeVerwijderenObjecten = new DhDbObjectenLijst();
            DhItemLijst TeVerwijderenItems = new DhItemLijst();
            DhDbObjectenLijst ObjectenTeVerwijderenItems = new DhDbObjectenLijst();
            DhItemLijst TeVerwijderenDbItems = new DhItemLijst();
            // Fills four lists. The first is objects to delete, read back from the database. The
            // second and third are parallel: removed items and, at the same index, the object that
            // owned each one. The last holds items of containers whose database rows go last.
            ZoekHetOpslaanWerkUit(TeVerwijderenObjecten, TeVerwijderenItems,
                ObjectenTeVerwijderenItems, TeVerwijderenDbItems);

            // eerst alle items die verwijderd moeten worden.

            for (int I = 0; I < TeVerwijderenObjecten.Count; I++)
            {
                // Build-up relations of objects that are to be deleted are removed first.
                DhDbObject O = TeVerwijderenObjecten[I];
                foreach (DhItem Item in O.ItemsIncompleet)
                {
                    if (Item is DhItemOpbouw)
                    {
                        (Item as DhItemOpbouw).DbVerwijderRelaties(O, mDatabaseId);
                    }
                }
            }

            // Then the build-up relations of removed items, each with its owning object taken from
            // the parallel list.
            for (int I = 0; I < TeVerwijderenItems.Count; I++)
            {
                if (TeVerwijderenItems[I] is DhItemOpbouw)
                {
                    (TeVerwijderenItems[I] as DhItemOpbouw).DbVerwijderRelaties(ObjectenTeVerwijderenItems[I], mDatabaseId);
                }
            }

            // For changed objects, changed build-up items drop the relations that were unlinked
            // from them, before the new state is written.
            foreach (DhDbObject O in mObjecten)
            {
                if (O.WijzigStatus == eWijzigStatus.DhGewijzigd)
                {
                    foreach (DhItem Item in O.ItemsIncompleet)
                    {
                        if (Item.WijzigStatus == eWijzigStatus.DhGewijzigd && Item is DhItemOpbouw)
                        {
                            (Item as DhItemOpbouw).DbVerwijderTeOntkoppelenRelaties(O, mDatabaseId);
                        }
                    }
                }
            }

            // Objects are written first, each as an insert when it is new and as an update when it
            // is changed.
            foreach (DhDbObject O in mObjecten)
            {
                if (O.WijzigStatus == eWijzigStatus.DhNieuw || O.WijzigStatus == eWijzigStatus.DhGewijzigd)
                {
                    O.DbSchrijf(O.WijzigStatus == eWijzigStatus.DhNieuw, mDatabaseId);
                }
            }

            // Relations are written in a second pass, after every new or changed object has been
            // written.
            foreach (DhDbObject O in mObjecten)
            {
                if (O.WijzigStatus == eWijzigStatus.DhNieuw || O.WijzigStatus == eWijzigStatus.DhGewijzigd)
                {
                    O.DbSchrijfRelaties(mDatabaseId);
                }
            }

            for (int I = 0; I < TeVerwijderenItems.Count; I++)
            {
                // eerst de items verwijderen die een relatie in een object volgen
                // de item-containers met itemcontainer verwijderen, andere items
                // alleen de niet opbouwitems verwijderen. Bij itemcontainers
                // kan de waarde worden verwijderd die verlinkt is met de
                // klasseeigenschap. Hierdoor kunnen itemcontainers niet vanuit
                // de bijbehorende container worden verwijderd.

                if (!ObjectenTeVerwijderenItems[I].IsItemContainer && !(TeVerwijderenItems[I] is DhItemOpbouw))
                {
                    TeVerwijderenItems[I].DbVerwijderRelaties(ObjectenTeVerwijderenItems[I], mDatabaseId);
                }
            }

            // Relations of deleted objects are removed after the new state has been written and
            // before the object rows themselves go.
            for (int I = 0; I < TeVerwijderenObjecten.Count; I++)
            {
                TeVerwijderenObjecten[I].DbVerwijderRelaties(mDatabaseId);
            }

            for (int I = 0; I < TeVerwijderenItems.Count; I++)
            {
                // de item-containers, met itemcontainer verwijderen en met
                // opbouwitem
                // maar nu alle opbouwitems
                if (ObjectenTeVerwijderenItems[I].IsItemContainer)
                {
                    // Relations of items removed from containers are removed only now, after the
                    // object relations.
                    TeVerwijderenItems[I].DbVerwijderRelaties(ObjectenTeVerwijderenItems[I], mDatabaseId);
                }
            }

            // Last come the deleted object rows, with build-up filter objects first because
            // ZoekHetOpslaanWerkUit put them at the front.
            for (int I = 0; I < TeVerwijderenObjecten.Count; I++)
            {
                TeVerwijderenObjecten[I].DbVerwijder(mDatabaseId);
            }

            // Every pending deletion has now been carried out.
            mVerwijderd.Clear();

            // Items die losstaan van de objecten verwijderen. Dit geldt alleen
            // voor de itemcontainers. De minder stevige relaties kunnen
            // tijdens het bewaren van het object verwijderd worden.
            for (int I = 0; I < TeVerwijderenDbItems.Count; I++)
            {
                // Container item rows are removed only if the database still holds them, so a
                // second save does not fail on rows that are already gone.
                if (DhDbItem.Bestaat(TeVerwijderenDbItems[I].ObjectId, mDatabaseId))
                {
                    DhDbItem.Verwijder(TeVerwijderenDbItems[I].ObjectId, mDatabaseId);
                }
            }

            // ophallen status weghalen
            WijzigStatus = eWijzigStatus.DhOnbepaald;
            // Objects that were saved lose their status. Their items do too, except items that a
            // bouwobject reports as derivable, which keep their status.
            foreach (DhDbObject D in mObjecten)
            {
                if (D.WijzigStatus != eWijzigStatus.DhOnbepaald)
                {
                    DhBouwObject B = D as DhBouwObject;
                    D.WijzigStatus = eWijzigStatus.DhOnbepaald;
                    foreach (DhItem I in D.Items)
                    {
                        if (B == null)
                        {
                            I.WijzigStatus = eWijzigStatus.DhOnbepaald;
                        }
                        else if (!B.IsItemAfleidbaar(I))
                        {
                            I.WijzigStatus = eWijzigStatus.DhOnbepaald;
                        }
                    }

                }
            }

            return Resultaat;
        }

        /// <summary>
        /// Full load from mDatabaseId. It reads every item record into a table keyed by id (a
        /// duplicate id makes Hashtable.Add throw) and every object in incomplete form, then
        /// attaches build-up items, build-up relations, properties and deel-object relations in
        /// that order. It finishes by linking items to their container items, rebuilding the back
        /// references and converting the stored version.
        /// </summary>
        public void Lezen()
        {
            mVerwijderd.Clear();
            mObjecten.Clear();

            // Eers alle items lezen om correcte relaties op te kunnen Maken
            List<DhDbInfoItem> AIL = DhDbItem.LeesLijst(DhDbItemType.Onbepaald, mDatabaseId);
            Hashtable HT = new Hashtable(AIL.Count);
            for (int I = 0; I < AIL.Count; I++)
            {
                HT.Add(AIL[I].Record.Id, AIL[I].Record);
            }

            // Alle objecten incompleet lezen
            List<DhDbInfoAlgObject> AOIL = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.Onbepaald, true, false, mDatabaseId);

            // Alle eigenschap-relaties lezen
            List<DhDbInfoEigenschap> EIL = DhDbEigenschap.LeesLijst(DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, false, false, mDatabaseId);

            // Alle deelobjectrelaties lezen
            List<DhDbInfoDeelobjectRelatie> DLIL = DhDbDeelobjectRelatie.LeesLijst(DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, mDatabaseId);

            // Alle opbouwrelaties lezen
            List<DhDbInfoOpbouwRelatie> OIL = DhDbOpbouwRelatie.LeesLijst(DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, mDatabaseId);

            // Alle opbouwitemrelaties lezen.
            List<DhDbInfoOpbouwItemRelatie> OLIL = DhDbOpbouwItemRelatie.LeesLijst(DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, mDatabaseId);

            // The collection's parent link stays null while objects and relations are attached and
            // is set back to this model once all of them are in place. Merge and the other loaders
            // use the same bracket.
            mObjecten.Ouder = null;

            for (int I = 0; I < AOIL.Count; I++)
            {
                // instantieer object met de juist klasse en zet deze in de modelcollection
                DhDbAlgObject AO = AOIL[I].Record;
                DhDbObject O = MaakObject(AO);
                O.LeesIncompleet(AO);
                mObjecten.Add(O);
            }

            // Build-up items are created first, because the build-up relation loop below finds
            // them with a cast to DhItemOpbouw.
            for (int I = 0; I < OLIL.Count; I++)
            {
                DhDbOpbouwItemRelatie OLI = OLIL[I].Record;
                DhItemOpbouw IO = new DhItemOpbouw(OLI.OpbouwItemId);
                DhDbObject B = mObjecten[OLI.BovenObjectId];
                IO.Verplicht = OLI.VerplichtBijSamenstellen;
                IO.VolgNummer = OLI.PresentatieVolgnummer;
                IO.Vastgelegd = OLI.Vastgelegd;
                IO.Verborgen = OLI.Verborgen;
                IO.MeerMag = OLI.MeerMag;
                // Only container items take their name, synonyms, order number and free-relation
                // flag from the item record. Items on ordinary objects stay without them.
                if (B.IsItemContainer)
                {
                    DhDbItem DbI = HT[OLI.OpbouwItemId] as DhDbItem;
                    IO.Naam = DbI.Naam;
                    IO.Synoniemen = DbI.Synoniemen;
                    IO.DbVolgNr = DbI.VolgNr;
                    IO.IsVrijeRelatie = DbI.ItemType == DhDbItemType.VrijeRelatie;
                }
                mObjecten[OLI.BovenObjectId].VoegItemToe(IO);
            }

            // Each row adds one target object to the build-up item's relation, creating the
            // relation on the first row. Rows marked as default are also registered as defaults.
            for (int I = 0; I < OIL.Count; I++)
            {
                DhDbOpbouwRelatie OR = OIL[I].Record;
                DhItemOpbouw IO = mObjecten[OR.BovenObjectId].ItemsIncompleet[OR.OpbouwItemId] as DhItemOpbouw;
                DhRelatie R = IO.Relatie;
                if (R == null)
                {
                    R = new DhRelatie();
                }

                R.Add(OR.OnderBouwobjectId);
                if (OR.IsDefault)
                {
                    IO.VoegDefaultToe(OR.OnderBouwobjectId);
                }
                IO.Relatie = R;
            }

            for (int I = 0; I < EIL.Count; I++)
            {
                DhDbEigenschap EE = EIL[I].Record;
                DhDbItem EI = HT[EE.EigenschapItemId] as DhDbItem;
                // Only item records of the property or requirement type become property items.
                // Rows pointing at other item types are skipped.
                if (EI.ItemType == DhDbItemType.Eigenschap || EI.ItemType == DhDbItemType.Eis)
                {
                    DhItemEigenschap E = new DhItemEigenschap(EE.EigenschapItemId);
                    E.IsEis = EI.ItemType == DhDbItemType.Eis;
                    DhDbObject O = mObjecten[EE.AlgObjectId];
                    E.DbLeesIncompleet(EE, EI, O.IsItemContainer);
                    O.VoegItemToe(E);
                }
            }

            // A deel-object item is created on the first row for that item id, and later rows
            // append to the same relation. For example, three rows for one item give one item
            // whose relation holds three ids.
            for (int I = 0; I < DLIL.Count; I++)
            {
                DhDbDeelobjectRelatie DER = DLIL[I].Record;
                DhDbObject O = mObjecten[DER.BouwobjectId];
                DhItemDeelObject DO = O.ItemsIncompleet[DER.DeelobjectItemId] as DhItemDeelObject;
                if (DO == null)
                {
                    DO = new DhItemDeelObject(DER.DeelobjectItemId);
                    O.VoegItemToe(DO);
                }
                DhRelatie R = DO.Relatie;
                if (R == null)
                {
                    R = new DhRelatie();
                }

                R.Add(DER.DeelobjectId);
                DO.Relatie = R;
            }

            mObjecten.Ouder = this; // Maakt model compleet, dus bijv NormaalTekenItems
            VulModelInfo();

            // Gebruikte itemtabel meegeven aan model, nodig voor het aanvullen
            // van geinstantieerde links. We maken nu immers de links en hebben
            // gedurende het lezen van de model de itemtabel nog nodig.
            mModelInfo.ItemTabel = HT;

            // Containers are maintained once the whole set and the item table are in place, and
            // they start out unchanged.
            foreach (DhDbObject O in mObjecten)
            {
                if (IsItemContainer(O))
                {
                    O.OnderhoudItemContainer();
                    O.WijzigStatus = eWijzigStatus.DhOnbepaald;
                }
            }

            // Every item of an ordinary object is linked to the item with the same id in the
            // container that model info finds for that id. Such a container must exist, since its
            // result is used without a null check.
            foreach (DhDbObject B in mObjecten)
            {
                if (!IsItemContainer(B))
                {
                    foreach(DhItem I in B.ItemsIncompleet)
                    {
                        I.BronItem = mModelInfo.GeefItemContainer(I.ObjectId).Items[I.ObjectId];
                    }
                }
            }

            // The back-reference index is derived from the loaded relations and is not read from
            // the database.
            MaakCacheVerwijzingen();

            WijzigStatus = eWijzigStatus.DhOnbepaald;
            mIsCompleet = true;
            Converteer(DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro) + Path.DirectorySeparatorChar + "conversie.txt");
        }

        /// <summary>
        /// Reads a lightweight model from the group database: only the item containers
        /// and the model info; other objects are read when asked for. The result is marked incomplete. Returns true when the stored
        /// version differs from the expected one; that case throws unless ConverterenMag is true.
        /// Nothing is converted here.
        /// </summary>
        public bool LezenIncompleet(bool ConverterenMag)
        {
            bool GatToeGebruikt = false;

            mVerwijderd.Clear();
            mObjecten.Clear();

            // Eers alle items lezen om correcte relaties op te kunnen Maken
            List<DhDbInfoItem> AIL = DhDbItem.LeesLijst(DhDbItemType.Onbepaald, mDatabaseGroepId, byte.MaxValue);
            Hashtable HT = new Hashtable(AIL.Count);
            for (int I = 0; I < AIL.Count; I++)
            {
                HT.Add(AIL[I].Record.Id, AIL[I].Record);
            }

            // Alle objecten lezen en klein houden
            List<DhDbInfoAlgObject> AOIL = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.ItemContainerDeelobject, false, true, mDatabaseGroepId, byte.MaxValue);
            List<DhDbInfoAlgObject> KFIL = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.ItemContainerBouwobject, false, true, mDatabaseGroepId, byte.MaxValue);
            AOIL.AddRange(KFIL);
            List<DhDbInfoAlgObject> MIIL = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.ModelInfo, false, true, mDatabaseGroepId, byte.MaxValue);
            AOIL.AddRange(MIIL);

            mObjecten.Ouder = null;

            for (int I = 0; I < AOIL.Count; I++)
            {
                // instantieer object met de juist klasse en zet deze in de modelcollection
                DhDbAlgObject AO = AOIL[I].Record;
                DhDbObject O = MaakObject(AO);
                Guid Nul = Guid.Empty;
                Guid DbGroep = mDatabaseGroepId;
                // No container, no model info and an empty database id are passed, so each record
                // is read with the item table alone.
                O.DbLees(AO, null, HT, null, Nul, DbGroep);
                mObjecten.Add(O);
            }

            mObjecten.Ouder = this; // Maakt model compleet, dus bijv NormaalTekenItems
            VulModelInfo();

            // Gebruikte itemtabel meegeven aan model, nodig voor het aanvullen
            // van geinstantieerde links. We maken nu immers de links en hebben
            // gedurende het lezen van de model de itemtabel nog nodig.
            mModelInfo.ItemTabel = HT;

            // The version check runs after VulModelInfo, because only then is the stored version
            // known.
            if (mModelInfo.ModelVersie != mVerwachteModelVersie)
            {
                GatToeGebruikt = true;
                if (!ConverterenMag)
                {
                    throw new DhException("Voor incompleet lezen moet de model versie up to date zijn");
                }
            }

            foreach (DhDbObject O in mObjecten)
            {
                if (IsItemContainer(O))
                {
                    O.OnderhoudItemContainer();
                    O.WijzigStatus = eWijzigStatus.DhOnbepaald;
                }
            }

            // The model is marked partial, so later back-reference queries go to the database for
            // relations.
            mIsCompleet = false;
            MaakCacheVerwijzingen();

            WijzigStatus = eWijzigStatus.DhOnbepaald;

            return GatToeGebruikt;
        }

        /// <summary>
        /// Reads containers and model info from another database. Nothing is converted here: a
        /// stored version other than the expected one throws, and the model is marked complete.
        /// </summary>
        public void LezenUitBron(Guid BronDatabaseId)
        {
            mVerwijderd.Clear();
            mObjecten.Clear();

            // Eers alle items lezen om correcte relaties op te kunnen Maken
            List<DhDbInfoItem> AIL = DhDbItem.LeesLijst(DhDbItemType.Onbepaald, BronDatabaseId);
            Hashtable HT = new Hashtable(AIL.Count);
            for (int I = 0; I < AIL.Count; I++)
            {
                HT.Add(AIL[I].Record.Id, AIL[I].Record);
            }

            // Alle objecten lezen en klein houden
            List<DhDbInfoAlgObject> AOIL = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.ItemContainerDeelobject, false, true, BronDatabaseId);
            List<DhDbInfoAlgObject> KFIL = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.ItemContainerBouwobject, false, true, BronDatabaseId);
            AOIL.AddRange(KFIL);
            List<DhDbInfoAlgObject> MIIL = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.ModelInfo, false, true, BronDatabaseId);
            AOIL.AddRange(MIIL);

            mObjecten.Ouder = null;

            for (int I = 0; I < AOIL.Count; I++)
            {
                // instantieer object met de juist klasse en zet deze in de modelcollection
                DhDbAlgObject AO = AOIL[I].Record;
                DhDbObject O = MaakObject(AO);
                // The source database id is handed on and the group id stays empty.
                O.DbLees(AO, null, HT, null, BronDatabaseId, Guid.Empty);
                mObjecten.Add(O);
            }

            mObjecten.Ouder = this; // Maakt model compleet, dus bijv NormaalTekenItems
            VulModelInfo();

            // Gebruikte itemtabel meegeven aan model, nodig voor het aanvullen
            // van geinstantieerde links. We maken nu immers de links en hebben
            // gedurende het lezen van de model de itemtabel nog nodig.
            mModelInfo.ItemTabel = HT;

            if (mModelInfo.ModelVersie != mVerwachteModelVersie)
            {
                throw new DhException("Voor lezen uit bron moet de model versie up to date zijn");
            }

            foreach (DhDbObject O in mObjecten)
            {
                if (IsItemContainer(O))
                {
                    O.OnderhoudItemContainer();
                    O.WijzigStatus = eWijzigStatus.DhOnbepaald;
                }
            }

            mIsCompleet = true;
            MaakCacheVerwijzingen();

            WijzigStatus = eWijzigStatus.DhOnbepaald;
        }

        /// <summary>
        /// Reads the full record of an already present object into a fresh instance of the same
        /// runtime type, made by type name, and lets the present object take over the rest of the
        /// data from it. The object must be in the set and in the database.
        /// </summary>
        public void MaakObjectCompleet(Guid Id)
        {
            DhDbObject O = mObjecten[Id];
            DhDbObject LO = DhRegistratie.Maak(O.GetType().FullName) as DhDbObject;
            LO.Klasse = O.Klasse;
            DhDbInfoAlgObject AI = DhDbAlgObject.Lees(Id, mDatabaseId);
            LO.DbLees(AI.Record);
            O.LeesRestant(LO);
        }

        /// <summary>
        /// For a partial model, deel-object and build-up relations that target the object are read
        /// from the database and grouped into one entry per reference type. For a complete model
        /// the list stays empty. The result is either added as a new index entry or handed to the
        /// existing entry to complete it.
        /// </summary>
        public void MaakTerugVerwijzingCompleet(Guid Id)
        {
            DhDbObjectTerugVerwijzingen DTV = null;
            DhTerugVerwijzingenLijst TVL = new DhTerugVerwijzingenLijst();

            if (!IsCompleet)
            {
                // deelobjecten toevoegen
                List<DhDbInfoDeelobjectRelatie> DRL = DhDbDeelobjectRelatie.LeesLijst(DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, Id, mDatabaseId);
                for (int I = 0; I < DRL.Count; I++)
                {
                    DhDbDeelobjectRelatie DR = DRL[I].Record;
                    DhDbObjectReferentie DBR = new DhDbObjectReferentie(Id);
                    // ZoekTerugVerwijzing returns the same entry for repeated rows of one type, so
                    // three deel-object rows end up as three referrers in one entry.
                    DhTerugVerwijzingen TV = ZoekTerugVerwijzing(TVL, DBR, eVerwijzingsType.DhDeelObject);
                    TV.Verwijzers.Add(new DhItemReferentie(DR.BouwobjectId, DR.DeelobjectItemId));
                }

                List<DhDbInfoOpbouwRelatie> ORL = DhDbOpbouwRelatie.LeesLijst(DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, Id, mDatabaseId);
                for (int I = 0; I < ORL.Count; I++)
                {
                    DhDbOpbouwRelatie OR = ORL[I].Record;
                    DhDbObjectReferentie DBR = new DhDbObjectReferentie(Id);
                    DhTerugVerwijzingen TV = ZoekTerugVerwijzing(TVL, DBR, eVerwijzingsType.DhOpbouw);
                    TV.Verwijzers.Add(new DhItemReferentie(OR.BovenObjectId, OR.OpbouwItemId));
                }
            }
            DTV = new DhDbObjectTerugVerwijzingen(Id, TVL);

            DhDbObjectTerugVerwijzingen LTV = mTerugVerwijzingen[Id];
            if (LTV == null)
            {
                if (DTV == null)
                {
                    DTV = new DhDbObjectTerugVerwijzingen(Id);
                }
                mTerugVerwijzingen.Add(DTV);
                DTV.LeesRestant(null);
            }
            else
            {
                LTV.LeesRestant(DTV);
            }
        }

        /// <summary>
        /// Merges another model's objects into this one. Unknown ids are added and marked new.
        /// Known ids are replaced only when Overschrijf is set, and end up marked changed. Model
        /// info and the whole back-reference index are rebuilt afterwards.
        /// </summary>
        public void Merge(DhModel AnderModel, bool Overschrijf)
        {
            mTerugVerwijzingen.Clear();
            mObjecten.Ouder = null;
            foreach (DhDbObject AO in AnderModel.mObjecten)
            {
                if (mObjecten.Contains(AO.ObjectId))
                {
                    if (Overschrijf)
                    {
                        eWijzigStatus OW = mObjecten[AO.ObjectId].WijzigStatus;
                        mObjecten[AO.ObjectId] = AO;
                        AO.WijzigStatus = OW;
                        AO.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
                else
                {
                    mObjecten.Add(AO);
                    AO.WijzigStatus = eWijzigStatus.DhNieuw;
                }
            }

            mModelInfo.VulUitModel(this); //instellen modelinfo
            mObjecten.Ouder = this;

            MaakTerugVerwijzingen();
        }

        /// <summary>
        /// Marks every object new, so the next Opslaan inserts them all.
        /// </summary>
        public void MaakAllesNieuw()
        {
            foreach (DhDbObject O in mObjecten)
            {
                O.WijzigStatus = eWijzigStatus.DhNieuw;
            }
        }

        /// <summary>
        /// Completes every object that is still partial.
        /// </summary>
        public void MaakAllesCompleet()
        {
            foreach (DhDbObject O in mObjecten)
            {
                if (!O.IsCompleet)
                {
                    O.MaakCompleet();
                }
            }
        }

        public void VoegTerugVerwijzingenToe(DhTerugVerwijzingen Terug)
        {
            mTerugVerwijzingen.VoegToe(Terug);
        }

        public void VoegTerugVerwijzingenToe(DhTerugVerwijzingenLijst Terug)
        {
            mTerugVerwijzingen.VoegToe(Terug);
        }

        public void VerwijderTerugVerwijzingen(DhTerugVerwijzingen Terug)
        {
            mTerugVerwijzingen.Verwijder(Terug);
        }

        public void VerwijderTerugVerwijzingen(DhTerugVerwijzingenLijst Terug)
        {
            mTerugVerwijzingen.Verwijder(Terug);
        }

        /// <summary>
        /// Consistency check for the index. First every missing or incomplete entry is completed.
        /// Then a copy of the index is stripped of all references the objects themselves produce.
        /// Any referrer left over is one that no object accounts for, and the check throws.
        /// </summary>
        public void ControleerTerugVerwijzingen()
        {
            //eerste lus voor vangen
            foreach (DhDbObject DbObject in mObjecten)
            {
                DhDbObjectTerugVerwijzingen TV = mTerugVerwijzingen[DbObject.ObjectId];

                if (TV == null)
                {
                    MaakTerugVerwijzingCompleet(DbObject.ObjectId);
                }
                else if (!TV.IsCompleet)
                {
                    MaakTerugVerwijzingCompleet(DbObject.ObjectId);
                }
            }

            //tweede lus voor sorteren
            DhDbObjectenTerugVerwijzingen TerugTerug = new DhDbObjectenTerugVerwijzingen(mTerugVerwijzingen);
            TerugTerug.Ouder = this;

            foreach (DhDbObject DbObject in mObjecten)
            {
                DhTerugVerwijzingenLijst Terug = DbObject.MaakAlleTerugVerwijzingen();
                TerugTerug.Verwijder(Terug);
            }

            foreach (DhDbObjectTerugVerwijzingen TV in TerugTerug)
            {
                for (int I = 0; I < TV.Count; I++)
                {
                    if (TV[I].Verwijzers.Count > 0)
                    {
                        throw new DhException("Hoera, de terugverwijzingsadminstratie deugt niet. Goed zo, Bram!");
                    }
                }
            }
        }

        public bool HeeftTerugVerwijzingen(DhDbObject DbObject)
        {
            DhDbObjectReferentie R = new DhDbObjectReferentie(DbObject);
            return mTerugVerwijzingen.HeeftTerugVerwijzingen(R);
        }

        public bool HeeftTerugVerwijzingen(DhDbObject DbObject, DhBasisGuidLijst Uitzonderingen)
        {
            DhDbObjectReferentie R = new DhDbObjectReferentie(DbObject);
            return mTerugVerwijzingen.HeeftTerugVerwijzingen(R, Uitzonderingen);
        }

        /// <summary>
        /// An item counts as referenced through the index, or, when it belongs to a container, when
        /// any non-container object whose class has the same BOTIndex holds an item with the same
        /// id.
        /// </summary>
        public bool HeeftTerugVerwijzingen(DhItem Item)
        {
            DhItemReferentie R = new DhItemReferentie(Item);
            if (mTerugVerwijzingen.HeeftTerugVerwijzingen(R))
            {
                return true;
            }
            DhDbObject Doel = Item.DbObject;
            if (Doel != null && Doel.IsItemContainer)
            {
                int BOTIndex = AldeRenDictionary.ObjectType(Doel.Klasse).BOTIndex;
                foreach (DhDbObject Object in mObjecten)
                {
                    if (!Object.IsItemContainer)
                    {
                        if (AldeRenDictionary.ObjectType(Object.Klasse).BOTIndex == BOTIndex)
                        {
                            if (Object.ItemsIncompleet.Contains(Item.ObjectId))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public DhTerugVerwijzingen GeefTerugVerwijzingen(DhDbObject DbObject, eVerwijzingsType Type)
        {
            DhDbObjectReferentie R = new DhDbObjectReferentie(DbObject);
            return mTerugVerwijzingen.GeefTerugVerwijzingen(R, Type);
        }

        public DhTerugVerwijzingen GeefTerugVerwijzingen(DhItem Item, eVerwijzingsType Type)
        {
            DhItemReferentie R = new DhItemReferentie(Item);
            return mTerugVerwijzingen.GeefTerugVerwijzingen(R, Type);
        }

        /// <summary>
        /// Returns the index entry for an object, filling or completing it first. When no entry
        /// existed, the lookup is repeated after MaakTerugVerwijzingCompleet has added one.
        /// </summary>
        public DhDbObjectTerugVerwijzingen GeefAlleTerugVerwijzingen(Guid ObjectId)
        {
            DhDbObjectTerugVerwijzingen LTV = mTerugVerwijzingen[ObjectId];
            if (LTV == null)
            {
                MaakTerugVerwijzingCompleet(ObjectId);
                LTV = mTerugVerwijzingen[ObjectId];
            }
            else if (!LTV.IsCompleet)
            {
                MaakTerugVerwijzingCompleet(ObjectId);
            }
            return LTV;
        }

        /// <summary>
        /// Recalculates value statuses of deel objects and build-up filters, logging to
        /// conversie.txt. The log name is cleared afterwards.
        /// </summary>
        public void RepareerWaardeStatussen()
        {
            DhConversieLog.BestandsNaam = DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro) + Path.DirectorySeparatorChar + "conversie.txt";
            BerekenWaardeStatussen();
            DhConversieLog.BestandsNaam = "";
        }

        /// <summary>
        /// Regenerates object names. Item completeness is forced on every object first. Under the
        /// standard culture each object's generated name is then stored over its plain name, and
        /// only objects whose name actually changes are marked changed.
        /// </summary>
        public void RegenereerNamen()
        {
            //pas de generieke eigenschap aan
            //let op dat de taalregel hetzelfde blijft

            //ten eerste alle ontbrekende kenmerken opsporen
            foreach (DhDbObject Object in mObjecten)
            {
                Object.ForceerItemCompleetheid();
            }

            //nu Naam alentwijl wijzigen
            System.Globalization.CultureInfo CI = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The thread culture is switched so that generated names do not depend on the user's
            // locale. The finally block restores it even when an exception occurs.
            System.Threading.Thread.CurrentThread.CurrentCulture = DhCultureInfo.Standaard;
            try
            {
                foreach (DhDbObject Object in mObjecten)
                {
                    // expliciet met de Naam zonder taalregel werken.
                    string HuidigeNaam = Object.NaamZonderTaalRegel;
                    string NieuweNaam = Object.Naam;
                    Object.Naam = NieuweNaam;

                    if (NieuweNaam != HuidigeNaam)
                    {
                        Object.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = CI;
            }
        }

        /// <summary>
        /// Runs the calculation-parameter check on objects of the listed classes, optionally
        /// logging each object and forcing a garbage collection after each one.
        /// </summary>
        public void ControleerBerekeningsParameters(List<DhDbKlasseEnum> Klasses, bool CollectGarbage, bool LogAlles)
        {
            DhConversieLog.BestandsNaam = DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro) + Path.DirectorySeparatorChar + "conversie.txt";

            foreach (DhDbObject Object in mObjecten)
            {
                if (Klasses.Contains(Object.Klasse))
                {
                    if (LogAlles)
                    {
                        DhConversieLog.WriteLine(DateTime.Now.ToString().PadRight(22) + "Controleer " + Object.ObjectId.ToString() + ": " + Object.Naam);
                    }

                    Object.ControleerBerekeningsParameters();
                    if (CollectGarbage)
                    {
                        GC.Collect();
                    }
                }
            }

            DhConversieLog.BestandsNaam = "";
        }

        /// <summary>
        /// Rebuilds geometry methods of deel objects in the five geometry classes. Items named
        /// "geometrie N" with a positive whole number N are left alone. For example, "geometrie 3"
        /// is skipped, while "geometrie 0" and "geometrie x" (whose conversion throws and is
        /// caught) are processed.
        /// </summary>
        public void VerwerkGeometrieParametersOpnieuw()
        {
            DhConversieLog.BestandsNaam = DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro) + Path.DirectorySeparatorChar + "conversie.txt";

            foreach (DhDbObject Object in Objecten)
            {
                if (Object is DhDeelObject)
                {
                    if (Object.Klasse == DhDbKlasseEnum.RechteGeometrie
                        || Object.Klasse == DhDbKlasseEnum.PlintGeometrie
                        || Object.Klasse == DhDbKlasseEnum.RechteGroepTeTrapGeometrie
                        || Object.Klasse == DhDbKlasseEnum.BuitenBochtGeometrie
                        || Object.Klasse == DhDbKlasseEnum.IsoGeometrie)
                    {
                        foreach (DhItem Item in Object.ItemsIncompleet)
                        {
                            if (Item.WaardeType == eItemWaardeType.DhGeometrie)
                            {
                                bool Doorlaten = false;

                                // ongeldige namen mogen geconverteerd worden, want die komen nooit bij projecten voor.
                                string Naam = Item.Naam;
                                int Positie = Naam.IndexOf(" ");
                                if (Positie >= 0 && Naam.StartsWith("geometrie"))
                                {
                                    string NaamDeel1 = Naam.Substring(Positie + 1);
                                    try
                                    {
                                        if (System.Convert.ToInt32(NaamDeel1) > 0)
                                        {
                                            Doorlaten = true;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                if (!Doorlaten)
                                {
                                    if (Item.HeeftEigenMethode)
                                    {
                                        if (Item.Methode is DhMethodeGeometrie)
                                        {
                                            DhMethodeGeometrie M = Item.Methode as DhMethodeGeometrie;
                                            // A fresh method is merged from the old one and
                                            // replaces it only when the mapping count differs. For
                                            // example, 4 mappings before and 5 after means a new
                                            // parameter was found, and the item is marked changed.
                                            int AantalMappingInOrigineel = M.Mapping.Count;

                                            // lege geometriemethode maken en opnieuw vullen
                                            DhMethodeGeometrie M2 = new DhMethodeGeometrie();

                                            // C# 4.0 -> M2.Ouder werkt niet meer na M2.Mapping
                                            M2.Referentie.Document = M.Referentie.Document; // dus maar de andere variant voor behouden

                                            M2.MergeVariabelen(M, Object, true);
                                            if (AantalMappingInOrigineel != M2.Mapping.Count)
                                            {
                                                Item.Methode = M2;
                                                Item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                            }
                                            // The document cache is dropped whether or not the
                                            // method was replaced.
                                            if (M.Referentie.Document != null)
                                            {
                                                M.Referentie.Document.VerwijderCache();
                                            }
                                        }
                                    }
                                    else if (Item.Methode == null && Item.Waarde is DhExterneReferentie)
                                    {
                                        // als er nog een referentie aanwezig is, dan moet er nog een geometriemethode gemaakt worden.
                                        // Maak tijdelijke Methode aan anders kan CollectParameterNames niet uitgevoerd worden en blijven de parameters ontbreken!

                                        DhExterneReferentie R = Item.Waarde as DhExterneReferentie;
                                        // An item with no method but with an external reference
                                        // gets a new method, but only when the referenced geometry
                                        // has parameters. A missing geometry file is logged and
                                        // otherwise skipped.
                                        DhGeometrie.DhGeInhoud Geometrie = R.GeefInhoud("DhGeometrie.DhGeDocument", "DhGeometrie.DhGeInhoud") as DhGeometrie.DhGeInhoud;

                                        if (Geometrie == null)
                                        {
                                            DhConversieLog.WriteLine("Kan " + R.Document.BestandsNaam + " niet vinden bij geometrie parameters opnieuw inlezen");
                                        }
                                        else
                                        {
                                            if (Geometrie.Container.Parameters.Count > 0)
                                            {
                                                DhMethodeGeometrie M2 = new DhMethodeGeometrie();

                                                // C# 4.0 -> M2.Ouder werkt niet meer na M2.Mapping
                                                M2.Referentie.Document = R.Document; // dus maar de andere variant voor behouden

                                                M2.MergeVariabelen(null, Object, true);
                                                Item.Methode = M2;
                                                Item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                            }
                                            R.Document.VerwijderCache();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            DhConversieLog.BestandsNaam = "";
        }

        /// <summary>
        /// Checks CAD codes of bouwobjects that are not build-up filters and whose Populariteit is
        /// at most 92. The counter in the log counts every object, skipped ones included, so it
        /// matches the position out of AantalObject.
        /// </summary>
        public void ControleerCadCodes(bool CollectGarbage, bool LogAlles)
        {
            DhConversieLog.BestandsNaam = DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.Buro) + Path.DirectorySeparatorChar + "conversie.txt";

            int AantalObject = mObjecten.Count;
            int ObjectNummer = 1;

            foreach (DhDbObject Object in mObjecten)
            {
                if (Object.Populariteit <= 92)
                {
                    if (Object is DhBouwObject && !(Object is DhKnijpFilter))
                    {
                        DhBouwObject O = Object as DhBouwObject;
                        if (LogAlles)
                        {
                            DhConversieLog.WriteLine(DateTime.Now.ToString().PadRight(22) + "Object " + ObjectNummer.ToString() + " van " + AantalObject.ToString() + ", ID " + O.ObjectId.ToString());
                        }
                        O.ControleerCadCodes(LogAlles);
                        if (CollectGarbage)
                        {
                            GC.Collect();
                        }
                    }
                }
                ObjectNummer += 1;
            }
            DhConversieLog.BestandsNaam = "";
        }

        /// <summary>
        /// Creates the target folder when needed, then lets each qualifying bouwobject write its
        /// Wuids there. Qualifying uses the same selection as ControleerCadCodes.
        /// </summary>
        public void SchrijfAlleWuids(string PadNaam)
        {
            if (!Directory.Exists(PadNaam))
            {
                Directory.CreateDirectory(PadNaam);
            }
            foreach (DhDbObject Object in mObjecten)
            {
                if (Object.Populariteit <= 92)
                {
                    if (Object is DhBouwObject && !(Object is DhKnijpFilter))
                    {
                        (Object as DhBouwObject).SchrijfAlleWuids(PadNaam);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the loaded model to the expected version. Too new throws. Too old throws when a
        /// Niet_Upgraden.txt file sits next to the document's file. Otherwise every step whose
        /// number lies above the stored version runs in order, and the stored version is raised
        /// once at the end.
        /// </summary>
        public void Converteer(string LogBestandsNaam)
        {
            mModelInfo = mObjecten[mInfoGuid] as DhModelInfo;

            int VerwachteVersie = mVerwachteModelVersie;

            if (mModelInfo.ModelVersie > VerwachteVersie)
            {
                throw new DhException("Dit model is te nieuw; versie " + mModelInfo.ModelVersie.ToString() + " in plaats van " + VerwachteVersie.ToString());
            }

            if (mModelInfo.ModelVersie != VerwachteVersie)
            {
                // The marker file is looked for only when the model belongs to a DhObjectDocument.
                // Without one, any older version is converted.
                DhObjectDocument R = Ouder as DhObjectDocument;
                if (R != null)
                {
                    string ModelVerzameling = Path.GetDirectoryName(R.BestandsNaam);
                    string NietUpgradenBestand = "Niet_Upgraden.txt";
                    if (File.Exists(Path.Combine(ModelVerzameling, NietUpgradenBestand)))
                    {
                        throw new DhException("Dit model is te oud, sukkel; versie " + mModelInfo.ModelVersie.ToString() + " in plaats van " + VerwachteVersie.ToString() + ", maar upgraden is niet toegestaan.");
                    }
                }
            }

            // The stored version is not raised between steps, so every step above the starting
            // version runs. For example, a model stored at 16 runs steps 17 and 18 and is then set
            // to 18 and marked changed. Each step writes to the log only while it runs.
            if (mModelInfo.ModelVersie < 1 && VerwachteVersie >= 1)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie1();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 2 && VerwachteVersie >= 2)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie2();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 3 && VerwachteVersie >= 3)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie3();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 4 && VerwachteVersie >= 4)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie4();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 5 && VerwachteVersie >= 5)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie5();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 6 && VerwachteVersie >= 6)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie6();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 7 && VerwachteVersie >= 7)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie7();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 8 && VerwachteVersie >= 8)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie8();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 9 && VerwachteVersie >= 9)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie9();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 10 && VerwachteVersie >= 10)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie10();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 11 && VerwachteVersie >= 11)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie11();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 12 && VerwachteVersie >= 12)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie12();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 13 && VerwachteVersie >= 13)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie13();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 14 && VerwachteVersie >= 14)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie14();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 15 && VerwachteVersie >= 15)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie15();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 16 && VerwachteVersie >= 16)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie16();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < 17 && VerwachteVersie >= 17)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie17();
                DhConversieLog.BestandsNaam = "";
            }
            if (mModelInfo.ModelVersie < mVerwachteModelVersie && VerwachteVersie >= mVerwachteModelVersie)
            {
                DhConversieLog.BestandsNaam = LogBestandsNaam;
                ConverteerNaarVersie18();
                DhConversieLog.BestandsNaam = "";
            }

            // Setting the version marks model info changed, so the converted model is written at
            // the next save.
            if (mModelInfo.ModelVersie != VerwachteVersie)
            {
                mModelInfo.ModelVersie = VerwachteVersie;
                mModelInfo.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }

        /// <summary>
        /// Points mModelInfo at the info object in the current set, creating one at the expected
        /// version when the set has none. Then it lets model info read the model's containers and
        /// items.
        /// </summary>
        private void VulModelInfo()
        {
            mModelInfo = mObjecten[mInfoGuid] as DhModelInfo;

            if (mModelInfo == null)
            {
                mModelInfo = new DhModelInfo(mInfoGuid);
                mModelInfo.WijzigStatus = eWijzigStatus.DhNieuw;
                mModelInfo.ModelVersie = mVerwachteModelVersie;
                mObjecten.Add(mModelInfo);
            }
            mModelInfo.VulUitModel(this); //instellen modelinfo
        }

        /// <summary>
        /// Rebuilds the index from scratch. An entry is made for every object first, so every
        /// object has one, even without referrers. Then every reference that every object makes is
        /// added.
        /// </summary>
        private void MaakTerugVerwijzingen()
        {
            mTerugVerwijzingen.Clear();
            foreach (DhDbObject DbObject in mObjecten)
            {
                DhDbObjectTerugVerwijzingen TV = new DhDbObjectTerugVerwijzingen(DbObject.ObjectId);
                TV.LeesRestant(null);
                TV.WijzigStatus = eWijzigStatus.DhGewijzigd;
                mTerugVerwijzingen.Add(TV);
            }

            foreach (DhDbObject DbObject in mObjecten)
            {
                DhTerugVerwijzingenLijst TVL = DbObject.MaakAlleTerugVerwijzingen();
                mTerugVerwijzingen.VoegToe(TVL);
            }
        }

        /// <summary>
        /// Creates an empty object for a class, picking the concrete type from the class
        /// dictionary's kind. Unknown classes and unexpected kinds throw.
        /// </summary>
        public static DhDbObject MaakObject(DhDbKlasseEnum KlasseEnum)
        {
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(KlasseEnum);
            if (ObjectType == null)
            {
                throw new DhException("Onbekende klasse bij maken van bouwkundig object");
            }

            switch (ObjectType.DbKlasseType)
            {
                case DhDbKlasseType.Bouwobject:
                    return new DhBouwObject(KlasseEnum);
                case DhDbKlasseType.Deelobject:
                    return MaakObject(KlasseEnum, ObjectType.DbDeelobjectType);
                case DhDbKlasseType.Modelinfo:
                    return new DhModelInfo();
                default:
                    throw new DhException("Object van onverwachte klasse");
            }
        }

        /// <summary>
        /// Lets callers raise the change counter by one.
        /// </summary>
        public void VerhoogWijzigNummer()
        {
            mWijzigNummer++;
        }

        /// <summary>
        /// Marks the model partial, so back-reference queries go back to the database.
        /// </summary>
        public void MaakHetTochPartieel()
        {
            mIsCompleet = false;
        }

        /// <summary>
        /// Linear search in the list for an entry with the same target and type. When none exists,
        /// a new entry is appended and returned, so callers always get an entry they can add
        /// referrers to.
        /// </summary>
        private static DhTerugVerwijzingen ZoekTerugVerwijzing(DhTerugVerwijzingenLijst TerugVerwijzingen, DhReferentie DoelRef, eVerwijzingsType Type)
        {
            int I = 0;
            bool Gevonden = false;
            while (I < TerugVerwijzingen.Count && !Gevonden)
            {
                if (DoelRef.Equals(TerugVerwijzingen[I].Referentie) && Type == TerugVerwijzingen[I].VerwijzingsType)
                {
                    Gevonden = true;
                }
                else
                {
                    I++; // lineaire zoektocht
                }
            }

            DhTerugVerwijzingen Resultaat = null;
            if (Gevonden)
            {
                Resultaat = TerugVerwijzingen[I];
            }
            else
            {
                Resultaat = new DhTerugVerwijzingen(DoelRef, Type);
                TerugVerwijzingen.Add(Resultaat);
            }

            return Resultaat;
        }

        /// <summary>
        /// Creates an empty object from a stored record, picking the concrete type from the
        /// record's object type and the class from the dictionary. Instance deel objects and
        /// unknown types throw.
        /// </summary>
        private static DhDbObject MaakObject(DhDbAlgObject AlgObject)
        {
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(AlgObject.KlasseId);
            if (ObjectType == null)
            {
                throw new DhException("Onbekende klasse id bij maken van bouwkundig object");
            }

            switch (AlgObject.AlgObjectType)
            {
                case DhDbAlgObjectType.Bouwobject:
                case DhDbAlgObjectType.ItemContainerBouwobject:
                case DhDbAlgObjectType.SjabloonBouwobject:
                case DhDbAlgObjectType.FilterBouwobject:
                    return new DhBouwObject(ObjectType.KlasseEnum);
                case DhDbAlgObjectType.KnijpFilterBouwobject:
                    return new DhKnijpFilter(ObjectType.KlasseEnum);
                case DhDbAlgObjectType.Deelobject:
                case DhDbAlgObjectType.ItemContainerDeelobject:
                    return MaakObject(ObjectType.KlasseEnum, ObjectType.DbDeelobjectType);
                case DhDbAlgObjectType.InstantieDeelobject:
                    throw new DhException("Instantie-deelobjecten worden nog niet ondersteund");
                case DhDbAlgObjectType.InstantieDefinitieBouwobject:
                case DhDbAlgObjectType.InstantieFilterBouwobject:
                    return new DhInstantieDefinitie(ObjectType.KlasseEnum);
                case DhDbAlgObjectType.InstantiePlaatsingBouwobject:
                    return new DhInstantiePlaatsing(ObjectType.KlasseEnum);
                case DhDbAlgObjectType.ModelInfo:
                    return new DhModelInfo();
                default:
                    throw new DhException("Object van onverwacht AlgObjectType");
            }
        }

        /// <summary>
        /// Maps a deel-object kind to its concrete class; unknown kinds throw.
        /// </summary>
        private static DhDbObject MaakObject(DhDbKlasseEnum KlasseEnum, DhDbDeelobjectType DeelObjectType)
        {
            switch (DeelObjectType)
            {
                case DhDbDeelobjectType.Deelobject:
                    return new DhDeelObject(KlasseEnum);
                case DhDbDeelobjectType.GroepsKenmerk:
                    return new DhGroepsKenmerk(KlasseEnum);
                case DhDbDeelobjectType.Kenmerk:
                    return new DhKenmerk(KlasseEnum);
                case DhDbDeelobjectType.Opbouw:
                    return new DhOpbouwObject(KlasseEnum);
                default:
                    throw new DhException("Object van onverwacht deelobjecttypetype");
            }
        }

        /// <summary>
        /// Prepares Opslaan. New objects that were also removed lose their deletion mark. New
        /// objects that already exist in the database are turned into changed ones, and the others
        /// get all their items marked new. Changed objects are completed and report their removed
        /// items. Finally the deleted ids are read back from the database.
        /// </summary>
        private void ZoekHetOpslaanWerkUit(DhDbObjectenLijst TeVerwijderenObjecten, DhItemLijst TeVerwijderenItems,
            DhDbObjectenLijst ObjectenTeVerwijderenItems, DhItemLijst TeVerwijderenDbItems)
        {
            foreach (DhDbObject DbObject in mObjecten)
            {
                if (DbObject.WijzigStatus == eWijzigStatus.DhNieuw)
                {
                    // eerst testen op fouten in de gegevens-set
                    if (mVerwijderd.Contains(DbObject.ObjectId))
                    {
                        // een nieuw  toegevoegd object is ook verwijderd.
                        // ga na of het object al aanwezig is in de database
                        // dan kan de set aangepast worden.
                        mVerwijderd.Remove(DbObject.ObjectId);
                    }

                    // An object marked new but already in the database is saved as an update
                    // instead of an insert.
                    if (DhDbAlgObject.Bestaat(DbObject.ObjectId, mDatabaseId))
                    {
                        // als het object is aangetroffen dan alle items wijzigstatus
                        // nieuw maken.
                        DbObject.WijzigStatus = eWijzigStatus.DhOnbepaald;
                        DbObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    else
                    {
                        // alle items moeten wel de wijzigstatus nieuw worden.
                        foreach (DhItem Item in DbObject.Items)
                        {
                            Item.WijzigStatus = eWijzigStatus.DhNieuw;
                        }
                    }
                }

                if (DbObject.WijzigStatus == eWijzigStatus.DhGewijzigd)
                {
                    if (!DbObject.IsCompleet)
                    {
                        DbObject.MaakCompleet();
                    }
                    // Items added by DbVulVerwijderdeItems get their owner appended at the same
                    // index. For example, with a count of 3 before and 5 after, the object is
                    // added twice, at indexes 3 and 4.
                    int Aantal = TeVerwijderenItems.Count;
                    DbObject.DbVulVerwijderdeItems(TeVerwijderenItems);
                    for (int I = Aantal; I < TeVerwijderenItems.Count; I++)
                    {
                        ObjectenTeVerwijderenItems.Add(DbObject);
                    }
                    if (DbObject.IsItemContainer)
                    {
                        // For containers the same newly added items also go to the list of loose
                        // item rows deleted at the end of Opslaan.
                        TeVerwijderenDbItems.AddRange(TeVerwijderenItems, Aantal, TeVerwijderenItems.Count - Aantal);
                    }
                }
            }

            // Hierna controle dat alle gewist-objecten
            // nog te vinden zijn in de db.
            DhBasisGuidLijst Verloren = new DhBasisGuidLijst();
            foreach (Guid DbObjectId in mVerwijderd)
            {
                // Each removed id is read back in full so its relations can be deleted. Build-up
                // filter objects go to the front of the list and are therefore deleted before the
                // others.
                DhDbInfoAlgObject O = DhDbAlgObject.Lees(DbObjectId, mDatabaseId);
                if (O != null)
                {
                    DhDbObject Deze = MaakObject(O.Record);
                    DhDbObject ContainerDeze = mModelInfo.GeefItemContainer(Deze.Klasse);
                    Deze.DbLees(O.Record, ContainerDeze, mModelInfo.ItemTabel, mModelInfo, mDatabaseId, mDatabaseGroepId);
                    if (O.Record.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
                    {
                        TeVerwijderenObjecten.Insert(0, Deze);
                    }
                    else
                    {
                        TeVerwijderenObjecten.Add(Deze);
                    }
                }
                else
                {
                    Verloren.Add(DbObjectId);
                }
            }
            // Ids already absent from the database are taken out of the set only after the loop,
            // since a HashSet may not be changed while it is being enumerated.
            foreach (Guid Deze in Verloren)
            {
                mVerwijderd.Remove(Deze);
            }

            // alle items met het object corresponderen
            for (int I = TeVerwijderenItems.Count - 1; I >= 0; I--)
            {
                if (!TeVerwijderenItems[I].DbLees(ObjectenTeVerwijderenItems[I], mDatabaseId))
                {
                    TeVerwijderenItems.RemoveAt(I);
                    ObjectenTeVerwijderenItems.RemoveAt(I);
                }
            }
        }

        /// <summary>
        /// Only deel objects and build-up filters recalculate their item value statuses.
        /// </summary>
        private void BerekenWaardeStatussen()
        {
            foreach (DhDbObject Object in mObjecten)
            {
                if (Object is DhDeelObject || Object is DhKnijpFilter)
                {
                    Object.BepaalItemWaardeStatussen(true);
                }
            }
        }

        /// <summary>
        /// Step 1 maintains the containers and builds the back-reference index for the first time.
        /// </summary>
        private void ConverteerNaarVersie1()
        {
            OnderhoudItemContainers();
            MaakTerugVerwijzingen(); //sinds versie 1 zit dit ook in het model
        }

        private void ConverteerNaarVersie2()
        {
            // toegevoegd in deze versie: unieke ItemId's voor item-containers

            OnderhoudItemContainers();
        }

        /// <summary>
        /// Step 3 rebuilds the back-reference index.
        /// </summary>
        private void ConverteerNaarVersie3()
        {
            MaakTerugVerwijzingen(); // indextabel voor exemplaren van filters
        }

        /// <summary>
        /// Step 4 removes every non-container Kenmerk and bouwobject from the model, records their
        /// ids for deletion, rebuilds the index and maintains the containers.
        /// </summary>
        private void ConverteerNaarVersie4()
        {
            // kenmerk-objecten worden vanaf deze versie niet meer voor het eigenlijke doel
            // gebruikt. De simpele verschillen zijn daarom verwijderd en alle
            // punten in het programma die simpele verschillen gebruiken moeten
            // ook die link met de verschilitem hebben. Het object speelt nog wel
            // een rol bij de eigenschappenviewer waar die verschilitems kan benaderen.

            // verwijder alle losse Kenmerk-objecten uit model. Dit is voor de databank
            // transparant, want die zitten nooit in een container. Ze kunnen alleen
            // bij de gevulde complete model voorkomen.
            foreach (DhDbObject DbObject in Objecten)
            {
                if (!DbObject.IsItemContainer)
                {
                    if (DbObject is DhKenmerk)
                    {
                        mVerwijderd.Add(DbObject.ObjectId);
                    }
                    if (DbObject is DhBouwObject)
                    {
                        mVerwijderd.Add(DbObject.ObjectId);
                    }
                }
            }
            // The parent link is cleared while objects are removed, as in the bulk loaders.
            Objecten.Ouder = null;
            foreach (Guid ObjectId in mVerwijderd)
            {
                Objecten.Remove(ObjectId);
            }
            Objecten.Ouder = this;

            MaakTerugVerwijzingen(); // n.a.v. conversie 3.

            // Itemcontainers moeten bijgewerkt worden. De items kunnen gewist zijn of
            // er kunnen nieuwe items zijn.
            OnderhoudItemContainers();
        }

        /// <summary>
        /// Step 5 clears own values of specification-type items and marks those items changed, then
        /// rebuilds the index.
        /// </summary>
        private void ConverteerNaarVersie5()
        {
            foreach (DhDbObject Object in Objecten)
            {
                foreach (DhItem Item in Object.Items)
                {
                    if (Item.WaardeType == eItemWaardeType.DhBestek)
                    {
                        if (Item.HeeftEigenWaarde)
                        {
                            if (Item.Waarde != null)
                            {
                                Item.Waarde = null;
                                Item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                            }
                        }
                    }
                }
            }

            MaakTerugVerwijzingen(); // n.a.v. conversie 3.
        }

        /// <summary>
        /// Step 6 rebuilds the index and recalculates value statuses.
        /// </summary>
        private void ConverteerNaarVersie6()
        {
            // dit model is van v4 naar v6 geconverteed. In deze versie zijn fouten
            // gemaakt die zorgen dat de berekende statussen wijzigden. De fout is
            // (helaas) hersteld maar daardoor treden er bij conversie meerdere
            // fouten op. Bij het herstellen moet daarom de waardestatus opnieuw
            // worden berekend in deze versie.

            MaakTerugVerwijzingen();
            BerekenWaardeStatussen();
        }

        private void ConverteerNaarVersie7()
        {
            // vanaf deze versie zijn is itemcontainers een algemene Id toegekend.

            OnderhoudItemContainers();
        }

        /// <summary>
        /// Step 8 maintains the containers and then always throws, so any model stored below
        /// version 8 stops here.
        /// </summary>
        private void ConverteerNaarVersie8()
        {
            //Vanaf deze versie bestaat het bouwachtig BOTIndex niet meer.

            OnderhoudItemContainers();

            throw new DhException("Versie 7 wordt niet meer ondersteund");
        }

        /// <summary>
        /// Step 9 marks the Matrix container changed so the next save writes it, creating the
        /// container if it is missing.
        /// </summary>
        private void ConverteerNaarVersie9()
        {
            // De container van matrix heeft geen middelsoort en middelsoort volgorde
            // meer. Deze dient nu gewist te worden.

            GeefItemContainer(DhDbKlasseEnum.Matrix).WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        private void ConverteerNaarVersie10()
        {
            mModelInfo.VerwijderOverbodigeDbItems(mDatabaseId);
        }

        /// <summary>
        /// Step 11 touches the items of every bouwobject, marks it changed and saves the whole
        /// model immediately, in the middle of the conversion.
        /// </summary>
        private void ConverteerNaarVersie11()
        {
            foreach (DhDbObject Object in mObjecten)
            {
                if (Object is DhBouwObject)
                {
                    // Access aan de gang zetten.
                    var Items = Object.Items;
                    Object.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
            }

            Opslaan();
        }

        /// <summary>
        /// Step 12 turns every single file reference into a one-element list. It also moves file
        /// values held in current ranges into that list and then clears the range. Invalid entries
        /// are logged.
        /// </summary>
        private void ConverteerNaarVersie12()
        {
            foreach (DhDbObject Object in Objecten)
            {
                foreach (DhItem Item in Object.Items)
                {
                    if (DhWaarde.IsBestandenLijst(Item.WaardeType))
                    {
                        if (Item.HeeftEigenWaarde)
                        {
                            if (Item.Waarde != null)
                            {
                                DhExterneReferentie R = Item.Waarde as DhExterneReferentie;
                                if (R == null)
                                {
                                    DhConversieLog.WriteLine("Ongeldige bestandswaarde in " + Item.Naam + " van object " + Object.Naam);
                                }
                                DhExterneReferentieLijst L = new DhExterneReferentieLijst();
                                L.Add(R);
                                Item.Waarde = L;
                                Item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                            }
                        }

                        if (Item.HeeftEigenCourantBereik)
                        {
                            if (Item.CourantBereik != null)
                            {
                                // When the item has no list yet and the range has entries, a new
                                // empty list becomes the value before the range values are copied
                                // in.
                                DhExterneReferentieLijst L = Item.Waarde as DhExterneReferentieLijst;
                                if (L == null && Item.CourantBereik.Count > 0)
                                {
                                    L = new DhExterneReferentieLijst();
                                    Item.Waarde = L;
                                }

                                for (int I = 0; I < Item.CourantBereik.Count; I++)
                                {
                                    DhBereikLijst BL = Item.CourantBereik[I] as DhBereikLijst;
                                    if (BL != null)
                                    {
                                        for (int J = 0; J < BL.Waarden.Count; J++)
                                        {
                                            DhExterneReferentie R = BL.Waarden[J] as DhExterneReferentie;
                                            if (R == null)
                                            {
                                                DhConversieLog.WriteLine("Ongeldige bereikwaarde in " + Item.Naam + " van object " + Object.Naam);
                                            }
                                            L.Add(R);
                                        }
                                    }
                                }

                                Item.CourantBereik = null;
                                Item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Step 13 marks every property item changed, and clears the classification of property
        /// items outside containers.
        /// </summary>
        private void ConverteerNaarVersie13()
        {
            foreach (DhDbObject Object in Objecten)
            {
                foreach (DhItem Item in Object.ItemsIncompleet)
                {
                    if (Item is DhItemEigenschap)
                    {
                        // @ dit allereerste moment hebben items al een waarde soms ook twee.
                        // Er is sprake van een link met de forfait instance omdat foutief
                        // klassekenmerken tot waarden hebben geresulteerd.
                        DhItemEigenschap E = Item as DhItemEigenschap;
                        var ForfaitaireWaarde = E.ForfaitaireWaarde;

                        Item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        if (!Object.IsItemContainer)
                        {
                            E.Classificatie = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Step 14 determines the sources of property items on bouwobjects. For each range category
        /// other than the two pass/fail ones, it marks the item changed when it holds an own range,
        /// and drops that range when it is already supplied by the kenmerk, group-kenmerk or source
        /// item.
        /// </summary>
        private void ConverteerNaarVersie14()
        {
            // alle objecten controleren.
            foreach (DhDbObject Object in Objecten)
            {
                foreach (DhItem Item in Object.ItemsIncompleet)
                {
                    if (Item is DhItemEigenschap)
                    {
                        DhItemEigenschap IE = Item as DhItemEigenschap;

                        if (Object is DhBouwObject)
                        {
                            DhBouwObject B = Object as DhBouwObject;
                            DhDbObject KO = mModelInfo.GeefItemContainer(Item.ObjectId);
                            B.BepaalBronnen(Item, KO);
                        }

                        // alleen testen op een ongelijke link van eigen bereik
                        foreach (eBereikKategorie BK in Enum.GetValues(typeof(eBereikKategorie)))
                        {
                            if (BK != eBereikKategorie.DhVoldoetNiet && BK != eBereikKategorie.DhVoldoet && IE.HeeftEigenBereikInKategorie(BK))
                            {
                                IE.WijzigStatus = eWijzigStatus.DhGewijzigd;

                                DhBereik B = IE.GeefBereikInKategorie(BK);
                                if (B != null)
                                {
                                    bool Vervang = false;

                                    if (Item.KenmerkItem != null)
                                    {
                                        DhItemEigenschap KI = Item.KenmerkItem as DhItemEigenschap;
                                        if (KI.HeeftEigenBereikInKategorie(BK))
                                        {
                                            // A dynamic range counts as supplied as soon as the
                                            // other item has one of its own in that category.
                                            // Other categories must compare equal.
                                            if (BK == eBereikKategorie.DhDynamisch || B.Equals(KI.GeefBereikInKategorie(BK)))
                                            {
                                                Vervang = true;
                                            }
                                        }
                                    }

                                    if (!Vervang && Item.GroepsKenmerkItem != null)
                                    {
                                        DhItemEigenschap GI = Item.GroepsKenmerkItem as DhItemEigenschap;
                                        if (GI.HeeftEigenBereikInKategorie(BK))
                                        {
                                            if (BK == eBereikKategorie.DhDynamisch || B.Equals(GI.GeefBereikInKategorie(BK)))
                                            {
                                                Vervang = true;
                                            }
                                        }
                                    }

                                    if (!Vervang && Item.BronItem != null)
                                    {
                                        DhItemEigenschap KI = Item.BronItem as DhItemEigenschap;
                                        // For the source item, a dynamic range only needs any
                                        // range in that category to be present there.
                                        if (BK == eBereikKategorie.DhDynamisch && KI.GeefBereikInKategorie(BK) != null)
                                        {
                                            Vervang = true;
                                        }
                                        else if (B.Equals(KI.GeefBereikInKategorie(BK)))
                                        {
                                            Vervang = true;
                                        }
                                    }

                                    if (Vervang)
                                    {
                                        IE.ZetBereikInKategorie(BK, null);

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Step 15 adds three placeholder deel objects with a single-space name. It renames
        /// deel-object items in the Patroon and HulpObject containers, rewrites bracketed names in
        /// name templates, attaches the placeholders to certain classes, and moves the merk value
        /// into an assortment relation on a matching Standaard object.
        /// </summary>
        private void ConverteerNaarVersie15()
        {
            DhDeelObject TD = new DhDeelObject(DhDbKlasseEnum.ToDoDeelObject);
            TD.Naam = " ";
            TD.WijzigStatus = eWijzigStatus.DhNieuw;
            Objecten.Add(TD);

            DhDeelObject KF = new DhDeelObject(DhDbKlasseEnum.ToDoKnijfilter);
            KF.Naam = " ";
            KF.WijzigStatus = eWijzigStatus.DhNieuw;
            Objecten.Add(KF);

            DhDeelObject UI = new DhDeelObject(DhDbKlasseEnum.BuitenBochtGeometrie);
            UI.Naam = " ";
            UI.WijzigStatus = eWijzigStatus.DhNieuw;
            Objecten.Add(UI);

            //we moeten toegang krijgen tot het item-containerobject van de _Standaard
            DhDbObject ISO = GeefItemContainer(DhDbKlasseEnum.Standaard);

            //loop door alle objecten, aanpassen _Patroon_, _Opbouw_, _Factie_ en _Handelsnaam_
            foreach (DhDbObject Object in Objecten)
            {
                if (Object.Klasse == DhDbKlasseEnum.Patroon || Object.Klasse == DhDbKlasseEnum.HulpObject)
                {
                    if (Object.IsItemContainer)
                    {
                        DhItemDeelObject DO = Object.ItemsIncompleet["Stapelnaam"] as DhItemDeelObject;
                        if (DO != null)
                        {
                            DO.Naam = "Opbouw";
                            DO.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                        DO = Object.ItemsIncompleet["Vorm"] as DhItemDeelObject;
                        if (DO != null)
                        {
                            DO.Naam = "Patroon";
                            DO.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                        DO = Object.ItemsIncompleet["Patroon/opbouw"] as DhItemDeelObject;
                        if (DO != null)
                        {
                            DO.Naam = "Opbouw";
                            DO.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                        DO = Object.ItemsIncompleet["Pasvorm/bewegingskarakteristiek"] as DhItemDeelObject;
                        if (DO != null)
                        {
                            DO.Naam = "Patroon";
                            DO.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    // Every replacement is done for both the capitalised and the lower-case form
                    // of each old name, always producing the capitalised new name. For example,
                    // "[vorm]" becomes "[Patroon]".
                    string NaamVoor = Object.NaamTaalRegel;
                    string NaamNa = NaamVoor.Replace("[Stapelnaam]", "[Opbouw]");
                    NaamNa = NaamNa.Replace("[stapelnaam]", "[Opbouw]");
                    NaamNa = NaamNa.Replace("[Vorm]", "[Patroon]");
                    NaamNa = NaamNa.Replace("[vorm]", "[Patroon]");
                    NaamNa = NaamNa.Replace("[Patroon/opbouw]", "[Opbouw]");
                    NaamNa = NaamNa.Replace("[patroon/opbouw]", "[Opbouw]");
                    NaamNa = NaamNa.Replace("[Pasvorm/bewegingskarakteristiek]", "[Patroon]");
                    NaamNa = NaamNa.Replace("[pasvorm/bewegingskarakteristiek]", "[Patroon]");
                    if (NaamNa != NaamVoor)
                    {
                        Object.NaamTaalRegel = NaamNa;
                        Object.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }

                // End objects are those that are neither containers nor bouwobject filters.
                bool IsEindobject = !Object.IsItemContainer;
                DhBouwObject BO = Object as DhBouwObject;
                if (BO != null)
                    IsEindobject = IsEindobject && !BO.IsFilter;

                if (IsEindobject)
                {
                    DhBasisGuidLijst ISOObjecten = GeefObjecten(DhDbKlasseEnum.Standaard);

                    if (Object.Klasse == DhDbKlasseEnum.Afwerkkozijn)
                    {
                        BO.VoegDeelObjectToe(UI, false);
                        (BO.ItemsIncompleet["Merk serie"] as DhItemDeelObject).WijzigStatus = eWijzigStatus.DhNieuw;
                    }
                    else if (Object.Klasse == DhDbKlasseEnum.HulpObject)
                    {
                        BO.VoegDeelObjectToe(TD, false);
                        (BO.ItemsIncompleet["Merk serie"] as DhItemDeelObject).WijzigStatus = eWijzigStatus.DhNieuw;
                    }
                    else if (Object.Klasse == DhDbKlasseEnum.Patroon)
                    {
                        BO.VoegDeelObjectToe(KF, false);
                        (BO.ItemsIncompleet["Merk serie"] as DhItemDeelObject).WijzigStatus = eWijzigStatus.DhNieuw;
                    }

                    // handelnaam -> merk
                    if (Object.Klasse == DhDbKlasseEnum.PlintGeometrie || Object.Klasse == DhDbKlasseEnum.KantStenenBestrating ||
                        Object.Klasse == DhDbKlasseEnum.Casco || Object.Klasse == DhDbKlasseEnum.RuimteGemeenschappelijkGebruik || Object.Klasse == DhDbKlasseEnum.Tochtfilter ||
                        Object.Klasse == DhDbKlasseEnum.KoppelingstrapGarage || Object.Klasse == DhDbKlasseEnum.RaampaneelBuitenschaalse ||
                        Object.Klasse == DhDbKlasseEnum.IsoGeometrie || Object.Klasse == DhDbKlasseEnum.Pasvorm || Object.Klasse == DhDbKlasseEnum.Pasvormgarage ||
                        Object.Klasse == DhDbKlasseEnum.HordeurExt || Object.Klasse == DhDbKlasseEnum.HordeurGarage || Object.Klasse == DhDbKlasseEnum.Deurkozijngarage || Object.Klasse == DhDbKlasseEnum.Deurkozijnschuifkozijn ||
                        Object.Klasse == DhDbKlasseEnum.Afwerkkozijn || Object.Klasse == DhDbKlasseEnum.Roldeurkozijn || Object.Klasse == DhDbKlasseEnum.PrefabKanaalplaten ||
                        Object.Klasse == DhDbKlasseEnum.RaamKozijnBuiten || Object.Klasse == DhDbKlasseEnum.Patroon || Object.Klasse == DhDbKlasseEnum.HulpObject ||
                        Object.Klasse == DhDbKlasseEnum.Gereedschap)
                    {
                        DhItemEigenschap IE = ((Object.ItemsIncompleet["merk"]) as DhItemEigenschap);
                        if (IE != null)
                        {
                            string BD = (IE.Waarde) as string;

                            if (!String.IsNullOrEmpty(BD))
                            {
                                // The objects to link are the bouwobject itself, or for a deel
                                // object every object that refers to it as a deel object.
                                DhBasisGuidLijst LVB = new DhBasisGuidLijst();

                                if (Object is DhBouwObject)
                                {
                                    LVB.Add(Object.ObjectId);
                                }
                                else
                                {
                                    DhTerugVerwijzingen TVD = GeefTerugVerwijzingen(Object, eVerwijzingsType.DhDeelObject);
                                    if (TVD != null)
                                    {
                                        for (int I = 0; I < TVD.Verwijzers.Count; I++)
                                        {
                                            LVB.Add(TVD.Verwijzers[I].ObjectId);
                                        }
                                    }
                                }
                                if (LVB.Count > 0)
                                {
                                    int ID = 0;
                                    bool GevondenISO = false;
                                    DhOpbouwObject ISODO = null;
                                    // The first Standaard object whose "verkorte naam" equals the
                                    // merk text is used. When none matches, the case is logged.
                                    while (ID < ISOObjecten.Count && !GevondenISO)
                                    {
                                        ISODO = Objecten[ISOObjecten[ID]] as DhOpbouwObject;
                                        DhItemEigenschap STB = (ISODO.Items["verkorte naam"] as DhItemEigenschap);
                                        if (STB != null)
                                        {
                                            if (BD.Equals(STB.Waarde))
                                            {
                                                GevondenISO = true;
                                            }
                                        }
                                        ID++;
                                    }

                                    if (GevondenISO)
                                    {
                                        // The relation item is looked up by a fixed id, first on
                                        // the matching Standaard object, otherwise on the
                                        // Standaard container, where it is created as
                                        // "assortiment" when absent. A dependent copy is then
                                        // added to the object.
                                        Guid BedrijfDirectRelatieId = new Guid("496066A1-DE22-4260-8A84-290E280E7BD4");
                                        DhItemOpbouw IO = ISODO.Items[BedrijfDirectRelatieId] as DhItemOpbouw;

                                        if (IO == null)
                                        {
                                            DhItemOpbouw IOObject = ISO.Items[BedrijfDirectRelatieId] as DhItemOpbouw;

                                            if (IOObject == null)
                                            {
                                                IOObject = new DhItemOpbouw(BedrijfDirectRelatieId);
                                                IOObject.Naam = "assortiment";
                                                ISO.VoegItemToe(IOObject);
                                                IOObject.WijzigStatus = eWijzigStatus.DhNieuw;
                                            }

                                            IO = IOObject.MaakAfhankelijkItem(IOObject) as DhItemOpbouw;
                                            ISODO.Items.Add(IO);
                                            IO.WijzigStatus = eWijzigStatus.DhNieuw;
                                        }

                                        DhRelatie R = IO.Relatie;

                                        if (R == null)
                                        {
                                            R = new DhRelatie();
                                            IO.Relatie = R;
                                        }

                                        // Ids already in the relation are not added again, so
                                        // running this for several objects linked to one merk
                                        // gives each id once.
                                        for (int I = 0; I < LVB.Count; I++)
                                        {
                                            if (R.IndexOf(LVB[I]) < 0)
                                            {
                                                R.Add(LVB[I]);
                                            }
                                        }

                                        //Nieuwe items moeten ook een nieuwstatus kunnen verwerken!
                                        IO.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                    }
                                    else
                                    {
                                        DhConversieLog.WriteLine("Bedrijf " + BD + " niet gevonden in " + Object.Naam);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Step 16 marks every property item changed.
        /// </summary>
        private void ConverteerNaarVersie16()
        {
            foreach (DhDbObject O in Objecten)
            {
                foreach (DhItem IA in O.ItemsIncompleet)
                {
                    if (IA is DhItemEigenschap)
                    {
                        var ForfaitaireWaarde = IA.ForfaitaireWaarde;

                        IA.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
            }
        }

        /// <summary>
        /// Step 17 gives relative reference targets in specification-method mappings that have
        /// indication 0 the value-only indication, and marks their items changed.
        /// </summary>
        private void ConverteerNaarVersie17()
        {
            foreach (DhDbObject O in Objecten)
            {
                foreach (DhItem IA in O.ItemsIncompleet)
                {
                    if (IA.Methode is DhMethodeBestek)
                    {
                        for (int I = 0; I < IA.Methode.Mapping.Count; I++)
                        {
                            DhItemMapping IM = IA.Methode.Mapping[I];
                            if (IM.Doel is DhRelatieveReferentie)
                            {
                                DhRelatieveReferentie RR = IM.Doel as DhRelatieveReferentie;
                                if (RR.Indicatie == 0)
                                {
                                    RR.Indicatie = eRefWaardeIndicatie.AlleenWaardeIndicatie;
                                    IA.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Step 18 marks changed every property item that has both a method and a value of its own
        /// without calculations.
        /// </summary>
        private void ConverteerNaarVersie18()
        {
            foreach (DhDbObject DbO in Objecten)
            {
                foreach (DhItem DbI in DbO.ItemsIncompleet)
                {
                    if (DbI is DhItemEigenschap && DbI.Methode != null && DbI.WaardeZonderBerekeningen != null)
                    {
                        DbI.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
            }
        }

        /// <summary>
        /// Runs container maintenance on every item container in the set.
        /// </summary>
        private void OnderhoudItemContainers()
        {
            foreach (DhDbObject Object in mObjecten)
            {
                if (IsItemContainer(Object))
                {
                    Object.OnderhoudItemContainer();
                }
            }
        }

        /// <summary>
        /// Rebuilds the back-reference index from the objects' tree-parent, deel-object, build-up
        /// and build-up filter references, skipping containers and model info. Afterwards every
        /// entry is set to Onbepaald.
        /// </summary>
        private void MaakCacheVerwijzingen()
        {
            mTerugVerwijzingen.Clear();

            // Verwijzingen opbouwen, die nu door de ItemRelaties gerealiseerd worden
            foreach (DhDbObject Object in mObjecten)
            {
                if (!IsItemContainer(Object) && !(Object is DhModelInfo))
                {
                    DhTerugVerwijzingen TV = Object.MaakBoomOuderTerugVerwijzing();
                    mTerugVerwijzingen.VoegToe(TV);

                    DhTerugVerwijzingenLijst TVL = Object.MaakDeelObjectTerugVerwijzingen();
                    mTerugVerwijzingen.VoegToe(TVL);

                    TVL = Object.MaakOpbouwTerugVerwijzingen();
                    mTerugVerwijzingen.VoegToe(TVL);

                    TVL = Object.MaakKnijpfilterTerugVerwijzingen();
                    mTerugVerwijzingen.VoegToe(TVL);
                }
            }

            foreach (DhDbObjectTerugVerwijzingen TV in mTerugVerwijzingen)
            {
                TV.WijzigStatus = eWijzigStatus.DhOnbepaald;
            }
        }
    }
}
