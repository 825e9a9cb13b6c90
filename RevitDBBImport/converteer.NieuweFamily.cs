/*
 * Builds or reuses a Revit family symbol for one converted object and returns the outcome as a
 * ConversieResultaat. MaakNieuweFamily first runs a do-while pass that looks up an existing symbol
 * in the document, switching to a swapped door type name where needed. That pass also derives the
 * source file path into FileName, may delete that file on a forced action and processes parameters
 * from an RFA basis; at most two extra passes follow, one with a new family name and one forced.
 * It then converts to RFA or renames the family type, and a finishing phase opens the family or
 * project, stores the message in the family, links family parameters and deletes the pending file.
 * Instance flags such as familybestaatinproject, familytypebestaat, familytypeparameterszetten and
 * RevitBronBestaat are reset and written during the passes and read by the later phases.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using AlroVik;
using System.Linq;
using System.Windows.Media.Media3D;
using DhRevitCommonUI;
using FamilyBeheer;
using DhBerichtenService;
using ZenneZo;
using TorleVel;
using DhRevitAlgemeen;
using DhDocument;
using System.Windows.Forms;
using SolbeDex;
using DhRevitDBBCommon;

namespace RevitDBBImport
{
    /// <summary>
    /// De klasse converteer stuurt de hele conversie vanuit BCB SysData2000 naar Autodesk Revit aan.
    /// </summary>
    public partial class converteer
    {
        /// <summary>
        /// Returns the conversion result for family fName and type typeNaam. The result can be null
        /// on some paths, for example when a conversion step returns null and no source file
        /// exists, so callers should check it. Side effects include changes to FamilyNaam,
        /// FamilyTypeNaam, FamilyTypeNaamBasis and FileName, transactions on doc, deleting the
        /// source file on a forced action, and deleting the pending file before most returns.
        /// </summary>
        public ConversieResultaat MaakNieuweFamily(Autodesk.Revit.DB.Document doc, string fName, string typeNaam, FormVoortgang progress = null, string BronBestandsnaam = null)
        {
            // Pass counter for the retry logic: the rename retry only fires while it is 0 and
            // raises it to 1, and the forced hash-code retry only fires at 1 and raises it to 2.
            // With neither branch possible at 2, the loop runs at most three passes.
            int arfatelimiet = 0;

            // Drives the do-while loop. It is reset at the start of each pass and set to true only
            // by the two retry branches, each of which continues straight away.
            bool ConversieDhg2RfaFamily = false;
            ConversieResultaat ss = null;

            FamilySymbol famSymbol = null;
            // Becomes false when an existing symbol is duplicated into the new type, so that the
            // later parameter linking does not create parameters and formulas again.
            bool IncluFrmlAanmakenEnBeheren = true;
            // Read once here, but the hash-code retry can switch it to true for the next pass.
            bool forceeractie = IsForceerActie();

            using (new PerfTimer("MaakNieuweFamily (voorwerk)"))
            {
                do
                {
                    // Each pass starts from an empty result, so nothing from an abandoned pass is
                    // returned.
                    ss = new ConversieResultaat();
                    ConversieDhg2RfaFamily = false;

                    // The working family name falls back to FamilyNaam when fName is empty; the
                    // document lookups below still use fName as given.
                    string stervars = fName;
                    if (string.IsNullOrEmpty(stervars))
                    {
                        if (this == null)
                        {
                            TaakDialoogTonen("Fout", "Fout bij het maken van de family. De family heeft geen naam!", "Maak nieuwe family");
                            return ss;
                        }

                        stervars = FamilyNaam;
                    }

                    string resultFamilytypenaamBasisBCB = string.Empty;
                    string resultFamilytypenaamOmgewisseldBCB = string.Empty;


                    // These flags are reset on every pass because the retry passes must judge the
                    // project afresh; the finishing phase reads their last values.
                    familybestaatinproject = false;
                    familytypebestaat = false;
                    familytypeparameterszetten = true;

                    // Als we gebruik maken van een 2D Family maar deze bestaat nog niet, dan bouwen we de family op uit de rfa-bestanden op de client via BCB.
                    if (GebruikRfaBasis || GebruikBCBRfaUitStorage)
                    {
                        // Collects every FamilySymbol in the document once, so the lookups below
                        // can search the same list.
                        FilteredElementCollector fec0 = new FilteredElementCollector(doc);
                        var dhmodels = fec0.OfClass(typeof(FamilySymbol)).ToElements();

                        famSymbol = ZenneZo.Utils.GetFamilySymbolByName(dhmodels, fName, typeNaam) as FamilySymbol;
                        familybestaatinproject = famSymbol != null;
                        familytypebestaat = familybestaatinproject;
                        if (familytypebestaat)
                        {
                            // A found symbol only counts as the requested type if its name
                            // contains typeNaam as a substring. A type "Deur_01_L", for example,
                            // also passes for typeNaam "Deur_01".
                            familytypebestaat = famSymbol.Name.Contains(typeNaam);

                        }

                        if (familytypebestaat)
                            familytypebestaat = famSymbol.IsValidObject;

                        // Functie BCB om te bepalen of de deur links of rechts draaiend is, waarna er een nieuwe Family- en
                        // Familytypenaam wordt geretourneerd die gebruikt kan worden voor aanmaken of actief maken
                        if (familytypebestaat && DeurLinksRechtsDraaiend(famSymbol, typeNaam, out resultFamilytypenaamBasisBCB, out resultFamilytypenaamOmgewisseldBCB))
                        {
                            // For a door recognised as left- or right-handed, the search is
                            // repeated with the swapped type name, and the flags now describe that
                            // swapped type.
                            famSymbol = ZenneZo.Utils.GetFamilySymbolByName(dhmodels, fName, resultFamilytypenaamOmgewisseldBCB) as FamilySymbol;
                            familybestaatinproject = famSymbol != null;
                            familytypebestaat = familybestaatinproject;
                            if (familytypebestaat)
                            {
                                familytypebestaat = famSymbol.Name.Contains(resultFamilytypenaamOmgewisseldBCB);

                                // Omdat we de basisnaam moeten behouden scheiden we de naam zodat alleen de omgewisselde, en daarmee
                                // wel bruikbare familytypenaam in deze variabele komt te staan.
                                if (familytypebestaat && !forceeractie)
                                {
                                    // FamilyTypeNaamBasis keeps the requested name and
                                    // FamilyTypeNaam takes the swapped one, so later renames and
                                    // lookups work with the usable name.
                                    FamilyTypeNaamBasis = typeNaam;
                                    FamilyTypeNaam = resultFamilytypenaamOmgewisseldBCB;

                                    // If the base type is also already in the project, its
                                    // parameters are not set again. familytypeparameterszetten is
                                    // then false, which skips VerwerkParametersNativeRevit and
                                    // ConversieDhgNaarRfa further on.
                                    if (ZenneZo.Utils.GetFamilySymbolByName(dhmodels, fName, resultFamilytypenaamBasisBCB) != null)
                                        familytypeparameterszetten = false;
                                }

                                // On a forced action the names are switched the same way, but
                                // familytypeparameterszetten stays true, so parameters are
                                // processed again.
                                if (familytypebestaat & forceeractie)
                                {
                                    FamilyTypeNaamBasis = typeNaam;
                                    FamilyTypeNaam = resultFamilytypenaamOmgewisseldBCB;
                                }

                            }
                        }
                    }



                    // Als het familytype nog niet is aangemaakt (eerste aanroep), dan verwerken we additionele parameterinformatie
                    if ((!familytypebestaat || (famSymbol == null) || (forceeractie)))
                    {
                        // This block is entered when no valid type was found, when no symbol was
                        // found at all, or on a forced action.
                        if (GebruikRfaBasis)
                        {
                            // The family is present but the requested type is not, so the found
                            // symbol is duplicated under typeNaam. Duplicate changes the document
                            // and therefore runs inside the Create, Start and Commit sequence of
                            // DBBTransaction.
                            if (familybestaatinproject && (famSymbol != null) && (!familytypebestaat))
                            {
                                ZenneZo.DBBTransaction.Create(doc, "BCB: Maak Familytype");
                                ZenneZo.DBBTransaction.Start();
                                FamilySymbol fsn = famSymbol.Duplicate(typeNaam) as FamilySymbol;
                                ZenneZo.DBBTransaction.Commit();
                                famSymbol = fsn;
                                familytypebestaat = (fsn != null) && (fsn.IsValidObject);
                                ss = new ConversieResultaat(famSymbol, Wuid, "", "", "");
                                IncluFrmlAanmakenEnBeheren = false;
                                ss.InclAanmakenEnFormules = IncluFrmlAanmakenEnBeheren;
                            }

                        }

                        // Still no usable type, so the path of the source file is derived into
                        // FileName.
                        if (!familytypebestaat)
                        {
                            string ext = ".rfa";
                            // The extension is ".rvt" only when BronBestandsnaam ends in .rvt in
                            // any case (for example "Kozijn.RVT"); otherwise it is ".rfa".
                            if ((!string.IsNullOrEmpty(BronBestandsnaam)) && (System.IO.Path.GetExtension(BronBestandsnaam).ToLower() == ".rvt"))
                                ext = ".rvt";

                            // Without a source name the file is the working name plus the
                            // extension in the project folder (headless) or the user's template
                            // library. For example, "Deur_01" with ".rfa" gives
                            // "<map>\Deur_01.rfa".
                            if (string.IsNullOrEmpty(BronBestandsnaam))
                            {
                                if (IsHeadlessVerzoek)
                                    FileName = System.IO.Path.Combine(ProjectUtils.projDir, stervars + ext);
                                else
                                {
                                    string datadir = ProjectUtils.GeefMap(ProjectUtils.ConfigNivo.ConfigUser, ProjectUtils.ConfigMap.TemplateLibrary);
                                    FileName = System.IO.Path.Combine(datadir, stervars + ext);
                                }
                            }
                            else
                            {

                                // With a source name, the file name comes from FamilyNaam instead,
                                // possibly rebuilt below with the manufacturer from the message.
                                string NewFamily = FamilyNaam;
                                // Only a real manufacturer counts: an empty Merk or "abstract" in
                                // any case leaves the family name untouched.
                                if (!string.IsNullOrEmpty(Bericht.Merk) && (!Bericht.Merk.Equals("abstract", StringComparison.CurrentCultureIgnoreCase)))
                                {
                                    string newFamily = NewFamily;
                                    // The name analysis is only redone when the cached
                                    // FamilynameOpbouw belongs to another family name or
                                    // manufacturer. The manufacturer is stored with a leading
                                    // underscore, so Merk "X" is compared as "_X".
                                    if ((FamilynameOpbouw.FamilyName != NewFamily) || (FamilynameOpbouw.Fabrikant != ("_" + Bericht.Merk)))
                                    {
                                        string fc = FamilynameOpbouw.FamCreator;

                                        // Voer nieuwe Analyse uit vanwege nieuwe fabrikant-naam
                                        FamilynameOpbouw = new FamilyNameOpbouw() { HostedWijze = 0, Fabrikant = ("_" + Bericht.Merk), Analyseer = true, FamilyName = NewFamily };
                                        newFamily = FamilynameOpbouw.HerbouwFamilyName(false, true);
                                        // Na de herbouw van de familienaam wachten we met het toekennen aan de public variabele
                                        // FamilyNaam maar gebruiken we eerst de lokale variabele
                                    }


                                    // FamilyNaam is only overwritten when the rebuilt name
                                    // actually differs from the current one.
                                    if (newFamily != NewFamily)
                                    {
                                        NewFamily = newFamily;

                                        FamilyNaam = NewFamily;
                                    }
                                }



                                // GetFileNameWithoutExtension strips any extension and folder from
                                // the family name before ext is appended, so "Deur.rfa" with
                                // ".rvt" becomes "Deur.rvt".
                                if (IsHeadlessVerzoek)
                                    FileName = System.IO.Path.Combine(ProjectUtils.projDir, System.IO.Path.GetFileNameWithoutExtension(NewFamily) + ext);
                                else
                                {
                                    string datadir = ProjectUtils.GeefMap(ProjectUtils.ConfigNivo.ConfigUser, ProjectUtils.ConfigMap.TemplateLibrary);
                                    FileName = System.IO.Path.Combine(datadir, System.IO.Path.GetFileNameWithoutExtension(NewFamily) + ext);
                                }
                            }

                            // Records whether the source file exists. The finishing phase uses
                            // this to choose between reusing the file and building it.
                            RevitBronBestaat = File.Exists(FileName);
                            if (RevitBronBestaat)
                            {
                                // Bij een opgegeven bronbestand of zonder RFA-basis moet een bestaand bestand bij een geforceerde actie worden verwijderd.
                                // Native Revit rfa-bestanden uit een lokale bibliotheek worden niet verwijderd.
                                if ((!string.IsNullOrEmpty(BronBestandsnaam)) || (!GebruikRfaBasis))
                                {
                                    // On a forced action an existing file is deleted so it is
                                    // rebuilt. The read-only flag is cleared first because
                                    // File.Delete refuses read-only files.
                                    if (forceeractie && File.Exists(FileName))
                                    {

                                        string b = string.Empty;
                                        // Afvanging van de exceptie: 'Bestandstoegang is geweigerd. Controleer de toegang tot deze locatie'.

                                        try
                                        {
                                            FileInfo fiRfaBron = new FileInfo(FileName);
                                            if ((fiRfaBron.IsReadOnly) && (fiRfaBron.Exists))
                                                fiRfaBron.IsReadOnly = false;

                                            File.Delete(FileName);
                                            // Existence is read again after the delete, so the
                                            // flag follows the disk.
                                            RevitBronBestaat = File.Exists(FileName);
                                        }
                                        catch (Exception ex)
                                        {
                                            // The user is shown the path that could not be
                                            // deleted, and the exception is then rethrown, which
                                            // aborts this method.
                                            if (!string.IsNullOrEmpty(ex.Message))
                                            {
                                                TaakDialoogTonen("Fout", string.Format("Controleer de toegang tot deze locatie:\n\n{0}", FileName), "Bestand verwijderen niet gelukt!");
                                            }
                                            throw;
                                        }
                                    }
                                }
                            }

                            // A forced action treats both the source and the type as absent, even
                            // when the file was not deleted, so the steps below rebuild them.
                            if (forceeractie)
                            {
                                RevitBronBestaat = false;
                                familytypebestaat = false;
                            }
                        }

                    }

                    // Gebruik de RFA-basis
                    if (GebruikRfaBasis || GebruikBCBRfaUitStorage || BronIsNativeRfa)
                    {

                        // When familytypeparameterszetten is false this whole block is skipped,
                        // including its continue statements, and the pass ends by building the
                        // result from famSymbol.
                        if (familytypeparameterszetten)
                        {
                            // On success the symbol returned by the parameter processing replaces
                            // famSymbol for all following steps.
                            ss = VerwerkParametersNativeRevit(doc, ss, famSymbol, BronBestandsnaam, progress);
                            if ((ss != null) && (ss.ConversieGelukt))
                            {
                                famSymbol = ss.FamilySymbol;

                                ControleerDimensionParameters(doc, famSymbol);

                                ElementType et = null;
                                // The WUID is written into the symbol's URL parameter inside a
                                // Revit transaction with the failures preprocessor attached. The
                                // commit only happens if the transaction really started.
                                if ((famSymbol != null) && (this.Bericht != null) && (!string.IsNullOrEmpty(this.Bericht.WUIDAlsString)))
                                {
                                    et = famSymbol;
                                    Autodesk.Revit.DB.Transaction t = null;
                                    string wwuid = this.Bericht.WUIDAlsString;
                                    using (t = new Autodesk.Revit.DB.Transaction(doc))
                                    {
                                        FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
                                        failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                                        stat = t.Start("BCB: Parameter URL controleren");
                                        ZetWUIDUrlinParameter(wwuid, et, true);

                                        if (t.HasStarted())
                                            t.Commit();
                                    }
                                }

                                bool StructuralMateriaalGezet = false;
                                // The structural material is fixed via ProjectDocument. If that
                                // fails and no ElementMaterial is set yet, the material named in
                                // the message is looked up in doc and the call is tried once more.
                                StructuralMateriaalVastLeggen(ProjectDocument, famSymbol, out StructuralMateriaalGezet, null);

                                // Als het Structural Material niet kan worden vastgelegd, dan wordt het materiaal uit het bericht gebruikt
                                if (!StructuralMateriaalGezet)
                                {
                                    if (ElementMaterial == null)
                                    {
                                        ElementId mid = GeefMaterialIdVanBericht(doc);
                                        if (mid != (ElementId)null)
                                        {
                                            Element elmateriaal = doc.GetElement(mid);
                                            if (elmateriaal != null)
                                            {
                                                Autodesk.Revit.DB.Material mat = elmateriaal as Autodesk.Revit.DB.Material;
                                                if ((mat != null) && (mat.IsValidObject))
                                                {
                                                    ElementMaterial = mat;
                                                    StructuralMateriaalVastLeggen(ProjectDocument, famSymbol, out StructuralMateriaalGezet, null);
                                                }
                                            }

                                        }
                                    }
                                }
                            }

                            // k0 is true when type-name build rules exist (a non-empty property
                            // list and a non-empty pattern). In that case a symbol whose name
                            // differs from FamilyTypeNaam does not count as a failed conversion.
                            bool k0 = (RevitFamilyTypeNameOpbouwEigenschappen != null) &&
                                      (RevitFamilyTypeNameOpbouwEigenschappen.Count > 0) &&
                                      (!string.IsNullOrEmpty(RevitFamilyTypeNameOpbouw));

                            if (familybestaatinproject)
                            {
                                // The first conversion counts as failed when the family is in the
                                // project but no symbol came back, or its name does not match
                                // without build rules. With BCB storage on the first pass, the
                                // family gets a new name and the loop is marked for another pass.
                                if ((famSymbol == null) ||
                                    ((famSymbol.Name != FamilyTypeNaam) && (!k0)))
                                {
                                    if (GebruikBCBRfaUitStorage && arfatelimiet == 0)
                                    {
                                        // Mocht de eerste conversie naar rfa-object mislukken dan wordt met een nieuwe familynaam opnieuw geconverteerd
                                        if (FamilyNaam == stervars)
                                        {
                                            m_FamilyNaam = GeefNieuweFamilyNaam(m_FamilyNaam, 1);
                                            stervars = FamilyNaam;
                                            fName = stervars;
                                            ConversieDhg2RfaFamily = arfatelimiet == 0;
                                        }

                                        arfatelimiet++;
                                        // In a do-while loop, continue jumps to the while
                                        // condition. If the name was already changed, the flag
                                        // stays false and the loop ends here without a new result.
                                        continue;
                                    }
                                }
                            }

                            // De eerste conversie naar Family is mislukt terwijl de HashCode-constructie van toepassing kan zijn:
                            // de conversie wordt geforceerd opnieuw doorlopen.
                            if (arfatelimiet == 1 && (famSymbol == null) && !familybestaatinproject && FamilynameOpbouw.KanHashCodeHebben && GebruikBCBRfaUitStorage)
                            {
                                // Second pass with a forced action. Source and project flags are
                                // cleared, and the counter moves to 2 so that neither retry branch
                                // can fire again.
                                forceeractie = true;
                                RevitBronBestaat = false;

                                familybestaatinproject = false;
                                ConversieDhg2RfaFamily = true;
                                arfatelimiet++;
                                continue;
                            }

                            // Ends the pass while keeping the result of the parameter processing.
                            // The loop flag is always false at this point, so the loop stops.
                            continue;
                        }

                    }

                    // Reached when the RFA-basis block did not run or skipped its parameter step.
                    // The loop flag is false here too, so this builds the final result of the
                    // loop.
                    ss = new ConversieResultaat(famSymbol, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
                    if (ss != null)
                        famSymbol = ss.FamilySymbol;
                } while (ConversieDhg2RfaFamily);

                // Verwijder het backup-bestand
                BackupFamilyFileOpruimen(this.FileName);


                // Early exit when the conversion succeeded with exactly the requested type name,
                // no RFA basis is used and the source file exists; only the pending file is
                // removed.
                if ((ss != null) && (ss.ConversieGelukt) && (ss.FamilySymbol != null) && (ss.FamilySymbol.Name == typeNaam) && (!GebruikRfaBasis) && RevitBronBestaat)
                {
                    PendingBestandOpruimen(this.pendingfileNaam);
                    return ss;
                }

                bool poei = forceeractie;
                // Conversion and renaming run when neither a Revit project nor BCB storage is the
                // source, or on a forced action.
                if ((!GebruikRevitProject && !GebruikBCBRfaUitStorage) || (poei))
                {
                    // A source must be built when it is missing, when the RFA basis is used, or
                    // for a frame whose message has no RFA file name. Free-drawing messages also
                    // force a build unless this is a free-drawing object.
                    bool bronMaken = !RevitBronBestaat || GebruikRfaBasis || (IsEenKozijn && ((this.Bericht != null) && (string.IsNullOrEmpty(this.Bericht.RfaBestandsnaam))));
                    if (!bronMaken && this.Bericht.IsVrijTekenen && !IsVrijTekenenObject)
                        bronMaken = true;

                    if (bronMaken)
                    {
                        // Als er geen Revit bron is, dan is het noodzakelijk om er een rfa-bestand van te maken
                        if (familytypeparameterszetten && !GebruikRevitProject && !GebruikBCBRfaUitStorage)
                        {
                            // ConversieDhgNaarRfa only runs when parameters are to be set and the
                            // source is neither a Revit project nor BCB storage.
                            ss = ConversieDhgNaarRfa(progress, ss, doc);
                        }

                        if ((ss != null) && (ss.FamilySymbol != null))
                        {
                            famSymbol = ss.FamilySymbol;
                            // A non-empty FamilyTypeName is used unchanged. Otherwise
                            // FamilyTypeNaam, or FamilyNaam as a fallback, is used with forbidden
                            // characters replaced by '_'.
                            string familyTypeName = FamilyTypeName;
                            if (string.IsNullOrEmpty(FamilyTypeName))
                            {
                                familyTypeName = string.IsNullOrEmpty(FamilyTypeNaam) ? FamilyNaam : FamilyTypeNaam;
                                familyTypeName = Utils.VerwijderVerbodenKarakters(familyTypeName, '_');                            
                            }
                            // Renaming requires an editable family, which is opened as a family
                            // document with EditFamily. The case-insensitive check means "deur_01"
                            // against "Deur_01" causes no rename.
                            if ((famSymbol != null) && (famSymbol.Name != familyTypeName) && (famSymbol.Family != null) && famSymbol.Family.IsEditable)
                            {
                                Document editdoc = doc.EditFamily(famSymbol.Family);
                                // The result only takes the renamed symbol when HernoemFamilyType
                                // returns a non-empty name.
                                if ((famSymbol.Name.ToLower() != familyTypeName.ToLower()) && HernoemFamilyType(editdoc, ref famSymbol, familyTypeName, true) != string.Empty)
                                    ss.FamilySymbol = famSymbol;
                            }
                        }
                    }
                }
            }

            // The finishing phase is timed separately from the preparation above.
            using (new PerfTimer("MaakNieuweFamily (afronden)"))
            {
                // A profile-only run stops here: the user is told the profile family is ready, and
                // the result is marked successful.
                if (MaakAlleenProfielFamily)
                {
                    string naamfamily = NaamProfielFamily;
                    ToonDialoogProfielFamilyGemaakt(naamfamily);
                    ss.ConversieGelukt = true;
                    return ss;
                }

                // Because && binds tighter than ||, this reads as: (no RFA basis and no native
                // RFA), or BCB storage, or an existing type, or known parameter references. For
                // example, RFA basis without storage, without a type and without references goes
                // to the else branch.
                if (!GebruikRfaBasis && !BronIsNativeRfa || (GebruikBCBRfaUitStorage || ((familytypebestaat) || (RevitFamilyParameterVerwijzingen.Count > 0))))
                {
                    // A cancelled conversion skips opening the Revit family or project.
                    if ((ss != null) && (!ss.ConversieGeannuleerd))
                        ss = OpenRevitFamilyOfRevitProject(doc, ss, famSymbol, BronBestandsnaam);
                }
                else
                {
                    if (ss != null)
                        famSymbol = ss.FamilySymbol;

                    if (famSymbol != null)
                    {
                        // The else branch reuses the symbol. The family type name is only set when
                        // the cleaned name differs from the symbol's name, and the symbol is then
                        // activated.
                        string familyTypeName = string.IsNullOrEmpty(FamilyTypeNaam) ? FamilyNaam : FamilyTypeNaam;
                        familyTypeName = Utils.VerwijderVerbodenKarakters(familyTypeName, '_');
                        if (famSymbol.Name != familyTypeName)
                            ZetFamilyType(doc);

                        ActiveerFamilySymbol(doc, famSymbol);
                    }
                }


                // A successful result with an existing source and no RFA basis needs nothing more
                // than removing the pending file.
                if ((ss != null) && ss.ConversieGelukt)
                {
                    if (RevitBronBestaat && !GebruikRfaBasis)
                    {
                        PendingBestandOpruimen(this.pendingfileNaam);
                        return ss;
                    }
                }

                // With an RFA basis or storage, an existing file that is neither a Revit project
                // nor a native RFA is loaded through RfaVanBCB, and that result replaces the
                // current one.
                if ((GebruikRfaBasis || GebruikBCBRfaUitStorage))
                {
                    if (RevitBronBestaat && !GebruikRevitProject && !BronIsNativeRfa)
                    {
                        ss = RfaVanBCB(FileName, progress);
                        PendingBestandOpruimen(this.pendingfileNaam);
                        return ss;
                    }
                }

                // From here on the pending file is gone on every path, whichever return follows.
                PendingBestandOpruimen(this.pendingfileNaam);

                bool myHmm88 = false;

                // Existence is read from disk again rather than trusting the flag from the
                // preparation phase.
                RevitBronBestaat = File.Exists(FileName);

                // No file and no success leaves nothing to store, so the result is returned as is,
                // possibly null.
                if (!RevitBronBestaat && !((ss != null) && ss.ConversieGelukt))
                {
                    return ss;
                }

                if (RevitBronBestaat && (ss != null) && ss.ConversieGelukt)
                {

                    // A successful result with an existing source always returns in this block.
                    // A successful result without a source goes on to the branch below with
                    // !RevitBronBestaat.
                    if (BronIsNativeRfa)
                    {
                        VerwerkOpslaanBerichtInFamily(doc, ss);
                        myHmm88 = true;
                    }

                    return ss;
                }


                // Without a file but with a successful result, the message is stored in the family
                // and the family parameters are linked. Creating parameters and formulas depends
                // on IncluFrmlAanmakenEnBeheren.
                if ((!RevitBronBestaat) && (ss != null) && (ss.ConversieGelukt))
                {
                    if (!myHmm88)
                        VerwerkOpslaanBerichtInFamily(doc, ss);

                    VerwerkParametersInFamily(doc, this, IncluFrmlAanmakenEnBeheren);

                    return ss;
                }


                // Only reached with an existing file and no successful result, which includes a
                // null result; storing the message handles the null itself.
                if (BronIsNativeRfa && (!myHmm88))
                    VerwerkOpslaanBerichtInFamily(doc, ss);

                // This last path never returns null; an empty result signals that nothing was
                // produced.
                if (ss == null)
                    ss = new ConversieResultaat();
            }


            return ss;
        }
        /// <summary>
        /// Shows a modal Revit dialog with a single OK button telling the user that the profile
        /// family was created and can be used in system families.
        /// </summary>
        private void ToonDialoogProfielFamilyGemaakt(string naamfamily)
        {
            TaskDialog dialog = new TaskDialog("Mededeling")
            {
                MainInstruction = "Profiel gemaakt",
                MainContent = "Family " + naamfamily + " is aangemaakt en opgenomen in dit project. De family kan gebruikt worden in systems families zoals Wall-sweeps, Gutters, Fascias e.d.",
                CommonButtons = TaskDialogCommonButtons.Ok
            };
            dialog.Show();
        }
        /// <summary>
        /// Does nothing unless the result carries a symbol with a family; otherwise it delegates to
        /// the Family overload.
        /// </summary>
        private void VerwerkOpslaanBerichtInFamily(Autodesk.Revit.DB.Document doc, ConversieResultaat ss)
        {
            if ((ss != null) && (ss.FamilySymbol != null))
            {
                if (ss.FamilySymbol.Family != null)
                    VerwerkOpslaanBerichtInFamily(doc, ss.FamilySymbol.Family);
            }
        }

        /// <summary>
        /// Stores the message in the family through DhBerichtOnderschepper, telling it whether an
        /// RFA name is known and passing the instance's Wuid. Any exception is caught and only its
        /// message is read, so storing never stops the conversion.
        /// </summary>
        private void VerwerkOpslaanBerichtInFamily(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Family fam)
        {
            try
            {
                IDictionary<int, string> ParamValues = null;
                DhBerichtOnderschepper.OpslaanBerichtInFamily(doc
                                                    , null
                                                    , fam
                                                    , !string.IsNullOrEmpty(RevitRfaName), ParamValues, this.Wuid);
            }
            catch (Exception zxc11)
            {
                string zxc111 = zxc11.Message;
            }
        }

        /// <summary>
        /// Links the family parameters through KoppelFamilyParameters, using the instance's Wuid
        /// and FamilyParametersReadOnly. The flag decides whether parameters and formulas are
        /// created; exceptions are caught and not passed on.
        /// </summary>
        private void VerwerkParametersInFamily(Autodesk.Revit.DB.Document doc, converteer conversieData, bool InclAanmakenEnFormules, string merk = "merk", string RevitSysteemParamModelStr = "RevitSysteemParamModelStr")
        {
            try
            {
                KoppelFamilyParameters(Wuid, this, doc, FamilyParametersReadOnly, merk, RevitSysteemParamModelStr, InclAanmakenEnFormules);
            }
            catch (Exception zxc222)
            {
                string zxc111 = zxc222.Message;
            }
        }

        /// <summary>
        /// Returns true only when the file existed and was deleted, and false for a missing file or
        /// a failed delete. The read-only flag is cleared first, and a warning dialog appears only
        /// when ToonWaarschuwing is set.
        /// </summary>
        private bool DeleteFileMetControle(string FileName, bool ToonWaarschuwing = false)
        {
            bool bRet = false;
            try
            {
                FileInfo fiRfaBron = new FileInfo(FileName);
                if ((fiRfaBron != null) && (fiRfaBron.Exists))
                {
                    if (fiRfaBron.IsReadOnly)
                        fiRfaBron.IsReadOnly = false;

                    File.Delete(FileName);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrEmpty(ex.Message) && ToonWaarschuwing)
                {
                    TaakDialoogTonen("Fout", string.Format("Controleer de toegang tot deze locatie:\n\n{0}", FileName), "Bestand verwijderen niet gelukt!");
                }
            }

            return bRet;
        }

        /// <summary>
        /// Deletes the backup copy next to FileName by putting the number before the extension, so
        /// "C:\map\Deur.rfa" gives "C:\map\Deur.0001.rfa". Only when that file existed and was
        /// deleted with the default number is "Deur.0002.rfa" also deleted. An empty FileName does
        /// nothing.
        /// </summary>
        private void BackupFamilyFileOpruimen(string FileName, string backupnummer = ".0001")
        {
            try
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    string dir = System.IO.Path.GetDirectoryName(FileName);
                    string name = System.IO.Path.GetFileNameWithoutExtension(FileName);
                    string ext = System.IO.Path.GetExtension(FileName);

                    string Backupname = System.IO.Path.Combine(dir, name + backupnummer + ext);

                    if (DeleteFileMetControle(Backupname, false) && (backupnummer == ".0001"))
                    {
                        // 0001 eerst gebruiken 
                        // hieronder moet additioneel 0002 kunnen worden gebruikt
                        backupnummer = ".0002";

                        Backupname = System.IO.Path.Combine(dir, name + backupnummer + ext);

                        DeleteFileMetControle(Backupname, false);
                    }
                }
            }
            catch (Exception ex)
            {
                string mag = ex.Message;
            }
        }

        private void PendingBestandOpruimen(string pendingfileNaam)
        {
            // Dit bestand is vanuit de aanroepende client in een tijdelijke map neergezet.
            // het bestand kan hierna run-time worden verwijderd.
            try
            {
                if (!string.IsNullOrEmpty(pendingfileNaam))
                {
                    // File.Delete does not treat a missing file as an error, and any other failure
                    // is ignored by the empty catch.
                    File.Delete(pendingfileNaam);
                }
            }
            catch { }
        }

        /// <summary>
        /// Geeft aan of er in het document een parameter bekend is met de door jou opgegeven naam/namen
        /// </summary>
        /// <param name="doc">Het document waarin we willen kijken of de parameter bekend is</param>
        /// <param name="Namen">Een of meer parameternamen voor een bepaald effect waarbij we alle mogelijkheden aanbieden</param>
        /// <param name="InstanceParameter">Zoek naar instance- of typeparameters (default false, ofwel typeparameters)</param>
        /// <param name="Hoofdlettergevoelig">Maak een verschil tussen het onderscheid in hoofd- en kleine letters. default false.</param>
        /// <returns>Geeft aan of de Parameter/parameters kan zijn aangetroffen.</returns>
        public bool ParameterInFamily(Autodesk.Revit.DB.Document doc, string[] Namen, bool InstanceParameter = false, bool Hoofdlettergevoelig = false)
        {
            // Non-family documents and empty name lists always give false.
            if ((doc == null) || !(doc.IsValidObject) || !(doc.IsFamilyDocument))
                return false;

            if ((Namen == null) || (Namen.Count() <= 0))
                return false;

            bool ret = false;

            // The comparison ignores case by default; for example, Namen {"Breedte", "Width"}
            // finds a type parameter named "width".
            StringComparison stringcomp = StringComparison.CurrentCultureIgnoreCase;
            if (Hoofdlettergevoelig)
                stringcomp = StringComparison.CurrentCulture;

            FamilyManager fm = doc.FamilyManager;
            if (fm != null)
                foreach (FamilyParameter fp in fm.Parameters)
                {
                    if (fp != null)
                    {
                        // Only parameters whose instance or type kind matches InstanceParameter
                        // are compared with the names.
                        if (fp.IsInstance == InstanceParameter)
                        {

                            foreach (string naam in Namen)
                            {
                                if (!string.IsNullOrEmpty(naam))
                                {
                                    if (naam.Equals(fp.Definition.Name, stringcomp))
                                    {
                                        ret = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The first match ends both loops.
                    if (ret)
                        break;
                }

            return ret;
        }

        /// <summary>
        /// Convenience overload that discards whether a new type was created.
        /// </summary>
        public string ZetFamilyType(Autodesk.Revit.DB.Document doc, bool forceNew = false, string Naam = "")
        {
            bool TypeIsNieuw = false;
            return ZetFamilyType(doc, out TypeIsNieuw, forceNew, Naam);
        }

        /// <summary>
        /// Zet de FamilyTypeNaam en retourneert het resultaat
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Naam"></param>
        /// <returns>De naam die gezet is</returns>
        public string ZetFamilyType(Autodesk.Revit.DB.Document doc, out bool TypeIsNieuw, bool forceNew = false, string Naam = "")
        {
            TypeIsNieuw = false;

            // Outside a family document nothing is changed and an empty string is returned.
            if (!doc.IsFamilyDocument)
                return string.Empty;

            FamilyManager pFamilyMgr = doc.FamilyManager;
            if (string.IsNullOrEmpty(Naam))
            {
                Naam = string.IsNullOrEmpty(FamilyTypeNaam) ? FamilyNaam : FamilyTypeNaam;

            }

            // The requested name, or FamilyTypeNaam or FamilyNaam as a fallback, is cleaned by
            // replacing forbidden characters with '_' before any lookup.
            Naam = Utils.VerwijderVerbodenKarakters(Naam, '_');

            FamilyType t = null;
            // Without a current type a new type named Naam is tried directly. If that succeeds,
            // the method returns Naam without the steps below, and TypeIsNieuw stays false.
            if (pFamilyMgr.CurrentType == null)
            {
                try
                {
                    t = pFamilyMgr.NewType(Naam);
                }
                catch (Exception ex)
                {
                    string ert = ex.Message;
                }
            }


            if (t == null)
            {
                // An existing type with the same name in any case becomes the current type.
                FamilyType ftAangetroffen = FamilyTypeAanwezig(doc, Naam, pFamilyMgr);
                if (ftAangetroffen != null)
                {
                    pFamilyMgr.CurrentType = ftAangetroffen;
                    TypeIsNieuw = false;
                }

                // If the current type still has another name, forceNew first tries to create a new
                // type, which is the only place TypeIsNieuw becomes true. Otherwise, or when that
                // creation fails, the current type is renamed to Naam.
                if (!pFamilyMgr.CurrentType.Name.Equals(Naam, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (forceNew)
                    {
                        try
                        {
                            t = pFamilyMgr.NewType(Naam);
                            TypeIsNieuw = true;
                        }
                        catch (Exception ex)
                        {
                            string v = ex.Message;
                        }
                    }

                    if (!pFamilyMgr.CurrentType.Name.Equals(Naam))
                        pFamilyMgr.RenameCurrentType(Naam);
                }
                else
                {
                    // When the names match apart from case, the existing casing wins; for example,
                    // Naam "deur_01" with current type "Deur_01" returns "Deur_01".
                    Naam = pFamilyMgr.CurrentType.Name;
                }
            }

            return Naam;
        }

        /// <summary>
        /// Convenience overload that discards the type count and does not pass the resolved manager
        /// back.
        /// </summary>
        public Autodesk.Revit.DB.FamilyType FamilyTypeAanwezig(Autodesk.Revit.DB.Document doc, string Naam, Autodesk.Revit.DB.FamilyManager famMgr = null)
        {
            int TypesCount = 0;
            return FamilyTypeAanwezig(doc, Naam, ref famMgr, out TypesCount);
        }

        /// <summary>
        /// Maakt van het Family-document het current Familytype
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Naam"></param>
        /// <param name="famMgr"></param>
        /// <returns></returns>
        public Autodesk.Revit.DB.FamilyType FamilyTypeAanwezig(Autodesk.Revit.DB.Document doc, string Naam, ref Autodesk.Revit.DB.FamilyManager famMgr, out int TypesCount)
        {
            // Returns the first type whose name matches Naam in any case and makes it current.
            // Through ref, the caller also receives the family manager, and TypesCount holds the
            // total number of types; both stay unset for a null or non-family document.
            using var pt = new PerfTimer("converteer.FamilyTypeAanwezig");
            Autodesk.Revit.DB.FamilyType ret = null;
            TypesCount = 0;
            if ((doc == null) || (!doc.IsFamilyDocument))
                return ret;

            if (famMgr == null)
                famMgr = doc.FamilyManager;

            if ((famMgr != null) && (famMgr.Types != null))
            {
                TypesCount = famMgr.Types.Size;
                foreach (Autodesk.Revit.DB.FamilyType ft in famMgr.Types)
                {
                    if (ft.Name.Equals(Naam, StringComparison.CurrentCultureIgnoreCase))
                    {
                        try
                        {
                            famMgr.CurrentType = ft;
                            ret = ft;
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Only this specific error message triggers a retry inside its own
                            // DBBTransaction. With any other error the type is not returned and
                            // the search goes on with the next type.
                            if (ex.Message.Contains("A sub-transaction can only be active inside an open Transaction."))
                            {
                                try
                                {
                                    ZenneZo.DBBTransaction.Create(doc, "BCB: zet familytype");
                                    ZenneZo.DBBTransaction.Start();
                                    famMgr.CurrentType = ft;
                                    ZenneZo.DBBTransaction.Commit();

                                    ret = ft;
                                    break;
                                }
                                catch (Exception ex2)
                                {
                                    string vv = ex2.Message;
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Verwijdert een Familytype indien deze aanwezig is
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Naam"></param>
        /// <param name="famMgr"></param>
        /// <returns></returns>
        public bool VerwijderFamilyType(Autodesk.Revit.DB.Document doc, string Naam, Autodesk.Revit.DB.FamilyManager famMgr = null)
        {
            // Deletes the named type only when it exists and is not the only type:
            // FamilyTypeAanwezig makes it current, and DeleteCurrentType then removes it.
            bool bRet = false;
            using var pt = new PerfTimer("converteer.VerwijderFamilyType");

            if ((doc == null) || (!doc.IsValidObject))
                return bRet;

            // Empty or whitespace-only names delete nothing.
            if (string.IsNullOrEmpty(Naam) || string.IsNullOrWhiteSpace(Naam))
                return bRet;

            int TypesCount = -1;
            if (FamilyTypeAanwezig(doc, Naam, ref famMgr, out TypesCount) != null && (TypesCount > 1))
            {
                try
                {
                    famMgr.DeleteCurrentType();
                    bRet = true;
                }
                catch (Exception ex)
                {
                    string errorm = ex.Message;
                    return bRet;
                }
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Deletes every type except Naam, but only when Naam exists and the family has more than
        /// one type. Returns true once at least one delete succeeded.
        /// </summary>
        public bool VerwijderFamilyTypesBehalveDeze(Autodesk.Revit.DB.Document doc, string Naam, Autodesk.Revit.DB.FamilyManager famMgr = null)
        {
            bool bRet = false;
            using var pt = new PerfTimer("converteer.VerwijderFamilyTypesBehalveDeze");

            if ((doc == null) || (!doc.IsValidObject))
                return bRet;

            if (string.IsNullOrEmpty(Naam))
                return bRet;

            int TypesCount = -1;
            if ((FamilyTypeAanwezig(doc, Naam, ref famMgr, out TypesCount) != null) && (TypesCount > 1))
            {
                List<string> famtypenames = new List<string>();
                // Names are collected first, so each delete happens during a fresh enumeration of
                // Types. That enumeration stops right after the delete.
                foreach (Autodesk.Revit.DB.FamilyType ft in famMgr.Types)
                    if ((!ft.Name.Equals(Naam, StringComparison.CurrentCultureIgnoreCase)) && (!string.IsNullOrWhiteSpace(ft.Name)))
                        famtypenames.Add(ft.Name);

                var huidigefm = famMgr.CurrentType;
                foreach (string naam in famtypenames)
                {
                    foreach (Autodesk.Revit.DB.FamilyType ft in famMgr.Types)
                    {
                        if (ft.Name.Equals(naam, StringComparison.CurrentCultureIgnoreCase))
                        {
                            famMgr.CurrentType = ft;

                            try
                            {
                                // A failed delete stops the whole run and returns the current
                                // result; types after it are left in place, and Naam is not made
                                // current again.
                                famMgr.DeleteCurrentType();
                                bRet = true;
                                break;
                            }
                            catch (Exception hh)
                            {
                                string errorm = hh.Message;
                                return bRet;
                            }
                        }
                    }
                }

                // zet het oorspronkelijke familytype opnieuw actief
                if (!famMgr.CurrentType.Name.Equals(Naam, StringComparison.CurrentCultureIgnoreCase))
                    FamilyTypeAanwezig(doc, Naam, famMgr);
            }

            return bRet;
        }

        /// <summary>
        /// Maakt een Familytype actief dat niet "Hoek" in zijn naam heeft staan
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="famMgr"></param>
        /// <param name="MaskUitsluiten"></param>
        /// <returns></returns>
        public Autodesk.Revit.DB.FamilyType MaakFilteredFamilyTypeCurrent(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.FamilyManager famMgr, string MaskUitsluiten = "_Hoek")
        {
            // Makes the first type whose name does not contain the mask (compared in lower case)
            // the current type, for example "Deur" rather than "Deur_Hoek". A type that cannot be
            // made current is skipped, and null is returned when every name contains the mask or
            // the document is not a family document.
            Autodesk.Revit.DB.FamilyType ret = null;
            if ((doc == null) || (!doc.IsFamilyDocument))
                return ret;

            if (famMgr == null)
                famMgr = doc.FamilyManager;

            MaskUitsluiten = MaskUitsluiten.ToLower();
            foreach (Autodesk.Revit.DB.FamilyType ft in famMgr.Types)
            {
                if (!ft.Name.ToLower().Contains(MaskUitsluiten))
                {
                    try
                    {
                        famMgr.CurrentType = ft;
                        ret = ft;
                        break;
                    }
                    catch (Exception ex) { }
                }
            }

            return ret;
        }

        /// <summary>
        /// Sets the built-in FAMILY_SHARED parameter of the document's own family to 1 or 0,
        /// following the SharedFamily setting. Returns false when the parameter is missing or an
        /// exception occurs; the caller must provide any transaction needed.
        /// </summary>
        public bool MaakSharedFamily(Autodesk.Revit.DB.Document doc)
        {
            try
            {
                Autodesk.Revit.DB.Parameter pSharedFam = doc.OwnerFamily.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_SHARED);
                if (pSharedFam == null)
                    return false;

                if (SharedFamily)
                    pSharedFam.Set(1);
                else
                    pSharedFam.Set(0);

                return true;
            }
            catch (Exception ex)
            {
                string vv = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// True only when the FAMILY_SHARED parameter exists, has a value and that value is 1;
        /// every other case, including exceptions, gives false.
        /// </summary>
        public bool GetShared(Autodesk.Revit.DB.Document doc)
        {
            try
            {
                if ((doc == null) || (!doc.IsValidObject))
                    return false;

                Autodesk.Revit.DB.Parameter pSharedFam = doc.OwnerFamily.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_SHARED);
                if ((pSharedFam == null) || (!pSharedFam.HasValue))
                    return false;

                return pSharedFam.AsInteger() == 1;
            }
            catch (Exception ex)
            {
                string vv = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// Sets the built-in FAMILY_ALWAYS_CUT_WITH_VOID parameter of the document's own family to
        /// 1 or 0. Returns false when the parameter is missing or setting it throws.
        /// </summary>
        public bool ZetShowFamilyPreCutInPlanViews(Autodesk.Revit.DB.Document doc, bool ShowPreCut)
        {
            try
            {
                Autodesk.Revit.DB.Parameter pShowFamilyPreCutInPlanViews = doc.OwnerFamily.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_ALWAYS_CUT_WITH_VOID);
                if (pShowFamilyPreCutInPlanViews == null)
                    return false;

                if (ShowPreCut)
                    pShowFamilyPreCutInPlanViews.Set(1);
                else
                    pShowFamilyPreCutInPlanViews.Set(0);

                return true;
            }
            catch (Exception ex)
            {
                string vv = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Gets the "Omschrijving" family parameter, adding it as a text parameter in the identity
        /// data group if it is missing. It then writes the given text, or the Omschrijving field
        /// when that text is empty.
        /// </summary>
        public bool ZetOmschrijving(Autodesk.Revit.DB.Document doc, string omschrijving = "")
        {
            Autodesk.Revit.DB.FamilyManager fm = doc.FamilyManager;

            try
            {
                FamilyParameter paramOmschrijving = null;
                string Omschrijvingnaam = "Omschrijving";
                paramOmschrijving = fm.get_Parameter(Omschrijvingnaam);
                if (paramOmschrijving == null)
                {
                    paramOmschrijving = ZenneZo.Utils.FamMgrAddParameter(fm, Omschrijvingnaam, BuiltInParameterGroup.PG_IDENTITY_DATA, "Text", true);
                }
                // False is returned only when the parameter can be neither found nor added.
                // Exceptions from setting the value are caught, and the method still returns true.
                if (paramOmschrijving == null)
                    return false;

                if (string.IsNullOrEmpty(omschrijving))
                    omschrijving = Omschrijving;

                // FamilyManager.Set writes the value for the current family type.
                fm.Set(paramOmschrijving, omschrijving);
            }
            catch (Exception ex)
            {
                string vv = ex.Message;
            }
            return true;
        }
    }
}
