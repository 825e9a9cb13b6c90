/*
 * Renumbers the grid labels in the "STRAM" model definitions of a copy of a geometry and returns
 * that copy. Numeric labels are shifted by a number offset, and single capital letters are shifted
 * by a letter offset, optionally after being mirrored. Each relabelled text element shown in 3D is
 * replaced by a placement of a shared definition named after its new text. On first use, that
 * definition is built from the text's font outlines: each outline becomes a filled surface placed
 * under the "STRAMIENTEKST" definition.
 */
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using static System.Net.Mime.MediaTypeNames;
using EvviFen;
using TelroRix;

namespace CylaZo.Geometrie.Pijplijn;

public class StramienAanpasser
{
    public static DhGeGeometrie PasStramienAan(DhGeGeometrie geometrie, Dictionary<string, object> invoerWaardes)
    {
        int hoogte = 500;
        // Each value has to be boxed as the type it is cast to here (int, or string for
        // "Gespiegeld"), or the cast throws. A missing key falls back to the default.
        int cijferOffset = invoerWaardes.ContainsKey("CijferOffset") ? (int)invoerWaardes["CijferOffset"] : 0;
        int letterOffset = invoerWaardes.ContainsKey("LetterOffset") ? (int)invoerWaardes["LetterOffset"] : 0;
        bool omdraaien = (invoerWaardes.ContainsKey("Gespiegeld") ? (string)invoerWaardes["Gespiegeld"] : "Nee") == "Ja";
        int groottePerStramienMm = invoerWaardes.ContainsKey("TekstGrootte") ? (int)invoerWaardes["TekstGrootte"] : 6000;

        int? letterOmdraaien = null;

        DhGeGeometrie copy = geometrie.Copy() as DhGeGeometrie;

        if (omdraaien)
        {
            // Collects the single-letter labels of STRAM definitions that are placed in the 3D
            // model or in a section, in alphabetical order.
            IEnumerable<char> maxLetter = from a in
                                              (from modelDef in copy.ModelDefinities
                                               where modelDef.Code.StartsWith("STRAM") && geometrie.Model3D.OfType<DhGeModelPlaatsing>().Concat(geometrie.Snedes.SelectMany(snede => snede.OfType<DhGeModelPlaatsing>())).Any(plaatsing => plaatsing.Code == modelDef.Code)
                                               from tekstElement in modelDef.Elementen.OfType<DhGeTekstElement>()
                                               select new { modelDef, tekstElement })
                                          where Regex.IsMatch(a.tekstElement.Tekst, "^[A-Z]$")
                                          orderby a.tekstElement.Tekst[0]
                                          select a.tekstElement.Tekst[0];
            // The sum of the lowest and highest letter lets each letter be mirrored by
            // subtraction: for labels A to D the sum is 65 + 68 = 133, so B (66) becomes 133 − 66
            // = 67, which is C.
            letterOmdraaien = maxLetter.FirstOrDefault() + maxLetter.LastOrDefault();
        }

        // ToList takes a snapshot because definitions are added inside the loop, and the added
        // "STRAMIENTEKST_" codes also start with "STRAM".
        foreach (IDhGeModelDefinitie modelDefinitie in copy.ModelDefinities.ToList())
        {
            if (!modelDefinitie.Code.StartsWith("STRAM"))
            {
                continue;
            }

            // ToList is needed because the element list is modified by Insert and Remove inside
            // this loop.
            foreach (DhGeTekstElement teksElement in modelDefinitie.Elementen.OfType<DhGeTekstElement>().ToList())
            {
                // Only a single capital letter, or a number of one or more digits, is
                // renumbered. Other labels stay as they are and keep their text element.
                if (!Regex.IsMatch(teksElement.Tekst, "^([A-Z]|\\d+)$")) continue;
                teksElement.Tekst = Doornummeren(teksElement.Tekst, cijferOffset, letterOffset, letterOmdraaien);

                // Text not shown in 3D keeps its renumbered text element.
                if (!teksElement.AfbeeldenIn3D) continue;

                int index = modelDefinitie.Elementen.IndexOf(teksElement);
                string stramienTekstCode = "STRAMIENTEKST_" + teksElement.Tekst;

                DhGe2DVormvastePlaatsing vormvastePlaatsing;

                // One shared definition per label text: a second element with the same new text
                // reuses the definition built for the first one.
                if (copy.ModelDefinities[stramienTekstCode] == null)
                {
                    DhGe2DVormvasteDefinitie vormVasteDefinitie = new DhGe2DVormvasteDefinitie(stramienTekstCode);

                    List<DhGeOppervlak> lstTekstOppervlakken = GeefTekstOppervlakken(teksElement, groottePerStramienMm);
                    foreach (DhGeOppervlak oppervlak in lstTekstOppervlakken)
                    {
                        string code_Vlakvormig = "STRAMIENTEKST";
                        VoegStramienTekstModelDefinitieToeIndienNodig(copy, code_Vlakvormig);
                        DhGe2DVlakvormigePlaatsing vlakPlaatsing = new DhGe2DVlakvormigePlaatsing(code_Vlakvormig, oppervlak, new DhGeSchaalSet(true));
                        vlakPlaatsing.HoogteInfo = new DhGeHoogteInfo(0, hoogte);
                        vlakPlaatsing.Laag = teksElement.Laag;
                        vormVasteDefinitie.Elementen.Add(vlakPlaatsing);
                    }

                    copy.ModelDefinities.Add(vormVasteDefinitie);
                }

                vormvastePlaatsing = new(stramienTekstCode, teksElement.BasisVlak.NaarGlobaal, new DhGeSchaalSet(true));

                // Inserting at the old index before removing the text element keeps the
                // replacement in the same position in the element list.
                modelDefinitie.Elementen.Insert(index, vormvastePlaatsing);
                modelDefinitie.Elementen.Remove(teksElement);
            }
        }
        return copy;
    }

