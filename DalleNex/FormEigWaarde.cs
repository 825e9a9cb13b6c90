using System;
using System.Configuration;
using System.Globalization;
using System.Windows.Forms;
using DhObject;
using LorsaLin;

namespace DBB.Resultaat
{
    /// <summary>
    /// Dialog that edits the value of one property item. Itemwaarde holds the value typed, converted to the item's value
    /// type; VoldoetAanBereik tells whether it lies in the item's building range (true when the item has none).
    /// </summary>
    public class FormEigWaarde : Form
    {
        private readonly DhItem mItem;
        private readonly TextBox mWaarde = new TextBox { Dock = DockStyle.Top };
        private readonly Label mFout = new Label { Dock = DockStyle.Top, ForeColor = System.Drawing.Color.Red };

        public object Itemwaarde { get; private set; }
        public bool VoldoetAanBereik { get; private set; } = true;

        private FormEigWaarde(DhItem Item)
        {
            mItem = Item;
            Text = Item.Naam;
            Width = 300;
            Height = 130;
            StartPosition = FormStartPosition.Manual;
            mWaarde.Text = Convert.ToString(Item.Waarde, CultureInfo.CurrentCulture);
            var Ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            Ok.Click += (s, e) => { if (ZetWaarde(mWaarde.Text)) DialogResult = DialogResult.OK; };
            AcceptButton = Ok;
            var Annuleren = new Button { Text = "Annuleren", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            CancelButton = Annuleren;
            Controls.AddRange(new Control[] { mFout, mWaarde, Ok, Annuleren });
        }

        public static FormEigWaarde WaardewijzigingDialoog(DhItem Item)
        {
            return new FormEigWaarde(Item);
        }

        /// <summary>
        /// Converts the text to the item's value type; a text that does not convert is refused with a message.
        /// </summary>
        public bool ZetWaarde(string Tekst)
        {
            try
            {
                switch (mItem.WaardeType)
                {
                    case eItemWaardeType.DhDouble: Itemwaarde = double.Parse(Tekst, CultureInfo.CurrentCulture); break;
                    case eItemWaardeType.DhInt: Itemwaarde = int.Parse(Tekst, CultureInfo.CurrentCulture); break;
                    case eItemWaardeType.DhBool: Itemwaarde = bool.Parse(Tekst); break;
                    default: Itemwaarde = Tekst; break;
                }
            }
            catch (FormatException)
            {
                mFout.Text = "'" + Tekst + "' is geen " + mItem.WaardeType;
                return false;
            }
            VoldoetAanBereik = mItem.BouwkundigBereik == null || mItem.BouwkundigBereik.VoldoetWaarde(Itemwaarde, mItem.WaardeType);
            return true;
        }
    }

    /// <summary>
    /// Warns that a value lies outside the building range; with NietMeerTonen the user can switch the warning off.
    /// </summary>
    public class FormVoldoetNietBouwkundigBereikWaarschuwing : Form
    {
        public FormVoldoetNietBouwkundigBereikWaarschuwing(object Waarde, bool NietMeerTonen)
        {
            Text = "Waarschuwing";
            Width = 360;
            Height = 140;
            var Niet = new CheckBox { Text = "Niet meer tonen", Dock = DockStyle.Top, Visible = NietMeerTonen };
            var Ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Ok.Click += (s, e) =>
            {
                if (!Niet.Checked) return;
                PersistenceSettings.Default.WaardebuitenBouwkundigBereikWaarschuwingPrompt = false;
                PersistenceSettings.Default.Save();
            };
            Controls.AddRange(new Control[] { Niet, new Label { Text = "De waarde " + Waarde + " valt buiten het bouwkundig bereik.", Dock = DockStyle.Top }, Ok });
        }
    }

    public sealed class PersistenceSettings : ApplicationSettingsBase
    {
        public static PersistenceSettings Default { get; } = (PersistenceSettings)Synchronized(new PersistenceSettings());

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool WaardebuitenBouwkundigBereikWaarschuwingPrompt
        {
            get { return (bool)this["WaardebuitenBouwkundigBereikWaarschuwingPrompt"]; }
            set { this["WaardebuitenBouwkundigBereikWaarschuwingPrompt"] = value; }
        }
    }
}
