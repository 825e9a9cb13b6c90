using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PasvormTypeEnum = TelroRix.DhKozijnPasvormTypeEnum;

namespace TelroRix
{
    /// <summary>
    /// Extenties die gebruikt worden bij het verwerken van kozijninstanties.
    /// </summary>
    public static class DhKozijnExtensions
    {
        #region double extensions
        /// <summary>
        /// Retourneert een afgerond getal
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static string Afronden(this double d)
        {
            return Afronden(d, 0);
        }
        /// <summary>
        /// Retourneert een afgerond getal
        /// </summary>
        /// <param name="d"></param>
        /// <param name="decimalen"></param>
        /// <returns></returns>
        public static string Afronden(this double d, int decimalen)
        {
            return Math.Round(d, decimalen).ToString();
        }
        /// <summary>
        /// Rond een getal af naar boven op twee decimalen
        /// </summary>
        /// <param name="getal">Het af te runden getal</param>
        /// <returns>Het naar boven afgeronde getal</returns>
        public static double AfrondenNaarBoven(this double getal)
        {
            return Math.Ceiling(100 * getal) / 100;
        }
        public static bool EqualsMetTolerantie(this double d, double waarde, double tolerantie = 1e-6)
        {
            if (d == waarde)
            {
                return true;
            }
            if (Math.Abs((d - waarde)) <= tolerantie)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region DhBereik extensions
        /// <summary>
        /// Corrigeer bereiken met onbedoelde inclusie
        /// </summary>
        public static void CorrigeerMinMax(this DhBereik bereik)
        {
            // Changes the intervals in place; entries that are not a DhBereikInterval are left
            // untouched.
            for (int i = 0; i < bereik.Count; i++)
            {
                // corrigeer onjuiste bereiken
                if (bereik[i] is DhBereikInterval)
                {
                    // The bounds are compared for exact equality. A bound such as 45.0000001 is
                    // not corrected.
                    if ((Double)((DhBereikInterval)bereik[i]).Minimum == -45)
                    {
                        ((DhBereikInterval)bereik[i]).InclusiefMinimum = false;
                    }

                    // When the maximum is exactly 45 it is made exclusive, so the value 45 falls
                    // only in a neighbouring interval that starts at 45, if one exists.
                    if ((Double)((DhBereikInterval)bereik[i]).Maximum == 45)
                    {
                        ((DhBereikInterval)bereik[i]).InclusiefMaximum = false;
                    }

                    // The same correction as for -45 and 45, applied to the interval starting at
                    // 135.
                    if ((Double)((DhBereikInterval)bereik[i]).Minimum == 135)
                    {
                        ((DhBereikInterval)bereik[i]).InclusiefMinimum = false;
                    }

                    // Together with the 135 case, an interval [135, 225] becomes (135, 225): both
                    // ends are left out.
                    if ((Double)((DhBereikInterval)bereik[i]).Maximum == 225)
                    {
                        ((DhBereikInterval)bereik[i]).InclusiefMaximum = false;
                    }
                }
            }
        }

        /// <summary>
        /// Bepaal of het bereik geldig is
        /// </summary>
        /// <returns></returns>
        public static bool IsGeldig(this DhBereik bereik)
        {
            // ongeldig als het bereik null is
            if (bereik == null) return (false);

            // bereik is leeg
            var minimum = bereik.GeefMinimum();
            var maximum = bereik.GeefMaximum();
            // An empty bereik has neither a minimum nor a maximum.
            if (minimum == null && maximum == null) return (false);

            // bereik is onbeperkt (*)
            var min = Double.MinValue;
            var max = Double.MaxValue;
            if (minimum != null)
            {
                // If the parse fails, TryParse sets min to 0 rather than leaving Double.MinValue.
                // A non-numeric minimum therefore counts as 0.
                Double.TryParse(minimum.ToString(), out min);
            }
            if (maximum != null)
            {
                // A failed parse sets max to 0, the same as for min.
                Double.TryParse(maximum.ToString(), out max);
            }
            // A range of a single point, such as min = max = 5, counts as invalid. Two unparsable
            // bounds, which both become 0, are also invalid.
            if (min == max) return (false);
            return (true);
        }

        public static DhBereik Knijp(this DhBereik bereik, Double? min, Double? max = null)
        {
            // Works on a copy, so the caller's bereik is left unchanged; only the returned bereik
            // carries the clamped intervals and filtered lists.
            var result = bereik.Copy() as DhBereik;
            for (int i = 0; i < result.Count; i++)
            {
                if (result[i] is DhBereikInterval)
                {
                    var interval = result[i] as DhBereikInterval;
                    // The cast to Double assumes interval bounds are boxed doubles; any other
                    // boxed type throws an InvalidCastException. A clamped bound becomes
                    // inclusive, so min itself counts as a valid value. For example, [-90, 90]
                    // clamped with min 0 and max 45 becomes [0, 45] with both ends included.
                    if (min.HasValue && (Double)interval.Minimum < min.Value)
                    {
                        interval.Minimum = min.Value;
                        interval.InclusiefMinimum = true;
                    }

                    if (max.HasValue && (Double)interval.Maximum > max.Value)
                    {
                        interval.Maximum = max.Value;
                        interval.InclusiefMaximum = true;
                    }
                }
                if (result[i] is DhBereikLijst)
                {
                    if (min.HasValue || max.HasValue)
                    {
                        var lijst = result[i] as DhBereikLijst;
                        // Loop omgekeerd zodat het verwijderen geen probleem oplevert.
                        for (int k = lijst.Waarden.Count - 1; k >= 0; k--)
                        {
                            if ((min.HasValue && (Double)lijst.Waarden[k] < min.Value)
                                || (max.HasValue && (Double)lijst.Waarden[k] > max.Value))
                            {
                                lijst.Waarden.RemoveAt(k);
                            }
                        }
                    }
                }
            }
            // Als we max hebben, dan kunnen bepaalde intervallen er helemaal uitvallen.
            for (int i = result.Count - 1; i >= 0; i--)
            {
                if (result[i] is DhBereikInterval)
                {
                    var imin = (Double)((DhBereikInterval)result[i]).GeefMinimum();
                    // imax is compared with min, so an interval lying wholly below min is dropped.
                    var imax = (Double)((DhBereikInterval)result[i]).GeefMaximum();
                    // imin is compared with a nullable max and imax with a nullable min. When a
                    // bound has no value its comparison is false, so intervals are only removed
                    // on the side where a bound is given.
                    if (imin > max || imax < min)
                    {
                        result.RemoveAt(i);
                    }
                }
                else if (result[i] is DhBereikLijst)
                {
                    // A list whose values were all filtered out in the first pass is dropped, so
                    // the result never contains empty lists.
                    if (((DhBereikLijst)result[i]).Waarden.Count == 0)
                    {
                        result.RemoveAt(i);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Indien de waarde na afronding op het aantal decimalen (>=0) voldoet aan het bereik, dan wordt true geretourneerd
        /// </summary>
        /// <param name="bereik">Bereik wat de waarde moet voldoen</param>
        /// <param name="waarde">Waarde waaraan het bereik moet voldoen</param>
        /// <param name="waardeType">Type van de waarde</param>
        /// <param name="aantalDecimalen">Het aantal decimalen waarop de waarde moet worden afgerond</param>
        /// <returns></returns>
        public static bool VoldoetWaarde(this DhBereik bereik, object waarde, LorsaLin.eItemWaardeType waardeType, Int32 aantalDecimalen)
        {
            // Decimal values are rounded before the check, so with aantalDecimalen 1 the value
            // 44.96 becomes 45.0 and is tested as 45.0. The waardeType argument is then ignored
            // and Decimaal is always used.
            if (LorsaLin.DhWaarde.CheckType(eItemWaardeType.DhDouble, waarde))
            {
                Double val = Convert.ToDouble(waarde);
                // Math.Round uses banker's rounding by default: 0.25 rounded to 1 decimal gives
                // 0.2, not 0.3.
                val = Math.Round(val, aantalDecimalen);
                return bereik.VoldoetWaarde(val, eItemWaardeType.DhDouble);
            }
            else
            {
                return bereik.VoldoetWaarde(waarde, waardeType);
            }
        }
        #endregion

        #region DhGeGeometrie extensions
        /// <summary>
        /// Zoekt de 2D snede in het 3D model
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static DhGe2DModel ZoekSnede(this DhGeGeometrie result, string snedeNaam)
        {
            // The match ignores case. It returns null when no snede has that name, and the first
            // match when several do. A null SnedeNaam in the list throws.
            return result.Snedes.Where(c => c.SnedeNaam.ToLower() == snedeNaam.ToLower()).FirstOrDefault();
        }

        /// <summary>
        /// Maakt een globale coordinaten polygoon
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public static DhGePolygoon PolygoonGlobaal(this DhGeBoundingBox bounds)
        {
            DhGePunten punten = new DhGePunten();
            punten.Add(bounds.LinksOnderVoor);
            punten.Add(bounds.LinksBovenVoor);
            punten.Add(bounds.LinksBovenAchter);
            punten.Add(bounds.LinksOnderAchter);

            var polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            return polygoon;
        }

        /// <summary>
        /// Maakt een lokale coordinaten polygoon
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public static DhGePolygoon PolygoonLokaal(this DhGeBoundingBox bounds)
        {
            DhGePunten punten = new DhGePunten();
            punten.Add(bounds.LinksOnderVoor);
            punten.Add(bounds.LinksBovenVoor);
            punten.Add(bounds.RechtsBovenVoor);
            punten.Add(bounds.RechtsOnderVoor);

            var polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            return polygoon;
        }

        public static DhGeBoundingBox Verplaats(this DhGeBoundingBox bounds, DhGePunt punt)
        {
            // Only the origin corner is moved; length, height and depth stay the same.
            return new DhGeBoundingBox(bounds.LinksOnderVoor + punt, bounds.Lengte, bounds.Hoogte, bounds.Diepte);

        }

        /// <summary>
        /// Vul ontbrekende snedes aan vanuit de 2D doorsnede.
        /// </summary>
        /// <param name="g"></param>
        public static void SnedenAanvullen(this DhGeGeometrie g)
        {
            // We vullen vanuit de 2D doorsnede
            if (g.Snedes[SnedeType.SnedeNaarLinks] == null) return;
            var doorsnede = g.Snedes[SnedeType.SnedeNaarLinks];
            if (g.Snedes[SnedeType.SnedeNaarVoor] == null)
            {
                var sectie = doorsnede.Copy() as DhGe2DModel;
                // The three rotations are applied in this order. Changing the order gives a
                // different orientation, because rotations do not commute.
                var trans = new DhGeTransformatie();
                trans.RoteerZ(DhGeRichting.GradNaarRad(90));
                trans.RoteerX(DhGeRichting.GradNaarRad(90));
                trans.RoteerZ(DhGeRichting.GradNaarRad(270));
                sectie.Transformeer(trans);
                g.Snedes.Add(sectie);
            }
            if (g.Snedes[SnedeType.SnedeNaarAchter] == null)
            {
                // Uses the same rotation as Sectie2D, followed by a mirror in x, so the result is
                // the mirror image of the derived Sectie2D.
                var doorsnede3D = doorsnede.Copy() as DhGe2DModel;
                var trans = new DhGeTransformatie();
                trans.RoteerZ(DhGeRichting.GradNaarRad(90));
                trans.RoteerX(DhGeRichting.GradNaarRad(90));
                trans.RoteerZ(DhGeRichting.GradNaarRad(270));
                trans.SpiegelX(0);
                doorsnede3D.Transformeer(trans);
                g.Snedes.Add(doorsnede3D);
            }
            if (g.Snedes[SnedeType.SnedeNaarRechts] == null)
            {
                var plattegrond = doorsnede.Copy() as DhGe2DModel;
                var trans = new DhGeTransformatie();
                // The plattegrond is the doorsnede mirrored in y, with no rotation.
                trans.SpiegelY(0);
                plattegrond.Transformeer(trans);
                g.Snedes.Add(plattegrond);
            }
        }

        /// <summary>
        /// Builds the requested snede only when it is missing and its opposite exists. The whole
        /// geometry is copied and mirrored across the axis belonging to the opposite, and the
        /// requested snede is then taken from that mirrored copy.
        /// </summary>
        public static void MaakOntbrekendeSnede(this DhGeGeometrie g, DhGeometrie.SnedeType gewensteSnede)
        {
            var tegenovergesteldeSnede = gewensteSnede.Tegenovergestelde();
            if (g.Snedes[gewensteSnede] == null && g.Snedes[tegenovergesteldeSnede] != null)
            {
                var andereZijde = g.Copy() as DhGeometrie.DhGeGeometrie;
                var trans = new DhGeometrie.DhGeTransformatie();
                // The mirror axis belongs to each pair: Boven/Onder, Wand2D/Generiek use z;
                // Links/Rechts, Doorsnede2D/Plattegrond2D use y; the front/back views and
                // Sectie2D/Doorsnede3D use x.
                switch (tegenovergesteldeSnede)
                {
                    case DhGeometrie.SnedeType.BovenAanzicht: trans.SpiegelZ(0); break;
                    case DhGeometrie.SnedeType.RechterAanzicht: trans.SpiegelY(0); break;
                    case DhGeometrie.SnedeType.LinkerAanzicht: trans.SpiegelY(0); break;
                    case DhGeometrie.SnedeType.OnderAanzicht: trans.SpiegelZ(0); break;
                    case DhGeometrie.SnedeType.AchterAanzicht: trans.SpiegelX(0); break;
                    case DhGeometrie.SnedeType.VoorAanzicht: trans.SpiegelX(0); break;
                    case DhGeometrie.SnedeType.SnedeNaarVoor: trans.SpiegelX(0); break;
                    case DhGeometrie.SnedeType.SnedeNaarLinks: trans.SpiegelY(0); break;
                    case DhGeometrie.SnedeType.SnedeNaarRechts: trans.SpiegelY(0); break;
                    case DhGeometrie.SnedeType.SnedeNaarBoven: trans.SpiegelZ(0); break;
                    case DhGeometrie.SnedeType.SnedeNaarOnder: trans.SpiegelZ(0); break;
                    case DhGeometrie.SnedeType.SnedeNaarAchter: trans.SpiegelX(0); break;
                }
                andereZijde.Transformeer(trans);
                // The copy keeps the snedes it already had. If the requested snede is still
                // missing after mirroring, nothing is added.
                if (andereZijde.Snedes[gewensteSnede] != null)
                    g.Snedes.Add(andereZijde.Snedes[gewensteSnede]);
            }
        }

        /// <summary>
        /// Vul ontbrekende aanzichten en snedes aan vanuit het verwezen (spiegel tov) aanzicht/snede
        /// </summary>
        /// <param name="g"></param>
        public static void MaakOntbrekendeSnede(this DhGeGeometrie g)
        {
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.OnderAanzicht);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.AchterAanzicht);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.RechterAanzicht);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.VoorAanzicht);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.LinkerAanzicht);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.SnedeNaarBoven);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.SnedeNaarAchter);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.SnedeNaarLinks);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.SnedeNaarVoor);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.SnedeNaarRechts);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.SnedeNaarOnder);
            g.MaakOntbrekendeSnede(DhGeometrie.SnedeType.BovenAanzicht);
        }
        #endregion

        #region DhGeModelPlaatsing extensions

        public static DhGeElementen SplitsPlat(this DhGeElementen elems)
        {
            // CopyElementloos keeps the container's own settings without its elements. Placements
            // are flattened recursively, and all other elements are passed on as they are.
            var result = elems.CopyElementloos() as DhGeElementen;
            foreach (var elem in elems)
            {
                if (elem is DhGeModelPlaatsing)
                {
                    result.AddRange(SplitsPlat(elem as DhGeModelPlaatsing));
                }
                else
                {
                    result.Add(elem);
                }
            }
            return result;
        }

        public static void OptimaliseerVoorViewer(this DhGeElementen model)
        {
            // The model is rebuilt in a copy and then replaces the contents of the original at the
            // end, so the caller's reference stays valid.
            var afbeeldmodel = model.CopyElementloos() as DhGe2DModel;
            for (int i = 0; i < model.Count; i++)
            {
                if (model[i] is DhGe2DVormvastePlaatsing)
                {
                    afbeeldmodel.AddRange((model[i] as DhGe2DVormvastePlaatsing).Splits());
                }
                else
                {
                    afbeeldmodel.Add(model[i]);
                }
            }
            // Runs backwards so that RemoveAt does not skip elements. Placements whose code starts
            // with "smark" in any case are removed. A placement with a null Code throws.
            for (int i = afbeeldmodel.Count - 1; i >= 0; i--)
            {
                if ((afbeeldmodel)[i] is DhGeModelPlaatsing
                    && (DhGeModelPlaatsing)(afbeeldmodel)[i] != null
                    && (DhGeModelPlaatsing)(afbeeldmodel)[i] is DhGeModelPlaatsing
                    && ((DhGeModelPlaatsing)(afbeeldmodel)[i]).Code.ToLowerInvariant().StartsWith("smark")
                    )
                {
                    afbeeldmodel.RemoveAt(i);

                }
            }
            model.Clear();
            model.AddRange(afbeeldmodel);

        }

        public static void ExplodedView(this DhGeElementen afbeeldmodel, int schaal, double afstand = 250)
        {
            // One direction vector is reused for every item; only y is overwritten each time.
            DhGeRichting ingetekendeafstand = new DhGeRichting();
            foreach (var item in afbeeldmodel)
            {
                // The layer is the part of the info label before the first ':'. Each layer gets a
                // fixed y offset, so every category is drawn in its own band.
                var infolabel = (item as DhGeMassiefElement)?.GeefInfo("Kozijninfo");
                if (!String.IsNullOrEmpty(infolabel))
                {
                    switch (infolabel.Split(':')[0])
                    {
                        case "Kozijnprofielen":
                            // Once a label sets afstand, that value stays for the next items that
                            // have no label, because afstand is not reset. The default of 250 is
                            // only restored by a label that matches none of the cases.
                            afstand = 0;
                            break;
                        case "Glaszetting":
                            afstand = 200;
                            break;
                        case "Profielen":
                            afstand = 400;
                            break;
                        case "Glas":
                        case "Paneel":
                            afstand = 600;
                            break;
                        case "Glaslatten":
                            afstand = 800;
                            break;
                        case "Glasroede":
                            afstand = 1000;
                            break;
                        case "Rooster":
                            afstand = -200;
                            break;
                        default:
                            afstand = 250;
                            break;
                    }
                }
                ingetekendeafstand.y = afstand;
                var afstandTegrans = new DhGeTransformatie(ingetekendeafstand);
                item.Transformeer(afstandTegrans);
            }
        }

        /// <summary>
        /// Laat een plaatsing splitsen
        /// 2D wordt teruggegeven na het splitsen
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static DhGeElementen SplitsPlat(this DhGeModelPlaatsing p)
        {
            // Runs backwards so that nested results, which are added at the end, are not visited
            // again by this loop. They have already been flattened recursively by that point.
            var splits = p.Splits();
            for (int i = splits.Count - 1; i >= 0; i--)
            {
                var mp = splits[i] as DhGe2DVormvastePlaatsing;
                if (mp != null)
                {
                    (splits[i]).Parent = p.Parent;
                    // Only parts shown with the standard status are split further. Other parts
                    // stay as one placement in the result.
                    if (splits[i].WeergaveStatus == WeergaveStatusType.Verplicht)
                    {
                        var mpSplits = mp.SplitsPlat();
                        splits.RemoveAt(i);
                        splits.AddRange(mpSplits);
                    }
                }
            }
            return splits;
        }

        #endregion

        #region DhGeRichting extensions

        /// <summary>
        /// Bepaal of de meest significante coordinaat in de richting negatief is
        /// </summary>
        /// <param name="richting"></param>
        /// <returns></returns>
        public static bool IsNegatief(this DhGeRichting richting)
        {
            bool result = false;
            // x counts before y when it is beyond the tolerance, so (-1, 5) is negative. z is
            // never examined, so (0, 0, -1) gives false.
            if (Math.Abs(richting.x) > DhGePunt.PuntTolerantie)
            {
                return (richting.x < 0);
            }
            if (Math.Abs(richting.y) > DhGePunt.PuntTolerantie)
            {
                return (richting.y < 0);
            }
            return (result);
        }

        /// <summary>
        /// Bepaal of de gegeven richting (deels) langs één van de assen ligt
        /// </summary>
        /// <param name="richting"></param>
        /// <returns></returns>
        public static bool IsOrthogonaal(this DhGeRichting richting)
        {
            var normalized = new DhGeRichting(richting);
            normalized.Normaliseer();

            // Only directions in the xy-plane count. A direction is orthogonal when one of its
            // in-plane components is practically zero. A zero-length input depends on how
            // Normaliseer handles it.
            if (Math.Abs(normalized.z) > DhGeRichting.HoekTolerantie)
            {
                return false;
            }
            if (Math.Abs(normalized.y) < DhGeRichting.HoekTolerantie || Math.Abs(normalized.x) < DhGeRichting.HoekTolerantie)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region DhGeSegment extensions

        /// <summary>
        /// Bepaal of twee DhGeSegmenten in z'n geheel op elkaar liggen oftewel: (een gelijke drager) hebben. Richting wordt niet meegenomen.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static bool EqualsKozijnen(this DhGeSegment s, DhGeSegment segment)
        {
            DhGePunten rest;
            // Requires more than one point in the remainder. Segments that only share a single
            // point on the same line do not count as equal.
            return s.ZelfdeDrager(segment, out rest) && rest.Count > 1;
        }

        /// <summary>
        /// Bepaal of twee DhGeSegmenten in z'n geheel op elkaar liggen oftewel: (een gelijke drager) hebben.
        /// Retourneert daarbij true als de richting ook gelijk is
        /// Retourneert daarbij tevens andersom als de richting niet gelijk is
        /// </summary>
        /// <param name="s"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static bool EqualsKozijnen(this DhGeSegment s, DhGeSegment segment, out bool andersom)
        {
            andersom = false;
            bool result = false;
            if (s.Equals(segment))
            {
                result = true;
            }
            else
            {
                // A copy is reversed, so the segments passed in are never changed. andersom is
                // only true when just the reversed copy matches.
                var draaienKozijn = s.Copy() as DhGeSegment;
                draaienKozijn.DraaiOm();
                if (draaienKozijn.Equals(segment))
                {
                    result = true;
                    andersom = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Bepaal of beide segmenten (een) dezelfde begin- en eindpunt hebben
        /// </summary>
        /// <param name="s"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static bool HeeftGelijkePunten(this DhGeSegment s, DhGeSegment segment)
        {
            // Either direction matches. Equality of the points follows DhGePunt.Equals.
            if ((s.BeginPunt.Equals(segment.BeginPunt) && s.EindPunt.Equals(segment.EindPunt))
                || (s.BeginPunt.Equals(segment.EindPunt) && s.EindPunt.Equals(segment.BeginPunt)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Bepaalt of het gegeven segment ervan afhankelijk geheel op het gekregen segment ligt.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static bool LigtOp(this DhGeSegment s, DhGeSegment segment)
        {
            // True when both end points of the given segment lie on s; this assumes PuntOp treats
            // end points as on the segment.
            if (s.PuntOp(segment.BeginPunt) && s.PuntOp(segment.EindPunt))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Bepaalt of het gegeven punt op het gegeven segment ligt maar niet op begin- of eindpunt van dit segment.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="punt"></param>
        /// <returns></returns>
        public static bool TussenpuntOp(this DhGeSegment s, DhGePunt punt)
        {
            if (s.PuntOp(punt))
            {
                // Points that fall exactly on an end point are left out, so touching at a corner
                // does not count.
                if (!punt.Equals(s.BeginPunt) && !punt.Equals(s.EindPunt))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Bepaal of twee segmenten (een) zelfde drager hebben.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static bool ZelfdeDragerKozijnen(this DhGeSegment s, DhGeSegment segment)
        {
            if (s.ZelfdeDrager(segment))
            {
                return true;
            }

            // De richting outside/inside kan per tekening verschillend zijn dus we draaien eerste segment om.
            var spiegelSegment = s.Copy() as DhGeSegment;
            spiegelSegment.DraaiOm();
            if (spiegelSegment.ZelfdeDrager(segment))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region DhGePolylijn extensions

        /// <summary>
        /// Retourneert de index van het segment waarop het punt ligt
        /// </summary>
        /// <param name="l">De polylijn waarvan het punt naar een segment wordt gezocht waarop het ligt.</param>
        /// <param name="punt">Het punt waarvan het segment waarop het ligt wordt gevraagd.</param>
        /// <returns>De index van het segment waarop het gevraagde punt ligt, -1 indien op geen enkel segment.</returns>
        public static int TussenpuntOp(this DhGePolylijn l, DhGePunt punt)
        {
            // Returns the first matching segment. A point exactly on a vertex matches neither
            // neighbouring segment, so it gives -1.
            for (int i = 0; i < l.Count; i++)
            {
                if (TussenpuntOp(l[i], punt))
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion

        #region DhGePolygoon extensions
        /// <summary>
        /// Bepaal of het om een zelfsnijdende polygoon gaat.
        /// Subsegmenten van een segment zijn niet zelf snijdend.
        /// Verlengden van segmenten zijn niet zelfsnijdend.
        /// </summary>
        /// <param name="polygoon">De te controleren polygoon.</param>
        /// <returns>Geeft terug of de polygoon zelf snijdend is.</returns>
        public static bool IsZelfSnijdend(this DhGePolygoon polygoon)
        {
            // A null polygon is treated as self-intersecting, so callers reject it.
            if (polygoon != null)
            {
                // Zoek alle punten van elk Segment naar alle andere Segmenten en controleer een snij punt is gevonden.
                // de segmenten liggen nu nooit op elkaar maar kunnen elkaar wel raken dit is echter geen snij punt.
                for (int i = 0; i < polygoon.Count; i++)
                {
                    // Each pair of segments is tested once, with j > i.
                    for (int j = i + 1; j < polygoon.Count; j++)
                    {
                        var punten = polygoon[i].Snij(polygoon[j]);
                        if (punten.Count > 0)
                        {
                            // controleer raak punt
                            for (int p = punten.Count - 1; p >= 0; p--)
                            {
                                // Intersections at an end point of segment i are treated as
                                // touching and dropped. Intersections at an end point of segment j
                                // are not dropped by this check.
                                if (punten[p].Equals(polygoon[i].BeginPunt) || punten[p].Equals(polygoon[i].EindPunt))
                                {
                                    // The distances are calculated but not used.
                                    polygoon[i].BeginPunt.Afstand(punten[p]);
                                    polygoon[i].EindPunt.Afstand(punten[p]);
                                    punten.RemoveAt(p);
                                }
                            }
                            if (punten.Count > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Vereenvoudig een polygoon door het samenvoegen van verlengden.
        /// </summary>
        /// <param name="polygoon">De te samenvoegen polygoon</param>
        /// <returns>Een vereenvoudigde polygoon</returns>
        public static DhGePolygoon VerlengdenSamensmelten(this DhGePolygoon polygoon)
        {
            // Opschonen works on a copy. If it reports no change, the original instance is
            // returned instead of the copy.
            var tmp = polygoon.Copy() as DhGePolygoon;
            if (tmp.Opschonen())
            {
                return tmp;
            }
            return polygoon;
        }

        /// <summary>
        /// Maakt een nieuwe polygoon met een offset segment.
        /// In plaats van twee nieuwe segmenten wordt nieuwe tweede polygoon met haaks eraan gemaakt.
        /// </summary>
        /// <param name="polygoon">De originele polygoon die als basis geldt.</param>
        /// <param name="segment">Het aan te passen segment.</param>
        /// <param name="afstand">De afstand die het segmetn verplaatst moet worden.</param>
        /// <returns>De nieuwe polygoon met aangepast segment</returns>
        public static DhGePolygoon MaakOffsetEnkelSegment(this DhGePolygoon polygoon, DhGeSegment segment, Double afstand)
        {
            DhGePolygoon verschil = null;
            return polygoon.MaakOffsetEnkelSegment(segment, afstand, out verschil);
        }

        /// <summary>
        /// Maakt een nieuwe polygoon met een offset segment.
        /// In plaats van twee nieuwe segmenten wordt nieuwe tweede polygoon met haaks eraan gemaakt.
        /// </summary>
        /// <param name="polygoon">De originele polygoon die als basis geldt.</param>
        /// <param name="segment">Het aan te passen segment.</param>
        /// <param name="afstand">De afstand die het segmetn verplaatst moet worden.</param>
        /// <param name="verschil">Het verschil tussen de polygoon en de nieuwe polygoon</param>
        /// <returns>De nieuwe polygoon met aangepast segment</returns>
        public static DhGePolygoon MaakOffsetEnkelSegment(this DhGePolygoon polygoon, DhGeSegment segment, Double afstand, out DhGePolygoon verschil)
        {
            verschil = null;
            // The segment to move is looked up again in the polygon, because the given segment
            // need not be identical to one of the polygon's own segments.
            var nieuwSegment = DhKozijnGeometrieHelper.BepaalParallelSegment(segment, polygoon.Segmenten);
            var nieuweSegmenten = new List<DhGeSegment>();
            int indexSegment = -1;
            for (int i = 0; i < polygoon.Count; i++)
            {
                nieuweSegmenten.Add(polygoon[i]);
                if (polygoon[i].EqualsKozijnen(nieuwSegment))
                {
                    indexSegment = i;
                }
            }

            // If no segment matches, indexSegment stays -1 and this indexing throws an
            // ArgumentOutOfRangeException. The offset is applied along -Z, so the sign of afstand
            // decides the side it moves to.
            var verplaatstSegment = nieuweSegmenten[indexSegment].MaakOffset(-DhGeRichting.ZAs(), afstand);
            nieuweSegmenten[indexSegment] = verplaatstSegment;

            var resultaat = DhKozijnGeometrieHelper.MaakPolygoon(nieuweSegmenten, false);

            var splitOriginelePolygoon = polygoon.Copy() as DhGePolygoon;
            var splitNieuwePolygoon = resultaat.Copy() as DhGePolygoon;
            // Both polygons are split on each other's intersections before the difference is
            // taken, so they share the points where they cross.
            splitOriginelePolygoon.SnijEnSplits(splitNieuwePolygoon);
            splitNieuwePolygoon.SnijEnSplits(splitOriginelePolygoon);
            var diff = splitOriginelePolygoon.GeefVerschil(splitNieuwePolygoon, new DhGePolygonen());
            if (diff.Count > 0)
            {
                // Only the first difference polygon is returned. Any further pieces are discarded,
                // and verschil stays null when there is no difference.
                verschil = diff[0];
            }

            return resultaat;
        }

        /// <summary>
        /// Sorteert de polygoonlijnen volgens de klok en zorgt dat de polygoon begint bij het punt opgegeven als parameter
        /// </summary>
        /// <param name="p">De polygoon die gesorteerd dient te worden.</param>
        /// <param name="beginPunt">De punt waarvan de dichtstbijzijnde polygoonlijn het begin moet worden.</param>
        /// <returns>Gesorteerde polygoon</returns>
        public static DhGePolygoon SorteerPolylijnPunten(this DhGePolygoon p, DhGePunt beginPunt)
        {
            if (p == null)
            {
                return p;
            }

            DhGePolygoon polygoon = null;
            if (p.PolylijnPunten.Count > 0)
            {
                // Bepaal startpunt
                double kleinste = beginPunt.Afstand(p.PolylijnPunten[0]);
                int kleinstIndex = 0;
                for (int i = 1; i < p.PolylijnPunten.Count; i++)
                {
                    double afstand = beginPunt.Afstand(p.PolylijnPunten[i]);
                    if (afstand < kleinste)
                    {
                        kleinste = afstand;
                        kleinstIndex = i;
                    }
                }
                if (kleinstIndex != 0)
                {
                    // Corrigeer volgorde segmenten
                    IList segmenten = p.Segmenten;
                    for (int i = 0; i < kleinstIndex; i++)
                    {
                        segmenten.Add(segmenten[0]);
                        segmenten.RemoveAt(0);
                    }

                    // Herbouw
                    polygoon = new DhGePolygoon();
                    foreach (DhGeSegment s in segmenten)
                    {
                        polygoon.Add(s);
                    }
                    polygoon.Sluit();
                }
                else
                {
                    polygoon = p.Copy() as DhGePolygoon;
                }
                // A positive Tekenrichting is reversed, so the result always runs in the same
                // direction whatever the input's winding.
                if (polygoon.Tekenrichting() > 0)
                {
                    polygoon.DraaiOm();
                }
                return polygoon;
            }
            // A polygon without points is returned as a copy. Only a null input gives back the
            // same reference.
            return p.Copy() as DhGePolygoon;
        }

        /// <summary>
        /// Bereken lengte polygoon in m1
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static Double LengteM1(this DhGePolygoon p)
        {
            // Divides by 1000: a length of 2500 becomes 2.5 m1, assuming the model works in
            // millimetres.
            return (p.Lengte() / 1000);
        }

        /// <summary>
        /// Bereken oppervlakte polygoon in m2
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static Double OppervlakteM2(this DhGePolygoon p)
        {
            // Divides by 1000000: an area of 1500000 becomes 1.5 m2.
            return (p.Oppervlakte() / 1000000);
        }

        #endregion

        #region DhGePunt extensions
        /// <summary>
        /// Keert alle waarden om tot negatief en andersom
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static DhGePunt Inverteer(this DhGePunt p)
        {
            var x = p.x * (-1);
            var y = p.y * (-1);
            var z = p.z * (-1);

            return new DhGePunt(x, y, z);
        }
        #endregion

        #region DhGePunten extensions

        public static DhGePunten SorteerXYZ(this DhGePunten punten)
        {
            List<DhGePunt> list = punten.AsEnumerable().ToList<DhGePunt>();
            list.Sort(SorteerPuntenXYZ);

            DhGePunten result = new DhGePunten();
            foreach (var p in list)
            {
                result.Add(p);
            }

            return result;
        }

        /// <summary>
        /// Uses the tolerance, so points within PuntTolerantie on every axis compare as equal. That
        /// comparison is not transitive, so sorting points near the tolerance can give an order
        /// that depends on the input.
        /// </summary>
        public static int SorteerPuntenXYZ(DhGePunt p1, DhGePunt p2)
        {
            if (p1.x.EqualsMetTolerantie(p2.x, DhGePunt.PuntTolerantie))
            {
                if (p1.y.EqualsMetTolerantie(p2.y, DhGePunt.PuntTolerantie))
                {
                    if (p1.z.EqualsMetTolerantie(p2.z, DhGePunt.PuntTolerantie))
                    {
                        return 0;
                    }
                    else
                    {
                        return p1.z > p2.z ? 1 : -1;
                    }
                }
                else
                {
                    return p1.y > p2.y ? 1 : -1;
                }
            }
            else
            {
                return p1.x > p2.x ? 1 : -1;
            }
        }

        /// <summary>
        /// Changes the points in place, so every object that holds these point instances sees the
        /// change.
        /// </summary>
        public static void FlattenX(this DhGePunten punten)
        {
            for (int i = 0; i < punten.Count; i++)
            {
                punten[i].x = 0;
            }
        }
        public static void FlattenY(this DhGePunten punten)
        {
            for (int i = 0; i < punten.Count; i++)
            {
                punten[i].y = 0;
            }
        }
        public static void FlattenZ(this DhGePunten punten)
        {
            for (int i = 0; i < punten.Count; i++)
            {
                punten[i].z = 0;
            }
        }
        #endregion

        #region DhObject extensions

        /// <summary>
        /// Maakt een recursieve dump van een instantie.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="naam"></param>
        /// <returns></returns>
        public static string DumpInstantie(this DhObject.DhInstantie instantie, int level, string naam)
        {
            string voorloop = naam;
            // level is only passed on to the recursion; it does not affect the text. Child lines
            // are prefixed with the path of item names.
            string naam2 = "";
            // The name line has no line break, so the first property follows directly on the same
            // line.
            naam2 += voorloop + " NAAM => " + instantie.Naam;

            foreach (DhObject.DhItem item in instantie.Items)
            {
                DhObject.DhItemOpbouw iop = item as DhObject.DhItemOpbouw;
                if (iop != null)
                {
                    if (iop.Relatie != null)
                    {
                        for (var i = 0; i < iop.Relatie.Count; i++)
                        {
                            // Cast with as: a relation that does not point to a DhInstantie gives
                            // null and throws on the recursive call.
                            string naam3 = (instantie.Model[iop.Relatie[i]] as DhObject.DhInstantie).DumpInstantie(level + 1, voorloop + " " + item.Naam);
                            naam2 += naam3;
                        }
                    }
                }
                else
                {
                    DhObject.DhItemEigenschap ieg = item as DhObject.DhItemEigenschap;
                    if (ieg != null)
                    {
                        naam2 += voorloop + " " + item.Naam + " => " + LorsaLin.DhWaarde.WaardeToString(ieg.WaardeType, ieg.Waarde) + Environment.NewLine;
                    }
                }
            }

            return naam2;
        }

        /// <summary>
        /// Controleer of de twee kozijninstanties dezelfde structuur zijn (samenstelling profielen).
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="andere"></param>
        /// <returns></returns>
        public static bool EqualsStructuurOnderdeel(this DhObject.DhInstantie instantie, DhObject.DhInstantie andere)
        {
            // A null instance or one that is not a DhBouwObject throws a NullReferenceException
            // here.
            var boveninstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnBovenInstantie);
            var onderinstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnOnderInstantie);
            var lgovinstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnLinksInstantie);
            var rgovinstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnRechtsInstantie);

            var andereboveninstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnBovenInstantie);
            var andereonderinstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnOnderInstantie);
            var anderelgovinstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnLinksInstantie);
            var andererijgovinstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.KozijnRechtsInstantie);

            // A missing or extra corner part is an error, not a difference, so an exception is
            // thrown instead of false.
            if (boveninstanties.Count != 1 ||
                onderinstanties.Count != 1 ||
                lgovinstanties.Count != 1 ||
                rgovinstanties.Count != 1)
            {
                // Is altijd maar 1 instantie (bovenhoek, onderhoek, lgov, rgov).
                throw (new DhKozijnException(string.Format("Instantie {0} bevat een ongeldig aantal deelobjecten.", instantie.Naam)));
            }
            if (andereboveninstanties.Count != 1 ||
                andereonderinstanties.Count != 1 ||
                anderelgovinstanties.Count != 1 ||
                andererijgovinstanties.Count != 1)
            {
                // Is altijd maar 1 instantie (bovenhoek, onderhoek, lgov, rgov).
                throw (new DhKozijnException(string.Format("Instantie {0} bevat een ongeldig aantal deelobjecten.", andere.Naam)));
            }
            // Controleer alle vier serie referenties
            if (boveninstanties[0].ObjectId != andereboveninstanties[0].ObjectId)
            {
                return false;
            }
            if (lgovinstanties[0].ObjectId != anderelgovinstanties[0].ObjectId)
            {
                return false;
            }
            if (onderinstanties[0].ObjectId != andereonderinstanties[0].ObjectId)
            {
                return false;
            }
            if (rgovinstanties[0].ObjectId != andererijgovinstanties[0].ObjectId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Controleer of de twee kozijninstanties dezelfde structuur zijn (zelfde soort beglazingen, stijlen en lateien).
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="andere"></param>
        /// <returns></returns>
        public static bool EqualsStructuurMateriaal(this DhObject.DhInstantie instantie, DhObject.DhInstantie andere)
        {
            var boveninstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrBovenMateriaal);
            var onderinstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrOnderMateriaal);
            var lgovinstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrLinksMateriaal);
            var rgovinstanties = (instantie as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrRechtsMateriaal);

            var andereboveninstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrBovenMateriaal);
            var andereonderinstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrOnderMateriaal);
            var anderelgovinstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrLinksMateriaal);
            var andererijgovinstanties = (andere as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.PrRechtsMateriaal);

            // The same rule as for the structure check: each material class must occur exactly
            // once in both instances.
            if (boveninstanties.Count != 1 ||
                onderinstanties.Count != 1 ||
                lgovinstanties.Count != 1 ||
                rgovinstanties.Count != 1)
            {
                // Is altijd maar 1 instantie (bovenstijl, onderstijl, lgovstijl, rgovstijl).
                throw (new DhKozijnException(string.Format("Instantie {0} bevat een ongeldig aantal deelobjecten.", instantie.Naam)));
            }
            if (andereboveninstanties.Count != 1 ||
                andereonderinstanties.Count != 1 ||
                anderelgovinstanties.Count != 1 ||
                andererijgovinstanties.Count != 1)
            {
                // Is altijd maar 1 instantie (bovenstijl, onderstijl, lgovstijl, rgovstijl).
                throw (new DhKozijnException(string.Format("Instantie {0} bevat een ongeldig aantal deelobjecten.", andere.Naam)));
            }
            // Controleer alle vier serie referenties
            if (boveninstanties[0].ObjectId != andereboveninstanties[0].ObjectId)
            {
                return false;
            }
            if (lgovinstanties[0].ObjectId != anderelgovinstanties[0].ObjectId)
            {
                return false;
            }
            if (onderinstanties[0].ObjectId != andereonderinstanties[0].ObjectId)
            {
                return false;
            }
            if (rgovinstanties[0].ObjectId != andererijgovinstanties[0].ObjectId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Geeft aan of het object een kozijn is.
        /// </summary>
        /// <param name="inst"></param>
        /// <returns></returns>
        public static bool IsKozijn(this DhObject.DhInstantie inst)
        {
            return DataExtractor.IsKozijnWizardInstantie(inst);
        }
        /// <summary>
        /// Geeft aan of het object een ontwerp kozijn en niet een vrij kozijn is.
        /// </summary>
        /// <param name="inst"></param>
        /// <returns></returns>
        public static bool IsOntwerpKozijn(this DhObject.DhInstantie inst)
        {
            return DhKozijn.IsOntwerpKozijn(inst);
        }

        /// <summary>
        /// Zoekt de door te geven waarde van het object op.
        /// </summary>
        /// <param name="inst"></param>
        public static void WaardeDoorgeven(this DhObject.DhInstantie inst)
        {
            // Both spellings of the item name are accepted, with "waardedoorgeven" tried first.
            var item = inst.Items["waardedoorgeven"];
            if (item == null)
            {
                item = inst.Items["waardendoorgeven"];
            }
            if (item != null)
            {
                // The value is read but not used further.
                var waarde = item.Waarde;
            }
        }

        /// <summary>
        /// Verandert de toonnaam van het opgegeven object.
        /// </summary>
        /// <param name="inst">Het object waarvan de toonaam gewijzigd dient te worden.</param>
        /// <param name="nieuwenaam">De nieuwe toonnaam van het object..</param>
        public static void WijzigNaam(this DhObject.DhInstantie inst, string nieuwenaam)
        {
            // The language rule is cleared first, so the shown name comes from Naam and not from a
            // translation.
            inst.NaamTaalRegel = string.Empty;
            inst.Naam = nieuwenaam;
            string paramNaam = inst.TypeNaam;
            // The name is also written to the property with this fixed id, so the stored property
            // and Naam stay in step.
            DhKozijnInstantieManager.ZetEigenschapWaarde(inst, new Guid("f43a192e-f93b-4985-a345-b989e5325c15"), nieuwenaam, true);
        }

        /// <summary>
        /// Verandert de toonnaam van het opgegeven object.
        /// </summary>
        /// <param name="inst">Het object waarvan de toonaam gewijzigd dient te worden.</param>
        /// <param name="nieuwenaam">De nieuwe toonnaam van het object..</param>
        public static void WijzigBinnenBuiten(this DhObject.DhInstantie inst, string nieuwenaam)
        {
            // Does exactly the same as WijzigNaam, including writing to the same property id.
            inst.NaamTaalRegel = string.Empty;
            inst.Naam = nieuwenaam;
            string paramNaam = inst.TypeNaam;
            DhKozijnInstantieManager.ZetEigenschapWaarde(inst, new Guid("f43a192e-f93b-4985-a345-b989e5325c15"), nieuwenaam, true);
        }
        #endregion

        #region DhGeTransformatie extensions
        internal static DhGeTransformatie TochtVan2Dnaar3D(this DhGeTransformatie Trans2D)
        {
            var s3d = new DhGeTransformatie();
            s3d.RoteerZ(DhGeRichting.GradNaarRad(90));
            s3d.RoteerY(DhGeRichting.GradNaarRad(90));

            // Conjugating with s3d expresses the 2D transformation in the rotated 3D frame: first
            // undo the rotation, then apply Trans2D, then rotate again. The multiplication order
            // follows DhGeTransformatie's convention.
            var inv = s3d.Inverteer();
            return inv * Trans2D * s3d;
        }
        #endregion

        #region Enum extensions
        /// <summary>
        /// Geeft aan welke positie de waarde binnen de enumeratie inneemt:
        /// Enum1=0, Enum2=1, Enum3=2, etc.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static Int32 Index(this System.Enum e)
        {
            // Returns the underlying numeric value, not the position. These match only when the
            // members are numbered 0, 1, 2 without gaps. An enum whose underlying type does not
            // fit in Int32 throws.
            return (Convert.ToInt32(e));
        }

        /// <summary>
        /// Geeft een Nederlandse omschrijving van de gegeven pasvorm.
        /// </summary>
        /// <param name="e">De pasvorm.</param>
        /// <returns>Een Nederlandse omschrijving van de gegeven pasvorm.</returns>
        public static string ToStringNL(this DhKozijnPasvormTypeEnum e)
        {
            string s = string.Empty;
            // The flags are tested one by one and their texts joined without a separator. Binnen
            // together with Buiten gives "binnenbuiten".
            if (DhKozijnPasvormTypeEnum.Binnen == (e & DhKozijnPasvormTypeEnum.Binnen))
            {
                if (DhKozijnPasvormTypeEnum.Omkeerbaar == (e & DhKozijnPasvormTypeEnum.Omkeerbaar))
                    s += "binnen (en buiten)";
                else
                    s += "binnen";
            }
            if (DhKozijnPasvormTypeEnum.Buiten == (e & DhKozijnPasvormTypeEnum.Buiten))
            {
                if (DhKozijnPasvormTypeEnum.Omkeerbaar == (e & DhKozijnPasvormTypeEnum.Omkeerbaar))
                    s += "buiten (en binnen)";
                else
                    s += "buiten";
            }
            if (DhKozijnPasvormTypeEnum.Midden == (e & DhKozijnPasvormTypeEnum.Midden))
            {
                s += "midden";
                if (DhKozijnPasvormTypeEnum.Omkeerbaar == (e & DhKozijnPasvormTypeEnum.Omkeerbaar))
                    s += " (omkeerbaar)";
            }
            if (DhKozijnPasvormTypeEnum.Vlak == (e & DhKozijnPasvormTypeEnum.Vlak))
            {
                s += "vlak";
                if (DhKozijnPasvormTypeEnum.Omkeerbaar == (e & DhKozijnPasvormTypeEnum.Omkeerbaar))
                    s += " (omkeerbaar)";
            }
            // No flag set, including 0, gives "geen".
            if (string.IsNullOrEmpty(s))
                s = "geen";

            return (s);
        }

        /// <summary>
        /// Geeft een Nederlandse omschrijving van de gegeven plaatsingsstatus.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string ToStringNL(this DhKozijnPlaatsingStatusEnum e)

        {
            switch (e)
            {
                case DhKozijnPlaatsingStatusEnum.DefaultApp:
                    return "Programma keuze";
                case DhKozijnPlaatsingStatusEnum.DefaultAppVerlengd:
                    return "Programma keuze verlengd";
                case DhKozijnPlaatsingStatusEnum.DefaultGebruiker:
                    return "Voorkeur keuze";
                case DhKozijnPlaatsingStatusEnum.DefaultGebruikerVerlengd:
                    return "Voorkeuze keuze verlengd";
                case DhKozijnPlaatsingStatusEnum.GebruikerKeuze:
                    return "Gebruiker keuze";
                case DhKozijnPlaatsingStatusEnum.GebruikerKeuzeVerlengd:
                    return "Gebruiker keuze verlengd";
                default:
                    return e.ToString();
            }
        }

        /// <summary>
        /// Geeft een Nederlandse omschrijving van de gegeven kozijnorientatie.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string ToStringNL(this DhKozijnOrientatieEnum e)

        {
            switch (e)
            {
                case DhKozijnOrientatieEnum.Boven:
                    return "Boven";
                case DhKozijnOrientatieEnum.Links:
                    return "Links";
                case DhKozijnOrientatieEnum.Onder:
                    return "Onder";
                case DhKozijnOrientatieEnum.Rechts:
                    return "Rechts";
                case DhKozijnOrientatieEnum.TussenHorizontaal:
                    return "Tussendorpels";
                case DhKozijnOrientatieEnum.TussenVerticaal:
                    return "Tussenstijlen";
                default:
                    return e.ToString();
            }
        }

        /// <summary>
        /// Geeft een Nederlandse omschrijving van het gegeven geometrie model.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string ToStringNL(this DhKozijnGeoModelEnum e)

        {
            switch (e)
            {
                case DhKozijnGeoModelEnum.Achteraanzicht:
                    return "Achteraanzicht";
                case DhKozijnGeoModelEnum.Doorsnede:
                    return "Doorsnede";
                case DhKozijnGeoModelEnum.DrieD:
                    return "3D";
                case DhKozijnGeoModelEnum.Plattegrond:
                    return "Plattegrond";
                case DhKozijnGeoModelEnum.TweeDvijf:
                    // TweeDvijf is also described as "3D".
                    return "3D";
                case DhKozijnGeoModelEnum.Verzamel:
                    return "Verzamelblad";
                case DhKozijnGeoModelEnum.Vooraanzicht:
                    return "Vooraanzicht";
                default:
                    return e.ToString();
            }
        }

        /// <summary>
        /// Geeft kozijngaranderingsnaam verkort
        /// bijv: 
        /// Fout wordt Err
        /// Waarschuwing wird War
        /// etc
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string ToStringShort(this DhKozijnErrorEnum e)

        {
            switch (e)
            {
                case DhKozijnErrorEnum.Fout:
                    return "Err";
                case DhKozijnErrorEnum.Waarschuwing:
                    return "War";
                case DhKozijnErrorEnum.Melding:
                    return "Inf";
                default:
                    // Takes the first three letters of the member name. A name shorter than three
                    // characters throws an ArgumentOutOfRangeException.
                    return e.ToString().Substring(0, 3);
            }
        }

        /// <summary>
        /// DefaultAppVerlengd, DefaultApp --> Default verlengd
        /// DefaultGebruikerVerlengd, DefaultGebruiker --> Default verlengd
        /// GebruikerKeuzeVerlengd, GebruikerKeuze --> GebruikerKeuze verlengd
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static DhKozijnPlaatsingStatusEnum Verleng(this DhKozijnPlaatsingStatusEnum e)

        {
            // Assumes that each ...Verlengd member directly precedes its base member in numeric
            // value, so subtracting one gives the extended variant. Values that are already
            // extended stay as they are.
            int index = e.Index();
            switch (e)
            {
                case DhKozijnPlaatsingStatusEnum.DefaultApp:
                case DhKozijnPlaatsingStatusEnum.DefaultGebruiker:
                case DhKozijnPlaatsingStatusEnum.GebruikerKeuze:
                    index -= 1;
                    break;
                default:
                    break;
            }

            return (DhKozijnPlaatsingStatusEnum)index;
        }

        /// <summary>
        /// Geeft de tegenovergestelde orientatie.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static DhKozijnOrientatieEnum Tegenovergestelde(this DhKozijnOrientatieEnum e)
        {
            switch (e)
            {
                case DhKozijnOrientatieEnum.Boven:
                    return DhKozijnOrientatieEnum.Onder;
                case DhKozijnOrientatieEnum.Onder:
                    return DhKozijnOrientatieEnum.Boven;
                case DhKozijnOrientatieEnum.Links:
                    return DhKozijnOrientatieEnum.Rechts;
                case DhKozijnOrientatieEnum.Rechts:
                    return DhKozijnOrientatieEnum.Links;
                case DhKozijnOrientatieEnum.TussenVerticaal:
                    return DhKozijnOrientatieEnum.TussenVerticaal;
                case DhKozijnOrientatieEnum.TussenHorizontaal:
                    return DhKozijnOrientatieEnum.TussenHorizontaal;
                default:
                    return e;
            }
        }

        /// <summary>
        /// Geeft de tegenovergestelde snede.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static SnedeType Tegenovergestelde(this SnedeType e)
        {
            switch (e)
            {
                case SnedeType.BovenAanzicht: return SnedeType.OnderAanzicht;
                case SnedeType.RechterAanzicht: return SnedeType.LinkerAanzicht;
                case SnedeType.LinkerAanzicht: return SnedeType.RechterAanzicht;
                case SnedeType.OnderAanzicht: return SnedeType.BovenAanzicht;
                case SnedeType.AchterAanzicht: return SnedeType.VoorAanzicht;
                case SnedeType.VoorAanzicht: return SnedeType.AchterAanzicht;
                case SnedeType.SnedeNaarVoor: return SnedeType.SnedeNaarAchter;
                case SnedeType.SnedeNaarLinks: return SnedeType.SnedeNaarRechts;
                case SnedeType.SnedeNaarRechts: return SnedeType.SnedeNaarLinks;
                case SnedeType.SnedeNaarBoven: return SnedeType.SnedeNaarOnder;
                case SnedeType.SnedeNaarOnder: return SnedeType.SnedeNaarBoven;
                case SnedeType.SnedeNaarAchter: return SnedeType.SnedeNaarVoor;
                default:
                    throw new DhKozijnException("Ongeldig snedetype voor bepaling tegenovergestelde snede.");
            }
        }

        /// <summary>
        /// Retourneert of het een aanzichtsnede betreft
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns> 
        public static bool IsAanzicht(this SnedeType e)
        {
            switch (e)
            {
                case SnedeType.BovenAanzicht: return true;
                case SnedeType.RechterAanzicht: return true;
                case SnedeType.LinkerAanzicht: return true;
                case SnedeType.OnderAanzicht: return true;
                case SnedeType.AchterAanzicht: return true;
                case SnedeType.VoorAanzicht: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Retourneert of het een snede betreft
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns> 
        public static bool IsSnede(this SnedeType e)
        {
            switch (e)
            {
                case SnedeType.SnedeNaarVoor: return true;
                case SnedeType.SnedeNaarLinks: return true;
                case SnedeType.SnedeNaarRechts: return true;
                case SnedeType.SnedeNaarBoven: return true;
                case SnedeType.SnedeNaarOnder: return true;
                case SnedeType.SnedeNaarAchter: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Controleer of het opgegeven type kozijnonderdeel in horizontale richting ligt.
        /// </summary>
        /// <param name="e">Het te testen type kozijnonderdeel.</param>
        /// <returns>Een boolean die aangeeft of het testtype horizontaal ligt.</returns>
        public static bool IsHorizontaal(this DhKozijnOrientatieEnum e)
        {
            switch (e)
            {
                case DhKozijnOrientatieEnum.Boven:
                    return true;
                case DhKozijnOrientatieEnum.TussenHorizontaal:
                    return true;
                case DhKozijnOrientatieEnum.Onder:
                    return true;
                case DhKozijnOrientatieEnum.Links:
                    return false;
                case DhKozijnOrientatieEnum.TussenVerticaal:
                    return false;
                case DhKozijnOrientatieEnum.Rechts:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Controleer of het opgegeven type kozijnonderdeel in horizontale richting ligt.
        /// </summary>
        /// <param name="e">Het te testen type kozijnonderdeel.</param>
        /// <returns>Een boolean die aangeeft of het testtype horizontaal ligt.</returns>
        public static bool IsHorizontaal(this DhKozijnRichtingEnum e)
        {
            // Links and Rechts count as horizontal here, the opposite of what IsHorizontaal for
            // the orientation enum returns for Links and Rechts.
            if (e == DhKozijnRichtingEnum.Links || e == DhKozijnRichtingEnum.Rechts)
                return true;
            return false;
        }

        /// <summary>
        /// Controleer of het opgegeven type kozijnonderdeel in verticale richting ligt.
        /// </summary>
        /// <param name="e">Het te testen type kozijnonderdeel.</param>
        /// <returns>Een boolean die aangeeft of het testtype vertiaal ligt.</returns>
        public static bool IsVerticaal(this DhKozijnRichtingEnum e)
        {
            if (e == DhKozijnRichtingEnum.Boven || e == DhKozijnRichtingEnum.Onder)
                return true;
            return false;
        }
        #endregion

        #region DhGeRichting extensions
        /// <summary>
        /// Controleert of 2 vectoren ongeveer in dezelfde richting staan wijzen.
        /// </summary>
        /// <param name="vec1">De te controleren vector.</param>
        /// <param name="vec2">De te controleren vector.</param>
        /// <param name="lengte">De mate van overlap tussen de vectoren (standaard 99,99%).</param>
        /// <returns>Of de vectoren in dezelfde richting staat wijzen.</returns>
        public static bool isCodirectionalTo(this DhGeRichting vec1, DhGeRichting vec2, double lengte = .9999)
        {
            // The default of 0.9999 on the dot product of unit vectors allows roughly 0.8 degrees
            // of deviation. Opposite vectors give about -1 and never match.
            return (vec1.Genormaliseerd().InProduct(vec2.Genormaliseerd()) > lengte);
        }
        #endregion

        #region DhKozijnBasisProfiel extensions
        /// <summary>
        /// Bepaal of het basisprofiel in de lijst staat.
        /// </summary>
        /// <param name="lijst"></param>
        /// <param name="profiel"></param>
        /// <returns></returns>
        public static bool Heeft(this List<DhKozijnBasisProfiel> lijst, DhKozijnBasisProfiel profiel)
        {
            // Uses Equals of the profile, not reference equality. A null entry in the list throws
            // when Equals is called on it.
            var cProfiel = lijst.Find(c => c.Equals(profiel));
            return cProfiel != null;
        }
        #endregion

        #region DhKozijnProfielSet extensions
        /// <summary>
        /// Bepaal of de profielset in de lijst staat.
        /// </summary>
        /// <param name="lijst">De lijst met profielsets</param>
        /// <param name="profielset">De te testen profielset.</param>
        /// <returns>Een boolean die aangeeft of de profielset in de lijst staat.</returns>
        public static bool Heeft(this List<DhKozijnProfielSet> lijst, DhKozijnProfielSet profielset)
        {
            var cProfielset = lijst.Find(c => c.Equals(profielset));
            return cProfielset != null;
        }
        /// <summary>
        /// Bepaal of de vleugelset in de lijst staat.
        /// </summary>
        /// <param name="lijst">De lijst met vleugelsets</param>
        /// <param name="vleugelset">De te testen vleugelset.</param>
        /// <returns>Een boolean die aangeeft of de vleugelset in de lijst staat.</returns>
        public static bool Heeft(this List<DhKozijnProfielSetVleugel> lijst, DhKozijnProfielSetVleugel vleugelset)
        {
            // Cast builds a new list, so the search never changes the given list.
            var profielsetlijst = lijst.Cast<DhKozijnProfielSet>().ToList();
            return profielsetlijst.Heeft(vleugelset);
        }
        #endregion

        #region DhKozijnProfielPlaatsing extensions
        /// <summary>
        /// Zoekt een profiel met de overeenkomstige index in een lijst
        /// Zoekt eerst exact het profiel. Indien niet gevonden wordt wordt er
        /// een verstaanbaar zoekden ingezet.
        /// </summary>
        /// <param name="lijst"></param>
        /// <param name="profiel"></param>
        /// <returns></returns>
        public static int IndexOfProfiel(this List<DhKozijnProfielKaderPlaatsing> lijst, DhKozijnProfielPlaatsing profiel)
        {
            var plaatsingLijst = lijst.Cast<DhKozijnProfielPlaatsing>().ToList();
            return plaatsingLijst.IndexOfProfiel(profiel);
        }

        /// <summary>
        /// Zoekt een profiel met de overeenkomstige index in een lijst
        /// Zoekt eerst exact het profiel. Indien niet gevonden wordt wordt er
        /// een verstaanbaar zoekden ingezet.
        /// </summary>
        /// <param name="lijst"></param>
        /// <param name="profiel"></param>
        /// <returns></returns>
        public static int IndexOfProfiel(this List<DhKozijnProfielPlaatsing> lijst, DhKozijnProfielPlaatsing profiel)
        {
            int result = lijst.IndexOf(profiel);
            if (result < 0)
            {
                // When the instance itself is not in the list, the fallback matches on the same
                // carrier line, so a different placement with a coinciding segment is found.
                result = lijst.FindIndex(c => c.Segment.EqualsKozijnen(profiel.Segment));
            }
            return result;
        }
        #endregion

        #region List<DhKozijnProfielSetVleugel> extensions

        /// <summary>
        /// Filteren van profielsetlijst naar lijst dubbele profielsetvleugels onder een hoek
        /// </summary>
        /// <param name="lijst"></param>
        /// <param name="hoek"></param>
        /// <returns></returns>
        internal static List<DhKozijnProfielSetVleugel> FilterDubbelenOnderHoek(this List<DhKozijnProfielSetVleugel> lijst, Double hoek)
        {
            var gefilterd = new List<DhKozijnProfielSetVleugel>();
            gefilterd.AddRange(lijst);
            // Sorted by Count from high to low. List.Sort is not stable, so entries with the same
            // Count can come out in any order.
            gefilterd.Sort((a, b) => b.Count.CompareTo(a.Count));
            for (int i = gefilterd.Count - 1; i >= 0; i--)
            {
                // An entry is removed when an earlier entry, which has a higher or different
                // Count, has the same source object id. Entries with the same Count are all kept.
                var found = gefilterd.Take(i).Where(c => ((DhBasisObject)c.BasisProfiel.BronInstantie).ObjectId == ((DhBasisObject)gefilterd[i].BasisProfiel.BronInstantie).ObjectId && c.Count != gefilterd[i].Count).ToList();
                if (found.Count > 0)
                {
                    gefilterd.RemoveAt(i);
                }
            }
            return gefilterd;
        }
        #endregion

        #region List<DhKozijnProfielSet> extensions
        /// <summary>
        /// Sorteer lijst
        /// </summary>
        /// <param name="lijst"></param>
        /// <param name="vergelijking"></param>
        public static void Sorteer(this List<DhKozijnProfielSetKader> lijst, Comparison<DhKozijnProfielSet> vergelijking)
        {
            // SorteerIndex records the position before sorting, so a comparison can use it as a
            // tie-breaker to keep the original order, which List.Sort does not guarantee.
            for (int i = 0; i < lijst.Count; i++)
            {
                lijst[i].SorteerIndex = i;
            }
            lijst.Sort(vergelijking);
        }

        /// <summary>
        /// Sorteer lijst
        /// </summary>
        /// <param name="lijst"></param>
        /// <param name="vergelijking"></param>
        public static void Sorteer(this List<DhKozijnProfielSetVleugel> lijst, Comparison<DhKozijnProfielSet> vergelijking)
        {
            for (int i = 0; i < lijst.Count; i++)
            {
                lijst[i].SorteerIndex = i;
            }
            lijst.Sort(vergelijking);
        }

        /// <summary>
        /// Sorteer lijst
        /// </summary>
        /// <param name="lijst"></param>
        /// <param name="vergelijking"></param>
        public static void Sorteer(this List<DhKozijnProfielSet> lijst, Comparison<DhKozijnProfielSet> vergelijking)
        {
            for (int i = 0; i < lijst.Count; i++)
            {
                lijst[i].SorteerIndex = i;
            }
            lijst.Sort(vergelijking);
        }
        #endregion

        #region List<DhKozijnProfielPlaatsing> extensions
        /// <summary>
        /// Zoekt een profiel met gelijk segment of overliggend segment.
        /// </summary>
        /// <param name="lijst">Lijst met profielen.</param>
        /// <param name="segment">Te zoeken segment.</param>
        /// <returns></returns>
        public static DhKozijnProfielPlaatsing Zoek(this List<DhKozijnProfielPlaatsing> lijst, DhGeSegment segment)
        {
            // An exact match on the end points, in either direction, comes first. Only after that
            // is a placement accepted whose segment covers the given segment.
            var romp = lijst.Find(c => c.Segment.HeeftGelijkePunten(segment));
            if (romp == null)
            {
                var dekSPtmp = lijst.Find(c => c.Segment.LigtOp(segment));
                if (dekSPtmp != null)
                {
                    romp = dekSPtmp;
                }
            }
            return romp;
        }
        #endregion

        #region String extensions
        /// <summary>
        /// Zet de eerste letter van dit woord om in een hoofdletter.
        /// </summary>
        public static string EersteHoofdletter(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return (string.Empty);

            char[] c = s.ToCharArray();
            // Uses the current culture for the upper case. Only the first character changes; the
            // rest stays as it is.
            c[0] = Char.ToUpper(c[0]);
            return new string(c);
        }
        #endregion
    }
}
