/*
 * Groups several RDF engine concepts into one composite concept and passes model id, currency
 * clearing, transformation processing and disposal on to its items. Adding a collection does not
 * nest it: its items are copied or taken over, given that collection's transformation, and made
 * children of this one. Read and Write store each item as its type name followed by the item's own
 * data, with the base data last. Instantieer creates the engine collection instance and then
 * instantiates every item so the engine collection can point at their instance ids.
 */
namespace DhGeometrie
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using LorsaLin;
    using RDFEngine;

    [ComVisible(false)]
    public class DhGePrimitivesCollection :
        DhGeRDFEngineConcept,
        IEnumerable<DhGeRDFEngineConcept>
    {
        /// <summary>
        /// Items owned by this collection; Add sets their Parent to this, and Remove, RemoveAt and
        /// Clear reset Parent and dispose them.
        /// </summary>
        private List<DhGeRDFEngineConcept> mItems = new List<DhGeRDFEngineConcept>();

        public DhGePrimitivesCollection()
            : base()
        { }

        /// <summary>
        /// Goes through Add with copying on, so each item of the source is passed through its own
        /// Copy rather than shared with the source.
        /// </summary>
        public DhGePrimitivesCollection(DhGePrimitivesCollection Object)
            : base(Object)
        {
             foreach (DhGeRDFEngineConcept item in Object.mItems)
             {
                 this.Add(item);
             }
        }

        public int Count
        {
            get
            {
                return this.mItems.Count;
            }
        }

        public override string TypeNaam
        {
            get
            {
                return "RDF collectie";
            }
        }
        public override long ModelId
        {
            get
            {
                return base.ModelId;
            }
            set
            {
                base.ModelId = value;
                // Keeps every item on the same model as the collection, so instance ids created
                // later all belong to one model.
                foreach (DhGeRDFEngineConcept concept in this.mItems)                    
                {
                    concept.ModelId = this.mModelId;
                }
            }
        }

        public override int TextureTypeIndienGlobaal
        {
            get
            {
                // Only the first item is consulted; on an empty collection the List indexer throws
                // ArgumentOutOfRangeException.
                return this.mItems[0].TextureTypeIndienGlobaal;
            }
        }


        // Controleer of dit massief element inhoudelijk gelijk is aan het meegegeven object
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            DhGeRDFEngineConcept lConcept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
            // If the difference callback lets the comparison continue, only the base data is
            // compared; the items are only compared when the type matches.
            if (!(lConcept is DhGePrimitivesCollection))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen)
                    && base.GeometrieEquals(GeometrieObject, Verschillen);
            }
            DhGePrimitivesCollection lCollection = lConcept as DhGePrimitivesCollection;
            // A count mismatch ends the comparison with false whatever the difference callback
            // returns, because the items cannot be paired.
            if (this.mItems.Count != lCollection.mItems.Count)
            {
                DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Aantal", this), Verschillen);
                return false;
            }
            // Items are compared by position, so the same items in another order count as
            // different; the report name uses a 1-based index, e.g. the third item is reported as
            // "Concept 3".
            for (int i = 0; i < this.mItems.Count; i++)
            {
                if (!this.mItems[i].GeometrieEquals(lCollection.mItems[i], Verschillen))
                {
                    // A false return from the callback stops at the first differing item;
                    // otherwise the loop goes on collecting differences.
                    if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concept " + (i + 1).ToString(), this), Verschillen))
                    {
                        return false;
                    }
                }
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        public override void ClearCurrency(bool callParent)
        {
            // When the call should go upward and there is a parent, only the base handles it and
            // the items are left alone.
            if (callParent && this.Parent != null)
            {
                base.ClearCurrency(callParent);
                return;
            }
            foreach (DhGeRDFEngineConcept concept in this.mItems)
            {
                // Items get false because this collection is their parent and is already handling
                // the call.
                concept.ClearCurrency(false); 
            }
        }

        public override void Read(BinaryReader Bestand)
        {
            Int32 lVersie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number stops reading before anything of this
            // object is consumed.
            if (lVersie != 1)
            {
                throw new DhException("Versienummer bij lezen van DhGePrimitivesCollection onjuist");
            }
            if (lVersie == 1)
            {
                Int32 lAantal = Bestand.ReadInt32();
                for (int i = 0; i < lAantal; i++)
                {
                    // The type name written by Write decides which object is created; anything
                    // that is not an RDF engine concept makes reading fail.
                    DhGeObject lObj = DhGeObject.CreateInstance(Bestand.ReadString());
                    if (typeof(DhGeRDFEngineConcept).IsAssignableFrom(lObj.GetType()))
                    {
                        lObj.Read(Bestand);
                        // Read objects are added without copying, but still through Add so they
                        // get this collection as parent and its model id.
                        this.Add(lObj as DhGeRDFEngineConcept, false);
                    }
                    else
                    {
                        throw new Exception("Onverwacht objecttype bij lezen van DhGePrimitivesCollection");
                    }
                }
            }
            // Base data follows the items, matching the order Write uses.
            base.Read(Bestand);
        }

        public override void Write(BinaryWriter Bestand)
        {
            Int32 lVersie = 1;
            Bestand.Write(lVersie);
            Bestand.Write(mItems.Count);
            foreach (DhGeRDFEngineConcept concept in this.mItems)
            {
                // For a copy the original's type name is written, and the copy's Write emits the
                // original's data, so reading back yields the original concept type rather than a
                // copy.
                if (concept is DhGeRDFConceptCopy)
                {
                    Bestand.Write((concept as DhGeRDFConceptCopy).OrigineelConcept.GetType().FullName);
                }
                else
                {
                    Bestand.Write(concept.GetType().FullName);
                }
                concept.Write(Bestand);
            }
            base.Write(Bestand);
        }

        public override object Copy()
        {
            return new DhGePrimitivesCollection(this);
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGePrimitivesCollection");
            Console.WriteLine("Lijst met elementen: ");
            foreach (DhGeObject lObject in mItems)
            {
                lObject.Dump();
            }
            base.Dump();
        }

        #region IEnumerable Members

        public IEnumerator<DhGeRDFEngineConcept> GetEnumerator()
        {
            return this.mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.mItems.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// KopieerConcept defaults to true, so callers get a copy stored unless they pass false and
        /// hand over the object itself.
        /// </summary>
        public void Add(DhGeRDFEngineConcept concept, Boolean KopieerConcept = true)
        {
            // A collection passed in is unwrapped: its items are added one by one instead of
            // nesting the collection.
            if (concept is DhGePrimitivesCollection)
            {
                DhGePrimitivesCollection lCollection = concept as DhGePrimitivesCollection;
                foreach (var item in lCollection.mItems)
                {
                    DhGeRDFEngineConcept lNieuwItem;
                    if (KopieerConcept)
                    {
                        lNieuwItem = item.Copy() as DhGeRDFEngineConcept;
                    }
                    else
                    {
                        lNieuwItem = item;
                    }
                    // The outer collection's transformation is multiplied into each item's own, so
                    // the item keeps its placement once that collection is gone.
                    lNieuwItem.Transformatie *= lCollection.Transformatie;
                    if (lNieuwItem is DhGeExtrudedPolygon)
                    {
                        (lNieuwItem as DhGeExtrudedPolygon).SketchPlane *= lCollection.Transformatie;
                    }
                    mItems.Add(lNieuwItem);
                    lNieuwItem.Parent = this;
                    lNieuwItem.ModelId = this.mModelId;
                }
            }
            else
            {
                DhGeRDFEngineConcept lNieuwConcept;
                if (KopieerConcept)
                {
                    lNieuwConcept = concept.Copy() as DhGeRDFEngineConcept;
                }
                else
                {
                    lNieuwConcept = concept;
                }
                mItems.Add(lNieuwConcept);
                lNieuwConcept.Parent = this;
                lNieuwConcept.ModelId = this.mModelId;
            }
            // The cached bounding box is cleared because the contents changed.
            mBoundingBox = null;
        }


        public void RemoveAt(int i)
        {
            DhGeRDFEngineConcept lConcept = mItems[i];
			// Parent is reset before Dispose, as in Clear, so the disposed item no longer refers
			// to this collection.
			lConcept.Parent		= null;
            lConcept.Dispose();
            mItems.RemoveAt(i);
        }

        public DhGeRDFEngineConcept this[int index]
        {
            get
            {
                return this.mItems[index];
            }
        }

        public void Remove(DhGeRDFEngineConcept concept)
        {
            concept.Parent = null;
            concept.Dispose();
            mItems.Remove(concept);
        }

        public void Clear()
        {
            foreach (DhGeRDFEngineConcept item in this.mItems)
            {
				// Parent op null zetten, is anders bij volgende ronde qua bounding box een probleem.
				item.Parent	= null; 
                item.Dispose();
            }
            this.mItems.Clear();
        }

        #region Dispose

        public override void Dispose(Boolean callParent)
        {
            base.Dispose(callParent);
            // Items are disposed with false since this collection is already being disposed;
            // unlike Clear, their Parent is not reset here.
            foreach (DhGeRDFEngineConcept lConcept in mItems)
            {
                lConcept.Dispose(false);
            }
            mItems.Clear();
        }

        #endregion

        #region IDhGeBoomViewer

        public override List<IDhGeBoomViewer> BoomViewerTakken
        {
            get
            {
                // A new list is built on each access, one branch per item in list order.
                List<IDhGeBoomViewer> takken = new List<IDhGeBoomViewer>();
                for (int i = 0; i < this.mItems.Count; i++)
                {
                    takken.Add(this.mItems[i]);
                }
                return takken;
            }
        }

        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Aantal concepten: ");
                sb.Append(this.mItems.Count);
                sb.AppendLine();
                sb.Append(base.BoomViewerInfo);
                return sb.ToString();
            }
        }

        #endregion
        
        /// <summary>
        /// Builds a fresh collection instead of changing this one; the transformation is only
        /// carried over when it is not the standard one.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            DhGePrimitivesCollection nieuwCollection = new DhGePrimitivesCollection();
            if (!Transformatie.IsStandaard)
            {
                nieuwCollection.Transformatie = Transformatie;                
            }
            for (int i = 0; i < Count; i++)
            {
                // Each parametrised item goes through Add with copying on, so the result is copied
                // once more before it is stored.
                nieuwCollection.Add(mItems[i].Parametriseer(Motor));
            }
            return nieuwCollection;
        }

        /// <summary>
        /// Same steps as the other overload, differing only in the motor type passed to the items.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGePrimitivesCollection nieuwCollection = new DhGePrimitivesCollection();
            if (!Transformatie.IsStandaard)
            {
                nieuwCollection.Transformatie = Transformatie;
            }
            for (int i = 0; i < Count; i++)
            {
                nieuwCollection.Add(mItems[i].Parametriseer(Motor));
            }
            return nieuwCollection;
        }

        public override void Instantieer()
        {
            // The engine collection instance is created first so UpdateRDFEngine can fill its
            // objects property, and the transformation is applied after that.
            mInstanceId = EngineInstanceFactory.GetCollection(mModelId);
            UpdateRDFEngine();
            UpdateTransformatieInRDFEngine();
        }

        public override void Transformeer(DhGeTransformatie Trans)
        {
            base.Transformeer(Trans);
        }

        /// <summary>
        /// Only the items process the transformation; the collection's own transformation is not
        /// touched here.
        /// </summary>
        public override void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            foreach (DhGeRDFEngineConcept concept in this.mItems)
            {
                concept.VerwerkTransformatie(Trans);
            }
        }
        
        private void UpdateRDFEngine()
        {
            // An empty collection leaves the engine instance without an objects property.
            if (this.mItems.Count > 0)
            {
                if (mInstanceId == 0)
                {
                    mInstanceId = EngineInstanceFactory.GetCollection(mModelId);
                }
                Int64[] lCollection = new Int64[this.mItems.Count];
                for (int i = 0; i < this.mItems.Count; i++)
                {
                    // Each item is instantiated before its InstanceId is read, so the array holds
                    // current engine ids; e.g. three items give an array of three ids in list
                    // order.
                    this.mItems[i].Instantieer();
                    lCollection[i] = mItems[i].InstanceId;
                }
                EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetObjectsProperty(mModelId), lCollection, mItems.Count);
            }
        }
    }
}
