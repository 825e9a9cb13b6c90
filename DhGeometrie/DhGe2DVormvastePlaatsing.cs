#region Header

//-----------------------------------------------------------------------
// DhGe2DVormvastePlaatsing.cs
//
//  File voor de implementatie van de positionering van een zelf ontworpen element
//-----------------------------------------------------------------------

#endregion Header

#region Using

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;
using System.Text;

using LorsaLin;
using IDhGeometrie;

#endregion Using

namespace DhGeometrie
{
    /// <summary>
    /// Placement of a fixed-shape 2D element. The local transformation and the flip state add to
    /// the local frame kept by DhGeModelPlaatsing.
    /// </summary>
    [Guid("AA37DF4F-05F4-4EC0-9531-A6A9611655DC")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DVormvastePlaatsing : DhGeModelPlaatsing, IDhGe2DVormvastePlaatsing
    {
        #region Leden

        // De afbeeldingsmatrix voor deze instantie
        private DhGeTransformatie mTransformatie;
        private DhGeObleroKlapStatus mKlapStatus;
        #endregion Leden

        #region Constructors en Destructor

        // Alloceer een lege plaatsing
        public DhGe2DVormvastePlaatsing()
        {
            mTransformatie = new DhGeTransformatie();
            mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
        }

        // Kopieer constructor
        public DhGe2DVormvastePlaatsing(DhGe2DVormvastePlaatsing Object)
            : base(Object)
        {
            mTransformatie = Object.mTransformatie.Copy() as DhGeTransformatie;
            mKlapStatus = Object.mKlapStatus;
        }

        // Constructor met de gegevens van het object
        public DhGe2DVormvastePlaatsing(string ModelCode, DhGeTransformatie Trans)
            : base(ModelCode)
        {
            // Trans is applied to the base point before it is stored. The same Trans instance is
            // stored without a copy, so later changes to it by the caller affect this placement.
            Trans.Transformeer(base.Punt);
            mTransformatie = Trans;
            mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
        }

        public DhGe2DVormvastePlaatsing(string ModelCode, DhGeTransformatie Trans, DhGeSchaalSet ISchaalSet)
            : base(ModelCode, ISchaalSet)
        {
            Trans.Transformeer(base.Punt);
            mTransformatie = Trans;
            mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
        }

        #endregion Constructors en Destructor

        #region Eigendommen

        // Naam van het type bv. "Oblero plaatsing"
        public override string TypeNaam
        {
            get { return "2D Vormvaste plaatsing"; }
        }

        // Eigendom de lokale transformatie
        public DhGeTransformatie Transformatie
        {
            get { return mTransformatie; }
            set
            {
                mTransformatie = value;
                // Keeps the base point in step with the transformation: it becomes the image of
                // the origin under the new matrix.
                Punt = mTransformatie * new DhGePunt();
            }
        }

        // Eigendom voor de globale transformatie
        public DhGeTransformatie GlobaleTransformatie
        {
            // Local transformation followed by the frame's mapping to global. The setter inverts
            // this with NaarLokaal, so assigning a global transformation stores only the local
            // part.
            get { return mTransformatie * LokaalStelsel.NaarGlobaal; }
            set
            {
                mTransformatie = value * LokaalStelsel.NaarLokaal;
                ClearCurrency();
            }
        }

        public override bool PlaatsingIsGespiegeld
        {
            // XOR, so a mirrored base and a mirrored transformation cancel each other and the
            // result is not mirrored.
            get { return base.PlaatsingIsGespiegeld ^ mTransformatie.IsSpiegeling(); }
        }

        // De override voor het globale punt
        public override DhGePunt Punt
        {
            // Returns the point in global coordinates. Code inside this class uses base.Punt where
            // the local point is needed.
            get { return LokaalStelsel.TransformeerNaarGlobaal(base.Punt); }
        }


        // KlapStatus
        public override DhGeObleroKlapStatus KlapStatus
        {
            get
            {
                return mKlapStatus;
            }
            set
            {
                mKlapStatus = value;
                ClearCurrency();
            }
        }

        #endregion Eigendommen

        #region Afgeleide functies

        // Wijzigingsfunctie
        public override Object Copy()
        {
            return new DhGe2DVormvastePlaatsing(this);
        }

        // Delegate voor het verwerken verschillen
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if ((GeometrieObject is DhGe2DVormvastePlaatsing) == false)
            {
                return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
            }

            DhGe2DVormvastePlaatsing Casted = GeometrieObject as DhGe2DVormvastePlaatsing;

            // Controleren transformaties
            if ((mTransformatie.GeometrieEquals(Casted.mTransformatie, Verschillen) == false) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Transformatie", this), Verschillen))
            {
                return false;
            }

            if ((mKlapStatus != Casted.mKlapStatus) && !DoVerschilGevondenFunctie(new DhResultaat("Klapstatus", this), Verschillen))
            {
                return false;
            }

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        // Schijf Object naar file
        public override void Write(BinaryWriter Bestand)
        {
            int VersieNummer = 2;

            Bestand.Write(VersieNummer);
            mTransformatie.Write(Bestand);
            // Field order must match Read: version, transformation, flip state, then the base
            // data.
            int KlapStatus = (int)mKlapStatus;
            Bestand.Write(KlapStatus);
            base.Write(Bestand);
        }

        // Lees object van file
        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            if ((Versie < 1) || (Versie > 2))
            {
                throw new LorsaLin.DhException("Versienummer bij lezen van DhGe2DVormvastePlaatsing onjuist");
            }

            if (Versie >= 1)
            {
                mTransformatie.Read(Bestand);
            }
            // Version 1 files have no flip state, so they load as Ongeklapt. The base data always
            // comes last, after the optional field.
            if (Versie >= 2)
            {
                int KlapStatus = Bestand.ReadInt32();
                mKlapStatus = (DhGeObleroKlapStatus)KlapStatus;
            }
            else
            {
                mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
            }

            if (Versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        // Dump van object
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGe2DVormvastePlaatsing");

            Console.Write("Transformatie: ");
            mTransformatie.Dump();

            Console.Write("Klapstatus: ");
            Console.WriteLine(mKlapStatus.ToString());

            // algemene inhoud dumpen
            base.Dump();
        }

        // Info voor de DhBoomViewer
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Resultaat = new StringBuilder();

                Resultaat.Append("Transformatie: ");

                Resultaat.Append(mTransformatie.BoomViewerInfo);

                Resultaat.AppendLine();

                Resultaat.Append("Klapstatus: ");

                Resultaat.Append(mKlapStatus);

                Resultaat.AppendLine();

                Resultaat.Append(base.BoomViewerInfo);

                return Resultaat.ToString();
            }
        }

        // Beinvloed de positie met deze transformatie
        public override void Transformeer(DhGeTransformatie Trans)
        {
            // Relatieve factoren van de speciale vlakken
            Double _A = 1.0, _B = 1.0;

            // Het transformeer punt meenemen voordat gewerkt wordt aan het basis vlak
            DhGePunt TransPunt = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

            // Past het lokaalstelsel aan
            LokaalStelsel.Transformeer(Trans, ref _A, ref _B);

            // Constructie van een wereldpunt op het transformeer punt met de originele positie
            DhGePunt WereldPunt = Trans * TransPunt;

            // Constructie van een relatief punt op het transformeer punt met de originele positie
            DhGePunt RelPunt = LokaalStelsel.TransformeerNaarLokaal(WereldPunt);

            // Shifts the new frame's origin so that the unchanged local point lands on the
            // transformed world point. The placement moves with Trans even though base.Punt is
            // untouched.
            LokaalStelsel.Oorsprong = LokaalStelsel.Oorsprong + RelPunt - base.Punt;


            ClearCurrency();
        }

        // Construeert een instantie van het object met alle variabelen opgelost.
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            // Works on a copy, so this instance is left unchanged. The heights are read from this
            // instance before and after ParametriseerHoogteInfo runs on the copy.
            DhGe2DVormvastePlaatsing Resultaat = new DhGe2DVormvastePlaatsing(this);

            // Parametriseer eerst de hoogte-info
            DhGeTransformatie HoogteSchuif;
            DhGeTransformatie PurePlaatsing;
            Double Hoogte = 0;
            if (this.HoogteInfo != null)
                Hoogte = this.HoogteInfo.ReferentieHoogte;

            Resultaat.ParametriseerHoogteInfo(Motor, out HoogteSchuif, out PurePlaatsing);
            Double NieuweHoogte = 0;
            if (this.HoogteInfo != null)
                NieuweHoogte = Resultaat.HoogteInfo.ReferentieHoogte;

            // Een bounding box rond het punt
            DhGeBoundingBox BB = new DhGeBoundingBox(base.Punt);

            // Bepaal het globale punt van de positionering
            DhGePunt GlobaalPunt = base.Punt.Copy() as DhGePunt;
            // The height shift from the height info is applied before the point goes global, so
            // the motor evaluates the raised point.
            HoogteSchuif.Transformeer(GlobaalPunt);
            GlobaalPunt = LokaalStelsel.TransformeerNaarGlobaal(GlobaalPunt);

            // Parametriseer het lokaalstelsel
            DhGeBasisVlakPlat NieuwLokaalStelsel = LokaalStelsel.Parametriseer(Motor, BB) as DhGeBasisVlakPlat;

            // Een symbolische evaluatie van het Globale punt
            DhGePunt NieuwPunt = Motor.RekPunt(GlobaalPunt);
            // de oorsprong is het punt waar de x-as begint 

            NieuwLokaalStelsel.Oorsprong = NieuwLokaalStelsel.Oorsprong + (NieuwPunt - GlobaalPunt) - (NieuweHoogte * NieuwLokaalStelsel.Normaal) + (Hoogte * LokaalStelsel.Normaal);

            Resultaat.LokaalStelsel = NieuwLokaalStelsel;
            return Resultaat;
        }

