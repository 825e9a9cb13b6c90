/*
 * Builds the geometry for a chimney's lead flashing slab. On construction, the base frame scans
 * the instance's build-up items and records which connected instances sit left, right, below and
 * above, matching each item by a fixed object id. The base also creates the flashing surface
 * definition and reports the rise of the roof over half the depth. The in-roof-plane subclass
 * reads two side markers from the sub-object ids. It then adds a flashing surface shaped by those
 * markers and a hole placement over the chimney outline to the target geometry's 3D model, after
 * the base call has created the definition that surface refers to.
 */
using Stramien.Geometrie;
using Stramien.Gevel;

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using FenteNia;
using GalreLin;

using System;
using System.Drawing;
using System.Linq;

namespace Stramien.Schoorsteen
{
    /// <summary>
    /// Frame base: it reads the four side connections, builds the lead flashing definition and
    /// reports the roof rise. HellingHoek, Breedte and Diepte must be set before MaakGeometrie or
    /// PlaatsingsHoogteCorrectie is called.
    /// </summary>
    public class DhSchoorsteenFrame
    {
        public DhSchoorsteenFrame(DhInstantie instantie)
        {
            mInstantie = instantie;
            // Analyseer runs only here, so the side connections are fixed at construction and
            // later changes to the instance's build-up are not picked up.
            Analyseer();
        }

        #region eigenschappen
        public DhInstantie Instantie => mInstantie;

        public double HellingHoek { get; set; }

        public double Breedte { get; set; }

        public double Diepte { get; set; }
        #endregion eigenschappen

        #region methoden
        private void Analyseer()
        {
            // A null instance leaves all four connections null instead of throwing.
            if (Instantie == null)
            {
                return;
            }
            foreach (DhItemOpbouw item in Instantie.GeefOpbouwItems())
            {
                // Only the first relation of each item is looked up; items without relations are
                // skipped.
                if (item.Relatie != null && item.Relatie.Count > 0)
                {
                    // The lookup result is cast with as, so a related object that is not a
                    // DhInstantie is ignored rather than failing.
                    DhInstantie instantie = Instantie.Model[item.Relatie[0]] as DhInstantie;
                    if (instantie != null)
                    {
                        // The object id is compared in string form against one fixed id per side;
                        // an item matching none is ignored, and if several items match the same
                        // id, the last one in build-up order wins.
                        switch (item.ObjectId.ToString())
                        {
                            case "a9df009d-8d36-4115-bf13-7253838b88a0":
                                mAansluitingLinks = instantie;
                                break;
                            case "153bf00a-2718-4de6-a87e-baa0828b1cd6":
                                mAansluitingRechts = instantie;
                                break;
                            case "e6b85e6a-673a-48c3-942a-381d34be6d6c":
                                mAansluitingOnder = instantie;
                                break;
                            case "603923fd-f847-4443-8af9-3598cc1ad7ef":
                                mAansluitingBoven = instantie;
                                break;
                        }
                    }
                }
            }
        }

        #region virtual methoden
        public virtual DhGeGeometrie MaakGeometrie(DhGeGeometrie doelGeometrie)
        {
            // The style is built from colLoodSlab and the definition is registered under
            // LoodSlabNaam, so a subclass that changes either field before this call changes the
            // definition.
            DhGeTekenStijl loodslab_tekenstijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, colLoodSlab, false);
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(LoodSlabNaam, doelGeometrie, loodslab_tekenstijl);
            return doelGeometrie;
        }

        /// <summary>
        /// Rise of the roof over half the depth. For example, at 35 degrees and a depth of 500 this
        /// is about 175.
        /// </summary>
        public virtual double PlaatsingsHoogteCorrectie()
        {
            // Tangent of the slope times half of Diepte; with Diepte 0 the correction is 0.
            return (Math.Tan(HellingHoek) * (Diepte / 2.0));
        }
        #endregion virtual methoden
        #endregion methoden

