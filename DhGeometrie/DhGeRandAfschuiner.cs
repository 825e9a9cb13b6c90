using System;
using LorsaLin;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
    /// <summary>
    /// De randafschuiner (op het oppervlak).
    /// </summary>
    [GuidAttribute("A6A8929E-4EC3-46DE-9C14-705CC6740A73")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeRandAfschuiner : DhGeElement
    {

        #region Private variabelen van DhGeRandAfschuiner
        /// <summary>
        /// De polylijn waartoe het element behoort.
        /// </summary>
        private DhGePolylijn mPolylijn;

        /// <summary>
        /// Slope data for the bevel; it can be converted to a fixed height when a placement is
        /// overwritten.
        /// </summary>
        private DhGeHellingInfo mHellingInfo;

        #endregion // Private variabelen


        #region Constructors

        /// <summary>
        /// De constructor.
        /// </summary>
        public DhGeRandAfschuiner()
        {
            // Both members start as empty objects, so Write, Dump and Copy can rely on them not
            // being null.
            mPolylijn = new DhGePolylijn();
            mHellingInfo = new DhGeHellingInfo();
        }

        /// <summary>
        /// Kopie maken van een DhGeRandAfschuiner.
        /// </summary>
        /// <param name="Object">Het te kopiëren object.</param>
        public DhGeRandAfschuiner(DhGeRandAfschuiner Object) : base(Object)
        {
            // Deep copy: the copy gets its own polyline and slope data, so transforming it leaves
            // the source unchanged.
            mPolylijn = new DhGePolylijn(Object.mPolylijn);
            mHellingInfo = new DhGeHellingInfo(Object.mHellingInfo);
        }

        /// <summary>
        /// De constructor, neemt ook de parameter mee.
        /// </summary>
        /// <param name="Poly">De polylijn waartoe het element behoort.</param>
        public DhGeRandAfschuiner(DhGePolylijn Poly)
        {
            // The passed polyline is kept by reference and not copied; changes made by the caller
            // show up in this element.
            mPolylijn = Poly;
            mHellingInfo = new DhGeHellingInfo();
        }

        /// <summary>
        /// Constructor met parameters uit de afbeeldparameters.
        /// </summary>
        /// <param name="Element">Element waaruit de randafschuiner parameters worden afgeleid.</param>
        /// <param name="AfbInfo">Afbeeldparameters waaruit de randafschuiner informatie wordt afgeleid.</param>
        public DhGeRandAfschuiner(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) : base(Element, AfbInfo)
        {
            mPolylijn = new DhGePolylijn();
            mHellingInfo = new DhGeHellingInfo();   
        }
        #endregion // Constructors


        #region Properties of DhGeRandAfschuiner

        /// <summary>
        /// Element type naam properties.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Rand afschuiner"; }
        }

        /// <summary>
        /// Property voor Polylijn waartoe het element behoort.
        /// </summary>
        public DhGePolylijn Polylijn 
        {
            get
            {
                return mPolylijn;
            }
            set 
            {
                mPolylijn = value;
                // Changing the line invalidates cached derived data such as the bounding box.
                base.ClearCurrency();
            }
        }

        /// <summary>
        /// Property voor helling informatie.
        /// </summary>
        public DhGeHellingInfo HellingInfo
        {
            get { return mHellingInfo; }
            // Unlike Polylijn, setting this does not clear the cached data.
            set { mHellingInfo = value; }
        }

        /// <summary>
        /// Property voor het aanvullen van het territorium object.
        /// </summary>
        public override DhGeBoundingBox BoundingBox
        {
            get
            {
                // The bounding box is taken from the polyline once and cached until ClearCurrency
                // resets it.
                if (base.BoundingBox == null)
                    base.BoundingBox = mPolylijn.BoundingBox;
                return base.BoundingBox;
            }
        }

        #endregion // Properties of DhGeRandAfschuiner


        #region Methods of DhGeRandAfschuiner

        /// <summary>Maakt kopie van het element.</summary>
        /// <returns>Kopie van het element.</returns>
        public override object Copy()
        {
            return new DhGeRandAfschuiner(this);
        }

        /// <summary>
        /// Kijk of het element gelijk is aan het element uit de parameter.
        /// (Structuur boomviewer)
        /// </summary>
        /// <param name="GeometrieObject">Het te vergelijken element.</param>
        /// <param name="Verschillen">De gevonden verschillen.</param>
        /// <returns>True als de twee elementen structureel gelijk zijn.</returns>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // A different element type is reported as a difference; the return value of the
            // reporting function decides whether comparing goes on.
            if (!(GeometrieObject is DhGeRandAfschuiner))
                return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);

            DhGeRandAfschuiner GeoPaneel = GeometrieObject as DhGeRandAfschuiner;

            // A difference stops the comparison only when the reporting function returns false;
            // otherwise all differences are collected.
            if (!mPolylijn.GeometrieEquals(GeoPaneel.mPolylijn, Verschillen))
                if (!DoVerschilGevondenFunctie(new DhResultaat("Polylijn", this), Verschillen))
                    return false;

            if (!mHellingInfo.GeometrieEquals(GeoPaneel.mHellingInfo, Verschillen))
                if (!DoVerschilGevondenFunctie(new DhResultaat("Helling info", this), Verschillen))
                    return false;

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Schrijf een DhGeRandAfschuiner naar een binair bestand.
        /// </summary>
        /// <param name="Bestand">Pointer met bestand van boomviewer</param>
        public override void Write(BinaryWriter Bestand)
        {
            // The version must match Read; when the layout changes, raise this number and keep
            // older numbers readable.
            int VersieNr = 1;

            // The field order here (version, polyline, slope, base) is the order Read expects.
            Bestand.Write(VersieNr);

            mPolylijn.Write(Bestand);
            mHellingInfo.Write(Bestand);

            base.Write(Bestand);
        }

        /// <summary>
        /// Lees een DhGeRandAfschuiner in uit een binair bestand.
        /// </summary>
        /// <param name="Bestand">Pointer met bestand van boomviewer</param>
        public override void Read(BinaryReader Bestand)
        {
            int VersieNr = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number means the stream is not a bevel record
            // written by this code.
            if (VersieNr < 1 || VersieNr > 1)
                throw new DhException("Versienummer bij lezen van DhGeRandAfschuiner onjuist");

            if (VersieNr >= 1)
            {
                // Polyline and slope are read into the existing member objects, so they must not
                // be null.
                mPolylijn.Read(Bestand);
                mHellingInfo.Read(Bestand);
            }

            if (VersieNr >= 1)
                base.Read(Bestand);
        }

        /// <summary>
        /// Vul het element op aan de hand van alle informatie in het element naar scherm output.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeRandAfschuiner");

            Console.Write("Polylijn: ");
            mPolylijn.Dump();

            Console.Write("Helling informatie ");
            mHellingInfo.Dump();

            base.Dump();
        }

        /// <summary>
        /// Alle boomviewerinformatie als 1 grote string
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();

                stringBuilder.Append("Polylijn: ");
                stringBuilder.Append(mPolylijn.BoomViewerInfo);
                stringBuilder.AppendLine();

                stringBuilder.Append("Helling informatie: ");
                stringBuilder.Append(mHellingInfo.BoomViewerInfo);
                stringBuilder.AppendLine();

                stringBuilder.Append(base.BoomViewerInfo);

                return stringBuilder.ToString();
            }
        }
        /// <summary>
        /// Transformeer een element.
        /// </summary>
        /// <param name="Trans">De transformatie.</param>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            mPolylijn.Transformeer(Trans);
            ClearCurrency();
        }

        /// <summary>
        /// Het element parametriseren.
        /// </summary>
        /// <param name="Motor">De parameter motor.</param>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            // Works on a copy; this element is left unchanged.
            DhGeRandAfschuiner Element = new DhGeRandAfschuiner(this);

            DhGeTransformatie T1 = new DhGeTransformatie();
            DhGeTransformatie T2 = new DhGeTransformatie();
            // When there is height data, the line is raised by the reference height before
            // parametrising and lowered by the same amount afterwards, so the parameters act on
            // absolute heights. For example, with a reference height of 300, a point at z 0 is
            // parametrised at z 300 and ends up at z 0 plus whatever shift the parameters add.
            if (Element.HoogteInfo != null)
            {
                // Omrekenen van onze richting naar een "juiste" richting
                T1.Verplaats(new DhGePunt(0.0, 0.0, Element.HoogteInfo.ReferentieHoogte));
                // The height data is parametrised at the start of the line, with the Z axis as the
                // direction.
                Element.HoogteInfo.Parametriseer(mPolylijn.GeefStartPunt(), DhGeRichting.ZAs(), Motor);
                T2.Verplaats(new DhGePunt(0.0, 0.0, -Element.HoogteInfo.ReferentieHoogte));
            }

            // A copy is parametrised so that the raise by T1 does not change this element's own
            // line.
            DhGePolylijn DummyPolylijn = mPolylijn.Copy() as DhGePolylijn;
            DummyPolylijn.Transformeer(T1);
            Element.mPolylijn = DummyPolylijn.Parametriseer(Motor);
            Element.mPolylijn.Transformeer(T2);
            return Element;
        }

        /// <summary>
        /// Het element parametriseren aan de hand van Arkeyparameters.
        /// </summary>
        /// <param name="Motor">De parameter motor.</param> 
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeRandAfschuiner Element = new DhGeRandAfschuiner(this);
            // The Oblero variant does no height correction.
            Element.mPolylijn = mPolylijn.Parametriseer(Motor);

            return Element;
        }

        /// <summary>
        /// Retourneert de afmeting voor repeteren.
        /// </summary>
        /// <param name="ModelDef">Het model waarin het element zich bevindt.</param>
        public override DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
        {
            // The line itself is returned, not a copy; BewerkVormVoorRepetitie copies it before
            // changing it.
            return mPolylijn;
        }

        /// <summary>
        /// Bewerkt de vorm van het element zodat het van alle kanten binnen het doelvlak past
        /// en overal op het doelvlak aansluit.
        /// </summary>
        /// <param name="AfmetingObject">De af te tekenen uitbreiding van het element.</param>
        /// <param name="Verplaatsing">De transformatie van de omliggende oppervlak.</param>
        /// <param name="CorrigerenTegenRand">Of er wel of niet gecorrigeerd moet worden tegen het oppervlak.</param>
        /// <param name="Oppervlak">De omliggende oppervlak.</param>
        /// <param name="BuitenkantPlusGaten">De buitenkant en de gaten van het omliggende oppervlak.</param>
        /// <returns>Het element waarin de doorsnede met de omliggende oppervlak verwerkt is.</returns>
        public override DhGeElementen BewerkVormVoorRepetitie(DhGeObject AfmetingObject,
            DhGeTransformatie Verplaatsing, bool CorrigerenTegenRand, 
            DhGeOppervlak Oppervlak, DhGePolygonen BuitenkantPlusGaten)
        {
            // AfmetingObject must be a polyline, as returned by AfmetingVoorRepetitie; any other
            // type gives null here and throws on the next line.
            DhGePolylijn DummyPolylijn = AfmetingObject.Copy() as DhGePolylijn;
            DummyPolylijn.Transformeer(Verplaatsing);
            // The line is split at the edges of the surface and its holes so that every piece lies
            // wholly inside or outside.
            DummyPolylijn.SnijEnSplits(BuitenkantPlusGaten);

            // Standaard oppervlak eerste polygoon, de gaten verwijderen, en alle andere polygonen als gaten toevoegen
            DhGePolygonen GatenInOppervlak = new DhGePolygonen(BuitenkantPlusGaten.Count - 1);
            // The first polygon is the outer boundary and the rest are holes; an empty collection
            // makes index 0 fail.
            GatenInOppervlak.AddRange(BuitenkantPlusGaten, 1, BuitenkantPlusGaten.Count - 1);
            DhGeOppervlak VlakNoGaten = new DhGeOppervlak( new DhGeBasisVlakPlat(), BuitenkantPlusGaten[0]);
            VlakNoGaten.Gaten = GatenInOppervlak;
            // Genereer een polylijn die zowel over de DummyPolylijn als over de Oppervlak passen
            DhGePolylijnen DoorsnedeLijnen = DummyPolylijn.GeefDoorsnede(VlakNoGaten);

            //Niet corrigeren, geef de hele lijn terug zonder doorsnede met het hoofdoppervlak
            if (!CorrigerenTegenRand && DoorsnedeLijnen.Count > 0)
            {
                DoorsnedeLijnen = new DhGePolylijnen();
                DoorsnedeLijnen.Add(DummyPolylijn);
            }


            // Retour element maken
            DhGeElementen RetourVlakken = new DhGeElementen(DoorsnedeLijnen.Count);
            for (int i = 0; i < DoorsnedeLijnen.Count; i++)
            {
                // Each piece becomes its own beveller with the settings of this one; setting
                // Polylijn clears the cached bounding box.
                DhGeRandAfschuiner Element = this.Copy() as DhGeRandAfschuiner;
                Element.Polylijn = DoorsnedeLijnen[i];
                RetourVlakken.Add(Element); 
            }
            return RetourVlakken;
        }

        /// <summary>
        /// Geef de oorsprong van het element. Dit is een punt in het gebouwde pand.
        /// </summary>
        public override DhGePunt GeefOorsprong()
        {
            return mPolylijn.GeefStartPunt();
        }

        /// <summary>
        /// Vervang een bouwdeel (het element met de laatste plaatsing) door dezelfde set elementen, die allemaal dezelfde
        /// plaatsing krijgen, maar nu met een andere categorie.
        /// </summary>
        /// <param name="Plaatsing">De lokatie die gebruikt wordt voor elk der nieuwe elementen.</param>
        /// <param name="ModelDefinitie">De model definitie.</param>
        /// <param name="LaatsteNietSymboolPlaatsing">De laatste niet-symbool plaatsing.</param>
        public override void OverschrijfPlaatsing(DhGeModelPlaatsing Plaatsing, IDhGeModelDefinitie ModelDefinitie,
           DhGeModelPlaatsing LaatsteNietSymboolPlaatsing)
        {
            // A variable height is fixed at placement time; the slope value becomes the placement
            // height minus the reference height. For example, a height of 2500 with a reference
            // height of 300 gives 2200.
            if (mHellingInfo.HellingType == HellingInfoType.HoogteIsVariabel)
            {
                if (Plaatsing.HoogteInfo != null)
                {
                    double ReferentieHoogte = 0.0;
                    if (HoogteInfo != null)
                        ReferentieHoogte = HoogteInfo.ReferentieHoogte;
                    // If the placement height is variable as well, the type stays
                    // HoogteIsVariabel.
                    if (!Plaatsing.HoogteInfo.ElementHoogteVariabel)
                    {
                        mHellingInfo.HellingType = HellingInfoType.WaardeIsHoogte;
                        mHellingInfo.HellingWaarde = Plaatsing.HoogteInfo.ElementHoogte - ReferentieHoogte;
                    }
                }
            }

            base.OverschrijfPlaatsing(Plaatsing, ModelDefinitie, LaatsteNietSymboolPlaatsing);
        }

        /// <summary>
        /// Kijkt of het geometrische type relaties kan hebben.
        /// </summary>
        /// <param name="Container">De container waarin mogelijke relaties worden gezocht.</param>
        public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
        {
            return true;
        }
        #endregion // Methods of DhGeRandAfschuiner
    }
}
