/*
 * Builds the names under which line subcategories, filled region types and fill patterns are
 * stored, so callers can find elements made earlier by name. Each name is put together from
 * material properties, view kind, colour, line type, pen width and scale. Which parts are used
 * depends on whether the style follows a material and whether the material overrides the graphics.
 * Forbidden characters are replaced with '_' through ZenneZo.Utils, and region and pattern names
 * end in '_gen_bcb'. GeefFilledRegionTypeNieuw passes the same arguments to both filled region
 * name methods.
 */
using Autodesk.Revit.DB;
using DhGeometrie;
using DhRevitDBBCommon.Materialen;
using ZenneZo;
using System;

namespace DhRevitDBBCommon.Annotation
{
    public static class DhRvLinesNaamgeving
    {
        /// <summary>
        /// Deze Aanroep wordt gebruikt om een Subcategory aan te maken
        /// LET OP dat door dat door eventuele extensies lay en LineStyle iets anders op zal
        /// leveren.
        /// </summary>
        public static string GeefSubCategoryNaam(BuiltInCategory builtinLineCat, bool IsMateriaal, bool MateriaalOverschrijven, DhRvGrondstofEigenschappen GrondstofEigenschappen, GraphicsStyleType gsStyle, System.Drawing.Drawing2D.DashStyle LijnType, Autodesk.Revit.DB.Color Kleur, int PenNr, int SchaalIndex = -1)
        {
            string prefix = "Onbekend";
            string detailOfSnede = "snede";

            #region gsStyle
            // Projection graphics count as "aanzicht"; cut and every other style type count as
            // "snede".
            if (gsStyle == GraphicsStyleType.Projection)
            {
                detailOfSnede = "aanzicht";
            }
            else if (gsStyle == GraphicsStyleType.Cut)
            {
                detailOfSnede = "snede";
            }
            else
            {
                detailOfSnede = "snede";
            }
            #endregion gsStyle

            #region Naamgeving

            #region PenNaamgeving

            string pen = "abstract";

            // Colour, line type and pen width are turned into text up front. The width comes from
            // the pen number, and its ToString follows the current culture, so the decimal
            // separator can differ between systems.
            string kleurString0 = "RGB(" + Kleur.Red.ToString() + "," + Kleur.Green.ToString() + "," + Kleur.Blue.ToString() + ")";
            string lijntype0 = LijnType.ToString();
            double breedte0 = 0;

            DhRvAnnotationLineWeights.GeefPenDikteBijPenNr(PenNr, out breedte0);

            string penNr = " Pen " + breedte0.ToString();
            #endregion PenNaamgeving

            // For materials the name is main material type, view kind and width, with no colour or
            // line type. For example, main type X at width 0.25 in a cut view gives
            // "X_snede_0.25".
            if (IsMateriaal)
            {
                if (GrondstofEigenschappen != null)
                {
                    pen = GrondstofEigenschappen.Naam;
                }

                if (MateriaalOverschrijven == true)
                {
                    kleurString0 = string.Empty;
                    penNr = string.Empty;
                    lijntype0 = string.Empty;
                }
                else
                {
                    kleurString0 = " " + kleurString0;
                    if (lijntype0 != System.Drawing.Drawing2D.DashStyle.Solid.ToString()) { lijntype0 = " " + lijntype0; }
                }
                string MatHoofdType = string.Empty;
                // When there are no material properties, or the Revit material class yields no
                // main type, the main type falls back to the material name, or "abstract" without
                // properties.
                if (GrondstofEigenschappen == null || !DhRvPenAanMateriaal.GeefHoofdMateriaalUitRevitMaterialClass(GrondstofEigenschappen.RevitMaterialClass, out MatHoofdType))
                {
                    MatHoofdType = pen;
                }





                prefix = MatHoofdType + "_" + detailOfSnede + "_" + breedte0.ToString();
            }
            else
            {
                // Non-material lines carry colour, line type and pen width. Red (255,0,0), Dash
                // and width 0.25 in a cut view give "Lijn_snede_RGB(255,0,0) Dash Pen 0.25_bcb"
                // before forbidden characters are replaced.
                prefix = "Lijn_" + detailOfSnede + "_" + kleurString0 + " " + lijntype0 + penNr;
                prefix += "_bcb";
            }
            prefix = ZenneZo.Utils.VerwijderVerbodenKarakters(prefix, '_');
            #endregion Naamgeving

            return prefix;
        }

    }

