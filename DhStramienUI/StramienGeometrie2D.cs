/*
 * Draws one plane of a construction grid as a 2D view inside a geometry container. Teken checks
 * that a construction group lies in a single plane and picks the matching view, flipped to the
 * opposite side on request. It then finds or creates that view's 2D model in the container and
 * draws the group's constructions as four-point panels. Next it adds grid-line labels and
 * dimension chains for the axes visible in the view, and finally a label giving the plane's fixed
 * coordinate. The colours and the three size factors are static and must be set before drawing,
 * because every text height and offset is a grid total divided by one of the factors.
 */
using LorsaLin;
using DhGeometrie;
using DhStramien;
using System.Windows;
using System.Windows.Media.Media3D;
using System;
using System.Collections.Generic;

namespace DhStramienUI
{
    public class StramienGeometrie2D
    {
        /// <summary>
        /// Grid being drawn. It is null after the parameterless constructor, and Teken dereferences
        /// it, so it must be assigned through Stramien before drawing.
        /// </summary>
        private DhStramienObject mStramien;
        /// <summary>
        /// Receives the 2D view models and the draw styles. The three-argument constructor shares a
        /// caller's container; the other two create a new one.
        /// </summary>
        private DhGeGeometrie mContainer;

        #region properties
        /// <summary>
        /// Static, so a value set through any instance's property applies to every instance. Used
        /// as the fill colour of the drawn panels.
        /// </summary>
        private static System.Drawing.Color mStramienKleur;
        private static System.Drawing.Color mLijnKleur;
        private static System.Drawing.Color mTekstKleur;
        private static System.Drawing.Color mMaatKleur;
        /// <summary>
        /// Divisor for text and dimension heights: a height is a grid total over this factor, e.g.
        /// a total of 12000 with factor 40 gives 300. It must be non-zero before drawing, because a
        /// zero factor makes these divisions give infinity or NaN.
        /// </summary>
        private static double mLetterhoogteFactor;
        /// <summary>
        /// Divisor for the distance between the grid and its axis labels, e.g. a total of 6000 with
        /// factor 20 puts the labels 300 outside the grid.
        /// </summary>
        private static double mTekstPlaatsFactor;
        /// <summary>
        /// Same scheme as TekstPlaatsFactor, but used for the point where each dimension chain is
        /// anchored.
        /// </summary>
        private static double mMaatPlaatsFactor;

        #endregion properties
        #region constructoren

        public StramienGeometrie2D()
        {
            mStramien = null;
            mContainer = new DhGeGeometrie();
        }

        public StramienGeometrie2D(DhStramienObject _Stramien)
        {
            mStramien = _Stramien;
            mContainer = new DhGeGeometrie();
        }

        public StramienGeometrie2D(DhStramienObject _Stramien, DhGeGeometrie _Container)
        {
            mStramien = _Stramien;
            mContainer = _Container;
        }
        #endregion constructoren

        #region eigenschappen

        public DhStramienObject Stramien
        {
            get { return mStramien; }
            set { mStramien = value; }
        }

        public DhGeGeometrie Container
        {
            get { return mContainer; }
            set { mContainer = value; }
        }

        /// <summary>
        /// Instance property over static storage: assigning it changes the colour for all
        /// instances, and the same holds for the other colour and factor properties.
        /// </summary>
        public System.Drawing.Color StramienKleur
        {
            get { return mStramienKleur; }
            set { mStramienKleur = value; }
        }

        public System.Drawing.Color LijnKleur
        {
            get { return mLijnKleur; }
            set { mLijnKleur = value; }
        }

        public System.Drawing.Color TekstKleur
        {
            get { return mTekstKleur; }
            set { mTekstKleur = value; }
        }

        public System.Drawing.Color MaatKleur
        {
            get { return mMaatKleur; }
            set { mMaatKleur = value; }
        }

        public double LetterhoogteFactor
        {
            get { return mLetterhoogteFactor; }
            set { mLetterhoogteFactor = value; }
        }

        public double TekstPlaatsFactor
        {
            get { return mTekstPlaatsFactor; }
            set { mTekstPlaatsFactor = value; }
        }

