using System.Collections.Generic;
using DhGeometrie;
using GalreLin;
using DhObject;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhGebouwModel;
using TelroRix;

namespace DhInvoegen
{
    /// <summary>
    /// De invoeging onder een kozijn
    /// </summary>
    public class DhInvoegOnder : DhInvoegKant
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DhInvoegOnder()
            :base()
        {
            mIntermediairOnder = null;
            mDorpel = null;
            mLood = null;
            mVensterbank = null;
            mOverlapVensterbankBinnenblad = 0;
        }

        /// <summary></summary>
        public DhInvoegIntermediairOnder IntermediairOnder
        {
            get { return mIntermediairOnder ; }
            set { mIntermediairOnder = value; }
        }

        /// <summary></summary>
        public override DhInvoegIntermediair Intermediair
        {
            get { return mIntermediairOnder; }
        }

        /// <summary></summary>
        public DhInvoegDorpel Dorpel
        {
            get { return mDorpel; }
            set { mDorpel = value; }
        }

        /// <summary></summary>
        public DhInvoegLood Lood
        {
            get { return mLood; }
            set { mLood = value; }
        }

        /// <summary></summary>
        public DhInvoegVensterbank Vensterbank
        {
            get { return mVensterbank; }
            set { mVensterbank = value; }
        }

        /// <summary></summary>
        public double OverlapVensterbankBinnenblad
        {
            get { return mOverlapVensterbankBinnenblad; }
            set { mOverlapVensterbankBinnenblad = value; }
        }

        /// <summary></summary>
        public override DhGeometrie.DhGeTransformatie InvoegObjectTrans
        {
            get
            {
                // The frame axes are permuted: the negated local normal becomes x, local y stays
                // y, local x becomes z, and the origin is negated.
                return new DhGeometrie.DhGeTransformatie(
                    (DhGePunt)(-InvoegPunten.LokaalStelsel.Normaal), // x-as
                    (DhGePunt)InvoegPunten.LokaalStelsel.YAs, // y-as
                    (DhGePunt)InvoegPunten.LokaalStelsel.XAs, // z-as
                    -InvoegPunten.LokaalStelsel.Oorsprong);// oorsprong
            }
        }

        /// <summary> Bepaal een geschikte plaats voor het intermediair </summary>
        public override double MaakStandaardOplossing(DhInvoeging Invoeging, ref DhBereikInterval IntervalVoorkantSpouwlatTotReferentieVlakKozijn, double AfstandVoorkantSpouwlatTotReferentieVlakKozijn)
        {
            if (ComplicerendeKnoop == null && Invoeging.Kozijn != null && Invoeging.Schil != null)
            {
                List<DhInvoegStatus> lijst = GeefGeschikteIntermediairs(Invoeging);
                if (lijst.Count > 0)
                {
                    int index = 0;
                    // Prefer the first candidate that needs no conversion; if every candidate
                    // needs one, fall back to the first in the list.
                    while (index < lijst.Count && lijst[index].HoeftNietOmgezetTeWorden == false)
                        index++;
                    if (index == lijst.Count)
                        index = 0;
                    DhInvoegStatus status = lijst[index];

                    // IntermediairOnder aanmaken
                    this.IntermediairOnder = (DhInvoegMagazijn.
                        KopieerIntermediairOnderNaarInstantie(
                            status.Intermediair as DhInvoegIntermediairOnder,
                            Invoeging.InstantiesModel));

                    // Vensterbank aanmaken
                    List<DhInvoegVensterbank> vensterbanken = DhInvoegMagazijn.GeefAbstracteVensterbanken();
                    // With no abstract windowsill in the catalogue the side simply has none;
                    // otherwise the first one is copied into the instance model.
                    if (vensterbanken.Count == 0)
                        mVensterbank = null;
                    else
                        mVensterbank = DhInvoegMagazijn.KopieerVensterbankNaarInstantie(vensterbanken[0], Invoeging.InstantiesModel);

                    // bepalen plaats andere onderdelen
                    Oplossing = OplossingsType.Aangepast;
                    DhBereikInterval VoorkantSpouwlatTotReferentieVlakKozijn = new DhBereikInterval();
                    double voorkantSpouwlat = BepaalVoorkantSpouwlat(Invoeging, out VoorkantSpouwlatTotReferentieVlakKozijn);

                    // check of de oplossing overeenstemt met de juiste afstand tot het referentievlak kozijn
                    IntervalVoorkantSpouwlatTotReferentieVlakKozijn = IntervalVoorkantSpouwlatTotReferentieVlakKozijn.
                        BepaalDoorsnede(VoorkantSpouwlatTotReferentieVlakKozijn) as DhBereikInterval;

                    // NaN means no distance was fixed earlier, so the newly computed front of the
                    // cavity batten is returned as is.
                    if (double.IsNaN(AfstandVoorkantSpouwlatTotReferentieVlakKozijn))
                    {// niet al eerder berekend; dus die gewoon teruggeven
                        return voorkantSpouwlat;
                    }
                    else
                    {// al eerder berekend; teruggeven als hij ook klopt met de berekening hierboven
                        // A distance fixed earlier is kept only if it still lies inside the
                        // narrowed interval; otherwise the new value replaces it.
                        if (IntervalVoorkantSpouwlatTotReferentieVlakKozijn.VoldoetWaarde(AfstandVoorkantSpouwlatTotReferentieVlakKozijn))
                            return AfstandVoorkantSpouwlatTotReferentieVlakKozijn;
                        else
                            return voorkantSpouwlat;
                    }

                }
            }
            // Reached when a complicating node exists, the frame or shell is missing, or no
            // suitable intermediate is found; the base class then decides.
            return base.MaakStandaardOplossing(Invoeging, ref IntervalVoorkantSpouwlatTotReferentieVlakKozijn, AfstandVoorkantSpouwlatTotReferentieVlakKozijn);
        }

