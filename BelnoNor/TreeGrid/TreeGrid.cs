/*
 * Hosts an HTML tree table inside a WebBrowser control and drives it by calling named script
 * functions in that page. Init must run first: it loads a blank page, writes the bundled HTML into
 * it, checks that scripting works and passes the column names as JSON. Until Init succeeds, every
 * other public method returns at once with nothing, null or false. Rows are added one at a time,
 * each followed by a finishing script call, or between BeginUpdate and EndUpdate, where that call
 * is made once at the end. Clicks and expand or collapse actions in the page reach the host
 * through a bridge object and are re-raised as this control's events.
 */
#pragma warning disable IDE0063

namespace BelnoNor.TreeGrid
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class TreeGrid : UserControl
    {
        /// <summary>
        /// The object the page's script sees as its scripting host; its three events are forwarded
        /// by the Tgce_ handlers below.
        /// </summary>
        private readonly TreeGridComEvents tgce = new TreeGridComEvents();

        /// <summary>
        /// Re-raised from the bridge object's Inklappen event with the same row id.
        /// </summary>
        public event EventHandler<InklappenEventArgs> Inklappen;

        public event EventHandler<UitklappenEventArgs> Uitklappen;

        /// <summary>
        /// Carries the row id and the field index reported by the bridge object.
        /// </summary>
        public event EventHandler<CelKlikEventArgs> CelKlik;

        /// <summary>
        /// In design mode the bridge is left unwired, so the designer never exposes it to a page.
        /// </summary>
        public TreeGrid()
        {
            this.InitializeComponent();
            if (this.DesignMode)
            {
                return;
            }

            // Set before Init loads the page, so the written HTML can reach tgce through its
            // external object.
            this.treeGridBrowser1.ObjectForScripting = this.tgce;
            this.tgce.CelKlik += this.Tgce_CelKlik;
            this.tgce.Inklappen += this.Tgce_Inklappen;
            this.tgce.Uitklappen += this.Tgce_Uitklappen;
        }

        private void Tgce_Inklappen(object sender, InklappenEventArgs e)
        {
            this.OnInklappen(e.Id);
        }

        private void Tgce_Uitklappen(object sender, UitklappenEventArgs e)
        {
            this.OnUitklappen(e.Id);
        }

        private void Tgce_CelKlik(object sender, CelKlikEventArgs e)
        {
            this.OnCelKlik(e.Id, e.VeldIndex);
        }

        /// <summary>
        /// Thin wrapper around Document.InvokeScript; it needs the document that Init loads, which
        /// is why callers first check the initialised flag.
        /// </summary>
        private object StartJavascriptFunctie(string name, params object[] args)
        {
            return this.treeGridBrowser1.Document.InvokeScript(name, args);
        }

        /// <summary>
        /// Set only after Init has made its init script call; checked by every operation below.
        /// </summary>
        private bool isGeinitialiseerd = false;
        /// <summary>
        /// Set when the scripting test fails; from then on Init returns at once, so the control
        /// stays uninitialised for good.
        /// </summary>
        private bool isNietInitieerbaar = false;

        public void Init(List<string> kolommen)
        {
            if (this.DesignMode)
            {
                return;
            }

            if (this.isGeinitialiseerd || this.isNietInitieerbaar)
            {
                return;
            }

            // The flag is raised before Navigate so DocumentCompleted, which clears it, cannot be
            // missed; DoEvents keeps the message loop running so that event can fire while this
            // method waits.
            this.bezigMetLadenVanDocument = true;
            this.treeGridBrowser1.Navigate("about:blank");
            while (this.bezigMetLadenVanDocument)
            {
                Application.DoEvents();
            }

            // The bundled page is written into the blank document rather than navigated to.
            string sHtml = Properties.Resources.treegrid;
            this.treeGridBrowser1.Document.Write(sHtml);

            object o;
            // The page's testScripting must return boolean true; any other result marks the
            // control as never initialisable and throws.
            o = this.StartJavascriptFunctie("testScripting");
            if (!(o is bool) || !(bool)o)
            {
                this.isNietInitieerbaar = true;
                throw new Exception("Scripting is uitgeschakeld.");
            }

            // Column names go to the page as one JSON string.
            string jd = JsonSerializer.ToJson(kolommen);
            this.StartJavascriptFunctie("init", jd);
            this.isGeinitialiseerd = true;
        }

        public bool IsGeinitialiseerd
        {
            get
            {
                // True only after a successful Init.
                return this.isGeinitialiseerd && !this.isNietInitieerbaar;
            }
        }

        public void ZetRegelkleuren(string kleur1, string kleur1over, string kleur2, string kleur2over)
        {
            // Like every operation below, this silently does nothing before a successful Init.
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetRegelkleuren", kleur1, kleur1over, kleur2, kleur2over);
        }

        public void ZetTabelkopKleur(string achtergrondKleur)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetTabelkopKleur", achtergrondKleur);
        }

        public void ZetLetterTypeKop(string font, string grootte, bool bold, string kleur)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetLettertypeKop", font, grootte, bold, kleur);
        }

        public void ZetLetterTypeInhoud(string font, string grootte, bool bold, string kleur)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetLettertypeInhoud", font, grootte, bold, kleur);
        }

        public void ZetRegelMarge(int marge)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetRegelMarge", marge);
        }

        public void ZetInspringBreedte(int breedte)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetInspringBreedte", breedte);
        }

        public void ZetBoomSymbolen(string takIngeklaptSymbool, string takUitgeklaptSymbool, string bladSymbool)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetBoomSymbolen", takIngeklaptSymbool, takUitgeklaptSymbool, bladSymbool);
        }

        public void Leegmaken()
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("leegmaken");
        }

        public void Verwijder(string id)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("verwijder", id);
        }

        public List<string> GeefIdsVanKinderen(string id)
        {
            if (!this.isGeinitialiseerd)
            {
                return null;
            }

            var o = this.StartJavascriptFunctie("geefIdsVanKinderen", id);
            // The script returns a script object rather than a .NET type, so its own toString is
            // invoked by reflection; for an array this joins the ids with commas, e.g. ids "a" and
            // "b" give "a,b".
            string s = (string)o.GetType().InvokeMember("toString", System.Reflection.BindingFlags.InvokeMethod, null, o, null);
            var l = new List<string>();
            string[] sa = s.Split(',');
            l.AddRange(sa);
            // An empty array gives "", which Split turns into one empty element; removing it
            // yields an empty list.
            if (l[0] == string.Empty)
            {
                l.RemoveAt(0);
            }

            return l;
        }

        public bool Bestaat(string id)
        {
            if (!this.isGeinitialiseerd)
            {
                return false;
            }

            // The cast assumes the script returns a boolean.
            return (bool)this.StartJavascriptFunctie("bestaat", id);
        }

        public void VoegToe(Record r)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            // A duplicate id throws instead of adding a second row.
            if (this.Bestaat(r.Id))
            {
                throw new Exception();
            }

            string vs = JsonSerializer.ToJson(r.Velden);
            this.StartJavascriptFunctie("toevoegen", r.OuderId, r.Id, vs, r.HeeftKinderen, r.TakIngeklaptSymbool, r.TakUitgeklaptSymbool, r.BladSymbool);
            // Outside a batch every add is finished at once; inside one, EndUpdate does it.
            if (!this.bezigMetToevoegenInBatch)
            {
                this.StartJavascriptFunctie("toevoegenAfronden");
            }
        }

        public void VoegToeVoor(string voorId, Record r)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            // The new id must be free, and both the anchor row and the parent must already exist.
            if (this.Bestaat(r.Id) || !this.Bestaat(voorId) || !this.Bestaat(r.OuderId))
            {
                throw new Exception();
            }

            string vs = JsonSerializer.ToJson(r.Velden);
            this.StartJavascriptFunctie("toevoegenVoor", voorId, r.OuderId, r.Id, vs, r.HeeftKinderen, r.TakIngeklaptSymbool, r.TakUitgeklaptSymbool, r.BladSymbool);
            if (!this.bezigMetToevoegenInBatch)
            {
                this.StartJavascriptFunctie("toevoegenAfronden");
            }
        }

        public void VoegToeNa(string naId, Record r)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            // Same checks as VoegToeVoor, with naId as the anchor.
            if (this.Bestaat(r.Id) || !this.Bestaat(naId) || !this.Bestaat(r.OuderId))
            {
                throw new Exception();
            }

            string vs = JsonSerializer.ToJson(r.Velden);
            this.StartJavascriptFunctie("toevoegenNa", naId, r.OuderId, r.Id, vs, r.HeeftKinderen, r.TakIngeklaptSymbool, r.TakUitgeklaptSymbool, r.BladSymbool);
            if (!this.bezigMetToevoegenInBatch)
            {
                this.StartJavascriptFunctie("toevoegenAfronden");
            }
        }

        private bool bezigMetLadenVanDocument = false;
        /// <summary>
        /// Set between BeginUpdate and EndUpdate; makes the add methods skip toevoegenAfronden.
        /// </summary>
        private bool bezigMetToevoegenInBatch = false;

        public void BeginUpdate()
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.bezigMetToevoegenInBatch = true;
        }

        public void EndUpdate()
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            // Finishes all rows added since BeginUpdate with one script call, then leaves batch
            // mode.
            this.StartJavascriptFunctie("toevoegenAfronden");
            this.bezigMetToevoegenInBatch = false;
        }

        public void VoegToeRange(List<Record> records)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            // The finally makes EndUpdate run even when a duplicate id throws partway, so rows
            // added before it are still finished and batch mode is left.
            this.BeginUpdate();
            try
            {
                foreach (var r in records)
                {
                    this.VoegToe(r);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public string GeefIdVanVorige(string id)
        {
            if (!this.isGeinitialiseerd)
            {
                return null;
            }

            string ss = null;
            object o = this.StartJavascriptFunctie("geefIdVanVorige", id);
            // A DBNull result becomes null; any other result is cast to string.
            if (o != System.DBNull.Value)
            {
                ss = (string)o;
            }

            return ss;
        }

        public string GeefIdVanVolgende(string id)
        {
            if (!this.isGeinitialiseerd)
            {
                return null;
            }

            string ss = null;
            // Same DBNull handling as GeefIdVanVorige.
            object o = this.StartJavascriptFunctie("geefIdVanVolgende", id);
            if (o != System.DBNull.Value)
            {
                ss = (string)o;
            }

            return ss;
        }

        public void SchakelKlappen(string id)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("schakelKlappen", id);
        }

        public void ZetVeldWaarde(string id, int kolomIndex, string waarde)
        {
            if (!this.isGeinitialiseerd)
            {
                return;
            }

            this.StartJavascriptFunctie("zetVeldWaarde", id, kolomIndex, waarde);
        }

        private void OnInklappen(string id)
        {
            // Handlers are only called when at least one is attached.
            if (this.Inklappen != null)
            {
                this.Inklappen(this, new InklappenEventArgs(id));
            }
        }

        private void OnUitklappen(string id)
        {
            if (this.Uitklappen != null)
            {
                this.Uitklappen(this, new UitklappenEventArgs(id));
            }
        }

        private void OnCelKlik(string id, int kolomIndex)
        {
            if (this.CelKlik != null)
            {
                this.CelKlik(this, new CelKlikEventArgs(id, kolomIndex));
            }
        }

        private void Treegridbrowser1_documentcompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Ends the wait loop in Init.
            this.bezigMetLadenVanDocument = false;
        }
    }
}
