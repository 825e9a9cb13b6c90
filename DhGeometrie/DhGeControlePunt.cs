/*
 * Models a control point: a zero-dimensional geometry element with one point, exposed to COM and
 * kept out of model placement. Projection and both parametrisations work the same way: they copy
 * the element and replace only the copy's point with the transformed one, leaving the original
 * unchanged. Read must mirror Write, which writes an int version of 1 and then the base data.
 */
using System;
using System.IO;
using LorsaLin;
using System.Runtime.InteropServices;

namespace DhGeometrie
{

    [Guid("F9F92C76-CF46-47C2-880F-4F3E492EC423")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeControlePunt : DhGe0DElement, IDhGeometrie.IDhGeControlePunt

    {
        public DhGeControlePunt()
        {
        }

        public DhGeControlePunt(DhGeControlePunt Object) :
            base(Object)
        {
        }

        public DhGeControlePunt(DhGePunt Punt) :
            base(Punt)
        {
        }

        public DhGeControlePunt(DhGeSchaalSet ISchaalSet) :
            base(ISchaalSet)
        {
        }

        public DhGeControlePunt(DhGePunt Punt, DhGeSchaalSet ISchaalSet) :
            base(Punt, ISchaalSet)
        {
        }

        public override string TypeNaam
        {
            get { return "Controlepunt"; }
        }

        public override bool PlaatsenBijModelPlaatsing
        {
            get { return false; }
        }

        public override object Copy()
        {
            return new DhGeControlePunt(this);
        }

        public override void Write(BinaryWriter Bestand)
        {
            // Read accepts only version 1, so changing this value also requires changing Read.
            int volgnummer = 1;

            Bestand.Write(volgnummer);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int versieNummer = Bestand.ReadInt32();

            // Any version other than 1 throws before the base data is read, leaving the stream
            // just past the version int.
            if (versieNummer < 1 ||
                versieNummer > 1)
            {
                throw new DhException("Versienummer bij lezen van DhGeControlePunt " + "onjuist");
            }

            // After the check above this holds whenever execution reaches here.
            if (versieNummer >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeControlePunt");
            base.Dump();
        }

        public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
        {
            // The copy constructor carries over the remaining state, and only Punt is replaced by
            // its projection onto Vlak.
            DhGeControlePunt projControlePunt = new DhGeControlePunt(this);
            DhGePunt projPunt = Vlak.Projecteer(Punt);
            projControlePunt.Punt = projPunt;
            // The result holds exactly one element.
            return new DhGeElementen {projControlePunt};
        }

        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            // The initializer sets Punt after the copy constructor runs, so the copied point is
            // overwritten.
            return new DhGeControlePunt(this)
            {
                Punt = Motor.RekPunt(Punt)
            };
        }

        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            return new DhGeControlePunt(this)
            {
                Punt = Motor.RekPunt(Punt)
            };
        }
    }
}