    public static class DhRvFilledRegionNaamgeving
    {
        /// <summary>
        /// Maak FilledRegionTypeName.
        /// </summary>
        public static string GeefFilledRegionNaam(DhRvGrondstofEigenschappen GrondstofEigenschappen, string SoortNaam, bool IsArcering, string sSchaal, bool SchaalInNaam, Color massiefKleur, bool IsMateriaal, bool MateriaalOverschrijven, KijkwijzeType Kijkwijze)
        {
            // The base name is "NLRS_", the NlSfbTabel3 value or "a", "FR", the lowercased
            // material name and the lowercased view kind, with no separator between the last two.
            // Material "Beton" without a table value in Snede gives "NLRS_a_FR_betonsnede".
            // Material name and table value are read only for material styles with properties.
            string naam = "onbekend";
            string eigenaar = string.Empty;
            string NLSFB = string.Empty;
            if (GrondstofEigenschappen != null & IsMateriaal)
            {
                eigenaar = GrondstofEigenschappen.Naam.ToLower();
                NLSFB = GrondstofEigenschappen.NlSfbTabel3;
            }



            // The fallback "a" makes the table part always present in the base name.
            if (string.IsNullOrEmpty(NLSFB)) { NLSFB = "a"; }

            naam = @"NLRS_" + (string.IsNullOrEmpty(NLSFB) ? "" : NLSFB + "_") + "FR" + (string.IsNullOrEmpty(eigenaar) ? "_" : "_" + eigenaar) + Kijkwijze.ToString().ToLower();


            #region kleur
            // Colour is added when a solid colour is given and either the material does not
            // override, or the request is neither material nor hatch. Non-material names get
            // SoortNaam, or "kleurvlak", before it. For example, 128,128,128 without SoortNaam
            // adds " kleurvlak rgb(128 128 128)".
            if (massiefKleur != null)
            {
                if (MateriaalOverschrijven != true || (IsMateriaal == false && IsArcering == false))
                {
                    string Soortgen = string.Empty;
                    //als het geen materiaal is wordt patroonnaam bepaalt
                    if (IsMateriaal == false)
                    {
                        if (!string.IsNullOrEmpty(SoortNaam))
                        {
                            Soortgen = SoortNaam;
                        }
                        else
                        {
                            Soortgen = "kleurvlak";
                        }
                    }

                    string rgbKleur = massiefKleur.Red.ToString() + " " + massiefKleur.Green.ToString() + " " + massiefKleur.Blue.ToString();
                    naam = naam + " " + (string.IsNullOrEmpty(Soortgen) ? "" : Soortgen + " ") + "rgb(" + rgbKleur + ")";

                }
            }
            #endregion kleur
            #region arcering
            // Only hatch names with a scale are handled here; a ':' in the scale name becomes " op
            // ", so "1:50" reads "1 op 50".
            if (IsArcering && !string.IsNullOrEmpty(sSchaal))
            {
                string Soortgen = string.Empty;

                sSchaal = sSchaal.Replace(":", " op ");
                //als het geen materiaal is wordt patroonnaam bepaalt
                if (IsMateriaal == false && MateriaalOverschrijven != true)
                {
                    if (!string.IsNullOrEmpty(SoortNaam))
                    {
                        Soortgen = SoortNaam;
                    }
                    else
                    {
                        Soortgen = "arcering";
                    }


                    if (SchaalInNaam == true)
                    {
                        naam = naam + (string.IsNullOrEmpty(Soortgen) ? "" : " " + Soortgen + " ") + sSchaal;
                    }
                    else
                    {
                        naam = naam + (string.IsNullOrEmpty(Soortgen) ? "" : " " + Soortgen);
                    }
                }
                else if (IsMateriaal == false & MateriaalOverschrijven == true)
                {
                    if (SchaalInNaam == true)
                    {
                        string StofNaam = GrondstofEigenschappen == null ? "" : (string.IsNullOrEmpty(GrondstofEigenschappen.Naam) ? "" : GrondstofEigenschappen.Naam + " ");


                        naam = @"NLRS_FR_" + (string.IsNullOrEmpty(SoortNaam) ? "" : SoortNaam + " ") + StofNaam + sSchaal + " " + Kijkwijze.ToString().ToLower();
                    }
                    else
                    {
                        string StofNaam = GrondstofEigenschappen == null ? "" : (string.IsNullOrEmpty(GrondstofEigenschappen.Naam) ? "" : GrondstofEigenschappen.Naam + "");
                        naam = @"NLRS_FR_" + (string.IsNullOrEmpty(SoortNaam) ? "" : SoortNaam + " ") + StofNaam + " " + Kijkwijze.ToString().ToLower();
                    }
                }
                else if (IsMateriaal == true & SchaalInNaam == true)
                {
                    naam = naam + " " + sSchaal;
                }
            }
            #endregion arcering

            // Cleaning happens before the suffix is added, so "_gen_bcb" stays intact at the end
            // and Trim can only remove leading whitespace.
            naam = ZenneZo.Utils.VerwijderVerbodenKarakters(naam, '_');
            naam = naam + "_gen_bcb";
            naam = naam.Trim();
            return naam;
        }

