/*
 * Describes the top side of an insertion, combining an optional top intermediary, latei and
 * aftimmerlat. BepaalBasisOplossingsPunten takes the base points and either widens the opening by
 * the gap margin (Bestaand) or moves the blad points by the allowed omzet distances and aligns
 * them with the intermediary's points. BepaalOplossingsPunten builds on that result: it places the
 * spouwlat front, raises the end of the insulation when the cavity is obstructed or a blad is
 * moved, sets the blad heights from the latei, and sets Verjonging.IsNodig. VoegGeometrieToe then
 * adds geometry for the intermediary, aftimmerlat, latei and verjonging in that order, so the
 * points must be computed first.
 */
using LorsaLin;
using DhGeometrie;
using TelroRix;
using DhObject;
using System.Collections.Generic;

namespace DhInvoegen
{
    public class DhInvoegBoven : DhInvoegKant
    {
        private DhInvoegIntermediairBoven mIntermediairBoven;
        private DhInvoegLatei mLatei;
        /// <summary>
        /// Distance along the local X axis by which EindAftimmerlat is set back from
        /// BuitenkantBinnenblad.
        /// </summary>
        private double mOverlapAftimmerlatBinnenblad;
        private bool mOmzettenMag;    // indicates whether or not the buitenblad of the window can be adjusted
        private bool mOmzettenMagBinnen;    // indicates whether or not the binnenblad of the window can be adjusted
        /// <summary>
        /// Added to the y of BinnenkantBuitenblad, but only when mOmzettenMag is set and the value
        /// is greater than zero.
        /// </summary>
        private double mOmzetAfstand;
        /// <summary>
        /// Added to the y of BuitenkantBinnenblad, but only when mOmzettenMagBinnen is set and the
        /// value is greater than zero.
        /// </summary>
        private double mOmzetAfstandBinnen;
        private DhInvoegAftimmerlat mAftimmerlat;

        public DhInvoegBoven()
        {
            this.mIntermediairBoven = null;
            this.mLatei = null;
            this.mAftimmerlat = null;
        }

        public DhInvoegIntermediairBoven IntermediairBoven
        {
            get { return mIntermediairBoven; }
            set { this.mIntermediairBoven = value; }
        }

        /// <summary>
        /// Exposes the top intermediary through the base class; it is null when no intermediary has
        /// been set.
        /// </summary>
        public override DhInvoegIntermediair Intermediair
        {
            get { return this.mIntermediairBoven; }
        }

        public DhInvoegLatei Latei
        {
            get { return this.mLatei; }
            set { this.mLatei = value; }
        }

        public double OverlapAftimmerlatBinnenblad
        {
            get { return this.mOverlapAftimmerlatBinnenblad; }
            set { this.mOverlapAftimmerlatBinnenblad = value; }
        }

        public bool OmzettenMag    // indicates whether or not the buitenblad is adjustable
        {
            get { return mOmzettenMag; }
            set { mOmzettenMag = value; }
        }
        public double OmzetAfstand        // indicates the amount that the buitenblad may be moved
        {
            get { return mOmzetAfstand; }
            set { mOmzetAfstand = value; }
        }

        public bool OmzettenMagBinnen      // indicates whether or not the binnenblad is adjustable
        {
            get { return mOmzettenMagBinnen; }
            set { mOmzettenMagBinnen = value; }
        }
        public double OmzetAfstandBinnen        // indicates the amount that the binnenblad may be moved
        {
            get { return mOmzetAfstandBinnen; }
            set { mOmzetAfstandBinnen = value; }
        }

        public DhInvoegAftimmerlat Aftimmerlat
        {
            get { return this.mAftimmerlat; }
            set { this.mAftimmerlat = value; }
        }

        /// <summary>
        /// The axes are reordered: the local normal comes first, then the Y axis, then the negated
        /// X axis, with the origin at zero.
        /// </summary>
        public override DhGeTransformatie InvoegObjectTrans
        {
            get
            {
                return new DhGeTransformatie(InvoegPunten.LokaalStelsel.Normaal,
                                             InvoegPunten.LokaalStelsel.YAs,
                                            -InvoegPunten.LokaalStelsel.XAs,
                                             new DhGePunt());
            }
        }

