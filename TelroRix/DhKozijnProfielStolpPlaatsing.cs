/*
 * Places a profile whose alignment is always centred and builds its 3D geometry once, then caches
 * it. GeefGeometrie3DGezaagd triggers BepaalProfielGeometrie. That method takes its segment from
 * GeefSegment3D, which shifts the base segment by the anchor-point difference between this profile
 * and its first mounting profile. The sawn result is cut against the hole-saw geometry of the sash
 * profiles in the nearest non-virtual filling, when that filling is a draai filling. Both
 * mSegment3D and mProfielGeometrie3D act as caches, so later calls reuse earlier work. XmlWrite
 * wraps the base data in a versioned element named after this class.
 */
using LorsaLin;
using DhGeometrie;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnProfielStolpPlaatsing : DhKozijnProfielPlaatsing
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielStolpPlaatsing";
        private const int mKlasseVersie = 1;

        private DhKozijnProfielVleugelPlaatsing mVleugel;

        /// <summary>
        /// The alignment is fixed to Midden here, whatever the caller's placement needs.
        /// </summary>
        public DhKozijnProfielStolpPlaatsing(DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhGe2DElement basisvlak, DhGeSegment segment, DhGeTekenStijl tekenstijl)
            : base(profiel, varianten, basisvlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden), tekenstijl) 
        { }

        /// <summary>
        /// XmlRead is the override below, so after loading the draw style comes from the current
        /// session's colour scheme.
        /// </summary>
        public DhKozijnProfielStolpPlaatsing(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Only the base part of bron is copied; mVleugel is not set here, so a copy's Vleugel
        /// starts out null.
        /// </summary>
        private DhKozijnProfielStolpPlaatsing(DhKozijnProfielStolpPlaatsing bron)
            : base(bron)
        {
        }

        #region Properties
        public override string ToepassingOmschrijving
        {
            get
            {
                string omschrijving = "Stolpprofiel";
                // The description changes only when the set's base profile is a
                // DhKozijnProfielStolpVleugel.
                if (ProfielSet.BasisProfiel is DhKozijnProfielStolpVleugel)
                {
                    omschrijving = "Stolpvleugelprofiel";
                }
                return omschrijving;
            }
        }

        public DhKozijnProfielVleugelPlaatsing Vleugel
        {
            get
            {
                return mVleugel;
            }
            set
            {
                mVleugel = value;
            }
        }
        #endregion Properties

        #region Methods

        protected override void BepaalProfielGeometrie()
        {
            // This runs only if the base profile has geometry and nothing is cached yet; otherwise
            // the call does nothing and the earlier geometry stays. Only the slot at
            // IndexBasisProfiel is filled.
            if (ProfielSet.BasisProfiel.Geometrie != null && mProfielGeometrie3D == null)
            {
                mProfielGeometrie3D = new DhKozijnProfielGeometrie3D(this);

                // This segment already carries the mounting anchor shift and any
                // Segment3DCorrectie from GeefSegment3D.
                DhGeSegment profielsegment = this.GeefSegment3D(true);
                DhKozijnBasisProfiel basisprofiel = ProfielSet.Profielen[ProfielSet.IndexBasisProfiel];
                DhGeGeometrie basisprofielGeometrie = basisprofiel.Geometrie.Copy() as DhGeGeometrie;

                PlaatsingInfo[ProfielSet.IndexBasisProfiel].Segment = profielsegment;

                // Transformeer altijd al de originele geometrie.
                DhGeGeometrie orgProfGeometrieGebasepunt = PlaatsProfielOverSegment3D(profielsegment, basisprofielGeometrie, basisprofiel.Transformatie3D);
                GeometrieProfiel.ZetOrigineel(ProfielSet.IndexBasisProfiel, orgProfGeometrieGebasepunt);

                // Only the extrusion receives SpiegelX; the original and all three saw geometries
                // are placed with the same transformation but without mirroring.
                DhGeGeometrie extrusieGeometrieGebasepunt = PlaatsProfielAlsExtrusie(profielsegment, basisprofielGeometrie, basisprofiel.Transformatie3D, basisprofiel.SpiegelX);
                GeometrieProfiel.ZetExtrusie(ProfielSet.IndexBasisProfiel, extrusieGeometrieGebasepunt);

                DhGeGeometrie zaagGeoGebasepunt = PlaatsProfielOverSegment3D(profielsegment, basisprofiel.ZaagGeometrie, basisprofiel.Transformatie3D);
                GeometrieProfiel.ZetZaag(ProfielSet.IndexBasisProfiel, zaagGeoGebasepunt);

                DhGeGeometrie zaagAltGeoGebasepunt = PlaatsProfielOverSegment3D(profielsegment, basisprofiel.AlternatieveZaagGeometrie, basisprofiel.Transformatie3D);
                GeometrieProfiel.ZetZaagAlternatief(ProfielSet.IndexBasisProfiel, zaagAltGeoGebasepunt);

                DhGeGeometrie gatzaagGebasepunt = PlaatsProfielOverSegment3D(profielsegment, basisprofiel.GatZaagGeometrie, basisprofiel.Transformatie3D);
                GeometrieProfiel.ZetGatZaag(ProfielSet.IndexBasisProfiel, gatzaagGebasepunt);
            }
        }

        public override DhKozijnPlaatsing Copy()
        {
            return new DhKozijnProfielStolpPlaatsing(this);
        }

        public override DhGeGeometrie GeefGeometrie3DGezaagd()
        {
            // Geometry is rebuilt and sawn only when there is no cache or it has no processed
            // geometry yet; otherwise the cached processed result is returned directly.
            if (mProfielGeometrie3D == null || !mProfielGeometrie3D.HeeftBewerkteGeometrie)
            {
                BepaalProfielGeometrie();
                List<DhGeGeometrie> GatZaagLeft = new List<DhGeGeometrie>();
                List<DhGeGeometrie> GatZaagRight = new List<DhGeGeometrie>();

                var aanzicht = DhKozijnSessieFactory.Huidig().Aanzicht;

                // This assumes Relatie and ZitInVulling are set, and it climbs up through virtual
                // fillings to the first real one.
                DhKozijnVullingPlaatsing hoogsteVulling = this.Relatie.ZitInVulling;
                while (hoogsteVulling.IsVirtueel)
                {
                    hoogsteVulling = hoogsteVulling.Relatie.ZitInVulling;
                }

                // Alleen Draairamen hebben vleugelprofielen
                List<DhGeGeometrie> vleugelprofielInGatgeometrie = new List<DhGeGeometrie>();
                DhKozijnVullingDraaiPlaatsing hoogsteDraaiVulling = hoogsteVulling as DhKozijnVullingDraaiPlaatsing;
                if (hoogsteDraaiVulling != null)
                {
                    // The hole-saw geometries of all sash profiles of that draai filling are
                    // merged into the cutting list.
                    foreach (DhKozijnProfielPlaatsing vp in hoogsteDraaiVulling.Vleugelprofielen)
                    {
                        GatZaagLeft.Add(vp.GeometrieProfiel.GeefGatZaag());
                    }
                    vleugelprofielInGatgeometrie.Add(DhKozijnGeometrieHelper.GeometrieSamenVoegen(GatZaagLeft));
                    vleugelprofielInGatgeometrie.Add(DhKozijnGeometrieHelper.GeometrieSamenVoegen(GatZaagRight));
                }

                // For fillings other than draai fillings the list is empty, so the base profile is
                // sawn with no extra cutting geometry.
                ZaagAf(ProfielSet.IndexBasisProfiel, vleugelprofielInGatgeometrie);
            }
            DhGeGeometrie geo = mProfielGeometrie3D.GeefBewerkt();
            return geo;
        }

        public override DhGeSegment GeefSegment3D(bool knippen = true)
        {
            // The anchor-shifted segment is computed once. Each call then returns a fresh copy
            // with the correction applied, so corrections never pile up in the cache.
            if (mSegment3D == null)  // We doen dit maar 1 keer
            {
                DhGeSegment basisSegment = this.Segment.Copy() as DhGeSegment;

                DhKozijnSessieFactory.Huidig();

                // Without a relation or mounting profiles a plain copy of Segment is returned and
                // nothing is cached, so these checks run again on every call.
                if (this.Relatie == null)
                    return basisSegment;

                List<DhKozijnProfielPlaatsing> montageprofielen = this.Relatie.IsMontageprofielVan;
                if (montageprofielen == null || montageprofielen.Count == 0)
                    return basisSegment;

                // Only the first mounting profile counts. The shift is the stolp PasvormA anchor
                // minus the mounting PasvormB anchor; for example, (30,0) minus (10,0) moves the
                // segment by (20,0).
                DhGePunt ankerpuntMontage = montageprofielen.First().ProfielSet.PasvormB.AnkerpuntVleugel;
                DhGePunt ankerpuntStolp = ProfielSet.PasvormA.AnkerpuntVleugel;

                DhGeTransformatie transformatie = new DhGeTransformatie();
                transformatie.Verplaats(ankerpuntStolp - ankerpuntMontage);
                basisSegment.Transformeer(transformatie);

                mSegment3D = basisSegment;
            }
            DhGeSegment segment = mSegment3D.Copy() as DhGeSegment;

            if (this.Segment3DCorrectie != null)
                segment.Transformeer(Segment3DCorrectie);

            return segment;
        }

        #region ( Persitency )
        internal override void XmlRead(XmlNode ParentNode)
        {
            base.XmlRead(ParentNode);
            // Any draw style read by the base class is replaced by the session's stolp profile
            // style.
            Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielStolp;
        }

        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, mKlasseVersie);
            base.XmlWrite(Node);
        }
        #endregion ( Persitency )
        #endregion Methods
    }
}