    private static void VoegStramienTekstModelDefinitieToeIndienNodig(DhGeGeometrie copy, string code)
    {
        // The lookup returns null for an unknown code, so the style and definition are added only
        // on the first call, even though this is called once per surface.
        if (copy.ModelDefinities[code] == null)
        {
            DhGeTekenStijl stijl = new DhGeTekenStijl();
            stijl.VlakStijl.Add(
                new DhGeVlakMassief(Color.Black, new DhGeSchaalSet(true))
            );
            // The style is added first, so the offset placement below can refer to it through its
            // ObjectId.
            copy.AfbeeldDefinities.Add(stijl);

            DhGe2DVlakvormigeDefinitie vlakPlaatsingDefinitie = new DhGe2DVlakvormigeDefinitie(code);
            DhGeElementen elementen = vlakPlaatsingDefinitie.Elementen;

            DhGe2DOffsetPlaatsing offsetPlaatsing = new DhGe2DOffsetPlaatsing()
            {
                TotOffset = 1000,
                SchaalSet = new DhGeSchaalSet(true),
                StijlObjectId = stijl.ObjectId,
                Laag = new DhGeLaag("NLSfb 00"),
                AfbeeldenIn3D = true,
                AfbeeldenIn2D = true,

                HoogteInfo = new DhGeHoogteInfo()
                {
                    ElementHoogteVariabel = true
                },
                Kleur = Color.Black,
            };

            elementen.Add(offsetPlaatsing);

            copy.ModelDefinities.Add(vlakPlaatsingDefinitie);
        }
    }

    /// <summary>
    /// Letters are mirrored first and then shifted. For example, B with mirror sum 133 and letter
    /// offset 1 becomes C, then D. Text that is not a single capital letter is parsed as an
    /// integer.
    /// </summary>
    private static string Doornummeren(string tekstElementTekst, int cijferOffset, int letterOffset, int? omdraaien)
    {
        if (tekstElementTekst.Length == 1 && tekstElementTekst[0] >= 'A' && tekstElementTekst[0] <= 'Z')
        {
            // Hier is sprake van een letter
            string nieuweTekst = tekstElementTekst;
            if (omdraaien != null)
            {
                nieuweTekst = new string((char)(omdraaien - tekstElementTekst[0])!, 1);
            }

            return new string((char)(nieuweTekst[0] + letterOffset), 1);
        }
        else
        {
            // Hier is sprake van een getal.
            bool beginNullen = tekstElementTekst.StartsWith("0");
            int getal = int.Parse(tekstElementTekst) + cijferOffset;
            // A leading zero is kept only while the result has one digit. "07" with offset 2 gives
            // "09", and "07" with offset 5 gives "12".
            return getal < 10 & beginNullen ? $"0{getal}" : getal.ToString();
        }
    }

