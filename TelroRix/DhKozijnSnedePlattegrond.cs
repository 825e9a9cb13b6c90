/*
 * Builds the plan-view section of a frame: the location marker that shows where the section lies,
 * plus its dimension lines and mark text. GeefLocatieGeometrie makes a fresh geometry on each call
 * with two 2D models and one 2.5D model. The section line becomes a 2D arrow, a shifted copy of it
 * is added, and a closed rectangle marks the cutting plane. VoegMaatlijnenToe and VoegMerktekstToe
 * draw into every model in Geometrie.Snedes, using the plan layout of the frame in the current
 * session. The result is kept in mLocatieGeometrie and returned from there.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// De DhKozijnSneden hebben DhGeometrieObjecten als data, de snede informatie wordt gebruikt om deze
    /// snede geometrie op te bouwen.
    /// </summary>
    public class DhKozijnSnedePlattegrond : DhKozijnSnede
    {
        /// <summary>
        /// The view direction is fixed along the Z axis and the type to SnedeNaarRechts, whatever
        /// section line is passed in.
        /// </summary>
        public DhKozijnSnedePlattegrond(DhKozijn kozijn, int index, DhGePolylijn snedelijn) : base(kozijn, index, snedelijn)
        {
            KijkRichting = new DhGeRichting(0, 0, 1);
            Type = SnedeType.SnedeNaarRechts;
        }

        /// <summary>
        /// Builds a new direction on every get, so a caller that changes the returned value does
        /// not affect later callers.
        /// </summary>
        public static DhGeRichting SnedeRichting
        {
            get { return new DhGeRichting(0, 0, 1); }
        }

        /// <summary>
        /// Bouw de locatie snede geometrie op
        /// </summary>
        /// <returns></returns>
        public override DhGeGeometrie GeefLocatieGeometrie()
        {
            // The field is cleared first, so the block below always rebuilds the geometry.
            mLocatieGeometrie = null;
            if (mLocatieGeometrie == null)
            {
                try
                {
                    // An empty section returns null before any geometry is made, and
                    // mLocatieGeometrie stays null.
                    if (IsLeeg) return null;

                    DhGeGeometrie geo = new DhGeGeometrie();
                    // mod1 holds the arrow along the section line, mod2 holds its shifted copy,
                    // and mod3 holds the plane rectangle.
                    DhGe2DModel mod1 = new DhGe2DModel(SnedeType.SnedeNaarRechts);
                    DhGe2DModel mod2 = new DhGe2DModel(SnedeType.SnedeNaarBoven);
                    DhGe3DModel mod3 = new DhGe3DModel();
                    geo.Snedes.Add(mod1);
                    geo.Snedes.Add(mod2);
                    geo.Model2D5 = mod3;

                    DhGeTekenStijl ts = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlSnedeAanduiding2DHorizontaal;
                    // The style is registered in AfbeeldDefinities so that the StijlObjectId set
                    // on the elements below can be resolved.
                    geo.AfbeeldDefinities.Add(ts);

                    // 2D-pijl bouwen.
                    DhGe1DElement e1 = new DhGe1DElement(Snedelijn, new DhGeSchaalSet(true));
                    e1.StijlObjectId = ts.ObjectId;
                    mod1.Add(e1);

                    // 2D-pijl copieren en verplaatsen
                    DhGe1DElement e2 = e1.Copy() as DhGe1DElement;

                    // The origin is projected onto the arrow's polyline, and so is the midpoint of
                    // its start and end points. The copy is then moved by twice the vector between
                    // these two points. For a line from (-500,0,0) to (1500,0,0) both projections
                    // give (0,0,0) and (500,0,0), a 500 unit gap, so the copy moves 1000 units. If
                    // the two projections coincide, the copy is not moved.
                    DhGePunt projLijnBegin = (e1).Polylijn.Projecteer(new DhGePunt(0, 0, 0));
                    DhGePunt projLijnEind = ((e1).Polylijn.GeefStartPunt() + (e1).Polylijn.GeefEindPunt()) * 0.5;
                    projLijnEind = (e1).Polylijn.Projecteer(projLijnEind);

                    DhGeRichting richting = new DhGeRichting(projLijnEind, projLijnBegin) * 2;
                    DhGeTransformatie trans = new DhGeTransformatie(richting);
                    e2.Transformeer(trans);
                    mod2.Add(e2);

                    // 3D-pijl bouwen

                    DhGeBoundingBox bbox = Aanzicht.Geometrie3DBewerkt.AfbeeldModel.GeefBoundingBox(5);

                    DhGePunten pnts0 = new DhGePunten();
                    DhGePunt ostart = Snedelijn.GeefStartPunt();
                    DhGePunt oeind = Snedelijn.GeefEindPunt();

                    // The rectangle's base line takes its X range from the bounding box, widened
                    // by 100 on each side, and its height from the box's YMin.
                    ostart.z = bbox.YMin;
                    ostart.x = bbox.XMin - 100;
                    oeind.z = bbox.YMin;
                    oeind.x = bbox.XMax + 100;

                    DhGePolylijn ol = new DhGePolylijn(ostart, oeind);
                    DhGePolylijn wl = mod1.TransformeerNaarGlobaal(ol);
                    // The base line is offset down by |YMin-100| and up by |YMax+100| along Z. For
                    // YMin=0 and YMax=2000 that is 100 down and 2100 up.
                    DhGePolylijn onder = wl.MaakOffset(DhGeRichting.ZAs(), -Math.Abs((bbox.YMin - 100)));
                    DhGePolylijn boven = wl.MaakOffset(DhGeRichting.ZAs(), (Math.Abs((bbox.YMax + 100))));

                    pnts0.Add(onder.GeefStartPunt());
                    pnts0.Add(boven.GeefStartPunt());
                    pnts0.Add(boven.GeefEindPunt());
                    pnts0.Add(onder.GeefEindPunt());
                    // Adding the first point again closes the four corners into a polygon.
                    pnts0.Add(pnts0[0]);

                    DhGeTekenStijl ts3 = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlSnedeAanduiding3DHorizontaal;
                    // An active section uses its own 3D style in place of the horizontal one.
                    if (IsActief)
                    {
                        ts3 = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlSnedeAanduiding3DActief;
                    }
                    DhGe2DElement el3 = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(pnts0)), new DhGeSchaalSet(true));
                    el3.StijlObjectId = ts3.ObjectId;
                    mod3.Add(el3);
                    // Sets the plane's link id to LocatieId, tying the rectangle to this section's
                    // location.
                    el3.KoppelId.Id = LocatieId;
                    geo.AfbeeldDefinities.Add(ts3);
                    
                    // This assignment comes last, so after an exception the method returns null
                    // and no half-built geometry.
                    mLocatieGeometrie = geo;
                }
                catch (Exception fout)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Exception(fout);
                }
            }

            return mLocatieGeometrie;
        }

        protected override void VoegMaatlijnenToe()
        {
            List<DhGePunten> alleMaatPunten = new List<DhGePunten>();
            alleMaatPunten.Add(GeefMaatlijnPunten());

            // totaal holds the overall dimension points derived from the detail points.
            DhGePunten totaal = DhKozijnGeometrieHelper.BepaalTotaalmaatPunten(alleMaatPunten);
            totaal.FlattenY();

            DhKozijnLayoutPlattegrond lay = DhKozijnSessieFactory.Huidig().Kozijn.Layout.Plattegrond;

            for (int i = 0; i < Geometrie.Snedes.Count; i++)
            {
                // The offset is reset for each section model only. Within a model it keeps growing
                // over all location views, so each view's lines sit further out than the one
                // before.
                DhGePunt offset = new DhGePunt(0, 0, 0);

                for (int j = 0; j < lay.Maatvoering.LocatieWeergaven.Count; j++)
                {
                    DhKozijnLayoutLocatieWeergave lw = lay.Maatvoering.LocatieWeergaven[j];

                    // Detailmaatvoering van het kozijn
                    if (lay.ToonDetailMaatvoering)
                    {
                        // Geef maattekst aan de snedetekening
                        lw.Laag.Naam = "119.6";
                        for (int k = 0; k < alleMaatPunten.Count; k++)
                        {
                            DhGePunten pnts = alleMaatPunten[k];
                            pnts.FlattenY();
                            if (k == 0)
                            {
                                // The first detail set moves out by OffsetEerste and each
                                // following set by OffsetVolgende. With OffsetEerste=300 and
                                // OffsetVolgende=200 and both kinds of line shown, one view gives
                                // detail at 300 and total at 500. A second view then gives detail
                                // at 800 and total at 1000.
                                offset = new DhGePunt(0, offset.y + lw.OffsetEerste, 0);
                            }
                            else
                            {
                                offset = new DhGePunt(0, offset.y + lw.OffsetVolgende, 0);
                            }

                            DhGePunten pntsNw = new DhGePunten();
                            for (int l = 0; l < pnts.Count; l++)
                            {
                                // Subtracting the offset moves the points toward negative Y, away
                                // from the frame.
                                DhGePunt offPt = (pnts[l] - offset);
                                pntsNw.Add(offPt);
                            }

                            Geometrie.Snedes[i].TekenMaatLijn(pntsNw, DhGeRichting.XAs(), DhGeRichting.ZAs(),
                                lw.Lettertype, lw.Laag, lw.SchaalSet);
                        }
                    }

                    // Totaalmaatvoering van het kozijn
                    if (lay.ToonTotaalMaatvoering)
                    {
                        // With detail lines shown the total line moves one OffsetVolgende beyond
                        // them. Without them it starts at OffsetEerste.
                        if (lay.ToonDetailMaatvoering)
                        {
                            lw.Laag.Naam = "119.5";
                            offset = new DhGePunt(0, offset.y + lw.OffsetVolgende, 0);
                        }
                        else
                        {
                            lw.Laag.Naam = "119.5";
                            offset = new DhGePunt(0, offset.y + lw.OffsetEerste, 0);
                        }

                        DhGePunten pntsNw = new DhGePunten();

                        for (int k = 0; k < totaal.Count; k++)
                        {
                            DhGePunt offPt = (totaal[k] - offset);
                            pntsNw.Add(offPt);
                        }
                        // lw.Laag is renamed in place before drawing, so detail and total lines
                        // get different layer names on the same layer object.
                        lw.Laag.Naam = "119.5";
                        Geometrie.Snedes[i].TekenMaatLijn(pntsNw, DhGeRichting.XAs(), DhGeRichting.ZAs(),
                            lw.Lettertype, lw.Laag, lw.SchaalSet);
                    }
                }
            }
        }

        /// <summary>
        /// Voeg merktekst toe in deze snede als dat is opgegeven.
        /// </summary>
        protected override void VoegMerktekstToe()
        {
            DhKozijn kozijn = DhKozijnSessieFactory.Huidig().Kozijn;

            // Merktekst velden
            foreach (DhKozijnLayoutLocatieWeergave lw in kozijn.Layout.Plattegrond.Tekst.LocatieWeergaven)
            {
                // OffsetY is negated, so OffsetX=50 and OffsetY=100 place the text at (50,-100,0)
                // relative to the mark position. The same mark text goes into every section model
                // for each text view.
                DhGePunt offset = new DhGePunt(lw.OffsetX, -lw.OffsetY, 0);
                for (int i = 0; i < Geometrie.Snedes.Count; i++)
                {
                    Geometrie.Snedes[i].PlaatsMerkTekst(kozijn.KozijnMerk, offset, lw.Laag, lw.SchaalSet);
                }
            }
        }
    }
}
