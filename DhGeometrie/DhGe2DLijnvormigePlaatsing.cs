/*
 * Models a placement whose shape is a polyline kept in the coordinates of the inherited local
 * system (LokaalStelsel). Global coordinates are produced only on request by transforming through
 * that system, and assigning a global polyline converts it back to local first. Each setter that
 * changes the polyline or the mirror flag calls ClearCurrency, and so does Transformeer. Write
 * stores a version number, the polyline, the mirror flag and then the base data, and Read consumes
 * them in the same order for versions 1 and 2. The parametrising, surface, line and repetition
 * operations build their results from copies made with the copy constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;

namespace DhGeometrie

{
    // De class DhGe2DLijnvormigePlaatsing vertegenwoordigt een plaatsing van een polylijn
    // in het plaatje.
    [Guid("460311C7-FB9B-4023-8A2E-D10725422027")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DLijnvormigePlaatsing : DhGeModelPlaatsing, IDhGeometrie.IDhGe2DLijnvormigePlaatsing, IDhGeometrie.IDhGeModelPlaatsing
    {
        //---------------------------------------------------------------------
        // Private data.

        // De lijn.
        private DhGePolylijn mPolylijn;

        // Gespiegeld.
        private bool mGespiegeld;

        /// <summary>
        /// Starts with an empty polyline and no mirroring of its own.
        /// </summary>
        public DhGe2DLijnvormigePlaatsing()
        {
            mPolylijn = new DhGePolylijn();
            mGespiegeld = false;
        }

        //---------------------------------------------------------------------
        // Copy constructor.

        public DhGe2DLijnvormigePlaatsing(DhGe2DLijnvormigePlaatsing Object)
            : base(Object)
        {
            // Builds a separate DhGePolylijn from the source's, so the copy does not hold the
            // source's polyline object; the mirror flag is copied by value.
            mPolylijn = new DhGePolylijn(Object.mPolylijn);
            mGespiegeld = Object.mGespiegeld;
        }

        //---------------------------------------------------------------------
        // Parameterconstructors.

        public DhGe2DLijnvormigePlaatsing(string ModelCode, DhGePolylijn Poly)
            : base(ModelCode)
        {
            // Poly is stored as given, not copied: the caller and this placement share the same
            // polyline object, so later changes through either reference affect both.
            mPolylijn = Poly;
            mGespiegeld = false;
        }

        public DhGe2DLijnvormigePlaatsing(string ModelCode, DhGePolylijn Poly, DhGeSchaalSet ISchaalSet)
            : base(ModelCode, ISchaalSet)
        {
            // Same sharing of Poly as in the constructor above; the scale set goes to the base.
            mPolylijn = Poly;
            mGespiegeld = false;
        }

        //---------------------------------------------------------------------
        // Vertaal constructor.

        public DhGe2DLijnvormigePlaatsing(DhGeElement Element, DhGeAfbeeldInfo AfbInfo)
            : base(Element, AfbInfo)
        {
            // Only the base uses Element and AfbInfo; the polyline is left empty here.
            mPolylijn = new DhGePolylijn();
            mGespiegeld = false;
        }

        //---------------------------------------------------------------------
        // Properties.

        public override string TypeNaam
        {
            get { return "2D Lijnvormige plaatsing"; }
        }

        /// <summary>
        /// Polyline in the local coordinates of LokaalStelsel. The setter keeps the assigned object
        /// itself and calls ClearCurrency.
        /// </summary>
        public DhGePolylijn Polylijn
        {
            get 
            { 
                return mPolylijn;
            }

            set 
            { 
                mPolylijn = value;
                ClearCurrency();
            }
        }

        /// <summary>
        /// Global view of the polyline. Reading transforms the local polyline through
        /// LokaalStelsel. Writing transforms the given global polyline into local coordinates
        /// before storing it, so a value set here reads back from Polylijn in local coordinates.
        /// </summary>
        public DhGePolylijn GlobalePolylijn
        {
            get 
            {
                return LokaalStelsel.TransformeerNaarGlobaal (mPolylijn);
            }

            set
            {
                mPolylijn = LokaalStelsel.TransformeerNaarLokaal (value);
                ClearCurrency();
            }
        }

        public override DhGePunt Punt
        {
            // The placement point is the polyline's start point expressed globally; GeefOorsprong
            // returns the same point.
            get { return LokaalStelsel.TransformeerNaarGlobaal(mPolylijn.GeefStartPunt ()); }
        }

        public bool Gespiegeld
        {
            get { return mGespiegeld; }
            set 
            { 
                mGespiegeld = value;
                ClearCurrency();
            }
        }

        //---------------------------------------------------------------------
        // PlaatsingIsGespiegeld.

        public override bool PlaatsingIsGespiegeld
        {
            get
            {
                // Exclusive or: the placement is mirrored when exactly one of the inherited
                // mirroring and this own flag is set, so two mirrorings cancel out (true ^ true
                // gives false).
                return base.PlaatsingIsGespiegeld ^ mGespiegeld;
            }
        }

        //---------------------------------------------------------------------
        // Copy.

        public override object Copy()
        {
            return (new DhGe2DLijnvormigePlaatsing(this));
        }
        //---------------------------------------------------------------------
        // GeometrieEquals.

        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // A different type is reported as an Elementtype difference, and the outcome of
            // DoVerschilGevondenFunctie is returned at once. In the attribute checks below, a
            // false outcome stops the comparison; otherwise checking continues until the base
            // comparison decides.
            if (!(GeometrieObject is DhGe2DLijnvormigePlaatsing))
                return DoVerschilGevondenFunctie(
                    new DhResultaat("Elementtype", this), Verschillen);

            // Cast
            DhGe2DLijnvormigePlaatsing AndereLP = GeometrieObject as DhGe2DLijnvormigePlaatsing;

            // De Polylijn.
            if (!mPolylijn.GeometrieEquals(AndereLP.mPolylijn, Verschillen))
                if (!DoVerschilGevondenFunctie(
                    new DhResultaat("Polylijn", this), Verschillen))
                    return false;

            // Gespiegeld.
            if (mGespiegeld != AndereLP.mGespiegeld)
                if (!DoVerschilGevondenFunctie(
                    new DhResultaat("Gespiegeld", this), Verschillen))
                    return false;

            // Superklassen.
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        //---------------------------------------------------------------------
        // Write.

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Versienummer.
            // 1: Initiele versie.
            // 2: Mirror-attribuut is toegekomen.
            int VersieNummer = 2;
            // The field order is part of the file format: version, polyline, mirror flag, then
            // base data. Read expects exactly this order and accepts only versions 1 and 2.
            Bestand.Write(VersieNummer);

            // De attributen.
            mPolylijn.Write(Bestand);
            Bestand.Write(mGespiegeld);

            // De superklasse.
            base.Write(Bestand);
        }
        //---------------------------------------------------------------------
        // Read.

        public override void Read(System.IO.BinaryReader Bestand)
        {
            // Versienummer controleren.
            int VersieNummer = Bestand.ReadInt32();
            // Only versions 1 and 2 are known; any other value throws before anything else is
            // read.
            if (VersieNummer < 1 || VersieNummer > 2) 
                throw new DhException("Versienummer bij lezen van DhGe2DLijnvormigePlaatsing onjuist");

            // De attributen.
            if (VersieNummer >= 1)
            {
                // After the range check this condition always holds; the polyline is read before
                // the mirror flag, matching Write.
                mPolylijn.Read(Bestand);
            }
            if (VersieNummer >= 2)
            {
                mGespiegeld = Bestand.ReadBoolean();
            }
            else
            {
                // Version 1 files have no mirror flag, so it defaults to false.
                mGespiegeld = false;
            }

            // De superklasse.
            if (VersieNummer >= 1)
                base.Read(Bestand);
        }
        //---------------------------------------------------------------------
        // Dump.

        public override void Dump()
        {
            // Console output of the polyline and the flag, followed by the base class dump.
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhGe2DLijnvormigePlaatsing");

            // De polylijn.
            System.Console.Write("Polylijn: ");
            mPolylijn.Dump();

            // Gespiegeld.
            System.Console.Write("Gespiegeld: ");
            System.Console.WriteLine(mGespiegeld.ToString());

            // Superklassen.
            base.Dump();
        }
        //---------------------------------------------------------------------
        // BoomVIewer properties.

        public override string BoomViewerInfo
        {
            get
            {
                // Builds one line for the polyline and one for the mirror flag, followed by the
                // base class text.
                StringBuilder Info = new StringBuilder();

                // De polylijn.
                Info.Append("Polylijn: "); Info.Append(mPolylijn.BoomViewerInfo); Info.AppendLine();

                // Gespiegeld.
                Info.Append("Gespiegeld: "); Info.Append(mGespiegeld); Info.AppendLine();

                // Uit de superklasse.
                Info.Append(base.BoomViewerInfo);
                
                return Info.ToString();
            }
        }
        //---------------------------------------------------------------------
        // Transformeer.

        public override void Transformeer(DhGeTransformatie Trans)
        {
            // Transformeer het lokale stelsel en bepaal daarbij de schaalfactoren.
            double OpSchaalFactorX = 1.0;
            double OpSchaalFactorY = 1.0;
            // LokaalStelsel.Transformeer takes the transformation and hands back a scale factor
            // per axis through the ref arguments. Starting both at 1.0 means no scaling if they
            // come back unchanged.
            LokaalStelsel.Transformeer (Trans,
                ref OpSchaalFactorX, ref OpSchaalFactorY);

            // Als elk van de assen een andere schaalfactor heeft, dan zullen we de lijn
            // zelf ook schalen. Het is niet mogelijk het lokale stelsel zelf te schalen.
            if (Math.Abs (OpSchaalFactorX - 1.0) > DhGeRichting.HoekTolerantie ||
                Math.Abs (OpSchaalFactorY - 1.0) > DhGeRichting.HoekTolerantie)
            {
                // Schaaltransformatie met de genoemde grootte.
                DhGeTransformatie SchaalTrans = new DhGeTransformatie();
                // The polyline itself is scaled, in local coordinates, only when a factor differs
                // from 1.0 by more than DhGeRichting.HoekTolerantie. For factors 2.0 and 1.0 the
                // test holds, because 1.0 exceeds the tolerance; for 1.0 and 1.0 the scaling is
                // skipped entirely.
                SchaalTrans.SchaalX (OpSchaalFactorX);
                SchaalTrans.SchaalY (OpSchaalFactorY);

                // De lijn schalen - alleen schalen.
                mPolylijn.Transformeer (SchaalTrans);
            }

            // Called whether or not scaling happened, since LokaalStelsel.Transformeer was applied
            // in any case.
            ClearCurrency();
        }
        //---------------------------------------------------------------------
        // Parametriseer.

        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            // Works on a copy. ParametriseerHoogteInfo on that copy returns two transformations:
            // TransNaarParTr is applied before parametrising, and TransVanParTr is applied to the
            // result at the end. The bounding box is taken from the untransformed local polyline
            // and guides LokaalStelsel.Parametriseer below.
            DhGe2DLijnvormigePlaatsing NieuwePlaats = new DhGe2DLijnvormigePlaatsing(this);

            // De hoogte informatie van het lokale stelsel wordt apart behandeld.
            DhGeTransformatie TransNaarParTr;
            DhGeTransformatie TransVanParTr;
            NieuwePlaats.ParametriseerHoogteInfo (Motor, out TransNaarParTr, out TransVanParTr);

            // De bounding box van de lijn.
            DhGeBoundingBox PolyBB = mPolylijn.BoundingBox;

            // Transformeer de lijn naar het genormaliseerde lokale stelsel.
            DhGePolylijn PolyKopie = mPolylijn.Copy() as DhGePolylijn;
            // Combines the local-to-global transform of the current local system with
            // TransNaarParTr and applies it to a copy, so mPolylijn itself is not moved.
            DhGeTransformatie TransNaarLokaal = TransNaarParTr * LokaalStelsel.NaarGlobaal;
            PolyKopie.Transformeer (TransNaarLokaal);

            // Het nieuwe lokale stelsel.
            DhGeBasisVlakPlat NieuweVlak = LokaalStelsel.Parametriseer (Motor, PolyBB) as DhGeBasisVlakPlat;
            // The new local system must be set on NieuwePlaats before the parametrised polyline is
            // expressed in it below.
            NieuwePlaats.LokaalStelsel = NieuweVlak;

            // De nieuwe polylijn.
            DhGePolylijn NieuwePoly = PolyKopie.Parametriseer(Motor);
            bool GeenFouten = NieuwePoly.Opschonen();
            // If cleaning the parametrised polyline reports a problem, the whole parametrisation
            // fails and null is returned instead of a placement.
            if (!GeenFouten) return null;
			
            // The cleaned polyline is expressed in the new local system; TransVanParTr, the
            // counterpart of TransNaarParTr used above, is then applied to it.
            NieuwePlaats.mPolylijn = NieuwePlaats.LokaalStelsel.TransformeerNaarLokaal (NieuwePoly);

            // En transformeer alles naar de nieuwe locatie, waar de hoogte informatie vanaf is gescheiden.
            NieuwePlaats.mPolylijn.Transformeer (TransVanParTr);

            // En we zijn klaar.
            return NieuwePlaats;
        }


        /// <summary>
        /// Variant without separate height handling. The polyline goes to global coordinates, is
        /// parametrised and cleaned there, and is then expressed in the new local system; null
        /// again means cleaning failed.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            // De nieuwe plaatsing.
            DhGe2DLijnvormigePlaatsing NieuwePlaats = new DhGe2DLijnvormigePlaatsing(this);

            // De bounding box van de lijn.
            DhGeBoundingBox PolyBB = mPolylijn.BoundingBox;

            // De polylijn.
            DhGePolylijn PolyKopie = LokaalStelsel.TransformeerNaarGlobaal (mPolylijn);

            // Het nieuwe lokale stelsel.
            DhGeBasisVlakPlat NieuweVlak = LokaalStelsel.Parametriseer(Motor, PolyBB) as DhGeBasisVlakPlat;
            NieuwePlaats.LokaalStelsel = NieuweVlak;

            // De nieuwe polylijn.
            DhGePolylijn NieuwePoly = PolyKopie.Parametriseer(Motor);
            bool GeenFouten = NieuwePoly.Opschonen();
            if (!GeenFouten) return null;
            
            NieuwePlaats.mPolylijn = NieuwePlaats.LokaalStelsel.TransformeerNaarLokaal (NieuwePoly);

            // En we zijn klaar.
            return NieuwePlaats;
        }

        //---------------------------------------------------------------------
        // PlaatsAlsOppervlak.

        public override DhGeElement PlaatsAlsOppervlak(DhGeOppervlak Oppervlak)
        {
            // Alleen als de normaal van het lokale stelsel gelijk is aan die van het oppervlak.
            if (LokaalStelsel.Normaal.Equals(Oppervlak.BasisVlak.GeefNormaal(new DhGePunt())))
            {
                // Reached only when the local normal equals the normal of the surface's basis
                // plane, taken at a default-constructed point. The result is a copy of this
                // placement whose line follows the surface outline.
                DhGe2DLijnvormigePlaatsing Resultaat = new DhGe2DLijnvormigePlaatsing(this);

                // The outline is made global here; the GlobalePolylijn setter then converts it
                // into the copy's local system.
                DhGePolygoon BuitenKant = Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant);
                // The outline polygon is cast to a polyline and wrapped in a new DhGePolylijn
                // before being assigned.
                Resultaat.GlobalePolylijn = new DhGePolylijn((DhGePolylijn)BuitenKant);

                return Resultaat;
            }

            // Normals that differ give no placement.
            return null;
        }
        //---------------------------------------------------------------------
        // PlaatsAlsLijn.

        public override DhGeElement PlaatsAlsLijn(DhGePolylijn Polylijn)
        {
            // The object initializer runs the Polylijn setter, so the copy calls ClearCurrency and
            // shares the given polyline object instead of copying it.
            return new DhGe2DLijnvormigePlaatsing(this) { Polylijn = Polylijn };
        }
        //---------------------------------------------------------------------
        // AfmetingVoorRepetitie.

        // Een lijnvormige plaatsing strekt zich zelf uit over een bepaald gedeelte van het basisvlak.
        public override DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
        {
            // Returns the placement's own polyline object, not a copy. BewerkVormVoorRepetitie
            // copies whatever it receives before moving it, so that path leaves this polyline
            // intact.
            return mPolylijn;
        }
        //---------------------------------------------------------------------
        // BewerkVormVoorRepetitie.

        public override DhGeElementen BewerkVormVoorRepetitie(DhGeObject AfmetingObject,
            DhGeTransformatie Verplaatsing, bool CorrigerenTegenRand,
            DhGeOppervlak Oppervlak, DhGePolygonen BuitenkantPlusGaten)
        {
            // Maak een kopie van de polylijn.
            DhGePolylijn PolyKopie = AfmetingObject.Copy() as DhGePolylijn;

            // Verplaats de kopie.
            PolyKopie.Transformeer (Verplaatsing);

            // Snij hem bij.
            PolyKopie.SnijEnSplits (BuitenkantPlusGaten);

            // Een lijst met de gaten.
            DhGePolygonen Gaten = new DhGePolygonen (BuitenkantPlusGaten.Count - 1);
            // BuitenkantPlusGaten holds the outline at index 0 and the holes after it. The holes
            // are the entries from index 1 on, so a list with only the outline yields an empty
            // hole list.
            Gaten.AddRange (BuitenkantPlusGaten, 1, BuitenkantPlusGaten.Count-1);

            // Het oppervlak waarmee de lijn doorsneden wordt.
            DhGeOppervlak CastOppervlak = new DhGeOppervlak (new DhGeBasisVlakPlat(), BuitenkantPlusGaten[0]);
            // The shifted polyline is intersected with a surface on a default flat basis plane,
            // bounded by the outline and these holes.
            CastOppervlak.Gaten = Gaten;

            // Splits de polylijn op op het oppervlak.
            DhGePolylijnen Doorsn = PolyKopie.GeefDoorsnede (CastOppervlak);

            // Zonder correctie tegen de rand wordt de hele lijn getoond.
            if (CorrigerenTegenRand == false && Doorsn.Count > 0)
            {
                // Lijn helemaal laten zien.
                Doorsn = new DhGePolylijnen();
                // Without edge correction, any non-empty intersection is replaced by the single
                // whole shifted polyline; when nothing lies inside the area, the result stays
                // empty either way.
                Doorsn.Add (PolyKopie);
            }

            // Maak van alle polylijnen een plaatsing.
            DhGeElementen ResultaatElementen = new DhGeElementen(Doorsn.Count);
            // Each piece becomes its own placement: a copy of this one, keeping its other
            // attributes.
            for (int Eindex=0; Eindex<Doorsn.Count; Eindex++)
            {
                DhGe2DLijnvormigePlaatsing Kopie = Copy() as DhGe2DLijnvormigePlaatsing;
                // Assigning through the Polylijn setter calls ClearCurrency on each copy.
                Kopie.Polylijn = Doorsn[Eindex];
                ResultaatElementen.Add(Kopie);
            }

            // Klaar.
            return ResultaatElementen;
        }
        //---------------------------------------------------------------------
        // GeefOorsprong.

        public override DhGePunt GeefOorsprong()
        {
            // Same result as Punt: the polyline start point in global coordinates.
            return LokaalStelsel.TransformeerNaarGlobaal(mPolylijn.GeefStartPunt());
        }

        //---------------------------------------------------------------------
        // KanGeometrischeRelatieHebben.

        public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
        {
            // Looks up the model definition by this placement's Code. A missing entry, or one of
            // another type, makes MDef null and throws.
            DhGe2DLijnvormigeDefinitie MDef = Container.ModelDefinities[Code] as DhGe2DLijnvormigeDefinitie;
            if (MDef == null)
            {
                throw new DhException("Kan definitie van " + Code + " niet vinden");
            }

            // A definition with corner solutions, or one that can be shortened, is always treated
            // as possibly related; only otherwise does the base test decide.
            if (MDef.HeeftHoekoplossingen || MDef.Inkortbaar) return true;

            // Anders gebruik de standaard test.
            return base.KanGeometrischeRelatieHebben(Container);
        }
    }
}
