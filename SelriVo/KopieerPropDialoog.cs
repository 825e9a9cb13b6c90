using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SelriVo
{
    /// <summary>
    /// Kopieert eigenschappen tussen de familie-instanties van de actieve view: de aangevinkte
    /// parameters van de bron krijgen bij elk aangevinkt doel de waarde van de bron.
    /// </summary>
    public class KopieerPropDialoog : Form
    {
        private readonly Document mDoc;
        private readonly ComboBox cbBron = new ComboBox { Name = "cbBron", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckedListBox clbParameters = new CheckedListBox { Name = "clbParameters", Dock = DockStyle.Left, CheckOnClick = true };
        private readonly CheckedListBox clbDoelen = new CheckedListBox { Name = "clbDoelen", Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly Button btOk = new Button { Name = "btOk", Text = "Kopieer", Dock = DockStyle.Bottom };

        public KopieerPropDialoog(UIApplication uiapp)
        {
            mDoc = uiapp.ActiveUIDocument.Document;
            Text = "Kopieer eigenschappen";
            var elementen = new FilteredElementCollector(mDoc, mDoc.ActiveView.Id).OfClass(typeof(FamilyInstance)).Select(e => new Keuze(e)).ToArray();
            cbBron.Items.AddRange(elementen);
            clbDoelen.Items.AddRange(elementen);
            cbBron.SelectedIndexChanged += (o, e) =>
            {
                clbParameters.Items.Clear();
                foreach (Parameter p in Bron.Parameters)
                    if (p.HasValue && !p.IsReadOnly) clbParameters.Items.Add(p.Definition.Name);
            };
            Controls.AddRange(new Control[] { clbDoelen, clbParameters, cbBron, btOk });
            btOk.Click += btOk_Click;
        }

        private Element Bron => (cbBron.SelectedItem as Keuze)?.Element;

        private void btOk_Click(object sender, EventArgs e)
        {
            if (Bron == null || clbParameters.CheckedItems.Count == 0 || clbDoelen.CheckedItems.Count == 0)
            {
                TaskDialog.Show("Info", "Kies een bron, de parameters en de doelen.");
                return;
            }
            using (Transaction t = new Transaction(mDoc, "Kopieer eigenschappen"))
            {
                t.Start();
                foreach (Keuze doel in clbDoelen.CheckedItems)
                    foreach (string naam in clbParameters.CheckedItems)
                        Kopieer(Bron.LookupParameter(naam), doel.Element.LookupParameter(naam));
                t.Commit();
            }
            DialogResult = DialogResult.OK;
        }

        private static void Kopieer(Parameter van, Parameter naar)
        {
            if (naar == null || naar.IsReadOnly || naar.StorageType != van.StorageType) return;
            switch (van.StorageType)
            {
                case StorageType.Double: naar.Set(van.AsDouble()); break;
                case StorageType.Integer: naar.Set(van.AsInteger()); break;
                case StorageType.String: naar.Set(van.AsString()); break;
                case StorageType.ElementId: naar.Set(van.AsElementId()); break;
            }
        }

        private class Keuze
        {
            public Keuze(Element e) { Element = e; }
            public Element Element { get; }
            public override string ToString() => Element.Name + " [" + Element.Id + "]";
        }
    }
}
