/*
 * Builds the geometry of a masonry chimney on a rectangular Breedte by Diepte footprint. The
 * constructor runs the base analysis and, only if it succeeds, sorts the build-up items into part
 * fields by fixed identifier. MaakGeometrie then places each part that was found. The flue goes at
 * the top centre, band pieces go along the outline sides, the cover plate goes at full height, and
 * the outer leaf is a hollow extrusion. A part whose identifier was absent stays null and is
 * skipped.
 */
using Stramien.Geometrie;
using DhGeometrie;
using LorsaLin;
using GalreLin;
using Stramien.Gevel;
using DhObject;
using DhGeometrieBewerkingen;

namespace Stramien.Schoorsteen
{
	public class DhSchoorsteen_gemetseld : DhSchoorsteen
    {
        private DhSchoorsteenOnderdeelMetselwerk mBuitenblad;
        private DhKnoopLijnOnderdeelPlaat mAfdekking;
        private DhInstantie mDoorvoerelement;
        private DhKnoopLijnOnderdeelExtrusie mBovenzijde;
        private DhKnoopLijnOnderdeelMaatvast mAfvoer;

        public DhSchoorsteen_gemetseld(DhObject.DhInstantie instantie) : base(instantie)
        {
            // If base.Analyseer returns false, no part field is filled and MaakGeometrie places no
            // parts.
            if (base.Analyseer()) this.Analyseer();
        }

        private bool Analyseer()
        {
            var opbouwItems = this.GeefOpbouwItems();
            foreach (var opbouwItem in opbouwItems)
            {
                var instantie = opbouwItem.Item2;
                // Item3 is matched against fixed identifiers; unmatched items are ignored, and a
                // repeated identifier overwrites the earlier part.
                switch (opbouwItem.Item3)
                {
                    case "02c5aa39-d180-43c4-baf4-049fc2ed7a91":
                        mBuitenblad = new DhSchoorsteenOnderdeelMetselwerk(instantie);
                        break;
                    case "69eaaed7-d11c-4636-88a0-0ad1b190b4be":
                        mAfdekking = new DhKnoopLijnOnderdeelPlaat(instantie);
                        break;
                    case "da37ce42-4106-4d70-b32b-90df10fb10df":
                        mDoorvoerelement = instantie;
                        break;
                    case "53e31c5a-877e-418b-be79-c859e8f02984":
                        mBovenzijde = new DhKnoopLijnOnderdeelExtrusie(instantie);
                        break;
                    case "3acd8b32-a1ad-46f0-a0fe-dbd32042d1e4":
                        mAfvoer = new DhKnoopLijnOnderdeelMaatvast(instantie);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Each read builds a fresh DhGeGeometrie, so the whole chimney is rebuilt every time.
        /// </summary>
        public DhGeGeometrie Geometrie
        {
            get
            {
                DhGeGeometrie gg = null;
                gg = new DhGeGeometrie();
                return this.MaakGeometrie(gg);
            }
        }

        public override DhGeGeometrie MaakGeometrie(DhGeGeometrie doelGeometrie)
        {
            DhGeTekenStijl lijnstijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakBinnenKleur, true);
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("wandvlak", doelGeometrie, lijnstijl);
            var punten = new DhGePunten();

            punten.Add(new DhGePunt(0, 0, 0));
            punten.Add(new DhGePunt(Breedte, 0, 0));
            punten.Add(new DhGePunt(Breedte, Diepte, 0));
            punten.Add(new DhGePunt(0, Diepte, 0));

            DhGePolygoon wand = new DhGePolygoon(punten);
            wand.Sluit();
            // The flue goes at the centre of the top: Breedte 800, Diepte 600 and Hoogte 1500
            // place it at (400, 300, 1500).
            if (this.mAfvoer != null)
            {
                DhGePunt p1 = new DhGePunt(Breedte / 2, Diepte / 2, Hoogte);
                this.mAfvoer.Plaats(doelGeometrie, new DhGeTransformatie(p1), 1, null);
            }

            if (mBovenzijde != null)
            {
                // The outline copy is lifted to Hoogte minus the band's own height and offset by
                // -20 about the Z axis. Each resulting segment gets one band piece.
                var trans = new DhGeTransformatie(new DhGePunt(0, 0, this.Hoogte - this.mBovenzijde.Hoogte));
                var waterlijst = wand.Copy() as DhGePolylijn;
                waterlijst.Transformeer(trans);
                var segmentenLijst = waterlijst.MaakOffset(DhGeRichting.ZAs(), -20);
                foreach (var seg in segmentenLijst.Segmenten)
                {
                    // Each segment gets its own part object, so each can hold its own length. That
                    // length is the segment length minus Dikte, e.g. 840 - 60 = 780. The piece is
                    // then rotated about Z at the segment start by the segment's angle to the X
                    // axis.
                    var onderdeel = new DhKnoopLijnOnderdeelExtrusie(this.mBovenzijde.OpbouwInstantie);
                    onderdeel.ZetLengte(seg.Lengte() - (onderdeel).Dikte);
                    var uitbouw = onderdeel.GeefExtrusie(doelGeometrie, new DhGeTransformatie(seg.BeginPunt));
                    var trans2 = new DhGeTransformatie();
                    double hoek = seg.GeefStartRichting().Genormaliseerd().HoekX();
                    trans2.RoteerZ(hoek, seg.BeginPunt);

                    // uitbouw can be null when the top band part has no geometry.
                    if (uitbouw != null)
                        uitbouw.Transformeer(trans2);
                }
            }

            if (this.mAfdekking != null)
            {
                DhGePunt p3 = new DhGePunt(0, 0, this.Hoogte);
                DhGeTransformatie trans = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), p3);
                trans.RoteerX(DhKnooplijn.HalfPI, p3);
                // The cover plate spans the whole footprint: its width is set to Diepte and its
                // length to Breedte before it is extruded at height Hoogte.
                this.mAfdekking.ZetBreedte( Diepte);
                this.mAfdekking.ZetLengte(Breedte);
                this.mAfdekking.GeefExtrusieMassiefElement(doelGeometrie, trans);
            }

            if (this.mBuitenblad != null)
            {
                ((DhKnoopLijnOnderdeel)this.mBuitenblad).OpbouwInstantie.GeefEigenschapWaarde(Property.BuildingPartGeometry, (DhGeGeometrie)null, true, true);

                var origin = new DhGePunt();
                var trans = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.YAs(), DhGeRichting.ZAs(), origin);
                var wandOpp = new DhGeOppervlak(wand);
                // The hole is the outline offset by the leaf's Dikte, leaving a ring of that
                // thickness.
                var gatPolyonen = (wand as DhGePolylijn).MaakOffset(DhGeRichting.ZAs(), this.mBuitenblad.Dikte);
                wandOpp.Gaten.Add(new DhGePolygoon(gatPolyonen));
                // Example: Hoogte 1500, band height 100 and Lengte 300 give wandHoogte 1700. The
                // leaf is then moved down by 300, so its top ends at 1400, where the band begins.
                var wandHoogte = Hoogte;
                if (this.mBovenzijde != null)
                    wandHoogte = Hoogte - this.mBovenzijde.Hoogte;

                if (this.Lengte > 0)
                    wandHoogte += this.Lengte;

                var buitenblad = this.mBuitenblad.GeefExtrusie(doelGeometrie, wandOpp, wandHoogte, trans);
                if (this.Lengte > 0 && buitenblad != null)
                    buitenblad.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, -this.Lengte)));
            }
            return doelGeometrie;
        }
    }
}
