using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace RevitDBBImport
{
    /// <summary>
    /// De gebruikersinstellingen van de import: per discipline of objecten ervan geplaatst worden (DisciplineBeheer
    /// vergelijkt de namen met de disciplines van een object, "Bouw" past op "BOUWKUNDIG").
    /// </summary>
    internal sealed class UserConfig : ApplicationSettingsBase
    {
        public static UserConfig Default { get; } = (UserConfig)Synchronized(new UserConfig());

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("True")]
        public bool Bouw { get => (bool)this["Bouw"]; set => this["Bouw"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("True")]
        public bool Constructie { get => (bool)this["Constructie"]; set => this["Constructie"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("True")]
        public bool Installatie { get => (bool)this["Installatie"]; set => this["Installatie"] = value; }
    }

    /// <summary> Een vinkje per instelling; de waarden gaan pas bij OK in de instellingen. </summary>
    internal class Form_Prefs : BasisDialoog
    {
        public Form_Prefs() : base("Importinstellingen") { Shown += (s, e) => Vul(); }

        public UserConfig Settings { get; set; }

        void Vul()
        {
            foreach (SettingsProperty p in Settings.Properties.Cast<SettingsProperty>().OrderBy(p => p.Name))
                Veld(new CheckBox { Checked = (bool)Settings[p.Name], Tag = p.Name }, p.Name);
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    foreach (CheckBox c in mVelden.Controls.OfType<CheckBox>())
                        Settings[(string)c.Tag] = c.Checked;
            };
        }
    }

    /// <summary> De bibliotheekmap van het project (ProjectUtils.projDir) kiezen. </summary>
    public class csConfig : BasisDialoog
    {
        readonly TextBox mMap = new TextBox { Width = 360 };
        public csConfig() : base("Projectinstellingen")
        {
            Veld(mMap, "Projectbibliotheek");
            Shown += (s, e) => mMap.Text = ZenneZo.ProjectUtils.projDir;
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK) ZenneZo.ProjectUtils.projDir = mMap.Text; };
        }
        public Autodesk.Revit.UI.UIApplication UIApplication { get; set; }
    }

    /// <summary> Het gedeelde parameterbestand van BCB kiezen (SharedParamConfig.BCBSharedParamFolder, leeg is het standaardbestand). </summary>
    public class ParameterBeheerConfig : BasisDialoog
    {
        readonly TextBox mBestand = new TextBox { Width = 360 };
        public ParameterBeheerConfig() : base("Parameterbeheer")
        {
            Veld(mBestand, "BCB shared parameters");
            Shown += (s, e) => mBestand.Text = SharedParameters.SharedParamConfig.Default.BCBSharedParamFolder;
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK) SharedParameters.SharedParamConfig.Default.BCBSharedParamFolder = mBestand.Text; };
        }
        public Autodesk.Revit.UI.UIApplication UIApplication { get; set; }
    }

    /// <summary> Het gebouwmodel naar de DBB sturen: hetzelfde bericht als BCBGebouwmodel, onder de oude naam. </summary>
    public class BELNELORGebouwmodel : BCBGebouwmodel
    {
        public void VerstuurModelBerichtNaarBELNELOR(Autodesk.Revit.DB.Document document) => VerstuurModelBerichtNaarBCB(document);
    }
}