        /// <summary>
        /// Same structure as the region name, but the prefix part is "DP_" or "MP_" for drafting or
        /// model patterns, no view kind is added, and the material name directly follows the
        /// prefix. Material "Beton" on a drafting target gives "NLRS_a_DP_beton".
        /// </summary>
        public static string GeefFillPatternNaam(DhRvGrondstofEigenschappen GrondstofEigenschappen, string SoortNaam, FillPatternTarget FPTarget, bool IsArcering, string sSchaal, bool SchaalInNaam, Color massiefKleur, bool IsMateriaal, bool MateriaalOverschrijven)
        {
            string naam = "onbekend";
            string patternNaam = string.Empty;
            string eigenaar = string.Empty;
            string NLSFB = string.Empty;
            if (GrondstofEigenschappen != null & IsMateriaal)
            {
                eigenaar = GrondstofEigenschappen.Naam.ToLower();
                NLSFB = GrondstofEigenschappen.NlSfbTabel3;
            }

            if (string.IsNullOrEmpty(NLSFB)) { NLSFB = "a"; }


            // Any other target leaves the prefix part empty.
            switch (FPTarget)
            {
                case FillPatternTarget.Drafting:
                    patternNaam = @"DP_";
                    break;
                case FillPatternTarget.Model:
                    patternNaam = @"MP_";
                    break;
            }
            naam = @"NLRS_" + (string.IsNullOrEmpty(NLSFB) ? "" : NLSFB + "_") + patternNaam + (string.IsNullOrEmpty(eigenaar) ? "" : eigenaar);

            #region kleur
            if (massiefKleur != null)
            {
                if (MateriaalOverschrijven != true || (IsMateriaal == false && IsArcering == false))
                {
                    string Soortgen = string.Empty;
                    //als het geen materiaal is wordt patroonnaam bepaalt
                    if (IsMateriaal == false)
                    {
                        if (!string.IsNullOrEmpty(SoortNaam))
                        {
                            Soortgen = SoortNaam;
                        }
                        else
                        {
                            Soortgen = "kleurvlak";
                        }
                    }

                    // Colour digits are joined without separators here, so 255,0,0 gives
                    // "rgb(25500)". The material name is followed directly by the kind or "rgb",
                    // with no space.
                    naam = naam + (string.IsNullOrEmpty(Soortgen) ? "" : Soortgen + " ") + "rgb(" + massiefKleur.Red.ToString() + massiefKleur.Green.ToString() + massiefKleur.Blue.ToString() + ")";

                }
            }
            #endregion kleur

            // Replaces before the empty-scale check; a null sSchaal is left as is.
            sSchaal = sSchaal == null ? null : sSchaal.Replace(":", " op ");
            if (IsArcering && !string.IsNullOrEmpty(sSchaal))
            {
                string Soortgen = string.Empty;

                //als het geen materiaal is wordt patroonnaam bepaalt
                if (IsMateriaal == false && MateriaalOverschrijven != true)
                {
                    if (!string.IsNullOrEmpty(SoortNaam))
                    {
                        Soortgen = SoortNaam;
                    }
                    else
                    {
                        Soortgen = "arcering";
                    }
                }
                else if (IsMateriaal == false & MateriaalOverschrijven == true)
                {
                    if (SchaalInNaam == true)
                    {
                        string StofNaam = GrondstofEigenschappen == null ? "" : (string.IsNullOrEmpty(GrondstofEigenschappen.Naam) ? "" : GrondstofEigenschappen.Naam + " ");


                        naam = @"NLRS_" + patternNaam + (string.IsNullOrEmpty(SoortNaam) ? "" : SoortNaam + " ") + StofNaam + sSchaal;
                    }
                    else
                    {
                        string StofNaam = GrondstofEigenschappen == null ? "" : (string.IsNullOrEmpty(GrondstofEigenschappen.Naam) ? "" : GrondstofEigenschappen.Naam + "");
                        naam = @"NLRS_" + patternNaam + (string.IsNullOrEmpty(SoortNaam) ? "" : SoortNaam + " ") + StofNaam;
                    }
                }

                // Drafting patterns get the scale unless the name already contains it or
                // SchaalInNaam is false; model patterns never get it. A material at "1 op 50" with
                // scale in the name ends as "NLRS_a_DP_beton 1 op 50" before cleaning.
                if (FPTarget == FillPatternTarget.Drafting)
                {
                    if (naam.Contains(sSchaal) || !SchaalInNaam)
                    {
                        naam = naam + " " + (string.IsNullOrEmpty(Soortgen) ? "" : Soortgen);
                    }
                    else
                    {
                        naam = naam + " " + (string.IsNullOrEmpty(Soortgen) ? "" : Soortgen + " ") + sSchaal;
                    }
                }
                else
                {
                    naam = naam + " " + (string.IsNullOrEmpty(Soortgen) ? "" : Soortgen);
                }
            }
            // As with region names, cleaning comes before the suffix.
            naam = ZenneZo.Utils.VerwijderVerbodenKarakters(naam, '_');
            naam = naam + "_gen_bcb";
            naam = naam.Trim();
            return naam;
        }

    }
}
