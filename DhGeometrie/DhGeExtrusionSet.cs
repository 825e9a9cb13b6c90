/*
 * Holds a set of flat profiles extruded over one length, together with a local transformation, a
 * separate sketch plane and a mirrored-in-Revit flag, and mirrors them into the RDF engine.
 * Instantieer creates the engine's extrusion-area-solid-set instance and sets its length.
 * UpdateRDFEngineProfielen then builds, for each profile, a transformation, a 2D polygon, a matrix
 * and one engine concept per segment. The ids and segment concepts are kept in mProfielSegmenten
 * so that a rebuild or Dispose can remove them. Read and Write share one field order under version
 * 1, and Parametriseer lets a motor stretch the profiles and the extrusion axis in global
 * coordinates.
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
    /// <summary>
    /// An extrusion set whose profiles lie in the local x,y plane and are extruded along local z by
    /// Lengte, placed by the inherited Transformatie.
    /// </summary>
    [ComVisible(false)]
    public class DhGeExtrusionSet : DhGeRDFEngineConcept
    {
        /// <summary>
        /// The profiles that are extruded; the constructors that take profiles reject an empty
        /// collection.
        /// </summary>
        private DhGePolygonen mProfielen;
        /// <summary>
        /// Extrusion length in millimetres, measured along local z.
        /// </summary>
        private double mLengte;
        /// <summary>
        /// One tuple per instantiated profile: the engine transformation id, the engine polygon id,
        /// and the segment concepts created for that polygon.
        /// </summary>
        private List<Tuple<long, long, List<DhGeRDFEngineConcept>>> mProfielSegmenten;
        /// <summary>
        /// Sketch plane that is stored, compared and serialized next to Transformatie;
        /// VerwerkTransformatie does not apply mirroring to it.
        /// </summary>
        private DhGeTransformatie mSketchPlane;
        /// <summary>
        /// Toggled each time a mirroring transformation is processed, so two mirrorings give back
        /// the original value.
        /// </summary>
        private bool mGespiegeldInRevit;

        /// <summary>
        /// Creates the profiles and sketch plane up front, because Read fills these existing
        /// objects in place instead of creating new ones.
        /// </summary>
        public DhGeExtrusionSet() : base()
        {
            mGespiegeldInRevit = false;
            mSketchPlane = new DhGeTransformatie();
            mProfielen = new DhGePolygonen();
            mProfielSegmenten = new List<Tuple<long, long, List<DhGeRDFEngineConcept>>>();
        }

        /// <summary>
        /// Starts with an empty segment list, so the copy holds no engine ids and Dispose on the
        /// copy leaves the source's engine instances alone. The profiles are deep-copied.
        /// </summary>
        public DhGeExtrusionSet(DhGeExtrusionSet Object) : base(Object)
        {
            mProfielSegmenten = new List<Tuple<long, long, List<DhGeRDFEngineConcept>>>();
            Lengte = Object.Lengte;
            Profielen = Object.Profielen.Copy() as DhGePolygonen;
            mGespiegeldInRevit = Object.GespiegeldInRevit;
            // The sketch plane is copied, so the copy and the source each hold their own
            // DhGeTransformatie object.
            mSketchPlane = Object.SketchPlane.Copy() as DhGeTransformatie;
        }

        /// <summary>
        /// Constructor met alleen profielen en lengte
        /// </summary>
        /// <param name="profielen">DhGePolygonen</param>
        /// <param name="lengte">In millimeter</param>
        public DhGeExtrusionSet(DhGePolygonen profielen, double lengte) : this()
        {
            // A null collection fails here on Count; an empty one is rejected with a DhException.
            if (profielen.Count < 1)
                throw new DhException("De extrusie moet minimaal één profiel hebben.");
            Profielen = profielen;
            Lengte = lengte;
        }

        /// <summary>
        /// Constructor met profielen, lengte en (lokaal) transformatie
        /// </summary>
        /// <param name="profielen">DhGePolygonen</param>
        /// <param name="lengte">In millimeter</param>
        /// <param name="transformatie">DhGeTransformatie</param>
        public DhGeExtrusionSet(DhGePolygonen profielen, double lengte, DhGeTransformatie transformatie) : this(profielen, lengte)
        {

            Transformatie = transformatie;
            // mSketchPlane holds the caller's transformation object itself, the same object passed
            // to Transformatie.
            mSketchPlane = transformatie;
        }

        /// <summary>
        /// Use this form when the sketch plane differs from the placement transformation, or when
        /// the profile arrives already mirrored.
        /// </summary>
        public DhGeExtrusionSet(DhGePolygonen profielen, double lengte, DhGeTransformatie transformatie, DhGeTransformatie sketchplane, bool gespiegeldInRevit) : this(profielen, lengte)
        {
            Transformatie = transformatie;
            mSketchPlane = sketchplane;
            mGespiegeldInRevit = gespiegeldInRevit;
        }

        public DhGePolygonen Profielen
        {
            get { return mProfielen; }
            set { mProfielen = value; }
        }

        /// <summary>
        /// Extrusielengte.
        /// </summary>
        public double Lengte
        {
            set { mLengte = value; }
            get { return mLengte; }
        }

        public DhGeTransformatie SketchPlane
        {
            get { return mSketchPlane; }
            set { mSketchPlane = value; }
        }

        public bool GespiegeldInRevit
        {
            get { return mGespiegeldInRevit; }
            set { mGespiegeldInRevit = value; }
        }

        public override string TypeNaam => "Extrusie set";

        /// <summary>
        /// Compares the concept type, then length, profiles, sketch plane, mirror flag and base
        /// data, in that order. Each difference is passed to DoVerschilGevondenFunctie, and the
        /// comparison stops with false only when that callback returns false.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            // When the type check fails, the result of the difference callback is returned
            // directly, so the cast below always yields an extrusion set.
            if (!((GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept is DhGeExtrusionSet)) return DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen);
            DhGeExtrusionSet Zelfde = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept as DhGeExtrusionSet;
            // Lengths count as equal when they differ by no more than DhGeRichting.HoekTolerantie,
            // used here as an absolute tolerance in millimetres.
            if (Math.Abs(mLengte - Zelfde.mLengte) > DhGeRichting.HoekTolerantie && !DoVerschilGevondenFunctie(new DhResultaat("Extrusie lengte", this), Verschillen)) return false;
            if (!mProfielen.GeometrieEquals(Zelfde.mProfielen, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Profielen", this), Verschillen))
                return false;
            if (!mSketchPlane.GeometrieEquals(Zelfde.mSketchPlane, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Sketch plane", this), Verschillen))
                return false;
            if (mGespiegeldInRevit != Zelfde.mGespiegeldInRevit && !DoVerschilGevondenFunctie(new DhResultaat("Gespiegeld in Revit", this), Verschillen))
                return false;
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Reads in the exact order Write uses: version, length, profiles, sketch plane, mirror
        /// flag, then base data. Any version other than 1 throws before anything is read.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int iVersie = Bestand.ReadInt32();

            if (iVersie != 1)
                throw new DhException("Versienummer bij lezen van DhGeExtrusionSet onjuist.");
            Lengte = Bestand.ReadDouble();
            // Profiles and sketch plane are read into the objects created by the constructor.
            mProfielen.Read(Bestand);
            mSketchPlane.Read(Bestand);
            mGespiegeldInRevit = Bestand.ReadBoolean();

            base.Read(Bestand);
        }

        /// <summary>
        /// Changing this order or the fields written requires the same change in Read and a new
        /// version number.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int iVersie = 1;
            Bestand.Write(iVersie);
            Bestand.Write(mLengte);
            mProfielen.Write(Bestand);
            mSketchPlane.Write(Bestand);
            Bestand.Write(mGespiegeldInRevit);
            base.Write(Bestand);
        }

        public override object Copy()
        {
            // Goes through the copy constructor, so the copy has deep-copied profiles and sketch
            // plane and no engine segment ids.
            return new DhGeExtrusionSet(this);
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGeExtrusionSet");
            Console.WriteLine("Lengte: " + mLengte.ToString());
            Console.Write("Profielen: ");
            mProfielen.Dump();
            Console.WriteLine("Revit vlak: ");
            mSketchPlane.Dump();
            base.Dump();
        }

        /// <summary>
        /// After the base cleanup, removes each profile's engine transformation and polygon and
        /// disposes that profile's segment concepts. The list is cleared, so a second call finds
        /// nothing left to remove.
        /// </summary>
        public override void Dispose(bool callParent)
        {
            base.Dispose(callParent);
            foreach (var Object in mProfielSegmenten)
            {
                EngineWrapper.RemoveInstance(Object.Item1);
                EngineWrapper.RemoveInstance(Object.Item2);

                foreach (var Segment in Object.Item3)
                {
                    Segment.Dispose();
                }
            }
            mProfielSegmenten.Clear();
        }

        public override string BoomViewerInfo
        {
            get
            {
                var S = new StringBuilder();
                S.Append("Profielen: ");
                // Profile infos are appended one after another with no separator.
                for (int i = 0; i < mProfielen.Count; i++)
                    S.Append(mProfielen[i].BoomViewerInfo);
                S.AppendLine();
                S.Append("Extrusie lengte: ");  S.Append(mLengte);
                S.Append("; Gespiegeld in Revit: ");S.Append(mGespiegeldInRevit);
                S.AppendLine();
                S.Append("Sketch plane: ");S.Append(mSketchPlane.BoomViewerInfo);
                S.AppendLine();
                S.Append(base.BoomViewerInfo);
                return S.ToString();
            }
        }

        /// <summary>
        /// Returns a modified copy and leaves this object unchanged. The profiles are moved to
        /// global coordinates, stretched by the motor and moved back. The extrusion axis is handled
        /// the same way as a two-point polyline, and the result keeps only a shift along local z
        /// and a new length.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeExtrusionSet newObject = Copy() as DhGeExtrusionSet;

            DhGePolygonen modObject = mProfielen.Copy() as DhGePolygonen;

            DhGeTransformatie trans = GeefTransformatieNaarGlobaal();
            // The motor works in global coordinates, so the profiles are placed with the full
            // chain up to the global frame before stretching.
            modObject.Transformeer(trans);

            DhGePolygonen Result = (modObject).Parametriseer(Motor) as DhGePolygonen;
            Result.Transformeer(trans.Inverteer());

            // Oeps, hier moeten we rotaties en zo uit de transformatie verwijderen...
            DhGeTransformatie Transpos = new DhGeTransformatie();
            // Result is transformed once more with a fresh transformation on which Schakel3DUit
            // has been called.
            Transpos.Schakel3DUit();
            Result.Transformeer(Transpos);

            newObject.Profielen = Result;

            // The extrusion axis as a polyline from the local origin to (0, 0, Lengte); with a
            // length of 3000 this is (0,0,0) to (0,0,3000).
            DhGePolylijn Pol = new DhGePolylijn();
            Pol.PolylijnPunten.Add(new DhGePunt(0, 0, 0));
            Pol.PolylijnPunten.Add(new DhGePunt(0, 0, newObject.Lengte));
            Pol.Transformeer(trans);

            DhGePolylijn newPol = Pol.Parametriseer(Motor);
            newPol.Transformeer(trans.Inverteer());
            // Pol goes back to local coordinates as well, so both polylines can be compared in the
            // same frame.
            Pol.Transformeer(trans.Inverteer());

            // Shift of the axis start point in local coordinates, cut down to its z part. A new
            // start of (5, 2, 100) against an old one of (0, 0, 0) gives (0, 0, 100).
            DhGePunt Verschuif = newPol.PolylijnPunten[0] - Pol.PolylijnPunten[0];
            Verschuif.x = 0;
            Verschuif.y = 0;
            DhGePunten Cols = newObject.Transformatie.GeefKolommen();

            DhGeTransformatie onverschuifd = new DhGeTransformatie(Cols[0], Cols[1], Cols[2], new DhGePunt());
            onverschuifd.Transformeer(Verschuif);

            DhGeTransformatie trans2 = newObject.Transformatie;
            DhGeTransformatie trans3 = newObject.SketchPlane;

            // These are the objects held by newObject (the getters return the field), so Verplaats
            // changes them directly.
            trans2.Verplaats(Verschuif);
            // The same z shift is applied to the placement and to the sketch plane, so they stay
            // aligned with each other.
            trans3.Verplaats(Verschuif);

            newObject.Transformatie = trans2;
            newObject.SketchPlane = trans3;

            // New length is the z distance between the stretched axis points; z values of 100 and
            // 3200 give 3100.
            newObject.Lengte = newPol.PolylijnPunten[1].z - newPol.PolylijnPunten[0].z;

            return newObject;
        }

        /// <summary>
        /// Same steps as the overload above, using a DhGeParameterMotor instead.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            DhGeExtrusionSet newObject = Copy() as DhGeExtrusionSet;

            DhGePolygonen modObject = mProfielen.Copy() as DhGePolygonen;

            DhGeTransformatie trans = GeefTransformatieNaarGlobaal();
            modObject.Transformeer(trans);

            DhGePolygonen Result = (modObject).Parametriseer(Motor) as DhGePolygonen;
            Result.Transformeer(trans.Inverteer());

            // Oeps, hier moeten we rotaties en zo uit de transformatie verwijderen...
            DhGeTransformatie Transpos = new DhGeTransformatie();
            Transpos.Schakel3DUit();
            Result.Transformeer(Transpos);

            newObject.Profielen = Result;

            DhGePolylijn Pol = new DhGePolylijn();
            Pol.PolylijnPunten.Add(new DhGePunt(0, 0, 0));
            Pol.PolylijnPunten.Add(new DhGePunt(0, 0, newObject.Lengte));
            Pol.Transformeer(trans);

            DhGePolylijn newPol = Pol.Parametriseer(Motor);
            newPol.Transformeer(trans.Inverteer());
            Pol.Transformeer(trans.Inverteer());

            DhGePunt Verschuif = newPol.PolylijnPunten[0] - Pol.PolylijnPunten[0];
            Verschuif.x = 0;
            Verschuif.y = 0;
            DhGePunten Cols = newObject.Transformatie.GeefKolommen();
            
            DhGeTransformatie onverschuifd = new DhGeTransformatie(Cols[0], Cols[1], Cols[2], new DhGePunt());
            onverschuifd.Transformeer(Verschuif);

            DhGeTransformatie trans2 = newObject.Transformatie;
            DhGeTransformatie trans3 = newObject.SketchPlane;
            
            trans2.Verplaats(Verschuif);
            trans3.Verplaats(Verschuif);
            
            newObject.Transformatie = trans2;
            newObject.SketchPlane = trans3;

            // New length from the stretched axis, as in the other overload.
            newObject.Lengte = newPol.PolylijnPunten[1].z - newPol.PolylijnPunten[0].z;

            return newObject;
        }

        /// <summary>
        /// Only acts when Trans is a mirroring; any other transformation leaves this set unchanged
        /// here, and Trans itself is only tested, not applied.
        /// </summary>
        public override void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            /*Aanname voor Revit:
                * Profiel ligt op x,y vlak (z=0).
                * Extrusie is +lengte in lokale z richting.

                * Transformatie wordt niet toegepast op sketch plane.
                 */

            // "Vouw om" bij een spiegeling.
            if (Trans.IsSpiegeling())
            {
                mGespiegeldInRevit = !mGespiegeldInRevit;

                // Bouw een transformatie op die de x richting spiegelt.
                DhGeTransformatie spiegelVlak = new DhGeTransformatie(
                    new DhGePunt(-1, 0, 0),
                    new DhGePunt(0, 1, 0),
                    new DhGePunt( 0, 0, 1), //De z kolom blijft omhoog wijzen.
                    new DhGePunt(0, 0, 0)
                    );

                // The profiles are flipped in local x, and the inverse of that flip is combined
                // into Transformatie. The z column stays (0, 0, 1), so the extrusion direction is
                // kept.
                mProfielen.Transformeer(spiegelVlak);
                Transformatie = spiegelVlak.Inverteer() * Transformatie;
            }
        }

        /// <summary>
        /// The instance must exist before its properties are set. The profiles are then built and
        /// linked to it, and the transformation is sent last.
        /// </summary>
        public override void Instantieer()
        {
            mInstanceId = EngineInstanceFactory.GetExtrusionAreaSolidSet(mModelId);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetExtrusionLengthProperty(mModelId), mLengte, 1);
            UpdateRDFEngineProfielen();
            UpdateTransformatieInRDFEngine();
        }

        /// <summary>
        /// With no profiles this does nothing, and any earlier engine profiles stay in place.
        /// Otherwise earlier engine profiles are removed and rebuilt, so calling it again replaces
        /// them instead of adding new ones.
        /// </summary>
        private void UpdateRDFEngineProfielen()
        {
            if (mProfielen.Count > 0)
            {
                // Ruim eventuele oude profielen op.
                foreach (var Object in mProfielSegmenten)
                {
                    foreach (var Segment in Object.Item3)
                    {
                        // The old segment concepts lose their link to this set before their engine
                        // polygon and transformation are removed.
                        Segment.Parent = null;
                    }
                    EngineWrapper.RemoveInstance(Object.Item1);
                    EngineWrapper.RemoveInstance(Object.Item2);
                }
                mProfielSegmenten.Clear();

                // Elk profiel wordt als een losstaand polygoon met eigen transformatie aan de set toegevoegd.
                long[] Profielen = new long[mProfielen.Count];

                for (int i = 0; i < mProfielen.Count; i++)
                {
                    long gpolygen = EngineInstanceFactory.GetPolygon2D(mModelId);
                    long gtrans = EngineInstanceFactory.GetTransformation(mModelId);
                    long gmatrix = EngineInstanceFactory.GetMatrix(mModelId);
                    Tuple<long, long, List<DhGeRDFEngineConcept>> values = Tuple.Create(gtrans, gpolygen, new List<DhGeRDFEngineConcept>());
                    Profielen[i] = gtrans;

                    DhGePolygoon Profiel = mProfielen[i];
                    // The first point of the profile goes into the move transformation, whose
                    // fields fill that profile's engine matrix below.
                    DhGePunt EersteSegmentPunt = Profiel.PolylijnPunten[0];

                    DhGeTransformatie move = new DhGeTransformatie();
                    move.Verplaats(EersteSegmentPunt);

                    // One engine id per segment, in profile order, used as the polygon's line
                    // parts.
                    long[] Lijnstukken = new long[Profiel.Count];

                    for (int j = 0; j < Profiel.Count; j++)
                    {
                        DhGeSegment Segment = Profiel[j];
                        DhGeRDFEngineConcept lijn3d = null;
                        // The engine concept depends on the segment type: straight segments become
                        // Line3D, arcs become Arc3D and elliptic segments become Ellipse. Only
                        // these three types are handled.
                        if (Segment is DhGeLijnSegment)
                        {
                            DhGeLijnSegment LijnSegment = Segment as DhGeLijnSegment;
                            lijn3d = new DhGeLine3D(LijnSegment.BeginPunt, LijnSegment.EindPunt);
                            lijn3d.Instantieer();
                            Lijnstukken[j] = lijn3d.InstanceId;
                        }
                        else if (Segment is DhGeBoogSegment)
                        {
                            lijn3d = new DhGeArc3D(Segment as DhGeBoogSegment);
                            lijn3d.Instantieer();
                            Lijnstukken[j] = lijn3d.InstanceId;
                        }
                        else if (Segment is DhGeEllipsSegment)
                        {
                            lijn3d = new DhGeEllipse(Segment as DhGeEllipsSegment);
                            lijn3d.Instantieer();
                            Lijnstukken[j] = lijn3d.InstanceId;
                        }
                        // Each segment concept records this set as Parent and is kept in the
                        // tuple, so Dispose and a later rebuild can reach it.
                        lijn3d.Parent = this;
                        values.Item3.Add(lijn3d);
                    }
                    // The tuple is recorded only after all of its segments have been created.
                    mProfielSegmenten.Add(values);

                    EngineWrapper.SetObjectTypeProperty(gpolygen, EngineProperty.GetLinePartsProperty(mModelId), Lijnstukken, Lijnstukken.Length);

                    // The transformation links its matrix and the polygon; this pair is what the
                    // set sees as one profile.
                    EngineWrapper.SetObjectTypeProperty(gtrans, EngineProperty.GetMatrixProperty(mModelId), gmatrix, 1);
                    EngineWrapper.SetObjectTypeProperty(gtrans, EngineProperty.GetObjectProperty(mModelId), gpolygen, 1);

                    // Matrix fields _11 to _43 take move.GeefVeld(c, r) for field _(r+1)(c+1); the
                    // last row _41 to _43 comes from GeefVeld(0..2, 3).
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get11Property(mModelId), move.GeefVeld(0, 0), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get12Property(mModelId), move.GeefVeld(1, 0), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get13Property(mModelId), move.GeefVeld(2, 0), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get21Property(mModelId), move.GeefVeld(0, 1), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get22Property(mModelId), move.GeefVeld(1, 1), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get23Property(mModelId), move.GeefVeld(2, 1), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get31Property(mModelId), move.GeefVeld(0, 2), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get32Property(mModelId), move.GeefVeld(1, 2), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get33Property(mModelId), move.GeefVeld(2, 2), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get41Property(mModelId), move.GeefVeld(0, 3), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get42Property(mModelId), move.GeefVeld(1, 3), 1);
                    EngineWrapper.SetDataTypeProperty(gmatrix, EngineProperty.Get43Property(mModelId), move.GeefVeld(2, 3), 1);
                }

                // Hands all profile transformations to the set at once, in the order of
                // mProfielen.
                EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetExtrusionAreaSetProperty(mModelId), Profielen, Profielen.Length);
            }
        }
    }
}
