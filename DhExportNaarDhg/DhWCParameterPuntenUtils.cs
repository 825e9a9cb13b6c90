/*
 * Post-processes the text formulas of parameter points. NabewerkingFormules checks the point type
 * and handles each non-empty formula in two steps. First it replaces whole-word variable names
 * with their defining expressions from name=expression strings. Then it resolves each brace group
 * by substituting parameter values, evaluating the result through a throw-away DhGe2DModel and
 * appending it after a separator. Arithmetic points use a minus separator and get one more
 * Parametriseer pass, radius points use a slash, and scale points are only rewritten.
 */
using System;
using System.Collections.Generic;
using DhGeometrie;
using LorsaLin;

namespace DhExportNaarDhg
{
    public class DhWCParameterPuntenUtils
    {
        /// <summary>
        /// The three type checks are independent ifs; each rewrites the formulas on the given point
        /// object itself, and null or empty formulas are left untouched.
        /// </summary>
        public static void NabewerkingFormules(DhGeGeometrie DhGeometrie, List<string> FormuleVariabelen, DhGeParameterPunt GeParameterPunt, DhGeParameters GeParameters)
        {
            if (GeParameterPunt is DhGeParameterRekPunt)
            {
                DhGeParameterRekPunt GeParameterRekPunt = GeParameterPunt as DhGeParameterRekPunt;

                string OriginalX = GeParameterRekPunt.XFormule, OriginalY = GeParameterRekPunt.YFormule, OriginalZ = GeParameterRekPunt.ZFormule;

                if (!string.IsNullOrEmpty(OriginalX))
                {
                    // Variables are substituted first, so names that a variable's expression
                    // brings inside braces can still be resolved to parameter values by
                    // VervangAccolades.
                    GeParameterRekPunt.XFormule = VervangVariabelen(GeParameterRekPunt.XFormule, FormuleVariabelen);
                    GeParameterRekPunt.XFormule = VervangAccolades(DhGeometrie, GeParameterRekPunt.XFormule, "-", GeParameters);
                }
                if (!string.IsNullOrEmpty(OriginalY))
                {
                    GeParameterRekPunt.YFormule = VervangVariabelen(GeParameterRekPunt.YFormule, FormuleVariabelen);
                    GeParameterRekPunt.YFormule = VervangAccolades(DhGeometrie, GeParameterRekPunt.YFormule, "-", GeParameters);
                }
                if (!string.IsNullOrEmpty(OriginalZ))
                {
                    GeParameterRekPunt.ZFormule = VervangVariabelen(GeParameterRekPunt.ZFormule, FormuleVariabelen);
                    GeParameterRekPunt.ZFormule = VervangAccolades(DhGeometrie, GeParameterRekPunt.ZFormule, "-", GeParameters);
                }

                // Only arithmetic points get this extra Parametriseer pass on their rewritten
                // formulas.
                EvalueerParameterPunt(DhGeometrie, GeParameterRekPunt, GeParameters);
            }
            if (GeParameterPunt is DhGeParameterStraalPunt)
            {
                DhGeParameterStraalPunt GeParameterStraalPunt = GeParameterPunt as DhGeParameterStraalPunt;

                string OriginalStraal = GeParameterStraalPunt.Formule;

                if (!string.IsNullOrEmpty(OriginalStraal))
                {
                    GeParameterStraalPunt.Formule = VervangVariabelen(GeParameterStraalPunt.Formule, FormuleVariabelen);
                    // Radius formulas put a slash in front of the evaluated value instead of a
                    // minus.
                    GeParameterStraalPunt.Formule = VervangAccolades(DhGeometrie, GeParameterStraalPunt.Formule, "/", GeParameters);
                }
            }
            if (GeParameterPunt is DhGeParameterSchaalPunt)
            {
                DhGeParameterSchaalPunt GeParameterSchaalPunt = GeParameterPunt as DhGeParameterSchaalPunt;

                string OriginalX = GeParameterSchaalPunt.XFormule, OriginalY = GeParameterSchaalPunt.YFormule, OriginalZ = GeParameterSchaalPunt.ZFormule;

                if (!string.IsNullOrEmpty(OriginalX))
                {
                    GeParameterSchaalPunt.XFormule = VervangVariabelen(GeParameterSchaalPunt.XFormule, FormuleVariabelen);
                    GeParameterSchaalPunt.XFormule = VervangAccolades(DhGeometrie, GeParameterSchaalPunt.XFormule, "-", GeParameters);
                }
                if (!string.IsNullOrEmpty(OriginalY))
                {
                    GeParameterSchaalPunt.YFormule = VervangVariabelen(GeParameterSchaalPunt.YFormule, FormuleVariabelen);
                    GeParameterSchaalPunt.YFormule = VervangAccolades(DhGeometrie, GeParameterSchaalPunt.YFormule, "-", GeParameters);
                }
                if (!string.IsNullOrEmpty(OriginalZ))
                {
                    GeParameterSchaalPunt.ZFormule = VervangVariabelen(GeParameterSchaalPunt.ZFormule, FormuleVariabelen);
                    GeParameterSchaalPunt.ZFormule = VervangAccolades(DhGeometrie, GeParameterSchaalPunt.ZFormule, "-", GeParameters);
                }
            }
        }