        public double MaatPlaatsFactor
        {
            get { return mMaatPlaatsFactor; }
            set { mMaatPlaatsFactor = value; }
        }

        #endregion eigenschappen
        #region methoden

        /// <summary>
        /// Returns without changes when the group does not lie in one plane. LigtInEenVlak supplies
        /// the view type and a grid point on the plane, and that point later fixes both the section
        /// origin and the value in the section label.
        /// </summary>
        public void Teken(DhStramienConstructieGroep ConstructieGroep, bool AndereKant)
		{
            SnedeType ST;
            DhStramienPunt XYZ;
            if (ConstructieGroep.LigtInEenVlak(mStramien, out ST, out XYZ) == false)
            {
                return;
            }

            // AndereKant swaps front with back and left with right; top and bottom views stay as
            // they are.
            if (AndereKant == true)
            {
                if (ST == SnedeType.VoorAanzicht)
                {
                    ST = SnedeType.AchterAanzicht;
                }
                else if (ST == SnedeType.AchterAanzicht)
                {
                    ST = SnedeType.VoorAanzicht;
                }
                else if (ST == SnedeType.LinkerAanzicht)
                {
                    ST = SnedeType.RechterAanzicht;
                }
                else if (ST == SnedeType.RechterAanzicht)
                {
                    ST = SnedeType.LinkerAanzicht;
                }
            }

            DhGe2DModel Model = null;
            // There is one model per view type, so a second call for the same view adds to the
            // existing model instead of creating another.
            int pos = mContainer.Snedes.IndexOf(ST);
            if (pos >= 0)
            {
                Model = mContainer.Snedes[pos];
            }
            else
            {
                Model = new DhGe2DModel(ST);
                mContainer.Snedes.Add(Model);
            }

            DhGeTekenStijl TekenStijl = MaakStramienTekenStijl();
            // A new style is added to the container on each call, even when the view's model
            // already existed.
            mContainer.AfbeeldDefinities.Add(TekenStijl);

            // The panels and the bounding box use the same list, so labels and chains cover only
            // the grid span of this group, not the whole grid.
            List<DhStramienConstructie> TeTekenenConstructies = mStramien.GeefGroepConstructies(ConstructieGroep);
            TekenConstructies(XYZ, Model, TekenStijl, TeTekenenConstructies);

            double MaxX = mStramien.GeefTotaalMaatX();
            double MaxY = mStramien.GeefTotaalMaatY();
            double MaxZ = mStramien.GeefTotaalMaatZ();
            DhStramienBoundingBox BB = mStramien.BepaalStramienBoundingBox(TeTekenenConstructies);
            DhGeTekstStijl TekstStijl = MaakTekstStijl();
            DhGeTekstStijl MaatStijl = MaakMaatTekstStijl();

            // Elements go into Model in this order: panels first, then labels and chains, then the
            // section label.
            TekenTekstenEnMaten(ST, Model, MaxX, MaxY, MaxZ, BB, TekstStijl, MaatStijl);

            TekenSnedeIndicatie(ST, Model, XYZ, MaxX, MaxY, MaxZ, BB, TekstStijl);
        }

        /// <summary>
        /// Builds the panel style: a solid fill in StramienKleur and a scaled line in LijnKleur.
        /// Alpha 255 makes both fully opaque, whatever alpha the stored colours carry.
        /// </summary>
        private DhGeTekenStijl MaakStramienTekenStijl()
        {
            DhGeTekenStijl tekenstijl = new DhGeTekenStijl();

            DhGeVlakStijl vlakstijl = new DhGeVlakStijl();
            int alpha = 255;
            DhGeVlakMassief vlakmassief = new DhGeVlakMassief(System.Drawing.Color.FromArgb(alpha, mStramienKleur), new DhGeSchaalSet(true));
            vlakstijl.Add(vlakmassief);
            tekenstijl.VlakStijl = vlakstijl;

            DhGeLijnStijl lijnstijl = new DhGeLijnStijl();
            DhGeSchaalLijnStijl sls = new DhGeSchaalLijnStijl(System.Drawing.Color.FromArgb(alpha, mLijnKleur), new DhGeSchaalSet(true));
            lijnstijl.Add(sls);
            tekenstijl.LijnStijl = lijnstijl;

            return tekenstijl;
        }

