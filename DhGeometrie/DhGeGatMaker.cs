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
    /// Het gatmaker
    /// </summary>
    [GuidAttribute("B49D9C5A-FB67-4ED4-B4DD-CE0091372823")]
    [ClassInterface(ClassInterfaceType.None)]

    public class DhGeGatMaker : DhGeElement
    {
        #region Private variabelen van DhGeGatMaker
        /// <summary>
        /// Het oppervlak van de gatmaker.
        /// </summary>
        private DhGeOppervlak mOppervlak;

        #endregion // Private variabelen


        #region Constructors

        /// <summary>
        /// De constructor.
        /// </summary>
        public DhGeGatMaker()
        {
            // Starts with an empty surface, so Write, Dump and BoundingBox always have an object
            // to work with.
            mOppervlak = new DhGeOppervlak();
        }

        /// <summary>
        /// Kopie maken van een DhGeGatMaker.
        /// </summary>
        /// <param name="Object">Het te kopiëren object.</param>
        public DhGeGatMaker(DhGeGatMaker Object) : base(Object)
        {
            // Deep copy of the surface, so a parametrised or clipped copy does not change the
            // source.
            mOppervlak = new DhGeOppervlak(Object.mOppervlak);
        }

        /// <summary>
        /// De constructor, neemt ook de parameter mee.
        /// </summary>
        /// <param name="Vlak">Het oppervlak van de gatmaker.</param>
        public DhGeGatMaker(DhGeOppervlak Vlak)
        {
            // The surface is kept by reference, not copied.
            mOppervlak = Vlak;

        }

        /// <summary>
        /// De constructor, neemt ook de parameter mee.
        /// </summary>
        /// <param name="Vlak">Het oppervlak van de gatmaker.</param>
        /// <param name="ISchaalSet">De schaalset.</param>
        public DhGeGatMaker(DhGeOppervlak Vlak, DhGeSchaalSet ISchaalSet) : base(ISchaalSet)
        {
            mOppervlak = Vlak;
        }

        /// <summary>
        /// Constructor met parameters uit de afbeeldparameters.
        /// </summary>
        /// <param name="Element">Element waaruit de gatmaker parameters worden afgeleid.</param>
        /// <param name="AfbInfo">Afbeeldparameters waaruit de gatmaker informatie wordt afgeleid.</param>
        public DhGeGatMaker(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) : base(Element, AfbInfo)
        {
            
            mOppervlak = new DhGeOppervlak();
        }
        #endregion // Constructors


        #region Properties of DhGeGatMaker

        /// <summary>
        /// Element type naam properties.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Gatmaker"; }
        }

        /// <summary>
        /// Property voor het oppervlak van de gatmaker.
        /// </summary>
        public DhGeOppervlak Oppervlak
        {
            get
            {
                return mOppervlak;
            }
            set
            {
                // Like Transformeer, setting this clears the cached bounding box.
                mOppervlak = value;
                ClearCurrency();
            }
        }

        /// <summary>
        /// Property voor het aanvullen van het territorium object.
        /// </summary>
        public override DhGeBoundingBox BoundingBox
        {
            get
            {
                // Cached from the surface on first use; only ClearCurrency resets it.
                if (base.BoundingBox == null)
                    base.BoundingBox = mOppervlak.BoundingBox;
                return base.BoundingBox;
            }
        }

        #endregion // Properties of DhGeGatMaker


        #region Methods of DhGeGatMaker

        /// <summary>Maakt kopie van het element.</summary>
        /// <returns>Kopie van het element.</returns>
        public override object Copy()
        {
            return new DhGeGatMaker(this);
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
            if (!(GeometrieObject is DhGeGatMaker))
                return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);

            DhGeGatMaker GeoPaneel = GeometrieObject as DhGeGatMaker;

            // Differences are collected unless the reporting function says to stop.
            if (!mOppervlak.GeometrieEquals(GeoPaneel.mOppervlak, Verschillen))
                if (!DoVerschilGevondenFunctie(new DhResultaat("Oppervlak", this), Verschillen))
                    return false;

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Schrijf een DhGeGatMaker naar een binair bestand.
        /// </summary>
        /// <param name="Bestand">Pointer met bestand van boomviewer</param>
        public override void Write(BinaryWriter Bestand)
        {
            // The version must match Read; field order is version, surface, then base.
            int VersieNr = 1;

            Bestand.Write(VersieNr);

            mOppervlak.Write(Bestand);

            base.Write(Bestand);
        }

        /// <summary>
        /// Lees een DhGeGatMaker in uit een binair bestand.
        /// </summary>
        /// <param name="Bestand">Pointer met bestand van boomviewer</param>
        public override void Read(BinaryReader Bestand)
        {
            int VersieNr = Bestand.ReadInt32();
            // Only version 1 can be read; anything else throws.
            if (VersieNr < 1 || VersieNr > 1)
                throw new DhException("Versienummer bij lezen van DhGeGatMaker onjuist");

            if (VersieNr >= 1)
            {
                mOppervlak.Read(Bestand);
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
            Console.WriteLine("DhGeGatMaker");

            Console.Write("Oppervlak: ");
            mOppervlak.Dump();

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

                stringBuilder.Append("Oppervlak: ");
                stringBuilder.Append(mOppervlak.BoomViewerInfo);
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
            mOppervlak.Transformeer(Trans);
            ClearCurrency();
        }

        /// <summary>
        /// Het element parametriseren.
        /// </summary>
        /// <param name="Motor">De parameter motor.</param>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            DhGeGatMaker Element = new DhGeGatMaker(this);

            DhGeTransformatie T1 = new DhGeTransformatie();
            DhGeTransformatie T2 = new DhGeTransformatie();
            // When there is height data, the height is parametrised at the global start of the
            // outline, along the base plane's normal there.
            if (HoogteInfo != null)
            {
                // The normal is taken at the local start point before that point is turned into
                // global coordinates.
                DhGePunt Art1 = mOppervlak.Buitenkant.GeefStartPunt();
                DhGeRichting Art2 = mOppervlak.BasisVlak.GeefNormaal(Art1);
                Art1 = mOppervlak.BasisVlak.TransformeerNaarGlobaal(Art1);
                // Omrekenen van onze richting naar een "juiste" richting
                T1.Verplaats(new DhGePunt(0.0, 0.0, Element.HoogteInfo.ReferentieHoogte));
                Element.HoogteInfo.Parametriseer(Art1, Art2, Motor);
                T2.Verplaats(new DhGePunt(0.0, 0.0, -Element.HoogteInfo.ReferentieHoogte));
            }

            // This box is in the base plane's local coordinates, which is what the base plane's
            // Parametriseer expects.
            DhGeBoundingBox BBoxGlobaal = mOppervlak.Buitenkant.BoundingBox;
            // Het gatmaker vlak gaat van potloodvlak->3d globaal->3d basisvlak
            DhGePolygoon BuitenkantGlob = mOppervlak.BasisVlak.TransformeerNaarGlobaal(
                 mOppervlak.Buitenkant) as DhGePolygoon;
            // Outline and holes go to global space, are parametrised there, and then go back into
            // the local frame of the parametrised base plane.
            DhGePolygonen GatenGlob = mOppervlak.BasisVlak.TransformeerNaarGlobaal(
                 mOppervlak.Gaten) as DhGePolygonen;
            // The base plane is copied before it is parametrised, so the source surface keeps its
            // own plane.
            DhGeBasisVlak BasisVlakLoc = (mOppervlak.BasisVlak.Copy() 
                 as DhGeBasisVlak).Parametriseer(Motor, BBoxGlobaal) as DhGeBasisVlak;
            DhGePolygoon BuitenkantParam = BuitenkantGlob.Parametriseer(Motor) as DhGePolygoon;
            DhGePolygonen GatenParam = GatenGlob.Parametriseer(Motor) as DhGePolygonen;
            // Nu transformeren naar het parametrische vlak
            Element.Oppervlak.BasisVlak = BasisVlakLoc;
            DhGePolygoon BuitenkantLoc = (BasisVlakLoc.TransformeerNaarLokaal(BuitenkantParam) as DhGePolygoon);
            Element.Oppervlak.Buitenkant = BuitenkantLoc;
            DhGePolygonen GatenLoc = (BasisVlakLoc.TransformeerNaarLokaal(GatenParam) as DhGePolygonen);
            Element.Oppervlak.Gaten = GatenLoc;

            return Element;
        }

        /// <summary>
        /// Het element parametriseren aan de hand van Arkeyparameters.
        /// </summary>
        /// <param name="Motor">De parameter motor.</param> 
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeGatMaker Element = new DhGeGatMaker(this);

            // Unlike the other overload, the box here is the whole surface's box and no height
            // parametrising is done.
            DhGeBoundingBox BBoxGlobaal = mOppervlak.BoundingBox;
            // Het gatmaker vlak gaat van potloodvlak->3d globaal->3d basisvlak
            DhGePolygoon BuitenkantGlob = mOppervlak.BasisVlak.TransformeerNaarGlobaal
                (mOppervlak.Buitenkant) as DhGePolygoon;
            DhGePolygonen GatenGlob = mOppervlak.BasisVlak.TransformeerNaarGlobaal
                (mOppervlak.Gaten) as DhGePolygonen;
            DhGeBasisVlak BasisVlakLoc = (mOppervlak.BasisVlak.Copy() as DhGeBasisVlak).Parametriseer
                (Motor, BBoxGlobaal) as DhGeBasisVlak;
            DhGePolygoon BuitenkantParam = BuitenkantGlob.Parametriseer(Motor) as DhGePolygoon;
            DhGePolygonen GatenParam = GatenGlob.Parametriseer(Motor) as DhGePolygonen;
            // Nu transformeren naar het parametrische vlak
            Element.Oppervlak.BasisVlak = BasisVlakLoc;
            DhGePolygoon BuitenkantLoc = (BasisVlakLoc.TransformeerNaarLokaal(BuitenkantParam) as DhGePolygoon);
            Element.Oppervlak.Buitenkant = BuitenkantLoc;
            DhGePolygonen GatenLoc = (BasisVlakLoc.TransformeerNaarLokaal(GatenParam) as DhGePolygonen);
            Element.Oppervlak.Gaten = GatenLoc;

            return Element;
        }

        /// <summary>
        /// Retourneert de afmeting voor repeteren.
        /// </summary>
        /// <param name="ModelDef">Het model waarin het element zich bevindt.</param>
        public override DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
        {
            return mOppervlak;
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
            // AfmetingObject must be a surface, as returned by AfmetingVoorRepetitie;
            // Vlak.BasisVlak would throw on null.
            DhGeOppervlak Vlak = AfmetingObject as DhGeOppervlak;

            // Converting to global gives new polygons, so moving them does not change the
            // passed-in surface.
            DhGePolygoon Buitenkant = Vlak.BasisVlak.TransformeerNaarGlobaal(Vlak.Buitenkant) as DhGePolygoon;
            DhGePolygonen Gaten = Vlak.BasisVlak.TransformeerNaarGlobaal(Vlak.Gaten) as DhGePolygonen;
            Buitenkant.Transformeer(Verplaatsing);
            Gaten.Transformeer(Verplaatsing);

            DhGeOppervlakken Oppervlakken = new DhGeOppervlakken();
            // Standaard oppervlak eerste polygoon, de gaten verwijderen, en alle andere polygonen als gaten toevoegen
            DhGePolygonen GatenInOppervlak = new DhGePolygonen(BuitenkantPlusGaten.Count - 1);
            // The first polygon is the outer boundary and the rest are holes; at least one polygon
            // is needed.
            GatenInOppervlak.AddRange(BuitenkantPlusGaten, 1, BuitenkantPlusGaten.Count - 1);
            DhGeOppervlak VlakNoGaten = new DhGeOppervlak(
                 new DhGeBasisVlakPlat(), BuitenkantPlusGaten[0] as DhGePolygoon);
            VlakNoGaten.Gaten = GatenInOppervlak;
            Oppervlakken.Add(VlakNoGaten);

            // Both surfaces use a flat base plane, so their intersection is worked out in global
            // coordinates.
            DhGeOppervlak VlakSpecifiek = new DhGeOppervlak(new DhGeBasisVlakPlat(), Buitenkant);
            VlakSpecifiek.Gaten = Gaten;
            Oppervlakken.Add(VlakSpecifiek);

            // The intersection can fall apart into several surfaces; each becomes its own hole
            // cutter.
            DhGeOppervlakken DoorsnedeVlakken = DhGeOppervlak.BepaalDoorsnede(Oppervlakken);
            // Without correction the whole cutter is returned, but only if it overlaps the surface
            // at all.
            if (!CorrigerenTegenRand && DoorsnedeVlakken.Count > 0)
            {
                DoorsnedeVlakken = new DhGeOppervlakken();
                DoorsnedeVlakken.Add(VlakSpecifiek);
            }
            DhGeElementen RetourVlakken = new DhGeElementen(DoorsnedeVlakken.Count);
            for (int i = 0; i < DoorsnedeVlakken.Count; i++)
            {
                // The copy keeps all settings; the cached bounding box is cleared when the
                // surface is replaced.
                DhGeGatMaker Element = new DhGeGatMaker(this);
                Element.Oppervlak = DoorsnedeVlakken[i];
                RetourVlakken.Add(Element);
            }
            return RetourVlakken;

        }
        /// <summary>
        /// Geef de oorsprong van het element. Dit is een punt in het gebouwde pand.
        /// </summary>
        public override DhGePunt GeefOorsprong()
        {
            DhGePunt Punt = mOppervlak.Buitenkant.GeefStartPunt();
            // The outline is stored in plane coordinates, so the origin is turned into global
            // coordinates.
            return mOppervlak.BasisVlak.TransformeerNaarGlobaal(Punt);
        }

        /// <summary>
        /// Kijkt of het geometrische type relaties kan hebben.
        /// </summary>
        /// <param name="Container">De container waarin mogelijke relaties worden gezocht.</param>
        public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
        {
            return true;
        }
        #endregion // Methods of DhGeGatMaker
    }
}
