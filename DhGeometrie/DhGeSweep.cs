/*
 * Models a swept solid made of a closed profile and a path polyline, each with its own
 * transformation, and mirrors it into the RDF engine. Instantieer creates the swept-area solid
 * instance and then rebuilds the path and the profile there. Each segment becomes an engine line,
 * arc or ellipse concept, and their instance ids are set as line parts of a polygon. That polygon
 * is wrapped in a transformation whose matrix is filled from the matching transformation. Read and
 * Write share one field order, Dispose removes the engine handles and line parts, and both
 * Parametriseer overloads return a new sweep with a reparametrised path and a shifted overall
 * transformation.
 */
using LorsaLin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DhGeometrie
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhGeSweep : DhGeRDFEngineConcept
    {
        /// <summary>
        /// Profile polygon; each of its segments must be a line, arc or ellipse segment, or
        /// UpdateRDFEngineProfiel throws.
        /// </summary>
        private DhGePolygoon mProfiel = null;
        /// <summary>
        /// Path polyline; the same segment rule holds in UpdateRDFEnginePad, and Parametriseer
        /// needs at least one point because it reads PolylijnPunten[0].
        /// </summary>
        private DhGePolylijn mPad = null;
        /// <summary>
        /// Engine handle of the 2D polygon holding the profile line parts; zero means not yet
        /// created, and once created it is reused by later updates until Dispose removes it.
        /// </summary>
        private long mProfielHandle = 0;
        /// <summary>
        /// Engine handle of the 3D polygon holding the path line parts, with the same create-once,
        /// zero-after-Dispose lifecycle as the profile handle.
        /// </summary>
        private long mPadHandle = 0;
        /// <summary>
        /// Engine transformation wrapping the profile polygon; it becomes the swept-area property
        /// of the solid.
        /// </summary>
        private long mProfielTransHandle = 0;
        /// <summary>
        /// Engine transformation wrapping the path polygon; it becomes the direction property of
        /// the solid.
        /// </summary>
        private long mPadTransHandle = 0;
        /// <summary>
        /// Engine matrix linked to the profile transformation only when it is first created; later
        /// updates just rewrite its twelve values.
        /// </summary>
        private long mProfielMatrixHandle = 0;
        /// <summary>
        /// Engine matrix linked to the path transformation on creation, rewritten on each path
        /// update.
        /// </summary>
        private long mPadMatrixHandle = 0;
        /// <summary>
        /// Initialised here so every constructor that does not assign it still has an object for
        /// Read, Write and GeometrieEquals to use.
        /// </summary>
        private DhGeTransformatie mPadTransformatie = new DhGeTransformatie();
        private DhGeTransformatie mProfielTransformatie = new DhGeTransformatie();

        /// <summary>
        /// Engine concepts built for the path segments in the latest update; each has this sweep as
        /// Parent and is disposed in Dispose.
        /// </summary>
        private List<DhGeRDFEngineConcept> mLinePartsPad = new List<DhGeRDFEngineConcept>();
        /// <summary>
        /// Engine concepts built for the profile segments in the latest update, owned the same way
        /// as the path parts.
        /// </summary>
        private List<DhGeRDFEngineConcept> mLinePartsProfiel = new List<DhGeRDFEngineConcept>();

        /// <summary>
        /// Creates empty profile and path objects because Read fills the existing objects in place
        /// rather than assigning new ones.
        /// </summary>
        public DhGeSweep()
        {
            mProfiel = new DhGePolygoon();
            mPad = new DhGePolylijn();
        }

        /// <summary>
        /// Deep-copies profile, path and both transformations through Copy, while base copies the
        /// inherited state. Engine handles and line parts are not copied, so the copy starts with
        /// zero handles and must be instantiated on its own.
        /// </summary>
        public DhGeSweep(DhGeSweep Object) : base(Object)
        {
            mProfielTransformatie = Object.ProfielTransformatie.Copy() as DhGeTransformatie;
            mPadTransformatie = Object.mPadTransformatie.Copy() as DhGeTransformatie;
            Profiel = (Object.Profiel.Copy()) as DhGePolygoon;
            Pad = (Object.Pad.Copy()) as DhGePolylijn;
        }

        /// <summary>
        /// With ZonderProfielEnPad true only the base state is copied. Profile and path stay null
        /// and the transformations stay default, so the caller must assign them before use, as
        /// Parametriseer does.
        /// </summary>
        public DhGeSweep(DhGeSweep Object, Boolean ZonderProfielEnPad) : base(Object)
        {
            if (!ZonderProfielEnPad)
            {
                mProfielTransformatie = Object.ProfielTransformatie.Copy() as DhGeTransformatie;
                mPadTransformatie = Object.mPadTransformatie.Copy() as DhGeTransformatie;
                Profiel = (Object.Profiel.Copy()) as DhGePolygoon;
                Pad = (Object.Pad.Copy()) as DhGePolylijn;
            }
        }

        /// <summary>
        /// Keeps the given profile and path by reference, so later changes to those objects show up
        /// in this sweep; the transformations stay default.
        /// </summary>
        public DhGeSweep(DhGePolygoon profiel, DhGePolylijn pad)
        {
            Profiel = profiel;
            Pad = pad;
        }

        /// <summary>
        /// Stores all arguments by reference; transformatie becomes the inherited overall
        /// transformation, and the other two are the path and profile placements.
        /// </summary>
        public DhGeSweep(DhGePolygoon profiel, DhGePolylijn pad, DhGeTransformatie transformatie, DhGeTransformatie padTransformatie, DhGeTransformatie profielTransformatie)
        {
            mPadTransformatie = padTransformatie;
            mProfielTransformatie = profielTransformatie;
            Transformatie = transformatie;
            Profiel = profiel;
            Pad = pad;
        }

        public DhGePolygoon Profiel 
        {
            get
            {
                return mProfiel;
            }
        
            set
            {
                mProfiel = value;
            }
        }

        public DhGePolylijn Pad
        {
            get
            {
                return mPad;
            }

            set
            {
                mPad = value;
            }
        }

        public DhGeTransformatie ProfielTransformatie
        {
            get
            {
                return mProfielTransformatie;
            }

            set
            {
                mProfielTransformatie = value;
            }
        }

        public DhGeTransformatie PadTransformatie
        {
            get
            {
                return mPadTransformatie;
            }

            set
            {
                mPadTransformatie = value;
            }
        }

        public override string TypeNaam
        {
            get { return "Sweep"; }
        }

        /// <summary>
        /// Compares this sweep with the GeometrieEqualsConcept of the other object in a fixed
        /// order: profile, path, path transformation, profile transformation, then the base fields.
        /// Each difference is passed to DoVerschilGevondenFunctie; a false result ends the
        /// comparison with false, and a true result lets it continue with the next part.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // Anything that is not an engine concept is reported as an Objecttype difference, and
            // the callback's answer is returned as the result.
            if (!(GeometrieObject is DhGeRDFEngineConcept))
            {
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            
            DhGeRDFEngineConcept concept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
            // When the type differs, the sweep fields cannot be compared. If the difference
            // callback returns true, only the base comparison runs.
            if (!(concept is DhGeSweep))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
                {
                    return false;
                }
                return base.GeometrieEquals(GeometrieObject, Verschillen);
            }
            DhGeSweep Ander = concept as DhGeSweep;

            // Because of the &&, the callback runs only when the profiles differ, and a true
            // result skips this return so the comparison goes on.
            if (!mProfiel.GeometrieEquals(Ander.mProfiel, Verschillen) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Profiel", this), Verschillen))
            {
                return false;
            }

            if (!mPad.GeometrieEquals(Ander.mPad, Verschillen) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Pad", this), Verschillen))
            {
                return false;
            }

            if (!mPadTransformatie.GeometrieEquals(Ander.mPadTransformatie, Verschillen) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Pad transformatie", this), Verschillen))
            {
                return false;
            }

            if (!mProfielTransformatie.GeometrieEquals(Ander.mProfielTransformatie, Verschillen) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Profiel transformatie", this), Verschillen))
            {
                return false;
            }

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        } 

        /// <summary>
        /// Leest de sweep uit het bestand.
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            // The stream layout is an Int32 version, profile, path, path transformation, profile
            // transformation, then base data; any version other than 1 throws before the sweep
            // fields are read.
            Int32 versie = Bestand.ReadInt32();
            if (versie != 1)
            {
                throw new DhException("Versienummer bij lezen van DhGeSweep onjuist");
            }

            if (versie == 1)
            {
                // Reads into the existing objects, so profile and path must not be null; this
                // holds after the default and copy constructors, but not after the constructor
                // called with ZonderProfielEnPad true.
                mProfiel.Read(Bestand);
                mPad.Read(Bestand);
                mPadTransformatie.Read(Bestand);
                mProfielTransformatie.Read(Bestand);
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// Stuurt de data naar het bestand
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Write(BinaryWriter Bestand)
        {
            // Field order here must stay in step with Read, since neither side writes or checks
            // field markers.
            Int32 versie = 1;
            Bestand.Write(versie);
            mProfiel.Write(Bestand);
            mPad.Write(Bestand);
            mPadTransformatie.Write(Bestand);
            mProfielTransformatie.Write(Bestand);
            
            base.Write(Bestand);
        }

        #region Copy
        /// <summary>
        /// Returns a deep copy through the copy constructor; engine handles and line parts are not
        /// carried over.
        /// </summary>
        public override Object Copy()
        {
            return new DhGeSweep(this);
        }
        #endregion Copy

        #region Dump

        /// <summary>
        /// Prints the profile under the label Grondvlak, then the path, then the base data; the two
        /// transformations are not printed.
        /// </summary>
        public override void Dump()
        {
            Console.WriteLine("Object: DhGeSweep");
            Console.WriteLine("Grondvlak: ");
            mProfiel.Dump();
            Console.WriteLine("Pad: ");
            mPad.Dump();
            base.Dump();
        }

        #endregion Dump

        /// <summary>
        /// Lets the base dispose first, then removes the profile transformation, matrix and polygon
        /// handles and disposes the profile line parts, then does the same for the path. Each
        /// handle is reset to zero and each list is cleared, so a second call removes nothing
        /// twice; callParent is only passed on to the base.
        /// </summary>
        public override void Dispose(Boolean callParent)
        {
            base.Dispose(callParent);

            if (mProfielTransHandle != 0)
            {
                RDFEngine.EngineWrapper.RemoveInstance(mProfielTransHandle);
                mProfielTransHandle = 0;
            }

            if (mProfielMatrixHandle != 0)
            {
                RDFEngine.EngineWrapper.RemoveInstance(mProfielMatrixHandle);
                mProfielMatrixHandle = 0;
            }

            if (mProfielHandle != 0)
            {
                RDFEngine.EngineWrapper.RemoveInstance(mProfielHandle);
                mProfielHandle = 0;
            }

            foreach(DhGeRDFEngineConcept concept in mLinePartsProfiel)
            {
                concept.Dispose();
            }
            mLinePartsProfiel.Clear();

            if (mPadTransHandle != 0)
            {
                RDFEngine.EngineWrapper.RemoveInstance(mPadTransHandle);
                mPadTransHandle = 0;
            }

            if (mPadMatrixHandle != 0)
            {
                RDFEngine.EngineWrapper.RemoveInstance(mPadMatrixHandle);
                mPadMatrixHandle = 0;
            }

            if (mPadHandle != 0)
            {
                RDFEngine.EngineWrapper.RemoveInstance(mPadHandle);
                mPadHandle = 0;
            }

            foreach (DhGeRDFEngineConcept concept in mLinePartsPad)
            {
                concept.Dispose();
            }
            mLinePartsPad.Clear();
        }

        /// <summary>
        /// Builds one line for the profile, one for the path, and then appends the base info.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sBuilder = new StringBuilder();
                sBuilder.Append("Profiel: ");
                sBuilder.Append(mProfiel.BoomViewerInfo);
                sBuilder.AppendLine();
                sBuilder.Append("Pad: ");
                sBuilder.Append(mPad.BoomViewerInfo);
                sBuilder.AppendLine();
                sBuilder.Append(base.BoomViewerInfo);
                return sBuilder.ToString();
            }
        }

        /// <summary>
        /// Builds a new sweep whose path is reparametrised by the motor in global coordinates and
        /// brought back into local path coordinates. The overall transformation of the new sweep is
        /// shifted by the movement of the first path point, while profile and profile
        /// transformation are copied unchanged.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            // Copies only base state; every sweep-specific field is assigned at the end of this
            // method.
            DhGeSweep nieuwConcept = new DhGeSweep(this, true);
            DhGeTransformatie indTrans = GeefTransformatieNaarGlobaal();
            DhGePunten indKolommen = indTrans.GeefKolommen();
            // Keeps only the three axis columns with a zero origin, so this transform rotates and
            // scales points without translating them, which suits the offset vectors below.
            DhGeTransformatie lineairIndTrans = new DhGeTransformatie(indKolommen[0], indKolommen[1], indKolommen[2],
                new DhGePunt());
            DhGePunten gpssKolommen = Transformatie.GeefKolommen();
            DhGeTransformatie lineairGpssTrans = new DhGeTransformatie(gpssKolommen[0], gpssKolommen[1], gpssKolommen[2],
                new DhGePunt());

            DhGePolylijn parameterPad = mPad.Copy() as DhGePolylijn;
            DhGeTransformatie padTransformatie = mPadTransformatie.Copy() as DhGeTransformatie;
            // Column 3 of the profile transformation is its position; after the linear part is
            // applied to it, it shifts indTrans.
            DhGePunt plaatsProfiel = mProfielTransformatie.GeefKolommen()[3];
            lineairIndTrans.Transformeer(plaatsProfiel);
            indTrans.Verplaats(plaatsProfiel);
            parameterPad.Transformeer(padTransformatie);
            // The start point of the path in placed coordinates is copied so that transforming it
            // does not change the path; indTrans is then shifted back by it.
            DhGePunt origineel = parameterPad.GeefStartPunt().Copy() as DhGePunt;
            lineairIndTrans.Transformeer(origineel);
            indTrans.Verplaats(-origineel);

            // Parametriseer het pad in globale coördinaten
            parameterPad.Transformeer(indTrans);
            // Replaces parameterPad with the motor's result, which is then mapped back through the
            // inverses of indTrans and the path transformation in the reverse order of the forward
            // steps.
            parameterPad = parameterPad.Parametriseer(Motor);
            parameterPad.Transformeer(indTrans.Inverteer());
            parameterPad.Transformeer(padTransformatie.Inverteer());
            // The difference between the first point after and before parametrising, in path-local
            // coordinates. With identity transformations, a first point moved from (0,0,0) to
            // (0,0,100) gives (0,0,100), which is the amount passed to Verplaats on the copied
            // sweep transformation.
            DhGePunt verplaatsVector = parameterPad.PolylijnPunten[0] - mPad.PolylijnPunten[0];
            // The offset goes through the path transformation and then through the linear part of
            // the sweep transformation before it moves the copy of Transformatie.
            padTransformatie.Transformeer(verplaatsVector);
            lineairGpssTrans.Transformeer(verplaatsVector);

            DhGeTransformatie gpssTrans = Transformatie.Copy() as DhGeTransformatie;
            gpssTrans.Verplaats(verplaatsVector);

            // The new sweep gets the shifted overall transformation, the copied path
            // transformation and the reparametrised path; only the motor result changes the path.
            nieuwConcept.Transformatie = gpssTrans;
            nieuwConcept.mPadTransformatie = padTransformatie;
            nieuwConcept.Pad = parameterPad;
            nieuwConcept.mProfielTransformatie = mProfielTransformatie.Copy() as DhGeTransformatie;
            nieuwConcept.Profiel = mProfiel.Copy() as DhGePolygoon;

            return nieuwConcept;
        }

        /// <summary>
        /// Is een kopie van de parameteriseer functie
        /// </summary>
        /// <param name="Motor"></param>
        /// <returns></returns>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeSweep nieuwConcept = new DhGeSweep(this, true);
            DhGeTransformatie indTrans = GeefTransformatieNaarGlobaal();
            DhGePunten indKolommen = indTrans.GeefKolommen();
            DhGeTransformatie lineairIndTrans = new DhGeTransformatie(indKolommen[0], indKolommen[1], indKolommen[2],
                new DhGePunt());
            DhGePunten gpssKolommen = Transformatie.GeefKolommen();
            DhGeTransformatie lineairGpssTrans = new DhGeTransformatie(gpssKolommen[0], gpssKolommen[1], gpssKolommen[2],
                new DhGePunt());

            DhGePolylijn parameterPad = mPad.Copy() as DhGePolylijn;
            DhGeTransformatie padTransformatie = mPadTransformatie.Copy() as DhGeTransformatie;
            DhGePunt plaatsProfiel = mProfielTransformatie.GeefKolommen()[3];
            lineairIndTrans.Transformeer(plaatsProfiel);
            indTrans.Verplaats(plaatsProfiel);
            parameterPad.Transformeer(padTransformatie);
            DhGePunt origineel = parameterPad.GeefStartPunt().Copy() as DhGePunt;
            lineairIndTrans.Transformeer(origineel);
            indTrans.Verplaats(-origineel);

            // Parametriseer het pad in globale coördinaten
            parameterPad.Transformeer(indTrans);
            parameterPad = parameterPad.Parametriseer(Motor);
            parameterPad.Transformeer(indTrans.Inverteer());
            parameterPad.Transformeer(padTransformatie.Inverteer());
            DhGePunt verplaatsVector = parameterPad.PolylijnPunten[0] - mPad.PolylijnPunten[0];
            padTransformatie.Transformeer(verplaatsVector);
            lineairGpssTrans.Transformeer(verplaatsVector);

            DhGeTransformatie gpssTrans = Transformatie.Copy() as DhGeTransformatie;
            gpssTrans.Verplaats(verplaatsVector);

            nieuwConcept.Transformatie = gpssTrans;
            nieuwConcept.mPadTransformatie = padTransformatie;
            nieuwConcept.Pad = parameterPad;
            nieuwConcept.mProfielTransformatie = mProfielTransformatie.Copy() as DhGeTransformatie;
            nieuwConcept.Profiel = mProfiel.Copy() as DhGePolygoon;

            return nieuwConcept;
        }

        /// <summary>
        /// Stores a new swept-area solid id in mInstanceId before the updates run, because both
        /// update methods attach their transformations to that id. The path and profile handles
        /// left from earlier calls are reused, and the inherited transformation is written last.
        /// </summary>
        public override void Instantieer()
        {
            mInstanceId = RDFEngine.EngineInstanceFactory.GetSweptAreaSolid(mModelId);
            UpdateRDFEnginePad();
            UpdateRDFEngineProfiel();
            UpdateTransformatieInRDFEngine();
        }

        /// <summary>
        /// The incoming transformation is ignored; placement reaches the engine through the path
        /// and profile matrices and through UpdateTransformatieInRDFEngine in Instantieer.
        /// </summary>
        public override void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            // Doe niets
            // Transformatie is al bekend bij de diverse onderdelen van deze shell
        }

        /// <summary>
        /// Maakt de representatie in de RDF-Engine van het profiel (buitenprofiel).
        /// </summary>
        private void UpdateRDFEngineProfiel()
        {
            // An empty profile skips the whole update, so the solid's swept-area property is not
            // set.
            if (mProfiel.Count > 0)
            {
                //Verwijder de profiel linepartjes
                foreach (DhGeRDFEngineConcept concept in mLinePartsProfiel)
                {
                    // The previous parts lose this sweep as Parent and leave the list, so Dispose
                    // only disposes the parts of the latest update.
                    concept.Parent = null;
                }
                mLinePartsProfiel.Clear();

                //Bepaal de handle naar de polygon
                if (mProfielHandle == 0)
                {
                    mProfielHandle = RDFEngine.EngineInstanceFactory.GetPolygon2D(mModelId);
                }

                //Bepaal de handles naar de linepartjes
                Int64[] handles = new Int64[mProfiel.Count];
                // Maps each segment to an engine concept: a line segment becomes DhGeLine3D from
                // its begin and end points, an arc becomes DhGeArc3D and an ellipse becomes
                // DhGeEllipse. Each is instantiated at once so its InstanceId is valid.
                for (Int32 i = 0; i < mProfiel.Count; i++)
                {
                    DhGeSegment Segment = mProfiel[i];
                    DhGeRDFEngineConcept lineSegment = null;

                    if (Segment is DhGeLijnSegment)
                    {
                        DhGeLijnSegment LijnSegment = Segment as DhGeLijnSegment;
                        lineSegment = new DhGeLine3D(LijnSegment.BeginPunt, LijnSegment.EindPunt);
                        lineSegment.Instantieer();
                    }
                    else if (Segment is DhGeBoogSegment)
                    {
                        lineSegment = new DhGeArc3D(Segment as DhGeBoogSegment);
                        lineSegment.Instantieer();
                    }
                    else if (Segment is DhGeEllipsSegment)
                    {
                        lineSegment = new DhGeEllipse(Segment as DhGeEllipsSegment);
                        lineSegment.Instantieer();
                    }

                    // Any other segment type throws here, and the parts built for earlier segments
                    // stay in the list.
                    if (lineSegment == null)
                    {
                        throw new Exception("Illegaal lijntype in sweep profiel.");
                    }

                    // The array index follows the segment index, so the engine polygon receives
                    // the line parts in profile order.
                    handles[i] = lineSegment.InstanceId;
                    
                    lineSegment.Parent = this;
                    mLinePartsProfiel.Add(lineSegment);
                }

                //Stuur de linepartjes naar het polygon met profiel
                RDFEngine.EngineWrapper.SetObjectTypeProperty(mProfielHandle,
                    RDFEngine.EngineProperty.GetLinePartsProperty(mModelId),
                    handles,
                    handles.Length);

                // Creates the profile transformation once; later calls overwrite its object and
                // matrix values.
                if (mProfielTransHandle == 0)
                {
                    mProfielTransHandle = RDFEngine.EngineInstanceFactory.GetTransformation(mModelId);
                }

                // The matrix is linked to the transformation only when it is first created,
                // because after that the link already exists.
                if (mProfielMatrixHandle == 0)
                {
                    mProfielMatrixHandle = RDFEngine.EngineInstanceFactory.GetMatrix(mModelId);
                    RDFEngine.EngineWrapper.SetObjectTypeProperty(mProfielTransHandle,
                        RDFEngine.EngineProperty.GetMatrixProperty(mModelId),
                        mProfielMatrixHandle,
                        1);
                }

                // Points the transformation at the profile polygon, so the engine places the
                // polygon with this matrix.
                RDFEngine.EngineWrapper.SetObjectTypeProperty(mProfielTransHandle,
                    RDFEngine.EngineProperty.GetObjectProperty(mModelId),
                    mProfielHandle,
                    1);

                // Engine property _ij receives GeefVeld(j-1, i-1): _12 takes GeefVeld(1,0), and
                // _41 takes GeefVeld(0,3). The engine rows 1 to 3 therefore hold the three axis
                // columns, and row 4 holds column 3, the position.
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get11Property(mModelId),
                    mProfielTransformatie.GeefVeld(0, 0),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get12Property(mModelId),
                    mProfielTransformatie.GeefVeld(1, 0),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get13Property(mModelId),
                    mProfielTransformatie.GeefVeld(2, 0),
                    1);

                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get21Property(mModelId),
                    mProfielTransformatie.GeefVeld(0, 1),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get22Property(mModelId),
                    mProfielTransformatie.GeefVeld(1, 1),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get23Property(mModelId),
                    mProfielTransformatie.GeefVeld(2, 1),
                    1);

                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get31Property(mModelId),
                    mProfielTransformatie.GeefVeld(0, 2),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get32Property(mModelId),
                    mProfielTransformatie.GeefVeld(1, 2),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get33Property(mModelId),
                    mProfielTransformatie.GeefVeld(2, 2),
                    1);

                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get41Property(mModelId),
                    mProfielTransformatie.GeefVeld(0, 3),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get42Property(mModelId),
                    mProfielTransformatie.GeefVeld(1, 3),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mProfielMatrixHandle,
                    RDFEngine.EngineProperty.Get43Property(mModelId),
                    mProfielTransformatie.GeefVeld(2, 3),
                    1);

                // Sets the profile transformation as the solid's swept area.
                RDFEngine.EngineWrapper.SetObjectTypeProperty(mInstanceId,
                    RDFEngine.EngineProperty.GetSweptAreaProperty(mModelId),
                    mProfielTransHandle,
                    1);
            }
        }

        /// <summary>
        /// Maakt de representatie in de RDF-Engine van het pad (centrumlijn).
        /// </summary>
        private void UpdateRDFEnginePad()
        {
            // An empty path skips the update, and the solid gets no direction property.
            if (mPad.Count > 0)
            {
                //Haal de afmetingen op van het buitenprofiel.
                DhGeBoundingBox BoundingBox = mProfiel.BoundingBox;
                Double Grootste = BoundingBox.Lengte;
                if (BoundingBox.Hoogte > Grootste) { Grootste = BoundingBox.Hoogte; }
                if (BoundingBox.Diepte > Grootste) { Grootste = BoundingBox.Diepte; }

                //Bepaal de handle naar de polygon
                if (mPadHandle == 0)
                {
                    mPadHandle = RDFEngine.EngineInstanceFactory.GetPolygon3D(mModelId);
                }

                //Verwijder de pad linepartjes
                foreach (DhGeRDFEngineConcept concept in mLinePartsPad)
                {
                    concept.Parent = null;
                }
                mLinePartsPad.Clear();

                //Bepaal de handles naar de linepartjes
                Int64[] handles = new Int64[mPad.Count];
                // Pad is the property over mPad, so the loop covers the same segments the handles
                // array was sized for.
                for (Int32 i = 0; i < Pad.Count; i++)
                {
                    DhGeSegment Segment = Pad[i];
                    DhGeRDFEngineConcept lineSegment = null;

                    if (Segment is DhGeLijnSegment)
                    {
                        DhGeLijnSegment LijnSegment = Segment as DhGeLijnSegment;
                        lineSegment = new DhGeLine3D(LijnSegment.BeginPunt, LijnSegment.EindPunt);
                        lineSegment.Instantieer();
                    }
                    else if (Segment is DhGeBoogSegment)
                    {
                        DhGeArc3D boogSegment = new DhGeArc3D(Segment as DhGeBoogSegment);
                        boogSegment.Instantieer(Grootste);
                        lineSegment = boogSegment;
                    }
                    else if (Segment is DhGeEllipsSegment)
                    {
                        DhGeEllipse ellipsSegment = new DhGeEllipse(Segment as DhGeEllipsSegment);
                        ellipsSegment.Instantieer(Grootste);
                        lineSegment = ellipsSegment;
                    }                    

                    // A path segment of any other type throws, and the parts already added remain
                    // in mLinePartsPad.
                    if (lineSegment == null)
                    {
                        throw new Exception("Illegaal lijntype in sweep pad");
                    }

                    handles[i] = lineSegment.InstanceId;

                    lineSegment.Parent = this;
                    mLinePartsPad.Add(lineSegment);
                }

                //Stuur de linepartjes naar het polygon met pad
                RDFEngine.EngineWrapper.SetObjectTypeProperty(mPadHandle,
                    RDFEngine.EngineProperty.GetLinePartsProperty(mModelId),
                    handles,
                    handles.Length);

                // Created once and reused, like the profile transformation; the matrix link below
                // is made only when the matrix is first created.
                if (mPadTransHandle == 0)
                {
                    mPadTransHandle = RDFEngine.EngineInstanceFactory.GetTransformation(mModelId);
                }

                if (mPadMatrixHandle == 0)
                {
                    mPadMatrixHandle = RDFEngine.EngineInstanceFactory.GetMatrix(mModelId);
                    RDFEngine.EngineWrapper.SetObjectTypeProperty(mPadTransHandle,
                        RDFEngine.EngineProperty.GetMatrixProperty(mModelId),
                        mPadMatrixHandle,
                        1);
                }

                RDFEngine.EngineWrapper.SetObjectTypeProperty(mPadTransHandle,
                    RDFEngine.EngineProperty.GetObjectProperty(mModelId),
                    mPadHandle,
                    1);

                // Uses the same transposed mapping as the profile matrix, so an engine property
                // _ij receives GeefVeld(j-1, i-1) of the path transformation.
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get11Property(mModelId),
                    mPadTransformatie.GeefVeld(0, 0),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get12Property(mModelId),
                    mPadTransformatie.GeefVeld(1, 0),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get13Property(mModelId),
                    mPadTransformatie.GeefVeld(2, 0),
                    1);

                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get21Property(mModelId),
                    mPadTransformatie.GeefVeld(0, 1),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get22Property(mModelId),
                    mPadTransformatie.GeefVeld(1, 1),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get23Property(mModelId),
                    mPadTransformatie.GeefVeld(2, 1),
                    1);

                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get31Property(mModelId),
                    mPadTransformatie.GeefVeld(0, 2),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get32Property(mModelId),
                    mPadTransformatie.GeefVeld(1, 2),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get33Property(mModelId),
                    mPadTransformatie.GeefVeld(2, 2),
                    1);

                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get41Property(mModelId),
                    mPadTransformatie.GeefVeld(0, 3),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get42Property(mModelId),
                    mPadTransformatie.GeefVeld(1, 3),
                    1);
                RDFEngine.EngineWrapper.SetDataTypeProperty(mPadMatrixHandle,
                    RDFEngine.EngineProperty.Get43Property(mModelId),
                    mPadTransformatie.GeefVeld(2, 3),
                    1);

                // Sets the path transformation as the solid's direction, the centre line the
                // profile is swept along.
                RDFEngine.EngineWrapper.SetObjectTypeProperty(mInstanceId,
                   RDFEngine.EngineProperty.GetDirectionProperty(mModelId),
                   mPadTransHandle,
                   1);
            }
        }
    }
}