        /// <summary>
        /// Only the colour is set here; VoegTekstElementToe sets the height per element and copies
        /// just this colour.
        /// </summary>
        private DhGeTekstStijl MaakTekstStijl()
        {
            DhGeTekstStijl ts = new DhGeTekstStijl();
            ts.Kleur = mTekstKleur;
            return ts;
        }

        private DhGeTekstStijl MaakMaatTekstStijl()
        {
            DhGeTekstStijl ts = new DhGeTekstStijl();
            ts.Kleur = mMaatKleur;
            return ts;
        }

        /// <summary>
        /// Draws each construction as a quadrilateral in the section plane's local coordinates.
        /// </summary>
        private void TekenConstructies(DhStramienPunt XYZ, DhGe2DModel Model, DhGeTekenStijl TekenStijl, List<DhStramienConstructie> TeTekenenConstructies)
        {
            // The plane origin is set before tsf is built, so the combined transform below uses
            // this plane position.
            Model.SnedeVlak.Oorsprong = mStramien.GeefStramienPuntLokatie(XYZ);
            // Combines the grid's placement into global coordinates with the plane's conversion to
            // its local coordinates, and is applied to every corner below.
            DhGeTransformatie tsf = mStramien.Plaatsing.NaarGlobaal * Model.SnedeVlak.NaarLokaal;
            foreach (DhStramienConstructie sc in TeTekenenConstructies)
            {
                DhGePunt vp = mStramien.GeefStramienPuntLokatie(sc.Van);
                // Normaal is an axis index 0..2, and the two in-plane axes are the next two
                // indices cyclically: N = 2 steps along axis 0 then axis 1, and N = 0 along axis 1
                // then axis 2.
                int N = sc.Normaal;
                DhGePunten Punten = new DhGePunten();
                Punten.Add(vp);
                // Corners are built as start, start stepped along the first axis, that point
                // stepped along the second axis, then start stepped along the second axis. The
                // four points therefore run round the panel without crossing it.
                Punten.Add(mStramien.GeefVolgendePunt(sc.Van, Punten[0], (N + 1) % 3));
                Punten.Add(mStramien.GeefVolgendePunt(sc.Van, Punten[1], (N + 2) % 3));
                Punten.Add(mStramien.GeefVolgendePunt(sc.Van, Punten[0], (N + 2) % 3));
                // The grid-based corners are transformed together, and the construction then draws
                // itself with them under its own ObjectId.
                Punten.Transformeer(tsf);
                sc.Teken(Model, TekenStijl, Punten, sc.ObjectId);
            }
        }

        /// <summary>
        /// Adds labels and dimension chains for each axis visible in view ST. Each block labels
        /// every grid index from the bounding-box minimum to the maximum inclusive. It builds one
        /// chain: the drawing origin, then the minimum line when its index is above 0, then one
        /// point per spacing from the minimum index up to the maximum minus one.
        /// </summary>
        private void TekenTekstenEnMaten(SnedeType ST, DhGe2DModel Model, double MaxX, double MaxY, double MaxZ, DhStramienBoundingBox BB, DhGeTekstStijl TekstStijl, DhGeTekstStijl MaatStijl)
        {
            // X labels go under the grid for the front, top and bottom views. Their distance and
            // height scale with MaxZ in the front view and with MaxY in the other two.
            if (ST == SnedeType.VoorAanzicht || ST == SnedeType.BovenAanzicht || ST == SnedeType.OnderAanzicht)
            {
                double offset = MaxY;
                if (ST == SnedeType.VoorAanzicht)
                {
                    offset = MaxZ;
                }
                // The bounds are cast to int, so a fractional value is truncated; the loop
                // includes XMax and places one label per grid line.
                for (int ix = (int)BB.XMin; ix <= BB.XMax; ix++)
                {
                    DhGePunt tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(ix));
                    // Moves the label down by offset / TekstPlaatsFactor, e.g. MaxZ 6000 with
                    // factor 20 puts it 300 below.
                    tpunt.y += -offset / mTekstPlaatsFactor;
                    VoegTekstElementToe(Model, "X=" + ix.ToString(), tpunt, offset / mLetterhoogteFactor, DhGeHorizontaleUitlijning.Midden, TekstStijl);
                }

                DhGePunt maatpunt = new DhGePunt(0, -offset / mMaatPlaatsFactor, 0);
                DhGePunten maatpunten = new DhGePunten();
                maatpunten.Add(new DhGePunt());
                DhGePunt mcpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(BB.XMin, 0, 0));
                // At XMin 0 the minimum line is not added, so the origin point stands in as the
                // chain's first point.
                if (BB.XMin > 0)
                {
                    maatpunten.Add(mcpunt);
                }
                for (int ix = (int)BB.XMin; ix < BB.XMax; ix++)
                {
                    // Copy makes each chain point a separate object; shifting mcpunt in place
                    // would move every point already added.
                    mcpunt = mcpunt.Copy() as DhGePunt;
                    mcpunt.x += mStramien.MatenX[ix].Waarde;
                    maatpunten.Add(mcpunt);
                }

