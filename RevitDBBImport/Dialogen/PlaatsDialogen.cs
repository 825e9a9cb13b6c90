/*
 * Small dialogs built on BasisDialoog collect placement and import choices, and a helper saves and
 * closes a document. Each dialog exposes its choices as properties for the caller to read. Several
 * fill or select their lists in a Shown handler, so properties that steer this, such as
 * BlokEnKegelFamilies or PlaatsOptieVoorkeuze, must be set before the dialog is shown. Number
 * fields go through Getal, which falls back to a fixed default when the text cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace RevitDBBImport.Converteer
{
    /// <summary> Keuze hoe een Electra-object geplaatst wordt: 1 gehost op een wand, 0 vrij. </summary>
    public class frmPlaatsOpties : BasisDialoog
    {
        readonly RadioButton mGehost, mVrij;
        public frmPlaatsOpties() : base("Plaatsingsopties")
        {
            // Veld gives a RadioButton a separate Label instead of its own text, so AutoSize is
            // set in the initializer and each button's text is set again below to show next to its
            // circle.
            mGehost = Veld(new RadioButton { AutoSize = true }, "Op een wand (gehost)");
            mVrij = Veld(new RadioButton { AutoSize = true }, "Vrij (niet gehost)");
            mGehost.Text = "Op een wand (gehost)";
            mVrij.Text = "Vrij (niet gehost)";
            // Both buttons share one panel, so checking one clears the other; Gehost is the
            // starting choice.
            mGehost.Checked = true;
        }
        /// <summary>
        /// Reading gives only 1 or 0; setting 1 selects Gehost, and any other value, 2 or -1
        /// included, selects Vrij.
        /// </summary>
        public int HostingGedrag { get => mGehost.Checked ? 1 : 0; set { mGehost.Checked = value == 1; mVrij.Checked = value != 1; } }
    }

    /// <summary> Sluit een document dat in de gebruikersinterface geopend is (met of zonder opslaan) via de UI-applicatie. </summary>
    public class UiCloseHelper
    {
        readonly Autodesk.Revit.UI.UIApplication mApp;
        readonly string mPad;
        public UiCloseHelper(Autodesk.Revit.UI.UIApplication app, string pad) { mApp = app; mPad = pad; }
        public void CloseAndSave(Autodesk.Revit.UI.UIDocument uidoc)
        {
            var doc = uidoc.Document;
            // A non-empty pad saves to that path, overwriting an existing file; otherwise the
            // document is saved in place.
            if (!string.IsNullOrEmpty(mPad)) doc.SaveAs(mPad, new Autodesk.Revit.DB.SaveAsOptions { OverwriteExistingFile = true });
            else doc.Save();
            Close(doc);
        }
        public void Close(Autodesk.Revit.DB.Document doc)
        {
            // Close(false) closes without saving again, and a document that is no longer a valid
            // object is skipped.
            if (doc.IsValidObject) doc.Close(false);
        }
    }
}

namespace RevitDBBImport
{
    using static RevitDBBImport.converteer;

    /// <summary> Keuze van het soort vrij te tekenen family en de maten (mm) van plaat, balk of schil. </summary>
    public class frmPlaatsVrijTekenenFamily : BasisDialoog
    {
        readonly ComboBox mSoort = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        readonly TextBox mPlaat = new TextBox(), mBreedte = new TextBox(), mHoogte = new TextBox();
        readonly CheckBox mShared = new CheckBox();
        public frmPlaatsVrijTekenenFamily() : base("Vrij tekenen")
        {
            Veld(mSoort, "Soort");
            Veld(mPlaat, "Plaatdikte (mm)");
            Veld(mBreedte, "Breedte (mm)");
            Veld(mHoogte, "Hoogte (mm)");
            Veld(mShared, "Shared family");
            // Starting values; Getal falls back to the same numbers when a field holds unreadable
            // text.
            PlaatDikte = 195; BreedteMaat = 100; HoogteMaat = 160;
            Shown += (s, e) => VulSoorten();
        }
        public bool BlokEnKegelFamilies { get; set; } = true;
        public bool SystemFamiliesZichtbaar { get; set; } = true;
        public double PlaatDikte { get => Getal(mPlaat, 195); set => mPlaat.Text = value.ToString(CultureInfo.InvariantCulture); }
        public double BreedteMaat { get => Getal(mBreedte, 100); set => mBreedte.Text = value.ToString(CultureInfo.InvariantCulture); }
        public double HoogteMaat { get => Getal(mHoogte, 160); set => mHoogte.Text = value.ToString(CultureInfo.InvariantCulture); }
        public bool SharedFamily => mShared.Checked;
        /// <summary>
        /// This list is built anew from the current flags on each read, so it can differ from the
        /// items the combo box got when the dialog was shown.
        /// </summary>
        public List<RevitVrijTekenenFamiliesTypes> familytypes => GeefSoorten().ToList();
        /// <summary>
        /// This is None until VulSoorten has run, because the combo box is empty before the dialog
        /// is shown.
        /// </summary>
        public RevitVrijTekenenFamiliesTypes plaatsfamilytype => mSoort.SelectedItem is RevitVrijTekenenFamiliesTypes t ? t : RevitVrijTekenenFamiliesTypes.None;

        /// <summary>
        /// The order is fixed, plate and beam first and GenericModel last. With both flags true
        /// this gives 11 types; with both false it gives only 3.
        /// </summary>
        IEnumerable<RevitVrijTekenenFamiliesTypes> GeefSoorten()
        {
            yield return RevitVrijTekenenFamiliesTypes.VTPlaat;
            yield return RevitVrijTekenenFamiliesTypes.VTBalk;
            if (BlokEnKegelFamilies)
                foreach (var t in new[] { RevitVrijTekenenFamiliesTypes.VTBlok, RevitVrijTekenenFamiliesTypes.VTKegel, RevitVrijTekenenFamiliesTypes.VTPiramide }) yield return t;
            if (SystemFamiliesZichtbaar)
                foreach (var t in new[] { RevitVrijTekenenFamiliesTypes.Wall, RevitVrijTekenenFamiliesTypes.Floor, RevitVrijTekenenFamiliesTypes.Toposolid, RevitVrijTekenenFamiliesTypes.Roof, RevitVrijTekenenFamiliesTypes.Ceiling }) yield return t;
            yield return RevitVrijTekenenFamiliesTypes.GenericModel;
        }

        void VulSoorten()
        {
            mSoort.Items.Clear();
            foreach (var t in GeefSoorten()) mSoort.Items.Add(t);
            // Index 0 makes VTPlaat the initial choice, since GeefSoorten always yields it first.
            mSoort.SelectedIndex = 0;
        }
    }

    /// <summary> Keuze van de lijnvormige family (profiel langs een wand, dak, vloer ...) en het detailniveau van het profiel. </summary>
    public class frmPlaatsLijnVormigeFamily : BasisDialoog
    {
        readonly ComboBox mSoort = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        readonly ComboBox mNiveau = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly CheckBox mShared = new CheckBox(), mAlleenProfiel = new CheckBox();
        public frmPlaatsLijnVormigeFamily() : base("Lijnvormige family")
        {
            Veld(mSoort, "Soort");
            Veld(mNiveau, "Detailniveau profiel");
            Veld(mShared, "Shared family");
            Veld(mAlleenProfiel, "Alleen profiel maken");
            // Hidden unless a caller sets MaakAlleenProfielVisible.
            mAlleenProfiel.Visible = false;
            // Every enum value except None becomes an item in declaration order, so any value
            // KiesVoorkeuze picks is present.
            foreach (RevitSystemFamiliesTypes t in Enum.GetValues(typeof(RevitSystemFamiliesTypes)))
                if (t != RevitSystemFamiliesTypes.None) mSoort.Items.Add(t);
            foreach (var n in new[] { DetailNiveau.Coarse, DetailNiveau.Medium, DetailNiveau.Fine, DetailNiveau.All }) mNiveau.Items.Add(n);
            // Medium is preselected, so profieldetailniveau has a value to cast from the start.
            mNiveau.SelectedItem = DetailNiveau.Medium;
            Shown += (s, e) => KiesVoorkeuze();
        }
        public Converteer.PlaatsOptiesVoorkeuzen PlaatsOptieVoorkeuze { get; set; }
        public string KeuzeKnop1 { get; set; }
        public string KeuzeKnop2 { get; set; }
        public bool MaakAlleenProfielVisible { get => mAlleenProfiel.Visible; set => mAlleenProfiel.Visible = value; }
        public bool MaakAlleenProfiel => mAlleenProfiel.Checked;
        public bool SharedFamily => mShared.Checked;
        public DetailNiveau profieldetailniveau => (DetailNiveau)mNiveau.SelectedItem;
        public RevitSystemFamiliesTypes plaatsfamilytype => mSoort.SelectedItem is RevitSystemFamiliesTypes t ? t : RevitSystemFamiliesTypes.None;
        /// <summary>
        /// Lists all items, not only the selected one; the cast holds because only
        /// RevitSystemFamiliesTypes values are added.
        /// </summary>
        public List<RevitSystemFamiliesTypes> familytypes => mSoort.Items.Cast<RevitSystemFamiliesTypes>().ToList();

        void KiesVoorkeuze()
        {
            RevitSystemFamiliesTypes keuze;
            // Funderingsbalk and Balk both select StructuralFraming, None selects GenericModel,
            // and any option not listed falls to WallSweep. This runs on Shown, so a
            // PlaatsOptieVoorkeuze set later does not change the selection.
            switch (PlaatsOptieVoorkeuze)
            {
                case Converteer.PlaatsOptiesVoorkeuzen.Funderingsbalk:
                case Converteer.PlaatsOptiesVoorkeuzen.Balk: keuze = RevitSystemFamiliesTypes.StructuralFraming; break;
                case Converteer.PlaatsOptiesVoorkeuzen.Vloerrand: keuze = RevitSystemFamiliesTypes.SlabEdge; break;
                case Converteer.PlaatsOptiesVoorkeuzen.Goot: keuze = RevitSystemFamiliesTypes.RoofGutter; break;
                case Converteer.PlaatsOptiesVoorkeuzen.Boeiboord: keuze = RevitSystemFamiliesTypes.RoofFascia; break;
                case Converteer.PlaatsOptiesVoorkeuzen.Trapboom: keuze = RevitSystemFamiliesTypes.StairStringer; break;
                case Converteer.PlaatsOptiesVoorkeuzen.Railing: keuze = RevitSystemFamiliesTypes.Railing; break;
                case Converteer.PlaatsOptiesVoorkeuzen.Kozijnstijl: keuze = RevitSystemFamiliesTypes.Mullion; break;
                case Converteer.PlaatsOptiesVoorkeuzen.Plintsparing: keuze = RevitSystemFamiliesTypes.WallReveal; break;
                case Converteer.PlaatsOptiesVoorkeuzen.None: keuze = RevitSystemFamiliesTypes.GenericModel; break;
                default: keuze = RevitSystemFamiliesTypes.WallSweep; break;
            }
            mSoort.SelectedItem = keuze;
        }
    }

    /// <summary> Meldt dat de geometrie niet geïmporteerd kon worden. </summary>
    public class ImportErrorDlg : BasisDialoog
    {
        /// <summary>
        /// Veld is called without text, so only this label is added.
        /// </summary>
        public ImportErrorDlg() : base("Import") { Veld(new Label { AutoSize = true, Text = "Kon geometrie niet importeren." }); }
    }

    /// <summary> De hart-op-hart afstand (mm) van de balken in een balkenlaag. </summary>
    public class BeamsystemRepeteerAfstand : BasisDialoog
    {
        readonly TextBox mBreedte = new TextBox();
        public BeamsystemRepeteerAfstand() : base("Balkenlaag") { Veld(mBreedte, "Afstand (mm)"); }
        /// <summary>
        /// An empty or unreadable field reads as 0, and the field starts empty.
        /// </summary>
        public double Breedte { get => Getal(mBreedte, 0); set => mBreedte.Text = value.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary> De foutmeldingen van de gebouwimport. </summary>
    public class WCGebouwImportErrorLog : BasisDialoog
    {
        public List<string> ErrorLog { get; } = new List<string>();
        public WCGebouwImportErrorLog() : base("Gebouwimport")
        {
            var lijst = Veld(new ListBox { Width = 380, Height = 240 });
            // Entries are copied into the list when the dialog is first shown, so ErrorLog must be
            // filled before that; later additions do not appear.
            Shown += (s, e) => lijst.Items.AddRange(ErrorLog.ToArray());
        }
    }

    /// <summary> Welke onderdelen de gebouwimport verwerkt, de nauwkeurigheden en het doel (Revit en/of AutoCAD). </summary>
    public class WCGebouwImportConfig : BasisDialoog
    {
        public readonly CheckBox wandenVerwerken, vloerenVerwerken, dakenVerwerken, kozijnenVerwerken, generiekeGUID, overigeVerwerken, roomsVerwerken,
            join, tekstenVerwerken, maatlijnenVerwerken, stramienVerwerken, drsnVerwerken, checkBoxImportRevit, checkBoxImportAutoCAD;
        public readonly TextBox Hoeknauwkeurigheid, Afstandnauwkeurigheid;
        public WCGebouwImportConfig() : base("Gebouwimport")
        {
            // Local helper: adds a checkbox that shows its own text and sets its starting state,
            // checked unless told otherwise.
            CheckBox Keuze(string tekst, bool aan = true) { var c = Veld(new CheckBox(), tekst); c.Checked = aan; return c; }
            wandenVerwerken = Keuze("Wanden"); vloerenVerwerken = Keuze("Vloeren"); dakenVerwerken = Keuze("Daken"); kozijnenVerwerken = Keuze("Kozijnen");
            generiekeGUID = Keuze("Objecten met WUID"); overigeVerwerken = Keuze("Overige objecten"); roomsVerwerken = Keuze("Rooms en areas");
            join = Keuze("Elementen verbinden"); tekstenVerwerken = Keuze("Teksten"); maatlijnenVerwerken = Keuze("Maatlijnen");
            stramienVerwerken = Keuze("Stramienen"); drsnVerwerken = Keuze("Doorsneden");
            // Only the AutoCAD target starts unchecked; every other option starts checked.
            checkBoxImportRevit = Keuze("Importeren in Revit"); checkBoxImportAutoCAD = Keuze("Importeren in AutoCAD", false);
            // The tolerances stay text for the caller to parse; they start at 0.01 degrees and 1
            // mm.
            Hoeknauwkeurigheid = Veld(new TextBox { Text = "0.01" }, "Hoeknauwkeurigheid (graden)");
            Afstandnauwkeurigheid = Veld(new TextBox { Text = "1" }, "Afstandnauwkeurigheid (mm)");
        }
    }
}
