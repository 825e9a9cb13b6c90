/*
 * Fills target geometries with definitions and placements, and derives sizes from models and
 * settings. VulPakketOpbouw makes a DhDakVlak or DhBuitenGevelDeel for a component and can store
 * that part's layer build-up on the component. The base-definition methods add a named
 * surface-shaped definition with its own draw style, once per name. The copy methods first merge a
 * source geometry's definitions into the target. They then add copies of a given 2D placement, or
 * new line-shaped placements along a polyline, for the source parts that qualify. The remaining
 * methods add a formula-driven parameter point, read thicknesses from bounding boxes and compute a
 * height.
 */
using DhDaken;
using DhGeometrie;
using Stramien.Ruimte;
using TelroRix;
using DhObject;
using LantaLio;
using System;
using System.Linq;
using System.Windows;
using DhGeometrieBewerkingen;
using System.Drawing;
using GalreLin;
using LorsaLin;
using FenteNia;
using Stramien.Gevel;
using DhDakVlak = Stramien.Gevel.DhDakVlak;

namespace Stramien.Dakkapel
{
    public partial class DhDakkapel
    {
        /// <summary>
        /// Returns a DhDakVlak when the component is a DhDakkapelDakvlakId, otherwise a
        /// DhBuitenGevelDeel, both on the component's instance. dezeOpbouw is only written when the
        /// instance's part object ids contain BDPAT.LagenStapelen; otherwise it is left as it was.
        /// </summary>
        private DhConstructieDeel VulPakketOpbouw(DhDakkapelOnderdeel DakkapelOnderdeel, DhGeOppervlak Oppervlak)
        {
            DhInstantie dezeInstantie = DakkapelOnderdeel.Instantie;
            DhConstructieDeel nieuwDeel = null;
            if (DakkapelOnderdeel is DhDakkapelDakvlakId)
            {
                nieuwDeel = new DhDakVlak(dezeInstantie);
            }
            else
            {
                nieuwDeel = new DhBuitenGevelDeel(dezeInstantie);
            }
            if (dezeInstantie.GeefDeelObjectIds().Contains(BDPAT.LagenStapelen))
            {
                // The shell is analysed against Oppervlak before ZoekPakketOpbouw is called on the
                // same part.
                nieuwDeel.AnalyseerSchil(Oppervlak, DakkapelOnderdeel.ObjectVerwijzing, true, nieuwDeel.Instantie);
                DakkapelOnderdeel.dezeOpbouw = nieuwDeel.ZoekPakketOpbouw();
            }
            return nieuwDeel;
        }

        // Maakt de basis definitie aan voor een vlakvormige component in het doel germetrie
        private void MaakBasisDefinitieVlakVormigePlaatsing(string componentNaam, DhGeGeometrie DoelDatabase, Color col)
        {
            // Delegates with a black line colour.
            MaakBasisDefinitieVlakVormigePlaatsing(componentNaam, DoelDatabase, col, Color.Black);
        }

        // Maakt de basis definitie aan voor een vlakvormige component in het doel germetrie
        private void MaakBasisDefinitieVlakVormigePlaatsing(string componentNaam, DhGeGeometrie DoelDatabase, Color col, Color lijnKleur)
        {
            // If a definition with this name already exists, nothing is added, so a later call
            // with other colours has no effect on it.
            if (DoelDatabase.ModelDefinities[componentNaam] != null)
            {
                return;
            }
            DhGe2DVlakvormigeDefinitie nieuweDefinitie = new DhGe2DVlakvormigeDefinitie(componentNaam);
            nieuweDefinitie.Add(new DhGeReferentiePunt());
            DhGeTekenStijl dezeStijl = new DhGeTekenStijl();
            DhGeLijnStijl doelLijnStijl = new DhGeLijnStijl();
            // The style gets one scaled line style of width 0.25 in lijnKleur and one solid fill
            // in col.
            doelLijnStijl.Add(new DhGeSchaalLijnStijl(lijnKleur, new DhGeSchaalSet(true)) { Dikte = 0.25 });
            dezeStijl.LijnStijl = doelLijnStijl;
            DhGeVlakStijl doelVlakStijl = new DhGeVlakStijl();
            doelVlakStijl.Add(new DhGeVlakMassief(col,
                new DhGeSchaalSet(true)));
            dezeStijl.VlakStijl = doelVlakStijl;
            // A fresh Guid identifies the style so the placement below can refer to it; each call
            // that passes the name check adds a separate style to AfbeeldDefinities.
            Guid tekenStijlCode = Guid.NewGuid();
            dezeStijl.ObjectId = tekenStijlCode;
            DoelDatabase.AfbeeldDefinities.Add(dezeStijl);
            DhGe2DOffsetPlaatsing nieuwePlaatsing = new DhGe2DOffsetPlaatsing("", 0.0, 500.0, tekenStijlCode);
            nieuwePlaatsing.SchaalSet = new DhGeSchaalSet(true);
            nieuweDefinitie.Add(nieuwePlaatsing);
            // The definition is registered last, after its style is already in AfbeeldDefinities.
            DoelDatabase.ModelDefinities.Add(nieuweDefinitie);
        }

