/*
 * A 2D symbol definition that expands each element into one copy per scale enabled in the
 * element's SchaalSet. Each copy is limited to that one scale and enlarged uniformly by the factor
 * DhGeSchaalSet.GeefSchaal returns for it. Placements created here are DhGe2DSymboolPlaatsing
 * objects with all scales enabled, and Write/Read put a version number ahead of the base data.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    [Guid("E72FC613-2093-4739-8BE5-5C689EFD487D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DSymboolDefinitie : DhGe2DModelDefinitie, IDhGe2DSymboolDefinitie
    {
        public DhGe2DSymboolDefinitie() : base()
        {
        }

        public DhGe2DSymboolDefinitie(DhGe2DSymboolDefinitie Object) : base(Object)
        {
        }

        public DhGe2DSymboolDefinitie(string Code) : base(Code)
        {
        }

        public DhGe2DSymboolDefinitie(DhStringMappings Information, DhGeBasisVlakPlat Snede,
                                      string Code, DhGeLaag Laag, DhGeAfbeeldInfo AfbeeldInfo) : base(Information,
            Snede,
            Code, Laag, AfbeeldInfo)
        {
        }

        public override string TypeNaam => "2D Symbool definitie";

        public override bool Is2DSymboolDefinitie => true;

        public override object Copy() => new DhGe2DSymboolDefinitie(this);

        public override object CopyElementloos()
            =>
                new DhGe2DSymboolDefinitie(Info,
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
                throw new DhException("Versienummer bij lezen van DhGe2DSymboolDefinitie onjuist");
            }

            if (lVersie >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGe2DSymboolDefinitie");
            base.Dump();
        }

        public override bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing) => Plaatsing is DhGe2DSymboolPlaatsing;

        /// <summary>
        /// Example: an element with scales 2 and 5 enabled yields two copies, one restricted to
        /// scale 2 and one to scale 5, each scaled by its own factor. An element with no scales
        /// enabled yields an empty list. The passed element itself is neither changed nor returned.
        /// </summary>
        public override DhGeElementen BewerkVorm(DhGeModelPlaatsing Plaatsing, DhGeElement Element, bool Voor2D)
        {
            DhGeElementen lResult = new DhGeElementen();

            for (int i = 0; i < Element.SchaalSet.Count; i++)
            {
                if (Element.SchaalSet[i])
                {
                    DhGeElement lElement = Element.Copy() as DhGeElement;

                    lElement.SchaalSet = new DhGeSchaalSet(false);
                    lElement.SchaalSet[i] = true;

                    double lSchaal = DhGeSchaalSet.GeefSchaal(i);

                    // Codes longer than 8 characters use one hundredth of the factor.
                    if (Code.Length > 8)
                    {
                        lSchaal /= 100;
                    }

                    DhGeTransformatie lTrans = new DhGeTransformatie();

                    lTrans.Schaal(lSchaal);
                    lElement.Transformeer(lTrans);
                    lResult.Add(lElement);
                }
            }

            return lResult;
        }

        /// <summary>
        /// The X and Y stretches are not used; only a Z stretch beyond the point tolerance becomes
        /// height info.
        /// </summary>
        public override DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking)
        {
            DhGeTransformatie lTrans = new DhGeTransformatie();
            DhGe2DSymboolPlaatsing lResult = new DhGe2DSymboolPlaatsing(Code, lTrans, new DhGeSchaalSet(true));
            if ( Math.Abs(ZRekking) > DhGePunt.PuntTolerantie )
            {
                DhGeHoogteInfo lHoogteInfo = new DhGeHoogteInfo(0, ZRekking);

                lResult.HoogteInfo = lHoogteInfo;
            }
            
            return lResult;
        }

        public override DhGeModelPlaatsing MaakPlaatsing()
        {
            DhGeTransformatie lTrans = new DhGeTransformatie();

            return new DhGe2DSymboolPlaatsing(Code, lTrans, new DhGeSchaalSet(true));
        }
    }
}