        #region Operations
        public override List<DhInvoegStatus> GeefGeschikteIntermediairs(DhInvoeging Invoeging)
        {
            // Which intermediaries fit depends on the schil type, the kozijnstijl type and the
            // base points of this insertion.
            DhInvoegPunten basisPnt = BepaalBasisPunten(Invoeging);

            return DhInvoegMagazijn.GeefGeschikteIntermediairsBoven(Invoeging.Schil.SchilType, KozijnStijlType, basisPnt);
        }

        public List<DhInvoegLatei> GeefGeschikteLateien(DhInvoeging Invoeging)
        {
            return DhInvoegMagazijn.GeefLateien(Invoeging.Schil.SchilType);
        }

        public override DhInvoegPunten BepaalBasisOplossingsPunten(DhInvoeging Invoeging)
        {
            DhInvoegPunten oplPts = this.BepaalBasisPunten(Invoeging);
            DhGeRichting lkAs = oplPts.LokaalStelsel.XAs;

            // For an existing opening, BinnenkantBuitenblad, and where present
            // BuitenkantBinnenblad and EindIsolatie, are moved by the gap margin along negative
            // local X. BinnenkantBuitenblad is read without a null check, so it must exist.
            if (this.Oplossing == OplossingsType.Bestaand)
            {
                // gat wordt groter
                DhGePunt bbPunt = oplPts.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                bbPunt = bbPunt - (this.GeefGatMarge() * lkAs);
                oplPts.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, bbPunt);

                DhGePunt bbPunt1 = oplPts.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                if (bbPunt1 != null)
                {
                    bbPunt1 = bbPunt1 - (this.GeefGatMarge() * lkAs);
                    oplPts.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, bbPunt1);
                }
                DhGePunt isoPunt = oplPts.GeefPunt(InvoegPuntType.EindIsolatie);
                if (isoPunt != null)
                {
                    isoPunt = isoPunt - (this.GeefGatMarge() * lkAs);
                    oplPts.ZetPunt(InvoegPuntType.EindIsolatie, isoPunt);
                }
            }
            else
            {
                if (this.mOmzettenMag && mOmzetAfstand > 0)
                {
                    DhGePunt omzetPunt = oplPts.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                    // Only y changes; for example, y 50 with an omzet distance of 20 becomes 70.
                    omzetPunt.y = omzetPunt.y + mOmzetAfstand;
                    oplPts.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, omzetPunt);
                }

