/*
 * Defines a COM-visible zero-dimensional insertion-point element that adds a type name and a
 * version-prefixed stream format to its base element. Copy, projection and both parameterisation
 * methods start from a copy of this element. Projection and parameterisation then replace only its
 * Punt with a computed position. Write and Read must stay symmetric: an Int32 version is written
 * first, followed by the base data.
 */
using System.Runtime.InteropServices;
using System.IO;
using LorsaLin;
using DhDocument;
using IDhGeometrie;

namespace DhGeometrie
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1D470C62-6AD5-4FAE-B720-CAFBF2B39B96")]
    public class DhGeInvoegPunt : DhGe0DElement, IDhGeInvoegPunt
    {
        public DhGeInvoegPunt() : base()
        {
           // Do not remove this function. It is needed for VsaTc COM coclass registration
        }

        public DhGeInvoegPunt(DhGeInvoegPunt Object) : base(Object) { }
        public DhGeInvoegPunt(DhGePunt Punt): base(Punt) { }
        public DhGeInvoegPunt(DhGeSchaalSet ISchaalSet): base(ISchaalSet) { }
        public DhGeInvoegPunt(DhGePunt Punt, DhGeSchaalSet ISchaalSet): base(Punt, ISchaalSet) { }

        public override string TypeNaam
        {
            get
            {
                return "Invoegpunt";
            }
        }

        /// <summary>
        /// Always reports false, so this element is not marked for placement during model
        /// placement.
        /// </summary>
        public override bool PlaatsenBijModelPlaatsing
        {
            get 
            {
                return false;
            }
        }

        #region "Streammodus"

        public override object Copy()
        {
            return new DhGeInvoegPunt(this);
        }

        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 1;
            Bestand.Write(Versie);
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            // Reads the version that Write stores first; any value other than 1 throws DhException
            // before any base data is read.
            int Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Versienummer bij lezen van DhGeInvoegPunt onjuist");
            }
            if (Versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        #endregion

        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhGeInvoegPunt");
            base.Dump();
        }

        public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
        {
            // Projects a copy so the original keeps its position; the single result is returned as
            // a one-element collection.
            DhGeInvoegPunt Resultaat = new DhGeInvoegPunt(this);
            DhGePunt PP = Vlak.Projecteer(Punt);
            Resultaat.Punt = PP;
            DhGeElementen Elementen = new DhGeElementen {Resultaat};
            return Elementen;
        }

        /// <summary>
        /// Returns a copy whose Punt is recalculated by the given motor, leaving this element
        /// unchanged; the other overload works the same way.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            return new DhGeInvoegPunt(this) { Punt = Motor.RekPunt(Punt) };
        }

        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            return new DhGeInvoegPunt(this) { Punt = Motor.RekPunt(Punt) };
        }
    }
}
