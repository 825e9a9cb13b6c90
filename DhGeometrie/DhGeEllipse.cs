using System;
using System.IO;
using System.Text;
using LorsaLin;
using RDFEngine;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
    /// <summary>
    /// RDFEngine geometrie concept ellips.
    /// </summary>
    [ComVisible(false)]
    public class DhGeEllipse : DhGeRDFEngineConcept
    {
        private double mXRadius;
        private double mYRadius;
        private double mSize;
        private double mStart;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DhGeEllipse()
        {
        }
        /// <summary>
        /// Constructor met kopie.
        /// </summary>
        /// <param name="Object">Te kopieren object.</param>
        public DhGeEllipse(DhGeEllipse Object)
            : base(Object)
        {
            XStraal = Object.XStraal;
            YStraal = Object.YStraal;
            Size = Object.Size;
            Start = Object.Start;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xstraal">Straal van de ellips in x-richting</param>
        /// <param name="ystraal">Straal van de ellips in y-richting</param>
        /// <param name="size">Omtrek van de ellips in radialen</param>
        /// <param name="start">Beginhoek van de ellips in radialen.</param>
        public DhGeEllipse(double xstraal, double ystraal, double size, double start)
        {
            XStraal = xstraal;
            YStraal = ystraal;
            Size = size;
            Start = start;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xstraal">Straal van de ellips in x-richting</param>
        /// <param name="ystraal">Straal van de ellips in y-richting</param>
        /// <param name="size">Omtrek van de ellips in radialen</param>
        /// <param name="start">Beginhoek van de ellips in radialen.</param>
        /// <param name="transformatie">De transformatie van het geometrische object.</param>
        public DhGeEllipse(double xstraal, double ystraal, double size, double start, DhGeTransformatie transformatie)
            : this(xstraal, ystraal, size, start)
        {
            Transformatie = transformatie;
        }

        /// <summary>
        /// Converteer een ellipssegment naar een volledige ellips.
        /// </summary>
        /// <param name="ellipsSegment">Te converteren object.</param>
        public DhGeEllipse(DhGeEllipsSegment ellipsSegment)
        {
            // The segment angles are turned into ellipse parameters, because Start and Size are
            // measured as parameters and not as geometric angles.
            double start = HoekNaarParameter(ellipsSegment.BeginHoek, ellipsSegment.MaxRadius, ellipsSegment.MinRadius);
            double eind = HoekNaarParameter(ellipsSegment.EindHoek, ellipsSegment.MaxRadius, ellipsSegment.MinRadius);

            // The segment's largest radius always becomes the x radius, so the local x-axis lies
            // along the major axis.
            XStraal = ellipsSegment.MaxRadius;
            YStraal = ellipsSegment.MinRadius;

            // A start that is negative only within the angle tolerance is left as it is, so a
            // start of almost zero does not jump to almost 2π.
            if (start < 0 && Math.Abs(start) > DhGeRichting.HoekTolerantie)
            {
                start = 2 * Math.PI + start;
            }

            // The end has no tolerance check, so every negative end is moved into the range 0 to
            // 2π.
            if (eind < 0)
            {
                eind = 2 * Math.PI + eind;
            }

            // When the arc passes the parameter 0, Size wraps around. Example: start 5.5 and end
            // 0.5 give Size 2π + (0.5 − 5.5) ≈ 1.28.
            if (start > eind)
            {
                Size = 2 * Math.PI + (eind - start);
            }
            else
            {
                Size = eind - start;
            }

            Start = start;

            // Only the basis vectors of the segment's plane are kept; the translation is set to
            // the origin.
            DhGePunten s = ellipsSegment.GeefBasisVlak().NaarGlobaal.GeefKolommen();
            Transformatie = new DhGeTransformatie(s[0], s[1], s[2], new DhGePunt()); 
        }

        /// <summary>
        /// De straal van de ellips in x-richting
        /// </summary>
        public double XStraal
        {
            get { return mXRadius; }
            set { mXRadius = value; }
        }

        /// <summary>
        /// De straal van de ellips in y-richting
        /// </summary>
        public double YStraal
        {
            get { return mYRadius; }
            set { mYRadius = value; }
        }

        /// <summary>
        /// Omtrek van de ellips in radialen
        /// </summary>
        public double Size
        {
            get { return mSize; }
            set { mSize = value; }
        }

        /// <summary>
        /// Beginhoek van de ellips in radialen.
        /// </summary>
        public double Start
        {
            get { return mStart; }
            set { mStart = value; }
        }

        /// <summary>
        /// Omschrijving van het geometrische object.
        /// </summary>
        public override string TypeNaam
        {
            get { return "RDF elliptische boog"; }
        }

        /// <summary>
        /// Test object op geometrische gelijkheid met huidige object.
        /// </summary>
        /// <param name="GeometrieObject">Te vergelijken object.</param>
        /// <param name="Verschillen">Verzamelaar voor verschillen.</param>
        /// <returns>Resultaat van evaluatie.</returns>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // Test op type GeometrieObject
            if (!(GeometrieObject is DhGeRDFEngineConcept))
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            // The comparison runs against the GeometrieEqualsConcept of the other object, not
            // against the object itself.
            DhGeRDFEngineConcept GeometrieVergelijkConcept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

            // Test op type van concept
            if (GeometrieVergelijkConcept is DhGeEllipse == false)
                if (!DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
                    return false;
            // If the concept type differs and the difference function lets the comparison
            // continue, this cast yields null and only the rest of the object is compared.
            DhGeEllipse GeconverteerdGeometrieObject = GeometrieVergelijkConcept as DhGeEllipse;
            if (GeconverteerdGeometrieObject == null)
                return base.GeometrieEquals(GeometrieObject, Verschillen);

            // Test op X-radius
            if (Math.Abs(mXRadius - GeconverteerdGeometrieObject.mXRadius) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(new DhResultaat("X-radius", this), Verschillen))
                    return false;

            // Test op Y-radius
            if (Math.Abs(mYRadius - GeconverteerdGeometrieObject.mYRadius) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(new DhResultaat("Y-radius", this), Verschillen))
                    return false;

            // Test op Size
            if (Math.Abs(mSize - GeconverteerdGeometrieObject.mSize) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(new DhResultaat("Size", this), Verschillen))
                    return false;

            // Test op Start
            if (Math.Abs(mStart - GeconverteerdGeometrieObject.mStart) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(new DhResultaat("Start", this), Verschillen))
                    return false;

            // Vergelijk de rest van het object
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Lees object.
        /// </summary>
        /// <param name="Bestand">Te gebruiken BinaryReader.</param>
        public override void Read(BinaryReader Bestand)
        {
            int VersieNummer = Bestand.ReadInt32();
            // Any version other than 1 throws, so the check on the next line is always true once
            // it is reached.
            if (VersieNummer != 1)
                throw new DhException("Versienummer bij lezen van DhGeEllipse onjuist");
            if (VersieNummer >= 1)//Version 1
            {
                XStraal = Bestand.ReadDouble();
                YStraal = Bestand.ReadDouble();
                Size = Bestand.ReadDouble();
                Start = Bestand.ReadDouble();
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// Schrijf object.
        /// </summary>
        /// <param name="Bestand">Te gebruiken BinaryWriter.</param>
        public override void Write(BinaryWriter Bestand)
        {

            // The field order here must match Read: version, x radius, y radius, size, start, then
            // the base data.
            int VersieNummer = 1;//Version number
            Bestand.Write(VersieNummer);
            Bestand.Write(mXRadius);
            Bestand.Write(mYRadius);
            Bestand.Write(mSize);
            Bestand.Write(mStart);
            base.Write(Bestand);
        }

        /// <summary>
        /// Dump object.
        /// </summary>
        public override void Dump()
        {
            Console.WriteLine("Object: " + "DhGeEllipse");
            Console.WriteLine("X-straal: " + mXRadius.ToString());
            Console.WriteLine("Y-straal: " + mYRadius.ToString());
            Console.WriteLine("Size: " + mSize.ToString());
            Console.WriteLine("Start: " + mStart.ToString());
            base.Dump();
        }

        /// <summary>
        /// Maak een kopie van object.
        /// </summary>
        /// <returns>Het object zelf.</returns>
        public override object Copy()
        {
            return new DhGeEllipse(this);
        }

        /// <summary>
        /// Informatie in DhGeSchepBoomViewer.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder resterend = new StringBuilder();
                resterend.Append("Radius (x; y): (");
                resterend.Append(mXRadius);
                resterend.Append("; ");
                resterend.Append(mYRadius);
                resterend.AppendLine();
                resterend.Append("Booglengte in radialen: ");
                resterend.Append(mSize);
                resterend.Append("; Starthoek in radialen: ");
                resterend.Append(mStart);
                resterend.AppendLine();
                resterend.Append(base.BoomViewerInfo);
                return resterend.ToString();
            }
        }

        /// <summary>
        /// Het concept in de RDFEngine te instantieren.
        /// </summary>
        public override void Instantieer()
        {
            Instantieer(0);
        }

        /// <summary>
        /// Het concept in de RDFEngine te instantieren.
        /// </summary>
        /// <param name="ExtraRadius">ExtraRadius door bijvoorbeeld een bruikbaarheidsruimte achter dit object</param>
        public void Instantieer(double ExtraRadius)
        {
            mInstanceId = EngineInstanceFactory.GetEllipse(mModelId);
            // Ond and Bov end up as the smaller and larger radius, whatever the order of the x and
            // y radii.
            double Ond = mXRadius;
            double Bov = mYRadius;
            if (Ond > Bov)
            {
                Ond = mYRadius;
                Bov = mXRadius;
            }
            // ExtraRadius is added only to the larger radius, so the segment count is based on a
            // slightly wider outline.
            int aantal = DhGeEllipsSegment.AantalLijnenBijSplitsen(Bov + ExtraRadius, Ond, mSize, SegmentatieDelen, SegmentatiePrecisie);
            // The engine takes segment parts for a full turn, so the count for the arc is scaled
            // up. Example: 8 lines over Size π/2 gives round(8 · 2π / (π/2)) = 32. A Size of zero
            // is not scaled.
            if (mSize != 0)
                aantal = (int)Math.Round(aantal * 2 * Math.PI / mSize);

            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetSegmentationPartsProperty(mModelId), aantal, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetRadiusIProperty(mModelId), mXRadius, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetRadiusIIProperty(mModelId), mYRadius, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetSizeProperty(mModelId), mSize, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetStartProperty(mModelId), mStart, 1);
            UpdateTransformatieInRDFEngine();
        }

        /// <summary>
        /// Wandel hoek (in radialen) om naar parameter (in radialen) gebruikt
        /// bij het aanroepen van de ellips.
        /// </summary>
        /// <param name="Hoek">De om te wandelen hoek.</param>
        /// <param name="MaxRadius">De X-radius van de ellips.</param>
        /// <param name="MinRadius">De Y-radius van de ellips.</param>
        /// <returns>De parameter voor Size en Start.</returns>
        private double HoekNaarParameter(double Hoek, double MaxRadius, double MinRadius)
        {
            double hoekFactor = 1;
            double yFactor = 1;
            // C# % keeps the sign of the dividend, so a negative angle stays negative; the copy
            // hoek is moved into 0 to 2π only to pick the quadrant.
            Hoek %= 2 * Math.PI;
            double hoek = Hoek;
            if (hoek < 0) hoek += 2 * Math.PI;

            // yFactor is negative in the second and third quadrant and hoekFactor is negative in
            // the third and fourth. Together they put Atan2 in the same quadrant as the angle.
            if (hoek > Math.PI / 2 && hoek <= 3 * Math.PI / 2)
                yFactor = -1;
            if (hoek > Math.PI && hoek <= 2 * Math.PI)
                hoekFactor = -1;
            // The tangent is taken from the reduced angle, which has the same tangent as hoek
            // because the tangent repeats every π.
            double tan = Math.Tan(Hoek);

            // This is the parameter t of the point at the given polar angle: tan(t) =
            // (a/b)·tan(θ). The result lies between −π and π, which is why callers add 2π to
            // negative values.
            return Math.Atan2(hoekFactor * MaxRadius * Math.Abs(tan), yFactor * MinRadius);
        }
    }
}
