/*
 * Loads Revit family types from a family file into the project or parent family document, and can
 * build roof types from layer data. When flags ask for it, it also loads variant types of the same
 * family with lookup parameters already set: mirrored, left/right-turning, or mitred ends with
 * fixed angles. Loading and renaming go through a transaction held in the shared `transaction` and
 * `stat` fields, which BeveiligdeCommit later commits or rolls back. Small static helpers copy one
 * double or string parameter value between two family symbols. User messages go through
 * TaakDialoogTonen, which writes to Trace instead of showing a dialog when IsHeadlessVerzoek is
 * set.
 */
#region Processing Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ApplicatieLader;
using AlroVik;
using ImportDhData.Services;
using FamilyBeheer2022;
using DhRevitCYMELIACommon.Files;
using DhBerichtenService;
using DhGeometrieBewerkingen;
using DhGeometrie;
using TelteNor;
using RevitCYMELIAImportExtension;
using System.Diagnostics;
using ZenneZo;
using DhRevitCYMELIACommon.OpbouwPakket;

#endregion

#region Converteer Namespace

namespace RevitCYMELIAImport
{
    #region Converteer Class

    public partial class converteer
    {
        #region (1) Methode for take a new family


        /// <summary>
        /// Resolves a file and a type name, loads that type as the main symbol, then may load one
        /// kind of variant into the m_Symbol_BCB_* fields. Returns the loaded symbol, or null when
        /// a name or document is missing, loading fails, or IsHeadlessVerzoek is set. In the
        /// headless case nothing is loaded at all.
        /// </summary>
        public FamilySymbol LaadFamilyInstance(bool ToonMeldingBijFalen, string filename = "", string typename = "")
        {
            FamilySymbol famS = null;
            // typename must not be null, because Trim is called on it before any check; the
            // default value is an empty string.
            typename = typename.Trim();
            // defaultTypeName is the base that the variant suffixes are appended to. It starts as
            // the caller's name and can later be replaced by FamilyTypeNaamBasis.
            string defaultTypeName = typename;
            if (IsHeadlessVerzoek == false)
            {

                #region Check file & type name
                // Check file name
                if (string.IsNullOrEmpty(filename))
                {
                    filename = this.FileName;
                }

                if (string.IsNullOrEmpty(filename))
                {
                    return null;
                }

                // Check type name
                if (string.IsNullOrEmpty(typename))
                {
                    // Fallback order for the type name: the argument, then FamilyTypeNaam, then
                    // FamilyNaam. For example, with an empty argument, FamilyTypeNaam "Balk 200"
                    // and FamilyTypeNaamBasis "Balk", the code loads "Balk 200" and builds variant
                    // names from "Balk".
                    typename = this.FamilyTypeNaam;
                    if (!string.IsNullOrEmpty(FamilyTypeNaamBasis))
                    {
                        defaultTypeName = FamilyTypeNaamBasis;
                    }

                }

                if (string.IsNullOrEmpty(typename))
                {
                    typename = this.FamilyNaam;
                }

                if (string.IsNullOrEmpty(typename))
                {
                    return null;
                }

                if (string.IsNullOrEmpty(defaultTypeName))
                {
                    defaultTypeName = typename;
                }
                #endregion

                #region Get parent document
                // A parent family document, when one is set, takes precedence over the project
                // document as the target of the load.
                Document fam_PDoc = ProjectDocument;

                if (ParentFamilyDocument != null)
                {
                    fam_PDoc = ParentFamilyDocument;
                }

                #endregion

                #region Check parent document is valid & mofidiable

                if (fam_PDoc == null || fam_PDoc.IsValidObject == false)
                {
                    return null;
                }
                #endregion

                // The new transaction is stored both in the shared field, so that BeveiligdeCommit
                // can reach it, and in a local that the finally block disposes.
                Transaction trn = transaction = new Transaction(fam_PDoc);

                try
                {

                    #region Is modifiable?
                    // A transaction is started only when the document is not already modifiable;
                    // if a caller's transaction is already open, the family loads inside it.
                    if (fam_PDoc.IsModifiable == false)
                    {
                        stat = transaction.Start("BCB: Laad Family");
                    }
                    #endregion



                    using (PerfTimer pt = new PerfTimer("ParentDocument.LoadFamily"))
                    {
                        // Sometimes we need a different type to be loaded subsequently.   
                        if (!string.IsNullOrEmpty(FamilyTypeName))
                        {
                            typename = FamilyTypeName; // this has been changed to the user's choice of type from the dialog.
                        }



                        #region Check file found & instance loaded succeeded
                        // The checks are chained with else-if, so a missing file or a failed load
                        // only shows a message (when ToonMeldingBijFalen is set) and leaves famS
                        // null.
                        if (System.IO.File.Exists(filename) == false)
                        {
                            if (ToonMeldingBijFalen)
                            {
                                TaakDialoogTonen("Fout", "Laad Family is niet gelukt. Bestand " + filename + " niet aanwezig.");
                            }
                        }
                        else if (!fam_PDoc.LoadFamilySymbol(filename, typename, converteerLoadOptions(), out famS))
                        {
                            if (ToonMeldingBijFalen)
                            {
                                TaakDialoogTonen("Fout", "Laad Family is niet gelukt.");
                            }
                        }
                        #endregion

                        else if (famS != null && famS.IsValidObject)
                        {
                            #region Flip Horizontal
                            // The three variant modes are exclusive and checked in this order.
                            // Only the first flag that is set has any effect, even if several are
                            // true.
                            if (Gebruik_BCB_Gepiegeld)
                            {
                                Parameter p_lookup = famS.BCBLookupParameter(Utils.BCB_Gespiegeld);
                                if (p_lookup != null && p_lookup.IsReadOnly == false)
                                {
                                    // The mirrored variant is loaded only if the main symbol has a
                                    // writable mirror lookup parameter. It is named
                                    // defaultTypeName plus CodeGespiegeld, and its own lookup
                                    // parameter is then set to 1.
                                    if (fam_PDoc.LoadFamilySymbol(filename, defaultTypeName + CodeGespiegeld, converteerLoadOptions(), out m_Symbol_BCB_Gespiegeld))
                                    {
                                        if (m_Symbol_BCB_Gespiegeld != null && m_Symbol_BCB_Gespiegeld.IsValidObject)
                                        {
                                            p_lookup = m_Symbol_BCB_Gespiegeld.BCBLookupParameter(Utils.BCB_Gespiegeld);
                                            if (p_lookup != null && p_lookup.IsReadOnly == false)
                                            {
                                                p_lookup.Set(1);
                                                p_lookup.AsInteger();
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region Left/Right
                            else if (Gebruik_BCB_LinksRechtsDraaiend)
                            {
                                // The left-turning variant needs both lookup parameters on the
                                // main symbol, and the left one must be writable. After loading,
                                // left is set to 1, and right is cleared to 0 only when it is
                                // writable and not already 0.
                                Parameter p_lookup_links = famS.BCBLookupParameter(Utils.BCB_Linksdraaiend);
                                Parameter p_lookup_rechts = famS.BCBLookupParameter(Utils.BCB_Rechtsdraaiend);
                                if (p_lookup_links != null && p_lookup_links.IsReadOnly == false && p_lookup_rechts != null)
                                {
                                    if (fam_PDoc.LoadFamilySymbol(filename, defaultTypeName + CodeLinksDraaiend, converteerLoadOptions(), out m_Symbol_BCB_Linksdraaiend))
                                    {
                                        if (m_Symbol_BCB_Linksdraaiend != null && m_Symbol_BCB_Linksdraaiend.IsValidObject)
                                        {
                                            p_lookup_links = m_Symbol_BCB_Linksdraaiend.BCBLookupParameter(Utils.BCB_Linksdraaiend);
                                            p_lookup_rechts = m_Symbol_BCB_Linksdraaiend.BCBLookupParameter(Utils.BCB_Rechtsdraaiend);
                                            if (p_lookup_links != null && p_lookup_links.IsReadOnly == false && p_lookup_rechts != null)
                                            {
                                                p_lookup_links.Set(1);
                                                p_lookup_links.AsInteger();
                                                if (p_lookup_rechts.IsReadOnly == false && p_lookup_rechts.AsInteger() != 0)
                                                {
                                                    p_lookup_rechts.Set(0);
                                                }
                                            }
                                            #region Copy parameter values into other instance
                                            // The left-turning variant gets the main symbol's
                                            // double values for every parameter name in
                                            // CurrentRfaParametersData. This keeps the two types
                                            // dimensionally equal; no copy happens when that data
                                            // is null or empty.
                                            if (famS != null && Symbol_BCB_Linksdraaiend != null && CurrentRfaParametersData != null && CurrentRfaParametersData.Parameters.Count > 0)
                                            {
                                                var fromSymbol = famS;
                                                var toSymbol = Symbol_BCB_Linksdraaiend;

                                                if (fromSymbol != null && fromSymbol.IsValidObject && toSymbol != null && toSymbol.IsValidObject)
                                                {

                                                    foreach (string name in CurrentRfaParametersData.Parameters.Keys)
                                                    {
                                                        CopyFamParameterDoubleValue(fromSymbol, toSymbol, name);

                                                    }

                                                    #region Materiaal zetten
                                                    // The material is applied to the variant symbol.
                                                    // MateriaalIsGezet is then reset, so the flag does
                                                    // not count as set for the main symbol because of
                                                    // this call.
                                                    zetMateriaalInFamily(toSymbol, this, fam_PDoc, null, null);

                                                    MateriaalIsGezet = false;
                                                    #endregion
                                                }
                                            }
                                            #endregion

                                        }
                                    }
                                }
                            }
                            #endregion

                            #region Hoeken uiteinden
                            else if (Gebruik_BCB_VerstekUiteinden)
                            {
                                // The same angle, -45 passed through Utils.DToR, is written to
                                // every mitred end below.
                                double angle = -45.0d;
                                angle = Utils.DToR(angle);

                                Parameter p_BCB_Angle1 = famS.BCBLookupParameter("Hoek1");
                                // The variant list is rebuilt only when the main symbol has a
                                // writable Hoek1. Otherwise m_Symbol_BCB_Verstek keeps whatever it
                                // held before, and is null if it was never set.
                                if (p_BCB_Angle1 != null && p_BCB_Angle1.IsReadOnly == false)
                                {
                                    m_Symbol_BCB_Verstek = new List<FamilySymbol>() { famS };
                                    // Unlike the other modes, mitre suffixes are appended to the
                                    // name that was actually loaded. With typename "Balk 200" and
                                    // base "Balk", the names become "Balk 200_Hoek1", "Balk
                                    // 200_Hoek2" and "Balk 200_Hoek12".
                                    if (typename != defaultTypeName)
                                    {
                                        defaultTypeName = typename;
                                    }
                                    // This one out variable is reused for all three loads. Each
                                    // symbol that loads validly is appended, so the list holds the
                                    // main symbol first and up to three variants after it, in the
                                    // order Hoek1, Hoek2, Hoek12.
                                    FamilySymbol symboltoAdd = null;

                                    // Hoek1
                                    if (fam_PDoc.LoadFamilySymbol(filename, defaultTypeName + "_Hoek1", converteerLoadOptions(), out symboltoAdd))
                                    {
                                        if (symboltoAdd != null && symboltoAdd.IsValidObject)
                                        {
                                            p_BCB_Angle1 = symboltoAdd.BCBLookupParameter("Hoek1");
                                            if (p_BCB_Angle1 != null && p_BCB_Angle1.IsReadOnly == false)
                                            {
                                                p_BCB_Angle1.Set(angle);
                                            }
                                            m_Symbol_BCB_Verstek.Add(symboltoAdd);
                                        }
                                    }

                                    // Hoek2
                                    if (fam_PDoc.LoadFamilySymbol(filename, defaultTypeName + "_Hoek2", converteerLoadOptions(), out symboltoAdd))
                                    {
                                        if (symboltoAdd != null && symboltoAdd.IsValidObject)
                                        {
                                            p_BCB_Angle1 = symboltoAdd.BCBLookupParameter("Hoek2");
                                            if (p_BCB_Angle1 != null && p_BCB_Angle1.IsReadOnly == false)
                                            {
                                                p_BCB_Angle1.Set(angle);
                                            }
                                            m_Symbol_BCB_Verstek.Add(symboltoAdd);
                                        }
                                    }

                                    // Hoek12
                                    if (fam_PDoc.LoadFamilySymbol(filename, defaultTypeName + "_Hoek12", converteerLoadOptions(), out symboltoAdd))
                                    {
                                        if (symboltoAdd != null && symboltoAdd.IsValidObject)
                                        {
                                            // The Hoek12 variant sets both angle parameters, so
                                            // both ends are mitred.
                                            p_BCB_Angle1 = symboltoAdd.BCBLookupParameter("Hoek1");
                                            if (p_BCB_Angle1 != null && p_BCB_Angle1.IsReadOnly == false)
                                            {
                                                p_BCB_Angle1.Set(angle);
                                            }

                                            p_BCB_Angle1 = symboltoAdd.BCBLookupParameter("Hoek2");
                                            if (p_BCB_Angle1 != null && p_BCB_Angle1.IsReadOnly == false)
                                            {
                                                p_BCB_Angle1.Set(angle);
                                            }
                                            m_Symbol_BCB_Verstek.Add(symboltoAdd);
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    }



                    // The commit happens only when this method's own transaction is running. When
                    // the document was already modifiable, `stat` may hold an older value, but
                    // HasStarted is false, so nothing is committed here.
                    if (transaction.HasStarted() && stat == TransactionStatus.Started)
                    {
                        stat = transaction.Commit();
                    }
                }

                finally
                {
                    // Disposing also covers the path where an exception skipped the commit; the
                    // Revit API rolls back a transaction that is disposed while still started.
                    if (trn != null)
                    {
                        // Dispose the recommended way
                        trn.Dispose();
                        trn = null;
                    }
                }
            }

            // The variants are exposed through the Symbol_BCB_* properties; only the main symbol
            // is returned.
            return famS;
        }


        /// <summary>
        /// Copy double parameter from to family symbol
        /// </summary>
        /// <param name="bron">FamilySymbol bron</param>
        /// <param name="doel">FamilySymbol doel</param>
        public static bool CopyFamParameterDoubleValue(FamilySymbol bron, FamilySymbol doel, Parameter parmBron, Parameter parmDoel)
        {
            bool isOk = false;

            // Returns false without any change when a symbol is null or invalid, a parameter is
            // missing, or the target is read-only. Returns true when the values already match or
            // the Set call did not throw.
            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject && parmBron != null && parmDoel != null && parmDoel.IsReadOnly == false)
            {
                double dblBron = parmBron.AsDouble();
                double dblDoel = parmDoel.AsDouble();

                try
                {
                    // The doubles are compared exactly, so even a tiny difference causes a Set.
                    // Skipping equal values avoids a needless write.
                    if (dblDoel != dblBron)
                    {
                        parmDoel.Set(dblBron);
                    }
                    isOk = true;
                }
                catch (Exception x)
                {
                    // An exception from Set is swallowed, and the only sign of it is the false
                    // return value.
                    var def = x.Message;
                }
            }

            return isOk;
        }


        /// <summary>
        /// Copy double parameter from to family symbol
        /// </summary>
        /// <param name="bron">FamilySymbol bron</param>
        /// <param name="doel">FamilySymbol doel</param>
        public static bool CopyFamParameterDoubleValue(FamilySymbol bron, FamilySymbol doel, string name)
        {
            bool isOk = false;
            // Looks up the parameter by the same name on both symbols and passes them to the
            // overload that takes parameters. A name that is missing on either symbol gives false.
            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject && string.IsNullOrEmpty(name) == false)
            {
                var parmBron = bron.BCBLookupParameter(name);
                var parmDoel = doel.BCBLookupParameter(name);
                isOk = CopyFamParameterDoubleValue(bron, doel, parmBron, parmDoel);

            }


            return isOk;
        }




        /// <summary>
        /// Copy string parameter from to family symbol
        /// </summary>
        /// <param name="bron">FamilySymbol bron</param>
        /// <param name="doel">FamilySymbol doel</param>
        public static bool CopyFamParameterStringValue(FamilySymbol bron, FamilySymbol doel, Parameter parmBron, Parameter parmDoel)
        {
            bool isOk = false;

            // Same rules as the double copy. The C# != operator compares string contents, and two
            // null values count as equal, so nothing is written in that case.
            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject && parmBron != null && parmDoel != null && parmDoel.IsReadOnly == false)
            {
                string strValueBron = parmBron.AsString();
                string strValueDoel = parmDoel.AsString();

                try
                {
                    if (strValueDoel != strValueBron)
                    {
                        parmDoel.Set(strValueBron);
                    }
                    isOk = true;
                }
                catch (Exception x)
                {
                    // The exception is swallowed here as well; isOk stays false.
                    var def = x.Message;
                }
            }

            return isOk;
        }


        /// <summary>
        /// Copy string parameter from to family symbol
        /// </summary>
        /// <param name="bron">FamilySymbol bron</param>
        /// <param name="doel">FamilySymbol doel</param>
        public static bool CopyFamParameterStringValue(FamilySymbol bron, FamilySymbol doel, string name)
        {
            bool isOk = false;
            // Name-based lookup on both symbols, then delegates to the overload that takes
            // parameters.
            if (bron != null && bron.IsValidObject && doel != null && doel.IsValidObject && string.IsNullOrEmpty(name) == false)
            {
                var parmBron = bron.BCBLookupParameter(name);
                var parmDoel = doel.BCBLookupParameter(name);
                isOk = CopyFamParameterStringValue(bron, doel, parmBron, parmDoel);

            }


            return isOk;
        }


        #endregion

        #region Veel gebruikte properties

        /// <summary>
        /// These three getters expose the variant symbols filled by LaadFamilyInstance. Each one
        /// stays at its earlier value, or null, unless the matching flag branch succeeds.
        /// </summary>
        public FamilySymbol Symbol_BCB_Gespiegeld
        {
            get { return m_Symbol_BCB_Gespiegeld; }
        }

        public FamilySymbol Symbol_BCB_Linksdraaiend
        {
            get { return m_Symbol_BCB_Linksdraaiend; }
        }

        public List<FamilySymbol> Symbol_BCB_Verstek
        {
            get { return m_Symbol_BCB_Verstek; }
        }

        /// <summary>
        /// These flags select which variant LaadFamilyInstance loads; the mirror flag is checked
        /// first and the mitre flag last.
        /// </summary>
        public bool Gebruik_BCB_Gepiegeld
        {
            get { return m_Gebruik_BCB_Gepiegeld; }
            set { m_Gebruik_BCB_Gepiegeld = value; }
        }

        public bool Gebruik_BCB_LinksRechtsDraaiend
        {
            get { return m_Gebruik_BCB_LinksRechtsDraaiend; }
            set { m_Gebruik_BCB_LinksRechtsDraaiend = value; }
        }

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
        #endregion


        #region Methods

        private FamilySymbol GetFamilyType(Document doc, Family fam, string TypeNaam = "", string FamNaam = "")
        {
            // Finds a type by name, first inside the given family and then across the whole
            // document. Empty names fall back to FamilyTypeNaam and FamilyNaam, and a null
            // document falls back to ProjectDocument.
            FamilySymbol id = null;

            if (doc == null)
            {
                doc = ProjectDocument;
            }

            if (doc == null || doc.IsValidObject == false)
            {
                return id;
            }

            if (string.IsNullOrEmpty(TypeNaam))
            {
                TypeNaam = FamilyTypeNaam;
            }

            if (string.IsNullOrEmpty(FamNaam))
            {
                FamNaam = FamilyNaam;
            }

            // The first loop tries the symbols of the given family. If no name matches, id is reset
            // to null.
            if (fam != null)
            {

                // The loop breaks at the first symbol whose name matches. If nothing matches, `id`
                // ends up holding the family's last symbol, which is why the check below is
                // needed.
                foreach (ElementId _id in fam.GetFamilySymbolIds())
                {
                    id = doc.GetElement(_id) as FamilySymbol;
                    if (id != null)
                    {
                        if (id.Name == TypeNaam)
                        {
                            break;
                        }
                    }
                }
                // For example, symbols "A" and "B" searched for "C" leave id as "B", which is then
                // cleared to null.
                if (id != null && id.Name != TypeNaam)
                {
                    id = null;
                }
            }

            // The document-wide search below runs only when the first loop found no valid match.
            if (id == null || id.IsValidObject == false)
            {


                FilteredElementCollector collector = new FilteredElementCollector(doc);
                collector.WhereElementIsNotElementType().ToElements();


                // Every FamilySymbol in the document is scanned, and a match needs both the type
                // name and the family name. There is no break, so when several match, the last one
                // found wins.
                IList<FamilySymbol> instances = (new FilteredElementCollector(doc)).
                   OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().ToList();

                foreach (FamilySymbol item in instances)
                {
                    if (item.Name == TypeNaam)
                    {
                        if (item.Family.Name == FamNaam)
                        {
                            id = item;
                        }
                    }

                }

            }


            return id;

        }



        public String HernoemFamilyType(Document famDoc, ref FamilySymbol famS, string Naam, bool startTransaction = true)
        {
            // This local has the same name as the FamilyTypeNaam member and hides it within this
            // method. It is the return value, which stays empty unless a reloaded symbol is found.
            string FamilyTypeNaam = string.Empty;
            if (famDoc == null || famDoc.IsFamilyDocument == false)
            {
                return FamilyTypeNaam;
            }

            Transaction trans = null;

            // When startTransaction is false, the caller must already hold an open transaction on
            // famDoc, because ZetFamilyType runs either way.
            if (startTransaction)
            {
                trans = new Transaction(famDoc);
            }

            // Success to finish transaction
            bool rslt = false;

            // If not started yet
            if (trans != null && trans.HasStarted() == false)
            {
                try
                {
                    stat = trans.Start("BCB: Hernoem familytype");
                }
                catch (Exception y)
                {
                    var bericht = y.Message;
                    // A failed start is swallowed. The rename still runs, and no commit follows,
                    // because HasStarted is false.
                    startTransaction = false;
                }

            }

            // Set family type name
            if (string.IsNullOrEmpty(FamilyTypeName) == false)
            {
                // A non-empty FamilyTypeName overrides the requested name, the same way as in
                // LaadFamilyInstance.
                Naam = FamilyTypeName;
            }
            // rslt is passed as false here.
            ZetFamilyType(famDoc, rslt, Naam);



            // If transaction (I) is active, close and commit it.
            if (trans != null && trans.HasStarted())
            {
                stat = trans.Commit();
            }

            // Find the created family
            FamilySymbol famT = null;
            if (famS != null)
            {
                // A reload is needed when the current symbol's name differs from the new name, or
                // when an override name is in use. In that case the family is saved and loaded
                // again, and the caller's reference is replaced through ref.
                if (famS.Name != Naam || string.IsNullOrEmpty(FamilyTypeName) == false)

                {
                    famT = SaveFamilyEnLaadFamilyInstance(famDoc, true);

                    if (famT != null)
                    {
                        famS = famT;

                    }
                }

            }

            if (famT != null)
            {
                FamilyTypeNaam = famT.Name;
            }

            // Returns the reloaded type's name, or an empty string when no reload happened or the
            // reload gave null, even if the rename itself succeeded.
            return FamilyTypeNaam;
        }



        public void TaakDialoogTonen(string Titel, string Bericht, string MainInstruction = "")
        {
            // In headless mode the message becomes one timestamped Trace line, and no UI is shown.
            if (IsHeadlessVerzoek)
            {
                Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + Titel + " " + Bericht);
            }
            else
            {
                TaskDialog owner = new TaskDialog(Titel);
                owner.MainInstruction = MainInstruction;
                owner.MainContent = Bericht;
                owner.CommonButtons = TaskDialogCommonButtons.Close;
                owner.Show();
            }
        }

        public TaskDialogResult TaakDialoogTonen(string Titel, string Instruction, string Bericht, TaskDialogCommonButtons CommonButtons, TaskDialogIcon icon = TaskDialogIcon.TaskDialogIconNone)
        {
            // In headless mode no dialog is shown and TaskDialogResult.None is returned. Callers
            // that branch on the result therefore take the path they use for None.
            if (IsHeadlessVerzoek)
            {
                Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + Titel + " " + Instruction + " " + Bericht);
                return TaskDialogResult.None;

            }
            else
            {


                TaskDialog owner = new TaskDialog(Titel);
                if (icon != TaskDialogIcon.TaskDialogIconNone)
                {
                    owner.MainIcon = icon;
                }
                owner.MainInstruction = Instruction;
                owner.MainContent = Bericht;
                owner.CommonButtons = CommonButtons;
                return owner.Show();
            }
        }

        private bool isFamilyDocument()
        {
            // Shows an information dialog and returns true when ProjectDocument is a family
            // document; callers use this to stop work that belongs to project documents.
            if (ProjectDocument.IsFamilyDocument)
            {
                _ = TaakDialoogTonen("Info", "Family", "Niet toegestaan binnen een family.", TaskDialogCommonButtons.Close, TaskDialogIcon.TaskDialogIconInformation);


                return true;
            }
            return false;
        }

        public bool bestaatDeDwg(string naamVanBestand)
        {
            return false;
        }

        public void GeefTemplateOverrideNietGevondenMelding(string templateFile, string defTemplate)
        {

            // The two names are placed in the message through the {0} and {1} placeholders.
            String bericht = String.Format("Vanuit de dataset is template override gezet op dit object: {0}.\nKan dit sjabloon niet vinden! Standaard sjabloon {1} zal worden gebruikt.", templateFile, defTemplate);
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

        /// <summary>
        /// Maakt een dak en geeft dit terug
        /// </summary>
        public RoofType MaakDak(out List<DhRvOpbouwPakketToRevit.BladOpbouw> dakOpbouwLagen)
        {
            // The out list is created first, so the caller always gets a non-null list, including
            // on the early return for family documents.
            dakOpbouwLagen = new List<DhRvOpbouwPakketToRevit.BladOpbouw>();
            string naam = this.FamilyNaam;

            #region Check the family document
            if (isFamilyDocument())
            {
                return null;
            }
            #endregion

            #region Calculate hosting layers
            // geefOpbouwDakPakket fills the layer list that the name correction, the thickness
            // check and the compound structure below all depend on.
            geefOpbouwDakPakket(dakOpbouwLagen);
            #endregion
            string roofTypeToDuplicateName = naam; // daktype 


            #region aangepaste dikte
            // The roof type name is adjusted using the layer list before any search, so an
            // existing type is found under the corrected name.
            roofTypeToDuplicateName = this.GeefFamilyNaamGecorrigeerdeDikte(dakOpbouwLagen, roofTypeToDuplicateName);

            #endregion
            RoofType rt = ElementMetLagen.findRoofType(ProjectDocument, roofTypeToDuplicateName);
            RoofType dak = null;
            // If the type exists and Forceer is false, it is returned as is. With Forceer, the
            // existing type is rebuilt in place; if no type exists, the first roof type in the
            // project is duplicated under the new name.
            bool rtFound = rt != null;
            if (rtFound)
            {
                if (Forceer == false)
                {
                    return rt;
                }
                dak = rt;
            }
            else
            {
                dak = ElementMetLagen.firstRoofType(ProjectDocument);
            }
            RoofType rnt = null;

            double totalLayersThickness = 0d;
            if (dakOpbouwLagen != null)
            {
                foreach (var dHRvDakOpbouwPakketToRevit in dakOpbouwLagen)
                {
                    // The layers are changed in place, and the caller sees the changes. An
                    // insulation layer thinner than 1 gets thickness 0; a thicker one becomes
                    // Structure. For example, insulation 0.5 plus structure 0.1 gives a total of
                    // 0.1.
                    if (dHRvDakOpbouwPakketToRevit.functieIndex == MaterialFunctionAssignment.Insulation)
                    {
                        if (dHRvDakOpbouwPakketToRevit.dikte < 1)
                        {
                            dHRvDakOpbouwPakketToRevit.dikte = 0;
                        }
                        else
                        {
                            dHRvDakOpbouwPakketToRevit.functieIndex = MaterialFunctionAssignment.Structure;
                        }
                    }
                    totalLayersThickness = totalLayersThickness + dHRvDakOpbouwPakketToRevit.dikte;
                }
            }

            #region Maak een roof met code
            // The type is only built when the total layer thickness exceeds 0.2. In the example
            // above (total 0.1) nothing is created, and rnt is returned as null.
            if (totalLayersThickness > 0.2)
            {
                ZenneZo.CYMELIATransaction.Create(ProjectDocument, "BCB: Maak daktype");
                if (!ZenneZo.CYMELIATransaction.Start("")) return null;
                #region Maak een dak
                try
                {
                    if (rtFound == false)
                    {
                        // If Duplicate throws, the message is swallowed and rnt stays null, so the
                        // rest of the block is skipped.
                        rnt = dak.Duplicate(roofTypeToDuplicateName) as RoofType;
                    }
                    else
                    {
                        rnt = dak;
                    }

                }
                catch (Exception y)
                {
                    var bericht = y.Message;
                }
                #endregion
                if (rnt != null)
                {
                    #region CompoundStructure
                    CompoundStructure cs = rnt.GetCompoundStructure();
                    // The CYMELIA transaction is committed before returning here.
                    if (cs == null) { ZenneZo.CYMELIATransaction.Commit(); return null; }
                    #endregion
                    try
                    {
                        // The revit_schil and revit_core properties from the data set are passed
                        // on to the layer builder.
                        string schil = geefEigenschapUitBCB("revit_schil");
                        string structuur = geefEigenschapUitBCB("revit_core");

                        #region CompoundStructure
                        // The compound structure is built in cs and only takes effect when it is
                        // written back by SetCompoundStructure. An exception is reported in a
                        // dialog, and the type keeps its previous structure.
                        DhRvOpbouwPakketToRevit.GeefOpbouwLagenPakket(ProjectDocument, this.BcbGeometrie, dakOpbouwLagen, ref cs, schil, structuur, BCBGrondstoffenEigenschappen, IsHeadlessVerzoek);
                        rnt.SetCompoundStructure(cs);
                        #endregion
                    }
                    catch (Exception fout)
                    {
                        TaakDialoogTonen("BCB Fout", fout.ToString());
                    }


                    #region type parameters leegmaken
                    // These type parameters are cleared on the new or reused type; each one that
                    // is absent is skipped.
                    Parameter pm = rnt.LookupParameter("Model");
                    if (pm != null)
                    {
                        pm.Set("");
                    }
                    Parameter pmc = rnt.LookupParameter("Type Comments");
                    if (pmc != null)
                    {
                        pmc.Set("");
                    }
                    Parameter pmk = rnt.LookupParameter("Type Mark");
                    if (pmk != null)
                    {
                        pmk.Set("");
                    }

                    Parameter pmm = rnt.LookupParameter("Description");
                    if (pmm != null)
                    {
                        pmm.Set("");
                    }
                    #endregion
                    // The parameters are linked before the commit, so they are part of the same
                    // transaction.
                    KoppelRoofParameters(ProjectDocument, rnt);
                    ZenneZo.CYMELIATransaction.Commit();



                    if (IsHeadlessVerzoek)
                    {
                        FileName = FileName.Replace(".rfa", ".rvt");
                        // In headless mode, a FileName such as C:\x\dak.rfa becomes C:\x\dak.rvt.
                        // The project is saved as C:\x\ plus HeadlessGuid plus ".rvt", and C:\x\
                        // plus HeadlessGuid plus ".txt" is written with the .rvt path as its
                        // content.
                        var pathNew = FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf("."));
                        ProjectDocument.SaveAs(pathNew);
                        System.IO.File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt", FileName);
                        // The document is closed without saving further changes.
                        ProjectDocument.Close(false);


                    }
                }
            }
            #endregion
            // This commit is also reached when the thickness check fails or no type was created.
            ZenneZo.CYMELIATransaction.Commit();
            return rnt;
        }

        /// <summary>
        /// Doet een transactie zonder dat de progarm crasht als er een fout is opgetredenis.
        /// Transactie wordt bij een fout terug gedraaid.
        /// </summary>
        public bool BeveiligdeCommit(FailureHandlingOptions fOpt = null)
        {
            // Commits the shared transaction field opened elsewhere in the class, using the given
            // failure handling options when they are provided.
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
                // Also returns true when there was nothing to commit, for example when no
                // transaction was started or `stat` was not Started.
                return true;
            }
            catch (Exception ex)
            {

                TaakDialoogTonen("BCB Fout", ex.ToString());
                // After the error has been shown, a transaction that is still running is rolled
                // back. The shared transaction is then disposed, so it cannot be used again.
                if (stat == TransactionStatus.Started && transaction != null && transaction.HasStarted())
                {
                    stat = transaction.RollBack();
                }
                transaction.Dispose();
                return false;
            }
        }

        #endregion
    }

    #endregion
}
#endregion