        /// <summary>
        /// Each entry is read as name=expression, and entries without '=' are skipped. The trimmed
        /// text to the left of the first '=' is searched for in the formula, and each match that
        /// stands as a whole word is replaced by the text to the right, in parentheses. Entries are
        /// applied in list order, so a later entry can rewrite names that an earlier one brought
        /// in.
        /// </summary>
        private static string VervangVariabelen(string Formule, List<string> FormuleVariabelen)
        {
            if (FormuleVariabelen != null)
            {
                for (int i = 0; i < FormuleVariabelen.Count; i++)
                {
                    string FormuleVariabele = FormuleVariabelen[i];
                    int DeEerste;
                    string VariabeleNaamLinks, VariabeleNaamRechts;
                    char MogelijkeTekenRechtsVan, MogelijkeTekenLinksVan;
                    int TekenIndex = -1;

                    DeEerste = 0;
                    DeEerste = FormuleVariabele.IndexOf("=");

                    if (DeEerste >= 0)
                    {
                        VariabeleNaamLinks = FormuleVariabele.Substring(0, DeEerste);
                        VariabeleNaamLinks = VariabeleNaamLinks.Trim();

                        // Takes everything after the first '=' without trimming, so "b = 2*a"
                        // gives " 2*a" and then "( 2*a)".
                        VariabeleNaamRechts = FormuleVariabele.Substring(FormuleVariabele.Length - (FormuleVariabele.Length - (DeEerste + 1)));
                        VariabeleNaamRechts = "(" + VariabeleNaamRechts + ")";

                        TekenIndex = -1;
                        TekenIndex = Formule.IndexOf(VariabeleNaamLinks, 0);

                        while (TekenIndex != -1)
                        {
                            MogelijkeTekenLinksVan = '-';
                            if ((TekenIndex - 1) >= 0)
                            {
                                MogelijkeTekenLinksVan = Formule[TekenIndex - 1];
                            }
                            MogelijkeTekenRechtsVan = '-';
                            if (Formule.Length > TekenIndex + VariabeleNaamLinks.Length)
                            {
                                MogelijkeTekenRechtsVan = Formule[TekenIndex + VariabeleNaamLinks.Length];
                            }

                            // A match counts only when neither neighbour is an ASCII letter;
                            // digits, underscores, other signs and the ends of the string all
                            // count as boundaries. With entry b=2*a, the formula b+ab becomes
                            // (2*a)+ab, because the b in ab has a letter on its left.
                            if (((MogelijkeTekenRechtsVan < 'a') || (MogelijkeTekenRechtsVan > 'z')) &&
                                ((MogelijkeTekenLinksVan < 'a') || (MogelijkeTekenLinksVan > 'z')) &&
                                ((MogelijkeTekenRechtsVan < 'A') || (MogelijkeTekenRechtsVan > 'Z')) &&
                                ((MogelijkeTekenLinksVan < 'A') || (MogelijkeTekenLinksVan > 'Z')))
                            {
                                Formule = Formule.Remove(TekenIndex, VariabeleNaamLinks.Length);
                                Formule = Formule.Insert(TekenIndex, VariabeleNaamRechts);
                                // Jumping past the inserted text stops the loop from finding the
                                // name again inside its own replacement.
                                TekenIndex += VariabeleNaamRechts.Length;
                            }
                            else
                            {
                                // A rejected match moves on by one character, so the next search
                                // cannot return the same index.
                                TekenIndex++;
                            }

                            TekenIndex = Formule.IndexOf(VariabeleNaamLinks, TekenIndex);
                        }
                    }
                }
            }

            return Formule;
        }

