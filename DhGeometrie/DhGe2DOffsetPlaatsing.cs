/*
 * Models a placement given by a start offset, an end offset and an edge-suppression flag. The
 * offsets may come in either order; a start greater than the end marks the reverse direction. The
 * set operations with another offset placement (union, difference, intersection) first sort both
 * ranges ascending and compare the sorted bounds. They then return copies of this placement whose
 * offsets are adjusted and written back in this placement's own direction. Transformeer and the
 * parametrisation treat each offset as the y of the point (0, offset, 0). Write stores version 3,
 * and Read also accepts versions 1 and 2.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;

namespace DhGeometrie

{
    // De class DhGe2DOffsetPlaatsing vertegenwoordigt offsetplaatsingen in het plaatje.
    [Guid("2C7E8EED-27D0-4B9B-B1E3-7032E4B70F1B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DOffsetPlaatsing : DhGeModelPlaatsing, IDhGeometrie.IDhGe2DOffsetPlaatsing, IDhGeometrie.IDhGeModelPlaatsing
    {
        //---------------------------------------------------------------------
        // Private data.

        // De begin- en eindoffset.
        private double mVanOffset;
        /// <summary>
        /// The end offset may be smaller than mVanOffset, which the set operations read as the
        /// reverse direction.
        /// </summary>
        private double mTotOffset;
        /// <summary>
        /// New placements start with false, while files older than version 3 read as true.
        /// </summary>
        private bool mOnderdrukRand;

        /// <summary>
        /// Both offsets are zero, so HeeftDikte() is false for a new placement.
        /// </summary>
        public DhGe2DOffsetPlaatsing()
        {
            mVanOffset = 0.0;
            mTotOffset = 0.0;
            mOnderdrukRand = false;
        }

        //---------------------------------------------------------------------
        // Copy constructor.

        public DhGe2DOffsetPlaatsing(DhGe2DOffsetPlaatsing Object)
            : base(Object)
        {
            // All three fields are plain values, so the copy is independent of the source for
            // them.
            mVanOffset = Object.mVanOffset;
            mTotOffset = Object.mTotOffset;
            mOnderdrukRand = Object.mOnderdrukRand;
        }

        //---------------------------------------------------------------------
        // Parameterconstructors.

        public DhGe2DOffsetPlaatsing(string ModelCode, double Offset, Guid StijlId)
            : base(ModelCode)
        {
            // A single offset sets both ends to the same value, giving a range without thickness;
            // the style id goes to the inherited StijlObjectId.
            mVanOffset = Offset;
            mTotOffset = Offset;
            mOnderdrukRand = false;
            StijlObjectId = StijlId;
        }

        public DhGe2DOffsetPlaatsing(string ModelCode, double Van, double Tot, Guid StijlId)
            : base(ModelCode)
        {
            // Van and Tot are stored in the order given; no sorting happens here.
            mVanOffset = Van;
            mTotOffset = Tot;
            mOnderdrukRand = false;
            StijlObjectId = StijlId;
        }

        public DhGe2DOffsetPlaatsing(string ModelCode, double Van, double Tot, Guid StijlId, DhGeSchaalSet ISchaalSet)
            : base(ModelCode, ISchaalSet)
        {
            // As above, with the scale set passed to the base.
            mVanOffset = Van;
            mTotOffset = Tot;
            mOnderdrukRand = false;
            StijlObjectId = StijlId;
        }

        //---------------------------------------------------------------------
        // Vertaal constructor.

        public DhGe2DOffsetPlaatsing(DhGeElement Element, DhGeAfbeeldInfo AfbInfo)
            : base(Element, AfbInfo)
        {
            // Only the base uses Element and AfbInfo; the offsets start at zero.
            mVanOffset = 0.0;
            mTotOffset = 0.0;
            mOnderdrukRand = false;
        }
        //---------------------------------------------------------------------
        // Properties.

        public override string TypeNaam
        {
            get { return "2D Offset plaatsing"; }
        }

        /// <summary>
        /// The setter calls ClearCurrency, as TotOffset does.
        /// </summary>
        public double VanOffset
        {
            get { return mVanOffset; }
            set 
            { 
                mVanOffset = value;
                ClearCurrency();
            }
        }

        public double TotOffset
        {
            get { return mTotOffset; }
            set 
            { 
                mTotOffset = value;
                ClearCurrency();
            }
        }

        public bool OnderdrukRand
        {
            get { return mOnderdrukRand; }
            // Unlike the offset setters, this setter does not call ClearCurrency.
            set {  mOnderdrukRand = value; }
        }
        //---------------------------------------------------------------------
        // Overloads.

        public override DhGePunt Punt
        {
            // The inherited point is taken as local and returned in global coordinates via
            // LokaalStelsel.
            get { return LokaalStelsel.TransformeerNaarGlobaal(base.Punt); }
        }

        // Alleen zonder modelcode kan de afbeeldstijl definitie gebruikt worden.
        public override bool KanAfbeeldstijlDefinitieGebruiken
        {
            get { return Code == ""; }
        }
        //---------------------------------------------------------------------
        // virtual Copy().

        public override object Copy()
        {
            return (new DhGe2DOffsetPlaatsing(this));
        }
        //---------------------------------------------------------------------
        // GeometrieEquals.

        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // Is het object wel van het juiste type.
            if (!(GeometrieObject is DhGe2DOffsetPlaatsing))
                return DoVerschilGevondenFunctie(
                    new DhResultaat("Elementtype", this), Verschillen);

            // Casten.
            DhGe2DOffsetPlaatsing AndereOP = GeometrieObject as DhGe2DOffsetPlaatsing;

            // Offset van.
            if (Math.Abs(mVanOffset - AndereOP.mVanOffset) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(
                    new DhResultaat("Van", this), Verschillen))
                    return false;

            // Offset tot.
            if (Math.Abs(mTotOffset - AndereOP.mTotOffset) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(
                    new DhResultaat("Tot", this), Verschillen))
                    return false;

            // Onderdruk rand.
            if (mOnderdrukRand != AndereOP.mOnderdrukRand)
                if (!DoVerschilGevondenFunctie(
                    new DhResultaat("Onderdruk rand", this), Verschillen))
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
            // 2: Stijl id wordt niet meer apart opgeslagen.
            // 3: Onderdruk rand attribuut van plaatsing is toegevoegd.
            int VersieNummer = 3;
            // The format order is version, start offset, end offset, flag, then base data; Read
            // depends on this order.
            Bestand.Write(VersieNummer);

            // De attributen.
            Bestand.Write(mVanOffset);
            Bestand.Write(mTotOffset);
            Bestand.Write(mOnderdrukRand);

            // De superklasse.
            base.Write(Bestand);
        }
        //---------------------------------------------------------------------
        // Read.

        public override void Read(System.IO.BinaryReader Bestand)
        {
            // Versienummer controleren.
            int VersieNummer = Bestand.ReadInt32();
            // Versions 1 to 3 are accepted; anything else throws before further reading.
            if (VersieNummer < 1 || VersieNummer > 3) 
                throw new DhException("Versienummer bij lezen van DhGe2DOffsetPlaatsing onjuist");

            // De attributen.
            if (VersieNummer >= 1)
            {
                // Both offsets are at the same position in every version.
                mVanOffset = Bestand.ReadDouble();
                mTotOffset = Bestand.ReadDouble();
                // In versie 1 werd de stijl id hier nog opgeslagen.
                if (VersieNummer == 1)
                {
                    // Version 1 stored the style id right after the offsets as 16 raw bytes. They
                    // are read into StijlObjectId here, so the base data that follows is read from
                    // the right position.
                    StijlObjectId = new Guid(Bestand.ReadBytes(16));
                }
            }

            // Bij oudere versies staat OnderdrukRand standaard aan.
            mOnderdrukRand = true;
            // Versions 1 and 2 have no flag in the file and end up with true; version 3 overwrites
            // it with the stored value.
            if (VersieNummer >= 3)
            {
                mOnderdrukRand = Bestand.ReadBoolean();
            }

            // De superklasse.
            if (VersieNummer >= 1)
                base.Read(Bestand);
        }
        //---------------------------------------------------------------------
        // Dump.

        public override void Dump()
        {
            // Console output of both offsets and the flag, then the base dump.
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhGe2DOffsetPlaatsing");

            // Offset van.
            System.Console.Write("Start offset: ");
            System.Console.WriteLine(mVanOffset.ToString());

            // Offset tot.
            System.Console.Write("Eind offset: ");
            System.Console.WriteLine(mTotOffset.ToString());

            // OnderdrukRand.
            System.Console.Write("Onderdruk rand: ");
            System.Console.WriteLine(mOnderdrukRand.ToString());

            // Superklassen.
            base.Dump();
        }
        //---------------------------------------------------------------------
        // BoomViewer properties.

        public override string BoomViewerInfo
        {
            get
            {
                // Start and end offset go on one line and the flag on the next, followed by the
                // base class text.
                StringBuilder Info = new StringBuilder();

                // De offset.
                Info.Append("Van: "); Info.Append(mVanOffset);
                Info.Append(" Tot: "); Info.Append(mTotOffset); Info.AppendLine();

                // Onderdruk Rand.
                Info.Append(" Onderdruk rand: "); Info.Append(mOnderdrukRand); Info.AppendLine();

                // In de superklasse.
                Info.Append(base.BoomViewerInfo);

                return Info.ToString();
            }
        }
        //---------------------------------------------------------------------
        // Transformeer.

        public override void Transformeer(DhGeTransformatie Trans)
        {
            // De offsets als punten.
            DhGePunt PuntVan = new DhGePunt(0, mVanOffset, 0);
            // Each offset is encoded as the y of a point on the y axis. After the transformation
            // only the new y is kept, and any x or z the point gains is discarded.
            DhGePunt PuntTot = new DhGePunt(0, mTotOffset, 0);

            // Transformeer de punten.
            Trans.Transformeer(PuntVan);
            Trans.Transformeer(PuntTot);

            // En neem de nieuwe offsets over.
            mVanOffset = PuntVan.y;
            // Example: a pure shift of 2 along y turns offsets 1 and 3 into 3 and 5.
            mTotOffset = PuntTot.y;

            // ClearCurrency follows because both offsets may have changed.
            ClearCurrency();
        }
        //---------------------------------------------------------------------
        // Parametriseer.

        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            // Works on a copy; the new offsets are assigned through the properties, which also
            // call ClearCurrency on the copy.
            DhGe2DOffsetPlaatsing NieuweOffsetPlaatsing = new DhGe2DOffsetPlaatsing(this);

            // De hoogte informatie van het lokale stelsel wordt apart behandeld.
            DhGeTransformatie TransNaarParTr;
            DhGeTransformatie TransVanParTr;
            // ParametriseerHoogteInfo acts on the copy before its offsets are stretched.
            NieuweOffsetPlaatsing.ParametriseerHoogteInfo(Motor, out TransNaarParTr, out TransVanParTr);

            // En zichzelf.
            DhGePunt VanPunt = new DhGePunt(0, mVanOffset, 0);
            // Motor.RekPunt maps the start point; only its y becomes the new start offset.
            DhGePunt NieuwVanPunt = Motor.RekPunt(VanPunt);

            NieuweOffsetPlaatsing.VanOffset = NieuwVanPunt.y;

            DhGePunt TotPunt = new DhGePunt(0, mTotOffset, 0);
            // The end offset is mapped the same way, independently of the start.
            DhGePunt NieuwTotPunt = Motor.RekPunt(TotPunt);

            NieuweOffsetPlaatsing.TotOffset = NieuwTotPunt.y;

            return NieuweOffsetPlaatsing;
        }

        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            // This motor variant returns an unchanged copy.
            return new DhGe2DOffsetPlaatsing(this);
        }

        //---------------------------------------------------------------------
        // Bepaal verzameling.

        public DhGeElementen BepaalVereniging(DhGe2DOffsetPlaatsing Andere)
        {
            // The result holds one or two copies of this placement, depending on how the two
            // ranges relate.
            DhGeElementen ResultaatElementen = new DhGeElementen();

            // Oplopend ordenen.
            double Van = mVanOffset;
            double Tot = mTotOffset;
            // Records whether this placement runs from high to low, so results are written back in
            // the same direction.
            bool OmgekeerdeRichting = false;
            if (Van > Tot)
            {
                OmgekeerdeRichting = true;
                Van = mTotOffset;
                Tot = mVanOffset;
            }
            // The other range is sorted too, but its direction is not recorded; only this
            // placement's direction shapes adjusted ends.
            double AndereVan = Andere.mVanOffset;
            double AndereTot = Andere.mTotOffset;
            if (AndereVan > AndereTot)
            {
                AndereTot = Andere.mVanOffset;
                AndereVan = Andere.mTotOffset;
            }

            // Ranges that only touch count as overlapping, since the tests use strict less-than.
            // Disjoint ranges give this placement unchanged plus a second result.
            if (Tot < AndereVan || AndereTot < Van)
            {
                // Ze liggen naast elkaar.
                DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                ResultaatElementen.Add(Kopie);
                // The second result is a copy of this placement carrying the other's offsets in
                // the other's own order; all its other attributes come from this placement, not
                // from Andere.
                DhGe2DOffsetPlaatsing AndereKopie = new DhGe2DOffsetPlaatsing(this);
                AndereKopie.mVanOffset = Andere.mVanOffset;
                AndereKopie.mTotOffset = Andere.mTotOffset;
                ResultaatElementen.Add(AndereKopie);
                
            }
            else if (Van <= AndereVan && AndereTot <= Tot) //Andere helemaal in het segment
            {
                // Gelijk resultaat
                DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                // The other range lies inside this one, so the union is this range: 0..10 with
                // 2..5 gives 0..10.
                ResultaatElementen.Add(Kopie);
            }
            else if (AndereVan <= Van && Tot <= AndereTot) //Segment helemaal in de Andere
            {
                // Andere gedeelte
                DhGe2DOffsetPlaatsing AndereKopie = new DhGe2DOffsetPlaatsing(this);
                // This range lies inside the other, so the union takes the other's offsets, in the
                // other's order, on a copy of this placement.
                AndereKopie.mVanOffset = Andere.mVanOffset;
                AndereKopie.mTotOffset = Andere.mTotOffset;
                ResultaatElementen.Add(AndereKopie);
            }
            else if (AndereVan <= Van) // Andere begint eerder
            {
                DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                // Partial overlap where the other starts first: the lower end is extended to
                // AndereVan. Example: 0..10 with -5..5 gives -5..10. A reversed 10..0 becomes
                // 10..-5, because its lower end is stored in mTotOffset.
                if (OmgekeerdeRichting)
                    Kopie.mTotOffset = AndereVan;
                else
                    Kopie.mVanOffset = AndereVan;
                ResultaatElementen.Add(Kopie);
               
            }
            else if (Tot <= AndereTot) // Andere eindigt later
            {
                DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                // Partial overlap where the other ends later: the upper end is extended to
                // AndereTot. Example: 0..10 with 5..15 gives 0..15, and 10..0 gives 15..0.
                if (OmgekeerdeRichting)
                    Kopie.mVanOffset = AndereTot;
                else
                    Kopie.mTotOffset = AndereTot;
                ResultaatElementen.Add(Kopie);

            } else
            {
                // For sorted, overlapping ranges one of the branches above always matches.
                throw new DhException("Fout bij bepaling vereniging van twee offsetplaatsingen");
            }

            return ResultaatElementen;
        }

        //---------------------------------------------------------------------
        // Bepaal verschil.

        public DhGeElementen BepaalVerschil(DhGe2DOffsetPlaatsing Andere)
        {
            // The result is this range minus the other, as zero, one or two copies of this
            // placement.
            DhGeElementen ResultaatElementen = new DhGeElementen();

            // Oplopend ordenen.
            double Van = mVanOffset;
            double Tot = mTotOffset;
            // As in BepaalVereniging, only this placement's direction is recorded and reused for
            // the pieces.
            bool OmgekeerdeRichting = false;
            if (Van > Tot)
            {
                OmgekeerdeRichting = true;
                Van = mTotOffset;
                Tot = mVanOffset;
            }
            double AndereVan = Andere.mVanOffset;
            double AndereTot = Andere.mTotOffset;
            if (AndereVan > AndereTot)
            {
                AndereTot = Andere.mVanOffset;
                AndereVan = Andere.mTotOffset;
            }

            // An other range without thickness removes nothing, and a copy of this placement is
            // kept. The result is empty only when this range is also thin and its end lies within
            // PuntTolerantie of the other's end.
            if (!HeeftDikte(AndereTot, AndereVan))
            {
                if (HeeftDikte(Tot, Van) || HeeftDikte(Tot, AndereTot))
                {
                    DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                    ResultaatElementen.Add(Kopie);
                }
            } else if (Tot < AndereVan || AndereTot < Van)                 
            {
                // Ze liggen naast elkaar.
                DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                // Ranges that do not overlap leave this placement whole. Ends that just touch go
                // to the branch below, which gives the same range back: 0..10 minus 10..12 gives
                // 0..10.
                ResultaatElementen.Add(Kopie);
            }
            else
            {
                // The part below the other range survives when this range starts earlier. Example:
                // 0..10 minus 3..5 gives 0..3 here and 5..10 below; for 10..0 the pieces become
                // 3..0 and 10..5.
                if (Van < AndereVan)
                {
                    // Stuk voor de Andere.
                    DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                    if (OmgekeerdeRichting)
                    {
                        Kopie.mTotOffset = Van;
                        Kopie.mVanOffset = AndereVan;
                    }
                    else
                    {
                        Kopie.mVanOffset = Van;
                        Kopie.mTotOffset = AndereVan;
                    }
                    ResultaatElementen.Add(Kopie);
                }
                
                // The part above the other range survives when this range ends later. If the other
                // covers this range completely, neither branch runs and the result is empty.
                if (Tot > AndereTot)
                {
                    // Stuk na de Andere.
                    DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                    if (OmgekeerdeRichting)
                    {
                        Kopie.mTotOffset = AndereTot;
                        Kopie.mVanOffset = Tot;
                    }
                    else
                    {
                        Kopie.mVanOffset = AndereTot;
                        Kopie.mTotOffset = Tot;
                    }
                    ResultaatElementen.Add(Kopie);
                }

            }
            return ResultaatElementen;
        }

        //---------------------------------------------------------------------
        // Bepaal doorsnede.

        public DhGeElementen BepaalDoorsnede(DhGe2DOffsetPlaatsing Andere)
        {
            // The result is the overlap of both ranges as one copy of this placement, or an empty
            // list when they do not overlap.
            DhGeElementen ResultaatElementen = new DhGeElementen();

            // Oplopend ordenen.
            double Van = mVanOffset;
            double Tot = mTotOffset;
            bool OmgekeerdeRichting = false;
            if (Van > Tot)
            {
                OmgekeerdeRichting = true;
                Van = mTotOffset;
                Tot = mVanOffset;
            }
            double AndereVan = Andere.mVanOffset;
            double AndereTot = Andere.mTotOffset;
            if (AndereVan > AndereTot)
            {
                AndereTot = Andere.mVanOffset;
                AndereVan = Andere.mTotOffset;
            }

            // Touching ranges count as overlapping, since the tests use strict less-than: 0..10
            // and 10..15 give the zero-thickness range 10..10 through the branch where the other
            // begins later.
            if (!(Tot < AndereVan) && !(AndereTot < Van)) // overlappend
            {
                if (Van <= AndereVan && AndereTot <= Tot) //Andere helemaal in het segment
                {
                    // Andere gedeelte
                    DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                    // The other lies inside this range, so the overlap is the other's offsets, in
                    // the other's own order, on a copy of this placement.
                    Kopie.mVanOffset = Andere.mVanOffset;
                    Kopie.mTotOffset = Andere.mTotOffset;
                    ResultaatElementen.Add(Kopie);
                }
                else if (AndereVan <= Van && Tot <= AndereTot) //Segment helemaal in de Andere
                {
                    // Gelijk resultaat
                    DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                    // This range lies inside the other and is returned unchanged.
                    ResultaatElementen.Add(Kopie);
                }
                else if (Van <= AndereVan) // Andere begint later
                {
                    DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                    // Partial overlap where the other starts later: the lower end is raised to
                    // AndereVan. Example: 0..10 with 5..15 gives 5..10, and a reversed 10..0 gives
                    // 10..5.
                    if (OmgekeerdeRichting)
                        Kopie.mTotOffset = AndereVan;
                    else
                        Kopie.mVanOffset = AndereVan;
                    ResultaatElementen.Add(Kopie);
                }
                else if (AndereTot <= Tot) // Andere eindigt eerder
                {
                    DhGe2DOffsetPlaatsing Kopie = new DhGe2DOffsetPlaatsing(this);
                    // Partial overlap where the other ends earlier: the upper end is lowered to
                    // AndereTot. Example: 0..10 with -5..5 gives 0..5, and 10..0 gives 5..0.
                    if (OmgekeerdeRichting)
                        Kopie.mVanOffset = AndereTot;
                    else
                        Kopie.mTotOffset = AndereTot;
                    ResultaatElementen.Add(Kopie);
                }
                else
                {
                    // For sorted, overlapping ranges one of the branches above always matches.
                    throw new DhException("Fout bij bepaling doorsnede van twee offsetplaatsingen");
                }
            }

            return ResultaatElementen;
        }
        //---------------------------------------------------------------------
        // HeeftDikte

        public bool HeeftDikte()
        {
            // Applies the static test to this placement's own offsets; their order does not matter
            // because the difference is taken as an absolute value.
            return HeeftDikte(mVanOffset, mTotOffset);
        }

        public static bool HeeftDikte(double Van, double Tot)
        {
            // True when the two values differ by more than DhGePunt.PuntTolerantie. BepaalVerschil
            // also uses this static form on mixed pairs of bounds, such as this range's end
            // against the other's end.
            return Math.Abs(Van - Tot) > DhGePunt.PuntTolerantie;
        }
    }
}
