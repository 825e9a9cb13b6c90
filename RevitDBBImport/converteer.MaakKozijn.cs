/*
 * Builds a door or window family from a chosen family template and then saves it and loads it into
 * the project. MaakKozijn takes the user's template choice and checks which variant parameters the
 * template carries. It renames the nested "3Dvorm" family, flattens the opening outline into a
 * profile (or builds a rectangle from the width and height properties) and writes the size,
 * identity and link parameters. It then generates the 3D geometry and creates the variant types.
 * All steps share one Transaction held in the transaction field, which is started and committed
 * several times. Revit calls that must run outside a transaction, such as drawing the profiles and
 * generating the 3D data, are placed between a Commit and the next Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenneZo;
using Autodesk.Revit.DB;
using AlroVik;
using DhGeometrie;
using DhRevitDBBCommon.Family;
using DhGeometrieBewerkingen;
using DhObject;

// BCB naar Revit
// Maakt kozijn-geometrie in BCB-familie na aanmaken van BCB-familie

namespace RevitDBBImport
{
    public partial class converteer
    {
        // functies

        /// <summary>
        /// Maakt een kozijngeometrie (family) aan in Revit
        /// </summary>
        public FamilySymbol MaakKozijn(out bool ParametersGezet)
        {
            Document T_projectDoc = null;

            ParametersGezet = false;
            FamilySymbol teller;
            // The timer is disposed when the using block ends, and that includes each early return
            // of null below.
            using (var Tijd = new PerfTimer("converteer.MaakKozijn"))
            {
                T_projectDoc = GetTemplateEnLaadDocument("");
                // These category names and file-name patterns limit what the template dialog
                // offers: the first list by family category, the second by .rft file name.
                List<string> categorieNamen = new List<string>()
                {
                    "BCB Kozijn",
                    "BCB Deur",
                    "BCB Deur 3D",
                    "BCB Deur_Op de dag omgekeerd"
                };
                var SjabloonBestandsNaam = new List<string>()
                {
                    "BUR Kozijn*.rft",
                    "BUR Deur*.rft",
                    "BCB Kozijn*.rft",
                    "BCB Deur*.rft",
                    "SOLRADEX Kozijn*.rft",
                    "SOLRADEX Deur*.rft",
                };


                var kiesgelukt = false;
                // The dialog returns the chosen template as a string, and an empty result means
                // nothing was chosen. In that case the method ends with null and ParametersGezet
                // stays false.
                var T_TinkTemplate = ShowFamilyTemplateDialog.ToonDialoogFamilyTemplates(ProjectDocument, "Kies de gewenste kozijn-aansluiting", out kiesgelukt, DefaultKozijnSjabloon, Bericht, "", categorieNamen, SjabloonBestandsNaam, 25);
                if (string.IsNullOrEmpty(T_TinkTemplate))
                {
                    return null;
                }
                // The chosen template replaces the document loaded just above. If loading fails,
                // the method returns null before any transaction is created.
                T_projectDoc = GetTemplateEnLaadDocument(T_TinkTemplate);
                // The out value kiesgelukt from the dialog decides whether materials are assigned
                // by category.
                MateriaalByCategory = kiesgelukt;

                if (T_projectDoc == null)
                {
                    return null;
                }

                try
                {
                    var categoryId = T_projectDoc.OwnerFamily.FamilyCategory.Id;
                    // Only door templates (built-in Doors category) switch the message to IFCDOOR
                    // and clear FileName, so the family name is regenerated.
                    if (categoryId.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                    {
                        GenereerFamilyNaamOpnieuw= true;
                        Bericht.IFCKlasse = "IFCDOOR";
                        Bericht.RevitCategory = "Doors";

                        this.FileName = string.Empty;
                    }
                }
#pragma warning disable CS0168 // De variabele wordt waarschijnlijk nooit weergegeven
                catch (Exception e)
#pragma warning restore CS0168 // De variabele wordt waarschijnlijk nooit weergegeven
                {
                    // Any exception while reading the owner family's category is caught and
                    // ignored, so the family keeps the non-door message settings and processing
                    // goes on.
                    string dummy = e.Message;
                }

                // The type name is copied so that ControleerSpecifiekeParameters can append a
                // direction code to it by ref without changing FamilyTypeNaam itself.
                string localFamilyTypeNaam = FamilyTypeNaam;
                ControleerSpecifiekeParameters(T_projectDoc, ref localFamilyTypeNaam);

                // The same Transaction object, kept in the shared transaction field, is committed
                // and restarted several times below, so each document change must fall between a
                // Start and its Commit.
                transaction = new Transaction(T_projectDoc, FamilyNaam);
                {
                    stat = transaction.Start();
                    // The name that ZetFamilyType returns replaces the local type name. That
                    // returned name is the one later passed to MaakVariantFamilyType.
                    localFamilyTypeNaam = ZetFamilyType(T_projectDoc, out _, false, localFamilyTypeNaam);
                    ZetOmschrijving(T_projectDoc, "");

                    FamilyInstance conversie3DInstance = null;
                    // Every nested instance is scanned, so if several are named "3Dvorm" (compared
                    // without regard to case), the last one found wins.
                    foreach (FamilyInstance element in Utils.GetElementsOfType(T_projectDoc, typeof(FamilyInstance)))
                    {
                        if (element.Name.Equals("3Dvorm", StringComparison.CurrentCultureIgnoreCase))
                        {
                            conversie3DInstance = element;
                        }
                    }


                    if (conversie3DInstance != null)
                    {
                        // A nested family name is rebuilt from the naming settings only when those
                        // settings describe this same family. Otherwise "_3D" is appended, so
                        // family "K01" gives nested family "K01_3D".
                        if (FamilynameOpbouw != null && this.FamilyNaam == FamilynameOpbouw.FamilyName)
                        {
                            FamilyNameOpbouw T_FamilyNameOpbouwLokaal = new FamilyNameOpbouw();
                            T_FamilyNameOpbouwLokaal.CopyFrom(FamilynameOpbouw);
                            T_FamilyNameOpbouwLokaal.Omschrijving = T_FamilyNameOpbouwLokaal.Omschrijving + "_3D";
                            if (T_projectDoc.OwnerFamily.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                                T_FamilyNameOpbouwLokaal.CategoryCode = "_DO";
                            else if (T_projectDoc.OwnerFamily.FamilyCategory.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                                T_FamilyNameOpbouwLokaal.CategoryCode = "_WIN";

                            // The copy gets a category code matching the owner family, _DO for
                            // Doors and _WIN for Windows, and its name is rebuilt from that copy
                            // so the shared FamilynameOpbouw is left unchanged.
                            T_FamilyNameOpbouwLokaal.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Dialoog;
                            T_FamilyNameOpbouwLokaal.HerbouwFamilyName(false, true);
                            string localFamilyNaam = T_FamilyNameOpbouwLokaal.FamilyName;
                            conversie3DInstance.Symbol.Family.Name = localFamilyNaam; //zet de family van het 3D-object goed
                        }
                        else
                            conversie3DInstance.Symbol.Family.Name = FamilyNaam + "_3D";

                    }
                    // The rename is committed here because the profile drawing further down runs
                    // while no transaction is active.
                    stat = transaction.Commit();

                    Utils.MToF(800);
                    GatDefinitieInformatie koGAT_b = null;
                    GatDefinitieInformatie koGAT_s = null;
                    GatDefinitieInformatie koGAT_bs = null;
                    FamilyManager T_FamilyManager = T_projectDoc.FamilyManager;

                    // geefKozijnOpeningAfmetingen fills up to three opening definitions by ref.
                    // When it returns false, all geometry and size parameters are skipped and only
                    // the transaction is restarted.
                    if (this.geefKozijnOpeningAfmetingen(T_projectDoc, ref koGAT_b, ref koGAT_s, ref koGAT_bs))
                    {
                        CurveArray curves = null;
                        // The defaults come from MToF(100) and are kept when no opening definition
                        // is filled. The outline, length and width come from the first non-null
                        // definition, in the order koGAT_b, koGAT_s, koGAT_bs.
                        double totaleLengte = Utils.MToF(100); // Max(hoogte, diepte)
                        double totaleBreedte = Utils.MToF(100);
                        double kozijnHoogte = Utils.MToF(100);
                        if (koGAT_b != null)
                        {
                            curves = koGAT_b.openbreekPolygoon;
                            totaleLengte = Math.Max(koGAT_b.hoogte, koGAT_b.diepte);
                            totaleBreedte = koGAT_b.breedte;
                        }
                        else if (koGAT_s != null)
                        {
                            curves = koGAT_s.openbreekPolygoon;
                            totaleLengte = Math.Max(koGAT_s.hoogte, koGAT_s.diepte);
                            totaleBreedte = koGAT_s.breedte;
                        }
                        else if (koGAT_bs != null)
                        {
                            curves = koGAT_bs.openbreekPolygoon;
                            totaleLengte = Math.Max(koGAT_bs.hoogte, koGAT_bs.diepte);
                            totaleBreedte = koGAT_bs.breedte;
                        }
                        // kozijnHoogte ends up as the largest hoogte among the filled definitions,
                        // but never below the MToF(100) default.
                        if (koGAT_b != null && koGAT_b.hoogte > kozijnHoogte)
                        {
                            kozijnHoogte = koGAT_b.hoogte;
                        }
                        if (koGAT_s != null && koGAT_s.hoogte > kozijnHoogte)
                        {
                            kozijnHoogte = koGAT_s.hoogte;
                        }
                        if (koGAT_bs != null && koGAT_bs.hoogte > kozijnHoogte)
                        {
                            kozijnHoogte = koGAT_bs.hoogte;
                        }

                        bool normalizeRotation = false;
                        Autodesk.Revit.DB.Transform transform = RevitVersieOndersteuning.createTranslationTransform(XYZ.Zero);
                        XYZ firstLinePoint = null, secondLinePoint = null;
                        // Each later line is compared with the first line's end-point Z values. As
                        // soon as one differs, the outline is taken to stand upright and the
                        // search stops.
                        if (curves != null && curves.Size > 2)
                        {
                            foreach (Curve curve in curves)
                            {
                                if (curve is Line)
                                {
                                    Line firstLine = curve as Line;
                                    if (firstLinePoint == null)
                                    {
                                        firstLinePoint = firstLine.GetEndPoint(0);
                                        secondLinePoint = firstLine.GetEndPoint(1);
                                    }
                                    else
                                    {
                                        XYZ pt11 = firstLine.GetEndPoint(0);
                                        XYZ pt22 = firstLine.GetEndPoint(1);
                                        if (pt11.Z != firstLinePoint.Z || pt22.Z != secondLinePoint.Z)
                                        {
                                            // A rotation of -90 degrees about the X axis turns an
                                            // upright outline into one lying flat. It maps (x, y,
                                            // z) to (x, z, -y), so the point (0.5, 0, 2) becomes
                                            // (0.5, 2, 0), and the height then lies along Y.
                                            transform = RevitVersieOndersteuning.createRotationTransform(new XYZ(0, 0, 0), new XYZ(1, 0, 0), -Math.PI / 2);
                                            normalizeRotation = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        double waardeHoogteVanParameter = 0;
                        double waardeBreedteVanParameter = 0;
                        // The height and width properties are only read for an outline that was
                        // not rotated. For a rotated outline both values stay 0, so the 80% check
                        // and the rectangle fallback below never apply.
                        if (!normalizeRotation)
                        {
                            // The height is looked up by name in the order hoogte, inbouwhoogte,
                            // lengte. The same variable is then reused for the width, looked up as
                            // breedte and then inbouwbreedte, and the width is only read when a
                            // height was found.
                            EigenschapDh heightParameter = BCBEigenschappen.Eigenschappen.Where(cata => cata.NaamEx == ("hoogte")).FirstOrDefault();
                            if (heightParameter == null)
                                heightParameter = BCBEigenschappen.Eigenschappen.Where(cata => cata.NaamEx == ("inbouwhoogte")).FirstOrDefault();
                            if (heightParameter == null)
                                heightParameter = BCBEigenschappen.Eigenschappen.Where(cata => cata.NaamEx == ("lengte")).FirstOrDefault();

                            if (heightParameter != null)
                            {
                                heightParameter.GeefDoubleWaarde(heightParameter.Waarde, out waardeHoogteVanParameter);
                                // Math.Abs keeps a negative stored value from producing a negative
                                // rectangle size.
                                waardeHoogteVanParameter = Math.Abs(waardeHoogteVanParameter);
                                firstLinePoint = null;
                                secondLinePoint = null;
                                heightParameter = BCBEigenschappen.Eigenschappen.Where(cata => cata.NaamEx == ("breedte")).FirstOrDefault();
                                if (heightParameter == null)
                                    heightParameter = BCBEigenschappen.Eigenschappen.Where(cata => cata.NaamEx == ("inbouwbreedte")).FirstOrDefault();
                                if (heightParameter != null)
                                {
                                    heightParameter.GeefDoubleWaarde(heightParameter.Waarde, out waardeBreedteVanParameter);
                                    waardeBreedteVanParameter = Math.Abs(waardeBreedteVanParameter);
                                }
                            }
                        }

                        bool checkCurveLikeHoleForm;

                        // The outline counts as usable when it exists and every curve can be
                        // copied. The checks below can still reject it.
                        checkCurveLikeHoleForm = curves != null;
                        double curveZMin = 10;
                        double curveZMax = -10;

                        CurveArray lineDesencedingOrderedArray = new CurveArray();
                        foreach (Curve curve in curves ?? new CurveArray())
                        {
                            try
                            {
                                Curve translatedCurve = null;
                                // Each curve is transformed with the rotation, or with the zero
                                // translation, and then rebuilt with Z set to 0. An arc is rebuilt
                                // through its two end points and the point halfway along its
                                // normalized parameter.
                                Curve nwCurve = RevitVersieOndersteuning.createTransformedCopy(curve, transform);
                                XYZ eindPt = null;
                                XYZ beginPt = null;
                                if (nwCurve is Line)
                                {
                                    Line le = nwCurve as Line;
                                    eindPt = le.GetEndPoint(0);
                                    beginPt = le.GetEndPoint(1);
                                    translatedCurve = Line.CreateBound(new XYZ(eindPt.X, eindPt.Y, 0), new XYZ(beginPt.X, beginPt.Y, 0));
                                }
                                else if (nwCurve is Arc)
                                {
                                    Arc arc = nwCurve as Arc;
                                    eindPt = arc.GetEndPoint(0);
                                    beginPt = arc.GetEndPoint(1);
                                    XYZ ptCenter = arc.Evaluate(0.5, true);
                                    translatedCurve = Arc.Create(new XYZ(eindPt.X, eindPt.Y, 0), new XYZ(beginPt.X, beginPt.Y, 0), new XYZ(ptCenter.X, ptCenter.Y, 0));
                                }
                                // The vertical extent is measured on the Y values of the flattened
                                // points, which after a rotation hold the original heights.
                                if (waardeHoogteVanParameter > 0)
                                {
                                    curveZMin = Math.Min(curveZMin, eindPt.Y);
                                    curveZMax = Math.Max(curveZMax, eindPt.Y);
                                    curveZMin = Math.Min(curveZMin, beginPt.Y);
                                    curveZMax = Math.Max(curveZMax, beginPt.Y);
                                }
                                lineDesencedingOrderedArray.Append(translatedCurve);
                            }
#pragma warning disable CS0168 // De variabele wordt waarschijnlijk nooit weergegeven
                            catch (Exception e)
#pragma warning restore CS0168 // De variabele wordt waarschijnlijk nooit weergegeven
                            {
                                string s = e.Message;
                                // An exception while copying any curve marks the whole outline as
                                // unusable, so the rectangle fallback can take over.
                                checkCurveLikeHoleForm = false;
                            }
                        }

                        if (checkCurveLikeHoleForm)
                        {
                            double dh = waardeHoogteVanParameter * 0.8; // 80%
                            // FToM converts the measured Y range back into the unit of the
                            // property value, so the two can be compared.
                            double hoogteInGatgegeven = Utils.FToM(curveZMax - curveZMin);

                            // The outline is rejected when it is at least 80% of the property
                            // height, or when it is under 200 while the property is over 200. For
                            // a property of 2400 the limit is 1920: an outline spanning 2300 is
                            // rejected, while one spanning 1000 is kept.
                            if ((dh <= hoogteInGatgegeven && waardeHoogteVanParameter > 0) || (hoogteInGatgegeven < 200 && waardeHoogteVanParameter > 200))
                                checkCurveLikeHoleForm = false;
                        }
                        // The fallback rectangle starts at the origin and runs (0,0) to (0,L) to
                        // (B,L) to (B,0) and back, with L the converted height and B the converted
                        // width. Its four lines always pass the Size > 2 test.
                        if (!checkCurveLikeHoleForm && waardeHoogteVanParameter > 0 && waardeBreedteVanParameter > 0)
                        {
                            double lengte = Utils.MToF(waardeHoogteVanParameter);
                            double breedte = Utils.MToF(waardeBreedteVanParameter);

                            lineDesencedingOrderedArray = new CurveArray();
                            Curve translatedCurve = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(0, lengte, 0));
                            lineDesencedingOrderedArray.Append(translatedCurve);
                            translatedCurve = Line.CreateBound(new XYZ(0, lengte, 0), new XYZ(breedte, lengte, 0));
                            lineDesencedingOrderedArray.Append(translatedCurve);
                            translatedCurve = Line.CreateBound(new XYZ(breedte, lengte, 0), new XYZ(breedte, 0, 0));
                            lineDesencedingOrderedArray.Append(translatedCurve);
                            translatedCurve = Line.CreateBound(new XYZ(breedte, 0, 0), new XYZ(0, 0, 0));
                            lineDesencedingOrderedArray.Append(translatedCurve);
                            checkCurveLikeHoleForm = lineDesencedingOrderedArray != null && lineDesencedingOrderedArray.Size > 2;
                        }
                        bool heeftRaamopeningKnippen = false;
                        if (checkCurveLikeHoleForm)
                        {
                            // De openingsvorm van openingen in een familie zijn eigen elementen.
                            // Naast Gat-Buiten ook een Gat-Binnen en Gat-Spouw
                            this.tekenProfiel(T_projectDoc, "Gat-Binnen", lineDesencedingOrderedArray);
                            this.tekenProfiel(T_projectDoc, "Gat-Spouw", lineDesencedingOrderedArray);
                            heeftRaamopeningKnippen = this.tekenProfiel(T_projectDoc, "Gat-Buiten", lineDesencedingOrderedArray);
                        }
                        // The transaction is restarted only after the profiles are drawn, so the
                        // profiles are drawn while no transaction is active.
                        stat = transaction.Start();
                        if (ConversieFunctie == DhRvTemplateFunctionData.ConverteerFunctie.OpeningFamily)
                        {
                            if (!heeftRaamopeningKnippen)
                            {
                                // When no cutting profile was drawn, the first Opening and the
                                // first "Reference Plane" whose direction has almost no Y
                                // component are looked up. That plane is moved only when koGAT_b
                                // exists and its dMin is negative.
                                Opening T_Opening = new FilteredElementCollector(T_projectDoc).OfClass(typeof(Opening)).FirstOrDefault() as Opening;
                                ReferencePlane T_refPlane = new FilteredElementCollector(T_projectDoc).OfClass(typeof(ReferencePlane))
                                   .FirstOrDefault(x => x.Name == "Reference Plane" && Math.Abs((x as ReferencePlane).Direction.Y) < 0.000001) as ReferencePlane;

                                if (T_refPlane != null && T_Opening != null && koGAT_b != null)
                                {
                                    if (koGAT_b.dMin < 0)
                                    {
                                        // The plane is shifted along negative Y by twice the total
                                        // length, so a length of 2 moves it to Y = -4.
                                        XYZ v = new XYZ(0, -totaleLengte * 2, 0);
                                        ElementTransformUtils.MoveElement(T_projectDoc, T_refPlane.Id, v);
                                    }
                                }
                            }
                            // Each size is first written as a length family parameter. Only when
                            // that call returns false is it written with SetParamValue.
                            if (!Utils.ZetLengthFamilyParameter(T_FamilyManager, "Breedte", Math.Abs(totaleBreedte)))
                                Utils.SetParamValue(T_FamilyManager, "Breedte", Math.Abs(totaleBreedte));

                            // For opening families both sizes are written as absolute values. The
                            // other branch writes Width and Height with their sign kept.
                            if (!Utils.ZetLengthFamilyParameter(T_FamilyManager, "Hoogte", Math.Abs(totaleLengte)))
                                Utils.SetParamValue(T_FamilyManager, "Hoogte", Math.Abs(totaleLengte));
                        }
                        else
                        {
                            if (!Utils.ZetLengthFamilyParameter(T_FamilyManager, "Width", totaleBreedte))
                                Utils.SetParamValue(T_FamilyManager, "Width", totaleBreedte);
                            if (!Utils.ZetLengthFamilyParameter(T_FamilyManager, "Height", totaleLengte))
                                Utils.SetParamValue(T_FamilyManager, "Height", totaleLengte);
                            double kopgat = 0; // de verplaatsing van het kozijn in het gat
                            // kopgat is fixed at 0 here, so kozijnHoogte is written unchanged.
                            Utils.SetParamValue(T_FamilyManager, "kozijnHoogte", kozijnHoogte + kopgat);
                        }
                    }
                    else
                    {
                        stat = transaction.Start();
                    }

                    // schakel een parameter NL_30_TM in zodat deze familie in het gat-zoeksysteem wordt aangesproken
                    Utils.ZetFamilyParameter(T_FamilyManager, "NL_30_TM", "1", true, BuiltInParameterGroup.PG_IDENTITY_DATA);

                    if (this.Bericht != null)
                    {
                        try
                        {
                            string omschrijving = Bericht.Omschrijving;
                            // The type text replaces the description only when the mark is set and
                            // the description contains a dash, equals the message's description
                            // and starts with the mark. For example, mark "K01" with description
                            // "K01-A" on both sides qualifies.
                            if (!string.IsNullOrEmpty(Kozijnmerk) && 
                                !string.IsNullOrEmpty(this.Omschrijving)
                                && this.Omschrijving.Contains("-") 
                                && this.Omschrijving == Bericht.Omschrijving 
                                && this.Omschrijving.StartsWith(Kozijnmerk)
                                )
                            {
                                omschrijving = FamilyOmschrijvingMerkType.Type;
                            }
                            if (string.IsNullOrEmpty(omschrijving))
                                omschrijving = Bericht.Omschrijving;
                            // For frame-module frames, the message takes its description and mark
                            // from FamilyOmschrijvingMerkType. A non-empty "serie" property then
                            // overrides the description passed on, and also the message's own
                            // description when that is empty or starts with the mark.
                            if (this.IsKozijnModuleKozijn)
                            {
                                Bericht.Omschrijving = FamilyOmschrijvingMerkType.Omschrijving;
                                var serie = geefEigenschapUitBCB("serie");
                                if (!string.IsNullOrEmpty(serie))
                                {
                                    omschrijving = serie;
                                    if (string.IsNullOrEmpty(Bericht.Omschrijving) || Bericht.Omschrijving.StartsWith(Kozijnmerk))
                                        Bericht.Omschrijving = serie;
                                }
                                Bericht.Merk = FamilyOmschrijvingMerkType.Merk;
                            }

                            IFCKlasse = Bericht.IFCKlasse;
                            var merkTemp = this.Bericht.Merk;
                            // ParametersGezet becomes true only through KoppelFamilyParameters.
                            // Any exception in this block leaves it at the false set at the start.
                            ParametersGezet = KoppelFamilyParameters(Bericht.WUIDAlsString, this, T_projectDoc, true, merkTemp, omschrijving, true);
                        }
                        catch (Exception)
                        {
                            //geen error..
                        }
                    }
                    Document convertDoc = null;
                    // The transaction is committed before Genereer3DGegevens, which runs while no
                    // transaction is active and is given the nested 3D instance and the position
                    // of the main section in the section list.
                    stat = transaction.Commit();
                    int snedeIndex = Bericht.Inhoud.Container.Snedes.IndexOf(DhGeometrie.SnedeType.Hoofdsnede);
                    convertDoc = Genereer3DGegevens(conversie3DInstance, T_projectDoc, BcbGeometrie, null, snedeIndex);
                    stat = transaction.Start();
                    if (convertDoc != null && convertDoc.IsValidObject)
                    {
                        // The document returned by the 3D generation is closed without saving, and
                        // only while it is still a valid object.
                        convertDoc.Close(false);
                    }                    
                    
                    try
                    {
                        // If the final commit throws, the error is shown, the transaction is
                        // rolled back and disposed, and null is returned without saving or loading
                        // the family.
                        stat = transaction.Commit();
                    }
                    catch (Exception ee)
                    {
                        GeefExceptionDialoog(ee);
                        stat = transaction.RollBack();
                        transaction.Dispose();

                        return null;
                    }

                }

                // Family variatie toepassen
                MaakVariantFamilyType(T_projectDoc, localFamilyTypeNaam);
                // Variant types are created after all transactions above are committed, and the
                // family is saved and loaded last, so the loaded family includes those types.
                teller = SaveFamilyEnLaadFamilyInstance(T_projectDoc, true);

            }
            return teller;
        }

        /// <summary>
        /// Creates at most one kind of variant type, chosen by the flags that
        /// ControleerSpecifiekeParameters set, in priority order: mirrored, then left-hand, then
        /// mitre ends. It returns the type created last, or null for an invalid document or when no
        /// flag is set.
        /// </summary>
        public FamilyType MaakVariantFamilyType(Document DoelFamilyDocument, string FamTypeNaam)
        {
            FamilyType femil = null;
            if (DoelFamilyDocument == null || !DoelFamilyDocument.IsValidObject)
            {
                return femil;
            }
            // An empty name falls back to FamilyTypeNaam.
            if (string.IsNullOrEmpty(FamTypeNaam))
                FamTypeNaam = this.FamilyTypeNaam;
            string familyTypeVariant = string.Empty;
            FamilyType familyTypeWovenVariant = null;
            // gespiegeld BCB
            if (Gebruik_BCB_Gepiegeld)
            {
                transaction = new Transaction(DoelFamilyDocument, FamilyNaam);
                stat = transaction.Start("BCB: Maak type gespiegeld");

                // het gespiegelde familie type wordt aangemaakt.
                string originalBCBFamTypNaam = ZetFamilyType(DoelFamilyDocument, out _, true, FamTypeNaam + CodeGespiegeld);
                // When the returned type name cannot be found in the family, the mirrored flag is
                // cleared. An empty returned name leaves the flag as it is and returns null.
                if (!string.IsNullOrEmpty(originalBCBFamTypNaam))
                {

                    familyTypeWovenVariant = FamilyTypeAanwezig(DoelFamilyDocument, originalBCBFamTypNaam);
                    if (familyTypeWovenVariant == null)
                        Gebruik_BCB_Gepiegeld = false;
                }
                stat = transaction.Commit();
                femil = familyTypeWovenVariant;
            }
            else if (Gebruik_BCB_LinksRechtsDraaiend)
            {
                transaction = new Transaction(DoelFamilyDocument, FamilyNaam);
                stat = transaction.Start("BCB: Maak type linksdraaiend");
                // For doors with both direction parameters the incoming name may already end in
                // CodeRechtsDraaiend, so the left-hand code is appended after it.
                familyTypeVariant = FamTypeNaam + CodeLinksDraaiend; 

                // de Code in de type naam
                string originalBCBFamTypNaam = ZetFamilyType(DoelFamilyDocument, out _, true, familyTypeVariant);
                if (!string.IsNullOrEmpty(originalBCBFamTypNaam))
                {

                    familyTypeWovenVariant = FamilyTypeAanwezig(DoelFamilyDocument, originalBCBFamTypNaam);
                    if (familyTypeWovenVariant == null)
                        Gebruik_BCB_LinksRechtsDraaiend = false;
                }
                stat = transaction.Commit();
                femil = familyTypeWovenVariant;
            }                                                        
            else if (Gebruik_BCB_VerstekUiteinden)  
            {
                //1e hoek maken
                {
                    // For base name "K01" this creates "K01_Hoek1", then "K01_Hoek2" and
                    // "K01_Hoek12". If "K01_Hoek1" cannot be made, the flag is cleared and the
                    // other two corners are skipped.
                    familyTypeWovenVariant = this.ZetFamilyVariantType(DoelFamilyDocument, FamTypeNaam, "_Hoek1");
                    if (familyTypeWovenVariant == null)
                        Gebruik_BCB_VerstekUiteinden = false;
                    else
                    {
                        //2e hoek maken
                        familyTypeWovenVariant = this.ZetFamilyVariantType(DoelFamilyDocument, FamTypeNaam, "_Hoek2");
                        //3e hoek (twee)
                        familyTypeWovenVariant = this.ZetFamilyVariantType(DoelFamilyDocument, FamTypeNaam, "_Hoek12");
                    }
                    // The sync list is cleared before the base type is made, so the synced
                    // properties are written only to the corner types.
                    this.VariantTypeSyncParmNamen = null;
                    // The base type, named with no suffix, is always made last, and its result is
                    // what the method returns in this branch.
                    familyTypeWovenVariant = this.ZetFamilyVariantType(DoelFamilyDocument, FamTypeNaam, string.Empty);
                }
                femil = familyTypeWovenVariant; 
            }
            return femil;
        }
        /// <summary>
        /// Creates or reuses one family type named FamTypeNaam plus the suffix, each time with a
        /// new Transaction stored in the shared field. When the type returned by
        /// MaakFilteredFamilyTypeCurrent (called with "_hoek") already has the target name, that
        /// type is returned after the first transaction and nothing else is done. Otherwise a
        /// second transaction sets the type and copies each property listed in
        /// VariantTypeSyncParmNamen from BCBEigenschappen. Listed names with no matching property
        /// are skipped.
        /// </summary>
        private FamilyType ZetFamilyVariantType(Document DoelFamilyDocument, string FamTypeNaam, string FamTypeNaamVariant)
        {
            // Verstek
            transaction = new Transaction(DoelFamilyDocument, FamilyNaam);
            stat = transaction.Start("BCB: Maak types met verstek");
            FamilyType familyTypeOrigineel = null;

            familyTypeOrigineel = this.MaakFilteredFamilyTypeCurrent(DoelFamilyDocument, DoelFamilyDocument.FamilyManager, "_hoek");
            stat = transaction.Commit();

            bool T_isOnType;
            string T_FamilieType = FamTypeNaam + FamTypeNaamVariant;
            if (familyTypeOrigineel != null && familyTypeOrigineel.Name == T_FamilieType)
            {
                return familyTypeOrigineel;
            }
            transaction = new Transaction(DoelFamilyDocument, FamilyNaam);
            stat = transaction.Start("BCB: Maak types met verstek");

            String T_newTypeName = ZetFamilyType(DoelFamilyDocument, out T_isOnType, true, T_FamilieType);
            // When ZetFamilyType returns an empty name, the method returns the type found by the
            // first lookup.
            if (!string.IsNullOrEmpty(T_newTypeName))
            {
                familyTypeOrigineel = this.FamilyTypeAanwezig(DoelFamilyDocument, T_newTypeName);
            }
            // alle parameters van VariantTypeSyncParmNamen ophalen en zetten
            if (this.VariantTypeSyncParmNamen != null && this.VariantTypeSyncParmNamen.Count() > 0)
            {
                foreach (var parameternaam in this.VariantTypeSyncParmNamen)
                {
                    EigenschapDh param1 = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == parameternaam);
                    if (param1 != null)
                    {
                        AlroVik.ImportNaarDh.ZetParameterWaarde(null, DoelFamilyDocument, null, null, param1, null);
                    }
                }
            }
            stat = transaction.Commit();
            return familyTypeOrigineel;
        }
        /// <summary>
        /// Sets the variant flags for the given family document and may extend the type name by
        /// ref. An invalid or non-family document returns at once with every flag unchanged. Only
        /// the mirrored and left/right flags are reset here. Gebruik_BCB_VerstekUiteinden,
        /// Gebruik_AlleenBasisMateriaal and VariantTypeSyncParmNamen are assigned only in the
        /// Casework / Generic Models branch.
        /// </summary>
        public void ControleerSpecifiekeParameters(Document DoelFamilyDocument, ref string FamilyTypeNaamToepassen)
        {
            if (DoelFamilyDocument == null || !DoelFamilyDocument.IsValidObject || !DoelFamilyDocument.IsFamilyDocument)
            {
                return;
            }
            this.Gebruik_BCB_LinksRechtsDraaiend = false;
            this.Gebruik_BCB_Gepiegeld = false;
            // Each parameter is checked under its upgraded name and under its plain name.
            string[] sparm = new string[] { ZenneZo.Upgrade.GeefUpgradedBCBParameternaam(Utils.BCB_Gespiegeld), Utils.BCB_Gespiegeld };
            Gebruik_BCB_Gepiegeld = this.ParameterInFamily(DoelFamilyDocument, sparm);

            // A mirrored family skips the category checks, so it never gets direction or mitre
            // variants here.
            if (!Gebruik_BCB_Gepiegeld)
            {
                if (DoelFamilyDocument.OwnerFamily != null)
                {
                    string T_LevelCategorieName = string.Empty;
                    var T_category = DoelFamilyDocument.OwnerFamily.FamilyCategory;
                    if (T_category != null)
                    {
                        // The category name comes from FamilyCategory, or from the owner family's
                        // Category when that name is empty. The door test uses the same fallback,
                        // but on the built-in id instead of the name.
                        T_LevelCategorieName = T_category.Name;
                    }
                    if (string.IsNullOrEmpty(T_LevelCategorieName) && DoelFamilyDocument.OwnerFamily.Category != null)
                    {
                        T_LevelCategorieName = DoelFamilyDocument.OwnerFamily.Category.Name;
                    }
                    if ((T_category ?? DoelFamilyDocument.OwnerFamily.Category)?.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)) == true)
                    {
                        sparm = new string[] { ZenneZo.Upgrade.GeefUpgradedBCBParameternaam(Utils.BCB_Linksdraaiend), Utils.BCB_Linksdraaiend, "LinksDraaiend" };
                        // The flag ends true only when both a left-hand and a right-hand parameter
                        // are present. If only the left-hand parameter exists, the second lookup
                        // turns it back to false.
                        this.Gebruik_BCB_LinksRechtsDraaiend = ParameterInFamily(DoelFamilyDocument, sparm);
                        if (Gebruik_BCB_LinksRechtsDraaiend == true)
                        {
                            sparm = new string[] { ZenneZo.Upgrade.GeefUpgradedBCBParameternaam(Utils.BCB_Rechtsdraaiend), Utils.BCB_Rechtsdraaiend, "RechtsDraaiend" };
                            this.Gebruik_BCB_LinksRechtsDraaiend = ParameterInFamily(DoelFamilyDocument, sparm);
                        }

                        if (Gebruik_BCB_LinksRechtsDraaiend == true)
                        {
                            // The right-hand code goes on the base type name, and
                            // MaakVariantFamilyType later appends the left-hand code for the
                            // second type.
                            FamilyTypeNaamToepassen = FamilyTypeNaamToepassen + converteer.CodeRechtsDraaiend;
                        }
                    }
                    else if (T_LevelCategorieName.Equals("Casework", StringComparison.CurrentCultureIgnoreCase) ||
                        T_LevelCategorieName.Equals("Generic Models", StringComparison.CurrentCultureIgnoreCase))
                    {
                        sparm = new string[] { "hoek1", "hoek2" };
                        // Mitre ends are used when ParameterInFamily finds the names hoek1 and
                        // hoek2.
                        this.Gebruik_BCB_VerstekUiteinden = ParameterInFamily(DoelFamilyDocument, sparm);
                        Gebruik_AlleenBasisMateriaal = T_LevelCategorieName.Equals("Generic Models", StringComparison.CurrentCultureIgnoreCase);
                        // Generic Models use only the base material, unless the type name contains
                        // "keuken" in any letter case.
                        if(Gebruik_AlleenBasisMateriaal && FamilyTypeNaamToepassen.ToLower().Contains("keuken"))
                        {
                            Gebruik_AlleenBasisMateriaal = false;
                        }
                        // de eigenschappen die vrijgeschoven kunnen worden bij verstek
                        if (Gebruik_BCB_VerstekUiteinden == true
                            &&
                            this.Bericht.IsVrijTekenen)
                        {
                            // The two size properties are copied onto the corner types only for
                            // free-drawn messages that have mitre ends.
                            this.VariantTypeSyncParmNamen = new string[] { "NLRS_C_breedte", "NLRS_C_hoogte" };
                        }
                    }
                }
            }

        }
    }
}
