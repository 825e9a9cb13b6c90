/*
 * A 2D model definition whose elements are stretched along X and Y when they are placed, with the
 * stretch derived from a control point kept among the definition's own elements. Most constructors
 * add that control point at (1, 0, 0), and ControlePunt reads and writes it through
 * ZoekControlePunt. BewerkVorm asks the matching DhGe2DSchaalbarePlaatsing for its scale
 * transformation, passing the distance from the control point to ReferentiePunten[0]. It then
 * scales the element by how long the unit X and Y axes become under it. MaakPlaatsing creates
 * those placements, and Write/Read put a version number ahead of the base data.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    [Guid("8A363B6E-FD15-4BBF-BD7C-6FC4BB6F05F8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DSchaalbareDefinitie : DhGe2DModelDefinitie, IDhGe2DSchaalbareDefinitie
    {
        /// <summary>
        /// Seeds the control point that ControlePunt and BewerkVorm depend on.
        /// </summary>
        public DhGe2DSchaalbareDefinitie() : base()
        {
            VoegControlePuntToe(new DhGePunt(1, 0, 0));
        }

        /// <summary>
        /// Unlike the other constructors, this one adds no control point itself.
        /// </summary>
        public DhGe2DSchaalbareDefinitie(DhGe2DSchaalbareDefinitie Object) : base(Object)
        {
        }

        public DhGe2DSchaalbareDefinitie(string Code) : base(Code)
        {
            VoegControlePuntToe(new DhGePunt(1, 0, 0));
        }

        public DhGe2DSchaalbareDefinitie(DhStringMappings Information, DhGeBasisVlakPlat Snede,
                                         string Code, DhGeLaag Laag, DhGeAfbeeldInfo AfbeeldInfo) : base(Information,
            Snede,
            Code, Laag, AfbeeldInfo)
        {
            VoegControlePuntToe(new DhGePunt(1, 0, 0));
        }

        public override string TypeNaam => "2D Schaalbare definitie";

        /// <summary>
        /// Goes through the first DhGeControlePunt element; with none present, ZoekControlePunt
        /// returns null and both accessors fail on it.
        /// </summary>
        public DhGePunt ControlePunt
        {
            get => ZoekControlePunt().Punt;
            set => ZoekControlePunt().Punt = value;
        }

        /// <summary>
        /// The section plane's X and Y axes are always free; the normal is added only when at least
        /// one element has a variable height.
        /// </summary>
        public override DhGeRichtingen GeefVrijheidsRichtingen()
        {
            DhGeRichtingen lResult = new DhGeRichtingen();

            lResult.Add(SnedeVlak.XAs);
            lResult.Add(SnedeVlak.YAs);

            if (GeefElementenMetVariabeleHoogte().Count > 0)
            {
                lResult.Add(SnedeVlak.Normaal);
            }

            return lResult;
        }

        public override object Copy() => new DhGe2DSchaalbareDefinitie(this);

        /// <summary>
        /// The copy built here goes through the constructor that adds a new control point at (1, 0,
        /// 0), so the original control point position is not carried over.
        /// </summary>
        public override object CopyElementloos()
            =>
                new DhGe2DSchaalbareDefinitie(Info,
                    SnedeVlak.Copy() as DhGeBasisVlakPlat, Code, PlaatsLaag,
                    PlaatsAfbeeldInfo);

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Version 1 is written before the base data, and Read expects that same order.
            int lVersie = 1;

            Bestand.Write(lVersie);
            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            int lVersie = Bestand.ReadInt32();

            // Only version 1 is accepted; any other value stops the read before base data is
            // consumed.
            if ((lVersie < 1) || (lVersie > 1))
            {
                throw new DhException("Versienummer bij lezen van DhGe2DSchaalbareDefinitie onjuist");
            }

            if (lVersie >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGe2DSchaalbareDefinitie");
            base.Dump();
        }

        public override bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing) => Plaatsing is DhGe2DSchaalbarePlaatsing;

        /// <summary>
        /// Example: if the control point lies 2 from ReferentiePunten[0] and the placement's scale
        /// transformation maps unit X to length 3 and unit Y to length 1.5, the element is scaled
        /// by 3 in X and 1.5 in Y. Only the axis lengths are used, so rotation in the placement
        /// transformation is not applied here. The passed element is transformed in place and
        /// returned as the single entry.
        /// </summary>
        public override DhGeElementen BewerkVorm(DhGeModelPlaatsing Plaatsing, DhGeElement Element, bool Voor2D)
        {
            DhGeElementen lResult = new DhGeElementen();
            
            // Expects a placement that IsCompatibelMet accepts; the as-cast gives null for any
            // other type.
            DhGe2DSchaalbarePlaatsing lPlaatsing = Plaatsing as DhGe2DSchaalbarePlaatsing;
            double lControleAfstand = ControlePunt.Afstand(ReferentiePunten[0]);
            DhGeTransformatie lSchaalTransformatie = lPlaatsing.GeefSchaalTransformatie(lControleAfstand);
            DhGeRichting lXAs = DhGeRichting.XAs();

            lSchaalTransformatie.Transformeer(lXAs);

            DhGeRichting lYAs = DhGeRichting.YAs();

            lSchaalTransformatie.Transformeer(lYAs);

            DhGeTransformatie lMaatVormingTransformatie = new DhGeTransformatie();

            lMaatVormingTransformatie.SchaalX(lXAs.Lengte());
            lMaatVormingTransformatie.SchaalY(lYAs.Lengte());
            Element.Transformeer(lMaatVormingTransformatie);
            lResult.Add(Element);
            
            return lResult;
        }

        public override DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking)
        {
            // The stretches become the placement's control point, and YSchaal 0 makes the
            // placement scale Y by the same factor as X.
            DhGePunt lRef = new DhGePunt(XRekking, YRekking, 0);
            DhGeTransformatie lTrans = new DhGeTransformatie();
            DhGe2DSchaalbarePlaatsing lResult = new DhGe2DSchaalbarePlaatsing(Code, lTrans, lRef, 0);

            lResult.SchaalSet = new DhGeSchaalSet(true);

            // Height info is only attached when the Z stretch exceeds the point tolerance;
            // otherwise the placement keeps whatever default it has.
            if (Math.Abs(ZRekking) > DhGePunt.PuntTolerantie)
            {
                DhGeHoogteInfo lHoogteInfo = new DhGeHoogteInfo(0, ZRekking);

                lResult.HoogteInfo = lHoogteInfo;
            }

            return lResult;
        }

        public override DhGeModelPlaatsing MaakPlaatsing()
        {
            DhGeTransformatie lTrans = new DhGeTransformatie();
            // Uses the definition's current control point as the placement's control point, with
            // YSchaal 0 so Y follows X.
            DhGe2DSchaalbarePlaatsing lResult = new DhGe2DSchaalbarePlaatsing(Code, lTrans, ControlePunt, 0);

            lResult.SchaalSet = new DhGeSchaalSet(true);

            return lResult;
        }

        /// <summary>
        /// Returns the first control point found in element order, or null when there is none.
        /// </summary>
        private DhGeControlePunt ZoekControlePunt()
        {
            for (int i = 0; i < Count; i++)
            {
                DhGeControlePunt lResult = this[i] as DhGeControlePunt;

                if (lResult != null)
                {
                    return lResult;
                }
            }

            return null;
        }

        private void VoegControlePuntToe(DhGePunt Punt)
        {
            DhGeControlePunt lPunt = new DhGeControlePunt(Punt, new DhGeSchaalSet(true));

            Add(lPunt);
        }
    }
}