        #region member variabelen
        /// <summary>
        /// Set only by Analyseer; left and right stay private, while top and bottom are open to
        /// subclasses.
        /// </summary>
        private  DhInstantie mAansluitingLinks;
        private  DhInstantie mAansluitingRechts;
        protected DhInstantie mAansluitingBoven;
        protected DhInstantie mAansluitingOnder;
        private readonly DhInstantie mInstantie;
        /// <summary>
        /// Grey fill colour for the flashing definition, read by MaakGeometrie.
        /// </summary>
        protected Color colLoodSlab = Color.FromArgb(150, 150, 150);
        /// <summary>
        /// Shared by the base definition and the subclass placement, so both refer to the same
        /// definition by this name.
        /// </summary>
        protected string LoodSlabNaam = "LoodslabSchoorsteen";
        /// <summary>
        /// Width of the flashing margin around the chimney, in the same units as Breedte and
        /// Diepte; the subclass offsets the outer outline by it and derives the margin rise from
        /// it.
        /// </summary>
        protected double LoodSlabMaat = 120;
        #endregion member variabelen
    }

    /// <summary>
    /// Frame lying in a sloped roof plane. Y runs up the slope and Z rises by tan(slope) per unit
    /// of Y.
    /// </summary>
    public class DhSchoorsteenFrameInDakVlak : DhSchoorsteenFrame
    {
        /// <summary>
        /// Analyseer has already run in the base constructor; here instantie is dereferenced
        /// directly, so it must not be null.
        /// </summary>
        public DhSchoorsteenFrameInDakVlak(DhInstantie instantie) : base(instantie)
        {
            // Only one side is taken; the left side wins when both are marked.
            if (instantie.GeefDeelObjectIds().Contains(ODKM.AansluitingLinks_mandelig_))
            {
                aansluitingLinks = true;
            }
            else if (instantie.GeefDeelObjectIds().Contains(ODKM.AansluitingRechts_mandelig_))
            {
                aansluitingRechts = true;
            }
        }

        #region virtual methoden
        public override DhGeGeometrie MaakGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Must come first: it creates the definition named LoodSlabNaam that the placement
            // built below refers to.
            base.MaakGeometrie(doelGeometrie);
            // The rise across the full depth and across one flashing margin, used to keep the
            // outline in the sloped plane.
            double schuinLuDiepte = Math.Tan(HellingHoek) * Diepte;
            double schuinLoodMaat = Math.Tan(HellingHoek) * LoodSlabMaat;
            // Chimney outline, counterclockwise from the origin corner; the two far corners sit at
            // the full rise.
            DhGePunten punten = new DhGePunten
            {
                new DhGePunt(0,      0,      0),
                new DhGePunt(Breedte, 0,      0),
                new DhGePunt(Breedte, Diepte, schuinLuDiepte),
                new DhGePunt(0,      Diepte, schuinLuDiepte)
            };
            DhGePolygoon omtrek = new DhGePolygoon(punten);
            omtrek.Sluit();
            // In the free-standing case the outline is the hole in the flashing surface.
            DhGePolygonen gaten = new DhGePolygonen();
            gaten.Add(omtrek);
            DhGePolygoon voorkant = null;
            punten = new DhGePunten();
            // A free-standing chimney gets a flashing ring: an outer rectangle 120 wider on every
            // side, with the chimney outline as its hole.
            if (!aansluitingLinks && !aansluitingRechts)
            {
                // Example with Breedte 600, Diepte 500 and margin 120: the outer ring runs from
                // (-120,-120) to (720,620), and each corner's z follows the slope at its y.
                punten.Add(new DhGePunt(-LoodSlabMaat, -LoodSlabMaat, -schuinLoodMaat));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, -LoodSlabMaat, -schuinLoodMaat));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, Diepte + LoodSlabMaat, schuinLuDiepte + schuinLoodMaat));
                punten.Add(new DhGePunt(-LoodSlabMaat,Diepte + LoodSlabMaat, schuinLuDiepte + schuinLoodMaat));
                voorkant = new DhGePolygoon(punten);
                voorkant.Sluit();
            }
            else if (aansluitingRechts)
            {
                // The outline runs along the outer edge at left, top and bottom but turns in along
                // the chimney on the right, giving a C-shaped band open to the right; with Breedte
                // 600 and Diepte 500 the points are (-120,-120), (600,-120), (600,0), (0,0),
                // (0,500), (600,500), (600,620), (-120,620).
                punten.Add(new DhGePunt(-LoodSlabMaat, -LoodSlabMaat, -schuinLoodMaat));
                punten.Add(new DhGePunt(Breedte, -LoodSlabMaat, -schuinLoodMaat));
                punten.Add(new DhGePunt(Breedte, 0, 0));
                punten.Add(new DhGePunt(0, 0, 0));
                punten.Add(new DhGePunt(0, Diepte, schuinLuDiepte));
                punten.Add(new DhGePunt(Breedte, Diepte, schuinLuDiepte));
                punten.Add(new DhGePunt(Breedte, Diepte + LoodSlabMaat, schuinLuDiepte + schuinLoodMaat));
                punten.Add(new DhGePunt(-LoodSlabMaat, Diepte + LoodSlabMaat, schuinLuDiepte + schuinLoodMaat));
                voorkant = new DhGePolygoon(punten);
                voorkant.Sluit();
                // The chimney is already cut out by the outline itself, so the hole list is
                // emptied.
                gaten.Clear();
            }
            else if (aansluitingLinks)
            {
                // Mirror of the right case: the band runs from x 0 out to Breedte plus the margin
                // and leaves the left side open.
                punten.Add(new DhGePunt(0, -LoodSlabMaat, -schuinLoodMaat));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, -LoodSlabMaat, -schuinLoodMaat));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, Diepte + LoodSlabMaat, schuinLuDiepte + schuinLoodMaat));
                punten.Add(new DhGePunt(0, Diepte + LoodSlabMaat, schuinLuDiepte + schuinLoodMaat));
                punten.Add(new DhGePunt(0, Diepte, schuinLuDiepte));
                punten.Add(new DhGePunt(Breedte, Diepte, schuinLuDiepte));
                punten.Add(new DhGePunt(Breedte, 0, 0));
                punten.Add(new DhGePunt(0, 0, 0));
                voorkant = new DhGePolygoon(punten);
                voorkant.Sluit();
                gaten.Clear();
            }
            // voorkant is set in every case, because the constructor never sets both side flags,
            // so exactly one of the three branches runs.
            DhGe2DVlakvormigePlaatsing loodslabPlaatsing = new DhGe2DVlakvormigePlaatsing(LoodSlabNaam, new DhGeOppervlak(voorkant, gaten), new DhGeSchaalSet(true))
            {
                HoogteInfo = new DhGeHoogteInfo(1.0, 0.0),
                WeergaveStatus = WeergaveStatusType.Verplicht
            };
            DhGe2DVlakvormigePlaatsing sectieVlak = loodslabPlaatsing;
            // The flashing surface is added before the hole definitions are created and the hole
            // is placed.
            doelGeometrie.Model3D.Add(sectieVlak);
            // The hole display definitions have to exist before the hole placement that uses them
            // is added.
            DhGeNabewerking.MaakGatDefinitieWeergaves(doelGeometrie);
            // The hole always uses the bare chimney outline, even in the connected cases where the
            // surface itself has no hole list.
            DhGeOppervlak gatAfmeting = new DhGeOppervlak(omtrek);
            DhGe2DVlakvormigePlaatsing gatPlaatsing = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, gatAfmeting, new DhGeSchaalSet(true));
            // Drops the hole by the full rise so it covers the sloped opening.
            gatPlaatsing.HoogteInfo = new DhGeHoogteInfo(0, -schuinLuDiepte);
            doelGeometrie.Model3D.Add(gatPlaatsing);
            return doelGeometrie;
        }

        #endregion virtual methoden

        #region help methoden
        /// <summary>
        /// Does nothing when a definition of this name already exists, so a component is only ever
        /// defined once per model.
        /// </summary>
        private void MaakBasisDefinitieVlakVormigePlaatsing(string componentNaam, DhGeGeometrie DoelDatabase, Color col)
        {
            // The lookup by name is expected to return null when absent; an existing entry makes
            // the method a no-op, so its colour is never updated.
            if (DoelDatabase.ModelDefinities[componentNaam] != null)
            {
                return;
            }

            DhGe2DVlakvormigeDefinitie basiscomponent = new DhGe2DVlakvormigeDefinitie(componentNaam);

            // The reference point is added to the definition before the offset placement.
            DhGeReferentiePunt referentiePunt = new DhGeReferentiePunt();

            basiscomponent.Add(referentiePunt);


            DhGeTekenStijl tekenStijlTop = new DhGeTekenStijl();

            DhGeLijnStijl tekenLijnStijl = new DhGeLijnStijl();
            DhGeSchaalLijnStijl schaalLijnStijl = new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true))
            {
                Dikte = 0.25
            };
            tekenLijnStijl.Add(schaalLijnStijl);

            tekenStijlTop.LijnStijl = tekenLijnStijl;

            DhGeVlakStijl vlakStijlTop = new DhGeVlakStijl();

            DhGeSchaalVlakStijl schaalVlakTop = new DhGeVlakMassief(col, new DhGeSchaalSet(true));
            vlakStijlTop.Add(schaalVlakTop);

            tekenStijlTop.VlakStijl = vlakStijlTop;

            Guid topTekenStijlId = Guid.NewGuid();
            // The new id ties this style to the offset placement below, which names it by id, so
            // the style is registered in AfbeeldDefinities before that placement is added.
            tekenStijlTop.ObjectId = topTekenStijlId;
            // Toevoegen van de tekenstijl aan de verzameling tekenstijlen van gevelmodel
            DoelDatabase.AfbeeldDefinities.Add(tekenStijlTop);

            DhGe2DOffsetPlaatsing topVlakPlaatsing = new DhGe2DOffsetPlaatsing("", 0, 500, topTekenStijlId)
            {
                SchaalSet = new DhGeSchaalSet(true)
            };
            basiscomponent.Add(topVlakPlaatsing);

            // Toevoegen van de definitie aan de verzameling definities van gevelmodel
            DoelDatabase.ModelDefinities.Add(basiscomponent);
        }

        /// <summary>
        /// Forwards name, target and colour unchanged to MaakBasisDefinitieVlakVormigePlaatsing.
        /// </summary>
        private void MaakBasisDefinitieVlakVormigVlak(string componentNaam, DhGeGeometrie DoelDatabase, Color Kleur)
        {
            MaakBasisDefinitieVlakVormigePlaatsing(componentNaam, DoelDatabase, Kleur);
        }
        #endregion help methoden

        #region member variabelen
        /// <summary>
        /// Set by the constructor from the sub-object ids; at most one of the two is true.
        /// </summary>
        private bool aansluitingLinks;
        private bool aansluitingRechts;
        #endregion member variabelen
    }
}