                VoegMaatElementToe(Model, maatpunten, maatpunt, offset / mLetterhoogteFactor, MaatStijl);
            }

            // For top and bottom views, the Y labels and chain sit left of the grid at x = -MaxX /
            // factor. The labels are right aligned, so each text ends at that point.
            if (ST == SnedeType.BovenAanzicht || ST == SnedeType.OnderAanzicht)
            {
                for (int iy = (int)BB.YMin; iy <= BB.YMax; iy++)
                {
                    DhGePunt tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, iy));
                    tpunt.x += -MaxX / mTekstPlaatsFactor;
                    // The returned element gets vertical alignment In, which VoegTekstElementToe
                    // itself does not set.
                    VoegTekstElementToe(Model, "Y=" + iy.ToString(), tpunt, MaxY / mLetterhoogteFactor, DhGeHorizontaleUitlijning.Rechts, TekstStijl).VerticaleUitlijning = DhGeVerticaleUitlijning.In;
                }

                DhGePunt maatpunt = new DhGePunt(-MaxX / mMaatPlaatsFactor, 0, 0);
                DhGePunten maatpunten = new DhGePunten();
                maatpunten.Add(new DhGePunt());
                DhGePunt mcpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, BB.YMin, 0));
                if (BB.YMin > 0)
                {
                    maatpunten.Add(mcpunt);
                }
                for (int iy = (int)BB.YMin; iy < BB.YMax; iy++)
                {
                    mcpunt = mcpunt.Copy() as DhGePunt;
                    mcpunt.y += mStramien.MatenY[iy].Waarde;
                    maatpunten.Add(mcpunt);
                }

                // This chain runs along Y, so its direction is set to the Y axis.
                VoegMaatElementToe(Model, maatpunten, maatpunt, MaxY / mLetterhoogteFactor, MaatStijl).MaatRichting = DhGeRichting.YAs();
            }

            // Z labels and chain for the four vertical views, with grid Z shown as drawing y.
            // Labels sit on the negative-x side, right aligned, except in left and back views,
            // where ft = 1 puts them on the positive side, left aligned.
            if (ST == SnedeType.VoorAanzicht || ST == SnedeType.AchterAanzicht || ST == SnedeType.LinkerAanzicht || ST == SnedeType.RechterAanzicht)
            {
                double offset = MaxX;
                if (ST == SnedeType.LinkerAanzicht || ST == SnedeType.RechterAanzicht)
                {
                    offset = MaxY;
                }
                DhGeHorizontaleUitlijning Uitlijning = DhGeHorizontaleUitlijning.Rechts;
                double ft = -1.0;
                if (ST == SnedeType.LinkerAanzicht || ST == SnedeType.AchterAanzicht)
                {
                    ft = 1.0;
                    Uitlijning = DhGeHorizontaleUitlijning.Links;
                }
                for (int iz = (int)BB.ZMin; iz <= BB.ZMax; iz++)
                {
                    DhGePunt tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, 0, iz));
                    tpunt.x += ft * offset / mTekstPlaatsFactor;
                    // Maps the 3D z onto drawing y and clears z, so the label lies in the drawing
                    // plane.
                    tpunt.y = tpunt.z;
                    tpunt.z = 0;
                    VoegTekstElementToe(Model, "Z=" + iz.ToString(), tpunt, MaxZ / mLetterhoogteFactor, Uitlijning, TekstStijl).VerticaleUitlijning = DhGeVerticaleUitlijning.In;
                }

                DhGePunt maatpunt = new DhGePunt(ft * offset / mMaatPlaatsFactor, 0, 0);
                DhGePunten maatpunten = new DhGePunten();
                maatpunten.Add(new DhGePunt());
                DhGePunt mcpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, 0, BB.ZMin));
                // Same mapping for the chain's start point, so every later point inherits drawing
                // y from grid Z.
                mcpunt.y = mcpunt.z;
                mcpunt.z = 0;
                if (BB.ZMin > 0)
                {
                    maatpunten.Add(mcpunt);
                }
                for (int iz = (int)BB.ZMin; iz < BB.ZMax; iz++)
                {
                    mcpunt = mcpunt.Copy() as DhGePunt;
                    mcpunt.y += mStramien.MatenZ[iz].Waarde;
                    maatpunten.Add(mcpunt);
                }

                VoegMaatElementToe(Model, maatpunten, maatpunt, MaxZ / mLetterhoogteFactor, MaatStijl).MaatRichting = DhGeRichting.YAs();
            }

            // Right view: grid Y runs along drawing x unchanged, and labels and chain sit below
            // the grid at -MaxZ / factor.
            if (ST == SnedeType.RechterAanzicht)
            {
                for (int iy = (int)BB.YMin; iy <= BB.YMax; iy++)
                {
                    DhGePunt tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, iy));
                    tpunt.x = tpunt.y;
                    tpunt.y = -MaxZ / mTekstPlaatsFactor;
                    VoegTekstElementToe(Model, "Y=" + iy.ToString(), tpunt, MaxZ / mLetterhoogteFactor, DhGeHorizontaleUitlijning.Midden, TekstStijl);
                }

                DhGePunt maatpunt = new DhGePunt(0, -MaxZ / mMaatPlaatsFactor, 0);
                DhGePunten maatpunten = new DhGePunten();
                maatpunten.Add(new DhGePunt());
                DhGePunt mcpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, BB.YMin, 0));
                mcpunt.x = mcpunt.y;
                mcpunt.y = 0;
                if (BB.YMin > 0)
                {
                    maatpunten.Add(mcpunt);
                }
                for (int iy = (int)BB.YMin; iy < BB.YMax; iy++)
                {
                    mcpunt = mcpunt.Copy() as DhGePunt;
                    mcpunt.x += mStramien.MatenY[iy].Waarde;
                    maatpunten.Add(mcpunt);
                }
                VoegMaatElementToe(Model, maatpunten, maatpunt, MaxZ / mLetterhoogteFactor, MaatStijl);
            }

            // Left view: like the right view, but mirrored with drawing x = -y, and the chain
            // steps towards negative x.
            if (ST == SnedeType.LinkerAanzicht)
            {
                for (int iy = (int)BB.YMin; iy <= BB.YMax; iy++)
                {
                    DhGePunt tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, iy));
                    tpunt.x = -tpunt.y;
                    tpunt.y = -MaxZ / mTekstPlaatsFactor;
                    VoegTekstElementToe(Model, "Y=" + iy.ToString(), tpunt, MaxZ / mLetterhoogteFactor, DhGeHorizontaleUitlijning.Midden, TekstStijl);
                }

                DhGePunt maatpunt = new DhGePunt(0, -MaxZ / mMaatPlaatsFactor, 0);
                DhGePunten maatpunten = new DhGePunten();
                maatpunten.Add(new DhGePunt());
                DhGePunt mcpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, BB.YMin, 0));
                mcpunt.x = -mcpunt.y;
                mcpunt.y = 0;
                if (BB.YMin > 0)
                {
                    maatpunten.Add(mcpunt);
                }
                for (int iy = (int)BB.YMin; iy < BB.YMax; iy++)
                {
                    mcpunt = mcpunt.Copy() as DhGePunt;
                    mcpunt.x -= mStramien.MatenY[iy].Waarde;
                    maatpunten.Add(mcpunt);
                }
                VoegMaatElementToe(Model, maatpunten, maatpunt, MaxZ / mLetterhoogteFactor, MaatStijl);
            }

            // Back view: X labels and chain are mirrored with drawing x = -x and placed below the
            // grid, as in the front view.
            if (ST == SnedeType.AchterAanzicht)
            {
                double offset = MaxY;
                // As in the XZ view, the ZX view places and sizes the X labels and chain by the
                // grid height, MaxZ.
                if (ST == SnedeType.AchterAanzicht)
                {
                    offset = MaxZ;
                }
                for (int ix = (int)BB.XMin; ix <= BB.XMax; ix++)
                {
                    DhGePunt tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(ix, 0, 0));
                    tpunt.x = -tpunt.x;
                    tpunt.y += -offset / mTekstPlaatsFactor;
                    VoegTekstElementToe(Model, "X=" + ix.ToString(), tpunt, offset / mLetterhoogteFactor, DhGeHorizontaleUitlijning.Midden, TekstStijl);
                }

                DhGePunt maatpunt = new DhGePunt(0, -offset / mMaatPlaatsFactor, 0);
                DhGePunten maatpunten = new DhGePunten();
                maatpunten.Add(new DhGePunt());
                DhGePunt mcpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(BB.XMin, 0, 0));
                mcpunt.x = -mcpunt.x;
                if (BB.XMin > 0)
                {
                    maatpunten.Add(mcpunt);
                }
                for (int ix = (int)BB.XMin; ix < BB.XMax; ix++)
                {
                    mcpunt = mcpunt.Copy() as DhGePunt;
                    // The chain steps towards negative x, matching the mirrored labels.
                    mcpunt.x -= mStramien.MatenX[ix].Waarde;
                    maatpunten.Add(mcpunt);
                }

                VoegMaatElementToe(Model, maatpunten, maatpunt, offset / mLetterhoogteFactor, MaatStijl);
            }
        }

        /// <summary>
        /// Adds one label that gives the plane's coordinate on the axis perpendicular to the view.
        /// The value is read from the location of the section point, and the label is placed just
        /// outside the bounding-box corner at the maximum indices.
        /// </summary>
        private void TekenSnedeIndicatie(SnedeType ST, DhGe2DModel Model, DhStramienPunt XYZ, double MaxX, double MaxY, double MaxZ, DhStramienBoundingBox BB, DhGeTekstStijl TekstStijl)
        {
            DhGePunt Punt = mStramien.GeefStramienPuntLokatie(XYZ);
            string Tekst = "";
            double offset = 0.0;
            switch (ST)
            {
                case SnedeType.LinkerAanzicht:
                case SnedeType.RechterAanzicht:
                    {
                        // Side views are perpendicular to X, so they show the X position; front
                        // and back views show Y, and top and bottom views show Z.
                        Tekst = "X=" + DhWaarde.WaardeToString(eItemWaardeType.DhDouble, Punt.x);
                        offset = MaxZ;
                        break;
                    }
                case SnedeType.VoorAanzicht:
                case SnedeType.AchterAanzicht:
                    {
                        Tekst = "Y=" + DhWaarde.WaardeToString(eItemWaardeType.DhDouble, Punt.y);
                        offset = MaxZ;
                        break;
                    }
                case SnedeType.BovenAanzicht:
                case SnedeType.OnderAanzicht:
                    {
                        Tekst = "Z=" + DhWaarde.WaardeToString(eItemWaardeType.DhDouble, Punt.z);
                        offset = MaxY;
                        break;
                    }
            }
            // Each case places the label beyond the maximum corner by total / TekstPlaatsFactor
            // along both drawing axes. For left and back views x is mirrored in the same way as
            // their axis labels.
            DhGePunt tpunt = new DhGePunt();
            switch (ST)
            {
                case SnedeType.BovenAanzicht:
                case SnedeType.OnderAanzicht:
                    {
                        tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(BB.XMax, BB.YMax, 0));
                        tpunt.x += MaxY / mTekstPlaatsFactor;
                        tpunt.y += MaxY / mTekstPlaatsFactor;
                        break;
                    }
                case SnedeType.LinkerAanzicht:
                    {
                        tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, BB.YMax, BB.ZMax));
                        tpunt.x = -tpunt.y - MaxZ / mTekstPlaatsFactor;
                        tpunt.y = tpunt.z + MaxZ / mTekstPlaatsFactor;
                        tpunt.z = 0;
                        break;
                    }
                case SnedeType.RechterAanzicht:
                    {
                        tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(0, BB.YMax, BB.ZMax));
                        tpunt.x = tpunt.y + MaxZ / mTekstPlaatsFactor;
                        tpunt.y = tpunt.z + MaxZ / mTekstPlaatsFactor;
                        tpunt.z = 0;
                        break;
                    }
                case SnedeType.VoorAanzicht:
                    {
                        tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(BB.XMax, 0, BB.ZMax));
                        tpunt.x = tpunt.x + MaxZ / mTekstPlaatsFactor;
                        tpunt.y = tpunt.z + MaxZ / mTekstPlaatsFactor;
                        tpunt.z = 0;
                        break;
                    }
                case SnedeType.AchterAanzicht:
                    {
                        tpunt = mStramien.GeefStramienPuntLokatie(new DhStramienPunt(BB.XMax, 0, BB.ZMax));
                        tpunt.x = -tpunt.x - MaxZ / mTekstPlaatsFactor;
                        tpunt.y = tpunt.z + MaxZ / mTekstPlaatsFactor;
                        tpunt.z = 0;
                        break;
                    }
            }
            // The label is added only when offset is positive. A view type outside the switch
            // leaves offset 0 and the text empty, and a zero grid total also skips it.
            if (offset > 0)
            {
                VoegTekstElementToe(Model, Tekst, tpunt, offset / mLetterhoogteFactor, DhGeHorizontaleUitlijning.Midden, TekstStijl);
            }
        }


        /// <summary>
        /// Creates a scaled text on a flat base plane spanned by the X and Y axes at Punt, adds it
        /// to Model and returns it so callers can set more properties. Only the colour is taken
        /// from TekstStijl; the height comes from HoogteInMm.
        /// </summary>
        private DhGeTekstElement VoegTekstElementToe(DhGe2DModel Model, string Tekst, DhGePunt Punt, double HoogteInMm, DhGeHorizontaleUitlijning Uitlijning, DhGeTekstStijl TekstStijl)
        {
            DhGeTekstElement tekst = new DhGeTekstElement(new DhGeSchaalSet(true));
            tekst.Tekst = Tekst;
            tekst.BasisVlak = new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.YAs(), Punt);
            tekst.TekstStijl.HoogteInMm = HoogteInMm;
            tekst.TekstStijl.Kleur = TekstStijl.Kleur;
            tekst.HorizontaleUitlijning = Uitlijning;
            Model.Add(tekst);
            return tekst;
        }

        /// <summary>
        /// Creates a scaled dimension element anchored at Punt through all MaatPunten, with
        /// MaatStijl's colour, the given text height and display status Markering. It is returned
        /// so callers can set MaatRichting for chains that run along Y.
        /// </summary>
        private DhGeMaatElement VoegMaatElementToe(DhGe2DModel Model, DhGePunten MaatPunten, DhGePunt Punt, double HoogteInMm, DhGeTekstStijl MaatStijl)
        {
            DhGeMaatElement maat = new DhGeMaatElement(new DhGeSchaalSet(true));
            maat.BasisVlak.Oorsprong = Punt;
            maat.AddRange(MaatPunten);
            maat.TekstStijl.HoogteInMm = HoogteInMm;
            maat.TekstStijl.Kleur = MaatStijl.Kleur;
            maat.WeergaveStatus = WeergaveStatusType.Markering;
            Model.Add(maat);
            return maat;
        }


        #endregion methoden
    }
}
