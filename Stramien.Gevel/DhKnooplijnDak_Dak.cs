/*
 * Models a roof-to-roof knot line as an abstract base for specific roof knot types, and produces
 * its 3D geometry on both sides of the stramien line. The constructor runs the inherited analysis
 * and then a local analysis step. NokSegment lifts a segment by the shell build-up measured along
 * the slope, and OverstekCorrectieStartPunt reads an x value from it. VerwerkKnoopGeometrie draws
 * two rotated strips for each layer from the three setback methods and the shell thickness values,
 * with one side tilted up by Helling and the other by Helling2. GeefSnijVlak and GeefInwendigeHoek
 * derive angles from other construction parts and the parent roof surfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel.Grid;

namespace Stramien.Gevel
{
    public abstract class DhKnooplijnDak_Dak : DhKnooplijn
    {
        /// <summary>
        /// The local Analyseer step runs only if the inherited knot-line analysis returns true;
        /// subclasses repeat this pattern for their own parsing.
        /// </summary>
        public DhKnooplijnDak_Dak(DhObject.DhInstantie instantie) : base(instantie)
        {
            if(base.Analyseer())
            {
                Analyseer();
            }
        }

        /// <summary>
        /// Returns a new list on every call, so subclasses can append their own identifiers to it.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            return new List<Guid>() { GalreLin.KNSO.KnoopDak_dak };
        }

        /// <summary>
        /// The first entry of this list is the parent type that GeefInwendigeHoek looks up.
        /// </summary>
        public override List<Guid> ParentTypes()
        {
            return new List<Guid>() { GalreLin.StructureItem.BuildingRoofs };
        }

        /// <summary>
        /// The three setbacks default to 0, which puts every strip edge exactly on the stramien
        /// line; subclasses override them to pull a layer back from the ridge.
        /// </summary>
        public virtual double TerugleggingDakAfwerking()
        {
            return 0.0;
        }

        public virtual double TerugleggingDakvlak()
        {
            return 0.0;
        }

        public virtual double TerugleggingDakConstructie()
        {
            return 0.0;
        }

        private bool Analyseer()
        {
            return true;
        }

        /// <summary>
        /// Copies OverstekSegment and raises it by the shell build-up divided by cos(Helling), in
        /// radians. For example, SchilDikte 300, SchilUitlijning 100 and Helling 30° (0.5236 rad)
        /// give 200 / 0.866 ≈ 230.9. When the cosine is 0 or NaN, the segment is returned
        /// unshifted.
        /// </summary>
        public virtual DhGeometrie.DhGeLijnSegment NokSegment
        {
            get
            {
                DhGeometrie.DhGeLijnSegment nok = new DhGeometrie.DhGeLijnSegment(OverstekSegment);
                DhGeometrie.DhGePunt verplaats = new DhGeometrie.DhGePunt();
                double dekking = Math.Cos(Helling);
                // Skipping the shift guards the division for a vertical slope or an undefined
                // Helling.
                if (dekking != 0 && (!double.IsNaN(dekking)))
                {
                    verplaats.z = verplaats.z + ((SchilDikte - SchilUitlijning) / Math.Cos(Helling));
                }
                nok.Transformeer(new DhGeometrie.DhGeTransformatie(verplaats));

                return nok;
            }
        }

        /// <summary>
        /// Returns the absolute x of the ridge start point when the original segment and its offset
        /// start in the same normalized direction, and the absolute x of the end point otherwise,
        /// so the ridge end that is read follows the orientation of the offset.
        /// </summary>
        protected double OverstekCorrectieStartPunt()
        {
            double result = 0;
            DhGeometrie.DhGeRichting r1 = SegmentOrigineel.GeefStartRichting().Genormaliseerd();
            DhGeometrie.DhGeRichting r2 = OffsetSegmentOrigineel.GeefStartRichting().Genormaliseerd();
            if(r1.Equals(r2))
            {
                result = Math.Abs(NokSegment.BeginPunt.x);
            }
            else
            {
                result = Math.Abs(NokSegment.EindPunt.x);
            }
            return result;
        }

        /// <summary>
        /// Mirrors the slope for the opposite roof side; VerwerkKnoopGeometrie rotates the +Y
        /// strips by this angle and the −Y strips by Helling.
        /// </summary>
        public virtual double Helling2()
        {
            return -Helling;
        }

        /// <summary>
        /// Draws only for a knot without a parent. It registers the "dakvlak", "dakconstructie" and
        /// "lijnsegment" definitions and then adds six strip surfaces and the stramien line to
        /// Model3D.
        /// </summary>
        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie)
        {
            DhGeometrie.DhGeLijnSegment stramienKnooplijn = new DhGeometrie.DhGeLijnSegment(StramienKnooplijn);
            // Total shell build-up above the line. With SchilDikte 300, SchilUitlijning 100 and
            // DakAfwerkingDikte 50, this gives 200: the lower layer gets 150 and the finish gets
            // 50, starting at 150.
            double hoogteOpbouw = SchilDikte - SchilUitlijning;

            if(Parent == null)
            {
                DhGeometrie.DhGeTekenStijl dakVlakStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakVlakKleur, true);
                DhGeometrie.DhGeTekenStijl dakConstructieStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakConstructieKleur, true);

                DhGeometrieBewerkingen.DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("dakvlak", doelGeometrie, dakVlakStijl);
                DhGeometrieBewerkingen.DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("dakconstructie", doelGeometrie, dakConstructieStijl);
                DhGeometrieBewerkingen.DhGeometrieBewerking.MaakBasisDefinitieLijnvormig("lijnsegment", doelGeometrie);

                // A single pair of rotations about X is shared by all strips, so both sides pivot
                // around the stramien line.
                DhGeometrie.DhGeTransformatie transformatieUp = new DhGeometrie.DhGeTransformatie();
                DhGeometrie.DhGeTransformatie transformatieDown = new DhGeometrie.DhGeTransformatie();
                transformatieUp.RoteerX(Helling);
                transformatieDown.RoteerX(Helling2());

                DhGeometrie.DhGePunten punten = new DhGeometrie.DhGePunten();
                punten.Add(stramienKnooplijn.BeginPunt);
                punten.Add(stramienKnooplijn.EindPunt);
                // The strip runs 1000 units toward −Y, shortened by the setback. With a setback of
                // 50, its far edge sits at y = −950 before the shift below.
                punten.Add(stramienKnooplijn.EindPunt + new DhGeometrie.DhGePunt(0, (-1.0 * 1000.0) + TerugleggingDakvlak(), 0.0));
                punten.Add(stramienKnooplijn.BeginPunt + new DhGeometrie.DhGePunt(0, (-1.0 * 1000.0) + TerugleggingDakvlak(), 0.0));
                DhGeometrie.DhGePolylijn polylijn = new DhGeometrie.DhGePolygoon(punten);
                polylijn.Sluit();
                // The shift by −setback comes before the rotation. It moves the strip to y −50 …
                // −1000, so the gap to the ridge lies in the sloped plane.
                polylijn.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, -TerugleggingDakvlak(), 0)));
                polylijn.Transformeer(transformatieUp);
                DhGeometrie.DhGeOppervlak dakvlak = new DhGeometrie.DhGeOppervlak(polylijn);
                DhGeometrie.DhGe2DVlakvormigePlaatsing dakvlakElement = new DhGeometrie.DhGe2DVlakvormigePlaatsing("dakconstructie", dakvlak, new DhGeometrie.DhGeSchaalSet(true));
                // This layer fills the build-up below the finish thickness.
                dakvlakElement.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0.0, hoogteOpbouw - DakAfwerkingDikte);
                if (Parent == null)
                {
                    doelGeometrie.Model3D.Add((DhGeometrie.DhGe0DElement)dakvlakElement);
                }

                DhGeometrie.DhGePunten puntenDakDikte = new DhGeometrie.DhGePunten();
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt);
                puntenDakDikte.Add(stramienKnooplijn.EindPunt);
                puntenDakDikte.Add(stramienKnooplijn.EindPunt + new DhGeometrie.DhGePunt(0, (-1.0 * 1000.0) + TerugleggingDakAfwerking(), 0.0));
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt + new DhGeometrie.DhGePunt(0, (-1.0 * 1000.0) + TerugleggingDakAfwerking(), 0.0));
                polylijn = new DhGeometrie.DhGePolygoon(puntenDakDikte);
                polylijn.Sluit();
                // The finish strip uses its own setback and starts at the height where the lower
                // layer ends, so the two layers stack to hoogteOpbouw.
                polylijn.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, -TerugleggingDakAfwerking(), hoogteOpbouw - DakAfwerkingDikte)));
                polylijn.Transformeer(transformatieUp);
                DhGeometrie.DhGeOppervlak dakdikte = new DhGeometrie.DhGeOppervlak(polylijn);
                dakvlakElement = new DhGeometrie.DhGe2DVlakvormigePlaatsing("dakvlak", dakdikte, new DhGeometrie.DhGeSchaalSet(true));
                dakvlakElement.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0.0, DakAfwerkingDikte);
                doelGeometrie.Model3D.Add((DhGeometrie.DhGe0DElement)dakvlakElement);

                puntenDakDikte = new DhGeometrie.DhGePunten();
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt);
                puntenDakDikte.Add(stramienKnooplijn.EindPunt);
                // These strips mirror the −Y strips to the +Y side. Here the setback is subtracted
                // from +1000 and the shift below is positive.
                puntenDakDikte.Add(stramienKnooplijn.EindPunt + new DhGeometrie.DhGePunt(0, (1.0 * 1000.0) - TerugleggingDakvlak(), 0.0));
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt + new DhGeometrie.DhGePunt(0, (1.0 * 1000.0) - TerugleggingDakvlak(), 0.0));
                polylijn = new DhGeometrie.DhGePolygoon(puntenDakDikte);
                polylijn.Sluit();
                polylijn.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, TerugleggingDakvlak(), 0)));
                polylijn.Transformeer(transformatieDown);
                dakvlakElement = new DhGeometrie.DhGe2DVlakvormigePlaatsing("dakconstructie", new DhGeometrie.DhGeOppervlak(polylijn), new DhGeometrie.DhGeSchaalSet(true));
                dakvlakElement.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0.0, hoogteOpbouw - DakAfwerkingDikte);
                if (Parent == null)
                {
                    doelGeometrie.Model3D.Add((DhGeometrie.DhGe0DElement)dakvlakElement);
                }

                puntenDakDikte = new DhGeometrie.DhGePunten();
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt);
                puntenDakDikte.Add(stramienKnooplijn.EindPunt);
                puntenDakDikte.Add(stramienKnooplijn.EindPunt + new DhGeometrie.DhGePunt(0, (1.0 * 1000.0) - TerugleggingDakAfwerking(), 0.0));
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt + new DhGeometrie.DhGePunt(0, (1.0 * 1000.0) - TerugleggingDakAfwerking(), 0.0));
                polylijn = new DhGeometrie.DhGePolygoon(puntenDakDikte);
                polylijn.Sluit();
                polylijn.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, TerugleggingDakAfwerking(), hoogteOpbouw - DakAfwerkingDikte)));
                polylijn.Transformeer(transformatieDown);
                dakdikte = new DhGeometrie.DhGeOppervlak(polylijn);
                dakvlakElement = new DhGeometrie.DhGe2DVlakvormigePlaatsing("dakvlak", dakdikte, new DhGeometrie.DhGeSchaalSet(true));
                dakvlakElement.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0.0, DakAfwerkingDikte);
                doelGeometrie.Model3D.Add((DhGeometrie.DhGe0DElement)dakvlakElement);

                puntenDakDikte = new DhGeometrie.DhGePunten();
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt);
                puntenDakDikte.Add(stramienKnooplijn.EindPunt);
                puntenDakDikte.Add(stramienKnooplijn.EindPunt + new DhGeometrie.DhGePunt(0, (1.0 * 1000.0) - TerugleggingDakConstructie(), 0.0));
                puntenDakDikte.Add(stramienKnooplijn.BeginPunt + new DhGeometrie.DhGePunt(0, (1.0 * 1000.0) - TerugleggingDakConstructie(), 0.0));
                polylijn = new DhGeometrie.DhGePolygoon(puntenDakDikte);
                polylijn.Sluit();
                polylijn.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, TerugleggingDakConstructie(), 0)));
                polylijn.Transformeer(transformatieDown);
                dakvlakElement = new DhGeometrie.DhGe2DVlakvormigePlaatsing("dakconstructie", new DhGeometrie.DhGeOppervlak(polylijn), new DhGeometrie.DhGeSchaalSet(true));
                // This height equals −hoogteOpbouw, so the construction strips take the same
                // magnitude as the build-up with the sign reversed.
                dakvlakElement.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0.0, SchilUitlijning - SchilDikte);
                if (Parent == null)
                {
                    doelGeometrie.Model3D.Add((DhGeometrie.DhGe0DElement)dakvlakElement);
                }

                DhGeometrie.DhGePunten puntenConstructieDikte = new DhGeometrie.DhGePunten();
                puntenConstructieDikte.Add(stramienKnooplijn.BeginPunt);
                puntenConstructieDikte.Add(stramienKnooplijn.EindPunt);
                // This is the −Y counterpart of the construction strip above, tilted by Helling.
                puntenConstructieDikte.Add(stramienKnooplijn.EindPunt + new DhGeometrie.DhGePunt(0, (-1.0 * 1000.0) + TerugleggingDakConstructie(), 0.0));
                puntenConstructieDikte.Add(stramienKnooplijn.BeginPunt + new DhGeometrie.DhGePunt(0, (-1.0 * 1000.0) + TerugleggingDakConstructie(), 0.0));
                polylijn = new DhGeometrie.DhGePolygoon(puntenConstructieDikte);
                polylijn.Sluit();
                polylijn.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, -TerugleggingDakConstructie(), 0)));
                polylijn.Transformeer(transformatieUp);
                dakvlakElement = new DhGeometrie.DhGe2DVlakvormigePlaatsing("dakconstructie", new DhGeometrie.DhGeOppervlak(polylijn), new DhGeometrie.DhGeSchaalSet(true));
                dakvlakElement.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(0.0, SchilUitlijning - SchilDikte);
                if(Parent == null)
                {
                    doelGeometrie.Model3D.Add((DhGeometrie.DhGe0DElement)dakvlakElement);
                }

                // The unrotated stramien line is added as a line placement whose display status is
                // set to Verplicht.
                DhGeometrie.DhGeLijnSegment stramienKnooplijn3D = new DhGeometrie.DhGeLijnSegment(StramienKnooplijn);
                DhGeometrie.DhGe2DLijnvormigePlaatsing stramienPlaatsing3d = new DhGeometrie.DhGe2DLijnvormigePlaatsing("lijnsegment",
                    new DhGeometrie.DhGePolylijn(stramienKnooplijn3D), new DhGeometrie.DhGeSchaalSet(true));
                stramienPlaatsing3d.WeergaveStatus = DhGeometrie.WeergaveStatusType.Verplicht;
                doelGeometrie.Model3D.Add((DhGeometrie.DhGe0DElement)stramienPlaatsing3d);
            }
        }

        /// <summary>
        /// The cut angle in degrees is the other part's slope minus hoek. For example, Hellingshoek
        /// 45 and hoek 30 give 15, so boven is false and −Y is rotated 15° about X.
        /// </summary>
        public DhGeometrie.DhGeRichting GeefSnijVlak(double hoek, double dikte, DhConstructieDeel anderDeel, ref bool boven)
        {
            double snijHoek = anderDeel.Hellingshoek - hoek;
            // A negative difference means the other part is less steep, which is reported through
            // boven as true.
            if(snijHoek < 0)
            {
                boven = true;
            }
            else
            {
                boven = false;
            }
            // The −Y direction is rotated about X by the cut angle converted to radians and then
            // normalized.
            DhGeometrie.DhGeRichting doel = -DhGeometrie.DhGeRichting.YAs();
            DhGeometrie.DhGeTransformatie trans = new DhGeometrie.DhGeTransformatie();
            trans.RoteerX(DhGeometrie.DhGeRichting.GradNaarRad(snijHoek));
            trans.Transformeer(doel);
            doel.Normaliseer();

            return doel;
        }

        /// <summary>
        /// The interior angle is the angle between the normals of the first and last parent roof
        /// surfaces. It returns false when there are fewer than two parents or when either world
        /// surface is missing or not flat, and in that case hoek is left unchanged.
        /// </summary>
        public bool GeefInwendigeHoek(ref double hoek)
        {
            // Only the first parent type is queried, and only the first and last parents found are
            // compared.
            List<DhObject.DhInstantie> parents = this.GeefParentsVanType(ParentTypes().FirstOrDefault());
            if(parents.Count < 2)
            {
                return false;
            }

            DhGeometrie.DhGeOppervlak w1 = ConstructionGeometry.GetWorldSurface(parents.First());
            if(w1 == null)
            {
                return false;
            }
            DhGeometrie.DhGeOppervlak w2 = ConstructionGeometry.GetWorldSurface(parents.Last());
            if (w2 == null)
            {
                return false;
            }
            // A non-flat base surface makes the cast return null.
            DhGeometrie.DhGeBasisVlakPlat b1 = w1.BasisVlak as DhGeometrie.DhGeBasisVlakPlat;
            DhGeometrie.DhGeBasisVlakPlat b2 = w2.BasisVlak as DhGeometrie.DhGeBasisVlakPlat;
            if (b1 == null || b2 == null)
            {
                return false;
            }

            hoek = b1.Normaal.Hoek(b2.Normaal);
            return true;
        }
    }   
}