        // Maakt de basis definitie aan voor een vlakvormig vlak
        private void MaakBasisDefinitieVlakVormigVlak(string componentNaam, DhGeGeometrie DoelDatabase, Color Kleur)
        {
            // Both MaakBasisDefinitieVlakVormigVlak overloads forward to
            // MaakBasisDefinitieVlakVormigePlaatsing, so they produce the same definitions as
            // those overloads.
            MaakBasisDefinitieVlakVormigePlaatsing(componentNaam, DoelDatabase, Kleur, Color.Black);
        }

        // Maakt de basis definitie aan voor een vlakvormig vlak
        private void MaakBasisDefinitieVlakVormigVlak(string componentNaam, DhGeGeometrie DoelDatabase, Color Kleur, Color lijnKleur)
        {
            MaakBasisDefinitieVlakVormigePlaatsing(componentNaam, DoelDatabase, Kleur, lijnKleur);
        }

        /// <summary>
        /// Refills the target definition stored under vorm.Code with the model placements from the
        /// source's ModelHoek section and adds one copy of vorm to the target's Model3D. If that
        /// section is null, only the merge happens.
        /// </summary>
        private void Kopieer3DModelAlsVlakvormigePlaatsing(DhGeGeometrie doelGeometerie, DhGeGeometrie bronGeometerie, DhGe2DVlakvormigePlaatsing vorm, DhGeRichting Richting)
        {
            // The merge runs before any early return, so the source definitions reach the target
            // even when the section is missing.
            doelGeometerie.MergeDefinities(bronGeometerie);
            string Info = "";

            DhGeElementen Elementen = DhGePlaatsOfVervangGeometrie.GeefBoundingBoxElementenModel3D(bronGeometerie, out Info);

            DhGeElementen Objecten = bronGeometerie.Snedes[DhGeometrie.SnedeType.ModelHoek];

            if (Objecten == null)
            {
                return;
            }
            DhGe2DVlakvormigeDefinitie nieuweDefinitie = null;

            nieuweDefinitie = doelGeometerie.ModelDefinities[vorm.Code] as DhGe2DVlakvormigeDefinitie;
            if (nieuweDefinitie != null)
            {
                // Clearing first means a repeated call replaces the definition's content instead
                // of appending to it.
                nieuweDefinitie.Clear();
            }

            var lijstje = Elementen.Where(x => x is DhGe3DVormvastePlaatsing).ToList();
            bool geplaatst = false;
            foreach (var plaatsing in Objecten)
            {
                string nieuweCode = "";
                DhGeModelPlaatsing geplacht = plaatsing as DhGeModelPlaatsing;
                if (geplacht != null)
                {
                    nieuweCode = geplacht.Code;
                    if (!nieuweCode.StartsWith("0ON"))
                    {
                        if (geplacht.HoogteInfo != null)
                        {
                            // A negative ReferentieHoogte excludes the placement; a placement
                            // without HoogteInfo is still taken.
                            if (geplacht.HoogteInfo.ReferentieHoogte < 0)
                            {
                                continue;
                            }
                        }
                        var index = nieuweCode.IndexOf('|');
                        if (index > 0)
                        {
                            string BasicAfbnPLC = "8";

                            string afgesneden = nieuweCode.Substring(0, index - 1);
                            string projectieBinnenBuitenCode = BasicAfbnPLC;
                            nieuweCode = afgesneden + projectieBinnenBuitenCode + nieuweCode.Substring(index);
                        }
                        // Without a surface-shaped definition under vorm.Code, placements are
                        // walked but nothing is added to either the definition or Model3D.
                        if (nieuweDefinitie != null)
                        {
                            nieuweDefinitie.Add(geplacht);
                            // geplaatst limits the result to one copy of vorm in Model3D however
                            // many placements match; with no match, none is added.
                            if (!geplaatst)
                            {
                                // The copy ends up with vorm.Code, the same key the definition was
                                // looked up under, so the placement refers to the definition just
                                // filled.
                                DhGe2DVlakvormigePlaatsing doelPlaatsing = vorm.Copy() as DhGe2DVlakvormigePlaatsing;
                                doelPlaatsing.Code = nieuweDefinitie.Code;
                                doelPlaatsing.Code = vorm.Code;
                                doelGeometerie.Model3D.Add(doelPlaatsing);
                                geplaatst = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same steps as the DhGeRichting overload: refill the definition under
        /// vorm.Code from the ModelHoek section and add a single copy of vorm.
        /// </summary>
        private void Kopieer3DModelAlsVlakvormigePlaatsing3(DhGeGeometrie doelGeometerie, DhGeGeometrie bronGeometerie, DhGe2DVlakvormigePlaatsing vorm, DhGeSegment SweepLijn)
        {
            doelGeometerie.MergeDefinities(bronGeometerie);
            string Info = "";

            DhGeElementen Elementen = DhGePlaatsOfVervangGeometrie.GeefBoundingBoxElementenModel3D(bronGeometerie, out Info);

            DhGeElementen Objecten = bronGeometerie.Snedes[DhGeometrie.SnedeType.ModelHoek];

            if (Objecten == null)
            {
                return;
            }

            DhGe2DVlakvormigeDefinitie nieuweDefinitie = null;

            nieuweDefinitie = doelGeometerie.ModelDefinities[vorm.Code] as DhGe2DVlakvormigeDefinitie;
            if (nieuweDefinitie != null)
            {
                nieuweDefinitie.Clear();
            }

            var lijstje = Elementen.Where(x => x is DhGe3DVormvastePlaatsing).ToList();
            bool geplaatst = false;

            foreach (var plaatsing in Objecten)
            {
                string nieuweCode = "";
                DhGeModelPlaatsing geplacht = plaatsing as DhGeModelPlaatsing;
                
                if (geplacht != null)
                {
                    nieuweCode = geplacht.Code;
                    if (!nieuweCode.StartsWith("0ON"))
                    {
                        if (geplacht.HoogteInfo != null)
                        {
                            if (geplacht.HoogteInfo.ReferentieHoogte < 0)
                            {
                                continue;
                            }
                        }
                        var index = nieuweCode.IndexOf('|');
                        if (index > 0)
                        {
                            string BasicAfbnPLC = "8";

                            string afgesneden = nieuweCode.Substring(0, index - 1);
                            string projectieBinnenBuitenCode = BasicAfbnPLC;
                            nieuweCode = afgesneden + projectieBinnenBuitenCode + nieuweCode.Substring(index);
                        }
                        if (nieuweDefinitie != null)
                        {
                            nieuweDefinitie.Add(geplacht);
                            // As in the other overload, at most one copy of vorm is added to
                            // Model3D.
                            if (!geplaatst)
                            {
                                DhGe2DVlakvormigePlaatsing doelPlaatsing = vorm.Copy() as DhGe2DVlakvormigePlaatsing;
                                doelPlaatsing.Code = nieuweDefinitie.Code;
                                doelPlaatsing.Code = vorm.Code;
                                doelGeometerie.Model3D.Add(doelPlaatsing);
                                geplaatst = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works from the bounding-box elements instead of the ModelHoek section. It adds one
        /// shifted copy of vorm for each DhGe3DVormvastePlaatsing whose recoded name matches a
        /// surface-shaped definition in the target.
        /// </summary>
        private void Kopieer3DModelAlsVlakvormigePlaatsing(DhGeGeometrie doelGeometerie, DhGeGeometrie bronGeometerie, DhGe2DVlakvormigePlaatsing vorm, bool verplaatsPositieveX)
        {
            doelGeometerie.MergeDefinities(bronGeometerie);
            string Info = "";

            DhGeElementen Elementen = DhGePlaatsOfVervangGeometrie.GeefBoundingBoxElementenModel3D(bronGeometerie, out Info);

            var lijstje = Elementen.Where(x => x is DhGe3DVormvastePlaatsing).ToList();


            // lijstje holds only DhGe3DVormvastePlaatsing items, so the cast in the foreach cannot
            // fail.
            foreach (DhGe3DVormvastePlaatsing plaatsing in lijstje)
            {
                string nieuweCode = plaatsing.Code;

                if (!nieuweCode.StartsWith("0ON"))
                {
                    string doelCode = nieuweCode;
                    // The character just before the first '|' is replaced by "8", so "AB1|X"
                    // becomes "AB8|X". With no '|', or one at position 0, the code is used
                    // unchanged.
                    var index = doelCode.IndexOf('|');
                    if (index > 0)
                    {
                        string BasicAfbnPLC = "8";

                        var tail = doelCode.Substring(index);
                        var rest = doelCode.Substring(0, index - 1);
                        doelCode = rest + "8" + tail;
                    }

                    // Only parts whose recoded name already has a surface-shaped definition in the
                    // target, for example one brought in by the merge, get a placement; others are
                    // skipped.
                    DhGe2DVlakvormigeDefinitie doelDef = doelGeometerie.ModelDefinities[doelCode] as DhGe2DVlakvormigeDefinitie;
                    if (doelDef != null)
                    {
                        DhGe2DVlakvormigePlaatsing doelPlaatsing = vorm.Copy() as DhGe2DVlakvormigePlaatsing;
                        doelPlaatsing.Code = doelDef.Code;
                        // The copy is moved along x by the source point's y: a point with y = 300
                        // moves it to x = 300, or to x = -300 when verplaatsPositieveX is false.
                        if (verplaatsPositieveX)
                        {
                            doelPlaatsing.Transformeer(new DhGeTransformatie(new DhGePunt(plaatsing.Punt.y, 0)));
                        }
                        else
                        {
                            doelPlaatsing.Transformeer(new DhGeTransformatie(new DhGePunt(-plaatsing.Punt.y, 0)));
                        }
                        doelGeometerie.Model3D.Add(doelPlaatsing);
                    }
                }
            }
        }

        /// <summary>
        /// Adds line-shaped placements to doelSnede rather than to Model3D. It adds one for each
        /// DhGe3DVormvastePlaatsing whose recoded name has a line-shaped definition in the target,
        /// all following the polyline built from punten.
        /// </summary>
        private void Kopieer3DModelAlsLijnvormigePlaatsing(DhGeGeometrie doelGeometerie, DhGeGeometrie bronGeometerie, DhGePunten punten, 
            DhGe2DModel doelSnede, bool verplaatsPositieveX)
        {
            doelGeometerie.MergeDefinities(bronGeometerie);
            string Info = "";

            DhGeElementen Elementen = DhGePlaatsOfVervangGeometrie.GeefBoundingBoxElementenModel3D(bronGeometerie, out Info);

            DhGePunten sweepPunten = new DhGePunten(punten);
            // punten are converted to doelSnede's local coordinates before the polyline is made,
            // and the polyline is built once before the loop for all placements.
            DhGePolylijn polylijn = new DhGePolylijn(doelSnede.TransformeerNaarLokaal(sweepPunten));
            var tl = new DhGeTransformatie();
            tl.Schakel3DUit();
            // A default DhGeTransformatie with Schakel3DUit is applied to the polyline before any
            // placement uses it.
            polylijn.Transformeer(tl);
            var lijstje = Elementen.Where(x => x is DhGe3DVormvastePlaatsing).ToList();
            foreach (DhGe3DVormvastePlaatsing plaatsing in lijstje)
            {
                string nieuweCode = plaatsing.Code;
                if (!nieuweCode.StartsWith("0ON"))
                {
                    string doelCode = "";
                    int index = nieuweCode.IndexOf('|');
                    if (index > 0)
                    {
                        // The replacement character comes from DhGeCadCode rather than the fixed
                        // "8" used by the surface-shaped variant.
                        string hulp = DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.Geen);
                        var tail = nieuweCode.Substring(index);
                        // The character before '|' is replaced by the projection code for
                        // SchillenEnum.Geen. Without a '|' past position 0, doelCode stays empty
                        // and the part is skipped.
                        var rest = nieuweCode.Substring(0, index - 1);
                        doelCode = rest + hulp + tail;
                    }
                    if (!string.IsNullOrEmpty(doelCode))
                    {
                        // Only a line-shaped definition under the recoded name leads to a
                        // placement; a surface-shaped one with that name does not.
                        if (doelGeometerie.ModelDefinities[doelCode] as DhGe2DLijnvormigeDefinitie != null)
                        {
                            DhGe2DLijnvormigePlaatsing doelPlaatsing =
                                new DhGe2DLijnvormigePlaatsing(doelCode, polylijn, new DhGeSchaalSet(true));
                            if (verplaatsPositieveX)
                            {
                                // Same x shift as the surface-shaped variant: the source point's
                                // y, negated when verplaatsPositieveX is false.
                                doelPlaatsing.Transformeer(new DhGeTransformatie(new DhGePunt(plaatsing.Punt.y, 0)));
                            }
                            else
                            {
                                doelPlaatsing.Transformeer(new DhGeTransformatie(new DhGePunt(-plaatsing.Punt.y, 0)));
                            }

                            doelSnede.Add(doelPlaatsing);
                        }
                    }
                }
            }
        }

        private void MaakParameterPuntHorDrsnvlak(DhGePunt punt, DhGeGeometrie NieuweGeometrie, double maat)
        {
            // The point's Y follows the formula "<DiepteParameterString>-<maat>", with maat
            // formatted by m_NumberFI; maat 50 gives "<name>-50".
            DhGeParameterRekPunt Pnt = new DhGeParameterRekPunt(new DhGePunt(punt));
            Pnt.YFormule = String.Format("{0}-{1}", DiepteParameterString, maat.ToString(m_NumberFI));

            NieuweGeometrie.Snedes[SnedeType.NulPunt].Add(Pnt);

            // The parameter named in the formula is added with punt.y as its value, so the formula
            // has a parameter to refer to.
            NieuweGeometrie.Parameters.Add(new DhGeParameter(DiepteParameterString, eItemWaardeType.DhDouble, punt.y));
        }

        /// <summary>
        /// Returns the bounding-box height of the displayed model from Model3D, or 0 when
        /// GeefAfbeeldModel returns null.
        /// </summary>
        private double BepaalSchilDikte(DhGeGeometrie Geo)
        {
            double dikte = 0;

            var lijst = Geo.Model3D.GeefAfbeeldModel();
            if (lijst != null)
            {
                dikte = lijst.BoundingBox.Hoogte;
            }
            return dikte;
        }

        /// <summary>
        /// Same as BepaalSchilDikte but returns the bounding-box depth, also 0 when there is no
        /// displayed model.
        /// </summary>
        private double BepaalPlaatDikte(DhGeGeometrie Geo)
        {
            double dikte = 0;

            var lijst = Geo.Model3D.GeefAfbeeldModel();
            if (lijst != null)
            {
                dikte = lijst.BoundingBox.Diepte;
            }
            return dikte;
        }

        private double GeefHoogteDakkapelBijDiepte()
        {
            // Only a Puntdak with a Hoogte below 100 gets a derived height; every other case
            // returns DakkapelAlgemeen.Hoogte unchanged.
            if (mKapelType == TypeDakkapel.Puntdak && DakkapelAlgemeen.Hoogte < 100.0)
            {
                // Line through the origin along the slope, direction (-cos, 0, sin) of mDakHoek
                // scaled by 1000; at 45 degrees this is about (-707, 0, 707).
                DhGeRichting dakVlak = new DhGeRichting(-Math.Cos(DhGeRichting.GradNaarRad(mDakHoek)) * 1000, 0, Math.Sin(DhGeRichting.GradNaarRad(mDakHoek)) * 1000);
                DhGeLijnSegment dakSegment = new DhGeLijnSegment(new DhGePunt(), dakVlak);
                // Vertical line at x = Diepte - OverstekVoor; Diepte 2000 and OverstekVoor 300
                // give x = 1700.
                DhGePunt snijdendePunt = new DhGePunt(DakkapelAlgemeen.Diepte - DakkapelAlgemeen.OverstekVoor, 0, 0);
                DhGeLijnSegment snijdendSegment = new DhGeLijnSegment(snijdendePunt, DhGeRichting.ZAs());
                var snijPunt = dakSegment.SnijOneindig(snijdendSegment);
                var snijdendePunten = new DhGePunten(snijPunt);
                // Worked through: at 45 degrees and x = 1700 the intersection lies at z = -1700,
                // so the height starts at 1700. DikteDakvlak and BoeiboordRuimteOnderDakPakket are
                // then subtracted and mBoeiboordHoogteBinnenGekomen is added.
                var hoogte = -snijdendePunten[0].z - DikteDakvlak - DakkapelDakFrame.BoeiboordRuimteOnderDakPakket + mBoeiboordHoogteBinnenGekomen;
                return  hoogte;
            }
            return DakkapelAlgemeen.Hoogte;
        }
    }
}
