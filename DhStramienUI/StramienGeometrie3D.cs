using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using LorsaLin;
using DhGeometrie;
using DhStramien;

namespace DhStramienUI
{
    /// <summary>
    /// Geometrie om een stramien te tekenen.
    /// </summary>
    public class StramienGeometrie3D
    {
        /// <summary>
        /// Het te tekenen stramien.
        /// </summary>
        private DhStramienObject mStramien;
        /// <summary>
        /// De container met tekendefinities.
        /// </summary>
        private DhGeGeometrie mContainer;
        /// <summary>
        /// De kleur van het stramien.
        /// </summary>
        private Color mStramienKleur;
        /// <summary>
        /// Eventuele transparantie van het stramien.
        /// </summary>
        private Int32 mStramienTransparantie;
        /// <summary>
        /// Teken ook lijntjes bij de constructies.
        /// </summary>
        private Boolean mTekenLijntjes;
        /// <summary>
        /// Toon de kleuren van de cel groepen.
        /// </summary>
        private Boolean mToonCelGroepKleuren;
        /// <summary>
        /// Koppelmodus voor het identificeren van de constructies bij het tekenen in het model.
        /// </summary>
        private eKoppelModus mKoppelModus;
        /// <summary>
        /// Optionele overrulende stramienparameters (tbv berekenen mate).
        /// </summary>
        private DhStramienParameters mOverrulendeStramienParameters;