        // Construeert een instantie van het object met alle variabelen opgelost.
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            // Same as the overload above but without height info. The origin shifts only by the
            // motor's displacement of the global point.
            DhGe2DVormvastePlaatsing Resultaat = new DhGe2DVormvastePlaatsing(this);

            // Een bounding box rond het punt naar Wereld Coordinaten
            DhGeBoundingBox BB = new DhGeBoundingBox(Punt);

            // Een transformatie naar het globaal stelsel
            DhGePunt GlobaalPunt = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

            // Parametriseer het lokaalstelsel
            DhGeBasisVlakPlat NieuwLokaalStelsel = LokaalStelsel.Parametriseer(Motor, BB) as DhGeBasisVlakPlat;

            // Een symbolische evaluatie van het Globale punt
            DhGePunt NieuwPunt = Motor.RekPunt(GlobaalPunt);

            // de oorsprong is het punt waar de x-as begint
            NieuwLokaalStelsel.Oorsprong = NieuwLokaalStelsel.Oorsprong + (NieuwPunt - GlobaalPunt);

            Resultaat.LokaalStelsel = NieuwLokaalStelsel;

            return Resultaat;
        }

        #endregion Afgeleide functies

        #region Interne functies

        // Geeft de transformatie behorend bij de klapstatus
        public DhGeTransformatie GeefKlapTransformatie()
        {
            return DhGeModelPlaatsing.GeefKlapTransformatie(mKlapStatus);
        }

        public override DhGeTransformatie GeefLokatieTransformatie()
        {
            // The flip transformation is combined with the local transformation. Matrix products
            // do not commute, so the operand order matters.
            return DhGeModelPlaatsing.GeefKlapTransformatie(mKlapStatus) * Transformatie;
        }

        // GeefOorsprong
        public override DhGePunt GeefOorsprong()
        {
            // Constructie van een globaal punt in de oorsprong
            DhGePunt Resultaat = new DhGePunt();
            GlobaleTransformatie.Transformeer(Resultaat);
            return Resultaat;
        }

        // Geef globale invoer- en uitvoerpunten
        public override DhGePunten GeefInvoegPunten(IDhGeModelDefinitie ModelDef)
        {
            // Het resultaat dat gevuld wordt met globale invoer- en uitvoerpunten
            DhGePunten Resultaat = new DhGePunten();

            // Eerst de transformatie bepalen
            DhGeTransformatie Trans = GlobaleTransformatie;

            // loop over alle elementen uit de definitie
            for (int i = 0; i < ModelDef.Elementen.Count; ++i)
            {
                // kijk of het element een invoegpunt is
                if (ModelDef.Elementen[i] is DhGeInvoegPunt)
                {
                    // zet het lokale punt om...
                    DhGePunt Punt = (ModelDef.Elementen[i] as DhGeInvoegPunt).Punt.Copy() as DhGePunt;

                    // Transformatie op het invoerpunt meegeven
                    Trans.Transformeer(Punt);

                    // voeg het punt toe als results
                    Resultaat.Add(Punt);
                }
            }

            // retourneer het resultaat
            return Resultaat;
        }

        // Test geometrische relatie
        public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
        {
            // Throws when the container has no fixed-shape 2D definition under this code. This
            // includes a definition of another type.
            DhGe2DVormvasteDefinitie DC = Container.ModelDefinities[Code] as DhGe2DVormvasteDefinitie;
            if (DC == null)
                throw new DhException("Kan definitie van " + Code + " niet vinden");

            // Met hoekoplossingen of inkortbaar altijd een mogelijke relatie
            if ((DC.HeeftHoekoplossingen) || (DC.Inkortbaar))
            {
                return true;
            }

            // Anders basis test
            return base.KanGeometrischeRelatieHebben(Container);
        }

        #endregion Interne functies

    }
}
