/*
 * Adds a formula and a normal direction to a parameter point, and hands both to the parameter
 * engine as a rounding definition for the point. The normal is deep-copied, transformed together
 * with the point, and stored after a version number and ahead of the base data. An empty formula
 * means nothing is passed to the engine.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Parameterpunt waarvan de plaats via een afrondingsformule met draairichting Normaal wordt bepaald.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeParameterAfrondingsPunt : DhGeParameterPunt, IDhGeometrie.IDhGeParameterAfrondingsPunt
    {
        private string mFormule = "";
        /// <summary>
        /// The normal starts as the Z axis.
        /// </summary>
        private DhGeRichting mNormaal = DhGeRichting.ZAs();

        public DhGeParameterAfrondingsPunt() : base() { }
        public DhGeParameterAfrondingsPunt(DhGePunt Punt) : base(Punt) { }
        public DhGeParameterAfrondingsPunt(DhGeParameterAfrondingsPunt Object) : base(Object)
        {
            // A new direction object is made so that copies don't share the normal.
            mFormule = Object.mFormule; mNormaal = new DhGeRichting(Object.mNormaal);
        }
        public override string TypeNaam { get { return "Parameter afrondingspunt"; } }
        public string Formule { get { return mFormule; } set { mFormule = value; } }
        public DhGeRichting Normaal { get { return mNormaal; } set { mNormaal = value; } }
        public override object Copy() { return new DhGeParameterAfrondingsPunt(this); }

        /// <summary>
        /// Transformeert het punt en de normaal; de formule blijft.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            base.Transformeer(Trans);
            // The normal is transformed in place, after the point.
            Trans.Transformeer(mNormaal);
        }

        public override void Write(BinaryWriter Bestand)
        {
            // Version 1 goes first, and Read throws on any other number. The field order (formula,
            // normal, base) must match Read.
            Bestand.Write(1);
            Bestand.Write(mFormule); mNormaal.Write(Bestand);
            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGeParameterAfrondingsPunt onjuist");
            // mNormaal.Read fills the existing direction object.
            mFormule = Bestand.ReadString(); mNormaal.Read(Bestand);
            base.Read(Bestand);
        }

        public override void ZetDefinitie(DhGeParameterMotor Motor, DhResultaat Resultaat)
        {
            // An empty formula skips the engine call and leaves Resultaat as it was. On failure,
            // the point's id, the point itself and the engine's message are written into
            // Resultaat. Resultaat is only set to false here, never back to true.
            if (mFormule != "" && !Motor.InitaliseerParamPuntAfronding(Punt, mFormule, mNormaal))
            {
                Resultaat.Resultaat = false;
                Resultaat.ObjectId = ObjectId.Id;
                Resultaat.Object = this;
                Resultaat.Melding = Motor.GeefFoutmelding();
            }
        }
    }
}