                if (this.mOmzettenMagBinnen && mOmzetAfstandBinnen > 0)
                {
                    DhGePunt omzetPunt = oplPts.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                    omzetPunt.y = omzetPunt.y + mOmzetAfstandBinnen;
                    oplPts.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, omzetPunt);
                }

                DhGePunt aansl = oplPts.GeefPunt(InvoegPuntType.AansluitingKozijn);        // aansluiting
                // Projects the aansluiting point onto the local X axis. The intermediary's points
                // are shifted by this, so they follow the kozijn aansluiting along X.
                DhGePunt aanslV = lkAs.InProduct(aansl) * lkAs;

                if (this.mIntermediairBoven != null)
                {
                    DhGePunt buitenbladBuiten = mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                    if (buitenbladBuiten != null)
                    {
                        // uitlijnen met gat
                        DhGePunt nvePnt = oplPts.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                        // The x and z come from the intermediary plus the projection, while y
                        // keeps the current value, so the wall depth is not changed by the
                        // alignment.
                        DhGePunt prPnt = buitenbladBuiten + aanslV;
                        prPnt.y = nvePnt.y;
                        oplPts.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, prPnt);

                        // BuitenkantBuitenblad is used without a null check, so it must already be
                        // among the base points.
                        DhGePunt nvePnt1 = oplPts.GeefPunt(InvoegPuntType.BuitenkantBuitenblad);
                        DhGePunt bbPunt = buitenbladBuiten + aanslV;
                        bbPunt.y = nvePnt1.y;
                        oplPts.ZetPunt(InvoegPuntType.BuitenkantBuitenblad, bbPunt);
                    }
                }

                if (this.mIntermediairBoven != null)
                {
                    DhGePunt buitenbladBinnen = mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                    if (buitenbladBinnen != null)
                    {
                        // uitlijnen met gat
                        DhGePunt nvePnt = oplPts.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);

                        // When the point does not exist yet, it is created with the intermediary's
                        // own y instead of a preserved one.
                        if (nvePnt == null)
                        {
                            oplPts.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, buitenbladBinnen + aanslV);
                        }
                        else
                        {
                            DhGePunt bnPunt = buitenbladBinnen + aanslV;
                            bnPunt.y = nvePnt.y;
                            oplPts.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, bnPunt);
                        }

                        // BinnenkantBinnenblad is only realigned when it is already present; it is
                        // never created here.
                        DhGePunt nvePnt1 = oplPts.GeefPunt(InvoegPuntType.BinnenkantBinnenblad);
                        if (nvePnt1 != null)
                        {
                            DhGePunt bnPunt1 = buitenbladBinnen + aanslV;
                            bnPunt1.y = nvePnt1.y;
                            oplPts.ZetPunt(InvoegPuntType.BinnenkantBinnenblad, bnPunt1);
                        }
                    }
                }

                if (this.mIntermediairBoven != null)
                {
                    DhGePunt isoPnt = mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.EindIsolatie);

                    if (isoPnt != null)
                    {
                        DhGePunt nvePnt = oplPts.GeefPunt(InvoegPuntType.EindIsolatie);

                        // EindIsolatie is created from the intermediary when it is missing;
                        // otherwise its current y is kept.
                        if (nvePnt == null)
                        {
                            oplPts.ZetPunt(InvoegPuntType.EindIsolatie, isoPnt + aanslV);
                        }
                        else
                        {
                            DhGePunt prPnt = isoPnt + aanslV;
                            prPnt.y = nvePnt.y;
                            oplPts.ZetPunt(InvoegPuntType.EindIsolatie, prPnt);
                        }
                    }
                }

                if (this.mIntermediairBoven != null
                    && mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.EindAftimmerlat) != null)
                {
                    double aftimmerbreedte;
                    // Without an aftimmerlat, a default instance supplies its width of 15 mm.
                    if (this.mAftimmerlat == null)
                    {
                        DhInvoegAftimmerlat aftimmerlat = new DhInvoegAftimmerlat();
                        aftimmerbreedte = aftimmerlat.Breedte;
                    }
                    else
                    {
                        aftimmerbreedte = mAftimmerlat.Breedte;
                    }

                   // The point is set back by the overlap along negative X and its y is lowered by
                   // the width. With an overlap of 10 and a width of 15, y drops by 15 on top of
                   // the X shift.
                   DhGePunt prPnt = oplPts.GeefPunt(InvoegPuntType.BuitenkantBinnenblad) - (this.mOverlapAftimmerlatBinnenblad * lkAs) + new DhGePunt(0, -aftimmerbreedte, 0);

                    // afstand mag niet kleiner zijn dan startpunt aftimmerlat
                    DhGePunt startPunt = oplPts.GeefPunt(InvoegPuntType.BeginAftimmerlat);
                    // Clamps y to the start point when it falls more than the tolerance below it;
                    // BeginAftimmerlat must be present here.
                    if (prPnt.y < startPunt.y - DhGePunt.PuntTolerantie)
                        prPnt.y = startPunt.y;

                    oplPts.ZetPunt(InvoegPuntType.EindAftimmerlat, prPnt);
                }

                if (this.mIntermediairBoven != null)
                {
                    // aansluiting folie
                    DhGePunt aansluitFolie = this.mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenbladAansluitingFolie);
                    if (aansluitFolie != null)
                    {
                        // Only the projected aansluiting offset is added; the intermediary's y is
                        // kept as it is.
                        aansluitFolie = aansluitFolie + aanslV;
                        oplPts.ZetPunt(InvoegPuntType.BuitenkantBinnenbladAansluitingFolie, aansluitFolie);
                    }
                }

                if (this.mIntermediairBoven != null)
                {
                    DhGePunt startLood = mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.BeginLood);
                    if (startLood != null)
                    {
                        // BeginLood is copied without any offset, unlike the other intermediary
                        // points.
                        oplPts.ZetPunt(InvoegPuntType.BeginLood, startLood);
                    }
                }
            }

            return oplPts;
        }

        public override DhInvoegPunten BepaalOplossingsPunten(DhInvoeging Invoeging)
        {
            // Starts from the basis points, so the omzet shifts and alignments made there carry
            // into every step below.
            DhInvoegPunten oplPts = this.BepaalBasisOplossingsPunten(Invoeging);
            DhGeRichting lkAs = oplPts.LokaalStelsel.XAs;

            // ophogen van Latei moet afhankelijk zijn van huidige stand
            DhGePunt aansl = oplPts.GeefPunt(InvoegPuntType.AansluitingKozijn);        // aansluiting
            DhGePunt aanslV = lkAs.InProduct(aansl) * lkAs;


            // Existing openings keep their basis points unchanged.
            if (this.Oplossing == OplossingsType.Bestaand)
            {
            }
            else
            {
                if (this.mIntermediairBoven != null)
                {
                    DhGePunt nvePnt = mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
                    if (nvePnt != null)
                    {
                        DhGePunt spouw = oplPts.GeefPunt(InvoegPuntType.ReferentievlakKozijn);
                        DhGePunt prPnt = nvePnt + aanslV;
                        // The x and z follow the intermediary, while y is set to the kozijn
                        // reference plane plus the configured spouwlat distance.
                        prPnt.y = Invoeging.AfstandVoorkantSpouwlatTotReferentieVlakKozijn + spouw.y;

                        oplPts.ZetPunt(InvoegPuntType.VoorkantSpouwlat, prPnt);
                    }
                }

                if (this.mIntermediairBoven != null
                    && mIntermediairBoven.InvoegPunten.GeefPunt(InvoegPuntType.EindIsolatie) != null)
                {
                    // controleer of er nog geplaatst mag worden
                    DhGePunt nvePnt = oplPts.GeefPunt(InvoegPuntType.EindIsolatie);

                    // The intermediary may move the predicted insulation end point, given the
                    // points computed so far.
                    nvePnt = this.mIntermediairBoven.VoorspelPlaatsPunt(nvePnt, oplPts);

                    oplPts.ZetPunt(InvoegPuntType.EindIsolatie, nvePnt);
                }


                // Keeps a copy of BinnenkantBuitenblad from before it is replaced; it stays a zero
                // point when there is no intermediary and feeds the outer-blad height check below.
                DhGePunt bbPunt = new DhGePunt();
                if (mIntermediairBoven != null)
                {
                    DhGePunt bbNieuw = oplPts.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                    bbPunt = bbNieuw.Copy() as DhGePunt;

                    // For every style except RenovatieHoutBetonGelijm, BinnenkantBuitenblad moves
                    // to 5 along negative X from VoorkantSpouwlat (StijlRenovatie) or from
                    // PlaatsingKozijn (all other styles).
                    if (KozijnStijlType != DhKozijnStijlInvoegTypeEnum.RenovatieHoutBetonGelijm)
                    {
                        if (KozijnStijlType == DhKozijnStijlInvoegTypeEnum.StijlRenovatie)
                        {
                            bbNieuw = oplPts.GeefPunt(InvoegPuntType.VoorkantSpouwlat) - 5 * lkAs;
                        }
                        else
                        {
                            bbNieuw = oplPts.GeefPunt(InvoegPuntType.PlaatsingKozijn) - 5 * lkAs;
                        }

                        oplPts.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, bbNieuw);
                    }
                }

                // Reset on each call, so IsNodig reflects only this computation; VoegGeometrieToe
                // reads it later.
                Verjonging.IsNodig = false;

                DhGePunt isoPnt = oplPts.GeefPunt(InvoegPuntType.EindIsolatie);
                if (isoPnt != null)
                {
                    DhGePunt spPnt = oplPts.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
                    if (spPnt != null && this.mIntermediairBoven != null)
                    {
                        // The cavity is tested over the spouwlat y plus and minus this overlap.
                        double overlap = this.mIntermediairBoven.AfstandVoorkantSpouwlatBinnenkantBuitenblad;
                        // kijk of hij in spouwisolatie gaat liggen
                        if (Invoeging.Schil.HindertSpouw(spPnt.y - overlap, spPnt.y + overlap))
                        {
                            // wel dan 10 cm hoger
                            isoPnt = isoPnt + 100 * lkAs;
                            oplPts.ZetPunt(InvoegPuntType.EindIsolatie, isoPnt);
                            Verjonging.IsNodig = true;
                        }
                    }

                    // Same conditions as in the basis method: the flag must be set and the
                    // distance must be positive.
                    bool omzettenMag = this.mOmzettenMag && mOmzetAfstand > 0;
                    bool omzettenMagBinnen = this.mOmzettenMagBinnen && mOmzetAfstandBinnen > 0;

                    if (omzettenMag || omzettenMagBinnen)
                    {
                        if (omzettenMag)
                        {
                            double buitenblad = Invoeging.Schil.GeefBuitenbladDikte();      // dikte vh buitenblad

                            // Checks for cavity obstruction from 0 to the omzet distance plus the
                            // buitenblad thickness plus 20, and only when a latei exists.
                            if (Invoeging.Schil.HindertSpouw(0, mOmzetAfstand + buitenblad + 20) && this.mLatei != null)
                            {
                                // of maximale verschuiving binnen dikte van kitblok valt

                                // huidige latei ophalen
                                DhGePunt plp = this.Latei.BepaalPlaatsingsPunt(oplPts, KozijnStijlType);

                                // For example, LateiHoogteBuiten 200, bbPunt.z 30 and placement z
                                // 2000 give 200 - 30 + 2000 + 20 = 2190.
                                double buitenbladHoogte = Latei.LateiHoogteBuiten - bbPunt.z + plp.z + 20;

                                // controleer of isolatie naar boven moet
                                if (isoPnt.z < buitenbladHoogte)
                                {
                                    isoPnt.z = buitenbladHoogte;
                                    oplPts.ZetPunt(InvoegPuntType.EindIsolatie, isoPnt);
                                    Verjonging.IsNodig = true;
                                }
                            }
                        }

                        if (omzettenMagBinnen)
                        {
                            // maak gebruik van buitenkant vh binnenblad, vaste binnenblad isolatie afmeting kan hierdoor niet wijzigen bij (wanden van oplage) afwijkende binnenblad dikte
                            double binnenblad = Invoeging.Schil.GeefBinnenbladDikte();   // dikte vh binnenblad
                            double buitenMaat = Invoeging.Schil.Dikte; // breedte van wandschil

                            // Checks the band that the binnenblad occupies at the inner face of
                            // the schil.
                            if (Invoeging.Schil.HindertSpouw(buitenMaat - binnenblad, buitenMaat) && this.mLatei != null)
                            {
                                // of binnenblad isolatie valt niet goed

                                // huidige latei ophalen
                                DhGePunt plp1 = this.Latei.BepaalPlaatsingsPunt(oplPts, KozijnStijlType);
                                DhGePunt bnPunt2 = oplPts.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);

                                // For example, LateiHoogteBinnen 150, BuitenkantBinnenblad z 40
                                // and placement z 2000 give 150 - 40 + 2000 - 5 = 2105.
                                double binnenbladHoogte = Latei.LateiHoogteBinnen - bnPunt2.z + plp1.z - 5;

                                // controleer of isolatie naar boven moet
                                if (isoPnt.z < binnenbladHoogte)
                                {
                                    isoPnt.z = binnenbladHoogte;
                                    oplPts.ZetPunt(InvoegPuntType.EindIsolatie, isoPnt);
                                    Verjonging.IsNodig = true;
                                }
                            }
                        }
                    }
                }

                // The latei sets the blad heights last, so they override the z values set by the
                // alignment above.
                if (this.mLatei != null)
                {
                    DhGePunt bbPntMerk = this.mLatei.InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                    DhGePunt bbPunt1 = oplPts.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
                    DhGePunt plp = this.Latei.BepaalPlaatsingsPunt(oplPts, KozijnStijlType);

                    // When HoogteVragenBuitenblad is set, z is the placement z plus the latei's
                    // BuitenkantBuitenblad z plus LateiHoogteBuiten. Otherwise the latei's own
                    // BinnenkantBuitenblad z is offset by the placement; if the latei has no such
                    // point, z is left unchanged.
                    if (this.mLatei.HoogteVragenBuitenblad)
                    {
                        DhGePunt bb1 = this.mLatei.InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBuitenblad);
                        bbPunt1.z = plp.z + bb1.z + this.mLatei.LateiHoogteBuiten;
                    }
                    else if (bbPntMerk != null)
                        bbPunt1.z = plp.z + bbPntMerk.z;

                    oplPts.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, bbPunt1);


                    // From here, bbPntMerk holds the solution's BuitenkantBinnenblad, which is the
                    // base for the inner height.
                    bbPntMerk = oplPts.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                    DhGePunt bnPunt = oplPts.GeefPunt(InvoegPuntType.BinnenkantBinnenblad);
                    DhGePunt bbPntMerk1 = this.mLatei.InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
                    DhGePunt bnPntMerk = this.mLatei.InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBinnenblad);

                    // When HoogteVragenBinnenblad is set, the inner height adds LateiHoogteBinnen.
                    // Otherwise it adds both latei inner points' z values, and only when both
                    // exist.
                    if (this.mLatei.HoogteVragenBinnenblad)
                    {
                        bnPunt.z = bbPntMerk.z + this.mLatei.LateiHoogteBinnen;
                    }
                    else if (bbPntMerk1 != null && bnPntMerk != null)
                    {
                        bnPunt.z = bbPntMerk.z + bnPntMerk.z + bbPntMerk1.z;
                    }

                    oplPts.ZetPunt(InvoegPuntType.BinnenkantBinnenblad, bnPunt);
                }
            }

            return oplPts;
        }

        public override void VoegGeometrieToe(DhGeGeometrie Container, DhInvoeging Invoeging, DhInvoegPunten OplossingPunten)
        {
            // An existing opening adds no geometry at all.
            if (Oplossing == OplossingsType.Bestaand)
                return;

            // Every part receives this side and its extrusion segment, so the parts are placed
            // along the same extrusion.
            if (this.mIntermediairBoven != null)
                mIntermediairBoven.VoegGeometrieToe(Container, this, OplossingPunten, this.ExtrusieSegment);

            if (this.Aftimmerlat != null)
                this.Aftimmerlat.VoegGeometrieToe(Container, this, OplossingPunten, this.ExtrusieSegment);

            if (this.mLatei != null)
                mLatei.VoegGeometrieToe(Container, this, OplossingPunten, this.ExtrusieSegment);

            // Runs only when BepaalOplossingsPunten has set IsNodig on this same instance
            // beforehand.
            if (Verjonging != null
                && this.Verjonging.IsNodig)
                Verjonging.VoegGeometrieToe(Container, Invoeging.Schil, OplossingPunten);
        }

        public override void LeesKant(DhInstantie Aansluiting)
        {
            // Reading the side's settings from the aansluiting instance is left to the magazine.
            DhInvoegMagazijn.LeesInvoegBoven(this, Aansluiting);
        }

        #endregion
    }
}
