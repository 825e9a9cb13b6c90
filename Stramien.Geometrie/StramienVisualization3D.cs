/*
 * Writes a grid to geometry as line placements with one shared code and reconstructs a grid from
 * such lines. Drawing places, at every z level, one line per x position spanning the full y size
 * and one per y position spanning the full x size, then moves them by the grid's placement.
 * Reading sorts those lines by direction, collects the distinct rounded positions per axis and
 * turns neighbouring differences back into grid sizes. The round trip relies on both sides using
 * the same code string.
 */
using DhGeometrie;
using DhStramien;
using Stramien.Geometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Geometrie
{
    public class StramienVisualization3D : GeometrieVisualization
    {
        /// <summary>
        /// Code that both TekenGridLijnen writes and LeesGridLijnen filters on.
        /// </summary>
        private static string mGridLijnCode = "GridLijn";

        private DhIndelingStramien mIndelingStramien;
        public DhIndelingStramien IndelingStramien
        {
            get { return mIndelingStramien; }
            set { mIndelingStramien = value; }
        }

        public StramienVisualization3D()
        {
        }

        /// <summary>
        /// Wraps the given grid in a fresh indeling as its base grid.
        /// </summary>
        public StramienVisualization3D(DhStramienObject _Stramien)
        {
            mIndelingStramien = new DhIndelingStramien();
            mIndelingStramien.BasisStramien = _Stramien;
        }

        /// <summary>
        /// The line definition for the code must exist in GeoUit before lines using that code are
        /// added. Lines also go into Model2D when one is given.
        /// </summary>
        public void TekenGridLijnen(DhStramienObject Stramien, DhGeGeometrie GeoUit, DhGe2DModel Model2D = null)
        {
            var thema = MaakStramienLijntjesTekenstijl();
            DhGeometrieBewerkingen.DhGeometrieBewerking.MaakBasisDefinitieLijnvormig(mGridLijnCode, GeoUit, thema);
            MaakStramienLijnen(mGridLijnCode, Stramien, GeoUit, Model2D);
        }

        public DhStramienObject LeesGridLijnen(DhGeGeometrie GeoIn)
        {
            DhStramienObject stramien = null;

            // Only line placements with the grid line code are read; everything else is ignored.
            List<DhGe2DLijnvormigePlaatsing> GridLijnen = GeoIn.Model3D.OfType<DhGe2DLijnvormigePlaatsing>().Where(x => x.Code == mGridLijnCode).ToList();

            List<double> XLijnen = new List<double>();
            List<double> YLijnen = new List<double>();
            List<double> ZLijnen = new List<double>();
            foreach (DhGe2DLijnvormigePlaatsing gridLijn in GridLijnen)
            {
                // A line running along the x axis marks a y position, one along the y axis an x
                // position; both report their z level. Lines in any other exact direction are
                // skipped.
                var richting = gridLijn.GlobalePolylijn.GeefStartRichting().Genormaliseerd();
                if (richting.Equals(DhGeRichting.XAs())) //y
                {
                    // Rounded to whole units so lines drawn at the same position merge in
                    // Distinct.
                    YLijnen.Add(Math.Round(gridLijn.GlobalePolylijn.GeefStartPunt().y));
                    ZLijnen.Add(Math.Round(gridLijn.GlobalePolylijn.GeefStartPunt().z));
                }
                else if (richting.Equals(DhGeRichting.YAs())) //x
                {
                    XLijnen.Add(Math.Round(gridLijn.GlobalePolylijn.GeefStartPunt().x));
                    ZLijnen.Add(Math.Round(gridLijn.GlobalePolylijn.GeefStartPunt().z));
                }
            }

            XLijnen = XLijnen.Distinct().OrderBy(x => x).ToList();
            YLijnen = YLijnen.Distinct().OrderBy(y => y).ToList();
            ZLijnen = ZLijnen.Distinct().OrderBy(z => z).ToList();


            // A grid is built only when each axis has at least one position; otherwise null is
            // returned.
            if (XLijnen.Any() && YLijnen.Any() && ZLijnen.Any())
            {
                stramien = new DhStramienObject()
                {
                    NX = XLijnen.Count,
                    NY = YLijnen.Count,
                    NZ = ZLijnen.Count
                };

                // N positions give N-1 sizes: x positions 0, 3000 and 8000 give sizes 3000 and
                // 5000.
                for (int i = 0; i < XLijnen.Count - 1; i++)
                {
                    stramien.MatenX[i] = new DhStramienMaat()
                    {
                        Waarde = XLijnen[i + 1] - XLijnen[i]
                    };
                }

                for (int i = 0; i < YLijnen.Count - 1; i++)
                {
                    stramien.MatenY[i] = new DhStramienMaat()
                    {
                        Waarde = YLijnen[i + 1] - YLijnen[i]
                    };
                }

                for (int i = 0; i < ZLijnen.Count - 1; i++)
                {
                    stramien.MatenZ[i] = new DhStramienMaat()
                    {
                        Waarde = ZLijnen[i + 1] - ZLijnen[i]
                    };
                }

            }

            return stramien;
        }

        private DhGeGeometrie MaakStramienLijnen(String ComponentCode, DhStramienObject mStramien, DhGeGeometrie GeoUit, DhGe2DModel Model2D = null)
        {
             // Lines are computed in the grid's local frame and moved to global coordinates with
             // this transformation.
             var IN_Origineel = mStramien.Plaatsing.NaarGlobaal;
            // grids
            double lengteZ = 0.0;
            // Each z level gets NX lines along y and NY lines along x, NZ times (NX + NY) lines in
            // total.
            for (int i = 0; i < mStramien.NZ; i++)
            {
                double lengteX = 0.0;
                double tot = mStramien.GeefTotaalMaatY(mStramien.Parameters);
                for (int j = 0; j < mStramien.NX; j++)
                {
                    DhGePunt punt1 = new DhGePunt(lengteX, (0.0), lengteZ);
                    DhGePunt punt2 = new DhGePunt(lengteX, tot, lengteZ);
                    DhGePunten Punten = new DhGePunten();
                    Punten.Add(punt1);
                    Punten.Add(punt2);
                    Punten.Transformeer(IN_Origineel);
                    TekenAlsLijn(GeoUit.Model3D, ComponentCode, Punten);
                    if (Model2D != null)
                    {
                        TekenAlsLijn(Model2D, ComponentCode, Punten);
                    }
                    // Only NX-1 spans exist, so the last line adds nothing; with sizes 3000 and
                    // 5000 the lines fall at x = 0, 3000 and 8000.
                    if (j < mStramien.NX - 1)
                    {
                        lengteX = lengteX + mStramien.MatenX[j].Waarde;
                    }
                }
                double lengteY = 0.0;
                double totX = mStramien.GeefTotaalMaatX(mStramien.Parameters);
                for (int k = 0; k < mStramien.NY; k++)
                {
                    DhGePunt punt1 = new DhGePunt((0.0), lengteY, lengteZ);
                    DhGePunt punt2 = new DhGePunt(totX, lengteY, lengteZ);
                    DhGePunten Punten = new DhGePunten();
                    Punten.Add(punt1);
                    Punten.Add(punt2);
                    Punten.Transformeer(IN_Origineel);
                    TekenAlsLijn(GeoUit.Model3D, ComponentCode, Punten);
                    if (Model2D != null)
                    {
                        TekenAlsLijn(Model2D, ComponentCode, Punten);
                    }
                    if (k < mStramien.NY - 1)
                    {
                        lengteY = lengteY + mStramien.MatenY[k].Waarde;
                    }
                }
                if (i < mStramien.NZ - 1)
                {
                    lengteZ = lengteZ + mStramien.MatenZ[i].Waarde;
                }
            }
            return GeoUit;
        }

        #region StijlKerswisLijnen

        /// <summary>
        /// Fill colour has alpha 0, so surfaces are fully transparent; only the goldenrod lines
        /// show.
        /// </summary>
        private DhGeTekenStijl MaakStramienLijntjesTekenstijl()
        {
            VisualizationConfig _visConfig = new VisualizationConfig();
            _visConfig.myColor = System.Drawing.Color.Red;
            _visConfig.myLineColor = System.Drawing.Color.Goldenrod;
            _visConfig.SchaalSet = new DhGeSchaalSet(true);

            DhGeTekenStijl tek = new DhGeTekenStijl();
            DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
            DhGeVlakMassief vlakmassief = new DhGeVlakMassief(System.Drawing.Color.FromArgb((int)Math.Round(0.0, MidpointRounding.AwayFromZero), _visConfig.myColor.R, _visConfig.myColor.G, _visConfig.myColor.B), _visConfig.SchaalSet);
            vlakStijl.Add(vlakmassief);
            tek.VlakStijl = vlakStijl;

            DhGeLijnStijl lijnStijl = new DhGeLijnStijl();
            DhGeSchaalLijnStijl lijn = new DhGeSchaalLijnStijl(_visConfig.myLineColor, _visConfig.SchaalSet);
            lijnStijl.Add(lijn);
            tek.LijnStijl = lijnStijl;
            return tek;
        }

        #endregion


        /// <summary>
        /// Wraps the points in a polyline and adds it to the model as a line placement with the
        /// given code.
        /// </summary>
        private void TekenAlsLijn(DhGeElementen Model, String Code, DhGePunten LijnPunten)
        {
            DhGePolylijn Polylijn = new DhGePolylijn(LijnPunten);
            DhGe2DLijnvormigePlaatsing Lijnvormig = new DhGe2DLijnvormigePlaatsing(Code, Polylijn, new DhGeSchaalSet(true));
            Model.Add(Lijnvormig);
        }
    }




}
