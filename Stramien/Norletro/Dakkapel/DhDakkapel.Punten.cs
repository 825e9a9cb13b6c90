/*
 * Computes the corner points of every part of a dormer for the builder that makes it: roof deck,
 * side walls, front frame, window frame, fascia boards, roof-membrane outline and roof opening.
 * The coordinates are local to the dormer: the front-left-bottom of the left wall is the origin, x
 * grows toward the front, y runs across the width and z is up. A line along the existing roof
 * slope is cut by height lines to find where the dormer meets the roof. Those points are then
 * shifted by overhangs, shell thicknesses and mounting gaps. Flat and sleep dormers are worked out
 * inline and saddle dormers are delegated; results go into the m_Punten* fields.
 */
using System;
using System.Linq;
using TelroRix;
using DhDaken;
using LantaLio;
using DhGeometrie;
using DhGeometrieBewerkingen;
using Stramien.Ruimte;
using Stramien.Gevel;
using FenteNia;

namespace Stramien.Dakkapel
{
    public partial class DhDakkapel
    {
        #region private Methodes....voor de Dakkapel
        #region BerekenBenodigdeBouwDelen

        //Deze methode berekent de delen die gevraagd worden door de builder die het dakkapel bouwd.
        
        private void BerekenAlleBenodigdePuntenBijDakkapel()
        {

            //De volgende twee regels is bedacht om 'schuine' boeiboorden/afwerkingen te kunnen maken.

            double xnul = -System.Math.Cos(DhGeRichting.GradNaarRad(DakkapelAlgemeen.DakHelling)) * 1000;
            // With xnul this gives a direction 1000 units long that runs backward (negative x) and
            // upward at the main roof pitch; at 45° it is about (-707, 0, 707).
            double znul = System.Math.Sin(DhGeRichting.GradNaarRad(DakkapelAlgemeen.DakHelling)) * 1000;
            DhGeRichting richting = new DhGeRichting(xnul, 0, znul);
            // lijn starts at the origin and stands for the existing roof surface in the y=0 plane;
            // it is only intersected as an unbounded line, so its length does not matter.
            DhGeLijnSegment lijn = new DhGeLijnSegment(new DhGePunt(), richting);

            //We kunnen dan van hieruit de gewenste delen berekenen...

            #region Init.Segment omhoog
            m_PuntenDakvlak = new PuntenPositieDakvlak();
            // Every call starts from new point sets, so nothing from an earlier calculation or
            // another dormer type is carried over.
            m_PuntenWangLinks = new PuntenPositieWang();
            m_PuntenWangLinks = new PuntenPositieWang();
            m_PuntenGevelFrame = new PuntenPositieGevelFrame();
            m_PuntenKozijn = new PuntenPositieKozijn();
            m_PuntenBoeiboordLinks = new PuntenPositieBoeiboord();
            m_PuntenBoeiboordRechts = new PuntenPositieBoeiboord();
            m_PuntenBoeiboordVoor = new PuntenPositieBoeiboord();
            m_PuntenGatDefinitie  = new PuntenGatDefinitie();
            #endregion  

            #region Platdak
            // Flat dormer: the deck is horizontal, so each height is a plain z-value and the
            // dormer pitch is not used.
            if (mKapelType == TypeDakkapel.Plat)
            {
                m_PuntenPlatDakMastiek = new PuntenPlatDakMastiek();
                double DakvlakHoogteLinksBoven = DakkapelAlgemeen.Hoogte;
                // Deck top lies at the dormer height and its underside one deck thickness lower;
                // Hoogte 2000 and RekenDikte 150 give 2000 and 1850.
                double DakvlakHoogteLinksOnder = (DakkapelAlgemeen.Hoogte - DakvlakInstantie.RekenDikte);
                // The deck stops short of the full left overhang by the shell thickness and the
                // mounting gap; OverstekLinks 100, SchilDikte 18 and MontageRuimte 2 give 80, so
                // the deck edge lies at y = -80.
                double offsetLinks = (DakkapelAlgemeen.OverstekLinks - DakkapelDakFrame.SchilDikte - DakkapelDakFrame.MontageRuimte);
                DhGePunt offsetPunt = new DhGePunt(0, -offsetLinks, 0); //de LinksAchterKant van het dak ligt standaard linksachter...
                DhGeLijnSegment hoogteLijn = new DhGeLijnSegment(new DhGePunt(0, 0, DakvlakHoogteLinksBoven), DhGeRichting.XAs());
                // Cutting the roof line at the deck-top height finds where the deck meets the
                // roof; at 45° and height 2000 that is (-2000, 0, 2000). Taking [0] needs a
                // nonzero pitch, or the two lines never meet.
                DhGePunt schnjtPuntHoog = lijn.SnijOneindig(hoogteLijn)[0];
                DhGeLijnSegment hoogteLijn2 = new DhGeLijnSegment(new DhGePunt(0, 0, DakvlakHoogteLinksOnder), DhGeRichting.XAs());
                DhGePunt schnjtPuntLaag = lijn.SnijOneindig(hoogteLijn2)[0];
                // LAB and LAO are the back corners of the deck against the roof, moved sideways to
                // the deck's left edge.
                m_PuntenDakvlak.LAB = new DhGePunt(schnjtPuntHoog + offsetPunt);
                m_PuntenDakvlak.LAO = new DhGePunt(schnjtPuntLaag + offsetPunt);
                // The front deck edge lies at the front overhang minus mounting gap and shell
                // thickness, so the fascia and its gap fit in front of it.
                m_PuntenDakvlak.LVB = new DhGePunt((DakkapelAlgemeen.OverstekVoor - DakkapelDakFrame.MontageRuimte - DakkapelDakFrame.SchilDikte), -offsetLinks, DakvlakHoogteLinksBoven);
                m_PuntenDakvlak.LVO = new DhGePunt((DakkapelAlgemeen.OverstekVoor - DakkapelDakFrame.MontageRuimte - DakkapelDakFrame.SchilDikte), -offsetLinks, DakvlakHoogteLinksOnder);
                m_PuntenWangLinks.LVO = new DhGePunt(0, 0, 0);  //Linksonder is het startpunt van de berekeningen....
                // The wall's top-back corner is where the deck underside meets the roof, which
                // gives the wall a triangular outline with LVO and LVB.
                m_PuntenWangLinks.LAB = new DhGePunt(schnjtPuntLaag);
                m_PuntenWangLinks.LVB = new DhGePunt(0, 0, DakvlakHoogteLinksOnder);
                // The right wall copies the left one's x and z at y = Breedte.
                m_PuntenWangRechts.LVO = new DhGePunt(0, DakkapelAlgemeen.Breedte, 0);
                m_PuntenWangRechts.LAB = new DhGePunt(schnjtPuntLaag.x, DakkapelAlgemeen.Breedte, schnjtPuntLaag.z);
                m_PuntenWangRechts.LVB = new DhGePunt(0, DakkapelAlgemeen.Breedte, DakvlakHoogteLinksOnder);
                // The front frame sits in front of each wall by the thickness of that side's frame
                // connection.
                m_PuntenGevelFrame.LVO = new DhGePunt(m_PuntenWangLinks.LVO.x + DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, m_PuntenWangLinks.LVO.y, m_PuntenWangLinks.LVO.z);
                m_PuntenGevelFrame.RVO = new DhGePunt(m_PuntenWangRechts.LVO.x + DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, m_PuntenWangRechts.LVO.y, m_PuntenWangRechts.LVO.z);
                m_PuntenGevelFrame.LVB = new DhGePunt(m_PuntenWangLinks.LVB.x + DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, m_PuntenWangLinks.LVB.y, m_PuntenWangLinks.LVB.z);
                m_PuntenGevelFrame.RVB = new DhGePunt(m_PuntenWangRechts.LVB.x + DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, m_PuntenWangRechts.LVB.y, m_PuntenWangRechts.LVB.z);
                // The window opening starts after the thicker of the wall and the side connection.
                // With Breedte 3000 and 100 on each side the span is 2800; with underside 1850,
                // top 80 and bottom 120 the height is 1650.
                double BreedteKozijn = Math.Max(DakkapelWandLinks.SchilDikte, DakkapelGeveldeelFrame.Aansluitinglinks.LengteOfBreedte);
                double HoogteTussenKozijnen = DakkapelAlgemeen.Breedte - BreedteKozijn - Math.Max(DakkapelWandRechts.SchilDikte, DakkapelGeveldeelFrame.Aansluitingrechts.LengteOfBreedte);
                double HoogteKozijn = DakvlakHoogteLinksOnder - DakkapelGeveldeelFrame.Bovenaansluiting.LengteOfBreedte - DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte;
                m_PuntenKozijn.LO = new DhGePunt(m_PuntenGevelFrame.LVO + new DhGePunt(0, BreedteKozijn, DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte));
                m_PuntenKozijn.RO = new DhGePunt(m_PuntenKozijn.LO + new DhGePunt(0, HoogteTussenKozijnen, 0));
                m_PuntenKozijn.LB = new DhGePunt(m_PuntenKozijn.LO + new DhGePunt(0, 0, HoogteKozijn));
                m_PuntenKozijn.RB = new DhGePunt(m_PuntenKozijn.RO + new DhGePunt(0, 0, HoogteKozijn));

                bool OverstekLinksOfRechts = false;
                bool OverstekRechts = false;
                // Starts from the configured space between fascia and deck package; it is zeroed
                // below when there is no overhang at all.
                double BoeiboordRuimtePlatDakOutsideDakPakket = DakkapelDakFrame.BoeiboordRuimteOnderDakPakket;
                BoeiboordHoogte = DakkapelDakFrame.BoeiboordHoogte;
                if ((DakkapelAlgemeen.OverstekLinks == 0) && (DakkapelAlgemeen.OverstekRechts == 0) && (DakkapelAlgemeen.OverstekVoor == 0))
                {
                    BoeiboordRuimtePlatDakOutsideDakPakket = 0;
                }
                // When a side has no overhang but the front does, that side's fascia gets a step,
                // handled in the blocks below.
                if ((DakkapelAlgemeen.OverstekLinks == 0) && (DakkapelAlgemeen.OverstekVoor > 0)) OverstekLinksOfRechts = true;
                if ((DakkapelAlgemeen.OverstekRechts == 0) && (DakkapelAlgemeen.OverstekVoor > 0)) OverstekRechts = true;
                DhGeLijnSegment NBoeiboordLinksOoK = null; //Lijn van de onderzijde van het dak., voor wandprofiel...
                DhGeLijnSegment BoeiboordCL = null;
                double Dikte = DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte;//SchilDikte dakfolie, (bovenkant lijlat, zichtbare rand voor bij raam...
                // Bottom line of the deck in the y=0 plane, from the front-bottom corner (moved
                // forward by the top connection's shell thickness) back to where the underside
                // meets the roof.
                DhGeLijnSegment LijrbbOoKVandLLDV = new DhGeLijnSegment(new DhGePunt(m_PuntenDakvlak.LVO.x + Dikte, 0, m_PuntenDakvlak.LVO.z), new DhGePunt(m_PuntenDakvlak.LAO.x, 0, m_PuntenDakvlak.LAO.z));
                // The first offset of the deck bottom gives the lower fascia edge, and offsetting
                // that by minus the fascia height gives the other edge. Both keep the
                // front-to-back direction of the source line.
                MaakOffsetLijnVoorBoeiboord(lijn, LijrbbOoKVandLLDV, BoeiboordRuimtePlatDakOutsideDakPakket, DakkapelDakFrame.MontageRuimte, out NBoeiboordLinksOoK);
                MaakOffsetLijnVoorBoeiboord(lijn, NBoeiboordLinksOoK, -BoeiboordHoogte, 0, out BoeiboordCL);
                // Because the source line runs front to back, EindPunt gives the back (L) points
                // and BeginPunt the front (R) points. All lie in the plane of the full left
                // overhang.
                m_PuntenBoeiboordLinks.LB = new DhGePunt(BoeiboordCL.EindPunt.x, (-DakkapelAlgemeen.OverstekLinks), BoeiboordCL.EindPunt.z);
                m_PuntenBoeiboordLinks.RB = new DhGePunt(BoeiboordCL.BeginPunt.x, (-DakkapelAlgemeen.OverstekLinks), BoeiboordCL.BeginPunt.z);
                m_PuntenBoeiboordLinks.RO = new DhGePunt(NBoeiboordLinksOoK.BeginPunt.x, (-DakkapelAlgemeen.OverstekLinks), NBoeiboordLinksOoK.BeginPunt.z);// RO staat voor Rechts/onder, LO = Links/onder; BO= boven onder, bovenste punten van het boeiboord. BL Boven Links etc..
                m_PuntenBoeiboordLinks.LO = new DhGePunt(NBoeiboordLinksOoK.EindPunt.x, (-DakkapelAlgemeen.OverstekLinks), NBoeiboordLinksOoK.EindPunt.z);
                // For the stepped fascia the back-lower point moves to a line offset back toward
                // the deck by the fascia space.
                if (OverstekLinksOfRechts == true) //Dit is een dakkapel die met dit stukje boeiboord, naast het gewone, brede, boeiboord,  'vierkant' af ligt, ivm werkzaamheden die eventueel nog worden gedaan...
                {
                    DhGeLijnSegment NboeiboordLinksBoven = null;
                    MaakOffsetLijnVoorBoeiboord(lijn, NBoeiboordLinksOoK, -BoeiboordRuimtePlatDakOutsideDakPakket, 0, out NboeiboordLinksBoven);
                    m_PuntenBoeiboordLinks.LO = new DhGePunt(NboeiboordLinksBoven.EindPunt.x, (-DakkapelAlgemeen.OverstekLinks), NboeiboordLinksBoven.EindPunt.z);
                    // The intermediate points lie at x = 0, the front wall plane, at the two
                    // heights between which the step is made.
                    m_PuntenBoeiboordLinks.TussenPuntBoven = new DhGePunt(0.0, (-DakkapelAlgemeen.OverstekLinks), NboeiboordLinksBoven.EindPunt.z);
                    m_PuntenBoeiboordLinks.TussenPuntOnder = new DhGePunt(0.0, (-DakkapelAlgemeen.OverstekLinks), NBoeiboordLinksOoK.EindPunt.z);
                }
                // The right fascia has the same x and z as the left one, placed at the full right
                // overhang.
                m_PuntenBoeiboordRechts.LB = new DhGePunt(BoeiboordCL.EindPunt.x, (DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts), BoeiboordCL.EindPunt.z);
                m_PuntenBoeiboordRechts.RB = new DhGePunt(BoeiboordCL.BeginPunt.x, (DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts), BoeiboordCL.BeginPunt.z);
                m_PuntenBoeiboordRechts.RO = new DhGePunt(NBoeiboordLinksOoK.BeginPunt.x, (DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts), NBoeiboordLinksOoK.BeginPunt.z);
                m_PuntenBoeiboordRechts.LO = new DhGePunt(NBoeiboordLinksOoK.EindPunt.x, (DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts), NBoeiboordLinksOoK.EindPunt.z);
                if (OverstekRechts == true)
                {
                    DhGeLijnSegment NboeiboordRechtsBoven = null;
                    // Mirrors the stepped-fascia case of the left side, using the same offset line
                    // because both sides share one profile.
                    MaakOffsetLijnVoorBoeiboord(lijn, NBoeiboordLinksOoK, -BoeiboordRuimtePlatDakOutsideDakPakket, 0, out NboeiboordRechtsBoven);
                    m_PuntenBoeiboordRechts.LO = new DhGePunt(NboeiboordRechtsBoven.EindPunt.x, (DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts), NboeiboordRechtsBoven.EindPunt.z);
                    m_PuntenBoeiboordRechts.TussenPuntBoven = new DhGePunt(0.0, (DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts), NboeiboordRechtsBoven.EindPunt.z);
                    m_PuntenBoeiboordRechts.TussenPuntOnder = new DhGePunt(0.0, (DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts), NBoeiboordLinksOoK.EindPunt.z);
                }
                // The front fascia spans between the front points of the two side fascias, moved
                // forward by one shell thickness so it covers their ends.
                m_PuntenBoeiboordVoor.LB = new DhGePunt(m_PuntenBoeiboordLinks.RB + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                m_PuntenBoeiboordVoor.RB = new DhGePunt(m_PuntenBoeiboordRechts.RB + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                m_PuntenBoeiboordVoor.RO = new DhGePunt(m_PuntenBoeiboordRechts.RO + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                m_PuntenBoeiboordVoor.LO = new DhGePunt(m_PuntenBoeiboordLinks.RO + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                double hb = DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekLinks + DakkapelAlgemeen.OverstekRechts; //hb = hulpbreedte dakvlak.
                // Deck width is the full width plus both overhangs, minus shell and gap on each
                // side; 3000+100+100 with SchilDikte 18 and MontageRuimte 2 gives 3160. Its left
                // edge at y = -80 then puts the right edge at 3080.
                m_DVBreedte = hb - ((2 * DakkapelDakFrame.SchilDikte) + (2 * DakkapelDakFrame.MontageRuimte));
                // The membrane outline reaches one mounting gap beyond the deck at the sides and
                // the front, so with the numbers above it runs from y = -82 to y = 3082.
                m_PuntenPlatDakMastiek.LA = new DhGePunt(m_PuntenDakvlak.LAB.x, m_PuntenDakvlak.LAB.y - DakkapelDakFrame.MontageRuimte, m_PuntenDakvlak.LAB.z);
                m_PuntenPlatDakMastiek.LV = new DhGePunt(m_PuntenDakvlak.LVB.x + DakkapelDakFrame.MontageRuimte, m_PuntenDakvlak.LVB.y - DakkapelDakFrame.MontageRuimte, m_PuntenDakvlak.LVB.z);
                m_PuntenPlatDakMastiek.RV = new DhGePunt(m_PuntenDakvlak.LVB.x + DakkapelDakFrame.MontageRuimte, m_PuntenDakvlak.LVB.y + m_DVBreedte + 1.0 * DakkapelDakFrame.MontageRuimte, m_PuntenDakvlak.LVB.z);
                m_PuntenPlatDakMastiek.RA = new DhGePunt(m_PuntenDakvlak.LAB.x, m_PuntenPlatDakMastiek.RV.y, m_PuntenDakvlak.LVB.z);
                // The roof opening runs between the walls' inner faces from the front plane back
                // to the deck's rear x.
                m_PuntenGatDefinitie.VO = new DhGePunt(m_PuntenWangLinks.LVO + new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0));
                m_PuntenGatDefinitie.VB = new DhGePunt(m_PuntenWangLinks.LVB + new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0));
                m_PuntenGatDefinitie.AO = new DhGePunt(m_PuntenDakvlak.LAB.x, m_PuntenGatDefinitie.VO.y, m_PuntenGatDefinitie.VO.z);
                m_PuntenGatDefinitie.AB = new DhGePunt(m_PuntenDakvlak.LAB.x, m_PuntenGatDefinitie.VB.y, m_PuntenGatDefinitie.VB.z);
                // Clear opening width between the walls; 3000 with 100 thick walls gives 2800.
                m_PuntenGatDefinitie.BreedteGat = DakkapelAlgemeen.Breedte - DakkapelWandLinks.SchilDikte - DakkapelWandRechts.SchilDikte;
            }
            #endregion
            #region Sleep
            else if (mKapelType == TypeDakkapel.Sleep)
            {
                //Hier wordt ook gebruik gemaakt van boeiborden en folielatten onderzijde...
                double DakhellingInRad = DhGeRichting.GradNaarRad(DakkapelAlgemeen.DakHellingDakkapel);
                // Same construction as lijn, but at the dormer's own pitch, so this direction runs
                // back and up along the sleep roof.
                double xnul2 = -System.Math.Cos(DhGeRichting.GradNaarRad(DakkapelAlgemeen.DakHellingDakkapel)) * 1000;
                double znul2 = System.Math.Sin(DhGeRichting.GradNaarRad(DakkapelAlgemeen.DakHellingDakkapel)) * 1000;
                DhGeRichting richting2 = new DhGeRichting(xnul2, 0, znul2);
                // These two calls must run before mBoeiboordHoogte is read below, because the
                // fascia height is taken from the state they leave.
                BBHoogteAanpassenAanDikteDakvlakSleepDak();
                ZetVerschillendeBoeiboordHoogtesGoed();
                // Thicknesses are measured square to the sloping roof, so dividing by the cosine
                // gives their vertical extent; at 60° a 200 fascia is 400 high vertically.
                double hb = mBoeiboordHoogte / Math.Cos(DakhellingInRad);
                double obm = (DakkapelDakFrame.BoeiboordRuimteOnderDakPakket) / Math.Cos(DakhellingInRad);
                double DV = (DakvlakInstantie.RekenDikte) / Math.Cos(DakhellingInRad);
                // Deck-top height at the front wall: dormer height minus fascia, plus fascia space
                // and deck thickness. With Hoogte 2500 and vertical values 400, 40 and 200 this is
                // 2340.
                double HoogteLinksBoven = DakkapelAlgemeen.Hoogte - hb + obm + DV;
                DhGeLijnSegment HoogteLinks = new DhGeLijnSegment(new DhGePunt(0, 0, HoogteLinksBoven), richting2);
                // Where the sleep roof line meets the main roof gives the deck's back top corner.
                DhGePunt SchnjtHoog = new DhGePunt(lijn.SnijOneindig(HoogteLinks)[0]);
                HoogteLinks.EindPunt = SchnjtHoog;
                // Reversing, extending and reversing again lengthens the segment at the front by
                // the front overhang along the slope. It leaves BeginPunt at the front and
                // EindPunt at the roof.
                HoogteLinks.DraaiOm();
                double offsetVoor = ((DakkapelAlgemeen.OverstekVoor) - DakkapelDakFrame.MontageRuimte - DakkapelDakFrame.SchilDikte) / Math.Cos(DakhellingInRad);
                HoogteLinks.Verleng(offsetVoor);
                HoogteLinks.DraaiOm();
                // Same sideways offset as for a flat dormer: overhang minus shell thickness and
                // mounting gap.
                double offsetLinks = (DakkapelAlgemeen.OverstekLinks - DakkapelDakFrame.SchilDikte - DakkapelDakFrame.MontageRuimte);
                DhGePunt offsetPunt = new DhGePunt(0, -offsetLinks, 0); //de LinksAchterKant van het dak ligt standaard linksachter...
                m_PuntenDakvlak.LAB = new DhGePunt(HoogteLinks.EindPunt + offsetPunt);
                m_PuntenDakvlak.LVB = new DhGePunt(HoogteLinks.BeginPunt + offsetPunt);
                DhGeLijnSegment lijndv = new DhGeLijnSegment();
                // Offsetting the top line by the deck thickness gives the deck underside, whose
                // ends become the bottom corners.
                MaakOffsetLijnVoorBoeiboord(lijn, HoogteLinks, DakvlakInstantie.RekenDikte, 0, out lijndv);
                m_PuntenDakvlak.LAO = new DhGePunt(lijndv.EindPunt + offsetPunt);
                m_PuntenDakvlak.LVO = new DhGePunt(lijndv.BeginPunt + offsetPunt);
                m_PuntenWangLinks.LVO = new DhGePunt(0, 0, 0);  //Linksonder is het startpunt van de berekeningen....
                // The wall reaches back to where the deck underside meets the roof.
                m_PuntenWangLinks.LAB = new DhGePunt(m_PuntenDakvlak.LAO.x, 0, m_PuntenDakvlak.LAO.z);
                // Underside height at the front wall, without the deck thickness; it is reused for
                // the window height below.
                HoogteLinksBoven = DakkapelAlgemeen.Hoogte - hb + obm;
                m_PuntenWangLinks.LVB = new DhGePunt(0, 0, DakkapelAlgemeen.Hoogte - hb + obm);
                // The right wall is the left wall shifted by the full width.
                DhGePunt breedteOffset = new DhGePunt(0, DakkapelAlgemeen.Breedte, 0);
                m_PuntenWangRechts.LVO = new DhGePunt(breedteOffset);
                m_PuntenWangRechts.LAB = new DhGePunt(m_PuntenWangLinks.LAB + breedteOffset);
                m_PuntenWangRechts.LVB = new DhGePunt(m_PuntenWangLinks.LVB + breedteOffset);
                m_PuntenGevelFrame.LVO = new DhGePunt(m_PuntenWangLinks.LVO.x + DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, m_PuntenWangLinks.LVO.y, m_PuntenWangLinks.LVO.z);
                m_PuntenGevelFrame.RVO = new DhGePunt(m_PuntenWangRechts.LVO.x + DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, m_PuntenWangRechts.LVO.y, m_PuntenWangRechts.LVO.z);
                m_PuntenGevelFrame.LVB = new DhGePunt(m_PuntenWangLinks.LVB.x + DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, m_PuntenWangLinks.LVB.y, m_PuntenWangLinks.LVB.z);
                m_PuntenGevelFrame.RVB = new DhGePunt(m_PuntenWangRechts.LVB.x + DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, m_PuntenWangRechts.LVB.y, m_PuntenWangRechts.LVB.z);
                double BreedteKozijn = Math.Max(DakkapelWandLinks.SchilDikte, DakkapelGeveldeelFrame.Aansluitinglinks.LengteOfBreedte);
                double HoogteTussenKozijnen = DakkapelAlgemeen.Breedte - BreedteKozijn - Math.Max(DakkapelWandRechts.SchilDikte, DakkapelGeveldeelFrame.Aansluitingrechts.LengteOfBreedte);
                // Uses the front underside height, so the window follows the lower front edge of
                // the sloping deck.
                double HoogteKozijn = HoogteLinksBoven - DakkapelGeveldeelFrame.Bovenaansluiting.LengteOfBreedte - DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte;
                m_PuntenKozijn.LO = new DhGePunt(m_PuntenGevelFrame.LVO + new DhGePunt(0, BreedteKozijn, DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte));
                m_PuntenKozijn.RO = new DhGePunt(m_PuntenKozijn.LO + new DhGePunt(0, HoogteTussenKozijnen, 0));
                m_PuntenKozijn.LB = new DhGePunt(m_PuntenKozijn.LO + new DhGePunt(0, 0, HoogteKozijn));
                m_PuntenKozijn.RB = new DhGePunt(m_PuntenKozijn.RO + new DhGePunt(0, 0, HoogteKozijn));

                DhGeLijnSegment lijrbbOoKvanLLDV = null; //Lijn van de onderzijde van het dak., voor wandprofiel...
                DhGeLijnSegment boeiboordBovenLijn = null;
                // Moves the fascia's top line from the deck top by the fascia height, less the
                // fascia space and deck thickness.
                double offsetBoeiboord = -(mBoeiboordHoogte) + (DakkapelDakFrame.BoeiboordRuimteOnderDakPakket) + (DakvlakInstantie.RekenDikte);
                // The mounting gap is horizontal, so it is divided by the cosine to get a distance
                // along the slope.
                double montageOffset = DakkapelDakFrame.MontageRuimte / Math.Cos(DakhellingInRad);
                //from-to, offset, folie latten onderzijde..
                if (DakkapelAlgemeen.OverstekVoor != 0) 
                {
                    // With a front overhang, the fascia top follows the deck line shifted by the
                    // mounting gap, and its lower line lies one fascia height from it.
                    MaakOffsetLijnVoorBoeiboord(lijn, HoogteLinks, offsetBoeiboord, montageOffset, out boeiboordBovenLijn);
                    MaakOffsetLijnVoorBoeiboord(lijn, boeiboordBovenLijn, mBoeiboordHoogte, 0, out lijrbbOoKvanLLDV);
                }
                else
                {
                    MaakOffsetLijnVoorBoeiboord(lijn, HoogteLinks, offsetBoeiboord, montageOffset, out boeiboordBovenLijn);
                    // Without a front overhang this is the x-distance that puts the fascia front
                    // at the top connection's shell thickness minus SchilDikte; like montageOffset
                    // it is converted along the slope.
                    double verschuivingVoor = -(boeiboordBovenLijn.BeginPunt.x) - DakkapelDakFrame.SchilDikte + DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte;
                    double offsetHulp = verschuivingVoor / Math.Cos(DakhellingInRad);
                    MaakOffsetLijnVoorBoeiboord(lijn, boeiboordBovenLijn, 0, offsetHulp, out boeiboordBovenLijn);
                    MaakOffsetLijnVoorBoeiboord(lijn, boeiboordBovenLijn, mBoeiboordHoogte, 0, out lijrbbOoKvanLLDV);
                }
                //***De volgende methode geeft altijd de juiste positie van de boeiborden, zelfs voor verticale dakkapellen.
                if ((DakkapelAlgemeen.BoeiboordLoodrechtOpDakVlak == false) && (DakkapelAlgemeen.OverstekVoor < 20))
                {
                    // A vertical line through the fascia's front-top point; where it meets the
                    // lower line, the front edge of the side fascia becomes plumb instead of
                    // square to the roof.
                    DhGeLijnSegment verlopendLijntje = new DhGeLijnSegment(boeiboordBovenLijn.BeginPunt, DhGeRichting.ZAs());
                    DhGePunten lijnpunten = new DhGePunten();
                    lijnpunten = lijrbbOoKvanLLDV.SnijOneindig(verlopendLijntje);
                    // The lower line is only changed when exactly one intersection is found.
                    if (lijnpunten.Count == 1)
                    {
                        lijrbbOoKvanLLDV.BeginPunt = lijnpunten[0];

                    }
                }
                // Side fascias sit at the full overhangs, so the points are shifted to y =
                // -OverstekLinks and later to Breedte + OverstekRechts.
                DhGePunt offsetZijkant = new DhGePunt(0, -DakkapelAlgemeen.OverstekLinks, 0); //de LinksAchterKant van het dak ligt standaard linksachter...
                m_PuntenBoeiboordLinks.LB = new DhGePunt(boeiboordBovenLijn.EindPunt + offsetZijkant);
                m_PuntenBoeiboordLinks.RB = new DhGePunt(boeiboordBovenLijn.BeginPunt + offsetZijkant);
                m_PuntenBoeiboordLinks.LO = new DhGePunt(lijrbbOoKvanLLDV.EindPunt + offsetZijkant);
                m_PuntenBoeiboordLinks.RO = new DhGePunt(lijrbbOoKvanLLDV.BeginPunt + offsetZijkant);
                offsetZijkant = new DhGePunt(0, DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekRechts, 0);
                m_PuntenBoeiboordRechts.LB = new DhGePunt(boeiboordBovenLijn.EindPunt + offsetZijkant);
                m_PuntenBoeiboordRechts.RB = new DhGePunt(boeiboordBovenLijn.BeginPunt + offsetZijkant);
                m_PuntenBoeiboordRechts.LO = new DhGePunt(lijrbbOoKvanLLDV.EindPunt + offsetZijkant);
                m_PuntenBoeiboordRechts.RO = new DhGePunt(lijrbbOoKvanLLDV.BeginPunt + offsetZijkant);
                if ((DakkapelAlgemeen.BoeiboordLoodrechtOpDakVlak == false) && (DakkapelAlgemeen.OverstekVoor > 20))
                {
                    // For a larger front overhang, this extra point lies below the front-top
                    // corner at the lower edge's height, so the front end can be drawn with a
                    // horizontal underside.
                    m_PuntenBoeiboordLinks.VOHorizontaalDoorgetrokken = new DhGePunt(m_PuntenBoeiboordLinks.RB.x, m_PuntenBoeiboordLinks.RB.y, m_PuntenBoeiboordLinks.RO.z);
                    m_PuntenBoeiboordRechts.VOHorizontaalDoorgetrokken = new DhGePunt(m_PuntenBoeiboordRechts.RB.x, m_PuntenBoeiboordRechts.RB.y, m_PuntenBoeiboordRechts.RO.z);
                }

                if (DakkapelAlgemeen.BoeiboordLoodrechtOpDakVlak)
                {
                    // For fascias square to the deck, each side edge is extended forward by one
                    // shell thickness along its own slope. The front fascia then follows the roof
                    // pitch.
                    DhGeLijnSegment lbsegment = new DhGeLijnSegment(m_PuntenBoeiboordLinks.LB, m_PuntenBoeiboordLinks.RB);
                    lbsegment.Verleng(DakkapelDakFrame.SchilDikte);
                    DhGeLijnSegment rbsegment = new DhGeLijnSegment(m_PuntenBoeiboordRechts.LB, m_PuntenBoeiboordRechts.RB);
                    rbsegment.Verleng(DakkapelDakFrame.SchilDikte);
                    DhGeLijnSegment losegment = new DhGeLijnSegment(m_PuntenBoeiboordLinks.LO, m_PuntenBoeiboordLinks.RO);
                    losegment.Verleng(DakkapelDakFrame.SchilDikte);
                    DhGeLijnSegment rosegment = new DhGeLijnSegment(m_PuntenBoeiboordRechts.LO, m_PuntenBoeiboordRechts.RO);
                    rosegment.Verleng(DakkapelDakFrame.SchilDikte);
                    m_PuntenBoeiboordVoor.LB = new DhGePunt(lbsegment.EindPunt);
                    m_PuntenBoeiboordVoor.RB = new DhGePunt(rbsegment.EindPunt);
                    m_PuntenBoeiboordVoor.RO = new DhGePunt(rosegment.EindPunt);
                    m_PuntenBoeiboordVoor.LO = new DhGePunt(losegment.EindPunt);
                }
                else
                {
                    // Otherwise the front fascia is placed one shell thickness forward
                    // horizontally, as for a flat dormer.
                    m_PuntenBoeiboordVoor.LB = new DhGePunt(m_PuntenBoeiboordLinks.RB + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                    m_PuntenBoeiboordVoor.RB = new DhGePunt(m_PuntenBoeiboordRechts.RB + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                    m_PuntenBoeiboordVoor.RO = new DhGePunt(m_PuntenBoeiboordRechts.RO + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                    m_PuntenBoeiboordVoor.LO = new DhGePunt(m_PuntenBoeiboordLinks.RO + new DhGePunt(DakkapelDakFrame.SchilDikte, 0, 0));
                }
                m_PuntenGatDefinitie.VO = new DhGePunt(m_PuntenWangLinks.LVO + new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0));
                m_PuntenGatDefinitie.VB = new DhGePunt(m_PuntenWangLinks.LVB + new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0));
                m_PuntenGatDefinitie.AO = new DhGePunt(m_PuntenDakvlak.LAB.x, m_PuntenGatDefinitie.VO.y, m_PuntenGatDefinitie.VO.z);
                // The rear top of the opening lies one vertical deck thickness below the deck's
                // back top corner, at the deck underside.
                m_PuntenGatDefinitie.AB = new DhGePunt(m_PuntenDakvlak.LAB.x, m_PuntenGatDefinitie.VB.y, m_PuntenDakvlak.LAB.z - DV);
                m_PuntenGatDefinitie.BreedteGat = DakkapelAlgemeen.Breedte - DakkapelWandLinks.SchilDikte - DakkapelWandRechts.SchilDikte;
            }
            #endregion
            #region Zadeldak
            else if (DakkapelAlgemeen.DakkapelType == TypeDakkapel.Zadel)
            {
                // Saddle dormers get their points from a separate calculation.
                BerekenAlleBenodigdePuntenVoorZadeldak();
            }
            #endregion

        }
      
        #endregion    
        #endregion
    }
}