        /// <summary> update de muurafwerking om te passen bij de nieuwe plaatsing van de elementen</summary>
        public override void VerwerkOplossing(DhInvoeging Invoeging)
        {
            if (Oplossing != OplossingsType.Bestaand)
            {// niet standaard -> dus aangepast, dan ook een mogelijk andere dorpel selecteren
                // eerst die van de oplossings punten, want na het verwijderen van de intermediair
                // kloppen deze punten niet meer
                DhInvoegPunten oplossingPunten = BepaalOplossingsPunten(Invoeging);

                DhGePunt oplossingsVoorkant = oplossingPunten.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
                // The cavity thickness is the vertical gap between the outer face of the outer
                // leaf and the front of the cavity batten, taken as absolute so the direction of y
                // does not matter.
                double spouwDikte = System.Math.Abs(oplossingPunten.GeefPunt(InvoegPuntType.BuitenkantBuitenblad).y - oplossingsVoorkant.y);

                // An existing sill is dropped when there is no intermediate or it no longer suits
                // the intermediate's sill type and the current cavity thickness.
                if (mDorpel != null)
                {
                    if (mIntermediairOnder == null)
                        mDorpel = null;
                    else if (mDorpel.IsGeschikt(mIntermediairOnder.DorpelType, spouwDikte) == false)
                        mDorpel = null;
                }

                if (mDorpel == null && mIntermediairOnder != null)
                {// selecteer nieuwe
                    List<DhInvoegDorpel> dorpels = DhInvoegMagazijn.GeefAbstracteDorpels(mIntermediairOnder.DorpelType, spouwDikte);
                    // If no catalogue sill fits the sill type and cavity thickness, the sill stays
                    // null and no sill length is set below.
                    if (dorpels.Count > 0)
                        mDorpel = DhInvoegMagazijn.KopieerDorpelNaarInstantie(dorpels[0], Invoeging.InstantiesModel, spouwDikte);
                }

                // Sill, intermediate and windowsill all get the length of the extrusion segment so
                // they run the full width of the opening.
                if (mDorpel != null)
                    mDorpel.Instantie.ZetEigenschap(GalreLin.Property.PartLength, ExtrusieSegment.Lengte());
                if (mIntermediairOnder != null)
                    mIntermediairOnder.Instantie.ZetEigenschap(GalreLin.Property.PartLength, ExtrusieSegment.Lengte());
                if (mVensterbank != null)
                    mVensterbank.Instantie.ZetEigenschap(GalreLin.Property.PartLength, ExtrusieSegment.Lengte());
            }
        }

