/*
 * A parameter point whose x, y and z coordinates can each get their own formula and range, passed
 * to the parameter engine one axis at a time. The three formulas and three ranges are copied,
 * written after a version number and before the base data, and read back in the same order. Unset
 * formulas are empty strings, and the ranges start at zero.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Parameterpunt waarvan het coordinaat via een x-, y- en/of z-formule (rechthoekige coordinaten) wordt bepaald.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeParameterRekPunt : DhGeParameterPunt, IDhGeometrie.IDhGeParameterRekPunt
    {
        private string mXFormule = "";
        private string mYFormule = "";
        private string mZFormule = "";
        /// <summary>
        /// Each range belongs to the formula of the same axis and is passed to the engine together
        /// with it.
        /// </summary>
        private double mXBereik;
        private double mYBereik;
        private double mZBereik;

        public DhGeParameterRekPunt() : base() { }
        public DhGeParameterRekPunt(DhGePunt Punt) : base(Punt) { }
        public DhGeParameterRekPunt(DhGePunt Punt, DhGeSchaalSet SchaalSet) : base(Punt, SchaalSet) { }
        public DhGeParameterRekPunt(DhGeParameterRekPunt Object) : base(Object)
        {
            mXFormule = Object.mXFormule; mYFormule = Object.mYFormule; mZFormule = Object.mZFormule;
            mXBereik = Object.mXBereik; mYBereik = Object.mYBereik; mZBereik = Object.mZBereik;
        }
        public override string TypeNaam { get { return "Parameter rekpunt"; } }
        public string XFormule { get { return mXFormule; } set { mXFormule = value; } }
        public string YFormule { get { return mYFormule; } set { mYFormule = value; } }
        public string ZFormule { get { return mZFormule; } set { mZFormule = value; } }
        public double XBereik { get { return mXBereik; } set { mXBereik = value; } }
        public double YBereik { get { return mYBereik; } set { mYBereik = value; } }
        public double ZBereik { get { return mZBereik; } set { mZBereik = value; } }
        public override object Copy() { return new DhGeParameterRekPunt(this); }

        public override void Write(BinaryWriter Bestand)
        {
            // The order is three formulas, then three ranges, then the base data, and Read must
            // follow it exactly.
            Bestand.Write(1);
            Bestand.Write(mXFormule); Bestand.Write(mYFormule); Bestand.Write(mZFormule);
            Bestand.Write(mXBereik); Bestand.Write(mYBereik); Bestand.Write(mZBereik);
            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            // Any version other than 1 throws before any field is read.
            if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGeParameterRekPunt onjuist");
            mXFormule = Bestand.ReadString(); mYFormule = Bestand.ReadString(); mZFormule = Bestand.ReadString();
            mXBereik = Bestand.ReadDouble(); mYBereik = Bestand.ReadDouble(); mZBereik = Bestand.ReadDouble();
            base.Read(Bestand);
        }

        /// <summary>
        /// Geeft elke ingevulde formule (X, Y, Z) aan de motor; de eerste fout vult Resultaat en stopt.
        /// </summary>
        public override void ZetDefinitie(DhGeParameterMotor Motor, DhResultaat Resultaat)
        {
            // The || chain stops at the first failing axis, so later axes are never passed to the
            // engine. For example, with X and Z set and X failing, Z is not initialised at all. An
            // empty formula counts as success and moves on to the next axis.
            if ((mXFormule != "" && !Motor.InitaliseerParamPuntX(Punt, mXFormule, mXBereik)) ||
                (mYFormule != "" && !Motor.InitaliseerParamPuntY(Punt, mYFormule, mYBereik)) ||
                (mZFormule != "" && !Motor.InitaliseerParamPuntZ(Punt, mZFormule, mZBereik)))
            {
                // The failure records which point failed and the engine's message. Resultaat is
                // never reset to true here.
                Resultaat.Resultaat = false;
                Resultaat.ObjectId = ObjectId.Id;
                Resultaat.Object = this;
                Resultaat.Melding = Motor.GeefFoutmelding();
            }
        }
    }
}