        private static bool VervangParameterNaam(string Expressie, string ParameterNaam, string NieuweParameterNaam)
        {
            bool Resultaat = false;

            int vanaf = 0, TekenIndex = 0;
            char tekenrechts;

            while (TekenIndex != -1)
            {
                tekenrechts = '-';
                TekenIndex = Expressie.IndexOf(ParameterNaam, vanaf);

                if (TekenIndex != -1)
                {
                    char tekenlinks = '-';
                    if ((TekenIndex - 1) >= 0)
                    {
                        tekenlinks = Expressie[TekenIndex - 1];
                    }

                    if (Expressie.Length > TekenIndex + ParameterNaam.Length)
                    {
                        tekenrechts = Expressie[TekenIndex + ParameterNaam.Length];
                    }

                    if (((tekenrechts < 'a') || (tekenrechts > 'z')) && ((tekenlinks < 'a') || (tekenlinks > 'z')) &&
                        ((tekenrechts < 'A') || (tekenrechts > 'Z')) && ((tekenlinks < 'A') || (tekenlinks > 'Z')))
                    {
                        Expressie.Remove(TekenIndex, ParameterNaam.Length);
                        Expressie.Insert(TekenIndex, NieuweParameterNaam);
                        vanaf = TekenIndex + NieuweParameterNaam.Length;
                        Resultaat = true;
                    }
                    else
                    {
                        vanaf = TekenIndex + 1;
                    }
                }
            }

            return Resultaat;
        }

        /// <summary>
        /// Resolves brace groups one at a time, always the last '{' with the first '}' after it, so
        /// nested groups are done innermost first. Inside a group, each whole-word parameter name
        /// is replaced by its value and the text is evaluated. The pair is then rewritten as the
        /// original inner text, the separator and the result, or the substituted text when
        /// evaluation gives -1.
        /// </summary>
        private static string VervangAccolades(DhGeGeometrie DhGeometrie, string Formule, string TussenTeken, DhGeParameters GeParameters)
        {
            int LINKSAF = 0;
            int RECHTSAF = 0;
            int DE_LAATSTE = 0;
            int TekenIndex;

            while ((LINKSAF >= 0) && (RECHTSAF >= 0))
            {
                TekenIndex = 0;

                DE_LAATSTE = 0;
                DE_LAATSTE = Formule.LastIndexOf('{');
                LINKSAF = DE_LAATSTE;
                RECHTSAF = (LINKSAF >= 0) ? Formule.IndexOf('}', LINKSAF) : -1;

                // A '{' without a later '}', or no '{' at all, ends the loop and leaves that text
                // as it is.
                if ((LINKSAF == -1) || (RECHTSAF == -1)) break;

                // Inner text without the braces; for "2*{a}", LINKSAF is 2, RECHTSAF is 4 and this
                // gives "a".
                string ConstanteExpressie = Formule.Substring(LINKSAF + 1, (RECHTSAF - 1) - LINKSAF);

                double Value;
                int TekenIndexInner;
                string VariabeleNaam;
                char MogelijkeTekenLinksVan, MogelijkeTekenRechtsVan;
                // Each parameter is searched for across the whole inner text in collection order,
                // using the same whole-word test as VervangVariabelen.
                for (int j = 0; j < GeParameters.Count; j++)
                {
                    DhGeParameter Parameter = GeParameters[j];

                    TekenIndexInner = 0;
                    while (TekenIndexInner != -1)
                    {
                        VariabeleNaam = Parameter.Naam;
                        TekenIndexInner = ConstanteExpressie.IndexOf(VariabeleNaam, TekenIndexInner);

                        if (TekenIndexInner != -1)
                        {
                            MogelijkeTekenLinksVan = '-';
                            if ((TekenIndexInner - 1) >= 0)
                            {
                                MogelijkeTekenLinksVan = ConstanteExpressie[TekenIndexInner - 1];
                            }
                            MogelijkeTekenRechtsVan = '-';
                            if (ConstanteExpressie.Length > TekenIndexInner + VariabeleNaam.Length)
                            {
                                MogelijkeTekenRechtsVan = ConstanteExpressie[TekenIndexInner + VariabeleNaam.Length];
                            }

                            if (((MogelijkeTekenRechtsVan < 'a') || (MogelijkeTekenRechtsVan > 'z')) &&
                                ((MogelijkeTekenLinksVan < 'a') || (MogelijkeTekenLinksVan > 'z')) &&
                                ((MogelijkeTekenRechtsVan < 'A') || (MogelijkeTekenRechtsVan > 'Z')) &&
                                ((MogelijkeTekenLinksVan < 'A') || (MogelijkeTekenLinksVan > 'Z')))
                            {
                                string Waarde = Convert.ToString(Parameter.Waarde);
                                // Convert.ToString follows the current culture, so a comma decimal
                                // separator becomes a dot; one Replace already changes every
                                // comma, so this loop runs at most once.
                                while (Waarde.IndexOf(',') >= 0)
                                {
                                    Waarde = Waarde.Replace(',', '.');
                                }
                                ConstanteExpressie = ConstanteExpressie.Remove(TekenIndexInner, VariabeleNaam.Length).Insert(TekenIndexInner, Waarde);
                                TekenIndexInner = TekenIndexInner + Waarde.Length;
                            }
                            else
                            {
                                TekenIndexInner++;
                            }
                        }
                    }
                }

                // EvalueerConstanteExpressie uses -1 to signal failure, so an expression that
                // really evaluates to -1 is also kept as text.
                Value = EvalueerConstanteExpressie(DhGeometrie, ConstanteExpressie);

                if (Value != -1)
                {
                    ConstanteExpressie = Convert.ToString(Value);

                    while (ConstanteExpressie.IndexOf(',') >= 0)
                    {
                        ConstanteExpressie = ConstanteExpressie.Replace(',', '.');
                    }
                }

                // The separator goes in front of the new text, which is inserted just before '}',
                // and then '}' and '{' are removed while the inner text stays. With separator '-'
                // and a result of 3, "2*{a}" becomes "2*a-3".
                ConstanteExpressie = TussenTeken + ConstanteExpressie;
                Formule = Formule.Insert(RECHTSAF, ConstanteExpressie);
                Formule = Formule.Remove(RECHTSAF + ConstanteExpressie.Length, 1);
                Formule = Formule.Remove(LINKSAF, 1);

                // After the removals, the new segment ends at RECHTSAF + length - 2, so this test
                // is false only when the segment starts at index 0 and reaches the end of the
                // formula. Otherwise it gets parentheses: "2*a-3" becomes "2*(a-3)", while "{a}"
                // alone becomes "a-3" without them.
                if ((RECHTSAF + ConstanteExpressie.Length - 1 != Formule.Length) || (LINKSAF > 0))
                {
                    // The closing parenthesis is inserted first so that LINKSAF still marks the
                    // segment start when the opening one goes in.
                    Formule = Formule.Insert(RECHTSAF + ConstanteExpressie.Length - 1, ")");
                    Formule = Formule.Insert(LINKSAF, "(");
                }
            }
            return Formule;
        }