        /// <summary> controleer of de toegekende oplossing een valide is, zie ook Valideren in DhAansluiting </summary>
        public override bool IsValideOplossing(DhInvoeging Invoeging, double AfstandVoorkantSpouwlatTotReferentieVlakKozijn)
        {
            // gegeven de gewijzigde afstand van de voorkant spouwlat tot het kozijn zelf (dus gat columbus e.d.)
            // zal opnieuw moeten worden gecontroleerd of de ingestelde oplossing (met daarin nog steeds de afstand van 
            // de voorkant spouwlat tot het Referentievlak Kozijn) nog steeds geldig is of niet
            // dit gaan we hier dan ook eerst doen (kort door de bocht gezegd
            if (Oplossing != OplossingsType.Bestaand)
            {
                DhBereikInterval VoorkantSpouwlatTotReferentieVlakKozijn = new DhBereikInterval();
                BepaalVoorkantSpouwlat(Invoeging, out VoorkantSpouwlatTotReferentieVlakKozijn);
                // If the stored distance falls outside the range this side now allows, the
                // solution is rejected without asking the base class.
                if (VoorkantSpouwlatTotReferentieVlakKozijn.VoldoetWaarde(AfstandVoorkantSpouwlatTotReferentieVlakKozijn) == false)
                    return false;
            }

            return base.IsValideOplossing(Invoeging, AfstandVoorkantSpouwlatTotReferentieVlakKozijn);

        }

        /// <summary> Geef geschikte intermediarien voor dit object </summary>
        public override List<DhInvoegStatus> GeefGeschikteIntermediairs(DhInvoeging Invoeging)
        {
            DhInvoegPunten basisPunten = BepaalBasisPunten(Invoeging);
            return DhInvoegMagazijn.GeefGeschikteIntermediairsOnder(Invoeging.Schil.SchilType, KozijnStijlType, basisPunten);
        }


        /// <summary>  Geef geschikte dorpels </summary>
        public List<DhInvoegDorpel> GeefGeschikteDorpels()
        {
            // Without an intermediate there is no sill type, so an empty list is returned rather
            // than null.
            if (mIntermediairOnder == null)
                return new List<DhInvoegDorpel>();
            else
                return DhInvoegMagazijn.GeefDorpels(mIntermediairOnder.DorpelType);
        }

        /// <summary> Bepaal de punten </summary>
        public override DhInvoegPunten BepaalBasisOplossingsPunten(DhInvoeging Invoeging)
        {
            DhInvoegPunten result = BepaalBasisPunten(Invoeging);
            DhGeRichting xAs = result.LokaalStelsel.XAs;

            // In the standard solution the inner face of the outer leaf, the outer face of the
            // inner leaf and the end of the insulation each move back by the gap margin along x,
            // which cuts the corner; the latter two may be absent and are then skipped.
            if (Oplossing == OplossingsType.Bestaand)
            {// we gaan dan de hoek afslijpen
                DhGePunt p = result.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                p -= GeefGatMarge() * xAs;
                result.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, p);

                DhGePunt p2 = result.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                if (p2 != null)
                {
                    p2 -= GeefGatMarge() * xAs;
                    result.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, p2);
                }