    /// <summary>
    /// Sorts the outline polygons by their left edge. A polygon starts a new surface unless it
    /// overlaps the bounding box of the current surface, in which case it is added to that surface
    /// as a hole. For "0", the outer contour comes first and the inner contour becomes its hole.
    /// </summary>
    private static List<DhGeOppervlak> GeefTekstOppervlakken(DhGeTekstElement tekst, int tekstGrootte)
    {
        List<DhGePolygoon> letters = GeefTekstOutlines(tekst, tekstGrootte)
            .Select(punten =>
            {
                DhGePolygoon polygoon = new DhGePolygoon(punten);
                polygoon.Sluit();
                polygoon.Opschonen();
                return polygoon;
            })
            .OrderBy(polygoon => polygoon.BoundingBox.XMin)
            .ToList();

        var tekstOppervlakken = new List<DhGeOppervlak>();
        DhGeOppervlak oppervlak = null;

        foreach (DhGePolygoon letter in letters)
        {
            if (oppervlak == null || !oppervlak.BoundingBox.Overlapt(letter.BoundingBox))
            {
                oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), letter);
                tekstOppervlakken.Add(oppervlak);
            }
            else
            {
                oppervlak.Gaten.Add(letter);
            }
        }

        return tekstOppervlakken;
    }

    private static List<DhGePunten> GeefTekstOutlines(DhGeTekstElement tekst, int tekstGrootte)
    {
        GraphicsPath graphicsPath = new GraphicsPath();

        StringFormat stringformat = StringFormat.GenericDefault;
        // Left and right alignment map to Near and Far. Any other alignment is centred.
        stringformat.Alignment = tekst.HorizontaleUitlijning == DhGeHorizontaleUitlijning.Links ? StringAlignment.Near
            : tekst.HorizontaleUitlijning == DhGeHorizontaleUitlijning.Rechts ? StringAlignment.Far
            : StringAlignment.Center;

        graphicsPath.AddString(tekst.Tekst, tekst.TekstStijl.GeefFontFamily(),
            (int)tekst.TekstStijl.GeefFont().Style, tekstGrootte, new PointF(0F, 0F), stringformat);

        Matrix matrix = new Matrix();
        // For example, a text size of 6000 and a style height of 300 mm give an offset of −10.
        float offset = -tekstGrootte / (float)tekst.TekstStijl.HoogteInMm / 2;
        matrix.Translate(offset, tekstGrootte);
        matrix.Scale(1, -1); // 'Mirror' aan de x-as om goede oriëntatie te maken (rechtop zetten)
        // Flatten turns the glyph curves into straight segments and applies the matrix to them.
        // The matrix flips Y so that the text, laid out with Y pointing down, ends up upright.
        graphicsPath.Flatten(matrix);

        // Zet nu de resulterende letter om naar een polygoon
        PointF[] punten = graphicsPath.PathPoints;
        byte[] typen = graphicsPath.PathTypes;

        var resultaatOpties = new List<DhGePunten>();

        var resultaat = new DhGePunten();
        for (int i = 0; i < typen.Length; i++)
        {
            DhGePunt punt = new DhGePunt(punten[i].X, punten[i].Y, 0);
            resultaat.Add(punt);

            // 0x80 is the CloseSubpath flag in GDI+ path types. It ends one glyph contour, which
            // is closed by repeating its first point and then stored.
            if ((typen[i] & 0x80) != 0)
            {
                resultaat.Add(resultaat[0]);
                resultaatOpties.Add(resultaat);
                resultaat = new DhGePunten();
            }
        }
        return resultaatOpties;
    }
}
