/*
 * Loads a family type from an .rfa file into the project document, or into a parent family
 * document when one is set, and can also load variant types of it from the same file. The variants
 * are a mirrored type, a left-turning type, or up to three mitre-end types, and each gets its flag
 * or angle parameters set. The variant symbols are kept in fields for the read-only properties
 * below, and the Gebruik_ flags must be set before LaadFamilyInstance runs. The transaction and
 * stat fields are shared by LaadFamilyInstance, HernoemFamilyType and BeveiligdeCommit. The other
 * methods copy parameter values between types, find or rename a family type, report messages as a
 * Revit task dialog or, in headless mode, as trace output, and build a layered roof type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitDBBImport
{
    public partial class converteer
    {
        #region laadFamily
        /// <summary>
        /// Returns the loaded symbol, or null when no file or type name can be found or the
        /// document is unusable. In headless mode it skips all work and returns null. Missing
        /// arguments fall back to FileName for the file, and to FamilyTypeNaam and then FamilyNaam
        /// for the type. Only one variant branch runs, checked in the order mirrored, left/right,
        /// mitre.
        /// </summary>
        public FamilySymbol LaadFamilyInstance(bool ToonMeldingBijFalen, string filename = "", string typename = "")
        {
            FamilySymbol familySymbol = null;
            // basefamilyname keeps the caller's trimmed type name. Variant names for the mirrored
            // and left-turning types are built from it even if typename is later replaced by
            // FamilyTypeName.
            typename = typename.Trim();
            string basefamilyname = typename;
            if (!IsHeadlessVerzoek)
            {
                if (string.IsNullOrEmpty(filename)) { filename = FileName; }
                if (string.IsNullOrEmpty(filename)) { return null; }
                // Example: with typename "" and FamilyTypeNaam "K1", typename becomes "K1". If
                // FamilyTypeNaamBasis is "K", the mirrored variant is looked up as "K" +
                // CodeGespiegeld rather than "K1" + CodeGespiegeld.
                if (string.IsNullOrEmpty(typename))
                {
                    typename = FamilyTypeNaam;
                    if (!string.IsNullOrEmpty(FamilyTypeNaamBasis))
                        basefamilyname = FamilyTypeNaamBasis;
                }
                if (string.IsNullOrEmpty(typename)) { typename = FamilyNaam; }
                if (string.IsNullOrEmpty(typename)) { return null; }
                if (string.IsNullOrEmpty(basefamilyname)) { basefamilyname = typename; }

                Document doc = ProjectDocument;
                // A set ParentFamilyDocument takes priority, so the family is loaded into that
                // document instead of the project.
                if (ParentFamilyDocument != null) doc = ParentFamilyDocument;
                if (doc == null || !doc.IsValidObject) { return null; }

                // A transaction is only started when the document is not already modifiable. If an
                // outer transaction is open, the load joins it, stat is left unchanged, and the
                // commit below is skipped because this transaction never started.
                using (transaction = new Transaction(doc))
                {
                    if (!doc.IsModifiable)
                    {
                        stat = transaction.Start("BCB: Laad Family");
                    }
                    // Every early exit jumps to Klaar, which sits inside this using block. The
                    // timing scope therefore closes normally, and the commit after it still runs
                    // on failure paths.
                    using (new ZenneZo.PerfTimer("ParentDocument.LoadFamily"))
                    {
                        // FamilyTypeName overrides only the type loaded from the file.
                        // basefamilyname keeps its earlier value.
                        if (!string.IsNullOrEmpty(FamilyTypeName)) { typename = FamilyTypeName; }

                        // On a missing file, familySymbol stays null, a message is shown only when
                        // requested, and any transaction started above is still committed.
                        if (!File.Exists(filename))
                        {
                            if (ToonMeldingBijFalen) TaakDialoogTonen("Fout", "Laad Family is niet gelukt. Bestand " + filename + " niet aanwezig.");
                            goto Klaar;
                        }

                        // On failure, the method returns familySymbol as the call left it. No
                        // variant branch runs.
                        if (!doc.LoadFamilySymbol(filename, typename, converteerLoadOptions(), out familySymbol))
                        {
                            if (ToonMeldingBijFalen) TaakDialoogTonen("Fout", "Laad Family is niet gelukt.");
                            goto Klaar;
                        }

                        #region gespiegeld
                        // The mirrored variant is loaded only when the base type has a writable
                        // BCB_Gespiegeld parameter. Its own copy of that parameter is then set to
                        // 1. The jump to Klaar happens whenever the flag is on, even if the
                        // variant could not be loaded, so the left/right and mitre branches never
                        // run together with it.
                        if (familySymbol != null && familySymbol.IsValidObject)
                            if (Gebruik_BCB_Gepiegeld)
                            {// speciaal gespiegeld type
                                Parameter param = ZenneZo.Utils.BCBLookupParameter(familySymbol, ZenneZo.Utils.BCB_Gespiegeld);
                                if (param != null && !param.IsReadOnly)
                                {
                                    // The variant type name is basefamilyname followed by
                                    // CodeGespiegeld, and the result goes straight into the field
                                    // exposed by Symbol_BCB_Gespiegeld.
                                    if (doc.LoadFamilySymbol(filename, basefamilyname + CodeGespiegeld, converteerLoadOptions(), out m_Symbol_BCB_Gespiegeld)
                                        && m_Symbol_BCB_Gespiegeld != null && m_Symbol_BCB_Gespiegeld.IsValidObject)
                                    {
                                        param = ZenneZo.Utils.BCBLookupParameter(m_Symbol_BCB_Gespiegeld, ZenneZo.Utils.BCB_Gespiegeld);
                                        if (param != null && !param.IsReadOnly)
                                        {
                                            param.Set(1);
                                            int err = param.AsInteger();// evaluate
                                        }
                                    }
                                }
                                goto Klaar;
                            }
                        #endregion gespiegeld

                        #region links/rechts
                        // The left-turning variant needs a writable left parameter and an existing
                        // right parameter on the base type. On the loaded variant, the left flag
                        // becomes 1 and the right flag is forced to 0 when it is writable and not
                        // already 0.
                        if (familySymbol != null && familySymbol.IsValidObject)
                            if (Gebruik_BCB_LinksRechtsDraaiend)
                            {// speciaal inverse richting draaiend type
                                Parameter paramLinks = ZenneZo.Utils.BCBLookupParameter(familySymbol, ZenneZo.Utils.BCB_Linksdraaiend);
                                Parameter paramRechts = ZenneZo.Utils.BCBLookupParameter(familySymbol, ZenneZo.Utils.BCB_Rechtsdraaiend);
                                if (paramLinks != null && !paramLinks.IsReadOnly && paramRechts != null)
                                {
                                    if (doc.LoadFamilySymbol(filename, basefamilyname + CodeLinksDraaiend, converteerLoadOptions(), out m_Symbol_BCB_Linksdraaiend)
                                        && m_Symbol_BCB_Linksdraaiend != null && m_Symbol_BCB_Linksdraaiend.IsValidObject)
                                    {
                                        paramLinks = ZenneZo.Utils.BCBLookupParameter(m_Symbol_BCB_Linksdraaiend, ZenneZo.Utils.BCB_Linksdraaiend);
                                        paramRechts = ZenneZo.Utils.BCBLookupParameter(m_Symbol_BCB_Linksdraaiend, ZenneZo.Utils.BCB_Rechtsdraaiend);
                                        if (paramLinks != null && !paramLinks.IsReadOnly && paramRechts != null)
                                        {
                                            paramLinks.Set(1);
                                            int err = paramLinks.AsInteger();// Evaluate
                                            // The right flag is only written when it differs from
                                            // 0, which avoids a needless Set on a parameter
                                            // already in the wanted state.
                                            if (!paramRechts.IsReadOnly)
                                            {
                                                if (paramRechts.AsInteger() != 0)
                                                    paramRechts.Set(0);
                                            }
                                        }
                                        // Symbol_BCB_Linksdraaiend returns the field just filled
                                        // above. Every parameter name in CurrentRfaParametersData
                                        // is copied as a double from the base type to the variant,
                                        // so both types share the same dimensions. Materials are
                                        // then applied to the variant.
                                        if (familySymbol != null && Symbol_BCB_Linksdraaiend != null && CurrentRfaParametersData != null && CurrentRfaParametersData.Parameters.Count > 0)
                                        {
                                            FamilySymbol type1 = familySymbol;
                                            FamilySymbol type2 = Symbol_BCB_Linksdraaiend;
                                            if (type1 != null && type1.IsValidObject && type2 != null && type2.IsValidObject)
                                            {
                                                foreach (string pname in CurrentRfaParametersData.Parameters.Keys)
                                                    CopyFamParameterDoubleValue(type1, type2, pname);

                                                zetMateriaalInFamily(Symbol_BCB_Linksdraaiend, this, doc);
                                                // The flag is cleared after the variant's materials
                                                // are set.
                                                MateriaalIsGezet = false;
                                            }
                                        }
                                    }
                                }
                                goto Klaar;
                            }
                        #endregion links/rechts

                        #region verstek
                        // Mitre variants use the angle -45, converted by DToR before it is written
                        // to the angle parameters. This branch has no jump of its own because it
                        // is the last one.
                        if (familySymbol != null && familySymbol.IsValidObject)
                            if (Gebruik_BCB_VerstekUiteinden)
                            {// speciaal type met verstek uiteinden
                                double verstekhoek = -45;
                                verstekhoek = ZenneZo.Utils.DToR(verstekhoek);

                                Parameter paramHoek1 = ZenneZo.Utils.BCBLookupParameter(familySymbol, "Hoek1");
                                if (paramHoek1 != null && !paramHoek1.IsReadOnly)
                                {
                                    // The list is only replaced when the base type has a writable
                                    // Hoek1 parameter. Index 0 is always the base symbol, and each
                                    // variant that loads is appended in the order _Hoek1, _Hoek2,
                                    // _Hoek12. If one variant fails to load, the later ones move
                                    // down an index.
                                    m_Symbol_BCB_Verstek = new List<FamilySymbol>() { familySymbol };
                                    // Unlike the other variants, mitre names are built from the
                                    // final typename. Example: with FamilyTypeName "K1b", the
                                    // variants looked up are "K1b_Hoek1", "K1b_Hoek2" and
                                    // "K1b_Hoek12".
                                    if (typename != basefamilyname) { basefamilyname = typename;/* gebruik op enigheid type, van basis script voordat typename aangepast werd als er FamilyTypeName was */}

                                    #region hoek1
                                    FamilySymbol symbol = null;
                                    if (doc.LoadFamilySymbol(filename, basefamilyname + "_Hoek1", converteerLoadOptions(), out symbol)
                                        && symbol != null && symbol.IsValidObject)
                                    {
                                        // An angle that cannot be set does not stop the variant
                                        // from being added to the list.
                                        paramHoek1 = ZenneZo.Utils.BCBLookupParameter(symbol, "Hoek1");
                                        if (paramHoek1 != null && !paramHoek1.IsReadOnly)
                                        {
                                            paramHoek1.Set(verstekhoek);
                                        }

                                        m_Symbol_BCB_Verstek.Add(symbol);
                                    }
                                    #endregion hoek1

                                    #region hoek2
                                    // The same variable is reused. For this variant the parameter
                                    // looked up is Hoek2, despite the variable's name.
                                    if (doc.LoadFamilySymbol(filename, basefamilyname + "_Hoek2", converteerLoadOptions(), out symbol)
                                        && symbol != null && symbol.IsValidObject)
                                    {
                                        paramHoek1 = ZenneZo.Utils.BCBLookupParameter(symbol, "Hoek2");
                                        if (paramHoek1 != null && !paramHoek1.IsReadOnly)
                                        {
                                            paramHoek1.Set(verstekhoek);
                                        }

                                        m_Symbol_BCB_Verstek.Add(symbol);
                                    }
                                    #endregion hoek2

                                    #region hoek1 hoek2
                                    // The combined variant gets both Hoek1 and Hoek2 set to the
                                    // same angle.
                                    if (doc.LoadFamilySymbol(filename, basefamilyname + "_Hoek12", converteerLoadOptions(), out symbol)
                                        && symbol != null && symbol.IsValidObject)
                                    {
                                        paramHoek1 = ZenneZo.Utils.BCBLookupParameter(symbol, "Hoek1");
                                        if (paramHoek1 != null && !paramHoek1.IsReadOnly)
                                        {
                                            paramHoek1.Set(verstekhoek);
                                        }

                                        paramHoek1 = ZenneZo.Utils.BCBLookupParameter(symbol, "Hoek2");
                                        if (paramHoek1 != null && !paramHoek1.IsReadOnly)
                                        {
                                            paramHoek1.Set(verstekhoek);
                                        }
                                        m_Symbol_BCB_Verstek.Add(symbol);
                                    }
                                    #endregion hoek1 hoek2

                                }
                            }
                        #endregion verstek
                    // Shared exit point for the file check, the load failure and the variant
                    // branches.
                    Klaar:;
                    } // einde speedtest

                    // The commit happens only when this method started the transaction and stat
                    // still reports Started. The commit's outcome is stored in stat for later
                    // callers.
                    if (transaction.HasStarted())
                    {
                        if (stat == TransactionStatus.Started)
                            stat = transaction.Commit();
                    }
                } // einde transactie

            }

            // In headless mode the symbol was never assigned, so this is null.
            return familySymbol;
        }

        /// <summary>
        /// Copies a double value from one parameter to another, writing only when the values
        /// differ. Returns true when the target holds the source value afterwards, including when
        /// no write was needed. Example: source 0.5 and target 0.5 gives no Set and returns true.
        /// It returns false for invalid or missing symbols or parameters, a read-only target, or an
        /// exception from Set.
        /// </summary>
        public static bool CopyFamParameterDoubleValue(FamilySymbol bron, FamilySymbol doel, Parameter parmBron, Parameter parmDoel)
        {
            bool klaar = false;

            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject
                && parmBron != null
                && parmDoel != null && !parmDoel.IsReadOnly)
            {
                // Both reads happen outside the try, so an exception here is not caught.
                double waardeBron = parmBron.AsDouble();
                double waardeDoel = parmDoel.AsDouble();

                try
                {
                    if (waardeDoel != waardeBron)
                    {
                        parmDoel.Set(waardeBron);
                    }
                    klaar = true;
                }
                catch (Exception ex) { String tst = ex.Message; }
            }

            return klaar;
        }

        /// <summary>
        /// Looks up the parameter by the same name on both types and delegates to the overload
        /// above. An empty name returns false without a lookup.
        /// </summary>
        public static bool CopyFamParameterDoubleValue(FamilySymbol bron, FamilySymbol doel, String name)
        {
            bool klaar = false;

            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject
                && !string.IsNullOrEmpty(name))
            {
                Parameter parmBron = ZenneZo.Utils.BCBLookupParameter(bron, name);
                Parameter parmDoel = ZenneZo.Utils.BCBLookupParameter(doel, name);
                klaar = CopyFamParameterDoubleValue(bron, doel, parmBron, parmDoel);
            }

            return klaar;
        }

        /// <summary>
        /// String counterpart of the double copy. The comparison is ordinary string equality, so a
        /// null value and an empty string count as different and cause a write.
        /// </summary>
        public static bool CopyFamParameterStringValue(FamilySymbol bron, FamilySymbol doel, Parameter parmBron, Parameter parmDoel)
        {
            bool klaar = false;

            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject
                && parmBron != null
                && parmDoel != null && !parmDoel.IsReadOnly)
            {
                string waardeBron = parmBron.AsString();
                string waardeDoel = parmDoel.AsString();

                try
                {
                    if (waardeDoel != waardeBron)
                    {
                        parmDoel.Set(waardeBron);
                    }
                    klaar = true;
                }
                catch (Exception ex) { String tst = ex.Message; }
            }

            return klaar;
        }

        /// <summary>
        /// Copies the named string parameter. For the two IFC export names, it also copies the
        /// matching built-in IFC export entity or predefined type parameter. The returned value
        /// reflects only the second copy. For any other name, the same pair is simply copied again,
        /// and that repeat gives the result.
        /// </summary>
        public static bool CopyFamParameterStringValue(FamilySymbol bron, FamilySymbol doel, String name)
        {
            bool klaar = false;

            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject
                && !string.IsNullOrEmpty(name))
            {
                Parameter parmBron = ZenneZo.Utils.BCBLookupParameter(bron, name);
                Parameter parmDoel = ZenneZo.Utils.BCBLookupParameter(doel, name);
                klaar = CopyFamParameterStringValue(bron, doel, parmBron, parmDoel);

                if (name == AlroVik.IFCParameters.ParmIfcExportAs())
                {
                    parmBron = bron.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.COMMON_IFC_EXPORT_ENTITY);
                    parmDoel = doel.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.COMMON_IFC_EXPORT_ENTITY);
                }
                else if (name == AlroVik.IFCParameters.ParmIfcExportType())
                {
                    parmBron = bron.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.COMMON_IFC_PREDEF_TYPE);
                    parmDoel = doel.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.COMMON_IFC_PREDEF_TYPE);
                }

                klaar = CopyFamParameterStringValue(bron, doel, parmBron, parmDoel);
            }

            return klaar;
        }

        /// <summary>
        /// Filled only by the mirrored branch of LaadFamilyInstance and not cleared at its start,
        /// so after a call that takes another branch it still holds an earlier symbol.
        /// </summary>
        public FamilySymbol Symbol_BCB_Gespiegeld
        {
            get { return m_Symbol_BCB_Gespiegeld; }
        }

        /// <summary>
        /// Filled only by the left/right branch of LaadFamilyInstance, with the same carry-over as
        /// the mirrored symbol.
        /// </summary>
        public FamilySymbol Symbol_BCB_Linksdraaiend
        {
            get { return m_Symbol_BCB_Linksdraaiend; }
        }

        /// <summary>
        /// Base symbol followed by the mitre variants, or null until a mitre load has run.
        /// </summary>
        public List<FamilySymbol> Symbol_BCB_Verstek
        {
            get { return m_Symbol_BCB_Verstek; }
        }

        /// <summary>
        /// Checked first in LaadFamilyInstance. When set, it suppresses the left/right and mitre
        /// branches.
        /// </summary>
        public bool Gebruik_BCB_Gepiegeld
        {
            get { return m_Gebruik_BCB_Gepiegeld; }
            set { m_Gebruik_BCB_Gepiegeld = value; }
        }

        /// <summary>
        /// Checked second. When set, and the mirrored flag is not, it suppresses the mitre branch.
        /// </summary>
        public bool Gebruik_BCB_LinksRechtsDraaiend
        {
            get { return m_Gebruik_BCB_LinksRechtsDraaiend; }
            set { m_Gebruik_BCB_LinksRechtsDraaiend = value; }
        }

        /// <summary>
        /// Checked last, so it only takes effect when the two flags above are off.
        /// </summary>
        public bool Gebruik_BCB_VerstekUiteinden
        {
            get { return m_Gebruik_BCB_VerstekUiteinden; }
            set { m_Gebruik_BCB_VerstekUiteinden = value; }
        }

        public bool Gebruik_AlleenBasisMateriaal
        {
            get { return m_Gebruik_AlleenBasisMateriaal; }
            set { m_Gebruik_AlleenBasisMateriaal = value; }
        }

        public string[] VariantTypeSyncParmNamen
        {
            get { return m_VariantTypeSyncParmNamen; }
            set { m_VariantTypeSyncParmNamen = value; }
        }
        #endregion laadFamily

        #region Laad actief type familysymbol uit revit project    
        /// <summary>
        /// Looks up a type by name, first among the types of the given family and then across all
        /// family symbols in the document. It defaults to ProjectDocument, FamilyTypeNaam and
        /// FamilyNaam when arguments are missing. Returns null when nothing matches.
        /// </summary>
        private FamilySymbol GetFamilyType(Document doc, Family fam, string TypeNaam = "", string FamNaam = "")
        {
            FamilySymbol famT = null;
            if (doc == null) { doc = ProjectDocument; }
            if (doc == null || !doc.IsValidObject) { return famT; }
            if (string.IsNullOrEmpty(TypeNaam)) TypeNaam = FamilyTypeNaam;
            if (string.IsNullOrEmpty(FamNaam)) FamNaam = FamilyNaam;

            if (fam != null)
                foreach (ElementId id in fam.GetFamilySymbolIds())
                {
                    famT = doc.GetElement(id) as FamilySymbol;
                    if (famT != null && famT.Name == TypeNaam)
                    { break; }
                }
            // If the loop ends without a break, famT holds the last symbol it examined. This check
            // resets it so a wrong type is never returned.
            if (famT != null && famT.Name != TypeNaam) { famT = null; }

            if (famT == null || !famT.IsValidObject)
            {
                // tijdelijk metalen zaag kozijn, dwg wordt niet gevonden, voor test nog even alles overlopen
                FilteredElementCollector col2 = new FilteredElementCollector(doc);
                col2.WhereElementIsNotElementType();
                var list2 = col2.ToElements();

                var families = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().ToList();
                foreach (FamilySymbol fSym in families)
                {
                    // There is no break, so when several symbols match both names, the last one in
                    // collector order is returned. Both names must match exactly, including case.
                    if (fSym.Name == TypeNaam && fSym.Family.Name == FamNaam)
                        famT = fSym;
                }
            }

            return famT;
        }
        #endregion Laad actief type familysymbol uit revit project   

        /// <summary>
        /// Works only on a family document and returns an empty string otherwise. The rename runs
        /// inside its own transaction when startTransaction is true. If famS's name differs from
        /// the target, or a FamilyTypeName override exists, the family is saved and reloaded, and
        /// famS is replaced through ref. Example: famS "A" and Naam "B" returns the reloaded
        /// symbol's name, while famS "B" and Naam "B" with no override returns "".
        /// </summary>
        public string HernoemFamilyType(Document famDoc, ref FamilySymbol famS, string Naam, bool startTransaction = true)
        {
            string klaar = string.Empty;

            if (famDoc == null || !famDoc.IsFamilyDocument) { return klaar; }

            Transaction t = null;
            if (startTransaction) t = new Transaction(famDoc);
            bool result = false;
            if (t != null && !t.HasStarted())
            {
                try
                {
                    // stat is the same field used by LaadFamilyInstance and BeveiligdeCommit, so
                    // this call overwrites its status.
                    stat = t.Start("BCB: Hernoem familytype");
                }
                catch (Exception ex) { String tst = ex.Message; startTransaction = false; }
            }

            // As in LaadFamilyInstance, a set FamilyTypeName overrides the requested name.
            if (!string.IsNullOrEmpty(FamilyTypeName)) { Naam = FamilyTypeName; }

            ZetFamilyType(famDoc, result, Naam);

            if (t != null && t.HasStarted())
            {
                // The commit comes before the save and reload below, so the renamed type is part
                // of what gets saved.
                stat = t.Commit();
            }

            FamilySymbol nieuwSymbol = null;
            if (famS != null)
            {
                if (famS.Name != Naam || !string.IsNullOrEmpty(FamilyTypeName))
                {
                    nieuwSymbol = SaveFamilyEnLaadFamilyInstance(famDoc, true);
                    if (nieuwSymbol != null)
                        famS = nieuwSymbol;
                }
            }

            if (nieuwSymbol != null)
                klaar = nieuwSymbol.Name;

            return klaar;
        }

        #region Berichten aan gebruiker
        /// <summary>
        /// In headless mode no dialog is shown. The title and message go to Trace with a
        /// "dd-MMM-yyyy HH:mm:ss" timestamp instead. Otherwise a task dialog with only a Close
        /// button is shown.
        /// </summary>
        public void TaakDialoogTonen(string Titel, string Bericht, string MainInstruction = "")
        {
            if (IsHeadlessVerzoek)
            {
                System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + Titel + " " + Bericht);
            }
            else
            {
                TaskDialog dialog = new TaskDialog(Titel);
                dialog.MainInstruction = MainInstruction;
                dialog.MainContent = Bericht;
                dialog.CommonButtons = TaskDialogCommonButtons.Close;
                dialog.Show();
            }
        }
        /// <summary>
        /// In headless mode it logs and returns TaskDialogResult.None, so callers that check for a
        /// particular button see that none was chosen. The icon is only set when one other than
        /// None is passed.
        /// </summary>
        public TaskDialogResult TaakDialoogTonen(string Titel, string Instruction, string Bericht, TaskDialogCommonButtons CommonButtons, TaskDialogIcon icon = TaskDialogIcon.TaskDialogIconNone)
        {
            if (IsHeadlessVerzoek)
            {
                System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + Titel + " " + Instruction + " " + Bericht);
                return TaskDialogResult.None;
            }

            TaskDialog dialog = new TaskDialog(Titel);
            if (icon != TaskDialogIcon.TaskDialogIconNone) dialog.MainIcon = icon;
            dialog.MainInstruction = Instruction;
            dialog.MainContent = Bericht;
            dialog.CommonButtons = CommonButtons;

            return dialog.Show();
        }

        /// <summary>
        /// Returns true and shows an information dialog when ProjectDocument is a family document.
        /// Callers such as MaakDak use it to stop before changing anything.
        /// </summary>
        private bool isFamilyDocument()
        {
            if (ProjectDocument.IsFamilyDocument)
            {
                TaakDialoogTonen("Info", "Family", "Niet toegestaan binnen een family.", TaskDialogCommonButtons.Close, TaskDialogIcon.TaskDialogIconInformation);
                return true;
            }
            return false;
        }
        #endregion Berichten aan gebruiker


        #region export familyInstance 2d & 3d views to LLF
        #region veiligheids check
        public bool bestaatDeDwg(string naamVanBestand)
        {
#pragma warning disable CS0219 // Variable is assigned but its value is never used
            bool result = false;
#pragma warning restore CS0219 // Variable is assigned but its value is never used
            return result;
        }

        /// <summary>
        /// The message embeds a newline between the object's template name and the fallback
        /// template notice.
        /// </summary>
        public void GeefTemplateOverrideNietGevondenMelding(string templateFile, string defTemplate)
        {
            String bericht = string.Format("Vanuit de dataset is template override gezet op dit object: {0}.\nKan dit sjabloon niet vinden! Standaard sjabloon {1} zal worden gebruikt.", templateFile, defTemplate);
            TaakDialoogTonen("Fout", bericht);
        }

        private void GeefTemplateNietGevondenMelding(string templateFile)
        {
            TaakDialoogTonen("Fout", "Sjabloon " + templateFile + " niet gevonden!");
        }

        private void GeefBlockNietGevondenMelding(string dwg)
        {
            TaakDialoogTonen("Fout", "Block " + dwg + " niet gevonden!");
        }

        private void GeefExceptionDialoog(Exception ex)
        {
            TaakDialoogTonen("Fout", ex.ToString());
        }
        #endregion veiligheids check

        #region verwerk dak
        /// <summary>
        /// Builds or updates a roof type whose name is the family name adjusted for the layer
        /// thickness. If that type exists and Forceer is off, it is returned unchanged. Otherwise
        /// the existing type is restructured in place, or the first roof type in the model is
        /// duplicated under the new name. dakOpbouwLagen is always assigned, even on the early
        /// returns.
        /// </summary>
        public Autodesk.Revit.DB.RoofType MaakDak(out List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> dakOpbouwLagen)
        {
            dakOpbouwLagen = new List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw>();

            Autodesk.Revit.DB.RoofType klaarRft = null;
            // A local copy of the property, read before any other step.
            string FamilyNaam = this.FamilyNaam;
            if (isFamilyDocument()) { return klaarRft; }

            geefOpbouwDakPakket(dakOpbouwLagen);

            string typeNaam = FamilyNaam;
            typeNaam = GeefFamilyNaamGecorrigeerdeDikte(dakOpbouwLagen, typeNaam);

            Autodesk.Revit.DB.RoofType targetRft = ZenneZo.ElementMetLagen.findRoofType(ProjectDocument, typeNaam);
            Autodesk.Revit.DB.RoofType sourceRft = null;
            bool bestaat = targetRft != null;
            if (bestaat)
            {
                if (Forceer) { sourceRft = targetRft; }
                else { return targetRft; }
            }
            else
            {
                // Pak het eerste daktype dat in het model aanwezig is om bij te kopieren
                sourceRft = ZenneZo.ElementMetLagen.firstRoofType(ProjectDocument);
            }


            #region maak nieuwe daktype
            Autodesk.Revit.DB.RoofType nieuwRft = null;

            double totaalDikte = 0;
            if (dakOpbouwLagen != null)
            {
                foreach (DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw laag in dakOpbouwLagen)
                {
                    // Membrane layers thinner than 1 are set to thickness 0, and thicker ones
                    // become Finish1 layers. Example: a 0.5 membrane plus a 100 core gives a total
                    // of 100 with the membrane at 0. A 2 membrane is kept at 2 as a finish layer.
                    if (laag.functieIndex == Autodesk.Revit.DB.MaterialFunctionAssignment.Membrane)
                    {
                        if (laag.dikte < 1d)//minimale dikte
                        {
                            laag.dikte = 0;
                        }
                        else
                        {
                            laag.functieIndex = Autodesk.Revit.DB.MaterialFunctionAssignment.Finish1;
                        }
                    }
                    totaalDikte += laag.dikte;
                }
            }

            // At a total thickness of 0.2 or less no type is created or changed, and the method
            // returns null.
            if (totaalDikte > 0.2)
            {
                ZenneZo.DBBTransaction.Create(ProjectDocument, "BCB: Maak daktype");
                if (!ZenneZo.DBBTransaction.Start())
                {
                    return null;
                }
                try
                {
                    // An exception from Duplicate is swallowed and leaves nieuwRft null. The
                    // structure steps below are then skipped, and the method returns null.
                    if (!bestaat)
                    {
                        nieuwRft = sourceRft.Duplicate(typeNaam) as Autodesk.Revit.DB.RoofType;
                    }
                    else
                    {
                        nieuwRft = sourceRft;
                    }
                }
                catch
                    (Exception ex) { String tst = ex.Message; }

                #region bepaal structure

                if (nieuwRft != null)
                {


                    Autodesk.Revit.DB.CompoundStructure cStruct = nieuwRft.GetCompoundStructure();
                    // A type without a compound structure is committed as is, and the method
                    // returns null.
                    if (cStruct == null)
                    { ZenneZo.DBBTransaction.Commit(); return null; }

                    try
                    {
                        // The shell and core material property names are read from the BCB data.
                        // The layer builder fills cStruct by ref, and only then is it written back
                        // to the type. On an exception, the error is reported and the type keeps
                        // its previous structure.
                        String schilmateriaaleigenschap = geefEigenschapUitBCB("revit_schil");
                        String kernmateriaaleigenschap = geefEigenschapUitBCB("revit_core");
                        DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.GeefOpbouwLagenPakket(ProjectDocument, BcbGeometrie, dakOpbouwLagen, ref cStruct, schilmateriaaleigenschap, kernmateriaaleigenschap, BCBGrondstoffenEigenschappen, IsHeadlessVerzoek);
                        nieuwRft.SetCompoundStructure(cStruct);
                    }
                    catch (Exception ex) { TaakDialoogTonen("BCB Fout", ex.ToString()); }

                    // reset all parameters, for output in excel 
                    Autodesk.Revit.DB.Parameter prm;
                    prm = nieuwRft.LookupParameter("Model");
                    if (prm != null) prm.Set("");
                    prm = nieuwRft.LookupParameter("Type Comments");
                    if (prm != null) prm.Set("");
                    prm = nieuwRft.LookupParameter("Type Mark");
                    if (prm != null) prm.Set("");
                    prm = nieuwRft.LookupParameter("Description");
                    if (prm != null) prm.Set("");
                    #endregion bepaal structure

                    // Parameter linking runs after the structure is set and before the commit, so
                    // it is part of the same transaction.
                    KoppelRoofParameters(ProjectDocument, nieuwRft);

                    #region opslaan voor headless gebruik

                    // The commit comes before the headless save, so the new type is in the saved
                    // file.
                    ZenneZo.DBBTransaction.Commit();

                    if (IsHeadlessVerzoek)
                    {
                        // Example: FileName "map\dak.rfa" becomes "map\dak.rvt". The document is
                        // saved as "map\" plus HeadlessGuid plus ".rvt", and a text file
                        // HeadlessGuid + ".txt" in the same folder records the full .rvt path. The
                        // document is then closed without saving again.
                        FileName = FileName.Replace(".rfa", ".rvt");
                        ProjectDocument.SaveAs(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf(".")));
                        File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt", FileName);
                        ProjectDocument.Close(false);
                    }
                    #endregion opslaan voor headless gebruik

                }
                #endregion maak nieuwe daktype

            }
            ZenneZo.DBBTransaction.Commit();

            return nieuwRft;
        }
        #endregion verwerk dak

        #region cleanup Autodesk.Revit.DB.Document
        /// <summary>
        /// Commits the shared transaction field, passing failure handling options when they are
        /// given, but only while stat and the transaction both report it as started. Returns true
        /// when there was nothing to commit. On an exception, it reports the error, rolls back if
        /// the transaction is still started, disposes it and returns false.
        /// </summary>
        public bool BeveiligdeCommit(FailureHandlingOptions fOpt = null)
        {
            try
            {
                if (stat == TransactionStatus.Started && transaction != null && transaction.HasStarted())
                {
                    if (fOpt != null)
                    {
                        stat = transaction.Commit(fOpt);
                    }
                    else
                    {
                        stat = transaction.Commit();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                TaakDialoogTonen("BCB Fout", ex.ToString());
                if (stat == TransactionStatus.Started && transaction != null && transaction.HasStarted())
                    stat = transaction.RollBack();// foutmeldingen worden gefilterd door DhWarningSwallower
                transaction.Dispose();
                return false;
            }
        }
        #endregion cleanup Autodesk.Revit.DB.Document
        #endregion export familyInstance 2d & 3d views to LLF
    }


}
