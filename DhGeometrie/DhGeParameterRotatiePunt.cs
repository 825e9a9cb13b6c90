/*
 * A parameter point driven by an angle formula around a normal, with a box whose two corners bound
 * the rotation. All three are handed to the parameter engine in one call. Normal and box are
 * deep-copied, and the binary form is a version number, then the formula, the normal, the box and
 * finally the base data.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Parameterpunt waarvan de plaats via een hoekformule rond Normaal, binnen RotatieBox wordt bepaald.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeParameterRotatiePunt : DhGeParameterPunt, IDhGeometrie.IDhGeParameterRotatiePunt
    {
        private string mFormule = "";
        /// <summary>
        /// The normal starts as the Z axis.
        /// </summary>
        private DhGeRichting mNormaal = DhGeRichting.ZAs();
        /// <summary>
        /// The box starts as a newly constructed box.
        /// </summary>
        private DhGeBoundingBox mRotatieBox = new DhGeBoundingBox();

        public DhGeParameterRotatiePunt() : base() { }
        public DhGeParameterRotatiePunt(DhGePunt Punt) : base(Punt) { }
        public DhGeParameterRotatiePunt(DhGeParameterRotatiePunt Object) : base(Object)
        {
            // The normal and the box are both copied as new objects, so the copy shares neither
            // with the original.
            mFormule = Object.mFormule; mNormaal = new DhGeRichting(Object.mNormaal); mRotatieBox = new DhGeBoundingBox(Object.mRotatieBox);
        }
        public override string TypeNaam { get { return "Parameter rotatiepunt"; } }
        public string Formule { get { return mFormule; } set { mFormule = value; } }
        public DhGeRichting Normaal { get { return mNormaal; } set { mNormaal = value; } }
        public DhGeBoundingBox RotatieBox { get { return mRotatieBox; } set { mRotatieBox = value; } }
        public override object Copy() { return new DhGeParameterRotatiePunt(this); }

        /// <summary>
        /// Transformeert het punt en de normaal; de formule blijft.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            base.Transformeer(Trans);
            Trans.Transformeer(mNormaal);
        }

        public override void Write(BinaryWriter Bestand)
        {
            Bestand.Write(1);
            // The order is formula, normal, box, then base data, and Read follows it exactly.
            Bestand.Write(mFormule); mNormaal.Write(Bestand); mRotatieBox.Write(Bestand);
            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGeParameterRotatiePunt onjuist");
            // Any version other than 1 throws. The normal and box objects are filled in place.
            mFormule = Bestand.ReadString(); mNormaal.Read(Bestand); mRotatieBox.Read(Bestand);
            base.Read(Bestand);
        }

        public override void ZetDefinitie(DhGeParameterMotor Motor, DhResultaat Resultaat)
        {
            // The box is passed as its two corner points, LinksOnderVoor and RechtsBovenAchter. An
            // empty formula skips the engine call and leaves Resultaat as it was.
            if (mFormule != "" && !Motor.InitaliseerParamPuntHoek(Punt, mFormule, mRotatieBox.LinksOnderVoor, mRotatieBox.RechtsBovenAchter, mNormaal))
            {
                // On failure, the point's id, the point itself and the engine's message are
                // written into Resultaat.
                Resultaat.Resultaat = false;
                Resultaat.ObjectId = ObjectId.Id;
                Resultaat.Object = this;
                Resultaat.Melding = Motor.GeefFoutmelding();
            }
        }
    }
}
