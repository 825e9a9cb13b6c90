/*
 * Places a glazing profile (glazing bead, glazing-setting profile or glazing bar) in a frame and
 * works out its 3D path and sawn geometry. GeefSegment3D reads the relation's fixed fill and
 * mounting profile, offsets a copy of the mounting profile's segment by a depth and height taken
 * from anchor or glazing points, and caches the result trimmed to the contour of the surrounding
 * edge profiles. GeefGeometrie3DGezaagd builds saw cuts against the previous and next edge
 * profiles from the relation and applies them through ZaagAf. The schematic top view is built
 * lazily and cached in the base field, so Herteken forces a rebuild.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Deze klasse wordt gebruikt in zowel de glaslatten, de roedes
    /// als de glaszettingsprofielen.
    /// </summary>
    public class DhKozijnProfielBeglazingPlaatsing : DhKozijnProfielPlaatsing
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielBeglazingPlaatsing";
        private const int mKlasseVersie = 1;

        public DhKozijnProfielBeglazingPlaatsing(System.Xml.XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Uses an empty variants list; the overload below passes variants through.
        /// </summary>
        public DhKozijnProfielBeglazingPlaatsing(DhKozijnProfielSet profiel, DhGe2DElement basisvlak, DhGeSegment segment, DhKozijnProfielUitlijning uitlijning, DhGeTekenStijl tekenstijl) : base(profiel, new List<DhKozijnProfielSet>(), basisvlak, segment, uitlijning, tekenstijl)
        {
        }

        public DhKozijnProfielBeglazingPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhGe2DElement basisvlak, DhGeSegment segment, DhKozijnProfielUitlijning uitlijning, DhGeTekenStijl tekenstijl) : base(profiel, varianten, basisvlak, segment, uitlijning, tekenstijl)
        {
        }

        public DhKozijnProfielBeglazingPlaatsing(DhKozijnProfielSet profiel, DhKozijnProfielPlaatsing oudePlaatsing) : base(profiel, new List<DhKozijnProfielSet>(), oudePlaatsing)
        {
        }

        public DhKozijnProfielBeglazingPlaatsing(DhKozijnProfielSet profiel, DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielUitlijning uitlijning) : base(profiel, new List<DhKozijnProfielSet>(), oudePlaatsing, uitlijning)
        {
        }

        /// <summary>
        /// The cast makes the call bind to the base copy constructor that takes a
        /// DhKozijnProfielPlaatsing.
        /// </summary>
        protected DhKozijnProfielBeglazingPlaatsing(DhKozijnProfielBeglazingPlaatsing bron) : base((DhKozijnProfielPlaatsing)bron)
        {
        }

        public override DhGeGeometrie AanzichtSchematisch
        {
            get
            {
                // Builds the view only once; the result stays cached until Herteken sets the base
                // field back to null.
                if (base.AanzichtSchematisch == null)
                {
                    DhGeGeometrie geo = new DhGeGeometrie();
                    DhGe2DModel snede = new DhGe2DModel(SnedeType.BovenAanzicht);
                    geo.Snedes.Add(snede);
                    // The placement's draw style is added as the display definition of the
                    // top-view section.
                    geo.AfbeeldDefinities.Add(Tekenstijl);

                    DhGe2DElement file = GeefVlak();
                    // When GeefVlak returns null, the view is kept with an empty section instead
                    // of being skipped.
                    if (file != null)
                        snede.Add(file);

                    base.AanzichtSchematisch = geo;
                }
                return base.AanzichtSchematisch;
            }
        }
        public override string ToepassingOmschrijving
        {
            get
            {
                // Picks a fixed label from the base profile type; any other profile type falls
                // back to the direction text from Richting.ToStringNL().
                if (ProfielSet.BasisProfiel is DhKozijnProfielGlaslat)
                    return "Glaslat";
                else if (ProfielSet.BasisProfiel is DhKozijnProfielGlaszetting)
                    return "Glaszettingsprofiel";
                else if (ProfielSet.BasisProfiel is DhKozijnProfielGlasroede)
                    return "Glasroede";
                else
                    return Richting.ToStringNL();
            }
        }

        public override DhKozijnPlaatsing Copy()
        {
            return new DhKozijnProfielBeglazingPlaatsing(this);
        }

        public override DhGeSegment GeefSegment3D(bool knippen = true)
        {
            // The segment is computed once and cached in mSegment3D; the early null returns below
            // do not cache, so a later call tries again.
            if (mSegment3D == null)
            {
                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                if (Relatie == null)
                    return null;

                // Only a fixed fill can host this placement; any other fill type gives no segment.
                DhKozijnVullingVastPlaatsing relatieVulling = Relatie.ZitInVulling as DhKozijnVullingVastPlaatsing;
                if (relatieVulling == null)
                    return null;

                DhGePunt midden = relatieVulling.Basisvlak.Oppervlak.BoundingBox.Midden;
                IsTegenDeKlok(midden, DhGeRichting.ZAs());

                // The mounting profile is the one the glazing rests against; without it the bead
                // and glazing-setting branches return null.
                DhGeSegment montageSegment = null;
                DhKozijnProfielPlaatsing montageProfielPlaatsing = Relatie.BevatMontageProfiel;
                bool isOmgekeerd = false;
                if (montageProfielPlaatsing != null)
                {
                    // Works on a copy, which is reversed when the mounting profile runs
                    // counter-clockwise around the fill, so both follow the same direction.
                    montageSegment = montageProfielPlaatsing.GeefSegment3D().Copy() as DhGeSegment;
                    isOmgekeerd = montageProfielPlaatsing.IsTegenDeKlok(relatieVulling);
                    if (isOmgekeerd)
                        montageSegment.DraaiOm();
                }
                List<DhKozijnProfielPlaatsing> randprofielen = new List<DhKozijnProfielPlaatsing>();
                DhGeSegment offsetSegment;

                if (ProfielSet.BasisProfiel is DhKozijnProfielGlaslat)
                {
                    if (montageSegment == null)
                        return null;
                    DhGeSegment knipSegment = montageSegment.Copy() as DhGeSegment;
                    DhGePunt anker = null;
                    try
                    {
                        // The anchor normally comes from side A of the mounting profile; if it
                        // cannot be read, an error is logged and the untrimmed mounting segment is
                        // cached and returned.
                        anker = montageProfielPlaatsing.ProfielSet.PasvormA.AnkerpuntGlaslat;
                    }
                    catch (Exception)
                    {
                        sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Profiel = " + montageProfielPlaatsing.ToepassingOmschrijving, String.Format(" Profiel({0} heeft geen glaszettingspunt) ",
                            montageProfielPlaatsing.ProfielSet)));
                        mSegment3D = montageSegment;
                        return montageSegment;
                    }
                    if (isOmgekeerd)
                    {
                        try
                        {
                            // When reversed, side B's anchor is used instead, with y mirrored; for
                            // example (5, 12, 0) becomes (5, -12, 0).
                            anker = montageProfielPlaatsing.ProfielSet.PasvormB.AnkerpuntGlaslat;
                        }
                        catch (Exception e)
                        {
                            sessie.Errors.Exception(e);
                            mSegment3D = montageSegment;
                            return mSegment3D;
                        }
                        anker = new DhGePunt(anker.x, anker.y * -1.0, anker.z);
                    }
                    DhKozijnVullingVast vulling = relatieVulling.Vulling as DhKozijnVullingVast;
                    // With a remaining-size glazing system, a bead with a depth range is resized
                    // to fit, and otherwise the anchor moves along z by Restmaat: down for
                    // ExtraStaal rebates, up for all other rebate types.
                    if (vulling.Beglazingsysteem.HeeftRestmaat)
                    {
                        DhKozijnVullingVastPlaatsing p_vulling = relatieVulling;
                        DhKozijnProfielGlaslat glaslat = ProfielSet.BasisProfiel as DhKozijnProfielGlaslat;
                        if (glaslat.HeeftDiepteBereik)
                        {
                            // Bead depth is the desired contra fit depth minus both
                            // glazing-setting depths and the infill thickness, e.g. 40 − 3 − 3 −
                            // 24 = 10; the geometry is then regenerated to match.
                            double mSetDiepte = p_vulling.Beglazingsysteem.PasvormContra.Ygewenst;
                            mSetDiepte -= p_vulling.Beglazingsysteem.GlaszettingProfielzijde.Diepte;
                            mSetDiepte -= p_vulling.Beglazingsysteem.GlaszettingGlaslatzijde.Diepte;
                            mSetDiepte -= p_vulling.InbouwElement.Dikte;
                            glaslat.ZetDiepte(mSetDiepte);
                            ProfielSet.GeometrieOpnieuw();
                        }
                        else if (vulling.SponningType == DhKozijnVullingSponningTypeEnum.ExtraStaal)
                            anker.z -= p_vulling.Beglazingsysteem.Restmaat;
                        else
                            anker.z += p_vulling.Beglazingsysteem.Restmaat;
                    }

                    // The untransformed y is saved first, because the transforms below change the
                    // anchor's coordinates.
                    double anker_y = anker.y;
                    // Moves the anchor by this placement's matrix and then into the local
                    // coordinates of the session's schematic top view.
                    anker = anker * TransformatieMatrix;
                    anker = sessie.Aanzicht.AanzichtSchematisch.Snedes[SnedeType.BovenAanzicht].TransformeerNaarLokaal(anker);
                    DhGePunt anker2 = ProfielSet.PasvormB.AnkerpuntGlaslat;
                    // Offset depth adds the bead's own side-B anchor y to the size of the mounting
                    // anchor y, e.g. 4 + |−12| = 16, so the segment is offset by −16 along Z.
                    double diepte =  anker2.y + Math.Abs(anker_y);
                    DhGePunt paspunt = montageProfielPlaatsing.ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(anker);
                    DhGePunt paspunt2 = ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(anker2);
                    offsetSegment = knipSegment.MaakOffset(DhGeRichting.ZAs(), -diepte);
                    // The height shift is the sum of both anchors' y values in their profiles'
                    // front-section coordinates.
                    double hoogte = paspunt2.y + paspunt.y;
                    DhGeTransformatie hTransformatie = new DhGeTransformatie(new DhGePunt(0, 0, hoogte));
                    offsetSegment.Transformeer(hTransformatie);
                    randprofielen = relatieVulling.GlaslatPlaatsingen;


                    mSegment3D = offsetSegment;
                }
                else if (ProfielSet.BasisProfiel is DhKozijnProfielGlaszetting)
                {
                    if (montageSegment == null)
                        return null;
                    if (montageProfielPlaatsing is DhKozijnProfielKaderPlaatsing ||
                        montageProfielPlaatsing is DhKozijnProfielGlasroedePlaatsing)
                    {
                        // The fit side follows the orientation; if it lacks a glazing point, side
                        // A and then side B are tried in turn.
                        DhKozijnPasvorm pasvorm = isOmgekeerd ? montageProfielPlaatsing.ProfielSet.PasvormB : montageProfielPlaatsing.ProfielSet.PasvormA;
                        if (!pasvorm.HeeftGlaszetting)
                        {
                            if (montageProfielPlaatsing.ProfielSet.PasvormA.HeeftGlaszetting)
                                pasvorm = montageProfielPlaatsing.ProfielSet.PasvormA;
                            else if (montageProfielPlaatsing.ProfielSet.PasvormB.HeeftGlaszetting)
                                pasvorm = montageProfielPlaatsing.ProfielSet.PasvormB;
                        }
                        DhGeSegment knipSegment = montageSegment.Copy() as DhGeSegment;
                        if (pasvorm.HeeftGlaszetting)
                        {
                            DhGePunt glass = pasvorm.GlaszettingPunt;
                            // The glazing point's y is scaled by GeefSchuineFactor and its size is
                            // the offset, e.g. y = −8 with factor 1 gives an offset of −8 along Z.
                            glass.y = glass.y * GeefSchuineFactor();
                            double sliderSize = Math.Abs(glass.y);

                            DhGePunt paspunt = montageProfielPlaatsing.ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(glass);

                            knipSegment = montageSegment.MaakOffset(DhGeRichting.ZAs(), (-1.0 * sliderSize));
                            // The segment is then shifted by minus the glazing point's y in the
                            // mounting profile's front-section coordinates.
                            DhGeTransformatie hTransformatie = new DhGeTransformatie(new DhGePunt(0, 0, 0-paspunt.y));
                            knipSegment.Transformeer(hTransformatie);
                        }
                        else
                        {
                            DhKozijnProfielWissel WisselA = montageProfielPlaatsing.ProfielSet.WisselProfielenA.FirstOrDefault();
                            DhKozijnProfielWissel WisselB = montageProfielPlaatsing.ProfielSet.WisselProfielenB.FirstOrDefault();
                            // With no glazing point on either side, an error is logged and the
                            // segment stays an unshifted copy of the mounting segment.
                            sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Profiel = " + montageProfielPlaatsing.ToepassingOmschrijving, String.Format(" Profiel({0}) heeft geen glaszettingspunt. {1}-{2}", pasvorm.Parent.Naam, knipSegment.BeginPunt.x, knipSegment.BeginPunt.y)));
                        }
                        randprofielen = relatieVulling.GlaszettingProfielzijdePlaatsingen;
                        mSegment3D = knipSegment;
                    } 
                    else if (montageProfielPlaatsing is DhKozijnProfielVleugelPlaatsing)
                    {
                        // Sash mounting always uses side A's glazing point; the offset uses its
                        // untransformed y with a positive sign, and the shift uses its
                        // front-section y.
                        DhGePunt glass = montageProfielPlaatsing.ProfielSet.PasvormA.GlaszettingPunt;
                        double glass_y = glass.y;
                        glass *= montageProfielPlaatsing.TransformatieMatrix;
                        glass = sessie.Aanzicht.AanzichtSchematisch.Snedes[SnedeType.BovenAanzicht].TransformeerNaarLokaal(glass);
                        DhGeSegment knipSegment2 = montageSegment.Copy() as DhGeSegment;
                        DhGePunt paspunt = montageProfielPlaatsing.ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(glass);
                        offsetSegment = knipSegment2.MaakOffset(DhGeRichting.ZAs(), glass_y);
                        DhGeTransformatie hTransformatie = new DhGeTransformatie(new DhGePunt(0, 0, paspunt.y));
                        offsetSegment.Transformeer(hTransformatie);
                        randprofielen = relatieVulling.GlaszettingProfielzijdePlaatsingen;

                        mSegment3D = offsetSegment;
                    }
                    else if (montageProfielPlaatsing != null)
                    {
                        // For other mounting profiles the start point is the origin, moved through
                        // the mounting matrix into top-view coordinates and applied to a copy of
                        // the segment.
                        DhGePunt placeholder = new DhGePunt(0,0,0);
                        DhKozijnProfielGlaslat glasLat = montageProfielPlaatsing.ProfielSet.BasisProfiel as DhKozijnProfielGlaslat;
                        if (glasLat.HeeftDiepteBereik)
                        {
                            DhKozijnVulling vullingStaal = relatieVulling.Vulling;
                        }

                        double anker_y = placeholder.y;

                        placeholder = placeholder * montageProfielPlaatsing.TransformatieMatrix;
                        placeholder = sessie.Aanzicht.AanzichtSchematisch.Snedes[SnedeType.BovenAanzicht].TransformeerNaarLokaal(placeholder);

                        DhGeSegment knipSegment = montageSegment.Copy() as DhGeSegment;
                        DhGeTransformatie sTransformatie = new DhGeTransformatie(placeholder);
                        knipSegment.Transformeer(sTransformatie);

                        DhGePunt anker = montageProfielPlaatsing.ProfielSet.PasvormA.GlaszettingPunt;
                        double anker2_y = anker.y;

                        anker = anker * montageProfielPlaatsing.TransformatieMatrix;
                        anker = sessie.Aanzicht.AanzichtSchematisch.Snedes[SnedeType.BovenAanzicht].TransformeerNaarLokaal(anker);

                        DhGeSegment knipSegment3 = knipSegment.Copy() as DhGeSegment;
                        double hoogte0 = montageProfielPlaatsing.ProfielSet.Bounds2D.Hoogte;
                        // The origin's y is 0, so the offset depth is the size of the glazing
                        // point's y.
                        double hoogte = Math.Abs(anker2_y) + Math.Abs(anker_y);
                        DhGePunt paspunt = montageProfielPlaatsing.ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(anker);
                        DhGePunt paspunt2 = ProfielSet.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(placeholder);
                        double hoogte2 = 0;

                        bool isHout = sessie.ActieveSerie.HoofdMateriaal == DhKozijnHoofdMateriaalEnum.Hout;
                        DhGeBoundingBox bounds2d = montageProfielPlaatsing.ProfielSet.Bounds2D;
                        // Depth is the size of the sum of the y values of the two rear-left
                        // corners of the mounting profile's 2D bounds.
                        double ydiepte = Math.Abs(bounds2d.LinksBovenAchter.y + bounds2d.LinksOnderAchter.y);
                        bool isBuiten = montageProfielPlaatsing.ProfielSet.Naam.Contains("buiten");
                        // For wood series where that depth is less than the profile height, the
                        // shift is height plus glazing y, e.g. 60 + (−20) = 40, negated to −40
                        // when the profile name contains "buiten"; otherwise the front-section y
                        // is used.
                        if (isHout && ydiepte < hoogte0)
                        {
                            hoogte2 = hoogte0 + anker2_y;
                            if (isBuiten)
                                hoogte2 *= -1;
                        }
                        else
                            hoogte2 = paspunt.y;

                        knipSegment3 = montageSegment.MaakOffset(DhGeRichting.ZAs(), -hoogte);
                        DhGeTransformatie hTransformatie = new DhGeTransformatie(new DhGePunt(0, 0,  hoogte2));
                        knipSegment3.Transformeer(hTransformatie);
                        randprofielen = relatieVulling.GlaszettingGlaslatzijdePlaatsingen;

                        mSegment3D = knipSegment3;
                    }
                }
                else if (ProfielSet.BasisProfiel is DhKozijnProfielGlasroede)
                {
                    // A glazing bar keeps its own segment and is trimmed against the edge profiles
                    // of the fill's relation.
                    randprofielen = relatieVulling.Relatie.BevatRandprofielen;
                    mSegment3D = Segment;
                }
                else
                    throw new DhKozijnException("Ongeldig profiel in beglazingplaatsing.");

                // Every branch that gets here is trimmed to the contour built from its edge
                // profiles and the fill.
                DhGeSegment segment = mSegment3D.Copy() as DhGeSegment;
                DhGePolygoon contour = DhKozijnGeometrieHelper.BepaalContourPolygoon(randprofielen, relatieVulling, true, false);
                mSegment3D = segment;
                mSegment3D.Inkorten(contour, true);
            }
            return mSegment3D;
        }

        public override DhGeGeometrie GeefGeometrie3DGezaagd()
        {
            // Sawing runs only when no profile geometry exists yet or it has no processed
            // geometry; otherwise the cached processed result is returned.
            if (mProfielGeometrie3D == null || !mProfielGeometrie3D.HeeftBewerkteGeometrie)
            {
                try
                {
                    BepaalProfielGeometrie();
                    List<DhGeGeometrie> zaagGeos = new List<DhGeGeometrie>();
                    List<DhKozijnProfielPlaatsing> zaagProfielen = new List<DhKozijnProfielPlaatsing>();
                    DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                    DhKozijnPlaatsingRelatie relatie = Relatie;

                    if (relatie != null)
                    {
                        // Only the previous and next edge profiles from the relation are sawn
                        // against.
                        if (relatie.BevatRandVorige != null)
                            zaagProfielen.Add(relatie.BevatRandVorige);

                        if (relatie.BevatRandVolgende != null)
                            zaagProfielen.Add(relatie.BevatRandVolgende);
                    }

                    if (ProfielSet.BasisProfiel is DhKozijnProfielGlaslat)
                    {
                        for (int i = 0; i < zaagProfielen.Count; i++)
                        {
                            DhKozijnProfielPlaatsing p = zaagProfielen[i];
                            if (ProfielSet.EqualsStructuur(p.ProfielSet))
                            {
                                zaagGeos.Add(DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(),
                                    GeefBasisvlakVerstek(0, p, 0),
                                    p_zaaglijn: 500));
                            }
                            else
                            {
                                if (IsVerticaal(true))
                                    zaagGeos.Add(p.GeometrieProfiel.GeefZaag());
                                else
                                    zaagGeos.Add(p.GeometrieProfiel.GeefGatZaag());
                            }
                        }
                    }
                    else if (ProfielSet.BasisProfiel is DhKozijnProfielGlaszetting)
                    {
                        foreach (DhKozijnProfielPlaatsing p in zaagProfielen)
                            zaagGeos.Add(DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(), GeefBasisvlakVerstek(0, p, 0), p_zaaglijn: 300));
                    }
                    // Any exception while building or sawing is caught here, and the method goes
                    // on to return the processed geometry.
                    ZaagAf(0, zaagGeos);
                }
                catch (Exception)
                {
                }
            }
            return mProfielGeometrie3D.GeefBewerkt();
        }

        internal override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // Writes this class's element with its version, with the base placement's element
            // nested inside it.
            System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);
            base.XmlWrite(node);
        }

        internal override void XmlRead(System.Xml.XmlNode ParentNode)
        {
            // Reads the base data from the first child, matching the nesting that XmlWrite
            // produces.
            base.XmlRead(ParentNode.FirstChild);
        }
    }
}
