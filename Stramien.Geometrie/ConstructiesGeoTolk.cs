/*
 * Converts between a building grid model (an indeling stramien: a base grid plus 2D area and 0D
 * point placements) and drawable geometry, in both directions. Reading starts at
 * BepaalStramienUitGeo: the base grid is rebuilt from grid lines by StramienVisualization3D, then
 * marker placements with known codes are turned into placements expressed as grid node indices
 * plus millimetre offsets. Every coordinate-to-index lookup goes through the instance's mStramien,
 * so its BasisStramien must be filled before any placement is converted. Writing draws the base
 * grid as lines, and the TekenAbstract methods add area and point markers carrying the text values
 * the reader later looks up.
 */
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhStramien;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Geometrie
{
    public class ConstructiesGeoTolk
    {

        #region Eigenschappen

        /// <summary>
        /// Grid that every coordinate lookup in this instance uses; BepaalStramienUitGeo and
        /// TestGridOudGevelSjabloon replace it.
        /// </summary>
        private DhIndelingStramien mStramien;
        private DhGeGeometrie mContainer;

        /// <summary>
        /// The four text keys with empty defaults; they are the keys TekenAbstract writes and
        /// StramienPlaatsingenUitGeo reads from markers.
        /// </summary>
        private DhStringMappings mConstructieTekstWaardes = new DhStringMappings
        {
            { "Naam", "" },
            { "Categorie", "" },
            { "Wuid", "" },
            { "ObjectId", "" }
        };


        public ConstructiesGeoTolk()
        {
            mStramien = new DhIndelingStramien();
            mContainer = new DhGeGeometrie();
        }

        public ConstructiesGeoTolk(DhIndelingStramien Stramien)
        {
            mStramien = Stramien;
            mContainer = new DhGeGeometrie();
        }

        public ConstructiesGeoTolk(DhGeGeometrie StramienGeo)
        {
            // BepaalStramienUitGeo already sets mStramien through the Stramien property; this
            // assigns the same returned object again.
            mStramien = BepaalStramienUitGeo(StramienGeo);
            mContainer = StramienGeo;
        }

        public DhIndelingStramien Stramien
        {
            get { return mStramien; }
            set { mStramien = value; }
        }

        public DhGeGeometrie Container
        {
            get { return mContainer; }
            set { mContainer = value; }
        }

        #endregion

        #region Stramien uit geo

        public DhIndelingStramien BepaalStramienUitGeo(DhGeGeometrie StramienGeo)
        {
            // Set before reading so that GeefStramienPlaatsing, called further down, looks up
            // indices in this new grid and not in the previous one.
            Stramien = new DhIndelingStramien();

            if (StramienGeo != null)
            {
                var basisStramien = StramienUitGeo(StramienGeo);

                if (basisStramien != null)
                {
                    // When no grid lines are found the new indeling keeps the BasisStramien it was
                    // created with.
                    Stramien.BasisStramien = basisStramien;
                }

                // Must run after BasisStramien is set: converting a surface to a placement
                // resolves its corners against mStramien.BasisStramien.
                StramienPlaatsingenUitGeo(StramienGeo, Stramien);
            }

            return Stramien;
        }

        public void StramienPlaatsingenUitGeo(DhGeGeometrie StramienGeo, DhIndelingStramien IndelingStramien)
        {
            if (StramienGeo != null)
            {
                var PuntMarkeringCode = "SMARKPNT";
                var LijnMarkeringCode = "SMARK-T3";
                var VlakvormigeCode = "SMARK-T4";
                // Keeps area, line and point placements whose code is one of the three marker
                // codes. Line placements pass this filter, but GeefStramienPlaatsing has no case
                // for them, returns null, and they are skipped.
                var platingen = StramienGeo.Model3D
                    .Where(ele => (ele is DhGe2DVlakvormigePlaatsing
                        || ele is DhGe2DLijnvormigePlaatsing
                        || ele is DhGe2DVormvastePlaatsing)
                        && (((DhGeModelPlaatsing)ele).Code == VlakvormigeCode || ((DhGeModelPlaatsing)ele).Code == PuntMarkeringCode || ((DhGeModelPlaatsing)ele).Code == LijnMarkeringCode)).OfType<DhGeModelPlaatsing>().ToList();

                // The whole set counts as an indeling when any marker's category contains "vloer"
                // in any case; only then are wall categories treated specially.
                var isIndeling = false;
                foreach (var indelingPl in platingen)
                {
                    var categorie = indelingPl.GeefTekstWaarde("Categorie");
                    if (categorie.ToLower().Contains("vloer"))
                    {
                        isIndeling = true;
                    }
                }

                DhStramienPlaatsingInwendig stramienPlaat = null;

                foreach (var ele in platingen)
                {
                    var vlakCategorie = ele.GeefTekstWaarde("Categorie");
                    var parameters = new DhStramienParameters();
                    stramienPlaat = GeefStramienPlaatsing(ele, isIndeling, vlakCategorie, parameters);
                    if (stramienPlaat != null)
                    {
                        // These assignments overwrite the Naam and VullingCategorie that
                        // GeefStramienPlaatsing set from the surface itself.
                        stramienPlaat.Naam = ele.GeefTekstWaarde("Naam");
                        stramienPlaat.VullingCategorie = vlakCategorie;
                        stramienPlaat.Wuid = ele.GeefTekstWaarde("Wuid");
                        stramienPlaat.ObjectId = ele.GeefTekstWaarde("ObjectId");
                        // Area markers go to the 2D list, point markers to the 0D list.
                        if (ele is DhGe2DVlakvormigePlaatsing)
                        {
                            IndelingStramien.Plaatsingen2D.Add(stramienPlaat);
                        }
                        else if (ele is DhGe2DVormvastePlaatsing)
                        {
                            IndelingStramien.Plaatsingen0D.Add(stramienPlaat);
                        }
                    }
                }
                return;
            }
        }

        #endregion

        #region Stramien naar geo

        /// <summary>
        /// Draws the grid as line placements into GeoUit and returns that same object, so calls can
        /// be chained.
        /// </summary>
        public static DhGeGeometrie BasisStramienNaarGeo(DhStramienObject Stramien, DhGeGeometrie GeoUit)
        {
            if (Stramien != null && Stramien != null)
            {
                var stramienVisualization3D = new StramienVisualization3D(Stramien);
                stramienVisualization3D.TekenGridLijnen(Stramien, GeoUit);
            }

            return GeoUit;
        }

        #region StramienUitGeo

        /// <summary>
        /// Returns null when the geometry lacks grid lines in each of the three directions.
        /// </summary>
        private DhStramienObject StramienUitGeo(DhGeGeometrie GeoIn)
        {

            var stramienVisualization3D = new StramienVisualization3D();

            var basisStramien = stramienVisualization3D.LeesGridLijnen(GeoIn);

            return basisStramien;
        }

        /// <summary>
        /// Maps a coordinate to grid indices per axis. Sizes are recomputed from the grid's
        /// parameters first, so MatenX/Y/Z match the current parameters. A coordinate that lies on
        /// no grid line gives index 0 on that axis.
        /// </summary>
        public DhStramienPunt GeefStramienPuntLokatie(DhGePunt Punt)
        {
            mStramien.BasisStramien.BerekenMaten(mStramien.BasisStramien.Parameters);
            var x = MaatVan(mStramien.BasisStramien.MatenX, Punt.x);
            var y = MaatVan(mStramien.BasisStramien.MatenY, Punt.y);
            var z = MaatVan(mStramien.BasisStramien.MatenZ, Punt.z);

            return new DhStramienPunt(x, y, z);
        }

        /// <summary>
        /// Builds a closed rectangle in the plane z = van.z from the two grid nodes plus their
        /// offsets. Five points are added, the first repeated last to close the polygon.
        /// </summary>
        public static DhGeOppervlak InwendigePlaatsingNaarOppervlak(DhStramienObject Stramien, DhStramienPlaatsingInwendig Plaatsing)
        {
            var van = Stramien.GeefStramienPuntLokatie(Plaatsing.Van) + Plaatsing.VanOffset;
            var tot = Stramien.GeefStramienPuntLokatie(Plaatsing.Tot) + Plaatsing.TotOffset;

            var Punten = new DhGePunten();
            Punten.Add(van);
            Punten.Add(new DhGePunt(van.x, tot.y, van.z));
            Punten.Add(new DhGePunt(tot.x, tot.y, van.z));
            Punten.Add(new DhGePunt(tot.x, van.y, van.z));
            Punten.Add(van);
            var Vlak = new DhGeOppervlak(new DhGePolygoon(Punten));
            return Vlak;
        }


        /// <summary>
        /// Dispatches on the runtime type; any other placement type gives null.
        /// </summary>
        public DhStramienPlaatsingInwendig GeefStramienPlaatsing(DhGeModelPlaatsing ModelPl, Boolean IsIndeling, String Categorie, DhStramienParameters StramienParameters)
        {
            DhStramienPlaatsingInwendig plaatsing = null;

            if (ModelPl is DhGe2DVlakvormigePlaatsing)
            {
                plaatsing = GeefStramienPlaatsing(ModelPl as DhGe2DVlakvormigePlaatsing, IsIndeling, Categorie, StramienParameters);
            }
            else if (ModelPl is DhGe2DVormvastePlaatsing)
            {
                plaatsing = GeefStramienPlaatsing(ModelPl as DhGe2DVormvastePlaatsing, Categorie);
            }

            return plaatsing;
        }

        /// <summary>
        /// Turns an area marker into a placement between two grid nodes. Each corner is snapped to
        /// a node by MaatVan, and the offset keeps the remaining distance, so node position plus
        /// offset gives back the corner.
        /// </summary>
        public DhStramienPlaatsingInwendig GeefStramienPlaatsing(DhGe2DVlakvormigePlaatsing VP, Boolean IsIndeling, String Categorie, DhStramienParameters StramienParameters)
        {
            DhStramienPlaatsingInwendig Plaatsing = new DhStramienPlaatsingInwendig();

            var Vlak = VP.Oppervlak;
            var BB = VP.Oppervlak.BoundingBox;
            DhGePunt VanPunt = null;
            DhGePunt TotPunt = null;
            // Default start point is the lower-left-front corner of the outline's local bounding
            // box, taken into global coordinates.
            VanPunt = VP.Oppervlak.BasisVlak.TransformeerNaarGlobaal(((DhGePolylijn)VP.Oppervlak.Buitenkant).BoundingBox.LinksOnderVoor);

            var isWandIndeling = false;
            if (IsIndeling)
            {
                // Wall surfaces are vertical, so the start corner is the bounding box corner lying
                // closest to the surface's base plane, and the end is the diagonally opposite top
                // corner.
                if (Categorie.ToLower().Contains("wand") ||
                    Categorie.ToLower().Contains("opening in"))
                {
                    isWandIndeling = true;

                    if (VP.Oppervlak.BasisVlak.Projecteer(BB.LinksOnderVoor).Afstand(BB.LinksOnderVoor) <
                        VP.Oppervlak.BasisVlak.Projecteer(BB.RechtsOnderVoor).Afstand(BB.RechtsOnderVoor))
                    {
                        VanPunt = BB.LinksOnderVoor;
                        TotPunt = BB.RechtsBovenAchter;
                    }
                    else
                    {
                        VanPunt = BB.RechtsOnderVoor;
                        TotPunt = BB.LinksBovenAchter;
                    }
                }

            }
            if (!isWandIndeling)
            {
                // Other surfaces are flattened to z = 0 and spanned by bounding box length along x
                // and height along y; for example a 3000 by 2000 surface starting at (600, 0) ends
                // at (3600, 2000, 0).
                VanPunt = new DhGePunt(VanPunt.x, VanPunt.y, 0);
                TotPunt = new DhGePunt(VanPunt.x + Vlak.BoundingBox.Lengte, VanPunt.y + Vlak.BoundingBox.Hoogte, 0);
            }

            var Van = GeefStramienPuntLokatie(VanPunt);
            var Tot = GeefStramienPuntLokatie(TotPunt);

            Plaatsing.Van = Van;
            Plaatsing.Tot = Tot;
            Plaatsing.VanOffset = VanPunt - mStramien.BasisStramien.GeefStramienPuntLokatie(Van);
            Plaatsing.TotOffset = TotPunt - mStramien.BasisStramien.GeefStramienPuntLokatie(Tot);
            Plaatsing.Naam = VP.GeefTekstWaarde("DhGevelSjabloonParameterCodering");
            // An empty coding text falls back to the category.
            if (Plaatsing.Naam == "")
            {
                Plaatsing.Naam = VP.GeefTekstWaarde("Categorie");
            }

            int KozIndex = 1;
            // Any name containing a "k" in any case qualifies. A start point at y = 0 gives "Deur
            // 1", any other gives "Raam1"; the index is always 1 at this point.
            if (Plaatsing.Naam.ToLower().Contains("koz") || Plaatsing.Naam.ToLower().Contains("k"))
            {
                if (VanPunt.y == 0)
                {
                    Plaatsing.VullingCategorie = "Deur " + KozIndex.ToString();
                }
                else
                {
                    Plaatsing.VullingCategorie = "Raam" + KozIndex.ToString();
                }

                KozIndex = KozIndex + 1;
            }

            return Plaatsing;
        }

        /// <summary>
        /// A point marker keeps its absolute position as the offset from the default grid point.
        /// HoekZ is the rotation about z read from the transformation's first column: an identity
        /// transform gives atan2(0, 1) = 0, a quarter turn gives pi/2.
        /// </summary>
        public DhStramienPlaatsingInwendig GeefStramienPlaatsing(DhGe2DVormvastePlaatsing VP, String Categorie)
        {
            DhStramienPlaatsingInwendig Plaatsing = new DhStramienPlaatsingInwendig();

            var Punt = VP.Punt;
            var TransVan = new DhStramienPunt();
            Plaatsing.Van = TransVan;
            Plaatsing.VanOffset = Punt;
            Plaatsing.HoekZ = Math.Atan2(VP.Transformatie.GeefVeld(1, 0), VP.Transformatie.GeefVeld(0, 0));
            Plaatsing.VullingCategorie = Categorie;

            return Plaatsing;
        }

        #endregion

        /// <summary>
        /// Walks the running sum of the sizes and returns the line index whose position equals
        /// Waarde within point tolerance. With sizes 3000 and 5000, 0 gives 0, 3000 gives 1 and
        /// 8000 gives 2; 4000 matches no line and gives 0.
        /// </summary>
        private static int MaatVan(List<DhStramienMaat> Maten, double Waarde)
        {
            double Som = 0;
            int Index = 0;
            for (int i = 0; i <= Maten.Count; i++)
            {
                if (Math.Abs(Som - Waarde) < DhGePunt.PuntTolerantie)
                {
                    return i;
                }
                // The loop runs one step past the last size so the final line position is also
                // tested.
                if (i < Maten.Count)
                {
                    Som += Maten[i].Waarde;
                }

            }

            return Index;
        }
        #endregion
        #region Tekenen

        /// <summary>
        /// Builds a 10 by 10 by 2 sample grid with three area placements and one point placement.
        /// </summary>
        private static DhIndelingStramien TestGrid()
        {
            DhIndelingStramien indeling = new DhIndelingStramien();
            var Basis = indeling.BasisStramien;
            Basis.NX = 10;
            Basis.NY = 10;
            Basis.NZ = 2;

            indeling.Plaatsingen2D.Add(new DhStramienPlaatsingInwendig
            {
                Van = new DhStramienPunt(5, 2, 0),
                Tot = new DhStramienPunt(8, 2, 0),
                VanOffset = new DhGePunt(0, -50, 0),
                TotOffset = new DhGePunt(0, 50, 0),
                Naam = "interior wall"
            });
            indeling.Plaatsingen2D.Add(new DhStramienPlaatsingInwendig
            {
                Van = new DhStramienPunt(3, 4, 0),
                Tot = new DhStramienPunt(3, 7, 0),
                VanOffset = new DhGePunt(-50, 0, 0),
                TotOffset = new DhGePunt(50, 0, 0),
                Naam = "interior wall 2"
            });
            indeling.Plaatsingen2D.Add(new DhStramienPlaatsingInwendig
            {
                Van = new DhStramienPunt(6, 2, 0),
                Tot = new DhStramienPunt(9, 5, 0),
                Naam = "trap"
            });
            indeling.Plaatsingen0D.Add(new DhStramienPlaatsingInwendig
            {
                Van = new DhStramienPunt(1, 1, 0),
                VanOffset = new DhGePunt(200, 300, 0),
                Naam = "wastafel"
            });


            indeling.BasisStramien.BerekenMaten(indeling.BasisStramien.Parameters);

            var mBasisStramien = indeling.BasisStramien;

            // Overrides two spans after BerekenMaten so the sample grid has uneven sizes; a later
            // BerekenMaten call may reset them.
            mBasisStramien.MatenX[2] = new DhStramienMaat() { Waarde = 3000 };
            mBasisStramien.MatenY[2] = new DhStramienMaat() { Waarde = 5000 };

            return indeling;
        }

        #endregion

        #region simpeleTestObjecten

        /// <summary>
        /// Adds a blue area marker with code SMARK-T4, one of the codes StramienPlaatsingenUitGeo
        /// reads back. Text values are written only when Naam is non-empty.
        /// </summary>
        public static void TekenAbstract(DhGeGeometrie Geo, DhGeOppervlak Oppervlak, string Naam, string Categorie, string Wuid, string ObjectId)
        {
            var MarkeerCode = "SMARK-T4";
            var TekenStijl = DhGeometrieBewerking.MaakVlakTekenStijl(Geo, System.Drawing.Color.Blue, new DhGeSchaalSet(true));
            GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing(MarkeerCode, Geo, TekenStijl, null);
            var Plandak1 = new DhGe2DVlakvormigePlaatsing(MarkeerCode, Oppervlak, new DhGeSchaalSet(true));
            Plandak1.WeergaveStatus = WeergaveStatusType.Markering;
            if (!String.IsNullOrEmpty(Naam))
            {
                Plandak1.ZetTekstWaarde("Naam", Naam);
                Plandak1.ZetTekstWaarde("Categorie", Categorie);
                Plandak1.ZetTekstWaarde("Wuid", Wuid);
                Plandak1.ZetTekstWaarde("ObjectId", ObjectId);

                Plandak1.ZetTekstWaarde("$1", Naam);
                Plandak1.ZetTekstWaarde("$2", Categorie);
            }

            Geo.Model3D.Add(Plandak1);
        }

        /// <summary>
        /// Point counterpart of the method above, using code SMARKPNT.
        /// </summary>
        public static void TekenAbstract(DhGeGeometrie Geo, DhGeTransformatie Transformatie, string Naam, string Categorie, string Wuid, string ObjectId)
        {
            var MarkeerCode = "SMARKPNT";
            GeometrieBewerking.MaakBasisDefinitieVVPlaatsing(MarkeerCode, Geo, System.Drawing.Color.Blue);
            var Markering1 = new DhGe2DVormvastePlaatsing(MarkeerCode, Transformatie, new DhGeSchaalSet(true));
            Markering1.WeergaveStatus = WeergaveStatusType.Markering;
            if (!String.IsNullOrEmpty(Naam))
            {
                Markering1.ZetTekstWaarde("Naam", Naam);
                Markering1.ZetTekstWaarde("Categorie", Categorie);
                Markering1.ZetTekstWaarde("Wuid", Wuid);
                Markering1.ZetTekstWaarde("ObjectId", ObjectId);

                Markering1.ZetTekstWaarde("$1", Naam);
                Markering1.ZetTekstWaarde("$2", Categorie);
            }

            Geo.Model3D.Add(Markering1);
        }



        /// <summary>
        /// Builds an indeling from a facade template: the last "vlakCode" surface sets the total
        /// size (default 1000 by 1000), and every "gatCode" surface becomes a 2D placement.
        /// </summary>
        public DhIndelingStramien TestGridOudGevelSjabloon(DhGeGeometrie GeoIn, DhStramienObject BasisStramien = null)
        {
            double TotaleLengte = 1000;
            double TotaleHoogte = 1000;

            foreach (var ele in GeoIn.Model3D)
            {
                if (ele is DhGe2DVlakvormigePlaatsing)
                {
                    if (((DhGe2DVlakvormigePlaatsing)(ele as DhGe2DVlakvormigePlaatsing)).Code == "vlakCode")
                    {
                        TotaleLengte = (ele as DhGe2DVlakvormigePlaatsing).Oppervlak.BoundingBox.Lengte;
                        TotaleHoogte = (ele as DhGe2DVlakvormigePlaatsing).Oppervlak.BoundingBox.Hoogte;
                    }
                }
            }

            mStramien = new DhIndelingStramien();
            if (BasisStramien != null)
            {
                mStramien.BasisStramien = BasisStramien;
            }
            else
            {
                // Width uses rounding then integer division, height rounds up: 4500 gives 4 + 1 =
                // 5 lines, height 2500 gives 3 + 1 = 4 lines.
                mStramien.BasisStramien.NX = ((int)Math.Round(TotaleLengte)) / 1000 + 1;
                mStramien.BasisStramien.NY = ((int)Math.Ceiling(TotaleHoogte / 1000.0)) + 1;
                mStramien.BasisStramien.NZ = 2;
                ((DhBasisVariabele)mStramien.BasisStramien.Parameters[DhStramienParameter.StandaardParameterLengteX]).Waarde = TotaleLengte;
                ((DhBasisVariabele)mStramien.BasisStramien.Parameters[DhStramienParameter.StandaardParameterLengteY]).Waarde = TotaleHoogte;
                mStramien.BasisStramien.BerekenMaten(mStramien.BasisStramien.Parameters);
            }

            //indeling
            foreach (var ele in GeoIn.Model3D)
            {
                if (ele is DhGe2DVlakvormigePlaatsing && ((DhGe2DVlakvormigePlaatsing)(ele as DhGe2DVlakvormigePlaatsing)).Code == "gatCode")
                {
                    var parameters = new DhStramienParameters();
                    // Passed as an indeling with an empty category, so it never counts as a wall
                    // and is flattened to z = 0.
                    var stramienPlaat = GeefStramienPlaatsing(ele as DhGe2DVlakvormigePlaatsing, true, "", parameters);
                    mStramien.Plaatsingen2D.Add(stramienPlaat);
                }
            }

            return mStramien;
        }

        #endregion
    }
}
