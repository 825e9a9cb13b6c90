/*
 * Implements a cross-section of a frame, viewed along the X axis, for the current frame session.
 * GeefLocatieGeometrie builds the section's location marker: the section line in two 2D views plus
 * a closed plane in the 3D model. Errors during that build are reported to the session instead of
 * being thrown. VoegMaatlijnenToe draws detail and total dimension chains in every section view,
 * each chain stepped further out by the layout's offsets. VoegMerktekstToe places the frame mark
 * text in every section view.
 */
using System;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnSnedeDoorsnede : DhKozijnSnede
    {
        public DhKozijnSnedeDoorsnede(DhKozijn kozijn, int index, DhGePolylijn snedelijn) : base(kozijn, index, snedelijn)
        {
            KijkRichting = new DhGeRichting(1,0,0);
            Type = SnedeType.SnedeNaarLinks;
        }

        /// <summary>
        /// A new direction object is created on each read, so callers that change it don't affect
        /// one another.
        /// </summary>
        public static DhGeRichting SnedeRichting => new DhGeRichting(1, 0, 0);

        public override DhGeGeometrie GeefLocatieGeometrie()
        {
            // Clearing the field makes each call rebuild the geometry from the current frame
            // state. If the section is empty or an exception occurs, the method returns null.
            mLocatieGeometrie = null;
            if (mLocatieGeometrie == null)
            {
                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

                try
                {
                    if (!IsLeeg)
                    {
                        DhGeGeometrie geometrie = new DhGeGeometrie();
                        
                        // The vertical and horizontal 2D views are separate models, one per
                        // section type. The 3D plane goes into Model2D5.
                        DhGe2DModel model2DVerticaal = new DhGe2DModel(SnedeType.SnedeNaarLinks);
                        DhGe2DModel model2DHorizontaal = new DhGe2DModel(SnedeType.SnedeNaarRechts);
                        DhGe3DModel model3D = new DhGe3DModel();
                        
                        geometrie.Snedes.Add(model2DVerticaal);
                        geometrie.Snedes.Add(model2DHorizontaal);
                        geometrie.Model2D5 = model3D;

                        DhGeTekenStijl ts = sessie.KleurSchema.TekenStijlSnedeAanduiding2DVerticaal;
                        geometrie.AfbeeldDefinities.Add(ts);
                        DhGe1DElement e1d = new DhGe1DElement(Snedelijn, new DhGeSchaalSet(true));
                        e1d.StijlObjectId = ts.ObjectId;
                        model2DVerticaal.Add(e1d);

                        // The horizontal view gets a copy of the section line, so moving it leaves
                        // the vertical element untouched.
                        DhGe1DElement e1dh = e1d.Copy() as DhGe1DElement;
                        e1dh.StijlObjectId = ts.ObjectId;

                        DhGePunt ps = new DhGePunt(0,0,0);

                        // The copy is shifted by twice the vector between the origin and its
                        // projection onto the section line.
                        DhGeTransformatie tr = new DhGeTransformatie(new DhGeRichting(e1d.Polylijn.Projecteer(ps) , ps) * 2);
                        e1dh.Transformeer(tr);
                        model2DHorizontaal.Add(e1dh);

                        DhGeBoundingBox bb = Aanzicht.Geometrie3DBewerkt.AfbeeldModel.GeefBoundingBox(5);
                        DhGePunten punten = new DhGePunten();
                        DhGePunt p1 = Snedelijn.GeefStartPunt();
                        DhGePunt p2 = Snedelijn.GeefEindPunt();

                        double h = bb.Hoogte;

                        // Y and Z are filled crosswise from the bounding box. Y runs 100 beyond
                        // the box at both ends: with ZMin 0 and ZMax 2400, y goes from -100 to
                        // 2500.
                        p1.z = bb.YMin;
                        p1.y = bb.ZMin - 100;
                        p2.z = bb.YMin;
                        p2.y = bb.ZMax + 100;

                        DhGePolylijn lijn_l = new DhGePolylijn(p1, p2);
                        DhGePolylijn lijn_l2 = model2DVerticaal.TransformeerNaarGlobaal(lijn_l);

                        // The two offsets form the plane's long edges. For example, YMin -50 and
                        // YMax 120 give offsets of -150 and 220 along -X.
                        DhGePolylijn lijn_r = lijn_l2.MaakOffset(-DhGeRichting.XAs(), -Math.Abs(bb.YMin - 100));
                        DhGePolylijn lijn_r2 = lijn_l2.MaakOffset(-DhGeRichting.XAs(), Math.Abs(bb.YMax + 100));

                        // Points are added around the perimeter rather than across it, and the
                        // first point is repeated so the polygon is closed.
                        punten.Add(lijn_r.GeefStartPunt());
                        punten.Add(lijn_r2.GeefStartPunt());
                        punten.Add(lijn_r2.GeefEindPunt());
                        punten.Add(lijn_r.GeefEindPunt());
                        punten.Add(punten[0]);

                        DhGeTekenStijl ts2 = sessie.KleurSchema.TekenStijlSnedeAanduiding3DVerticaal;
                        if (IsActief)
                        {
                            ts2 = sessie.KleurSchema.TekenStijlSnedeAanduiding3DActief;
                        }

                        DhGe2DElement e2d = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(punten)),
                            new DhGeSchaalSet(true));
                        e2d.StijlObjectId = ts2.ObjectId;
                        model3D.Add(e2d);
                        // Links the 3D plane to this section's LocatieId.
                        e2d.KoppelId.Id = LocatieId;

                        geometrie.AfbeeldDefinities.Add(ts2);
                        // The field is assigned only after every step has succeeded, so a failed
                        // build never returns partial geometry.
                        mLocatieGeometrie = geometrie;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is reported to the session and not rethrown, so the caller
                    // receives null.
                    sessie.Errors.Exception(ex);
                }
            }

            return mLocatieGeometrie;
        }

        protected override void VoegMaatlijnenToe()
        {
            var onderdelen = new System.Collections.Generic.List<DhGePunten>();
            onderdelen.Add(GeefMaatlijnPunten());

            var tm = DhKozijnGeometrieHelper.BepaalTotaalmaatPunten(onderdelen);
            // The total points are flattened in X like the detail points. After that, only the x
            // offset in p1 sets how far out each chain sits.
            tm.FlattenX();

            DhKozijnLayoutDoorsnede mv = DhKozijnSessieFactory.Huidig().Kozijn.Layout.Doorsnede;

            for (var j = 0; j < Geometrie.Snedes.Count; j++)
            {
                // p1 restarts at the origin for each view but accumulates across all location
                // settings. With OffsetEerste 200 and OffsetVolgende 150, the first detail chain
                // sits at 200 and the total chain at 350. A second setting then starts its detail
                // chain at 550.
                DhGePunt p1 = new DhGePunt(0, 0, 0);
                for (int i = 0; i < mv.Maatvoering.LocatieWeergaven.Count; i++)
                {
                    DhKozijnLayoutLocatieWeergave lw = mv.Maatvoering.LocatieWeergaven[i];
                    // This renames the shared layer object. The total chain below renames it
                    // again, so the layer keeps whichever name was set last.
                    lw.Laag.Naam = "119.6";

                    if (mv.ToonDetailMaatvoering)
                    {
                        for (var t = 0; t < onderdelen.Count; t++)
                        {
                            DhGePunten pts = onderdelen[t];
                            // FlattenX changes the stored points in place, and this runs again on
                            // each pass.
                            pts.FlattenX();

                            if (t == 0)
                            {
                                p1 = new DhGePunt(p1.x + lw.OffsetEerste, 0, 0);
                            }
                            else
                            {
                                p1 = new DhGePunt(p1.x + lw.OffsetVolgende, 0, 0);
                            }

                            DhGePunten mp = new DhGePunten();
                            for (int k = 0; k < pts.Count; k++)
                            {
                                DhGePunt p2 = pts[k] + p1;
                                mp.Add(p2);
                            }

                            Geometrie.Snedes[j].TekenMaatLijn(mp, DhGeRichting.YAs(), DhGeRichting.ZAs(), lw.Lettertype, lw.Laag, lw.SchaalSet);
                        }
                    }

                    // The total chain sits one OffsetVolgende beyond the detail chains, or at
                    // OffsetEerste when no detail chains are drawn.
                    if (mv.ToonTotaalMaatvoering)
                    {
                        if (mv.ToonDetailMaatvoering)
                        {
                            p1 = new DhGePunt(p1.x + lw.OffsetVolgende, 0, 0);
                        }
                        else
                        {
                            p1 = new DhGePunt(p1.x + lw.OffsetEerste, 0, 0);
                        }

                        DhGePunten pu = new DhGePunten();
                        for (int k = 0; k < tm.Count; k++)
                        {
                            DhGePunt p2 = tm[k] + p1;
                            pu.Add(p2);
                        }
                        
                        lw.Laag.Naam = "119.5";
                        Geometrie.Snedes[j].TekenMaatLijn(pu, DhGeRichting.YAs(), DhGeRichting.ZAs(), lw.Lettertype, lw.Laag, lw.SchaalSet);
                    }
                }
            }
        }

        protected override void VoegMerktekstToe()
        {
            DhKozijn kozijn = DhKozijnSessieFactory.Huidig().Kozijn;

            foreach (DhKozijnLayoutLocatieWeergave lw in kozijn.Layout.Doorsnede.Tekst.LocatieWeergaven)
            {
                // Text is placed at the negated offsets, and the same point is used in every
                // section view.
                DhGePunt p = new DhGePunt(-lw.OffsetX, -lw.OffsetY, 0);
                for (int i = 0; i < Geometrie.Snedes.Count; i++)
                {
                    Geometrie.Snedes[i].PlaatsMerkTekst(kozijn.KozijnMerk, p, lw.Laag, lw.SchaalSet, false);
                }
            }
        }
    }
}
