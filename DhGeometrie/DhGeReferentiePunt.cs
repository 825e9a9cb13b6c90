/*
 * Defines a reference point element that holds its Punt through the base class, answers false for
 * PlaatsenBijModelPlaatsing, and serializes a version number ahead of the base data. Projection
 * and both parametrisation overloads build a new element from this one and replace only its Punt.
 */
using LorsaLin;

using System;
using System.Runtime.InteropServices;


namespace DhGeometrie
{
    [Guid("D6B52C2A-B703-47BD-8D94-96AAA92497E6")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeReferentiePunt : DhGe0DElement, IDhGeometrie.IDhGeReferentiePunt
    {
        public DhGeReferentiePunt()
            : base()
        {
        }

        public DhGeReferentiePunt(DhGeReferentiePunt Object)
            : base((DhGe0DElement)Object)
        {
        }

        public DhGeReferentiePunt(DhGePunt Punt)
            : base(Punt)
        {
        }

        public DhGeReferentiePunt(DhGeSchaalSet ISchaalSet)
            : base(ISchaalSet)
        {
        }

        public DhGeReferentiePunt(DhGePunt Punt,
                                    DhGeSchaalSet ISchaalSet)
            : base(Punt, ISchaalSet)
        {
        }

        public override string TypeNaam { get => "Referentiepunt"; }

        public override bool PlaatsenBijModelPlaatsing
        {
            get
            {
                return(false);
            }
        }

        public override object Copy()
        {
            return(new DhGeReferentiePunt(this));
        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Version 1 is written before the base fields, and Read consumes them in the same
            // order, so both methods must change together.
            int v = 1;

            Bestand.Write(v);
            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            int v = Bestand.ReadInt32();

            // Only version 1 is accepted; any other value, such as 0 or 2, throws before base.Read
            // consumes any bytes.
            if ((v < 1) || (v > 1))
            {
                throw new DhException("Versienummer bij lezen van DhGeReferentiePunt onjuist");
            }
            else
            {
                if (v >= 1) base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: "); Console.WriteLine("DhGeReferentiePunt");
            base.Dump();
        }

        public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
        {
            DhGeReferentiePunt Referentiepunt = new DhGeReferentiePunt(this);
            // Only the point is projected onto Vlak; the copy keeps the rest of this element's
            // base state.
            DhGePunt           P              = Vlak.Projecteer(Punt);

            Referentiepunt.Punt = P;
            // The single result is wrapped in a collection to fit the DhGeElementen return type.
            return(new DhGeElementen{Referentiepunt});
        }

        public override DhGeElement
                Parametriseer(DhGeParameterMotor Motor)
        {
            // Motor.RekPunt computes the new point, which replaces Punt on the copy.
            return(new DhGeReferentiePunt(this) {Punt = Motor.RekPunt(Punt)});
        }

        public override DhGeElement
                Parametriseer(DhGeObleroParameterMotor Motor)
        {
            return(new DhGeReferentiePunt(this) {Punt = Motor.RekPunt(Punt)});
        }
    }
}