        /// <summary>
        /// Constructor.
        /// </summary>
        public StramienGeometrie3D()
        {
            mStramien = null;
            mContainer = new DhGeGeometrie();
            mOverrulendeStramienParameters = null;
            mStramienKleur = Color.White;
            mStramienTransparantie = 50;
            mTekenLijntjes = true;
            mToonCelGroepKleuren = false;
            mKoppelModus = eKoppelModus.KoppelConstructie;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_Stramien">Het te tekenen stramien.</param>
        public StramienGeometrie3D(DhStramienObject _Stramien)
        {
            mStramien = _Stramien;
            mContainer = new DhGeGeometrie();
            mOverrulendeStramienParameters = null;
            mStramienKleur = Color.White;
            mStramienTransparantie = 50;
            mTekenLijntjes = true;
            mToonCelGroepKleuren = false;
            mKoppelModus = eKoppelModus.KoppelConstructie;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_Stramien">Het te tekenen stramien.</param>
        /// <param name="_Container">De container met tekendefinities.</param>
        public StramienGeometrie3D(DhStramienObject _Stramien, DhGeGeometrie _Container)
        {
            mStramien = _Stramien;
            mContainer = _Container;
            mOverrulendeStramienParameters = null;
            mStramienKleur = Color.White;
            mStramienTransparantie = 50;
            mTekenLijntjes = true;
            mToonCelGroepKleuren = false;
            mKoppelModus = eKoppelModus.KoppelConstructie;
        }

        /// <summary>
        /// Wordt gebruikt om het te weergeven stramien te laten zien.
        /// </summary>
        public DhStramienObject Stramien
        {
            get
            {
                return mStramien;
            }
            set
            {
                mStramien = value;
            }
        }

        /// <summary>
        /// Geeft de container met de stramientekening.
        /// </summary>
        /// <value>Container.</value>
        public DhGeGeometrie Container
        {
            get
            {
                return mContainer;
            }
            set
            {
                mContainer = value;
            }
        }

        /// <summary>
        /// Kleur van het stramien.
        /// </summary>
        /// <value>De stramienkleur.</value>
        public Color StramienKleur
        {
            get
            {
                return mStramienKleur;
            }
            set
            {
                mStramienKleur = value;
            }
        }

        /// <summary>
        /// Transparantiepercentage van het stramien (tussen 0 - niet doorzichtig - en 100 - volledig doorzichtig - beide incl).
        /// </summary>
        /// <value>Het transparantiepercentage.</value>
        public Int32 StramienTransparantie
        {
            get
            {
                return mStramienTransparantie;
            }
            set
            {
                mStramienTransparantie = value;
            }
        }

        /// <summary>
        /// Moet het model in draadvorm getekend worden door bij alle constructies lijntjes te trekken?
        /// </summary>
        /// <value>Teken als lijnen.</value>
        public Boolean TekenLijntjes
        {
            get
            {
                return mTekenLijntjes;
            }
            set
            {
                mTekenLijntjes = value;
            }
        }

        /// <summary>
        /// Toon de kleuren van de cel groepen?
        /// </summary>
        /// <value>Kleur de celgroepen.</value>
        public Boolean ToonCelGroepKleuren
        {
            get
            {
                return mToonCelGroepKleuren;
            }
            set
            {
                mToonCelGroepKleuren = value;
            }
        }

        /// <summary>
        /// Koppel modus voor het opslaan van gegevens over de constructies om bv de constructiecellen te kunnen bepalen voor een geselecteerd object.
        /// </summary>
        /// <value>Koppel modus.</value>
        public eKoppelModus KoppelModus
        {
            get
            {
                return mKoppelModus;
            }
            set
            {
                mKoppelModus = value;
            }
        }

        /// <summary>
        /// Overrulende stramienparameters voor het berekenen van de mate (zoals bv afwijkende spouwmaat van maaswaaitjes).
        /// </summary>
        public DhStramienParameters OverrulendeStramienParameters
        {
            get { return mOverrulendeStramienParameters; }
            set { mOverrulendeStramienParameters = value; }
        }

        #region Teken stramien

        /// <summary>
        /// Teken het 3D stramien.
        /// </summary>
        /// <param name="VerbergLegeConstructies">Verberg lege constructies.</param>
        public void Teken(Boolean VerbergLegeConstructies)
        {
            DhGeTekenStijl TekenStijl = MaakStramienTekenstijl();          
            mContainer.AfbeeldDefinities.Add(TekenStijl);
            // Passing null for both lists makes every construction count as filled, so the whole
            // grid is drawn as faces.
            TekenConstructies(mContainer.Model2D5, TekenStijl, null, null, VerbergLegeConstructies);
        }

        /// <summary>
        /// Teken een omgeving van één constructie.
        /// </summary>
        /// <param name="Constructie">Constructie.</param>
        public void TekenOmgeving(DhStramienConstructie Constructie)
        {
            DhGeTekenStijl TekenStijl = MaakStramienTekenstijl();
            mContainer.AfbeeldDefinities.Add(TekenStijl);

            List<DhStramienConstructie> VolleConstructies = new List<DhStramienConstructie>();
            VolleConstructies.Add(Constructie);

            TekenConstructies(mContainer.Model2D5, TekenStijl, VolleConstructies, null, false);
        }
        
        /// <summary>
        /// Teken een omgeving van één cel.
        /// </summary>
        /// <param name="Cel">Cel.</param>
        public void TekenOmgeving(DhStramienCel Cel)
        {
            DhGeTekenStijl TekenStijl = MaakStramienTekenstijl();
            mContainer.AfbeeldDefinities.Add(TekenStijl);

            List<DhStramienCel> VolleCellen = new List<DhStramienCel>();
            VolleCellen.Add(Cel);

            // The surroundings of a cell are its bordering constructions, drawn with the cell list
            // so that only faces toward the chosen cell count as filled.
            List<DhStramienConstructie> VolleConstructies = mStramien.GeefCellenConstructies(VolleCellen);

            TekenConstructies(mContainer.Model2D5, TekenStijl, VolleConstructies, VolleCellen, false);
        }

        /// <summary>
        /// Teken een omgeving van een constructiegroep.
        /// </summary>
        /// <param name="ConstructieGroep">Constructiegroep.</param>
        public void TekenOmgeving(DhStramienConstructieGroep ConstructieGroep)
        {
            DhGeTekenStijl TekenStijl = MaakStramienTekenstijl();
            mContainer.AfbeeldDefinities.Add(TekenStijl);

            List<DhStramienConstructie> VolleConstructies = mStramien.GeefGroepConstructies(ConstructieGroep);

            TekenConstructies(mContainer.Model2D5, TekenStijl, VolleConstructies, null, false);
        }

        /// <summary>
        /// Teken een omgeving van een celgroep.
        /// </summary>
        /// <param name="CelGroep">Celgroep.</param>
        public void TekenOmgeving(DhStramienCelGroep CelGroep)
        {
            DhGeTekenStijl TekenStijl = MaakStramienTekenstijl();
            mContainer.AfbeeldDefinities.Add(TekenStijl);

            List<DhStramienCel> VolleCellen = mStramien.GeefGroepCellen(CelGroep);

            List<DhStramienConstructie> VolleConstructies = mStramien.GeefCellenConstructies(VolleCellen);

            TekenConstructies(mContainer.Model2D5, TekenStijl, VolleConstructies, VolleCellen, false);
        }

        /// <summary>
        /// Teken een omgeving van een celgroep.
        /// </summary>
        /// <param name="CelGroepen">Celgroepen.</param>
        public void TekenOmgeving(List<DhStramienCelGroep> CelGroepen)
        {
            DhGeTekenStijl TekenStijl = MaakStramienTekenstijl();
            mContainer.AfbeeldDefinities.Add(TekenStijl);

            List<DhStramienCel> VolleCellen = mStramien.GeefGroepCellen(CelGroepen);

            List<DhStramienConstructie> VolleConstructies = mStramien.GeefCellenConstructies(VolleCellen);

            TekenConstructies(mContainer.Model2D5, TekenStijl, VolleConstructies, VolleCellen, false);
        }

        /// <summary>
        /// Teken een omgeving van een knooplijn.
        /// </summary>
        /// <param name="Knooplijn">Knooplijn.</param>
        public void TekenOmgeving(DhStramienKnooplijn Knooplijn)
        {
            DhGeTekenStijl TekenStijl = MaakStramienTekenstijl();
            mContainer.AfbeeldDefinities.Add(TekenStijl);

            List<DhStramienKnooplijn> Knooplijnen = new List<DhStramienKnooplijn>();
            Knooplijnen.Add(Knooplijn);

            List<DhStramienConstructie> VolleConstructies = mStramien.GeefKnooplijnenConstructies(Knooplijnen);

            TekenConstructies(mContainer.Model2D5, TekenStijl, VolleConstructies, null, false);
        }

        /// <summary>
        /// Maakt de Stramien tekenstijl.
        /// </summary>
        /// <returns>Tekenstijl.</returns>
        private DhGeTekenStijl MaakStramienTekenstijl()
        {
            DhGeTekenStijl TekenStijl = new DhGeTekenStijl();

            DhGeVlakStijl VlakStijl = new DhGeVlakStijl();
            // Alpha is derived from the transparency percentage, so 0 gives 255 (opaque), 100
            // gives 0 (invisible) and the default of 50 gives 127.5, rounded away from zero to
            // 128. The value is not clamped, so a percentage outside 0-100 yields an alpha outside
            // 0-255.
            Color Kleur = Color.FromArgb((Int32)Math.Round((Double)255 * (1.0 - (Double)mStramienTransparantie / 100.0), MidpointRounding.AwayFromZero), mStramienKleur);
            DhGeVlakMassief MassiefStijl = new DhGeVlakMassief(Kleur, new DhGeSchaalSet(true));
            VlakStijl.Add(MassiefStijl);
            TekenStijl.VlakStijl = VlakStijl;

            if (TekenLijntjes)
            {
                DhGeLijnStijl LijnStijl = new DhGeLijnStijl();
                DhGeSchaalLijnStijl SchaalLijnStijl = new DhGeSchaalLijnStijl(Kleur, new DhGeSchaalSet(true));
                LijnStijl.Add(SchaalLijnStijl);
                TekenStijl.LijnStijl = LijnStijl;
            }
            else
            {
                TekenStijl.LijnStijl = new DhGeLijnStijl();
            }

            return TekenStijl;
        }

        /// <summary>
        /// Berekent de tekening van een individuele constructie of cel.
        /// </summary>
        /// <param name="Model">3-dimensionaal tekenmodel.</param>
        /// <param name="TekenStijl">Tekenstijl waarmee de constructie getekend moet worden.</param>
        /// <param name="VolleConstructies">Lijst van volle constructies (mag null zijn als de cellen bepalend is).</param>
        /// <param name="VolleCellen">Lijst van volle cellen (mag null zijn als de constructies bepalend zijn).</param>
        /// <param name="VerbergLegeConstructies">Verberg lege constructies.</param>
        private void TekenConstructies(DhGe3DModel Model, DhGeTekenStijl TekenStijl, List<DhStramienConstructie> VolleConstructies, List<DhStramienCel> VolleCellen, Boolean VerbergLegeConstructies)
        {
            // bereken eerst alle maten aan het eind van het stramien
            mStramien.BerekenMaten(mOverrulendeStramienParameters);

            // bepaal unieke halve tekenstijlen op basis van unieke celgroepkleuren
            Dictionary<Color, DhGeTekenStijl> CelGroepTekenStijlen = new Dictionary<Color, DhGeTekenStijl>();
            Dictionary<Color, DhGeTekenStijl> CelGroepHalveTekenStijlen = new Dictionary<Color, DhGeTekenStijl>();

            // The copy gets the halved transparency so constructions drawn twice (one face per
            // neighbouring cell) look as dense as a single face; it is registered once here, even
            // if no construction ends up using it.
            DhGeTekenStijl HalveTekenStijl = TekenStijl.Copy() as DhGeTekenStijl;
            HalveerTransparantie(HalveTekenStijl);
            mContainer.AfbeeldDefinities.Add(HalveTekenStijl);

            // teken nu alle constructies
            DhGeTransformatie Plaatsing = mStramien.Plaatsing.NaarGlobaal;

            // langs de x-as
            Double x = 0.0;

            // X-constructions lie in planes of constant x, so every one of the NX grid lines in x
            // is visited, while y and z run over the NY-1 and NZ-1 spans between lines.
            for (Int32 j = 0; j < mStramien.NX; j++)
            {
                Double y = 0.0;

                for (Int32 k = 0; k < (mStramien.NY - 1); k++)
                {
                    Double z = 0.0;

                    for (Int32 l = 0; l < (mStramien.NZ - 1); l++)
                    {
                        DhStramienConstructie Constructie = mStramien.ConstructiesX[j][k][l];

                        if (Constructie != null)
                        {
                            // Constructions without a group entry are always drawn unless hiding
                            // empty ones was asked for; Groep is read without a null check.
                            if (!VerbergLegeConstructies || !Constructie.Groep.IsLeeg)
                            {
                                DhGePunten Punten = new DhGePunten();
                                Punten.Add(new DhGePunt(x, y, z));
                                Punten.Add(new DhGePunt(x, y + mStramien.MatenY[k].Waarde, z));
                                Punten.Add(new DhGePunt(x, y + mStramien.MatenY[k].Waarde, z + mStramien.MatenZ[l].Waarde));
                                Punten.Add(new DhGePunt(x, y, z + mStramien.MatenZ[l].Waarde));
                                // Points are built in local grid coordinates starting at 0 and
                                // only then moved to the global placement, so the running x, y, z
                                // sums stay local.
                                Punten.Transformeer(Plaatsing);

                                DhGePolygoon Rechthoek = new DhGePolygoon(Punten);

                                // Zero-length spans give degenerate rectangles; only those with an
                                // area above the point tolerance are handed on for drawing.
                                if (Rechthoek.Oppervlakte() > DhGePunt.PuntTolerantie)
                                {
                                    TekenConstructie(Model, Constructie, VolleConstructies, VolleCellen, Punten, TekenStijl, CelGroepTekenStijlen, HalveTekenStijl, CelGroepHalveTekenStijlen);
                                }
                            }
                        }

                        z += mStramien.MatenZ[l].Waarde;
                    }

                    y += mStramien.MatenY[k].Waarde;
                }

                // There is no span after the last x-line, so MatenX has only NX-1 entries and
                // indexing it with j = NX-1 would go out of range.
                if (j < (mStramien.NX - 1))
                {
                    x += mStramien.MatenX[j].Waarde;
                }
            }

            // langs de y-as
            x = 0.0;

            for (Int32 j = 0; j < (mStramien.NX - 1); j++)
            {
                Double y = 0.0;

                for (Int32 k = 0; k < mStramien.NY; k++)
                {
                    Double z = 0.0;

                    for (Int32 l = 0; l < (mStramien.NZ - 1); l++)
                    {
                        DhStramienConstructie Constructie = mStramien.ConstructiesY[j][k][l];

                        if (Constructie != null)
                        {
                            if (!VerbergLegeConstructies || !Constructie.Groep.IsLeeg)
                            {
                                DhGePunten Punten = new DhGePunten();
                                Punten.Add(new DhGePunt(x, y, z));
                                Punten.Add(new DhGePunt(x, y, z + mStramien.MatenZ[l].Waarde));
                                Punten.Add(new DhGePunt(x + mStramien.MatenX[j].Waarde, y, z + mStramien.MatenZ[l].Waarde));
                                Punten.Add(new DhGePunt(x + mStramien.MatenX[j].Waarde, y, z));
                                Punten.Transformeer(Plaatsing);

                                DhGePolygoon Rechthoek = new DhGePolygoon(Punten);

                                if (Rechthoek.Oppervlakte() > DhGePunt.PuntTolerantie)
                                {
                                    TekenConstructie(Model, Constructie, VolleConstructies, VolleCellen, Punten, TekenStijl, CelGroepTekenStijlen, HalveTekenStijl, CelGroepHalveTekenStijlen);
                                }
                            }
                        }

                        z += mStramien.MatenZ[l].Waarde;
                    }

                    // Same rule as for x: the last y-line has no following span in MatenY.
                    if (k < (mStramien.NY - 1))
                    {
                        y += mStramien.MatenY[k].Waarde;
                    }
                }

                x += mStramien.MatenX[j].Waarde;
            }

            // langs de z-as
            x = 0.0;

            for (Int32 j = 0; j < (mStramien.NX - 1); j++)
            {
                Double y = 0.0;

                for (Int32 k = 0; k < (mStramien.NY - 1); k++)
                {
                    Double z = 0.0;

                    for (Int32 l = 0; l < mStramien.NZ; l++)
                    {
                        DhStramienConstructie Constructie = mStramien.ConstructiesZ[j][k][l];

                        if (Constructie != null)
                        {
                            if (!VerbergLegeConstructies || !Constructie.Groep.IsLeeg)
                            {
                                DhGePunten Punten = new DhGePunten();
                                Punten.Add(new DhGePunt(x, y, z));
                                Punten.Add(new DhGePunt(x + mStramien.MatenX[j].Waarde, y, z));
                                Punten.Add(new DhGePunt(x + mStramien.MatenX[j].Waarde, y + mStramien.MatenY[k].Waarde, z));
                                Punten.Add(new DhGePunt(x, y + mStramien.MatenY[k].Waarde, z));
                                Punten.Transformeer(Plaatsing);

                                DhGePolygoon Rechthoek = new DhGePolygoon(Punten);

                                if (Rechthoek.Oppervlakte() > DhGePunt.PuntTolerantie)
                                {
                                    TekenConstructie(Model, Constructie, VolleConstructies, VolleCellen, Punten, TekenStijl, CelGroepTekenStijlen, HalveTekenStijl, CelGroepHalveTekenStijlen);
                                }
                            }
                        }

                        // Same rule as for x: the last z-line has no following span in MatenZ.
                        if (l < (mStramien.NZ - 1))
                        {
                            z += mStramien.MatenZ[l].Waarde;
                        }
                    }

                    y += mStramien.MatenY[k].Waarde;
                }

                x += mStramien.MatenX[j].Waarde;
            }
        }

        /// <summary>
        /// Bepaal de tekenstijl voor een constructie op basis van optionele cel groepen (als cellen voorhanden en parameters om cel groepen te kleuren ook).
        /// </summary>
        /// <param name="Constructie">De constructie.</param>
        /// <param name="Cel">Cel.</param>
        /// <param name="CelGroepTekenStijlen">Dictionary met cel groep tekenstijlen.</param>
        /// <param name="TekenStijl">Normale tekenstijl die bij default gebruikt wordt.</param>
        /// <returns>Tekenstijl voor deze constructie.</returns>
        private DhGeTekenStijl BepaalConstructieTekenStijl(DhStramienConstructie Constructie, DhStramienCel Cel, Dictionary<Color, DhGeTekenStijl> CelGroepTekenStijlen, DhGeTekenStijl TekenStijl)
        {
            DhGeTekenStijl ConstructieTekenStijl;

            if (mToonCelGroepKleuren)
            {
                DhStramienCelGroep CelGroep = null;

                if (Cel != null)
                {
                    CelGroep = Cel.Groep;
                }

                // A group whose colour equals Transparent by ARGB value means no own colour, so
                // the shared normal style is used.
                if (CelGroep == null || (CelGroep.Kleur.ToArgb() == Color.Transparent.ToArgb()))
                {
                    ConstructieTekenStijl = TekenStijl;
                }
                else
                {
                    // One copied style per distinct colour is cached and registered in the
                    // container once, so many cells of the same group share a single drawing
                    // definition.
                    if (!CelGroepTekenStijlen.TryGetValue(CelGroep.Kleur, out ConstructieTekenStijl))
                    {
                        ConstructieTekenStijl = TekenStijl.Copy() as DhGeTekenStijl;
                        ZetKleuren(ConstructieTekenStijl, CelGroep.Kleur);

                        CelGroepTekenStijlen.Add(CelGroep.Kleur, ConstructieTekenStijl);
                        mContainer.AfbeeldDefinities.Add(ConstructieTekenStijl);
                    }
                }
            }
            else
            {
                ConstructieTekenStijl = TekenStijl;
            }

            return ConstructieTekenStijl;
        }

        /// <summary>
        /// Zet de opgegeven kleuren in de tekenstijl.
        /// </summary>
        /// <param name="TekenStijl">Tekenstijl.</param>
        /// <param name="Kleur">De te zetten kleur.</param>
        private void ZetKleuren(DhGeTekenStijl TekenStijl, Color Kleur)
        {
            foreach (DhGeSchaalVlakStijl VlakStijl in TekenStijl.VlakStijl)
            {
                if (VlakStijl is DhGeVlakMassief)
                {
                    (VlakStijl as DhGeVlakMassief).Kleur = Kleur;
                }
            }

            foreach (DhGeSchaalLijnStijl LijnStijl in TekenStijl.LijnStijl)
            {
                LijnStijl.Kleur = Kleur;
            }
        }

        /// <summary>
        /// Halveert de transparantie van alle vlakstijlen (voor 2-vullingen constructies).
        /// </summary>
        /// <param name="TekenStijl">Tekenstijl.</param>
        private void HalveerTransparantie(DhGeTekenStijl TekenStijl)
        {
            foreach (DhGeSchaalVlakStijl VlakStijl in TekenStijl.VlakStijl)
            {
                if (VlakStijl is DhGeVlakMassief)
                {
                    DhGeVlakMassief MassiefStijl = VlakStijl as DhGeVlakMassief;
                    Double FractieHeel = 1.0 - (Double)MassiefStijl.KleurTransparantie / 100.0;
                    // Two half-transparent faces drawn over each other must cover as much as one
                    // full face: 1 - (1 - h)^2 = f gives h = 1 - sqrt(1 - f). For transparency 50,
                    // f = 0.5, h ≈ 0.293, so the stored transparency becomes about 71.
                    Double FractieHalf = 1.0 - Math.Sqrt(1.0 - FractieHeel);
                    // Convert.ToInt32 rounds to even on .5, unlike the away-from-zero rounding
                    // used for the alpha value.
                    MassiefStijl.KleurTransparantie = Convert.ToInt32(100.0 * (1.0 - FractieHalf));
                }
            }
        }

        /// <summary>
        /// Bepaalt de Ids waarmee gekoppeld gaat worden in de tekening afhankelijk van de geselecteerde koppelmodus.
        /// </summary>
        /// <param name="Constructie">De constructie.</param>
        /// <param name="KoppelId1">Eerste koppel-Id.</param>
        /// <param name="KoppelId2">Tweede koppel-Id.</param>
        /// <returns>De evt. gebruikte cellen (als verwerkt; anders <b>null</b>).</returns>
        private List<DhStramienCel> BepaalKoppelIds(DhStramienConstructie Constructie, out Guid KoppelId1, out Guid KoppelId2)
        {
            List<DhStramienCel> CellenConstructie;

            switch (mKoppelModus)
            {
                case eKoppelModus.KoppelConstructie:
                    KoppelId1 = Constructie.ObjectId;
                    KoppelId2 = Guid.Empty;
                    CellenConstructie = null;
                    break;

                case eKoppelModus.KoppelCel:
                    List<DhStramienConstructie> TijdelijkeConstructieLijst = new List<DhStramienConstructie>();
                    TijdelijkeConstructieLijst.Add(Constructie);
                    // A construction borders at most two cells, which are used as the two link
                    // ids; a missing cell leaves Guid.Empty.
                    CellenConstructie = mStramien.GeefConstructiesCellen(TijdelijkeConstructieLijst);

                    if (CellenConstructie.Count > 0)
                    {
                        KoppelId1 = CellenConstructie[0].ObjectId;
                    }
                    else
                    {
                        KoppelId1 = Guid.Empty;
                    }
                    if (CellenConstructie.Count > 1)
                    {
                        KoppelId2 = CellenConstructie[1].ObjectId;
                    }
                    else
                    {
                        KoppelId2 = Guid.Empty;
                    }

                    break;

                default:
                    // Only construction and cell linking are handled; any other mode raises an
                    // exception.
                    throw new DhException("Als je exotisch wilt koppelen, moet je dat nog wel even maken...");
            }

            return CellenConstructie;
        }
        
        /// <summary>
        /// Teken een stramienconstructie.
        /// </summary>
        /// <param name="Model">Tekenmodel.</param>
        /// <param name="Constructie">De constructie.</param>
        /// <param name="VolleConstructies">Lijst van volle constructies (mag null zijn als de cellen bepalend is).</param>
        /// <param name="VolleCellen">Lijst van volle cellen (mag null zijn als de constructies bepalend zijn).</param>
        /// <param name="RechthoekPunten">Punten van rechterhoek om de constructie te tekenen.</param>
        /// <param name="TekenStijl">Tekenstijl van de normale constructies.</param>
        /// <param name="CelGroepTekenStijlen">Dictionary met tekenstijlen van de groepkleuren.</param>
        /// <param name="HalveTekenStijl">Tekenstijl van de normale constructies in halve transparantie.</param>
        /// <param name="CelGroepHalveTekenStijlen">Dictionary met tekenstijlen van de groepkleuren in halve transparantie.</param>
        private void TekenConstructie(DhGeElementen Model, DhStramienConstructie Constructie, List<DhStramienConstructie> VolleConstructies, List<DhStramienCel> VolleCellen,
                                      DhGePunten RechthoekPunten, DhGeTekenStijl TekenStijl, Dictionary<Color, DhGeTekenStijl> CelGroepTekenStijlen,
                                      DhGeTekenStijl HalveTekenStijl, Dictionary<Color, DhGeTekenStijl> CelGroepHalveTekenStijlen)
        {
            // bepaal eerst de koppelId1en en koppelId2en van de te tekenen constructie; de gebruikte cellen (lijst met maximaal twee elementen) worden ook bepaald
            Guid KoppelId1;
            Guid KoppelId2;
            List<DhStramienCel> CellenConstructie = BepaalKoppelIds(Constructie, out KoppelId1, out KoppelId2);

            // Guarantees that, when only one id is set, it is the first; the type logic below
            // relies on KoppelId1 being filled before KoppelId2.
            if ((KoppelId1 == Guid.Empty) && (KoppelId2 != Guid.Empty))
            {
                KoppelId1 = KoppelId2;
                KoppelId2 = Guid.Empty;
            }
            
            // bepaal de te tekenen types constructie als de lijsten van volle constructies of volle cellen bekend zijn
            Int32 Type = 0;

            // In cell mode the type counts how many adjacent cells are filled: 0 draws an outline,
            // 1 a single face, 2 two faces with the halved style. A null VolleCellen counts every
            // cell as filled.
            if (KoppelModus == eKoppelModus.KoppelCel)
            {
                // als er cellen zijn, bepaal type op basis van de cellen; wanneer er niet gevraagd is naar cellen VolleCellen is null en moet type op minimaal 1 staan
                if (KoppelId1 != Guid.Empty)
                {
                    if (VolleCellen == null || ZoekCel(VolleCellen, KoppelId1) >= 0)
                    {
                        // celId1 moet getekend worden
                        Type++;
                    }
                    else
                    {
                        // niet volle cel uit de lijst halen
                        CellenConstructie.RemoveAt(0);
                    }
                }

                if (KoppelId2 != Guid.Empty)
                {
                    if (VolleCellen == null || ZoekCel(VolleCellen, KoppelId2) >= 0)
                    {
                        // The first cell was dropped, so the second moves into the first slot to
                        // keep KoppelId1 the id that gets drawn.
                        if (Type == 0)
                        {
                            KoppelId1 = KoppelId2;
                            KoppelId2 = Guid.Empty;
                        }

                        Type++;
                    }
                    else
                    {
                        // niet volle cel uit de lijst halen
                        CellenConstructie.RemoveAt(Type);
                    }
                }
            }
            else if (VolleConstructies == null || VolleConstructies.Contains(Constructie))
            {
                // als er constructies zijn, bepaal type op basis van de constructies; wanneer er niet gevraagd is naar constructies VolleConstructies is null en moet type op 1 staan
                Type = 1;
            }
            else
            {
                Type = 0;
            }

            // bepaal de tekenstijlen indien nodig
            DhGeTekenStijl ConstructieTekenStijl1;
            DhGeTekenStijl ConstructieTekenStijl2;

            if (Type <= 1)
            {
                DhStramienCel Cel = null;

                // Outside cell mode the list is null and the construction keeps the normal style,
                // since no cell group can be looked up.
                if (CellenConstructie != null && CellenConstructie.Count >= 1)
                {
                    Cel = CellenConstructie[0];
                }

                ConstructieTekenStijl1 = BepaalConstructieTekenStijl(Constructie, Cel, CelGroepTekenStijlen, TekenStijl);
                ConstructieTekenStijl2 = null;
            }
            else
            {
                // Two faces overlap at this construction, so both use the half-transparent styles,
                // each coloured by its own cell's group.
                ConstructieTekenStijl1 = BepaalConstructieTekenStijl(Constructie, CellenConstructie[0], CelGroepHalveTekenStijlen, HalveTekenStijl);
                ConstructieTekenStijl2 = BepaalConstructieTekenStijl(Constructie, CellenConstructie[1], CelGroepHalveTekenStijlen, HalveTekenStijl);
            }

            // teken op basis van het type de constructie
            switch (Type)
            {
                case 0:
                    Constructie.TekenAlsLijn(Model, ConstructieTekenStijl1, RechthoekPunten);
                    break;

                case 1:
                    Constructie.Teken(Model, ConstructieTekenStijl1, RechthoekPunten, KoppelId1);
                    break;

                case 2:
                    Constructie.Teken(Model, ConstructieTekenStijl1, RechthoekPunten, KoppelId1);
                    Constructie.Teken(Model, ConstructieTekenStijl2, RechthoekPunten, KoppelId2);
                    break;

                default:
                    throw new DhException("Ja, hallo, ik ga niet drie keer tekenen!");
            }
        }

        /// <summary>
        /// Zoekt een cel met een bepaalde Id in een lijst met cellen.
        /// </summary>
        /// <param name="Cellen">Lijst met cellen.</param>
        /// <param name="ObjectId">Object-id.</param>
        /// <returns>Positie in de lijst of -1 als niet gevonden.</returns>
        private Int32 ZoekCel(List<DhStramienCel> Cellen, Guid ObjectId)
        {
            for (Int32 j = 0; j < Cellen.Count; j++)
            {
                if (Cellen[j].ObjectId == ObjectId)
                {
                    return j;
                }
            }

            return -1;
        }

        #endregion Teken stramien
    }
}
