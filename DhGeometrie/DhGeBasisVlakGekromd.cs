using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Omschrijving van DhGeBasisVlakGekromd.
    /// </summary>
    [Guid("9BFB0AB2-5F25-44B3-8BE8-DEA5FC43A988")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeBasisVlakGekromd : DhGeBasisVlak
    {
        private DhGePolylijn mBasisLijn;
        private DhGeRichting mRichting;

        // het aantal segmenten waarin bogen en ellipsen worden
        // opgesplitst bij het transformeren en snijden.
        private static int mSplitsenMax = 72;

        // naam van de klasse
        private const string mKlasseNaam = "DhGeometrie.DhGeBasisVlakGekromd";

        /// <summary>
        /// Constructor van DhGeBasisVlakGekromd.
        /// Er wordt een leeg DhGeBasisVlakGekromd aangemaakt.
        /// </summary>
        public DhGeBasisVlakGekromd()
        {
            mBasisLijn = new DhGePolylijn();
            mRichting = DhGeRichting.ZAs();
        }

        /// <summary>
        /// Copy constructor van DhGeBasisVlakGekromd.
        /// </summary>
        /// <param name="Object">
        /// Object dat gekopieerd moet worden.
        /// </param>
        public DhGeBasisVlakGekromd(DhGeBasisVlakGekromd Object)
            : base(Object)
        {
            mRichting = (DhGeRichting)Object.mRichting.Copy();
            mRichting.Normaliseer();
            mBasisLijn = (DhGePolylijn)Object.mBasisLijn.Copy();
        }

        /// <summary>
        /// Constructor van DhGeBasisVlakGekromd.
        /// </summary>
        /// <param name="Polylijn">
        /// De basislijn van het gekromde basisvlak.
        /// </param>
        /// <param name="Richting">
        /// De richting loodrecht op het vlak.
        /// </param>
        internal DhGeBasisVlakGekromd(DhGePolylijn Polylijn, DhGeRichting Richting)
        {
            mBasisLijn = Polylijn;
            mRichting = (DhGeRichting) Richting.Copy();
            mRichting.Normaliseer();
            // A base line that lies in a plane must have that plane's normal, in either sense, as
            // the direction; otherwise this throws.
            DhGePolygoon polygoon = new DhGePolygoon(Polylijn);
            DhGeBasisVlakPlat vl = polygoon.GeefBasisVlak();
            if (vl != null)
                if ((!mRichting.Equals(vl.Normaal)) && (!mRichting.Equals(-vl.Normaal)))
                    throw new LorsaLin.DhException
                        ("Richting van gekromd vlak moet loodrecht op basislijn staan");
        }

        /// <summary>
        /// Constructor van DhGeBasisVlakGekromd.
        /// </summary>
        /// <param name="Boog">
        /// De boog die ten grondslag ligt aan het gemaakte basisvlak.
        /// </param>
        public DhGeBasisVlakGekromd(DhGeBoogSegment Boog)
        {
            mBasisLijn = new DhGePolylijn(Boog);
            // Boog.Normaal is normalised in place, without a copy, unlike the other constructors.
            mRichting = Boog.Normaal;
            mRichting.Normaliseer();
        }

        /// <summary>
        /// Constructor van DhGeBasisVlakGekromd.
        /// </summary>
        /// <param name="Ellips">
        /// De ellipsboog die ten grondslag ligt aan het gemaakte basisvlak.
        /// </param>
        public DhGeBasisVlakGekromd(DhGeEllipsSegment Ellips)
        {
            mBasisLijn = new DhGePolylijn(Ellips);
            mRichting = Ellips.Normaal;
            mRichting.Normaliseer();
        }

        /// <summary>
        /// Geef de naam van het type basisvlak.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Gekromd basisvlak"; }
        }

        /// <summary>
        /// Property Richting, de eigenschap met gelijke naam wordt gezet/geretourneerd.
        /// De richting geeft aan aan welke kant het vlak is als men loodrecht op de 
        /// polygoon staat.
        /// </summary>
        public DhGeRichting Richting
        {
            get { return mRichting; }
            set
            {
                mRichting = (DhGeRichting)value.Copy();
                mRichting.Normaliseer();
            }
        }

        /// <summary>
        /// Property BasisLijn, de eigenschap met gelijke naam wordt gezet/geretourneerd.
        /// De basislijn geeft de lijn weer loodrecht waarop het vlak kan worden gelegd. 
        /// </summary>
        public DhGePolylijn BasisLijn
        {
            get { return mBasisLijn; }
            set { mBasisLijn = value; }
        }

        /// <summary>
        /// Equals, geef aan of twee DhGeBasisVlakGekromden gelijk zijn.
        /// </summary>
        /// <param name="BV">
        /// Het te vergelijken DhGeBasisVlakGekromd
        /// </param>
        /// <returns>
        /// True als de basisvlakken geometrisch samenvallen, anders false.
        /// </returns>
        public override bool Equals(object BV)
        {
            if (!(BV is DhGeBasisVlakGekromd))
                return false;
            DhGeBasisVlakGekromd bv = (DhGeBasisVlakGekromd)BV;
            if ((!mRichting.Equals(bv.mRichting)) &&
                (!mRichting.Equals(-bv.mRichting)))
                return false;
            // The other surface's start and end must lie on this surface, and its base line, moved
            // onto this start point, must match as is or reversed.
            if (!PuntOp(bv.mBasisLijn.GeefStartPunt())) 
                return false;
            if (!PuntOp(bv.mBasisLijn.GeefEindPunt()))
                return false;
            DhGeRichting richting = 
                new DhGeRichting(bv.mBasisLijn.GeefStartPunt(),
                mBasisLijn.GeefStartPunt());
            DhGeTransformatie trans = new DhGeTransformatie();
            trans.Verplaats(richting);
            DhGePolylijn pl = (DhGePolylijn)bv.mBasisLijn.Copy();
            pl.Transformeer(trans);
            if (mBasisLijn.Equals(pl))
                return true;
            // After reversing, the copy is moved again so its new start coincides with this start
            // point.
            pl.DraaiOm();
            richting =
                new DhGeRichting(pl.GeefStartPunt(),
                mBasisLijn.GeefStartPunt());
            trans = new DhGeTransformatie();
            trans.Verplaats(richting);
            pl.Transformeer(trans);
            if (mBasisLijn.Equals(pl))
                return true;
            return false; 
        }

        /// <summary>
        /// Methode GetHashCode, geeft in deze klasse gewoon de base
        /// GetHashCode terug (zie ook: DhBasis.DhObject.GetHashCode).
        /// </summary>
        /// <returns>
        /// Hash code als int.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Geef aan of het huidige DhGeBasisVlakGekromd gelijk is
        /// aan het opgegeven DhGeObject.
        /// </summary>
        /// <param name="GeometrieObject">
        /// Het DhGeObject waaraan het huidige DhGeBasisVlakGekromd moet
        /// worden vergeleken.
        /// </param>
        /// <param name="Verschillen">
        /// In deze parameter komt te staan welke geometrische eigenschappen
        /// er verschillen.
        /// </param>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeBasisVlakGekromd))
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Basisvlaktype", this), Verschillen))
                    return false;
            DhGeBasisVlakGekromd other = GeometrieObject as DhGeBasisVlakGekromd;
            if (other == null)
                return false;
            if(!mBasisLijn.GeometrieEquals(other.mBasisLijn, Verschillen))
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Basislijn", this), Verschillen))
                    return false;
            if(!mRichting.GeometrieEquals(other.mRichting, Verschillen))
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Richting", this), Verschillen))
                    return false;
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Copy, geef een hard copy van het DhGeBasisVlakGekromd terug.
        /// </summary>
        /// <returns>
        /// Het hard copy van het DhGeBasisVlakGekromd.
        /// </returns>
        public override object Copy()
        {
            return new DhGeBasisVlakGekromd(this);
        }
        
        /// <summary>
        /// Write, schrijf de gekromde basisvlak weg in een stream.
        /// </summary>
        /// <param name="Bestand">
        /// De stream waarin het DhGeBasisVlakGekromd weggeschreven moet 
        /// worden.
        /// </param>
        public override void Write(BinaryWriter Bestand)
        {
            // Version 2 writes the base line, then the direction, then the base class data, and
            // Read expects that order.
            const int versie = 2;
            Bestand.Write(versie);
            mBasisLijn.Write(Bestand);
            mRichting.Write(Bestand);
            base.Write(Bestand);
        }

        /// <summary>
        /// Read, lees een DhGeBasisVlakGekromd van een stream.
        /// </summary>
        /// <param name="Bestand">
        /// De stream waaruit het DhGeBasisVlakGekromd gelezen moet worden.
        /// </param>
        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // Only versions 1 and 2 are read; version 1 files carry no base class data.
            if (versie < 1 || versie > 2)
                throw new LorsaLin.DhException("Versienummer bij lezen van DhGeBasisVlakGekromd onjuist");
            if(versie >= 1)
            {
                mBasisLijn.Read(Bestand);
                mRichting.Read(Bestand);
            }
            if(versie >= 2)
            {
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// Methode Dump, geef de binnenkant van het gekromde basisvlak in platte tekst weer.
        /// Puur gebruikt voor foutanalyse.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeBasisVlakGekromd");
            Console.Write("Richting: ");
            mRichting.Dump();
            Console.Write("Basislijn: ");
            mBasisLijn.Dump();
            base.Dump();
        }

        /// <summary>
        /// BoomViewerInfo, geeft informatie terug over het DhGeBasisVlakGekromd
        /// voor weergave in de BoomViewer.
        /// </summary>
        public override string BoomViewerInfo
        {
            get 
            {
                StringBuilder tekst = new StringBuilder();
                tekst.Append("Gekromd vlak, basislijn: ");
                tekst.Append(mBasisLijn.BoomViewerInfo);
                tekst.AppendLine();
                tekst.Append("Richting: ");
                tekst.Append(mRichting.BoomViewerInfo);
                tekst.AppendLine();
                tekst.Append(base.BoomViewerInfo);
                return tekst.ToString();
            }
        }

        /// <summary>
        /// Methode Transformeer, Transformeer het DhGeBasisVlakGekromd.
        /// De richting loodrecht op het vlak wordt meegetransformeerd en
        /// daarna genormaliseerd.
        /// </summary>
        /// <param name="Trans">
        /// De te gebruiken Transformatie.
        /// </param>
        /// <param name="XSchaal">
        /// De schaalfactor in X-richting indien geschaald.
        /// </param>
        /// <param name="YSchaal">
        /// De schaalfactor in Y-richting indien geschaald.
        /// </param>
        public override void Transformeer
            (DhGeTransformatie Trans, ref double XSchaal, ref double YSchaal)
        {
            // The transformed direction is made unit length again, and its old length is passed
            // back as the scale across the base line (YSchaal).
            Trans.Transformeer(mRichting);
            YSchaal = mRichting.Lengte();
            mRichting = (1.0 / YSchaal) * mRichting;
            // The scale along the base line (XSchaal) is new length / old length; a base line of
            // length 0 would divide by zero here.
            double lengteOld = mBasisLijn.Lengte();
            mBasisLijn.Transformeer(Trans);
            double lengteNew = mBasisLijn.Lengte();
            XSchaal = lengteNew / lengteOld;
            // A mirroring transformation flips handedness, so the normal side is swapped to keep
            // the same face outward.
            if (Trans.IsSpiegeling())
                IsRechtsDraaiend = !IsRechtsDraaiend; 
        }

        /// <summary>
        /// GeefNormaal, geef de normaal voor het opgegeven (lokale) punt. 
        /// Het opgegeven punt wordt geprojecteerd op de basislijn en dan
        /// wordt de normaal berekend naar het punt van basislijn.
        /// </summary>
        /// <param name="Punt">
        /// Het punt waarop de normaal moet worden berekend.
        /// </param>
        /// <returns>
        /// De normaal.
        /// </returns>
        public override DhGeRichting GeefNormaal(DhGePunt Punt)
        {
            // The normal is direction × tangent at the foot of the point on the base line; at a
            // point where no single tangent is found (null), the first segment's tangent is used.
            DhGePunt projectie = mBasisLijn.Projecteer(Punt);
            DhGeRichting richting = mBasisLijn.GeefRichting(projectie);
            if (richting == null)
                richting = mBasisLijn[0].GeefRichting(projectie);
            richting.Normaliseer();
            DhGeRichting normaal = Richting.UitProduct(richting);
            // A left-handed surface turns the normal to the other side.
            if(!IsRechtsDraaiend)
                normaal = -normaal;
            return normaal;
        }

        /// <summary>
        /// Methode PuntOp, punt het opgegeven punt ligt op dit basisvlak.
        /// </summary>
        /// <param name="Punt">
        /// Opgegeven punt.
        /// </param>
        /// <returns>
        /// True/False fout/goed.
        /// </returns>
        public override bool PuntOp(DhGePunt Punt)
        {
            // A point lies on the surface when the line from its foot on the base line to it runs
            // parallel to the direction, in either sense.
            DhGePunt projectie = mBasisLijn.Projecteer(Punt);
            if (projectie.Equals(Punt))
                return true;
            DhGeRichting r = new DhGeRichting(projectie, Punt);
            if (r.Equals(Richting) || r.Equals(-Richting))
                return true;
            return false;
        }

        /// <summary>
        /// SplitsInVlakken, splits het basisvlak in vlakken met de opgegeven maximum breedte.
        /// </summary>
        /// <param name="Max">
        /// Maximum aantal elementen.
        /// </param>
        /// <param name="Precisie">
        /// De te hanteren precisie.
        /// </param>
        /// <param name="Buitenkant">
        /// Buitenkant van het basisvlak.
        /// </param>
        /// <param name="Gaten">
        /// Gaten in het basisvlak.
        /// </param>
        public override DhGeOppervlakken SplitsInVlakken
            (int Max, double Precisie, DhGePolygoon Buitenkant, DhGePolygonen Gaten)
        {
            DhGeOppervlakken oppervlakken = new DhGeOppervlakken();

            DhGePunten splitsPunten = mBasisLijn.SplitsInLijnen(Max, Precisie);
            double beginParameter = mBasisLijn.Lengte(splitsPunten[0]);
            // eerste splitsen op lijnen door punten.
            for (int i = 1; i < splitsPunten.Count; i++)
            {
                double eindParameter = mBasisLijn.Lengte(splitsPunten[i]);
                // nu begint het splitsen in x-richting.
                DhGePunt beginPunt = new DhGePunt(beginParameter, 0, 0);
                DhGePunt eindPunt = new DhGePunt(eindParameter, 0, 0);
                DhGeBasisVlakPlat vlakStart = new DhGeBasisVlakPlat(-DhGeRichting.XAs(), beginPunt);
                DhGeBasisVlakPlat vlakEind = new DhGeBasisVlakPlat(DhGeRichting.XAs(), eindPunt);
                // Each strip between two split points is cut from the outline and the holes in
                // local coordinates, with x as the length along the base line.
                DhGePolygonen kant = Buitenkant.KapAf(vlakStart).KapAf(vlakEind);
                DhGePolygonen gaten = Gaten.KapAf(vlakStart).KapAf(vlakEind);
                kant.SnijEnSplits(gaten);
                kant.OntleedGaten(gaten);

                // maak de oppervlakken
                DhGeOppervlakken oppervlakLijstje = new DhGeOppervlakken();
                // The pieces are first built on a flat plane so that the holes can be placed in
                // local coordinates.
                DhGeBasisVlakPlat vl = new DhGeBasisVlakPlat();
                for (int j = 0; j < kant.Count; j++)
                {
                    DhGeOppervlak opp = new DhGeOppervlak(vl, kant[j]);
                    oppervlakLijstje.Add(opp);
                }
                for (int j = 0; j < oppervlakLijstje.Count; j++)
                {
                    oppervlakLijstje[j].PlaatsGaten(gaten);
                }

                // bepaal het planaire basisvlak voor de afgekapte polygonen
                DhGeRichting dichtheid = new DhGeRichting(splitsPunten[i - 1], splitsPunten[i]);
                DhGeBasisVlakPlat nieuw = new DhGeBasisVlakPlat
                    (dichtheid.UitProduct(Richting), splitsPunten[i - 1]);

                // Zet polygonen om van vlak naar rond
                for (int j = 0; j < oppervlakLijstje.Count; j++)
                {
                    DhGePunten buitenkant = oppervlakLijstje[j].Buitenkant.SplitsInLijnen(Max, Precisie);
                    for (int k = 0; k < buitenkant.Count; k++)
                    {
                        // Local x is mapped to a fraction along the chord; for example begin 2,
                        // end 6 and x = 3 give 0.25 of the chord, and y becomes height along the
                        // direction.
                        double percentage = (buitenkant[k].x - beginParameter) / 
                           (eindParameter - beginParameter); 
                        DhGePunt nieuwPunt = splitsPunten[i - 1] + (DhGePunt)(percentage * dichtheid) +
                            (DhGePunt)(buitenkant[k].y * Richting);
                        buitenkant[k] = nieuwPunt; 
                    }
                    DhGePolygoon pl = new DhGePolygoon(buitenkant);
                    DhGeOppervlak opp = new DhGeOppervlak(nieuw, pl);
                    for (int l = 0; l < oppervlakLijstje[j].Gaten.Count; l++)
                    {
                        DhGePunten gat = oppervlakLijstje[j].Gaten[l].SplitsInLijnen(Max, Precisie);
                        for (int k = 0; k < gat.Count; k++)
                        {
                            double percentage = (gat[k].x - beginParameter) / 
                                (eindParameter - beginParameter); 
                            DhGePunt nieuwPunt = splitsPunten[i - 1] + (DhGePunt)(percentage * dichtheid) +
                                (DhGePunt)(gat[k].y * Richting);
                            gat[k] = nieuwPunt;
                        }
                        DhGePolygoon nieuwGat = new DhGePolygoon(gat);
                        opp.Gaten.Add(nieuwGat);
                    }
                    oppervlakken.Add(opp);
                }
                // The next strip starts at the end parameter of this one.
                beginParameter = eindParameter;
            }
            return oppervlakken;
        }

        /// <summary>
        /// BepaalBoundingBox, bepaal de BoundingBox van het DhGeBasisVlakGekromd.
        /// </summary>
        /// <param name="Polygoon">
        /// Ter ondersteuning wordt een Polygoon als parameter meegegeven waar de basislijn van
        /// het DhGeBasisVlakGekromd in ligt.
        /// </param>
        /// <returns>
        /// De BoundingBox van het DhGeBasisVlakGekromd.
        /// </returns>
        public override DhGeBoundingBox BepaalBoundingBox(DhGePolygoon Polygoon)
        {
            DhGeBoundingBox box = Polygoon.BoundingBox;
            DhGePolylijn polylijn = new DhGePolylijn(mBasisLijn);
            DhGeTransformatie trans = new DhGeTransformatie();
            // The box is the base line moved to the lowest local y, joined with the same line
            // moved up again by the height of the polygon.
            trans.Verplaats(box.YMin * mRichting);
            polylijn.Transformeer(trans);
            DhGeBoundingBox boxx = polylijn.BoundingBox;
            trans = new DhGeTransformatie();
            trans.Verplaats(box.Hoogte * mRichting);
            polylijn.Transformeer(trans);
            boxx.Verenig(polylijn.BoundingBox);
            return boxx;
        }

        /// <summary>
        /// BepaalTransformatie, geeft de beste rigide body Transformatie terug nodig voor het
        /// transformeren van het object naar het opgegeven DhGeBasisVlak.
        /// Deze transformatie nodig voor het coincident maken van het object met het 
        /// opgegeven DhGeBasisVlak zonder dat het object vervormt.
        /// </summary>
        /// <param name="Vlak">
        /// DhGeBasisVlak waarnaar getransformeerd moet worden.
        /// </param>
        /// <returns>
        /// Rigide body DhGeTransformatie geordend naar het opgegeven DhGeBasisVlak.
        /// </returns>
        public override DhGeTransformatie BepaalTransformatie(DhGeBasisVlak Vlak)
        {
            // Vlak must be a DhGeBasisVlakGekromd, otherwise the cast throws.
            DhGeBasisVlakGekromd blGekromd = (DhGeBasisVlakGekromd)Vlak;
            DhGeTransformatie trans = new DhGeTransformatie();
            // Opposite directions add a mirror in Z first.
            if (mRichting.Equals(-blGekromd.mRichting))
                trans.SpiegelZ(0);
            DhGeRichting richting =
                new DhGeRichting(mBasisLijn.GeefStartPunt(), blGekromd.mBasisLijn.GeefStartPunt());
            // When the ends do not line up in the same order, the object is also mirrored about
            // its mid length before being moved onto the other end point.
            if (blGekromd.mBasisLijn.GeefEindPunt().Equals((DhGePunt)richting + mBasisLijn.GeefEindPunt()))
                trans.Verplaats(richting);
            else
            {
                // als het start en eind punt verkeerd om zijn dan moet het object
                // ook nog omgespiegelde worden.
                DhGePunt punt = new DhGePunt(mBasisLijn.Lengte() / 2.0, 0, 0);
                trans.SpiegelZ(Math.PI / 2.0, punt);
                richting = new DhGeRichting(mBasisLijn.GeefStartPunt(), blGekromd.mBasisLijn.GeefEindPunt());
                trans.Verplaats(richting);
            }
            return trans;
        }

        /// <summary>
        /// Methode Parametriseer. Maak een verzameling punten in de (0-1) parameterruimte.
        /// Het 0 punt ligt op het randpunt dat het dichtst bij de wereld oorsprong ligt.
        /// In X-richting loopt de coordinatenverdeling van 0-1. Dit om qua traject een juiste 
        /// verdeling te hebben voor de verdere verwerking.
        /// In Y-richting (0 tot 1) loopt over de hoogte van het basisvlak.
        /// Hiervan wordt later de werkelijke hoogte gemaakt.
        /// Dit werkt vergelijkbaar als bij de wand parameterisering.
        /// na de parameterisering heeft het basisvlak X en Y coordinaten tussen 0 en 1.
        /// </summary>
        /// <param name="Motor">
        /// De DhGeParameterMotor die de parameters bevat m.b.t. mate van verfijning van de
        /// gebruiker.
        /// </param>
        /// <param name="LokaleBox">
        /// De LokaleBoundingBox waarin het gekromde basisvlak zich bevindt.
        /// </param>
        /// <returns>
        /// Een DhGeBasisVlakGekromd.
        /// </returns>
        public override DhGeBasisVlak Parametriseer
            (DhGeParameterMotor Motor, DhGeBoundingBox LokaleBox)
        {
            DhGePolylijn pl = mBasisLijn.Parametriseer(Motor);
            DhGeRichting richting = new DhGeRichting(mRichting);
            return new DhGeBasisVlakGekromd(pl, richting);
        }

         /// <summary>
        /// Parametriseer. Oblero versie.
        /// Maak een verzameling punten in de (0-1) parameterruimte.
        /// Het 0 punt ligt op het randpunt dat het dichtst bij de wereld oorsprong ligt.
        /// In X-richting loopt de coordinatenverdeling van 0-1. Dit om qua traject een juiste 
        /// verdeling te hebben voor de verdere verwerking.
        /// In Y-richting (0 tot 1) loopt over de hoogte van het basisvlak.
        /// Hiervan wordt later de werkelijke hoogte gemaakt.
        /// Dit werkt vergelijkbaar als bij de wand parameterisering.
        /// na de parameterisering heeft het basisvlak X en Y coordinaten tussen 0 en 1.
        /// </summary>
        /// <param name="Motor">
        /// De DhGeParameterMotor die de parameters bevat m.b.t. mate van verfijning van de
        /// gebruiker.
        /// </param>
        /// <param name="LokaleBox">
        /// De LokaleBoundingBox waarin het gekromde basisvlak zich bevindt.
        /// </param>
        /// <returns>
        /// Een DhGeBasisVlakGekromd.
        /// </returns>
        public override DhGeBasisVlak Parametriseer
            (DhGeObleroParameterMotor Motor, DhGeBoundingBox LokaleBox)
        {
            DhGePolylijn pl = mBasisLijn.Parametriseer(Motor);
            DhGeRichting richting = new DhGeRichting(mRichting);
            return new DhGeBasisVlakGekromd(pl, richting);
        }

        /// <summary>
        /// Methode TransformeerNaarGlobaal, zet een lokaal punt om naar wereldcoordinaten.
        /// </summary>
        /// <param name="Punt">
        /// Het te transformeren punt in lokale coordinaten.
        /// </param>
        /// <returns>
        /// Het in wereldcoordinaten omgezette punt.
        /// </returns>
        public override DhGePunt TransformeerNaarGlobaal(DhGePunt Punt)
        {
            // Local x is the length along the base line, y the height along the direction, and z
            // the offset along the normal.
            DhGePunt punt = mBasisLijn.GeefPunt(Punt.x) + (DhGePunt)(mRichting * Punt.y);
            // als z van het punt gelijk is aan 0 dan wordt de extra berekening
            // van deze functie overgeslagen.
            if(Math.Abs(Punt.z) > DhGeRichting.HoekTolerantie)
                punt += (DhGePunt)(GeefNormaal(mBasisLijn.GeefPunt(Punt.x)) * Punt.z);
            return punt;
        }

        /// <summary>
        /// Methode TransformeerNaarGlobaal, zet lokale punten om naar wereldcoordinaten.
        /// </summary>
        /// <param name="Punten">
        /// Praktisch hetzelfde als bij de functie hiervoor alleen dan wordt
        /// er een collectie van punten getransformeerd.
        /// </param>
        /// <returns>
        /// Getransformeerde punten.
        /// </returns>
        public override DhGePunten TransformeerNaarGlobaal(DhGePunten Punten)
        {
            DhGePunten pts = new DhGePunten(Punten.Count);
            for (int i = 0; i < Punten.Count; i++)
                pts.Add(TransformeerNaarGlobaal(Punten[i]));
            return pts;
        }

        /// <summary>
        /// Methode TransformeerNaarGlobaal, zet een lokale polylijn om naar wereldcoordinaten.
        /// </summary>
        /// <param name="Polylijn">
        /// Een polylijn waarvoor alle punten getransformeerd moeten
        /// worden.
        /// </param>
        /// <returns>
        /// Getransformeerde Polylijn.
        /// </returns>
        public override DhGePolylijn TransformeerNaarGlobaal(DhGePolylijn Polylijn)
        {
            DhGePolylijn lijnen = new DhGePolylijn();
            for (int i = 0; i < Polylijn.Count; i++)
            {
                DhGeSegment seg = Polylijn[i];
                if (seg is DhGeLijnSegment)
                {
                    DhGeLijnSegment lijn = (DhGeLijnSegment)seg;
                    DhGeRichting richting = lijn.GeefStartRichting();
                    // The local direction of the segment decides the shape: with dx = 0 it is
                    // straight in world space, with dy = dz = 0 it follows the base line, and in
                    // other cases it is sampled.
                    bool rx = Math.Abs(richting.x) < DhGePunt.PuntTolerantie;
                    bool ry = Math.Abs(richting.y) < DhGePunt.PuntTolerantie;
                    bool rz = Math.Abs(richting.z) < DhGePunt.PuntTolerantie;
                    if (rx && ry && rz)
                        throw new LorsaLin.DhException("Lijn van lengte 0 niet toegestaan");
                    if (rx)
                    { 
                        // alleen normaal stuk.
                        DhGePunt begin = TransformeerNaarGlobaal(lijn.BeginPunt);
                        DhGePunt eind = TransformeerNaarGlobaal(lijn.EindPunt);
                        lijnen.AddLijn(begin, eind);
                    }
                    else if (ry && rz)
                    { 
                        // alleen basislijn.
                        DhGePolylijn pl = new DhGePolylijn(mBasisLijn);
                        double xmin = Math.Min(lijn.BeginPunt.x, lijn.EindPunt.x);
                        double xmax = Math.Max(lijn.BeginPunt.x, lijn.EindPunt.x);
                        pl.Fragmenteer(xmin, xmax);
                        // Fragmenteer takes xmin..xmax, so the piece is reversed when the segment
                        // runs back along x.
                        if (lijn.BeginPunt.x > lijn.EindPunt.x)
                            pl.DraaiOm();
                        DhGeTransformatie trans = new DhGeTransformatie();
                        trans.Verplaats(lijn.BeginPunt.y * mRichting);
                        pl.Transformeer(trans);
                        if (Math.Abs(lijn.BeginPunt.z) > DhGePunt.PuntTolerantie)
                            pl = pl.MaakOffset(mRichting, lijn.BeginPunt.z);
                        lijnen.Add(pl);
                    }
                    else 
                    { 
                        // zowel lijn als normaal.
                        int numsplits = Convert.ToInt32(richting.Lengte());
                        if(numsplits > 24)
                            numsplits = 24;
                        DhGeRichting splits = richting * (1.0 / numsplits);
                        DhGePunt punt = TransformeerNaarGlobaal(lijn.BeginPunt);
                        DhGePunten punten = new DhGePunten(numsplits + 1);
                        punten.Add(punt);
                        DhGePunt p = lijn.BeginPunt; 
                        // Takes numsplits - 1 inner points, and the exact end point is added after
                        // the loop.
                        for (int j = 0; j < numsplits - 1; j++)
                        {
                            p += (DhGePunt)splits;
                            DhGePunt q = TransformeerNaarGlobaal(p);
                            punten.Add(q);
                        }
                        DhGePunt eind = TransformeerNaarGlobaal(lijn.EindPunt);
                        punten.Add(eind);
                        lijnen.AddOrExtend(punten);
                    }
                }
                else
                {
                    // Arcs and ellipses are split into at most mSplitsenMax pieces before each
                    // point is mapped.
                    DhGePunten punten = seg.SplitsInLijnen(
                        mSplitsenMax, DhGePunt.PuntTolerantie);
                    DhGePunten newpunten = TransformeerNaarGlobaal(punten);
                    lijnen.Add(newpunten);
                } 
            }
            return lijnen;
        }

        /// <summary>
        /// Methode TransformeerNaarGlobaal, zet lokale polylijnen om naar wereldcoordinaten.
        /// </summary>
        /// <param name="Polylijnen">
        /// Meerdere polylijnen waarvoor alle punten getransformeerd moeten
        /// worden.
        /// </param>
        /// <returns>
        /// Getransformeerde Polylijnen.
        /// </returns>
        public override DhGePolylijnen TransformeerNaarGlobaal(DhGePolylijnen Polylijnen)
        {
            DhGePolylijnen lijnen = new DhGePolylijnen(Polylijnen.Count);
            for (int i = 0; i < Polylijnen.Count; i++)
                lijnen.Add(TransformeerNaarGlobaal(Polylijnen[i]));
            return lijnen;
        }

        /// <summary>
        /// Methode TransformeerNaarLokaal, zet een punt in wereldcoordinaten om naar lokale coordinaten.
        /// </summary>
        /// <param name="Punt">
        /// Het in globale coordinaten gegeven punt.
        /// </param>
        /// <returns>
        /// Het punt in lokale coordinaten.
        /// </returns>
        public override DhGePunt TransformeerNaarLokaal(DhGePunt Punt)
        {
            // The inverse of TransformeerNaarGlobaal: x is the length up to the foot on the base
            // line, while y and z are the offset from that foot along the direction and along the
            // normal.
            DhGePunt nieuwPunt = new DhGePunt();
            DhGePunt projectie = mBasisLijn.Projecteer(Punt);
            nieuwPunt.x = mBasisLijn.Lengte(projectie);
            DhGeRichting richting = new DhGeRichting(projectie , Punt);
            nieuwPunt.y = mRichting.InProduct(richting);
            nieuwPunt.z = GeefNormaal(projectie).InProduct(richting);
            return nieuwPunt;
        }

        /// <summary>
        /// Methode TransformeerNaarLokaal, zet punten in wereldcoordinaten om naar lokale coordinaten.
        /// </summary>
        /// <param name="Punten">
        /// Een collectie van globale coordinaat punten.
        /// </param>
        /// <returns>
        /// De collectie van lokale punten.
        /// </returns>
        public override DhGePunten TransformeerNaarLokaal(DhGePunten Punten)
        {
            DhGePunten pts = new DhGePunten(Punten.Count);
            for (int i = 0; i < Punten.Count; i++)
                pts.Add(TransformeerNaarLokaal(Punten[i]));
            return pts;
        }

        /// <summary>
        /// Methode TransformeerNaarLokaal, zet een polylijn in wereldcoordinaten om naar lokale coordinaten.
        /// </summary>
        /// <param name="Polylijn">
        /// Een polylijn waarvan alle punten getransformeerd moeten
        /// worden.
        /// </param>
        /// <returns>
        /// Getransformeerde Polylijn.
        /// </returns>
        public override DhGePolylijn TransformeerNaarLokaal(DhGePolylijn Polylijn)
        {
            DhGePolylijn lijnen = new DhGePolylijn();
            for (int i = 0; i < Polylijn.Count; i++)
            {
                DhGeSegment seg = Polylijn[i];
                if (seg is DhGeLijnSegment)
                {
                    DhGeLijnSegment lijn = (DhGeLijnSegment)seg;
                    DhGePunt begin = TransformeerNaarLokaal(lijn.BeginPunt);
                    DhGePunt eind = TransformeerNaarLokaal(lijn.EindPunt);
                    DhGeRichting r = new DhGeRichting(begin, eind);
                    bool rx = Math.Abs(r.x) < DhGePunt.PuntTolerantie;
                    bool ry = Math.Abs(r.y) < DhGePunt.PuntTolerantie;
                    bool rz = Math.Abs(r.z) < DhGePunt.PuntTolerantie;
                    if (rx && ry && rz)
                        throw new LorsaLin.DhException("Lijn van lengte 0 niet toegestaan");
                    // A local line with dx = 0 stays one straight segment; all other lines go
                    // through AddOrExtend.
                    if (rx)
                        lijnen.AddLijn(begin, eind);
                    else
                        lijnen.AddOrExtend(begin, eind);
                }
                else if (seg is DhGeBoogSegment)
                {
                    DhGeBoogSegment boog = (DhGeBoogSegment)seg;
                    DhGePunt begin = TransformeerNaarLokaal(boog.BeginPunt);
                    DhGePunt eind = TransformeerNaarLokaal(boog.EindPunt);
                    DhGePunt tp = TransformeerNaarLokaal(boog.TussenPunt);
                    // When y and z are constant at the start, end and middle points, the arc lies
                    // along the base line in local space and becomes a straight x line; in all
                    // other cases it is sampled.
                    bool ry = Math.Abs(begin.y - eind.y) < DhGePunt.PuntTolerantie &&
                              Math.Abs(begin.y - tp.y) < DhGePunt.PuntTolerantie;
                    bool rz = Math.Abs(begin.z - eind.z) < DhGePunt.PuntTolerantie &&
                              Math.Abs(begin.z - tp.z) < DhGePunt.PuntTolerantie;
                    if (ry && rz)
                        lijnen.AddLijn(begin, eind);
                    else
                    {
                        DhGePunten punten = boog.SplitsInLijnen(mSplitsenMax,
                                            DhGePunt.PuntTolerantie);
                        DhGePunten newpunten = TransformeerNaarLokaal(punten);
                        lijnen.Add(newpunten);
                    }
                }
                else if (seg is DhGeEllipsSegment)
                {
                    DhGeEllipsSegment ellips = (DhGeEllipsSegment)seg;
                    DhGePunt begin = TransformeerNaarLokaal(ellips.BeginPunt);
                    DhGePunt eind = TransformeerNaarLokaal(ellips.EindPunt);
                    DhGePunt tp = TransformeerNaarLokaal(ellips.TussenPunt);
                    bool ry = Math.Abs(begin.y - eind.y) < DhGePunt.PuntTolerantie &&
                              Math.Abs(begin.y - tp.y) < DhGePunt.PuntTolerantie;
                    bool rz = Math.Abs(begin.z - eind.z) < DhGePunt.PuntTolerantie &&
                              Math.Abs(begin.z - tp.z) < DhGePunt.PuntTolerantie;
                    if (ry && rz)
                        lijnen.AddLijn(begin, eind);
                    else
                    {
                        DhGePunten punten = ellips.SplitsInLijnen(mSplitsenMax,
                                            DhGePunt.PuntTolerantie);
                        DhGePunten newpunten = TransformeerNaarLokaal(punten);
                        lijnen.Add(newpunten);
                    }
                }
                else
                    throw new LorsaLin.DhException("Illegaal segment type in DhGeBasisVlakGekromd.TransformeerNaarLokaal");
            }
            return lijnen;
        }

        /// <summary>
        /// Methode TransformeerNaarLokaal, zet polylijnen in wereldcoordinaten om naar lokale coordinaten.
        /// </summary>
        /// <param name="Polylijnen">
        /// Meerdere polylijnen waarvan alle punten getransformeerd moeten
        /// worden.
        /// </param>
        /// <returns>
        /// Getransformeerde polylijnen.
        /// </returns>
        public override DhGePolylijnen TransformeerNaarLokaal(DhGePolylijnen Polylijnen)
        {
            DhGePolylijnen lijnen = new DhGePolylijnen(Polylijnen.Count);
            for (int i = 0; i < Polylijnen.Count; i++)
                lijnen.Add(TransformeerNaarLokaal(Polylijnen[i]));
            return lijnen;
        }

        /// <summary>
        /// Methode Snij, snij het gekromde vlak met een plat basisvlak.
        /// </summary>
        /// <param name="BasisVlak">
        /// Een DhGeBasisVlakPlat waarop deze het gekromde vlak wordt
        /// gesneden.
        /// </param>
        /// <returns>
        /// Een collectie van polylijnen die de snijlijn weergeeft
        /// van het gekromde basisvlak met het DhGeBasisVlakPlat.
        /// </returns>
        public override DhGePolylijnen Snij(DhGeBasisVlakPlat BasisVlak)
        {
            DhGePolylijnen polylijnen = new DhGePolylijnen();
            DhGeRichting normaal = BasisVlak.Normaal;
            normaal.Normaliseer();
            // A plane parallel to the sweep direction cuts the surface in straight lines along
            // that direction, one for each point where the base line crosses the plane.
            if (Math.Abs(normaal.InProduct(mRichting)) < DhGeRichting.HoekTolerantie)
            {
                DhGePunten punten = mBasisLijn.Snij(BasisVlak);
                for (int i = 0; i < punten.Count; i++)
                {
                    int max = mBasisLijn.PuntOp(punten[i]);
                    if (max >= 0)
                    {
                        // Each of these lines starts at the crossing point and runs 100 along the
                        // direction.
                        DhGePolylijn pl = new DhGePolylijn(punten[i], mRichting * 100);
                        polylijnen.Add(pl);
                    }
                }
            }
            else
            {
                DhGePolylijn polylijn = new DhGePolylijn();
                for (int nn = 0; nn < mBasisLijn.Count; nn++)
                {
                    DhGeSegment seg = mBasisLijn[nn];
                    // indien gekromd vlak uitbreidt met 100 vermenigvuldigd met richting
                    DhGePunten nieuwPts = new DhGeLijnSegment(seg.BeginPunt,
                        100 * mRichting).SnijOneindig(BasisVlak);
                    if (nieuwPts.Count == 0)
                        throw new LorsaLin.DhException("Geen snijpunten gevonden in DhGeBasisVlakGekromd.Snij");
                    DhGePunt p = nieuwPts[0];
                    nieuwPts = new DhGeLijnSegment(seg.EindPunt,
                        100 * mRichting).SnijOneindig(BasisVlak);
                    if (nieuwPts.Count == 0)
                        throw new LorsaLin.DhException("Geen snijpunten gevonden in DhGeBasisVlakGekromd.Snij");
                    DhGePunt p2 = nieuwPts[0];

                    DhGeSegment nieuw = null;
                    if (seg is DhGeLijnSegment)
                    {
                        // A straight segment whose ends land on the same point adds nothing to the
                        // cut.
                        if (!p.Equals(p2))
                            nieuw = new DhGeLijnSegment(p, p2);
                    }
                    else if (seg is DhGeBoogSegment)
                    {
                        DhGeBoogSegment boog = (DhGeBoogSegment)seg;
                        DhGePunten nieuwPts2 = new DhGeLijnSegment(boog.TussenPunt,
                            100 * mRichting).SnijOneindig(BasisVlak);
                        if (nieuwPts2.Count == 0)
                            throw new LorsaLin.DhException("Geen snijpunten gevonden in DhGeBasisVlakGekromd.Snij");
                        DhGePunt pTussen = nieuwPts2[0];
                        // A zero cross product means the plane normal is parallel to the sweep
                        // direction, so the cut is a copy of the arc moved onto the plane.
                        DhGeRichting richting = normaal.UitProduct(mRichting);
                        if (richting.Lengte() < DhGeRichting.HoekTolerantie)
                        {
                            DhGeTransformatie moveTrans = new DhGeTransformatie();
                            boog = (DhGeBoogSegment)boog.Copy();
                            moveTrans.VerplaatsRelatief(boog.BeginPunt, p);
                            boog.Transformeer(moveTrans);
                            nieuw = boog;
                        }
                        else
                        {
                            richting.Normaliseer();
                            DhGeRichting dichtheid = normaal.UitProduct(richting);
                            dichtheid.Normaliseer();
                            DhGeRichting oriNormaalBoog = boog.Normaal;
                            oriNormaalBoog.Normaliseer();
                            DhGeRichting oriDichtheidBoog = dichtheid;
                            // om de hoogzittende punten te compenseren
                            // moeten we de punten uitrekken.
                            // bepaal stukje omhoog via cosinus(hoek tussen normaals)
                            double extraBoog =
                                (Math.Abs(1 / normaal.InProduct(oriNormaalBoog)) - 1) * 100;
                            // A stretch of about zero means the normals are parallel, and the
                            // result is a circle, not an ellipse; this branch throws in that case.
                            if (extraBoog < DhGeRichting.HoekTolerantie)
                                throw new LorsaLin.DhException("Ellips is cirkel in DhGeBasisVlakGekromd.Snij");
                            DhGePunt newHoogte = p + (DhGePunt)(extraBoog * oriDichtheidBoog);
                            nieuw = new DhGeEllipsSegment(p, pTussen, newHoogte, p2);
                        }
                    }
                    else if (seg is DhGeEllipsSegment)
                    {
                        // splits in 5 punten in lengte richting
                        DhGePunten punten = ((DhGeEllipsSegment)seg).Geef5Punten();
                        for (int i = 0; i < punten.Count; i++)
                        {
                            DhGePunten nieuwPts3 = new DhGeLijnSegment(punten[i],
                                100 * mRichting).SnijOneindig(BasisVlak);
                            if (nieuwPts3.Count == 0)
                                throw new LorsaLin.DhException("Geen snijpunten gevonden in DhGeBasisVlakGekromd.Snij");
                            punten[i] = nieuwPts3[0];
                        }
                        DhGeEllipsSegment ellips = new DhGeEllipsSegment(punten);
                        if (ellips.IsCirkel())
                            nieuw = ellips.MaakCirkel();
                        else
                            nieuw = ellips;
                    }
                    if (nieuw != null)
                        polylijn.Add(nieuw);
                }
                polylijnen.Add(polylijn);
            }
            return polylijnen;
        }

        /// <summary>
        /// Methode Snij, snij het gekromde vlak met een ander gekromd basisvlak.
        /// </summary>
        /// <param name="BasisVlak">
        /// Een DhGeBasisVlakGekromd waarop deze het gekromde vlak wordt
        /// gesneden.
        /// </param>
        /// <returns>
        /// Een collectie van polylijnen die de snijlijn weergeeft
        /// van het gekromde basisvlak met het gekromde DhGeBasisVlakGekromd.
        /// </returns>
        public override DhGePolylijnen Snij(DhGeBasisVlakGekromd BasisVlak)
        {
            DhGePolylijnen polylijnen = new DhGePolylijnen();
            // snijlijn lijnen parallel aan y
            if (mRichting.Equals(BasisVlak.mRichting) ||
                mRichting.Equals(-BasisVlak.mRichting))
            {
                DhGePolygoon pl = new DhGePolygoon(mBasisLijn);
                DhGeBasisVlakPlat vlak = pl.GeefBasisVlak();
                if (vlak == null)
                    throw new LorsaLin.DhException
                        ("Basislijn ligt niet in één vlak in DhGeBasisVlakGekromd.Snij");
                DhGePolylijnen snijlijnen = BasisVlak.Snij(vlak);
                // Exactly one section of the other surface with the plane of this base line is
                // expected; none or several throws.
                if (snijlijnen.Count != 1)
                    throw new LorsaLin.DhException
                        ("Basisvlak snijdt Basislijn niet in DhGeBasisVlakGekromd.Snij");
                DhGePunten punten = mBasisLijn.Snij(snijlijnen[0]);
                for (int i = 0; i < punten.Count; i++)
                {
                    // The line is given a fixed length of 100 along the direction, not the real
                    // height of the surface.
                    DhGePolylijn pol = new DhGePolylijn(punten[i],
                        punten[i] + (DhGePunt)(100 * mRichting));
                    polylijnen.Add(pol);
                }
            }
            else
            {
                // opsplitsen basislijnen
                DhGePunten punten = mBasisLijn.SplitsInLijnen(
                    mSplitsenMax, DhGePunt.PuntTolerantie);
                DhGePunten lijnPunten =
                    BasisVlak.mBasisLijn.SplitsInLijnen(
                    mSplitsenMax, DhGePunt.PuntTolerantie);
                ArrayList vlakken = new ArrayList(lijnPunten.Count - 1);
                ArrayList dichtheden = new ArrayList(lijnPunten.Count - 1);
                // Each piece of the other base line becomes a flat strip spanned by that surface's
                // direction and the piece; its length is kept as the clip bound 'de'.
                for (int i = 0; i < lijnPunten.Count - 1; i++)
                {
                    DhGeRichting richting = new DhGeRichting(lijnPunten[i], lijnPunten[i + 1]);
                    double dichtheid = richting.Lengte();
                    DhGeBasisVlakPlat vlak = new DhGeBasisVlakPlat(
                        BasisVlak.mRichting, richting, lijnPunten[i]);
                    vlakken.Add(vlak);
                    dichtheden.Add(dichtheid);
                }
                // Each piece of this base line becomes a flat strip, and each strip is intersected
                // with every strip of the other surface, so the work grows as the product of both
                // point counts.
                for (int i = 0; i < punten.Count - 1; i++)
                {
                    DhGeRichting ri = new DhGeRichting(punten[i], punten[i + 1]);
                    double di = ri.Lengte();
                    DhGeBasisVlakPlat punt = new DhGeBasisVlakPlat(mRichting, ri, punten[i]);
                    // punt vlak snijden met basislijntjes
                    for (int j = 0; j < lijnPunten.Count - 1; j++)
                    {
                        double de = (double)dichtheden[j];
                        DhGeBasisVlakPlat klijn = (DhGeBasisVlakPlat)vlakken[j];
                        DhGeLijnSegment snijLijn = punt.SnijOneindig(klijn);
                        if (snijLijn == null)
                            throw new LorsaLin.DhException
                                ("Vlakken snijden niet in DhGeBasisVlakGekromd.Snij");
                        DhGePunt qq = punt.TransformeerNaarLokaal(snijLijn.BeginPunt);
                        DhGePunt ss = punt.TransformeerNaarLokaal(snijLijn.EindPunt);
                        // A cut line with almost equal local y at both ends runs along the strip
                        // instead of across it, and dividing by ss.y - qq.y would then blow up.
                        if (Math.Abs(qq.y - ss.y) < DhGeRichting.HoekTolerantie2)
                            throw new LorsaLin.DhException
                               ("Vlakken snijden niet in DhGeBasisVlakGekromd.Snij");
                        // Extends the cut line to where it crosses local y = 0 and y = di, so it
                        // spans exactly the height of this strip; for example qq = (1, 1), ss =
                        // (3, 2) and di = 4 give l = (-1, 0) and r = (7, 4).
                        DhGePunt l = new DhGePunt(qq.x - qq.y * (ss.x - qq.x) /
                            (ss.y - qq.y), 0, 0);
                        DhGePunt r = new DhGePunt(qq.x + (di - qq.y) * (ss.x - qq.x) /
                            (ss.y - qq.y), di, 0);
                        snijLijn.BeginPunt = punt.TransformeerNaarGlobaal(l);
                        snijLijn.EindPunt = punt.TransformeerNaarGlobaal(r);
                        qq = klijn.TransformeerNaarLokaal(snijLijn.BeginPunt);
                        ss = klijn.TransformeerNaarLokaal(snijLijn.EindPunt);
                        if (Math.Abs(qq.y - ss.y) < DhGeRichting.HoekTolerantie2)
                            throw new LorsaLin.DhException
                                ("Vlakken snijden niet in DhGeBasisVlakGekromd.Snij");
                        // The cut line is clipped to 0 < y < de in the frame of the other
                        // surface's strip, so only the part lying on both strips is kept; a
                        // segment that lies wholly outside either bound is dropped.
                        bool zet = true;
                        // snijlijn knippen tot alle y > 0,
                        if ((qq.y <= 0) && (ss.y <= 0))
                            zet = false;
                        else if ((qq.y > 0) && (ss.y > 0))
                        { }
                        else if (qq.y <= 0)
                            qq = new DhGePunt(qq.x - qq.y * (ss.x - qq.x) /
                                (ss.y - qq.y), 0, 0);
                        else
                            ss = new DhGePunt(qq.x - qq.y * (ss.x - qq.x) /
                                (ss.y - qq.y), 0, 0);
                        // snijlijn knippen tot alle y < de
                        if (zet)
                        {
                            if (qq.y >= de && ss.y >= de)
                                zet = false;
                            else if (qq.y < de && ss.y < de)
                            { }
                            else if (qq.y >= de)
                                qq = new DhGePunt(qq.x + (de - qq.y) * (ss.x - qq.x) /
                                    (ss.y - qq.y), de, 0);
                            else
                                ss = new DhGePunt(qq.x + (de - qq.y) * (ss.x - qq.x) /
                                    (ss.y - qq.y), de, 0);
                        }
                        // Clipping can shrink a segment to a single point, and that point is not
                        // added as a line.
                        if (zet && qq.Equals(ss))
                            zet = false;
                        if (zet)
                        {
                            snijLijn.BeginPunt = klijn.TransformeerNaarGlobaal(qq);
                            snijLijn.EindPunt = klijn.TransformeerNaarGlobaal(ss);
                            DhGePolylijn pol = new DhGePolylijn(snijLijn);
                            polylijnen.Add(pol);
                        }
                    }
                }
                // Each strip pair adds its own short piece, and those pieces are joined into
                // longer polylines here.
                polylijnen.PlakAanElkaar();
            }
            return polylijnen;
        }

        /// <summary>
        /// XMLRead. Lees DhGeBasisVlakGekromd
        /// uit XML formaat.
        /// </summary>
        /// <param name="Node">
        /// XML node.
        /// </param>
        public override void XmlRead(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement el = DhXml.XmlGetElement(Node);
            int versie = DhXml.XmlReadVersion(el, 1, mKlasseNaam);
            // The base class data is read from the first child, matching XmlWrite, which writes it
            // before BasisLijn and Richting.
            base.XmlRead(el.FirstChild);
            if (versie == 1)
            {
                // The version 1 layout has BasisLijn as child 1 and Richting as child 2, after the
                // base data.
                System.Xml.XmlElement elem = DhXml.XmlGetElement(el, 1, "BasisLijn", mKlasseNaam);
                mBasisLijn = new DhGePolylijn();
                mBasisLijn.XmlRead(elem);
                System.Xml.XmlElement elem1 = DhXml.XmlGetElement(el, 2, "Richting", mKlasseNaam);
                mRichting = new DhGeRichting();
                mRichting.XmlRead(elem1);
            }
        }

        /// <summary>
        /// XMLWrite. Schrijf DhGeBasisVlakGekromd
        /// naar XML formaat.
        /// </summary>
        /// <param name="ParentNode">
        /// XML node.
        /// </param>
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement el = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(el, 1);
            base.XmlWrite(el);
            System.Xml.XmlElement elem = DhXml.XmlCreateElement(el, "BasisLijn");
            mBasisLijn.XmlWrite(elem);
            System.Xml.XmlElement elem1 = DhXml.XmlCreateElement(el, "Richting");
            mRichting.XmlWrite(elem1);
        }
    }
}
