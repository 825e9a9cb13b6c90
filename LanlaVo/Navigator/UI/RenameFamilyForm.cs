/*
 * Lets the user rebuild a Revit family name from its parts (Omschrijving, NL-SfB code, Fabrikant,
 * content distributor) and read the result back through NewName. The caller sets RevitDoc,
 * RevitFam and PreviousName and then calls FillDialog, which parses the existing name into
 * New_Family and fills the fields. Each field edit goes through a TextChanged handler that writes
 * the matching property while m_Activating is set, then calls Recalculate. Recalculate rebuilds
 * the name with New_Family.HerbouwFamilyName and checks with Utils.FamilyBestaat whether it is
 * already used, caching the last lookup. OK keeps the name, while Cancel or Escape clear it to
 * empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZenneZo;

using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using RevitDBBImport;
using RevitDBBImport.types;
using RevitDBBImport.constants;
using RevitDBBImport.extstorage;
using AlroVik;

namespace LanlaVo.Navigator.UI
{
    public partial class RenameFamilyForm : System.Windows.Forms.Form
    {
        #region Class Members

        /// <summary>
        /// The name shown read-only at the top. A new name equal to it, ignoring case, is never
        /// looked up as an existing family.
        /// </summary>
        private string m_PreviousName = string.Empty;   // 13-4-2023
        private string m_NewName = string.Empty;
        private string m_Omschrijving = string.Empty;
        private string m_NLSfBFamNaam = string.Empty;
        private string m_Fabrikant = string.Empty;
        private string m_ContentDistributor = string.Empty;
        /// <summary>
        /// Re-entrancy guard. While true, every TextChanged handler returns at once, so code that
        /// writes control text does not bounce back into the setter that is writing it.
        /// </summary>
        private bool m_Activating;
        /// <summary>
        /// Set in the NewName setter from whether the parsed name has a non-empty HashCode. When
        /// false, Recalculate clears HashCode and KanHashCodeHebben before rebuilding.
        /// </summary>
        private bool HeeftHasCode;
        // class additions
        private Document m_RevitDoc;
        /// <summary>
        /// Parsed form of the previous name. It is only written by the PreviousName setter.
        /// </summary>
        private RevitDBBImport.converteer.FamilyNameOpbouw Current_Family = new RevitDBBImport.converteer.FamilyNameOpbouw();
        /// <summary>
        /// Builder for the proposed name. Recalculate copies the current parts into it and reads
        /// the rebuilt FamilyName back.
        /// </summary>
        private RevitDBBImport.converteer.FamilyNameOpbouw New_Family = new RevitDBBImport.converteer.FamilyNameOpbouw();

        private Family m_RevitFam;

        /// <summary>
        /// Text shown in the NL-SfB combobox and text box. The part actually used in the name is
        /// m_NLSfBFamNaam, normalized by its getter.
        /// </summary>
        private string m_NLSfBCode;
        private string m_Category;

        /// <summary>
        /// Cache for the existence check. Recalculate and txtbNewName_TextChanged only call
        /// Utils.FamilyBestaat when the name differs from this one, and otherwise reuse
        /// m_LastCheckedFamilyExists.
        /// </summary>
        private string m_LastCheckedFamilyName = string.Empty;
        /// <summary>
        /// True after the user types in the name box, false after each valid Recalculate.
        /// btnOK_Click uses it to keep a typed name instead of recalculating over it.
        /// </summary>
        private bool m_NewNameChanged;
        private bool m_LastCheckedFamilyExists;

        #endregion Class Members

        #region 

        public Document RevitDoc
        {
            set { m_RevitDoc = value; }
            get { return m_RevitDoc; }
        }

        public Family RevitFam
        {
            set { m_RevitFam = value; }
            get { return m_RevitFam; }
        }

        /// <summary>
        /// A null or empty value does not reach Current_Family, but the text box is still updated
        /// with it.
        /// </summary>
        public string PreviousName
        {
            set
            {
                m_PreviousName = value;
                if (!string.IsNullOrEmpty(m_PreviousName))
                {
                    Current_Family.FamilyName = m_PreviousName;
                }
                this.txtbCurrentName.Text = m_PreviousName;
            }
            get { return m_PreviousName; }
        }

        /// <summary>
        /// Parses the value into New_Family and pulls its parts into the fields. The description,
        /// Fabrikant and distributor are replaced only when they differ ignoring case, so a value
        /// that matches apart from case keeps its current casing. The NL-SfB part is always
        /// replaced.
        /// </summary>
        public string NewName
        {
            set
            {
                m_NewName = value;
                if (!string.IsNullOrEmpty(m_NewName))
                {
                    New_Family.FamilyName = m_NewName;
                    if (m_Omschrijving.ToLower() != New_Family.Omschrijving.ToLower())
                    {
                        m_Omschrijving = New_Family.Omschrijving;
                    }
                    m_NLSfBFamNaam = New_Family.NlSfbCode;
                    if (m_Fabrikant.ToLower() != New_Family.Fabrikant.ToLower())
                    {
                        m_Fabrikant = New_Family.Fabrikant;
                    }

                    if (m_ContentDistributor.ToLower() != New_Family.ContentDistributor.ToLower())
                        m_ContentDistributor = New_Family.ContentDistributor;

                    HeeftHasCode = !string.IsNullOrEmpty(New_Family.HashCode);
                }
                // The text box is written under the guard, so txtbNewName_TextChanged ignores it
                // and m_NewNameChanged stays as Recalculate left it.
                this.m_Activating = true;
                this.txtbNewName.Text = m_NewName;
                this.m_Activating = false;
            }
            get { return m_NewName; }
        }

        public string Category
        {
            set { m_Category = value; }
            get { return m_Category; }
        }

        /// <summary>
        /// Underscores become spaces and the ends are trimmed, for example "Kozijn_buiten_" becomes
        /// "Kozijn buiten". The text box is only rewritten when the call does not come from its own
        /// handler, and Recalculate runs in both cases.
        /// </summary>
        public string Omschrijving
        {
            set 
            {   
                m_Omschrijving = value;
                m_Omschrijving = m_Omschrijving.Replace("_", " ");
                m_Omschrijving = m_Omschrijving.Trim();
                if (!m_Activating)
                {
                    m_Activating = true;
                    this.txtbOmschrijving.Text = m_Omschrijving;
                    this.txtbOmschrijving.Enabled = true;
                    m_Activating = false;
                }
                Recalculate();
            }
            get { return m_Omschrijving; }
        }

        /// <summary>
        /// Only fills both NL-SfB controls and enables the combobox. It does not touch
        /// m_NLSfBFamNaam and does not recalculate.
        /// </summary>
        public string NLSfBCode
        {
            set
            {
                m_NLSfBCode = value;
                if (!m_Activating)
                {
                    m_Activating = true;
                    this.txtboxNLSfB.Text = m_NLSfBCode;
                    this.comboboxNLSfB.Text = m_NLSfBCode;
                    this.comboboxNLSfB.Enabled = true;
                    m_Activating = false;
                }
            }
            get { return m_NLSfBCode; }
        }

        /// <summary>
        /// The setter stores the raw text, for example a full combobox item, and the getter reduces
        /// it to a code.
        /// </summary>
        public string NLSfBFamNaam
        {
            set
            {
                m_NLSfBFamNaam = value;
                Recalculate();
            }
            // Trace: "21 Buitenwanden" is cut at the first space to "21". "2" is padded to "02".
            // "2a" is not an integer and has only two characters, so it becomes "01". "21.1" fails
            // to parse, is cut to "21" and kept. Each read stores the GeefAssemblyCode result back
            // into the field, so the next read normalizes that result again.
            get 
            {
                if (!string.IsNullOrEmpty(m_NLSfBFamNaam))
                {
                    int ndx = m_NLSfBFamNaam.IndexOf(" ");
                    if (ndx > 0)
                    {
                        m_NLSfBFamNaam = m_NLSfBFamNaam.Remove(ndx);
                    }
                    if (m_NLSfBFamNaam.Length < 2)
                    {
                        m_NLSfBFamNaam = "0" + m_NLSfBFamNaam;
                    }
                    int res;
                    if (!int.TryParse(m_NLSfBFamNaam, out res))
                    {
                        if (m_NLSfBFamNaam.Length > 2)
                        {
                            m_NLSfBFamNaam = m_NLSfBFamNaam.Remove(2);
                            if (!int.TryParse(m_NLSfBFamNaam, out res))
                            {
                                m_NLSfBFamNaam = "01";
                            }
                        }
                        else
                        {
                            m_NLSfBFamNaam = "01";
                        }
                    }

                    m_NLSfBFamNaam = AlroVik.AssemblyCodeMapping.GeefAssemblyCode(m_NLSfBFamNaam, false, "00.10");
                }
                return m_NLSfBFamNaam; 
            }
        }

        /// <summary>
        /// Empty input becomes "gen", and underscores are removed, so "a_b" becomes "ab".
        /// Recalculate runs even when the call comes from the text box handler.
        /// </summary>
        public string Fabrikant
        {
            set
            {
                m_Fabrikant = value;
                if (string.IsNullOrEmpty(m_Fabrikant))
                    m_Fabrikant = "gen";

                m_Fabrikant = m_Fabrikant.Replace("_","");

                if (!m_Activating)
                {
                    m_Activating = true;
                    this.txtbFabrikant.Text = m_Fabrikant;
                    this.txtbFabrikant.Enabled = true;
                    m_Activating = false;
                }
                Recalculate();
            }
            get 
            {
                this.m_Fabrikant = this.m_Fabrikant.Replace("_", ""); 
                return m_Fabrikant; 
            }
        }

        /// <summary>
        /// Empty input becomes "bcb", and underscores are removed. Unlike Fabrikant and
        /// Omschrijving, Recalculate only runs here when the call does not come from a handler.
        /// </summary>
        public string ContentDistributor
        {
            set
            {
                m_ContentDistributor = value;
                if (string.IsNullOrEmpty(m_ContentDistributor))
                    m_ContentDistributor = "bcb";

                m_ContentDistributor = m_ContentDistributor.Replace("_", "");

                if (!m_Activating)
                {
                    m_Activating = true;
                    this.txtbContentLeverancier.Text = m_ContentDistributor;
                    this.txtbContentLeverancier.Enabled = true;
                    m_Activating = false;
                    Recalculate();
                }
            }
            get
            {
                if(!string.IsNullOrEmpty(m_ContentDistributor))
                    m_ContentDistributor = m_ContentDistributor.Replace("_", "");
                return m_ContentDistributor;
            }
        }

        #endregion
        /// <summary>
        /// Fills the combobox from AssemblyCodeMapping only when its table has entries. It tries i
        /// from 0 to 98, skipping 90, and skips entries that are empty or "-gereserveerd-". A
        /// one-digit key gets a trailing zero for display, so key "5" shows as "50 …". Duplicate
        /// items are skipped, and the list is sorted as text at the end.
        /// </summary>
        public RenameFamilyForm()
        {
            InitializeComponent();
            AlroVik.AssemblyCodeMapping.LeesTabel();
            if (AlroVik.AssemblyCodeMapping.NLSfbLijst.Count > 0)
            {
                for (int i = 0; i < 99; i++)
                {
                    if (i == 90)
                        continue;

                    string kode = i.ToString();
                    if (kode.Length > 2)
                        kode = kode.Remove(2);

                    string naam = "";
                    AlroVik.AssemblyCodeMapping.NLSfbLijst.TryGetValue(kode, out naam);
                    if (!string.IsNullOrEmpty(naam) && naam != "-gereserveerd-")
                    {
                        if (kode.Length < 2)
                            kode = kode + "0";

                        string codeEnNaam = kode + " " + naam;
                        if (!comboboxNLSfB.Items.Contains(codeEnNaam))
                            comboboxNLSfB.Items.Add(codeEnNaam);
                    }
                }
                comboboxNLSfB.Sorted = true;
            }
            // PreviousName and NewName are still empty here, so these lines clear the boxes. Real
            // values arrive later through the properties and FillDialog.
            this.txtbCurrentName.Text = this.PreviousName;
            this.txtbCurrentName.Enabled = false;
            this.txtbNewName.Text = this.NewName;
        }
         
        /// <summary>
        /// The designer sets DialogResult.OK on this button, so the form closes after this handler.
        /// A typed name is taken as is; otherwise Recalculate must succeed first. When it fails,
        /// m_NewName is left as it was.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool check_succeeded = this.NewNameChanged;

            if (!check_succeeded)
            {
                check_succeeded = this.Recalculate();
            }
            if (check_succeeded)
            {
                m_NewName = this.txtbNewName.Text;
            }
        }

        /// <summary>
        /// The caller sees an empty NewName after Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            m_NewName = string.Empty;
        }

        private bool NewNameChanged
        {
            get { return m_NewNameChanged; }
        }

        /// <summary>
        /// Handles manual typing. A name that differs from the previous one, ignoring case, is
        /// checked for existence through the cache. If it exists, the method returns before the
        /// NLRS check and before m_NewNameChanged is set. Otherwise the name counts as
        /// NLRS-conforming when it equals New_Family.FamilyName, or when a fresh parse and rebuild
        /// returns the same text with a non-empty Omschrijving.
        /// </summary>
        private void txtbNewName_TextChanged(object sender, EventArgs e)  
        {
            if (m_Activating)
                return;

            FamilyCommon.FamilyRecord record = new FamilyCommon.FamilyRecord();
            record.FamilyName = txtbNewName.Text.Trim();
            m_NewName = record.FamilyName;

            var doc = this.m_RevitDoc;
            if (doc != null)
            {
                if (!m_NewName.Equals(m_PreviousName, StringComparison.CurrentCultureIgnoreCase))
                {
                    bool bestaat = m_LastCheckedFamilyExists;
                    if (string.IsNullOrEmpty(this.LastCheckedFamilyName)
                        || LastCheckedFamilyName != this.NewName)
                    {
                        bestaat = Utils.FamilyBestaat(doc, NewName);
                        m_LastCheckedFamilyName = NewName;
                        m_LastCheckedFamilyExists = bestaat;
                    }
                    this.NaamBestaatAl(bestaat);
                    if (bestaat)
                        return;
                }
                else
                {
                    this.NaamBestaatAl(false);
                    btnOK.Enabled = true;
                }
            }
            
            // Example: the user types a name, and rebuilding it yields different text. namenOKE
            // then becomes false and the NLRS warning replaces any other warning in lblWarning.
            bool namenOKE = (this.New_Family.FamilyName == this.m_NewName);
            if (!namenOKE)
            {
                RevitDBBImport.converteer.FamilyNameOpbouw nieuwFam = new RevitDBBImport.converteer.FamilyNameOpbouw();
                nieuwFam.FamilyName = this.m_NewName;
                nieuwFam.FamilyCategory = this.New_Family.CategoryCode;
                nieuwFam.Fabrikant = this.Fabrikant;

                nieuwFam.HerbouwFamilyName(false, true);
                namenOKE = (nieuwFam.FamilyName == m_NewName);
                if (namenOKE)
                {
                    namenOKE = !string.IsNullOrEmpty(nieuwFam.Omschrijving);
                }
            }
            NaamNietVolgensNLRS(namenOKE);
            m_NewNameChanged = true;
        }

        /// <summary>
        /// The setter runs under the guard so it does not rewrite the text box being typed in. The
        /// setter already recalculates, so Recalculate runs twice per keystroke.
        /// </summary>
        private void txtbOmschrijving_TextChanged(object sender, EventArgs e)
        {
            if (m_Activating)
                return;

            m_Activating = true;
            this.Omschrijving = this.txtbOmschrijving.Text;
            m_Activating = false;

            Recalculate();
        }

        /// <summary>
        /// The same combobox text sets both the display code and the name part; the NLSfBFamNaam
        /// getter later reduces it to a code.
        /// </summary>
        private void comboboxNLSfB_TextChanged(object sender, EventArgs e)
        {
            if (m_Activating)
                return;

            m_Activating = true;
            this.NLSfBCode = this.comboboxNLSfB.Text;
            this.NLSfBFamNaam = this.comboboxNLSfB.Text;
            m_Activating = false;

            Recalculate();
        }

        /// <summary>
        /// The display code still comes from the combobox, while the name part comes from this
        /// hidden text box.
        /// </summary>
        private void txtboxNLSfB_TextChanged(object sender, EventArgs e)
        {
            if (m_Activating)
                return;

            m_Activating = true;
            this.NLSfBCode = this.comboboxNLSfB.Text;
            this.NLSfBFamNaam = this.txtboxNLSfB.Text;
            m_Activating = false;

            Recalculate();
        }

        private void txtbFabrikant_TextChanged(object sender, EventArgs e)
        {
            if (m_Activating)
                return;

            m_Activating = true;
            this.Fabrikant = this.txtbFabrikant.Text;
            m_Activating = false;

            Recalculate();
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter's "bcb" default and underscore removal.
        /// The getter still strips underscores when Recalculate reads it.
        /// </summary>
        private void txtbContentLeverancier_TextChanged(object sender, EventArgs e)
        {
            if (m_Activating)
                return;

            m_ContentDistributor = txtbContentLeverancier.Text;
            this.Recalculate();
        }

        private void RenameFamilyForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            ZenneZo.ASDVRHelp.ToonHelp(34);
        }
        
        /// <summary>
        /// The order matters. The name is parsed and rebuilt first so the setters below receive its
        /// parts. Each setter recalculates with possibly incomplete fields, so the final
        /// Recalculate is the one that settles the name, the warning and the OK button. For a
        /// family that RevitBCBFilters.IsBCBKozijnFam accepts, a type mark equal to the
        /// description, ignoring case, supplies the description's casing.
        /// </summary>
        public void FillDialog(string familyname, string category)
        {
            if (!string.IsNullOrEmpty(familyname) && (familyname != New_Family.FamilyName))
                New_Family.FamilyName = familyname;

            New_Family.HerbouwFamilyName(false, true);
            New_Family.Analyseer = false;

            this.Category = category;

            string omschrijving = this.New_Family.Omschrijving;
            // KOZIJN
            if (DhRevitDBBCommon.RevitBCBFilters.IsBCBKozijnFam(this.m_RevitFam))
            {
                string kozijnnaam = GeefKozijnTypeMark(this.m_RevitDoc, this.m_RevitFam);
                if (!string.IsNullOrEmpty(kozijnnaam))
                {
                    if (kozijnnaam.ToLower().Equals(omschrijving.ToLower()))
                        omschrijving = kozijnnaam;
                }
            }
            
            this.Omschrijving = omschrijving;
            this.NLSfBFamNaam = this.New_Family.NlSfbCode;
            this.Fabrikant = this.New_Family.Fabrikant;
            this.ContentDistributor = this.New_Family.ContentDistributor;
            // When no display code was set, the normalized NL-SfB part of the parsed name is shown
            // instead.
            if (string.IsNullOrEmpty(this.NLSfBCode))
            {
                if (!string.IsNullOrEmpty(this.NLSfBFamNaam))
                    this.NLSfBCode = NLSfBFamNaam;
            }
            Recalculate();
        }
        /// <summary>
        /// ZET DE OMSCHRIJVING VAN HET KOZIJN
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="fam"></param>
        /// <returns></returns>
        private string GeefKozijnTypeMark(Document doc, Family fam)
        {
            // Opens the family for editing and walks its types, skipping blank names and names
            // ending in "_sp". For each one it finds the matching FamilySymbol in the project
            // document and returns the first non-empty type mark it can write to. It returns an
            // empty string for an invalid document or family, or when no type has such a mark.
            string kozijnnaam = string.Empty;

            if (doc == null || !doc.IsValidObject)
                return kozijnnaam;

            if (fam == null || !fam.IsValidObject)
                return kozijnnaam;

            Document editdoc = doc.EditFamily(fam);
            if (editdoc != null && editdoc.IsValidObject)
            {
                FamilyManager mgr = editdoc.FamilyManager;
                if (mgr == null)
                {
                    editdoc.Close(false);
                    return kozijnnaam;
                }

                BuiltInParameter typemarkparam = BuiltInParameter.ALL_MODEL_TYPE_MARK;
                // Symbols are collected from the project document, not the family document,
                // because the type mark is read from project symbols.
                var colector = new FilteredElementCollector(doc);
                IList<Element> lst = colector.OfClass(typeof(FamilySymbol)).ToElements();

                // Huidige familietype (vaak default)
                var hdParam = mgr.get_Parameter(BuiltInParameter.FAMILY_NAME_PARAM);
                FamilyType currType = mgr.CurrentType;
                                
                // Werkt niet bij kozijnen met gekoppelde glasmodule ... <> mapping...
                foreach (FamilyType ftype in mgr.Types)
                {
                    string typeNaam = ftype.Name;
                    if (string.IsNullOrWhiteSpace(typeNaam))
                        continue;

                    if (typeNaam.EndsWith("_sp"))
                        continue;

                    currType = ftype;
                    // An exception for one type is swallowed and the loop moves on to the next
                    // type.
                    try
                    {
                        FamilySymbol sym = Utils.GetFamilySymbolByName(lst, fam.Name, currType.Name);
                        if (sym != null && sym.IsValidObject)
                        {
                            Parameter typemark = sym.get_Parameter(typemarkparam);
                            if (typemark != null && !typemark.IsReadOnly)
                            {
                                kozijnnaam = typemark.AsString();
                                if (!string.IsNullOrEmpty(kozijnnaam))
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string check = ex.Message;
                    }
                }
                // The family document is closed without saving on every path after it is opened.
                editdoc.Close(false);
            }
            return kozijnnaam;
        }

        public string LastCheckedFamilyName
        {
            get { return m_LastCheckedFamilyName; }
        }

        /// <summary>
        /// Valid only when all four parts are non-empty. Fabrikant and the distributor are
        /// lowercased into the name. Writing NewName updates the name box under the guard and
        /// resets m_NewNameChanged. A name different from the previous one that already exists in
        /// the document makes the result false.
        /// </summary>
        private bool Recalculate()
        {
            bool geldig = (!string.IsNullOrEmpty(this.m_Omschrijving));
            if (geldig)
                geldig = (!string.IsNullOrEmpty(this.m_NLSfBFamNaam));
            if (geldig)
                geldig = (!string.IsNullOrEmpty(this.m_Fabrikant));
            if (geldig)
                geldig = !string.IsNullOrEmpty(this.ContentDistributor);

            btnOK.Enabled = geldig;
            if (geldig)
            {
                this.New_Family.Analyseer = false;
                this.New_Family.Omschrijving = this.Omschrijving;
                this.New_Family.NlSfbCode = this.NLSfBFamNaam;
                this.New_Family.Fabrikant = this.Fabrikant.ToLower();
                this.New_Family.ContentDistributor = this.ContentDistributor.ToLower();
                if (!HeeftHasCode)
                {
                    this.New_Family.HashCode = string.Empty;
                    this.New_Family.KanHashCodeHebben = HeeftHasCode;
                }
                bool behoudExtensie = true;
                bool isUnitfamilie = false;
                this.New_Family.HerbouwFamilyName(behoudExtensie, isUnitfamilie);
                this.NewName = this.New_Family.FamilyName;

                // 26-06-2019 nieuwe naam nog niet toegepast
                m_NewNameChanged = false;
            }

            // 13-04-2023
            // Controle op name verandering
            // niet zelfde naam bij zelfde version
            var doc = this.m_RevitDoc;
            // Without a document, no existence check runs and the OK state set above stands.
            if (doc != null)
            {
                if (!NewName.Equals(m_PreviousName, StringComparison.CurrentCultureIgnoreCase))
                {
                    bool bestaat = m_LastCheckedFamilyExists;
                    if (string.IsNullOrEmpty(this.LastCheckedFamilyName)
                        || LastCheckedFamilyName != this.NewName)
                    {
                        bestaat = Utils.FamilyBestaat(doc, NewName);
                        m_LastCheckedFamilyName = NewName;
                        m_LastCheckedFamilyExists = bestaat;
                    }
                    geldig = (!bestaat && geldig);

                    NaamBestaatAl(bestaat);
                }
                else
                {
                    NaamBestaatAl(false);
                }
                // This must follow NaamBestaatAl, which enables OK whenever the name is free, even
                // when parts are missing.
                btnOK.Enabled = geldig;
            }
            return geldig; // geldig is false als naam is bestaanbaar met huidige element
        }
       
        #region Warning Messages
        /// <summary>
        /// Toon waarschuwing als de berekende/nieuwe naam niet NLRS proof is
        /// </summary>
        /// <param name="NLRSCorrect"></param>
        private void NaamNietVolgensNLRS(bool NLRSCorrect)
        {
            // Shares lblWarning with NaamBestaatAl, so whichever of the two runs last decides the
            // text and visibility.
            if (!NLRSCorrect)
            {
                lblWarning.Text = "De voorgestelde nieuwe familynaam is niet geheel volgens de NLRS.";
                lblWarning.Visible = true;
            }
            else
            {
                lblWarning.Visible = false;
            }
        }

        /// <summary>
        /// Toon waarschuwing als de berekende /nieuwe naam al bestaat
        /// Check is wel per document true / false 
        /// </summary>
        /// <param name="bestaat"></param>
        private void NaamBestaatAl(bool bestaat)
        {
            // Besides the warning, this also switches the OK button, so callers that also judge
            // validity must set btnOK.Enabled after calling it.
            if (bestaat)
            {
                btnOK.Enabled = false;
                lblWarning.Text = "De voorgestelde nieuwe familynaam bestaat al en kan niet worden gebruikt.";
                lblWarning.Visible = true;
            }
            else
            {
                btnOK.Enabled = true;
                lblWarning.Visible = false;
            }
        }
        #endregion
        /// <summary>
        /// The "Columns" category is passed to the code picker as "Structural Framing". On OK the
        /// chosen code becomes both the display code and the raw name part. After Recalculate, the
        /// display code is written again when New_Family has a code.
        /// </summary>
        private void btnToonNLSfBCodeBoom_Click(object sender, EventArgs e)
        {
            if (this.m_Activating)
                 return;

            string cat = Category;
            if (Category.Equals("Columns"))
                cat = "Structural Framing";

            NavKiesNLSfBCode kies = new NavKiesNLSfBCode();
            kies.Category = cat;
            kies.NLSfBCode = NLSfBCode;
            kies.SetCategories();
                        

            if (kies.ShowDialog() == DialogResult.OK)
            {
                this.NLSfBCode = kies.NLSfBCode;
                m_NLSfBFamNaam = kies.NLSfBCode;

                    if (!string.IsNullOrEmpty(m_NLSfBFamNaam))
                    {
                        this.Recalculate();
                        if (New_Family != null && !string.IsNullOrEmpty(New_Family.NlSfbCode))
                            NLSfBCode = kies.NLSfBCode;
                    }
            }
        }

        /// <summary>
        /// Character 27 is Escape. The name is cleared before closing, so the caller sees an empty
        /// NewName, as with Cancel.
        /// </summary>
        private void RenameFamilyForm_KeyPress(object sender, KeyPressEventArgs e)
        {            
            // escape pressed
            if (e.KeyChar == 27)
            {
                m_NewName = string.Empty;
                this.Close();
            }
        }
    }
}
