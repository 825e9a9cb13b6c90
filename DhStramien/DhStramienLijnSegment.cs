/*
 * Describes a straight stramien segment between two stramien locations. It saves itself as a
 * versioned XML element that wraps the base segment data. It copies itself through the copy
 * constructor and reports both end locations as its defining points. It can resolve itself into a
 * geometric line segment for a given stramien and parameters, and it tests whether a location lies
 * on it along one of three coordinate axes.
 */
using LorsaLin;
using DhGeometrie;
using System.Collections.Generic;
using System.Xml;

namespace DhStramien
{
    public class DhStramienLijnSegment : DhStramienSegment
    {
        private const string mKlasseNaam = "DhStramien.DhStramienLijnSegment";


        public DhStramienLijnSegment()
            : base()
        {   
        }


        public DhStramienLijnSegment(DhStramienLijnSegment Object)
            : base(Object)
        {   
        }

        public DhStramienLijnSegment(DhStramienLokatie Begin, DhStramienLokatie Eind) : base(Begin, Eind)
        {
        }

        /// <summary>
        /// Must mirror XmlWrite: the element's version is checked against 1 before the base data,
        /// stored as its first child, is read.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement eleCrvBase = DhXml.XmlGetElement(Node);
            DhXml.XmlReadVersion(eleCrvBase, 1, mKlasseNaam);
            base.XmlRead(eleCrvBase.FirstChild);
        }

        /// <summary>
        /// The version is written before the base content, which is the order XmlRead expects.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement eleCrvBase = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(eleCrvBase, 1);
            base.XmlWrite(eleCrvBase);
        }

        /// <summary>
        /// Goes through the copy constructor, so the copy carries the same base data.
        /// </summary>
        public override IDhBasisObject Copy()
        {
            return new DhStramienLijnSegment(this);
        }

        /// <summary>
        /// Begin comes before end.
        /// </summary>
        public override List<DhStramienLokatie> GeefBepalendePunten()
        {
            return new List<DhStramienLokatie>() { BeginPunt, EindPunt };
        }

        /// <summary>
        /// Both locations are resolved against the same stramien and parameters.
        /// </summary>
        public override DhGeSegment BerekenSegment(DhStramienObject Stramien, DhStramienParameters Parameters)
        {
            DhGePunt begin = BeginPunt.BerekenLokatie(Stramien, Parameters);
            DhGePunt eind = EindPunt.BerekenLokatie(Stramien, Parameters);
            // A zero-length result yields null instead of a segment, so callers must handle null.
            if (begin.Equals(eind)) return null;
            return new DhGeLijnSegment(begin, eind);
        }

        public override string ToString()
        {
            return string.Format("{0} -> {1}", BeginPunt, EindPunt);
        }

        /// <summary>
        /// Compares the stored points exactly, with no tolerance, and endpoints count as on the
        /// segment. Only directions 0, 1 and 2 are handled, and any other direction result returns
        /// false.
        /// </summary>
        public override bool PuntOp(DhStramienLokatie Lokatie)
        {
            DhStramienPunt eindPunt = EindPunt.Punt;
            DhStramienPunt beginPunt = BeginPunt.Punt;

            int richting = eindPunt.BepaalRichting(beginPunt);
            switch (richting)
            {
                // Direction 0 is treated as a segment along x: y and z must match, then x must
                // fall within the span.
                case 0:
                    if (beginPunt.y != Lokatie.Punt.y || beginPunt.z != Lokatie.Punt.z)
                    {
                        // punt ligt niet op de lijn. 
                        return false;
                    }

                    // punt ligt wellicht op de lijn. controleer segment.

                    if (beginPunt.x <= Lokatie.Punt.x && Lokatie.Punt.x <= eindPunt.x)
                    {

                        return true;
                    }


                    // Covers segments whose end lies below their begin. For begin x=5, end x=2 and
                    // point x=3, the first check fails (5<=3), but this one passes (2<=3<=5).
                    if (eindPunt.x <= Lokatie.Punt.x && Lokatie.Punt.x <= beginPunt.x)
                    {

                        return true;
                    }
                    break;
                // Same test as case 0, with y as the running axis and x and z fixed.
                case 1:
                    if (beginPunt.x != Lokatie.Punt.x || beginPunt.z != Lokatie.Punt.z)
                    {
                        // punt ligt niet op de lijn. 
                        return false;
                    }

                    // punt ligt wellicht op de lijn. controleer segment.

                    if (beginPunt.y <= Lokatie.Punt.y && Lokatie.Punt.y <= eindPunt.y)
                    {

                        return true;
                    }


                    if (eindPunt.y <= Lokatie.Punt.y && Lokatie.Punt.y <= beginPunt.y)
                    {

                        return true;
                    }
                    break;
                // Same test, with z as the running axis and x and y fixed.
                case 2:
                    if (beginPunt.x != Lokatie.Punt.x || beginPunt.y != Lokatie.Punt.y)
                    {
                        // punt ligt niet op de lijn. 
                        return false;
                    }

                    // punt ligt wellicht op de lijn. Controleer segment.

                    if (beginPunt.z <= Lokatie.Punt.z && Lokatie.Punt.z <= eindPunt.z)
                    {

                        return true;
                    }


                    if (eindPunt.z <= Lokatie.Punt.z && Lokatie.Punt.z <= beginPunt.z)
                    {

                        return true;
                    }
                    break;
                default:
                    // punt ligt niet op de lijn
                    return false;
            }

            // Reached when the point is on the line but outside the segment's span.
            return false;

        }
    }
}
