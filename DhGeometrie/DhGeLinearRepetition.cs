/*
 * Repeats one RDF-engine concept Count times with a fixed offset between copies, and mirrors that
 * into the engine's LinearRepetition instance. The Element setter makes this repetition the
 * element's parent and moves the element into the repetition's model. The ModelId override keeps
 * both in the same model afterwards. Instantieer sets count and offset, instantiates the element
 * so its id exists, and links it as the repeated object; Parametriseer stretches the total span
 * and divides it back over the repetitions.
 */
using LorsaLin;
using RDFEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DhGeometrie
{
    [ComVisible(false)]
    public class DhGeLinearRepetition : DhGeRDFEngineConcept
    {
        /// <summary>
        /// The repeated concept; this repetition is its Parent and shares its model.
        /// </summary>
        private DhGeRDFEngineConcept mElement;
        /// <summary>
        /// Number of repetitions written to the engine's count property.
        /// </summary>
        private Int32 mCount;
        /// <summary>
        /// Displacement between two consecutive repetitions.
        /// </summary>
        private DhGeRichting mOffset;

        /// <summary>
        /// Leaves the element null; Read sets it through the Element setter.
        /// </summary>
        public DhGeLinearRepetition() : base()
        {
            mOffset = new DhGeRichting();
        }

        /// <summary>
        /// Constructor van DhGeLinearRepetition
        /// </summary>
        /// <param name="element">Te repeteren DhGe-object</param>
        /// <param name="count">Aantal repeties</param>
        /// <param name="offset">Richting en lengte (m.a.w. verplaatsing tussen elke herhaling)</param>
        public DhGeLinearRepetition(DhGeRDFEngineConcept element, int count, DhGeRichting offset)
        {
            // Goes through the setter, so the element gets this repetition as parent and this
            // model id.
            Element = element;
            Count = count;
            Offset = offset;
        }

        public DhGeLinearRepetition(DhGeLinearRepetition Object) : base(Object)
        {
            // The element is deep-copied, so the copy has its own element instance with the copy
            // as its parent.
            Element = Object.Element.Copy() as DhGeRDFEngineConcept;
            Count = Object.Count;
            Offset = Object.Offset;
        }

        public DhGeLinearRepetition(DhGeRDFEngineConcept element, int count, DhGeRichting offset, DhGeTransformatie transformatie) : this(element, count, offset)
        {
            Transformatie = transformatie;
        }

        /// <summary>
        /// Detaches the previous element, then attaches the new one and moves it into this model.
        /// An element that is already instantiated (InstanceId not 0) in another model throws. One
        /// with InstanceId 0 in model 5 under a repetition in model 7 ends up with ModelId 7.
        /// </summary>
        public DhGeRDFEngineConcept Element
        {
            set
            {
                if (mElement != null)
                    mElement.Parent = null;
                mElement = value;
                if (mElement != null)
                {
                    mElement.Parent = this;
                    if (mElement.InstanceId != 0 && mElement.ModelId != this.ModelId)
                        throw new Exception("Het element moet zich in hetzelfde RDF model bevinden als de repetitie zelf.");
                    mElement.ModelId = mModelId;
                }
            }
            get { return mElement; }
        }

        public int Count
        {
            set { mCount = value; }
            get { return mCount; }
        }

        public DhGeRichting Offset
        {
            set { mOffset = value; }
            get { return mOffset; }
        }

        public override string TypeNaam => "Lineare repetitie";

        /// <summary>
        /// Changing the model also moves the element, keeping the same-model rule the Element
        /// setter enforces.
        /// </summary>
        public override long ModelId
        {
            get
            {
                return base.ModelId;
            }
            set
            {
                base.ModelId = value;
                if (mElement != null)
                    mElement.ModelId = mModelId;
            }
        }

        /// <summary>
        /// The repetition has no texture of its own; it reports the element's.
        /// </summary>
        public override int TextureTypeIndienGlobaal
        {
            get
            {
                return mElement.TextureTypeIndienGlobaal;
            }
        }

        /// <summary>
        /// Checks the concept type, then repetition count, element, offset and base data, in that
        /// order.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            if (!((GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept is DhGeLinearRepetition))
                return DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen);
            DhGeLinearRepetition Zelfde = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept as DhGeLinearRepetition;
            if (this.mCount != Zelfde.mCount && !DoVerschilGevondenFunctie(new DhResultaat("Aantal repetities", this), Verschillen))
                return false;
            if (!mElement.GeometrieEquals(Zelfde.mElement, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Element", this), Verschillen))
                return false;
            if (!mOffset.GeometrieEquals(Zelfde.mOffset, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Offset", this), Verschillen))
                return false;
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        public override void ClearCurrency(bool callParent)
        {
            // With callParent and a parent, the base class handles the clearing; otherwise only
            // the element is cleared, with false so the call does not go back up.
            if (callParent && Parent != null)
            {
                base.ClearCurrency(callParent);
            }
            else
            {

                if (mElement != null)
                    mElement.ClearCurrency(false); // Laat de linearrepetition wat zijn origineel was
            }
        }

        /// <summary>
        /// Reads the count and the element's type name, creates the element from that name and
        /// assigns it through the setter before the element reads its own data. The offset and base
        /// data follow. A type that is not an RDF-engine concept throws.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int iVersie = Bestand.ReadInt32();

            if (iVersie != 1)
                throw new DhException("Versienummer bij lezen van DhGeLinearRepetition onjuist.");
            
            if (iVersie == 1)
            {
                Count = Bestand.ReadInt32();
                DhGeObject NewObject = CreateInstance(Bestand.ReadString());
                if (typeof(DhGeRDFEngineConcept).IsAssignableFrom(NewObject.GetType()))
                {
                    // Assigning before Element.Read means the element already has its parent and
                    // model id while it reads.
                    Element = NewObject as DhGeRDFEngineConcept;
                    Element.Read(Bestand);
                }
                else throw new Exception("Onverwacht objecttype bij lezen DhGeLinearRepetition");

                mOffset.Read(Bestand);
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// The order here (version, count, type name, element data, offset, base) must match Read.
        /// The type name is what Read uses to create the element.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int iVersie = 1;
            Bestand.Write(iVersie);

            Bestand.Write(mCount);
            // A DhGeRDFConceptCopy element is stored under the type name of its original concept.
            if (mElement is DhGeRDFConceptCopy)
            {
                // voorkom repetities van repetities.
                Bestand.Write((mElement as DhGeRDFConceptCopy).OrigineelConcept.GetType().FullName);
            }
            else
                Bestand.Write(mElement.GetType().FullName);
            mElement.Write(Bestand);
            mOffset.Write(Bestand);

            base.Write(Bestand);
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGeLinearRepetition");
            Console.WriteLine("Aantal repetities: " + mCount.ToString());
            Console.WriteLine("Element: ");
            mElement.Dump();
            Console.WriteLine("Offset: " + mOffset?.ToString());
            base.Dump();
        }

        public override Object Copy()
        {
            return new DhGeLinearRepetition(this);
        }

        /// <summary>
        /// Disposes the element with false after the base cleanup.
        /// </summary>
        public override void Dispose(bool callParent)
        {
            base.Dispose(callParent);
            mElement.Dispose(false);
        }

        /// <summary>
        /// Retourneert de takken, die als boomknooppunten aan het geometrieobject moeten worden geplakt in BoomViewer.
        /// </summary>
        /// <returns>Lijst van subboomknopen</returns>
        public override List<IDhGeBoomViewer> BoomViewerTakken
        {
            get
            {
                return mElement.BoomViewerTakken;
            }

        }

        public override string BoomViewerInfo
        {
            get
            {
                System.Text.StringBuilder S = new StringBuilder();
                S.Append("Aantal repetities: "); S.Append(mCount);
                S.Append("; Richting: "); S.Append(mOffset.BoomViewerInfo);
                S.AppendLine();
                S.Append("Te repeteren element: "); S.Append(mElement.BoomViewerNaam);
                S.AppendLine();
                S.Append(mElement.BoomViewerInfo);
                S.AppendLine();
                S.Append(base.BoomViewerInfo);
                return S.ToString();
            }
        }

        /// <summary>
        /// Returns a copy with a new offset; the element itself is copied unchanged. The motor
        /// stretches the full span Offset × Count, and the result is divided by Count. An offset of
        /// (0,0,500) with Count 4 gives a span of (0,0,2000); if the motor returns (0,0,2400), the
        /// new offset is (0,0,600).
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            DhGeLinearRepetition newObject = Copy() as DhGeLinearRepetition;

            DhGePunt Result = newObject.Offset * newObject.Count;
            Result = (Motor.RekPunt(Result));

            //Hier wordt Result/Count in Offset gestopt.
            DhGePunt offsetPoint = Result * (1/(double)newObject.Count);
            newObject.Offset = new DhGeRichting(offsetPoint);

            return newObject;
        }

        /// <summary>
        /// Same steps as the overload above, using a DhGeObleroParameterMotor.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeLinearRepetition newObject = Copy() as DhGeLinearRepetition;

            DhGePunt Result = newObject.Offset * newObject.Count;
            Result = (Motor.RekPunt(Result));

            //Hier wordt Result/Count in Offset gestopt.
            DhGePunt offsetPoint = Result * (1 / (double)newObject.Count);
            newObject.Offset = new DhGeRichting(offsetPoint);

            return newObject;
        }

        /// <summary>
        /// Instantieert een bestaande parametrische klasse t.b.v. RDF-engine
        /// In deze methode worden de RDF-engine-functies aangeroepen ten behoeve van het 'echt' 
        /// instantiëren van de RDF-endpoint.
        /// </summary>
        public override void Instantieer()
        {
            mInstanceId = EngineInstanceFactory.GetLinearRepetition(mModelId);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetCountProperty(mModelId), mCount, 1);
            // The offset is sent as three doubles in x, y, z order.
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetOffsetProperty(mModelId), new double[] { mOffset.x, mOffset.y, mOffset.z }, 3);
            mElement.Instantieer();
            EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetObjectProperty(mModelId), mElement.InstanceId, 1);
            UpdateTransformatieInRDFEngine();
        }
    }
}
