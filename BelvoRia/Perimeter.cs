/*
 * Collects flat surfaces as parts, each holding closed loops of straight boundary segments, and
 * writes them out as JSON in which edges shared between parts point at each other. The Add
 * overloads check and filter their input, store a PerimeterDeel per accepted surface and drop the
 * compiled state and the cached JSON. Serialiseer runs Compileer under temporarily changed global
 * point and angle tolerances. Compileer compares each pair of parts whose boxes overlap, splits
 * overlapping collinear segments so the shared pieces match, and links them through Buur. It then
 * numbers the parts and segments, and the JSON refers to neighbours by these numbers; the JSON
 * stays cached until the next Add or Clear.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DhGeometrie;
using DhGeometrieTolk;

namespace BelvoRia
{
    public class Perimeter
    {
        #region Constructors

        public Perimeter()
        {
        }

        #endregion

        #region Non-public constants

        /// <summary>
        /// Maximum passed to SplitsInLijnen when a boundary with arcs is turned into straight lines
        /// in MaakRand.
        /// </summary>
        const int cBoogSegmentAantalMax = 8;
        /// <summary>
        /// Key looked up in a placement's TekstWaardes to find the ID of its perimeter part.
        /// </summary>
        const string cIDBron = "ID";

        #endregion

        #region Public methods

        public void Add(DhGeOppervlak Oppervlak)
        {
            Add(Oppervlak, null);
        }

        /// <summary>
        /// Throws on a null surface or on an ID that fails IsValidID, but quietly ignores surfaces
        /// that are not flat or that fall under the angle limit below. A null ID is allowed, and
        /// the part is then written without an ID.
        /// </summary>
        public void Add(DhGeOppervlak Oppervlak, string PerimeterdeelID)
        {
            if (Oppervlak == null)
            {
                throw new ArgumentNullException("Geen oppervlak aangeleverd.");
            }
            if (PerimeterdeelID != null && !IsValidID(PerimeterdeelID))
            {
                throw new ArgumentException("Geen geldige ID aangeleverd.");
            }
            // Only a DhGeBasisVlakPlat has the Normaal and the local/global transforms that
            // PerimeterDeel needs, so any other base surface is skipped without an error.
            if (Oppervlak.BasisVlak is DhGeBasisVlakPlat == false)
            {
                return;
            }
            const double cDefVenstersPerimeterbijdrageBatingshoek = 0.08726646259971647; // 5 graden
            // A surface whose normal gives an absolute HoekZ below the 5 degree limit is dropped
            // without an error.
            if (Math.Abs((Oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal.HoekZ()) < cDefVenstersPerimeterbijdrageBatingshoek)
            {
                return;
            }
            // The part is built from the result of Copy(), not from the caller's object. Every Add
            // clears both the compiled flag and the cached JSON, so the next Serialiseer links and
            // numbers the parts again.
            DhGeOppervlak copyOppervlak = Oppervlak.Copy() as DhGeOppervlak;
            mLijst.Add(new PerimeterDeel(copyOppervlak, PerimeterdeelID));
            mIsGecompileerd = false;
            mSerialisatieCache = null;
        }

        public void Add(DhGePolygoon OppervlakRand)
        {
            Add(OppervlakRand, null);
        }

        /// <summary>
        /// Wraps a bare boundary polygon in a surface on the flat base plane that GeefBasisVlak
        /// returns. A null plane is reported as an invalid polygon.
        /// </summary>
        public void Add(DhGePolygoon OppervlakRand, string PerimeterdeelID)
        {
            if (OppervlakRand == null)
            {
                throw new ArgumentNullException("Geen polygoon aangeleverd.");
            }
            DhGeBasisVlakPlat basisvlak = OppervlakRand.GeefBasisVlak();
            if (basisvlak == null)
            {
                throw new ArgumentException("Geen geldige polygoon aangeleverd.");
            }
            // The polygon is moved into the plane's local coordinates before it is wrapped.
            // PerimeterDeel later maps the boundary back with TransformeerNaarGlobaal.
            OppervlakRand = basisvlak.TransformeerNaarLokaal(OppervlakRand);
            DhGeOppervlak oppervlak = new DhGeOppervlak(basisvlak, OppervlakRand);
            Add(oppervlak, PerimeterdeelID);
        }

        public void Add(DhGe2DVlakvormigePlaatsing Oppervlak)
        {
            if (Oppervlak == null)
            {
                throw new ArgumentNullException("Geen oppervlak aangeleverd.");
            }
            // The ID comes from the placement's text values under the "ID" key. An empty or
            // whitespace value turns into null, so the part gets no ID, while any other value
            // still goes through IsValidID in Add and throws there if it fails.
            string id = Oppervlak.TekstWaardes != null ? Oppervlak.TekstWaardes[cIDBron] : null;
            if (string.IsNullOrWhiteSpace(id))
            {
                id = null;
            }
            Add(Oppervlak.Oppervlak, id);
        }

        /// <summary>
        /// Calls the single-surface Add for each item in turn, so the filtering is the same. If one
        /// item throws, the items before it stay added.
        /// </summary>
        public void AddRange(IEnumerable<DhGeOppervlak> Oppervlakken)
        {
            if (Oppervlakken == null)
            {
                throw new ArgumentNullException("Geen oppervlakken aangeleverd.");
            }
            foreach (DhGeOppervlak oppervlak in Oppervlakken)
            {
                Add(oppervlak);
            }
        }

        public void AddRange(IEnumerable<DhGe2DVlakvormigePlaatsing> Oppervlakken)
        {
            if (Oppervlakken == null)
            {
                throw new ArgumentNullException("Geen oppervlakken aangeleverd.");
            }
            foreach (DhGe2DVlakvormigePlaatsing oppervlak in Oppervlakken)
            {
                Add(oppervlak);
            }
        }

        /// <summary>
        /// Removes every part and drops the compiled state and the cached JSON, so the next
        /// Serialiseer gives a document with an empty "delen" array.
        /// </summary>
        public void Clear()
        {
            mLijst.Clear();
            mIsGecompileerd = false;
            mSerialisatieCache = null;
        }

        #endregion

        #region Non-public methods

        /// <summary>
        /// Serialiseer writes the ID into the JSON as it is, between double quotes. Rejecting ' "
        /// and + keeps a quote from closing the string early. A leading underscore and leading or
        /// trailing spaces are also refused.
        /// </summary>
        bool IsValidID(string ID)
        {
            return
                !string.IsNullOrWhiteSpace(ID) &&
                ID.StartsWith("_") == false &&
                ID.StartsWith(" ") == false &&
                ID.EndsWith(" ") == false &&
                ID.IndexOfAny(new char[] { '\'', '"', '+'}) == -1;
        }

        /// <summary>
        /// Links neighbouring segments of different parts, then numbers everything. Both steps run
        /// once until the next Add or Clear. Segments that already have a Buur are skipped by
        /// BepaalBuren, so a run after further Adds keeps earlier links.
        /// </summary>
        void Compileer()
        {
            if (mIsGecompileerd)
            {
                return;
            }
            // The flag is set before the work starts, so an exception part way through leaves the
            // flag set until the next Add or Clear.
            mIsGecompileerd = true;
            for (int a = 0; a < mLijst.Count; a++)
            {
                PerimeterDeel deelA = mLijst[a];
                for (int b = a + 1; b < mLijst.Count; b++)
                {
                    PerimeterDeel deelB = mLijst[b];
                    // OverlaptRuim is a cheap test on the bounding boxes that filters the pairs.
                    // Only pairs with overlapping boxes go through the segment-by-segment
                    // comparison, which grows with the product of the two segment counts.
                    if (deelA.BoundingBox.OverlaptRuim(deelB.BoundingBox))
                    {
                        // bepaal buren
                        LinkedList<PerimeterSegment> randA = deelA.RandSegmenten[0];
                        LinkedList<PerimeterSegment> randB = deelB.RandSegmenten[0];
                        bool heeftBuren = BepaalBuren(randA, randB);
                        // The hole loops are tried only when the two outer loops share nothing.
                        // The loop stops at the first hole that gives a match, so an outer loop
                        // touching two holes of the same part links to only one of them.
                        if (!heeftBuren && deelB.HeeftGaten)
                        {
                            for (int kB = 1; kB < deelB.RandSegmenten.Count; kB++)
                            {
                                LinkedList<PerimeterSegment> randKlein = deelB.RandSegmenten[kB];
                                if (BepaalBuren(randA, randKlein))
                                {
                                    heeftBuren = true;
                                    break;
                                }
                            }
                        }
                        if (!heeftBuren && deelA.HeeftGaten)
                        {
                            for (int kA = 1; kA < deelA.RandSegmenten.Count; kA++)
                            {
                                LinkedList<PerimeterSegment> randKlein = deelA.RandSegmenten[kA];
                                if (BepaalBuren(randB, randKlein))
                                {
                                    heeftBuren = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Numbering has to come after linking, because splitting replaces segments with new
            // ones whose Volgnummer is -1. A part's number is its index in mLijst. The segments
            // are counted from 0 through all of a part's loops in order, so a part with an outer
            // loop of 4 segments and one hole of 3 numbers them 0–3 and 4–6.
            for (int a = 0; a < mLijst.Count; a++)
            {
                PerimeterDeel deelA = mLijst[a];
                deelA.Volgnummer = a;
                int segmentTeller = 0;
                for (int r = 0; r < deelA.RandSegmenten.Count; r++)
                {
                    LinkedList<PerimeterSegment> rand = deelA.RandSegmenten[r];
                    foreach (PerimeterSegment segment in rand)
                    {
                        segment.Volgnummer = segmentTeller++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached document when one exists. Otherwise it compiles the parts and builds
        /// {"wat":"perimeter","versie":1,"delen":[...]}, with one object per part in mLijst order.
        /// </summary>
        public string Serialiseer()
        {
            if (mSerialisatieCache == null)
            {
                // PuntTolerantie and HoekTolerantie are static and shared. They are changed only
                // around Compileer, which covers the Equals test in BepaalBuur, and the finally
                // block puts them back even when Compileer throws.
                double tolerantieOrigineel = DhGePunt.PuntTolerantie;
                DhGePunt.PuntTolerantie = 0.05;
                double hoekOrigineel = DhGeRichting.HoekTolerantie;
                DhGeRichting.HoekTolerantie = 1e-5;
                try
                {
                    Compileer();
                }
                finally
                {
                    DhGePunt.PuntTolerantie = tolerantieOrigineel;
                    DhGeRichting.HoekTolerantie = hoekOrigineel;
                }
                StringBuilder json = new StringBuilder();
                json.Append("\"delen\":[");
                foreach (PerimeterDeel deel in mLijst)
                {
                    json.Append(Serialiseer(deel));
                    json.Append(',');
                }
                // With no parts, the only character written so far is the opening '[', so the
                // check leaves it in place and the result is "delen":[].
                if (json[json.Length - 1] == ',')
                {
                    json.Remove(json.Length - 1, 1); // haal laatste komma weg
                }
                json.Append(']');
                int versie = 1;
                mSerialisatieCache = $"{{\"wat\":\"perimeter\",\"versie\":{versie},{json.ToString()}}}";
            }
            return mSerialisatieCache;
        }

        /// <summary>
        /// Builds one part object: an optional ID, the bounding box, slope data for non-horizontal
        /// parts, and then the segments of all its loops in order. The segment order is the same
        /// one Compileer used for the Volgnummer values, which the neighbour references rely on.
        /// </summary>
        string Serialiseer(PerimeterDeel Deel)
        {
            StringBuilder json = new StringBuilder();
            json.Append("\"sgmn\":[");
            foreach (LinkedList<PerimeterSegment> rand in Deel.RandSegmenten)
            {
                foreach (PerimeterSegment segment in rand)
                {
                    json.Append(Serialiseer(segment));
                    json.Append(',');
                }
            }
            // The trailing comma is removed without checking, which assumes the part wrote at
            // least one segment.
            json.Remove(json.Length - 1, 1); // haal laatste komma weg
            json.Append(']');

            string helling = null;
            if (Deel.IsHorizontaal == false)
            {
                // Horizontal parts leave out slope, base point and uphill direction entirely.
                // Helling and the uphill direction get three decimals, and the base point gets one
                // decimal. The invariant culture keeps '.' as the decimal separator whatever the
                // thread culture is.
                helling = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "\"helling\":{0:0.###},\"basis\":[{1:0.#},{2:0.#},{3:0.#}],\"opwaarts\":[{4:0.###},{5:0.###}],", Deel.Helling, Deel.BasisXYZ.x, Deel.BasisXYZ.y, Deel.BasisXYZ.z, Deel.OpwaartsXY.x, Deel.OpwaartsXY.y);
            }
            string id = null;
            if (Deel.ID != null)
            {
                id = "\"ID\":\"" + Deel.ID + "\",";
            }

            // The ID and slope parts either are null or end in a comma, which gives for example
            // {"ID":"A1","bb":[...],"helling":0.5,...,"sgmn":[...]}. This call uses the current
            // culture, but the pieces it joins are already formatted strings.
            return string.Format("{{{0}{1},{2}{3}}}", id, Serialiseer(Deel.BoundingBox), helling, json.ToString());
        }

        /// <summary>
        /// Writes only the x and y of the begin and end points, with one decimal. A linked segment
        /// also gets its neighbour's part number (buurOuder) and the neighbour's segment number
        /// within that part (buur).
        /// </summary>
        string Serialiseer(PerimeterSegment Segment)
        {
            string buren = null;
            if (Segment.Buur != null)
            {
                buren = string.Concat(",\"buurOuder\":", Segment.Buur.Ouder.Volgnummer, ",\"buur\":", Segment.Buur.Volgnummer);
            }
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{{\"ptn\":[{0:0.#},{1:0.#},{2:0.#},{3:0.#}]{4}}}", Segment.Beginpunt.x, Segment.Beginpunt.y, Segment.Eindpunt.x, Segment.Eindpunt.y, buren);
        }

        /// <summary>
        /// Writes the box as XMin, XMax, YMin, YMax, and ZMin, ZMax when AlleenXY is false, which
        /// is the default and the form Serialiseer(Deel) uses.
        /// </summary>
        string Serialiseer(DhGeBoundingBox BoundingBox, bool AlleenXY = false)
        {
            string formaat = AlleenXY ? "\"bb\":[{0:0.#},{1:0.#},{2:0.#},{3:0.#}]" : "\"bb\":[{0:0.#},{1:0.#},{2:0.#},{3:0.#},{4:0.#},{5:0.#}]";
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, formaat, BoundingBox.XMin, BoundingBox.XMax, BoundingBox.YMin, BoundingBox.YMax, BoundingBox.ZMin, BoundingBox.ZMax);
        }

        /// <summary>
        /// Links the unlinked segments of RandA to unlinked, collinear and overlapping segments of
        /// RandB. Both lists can be changed in place, because BepaalBuur replaces split segments
        /// with their pieces. Returns true if at least one link was made.
        /// </summary>
        bool BepaalBuren(LinkedList<PerimeterSegment> RandA, LinkedList<PerimeterSegment> RandB)
        {
            // ongesplitste segmenten eerst
            Stack<LinkedListNode<PerimeterSegment>> segmentenVanRondeA = new Stack<LinkedListNode<PerimeterSegment>>();
            // Pushing from Last back to First means the pops come out in list order, starting with
            // RandA.First.
            for (LinkedListNode<PerimeterSegment> segmentVanRandA = RandA.Last; segmentVanRandA != null; segmentVanRandA = segmentVanRandA.Previous)
            {
                segmentenVanRondeA.Push(segmentVanRandA);
            }
            List<LinkedListNode<PerimeterSegment>> nieuweSegmentenA = null;
            bool heeftBuren = false;
            while (segmentenVanRondeA.Count > 0)
            {
                LinkedListNode<PerimeterSegment> segmentVanRandA = segmentenVanRondeA.Pop();
                // A node that BepaalBuur has already replaced is still on the stack. Its value
                // then already has a Buur or has been swapped out by its pieces.
                if (segmentVanRandA.Value.Buur == null)
                {
                    for (LinkedListNode<PerimeterSegment> segmentVanRandB = RandB.First; segmentVanRandB != null; segmentVanRandB = segmentVanRandB.Next)
                    {
                        if (segmentVanRandB.Value.Buur != null)
                        {
                            continue;
                        }
                        // The first B segment that matches wins. Pieces of A left unlinked after a
                        // split are pushed back, so each of them is tried against RandB again,
                        // which lets one A edge link to several B edges.
                        if (BepaalBuur(segmentVanRandA, segmentVanRandB, out nieuweSegmentenA))
                        {
                            if (nieuweSegmentenA != null)
                            {
                                // volgende ronde met nieuwe segmenten
                                foreach (LinkedListNode<PerimeterSegment> nieuwSegment in nieuweSegmentenA)
                                {
                                    segmentenVanRondeA.Push(nieuwSegment);
                                }
                            }
                            heeftBuren = true;
                            break;
                        }
                    }
                }
            }
            return heeftBuren;
        }

        /// <summary>
        /// Tries to link two segments that lie on the same line and overlap. Where the overlap
        /// covers only part of a segment, that segment is replaced in its list by pieces, and only
        /// the overlapping piece is linked. The unlinked pieces of A are handed back through
        /// NieuweSegmentenA so the caller can try them again. Returns false when the segments are
        /// not collinear or only touch.
        /// </summary>
        bool BepaalBuur(LinkedListNode<PerimeterSegment> SegmentA, LinkedListNode<PerimeterSegment> SegmentB, out List<LinkedListNode<PerimeterSegment>> NieuweSegmentenA)
        {
            NieuweSegmentenA = null;
            DhGePunt beginpuntA = SegmentA.Value.Beginpunt;
            DhGePunt eindpuntA = SegmentA.Value.Eindpunt;
            DhGePunt beginpuntB = SegmentB.Value.Beginpunt;
            DhGePunt eindpuntB = SegmentB.Value.Eindpunt;
            if (IsParallel(beginpuntA, eindpuntA, beginpuntB, eindpuntB) == false)
            {
                return false;
            }

            // bepaal relativiteiten
            DhGeRichting richting = new DhGeRichting(beginpuntA, eindpuntA);
            richting.Normaliseer();
            // This is the projection of B's begin point onto A's line, measured from A's begin
            // point in A's length units. Its foot has to equal beginpuntB within PuntTolerantie,
            // otherwise the segments are parallel but not on the same line.
            DhGeRichting richtingBeginA = new DhGeRichting(beginpuntA, beginpuntB);
            double relatiefBeginA = richting.InProduct(richtingBeginA);
            DhGePunt beginpuntIntersect = beginpuntA + relatiefBeginA * richting;
            if (beginpuntIntersect.Equals(beginpuntB) == false)
            {
                return false;
            }
            DhGeRichting richtingEindB = new DhGeRichting(beginpuntA, eindpuntB);
            double relatiefEindB = richting.InProduct(richtingEindB);
            // After the swap, relatiefBeginA ≤ relatiefEindB is B's extent along A. keerOmA stays
            // true only when B runs the same way as A. Outer loops are made anticlockwise and
            // holes clockwise in MaakRand, so edges shared by adjacent parts usually run opposite
            // ways, which gives false.
            bool keerOmA = true;
            if (relatiefBeginA > relatiefEindB)
            {
                double tussenruimte = relatiefBeginA;
                relatiefBeginA = relatiefEindB;
                relatiefEindB = tussenruimte;
                keerOmA = false;
            }
            // A covers 0 up to its length along its own axis. The overlap is [max(0, B start),
            // min(A length, B end)]. When the two only touch end to end, maxB == minA and no link
            // is made.
            double bApunt = 0;
            double bBpunt = DhGePunt.Afstand(beginpuntA, eindpuntA);
            double minA = Math.Max(bApunt, relatiefBeginA);
            double maxB = Math.Min(bBpunt, relatiefEindB);
            if (maxB <= minA)
            {
                return false;
            }

            // er lijken twee segmenten aan elkaar buren te zijn
            // vul de info van de twee segmenten aan, en splits eventueel
            double hoekTolerantie = .001;
            // These flags test, with a limit of 0.001 in length units, whether B's near end meets
            // A's start and whether B's far end meets A's end. Both true means the two segments
            // cover the same span.
            bool segmentenZijnGelijk = Math.Abs(bApunt - relatiefBeginA) < hoekTolerantie;
            bool punten2zijnGelijk = Math.Abs(bBpunt - relatiefEindB) < hoekTolerantie;
            if (segmentenZijnGelijk && punten2zijnGelijk)
            {
                SegmentA.Value.Buur = SegmentB.Value;
                SegmentB.Value.Buur = SegmentA.Value;
            }
            else if (segmentenZijnGelijk)
            {
                // B shares A's start. If A is longer, A is cut where B stops. Otherwise B is cut
                // at A's end point, and the B piece that covers A is linked.
                if (bBpunt - bApunt > relatiefEindB - relatiefBeginA)
                {
                    // A is langer => splits A
                    DhGePunt splitsPunt = keerOmA ? eindpuntB : beginpuntB;
                    SegmentA.Value.Splits(splitsPunt, out PerimeterSegment staart, out PerimeterSegment kop);
                    NieuweSegmentenA = new List<LinkedListNode<PerimeterSegment>>
                    {
                        SegmentA.List.AddAfter(SegmentA, kop),
                    };
                    // Each AddAfter inserts right after the original node, so kop goes in first
                    // and staart after it. The list then reads staart, kop in geometric order once
                    // the original is removed.
                    SegmentA.List.AddAfter(SegmentA, staart);
                    SegmentA.List.Remove(SegmentA);
                    staart.Buur = SegmentB.Value;
                    SegmentB.Value.Buur = staart;
                }
                else
                {
                    // B is langer of gelijk => splits B
                    SegmentB.Value.Splits(eindpuntA, out PerimeterSegment kop, out PerimeterSegment staart);
                    SegmentB.List.AddAfter(SegmentB, staart);
                    SegmentB.List.AddAfter(SegmentB, kop);
                    SegmentB.List.Remove(SegmentB);
                    // With B in the same direction, its piece from its begin to A's end overlaps
                    // A. In the opposite direction it is the piece after the cut.
                    PerimeterSegment buren = keerOmA ? kop : staart;
                    SegmentA.Value.Buur = buren;
                    buren.Buur = SegmentA.Value;
                }
            }
            else if (punten2zijnGelijk)
            {
                // B shares A's end. When A is longer, the piece from the cut to A's end is the one
                // linked. Despite the local names, the first out argument of Splits is the piece
                // that starts at A's begin point.
                if (bBpunt - bApunt > relatiefEindB - relatiefBeginA)
                {
                    // A is langer => splits A
                    DhGePunt splitsPunt = keerOmA ? beginpuntB : eindpuntB;
                    Perimeter.PerimeterSegment kop;
                    Perimeter.PerimeterSegment staart;
                    SegmentA.Value.Splits(splitsPunt, out kop, out staart);
                    NieuweSegmentenA = new List<LinkedListNode<PerimeterSegment>>();
                    SegmentA.List.AddAfter(SegmentA, staart);
                    NieuweSegmentenA.Add(SegmentA.List.AddAfter(SegmentA, kop));
                    SegmentA.List.Remove(SegmentA);
                    staart.Buur = SegmentB.Value;
                    SegmentB.Value.Buur = staart;
                }
                else
                {
                    // B is langer of gelijk => splits B
                    PerimeterSegment kop, staart;
                    // A cut B at A's begin point. The insertion order keeps B's pieces in their
                    // original order, and keerOmA picks the piece that lies over A.
                    SegmentB.Value.Splits(beginpuntA, out staart, out kop);
                    SegmentB.List.AddAfter(SegmentB, kop);
                    SegmentB.List.AddAfter(SegmentB, staart);
                    SegmentB.List.Remove(SegmentB);
                    PerimeterSegment buren = keerOmA ? kop : staart;
                    SegmentA.Value.Buur = buren;
                    buren.Buur = SegmentA.Value;
                }
            }
            else if (relatiefEindB < bBpunt)
            {
                // B stops inside A and starts before A's begin (relatiefBeginA < 0). Both segments
                // are cut, the overlapping pieces are linked, and the leading piece of A is
                // returned to be tried again.
                if (relatiefBeginA < bApunt)
                {
                    // B begint eerder en stopt eerder dan A => splits A en B
                    DhGePunt splitsPuntA = keerOmA ? eindpuntB : beginpuntB;
                    Perimeter.PerimeterSegment kop;
                    Perimeter.PerimeterSegment staart;
                    SegmentA.Value.Splits(splitsPuntA, out staart, out kop);
                    NieuweSegmentenA = new List<LinkedListNode<PerimeterSegment>>();
                    NieuweSegmentenA.Add(SegmentA.List.AddAfter(SegmentA, kop));
                    SegmentA.List.AddAfter(SegmentA, staart);
                    SegmentA.List.Remove(SegmentA);

                    PerimeterSegment kopB, staartB;
                    SegmentB.Value.Splits(beginpuntA, out staartB, out kopB);
                    SegmentB.List.AddAfter(SegmentB, kopB);
                    SegmentB.List.AddAfter(SegmentB, staartB);
                    SegmentB.List.Remove(SegmentB);
                    PerimeterSegment buren = keerOmA ? kopB : staartB;
                    staart.Buur = buren;
                    buren.Buur = staart;
                }
                else
                {
                    // B ligt binnen A => splits A in 3
                    DhGePunt splitsPunt1B = keerOmA ? beginpuntB : eindpuntB;
                    DhGePunt splitsPunt2B = keerOmA ? eindpuntB : beginpuntB;
                    // B lies strictly inside A. For example, A from (0,0) to (10,0) and B from
                    // (8,0) to (2,0) give an extent of 2..8 with keerOmA false. The cut points are
                    // then (2,0) and (8,0), A becomes 0–2, 2–8 and 8–10, and only 2–8 is linked to
                    // B.
                    SegmentA.Value.Splits(splitsPunt1B, splitsPunt2B, out Perimeter.PerimeterSegment staart, out Perimeter.PerimeterSegment midden, out Perimeter.PerimeterSegment kop);
                    NieuweSegmentenA = new List<LinkedListNode<PerimeterSegment>>();
                    // Inserting kop, then midden, then staart, each right after the original,
                    // leaves staart, midden, kop in order. Both outer pieces are returned
                    // unlinked.
                    NieuweSegmentenA.Add(SegmentA.List.AddAfter(SegmentA, kop));
                    SegmentA.List.AddAfter(SegmentA, midden);
                    NieuweSegmentenA.Add(SegmentA.List.AddAfter(SegmentA, staart));
                    SegmentA.List.Remove(SegmentA);
                    midden.Buur = SegmentB.Value;
                    SegmentB.Value.Buur = midden;
                }
            }
            else if (relatiefEindB > bBpunt)
            {
                // B reaches beyond A's end and starts after A's begin. Both segments are cut at
                // the ends of the overlap, and the overlapping pieces are linked.
                if (relatiefBeginA > bApunt)
                {
                    // A begint eerder en stopt eerder dan B => splits A en B
                    DhGePunt splitsPuntA = keerOmA ? beginpuntB : eindpuntB;
                    PerimeterSegment kop, staart;
                    SegmentA.Value.Splits(splitsPuntA, out kop, out staart);
                    NieuweSegmentenA = new List<LinkedListNode<PerimeterSegment>>();
                    SegmentA.List.AddAfter(SegmentA, staart);
                    NieuweSegmentenA.Add(SegmentA.List.AddAfter(SegmentA, kop));
                    SegmentA.List.Remove(SegmentA);

                    PerimeterSegment staartB, kopB;
                    SegmentB.Value.Splits(eindpuntA, out kopB, out staartB);
                    SegmentB.List.AddAfter(SegmentB, staartB);
                    SegmentB.List.AddAfter(SegmentB, kopB);
                    SegmentB.List.Remove(SegmentB);
                    PerimeterSegment buren = keerOmA ? kopB : staartB;
                    staart.Buur = buren;
                    buren.Buur = staart;
                }
                else
                {
                    // A ligt binnen B => splits B in 3
                    DhGePunt splitsPunt1B = keerOmA ? beginpuntA : eindpuntA;
                    DhGePunt splitsPunt2B = keerOmA ? eindpuntA : beginpuntA;
                    // A lies strictly inside B, so B is cut into three. Only the middle piece,
                    // which matches A, is linked, and no new A pieces come about.
                    SegmentB.Value.Splits(splitsPunt1B, splitsPunt2B, out PerimeterSegment kop, out PerimeterSegment midden, out PerimeterSegment staart);
                    SegmentB.List.AddAfter(SegmentB, staart);
                    SegmentB.List.AddAfter(SegmentB, midden);
                    SegmentB.List.AddAfter(SegmentB, kop);
                    SegmentB.List.Remove(SegmentB);
                    SegmentA.Value.Buur = midden;
                    midden.Buur = SegmentA.Value;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the summed absolute cross product components, compared with a fixed limit of 0.001, as
        /// its parallel test. Because the vectors are not normalised, this limit depends on the
        /// segment lengths.
        /// </summary>
        bool IsParallel(DhGePunt BeginpuntA, DhGePunt EindpuntA, DhGePunt BeginpuntB, DhGePunt EindpuntB)
        {
            double vxA = EindpuntA.x - BeginpuntA.x;
            double vyA = EindpuntA.y - BeginpuntA.y;
            double vzA = EindpuntA.z - BeginpuntA.z;
            double vxB = EindpuntB.x - BeginpuntB.x;
            double vyB = EindpuntB.y - BeginpuntB.y;
            double vzB = EindpuntB.z - BeginpuntB.z;
            double determinant = 0.0;
            // The components of the cross product of the two raw direction vectors, taken as
            // absolute values and added. The sum is zero only for parallel or antiparallel
            // vectors, so opposite directions also count as parallel.
            determinant += Math.Abs(vyA * vzB - vzA * vyB);
            determinant += Math.Abs(vzA * vxB - vxA * vzB);
            determinant += Math.Abs(vxA * vyB - vyA * vxB);
            determinant = Math.Abs(determinant);
            double tolerantie = .001;
            return determinant < tolerantie;
        }

        #endregion

        #region Non-public data

        /// <summary>
        /// The order of the parts here sets their Volgnummer and their order in the JSON.
        /// </summary>
        readonly List<PerimeterDeel> mLijst = new List<PerimeterDeel>();
        /// <summary>
        /// Cleared by Add and Clear. Set by Compileer so the linking runs only once.
        /// </summary>
        bool mIsGecompileerd;
        /// <summary>
        /// Holds the last JSON document. Null means it has to be built again.
        /// </summary>
        string mSerialisatieCache;

        /// <summary>
        /// One flat surface described as closed boundary loops of segments in global coordinates.
        /// Loop 0 is the outer boundary, which runs anticlockwise, and the later loops are holes,
        /// which run clockwise. A non-horizontal part also holds slope data for the JSON.
        /// </summary>
        class PerimeterDeel
        {
            #region Constructors

            public PerimeterDeel(DhGeOppervlak Oppervlak)
            {
                DhGeBasisVlakPlat basisvlak = Oppervlak.BasisVlak as DhGeBasisVlakPlat;
                mBoundingBox = Oppervlak.BoundingBox;
                DhGeRichting normaal = new DhGeRichting(basisvlak.Normaal);
                // Flipping the normal so that it does not point down makes the slope and the
                // uphill direction the same whichever way the surface was facing.
                if (normaal.z < 0)
                {
                    normaal = -normaal;
                }
                mIsHorizontaal = normaal.IsParallel(DhGeRichting.ZAs());
                if (mIsHorizontaal == false)
                {
                    mBasisXYZ = basisvlak.Oorsprong;
                    // Taken as cross products, (n × Z) × n lies in the plane at a right angle to
                    // its horizontal lines. With n.z ≥ 0 its z is not negative, so it points up
                    // the slope. Helling is the tangent of its HoekZ.
                    DhGeRichting opwaartsXY = normaal.UitProduct(DhGeRichting.ZAs()).UitProduct(normaal);
                    mHelling = Math.Tan(opwaartsXY.HoekZ());
                    // With z set to zero and the vector normalised, OpwaartsXY is a unit direction
                    // in the XY plane.
                    opwaartsXY.z = 0.0; // naar 2D
                    opwaartsXY.Normaliseer();
                    mOpwaartsXY = opwaartsXY;
                }
                // The outer boundary is added first, so RandSegmenten[0] is the outer loop and
                // HeeftGaten can count on anything past it being a hole.
                DhGePolygoon polygoon = basisvlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant);
                mRandSegmenten.Add(MaakRand(polygoon, false));
                for (int k = 0; k < Oppervlak.Gaten.Count; k++)
                {
                    polygoon = basisvlak.TransformeerNaarGlobaal(Oppervlak.Gaten[k]);
                    mRandSegmenten.Add(MaakRand(polygoon, true));
                }
            }

            public PerimeterDeel(DhGeOppervlak Oppervlak, string ID) : this(Oppervlak)
            {
                mID = ID;
            }

            #endregion

            #region Non-public methode

            /// <summary>
            /// Shoelace sum of (x_i − x_{i+1})(y_i + y_{i+1}) over consecutive points, halved and
            /// using x and y only. For (0,0),(1,0),(1,1),(0,1),(0,0) the terms are 0, 0, 2 and 0,
            /// which gives +1, so a positive result means anticlockwise. The loop does not wrap
            /// around, so the closing edge counts only if the last point repeats the first.
            /// </summary>
            static double GeefPolygoonSignedArea(DhGePolygoon Polygoon)
            {
                // https://en.wikipedia.org/wiki/Shoelace_formula
                if (Polygoon.BevatBoogSegmenten())
                {
                    throw new InvalidOperationException("Polygoon bevat bogen.");
                }
                if (Polygoon.IsGesloten() == false)
                {
                    throw new ArgumentException("Polygoon is niet gesloten.");
                }
                double result = 0.0;
                DhGePunten punten = Polygoon.PolylijnPunten;
                DhGePunt punt = punten[0];
                for (int i = 1; i < punten.Count; i++)
                {
                    DhGePunt punt2 = punten[i];
                    result += (punt.x - punt2.x) * (punt.y + punt2.y);
                    punt = punt2;
                }
                return 0.5 * result;
            }

            static bool IsPolygoonCCW(DhGePolygoon Polygoon)
            {
                double area = GeefPolygoonSignedArea(Polygoon);
                return area > 0.0;
            }

            /// <summary>
            /// Turns arcs into straight pieces, sets the direction of the loop, and creates one
            /// segment for each pair of consecutive points, each owned by this part.
            /// </summary>
            LinkedList<PerimeterSegment> MaakRand(DhGePolygoon Polygoon, bool IsGat)
            {
                if (Polygoon.BevatBoogSegmenten())
                {
                    Polygoon = new DhGePolygoon(Polygoon.SplitsInLijnen(cBoogSegmentAantalMax, 0d));
                }
                // An outer loop that is not anticlockwise is reversed, and a hole that is
                // anticlockwise is reversed, so outer loops end up anticlockwise and holes
                // clockwise.
                if (IsPolygoonCCW(Polygoon) == IsGat)
                {
                    Polygoon.DraaiOm();
                }
                LinkedList<PerimeterSegment> segmenten = new LinkedList<PerimeterSegment>();
                DhGePunt punt = Polygoon.PolylijnPunten[0];
                for (int i = 1; i < Polygoon.PolylijnPunten.Count; i++)
                {
                    DhGePunt punt2 = Polygoon.PolylijnPunten[i];
                    PerimeterSegment segment = new PerimeterSegment(this, punt, punt2);
                    segmenten.AddLast(segment);
                    punt = punt2;
                }
                return segmenten;
            }

            #endregion

            #region Public eigenschappen

            public bool IsHorizontaal
            {
                get
                {
                    return mIsHorizontaal;
                }
            }

            public double Helling
            {
                get
                {
                    return mHelling;
                }
            }

            public DhGePunt BasisXYZ
            {
                get
                {
                    return mBasisXYZ;
                }
            }

            public DhGeRichting OpwaartsXY
            {
                get
                {
                    return mOpwaartsXY;
                }
            }

            public DhGeBoundingBox BoundingBox
            {
                get
                {
                    return mBoundingBox;
                }
            }

            public List<LinkedList<PerimeterSegment>> RandSegmenten
            {
                get
                {
                    return mRandSegmenten;
                }
            }

            /// <summary>
            /// True when there is at least one hole loop after the outer loop.
            /// </summary>
            public bool HeeftGaten
            {
                get
                {
                    return mRandSegmenten.Count > 1;
                }
            }

            public string ID
            {
                get
                {
                    return mID;
                }
            }

            /// <summary>
            /// Position of the part in mLijst, set by Compileer. Other segments refer to it through
            /// buurOuder, and it stays -1 until the first compile.
            /// </summary>
            public int Volgnummer
            {
                get
                {
                    return mVolgnummer;
                }
                set
                {
                    mVolgnummer = value;
                }
            }

            #endregion

            #region Non-public data

            readonly List<LinkedList<PerimeterSegment>> mRandSegmenten = new List<LinkedList<PerimeterSegment>>();
            readonly bool mIsHorizontaal;
            readonly double mHelling;
            readonly DhGePunt mBasisXYZ;
            readonly DhGeRichting mOpwaartsXY;
            readonly DhGeBoundingBox mBoundingBox;
            string mID;
            int mVolgnummer = -1;

            #endregion
        }

        /// <summary>
        /// A straight piece of a part's boundary, running from Beginpunt to Eindpunt, with an
        /// optional link to the matching piece of another part.
        /// </summary>
        class PerimeterSegment
        {
            #region Constructors

            public PerimeterSegment(PerimeterDeel Ouder, DhGePunt BeginPunt, DhGePunt EindPunt)
            {
                mOuder = Ouder;
                mBeginpunt = BeginPunt;
                mEindpunt = EindPunt;
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Leaves this segment as it is and returns two new pieces that share the split point,
            /// Staart from the begin point and Kop up to the end point. Both start unlinked with
            /// Volgnummer -1, and the caller has to put them into the list in place of this one.
            /// </summary>
            public void Splits(DhGePunt Splitspunt, out PerimeterSegment Staart, out PerimeterSegment Kop)
            {
                Staart = new PerimeterSegment(mOuder, mBeginpunt, Splitspunt);
                Kop = new PerimeterSegment(mOuder, Splitspunt, mEindpunt);
            }

            /// <summary>
            /// Cuts the segment into three pieces: begin to Splitspunt1, Splitspunt1 to
            /// Splitspunt2, and Splitspunt2 to the end. The two cut points have to come in the
            /// order they lie along the segment.
            /// </summary>
            public void Splits(DhGePunt Splitspunt1, DhGePunt Splitspunt2, out PerimeterSegment Staart, out PerimeterSegment Midden, out PerimeterSegment Kop)
            {
                Staart = new PerimeterSegment(mOuder, mBeginpunt, Splitspunt1);
                Midden = new PerimeterSegment(mOuder, Splitspunt1, Splitspunt2);
                Kop = new PerimeterSegment(mOuder, Splitspunt2, mEindpunt);
            }

            #endregion

            #region Public eigenschappen

            public PerimeterDeel Ouder
            {
                get
                {
                    return mOuder;
                }
            }

            public DhGePunt Beginpunt
            {
                get
                {
                    return mBeginpunt;
                }
            }

            public DhGePunt Eindpunt
            {
                get
                {
                    return mEindpunt;
                }
            }

            /// <summary>
            /// BepaalBuur always sets this in pairs, so a linked segment's Buur points back to it.
            /// It is written to the JSON through the neighbour's part number and segment number.
            /// </summary>
            public PerimeterSegment Buur
            {
                get
                {
                    return mBuur;
                }
                set
                {
                    mBuur = value;
                }
            }

            /// <summary>
            /// True once the segment is linked to a segment of another part.
            /// </summary>
            public bool IsDoorlatend
            {
                get
                {
                    return mBuur != null;
                }
            }

            /// <summary>
            /// Index of the segment across all loops of its part, set by Compileer. It is -1 for
            /// pieces created after the last numbering.
            /// </summary>
            public int Volgnummer
            {
                get
                {
                    return mVolgnummer;
                }
                set
                {
                    mVolgnummer = value;
                }
            }

            #endregion

            #region Non-public data

            readonly PerimeterDeel mOuder;
            readonly DhGePunt mBeginpunt;
            readonly DhGePunt mEindpunt;
            PerimeterSegment mBuur;
            int mVolgnummer = -1;

            #endregion
        }

        #endregion
    }
}
