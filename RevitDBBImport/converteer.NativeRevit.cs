/*
 * Turns a converted object into a Revit family symbol in the project document.
 * VerwerkParametersNativeRevit first makes sure a family file exists at FileName, either by saving
 * rfa data carried in the message or by copying a source file. It then picks one of two ways to
 * fill type parameters: rows from the shared type catalog text, or arrays built from loaded rfa
 * parameter data. With header and row arrays or a matching existing type, the family document is
 * opened, its type and parameters are set in a series of committed transactions, and the family is
 * saved and loaded, with LoadFamilySymbol from disk as the fallback. The methods share instance
 * state such as FileName, FamilyNaam, FamilyTypeNaam, RevitBronBestaat, the pending marker path
 * and the last header and row arrays, while the remaining helpers derive alternative type names
 * and rewrite bracketed parameter names in formulas.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DhObject;
using DhGeometrieBewerkingen;
using TorleVel;
using Autodesk.Revit.Attributes;
using System.Windows;
using AlroVik;
using DhDocument;
using ZenneZo;
using DhRevitCommonUI;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Produces the family symbol for the converted object in the project document doc. It
        /// makes sure a family file exists at FileName, then, when a type catalog or parameter data
        /// applies, opens that family, sets its type and parameters in staged transactions, and
        /// saves or loads it. Every exit that finds a symbol returns a new ConversieResultaat built
        /// from famS and the current catalog fields. When no symbol is found, the incoming ss comes
        /// back unchanged, and that can be null.
        /// </summary>
        private ConversieResultaat VerwerkParametersNativeRevit(Document doc, ConversieResultaat ss, FamilySymbol famS, string BronBestandsnaam, FormVoortgang progress)
        {
            // The main work runs in two cases: no Revit source is present yet but a source file
            // name was given, or a source is present while the family type is not yet in the
            // project. A present source together with an existing family type skips straight to
            // the final load or return.
            if ((!RevitBronBestaat && !string.IsNullOrEmpty(BronBestandsnaam)) || (RevitBronBestaat && !familytypebestaat))
            {
                // Both flags only test for non-empty strings. Together they gate the file copy
                // below and, when no parameter data is loaded, select the shared type catalog
                // mode.
                bool typeCatalogBw = !string.IsNullOrEmpty(RevitRfaName);
                bool typeCatalogAanwezig = !string.IsNullOrEmpty(RevitTypeCatalogContent);
                // Becomes true only when the family file came from a native rfa source. Later it
                // triggers VerwijderFamilyTypesBehalveDeze on the opened family.
                bool nativeRfaGebruikt = false;
                if (!familytypebestaat)
                {
                    progress?.ZetVoortgang(21, "Family aanmaken");
                    DhRfaDocument dhrfa = null;
                    // Rfa data from the message is only considered when no Revit source is present
                    // yet. The as-cast yields null for any other RfaData type, which sends control
                    // to the file copy branch.
                    if (!RevitBronBestaat)
                        dhrfa = this.Bericht?.RfaData as DhRfaDocument;
                    if (dhrfa != null)
                    {
                        // The marker file sits beside FileName with the extension replaced by
                        // pending, so A.rfa gives A.pending. Its path stays in pendingfileNaam so
                        // that BewaarFamily can rename it when the family name changes.
                        pendingfileNaam = this.FileName;
                        try
                        {
                            pendingfileNaam = Path.ChangeExtension(pendingfileNaam, "pending");
                            File.WriteAllText(pendingfileNaam, $"Converting...{this.FileName}");
                        }
                        catch { /* quatano */ }
                        // The document is saved under FileName, so from here on the family lives
                        // at the same path as in the copy branch, and RevitBronBestaat is set to
                        // true right after saving.
                        dhrfa.ForceerBestandsNaam(this.FileName);
                        dhrfa.Opslaan();
                        RevitBronBestaat = true;
                    }
                    else
                    {
                        // The copy only happens when the source file exists, no Revit source is
                        // present yet, and at least one of the rfa name or the catalog content is
                        // set. Otherwise no family file is produced in this branch.
                        if (File.Exists(BronBestandsnaam) && (!RevitBronBestaat && (typeCatalogBw || typeCatalogAanwezig)))
                        {
                            try
                            {
                                // Read-only is cleared before the copy so that File.Copy with
                                // overwrite can replace an existing target. It is cleared again
                                // afterwards because the copied file can carry over the source's
                                // read-only attribute.
                                FileInfo fifi = new FileInfo(this.FileName);
                                if (fifi.IsReadOnly && fifi.Exists)
                                {
                                    fifi.IsReadOnly = false;
                                }
                                File.Copy(BronBestandsnaam, this.FileName, true);
                                fifi = new FileInfo(this.FileName);
                                if (fifi.IsReadOnly && fifi.Exists)
                                {
                                    fifi.IsReadOnly = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                // On a copy failure the user is asked to check access to the
                                // target location and the exception is rethrown. The whole
                                // conversion therefore stops here instead of continuing without a
                                // family file.
                                if (!string.IsNullOrEmpty(ex.Message))
                                {
                                    TaakDialoogTonen("Fout", $"Controleer de toegang tot deze locatie:\n\n{FileName}", "Bestand kopieren niet gelukt!");
                                }
                                throw;
                            }
                            // RevitBronBestaat is re-derived from whether FileName now exists,
                            // rather than taken from the copy call.
                            RevitBronBestaat = File.Exists(FileName);
                            // indien het een echte nativeRfa betreft (geen catalogus) wordt deze direct gebruikt en bewaard als FileName zodat op extern bestand behoeft te worden overgegaan.
                            if (RevitBronBestaat && BronIsNativeRfa)
                            {
                                nativeRfaGebruikt = true;
                            }
                        }
                    }
                }

                // The flag is passed on to KoppelFamilyParameters; a null ss leaves it false.
                bool inclAanmakenEnFormules = false;
                if(ss != null)
                    inclAanmakenEnFormules = ss.InclAanmakenEnFormules;
                // Without CurrentRfaParametersData, deelCatNaam needs both the rfa name and the
                // catalog content, and gebruikTypeCatalogus stays false. With that data,
                // deelCatNaam holds only when the data reports a type catalog and
                // RevitTypeCatalogEntry is non-empty, and gebruikTypeCatalogus is its opposite, so
                // exactly one mode applies. Example: data present with HasTypeCatalog false gives
                // deelCatNaam false and gebruikTypeCatalogus true.
                bool deelCatNaam = typeCatalogBw && typeCatalogAanwezig;
                bool gebruikTypeCatalogus = CurrentRfaParametersData != null;
                if (gebruikTypeCatalogus)
                {
                    deelCatNaam = CurrentRfaParametersData.HasTypeCatalog;
                    if (deelCatNaam)
                    {
                        deelCatNaam = !string.IsNullOrEmpty(this.RevitTypeCatalogEntry);
                    }
                    gebruikTypeCatalogus = !deelCatNaam;
                }

                if (deelCatNaam || gebruikTypeCatalogus)
                {
                    progress?.ZetVoortgang(25, "parameters instellen");
                    // A local copy is used because the lookups below may replace it with a
                    // resolved or alternative name. RevitTypeCatalogEntry itself stays unchanged
                    // and is still what the returned ConversieResultaat carries.
                    string typeCatalogEntry = RevitTypeCatalogEntry;
                    if (RevitBronBestaat || familytypebestaat)
                    {
                        if (!string.IsNullOrEmpty(typeCatalogEntry))
                        {
                            string[] headerParam = null;
                            string[] aParamData = null;
                            bool gelukt = false;
                            if (deelCatNaam)
                            {
                                // The first lookup searches for the exact entry in the catalog
                                // content. If that fails, it is retried with the spelling from
                                // GeefAlternatieveTypeNaam, and only a successful retry adopts
                                // that spelling. Example: a failed "UNP 100" is retried as "UPN
                                // 100".
                                gelukt = GeefHeaderEnParamData(ref typeCatalogEntry, out headerParam, out aParamData, false);
                                if (!gelukt)
                                {
                                    string aangepasteNaam = GeefAlternatieveTypeNaam(typeCatalogEntry);
                                    if (aangepasteNaam != typeCatalogEntry)
                                    {
                                        gelukt = GeefHeaderEnParamData(ref aangepasteNaam, out headerParam, out aParamData, false);
                                        if (gelukt && aangepasteNaam != typeCatalogEntry)
                                        {
                                            typeCatalogEntry = aangepasteNaam;
                                        }
                                    }
                                }
                            }

                            // Parameter-data mode builds the header and data arrays from
                            // CurrentRfaParametersData instead of from catalog text. It only runs
                            // when the catalog lookup has not already succeeded.
                            if (!gelukt && gebruikTypeCatalogus)
                            {
                                gelukt = GeefHeaderEnParamData(CurrentRfaParametersData, typeCatalogEntry, out headerParam, out aParamData);
                            }

                            if (!gelukt)
                            {
                                // Without header data, GebruikRfaBasis is switched off, and the
                                // family is only processed further if it already holds a matching
                                // family type.
                                GebruikRfaBasis = false;
                            }
                            Document FamilyDocument = null;
                            string oudeFamilyNaam = FamilyNaam;
                            bool FamilyNaamAangepast = false;
                            bool bestaatFamitype = false;
                            if (!gelukt)
                            {
                                // The family document is opened here only to look for an existing
                                // type: EditFamily for a family already in the project, otherwise
                                // the file at FileName. An opening failure leaves FamilyDocument
                                // null, and FamilyTypeAanwezig receives it as is.
                                try
                                {
                                    if (familytypebestaat && famS!=null)
                                    {
                                        FamilyDocument = doc.EditFamily(famS.Family);
                                    }
                                    else
                                    {
                                        // het family document is open maar wordt niet aangemaakt in de database, we kunnen het er dus onderuithalen zonder opslaan indien nodig.
                                        FamilyDocument = doc.Application.OpenDocumentFile(FileName);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _ = ex.Message;
                                }
                                // Types are searched in this order: the entry, then its
                                // alternative spelling, then, for an existing family whose symbol
                                // name differs from FamilyTypeNaam, that symbol's name. Each later
                                // result overwrites the earlier one, so the last attempt made
                                // decides bestaatFamitype.
                                FamilyType typ = FamilyTypeAanwezig(FamilyDocument, typeCatalogEntry);
                                if (typ == null)
                                {
                                    string typeCatalE1 = GeefAlternatieveTypeNaam(typeCatalogEntry);
                                    typ = FamilyTypeAanwezig(FamilyDocument, typeCatalE1);
                                    if (familytypebestaat && famS!=null && famS.Name!=FamilyTypeNaam)
                                    {
                                        typeCatalE1 = famS.Name;
                                        typ = FamilyTypeAanwezig(FamilyDocument, typeCatalE1);
                                    }
                                }
                                bestaatFamitype = typ != null;
                            }
                            // het instellen van parameters gebeurt alleen indien deze nog nodig zijn, en anders vallen we terug op de standaardmethode
                            // data wordt namelijk al gehaald bij het vullen van revitTypeCatalogEntry.
                            if (gelukt || bestaatFamitype)
                            {
                                // The family is opened for editing again: an existing family
                                // through EditFamily, otherwise the document from the search above
                                // is reused or FileName is opened.
                                if (familytypebestaat && famS != null)
                                {
                                    FamilyDocument = doc.EditFamily(famS.Family);
                                }
                                else
                                {
                                    bool documentGeopend = false;
                                    try
                                    {
                                        // indien het familiebestand moet bestaan en wel aanwezig is moeten we het door de bijstaande code gewoon opnieuw openen, aangezien
                                        // we dan in deze procedure na stap ? vallen (dit heeft tot doel het voorkomen van dataverlies)
                                        if (FamilyDocument == null)
                                        {
                                            FamilyDocument = doc.Application.OpenDocumentFile(FileName);
                                        }
                                        documentGeopend = (FamilyDocument != null && FamilyDocument.IsValidObject);
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = ex.Message;
                                    }
                                    // When FileName could not be opened, the source file is copied
                                    // over it once more and opened. For a native rfa source this
                                    // also sets nativeRfaGebruikt.
                                    if (!documentGeopend)
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(BronBestandsnaam) && File.Exists(BronBestandsnaam))
                                            {
                                                File.Copy(BronBestandsnaam, FileName, true);
                                                RevitBronBestaat = File.Exists(FileName);
                                                if (RevitBronBestaat)
                                                {
                                                    FamilyDocument = doc.Application.OpenDocumentFile(FileName);
                                                    // indien het een echte nativeRfa betreft (geen catalogus) wordt deze direct gebruikt en bewaard als FileName zodat op extern bestand behoeft te worden overgegaan.
                                                    if (BronIsNativeRfa)
                                                    {
                                                        nativeRfaGebruikt = true;
                                                    }
                                                }
                                                documentGeopend = RevitBronBestaat;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            _ = ex.Message;
                                        }
                                    }
                                    // ControleerFamilyNaam may reopen the document and may rebuild
                                    // FamilyNaam from the family category. Its result later
                                    // decides whether BewaarFamily saves under a new file name,
                                    // and it only runs for families not yet in the project.
                                    FamilyNaamAangepast = ControleerFamilyNaam(doc, ref FamilyDocument);
                                }

                                // All parameter work needs a valid open family document. Otherwise
                                // control falls to the close at the end of the block and then to
                                // the fallback load.
                                if (FamilyDocument != null && FamilyDocument.IsValidObject)
                                {
                                    using (Transaction tvm0 = new Transaction(FamilyDocument))
                                    {
                                        progress?.ZetVoortgang(30, "Familytype maken");
                                        // The preprocessor is set on options, and every Commit in
                                        // this block passes options, so each stage's failures go
                                        // through it.
                                        FailureHandlingOptions options = tvm0.GetFailureHandlingOptions();
                                        options.SetFailuresPreprocessor(new FailurePreproccessor());

                                        // stat is shared class state. The Commit-then-Start pairs
                                        // below close each stage with its own commit and open a
                                        // new transaction, because Revit accepts document changes
                                        // only inside a started transaction. Every pair first
                                        // checks that a transaction is actually running.
                                        stat = tvm0.Start("BCB: Maak Familytype");
                                        FamilyManager FamMan = FamilyDocument.FamilyManager;
                                        bool familyTypeNaamGeldig = true;
                                        // The returned name becomes FamilyTypeNaam, the name the
                                        // loaded symbol is later checked against. The out flag
                                        // familyTypeNaamGeldig later gates saving.
                                        FamilyTypeNaam = ZetFamilyType(FamilyDocument, out familyTypeNaamGeldig, false);
                                        // VerwijderFamilyTypesBehalveDeze is called only for a
                                        // native rfa source, with the new FamilyTypeNaam; an empty
                                        // name skips the call.
                                        if (!string.IsNullOrEmpty(FamilyTypeNaam) && nativeRfaGebruikt)
                                        {
                                            VerwijderFamilyTypesBehalveDeze(FamilyDocument, FamilyTypeNaam, FamMan);
                                        }

                                        progress?.ZetVoortgang(35, "parameters instellen");
                                        converteer.progress = progress; // Dit is van belang voor FrmKiesParameters voor het tonen van de status
                                        string oudeVersievanBestand = "2023.4.0.4"; // maximum waaronder een Upgrade nodig is
                                        // Both preprocessing calls run inside the first
                                        // transaction, before any commit, so their changes are
                                        // committed together with the family type step.
                                        Upgrade.SpecifiekeUpgradeParameterVoorbehandeling(doc, FamMan, oudeVersievanBestand);
                                        ImportNaarDh.NativeParameterVoorBehandeling(FamMan);
                                        if (stat == TransactionStatus.Started)
                                        {
                                            if (tvm0.HasStarted())
                                            { 
                                                stat = tvm0.Commit(options);
                                                stat = tvm0.Start("BCB: Parameters instellen");
                                            }
                                        }
                                        if (deelCatNaam)
                                        {
                                            if (headerParam != null)
                                            {
                                                // In shared catalog mode, all families and materials
                                                // in the family document are collected and handed to
                                                // KoppelCatalogParameters with the header and row.
                                                // This is the only place in the method that sets
                                                // RevitTypeCatalogGebruikt, and that flag later
                                                // skips the save and forces a direct load.
                                                FilteredElementCollector fecFamS = new FilteredElementCollector(FamilyDocument);
                                                List<Family> lstFams = fecFamS.OfClass(typeof(Family)).Cast<Family>().ToList();
                                                FilteredElementCollector fecMats = new FilteredElementCollector(FamilyDocument);
                                                List<Material> lstMats = fecMats.OfClass(typeof(Material)).Cast<Material>().ToList();

                                                RevitTypeCatalogGebruikt = KoppelCatalogParameters(FamilyDocument, lstFams, lstMats, FamMan, headerParam, aParamData);
                                                if (stat == TransactionStatus.Started)
                                                {
                                                    if (tvm0 != null && tvm0.HasStarted())
                                                    {
                                                        stat = tvm0.Commit(options);
                                                        stat = tvm0.Start("BCB: Parameters instellen");
                                                    }
                                                }
                                            }
                                        }

                                        // KoppelFamilyParameters runs in both modes. A commit only
                                        // follows a successful link. When there is no link and the
                                        // default structure is NLRS, the parameter names are
                                        // checked against the project instead.
                                        bool gekoppeldNaarNLRS = KoppelFamilyParameters(FamilyDocument, inclAanmakenEnFormules);
                                        if (gekoppeldNaarNLRS && stat == TransactionStatus.Started)
                                        {
                                            if (tvm0 != null && tvm0.HasStarted())
                                            {
                                                stat = tvm0.Commit(options);
                                                stat = tvm0.Start("BCB: Parameters instellen");
                                            }
                                        }
                                        // After a commit, stat is Committed, and a new transaction
                                        // is started so that the calls below still run inside one.
                                        if (stat == TransactionStatus.Committed)
                                        {
                                            if (tvm0!=null && !tvm0.HasStarted())
                                            {
                                                stat = tvm0.Start("BCB: Parameters instellen");
                                            }
                                        }
                                        if (!gekoppeldNaarNLRS && converteer.DefaultStructuur == converteer.StructuurStandaard.NLRS)
                                        {
                                            ImportNaarDh.CheckParameterNamen(ProjectDocument, FamilyDocument, BCBEigenschappen);
                                        }
                                        // Parameter-data mode applies its header and data here,
                                        // after the family parameters are linked, and passes no
                                        // family or material lists.
                                        if (gebruikTypeCatalogus && headerParam!=null)
                                        {
                                            KoppelCatalogParameters(FamilyDocument, null, null, FamMan, headerParam, aParamData);
                                        }

                                        if (stat == TransactionStatus.Started)
                                        {
                                            if (tvm0 != null && tvm0.HasStarted())
                                            {
                                                stat = tvm0.Commit(options);
                                                stat = tvm0.Start("BCB: Parameters instellen");
                                            }
                                        }
                                        if (!deelCatNaam && !gebruikTypeCatalogus)
                                        {
                                            // deze flipcontrols worden in disuk-scope toegevoegd, en gelden derhalve alleen voor de rfa met geparameteriseerde geometrie
                                            progress?.ZetVoortgang(50, "toevoegen Flip Controls");
                                            VoegFlipControlsToe(null, FamilyDocument);
                                        }
                                        bool gebruikNietTypCatLoadMet = false;
                                        // Saving applies only to a family not yet in the project.
                                        // The open transaction is committed first, and the file is
                                        // written only when no shared catalog was applied and the
                                        // type name is valid. gebruikNietTypCatLoadMet is true
                                        // when FileName exists afterwards, and a changed family
                                        // name then also saves under the new name.
                                        if (!familytypebestaat)
                                        {
                                            progress?.ZetVoortgang(60, "Family opslaan");
                                            if (stat == TransactionStatus.Started)
                                            {
                                                if (tvm0 != null && tvm0.HasStarted())
                                                {
                                                    stat = tvm0.Commit(options);
                                                }
                                            }
                                            //Dit is activiteit 20
                                            if (!RevitTypeCatalogGebruikt && familyTypeNaamGeldig)
                                            {
                                                gebruikNietTypCatLoadMet = SaveFamily(FamilyDocument);
                                                if (gebruikNietTypCatLoadMet && FamilyNaamAangepast)
                                                {
                                                    BewaarFamily(FamilyDocument, FamilyNaamAangepast, oudeFamilyNaam);
                                                }
                                            }
                                        }
                                        if (stat == TransactionStatus.Started)
                                        {
                                            if (tvm0 != null && tvm0.HasStarted())
                                            {
                                                stat = tvm0.Commit(options);
                                            }
                                        }
                                        progress?.ZetVoortgang(70, "Family inladen");
                                        bool succesVolInlezing = false;
                                        // DIT IS ACTIVITEIT 30
                                        if (familytypebestaat || RevitTypeCatalogGebruikt || !gebruikNietTypCatLoadMet)
                                        {
                                            try
                                            {
                                                // Loading from a family document requires the
                                                // project document to have no open transaction,
                                                // which IsModifiable being false indicates. A
                                                // read-only project is skipped as well.
                                                if (doc != null && (!doc.IsModifiable && !doc.IsReadOnly))
                                                {
                                                    Family fd = null;
                                                    succesVolInlezing = false;
                                                    if (!succesVolInlezing)
                                                    {
                                                        fd = FamilyDocument.LoadFamily(doc, new ZenneZo.Utils.myLoadOptions());
                                                        succesVolInlezing = fd != null;
                                                    }
                                                    // The loaded symbol counts only if its name equals
                                                    // FamilyTypeNaam. When the given famS has another
                                                    // name, GetFamilyType is asked once more, e.g. "Type
                                                    // 1" against "HEA 100" triggers the retry. A match
                                                    // closes the family document and returns
                                                    // immediately.
                                                    if (famS == null && succesVolInlezing)
                                                    {
                                                        famS = GetFamilyType(doc, fd, "", "");
                                                        succesVolInlezing = famS != null && famS.Name == FamilyTypeNaam;
                                                    }
                                                    if (famS != null)
                                                    {
                                                        succesVolInlezing = (famS.Name == FamilyTypeNaam);
                                                        if (!succesVolInlezing)
                                                        {
                                                            famS = GetFamilyType(doc, fd, "", "");
                                                            succesVolInlezing = famS != null && famS.Name == FamilyTypeNaam;
                                                        }
                                                        if (succesVolInlezing)
                                                        {
                                                            CloseFamilyDocument(FamilyDocument);
                                                            return new ConversieResultaat(famS, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                _ = ex.Message;
                                                succesVolInlezing = false;
                                            }
                                        }
                                        // The family document is closed without saving before the
                                        // fallback, which loads FamilyTypeNaam from the file at
                                        // FileName.
                                        CloseFamilyDocument(FamilyDocument);
                                        if (!succesVolInlezing)
                                        {
                                            famS = LoadFamilySymbol(doc);
                                            if (famS != null)
                                            {
                                                return new ConversieResultaat(famS, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
                                            }
                                        }
                                    }
                                }
                            }
                            // CloseFamilyDocument skips null and no-longer-valid documents, so
                            // this also covers paths where nothing was opened or the document was
                            // already closed above.
                            CloseFamilyDocument(FamilyDocument);
                        }
                    }
                }
            }
            // In the last fallback, with no symbol yet, the family file is loaded by type name. A
            // symbol that is already known, whether passed in or found above, is returned as the
            // result.
            if (famS == null)
            {
                try
                {
                    famS = LoadFamilySymbol(doc);
                    if (famS != null)
                    {
                        return new ConversieResultaat(famS, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
                    }
                }
                catch (Exception ex)
                {
                    _ = ex.Message;
                }
            }
            else
            {
                return new ConversieResultaat(famS, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
            }
            return ss;
        }

        /// <summary>
        /// Closes a family document without saving, skipping null or invalid documents and ignoring
        /// close errors. The returned value is false on every path.
        /// </summary>
        private bool CloseFamilyDocument(Document famDoc)
        {
            bool newName = false;
            if (famDoc == null)
            {
                return newName;
            }
            if (famDoc != null && famDoc.IsValidObject)
            {
                try
                {
                    famDoc.Close(false);
                }
                catch (Exception ex)
                {
                    _ = ex.Message;
                }
            }
            return newName;
        }

        /// <summary>
        /// Reopens FileName when the given document is missing or invalid, then derives an
        /// abbreviation from the family's category through CategorieMappingProvider. When the
        /// abbreviation is non-empty and differs from the stored category, which is compared in its
        /// underscore-prefixed form, FamilynameOpbouw rebuilds the name and FamilyNaam takes it.
        /// The result is true only when that name differs from the one held on entry; a missing
        /// owner family or empty abbreviation returns false.
        /// </summary>
        private bool ControleerFamilyNaam(Document doc, ref Document FamilyDocument)
        {
            if (FamilyDocument == null || !FamilyDocument.IsValidObject)
            {
                FamilyDocument = doc.Application.OpenDocumentFile(FileName);
            }
            bool famnaamaangepast = false;
            string oudefamilynaam = FamilyNaam;
            if (FamilyDocument != null && FamilyDocument.IsValidObject && FamilyDocument.OwnerFamily != null)
            {
                string catNLRSafk = ZenneZo.CategorieMappingProvider.GeefCategorieNLRSAfkorting(FamilyDocument.OwnerFamily.FamilyCategory.Name);
                if (!string.IsNullOrEmpty(catNLRSafk) && FamilynameOpbouw.FamilyCategory != $"_{catNLRSafk}")
                {
                    FamilynameOpbouw.FamilyCategory = catNLRSafk;
                    FamilynameOpbouw.HerbouwFamilyName(false, true);
                    ConversieLogBronVariabele = "ControleerFamilyNaam";
                    FamilyNaam = FamilynameOpbouw.FamilyName;
                    famnaamaangepast = !oudefamilynaam.Equals(FamilyNaam);
                }
            }
            return famnaamaangepast;
        }

        /// <summary>
        /// With a changed name, the path is derived by replacing "old.rfa" with "new.rfa" in
        /// FileName, e.g. Kolom_A.rfa with old Kolom_A and new Kolom_B gives Kolom_B.rfa, and the
        /// document is saved there with overwrite. Once that file exists, BackupFamilyFileOpruimen
        /// is called for the old path with ".0001" and "" and for the new path with ".0001".
        /// FileName then switches to the new path. Without a name change, the document is saved in
        /// place. The result reports whether FileName exists afterwards.
        /// </summary>
        private bool BewaarFamily(Document FamilyDocument, bool FamilyNaamAangepast, string oudeFamilyNaam)
        {
            if (FamilyNaamAangepast)
            {
                string filenaam = FileName.Replace($"{oudeFamilyNaam}.rfa", $"{FamilyNaam}.rfa");
                if (!string.IsNullOrEmpty(filenaam))
                {
                    SaveAsOptions opts = new SaveAsOptions();
                    opts.OverwriteExistingFile = true;
                    FamilyDocument.SaveAs(filenaam, opts);
                    if (File.Exists(filenaam))
                    {
                        BackupFamilyFileOpruimen(FileName, ".0001");
                        BackupFamilyFileOpruimen(FileName, "");
                        BackupFamilyFileOpruimen(filenaam, ".0001");
                        FileName = filenaam;
                    }
                    try
                    {
                        // pas hoofdnaam aan
                        string nieuwePendingNaam = Path.ChangeExtension(filenaam, "pending");
                        // Any failure of the move, such as a missing marker file, is ignored, and
                        // pendingfileNaam keeps its previous path.
                        File.Move(pendingfileNaam, nieuwePendingNaam);
                        pendingfileNaam = nieuwePendingNaam;
                    }
                    catch (Exception ex)
                    {
                        _ = ex.Message;
                    }
                }
            }
            else
            {
                FamilyDocument.Save();
                BackupFamilyFileOpruimen(FileName, ".0001"); // enkel tbv de oudere types.
            }
            return File.Exists(FileName);
        }

        /// <summary>
        /// Saves the family document to FileName after clearing a read-only flag on an existing
        /// file, with compacting and overwrite. Returns false for a null document, otherwise
        /// whether FileName exists afterwards.
        /// </summary>
        private bool SaveFamily(Document famDoc)
        {
            bool gelukt = false;
            if (famDoc == null)
            {
                return gelukt;
            }
            try
            {
                if (File.Exists(this.FileName))
                {
                    FileInfo fi = new FileInfo(this.FileName);
                    if (fi.IsReadOnly && fi.Exists)
                    {
                        fi.IsReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
            // In headless mode the family is saved in FileName's folder under the name
            // HeadlessGuid with FileName's extension, and a text file named HeadlessGuid.txt holds
            // the intended full path. Example: folder\Kolom.rfa with guid G gives folder\G.rfa and
            // folder\G.txt containing folder\Kolom.rfa. The returned check still looks at FileName
            // itself.
            if (this.IsHeadlessVerzoek)
            {
                famDoc.SaveAs(FileName.Substring(0, FileName.LastIndexOf($@"{Path.DirectorySeparatorChar}") + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf(".")), new SaveAsOptions { Compact = true, OverwriteExistingFile = true });
                File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf($@"{Path.DirectorySeparatorChar}") + 1) + HeadlessGuid + ".txt", FileName);
            }
            else
            {
                try
                {
                    famDoc.SaveAs(FileName, new SaveAsOptions { Compact = true, OverwriteExistingFile = true });
                }
                catch (Exception ex)
                {
                    _ = ex.Message;
                }
            }
            gelukt = File.Exists(this.FileName);
            return gelukt;
        }

        /// <summary>
        /// Loads the type FamilyTypeNaam from the family file at FileName into doc inside a
        /// DBBTransaction, committing when the load reports success and rolling back otherwise.
        /// Returns null when FileName is empty or the file is absent.
        /// </summary>
        private FamilySymbol LoadFamilySymbol(Document doc)
        {
            FamilySymbol famS = null;
            if (!string.IsNullOrEmpty(this.FileName) && File.Exists(this.FileName))
            {
                DBBTransaction.Create(doc, "BCB: Laden FamilySymbol");
                DBBTransaction.Start("");
                ZenneZo.Utils.myLoadOptions myLoadOptions = new ZenneZo.Utils.myLoadOptions();
                string famTyp = FamilyTypeNaam;
                if (doc.LoadFamilySymbol(this.FileName, famTyp, myLoadOptions, out famS))
                {
                    DBBTransaction.Commit();
                }
                else 
                    DBBTransaction.RollBack();
            }
            return famS;
        }

        /// <summary>
        /// Builds type-catalog-style arrays from parameter data instead of catalog text. param and
        /// waarden are joined with ';' in parallel: waarden starts with the entry and param starts
        /// empty, so after splitting, index 0 pairs an empty header with the type name, like a
        /// catalog's first column. Formula parameters add a header "name##other##" with the formula
        /// as value. Mapped parameters add "rfaName##typeText##unit" with the property's
        /// OrgParameterNaam as value.
        /// </summary>
        private bool GeefHeaderEnParamData(RfaParametersData data, string entree, out string[] headerParam, out string[] paramData)
        {
            bool gelukt = false;
            headerParam = null;
            paramData = null;
            string param = string.Empty;
            string waarden = entree;
            List<string> behandeldBCBParams = new List<string>();
            // The loop runs over the dictionary's own keys, so TryGetValue succeeds for each of
            // them; an empty formula adds nothing.
            if (data != null && data.FormulaParameters!=null && data.FormulaParameters.Count > 0)
            {
                // de werkwijze hier is
                // Wanneer bij het instellen formulakoppelen wordt gekozen wordt voor alle parameters die in de rfa-formulakoppeltabel staan
                // een angepaste formule voor eigenschap is opgesteld. Het instelbit voor BCB formulering wordt gezet; dit overschrijft standaardgedrag. 
                // de formulekoppeling voor Revit wordt bijgehouden, zodat de ingevoerde waarde daarmee vergeleken kan worden. Bij een mismatch
                // wordt een eigen parameterwaarde waarde toegevoegd.
                foreach (var item in data.FormulaParameters.Keys)
                {
                    string headerParamWaarde = "other";
                    string rfaParamFormule = string.Empty;
                    if (data.FormulaParameters.TryGetValue(item, out rfaParamFormule))
                    {
                        string rfaparbetreft = rfaParamFormule.ToString();
                        if (!string.IsNullOrEmpty(rfaparbetreft))
                        {
                            param += $";{item}##{headerParamWaarde}##";
                            waarden += $";{rfaparbetreft}";
                            gelukt = true;
                        }
                    }
                }
            }
            if (data != null && data.Parameters!=null && data.Parameters.Count > 0)
            {
                #region Doel en herkomst catalog parameter mapping
                // Het doel hiervan is te bepalen welke parameters op basis van de catalog passen.
                // Initieel werkte dit volledig op basis native values. Later is de keuze gemaakt om waarden, op basis van eigenschappen, te schalen 
                // naar NLRS eigenschappen. Bijgevolg gebruikt dit de standaard bcb eigenschappen. Daarnaast werd ook de waarde voor de parameters
                // zonder verdere initiele waardebepaling, altijd in hele meters of millimeters ingevuld.
                //
                // Conclusie is dat deze iteratie basis uitgangspunt heeft dat ie over bcb eigenschappen en nlrs eigenschappen beschikt. Deze loopt alle parameters
                // uit de catalog-rfa af. wat later dan wordt gebruikt om te bepalen op basis van welke parameters op basis van de typenaam deze dan te vullen op basis
                // van het typecatalogtabel gebeurt. Hierbij geldt dus het karakter van het verhaal.
                #endregion

                foreach (string bcbparm in data.Parameters.Values)
                {
                    // check op dubbele waarden hier
                    if (!behandeldBCBParams.Contains(bcbparm))
                    {
                        // Several dictionary entries can hold the same property value. The list
                        // makes each value handled once, and GetRfaParameters then adds every rfa
                        // parameter for it in that single pass. A value without a matching
                        // EigenschapDh adds nothing.
                        behandeldBCBParams.Add(bcbparm);
                        EigenschapDh eig = BCBEigenschappen.Eigenschappen.Find(x => x.OrgParameterNaamEx == bcbparm);
                        if (eig != null)
                        {
                            IEnumerable<string> rfaparameters = data.GetRfaParameters(bcbparm);
                            foreach (var rfaparbetreft in rfaparameters)
                            {
                                if (!string.IsNullOrEmpty(rfaparbetreft))
                                {
                                    string headerParamWaarde = "other";
                                    string headerparamwaardmeeteenheid = string.Empty;
                                    Autodesk.Revit.DB.ForgeTypeId foreid = eig.ParameterTypeId;
                                    headerParamWaarde = ZenneZo.Utils.ForgeTypeIdParamToString(foreid);
                                    // The unit text depends on the property's parameter type:
                                    // millimeters for lengths, meters for areas and volumes, empty
                                    // otherwise. Example: entry "X" with one mapped length
                                    // parameter b gives the header ["", "b##<type
                                    // text>##millimeters"] and the data ["X", that property's
                                    // OrgParameterNaam].
                                    if (ZenneZo.Utils.ParDefIsLength(foreid))
                                    {
                                        headerparamwaardmeeteenheid = "millimeters";
                                    }
                                    else if (ZenneZo.Utils.ParDefIsVolume(foreid) || ZenneZo.Utils.ParDefIsArea(foreid))
                                    {
                                        headerparamwaardmeeteenheid = "meters";
                                    }
                                    param += $";{rfaparbetreft}##{headerParamWaarde}##{headerparamwaardmeeteenheid}";
                                    string waarde = eig.OrgParameterNaam;
                                    waarden += $";{waarde}";
                                    gelukt = true;
                                    // dit ging goed
                                }
                            }
                        }
                    }
                }
            }
            if (gelukt)
            {
                // The arrays are produced only when at least one pair was added, and they are also
                // stored in TypeCatelogHeaderParam and TypeCatelogParamData. On failure both outs
                // stay null and the stored arrays are left untouched.
                headerParam = param.Split(';');
                paramData = waarden.Split(';');
                this.TypeCatelogHeaderParam = headerParam;
                this.TypeCatelogParamData = paramData;
            }
            return gelukt;
        }
        /// <summary>
        /// Produces a second spelling for a type name. A name containing "UNP" has every occurrence
        /// replaced by "UPN" and nothing else changed. Any other name loses the leading zeros of
        /// each digit run. Trace "HEA 0100": the first '0' is dropped because no digit of that run
        /// was kept yet, '1' starts the run, and the later zeros stay, giving "HEA 100". An
        /// all-zero run disappears, so "L 00" becomes "L ". A name needing no change comes back
        /// equal, which callers test before retrying.
        /// </summary>
        public string GeefAlternatieveTypeNaam(string zoekNaam)
        {
            string typeCatalE1 = string.Empty;
            if (zoekNaam.Contains("UNP"))
            {
                typeCatalE1 = zoekNaam.Replace("UNP", "UPN");
                return typeCatalE1;
            }

            bool hasWrote = false;
            bool naamOke = false;
            foreach (var ch in zoekNaam)
            {
                // hasWrote records whether a digit of the current run has been kept, and any
                // non-digit resets it.
                if ("0123456789".Contains(ch))
                {
                    if (!hasWrote && ch != '0') // voordat getal gezet is, het niet beschouwd moet worden als het eerste cijfer 0 is, dit wordt nooit correct gevonden.
                    {
                        naamOke = true;
                    }
                    else
                    {
                        naamOke = hasWrote;
                    }
                    if (naamOke)
                    {
                        hasWrote = true;
                    }
                }
                else
                {
                    naamOke = true;
                    hasWrote = false;
                }
                if (naamOke)
                {
                    typeCatalE1 += ch.ToString();
                }
            }
            return typeCatalE1;
        }
        /// <summary>
        /// Both GeefHeaderEnParamData overloads set these on success, so they hold the most recent
        /// header and row found.
        /// </summary>
        public string[] TypeCatelogHeaderParam { get => m_TypeCatelogHeaderParam; set => m_TypeCatelogHeaderParam = value; }
        public string[] TypeCatelogParamData { get => m_TypeCatelogParamData; set => m_TypeCatelogParamData = value; }

        /// <summary>
        /// In deze functie worden de meegegeven waarden doorkruist en wordt in de opgeslagen TypeParameters van de aangewezen rfa gekeken
        /// Als een gekozen type voorkomt in het rfa type catalog bestand wordt headerParam en paramData opgehaald en de zoekparam aangepast
        /// Hierdoor wordt gelijk bij het laden in Revit exact gezocht naar het gekozen type.
        /// Als headerParam en paramData allebei null worden geretouneerd wordt in het hierna volgende proces (wanneer ook geen resultaat wordt verkregen uit dit proces)
        /// gekozen voor de default handeling.
        /// 
        /// De aangeboden waarde wordt gebruikt om alleen te worden gezocht wanneer aanwezig.
        /// Daarbij moet worden beseft dat er ook andere types kunnen zijn die (mede) een bepaalde karakterreeks bevatten.
        /// De aangeboden waarde wordt altijd vergeleken met een overeenkomend aantal karakters van de opgeslagen type catalogus aangeboden waarden recentelijk, hierdoor is het nu onmogelijk om 
        /// bijvoorbeeld het tweede UPE profiel te kiezen terwijl het eerste de zoekterm is (dit werd vroeger wel gedaan)
        /// </summary>
        public bool GeefHeaderEnParamData(ref string zoekNaam, out string[] headerParam, out string[] paramData, bool alleenzoeknaam = false)
        {
            bool gelukt = false;
            headerParam = null;
            paramData = null;
            if (!string.IsNullOrEmpty(zoekNaam))
            {
                // With the prefix "takepartof:", zoekNaam is first replaced by the longest catalog
                // type name it contains. The exact lookup then uses that name, and the caller sees
                // the replacement through ref.
                bool kiesChildTypeinplaats = zoekNaam.StartsWith("takepartof:");
                try
                {
                    // zoek de waarden uit
                    string langsteTekst = string.Empty;
                    string[] waardes = RevitTypeCatalogContent.Split('\n');
                    char sep = ',';
                    // The separator is chosen from the header and first data row, with ',' as the
                    // default. ';' is used when the comma split of the row gives one field and the
                    // semicolon split more. When both give several fields, ';' wins only if it
                    // gives more fields for the row and the same count as the header. Example:
                    // header "a;b;c" with row "X;1,5;2" gives 2 comma fields against 3 semicolon
                    // fields, so ';' is used. A header-only catalog keeps ','.
                    if (waardes.Length > 1)
                    {
                        char altSep1 = ',';
                        char altSep2 = ';';
                        string[] mogelijkeKopteksten = waardes[0].Split(altSep1);
                        string[] testtekst = waardes[1].Split(altSep1);
                        string[] mogelijkeKopteksten2 = waardes[0].Split(altSep2);
                        string[] testtekst2 = waardes[1].Split(altSep2);
                        bool charOkArr = mogelijkeKopteksten != null && testtekst != null && testtekst.Count() > 1;
                        bool charOkArr2 = mogelijkeKopteksten2 != null && testtekst2 != null && testtekst2.Count() > 1;
                        if (!charOkArr && charOkArr2)
                        {
                            sep = altSep2;
                        }
                        else if (charOkArr2 && charOkArr) // hier zijn beide geldig dus moeten we kiezen.
                        {
                            if (testtekst.Count() < testtekst2.Count()) // hier moeten we in principe wel de tweede hebben i.i.g.
                            {
                                if (mogelijkeKopteksten2 != null && testtekst2 != null && testtekst2.Count() == mogelijkeKopteksten2.Count())
                                {
                                    sep = altSep2;
                                }
                            }
                        }
                    }

                    int regelteller = 1;
                    if (kiesChildTypeinplaats)
                    {
                        List<string> lstAllerietypes = new List<string>();

                        while (regelteller < waardes.Length)
                        {
                            string regelwaarde = waardes[regelteller++];
                            int posOpm = regelwaarde.IndexOf(sep);
                            string valeldig = regelwaarde;
                            if (posOpm >= 0)
                            {
                                valeldig = regelwaarde.Substring(0, posOpm);
                            }
                            lstAllerietypes.Add(valeldig);
                        }
                        lstAllerietypes = lstAllerietypes.OrderBy(naam => naam).ToList();
                        // The names are sorted, and each one contained in zoekNaam, ignoring case,
                        // is a candidate. Only a strictly longer name replaces the current pick,
                        // so among equal lengths the first in sorted order wins. Example: rows "K
                        // 20" and "K 200" both occur in "takepartof:K 200 A", and "K 200" is
                        // chosen. A blank line gives an empty name, which every zoekNaam contains.
                        foreach (var item in lstAllerietypes)
                        {
                            if (zoekNaam.ToLower().Contains(item.ToLower()))
                            {
                                if (!gelukt)
                                {
                                    gelukt = true;
                                    langsteTekst = item;
                                }
                                else
                                {
                                    if (item.Length > langsteTekst.Length)
                                    {
                                        langsteTekst = item;
                                    }
                                }
                            }
                        }
                        if (gelukt && kiesChildTypeinplaats)
                        {
                            zoekNaam = langsteTekst;
                        }
                    }

                    // With alleenzoeknaam only the prefix resolution runs, so without the prefix
                    // the result is false right away.
                    if (alleenzoeknaam)
                    {
                        return gelukt;
                    }
                    regelteller = 1;
                    while (regelteller < waardes.Length)
                    {
                        string regelwaarde = waardes[regelteller++];
                        int posOpm = regelwaarde.IndexOf(sep);
                        string valeldig = regelwaarde;
                        if (posOpm >= 0)
                        {
                            valeldig = regelwaarde.Substring(0, posOpm);
                        }
                        // Each row's name is compared ignoring case, first as written and then
                        // after VerwijderVerbodenKarakters with '_'. gelukt is overwritten per
                        // row, so it ends true only when a row matched and the loop stopped there;
                        // the first matching row wins.
                        gelukt = valeldig.Equals(zoekNaam, StringComparison.InvariantCultureIgnoreCase);
                        if (!gelukt)
                        {
                            gelukt = ZenneZo.Utils.VerwijderVerbodenKarakters(valeldig, '_').Equals(zoekNaam, StringComparison.InvariantCultureIgnoreCase);
                        }
                        if (gelukt)
                        {
                            headerParam = waardes[0].Split(sep);
                            paramData = regelwaarde.Split(sep);
                            this.TypeCatelogHeaderParam = headerParam;
                            this.TypeCatelogParamData = paramData;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _ = ex.Message;
                }
            }
            return gelukt;
        }

        /// <summary>
        /// Zet de aangeboden waarde in blok-haken met if (1=1, DesiredValue, "") dit om te zorgen dat er niets geretourneerd wordt, en de formule niet faalt.
        /// </summary>
        /// <param name="waarde">De te retourneren waarde</param>
        public static string GeefGeblokkerdeParameterWaarde(string waarde, string andersWaarde = "\"\"")
        {
            // Example: waarde "b * 2" with the default alternative gives if (1 = 1, b * 2, "").
            return string.Concat("if (1 = 1, ", waarde, ", ", andersWaarde, ")");
        }

        /// <summary>
        /// Replaces parameter names in a formula text with their mapped names, one bracketed name
        /// at a time; input without brackets is treated as one whole name. Each name is first
        /// looked up as OrgParameterNaam in BCBEigenschappen. When that fails, or when
        /// forceerNLRSControle is set and the found name lacks the NLRS_ prefix,
        /// ParameterMappingProvider is asked by the Naam and then the NaamEx of a temporary
        /// EigenschapDh. An unmapped name stays as written. Only the first name is handled unless
        /// isdefinitieformula is true.
        /// </summary>
        private static string geefAangepasteParmeterNaam(string parminvoer, bool isdefinitieformula, bool forceerNLRSControle)
        {
            string volledigOrigineelInvoerString = parminvoer;
            string parmuitvoer = string.Empty;
            string correctieparm = NaamInBlokhaken(parminvoer);
            bool haakjesaanwezig = !string.IsNullOrEmpty(correctieparm);
            string correctieparm2 = correctieparm;
            if (string.IsNullOrEmpty(correctieparm2))
            {
                correctieparm2 = parminvoer;
            }
            while (!string.IsNullOrEmpty(correctieparm2))
            {
                int indoer = 0;
                if (haakjesaanwezig)
                {
                    // The handled name is cut from parminvoer, a working copy, so that the next
                    // NaamInBlokhaken call finds the following bracketed name, while the output is
                    // built from the original input. Trace "[A] + [B]" with A mapped to X: the
                    // copy becomes " + [B]" and the output "[X] + [B]". B is handled next, and
                    // then the copy " + " has no brackets, which ends the loop.
                    indoer = parminvoer.IndexOf(string.Concat("[", correctieparm2, "]"));
                    if (indoer >= 0)
                    {
                        parminvoer = parminvoer.Remove(indoer, correctieparm2.Length + 2);
                    }
                }
                string parm = correctieparm2;
                string nieuweNaam = parm;
                EigenschapDh eig = null;
                if (BCBEigenschappen.Eigenschappen != null)
                {
                    eig = BCBEigenschappen.Eigenschappen.Find(x => x.OrgParameterNaam == parm);
                    if (eig != null)
                    {
                        nieuweNaam = eig.ParameterNaam;
                    }
                }
                if (eig == null || (forceerNLRSControle && !string.IsNullOrEmpty(nieuweNaam) && !nieuweNaam.StartsWith("NLRS_")))
                {
                    eig = new EigenschapDh(parm, "Onbekend", "", "", false, ParameterSoort.Instantie, true, "", false);
                    string instparam = eig.ParameterNaam;
                    ParameterMappingProvider pmp = new ParameterMappingProvider();
                    instparam = pmp.GeefParameterNaam(eig.Naam);
                    if (string.IsNullOrEmpty(instparam))
                    {
                        instparam = pmp.GeefParameterNaam(eig.NaamEx);
                    }
                    if (!string.IsNullOrEmpty(instparam))
                    {
                        nieuweNaam = instparam;
                    }
                }
                if (string.IsNullOrEmpty(parmuitvoer))
                {
                    parmuitvoer = volledigOrigineelInvoerString;
                }
                string parmnieuw = parmuitvoer;
                if (haakjesaanwezig)
                {
                    indoer = parmnieuw.IndexOf(string.Concat("[", correctieparm2, "]"));
                }
                else
                {
                    // Without brackets, the first plain occurrence of the name is replaced and no
                    // extra characters are removed around it.
                    indoer = parmnieuw.IndexOf(correctieparm2);
                }
                if (indoer >= 0)
                {
                    int extraLenghte = 2;
                    if (!haakjesaanwezig)
                    {
                        extraLenghte = 0;
                    }
                    parmnieuw = parmnieuw.Remove(indoer, correctieparm2.Length + extraLenghte);
                    if (haakjesaanwezig)
                    {
                        parmnieuw = parmnieuw.Insert(indoer, string.Concat("[", nieuweNaam, "]"));
                    }
                    else
                    {
                        parmnieuw = parmnieuw.Insert(indoer, nieuweNaam);
                    }
                }
                parmuitvoer = parmnieuw;
                if (!isdefinitieformula)
                {
                    break;
                }
                correctieparm2 = NaamInBlokhaken(parminvoer);
            }
            return parmuitvoer.Trim();
        }

        /// <summary>
        /// Returns the text between the first '[' and the first ']'. It returns an empty string
        /// when either bracket is missing, when ']' is not at least two characters after '[', or
        /// for the input "[]". Example: "a[bc]d" gives "bc", while "[]x" gives an empty string.
        /// </summary>
        private static string NaamInBlokhaken(string invoer)
        {
            string correctieparm = string.Empty;
            if (invoer.Contains("[") && invoer.Contains("]"))
            {
                if (invoer.Length == 2)
                {
                    return string.Empty;
                }
                int indoer = invoer.IndexOf("[");
                int indoer2 = invoer.IndexOf("]");
                if (indoer2 > indoer + 1)
                {
                    correctieparm = invoer.Remove(indoer2);
                    correctieparm = correctieparm.Remove(0, indoer + 1);
                }
                else
                {
                    correctieparm = string.Empty;
                }
            }
            return correctieparm;
        }
        /// <summary>
        /// The property is static, so the list it exposes is shared by all instances of converteer.
        /// </summary>
        public static List<FamilyDimensionParameter> FamilyDimensionParameters { get { return m_familydimensionparameters; } }
    }
}
