/*
 * Places a glazing-bar profile in 3D and cuts it against the edge profiles of the fillings it
 * borders. GeefGeometrie3DGezaagd first calls BepaalProfielGeometrie, which builds the original,
 * extrusion and three saw geometries of the base profile once, along the segment from
 * GeefSegment3D. It then cuts that result with saws taken from neighbouring profiles.
 * GeefSegment3D shifts a copy of the 2D segment in z using anchor points of this profile and of
 * the containing filling's edge profile, and caches it in mSegment3D, just as the geometry is kept
 * in mProfielGeometrie3D.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnProfielGlasroedePlaatsing : DhKozijnProfielPlaatsing
    {
        private const String mKlasseNaam = "TelroRix.DhKozijnProfielGlasroedePlaatsing";

        private const Int32 mKlasseVersie = 1;

        /// <summary>
        /// Label shown for this kind of placement.
        /// </summary>
        public override string ToepassingOmschrijving => "Glasroede";

        public DhKozijnProfielGlasroedePlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhGe2DElement basisvlak,
                    DhGeSegment segment, DhKozijnProfielUitlijning uitlijning, DhGeTekenStijl tekenstijl)
            : base(profiel, varianten, basisvlak, segment, uitlijning, tekenstijl)
        {

        }

        /// <summary>
        /// Builds from an earlier placement with an empty variants list; the next constructor does
        /// the same and also passes a new alignment.
        /// </summary>
        public DhKozijnProfielGlasroedePlaatsing(DhKozijnProfielSet profiel, DhKozijnProfielPlaatsing oudePlaatsing)
            : base(profiel, new List<DhKozijnProfielSet>(), oudePlaatsing)
        {

        }

        public DhKozijnProfielGlasroedePlaatsing(DhKozijnProfielSet profiel, DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielUitlijning uitlijning)
            : base(profiel, new List<DhKozijnProfielSet>(), oudePlaatsing, uitlijning)
        {

        }

        /// <summary>
        /// Copy.
        /// </summary>
        /// <param name="bron"></param>
        protected DhKozijnProfielGlasroedePlaatsing(DhKozijnProfielGlasroedePlaatsing bron) : base(bron)
        {

        }

        /// <summary>
        /// Profielgeometrie bepalen in 3D
        /// </summary>
        protected override void BepaalProfielGeometrie()
        {
            // Geometry is built at most once, only while mProfielGeometrie3D is still null; when
            // the base profile has no geometry nothing is built and the field stays null for
            // callers to test.
            if (ProfielSet.BasisProfiel.Geometrie != null && mProfielGeometrie3D == null)
            {
                mProfielGeometrie3D = new DhKozijnProfielGeometrie3D(this);
                // 2D-profielgeometrie plaatsen in 3D
                DhKozijnBasisProfiel profiel = ProfielSet.Profielen[ProfielSet.IndexBasisProfiel];
                // Uses the z-shifted, cached segment from GeefSegment3D, so every geometry below
                // is positioned along the same line.
                DhGeSegment segment = GeefSegment3D(true);

                // Works on a copy so that placing it leaves the profile's own geometry unchanged.
                DhGeGeometrie basisProfielGeometrie = profiel.Geometrie.Copy() as DhGeGeometrie;
                //  Deze 2 regels toegevoegd t.b.v. de inhoudsberekening van glasroeden!
                //  Origineel schrijven!
                PlaatsingInfo[ProfielSet.IndexBasisProfiel].Segment = segment;
                DhGeGeometrie orgGeom = PlaatsProfielOverSegment3D(segment, basisProfielGeometrie, profiel.Transformatie3D);
                GeometrieProfiel.ZetOrigineel(ProfielSet.IndexBasisProfiel, orgGeom);

                //  2D-profiel van kader plaatsen in 3D
                DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(null, false);
                // The extrusion is built between ZetHulsKleurKlaar and ResetHulsKleur on the
                // current session's profile colours, so the prepared hull colour applies to this
                // extrusion only.
                DhGeGeometrie extrusieGeometrie = PlaatsProfielAlsExtrusie(segment, basisProfielGeometrie, profiel.Transformatie3D, profiel.SpiegelX);

                GeometrieProfiel.ZetExtrusie(ProfielSet.IndexBasisProfiel, extrusieGeometrie);

                DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.ResetHulsKleur();

                //  2D-profiel van zaag plaatsen in 3D
                DhGeGeometrie zaagGeom = PlaatsProfielOverSegment3D(segment, profiel.ZaagGeometrie, profiel.Transformatie3D);
                // Normal, alternative and hole saws are all placed over the same segment and
                // stored under the base profile's index.
                GeometrieProfiel.ZetZaag(ProfielSet.IndexBasisProfiel, zaagGeom);

                DhGeGeometrie zaagGeom2 = PlaatsProfielOverSegment3D(segment, profiel.AlternatieveZaagGeometrie, profiel.Transformatie3D);
                GeometrieProfiel.ZetZaagAlternatief(ProfielSet.IndexBasisProfiel, zaagGeom2);

                DhGeGeometrie zaagGeom3 = PlaatsProfielOverSegment3D(segment, profiel.GatZaagGeometrie, profiel.Transformatie3D);
                GeometrieProfiel.ZetGatZaag(ProfielSet.IndexBasisProfiel, zaagGeom3);

            }
        }

        /// <summary>
        /// Geeft de geometrie weer met een eventuele zaag.
        /// </summary>
        /// <returns></returns>
        public override DhGeGeometrie GeefGeometrie3DGezaagd()
        {
            // Cutting runs once; when processed geometry already exists the stored result is
            // returned directly.
            if (mProfielGeometrie3D == null || !mProfielGeometrie3D.HeeftBewerkteGeometrie)
            {
                // Eerst zorgen dat de 3D-geometrie berekend is        
                BepaalProfielGeometrie();
                // Still null means the base profile had no geometry, so there is nothing to cut.
                if (mProfielGeometrie3D == null)
                {
                    return null;
                }

                List<DhKozijnProfielPlaatsing> vulrandProfielen = new List<DhKozijnProfielPlaatsing>();
                // Candidate cutters are the edge profiles of every filling next to this bar,
                // excluding the bar itself and profiles parallel to its segment.
                foreach (DhKozijnVullingPlaatsing vp in Relatie.AangrenzendeVullingen)
                {
                    vulrandProfielen.AddRange(vp.Relatie.BevatRandprofielen.Where(p => p != this && !p.Segment.IsParallel(Segment)));
                }

                // A profile bordering two adjacent fillings is collected twice; Distinct keeps one
                // copy.
                vulrandProfielen = vulrandProfielen.Distinct().ToList();
                List<DhGeGeometrie> zaggeometrie = new List<DhGeGeometrie>();
                foreach (DhKozijnProfielPlaatsing profiel in vulrandProfielen)
                {
                    DhGeGeometrie zaggeom = null;
                    if (profiel is DhKozijnProfielGlasroedePlaatsing)
                    {
                        // Another glazing bar cuts by a mitre plane built from both bars; when no
                        // plane results, that bar contributes no saw.
                        DhGeBasisVlakPlat basisvlak = GeefBasisvlakVerstek(0, profiel, 0);
                        if (basisvlak != null)
                        {
                            zaggeom = DhKozijnGeometrieHelper.GeefVerstekZaag(GeometrieProfiel.GeefOrigineel(), basisvlak, 500);
                            zaggeometrie.Add(zaggeom);
                        }
                    }
                    else
                    {
                        if (profiel.GeometrieProfiel != null)
                        {
                            // Other profiles give their alternative saw when this bar's segment
                            // midpoint lies counter-clockwise of them, otherwise their normal saw;
                            // profiles without GeometrieProfiel are skipped.
                            if (profiel.IsTegenDeKlok(this.Segment.GeefTussenPunt()))
                            {
                                zaggeom = profiel.GeometrieProfiel.GeefZaagAlternatief();
                            }
                            else
                            {
                                zaggeom = profiel.GeometrieProfiel.GeefZaag();
                            }
                            zaggeometrie.Add(zaggeom);
                        }
                    }
                }
                // All collected saws are applied in one call, and the outcome becomes the
                // processed geometry returned below.
                ZaagAf(0, zaggeometrie);
            }
            return mProfielGeometrie3D.GeefBewerkt();
        }

        public void VerstekInfo()
        {

        }

        /// <summary>
        /// Goes through the protected copy constructor so the copy keeps this concrete type.
        /// </summary>
        public override DhKozijnPlaatsing Copy()
        {
            return new DhKozijnProfielGlasroedePlaatsing(this);
        }

        public override DhGeSegment GeefSegment3D(bool knippen = true)
        {
            if (mSegment3D == null)
            {
                mSegment3D = Segment.Copy() as DhGeSegment;
                // The z offset comes from the first non-null edge profile of the fixed filling
                // this bar sits in.
                DhKozijnVullingVastPlaatsing vulVast = Relatie.ZitInVulling as DhKozijnVullingVastPlaatsing;
                DhKozijnProfielPlaatsing profielSparing = vulVast.Relatie.BevatRandprofielen.Find(c => c != null);
                // Negated begin point of that profile's unclipped 3D segment.
                DhGePunt spaZ = -profielSparing.GeefSegment3D(false).BeginPunt;

                DhGePunt beginPunt = new DhGePunt();

                // PasvormA's anchor is used only when it has a placement and the set name lacks
                // "plakroede"; otherwise a new point is kept.
                if ((ProfielSet?.PasvormA?.Plaatsing) != null && (!ProfielSet.Naam.Contains("plakroede")))
                {
                    beginPunt = ProfielSet.PasvormA.Ankerpunt;
                }

                DhGePunt eindPunt = profielSparing.ProfielSet.PasvormA.Ankerpunt;

                // Switches to the edge profile's PasvormB anchor when that profile is
                // counter-clockwise relative to this segment's midpoint.
                if (profielSparing.IsTegenDeKlok(Segment.GeefTussenPunt()))
                {
                    eindPunt = profielSparing.ProfielSet.PasvormB.Ankerpunt;
                }

                Double beginZ = beginPunt.z - eindPunt.z;
                // Example: begin z 10, end z 4, edge segment begin z 20 so spaZ.z is -20; beginZ
                // is 6 and verschuiving 6 - (-20) = 26, applied as a pure z translation.
                Double verschuiving = beginZ - spaZ.z;

                DhGeTransformatie transfSeg = new DhGeTransformatie(new DhGePunt(0, 0, verschuiving));
                mSegment3D.Transformeer(transfSeg);
            }
            return mSegment3D;
        }

        #region XML

        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(elem, mKlasseVersie);
            // Base data is written inside the new element rather than beside it, so it sits under
            // this class's name.
            base.XmlWrite(elem);
        }

        #endregion
    }
}