                DhGePunt p3 = result.GeefPunt(InvoegPuntType.EindIsolatie);
                if (p3 != null)
                {
                    p3 -= GeefGatMarge() * xAs;
                    result.ZetPunt(InvoegPuntType.EindIsolatie, p3);
                }
            }
            else
            {// we gaan dan eerst de basispunten op de juiste plaats krijgen
             // daarvoor wordt gebruikt gemaakt van de punten op het kozijn zelf
             // deze techniek wordt steeds gebruikt bij aansluitingen onder in een kozijn

                // bepaal de afstand van de punten op het Referentievlak kozijn tot het kozijn
                DhGePunt PtReferentie = result.GeefPunt(InvoegPuntType.AansluitingKozijn);
                // Only the x-component of the frame connection point is kept, so adding it shifts
                // intermediate points along x while leaving y and z alone. For example, with
                // x-axis (1,0,0) and connection point (30,5,2) the shift is (30,0,0).
                DhGePunt AfstandVectorReferentie = xAs.InProduct(PtReferentie) * xAs;

                // bepaal de punten op basis van de punten op het kozijn
                if (mIntermediairOnder != null && mIntermediairOnder.InvoegPunten != null)
                {// ook als hij niet bestaat
                    DhGePunt PtIntermediair = mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);

                    if (PtIntermediair != null)
                    {
                        // eerst van deze de plaats bepalen
                        DhGePunt siloPt = result.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);

                        // bepalen effectief punt
                        DhGePunt loc = PtIntermediair + AfstandVectorReferentie;

                        // overschrijven level van siloPt op loc
                        loc.y = siloPt.y;

                        // opslaan in result
                        result.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, loc);

                        // idem voor Buitenkant Buitenblad
                        siloPt = result.GeefPunt(InvoegPuntType.BuitenkantBuitenblad);
                        loc = PtIntermediair + AfstandVectorReferentie;
                        loc.y = siloPt.y;
                        result.ZetPunt(InvoegPuntType.BuitenkantBuitenblad, loc);
                    }
                }

                if (mIntermediairOnder != null && mIntermediairOnder.InvoegPunten != null)
                {
                    DhGePunt PtIntermediair = mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                    if (PtIntermediair != null)
                    {// bij systeem 5 (bijv) geen buitenkant binnenblad

                        DhGePunt siloPt = result.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                        // When the wall has no such point, the shifted intermediate point is used
                        // whole, including its own height.
                        if (siloPt == null)
                            result.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, PtIntermediair + AfstandVectorReferentie);

                        else
                        {
                            DhGePunt loc = PtIntermediair + AfstandVectorReferentie;
                            loc.y = siloPt.y;
                            result.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, loc);
                        }

                        // idem voor binnenkant binnenblad
                        DhGePunt bbPt = result.GeefPunt(InvoegPuntType.BinnenkantBinnenblad);
                        if (bbPt != null)
                        {
                            DhGePunt loc = PtIntermediair + AfstandVectorReferentie;
                            loc.y = bbPt.y;
                            result.ZetPunt(InvoegPuntType.BinnenkantBinnenblad, loc);
                        }
                    }
                }

                // idem voor EindIsolatie 
                if (mIntermediairOnder != null && mIntermediairOnder.InvoegPunten != null)
                {
                    DhGePunt PtIntermediair = mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.EindIsolatie);
                    if (PtIntermediair != null)
                    {// bij systeem 6 bijv geen EindIsolatie
                        DhGePunt siloPt = result.GeefPunt(InvoegPuntType.EindIsolatie);
                        if (siloPt == null)
                            result.ZetPunt(InvoegPuntType.EindIsolatie, PtIntermediair + AfstandVectorReferentie);
                        else
                        {
                            DhGePunt loc = PtIntermediair + AfstandVectorReferentie;
                            loc.y = siloPt.y;
                            result.ZetPunt(InvoegPuntType.EindIsolatie, loc);
                        }
                    }
                }

                // bij binnenpuien wordt de afstand tot de vensterbank bepaald
                // bij getwolste met isolatie wordt met behulp van voorkant kozijn bepaald
                if (mIntermediairOnder != null
                    && mIntermediairOnder.InvoegPunten != null
                    && mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.EindAftimmerlat) != null)
                {
                    double Breedte;
                    if (mVensterbank == null)
                    {
                        Breedte = new DhInvoegVensterbank().Breedte;
                    }
                    else
                        Breedte = mVensterbank.Breedte;

                    // The end of the trim batten lies below the outer face of the inner leaf: back
                    // by the windowsill overlap along x and down by the windowsill width. A
                    // default windowsill supplies the width when none is set.
                    DhGePunt siloPt = result.GeefPunt(InvoegPuntType.BuitenkantBinnenblad)
                        - (mOverlapVensterbankBinnenblad * xAs)
                        + new DhGePunt(0, -Breedte, 0);
                    DhGePunt beginAftimmerlat = result.GeefPunt(InvoegPuntType.BeginAftimmerlat);
                    // The end is never allowed below the start of the trim batten, within point
                    // tolerance.
                    if (siloPt.y < beginAftimmerlat.y - DhGePunt.PuntTolerantie)
                    {
                        siloPt.y = beginAftimmerlat.y;
                    }
                    result.ZetPunt(InvoegPuntType.EindAftimmerlat, siloPt);

                }

                // bij binnenpuien geschoren worden de siloPunten ook verschoven, vandaar 2.  keer siloPunt
                if (mIntermediairOnder != null && mIntermediairOnder.InvoegPunten != null)
                {
                    DhGePunt PtIntermediair = mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenbladAansluitingFolie);
                    if (PtIntermediair != null)
                    {// bij sommige siloElementen niet aanwezig
                        PtIntermediair += AfstandVectorReferentie;
                        result.ZetPunt(InvoegPuntType.BuitenkantBinnenbladAansluitingFolie, PtIntermediair);
                    }
                }

                // idem voor het punt mbt het lood
                if (mIntermediairOnder != null && mIntermediairOnder.InvoegPunten != null)
                {
                    DhGePunt PtIntermediair = mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.BeginLood);
                    if (PtIntermediair != null)
                    {// bij sommige siloElementen niet aanwezig
                        // The lead start point is taken directly from the intermediate without the
                        // reference shift.
                        result.ZetPunt(InvoegPuntType.BeginLood, PtIntermediair);
                    }
                }

            }// if oplossing !
            return result;
        }

        /// <summary> Bepaal de oplossingspunten </summary>
        /// <param name="Invoeging"></param>
        /// <returns></returns>
        public override DhInvoegPunten BepaalOplossingsPunten(DhInvoeging Invoeging)
        {// idem als basispunten, maar dan inclusief spouwlat
            DhInvoegPunten result = BepaalBasisOplossingsPunten(Invoeging);
            DhGeRichting XAs = result.LokaalStelsel.XAs;

            // bepaal de afstand van de punten op het Referentievlak kozijn tot het kozijn
            DhGePunt PtKozijn = result.GeefPunt(InvoegPuntType.AansluitingKozijn);
            DhGePunt AfstandVectorReferentie = XAs.InProduct(PtKozijn) * XAs;

            if (Oplossing != OplossingsType.Bestaand)
            {
                // verwijzen obv PtKozijn
                if (mIntermediairOnder != null && mIntermediairOnder.InvoegPunten != null)
                {
                    DhGePunt PtIntermediair = mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
                    if (PtIntermediair != null)
                    {
                        // plaatsen dus op de aangegeven afstand dan toekennen
                        DhGePunt PtReferentievlakKozijn = result.GeefPunt(InvoegPuntType.ReferentievlakKozijn);

                        DhGePunt voorkantSpouwlat = PtIntermediair + AfstandVectorReferentie;

                        // toewijzen
                        voorkantSpouwlat.y = Invoeging.AfstandVoorkantSpouwlatTotReferentieVlakKozijn + PtReferentievlakKozijn.y;

                        result.ZetPunt(InvoegPuntType.VoorkantSpouwlat, voorkantSpouwlat);
                    }
                }
                // intermediair plaatsen op eindisolatie
                if (mIntermediairOnder != null && mIntermediairOnder.InvoegPunten != null
                    && mIntermediairOnder.InvoegPunten.GeefPunt(InvoegPuntType.EindIsolatie) != null)
                {
                    DhGePunt PtEindIsolatie = result.GeefPunt(InvoegPuntType.EindIsolatie);
                    PtEindIsolatie = mIntermediairOnder.VoorspelPlaatsPunt(PtEindIsolatie, result);
                    result.ZetPunt(InvoegPuntType.EindIsolatie, PtEindIsolatie);
                }

                // plaats binnenkant buitenblad via het plaatsen van de EindIsolatie
                DhGePunt PtEindIsolatieTemp = result.GeefPunt(InvoegPuntType.EindIsolatie);
                if (PtEindIsolatieTemp != null)
                {
                    DhGePunt PtBuitenkantBinnenblad = result.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                    // Only x and z are copied from the insulation end; y stays on the inner face
                    // of the outer leaf.
                    PtBuitenkantBinnenblad.x = PtEindIsolatieTemp.x;
                    PtBuitenkantBinnenblad.z = PtEindIsolatieTemp.z;
                    result.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, PtBuitenkantBinnenblad);
                }

                // plaats verjonging aan de hand van de plaatsing van intermedaire
                Verjonging.IsNodig = false;
                if (PtEindIsolatieTemp != null)
                {
                    DhGePunt PtVP = result.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
                    if (PtVP != null && mIntermediairOnder != null)
                    {
                        double SilodikteDiv2 = mIntermediairOnder.AfstandVoorkantSpouwlatBinnenkantBuitenblad;
                        // The checked band runs the batten-to-outer-leaf distance above and below
                        // the front of the batten.
                        if (Invoeging.Schil.HindertSpouw(PtVP.y - SilodikteDiv2, PtVP.y + SilodikteDiv2))
                        {
                            // This moves only the local copy by 100 along x; the stored insulation
                            // end point is left unchanged.
                            PtEindIsolatieTemp += 100.0 * XAs;
                            // verplaats de XAs 10 cm, maar wordt later gecorrigeerd door het lood
                            Verjonging.IsNodig = true;
                        }
                    }// if PtVP
                }// if PtEindIsolatie

                // Punt voor 2600
                if (mVensterbank != null)
                {
                    // A copy is used so the start point of the trim batten in the result is not
                    // changed as well.
                    DhGePunt eindAftimmerlat = result.GeefPunt(InvoegPuntType.BeginAftimmerlat).Copy() as DhGePunt;
                    DhGePunt bbPt = result.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                    if (bbPt != null)
                    {
                        eindAftimmerlat.x = bbPt.x;
                        eindAftimmerlat.z = bbPt.z;
                    }
                    // The height is the shell thickness plus 50, independent of the other points.
                    eindAftimmerlat.y = Invoeging.Schil.Dikte + 50;
                    result.ZetPunt(InvoegPuntType.EindAftimmerlat, eindAftimmerlat);
                }

            }// if Oplossing
            return result;
        }


        /// <summary> Voeg de referentiegeometrie die specifiek is voor dit intermediair toe </summary>
        public override void VoegGeometrieToe(DhGeometrie.DhGeGeometrie Container, DhInvoeging Invoeging, DhInvoegPunten OplossingPunten)
        {
            // The standard solution adds no extra geometry of its own.
            if (Oplossing == OplossingsType.Bestaand)
                return;


            // volgorde is relevant in verband met toedeling videirechten
            if (mDorpel != null)
            {
                mDorpel.VoegGeometrieToe(Container, this, OplossingPunten);

                // we sluiten deze alleen af als de dorpel aanwezig is 
                if (mLood != null)
                    mLood.VoegGeometrieToe(Container, mDorpel, OplossingPunten);
            }

            if (mVensterbank != null)
                mVensterbank.VoegGeometrieToe(Container, this, OplossingPunten, ExtrusieSegment);

            if (mIntermediairOnder != null)
                mIntermediairOnder.VoegGeometrieToe(Container, this, OplossingPunten, ExtrusieSegment);

            if (Verjonging != null && Verjonging.IsNodig)
                Verjonging.VoegGeometrieToe(Container, Invoeging.Schil, OplossingPunten);

        }

        #region MagazijnLeesFunctie

        /// <summary> Laad de eigenschappen/subdelen uit de instantie </summary>
        public override void LeesKant(DhObject.DhInstantie Aansluiting)
        {
            DhInvoegMagazijn.LeesInvoegOnder(this, Aansluiting);
        }

        #endregion

        private DhInvoegIntermediairOnder mIntermediairOnder;
        private DhInvoegDorpel mDorpel;
        private DhInvoegLood mLood;
        private DhInvoegVensterbank mVensterbank;
        private double mOverlapVensterbankBinnenblad;
    } // class DhInvoegOnder   
}// namespace DhInvoegen
