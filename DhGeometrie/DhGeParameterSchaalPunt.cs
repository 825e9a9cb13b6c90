/*
 * Describes a point whose x, y and z can each be tied to a formula with a range for the parameter
 * engine. The formulas and ranges are compared, dumped and written before the base point data.
 * ZetDefinitie hands each non-empty formula to the engine and reports the first failure.
 * Projection onto an axis plane turns the point into a 2D one carrying the two matching formulas,
 * with coordinate and range negated where the axis flips. Parametriseer returns a copy whose point
 * is stretched by the engine.
 */
using System;       // Voor ArgumentException
using System.IO;    // Voor BinaryReader en anders
using System.Text;
using System.Xml;       // Voor XmlTextWriter
using System.Runtime.InteropServices;   // Voor DllImport en andere Interop zut
using System.Collections.Generic;       // For Generic collections
using LorsaLin;      // Basisfunctionaliteit
using DhGeometrie;  // DH 2/3D geometrie (interfaces)

namespace DhGeometrie
{
    /// <summary>
    /// Dit is een schaalpunt in de zin dat het coordinaat van dit punt via schaalgetallen aan het punt wordt gekoppeld.
    /// Met dit punt kan een formule gekoppeld worden via een x en/of y-formule. Met de parametermotor kan dan bepaald worden
    /// of het aan de diverse voorwaarden voldoet.
    /// </summary>
    [Guid("7A347B1B-782C-41DE-9960-8380AA96530C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeParameterSchaalPunt : DhGeParameterPunt, IDhGeometrie.IDhGeParameterSchaalPunt
    {
        /// <summary>
        /// An empty string means that axis has no formula; ZetDefinitie skips it.
        /// </summary>
        private string mXFormule;
        private string mYFormule;
        private string mZFormule;
        /// <summary>
        /// Passed to the engine together with the X formula; it defaults to 0.0 and changes sign
        /// when projection flips the axis.
        /// </summary>
        private double mXBereik;
        private double mYBereik;
        private double mZBereik;
        public DhGeParameterSchaalPunt():base()
        {
            this.mXFormule = "";
            this.mYFormule = "";
            this.mZFormule = "";
            this.mXBereik = 0.0;
            this.mYBereik = 0.0;
            this.mZBereik = 0.0;
        }
        /// <summary>
        /// Copies the three formulas and ranges; base(Object) copies the point data.
        /// </summary>
        public DhGeParameterSchaalPunt(DhGeParameterSchaalPunt Object):base(Object)
        {
            this.mXFormule = string.Copy(Object.mXFormule);
            this.mYFormule = string.Copy(Object.mYFormule);
            this.mZFormule = string.Copy(Object.mZFormule);
            this.mXBereik = Object.mXBereik;
            this.mYBereik = Object.mYBereik;
            this.mZBereik = Object.mZBereik;
        }
        public DhGeParameterSchaalPunt(DhGePunt Punt):base(Punt)
        {
            this.mXFormule = "";
            this.mYFormule = "";
            this.mZFormule = "";
            this.mXBereik = 0.0;
            this.mYBereik = 0.0;
            this.mZBereik = 0.0;
        }
        public DhGeParameterSchaalPunt(DhGeSchaalSet ISchaalSet):base(ISchaalSet)
        {
            this.mXFormule = "";
            this.mYFormule = "";
            this.mZFormule = "";
            this.mXBereik = 0.0;
            this.mYBereik = 0.0;
            this.mZBereik = 0.0;
        }
        public DhGeParameterSchaalPunt(DhGePunt Punt, DhGeSchaalSet ISchaalSet) : base(Punt, ISchaalSet)
        {
            this.mXFormule = "";
            this.mYFormule = "";
            this.mZFormule = "";
            this.mXBereik = 0.0;
            this.mYBereik = 0.0;
            this.mZBereik = 0.0;
        }
        public override string TypeNaam { get { return "Parameter schaalpunt"; } }
        public string XFormule { get { return this.mXFormule; } set { this.mXFormule = value; } }
        public string YFormule { get { return this.mYFormule; } set { this.mYFormule = value; } }
        public string ZFormule { get { return this.mZFormule; } set { this.mZFormule = value; } }
        public double XBereik { get { return this.mXBereik; } set { this.mXBereik = value; } }
        public double YBereik { get { return this.mYBereik; } set { this.mYBereik = value; } }
        public double ZBereik { get { return this.mZBereik; } set { this.mZBereik = value; } }
        public override object Copy() { return new DhGeParameterSchaalPunt(this); }

        /// <summary>
        /// A type mismatch returns at once with the result of DoVerschilGevondenFunctie. Formulas
        /// and then ranges are compared per axis. The comparison stops only when that function
        /// returns false; otherwise the base comparison decides.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeParameterSchaalPunt))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
            }

            DhGeParameterSchaalPunt InObject = GeometrieObject as DhGeParameterSchaalPunt;

            if (this.mXFormule != InObject.mXFormule)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("X-Formule", this), Verschillen))
                {
                    return false;
                }
            }
            if (this.mYFormule != InObject.mYFormule)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Y-Formule", this), Verschillen))
                {
                    return false;
                }
            }
            if (this.mZFormule != InObject.mZFormule)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Z-Formule", this), Verschillen))
                {
                    return false;
                }
            }
            // Ranges are compared exactly with !=, without the point tolerance.
            if (this.mXBereik != InObject.mXBereik)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("X-Bereik", this), Verschillen))
                {
                    return false;
                }
            }
            if (this.mYBereik != InObject.mYBereik)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Y-Bereik", this), Verschillen))
                {
                    return false;
                }
            }
            if (this.mZBereik != InObject.mZBereik)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Z-Bereik", this), Verschillen))
                {
                    return false;
                }
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }
        /// <summary>
        /// Version 1 layout: the int version, three length-prefixed formula strings (x, y, z),
        /// three doubles for the ranges, then the base data. Read mirrors this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            const int VersieNummer = 1;
            Bestand.Write(VersieNummer);

            Bestand.Write(this.mXFormule);
            Bestand.Write(this.mYFormule);
            Bestand.Write(this.mZFormule);
            Bestand.Write(this.mXBereik);
            Bestand.Write(this.mYBereik);
            Bestand.Write(this.mZBereik);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int VersieNummer = Bestand.ReadInt32();

            // Only version 1 is accepted, so the branch below always runs for data that passes
            // this check.
            if (VersieNummer < 1 || VersieNummer > 1)
                throw new DhException("Versienummer bij lezen van DhGeParameterSchaalPunt onjuist");

            if (VersieNummer >= 1)
            {
                this.mXFormule = Bestand.ReadString();
                this.mYFormule = Bestand.ReadString();
                this.mZFormule = Bestand.ReadString();
                this.mXBereik = Bestand.ReadDouble();
                this.mYBereik = Bestand.ReadDouble();
                this.mZBereik = Bestand.ReadDouble();

                base.Read(Bestand);
            }
        }
        public override void Dump()
        {
            Console.Write("Object: ");       Console.WriteLine("DhGeParameterSchaalPunt");
            Console.Write("Formule in X-richting: ");     Console.WriteLine(this.mXFormule);
            Console.Write("Formule in Y-richting: ");     Console.WriteLine(this.mYFormule);
            Console.Write("Formule in Z-richting: ");     Console.WriteLine(this.mZFormule);
            Console.Write("Bereik in X-richting: ");     Console.WriteLine(this.mXBereik);
            Console.Write("Bereik in Y-richting: ");     Console.WriteLine(this.mYBereik);
            Console.Write("Bereik in Z-richting: ");     Console.WriteLine(this.mZBereik);
            base.Dump();
        }

        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder MijnInfo = new StringBuilder();
                MijnInfo.Append("XFormule: ");
                MijnInfo.Append(this.mXFormule);
                MijnInfo.AppendLine();
                MijnInfo.Append("YFormule: ");
                MijnInfo.Append(this.mYFormule);
                MijnInfo.AppendLine();
                MijnInfo.Append("ZFormule: ");
                MijnInfo.Append(this.mZFormule);
                MijnInfo.AppendLine();
                MijnInfo.Append("Bereik (x; y; z): (");
                MijnInfo.Append(this.mXBereik);
                MijnInfo.Append("; ");
                MijnInfo.Append(this.mYBereik);
                MijnInfo.Append("; ");
                MijnInfo.Append(this.mZBereik);
                MijnInfo.Append(")");
                MijnInfo.AppendLine();
                MijnInfo.Append(base.BoomViewerInfo);
                return MijnInfo.ToString();
            }
        }

        /// <summary>
        /// Axes are registered in the order x, y, z. On the first refusal, Resultaat gets false,
        /// this object's id and the engine's error message, and later axes are not registered. When
        /// all succeed, Resultaat is left untouched.
        /// </summary>
        public override void ZetDefinitie(DhGeParameterMotor Motor, DhResultaat Resultaat)
        {
            if (this.mXFormule != "")
            {
                if (!Motor.InitaliseerSchaalPuntX(Punt, this.mXFormule, this.mXBereik))
                {
                    Resultaat.Resultaat=false;
                    Resultaat.ObjectId = ObjectId.Id;
                    Resultaat.Object= this;
                    Resultaat.Melding=Motor.GeefFoutmelding();
                    return;
                }
            }
            if (this.mYFormule != "")
            {
                if (!Motor.InitaliseerSchaalPuntY(Punt, this.mYFormule, this.mYBereik))
                {
                    Resultaat.Resultaat=false;
                    Resultaat.ObjectId = ObjectId.Id;
                    Resultaat.Object= this;
                    Resultaat.Melding = Motor.GeefFoutmelding();
                    return;
                }
            }
            if (this.mZFormule != "")
            {
                if (!Motor.InitaliseerSchaalPuntZ(Punt, this.mZFormule, this.mZBereik))
                {
                    Resultaat.Resultaat=false;
                    Resultaat.ObjectId = ObjectId.Id;
                    Resultaat.Object= this;
                    Resultaat.Melding = Motor.GeefFoutmelding();
                    return;
                }
            }
        }
        /// <summary>
        /// Only the base point data is transformed; formulas and ranges keep their values.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            base.Transformeer(Trans);
        }
        /// <summary>
        /// Only a normal equal to plus or minus one of the three axes gives a result; any other
        /// plane gives an empty list. For example, point (10,20,30) with normal +Y gives 2D point
        /// (-10,30), the X formula with range -XBereik, and the Z formula as the new Y formula.
        /// </summary>
        public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
        {
            DhGeElementen Resultaat = new DhGeElementen();
            if (Vlak.Normaal.Equals(DhGeRichting.XAs()))
            {
                Resultaat.Add(this.Maak2DParameterSchaalPunt(this.Punt.y, this.Punt.z, this.mYFormule, this.mZFormule, this.mYBereik, this.mZBereik));
            }
            else if (Vlak.Normaal.Equals(-DhGeRichting.XAs()))
            {
                Resultaat.Add(this.Maak2DParameterSchaalPunt(-this.Punt.y, this.Punt.z, this.mYFormule, this.mZFormule, -this.mYBereik, this.mZBereik));
            }
            else if (Vlak.Normaal.Equals(DhGeRichting.YAs()))
            {
                Resultaat.Add(this.Maak2DParameterSchaalPunt(-this.Punt.x, this.Punt.z, this.mXFormule, this.mZFormule, -this.mXBereik, this.mZBereik));
            }
            else if (Vlak.Normaal.Equals(-DhGeRichting.YAs()))
            {
                Resultaat.Add(this.Maak2DParameterSchaalPunt(this.Punt.x, this.Punt.z, this.mXFormule, this.mZFormule, this.mXBereik, this.mZBereik));
            }
            else if (Vlak.Normaal.Equals(DhGeRichting.ZAs()))
            {
                Resultaat.Add(this.Maak2DParameterSchaalPunt(this.Punt.x, this.Punt.y, this.mXFormule, this.mYFormule, this.mXBereik, this.mYBereik));
            }
            else if (Vlak.Normaal.Equals(-DhGeRichting.ZAs()))
            {
                Resultaat.Add(this.Maak2DParameterSchaalPunt(-this.Punt.x, this.Punt.y, this.mXFormule, this.mYFormule, -this.mXBereik, this.mYBereik));
            }
            return Resultaat;
        }
        /// <summary>
        /// The 2D point has z 0, its own copy of this point's scale set, no Z formula and a Z range
        /// of 0.
        /// </summary>
        private DhGeParameterSchaalPunt Maak2DParameterSchaalPunt(double PositieX, double PositieY, string FormuleX, string FormuleY, double BereikX, double BereikY)
        {
            return new DhGeParameterSchaalPunt(new DhGePunt(PositieX, PositieY, 0.0), new DhGeSchaalSet(this.SchaalSet)) { XFormule = FormuleX, YFormule = FormuleY, ZFormule = string.Empty, XBereik = BereikX, YBereik = BereikY, ZBereik = 0.0 };
        }
        /// <summary>
        /// The copy keeps every formula and range; only its point is replaced by the engine's
        /// stretched point.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            return new DhGeParameterSchaalPunt(this) { Punt=Motor.RekPunt(Punt) };
        }
    }
}