        /// <summary>
        /// Places the expression as the X formula of an arithmetic point at the origin, in a model
        /// after a plain point at (1,1,1), and runs Parametriseer with an empty parameter set. It
        /// reads back the x of the returned model's first element minus 1 and returns -1 when
        /// Parametriseer gives null.
        /// </summary>
        private static double EvalueerConstanteExpressie(DhGeGeometrie dhGeometrie, string ConstanteExpressie)
        {
            double Value = -1;

            DhGeParameters Parameters = new DhGeParameters();
            DhGeParameterRekPunt RekPunt = new DhGeParameterRekPunt();
            RekPunt.Punt = new DhGePunt(0, 0, 0);
            RekPunt.SchaalSet = new DhGeSchaalSet(true);

            RekPunt.XFormule = ConstanteExpressie;

            DhGe0DElement Punt2 = new DhGe0DElement();
            Punt2.Punt = new DhGePunt(1, 1, 1);
            Punt2.SchaalSet = new DhGeSchaalSet(true);

            DhResultaat Resultaat = new DhResultaat();

            DhGe2DModel Embf = new DhGe2DModel();
            Embf.Add(Punt2);
            Embf.Add(RekPunt);

            Embf = Embf.Parametriseer(Parameters, Resultaat);
            if (Embf != null)
            {
                Value = ((Embf[0] as DhGe0DElement).Punt.x - 1);
            }

            return Value;
        }

        /// <summary>
        /// Runs the already rewritten formulas through Parametriseer with the caller's parameters
        /// on a new point that holds only copies of those formulas and a fresh scale set; the given
        /// point object is never added to the model, and the method returns true whenever it
        /// completes.
        /// </summary>
        private static bool EvalueerParameterPunt(DhGeGeometrie dhGeometrie, DhGeParameterRekPunt GeParameterRekPunt, DhGeParameters GeParameters)
        {
            DhGeParameterRekPunt RekPunt = new DhGeParameterRekPunt();
            DhResultaat Resultaat = new DhResultaat();

            RekPunt.XFormule = GeParameterRekPunt.XFormule;
            RekPunt.YFormule = GeParameterRekPunt.YFormule;
            RekPunt.ZFormule = GeParameterRekPunt.ZFormule;
            RekPunt.SchaalSet = new DhGeSchaalSet(true);

            DhGe2DModel DhModel = new DhGe2DModel();
            DhModel.Add(RekPunt);

            DhModel.Parametriseer(GeParameters, Resultaat);

            return true;
        }
    }
}
