/*
 * Represents a straight line between two points as an RDF-engine Line3D instance, used as a
 * segment when profiles are handed to the engine. Instantieer creates the engine instance, writes
 * both points as one six-value array, and then sends the transformation. Read and Write store
 * version 1, the begin point, the end point and then the base data.
 */
using System;
using RDFEngine;
using System.Runtime.InteropServices;

/*
 * 
 * Een door de RDF-engine ondersteunde lijn in DhGeometrie, gebruikt als lijnstuk bij het
 * doorgeven van profielen aan de RDF-engine.
 * 
 * */


namespace DhGeometrie
{
    [ComVisible(false)]
    public class DhGeLine3D : DhGeRDFEngineConcept
    {
        /// <summary>
        /// Begin and end point of the line, in the coordinates of this concept.
        /// </summary>
        private DhGePunt mBeginpunt;
        private DhGePunt mEindpunt;

        /// <summary>
        /// Creates both points so that Read can fill them in place.
        /// </summary>
        public DhGeLine3D() : base()
        {
            mBeginpunt = new DhGePunt();
            mEindpunt = new DhGePunt();
        }

        /// <summary>
        /// Both points are deep-copied, so moving a point of the copy leaves the source unchanged.
        /// </summary>
        public DhGeLine3D(DhGeLine3D Object) : base(Object)
        {
            Beginpunt = Object.mBeginpunt.Copy() as DhGePunt;
            Eindpunt = Object.mEindpunt.Copy() as DhGePunt;
        }

        /// <summary>
        /// Keeps the caller's point objects themselves, not copies.
        /// </summary>
        public DhGeLine3D(DhGePunt beginpunt, DhGePunt eindpunt)
        {
            Beginpunt = beginpunt;
            Eindpunt = eindpunt;
        }

        public DhGePunt Beginpunt
        {
            set { mBeginpunt = value; }
            get { return mBeginpunt; }
        }

        public DhGePunt Eindpunt
        {
            set { mEindpunt = value; }
            get { return mEindpunt; }
        }

        public override string TypeNaam => "RDF lijn";

        /// <summary>
        /// Compares the concept type, then begin point, end point and base data; the difference
        /// callback decides whether a mismatch ends the comparison with false.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
                return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Objecttype", this), Verschillen);
            if (!((GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept is DhGeLine3D))
                return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Concepttype", this), Verschillen);

            DhGeLine3D Zelfde = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept as DhGeLine3D;
            if (!mBeginpunt.GeometrieEquals(Zelfde.mBeginpunt, Verschillen) && !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Beginpunt", this), Verschillen)) return false;
            if (!mEindpunt.GeometrieEquals(Zelfde.mEindpunt, Verschillen) && !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Eindpunt", this), Verschillen)) return false;
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Any version other than 1 throws, so the block below always runs when it is reached.
        /// </summary>
        public override void Read(System.IO.BinaryReader Bestand)
        {
            int iVersie = Bestand.ReadInt32();

            if (iVersie != 1)
                throw new LorsaLin.DhException("Versienummer bij lezen van DhGeLine3D onjuist.");
            if (iVersie >= 1)
            {
                mBeginpunt.Read(Bestand);
                mEindpunt.Read(Bestand);
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// Field order must match Read: version, begin point, end point, base data.
        /// </summary>
        public override void Write(System.IO.BinaryWriter Bestand)
        {
            int iVersie = 1;
            Bestand.Write(iVersie);
            mBeginpunt.Write(Bestand);
            mEindpunt.Write(Bestand);
            base.Write(Bestand);
        }
        public override void Dump()
        {
            Console.WriteLine("Object: DhGeLine3D");
            Console.WriteLine("Beginpunt: ");
            mBeginpunt.Dump();
            Console.WriteLine("Eindpunt: ");
            mEindpunt.Dump();
            base.Dump();
        }

        /// <summary>
        /// Maakt een kopie van het object
        /// </summary>
        /// <returns>Retourneert het object</returns>
        public override Object Copy()
        {
            return new DhGeLine3D(this);
        }

        public override string BoomViewerInfo
        {
            get
            {
                System.Text.StringBuilder S = new System.Text.StringBuilder();
                S.Append("Beginpunt: ");S.Append(mBeginpunt.BoomViewerInfo);
                S.AppendLine();
                S.Append("Eindpunt: ");S.Append(mEindpunt.BoomViewerInfo);
                S.AppendLine();
                S.Append(base.BoomViewerInfo);
                return S.ToString();
            }
        }
        
        /// <summary>
        /// Instantieert een bestaande parametrische klasse t.b.v. RDF-engine
        /// In deze methode worden de RDF-engine-functies aangeroepen ten behoeve van het 'echt' 
        /// instantiëren van de RDF-endpoint.
        /// </summary>
        public override void Instantieer()
        {
            mInstanceId = EngineInstanceFactory.GetLine3D(mModelId);
            UpdateRDFEngine();
            UpdateTransformatieInRDFEngine();
        }

        /// <summary>
        /// Werkt de waarden van de RDF-engine bij
        /// </summary>
        private void UpdateRDFEngine()
        {
            if (Beginpunt != null && Eindpunt != null)
            {
                if (mInstanceId == 0)
                {
                    mInstanceId = EngineInstanceFactory.GetLine3D(mModelId);
                }
                double[] Results = new double[6];
                Results[0] = Beginpunt.x;
                Results[1] = Beginpunt.y;
                Results[2] = Beginpunt.z;
                Results[3] = Eindpunt.x;
                Results[4] = Eindpunt.y;
                Results[5] = Eindpunt.z;
                EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetPointsProperty(mModelId), Results, Results.Length);
            }
        }
    }
}
