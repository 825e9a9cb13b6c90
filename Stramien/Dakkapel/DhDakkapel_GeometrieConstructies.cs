/*
 * Builds the dakkapel's outer surfaces (roof, two side walls, front part and its frame) from the
 * member point sets, and hands them out as a dictionary keyed by each part's ObjectId, as room
 * constructions or as loss surfaces (VerliesOppervlakken). A separate path draws the same shapes
 * as drawing-aid placements. GeefRuimteConstructies and GeefVerliesOppervlakken both call
 * Analyseer on the instance first, then GeefConstructieOpperVlakken, and apply the caller's
 * transformation to a new surface made from each result. Most surfaces are rotated -90 degrees
 * about Z through the origin, but the Zadel roof faces and walls are not. A roof opening rectangle
 * is also derived from the rotated frame.
 */
using LorsaLin;
using DhGeometrie;
using DhObject;
using Stramien.Ruimte;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Stramien.Dakkapel
{
    public partial class DhDakkapel
    {
        /// <summary>
        /// Returns one surface per construction part, keyed by that part's Instantie.ObjectId, and
        /// returns through DakGat a rectangle spanning the front frame. Dictionary.Add throws
        /// ArgumentException if two parts share an ObjectId. Each part's Instantie is dereferenced
        /// here without a null check.
        /// </summary>
        public Dictionary<Guid, DhGeOppervlak> GeefConstructieOpperVlakken(out DhGeOppervlak DakGat)
        {
            Dictionary<Guid, DhGeOppervlak> lijst = new Dictionary<Guid, DhGeometrie.DhGeOppervlak>();
            DhGeBoundingBox BBox = new DhGeBoundingBox();

            DhGePunt PuntOffset1 = null;
            DhGePunt PuntOffset2 = null;
            DhGePunten bronPunten = new DhGePunten();
            DhGeTransformatie Transformatie = new DhGeTransformatie();
            // The -90 degree rotation about the Z axis through the origin is reused for every
            // surface turned below, so they all end up in the same orientation.
            Transformatie.RoteerZ(DhGeRichting.GradNaarRad(-90.0), new DhGePunt(0, 0, 0));

            DhGeOppervlak WandLinks;
            DhGeOppervlak WandRechts;  
            DhGeOppervlak GevelDeel;
            DhGeOppervlak GeevelOppervlak;
            DhGePolylijn GeevelPolylijn;
            DhGeTransformatie NaarLokaal;
            DhGePolygoon DakGatzonderVoetpunten;
            
            // Zadel type: two roof faces, one per side. Each is a closed four-point outline from
            // the wall's LAB corner, through ABM and its copy at y = 0, back to the wall's LVB
            // corner. The wall thickness offsets lie along x here, added on the left and
            // subtracted on the right. For example, thickness 0.1 moves a left LAB of (2,0,3) to
            // (2.1,0,3).
            if (mKapelType == TypeDakkapel.Zadel)
            {
                DhGePunten wangPuntenLinks = new DhGePunten();

                PuntOffset1 = new DhGePunt(DakkapelWandLinks.SchilDikte, 0, 0);
                PuntOffset2 = new DhGePunt(DakkapelWandRechts.SchilDikte, 0, 0);

                wangPuntenLinks.Add(new DhGePunt(m_PuntenWangLinks.LAB + PuntOffset1));
                wangPuntenLinks.Add(new DhGePunt(m_PuntenGatDefinitie.ABM));
                wangPuntenLinks.Add(new DhGePunt(m_PuntenGatDefinitie.ABM.x, 0.0, m_PuntenGatDefinitie.ABM.z));
                wangPuntenLinks.Add(new DhGePunt(m_PuntenWangLinks.LVB + PuntOffset1));

                // Sluit closes the outline before it becomes a polygon; every surface here is
                // built the same way: points, closed polyline, polygon, surface.
                DhGePolylijn polyLijnWangLinks = new DhGePolylijn(wangPuntenLinks);
                polyLijnWangLinks.Sluit();
                DhGeOppervlak wangLinks1 = new DhGeOppervlak(new DhGePolygoon(polyLijnWangLinks));
                // The left face is keyed by the left roof face instance's ObjectId, and the right
                // face below by the right one.
                lijst.Add(DakkapelDakvlakLinks.Instantie.ObjectId, wangLinks1);
                BBox.Verenig(wangLinks1.BoundingBox);

                DhGePunten wangPuntenRechts = new DhGePunten();

                wangPuntenRechts.Add(new DhGePunt (m_PuntenWangRechts.LAB - PuntOffset2));
                wangPuntenRechts.Add(new DhGePunt(m_PuntenGatDefinitie.ABM));
                wangPuntenRechts.Add(new DhGePunt(m_PuntenGatDefinitie.ABM.x, 0.0, m_PuntenGatDefinitie.ABM.z));
                wangPuntenRechts.Add(new DhGePunt(m_PuntenWangRechts.LVB - PuntOffset2));

                DhGePolylijn polyLijnWangRechts = new DhGePolylijn(wangPuntenRechts);
                polyLijnWangRechts.Sluit();
                DhGeOppervlak wangRechts1 = new DhGeOppervlak(new DhGePolygoon(polyLijnWangRechts));
                lijst.Add(DakkapelDakvlakRechts.Instantie.ObjectId, wangRechts1);
                BBox.Verenig(wangRechts1.BoundingBox);
            }
            else
            {
                // Other types: one flat roof face between the two walls. The thickness offsets lie
                // along y, so left corners move +thickness and right corners -thickness; with
                // thickness 0.1, a left LAB of (0,1,3) becomes (0,1.1,3). The same offsets are
                // reused below for the side walls.
                PuntOffset1 = new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0);
                PuntOffset2 = new DhGePunt(0, DakkapelWandRechts.SchilDikte, 0);

                bronPunten.Add(new DhGePunt(m_PuntenWangLinks.LAB + PuntOffset1));
                bronPunten.Add(new DhGePunt(m_PuntenWangRechts.LAB - PuntOffset2));
                bronPunten.Add(new DhGePunt(m_PuntenWangRechts.LVB - PuntOffset2));
                bronPunten.Add(new DhGePunt(m_PuntenWangLinks.LVB + PuntOffset1));

                DhGePolylijn polyLijnDakVlak = new DhGePolylijn(bronPunten);
                polyLijnDakVlak.Sluit();
                DhGeOppervlak DakVlak = new DhGeOppervlak(new DhGePolygoon(polyLijnDakVlak));
                // The flat roof is turned like the walls of this type, keeping them in one
                // orientation.
                DakVlak.Transformeer(Transformatie);

                lijst.Add(DakvlakInstantie.Instantie.ObjectId, DakVlak);
                BBox.Verenig(DakVlak.BoundingBox);
            }

            DhGePunten wangPuntenLinks1 = new DhGePunten();

            // The side wall is the triangle LAB, LVB, LVO shifted by PuntOffset1, whose axis was
            // set by the branch above: x for Zadel, y otherwise.
            wangPuntenLinks1.Add(new DhGePunt(m_PuntenWangLinks.LAB + new DhGePunt(PuntOffset1)));
            wangPuntenLinks1.Add(new DhGePunt(m_PuntenWangLinks.LVB + new DhGePunt(PuntOffset1)));
            wangPuntenLinks1.Add(new DhGePunt(m_PuntenWangLinks.LVO + new DhGePunt(PuntOffset1)));
            DhGePolylijn polyLijnWangLinks1 = new DhGePolylijn(wangPuntenLinks1);
            polyLijnWangLinks1.Sluit();
            WandLinks = new DhGeOppervlak(new DhGePolygoon(polyLijnWangLinks1));
             
            // Only non-Zadel walls are turned, matching the roof faces built in the same branch.
            if (mKapelType != TypeDakkapel.Zadel)
            {
                WandLinks.Transformeer(Transformatie);
            }
            
            lijst.Add(DakkapelWandLinks.Instantie.ObjectId, WandLinks);
            BBox.Verenig(WandLinks.BoundingBox);

            // Wand Rechts
            DhGePunten wangPuntenRechts1 = new DhGePunten();
            // Mirror of the left wall: the right offset is subtracted instead of added.
            wangPuntenRechts1.Add(new DhGePunt(m_PuntenWangRechts.LAB - new DhGePunt(PuntOffset2)));
            wangPuntenRechts1.Add(new DhGePunt(m_PuntenWangRechts.LVB - new DhGePunt(PuntOffset2)));
            wangPuntenRechts1.Add(new DhGePunt(m_PuntenWangRechts.LVO - new DhGePunt(PuntOffset2)));
            DhGePolylijn polyLijnWangRechts1 = new DhGePolylijn(wangPuntenRechts1);
            polyLijnWangRechts1.Sluit();
            WandRechts = new DhGeOppervlak(new DhGePolygoon(polyLijnWangRechts1));
            if (mKapelType != TypeDakkapel.Zadel)
            {
                WandRechts.Transformeer(Transformatie);
            }
            lijst.Add(DakkapelWandRechts.Instantie.ObjectId, WandRechts);
            BBox.Verenig(WandRechts.BoundingBox);

            // Gevelgedeelte
            DhGePunten GeevelPunten = new DhGePunten();
            // The front part outline comes from the kozijn corners. Every point moves by minus the
            // left connection thickness along x, the left corners +2 along y and the right corners
            // -2 along y. With thickness 0.1, LO (1,0,0) becomes (0.9,2,0) and RO (4,0,0) becomes
            // (3.9,-2,0).
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.LO - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, -2.0, 0.0)));
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.LB - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, -2.0, 0.0)));
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.RB - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 2, 0)));
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.RO - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 2.0, 0.0)));
            GeevelPolylijn = new DhGePolylijn(GeevelPunten);
            GeevelPolylijn.Sluit();
            GevelDeel = new DhGeOppervlak(new DhGePolygoon(GeevelPolylijn));

            DhGePunten frameGeevelpunten = new DhGePunten();
            // The frame outline comes from the front frame corners. The left corners move by minus
            // the left connection thickness in x and by plus the left wall thickness in y. The
            // right corners move by minus the right connection thickness in x and by minus the
            // right wall thickness in y.
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.LVO + new DhGePunt(-DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, DakkapelWandLinks.SchilDikte, 0.0)));
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.LVB + new DhGePunt(-DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, DakkapelWandLinks.SchilDikte, 0.0)));
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.RVB - new DhGePunt(DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, DakkapelWandRechts.SchilDikte, 0.0)));
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.RVO - new DhGePunt(DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, DakkapelWandRechts.SchilDikte, 0.0)));
            DhGePolylijn frameGeevelpolylnijn = new DhGePolylijn(frameGeevelpunten);
            frameGeevelpolylnijn.Sluit();
            GeevelOppervlak = new DhGeOppervlak(new DhGePolygoon(frameGeevelpolylnijn));
            // The front part outline becomes the frame's hole. A copy of it is mapped with
            // NaarLokaal into the frame's flat base plane, so the hole is in the frame's local
            // coordinates. The cast throws InvalidCastException if BasisVlak is not a
            // DhGeBasisVlakPlat. NaarLokaal is read from the unturned frame, so the hole must be
            // added before GeevelOppervlak is transformed.
            DhGePolylijn gatPolyLijn = new DhGePolylijn(GeevelPolylijn);
            NaarLokaal = ((DhGeBasisVlakPlat)GeevelOppervlak.BasisVlak).NaarLokaal;
            gatPolyLijn.Transformeer(NaarLokaal);
            GeevelOppervlak.Gaten.Add(new DhGePolygoon(gatPolyLijn));
            // The front part is turned on its own; its hole copy in the frame stays in local
            // coordinates.
            GevelDeel.Transformeer(Transformatie);
            lijst.Add(DakkapelGeveldeel.Instantie.ObjectId, GevelDeel);
            BBox.Verenig(GevelDeel.BoundingBox);

            // The frame is turned only after the hole was added in the unturned frame's local
            // system.
            GeevelOppervlak.Transformeer(Transformatie);
            lijst.Add(DakkapelGeveldeelFrame.Instantie.ObjectId, GeevelOppervlak);
            BBox.Verenig(GeevelOppervlak.BoundingBox);

            //Dak Gat definitie voor het zoeken van de open plekken tbv berekenen verliesoppervlak.
            DhGePunten DakGatPunten = new DhGePunten();
            // The roof opening rectangle is built from the already turned frame. It starts at the
            // frame outline's start point, runs the frame's bounding-box Lengte along x, then the
            // right wall's bounding-box Hoogte along y, and back. With start (0,0,2), Lengte 3 and
            // Hoogte 1.5, the corners are (0,0,2), (3,0,2), (3,1.5,2) and (0,1.5,2). It is not
            // added to the dictionary.
            DakGatPunten.Add(new DhGePunt(GeevelOppervlak.GlobaleBuitenkant.GeefStartPunt()));
            DakGatPunten.Add(GeevelOppervlak.GlobaleBuitenkant.GeefStartPunt() + new DhGePunt(GeevelOppervlak.BoundingBox.Lengte, 0.0, 0.0));
            // Later corners are taken from the previous or the first entry, so the order of these
            // Add calls matters.
            DakGatPunten.Add(DakGatPunten[DakGatPunten.Count - 1] + new DhGePunt (0.0, WandRechts.BoundingBox.Hoogte, 0.0));
            DakGatPunten.Add(DakGatPunten[0] + new DhGePunt(0.0, WandRechts.BoundingBox.Hoogte, 0.0));
            DakGatzonderVoetpunten = new DhGePolygoon(DakGatPunten);
            DakGatzonderVoetpunten.Sluit();
            DakGat = new DhGeOppervlak(DakGatzonderVoetpunten);

            return lijst;
        }

        /// <summary>
        /// Turns every surface into a Buitenwand room construction keyed by the part's ObjectId and
        /// appends it to RuimteConstructies. Analyseer runs on the instance before the surfaces are
        /// read from the member point sets. DakGat is passed out as built, without Trans applied.
        /// </summary>
        public void GeefRuimteConstructies(DhInstantie TelezenInstantie, List<DhRuimteConstructie> RuimteConstructies, DhRuimteConstructie RuimteConstructie, DhGeTransformatie Trans, out DhGeOppervlak DakGat)
        {
            Analyseer(TelezenInstantie);

            foreach (KeyValuePair<Guid, DhGeOppervlak> OpVlak in GeefConstructieOpperVlakken(out DakGat))
            {
                // Trans is applied to a new DhGeOppervlak made from the surface rather than to the
                // dictionary entry.
                DhGeOppervlak TransOpVlak = new DhGeOppervlak(OpVlak.Value);
                TransOpVlak.Transformeer(Trans);

                DhRuimteConstructie CK = new DhRuimteConstructie(DhRuimteConstructie.ConstructieType.Buitenwand, OpVlak.Key, TransOpVlak);
                RuimteConstructies.Add(CK);
            }
        }

        /// <summary>
        /// Genereer de VerliesOppervlakken voor ComfortSpace.
        /// Deze methode hoeft alleen aangeroepen te worden als de berekening gemaakt gaat worden met TechnischeRuimteConstructies
        /// Alle verliesoppervlakken die geldig zijn worden aan VerliesOppervlakken toegevoegd.
        /// Indien n transformatiematrix(Trans) is ingevuld dan wordt deze op elk verliesoppervlak toegepast
        /// </summary>
        public void GeefVerliesOppervlakken(DhInstantie TeLezenInstantie, DhGeOppervlakken VerliesOppervlakken, DhGeTransformatie Trans = null)
        {
            // Same order as GeefRuimteConstructies: Analyseer first, then the surfaces. The
            // ObjectId keys and DakGat are dropped; only the transformed surfaces are added.
            Analyseer(TeLezenInstantie);
            DhGeOppervlak DakGat = null;
            Dictionary<Guid, DhGeOppervlak> CostructieOppervlakken = GeefConstructieOpperVlakken(out DakGat);

            foreach (KeyValuePair<Guid, DhGeOppervlak> OpVlak in CostructieOppervlakken)
            {
                DhGeOppervlak TransOpVlak = new DhGeOppervlak(OpVlak.Value);
                TransOpVlak.Transformeer(Trans);

                VerliesOppervlakken.Add(TransOpVlak);
            }
        }

        /// <summary>
        /// Adds the roof, both walls, the front part and the frame to GeoIn.Model3D as drawing-aid
        /// placements. It returns GeoIn itself, so the caller's geometry is changed in place. It
        /// always follows the non-Zadel construction (y offsets, every surface turned), whatever
        /// mKapelType is.
        /// </summary>
        private DhGeGeometrie TekenVerliesOpperVlakken(DhGeGeometrie GeoIn)
        {
            DhGeGeometrie Geometrie = GeoIn;

            // The same colour code names the base definition made next and every placement below.
            string KleurCode = @"SMARK-T4";
            MaakBasisDefinitieVlakVormigePlaatsing(KleurCode, Geometrie, Color.LawnGreen);

            DhGeTransformatie Transformatie = new DhGeTransformatie();
            Transformatie.RoteerZ(DhGeometrie.DhGeRichting.GradNaarRad(-90.0), new DhGePunt(0, 0, 0));

            DhGePunt PuntOffset1 = new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0);
            DhGePunt PuntOffset2 = new DhGePunt(0, DakkapelWandRechts.SchilDikte, 0);


            DhGePunten BronPunten = new DhGePunten();
            BronPunten.Add(new DhGePunt(m_PuntenWangLinks.LAB + PuntOffset1));
            BronPunten.Add(new DhGePunt(m_PuntenWangRechts.LAB - PuntOffset2));
            BronPunten.Add(new DhGePunt(m_PuntenWangRechts.LVB - PuntOffset2));
            BronPunten.Add(new DhGePunt(m_PuntenWangLinks.LVB + PuntOffset1));
            DhGePolylijn polyLijnDakVlak = new DhGePolylijn(BronPunten);
            polyLijnDakVlak.Sluit();

            DhGeOppervlak DakVlak = new DhGeOppervlak(new DhGePolygoon(polyLijnDakVlak));
            DakVlak.Transformeer(Transformatie);

            // Each placement gets HoogteInfo (0,0) and Tekenhulp status. The ObjectId text value
            // under VerliesOppervlakCode links the drawn surface to its part, and is left off when
            // that part has no Instantie.
            DhGe2DVlakvormigePlaatsing DakVlakPlaatsing = new DhGe2DVlakvormigePlaatsing(KleurCode, DakVlak, new DhGeSchaalSet(true));
            DakVlakPlaatsing.HoogteInfo = new DhGeHoogteInfo (0, 0);
            DakVlakPlaatsing.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            if (DakvlakInstantie.Instantie != null)
            {
                DakVlakPlaatsing.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakvlakInstantie.Instantie.ObjectId.ToString());
            }
            Geometrie.Model3D.Add(DakVlakPlaatsing);

            // wang links 
            DhGePunten polyLijnWangOpervlakPuntenLinks1 = new DhGePunten();
            // This is the same left wall triangle GeefConstructieOpperVlakken builds for non-Zadel
            // types, offset by +thickness in y.
            polyLijnWangOpervlakPuntenLinks1.Add(new DhGePunt(m_PuntenWangLinks.LAB + new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0)));
            polyLijnWangOpervlakPuntenLinks1.Add(new DhGePunt(m_PuntenWangLinks.LVB + new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0)));
            polyLijnWangOpervlakPuntenLinks1.Add(new DhGePunt(m_PuntenWangLinks.LVO + new DhGePunt(0, DakkapelWandLinks.SchilDikte, 0)));

            DhGePolylijn polyLijnWangLinks1 = new DhGePolylijn(polyLijnWangOpervlakPuntenLinks1);
            polyLijnWangLinks1.Sluit();

            DhGeOppervlak WandLinks1 = new DhGeOppervlak(new DhGePolygoon(polyLijnWangLinks1));
                         
            WandLinks1.Transformeer(Transformatie);

            DhGe2DVlakvormigePlaatsing WandOppervlakPlaatsinglinks = new DhGe2DVlakvormigePlaatsing(KleurCode, WandLinks1, new DhGeSchaalSet(true));
            WandOppervlakPlaatsinglinks.HoogteInfo = new DhGeHoogteInfo (0, 0);
            WandOppervlakPlaatsinglinks.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            if(DakkapelWandLinks.Instantie != null)
            {
                WandOppervlakPlaatsinglinks.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelWandLinks.Instantie.ObjectId.ToString());
            }
            Geometrie.Model3D.Add(WandOppervlakPlaatsinglinks);

            // wang Rechts 
            DhGePunten polyLijnWangOpervlakPuntenRechts1 = new DhGePunten();
            // The right wall subtracts its thickness in y, mirroring the left one.
            polyLijnWangOpervlakPuntenRechts1.Add(new DhGePunt(m_PuntenWangRechts.LAB - new DhGePunt(0, DakkapelWandRechts.SchilDikte, 0)));
            polyLijnWangOpervlakPuntenRechts1.Add(new DhGePunt(m_PuntenWangRechts.LVB - new DhGePunt(0, DakkapelWandRechts.SchilDikte, 0)));
            polyLijnWangOpervlakPuntenRechts1.Add(new DhGePunt(m_PuntenWangRechts.LVO - new DhGePunt(0, DakkapelWandRechts.SchilDikte, 0)));

            DhGePolylijn polyLijnWangRechts1 = new DhGePolylijn(polyLijnWangOpervlakPuntenRechts1);
            polyLijnWangRechts1.Sluit();

            DhGeOppervlak WandRechts1 = new DhGeOppervlak(new DhGePolygoon(polyLijnWangRechts1));
            WandRechts1.Transformeer(Transformatie);

            DhGe2DVlakvormigePlaatsing WandOppervlakPlaatsingRechts = new DhGe2DVlakvormigePlaatsing(KleurCode, WandRechts1, new DhGeSchaalSet(true));
            WandOppervlakPlaatsingRechts.HoogteInfo = new DhGeHoogteInfo (0, 0);
            WandOppervlakPlaatsingRechts.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            if(DakkapelWandRechts.Instantie != null)
                WandOppervlakPlaatsingRechts.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelWandRechts.Instantie.ObjectId.ToString());
            Geometrie.Model3D.Add(WandOppervlakPlaatsingRechts);

            // Gevelgedeelte
            DhGePunten GeevelPunten = new DhGePunten();
            // The front part and frame are built as in GeefConstructieOpperVlakken, including the
            // hole mapped with the unturned frame's NaarLokaal.
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.LO - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, -2.0, 0.0)));
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.LB - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, -2.0, 0.0)));
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.RB - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 2, 0)));
            GeevelPunten.Add(new DhGePunt(m_PuntenKozijn.RO - new DhGePunt(DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 2.0, 0.0)));

            DhGePolylijn GeevelPolylijn = new DhGePolylijn(GeevelPunten);
            GeevelPolylijn.Sluit();

            DhGeOppervlak GeevelOppervlak1 = new DhGeOppervlak(new DhGePolygoon(GeevelPolylijn));
            DhGePunten frameGeevelpunten = new DhGePunten();
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.LVO + new DhGePunt(-DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, DakkapelWandLinks.SchilDikte, 0.0)));
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.LVB + new DhGePunt(-DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, DakkapelWandLinks.SchilDikte, 0.0)));
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.RVB - new DhGePunt(DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, DakkapelWandRechts.SchilDikte, 0.0)));
            frameGeevelpunten.Add(new DhGePunt(m_PuntenGevelFrame.RVO - new DhGePunt(DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, DakkapelWandRechts.SchilDikte, 0.0)));
            DhGePolylijn frameGeevelpolylnijn = new DhGePolylijn(frameGeevelpunten);
            frameGeevelpolylnijn.Sluit();
            DhGeOppervlak frameOppervlak = new DhGeOppervlak(new DhGePolygoon(frameGeevelpolylnijn));
            DhGePolylijn gatPolyLijn = new DhGePolylijn(GeevelPolylijn);
            DhGeTransformatie NaarLokaal = ((DhGeBasisVlakPlat)frameOppervlak.BasisVlak).NaarLokaal;
            gatPolyLijn.Transformeer(NaarLokaal);
            frameOppervlak.Gaten.Add(new DhGePolygoon(gatPolyLijn));

            // Both are turned only after the hole is in place, for the same reason as in
            // GeefConstructieOpperVlakken.
            GeevelOppervlak1.Transformeer(Transformatie);
            frameOppervlak.Transformeer(Transformatie);

            DhGe2DVlakvormigePlaatsing GevelPlaatsing = new DhGe2DVlakvormigePlaatsing(KleurCode, GeevelOppervlak1, new DhGeSchaalSet(true));
            GevelPlaatsing.HoogteInfo = new DhGeHoogteInfo (0, 0);
            GevelPlaatsing.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            if (DakkapelGeveldeel.Instantie != null)
                GevelPlaatsing.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelGeveldeel.Instantie.ObjectId.ToString());
            Geometrie.Model3D.Add(GevelPlaatsing);

            // The frame placement, holding the front part as its hole, is added last; the ObjectId
            // tag is again skipped when the frame has no Instantie.
            DhGe2DVlakvormigePlaatsing FramePlaatsing = new DhGe2DVlakvormigePlaatsing(KleurCode, frameOppervlak, new DhGeSchaalSet(true));
            FramePlaatsing.HoogteInfo = new DhGeHoogteInfo (0, 0);
            FramePlaatsing.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            if (DakkapelGeveldeelFrame.Instantie != null)
                FramePlaatsing.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelGeveldeelFrame.Instantie.ObjectId.ToString());
            Geometrie.Model3D.Add(FramePlaatsing);

            return Geometrie;

        }


    }
}
